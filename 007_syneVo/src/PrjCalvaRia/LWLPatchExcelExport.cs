/*
 * Builds a formatted patch-panel overview workbook for each selected or caller-supplied record,
 * and can also file the result as a workbook, a PDF or both in a separate document database.
 * Ausfuehren reads its switches from general parameters and takes the record ids from the caller's
 * m_Ids list or from the selected rows of the main grid. It opens the document database when an
 * import is wanted, then calls Export once per id while advancing the status-bar progress bar.
 * Export runs the configured SQL through SYVELIO.ExcelXMLSchreiben, reopens that file in Excel,
 * reshapes and styles the sheet and saves it; for an import it hands the stored file names to
 * InDokuVwgUebertragen, which writes T_Dokumente rows in one transaction. Failed exports, saves
 * and database steps set m_fgFehlerVorhanden, which makes Ausfuehren return false and open the log
 * in Notepad at the end.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SYVELIO;
using Excel = Microsoft.Office.Interop.Excel;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace PrjCalvaRia
{
    /// <summary>
    /// Holds all settings and intermediate state for one export run. The merge and import switches
    /// start false in the constructor, and Ausfuehren only ever switches them on.
    /// </summary>
    public class LWLPatchExcelExport
    {
        //Class for gathering and passing data
        public class ExportObjekt
        {
            /// <summary>
            /// Key value of the record. Export substitutes it for ^MutterId in the configured SQL,
            /// and InDokuVwgUebertragen stores it as UDVSchluesselWert.
            /// </summary>
            public string m_Id;
            /// <summary>
            /// Path of names separated by '&gt;'. It is read only when the document import is on;
            /// it is then stored as UDVBezeichnerPfad and split to build the extra ancestor-level
            /// entries.
            /// </summary>
            public string m_BezeichnerPfad;
        }


        SYVELIO.Log m_Log;
        string m_LogDatei;
        bool m_fgZeigeLog;
        bool m_fgLogAngezeigt;
        /// <summary>
        /// Timestamp text fixed once at construction, with each part padded to two digits, so a run
        /// at 9:05:03 ends in _09-05-03. It is used only to name the log file, so every run on this
        /// instance writes to the same log.
        /// </summary>
        string m_Zeitpunkt;
        SYVELIO.DB m_DBDoku;
        string m_JetProvider;
        string m_MDBParaPfad;
        string m_DokuVwgOrdner;
        string m_DokuVwgMdb;
        string m_ProgPfad;
        /// <summary>
        /// Set when an Export call fails, or when a save or document-database step inside Export
        /// fails. It is never cleared; Ausfuehren returns its negation and asks for the log to be
        /// shown.
        /// </summary>
        bool m_fgFehlerVorhanden;
        syneVo.FormHaupt m_FormHaupt;
        string m_SQL;
        /// <summary>
        /// Either "xls" or "xlsx", chosen once in the constructor from the registered Excel
        /// version. It decides the save format and the file extension in Export.
        /// </summary>
        string m_ExcelType;
        string m_ExcelPfadNeu;
        /// <summary>
        /// Row and column rectangles collected per sheet in Export. m_Rahmen gets a thick outline,
        /// and each of the other five lists is merged group by group. All of them are recreated for
        /// every Export call.
        /// </summary>
        List<Rangekoordinaten> m_Rahmen;
        List<Rangekoordinaten> m_Ziel;
        List<Rangekoordinaten> m_BuendelFarbe;
        List<Rangekoordinaten> m_KabelNr;
        List<Rangekoordinaten> m_AnschlussTyp;
        List<Rangekoordinaten> m_Dienst;
        /// <summary>
        /// Column-merge switches from the general parameters. Each one makes Export merge runs of
        /// equal values in one column.
        /// </summary>
        bool m_fgZiel;
        bool m_fgBuendelFarbe;
        bool m_fgKabelNr;
        bool m_fgAnschlussTyp;
        bool m_fgDienst;
        bool m_fgBemerkungen;
        /// <summary>
        /// When on, each export is also filed in the document database and folder, and
        /// GibExportPfad no longer falls back to the desktop.
        /// </summary>
        bool m_fgDokuImport;
        /// <summary>
        /// True while the ids came from the caller through m_Ids. Ausfuehren clears it when it
        /// collects the ids from the grid selection. It also decides whether the grid is reloaded
        /// and a final message is shown.
        /// </summary>
        bool m_fgExtern;
        bool m_fgDateienBehalten;
        /// <summary>
        /// Output formats for the document-database copy only. The export-folder copy is saved as a
        /// workbook whenever that folder exists.
        /// </summary>
        bool m_fgExcel;
        bool m_fgPDF;
        int m_WeitereStufen; //Stufe über der Zielstufe, die in der DokuVwg aufgeführt wird

        //List for access from outside
        public List<ExportObjekt> m_Ids;

        /// <summary>
        /// The constructor only prepares state: the log, the parameter database path, the Excel
        /// file type and the default switches. Nothing is read from the general parameters until
        /// Ausfuehren runs.
        /// </summary>
        public LWLPatchExcelExport(syneVo.FormHaupt FormHaupt)
        {
            m_FormHaupt = FormHaupt;
            m_Zeitpunkt = string.Format("{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);

            // The log goes to the user's temp folder, named with the timestamp so that separate
            // instances do not share a file.
            m_LogDatei = Path.Combine(System.IO.Path.GetTempPath(), string.Format("LWL_PatchfeldExcelExport_LOG_{0}.log", m_Zeitpunkt));
            m_Log = new SYVELIO.Log(m_LogDatei, SYVELIO.Log.Stufe.Info);
            m_fgZeigeLog = false;
            m_fgLogAngezeigt = false;

            // GibJetOleDbProvider returns its result through an out parameter, which C# requires
            // it to assign, so the literal here is always replaced before use.
            m_JetProvider = "Provider=Microsoft.Jet.OLEDB.4.0";
            SYVELIO.OleDbDienste.GibJetOleDbProvider(out m_JetProvider);

            string CurDir = Directory.GetCurrentDirectory();
            m_ProgPfad = System.Reflection.Assembly.GetExecutingAssembly().Location;
            // When the working directory path already contains cvUDV, the parameter database is
            // expected directly in it; otherwise it is expected in a cvUDV subfolder. Contains is
            // a plain case-sensitive substring test, so any path segment containing cvUDV counts.
            if (CurDir.Contains("cvUDV"))
            {
                m_MDBParaPfad = Path.Combine(Directory.GetCurrentDirectory(), "cvUDV.mdb");
            }
            else
            {
                m_MDBParaPfad = Path.Combine(Directory.GetCurrentDirectory(), "cvUDV", "cvUDV.mdb");
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.MittelDeb, "        \t  MDB Pfad: " + m_MDBParaPfad);
            }

            m_fgFehlerVorhanden = false;

            m_ExcelType = "";

            // ExcelVersionBestimmen sets m_ExcelType itself on success; xls is assumed here only
            // when it reports failure.
            if (!ExcelVersionBestimmen())
            {
                m_ExcelType = "xls";
            }

            m_ExcelPfadNeu = "";

            // All merge and import switches start off. Only matching parameter values in
            // Ausfuehren switch them on later.
            m_fgZiel = false;
            m_fgBuendelFarbe = false;
            m_fgKabelNr = false;
            m_fgAnschlussTyp = false;
            m_fgDienst = false;
            m_fgBemerkungen = false;
            m_fgDokuImport = false;
            m_fgDateienBehalten = false;
            // Both output formats are on by default; Ausfuehren overrides them from the Formate
            // parameter.
            m_fgExcel = true;
            m_fgPDF = true;

            // The public id list starts empty. A caller that fills it before Ausfuehren bypasses
            // the grid selection, which is why m_fgExtern starts true.
            m_Ids = new List<ExportObjekt>();
            m_fgExtern = true;
        }

        //Parameterabfragen
        private string SQL(string MutterId)
        {
            string sql = "";
            // A failed parameter lookup yields an empty statement, which Export rejects with a
            // message naming this parameter.
            if (!m_FormHaupt.GibParAllg("Excel-Export > Patchfelder > SQL", ref sql, false))
            {
                return "";
            }

            // Every occurrence of the placeholder ^MutterId becomes the quoted, escaped id. For
            // example, the id O'X turns ^MutterId into 'O''X'.
            return sql.Replace("^MutterId", "\'" + SqlWert(MutterId) + "\'");
        }

        //Hochkommas für SQL-Texte verdoppeln
        private string SqlWert(string s)
        {
            // A null value becomes an empty string, so the SQL built from it gets an empty quoted
            // literal rather than the text null.
            if (s == null)
            {
                return "";
            }
            // Doubling a single quote is how Access/Jet SQL writes a quote inside a quoted
            // literal.
            return s.Replace("'", "''");
        }

        /// <summary>
        /// Each of these readers starts from an empty string that the parameter lookup may fill,
        /// and returns the raw text; Ausfuehren decides what the text means.
        /// </summary>
        private string GibfgZiel()
        {
            string ret = "";
            m_FormHaupt.GibParAllg("Excel-Export > Patchfelder > Ziel", ref ret, false);
            return ret;
        }

        private string GibfgBuendelFarbe()
        {
            string ret = "";
            m_FormHaupt.GibParAllg("Excel-Export > Patchfelder > Bündelfarbe", ref ret, false);
            return ret;
        }

        private string GibfgKabelNr()
        {
            string ret = "";
            m_FormHaupt.GibParAllg("Excel-Export > Patchfelder > Kabelnummer", ref ret, false);
            return ret;
        }

        private string GibfgAnschlussTyp()
        {
            string ret = "";
            m_FormHaupt.GibParAllg("Excel-Export > Patchfelder > Anschlusstyp", ref ret, false);
            return ret;
        }

        private string GibfgDienst()
        {
            string ret = "";
            m_FormHaupt.GibParAllg("Excel-Export > Patchfelder > Dienst", ref ret, false);
            return ret;
        }

        /// <summary>
        /// Decides where the regular export copy goes. Without the document import, a missing or
        /// unusable path falls back to the desktop with a message. With the import, every problem
        /// just yields an empty string, so only the document-folder copy is written.
        /// </summary>
        private string GibExportPfad()
        {
            string pfad = "";
            if (!m_fgDokuImport)
            {
                if (!m_FormHaupt.GibParAllg("Excel-Export > Patchfelder > Pfad", ref pfad, false))
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Der Exportpfad existiert nicht, der Export wird auf dem Desktop gespeichert!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", "Excel-Export > Patchfelder > Pfad"));
                    return System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                }
                else
                {
                    // A relative parameter is tried first against the folder of the main form's
                    // parameter database. Path.Combine returns pfad itself when pfad is rooted, so
                    // an absolute path passes this test too.
                    string TmpPfad = Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), pfad);

                    // An empty parameter means no export folder at all. Export then finds no
                    // existing folder and saves no export-folder copy.
                    if (string.IsNullOrEmpty(pfad))
                    {
                        return "";
                    }
                    else if (Directory.Exists(TmpPfad))
                    {
                        return TmpPfad;
                    }
                    else if (Directory.Exists(pfad))
                    {
                        // An absolute path that exists has already passed the previous test, so
                        // this branch only matches a relative path resolved against the current
                        // working directory.
                        return pfad;
                    }
                    else
                    {
                        // A parameter that names a folder found nowhere leads to the same desktop
                        // fallback as a missing parameter.
                        SYVELIO.MeldungsFenster.Zeigen(string.Format("Der angegebene Exportpfad existiert nicht, der Export wird auf dem Desktop gespeichert!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", "Excel-Export > Patchfelder > Pfad"));
                        return System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                    }
                }
            }
            else
            {
                // During the document import no message box interrupts the loop over records;
                // every failure case returns an empty path instead.
                if (!m_FormHaupt.GibParAllg("Excel-Export > Patchfelder > Pfad", ref pfad, false))
                {
                    return "";
                }
                else
                {
                    string TmpPfad = Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), pfad);

                    if (string.IsNullOrEmpty(pfad))
                    {
                        return "";
                    }
                    else if (Directory.Exists(TmpPfad))
                    {
                        return TmpPfad;
                    }
                    else if (Directory.Exists(pfad))
                    {
                        return pfad;
                    }
                    else
                    {
                        return "";
                    }
                }
            }
        }

        private string GibfgDokuImport()
        {
            string ret = "";
            m_FormHaupt.GibParAllg("Excel-Export > Patchfelder > Import in DokuVwg", ref ret, false);
            return ret;
        }

        private string GibfgDateienBehalten()
        {
            string ret = "";
            m_FormHaupt.GibParAllg("Excel-Export > Patchfelder > Alte Exporte behalten", ref ret, false);
            return ret;
        }

        private string GibfgFormate()
        {
            string ret = "";
            m_FormHaupt.GibParAllg("Excel-Export > Patchfelder > Formate", ref ret, false);
            return ret;
        }

        private string GibWeitereStufen()
        {
            // The value is "0" both before and after a failed lookup, so a missing parameter means
            // no extra levels.
            string ret = "0";
            if (!m_FormHaupt.GibParAllg("Excel-Export > Patchfelder > Weitere Stufen", ref ret, false))
            {
                ret = "0";
            }
            return ret;
        }

        //Tool for finding SpaltenIndex
        private int SpaltenIndex(DataGridView dgv, string SpaltenName, bool fgFlrMdg)
        {
            // An empty name returns -1 without searching, and callers treat -1 as not found.
            if (string.IsNullOrEmpty(SpaltenName)) { return -1; }

            int iSpalte = -1;

            // The columns searched are those of the main form's grid.
            foreach (DataGridViewColumn dgvc in m_FormHaupt.m_DataGrid.Columns)
            {
                // The header must match either the given name or its translation through
                // m_Dol.Ueb, as a case-insensitive regular expression that is not anchored. A
                // header that merely contains the name matches, and the first such column in
                // column order wins. Regex characters in the name keep their special meaning.
                if (
                    System.Text.RegularExpressions.Regex.IsMatch(
                        dgvc.HeaderText,
                        SpaltenName + "|" + m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName),
                        System.Text.RegularExpressions.RegexOptions.IgnoreCase))

                {
                    iSpalte = dgvc.Index;
                    break;
                }
            }

            if (iSpalte == -1)
            {
                // With fgFlrMdg set, the failure is also shown to the user in translated form.
                if (fgFlrMdg)
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format(m_FormHaupt.m_Dol.Ueb("UDV", "kann Spalte \'{0}\' nicht finden!"), m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName)));
                }
                return -1;
            }

            return iSpalte;
        }

        //Tool to interact with Excel Cells (Helper function)
        private string Zellentext(Excel.Worksheet ws, int i, int j)
        {
            // ZellenName takes row i and then column j, the order used throughout this class. An
            // empty cell has a null Value2, so ToString throws and the catch returns the empty
            // string. The grouping code therefore treats empty cells as equal to each other.
            try
            {
                Excel.Range Zelle = ws.Range[SYVELIO.Excel.ZellenName(i, j), Missing.Value];
                return Zelle.Value2.ToString();
            }
            catch(Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Reads the default value of HKEY_CLASSES_ROOT\Excel.Application\CurVer, strips the
        /// Excel.Application. prefix and parses the remaining major version; a value below 12
        /// selects the older binary format. For example, Excel.Application.16 gives 16 and so xlsx,
        /// and Excel.Application.11 gives xls.
        /// </summary>
        private bool ExcelVersionBestimmen()
        {
            try
            {
                RegistryKey classesRoot;
                classesRoot = Microsoft.Win32.Registry.ClassesRoot;

                RegistryKey excelVersion = classesRoot.OpenSubKey("Excel.Application\\CurVer");

                // A missing key returns false, so the constructor falls back to xls.
                if (excelVersion == null)
                {
                    return false;
                }

                int Version = IntAusString(excelVersion.GetValue("").ToString().Replace("Excel.Application.", "").Trim());

                if (Version == Int32.MinValue)
                {
                    return false;
                }

                if (Version < 12)
                {
                    m_ExcelType = "xls";
                }
                else
                {
                    m_ExcelType = "xlsx";
                }
            }
            catch(Exception)
            {
                return false;
            }

            return true;
        }

        private int IntAusString(string s)
        {
            int ret = Int32.MinValue;
            int.TryParse(s, out ret);
            return ret;
        }

        /// <summary>
        /// Runs the whole export. It returns false at once, with a message, when nothing is
        /// selected, a needed column is missing or the document database cannot be opened.
        /// Otherwise it processes the ids in order and returns false if any export recorded an
        /// error.
        /// </summary>
        public bool Ausfuehren()
        {
            //Used to quickly insert one entry if DataGridView is being used
            bool fgEinfacheUebergabe = false;

            // All parameters are read before any switch is set.
            string Ziel = GibfgZiel();
            string BuendelFarbe = GibfgBuendelFarbe();
            string KabelNr = GibfgKabelNr();
            string AnschlussTyp = GibfgAnschlussTyp();
            string Dienst = GibfgDienst();
            string DokuImport = GibfgDokuImport();
            string DateienBehalten = GibfgDateienBehalten();
            string Formate = GibfgFormate();
            string WeitereStufen = GibWeitereStufen();

            // A switch is on when its trimmed text is 1, JA or TRUE in any letter case. Anything
            // else, including an empty or missing parameter, leaves the default.
            if (Ziel.Trim() == "1" || Ziel.Trim().ToUpper() == "JA" || Ziel.Trim().ToUpper() == "TRUE")
            {
                m_fgZiel = true;
            }
            if (BuendelFarbe.Trim() == "1" || BuendelFarbe.Trim().ToUpper() == "JA" || BuendelFarbe.Trim().ToUpper() == "TRUE")
            {
                m_fgBuendelFarbe = true;
            }
            if (KabelNr.Trim() == "1" || KabelNr.Trim().ToUpper() == "JA" || KabelNr.Trim().ToUpper() == "TRUE")
            {
                m_fgKabelNr = true;
            }
            if (AnschlussTyp.Trim() == "1" || AnschlussTyp.Trim().ToUpper() == "JA" || AnschlussTyp.Trim().ToUpper() == "TRUE")
            {
                m_fgAnschlussTyp = true;
            }
            if(Dienst.Trim() == "1" || Dienst.Trim().ToUpper() == "JA" || Dienst.Trim().ToUpper() == "TRUE")
            {
                m_fgDienst = true;
            }
            if(DokuImport.Trim() == "1" || DokuImport.Trim().ToUpper() == "JA" || DokuImport.Trim().ToUpper() == "TRUE")
            {
                m_fgDokuImport = true;
            }
            if(DateienBehalten.Trim() == "1" || DateienBehalten.Trim().ToUpper() == "JA" || DateienBehalten.Trim().ToUpper() == "TRUE")
            {
                m_fgDateienBehalten = true;
            }
            // Formate 0 gives the workbook only, 1 gives the PDF only, and any other value,
            // including empty, gives both. These only affect the document-database copies.
            if(Formate.Trim() == "0")
            {
                m_fgExcel = true;
                m_fgPDF = false;
            } else if(Formate.Trim() == "1")
            {
                m_fgExcel = false;
                m_fgPDF = true;
            } else
            {
                m_fgExcel = true;
                m_fgPDF = true;
            }
            // A non-numeric value counts as 0, meaning no ancestor-level entries.
            if (!Int32.TryParse(WeitereStufen, out m_WeitereStufen))
            {
                m_WeitereStufen = 0;
            }

            //Keine Ids übergeben. Daten müssen erst aus der Auswahl geholt werden
            if (m_Ids.Count < 1) {
                // Reached only when the caller supplied no ids. The ids gathered below are added
                // to m_Ids and stay there, so a second Ausfuehren on the same instance takes them
                // as caller-supplied.
                m_fgExtern = false;
                //Check whether at least one entry was selected
                DataGridViewSelectedRowCollection SelectedRow = m_FormHaupt.m_DataGrid.SelectedRows;
                // At least one full row must be selected; selected cells alone do not count,
                // because only SelectedRows is read.
                if (SelectedRow.Count < 1)
                {
                    SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Datensatz!");
                    return false;
                }

                string SpalteName = "ID_GUID";
                // The key column is found by header text through SpaltenIndex, which also shows
                // its own message when it fails.
                int SpaltenID = SpaltenIndex(m_FormHaupt.m_DataGrid, SpalteName, true);
                if (SpaltenID == -1)
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte \'{0}\' nicht finden!", SpalteName));
                    return false;
                }
                else
                {
                    // Exactly one selected row is the only case in which Export leaves the
                    // workbook open for the user, and only without the document import. With
                    // several rows, or with caller-supplied ids, every workbook is closed after
                    // saving.
                    if (SelectedRow.Count == 1)
                    {
                        fgEinfacheUebergabe = true;
                    }

                    //Only evaluate in case there will be a DokuVwg export



                    int SpaltenID2 = -1;
                    //Find applicable SpaltenID
                    if (m_fgDokuImport)
                    {
                        // The grid column holding the path of names comes from the main form's
                        // table info. Without it the import cannot record UDVBezeichnerPfad, so
                        // the run stops before Excel is touched.
                        if (string.IsNullOrWhiteSpace(m_FormHaupt.m_TabellenInfo.BezeichnerPfadFeld))
                        {
                            SYVELIO.MeldungsFenster.Zeigen(string.Format("Bezeichnerpfad nicht gesetzt!", SpalteName));
                            return false;
                        }

                        SpaltenID2 = SpaltenIndex(m_FormHaupt.m_DataGrid, m_FormHaupt.m_TabellenInfo.BezeichnerPfadFeld, true);

                        if (SpaltenID2 == -1)
                        {
                            SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte \'{0}\' nicht finden!", m_FormHaupt.m_TabellenInfo.BezeichnerPfadFeld));
                            return false;
                        }

                        //Open DB Connection
                        if (!DokuDBVerbindungHerstellen())
                        {
                            SYVELIO.MeldungsFenster.Zeigen(string.Format("Verbindung zur Dokumentendatenbank fehlgeschlagen!", SpalteName));
                            return false;
                        }

                    }


                    // Rows are read in the order of SelectedRows, which need not match their
                    // visual order in the grid.
                    for (int i = 0; i < SelectedRow.Count; i++)
                    {
                        ExportObjekt Obj = new ExportObjekt();
                        // Cell values are turned into text with ToString. The Id becomes the SQL
                        // placeholder value and the document key.
                        Obj.m_Id = SelectedRow[i].Cells[SpaltenID].Value.ToString();
                        if (m_fgDokuImport)
                        {
                            Obj.m_BezeichnerPfad = SelectedRow[i].Cells[SpaltenID2].Value.ToString();
                        }
                        m_Ids.Add(Obj);
                    }
                }
            }

            //Open DB Connection for externally passed ids
            if (m_fgExtern && m_fgDokuImport && !DokuDBVerbindungHerstellen())
            {
                // Reached only for caller-supplied ids. For grid selections the connection was
                // already opened above, before the rows were read.
                SYVELIO.MeldungsFenster.Zeigen("Verbindung zur Dokumentendatenbank fehlgeschlagen!");
                return false;
            }

            //Get Export-Path
            m_ExcelPfadNeu = GibExportPfad();

            //Export data to Excel
            ToolStripProgressBar ProgressBarRechner = m_FormHaupt.pbSQLite;
            // The status-bar progress bar counts finished exports: its maximum is the number of
            // ids, and it advances once per successful Export.
            ProgressBarRechner.Visible = true;
            ProgressBarRechner.Minimum = 0;
            ProgressBarRechner.Maximum = m_Ids.Count;
            ProgressBarRechner.Value = 0;
            ToolStripLabel TextRechner = m_FormHaupt.lbProgressBar;
            TextRechner.Text = "Patchübersichten erstellen";

            TextRechner.Visible = true;
            // Ids are processed strictly in list order, and each Export starts and handles its own
            // Excel instance.
            for (int i = 0; i < m_Ids.Count; i++)
            {
                string MutterId = m_Ids[i].m_Id;
                string BezeichnerPfad = "";
                if (m_fgDokuImport)
                {
                    BezeichnerPfad = m_Ids[i].m_BezeichnerPfad;
                }

                // Export returns false only when the SQL parameter is empty or the intermediate
                // file cannot be written; the loop then stops and later ids are not exported. Save
                // failures inside Export only set the error flag, and the loop goes on.
                if (!Export(MutterId, BezeichnerPfad, fgEinfacheUebergabe))
                {
                    m_fgFehlerVorhanden = true;
                    break;
                }

                ProgressBarRechner.Value = ProgressBarRechner.Value + 1;
                // DoEvents lets the form repaint the progress bar between the long Excel
                // operations.
                Application.DoEvents();
            }
            ProgressBarRechner.Visible = false;
            TextRechner.Visible = false;

            // Any recorded error makes the log open in Notepad once the run ends.
            if(m_fgFehlerVorhanden)
            {
                m_fgZeigeLog = true;
            }

            if(!m_fgExtern)
            {
                // Only grid-driven runs reload the main grid; caller-driven runs leave it alone.
                m_FormHaupt.DataGridFuellen("", true);
            }
            // Closes the document database and the log. OeffneLog, called next, closes the log
            // again and may open the file in Notepad.
            VerbindungenSchliessen();
            OeffneLog();

            //Message specific for easy Export
            if (!m_fgExtern)
            {
                SYVELIO.MeldungsFenster.Zeigen("Patchübersichten erstellt.");
            }

            // True only if no error flag was set in this run or in an earlier run on the same
            // instance, since the flag is never cleared.
            return !m_fgFehlerVorhanden;
        }


        //Export to Excel
        private bool Export(string Id, string Bezeichnerpfad, bool fgDateiOeffnen)
        {
            //Execute SQL-statement
            m_SQL = SQL(Id);
            // The SQL is rebuilt from the parameter for every id. Empty or whitespace text aborts
            // this export with a message and a false result, which stops the loop in Ausfuehren.
            if (string.IsNullOrEmpty(m_SQL.Trim()))
            {
                SYVELIO.MeldungsFenster.Zeigen("Ungültiger SQL! Bitte prüfen Sie den Parameter: \"Excel-Export > Patchfelder > SQL\"");
                return false;
            }

            // Export Data to Excel-File
            string xmlTempFileName = "(UDV_Export)_(Patchfeld)_{0}.xls";
            SYVELIO.ExcelXMLSchreiben xmlWriter;
            string xmlFinalFileName;
            // The intermediate file name carries the current short date. The writer reports its
            // real location as AusExcelPfad, and that file is deleted near the end of this method.
            xmlFinalFileName = string.Format(xmlTempFileName, DateTime.Now.ToShortDateString());
            xmlWriter = new SYVELIO.ExcelXMLSchreiben();
            // The writer runs the query on the main form's database and writes one sheet named
            // Export, without metadata, without starting Excel and without a save dialog.
            xmlWriter.EinDBFactory = m_FormHaupt.m_DB;
            xmlWriter.EinSQL = m_SQL;
            xmlWriter.EinExcelStarten = false;
            xmlWriter.EinDialogSpeichernUnter = false;
            xmlWriter.EinTabellenBlattName = "Export";
            xmlWriter.EinDateiName = xmlFinalFileName;
            xmlWriter.EinMetadatenAusgeben = false;

            // If the file cannot be produced, Export stops before any Excel instance is created.
            if (!xmlWriter.ErzeugeExcelXml())
            {
                return false;
            }

            //Excel freigeben, damit Prozesse schließen können
            GC.Collect();

            //Excel-Application starten
            Excel.Application harvey = new Excel.Application();
            // harvey is the Excel instance used for this one record. With alerts off, Excel does
            // not stop at prompts such as its warning when merging cells that hold several values,
            // where it then keeps only the upper-left value, or overwrite confirmations on SaveAs.
            harvey.DisplayAlerts = false;

            //Laden
            string xmlExcelPfad = xmlWriter.AusExcelPfad;

            // The intermediate file is opened writable, with 0 for UpdateLinks so that no external
            // links are refreshed. The sheet that gets reshaped is the active one.
            Excel.Workbook wb = harvey.Workbooks.Open(xmlExcelPfad, 0, false, 5, "", "",
                false, Excel.XlPlatform.xlWindows, "", true, false, 0, true, false, false);

            Excel.Worksheet ws = harvey.ActiveSheet as Excel.Worksheet;

            //Stellen, ab denen geändert werden soll
            int Anschluss = 1;

            // Fixed column positions in the query result: columns 1 to 8 always hold the same
            // fields. Position 9 is shared by E_Ziel and Dienst because column 9 holds Endziel
            // when that column exists and the service column otherwise. The check below moves
            // Dienst, Bemerkung and KnotenInfo one to the right when Endziel is there.
            int Typ = 2;
            int Nummer = 3;
            int Bund = 4;
            int Faser = 5;
            int FaserFarbe = 6;
            int Pigtail = 7;
            int Verbindung = 8;
            int E_Ziel = 9;
            int Dienst = 9;
            int Bemerkung = 10;
            int KnotenInfo = 10;

            //Per default enthaelt die Basen-Tabelle die Spalte 9 nicht
            //Finde heraus, ob das der Fall ist
            string Vor8 = Zellentext(ws, 1, E_Ziel);

            // The header text is compared upper-cased, so Endziel in any case counts. With Endziel
            // present, Dienst becomes 10, Bemerkung 11 and KnotenInfo 11 before the next check.
            bool fgEndZielDa = false;
            if (Vor8.ToUpper() == "ENDZIEL")
            {
                Dienst += 1;
                Bemerkung += 1;
                KnotenInfo += 1;
                fgEndZielDa = true;
            }

            // Read from column Bemerkung, which already includes the Endziel shift; if it holds
            // Bemerkungen, KnotenInfo moves one further. With both columns present the layout is
            // Endziel 9, Dienst 10, Bemerkungen 11 and KnotenInfo 12. With neither, Dienst is 9
            // and KnotenInfo 10.
            string Vor9 = Zellentext(ws, 1, Bemerkung);

            bool fgBemerkung = false;
            if (Vor9.ToUpper() == "BEMERKUNGEN")
            {
                KnotenInfo += 1;
                fgBemerkung = true;
            }

            // The expected column titles in column order. They are written over row 2 below and
            // also drive the number formats.
            string Header0 = "Anschluss Fasern links";
            string Header1 = "Anschluss Typ";
            string Header2 = "Anschluss Kabel Nr.";
            string Header3 = "Anschluss Bündel Farbe";
            string Header4 = "Anschluss Faser Nr.";
            string Header5 = "Anschluss Faser Farbe";
            string Header6 = "Verbindung Nr.";
            string Header7 = "Verbindung Steckplatz";
            string Header_E_Ziel = "Endziel";
            string Header_E_Dienst = "Funktion";
            string Header_E_Bemerkung = "Bemerkungen";

            //Paneele fest setzen
            harvey.ActiveWindow.FreezePanes = false;
            // Any frozen panes or split inherited from the opened file are removed before rows are
            // inserted.
            harvey.ActiveWindow.SplitRow = 0;

            //freie Zeile einfügen
            Excel.Range oRange = (Excel.Range)ws.Rows[1];
            // Inserting one row at the top moves the query's header to row 2 and the first data
            // row to row 3. All row numbers used until the next insert rely on this.
            oRange.Insert(Excel.XlInsertShiftDirection.xlShiftDown, Type.Missing);

            //Kopfzeile und Bereich über Spaltenüberschriften färben
            oRange = ws.Range[SYVELIO.Excel.ZellenName(1, 1), SYVELIO.Excel.ZellenName(1, 1)];
            oRange.Interior.Color = ColorTranslator.ToOle(Color.RoyalBlue);

            //Kompletter Bereich 
            oRange = ws.Range[SYVELIO.Excel.ZellenName(3, 1), SYVELIO.Excel.ZellenName(3, 1)];
            oRange.Activate();

            //Achtung: Reihenfolge wichtig!
            //1. Aus Variablen Header-Infos holen

            //Knotenname holen, falls vorhanden
            string KnotenName = Zellentext(ws, 3, KnotenInfo);
            //Ort holen, falls vorhanden
            string KnotenOrt = Zellentext(ws, 3, KnotenInfo + 1);
            //Name holen, falls vorhanden
            string KnotenBezeichnung = Zellentext(ws, 3, KnotenInfo + 2);


            //2. Kommentarbereich löschen
            oRange = ws.Range[SYVELIO.Excel.ZellenName(3, KnotenInfo + 7), Missing.Value];
            // Eight columns, KnotenInfo through KnotenInfo+7, are removed from right to left, so
            // deleting one does not shift the columns still to be deleted. The node name, place
            // and designation were read from the first data row just before, because these columns
            // vanish here.
            oRange.EntireColumn.Delete(Missing.Value);
            SYVELIO.Allgemein.ComObjektFreigeben(oRange);
            oRange = ws.Range[SYVELIO.Excel.ZellenName(3, KnotenInfo + 6), Missing.Value];
            oRange.EntireColumn.Delete(Missing.Value);
            SYVELIO.Allgemein.ComObjektFreigeben(oRange);
            oRange = ws.Range[SYVELIO.Excel.ZellenName(3, KnotenInfo + 5), Missing.Value];
            oRange.EntireColumn.Delete(Missing.Value);
            SYVELIO.Allgemein.ComObjektFreigeben(oRange);
            oRange = ws.Range[SYVELIO.Excel.ZellenName(3, KnotenInfo + 4), Missing.Value];
            oRange.EntireColumn.Delete(Missing.Value);
            SYVELIO.Allgemein.ComObjektFreigeben(oRange);
            oRange = ws.Range[SYVELIO.Excel.ZellenName(3, KnotenInfo + 3), Missing.Value];
            oRange.EntireColumn.Delete(Missing.Value);
            SYVELIO.Allgemein.ComObjektFreigeben(oRange);
            oRange = ws.Range[SYVELIO.Excel.ZellenName(3, KnotenInfo + 2), Missing.Value];
            oRange.EntireColumn.Delete(Missing.Value);
            SYVELIO.Allgemein.ComObjektFreigeben(oRange);
            oRange = ws.Range[SYVELIO.Excel.ZellenName(3, KnotenInfo + 1), Missing.Value];
            oRange.EntireColumn.Delete(Missing.Value);
            SYVELIO.Allgemein.ComObjektFreigeben(oRange);
            oRange = ws.Range[SYVELIO.Excel.ZellenName(3, KnotenInfo), Missing.Value];
            oRange.EntireColumn.Delete(Missing.Value);
            SYVELIO.Allgemein.ComObjektFreigeben(oRange);

            //Bereich des Exports
            oRange = ws.UsedRange;

            //Standardrahmen um den gesamten Bereich entfernen
            oRange.Borders[Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Excel.XlLineStyle.xlLineStyleNone;
            oRange.Borders[Excel.XlBordersIndex.xlEdgeTop].LineStyle = Excel.XlLineStyle.xlLineStyleNone;
            oRange.Borders[Excel.XlBordersIndex.xlEdgeLeft].LineStyle = Excel.XlLineStyle.xlLineStyleNone;
            oRange.Borders[Excel.XlBordersIndex.xlEdgeRight].LineStyle = Excel.XlLineStyle.xlLineStyleNone;
            oRange.Borders[Excel.XlBordersIndex.xlInsideHorizontal].LineStyle = Excel.XlLineStyle.xlLineStyleNone;
            oRange.Borders[Excel.XlBordersIndex.xlInsideVertical].LineStyle = Excel.XlLineStyle.xlLineStyleNone;

            oRange.Interior.ColorIndex = 0; //kein Hintergrund

            // The font settings apply to the whole used range, including the header rows, and are
            // partly overridden below for titles and labels.
            oRange.Font.Color = ColorTranslator.ToOle(System.Drawing.Color.Black);
            oRange.Font.Bold = false;
            oRange.Cells.Font.Name = "Arial";
            oRange.Cells.Font.Size = 11;

            //Bereich des Exports (ohne Kopfzeile)
            oRange = ws.Range[SYVELIO.Excel.ZellenName(3, 1), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, ws.UsedRange.Columns.Count)];
            // Data rows from row 3 to the last used row get hairline borders on every edge and
            // between all cells, replacing the borders cleared just before.
            oRange.Borders[Excel.XlBordersIndex.xlEdgeBottom].Weight = Excel.XlBorderWeight.xlHairline;
            oRange.Borders[Excel.XlBordersIndex.xlEdgeTop].Weight = Excel.XlBorderWeight.xlHairline;
            oRange.Borders[Excel.XlBordersIndex.xlEdgeLeft].Weight = Excel.XlBorderWeight.xlHairline;
            oRange.Borders[Excel.XlBordersIndex.xlEdgeRight].Weight = Excel.XlBorderWeight.xlHairline;
            oRange.Borders[Excel.XlBordersIndex.xlInsideHorizontal].Weight = Excel.XlBorderWeight.xlHairline;
            oRange.Borders[Excel.XlBordersIndex.xlInsideVertical].Weight = Excel.XlBorderWeight.xlHairline;

            //Bereich der Kopfzeile
            oRange = ws.Range[SYVELIO.Excel.ZellenName(1, 1), SYVELIO.Excel.ZellenName(2, ws.UsedRange.Columns.Count)];
            // The two header rows get continuous inner and outer lines, and then a thin outline
            // around the block.
            oRange.Borders[Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Excel.XlLineStyle.xlContinuous;
            oRange.Borders[Excel.XlBordersIndex.xlEdgeTop].LineStyle = Excel.XlLineStyle.xlContinuous;
            oRange.Borders[Excel.XlBordersIndex.xlEdgeLeft].LineStyle = Excel.XlLineStyle.xlContinuous;
            oRange.Borders[Excel.XlBordersIndex.xlEdgeRight].LineStyle = Excel.XlLineStyle.xlContinuous;
            oRange.Borders[Excel.XlBordersIndex.xlInsideHorizontal].LineStyle = Excel.XlLineStyle.xlContinuous;
            oRange.Borders[Excel.XlBordersIndex.xlInsideVertical].LineStyle = Excel.XlLineStyle.xlContinuous;
            oRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin,
                    Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

            //Nehme anerkannte Bezeichnungsvarianten (Access) in Liste auf
            List<string> Header = new List<string>();
            Header.Add(Header0);
            Header.Add(Header1);
            Header.Add(Header2);
            Header.Add(Header3);
            Header.Add(Header4);
            Header.Add(Header5);
            Header.Add(Header6);
            Header.Add(Header7);
            // The Endziel and Bemerkungen titles are added only when those columns were detected,
            // so the list matches the data columns left after the deletions.
            if (fgEndZielDa)
            {
                Header.Add(Header_E_Ziel);
            }
            Header.Add(Header_E_Dienst);
            if (fgBemerkung)
            {
                Header.Add(Header_E_Bemerkung);
            }

            //Setze Spaltennamen. Falls in der DB ein Feld und Wert fehlt, Schleife bereits beenden
            for (int i = 1; i <= Header.Count; i++)
            {
                // Titles overwrite row 2 from column 1 on. Any exception stops the writing,
                // leaving the remaining columns with the query's own titles.
                try
                {
                    oRange = ws.Range[SYVELIO.Excel.ZellenName(2, i), SYVELIO.Excel.ZellenName(2, i)];
                    if (oRange == null)
                    {
                        break;
                    }
                    oRange.Value2 = Header[i - 1];
                }
                catch (Exception)
                {
                    break;
                }

            }

            //Hole aktuelle Bezeichnungen in Excel
            List<string> HeaderInExcel = new List<string>();
            // Reads row 2 back, at most 99 columns. An empty cell has a null Value2, so ToString
            // throws and the catch ends the scan at the first empty header.
            for (int i = 1; i < 100; i++)
            {
                try
                {
                    oRange = ws.Range[SYVELIO.Excel.ZellenName(2, i), SYVELIO.Excel.ZellenName(2, i)];
                    if (oRange == null)
                    {
                        break;
                    }
                    string txt = oRange.Value2.ToString();
                    if (txt == "")
                    {
                        break;
                    }
                    HeaderInExcel.Add(txt);
                }
                catch (Exception)
                {
                    break;
                }
            }

            //Suche passende Entsprechung in der Textdatei
            int pos = -1;
            // For each expected title, the first exact, case-sensitive match in row 2 is looked
            // up. pos becomes the 1-based column number, and the data rows of that column get a
            // number format.
            foreach (string s in Header)
            {
                pos = -1;
                for (int i = 0; i < HeaderInExcel.Count; i++)
                {
                    if (HeaderInExcel[i] == s)
                    {
                        pos = i;
                        break;
                    }
                }

                if (pos != -1)
                {
                    pos += 1;
                    oRange = ws.Range[SYVELIO.Excel.ZellenName(3, pos), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, pos)];

                    // Number format 0 shows whole numbers for the cable, fibre and connection
                    // numbers; @ is Excel's text format and is used for every other known column.
                    switch (s)
                    {
                        case "Anschluss Kabel Nr.":
                            {
                                oRange.NumberFormat = "0";
                                break;
                            }
                        case "Anschluss Fasern links":
                            {
                                oRange.NumberFormat = "@";
                                break;
                            }
                        case "Anschluss Bündel Farbe":
                            {
                                oRange.NumberFormat = "@";
                                break;
                            }
                        case "Anschluss Typ":
                            {
                                oRange.NumberFormat = "@";
                                break;
                            }
                        case "Anschluss Faser Nr.":
                            {
                                oRange.NumberFormat = "0";
                                break;
                            }
                        case "Anschluss Faser Farbe":
                            {
                                oRange.NumberFormat = "@";
                                break;
                            }
                        case "Verbindung Nr.":
                            {
                                oRange.NumberFormat = "0";
                                break;
                            }
                        case "Verbindung Steckplatz":
                            {
                                oRange.NumberFormat = "@";
                                break;
                            }
                        case "Endziel":
                            {
                                oRange.NumberFormat = "@";
                                break;
                            }
                        case "Funktion":
                            {
                                oRange.NumberFormat = "@";
                                break;
                            }
                        case "Bemerkungen":
                            {
                                oRange.NumberFormat = "@";
                                break;
                            }
                        default:
                            {
                                break;
                            }
                    }
                }
            }

            //Ermittle Spalten, die zusammengefasst bzw. gefärbt werden
            if (m_Rahmen != null)
            {
                // The lists from the previous Export call are dropped and recreated, so groups
                // never carry over between records.
                m_Rahmen = null;
            }
            m_Rahmen = new List<Rangekoordinaten>();

            if (m_Ziel != null)
            {
                m_Ziel = null;
            }
            m_Ziel = new List<Rangekoordinaten>();

            if (m_BuendelFarbe != null)
            {
                m_BuendelFarbe = null;
            }
            m_BuendelFarbe = new List<Rangekoordinaten>();


            if (m_KabelNr != null)
            {
                m_KabelNr = null;
            }
            m_KabelNr = new List<Rangekoordinaten>();


            if (m_AnschlussTyp != null)
            {
                m_AnschlussTyp = null;
            }
            m_AnschlussTyp = new List<Rangekoordinaten>();

            if (m_Dienst != null)
            {
                m_Dienst = null;
            }
            m_Dienst = new List<Rangekoordinaten>();

            //*******  Text vertical mittig im Bereich der Anschlüsse ******
            oRange = ws.Range[SYVELIO.Excel.ZellenName(3, Anschluss), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, Anschluss)];
            // These alignments cover rows 3 onward, before the title block is inserted. The same
            // columns are aligned again later for rows from 8 on.
            oRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

            //*******  Buendel horizontal und vertikal mittig ******
            oRange = ws.Range[SYVELIO.Excel.ZellenName(3, Bund), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, Bund)];
            oRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            oRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

            //*******  KabelNr. horizontal und vertikal mittig ******
            oRange = ws.Range[SYVELIO.Excel.ZellenName(3, Nummer), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, Nummer)];
            oRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            oRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

            //*******  Typ horizontal und vertikal mittig *****
            oRange = ws.Range[SYVELIO.Excel.ZellenName(3, Typ), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, Typ)];
            oRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            oRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

            //******* Selbes mit Dienst *****
            oRange = ws.Range[SYVELIO.Excel.ZellenName(3, Dienst), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, Dienst)];
            oRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

            //Schleife für Gruppen
            int farbselect = 3;
            // Finds the frame groups: farbselect holds the first row of the current group, and a
            // new group starts whenever the cable number or connection type differs from that row.
            // With rows 3 to 7 used and numbers A, A, B, B, B, the groups are 3-4 and 5-7. When
            // the last row itself starts a new group, both the group before it and a one-row group
            // are added. With a single data row the loop body never runs and no group is recorded.
            for (int i = 4; i <= ws.UsedRange.Rows.Count; i++)
            {
                if (Zellentext(ws, i, Nummer) != Zellentext(ws, farbselect, Nummer) || Zellentext(ws, i, Typ) != Zellentext(ws, farbselect, Typ))

                {
                    m_Rahmen.Add(new Rangekoordinaten(farbselect, 1, i - 1, ws.UsedRange.Columns.Count));
                    farbselect = i;
                }
                if (i == ws.UsedRange.Rows.Count)
                {
                    m_Rahmen.Add(new Rangekoordinaten(farbselect, 1, i, ws.UsedRange.Columns.Count));
                }
            }

            // Runs in the Anschluss column start anew when Anschluss, cable number or type
            // changes. Including the number and type keeps every merged block inside one frame
            // group.
            if (m_fgZiel)
            {
                farbselect = 3;
                for (int i = 4; i <= ws.UsedRange.Rows.Count; i++)
                {
                    if (Zellentext(ws, i, Anschluss) != Zellentext(ws, farbselect, Anschluss) || Zellentext(ws, i, Nummer) != Zellentext(ws, farbselect, Nummer) || Zellentext(ws, i, Typ) != Zellentext(ws, farbselect, Typ))
                    {
                        m_Ziel.Add(new Rangekoordinaten(farbselect, Anschluss, i - 1, Anschluss));
                        farbselect = i;
                    }
                    if (i == ws.UsedRange.Rows.Count)
                    {
                        m_Ziel.Add(new Rangekoordinaten(farbselect, Anschluss, i, Anschluss));
                    }
                }
            }

            // Same scheme for the bundle column, keyed on bundle, cable number and type.
            if (m_fgBuendelFarbe)
            {
                farbselect = 3;
                for (int i = 4; i <= ws.UsedRange.Rows.Count; i++)
                {
                    if (Zellentext(ws, i, Bund) != Zellentext(ws, farbselect, Bund) || Zellentext(ws, i, Nummer) != Zellentext(ws, farbselect, Nummer) || Zellentext(ws, i, Typ) != Zellentext(ws, farbselect, Typ))
                    {
                        m_BuendelFarbe.Add(new Rangekoordinaten(farbselect, Bund, i - 1, Bund));
                        farbselect = i;
                    }
                    if (i == ws.UsedRange.Rows.Count)
                    {
                        m_BuendelFarbe.Add(new Rangekoordinaten(farbselect, Bund, i, Bund));
                    }
                }
            }

            // Cable-number runs use the same key as the frames, number and type, so these merges
            // line up with the frame outlines.
            if (m_fgKabelNr)
            {
                farbselect = 3;
                for (int i = 4; i <= ws.UsedRange.Rows.Count; i++)
                {
                    if (Zellentext(ws, i, Nummer) != Zellentext(ws, farbselect, Nummer) || Zellentext(ws, i, Typ) != Zellentext(ws, farbselect, Typ))
                    {
                        m_KabelNr.Add(new Rangekoordinaten(farbselect, Nummer, i - 1, Nummer));
                        farbselect = i;
                    }
                    if (i == ws.UsedRange.Rows.Count)
                    {
                        m_KabelNr.Add(new Rangekoordinaten(farbselect, Nummer, i, Nummer));
                    }
                }
            }

            // Type runs are keyed on type and number, the same pair as the frames in the other
            // order.
            if (m_fgAnschlussTyp)
            {
                farbselect = 3;
                for (int i = 4; i <= ws.UsedRange.Rows.Count; i++)
                {
                    if (Zellentext(ws, i, Typ) != Zellentext(ws, farbselect, Typ) || Zellentext(ws, i, Nummer) != Zellentext(ws, farbselect, Nummer))
                    {
                        m_AnschlussTyp.Add(new Rangekoordinaten(farbselect, Typ, i - 1, Typ));
                        farbselect = i;
                    }
                    if (i == ws.UsedRange.Rows.Count)
                    {
                        m_AnschlussTyp.Add(new Rangekoordinaten(farbselect, Typ, i, Typ));
                    }
                }
            }

            // Service runs use the service column itself, whose position depends on the Endziel
            // check.
            if (m_fgDienst)
            {
                farbselect = 3;
                for (int i = 4; i <= ws.UsedRange.Rows.Count; i++)
                {
                    if (Zellentext(ws, i, Dienst) != Zellentext(ws, farbselect, Dienst) || Zellentext(ws, i, Nummer) != Zellentext(ws, farbselect, Nummer) || Zellentext(ws, i, Typ) != Zellentext(ws, farbselect, Typ))
                    {
                        m_Dienst.Add(new Rangekoordinaten(farbselect, Dienst, i - 1, Dienst));
                        farbselect = i;
                    }
                    if (i == ws.UsedRange.Rows.Count)
                    {
                        m_Dienst.Add(new Rangekoordinaten(farbselect, Dienst, i, Dienst));
                    }
                }
            }



            //Wirke auf die Zellen für Rahmen
            foreach (Rangekoordinaten Rahmen in m_Rahmen)
            {
                // Each frame spans all used columns of its row group and gets a medium outline.
                oRange = ws.Range[SYVELIO.Excel.ZellenName(Rahmen.m_AnfangZeile, Rahmen.m_AnfangSpalte), SYVELIO.Excel.ZellenName(Rahmen.m_EndeZeile, Rahmen.m_EndeSpalte)];
                oRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlMedium,// this border is thicker
                Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
            }
            if (m_fgZiel)
            {
                foreach (Rangekoordinaten Zusammenfassen in m_Ziel)
                {
                    oRange = ws.Range[SYVELIO.Excel.ZellenName(Zusammenfassen.m_AnfangZeile, Zusammenfassen.m_AnfangSpalte), SYVELIO.Excel.ZellenName(Zusammenfassen.m_EndeZeile, Zusammenfassen.m_EndeSpalte)];
                    // Each run of equal values becomes one merged cell, shown vertically centred
                    // where the alignment was set above.
                    oRange.Merge(Type.Missing);
                }
            }

            if (m_fgBuendelFarbe)
            {
                foreach (Rangekoordinaten Farbe in m_BuendelFarbe)
                {
                    oRange = ws.Range[SYVELIO.Excel.ZellenName(Farbe.m_AnfangZeile, Farbe.m_AnfangSpalte), SYVELIO.Excel.ZellenName(Farbe.m_EndeZeile, Farbe.m_EndeSpalte)];
                    oRange.Merge(Type.Missing);
                }
            }

            if (m_fgKabelNr)
            {
                foreach (Rangekoordinaten Farbe in m_KabelNr)
                {
                    oRange = ws.Range[SYVELIO.Excel.ZellenName(Farbe.m_AnfangZeile, Farbe.m_AnfangSpalte), SYVELIO.Excel.ZellenName(Farbe.m_EndeZeile, Farbe.m_EndeSpalte)];
                    oRange.Merge(Type.Missing);
                }
            }

            if (m_fgAnschlussTyp)
            {
                foreach (Rangekoordinaten Farbe in m_AnschlussTyp)
                {
                    oRange = ws.Range[SYVELIO.Excel.ZellenName(Farbe.m_AnfangZeile, Farbe.m_AnfangSpalte), SYVELIO.Excel.ZellenName(Farbe.m_EndeZeile, Farbe.m_EndeSpalte)];
                    oRange.Merge(Type.Missing);
                }
            }

            if (m_fgDienst)
            {
                foreach (Rangekoordinaten Farbe in m_Dienst)
                {
                    oRange = ws.Range[SYVELIO.Excel.ZellenName(Farbe.m_AnfangZeile, Farbe.m_AnfangSpalte), SYVELIO.Excel.ZellenName(Farbe.m_EndeZeile, Farbe.m_EndeSpalte)];
                    oRange.Merge(Type.Missing);
                }
            }

            //Rahmen um die Spaltengruppen
            oRange = ws.Range[SYVELIO.Excel.ZellenName(3, Anschluss), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, FaserFarbe)];
            // Outlines separate the column groups: connection columns 1 to 6, pigtail and
            // connection, then Endziel, service and remarks where present.
            oRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlMedium,// this border is thicker
                        Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

            oRange = ws.Range[SYVELIO.Excel.ZellenName(3, Pigtail), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, Pigtail)];
            oRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlMedium,// this border is thicker
                        Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

            oRange = ws.Range[SYVELIO.Excel.ZellenName(3, Verbindung), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, Verbindung)];
            oRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlMedium,// this border is thicker
                        Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

            if (fgEndZielDa)
            {
                oRange = ws.Range[SYVELIO.Excel.ZellenName(3, E_Ziel), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, E_Ziel)];
                oRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlMedium,// this border is thicker
                        Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
            }

            oRange = ws.Range[SYVELIO.Excel.ZellenName(3, Dienst), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, Dienst)];
            oRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlMedium,// this border is thicker
                    Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

            if (fgBemerkung)
            {
                oRange = ws.Range[SYVELIO.Excel.ZellenName(3, Bemerkung), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, Bemerkung)];
                oRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlMedium,// this border is thicker
                        Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
            }

            // Row 1 of the table headers gets group titles, and row 2 gets short column labels
            // that replace the long titles written earlier. For Pigtail, Verbindung, Endziel,
            // Dienst and Bemerkungen the two rows are merged, which keeps only the row-1 text.
            oRange = ws.Range[SYVELIO.Excel.ZellenName(1, Anschluss), Missing.Value];
            oRange.Value2 = "Anschluss";

            // Anschluss spans columns 1 to 6 in row 1 as a single merged title at font size 9.
            oRange = (Excel.Range)ws.Range[SYVELIO.Excel.ZellenName(1, Anschluss), SYVELIO.Excel.ZellenName(1, FaserFarbe)];
            oRange.Cells.Font.Size = 9;
            oRange.Merge(Type.Missing);
            oRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            oRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

            oRange = ws.Range[SYVELIO.Excel.ZellenName(2, Anschluss), Missing.Value];
            oRange.Value2 = "Ziel";

            oRange = (Excel.Range)ws.Range[SYVELIO.Excel.ZellenName(2, Anschluss), SYVELIO.Excel.ZellenName(2, Anschluss)];
            oRange.Cells.Font.Size = 9;
            oRange.Merge(Type.Missing);
            oRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            oRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

            oRange = (Excel.Range)ws.Range[SYVELIO.Excel.ZellenName(2, Typ), Missing.Value];
            oRange.Value2 = "Typ";

            oRange = (Excel.Range)ws.Range[SYVELIO.Excel.ZellenName(2, Typ), SYVELIO.Excel.ZellenName(2, Typ)];
            oRange.Cells.Font.Size = 9;
            oRange.Merge(Type.Missing);
            oRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            oRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

            oRange = ws.Range[SYVELIO.Excel.ZellenName(2, Nummer), Missing.Value];
            oRange.Value2 = "Nummer";

            oRange = (Excel.Range)ws.Range[SYVELIO.Excel.ZellenName(2, Nummer), SYVELIO.Excel.ZellenName(2, Nummer)];
            oRange.Cells.Font.Size = 9;
            oRange.Merge(Type.Missing);
            oRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            oRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

            oRange = ws.Range[SYVELIO.Excel.ZellenName(2, Bund), Missing.Value];
            oRange.Value2 = "Bündel";

            oRange = (Excel.Range)ws.Range[SYVELIO.Excel.ZellenName(2, Bund), SYVELIO.Excel.ZellenName(2, Bund)];
            oRange.Cells.Font.Size = 9;
            oRange.Merge(Type.Missing);
            oRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            oRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

            oRange = ws.Range[SYVELIO.Excel.ZellenName(2, Faser), Missing.Value];
            oRange.Value2 = "Faser";

            oRange = (Excel.Range)ws.Range[SYVELIO.Excel.ZellenName(2, Faser), SYVELIO.Excel.ZellenName(2, Faser)];
            oRange.Cells.Font.Size = 9;
            oRange.Merge(Type.Missing);
            oRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            oRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

            oRange = ws.Range[SYVELIO.Excel.ZellenName(2, FaserFarbe), Missing.Value];
            oRange.Value2 = "Faser Farbe";

            oRange = (Excel.Range)ws.Range[SYVELIO.Excel.ZellenName(2, FaserFarbe), SYVELIO.Excel.ZellenName(2, FaserFarbe)];
            oRange.Cells.Font.Size = 9;
            oRange.Merge(Type.Missing);
            oRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            oRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

            oRange = ws.Range[SYVELIO.Excel.ZellenName(1, Pigtail), Missing.Value];
            oRange.Value2 = "Pigtail";

            oRange = (Excel.Range)ws.Range[SYVELIO.Excel.ZellenName(1, Pigtail), SYVELIO.Excel.ZellenName(2, Pigtail)];
            oRange.Cells.Font.Size = 9;
            oRange.Cells.Font.Bold = true;
            oRange.Merge(Type.Missing);
            oRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            oRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

            oRange = (Excel.Range)ws.Range[SYVELIO.Excel.ZellenName(1, Verbindung), Missing.Value];
            oRange.Value2 = "Verbindung";

            oRange = (Excel.Range)ws.Range[SYVELIO.Excel.ZellenName(1, Verbindung), SYVELIO.Excel.ZellenName(2, Verbindung)];
            oRange.Cells.Font.Size = 9;
            oRange.Merge(Type.Missing);
            oRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            oRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

            if (fgEndZielDa)
            {
                oRange = ws.Range[SYVELIO.Excel.ZellenName(1, E_Ziel), Missing.Value];
                oRange.Value2 = "Ziel";

                oRange = (Excel.Range)ws.Range[SYVELIO.Excel.ZellenName(1, E_Ziel), SYVELIO.Excel.ZellenName(2, E_Ziel)];
                oRange.Cells.Font.Size = 9;
                oRange.Merge(Type.Missing);
                oRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                oRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
            }

            oRange = ws.Range[SYVELIO.Excel.ZellenName(1, Dienst), Missing.Value];
            oRange.Value2 = "Dienst";

            oRange = (Excel.Range)ws.Range[SYVELIO.Excel.ZellenName(1, Dienst), SYVELIO.Excel.ZellenName(2, Dienst)];
            oRange.Cells.Font.Size = 9;
            oRange.Merge(Type.Missing);
            oRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            oRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

            if (fgBemerkung)
            {
                oRange = ws.Range[SYVELIO.Excel.ZellenName(1, Bemerkung), Missing.Value];
                oRange.Value2 = "Bemerkungen";

                oRange = (Excel.Range)ws.Range[SYVELIO.Excel.ZellenName(1, Bemerkung), SYVELIO.Excel.ZellenName(2, Bemerkung)];
                oRange.Cells.Font.Size = 9;
                oRange.Merge(Type.Missing);
                oRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                oRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
            }

            // A row inserted above row 3 becomes a 10-point-high orange band between the headers
            // and the data, so the data now starts at row 4.
            oRange = (Excel.Range)ws.Rows[3];
            oRange.Insert(Type.Missing, Type.Missing);
            oRange = (Excel.Range)ws.Rows[3];
            oRange.RowHeight = 10;

            oRange = ws.Range[SYVELIO.Excel.ZellenName(3, 1), SYVELIO.Excel.ZellenName(3, ws.UsedRange.Columns.Count)];
            oRange.Borders[Excel.XlBordersIndex.xlEdgeTop].LineStyle = Excel.XlLineStyle.xlContinuous;
            oRange.Borders[Excel.XlBordersIndex.xlEdgeTop].Weight = Excel.XlBorderWeight.xlThin;
            oRange.Borders[Excel.XlBordersIndex.xlEdgeRight].Weight = Excel.XlBorderWeight.xlMedium;
            oRange.Interior.Color = ColorTranslator.ToOle(Color.Orange);

            //Umrandung setzen
            oRange = ws.Range[SYVELIO.Excel.ZellenName(1, Anschluss), SYVELIO.Excel.ZellenName(2, FaserFarbe)];
            oRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlMedium,// this border is thicker
                        Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

            oRange = ws.Range[SYVELIO.Excel.ZellenName(1, Pigtail), SYVELIO.Excel.ZellenName(2, Pigtail)];
            oRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlMedium,
                        Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

            oRange = ws.Range[SYVELIO.Excel.ZellenName(1, Verbindung), SYVELIO.Excel.ZellenName(2, Verbindung)];
            oRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlMedium,
                        Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

            if (fgEndZielDa)
            {
                oRange = ws.Range[SYVELIO.Excel.ZellenName(1, E_Ziel), SYVELIO.Excel.ZellenName(2, E_Ziel)];
                oRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlMedium,
                        Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
            }

            oRange = ws.Range[SYVELIO.Excel.ZellenName(1, Dienst), SYVELIO.Excel.ZellenName(2, Dienst)];
            oRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlMedium,
                    Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

            if (fgBemerkung)
            {
                oRange = ws.Range[SYVELIO.Excel.ZellenName(1, Bemerkung), SYVELIO.Excel.ZellenName(2, Bemerkung)];
                oRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlMedium,
                        Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
            }

            //Kopfzeile einfügen
            oRange = (Excel.Range)ws.Rows[1];
            // Five blank rows are inserted above the table for the title block. This moves the
            // column headers to rows 6 and 7, the orange band to row 8 and the first data row to
            // row 9.
            oRange.Insert(Excel.XlInsertShiftDirection.xlShiftDown, Type.Missing);

            oRange.Insert(Excel.XlInsertShiftDirection.xlShiftDown, Type.Missing);

            oRange.Insert(Excel.XlInsertShiftDirection.xlShiftDown, Type.Missing);

            oRange.Insert(Excel.XlInsertShiftDirection.xlShiftDown, Type.Missing);

            oRange.Insert(Excel.XlInsertShiftDirection.xlShiftDown, Type.Missing);


            //Text in Kopfzeile 
            oRange = ws.Range[SYVELIO.Excel.ZellenName(1, 1), Missing.Value];
            // Row 1 holds the title, merged across all used columns. Rows 2 to 4 hold labels in
            // column 1, with values merged from column 2 to the third-last column. The last two
            // columns carry the date and creator labels.
            oRange.Value2 = "Übersicht Patchfeld";
            oRange = ws.Range[SYVELIO.Excel.ZellenName(1, 1), SYVELIO.Excel.ZellenName(1, ws.UsedRange.Columns.Count)];
            oRange.Merge(Type.Missing);

            oRange.Cells.Font.Name = "Arial";
            oRange.Font.Bold = true;
            oRange.Cells.Font.Size = 14;

            oRange = ws.Range[SYVELIO.Excel.ZellenName(2, 1), Missing.Value];
            oRange.Value2 = "Knoten:";
            oRange = ws.Range[SYVELIO.Excel.ZellenName(3, 1), Missing.Value];
            oRange.Value2 = "Ort:";
            oRange = ws.Range[SYVELIO.Excel.ZellenName(4, 1), Missing.Value];
            oRange.Value2 = "Name:";
            oRange = ws.Range[SYVELIO.Excel.ZellenName(2, 1), SYVELIO.Excel.ZellenName(4, 1)];
            oRange.Cells.Font.Name = "Arial";
            oRange.Font.Bold = true;
            oRange.Cells.Font.Size = 12;
            oRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
            oRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin,
                    Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

            oRange = ws.Range[SYVELIO.Excel.ZellenName(2, 2), Missing.Value];
            // The node name read before the column deletions goes here, kept as text through
            // format @. KnotenName also feeds the print header and both file names.
            oRange.Value2 = KnotenName;
            oRange = ws.Range[SYVELIO.Excel.ZellenName(2, 2), SYVELIO.Excel.ZellenName(2, ws.UsedRange.Columns.Count - 2)];
            oRange.Merge(Type.Missing);
            oRange.Cells.Font.Name = "Arial";
            oRange.Cells.Font.Size = 11;
            oRange.NumberFormat = "@";
            oRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin,
                    Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

            oRange = ws.Range[SYVELIO.Excel.ZellenName(3, 2), Missing.Value];
            oRange.Value2 = KnotenOrt;
            oRange = ws.Range[SYVELIO.Excel.ZellenName(3, 2), SYVELIO.Excel.ZellenName(3, ws.UsedRange.Columns.Count - 2)];
            oRange.Merge(Type.Missing);
            oRange.Cells.Font.Name = "Arial";
            oRange.Cells.Font.Size = 11;
            oRange.NumberFormat = "@";
            oRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin,
                    Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

            

            oRange = ws.Range[SYVELIO.Excel.ZellenName(4, 2), Missing.Value];
            oRange.Value2 = KnotenBezeichnung;
            oRange = ws.Range[SYVELIO.Excel.ZellenName(4, 2), SYVELIO.Excel.ZellenName(4, ws.UsedRange.Columns.Count - 2)];
            oRange.Merge(Type.Missing);
            oRange.Cells.Font.Name = "Arial";
            oRange.Cells.Font.Size = 11;
            oRange.NumberFormat = "@";
            oRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin,
                    Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

            

            // Stand vom: and Ersteller: sit in the second-last used column, and the date and an
            // empty bordered cell sit in the last one.
            oRange = ws.Range[SYVELIO.Excel.ZellenName(2, ws.UsedRange.Columns.Count - 1), Missing.Value];
            oRange.Value2 = "Stand vom:";
            oRange = ws.Range[SYVELIO.Excel.ZellenName(2, ws.UsedRange.Columns.Count - 1), SYVELIO.Excel.ZellenName(2, ws.UsedRange.Columns.Count - 1)];
            oRange.Cells.Font.Name = "Arial";
            oRange.Font.Bold = true;
            oRange.Cells.Font.Size = 11;
            oRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
            oRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin,
                    Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

            oRange = ws.Range[SYVELIO.Excel.ZellenName(3, ws.UsedRange.Columns.Count - 1), Missing.Value];
            oRange.Value2 = "Ersteller:";
            oRange = ws.Range[SYVELIO.Excel.ZellenName(3, ws.UsedRange.Columns.Count - 1), SYVELIO.Excel.ZellenName(3, ws.UsedRange.Columns.Count - 1)];
            oRange.Cells.Font.Name = "Arial";
            oRange.Font.Bold = true;
            oRange.Cells.Font.Size = 11;
            oRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
            oRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin,
                    Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

            oRange = ws.Range[SYVELIO.Excel.ZellenName(2, ws.UsedRange.Columns.Count), Missing.Value];
            // ToShortDateString uses the current culture's short date format.
            oRange.Value2 = DateTime.Now.ToShortDateString();
            oRange = ws.Range[SYVELIO.Excel.ZellenName(2, ws.UsedRange.Columns.Count), SYVELIO.Excel.ZellenName(2, ws.UsedRange.Columns.Count)];
            oRange.Cells.Font.Name = "Arial";
            oRange.Cells.Font.Size = 11;
            oRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin,
                    Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

            oRange = ws.Range[SYVELIO.Excel.ZellenName(3, ws.UsedRange.Columns.Count), SYVELIO.Excel.ZellenName(3, ws.UsedRange.Columns.Count)];
            oRange.Cells.Font.Name = "Arial";
            oRange.Cells.Font.Size = 11;
            oRange.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin,
                    Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

            // Row 5 is merged across the full width as an empty spacer above the table headers.
            oRange = ws.Range[SYVELIO.Excel.ZellenName(5, 1), SYVELIO.Excel.ZellenName(5, ws.UsedRange.Columns.Count)];
            oRange.Merge(Type.Missing);

            //Konfiguration des Druckbildes

            ws.PageSetup.CenterHeader = KnotenName;
            // &P and &N are Excel's page-number and page-count codes, and &D prints the current
            // date. The node name is the centre header of each page.
            ws.PageSetup.CenterFooter = "Seite &P von &N";
            ws.PageSetup.RightHeader = "&D";
            // Turning Zoom off lets the FitToPages settings take effect, which scales the sheet so
            // that all columns fit one page width.
            ws.PageSetup.Zoom = false;
            ws.PageSetup.FitToPagesWide = 1;

            string orientierung = "";
            // The patch-panel value wins; the general Excel-Export value is read only when it is
            // empty. Exactly 1 gives portrait, and anything else, including empty, gives
            // landscape.
            m_FormHaupt.GibParAllg("Excel-Export > Patchfelder > Orientierung", ref orientierung, false);
            if (String.IsNullOrEmpty(orientierung.Trim()))
            {
                m_FormHaupt.GibParAllg("Excel-Export > Orientierung", ref orientierung, false);
            }
            if (orientierung.ToUpper().Trim() == "1")
            {
                ws.PageSetup.Orientation = Excel.XlPageOrientation.xlPortrait;
            }
            else
            {
                ws.PageSetup.Orientation = Excel.XlPageOrientation.xlLandscape;
            }


            string papier = "";
            m_FormHaupt.GibParAllg("Excel-Export > Patchfelder > Papiergröße", ref papier, false);
            if (String.IsNullOrEmpty(papier.Trim()))
            {
                m_FormHaupt.GibParAllg("Excel-Export > Papiergröße", ref papier, false);
            }
            // Paper sizes A3, A4, A5, B4 and B5 are recognised in any letter case; any other value
            // falls back to A4.
            if (papier.ToUpper().Trim() == "A3")
            {
                ws.PageSetup.PaperSize = Excel.XlPaperSize.xlPaperA3;
            }
            else if (papier.ToUpper().Trim() == "A4")
            {
                ws.PageSetup.PaperSize = Excel.XlPaperSize.xlPaperA4;
            }
            else if (papier.ToUpper().Trim() == "A5")
            {
                ws.PageSetup.PaperSize = Excel.XlPaperSize.xlPaperA5;
            }
            else if (papier.ToUpper().Trim() == "B4")
            {
                ws.PageSetup.PaperSize = Excel.XlPaperSize.xlPaperB4;
            }
            else if (papier.ToUpper().Trim() == "B5")
            {
                ws.PageSetup.PaperSize = Excel.XlPaperSize.xlPaperB5;
            }
            else
            {
                ws.PageSetup.PaperSize = Excel.XlPaperSize.xlPaperA4;
            }


            //Fettungen

            //*******  Text horizontal und vertikal mittig im Bereich der KabelNr, der BuendelFarbe und der Fasern ******
            oRange = ws.Range[SYVELIO.Excel.ZellenName(8, Nummer), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, Nummer)];
            // These ranges start at row 8, the orange band above the data once the title rows are
            // in, and run to the last used row.
            oRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            oRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

            oRange = ws.Range[SYVELIO.Excel.ZellenName(8, Bund), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, Bund)];
            oRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            oRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

            oRange = ws.Range[SYVELIO.Excel.ZellenName(8, Faser), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, Faser)];
            oRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            oRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

            oRange = ws.Range[SYVELIO.Excel.ZellenName(8, FaserFarbe), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, FaserFarbe)];
            oRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            oRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

            //Fettung
            oRange = ws.Range[SYVELIO.Excel.ZellenName(8, Pigtail), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, Pigtail)];

            // Pigtail values are printed bold and centred.
            oRange.Cells.Font.Bold = true;
            oRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            oRange.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

            //Spaltenbreite autoFormat
            oRange = ws.UsedRange;
            // Column widths are fitted after all texts are in place; AutoFit does not take merged
            // cells into account.
            oRange.Columns.AutoFit();

            //etwas nach rechts springen
            oRange = ws.Range[SYVELIO.Excel.ZellenName(3, ws.UsedRange.Columns.Count), SYVELIO.Excel.ZellenName(3, ws.UsedRange.Columns.Count)];
            oRange.Activate();

            // Datei öffnen, falls nur ein Datensatz exportiert wird und
            // kein Import in die DokuVwg erfolgt
            if (fgDateiOeffnen && !m_fgDokuImport)
            {
                // Only a single grid-selected record without the document import is shown. Excel
                // is made visible and its window ends maximised; in every other case it stays
                // hidden and is closed below.
                harvey.Visible = true;
                harvey.ActiveWindow.WindowState = Excel.XlWindowState.xlMinimized;
                harvey.ActiveWindow.WindowState = Excel.XlWindowState.xlMaximized;
            }
            else
            {
                harvey.Visible = false;
            }

            //evt. temp. Datei löschen
            string Altxlsx = Path.ChangeExtension(xmlWriter.AusExcelPfad, "xls");
            try
            {
                // Deletes the intermediate file with its extension set to xls; any error here is
                // swallowed.
                File.Delete(Altxlsx);
            }
            catch (Exception) { }

            //speichern

            //Check whether export-folder exists
            bool Exists = false;
            // Exists is true only for a non-empty export path that currently exists. Without it,
            // no export-folder copy is saved.
            if (!string.IsNullOrWhiteSpace(m_ExcelPfadNeu))
            {
                if (Directory.Exists(m_ExcelPfadNeu))
                {
                    Exists = true;
                }
            }

            string xlsNew = "";
            string xlsNeuOeffnenExtern = "";
            string pdfOeffnenExtern = "";

            // ok becomes false when saving fails, and it then prevents the document-database
            // entries.
            bool ok = true;

            // Export-folder file name: the timestamp first, then fixed markers and both node
            // texts. For the name KN 01 and the designation Nord it gives
            // <yyyy-MM-dd>_<HH-mm-ss>_(UDV_Export)_(Patchfeld)_(KN 01)_(Nord).
            string DateinameExport = string.Format("{2}-{3:00}-{4:00}_{5:00}-{6:00}-{7:00}_(UDV_Export)_(Patchfeld)_({0})_({1})", KnotenName, KnotenBezeichnung, DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
            // Document-folder name: a fresh GUID, then patchuebersicht and both node texts
            // lower-cased, with spaces removed and ß, ä, ü, ö spelled out. For example, KN 01 and
            // Süd give <guid>_patchuebersicht_kn01_sued. The GUID makes each stored file name
            // distinct.
            string DateinameDokuVwg = string.Format("{0}_patchuebersicht_{1}_{2}", System.Guid.NewGuid().ToString(), KnotenName.ToLower().Replace(" ", "").Replace("ß", "ss").Replace("ä", "ae").Replace("ü", "ue").Replace("ö", "oe"), KnotenBezeichnung.ToLower().Replace(" ", "").Replace("ß", "ss").Replace("ä", "ae").Replace("ü", "ue").Replace("ö", "oe"));
            string zusatz = "";
            string endung = "";

            //Generate pdf file-name for DokuVwg
            if (m_fgDokuImport)
            {
                // The PDF path is set before the format branch because both branches export the
                // same PDF name.
                pdfOeffnenExtern = Path.Combine(m_DokuVwgOrdner, DateinameDokuVwg + ".pdf");
            }

            //In this section the file will be saved in a new location/as a new file
            if (m_ExcelType == "xlsx")
            { //XLSX
                // The xlsx and xls branches differ only in the extension and the SaveAs file
                // format.
                endung = ".xlsx";

                //Check whether a new path is asigned and create new file-name
                if (Exists)
                {
                    xlsNew = Path.Combine(m_ExcelPfadNeu, DateinameExport + zusatz + endung);
                }

                //Generate file-name for DokuVwg-SQL-command
                if (m_fgDokuImport)
                {
                    xlsNeuOeffnenExtern = Path.Combine(m_DokuVwgOrdner, DateinameDokuVwg + endung);
                }

                //Existing exports are not overwritten
                if (!m_fgDokuImport && Exists)
                {
                    // Without the import, an existing file is never overwritten: _01, _02 and so
                    // on are appended until a free name is found. A second export of the same node
                    // within the same second becomes ..._(Nord)_01.xlsx.
                    int Zaehler = 1;
                    while (File.Exists(xlsNew))
                    {
                        zusatz = string.Format("_{0}", Zaehler.ToString("00"));
                        xlsNew = Path.Combine(m_ExcelPfadNeu, DateinameExport + zusatz + endung);
                        Zaehler++;
                    }
                }

                //Save Excel-File with new name/location
                try
                {
                    //Safe export version if requested
                    if (Exists)
                    {
                        // SaveAs points the open workbook at the new file; the document-folder
                        // copy and the PDF are then written from that same workbook.
                        wb.SaveAs(xlsNew, Excel.XlFileFormat.xlOpenXMLWorkbook,
                            Type.Missing, Type.Missing, false, false,
                            Excel.XlSaveAsAccessMode.xlNoChange,
                            Excel.XlSaveConflictResolution.xlUserResolution,
                            true, Type.Missing, Type.Missing, Type.Missing);
                    }

                    //Save Excel-File for DokuVwg
                    if (m_fgDokuImport)
                    {
                        if (m_fgExcel)
                        {
                            wb.SaveAs(xlsNeuOeffnenExtern, Excel.XlFileFormat.xlOpenXMLWorkbook,
                                Type.Missing, Type.Missing, false, false,
                                Excel.XlSaveAsAccessMode.xlNoChange,
                                Excel.XlSaveConflictResolution.xlUserResolution,
                                true, Type.Missing, Type.Missing, Type.Missing);
                        }

                        if(m_fgPDF)
                        {
                            // The PDF is written from the workbook with all the PageSetup settings
                            // above applied.
                            wb.ExportAsFixedFormat(Excel.XlFixedFormatType.xlTypePDF, pdfOeffnenExtern, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing);
                        }
                    }
                }
                catch (Exception)
                {
                    // Any failure in these saves is logged, flags an error for the run and skips
                    // the document-database step. Export still returns true, so the next record is
                    // processed.
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, string.Format("      \t  Datei konnte nicht temporär gespeichert werden. Dies könnte daran liegen, dass eine Datei mit gleichem Namen existiert, die nicht überschrieben werden kann!"));
                    }
                    m_fgFehlerVorhanden = true;
                    ok = false;
                }

            }
            else
            { //XLS
                endung = ".xls";

                //Check whether export-folder already exists and create new file-name
                if (Exists)
                {
                    xlsNew = Path.Combine(m_ExcelPfadNeu, DateinameExport + zusatz + endung);
                }

                //Create file-name for DokuVwg-SQL-command
                if (m_fgDokuImport)
                {
                    xlsNeuOeffnenExtern = Path.Combine(m_DokuVwgOrdner, DateinameDokuVwg + endung);
                }

                //Existing exports are not overwritten
                if (!m_fgDokuImport && Exists)
                {
                    int Zaehler = 1;
                    while (File.Exists(xlsNew))
                    {
                        zusatz = string.Format("_{0}", Zaehler.ToString("00"));
                        xlsNew = Path.Combine(m_ExcelPfadNeu, DateinameExport + zusatz + endung);
                        Zaehler++;
                    }
                }

                //Save Excel-File with new name/location
                try
                {
                    //Safe export version if requested
                    if (Exists)
                    {
                        // xlExcel5 is passed as the file format for the .xls copies.
                        wb.SaveAs(xlsNew, Excel.XlFileFormat.xlExcel5,
                            Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                            Excel.XlSaveAsAccessMode.xlNoChange,
                            Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    }

                    //Safe Excel-File for DokuVwg
                    if (m_fgDokuImport)
                    {
                        if (m_fgExcel)
                        {
                            wb.SaveAs(xlsNeuOeffnenExtern, Excel.XlFileFormat.xlExcel5,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Excel.XlSaveAsAccessMode.xlNoChange,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                        }

                        if (m_fgPDF)
                        {
                            wb.ExportAsFixedFormat(Excel.XlFixedFormatType.xlTypePDF, pdfOeffnenExtern, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing);
                        }
                    }
                }
                catch (Exception)
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, string.Format("      \t  Datei konnte nicht temporär gespeichert werden. Dies könnte daran liegen, dass eine Datei mit gleichem Namen existiert, die nicht überschrieben werden kann!"));
                    }
                    m_fgFehlerVorhanden = true;
                    ok = false;
                }
            }

            //**Delete excess data**

            //Delete xml File
            try
            {
                // The intermediate file is removed in every case; a failure is only logged at Info
                // level.
                File.Delete(xmlWriter.AusExcelPfad);
            }
            catch (Exception)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("        \t  XML konnte nicht geloescht werden werden! Pfad: {0}", xmlWriter.AusExcelPfad));
                }
            }

            //In case of DokuVwg: Insert
            if (ok && m_fgDokuImport)
            {
                // The database entries use bare file names, since the files are already in
                // m_DokuVwgOrdner. On failure, the workbook copy written to that folder is deleted
                // again.
                if (!InDokuVwgUebertragen(DateinameDokuVwg + endung, DateinameDokuVwg + ".pdf", Id, Bezeichnerpfad))
                {
                    m_fgFehlerVorhanden = true;
                    //Excel binary mit falschem Dateinamen löschen
                    try
                    {
                        File.Delete(xlsNeuOeffnenExtern);
                    }
                    catch (Exception)
                    {
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, string.Format("      \t  Datei konnte nicht geloescht werden werden! Pfad: {0}", xlsNeuOeffnenExtern));
                        }
                    }
                }
            }

            //Release Excel to allow process to close
            if (!fgDateiOeffnen || m_fgDokuImport)
            {
                // Everything is shut down except when the workbook is left open for the user; in
                // that case the Excel instance keeps running.
                try
                {
                    // ReleaseComObject is called until the reference count reaches 0. Garbage
                    // collection then runs, and pending finalizers are awaited so that any
                    // remaining wrappers are dropped.
                    do { } while (Marshal.ReleaseComObject(ws) != 0);
                    ws = null;
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
                catch
                {

                }
                // Closes the workbook and quits Excel after all the saves above have run.
                wb.Close(Type.Missing, Type.Missing, Type.Missing);
                harvey.Quit();
                GC.Collect();
            }


            // Save and database problems do not change this result; they are reported only through
            // m_fgFehlerVorhanden.
            return true;
        }

        /// <summary>
        /// Writes the document-database rows for one record in one transaction: an optional cleanup
        /// of older overviews, one row per enabled format, and optional rows for ancestor levels.
        /// It returns false, after logging, when any statement fails.
        /// </summary>
        private bool InDokuVwgUebertragen(string Dateiname, string DateinamePDF, string Id, string Bezeichnerpfad)
        {
            //true=fehlerfrei, false=irgendwas ging schief, die Datei wird dann evt. im Arbeitsverzeichnis hinterlassen

            //globale Werte

            string TabId = m_FormHaupt.m_TabellenInfo.Id;
            // The description carries the current date as dd.MM.yyyy; ErstelltAm gets the date
            // through AccessSQLAusDateTime.
            string Bezeichnung = string.Format("Patchübersicht vom {0}", System.DateTime.Now.ToString("dd.MM.yyyy"));
            // Fixed remark text written with each row.
            string Bemerkung = "Automatisch erzeugte Patchübersicht";

            //Alle alten Einträge löschen
            List<string> SQLs = new List<string>();
            List<string> Loeschdateien = null;

            // Unless old exports are to be kept, earlier overview rows for the same record are
            // removed first, their files once the new rows are written. They are matched by Id, table id and the fixed Bemerkung
            // text, so changing that text would stop the cleanup from finding entries made before.
            if (!m_fgDateienBehalten)
            {
                Loeschdateien = HoleDateinamen(Id, TabId, Bemerkung);

                SQLs.Add(string.Format("DELETE FROM T_Dokumente WHERE UDVSchluesselWert = \'{0}\' AND UDVTabId = \'{1}\' AND Bemerkung = \'{2}\'", SqlWert(Id), SqlWert(TabId), SqlWert(Bemerkung)));
            }

            if(m_fgExcel)
            {
                // These rows, without Ordner, are written for the record's own path. The workbook
                // row uses Dateiname and the PDF row uses DateinamePDF, and UDVSchluesselFeld is
                // the literal ID_GUID in both.
                SQLs.Add(string.Format("INSERT INTO T_Dokumente (Bezeichnung,DateiName,UDVSchluesselFeld,UDVSchluesselWert,UDVTabId,UDVBezeichnerPfad,Bemerkung,ErstelltAm) VALUES ('{0}','{1}','ID_GUID', '{2}','{3}','{4}','{5}',{6})", SqlWert(Bezeichnung), SqlWert(Dateiname), SqlWert(Id), SqlWert(TabId), SqlWert(Bezeichnerpfad), SqlWert(Bemerkung), AccessSQLAusDateTime(DateTime.Now)));
            }
            if(m_fgPDF)
            {
                SQLs.Add(string.Format("INSERT INTO T_Dokumente (Bezeichnung,DateiName,UDVSchluesselFeld,UDVSchluesselWert,UDVTabId,UDVBezeichnerPfad,Bemerkung,ErstelltAm) VALUES ('{0}','{1}','ID_GUID', '{2}','{3}','{4}','{5}',{6})", SqlWert(Bezeichnung), SqlWert(DateinamePDF), SqlWert(Id), SqlWert(TabId), SqlWert(Bezeichnerpfad), SqlWert(Bemerkung), AccessSQLAusDateTime(DateTime.Now)));
            }

            //Eventuelle weitere Stufen eintragen

            if(m_WeitereStufen > 0)
            {
                // Ancestor entries: the path is split at '>'. For each of up to m_WeitereStufen
                // levels above the last part, a row is added whose UDVBezeichnerPfad is cut back
                // to that level and whose Ordner lists the remaining lower parts.
                string[] Splits = Bezeichnerpfad.Split(new char[] { '>' });

                if (Splits.Length > 1)
                {

                    // j is the index of the highest level to add. For the path A>B>C>D with
                    // m_WeitereStufen 2, there are four parts and j = 3 - 2 = 1. Pass j=1 gives
                    // the path A>B with Ordner C\D, pass j=2 gives A>B>C with Ordner D, and the
                    // loop stops at j=3, the record's own level.
                    int j = (Splits.Length - 1) - m_WeitereStufen;

                    // Asking for more levels than exist stops at the root. For example, 5 levels
                    // for A>B>C>D give j=0, so the first entry has the path A and Ordner B\C\D.
                    if (j < 0)
                    {
                        j = 0;
                    }

                    // The do-while body runs at least once, which fits here because Splits.Length
                    // > 1 and m_WeitereStufen > 0 guarantee j < Splits.Length - 1 at the start.
                    do
                    {
                        //Baue neuen Bezeichnerpfad und neuen Ordnerpfad
                        string OrdnerNeu = "";
                        string BezeichnerPfadNeu = "";
                        for(int i = j; i < Splits.Length;i++)
                        {
                            // The parts after j form the Ordner path, joined with backslashes;
                            // brackets and colons are removed from each part and it is trimmed.
                            if(i != j)
                            {
                                if(string.IsNullOrWhiteSpace(OrdnerNeu))
                                {
                                    OrdnerNeu += Splits[i].Replace("[", "").Replace(":", "").Replace("]", "").Trim();
                                } else
                                {
                                    OrdnerNeu = OrdnerNeu + "\\" + Splits[i].Replace("[", "").Replace(":", "").Replace("]", "").Trim();
                                }
                                
                            }

                            
                        }
                        
                        // Parts 0 to j form the new path, rejoined with '>'. They are not trimmed
                        // one by one; only the whole result is.
                        for(int i = 0; i <= j;i++)
                        {
                            if (string.IsNullOrWhiteSpace(BezeichnerPfadNeu))
                            {
                                BezeichnerPfadNeu += Splits[i];
                            }
                            else
                            {
                                BezeichnerPfadNeu = BezeichnerPfadNeu + ">" + Splits[i];
                            }
                        }
                        
                        OrdnerNeu = OrdnerNeu.Trim();
                        BezeichnerPfadNeu = BezeichnerPfadNeu.Trim();

                        if (m_fgExcel)
                        {
                            // Same insert as above with Ordner added, once per enabled format.
                            SQLs.Add(string.Format("INSERT INTO T_Dokumente (Ordner,Bezeichnung,DateiName,UDVSchluesselFeld,UDVSchluesselWert,UDVTabId,UDVBezeichnerPfad,Bemerkung,ErstelltAm) VALUES ('{0}','{1}','{2}','ID_GUID', '{3}','{4}','{5}','{6}',{7})", SqlWert(OrdnerNeu), SqlWert(Bezeichnung), SqlWert(Dateiname), SqlWert(Id), SqlWert(TabId), SqlWert(BezeichnerPfadNeu), SqlWert(Bemerkung), AccessSQLAusDateTime(DateTime.Now)));
                        }
                        if (m_fgPDF)
                        {
                            SQLs.Add(string.Format("INSERT INTO T_Dokumente (Ordner,Bezeichnung,DateiName,UDVSchluesselFeld,UDVSchluesselWert,UDVTabId,UDVBezeichnerPfad,Bemerkung,ErstelltAm) VALUES ('{0}','{1}','{2}','ID_GUID', '{3}','{4}','{5}','{6}',{7})", SqlWert(OrdnerNeu), SqlWert(Bezeichnung), SqlWert(DateinamePDF), SqlWert(Id), SqlWert(TabId), SqlWert(BezeichnerPfadNeu), SqlWert(Bemerkung), AccessSQLAusDateTime(DateTime.Now)));
                        }

                        //Eintrag selbst ist in der Schleife, da läuft die Zählvariable j bis max Splits.Length -1 -> kein Extrag für den eigentlichen Eintrag

                        j++;
                    } while (j < Splits.Length - 1); //Zählvariable j immer einen niedriger, da Einträge im Ordner immer endgültigen enthalten
                }
            }

            //Alle Einträge in der DokuVwg durchführen

            if (!DokuDBSQLsAusfuehren(SQLs))
            {
                // After a failed transaction the old files are not deleted; the caller then
                // removes only the new workbook copy.
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, string.Format("      \t  Bericht konnte nicht in DokuVwg eingetragen werden!"));
                }
                return false;
            }

            // A null list means the query failed. The files are then left in place, although the
            // DELETE above has run.
            if (Loeschdateien != null)
            {
                // Old files are deleted only after the SQL succeeded, by bare name under the
                // document folder. Each failed deletion is logged and the loop goes on.
                foreach (string s in Loeschdateien)
                {
                    try
                    {
                        File.Delete(Path.Combine(m_DokuVwgOrdner, s));
                    }
                    catch (Exception)
                    {
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, string.Format("      \t  Alte Dateien konnten nicht vollständig gelöscht werden!", s));
                        }

                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the stored file names of earlier overviews with the same key, table id and
        /// remark. The result is null when the query fails and an empty list when nothing matches,
        /// and the shared reader is closed on every path.
        /// </summary>
        private List<string> HoleDateinamen(string Id, string TabId, string Bemerkung)
        {
            List<string> Dateinamen = new List<string>();

            string SQL = string.Format("SELECT DateiName FROM T_Dokumente WHERE UDVSchluesselWert = '{0}' AND UDVTabId = '{1}' AND Bemerkung = '{2}'", SqlWert(Id), SqlWert(TabId), SqlWert(Bemerkung));

            if (!m_DBDoku.SQLAbfrage(SQL))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, string.Format("      \t  Daten einlesen fehlgeschlagen! SQL: " + SQL));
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
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.MittelDeb, string.Format("        \t  Keine Dateien zum Löschen vorhanden."));
                }
                if (m_DBDoku.Reader != null)
                {
                    m_DBDoku.Reader.Close();
                }
                return Dateinamen;
            };

            while (m_DBDoku.Reader.Read())
            {
                // Names are trimmed because InDokuVwgUebertragen combines them with the document
                // folder path.
                Dateinamen.Add(m_DBDoku.Reader["DateiName"].ToString().Trim());
            }
            if (m_DBDoku.Reader != null)
            {
                m_DBDoku.Reader.Close();
            }
            return Dateinamen;
        }


        /// <summary>
        /// Runs all statements inside one transaction on m_DBDoku in list order, so the DELETE
        /// comes before the INSERTs. The first failing statement is logged, TransaktionAbbrechen is
        /// called and the remaining statements are not executed.
        /// </summary>
        private bool DokuDBSQLsAusfuehren(List<string> SQLs)
        {
            m_DBDoku.TransaktionBeginnen();
            foreach (string SQL in SQLs)
            {
                if (!m_DBDoku.SQLAktion(SQL))
                {
                    //gern auch in die Datenbank, daher nur auf mittlerer Stufe
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, string.Format("      \t  Bericht konnte nicht in die DokuVwg geschrieben werden! SQL:\r\n\r\n{0}\r\n", SQL));
                    }

                    m_DBDoku.TransaktionAbbrechen();
                    return false;
                }
            }

            m_DBDoku.TransaktionBeenden();

            return true;
        }

        /// <summary>
        /// Renders a date as an Access CDATE literal holding only the date, with a four-digit year
        /// and two-digit month and day; the time of day is dropped. DateTime.MinValue gives NULL.
        /// </summary>
        private string AccessSQLAusDateTime(DateTime dt)
        {
            if (dt != DateTime.MinValue)
            {
                return "CDATE(\'" + dt.ToString("yyyy-MM-dd") + "\')";
            }
            else
            {
                return "NULL";
            }
        }


        /// <summary>
        /// Reads the document database path and the document folder from general parameters, makes
        /// both absolute and connects, first without and then with a password. Each call replaces
        /// m_DBDoku with a new connection object.
        /// </summary>
        private bool DokuDBVerbindungHerstellen()
        {
            if (!m_FormHaupt.GibParAllg("DokuVwg > MdbPfad", ref m_DokuVwgMdb, false))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, string.Format("      \t  Parameter ermitteln fehlgeschlagen! Parameter: {0}", "DokuVwg > MdbPfad"));
                }
                return false;
            }
            if (!m_FormHaupt.GibParAllg("DokuVwg > OrdnerDokumente", ref m_DokuVwgOrdner, false))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, string.Format("      \t  Parameter ermitteln fehlgeschlagen! Parameter: {0}", "DokuVwg > OrdnerDokumente"));
                }
                return false;
            }


            if (m_DokuVwgMdb != "")
            {
                // A value counts as absolute when it starts with a backslash or contains a colon
                // anywhere. Otherwise it is resolved against the folder of this instance's
                // parameter database, so ..\Doku\x.mdb is taken relative to the cvUDV folder.
                if (!System.Text.RegularExpressions.Regex.IsMatch(m_DokuVwgMdb, @"^\\|:"))
                {
                    m_DokuVwgMdb = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), m_DokuVwgMdb));
                }
                // The folder is resolved the same way, but only when a database path is set, since
                // an empty path aborts just below.
                if (!System.Text.RegularExpressions.Regex.IsMatch(m_DokuVwgOrdner, @"^\\|:"))
                {
                    m_DokuVwgOrdner = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), m_DokuVwgOrdner));
                }
            }
            else
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, string.Format("      \t  Pfad zur Dokumenten-DB ermitteln fehlgeschlagen!"));
                }
                return false;
            }

            m_DBDoku = new SYVELIO.DB();
            m_DBDoku.FehlerMeldungAusgeben = false;
            // The first attempt connects without a password, using the Jet provider found in the
            // constructor.
            string sConn = string.Format("{0};Data Source={1};Persist Security Info=False", m_JetProvider, m_DokuVwgMdb);

            if (!m_DBDoku.Verbinden(sConn))
            {
                // The password is fetched from configuration only when that first attempt fails,
                // and a second connection is then tried.
                string pwd = GibMdbPasswort();

                sConn = string.Format("{0};Data Source={1};Jet OLEDB:Database Password={2}", m_JetProvider, m_DokuVwgMdb, pwd);

                if (!m_DBDoku.Verbinden(sConn))
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, string.Format("      \t  Verbindung zur Dokumenten-DB fehlgeschlagen! Pfad: {0}", m_DokuVwgMdb));
                    }

                    return false;
                }
            }
            else
            {
                return true;
            }
            return true;
        }

        /// <summary>
        /// Reads the PasswortParameterMdb entry from the appSettings of the executing assembly's
        /// configuration file and returns it passed through
        /// StringVerschluesselung.TripleDes.Decrypt.
        /// </summary>
        private string GibMdbPasswort()
        {
            System.Configuration.Configuration cngConfig = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Reflection.Assembly.GetExecutingAssembly().Location);
            return StringVerschluesselung.TripleDes.Decrypt(cngConfig.AppSettings.Settings["PasswortParameterMdb"].Value);
        }

        /// <summary>
        /// Closes the document connection when one was created, and then the log.
        /// </summary>
        private void VerbindungenSchliessen()
        {
            //Datenbankverbindung schliessen
            if (m_DBDoku != null)
            {
                m_DBDoku.Schliessen();
            }
            if (m_Log != null)
            {
                m_Log.Schliessen();
            }
        }

        private void OeffneLog()
        {
            if (m_Log != null)
            {
                m_Log.Schliessen();
                // m_fgLogAngezeigt keeps Notepad from opening the log more than once per instance.
                if (m_fgZeigeLog && !m_fgLogAngezeigt)
                {
                    m_fgLogAngezeigt = true;
                    // Notepad is started on the log file path only when an error was recorded.
                    System.Diagnostics.Process.Start("notepad.exe", m_Log.m_LogDateiPfad);
                }
            }


        }
    }
}
