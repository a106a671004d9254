using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Data.Common;


namespace syneVo
{
    /// <summary>
    /// Klasse zum Import der Apps-Datenbankdateien
    /// </summary>
    public partial class AppImport : IDisposable
    {
        #region Membervariablen

        /// <summary>
        /// Logdateipfad
        /// </summary>
        public string m_LogDatei;

        /// <summary>
        /// Im Protokoll der Importdaten eintragen bei true, nicht eintragen bei false
        /// </summary>
        public bool m_fgImportEintragen;

        /// <summary>
        /// Liste der DokuDateien
        /// </summary>
        private List<AppImport.DokuDatei> m_DokuDateien;

        /// <summary>
        /// Liste der Dokumentenänderungsdatensätze
        /// </summary>
        private List<DokuDatensatz> m_DokuDatensaetze;

        /// <summary>
        /// Liste aller Dokumentenänderungsdatensätze
        /// </summary>
        private List<DokuDatensatz> m_DokuDatensaetzeGesamt;

        /// <summary>
        /// Liste der Dokumentenvorlagen
        /// </summary>
        private List<DokuVorlage> m_DokuVorlagen;

        /// <summary>
        /// Liste der Auswahlwerte
        /// </summary>
        private List<AppExport.UDVAuswahlfeld> m_Auswahlwerte;

        /// <summary>
        /// Gesamtliste aller Objekte
        /// </summary>
        private List<UDVObjekt> m_ObjektlisteGesamt;

        /// <summary>
        /// Liste der zu Importierenden Objektdaten die sich im Pfad befindne
        /// </summary>
        private List<UDVObjekt> m_ImportObjekte;

        /// <summary>
        /// Liste der zu Importierenden Objektdaten alle Objekte
        /// </summary>
        private List<UDVObjekt> m_AlleImportObjekte;

        /// <summary>
        /// Dokumentenimport InsertSQLs
        /// </summary>
        private List<string> m_DokuSQLs;

        /// <summary>
        /// Dokumentenimport DeleteSQLs
        /// </summary>
        private List<string> m_DokuLoeschenSQLs;

        /// <summary>
        /// Logdatei
        /// </summary>
        private SYVELIO.Log m_Log;

        /// <summary>
        /// OleDB Jet Provider Bezeichnung (64 bit oder 32 bit)
        /// </summary>
        private string m_JetProvider;

        /// <summary>
        /// Datenbankdatei-Pfad der Parameter-Datenbank
        /// </summary>
        private string m_MDBParaPfad;

        /// <summary>
        /// Datenbankdatei-Pfad der Kunden-Parameter-Datenbank
        /// </summary>
        private string m_MDBParaKundePfad;

        /// <summary>
        /// Datenbankdatei-Pfad der Parameter-Datenbank Herkunft
        /// </summary>
        private string m_MDBParaHerkunftPfad;

        /// <summary>
        /// Verzeichnis Dokumentenverwaltung
        /// </summary>
        private string m_DokuVwgOrdner;

        /// <summary>
        /// Der Name der Parameter-Datenbankdatei Dokumentenverwaltung
        /// </summary>
        private string m_DokuVwgMdb;

        /// <summary>
        /// Verzeichnis Dokumentenverwaltung Herkunft
        /// </summary>
        private string m_DokuVwgHerkunftOrdner;

        /// <summary>
        /// Datenbankdateiname Herkunft Dokumentenverwaltung
        /// </summary>
        private string m_DokuVwgHerkunftMdb;

        /// <summary>
        /// Flag ob SYVELIO für den Import mit berücksichtigt wird
        /// </summary>
        private bool m_fgSYVELIO;

        /// <summary>
        /// Eingangsimportpfad 
        /// </summary>
        private string m_EingangImportPfad;

        /// <summary>
        /// Ausgangsimportpfad 
        /// </summary>
        private string m_AusgangImportPfad;

        /// <summary>
        /// Im Importpfad zu findende Import-Dateien (Array)
        /// </summary>
        private string[] m_ImportDateien;

        /// <summary>
        /// Zu Importierende Daten-Datenbankdatei-Pfad
        /// </summary>
        private string m_SQLiteDBPfad;

        /// <summary>
        /// Datenbankmanagementsystem (MDB, SQLite)
        /// </summary>
        private DBMS m_DBMS;

        /// <summary>
        /// Flag ob die Kundendatenbank vorhandene Benutzertabelle verwendet wird 
        /// bzw. die Benutzer aus der UDV Datenbank importiert werden.
        /// </summary>
        private bool m_fgBenutzerKunde;

        /// <summary>
        /// Flag ob in der Kundendatenbank die T_Vwg_AppExporteImporte 
        /// vorhandene Tabelle verwendet wird bzw. die Protokollierung der 
        /// Importe in der UDV Datenbank vorgenommen wird.
        /// </summary>
        private bool m_fgImportExportKunde;

        /// <summary>
        /// Flag ob das Passwort geändert wurde
        /// </summary>
        private bool m_fgPasswortAenderungVorhanden; 

        /// <summary>
        /// Flag ob Debug Info
        /// </summary>
        private bool m_fgDebug;

        /// <summary>
        /// Flag ob ein Fehler aufgetreten ist
        /// </summary>
        private bool m_fgFehlerAufgetreten;

        /// <summary>
        /// Flag ob eine Warnung aufgetreten ist
        /// </summary>
        private bool m_fgWarnungenAufgetreten;

        /// <summary>
        /// Flag ob ein Doku importiert werden soll
        /// </summary>
        private bool m_fgDokuImport;

        /// <summary>
        /// Flag ob Datensätze in den Dokumentendaten vorhanden sind.
        /// </summary>
        private bool m_fgDatensatzVorhanden;

        /// <summary>
        /// Flag ob Herkunften vorhanden sind.
        /// </summary>
        private bool m_fgHerkuenfteVorhanden;


        /// <summary>
        /// Flag ob das Herkunftfeld vorhanden ist.
        /// </summary>
        private bool m_fgHerkuenfteFeldVorhanden;

        /// <summary>
        /// Datenbankverbindung zur  Datenbankdatei
        /// </summary>
        private SYVELIO.DB m_DBPara;

        /// <summary>
        /// Datenbankverbindung zur Kunden-Parameterdatenbank
        /// </summary>
        private SYVELIO.DB m_DBParaKunde;

        /// <summary>
        /// Datenbankverbindung zur Parameterdatenbank der Herkunften
        /// </summary>
        private SYVELIO.DB m_DBParaHerkunft;

        /// <summary>
        /// Datenbankverbindung zur  Datenbankdatei von Doku
        /// </summary>
        private SYVELIO.DB m_DBDoku;

        /// <summary>
        /// Datenbankverbindung zur  SQLite Datenbankdatei
        /// </summary>
        private SYVELIO.DBSQLite m_SQLiteDB;

        /// <summary>
        /// Datenbankverbindung zur Datenbankdatei
        /// </summary>
        private SYVELIO.DBFactory m_DB;

        /// <summary>
        /// Datenbankverbindung zur Datenbankdatei Objektdaten
        /// </summary>
        private SYVELIO.DBFactory m_DBObjekte;

        /// <summary>
        /// Datenbankverbindung zur Datenbankdatei Protokoll
        /// </summary>
        private SYVELIO.DBFactory m_DBProtokoll;

        /// <summary>
        /// Zu verwendendes Datenbankmanagementsystem für die Dokumentendatenbank
        /// </summary>
        public DBMS m_DBMSDoku;

        /// <summary>
        /// Flag ob der Dokumentenimport SQL Server ist.
        /// </summary>
        public bool m_fgDokuAlternativ;

        /// <summary>
        /// Datenbankverbindung zur  Dokumentendatenbank
        /// </summary>
        public DBFactory m_DBDokuAlternativ = new DBFactory();

        /// <summary>
        /// Liste der vorhandenen Benutzer in den Apps
        /// </summary>
        private List<AppImport.Benutzer> m_BenutzerApp;

        /// <summary>
        /// Liste der vorhandenen Benutzer in der UDV Datenbank
        /// </summary>
        private List<AppImport.Benutzer> m_BenutzerUDV;

        /// <summary>
        /// Liste der vorhandenen Benutzer in der UDV Kundendatenbank
        /// </summary>
        private List<AppImport.Benutzer> m_BenutzerUDVKunde;

        /// <summary>
        /// Liste der Werte für die Datenbanktabellenfelder
        /// </summary>
        private List<AppImport.FeldWert> m_Werte;

        /// <summary>
        /// Liste der Tabellen für den Import
        /// </summary>
        private List<AppImport.Tabelle> m_Tabellen;

        /// <summary>
        /// Liste der Herkunften
        /// </summary>
        Dictionary<string, ObjektHerkunft> m_Herkuenfte;

        /// <summary>
        /// Liste der vorhandene Id's in der Datenbank
        /// </summary>
        private List<string> m_VorhandeneIds;

        /// <summary>
        /// Datenbank Ids für den Dokumenentenimport
        /// </summary>
        public string m_DokuVwgDatenquelle = "";

        /// <summary>
        /// Liste der Insert-Sqls
        /// </summary>
        private List<string> m_InsertSQLs;

        /// <summary>
        /// Liste der SQLs für das Protokoll
        /// </summary>
        private List<string> m_SQLsProtokoll;

        /// <summary>
        /// Flag ob die vorhandenen Dokumente überschrieben werden sollen oder nicht.
        /// </summary>
        private bool m_fgDokuDateienUeberschreiben = true;

        /// <summary>
        /// Liste der PDFs die bearbeitet werden müssen
        /// </summary>
        List<PDFDatensaetze> m_PDFs;

        /// <summary>
        /// SQL Dokumentimport Löschanweisung
        /// </summary>
        private string m_DokuImportLoeschenSQL =
@"DELETE FROM T_Dokumente WHERE DateiName = ^DateiName AND UDVTabId = ^UDVTabId AND UDVBezeichnerPfad = ^UDVBezeichnerPfad";

        /// <summary>
        /// SQL Dokumentimport Insertanweisung
        /// </summary>
        private string m_DokuImportInsertSQL =
@"INSERT INTO T_Dokumente (Ordner, Bezeichnung, DateiName, ErstelltAm, ErfasstAm, ErfasstVon, Bemerkung, DateiPfadOri, UDVVerweis, UDVSchluesselFeld, UDVSchluesselWert, ObjektBezeichner, UDVTabId, UDVBezeichnerPfad, Aufnahmedatum) VALUES(^Ordner, ^Bezeichnung, ^DateiName, ^ErstelltAm, ^ErfasstAm, ^ErfasstVon, ^Bemerkung, ^DateiPfadOri, ^UDVVerweis, ^UDVSchluesselFeld, ^UDVSchluesselWert, ^ObjektBezeichner, ^UDVTabId, ^UDVBezeichnerPfad, ^Aufnahmedatum)";
        
        /// <summary>
        /// Entschlüsselungspasswort
        /// </summary>
        private string m_Password = "";

        /// <summary>
        /// Gibt bei true an das verschlüsselt werden soll bei false unverschlüsselt
        /// </summary>
        private bool m_fgVerschluesseln = true;

        /// <summary>
        /// Anzahl der vorhandenen Datensätze
        /// </summary>
        private int m_AnzahlVorhandeneDaten;

        /// <summary>
        /// Anzahl der neuen Datensätze
        /// </summary>
        private int m_AnzahlNeueDaten;

        /// <summary>
        /// Anzahl der Dokumenteinträgeder neuen Datensätze
        /// </summary>
        private int m_AnzahlDokumentEintraege;

        /// <summary>
        /// Anzahl der Dokumente die importiert wurden (Extrahiert aus Liste)
        /// </summary>
        private List<string> m_AnzahlDokumente;

        /// <summary>
        /// AKtuell vorhandene Ids in Ziel-Datenbank-Tabelle
        /// </summary>
        private List<string> m_Ids;

        /// <summary>
        /// Aktuelle Benutzer die die Änderungen durchgeführt haben
        /// </summary>
        private string m_AppBenutzer;

        /// <summary>
        /// Aktueller Tabellenimport
        /// </summary>
        private AppImport.TabellenImport m_AktuellerTabellenImport;

        /// <summary>
        /// Flag ob das Protokoll aktiv ist.
        /// </summary>
        private bool m_fgProtokoll;

        /// <summary>
        /// Datenquelle für die Protokollausgabe
        /// </summary>
        private string m_ProtokollDatenquelle;

        /// <summary>
        /// Tabelle für die Protokollausgabe
        /// </summary>
        private string m_ProtokollTabelle;

        /// <summary>
        /// Anzahl Tage bevor ein Protokolleintrag gelöscht wird
        /// </summary>
        private int m_ProtokollTage;

        #endregion

        #region Initialisierung

        /// <summary>
        /// Konstruktor Import
        /// </summary>
        /// <param name="MDBParaPfad">Vollständiger Pfad zur Datenbankdatei die die Importeinstellungen enthält</param>
        public AppImport(string MDBParaPfad)
        {
            m_fgSYVELIO = false;

            // The SYVELIO flag is set only if one of these marker files exists on drive X:. It
            // makes HoleImportPfade prefer the SYVELIO-specific path parameters.
            if (File.Exists(@"X:\CyraRia\_Verwaltung\[-CyraRia Identifikation SYVELIO-].txt")
                || File.Exists(@"X:\SYVELIO Systemhaus\CyraRia\Verwaltung\[-CyraRia Identifikation SYVELIO-].txt"))
            {
                m_fgSYVELIO = true;
            }

            EinToolStripProgressBar = null;

            EinToolStripLabel = null;

            EinProgressBar = null;

            EinTabellenLabel = null;
            
            // The default log goes to the temp folder, named with the start time to the second:
            // AppImportLog_YYYY-MM-DD_hh-mm-ss.log.
            m_LogDatei = Path.Combine(Path.GetTempPath(), "AppImportLog_" + DateTime.Now.Year + "-" + DateTime.Now.Month.ToString("00")
                + "-" + DateTime.Now.Day.ToString("00") + "_" + DateTime.Now.Hour.ToString("00") + "-" + DateTime.Now.Minute.ToString("00")
                + "-" + DateTime.Now.Second.ToString("00") + ".log");

            m_Log = new SYVELIO.Log(m_LogDatei, SYVELIO.Log.Stufe.Detailiert);

            // Jet Provider bestimmen
            m_JetProvider = "Provider=Microsoft.Jet.OLEDB.4.0";
            SYVELIO.OleDbDienste.GibJetOleDbProvider(out m_JetProvider);

            m_MDBParaPfad = MDBParaPfad;
            // The customer parameter database sits in the same folder and has the same extension,
            // with "_Kunde" appended to the name. Example: C:\Para\UDV.mdb becomes
            // C:\Para\UDV_Kunde.mdb. MDBParaPfad should therefore be a full file path.
            m_MDBParaKundePfad = Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), 
                Path.GetFileNameWithoutExtension(m_MDBParaPfad) + @"_Kunde" + Path.GetExtension(m_MDBParaPfad));

            m_fgDokuImport = true;

            // The protocol stays off until Ausfuehren has read and checked its parameters.
            m_fgProtokoll = false;
            m_ProtokollDatenquelle = "";
            m_ProtokollTabelle = "";
        }


        /// <summary>
        /// Konstruktor Import
        /// </summary>
        /// <param name="MDBParaPfad">Vollständiger Pfad zur Datenbankdatei die die Importeinstellungen enthält</param>
        /// <param name="LogDatei">Vollständiger Pfad zur Log-Datei</param>
        public AppImport(string MDBParaPfad, string LogDatei)
        {
            m_fgSYVELIO = false;

            if (File.Exists(@"X:\CyraRia\_Verwaltung\[-CyraRia Identifikation SYVELIO-].txt")
                || File.Exists(@"X:\SYVELIO Systemhaus\CyraRia\Verwaltung\[-CyraRia Identifikation SYVELIO-].txt"))
            {
                m_fgSYVELIO = true;
            }

            EinToolStripProgressBar = null;

            EinToolStripLabel = null;

            EinProgressBar = null;

            EinTabellenLabel = null;

            // This log path is used only until the first file is processed. Ausfuehren then
            // switches to a new temp log for each file.
            m_LogDatei = LogDatei;

            m_Log = new SYVELIO.Log(m_LogDatei, SYVELIO.Log.Stufe.Detailiert);

            // Jet Provider bestimmen
            m_JetProvider = "Provider=Microsoft.Jet.OLEDB.4.0";
            SYVELIO.OleDbDienste.GibJetOleDbProvider(out m_JetProvider);

            m_MDBParaPfad = MDBParaPfad;
            m_MDBParaKundePfad = Path.Combine(Path.GetDirectoryName(m_MDBParaPfad),
                Path.GetFileNameWithoutExtension(m_MDBParaPfad) + @"_Kunde" + Path.GetExtension(m_MDBParaPfad));

            m_fgDokuImport = true;

            m_fgProtokoll = false;
            m_ProtokollDatenquelle = "";
            m_ProtokollTabelle = "";
        }

        /// <summary>
        /// ProgressBar für den Fortschritt
        /// </summary>
        public ToolStripProgressBar EinToolStripProgressBar { get; set; }

        /// <summary>
        /// Label für den Fortschritt
        /// </summary>
        public ToolStripLabel EinToolStripLabel { get; set; }
   
        /// <summary>
        /// ProgressBar für den Fortschritt
        /// </summary>
        public ProgressBar EinProgressBar { get; set; }

        /// <summary>
        /// Label für die zu importierende Tabelle
        /// </summary>
        public Label EinTabellenLabel { get; set; }

        #endregion Initialisierung

        #region Methoden


        /// <summary>
        /// Führt den Import aus
        /// </summary>
        public bool Ausfuehren(TextBox Status)
        {
            // Die Laufzeit in einem Stopwatch hochzählen
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();

            // SQLs für das Protokoll initialisieren
            m_SQLsProtokoll = new List<string>();

            // Initialisieren
            if (!Init())
            {
                // When Init fails, an import record with an empty source file name is still
                // created and written, if recording is enabled.
                if (m_fgImportEintragen)
                {
                    // Protokolleintrag erstellen
                    ImportProtokollErzeugen("");
                    ImportProtokollSchreiben();
                }
                VerbindungenSchliessen();

                // Init also returns false when there is merely nothing to import. That case only
                // raises a warning, so the run counts as successful.
                if (m_fgFehlerAufgetreten)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }

            // Warnings from Init, such as an unreachable customer parameter database, open the log
            // in Notepad. Init has already closed the log, so the file is complete.
            if (m_fgWarnungenAufgetreten)
            {
                if (File.Exists(this.m_LogDatei))
                {
                    Process.Start("notepad.exe", m_LogDatei);
                }
            }

            string strDebug = @"0";
            if (this.GibParAllg(@"UDV Apps > Import > Debug", ref strDebug, false))
            {
                // "1", "JA" and "TRUE" are accepted regardless of case and surrounding spaces.
                // Anything else, or a missing parameter, leaves debug off.
                if (strDebug.ToUpper().Trim() == "1" || strDebug.ToUpper().Trim() == "JA" || strDebug.ToUpper().Trim() == "TRUE")
                {
                    m_fgDebug = true;
                }
            }

            
            // Soll Protokoll durchfegführt werden
            string strProtokoll = @"0";
            if (this.GibParAllg(@"UDV Apps > Protokoll > Aktiv", ref strProtokoll, false))
            {
                if (strProtokoll.ToUpper().Trim() == "1" || strProtokoll.ToUpper().Trim() == "JA" || strProtokoll.ToUpper().Trim() == "TRUE")
                {
                    m_fgProtokoll = true;
                }
            }

            if (m_fgProtokoll)
            {
                // Datenquelle und Tabelle für das Protokoll ermitteln
                GibParAllg(@"UDV Apps > Protokoll > Datenquelle", ref m_ProtokollDatenquelle, false);
                GibParAllg(@"UDV Apps > Protokoll > Tabelle", ref m_ProtokollTabelle, false);

                string strProtokollTage = @"0";
                GibParAllg(@"UDV Apps > Protokoll > Löschen nach (Tage)", ref strProtokollTage, false);
                // A non-numeric day count becomes 0.
                if (!Int32.TryParse(strProtokollTage, out m_ProtokollTage))
                {
                    m_ProtokollTage = 0;
                }
                
                // The protocol stays active only if both a data source and a table are configured.
                // Either one being blank switches it off.
                if (string.IsNullOrWhiteSpace(m_ProtokollDatenquelle))
                {
                    this.m_fgProtokoll = false;
                }

                if (string.IsNullOrWhiteSpace(m_ProtokollTabelle))
                {
                    this.m_fgProtokoll = false;
                }
            }

            // m_ImportDateien is filled here because Init returns true only after finding at least
            // one .db3 file.
            FortschrittInit(m_ImportDateien.Length);

            foreach (string item in m_ImportDateien)
            {
                // The flags are reset for each file, so an error in one file does not send the
                // next file to Fehler. An unpack error from Init is cleared here as well.
                this.m_fgFehlerAufgetreten = false;
                this.m_fgWarnungenAufgetreten = false;

                FileInfo fi = new FileInfo(item);
                string strQuellDateiName = fi.Name;
                FortschrittSetzen(strQuellDateiName);

                // Each file gets a fresh log named AppImportLog_YYYY-MM-DD_hh-mm-ss.log in the
                // temp folder. That log is later copied next to the archived files. Any log path
                // passed to the constructor is therefore used only for Init.
                this.m_LogDatei = Path.Combine(Path.GetTempPath(), "AppImportLog_" + DateTime.Now.Year + "-" + DateTime.Now.Month.ToString("00")
                    + "-" + DateTime.Now.Day.ToString("00") + "_" + DateTime.Now.Hour.ToString("00") + "-" + DateTime.Now.Minute.ToString("00")
                    + "-" + DateTime.Now.Second.ToString("00") + ".log");

                m_Log = new SYVELIO.Log(m_LogDatei, SYVELIO.Log.Stufe.Detailiert);

                // Per-file lists are recreated so that nothing from the previous file carries over
                // into this import.
                m_Werte = new List<FeldWert>();

                m_Tabellen = new List<Tabelle>();

                m_ImportObjekte = new List<UDVObjekt>();

                m_InsertSQLs = new List<string>();

                m_SQLiteDBPfad = item;

                // Connections left from the previous file are closed before the next database is
                // opened, and closed again right after the import.
                if (m_SQLiteDB != null)
                {
                    m_SQLiteDB.Schliessen();
                }

                if (m_DB != null)
                {
                    m_DB.Schliessen();
                }

                // SQLite Datenbankverbindung herstellen
                if (SQLiteDBVerbindungHerstellen())
                {
                    // Verschlüsselung ermitteln; ohne lesbare Tabelle UDVParameter ist es keine App-Datenbank: nicht
                    // importieren, die Datei geht wie eine nicht zu öffnende nach Fehler
                    if (!Verschluesselt())
                    {
                        this.m_fgFehlerAufgetreten = true;
                    }
                    else
                    {
                        // The encryption flag has just been determined from this file's own
                        // UDVParameter table, before Import runs.
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "        \t  Verschlüsselt: " + (m_fgVerschluesseln ? "ja" : "nein"));
                        }

                        // Import durchführen
                        Import(fi);
                    }
                }
                else
                {
                    // A database that cannot be opened is not imported, but its folder is still
                    // moved, to Fehler.
                    this.m_fgFehlerAufgetreten = true;
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Verbindung zur Quelldatenbank fehlgeschlagen!");
                    }
                }

                if (m_SQLiteDB != null)
                {
                    m_SQLiteDB.Schliessen();
                }

                if (m_DB != null)
                {
                    m_DB.Schliessen();
                }

                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "        \t  Anzahl vorhandene Datensätze: " + m_AnzahlVorhandeneDaten.ToString());
                }

                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "        \t  Anzahl neue Datensätze: " + m_AnzahlNeueDaten.ToString());
                }

                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "        \t  Anzahl Dokumenteinträge: " + m_AnzahlDokumentEintraege.ToString());
                }

                if (m_AnzahlDokumente != null)
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "        \t  Anzahl Dokumente: " + m_AnzahlDokumente.Count.ToString());
                    }
                }

                // Fehler takes priority over Warnung, and Warnung over Archiv. The choice depends
                // only on flags raised while this file was processed.
                string strArchivVerzeichnis = @"";
                if (this.m_fgFehlerAufgetreten)
                {
                    strArchivVerzeichnis = Path.Combine(this.m_AusgangImportPfad, "Fehler");
                }
                else if (this.m_fgWarnungenAufgetreten && !this.m_fgFehlerAufgetreten)
                {
                    strArchivVerzeichnis = Path.Combine(this.m_AusgangImportPfad, "Warnung");
                }
                else
                {
                    strArchivVerzeichnis = Path.Combine(this.m_AusgangImportPfad, "Archiv");
                }
                
                VerzeichnisAnlegen(strArchivVerzeichnis);
                if (!string.IsNullOrWhiteSpace(strArchivVerzeichnis))
                {
                    FileInfo fiDBDatei = new FileInfo(item);
                    DirectoryInfo di = fiDBDatei.Directory;
                    // The whole folder that holds the .db3 is archived, not just the database
                    // file, so the files delivered alongside it move with it. Example:
                    // <outbound>\Archiv\<folder name of the .db3>.
                    string strArchivPfad = Path.Combine(strArchivVerzeichnis, di.Name);

                    if (VerzeichnisAnlegen(strArchivPfad))
                    {
                        // Only the top level of the folder is copied, so subfolders are neither
                        // archived nor kept apart from the deletion below.
                        string[] arrDateien = Directory.GetFiles(di.FullName);
                        bool fgOK = true;
                       
                        foreach (string strDatei in arrDateien)
                        {
                            FileInfo fiDatei = new FileInfo(strDatei);
                            string strZielPfad = Path.Combine(strArchivPfad, fiDatei.Name);

                            if (!DateiKopieren(strDatei, strZielPfad))
                            {
                                fgOK = false;
                            }
                        }

                        if (fgOK)
                        {
                            // The source folder is removed only when every file was copied. After
                            // a partial copy the .db3 stays in the inbound tree and is found again
                            // on the next run.
                            VerzeichnisLoeschen(di.FullName);
                        }

                        if (m_Log != null)
                        {
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  ENDE: \t- IMPORT -");
                        }

                        if (m_Log != null)
                        {
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  ------\t----------");
                        }

                        // The log is closed before the protocol entry is built and before it is
                        // copied, so the copy holds the complete text.
                        if (m_Log != null)
                        {
                            m_Log.Schliessen();
                        }

                        if (m_fgImportEintragen)
                        {
                            ImportProtokollErzeugen(strQuellDateiName);
                        }

                        // Log-Datei ins Archiv kopieren
                        string sZielLogDatei = Path.Combine(strArchivPfad, fiDBDatei.Name.Replace(fiDBDatei.Extension, null) + ".log");
                        DateiKopieren(this.m_LogDatei, sZielLogDatei);

                        // Archivierte Dateien Zippen
                        if (!this.m_fgFehlerAufgetreten && !this.m_fgWarnungenAufgetreten)
                        {
                            if (!this.ArchivierteDateienZippen(strArchivPfad))
                            {
                            }
                        }
                    }
                    else
                    {
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  ENDE: \t- IMPORT -");
                        }

                        if (m_Log != null)
                        {
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  ------\t----------");
                        }

                        if (m_Log != null)
                        {
                            m_Log.Schliessen();
                        }

                        if (m_fgImportEintragen)
                        {
                            ImportProtokollErzeugen(strQuellDateiName);
                        }
                    }
                }
                else
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  ENDE: \t- IMPORT -");
                    }

                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  ------\t----------");
                    }

                    if (m_Log != null)
                    {
                        m_Log.Schliessen();
                    }

                    if (m_fgImportEintragen)
                    {
                        ImportProtokollErzeugen(strQuellDateiName);
                    }
                }
            }

            stopwatch.Stop();

            if (EinToolStripProgressBar != null)
            {
                EinToolStripProgressBar.Visible = false;
            }

            // The duration is reported only when a ToolStripProgressBar was assigned. It goes to a
            // message box if Status is null, otherwise to Status. Example: 12345 ms gives "Dauer:
            // 12,3 Sekunden" or "12.3", depending on the current culture.
            if (EinToolStripProgressBar != null)
            {
                string strStatus = string.Format("Dauer: {0:0.0} Sekunden", stopwatch.ElapsedMilliseconds / 1000.0);
                if (Status == null)
                {
                    MessageBox.Show(strStatus, "App Import", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    Status.AppendText(strStatus + "\r\n\r\n");
                }
            }

            // Protocol entries collected per file are written to the database only once, after all
            // files. A failed write turns the whole run into a failure.
            if (this.m_fgImportEintragen)
            {
                if (!ImportProtokollSchreiben())
                {
                    this.m_fgFehlerAufgetreten = true;
                }
            }

            VerbindungenSchliessen();

            // The returned result reflects the last file processed and the protocol write, because
            // the flags are reset per file.
            if (m_fgFehlerAufgetreten)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Schließt das Log und öffnet die Logdatei
        /// </summary>
        public void LogFileOeffnen()
        {
            // The log is closed first so that Notepad shows all entries. Nothing happens if no log
            // was ever created.
            if (m_Log != null)
            { 
                m_Log.Schliessen();
                if (!string.IsNullOrWhiteSpace(this.m_LogDatei))
                {
                    if (File.Exists(this.m_LogDatei))
                    {
                        Process.Start("notepad.exe", m_LogDatei);
                    }
                }
            }
        }

        /// <summary>
        /// Dispose Methode um Datenbankverbindung zu schliessen 
        /// </summary>
        public void Dispose()
        {
            VerbindungenSchliessen();
        }

        /// <summary>
        /// Destruktor
        /// </summary>
        ~AppImport()
        {
            // Dispose does not suppress finalization, so VerbindungenSchliessen also runs again
            // from the finalizer thread after an explicit Dispose. It must tolerate being called
            // twice.
            Dispose();
        }


        /// <summary>
        /// Initialisiert den Import
        /// </summary>
        /// <returns>True (Fehlerfrei) bzw. False (Fehler)</returns>
        private bool Init()
        {
            // The order matters. The parameter database is mandatory. The customer database is
            // optional and only raises a warning. The import paths are mandatory. Archives are
            // unpacked before the .db3 search, so their contents are imported in the same run.
            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  ------\t--------");
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  START:\t- INIT -");
            }

            // Parameter-Datenbankverbindung herstellen
            if (!ParaDBVerbindungHerstellen())
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Verbindung zur Parameterdatenbank fehlgeschlagen!");
                }

                if (m_Log != null)
                {
                    m_Log.Schliessen();
                }

                m_fgFehlerAufgetreten = true;
                return false;
            }

            // Kunden-Parameter-Datenbankverbindung herstellen
            if (!ParaKundeDBVerbindungHerstellen())
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "        \t  Verbindung zur Kunden-Parameterdatenbank fehlgeschlagen!");
                }

                // Without the customer database, m_fgBenutzerKunde and m_fgImportExportKunde keep
                // their previous values, which are false for a new instance.
                this.m_fgWarnungenAufgetreten = true;
            }
            else
            {
                // Tabelle Benutzer in Kundendatenbank vorhanden?
                this.m_fgBenutzerKunde = PruefeBenutzerKunde();

                // Tabelle NImport / Export in der  Kundendatenbank vorhanden?
                this.m_fgImportExportKunde = PruefeImportExportKunde();
            }

            // Import Pfade ermitteln
            if (!HoleImportPfade())
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Importpfade ermitteln fehlgeschlagen!");
                }

                if (m_Log != null)
                {
                    m_Log.Schliessen();
                }

                m_fgFehlerAufgetreten = true;
                return false;
            }

            // Existieren Zip-Dateien?
            if (!this.ZipDateienEntpacken())
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Es konnten nicht alle Zip-Dateien entpackt werden!");
                }
                // A failed unpack is logged as an error, but Init goes on so that the .db3 files
                // already present are still imported.
                m_fgFehlerAufgetreten = true;
            }

            // Dateien im Importpfad holen
            m_ImportDateien = Directory.GetFiles(m_EingangImportPfad, "*.db3", SearchOption.AllDirectories);
            // The search is recursive and also finds the files just unpacked. With a
            // three-character extension like "*.db3", Windows pattern matching also accepts longer
            // extensions that start with "db3".
            if (m_ImportDateien.Length < 1)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "        \t  Keine Dateien zum Importieren vorhanden.");
                }

                if (m_Log != null)
                {
                    m_Log.Schliessen();
                }

                this.m_fgWarnungenAufgetreten = true;
                return false;
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  ENDE: \t- INIT -");
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  ------\t--------");
            }

            if (m_Log != null)
            {
                m_Log.Schliessen();
            }

            return true;
        }

        /// <summary>
        /// Prüft ob die Benutzertabelle aus der Kunden-Datenbank verwendet werden soll.
        /// </summary>
        /// <returns>True Benutzertabelle aus Kunden-DB verwenden, sonst false</returns>
        private bool PruefeBenutzerKunde()
        {
            string strSQL =
                "SELECT * FROM T_Vwg_AppBenutzer WHERE 1 = 2";

            // WHERE 1 = 2 returns no rows. The query only tests whether the table can be read, and
            // any query failure counts as "not present".
            if (!m_DBParaKunde.SQLAbfrage(strSQL))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "        \t  Benutzer Tabelle nicht in Kunden MDB vorhanden. Benutzer werden aus UDV MDB exportiert.");
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Prüft ob die T_Vwg_AppExporteImporte Tabelle aus der Kunden-Datenbank verwendet werden soll.
        /// </summary>
        /// <returns>True T_Vwg_AppExporteImporte Tabelle aus Kunden-DB verwenden, sonst false</returns>
        private bool PruefeImportExportKunde()
        {
            string strSQL =
                "SELECT * FROM T_Vwg_AppExporteImporte WHERE 1 = 2";

            // Same existence test as for the user table. False means the import record goes to the
            // UDV database.
            if (!m_DBParaKunde.SQLAbfrage(strSQL))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "        \t  Import / Export Tabelle nicht in Kunden MDB vorhanden. Die Logeinträge werden in die UDV MDB geschrieben.");
                }
                return false;
            }
            return true;
        }



        /// <summary>
        /// Prüft ob Das Feld PasswortAenderungDatum in der Benutzertabelle vorhanden ist.
        /// </summary>
        /// <returns>True Feld vorhanden, sonst false</returns>
        private bool PruefePasswortaenderungDatumVorhanden()
        {
            string strSQL =
                "SELECT PasswortAenderungDatum FROM T_Vwg_AppBenutzer WHERE 1 = 2";

            // When the customer user table is in use, the field must exist in both the customer
            // and the UDV database, because the else-if also runs after a successful customer
            // check. Without the customer table, only the UDV database is checked.
            if (this.m_fgBenutzerKunde && !m_DBParaKunde.SQLAbfrage(strSQL))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "        \t  Feld PasswortAenderungDatum nicht in Kunden MDB vorhanden!");
                }
                return false;
            }
            else if (!m_DBPara.SQLAbfrage(strSQL))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "        \t  Feld PasswortAenderungDatum nicht in UDV MDB vorhanden!");
                }
                return false;
            }

            strSQL =
                @"SELECT PasswortAenderungDatum FROM UDVBenutzer WHERE 1 = 2";

            // The app-side table must also have the field, so this method needs an open app
            // database connection.
            if (!m_SQLiteDB.SQLAbfrage(strSQL))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "        \t  Feld PasswortAenderungDatum nicht in App DB vorhanden!");
                }
                return false;
            }
            return true;
        }


        /// <summary>
        /// Prüft ob die Datenbank verschlüsselt importiert werden muß.
        /// </summary>
        private bool Verschluesselt()
        {
            // Encryption is the default and stays on unless the app database explicitly says
            // otherwise. The app database connection must already be open.
            this.m_fgVerschluesseln = true;
            // The app database stores the parameter name in encrypted form, so the plain name is
            // encrypted before the lookup. The value read back is decrypted at the comparison
            // below.
            string strParaVerschluesseln = Verschluesseln("UDV Apps > Allgemein > DB verschlüsseln");
            // Single quotes in the encrypted name are doubled so that the name stays one SQL
            // string literal.
            string strSQL =
                @"
                    SELECT
                      ParameterWert
                    FROM
                      UDVParameter
                    WHERE
                      ParameterName = '" + (strParaVerschluesseln ?? "").Replace("'", "''") + "'";

            if (!m_SQLiteDB.SQLAbfrage(strSQL))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Abfrage fehlgeschlagen! SQL:\r\n\r\n" + strSQL + "\r\n");
                }
                return false;
            }

            // A missing row is treated as encrypted and raises a warning, so the file ends up in
            // the Warnung folder and not in Archiv.
            if (!m_SQLiteDB.Reader.HasRows)
            {
                m_SQLiteDB.Reader.Close();
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "        \t  Parameter für Verschlüsselung nicht vorhanden! Verschlüsselung aktiviert.");
                }
                this.m_fgWarnungenAufgetreten = true;
                this.m_fgVerschluesseln = true;
            }
            else
            {
                if (m_SQLiteDB.Reader.Read())
                { 
                    // Only a decrypted value of exactly "0" (after trimming) turns encryption off.
                    // Any other value, including an empty one, keeps it on.
                    if (Entschluesseln(m_SQLiteDB.Reader["ParameterWert"].ToString().Trim()) == "0")
                    {
                        m_fgVerschluesseln = false;
                    }
                    else
                    {
                        m_fgVerschluesseln = true;
                    }
                }
            }
            m_SQLiteDB.Reader.Close();
            return true;
        }

        /// <summary>
        /// Holt den Eingangs- und Ausgangsimportpfad
        /// </summary>
        /// <returns>True (Fehlerfrei) bzw. False (Fehler)</returns>
        private bool HoleImportPfade()
        {
            // Both paths must exist as folders before the import can start. The outbound path is
            // where the Archiv, Warnung and Fehler folders are created.
            string strParameter = "";
            string strEinImportPfad = "";
            string strAusImportPfad = "";

            // Eingangsimportpfad holen
            if (m_fgSYVELIO)
            {
                // With the SYVELIO flag set, the SYVELIO-specific parameter is tried first. The
                // plain parameter is used when that one is missing or blank.
                strParameter = @"UDV Apps > Import > Eingangspfad SYVELIO";
                if (!GibParAllg(strParameter, ref strEinImportPfad, false))
                {
                    strParameter = @"UDV Apps > Import > Eingangspfad";
                    if (!GibParAllg(strParameter, ref strEinImportPfad, false))
                    {
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Import Eingangspfad konnte nicht ermittelt werden! Parameter: " + strParameter);
                        }
                        return false;
                    }
                }
                else if (string.IsNullOrWhiteSpace(strEinImportPfad))
                {
                    strParameter = @"UDV Apps > Import > Eingangspfad";
                    if (!GibParAllg(strParameter, ref strEinImportPfad, false))
                    {
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Import Eingangspfad konnte nicht ermittelt werden! Parameter: " + strParameter);
                        }
                        return false;
                    }
                }
            }
            else
            {
                strParameter = @"UDV Apps > Import > Eingangspfad";
                if (!GibParAllg(strParameter, ref strEinImportPfad, false))
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Import Eingangspfad konnte nicht ermittelt werden! Parameter: " + strParameter);
                    }
                    return false;
                }
            }

            // A configured folder that does not exist is not an error yet. The folder list in
            // T_Vwg_AppVerzeichnisse_Upload is tried next.
            if (!Directory.Exists(strEinImportPfad))
            {
                if (!HoleImportEingangsPfadAusTabelle(ref strEinImportPfad))
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Import Eingangspfad nicht vorhanden!");
                    }
                    return false;
                }
            }
            
            // This check is needed because the table lookup also returns true when the table has
            // no rows or none of its folders exist. In both cases it leaves the path unchanged.
            if (!Directory.Exists(strEinImportPfad))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Import Eingangspfad nicht vorhanden!");
                }
                return false;
            }
            this.m_EingangImportPfad = strEinImportPfad;

            // Ausgangsimportpfad holen
            if (m_fgSYVELIO)
            {
                strParameter = @"UDV Apps > Import > Ausgangspfad SYVELIO";
                if (!GibParAllg(strParameter, ref strAusImportPfad, false))
                {
                    strParameter = @"UDV Apps > Import > Ausgangspfad";
                    if (!GibParAllg(strParameter, ref strAusImportPfad, false))
                    {
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Import Ausgangspfad konnte nicht ermittelt werden! Parameter: " + strParameter);
                        }
                        return false;
                    }
                }
                else if (string.IsNullOrWhiteSpace(strAusImportPfad))
                {
                    strParameter = @"UDV Apps > Import > Ausgangspfad";
                    if (!GibParAllg(strParameter, ref strAusImportPfad, false))
                    {
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Import Ausgangspfad konnte nicht ermittelt werden! Parameter: " + strParameter);
                        }
                        return false;
                    }
                }
            }
            else
            {
                strParameter = @"UDV Apps > Import > Ausgangspfad";
                if (!GibParAllg(strParameter, ref strAusImportPfad, false))
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Import Ausgangspfad konnte nicht ermittelt werden! Parameter: " + strParameter);
                    }
                    return false;
                }
            }

            if (!Directory.Exists(strAusImportPfad))
            {
                if (!HoleImportAusgangsPfadAusTabelle(ref strAusImportPfad))
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Import Ausgangspfad nicht vorhanden!");
                    }
                    return false;
                }
            }

            // This is checked again after the table lookup, because the lookup can succeed without
            // yielding an existing folder.
            if (!Directory.Exists(strAusImportPfad))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Import Ausgangspfad nicht vorhanden!");
                }
                return false;
            }
            this.m_AusgangImportPfad = strAusImportPfad;
            return true;
        }

        /// <summary>
        /// Ermittelt den Import Eingangspfad aus der Tabelle T_Vwg_AppVerzeichnisse_Upload
        /// </summary>
        /// <param name="ImportEingangsPfad">Ref Rückgabewert Pfad</param>
        /// <returns>True Pfad vorhanden, false Pfad nicht vorhanden</returns>
        private bool HoleImportEingangsPfadAusTabelle(ref string ImportEingangsPfad)
        {
            // This returns false only when the query itself fails. No rows, or no existing folder,
            // still returns true and leaves ImportEingangsPfad as it was.
            string sqlUebergabe = string.Format("SELECT Verzeichnis FROM T_Vwg_AppVerzeichnisse_Upload");
            if (m_DBPara.SQLAbfrage(sqlUebergabe))
            {
                if (m_DBPara.Reader.HasRows)
                {
                    while (m_DBPara.Reader.Read())
                    {
                        // Rows are taken in the order the query returns them. The first folder
                        // that exists wins, and the rest are ignored.
                        string strPfad = m_DBPara.Reader["Verzeichnis"].ToString().Trim();
                        if (Directory.Exists(strPfad))
                        {
                            ImportEingangsPfad = strPfad;
                            break;
                        }
                    }
                }
                else
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "      \t  SQL liefert keine Werte:\r\n\r\n" + sqlUebergabe + "\r\n");
                    }
                    return true;
                }
                m_DBPara.Reader.Close();
            }
            else
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "      \t  SQL kann nicht ausgefuehrt werden:\r\n\r\n" + sqlUebergabe + "\r\n");
                }
                return false;
            }
            return true;
        }
        #endregion Methoden
    }
}
