/*
 * Imports document files for the one row selected in the main form's grid and registers them in a
 * document database. Ausfuehren runs a fixed chain of steps: read the per-table configuration and
 * description rules from the parameter database, let the user pick a source folder or Access
 * database, optionally renumber descriptor values in that Access file, collect the files, build
 * INSERT, DELETE and delete-command lines, write them to temp files, then insert the rows and copy
 * the files. Each step returns a bool, and the first false ends the run, closes all connections
 * and opens the log. Steps hand data on through member fields (m_ImportKonfig, m_Tabelle,
 * m_QuellVerzeichnis or m_DBQuelle, m_ImportDateien, m_SQLs), so they only work in the order
 * Ausfuehren calls them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using System.IO;
using System.Text.RegularExpressions;
using syneVo;
using DBFactory = syneVo.DBFactory;
using SYVELIO;

namespace QuataNia
{
    /// <summary>
    /// One instance serves one import run. The constructor opens the connections and fixes the
    /// timestamp used in all output file names. Ausfuehren closes them again on success and on
    /// every failure after the row checks.
    /// </summary>
    public class DokumentenImport
    {
        #region "Membervariablen"

        // Klassenreferenzen  ------------------------------------------------------

        private FormHaupt m_FormHaupt;
        /// <summary>
        /// Log file in the temp folder. Every write checks for null first, so the import steps keep
        /// working without a log.
        /// </summary>
        private Log m_Log;

        // lokale Konstanten und Variablen -----------------------------------------

        private string m_LogDatei;
        /// <summary>
        /// Set by any failing step, and by debug mode at the end. OeffneLog reads it.
        /// </summary>
        private bool m_fgZeigeLog;              // true: LOG wird angezeigt
        /// <summary>
        /// Checked and set in OeffneLog so that Notepad is started at most once per instance.
        /// </summary>
        private bool m_fgLogAngezeigt;          // true: LOG wurde bereits einmal angezeigt
        /// <summary>
        /// Connection built from the main form's provider and connection string. Of the methods
        /// shown, only the parameterless SQLsAusfuehren runs statements on it.
        /// </summary>
        private DBFactory m_DB;
        /// <summary>
        /// Parameter database: source of T_Vwg_DokuImportKonfiguration and
        /// T_Vwg_DokuImportBeschreibungen. Its single Reader is closed after every query so the
        /// next query can use it.
        /// </summary>
        private DB m_DBPara;
        /// <summary>
        /// File path of the parameter database. The parent of its folder is the start folder of
        /// both source dialogs.
        /// </summary>
        private string m_MDBParaPfad;
        /// <summary>
        /// Target database. The generated T_Dokumente INSERTs run here inside one transaction in
        /// DateienImportieren.
        /// </summary>
        private DB m_DBDoku;
        /// <summary>
        /// Folder that receives the copied files under their GUID-prefixed names.
        /// </summary>
        private string m_DokuVwgOrdner;
        /// <summary>
        /// Connection to the user-chosen Access file. It is created only by AccessQuelleVerbinden,
        /// so it stays null in folder mode, and every use outside the Access path is null-checked.
        /// </summary>
        private DB m_DBQuelle;
        /// <summary>
        /// Filled by the main form's TabellenInfoLesen. Bezeichner goes into every label path and
        /// Id into the UDVTabId column.
        /// </summary>
        private TabellenInfo m_Tabelle;
        /// <summary>
        /// Trimmed value of the selected row's Id cell. It is the key for both configuration
        /// queries and starts empty.
        /// </summary>
        private string m_TabellenId;

        /// <summary>
        /// Set only in folder mode by QuellOrdnerWaehlen, and empty until the user confirms the
        /// dialog.
        /// </summary>
        private string m_QuellVerzeichnis;      // Ordner auf dem Datenträger in dessen Unterstruktur sich die zu importierenden Dokumente befinden
        /// <summary>
        /// Set only in Access mode. Its folder is also the base for resolving file paths that do
        /// not exist as stored.
        /// </summary>
        private string m_QuellDatenbank;        // Quelldatenbank mit den Informationen für den Import

        /// <summary>
        /// Created anew by HoleImportKonfig on each successful read. Every later step depends on
        /// it.
        /// </summary>
        private ImportKonfiguration m_ImportKonfig;
        /// <summary>
        /// Rebuilt by DateienErmitteln. The order of its entries is the order of the INSERTs, the
        /// DELETEs, the delete commands and the copies.
        /// </summary>
        private List<ImportDatei> m_ImportDateien;

        /// <summary>
        /// INSERT statements, one per entry of m_ImportDateien, in the same order.
        /// </summary>
        private List<string> m_SQLs;
        /// <summary>
        /// DELETE statements that each remove exactly the row inserted by the matching entry of
        /// m_SQLs.
        /// </summary>
        private List<string> m_DeleteSQLs;
        /// <summary>
        /// Shell del commands for the copied target files, one per import entry.
        /// </summary>
        private List<string> m_LoescheDateien;
        /// <summary>
        /// Created only in Access mode after the query returned rows. While it is null,
        /// SkripteSchreiben writes no missing-files file.
        /// </summary>
        private List<string> m_FehlendeDateien;
        /// <summary>
        /// Zero-padded date and time of construction, for example month 3 becomes "03". It keeps
        /// the five output file names of one run together.
        /// </summary>
        private string m_Zeitpunkt;
        private string m_SQLsSkript;
        private string m_DeleteSQLsSkript;
        private string m_LoescheDateienSkript;
        private string m_FehlendeDateienSkript;
        /// <summary>
        /// The four writers are created and closed inside SkripteSchreiben. They are kept in fields
        /// but not reused after that.
        /// </summary>
        private StreamWriter m_SchreibeSQLs;
        private StreamWriter m_SchreibeDeleteSQLs;
        private StreamWriter m_SchreibeLoescheDateien;
        private StreamWriter m_SchreibeFehlendeDateien;

        // Debug
        private bool m_fgDebug = false;

        #endregion

        #region "Enumeration"

        /// <summary>
        /// Chosen by the "Dateien &gt; Quelle" value: "ORDNER" maps to Ordner and "ACCESS" maps to
        /// Access.
        /// </summary>
        public enum Importquelle
        {
            Ordner = 0,
            Access = 1
        }

        /// <summary>
        /// HoleImportKonfig only ever sets Tabelle or Dateiname. With Spalte, the Access path
        /// leaves the description empty.
        /// </summary>
        public enum Dokumentbeschreibung
        {
            Tabelle = 0,
            Dateiname = 1,
            Spalte = 2
        }

        #endregion

        #region "Structure"

        /// <summary>
        /// One rule. When m_Teilstring occurs in a file name, ignoring case, the file gets
        /// m_Beschreibung.
        /// </summary>
        public class DokuBeschreibung
        {
            public string m_Teilstring;     // gesuchter Teilstring
            public string m_Beschreibung;   // Beschreibung, die dem Dokument zugewiesen werden soll

            public DokuBeschreibung()
            {
            }
        }

        /// <summary>
        /// In-memory form of the Thema/Wert rows for one table. Only HoleImportKonfig fills it, and
        /// only the fields of the 14 recognised Thema values are set.
        /// </summary>
        public class ImportKonfiguration
        {
            /* 
             *  ===============================================================================================
             *  Dateien > Quelle       
             *  Combobox: 
             *  "ORDNER": Die zu importierenden Dateien befinden sich auf dem Datenträger. Beim Programmaufruf muss ein Pfad angegeben werden, in dessen Unterstruktur sich die zu importierenden Dateien befinden.
             *  "ACCESS": Ein Teil der Informationen (Bezeichnerwert, Beschreibung, ...) für den Import sind in einer Access-Datenbank enthalten
             * 
             *  Dateien > Unterordner  
             *  Ja/Nein: Sollen auch Unterordner nach zu importierenden Dateien durchsucht werden?
             * 
             *  Dateien > Typen        
             *  Text:   
             *  Angabe in der Form: *.pdf|*.doc|*.docx|...
             * 
             *  Struktur_Datentypen    
             *  Combobox: 
             *  "NUMBER"       : Die Bezeichnerwerte in der Datei müssen reine Zahlen sein (Bsp.: "250048006014_01.pdf")
             *  "ALPHANUMERIC" : Die Bezeichnerwerte in der Datei können alphanumerisch sein (Bsp.: "2500_xyz_01.pdf")
             * 
             *  ===============================================================================================
             *  Datenbank > SQLs vor Import   
             *  Liste mit SQL-Aktionen, vor dem Import auszuführen <- mit # trennen
             *  
             *  -----------------------------------------------------------------
             *  Deskriptorwert > Quelle
             *  Name der Spalte des zu verwendenden Deskriptors (Quelle)
             *  
             *  -----------------------------------------------------------------
             *  Deskriptorwert > Ziel
             *  Name der Spalte des zu verwendenden Deskriptors (Ziel)
             *  Falls keine Zielspalte gewünscht wird, muss dieser Parameter auf "" gesetzt werden.
             *  
             *  -----------------------------------------------------------------
             *  Dokument > Beschreibung > Quelle
             *  Combobox:
             *  "TABELLE"  : Die Dokumentenbeschreibung wird aus einer Tabelle gelesen, welche die Zuordnung gesuchter Teilstrings zu einer Beschreibung aufweist.
             *  "DATEINAME": Die Dokumentenbeschreibung ist der Dateiname. Dateiendungen werden entfernt. (Bsp.: "250048006014_01.pdf" -> "250048006014_01")
             *  
             *  -----------------------------------------------------------------
             *  Datenbank > Tabelle > Name
             *  Name der zu importierenden Tabelle
             *  
             *  -----------------------------------------------------------------
             *  Datenbank > Spalten > Dateipfad
             *  
             *  -----------------------------------------------------------------
             *  Datenbank > Spalten > Dateiname
             *  
             *  -----------------------------------------------------------------
             *  Datenbank > Spalten > ErstelltAm
             *  
             *  -----------------------------------------------------------------
             *  Datenbank > Spalten > ErfasstAm
             *  
             *  -----------------------------------------------------------------
             *  Datenbank > Spalten > ErfasstVon
             */

            public Importquelle m_ImportQuelle;
            /// <summary>
            /// Only the value "NUMBER", in any casing, switches folder mode to digit extraction.
            /// Any other value makes the full file name the label.
            /// </summary>
            public string m_StrukturDatentypen;
            /// <summary>
            /// Split on '|' and each part used as a search pattern, for example "*.pdf|*.doc" gives
            /// two separate searches.
            /// </summary>
            public string m_Dateitypen;
            /// <summary>
            /// Directly the SearchOption passed to Directory.GetFiles.
            /// </summary>
            public SearchOption m_Unterordner;
            public Dokumentbeschreibung m_Dokumentbeschreibung;
            /// <summary>
            /// Column in the Access table that holds the original label values. It is placed into
            /// SQL text as written.
            /// </summary>
            public string m_DeskriptorQuelle;
            /// <summary>
            /// Column that receives the sequential numbers. When it is blank, no numbering happens
            /// and the source column is read as the label.
            /// </summary>
            public string m_DeskriptorZiel;
            /// <summary>
            /// Table in the Access source that is both read and, when numbering, updated.
            /// </summary>
            public string m_ImportTabelle;
            /// <summary>
            /// Column with the path, or with the folder when m_SpalteDateiname is set.
            /// </summary>
            public string m_SpalteDateipfad;
            /// <summary>
            /// When blank, the path column alone must hold the full file path.
            /// </summary>
            public string m_SpalteDateiname;
            /// <summary>
            /// When blank, the file's creation time is used.
            /// </summary>
            public string m_SpalteErstelltAm;
            /// <summary>
            /// When blank, the time of import is used.
            /// </summary>
            public string m_SpalteErfasstAm;
            /// <summary>
            /// When blank, the ErfasstVon value stays empty.
            /// </summary>
            public string m_SpalteErfasstVon;

            public List<string> m_SQLsVorImport;                // Liste mit SQL-Aktionen (<- mit # trennen) vor dem Import auszuführen
            /// <summary>
            /// Stays null unless the description source is Tabelle. In that mode the list holds the
            /// rules in Id order.
            /// </summary>
            public List<DokuBeschreibung> m_Beschreibungen;

            /// <summary>
            /// Leaves every field at its default. The lists are created by the reading methods.
            /// </summary>
            public ImportKonfiguration()
            {
            }
        }

        /// <summary>
        /// Everything needed for one document: where it comes from, its unique target, its label
        /// path and the values for the INSERT.
        /// </summary>
        public class ImportDatei
        {
            /// <summary>
            /// Existing full path of the source file.
            /// </summary>
            public string m_QuellPfad;
            /// <summary>
            /// m_DokuVwgOrdner joined with m_Dateiname.
            /// </summary>
            public string m_ZielPfad;
            /// <summary>
            /// GUID plus underscore plus original name. This is the name stored in T_Dokumente.
            /// </summary>
            public string m_Dateiname;
            /// <summary>
            /// Form "[Bezeichner: value]", also used by the DELETE to find the row again.
            /// </summary>
            public string m_BezeichnerPfad;
            public string m_Beschreibung;
            public DateTime m_ErstelltAm;
            public DateTime m_ErfasstAm;
            public string m_ErfasstVon;

            /// <summary>
            /// m_ErfasstVon is not set here and starts as null. SqlText turns null into an empty
            /// string, so an INSERT can still be built from it.
            /// </summary>
            public ImportDatei()
            {
                m_QuellPfad = "";
                m_ZielPfad = "";
                m_Dateiname = "";
                m_BezeichnerPfad = "";
                m_Beschreibung = "";
                // MinValue marks a date that was never filled. Both collecting methods overwrite
                // both dates.
                m_ErstelltAm = DateTime.MinValue;
                m_ErfasstAm = DateTime.MinValue;
            }
        }

        /// <summary>
        /// Maps one distinct original label value to its new sequential number as text.
        /// </summary>
        public class Deskriptor
        {
            public string m_WertAlt;
            public string m_WertNeu;

            public Deskriptor()
            {
            }
        }

        #endregion

        #region "Konstruktor"

        /*
         **  =============================================================================================================
         */

        public DokumentenImport(FormHaupt FormHauptEin)
        {
            // Built from DateTime.Now, which is read once per part, so all output files of this
            // instance share one stamp.
            m_Zeitpunkt = String.Format("{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
            // All output files go to the user's temp folder, so they survive the run and can be
            // reviewed afterwards.
            m_LogDatei = Path.Combine(System.IO.Path.GetTempPath(), String.Format("DokuImport_LOG_{0}.log", m_Zeitpunkt));
            // Receives the INSERT statements, each ending with ';'.
            m_SQLsSkript = Path.Combine(System.IO.Path.GetTempPath(), String.Format("DokuImport_SKRIPT_{0}.log", m_Zeitpunkt));
            // Receives the matching DELETE statements, so an import can be undone by hand.
            m_DeleteSQLsSkript = Path.Combine(System.IO.Path.GetTempPath(), String.Format("DokuImport_DELETE_SKRIPT_{0}.log", m_Zeitpunkt));
            // Receives del commands for the copied files.
            m_LoescheDateienSkript = Path.Combine(System.IO.Path.GetTempPath(), String.Format("DokuImport_LOESCHEN_SKRIPT_{0}.log", m_Zeitpunkt));
            // Receives source paths from the Access table whose files could not be found.
            m_FehlendeDateienSkript = Path.Combine(System.IO.Path.GetTempPath(), String.Format("DokuImport_FEHLENDE_DATEIEN_{0}.log", m_Zeitpunkt));
            // KOMPLETT is the level passed to the Log class, and every step writes into this one
            // file.
            m_Log = new Log(m_LogDatei, Log.Stufe.KOMPLETT);
            m_fgZeigeLog = false;
            m_fgLogAngezeigt = false;

            m_FormHaupt = FormHauptEin;

            // Own connection, opened with the main form's provider and connection string instead
            // of sharing its object.
            m_DB = new DBFactory();
            m_DB.VerbindungsString = m_FormHaupt.m_DB.VerbindungsString;
            m_DB.Provider = m_FormHaupt.m_DB.Provider;
            m_DB.Verbinden(m_DB.Provider, m_DB.VerbindungsString);

            // Separate connection to the parameter database. It is closed again by
            // VerbindungenSchliessen without touching the main form's connection.
            m_DBPara = new DB();
            m_DBPara.VerbindungsString = m_FormHaupt.m_DBPara.VerbindungsString;
            m_DBPara.Verbinden(m_DBPara.VerbindungsString);
            m_MDBParaPfad = m_FormHaupt.m_MDBParaPfad;

            // Separate connection to the document database, used for the inserts in
            // DateienImportieren.
            m_DBDoku = new DB();
            m_DBDoku.VerbindungsString = m_FormHaupt.m_DBDoku.VerbindungsString;
            m_DBDoku.Verbinden(m_DBDoku.VerbindungsString);
            m_DokuVwgOrdner = m_FormHaupt.m_DokuVwgOrdner;

            // Ausfuehren fills this from the grid selection before any query uses it.
            m_TabellenId = "";
        }

        #endregion

        #region "Methoden"

        /// <summary>
        /// Returns false for a missing or ambiguous selection, a missing Id column, or any failing
        /// step. Outside write mode it only shows a message and returns true. A message box reports
        /// success only when the log is not opened.
        /// </summary>
        public bool Ausfuehren()
        {
            // nur im Schreibenmodus
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben) { MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!"); return true; }

            // nur einen Datensatz ausgewählt?
            DataGridViewSelectedRowCollection ColSelektionszeilen = m_FormHaupt.m_DataGrid.SelectedRows;
            // Exactly one row must be selected, because the import is bound to that single table
            // Id.
            if (ColSelektionszeilen.Count != 1)
            {
                MeldungsFenster.Zeigen($"Bitte wählen Sie genau einen Datensatz!");
                return false;
            }

            // Tabellen Id holen
            int index = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Id", true);
            // SpaltenIndex returns -1 when the grid has no "Id" column, and then nothing has been
            // opened or logged yet.
            if (index == -1)
            {
                MeldungsFenster.Zeigen($"kann Spalte 'Id' nicht finden!");
                return false;
            }

            // The Id cell is converted to text and trimmed. From here on it is the key for all
            // configuration lookups.
            m_TabellenId = ColSelektionszeilen[0].Cells[index].Value.ToString().Trim();

            // ---------------------------------------------------------------------------------------------------------
            // Log anfang
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FreieMeldung, $"  ------\t--------------------");
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FreieMeldung, $"  START:\t- DOKUMENTENIMPORT -");
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FreieMeldung, $"        \t  Tabellen Id: {m_TabellenId}");

            // ---------------------------------------------------------------------------------------------------------
            // Tabelle initialisieren
            m_Tabelle = new TabellenInfo();
            // Passes m_Tabelle by ref so the main form can fill or replace it. Bezeichner and Id
            // are needed later when the label paths and INSERTs are built.
            m_FormHaupt.TabellenInfoLesen(m_TabellenId, ref m_Tabelle);

            // ---------------------------------------------------------------------------------------------------------
            // Konfiguration holen
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FreieMeldung, $"  START:\t- HOLE IMPORT KONFIG -");
            // Every step follows the same failure pattern: force the log to open, close the
            // connections and the log, show the log, and return false without running any later
            // step.
            if (!HoleImportKonfig())
            {
                m_fgZeigeLog = true;
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FreieMeldung, $"  ENDE: \t- HOLE IMPORT KONFIG -");

            // ---------------------------------------------------------------------------------------------------------
            // Konfiguration für Dokuzuordnung holen
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FreieMeldung, $"  START:\t- HOLE IMPORT BESCHREIBUNGEN -");
            // Must run after HoleImportKonfig because it reads the description source from
            // m_ImportKonfig.
            if (!HoleImportBeschreibungen())
            {
                m_fgZeigeLog = true;
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FreieMeldung, $"  ENDE: \t- HOLE IMPORT BESCHREIBUNGEN -");

            // ---------------------------------------------------------------------------------------------------------
            // Datei oder Datenbank als Importquelle wählen
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FreieMeldung, $"  START:\t- QUELLE WAEHLEN -");
            // Opens a dialog. In Access mode it also connects m_DBQuelle, which the next two steps
            // need.
            if (!QuelleWaehlen())
            {
                m_fgZeigeLog = true;
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FreieMeldung, $"  ENDE: \t- QUELLE WAEHLEN -");
            // ---------------------------------------------------------------------------------------------------------
            // Deskriptorwert für Zielspalte erzeugen
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FreieMeldung, $"  START:\t- DESKRIPTORWERT ERZEUGEN -");
            // Runs before the files are collected so that DateienAusAccessErmittlen reads the
            // numbers just written into the target column.
            if (!DeskriptorWertErzeugen())
            {
                m_fgZeigeLog = true;
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FreieMeldung, $"  ENDE: \t- DESKRIPTORWERT ERZEUGEN -");

            // ---------------------------------------------------------------------------------------------------------
            // Dateipfade für den Import zusammenstellen
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FreieMeldung, $"  START:\t- DATEIEN ERMITTLEN -");
            // Fills m_ImportDateien. An empty result counts as success and leads to an import of
            // nothing.
            if (!DateienErmitteln())
            {
                m_fgZeigeLog = true;
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FreieMeldung, $"  ENDE: \t- DATEIEN ERMITTLEN -");

            // ---------------------------------------------------------------------------------------------------------
            // SQLs zum Import der Dateien erstellen
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FreieMeldung, $"  START:\t- SQLS ERSTELLEN -");
            // Only turns m_ImportDateien into text. Nothing is executed yet.
            if (!SQLsErstellen())
            {
                m_fgZeigeLog = true;
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FreieMeldung, $"  ENDE: \t- SQLS ERSTELLEN -");

            // Skirpte schreiben
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FreieMeldung, $"  START:\t- SKRIPTE SCHREIBEN -");
            // The files are written before any database change, so the DELETE and del lists exist
            // even when the import later fails.
            if (!SkripteSchreiben())
            {
                m_fgZeigeLog = true;
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FreieMeldung, $"  ENDE: \t- SKRIPTE SCHREIBEN -");

            // ---------------------------------------------------------------------------------------------------------
            // Datenbank und Dateien importieren
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FreieMeldung, $"  START:\t- DATEIEN IMPORTIEREN -");
            // The only step that changes the document database and the target folder.
            if (!DateienImportieren())
            {
                m_fgZeigeLog = true;
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FreieMeldung, $"  ENDE: \t- DATEIEN IMPORTIEREN -");

            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FreieMeldung, $"  ENDE: \t- DOKUMENTENIMPORT -");
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FreieMeldung, $"  ------\t--------------------");

            // ---------------------------------------------------------------------------------------------------------
            // Abschluss, alles geschlossen

            // Log anzeigen?
            if (m_fgDebug) m_fgZeigeLog = true;

            // Closes the log before OeffneLog, so the file is complete when Notepad opens it.
            VerbindungenSchliessen();
            OeffneLog();

            // Without the log, this message is the only sign of success.
            if (!m_fgZeigeLog) MeldungsFenster.Zeigen("Dokumentenimport durchgeführt.");

            return true;
        }

        /// <summary>
        /// Reads every Thema/Wert row of the table. A later row with the same Thema overwrites the
        /// earlier value, except "SQLs vor Import", whose pieces accumulate. Unknown Thema values
        /// are ignored, and names match only exactly after trimming. Returns false when the query
        /// fails, when there are no rows, or when any of the 14 parameters is missing or, for the
        /// two enumerated ones, has an unknown value. It logs first a summary warning and then one
        /// warning per missing parameter.
        /// </summary>
        private bool HoleImportKonfig()
        {
            // SqlText doubles single quotes, so an Id containing ' stays inside the string
            // literal.
            string sql = String.Format("SELECT Thema, Wert FROM T_Vwg_DokuImportKonfiguration WHERE TabellenId = '{0}'", SqlText(m_TabellenId));

            if (!m_DBPara.SQLAbfrage(sql))
            {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"      \t  SQL fehlgeschlagen:\r\n\r\n{sql}\r\n");
                // Closes the shared reader on every exit so the next SQLAbfrage on m_DBPara starts
                // from a closed reader.
                if (m_DBPara.Reader != null) if (!m_DBPara.Reader.IsClosed) m_DBPara.Reader.Close();
                return false;
            }

            // No rows means the table has no import configuration, which is a hard stop.
            if (!m_DBPara.Reader.HasRows)
            {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"      \t  Konfiguration für Tabelle '{m_TabellenId}' nicht vorhanden!");
                if (m_DBPara.Reader != null) if (!m_DBPara.Reader.IsClosed) m_DBPara.Reader.Close();
                return false;
            }

            m_ImportKonfig = new ImportKonfiguration();

            // Created before the loop, so the list exists, possibly empty, even when the value is
            // blank.
            m_ImportKonfig.m_SQLsVorImport = new List<string>();

            // -----------------------------------------------------------------
            // Dateien > Quelle
            bool fgVorhanden_ImportQuelle = false;
            // -----------------------------------------------------------------
            // Dateien > Unterordner
            bool fgVorhanden_ImportUnterordner = false;
            // -----------------------------------------------------------------
            // Dateien > Typen
            bool fgVorhanden_ImportTypen = false;
            // -----------------------------------------------------------------
            // Struktur > Datentypen      
            bool fgVorhanden_StrukturDatentypen = false;
            // -----------------------------------------------------------------
            // Datenbank > SQLs vor Import   
            bool fgVorhanden_SQLsVorImport = false;
            // -----------------------------------------------------------------
            // Deskriptorwert > Quelle
            bool fgVorhanden_DeskriptorQuelle = false;
            // -----------------------------------------------------------------
            // Deskriptorwert > Ziel
            bool fgVorhanden_DeskriptorZiel = false;
            // -----------------------------------------------------------------
            // Dokument > Beschreibung > Quelle
            bool fgVorhanden_DokumentbeschreibungQuelle = false;
            // -----------------------------------------------------------------
            // Datenbank > Tabelle > Name
            bool fgVorhanden_ImportTabelle = false;
            // -----------------------------------------------------------------
            // Datenbank > Spalten > Dateipfad
            bool fgVorhanden_SpalteDateipfad = false;
            // -----------------------------------------------------------------
            // Datenbank > Spalten > Dateiname
            bool fgVorhanden_SpalteDateiname = false;
            // -----------------------------------------------------------------
            // Datenbank > Spalten > ErstelltAm
            bool fgVorhanden_SpalteErstelltAm = false;
            // -----------------------------------------------------------------
            // Datenbank > Spalten > ErfasstAm
            bool fgVorhanden_SpalteErfasstAm = false;
            // -----------------------------------------------------------------
            // Datenbank > Spalten > ErfasstVon
            bool fgVorhanden_SpalteErfasstVon = false;

            while (m_DBPara.Reader.Read())
            {
                string Parameter = m_DBPara.Reader["Thema"].ToString().Trim();
                string Wert = m_DBPara.Reader["Wert"].ToString().Trim();

                // The flag reflects the last "Dateien > Quelle" row only. An unknown value clears
                // it even if an earlier row was valid.
                if (Parameter == "Dateien > Quelle")
                {
                    fgVorhanden_ImportQuelle = true;

                    if (Wert == "ORDNER") { m_ImportKonfig.m_ImportQuelle = Importquelle.Ordner; }
                    if (Wert == "ACCESS") { m_ImportKonfig.m_ImportQuelle = Importquelle.Access; }
                    if (Wert != "ORDNER" && Wert != "ACCESS") fgVorhanden_ImportQuelle = false;
                }

                if (Parameter == "Dateien > Unterordner")
                {
                    // Only the exact strings "1", "TRUE" and "JA" enable subfolders, so "true" or
                    // "ja" mean top folder only. Any value still counts as present.
                    if (Wert == "1" || Wert == "TRUE" || Wert == "JA") { m_ImportKonfig.m_Unterordner = SearchOption.AllDirectories; }
                    else { m_ImportKonfig.m_Unterordner = SearchOption.TopDirectoryOnly; }

                    fgVorhanden_ImportUnterordner = true;
                }

                if (Parameter == "Dateien > Typen")
                {
                    m_ImportKonfig.m_Dateitypen = Wert;
                    fgVorhanden_ImportTypen = true;
                }

                if (Parameter == "Struktur > Datentypen")
                {
                    m_ImportKonfig.m_StrukturDatentypen = Wert;
                    fgVorhanden_StrukturDatentypen = true;
                }

                if (Parameter == "Datenbank > SQLs vor Import")
                {
                    if (!string.IsNullOrWhiteSpace(Wert))
                    {
                        // Splits on '#' and keeps empty pieces and spaces, for example "A#B#"
                        // gives "A", "B" and "".
                        string[] sqlsVorImport = Wert.Split('#');
                        foreach (string sqlVorImport in sqlsVorImport)
                        {
                            m_ImportKonfig.m_SQLsVorImport.Add(sqlVorImport);
                        }
                    }

                    // Counts as present even when blank, so an empty value satisfies the
                    // completeness check.
                    fgVorhanden_SQLsVorImport = true;
                }

                if (Parameter == "Deskriptorwert > Quelle")
                {
                    m_ImportKonfig.m_DeskriptorQuelle = Wert;
                    fgVorhanden_DeskriptorQuelle = true;
                }

                if (Parameter == "Deskriptorwert > Ziel")
                {
                    // Stored even when empty. An empty target column is allowed and turns
                    // numbering off.
                    m_ImportKonfig.m_DeskriptorZiel = Wert;
                    fgVorhanden_DeskriptorZiel = true;
                }

                if (Parameter == "Dokument > Beschreibung > Quelle")
                {
                    fgVorhanden_DokumentbeschreibungQuelle = true;
                    // Values are case-sensitive: "Tabelle" in lower case would clear the flag and
                    // fail the whole configuration.
                    if (Wert == "TABELLE") { m_ImportKonfig.m_Dokumentbeschreibung = Dokumentbeschreibung.Tabelle; }
                    if (Wert == "DATEINAME") { m_ImportKonfig.m_Dokumentbeschreibung = Dokumentbeschreibung.Dateiname; }
                    if (Wert != "TABELLE" && Wert != "DATEINAME") fgVorhanden_DokumentbeschreibungQuelle = false;
                }

                if (Parameter == "Datenbank > Tabelle > Name")
                {
                    m_ImportKonfig.m_ImportTabelle = Wert;
                    fgVorhanden_ImportTabelle = true;
                }

                if (Parameter == "Datenbank > Spalten > Dateipfad")
                {
                    m_ImportKonfig.m_SpalteDateipfad = Wert;
                    fgVorhanden_SpalteDateipfad = true;
                }

                if (Parameter == "Datenbank > Spalten > Dateiname")
                {
                    m_ImportKonfig.m_SpalteDateiname = Wert;
                    fgVorhanden_SpalteDateiname = true;
                }

                if (Parameter == "Datenbank > Spalten > ErstelltAm")
                {
                    m_ImportKonfig.m_SpalteErstelltAm = Wert;
                    fgVorhanden_SpalteErstelltAm = true;
                }

                if (Parameter == "Datenbank > Spalten > ErfasstAm")
                {
                    m_ImportKonfig.m_SpalteErfasstAm = Wert;
                    fgVorhanden_SpalteErfasstAm = true;
                }

                if (Parameter == "Datenbank > Spalten > ErfasstVon")
                {
                    m_ImportKonfig.m_SpalteErfasstVon = Wert;
                    fgVorhanden_SpalteErfasstVon = true;
                }
            }

            // Reader closed before the checks, since the checks only use local flags.
            if (m_DBPara.Reader != null) if (!m_DBPara.Reader.IsClosed) m_DBPara.Reader.Close();

            // Prüfung der Vollständigkeit
            if (!fgVorhanden_StrukturDatentypen || !fgVorhanden_ImportUnterordner || !fgVorhanden_ImportTypen || !fgVorhanden_ImportQuelle
                || !fgVorhanden_SQLsVorImport || !fgVorhanden_DeskriptorQuelle || !fgVorhanden_DeskriptorZiel
                || !fgVorhanden_DokumentbeschreibungQuelle || !fgVorhanden_ImportTabelle || !fgVorhanden_SpalteDateipfad
                || !fgVorhanden_SpalteDateiname || !fgVorhanden_SpalteErstelltAm || !fgVorhanden_SpalteErfasstAm
                || !fgVorhanden_SpalteErfasstVon)
            {
                // Summary warning. The lines below name each missing or wrongly configured
                // parameter individually.
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"      \t  Konfiguration für Tabelle '{m_TabellenId}' unvollständig!");
            }

            if (!fgVorhanden_ImportQuelle) { if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"      \t  Parameter 'Dateien > Quelle' ist nicht vorhanden oder falsch konfiguriert!"); }
            if (!fgVorhanden_ImportUnterordner) { if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"      \t  Parameter 'Dateien > Unterordner' konnte nicht gefunden werden!"); }
            if (!fgVorhanden_ImportTypen) { if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"      \t  Parameter 'Dateien > Typen' konnte nicht gefunden werden!"); }
            if (!fgVorhanden_StrukturDatentypen) { if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"      \t  Parameter 'Struktur > Datentypen' konnte nicht gefunden werden!"); }
            if (!fgVorhanden_SQLsVorImport) { if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"      \t  Parameter 'Datenbank > SQLs vor Import' konnte nicht gefunden werden!"); }
            if (!fgVorhanden_DeskriptorQuelle) { if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"      \t  Parameter 'Deskriptorwert > Quelle' konnte nicht gefunden werden!"); }
            if (!fgVorhanden_DeskriptorZiel) { if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"      \t  Parameter 'Deskriptorwert > Ziel' konnte nicht gefunden werden!"); }
            if (!fgVorhanden_DokumentbeschreibungQuelle) { if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"      \t  Parameter 'Dokument > Beschreibung > Quelle' ist nicht vorhanden oder falsch konfiguriert!"); }
            if (!fgVorhanden_ImportTabelle) { if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"      \t  Parameter 'Datenbank > Tabelle > Name' konnte nicht gefunden werden!"); }
            if (!fgVorhanden_SpalteDateipfad) { if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"      \t  Parameter 'Datenbank > Spalten > Dateipfad' konnte nicht gefunden werden!"); }
            if (!fgVorhanden_SpalteDateiname) { if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"      \t  Parameter 'Datenbank > Spalten > Dateiname' konnte nicht gefunden werden!"); }
            if (!fgVorhanden_SpalteErstelltAm) { if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"      \t  Parameter 'Datenbank > Spalten > ErstelltAm' konnte nicht gefunden werden!"); }
            if (!fgVorhanden_SpalteErfasstAm) { if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"      \t  Parameter 'Datenbank > Spalten > ErfasstAm' konnte nicht gefunden werden!"); }
            if (!fgVorhanden_SpalteErfasstVon) { if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"      \t  Parameter 'Datenbank > Spalten > ErfasstVon' konnte nicht gefunden werden!"); }

            // Repeats the same 14-flag test as the summary warning. Here it decides the result.
            if (!fgVorhanden_StrukturDatentypen || !fgVorhanden_ImportUnterordner || !fgVorhanden_ImportTypen || !fgVorhanden_ImportQuelle
                || !fgVorhanden_SQLsVorImport || !fgVorhanden_DeskriptorQuelle || !fgVorhanden_DeskriptorZiel
                || !fgVorhanden_DokumentbeschreibungQuelle || !fgVorhanden_ImportTabelle || !fgVorhanden_SpalteDateipfad
                || !fgVorhanden_SpalteDateiname || !fgVorhanden_SpalteErstelltAm || !fgVorhanden_SpalteErfasstAm
                || !fgVorhanden_SpalteErfasstVon)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads the substring rules only when the description source is Tabelle. In Dateiname mode
        /// it returns true at once and leaves m_Beschreibungen null. No rules is not an error: it
        /// logs an information entry and returns true, and every file then gets an empty
        /// description.
        /// </summary>
        private bool HoleImportBeschreibungen()
        {
            if (m_ImportKonfig.m_Dokumentbeschreibung == Dokumentbeschreibung.Tabelle)
            {
                // ORDER BY Id sets rule priority, because the first matching rule in this order
                // wins.
                string sql = String.Format("SELECT Teilstring, Beschreibung FROM T_Vwg_DokuImportBeschreibungen WHERE TabellenId = '{0}' ORDER BY Id", SqlText(m_TabellenId));

                if (!m_DBPara.SQLAbfrage(sql))
                {
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"      \t  SQL fehlgeschlagen:\r\n\r\n{sql}\r\n");
                    if (m_DBPara.Reader != null) if (!m_DBPara.Reader.IsClosed) m_DBPara.Reader.Close();
                    return false;
                }

                // Created before the row check, so the foreach in the collecting methods finds an
                // empty list instead of null.
                m_ImportKonfig.m_Beschreibungen = new List<DokuBeschreibung>();

                if (!m_DBPara.Reader.HasRows)
                {
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, $"        \t  SQL liefert keine Werte:\r\n\r\n{sql}\r\n");
                    if (m_DBPara.Reader != null) if (!m_DBPara.Reader.IsClosed) m_DBPara.Reader.Close();
                    return true;
                }


                while (m_DBPara.Reader.Read())
                {
                    DokuBeschreibung beschreibung = new DokuBeschreibung();

                    // Both values are trimmed. An empty Teilstring would match every file name,
                    // because Contains("") is true.
                    beschreibung.m_Teilstring = m_DBPara.Reader["Teilstring"].ToString().Trim();
                    beschreibung.m_Beschreibung = m_DBPara.Reader["Beschreibung"].ToString().Trim();

                    m_ImportKonfig.m_Beschreibungen.Add(beschreibung);
                }

                if (m_DBPara.Reader != null) if (!m_DBPara.Reader.IsClosed) m_DBPara.Reader.Close();
            }

            return true;

        }

        /// <summary>
        /// Dispatches on the configured source. Only the folder or Access branch can succeed.
        /// </summary>
        private bool QuelleWaehlen()
        {
            if (m_ImportKonfig.m_ImportQuelle == Importquelle.Ordner)
            {
                if (!QuellOrdnerWaehlen()) { return false; }
            }
            else if (m_ImportKonfig.m_ImportQuelle == Importquelle.Access)
            {
                if (!QuellDatenbankWaehlen()) { return false; }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Lets the user choose the root folder for the file search. The start folder is the parent
        /// of the folder holding the parameter database, for example C:\A\B\para.mdb starts at
        /// C:\A.
        /// </summary>
        private bool QuellOrdnerWaehlen()
        {
            m_QuellVerzeichnis = "";

            // Start-Pfad
            FileInfo fileinfo = new FileInfo(m_MDBParaPfad);
            string startpfad = fileinfo.Directory.Parent.FullName;

            FolderBrowserDialog quellenOrdnerAuswahlDialog = new FolderBrowserDialog();
            quellenOrdnerAuswahlDialog.Description = "Wählen Sie auf dem Datenträger den Ordner in dessen Unterstruktur sich die zu importierenden Dokumente befinden";
            quellenOrdnerAuswahlDialog.SelectedPath = startpfad;


            DialogResult ergebnis = quellenOrdnerAuswahlDialog.ShowDialog();

            // A dialog result other than OK, Cancel or Abort leaves the path empty.
            // Directory.Exists("") is false, so that case fails below with a logged message.
            if (ergebnis == DialogResult.OK)
            {
                m_QuellVerzeichnis = quellenOrdnerAuswahlDialog.SelectedPath;
            }
            else if (ergebnis == DialogResult.Cancel || ergebnis == DialogResult.Abort)
            {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"      \t  Abbruch durch Benutzer!");
                return false;
            }

            // Checked again after the dialog, so a folder removed in the meantime still stops the
            // import.
            if (!Directory.Exists(m_QuellVerzeichnis))
            {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"      \t  Verzeichnis existiert nicht:\r\n\r\n{m_QuellVerzeichnis}\r\n");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Lets the user pick a .mdb file and connects to it as m_DBQuelle. Any result other than
        /// OK counts as cancelled.
        /// </summary>
        private bool QuellDatenbankWaehlen()
        {
            m_QuellDatenbank = "";

            // Start-Pfad
            FileInfo fileinfo = new FileInfo(m_MDBParaPfad);
            string startpfad = fileinfo.Directory.Parent.FullName;

            OpenFileDialog quellDatenbankAuswahlDialog = new OpenFileDialog();
            quellDatenbankAuswahlDialog.InitialDirectory = startpfad;
            // CheckFileExists already prevents unknown names in the dialog. The File.Exists check
            // below covers the time after the dialog closes.
            quellDatenbankAuswahlDialog.CheckFileExists = true;
            quellDatenbankAuswahlDialog.Multiselect = false;
            quellDatenbankAuswahlDialog.Title = "Wählen Sie die Access-Datenbank mit den Importinformationen";
            quellDatenbankAuswahlDialog.Filter = "(*.mdb)|*.mdb";

            if (quellDatenbankAuswahlDialog.ShowDialog() == DialogResult.OK)
            {
                m_QuellDatenbank = quellDatenbankAuswahlDialog.FileName;
            }
            else
            {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"      \t  Abbruch durch Benutzer!");
                return false;
            }

            if (!File.Exists(m_QuellDatenbank))
            {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"      \t  Datei existiert nicht:\r\n\r\n{m_QuellDatenbank}\r\n");
                return false;
            }

            // The connection opened here is used by the descriptor numbering and by the file
            // query.
            if (!AccessQuelleVerbinden(m_QuellDatenbank))
            {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"      \t  Verbindung zu Access-Datenbank fehlgeschlagen! Pfad: {m_QuellDatenbank}");
                return false;
            }

            return true;
        }

        private bool SQLsVorImportAusfuehren()
        {
            int countSQLs = m_ImportKonfig.m_SQLsVorImport.Count;

            return true;
        }

        /// <summary>
        /// Without a target column it does nothing and returns true. With a target column, only the
        /// Access source is handled: numbering reads the distinct source values and then writes
        /// numbers back. In folder mode a target column makes this step return false without a log
        /// entry of its own.
        /// </summary>
        private bool DeskriptorWertErzeugen()
        {
            // Falls eine Zielspalte angegeben ist muss ein Deskriptorwert erzeugt werden, welcher für jeden Bezeichnerwert eindeutig ist.
            if (!string.IsNullOrWhiteSpace(m_ImportKonfig.m_DeskriptorZiel))
            {
                if (m_ImportKonfig.m_ImportQuelle == Importquelle.Access)
                {
                    // benötigte Deskriptorwerte aus der Zieltabelle holen
                    List<Deskriptor> Deskriptoren = new List<Deskriptor>();
                    if (!HoleDeskriptoren(ref Deskriptoren)) return false;
                    if (!SchreibeDeskriptoren(ref Deskriptoren)) return false;
                }
                else
                {
                    return false;
                }
            }


            return true;
        }

        /// <summary>
        /// Numbers the distinct source values from 1 in ORDER BY order. For example "A3", "B7" and
        /// "C1" become 1, 2 and 3. The column and table names come from the configuration. With no
        /// rows, it returns true and leaves the list empty.
        /// </summary>
        private bool HoleDeskriptoren(ref List<Deskriptor> Deskriptoren)
        {
            int wertNeu = 0;
            string sql = String.Format("SELECT DISTINCT {0} FROM {1} ORDER BY 1", m_ImportKonfig.m_DeskriptorQuelle, m_ImportKonfig.m_ImportTabelle);

            if (!m_DBQuelle.SQLAbfrage(sql))
            {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"      \t  SQL fehlgeschlagen:\r\n\r\n{sql}\r\n");
                if (m_DBQuelle.Reader != null) if (!m_DBQuelle.Reader.IsClosed) m_DBQuelle.Reader.Close();
                return false;
            }

            if (!m_DBQuelle.Reader.HasRows)
            {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, $"        \t  SQL liefert keine Werte:\r\n\r\n{sql}\r\n");
                if (m_DBQuelle.Reader != null) if (!m_DBQuelle.Reader.IsClosed) m_DBQuelle.Reader.Close();
                return true;
            }

            while (m_DBQuelle.Reader.Read())
            {
                wertNeu++;
                Deskriptor deskriptor = new Deskriptor();
                // Reads by the configured column name, so the configured name must also be the
                // result column name of the SELECT.
                deskriptor.m_WertAlt = m_DBQuelle.Reader[String.Format("{0}", m_ImportKonfig.m_DeskriptorQuelle)].ToString().Trim();
                deskriptor.m_WertNeu = wertNeu.ToString();
                Deskriptoren.Add(deskriptor);
            }

            if (m_DBQuelle.Reader != null) if (!m_DBQuelle.Reader.IsClosed) m_DBQuelle.Reader.Close();

            return true;
        }

        /// <summary>
        /// Writes each new number into the target column for all rows that have the old value, all
        /// in one transaction on the Access file. The first failed UPDATE rolls back every earlier
        /// one. An empty list starts and ends a transaction that changes nothing.
        /// </summary>
        private bool SchreibeDeskriptoren(ref List<Deskriptor> Deskriptoren)
        {
            // Transaktion beginnen
            m_DBQuelle.TransaktionBeginnen();

            foreach (Deskriptor deskriptor in Deskriptoren)
            {
                // Both values pass through SqlText. The table and column names are inserted as
                // configured.
                string sql = String.Format("UPDATE {0} SET {1} = '{2}' WHERE {3} = '{4}'", m_ImportKonfig.m_ImportTabelle, m_ImportKonfig.m_DeskriptorZiel, SqlText(deskriptor.m_WertNeu), m_ImportKonfig.m_DeskriptorQuelle, SqlText(deskriptor.m_WertAlt));

                if (!m_DBQuelle.SQLAktion(sql))
                {
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"      \t  SQL fehlgeschlagen:\r\n\r\n{sql}\r\n");
                    m_DBQuelle.TransaktionAbbrechen();
                    return false;
                }
            }

            m_DBQuelle.TransaktionBeenden();

            return true;
        }

        /// <summary>
        /// Starts with a fresh list so a repeated run does not keep earlier entries. It then
        /// dispatches on the source type like QuelleWaehlen.
        /// </summary>
        private bool DateienErmitteln()
        {
            // Deklaration und reservieren der Liste für die zu importierenen Dateien
            m_ImportDateien = new List<ImportDatei>();

            if (m_ImportKonfig.m_ImportQuelle == Importquelle.Ordner)
            {
                if (!DateienAusOrdnerErmitteln()) return false;
            }
            else if (m_ImportKonfig.m_ImportQuelle == Importquelle.Access)
            {
                if (!DateienAusAccessErmittlen()) return false;
            }
            else
            {
                return false;
            }


            return true;
        }

        /// <summary>
        /// Searches once per configured pattern and sorts the combined list, so the import order
        /// does not depend on the pattern order. A file matched by two patterns appears twice and
        /// gets two entries with different GUIDs. For each file it derives the label value, label
        /// path, target name and description. Any exception in the search or loop is logged and
        /// returns false.
        /// </summary>
        private bool DateienAusOrdnerErmitteln()
        {
            List<string> quellDateiListe = new List<string>();

            try
            {
                // Dateien unter allen angegebenen Dateiendungen ermitteln
                string[] dateiEndungen = m_ImportKonfig.m_Dateitypen.Split('|');

                // Datei_Endungen einzeln durchgehen und die in an die Gesamtliste anhängen
                foreach (string endung in dateiEndungen)
                {
                    // GetFiles throws for an invalid folder or pattern. The catch below turns that
                    // into a logged failure.
                    quellDateiListe.AddRange(Directory.GetFiles(m_QuellVerzeichnis, endung, m_ImportKonfig.m_Unterordner));
                }

                quellDateiListe.Sort();

                foreach (string quellDateiString in quellDateiListe)
                {
                    FileInfo quellDateiInfo = new FileInfo(quellDateiString);
                    string bezeichnerWert = "";

                    // In NUMBER mode the label value is the first run of digits in the file name.
                    // Example: "250048006014_01.pdf" splits into "250048006014", "01", so the
                    // value is 250048006014. A digit run that does not fit in a long stops the
                    // whole import. Leading zeros are lost: "007_x.pdf" gives "7".
                    if (m_ImportKonfig.m_StrukturDatentypen.ToUpper() == "NUMBER")
                    {
                        // A name starting with non-digits yields an empty first piece, which the
                        // loop skips. For example "Plan_0042_v3.pdf" splits into "", "0042", "3"
                        // and "", and gives "42".
                        string[] substrings = Regex.Split(quellDateiInfo.Name, @"\D+");
                        if (substrings.Length > 0)
                        {
                            for (int i = 0; i < substrings.Length; i++)
                            {
                                if (!string.IsNullOrWhiteSpace(substrings[i]))
                                {
                                    long parsedNumber = 0;

                                    if (long.TryParse(substrings[i], out parsedNumber))
                                    {
                                        bezeichnerWert = parsedNumber.ToString();
                                        break;
                                    }
                                    else
                                    {
                                        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"      \t  Bezeichnerwert konnte nicht ermittelt werden! Datei: {quellDateiString}");
                                        return false;
                                    }
                                }
                            }
                        }
                        // A name with no digits at all, such as "Plan.pdf", stops the whole import
                        // instead of skipping the file.
                        if (string.IsNullOrWhiteSpace(bezeichnerWert))
                        {
                            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"      \t  Bezeichnerwert konnte nicht ermittelt werden! Datei: {quellDateiString}");
                            return false;
                        }
                    }

                    // Outside NUMBER mode the label value is the full file name including its
                    // extension.
                    if (string.IsNullOrWhiteSpace(bezeichnerWert)) bezeichnerWert = quellDateiInfo.Name;

                    // Erzeugen des Bezeichnerpfades   
                    var bezeichnerPfad = "[" + m_Tabelle.Bezeichner + ": " + bezeichnerWert + "]";

                    // Datei-Information zusammenstellen
                    ImportDatei zwImportDatei = new ImportDatei();

                    zwImportDatei.m_QuellPfad = quellDateiString;
                    // The GUID prefix keeps target names unique, even for files with the same name
                    // in different subfolders.
                    zwImportDatei.m_Dateiname = String.Format("{0}_{1}", Guid.NewGuid(), quellDateiInfo.Name);
                    zwImportDatei.m_ZielPfad = Path.Combine(m_DokuVwgOrdner, zwImportDatei.m_Dateiname);
                    zwImportDatei.m_BezeichnerPfad = bezeichnerPfad;
                    // In Dateiname mode the file name without extension is used. Otherwise the
                    // substring table is used, case-insensitively, and the first match in Id
                    // order wins. When no substring matches, the description stays empty.
                    if (m_ImportKonfig.m_Dokumentbeschreibung == Dokumentbeschreibung.Dateiname)
                        zwImportDatei.m_Beschreibung = Path.GetFileNameWithoutExtension(quellDateiInfo.Name);
                    else
                    foreach (DokuBeschreibung beschreibung in m_ImportKonfig.m_Beschreibungen)
                    {
                        // Contains ignores case because both sides are upper-cased. An empty
                        // Teilstring matches every name and so hides all later rules.
                        if (quellDateiInfo.Name.ToUpper().Contains(beschreibung.m_Teilstring.ToUpper()))
                        {
                            zwImportDatei.m_Beschreibung = beschreibung.m_Beschreibung;
                            break;
                        }
                    }
                    // The local creation time of the file. In SQLsErstellen only its date part
                    // reaches the database.
                    zwImportDatei.m_ErstelltAm = quellDateiInfo.CreationTime;
                    zwImportDatei.m_ErfasstAm = DateTime.Now;
                    // Folder mode has no source for the user column, so it is stored as an empty
                    // string.
                    zwImportDatei.m_ErfasstVon = "";

                    m_ImportDateien.Add(zwImportDatei);

                    if (m_fgDebug)
                    {
                        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FreieMeldung, $"        \t  ---------------------------------------");
                        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FreieMeldung, $"        \t  Quellpfad:      {zwImportDatei.m_QuellPfad}");
                        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FreieMeldung, $"        \t  Zielpfad:       {zwImportDatei.m_ZielPfad}");
                        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FreieMeldung, $"        \t  Bezeichnerpfad: {zwImportDatei.m_BezeichnerPfad}");
                        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FreieMeldung, $"        \t  Beschreibung:   {zwImportDatei.m_Beschreibung}");
                    }
                }
                if (m_fgDebug) if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FreieMeldung, $"        \t  ---------------------------------------");
            }
            catch (Exception ex)
            {
                // The full exception text goes into the log, which then opens because the step
                // returns false.
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"      \t  Fehler beim Ermitteln der Dateien!\r\n\r\nAusnahme:\r\n{ex.ToString()}\r\n");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds one SELECT DISTINCT with fixed aliases so that rows can be read by those aliases
        /// whatever the column names are. For example target "NeuNr", path "Pfad" and no other
        /// columns give "SELECT DISTINCT NeuNr AS DESKRIPTORWERT, Pfad AS DATEIPFAD FROM T ORDER BY
        /// 1". Rows without a label are skipped. Rows whose file is missing are skipped and
        /// recorded. The others become ImportDatei entries.
        /// </summary>
        private bool DateienAusAccessErmittlen()
        {
            // SQL-Anweisung zusammenbauen
            string sql = "SELECT DISTINCT ";

            // With a target column, the label is the sequential number written by
            // SchreibeDeskriptoren. Otherwise it is the original source value.
            if (!string.IsNullOrWhiteSpace(m_ImportKonfig.m_DeskriptorZiel)) { sql += m_ImportKonfig.m_DeskriptorZiel + " AS DESKRIPTORWERT"; }
            else { sql += m_ImportKonfig.m_DeskriptorQuelle + " AS DESKRIPTORWERT"; }

            sql += ", " + m_ImportKonfig.m_SpalteDateipfad + " AS DATEIPFAD";

            if (!string.IsNullOrWhiteSpace(m_ImportKonfig.m_SpalteDateiname)) { sql += ", " + m_ImportKonfig.m_SpalteDateiname + " AS DATEINAME"; }

            if (!string.IsNullOrWhiteSpace(m_ImportKonfig.m_SpalteErstelltAm)) { sql += ", " + m_ImportKonfig.m_SpalteErstelltAm + " AS ERSTELLT_AM"; }

            if (!string.IsNullOrWhiteSpace(m_ImportKonfig.m_SpalteErfasstAm)) { sql += ", " + m_ImportKonfig.m_SpalteErfasstAm + " AS ERFASST_AM"; }

            if (!string.IsNullOrWhiteSpace(m_ImportKonfig.m_SpalteErfasstVon)) { sql += ", " + m_ImportKonfig.m_SpalteErfasstVon + " AS ERFASST_VON"; }

            sql += " FROM " + m_ImportKonfig.m_ImportTabelle + " ORDER BY 1";

            if (!m_DBQuelle.SQLAbfrage(sql))
            {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"      \t  SQL fehlgeschlagen:\r\n\r\n{sql}\r\n");
                if (m_DBQuelle.Reader != null) if (!m_DBQuelle.Reader.IsClosed) m_DBQuelle.Reader.Close();
                return false;
            }

            // With no rows the step succeeds with an empty list. m_FehlendeDateien stays unset, so
            // no missing-files file is written.
            if (!m_DBQuelle.Reader.HasRows)
            {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, $"        \t  SQL liefert keine Werte:\r\n\r\n{sql}\r\n");
                if (m_DBQuelle.Reader != null) if (!m_DBQuelle.Reader.IsClosed) m_DBQuelle.Reader.Close();
                return true;
            }

            // Created only once the query has rows, which is why SkripteSchreiben checks it for
            // null.
            m_FehlendeDateien = new List<string>();

            while (m_DBQuelle.Reader.Read())
            {
                if (m_fgDebug) if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FreieMeldung, $"        \t  ---------------------------------------");

                // Werte lesen
                string quellDateiString = "";
                // With a file-name column, the path column is treated as the folder and both are
                // joined. Otherwise the path column must hold the full path.
                if (!string.IsNullOrWhiteSpace(m_ImportKonfig.m_SpalteDateiname))
                {
                    string dateipfad = m_DBQuelle.Reader["DATEIPFAD"].ToString().Trim();
                    string dateiname = m_DBQuelle.Reader["DATEINAME"].ToString().Trim();

                    quellDateiString = Path.Combine(dateipfad, dateiname);
                }
                else
                {
                    quellDateiString = m_DBQuelle.Reader["DATEIPFAD"].ToString().Trim();
                }

                string bezeichnerWert = m_DBQuelle.Reader["DESKRIPTORWERT"].ToString().Trim();

                // Rows without a label are skipped and only noted as information. They do not
                // appear in the missing-files list.
                if (string.IsNullOrWhiteSpace(bezeichnerWert))
                {
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, $"        \t  Kein Bezeichnerwert!");
                    continue;
                }

                // Überprüfe ob Datei existiert
                if (!File.Exists(quellDateiString))
                {
                    // A path that does not exist as stored is tried relative to the Access file's
                    // folder. For example "Docs\a.pdf" with the source at D:\Imp\q.mdb becomes
                    // D:\Imp\Docs\a.pdf. Path.Combine returns an absolute second part unchanged.
                    FileInfo quellAccess = new FileInfo(m_QuellDatenbank);

                    string kombinierterDateipfad = Path.Combine(quellAccess.DirectoryName, quellDateiString);

                    if (File.Exists(kombinierterDateipfad))
                    {
                        quellDateiString = kombinierterDateipfad;
                    }
                    else
                    {
                        // Records the path as stored in the table, not the combined one.
                        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, $"        \t  Datei existiert nicht: '{quellDateiString}'");
                        m_FehlendeDateien.Add(quellDateiString);
                        continue;
                    }
                }

                FileInfo quellDateiInfo = new FileInfo(quellDateiString);

                // Erzeugen des Bezeichnerpfades   
                var bezeichnerPfad = "[" + m_Tabelle.Bezeichner + ": " + bezeichnerWert + "]";

                // Datei-Information zusammenstellen
                ImportDatei zwImportDatei = new ImportDatei();

                zwImportDatei.m_QuellPfad = quellDateiString;
                // The GUID prefix keeps target names unique, even when several rows point to files
                // with the same name.
                zwImportDatei.m_Dateiname = String.Format("{0}_{1}", Guid.NewGuid(), quellDateiInfo.Name);
                zwImportDatei.m_ZielPfad = Path.Combine(m_DokuVwgOrdner, zwImportDatei.m_Dateiname);
                zwImportDatei.m_BezeichnerPfad = bezeichnerPfad;

                // Unlike folder mode, Tabelle is tested explicitly, so the Spalte value leaves the
                // description empty.
                if (m_ImportKonfig.m_Dokumentbeschreibung == Dokumentbeschreibung.Dateiname)
                    zwImportDatei.m_Beschreibung = Path.GetFileNameWithoutExtension(quellDateiInfo.Name);
                else if (m_ImportKonfig.m_Dokumentbeschreibung == Dokumentbeschreibung.Tabelle)
                    foreach (DokuBeschreibung beschreibung in m_ImportKonfig.m_Beschreibungen)
                    {
                        if (quellDateiInfo.Name.ToUpper().Contains(beschreibung.m_Teilstring.ToUpper()))
                        {
                            zwImportDatei.m_Beschreibung = beschreibung.m_Beschreibung;
                            break;
                        }
                    }

                DateTime erstelltAm = quellDateiInfo.CreationTime;
                // DateTime.TryParse sets the out value to DateTime.MinValue when it fails. So once
                // the column is configured, a blank or unreadable cell gives MinValue, not the
                // file's creation time.
                if (!string.IsNullOrWhiteSpace(m_ImportKonfig.m_SpalteErstelltAm)) DateTime.TryParse(m_DBQuelle.Reader["ERSTELLT_AM"].ToString().Trim(), out erstelltAm);

                DateTime erfasstAm = DateTime.Now;
                // Same rule as above: a configured but unreadable column gives DateTime.MinValue
                // instead of the time of import.
                if (!string.IsNullOrWhiteSpace(m_ImportKonfig.m_SpalteErfasstAm)) DateTime.TryParse(m_DBQuelle.Reader["ERFASST_AM"].ToString().Trim(), out erfasstAm);

                string erfasstVon = "";
                if (!string.IsNullOrWhiteSpace(m_ImportKonfig.m_SpalteErfasstVon)) erfasstVon = m_DBQuelle.Reader["ERFASST_VON"].ToString().Trim();

                zwImportDatei.m_ErstelltAm = erstelltAm;
                zwImportDatei.m_ErfasstAm = erfasstAm;
                zwImportDatei.m_ErfasstVon = erfasstVon;

                m_ImportDateien.Add(zwImportDatei);

                if (m_fgDebug)
                {
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FreieMeldung, $"        \t  Quellpfad:      {zwImportDatei.m_QuellPfad}");
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FreieMeldung, $"        \t  Zielpfad:       {zwImportDatei.m_ZielPfad}");
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FreieMeldung, $"        \t  Bezeichnerpfad: {zwImportDatei.m_BezeichnerPfad}");
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FreieMeldung, $"        \t  Beschreibung:   {zwImportDatei.m_Beschreibung}");
                }
            }

            if (m_fgDebug) if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FreieMeldung, $"        \t  ---------------------------------------");

            // Closed only after the loop, because every value is read from the current reader row.
            if (m_DBQuelle.Reader != null) if (!m_DBQuelle.Reader.IsClosed) m_DBQuelle.Reader.Close();

            return true;
        }

        /// <summary>
        /// Builds three parallel lists, one entry per ImportDatei in the same order: the INSERT,
        /// the DELETE that undoes it, and the del command for the copied file. Nothing is executed
        /// here.
        /// </summary>
        private bool SQLsErstellen()
        {
            m_SQLs = new List<string>();
            m_DeleteSQLs = new List<string>();
            m_LoescheDateien = new List<string>();

            foreach (ImportDatei importDatei in m_ImportDateien)
            {
                // Dates are written via ToShortDateString inside CDATE, so the time of day is
                // dropped and the text follows the current culture. A fixed path prefix is removed
                // from the source path before it is stored. Text values pass through SqlText.
                m_SQLs.Add(String.Format("INSERT INTO T_Dokumente (Bezeichnung, DateiName, ErstelltAm, ErfasstAm, ErfasstVon, DateiPfadOri, UDVTabId, UDVBezeichnerPfad, Aufnahmedatum) VALUES({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8})",
                          "'" + SqlText(importDatei.m_Beschreibung) + "'",
                          "'" + SqlText(importDatei.m_Dateiname) + "'",
                          "CDATE('" + importDatei.m_ErstelltAm.ToShortDateString() + "')",
                          "CDATE('" + importDatei.m_ErfasstAm.ToShortDateString() + "')",
                          "'" + SqlText(importDatei.m_ErfasstVon) + "'",
                          "'" + SqlText(importDatei.m_QuellPfad.Replace(@"M:\Mustermann\_Obviro\", "")) + "'",
                          "'" + m_Tabelle.Id + "'",
                          "'" + SqlText(importDatei.m_BezeichnerPfad) + "'",
                          "CDATE('" + DateTime.Now.ToShortDateString() + "')"));

                // Matches on both the unique GUID file name and the label path, so each DELETE
                // hits only the row of its own INSERT.
                m_DeleteSQLs.Add(string.Format("DELETE FROM T_Dokumente WHERE DateiName = {0} AND UDVBezeichnerPfad = {1}", "'" + SqlText(importDatei.m_Dateiname) + "'", "'" + SqlText(importDatei.m_BezeichnerPfad) + "'"));

                // The path is quoted so that target paths with spaces stay one argument for del.
                m_LoescheDateien.Add(string.Format(@"del ""{0}""", importDatei.m_ZielPfad));



            }

            return true;
        }

        /// <summary>
        /// Doubles every single quote so that text fits inside a SQL string literal, for example
        /// O'Neil becomes O''Neil. null becomes an empty string.
        /// </summary>
        private static string SqlText(string wert)
        {
            return wert == null ? "" : wert.Replace("'", "''");
        }

        /// <summary>
        /// Writes each list that exists to its own temp file in the system's default ANSI code
        /// page, overwriting any file of that name. SQL lines get a trailing ';' and del and
        /// missing-file lines are written as they are. Any I/O exception is logged and stops the
        /// import before the database is touched.
        /// </summary>
        private bool SkripteSchreiben()
        {
            try
            {
                if (m_SQLs != null)
                {
                    m_SchreibeSQLs = new StreamWriter(m_SQLsSkript, false, Encoding.Default);
                    foreach (string sql in m_SQLs)
                    {
                        m_SchreibeSQLs.WriteLine(sql + ";");
                    }
                    m_SchreibeSQLs.Flush();
                    m_SchreibeSQLs.Close();
                }

                if (m_DeleteSQLs != null)
                {
                    m_SchreibeDeleteSQLs = new StreamWriter(m_DeleteSQLsSkript, false, Encoding.Default);
                    foreach (string deleteSQL in m_DeleteSQLs)
                    {
                        m_SchreibeDeleteSQLs.WriteLine(deleteSQL + ";");
                    }
                    m_SchreibeDeleteSQLs.Flush();
                    m_SchreibeDeleteSQLs.Close();
                }

                if (m_LoescheDateien != null)
                {
                    m_SchreibeLoescheDateien = new StreamWriter(m_LoescheDateienSkript, false, Encoding.Default);
                    foreach (string loescheDatei in m_LoescheDateien)
                    {
                        m_SchreibeLoescheDateien.WriteLine(loescheDatei);
                    }
                    m_SchreibeLoescheDateien.Flush();
                    m_SchreibeLoescheDateien.Close();
                }

                if (m_FehlendeDateien != null)
                {
                    m_SchreibeFehlendeDateien = new StreamWriter(m_FehlendeDateienSkript, false, Encoding.Default);
                    foreach (string fehlendeDatei in m_FehlendeDateien)
                    {
                        m_SchreibeFehlendeDateien.WriteLine(fehlendeDatei);
                    }
                    m_SchreibeFehlendeDateien.Flush();
                    m_SchreibeFehlendeDateien.Close();
                }
            }

            catch (Exception ex)
            {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"      \t  Skripte schreiben fehlgeschlagen!\r\n\r\nAusnahme:\r\n{ex.ToString()}\r\n");
                return false;
            }

            return true;
        }


        /// <summary>
        /// Runs all INSERTs in one transaction on the document database, then copies every file
        /// before committing. A failed INSERT or copy rolls back all inserted rows. Files copied
        /// before a failed copy stay in the target folder, and the del-commands file lists their
        /// target paths.
        /// </summary>
        private bool DateienImportieren()
        {
            // beginne Transaktion für Doku-Datenbank
            m_DBDoku.TransaktionBeginnen();

            foreach (string sql in m_SQLs)
            {
                if (!m_DBDoku.SQLAktion(sql))
                {
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"      \t  SQL fehlgeschlagen:\r\n\r\n{sql}\r\n");
                    m_DBDoku.TransaktionAbbrechen();
                    return false;
                }
            }

            // Kopieren auf Zielverzeichnis
            foreach (ImportDatei importDatei in m_ImportDateien)
            {
                try
                {
                    // Overwrite is allowed. With GUID-prefixed names, an existing target means the
                    // same name was produced again.
                    File.Copy(importDatei.m_QuellPfad, importDatei.m_ZielPfad, true);
                }
                catch (Exception ex)
                {
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"      \t  Datei konnte nicht kopiert werden!");
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"      \t  Quellpfad: {importDatei.m_QuellPfad}");
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"      \t  Zielpfad: {importDatei.m_ZielPfad}");
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"      \t  Ausnahme:\r\n\r\n{ex.ToString()}\r\n");
                    m_DBDoku.TransaktionAbbrechen();
                    return false;
                }
            }

            // Committed only after every file has been copied, so rows exist only for a complete
            // set of copies.
            m_DBDoku.TransaktionBeenden();

            return true;
        }

        /// <summary>
        /// Closes and drops an earlier source connection before opening a new one, so choosing a
        /// source twice leaves only one connection open. The Jet OLE DB provider string comes from
        /// OleDbDienste and is combined with the file path. Returns the result of Verbinden.
        /// </summary>
        private bool AccessQuelleVerbinden(string Pfad)
        {
            // Mehrfachverbinden verhindern               
            if (m_DBQuelle != null)
            {
                if (m_DBQuelle.Verbindung.State != ConnectionState.Closed) m_DBQuelle.Schliessen();
                m_DBQuelle = null;
            }

            m_DBQuelle = new DB();

            // Verbindungsstring für ACCESS-DB
            string oledbprovider = "";
            OleDbDienste.GibJetOleDbProvider(out oledbprovider);
            // The result has the form "<provider>;Data Source=<path>;Persist Security Info=False".
            string verbindungsString = String.Format("{0};Data Source={1};Persist Security Info=False", oledbprovider, Pfad);

            if (!m_DBQuelle.Verbinden(verbindungsString)) return false;

            return true;
        }

        /// <summary>
        /// Runs m_SQLs on m_DB in one transaction, skipping blank entries. The first failure is
        /// logged and rolls back the rest.
        /// </summary>
        private bool SQLsAusfuehren()
        {
            m_DB.TransaktionBeginnen();

            foreach (string sql in m_SQLs)
            {
                if (!String.IsNullOrWhiteSpace(sql))
                {
                    if (!m_DB.SQLAktion(sql))
                    {
                        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"      \t  SQL fehlgeschlagen:\r\n\r\n{sql}\r\n");
                        m_DB.TransaktionAbbrechen();
                        return false;
                    }
                }
            }

            m_DB.TransaktionBeenden();

            return true;
        }

        /// <summary>
        /// Runs one statement in its own transaction on the given connection. A failure is logged
        /// and rolled back.
        /// </summary>
        private bool SQLAusfuehren(string sql, DB db)
        {
            db.TransaktionBeginnen();

            if (!db.SQLAktion(sql))
            {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"      \t  SQL fehlgeschlagen:\r\n\r\n{sql}\r\n");
                db.TransaktionAbbrechen();
                return false;
            }

            db.TransaktionBeenden();

            return true;
        }

        /// <summary>
        /// Like the parameterless version, but for any list and connection. Blank entries, such as
        /// the empty pieces from a trailing '#', are skipped.
        /// </summary>
        private bool SQLsAusfuehren(List<string> sqls, DB db)
        {
            db.TransaktionBeginnen();

            foreach (string sql in sqls)
            {
                if (!String.IsNullOrWhiteSpace(sql))
                {
                    if (!db.SQLAktion(sql))
                    {
                        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, $"      \t  SQL fehlgeschlagen:\r\n\r\n{sql}\r\n");
                        db.TransaktionAbbrechen();
                        return false;
                    }
                }
            }

            db.TransaktionBeenden();

            return true;
        }

        #endregion

        #region "Private Methoden"

        /// <summary>
        /// Closes every connection that exists, and also the log. m_DBQuelle is null in folder
        /// mode, hence the check.
        /// </summary>
        private void VerbindungenSchliessen()
        {
            if (m_DB != null) m_DB.Schliessen();
            if (m_DBQuelle != null) m_DBQuelle.Schliessen();
            if (m_DBPara != null) m_DBPara.Schliessen();
            if (m_DBDoku != null) m_DBDoku.Schliessen();
            if (m_Log != null) m_Log.Schliessen();
        }

        /// <summary>
        /// Closes the log first so its file is complete. Notepad is started only when the log is to
        /// be shown and has not been shown by this instance yet.
        /// </summary>
        private void OeffneLog()
        {
            if (m_Log != null)
            {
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
