/*
 * Builds one formatted terminal-strip overview workbook per record through Excel automation, and
 * can also file it as Excel and/or PDF in a document database. Ausfuehren reads the general
 * parameters into flags and collects record ids, either from the grid selection or from a
 * pre-filled m_Ids, then calls Export for each id. Export has the record's query written to an
 * intermediate file, opens it in Excel, reshapes columns, groups and merges rows, adds headers and
 * page setup, and saves the copies. InDokuVwgUebertragen records the saved files in T_Dokumente
 * through the connection opened by DokuDBVerbindungHerstellen. A temporary log is opened when a
 * record failed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;

using SYVELIO;

namespace PrjCalvaRia
{
    /// <summary>
    /// An instance carries its flags, id list and log through one run: Ausfuehren only ever
    /// switches the option flags to true, m_Ids keeps the ids it collected, and the log is closed
    /// at the end of Ausfuehren.
    /// </summary>
    public class CUKlemmExcelExportNeu
    {
        /// <summary>
        /// Main form that supplies the general parameters (GibParAllg), the data grid, the table
        /// info, the main database and the status-bar progress controls.
        /// </summary>
        private syneVo.FormHaupt m_FormHaupt;
        private SYVELIO.Log m_Log;
        /// <summary>
        /// Log file in the temp folder, named after m_Zeitpunkt, so each instance writes to its own
        /// file.
        /// </summary>
        private string m_LogDatei;
        /// <summary>
        /// m_fgZeigeLog is set once any record has failed; m_fgLogAngezeigt stops OeffneLog from
        /// opening Notepad a second time for the same instance.
        /// </summary>
        private bool m_fgZeigeLog, m_fgLogAngezeigt;
        private string m_Zeitpunkt;

        /// <summary>
        /// Document-database connection, created by DokuDBVerbindungHerstellen only when document
        /// import is on; HoleDateinamen and DokuDBSQLsAusfuehren use it, and VerbindungenSchliessen
        /// closes it.
        /// </summary>
        private SYVELIO.DB m_DBDoku;

        /// <summary>
        /// Provider prefix that starts every connection string built in DokuDBVerbindungHerstellen.
        /// </summary>
        private string m_JetProvider;
        /// <summary>
        /// Path of cvUDV.mdb, found from the working directory; relative document paths are
        /// resolved against its folder.
        /// </summary>
        private string m_MDBParaPfad;
        /// <summary>
        /// Document folder and document database path, read from the DokuVwg parameters and made
        /// absolute when they are relative.
        /// </summary>
        private string m_DokuVwgOrdner;
        private string m_DokuVwgMdb;
        private string m_ProgPfad;

        /// <summary>
        /// Set by any failing record, save or registration; Ausfuehren's return value and whether
        /// the log is shown both depend on it.
        /// </summary>
        private bool m_fgFehlerVorhanden;

        private string m_SQL;

        /// <summary>
        /// Holds either "xls" or "xlsx"; it decides the save format and the file extension in
        /// Export.
        /// </summary>
        private string m_ExcelType;
        /// <summary>
        /// Export folder returned by GibExportPfad; when it is blank, files go only to the document
        /// folder.
        /// </summary>
        private string m_ExcelPfadNeu;

        /// <summary>
        /// Row ranges collected per record in Export. m_Rahmen spans the full width of each
        /// connection run and gets an outline; the other three lists are single-column ranges that
        /// get merged.
        /// </summary>
        private List<Rangekoordinaten> m_Rahmen;
        private List<Rangekoordinaten> m_Ziel;
        private List<Rangekoordinaten> m_Kabeltypen;
        private List<Rangekoordinaten> m_Dienst;

        /// <summary>
        /// Options read from the general parameters in Ausfuehren; they start as false.
        /// </summary>
        private bool m_fgZiel;
        private bool m_fgKabeltypen;
        private bool m_fgKabelnummern;
        private bool m_fgDienst;
        private bool m_fgDokuImport;
        /// <summary>
        /// Stays true while the ids come from a caller that filled m_Ids. Ausfuehren sets it to
        /// false when it reads the grid selection instead, and only then are the grid refresh and
        /// the final message done.
        /// </summary>
        private bool m_fgExtern;

        /// <summary>
        /// m_fgExcel and m_fgPDF choose which formats are copied into the document folder; the
        /// export-folder copy is saved whatever their values.
        /// </summary>
        private bool m_fgDateienBehalten;
        private bool m_fgExcel;
        private bool m_fgPDF;
        /// <summary>
        /// Number of higher levels of the identifier path under which each document is registered
        /// again; 0 registers it only under the full path.
        /// </summary>
        private int m_WeitereStufen;

        /// <summary>
        /// Records to export. A caller may fill it before Ausfuehren, and must then set
        /// m_BezeichnerPfad itself when document import is on; otherwise Ausfuehren fills it from
        /// the selected grid rows.
        /// </summary>
        public List<ExportObjekt> m_Ids;

        /// <summary>
        /// One record to export: its ID_GUID value and its identifier path; the path is read only
        /// when document import is on.
        /// </summary>
        public class ExportObjekt
        {
            public string m_Id;
            public string m_BezeichnerPfad;
            public ExportObjekt()
            {

            }
        }

        /// <summary>
        /// Sets up the log, the database path, the Excel file type and the option defaults; the
        /// parameter-driven options are read later, in Ausfuehren.
        /// </summary>
        public CUKlemmExcelExportNeu(syneVo.FormHaupt FormHaupt)
        {
            m_FormHaupt = FormHaupt;

            // Timestamp in the form year-month-day_hour-minute-second, with every part after the
            // year padded to two digits; it makes the log file name unique to the second.
            m_Zeitpunkt = string.Format("{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
            m_LogDatei = Path.Combine(Path.GetTempPath(), string.Format("LWL_KlemmleistenExcelExport_LOG_{0}.log", m_Zeitpunkt));
            m_Log = new SYVELIO.Log(m_LogDatei, SYVELIO.Log.Stufe.Debug);
            m_fgZeigeLog = false;
            m_fgLogAngezeigt = false;

            m_JetProvider = "Provider=Microsoft.Jet.OLEDB.4.0";
            // GibJetOleDbProvider writes the provider string through its out parameter, and that
            // string starts every connection string for the document database.
            SYVELIO.OleDbDienste.GibJetOleDbProvider(out m_JetProvider);

            string ordner = Directory.GetCurrentDirectory();
            m_ProgPfad = System.Reflection.Assembly.GetExecutingAssembly().Location;
            // When the working directory path contains "cvUDV" anywhere (case-sensitive), the
            // database is expected directly in it; otherwise it is expected in its cvUDV
            // subfolder.
            if (ordner.Contains("cvUDV"))
            {
                m_MDBParaPfad = Path.Combine(Directory.GetCurrentDirectory(), "cvUDV.mdb");
            }
            else
            {
                m_MDBParaPfad = Path.Combine(Directory.GetCurrentDirectory(), "cvUDV", "cvUDV.mdb");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "        \t  MDB Pfad: " + m_MDBParaPfad);
            }

            m_fgFehlerVorhanden = false;

            m_ExcelType = "";
            // When the registry gives no usable Excel version, the files fall back to the xls
            // format.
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
            // Both formats are on by default; Ausfuehren overrides them from the "Formate"
            // parameter.
            m_fgExcel = true;
            m_fgPDF = true;

            m_Ids = new List<ExportObjekt>();
            m_fgExtern = true;
        }

        #region FirmenParas
        /// <summary>
        /// Builds the query for one record from the "SQL" parameter by replacing every "^MutterId"
        /// with the id, quoted and with its single quotes doubled; for example, the id ab'c becomes
        /// 'ab''c'. A missing parameter yields an empty string, and Export rejects that.
        /// </summary>
        private string SQL(string MutterId)
        {
            string Para = "";
            if (!m_FormHaupt.GibParAllg("Excel-Export > Klemmleisten > SQL", ref Para))
            {
                return "";
            }
            return Para.Replace("^MutterId", "'" + SQLWert(MutterId) + "'");
        }
        /// <summary>
        /// This getter and the other Gibfg getters return the raw parameter text, which is empty
        /// when the parameter is missing; Ausfuehren turns the text into a flag.
        /// </summary>
        private string GibfgZiel()
        {
            string Para = "";
            m_FormHaupt.GibParAllg("Excel-Export > Klemmleisten > Ziel", ref Para);
            return Para;
        }
        private string GibfgKabeltypen()
        {
            string Para = "";
            m_FormHaupt.GibParAllg("Excel-Export > Klemmleisten > Kabeltypen", ref Para);
            return Para;
        }
        private string GibfgKabelnummern()
        {
            string Para = "";
            m_FormHaupt.GibParAllg("Excel-Export > Klemmleisten > Kabelnummern", ref Para);
            return Para;
        }
        private string GibfgDienst()
        {
            string Para = "";
            m_FormHaupt.GibParAllg("Excel-Export > Klemmleisten > Dienst", ref Para);
            return Para;
        }
        /// <summary>
        /// Resolves the export folder. The value is first combined with the folder of the main
        /// form's database path; Path.Combine returns the value unchanged when it is rooted, so
        /// absolute paths pass straight through. If that folder does not exist, the raw value is
        /// tried as a folder relative to the working directory. With document import, an unusable
        /// value gives an empty string, so no export-folder copy is written. Without document
        /// import, the user is told and the desktop is used. An empty parameter value gives an
        /// empty string in both modes.
        /// </summary>
        private string GibExportPfad()
        {
            string Para = "";
            if (m_fgDokuImport)
            {
                if (!m_FormHaupt.GibParAllg("Excel-Export > Klemmleisten > Pfad", ref Para))
                {
                    return "";
                }
                string ExportOrdner = Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), Para);
                if (String.IsNullOrEmpty(Para))
                {
                    return "";
                }
                if (Directory.Exists(ExportOrdner))
                {
                    return ExportOrdner;
                }
                else if (Directory.Exists(Para))
                {
                    return Para;
                }
                else
                {
                    return "";
                }
            }
            else
            {
                if (!m_FormHaupt.GibParAllg("Excel-Export > Klemmleisten > Pfad", ref Para))
                {
                    MeldungsFenster.Zeigen(string.Format("Der Exportpfad existiert nicht, der Export wird auf dem Desktop gespeichert!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", "Excel-Export > Klemmleisten > Pfad"));
                    return Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                }
                string ExportOrdner = Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), Para);
                if (String.IsNullOrEmpty(Para))
                {
                    return "";
                }
                if (Directory.Exists(ExportOrdner))
                {
                    return ExportOrdner;
                }
                else if (Directory.Exists(Para))
                {
                    return Para;
                }
                else
                {
                    MeldungsFenster.Zeigen(string.Format("Der angegebene Exportpfad existiert nicht, der Export wird auf dem Desktop gespeichert!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", "Excel-Export > Klemmleisten > Pfad"));
                    return Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                }
            }
        }
        private string GibfgDokuImport()
        {
            string Para = "";
            m_FormHaupt.GibParAllg("Excel-Export > Klemmleisten > Import in DokuVwg", ref Para);
            return Para;
        }
        private string GibfgDateienBehalten()
        {
            string Para = "";
            m_FormHaupt.GibParAllg("Excel-Export > Klemmleisten > Alte Exporte behalten", ref Para);
            return Para;
        }
        private string GibfgFormate()
        {
            string Para = "";
            m_FormHaupt.GibParAllg("Excel-Export > Klemmleisten > Formate", ref Para);
            return Para;
        }
        /// <summary>
        /// Defaults to "0" when the parameter is missing; Ausfuehren falls back to 0 again if the
        /// text is not an integer.
        /// </summary>
        private string GibWeitereStufen()
        {
            string Para = "0";
            if (!m_FormHaupt.GibParAllg("Excel-Export > Klemmleisten > Weitere Stufen", ref Para))
            {
                Para = "0";
            }
            return Para;
        }
        #endregion

        /// <summary>
        /// Finds the first column of the main form's grid whose header matches the name or its
        /// translation. Both are joined into one unanchored, case-insensitive regular expression,
        /// so a header that only contains either one matches, and characters such as '.' or '(' act
        /// as regex syntax. For example, "ID_GUID" also matches a header "OLD_ID_GUID". Returns -1
        /// for an empty name or when nothing matches, after showing a message if fgFlrMdg is set.
        /// </summary>
        private int SpaltenIndex(DataGridView dgv, string SpaltenName, bool fgFlrMdg)
        {
            if (string.IsNullOrEmpty(SpaltenName))
            {
                return -1;
            }

            int DateispaltenIndex = -1;
            foreach (DataGridViewColumn column in m_FormHaupt.m_DataGrid.Columns)
            {
                if (System.Text.RegularExpressions.Regex.IsMatch(column.HeaderText, SpaltenName + "|" + m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName), System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                {
                    DateispaltenIndex = column.Index;
                    break;
                }
            }
            if (DateispaltenIndex == -1)
            {
                if (fgFlrMdg)
                {
                    MeldungsFenster.Zeigen(string.Format(m_FormHaupt.m_Dol.Ueb("UDV", "kann Spalte '{0}' nicht finden!"), m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName)));
                }
                return -1;
            }

            return DateispaltenIndex;
        }

        /// <summary>
        /// Reads a cell as text through Value2. An empty cell has a null Value2, so it lands in the
        /// catch and yields "", as does any COM error. Numeric cells come back as double text; for
        /// example, a cell holding 5 gives "5".
        /// </summary>
        string Zellentext(Excel.Worksheet ws, int i, int j)
        {
            try
            {
                Excel.Range cell = ws.Range[SYVELIO.Excel.ZellenName(i, j), Type.Missing];
                return cell.Value2.ToString();
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Reads the default value of HKEY_CLASSES_ROOT\Excel.Application\CurVer, strips the
        /// "Excel.Application." prefix and parses the rest. Versions below 12 select xls and 12 or
        /// above select xlsx; for example, "Excel.Application.16" gives xlsx. Returns false when
        /// the key is absent or reading throws, and the constructor then uses xls.
        /// </summary>
        private bool ExcelVersionBestimmen()
        {
            try
            {
                Microsoft.Win32.RegistryKey RegKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("Excel.Application\\CurVer");
                if (RegKey == null)
                    return false;
                int ExcelVersionNummer = this.IntAusString(RegKey.GetValue("").ToString().Replace("Excel.Application.", "").Trim());
                if (ExcelVersionNummer == int.MinValue)
                    return false;
                if (ExcelVersionNummer < 12)
                {
                    this.m_ExcelType = "xls";
                }
                else
                    this.m_ExcelType = "xlsx";
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns whatever value int.TryParse leaves in its out argument, whether or not parsing
        /// succeeded.
        /// </summary>
        private int IntAusString(string s)
        {
            int _uRueck = int.MinValue;
            int.TryParse(s, out _uRueck);
            return _uRueck;
        }

        /// <summary>
        /// Runs the whole export and returns false if the run was refused or any record failed. The
        /// order of steps matters. Options come first because collecting ids depends on
        /// m_fgDokuImport. The document database is connected before any export starts. The export
        /// path is resolved once for all records. Connections and the log are closed before the log
        /// is shown.
        /// </summary>
        public bool Ausfuehren()
        {
            // Only a single-row interactive selection opens the result in Excel; external runs and
            // multi-row selections keep Excel hidden.
            bool fgEinzelExport = false;

            string fgZIel = GibfgZiel();
            string fgKbltypen = GibfgKabeltypen();
            string fgKblnmmrn = GibfgKabelnummern();
            string fgdnst = GibfgDienst();
            string fgDkmntImprt = GibfgDokuImport();
            string fgDtnBhltn = GibfgDateienBehalten();
            string fgformate = GibfgFormate();
            string weiterestufen = GibWeitereStufen();

            // Each switch accepts "1", "JA" or "TRUE" after trimming, with the words matched
            // case-insensitively. Any other value leaves the flag as it was, which is false from
            // the constructor.
            if (fgZIel.Trim() == "1" || fgZIel.Trim().ToUpper() == "JA" || fgZIel.Trim().ToUpper() == "TRUE")
            {
                m_fgZiel = true;
            }
            if (fgKbltypen.Trim() == "1" || fgKbltypen.Trim().ToUpper() == "JA" || fgKbltypen.Trim().ToUpper() == "TRUE")
            {
                m_fgKabeltypen = true;
            }
            if (fgKblnmmrn.Trim() == "1" || fgKblnmmrn.Trim().ToUpper() == "JA" || fgKblnmmrn.Trim().ToUpper() == "TRUE")
            {
                m_fgKabelnummern = true;
            }
            if (fgdnst.Trim() == "1" || fgdnst.Trim().ToUpper() == "JA" || fgdnst.Trim().ToUpper() == "TRUE")
            {
                m_fgDienst = true;
            }
            if (fgDkmntImprt.Trim() == "1" || fgDkmntImprt.Trim().ToUpper() == "JA" || fgDkmntImprt.Trim().ToUpper() == "TRUE")
            {
                m_fgDokuImport = true;
            }
            if (fgDtnBhltn.Trim() == "1" || fgDtnBhltn.Trim().ToUpper() == "JA" || fgDtnBhltn.Trim().ToUpper() == "TRUE")
            {
                m_fgDateienBehalten = true;
            }
            // "0" means Excel only, "1" means PDF only, and any other value, including empty,
            // means both.
            if (fgformate.Trim() == "0")
            {
                m_fgPDF = false;
                m_fgExcel = true;
            }
            else if (fgformate.Trim() == "1")
            {
                m_fgPDF = true;
                m_fgExcel = false;
            }
            else
            {
                m_fgPDF = true;
                m_fgExcel = true;
            }
            if(!int.TryParse(weiterestufen, out m_WeitereStufen))
            {
                m_WeitereStufen = 0;
            }

            // An empty m_Ids means an interactive run based on the grid selection. A pre-filled
            // list means an external call, for which only the document-database connection is
            // opened here.
            if (m_Ids.Count < 1)
            {
                m_fgExtern = false;
                DataGridViewSelectedRowCollection selectionCollection = m_FormHaupt.m_DataGrid.SelectedRows;
                if (selectionCollection.Count < 1)
                {
                    MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Datensatz!");
                    return false;
                }
                string ID_ColumnHeader = "ID_GUID";
                // With the message flag set, a missing column first produces the translated
                // message from SpaltenIndex and then this second message.
                int SpaltenIndex_ID = this.SpaltenIndex(m_FormHaupt.m_DataGrid, ID_ColumnHeader, true);
                if(SpaltenIndex_ID == -1)
                {
                    MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht finden!", ID_ColumnHeader));
                    return false;
                }
                if (selectionCollection.Count == 1)
                {
                    fgEinzelExport = true;
                }
                int SpaltenIndex_BezPfad = -1;
                if (m_fgDokuImport)
                {
                    // Document import needs each row's identifier path, so the table info must
                    // name that column and the grid must contain it.
                    if(string.IsNullOrWhiteSpace(m_FormHaupt.m_TabellenInfo.BezeichnerPfadFeld))
                    {
                        MeldungsFenster.Zeigen(string.Format("Bezeichnerpfad nicht gesetzt!", ID_ColumnHeader));
                        return false;
                    }
                    SpaltenIndex_BezPfad = this.SpaltenIndex(m_FormHaupt.m_DataGrid, m_FormHaupt.m_TabellenInfo.BezeichnerPfadFeld, true);
                    if (SpaltenIndex_BezPfad == -1)
                    {
                        MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht finden!", m_FormHaupt.m_TabellenInfo.BezeichnerPfadFeld));
                        return false;
                    }
                    if(!DokuDBVerbindungHerstellen())
                    {
                        MeldungsFenster.Zeigen(string.Format("Verbindung zur Dokumentendatenbank fehlgeschlagen!"));
                        return false;
                    }
                }
                // Adds one ExportObjekt per selected row; the identifier path is read only when
                // document import is on.
                for (int i = 0; i < selectionCollection.Count; i++)
                {
                    ExportObjekt eo = new ExportObjekt();
                    eo.m_Id = selectionCollection[i].Cells[SpaltenIndex_ID].Value.ToString();
                    if (m_fgDokuImport)
                    {
                        eo.m_BezeichnerPfad = selectionCollection[i].Cells[SpaltenIndex_BezPfad].Value.ToString();
                    }
                    this.m_Ids.Add(eo);
                }
            }
            else if (m_fgDokuImport)
            {
                if (!DokuDBVerbindungHerstellen())
                {
                    MeldungsFenster.Zeigen(string.Format("Verbindung zur Dokumentendatenbank fehlgeschlagen!"));
                    return false;
                }
            }

            // Resolved once for all records; in document-import mode an empty result means no
            // export-folder copy is written.
            this.m_ExcelPfadNeu = this.GibExportPfad();

            // The progress bar counts records: its maximum is the number of ids, and it advances
            // after each export that returns true.
            ToolStripProgressBar oSQLiteProgressbar = m_FormHaupt.pbSQLite;
            oSQLiteProgressbar.Visible = true;
            oSQLiteProgressbar.Minimum = 0;
            oSQLiteProgressbar.Maximum = m_Ids.Count;
            oSQLiteProgressbar.Value = 0;
            ToolStripLabel oSQLiteLabelInSB = m_FormHaupt.lbProgressBar;
            oSQLiteLabelInSB.Text = "Klemmleistenübersichten erstellen";
            oSQLiteLabelInSB.Visible = true;
            // The loop stops at the first record for which Export returns false, and later records
            // are not exported. DoEvents lets the status bar repaint between records.
            for(int i = 0; i < m_Ids.Count; i++)
            {
                string id = m_Ids[i].m_Id;
                string bezptad = "";
                if(m_fgDokuImport)
                {
                    bezptad = m_Ids[i].m_BezeichnerPfad;
                }
                if (!Export(id, bezptad, fgEinzelExport))
                {
                    m_fgFehlerVorhanden = true;
                    break;
                }
                oSQLiteProgressbar.Value++;
                Application.DoEvents();
            }

            oSQLiteProgressbar.Visible = false;
            oSQLiteLabelInSB.Visible = false;

            if (this.m_fgFehlerVorhanden)
                this.m_fgZeigeLog = true;

            // Only an interactive run refreshes the grid and shows the completion message.
            if (!m_fgExtern)
            {
                m_FormHaupt.DataGridFuellen("", true);
            }
            // Closing here first means OeffneLog hands a finished log file to Notepad.
            VerbindungenSchliessen();
            OeffneLog();

            if(!m_fgExtern)
            {
                MeldungsFenster.Zeigen("Klemmleistenübersichten erstellt.");
            }

            return !m_fgFehlerVorhanden;
        }

        /// <summary>
        /// Creates the workbook for one record. It returns false only when the SQL parameter is
        /// empty or the intermediate file cannot be produced. Failures while saving or registering
        /// only set m_fgFehlerVorhanden, so Ausfuehren carries on with the next id. With
        /// fgDateiOeffnen, Excel is left running with the workbook open for the user instead of
        /// being closed.
        /// </summary>
        private bool Export(string Id, string Bezeichnerpfad, bool fgDateiOeffnen)
        {
            this.m_SQL = SQL(Id);
            if (string.IsNullOrEmpty(m_SQL.Trim()))
            {
                MeldungsFenster.Zeigen(string.Format("Ungültiger SQL! Bitte prüfen Sie den Parameter: \"Excel-Export > Klemmleisten > SQL\""));
                return false;
            }

            // Fixed 1-based positions in the query result. Columns 1 to 12 hold the table, and
            // columns 13 to 17 carry knot, location, name, type key and type; those five are read
            // from the first data row and then deleted. SpNrKlemme and SpKlBruecke are both 8, and
            // only one of columns 8 and 9 survives the double-wire check below.
            int SpFasertypLinks, SpVonKlLeiste, SpVonKlNummer, SpVonKlAnschl, SpVonKlAder, SpVonKlDienst, SpVonKlFunkt,
                SpNrKlemme, SpKlBruecke, SpBrNrEndeLeiste, SpBrNrEndeNummer, SpBrNrEndeAnschl, SpBrNrEndeDienst, SpBrNrEndeFunkt;
            SpFasertypLinks = 1;
            SpVonKlLeiste = 2;
            SpVonKlNummer = 3;
            SpVonKlAnschl = 4;
            SpVonKlAder = 5;
            SpVonKlDienst = 6;
            SpVonKlFunkt = 7;
            SpNrKlemme = 8;
            SpKlBruecke = 8;
            SpBrNrEndeLeiste = 9;
            SpBrNrEndeNummer = 10;
            SpBrNrEndeAnschl = 11;
            SpBrNrEndeDienst = 12;
            SpBrNrEndeFunkt = 13;

            // Header texts written into row 2 in this order; the number-format switch further down
            // matches these exact texts, so any change to a text here must be made there too.
            string columnSpaltenName = "Anschluss Fasern Links";
            string columnSpaltenName2 = "Von Leiste";
            string columnSpaltenName3 = "Von Klemme";
            string columnSpaltenName4 = "Anschluss";
            string columnSpaltenName5 = "Anschluss Ader";
            string columnSpaltenName6 = "Dienst";
            string columnSpaltenName7 = "Funktion";
            string columnSpaltenName8 = "Klemme Nr.";
            string columnSpaltenName9 = "Brücken";
            string columnSpaltenName10 = "Verbindung Leiste";
            string columnSpaltenName11 = "Verbindung Klemme";

            // Name passed to ExcelXMLSchreiben for the intermediate file, which is deleted after
            // saving; the names of the saved files are built further down.
            string dateiname1 = "(UDV_Export)_(Klemmleiste)_{0}.xls";

            DateTime dt = DateTime.Now;
            String dateiname = String.Format(dateiname1, dt.ToShortDateString());

            // The writer is given the main database, the record's SQL and options for no dialog,
            // no Excel start and no metadata; ErzeugeExcelXml produces the file that is opened
            // below from AusExcelPfad.
            var accessExporter = new SYVELIO.ExcelXMLSchreiben();
            accessExporter.EinDBFactory = m_FormHaupt.m_DB;
            accessExporter.EinSQL = this.m_SQL;
            accessExporter.EinExcelStarten = false;
            accessExporter.EinDialogSpeichernUnter = false;
            accessExporter.EinTabellenBlattName = "Export";
            accessExporter.EinDateiName = dateiname;
            accessExporter.EinMetadatenAusgeben = false;

            if (!accessExporter.ErzeugeExcelXml())
            {
                return false;
            }

            System.GC.Collect();
            
                // Creates an Excel application object through COM from a fixed class id. With
                // DisplayAlerts off, Excel does not ask for confirmation, for example when cells
                // holding several values are merged or when SaveAs replaces a file.
                Excel.Application oExcelApplication = (Excel.Application)Activator.CreateInstance(Type.GetTypeFromCLSID(Guid.Parse("00024500-0000-0000-C000-000000000046")));
                oExcelApplication.DisplayAlerts = false;
                string xmlPfad = accessExporter.AusExcelPfad;
                // Opens the intermediate file and takes its active sheet; frozen panes and any
                // split row on the active window are turned off.
                Excel.Workbook wb = oExcelApplication.Workbooks.Open(xmlPfad, 0, false, 5, "", "", false, Excel.XlPlatform.xlWindows, "",
                                            true, false, 0, true, false, false);
                Excel.Worksheet ws = oExcelApplication.ActiveSheet as Excel.Worksheet;
                oExcelApplication.ActiveWindow.FreezePanes = false;
                oExcelApplication.ActiveWindow.SplitRow = 0;

                // One blank row is inserted above the query header, which moves the header to row
                // 2 and the first data row to row 3; every row number up to the next insertion
                // relies on this.
                Excel.Range uRange = ws.Rows[1];
                uRange.Insert(Excel.XlInsertShiftDirection.xlShiftDown);

                uRange = ws.Range[SYVELIO.Excel.ZellenName(1, 1), SYVELIO.Excel.ZellenName(1, 1)];
                // Filling A1 gives the blank first row content, which keeps it inside UsedRange.
                // The code uses UsedRange.Rows.Count and Columns.Count as the last row and column
                // numbers, and that holds only while the used range starts at A1.
                uRange.Interior.Color = ColorTranslator.ToOle(Color.RoyalBlue);

                uRange = ws.Range[SYVELIO.Excel.ZellenName(3, 1), SYVELIO.Excel.ZellenName(3, 1)];
                uRange.Activate();

                // The title values come from the first data row only: knot, location, name, type
                // key and type in columns 13 to 17. A missing first row yields empty strings.
                string SpaltenNameKnoten = Zellentext(ws, 3, SpBrNrEndeFunkt);
                string SpaltenNameOrt = Zellentext(ws, 3, SpBrNrEndeFunkt + 1);
                string SpaltenNameName = Zellentext(ws, 3, SpBrNrEndeFunkt + 2);
                string SpaltenNameTypSchluessel = Zellentext(ws, 3, SpBrNrEndeFunkt + 3);
                string SpaltenNameTyp = Zellentext(ws, 3, SpBrNrEndeFunkt + 4);

                // The five title columns are deleted from right to left, 17 down to 13, so each
                // deletion leaves the numbers of the columns still to delete unchanged; each range
                // is released immediately after use.
                uRange = ws.Range[SYVELIO.Excel.ZellenName(3, SpBrNrEndeFunkt + 4), Type.Missing];
                uRange.EntireColumn.Delete(Type.Missing);
                Marshal.ReleaseComObject(uRange);
                uRange = ws.Range[SYVELIO.Excel.ZellenName(3, SpBrNrEndeFunkt + 3), Type.Missing];
                uRange.EntireColumn.Delete(Type.Missing);
                Marshal.ReleaseComObject(uRange);
                uRange = ws.Range[SYVELIO.Excel.ZellenName(3, SpBrNrEndeFunkt + 2), Type.Missing];
                uRange.EntireColumn.Delete(Type.Missing);
                Marshal.ReleaseComObject(uRange);
                uRange = ws.Range[SYVELIO.Excel.ZellenName(3, SpBrNrEndeFunkt + 1), Type.Missing];
                uRange.EntireColumn.Delete(Type.Missing);
                Marshal.ReleaseComObject(uRange);
                uRange = ws.Range[SYVELIO.Excel.ZellenName(3, SpBrNrEndeFunkt), Type.Missing];
                uRange.EntireColumn.Delete(Type.Missing);
                Marshal.ReleaseComObject(uRange);

                // The type key from column 16 is trimmed and compared with each ';'-separated
                // entry of the "Schlüssel-Doppelader" parameter; for example, the parameter "DA1;
                // DA2" with key "DA2" sets the flag. An empty parameter never matches.
                bool fgDoppAd = false;
                string DAderS = "";
                m_FormHaupt.GibParAllg("Excel-Export > Klemmleisten > Schlüssel-Doppelader", ref DAderS);
                if (!string.IsNullOrEmpty(DAderS.Trim()))
                {
                    foreach (string dad in DAderS.Split(';'))
                    {
                        if (SpaltenNameTypSchluessel.Trim() == dad.Trim())
                        {
                            fgDoppAd = true;
                            break;
                        }
                    }
                }

                // A double-wire type drops column 8 and keeps column 9 under the name "Klemme Nr.
                // Doppelader"; any other type drops column 9 and keeps column 8 as "Klemme Nr.".
                // Either way, the surviving column is number 8.
                if (fgDoppAd)
                {
                    uRange = ws.Range[SYVELIO.Excel.ZellenName(3, SpKlBruecke), Type.Missing];
                    uRange.EntireColumn.Delete(Type.Missing);
                    Marshal.ReleaseComObject(uRange);

                    columnSpaltenName8 = "Klemme Nr. Doppelader";
                }
                else
                {
                    uRange = ws.Range[SYVELIO.Excel.ZellenName(3, SpBrNrEndeLeiste), Type.Missing];
                    uRange.EntireColumn.Delete(Type.Missing);
                    Marshal.ReleaseComObject(uRange);

                    columnSpaltenName8 = "Klemme Nr.";
                }

                // One of columns 8 and 9 is gone, so every later position moves left by one: 10
                // becomes 9, 11 becomes 10, 12 becomes 11 and 13 becomes 12. From here on, columns
                // 1 to 6 form the target section, 7 to 9 the terminal-strip section, and 10 and 11
                // the connection section.
                SpBrNrEndeAnschl = SpBrNrEndeAnschl - 1;
                SpBrNrEndeDienst = SpBrNrEndeDienst - 1;
                SpBrNrEndeNummer = SpBrNrEndeNummer - 1;
                SpBrNrEndeFunkt = SpBrNrEndeFunkt - 1;

                // Removes all borders from the used range and gives it black, regular Arial 11,
                // replacing whatever formatting the intermediate file brought.
                uRange = ws.UsedRange;
                uRange.Borders[Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Excel.XlLineStyle.xlLineStyleNone;
                uRange.Borders[Excel.XlBordersIndex.xlEdgeTop].LineStyle = Excel.XlLineStyle.xlLineStyleNone;
                uRange.Borders[Excel.XlBordersIndex.xlEdgeLeft].LineStyle = Excel.XlLineStyle.xlLineStyleNone;
                uRange.Borders[Excel.XlBordersIndex.xlEdgeRight].LineStyle = Excel.XlLineStyle.xlLineStyleNone;
                uRange.Borders[Excel.XlBordersIndex.xlInsideHorizontal].LineStyle = Excel.XlLineStyle.xlLineStyleNone;
                uRange.Borders[Excel.XlBordersIndex.xlInsideVertical].LineStyle = Excel.XlLineStyle.xlLineStyleNone;
                uRange.Interior.ColorIndex = 0;
                uRange.Font.Color = ColorTranslator.ToOle(Color.Black);
                uRange.Font.Bold = false;
                uRange.Cells.Font.Name = "Arial";
                uRange.Cells.Font.Size = 11;

                // Hairline borders grid the data rows from row 3 to the last row; rows 1 and 2 get
                // continuous lines and a thin outline.
                uRange = ws.Range[SYVELIO.Excel.ZellenName(3, 1), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, ws.UsedRange.Columns.Count)];
                uRange.Borders[Excel.XlBordersIndex.xlEdgeBottom].Weight = Excel.XlBorderWeight.xlHairline;
                uRange.Borders[Excel.XlBordersIndex.xlEdgeTop].Weight = Excel.XlBorderWeight.xlHairline;
                uRange.Borders[Excel.XlBordersIndex.xlEdgeLeft].Weight = Excel.XlBorderWeight.xlHairline;
                uRange.Borders[Excel.XlBordersIndex.xlEdgeRight].Weight = Excel.XlBorderWeight.xlHairline;
                uRange.Borders[Excel.XlBordersIndex.xlInsideHorizontal].Weight = Excel.XlBorderWeight.xlHairline;
                uRange.Borders[Excel.XlBordersIndex.xlInsideVertical].Weight = Excel.XlBorderWeight.xlHairline;

                uRange = ws.Range[SYVELIO.Excel.ZellenName(1, 1), SYVELIO.Excel.ZellenName(2, ws.UsedRange.Columns.Count)];
                uRange.Borders[Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Excel.XlLineStyle.xlContinuous;
                uRange.Borders[Excel.XlBordersIndex.xlEdgeTop].LineStyle = Excel.XlLineStyle.xlContinuous;
                uRange.Borders[Excel.XlBordersIndex.xlEdgeLeft].LineStyle = Excel.XlLineStyle.xlContinuous;
                uRange.Borders[Excel.XlBordersIndex.xlEdgeRight].LineStyle = Excel.XlLineStyle.xlContinuous;
                uRange.Borders[Excel.XlBordersIndex.xlInsideHorizontal].LineStyle = Excel.XlLineStyle.xlContinuous;
                uRange.Borders[Excel.XlBordersIndex.xlInsideVertical].LineStyle = Excel.XlLineStyle.xlContinuous;
                uRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, Excel.XlColorIndex.xlColorIndexAutomatic);


                // Over the data rows, columns 7, 8 and 9 get yellow, orange and yellow fills.
                uRange = ws.Range[SYVELIO.Excel.ZellenName(3, SpVonKlFunkt), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, SpVonKlFunkt)];
                uRange.Interior.Color = ColorTranslator.ToOle(Color.Yellow);

                uRange = ws.Range[SYVELIO.Excel.ZellenName(3, SpNrKlemme), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, SpNrKlemme)];
                uRange.Interior.Color = ColorTranslator.ToOle(Color.Orange);

                uRange = ws.Range[SYVELIO.Excel.ZellenName(3, SpBrNrEndeNummer), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, SpBrNrEndeNummer)];
                uRange.Interior.Color = ColorTranslator.ToOle(Color.Yellow);

                // The eleven header texts are written into row 2, columns 1 to 11; a failing cell
                // ends the loop early.
                List<string> oKABELSpaltenUmbenennung = new List<string>();
                oKABELSpaltenUmbenennung.Add(columnSpaltenName);
                oKABELSpaltenUmbenennung.Add(columnSpaltenName2);
                oKABELSpaltenUmbenennung.Add(columnSpaltenName3);
                oKABELSpaltenUmbenennung.Add(columnSpaltenName4);
                oKABELSpaltenUmbenennung.Add(columnSpaltenName5);
                oKABELSpaltenUmbenennung.Add(columnSpaltenName6);
                oKABELSpaltenUmbenennung.Add(columnSpaltenName7);
                oKABELSpaltenUmbenennung.Add(columnSpaltenName8);
                oKABELSpaltenUmbenennung.Add(columnSpaltenName9);
                oKABELSpaltenUmbenennung.Add(columnSpaltenName10);
                oKABELSpaltenUmbenennung.Add(columnSpaltenName11);
                for (int i = 1; i <= oKABELSpaltenUmbenennung.Count; i++)
                {
                    try
                    {
                        uRange = ws.Range[SYVELIO.Excel.ZellenName(2, i), SYVELIO.Excel.ZellenName(2, i)];
                        if (uRange == null)
                        {
                            break;
                        }
                        uRange.Value2 = oKABELSpaltenUmbenennung[i - 1];
                    }
                    catch (Exception)
                    {
                        break;
                    }
                }

                // Reads row 2 back from column 1 until the first empty cell, at most 99 columns.
                // An empty cell has a null Value2, so ToString throws and the catch ends the loop
                // the same way. The list maps each header text to its position.
                List<string> TabSpaltenNamen = new List<string>();
                for (int i = 1; i < 100; i++)
                {
                    try
                    {
                        uRange = ws.Range[SYVELIO.Excel.ZellenName(2, i), SYVELIO.Excel.ZellenName(2, i)];
                        if (uRange == null)
                        {
                            break;
                        }
                        string t = uRange.Value2.ToString();
                        if (t == "")
                        {
                            break;
                        }
                        TabSpaltenNamen.Add(t);
                    }
                    catch (Exception)
                    {
                        break;
                    }
                }

                // Each header text written above has its 1-based column looked up, and that column
                // gets a number format over the data rows: "0" shows numbers without decimals, and
                // "@" marks the cells as text. Texts that the switch does not list keep their
                // existing format.
                int TabSpaltenInx = -1;
                foreach (string sn in oKABELSpaltenUmbenennung)
                {
                    TabSpaltenInx = -1;
                    for (int i = 0; i < TabSpaltenNamen.Count; i++)
                    {
                        if (TabSpaltenNamen[i] == sn)
                        {
                            TabSpaltenInx = i;
                            break;
                        }
                    }
                    if (TabSpaltenInx != -1)
                    {
                        TabSpaltenInx = TabSpaltenInx + 1;
                        uRange = ws.Range[SYVELIO.Excel.ZellenName(3, TabSpaltenInx), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, TabSpaltenInx)];
                        switch (sn)
                        {
                            case "Anschluss Ader":
                            case "Klemme Nr.":
                                uRange.NumberFormat = "0";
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
                            case "Funktion":
                                uRange.NumberFormat = "@";
                                break;
                            default: break;
                        }
                    }
                }

                // The four range lists are rebuilt for each record, so ranges from the previous
                // record are never reused.
                if (this.m_Rahmen != null)
                {
                    m_Rahmen = null;
                }
                m_Rahmen = new List<Rangekoordinaten>();

                if (this.m_Ziel != null)
                {
                    this.m_Ziel = null;
                }
                this.m_Ziel = new List<Rangekoordinaten>();

                if (this.m_Kabeltypen != null)
                {
                    this.m_Kabeltypen = null;
                }
                this.m_Kabeltypen = new List<Rangekoordinaten>();

                if (this.m_Dienst != null)
                {
                    this.m_Dienst = null;
                }
                this.m_Dienst = new List<Rangekoordinaten>();


                uRange = ws.Range[SYVELIO.Excel.ZellenName(3, SpFasertypLinks), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, SpFasertypLinks)];
                uRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

                uRange = ws.Range[SYVELIO.Excel.ZellenName(3, SpVonKlAnschl), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, SpVonKlAnschl)];
                uRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                uRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

                uRange = ws.Range[SYVELIO.Excel.ZellenName(3, SpVonKlDienst), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, SpVonKlDienst)];
                uRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

                uRange = ws.Range[SYVELIO.Excel.ZellenName(3, SpVonKlFunkt), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, SpVonKlFunkt)];
                uRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

                // Splits the data rows into runs of equal text in column 4. Whenever row i differs
                // from the run's first row, rows grpStart to i-1 close as one run, and reaching
                // the last row closes the open run. For example, column 4 holding A, A, B, B, B in
                // rows 3 to 7 gives runs 3-4 and 5-7. With only one data row, the loop does not
                // run and no run is recorded.
                int grpStart = 3;
                for (int i = 4; i <= ws.UsedRange.Rows.Count; i++)
                {
                    if (Zellentext(ws, i, SpVonKlAnschl) != Zellentext(ws, grpStart, SpVonKlAnschl))
                    {
                        m_Rahmen.Add(new Rangekoordinaten(grpStart, 1, i - 1, ws.UsedRange.Columns.Count));
                        grpStart = i;
                    }
                    if (i == ws.UsedRange.Rows.Count)
                    {
                        m_Rahmen.Add(new Rangekoordinaten(grpStart, 1, i, ws.UsedRange.Columns.Count));
                    }
                }

                // Target runs in column 1 break whenever column 1 or column 4 changes, so a merged
                // target cell never spans two connection runs.
                if (this.m_fgZiel)
                {
                    grpStart = 3;
                    for (int i = 4; i <= ws.UsedRange.Rows.Count; i++)
                    {
                        if (Zellentext(ws, i, SpFasertypLinks) != Zellentext(ws, grpStart, SpFasertypLinks) || Zellentext(ws, i, SpVonKlAnschl) != Zellentext(ws, grpStart, SpVonKlAnschl))
                        {
                            m_Ziel.Add(new Rangekoordinaten(grpStart, SpFasertypLinks, i - 1, SpFasertypLinks));
                            grpStart = i;
                        }
                        if (i == ws.UsedRange.Rows.Count)
                        {
                            m_Ziel.Add(new Rangekoordinaten(grpStart, SpFasertypLinks, i, SpFasertypLinks));
                        }
                    }
                }

                // Same split as for m_Rahmen, but limited to column 4; it applies when either
                // cable types or cable numbers are switched on.
                if (this.m_fgKabeltypen || this.m_fgKabelnummern)
                {
                    grpStart = 3;
                    for (int i = 4; i <= ws.UsedRange.Rows.Count; i++)
                    {
                        if (Zellentext(ws, i, SpVonKlAnschl) != Zellentext(ws, grpStart, SpVonKlAnschl))
                        {
                            m_Kabeltypen.Add(new Rangekoordinaten(grpStart, SpVonKlAnschl, i - 1, SpVonKlAnschl));
                            grpStart = i;
                        }
                        if (i == ws.UsedRange.Rows.Count)
                        {
                            m_Kabeltypen.Add(new Rangekoordinaten(grpStart, SpVonKlAnschl, i, SpVonKlAnschl));
                        }
                    }
                }

                // Service runs in column 6 break on any change in column 6 or column 4.
                if (this.m_fgDienst)
                {
                    grpStart = 3;
                    for (int i = 4; i <= ws.UsedRange.Rows.Count; i++)
                    {
                        if (Zellentext(ws, i, SpVonKlDienst) != Zellentext(ws, grpStart, SpVonKlDienst) || Zellentext(ws, i, SpVonKlAnschl) != Zellentext(ws, grpStart, SpVonKlAnschl))
                        {
                            m_Dienst.Add(new Rangekoordinaten(grpStart, SpVonKlDienst, i - 1, SpVonKlDienst));
                            grpStart = i;
                        }
                        if (i == ws.UsedRange.Rows.Count)
                        {
                            m_Dienst.Add(new Rangekoordinaten(grpStart, SpVonKlDienst, i, SpVonKlDienst));
                        }
                    }
                }

                // Each connection run gets a medium outline across all used columns.
                foreach (Rangekoordinaten rk in m_Rahmen)
                {
                    uRange = ws.Range[SYVELIO.Excel.ZellenName(rk.m_AnfangZeile, rk.m_AnfangSpalte), SYVELIO.Excel.ZellenName(rk.m_EndeZeile, rk.m_EndeSpalte)];
                    uRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlMedium, Excel.XlColorIndex.xlColorIndexAutomatic);
                }

                // All runs are computed before any merge because a merged range keeps only its
                // top-left value; comparing lower rows after merging would read empty cells.
                if (this.m_fgZiel)
                {
                    foreach (Rangekoordinaten rk in m_Ziel)
                    {
                        uRange = ws.Range[SYVELIO.Excel.ZellenName(rk.m_AnfangZeile, rk.m_AnfangSpalte), SYVELIO.Excel.ZellenName(rk.m_EndeZeile, rk.m_EndeSpalte)];
                        uRange.Merge();
                    }
                }
                if (this.m_fgKabeltypen || this.m_fgKabelnummern)
                {
                    foreach (Rangekoordinaten rk in m_Kabeltypen)
                    {
                        uRange = ws.Range[SYVELIO.Excel.ZellenName(rk.m_AnfangZeile, rk.m_AnfangSpalte), SYVELIO.Excel.ZellenName(rk.m_EndeZeile, rk.m_EndeSpalte)];
                        uRange.Merge();
                    }
                }
                if (this.m_fgDienst)
                {
                    foreach (Rangekoordinaten rk in m_Dienst)
                    {
                        uRange = ws.Range[SYVELIO.Excel.ZellenName(rk.m_AnfangZeile, rk.m_AnfangSpalte), SYVELIO.Excel.ZellenName(rk.m_EndeZeile, rk.m_EndeSpalte)];
                        uRange.Merge();
                    }
                }

                // Medium outlines around the three sections of the data rows: columns 1 to 6, 7 to
                // 9, and 10 to 11.
                uRange = ws.Range[SYVELIO.Excel.ZellenName(3, SpFasertypLinks), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, SpVonKlDienst)];
                uRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlMedium, Excel.XlColorIndex.xlColorIndexAutomatic);

                uRange = ws.Range[SYVELIO.Excel.ZellenName(3, SpVonKlFunkt), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, SpBrNrEndeNummer)];
                uRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlMedium, Excel.XlColorIndex.xlColorIndexAutomatic);

                uRange = ws.Range[SYVELIO.Excel.ZellenName(3, SpBrNrEndeAnschl), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, SpBrNrEndeDienst)];
                uRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlMedium, Excel.XlColorIndex.xlColorIndexAutomatic);


                // Fills the two header rows. Row 1 gets the section titles "Ziel", "Klemmleiste"
                // and "Verbindung", each merged over its section; row 2 gets short column labels;
                // all are in 9 point. These labels overwrite the row 2 texts written earlier,
                // which have already served to choose the number formats.
                uRange = ws.Range[SYVELIO.Excel.ZellenName(1, SpFasertypLinks), Type.Missing];
                uRange.Value2 = "Ziel";
                uRange = ws.Range[SYVELIO.Excel.ZellenName(1, SpFasertypLinks), SYVELIO.Excel.ZellenName(1, SpVonKlDienst)];
                uRange.Cells.Font.Size = 9;
                uRange.Merge();
                uRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                uRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

                uRange = ws.Range[SYVELIO.Excel.ZellenName(2, SpFasertypLinks), Type.Missing];
                uRange.Value2 = "Knoten";
                uRange = ws.Range[SYVELIO.Excel.ZellenName(2, SpFasertypLinks), SYVELIO.Excel.ZellenName(2, SpFasertypLinks)];
                uRange.Cells.Font.Size = 9;
                uRange.Merge();
                uRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                uRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

                uRange = ws.Range[SYVELIO.Excel.ZellenName(2, SpVonKlLeiste), Type.Missing];
                uRange.Value2 = "Leiste";
                uRange = ws.Range[SYVELIO.Excel.ZellenName(2, SpVonKlLeiste), SYVELIO.Excel.ZellenName(2, SpVonKlLeiste)];
                uRange.Cells.Font.Size = 9;
                uRange.Merge();
                uRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                uRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

                uRange = ws.Range[SYVELIO.Excel.ZellenName(2, SpVonKlNummer), Type.Missing];
                uRange.Value2 = "Klemme";
                uRange = ws.Range[SYVELIO.Excel.ZellenName(2, SpVonKlNummer), SYVELIO.Excel.ZellenName(2, SpVonKlNummer)];
                uRange.Cells.Font.Size = 9;
                uRange.Merge();
                uRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                uRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

                uRange = ws.Range[SYVELIO.Excel.ZellenName(2, SpVonKlAnschl), Type.Missing];
                uRange.Value2 = "Anschluss";
                uRange = ws.Range[SYVELIO.Excel.ZellenName(2, SpVonKlAnschl), SYVELIO.Excel.ZellenName(2, SpVonKlAnschl)];
                uRange.Cells.Font.Size = 9;
                uRange.Merge();
                uRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                uRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

                uRange = ws.Range[SYVELIO.Excel.ZellenName(2, SpVonKlAder), Type.Missing];
                uRange.Value2 = "Ader";
                uRange = ws.Range[SYVELIO.Excel.ZellenName(2, SpVonKlAder), SYVELIO.Excel.ZellenName(2, SpVonKlAder)];
                uRange.Cells.Font.Size = 9;
                uRange.Merge();
                uRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                uRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

                uRange = ws.Range[SYVELIO.Excel.ZellenName(2, SpVonKlDienst), Type.Missing];
                uRange.Value2 = "Dienst";
                uRange = ws.Range[SYVELIO.Excel.ZellenName(2, SpVonKlDienst), SYVELIO.Excel.ZellenName(2, SpVonKlDienst)];
                uRange.Cells.Font.Size = 9;
                uRange.Merge();
                uRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                uRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

                uRange = ws.Range[SYVELIO.Excel.ZellenName(1, SpVonKlFunkt), Type.Missing];
                uRange.Value2 = "Klemmleiste";
                uRange = ws.Range[SYVELIO.Excel.ZellenName(1, SpVonKlFunkt), SYVELIO.Excel.ZellenName(1, SpBrNrEndeNummer)];
                uRange.Cells.Font.Size = 9;
                uRange.Merge();
                uRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                uRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

                uRange = ws.Range[SYVELIO.Excel.ZellenName(2, SpVonKlFunkt), Type.Missing];
                uRange.Value2 = "Funktion";
                uRange = ws.Range[SYVELIO.Excel.ZellenName(2, SpVonKlFunkt), SYVELIO.Excel.ZellenName(2, SpVonKlFunkt)];
                uRange.Cells.Font.Size = 9;
                uRange.Merge();
                uRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                uRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

                uRange = ws.Range[SYVELIO.Excel.ZellenName(2, SpNrKlemme), Type.Missing];
                uRange.Value2 = "Klemme";
                uRange = ws.Range[SYVELIO.Excel.ZellenName(2, SpNrKlemme), SYVELIO.Excel.ZellenName(2, SpNrKlemme)];
                uRange.Cells.Font.Size = 9;
                uRange.Merge();
                uRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                uRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

                uRange = ws.Range[SYVELIO.Excel.ZellenName(2, SpBrNrEndeNummer), Type.Missing];
                uRange.Value2 = "Brücke";
                uRange = ws.Range[SYVELIO.Excel.ZellenName(2, SpBrNrEndeNummer), SYVELIO.Excel.ZellenName(2, SpBrNrEndeNummer)];
                uRange.Cells.Font.Size = 9;
                uRange.Merge();
                uRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                uRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

                uRange = ws.Range[SYVELIO.Excel.ZellenName(1, SpBrNrEndeAnschl), Type.Missing];
                uRange.Value2 = "Verbindung";
                uRange = ws.Range[SYVELIO.Excel.ZellenName(1, SpBrNrEndeAnschl), SYVELIO.Excel.ZellenName(1, SpBrNrEndeDienst)];
                uRange.Cells.Font.Size = 9;
                uRange.Merge();
                uRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                uRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

                uRange = ws.Range[SYVELIO.Excel.ZellenName(2, SpBrNrEndeAnschl), Type.Missing];
                uRange.Value2 = "Leiste";
                uRange = ws.Range[SYVELIO.Excel.ZellenName(2, SpBrNrEndeAnschl), SYVELIO.Excel.ZellenName(2, SpBrNrEndeAnschl)];
                uRange.Cells.Font.Size = 9;
                uRange.Merge();
                uRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                uRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

                uRange = ws.Range[SYVELIO.Excel.ZellenName(2, SpBrNrEndeDienst), Type.Missing];
                uRange.Value2 = "Klemme";
                uRange = ws.Range[SYVELIO.Excel.ZellenName(2, SpBrNrEndeDienst), SYVELIO.Excel.ZellenName(2, SpBrNrEndeDienst)];
                uRange.Cells.Font.Size = 9;
                uRange.Merge();
                uRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                uRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

                // A new row 3 is inserted between the headers and the data as an orange separator
                // 10 points high; the data now starts at row 4.
                uRange = ws.Rows[3];
                uRange.Insert(Type.Missing, Type.Missing);
                uRange = ws.Rows[3];
                uRange.RowHeight = 10;
                uRange = ws.Range[SYVELIO.Excel.ZellenName(3, 1), SYVELIO.Excel.ZellenName(3, ws.UsedRange.Columns.Count)];

                uRange.Borders[Excel.XlBordersIndex.xlEdgeTop].LineStyle = Excel.XlLineStyle.xlContinuous;
                uRange.Borders[Excel.XlBordersIndex.xlEdgeTop].Weight = Excel.XlBorderWeight.xlThin;
                uRange.Borders[Excel.XlBordersIndex.xlEdgeRight].Weight = Excel.XlBorderWeight.xlMedium;
                uRange.Interior.Color = ColorTranslator.ToOle(Color.Orange);

                // Medium outlines around the header blocks of the three sections in rows 1 and 2.
                uRange = ws.Range[SYVELIO.Excel.ZellenName(1, SpFasertypLinks), SYVELIO.Excel.ZellenName(2, SpVonKlDienst)];
                uRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlMedium, Excel.XlColorIndex.xlColorIndexAutomatic);
                uRange = ws.Range[SYVELIO.Excel.ZellenName(1, SpVonKlFunkt), SYVELIO.Excel.ZellenName(2, SpBrNrEndeNummer)];
                uRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlMedium, Excel.XlColorIndex.xlColorIndexAutomatic);
                uRange = ws.Range[SYVELIO.Excel.ZellenName(1, SpBrNrEndeAnschl), SYVELIO.Excel.ZellenName(2, SpBrNrEndeDienst)];
                uRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlMedium, Excel.XlColorIndex.xlColorIndexAutomatic);

                // Six blank rows are inserted at the top, which moves the header rows to 7 and 8,
                // the separator to 9 and the data to row 10; rows 1 to 6 then take the title
                // block.
                uRange = ws.Rows[1];
                uRange.Insert(Excel.XlInsertShiftDirection.xlShiftDown);
                uRange.Insert(Excel.XlInsertShiftDirection.xlShiftDown);
                uRange.Insert(Excel.XlInsertShiftDirection.xlShiftDown);
                uRange.Insert(Excel.XlInsertShiftDirection.xlShiftDown);
                uRange.Insert(Excel.XlInsertShiftDirection.xlShiftDown);
                uRange.Insert(Excel.XlInsertShiftDirection.xlShiftDown);

                // Title block layout. Row 1 holds the title, merged across all columns. Rows 2 to
                // 5 hold labels in column 1, with the knot, location, name and type values merged
                // from column 2 to the third-last column. The last two columns hold "Stand vom:"
                // with today's date and "Ersteller:" with an empty bordered cell. For example,
                // with 11 used columns the values span B to I, the labels sit in J and the date is
                // in K.
                uRange = ws.Range[SYVELIO.Excel.ZellenName(1, 1), Type.Missing];
                uRange.Value2 = "Übersicht Klemmleiste";
                uRange = ws.Range[SYVELIO.Excel.ZellenName(1, 1), SYVELIO.Excel.ZellenName(1, ws.UsedRange.Columns.Count)];
                uRange.Merge();
                uRange.Cells.Font.Name = "Arial";
                uRange.Font.Bold = true;
                uRange.Cells.Font.Size = 14;

                uRange = ws.Range[SYVELIO.Excel.ZellenName(2, 1), Type.Missing];
                uRange.Value2 = "Knoten:";
                uRange = ws.Range[SYVELIO.Excel.ZellenName(3, 1), Type.Missing];
                uRange.Value2 = "Ort:";
                uRange = ws.Range[SYVELIO.Excel.ZellenName(4, 1), Type.Missing];
                uRange.Value2 = "Name:";
                uRange = ws.Range[SYVELIO.Excel.ZellenName(5, 1), Type.Missing];
                uRange.Value2 = "Typ:";
                uRange = ws.Range[SYVELIO.Excel.ZellenName(2, 1), SYVELIO.Excel.ZellenName(5, 1)];
                uRange.Cells.Font.Name = "Arial";
                uRange.Font.Bold = true;
                uRange.Cells.Font.Size = 12;
                uRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
                uRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, Excel.XlColorIndex.xlColorIndexAutomatic);

                uRange = ws.Range[SYVELIO.Excel.ZellenName(2, 2), Type.Missing];
                uRange.Value2 = SpaltenNameKnoten;
                uRange = ws.Range[SYVELIO.Excel.ZellenName(2, 2), SYVELIO.Excel.ZellenName(2, ws.UsedRange.Columns.Count - 2)];
                uRange.Merge();
                uRange.Cells.Font.Name = "Arial";
                uRange.Cells.Font.Size = 11;
                uRange.NumberFormat = "@";
                uRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, Excel.XlColorIndex.xlColorIndexAutomatic);

                uRange = ws.Range[SYVELIO.Excel.ZellenName(3, 2), Type.Missing];
                uRange.Value2 = SpaltenNameOrt;
                uRange = ws.Range[SYVELIO.Excel.ZellenName(3, 2), SYVELIO.Excel.ZellenName(3, ws.UsedRange.Columns.Count - 2)];
                uRange.Merge();
                uRange.Cells.Font.Name = "Arial";
                uRange.Cells.Font.Size = 11;
                uRange.NumberFormat = "@";
                uRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, Excel.XlColorIndex.xlColorIndexAutomatic);

                uRange = ws.Range[SYVELIO.Excel.ZellenName(4, 2), Type.Missing];
                uRange.Value2 = SpaltenNameName;
                uRange = ws.Range[SYVELIO.Excel.ZellenName(4, 2), SYVELIO.Excel.ZellenName(4, ws.UsedRange.Columns.Count - 2)];
                uRange.Merge();
                uRange.Cells.Font.Name = "Arial";
                uRange.Cells.Font.Size = 11;
                uRange.NumberFormat = "@";
                uRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, Excel.XlColorIndex.xlColorIndexAutomatic);

                uRange = ws.Range[SYVELIO.Excel.ZellenName(5, 2), Type.Missing];
                uRange.Value2 = SpaltenNameTyp;
                uRange = ws.Range[SYVELIO.Excel.ZellenName(5, 2), SYVELIO.Excel.ZellenName(5, ws.UsedRange.Columns.Count - 2)];
                uRange.Merge();
                uRange.Cells.Font.Name = "Arial";
                uRange.Cells.Font.Size = 11;
                uRange.NumberFormat = "@";
                uRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, Excel.XlColorIndex.xlColorIndexAutomatic);

                uRange = ws.Range[SYVELIO.Excel.ZellenName(2, ws.UsedRange.Columns.Count - 1), Type.Missing];
                uRange.Value2 = "Stand vom:";
                uRange = ws.Range[SYVELIO.Excel.ZellenName(2, ws.UsedRange.Columns.Count - 1), SYVELIO.Excel.ZellenName(2, ws.UsedRange.Columns.Count - 1)];
                uRange.Cells.Font.Name = "Arial";
                uRange.Font.Bold = true;
                uRange.Cells.Font.Size = 11;
                uRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
                uRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, Excel.XlColorIndex.xlColorIndexAutomatic);

                uRange = ws.Range[SYVELIO.Excel.ZellenName(3, ws.UsedRange.Columns.Count - 1), Type.Missing];
                uRange.Value2 = "Ersteller:";
                uRange = ws.Range[SYVELIO.Excel.ZellenName(3, ws.UsedRange.Columns.Count - 1), SYVELIO.Excel.ZellenName(3, ws.UsedRange.Columns.Count - 1)];
                uRange.Cells.Font.Name = "Arial";
                uRange.Font.Bold = true;
                uRange.Cells.Font.Size = 11;
                uRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
                uRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, Excel.XlColorIndex.xlColorIndexAutomatic);

                uRange = ws.Range[SYVELIO.Excel.ZellenName(2, ws.UsedRange.Columns.Count), Type.Missing];
                uRange.Value2 = DateTime.Now.ToShortDateString();
                uRange = ws.Range[SYVELIO.Excel.ZellenName(2, ws.UsedRange.Columns.Count), SYVELIO.Excel.ZellenName(2, ws.UsedRange.Columns.Count)];
                uRange.Cells.Font.Name = "Arial";
                uRange.Cells.Font.Size = 11;
                uRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, Excel.XlColorIndex.xlColorIndexAutomatic);

                uRange = ws.Range[SYVELIO.Excel.ZellenName(3, ws.UsedRange.Columns.Count), SYVELIO.Excel.ZellenName(3, ws.UsedRange.Columns.Count)];
                uRange.Cells.Font.Name = "Arial";
                uRange.Cells.Font.Size = 11;
                uRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, Excel.XlColorIndex.xlColorIndexAutomatic);

                // Row 6 is merged across the full width as an empty spacer above the header rows.
                uRange = ws.Range[SYVELIO.Excel.ZellenName(6, 1), SYVELIO.Excel.ZellenName(6, ws.UsedRange.Columns.Count)];
                uRange.Merge();

                // The header and footer use Excel page codes: &P and &N for page number and page
                // count, and &D for the print date. Turning Zoom off with FitToPagesWide set to 1
                // scales the sheet to one page width.
                ws.PageSetup.CenterHeader = SpaltenNameKnoten;
                ws.PageSetup.CenterFooter = "Seite &P von &N";
                ws.PageSetup.RightHeader = "&D";
                ws.PageSetup.Zoom = false;
                ws.PageSetup.FitToPagesWide = 1;

                // Orientation comes from the terminal-strip parameter, or from the general export
                // parameter when that one is empty; "1" means portrait, and any other value means
                // landscape.
                string orient = "";
                m_FormHaupt.GibParAllg("Excel-Export > Klemmleisten > Orientierung", ref orient);
                if (String.IsNullOrEmpty(orient.Trim()))
                {
                    m_FormHaupt.GibParAllg("Excel-Export > Orientierung", ref orient);
                }
                if(orient.ToUpper().Trim() == "1")
                {
                    ws.PageSetup.Orientation = Excel.XlPageOrientation.xlPortrait;
                }
                else
                {
                    ws.PageSetup.Orientation = Excel.XlPageOrientation.xlLandscape;
                }

                // Paper size uses the same fallback. A3, A4, A5, B4 and B5 are recognised
                // case-insensitively, and anything else gives A4.
                string pagesz = "";
                m_FormHaupt.GibParAllg("Excel-Export > Klemmleisten > Papiergröße", ref pagesz);
                if (String.IsNullOrEmpty(pagesz.Trim()))
                {
                    m_FormHaupt.GibParAllg("Excel-Export > Papiergröße", ref pagesz);
                }
                if (pagesz.ToUpper().Trim() == "A3")
                {
                    ws.PageSetup.PaperSize = Excel.XlPaperSize.xlPaperA3;
                }
                else if (pagesz.ToUpper().Trim() == "A4")
                {
                    ws.PageSetup.PaperSize = Excel.XlPaperSize.xlPaperA4;
                }
                else if (pagesz.ToUpper().Trim() == "A5")
                {
                    ws.PageSetup.PaperSize = Excel.XlPaperSize.xlPaperA5;
                }
                else if (pagesz.ToUpper().Trim() == "B4")
                {
                    ws.PageSetup.PaperSize = Excel.XlPaperSize.xlPaperB4;
                }
                else if (pagesz.ToUpper().Trim() == "B5")
                {
                    ws.PageSetup.PaperSize = Excel.XlPaperSize.xlPaperB5;
                }
                else
                {
                    ws.PageSetup.PaperSize = Excel.XlPaperSize.xlPaperA4;
                }

                // From row 8, the column-label row, down to the last row, these columns are
                // centred both ways.
                uRange = ws.Range[SYVELIO.Excel.ZellenName(8, SpVonKlAder), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, SpVonKlAder)];
                uRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                uRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
                uRange = ws.Range[SYVELIO.Excel.ZellenName(8, SpVonKlLeiste), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, SpVonKlLeiste)];
                uRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                uRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
                uRange = ws.Range[SYVELIO.Excel.ZellenName(8, SpVonKlNummer), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, SpVonKlNummer)];
                uRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                uRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
                uRange = ws.Range[SYVELIO.Excel.ZellenName(8, SpNrKlemme), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, SpNrKlemme)];
                uRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                uRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
                uRange = ws.Range[SYVELIO.Excel.ZellenName(8, SpBrNrEndeNummer), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, SpBrNrEndeNummer)];
                uRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                uRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
                uRange = ws.Range[SYVELIO.Excel.ZellenName(8, SpBrNrEndeAnschl), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, SpBrNrEndeAnschl)];
                uRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                uRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
                uRange = ws.Range[SYVELIO.Excel.ZellenName(8, SpBrNrEndeDienst), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, SpBrNrEndeDienst)];
                uRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                uRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;


                // Column widths are fitted after all texts are written; merged cells do not count
                // towards AutoFit.
                uRange = ws.UsedRange;
                uRange.Columns.AutoFit();

                uRange = ws.Range[SYVELIO.Excel.ZellenName(3, ws.UsedRange.Columns.Count), SYVELIO.Excel.ZellenName(3, ws.UsedRange.Columns.Count)];
                uRange.Activate();

                // Only in this case is Excel left running at the end, with the workbook visible
                // for the user.
                if (fgDateiOeffnen && !m_fgDokuImport)
                {
                    oExcelApplication.Visible = true;
                    oExcelApplication.ActiveWindow.WindowState = Excel.XlWindowState.xlMinimized;
                    oExcelApplication.ActiveWindow.WindowState = Excel.XlWindowState.xlMaximized;
                }
                else
                {
                    oExcelApplication.Visible = false;
                }

                // Deletes any file with the intermediate file's name and an xls extension before
                // saving; errors are ignored.
                String GueltigeExcelDatei = Path.ChangeExtension(accessExporter.AusExcelPfad, "xls");
                try
                {
                    File.Delete(GueltigeExcelDatei);
                }
                catch (Exception)
                {
                }
                FileInfo FIXMLDatei = new FileInfo(accessExporter.AusExcelPfad);
                // The export-folder copy is written only when the resolved folder is non-blank and
                // exists.
                bool fgExportOrdnerVorhanden = false;
                if (!string.IsNullOrWhiteSpace(m_ExcelPfadNeu) && System.IO.Directory.Exists(m_ExcelPfadNeu))
                {
                    fgExportOrdnerVorhanden = true;
                }

                string FDPfad = "";
                string SFRTxlsPfad = "";
                String FDPfad_PDF = "";

                bool fgExportierung = true;

                // Export-folder file name: the timestamp as year-month-day_hour-minute-second,
                // then fixed tags and the knot and name values.
                string xls1 = "{2}-{3:00}-{4:00}_{5:00}-{6:00}-{7:00}_(UDV_Export)_(Klemmleiste)_({0})_({1}))";

                string Zuname = String.Format(xls1, SpaltenNameKnoten, SpaltenNameName, DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                // Document-folder base name: a new GUID, a fixed tag, then the knot and name,
                // lower-cased, with spaces removed and ß, ä, ü and ö spelled out. For example, the
                // knot "Haupt Büro" becomes "hauptbuero". Lower-casing comes first, so upper-case
                // umlauts are spelled out as well. The Excel copy and the PDF share this base
                // name.
                string zussfasert = String.Format("{0}_klemmleistenuebersicht_{1}_{2}", Guid.NewGuid().ToString(), SpaltenNameKnoten.ToLower().Replace(" ", "").Replace("ß", "ss").Replace("ä", "ae").Replace("ü", "ue").Replace("ö", "oe"), SpaltenNameName.ToLower().Replace(" ", "").Replace("ß", "ss").Replace("ä", "ae").Replace("ü", "ue").Replace("ö", "oe"));
                string fgS = "";
                string EXceltype2 = "";

                if (m_fgDokuImport)
                {
                    // The PDF is written only with document import on, and always into the
                    // document folder.
                    FDPfad_PDF = Path.Combine(m_DokuVwgOrdner, zussfasert + ".pdf");
                }

                #region xlsx Excel 2007 xml
                // The xlsx and xls branches differ only in the extension and in the format passed
                // to SaveAs: an Open XML workbook here, xlExcel5 below.
                if (m_ExcelType == "xlsx")
                {
                    EXceltype2 = ".xlsx";
                    if (fgExportOrdnerVorhanden)
                    {
                        FDPfad = Path.Combine(m_ExcelPfadNeu, Zuname + fgS + EXceltype2);
                    }
                    if (m_fgDokuImport)
                    {

                        SFRTxlsPfad = Path.Combine(m_DokuVwgOrdner, zussfasert + EXceltype2);
                    }

                    // Name clashes in the export folder are resolved with a numeric suffix, but
                    // only when document import is off. If the base name exists, _01 is tried,
                    // then _02 and so on; for example, with the base name and _01 both taken, _02
                    // is used.
                    if (!m_fgDokuImport)
                    {
                        if (fgExportOrdnerVorhanden)
                        {
                            int n = 1;
                            while (File.Exists(FDPfad))
                            {
                                fgS = String.Format("_{0}", n.ToString("00"));
                                FDPfad = Path.Combine(m_ExcelPfadNeu, Zuname + fgS + EXceltype2);
                                n++;
                            }
                        }
                    }
                    // Saves in this order: the export-folder copy, then the document-folder Excel
                    // copy and the PDF, as the formats allow. Each SaveAs makes the new path the
                    // workbook's file, and later copies are written from the same content. A
                    // failure in any step logs an entry, sets both error flags and skips the
                    // remaining steps; copies already written stay where they are.
                    try
                    {
                        if (fgExportOrdnerVorhanden)
                        {
                            wb.SaveAs(FDPfad, Excel.XlFileFormat.xlOpenXMLWorkbook, Type.Missing, Type.Missing, false, false, Excel.XlSaveAsAccessMode.xlNoChange, Excel.XlSaveConflictResolution.xlUserResolution, true);
                        }
                        if (m_fgDokuImport)
                        {
                            if (m_fgExcel)
                            {
                                wb.SaveAs(SFRTxlsPfad, Excel.XlFileFormat.xlOpenXMLWorkbook, Type.Missing, Type.Missing, false, false, Excel.XlSaveAsAccessMode.xlNoChange, Excel.XlSaveConflictResolution.xlUserResolution, true);
                            }
                            if (m_fgPDF)
                            {
                                wb.ExportAsFixedFormat(Microsoft.Office.Interop.Excel.XlFixedFormatType.xlTypePDF, FDPfad_PDF);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Datei konnte nicht temporär gespeichert werden. Dies könnte daran liegen, dass eine Datei mit gleichem Namen existiert, die nicht überschrieben werden kann!"));
                        }
                        m_fgFehlerVorhanden = true;
                        fgExportierung = false;
                    }
                }
                #endregion
                #region xls Excel 2003 xml
                else
                {
                    // Same steps as the xlsx branch, with the xls extension and the xlExcel5
                    // format.
                    EXceltype2 = ".xls";
                    if (fgExportOrdnerVorhanden)
                    {
                        FDPfad = Path.Combine(m_ExcelPfadNeu, Zuname + fgS + EXceltype2);
                    }
                    if (m_fgDokuImport)
                    {
                        SFRTxlsPfad = Path.Combine(m_DokuVwgOrdner, zussfasert + EXceltype2);
                    }

                    if (!m_fgDokuImport)
                    {
                        if (fgExportOrdnerVorhanden)
                        {
                            int n = 1;
                            while (File.Exists(FDPfad))
                            {
                                fgS = String.Format("_{0}", n.ToString("00"));
                                FDPfad = Path.Combine(m_ExcelPfadNeu, Zuname + fgS + EXceltype2);
                                n++;
                            }
                        }
                    }
                    try
                    {
                        if (fgExportOrdnerVorhanden)
                        {
                            wb.SaveAs(FDPfad, Excel.XlFileFormat.xlExcel5);
                        }
                        if (m_fgDokuImport)
                        {
                            if (m_fgExcel)
                            {
                                wb.SaveAs(SFRTxlsPfad, Excel.XlFileFormat.xlExcel5);
                            }
                            if (m_fgPDF)
                            {
                                wb.ExportAsFixedFormat(Microsoft.Office.Interop.Excel.XlFixedFormatType.xlTypePDF, FDPfad_PDF);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Datei konnte nicht temporär gespeichert werden. Dies könnte daran liegen, dass eine Datei mit gleichem Namen existiert, die nicht überschrieben werden kann!"));
                        }
                        m_fgFehlerVorhanden = true;
                        fgExportierung = false;
                    }
                }
                #endregion

                // The intermediate file is deleted whether or not saving succeeded; a failure to
                // delete is only logged as a warning.
                try
                {
                    File.Delete(accessExporter.AusExcelPfad);
                }
                catch (Exception ex)
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("        \t  XML konnte nicht geloescht werden werden! Pfad: {0}", accessExporter.AusExcelPfad));
                    }
                }

                // Registration runs only when every save succeeded. If it fails, the Excel copy in
                // the document folder is deleted again; a PDF written there is left in place.
                if (fgExportierung)
                {
                    if (m_fgDokuImport)
                    {
                        if (!this.InDokuVwgUebertragen(zussfasert + EXceltype2, zussfasert + ".pdf", Id, Bezeichnerpfad))
                        {
                            m_fgFehlerVorhanden = true;
                            try
                            {
                                File.Delete(SFRTxlsPfad);
                            }
                            catch (Exception ex)
                            {
                                if (m_Log != null)
                                {
                                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Datei konnte nicht geloescht werden werden! Pfad: {0}", SFRTxlsPfad));
                                }
                            }
                        }
                    }
                }

                // Unless the workbook stays open for the user, Excel is shut down: the worksheet's
                // COM reference count is released down to zero, then the workbook is closed and
                // the application quit.
                if (!fgDateiOeffnen || m_fgDokuImport)
                {
                    try
                    {
                        while (Marshal.ReleaseComObject(ws) != 0)
                        {
                        }
                        ws = null;
                        System.GC.Collect();
                        System.GC.WaitForPendingFinalizers();
                    }
                    catch
                    {
                    }
                    wb.Close(Type.Missing, Type.Missing, Type.Missing);
                    oExcelApplication.Quit();
                    System.GC.Collect();
                }
            
            // This is also reached when saving or registration failed; those failures are reported
            // only through m_fgFehlerVorhanden.
            return true;
        }
        /// <summary>
        /// Records the new files in T_Dokumente for one record. It can first delete the rows of
        /// earlier automatic exports, then inserts one row per enabled format under the full
        /// identifier path, plus further rows under shorter paths when m_WeitereStufen is set. File
        /// names are stored without a folder; they are relative to m_DokuVwgOrdner, which is also
        /// where old files are deleted.
        /// </summary>
        private bool InDokuVwgUebertragen(string Dateiname, string DateinamePDF, string Id, string Bezeichnerpfad)
        {
            string TabId = this.m_FormHaupt.m_TabellenInfo.Id;
            // Bezeichnung carries the date as dd.MM.yyyy, while ErstelltAm stores only the date
            // part through AccessSQLAusDateTime.
            string Bezeichnung = String.Format("Klemmleistenübersicht vom {0}", DateTime.Now.ToString("dd.MM.yyyy"));
            string SuchbareBemerkung = "Automatisch erzeugte Klemmleistenübersicht";
            List<string> SQLs = new List<string>();
            List<string> AlteDateien = null;
            // Unless old exports are kept, the rows of earlier files of this record are deleted in
            // the same transaction as the new inserts, and the files once it has run. The rows
            // are matched by record id, table id and the fixed remark text.
            if (!m_fgDateienBehalten)
            {
                AlteDateien = this.HoleDateinamen(Id, TabId, SuchbareBemerkung);
                SQLs.Add(string.Format("DELETE FROM T_Dokumente WHERE UDVSchluesselWert = '{0}' AND UDVTabId = '{1}' AND Bemerkung = '{2}'", SQLWert(Id), SQLWert(TabId), SQLWert(SuchbareBemerkung)));
            }
            // Rows for the full identifier path leave Ordner unset. Each enabled format gets one
            // row, and the Excel and PDF rows share all other values.
            if(m_fgExcel)
            {
                SQLs.Add(
                    string.Format("INSERT INTO T_Dokumente (Bezeichnung,DateiName,UDVSchluesselFeld,UDVSchluesselWert,UDVTabId,UDVBezeichnerPfad,Bemerkung,ErstelltAm) VALUES ('{0}','{1}','ID_GUID', '{2}','{3}','{4}','{5}',{6})", SQLWert(Bezeichnung),
                    SQLWert(Dateiname), SQLWert(Id), SQLWert(TabId), SQLWert(Bezeichnerpfad), SQLWert(SuchbareBemerkung), this.AccessSQLAusDateTime(DateTime.Now)));
            }
            if(m_fgPDF)
            {
                SQLs.Add(
                    string.Format("INSERT INTO T_Dokumente (Bezeichnung,DateiName,UDVSchluesselFeld,UDVSchluesselWert,UDVTabId,UDVBezeichnerPfad,Bemerkung,ErstelltAm) VALUES ('{0}','{1}','ID_GUID', '{2}','{3}','{4}','{5}',{6})", SQLWert(Bezeichnung),
                    SQLWert(DateinamePDF), SQLWert(Id), SQLWert(TabId), SQLWert(Bezeichnerpfad), SQLWert(SuchbareBemerkung), this.AccessSQLAusDateTime(DateTime.Now)));
            }

            // Extra rows register the same files under ancestors of the identifier path, with the
            // cut-off levels stored as a folder path. The path is split at '>', and folder parts
            // lose '[', ':' and ']'. For example, "A>B>C>D" with one further level starts at index
            // 4-1-1 = 2 and writes Ordner "D" under "A>B>C"; two levels also write Ordner "C\D"
            // under "A>B" first. A level count beyond the depth starts at index 0, so Ordner
            // "B\C\D" goes under "A". A path without '>' gets no extra rows.
            if(this.m_WeitereStufen > 0)
            {
                string[] bezptade = Bezeichnerpfad.Split('>');
                if(bezptade.Length > 1)
                {
                    int stufeselebst = bezptade.Length - 1 - this.m_WeitereStufen;
                    if (stufeselebst < 0)
                        stufeselebst = 0;
                    // Each pass writes one cut-off and then moves it one level deeper. bpfad keeps
                    // the parts as split, including any spaces around '>', and is trimmed only at
                    // its ends, while each folder part is trimmed on its own.
                    do
                    {
                        string ordner = "";
                        string bpfad = "";
                        for (int i = stufeselebst; i < bezptade.Length; i++)
                        {
                            if(i != stufeselebst)
                            {
                                if(string.IsNullOrWhiteSpace(ordner))
                                {
                                    ordner += bezptade[i].Replace("[", "").Replace(":", "").Replace("]", "").Trim();
                                }
                                else
                                {
                                    ordner = ordner + @"\" + bezptade[i].Replace("[", "").Replace(":", "").Replace("]", "").Trim();
                                }
                            }
                        }
                        for (int i = 0; i <= stufeselebst; i++)
                        {
                            if (string.IsNullOrWhiteSpace(bpfad))
                            {
                                bpfad += bezptade[i];
                            }
                            else
                            {
                                bpfad = bpfad + @">" + bezptade[i];
                            }
                        }
                        ordner = ordner.Trim();
                        bpfad = bpfad.Trim();
                        if (m_fgExcel)
                        {
                            SQLs.Add(
                                string.Format("INSERT INTO T_Dokumente (Ordner,Bezeichnung,DateiName,UDVSchluesselFeld,UDVSchluesselWert,UDVTabId,UDVBezeichnerPfad,Bemerkung,ErstelltAm) VALUES ('{0}','{1}','{2}','ID_GUID', '{3}','{4}','{5}','{6}',{7})", SQLWert(ordner), SQLWert(Bezeichnung),
                                SQLWert(Dateiname), SQLWert(Id), SQLWert(TabId), SQLWert(bpfad), SQLWert(SuchbareBemerkung), this.AccessSQLAusDateTime(DateTime.Now)));
                        }
                        if(m_fgPDF)
                        {
                            SQLs.Add(
                                string.Format("INSERT INTO T_Dokumente (Ordner,Bezeichnung,DateiName,UDVSchluesselFeld,UDVSchluesselWert,UDVTabId,UDVBezeichnerPfad,Bemerkung,ErstelltAm) VALUES ('{0}','{1}','{2}','ID_GUID', '{3}','{4}','{5}','{6}',{7})", SQLWert(ordner), SQLWert(Bezeichnung),
                                SQLWert(DateinamePDF), SQLWert(Id), SQLWert(TabId), SQLWert(bpfad), SQLWert(SuchbareBemerkung), this.AccessSQLAusDateTime(DateTime.Now)));
                        }

                        stufeselebst++;
                    } while (stufeselebst < bezptade.Length - 1);
                }
            }

            // All statements run in one transaction. If any one fails, the DELETE and all inserts
            // are rolled back, and the old files stay on disk.
            if (!DokuDBSQLsAusfuehren(SQLs))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Bericht konnte nicht in DokuVwg eingetragen werden!"));
                }
                return false;
            }
            // A failed deletion is logged and the remaining files are still tried. When
            // HoleDateinamen returned null, no file is deleted even though the DELETE statement
            // has run.
            if (AlteDateien != null)
            {
                foreach (string d in AlteDateien)
                {
                    try
                    {
                        File.Delete(Path.Combine(m_DokuVwgOrdner, d));
                    }
                    catch (Exception ex)
                    {
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Alte Dateien konnten nicht vollständig gelöscht werden!"));
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Lists the trimmed DateiName values of the matching rows. Returns null when the query
        /// fails and an empty list when nothing matches; the reader is closed on every path.
        /// </summary>
        private List<string> HoleDateinamen(string Id, string TabId, string Bemerkung)
        {
            List<string> _uDateinamen = new List<string>();
            string SQL = string.Format("SELECT DateiName FROM T_Dokumente WHERE UDVSchluesselWert = '{0}' AND UDVTabId = '{1}' AND Bemerkung = '{2}'", SQLWert(Id), SQLWert(TabId), SQLWert(Bemerkung));
            if (!m_DBDoku.SQLAbfrage(SQL))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Daten einlesen fehlgeschlagen! SQL: " + SQL));
                }
                if (m_DBDoku.Reader != null)
                {
                    m_DBDoku.Reader.Close();
                }
                return null;
            }
            if (!m_DBDoku.Reader.HasRows)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Keine Dateien zum Löschen vorhanden."));
                }
                if (m_DBDoku.Reader != null)
                {
                    m_DBDoku.Reader.Close();
                }
                return _uDateinamen;
            }
            while (m_DBDoku.Reader.Read())
            {
                _uDateinamen.Add(m_DBDoku.Reader["DateiName"].ToString().Trim());
            }
            if (m_DBDoku.Reader != null)
            {
                m_DBDoku.Reader.Close();
            }
            return _uDateinamen;
        }
        /// <summary>
        /// Runs the statements in order inside one transaction. The first failing statement is
        /// logged, the transaction is aborted and the remaining statements are not run. An empty
        /// list just opens and ends a transaction.
        /// </summary>
        private bool DokuDBSQLsAusfuehren(List<string> SQLs)
        {
            m_DBDoku.TransaktionBeginnen();
            foreach (string SQL in SQLs)
            {
                if (!m_DBDoku.SQLAktion(SQL))
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Bericht konnte nicht in die DokuVwg geschrieben werden! SQL:\r\n\r\n" + SQL + "\r\n");
                    }
                    m_DBDoku.TransaktionAbbrechen();
                    return false;
                }
            }
            m_DBDoku.TransaktionBeenden();
            return true;
        }
        /// <summary>
        /// Formats a date as an Access CDATE literal holding the year-month-day part only, with the
        /// time dropped; DateTime.MinValue becomes NULL.
        /// </summary>
        private string AccessSQLAusDateTime(DateTime dt)
        {
            if (dt != DateTime.MinValue)
            {
                return "CDATE('" + dt.ToString("yyyy-MM-dd") + "')";
            }
            return "NULL";
        }
        /// <summary>
        /// Escapes a value for a single-quoted SQL literal by doubling its single quotes; for
        /// example, Knoten 'A' becomes Knoten ''A''. A null value becomes an empty string. Callers
        /// add the surrounding quotes themselves.
        /// </summary>
        private string SQLWert(string Wert)
        {
            if (Wert == null)
            {
                return "";
            }
            return Wert.Replace("'", "''");
        }
        /// <summary>
        /// Reads the document database path and the document folder, makes them absolute and opens
        /// the connection; this must succeed before HoleDateinamen or DokuDBSQLsAusfuehren can run.
        /// A path counts as absolute when it starts with a backslash or contains a colon anywhere,
        /// so a drive path or a UNC path is kept as is. A path such as "Doku\d.mdb" is combined
        /// with the folder of cvUDV.mdb.
        /// </summary>
        private bool DokuDBVerbindungHerstellen()
        {
            if (!m_FormHaupt.GibParAllg("DokuVwg > MdbPfad", ref m_DokuVwgMdb))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Parameter ermitteln fehlgeschlagen! Parameter: {0}", "DokuVwg > MdbPfad"));
                }
                return false;
            }
            if (!m_FormHaupt.GibParAllg("DokuVwg > OrdnerDokumente", ref m_DokuVwgOrdner))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Parameter ermitteln fehlgeschlagen! Parameter: {0}", "DokuVwg > OrdnerDokumente"));
                }
                return false;
            }
            // The folder is resolved only when the database path is set; an empty database path
            // ends here with false.
            if (m_DokuVwgMdb != "")
            {
                if (!System.Text.RegularExpressions.Regex.IsMatch(m_DokuVwgMdb, @"^\\|:"))
                {
                    m_DokuVwgMdb = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), m_DokuVwgMdb));
                }
                if (!System.Text.RegularExpressions.Regex.IsMatch(m_DokuVwgOrdner, @"^\\|:"))
                {
                    m_DokuVwgOrdner = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), m_DokuVwgOrdner));
                }
            }
            else
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Pfad zur Dokumenten-DB ermitteln fehlgeschlagen!"));
                }
                return false;
            }
            // The first attempt connects without a password; only if that fails is the password
            // from the application settings tried.
            m_DBDoku = new DB();
            m_DBDoku.FehlerMeldungAusgeben = false;
            string MDBVerbindung = string.Format("{0};Data Source={1};Persist Security Info=False", m_JetProvider, m_DokuVwgMdb);
            if (!m_DBDoku.Verbinden(MDBVerbindung))
            {
                string Passwort = GibMdbPasswort();
                MDBVerbindung = string.Format("{0};Data Source={1};Jet OLEDB:Database Password={2}", m_JetProvider, m_DokuVwgMdb, Passwort);
                if (!m_DBDoku.Verbinden(MDBVerbindung))
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Verbindung zur Dokumenten-DB fehlgeschlagen! Pfad: {0}", m_DokuVwgMdb));
                    }
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Reads "PasswortParameterMdb" from the configuration file of the executing assembly and
        /// returns it decrypted by the TripleDes helper.
        /// </summary>
        private string GibMdbPasswort()
        {
            System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Reflection.Assembly.GetExecutingAssembly().Location);
            return StringVerschluesselung.TripleDes.Decrypt(config.AppSettings.Settings["PasswortParameterMdb"].Value);
        }

        /// <summary>
        /// Closes the document database if one was opened, then closes the log.
        /// </summary>
        private void VerbindungenSchliessen()
        {
            if (m_DBDoku != null)
            {
                m_DBDoku.Schliessen();
            }
            if (this.m_Log != null)
            {
                m_Log.Schliessen();
            }
        }

        /// <summary>
        /// Closes the log and, if errors occurred, opens it in Notepad; m_fgLogAngezeigt limits
        /// this to once per instance.
        /// </summary>
        private void OeffneLog()
        {
            if (this.m_Log != null)
            {
                this.m_Log.Schliessen();
                if (this.m_fgZeigeLog && !this.m_fgLogAngezeigt)
                {
                    this.m_fgLogAngezeigt = true;
                    Process.Start("notepad.exe", this.m_Log.m_LogDateiPfad);
                }
            }
        }
    }
}
