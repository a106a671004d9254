/*
 * Runs one import. Ausfuehren opens the cvUDV database and looks up a named data source there,
 * turning it into a provider and connection string. It reads the target table and the import-date
 * flag from the parameter table. It then hands the open connection and those values to
 * syneVo.OracleExport, which does the export from the given .mdb. The lookups share the m_cvUDVDB
 * connection one after another, reading each result through its Reader. Every failed step logs an
 * error and closes both connections. It opens the log in Notepad only if a step has set
 * m_fgZeigeLog.
 */
using System;
using System.Text.RegularExpressions;
using System.IO;
using System.Configuration;
using System.Reflection;
using System.Windows.Forms;
using Oracle.ManagedDataAccess.Client;
using Oracle.ManagedDataAccess.Types;

using Word = Microsoft.Office.Interop.Word;

using System.Data.Common;

namespace QuataNia
{
    // Klasse Export nach Access 
    public class AccessExport
    {
        /// <summary>
        /// Created in the constructor and never replaced; every use is still null-guarded.
        /// </summary>
        private SYVELIO.Log m_Log;
        private string m_LogDatei;
        /// <summary>
        /// Set by failing lookup steps; OeffneLog launches Notepad only when this is true.
        /// </summary>
        private bool m_fgZeigeLog;
        /// <summary>
        /// Keeps Notepad from being launched a second time for the same instance.
        /// </summary>
        private bool m_fgLogAngezeigt;

        /// <summary>
        /// Parameter.mdb one folder above the folder of cvUDV.mdb, derived in the constructor and
        /// passed to OracleExport.
        /// </summary>
        private string m_ParameterPfad;
        private string m_cvUDVPfad;                 // Pfad zur Datenbank cvUDV.mdb (wird von der Auswertungsanwendung mit übergeben)
        /// <summary>
        /// Built by GibVerbindungsString and holds the decrypted database password.
        /// </summary>
        private string m_cvUDVVerbStr;

        /// <summary>
        /// Stays null until DatenQuelleVerbinden creates it, which is why VerbindungenSchliessen
        /// checks for null; it is the connection handed to OracleExport.
        /// </summary>
        private SYVELIO.DBFactory m_DB = null;         // Factory-Klasse  
        private string m_DBBenutzer;                //    (f alle Datenbanken)
        /// <summary>
        /// Filled from the mandatory parameter "IBE &gt; Import &gt; Tabelle" by HoleParameter.
        /// </summary>
        private string m_ExportTabelle;
        private string m_ExportSparte;
        private string m_QuellePfad;

        private bool m_fgSYVELIO;
        private bool m_fgImportDatum;

        /// <summary>
        /// Filled once by GibJetOleDbProvider; used as the provider part of the cvUDV connection
        /// string and substituted for the "^JetProvider" placeholder.
        /// </summary>
        private string m_JetProvider = "";
        private SYVELIO.DB m_cvUDVDB = new SYVELIO.DB();      // m_cvUDVDB muss non-static sein!

        /// <summary>
        /// Row name in T_Daten_Quellen that selects the source database.
        /// </summary>
        private string m_DatenQuellenName = "";
        private string m_SubSQLAlias = "";
        /// <summary>
        /// Updated only after a successful Exportieren; otherwise it keeps its previous value, 0
        /// for a fresh instance.
        /// </summary>
        private long _anzahlDatensaetzeExportiert;

        /// <summary>
        /// When true, a successful run shows a message box with the exported count.
        /// </summary>
        public bool AnzahlExportierterDatensaetzeAusgeben;

        /// <summary>
        /// The four progress controls are optional and are only forwarded to OracleExport; null is
        /// allowed.
        /// </summary>
        public ToolStripProgressBar EinToolStripProgressBar { get; set; }
        public ToolStripLabel EinToolStripLabel { get; set; }
        public ProgressBar EinProgressBar { get; set; }
        public Label EinTabellenLabel { get; set; }

        public long AnzahlDatensaetzeExportiert {
            get { return _anzahlDatensaetzeExportiert; }
        }

        /// <summary>
        /// Does no database work. It sets the flags, asks for the Jet provider, names the log file
        /// and derives the Parameter.mdb path. cvUDVPfad must be a file path whose folder has a
        /// parent folder, because Directory.Parent.FullName is read.
        /// </summary>
        public AccessExport(string cvUDVPfad, string DatenQuellenName) {
            m_fgSYVELIO = false;
            // m_fgSYVELIO is only set when one of these two files exists. It makes data source and
            // parameter lookups try the name with "_SYVELIO" appended first.
            if (File.Exists(@"X:\Northwind\_Verwaltung\[-Northwind Identifikation NW-].txt") ||
                File.Exists(@"X:\Northwind Software\Northwind\Verwaltung\[-Northwind Identifikation NW-].txt")) {
                // das Verwaltungsverzeichnis des Herstellers ist vorhanden
                m_fgSYVELIO = true;
            }
            m_fgImportDatum = false;

            // dynamischen OleDB-Provider abfragen ---------------------------------------------------------
            SYVELIO.OleDbDienste.GibJetOleDbProvider(out m_JetProvider);


            // Parameter übernehmen
            m_DatenQuellenName = DatenQuellenName;
            m_cvUDVPfad = cvUDVPfad;

            // Log initialisieren   
            this.m_LogDatei = Path.Combine(Path.GetTempPath(), string.Format("AccessExport_LOG_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log",
                DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
            this.m_Log = new SYVELIO.Log(this.m_LogDatei, SYVELIO.Log.Stufe.Normal);

            // Pfade bestimmen
            FileInfo cvUDVFile = new FileInfo(m_cvUDVPfad);
            // Example: cvUDV at D:\App\Daten\cvUDV.mdb gives D:\App\Parameter.mdb.
            this.m_ParameterPfad = Path.Combine(cvUDVFile.Directory.Parent.FullName, "Parameter.mdb");
        }

        // Dispose- und Destruktor ***************************************************************
        public void Dispose() {
            VerbindungenSchliessen();
        }

        /// <summary>
        /// Runs Dispose on the finalizer thread when the object is collected.
        /// </summary>
        ~AccessExport() {
            Dispose();
        }

        /// <summary>
        /// The order is fixed. The cvUDV connection must be open first because DatenQuelleVerbinden
        /// and HoleParameter query through it, and m_DB must exist before OracleExport is built.
        /// Returns true only when Init and Exportieren both succeed. MdbPfadEin is only passed
        /// through.
        /// </summary>
        public bool Ausfuehren(string MdbPfadEin) {
            if (cvUDVVerbinden() == false) {
                if (m_Log != null) {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("Verbindung zur cvUDV fehlgeschlagen!"));
                }
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }

            if (DatenQuelleVerbinden(m_DatenQuellenName) == false) {
                if (m_Log != null) {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("Es konnte keine Verbindung mit der Datenquelle hergestellt werden! Datenquelle: {0}", m_DatenQuellenName));
                }
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }

            if (HoleParameter() == false) {
                if (m_Log != null) {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("Parameter sind nicht eingetragen! Bitte pruefen Sie die Parameter IBE > Import > *"));
                }
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }

            // m_fgImportDatum and m_ExportTabelle come from HoleParameter, and m_DB comes from
            // DatenQuelleVerbinden.
            using (syneVo.OracleExport oraExport = new syneVo.OracleExport(null, m_ParameterPfad, m_ExportTabelle, m_Log, SYVELIO.Log.Stufe.Normal,
                                                                         m_DB, null, null, MdbPfadEin, m_ExportSparte, m_fgImportDatum)) {
                oraExport.EinProgressBar = EinProgressBar;
                oraExport.EinTabellenLabel = EinTabellenLabel;
                oraExport.EinToolStripProgressBar = EinToolStripProgressBar;
                oraExport.EinToolStripLabel = EinToolStripLabel;
                // Init - Einlesen der Tabellen und Schlüsselfelddaten
                if (!oraExport.Init()) {
                    if (m_Log != null) {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("Init fehlgeschlagen!"));
                    }
                    VerbindungenSchliessen();
                    OeffneLog();
                    return false;
                }
                if (oraExport.Exportieren() == false) {
                    if (m_Log != null) {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("Export fehlgeschlagen!"));
                    }
                    VerbindungenSchliessen();
                    OeffneLog();
                    return false;
                }
                // Copied while the exporter is still alive, before the using block disposes it.
                _anzahlDatensaetzeExportiert = oraExport.AnzahlZeilenGeschrieben;
                if (AnzahlExportierterDatensaetzeAusgeben) {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("{0} Datensätze importiert", _anzahlDatensaetzeExportiert));
                }
            }

            // On success the log is closed before the connections. Notepad still opens if the flag
            // was set earlier on this instance.
            OeffneLog();

            VerbindungenSchliessen();

            return true;
        }

        /// <summary>
        /// Two failures are caught here, a connection string that cannot be built and a failed
        /// connect. Both are logged and set m_fgZeigeLog, and the caller gets false instead of an
        /// exception.
        /// </summary>
        private bool cvUDVVerbinden()  {
            // cvUDV.mdb-Verbindung aufbauen
            // -----------------------------
            if (m_Log != null) {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Initialisierung, "  ------\t-------------------");
            }
            if (m_Log != null) {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Initialisierung, "  START:\t- CVUDV VERBINDEN -");
            }

            m_cvUDVVerbStr = string.Empty;
            try {
                m_cvUDVVerbStr = GibVerbindungsString();
            }
            catch (Exception le) {
                if (m_Log != null) {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Verbindungsstring konnte nicht ermittelt werden! Ausnahme:\r\n\r\n{0}\r\n", le.Message.ToString()));
                }
                m_fgZeigeLog = true;
                return false;
            }

            if (!m_cvUDVDB.Verbinden(m_cvUDVVerbStr)) // Verbindung mit .mdb herstellen
            {
                // Fehler (Meldung siehe gleichnamige Klasse)
                if (m_Log != null) {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Verbindung mit cvUDV.mdb fehlgeschlagen!"));
                }
                m_fgZeigeLog = true;
                return false;
            }

            if (m_Log != null) {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Initialisierung, "  ENDE: \t- CVUDV VERBINDEN -");
            }
            if (m_Log != null) {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Initialisierung, "  ------\t-------------------");
            }

            return true;
        }

        /// <summary>
        /// Reads "PasswortParameterMdb" from the config file of the executing assembly and decrypts
        /// it with TripleDes. It then builds a Jet OLE DB string for m_cvUDVPfad. A missing key
        /// makes Settings return null, so .Value throws NullReferenceException. That is logged with
        /// a hint and rethrown to cvUDVVerbinden; any other exception passes straight through.
        /// </summary>
        private string GibVerbindungsString() {
            try {
                string sPwdParameterMdb = StringVerschluesselung.TripleDes.Decrypt(ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location).AppSettings.Settings["PasswortParameterMdb"].Value);
                return string.Format("{0};Data Source={1};Persist Security Info=False;Jet OLEDB:Database Password={2}", m_JetProvider, m_cvUDVPfad, sPwdParameterMdb);
            }
            catch (NullReferenceException ) {
                if (m_Log != null) {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  DB Rechtesetzen wird beendet. \r\nGibt es in der app.config einen Eintrag \"PasswortParameterMdb\"?"));
                }
                throw;
            }
        }

        /// <summary>
        /// The table name is mandatory, and its absence fails the run. The import-date flag is
        /// optional: the preset "0" survives when the parameter is missing.
        /// </summary>
        private bool HoleParameter() {
            if (!GibParAllg("IBE > Import > Tabelle", ref m_ExportTabelle, false)) {
                m_fgZeigeLog = true;
                return false;
            }

            string strParam = "0";
            GibParAllg("IBE > Import > Importdatum", ref strParam, false);
            // The value is trimmed and upper-cased first. " ja " becomes "JA" and sets the flag;
            // "2" or "nein" leave it false.
            if (strParam.ToUpper().Trim() == "1" || strParam.ToUpper().Trim() == "TRUE" || strParam.ToUpper().Trim() == "JA")
            {
                m_fgImportDatum = true;
            }
            return true;
        }

        // Datenquelle verbinden ----------------------------------
        //
        // DatenQuellenName     gewaehlte Datenquelle (über dieses Kürzel wird ein DB eingelesen)

        private bool DatenQuelleVerbinden(string DatenQuellenName)
        {
            string Provider = "";		        
            string VerbindungsString = "";	    
            string Dbms = "";			        
            string DatenQuelle = "";	        
            string Anmeldename = "";		    
            string Kennwort = "";		        
            string SQLNachVerbindung = "";      
            string sql = "";

            try
            {
                // existiert für die DatenQuelle ein Eintrag in T_Daten_Quellen?
                if (m_fgSYVELIO) {
                    // When m_fgSYVELIO is set and a "_SYVELIO" row exists, the suffixed name replaces
                    // DatenQuellenName for every later step. That includes the log messages and
                    // the CVUDV check below, which then no longer matches.
                    sql = String.Format("SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'", (DatenQuellenName + "_SYVELIO").Replace("'", "''"));
                    if (m_cvUDVDB.SQLAbfrage(sql)) {
                        if (m_cvUDVDB.Reader.Read()) {
                            DatenQuellenName += "_SYVELIO";
                            m_cvUDVDB.Reader.Close();
                        }
                    }
                }

                // ------------------ Verbindungsparameter abfragen ------------------
                sql = String.Format(@"SELECT
                                        p.Provider,
                                        p.VerbindungsString,
                                        p.DBMS,
                                        q.Datenquelle,
                                        q.Anmeldename,
                                        q.Kennwort,
                                        q.SQLNachVerbindung 
                                      FROM
                                        T_Daten_Provider p,
                                        T_Daten_Quellen q
                                      WHERE
                                        p.Name = q.Provider
                                        AND q.Name = '{0}'",
                                  DatenQuellenName.Replace("'", "''"));
                // A failed query returns false here without setting m_fgZeigeLog.
                if (!m_cvUDVDB.SQLAbfrage(sql)) {
                    return false;
                }

                // With no matching row every value stays empty, and an empty Provider and
                // VerbindungsString are passed on to the connect.
                if (m_cvUDVDB.Reader.Read())
                {
                    Provider = m_cvUDVDB.Reader["Provider"].ToString();
                    VerbindungsString = m_cvUDVDB.Reader["VerbindungsString"].ToString();
                    Dbms = m_cvUDVDB.Reader["DBMS"].ToString();
                    DatenQuelle = m_cvUDVDB.Reader["DatenQuelle"].ToString();
                    Anmeldename = m_cvUDVDB.Reader["Anmeldename"].ToString();
                    Kennwort = m_cvUDVDB.Reader["Kennwort"].ToString();
                    SQLNachVerbindung = m_cvUDVDB.Reader["SQLNachVerbindung"].ToString();

                    // dynamischen OleDB-Provider ggf.anpassen:
                    if (Regex.IsMatch(Provider, "^System\\.Data\\.OleDb", RegexOptions.IgnoreCase)) {
                        VerbindungsString = VerbindungsString.Replace("^JetProvider", m_JetProvider);
                    }
                }
                m_cvUDVDB.Reader.Close();

                // falls Access Datenquelle ohne Pfad ist, dann wird der Pfad
                // zur Datenquelle um den Pfad der cvUDV.mdb erweitert
                if (Dbms == "Jet" && Path.GetDirectoryName(DatenQuelle) == "")
                {
                    DatenQuelle = Path.GetDirectoryName(m_cvUDVPfad) + "\\" + DatenQuelle;
                }

                // An empty password is replaced by "Admin" before it goes into the template.
                if (Kennwort == "")
                {
                    Kennwort = "Admin";
                }


                // "Data Source=^Datenquelle;User ID=^Anmeldename;Password=^Kennwort" becomes the
                // real values. Replace is case-sensitive, so other spellings of the placeholders
                // stay as they are.
                VerbindungsString = VerbindungsString.Replace("^Datenquelle", DatenQuelle);
                VerbindungsString = VerbindungsString.Replace("^Anmeldename", Anmeldename);
                VerbindungsString = VerbindungsString.Replace("^Kennwort", Kennwort);


                // ist die Datenquelle für die auch die cvUDV erstellt wurde, dann
                // verwende den VerbindungsStr der cvUDV zur Datenquelle
                if (DatenQuellenName.ToUpper() == "CVUDV")
                {
                    VerbindungsString = m_cvUDVDB.VerbindungsString;
                }

                // Verbindung mit der Datenquelle herstellen ---
                m_DB = new SYVELIO.DBFactory();
                if (!m_DB.Verbinden(Provider, VerbindungsString))
                {
                    if (m_Log != null) {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("Verbindung mit Datenquelle {0} konnte nicht hergestellt werden", DatenQuellenName));
                    }
                    m_fgZeigeLog = true;
                    return false;
                }

                // gibt es einen SQL-Befehl, der nach der Verbindung zur Datenverbindung ausgeführt werden muss?
                if (!String.IsNullOrEmpty(SQLNachVerbindung.Trim()))
                {
                    // With Multiline, a line holding only "#" and optional whitespace separates
                    // statements, so "DELETE A\n#\nDELETE B" runs two statements. The first
                    // failure stops the loop, and earlier statements have already run.
                    foreach (string s in Regex.Split(SQLNachVerbindung, @"^\s*#\s*$", RegexOptions.Multiline))
                    {
                        // die Statements sind durch eine Raute in einer eigenen Zeile getrennt (^#$)
                        if (!m_DB.SQLAktion(s))
                        {
                            if (m_Log != null) {
                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("Fehler beim Ausführen des SQLs! SQL:\r\n\r\n{0}\r\n", s));
                            }
                            m_fgZeigeLog = true;
                            return false;
                        }
                    }
                }

            }
            catch (Exception lex)
            {
                if (m_Log != null) {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("Beim Verbinden mit der Datenquelle {0} ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n{1}\r\n", DatenQuellenName, lex.ToString()));
                }
                m_fgZeigeLog = true;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Looks up one value in T_Allgemeine_Parameter and trims it. fgFlrMdg shows a message box
        /// only when the lookups succeed but find no row; HoleParameter always passes false.
        /// </summary>
        private bool GibParAllg(string ParaName, ref string ParaWert, bool fgFlrMdg) {
            string ssql;

            // erst prüfen ob ein Para_Name mit dem Suffix _SYVELIO verwendet werden soll
            if (m_fgSYVELIO) {
                // The "_SYVELIO" variant wins when present, and values are trimmed. If nothing is
                // found, false is returned and ParaWert is left unchanged, so a caller's preset
                // default survives.
                ssql = String.Format("SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = '{0}'", (ParaName + "_SYVELIO").Replace("'", "''"));
                if (m_cvUDVDB.SQLAbfrage(ssql)) {
                    if (m_cvUDVDB.Reader.Read()) {
                        ParaWert = m_cvUDVDB.Reader["Wert"].ToString().Trim();
                        m_cvUDVDB.Reader.Close();
                        return true;
                    }
                }
            }

            // dann den regulären Para_Namen abfragen
            ssql = String.Format("SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = '{0}'", ParaName.Replace("'", "''"));
            // A failed query returns false with no message box, even when fgFlrMdg is set.
            if (!m_cvUDVDB.SQLAbfrage(ssql)) {
                // Fehler (Meldung siehe Methode SQLAbfrage)
                return false;
            }

            if (m_cvUDVDB.Reader.Read()) {
                ParaWert = m_cvUDVDB.Reader["Wert"].ToString().Trim();
                m_cvUDVDB.Reader.Close();
                return true;
            }

            // Eintrag nicht gefunden
            // ---------------------
            if (fgFlrMdg) {
                SYVELIO.MeldungsFenster.Zeigen(String.Format("UDV: kann Parameter '{0}' nicht in T_Allgemeine_Parameter finden!", ParaName));
            }
            return false;
        }

        /// <summary>
        /// Closes the data source connection, then cvUDV. It always returns true.
        /// </summary>
        private bool VerbindungenSchliessen() {
            if (m_DB != null)
                m_DB.Schliessen();

            if (m_cvUDVDB != null)                               
                m_cvUDVDB.Schliessen();                        

            return true;
        }

        /// <summary>
        /// Closes the log file before Notepad is started on it.
        /// </summary>
        private void OeffneLog() {
            if (m_Log != null)
                m_Log.Schliessen();

            // Logliste anzeigen 
            if (m_Log != null && m_fgZeigeLog && !m_fgLogAngezeigt) {
                m_fgLogAngezeigt = true;
                // Notepad opens the path held by the log object, which is the file named in the
                // constructor.
                System.Diagnostics.Process.Start("notepad.exe", m_Log.m_LogDateiPfad);
            }
        }

        /// <summary>
        /// Resets both progress bars to the range 0..anzahlSchritte. Each bar is skipped when it is
        /// null.
        /// </summary>
        private void FortschrittInit(int anzahlSchritte) {
            if (EinToolStripProgressBar != null) {
                EinToolStripProgressBar.Visible = true;
                EinToolStripProgressBar.Minimum = 0;
                EinToolStripProgressBar.Maximum = anzahlSchritte;
                EinToolStripProgressBar.Value = 0;
            }

            if (EinProgressBar != null) {
                this.EinProgressBar.Visible = true;
                this.EinProgressBar.Minimum = 0;
                this.EinProgressBar.Maximum = anzahlSchritte;
                this.EinProgressBar.Value = 0;
            }
        }

        /// <summary>
        /// Shows TabId in both labels, lets the UI repaint through DoEvents, then advances each bar
        /// by one. After FortschrittInit(3) only three calls fit; a fourth would push Value past
        /// Maximum.
        /// </summary>
        private void FortschrittSetzen(string TabId) {
            if (EinTabellenLabel != null)
                this.EinTabellenLabel.Text = TabId;

            if (EinToolStripLabel != null)
                this.EinToolStripLabel.Text = TabId;

            Application.DoEvents();


            if (EinToolStripProgressBar != null)
                this.EinToolStripProgressBar.Value++;

            if (EinProgressBar != null)
                this.EinProgressBar.Value++;
        }
    }
}
