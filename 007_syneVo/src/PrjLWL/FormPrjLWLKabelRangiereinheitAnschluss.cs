/*
 * Dialog for picking a cable and a starting fiber number for one Rangiereinheit. On load it lists
 * the cables whose start or end node is the node of the given Rangier-Feld. On closing with OK it
 * checks the choice and copies it into the Aus properties. The caller sets EinFormHaupt,
 * EinRangiereinheitId and EinTKNetz before showing the dialog and reads the Aus values after
 * DialogResult.OK.
 */
using PrjLWL;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace syneVo
{
	/// <summary>
	/// Auswahl des Kabels und der Faser, die auf den ersten gewählten Steckplatz der Rangiereinheit
	/// gelegt wird (TKNetz.Kabel_Rangiereinheit_Anschluss); angeboten werden die Kabel, die im Knoten
	/// der Rangiereinheit beginnen oder enden
	/// </summary>
	public partial class FormPrjLWLKabelRangiereinheitAnschluss : Form
	{
		#region Eigenschaften
		public string AusKabelNr { get; set; }
		public string AusFaserNr { get; set; }
		public bool AusAnschlussUeberschreiben { get; set; }
		public bool AusNurUnverbundeneFasern { get; set; }

		public FormHaupt EinFormHaupt { get; set; }
		public string EinRangiereinheitId { get; set; }
		public TKNetz.Netzart EinTKNetz { get; set; }

		/// <summary>
		/// Maps each displayed label to its cable number; when two cables share a label, the number
		/// read last is kept.
		/// </summary>
		private Dictionary<string, string> m_KabelMap = new Dictionary<string, string>();
		#endregion Eigenschaften

		#region Konstruktor
		public FormPrjLWLKabelRangiereinheitAnschluss()
		{
			InitializeComponent();
		}
		#endregion Konstruktor

		#region Eventhandler
		private void FormPrjLWLKabelRangiereinheitAnschluss_Load(object sender, EventArgs e)
		{
			lbFaser.Text = EinTKNetz == TKNetz.Netzart.Kupfer ? "ab Ader:" : "ab Faser:";
			// Single quotes in the id are doubled so it stays one SQL literal, and a null id finds
			// no cables. The label is Nummer, followed by ' - ' and Typ when Typ is set.
			string sql = string.Format(@"SELECT
 k.Nummer,
 k.Nummer || CASE WHEN k.Typ IS NOT NULL THEN ' - ' || k.Typ END as Bezeichner
FROM
 T_LWL_KABEL k
  JOIN T_LWL_RANGIER_FELDER rf
   ON rf.id_knoten = k.id_knoten_von
    OR rf.id_knoten = k.id_knoten_nach
WHERE
 rf.id_guid = '{0}'
ORDER BY
 k.Nummer", (EinRangiereinheitId ?? "").Replace("'", "''"));
			// Copper networks use the same table layout with _CU_ in place of _LWL_ in the table
			// names.
			if (EinTKNetz == TKNetz.Netzart.Kupfer)
			{
				sql = sql.Replace("_LWL_", "_CU_");
			}
			DBFactory dB = EinFormHaupt.m_DB;
			if (!dB.SQLAbfrage(sql))
			{
				return;
			}
			while (dB.Reader.Read())
			{
				string bezeichner = dB.Reader[1].ToString();
				cbKabel.Items.Add(bezeichner);
				m_KabelMap[bezeichner] = dB.Reader[0].ToString();
			}
			dB.Reader.Close();
			if (cbKabel.Items.Count > 0)
			{
				cbKabel.SelectedIndex = 0;
			}
		}

		void FormPrjLWLKabelRangiereinheitAnschluss_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (DialogResult == DialogResult.Cancel)
			{
				return;
			}
			// The check goes by the map, not by the index, so an empty cable list also keeps the
			// dialog open.
			if (!m_KabelMap.ContainsKey(cbKabel.Text))
			{
				SYVELIO.MeldungsFenster.Zeigen("Wählen Sie ein Kabel!");
				e.Cancel = true;
				return;
			}
			// Example: '0', '-3' or 'abc' are rejected and the dialog stays open; '12' gives
			// AusFaserNr '12'.
			if (!Int32.TryParse(tbFaser.Text, out int faserNr) || faserNr < 1)
			{
				SYVELIO.MeldungsFenster.Zeigen("unzulässige Eingabe!");
				e.Cancel = true;
				return;
			}
			AusKabelNr = m_KabelMap[cbKabel.Text];
			AusFaserNr = faserNr.ToString();
			AusAnschlussUeberschreiben = cbUeberschreiben.Checked;
			AusNurUnverbundeneFasern = cbNurUnverbundene.Checked;
		}
		#endregion Eventhandler

		private void InitializeComponent()
		{
			lbKabel = new Label { Text = "Kabel:", Left = 12, Top = 15, Width = 80 };
			cbKabel = new ComboBox { Left = 100, Top = 12, Width = 220, DropDownStyle = ComboBoxStyle.DropDownList };
			lbFaser = new Label { Text = "ab Faser:", Left = 12, Top = 45, Width = 80 };
			tbFaser = new TextBox { Left = 100, Top = 42, Width = 60, Text = "1" };
			cbUeberschreiben = new CheckBox { Text = "vorhandene Anschlüsse überschreiben", Left = 12, Top = 72, Width = 300 };
			cbNurUnverbundene = new CheckBox { Text = "nur unverbundene Fasern", Left = 12, Top = 97, Width = 300 };
			bnOk = new Button { Text = "OK", Left = 164, Top = 130, Width = 75, DialogResult = DialogResult.OK };
			bnAbbrechen = new Button { Text = "Abbrechen", Left = 245, Top = 130, Width = 75, DialogResult = DialogResult.Cancel };
			Controls.AddRange(new Control[] { lbKabel, cbKabel, lbFaser, tbFaser, cbUeberschreiben, cbNurUnverbundene, bnOk, bnAbbrechen });
			AcceptButton = bnOk;
			CancelButton = bnAbbrechen;
			ClientSize = new System.Drawing.Size(334, 165);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Kabel an Rangiereinheit anschließen";
			Load += FormPrjLWLKabelRangiereinheitAnschluss_Load;
			FormClosing += FormPrjLWLKabelRangiereinheitAnschluss_FormClosing;
		}

		private Label lbKabel;
		private ComboBox cbKabel;
		private Label lbFaser;
		private TextBox tbFaser;
		private CheckBox cbUeberschreiben;
		private CheckBox cbNurUnverbundene;
		private Button bnOk;
		private Button bnAbbrechen;
	}
}
