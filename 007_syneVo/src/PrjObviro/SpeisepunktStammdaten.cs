/*
 * Runs a master-data transfer for the record picked in the main form's grid. An entry method reads
 * the ID_GUID of the one selected row and calls Init to open the connections. It then fetches the
 * data, writes it into the target tables, closes the connections and shows the log. The
 * constructor only prepares state: a time-stamped log file in the temp folder, the Jet provider
 * string and the path of cvUDV.mdb; it opens no connection. Ausfuehren and AusfuehrenNeu run the
 * same order of steps and differ only in which fetch and transfer methods they call; both turn
 * m_fgFehlerAufgetreten into their final result.
 */
namespace PrjObviro
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;
    using SYVELIO;

    public partial class SpeisepunktStammdaten
    {
        /// <summary>
        /// Main form that supplies the grid selection and gets its own parameter-database
        /// connection in Init.
        /// </summary>
        private syneVo.FormHaupt         m_FormHaupt;
        private SYVELIO.Log                 m_Log; 
        /// <summary>
        /// Full path of the log file, built once in the constructor from the temp folder and the
        /// start time.
        /// </summary>
        private string                  m_LogDatei; 
        private bool                    m_fgZeigeLog;
        private bool                    m_fgLogAngezeigt;
        /// <summary>
        /// m_DB and m_DBTemp are two separate connections to the same OBVIRO_SACHINFO.NET data
        /// source, both opened in Init.
        /// </summary>
        private syneVo.DBFactory         m_DB;      
        private syneVo.DBFactory         m_DBTemp;
        /// <summary>
        /// Connection to cvUDV.mdb, opened first in Init before the document database is resolved.
        /// </summary>
        private SYVELIO.DB                  m_DBPara;  
        private SYVELIO.DB                  m_DBDoku;
        /// <summary>
        /// Always replaced by the out argument of GibJetOleDbProvider in the constructor; the Jet
        /// 4.0 string assigned before that call is overwritten.
        /// </summary>
        private string                  m_JetProvider;
        /// <summary>
        /// Besides naming the parameter database, its folder serves as the base for relative
        /// document paths in VerbindeDokuDB.
        /// </summary>
        private string                  m_MDBParaPfad;
        private string                  m_DokuVwgOrdner;
        private string                  m_DokuVwgMdb;
        private string                  m_ProgPfad;
        private bool                    m_fgSYVELIO = false;
        private bool                    m_fgFehlerAufgetreten;
        private bool                    m_fgWarnungenAufgetreten;
        private List<string>            m_SQLs;
        private List<string>            m_DokuSQLs;
        private List<Stammdaten>        m_Stammdaten;
        private List<Speisepunkt>       m_Speisepunkte;
        /// <summary>
        /// Stays empty until exactly one selected grid row supplies an ID; while blank, the closing
        /// message box is skipped.
        /// </summary>
        private string                  m_IdPruefung = "";
        private bool                    m_fgDebug = true;

        public SpeisepunktStammdaten( syneVo.FormHaupt FormHauptEin)
        {
            m_FormHaupt = FormHauptEin;

            m_fgSYVELIO = false;
            // m_fgSYVELIO becomes true only if one of these two marker files exists on drive X:.
            if (File.Exists(@"X:\Firmenablage\_Verwaltung\[-Firmenablage Identifikation Firma-].txt")              ||
                File.Exists(@"X:\Firma\Firmenablage\Verwaltung\[-Firmenablage Identifikation Firma-].txt"))
            {
                m_fgSYVELIO = true;
            }

            m_JetProvider = "Provider=Microsoft.Jet.OLEDB.4.0";
            SYVELIO.OleDbDienste.GibJetOleDbProvider(out m_JetProvider);

            // Each date and time part is padded to two digits, so month 3 and second 7 appear as
            // "03" and "07" in a name of the form Speisepunkt_YYYY-MM-DD_hh-mm-ss.log.
            m_LogDatei = Path.Combine(Path.GetTempPath(), string.Format("Speisepunkt_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log",
                                                                         DateTime.Now.Year,   DateTime.Now.Month,  DateTime.Now.Day,
                                                                         DateTime.Now.Hour,   DateTime.Now.Minute, DateTime.Now.Second));
            m_Log          = new SYVELIO.Log(m_LogDatei, SYVELIO.Log.Stufe.Normal);
            // Every failure path in the entry methods sets this to true before calling OeffneLog.
            m_fgZeigeLog   = false;
            m_fgLogAngezeigt = false;

            var Pfad    = Directory.GetCurrentDirectory();
            // Location is the path of the assembly file itself, not its folder; it is passed along
            // with the mdb path when the parameter connection string is built.
            m_ProgPfad  = Assembly.GetExecutingAssembly().Location;
            // Contains is an ordinal, case-sensitive check anywhere in the path: a current
            // directory of C:\App\cvUDV gives C:\App\cvUDV\cvUDV.mdb, while C:\App gives
            // C:\App\cvUDV\cvUDV.mdb via the extra subfolder.
            m_MDBParaPfad = (Pfad.Contains("cvUDV"))
                ? Path.Combine(Directory.GetCurrentDirectory(), "cvUDV.mdb")
                : Path.Combine(Directory.GetCurrentDirectory(), "cvUDV", "cvUDV.mdb");

            m_fgFehlerAufgetreten   = false;
            m_fgWarnungenAufgetreten= false;
            m_fgWarnungenAufgetreten= m_fgWarnungenAufgetreten;     // um Warnung zu unterdruecken
        }

        /// <summary>
        /// Opens the connections in a fixed order: parameter database, document database, the main
        /// form's parameter database, then m_DB and m_DBTemp. It stops at the first failure, logs
        /// it and returns false. Connections already opened stay open, and the caller closes them
        /// with VerbindungenSchliessen.
        /// </summary>
        private bool Init()
        {
            if (m_Log != null) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Info, string.Format( @"  START:	- INIT -"));

            m_DBPara = new SYVELIO.DB();
            m_DBPara.FehlerMeldungAusgeben = false;
            m_DBPara.VerbindungsString = GibVerbindungsStringParameterMdb(m_ProgPfad, m_MDBParaPfad);
            if (!m_DBPara.Verbinden(m_DBPara.VerbindungsString))
            {
                if (m_Log != null) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Fehler, string.Format( @"      	  Es konnte keine Verbindung mit der cvUDV.mdb hergestellt werden! Pfad: {0}", m_MDBParaPfad));
                return false;
            }

            if (!VerbindeDokuDB())
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format(@"      	  Verbindung zur Dokudatenbank fehlgeschlagen!"));
                return false;
            }


            // The main form gets a separate DB object built the same way, so it does not share
            // m_DBPara.
            m_FormHaupt.m_DBPara = new SYVELIO.DB();
            m_FormHaupt.m_DBPara.FehlerMeldungAusgeben = false;
            m_FormHaupt.m_DBPara.VerbindungsString = GibVerbindungsStringParameterMdb(m_ProgPfad, m_MDBParaPfad);
            if (!m_FormHaupt.m_DBPara.Verbinden(m_FormHaupt.m_DBPara.VerbindungsString))
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format(@"      	  Es konnte keine Verbindung mit der cvUDV.mdb hergestellt werden! Pfad: {0}", m_MDBParaPfad));
                return false;
            }

            /******************************************
             * Pruefungsdatenbank verbinden           *
             ******************************************/
            if (!DatenQuelleVerbinden(@"OBVIRO_SACHINFO.NET", ref m_DB))
            {
                if (m_Log != null) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Fehler, string.Format( @"      	  Es konnte keine Verbindung mit OBVIRO_SACHINFO.NET hergestellt werden!"));
                return false;
            }
            // Set only after DatenQuelleVerbinden has succeeded, because that call assigns the
            // object through the ref argument.
            m_DB.FehlerMeldungAusgeben = false;

            /******************************************
             * temp. Datenbank verbinden              *
             ******************************************/
            if (!DatenQuelleVerbinden(@"OBVIRO_SACHINFO.NET", ref m_DBTemp))
            {
                if (m_Log != null) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Fehler, string.Format(@"      	  Es konnte keine Verbindung mit OBVIRO_SACHINFO.NET hergestellt werden!"));
                return false;
            }
            m_DBTemp.FehlerMeldungAusgeben = false;
            
            if (m_Log != null) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Info, string.Format( @"  ENDE: 	- INIT -"));
            return true;
        }

        /// <summary>
        /// Reads the document database path and the document folder from the general parameters and
        /// turns relative paths into absolute ones against the folder of cvUDV.mdb. It then
        /// connects, first without a password and then with the password from GibMdbPasswort. It
        /// returns false if a parameter is missing, if the mdb path is empty or if both connection
        /// attempts fail.
        /// </summary>
        private bool VerbindeDokuDB()
        {
            /******************************************
             * Pfad zur Dokumenten-DB ermitteln       *
             ******************************************/
            if (!GibParAllg(@"DokuVwg > MdbPfad", ref m_DokuVwgMdb, false))
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format(@"      	  Parameter ermitteln fehlgeschlagen! Parameter: {0}", @"DokuVwg > MdbPfad"));
                return false;
            }

            /******************************************
             * Pfad zum Dokumenten-Ordner ermitteln   *
             ******************************************/
            if (!GibParAllg(@"DokuVwg > OrdnerDokumente", ref m_DokuVwgOrdner, false))
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format(@"      	  Parameter ermitteln fehlgeschlagen! Parameter: {0}", @"DokuVwg > OrdnerDokumente"));
                return false;
            }

            /******************************************
             * Pfade absolut machen                   *
             ******************************************/
            if (m_DokuVwgMdb != "")
            {
                // The pattern matches a value that starts with a backslash or contains a colon
                // anywhere, so UNC and drive-letter paths are kept as they are. For example,
                // ..\Doku\doku.mdb next to C:\App\cvUDV\cvUDV.mdb becomes C:\App\Doku\doku.mdb.
                if (!System.Text.RegularExpressions.Regex.IsMatch( m_DokuVwgMdb, @"^\\|:"))
                {
                    m_DokuVwgMdb  = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), m_DokuVwgMdb));
                }
                if (!System.Text.RegularExpressions.Regex.IsMatch( m_DokuVwgOrdner, @"^\\|:"))
                {
                    m_DokuVwgOrdner = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), m_DokuVwgOrdner));
                }
            }
            else
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format(@"      	  Pfad zur Dokumenten-DB ermitteln fehlgeschlagen!"));
                return false;
            }

            /******************************************
             * Dokumenten-DB verbinden                *
             ******************************************/
            m_DBDoku = new SYVELIO.DB();
            m_DBDoku.FehlerMeldungAusgeben = false;
            // First attempt opens the database without a password.
            string VerbindungsString = string.Format( @"{0};Data Source={1};Persist Security Info=False", m_JetProvider, m_DokuVwgMdb);
            if (!m_DBDoku.Verbinden( VerbindungsString))
            {
                // Fallback used only after the plain connection fails; the same DB object is
                // reused for the second attempt.
                string passwort = GibMdbPasswort();
                VerbindungsString = string.Format( @"{0};Data Source={1};Jet OLEDB:Database Password={2}", m_JetProvider, m_DokuVwgMdb, passwort);
                if (!m_DBDoku.Verbinden( VerbindungsString))
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format(@"      	  Verbindung zur Dokumenten-DB fehlgeschlagen! Pfad: {0}", m_DokuVwgMdb));
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// Reads the selected ID, then runs Init, HoleStammdaten and StammdatenUebernehmen in that
        /// order, each of which must succeed before the next. Returns false on a grid problem, a
        /// failed step or a set error flag.
        /// </summary>
        public bool Ausfuehren()
        {
            if (m_Log != null) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Info, string.Format( @"  ------	---------------------------"));
            if (m_Log != null) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Info, string.Format( @"  START:	- SPEISEPUNKTE STAMMDATEN -"));

            /******************************************
             * Pruefungs-ID ermitteln                 *
             ******************************************/
            if (m_FormHaupt != null                     &&
                m_FormHaupt.m_DataGrid != null           &&
                m_FormHaupt.m_DataGrid.SelectedRows != null)
            {
                var SelectedRows = m_FormHaupt.m_DataGrid.SelectedRows;
                // More than one selected row aborts before Init, so no connection exists yet and
                // nothing needs closing.
                if (SelectedRows.Count > 1)
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format(@"Bitte wählen Sie höchstens einen Datensatz!"));
                    return false;
                }

                string Spaltenname = "ID_GUID";
                // A return of -1 means the grid has no column of that name.
                int SpaltenNr = SpaltenIndex(m_FormHaupt.m_DataGrid, Spaltenname, true);
                if (SpaltenNr == -1)
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format(@"kann Spalte '{0}' nicht finden!", Spaltenname));
                    return false;
                }

                // Only the first selected row is read, and its cell value is turned into a string
                // without a null check; with zero selected rows no ID is read and the run
                // continues without one.
                if (SelectedRows.Count > 0)
                    m_IdPruefung =  SelectedRows[0].Cells[SpaltenNr].Value.ToString() ;
            }

            /******************************************
             * 
             * Init
             * 
             ******************************************/
            if (!Init())
            {
                if (m_Log != null) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Fehler, string.Format( @"      	  Initialisierung fehlgeschlagen!"));
                // Every failure path does the same three things in this order: it marks the log
                // for display, closes the connections and then opens the log.
                m_fgZeigeLog = true;
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }

            /******************************************
             * 
             * Stammdaten holen
             * 
             ******************************************/
            if (!HoleStammdaten())
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format(@"      	  Daten der Pruefungen holen fehlgeschlagen!"));
                m_fgZeigeLog = true;
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }

            /******************************************
             * 
             * Daten in Pruefungstabellen uebernehmen
             * 
             ******************************************/
            if (!StammdatenUebernehmen())
            {
                if (m_Log != null) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Fehler, string.Format( @"      	  Daten uebernehmen fehlgeschlagen!"));
                m_fgZeigeLog = true;
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }

            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format(@"  ENDE: 	- SPEISEPUNKTE STAMMDATEN -"));
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format(@"  ------	---------------------------"));
            // The success path also closes the connections and opens the log, but m_fgZeigeLog is
            // not set to true here.
            VerbindungenSchliessen();
            OeffneLog();

            // The user only gets a message when an ID was read from the grid; a run without a
            // selection finishes silently.
            if (!string.IsNullOrWhiteSpace(m_IdPruefung))
            {
                if (m_fgFehlerAufgetreten)
                {
                    SYVELIO.MeldungsFenster.Zeigen("Bei der Übernahme der Daten ist ein Fehler aufgetreten!");
                }
                else
                {
                    SYVELIO.MeldungsFenster.Zeigen("Daten übernommen.");
                }

            }

            // Even when every step returned true, the result is false if the error flag was set
            // during the run.
            if (m_fgFehlerAufgetreten) { return false; }

            return true;
        }

        /// <summary>
        /// Same order, grid checks and failure handling as Ausfuehren, but it calls
        /// HoleStammdatenNeu and StammdatenUebernehmenNeu for the fetch and transfer steps.
        /// </summary>
        public bool AusfuehrenNeu()
        {
            if (m_Log != null) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Info, string.Format( @"  ------	---------------------------"));
            if (m_Log != null) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Info, string.Format( @"  START:	- SPEISEPUNKTE STAMMDATEN -"));

            /******************************************
             * Pruefungs-ID ermitteln                 *
             ******************************************/
            if (m_FormHaupt != null                     &&
                m_FormHaupt.m_DataGrid != null           &&
                m_FormHaupt.m_DataGrid.SelectedRows != null)
            {
                var AuswahlZeilen = m_FormHaupt.m_DataGrid.SelectedRows;
                if (AuswahlZeilen.Count > 1)
                {
                    SYVELIO.MeldungsFenster.Zeigen(@"Bitte wählen Sie höchstens einen Datensatz!");
                    return false;
                }

                string IdSpalte = "ID_GUID";
                int IdSpaltenNr = SpaltenIndex(m_FormHaupt.m_DataGrid, IdSpalte, true);
                // A return of -1 means the grid has no ID_GUID column.
                if (IdSpaltenNr == -1)
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format(@"kann Spalte '{0}' nicht finden!", IdSpalte));
                    return false;
                }

                // Only the first selected row is read, and its cell value is turned into a string
                // without a null check; with zero selected rows no ID is read and the run
                // continues without one.
                if (AuswahlZeilen.Count > 0)
                    m_IdPruefung = AuswahlZeilen[0].Cells[IdSpaltenNr].Value.ToString();
            }

            /******************************************
             * 
             * Init
             * 
             ******************************************/
            if (!Init())
            {
                if (m_Log != null) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Fehler, string.Format( @"      	  Initialisierung fehlgeschlagen!"));
                // As in Ausfuehren, it marks the log for display, closes the connections and then
                // opens the log.
                m_fgZeigeLog = true;
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }

            /******************************************
             * 
             * Stammdaten holen (neues Verfahren)
             * 
             ******************************************/
            if (!HoleStammdatenNeu())
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format(@"      	  Daten der Pruefungen holen fehlgeschlagen!"));
                m_fgZeigeLog = true;
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }

            /******************************************
             * 
             * Daten in Pruefungstabellen uebernehmen
             * (neues Verfahren)
             * 
             ******************************************/
            if (!StammdatenUebernehmenNeu())
            {
                if (m_Log != null) m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Fehler, string.Format( @"      	  Daten uebernehmen fehlgeschlagen!"));
                m_fgZeigeLog = true;
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }

            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format(@"  ENDE: 	- SPEISEPUNKTE STAMMDATEN -"));
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format(@"  ------	---------------------------"));
            // Connections are closed and the log is opened on success too.
            VerbindungenSchliessen();
            OeffneLog();

            if (!string.IsNullOrWhiteSpace(m_IdPruefung))
            {
                // Picks one of the two messages Ausfuehren shows in its if/else branches; it is
                // shown only when an ID was read.
                string Meldung = m_fgFehlerAufgetreten
                    ? "Bei der Übernahme der Daten ist ein Fehler aufgetreten!"
                    : "Daten übernommen.";
                SYVELIO.MeldungsFenster.Zeigen(Meldung);
            }

            // Returns the negated error flag, which matches the separate check and return in
            // Ausfuehren.
            return !m_fgFehlerAufgetreten;
        }

    }
}
