/*
 * Lets the user pick one report for FormHaupt's current table from a tree built out of
 * T_Vwg_Berichte rows. Load takes the database from FormHaupt and calls BaumFuellen, which turns
 * each row's Pfad into folder nodes plus one leaf tagged with a BerichtInfo. OK or a double-click
 * closes the dialog, and the closing handler accepts only a leaf, publishing its id through
 * AusBerichtId for the caller.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace syneVo
{
    public partial class FormBerichte : Form
    {

        public FormHaupt m_FormHaupt;
        private SYVELIO.DB m_DBPara = null;

        public FormBerichte(FormHaupt formHaupt)
        {

            InitializeComponent();
            m_FormHaupt = formHaupt;
            // Set after InitializeComponent so the owner's font replaces the designer's Arial
            // font.
            Font = formHaupt.Font;

        }

        private void FormBerichte_Load(object sender, EventArgs e)
        {

            DiensteAllgemein.FormPositionLesen(this, m_FormHaupt.m_DBParaKunde);

            m_DBPara = m_FormHaupt.m_DBPara;

            BaumFuellen();

        }

        private void FormBerichte_FormClosing(object sender, FormClosingEventArgs e)
        {

            // Cancel closes at once, saving no position and leaving AusBerichtId untouched.
            if (DialogResult == DialogResult.Cancel)
            {
                return;
            }

            // An empty tree, whether the query failed or returned no rows, closes without a
            // selection.
            if (Baum.Nodes.Count == 0)
            {
                return;
            }

            TreeNode node = Baum.SelectedNode;
            // Folder nodes carry no Tag, so a folder or no selection keeps the dialog open with a
            // message.
            if (node == null || node.Tag == null)
            {
                e.Cancel = true;
                SYVELIO.MeldungsFenster.Zeigen("kein Bericht ausgewählt!");
                return;
            }


            DiensteAllgemein.FormPositionSchreiben(this, m_FormHaupt.m_DBParaKunde);

            var sonderInfo = (BerichtInfo)node.Tag;
            AusBerichtId = sonderInfo.Id;

        }

 

        private void BaumFuellen()
        {

            String sql;
            var dictNodes = new Dictionary<string, TreeNode>();


            // Single quotes in the table id are doubled to fit the quoted literal, and a null id
            // becomes empty; ORDER BY 1 adds nodes in Pfad order.
            sql = string.Format("SELECT `Pfad`, `BerichtId`, `Beschreibung` FROM T_Vwg_Berichte WHERE TabellenId = '{0}' ORDER BY 1", (m_FormHaupt.m_TabellenInfo.Id ?? string.Empty).Replace("'", "''"));

            if (!m_DBPara.SQLAbfrage(sql))
            {
                return;
            }

            TreeNode firstnode = null;
            while (m_DBPara.Reader.Read())
            {
                var BerichtInfo = new BerichtInfo();
                BerichtInfo.Id = m_DBPara.Reader["BerichtId"].ToString().Trim();
                BerichtInfo.Pfad = m_DBPara.Reader["Pfad"].ToString().Trim();
                BerichtInfo.Beschreibung = m_DBPara.Reader["Beschreibung"].ToString().Trim();

                // Example: "A > B > C" makes folder A at the root and A > B under it, both keyed
                // by cumulative path in dictNodes so later rows reuse them, then leaf C under A >
                // B; a Pfad without the separator puts its leaf at the root.
                string[] ff = Regex.Split(BerichtInfo.Pfad, " > ");
                var lastpath = "";
                var path = "";
                for (int i = 0; i < ff.Length - 1; i++)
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
                        int level = i + 1;
                        TreeNode node = new TreeNode(f);
                        // Levels 1, 2, 3 get images 1, 3, 5; expanding a folder adds one and
                        // collapsing takes it back.
                        node.ImageIndex = (level - 1) * 2 + 1;

                        dictNodes[path] = node;

                        if (level == 1)
                        {
                            Baum.Nodes.Add(node);
                        }
                        else if (dictNodes.ContainsKey(lastpath))
                        {
                            dictNodes[lastpath].Nodes.Add(node);
                        }
                        else
                        {
                            Baum.Nodes.Add(node);
                        }
                    }

                }

                // Image 13 and the tag set the selectable leaf apart from folders.
                TreeNode childnode = new TreeNode(ff[ff.Length - 1]);
                childnode.ImageIndex = 13;
                childnode.Tag = BerichtInfo;

                if (dictNodes.ContainsKey(path))
                {
                    dictNodes[path].Nodes.Add(childnode);
                }
                else
                {
                    Baum.Nodes.Add(childnode);
                }

                // The first leaf read is preselected, so its description shows at once.
                if (firstnode == null)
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
                var sonderInfo = (BerichtInfo)e.Node.Tag;
                tbBeschreibung.Text = sonderInfo.Beschreibung;

            }
            else
            {
                tbBeschreibung.Text = "";

            }


        }

        /// <summary>
        /// Set only when the dialog closes with OK on a leaf; otherwise keeps its previous value,
        /// null on a fresh form.
        /// </summary>
        public string AusBerichtId
        {
            get;
            set;
        }

    }


    /// <summary>
    /// One row's trimmed columns, stored in a leaf node's Tag.
    /// </summary>
    class BerichtInfo
    {
        public string Id;
        public string Pfad;
        public string Beschreibung;
    }

}
