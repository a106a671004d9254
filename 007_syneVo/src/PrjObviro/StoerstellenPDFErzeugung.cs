/*
 * Builds one PDF report per Störstellenbeseitigung record. Ausfuehren first runs Init, which
 * connects to the parameter database, the document database and the project data source and reads
 * the layout parameters. It then fills m_Beseitigungen either with every record whose
 * BERICHT_ERSTELLT is still null or with the ids passed in. For each record it finds photo and
 * signature files through the document import configuration, fills a hidden Word document built
 * from the template with tables and pictures, saves it as PDF in the temp folder, registers and
 * copies it into the document folder, and marks the record as reported. The steps pass state to
 * each other through fields (open connections, Word objects, photo lists, the temp PDF path), so
 * they have to run in this order. Each failure is written to the log, and if any step set
 * m_fgZeigeLog the log is opened in Notepad at the end.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Configuration;

using Microsoft.Office.Interop.Word;


using SYVELIO;
using syneVo;
using DBFactory = syneVo.DBFactory;
using StringVerschluesselung;


namespace PrjObviro
{
    public partial class StoerstellenPDFErzeugung
    {
        #region Eigenschaften

        /// <summary>
        /// Records to be turned into PDFs. This list is public, so a caller can fill it before
        /// Ausfuehren; when it already holds entries, no records are read from the database and
        /// only the given ones are processed.
        /// </summary>
        public List<Stoerstellebeseitigung> m_Beseitigungen;        
        /// <summary>
        /// Ids of Beseitigung rows (ID_GUID) to load one by one. They are loaded whether or not a
        /// report was already made; when the list is empty, all records without a report are loaded
        /// instead.
        /// </summary>
        public List<string> m_Ids;
        /// <summary>
        /// Name of the row in T_Daten_Quellen that Init connects to; ParameterHolen replaces it
        /// when the parameter "Störstellenbeseitigung &gt; PDF &gt; Datenquelle" is set and not
        /// blank.
        /// </summary>
        private string m_DatenQuellenName = "Obviro_Sachinfo.NET";

        /// <summary>
        /// Only its m_MDBParaPfad is read, in the constructors.
        /// </summary>
        private FormHaupt m_FormHaupt;

        /// <summary>
        /// Log written to m_LogDatei; every use checks for null first.
        /// </summary>
        private Log m_Log;
        private string m_LogDatei;

        /// <summary>
        /// m_fgZeigeLog is set by any failing step; OeffneLog opens the log in Notepad only when it
        /// is true, and m_fgLogAngezeigt stops it from being opened a second time.
        /// </summary>
        private bool m_fgLogAngezeigt;
        private bool m_fgZeigeLog;
        /// <summary>
        /// Set by the constructors when one of two marker files exists; when true, GibParAllg and
        /// DatenQuelleVerbinden first look for names with the suffix "_SYVELIO".
        /// </summary>
        private bool m_fgSYVELIO;

        /// <summary>
        /// Connection to the parameter database (T_Allgemeine_Parameter, T_Daten_Quellen,
        /// T_Vwg_AppDokuImport), opened by Init with the decrypted password.
        /// </summary>
        private DB m_DBPara;
        /// <summary>
        /// Connection to the project data source that holds the Störstellen tables. It is created
        /// anew in DatenQuelleVerbinden from the provider and connection string found in the
        /// parameter database.
        /// </summary>
        private DBFactory m_DB;
        /// <summary>
        /// Connection to the document database (T_Dokumente), used for photo lookup and for
        /// registering the PDF.
        /// </summary>
        private DB m_DBDoku;

        /// <summary>
        /// Path of the parameter database; its folder is the base for relative paths to the
        /// document database, the template, the signature file and Jet data sources.
        /// </summary>
        private string m_MDBParaPfad;
        /// <summary>
        /// Document folder and document database path from the DokuVwg parameters, made absolute in
        /// DokuDBVerbindungHerstellen.
        /// </summary>
        private string m_DokuVwgOrdner;
        private string m_DokuVwgMdb;

        /// <summary>
        /// OLE DB provider part of the Jet connection strings, set in the constructor through
        /// OleDbDienste.
        /// </summary>
        private string m_JetProvider;

        private AppTabellenInfo m_TabellenInfo;
        private Hashtable m_MapFeldInfo;
        private List<AppFeldInfo> m_FeldInfoListe;

        /// <summary>
        /// Full path of the Word template; ErzeugePDF may rewrite it relative to the parameter
        /// database folder, and that new value stays for the records that follow.
        /// </summary>
        private string m_Vorlagendatei;

        /// <summary>
        /// Word objects shared by ErzeugePDF and the layout helpers. m_WordRange is the insertion
        /// point that AbsatzEinfuegen sets and Tables.Add then uses; the finally block in
        /// ErzeugePDF releases all of them.
        /// </summary>
        private Microsoft.Office.Interop.Word.Application m_WordApplikation;
        private Microsoft.Office.Interop.Word.Document m_WordDokument;
        private Microsoft.Office.Interop.Word.Range m_WordRange;
        private Microsoft.Office.Interop.Word.Range m_WordRangePara;
        private Microsoft.Office.Interop.Word.Table m_WordTabelle;
        private Microsoft.Office.Interop.Word.Paragraph m_WordParagraph;

        /// <summary>
        /// Passed by ref for every optional Word COM argument that is not given.
        /// </summary>
        private object m_objMissing = System.Reflection.Missing.Value;

        /// <summary>
        /// Boxed booleans, because the Word interop methods take these arguments as ref object.
        /// </summary>
        private object m_objTrue = true;
        private object m_objFalse = false;
        /// <summary>
        /// Boxed target path and format for Document.SaveAs; after saving, m_objSaveAsFile also
        /// gives m_PDFTempPfad.
        /// </summary>
        private object m_objSaveAsFile;
        private object m_objFileFormat;
        private object m_EndOfDoc = "\\endofdoc";
        private object m_objTemplateFile;
    
        /// <summary>
        /// Import configuration rows with ImportAktiv set; rebuilt by HoleDokuImportkonfiguration
        /// and read by SpezialfelderErmitteln.
        /// </summary>
        private List<DokuVorlage> m_DokuVorlagen;

        /// <summary>
        /// Photo paths of the current record, reset at the start of each pass in Ausfuehren and
        /// filled by SpezialfelderErmitteln; intermediate photos keep their caption from
        /// T_Dokumente.
        /// </summary>
        private List<string> m_FotosBeginn;
        private List<string> m_FotosEnde;
        private List<Foto> m_FotosZwischenstand;
        /// <summary>
        /// Paths of the worker and reporter signatures for the current record; the AG signature
        /// comes from a parameter and is kept for all records.
        /// </summary>
        private string m_Unterschrift = "";
        private string m_UnterschriftMelder = "";
        private string m_UnterschriftAG = "";

        /// <summary>
        /// Font sizes in points; the constructor values only act as starting points, because
        /// ParameterHolen overwrites each of them with the parameter or its fallback.
        /// </summary>
        private float m_SchriftGroesse;
        private float m_SchriftGroesseKlein;
        private float m_SchriftGroesseTrenner;
        private float m_SchriftGroesseGruppen;
        private float m_SchriftGroesseFormularname;
        private float m_SchriftGroesseKopfdaten;
        /// <summary>
        /// Space before and after every cell paragraph in the group tables, in points.
        /// </summary>
        private float m_Zellenabstaende;
        /// <summary>
        /// Limits for picture size in points, used by BilderEinfuegen: the width is scaled down to
        /// the maximum, then the height is scaled up to the minimum; a minimum of 0 never enlarges.
        /// </summary>
        private float m_MaxBildWeite;
        private float m_MaxUnterschriftenWeite;
        private float m_MinBildHoehe;
        private float m_MinUnterschriftenHoehe;
        private string m_FormatKopfdaten;
        private string m_FormatGruppen;
        private string m_FormatFormularname;
        /// <summary>
        /// Default colours as "R,G,B" text, read by FarbeAusString.
        /// </summary>
        private string m_FarbeHellRot = "252,228,214";
        private string m_FarbeHellBlau = "217,225,242";
        private string m_FarbeBlau = "48,84,150";
        private string m_FarbeBildAnfang = "255,242,204";
        private string m_FarbeBildEnde = "226,239,218";
        private string m_FarbeBildZwischenstand = "214,234,243";
        /// <summary>
        /// Colours from the parameters; when set, they replace the default colour of the title,
        /// group header or label column.
        /// </summary>
        private string m_FarbeKopfdaten;
        private string m_FarbeGruppen;
        private string m_FarbeFormularname;

        /// <summary>
        /// m_PDFTempPfad is the PDF that ErzeugePDF saved; PDFUebertragen copies it to
        /// m_PDFDokuPfad in the document folder.
        /// </summary>
        private string m_PDFTempPfad;
        private string m_PDFDokuPfad;

        /// <summary>
        /// When true, Ausfuehren skips its separator lines and OeffneLog leaves the log open and
        /// never shows it; no code here sets it.
        /// </summary>
        private bool m_fgExternesLog;

        #endregion

        #region Konstruktor-/Destruktor-Methoden

        /// <summary>
        /// Sets up an instance that processes either records put into m_Beseitigungen by the caller
        /// or all records still without a report. No database is touched here; connections are made
        /// later by Init.
        /// </summary>
        public StoerstellenPDFErzeugung(FormHaupt FormHauptEin)
        {
            m_FormHaupt = FormHauptEin;

            m_Beseitigungen = new List<Stoerstellebeseitigung>();
            m_Ids = new List<string>();

            m_fgSYVELIO = false;
            // Either of two marker files switches on the suffix "_SYVELIO" lookup for parameters
            // and data sources.
            if (File.Exists(@"X:\CyraRia\_Verwaltung\[-CyraRia Identifikation SYVELIO-].txt") ||
                File.Exists(@"X:\SYVELIO Systemhaus\CyraRia\Verwaltung\[-CyraRia Identifikation SYVELIO-].txt"))
            {
                m_fgSYVELIO = true;
            }

            // The provider found here is put in front of both Jet connection strings, so it must
            // be known before Init runs.
            OleDbDienste.GibJetOleDbProvider(out m_JetProvider);

            // LOGDATEI

            m_LogDatei = Path.Combine(Path.GetTempPath(),
                                      string.Format("StoerstellenPDFErzeugung_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log",
                                                    DateTime.Now.Year,
                                                    DateTime.Now.Month,
                                                    DateTime.Now.Day,
                                                    DateTime.Now.Hour,
                                                    DateTime.Now.Minute,
                                                    DateTime.Now.Second));

            // The log goes to the temp folder under a name holding the start time, as
            // StoerstellenPDFErzeugung_yyyy-MM-dd_HH-mm-ss.log, so every run gets its own file.
            m_Log = new Log(m_LogDatei, Log.Stufe.Norm);

            // Read only here; later changes on the form are not seen by this instance.
            m_MDBParaPfad = m_FormHaupt.m_MDBParaPfad;

            m_fgLogAngezeigt = false;
            m_fgZeigeLog = false;

            m_DBPara = new DB();
            m_DB = new DBFactory();
            m_DBDoku = new DB();

            m_TabellenInfo = new AppTabellenInfo();
            m_MapFeldInfo = new Hashtable(StringComparer.CurrentCultureIgnoreCase);
            m_FeldInfoListe = new List<AppFeldInfo>();

            m_Vorlagendatei = "";

            // Fallback sizes, overwritten by ParameterHolen during Init.
            m_SchriftGroesse = 12;
            m_SchriftGroesseKlein = 10;
            m_SchriftGroesseTrenner = 2;
            m_SchriftGroesseGruppen = 15;
            m_SchriftGroesseFormularname = 20;
            m_SchriftGroesseKopfdaten = 12;
            m_FormatKopfdaten = "";
            m_Zellenabstaende = 3;
            m_MaxBildWeite = 175;
            m_MaxUnterschriftenWeite = 175;

            m_PDFTempPfad = "";
            m_PDFDokuPfad = "";

            m_fgExternesLog = false;
        }

        /// <summary>
        /// Same setup as the other constructor, but the records are loaded by the ids given instead
        /// of by the missing report flag.
        /// </summary>
        public StoerstellenPDFErzeugung(FormHaupt FormHauptEin, List<string> Ids)
        {
            m_FormHaupt = FormHauptEin;

            m_Beseitigungen = new List<Stoerstellebeseitigung>();
            // The caller's list object itself is kept, not a copy, so changing it before
            // Ausfuehren changes what is loaded.
            m_Ids = Ids;

            m_fgSYVELIO = false;
            if (File.Exists(@"X:\CyraRia\_Verwaltung\[-CyraRia Identifikation SYVELIO-].txt") ||
                File.Exists(@"X:\SYVELIO Systemhaus\CyraRia\Verwaltung\[-CyraRia Identifikation SYVELIO-].txt"))
            {
                m_fgSYVELIO = true;
            }

            OleDbDienste.GibJetOleDbProvider(out m_JetProvider);

            // LOGDATEI

            m_LogDatei = Path.Combine(Path.GetTempPath(),
                                      string.Format("StoerstellenPDFErzeugung_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log",
                                                    DateTime.Now.Year,
                                                    DateTime.Now.Month,
                                                    DateTime.Now.Day,
                                                    DateTime.Now.Hour,
                                                    DateTime.Now.Minute,
                                                    DateTime.Now.Second));

            m_Log = new Log(m_LogDatei, Log.Stufe.Norm);

            m_MDBParaPfad = m_FormHaupt.m_MDBParaPfad;

            m_fgLogAngezeigt = false;
            m_fgZeigeLog = false;

            m_DBPara = new DB();
            m_DB = new DBFactory();
            m_DBDoku = new DB();

            m_TabellenInfo = new AppTabellenInfo();
            m_MapFeldInfo = new Hashtable(StringComparer.CurrentCultureIgnoreCase);
            m_FeldInfoListe = new List<AppFeldInfo>();

            m_Vorlagendatei = "";

            m_SchriftGroesse = 12;
            m_SchriftGroesseKlein = 10;
            m_SchriftGroesseTrenner = 2;
            m_SchriftGroesseGruppen = 15;
            m_SchriftGroesseFormularname = 20;
            m_SchriftGroesseKopfdaten = 12;
            m_FormatKopfdaten = "";
            m_Zellenabstaende = 3;
            m_MaxBildWeite = 175;
            m_MaxUnterschriftenWeite = 175;

            m_PDFTempPfad = "";
            m_PDFDokuPfad = "";

            m_fgExternesLog = false;
        }
        #endregion
        #region Sonstige Prozeduren

        /// <summary>
        /// Runs the whole job and returns false only when Init or loading the records fails. A
        /// failure for a single record is logged, sets m_fgZeigeLog and moves on to the next
        /// record, so true can still mean that some PDFs were not made.
        /// </summary>
        public bool Ausfuehren()
        {
            if (!m_fgExternesLog)
                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.Info, "  ------\t-----------------");

            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Info, "  START:\t- PDFS ERZEUGEN -");

            // Initialisieren
            if (!Init())
            {
                // On early failure the connections are closed and the log is shown before
                // returning, just as at the normal end.
                m_fgZeigeLog = true;
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }

            // Records are only read from the database when the caller did not fill
            // m_Beseitigungen.
            if (m_Beseitigungen.Count < 1) // alle Störstellen, die noch nicht im Importmerker stehen
            {
                // Without ids, HoleBeseitigungen loads all records whose report flag is null; with
                // ids, each id is loaded by itself, and a duplicated id gives the record twice.
                if (m_Ids.Count < 1)
                {
                    if (!HoleBeseitigungen())
                    {
                        m_fgZeigeLog = true;
                        VerbindungenSchliessen();
                        OeffneLog();
                        return false;
                    }
                }
                else // Ids enthält Störstellen, die eingelesen werden sollen (unabhängig vom Importmerker)
                {
                    // The first id whose query fails stops the run; an id that finds no row just
                    // adds nothing.
                    foreach (string i in m_Ids)
                    {
                        if (!HoleBeseitigung(i))
                        {
                            m_fgZeigeLog = true;
                            VerbindungenSchliessen();
                            OeffneLog();
                            return false;
                        }
                    }
                }
            }

            // Per record the order matters: photos and signatures must be known before the PDF is
            // built, the PDF must exist before it is copied, and the report flag is only set after
            // the copy succeeded.
            foreach (Stoerstellebeseitigung beseitigung in m_Beseitigungen)
            {
                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t --- {0} ---", beseitigung.m_Nummer));

                // Initialisieren für den Durchlauf
                m_FotosBeginn = new List<string>();
                // Per-record state is reset so that photos and signatures of the previous record
                // do not show up; m_UnterschriftAG is not reset because it comes from the
                // parameters.
                m_FotosEnde = new List<string>();
                m_FotosZwischenstand = new List<Foto>();
                m_Unterschrift = "";
                m_UnterschriftMelder = "";

                // spezielle Felder ermitteln (Fotos, Unterschriften)
                if (!SpezialfelderErmitteln(beseitigung.m_Id))
                {
                    if (m_Log != null)
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fotos und Unterschriften konnten nicht ermittelt werden!"));
                    // continue skips the remaining steps for this record, so a record whose PDF
                    // failed keeps a null report flag and is picked up again next time.
                    m_fgZeigeLog = true;
                    continue;
                }

                // PDF erstellen
                if (!ErzeugePDF(beseitigung))
                {
                    if (m_Log != null)
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  PDF konnte nicht erzeugt werden!"));
                    m_fgZeigeLog = true;
                    continue;
                }

                // PDF in die Dokuvwg kopieren
                if (!PDFUebertragen(beseitigung))
                {
                    if (m_Log != null)
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  PDF konnte nicht in die Dokumentenverwaltung uebertragen werden!"));
                    m_fgZeigeLog = true;
                    continue;
                }

                // Parameter setzen                
                if (!SetzeParameterBericht(beseitigung.m_Id))
                {
                    if (m_Log != null)
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Parameter konnte nicht gesetzt werden!"));
                    m_fgZeigeLog = true;
                    continue;
                }
            }

            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Info, "  ENDE: \t- PDFS ERZEUGEN -");

            if (!m_fgExternesLog)
                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.Info, "  ------\t-----------------");

            // Both the success path and every failure path end with closing the connections and
            // OeffneLog.
            VerbindungenSchliessen();
            OeffneLog();
            return true;
        }

        /// <summary>
        /// Connects in a fixed order: the parameter database first, since the document database
        /// path, the layout parameters and the data source definition are all read from it.
        /// ParameterHolen must also run before DatenQuelleVerbinden, because it may change
        /// m_DatenQuellenName. Each failure closes the log and returns false.
        /// </summary>
        private bool Init()
        {
            if (m_Log != null)
                             m_Log.Eintrag(Log.Wichtigkeit.Info, "  ------\t--------");
            
            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Info, "  START:\t- INIT -");

            // Verbindung mit der Parameter-Datenbank herstellen
            string ConnectionString = string.Empty;
            try
            {
                // GibVerbindungsString rethrows when the password setting is missing; the
                // exception is turned into a false result here.
                ConnectionString = GibVerbindungsString();  // ermittelt den Connectionstring aus der App.Config

            }
            catch (Exception e)
            {
                if (m_Log != null)                
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Verbindungsstring konnte nicht ermittelt werden! Ausnahme:\r\n\r\n{0}\r\n", e.Message.ToString()));
                if (m_Log != null)
                    m_Log.Schliessen();
                return false;
            }
            // Verbinden returns false instead of throwing; the message names the parameter
            // database.
            if (!m_DBPara.Verbinden(ConnectionString))
            {
                if (m_Log != null)                
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Verbindung mit cvUDV.mdb fehlgeschlagen!"));
                if (m_Log != null)
                    m_Log.Schliessen();
                return false;
            }

            // DokuVwg
            if (!DokuDBVerbindungHerstellen())
            {
                if (m_Log != null)                
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Verbindung mit Dokudatenbank fehlgeschlagen!"));
                if (m_Log != null)
                    m_Log.Schliessen();
                return false;
            }

            // Parameter holen
            if (!ParameterHolen())
            {                
                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Parameter holen fehlgeschlagen!"));
                if (m_Log != null)
                    m_Log.Schliessen();
                return false;
            }

            // Verbindung mit der Datenquelle des Hauptprojektes herstellen
            if (!DatenQuelleVerbinden(m_DatenQuellenName))
            {                
                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Verbindung mit Datenquelle des Hauptprojektes fehlgeschlagen!"));
                if (m_Log != null)
                    m_Log.Schliessen();
                return false;
            }

            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Info, "  ENDE: \t- INIT -");

            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Info, "  ------\t--------");

            return true;
        }

        /// <summary>
        /// Builds the Jet connection string for the parameter database from m_JetProvider,
        /// m_MDBParaPfad and the password setting "PasswortParameterMdb" in the configuration of
        /// the running assembly, decrypted with TripleDes.
        /// </summary>
        private string GibVerbindungsString()
        {            
            // Connectionstring zusammenstellen
            try
            {
                // Password bauen
                var exeConfigFilename = Assembly.GetExecutingAssembly().Location;

                // The configuration is opened for the file of the executing assembly, so the
                // setting has to be in that assembly's .config file.
                Configuration config = ConfigurationManager.OpenExeConfiguration(exeConfigFilename);

                // A missing setting makes Settings[...] null, and .Value then throws the
                // NullReferenceException handled below.
                string PasswortParameterMdb = TripleDes.Decrypt(config.AppSettings.Settings["PasswortParameterMdb"].Value);
                
                // The result has the form "<provider>;Data Source=<mdb path>;Persist Security
                // Info=False;Jet OLEDB:Database Password=<password>".
                string result = string.Format("{0};Data Source={1};Persist Security Info=False;Jet OLEDB:Database Password={2}",
                                m_JetProvider,
                                m_MDBParaPfad,
                                PasswortParameterMdb);
                
                return result;
            }
            catch (NullReferenceException)
            {
                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  App-Export wird beendet. Gibt es in der app.config einen Eintrag \"PasswortParameterMdb\"?"));
                // The exception is logged here and passed on, so Init can report the failure and
                // return false.
                throw;
            }
        }

        /// <summary>
        /// Reads the path of the document database and of the document folder from the parameters,
        /// makes both absolute and opens m_DBDoku. Both parameters must exist and the database path
        /// must not be empty; otherwise no connection is made and false is returned.
        /// </summary>
        private bool DokuDBVerbindungHerstellen()
        {
            // Parameter ermitteln:   
            if (!GibParAllg(@"DokuVwg > MdbPfad", ref m_DokuVwgMdb, false))
            {
                if (m_Log != null)                
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Parameter ermitteln fehlgeschlagen! Parameter: {0}", @"DokuVwg > MdbPfad"));
                return false;
            }
            if (!GibParAllg(@"DokuVwg > OrdnerDokumente", ref m_DokuVwgOrdner, false))
            {
                if (m_Log != null)                
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Parameter ermitteln fehlgeschlagen! Parameter: {0}", @"DokuVwg > OrdnerDokumente"));
                return false;
            }
            
            // The folder is only resolved together with a non-empty database path; an empty
            // database path ends the method.
            if (m_DokuVwgMdb != @"")
            {   // Mdbpfad und Ordnerpfad ergaenzen um ueberdefinierten Pfad
                // The pattern treats a path as absolute when it starts with a backslash or
                // contains a colon anywhere; other paths are combined with the folder of the
                // parameter database and normalised. Example: parameter database C:\A\p.mdb and
                // value ..\B\d.mdb give C:\B\d.mdb.
                if (!Regex.IsMatch(m_DokuVwgMdb, @"^\\|:"))
                    m_DokuVwgMdb = System.IO.Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), m_DokuVwgMdb));
                
                if (!Regex.IsMatch(m_DokuVwgOrdner, @"^\\|:"))
                    m_DokuVwgOrdner = System.IO.Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), m_DokuVwgOrdner));
            }
            else
            {
                if (m_Log != null)                
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Pfad zur Dokumenten-DB ermitteln fehlgeschlagen!"));
                return false;
            }
            
            // A new DB object replaces the one from the constructor; message output is off, so
            // errors only come back as false and end up in the log.
            m_DBDoku = new DB();
            m_DBDoku.FehlerMeldungAusgeben = false;
            
            //
            // Datenbank verbinden
            //
            string ConnectionString = string.Format("{0};Data Source={1};Persist Security Info=False",
                                                    m_JetProvider, 
                                                    m_DokuVwgMdb);
            // The document database is opened without a password.
            if (!m_DBDoku.Verbinden(ConnectionString))
            {                
                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Verbindung zur Dokumenten-DB fehlgeschlagen!\r\n\r\nVerbindungsstring: {0}\r\n", ConnectionString));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads one value from T_Allgemeine_Parameter by name and returns true only when a row was
        /// found, trimming the value. When the parameter is missing or the query fails, ParaWert
        /// keeps what the caller passed in and false is returned; with fgFlrMdg set, a missing row
        /// also shows a message window.
        /// </summary>
        private bool GibParAllg(string ParaName, ref string ParaWert, bool fgFlrMdg)
        {
            
            // SYVELIO-Parameter priorisieren: Nach dem Parameter-Name + "_SYVELIO" suchen 
            string SQL;
            if (m_fgSYVELIO)
            {
                // With the SYVELIO flag set, a parameter named with the suffix "_SYVELIO" wins over the
                // regular one; the regular name is the fallback when the suffix entry is missing
                // or its query fails.
                SQL = string.Format(@"SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = '{0}'", SQLText(ParaName + "_SYVELIO"));
                if (m_DBPara.SQLAbfrage(SQL))
                {
                    if (m_DBPara.Reader.Read())
                    {
                        ParaWert = m_DBPara.Reader["Wert"].ToString().Trim();
                        m_DBPara.Reader.Close();
                        return true;
                    }
                }
            }

            
            // Wenn _SYVELIO Parameter nicht gefunden, auf regulärem Parameter suchen        
            
            SQL = string.Format(@"SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = '{0}'", SQLText(ParaName));
            
            // A failed query returns false without a message, even when fgFlrMdg is set.
            if (!m_DBPara.SQLAbfrage(SQL))
                return false;

            if (m_DBPara.Reader.Read())
            {
                ParaWert = m_DBPara.Reader["Wert"].ToString().Trim();
                m_DBPara.Reader.Close();
                return true;
            }

            // Only a missing row leads to the message; the caller decides whether a missing
            // parameter is an error.
            if (fgFlrMdg)
                MeldungsFenster.Zeigen(string.Format(@"kann Parameter '{0}' nicht in T_Allgemeine_Parameter finden!", ParaName));

            return false;
        }

        /// <summary>
        /// Verbindet zur Datenbank, die durch den angegebenen Namen 
        /// in der Tabelle T_Datenquellen spezifiziert wird.
        /// </summary>
        /// <param name="DatenQuellenName">Name in der Tabelle T_Datenquellen</param>
        /// <returns></returns>
        private bool DatenQuelleVerbinden(string DatenQuellenName)
        {

            // SYVELIO-Parameter priorisieren: Nach dem Parameter-Name + "_SYVELIO" suchen 
            string SQL;
            if (m_fgSYVELIO)
            {
                SQL = string.Format(@"SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'", SQLText(DatenQuellenName + "_SYVELIO"));
                if (m_DBPara.SQLAbfrage(SQL))
                {
                    // The SYVELIO variant of the data source is used only if a row with that name
                    // exists; otherwise the plain name is kept.
                    if (m_DBPara.Reader.Read())
                        DatenQuellenName = DatenQuellenName + "_SYVELIO";
                }
            }

            string Provider = "";
            string VerbindungsString = "";
            string DBMS = "";
            string Datenquelle = "";
            string Username = "";
            string Password = "";
            
            try
            {
                // Joins provider and data source on the provider name to get the provider id, the
                // connection string pattern, the DBMS and the source, user and password of the
                // data source. When no row matches, all six values stay empty strings and the
                // connection attempt below is made with them.
                SQL = string.Format(@"SELECT p.Provider, p.VerbindungsString, p.DBMS, q.Datenquelle, q.Anmeldename, q.Kennwort FROM T_Daten_Provider p, T_Daten_Quellen q WHERE p.Name = q.Provider AND q.Name = '{0}'", SQLText(DatenQuellenName));
                if (!m_DBPara.SQLAbfrage(SQL))
                    return false;

                // Only the first matching row is used.
                if (m_DBPara.Reader.Read())
                {
                    Provider = m_DBPara.Reader["Provider"].ToString();
                    VerbindungsString = m_DBPara.Reader["VerbindungsString"].ToString();
                    DBMS = m_DBPara.Reader["DBMS"].ToString();
                    Datenquelle = m_DBPara.Reader["DatenQuelle"].ToString();
                    Username = m_DBPara.Reader["Anmeldename"].ToString();
                    Password = m_DBPara.Reader["Kennwort"].ToString();    
                }
                m_DBPara.Reader.Close();

                //
                // Pruefung ob Datenquelle nur den Dateinamen enthaelt -> bei Jet Provider
                //
                if (DBMS == @"Jet" &&  // schwache Annahme....
                    Path.GetDirectoryName(Datenquelle) == "") // dann wurde nur der dateiname angegeben -> Ergaenzen um das Verzeichniss der Mdb der Exportparameter
                {
                    // Example: DBMS "Jet", Datenquelle "daten.mdb" and parameter database
                    // C:\A\p.mdb give C:\A\daten.mdb.
                    Datenquelle = Path.GetDirectoryName(m_MDBParaPfad) + "\\" + Datenquelle;
                }

                // An empty password is replaced by "Admin" before it goes into the connection
                // string.
                if (Password == "")
                    Password = "Admin";
                
                // The stored connection string holds the placeholders ^Datenquelle, ^Anmeldename
                // and ^Kennwort. Example: "Data Source=^Datenquelle;User Id=^Anmeldename" with
                // source X and user U becomes "Data Source=X;User Id=U".
                VerbindungsString = VerbindungsString.Replace("^Datenquelle", Datenquelle);
                VerbindungsString = VerbindungsString.Replace("^Anmeldename", Username);
                VerbindungsString = VerbindungsString.Replace("^Kennwort", Password);

                //
                // Verbinden mittels der Factory-Methode (Provider-Id und Verbindungsstring als Eingabe)
                //
                m_DB = new DBFactory();                
                // Errors are not shown as messages; a failed connect only logs the data source
                // name and returns false.
                m_DB.FehlerMeldungAusgeben = false;       
                if (!m_DB.Verbinden(Provider, VerbindungsString))
                {
                    if (m_Log != null)
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Datenquelle: {0}", DatenQuellenName));
                    return false;
                }
               
                return true; // Alles gut
            }
            catch (Exception e)
            {
                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Ausnahme:\r\n\r\n{0}\r\n", e.ToString()));

                return false;
            }
        }

        /// <summary>
        /// Reads the template path and the layout parameters. Only a missing template parameter or
        /// a template file that cannot be found makes it return false; every other parameter is
        /// optional and falls back to a default, or keeps its current field value.
        /// </summary>
        private bool ParameterHolen()
        {
            // Vorlagendatei
            string Vorlage = "";
            if (!GibParAllg("Störstellenbeseitigung > PDF > Vorlage", ref Vorlage, false))
            {
                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Parameter fuer Vorlagendatei nicht vorhanden!"));
                return false;
            }
            // A template path that does not exist as given is tried relative to the folder of the
            // parameter database; only when that fails too does the method fail.
            if (!File.Exists(Vorlage))
            {
                FileInfo TmpFI = new FileInfo(m_MDBParaPfad);
                m_Vorlagendatei = System.IO.Path.Combine(TmpFI.DirectoryName, Vorlage);
                if (!File.Exists(m_Vorlagendatei))
                {
                    if (m_Log != null)
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Vorlagendatei nicht vorhanden! Datei: " + m_Vorlagendatei));
                    return false;
                }
            }
            else
            {
                m_Vorlagendatei = Vorlage;
            }

            // Datenquelle 
            string Datenquelle = "";
            // A configured data source name replaces the default; Init reads the parameters
            // before it connects, so the connection uses this name.
            GibParAllg("Störstellenbeseitigung > PDF > Datenquelle", ref Datenquelle, false);
            if (!string.IsNullOrWhiteSpace(Datenquelle))
                m_DatenQuellenName = Datenquelle;

            // Schriftgoesse
            string StrSchriftGroesse = "";
            GibParAllg("Störstellenbeseitigung > PDF > Schriftgröße", ref StrSchriftGroesse, false);
            // float.TryParse uses the current culture, so the decimal separator in the parameter
            // must match it; on failure it sets the field to 0, which the fallback then replaces
            // with 12.
            if (!float.TryParse(StrSchriftGroesse, out m_SchriftGroesse))
                m_SchriftGroesse = 12;

            // Schriftgröße klein
            string StrSchriftGroesseKlein = "";
            GibParAllg("Störstellenbeseitigung > PDF > Schriftgröße klein", ref StrSchriftGroesseKlein, false);
            if (!float.TryParse(StrSchriftGroesseKlein, out m_SchriftGroesseKlein))
                m_SchriftGroesseKlein = 10;

            // Schriftgröße Trenner
            string StrSchriftGroesseTrenner = "";
            GibParAllg("Störstellenbeseitigung > PDF > Schriftgröße Trenner", ref StrSchriftGroesseTrenner, false);
            if (!float.TryParse(StrSchriftGroesseTrenner, out m_SchriftGroesseTrenner))
                m_SchriftGroesseTrenner = 2;

            // Schriftroesse ueberschriften
            string StrSchriftGroesseUeberschriften = "";
            GibParAllg("Störstellenbeseitigung > PDF > Schriftgröße Gruppen", ref StrSchriftGroesseUeberschriften, false);
            if (!float.TryParse(StrSchriftGroesseUeberschriften, out m_SchriftGroesseGruppen))
                m_SchriftGroesseGruppen = 15;

            // Schriftgröße Formularname
            string StrSchriftGroesseFormularname = "";
            GibParAllg("Störstellenbeseitigung > PDF > Schriftgröße Formularname", ref StrSchriftGroesseFormularname, false);
            // An unreadable or missing value gives 15 here, not the 20 set in the constructor.
            if (!float.TryParse(StrSchriftGroesseFormularname, out m_SchriftGroesseFormularname))
                m_SchriftGroesseFormularname = 15;

            // Schriftgröße Kopfdaten
            string StrSchriftGroesseKopfdaten = "";
            GibParAllg("Störstellenbeseitigung > PDF > Schriftgröße Kopfdaten", ref StrSchriftGroesseKopfdaten, false);
            if (!float.TryParse(StrSchriftGroesseKopfdaten, out m_SchriftGroesseKopfdaten))
                m_SchriftGroesseKopfdaten = 15;

            // abstaende Zellen
            string StrSchriftGroesseAbstaendeZellen = "";
            GibParAllg("Störstellenbeseitigung > PDF > Zellenabstände", ref StrSchriftGroesseAbstaendeZellen, false);
            if (!float.TryParse(StrSchriftGroesseAbstaendeZellen, out m_Zellenabstaende))
                m_Zellenabstaende = 3;

            // maximal breite Bilder
            string StrMaxBildWeite = "";
            GibParAllg("Störstellenbeseitigung > PDF > Maximale Breite Fotos", ref StrMaxBildWeite, false);
            if (!float.TryParse(StrMaxBildWeite, out m_MaxBildWeite))
                m_MaxBildWeite = 175;

            // minimale Höhe Bilder
            string StrMinBildHoehe = "";
            GibParAllg("Störstellenbeseitigung > PDF > Minimale Höhe Fotos", ref StrMinBildHoehe, false);
            // A minimum height of 0 means that BilderEinfuegen never enlarges a photo.
            if (!float.TryParse(StrMinBildHoehe, out m_MinBildHoehe))
                m_MinBildHoehe = 0;


            // maximal breite Unterschriften
            string StrMaxUnterschriftenWeite = "";
            GibParAllg("Störstellenbeseitigung > PDF > Maximale Breite Unterschriften", ref StrMaxUnterschriftenWeite, false);
            if (!float.TryParse(StrMaxUnterschriftenWeite, out m_MaxUnterschriftenWeite))
                m_MaxUnterschriftenWeite = 175;

            // minimale Höhe Unterschriften
            string StrMinUnterschriftenHoehe = "";
            GibParAllg("Störstellenbeseitigung > PDF > Minimale Höhe Unterschriften", ref StrMinUnterschriftenHoehe, false);
            if (!float.TryParse(StrMinUnterschriftenHoehe, out m_MinUnterschriftenHoehe))
                m_MinUnterschriftenHoehe = 0;


            // Format Kopfdaten
            GibParAllg("Störstellenbeseitigung > PDF > Format Kopfdaten", ref m_FormatKopfdaten, false);

            // Format Gruppen
            GibParAllg("Störstellenbeseitigung > PDF > Format Gruppen", ref m_FormatGruppen, false);

            // Format Formularname
            GibParAllg("Störstellenbeseitigung > PDF > Format Formularname", ref m_FormatFormularname, false);

            // Farbe Kopfdaten
            GibParAllg("Störstellenbeseitigung > PDF > Farbe Kopfdaten", ref m_FarbeKopfdaten, false);

            // Farbe Gruppen
            GibParAllg("Störstellenbeseitigung > PDF > Farbe Gruppen", ref m_FarbeGruppen, false);

            // Farbe Formularname
            GibParAllg("Störstellenbeseitigung > PDF > Farbe Formularname", ref m_FarbeFormularname, false);

            // Unterschrift AG
            string UnterschriftAg = "";
            // The AG signature is optional. A missing parameter or a file found neither as given
            // nor next to the parameter database leaves m_UnterschriftAG empty, and
            // FormulardatenEinfuegen then leaves this signature out.
            GibParAllg("Störstellenbeseitigung > PDF > Unterschrift AG", ref UnterschriftAg, false);
            if (!File.Exists(UnterschriftAg))
            {
                FileInfo TmpFI = new FileInfo(m_MDBParaPfad);
                m_UnterschriftAG = System.IO.Path.Combine(TmpFI.DirectoryName, UnterschriftAg);
                if (!File.Exists(m_UnterschriftAG))
                {
                    m_UnterschriftAG = "";    // nicht zwingend                    
                }
            }
            else
            {
                m_UnterschriftAG = UnterschriftAg;
            }

            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  Vorlagendatei: '{0}'", m_Vorlagendatei));
            return true;
        }

        /// <summary>
        /// Loads into m_Beseitigungen every Beseitigung whose BERICHT_ERSTELLT is null, together
        /// with the data of its Störstelle, ordered by Störstelle number. Returns false only when
        /// the query fails; no rows gives a warning and true.
        /// </summary>
        private bool HoleBeseitigungen()
        {
            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Info, "  ------\t----------------------");
            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Info, "  START:\t- HOLE BESEITIGUNGEN -");

            // Dates are formatted as DD.MM.YYYY in the database. BEGINN and ENDE are text: the
            // first ten characters become the date column, and the text left after removing them,
            // trimmed, becomes the time column. BEZEICHNERPFAD joins number and start date into
            // the label that PDFUebertragen stores in T_Dokumente.
            string SQL = string.Format(@"
SELECT
  s.NUMMER,
  s.SAP_AUFTRAG,
  s.GEBAEUDE,
  s.RAUM,
  s.LAGEINFO,
  s.OBJEKT,
  s.STOERUNG,
  TO_CHAR(s.ECKSTART, 'DD.MM.YYYY') AS ECKSTART,
  TO_CHAR(s.ECKENDE, 'DD.MM.YYYY') AS ECKENDE,
  s.AG_MRE,
  s.APA_VOR_ORT,
  s.APA_VOR_ORT_GEBAEUDE,
  s.APA_VOR_ORT_RAUM,
  s.APA_VOR_ORT_TELEFON,
  s.ADRESSAT,
  s.ADRESSAT_APA,
  s.ANGELEGT_VON,
  TO_CHAR(s.ANGELEGT_AM, 'DD.MM.YYYY') AS ANGELEGT_AM,
  s.GEAENDERT_VON,
  TO_CHAR(s.GEAENDERT_AM, 'DD.MM.YYYY') AS GEAENDERT_AM,
  s.BEMERKUNGEN AS BEMERKUNGEN_STOERSTELLE,
  b.BEARBEITER,
  SUBSTR(b.BEGINN, 1, 10) AS BEGINN_DATUM,
  TRIM(REPLACE(b.BEGINN, SUBSTR(b.BEGINN, 1, 10), '')) AS BEGINN_UHRZEIT,
  SUBSTR(b.ENDE, 1, 10) AS ENDE_DATUM,
  TRIM(REPLACE(b.ENDE, SUBSTR(b.ENDE, 1, 10), '')) AS ENDE_UHRZEIT,
  b.TAETIGKEIT,
  b.FOLGEAUFTRAG,
  b.GRUNDREINIGUNG,
  b.BEMERKUNGEN,
  b.ID_GUID AS ID_BESEITIGUNG,
  '[Störstelle: ' || s.NUMMER || '] > [Beseitigung: ' || SUBSTR(b.BEGINN, 1, 10) || ']' AS BEZEICHNERPFAD
FROM
  T_STOERSTELLEN_BESEITIGUNG b,
  T_STOERSTELLEN s
WHERE
  s.ID_GUID = b.ID_STOERSTELLE
  AND b.BERICHT_ERSTELLT IS NULL
ORDER BY
  s.NUMMER
");

            if (!m_DB.SQLAbfrage(SQL))
            {
                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t   SQL fehlerhaft! SQL:\r\n\r\n" + SQL + "\r\n");
                // The reader is closed on the failure path as well before false is returned.
                m_DB.Reader.Close();
                return false;
            }

            // An empty result is not an error: the list stays empty and Ausfuehren then does
            // nothing per record.
            if (!m_DB.Reader.HasRows)
            {
                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.Warnung, "        \t  SQL liefert keine Werte zurueck! SQL:\r\n\r\n" + SQL + "\r\n");
                m_DB.Reader.Close();
                return true;
            }
                       

            // Every value is converted to string and trimmed; database nulls become empty strings.
            while (m_DB.Reader.Read())
            {
                Stoerstellebeseitigung beseitigung = new Stoerstellebeseitigung();
                // daten beseitigung
                beseitigung.m_Nummer = m_DB.Reader["NUMMER"].ToString().Trim();
                beseitigung.m_Auftrag = m_DB.Reader["SAP_AUFTRAG"].ToString().Trim();
                beseitigung.m_Gebaeude = m_DB.Reader["GEBAEUDE"].ToString().Trim();
                beseitigung.m_Raum = m_DB.Reader["RAUM"].ToString().Trim();
                beseitigung.m_Lageinfo = m_DB.Reader["LAGEINFO"].ToString().Trim();
                beseitigung.m_Objekt = m_DB.Reader["OBJEKT"].ToString().Trim();
                beseitigung.m_Stoerung = m_DB.Reader["STOERUNG"].ToString().Trim();
                beseitigung.m_Eckstart = m_DB.Reader["ECKSTART"].ToString().Trim();
                beseitigung.m_Eckende = m_DB.Reader["ECKENDE"].ToString().Trim();
                beseitigung.m_AGMRE = m_DB.Reader["AG_MRE"].ToString().Trim();
                beseitigung.m_Apa = m_DB.Reader["APA_VOR_ORT"].ToString().Trim();
                beseitigung.m_ApaGebaeude = m_DB.Reader["APA_VOR_ORT_GEBAEUDE"].ToString().Trim();
                beseitigung.m_ApaRaum = m_DB.Reader["APA_VOR_ORT_RAUM"].ToString().Trim();
                beseitigung.m_ApaTelefon = m_DB.Reader["APA_VOR_ORT_TELEFON"].ToString().Trim();
                beseitigung.m_Adressat = m_DB.Reader["ADRESSAT"].ToString().Trim();
                beseitigung.m_AdressatApa = m_DB.Reader["ADRESSAT_APA"].ToString().Trim();
                beseitigung.m_AngelegtVon = m_DB.Reader["ANGELEGT_VON"].ToString().Trim();
                beseitigung.m_AngelegtAm = m_DB.Reader["ANGELEGT_AM"].ToString().Trim();
                beseitigung.m_GeaendertVon = m_DB.Reader["GEAENDERT_VON"].ToString().Trim();
                beseitigung.m_GeaendertAm = m_DB.Reader["GEAENDERT_AM"].ToString().Trim();
                beseitigung.m_BemerkungStoerstelle = m_DB.Reader["BEMERKUNGEN_STOERSTELLE"].ToString().Trim();
                beseitigung.m_Bearbeiter = m_DB.Reader["BEARBEITER"].ToString().Trim();
                beseitigung.m_BeginnDatum = m_DB.Reader["BEGINN_DATUM"].ToString().Trim();
                beseitigung.m_BeginnUhrzeit = m_DB.Reader["BEGINN_UHRZEIT"].ToString().Trim();
                beseitigung.m_EndeDatum = m_DB.Reader["ENDE_DATUM"].ToString().Trim();
                beseitigung.m_EndeUhrzeit = m_DB.Reader["ENDE_UHRZEIT"].ToString().Trim();
                beseitigung.m_Taetigkeit = m_DB.Reader["TAETIGKEIT"].ToString().Trim();
                beseitigung.m_Folgeauftrag = m_DB.Reader["FOLGEAUFTRAG"].ToString().Trim();
                beseitigung.m_Grundreinigung = m_DB.Reader["GRUNDREINIGUNG"].ToString().Trim();
                beseitigung.m_Bemerkung = m_DB.Reader["BEMERKUNGEN"].ToString().Trim();
                beseitigung.m_Id = m_DB.Reader["ID_BESEITIGUNG"].ToString().Trim();
                beseitigung.m_Bezeichnerpfad = m_DB.Reader["BEZEICHNERPFAD"].ToString().Trim();

                m_Beseitigungen.Add(beseitigung);
            }
            
            m_DB.Reader.Close();

            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Info, "  ENDE: \t- HOLE BESEITIGUNGEN -");
            
            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Info, "  ------\t----------------------");

            return true;
        }

        /// <summary>
        /// Loads the single Beseitigung with ID_GUID equal to Id, using the same columns as
        /// HoleBeseitigungen but without the BERICHT_ERSTELLT filter, so a record can be reported
        /// again. The id is escaped by SQLText before it goes into the statement.
        /// </summary>
        private bool HoleBeseitigung(string Id)
        {
            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Info, "  ------\t--------------------");
            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Info, "  START:\t- HOLE BESEITIGUNG -");

            string SQL = string.Format(@"
SELECT
  s.NUMMER,
  s.SAP_AUFTRAG,
  s.GEBAEUDE,
  s.RAUM,
  s.LAGEINFO,
  s.OBJEKT,
  s.STOERUNG,
  TO_CHAR(s.ECKSTART, 'DD.MM.YYYY') AS ECKSTART,
  TO_CHAR(s.ECKENDE, 'DD.MM.YYYY') AS ECKENDE,
  s.AG_MRE,
  s.APA_VOR_ORT,
  s.APA_VOR_ORT_GEBAEUDE,
  s.APA_VOR_ORT_RAUM,
  s.APA_VOR_ORT_TELEFON,
  s.ADRESSAT,
  s.ADRESSAT_APA,
  s.ANGELEGT_VON,
  TO_CHAR(s.ANGELEGT_AM, 'DD.MM.YYYY') AS ANGELEGT_AM,
  s.GEAENDERT_VON,
  TO_CHAR(s.GEAENDERT_AM, 'DD.MM.YYYY') AS GEAENDERT_AM,
  s.BEMERKUNGEN AS BEMERKUNGEN_STOERSTELLE,
  b.BEARBEITER,
  SUBSTR(b.BEGINN, 1, 10) AS BEGINN_DATUM,
  TRIM(REPLACE(b.BEGINN, SUBSTR(b.BEGINN, 1, 10), '')) AS BEGINN_UHRZEIT,
  SUBSTR(b.ENDE, 1, 10) AS ENDE_DATUM,
  TRIM(REPLACE(b.ENDE, SUBSTR(b.ENDE, 1, 10), '')) AS ENDE_UHRZEIT,
  b.TAETIGKEIT,
  b.FOLGEAUFTRAG,
  b.GRUNDREINIGUNG,
  b.BEMERKUNGEN,
  b.ID_GUID AS ID_BESEITIGUNG,
  '[Störstelle: ' || s.NUMMER || '] > [Beseitigung: ' || SUBSTR(b.BEGINN, 1, 10) || ']' AS BEZEICHNERPFAD
FROM
  T_STOERSTELLEN_BESEITIGUNG b,
  T_STOERSTELLEN s
WHERE
  s.ID_GUID = b.ID_STOERSTELLE
  AND b.ID_GUID = '{0}'
ORDER BY
  s.NUMMER
", SQLText(Id));

            if (!m_DB.SQLAbfrage(SQL))
            {
                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t   SQL fehlerhaft! SQL:\r\n\r\n" + SQL + "\r\n");
                m_DB.Reader.Close();
                return false;
            }

            // An unknown id only gives a warning and returns true, so the other ids are still
            // loaded.
            if (!m_DB.Reader.HasRows)
            {
                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.Warnung, "        \t  SQL liefert keine Werte zurueck! SQL:\r\n\r\n" + SQL + "\r\n");
                m_DB.Reader.Close();
                return true;
            }


            while (m_DB.Reader.Read())
            {
                Stoerstellebeseitigung beseitigung = new Stoerstellebeseitigung();
                // daten beseitigung
                beseitigung.m_Nummer = m_DB.Reader["NUMMER"].ToString().Trim();
                beseitigung.m_Auftrag = m_DB.Reader["SAP_AUFTRAG"].ToString().Trim();
                beseitigung.m_Gebaeude = m_DB.Reader["GEBAEUDE"].ToString().Trim();
                beseitigung.m_Raum = m_DB.Reader["RAUM"].ToString().Trim();
                beseitigung.m_Lageinfo = m_DB.Reader["LAGEINFO"].ToString().Trim();
                beseitigung.m_Objekt = m_DB.Reader["OBJEKT"].ToString().Trim();
                beseitigung.m_Stoerung = m_DB.Reader["STOERUNG"].ToString().Trim();
                beseitigung.m_Eckstart = m_DB.Reader["ECKSTART"].ToString().Trim();
                beseitigung.m_Eckende = m_DB.Reader["ECKENDE"].ToString().Trim();
                beseitigung.m_AGMRE = m_DB.Reader["AG_MRE"].ToString().Trim();
                beseitigung.m_Apa = m_DB.Reader["APA_VOR_ORT"].ToString().Trim();
                beseitigung.m_ApaGebaeude = m_DB.Reader["APA_VOR_ORT_GEBAEUDE"].ToString().Trim();
                beseitigung.m_ApaRaum = m_DB.Reader["APA_VOR_ORT_RAUM"].ToString().Trim();
                beseitigung.m_ApaTelefon = m_DB.Reader["APA_VOR_ORT_TELEFON"].ToString().Trim();
                beseitigung.m_Adressat = m_DB.Reader["ADRESSAT"].ToString().Trim();
                beseitigung.m_AdressatApa = m_DB.Reader["ADRESSAT_APA"].ToString().Trim();
                beseitigung.m_AngelegtVon = m_DB.Reader["ANGELEGT_VON"].ToString().Trim();
                beseitigung.m_AngelegtAm = m_DB.Reader["ANGELEGT_AM"].ToString().Trim();
                beseitigung.m_GeaendertVon = m_DB.Reader["GEAENDERT_VON"].ToString().Trim();
                beseitigung.m_GeaendertAm = m_DB.Reader["GEAENDERT_AM"].ToString().Trim();
                beseitigung.m_BemerkungStoerstelle = m_DB.Reader["BEMERKUNGEN_STOERSTELLE"].ToString().Trim();
                beseitigung.m_Bearbeiter = m_DB.Reader["BEARBEITER"].ToString().Trim();
                beseitigung.m_BeginnDatum = m_DB.Reader["BEGINN_DATUM"].ToString().Trim();
                beseitigung.m_BeginnUhrzeit = m_DB.Reader["BEGINN_UHRZEIT"].ToString().Trim();
                beseitigung.m_EndeDatum = m_DB.Reader["ENDE_DATUM"].ToString().Trim();
                beseitigung.m_EndeUhrzeit = m_DB.Reader["ENDE_UHRZEIT"].ToString().Trim();
                beseitigung.m_Taetigkeit = m_DB.Reader["TAETIGKEIT"].ToString().Trim();
                beseitigung.m_Folgeauftrag = m_DB.Reader["FOLGEAUFTRAG"].ToString().Trim();
                beseitigung.m_Grundreinigung = m_DB.Reader["GRUNDREINIGUNG"].ToString().Trim();
                beseitigung.m_Bemerkung = m_DB.Reader["BEMERKUNGEN"].ToString().Trim();
                beseitigung.m_Id = m_DB.Reader["ID_BESEITIGUNG"].ToString().Trim();
                beseitigung.m_Bezeichnerpfad = m_DB.Reader["BEZEICHNERPFAD"].ToString().Trim();

                m_Beseitigungen.Add(beseitigung);
            }

            m_DB.Reader.Close();

            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Info, "  ENDE: \t- HOLE BESEITIGUNG -");

            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Info, "  ------\t--------------------");

            return true;
        }

        /// <summary>
        /// Marks the Beseitigung with this ID_GUID as reported by setting BERICHT_ERSTELLT to '1',
        /// which keeps HoleBeseitigungen from loading it again. The update runs in a transaction on
        /// the project data source and is only committed when it changed exactly one row.
        /// </summary>
        private bool SetzeParameterBericht(string Id)
        {
            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Info, "  ------\t-------------------");
            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Info, "  START:\t- SETZE PARAMETER -");

            string SQL = string.Format("UPDATE T_STOERSTELLEN_BESEITIGUNG SET BERICHT_ERSTELLT = '1' WHERE ID_GUID = '{0}'", SQLText(Id));

            m_DB.TransaktionBeginnen();

            if (!m_DB.SQLAktion(SQL))
            {
                m_DB.TransaktionAbbrechen();
                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t   SQL konnte nicht ausgefuehrt werden! SQL:\r\n\r\n{0}\r\n", SQL));
                return false;
            }

            // Zero changed rows (id not found) or more than one (id not unique) both roll back, so
            // the flag is only ever set for a single matching row.
            if (m_DB.DatensaetzeBetroffen != 1)
            {
                m_DB.TransaktionAbbrechen();
                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t   Update Aktion veraendert {0} Datensaetze! SQL:\r\n\r\n{1}\r\n", m_DB.DatensaetzeBetroffen, SQL));
                return false;
            }

            m_DB.TransaktionBeenden();

            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Info, "  ENDE: \t- SETZE PARAMETER -");

            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Info, "  ------\t-------------------");

            return true;
        }

        /// <summary>
        /// Ermittelt aus der table T_Vwg_AppDokuImport die für die Apps relevanten Vorlagen. 
        /// Die Vorlagen dieser Tabelle dienen sonst eigentlich nur zum Erstellen von Dokumenten (VoSTra, VoR, etc.)
        /// </summary>
        /// <returns></returns>
        private bool HoleDokuImportkonfiguration()
        {
            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Info, "  ------\t------------------------------------------------");
            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Info, "  START:\t- ERMITTELN DER DOKUMENTEN-IMPORTKONFIGURATION -");

            // Reads the import configuration rows for Störstellenbeseitigung from the parameter
            // database, ordered by Spaltenname. No rows gives a warning and true without building
            // a new m_DokuVorlagen; a query failure or missing columns gives false.
            string SQL = string.Format("SELECT * FROM T_Vwg_AppDokuImport WHERE TabellenId = 'Störstellenbeseitigung' AND UDVTabId = 'Störstellenbeseitigung' ORDER BY Spaltenname");

            if (!m_DBPara.SQLAbfrage(SQL))
            {
                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t   SQL zum Ermitteln der Dokumenten-Importkonfiguration fehlerhaft! SQL:\r\n\r\n" + SQL + "\r\n");
                m_DBPara.Reader.Close();
                return false;
            }

            // In this case m_DokuVorlagen is not reassigned, so it keeps whatever it held before,
            // possibly null.
            if (!m_DBPara.Reader.HasRows)
            {
                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.Warnung, "        \t  SQL liefert keine Werte zurueck! SQL:\r\n\r\n" + SQL + "\r\n");
                m_DBPara.Reader.Close();
                return true;
            }

            // Ermittelte Vorlagen werden hier abgelegt:
            m_DokuVorlagen = new List<DokuVorlage>();

            // prüfen, ob die im SQL ermittelten Spalten alle vorhanden sind
            bool fgPruefeSpalten = false;
            bool fgUDVTabId = false;
            bool fgUDVBezeichnerPfad = false;
            bool fgImportAktiv = false;
            bool fgSpaltenname = false;
            bool fgDateiPraefix = false;
            bool fgOrdner = false;
            bool fgBezeichnung = false;
            bool fgErstelltAm = false;
            bool fgErfasstAm = false;
            bool fgErfasstVon = false;
            bool fgBemerkung = false;
            bool fgUDVVerweis = false;
            bool fgUDVSchluesselFeld = false;
            bool fgUDVSchluesselWert = false;
            bool fgObjektBezeichner = false;

            // The column check runs on the first row, and fgPruefeSpalten is only set once all
            // fifteen columns were found. If any one is missing, the else branch lists the missing
            // names, closes the reader and returns false before any template is taken.
            while (m_DBPara.Reader.Read())
            {
                if (!fgPruefeSpalten)
                {
                    for (int i = 0; i < m_DBPara.Reader.FieldCount; i++)
                    {
                        if (m_DBPara.Reader.GetName(i) == "UDVTabId")
                            fgUDVTabId = true;
                        else if (m_DBPara.Reader.GetName(i) == "UDVBezeichnerPfad")
                            fgUDVBezeichnerPfad = true;
                        else if (m_DBPara.Reader.GetName(i) == "ImportAktiv")
                            fgImportAktiv = true;
                        else if (m_DBPara.Reader.GetName(i) == "Spaltenname")
                            fgSpaltenname = true;
                        else if (m_DBPara.Reader.GetName(i) == "DateiPraefix")
                            fgDateiPraefix = true;
                        else if (m_DBPara.Reader.GetName(i) == "Ordner")
                            fgOrdner = true;
                        else if (m_DBPara.Reader.GetName(i) == "Bezeichnung")
                            fgBezeichnung = true;
                        else if (m_DBPara.Reader.GetName(i) == "ErstelltAm")
                            fgErstelltAm = true;
                        else if (m_DBPara.Reader.GetName(i) == "ErfasstAm")
                            fgErfasstAm = true;
                        else if (m_DBPara.Reader.GetName(i) == "ErfasstVon")
                            fgErfasstVon = true;
                        else if (m_DBPara.Reader.GetName(i) == "Bemerkung")
                            fgBemerkung = true;
                        else if (m_DBPara.Reader.GetName(i) == "UDVVerweis")
                            fgUDVVerweis = true;
                        else if (m_DBPara.Reader.GetName(i) == "UDVSchluesselFeld")
                            fgUDVSchluesselFeld = true;
                        else if (m_DBPara.Reader.GetName(i) == "UDVSchluesselWert")
                            fgUDVSchluesselWert = true;
                        else if (m_DBPara.Reader.GetName(i) == "ObjektBezeichner")
                            fgObjektBezeichner = true;
                    }
                }
                if (fgUDVTabId && fgUDVBezeichnerPfad && fgImportAktiv && fgSpaltenname && fgDateiPraefix && fgOrdner &&
                    fgBezeichnung && fgErstelltAm && fgErfasstAm && fgErfasstVon && fgBemerkung && fgUDVVerweis &&
                    fgUDVSchluesselFeld && fgUDVSchluesselWert && fgObjektBezeichner)
                {
                    fgPruefeSpalten = true;

                    // Daten holen                    
                    string UDVTabId = m_DBPara.Reader["UDVTabId"].ToString().Trim();
                    string UDVBezeichnerPfad = m_DBPara.Reader["UDVBezeichnerPfad"].ToString().Trim();
                    string ImportAktiv = m_DBPara.Reader["ImportAktiv"].ToString().Trim();
                    string Spaltenname = m_DBPara.Reader["Spaltenname"].ToString().Trim();
                    string DateiPraefix = m_DBPara.Reader["DateiPraefix"].ToString().Trim();
                    string Ordner = m_DBPara.Reader["Ordner"].ToString().Trim();
                    string Bezeichnung = m_DBPara.Reader["Bezeichnung"].ToString().Trim();
                    string ErstelltAm = m_DBPara.Reader["ErstelltAm"].ToString().Trim();
                    string ErfasstAm = m_DBPara.Reader["ErfasstAm"].ToString().Trim();
                    string ErfasstVon = m_DBPara.Reader["ErfasstVon"].ToString().Trim();
                    string Bemerkung = m_DBPara.Reader["Bemerkung"].ToString().Trim();
                    string UDVVerweis = m_DBPara.Reader["UDVVerweis"].ToString().Trim();
                    string UDVSchluesselFeld = m_DBPara.Reader["UDVSchluesselFeld"].ToString().Trim();
                    string UDVSchluesselWert = m_DBPara.Reader["UDVSchluesselWert"].ToString().Trim();
                    string ObjektBezeichner = m_DBPara.Reader["ObjektBezeichner"].ToString().Trim();

                    // ImportAktiv prüfen
                    bool fgImport = false;
                    // Only "1", "JA" or "TRUE", in any letter case, switch the import on; any
                    // other value skips the row.
                    if (ImportAktiv.Trim().ToUpper() == "1" ||
                        ImportAktiv.Trim().ToUpper() == "JA" ||
                        ImportAktiv.Trim().ToUpper() == "TRUE")
                    {
                        fgImport = true;
                    }

                    // Wenn ImportAktiv ins Dokumentenobjekt eintragen:
                    if (fgImport)
                    {
                        m_DokuVorlagen.Add(new DokuVorlage(UDVTabId, UDVBezeichnerPfad, Spaltenname, DateiPraefix, Ordner,
                                                           Bezeichnung, ErstelltAm, ErfasstAm, ErfasstVon, Bemerkung,
                                                           UDVVerweis, UDVSchluesselFeld, UDVSchluesselWert, ObjektBezeichner));
                    }
                }
                else
                {
                    // Fehlende Spalten zusammenstellen:
                    string FehlendeSpalten = "";

                    // Builds a list with one missing column name per line for the log entry.
                    if (!fgUDVTabId)
                        FehlendeSpalten += "UDVTabId\r\n";
                    if (!fgUDVBezeichnerPfad)
                        FehlendeSpalten += "UDVBezeichnerPfad\r\n";
                    if (!fgImportAktiv)
                        FehlendeSpalten += "ImportAktiv\r\n";
                    if (!fgSpaltenname)
                        FehlendeSpalten += "Spaltenname\r\n";
                    if (!fgDateiPraefix)
                        FehlendeSpalten += "DateiPraefix\r\n";
                    if (!fgOrdner)
                        FehlendeSpalten += "Ordner\r\n";
                    if (!fgBezeichnung)
                        FehlendeSpalten += "Bezeichnung\r\n";
                    if (!fgErstelltAm)
                        FehlendeSpalten += "ErstelltAm\r\n";
                    if (!fgErfasstAm)
                        FehlendeSpalten += "ErfasstAm\r\n";
                    if (!fgErfasstVon)
                        FehlendeSpalten += "ErfasstVon\r\n";
                    if (!fgBemerkung)
                        FehlendeSpalten += "Bemerkung\r\n";
                    if (!fgUDVVerweis)
                        FehlendeSpalten += "UDVVerweis\r\n";
                    if (!fgUDVSchluesselFeld)
                        FehlendeSpalten += "UDVSchluesselFeld\r\n";
                    if (!fgUDVSchluesselWert)
                        FehlendeSpalten += "UDVSchluesselWert\r\n";
                    if (!fgObjektBezeichner)
                        FehlendeSpalten += "ObjektBezeichner\r\n";

                    if (m_Log != null)
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t   Einige Spalten fehlen im SQL! Fehlende Spalten:\r\n\r\n" + FehlendeSpalten + "\r\n");

                    m_DBPara.Reader.Close();
                    return false;
                }
            }
            m_DBPara.Reader.Close();

            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Info, "  ENDE: \t- ERMITTELN DER DOKUMENTEN-IMPORTKONFIGURATION -");

            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Info, "  ------\t------------------------------------------------");

            return true;
        }

        /// <summary>
        /// Fills the photo lists and signature paths of the current record from T_Dokumente, using
        /// the import configuration to know which file name prefix belongs to which kind. When the
        /// configuration cannot be read, no lookup is done and true is still returned; only a
        /// failing document query returns false.
        /// </summary>
        private bool SpezialfelderErmitteln(string Id)
        {
            if (HoleDokuImportkonfiguration() && m_DokuVorlagen != null)
            {
                foreach (DokuVorlage v in m_DokuVorlagen)
                {
                    // Matches documents stored for this record id whose file name starts with the
                    // template's prefix; in LIKE, "_" and "%" inside the prefix also act as
                    // wildcards. Example: prefix "FB_" finds "FB_1.jpg" as well as "FBx1.jpg".
                    string SQL = string.Format("SELECT * FROM T_Dokumente WHERE UDVSchluesselWert = '{0}' AND DateiName LIKE '{1}%'", SQLText(Id), SQLText(v.m_DateiPraefix));

                    if (!m_DBDoku.SQLAbfrage(SQL))
                    {
                        if (m_Log != null)
                            m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t   SQL fehlerhaft! SQL:\r\n\r\n" + SQL + "\r\n");
                        m_DBDoku.Reader.Close();
                        return false;
                    }

                    if (m_DBDoku.Reader.HasRows)
                    {
                        // Only the first matching document is read, so each configuration row
                        // gives at most one file.
                        if (m_DBDoku.Reader.Read())
                        {
                            string DateiName = m_DBDoku.Reader["DateiName"].ToString().Trim();
                            string Bezeichnung = m_DBDoku.Reader["Bezeichnung"].ToString().Trim();
                            string tmpPfad = string.Empty;
                            // A stored file name that does not exist as given is looked for in the
                            // document folder; a file found in neither place is only logged as a
                            // warning.
                            if (!File.Exists(DateiName))
                                tmpPfad = System.IO.Path.Combine(m_DokuVwgOrdner, DateiName);
                            else
                                tmpPfad = DateiName;

                            if (!File.Exists(tmpPfad))
                            {
                                if (m_Log != null)
                                    m_Log.Eintrag(Log.Wichtigkeit.Warnung, "        \t  Dokudatei nicht gefunden! Dateiname: " + DateiName);
                            }
                            else
                            {

                                // The kind is decided by the upper-cased Spaltenname in this
                                // order: a text containing ^FOTO_BEGINN, ^FOTO_ENDE or
                                // ^FOTO_ZWISCHENSTAND, then the exact texts ^UNTERSCHRIFT$ and
                                // ^UNTERSCHRIFT_MELDER$. These are plain string tests, not regular
                                // expressions. Any other Spaltenname ignores the file.
                                if (v.m_Spaltenname.ToUpper().Trim().Contains("^FOTO_BEGINN"))
                                {
                                    m_FotosBeginn.Add(tmpPfad);
                                }
                                else if (v.m_Spaltenname.ToUpper().Trim().Contains("^FOTO_ENDE"))
                                {
                                    m_FotosEnde.Add(tmpPfad);
                                }
                                else if (v.m_Spaltenname.ToUpper().Trim().Contains("^FOTO_ZWISCHENSTAND"))
                                {
                                    m_FotosZwischenstand.Add(new Foto(tmpPfad, Bezeichnung));
                                }
                                else if (v.m_Spaltenname.ToUpper().Trim() == "^UNTERSCHRIFT$")
                                {
                                    m_Unterschrift = tmpPfad;
                                }
                                else if (v.m_Spaltenname.ToUpper().Trim() == "^UNTERSCHRIFT_MELDER$")
                                {
                                    m_UnterschriftMelder = tmpPfad;
                                }
                            }
                        }
                    }
                    m_DBDoku.Reader.Close();
                }
            }
            return true;
        }

        /// <summary>
        /// Builds the PDF for one record: starts a hidden Word instance, creates a document from
        /// the template, adds the form content and saves it as PDF in the temp folder. Whether it
        /// succeeds or fails, the finally block closes the document without saving, quits Word and
        /// releases the COM objects. m_PDFTempPfad is only set on success.
        /// </summary>
        private bool ErzeugePDF(Stoerstellebeseitigung beseitigung)
        {
            #region Logging
            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Info, "  START:\t- ERZEUGE PDF -");

            #endregion

            // PDFs löschen, die auf dem Rechner abgelegt wurden
            FileInfo TmpFI = new FileInfo(m_Vorlagendatei);
            // The base name is the template file name without its extension; Replace removes every
            // occurrence of the extension text. Example: "Bericht.dotx" gives "Bericht", and files
            // like "Bericht.tmp" in the temp folder are deleted.
            string TmpName = TmpFI.Name.Replace(TmpFI.Extension, "");
            foreach (string TmpTmpFile in System.IO.Directory.GetFiles(Path.GetTempPath(), TmpName + ".*"))
            {
                try
                {
                    File.Delete(TmpTmpFile);
                }
                catch (Exception ex)
                {
                    if (m_Log != null)
                        m_Log.Eintrag(Log.Wichtigkeit.Warnung, string.Format("        \t  Dokument {0} konnte nicht geloescht werden! Ausnahme:\r\n\r\n{1}\r\n", TmpTmpFile, ex.ToString().Trim()));
                }
            }

            // GetTempPath ends with a separator, so plain concatenation works. Example: template
            // "Bericht.dotx" and id "42" give "<temp>Bericht_ID_42.pdf".
            string SaveAs = string.Format("{0}{1}_ID_{2}.pdf", System.IO.Path.GetTempPath(), TmpName, beseitigung.m_Id);
                       
            try
            {
                // Starte Word und öffne Dokumentenvorlage
                m_WordApplikation = new ApplicationClass();
                // Word runs invisible; a new instance is started for every record and quit in
                // finally.
                m_WordApplikation.Visible = false;

                m_objTemplateFile = m_Vorlagendatei;
                try
                {
                    m_WordDokument = m_WordApplikation.Documents.Add(ref m_objTemplateFile, ref m_objMissing, ref m_objMissing, ref m_objMissing);
                }
                catch (Exception)
                {
                    // When the template cannot be opened as given, it is tried again relative to
                    // the folder of the parameter database. m_Vorlagendatei keeps the new path for
                    // later records; a second failure returns false, and finally still cleans up.
                    string tmp = m_Vorlagendatei;
                    FileInfo TmpFI2 = new FileInfo(m_MDBParaPfad);
                    m_Vorlagendatei = System.IO.Path.Combine(TmpFI2.DirectoryName, tmp);
                    m_objTemplateFile = m_Vorlagendatei;
                    try
                    {
                        m_WordDokument = m_WordApplikation.Documents.Add(ref m_objTemplateFile, ref m_objMissing, ref m_objMissing, ref m_objMissing);
                    }
                    catch (Exception e)
                    {
                        if (m_Log != null)
                            m_Log.Eintrag(Log.Wichtigkeit.Fehler,
                                            string.Format("      \t  Fehler beim Oeffnen der Vorlagendatei! Datei: '{0}'" +
                                                          "\r\n\r\nAusnahme:\r\n\r\n{1}\r\n", m_Vorlagendatei, e.ToString().Trim()));
                        m_fgZeigeLog = true;
                        return false;
                    }
                }

                // Leerzeile einfügen
                AbsatzEinfuegen();                             

                // Formulardaten einfügen
                FormulardatenEinfuegen(beseitigung);    

                #region PDF Speichern

                // The boxed path is also read after the finally block to set m_PDFTempPfad.
                m_objSaveAsFile = SaveAs;
                
                // PDF Speichern
                m_objFileFormat = WdSaveFormat.wdFormatPDF;

                // Saving with wdFormatPDF writes the PDF directly; the Word document itself is
                // never saved, since it is closed with SaveChanges false.
                m_WordDokument.SaveAs(ref m_objSaveAsFile, ref m_objFileFormat,
                                        ref m_objMissing, ref m_objMissing, ref m_objMissing, ref m_objMissing,
                                        ref m_objMissing, ref m_objMissing, ref m_objMissing, ref m_objMissing,
                                        ref m_objMissing, ref m_objMissing, ref m_objMissing, ref m_objMissing,
                                        ref m_objMissing, ref m_objMissing);

                #endregion
            } // Erzeuge PDF
            
            catch (Exception e) // Fehler abfangen
            {
                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Erstellen des PDFs! Ausnahme:\r\n\r\n{0}\r\n", e.ToString().Trim()));
                m_fgZeigeLog = true;
                return false;
            }
            finally
            {
                // Word-Dokument schließen

                if (m_WordDokument != null)
                    m_WordDokument.Close(ref m_objFalse, ref m_objMissing, ref m_objMissing);

                // Word-Applikation beenden

                if (m_WordApplikation != null)
                    m_WordApplikation.Quit(ref m_objMissing, ref m_objMissing, ref m_objMissing);


                // COM-Objekte freigeben

                Allgemein.ComObjektFreigeben(m_WordParagraph);
                // All Word objects used by the layout helpers are released here, after the
                // document is closed and Word has quit.
                Allgemein.ComObjektFreigeben(m_WordTabelle);
                Allgemein.ComObjektFreigeben(m_WordRangePara);
                Allgemein.ComObjektFreigeben(m_WordRange);
                Allgemein.ComObjektFreigeben(m_WordDokument);
                Allgemein.ComObjektFreigeben(m_WordApplikation);
            }            

            // Only reached on success, since both failure paths return inside the try.
            m_PDFTempPfad = m_objSaveAsFile.ToString();

            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Info, "  ENDE: \t- ERZEUGE PDF -");

            return true;
        }

        /// <summary>
        /// Registers the PDF in T_Dokumente and copies it into the document folder under the name
        /// UDVAppsBericht_&lt;id&gt;.pdf. The database row is written and committed first, then the
        /// file is copied; either failure sets m_fgZeigeLog and returns false.
        /// </summary>
        private bool PDFUebertragen(Stoerstellebeseitigung beseitigung)
        {
            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Info, "  START:\t- UEBERTRAGE PDF -");
            
            // The file name only depends on the record id, so a repeated run for the same record
            // writes to the same name.
            string PDFDateiname = string.Format("UDVAppsBericht_{0}.pdf", beseitigung.m_Id);

            m_PDFDokuPfad = Path.Combine(m_DokuVwgOrdner, PDFDateiname);

            List<string> SQLs = new List<string>();
            // The DELETE removes an earlier entry for the same file, id, table and label, so the
            // INSERT that follows never creates a second row for a repeated run.
            SQLs.Add(string.Format("DELETE FROM T_Dokumente WHERE DateiName = '{0}' AND UDVSchluesselFeld = 'ID_GUID' AND UDVSchluesselWert = '{1}' AND UDVTabId = '{2}' AND UDVBezeichnerPfad = '{3}'", SQLText(PDFDateiname), SQLText(beseitigung.m_Id), "Störstellenbeseitigung", SQLText(beseitigung.m_Bezeichnerpfad)));
            SQLs.Add(string.Format("INSERT INTO T_Dokumente (Bezeichnung,DateiName,UDVSchluesselFeld,UDVSchluesselWert,UDVTabId,UDVBezeichnerPfad,ErstelltAm) VALUES " +
                                       "('{0}','{1}','{2}', '{3}','{4}','{5}',{6})",
                                       "PDF Bericht",
                                       SQLText(PDFDateiname),
                                       "ID_GUID",
                                       SQLText(beseitigung.m_Id),
                                       "Störstellenbeseitigung", 
                                       SQLText(beseitigung.m_Bezeichnerpfad),
                                       AccessSQLAusDateTime(DateTime.Now)));

            // Both statements run in one transaction: either both take effect or neither does.
            if (!DokuDBSQLsAusfuehren(SQLs))
            {
                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Bericht konnte nicht in DokuVwg eingetragen werden!"));
                m_fgZeigeLog = true;
                return false;
            }
            
            // PDF in DokuVwg kopieren.            
            try
            {
                // Copying with overwrite replaces the PDF of an earlier run with the same name.
                System.IO.File.Copy(m_PDFTempPfad, m_PDFDokuPfad, true);

            }
            catch (Exception e)
            {
                if (m_Log != null)
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Datei konnte nicht in DokuVwg kopiert werden! Ausnahme:\r\n\r\n{0}\r\n", e.ToString()));
                m_fgZeigeLog = true;
                return false;
            }

            if (m_Log != null)
                m_Log.Eintrag(Log.Wichtigkeit.Info, "  ENDE: \t- UEBERTRAGE PDF -");

            return true;
        }

        /// <summary>
        /// Puts a one-cell table into the primary footer of the first section, with the current
        /// date in bold white text on black, using the group font size and 6 pt spacing. Without
        /// sections nothing is added; true is returned either way.
        /// </summary>
        private bool FusszeileTabelleEinfuegen()
        {
            //
            // Einfügen einer Tabelle in die Fußzeile
            //

            if (m_WordDokument.Sections.Count > 0)
            {
                //
                // Hinzufuegen der Fusszeile
                //

                m_WordRange = m_WordDokument.Sections[1].Footers[WdHeaderFooterIndex.wdHeaderFooterPrimary].Range;

                //
                // Hinzufuegen einer Tabelle in die Fusszeile
                //

                m_WordTabelle = m_WordDokument.Tables.Add(m_WordRange, 1, 1, ref m_objMissing, ref m_objMissing);

                //
                // Formatierung der Tabelle
                //

                // Zellenhintergrund setzen

                m_WordTabelle.Rows[1].Cells[1].Range.Shading.BackgroundPatternColor = Microsoft.Office.Interop.Word.WdColor.wdColorBlack;

                // Zelleninhalt

                m_WordTabelle.Rows[1].Cells[1].Range.Text = DateTime.Now.ToShortDateString();

                // Zellenformatierung

                // Schriftgröße
                m_WordTabelle.Rows[1].Cells[1].Range.Font.Size = m_SchriftGroesseGruppen;
                // Schriftfarbe
                m_WordTabelle.Rows[1].Cells[1].Range.Font.Color = Microsoft.Office.Interop.Word.WdColor.wdColorWhite;
                // Fett?
                m_WordTabelle.Rows[1].Cells[1].Range.Font.Bold = 1;
                // Zellenausrichtung Horizontal
                m_WordTabelle.Rows[1].Cells[1].Range.ParagraphFormat.Alignment = Microsoft.Office.Interop.Word.WdParagraphAlignment.wdAlignParagraphCenter;                
                // Zellenausrichtung Vertikal
                m_WordTabelle.Rows[1].Cells[1].VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalCenter;                
                // Zellenabstaende
                m_WordTabelle.Rows[1].Cells[1].Range.ParagraphFormat.SpaceBefore = 6;
                m_WordTabelle.Rows[1].Cells[1].Range.ParagraphFormat.SpaceAfter = 6;
            }
            return true;
        }

        /// <summary>
        /// Turns a colour parameter into a Word colour value. Text containing a comma is read as
        /// "R,G,B"; any other text is passed to ColorTranslator.FromHtml, which takes forms such as
        /// "#RRGGBB" or a known colour name. Empty text, unreadable text or values outside 0 to 255
        /// give 0, which is black.
        /// </summary>
        private WdColor FarbeAusString(string UeberschriftFarbe)
        {
            // Hintergrundfarbe der Überschrift ermitteln
            WdColor Farbe = 0;

            // Spaces are removed before parsing, so "10, 20, 30" is read like "10,20,30".
            if (!string.IsNullOrWhiteSpace(UeberschriftFarbe)) // so schauts aus, wenn 'ne HTML-Hintergrundfarbe eingetragen ist in den Parametern
            {
                // eingabe bereinigen
                string ric = UeberschriftFarbe.Trim().Replace(" ", "");

                if (ric.Contains(","))
                {
                    // Fewer than three comma parts give black.
                    string[] RgbText = ric.Split(',');

                    int Rot = IntAusString(RgbText[0]);
                    int Gruen = IntAusString(RgbText[1]);
                    int Blau = RgbText.Length > 2 ? IntAusString(RgbText[2]) : int.MinValue;

                    // IntAusString returns int.MinValue for unreadable parts; such parts and
                    // values outside 0 to 255 give black.
                    if (Rot >= 0 && Rot <= 255 && Gruen >= 0 && Gruen <= 255 && Blau >= 0 && Blau <= 255)
                    {
                        System.Drawing.Color TmpCol = System.Drawing.Color.FromArgb(Rot, Gruen, Blau);
                        // Word expects red in the low byte and blue in the high byte: "10,20,30"
                        // gives 10 + 256 × 20 + 65536 × 30 = 1971210. Parts after the third are
                        // ignored.
                        Farbe = (WdColor)(TmpCol.R + (256 * TmpCol.G) + (65536 * TmpCol.B));
                    }
                    else
                    {
                        Farbe = (WdColor)0;
                    }
                }
                else
                {
                    try
                    {
                        // Example: "#FF0000" gives R = 255, G = 0, B = 0 and therefore the value
                        // 255.
                        System.Drawing.Color TmpCol = System.Drawing.ColorTranslator.FromHtml(ric);
                        Farbe = (WdColor)(TmpCol.R + (256 * TmpCol.G) + (65536 * TmpCol.B));
                    }
                    catch (Exception)
                    {
                        Farbe = (WdColor)0;
                    }
                }
            }

            return Farbe;
        }

        /// <summary>
        /// Closes the parameter and document database connections; it is called once at every end
        /// of Ausfuehren and always returns true.
        /// </summary>
        private bool VerbindungenSchliessen()
        {
            if (m_DBPara != null)
            {                                
                m_DBPara.Schliessen();
            }
            
            if (m_DBDoku != null)
            {
                m_DBDoku.Schliessen();
            }

            return true;
        }

        /// <summary>
        /// Closes the log unless it is external; when some step set m_fgZeigeLog, it then opens the
        /// log file once in Notepad.
        /// </summary>
        private void OeffneLog()
        {
            if (!m_fgExternesLog && m_Log != null)
            {
                m_Log.Schliessen();

                #region Aufruf Notepad mit Log falls Logfile enthalten ist

                // m_fgLogAngezeigt keeps a second call within the same instance from opening
                // another Notepad window.
                if (m_fgZeigeLog && !m_fgLogAngezeigt)
                {
                    m_fgLogAngezeigt = true;
                    System.Diagnostics.Process.Start("notepad.exe", m_Log.m_LogDateiPfad);
                }

                #endregion
            }
        }        
        /// <summary>
        /// Parses an integer for FarbeAusString, for example " 42 " gives 42.
        /// </summary>
        private int IntAusString(string s)
        {
            int Zahl;

            // A null string throws at Trim; empty or unparsable text gives int.MinValue.
            if (!int.TryParse(s.Trim(), out Zahl))
            {
                Zahl = int.MinValue;
            }

            return Zahl;
        }

        /// <summary>
        /// Runs the statements in order in one transaction on the document database; the first
        /// failing statement is logged and rolls back all earlier ones.
        /// </summary>
        private bool DokuDBSQLsAusfuehren(List<string> SQLs)
        {
            m_DBDoku.TransaktionBeginnen();

            foreach (string SQL in SQLs)
            {
                if (!m_DBDoku.SQLAktion(SQL))
                {
                    if (m_Log != null)
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t  Bericht konnte nicht in die DokuVwg geschrieben werden! SQL:\r\n\r\n" + SQL + "\r\n");
                    m_DBDoku.TransaktionAbbrechen();
                    return false;
                }
            }

            m_DBDoku.TransaktionBeenden();

            return true;
        }

        /// <summary>
        /// Turns a date into an Access SQL literal that keeps only the day: a value on some day at
        /// 14:30 gives CDATE('yyyy-MM-dd') for that day, and DateTime.MinValue gives the unquoted
        /// text NULL.
        /// </summary>
        private string AccessSQLAusDateTime(DateTime dt)
        {
            string result = "NULL";
            if (dt != DateTime.MinValue)
            {
                result = "CDATE('" + dt.ToString("yyyy-MM-dd") + "')";
            }

            return result;

        }

        /// <summary>
        /// Maskiert Hochkommas, damit ein Wert als SQL-Textliteral eingesetzt werden kann.
        /// </summary>
        /// <param name="Wert">Wert</param>
        private string SQLText(string Wert)
        {
            if (Wert == null)
                return "";

            // Each single quote is doubled, for example a'b becomes a''b; the caller puts the
            // result between quotes. null gives an empty string.
            return Wert.Replace("'", "''");
        }

        #region Tabellenformatierungen

        /// <summary>
        /// Formatiert "WordTabelle" mit 0,75 pt für innere Kanten und 2,25 pt für äußere Kanten.
        /// </summary>
        /// <param name="WordTabelle">Referenz auf die Tabelle</param>
        private bool TblFormat_ISingle075pt_ASingle225pt(Table WordTabelle)
        {
            // Tabellenformatierung 
            WordTabelle.Borders.InsideLineStyle = WdLineStyle.wdLineStyleSingle;
            WordTabelle.Borders.InsideLineWidth = WdLineWidth.wdLineWidth075pt;

            WordTabelle.Borders.OutsideLineStyle = WdLineStyle.wdLineStyleSingle;
            WordTabelle.Borders.OutsideLineWidth = WdLineWidth.wdLineWidth225pt;
            return true;
        }

        /// <summary>
        /// Formatiert Kanten "WordTabelle" mit 2,25 pt. Innere Kanten bleiben unverändert.
        /// </summary>
        /// <param name="WordTabelle">Referenz auf die Tabelle</param>
        private bool TblFormat_ASingle225pt(Table WordTabelle)
        {
            // Tabellenformatierung 

            WordTabelle.Borders.OutsideLineStyle = WdLineStyle.wdLineStyleSingle;
            WordTabelle.Borders.OutsideLineWidth = WdLineWidth.wdLineWidth225pt;
            return true;
        }

        /// <summary>
        /// Formatiert vertikale Positionierung des Inhalts der Zellen einer Tabelle so, dasss diese vertikal
        /// mittig ausgerichtet ist.
        /// </summary>
        /// <param name="WordTabelle">Referenz auf die Tabelle</param>
        private bool TblFormat_VCenter(Table WordTabelle)
        {
            // Word collections start at 1, so the loops run from 1 to Count inclusive.
            for (int i = 1; i <= WordTabelle.Rows.Count; i++)
            {
                for (int j = 1; j <= WordTabelle.Columns.Count; j++)
                {
                    WordTabelle.Rows[i].Cells[j].VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalCenter;
                }
            }
            return true;
        }

        /// <summary>
        /// Formatiert vertikale Positionierung des Inhalts der Zellen einer Tabelle so, dasss diese vertikal oben ausgerichtet ist.
        /// </summary>
        /// <param name="WordTabelle">Referenz auf die Tabelle</param>
        private bool TblFormat_VTop(Table WordTabelle)
        {
            for (int i = 1; i <= WordTabelle.Rows.Count; i++)
            {
                for (int j = 1; j <= WordTabelle.Columns.Count; j++)
                {
                    WordTabelle.Rows[i].Cells[j].VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                }
            }
            return true;
        }

        /// <summary>
        /// Formatiert die Zeile einer Tabelle ohne vorherigen und nachherigen Zwischenraum.
        /// </summary>
        /// <param name="WordTabelle">Referenz auf die Tabelle</param>
        private bool TblFormat_Zellenabstaende0(Table WordTabelle)
        {
            for (int i = 1; i <= WordTabelle.Rows.Count; i++)
            {
                for (int j = 1; j <= WordTabelle.Columns.Count; j++)
                {
                    WordTabelle.Rows[i].Cells[j].Range.ParagraphFormat.SpaceBefore = 0;
                    WordTabelle.Rows[i].Cells[j].Range.ParagraphFormat.SpaceAfter = 0;
                }
            }
            return true;
        }

        /// <summary>
        /// Formatiert die Zeile einer Tabelle mit 5 pt vor und 5 pt nach der Zelle.
        /// </summary>
        /// <param name="WordTabelle">Referenz auf die Tabelle</param>
        private bool TblFormat_Zellenabstaende5(Table WordTabelle)
        {
            for (int i = 1; i <= WordTabelle.Rows.Count; i++)
            {
                for (int j = 1; j <= WordTabelle.Columns.Count; j++)
                {
                    WordTabelle.Rows[i].Cells[j].Range.ParagraphFormat.SpaceBefore = 5;
                    WordTabelle.Rows[i].Cells[j].Range.ParagraphFormat.SpaceAfter = 5;
                }
            }
            return true;
        }

        /// <summary>
        /// Formatiert Zellenhöhe einer Tabelle. So, dass jede Zeile genau die angegebene Höhe hat.
        /// </summary>
        /// <param name="WordTabelle">Referenz auf die Tabelle</param>
        /// <param name="Hoehe">Zellenhöhe</param>
        private bool TblFormat_ZeilenHoehe(Table WordTabelle, float Hoehe)
        {
            // Rows.Height sets the same height for every row of the table at once.
            WordTabelle.Rows.Height = Hoehe;
            return true;
        }

        /// <summary>
        /// Formatiert die Schriftgröße des Textes in einer Tabelle.
        /// </summary>
        /// <param name="WordTabelle">Referenz auf die Tabelle</param>
        /// <param name="Groesse">Schriftgröße</param>
        private bool TblFormat_TextGroesse(Table WordTabelle, float Groesse)
        {
            for (int i = 1; i <= WordTabelle.Rows.Count; i++)
            {
                for (int j = 1; j <= WordTabelle.Columns.Count; j++)
                {
                    WordTabelle.Rows[i].Cells[j].Range.Font.Size = Groesse;
                }
            }
            return true;
        }

        #endregion

        #endregion

        /// <summary>
        /// Appends an empty paragraph at the end of the document with no spacing and 5 pt text, and
        /// makes its range the current m_WordRange. Every table helper calls it first, so each new
        /// table is placed at the end of the document, after a small gap.
        /// </summary>
        private bool AbsatzEinfuegen()
        {
            // Leerzeile am Ende des Dokuments
            m_WordParagraph = m_WordDokument.Paragraphs.Add(ref m_objMissing);
            // Tables.Add in the callers uses m_WordRange as the place for the new table, so this
            // assignment decides where the next table goes.
            m_WordRange = m_WordParagraph.Range;
            m_WordRange.ParagraphFormat.SpaceBefore = 0;
            m_WordRange.ParagraphFormat.SpaceAfter = 0;
            // 5 pt keeps the spacer line between tables small.
            m_WordRange.Font.Size = 5;
            return true;
        }                

        /// <summary>
        /// Fügt die Daten der Beseitigung ins Dokument ein: Formularname, die Gruppen Störstelle und
        /// Beseitigung als Tabellen (Bezeichnung | Wert), die Fotos (Beginn, Zwischenstand, Ende) und
        /// die Unterschriften, zuletzt die Fußzeile
        /// </summary>
        private bool FormulardatenEinfuegen(Stoerstellebeseitigung beseitigung)
        {
            // Formularname
            AbsatzEinfuegen();
            // The title is a one-cell table holding "Störstellenbeseitigung " and the record
            // number.
            m_WordTabelle = m_WordDokument.Tables.Add(m_WordRange, 1, 1, ref m_objMissing, ref m_objMissing);
            m_WordTabelle.Rows[1].Cells[1].Range.Text = "Störstellenbeseitigung " + beseitigung.m_Nummer;
            m_WordTabelle.Rows[1].Cells[1].Range.Font.Bold = 1;
            // The configured title colour wins; when it is not set, the default blue is used.
            m_WordTabelle.Rows[1].Cells[1].Range.Shading.BackgroundPatternColor = FarbeAusString(string.IsNullOrWhiteSpace(m_FarbeFormularname) ? m_FarbeBlau : m_FarbeFormularname);
            m_WordTabelle.Rows[1].Cells[1].Range.Font.Color = WdColor.wdColorWhite;
            m_WordTabelle.Rows[1].Cells[1].Range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
            TblFormat_TextGroesse(m_WordTabelle, m_SchriftGroesseFormularname);
            TblFormat_ASingle225pt(m_WordTabelle);
            TblFormat_VCenter(m_WordTabelle);

            // Each pair is label and value; GruppeEinfuegen makes one table row per pair. Combined
            // values are trimmed, so an empty name or date does not leave a stray space.
            GruppeEinfuegen("Störstelle", m_FarbeHellBlau, new string[,]
            {
                { "Nummer", beseitigung.m_Nummer },
                { "Auftrag", beseitigung.m_Auftrag },
                { "Gebäude", beseitigung.m_Gebaeude },
                { "Raum", beseitigung.m_Raum },
                { "Lageinfo", beseitigung.m_Lageinfo },
                { "Objekt", beseitigung.m_Objekt },
                { "Störung", beseitigung.m_Stoerung },
                { "Eckstart", beseitigung.m_Eckstart },
                { "Eckende", beseitigung.m_Eckende },
                { "AG MRE", beseitigung.m_AGMRE },
                { "Ansprechpartner vor Ort", beseitigung.m_Apa },
                { "Gebäude Ansprechpartner", beseitigung.m_ApaGebaeude },
                { "Raum Ansprechpartner", beseitigung.m_ApaRaum },
                { "Telefon Ansprechpartner", beseitigung.m_ApaTelefon },
                { "Adressat", beseitigung.m_Adressat },
                { "Ansprechpartner Adressat", beseitigung.m_AdressatApa },
                { "Angelegt", (beseitigung.m_AngelegtVon + " " + beseitigung.m_AngelegtAm).Trim() },
                { "Geändert", (beseitigung.m_GeaendertVon + " " + beseitigung.m_GeaendertAm).Trim() },
                { "Bemerkungen", beseitigung.m_BemerkungStoerstelle }
            });

            // Times that have no date part still show, because date and time are joined and
            // trimmed.
            GruppeEinfuegen("Beseitigung", m_FarbeHellRot, new string[,]
            {
                { "Bearbeiter", beseitigung.m_Bearbeiter },
                { "Beginn", (beseitigung.m_BeginnDatum + " " + beseitigung.m_BeginnUhrzeit).Trim() },
                { "Ende", (beseitigung.m_EndeDatum + " " + beseitigung.m_EndeUhrzeit).Trim() },
                { "Tätigkeit", beseitigung.m_Taetigkeit },
                { "Folgeauftrag", beseitigung.m_Folgeauftrag },
                { "Grundreinigung", beseitigung.m_Grundreinigung },
                { "Bemerkungen", beseitigung.m_Bemerkung }
            });

            // Fotos
            BilderEinfuegen("Fotos Beginn", m_FarbeBildAnfang, m_FotosBeginn.ConvertAll(f => new Foto(f, "")), m_MaxBildWeite, m_MinBildHoehe);
            BilderEinfuegen("Fotos Zwischenstand", m_FarbeBildZwischenstand, m_FotosZwischenstand, m_MaxBildWeite, m_MinBildHoehe);
            BilderEinfuegen("Fotos Ende", m_FarbeBildEnde, m_FotosEnde.ConvertAll(f => new Foto(f, "")), m_MaxBildWeite, m_MinBildHoehe);

            // Unterschriften
            List<Foto> Unterschriften = new List<Foto>();
            // Signatures appear in the order worker, reporter, AG; a path that names no existing
            // file is left out, and with none at all BilderEinfuegen adds nothing.
            if (File.Exists(m_Unterschrift)) Unterschriften.Add(new Foto(m_Unterschrift, "Unterschrift Bearbeiter"));
            if (File.Exists(m_UnterschriftMelder)) Unterschriften.Add(new Foto(m_UnterschriftMelder, "Unterschrift Melder"));
            if (File.Exists(m_UnterschriftAG)) Unterschriften.Add(new Foto(m_UnterschriftAG, "Unterschrift AG"));
            BilderEinfuegen("Unterschriften", m_FarbeHellBlau, Unterschriften, m_MaxUnterschriftenWeite, m_MinUnterschriftenHoehe);

            // The footer is added last, after all content tables.
            return FusszeileTabelleEinfuegen();
        }

        /// <summary>
        /// Tabelle einer Gruppe: Überschrift über beide Spalten in der Gruppenfarbe, darunter je Zeile Bezeichnung und Wert
        /// </summary>
        private bool GruppeEinfuegen(string Ueberschrift, string Farbe, string[,] Zeilen)
        {
            AbsatzEinfuegen();
            // The number of rows of the two-dimensional array gives the number of data rows.
            int Anzahl = Zeilen.GetLength(0);
            // One extra row for the header. Example: the Beseitigung group has seven pairs, so its
            // table has eight rows and two columns.
            m_WordTabelle = m_WordDokument.Tables.Add(m_WordRange, Anzahl + 1, 2, ref m_objMissing, ref m_objMissing);
            TblFormat_ISingle075pt_ASingle225pt(m_WordTabelle);
            // The text size is set before filling; the header row then gets the larger group size
            // on top of it.
            TblFormat_TextGroesse(m_WordTabelle, m_SchriftGroesse);

            m_WordTabelle.Rows[1].Cells[1].Range.Text = Ueberschrift;
            m_WordTabelle.Rows[1].Cells[1].Range.Font.Bold = 1;
            m_WordTabelle.Rows[1].Cells[1].Range.Font.Size = m_SchriftGroesseGruppen;
            // The header text is only in the first cell, but both cells are shaded, so the header
            // reads as one coloured bar.
            for (int j = 1; j <= 2; j++)
                m_WordTabelle.Rows[1].Cells[j].Range.Shading.BackgroundPatternColor = FarbeAusString(string.IsNullOrWhiteSpace(m_FarbeGruppen) ? Farbe : m_FarbeGruppen);

            for (int i = 0; i < Anzahl; i++)
            {
                m_WordTabelle.Rows[i + 2].Cells[1].Range.Text = Zeilen[i, 0];
                m_WordTabelle.Rows[i + 2].Cells[1].Range.Font.Bold = 1;
                // The label column takes the configured header data colour when set, otherwise the
                // group colour; the value column stays unshaded.
                m_WordTabelle.Rows[i + 2].Cells[1].Range.Shading.BackgroundPatternColor = FarbeAusString(string.IsNullOrWhiteSpace(m_FarbeKopfdaten) ? Farbe : m_FarbeKopfdaten);
                m_WordTabelle.Rows[i + 2].Cells[2].Range.Text = Zeilen[i, 1] ?? "";
            }
            // Spacing is set after the cells are filled, for every row including the header.
            for (int i = 1; i <= m_WordTabelle.Rows.Count; i++)
            {
                for (int j = 1; j <= 2; j++)
                {
                    m_WordTabelle.Rows[i].Cells[j].Range.ParagraphFormat.SpaceBefore = m_Zellenabstaende;
                    m_WordTabelle.Rows[i].Cells[j].Range.ParagraphFormat.SpaceAfter = m_Zellenabstaende;
                }
            }
            TblFormat_VCenter(m_WordTabelle);
            return true;
        }

        /// <summary>
        /// Tabelle mit Überschrift in der Farbe der Bildgruppe und je Bild einer Zeile (Bezeichnung, darunter das Bild,
        /// auf höchstens MaxWeite breit und mindestens MinHoehe hoch skaliert); ohne Bilder wird nichts eingefügt
        /// </summary>
        private bool BilderEinfuegen(string Ueberschrift, string Farbe, List<Foto> Bilder, float MaxWeite, float MinHoehe)
        {
            // Nothing at all is inserted for an empty or null list, not even the spacer paragraph
            // or the header.
            if (Bilder == null || Bilder.Count == 0)
                return true;

            AbsatzEinfuegen();
            // One header row plus one row per picture, in a single column.
            m_WordTabelle = m_WordDokument.Tables.Add(m_WordRange, Bilder.Count + 1, 1, ref m_objMissing, ref m_objMissing);
            TblFormat_ISingle075pt_ASingle225pt(m_WordTabelle);
            m_WordTabelle.Rows[1].Cells[1].Range.Text = Ueberschrift;
            m_WordTabelle.Rows[1].Cells[1].Range.Font.Bold = 1;
            m_WordTabelle.Rows[1].Cells[1].Range.Font.Size = m_SchriftGroesseGruppen;
            m_WordTabelle.Rows[1].Cells[1].Range.Shading.BackgroundPatternColor = FarbeAusString(Farbe);

            for (int i = 0; i < Bilder.Count; i++)
            {
                Range Zelle = m_WordTabelle.Rows[i + 2].Cells[1].Range;
                Zelle.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
                // A caption is written only when the label is not blank; photos from the start and
                // end lists have empty labels.
                if (!string.IsNullOrWhiteSpace(Bilder[i].m_Bezeichnung))
                {
                    Zelle.Text = Bilder[i].m_Bezeichnung;
                    Zelle.Font.Size = m_SchriftGroesseKlein;
                }
                // The picture is embedded in the document (LinkToFile false, SaveWithDocument
                // true), so the PDF does not rely on the file later.
                InlineShape Bild = Zelle.InlineShapes.AddPicture(Bilder[i].m_DateiPfad, ref m_objFalse, ref m_objTrue, ref m_objMissing);
                // Width is scaled down first while keeping the aspect ratio. Example: 350 × 200
                // with MaxWeite 175 becomes 175 × 100.
                if (Bild.Width > MaxWeite)
                {
                    Bild.Height = Bild.Height * MaxWeite / Bild.Width;
                    Bild.Width = MaxWeite;
                }
                // The height check comes second, so it wins over the width limit. Example: 175 ×
                // 100 with MinHoehe 150 becomes 262.5 × 150.
                if (Bild.Height < MinHoehe)
                {
                    Bild.Width = Bild.Width * MinHoehe / Bild.Height;
                    Bild.Height = MinHoehe;
                }
            }
            TblFormat_VCenter(m_WordTabelle);
            return true;
        }

        #region Datenklassen

        /// <summary>
        /// One record from HoleBeseitigungen or HoleBeseitigung, with Störstelle and Beseitigung
        /// data as trimmed strings. m_Id is the Beseitigung ID_GUID, used for the photo lookup, the
        /// PDF file name and the report flag; m_Bezeichnerpfad is the label stored with the PDF in
        /// T_Dokumente.
        /// </summary>
        public class Stoerstellebeseitigung
        {
            public string m_Nummer;
            public string m_Auftrag;
            public string m_Gebaeude;
            public string m_Raum;
            public string m_Lageinfo;
            public string m_Objekt;
            public string m_Stoerung;
            public string m_Eckstart;
            public string m_Eckende;
            public string m_AGMRE;
            public string m_Apa;
            public string m_ApaGebaeude;
            public string m_ApaRaum;
            public string m_ApaTelefon;
            public string m_Adressat;
            public string m_AdressatApa;
            public string m_AngelegtVon;
            public string m_AngelegtAm;
            public string m_GeaendertVon;
            public string m_GeaendertAm;
            public string m_BemerkungStoerstelle;
            public string m_Bearbeiter;
            public string m_BeginnDatum;
            public string m_BeginnUhrzeit;
            public string m_EndeDatum;
            public string m_EndeUhrzeit;
            public string m_Taetigkeit;
            public string m_Folgeauftrag;
            public string m_Grundreinigung;
            public string m_Bemerkung;
            public string m_Id;
            public string m_Bezeichnerpfad;

            public Stoerstellebeseitigung()
            {
                m_Nummer = "";
                m_Auftrag = "";
                m_Gebaeude = "";
                m_Raum = "";
                m_Lageinfo = "";
                m_Objekt = "";
                m_Stoerung = "";
                m_Eckstart = "";
                m_Eckende = "";
                m_AGMRE = "";
                m_Apa = "";
                m_ApaGebaeude = "";
                m_ApaRaum = "";
                m_ApaTelefon = "";
                m_Adressat = "";
                m_AdressatApa = "";
                m_AngelegtVon = "";
                m_AngelegtAm = "";
                m_GeaendertVon = "";
                m_GeaendertAm = "";
                m_BemerkungStoerstelle = "";
                m_Bearbeiter = "";
                m_BeginnDatum = "";
                m_BeginnUhrzeit = "";
                m_EndeDatum = "";
                m_EndeUhrzeit = "";
                m_Taetigkeit = "";
                m_Folgeauftrag = "";
                m_Bemerkung = "";
                m_Id = "";
                m_Bezeichnerpfad = "";
            }
        }

        /// <summary>
        /// A picture for BilderEinfuegen: file path and caption; an empty caption means no text is
        /// written in the picture's cell.
        /// </summary>
        public class Foto
        {
            public string m_DateiPfad;
            public string m_Bezeichnung;

            public Foto()
            {
                m_DateiPfad = "";
                m_Bezeichnung = "";
            }

            public Foto(string DateiPfad, string Bezeichnung)
            {
                m_DateiPfad = DateiPfad;
                m_Bezeichnung = Bezeichnung;
            }
        }

        #endregion
    }
}
