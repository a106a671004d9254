/*
 * Shows a dialog in which a chain of dependent fields is edited in a property grid, and each field
 * offers choices loaded by its own SQL query. Load sets the title and calls EigFenFuellen.
 * EigFenFuellen runs the queries in order and records each level's value in the main form's
 * m_MapHierStufen under keys 1, 2, 3 and so on, so that ^StufeN placeholders in later queries are
 * filled from earlier levels. When a value changes, EigFen_PropertyValueChanged rebuilds that map
 * from the grid and requeries only the levels after the changed one. Closing with OK copies every
 * grid value into m_Ausgabe, keyed by field alias.
 */
using SYVELIO;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PropertyGridEx;

namespace syneVo
{
    public partial class FormFelderHierarchisch : Form
    {
        /// <summary>
        /// Order matters: list position N becomes hierarchy level N and grid item N-1.
        /// </summary>
        public List<FeldHierInfo> m_FeldInfo = new List<FeldHierInfo>();
        public FormHaupt m_FormHaupt;
        /// <summary>
        /// Filled only when the dialog closes with OK, mapping each field alias to its chosen
        /// value.
        /// </summary>
        public Dictionary<string, string> m_Ausgabe = new Dictionary<string, string>();
        public FormFelderHierarchisch(FormHaupt formHaupt)
        {
            InitializeComponent();

            m_FormHaupt = formHaupt;
            Font = m_FormHaupt.Font;

            // The right panel is made as wide as the Cancel button plus 25 pixels, and never
            // narrower than the button plus 20.
            splitContainer1.SplitterDistance = splitContainer1.Width - bnAbbrechen.Width - 25;
            splitContainer1.Panel2MinSize = bnAbbrechen.Width + 20;

        }

        private void FormFelderHierarchisch_Load(object sender, EventArgs e)
        {

            DiensteAllgemein.FormPositionLesen(this, m_FormHaupt.m_DBParaKunde);

            pictureBox1.Visible = false;
            this.Text = m_FormHaupt.m_Dol.Ueb("UDV", this.Text);

            // The first field's Name replaces the translated title, and EigFenFuellen later splits
            // that title to get the grid category.
            if (m_FeldInfo.Count != 0)
            {
                FeldHierInfo feldHierInfo = m_FeldInfo[0];
                this.Text = feldHierInfo.Name;
            }

            EigFen.PropertySort = PropertySort.Categorized;

            EigFenFuellen();

        }

        private void EigFenFuellen()
        {

            m_FormHaupt.m_MapHierStufen = new Dictionary<int, string>();

            EigFen.Item.Clear();

            string strSql, strAlias;

            string strGruppe = "";

            char[] Trennz = { '>' };
            // The text after the last '>' becomes the category, e.g. "Kunde > Ort" gives "Ort".
            string[] strStrings = this.Text.Split(Trennz);

            if (strStrings.Length != 0)
            {
                strGruppe = strStrings[strStrings.Length - 1].Trim();

            }

            int Zähler = 0;
            foreach (FeldHierInfo item in m_FeldInfo)
            {
                Zähler++;

                // Keys start at 1 so that key N answers the placeholder ^StufeN in the SQL of
                // deeper levels.
                m_FormHaupt.m_MapHierStufen[Zähler] = item.FeldWert;

                CustomProperty eigItem = new CustomProperty();

                eigItem.Category = strGruppe;
                eigItem.Name = item.FeldAlias;
                eigItem.Value = item.FeldWert;
                eigItem.Description = item.FeldBeschreibung;

                strSql = item.SQL;
                strSql = strSql.Replace("^Id", m_FormHaupt.m_TabellenInfo.SchluesselWert);
                strSql = strSql.Replace("^MutterId", m_FormHaupt.m_TabellenInfo.MutterIdWert);

                strSql = m_FormHaupt.PlatzhalterErsetzen(strSql);

                m_FormHaupt.SQLExterneMDB(ref strSql);

                // Walking downward replaces ^Stufe10 before ^Stufe1, because the shorter
                // placeholder would otherwise match inside the longer one.
                for (int idx = Zähler - 1; idx >= 1; idx--)
                {
                    strAlias = string.Format("^Stufe{0}", idx);
                    string stufenWert = m_FormHaupt.m_MapHierStufen[idx].AlsTextFuerSql();
                    if (string.IsNullOrEmpty(stufenWert))
                    {
                        // An empty level value is turned into SQL NULL: "a = '^Stufe1'" first
                        // becomes "a IS NULL", and any other occurrence becomes NULL.
                        strSql = Regex.Replace(strSql, "=\\s*'?\\" + strAlias + "'?", "IS NULL");
                        strSql = Regex.Replace(strSql, "'?\\" + strAlias + "'?", "NULL");
                    }
                    else
                    {
                        strSql = strSql.Replace(strAlias, stufenWert);
                    }
                }

                ArrayList myList = new ArrayList();

                // A failed query ends filling at once, so later fields are not added and the grid
                // is neither switched to custom properties nor refreshed.
                if (!m_FormHaupt.m_DB.SQLAbfrage(strSql))
                {
                    return;
                }
                DbDataReader myReader = m_FormHaupt.m_DB.Reader;

                while (myReader.Read())
                {
                    if (myReader["Wert"] == System.DBNull.Value)
                    {
                        myList.Add(string.Empty);
                    }
                    myList.Add(myReader["Wert"].ToString().Trim());
                }
                m_FormHaupt.m_DB.Reader.Close();

                eigItem.Choices = new CustomChoices(myList);

                // A field without a stored value preselects its first choice and records it, so
                // the next level's query filters by it.
                if (item.FeldWert == "" && myList.Count > 0)
                {
                    eigItem.Value = (string)myList[0];
                    m_FormHaupt.m_MapHierStufen[Zähler] = (string)myList[0];
                }

                EigFen.Item.Add(eigItem);

            }

            EigFen.ShowCustomProperties = true;

            EigFen.Refresh();

        }

        private void EigFen_PropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e)
        {
            string strAlias = e.ChangedItem.Label;
            string strWert = (string)e.ChangedItem.Value;

            // The map is rebuilt from the grid's current values so that the changed value is
            // already in place when placeholders are substituted.
            m_FormHaupt.m_MapHierStufen = new Dictionary<int, string>();
            int Zähler = 0;
            foreach (CustomProperty item in EigFen.Item)
            {
                Zähler++;
                string strFeldWert = (string)item.Value;
                m_FormHaupt.m_MapHierStufen[Zähler] = strFeldWert;
            }

            // intIndex is the 1-based level of the changed field, and it stays 0 if no alias
            // matches.
            int intIndex = 0;
            Zähler = 0;
            foreach (FeldHierInfo item in m_FeldInfo)
            {
                Zähler++;
                if (item.FeldAlias == strAlias)
                {
                    intIndex = Zähler;
                    break;
                }
            }

            if (intIndex == 0) return;

            Zähler = 0;
            foreach (FeldHierInfo item in m_FeldInfo)
            {
                Zähler++;
                // Only deeper levels are requeried; for example, changing level 2 of 4 reloads
                // levels 3 and 4, and level 4 uses level 3's new value.
                if (Zähler > intIndex)
                {
                    string strSql = item.SQL;
                    strSql = strSql.Replace("^Id", m_FormHaupt.m_TabellenInfo.SchluesselWert);
                    strSql = strSql.Replace("^MutterId", m_FormHaupt.m_TabellenInfo.MutterIdWert);
                    strSql = m_FormHaupt.PlatzhalterErsetzen(strSql);

                    m_FormHaupt.SQLExterneMDB(ref strSql);

                    for (int idx = Zähler - 1; idx >= 1; idx--)
                    {
                        strAlias = string.Format("^Stufe{0}", idx);
                        string stufenWert = m_FormHaupt.m_MapHierStufen[idx].AlsTextFuerSql();
                        if (string.IsNullOrEmpty(stufenWert))
                        {
                            strSql = Regex.Replace(strSql, "=\\s*'?\\" + strAlias + "'?", "IS NULL");
                            strSql = Regex.Replace(strSql, "'?\\" + strAlias + "'?", "NULL");
                        }
                        else
                        {
                            strSql = strSql.Replace(strAlias, stufenWert);
                        }
                    }

                    ArrayList myList = new ArrayList();

                    if (!m_FormHaupt.m_DB.SQLAbfrage(strSql))
                    {
                        return;
                    }
                    DbDataReader myReader = m_FormHaupt.m_DB.Reader;

                    while (myReader.Read())
                    {
                        myList.Add(myReader["Wert"].ToString().Trim());
                    }
                    m_FormHaupt.m_DB.Reader.Close();

                    // Grid items are 0-based while levels are 1-based, and they rely on the grid
                    // holding the fields in m_FeldInfo order.
                    EigFen.Item[Zähler - 1].Choices = new CustomChoices(myList);

                    // Each reloaded level falls back to its first choice, or to empty if there is
                    // none, and this value then feeds the next level's query.
                    if (myList.Count > 0)
                    {
                        EigFen.Item[Zähler - 1].Value = (string)myList[0];
                        m_FormHaupt.m_MapHierStufen.Remove(Zähler);
                        m_FormHaupt.m_MapHierStufen[Zähler] = (string)myList[0];
                    }
                    else
                    {
                        EigFen.Item[Zähler - 1].Value = string.Empty;
                        m_FormHaupt.m_MapHierStufen.Remove(Zähler);
                        m_FormHaupt.m_MapHierStufen[Zähler] = "";
                    }


                }
            }

            EigFen.Refresh();

        }

        private void FormFelderHierarchisch_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancel skips saving the window position and leaves m_Ausgabe unfilled.
            if (DialogResult == DialogResult.Cancel)
            {
                return;
            }

            DiensteAllgemein.FormPositionSchreiben(this, m_FormHaupt.m_DBParaKunde);

            // If two fields share an alias, the later one's value overwrites the earlier one's.
            foreach (CustomProperty eigItem in EigFen.Item)
            {
                string strFeldAlias = eigItem.Name;
                string strFeldNeuWert = (string)eigItem.Value;
                m_Ausgabe[strFeldAlias] = strFeldNeuWert;

            }

        }


    }
}
