using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using SYVELIO;

namespace MelreLix
{
    public partial class ExcelImport
    {
        private syneVo.FormHaupt m_FormHaupt;

        // Logfile schreiben
        private SYVELIO.Log m_Log;
        private string m_LogDatei;

        // Fehler und Warnmeldungen schreiben
        private StreamWriter m_FehlerUndWarnMeldungen;
        private string m_FehlerUndWarnMeldungenDatei;

        // Ausgabe für die Bemerkungen im Startformular
        private TextBox m_Ausgabe;

        // SQL-String zum Import in eine SQL-Datei umleenken
        private StreamWriter m_SQLSchreiben;

        // Verbindung für die Excel-Datei
        private SYVELIO.DBFactory m_ExcelDB;

        // Verbindung zur Zieldatenbank
        private SYVELIO.DBFactory m_ZielDB;

        // Parameter:
        private string m_ExcelDBVerbStr;
        private string m_AktuelleExcelDatei;

        private string m_AllgemeinerParameter;
        private string m_BemerkungAllgemein;
        private string m_ZielBenutzer;
        private string m_ZielTabelle;
        private string m_KonfigurationSQL;
        private string m_ZuordnungSQL;

        private string m_HistorieBenutzer;
        private string m_HistorieTabelle;
        private string m_HistorieSQL;

        private string m_Bemerkung;

        private string m_BemerkungNachbearbeitung;

        private string m_IDSpalte;
        private string m_BezeichnungSpalte;
        private string m_DatumSpalte;

        private string m_SpaltenSQL;
        private string m_ErsetzungenSQL;
        private string m_NachbearbeitungSQL;
        private string m_DokuImportSQL;
        private string m_DokuImportInsertSQL;
        private string m_DokuImportLoeschenSQL;
        private string m_DokuErsetzungenSQL;
        private string m_PruefungenSQL;

        private string m_StatusDaten;

        private int m_ExcelZeileUeberschrift; // Zeile mit den Spaltenüberschriften
        private int m_ExcelZeileDaten; // Datenzeile, ab der die Werte gelesen werden sollen
        private IDSpaltenTyp m_IDArt; // ANZAHL1-Datentyp (dieser Typ wird bei der ID-Spalte angewendet)

        private ImportSpaltenTyp m_BezeichnungTyp; // Bezeichnung-Datentyp (dieser Typ wird bei der Bezeichnung-Spalte angewendet)

        private bool m_fgIDerzeugen;
        private bool m_fgBezeichnungUpdate;
        private bool m_fgNachbearbeitung;
        private bool m_fgLoeschen;
        private bool m_fgHistorisierung;
        private bool m_fgLogAnzeigen;

        private int m_MaxID;

        // Interne Tabelle für die MDB-Spalten:
        private List<ImportSpalte> m_Spalten;

        // Interne Tabelle für Ersetzungen:
        private List<ImportErsetzung> m_Ersetzungen;

        // Interne Tabelle für DokuErsetzungen:
        private List<DokuErsetzung> m_DokuErsetzungen;

        // Interne Tabelle für Prüfungen:
        private List<Pruefung> m_Pruefungen;

        // Interne Tabelle für die Dokumentenanhänge:
        private List<DokuDatei> m_DokuDateien;
        private List<DokuDatensatz> m_DokuDatensaetze;
        private List<DokuVorlage> m_DokuVorlagen;

        // Interne Tabelle für aktuell gewählte Importdateien:
        private List<string> m_GewaehlteImportDateien;

        // Interne Tabelle für die Importdateien:
        private List<string> m_ImportDateien;

        // Interne Tabelle für die Excel-Dateien:
        private List<string> m_ExcelDateien;

        // Interne Tabelle der Excel-Spaltenüberschriften:
        private List<string> m_ExcelSpaltennamen;

        // Temporärer Inhalt einer Excelzeile:
        private List<string> m_Zeilenwerte;

        // Interne Tabelle für die CSV-Bezeichnungen, für den Fall, das hier eine Einschränkung vorgesehen ist
        private List<string> m_BezeichnungenNichtLoeschen;
        private List<VorhandenerDS> m_BezeichnungenAusgeben;

        // Interne Tabelle für die SQLs:
        private List<string> m_SQLs;
        private List<string> m_DokuSQLs;
        private List<string> m_DokuLoeschenSQLs;
        private List<string> m_HistorisierungsSQLs;

        // DB in diesem Fall alle Spalten in der Datenbank, die bei der FillSchema-Methode kommen
        private List<SYVELIO.DBFeldInfo> m_Felder;

        private List<string> m_FehlendeSpaltenIgnorieren;

        private List<string> m_TempDateien;

        private int m_AnzUpdates;
        private int m_AnzInserts;
        private int m_AnzDeletes;

        private bool m_fgWerteGekuerzt;
        private bool m_fgImportDurchgefuehrt;
        private bool m_fgImportFehler;
        private bool m_fgDokuImport;
        private bool m_fgDokuImportUnterverzeichnisse;
        private bool m_fgStillerImport;

        private bool m_fgLoescheTempDateien;

        private bool m_fgKonvertiereZuText;

        private List<string> m_StilleMeldungen;

        // Systemspalten für die Handhabung der Historisierung:
        private ImportSpalte m_HistId = null;
        private ImportSpalte m_HistImport = null;
        private ImportSpalte m_HistDatei = null;
        private ImportSpalte m_HistBenutzer = null;
        private ImportSpalte m_HistTabelle = null;
        private ImportSpalte m_HistDatum = null;
        private ImportSpalte m_HistDurchgefuehrt = null;
        private ImportSpalte m_HistStatus = null;
        private ImportSpalte m_HistProtokoll = null;








        public ExcelImport(syneVo.FormHaupt FormHaupt, string AllgemeinerParameter, string ParameterZusatz)
        // Ist für die Anwendung in der Datenübersetzung lt. Anlage 2
        {
            m_FormHaupt = FormHaupt;
            m_AllgemeinerParameter = AllgemeinerParameter;
            // Trim is called on the argument directly, so a null AllgemeinerParameter throws here.
            // Only an empty or whitespace-only value falls back to the table id of the main form
            // joined with ParameterZusatz by " > ", which then prefixes every parameter lookup.
            if (string.IsNullOrEmpty(m_AllgemeinerParameter.Trim()))
                m_AllgemeinerParameter = m_FormHaupt.m_TabellenInfo.Id + " > " + ParameterZusatz;

            // The target database connection is shared with the main form, not opened by this
            // object.
            m_ZielDB = m_FormHaupt.m_DB;

            // Logfile vorbereiten:
            m_LogDatei    = null;
            string LogPfad = "";
            // The log name is read before m_Log exists, so a missing "Logfile Name" parameter is
            // only shown in a message box and never logged. An empty name means no log file at all
            // and m_Log stays null, which is why every later log call checks m_Log first.
            string LogName = GibParaLogDateiName();
            if (!string.IsNullOrEmpty(LogName)) {
                    LogPfad = GibParaLogfilePfad();
                    // Log file name is the configured name plus a local timestamp, e.g. "Import"
                    // at 7 March 2024 09:05:03 gives "Import_2024-03-07_09-05-03.log".
                    // DateTime.Now is read six times, so a run crossing a second boundary can mix
                    // parts of two instants; two jobs started in the same second with the same
                    // name resolve to the same file.
                    m_LogDatei = Path.Combine(LogPfad, string.Format(LogName + "_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log",
                                                                        DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day,
                                                                        DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
                    // The log level is read here while m_Log is still null, so a missing "Logfile
                    // Stufe" parameter is reported only by message box and falls back to INFO.
                    m_Log = new SYVELIO.Log(m_LogDatei, GibParaLogStufe());
            }

            // Fehler- und Warnlog vorbereiten:
            m_FehlerUndWarnMeldungen = null;
            string FehlerPfad = "";
            // An empty or missing "Fehler und Warnmeldungen Name" leaves m_FehlerUndWarnMeldungen
            // null, so any writer use elsewhere has to tolerate null.
            string FehlerName = GibParaMeldungenName();
            if (!string.IsNullOrEmpty(FehlerName)) {
                FehlerPfad = GibParaMeldungenPfad();
                // Same timestamped naming as the log file, so log and message files of one run
                // usually share the same suffix.
                m_FehlerUndWarnMeldungenDatei = Path.Combine(FehlerPfad, string.Format(FehlerName + "_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log",
                                                                                        DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day,
                                                                                        DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
                // The StreamWriter overwrites an existing file of the same name and keeps it open
                // for the lifetime of this object; nothing in this constructor closes it.
                m_FehlerUndWarnMeldungen = new StreamWriter(m_FehlerUndWarnMeldungenDatei);
            }

            // In this constructor no SQL file and no output box are used; m_SQLSchreiben and
            // m_Ausgabe stay null and callers must check for that.
            m_SQLSchreiben = null;
            m_Ausgabe = null;
        }

        /// <summary>
        /// Same setup as the other constructor, plus a SQL output file and a text box for remarks
        /// in the start form.
        /// </summary>
        public ExcelImport(syneVo.FormHaupt FormHaupt, string AllgemeinerParameter, string ParameterZusatz, string InsertSQLDatei, TextBox Ausgabe)
        // Ist für die Anwendung im Startprogramm, in der die Eingansdaten eingelesen werden
        {
            m_FormHaupt = FormHaupt;
            m_AllgemeinerParameter = AllgemeinerParameter;
            if (string.IsNullOrEmpty(m_AllgemeinerParameter.Trim()))
                m_AllgemeinerParameter = m_FormHaupt.m_TabellenInfo.Id + " > " + ParameterZusatz;
            m_ZielDB = m_FormHaupt.m_DB;

            // Logfile vorbereiten:
            m_LogDatei = null;
            string LogPfad = "";
            string LogName = GibParaLogDateiName();
            if (!string.IsNullOrEmpty(LogName))
            {
                LogPfad = GibParaLogfilePfad();
                m_LogDatei = Path.Combine(LogPfad, string.Format(LogName + "_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log",
                                                                    DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day,
                                                                    DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
                m_Log = new SYVELIO.Log(m_LogDatei, GibParaLogStufe());
            }

            // Fehler- und Warnlog vorbereiten:
            m_FehlerUndWarnMeldungen = null;
            string FehlerPfad = "";
            string FehlerName = GibParaMeldungenName();
            if (!string.IsNullOrEmpty(FehlerName))
            {
                FehlerPfad = GibParaMeldungenPfad();
                m_FehlerUndWarnMeldungenDatei = Path.Combine(FehlerPfad, string.Format(FehlerName + "_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log",
                                                                                        DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day,
                                                                                        DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
                m_FehlerUndWarnMeldungen = new StreamWriter(m_FehlerUndWarnMeldungenDatei);
            }

            // InsertSQLDatei must be a writable path; the StreamWriter creates or overwrites it
            // and throws on a null or invalid path, after log and message files have already been
            // opened.
            m_SQLSchreiben = new StreamWriter(InsertSQLDatei);
            m_Ausgabe = Ausgabe;
        }







        /// <summary>
        /// Every GibPara method below looks up "&lt;general parameter&gt; &gt; &lt;name&gt;"
        /// through the main form. When the parameter does not exist, it logs an error if a log is
        /// open, shows a message box and returns false (or a fallback value), which stops
        /// HoleParameter.
        /// </summary>
        private bool GibParaBemerkungAllgemein() // Hole den Parameter: Bemerkung Allgemein
        {
            string Tabellenname = "Bemerkung Allgemein";

            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > " + Tabellenname, ref m_BemerkungAllgemein, false))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, string.Format("      \t   Der folgende allgemeinen Parameter existiert nicht:\t" + m_AllgemeinerParameter + " > " + Tabellenname));
                MeldungsFenster.Zeigen( string.Format("Der folgende allgemeinen Parameter existiert nicht:\r\n\r\n{0}", m_AllgemeinerParameter + " > " + Tabellenname));
                return false;
            }
            return true;
        }

        private bool GibParaZielBenutzer() // Hole den Parameter: Zielbenutzer
        {
            string Tabellenname = "Zielbenutzer";

            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > " + Tabellenname, ref m_ZielBenutzer, false))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, string.Format("      \t   Der folgende allgemeinen Parameter existiert nicht:\t" + m_AllgemeinerParameter + " > " + Tabellenname));
                MeldungsFenster.Zeigen(string.Format("Der folgende allgemeinen Parameter existiert nicht:\r\n\r\n{0}", m_AllgemeinerParameter + " > " + Tabellenname));
                return false;
            }
            return true;
        }

        private bool GibParaZielTabelle() // Hole den Parameter: Zieltabelle
        {
            string Tabellenname = "Zieltabelle";

            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > " + Tabellenname, ref m_ZielTabelle, false))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, string.Format("      \t   Der folgende allgemeinen Parameter existiert nicht:\t" + m_AllgemeinerParameter + " > " + Tabellenname));
                MeldungsFenster.Zeigen(string.Format("Der folgende allgemeinen Parameter existiert nicht:\r\n\r\n{0}", m_AllgemeinerParameter + " > " + Tabellenname));
                return false;
            }
            return true;
        }

        private bool GibParaZuordnungSQL() // Hole den Parameter: Zuordnung SQL
        {
            string Tabellenname = "Zuordnung SQL";

            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > " + Tabellenname, ref m_ZuordnungSQL, false))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, string.Format("      \t   Der folgende allgemeinen Parameter existiert nicht:\t" + m_AllgemeinerParameter + " > " + Tabellenname));
                MeldungsFenster.Zeigen(string.Format("Der folgende allgemeinen Parameter existiert nicht:\r\n\r\n{0}", m_AllgemeinerParameter + " > " + Tabellenname));
                return false;
            }
            return true;
        }

        private bool GibParaKonfigurationSQL() // Hole den Parameter: Konfiguration SQL
        {
            string Tabellenname = "Konfiguration SQL";

            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > " + Tabellenname, ref m_KonfigurationSQL, false))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, string.Format("      \t   Der folgende allgemeinen Parameter existiert nicht:\t" + m_AllgemeinerParameter + " > " + Tabellenname));
                MeldungsFenster.Zeigen(string.Format("Der folgende allgemeinen Parameter existiert nicht:\r\n\r\n{0}", m_AllgemeinerParameter + " > " + Tabellenname));
                return false;
            }
            return true;
        }

        private bool GibParaStillerImport() // Hole den Parameter: Stiller Import
        {
            string Tabellenname = "Stiller Import";

            string Wert = "";
            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > " + Tabellenname, ref Wert, false))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, string.Format("      \t   Der folgende allgemeinen Parameter existiert nicht:\t" + m_AllgemeinerParameter + " > " + Tabellenname));
                MeldungsFenster.Zeigen( string.Format("Der folgende allgemeinen Parameter existiert nicht:\r\n\r\n{0}", m_AllgemeinerParameter + " > " + Tabellenname));
                return false;
            }

            // Only "1", "JA" or "TRUE" (case-insensitive, trimmed) turn silent mode on; any other
            // value leaves the flag as reset by HoleParameter, so this method can only switch it
            // on.
            if (Wert.Trim() == "1" || Wert.Trim().ToUpper() == "JA" || Wert.Trim().ToUpper() == "TRUE")
                m_fgStillerImport = true;

            return true;
        }

        /// <summary>
        /// Returns a directory for the log file. A missing or empty parameter falls back to the
        /// system temp folder. A value relative to the folder of the parameter MDB is tried first,
        /// then the value as given; if neither exists, the user is told and temp is used.
        /// </summary>
        private string GibParaLogfilePfad() // Hole den Parameter: Logfile Pfad
        {
            string Tabellenname = "Logfile Pfad";

            string Wert = "";
            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > " + Tabellenname, ref Wert, false)) {
                MeldungsFenster.Zeigen(string.Format("Parameter für Logfilepfad wurde nicht gefunden, das Logfile wird im temporären Ordner {0} gespeichert!" +
                                                "\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{1}", Path.GetTempPath(), m_AllgemeinerParameter + " > " + Tabellenname));
                return Path.GetTempPath();
            }

            if (string.IsNullOrEmpty(Wert.Trim()))
                return Path.GetTempPath();

            // Path.Combine returns Wert unchanged when Wert is an absolute path, so the first
            // Directory.Exists check also covers absolute paths.
            string UPfad = Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), Wert);
            // Wert is known to be non-empty here because the trimmed check above already returned,
            // so this branch cannot return "".
            if (string.IsNullOrEmpty(Wert))
                return "";
            else if (Directory.Exists(UPfad))
                return UPfad;
            else if (Directory.Exists(Wert))
                return Wert;

            MeldungsFenster.Zeigen(string.Format("Der angegebene Logfilepfad existiert nicht, das Logfile wird im temporären Ordner {0} gespeichert!" +
                                                "\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{1}", Path.GetTempPath(), m_AllgemeinerParameter + " > " + Tabellenname));
            return Path.GetTempPath();
        }

        private string GibParaLogDateiName() // Hole den Parameter: Logfile Name
        {
            string Tabellenname = "Logfile Name";

            string Wert = "";
            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > " + Tabellenname, ref Wert, false)) {
                MeldungsFenster.Zeigen(string.Format("Logfilename wurde nicht gefunden, es wird kein Logfile erzeugt!" +
                                                     "\r\nPrüfen Sie gegebenenfalls den allgemeinen Parameter:\r\n\r\n{0}", m_AllgemeinerParameter + " > " + Tabellenname));
                return "";
            }

            if (string.IsNullOrEmpty(Wert.Trim()))
                return "";
            
            return Wert;
        }

        /// <summary>
        /// Accepts 1/INFO/INFORMATION, 2/WARN/WARNUNG and 3/FEHLER/ERROR, trimmed and
        /// case-insensitive. Missing, empty or unknown values give INFO.
        /// </summary>
        private SYVELIO.Log.Stufe GibParaLogStufe() // Hole den Parameter: Logfile Stufe
        {
            string Tabellenname = "Logfile Stufe";

            string Wert = "";
            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > " + Tabellenname, ref Wert, false))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, string.Format("      \t   Der folgende allgemeinen Parameter existiert nicht:\t" + m_AllgemeinerParameter + " > " + Tabellenname));
                MeldungsFenster.Zeigen(string.Format("Der folgende allgemeinen Parameter existiert nicht:\r\n\r\n{0}", m_AllgemeinerParameter + " > " + Tabellenname));
                return SYVELIO.Log.Stufe.INFO;
            }

            if (string.IsNullOrEmpty(Wert.Trim()))
                return SYVELIO.Log.Stufe.INFO;

            if (Wert.Trim() == "1" || Wert.Trim().ToUpper() == "INFO" || Wert.Trim().ToUpper() == "INFORMATION")
                return SYVELIO.Log.Stufe.INFO;
            else if (Wert.Trim() == "2" || Wert.Trim().ToUpper() == "WARN" || Wert.Trim().ToUpper() == "WARNUNG")
                return SYVELIO.Log.Stufe.WARN;
            else if (Wert.Trim() == "3" || Wert.Trim().ToUpper() == "FEHLER" || Wert.Trim().ToUpper() == "ERROR")
                return SYVELIO.Log.Stufe.FEHLER;

            return SYVELIO.Log.Stufe.INFO;
        }

        /// <summary>
        /// Like silent mode, this can only set m_fgLogAnzeigen to true; HoleParameter resets it
        /// first.
        /// </summary>
        private bool GibParaLogAnzeigen() // Hole den Parameter: Logfile im Windows-Editor anzeigen
        {
            string Tabellenname = "Logfile anzeigen";

            string Wert = "";
            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > " + Tabellenname, ref Wert, false))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, string.Format("      \t   Der folgende allgemeinen Parameter existiert nicht:\t" + m_AllgemeinerParameter + " > " + Tabellenname));
                MeldungsFenster.Zeigen( string.Format("Der folgende allgemeinen Parameter existiert nicht:\r\n\r\n{0}", m_AllgemeinerParameter + " > " + Tabellenname));
                return false;
            }

            if (Wert.Trim() == "1" || Wert.Trim().ToUpper() == "JA" || Wert.Trim().ToUpper() == "TRUE")
                m_fgLogAnzeigen = true;

            return true;
        }

        /// <summary>
        /// Same path resolution as GibParaLogfilePfad: relative to the parameter MDB folder first,
        /// then as given, otherwise the temp folder.
        /// </summary>
        private string GibParaMeldungenPfad() // Hole den Parameter: Fehler und Warnmeldungen Pfad
        {
            string Tabellenname = "Fehler und Warnmeldungen Pfad";

            string Wert = "";
            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > " + Tabellenname, ref Wert, false))
            {
                MeldungsFenster.Zeigen(string.Format("Parameter für den Pfad der Fehler und Warnmeldungen wurde nicht gefunden," + 
                                                " die Meldungen werden im temporären Ordner {0} gespeichert!" +
                                                "\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{1}", Path.GetTempPath(), m_AllgemeinerParameter + " > " + Tabellenname));
                return Path.GetTempPath();
            }

            if (string.IsNullOrEmpty(Wert.Trim()))
                return Path.GetTempPath();

            string UPfad = Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), Wert);
            if (string.IsNullOrEmpty(Wert))
                return "";
            else if (Directory.Exists(UPfad))
                return UPfad;
            else if (Directory.Exists(Wert))
                return Wert;

            MeldungsFenster.Zeigen(string.Format("Der angegebene Pfad der Fehler und Warnmeldungen existiert nicht," +
                                                " die Meldungen werden im temporären Ordner {0} gespeichert!" +
                                                "\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{1}", Path.GetTempPath(), m_AllgemeinerParameter + " > " + Tabellenname));
            return Path.GetTempPath();
        }

        private string GibParaMeldungenName() // Hole den Parameter: Fehler und Warnmeldungen Name
        {
            string Tabellenname = "Fehler und Warnmeldungen Name";

            string Wert = "";
            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > " + Tabellenname, ref Wert, false)) {
                MeldungsFenster.Zeigen(string.Format("Name der Fehler und Warnmeldungen wurde nicht gefunden, es wird kein Logfile erzeugt!" +
                                                        "\r\nPrüfen Sie gegebenenfalls den allgemeinen Parameter:\r\n\r\n{0}", m_AllgemeinerParameter + " > " + Tabellenname));
                return "";
            }

            if (string.IsNullOrEmpty(Wert.Trim()))
                return "";

            return Wert;
        }

        /// <summary>
        /// The history parameters sit one level deeper, under "Historisierung &gt; ...". All three
        /// must be present, but they may be empty.
        /// </summary>
        private bool GibParaHistorieBenutzer() // Hole den Parameter: Historisierungsbenutzer
        {
            string Tabellenname = "Historisierung > Benutzer";

            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > " + Tabellenname, ref m_HistorieBenutzer, false)) {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, string.Format("      \t   Der folgende allgemeinen Parameter existiert nicht:\t" + m_AllgemeinerParameter + " > " + Tabellenname));
                MeldungsFenster.Zeigen( string.Format("Der folgende allgemeinen Parameter existiert nicht:\r\n\r\n{0}", m_AllgemeinerParameter + " > " + Tabellenname));
                return false;
            }
            return true;
        }

        private bool GibParaHistorieTabelle() // Hole den Parameter: Historisierungstabelle
        {
            string Tabellenname = "Historisierung > Tabelle";

            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > " + Tabellenname, ref m_HistorieTabelle, false)) {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, string.Format("      \t   Der folgende allgemeinen Parameter existiert nicht:\t" + m_AllgemeinerParameter + " > " + Tabellenname));
                MeldungsFenster.Zeigen( string.Format("Der folgende allgemeinen Parameter existiert nicht:\r\n\r\n{0}", m_AllgemeinerParameter + " > " + Tabellenname));
                return false;
            }
            return true;
        }

        private bool GibParaHistorieSQL() // Hole den Parameter: Historisierungs-SQL
        {
            string Tabellenname = "Historisierung > SQL";

            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > " + Tabellenname, ref m_HistorieSQL, false)) {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, string.Format("      \t   Der folgende allgemeinen Parameter existiert nicht:\t" + m_AllgemeinerParameter + " > " + Tabellenname));
                MeldungsFenster.Zeigen( string.Format("Der folgende allgemeinen Parameter existiert nicht:\r\n\r\n{0}", m_AllgemeinerParameter + " > " + Tabellenname));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only "1", "JA" or "TRUE" enable deletion of temp files after the import.
        /// </summary>
        private bool GibParaLoescheTempDateien() // Hole den Parameter: Lösche Temp Dateien
        {
            string Tabellenname = "Lösche Temp Dateien";

            string Wert = "";
            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > " + Tabellenname, ref Wert, false))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, string.Format("      \t   Der folgende allgemeinen Parameter existiert nicht:\t" + m_AllgemeinerParameter + " > " + Tabellenname));
                MeldungsFenster.Zeigen( string.Format("Der folgende allgemeinen Parameter existiert nicht:\r\n\r\n{0}", m_AllgemeinerParameter + " > " + Tabellenname));
                return false;
            }

            if (Wert.Trim() == "1" || Wert.Trim().ToUpper() == "JA" || Wert.Trim().ToUpper() == "TRUE")
                m_fgLoescheTempDateien = true;

            return true;
        }

        /// <summary>
        /// Reads the general job parameters in a fixed order and stops at the first missing one,
        /// leaving later fields at the defaults set below. Returns true only if every parameter
        /// exists.
        /// </summary>
        private bool HoleParameter() // Holt die allgemeinen Parameter und konfiguriert den Importjobs
        {
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t------------------------------------------------------------");
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  START:\t-- ALLGEMEINE PARAMETER AUSLESEN UND IMPORT KONFIGURIEREN --");


            // Initialisieren:
            
            m_fgImportDurchgefuehrt = false;    // Wird von außen gesetzt, ob bereits ein Import durchgeführt wurde.
            // Must be reset before each job, because a failed import keeps its file out of the
            // archive.
            m_fgImportFehler        = false;    // true, wenn es Fehler beim Import gab. Hat zur Folge, dass Datei nicht ins Archiv verschoben wird.

            // The boolean flags are reset here because the GibPara methods only ever set them to
            // true; without this reset, a previous job's setting would carry over.
            m_fgStillerImport          = false; // Wird gesetzt, ob der Import still erfolgt. Es werden dann diverse Meldungen unterdrückt.
            m_fgHistorisierung         = false; // Wird gesetzt, ob der Import historisiert und die Daten in die Historisierungsspalten eingetragen werden sollen.
            m_fgLogAnzeigen            = false; // Wird gesetzt, ob das Logfile per Button sofort im Windows-Editor angezeigt werden soll oder irgendwo abgelegt wird.
            m_fgLoescheTempDateien     = false; // Wird gesetzt, ob die Temp-Dateien des Imports nach dem Import wieder gelöscht werden sollen.

            // Reset to empty so values from an earlier job cannot survive. This also means the
            // Trim calls below never see null, as long as GibParAllg keeps non-null values.
            m_BemerkungAllgemein       = "";    // Bemerkung des Import-Jobs
            m_ZielBenutzer             = "";    // Schema des UDV-Datenbankbenutzers
            m_ZielTabelle              = "";    // Tabelle, in die importiert werden soll
            m_ZuordnungSQL             = "";    // SQL-String zur Zuordnung zwischen Excel-Datei und Tabellenname und Parameter für den Abgleich
            m_KonfigurationSQL         = "";    // SQL-String zur Anpassung der Konfiguration
            m_HistorieBenutzer         = "";    // Schema des UDV-Datenbankbenutzers, wo die Historisierung liegt
            m_HistorieTabelle          = "";    // Tabelle, in die historisiert werden soll
            m_HistorieSQL              = "";    // SQL-String für die Historisierung



            // Allgemeine Parameter auslesen:
            if (!GibParaBemerkungAllgemein()) 
                return false;
            if (!GibParaZielBenutzer())
                return false;
            if (!GibParaZielTabelle())
                return false;
            if (!GibParaZuordnungSQL())
                return false;
            if (!GibParaKonfigurationSQL())
                return false;

            // Silent mode is read after the target parameters, so messages about missing earlier
            // parameters are always shown.
            if (!GibParaStillerImport())
                return false;

            if (!GibParaHistorieBenutzer())
                return false;
            if (!GibParaHistorieTabelle())
                return false;
            if (!GibParaHistorieSQL())
                return false;

            if (!GibParaLogAnzeigen())
                return false;
            if (!GibParaLoescheTempDateien())
                return false;


            // Historisierung konfigurieren    
            if (!string.IsNullOrEmpty(m_HistorieBenutzer.Trim()) && !string.IsNullOrEmpty(m_HistorieTabelle.Trim()) && !string.IsNullOrEmpty(m_HistorieSQL.Trim()))
            {
                m_fgHistorisierung = true;
                // A new list per job, so history SQL from an earlier job is dropped.
                m_HistorisierungsSQLs = new List<string>();
            }

            
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ENDE: \t-- ALLGEMEINE PARAMETER AUSLESEN UND IMPORT KONFIGURIEREN --");
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFO, "  ------\t------------------------------------------------------------");

            return true;
        }

        /// <summary>
        /// Clears the per-job state before a job is read again. The lists are always recreated
        /// empty and the scalars return to their defaults: header in row 1, data from row 2, string
        /// IDs and all flags off. Always returns true.
        /// </summary>
        private bool ParameterZuruecksetzen() // Setze die Parameter zum Import zurück
        {
            // Importjobs, die prinzipiell immer wieder neu ausgelesen wird
            if (m_Spalten != null)           { m_Spalten = null; }
            m_Spalten = new List<ImportSpalte>();
            
            if (m_Ersetzungen != null)       { m_Ersetzungen = null; }
            m_Ersetzungen = new List<ImportErsetzung>();

            if (m_Pruefungen != null)        { m_Pruefungen           = null; }
            m_Pruefungen = new List<Pruefung>();

            if (m_DokuVorlagen != null)       { m_DokuVorlagen = null; }
            m_DokuVorlagen = new List<DokuVorlage>();

            if (m_DokuDatensaetze != null)    { m_DokuDatensaetze = null; }
            m_DokuDatensaetze = new List<DokuDatensatz>();

            if (m_DokuErsetzungen != null)    { m_DokuErsetzungen = null; }
            m_DokuErsetzungen = new List<DokuErsetzung>();

            m_Bemerkung                = "";    // Bemerkung des Import-Jobs
            m_BemerkungNachbearbeitung = "";    // Bemerkung für die SQL-Anweisung der Nachbearbeitung
            m_IDSpalte                 = "";    // Spaltenbezeichnung in der MDB, die die IDs enthält
            m_BezeichnungSpalte        = "";    // Spaltenbezeichnung in der MDB, die die Bezeichnungen enthält
            m_DatumSpalte              = "";    // Spaltenbezeichnung in der MDB, die die Datumsangabe enthält
            m_SpaltenSQL               = "";    // Zuordnungen zwischen Spalten der Excel-Tabelle und der Zieltabelle in SQL-String abgelegt
            m_ErsetzungenSQL           = "";    // Korrekturen der Werte der Excel-Dateien (wird noch in m_SpaltenSQL übertragen)
            m_NachbearbeitungSQL       = "";    // SQL-String zur Nachbearbeitung der importierten Daten
            m_DokuImportSQL            = "";    // SQL-String für die Anhangdateien
            m_DokuImportInsertSQL      = "";    // SQL-String für die Anhangdateien im Insert-Modus einfügen
            m_DokuImportLoeschenSQL    = "";    // SQL-String für die Anhangdateien beim Löschen des aktuellen Datensatzes löschen
            m_DokuErsetzungenSQL       = "";    // SQL-String für die Ersetzungen der Anhangdateien einfügen
            m_PruefungenSQL            = "";    // Prüfungen der Importdaten (wird noch in SQL umgewandelt)

            m_StatusDaten              = "";    // für Fehlermeldungen in den bearbeiteten Excel-Dateien speichern
            // Row numbers are one-based, so the data row must stay after the header row for these
            // defaults to make sense.
            m_ExcelZeileUeberschrift   = 1;     // Zeile mit den Spaltenüberschriften
            m_ExcelZeileDaten          = 2;     // Datenzeile, ab der die Werte gelesen werden sollen
            m_IDArt                    = IDSpaltenTyp.String;  // ANZAHL1-Datentyp (dieser Typ wird bei der ID-Spalte angewendet)
            m_fgIDerzeugen             = false; // Flag, ob die IDs durch die Datenbank erzeugt werden müssen
            m_fgBezeichnungUpdate      = false; // Flag, ob der Wert der Beszeichnungsspalte zerlegt und in die Datenbank zurückgespeichert werden soll
            m_fgNachbearbeitung        = false; // Flag, ob nach dem Import noch eine Nachbearbeitung vorgenommen werden soll
            m_fgLoeschen               = false; // Flag, ob nach dem Import noch ein Löschen nicht importierter Werte der Datenbank vorgenommen werden soll
            m_fgWerteGekuerzt          = false; // Flag, ob Werte der Excel-Dateien gekürzt werden mussten
            m_fgDokuImport             = false; // Flag, ob es Anhangdateien zu diesem Import gibt
            m_fgDokuImportUnterverzeichnisse = false; // Flag, ob die Suche nach Anhangdateien auch die Unterverzeichnisse berücksichtigen soll
            m_fgKonvertiereZuText      = false; // Flag für die Kovertierung in Text (UTF8) der Pdf und RTF-Dateien

            return true;
        }

        /// <summary>
        /// Clears the values of the history system columns between records. It does nothing and
        /// returns false when history is off.
        /// </summary>
        private bool HistorisierungZurucksetzen() // Die initialisierten System-Spalten für die Historisierung:
        {
            if (m_fgHistorisierung)
            {
                // Only m_HistId is checked for null. All other history columns must already be
                // created whenever m_fgHistorisierung is true, or this throws a
                // NullReferenceException.
                if (m_HistId    !=null) m_HistId.m_DBSpaltenWert = "";
                m_HistImport.m_DBSpaltenWert    = "";
                m_HistDatei.m_DBSpaltenWert     = "";
                m_HistBenutzer.m_DBSpaltenWert  = "";
                m_HistTabelle.m_DBSpaltenWert   = "";
                m_HistDatum.m_DBSpaltenWert     = "";
                m_HistDurchgefuehrt.m_DBSpaltenWert = "";
                m_HistStatus.m_DBSpaltenWert    = "";
                m_HistProtokoll.m_DBSpaltenWert = "";

                return true;
            }

            return false;
        }
    }
}
