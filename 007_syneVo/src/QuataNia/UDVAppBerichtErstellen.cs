/*
 * Builds PDF reports for the rows selected in the main form's grid. Ausfuehren finds the ID_GUID
 * column and reads the current table's row in T_Sachdaten_Tabellen, which may redirect it to
 * another table id and name an app origin. HoleHerkunft then loads that origin's project folder
 * and data source mappings. All IDs go into one PDFDatensaetze batch, which PDFErzeugung processes
 * with a timestamped log file in the temp folder. Every query runs through the form's single
 * m_DBPara object and its shared Reader, one after another.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using syneVo;

namespace QuataNia
{
    public class UDVAppBerichtErstellen
    {
        /// <summary>
        /// The main form supplies the grid, the table info, the parameter database access, the
        /// translator and the SYVELIO flag used below.
        /// </summary>
        private FormHaupt m_FormHaupt;

        public UDVAppBerichtErstellen(syneVo.FormHaupt FormHauptEin)
        {
            m_FormHaupt = FormHauptEin;
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal, e.g. O'Hara
        /// becomes O''Hara. Null stays null.
        /// </summary>
        private static string SqlText(string Wert)
        {
            return Wert == null ? null : Wert.Replace("'", "''");
        }

        /// <summary>
        /// Returns the index of the first column of the form's main grid whose data property or
        /// header text matches the name or its UDV translation. An empty name gives -1 without a
        /// message. If no column matches, a message is shown when fgFlrMdg is set and -1 is
        /// returned.
        /// </summary>
        private int SpaltenIndex(DataGridView dgv, string SpaltenName, bool fgFlrMdg)
        {
            if (string.IsNullOrEmpty(SpaltenName))
            {
                return -1;
            }

            int Index = -1;

            foreach (DataGridViewColumn COL in m_FormHaupt.m_DataGrid.Columns)
            {
                // The name is used as an unanchored regex alternation, so partial matches count:
                // "ID_GUID" also matches a column "ID_GUID_X". Within each column the data
                // property is checked before the header.
                if (Regex.IsMatch(COL.DataPropertyName, SpaltenName + "|" + m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName), RegexOptions.IgnoreCase))
                {
                    Index = COL.Index;
                    break;
                }
                else if (Regex.IsMatch(COL.HeaderText, SpaltenName + "|" + m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName), RegexOptions.IgnoreCase))
                {
                    Index = COL.Index;
                    break;
                }
            }

            if (Index == -1)
            {
                if (fgFlrMdg)
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format(m_FormHaupt.m_Dol.Ueb("UDV", "kann Spalte '{0}' nicht finden!"), m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName)));
                }
                return -1;
            }
            return Index;
        }

        /// <summary>
        /// Fills the origin's project folder and appends its data source mappings. Returns false if
        /// either query fails or finds no rows.
        /// </summary>
        private bool HoleHerkunft(syneVo.ObjektHerkunft herkunft)
        {
            string SQL = string.Format(@"SELECT
                                           ProjektOrdner,
                                           ProjektOrdnerSYVELIO
                                         FROM
                                           T_Vwg_AppHerkunft
                                         WHERE
                                           Herkunft = '{0}'", SqlText(herkunft.m_Name));

            if (!m_FormHaupt.m_DBPara.SQLAbfrage(SQL))
            {
                return false;
            }

            if (!m_FormHaupt.m_DBPara.Reader.HasRows)
            {
                return false;
            }

            // Only the first row is read, and the SYVELIO flag chooses which folder column is
            // used.
            if (m_FormHaupt.m_DBPara.Reader.Read())
            {
                // m_fgSYVELIO decides which of the two configured folders is used.
                if (m_FormHaupt.m_fgSYVELIO)
                {
                    herkunft.m_ProjektVerzeichnis = m_FormHaupt.m_DBPara.Reader["ProjektOrdnerSYVELIO"].ToString().Trim();
                }
                else
                {
                    herkunft.m_ProjektVerzeichnis = m_FormHaupt.m_DBPara.Reader["ProjektOrdner"].ToString().Trim();
                }
            }

            m_FormHaupt.m_DBPara.Reader.Close();

            // A folder that doesn't exist as given is tried relative to the directory of the
            // parameter database file. If neither path exists, the stored value is kept unchanged.
            if (!Directory.Exists(herkunft.m_ProjektVerzeichnis))
            {
                string strVerz = Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), herkunft.m_ProjektVerzeichnis);
                if (Directory.Exists(strVerz))
                {
                    herkunft.m_ProjektVerzeichnis = strVerz;
                }
            }

            SQL = string.Format(@"SELECT
                                    Datenquelle,
                                    DatenquelleHerkunft
                                  FROM
                                    T_Vwg_AppHerkunft_Datenquellen
                                  WHERE
                                    Herkunft = '{0}'", SqlText(herkunft.m_Name));

            if (!m_FormHaupt.m_DBPara.SQLAbfrage(SQL))
            {
                return false;
            }

            if (!m_FormHaupt.m_DBPara.Reader.HasRows)
            {
                return false;
            }

            // Each row adds one mapping. Entries already in the list are not cleared.
            while (m_FormHaupt.m_DBPara.Reader.Read())
            {
                syneVo.DatenquellenZuordnung DQZ = new syneVo.DatenquellenZuordnung();
                DQZ.m_Datenquelle = m_FormHaupt.m_DBPara.Reader["Datenquelle"].ToString().Trim();
                DQZ.m_DatenquelleHerkunft = m_FormHaupt.m_DBPara.Reader["DatenquelleHerkunft"].ToString().Trim();
                herkunft.m_DatenquellenZuordnungen.Add(DQZ);
            }

            m_FormHaupt.m_DBPara.Reader.Close();

            return true;
        }

        /// <summary>
        /// Returns true only when PDF generation reports success. Returns false on an empty
        /// selection, a missing ID column or a failed generation, each after showing a message.
        /// </summary>
        public bool Ausfuehren()
        {
            DataGridViewSelectedRowCollection ZeilenZuAendern = m_FormHaupt.m_DataGrid.SelectedRows;

            if (ZeilenZuAendern.Count < 1)
            {
                SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Datensatz!");
                return false;
            }

            string SuchSpalte = "ID_GUID";
            int gIndex = SpaltenIndex(m_FormHaupt.m_DataGrid, SuchSpalte, true);
            if (gIndex == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht finden!", SuchSpalte));
                return false;
            }

            string tabellenId = m_FormHaupt.m_TabellenInfo.Id;
            syneVo.ObjektHerkunft herkunft = null;

            // Looks up the current table's settings to find an optional origin and an optional
            // reference table id. If this query fails, the form's table id is used with no origin.
            string SQL = string.Format("SELECT * FROM T_Sachdaten_Tabellen WHERE Id = '{0}'", SqlText(m_FormHaupt.m_TabellenInfo.Id));
            if (m_FormHaupt.m_DBPara.SQLAbfrage(SQL))
            {
                string appHerkunft = "";
                string appHerkunftTabellenId = "";
                bool fgApp_Herkunft = false;
                bool fgApp_HerkunftReferenzTabellenId = false;
                // The column names are checked first, so tables without these optional columns are
                // skipped instead of being read by a name that isn't there.
                for (int i = 0; i < m_FormHaupt.m_DBPara.Reader.FieldCount; i++)
                {
                    if (m_FormHaupt.m_DBPara.Reader.GetName(i).ToUpper() == "App_Herkunft".ToUpper())
                    {
                        fgApp_Herkunft = true;
                    }
                    if (m_FormHaupt.m_DBPara.Reader.GetName(i).ToUpper() == "App_HerkunftReferenzTabellenId".ToUpper())
                    {
                        fgApp_HerkunftReferenzTabellenId = true;
                    }
                }
                if (m_FormHaupt.m_DBPara.Reader.Read())
                {
                    if (fgApp_Herkunft)
                    {
                        appHerkunft = m_FormHaupt.m_DBPara.Reader["App_Herkunft"].ToString().Trim();
                    }
                    if (fgApp_HerkunftReferenzTabellenId)
                    {
                        appHerkunftTabellenId = m_FormHaupt.m_DBPara.Reader["App_HerkunftReferenzTabellenId"].ToString().Trim();
                    }
                }
                m_FormHaupt.m_DBPara.Reader.Close();
                // A non-blank reference table id replaces the form's own table id for the reports.
                if (!string.IsNullOrWhiteSpace(appHerkunftTabellenId))
                {
                    tabellenId = appHerkunftTabellenId;
                }
                if (!string.IsNullOrWhiteSpace(appHerkunft))
                {
                    herkunft = new ObjektHerkunft(appHerkunft);
                    // If the origin can't be loaded, herkunft becomes null and the reports are
                    // built without origin data.
                    if (!HoleHerkunft(herkunft))
                    {
                        herkunft = null;
                    }
                }

                m_FormHaupt.m_DBPara.Reader.Close();
            }

            PDFDatensaetze PDFDS = new PDFDatensaetze();
            PDFDS.m_TabellenId = tabellenId;
            PDFDS.m_Herkunft = herkunft;
            // One ID per selected row is taken from the ID column, in the grid's selection order.
            foreach (DataGridViewRow Zeile in ZeilenZuAendern)
            {
                PDFDS.m_Ids.Add(Zeile.Cells[gIndex].Value.ToString());
            }
            List<PDFDatensaetze> Liste = new List<PDFDatensaetze>();
            Liste.Add(PDFDS);

            // The log name uses the current local time with month, day, hour, minute and second
            // padded to two digits, so 9 becomes 09.
            string tempLPath = Path.Combine(Path.GetTempPath(), string.Format(@"PDFErzeugen_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
            PDFErzeugung PDFZ = new PDFErzeugung(m_FormHaupt.m_MDBParaPfad, Liste, tempLPath);
            bool boAbbruch = false, fgFehler = false;
            // boAbbruch and fgFehler are passed by reference and set by the generator. Only the
            // return value decides the outcome here.
            if (PDFZ.Ausfuehren(ref boAbbruch, ref fgFehler))
            {
                m_FormHaupt.cmTabelleNeuLaden(null, null);
                // The wording switches between singular "Bericht" and plural "Berichte" based on
                // the ID count, so a single row gives "Bericht erzeugen erfolgreich."
                SYVELIO.MeldungsFenster.Zeigen(string.Format("{0} erzeugen erfolgreich.", PDFDS.m_Ids.Count == 1 ? "Bericht" : "Berichte"));
                m_FormHaupt.cmTabelleNeuLaden(null, null);
                return true;
            }
            SYVELIO.MeldungsFenster.Zeigen(string.Format("{0} erzeugen fehlgeschlagen!", PDFDS.m_Ids.Count == 1 ? "Bericht" : "Berichte"));
            return false;
        }
    }
}
