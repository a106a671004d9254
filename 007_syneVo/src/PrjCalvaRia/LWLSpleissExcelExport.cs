/*
 * Builds a formatted splice-cassette overview in Excel for each record id and can also file the
 * results into a document database. Ausfuehren reads the export switches from general parameters
 * through m_FormHaupt.GibParAllg and takes the ids either from m_Ids, when the caller filled it,
 * or from the selected grid rows. It then calls Export for each id, stopping at the first id that
 * fails. Export runs the configured SQL through ExcelXMLSchreiben, reshapes and styles the sheet
 * over Excel interop using column positions that shift with the splitter and status flags, and
 * saves it as xls or xlsx, plus PDF, according to m_ExcelType and the format switch. With document
 * import on, DokuDBVerbindungHerstellen must open m_DBDoku before any Export, because
 * InDokuVwgUebertragen writes the T_Dokumente rows in one transaction on that connection.
 * VerbindungenSchliessen and OeffneLog end a run.
 */
using System;

using System.Runtime.InteropServices;

using System.Windows.Forms;

using System.IO;

using System.Reflection;

using SYVELIO;

using System.Text.RegularExpressions;


using syneVo;

using System.Drawing;

using System.Configuration;

using Microsoft.Win32;

using Excel = Microsoft.Office.Interop.Excel;

using System.Collections.Generic;



namespace PrjCalvaRia

{
    /// <summary>
    /// An instance is set up for a single call of Ausfuehren. The switch flags there are only ever
    /// turned on, never back off, and m_Ids keeps every entry it is given, so a second call on the
    /// same instance starts with the state of the first. The per-export range lists, by contrast,
    /// are rebuilt inside every Export call.
    /// </summary>
    public class LWLSpleissExcelExport

    {

        #region private Elementvariablen

        /// <summary>
        /// Log file created by both constructors in the temp folder with every entry level
        /// recorded. Entries are written on failures and on a few informational steps, and
        /// VerbindungenSchliessen and OeffneLog close it at the end of Ausfuehren.
        /// </summary>
        private SYVELIO.Log m_Log;

        /// <summary>
        /// Full path of the log file, built from the temp folder and m_Zeitpunkt, so each instance
        /// writes to its own file name down to the second.
        /// </summary>
        private string m_LogDatei;

        /// <summary>
        /// Set by Ausfuehren when m_fgFehlerVorhanden is true after the export loop; OeffneLog
        /// opens the log in Notepad only when this is set.
        /// </summary>
        private bool m_fgZeigeLog;

        /// <summary>
        /// Keeps OeffneLog from opening the log window a second time for the same instance.
        /// </summary>
        private bool m_fgLogAngezeigt;

        /// <summary>
        /// Construction time as year-month-day_hour-minute-second with two-digit month, day and
        /// time fields; used only to name the log file.
        /// </summary>
        private string m_Zeitpunkt;

        /// <summary>
        /// Connection to the document database, created only by DokuDBVerbindungHerstellen and null
        /// before that. HoleDateinamen and DokuDBSQLsAusfuehren use it directly, so a successful
        /// DokuDBVerbindungHerstellen must come first.
        /// </summary>
        private SYVELIO.DB m_DBDoku;

        /// <summary>
        /// Provider part of the Jet connection string; the literal set in the constructor is
        /// replaced by the out parameter of OleDbDienste.GibJetOleDbProvider.
        /// </summary>
        private string m_JetProvider;

        /// <summary>
        /// Path of cvUDV.mdb derived from the current directory; its folder is the base against
        /// which relative document database and document folder paths are resolved.
        /// </summary>
        private string m_MDBParaPfad;

        /// <summary>
        /// Folder that receives the files filed into the document database and from which older
        /// generated files are deleted; made absolute in DokuDBVerbindungHerstellen when given as a
        /// relative path.
        /// </summary>
        private string m_DokuVwgOrdner;

        /// <summary>
        /// Path of the document database file read from the parameter DokuVwg &gt; MdbPfad;
        /// resolved to an absolute path before connecting.
        /// </summary>
        private string m_DokuVwgMdb;

        /// <summary>
        /// Location of the executing assembly, used by GibMdbPasswort to open that assembly's
        /// configuration file.
        /// </summary>
        private string m_ProgPfad;

        /// <summary>
        /// Error flag shared by all exports of a run; once set it stays set. It decides the return
        /// value of Ausfuehren and whether the log is shown.
        /// </summary>
        private bool m_fgFehlerVorhanden;

        /// <summary>
        /// Main form that supplies the general parameters, the data grid, the source database, the
        /// table info and the status bar controls used for progress.
        /// </summary>
        private syneVo.FormHaupt m_FormHaupt;

        /// <summary>
        /// Query for the current Export call, rebuilt from the parameter for every id.
        /// </summary>
        private string m_SQL;

        /// <summary>
        /// File type chosen from the installed Excel version, either xls or xlsx; it selects the
        /// save format and the file extension in Export.
        /// </summary>
        private string m_ExcelType;

        /// <summary>
        /// Target folder returned by GibExportPfad; when it is empty or does not exist, Export
        /// saves no copy to a folder.
        /// </summary>
        private string m_ExcelPfadNeu;

        /// <summary>
        /// Row blocks, one per run of equal cassette numbers, each spanning all used columns;
        /// Export draws a medium outline around every block.
        /// </summary>
        private List<Rangekoordinaten> m_Rahmen;

        /// <summary>
        /// Row runs in the left Ziel column that Export merges into one cell each; a run ends where
        /// Ziel, the left cable or the cassette changes.
        /// </summary>
        private List<Rangekoordinaten> m_ZielLinks;

        /// <summary>
        /// Row runs of equal left bundle numbers within the same left cable and cassette, merged
        /// when the bundle number switch is on.
        /// </summary>
        private List<Rangekoordinaten> m_BuendelNrLinks;

        /// <summary>
        /// Row runs of equal left bundle colours within the same left cable and cassette, merged
        /// when the bundle colour switch is on.
        /// </summary>
        private List<Rangekoordinaten> m_BuendelFarbeLinks;

        /// <summary>
        /// Row runs of equal left cable numbers within the same cassette, merged when the cable
        /// number switch is on.
        /// </summary>
        private List<Rangekoordinaten> m_KabelNrLinks;

        /// <summary>
        /// Right-hand counterparts of the lists above; they compare the right cable column instead
        /// of the left one, but still break on every cassette change.
        /// </summary>
        private List<Rangekoordinaten> m_ZielRechts;

        private List<Rangekoordinaten> m_BuendelNrRechts;

        private List<Rangekoordinaten> m_BuendelFarbeRechts;

        private List<Rangekoordinaten> m_KabelNrRechts;

        /// <summary>
        /// Row runs of equal cassette numbers restricted to the cassette column, merged when the
        /// cassette number switch is on.
        /// </summary>
        private List<Rangekoordinaten> m_KassetteNr;

        /// <summary>
        /// Row runs in the Dienst column, broken by a change of Dienst, cassette or right cable.
        /// </summary>
        private List<Rangekoordinaten> m_Dienst;

        /// <summary>
        /// True when the query result starts with a status column; every other column then sits one
        /// position further right, and status cells are coloured.
        /// </summary>
        private bool m_fgStatus;

        /// <summary>
        /// Switch for merging the left and right Ziel columns; it does not change column positions.
        /// </summary>
        private bool m_fgZiel;

        private bool m_fgBuendelnummern;

        private bool m_fgBuendelfarben;

        private bool m_fgKabelnummern;

        private bool m_fgKassettennummern;

        /// <summary>
        /// Switch for merging the Dienst column.
        /// </summary>
        private bool m_fgDienst;

        /// <summary>
        /// Set only by the constructor. It selects the splitter variant of the SQL parameter and
        /// adds a Splitter column after Spleiss, which moves every column to its right by one.
        /// </summary>
        private bool m_fgSplitter;

        /// <summary>
        /// When true, Export files the result into the document database; GibExportPfad then
        /// returns an empty string instead of falling back to the desktop, and a connection must be
        /// opened before exporting.
        /// </summary>
        private bool m_fgDokuImport;

        /// <summary>
        /// True while the ids came from the caller through m_Ids; Ausfuehren clears it when it
        /// reads the selected grid rows, and only then refreshes the grid and shows the final
        /// message.
        /// </summary>
        private bool m_fgExtern;

        /// <summary>
        /// When false, InDokuVwgUebertragen deletes the earlier generated rows and files of the
        /// same record before adding the new ones.
        /// </summary>
        private bool m_fgDateienBehalten;

        /// <summary>
        /// m_fgExcel and m_fgPDF are set together from the Formate parameter and only control which
        /// files go into the document database; the folder copy is always a workbook.
        /// </summary>
        private bool m_fgExcel;

        private bool m_fgPDF;

        /// <summary>
        /// Number of extra ancestor levels of the identifier path under which the document is filed
        /// again; 0 adds no extra rows.
        /// </summary>
        private int m_WeitereStufen;

        #endregion



        /// <summary>
        /// One record to export: its ID_GUID value and, only with document import, the text of its
        /// identifier path column.
        /// </summary>
        public class ExportObjekt

        {

            /// <summary>
            /// Value inserted for ^MutterId in the SQL and used as UDVSchluesselWert in
            /// T_Dokumente.
            /// </summary>
            public string m_Id;

            /// <summary>
            /// Split on '&gt;' by InDokuVwgUebertragen to build the extra ancestor entries.
            /// </summary>
            public string m_BezeichnerPfad;

        }



        /// <summary>
        /// Callers can fill this before Ausfuehren to export without a grid selection; when it is
        /// empty Ausfuehren fills it from the selected rows. Entries are never removed.
        /// </summary>
        public List<ExportObjekt> m_Ids;



        #region Konstruktor und Destruktor

        /// <summary>

        /// Konstruktor der Klasse <see cref="LWLSpleissExcelExport"/> .

        /// </summary>

        public LWLSpleissExcelExport(syneVo.FormHaupt FormHaupt)

        {

            // Both constructors follow the same steps and differ only in the final value of
            // m_fgSplitter.
            m_FormHaupt = FormHaupt;



            // DateTime.Now is read separately for each field; the result is used only in the log
            // file name.
            m_Zeitpunkt = String.Format("{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);



            m_LogDatei = Path.Combine(Path.GetTempPath(), String.Format("LWL_SpleissmodulExcelExport_LOG_{0}.log", m_Zeitpunkt));

            m_Log = new Log(m_LogDatei, Log.Stufe.alleEintraege);

            m_fgZeigeLog = false;

            m_fgLogAngezeigt = false;



            // Starting value for the provider string; GibJetOleDbProvider then assigns it through
            // its out parameter.
            m_JetProvider = "Provider=Microsoft.Jet.OLEDB.4.0";

            SYVELIO.OleDbDienste.GibJetOleDbProvider(out m_JetProvider);



            string s = System.IO.Directory.GetCurrentDirectory();

            m_ProgPfad = Assembly.GetExecutingAssembly().Location;



            // When the working directory path contains cvUDV, the mdb is expected directly in it,
            // otherwise in a cvUDV subfolder. For example, a working directory C:\Prog gives
            // C:\Prog\cvUDV\cvUDV.mdb.
            if (s.Contains("cvUDV"))

            {

                m_MDBParaPfad = Path.Combine(Directory.GetCurrentDirectory(), "cvUDV.mdb");

            }

            else

            {

                m_MDBParaPfad = Path.Combine(Directory.GetCurrentDirectory(), "cvUDV", "cvUDV.mdb");

            }



            if (m_Log != null)

            {

                m_Log.Eintrag(Log.Wichtigkeit.normal, "        \t  MDB Pfad: " + m_MDBParaPfad);

            }

            

            m_fgFehlerVorhanden = false;

            m_ExcelType = "";

            // ExcelVersionBestimmen sets m_ExcelType itself when it succeeds; on any failure the
            // export falls back to the xls format.
            if (!ExcelVersionBestimmen())

            {

                m_ExcelType = "xls";

            }



            m_ExcelPfadNeu = "";

            // All content switches start off; Ausfuehren turns on only those whose parameter reads
            // 1, JA or TRUE.
            m_fgStatus = false;

            m_fgZiel = false;

            m_fgBuendelnummern = false;

            m_fgBuendelfarben = false;

            m_fgKabelnummern = false;

            m_fgKassettennummern = false;

            m_fgDienst = false;

            m_fgDokuImport = false;

            m_fgDateienBehalten = false;

            // Both output formats start on, so a missing or unrecognised Formate parameter files
            // both Excel and PDF.
            m_fgExcel = true;

            m_fgPDF = true;



            m_Ids = new List<ExportObjekt>();

            // Stays true unless Ausfuehren has to take the ids from the grid.
            m_fgExtern = true;

            m_fgSplitter = false;

        }



        /// <summary>
        /// Same setup as the first constructor, except that m_fgSplitter comes from the argument
        /// and selects the splitter layout and SQL.
        /// </summary>
        public LWLSpleissExcelExport(syneVo.FormHaupt FormHaupt, bool fgSplitter)

        {

            m_FormHaupt = FormHaupt;



            m_Zeitpunkt = String.Format("{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);



            m_LogDatei = Path.Combine(Path.GetTempPath(), String.Format("LWL_SpleissmodulExcelExport_LOG_{0}.log", m_Zeitpunkt));

            m_Log = new Log(m_LogDatei, Log.Stufe.alleEintraege);

            m_fgZeigeLog = false;

            m_fgLogAngezeigt = false;



            m_JetProvider = "Provider=Microsoft.Jet.OLEDB.4.0";

            SYVELIO.OleDbDienste.GibJetOleDbProvider(out m_JetProvider);



            string s = System.IO.Directory.GetCurrentDirectory();

            m_ProgPfad = Assembly.GetExecutingAssembly().Location;



            if (s.Contains("cvUDV"))

            {

                m_MDBParaPfad = Path.Combine(Directory.GetCurrentDirectory(), "cvUDV.mdb");

            }

            else

            {

                m_MDBParaPfad = Path.Combine(Directory.GetCurrentDirectory(), "cvUDV", "cvUDV.mdb");

            }



            if (m_Log != null)

            {

                m_Log.Eintrag(Log.Wichtigkeit.normal, "        \t  MDB Pfad: " + m_MDBParaPfad);

            }

            

            m_fgFehlerVorhanden = false;

            m_ExcelType = "";

            if (!ExcelVersionBestimmen())

            {

                m_ExcelType = "xls";

            }



            m_ExcelPfadNeu = "";

            m_fgStatus = false;

            m_fgZiel = false;

            m_fgBuendelnummern = false;

            m_fgBuendelfarben = false;

            m_fgKabelnummern = false;

            m_fgKassettennummern = false;

            m_fgDienst = false;

            m_fgDokuImport = false;

            m_fgDateienBehalten = false;

            m_fgExcel = true;

            m_fgPDF = true;



            m_Ids = new List<ExportObjekt>();

            m_fgExtern = true;

            m_fgSplitter = fgSplitter;

        }

        #endregion



        #region Privates Klassenverfahren

        /// <summary>

        /// Holt SQL aus Parametertabelle

        /// </summary>

        /// <returns></returns>

        private string SQL(string MutterId)

        {

            string s = "";

            // The parameter name decides which stored query is used; the splitter variant must
            // return the extra Splitter column that Export expects at position 9.
            string _Parameter = "Excel-Export > Spleißmodule > SQL";

            if (m_fgSplitter) _Parameter = "Excel-Export > Spleißmodule > SQL mit Splittern";

            // When the parameter is missing, an empty string is returned, which Export reports as
            // an invalid SQL and treats as a failure for this id.
            if (!m_FormHaupt.GibParAllg(_Parameter, ref s, false))

            {

                return "";

            }

            // The placeholder ^MutterId is replaced by the id as a quoted SQL literal with doubled
            // single quotes; an id ab'c becomes 'ab''c'. Every occurrence of the placeholder is
            // replaced.
            return s.Replace("^MutterId", "'" + SQLWert(MutterId) + "'");

        }



        /// <summary>

        /// Maskiert Hochkommas für SQL-Zeichenketten

        /// </summary>

        /// <param name="s"></param>

        /// <returns></returns>

        private string SQLWert(string s)

        {

            // A null value gives an empty string, so callers can embed the result between quotes
            // without a null check; it's becomes it''s.
            if (s == null)

            {

                return "";

            }



            return s.Replace("'", "''");

        }



        /// <summary>

        /// Holt Parameter fuer fgStatus aus Tabelle

        /// </summary>

        /// <returns></returns>

        private string GibfgStatus()

        {

            string s = "";

            // The boolean result of GibParAllg is ignored, so a missing parameter leaves an empty
            // string, which Ausfuehren reads as off.
            m_FormHaupt.GibParAllg("Excel-Export > Spleißmodule > Status", ref s, false);

            return s;

        }



        /// <summary>

        /// Holt Parameter fuer fgZiel aus Tabelle

        /// </summary>

        /// <returns></returns>

        private string GibfgZiel()

        {

            string s = "";

            // As for the status switch, an empty or missing value leaves the Ziel merge off.
            m_FormHaupt.GibParAllg("Excel-Export > Spleißmodule > Ziel", ref s, false);

            return s;

        }



        /// <summary>

        /// Holt Parameter fuer fgBuendelnummern aus Tabelle

        /// </summary>

        /// <returns></returns>

        private string GibfgBuendelnummern()

        {

            string s = "";

            // The raw parameter text is returned without interpretation; Ausfuehren decides
            // whether it means on.
            m_FormHaupt.GibParAllg("Excel-Export > Spleißmodule > Bündelnummern", ref s, false);

            return s;

        }



        /// <summary>

        /// Holt Parameter fuer fgBuendelfarben aus Tabelle

        /// </summary>

        /// <returns></returns>

        private string GibfgBuendelfarben()

        {

            string s = "";

            // Missing parameter yields an empty string, which keeps bundle colour merging off.
            m_FormHaupt.GibParAllg("Excel-Export > Spleißmodule > Bündelfarben", ref s, false);

            return s;

        }



        /// <summary>

        /// Holt Parameter fuer fgKabelnummern aus Tabelle

        /// </summary>

        /// <returns></returns>

        private string GibfgKabelnummern()

        {

            string s = "";

            // Missing parameter yields an empty string, which keeps cable number merging off.
            m_FormHaupt.GibParAllg("Excel-Export > Spleißmodule > Kabelnummern", ref s, false);

            return s;

        }



        /// <summary>

        /// Holt Parameter fuer fgKassettennummern aus Tabelle

        /// </summary>

        /// <returns></returns>

        private string GibfgKassettennummern()

        {

            string s = "";

            // Missing parameter yields an empty string, which keeps cassette number merging off.
            m_FormHaupt.GibParAllg("Excel-Export > Spleißmodule > Kassettennummern", ref s, false);

            return s;

        }



        /// <summary>

        /// Holt Parameter fuer fgDienst aus Tabelle

        /// </summary>

        /// <returns></returns>

        private string GibfgDienst()

        {

            string s = "";

            // Missing parameter yields an empty string, which keeps Dienst merging off.
            m_FormHaupt.GibParAllg("Excel-Export > Spleißmodule > Dienst", ref s, false);

            return s;

        }



        /// <summary>

        /// Holt Parameter fuer Exportpfad aus Tabelle

        /// </summary>

        /// <returns></returns>

        private string GibExportPfad()

        {

            string p = "";



            // With document import the method returns an empty string on any problem and shows no
            // message, so Export simply skips the folder copy and only files into the document
            // database.
            if (m_fgDokuImport)

            {

                if (!m_FormHaupt.GibParAllg("Excel-Export > Spleißmodule > Pfad", ref p, false))

                {

                    return "";

                }



                // A relative parameter value is taken relative to the folder of the main form's
                // mdb; for an absolute value Path.Combine returns that value unchanged.
                string s = Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), p);



                // The empty check comes after the combine; with an empty value the combine would
                // just return the mdb folder, which must not be used as a target.
                if (String.IsNullOrEmpty(p))

                {

                    return "";

                }



                // The mdb-relative path is tried first, then the raw value as given, which is
                // resolved against the working directory when relative.
                if (Directory.Exists(s))

                {

                    return s;

                }



                if (Directory.Exists(p))

                {

                    return p;

                }



                return "";

            }

            else

            {

                // Without document import every failure falls back to the desktop after a message,
                // so the user always gets a copy somewhere.
                if (!m_FormHaupt.GibParAllg("Excel-Export > Spleißmodule > Pfad", ref p, false))

                {

                    SYVELIO.MeldungsFenster.Zeigen(String.Format("Der Exportpfad existiert nicht, der Export wird auf dem Desktop gespeichert!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", "Excel-Export > Spleißmodule > Pfad"));

                    return System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

                }



                string s = Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), p);



                if (String.IsNullOrEmpty(p))

                {

                    SYVELIO.MeldungsFenster.Zeigen(String.Format("Der Exportpfad existiert nicht, der Export wird auf dem Desktop gespeichert!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", "Excel-Export > Spleißmodule > Pfad"));

                    return System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

                }



                if (Directory.Exists(s))

                {

                    return s;

                }



                if (Directory.Exists(p))

                {

                    return p;

                }



                // bei nicht vorhandenem Ordner, den Pfad auf den Desktop setzen

                SYVELIO.MeldungsFenster.Zeigen(String.Format("Der angegebene Exportpfad existiert nicht, der Export wird auf dem Desktop gespeichert!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", "Excel-Export > Spleißmodule > Pfad"));



                return System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

            }

        }



        /// <summary>

        /// Holt Parameter fuer fgDokuImport aus Tabelle

        /// </summary>

        /// <returns></returns>

        private string GibfgDokuImport()

        {

            string s = "";

            // The raw parameter text is returned without interpretation; Ausfuehren turns on
            // document import only for 1, JA or TRUE.
            m_FormHaupt.GibParAllg("Excel-Export > Spleißmodule > Import in DokuVwg", ref s, false);

            return s;

        }



        /// <summary>

        /// Holt Parameter fuer fgDateienBehalten aus Tabelle

        /// </summary>

        /// <returns></returns>

        private string GibfgDateienBehalten()

        {

            string s = "";

            // The raw parameter text is returned without interpretation; only 1, JA or TRUE keep
            // older generated documents.
            m_FormHaupt.GibParAllg("Excel-Export > Spleißmodule > Alte Exporte behalten", ref s, false);

            return s;

        }



        /// <summary>

        /// Holt Parameter fuer Exportformat aus Tabelle

        /// </summary>

        /// <returns></returns>

        private string GibfgFormate()

        {

            string s = "";

            // Ausfuehren reads 0 as Excel only, 1 as PDF only and anything else, including a
            // missing value, as both.
            m_FormHaupt.GibParAllg("Excel-Export > Spleißmodule > Formate", ref s, false);

            return s;

        }



        /// <summary>

        /// Holt Parameter fuer weitere Stufen aus Tabelle

        /// </summary>

        /// <returns></returns>

        private string GibWeitereStufen()

        {

            // Default is 0 extra levels; it is restored when the parameter is missing because
            // GibParAllg might have changed s before failing.
            string s = "0";

            if (!m_FormHaupt.GibParAllg("Excel-Export > Spleißmodule > Weitere Stufen", ref s, false))

            {

                s = "0";

            }



            return s;

        }



        /// <summary>

        /// Sucht zu übergebenem Spaltenname im DataGrid dessen Index

        /// </summary>

        /// <param name="dgv"></param>

        /// <param name="SpaltenName"></param>

        /// <param name="fgFlrMdg"></param>

        /// <returns></returns>

        private int SpaltenIndex(DataGridView dgv, string SpaltenName, bool fgFlrMdg)

        {

            // An empty name cannot match meaningfully, since an empty regex alternative would
            // match every header.
            if (String.IsNullOrEmpty(SpaltenName))

            {

                return -1;

            }



            int Spalte = -1;

            // The columns searched are those of the main form's grid.
            foreach (DataGridViewColumn dgc in m_FormHaupt.m_DataGrid.Columns)

            {

                // The header is tested as a case-insensitive regular expression against the name
                // or the text m_Dol.Ueb returns for it, and a match anywhere in the header counts.
                // The first matching column from the left wins, so for ID_GUID a header such as
                // ID_GUID_X further left would be taken.
                if (Regex.IsMatch(dgc.HeaderText, SpaltenName + "|" + m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName), RegexOptions.IgnoreCase))

                {

                    Spalte = dgc.Index;

                    break;

                }

            }

            if (Spalte == -1)

            {

                // With fgFlrMdg set, a message naming the missing column is shown before -1 is
                // returned.
                if (fgFlrMdg)

                {

                    SYVELIO.MeldungsFenster.Zeigen(String.Format(m_FormHaupt.m_Dol.Ueb("UDV", "kann Spalte '{0}' nicht finden!"), m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName)));

                }

                return -1;

            }



            return Spalte;

        }



        /// <summary>

        /// Rueckgabe des Zelltextes aus Tabelle (mit Überprüfung)

        /// </summary>

        /// <param name="ws"></param>

        /// <param name="i"></param>

        /// <param name="j"></param>

        private string Zellentext(Excel.Worksheet ws, int i, int j)

        {

            try

            {

                // ZellenName(i, j) addresses row i and column j, both starting at 1.
                Excel.Range r = ws.Range[SYVELIO.Excel.ZellenName(i, j)];



                // An empty cell has a null Value2, so ToString throws and the catch returns an
                // empty string; empty cells and access errors therefore read the same. Numeric
                // cells come back as the text of the double Value2, for example 12.
                string s = r.Value2.ToString();

                return s;

            }

            catch (Exception)

            {

                return "";

            }

        }



        /// <summary>

        /// Bestimmt die Excel-Version und schreibt diese in ExcelType

        /// </summary>

        /// <returns></returns>

        private bool ExcelVersionBestimmen()

        {

            try

            {

                // The default value of HKEY_CLASSES_ROOT\Excel.Application\CurVer has the form
                // Excel.Application.N; a missing key means no registered Excel and returns false.
                RegistryKey rKey = Registry.ClassesRoot.OpenSubKey(@"Excel.Application\CurVer");

                if (rKey == null)

                {

                    return false;

                }



                // The prefix is removed and the rest parsed, so Excel.Application.16 gives 16. A
                // missing default value makes ToString throw, which the catch turns into false.
                int ExcelVer = IntAusString(rKey.GetValue("").ToString().Replace("Excel.Application.", "").Trim());

                if (ExcelVer == int.MinValue)

                {

                    return false;

                }



                // Versions below 12 get xls, 12 and above xlsx; for example 11 gives xls and 16
                // gives xlsx.
                if (ExcelVer < 12)

                {

                    m_ExcelType = "xls";

                }

                else

                {

                    m_ExcelType = "xlsx";

                }

            }

            catch (Exception)

            {

                return false;

            }

            return true;

        }



        /// <summary>

        /// Ermittelt aus der angegebenen Zeichenkette einen Integer-Wert. Falls der angegebene String keine gültige Zahl enthält, wird der kleinstmögliche Integer-Wert zurückgegeben.

        /// </summary>

        /// <param name="s"></param>

        /// <returns></returns>

        private int IntAusString(string s)

        {

            // The value is whatever int.TryParse leaves in iWert; the success flag of TryParse is
            // not checked here.
            int iWert = int.MinValue;



            int.TryParse(s, out iWert);



            return iWert;

        }

        #endregion



        #region Öffentliche Klassenverfahren

        /// <summary>

        /// Startet die UVZ L(W)LSpleissuuebersicht Excel Export Funktion

        /// </summary>

        /// <returns></returns>

        public bool Ausfuehren()

        {

            // True only when the ids come from the grid and exactly one row is selected; it is
            // passed to Export as fgDateiOeffnen so a single overview stays open in Excel. With
            // ids from the caller it stays false.
            bool fgEinzeln = false;



            // All parameters are read before any check, so the switches hold for every id of this
            // run.
            string wertStatus = GibfgStatus();

            string wertZiel = GibfgZiel();

            string wertBuendelnummern = GibfgBuendelnummern();

            string wertBuendelfarben = GibfgBuendelfarben();

            string wertKabelnummern = GibfgKabelnummern();

            string wertKassettennummern = GibfgKassettennummern();

            string wertDienst = GibfgDienst();

            string wertDokuImport = GibfgDokuImport();

            string wertDateienBehalten = GibfgDateienBehalten();

            string wertFormate = GibfgFormate();

            string wertWeitereStufen = GibWeitereStufen();



            // Each switch accepts 1, or JA or TRUE in any letter case, after trimming; any other
            // value, including an empty string, leaves the switch off.
            if (wertStatus.Trim() == "1" || wertStatus.Trim().ToUpper() == "JA" || wertStatus.Trim().ToUpper() == "TRUE")

            {

                m_fgStatus = true;

            }



            if (wertZiel.Trim() == "1" || wertZiel.Trim().ToUpper() == "JA" || wertZiel.Trim().ToUpper() == "TRUE")

            {

                m_fgZiel = true;

            }



            if (wertBuendelnummern.Trim() == "1" || wertBuendelnummern.Trim().ToUpper() == "JA" || wertBuendelnummern.Trim().ToUpper() == "TRUE")

            {

                m_fgBuendelnummern = true;

            }



            if (wertBuendelfarben.Trim() == "1" || wertBuendelfarben.Trim().ToUpper() == "JA" || wertBuendelfarben.Trim().ToUpper() == "TRUE")

            {

                m_fgBuendelfarben = true;

            }



            if (wertKabelnummern.Trim() == "1" || wertKabelnummern.Trim().ToUpper() == "JA" || wertKabelnummern.Trim().ToUpper() == "TRUE")

            {

                m_fgKabelnummern = true;

            }



            if (wertKassettennummern.Trim() == "1" || wertKassettennummern.Trim().ToUpper() == "JA" || wertKassettennummern.Trim().ToUpper() == "TRUE")

            {

                m_fgKassettennummern = true;

            }



            if (wertDienst.Trim() == "1" || wertDienst.Trim().ToUpper() == "JA" || wertDienst.Trim().ToUpper() == "TRUE")

            {

                m_fgDienst = true;

            }



            if (wertDokuImport.Trim() == "1" || wertDokuImport.Trim().ToUpper() == "JA" || wertDokuImport.Trim().ToUpper() == "TRUE")

            {

                m_fgDokuImport = true;

            }



            if (wertDateienBehalten.Trim() == "1" || wertDateienBehalten.Trim().ToUpper() == "JA" || wertDateienBehalten.Trim().ToUpper() == "TRUE")

            {

                m_fgDateienBehalten = true;

            }



            // Formate 0 files only the workbook, 1 only the PDF, anything else both. These flags
            // affect only the files for the document database; the copy into the export folder is
            // always a workbook.
            if (wertFormate.Trim() == "0")

            {

                m_fgExcel = true;

                m_fgPDF = false;

            }

            else if (wertFormate.Trim() == "1")

            {

                m_fgExcel = false;

                m_fgPDF = true;

            }

            else

            {

                m_fgExcel = true;

                m_fgPDF = true;

            }



            // A non-numeric value sets 0, so no extra ancestor entries are written.
            if (!int.TryParse(wertWeitereStufen, out m_WeitereStufen))

            {

                m_WeitereStufen = 0;

            }



            // The grid is read only when the caller left m_Ids empty; otherwise the ids given by
            // the caller are used and the grid selection is ignored.
            if (m_Ids.Count < 1)

            {

                m_fgExtern = false;



                DataGridViewSelectedRowCollection dgr = m_FormHaupt.m_DataGrid.SelectedRows;

                if (dgr.Count < 1)

                {

                    SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Datensatz!");

                    return false;

                }



                string Feldname = "ID_GUID";

                // The grid must show a column whose header matches ID_GUID, because its cell
                // values become the ids for the SQL and the document rows.
                int FeldnameIndex = SpaltenIndex(m_FormHaupt.m_DataGrid, Feldname, true);

                if (FeldnameIndex == -1)

                {

                    SYVELIO.MeldungsFenster.Zeigen(String.Format("kann Spalte '{0}' nicht finden!", Feldname));

                    return false;

                }



                if (dgr.Count == 1)

                {

                    fgEinzeln = true;

                }



                int IndexIndex = -1;



                // With document import every row also needs its identifier path, so the table info
                // must name that column and the grid must show it. The database connection is
                // opened here once for all rows.
                if (m_fgDokuImport)

                {

                    if (String.IsNullOrWhiteSpace(m_FormHaupt.m_TabellenInfo.BezeichnerPfadFeld))

                    {

                        MeldungsFenster.Zeigen(String.Format("Bezeichnerpfad nicht gesetzt!"));

                        return false;

                    }



                    IndexIndex = SpaltenIndex(m_FormHaupt.m_DataGrid, m_FormHaupt.m_TabellenInfo.BezeichnerPfadFeld, true);

                    if (IndexIndex == -1)

                    {

                        SYVELIO.MeldungsFenster.Zeigen(String.Format("kann Spalte '{0}' nicht finden!", m_FormHaupt.m_TabellenInfo.BezeichnerPfadFeld));

                        return false;

                    }



                    if (!DokuDBVerbindungHerstellen())

                    {

                        SYVELIO.MeldungsFenster.Zeigen(String.Format("Verbindung zur Dokumentendatenbank fehlgeschlagen!"));

                        return false;

                    }

                }



                //ueber Datagrid-Zeilen

                for (int i = 0; i < dgr.Count; i++)

                {

                    ExportObjekt eo = new ExportObjekt();



                    // The id is the text of the ID_GUID cell in the selected row; rows are taken
                    // in the order of SelectedRows.
                    eo.m_Id = dgr[i].Cells[FeldnameIndex].Value.ToString();

                    if (m_fgDokuImport)

                    {

                        eo.m_BezeichnerPfad = dgr[i].Cells[IndexIndex].Value.ToString();

                    }



                    m_Ids.Add(eo);

                }

            }

            else if (m_fgDokuImport)

            {

                if (!DokuDBVerbindungHerstellen())

                {

                    SYVELIO.MeldungsFenster.Zeigen(String.Format("Verbindung zur Dokumentendatenbank fehlgeschlagen!"));

                    return false;

                }

            }



            // The export folder is resolved once for all ids; outside document import this can
            // show a message and fall back to the desktop.
            m_ExcelPfadNeu = GibExportPfad();



            // The progress bar counts ids and advances only after an id has been exported without
            // failure.
            ToolStripProgressBar tspb = m_FormHaupt.pbSQLite;

            tspb.Visible = true;

            tspb.Minimum = 0;

            tspb.Maximum = m_Ids.Count;

            tspb.Value = 0;



            ToolStripLabel tsl = m_FormHaupt.lbProgressBar;

            tsl.Text = "Spleißübersichten erstellen";

            tsl.Visible = true;



            for (int iRow = 0; iRow < m_Ids.Count; iRow++)

            {

                string Id = m_Ids[iRow].m_Id;

                string Bezeichnerpfad = "";



                if (m_fgDokuImport)

                {

                    Bezeichnerpfad = m_Ids[iRow].m_BezeichnerPfad;

                }



                // The first id whose Export returns false stops the loop, so later ids are not
                // exported. Save failures inside Export set the error flag but still return true
                // and let the loop continue.
                if (!Export(Id, Bezeichnerpfad, fgEinzeln))

                {

                    m_fgFehlerVorhanden = true;

                    break;

                }



                tspb.Value++;

                // DoEvents lets the form repaint the progress bar between the long Excel steps.
                Application.DoEvents();

            }



            tspb.Visible = false;

            tsl.Visible = false;



            if (m_fgFehlerVorhanden)

            {

                m_fgZeigeLog = true;

            }



            // The grid is reloaded only for grid-driven runs, since only those started from the
            // grid selection.
            if (!m_fgExtern)

            {

                m_FormHaupt.DataGridFuellen("", true);

            }



            // The database connection and log are closed before OeffneLog, so Notepad opens a log
            // that is no longer being written.
            VerbindungenSchliessen();

            OeffneLog();



            if (!m_fgExtern)

            {

                SYVELIO.MeldungsFenster.Zeigen("Spleißübersichten erstellt.");

            }



            // True only when no id set the shared error flag during this run.
            return !m_fgFehlerVorhanden;

        }



        /// <summary>

        /// Fuehrt die eigentliche Exportfunktion aus

        /// </summary>

        /// <returns></returns>

        private bool Export(string Id, string Bezeichnerpfad, bool fgDateiOeffnen)

        {

            // Excel-Übersicht erzeugen



            m_SQL = SQL(Id);



            // An empty query, from a missing parameter, is the only case reported by message here;
            // the id is counted as failed.
            if (string.IsNullOrEmpty(m_SQL.Trim()))

            {

                SYVELIO.MeldungsFenster.Zeigen("Ungültiger SQL! Bitte prüfen Sie den Parameter: \"Excel-Export > Spleißmodule > SQL\"");

                return false;

            }



            // The XML writer receives this base name with the short date of the current culture;
            // the final file names are built later in the method.
            string DateInamePlatzhalter = "(UDV_Export)_(Spleißkassette)_{0}.xls";



            string BerichtName = String.Format(DateInamePlatzhalter, DateTime.Now.ToShortDateString());



            // The writer runs m_SQL on the main form's database and writes the result to a file
            // whose path is later read from AusExcelPfad. That file is opened in Excel next and
            // deleted near the end of this method.
            ExcelXMLSchreiben Reportschreiben = new ExcelXMLSchreiben();

            Reportschreiben.EinDBFactory = m_FormHaupt.m_DB;

            Reportschreiben.EinSQL = m_SQL;

            Reportschreiben.EinExcelStarten = false;

            Reportschreiben.EinDialogSpeichernUnter = false;

            Reportschreiben.EinTabellenBlattName = "Export";

            Reportschreiben.EinDateiName = BerichtName;

            Reportschreiben.EinMetadatenAusgeben = false;



            // A failed writer run returns false, which stops Ausfuehren from exporting further
            // ids.
            if (!Reportschreiben.ErzeugeExcelXml())

            {

                return false;

            }



            // Excel-Übersicht formatieren



            GC.Collect();



            // A new Excel instance is started for every export; DisplayAlerts is off so that
            // merges and saves run without prompts and take Excel's default answers.
            Excel.Application xlApp = new Excel.Application();

            xlApp.DisplayAlerts = false;



            string xlPfad = Reportschreiben.AusExcelPfad;



            Excel.Workbook xlWB = xlApp.Workbooks.Open(xlPfad, 0, false, 5, "", "", false, Excel.XlPlatform.xlWindows, "", true, false, 0, true, false, false);



            // The active sheet of the opened file is the one written by ExcelXMLSchreiben and is
            // the only sheet formatted.
            Excel.Worksheet xlWS = xlApp.ActiveSheet as Excel.Worksheet;



            // Verschiebung der Spalten im Tabellenblatt, je nachdem ob der Ausgabe vorbereitet wurde



            int Status = 1;

            // Base positions in the query result without status column: Ziel 1, left cable 2,
            // bundle number 3, bundle colour 4, fibre 5, cassette 6, cassette fibre 7, Spleiss 8.
            // Status and Ziel both start at 1 because a status column, when present, takes column
            // 1 and pushes Ziel to 2.
            int Kabelnummer = 2;

            int Buendelnummer = 3;

            int Buendelfarbe = 4;

            int Fasernummer = 5;

            int Ziel = 1;

            int Kassettennummer = 6;

            int Kassettenfaser = 7;

            int Spleiss = 8;



            int Splitter = 9;



            // Without splitters the right fibre column follows Spleiss directly at 9; with
            // splitters the Splitter column takes 9 and everything from the right fibre onwards
            // moves one further. For example, Dienst is 14 without and 15 with splitters.
            int Splittelfaser = m_fgSplitter ? 10 : 9;

            int Buendelnummer2 = m_fgSplitter ? 11 : 10;

            int Buendelfarbe2 = m_fgSplitter ? 12 : 11;

            int Kabelnummer2 = m_fgSplitter ? 13 : 12;

            int Ziel2 = m_fgSplitter ? 14 : 13;

            int Dienst = m_fgSplitter ? 15 : 14;

            int Bemerkungen = m_fgSplitter ? 16 : 15;



            // IndexMax is the first column after the regular data. Without splitters and without
            // Status it is 15, so Knoten, Ort and Name are read from columns 15, 16 and 17 further
            // down.
            int IndexMax = m_fgSplitter ? 16 : 15;



            // With a status column everything except Status moves one to the right. Without
            // splitters this gives Ziel 2, left cable 3, Dienst 15 and IndexMax 16.
            if (m_fgStatus)

            {

                Kabelnummer++;

                Buendelnummer++;

                Buendelfarbe++;

                Fasernummer++;

                Ziel++;

                Kassettennummer++;

                Kassettenfaser++;

                Spleiss++;

                Splittelfaser++;

                Splitter++;

                Buendelnummer2++;

                Buendelfarbe2++;

                Kabelnummer2++;

                Ziel2++;

                Dienst++;

                Bemerkungen++;

                IndexMax++;

            }



            // An optional Bemerkungen column is detected only by its header text in row 1. If it
            // is present, the three trailing Knoten/Ort/Name columns start one column later.
            String BemerkungenText = Zellentext(xlWS, 1, Bemerkungen);

            bool fgBemerkungen = false;

            // The header comparison ignores letter case; only an exact Bemerkungen header enables
            // the extra column.
            if (BemerkungenText.ToUpper() == "BEMERKUNGEN")

            {

                IndexMax++;

                fgBemerkungen = true;

            }



            // These texts are written as provisional row 2 headers and then serve as case labels
            // for the number formats below, so each text must match its case label exactly.
            string Status_Name = "Status";

            string Kabelnummer_Name = m_fgSplitter ? "Kabel / Splitter links" : "Kabel links";

            string Buendelnummer_Name = "Bündel Nr. links";

            string Buendelfarbe_Name = "Bündel Farbe links";

            string Fasernummer_Name = "Faser Nr. links";

            string Ziel_Name = "Fasern links";

            string Kassettennummer_Name = "Kasette";

            string Kassettenfaser_Name = "Kasette Faser";

            string Spleiss_Name = "Spleiß";

            string Splitter_Name = "Splitter";

            string Splitterfaser_Name = "Faser Nr. rechts";

            string Buendelnummer2_Name = "Bündel Nr. rechts";

            string Buendelfarbe2_Name = "Bündel Farbe rechts";

            string Kabelnummer2_Name = "Kabel rechts";

            string Ziel2_Name = "Fasern rechts";

            string Dienst_Name = "Funktion";

            string Bemerkungen_Name = "Bemerkungen";



            // Fenster auf erste Zelle setzen

            xlApp.ActiveWindow.FreezePanes = false;

            // Any frozen panes or split in the opened file are removed before rows are inserted
            // above the data.
            xlApp.ActiveWindow.SplitRow = 0;



            // Zeile oben einfügen

            Excel.Range xlRa = xlWS.Rows[1] as Excel.Range;

            // After this insert the former header row is row 2 and data starts in row 3; all
            // positions until the next insert rely on that.
            xlRa.Insert(Excel.XlInsertShiftDirection.xlShiftDown);



            // erste Zelle bunt farbig darstellen

            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(1, 1), SYVELIO.Excel.ZellenName(1, 1)];

            xlRa.Interior.Color = ColorTranslator.ToOle(Color.RoyalBlue);



            // Titelzeile

            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(3, 1), SYVELIO.Excel.ZellenName(3, 1)];

            xlRa.Activate();

            // Knoten, Ort and Name are read from the first data row only and treated as the same
            // for every row. With status and Bemerkungen, IndexMax is 17, so they come from
            // columns 17, 18 and 19.
            string Knoten = Zellentext(xlWS, 3, IndexMax);

            string Name = Zellentext(xlWS, 3, IndexMax + 2);

            string Ort = Zellentext(xlWS, 3, IndexMax + 1);



            // die drei letzten Spalten der dritten Zeile löschen - die Daten sind bereits in der Titelzeile

            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(3, IndexMax + 2), Type.Missing];

            // The three trailing columns are deleted from the rightmost one leftwards, so deleting
            // one does not shift the positions of those still to be deleted.
            xlRa.EntireColumn.Delete();

            SYVELIO.Allgemein.ComObjektFreigeben(xlRa);



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(3, IndexMax + 1), Type.Missing];

            xlRa.EntireColumn.Delete();

            SYVELIO.Allgemein.ComObjektFreigeben(xlRa);



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(3, IndexMax), Type.Missing];

            xlRa.EntireColumn.Delete();

            SYVELIO.Allgemein.ComObjektFreigeben(xlRa);



            // alle Rahmen entfernen

            xlRa = xlWS.UsedRange;

            // The whole used range, including header rows, is cleared of borders and fills and set
            // to a black, non-bold Arial 11 base before any styling is applied.
            xlRa.Borders[Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Excel.XlLineStyle.xlLineStyleNone;

            xlRa.Borders[Excel.XlBordersIndex.xlEdgeTop].LineStyle = Excel.XlLineStyle.xlLineStyleNone;

            xlRa.Borders[Excel.XlBordersIndex.xlEdgeLeft].LineStyle = Excel.XlLineStyle.xlLineStyleNone;

            xlRa.Borders[Excel.XlBordersIndex.xlEdgeRight].LineStyle = Excel.XlLineStyle.xlLineStyleNone;

            xlRa.Borders[Excel.XlBordersIndex.xlInsideHorizontal].LineStyle = Excel.XlLineStyle.xlLineStyleNone;

            xlRa.Borders[Excel.XlBordersIndex.xlInsideVertical].LineStyle = Excel.XlLineStyle.xlLineStyleNone;



            // Hintergrund weiss, Schrift schwarz nicht fett

            xlRa.Interior.ColorIndex = 0;

            xlRa.Font.Color = ColorTranslator.ToOle(Color.Black);

            xlRa.Font.Bold = false;



            // Schriftart

            xlRa.Cells.Font.Name = "Arial";

            xlRa.Cells.Font.Size = 11;



            // Rahmen in unterer Zelle dünn, Titelzeile ohne Inhalt

            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(3, 1), SYVELIO.Excel.ZellenName(xlWS.UsedRange.Rows.Count, xlWS.UsedRange.Columns.Count)];

            // Every data cell from row 3 to the end of the used range gets hairline borders.
            xlRa.Borders[Excel.XlBordersIndex.xlEdgeBottom].Weight = Excel.XlBorderWeight.xlHairline;

            xlRa.Borders[Excel.XlBordersIndex.xlEdgeTop].Weight = Excel.XlBorderWeight.xlHairline;

            xlRa.Borders[Excel.XlBordersIndex.xlEdgeLeft].Weight = Excel.XlBorderWeight.xlHairline;

            xlRa.Borders[Excel.XlBordersIndex.xlEdgeRight].Weight = Excel.XlBorderWeight.xlHairline;

            xlRa.Borders[Excel.XlBordersIndex.xlInsideHorizontal].Weight = Excel.XlBorderWeight.xlHairline;

            xlRa.Borders[Excel.XlBordersIndex.xlInsideVertical].Weight = Excel.XlBorderWeight.xlHairline;



            // Rahmen für Titel

            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(1, 1), SYVELIO.Excel.ZellenName(2, xlWS.UsedRange.Columns.Count)];

            // The two header rows get continuous grid lines and a thin outline.
            xlRa.Borders[Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Excel.XlLineStyle.xlContinuous;

            xlRa.Borders[Excel.XlBordersIndex.xlEdgeTop].LineStyle = Excel.XlLineStyle.xlContinuous;

            xlRa.Borders[Excel.XlBordersIndex.xlEdgeLeft].LineStyle = Excel.XlLineStyle.xlContinuous;

            xlRa.Borders[Excel.XlBordersIndex.xlEdgeRight].LineStyle = Excel.XlLineStyle.xlContinuous;

            xlRa.Borders[Excel.XlBordersIndex.xlInsideHorizontal].LineStyle = Excel.XlLineStyle.xlContinuous;

            xlRa.Borders[Excel.XlBordersIndex.xlInsideVertical].LineStyle = Excel.XlLineStyle.xlContinuous;

            xlRa.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);



            // Hintergrund Anschlussdose orange

            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(3, Kassettennummer), SYVELIO.Excel.ZellenName(xlWS.UsedRange.Rows.Count, Kassettennummer)];

            // The two cassette columns are filled orange and the Spleiss column yellow, from the
            // first data row down.
            xlRa.Interior.Color = ColorTranslator.ToOle(Color.Orange);

            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(3, Kassettenfaser), SYVELIO.Excel.ZellenName(xlWS.UsedRange.Rows.Count, Kassettenfaser)];

            xlRa.Interior.Color = ColorTranslator.ToOle(Color.Orange);

            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(3, Spleiss), SYVELIO.Excel.ZellenName(xlWS.UsedRange.Rows.Count, Spleiss)];

            xlRa.Interior.Color = ColorTranslator.ToOle(Color.Yellow);



            if (m_fgStatus)

            {

                // Status cells are coloured by exact text: Planung gets orange-red, Bestand light
                // green, and any other value keeps its fill. The loop starts at row 1, so header
                // rows are checked as well.
                for (int i = 1; i <= xlWS.UsedRange.Rows.Count; i++)

                {

                    if (Zellentext(xlWS, i, Status) == "Planung")

                    {

                        xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(i, Status), SYVELIO.Excel.ZellenName(i, Status)];

                        xlRa.Interior.Color = ColorTranslator.ToOle(Color.OrangeRed);

                    }

                    else if (Zellentext(xlWS, i, Status) == "Bestand")

                    {

                        xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(i, Status), SYVELIO.Excel.ZellenName(i, Status)];

                        xlRa.Interior.Color = ColorTranslator.ToOle(Color.LightGreen);

                    }

                }

            }



            // Spaltennamen einfügen

            List<string> SpaltenNamen = new List<string>();

            // The list is built in the exact column order of the query result, since entry n is
            // written to column n of row 2. Without status, Ziel_Name goes to column 1; with
            // status it goes to column 2.
            if (m_fgStatus)

            {

                SpaltenNamen.Add(Status_Name);

            }



            SpaltenNamen.Add(Ziel_Name);

            SpaltenNamen.Add(Kabelnummer_Name);

            SpaltenNamen.Add(Buendelnummer_Name);

            SpaltenNamen.Add(Buendelfarbe_Name);

            SpaltenNamen.Add(Fasernummer_Name);

            SpaltenNamen.Add(Kassettennummer_Name);

            SpaltenNamen.Add(Kassettenfaser_Name);

            SpaltenNamen.Add(Spleiss_Name);



            // The Splitter name is added only for the splitter layout, matching the extra column
            // at position 9 or 10.
            if (m_fgSplitter)

            {

                SpaltenNamen.Add(Splitter_Name);

            }



            SpaltenNamen.Add(Splitterfaser_Name);

            SpaltenNamen.Add(Buendelnummer2_Name);

            SpaltenNamen.Add(Buendelfarbe2_Name);

            SpaltenNamen.Add(Kabelnummer2_Name);

            SpaltenNamen.Add(Ziel2_Name);

            SpaltenNamen.Add(Dienst_Name);



            if (fgBemerkungen)

            {

                SpaltenNamen.Add(Bemerkungen_Name);

            }



            // The provisional headers replace the query's column names in row 2; writing stops at
            // the first cell that cannot be set.
            for (int i = 1; i <= SpaltenNamen.Count; i++)

            {

                try

                {

                    xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(2, i), SYVELIO.Excel.ZellenName(2, i)];



                    if (xlRa == null)

                    {

                        break;

                    }



                    xlRa.Value2 = SpaltenNamen[i - 1];

                }

                catch (Exception)

                {

                    break;

                }

            }



            // Spaltenüberschriften einlesen

            List<string> Spaltennamen_Excel = new List<string>();

            // The headers are read back from row 2 until the first empty cell, up to 99 columns;
            // an empty cell makes ToString throw and the catch ends the loop.
            for (int i = 1; i < 100; i++)

            {

                try

                {

                    xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(2, i), SYVELIO.Excel.ZellenName(2, i)];

                    if (xlRa == null)

                    {

                        break;

                    }

                    string Spalten = xlRa.Value2.ToString();

                    if (Spalten == "")

                    {

                        break;

                    }

                    Spaltennamen_Excel.Add(Spalten);

                }

                catch (Exception)

                {

                    break;

                }

            }



            // Zellen je Spalte als Zahl oder Text formatieren

            int SpaltenIndex = -1;



            // For each known name its 1-based column is looked up and the data rows below it get a
            // number format: 0 shows whole numbers, @ stores text. Without status, Kasette is
            // found at list index 5 and formatted in column 6.
            foreach (string s in SpaltenNamen)

            {

                SpaltenIndex = -1;

                for (int i = 0; i < Spaltennamen_Excel.Count; i++)

                {

                    if (Spaltennamen_Excel[i] == s)

                    {

                        SpaltenIndex = i;

                        break;

                    }

                }



                if (SpaltenIndex != -1)

                {

                    SpaltenIndex += 1;

                    xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(3, SpaltenIndex), SYVELIO.Excel.ZellenName(xlWS.UsedRange.Rows.Count, SpaltenIndex)];



                    switch (s)

                    {

                        case "Kabel links":

                        case "Kabel / Splitter links":

                        case "Kabel rechts":

                        case "Bündel Nr. links":

                        case "Faser Nr. rechts":

                        case "Bündel Nr. rechts":

                        case "Faser Nr. links":

                        case "Kasette":

                        case "Kasette Faser":

                            xlRa.NumberFormat = "0";

                            break;

                        case "Bemerkungen":

                        case "Fasern links":

                        case "Fasern rechts":

                        case "Status":

                        case "Spleiß":

                        case "Bündel Farbe links":

                        case "Bündel Farbe rechts":

                        case "Splitter":

                        case "Funktion":

                            xlRa.NumberFormat = "@";

                            break;

                    }

                }

            }



            // Inhalt jeweils mit der Verriegelung der davorstehenden Spalte verleichen und bei Unterschied einen neuen Rahmen ansetzen



            if (m_Rahmen != null)

            {

                m_Rahmen = null;

            }

            m_Rahmen = new List<Rangekoordinaten>();



            if (m_ZielLinks != null)

            {

                m_ZielLinks = null;

            }

            m_ZielLinks = new List<Rangekoordinaten>();



            if (m_BuendelNrLinks != null)

            {

                m_BuendelNrLinks = null;

            }

            m_BuendelNrLinks = new List<Rangekoordinaten>();



            if (m_BuendelFarbeLinks != null)

            {

                m_BuendelFarbeLinks = null;

            }

            m_BuendelFarbeLinks = new List<Rangekoordinaten>();



            if (m_KabelNrLinks != null)

            {

                m_KabelNrLinks = null;

            }

            m_KabelNrLinks = new List<Rangekoordinaten>();



            if (m_ZielRechts != null)

            {

                m_ZielRechts = null;

            }

            m_ZielRechts = new List<Rangekoordinaten>();



            if (m_BuendelNrRechts != null)

            {

                m_BuendelNrRechts = null;

            }

            m_BuendelNrRechts = new List<Rangekoordinaten>();



            if (m_BuendelFarbeRechts != null)

            {

                m_BuendelFarbeRechts = null;

            }

            m_BuendelFarbeRechts = new List<Rangekoordinaten>();



            if (m_KabelNrRechts != null)

            {

                m_KabelNrRechts = null;

            }

            m_KabelNrRechts = new List<Rangekoordinaten>();



            if (m_KassetteNr != null)

            {

                m_KassetteNr = null;

            }

            m_KassetteNr = new List<Rangekoordinaten>();



            if (m_Dienst != null)

            {

                m_Dienst = null;

            }

            m_Dienst = new List<Rangekoordinaten>();



            // Columns that may be merged are centred vertically so a merged cell shows its value
            // in the middle of the block; numeric key columns are also centred horizontally.
            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(3, Ziel), SYVELIO.Excel.ZellenName(xlWS.UsedRange.Rows.Count, Ziel)];

            xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(3, Buendelnummer), SYVELIO.Excel.ZellenName(xlWS.UsedRange.Rows.Count, Buendelnummer)];

            xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

            xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(3, Buendelfarbe), SYVELIO.Excel.ZellenName(xlWS.UsedRange.Rows.Count, Buendelfarbe)];

            xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

            xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(3, Kabelnummer), SYVELIO.Excel.ZellenName(xlWS.UsedRange.Rows.Count, Kabelnummer)];

            xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

            xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(3, Buendelnummer2), SYVELIO.Excel.ZellenName(xlWS.UsedRange.Rows.Count, Buendelnummer2)];

            xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

            xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(3, Buendelfarbe2), SYVELIO.Excel.ZellenName(xlWS.UsedRange.Rows.Count, Buendelfarbe2)];

            xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

            xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(3, Kabelnummer2), SYVELIO.Excel.ZellenName(xlWS.UsedRange.Rows.Count, Kabelnummer2)];

            xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

            xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(3, Ziel2), SYVELIO.Excel.ZellenName(xlWS.UsedRange.Rows.Count, Ziel2)];

            xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(3, Dienst), SYVELIO.Excel.ZellenName(xlWS.UsedRange.Rows.Count, Dienst)];

            xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(3, Kassettennummer), SYVELIO.Excel.ZellenName(xlWS.UsedRange.Rows.Count, Kassettennummer)];

            xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

            xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;



            // Run detection: Index holds the first row of the current run. When row i differs from
            // row Index, rows Index to i-1 form a range and row i starts the next one; at the last
            // row the open run is closed. For cassette values 1,1,2,2,2 in rows 3 to 7, this gives
            // ranges 3-4 and 5-7. With a single data row the loop does not run and no range is
            // recorded.
            int Index = 3;



            for (int i = 4; i <= xlWS.UsedRange.Rows.Count; i++)

            {

                if (Zellentext(xlWS, i, Kassettennummer) != Zellentext(xlWS, Index, Kassettennummer))

                {

                    m_Rahmen.Add(new Rangekoordinaten(Index, 1, i - 1, xlWS.UsedRange.Columns.Count));

                    Index = i;

                }



                if (i == xlWS.UsedRange.Rows.Count)

                {

                    m_Rahmen.Add(new Rangekoordinaten(Index, 1, i, xlWS.UsedRange.Columns.Count));

                }

            }



            // A Ziel run also ends where the left cable or the cassette changes, so a merged Ziel
            // cell never spans two cables or two cassettes.
            if (m_fgZiel)

            {

                Index = 3;



                for (int i = 4; i <= xlWS.UsedRange.Rows.Count; i++)

                {

                    if (Zellentext(xlWS, i, Ziel) != Zellentext(xlWS, Index, Ziel) || Zellentext(xlWS, i, Kabelnummer) != Zellentext(xlWS, Index, Kabelnummer) || Zellentext(xlWS, i, Kassettennummer) != Zellentext(xlWS, Index, Kassettennummer))

                    {

                        m_ZielLinks.Add(new Rangekoordinaten(Index, Ziel, i - 1, Ziel));

                        Index = i;

                    }



                    if (i == xlWS.UsedRange.Rows.Count)

                    {

                        m_ZielLinks.Add(new Rangekoordinaten(Index, Ziel, i, Ziel));

                    }

                }

            }



            // The same run detection as above, keyed on the left bundle number together with the
            // left cable and cassette.
            if (m_fgBuendelnummern)

            {

                Index = 3;



                for (int i = 4; i <= xlWS.UsedRange.Rows.Count; i++)

                {

                    if (Zellentext(xlWS, i, Buendelnummer) != Zellentext(xlWS, Index, Buendelnummer) || Zellentext(xlWS, i, Kabelnummer) != Zellentext(xlWS, Index, Kabelnummer) || Zellentext(xlWS, i, Kassettennummer) != Zellentext(xlWS, Index, Kassettennummer))

                    {

                        m_BuendelNrLinks.Add(new Rangekoordinaten(Index, Buendelnummer, i - 1, Buendelnummer));

                        Index = i;

                    }



                    if (i == xlWS.UsedRange.Rows.Count)

                    {

                        m_BuendelNrLinks.Add(new Rangekoordinaten(Index, Buendelnummer, i, Buendelnummer));

                    }

                }

            }



            // Keyed on the left bundle colour, the left cable and the cassette.
            if (m_fgBuendelfarben)

            {

                Index = 3;



                for (int i = 4; i <= xlWS.UsedRange.Rows.Count; i++)

                {

                    if (Zellentext(xlWS, i, Buendelfarbe) != Zellentext(xlWS, Index, Buendelfarbe) || Zellentext(xlWS, i, Kabelnummer) != Zellentext(xlWS, Index, Kabelnummer) || Zellentext(xlWS, i, Kassettennummer) != Zellentext(xlWS, Index, Kassettennummer))

                    {

                        m_BuendelFarbeLinks.Add(new Rangekoordinaten(Index, Buendelfarbe, i - 1, Buendelfarbe));

                        Index = i;

                    }



                    if (i == xlWS.UsedRange.Rows.Count)

                    {

                        m_BuendelFarbeLinks.Add(new Rangekoordinaten(Index, Buendelfarbe, i, Buendelfarbe));

                    }

                }

            }



            // Cable runs are bounded only by the cassette, so one cable within one cassette
            // becomes one merged cell.
            if (m_fgKabelnummern)

            {

                Index = 3;



                for (int i = 4; i <= xlWS.UsedRange.Rows.Count; i++)

                {

                    if (Zellentext(xlWS, i, Kabelnummer) != Zellentext(xlWS, Index, Kabelnummer) || Zellentext(xlWS, i, Kassettennummer) != Zellentext(xlWS, Index, Kassettennummer))

                    {

                        m_KabelNrLinks.Add(new Rangekoordinaten(Index, Kabelnummer, i - 1, Kabelnummer));

                        Index = i;

                    }



                    if (i == xlWS.UsedRange.Rows.Count)

                    {

                        m_KabelNrLinks.Add(new Rangekoordinaten(Index, Kabelnummer, i, Kabelnummer));

                    }

                }

            }



            // Right-hand side: the runs use the right cable column, while the cassette still
            // bounds every run.
            if (m_fgZiel)

            {

                Index = 3;



                for (int i = 4; i <= xlWS.UsedRange.Rows.Count; i++)

                {

                    if (Zellentext(xlWS, i, Ziel2) != Zellentext(xlWS, Index, Ziel2) || Zellentext(xlWS, i, Kabelnummer2) != Zellentext(xlWS, Index, Kabelnummer2) || Zellentext(xlWS, i, Kassettennummer) != Zellentext(xlWS, Index, Kassettennummer))

                    {

                        m_ZielRechts.Add(new Rangekoordinaten(Index, Ziel2, i - 1, Ziel2));

                        Index = i;

                    }



                    if (i == xlWS.UsedRange.Rows.Count)

                    {

                        m_ZielRechts.Add(new Rangekoordinaten(Index, Ziel2, i, Ziel2));

                    }

                }

            }



            // Keyed on the right bundle number, the right cable and the cassette.
            if (m_fgBuendelnummern)

            {

                Index = 3;



                for (int i = 4; i <= xlWS.UsedRange.Rows.Count; i++)

                {

                    if (Zellentext(xlWS, i, Buendelnummer2) != Zellentext(xlWS, Index, Buendelnummer2) || Zellentext(xlWS, i, Kabelnummer2) != Zellentext(xlWS, Index, Kabelnummer2) || Zellentext(xlWS, i, Kassettennummer) != Zellentext(xlWS, Index, Kassettennummer))

                    {

                        m_BuendelNrRechts.Add(new Rangekoordinaten(Index, Buendelnummer2, i - 1, Buendelnummer2));

                        Index = i;

                    }



                    if (i == xlWS.UsedRange.Rows.Count)

                    {

                        m_BuendelNrRechts.Add(new Rangekoordinaten(Index, Buendelnummer2, i, Buendelnummer2));

                    }

                }

            }



            // Keyed on the right bundle colour, the right cable and the cassette.
            if (m_fgBuendelfarben)

            {

                Index = 3;



                for (int i = 4; i <= xlWS.UsedRange.Rows.Count; i++)

                {

                    if (Zellentext(xlWS, i, Buendelfarbe2) != Zellentext(xlWS, Index, Buendelfarbe2) || Zellentext(xlWS, i, Kabelnummer2) != Zellentext(xlWS, Index, Kabelnummer2) || Zellentext(xlWS, i, Kassettennummer) != Zellentext(xlWS, Index, Kassettennummer))

                    {

                        m_BuendelFarbeRechts.Add(new Rangekoordinaten(Index, Buendelfarbe2, i - 1, Buendelfarbe2));

                        Index = i;

                    }



                    if (i == xlWS.UsedRange.Rows.Count)

                    {

                        m_BuendelFarbeRechts.Add(new Rangekoordinaten(Index, Buendelfarbe2, i, Buendelfarbe2));

                    }

                }

            }



            // Keyed on the right cable and the cassette.
            if (m_fgKabelnummern)

            {

                Index = 3;



                for (int i = 4; i <= xlWS.UsedRange.Rows.Count; i++)

                {

                    if (Zellentext(xlWS, i, Kabelnummer2) != Zellentext(xlWS, Index, Kabelnummer2) || Zellentext(xlWS, i, Kassettennummer) != Zellentext(xlWS, Index, Kassettennummer))

                    {

                        m_KabelNrRechts.Add(new Rangekoordinaten(Index, Kabelnummer2, i - 1, Kabelnummer2));

                        Index = i;

                    }



                    if (i == xlWS.UsedRange.Rows.Count)

                    {

                        m_KabelNrRechts.Add(new Rangekoordinaten(Index, Kabelnummer2, i, Kabelnummer2));

                    }

                }

            }



            // A Dienst run ends where the Dienst value, the cassette or the right cable changes.
            if (m_fgDienst)

            {

                Index = 3;



                for (int i = 4; i <= xlWS.UsedRange.Rows.Count; i++)

                {

                    if (Zellentext(xlWS, i, Dienst) != Zellentext(xlWS, Index, Dienst) || Zellentext(xlWS, i, Kassettennummer) != Zellentext(xlWS, Index, Kassettennummer) || Zellentext(xlWS, i, Kabelnummer2) != Zellentext(xlWS, Index, Kabelnummer2))

                    {

                        m_Dienst.Add(new Rangekoordinaten(Index, Dienst, i - 1, Dienst));

                        Index = i;

                    }



                    if (i == xlWS.UsedRange.Rows.Count)

                    {

                        m_Dienst.Add(new Rangekoordinaten(Index, Dienst, i, Dienst));

                    }

                }

            }



            // Cassette runs use only the cassette column, matching the blocks in m_Rahmen.
            if (m_fgKassettennummern)

            {

                Index = 3;



                for (int i = 4; i <= xlWS.UsedRange.Rows.Count; i++)

                {

                    if (Zellentext(xlWS, i, Kassettennummer) != Zellentext(xlWS, Index, Kassettennummer))

                    {

                        m_KassetteNr.Add(new Rangekoordinaten(Index, Kassettennummer, i - 1, Kassettennummer));

                        Index = i;

                    }



                    if (i == xlWS.UsedRange.Rows.Count)

                    {

                        m_KassetteNr.Add(new Rangekoordinaten(Index, Kassettennummer, i, Kassettennummer));

                    }

                }

            }



            // Rahmen setzten

            foreach (Rangekoordinaten r in m_Rahmen)

            {

                // Each cassette block gets a medium outline across all used columns, separating
                // cassettes visually.
                xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(r.m_AnfangZeile, r.m_AnfangSpalte), SYVELIO.Excel.ZellenName(r.m_EndeZeile, r.m_EndeSpalte)];

                xlRa.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlMedium, Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

            }



            // leere Zellen je nach Einstellung zusammenfassen

            if (m_fgZiel)

            {

                // Merging a run keeps only the value of its top cell, so a repeated value is shown
                // once per run; the switches decide which columns are merged.
                foreach (Rangekoordinaten r in m_ZielLinks)

                {

                    xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(r.m_AnfangZeile, r.m_AnfangSpalte), SYVELIO.Excel.ZellenName(r.m_EndeZeile, r.m_EndeSpalte)];

                    xlRa.Merge(Type.Missing);

                }

            }



            if (m_fgBuendelnummern)

            {

                foreach (Rangekoordinaten r in m_BuendelNrLinks)

                {

                    xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(r.m_AnfangZeile, r.m_AnfangSpalte), SYVELIO.Excel.ZellenName(r.m_EndeZeile, r.m_EndeSpalte)];

                    xlRa.Merge(Type.Missing);

                }

            }



            if (m_fgBuendelfarben)

            {

                foreach (Rangekoordinaten r in m_BuendelFarbeLinks)

                {

                    xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(r.m_AnfangZeile, r.m_AnfangSpalte), SYVELIO.Excel.ZellenName(r.m_EndeZeile, r.m_EndeSpalte)];

                    xlRa.Merge(Type.Missing);

                }

            }



            if (m_fgKabelnummern)

            {

                foreach (Rangekoordinaten r in m_KabelNrLinks)

                {

                    xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(r.m_AnfangZeile, r.m_AnfangSpalte), SYVELIO.Excel.ZellenName(r.m_EndeZeile, r.m_EndeSpalte)];

                    xlRa.Merge(Type.Missing);

                }

            }



            if (m_fgZiel)

            {

                foreach (Rangekoordinaten r in m_ZielRechts)

                {

                    xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(r.m_AnfangZeile, r.m_AnfangSpalte), SYVELIO.Excel.ZellenName(r.m_EndeZeile, r.m_EndeSpalte)];

                    xlRa.Merge(Type.Missing);

                }

            }



            if (m_fgBuendelnummern)

            {

                foreach (Rangekoordinaten r in m_BuendelNrRechts)

                {

                    xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(r.m_AnfangZeile, r.m_AnfangSpalte), SYVELIO.Excel.ZellenName(r.m_EndeZeile, r.m_EndeSpalte)];

                    xlRa.Merge(Type.Missing);

                }

            }



            if (m_fgBuendelfarben)

            {

                foreach (Rangekoordinaten r in m_BuendelFarbeRechts)

                {

                    xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(r.m_AnfangZeile, r.m_AnfangSpalte), SYVELIO.Excel.ZellenName(r.m_EndeZeile, r.m_EndeSpalte)];

                    xlRa.Merge(Type.Missing);

                }

            }



            if (m_fgKabelnummern)

            {

                foreach (Rangekoordinaten r in m_KabelNrRechts)

                {

                    xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(r.m_AnfangZeile, r.m_AnfangSpalte), SYVELIO.Excel.ZellenName(r.m_EndeZeile, r.m_EndeSpalte)];

                    xlRa.Merge(Type.Missing);

                }

            }



            if (m_fgDienst)

            {

                foreach (Rangekoordinaten r in m_Dienst)

                {

                    xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(r.m_AnfangZeile, r.m_AnfangSpalte), SYVELIO.Excel.ZellenName(r.m_EndeZeile, r.m_EndeSpalte)];

                    xlRa.Merge(Type.Missing);

                }

            }



            if (m_fgKassettennummern)

            {

                foreach (Rangekoordinaten r in m_KassetteNr)

                {

                    xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(r.m_AnfangZeile, r.m_AnfangSpalte), SYVELIO.Excel.ZellenName(r.m_EndeZeile, r.m_EndeSpalte)];

                    xlRa.Merge(Type.Missing);

                }

            }



            // Rahmen vor Spaltenueberschriften zeichnen

            if (m_fgStatus)

            {

                // Medium outlines are drawn around the column groups over the data rows: left
                // connection from Ziel to fibre, cassette from cassette number to Spleiss or
                // Splitter, and right connection from the right fibre to Ziel2; Status and
                // Bemerkungen get their own outlines.
                xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(3, Status), SYVELIO.Excel.ZellenName(xlWS.UsedRange.Rows.Count, Status)];

                xlRa.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlMedium, Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

            }



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(3, Ziel), SYVELIO.Excel.ZellenName(xlWS.UsedRange.Rows.Count, Fasernummer)];

            xlRa.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlMedium, Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);



            if (m_fgSplitter)

            {

                xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(3, Kassettennummer), SYVELIO.Excel.ZellenName(xlWS.UsedRange.Rows.Count, Splitter)];

                xlRa.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlMedium, Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

            }

            else

            {

                xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(3, Kassettennummer), SYVELIO.Excel.ZellenName(xlWS.UsedRange.Rows.Count, Spleiss)];

                xlRa.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlMedium, Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

            }



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(3, Splittelfaser), SYVELIO.Excel.ZellenName(xlWS.UsedRange.Rows.Count, Ziel2)];

            xlRa.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlMedium, Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);



            if (fgBemerkungen)

            {

                xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(3, Bemerkungen), SYVELIO.Excel.ZellenName(xlWS.UsedRange.Rows.Count, Bemerkungen)];

                xlRa.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlMedium, Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

            }



            // Spaltenüberschriften setzen

            if (m_fgStatus)

            {

                xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(1, Status), Type.Missing];

                // The final two-row header starts here and overwrites the provisional row 2 texts,
                // which were needed only for the number-format lookup. Most columns merge rows 1
                // and 2 into one 9-point cell.
                xlRa.Value2 = Status_Name;



                xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(1, Status), SYVELIO.Excel.ZellenName(2, Status)];

                xlRa.Cells.Font.Size = 9;

                xlRa.Merge(Type.Missing);

                xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

                xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

            }



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(1, Ziel), Type.Missing];

            // Row 1 shows Ziel as the heading over the left Ziel column.
            xlRa.Value2 = "Ziel";



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(1, Ziel), SYVELIO.Excel.ZellenName(2, Ziel)];

            xlRa.Cells.Font.Size = 9;

            xlRa.Merge(Type.Missing);

            xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

            xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(1, Kabelnummer), Type.Missing];

            // The left cable heading also mentions splitters in the splitter layout, matching the
            // provisional name chosen earlier.
            xlRa.Value2 = m_fgSplitter ? "Kabel / Splitter" : "Kabel";



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(1, Kabelnummer), SYVELIO.Excel.ZellenName(2, Kabelnummer)];

            xlRa.Cells.Font.Size = 9;

            xlRa.Merge(Type.Missing);

            xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

            xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(1, Buendelnummer), Type.Missing];

            xlRa.Value2 = "Bündel";



            // Bündel spans both bundle columns in row 1, while row 2 splits into Nr. and Farbe.
            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(1, Buendelnummer), SYVELIO.Excel.ZellenName(1, Buendelfarbe)];

            xlRa.Cells.Font.Size = 9;

            xlRa.Merge(Type.Missing);

            xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

            xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(2, Buendelnummer), Type.Missing];

            xlRa.Value2 = "Nr.";



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(2, Buendelnummer), SYVELIO.Excel.ZellenName(2, Buendelnummer)];

            xlRa.Cells.Font.Size = 9;

            xlRa.Merge(Type.Missing);

            xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

            xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(2, Buendelfarbe), Type.Missing];

            xlRa.Value2 = "Farbe";



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(2, Buendelfarbe), SYVELIO.Excel.ZellenName(2, Buendelfarbe)];

            xlRa.Cells.Font.Size = 9;

            xlRa.Merge(Type.Missing);

            xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

            xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;



            // The same vertical merge is applied to the left fibre, the two cassette columns and
            // Spleiss, each with its own heading.
            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(1, Fasernummer), Type.Missing];

            xlRa.Value2 = "Faser";



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(1, Fasernummer), SYVELIO.Excel.ZellenName(2, Fasernummer)];

            xlRa.Cells.Font.Size = 9;

            xlRa.Merge(Type.Missing);

            xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

            xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(1, Kassettennummer), Type.Missing];

            xlRa.Value2 = "Nummer";



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(1, Kassettennummer), SYVELIO.Excel.ZellenName(2, Kassettennummer)];

            xlRa.Cells.Font.Size = 9;

            xlRa.Merge(Type.Missing);

            xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

            xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(1, Kassettenfaser), Type.Missing];

            xlRa.Value2 = "Faser";



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(1, Kassettenfaser), SYVELIO.Excel.ZellenName(2, Kassettenfaser)];

            xlRa.Cells.Font.Size = 9;

            xlRa.Merge(Type.Missing);

            xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

            xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(1, Spleiss), Type.Missing];

            xlRa.Value2 = "Spleiß";



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(1, Spleiss), SYVELIO.Excel.ZellenName(2, Spleiss)];

            xlRa.Cells.Font.Size = 9;

            xlRa.Merge(Type.Missing);

            xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

            xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;



            if (m_fgSplitter)

            {

                // The Splitter heading exists only in the splitter layout, where the Splitter
                // column sits between Spleiss and the right fibre.
                xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(1, Splitter), Type.Missing];

                xlRa.Value2 = "Splitter";



                xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(1, Splitter), SYVELIO.Excel.ZellenName(2, Splitter)];

                xlRa.Cells.Font.Size = 9;

                xlRa.Merge(Type.Missing);

                xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

                xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

            }



            // The right-hand headings repeat the left-hand pattern for the right fibre, bundle,
            // cable and Ziel columns, followed by Dienst.
            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(1, Splittelfaser), Type.Missing];

            xlRa.Value2 = "Faser";



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(1, Splittelfaser), SYVELIO.Excel.ZellenName(2, Splittelfaser)];

            xlRa.Cells.Font.Size = 9;

            xlRa.Merge(Type.Missing);

            xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

            xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(1, Buendelnummer2), Type.Missing];

            xlRa.Value2 = "Bündel";



            // As on the left, Bündel spans both right bundle columns in row 1, with Nr. and Farbe
            // in row 2.
            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(1, Buendelnummer2), SYVELIO.Excel.ZellenName(1, Buendelfarbe2)];

            xlRa.Cells.Font.Size = 9;

            xlRa.Merge(Type.Missing);

            xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

            xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(2, Buendelnummer2), Type.Missing];

            xlRa.Value2 = "Nr.";



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(2, Buendelnummer2), SYVELIO.Excel.ZellenName(2, Buendelnummer2)];

            xlRa.Cells.Font.Size = 9;

            xlRa.Merge(Type.Missing);

            xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

            xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(2, Buendelfarbe2), Type.Missing];

            xlRa.Value2 = "Farbe";



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(2, Buendelfarbe2), SYVELIO.Excel.ZellenName(2, Buendelfarbe2)];

            xlRa.Cells.Font.Size = 9;

            xlRa.Merge(Type.Missing);

            xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

            xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(1, Kabelnummer2), Type.Missing];

            xlRa.Value2 = "Kabel";



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(1, Kabelnummer2), SYVELIO.Excel.ZellenName(2, Kabelnummer2)];

            xlRa.Cells.Font.Size = 9;

            xlRa.Merge(Type.Missing);

            xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

            xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(1, Ziel2), Type.Missing];

            xlRa.Value2 = "Ziel";



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(1, Ziel2), SYVELIO.Excel.ZellenName(2, Ziel2)];

            xlRa.Cells.Font.Size = 9;

            xlRa.Merge(Type.Missing);

            xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

            xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(1, Dienst), Type.Missing];

            xlRa.Value2 = "Dienst";



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(1, Dienst), SYVELIO.Excel.ZellenName(2, Dienst)];

            xlRa.Cells.Font.Size = 9;

            xlRa.Merge(Type.Missing);

            xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

            xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;



            if (fgBemerkungen)

            {

                xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(1, Bemerkungen), Type.Missing];

                // The Bemerkungen heading is written only when the query delivered that column.
                xlRa.Value2 = Bemerkungen_Name;



                xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(1, Bemerkungen), SYVELIO.Excel.ZellenName(2, Bemerkungen)];

                xlRa.Cells.Font.Size = 9;

                xlRa.Merge(Type.Missing);

                xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

                xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

            }



            // Zeile einfügen

            xlRa = xlWS.Rows[3] as Excel.Range;

            // An empty row is inserted between the header and the data, moving the data down to
            // row 4.
            xlRa.Insert(Type.Missing, Type.Missing);



            // Zeilenhöhe

            xlRa = xlWS.Rows[3] as Excel.Range;

            // The inserted spacer row is 10 points high and filled orange, with a thin top border
            // and a medium right edge.
            xlRa.RowHeight = 10;



            // Farbe setzen

            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(3, 1), SYVELIO.Excel.ZellenName(3, xlWS.UsedRange.Columns.Count)];

            xlRa.Borders[Excel.XlBordersIndex.xlEdgeTop].LineStyle = Excel.XlLineStyle.xlContinuous;

            xlRa.Borders[Excel.XlBordersIndex.xlEdgeTop].Weight = Excel.XlBorderWeight.xlThin;

            xlRa.Borders[Excel.XlBordersIndex.xlEdgeRight].Weight = Excel.XlBorderWeight.xlMedium;

            xlRa.Interior.Color = ColorTranslator.ToOle(Color.Orange);



            // Titel einfügen

            xlRa = xlWS.Rows[1] as Excel.Range;

            // Six rows are inserted at the top, so the header moves to rows 7 and 8, the spacer to
            // row 9 and the data to row 10 onwards. Rows 1 to 6 take the title block and the group
            // headings.
            xlRa.Insert(Excel.XlInsertShiftDirection.xlShiftDown);

            xlRa.Insert(Excel.XlInsertShiftDirection.xlShiftDown);

            xlRa.Insert(Excel.XlInsertShiftDirection.xlShiftDown);

            xlRa.Insert(Excel.XlInsertShiftDirection.xlShiftDown);

            xlRa.Insert(Excel.XlInsertShiftDirection.xlShiftDown);

            xlRa.Insert(Excel.XlInsertShiftDirection.xlShiftDown);



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(1, 1), Type.Missing];

            // Row 1 holds the title, merged across all used columns in bold Arial 14.
            xlRa.Value2 = "Übersicht Spleißkassetten";



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(1, 1), SYVELIO.Excel.ZellenName(1, xlWS.UsedRange.Columns.Count)];

            xlRa.Merge(Type.Missing);

            xlRa.Cells.Font.Name = "Arial";

            xlRa.Font.Bold = true;

            xlRa.Cells.Font.Size = 14;



            // Ü-Name und Co

            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(2, 1), Type.Missing];

            // Rows 2 to 4 hold the labels in column 1 and the values in column 2, merged up to the
            // third-last used column. With 15 used columns the values span columns 2 to 13,
            // leaving 14 and 15 for the date and author block.
            xlRa.Value2 = "Knoten:";



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(3, 1), Type.Missing];

            xlRa.Value2 = "Ort:";



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(4, 1), Type.Missing];

            xlRa.Value2 = "Name:";



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(2, 1), SYVELIO.Excel.ZellenName(4, 1)];

            xlRa.Cells.Font.Name = "Arial";

            xlRa.Font.Bold = true;

            xlRa.Cells.Font.Size = 12;

            xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;

            xlRa.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(2, 2), Type.Missing];

            // Knoten, Ort and Name are the texts taken earlier from the deleted trailing columns;
            // their merged cells use the text format so numeric-looking names are kept as written.
            xlRa.Value2 = Knoten;



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(2, 2), SYVELIO.Excel.ZellenName(2, xlWS.UsedRange.Columns.Count - 2)];

            xlRa.Merge(Type.Missing);

            xlRa.Cells.Font.Name = "Arial";

            xlRa.Cells.Font.Size = 11;

            xlRa.NumberFormat = "@";

            xlRa.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(3, 2), Type.Missing];

            xlRa.Value2 = Ort;



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(3, 2), SYVELIO.Excel.ZellenName(3, xlWS.UsedRange.Columns.Count - 2)];

            xlRa.Merge(Type.Missing);

            xlRa.Cells.Font.Name = "Arial";

            xlRa.Cells.Font.Size = 11;

            xlRa.NumberFormat = "@";

            xlRa.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(4, 2), Type.Missing];

            xlRa.Value2 = Name;



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(4, 2), SYVELIO.Excel.ZellenName(4, xlWS.UsedRange.Columns.Count - 2)];

            xlRa.Merge(Type.Missing);

            xlRa.Cells.Font.Name = "Arial";

            xlRa.Cells.Font.Size = 11;

            xlRa.NumberFormat = "@";

            xlRa.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(2, xlWS.UsedRange.Columns.Count - 1), Type.Missing];

            // The last two columns of row 2 hold the label Stand vom and the current short date of
            // the culture.
            xlRa.Value2 = "Stand vom:";



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(2, xlWS.UsedRange.Columns.Count - 1), SYVELIO.Excel.ZellenName(2, xlWS.UsedRange.Columns.Count - 1)];

            xlRa.Cells.Font.Name = "Arial";

            xlRa.Font.Bold = true;

            xlRa.Cells.Font.Size = 11;

            xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;

            xlRa.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(2, xlWS.UsedRange.Columns.Count), Type.Missing];

            xlRa.Value2 = DateTime.Now.ToShortDateString();



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(2, xlWS.UsedRange.Columns.Count), SYVELIO.Excel.ZellenName(2, xlWS.UsedRange.Columns.Count)];

            xlRa.Cells.Font.Name = "Arial";

            xlRa.Cells.Font.Size = 11;

            xlRa.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(3, xlWS.UsedRange.Columns.Count - 1), Type.Missing];

            // Row 3 holds the Ersteller label; its value cell is only styled and bordered and gets
            // no text.
            xlRa.Value2 = "Ersteller:";



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(3, xlWS.UsedRange.Columns.Count - 1), SYVELIO.Excel.ZellenName(3, xlWS.UsedRange.Columns.Count - 1)];

            xlRa.Cells.Font.Name = "Arial";

            xlRa.Font.Bold = true;

            xlRa.Cells.Font.Size = 11;

            xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;

            xlRa.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(3, xlWS.UsedRange.Columns.Count), SYVELIO.Excel.ZellenName(3, xlWS.UsedRange.Columns.Count)];

            xlRa.Cells.Font.Name = "Arial";

            xlRa.Cells.Font.Size = 11;

            xlRa.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlThin, Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(5, 1), SYVELIO.Excel.ZellenName(5, xlWS.UsedRange.Columns.Count)];

            // Row 5 is merged across the sheet and separates the title block from the group
            // headings.
            xlRa.Merge(Type.Missing);



            if (m_fgStatus)

            {

                // In the status column the group-heading row 6 is merged with the header row 7,
                // since status belongs to no group.
                xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(6, Status), SYVELIO.Excel.ZellenName(7, Status)];

                xlRa.Merge(Type.Missing);

            }



            // Abschlussdose und Co

            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(6, Ziel), Type.Missing];

            // Row 6 holds the group headings: left connection over Ziel to fibre, cassette over
            // the cassette columns, and right connection over the right fibre to Ziel2.
            xlRa.Value2 = "Anschluss links";



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(6, Ziel), SYVELIO.Excel.ZellenName(6, Fasernummer)];

            xlRa.Cells.Font.Name = "Arial";

            xlRa.Cells.Font.Size = 9;

            xlRa.Merge(Type.Missing);

            xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

            xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;



            // In the splitter layout the cassette group reaches up to the Splitter column;
            // otherwise it ends at Spleiss.
            if (m_fgSplitter)

            {

                xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(6, Kassettennummer), Type.Missing];

                xlRa.Value2 = "Kasette";



                xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(6, Kassettennummer), SYVELIO.Excel.ZellenName(6, Splitter)];

                xlRa.Cells.Font.Name = "Arial";

                xlRa.Cells.Font.Size = 9;

                xlRa.Merge(Type.Missing);

                xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

                xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

            }

            else

            {

                xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(6, Kassettennummer), Type.Missing];

                xlRa.Value2 = "Kasette";



                xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(6, Kassettennummer), SYVELIO.Excel.ZellenName(6, Spleiss)];

                xlRa.Cells.Font.Name = "Arial";

                xlRa.Cells.Font.Size = 9;

                xlRa.Merge(Type.Missing);

                xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

                xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

            }



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(6, Splittelfaser), Type.Missing];

            xlRa.Value2 = "Anschluss rechts";



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(6, Splittelfaser), SYVELIO.Excel.ZellenName(6, Ziel2)];

            xlRa.Cells.Font.Name = "Arial";

            xlRa.Cells.Font.Size = 9;

            xlRa.Merge(Type.Missing);

            xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

            xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;



            // Dienst and Bemerkungen have no group heading, so rows 6 and 7 are merged in their
            // columns as well.
            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(6, Dienst), SYVELIO.Excel.ZellenName(7, Dienst)];

            xlRa.Merge(Type.Missing);



            if (fgBemerkungen)

            {

                xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(6, Bemerkungen), SYVELIO.Excel.ZellenName(7, Bemerkungen)];

                xlRa.Merge(Type.Missing);

            }



            // Umrahmung

            if (m_fgStatus)

            {

                // Each group, including its heading and both header rows, rows 6 to 8, gets a
                // medium outline matching the outlines of the data area.
                xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(6, Status), SYVELIO.Excel.ZellenName(8, Status)];

                xlRa.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlMedium, Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

            }



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(6, Ziel), SYVELIO.Excel.ZellenName(8, Fasernummer)];

            xlRa.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlMedium, Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);



            if (m_fgSplitter)

            {

                xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(6, Kassettennummer), SYVELIO.Excel.ZellenName(8, Splitter)];

                xlRa.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlMedium, Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

            }

            else

            {

                xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(6, Kassettennummer), SYVELIO.Excel.ZellenName(8, Spleiss)];

                xlRa.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlMedium, Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

            }



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(6, Splittelfaser), SYVELIO.Excel.ZellenName(8, Ziel2)];

            xlRa.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlMedium, Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(6, Dienst), SYVELIO.Excel.ZellenName(8, Dienst)];

            xlRa.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlMedium, Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);



            if (fgBemerkungen)

            {

                xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(6, Bemerkungen), SYVELIO.Excel.ZellenName(8, Bemerkungen)];

                xlRa.BorderAround2(Excel.XlLineStyle.xlContinuous, Excel.XlBorderWeight.xlMedium, Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

            }



            // Spalten zentrieren

            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(8, Kabelnummer), SYVELIO.Excel.ZellenName(xlWS.UsedRange.Rows.Count, Kabelnummer)];

            // Number columns are centred from row 8, the second header row, down to the end of the
            // data.
            xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

            xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(8, Fasernummer), SYVELIO.Excel.ZellenName(xlWS.UsedRange.Rows.Count, Fasernummer)];

            xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

            xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(8, Spleiss), SYVELIO.Excel.ZellenName(xlWS.UsedRange.Rows.Count, Spleiss)];

            xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

            xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;



            if (m_fgSplitter)

            {

                xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(8, Splitter), SYVELIO.Excel.ZellenName(xlWS.UsedRange.Rows.Count, Splitter)];

                xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

                xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;

            }



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(8, Kassettenfaser), SYVELIO.Excel.ZellenName(xlWS.UsedRange.Rows.Count, Kassettenfaser)];

            xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

            xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(8, Splittelfaser), SYVELIO.Excel.ZellenName(xlWS.UsedRange.Rows.Count, Splittelfaser)];

            xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

            xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;



            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(8, Kabelnummer2), SYVELIO.Excel.ZellenName(xlWS.UsedRange.Rows.Count, Kabelnummer2)];

            xlRa.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

            xlRa.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;



            // Papierformat einstellen

            string _Parameter = "Excel-Export > Spleißmodule > Orientierung";

            // The module's own orientation parameter is used first, then the general one if that
            // is empty; only 1 gives portrait, any other value landscape.
            string orientierung = "";

            m_FormHaupt.GibParAllg(_Parameter, ref orientierung, false);

            if (String.IsNullOrEmpty(orientierung.Trim())) m_FormHaupt.GibParAllg("Excel-Export > Orientierung", ref orientierung, false);

            if (orientierung.ToUpper().Trim() == "1")

            {

                xlWS.PageSetup.Orientation = Excel.XlPageOrientation.xlPortrait;

            }

            else

            {

                xlWS.PageSetup.Orientation = Excel.XlPageOrientation.xlLandscape;

            }



            _Parameter = "Excel-Export > Spleißmodule > Papiergröße";

            // Paper size uses the same fallback; A3, A4, A5, B4 and B5 are recognised in any
            // letter case, and anything else gives A4.
            string papiergroesse = "";

            m_FormHaupt.GibParAllg(_Parameter, ref papiergroesse, false);

            if (String.IsNullOrEmpty(papiergroesse.Trim())) m_FormHaupt.GibParAllg("Excel-Export > Papiergröße", ref papiergroesse, false);

            if (papiergroesse.ToUpper().Trim() == "A3")

            {

                xlWS.PageSetup.PaperSize = Excel.XlPaperSize.xlPaperA3;

            }

            else if (papiergroesse.ToUpper().Trim() == "A4")

            {

                xlWS.PageSetup.PaperSize = Excel.XlPaperSize.xlPaperA4;

            }

            else if (papiergroesse.ToUpper().Trim() == "A5")

            {

                xlWS.PageSetup.PaperSize = Excel.XlPaperSize.xlPaperA5;

            }

            else if (papiergroesse.ToUpper().Trim() == "B4")

            {

                xlWS.PageSetup.PaperSize = Excel.XlPaperSize.xlPaperB4;

            }

            else if (papiergroesse.ToUpper().Trim() == "B5")

            {

                xlWS.PageSetup.PaperSize = Excel.XlPaperSize.xlPaperB5;

            }

            else

            {

                xlWS.PageSetup.PaperSize = Excel.XlPaperSize.xlPaperA4;

            }



            // Spalten automatisch anpassen

            xlRa = xlWS.UsedRange;

            // Column widths are fitted to content only after all texts and merges are in place.
            xlRa.Columns.AutoFit();



            // Fenster auf erste Zelle setzen

            xlRa = xlWS.Range[SYVELIO.Excel.ZellenName(3, xlWS.UsedRange.Columns.Count), SYVELIO.Excel.ZellenName(3, xlWS.UsedRange.Columns.Count)];

            xlRa.Activate();



            // Blattschoner einstellen

            xlWS.PageSetup.CenterHeader = Knoten;

            // The page header shows Knoten in the centre and the print date on the right through
            // the &D code; the footer prints the page number and page count through &P and &N.
            xlWS.PageSetup.CenterFooter = "Seite &P von &N";

            xlWS.PageSetup.RightHeader = "&D";

            // Turning zoom off with one page wide and no height limit makes Excel scale each sheet
            // to the page width while the number of pages follows the data length.
            xlWS.PageSetup.Zoom = false;

            xlWS.PageSetup.FitToPagesTall = false;

            xlWS.PageSetup.FitToPagesWide = 1;



            // datei anzeigen

            if (fgDateiOeffnen && !m_fgDokuImport)

            {

                // Excel is shown only for a single export from the grid without document import;
                // the window is minimised and then maximised. In every other case the instance
                // stays hidden and is closed below.
                xlApp.Visible = true;

                xlApp.ActiveWindow.WindowState = Excel.XlWindowState.xlMinimized;

                xlApp.ActiveWindow.WindowState = Excel.XlWindowState.xlMaximized;

            }

            else

            {

                xlApp.Visible = false;

            }



            // Datei-Pfade generieren

            String ExcelPfadXLS = Path.ChangeExtension(Reportschreiben.AusExcelPfad, "xls");



            // Datei löschen

            try

            {

                // The path of the XML output with its extension changed to xls is deleted if
                // possible; any error is ignored.
                File.Delete(ExcelPfadXLS);

            }

            catch (Exception)

            {

            }



            FileInfo fi = new FileInfo(Reportschreiben.AusExcelPfad);



            // Datei in Zielverzeichnis kopieren

            bool fgDateikopierenRes = false;



            // A folder copy is saved only when m_ExcelPfadNeu names an existing folder; with
            // document import it can be empty, and then only the document database receives files.
            if (!String.IsNullOrWhiteSpace(m_ExcelPfadNeu) && Directory.Exists(m_ExcelPfadNeu))

            {

                fgDateikopierenRes = true;

            }



            string ExcelPfadNeu = "";

            string DokuPfadNeu = "";

            string Dateiname = "";

            string DateinamePDF = "";



            bool fgExportOk = true;



            // Folder file name: time stamp, fixed tags, then Knoten and Ort in parentheses. With
            // Knoten K 12 and Ort Nord it ends in _(UDV_Export)_(Spleißkassette)_(K 12)_(Nord).
            Dateiname = String.Format("{2}-{3:00}-{4:00}_{5:00}-{6:00}-{7:00}_(UDV_Export)_(Spleißkassette)_({0})_({1})", Knoten, Ort, DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);



            // Document file name: a new GUID, _spleissuebersicht_, then Knoten and Ort
            // lower-cased, with spaces removed and ß, ä, ü, ö written as ss, ae, ue, oe.
            // Lower-casing first also converts capital umlauts, so Groß Ämt becomes grossaemt. The
            // GUID keeps names in the document folder unique without a collision check.
            string Dupli = String.Format("{0}_spleissuebersicht_{1}_{2}", Guid.NewGuid().ToString(), Knoten.ToLower().Replace(" ", "").Replace("ß", "ss").Replace("ä", "ae").Replace("ü", "ue").Replace("ö", "oe"), Ort.ToLower().Replace(" ", "").Replace("ß", "ss").Replace("ä", "ae").Replace("ü", "ue").Replace("ö", "oe"));

            string dateiZusatz = "";

            string Dateiendung = "";



            if (m_fgDokuImport)

            {

                // The PDF for the document database always lands in the document folder, next to
                // the workbook copy, under the same name with a .pdf extension.
                DateinamePDF = Path.Combine(m_DokuVwgOrdner, Dupli + ".pdf");

            }



            // Both branches follow the same steps; only the extension and the SaveAs file format
            // differ.
            if (m_ExcelType == "xlsx")

            {

                Dateiendung = ".xlsx";

                if (fgDateikopierenRes)

                {

                    ExcelPfadNeu = Path.Combine(m_ExcelPfadNeu, Dateiname + dateiZusatz + Dateiendung);

                }



                if (m_fgDokuImport)

                {

                    DokuPfadNeu = Path.Combine(m_DokuVwgOrdner, Dupli + Dateiendung);

                }



                // Outside document import an existing folder file gets a numbered suffix: if
                // X.xlsx exists, X_01.xlsx is tried, then X_02.xlsx and so on until a free name is
                // found.
                if (!m_fgDokuImport)

                {

                    if (fgDateikopierenRes)

                    {

                        int i = 1;

                        while (File.Exists(ExcelPfadNeu))

                        {

                            dateiZusatz = String.Format("_{0}", i.ToString("00"));

                            ExcelPfadNeu = Path.Combine(m_ExcelPfadNeu, Dateiname + dateiZusatz + Dateiendung);

                            i++;

                        }

                    }

                }

                try

                {

                    if (fgDateikopierenRes)

                    {

                        // Each SaveAs moves the open workbook to the new file, so the later
                        // document copy and the PDF are written from the same formatted workbook.
                        xlWB.SaveAs(ExcelPfadNeu, Excel.XlFileFormat.xlOpenXMLWorkbook, Type.Missing, Type.Missing, false, false, Excel.XlSaveAsAccessMode.xlNoChange, Excel.XlSaveConflictResolution.xlUserResolution, true, Type.Missing, Type.Missing, Type.Missing);

                    }



                    if (m_fgDokuImport)

                    {

                        if (m_fgExcel)

                        {

                            xlWB.SaveAs(DokuPfadNeu, Excel.XlFileFormat.xlOpenXMLWorkbook, Type.Missing, Type.Missing, false, false, Excel.XlSaveAsAccessMode.xlNoChange, Excel.XlSaveConflictResolution.xlUserResolution, true, Type.Missing, Type.Missing, Type.Missing);

                        }



                        if (m_fgPDF)

                        {

                            xlWB.ExportAsFixedFormat(Excel.XlFixedFormatType.xlTypePDF, DateinamePDF, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                        }

                    }

                }

                catch (Exception)

                {

                    if (m_Log != null)

                    {

                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("      \t  Datei konnte nicht temporär gespeichert werden. Dies könnte daran liegen, dass eine Datei mit gleichem Namen existiert, die nicht überschrieben werden kann!"));

                    }

                    m_fgFehlerVorhanden = true;

                    fgExportOk = false;

                }

            }

            else

            {

                Dateiendung = ".xls";

                if (fgDateikopierenRes)

                {

                    ExcelPfadNeu = Path.Combine(m_ExcelPfadNeu, Dateiname + dateiZusatz + Dateiendung);

                }



                if (m_fgDokuImport)

                {

                    DokuPfadNeu = Path.Combine(m_DokuVwgOrdner, Dupli + Dateiendung);

                }



                if (!m_fgDokuImport)

                {

                    if (fgDateikopierenRes)

                    {

                        int i = 1;

                        while (File.Exists(ExcelPfadNeu))

                        {

                            dateiZusatz = String.Format("_{0}", i.ToString("00"));

                            ExcelPfadNeu = Path.Combine(m_ExcelPfadNeu, Dateiname + dateiZusatz + Dateiendung);

                            i++;

                        }

                    }

                }

                try

                {

                    if (fgDateikopierenRes)

                    {

                        xlWB.SaveAs(ExcelPfadNeu, Excel.XlFileFormat.xlExcel5, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Excel.XlSaveAsAccessMode.xlNoChange);

                    }



                    if (m_fgDokuImport)

                    {

                        if (m_fgExcel)

                        {

                            xlWB.SaveAs(DokuPfadNeu, Excel.XlFileFormat.xlExcel5, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Excel.XlSaveAsAccessMode.xlNoChange);

                        }

                        if (m_fgPDF)

                        {

                            xlWB.ExportAsFixedFormat(Excel.XlFixedFormatType.xlTypePDF, DateinamePDF, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                        }

                    }

                }

                catch (Exception)

                {

                    if (m_Log != null)

                    {

                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("      \t  Datei konnte nicht temporär gespeichert werden. Dies könnte daran liegen, dass eine Datei mit gleichem Namen existiert, die nicht überschrieben werden kann!"));

                    }

                    m_fgFehlerVorhanden = true;

                    fgExportOk = false;

                }

            }



            // Datei löschen

            try

            {

                // The writer's output file is deleted after saving. When no SaveAs moved the
                // workbook away from it, Excel still holds the file open, the delete fails and
                // only a warning is logged.
                File.Delete(Reportschreiben.AusExcelPfad);

            }

            catch (Exception)

            {

                if (m_Log != null)

                {

                    m_Log.Eintrag(Log.Wichtigkeit.Warnung, String.Format("        \t  XML konnte nicht geloescht werden werden! Pfad: {0}", Reportschreiben.AusExcelPfad));

                }

            }



            // Datei in DokuVwg einpflegen

            if (fgExportOk && m_fgDokuImport)

            {

                if (!InDokuVwgUebertragen(Dupli + Dateiendung, Dupli + ".pdf", Id, Bezeichnerpfad))

                {

                    m_fgFehlerVorhanden = true;



                    // Datei löschen

                    try

                    {

                        File.Delete(DokuPfadNeu);

                    }

                    catch (Exception)

                    {

                        if (m_Log != null)

                        {

                            m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("      \t  Datei konnte nicht geloescht werden werden! Pfad: {0}", DokuPfadNeu));

                        }

                    }

                }

            }



            // xlApp und xlWS schließen

            if (!fgDateiOeffnen || m_fgDokuImport)

            {

                try

                {

                    while (Marshal.ReleaseComObject(xlWS) != 0)

                    {

                    }

                    xlWS = null;

                    GC.Collect();

                    GC.WaitForPendingFinalizers();

                }

                catch

                {

                }



                xlWB.Close(Type.Missing, Type.Missing, Type.Missing);

                xlApp.Quit();

                GC.Collect();

            }



            // Reaching the end counts as success even when a save failed, because such failures
            // are carried by m_fgFehlerVorhanden instead.
            return true;

        }



        private bool InDokuVwgUebertragen(string Dateiname, string DateinamePDF, string Id, string Bezeichnerpfad)

        {

            // The table id of the main form's table info becomes UDVTabId and, together with the
            // record id, identifies the record's documents.
            string TabId = m_FormHaupt.m_TabellenInfo.Id;

            string Bezeichnung = String.Format("Spleissübersicht vom {0}", DateTime.Now.ToString("dd.MM.yyyy"));

            // This fixed remark marks generated rows; the DELETE here and the select in
            // HoleDateinamen find older exports by it, so a different text would leave earlier
            // rows untouched.
            string Bemerkung = "Automatisch erzeugte Spleissübersicht";



            // SQLs erstellen

            List<string> SQLs = new List<string>();

            List<string> Alte = null;



            // alte Datei löschen

            if (!m_fgDateienBehalten)

            {

                Alte = HoleDateinamen(Id, TabId, Bemerkung);



                SQLs.Add(String.Format("DELETE FROM T_Dokumente WHERE UDVSchluesselWert = '{0}' AND UDVTabId = '{1}' AND Bemerkung = '{2}'", SQLWert(Id), SQLWert(TabId), Bemerkung));

            }



            // One row per enabled format; DateiName holds only the file name, relative to the
            // document folder.
            if (m_fgExcel)

            {

                SQLs.Add(String.Format("INSERT INTO T_Dokumente (Bezeichnung,DateiName,UDVSchluesselFeld,UDVSchluesselWert,UDVTabId,UDVBezeichnerPfad,Bemerkung,ErstelltAm) VALUES ('{0}','{1}','ID_GUID', '{2}','{3}','{4}','{5}',{6})", Bezeichnung, SQLWert(Dateiname), SQLWert(Id), SQLWert(TabId), SQLWert(Bezeichnerpfad), Bemerkung, AccessSQLAusDateTime(DateTime.Now)));

            }



            if (m_fgPDF)

            {

                SQLs.Add(String.Format("INSERT INTO T_Dokumente (Bezeichnung,DateiName,UDVSchluesselFeld,UDVSchluesselWert,UDVTabId,UDVBezeichnerPfad,Bemerkung,ErstelltAm) VALUES ('{0}','{1}','ID_GUID', '{2}','{3}','{4}','{5}',{6})", Bezeichnung, SQLWert(DateinamePDF), SQLWert(Id), SQLWert(TabId), SQLWert(Bezeichnerpfad), Bemerkung, AccessSQLAusDateTime(DateTime.Now)));

            }



            // Extra rows file the same document under ancestors of the identifier path. For
            // A>B>C>D with one extra level, i starts at 4-1-1 = 2 and one row is added with Ordner
            // D and path A>B>C. With two levels the rows are C\D under A>B and D under A>B>C.
            if (m_WeitereStufen > 0)

            {

                string[] tmpBPfad = Bezeichnerpfad.Split('>');

                if (tmpBPfad.Length > 1)

                {

                    // Too many levels are clamped to the root segment: for A>B>C>D with five
                    // levels i becomes 0, giving Ordner B\C\D under path A.
                    int i = tmpBPfad.Length - 1 - m_WeitereStufen;

                    if (i < 0)

                    {

                        i = 0;

                    }



                    do

                    {

                        string Ordner = "";

                        string BPfad = "";



                        // Ordner joins the segments after position i with backslashes, removing [,
                        // ] and : and trimming each segment.
                        for (int j = i; j < tmpBPfad.Length; j++)

                        {

                            if (j != i)

                            {

                                if (String.IsNullOrWhiteSpace(Ordner))

                                {

                                    Ordner += tmpBPfad[j].Replace("[", "").Replace(":", "").Replace("]", "").Trim();

                                }

                                else

                                {

                                    Ordner = Ordner + "\\" + tmpBPfad[j].Replace("[", "").Replace(":", "").Replace("]", "").Trim();

                                }

                            }

                        }



                        // BPfad joins the segments from 0 up to and including i with '>', keeping
                        // their original spacing; only the whole result is trimmed.
                        for (int j = 0; j <= i; j++)

                        {

                            if (String.IsNullOrWhiteSpace(BPfad))

                            {

                                BPfad += tmpBPfad[j];

                            }

                            else

                            {

                                BPfad = BPfad + ">" + tmpBPfad[j];

                            }



                        }



                        Ordner = Ordner.Trim();

                        BPfad = BPfad.Trim();



                        if (m_fgExcel)

                        {

                            SQLs.Add(String.Format("INSERT INTO T_Dokumente (Ordner,Bezeichnung,DateiName,UDVSchluesselFeld,UDVSchluesselWert,UDVTabId,UDVBezeichnerPfad,Bemerkung,ErstelltAm) VALUES ('{0}','{1}','{2}','ID_GUID', '{3}','{4}','{5}','{6}',{7})", SQLWert(Ordner), Bezeichnung, SQLWert(Dateiname), SQLWert(Id), SQLWert(TabId), SQLWert(BPfad), Bemerkung, AccessSQLAusDateTime(DateTime.Now)));

                        }



                        if (m_fgPDF)

                        {

                            SQLs.Add(String.Format("INSERT INTO T_Dokumente (Ordner,Bezeichnung,DateiName,UDVSchluesselFeld,UDVSchluesselWert,UDVTabId,UDVBezeichnerPfad,Bemerkung,ErstelltAm) VALUES ('{0}','{1}','{2}','ID_GUID', '{3}','{4}','{5}','{6}',{7})", SQLWert(Ordner), Bezeichnung, SQLWert(DateinamePDF), SQLWert(Id), SQLWert(TabId), SQLWert(BPfad), Bemerkung, AccessSQLAusDateTime(DateTime.Now)));

                        }



                        // The loop moves one level deeper each time and stops before the last
                        // segment, which is the record itself and is already covered by the rows
                        // above. A path without '>' adds no extra rows.
                        i++;

                    }

                    while (i < tmpBPfad.Length - 1);

                }

            }



            // All statements run in one transaction; if any fails, nothing is committed and the
            // older files stay on disk.
            if (!DokuDBSQLsAusfuehren(SQLs))

            {

                if (m_Log != null)

                {

                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("      \t  Bericht konnte nicht in DokuVwg eingetragen werden!"));

                }



                return false;

            }

            if (Alte != null)

            {

                // Every file is attempted; a failed delete is logged and the rest still run, and
                // the method reports success.
                foreach (string s in Alte)

                {

                    try

                    {

                        File.Delete(Path.Combine(m_DokuVwgOrdner, s));

                    }

                    catch (Exception)

                    {

                        if (m_Log != null)

                        {

                            m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("      \t  Alte Dateien konnten nicht vollständig gelöscht werden!"));

                        }

                    }

                }

            }

            return true;

        }



        /// <summary>

        /// Holt die betreffenden Dateinamen (für alte Archive)

        /// </summary>

        /// <returns></returns>

        private List<String> HoleDateinamen(string Id, string TabId, string Bemerkung)

        {

            List<string> Dateinamen = new List<string>();



            // Dateinamen aus Tabelle holen

            string SQL = String.Format("SELECT DateiName FROM T_Dokumente WHERE UDVSchluesselWert = '{0}' AND UDVTabId = '{1}' AND Bemerkung = '{2}'", SQLWert(Id), SQLWert(TabId), SQLWert(Bemerkung));

            // Returns null when the query fails, an empty list when there are no rows, and
            // otherwise the trimmed file names. The reader is closed on every path so the next
            // statement can use the connection.
            if (!m_DBDoku.SQLAbfrage(SQL))

            {

                if (m_Log != null)

                {

                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("      \t  Daten einlesen fehlgeschlagen! SQL: " + SQL));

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

                    m_Log.Eintrag(Log.Wichtigkeit.normal, String.Format("        \t  Keine Dateien zum Löschen vorhanden."));

                }



                if (m_DBDoku.Reader != null)

                {

                    m_DBDoku.Reader.Close();

                }



                return Dateinamen;

            }



            while (m_DBDoku.Reader.Read())

            {

                Dateinamen.Add(m_DBDoku.Reader["DateiName"].ToString().Trim());

            }



            if (m_DBDoku.Reader != null)

            {

                m_DBDoku.Reader.Close();

            }



            return Dateinamen;

        }



        /// <summary>

        /// Fragt Verbindung zur Datenbank ab, öffnet diese und führt die SQL-Anweisungen aus

        /// </summary>

        /// <returns></returns>

        private bool DokuDBSQLsAusfuehren(List<string> SQLs)

        {

            // All statements share one transaction; the first failing statement is logged, the
            // transaction is aborted and false is returned, so none of the statements take effect.
            m_DBDoku.TransaktionBeginnen();



            foreach (string s in SQLs)

            {

                if (!m_DBDoku.SQLAktion(s))

                {

                    if (m_Log != null)

                    {

                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t  Bericht konnte nicht in die DokuVwg geschrieben werden! SQL:\r\n\r\n" + s + "\r\n");

                    }



                    m_DBDoku.TransaktionAbbrechen();



                    return false;

                }

            }



            // The transaction is committed only after every statement has succeeded.
            m_DBDoku.TransaktionBeenden();

            

            return true;

        }



        /// <summary>

        /// Erstellt die SQL-Datumsangabe als String

        /// </summary>

        /// <param name="dt"></param>

        /// <returns></returns>

        private string AccessSQLAusDateTime(DateTime dt)

        {

            // DateTime.MinValue is written as SQL NULL; any other value becomes an Access CDATE
            // literal with only the date part, so the time of day is dropped.
            if (dt == DateTime.MinValue)

            {

                return "NULL";

            }



            return "CDATE('" + dt.ToString("yyyy-MM-dd") + "')";

        }



        private bool DokuDBVerbindungHerstellen()

        {

            // Both the database path and the document folder parameters must exist; a missing one
            // is logged and stops the document import.
            bool fgRes;



            // Pfad der DokuVwg bestimmen

            fgRes = m_FormHaupt.GibParAllg("DokuVwg > MdbPfad", ref m_DokuVwgMdb, false);

            if (!fgRes)

            {

                if (m_Log != null)

                {

                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("      \t  Parameter ermitteln fehlgeschlagen! Parameter: {0}", "DokuVwg > MdbPfad"));

                }

                return false;

            }



            fgRes = m_FormHaupt.GibParAllg("DokuVwg > OrdnerDokumente", ref m_DokuVwgOrdner, false);

            if (!fgRes)

            {

                if (m_Log != null)

                {

                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("      \t  Parameter ermitteln fehlgeschlagen! Parameter: {0}", "DokuVwg > OrdnerDokumente"));

                }

                return false;

            }



            if (m_DokuVwgMdb != "")

            {

                // The pattern ^\\|: treats a path that starts with a backslash or contains a colon
                // as absolute; any other path is joined to the folder of cvUDV.mdb and normalised,
                // so ..\Doku\doku.mdb becomes a full path beside that folder.
                if (!Regex.IsMatch(m_DokuVwgMdb, "^\\\\|:"))

                {

                    m_DokuVwgMdb = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), m_DokuVwgMdb));

                }



                // The document folder is resolved with the same rule, but only when a database
                // path is set.
                if (!Regex.IsMatch(m_DokuVwgOrdner, "^\\\\|:"))

                {

                    m_DokuVwgOrdner = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), m_DokuVwgOrdner));

                }

            }

            else

            {

                if (m_Log != null)

                {

                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("      \t  Pfad zur Dokumenten-DB ermitteln fehlgeschlagen!"));

                }

                return false;

            }



            // A new DB object is created for every call, replacing any earlier connection object
            // held in m_DBDoku.
            m_DBDoku = new SYVELIO.DB();

            m_DBDoku.FehlerMeldungAusgeben = false;



            string ConnString = String.Format("{0};Data Source={1};Persist Security Info=False", m_JetProvider, m_DokuVwgMdb);

            // A connection without password is tried first; only if it fails is the password from
            // the configuration added and a second attempt made.
            if (!m_DBDoku.Verbinden(ConnString))

            {

                string PW = GibMdbPasswort();



                ConnString = String.Format("{0};Data Source={1};Jet OLEDB:Database Password={2}", m_JetProvider, m_DokuVwgMdb, PW);

                if (!m_DBDoku.Verbinden(ConnString))

                {

                    if (m_Log != null)

                    {

                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("      \t  Verbindung zur Dokumenten-DB fehlgeschlagen! Pfad: {0}", m_DokuVwgMdb));

                    }

                    return false;

                }

            }



            return true;

        }



        #region Passwort-Verschluesselung

        /// <summary>

        /// Holt das entschlüsselte Passwort aus der Programmkonfiguration

        /// </summary>

        /// <returns></returns>

        private string GibMdbPasswort()

        {

            string XmlManagerPfad = m_ProgPfad;

            // The encrypted value is read from appSettings key PasswortParameterMdb in the
            // configuration of the executing assembly and then decrypted by
            // StringVerschluesselung.TripleDes.
            string EncryptedPasswort = ConfigurationManager.OpenExeConfiguration(XmlManagerPfad).AppSettings.Settings["PasswortParameterMdb"].Value;



            return StringVerschluesselung.TripleDes.Decrypt(EncryptedPasswort);

        }

        #endregion



        /// <summary>

        /// Verbindungen zu Datenbanken und Log-Datei schließen

        /// </summary>

        private void VerbindungenSchliessen()

        {

            // Each resource is closed only if it was created; m_DBDoku stays null when no document
            // import took place.
            if (m_DBDoku != null)

            {

                m_DBDoku.Schliessen();

            }



            if (m_Log != null)

            {

                m_Log.Schliessen();

            }

        }



        /// <summary>

        /// Öffnet das Log als normale Datei zur Ansicht, wenn Log vorhanden ist

        /// </summary>

        private void OeffneLog()

        {

            if (m_Log != null)

            {

                // The log is closed before Notepad opens it; the window opens only when an error
                // was recorded, and at most once per instance.
                m_Log.Schliessen();



                if (m_fgZeigeLog && !m_fgLogAngezeigt)

                {

                    m_fgLogAngezeigt = true;

                    System.Diagnostics.Process.Start("notepad.exe", m_Log.m_LogDateiPfad);

                }

            }

        }

        #endregion

    }

}
