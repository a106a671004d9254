/*
 * Builds formatted terminal-strip overview workbooks from a configurable SQL query, one per
 * record, and can also file them with PDF copies in a document database. Ausfuehren reads the
 * "Excel-Export > Klemmleisten" parameters into the flag fields. It takes the record IDs from
 * m_Ids, if a caller filled it, or else from the selected grid rows, then calls Export for each ID
 * while driving the main form's progress bar. Export writes the query result to a temporary file
 * through ExcelXMLSchreiben, reshapes and formats it through Excel interop, and saves it to the
 * export folder. In document mode it also saves to the document folder and then calls
 * InDokuVwgUebertragen. The document database connection opened in Ausfuehren is shared by all
 * records through m_DBDoku, and it is closed together with the log once the loop ends.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Text.RegularExpressions;
using SYVELIO;
using StringVerschluesselung;
using System.Configuration;
using syneVo;

namespace PrjCalvaRia
{
    /// <summary>
    /// Ausfuehren only ever switches the yes/no options on and never clears m_Ids, so on an
    /// instance that is called twice the options and IDs from the first call are still in effect.
    /// </summary>
    public class CUKlemmExcelExport
    {
        #region Membervariablen
        /// <summary>
        /// Main form that supplies the general parameters (GibParAllg), the record grid and its
        /// selection, the data connection used for the query, the progress bar and label, and the
        /// text translation (m_Dol.Ueb).
        /// </summary>
        private syneVo.FormHaupt m_FormHaupt;
        private SYVELIO.Log m_Log;
        /// <summary>
        /// Full path of the log file in the user's temp folder; its name carries m_Zeitpunkt, so
        /// each instance writes its own log.
        /// </summary>
        private string m_LogDatei;
        /// <summary>
        /// Set once a record has failed; OeffneLog then shows the log in Notepad.
        /// </summary>
        private bool m_fgZeigeLog;
        /// <summary>
        /// Guards OeffneLog so that the log window opens at most once per instance.
        /// </summary>
        private bool m_fgLogAngezeigt;
        /// <summary>
        /// Construction time as zero-padded year-month-day_hour-minute-second, which keeps log file
        /// names sortable and distinct per second.
        /// </summary>
        private string m_Zeitpunkt;
        /// <summary>
        /// Connection to the document database; created only by DokuDBVerbindungHerstellen, so it
        /// stays null unless document import is switched on.
        /// </summary>
        private DB m_DBDoku;
        /// <summary>
        /// OLE DB provider prefix that DokuDBVerbindungHerstellen puts at the start of both
        /// connection strings.
        /// </summary>
        private string m_JetProvider;
        /// <summary>
        /// Location of cvUDV.mdb; its folder is the base that relative document database and
        /// document folder paths are resolved against.
        /// </summary>
        private string m_MDBParaPfad;
        /// <summary>
        /// Folder that receives the exported files in document mode; absolute after
        /// DokuDBVerbindungHerstellen has run.
        /// </summary>
        private string m_DokuVwgOrdner;
        /// <summary>
        /// Path of the document database file; absolute after DokuDBVerbindungHerstellen has run.
        /// </summary>
        private string m_DokuVwgMdb;
        private string m_ProgPfad;
        /// <summary>
        /// Sticky error flag for the whole run: Export sets it on a failed save or transfer,
        /// Ausfuehren sets it on a failed record, and nothing resets it.
        /// </summary>
        private bool m_fgFehlerVorhanden;
        /// <summary>
        /// Query text of the record currently being exported, after the ID has been put in.
        /// </summary>
        private string m_SQL;
        /// <summary>
        /// Target format, "xls" or "xlsx"; it decides both the file extension and the SaveAs format
        /// in Export.
        /// </summary>
        private string m_ExcelType;
        /// <summary>
        /// Export folder returned by GibExportPfad; an empty value or a missing folder means Export
        /// saves no copy there.
        /// </summary>
        private string m_ExcelPfadNeu;
        /// <summary>
        /// Row blocks sharing one terminal value; each gets a medium border around all columns.
        /// </summary>
        private List<Rangekoordinaten> m_Rahmen;
        /// <summary>
        /// Column-1 blocks that are merged when the Ziel option is on.
        /// </summary>
        private List<Rangekoordinaten> m_Ziel;
        /// <summary>
        /// Column-4 blocks that are merged when the Kabeltypen or Kabelnummern option is on.
        /// </summary>
        private List<Rangekoordinaten> m_Kabeltypen;
        /// <summary>
        /// Column-6 blocks that are merged when the Dienst option is on.
        /// </summary>
        private List<Rangekoordinaten> m_Dienst;
        private bool m_fgZiel;
        private bool m_fgKabeltypen;
        private bool m_fgKabelnummern;
        private bool m_fgDienst;
        /// <summary>
        /// When true, Export writes to the document folder, and each file produced is also
        /// registered in T_Dokumente for the record.
        /// </summary>
        private bool m_fgDokuImport;
        /// <summary>
        /// True when the caller supplied m_Ids. Ausfuehren clears it when it falls back to the grid
        /// selection, and only then refreshes the grid and shows the closing message.
        /// </summary>
        private bool m_fgExtern;
        /// <summary>
        /// When false, previously generated documents of the same record are deleted from the
        /// database and the disk before the new ones are registered.
        /// </summary>
        private bool m_fgDateienBehalten;
        /// <summary>
        /// m_fgExcel and m_fgPDF are set from the Formate parameter. They decide which files Export
        /// writes to the document folder and which ones InDokuVwgUebertragen registers.
        /// </summary>
        private bool m_fgExcel;
        private bool m_fgPDF;
        /// <summary>
        /// Number of extra parent levels of the identifier path under which each document is also
        /// registered; 0 means none.
        /// </summary>
        private int m_WeitereStufen;
        /// <summary>
        /// IDs to export. A caller can fill this before Ausfuehren to bypass the grid selection;
        /// otherwise Ausfuehren fills it from the selected rows.
        /// </summary>
        public List<ExportObjekt> m_Ids;
        #endregion

        #region öffentliche Methoden
        /// <summary>
        /// Prepares the log, locates cvUDV.mdb and picks the Excel file type; all the export
        /// options stay at their defaults until Ausfuehren reads the parameters.
        /// </summary>
        public CUKlemmExcelExport(syneVo.FormHaupt FormHaupt)
        {
            m_FormHaupt = FormHaupt;
            m_Zeitpunkt = string.Format("{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}"
                , DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day
                , DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
            // The log goes to the temp folder, so the program folder needs no write access for it.
            m_LogDatei = Path.Combine(Path.GetTempPath(), string.Format("LWL_KlemmleistenExcelExport_LOG_{0}.log", m_Zeitpunkt));
            m_Log = new SYVELIO.Log(m_LogDatei, SYVELIO.Log.Stufe.Mittel);
            m_fgZeigeLog = false;
            m_fgLogAngezeigt = false;

            m_JetProvider = "Provider=Microsoft.Jet.OLEDB.4.0";
            // Asks the helper for the Jet OLE DB provider string to use for the document database
            // connection.
            OleDbDienste.GibJetOleDbProvider(out m_JetProvider);

            string ProgPfad = Directory.GetCurrentDirectory();
            m_ProgPfad = System.Reflection.Assembly.GetExecutingAssembly().Location;

            // If the working directory path contains "cvUDV", the database is expected directly in
            // it; otherwise it is expected in a cvUDV subfolder of the working directory.
            if (ProgPfad.Contains("cvUDV"))
                m_MDBParaPfad = Path.Combine(Directory.GetCurrentDirectory(), "cvUDV.mdb");
            else
                m_MDBParaPfad = Path.Combine(Directory.GetCurrentDirectory(), "cvUDV", "cvUDV.mdb");

            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "        \t  MDB Pfad: " + m_MDBParaPfad);

            m_fgFehlerVorhanden = false;
            m_ExcelType = "";

            // If the installed Excel version cannot be determined, the older xls format is used.
            if (!ExcelVersionBestimmen())
            {
                m_ExcelType = "xls";
            }

            m_ExcelPfadNeu = "";
            m_fgZiel = false;
            m_fgKabeltypen = false;
            m_fgKabelnummern = false;
            m_fgDienst = false;
            m_fgDokuImport = false;
            m_fgDateienBehalten = false;
            // Both output formats are on by default; Ausfuehren narrows them from the Formate
            // parameter.
            m_fgExcel = true;
            m_fgPDF = true;
            m_Ids = new List<ExportObjekt>();
            // Starts as external; Ausfuehren turns this off when it has to read the grid selection
            // itself.
            m_fgExtern = true;
        }

        /// <summary>
        /// Returns the configured query with the record ID put in, or an empty string when the
        /// parameter is missing, which makes Export stop with a message.
        /// </summary>
        private string SQL(string MutterId)
        {
            string SQL = "";
            if (!m_FormHaupt.GibParAllg("Excel-Export > Klemmleisten > SQL", ref SQL, false))
            {
                return "";
            }
            // Every "^MutterId" placeholder becomes a quoted literal with its single quotes
            // doubled; for example the ID O'Neil becomes 'O''Neil'.
            return SQL.Replace("^MutterId", "'" + SQLWert(MutterId) + "'");
        }

        /// <summary>
        /// Escapes a value for a single-quoted SQL literal by doubling each single quote; null
        /// passes through unchanged.
        /// </summary>
        private string SQLWert(string Wert)
        {
            if (Wert == null)
                return null;
            return Wert.Replace("'", "''");
        }

        /// <summary>
        /// The four Gibfg methods below each return the raw text of one yes/no parameter, or an
        /// empty string when it is not set; Ausfuehren treats "1", "JA" and "TRUE" as yes.
        /// </summary>
        private string GibfgZiel()
        {
            string fgZiel = "";
            m_FormHaupt.GibParAllg("Excel-Export > Klemmleisten > Ziel", ref fgZiel, false);
            return fgZiel;
        }
        private string GibfgKabeltypen()
        {
            string fgKabeltypen = "";
            m_FormHaupt.GibParAllg("Excel-Export > Klemmleisten > Kabeltypen", ref fgKabeltypen, false);
            return fgKabeltypen;
        }
        private string GibfgKabelnummern()
        {
            string fgKabelnummern = "";
            m_FormHaupt.GibParAllg("Excel-Export > Klemmleisten > Kabelnummern", ref fgKabelnummern, false);
            return fgKabelnummern;
        }
        private string GibfgDienst()
        {
            string fgDienst = "";
            m_FormHaupt.GibParAllg("Excel-Export > Klemmleisten > Dienst", ref fgDienst, false);
            return fgDienst;
        }

        /// <summary>
        /// Finds the export folder. Without document import, every problem is reported and the
        /// desktop is used instead. In document mode, a missing or unknown folder silently gives an
        /// empty string, so no extra copy is written.
        /// </summary>
        private string GibExportPfad()
        {
            string ExportPfad = "";
            if(!m_fgDokuImport)
            {
                // The parameter may be absolute or relative to the folder of the main form's
                // database.
                if (!m_FormHaupt.GibParAllg("Excel-Export > Klemmleisten > Pfad", ref ExportPfad, false))
                {
                    MeldungsFenster.Zeigen(string.Format("Der Exportpfad existiert nicht, der Export wird auf dem Desktop gespeichert!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", "Excel-Export > Klemmleisten > Pfad"));
                    return Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                }

                // Path.Combine returns the second argument unchanged when it is rooted, so an
                // absolute value ends up in both ExportPfadRel and ExportPfad.
                string ExportPfadRel = Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), ExportPfad);
                // An empty parameter means no export folder; Export then sees an empty
                // m_ExcelPfadNeu and writes no copy there.
                if (string.IsNullOrEmpty(ExportPfad)) return "";
                else if (Directory.Exists(ExportPfadRel)) return ExportPfadRel;
                else if (Directory.Exists(ExportPfad)) return ExportPfad;
                else
                {
                    MeldungsFenster.Zeigen(string.Format("Der angegebene Exportpfad existiert nicht, der Export wird auf dem Desktop gespeichert!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", "Excel-Export > Klemmleisten > Pfad"));
                    return Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                }
            }
            else
            {
                if (!m_FormHaupt.GibParAllg("Excel-Export > Klemmleisten > Pfad", ref ExportPfad, false))
                {
                    return "";
                }

                // Same resolution order as above, but with no messages and no desktop fallback.
                string ExportPfadRel = Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), ExportPfad);
                if (string.IsNullOrEmpty(ExportPfad)) return "";
                else if (Directory.Exists(ExportPfadRel)) return ExportPfadRel;
                else if (Directory.Exists(ExportPfad)) return ExportPfad;
                else return "";
            }

        }
        /// <summary>
        /// Raw text of the parameter that switches document import on.
        /// </summary>
        private string GibfgDokuImport()
        {
            string fgDokuImport = "";
            m_FormHaupt.GibParAllg("Excel-Export > Klemmleisten > Import in DokuVwg", ref fgDokuImport, false);
            return fgDokuImport;
        }
        /// <summary>
        /// Raw text of the parameter that keeps earlier generated documents.
        /// </summary>
        private string GibfgDateienBehalten()
        {
            string fgDateienBehalten = "";
            m_FormHaupt.GibParAllg("Excel-Export > Klemmleisten > Alte Exporte behalten", ref fgDateienBehalten, false);
            return fgDateienBehalten;
        }
        /// <summary>
        /// Raw text of the format choice: "0" gives Excel only, "1" gives PDF only, anything else
        /// gives both.
        /// </summary>
        private string GibfgFormate()
        {
            string fgFormate = "";
            m_FormHaupt.GibParAllg("Excel-Export > Klemmleisten > Formate", ref fgFormate, false);
            return fgFormate;
        }
        /// <summary>
        /// Returns the extra-levels count as text, "0" when the parameter is absent; Ausfuehren
        /// parses it again and also falls back to 0 on text that is not a number.
        /// </summary>
        private string GibWeitereStufen()
        {
            string WeitereStufen = "0";
            if (!m_FormHaupt.GibParAllg("Excel-Export > Klemmleisten > Weitere Stufen", ref WeitereStufen, false))
            {
                WeitereStufen = "0";
            }
            return WeitereStufen;
        }


        /// <summary>
        /// Bestimmt die den Index der Spalte dgv.Columns mit dem SPaltenHeader SpaltenName
        /// </summary>
        /// <param name="dgv"></param>
        /// <param name="SpaltenName"></param>
        /// <returns></returns>
        private int SpaltenIndex(DataGridView dgv, string SpaltenName, bool fgFlrMdg)
        {
            // An empty name would match every header through the alternation below, so it is
            // rejected up front.
            if (string.IsNullOrEmpty(SpaltenName)) return -1;
            int SpaltenIndex = -1;
            foreach (DataGridViewColumn dgvc in m_FormHaupt.m_DataGrid.Columns)
            {
                // The name and its UDV translation are used as one case-insensitive regular
                // expression that may match anywhere in the header; "ID_GUID" would also match a
                // header such as "OLD_ID_GUID" if that came first.
                if (Regex.IsMatch(dgvc.HeaderText, SpaltenName + "|" + m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName), RegexOptions.IgnoreCase))
                {
                    SpaltenIndex = dgvc.Index;
                    break;
                }
            }

            if (SpaltenIndex == -1)
            {
                if (fgFlrMdg)
                    MeldungsFenster.Zeigen(string.Format(m_FormHaupt.m_Dol.Ueb("UDV", "kann Spalte '{0}' nicht finden!"), m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName)));
                return -1;
            }

            return SpaltenIndex;
        }

        /// <summary>
        /// Reads the cell at row i, column j as text; an empty cell (null Value2) or any interop
        /// error gives an empty string, which the grouping loops in Export compare like any other
        /// value.
        /// </summary>
        private string Zellentext(Microsoft.Office.Interop.Excel.Worksheet ws, int i, int j)
        {
            try
            {
                Microsoft.Office.Interop.Excel.Range rg = ws.Range[SYVELIO.Excel.ZellenName(i, j)];
                return rg.Value2.ToString();
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Sets m_ExcelType from the registered Excel version and returns true; it returns false
        /// when the registry key is absent or reading it throws.
        /// </summary>
        private bool ExcelVersionBestimmen()
        {
            //Deutlich einfacher ist es über die Registry die Office-Version abzufragen!
            try
            {
                // The default value of this key has the form "Excel.Application.<n>"; only the
                // number n is kept.
                Microsoft.Win32.RegistryKey k = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(@"Excel.Application\CurVer");
                if (k == null)
                    return false;

                int n = IntAusString(k.GetValue("").ToString().Replace("Excel.Application.", "").Trim());
                if (n == int.MinValue)
                    return false;

                //Excel 2003
                if (n < 12)
                    m_ExcelType = "xls";
                //Excel ab 2007
                else
                    m_ExcelType = "xlsx";

            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Turns the version suffix read from the registry into a number for the xls/xlsx decision.
        /// </summary>
        private int IntAusString(string s)
        {
            int Ergebnis = int.MinValue;
            int.TryParse(s, out Ergebnis);
            return Ergebnis;
        }




        /// <summary>
        /// Exportvorgang starten
        /// </summary>
        /// <returns></returns>
        public bool Ausfuehren()
        {
            // Only a single grid-selected record opens the result in Excel; with IDs supplied from
            // outside this stays false, so nothing is shown.
            bool fgNurEinenDatensatz = false;
            bool tstErg;
            string fgZiel = GibfgZiel();
            string fgKabeltypen = GibfgKabeltypen();
            string fgKabelnummern = GibfgKabelnummern();
            string fgDienst = GibfgDienst();
            string fgDokuImport = GibfgDokuImport();
            string fgDateienBehalten = GibfgDateienBehalten();
            string fgFormate = GibfgFormate();
            string fgWeitereStufen = GibWeitereStufen();

            // Each yes/no parameter accepts "1", "JA" or "TRUE" in any case and with surrounding
            // spaces; any other value leaves the option at false.
            if (fgZiel.Trim() == "1" || fgZiel.Trim().ToUpper() == "JA" || fgZiel.Trim().ToUpper() == "TRUE")
                m_fgZiel = true;
            if (fgKabeltypen.Trim() == "1" || fgKabeltypen.Trim().ToUpper() == "JA" || fgKabeltypen.Trim().ToUpper() == "TRUE")
                m_fgKabeltypen = true;
            if (fgKabelnummern.Trim() == "1" || fgKabelnummern.Trim().ToUpper() == "JA" || fgKabelnummern.Trim().ToUpper() == "TRUE")
                m_fgKabelnummern = true;
            if (fgDienst.Trim() == "1" || fgDienst.Trim().ToUpper() == "JA" || fgDienst.Trim().ToUpper() == "TRUE")
                m_fgDienst = true;
            if (fgDokuImport.Trim() == "1" || fgDokuImport.Trim().ToUpper() == "JA" || fgDokuImport.Trim().ToUpper() == "TRUE")
                m_fgDokuImport = true;
            if (fgDateienBehalten.Trim() == "1" || fgDateienBehalten.Trim().ToUpper() == "JA" || fgDateienBehalten.Trim().ToUpper() == "TRUE")
                m_fgDateienBehalten = true;
            // Format choice: "0" gives Excel only, "1" gives PDF only, and anything else,
            // including an empty value, gives both.
            if (fgFormate.Trim() == "0")
            {
                m_fgExcel = true;
                m_fgPDF = false;
            }
            else if (fgFormate.Trim() == "1")
            {
                m_fgExcel = false;
                m_fgPDF = true;
            }
            else
            {
                m_fgExcel = true;
                m_fgPDF = true;
            }
            // If parsing fails, TryParse has already written 0; the explicit assignment keeps that
            // default visible.
            if (!int.TryParse(fgWeitereStufen, out m_WeitereStufen))
                m_WeitereStufen = 0;

            // An empty m_Ids means the run is started from the grid: IDs come from the selected
            // rows, and document mode also needs each row's identifier path.
            if (m_Ids.Count < 1)
            {
                m_fgExtern = false;
                DataGridViewSelectedRowCollection dgvSelected = m_FormHaupt.m_DataGrid.SelectedRows;
                //Mindestens ein Eintrag muss ausgewählt sein!
                if (dgvSelected.Count < 1)
                {
                    MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Datensatz!");
                    return false;
                }

                //Spaltenindex der ID bestimmen
                string SpaltenNameID = "ID_GUID";
                // The record key is read from the grid column whose header matches ID_GUID;
                // without it no row can be exported.
                int SpaltenIndexID = SpaltenIndex(m_FormHaupt.m_DataGrid, SpaltenNameID, true);
                if (SpaltenIndexID == -1)
                {
                    MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht finden!", SpaltenNameID));
                    return false;
                }
                // fgNurEinenDatensatz is passed to Export as its "open file" argument, so only a
                // single-row selection is displayed in Excel afterwards.
                if (dgvSelected.Count == 1)
                    fgNurEinenDatensatz = true;

                int SpaltenIndexBezeichnerPfad = -1;
                if (m_fgDokuImport)
                {
                    // Document mode files each document under the record's identifier path, so the
                    // table must name that field and the grid must show it.
                    if (string.IsNullOrWhiteSpace(m_FormHaupt.m_TabellenInfo.BezeichnerPfadFeld))
                    {
                        MeldungsFenster.Zeigen(string.Format("Bezeichnerpfad nicht gesetzt!", SpaltenNameID));
                        return false;
                    }
                    SpaltenIndexBezeichnerPfad = SpaltenIndex(m_FormHaupt.m_DataGrid, m_FormHaupt.m_TabellenInfo.BezeichnerPfadFeld, true);
                    if (SpaltenIndexBezeichnerPfad == -1)
                    {
                        MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht finden!", m_FormHaupt.m_TabellenInfo.BezeichnerPfadFeld));
                        return false;
                    }
                    // The connection is opened once here and used by every record's
                    // InDokuVwgUebertragen call; Ausfuehren closes it in VerbindungenSchliessen.
                    tstErg = DokuDBVerbindungHerstellen();
                    if (!tstErg)
                    {
                        MeldungsFenster.Zeigen(string.Format("Verbindung zur Dokumentendatenbank fehlgeschlagen!"));
                        return false;
                    }

                }

                for (int i = 0; i < dgvSelected.Count; i++)
                {
                    ExportObjekt ExpObj = new ExportObjekt();
                    // A selected row with an empty ID cell makes Value.ToString throw, since Value
                    // is then null.
                    ExpObj.m_Id = dgvSelected[i].Cells[SpaltenIndexID].Value.ToString();
                    if (m_fgDokuImport)
                        ExpObj.m_BezeichnerPfad = dgvSelected[i].Cells[SpaltenIndexBezeichnerPfad].Value.ToString();

                    m_Ids.Add(ExpObj);
                }
            }
            else if (m_fgDokuImport)
            {
                tstErg = DokuDBVerbindungHerstellen();
                if (!tstErg)
                {
                    MeldungsFenster.Zeigen(string.Format("Verbindung zur Dokumentendatenbank fehlgeschlagen!"));
                    return false;
                }
            }

            // Resolved once for all records; it may show a message and fall back to the desktop
            // outside document mode.
            m_ExcelPfadNeu = GibExportPfad();

            ToolStripProgressBar pb = m_FormHaupt.pbSQLite;
            pb.Visible = true;
            pb.Minimum = 0;
            // One progress step per record; the bar and label belong to the main form and are
            // hidden again after the loop.
            pb.Maximum = m_Ids.Count;
            pb.Value = 0;
            ToolStripLabel lb = m_FormHaupt.lbProgressBar;
            lb.Text = "Klemmleistenübersichten erstellen";
            lb.Visible = true;

            for (int i = 0; i < m_Ids.Count; i++)
            {
                string Id = m_Ids[i].m_Id;
                string Bezeichnerpfad = "";
                if (m_fgDokuImport)
                    Bezeichnerpfad = m_Ids[i].m_BezeichnerPfad;

                // Export returns false only when the query or the temporary file cannot be
                // produced. Save and transfer errors instead set m_fgFehlerVorhanden and let the
                // loop go on.
                bool BerichtOK = Export(Id, Bezeichnerpfad, fgNurEinenDatensatz);
                if (!BerichtOK)
                {
                    m_fgFehlerVorhanden = true;
                    // The first record that fails this way stops the remaining ones.
                    break;
                }

                pb.Value++;
                // Lets the form repaint the progress bar between records while this loop keeps the
                // UI thread busy.
                Application.DoEvents();
            }
            pb.Visible = false;
            lb.Visible = false;

            // Any error during the run makes OeffneLog show the log file.
            if (m_fgFehlerVorhanden)
                m_fgZeigeLog = true;

            //Listenanzeige aktualisieren
            if (!m_fgExtern)
                m_FormHaupt.DataGridFuellen("", true);

            // The log is closed before OeffneLog opens it, so Notepad sees a completely written
            // file.
            VerbindungenSchliessen();
            OeffneLog();

            if (!m_fgExtern)
                MeldungsFenster.Zeigen("Klemmleistenübersichten erstellt.");
            return !m_fgFehlerVorhanden;
        }

        /// <summary>
        /// Excel-Datei erzeugen
        /// </summary>
        /// <returns></returns>
        private bool Export(string Id, string Bezeichnerpfad, bool fgDateiOeffnen)
        {
            m_SQL = SQL(Id);
            if (string.IsNullOrEmpty(m_SQL.Trim()))
            {
                MeldungsFenster.Zeigen("Ungültiger SQL! Bitte prüfen Sie den Parameter: \"Excel-Export > Klemmleisten > SQL\"");
                return false;
            }
            // Name for the temporary file; it contains the short date of the current culture.
            string Dateiname = string.Format("(UDV_Export)_(Klemmleiste)_{0}.xls", DateTime.Now.ToShortDateString());

            // ExcelXMLSchreiben runs the query on the main form's database and writes the result
            // to a file whose path it returns in AusExcelPfad. Excel is neither started nor asked
            // for a save location here.
            SYVELIO.ExcelXMLSchreiben ExcelXml = new SYVELIO.ExcelXMLSchreiben();
            ExcelXml.EinDBFactory = (SYVELIO.DBFactory)m_FormHaupt.m_DB;
            ExcelXml.EinSQL = m_SQL;
            ExcelXml.EinExcelStarten = false;
            ExcelXml.EinDialogSpeichernUnter = false;
            ExcelXml.EinTabellenBlattName = "Export";
            ExcelXml.EinDateiName = Dateiname;
            ExcelXml.EinMetadatenAusgeben = false;
            if (!ExcelXml.ErzeugeExcelXml())
                return false;
            // Frees helper objects of the XML writer before Excel is started.
            GC.Collect();

            Microsoft.Office.Interop.Excel.Application ExcelApl;
            ExcelApl = new Microsoft.Office.Interop.Excel.Application();
            // DisplayAlerts off keeps Excel from showing prompts, such as format warnings or merge
            // warnings, that would block the automation.
            ExcelApl.DisplayAlerts = false;
            string Pfad = ExcelXml.AusExcelPfad;
            Microsoft.Office.Interop.Excel.Workbook Arbeitsmappe = ExcelApl.Workbooks.Open(Pfad
                , 0, false, 5, "", "", false, Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, "", true, false, 0, true, false, false);

            Microsoft.Office.Interop.Excel.Worksheet ws = ExcelApl.ActiveSheet as Microsoft.Office.Interop.Excel.Worksheet;


            // Column positions of the raw query result, 1-based. Columns 7 and 8 are two
            // alternatives of which only one survives; the rest shift left once after that
            // deletion further down.
            int sIndex_Rahmen = 1;
            int sIndex_Ziel = 2;
            int sIndex_Leiste = 3;
            int sIndex_Klemme = 4;
            int sIndex_Ader = 5;
            int sIndex_Dienst = 6;
            int sIndex_BruecKab = 7;
            int sIndex_BruecKab_End = 7;
            int sIndex_Brueckenargument = 8;
            int sIndex_VerbNr = 9;
            int sIndex_VerbLe = 10;
            int sIndex_VerbKl = 11;
            int sIndex_Bemerkung = 12;
            int sIndex_Bemerkung_End = 12;
            // Row 1 still holds the query's headers here. If column 12 is headed "Bemerkungen",
            // the optional remarks column is present and the info columns start one further right,
            // at 13 instead of 12.
            string ErsteSpalte = Zellentext(ws, 1, sIndex_Bemerkung);
            bool fgBemerkungen = false;
            if (ErsteSpalte.ToUpper() == "BEMERKUNGEN")
            {
                sIndex_Bemerkung_End++;
                fgBemerkungen = true;
            }

            #region Bezeichnungen anpassen
            string Bez_Anschluss_F_L = "Anschluss Fasern Links";
            string Bez_Von_Leiste = "Von Leiste";
            string Bez_Von_Klemme = "Von Klemme";
            string Bez_Anschluss = "Anschluss";
            string Bez_Anschluss_Ader = "Anschluss Ader";
            string Bez_Dienst = "Dienst";
            string Bez_Klemme_Doppel = "Klemme Nr.";
            string Bez_Brueckenargument = "Brücken";
            string Bez_Verbindung_Leiste = "Verbindung Leiste";
            string Bez_Verbindung_Klemme = "Verbindung Klemme";
            string Bez_Bemerkungen = "Bemerkungen";
            #endregion

            ExcelApl.ActiveWindow.FreezePanes = false;
            ExcelApl.ActiveWindow.SplitRow = 0;

            // A blank row is inserted above the headers, so the headers move to row 2 and the data
            // starts at row 3.
            Microsoft.Office.Interop.Excel.Range rg = ws.Rows[1] as Microsoft.Office.Interop.Excel.Range;
            rg.Insert(Microsoft.Office.Interop.Excel.XlInsertShiftDirection.xlShiftDown);
            rg = ws.Range[SYVELIO.Excel.ZellenName(1, 1), SYVELIO.Excel.ZellenName(1, 1)] as Microsoft.Office.Interop.Excel.Range;
            rg.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.RoyalBlue);

            rg = ws.Range[SYVELIO.Excel.ZellenName(3, 1), SYVELIO.Excel.ZellenName(3, 1)] as Microsoft.Office.Interop.Excel.Range;
            rg.Activate();

            #region Info-Zellen holen
            // The node and calibration values come from the first data row, in the five columns
            // just after the table columns; they feed the title block, the page header and the
            // file names.
            string xls_KnotenNr = Zellentext(ws, 3, sIndex_Bemerkung_End);
            string xls_KnotenOrt = Zellentext(ws, 3, sIndex_Bemerkung_End + 1);
            string xls_KnotenName = Zellentext(ws, 3, sIndex_Bemerkung_End + 2);
            string xls_KallibrierungKabelname = Zellentext(ws, 3, sIndex_Bemerkung_End + 3);
            string xls_KallibrierungOste = Zellentext(ws, 3, sIndex_Bemerkung_End + 4);



            // The five info columns are deleted from right to left so that each deletion leaves
            // the positions of the ones still to delete unchanged.
            rg = ws.Range[SYVELIO.Excel.ZellenName(3, sIndex_Bemerkung_End + 4)] as Microsoft.Office.Interop.Excel.Range;
            rg.EntireColumn.Delete(Type.Missing);
            SYVELIO.Allgemein.ComObjektFreigeben(rg);

            rg = ws.Range[SYVELIO.Excel.ZellenName(3, sIndex_Bemerkung_End + 3)] as Microsoft.Office.Interop.Excel.Range;
            rg.EntireColumn.Delete(Type.Missing);
            SYVELIO.Allgemein.ComObjektFreigeben(rg);

            rg = ws.Range[SYVELIO.Excel.ZellenName(3, sIndex_Bemerkung_End + 2)] as Microsoft.Office.Interop.Excel.Range;
            rg.EntireColumn.Delete(Type.Missing);
            SYVELIO.Allgemein.ComObjektFreigeben(rg);

            rg = ws.Range[SYVELIO.Excel.ZellenName(3, sIndex_Bemerkung_End + 1)] as Microsoft.Office.Interop.Excel.Range;
            rg.EntireColumn.Delete(Type.Missing);
            SYVELIO.Allgemein.ComObjektFreigeben(rg);

            rg = ws.Range[SYVELIO.Excel.ZellenName(3, sIndex_Bemerkung_End)] as Microsoft.Office.Interop.Excel.Range;
            rg.EntireColumn.Delete(Type.Missing);
            SYVELIO.Allgemein.ComObjektFreigeben(rg);
            #endregion

            // Sonderfall Doppelader --> Spalte Klemme Nr. durch Klemme Nr. Doppelader ersetzen.
            bool fgDoppelader = false;
            string SchluesselDoppelader = "";
            // The parameter is a semicolon-separated list; the calibration cable name must equal
            // one entry exactly after trimming, for example "A;B" matches "B" but not "B2".
            m_FormHaupt.GibParAllg("Excel-Export > Klemmleisten > Schlüssel-Doppelader", ref SchluesselDoppelader, false);
            if (!string.IsNullOrEmpty(SchluesselDoppelader.Trim()))
            {
                foreach (string s in SchluesselDoppelader.Split(';'))
                {
                    if (xls_KallibrierungKabelname.Trim() == s.Trim())
                    {
                        fgDoppelader = true;
                    }
                }
            }
            // A twin-core cable keeps column 8 and drops column 7, so the former column 8 moves
            // into position 7; any other cable keeps column 7 and drops column 8. Either way
            // column 7 is the surviving alternative.
            if (fgDoppelader)
            {
                rg = ws.Range[SYVELIO.Excel.ZellenName(3, sIndex_BruecKab_End)] as Microsoft.Office.Interop.Excel.Range;
                rg.EntireColumn.Delete(Type.Missing);
                SYVELIO.Allgemein.ComObjektFreigeben(rg);
                Bez_Klemme_Doppel = "Klemme Nr. Doppelader";
            }
            else
            {
                rg = ws.Range[SYVELIO.Excel.ZellenName(3, sIndex_Brueckenargument)] as Microsoft.Office.Interop.Excel.Range;
                rg.EntireColumn.Delete(Type.Missing);
                SYVELIO.Allgemein.ComObjektFreigeben(rg);
                Bez_Klemme_Doppel = "Klemme Nr.";
            }

            // One column has gone, so every later column moves one left: the connection columns go
            // from 9-11 to 8-10 and the remarks from 12 to 11.
            sIndex_VerbNr--;
            sIndex_VerbLe--;
            sIndex_VerbKl--;
            sIndex_Bemerkung--;
            sIndex_Bemerkung_End--;


            // Resets every border, fill, font colour and weight that the XML export applied before
            // the overview's own formatting goes on.
            rg = ws.UsedRange;
            #region Formate löschen
            rg.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlLineStyleNone;
            rg.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlLineStyleNone;
            rg.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeLeft].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlLineStyleNone;
            rg.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeRight].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlLineStyleNone;
            rg.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlInsideHorizontal].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlLineStyleNone;
            rg.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlInsideVertical].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlLineStyleNone;
            rg.Interior.ColorIndex = 0;
            rg.Font.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Black);
            rg.Font.Bold = false;
            rg.Cells.Font.Name = "Arial";
            rg.Cells.Font.Size = 11;
            #endregion

            #region Formate anwenden
            // Hairline grid over the data rows only; rows 1 and 2 get solid lines and a thin
            // outline next.
            rg = ws.Range[SYVELIO.Excel.ZellenName(3, 1), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, ws.UsedRange.Columns.Count)] as Microsoft.Office.Interop.Excel.Range;
            rg.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlHairline;
            rg.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlHairline;
            rg.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeLeft].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlHairline;
            rg.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeRight].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlHairline;
            rg.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlInsideHorizontal].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlHairline;
            rg.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlInsideVertical].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlHairline;

            rg = ws.Range[SYVELIO.Excel.ZellenName(1, 1), SYVELIO.Excel.ZellenName(2, ws.UsedRange.Columns.Count)] as Microsoft.Office.Interop.Excel.Range;
            rg.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            rg.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            rg.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeLeft].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            rg.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeRight].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            rg.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlInsideHorizontal].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            rg.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlInsideVertical].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            rg.BorderAround2(Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous, Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin, Microsoft.Office.Interop.Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

            // The surviving alternative column (7) is filled orange and the connection-number
            // column (now 8) yellow, from the first data row down.
            rg = ws.Range[SYVELIO.Excel.ZellenName(3, sIndex_BruecKab), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, sIndex_BruecKab)] as Microsoft.Office.Interop.Excel.Range;
            rg.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Orange);
            rg = ws.Range[SYVELIO.Excel.ZellenName(3, sIndex_VerbNr), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, sIndex_VerbNr)] as Microsoft.Office.Interop.Excel.Range;
            rg.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Yellow);
            #endregion

            #region Spaltennummern anpassen (Für zukünftige Entwicklungen)
            // The header texts are written into row 2 in a fixed order, with the remarks label
            // only when that column exists. The loop stops at the first cell that cannot be
            // addressed.
            List<string> Vorgabe = new List<string>();
            Vorgabe.Add(Bez_Anschluss_F_L);
            Vorgabe.Add(Bez_Von_Leiste);
            Vorgabe.Add(Bez_Von_Klemme);
            Vorgabe.Add(Bez_Anschluss);
            Vorgabe.Add(Bez_Anschluss_Ader);
            Vorgabe.Add(Bez_Dienst);
            Vorgabe.Add(Bez_Klemme_Doppel);
            Vorgabe.Add(Bez_Brueckenargument);
            Vorgabe.Add(Bez_Verbindung_Leiste);
            Vorgabe.Add(Bez_Verbindung_Klemme);
            if (fgBemerkungen)
                Vorgabe.Add(Bez_Bemerkungen);

            for (int i = 1; i <= Vorgabe.Count; i++)
            {
                try
                {
                    rg = ws.Range[SYVELIO.Excel.ZellenName(2, i), SYVELIO.Excel.ZellenName(2, i)] as Microsoft.Office.Interop.Excel.Range;
                    if (rg == null)
                        break;
                    rg.Value2 = Vorgabe[i - 1];
                }
                catch (Exception)
                {
                    break;
                }
            }

            // Reads row 2 back from column 1 until an empty cell, a read error or column 99, so
            // Aktuell reflects what the sheet really holds.
            List<string> Aktuell = new List<string>();
            for (int i = 1; i < 100; i++)
            {
                try
                {
                    rg = ws.Range[SYVELIO.Excel.ZellenName(2, i), SYVELIO.Excel.ZellenName(2, i)] as Microsoft.Office.Interop.Excel.Range;
                    if (rg == null)
                        break;
                    // An empty cell has a null Value2, so ToString throws and the catch ends the
                    // loop just like the empty-string check.
                    string a = rg.Value2.ToString();
                    if (a == "")
                        break;
                    Aktuell.Add(a);
                }
                catch (Exception)
                {
                    break;
                }
            }

            int Spalte_neu;
            // Each label found in row 2 decides the number format of its data column: "0" shows
            // the value as an integer, and "@" makes the cells text so that leading zeros and
            // codes stay as typed. Labels not listed, such as "Verbindung Klemme", keep their
            // format.
            foreach (string s in Vorgabe)
            {
                Spalte_neu = -1;
                for(int i =0; i<Aktuell.Count;i++)
                {
                    if (Aktuell[i] == s)
                    {
                        Spalte_neu = i;
                        break;
                    }
                }
                if (Spalte_neu != -1)
                {
                    // Aktuell is 0-based while sheet columns are 1-based.
                    Spalte_neu++;
                    rg = ws.Range[SYVELIO.Excel.ZellenName(3, Spalte_neu), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, Spalte_neu)] as Microsoft.Office.Interop.Excel.Range;
                    switch (s)
                    {
                        case "Anschluss Ader":
                        case "Klemme Nr.":
                            rg.NumberFormat = "0";
                            break;
                        case "Von Leiste":
                        case "Von Klemme":
                        case "Anschluss Fasern Links":
                        case "Anschluss":
                        case "Klemme Nr. Doppelader":
                        case "Verbindung Leiste":
                        case "Verbindung Nummer":
                        case "Brücken":
                        case "Dienst":
                        case "Bemerkungen":
                            rg.NumberFormat = "@";
                            break;
                        default:
                            break;
                    }
                }
            }
            #endregion


            // The block lists are built anew for every workbook, because each record has its own
            // rows.
            if (m_Rahmen != null) m_Rahmen = null;
            m_Rahmen = new List<Rangekoordinaten>();
            if (m_Ziel != null) m_Ziel = null;
            m_Ziel = new List<Rangekoordinaten>();
            if (m_Kabeltypen != null) m_Kabeltypen = null;
            m_Kabeltypen = new List<Rangekoordinaten>();
            if (m_Dienst != null) m_Dienst = null;
            m_Dienst = new List<Rangekoordinaten>();

            rg = ws.Range[SYVELIO.Excel.ZellenName(3, sIndex_Rahmen), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, sIndex_Rahmen)] as Microsoft.Office.Interop.Excel.Range;
            rg.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;
            rg = ws.Range[SYVELIO.Excel.ZellenName(3, sIndex_Klemme), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, sIndex_Klemme)] as Microsoft.Office.Interop.Excel.Range;
            rg.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
            rg.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;
            rg = ws.Range[SYVELIO.Excel.ZellenName(3, sIndex_Dienst), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, sIndex_Dienst)] as Microsoft.Office.Interop.Excel.Range;
            rg.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;

            //Rahmenkoordinaten in Liste schreiben
            int StartZeile = 3;
            // Groups consecutive rows by the terminal column (4). When row i differs from the
            // group's first row, the group ends at i-1, and the last row always closes the open
            // group. Example: rows 3-4 hold terminal 1 and row 5 (the last) holds 2, giving 3-4
            // and 5-5. With only one data row the loop does not run and no group is formed.
            for (int i = 4; i <= ws.UsedRange.Rows.Count; i++)
            {
                if (Zellentext(ws, i, sIndex_Klemme) != Zellentext(ws, StartZeile, sIndex_Klemme))
                {
                    m_Rahmen.Add(new Rangekoordinaten(StartZeile, 1, i - 1, ws.UsedRange.Columns.Count));
                    StartZeile = i;
                }
                if (i == ws.UsedRange.Rows.Count)
                {
                    m_Rahmen.Add(new Rangekoordinaten(StartZeile, 1, i, ws.UsedRange.Columns.Count));
                }
            }

            //Ziel-Spaltenkoordinaten in Liste schreiben
            if (m_fgZiel)
            {
                StartZeile = 3;
                // Same scan for column 1, but a new block also starts when the terminal changes,
                // so a merged cell never spans two terminals.
                for (int i = 4; i <= ws.UsedRange.Rows.Count; i++)
                {
                    if (Zellentext(ws, i, sIndex_Rahmen) != Zellentext(ws, StartZeile, sIndex_Rahmen) || Zellentext(ws, i, sIndex_Klemme) != Zellentext(ws, StartZeile, sIndex_Klemme))
                    {
                        m_Ziel.Add(new Rangekoordinaten(StartZeile, sIndex_Rahmen, i - 1, sIndex_Rahmen));
                        StartZeile = i;
                    }
                    if (i == ws.UsedRange.Rows.Count)
                    {
                        m_Ziel.Add(new Rangekoordinaten(StartZeile, sIndex_Rahmen, i, sIndex_Rahmen));
                    }
                }
            }

            //Brückenargumente-Spaltenkoordinaten in Liste schreiben
            if (m_fgKabeltypen || m_fgKabelnummern)
            {
                StartZeile = 3;
                // Blocks are taken from the terminal column (4) itself, so merging them joins
                // repeated terminal numbers into one cell per terminal.
                for (int i = 4; i <= ws.UsedRange.Rows.Count; i++)
                {
                    if (Zellentext(ws, i, sIndex_Klemme) != Zellentext(ws, StartZeile, sIndex_Klemme))
                    {
                        m_Kabeltypen.Add(new Rangekoordinaten(StartZeile, sIndex_Klemme, i - 1, sIndex_Klemme));
                        StartZeile = i;
                    }
                    if (i == ws.UsedRange.Rows.Count)
                    {
                        m_Kabeltypen.Add(new Rangekoordinaten(StartZeile, sIndex_Klemme, i, sIndex_Klemme));
                    }
                }
            }

            //Dienst-Spaltenkoordinaten in Liste schreiben
            if (m_fgDienst)
            {
                StartZeile = 3;
                // Column-6 blocks end when either the value or the terminal changes, so equal
                // values of neighbouring terminals stay separate.
                for (int i = 4; i <= ws.UsedRange.Rows.Count; i++)
                {
                    if (Zellentext(ws, i, sIndex_Dienst) != Zellentext(ws, StartZeile, sIndex_Dienst) || Zellentext(ws, i, sIndex_Klemme) != Zellentext(ws, StartZeile, sIndex_Klemme))
                    {
                        m_Dienst.Add(new Rangekoordinaten(StartZeile, sIndex_Dienst, i - 1, sIndex_Dienst));
                        StartZeile = i;
                    }
                    if (i == ws.UsedRange.Rows.Count)
                    {
                        m_Dienst.Add(new Rangekoordinaten(StartZeile, sIndex_Dienst, i, sIndex_Dienst));
                    }
                }
            }

            //Rahmen erzeugen
            foreach (Rangekoordinaten rg1 in m_Rahmen)
            {
                rg = ws.Range[SYVELIO.Excel.ZellenName(rg1.m_AnfangZeile, rg1.m_AnfangSpalte), SYVELIO.Excel.ZellenName(rg1.m_EndeZeile, rg1.m_EndeSpalte)] as Microsoft.Office.Interop.Excel.Range;
                rg.BorderAround2(Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous, Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium, Microsoft.Office.Interop.Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
            }

            //Ziel-Spalten zusammenführen
            if (m_fgZiel)
            {
                foreach (Rangekoordinaten rg1 in m_Ziel)
                {
                    rg = ws.Range[SYVELIO.Excel.ZellenName(rg1.m_AnfangZeile, rg1.m_AnfangSpalte), SYVELIO.Excel.ZellenName(rg1.m_EndeZeile, rg1.m_EndeSpalte)] as Microsoft.Office.Interop.Excel.Range;
                    rg.Merge(Type.Missing);
                }
            }

            //Brückenargumente-Spalten zusammenführen (Kabeltyp und/oder Kabelnummer)
            if (m_fgKabeltypen || m_fgKabelnummern)
            {
                foreach (Rangekoordinaten rg1 in m_Kabeltypen)
                {
                    rg = ws.Range[SYVELIO.Excel.ZellenName(rg1.m_AnfangZeile, rg1.m_AnfangSpalte), SYVELIO.Excel.ZellenName(rg1.m_EndeZeile, rg1.m_EndeSpalte)] as Microsoft.Office.Interop.Excel.Range;
                    rg.Merge(Type.Missing);
                }
            }

            //Dienst-Spalten zusammenführen
            if (m_fgDienst)
            {
                foreach (Rangekoordinaten rg1 in m_Dienst)
                {
                    rg = ws.Range[SYVELIO.Excel.ZellenName(rg1.m_AnfangZeile, rg1.m_AnfangSpalte), SYVELIO.Excel.ZellenName(rg1.m_EndeZeile, rg1.m_EndeSpalte)] as Microsoft.Office.Interop.Excel.Range;
                    rg.Merge(Type.Missing);
                }
            }

            // Medium outlines around the column groups: columns 1-6, the alternative plus number
            // columns 7-8, the connection columns 9-10, and the remarks column 11 when present.
            rg = ws.Range[SYVELIO.Excel.ZellenName(3, sIndex_Rahmen), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, sIndex_Dienst)] as Microsoft.Office.Interop.Excel.Range;
            rg.BorderAround2(Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous, Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium, Microsoft.Office.Interop.Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
            rg = ws.Range[SYVELIO.Excel.ZellenName(3, sIndex_BruecKab), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, sIndex_VerbNr)] as Microsoft.Office.Interop.Excel.Range;
            rg.BorderAround2(Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous, Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium, Microsoft.Office.Interop.Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
            rg = ws.Range[SYVELIO.Excel.ZellenName(3, sIndex_VerbLe), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, sIndex_VerbKl)] as Microsoft.Office.Interop.Excel.Range;
            rg.BorderAround2(Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous, Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium, Microsoft.Office.Interop.Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
            if (fgBemerkungen)
            {
                rg = ws.Range[SYVELIO.Excel.ZellenName(3, sIndex_Bemerkung), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, sIndex_Bemerkung)] as Microsoft.Office.Interop.Excel.Range;
                rg.BorderAround2(Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous, Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium, Microsoft.Office.Interop.Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
            }

            // From here the headers are rewritten in two rows. Row 1 holds group titles merged
            // across their columns (1-6, 7-8, 9-10), and row 2 holds the column labels. This
            // replaces the labels written earlier, after they were used for the number formats.
            rg = ws.Range[SYVELIO.Excel.ZellenName(1, sIndex_Rahmen), Type.Missing] as Microsoft.Office.Interop.Excel.Range;
            rg.Value2 = "Ziel";
            rg = ws.Range[SYVELIO.Excel.ZellenName(1, sIndex_Rahmen), SYVELIO.Excel.ZellenName(1, sIndex_Dienst)] as Microsoft.Office.Interop.Excel.Range;
            rg.Cells.Font.Size = 9;
            rg.Merge(Type.Missing);
            rg.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
            rg.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;

            rg = ws.Range[SYVELIO.Excel.ZellenName(2, sIndex_Rahmen), Type.Missing] as Microsoft.Office.Interop.Excel.Range;
            rg.Value2 = "Knoten";
            rg = ws.Range[SYVELIO.Excel.ZellenName(2, sIndex_Rahmen), SYVELIO.Excel.ZellenName(2, sIndex_Rahmen)] as Microsoft.Office.Interop.Excel.Range;
            rg.Cells.Font.Size = 9;
            rg.Merge(Type.Missing);
            rg.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
            rg.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;

            rg = ws.Range[SYVELIO.Excel.ZellenName(2, sIndex_Ziel), Type.Missing] as Microsoft.Office.Interop.Excel.Range;
            rg.Value2 = "Leiste";
            rg = ws.Range[SYVELIO.Excel.ZellenName(2, sIndex_Ziel), SYVELIO.Excel.ZellenName(2, sIndex_Ziel)] as Microsoft.Office.Interop.Excel.Range;
            rg.Cells.Font.Size = 9;
            rg.Merge(Type.Missing);
            rg.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
            rg.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;

            rg = ws.Range[SYVELIO.Excel.ZellenName(2, sIndex_Leiste), Type.Missing] as Microsoft.Office.Interop.Excel.Range;
            rg.Value2 = "Klemme";
            rg = ws.Range[SYVELIO.Excel.ZellenName(2, sIndex_Leiste), SYVELIO.Excel.ZellenName(2, sIndex_Leiste)] as Microsoft.Office.Interop.Excel.Range;
            rg.Cells.Font.Size = 9;
            rg.Merge(Type.Missing);
            rg.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
            rg.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;

            rg = ws.Range[SYVELIO.Excel.ZellenName(2, sIndex_Klemme), Type.Missing] as Microsoft.Office.Interop.Excel.Range;
            rg.Value2 = "Anschluss";
            rg = ws.Range[SYVELIO.Excel.ZellenName(2, sIndex_Klemme), SYVELIO.Excel.ZellenName(2, sIndex_Klemme)] as Microsoft.Office.Interop.Excel.Range;
            rg.Cells.Font.Size = 9;
            rg.Merge(Type.Missing);
            rg.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
            rg.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;

            rg = ws.Range[SYVELIO.Excel.ZellenName(2, sIndex_Ader), Type.Missing] as Microsoft.Office.Interop.Excel.Range;
            rg.Value2 = "Ader";
            rg = ws.Range[SYVELIO.Excel.ZellenName(2, sIndex_Ader), SYVELIO.Excel.ZellenName(2, sIndex_Ader)] as Microsoft.Office.Interop.Excel.Range;
            rg.Cells.Font.Size = 9;
            rg.Merge(Type.Missing);
            rg.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
            rg.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;

            rg = ws.Range[SYVELIO.Excel.ZellenName(2, sIndex_Dienst), Type.Missing] as Microsoft.Office.Interop.Excel.Range;
            rg.Value2 = "Dienst";
            rg = ws.Range[SYVELIO.Excel.ZellenName(2, sIndex_Dienst), SYVELIO.Excel.ZellenName(2, sIndex_Dienst)] as Microsoft.Office.Interop.Excel.Range;
            rg.Cells.Font.Size = 9;
            rg.Merge(Type.Missing);
            rg.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
            rg.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;

            rg = ws.Range[SYVELIO.Excel.ZellenName(1, sIndex_BruecKab), Type.Missing] as Microsoft.Office.Interop.Excel.Range;
            rg.Value2 = "Klemmleiste";
            rg = ws.Range[SYVELIO.Excel.ZellenName(1, sIndex_BruecKab), SYVELIO.Excel.ZellenName(1, sIndex_VerbNr)] as Microsoft.Office.Interop.Excel.Range;
            rg.Cells.Font.Size = 9;
            rg.Merge(Type.Missing);
            rg.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
            rg.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;

            rg = ws.Range[SYVELIO.Excel.ZellenName(2, sIndex_BruecKab), Type.Missing] as Microsoft.Office.Interop.Excel.Range;
            rg.Value2 = "Klemme";
            rg = ws.Range[SYVELIO.Excel.ZellenName(2, sIndex_BruecKab), SYVELIO.Excel.ZellenName(2, sIndex_BruecKab)] as Microsoft.Office.Interop.Excel.Range;
            rg.Cells.Font.Size = 9;
            rg.Merge(Type.Missing);
            rg.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
            rg.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;

            rg = ws.Range[SYVELIO.Excel.ZellenName(2, sIndex_VerbNr), Type.Missing] as Microsoft.Office.Interop.Excel.Range;
            rg.Value2 = "Brücke";
            rg = ws.Range[SYVELIO.Excel.ZellenName(2, sIndex_VerbNr), SYVELIO.Excel.ZellenName(2, sIndex_VerbNr)] as Microsoft.Office.Interop.Excel.Range;
            rg.Cells.Font.Size = 9;
            rg.Merge(Type.Missing);
            rg.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
            rg.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;

            rg = ws.Range[SYVELIO.Excel.ZellenName(1, sIndex_VerbLe), Type.Missing] as Microsoft.Office.Interop.Excel.Range;
            rg.Value2 = "Verbindung";
            rg = ws.Range[SYVELIO.Excel.ZellenName(1, sIndex_VerbLe), SYVELIO.Excel.ZellenName(1, sIndex_VerbKl)] as Microsoft.Office.Interop.Excel.Range;
            rg.Cells.Font.Size = 9;
            rg.Merge(Type.Missing);
            rg.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
            rg.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;

            rg = ws.Range[SYVELIO.Excel.ZellenName(2, sIndex_VerbLe), Type.Missing] as Microsoft.Office.Interop.Excel.Range;
            rg.Value2 = "Leiste";
            rg = ws.Range[SYVELIO.Excel.ZellenName(2, sIndex_VerbLe), SYVELIO.Excel.ZellenName(2, sIndex_VerbLe)] as Microsoft.Office.Interop.Excel.Range;
            rg.Cells.Font.Size = 9;
            rg.Merge(Type.Missing);
            rg.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
            rg.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;

            rg = ws.Range[SYVELIO.Excel.ZellenName(2, sIndex_VerbKl), Type.Missing] as Microsoft.Office.Interop.Excel.Range;
            rg.Value2 = "Klemme";
            rg = ws.Range[SYVELIO.Excel.ZellenName(2, sIndex_VerbKl), SYVELIO.Excel.ZellenName(2, sIndex_VerbKl)] as Microsoft.Office.Interop.Excel.Range;
            rg.Cells.Font.Size = 9;
            rg.Merge(Type.Missing);
            rg.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
            rg.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;

            if (fgBemerkungen)
            {
                rg = ws.Range[SYVELIO.Excel.ZellenName(2, sIndex_Bemerkung), Type.Missing] as Microsoft.Office.Interop.Excel.Range;
                rg.Value2 = "Bemerkungen";
                // Without a group title above it, the remarks header is merged over both header
                // rows.
                rg = ws.Range[SYVELIO.Excel.ZellenName(1, sIndex_Bemerkung), SYVELIO.Excel.ZellenName(2, sIndex_Bemerkung)] as Microsoft.Office.Interop.Excel.Range;
                rg.Cells.Font.Size = 9;
                rg.Merge(Type.Missing);
                rg.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
                rg.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;
            }


            // A thin spacer row is inserted between the headers and the data; it becomes the new
            // row 3 and pushes the data down to row 4.
            rg = ws.Rows[3] as Microsoft.Office.Interop.Excel.Range;
            rg.Insert(Type.Missing, Type.Missing);
            rg = ws.Rows[3] as Microsoft.Office.Interop.Excel.Range;
            rg.RowHeight = 10;

            rg = ws.Range[SYVELIO.Excel.ZellenName(3, 1), SYVELIO.Excel.ZellenName(3, ws.UsedRange.Columns.Count)] as Microsoft.Office.Interop.Excel.Range;
            rg.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            rg.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin;
            rg.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeRight].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;
            rg.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Orange);

            // Medium outlines around the header blocks, matching the outlines of the data blocks
            // below.
            rg = ws.Range[SYVELIO.Excel.ZellenName(1, sIndex_Rahmen), SYVELIO.Excel.ZellenName(2, sIndex_Dienst)] as Microsoft.Office.Interop.Excel.Range;
            rg.BorderAround2(Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous, Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium, Microsoft.Office.Interop.Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
            rg = ws.Range[SYVELIO.Excel.ZellenName(1, sIndex_BruecKab), SYVELIO.Excel.ZellenName(2, sIndex_VerbNr)] as Microsoft.Office.Interop.Excel.Range;
            rg.BorderAround2(Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous, Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium, Microsoft.Office.Interop.Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
            rg = ws.Range[SYVELIO.Excel.ZellenName(1, sIndex_VerbLe), SYVELIO.Excel.ZellenName(2, sIndex_VerbKl)] as Microsoft.Office.Interop.Excel.Range;
            rg.BorderAround2(Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous, Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium, Microsoft.Office.Interop.Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
            if (fgBemerkungen)
            {
                rg = ws.Range[SYVELIO.Excel.ZellenName(1, sIndex_Bemerkung), SYVELIO.Excel.ZellenName(2, sIndex_Bemerkung)] as Microsoft.Office.Interop.Excel.Range;
                rg.BorderAround2(Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous, Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium, Microsoft.Office.Interop.Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
            }

            // Six rows are inserted above the table for the title block, so the table headers end
            // up in rows 7-8, the spacer in row 9 and the data from row 10.
            rg = ws.Rows[1] as Microsoft.Office.Interop.Excel.Range;
            rg.Insert(Microsoft.Office.Interop.Excel.XlInsertShiftDirection.xlShiftDown);
            rg.Insert(Microsoft.Office.Interop.Excel.XlInsertShiftDirection.xlShiftDown);
            rg.Insert(Microsoft.Office.Interop.Excel.XlInsertShiftDirection.xlShiftDown);
            rg.Insert(Microsoft.Office.Interop.Excel.XlInsertShiftDirection.xlShiftDown);
            rg.Insert(Microsoft.Office.Interop.Excel.XlInsertShiftDirection.xlShiftDown);
            rg.Insert(Microsoft.Office.Interop.Excel.XlInsertShiftDirection.xlShiftDown);
            rg = ws.Range[SYVELIO.Excel.ZellenName(1, 1), Type.Missing] as Microsoft.Office.Interop.Excel.Range;
            rg.Value2 = "Übersicht Klemmleiste";
            // The title spans every used column; this and the following blocks size themselves
            // from UsedRange.Columns.Count.
            rg = ws.Range[SYVELIO.Excel.ZellenName(1, 1), SYVELIO.Excel.ZellenName(1, ws.UsedRange.Columns.Count)] as Microsoft.Office.Interop.Excel.Range;
            rg.Merge(Type.Missing);
            rg.Cells.Font.Name = "Arial";
            rg.Font.Bold = true;
            rg.Cells.Font.Size = 14;
            // Labels in column 1 for rows 2-5; their values sit in columns 2 to count-2, and the
            // last two columns hold the date and author fields.
            rg = ws.Range[SYVELIO.Excel.ZellenName(2, 1), Type.Missing] as Microsoft.Office.Interop.Excel.Range;
            rg.Value2 = "Knoten:";
            rg = ws.Range[SYVELIO.Excel.ZellenName(3, 1), Type.Missing] as Microsoft.Office.Interop.Excel.Range;
            rg.Value2 = "Ort:";
            rg = ws.Range[SYVELIO.Excel.ZellenName(4, 1), Type.Missing] as Microsoft.Office.Interop.Excel.Range;
            rg.Value2 = "Name:";
            rg = ws.Range[SYVELIO.Excel.ZellenName(5, 1), Type.Missing] as Microsoft.Office.Interop.Excel.Range;
            rg.Value2 = "Typ:";
            rg = ws.Range[SYVELIO.Excel.ZellenName(2, 1), SYVELIO.Excel.ZellenName(5, 1)] as Microsoft.Office.Interop.Excel.Range;
            rg.Cells.Font.Name = "Arial";
            rg.Font.Bold = true;
            rg.Cells.Font.Size = 12;
            rg.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignRight;
            rg.BorderAround2(Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous, Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin, Microsoft.Office.Interop.Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

            rg = ws.Range[SYVELIO.Excel.ZellenName(2, 2), Type.Missing] as Microsoft.Office.Interop.Excel.Range;
            rg.Value2 = xls_KnotenNr;
            rg = ws.Range[SYVELIO.Excel.ZellenName(2, 2), SYVELIO.Excel.ZellenName(2, ws.UsedRange.Columns.Count - 2)] as Microsoft.Office.Interop.Excel.Range;
            rg.Merge(Type.Missing);
            rg.Cells.Font.Name = "Arial";
            rg.Cells.Font.Size = 11;
            rg.NumberFormat = "@";
            rg.BorderAround2(Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous, Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin, Microsoft.Office.Interop.Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
            rg = ws.Range[SYVELIO.Excel.ZellenName(3, 2), Type.Missing] as Microsoft.Office.Interop.Excel.Range;
            rg.Value2 = xls_KnotenOrt;
            rg = ws.Range[SYVELIO.Excel.ZellenName(3, 2), SYVELIO.Excel.ZellenName(3, ws.UsedRange.Columns.Count - 2)] as Microsoft.Office.Interop.Excel.Range;
            rg.Merge(Type.Missing);
            rg.Cells.Font.Name = "Arial";
            rg.Cells.Font.Size = 11;
            rg.NumberFormat = "@";
            rg.BorderAround2(Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous, Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin, Microsoft.Office.Interop.Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
            rg = ws.Range[SYVELIO.Excel.ZellenName(4, 2), Type.Missing] as Microsoft.Office.Interop.Excel.Range;
            rg.Value2 = xls_KnotenName;
            rg = ws.Range[SYVELIO.Excel.ZellenName(4, 2), SYVELIO.Excel.ZellenName(4, ws.UsedRange.Columns.Count - 2)] as Microsoft.Office.Interop.Excel.Range;
            rg.Merge(Type.Missing);
            rg.Cells.Font.Name = "Arial";
            rg.Cells.Font.Size = 11;
            rg.NumberFormat = "@";
            rg.BorderAround2(Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous, Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin, Microsoft.Office.Interop.Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
            // The "Typ:" row shows the second calibration value; the first one, the cable name, is
            // only used for the twin-core test.
            rg = ws.Range[SYVELIO.Excel.ZellenName(5, 2), Type.Missing] as Microsoft.Office.Interop.Excel.Range;
            rg.Value2 = xls_KallibrierungOste;
            rg = ws.Range[SYVELIO.Excel.ZellenName(5, 2), SYVELIO.Excel.ZellenName(5, ws.UsedRange.Columns.Count - 2)] as Microsoft.Office.Interop.Excel.Range;
            rg.Merge(Type.Missing);
            rg.Cells.Font.Name = "Arial";
            rg.Cells.Font.Size = 11;
            rg.NumberFormat = "@";
            rg.BorderAround2(Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous, Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin, Microsoft.Office.Interop.Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

            rg = ws.Range[SYVELIO.Excel.ZellenName(2, ws.UsedRange.Columns.Count - 1), Type.Missing] as Microsoft.Office.Interop.Excel.Range;
            rg.Value2 = "Stand vom:";
            rg = ws.Range[SYVELIO.Excel.ZellenName(2, ws.UsedRange.Columns.Count - 1), SYVELIO.Excel.ZellenName(2, ws.UsedRange.Columns.Count - 1)] as Microsoft.Office.Interop.Excel.Range;
            rg.Cells.Font.Name = "Arial";
            rg.Font.Bold = true;
            rg.Cells.Font.Size = 11;
            rg.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignRight;
            rg.BorderAround2(Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous, Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin, Microsoft.Office.Interop.Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
            rg = ws.Range[SYVELIO.Excel.ZellenName(3, ws.UsedRange.Columns.Count - 1), Type.Missing] as Microsoft.Office.Interop.Excel.Range;
            rg.Value2 = "Ersteller:";
            rg = ws.Range[SYVELIO.Excel.ZellenName(3, ws.UsedRange.Columns.Count - 1), SYVELIO.Excel.ZellenName(3, ws.UsedRange.Columns.Count - 1)] as Microsoft.Office.Interop.Excel.Range;
            rg.Cells.Font.Name = "Arial";
            rg.Font.Bold = true;
            rg.Cells.Font.Size = 11;
            rg.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignRight;
            rg.BorderAround2(Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous, Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin, Microsoft.Office.Interop.Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

            // The print date is the current date as a short date string in the current culture.
            rg = ws.Range[SYVELIO.Excel.ZellenName(2, ws.UsedRange.Columns.Count), Type.Missing] as Microsoft.Office.Interop.Excel.Range;
            rg.Value2 = System.DateTime.Now.ToShortDateString();
            rg = ws.Range[SYVELIO.Excel.ZellenName(2, ws.UsedRange.Columns.Count), SYVELIO.Excel.ZellenName(2, ws.UsedRange.Columns.Count)] as Microsoft.Office.Interop.Excel.Range;
            rg.Cells.Font.Name = "Arial";
            rg.Cells.Font.Size = 11;
            rg.BorderAround2(Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous, Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin, Microsoft.Office.Interop.Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
            // The cell next to "Ersteller:" is only framed and left empty.
            rg = ws.Range[SYVELIO.Excel.ZellenName(3, ws.UsedRange.Columns.Count), SYVELIO.Excel.ZellenName(3, ws.UsedRange.Columns.Count)] as Microsoft.Office.Interop.Excel.Range;
            rg.Cells.Font.Name = "Arial";
            rg.Cells.Font.Size = 11;
            rg.BorderAround2(Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous, Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin, Microsoft.Office.Interop.Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

            // Row 6 is merged across the full width to act as a blank separator above the table.
            rg = ws.Range[SYVELIO.Excel.ZellenName(6, 1), SYVELIO.Excel.ZellenName(6, ws.UsedRange.Columns.Count)] as Microsoft.Office.Interop.Excel.Range;
            rg.Merge(Type.Missing);

            #region Seitenlayout
            // Excel page codes: &P is the page number, &N the page count and &D the print date;
            // the node number goes in the centre header.
            ws.PageSetup.CenterHeader = xls_KnotenNr;
            ws.PageSetup.CenterFooter = "Seite &P von &N";
            ws.PageSetup.RightHeader = "&D";
            // Zoom has to be off for FitToPagesWide to apply: the sheet is scaled to one page
            // wide, and its height still runs over as many pages as it needs.
            ws.PageSetup.Zoom = false;
            ws.PageSetup.FitToPagesWide = 1;

            string og_Orientierung = "";
            // The export's own orientation parameter is used first; if it is empty, the general
            // export parameter is used. "1" means portrait and anything else landscape.
            m_FormHaupt.GibParAllg("Excel-Export > Klemmleisten > Orientierung", ref og_Orientierung, false);
            if (string.IsNullOrEmpty(og_Orientierung.Trim()))
                m_FormHaupt.GibParAllg("Excel-Export > Orientierung", ref og_Orientierung, false);
            if (og_Orientierung.ToUpper().Trim() == "1")
                ws.PageSetup.Orientation = Microsoft.Office.Interop.Excel.XlPageOrientation.xlPortrait;
            else
                ws.PageSetup.Orientation = Microsoft.Office.Interop.Excel.XlPageOrientation.xlLandscape;

            string og_Papier = "";
            // Same lookup order for the paper size; names other than A3, A4, A5, B4 and B5 give
            // A4.
            m_FormHaupt.GibParAllg("Excel-Export > Klemmleisten > Papiergröße", ref og_Papier, false);
            if (string.IsNullOrEmpty(og_Papier.Trim()))
                m_FormHaupt.GibParAllg("Excel-Export > Papiergröße", ref og_Papier, false);
            if (og_Papier.ToUpper().Trim() == "A3")
                ws.PageSetup.PaperSize = Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperA3;
            else if (og_Papier.ToUpper().Trim() == "A4") 
                ws.PageSetup.PaperSize = Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperA4;
            else if (og_Papier.ToUpper().Trim() == "A5")
                ws.PageSetup.PaperSize = Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperA5;
            else if (og_Papier.ToUpper().Trim() == "B4")
                ws.PageSetup.PaperSize = Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperB4;
            else if (og_Papier.ToUpper().Trim() == "B5")
                ws.PageSetup.PaperSize = Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperB5;
            else
                ws.PageSetup.PaperSize = Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperA4;
            
            #endregion

            // Centring starts at row 8, the label row of the shifted table, so the title block
            // keeps its own alignment.
            rg = ws.Range[SYVELIO.Excel.ZellenName(8, sIndex_Ader), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, sIndex_Ader)] as Microsoft.Office.Interop.Excel.Range;
            rg.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
            rg.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;
            rg = ws.Range[SYVELIO.Excel.ZellenName(8, sIndex_Ziel), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, sIndex_Ziel)] as Microsoft.Office.Interop.Excel.Range;
            rg.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
            rg.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;
            rg = ws.Range[SYVELIO.Excel.ZellenName(8, sIndex_Leiste), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, sIndex_Leiste)] as Microsoft.Office.Interop.Excel.Range;
            rg.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
            rg.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;
            rg = ws.Range[SYVELIO.Excel.ZellenName(8, sIndex_BruecKab), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, sIndex_BruecKab_End)] as Microsoft.Office.Interop.Excel.Range;
            rg.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
            rg.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;
            rg = ws.Range[SYVELIO.Excel.ZellenName(8, sIndex_VerbLe), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, sIndex_VerbLe)] as Microsoft.Office.Interop.Excel.Range;
            rg.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
            rg.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;
            rg = ws.Range[SYVELIO.Excel.ZellenName(8, sIndex_VerbKl), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, sIndex_VerbKl)] as Microsoft.Office.Interop.Excel.Range;
            rg.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
            rg.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;

            if (fgBemerkungen)
            {
                rg = ws.Range[SYVELIO.Excel.ZellenName(8, sIndex_Bemerkung), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, sIndex_Bemerkung)] as Microsoft.Office.Interop.Excel.Range;
                rg.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
                rg.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;
            }

            rg = ws.UsedRange;
            // Column widths are fitted last, once all texts and fonts are final.
            rg.Columns.AutoFit();
            rg = ws.Range[SYVELIO.Excel.ZellenName(3, ws.UsedRange.Columns.Count), SYVELIO.Excel.ZellenName(3, ws.UsedRange.Columns.Count)] as Microsoft.Office.Interop.Excel.Range;
            rg.Activate();

            #region Abspeichern

            // Only in interactive mode without document import is Excel made visible and
            // maximised; in every other case it stays hidden and is closed further down.
            if (fgDateiOeffnen && !m_fgDokuImport)
            {
                ExcelApl.Visible = true;
                ExcelApl.ActiveWindow.WindowState = Microsoft.Office.Interop.Excel.XlWindowState.xlMinimized;
                ExcelApl.ActiveWindow.WindowState = Microsoft.Office.Interop.Excel.XlWindowState.xlMaximized;
            }
            else
            {
                ExcelApl.Visible = false;
            }

            #region alte Excel-Datei löschen
            string OldXlxPath = Path.ChangeExtension(ExcelXml.AusExcelPfad, @"xls");
            try
            {
                if (File.Exists(OldXlxPath))
                    System.IO.File.Delete(OldXlxPath);
            }
            catch (Exception)
            { }
            #endregion

            //Dateien mit xlxs oder xls abspeichern
            FileInfo ExcelFileInfo = new FileInfo(ExcelXml.AusExcelPfad);
            // A copy for the export folder is written only when that folder is set and exists.
            bool fgExportAusgefuehrt = false;
            if (!string.IsNullOrWhiteSpace(m_ExcelPfadNeu) && Directory.Exists(m_ExcelPfadNeu))
                fgExportAusgefuehrt = true;

            string NeuerPfad = "";
            string ExcelPfad = "";
            string PDFPfad = "";
            // Stays true only while every save below succeeds; a failed save clears it, which
            // skips the document transfer.
            bool fgNichtSpeichern = true;

            //Dateinamen aufbauen
            string PDFDateiname = string.Format("{2}-{3:00}-{4:00}_{5:00}-{6:00}-{7:00}_(UDV_Export)_(Klemmleiste)_({0})_({1})"
                , xls_KnotenNr, xls_KnotenName, DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day
                , DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
            string ExcelDateiname = PDFDateiname;
            // Document-folder names start with a new GUID, so repeated exports never collide. Node
            // number and name are lower-cased, spaces are removed and ß, ä, ü, ö are spelled out,
            // for example "Knoten Süd" becomes "knotensued".
            string DokuDateiname = string.Format("{0}_klemmleistenuebersicht_{1}_{2}"
                , Guid.NewGuid().ToString()
                , xls_KnotenNr.ToLower().Replace(" ", "").Replace("ß", "ss").Replace("ä", "ae").Replace("ü", "ue").Replace("ö", "oe")
                , xls_KnotenName.ToLower().Replace(" ", "").Replace("ß", "ss").Replace("ä", "ae").Replace("ü", "ue").Replace("ö", "oe"));

            string NachNrEinfuegen = "";
            string FileExt = "";

            if (m_fgDokuImport)
            {
                // The PDF goes only to the document folder.
                PDFPfad = Path.Combine(m_DokuVwgOrdner, DokuDateiname + ".pdf");
            }
            if (m_ExcelType == @"xlsx")
            {
                FileExt = ".xlsx";
                if (fgExportAusgefuehrt)
                {
                    ExcelPfad = Path.Combine(m_ExcelPfadNeu, ExcelDateiname + NachNrEinfuegen + FileExt);
                }
                if (m_fgDokuImport)
                {
                    NeuerPfad = Path.Combine(m_DokuVwgOrdner, DokuDateiname + FileExt);
                }

                // Outside document mode an existing file is not overwritten. _01, _02 and so on
                // are appended until a free name is found; for example, if base.xlsx and
                // base_01.xlsx exist, the result is base_02.xlsx.
                if (!m_fgDokuImport)
                {
                    //Existiert die Datei bereits, bekommt die Datei die nächste freie Nummer angehängt
                    if (fgExportAusgefuehrt)
                    {
                        int Nummer = 1;
                        while (File.Exists(ExcelPfad))
                        {
                            NachNrEinfuegen = string.Format("_{0}", Nummer.ToString("00"));
                            ExcelPfad = Path.Combine(m_ExcelPfadNeu, ExcelDateiname + NachNrEinfuegen + FileExt);
                            Nummer++;
                        }
                    }
                }

                try
                {
                    if (fgExportAusgefuehrt)
                    {
                        // The second save in document mode uses SaveAs again, so the workbook is
                        // afterwards bound to the document-folder copy.
                        Arbeitsmappe.SaveAs(ExcelPfad, Microsoft.Office.Interop.Excel.XlFileFormat.xlOpenXMLWorkbook, Type.Missing, Type.Missing, false, false,
                            Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, Microsoft.Office.Interop.Excel.XlSaveConflictResolution.xlUserResolution, true, Type.Missing, Type.Missing, Type.Missing);
                    }
                    if (m_fgDokuImport)
                    {
                        //Excel oder PDF ausgeben Anfang ##################
                        if (m_fgExcel)
                        {
                            Arbeitsmappe.SaveAs(NeuerPfad, Microsoft.Office.Interop.Excel.XlFileFormat.xlOpenXMLWorkbook, Type.Missing, Type.Missing, false, false,
                                Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, Microsoft.Office.Interop.Excel.XlSaveConflictResolution.xlUserResolution, true, Type.Missing, Type.Missing, Type.Missing);
                        }
                        if (m_fgPDF)
                        {
                            // The PDF is exported from the same formatted workbook, so it uses the
                            // page setup configured above.
                            Arbeitsmappe.ExportAsFixedFormat(Microsoft.Office.Interop.Excel.XlFixedFormatType.xlTypePDF, PDFPfad, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                        }
                        //Excel oder PDF ausgeben Ende  ##################
                    }
                }
                catch (Exception)
                {
                    // Any failed save or PDF export of this record is logged and marked as a run
                    // error, but Export still returns true, so Ausfuehren carries on with the next
                    // record.
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Datei konnte nicht temporär gespeichert werden. Dies könnte daran liegen, dass eine Datei mit gleichem Namen existiert, die nicht überschrieben werden kann!"));
                    m_fgFehlerVorhanden = true;
                    fgNichtSpeichern = false;
                }
            }
            else
            {
                // Same steps as the xlsx branch, but saved in the Excel 5 binary format with the
                // .xls extension.
                FileExt = ".xls";
                if (fgExportAusgefuehrt)
                {
                    ExcelPfad = Path.Combine(m_ExcelPfadNeu, ExcelDateiname + NachNrEinfuegen + FileExt);
                }
                if (m_fgDokuImport)
                {
                    NeuerPfad = Path.Combine(m_DokuVwgOrdner, DokuDateiname + FileExt);
                }

                if (!m_fgDokuImport)
                {
                    //Existiert die Datei bereits, bekommt die Datei die nächste freie Nummer angehängt
                    if (fgExportAusgefuehrt)
                    {
                        int Nummer = 1;
                        while (File.Exists(ExcelPfad))
                        {
                            NachNrEinfuegen = string.Format("_{0}", Nummer.ToString("00"));
                            ExcelPfad = Path.Combine(m_ExcelPfadNeu, ExcelDateiname + NachNrEinfuegen + FileExt);
                            Nummer++;
                        }
                    }
                }

                try
                {
                    if (fgExportAusgefuehrt)
                    {
                        Arbeitsmappe.SaveAs(ExcelPfad, Microsoft.Office.Interop.Excel.XlFileFormat.xlExcel5, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                            Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    }
                    if (m_fgDokuImport)
                    {
                        //Excel oder PDF ausgeben Anfang ##################
                        if (m_fgExcel)
                        {
                            Arbeitsmappe.SaveAs(NeuerPfad, Microsoft.Office.Interop.Excel.XlFileFormat.xlExcel5, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                        }
                        if (m_fgPDF)
                        {
                            Arbeitsmappe.ExportAsFixedFormat(Microsoft.Office.Interop.Excel.XlFixedFormatType.xlTypePDF, PDFPfad, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                        }
                        //Excel oder PDF ausgeben Ende  ##################
                    }
                }
                catch (Exception)
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Datei konnte nicht temporär gespeichert werden. Dies könnte daran liegen, dass eine Datei mit gleichem Namen existiert, die nicht überschrieben werden kann!"));
                    m_fgFehlerVorhanden = true;
                    fgNichtSpeichern = false;
                }
            }
            try
            {
                // The temporary query output is no longer needed once the workbook has been saved
                // elsewhere; a failure to delete it is only logged.
                File.Delete(ExcelXml.AusExcelPfad);
            }
            catch (Exception)
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, string.Format("        \t  XML konnte nicht geloescht werden werden! Pfad: {0}", ExcelXml.AusExcelPfad));
            }

            // The files are registered only after all saves succeeded; the Excel name is passed
            // with the extension actually used.
            if (fgNichtSpeichern && m_fgDokuImport)
            {
                bool fgDokuImport = InDokuVwgUebertragen(DokuDateiname + FileExt, DokuDateiname + ".pdf", Id, Bezeichnerpfad);
                if (!fgDokuImport)
                {
                    m_fgFehlerVorhanden = true;
                    try
                    {
                        // On a failed transfer the Excel copy in the document folder is deleted,
                        // so no unregistered file is left behind.
                        File.Delete(NeuerPfad);
                    }
                    catch (Exception)
                    {
                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Datei konnte nicht geloescht werden werden! Pfad: {0}", NeuerPfad));
                    }
                }
            }

            #endregion

            // Excel is released and closed unless it was left open for the user, which happens
            // only for a single interactive record without document import.
            if (!fgDateiOeffnen || m_fgDokuImport)
            {
                #region Objektverweise auf Excel

                try
                {
                    //release corresponding resources
                    while(System.Runtime.InteropServices.Marshal.ReleaseComObject(ws)!=0){}
                    ws = null;
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
                catch
                {
                }

                Arbeitsmappe.Close();
                ExcelApl.Quit();
                GC.Collect();

                #endregion
            }
            return true;
        }

        /// <summary>
        /// Registers the new files for record Id in T_Dokumente within one transaction: optional
        /// removal of earlier generated rows, one row per produced format, and extra rows for the
        /// parent levels. Old files are removed from disk only after a successful commit.
        /// </summary>
        private bool InDokuVwgUebertragen(string Dateiname, string DateinamePDF, string Id, string Bezeichnerpfad)
        {
            string TabellenId = m_FormHaupt.m_TabellenInfo.Id;
            string Titel = string.Format("Klemmleistenübersicht vom {0}", DateTime.Now.ToString("dd.MM.yyyy"));
            // This fixed remark marks rows as generated by this export; deletion and file lookup
            // match on it, so documents added by hand are never touched.
            string Bemerkung = "Automatisch erzeugte Klemmleistenübersicht";
            List<string> SQLs = new List<string>();
            List<string> Dateinamen = null;

            //Alte Dateien löschen
            if (!m_fgDateienBehalten)
            {
                // The file names are read before the DELETE is queued. If the lookup fails it
                // returns null, the rows are still deleted, and no file is removed.
                Dateinamen = HoleDateinamen(Id, TabellenId, Bemerkung);
                SQLs.Add(string.Format("DELETE FROM T_Dokumente WHERE UDVSchluesselWert = '{0}' AND UDVTabId = '{1}' AND Bemerkung = '{2}'", SQLWert(Id), SQLWert(TabellenId), SQLWert(Bemerkung)));
            }

            if (m_fgExcel)
            {
                // A date-only value for ErstelltAm comes from AccessSQLAusDateTime.
                SQLs.Add(string.Format("INSERT INTO T_Dokumente (Bezeichnung,DateiName,UDVSchluesselFeld,UDVSchluesselWert,UDVTabId,UDVBezeichnerPfad,Bemerkung,ErstelltAm) VALUES ('{0}','{1}','ID_GUID', '{2}','{3}','{4}','{5}',{6})", SQLWert(Titel), SQLWert(Dateiname), SQLWert(Id), SQLWert(TabellenId), SQLWert(Bezeichnerpfad), SQLWert(Bemerkung), AccessSQLAusDateTime(DateTime.Now)));
            }
            if (m_fgPDF)
            {
                SQLs.Add(string.Format("INSERT INTO T_Dokumente (Bezeichnung,DateiName,UDVSchluesselFeld,UDVSchluesselWert,UDVTabId,UDVBezeichnerPfad,Bemerkung,ErstelltAm) VALUES ('{0}','{1}','ID_GUID', '{2}','{3}','{4}','{5}',{6})", SQLWert(Titel), SQLWert(DateinamePDF), SQLWert(Id), SQLWert(TabellenId), SQLWert(Bezeichnerpfad), SQLWert(Bemerkung), AccessSQLAusDateTime(DateTime.Now)));
            }
            // Each document is also filed under shorter identifier paths, with the cut-off levels
            // as folder. Example with path A>B>C>D and two extra levels: StufenVon starts at
            // 4-1-2=1, giving BezPfad A>B with Ordner C\D, then A>B>C with Ordner D. The loop
            // stops before the last element.
            if (m_WeitereStufen > 0)
            {
                string[] Bz = Bezeichnerpfad.Split('>');
                if (Bz.Length > 1)
                {
                    // If more levels are asked for than the path has, StufenVon is clamped to 0,
                    // so the shortest path is just the first element.
                    int StufenVon = Bz.Length - 1 - m_WeitereStufen;
                    if (StufenVon < 0) StufenVon = 0;
                    do
                    {
                        string Ordner = "";
                        string BezPfad = "";
                        for (int i = StufenVon; i < Bz.Length; i++)
                        {
                            if (i != StufenVon)
                            {
                                // Folder names drop "[", "]" and ":" and are trimmed, for example
                                // "[Raum: 1]" becomes "Raum 1"; the levels are joined with
                                // backslashes.
                                if (string.IsNullOrWhiteSpace(Ordner))
                                    Ordner += Bz[i].Replace("[","").Replace(":", "").Replace("]", "").Trim();
                                else
                                    Ordner += "\\" + Bz[i].Replace("[", "").Replace(":", "").Replace("]", "").Trim();
                            }
                        }
                        // The shortened identifier path keeps elements 0 through StufenVon joined
                        // by ">" as they are; only the whole string is trimmed afterwards.
                        for (int i = 0; i <= StufenVon; i++)
                        {
                            if (string.IsNullOrWhiteSpace(BezPfad))
                                BezPfad += Bz[i];
                            else
                                BezPfad += ">" + Bz[i];
                        }
                        Ordner = Ordner.Trim();
                        BezPfad = BezPfad.Trim();
                        if (m_fgExcel)
                        {
                            SQLs.Add(string.Format("INSERT INTO T_Dokumente (Ordner,Bezeichnung,DateiName,UDVSchluesselFeld,UDVSchluesselWert,UDVTabId,UDVBezeichnerPfad,Bemerkung,ErstelltAm) VALUES ('{0}','{1}','{2}','ID_GUID', '{3}','{4}','{5}','{6}',{7})", SQLWert(Ordner), SQLWert(Titel), SQLWert(Dateiname), SQLWert(Id), SQLWert(TabellenId), SQLWert(BezPfad), SQLWert(Bemerkung), AccessSQLAusDateTime(DateTime.Now)));
                        }
                        if (m_fgPDF)
                        {
                            SQLs.Add(string.Format("INSERT INTO T_Dokumente (Ordner,Bezeichnung,DateiName,UDVSchluesselFeld,UDVSchluesselWert,UDVTabId,UDVBezeichnerPfad,Bemerkung,ErstelltAm) VALUES ('{0}','{1}','{2}','ID_GUID', '{3}','{4}','{5}','{6}',{7})", SQLWert(Ordner), SQLWert(Titel), SQLWert(DateinamePDF), SQLWert(Id), SQLWert(TabellenId), SQLWert(BezPfad), SQLWert(Bemerkung), AccessSQLAusDateTime(DateTime.Now)));
                        }
                        StufenVon++;
                    }
                    while (StufenVon < Bz.Length - 1);
                }
            }
            // A failed statement rolls back the whole set, so the old rows stay and the old files
            // are kept.
            if (!DokuDBSQLsAusfuehren(SQLs))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Bericht konnte nicht in DokuVwg eingetragen werden!"));
                return false;
            }

            // Old files are deleted only after the database transaction has run, so rows that a
            // failed transaction keeps still find their files.
            if (Dateinamen != null)
            {
                foreach (string s in Dateinamen)
                {
                    try
                    {
                        File.Delete(Path.Combine(m_DokuVwgOrdner, s));
                    }
                    catch (Exception)
                    {
                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Alte Dateien konnten nicht vollständig gelöscht werden!"));
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the file names of earlier generated documents of one record and table, trimmed.
        /// It returns an empty list when there are none and null when the query fails, and closes
        /// the reader on every path.
        /// </summary>
        private List<string> HoleDateinamen(string Id, string TabId, string Bemerkung)
        {
            List<string> Dateinamen = new List<string>();
                
            string SQL = string.Format("SELECT DateiName FROM T_Dokumente WHERE UDVSchluesselWert = '{0}' AND UDVTabId = '{1}' AND Bemerkung = '{2}'", SQLWert(Id), SQLWert(TabId), SQLWert(Bemerkung));
            if (!m_DBDoku.SQLAbfrage(SQL))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Daten einlesen fehlgeschlagen! SQL: " + SQL));
                if (m_DBDoku.Reader != null)
                    m_DBDoku.Reader.Close();
                return null;
            }

            if (!m_DBDoku.Reader.HasRows)
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("        \t  Keine Dateien zum Löschen vorhanden."));
                if (m_DBDoku.Reader != null)
                    m_DBDoku.Reader.Close();
                return Dateinamen;
            }
            while (m_DBDoku.Reader.Read())
            {
                Dateinamen.Add(m_DBDoku.Reader["DateiName"].ToString().Trim());
            }
            if (m_DBDoku.Reader != null)
                m_DBDoku.Reader.Close();

            return Dateinamen;
        }

        /// <summary>
        /// Runs all statements in one transaction on the document database, rolling back and
        /// returning false at the first one that fails; an empty list commits nothing.
        /// </summary>
        private bool DokuDBSQLsAusfuehren(List<string> SQLs)
        {
            m_DBDoku.TransaktionBeginnen();
            foreach (string s in SQLs)
            {
                if (!m_DBDoku.SQLAktion(s))
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Bericht konnte nicht in die DokuVwg geschrieben werden! SQL:\r\n\r\n" + s + "\r\n");
                    m_DBDoku.TransaktionAbbrechen();
                    return false;
                }
            }

            m_DBDoku.TransaktionBeenden();
            return true;
        }

        /// <summary>
        /// Formats a date as an Access date expression; the time of day is dropped, and
        /// DateTime.MinValue gives NULL.
        /// </summary>
        private string AccessSQLAusDateTime(DateTime dt)
        {
            string q = @"NULL";
            if(dt != DateTime.MinValue)
                q = @"CDATE('" + dt.ToString("yyyy-MM-dd") + "')";
            return q;
        }

        /// <summary>
        /// Reads the document database path and folder from the parameters and makes relative
        /// values absolute against the folder of cvUDV.mdb. It then connects, first without a
        /// password and then with the configured one, and returns false with a log entry on any
        /// failure.
        /// </summary>
        private bool DokuDBVerbindungHerstellen()
        {
            //MDB-Dateipfad ermitteln
            bool tstErg = m_FormHaupt.GibParAllg("DokuVwg > MdbPfad", ref m_DokuVwgMdb, false);
            if (!tstErg)
            {
            if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Parameter ermitteln fehlgeschlagen! Parameter: {0}", "DokuVwg > MdbPfad"));
                return false;
            }
            //Ordner für angehängte Dokumente holen
            tstErg = m_FormHaupt.GibParAllg("DokuVwg > OrdnerDokumente", ref m_DokuVwgOrdner, false);
            if (!tstErg)
            {
            if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Parameter ermitteln fehlgeschlagen! Parameter: {0}", "DokuVwg > OrdnerDokumente"));
                return false;
            }
            // An empty database path is a failure. The document folder is resolved only inside
            // this branch, when a database path is present.
            if (m_DokuVwgMdb != "")
            {
                // A value that starts with a backslash or contains a colon counts as absolute; any
                // other value, such as "Doku\Doku.mdb", is combined with the folder holding
                // cvUDV.mdb.
                if (!Regex.IsMatch(m_DokuVwgMdb, @"^\\|:"))
                {
                    m_DokuVwgMdb = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), m_DokuVwgMdb));
                }
                if (!Regex.IsMatch(m_DokuVwgOrdner, @"^\\|:"))
                {
                    m_DokuVwgOrdner = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), m_DokuVwgOrdner));
                }
            }
            else
            {
            if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Pfad zur Dokumenten-DB ermitteln fehlgeschlagen!"));
                return false;
            }

            //Dokumenten-DB-Objekt erzeugen
            m_DBDoku = new DB();
            // Errors are not shown by the database object itself; every failure is logged here
            // instead.
            m_DBDoku.FehlerMeldungAusgeben = false;

            String ConStrDok = String.Format(m_JetProvider + @";Data Source={0};Persist Security Info=False", m_DokuVwgMdb);
            // The database may or may not be password protected, so a connection without a
            // password is tried first.
            if (!m_DBDoku.Verbinden(ConStrDok))
            {
                string Passwort = GibMdbPasswort();
                ConStrDok = String.Format(m_JetProvider + @";Data Source={0};Jet OLEDB:Database Password={1}", m_DokuVwgMdb, Passwort);

                if (!m_DBDoku.Verbinden(ConStrDok))
                {
            if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Verbindung zur Dokumenten-DB fehlgeschlagen! Pfad: {0}", m_DokuVwgMdb));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the encrypted password from the app settings in the executing assembly's
        /// configuration file and decrypts it with the TripleDes helper.
        /// </summary>
        private string GibMdbPasswort()
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(System.Reflection.Assembly.GetExecutingAssembly().Location);
            return TripleDes.Decrypt(config.AppSettings.Settings["PasswortParameterMdb"].Value);
        }

        /// <summary>
        /// Closes the document database connection, if one was opened, and the log at the end of
        /// the run.
        /// </summary>
        private void VerbindungenSchliessen()
        {
            if (m_DBDoku != null)
                m_DBDoku.Schliessen();
            if (m_Log != null)
                m_Log.Schliessen();
        }
        /// <summary>
        /// Closes the log, then opens it in Notepad at most once, and only when an error was
        /// recorded.
        /// </summary>
        private void OeffneLog()
        {
            if (m_Log != null)
            {
                m_Log.Schliessen();
                if (m_fgZeigeLog && !m_fgLogAngezeigt)
                {
                    m_fgLogAngezeigt = true;
                    System.Diagnostics.Process.Start(@"notepad.exe", m_Log.m_LogDateiPfad);
                }
            }
        }

        #endregion

        #region Hilfsklassen
        /// <summary>
        /// Pairs a record ID with its identifier path; the path is filled only in document mode.
        /// </summary>
        public class ExportObjekt
        {
            public string m_Id;
            public string m_BezeichnerPfad;
        }

        #endregion
    }
}
