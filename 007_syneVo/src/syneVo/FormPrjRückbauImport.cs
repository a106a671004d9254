/*
 * Shows properties with their buildings as a checkable tree, lets the user pick a project partner
 * and optionally a document list file, and on OK hands the checked buildings back in
 * AusGebaeudeIdFeld. The caller must set m_FormHaupt and m_DBQuelle before showing the form, since
 * Load uses both. Load adapts the controls to m_fgZentraleDatenbank and m_Modus, then BaumFuellen
 * reads partners, checked-out buildings and the tree. FormClosing validates the input, walks the
 * tree, warns about checked-out state and fills the output fields. m_GebAusgechecktMap, filled in
 * BaumFuellen, drives both the node labels and the closing checks.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.CSharp;
using System.IO;

namespace syneVo
{
    public partial class FormPrjRückbauImport : Form
    {
        public enum Modus
        {
            Import,
            Export
        }
        

        public FormHaupt m_FormHaupt;
        public SYVELIO.DBFactory m_DBQuelle;
        public Modus m_Modus;
        public string EinTitel { get; set; }

        public string AusProjektPartner;
        public string AusDokuListePfad;
        public bool m_fgZentraleDatenbank = true;

        public List<PrjRÜV.GebaeudeInfo> AusGebaeudeIdFeld = new List<PrjRÜV.GebaeudeInfo>();

        /// <summary>
        /// Keys are trimmed building ids from the exchange table; if an id appears in several rows,
        /// the last one read keeps its text.
        /// </summary>
        private Dictionary<string, string> m_GebAusgechecktMap = new Dictionary<string,string>();  // soll ein Hash-Table (Assoziatives Array) sein: Gebäude-Id -> "[Projektpartner: Datum]"
                                              

        public FormPrjRückbauImport()
        {
            InitializeComponent();
            
        } // Ende Konstruktor


        private void FormPrjRückbauImport_Load(object sender, EventArgs e)
        {
            // Restores the saved window position; FormClosing stores it again.
            DiensteAllgemein.FormPositionLesen(this, m_FormHaupt.m_DBParaKunde);
            if (!string.IsNullOrEmpty(EinTitel))
            {
                Text = EinTitel;
            }
            
            if (!m_fgZentraleDatenbank)
            {
                lblProjektPartner.Visible = false;
                cbProjektPartner.Visible = false;
                bnDokuListe.Visible = false;
                tbDokuListe.Visible = false;

                // With the designer layout this is 206 + 71 - 8 = 269, so the tree reaches down to
                // the bottom edge of the picture box.
                int PossibleTreeHeight = pictureBox1.Location.Y + pictureBox1.Height - Baum.Location.Y;
                Baum.Height = PossibleTreeHeight;
            }
            else if (m_Modus == Modus.Import)
            {
                // In import mode no document list can be chosen, so the text box stays empty and
                // AusDokuListePfad ends up empty.
                bnDokuListe.Enabled = false;
                tbDokuListe.Enabled = false;
            }

            BaumFuellen();
        } // Ende Methode "Formular_laden"


        /// <summary>
        /// Cancel, or an empty tree (also after BaumFuellen closes the form itself), ends here
        /// without setting the output fields or saving the position.
        /// </summary>
        private void FormPrjRückbauImport_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.Cancel)
            {
                return;
            }
            if (Baum.Nodes.Count == 0)
            {
                return;
            }
            // The drop-down list preselects its first entry, so this is empty only when no partner
            // was read.
            if (cbProjektPartner.Text == "" && m_fgZentraleDatenbank)
            {
                e.Cancel = true;
                SYVELIO.MeldungsFenster.Zeigen("Wählen Sie bitte einen Projektpartner!");
                return;
            }

            string ListePath = tbDokuListe.Text.Trim();
            if (ListePath != "" && !File.Exists(ListePath))
            {
                e.Cancel = true;
                SYVELIO.MeldungsFenster.Zeigen("kann DokuListe nicht finden!");
                return;
            }




            
            // Breadth-first walk over the whole tree, with the list used as a queue: take the
            // first node, then append its children.
            List<TreeNode> nodes = new List<TreeNode>();

            for (int i = 0; i < Baum.Nodes.Count; i++)
            {
                nodes.Add(Baum.Nodes[i]);
            }

            int AnzahlAusgecheckt = 0;
            int AnzahlNichtAusgecheckt = 0;

            AusGebaeudeIdFeld.Clear();

            while (nodes.Count > 0)
            {
                TreeNode NodeAct = nodes[0];
                // Only building nodes carry a Tag, so property nodes are skipped even when
                // checked.
                if (NodeAct.Checked && (NodeAct.Tag != null))
                {
                    PrjRÜV.GebaeudeInfo gebaeudeInfo = NodeAct.Tag as PrjRÜV.GebaeudeInfo;

                    // IstAusgecheckt is only ever set to true here, never reset.
                    if (m_GebAusgechecktMap.ContainsKey(gebaeudeInfo.GebaeudeId))
                    {
                        gebaeudeInfo.IstAusgecheckt = true;
                        AnzahlAusgecheckt++;
                    }
                    else
                    {
                        AnzahlNichtAusgecheckt++;
                    }

                    AusGebaeudeIdFeld.Add(gebaeudeInfo);
                }

                nodes.Remove(NodeAct);
                for (int i = 0; i < NodeAct.Nodes.Count; i++)
                {
                    nodes.Add(NodeAct.Nodes[i]);
                }
            }



            // The branches are exclusive: export warns only about checked-out buildings and import
            // only about buildings that are not checked out.
            if (AusGebaeudeIdFeld.Count == 0)
            {
                SYVELIO.MeldungsFenster.Zeigen("keine Gebäude ausgewählt!");
                e.Cancel = true;
            }
            else if ((AnzahlAusgecheckt > 0) && (m_Modus == Modus.Export) && m_fgZentraleDatenbank)
            {
                // Button2 makes No the default answer.
                DialogResult YesNo = MessageBox.Show(
                                        String.Format("Sie beabsichtigen {0} ausgecheckte Gebäude zu exportieren!\n\nMöchten Sie dies wirklich tun?", AnzahlAusgecheckt),
                                        "Warnung", 
                                        MessageBoxButtons.YesNo, 
                                        MessageBoxIcon.Question, 
                                        MessageBoxDefaultButton.Button2);
                if (YesNo == DialogResult.No) 
                {
                    e.Cancel = true;
                }
            }
            else if ((AnzahlNichtAusgecheckt > 0) && (m_Modus == Modus.Import) && m_fgZentraleDatenbank)
            {
                DialogResult YesNo = MessageBox.Show(
                                        String.Format("Sie beabsichtigen {0} nicht ausgecheckte Gebäude zu importieren!\n\nMöchten Sie dies wirklich tun?", AnzahlNichtAusgecheckt),
                                        "Warnung",
                                        MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Question,
                                        MessageBoxDefaultButton.Button2);
                if (YesNo == DialogResult.No)
                {
                    e.Cancel = true;
                }
            }


            // These run even when a warning answer set e.Cancel, so the outputs and the saved
            // position reflect the last attempt.
            AusProjektPartner = cbProjektPartner.Text;
            AusDokuListePfad = tbDokuListe.Text.Trim();
            DiensteAllgemein.FormPositionSchreiben(this, m_FormHaupt.m_DBParaKunde);
        } // Ende FormPrkRueckImport_FormClosing



        /// <summary>
        /// Three queries run in order, and a failed one returns at once, leaving the partner list
        /// or tree partly filled. The partner list and the tree come from m_DBQuelle, while the
        /// checked-out buildings come from m_FormHaupt.m_DB.
        /// </summary>
        private void BaumFuellen()
        {
            // Liste aller verfuegbaren Projektpartner einlesen
            string SqlString = ""
                  + "SELECT\n"
                  + "WERT\n"
                  + "FROM\n"
                  + "TVWG_AUSWAHLFELDER\n"
                  + "WHERE\n"
                  + "Thema = 'Verwaltung > Projektpartner'\n"
                  + "ORDER BY\n"
                  + "1 ";
            if (m_DBQuelle.SQLAbfrage(SqlString) == false)
            {
                return;
            }
            while (m_DBQuelle.Reader.Read())
            {
                cbProjektPartner.Items.Add(m_DBQuelle.Reader[0].ToString().Trim());
            }
            m_DBQuelle.Reader.Close();
            if (cbProjektPartner.Items.Count > 0)
            {
                cbProjektPartner.SelectedIndex = 0;
            }

            // Liste alles ausgecheckten Gebäude mit dem Austausch-Datum in Hash table einlesen
            SqlString = ""
                  + "SELECT DISTINCT\n"
                  + " id_gebaeude, '[' || projektpartner || ': ' || to_char(ausgecheckt_am, 'DD.MM.YYYY') || ']' as Info\n"
                  + "FROM\n"
                  + " T_VWG_DATENAUSTAUSCH\n"
                  + "WHERE\n"
                  + " ausgecheckt_am is not null\n"
                  + " AND eingecheckt_am is null";
            if (m_FormHaupt.m_DB.SQLAbfrage(SqlString) == false)
            {
                return;
            }
            while (m_FormHaupt.m_DB.Reader.Read())
            {
                // Each value has the form "[partner: DD.MM.YYYY]" and is appended to the
                // building's node text.
                m_GebAusgechecktMap[m_FormHaupt.m_DB.Reader[0].ToString().Trim()] = m_FormHaupt.m_DB.Reader[1].ToString().Trim();
            } // Ende while
            m_FormHaupt.m_DB.Reader.Close();

            // Baumstruktur erstellen 
            TreeNode NodeLiegenschaft = new TreeNode();

            // Rows are sorted by property name, then by the first number in the building number,
            // so all buildings of one property arrive one after another, which the grouping below
            // depends on.
            SqlString = String.Format(""
                  + "SELECT l.Bezeichnung as Liegenschaft, g.Nummer  || ' - ' || g.Bezeichnung || '   (SAP:' || g.SAP_Nummer || ')' as Gebaeude, g.id_guid as GebaeudeId, g.SAP_Nummer as GebaeudeNr, l.id_guid as LiegenschaftId, l.Pin as LiegenschaftNr "
                  + "FROM T_Liegenschaften l, T_Gebaeude g WHERE l.id_guid = g.id_liegenschaft ORDER BY l.Bezeichnung, to_number(regexp_substr(g.Nummer, '\\d+')), g.Nummer, g.Bezeichnung");

            if (m_DBQuelle.SQLAbfrage(SqlString) == false)
            {
                return;
            }




            // Despite its name this holds the previous row's property name, and a new property
            // node is started whenever that name changes.
            string liegenschaftIdDerVorherigenZeile = "";
            while (m_DBQuelle.Reader.Read())
            {
                PrjRÜV.GebaeudeInfo gebaeudeInfo = new PrjRÜV.GebaeudeInfo();

                string liegenschaft = m_DBQuelle.Reader["Liegenschaft"].ToString().Trim();
                string gebaeude = m_DBQuelle.Reader["Gebaeude"].ToString().Trim();


                gebaeudeInfo.LiegenschaftNr = m_DBQuelle.Reader["LiegenschaftNr"].ToString().Trim();
                gebaeudeInfo.LiegenschaftId = m_DBQuelle.Reader["LiegenschaftId"].ToString().Trim();
                // Rows without a property number are dropped entirely, building included.
                if (gebaeudeInfo.LiegenschaftNr == "")
                {
                    continue;
                }

                
                gebaeudeInfo.GebaeudeNr = m_DBQuelle.Reader["GebaeudeNr"].ToString().Trim();
                gebaeudeInfo.GebaeudeId = m_DBQuelle.Reader["GebaeudeId"].ToString().Trim();


                TreeNode NodeEinheit;
                if (liegenschaft != liegenschaftIdDerVorherigenZeile)
                {
                    TreeNode NodeEinLiegenschaft;

                    liegenschaftIdDerVorherigenZeile = liegenschaft;

                    // (1 - 1) * 2 + 1 = 1 gives the collapsed image; AfterExpand raises it to 2.
                    int ThisImageIndex = 1;
                    NodeEinLiegenschaft = new TreeNode(liegenschaft);
                    NodeEinLiegenschaft.ImageIndex = (ThisImageIndex - 1) * 2 + 1;
                    Baum.Nodes.Add(NodeEinLiegenschaft);

                    NodeLiegenschaft = NodeEinLiegenschaft;


                }

                NodeEinheit = new TreeNode(gebaeude);

                // Index 13 marks a normal building and 14 one that is still checked out; these
                // indices must match the designer's image list.
                NodeEinheit.ImageIndex = 13;
                NodeEinheit.Tag = gebaeudeInfo;

                // Without the central database, checked-out state is neither shown nor counted for
                // warnings, although the map was still read.
                if (m_fgZentraleDatenbank)
                {
                    if (m_GebAusgechecktMap.ContainsKey(gebaeudeInfo.GebaeudeId))
                    {
                        NodeEinheit.ImageIndex = 14;
                        NodeEinheit.Text = NodeEinheit.Text + "  " + m_GebAusgechecktMap[gebaeudeInfo.GebaeudeId];
                    }
                }


                NodeLiegenschaft.Nodes.Add(NodeEinheit);
            }
            m_DBQuelle.Reader.Close();

            // Closing from Load with no nodes makes FormClosing return at its empty-tree check.
            if (Baum.Nodes.Count == 0)
            {
                Close();
            }
        } // Ende Methode "BaumFuellen"

        private void Baum_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            TreeNode NodeAct = e.Node;
            // Collapse and expand shift the index by one, toggling between 1 and 2 for property
            // nodes; building nodes have no children and never expand.
            NodeAct.ImageIndex -= 1;
        }

        private void Baum_AfterExpand(object sender, TreeViewEventArgs e)
        {
            TreeNode NodeAct = e.Node;
            NodeAct.ImageIndex += 1;
        }

        private void Baum_AfterCheck(object sender, TreeViewEventArgs e)
        {
            TreeNode NodeAct = e.Node;
            // Setting a child's Checked raises AfterCheck for that child too, so the state spreads
            // down every level.
            foreach (TreeNode childnode in NodeAct.Nodes)
    	    {
				childnode.Checked = NodeAct.Checked;
			}

        } // Ende Methode "Baum_AfterCheck"

        /// <summary>
        /// Only puts the chosen path into the text box; FormClosing checks that the file exists.
        /// </summary>
        private void bnDokuListe_Click(object sender, EventArgs e)  // DokuListe  selektieren
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Title = "Wählen Sie die Textdatei mit den vorhandenen Dokumenten";
            // The first filter entry matches only a file with exactly that name; the second allows
            // any file.
            ofd.Filter = "Dokumentenliste|Rückbau-DIG_Dokumente.txt|Alle Dateien (*.*)|*.*";
            
            ofd.RestoreDirectory = true;
            
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                string pathFileName = ofd.FileName;
                tbDokuListe.Text = pathFileName;
            }
        } // Ende Methode "bnDokuListe_Click"



        
    } // Ende Klasse "FormPrjRückbauImport"
} // Ende Namensraum "cvUDV"
