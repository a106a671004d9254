/*
 * Shows a tree of properties and their buildings with check boxes and, when the dialog closes with
 * OK, returns the checked buildings, a project partner and an optional document list path through
 * the public Aus fields. On Load, BaumFuellen fills the partner list and the tree from m_DBQuelle,
 * and it reads open check-outs from m_FormHaupt.m_DB into m_GebAusgechecktMap. Both references
 * must therefore be set before the form is shown. FormClosing walks the tree, collects the checked
 * buildings, flags those that are checked out, and can cancel the close with a message or a
 * confirmation.
 */
using DevExpress.Utils.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace syneVo
{
	public partial class FormPrjRÜVImport : Form
	{
		public FormHaupt m_FormHaupt;
		public SYVELIO.DB m_DBQuelle;

		public enum Modus
		{
			Import,
			Export
		}

		public Modus m_Modus;

		public string EinTitel { get; set; }				// Fremdbestimmter Anzeige-Titel des Forms
		/// <summary>
		/// When false, Load hides the partner and document list controls, and building labels get
		/// no check-out note. Closing then skips the partner check and both warnings.
		/// </summary>
		public bool m_fgZentraleDatenbank = true;            // steuert, ob es sich um einen Export aus der zentralen RuEV-Datenbank handelt

		public string AusProjektPartner;
		/// <summary>
		/// Cleared at the start of every closing, so it is empty after Cancel or an empty tree.
		/// </summary>
		public List<PrjRÜV.GebaeudeInfo> AusGebaeudeIdFeld = new List<PrjRÜV.GebaeudeInfo>();
		public string AusDokuListePfad;

		/// <summary>
		/// Maps a trimmed building id to a "[partner: date]" note for buildings that are checked
		/// out but not checked in again.
		/// </summary>
		Dictionary<string, string> m_GebAusgechecktMap = new Dictionary<string, string>();

		public FormPrjRÜVImport()
		{
			InitializeComponent();
		}

		private void FormPrjRÜVImport_Load(object sender, EventArgs e)
		{
			// Platz und Größe des Formulars merken
			DiensteAllgemein.FormPositionLesen(this, m_FormHaupt.m_DBParaKunde);

			if (!String.IsNullOrEmpty(EinTitel))
			{
				Text = EinTitel;
			}

			if (!m_fgZentraleDatenbank)
			{
				lblProjektPartner.Visible = false;
				cbProjektPartner.Visible = false;
				bnDokuListe.Visible = false;
				tbDokuListe.Visible = false;
				// The tree grows to the bottom of the picture box, into the space of the hidden
				// controls; with the designer values that is 206 + 71 - 8 = 269.
				int neueHoehe = pictureBox1.Location.Y + pictureBox1.Height - Baum.Location.Y;
				Baum.Height = neueHoehe;
			}
			else if( m_Modus == Modus.Import)
			{
				// During import from the central database the document list controls stay visible
				// but cannot be used.
				bnDokuListe.Enabled = false;
				tbDokuListe.Enabled = false;
			}

			BaumFuellen();
		}

		private void FormPrjRÜVImport_FormClosing(object sender, FormClosingEventArgs e)
		{
			AusGebaeudeIdFeld.Clear();
			if (DialogResult == DialogResult.Cancel)
			{
				return;
			}

			// Also covers the Close() call in BaumFuellen when no buildings were found.
			if (Baum.Nodes.Count == 0)
			{
				return;
			}
			if ((cbProjektPartner.Text == "") && m_fgZentraleDatenbank)
			{
				e.Cancel = true;
				SYVELIO.MeldungsFenster.Zeigen("Wählen Sie bitte einen Projektpartner!");
				return;
			}
			// An empty path is allowed; a path that is given must name an existing file.
			string DokuListeText = tbDokuListe.Text.Trim();
			if ( DokuListeText != "" && ! File.Exists(DokuListeText))
			{
				e.Cancel = true;
				SYVELIO.MeldungsFenster.Zeigen("kann DokuListe nicht finden!");
				return;
			}

			// Breadth-first walk: the list starts with the property nodes, and each removed node
			// appends its children, so every level is visited.
			List<TreeNode> VerarbeitenFeld = new List<TreeNode>();
			for (int i = 0; i < Baum.Nodes.Count; i++)
			{
				VerarbeitenFeld.Add( Baum.Nodes[i]);
			}
			// These count the selected buildings that are and are not checked out; they feed the
			// two warnings below.
			int ausgechecktUeberspringen = 0;
			int nichtAusgechecktUeberspringen = 0;
			while (VerarbeitenFeld.Count > 0)
			{
				TreeNode knoten = VerarbeitenFeld[0];
				// Only building nodes carry a Tag (a GebaeudeInfo); property nodes have none and
				// are only expanded.
				if (knoten.Checked && knoten.Tag != null)
				{
					// ist ausgewähltes Gebäude
					PrjRÜV.GebaeudeInfo geb = knoten.Tag as PrjRÜV.GebaeudeInfo;
					// Flag setzen, falls ausgecheckt
					if (m_GebAusgechecktMap.ContainsKey(geb.GebaeudeId))
					{
						geb.IstAusgecheckt = true;
						ausgechecktUeberspringen++;
					}
					else
					{
						nichtAusgechecktUeberspringen++;
					}
					AusGebaeudeIdFeld.Add( geb);
				}
				VerarbeitenFeld.Remove(knoten);
				for (int i = 0; i < knoten.Nodes.Count; i++)
				{
					VerarbeitenFeld.Add(knoten.Nodes[i]);
				}
			}
			if (AusGebaeudeIdFeld.Count == 0)
			{
				SYVELIO.MeldungsFenster.Zeigen("keine Gebäude ausgewählt!");
				e.Cancel = true;
			}
			else if(ausgechecktUeberspringen > 0 && m_Modus == Modus.Export && m_fgZentraleDatenbank)
			{
				// The default button is No, so pressing Enter keeps the dialog open.
				if (MessageBox.Show(String.Format("Sie beabsichtigen {0} ausgecheckte Gebäude zu exportieren!\n\nMöchten Sie dies wirklich tun?",
															ausgechecktUeberspringen), "Warnung", MessageBoxButtons.YesNo, MessageBoxIcon.Question,
															MessageBoxDefaultButton.Button2) == DialogResult.No)
				{
					e.Cancel = true;
				}
			}
			else if (nichtAusgechecktUeberspringen > 0 && m_Modus == Modus.Import && m_fgZentraleDatenbank)	// bei externen Partnern sollen alle importiert werden, auch wenn noch nicht ausgecheckt
			{
				if (MessageBox.Show(String.Format("Sie beabsichtigen {0} nicht ausgecheckte Gebäude zu importieren!\n\nMöchten Sie dies wirklich tun?",
															nichtAusgechecktUeberspringen), "Warnung", MessageBoxButtons.YesNo, MessageBoxIcon.Question,
															MessageBoxDefaultButton.Button2) == DialogResult.No)
				{
					e.Cancel = true;
				}
			}

			// These outputs and the form position are also written when a check above cancelled
			// the close; a later successful close overwrites them.
			AusProjektPartner = cbProjektPartner.Text;
			AusDokuListePfad = tbDokuListe.Text.Trim();
			// Platz und Größe des Formulars merken
			DiensteAllgemein.FormPositionSchreiben(this, m_FormHaupt.m_DBParaKunde);
		}

		private void BaumFuellen()
		{
			// Projektpartner aus Auswahlfelder-Tabelle füllen --------------
			string SQL = @"SELECT
`WERT`
FROM
`T_RUEV_AUSWAHLFELDER`
WHERE
Thema = 'Verwaltung > Projektpartner'
ORDER BY
1 ";
			// If this query fails, the method returns and leaves an empty tree, without calling
			// Close.
			if (!m_DBQuelle.SQLAbfrage(SQL))
			{
				return;
			}
			while (m_DBQuelle.Reader.Read())
			{
				cbProjektPartner.Items.Add(m_DBQuelle.Reader[0].ToString().Trim());
			}
			m_DBQuelle.Reader.Close();
			// Preselecting the first entry lets the partner check pass unless the table has no
			// partners.
			if (cbProjektPartner.Items.Count > 0)
			{
				cbProjektPartner.SelectedIndex = 0;
			}

			// ausgecheckte Gebäudeliste von Datenbank holen ------
			string SQL1 = @"SELECT DISTINCT
 `id_gebaeude`, '[' & projektpartner & ': ' & cdate(ausgecheckt_am) & ']' as Info
FROM
 `T_VERWALTUNG_DATENAUSTAUSCH`
WHERE
 `ausgecheckt_am` is not null
 AND `eingecheckt_am` is null";

			if (!m_FormHaupt.m_DB.SQLAbfrage(SQL1))
			{
				return;
			}
			while (m_FormHaupt.m_DB.Reader.Read())
			{
				// If an id appears in several rows, the last row's note wins.
				m_GebAusgechecktMap[m_FormHaupt.m_DB.Reader[0].ToString().Trim()] = m_FormHaupt.m_DB.Reader[1].ToString().Trim();
			}
			m_FormHaupt.m_DB.Reader.Close();

			// Baumstruktur füllen
			TreeNode Wurzel = new TreeNode();
			// Sorting by property name keeps each property's buildings in consecutive rows, which
			// the grouping below depends on; val(g.Nummer) orders 2 before 10.
			string SQL2 = String.Format("SELECT l.Bezeichnung as Liegenschaft, g.Nummer " +
				" & ' - ' & g.Bezeichnung & '   (SAP:' & g.SAP_Nummer & ')' as Gebaeude, " +
				"g.id_guid as GebaeudeId, g.SAP_Nummer as GebaeudeNr, l.id_guid as LiegenschaftId, " +
				"l.Pin as LiegenschaftNr " +
				"FROM T_Liegenschaften l, T_Gebaeude g WHERE l.id_guid = g.id_liegenschaft " +
				"ORDER BY 1, val(g.Nummer), g.Nummer, g.Bezeichnung");

			if (!m_DBQuelle.SQLAbfrage(SQL2))
			{
				return;
			}

			// A new property node starts whenever the name differs from the previous row.
			string alteLiegenschaft = "";

            while (m_DBQuelle.Reader.Read())
            {
				PrjRÜV.GebaeudeInfo geb = new PrjRÜV.GebaeudeInfo();
				string Liegenschaft = m_DBQuelle.Reader["Liegenschaft"].ToString().Trim();
                string Gebaeude = m_DBQuelle.Reader["Gebaeude"].ToString().Trim();

                geb.LiegenschaftNr = m_DBQuelle.Reader["LiegenschaftNr"].ToString().Trim();
                geb.LiegenschaftId = m_DBQuelle.Reader["LiegenschaftId"].ToString().Trim();

                // Rows without a property number are skipped completely, so a property whose rows
                // are all skipped gets no node.
                if (geb.LiegenschaftNr != "")    // sonst Mist-Gebäude
				{
					geb.GebaeudeNr = m_DBQuelle.Reader["GebaeudeNr"].ToString().Trim();
					geb.GebaeudeId = m_DBQuelle.Reader["GebaeudeId"].ToString().Trim();
					TreeNode neuerKnoten;
					if (Liegenschaft != alteLiegenschaft)
					{
						alteLiegenschaft = Liegenschaft;
						int imageIdx = 1;
						TreeNode n = new TreeNode(Liegenschaft);
						// With imageIdx 1 this gives (1 - 1) * 2 + 1 = 1 ("Ordner1.ico");
						// expanding moves it to 2 ("Ordner1a.ico").
						n.ImageIndex = (imageIdx - 1) * 2 + 1;
						Baum.Nodes.Add(n);
						Wurzel = n;
					}
					neuerKnoten = new TreeNode(Gebaeude);
					// Index 13 is "Home.ico" and 14 is "Haus16x16.ico" in ImageListBaumStruktur.
					neuerKnoten.ImageIndex = 13;		// haus
					neuerKnoten.Tag = geb;
					// ggf Info, ob ausgecheckt
					if( m_fgZentraleDatenbank && m_GebAusgechecktMap.ContainsKey(geb.GebaeudeId))
					{
						neuerKnoten.ImageIndex = 14;		// ausgechecktes Haus
						neuerKnoten.Text = neuerKnoten.Text + "  " + m_GebAusgechecktMap[geb.GebaeudeId];
					}
					Wurzel.Nodes.Add(neuerKnoten);
				}
			}
			m_DBQuelle.Reader.Close();
			// With no buildings the dialog closes at once; FormClosing then returns early because
			// the tree is empty.
			if (Baum.Nodes.Count == 0)
			{
				Close();
			}
		}

		private void Baum_AfterCollapse(object sender, TreeViewEventArgs e)
		{
			// Expand and collapse step between the closed and open image of a pair, so a collapsed
			// property node must hold an odd index.
			e.Node.ImageIndex--;
		}

		private void Baum_AfterExpand(object sender, TreeViewEventArgs e)
		{
			e.Node.ImageIndex++;
		}

		private void Baum_AfterCheck(object sender, TreeViewEventArgs e)
		{
			TreeNode aktNode = e.Node;
			// Setting Checked on a child raises AfterCheck again, so the state spreads down the
			// whole subtree; parents are not updated.
			foreach (TreeNode unterNode in aktNode.Nodes)
			{
				unterNode.Checked = aktNode.Checked;
			}
		}

		private void bnDokuListe_Click(object sender, EventArgs e)
		{
			OpenFileDialog Dlg = new OpenFileDialog();
			Dlg.Title = "Wählen Sie die Textdatei mit den vorhandenen Dokumenten";
			// The first filter shows only files named RÜVDIG_Dokumente.txt; the chosen path is
			// checked for existence only when the dialog closes.
			Dlg.Filter = "Dokumentenliste|RÜVDIG_Dokumente.txt|Alle Dateien (*.*)|*.*";
			Dlg.RestoreDirectory = true;
			if (Dlg.ShowDialog() == DialogResult.OK)
			{
				string pfad = Dlg.FileName;
				tbDokuListe.Text = pfad;
			}
		}
	} // Ende class FormPrjRÜVImport
} // end namespace
