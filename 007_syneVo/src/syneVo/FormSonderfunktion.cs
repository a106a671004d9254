/*
 * Lets the user pick one special function for FormHaupt's current table from a tree built out of
 * T_Vwg_Sonderfunktionen rows. The caller must set m_FormHaupt before the form loads, since Load
 * reads the database, font, m_Dol and table id from it. Load reads a path value for the table, and
 * BaumFuellen builds folder nodes and tagged leaves from each Pfad, preselecting the leaf whose
 * Pfad equals it. Closing with OK accepts only a leaf, exposes its id in AusSonderfunktionId and
 * writes its Pfad back under the same table id.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace syneVo
{
    public partial class FormSonderfunktion : Form
    {

        public FormHaupt m_FormHaupt;
        private SYVELIO.Dolmetscher m_Dol;
        private SYVELIO.DB m_DBPara = null;

        public FormSonderfunktion()
        {

            InitializeComponent();
        }

        private void FormSonderfunktion_Load(object sender, EventArgs e)
        {

            m_DBPara = m_FormHaupt.m_DBPara;

            Font = m_FormHaupt.Font;
            // The description box gets the owner's font as well, not only the form.
            tbBeschreibung.Font = Font;
            DiensteAllgemein.FormPositionLesen(this, m_FormHaupt.m_DBParaKunde);

            pictureBox1.Visible = false;

            m_Dol = m_FormHaupt.m_Dol;
            // The title goes through m_Dol.Ueb with "UDV", as does the closing message.
            Text = m_Dol.Ueb("UDV", Text); 

            // Read with the table id as key and null as default; BaumFuellen compares the result
            // with each leaf's Pfad.
            string FunktionsPfadVorwahl = DiensteAllgemein.FormParaLesen(this, m_FormHaupt.m_DBParaKunde, m_FormHaupt.m_TabellenInfo.Id, null);

            BaumFuellen(FunktionsPfadVorwahl);

        }

        private void FormSonderfunktion_FormClosing(object sender, FormClosingEventArgs e)
        {

            // Cancel closes at once, writing neither the position nor the path value.
            if (DialogResult == DialogResult.Cancel)
            {
                return;
            }

            if (Baum.Nodes.Count == 0)
            {
                return;
            }

            TreeNode node = Baum.SelectedNode;
            // Folder nodes carry no Tag, so a folder or no selection keeps the dialog open.
            if (node == null || node.Tag == null) 
            {
                e.Cancel = true;
                SYVELIO.MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "keine Sonderfunktion ausgewählt!"));
                return;
            }


            DiensteAllgemein.FormPositionSchreiben(this, m_FormHaupt.m_DBParaKunde);

            var sonderInfo = (SonderfunktionInfo)node.Tag;
            AusSonderfunktionId = sonderInfo.Id;

            // Keyed by the same table id Load passes to FormParaLesen, whose result BaumFuellen
            // matches against Pfad.
            DiensteAllgemein.FormParaSchreiben(this, m_FormHaupt.m_DBParaKunde, m_FormHaupt.m_TabellenInfo.Id, sonderInfo.Pfad, string.Empty);



        }

 

        private void BaumFuellen(string FunktionsPfadVorwahl)
        {

            String sql;
            var dictNodes = new Dictionary<string, TreeNode>();


            // Quotes in the table id are doubled for the quoted literal and a null id becomes
            // empty; rows come sorted by Pfad.
            sql = string.Format("SELECT `Pfad`, `FunktionsId`, `Beschreibung` FROM T_Vwg_Sonderfunktionen WHERE TabellenId = '{0}' ORDER BY 1", (m_FormHaupt.m_TabellenInfo.Id ?? string.Empty).Replace("'", "''"));

            if (!m_DBPara.SQLAbfrage(sql))
            {
                return;
            }

            TreeNode firstnode = null;
            while (m_DBPara.Reader.Read())
            {
                var sonderInfo = new SonderfunktionInfo();
                sonderInfo.Id = m_DBPara.Reader["FunktionsId"].ToString().Trim();
                sonderInfo.Pfad = m_DBPara.Reader["Pfad"].ToString().Trim();
                sonderInfo.Beschreibung = m_DBPara.Reader["Beschreibung"].ToString().Trim();

                // Example: "A > B > C" makes folder A at the root and A > B under it, both reused
                // by later rows through their cumulative dictNodes key, then leaf C under A > B; a
                // Pfad without the separator puts its leaf at the root.
                string[] ff = Regex.Split(sonderInfo.Pfad, " > ");
                var lastpath = "";
                var path = "";
                for(int i=0; i<ff.Length -1; i++)
                {
                    lastpath = path;
                    var f = ff[i];

                    if (path != "")
                    {
                        path += " > ";
                    }
                    path += f;

                    if (!dictNodes.ContainsKey(path)) 
                    {
                        int level = i+1;
                        TreeNode node = new TreeNode(f);
                        // Levels 1, 2, 3 get images 1, 3, 5; expanding adds one and collapsing
                        // takes it back.
                        node.ImageIndex = (level - 1) * 2 + 1;
                    
                        dictNodes[path] = node;

                        if (level == 1)
                        {
                            Baum.Nodes.Add(node);
                        }
                        else if ( dictNodes.ContainsKey(lastpath))
                        {
                            dictNodes[lastpath].Nodes.Add(node);
                        }
                        else
                        {
                            Baum.Nodes.Add(node);
                        }
                    }

                }

                TreeNode childnode = new TreeNode(ff[ff.Length-1]);
                childnode.ImageIndex = 13;
                childnode.Tag = sonderInfo;

                if (dictNodes.ContainsKey(path) )
                {
                    dictNodes[path].Nodes.Add(childnode);
                }
                else
                {
                    Baum.Nodes.Add(childnode);
                }

                // A match overrides the default first leaf, and later non-matching rows cannot
                // replace it because firstnode is then set; with several equal Pfad values the
                // last match wins. A null FunktionsPfadVorwahl never matches, since Pfad comes
                // from Trim and is never null.
                if (sonderInfo.Pfad == FunktionsPfadVorwahl)
                {
                    firstnode = childnode;
                }

                // Until a match appears, the first leaf read stays preselected.
                if (firstnode==null)
                {
                    firstnode = childnode;
                }

            }
            m_DBPara.Reader.Close();

            // With no rows the dialog closes during Load.
            if (Baum.Nodes.Count == 0)
            {
                Close();
            }

            if (firstnode != null)
            {
                Baum.SelectedNode = firstnode;
            }
        }


        private void Baum_DoubleClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void Baum_AfterCollapse(object sender, TreeViewEventArgs e)
        {
             e.Node.ImageIndex--;
       }

        private void Baum_AfterExpand(object sender, TreeViewEventArgs e)
        {
           e.Node.ImageIndex++;
       }

        private void Baum_AfterSelect(object sender, TreeViewEventArgs e)
        {

            if (e.Node != null && e.Node.Tag != null)
            {
                var sonderInfo = (SonderfunktionInfo)e.Node.Tag;
                tbBeschreibung.Text = sonderInfo.Beschreibung;

            }
            else
            {
                tbBeschreibung.Text = "";

            }


        }

        /// <summary>
        /// Set only when the dialog closes with OK on a leaf; otherwise keeps its previous value.
        /// </summary>
        public string AusSonderfunktionId
        {
            get;
            set;
        }

    }


    /// <summary>
    /// One row's trimmed columns, stored in a leaf node's Tag.
    /// </summary>
    class SonderfunktionInfo
    {
        public string Id;
        public string Pfad;
        public string Beschreibung;
    }

}
