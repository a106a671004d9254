/*
 * Provides the main form's special functions for change history. It writes initial history entries
 * for selected records and creates snapshots. It opens an installation window for a chosen data
 * source, and modal windows for a field's history, the archive of deleted records, the snapshots
 * and all recorded changes. Most input comes from the FormHaupt passed to the constructor: grid
 * selection, the current table's TabellenInfo, the field map and the main connection. The viewing
 * methods run the same sequence: Init connects, a Hole method loads data, a builder creates the
 * form, ShowDialog runs, and VerbindungenSchliessen is called on each return once connecting has
 * started. Failures are shown through MeldungsFenster and signalled by a false return.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Configuration;
using SYVELIO;
using syneVo;
using DBFactory = syneVo.DBFactory;

namespace QuataNia
{
    /// <summary>
    /// Stellt folgende Sonderfunktionen zur Verfügung:
    ///  - Historisierung installieren   für die gewählte Tabelle (es wird ein Bild gezeigt, welche SQL-Anweisungen ausgeführt werden)
    ///                                  (es wird überprüft, ob Historisierung bereits installiert wurde)                                
    ///  - Historisierung anzeigen       für das gewählte Datenfeld (Historisierung anzeigen/ausblenden → menuItemHistorie_Click())                         
    ///                                  es werden alle zugehörigen Historisierungswerte als Tooltip angezeigt (je nach Modus)
    ///                                  in einem Formular werden die historischen Werte angezeigt
    ///                                  (es wird überprüft, ob Historisierung bereits installiert wurde)
    /// </summary>
    public partial class Historisierung
    {
        #region Attribute

        //* Fenster
        private Form m_FormInstallation;
        /// <summary>
        /// Controls of the installation window m_FormInstallation: a prefix label, a table label
        /// and a text box each for the history, archive and snapshot tables, plus OK and cancel
        /// buttons and a logo.
        /// </summary>
        private GroupBox m_Parameter;
        private Label m_lblPraefixHist;
        private Label m_lblTabelleHist;
        private TextBox m_tbTabelleHist;
        private Label m_lblPraefixArchiv;
        private Label m_lblTabelleArchiv;
        private TextBox m_tbTabelleArchiv;
        private Label m_lblPraefixSchnappschuesse;
        private Label m_lblTabelleSchnappschuesse;
        private TextBox m_tbTabelleSchnappschuesse;
        private Button m_btnOK;
        private Button m_btnAbbrechen;
        private PictureBox m_Logo;

        /// <summary>
        /// Main form holding the grid, TabellenInfo, field map and main connection; set once in the
        /// constructor and read by every public operation.
        /// </summary>
        private FormHaupt m_FormHaupt;
        private Form m_frmHistorisierung;
        private Button m_btnHistorieWertUebernehmen;
        private DataGridView m_dgHist;

        private Form m_frmArchiv;
        private Button m_btnArchivWiederherstellen;
        private DataGridView m_dgArchiv;

        private Form m_frmSchnappschuesse;
        private DataGridView m_dgSchnappschuesse;
        private GroupBox m_gbSchnappschuesse;
        private Panel m_pnlSchnappschuesse;
        private Label m_lblSuchen;
        private TextBox m_tbSuchen;
        private Button m_bnSuchen;
        private string m_letzteSuche = "";

        private Button m_bnDokuVwg;
        private ToolTip m_ttBnDokuVwg;
        private Button m_bnDokuStruktur;
        private ToolTip m_ttBnDokuStruktur;

        private Form m_frmAlleDaten;
        private Button m_btnAlleDatenWiederherstellen;
        private DataGridView m_dgAlleDaten;
        private ToolTip m_ttBtnAlleDatenWiederherstellen;

        //* Pfade
        private string m_UDVBezeichnerPfad = "";
        private string m_UDVBezeichner = "";
        private string m_SQLBezeichnerPfad = "";
        private string m_MDBParaPfad = "";
        private string m_JetProvider = "";

        //* Datenbank
        private FormDokuVwg m_FormDoku;
        private bool m_fgSYVELIO;
        private string m_LogDatei;
        private Log m_Log;
        private bool m_fgZeigeLog = false;
        private bool m_fgLogAngezeigt = false;
        /// <summary>
        /// Parameter MDB connection; ParaDBVerbinden creates a new DB object for it on each call.
        /// </summary>
        private DB m_DBPara;
        /// <summary>
        /// Own connection to the main database, opened by Init with the main form's provider and
        /// connection string; InitialisiereDatensaetze nevertheless reads records through
        /// m_FormHaupt.m_DB.
        /// </summary>
        private syneVo.DBFactory m_DB;
        private DBMS m_DBMS;
        private string m_SubSQLAlias;
        private bool m_fgDBMSAlternativ;
        private bool m_fgBasisVersion;
        private string m_DBBenutzer = "";
        private string m_Datenquelle;
        private string m_DatenQuellenNameHist;
        private string m_DatenQuellenNameReferenz;
        /// <summary>
        /// Connections of the history and reference data sources. Init allocates fresh factories
        /// and passes the history one by ref to the main form's DatenQuelleVerbinden, together with
        /// its DBMS and name fields.
        /// </summary>
        private DBFactory m_DBHist;
        private DBFactory m_DBReferenz;
        private DBMS m_DBMSHist;
        private DBMS m_DBMSReferenz;

        //* Ausgabe
        private string m_AlleTrenner = "|/->;,.+#";
        private string m_Trenner = "";
        private string m_AngezeigterFeldAlias = "";
        private List<FormHaupt.DatensatzHist> m_Daten;
        private string m_DatensatzId;
        private string m_FeldAlias;
        private string m_FeldName;
        private List<string> m_SQLs;

        private List<SchnappschussDaten> m_Schnappschuesse;
        private List<SchnappschussDaten> m_SchnappschuesseAktuell;
        private List<Archivwert> m_Archivwerte;
        private List<HierarchieDaten> m_Hierarchien;
        private bool m_fgHierarchie;
        private bool m_fgReferenz;
        private string m_DatenquelleHist = "";

        private bool m_fgHistMitMillisec = true;

        private string m_SchluesselwertFeldTyp = "String";
        private bool m_fgDebug = true;
        private bool m_fgZIPErstellen = true;

        // nur zur Initialisierung bestimmter Todo-Datensätze erforderlich
        private Form m_Form;
        private DataGridView m_Grid;
        private TabellenInfo m_TI;
        private FeldInfo m_FI;
        private Hashtable m_MapFeldInfo;
        #endregion 

        #region Konstante

        // Farben für zeitliche Historisierung und Referenz-Historisierung:
        // Farben für Schnappschuss werden aus sub.ini gelesen, falls nichts angegeben wird, wird die Default-Belegung (hier) genommen
        private Color m_FarbeRot = Color.FromArgb(255, 179, 179);     // entspricht etwa dem Rot der Grid-Schriftfarbe (war vorher IndianRed)
        private Color m_FarbeGelb = Color.FromArgb(255, 255, 157);    // entspricht etwa Gelb ("LightGoldenRodYellow")
        private Color m_FarbeGruen = Color.FromArgb(125, 255, 190);   // Grün (war vorher "LightGreen")
        private Color m_FarbeBlau = Color.FromArgb(204, 230, 255);    // Hellblau
        #endregion
        
        #region Properties
        /// <summary>
        /// Optional progress display hooks. The constructor clears them, and
        /// InitialisiereDatensaetze points the first two at the main form's pbSQLite and
        /// lbProgressBar.
        /// </summary>
        public ToolStripProgressBar EinToolStripProgressBar { get; set; }
        public ToolStripLabel EinToolStripLabel { get; set; }
        public ProgressBar EinProgressBar { get; set; }
        public Label EinTabellenLabel { get; set; }
        #endregion

        #region Konstruktor und Initialisierung

        /// <summary>
        /// Creates the helper for one main form: checks the marker files, opens a time-stamped log
        /// in the temp directory and clears the progress hooks. No database is opened here; each
        /// operation connects on its own.
        /// </summary>
        public Historisierung(FormHaupt frmHaupt)
        {
            m_fgSYVELIO = false;
            // Either marker file switches on m_fgSYVELIO; the check runs once per instance, so a drive
            // mapped after construction is not seen.
            if (File.Exists("X:\\MusterZalvaren\\_Verwaltung\\[-MusterZalvaren Identifikation Muster-].txt") ||
                File.Exists("X:\\Musterhaus\\MusterZalvaren\\Verwaltung\\[-MusterZalvaren Identifikation Muster-].txt"))
            {
                m_fgSYVELIO = true;
            }

            m_FormHaupt = frmHaupt;

            // Log-Datei im Temp-Verzeichnis
            m_LogDatei = Path.Combine(Path.GetTempPath(), string.Format("Historisierung{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log",
                DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day,
                DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
            // The file name built above holds the creation time as year, two-digit month and day,
            // then hour-minute-second. Logs therefore sort by time, and two instances created in
            // the same second share one file. The log is written at level Normal.
            m_Log = new Log(m_LogDatei, Log.Stufe.Normal);
            m_fgZeigeLog = false;
            m_fgLogAngezeigt = false;

            EinToolStripProgressBar = null;
            EinToolStripLabel = null;
            EinProgressBar = null;
            EinTabellenLabel = null;
        }

        private bool Init()
        {
            // Verbindung wie im Haupt-Formular
            m_DB = new syneVo.DBFactory();
            // Provider and connection string are copied from the main form so this instance opens
            // its own connection to the same database. A connect exception is shown in full and
            // ends Init with false before any data source is touched.
            m_DB.VerbindungsString = m_FormHaupt.m_DB.VerbindungsString;
            m_DB.Provider = m_FormHaupt.m_DB.Provider;
            m_DBMS = m_FormHaupt.m_DBMS;
            try
            {
                m_DB.Verbinden(m_DB.Provider, m_DB.VerbindungsString);
            }
            catch (Exception ex)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Verbindung zur Datenbank fehlgeschlagen!\r\n\r\nAusnahme:\r\n{0}\r\n", ex.ToString()));
                return false;
            }

            // Datenquelle der Historisierung verbinden (der Name ist noch leer: DatenQuelleVerbinden verbindet
            // nur, wenn er vom gewünschten abweicht)
            m_DatenQuellenNameHist = "";
            m_DatenQuellenNameReferenz = "";
            // Fresh factories on every Init call. Only the history source is connected below;
            // m_DBReferenz is created but not connected by Init.
            m_DBHist = new DBFactory();
            m_DBReferenz = new DBFactory();
            // Connects the source named in the table's Datenquelle_Historisierung through the main
            // form. On failure Init stops before the parameter MDB is opened.
            if (!m_FormHaupt.DatenQuelleVerbinden(m_FormHaupt.m_TabellenInfo.Datenquelle_Historisierung, ref m_DBHist, ref m_DBMSHist, ref m_DatenQuellenNameHist))
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Verbindung mit Datenquelle '{0}' fehlgeschlagen!", m_FormHaupt.m_TabellenInfo.Datenquelle_Historisierung));
                return false;
            }

            // Parameterdatenbank verbinden
            m_MDBParaPfad = m_FormHaupt.m_MDBParaPfad;
            // The parameter MDB is connected last. Callers treat any false from Init alike and
            // call VerbindungenSchliessen afterwards.
            if (!ParaDBVerbinden())
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Verbindung zur cvUDV MDB fehlgeschlagen!"));
                return false;
            }
            return true;
        }

        private bool ParaDBVerbinden()
        {
            // The Jet OLE DB provider name is fetched first because the connection string built by
            // GibVerbindungsString starts with it.
            m_DBPara = new DB();
            OleDbDienste.GibJetOleDbProvider(out m_JetProvider);

            string VerbindungsString = string.Empty;
            try
            {
                // Any exception while building the string, including the one rethrown for a
                // missing config entry, is logged and turned into false. Callers only ever see a
                // bool.
                VerbindungsString = GibVerbindungsString();
            }
            catch (Exception ex)
            {
                m_Log?.Eintrag(Log.Wichtigkeit.Fehler, string.Format("Verbindungsstring ermitteln fehlgeschlagen!\r\n\r\nAusnahme:\r\n{0}\r\n", ex.ToString()));
                return false;
            }

            // The outcome of Verbinden is the method's result.
            if (!m_DBPara.Verbinden(VerbindungsString))
            {
                return false;
            }
            return true;
        }

        private string GibVerbindungsString()
        {
            try
            {
                // The password is read from the app settings of the executing assembly's own
                // config file and decrypted with TripleDes. It is combined with the provider and
                // m_MDBParaPfad as the data source.
                string Passwort = StringVerschluesselung.TripleDes.Decrypt(
                    ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location).AppSettings.Settings["PasswortParameterMdb"].Value);
                return string.Format("{0};Data Source={1};Persist Security Info=False;Jet OLEDB:Database Password={2}", m_JetProvider, m_MDBParaPfad, Passwort);
            }
            catch (NullReferenceException)
            {
                // A missing PasswortParameterMdb entry makes the settings lookup return null, so
                // .Value throws NullReferenceException. The hint is shown and the exception
                // rethrown for ParaDBVerbinden to log. Other exceptions, for example from
                // decryption, reach the caller without this hint.
                SYVELIO.MeldungsFenster.Zeigen("Verbindung zu cvUDV.mdb fehlgeschlagen! Gibt es in der app.config einen Eintrag \"PasswortParameterMdb\"?");
                throw;
            }
        }
        #endregion

        #region Hilfsfunktionen

        /// <summary>
        /// Checks only that exactly one grid row is selected. For zero or several rows it shows a
        /// message and returns false.
        /// </summary>
        public bool FindeSQLFelder()
        {
            // Quellendatenbank holen und prüfen, ob eine Tabelle selektiert ist
            if (m_FormHaupt.m_DataGrid.SelectedRows.Count != 1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Bitte wählen Sie genau eine Tabelle!"));
                return false;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Writes an initial history entry for each field of every selected record. Each record is
        /// re-read by key from the main table, and the main form builds one history SQL per column.
        /// The statements run on the history data source, one transaction per record. Outside write
        /// mode only a message is shown and true is returned.
        /// </summary>
        public bool InitialisiereDatensaetze()
        {
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Funktion ist nur im Schreibmodus ausführbar!"));
                return true;
            }
            
            DataGridViewSelectedRowCollection selectedRows = m_FormHaupt.m_DataGrid.SelectedRows;
            // With no selected row the method ends with false before any connection is opened.
            if (selectedRows.Count < 1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Bitte wählen Sie mindestens einen Datensatz"));
                return false;
            }

            // die Spalte der Id ermitteln
            string Id = m_FormHaupt.m_TabellenInfo.SchluesselFeld;
            // The grid column is looked up by the table's SchluesselFeld, the same field the
            // SELECT below filters on, so the lookup hits the right record.
            int SpaltenIndexId = SpaltenIndex(m_FormHaupt.m_DataGrid, Id, true);
            if (SpaltenIndexId == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht finden!", Id));
                return false;
            }

            // Parameterdatenbank verbinden;
            if (!Init())
            {
                // Init has already shown its own message. This adds a general one, and
                // VerbindungenSchliessen is called for whatever Init managed to open.
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Initialisierung fehlgeschlagen!"));
                VerbindungenSchliessen();
                return false;
            }

            // FeldInfo of the key field decides below whether the key value is quoted in the
            // SELECT.
            FeldInfo FI = (FeldInfo)m_FormHaupt.m_MapFeldInfo[m_FormHaupt.m_TabellenInfo.SchluesselFeld];
            // The label's previous visibility is kept so every later exit can restore it.
            bool fgPBTodoSichtbar = m_FormHaupt.lbProgressBar.Visible;
            m_FormHaupt.lbProgressBar.Visible = true;

            EinToolStripProgressBar = m_FormHaupt.pbSQLite;
            EinToolStripLabel = m_FormHaupt.lbProgressBar;

            Stopwatch SW = new Stopwatch();
            SW.Start();

            // Progress is sized to the number of selected records and advanced with a 1-based
            // counter; for 3 records it shows 1, 2, 3.
            FortschrittInit(selectedRows.Count);

            string SQL;
            string Wert;
            for (int i = 0; i < selectedRows.Count; i++)
            {
                FortschrittSetzen((i + 1).ToString());

                // Key value of the current row, taken from the key column found above.
                Wert = selectedRows[i].Cells[SpaltenIndexId].Value.ToString();

                // For a String key the value is quoted and inner apostrophes are doubled, so a'b
                // becomes 'a''b'. Other types are inserted as they are, giving for example WHERE
                // ID = 42.
                SQL = string.Format("SELECT * FROM {0} WHERE {1} = {2}",
                    m_FormHaupt.m_TabellenInfo.Tabelle,
                    m_FormHaupt.m_TabellenInfo.SchluesselFeld,
                    FI.FeldTyp == "String" ? "'" + Wert.Replace("'", "''") + "'" : Wert);

                m_Log?.Eintrag(Log.Wichtigkeit.Information, string.Format("      \t  Id: {0}", Wert));
                // The query runs on the main form's connection. On failure the reader is closed so
                // no open reader remains there, the label is restored and the connections are
                // closed.
                if (!m_FormHaupt.m_DB.SQLAbfrage(SQL))
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("SQL fehlgeschlagen!\r\n\r\n{0}", SQL));
                    if (m_FormHaupt.m_DB.Reader != null)
                        if (!m_FormHaupt.m_DB.Reader.IsClosed) m_FormHaupt.m_DB.Reader.Close();
                    m_FormHaupt.lbProgressBar.Visible = fgPBTodoSichtbar;
                    VerbindungenSchliessen();
                    return false;
                }

                // Statements are collected while the reader is open and executed only after it has
                // been closed.
                List<string> SQLs = new List<string>();

                // Only the first result row is read. If the key matches nothing, SQLs stays empty
                // and an empty transaction is run.
                if (m_FormHaupt.m_DB.Reader.Read())
                {
                    string m_FeldName;
                    for (int y = 0; y < m_FormHaupt.m_DB.Reader.FieldCount; y++)
                    {
                        // The map lookup uses the upper-cased column name. A column without
                        // FeldInfo falls back to type String and an empty alias.
                        m_FeldName = m_FormHaupt.m_DB.Reader.GetName(y).ToUpper();
                        string FeldWert = m_FormHaupt.m_DB.Reader[y].ToString().Trim();

                        // den FeldTyp vom MapFeldInfo holen
                        string FeldTyp = "String";
                        string FeldAlias = "";
                        FeldInfo fi = (FeldInfo)m_FormHaupt.m_MapFeldInfo[m_FeldName];
                        if (fi != null)
                        {
                            FeldTyp = fi.FeldTyp;
                            FeldAlias = fi.FeldAlias;
                        }

                        // One history statement per column. It carries the record key Wert, the
                        // table's Bezeichner label and value, the action "Einfügen" and a source
                        // text marking a manual run.
                        string SQLString = m_FormHaupt.GibHistorisierungsSQL(
                            m_FormHaupt.m_TabellenInfo.DatenQuelle,
                            m_FormHaupt.m_TabellenInfo.Tabelle,
                            m_FormHaupt.m_TabellenInfo.Id,
                            m_FeldName,
                            FeldAlias,
                            FeldWert,
                            FeldTyp,
                            Wert,
                            m_FormHaupt.m_TabellenInfo.Bezeichner + ": " + m_FormHaupt.m_TabellenInfo.BezeichnerWert,
                            "Einfügen",
                            "manuell (per Sonderfunktion)");

                        SQLs.Add(SQLString);
                    }
                }
                // The reader is closed before the next record's query reuses the main connection.
                if (m_FormHaupt.m_DB.Reader != null)
                    if (!m_FormHaupt.m_DB.Reader.IsClosed) m_FormHaupt.m_DB.Reader.Close();

                // One transaction per record. A failing statement rolls back only this record's
                // entries, records processed earlier stay committed, and the method stops with
                // false.
                m_DBHist.TransaktionBeginnen();
                foreach (string SQLString in SQLs)
                {
                    if (!m_DBHist.SQLAktion(SQLString))
                    {
                        m_DBHist.TransaktionAbbrechen();
                        SYVELIO.MeldungsFenster.Zeigen(string.Format("SQL fehlgeschlagen!\r\n\r\n{0}", SQLString));
                        m_FormHaupt.lbProgressBar.Visible = fgPBTodoSichtbar;
                        VerbindungenSchliessen();
                        return false;
                    }
                }
                m_DBHist.TransaktionBeenden();
            }

            // The measured time covers the reads and writes of all records.
            SW.Stop();

            // Fortschrittsanzeige ausblenden
            if (EinToolStripProgressBar != null)
            {
                EinToolStripProgressBar.Visible = false;
            }

            if (EinToolStripProgressBar != null)
            {
                // With a progress bar the message includes the duration, for example 2345 ms shows
                // as 2.3 seconds with the culture's decimal separator; otherwise a plain
                // confirmation is shown.
                MessageBox.Show(string.Format("Dauer: {0:0.0} Sekunden", SW.ElapsedMilliseconds / 1000.0), 
                    "Datensätze initialisiert.", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show("Datensätze initialisiert.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            // Success path: the label's visibility is restored and the connections are closed, as
            // on the error paths.
            m_FormHaupt.lbProgressBar.Visible = fgPBTodoSichtbar;
            VerbindungenSchliessen();
            return true;
        }

        /// <summary>
        /// Collects the key values of all selected rows and hands them to Schnappschuss with the
        /// parameter MDB path and the table Id. A row whose grid has no column bound to
        /// SchluesselFeld adds nothing. Missing FeldInfo for the key aborts the whole call with
        /// false.
        /// </summary>
        public bool DatensatzSchnappschussErstellen()
        {
            if (m_FormHaupt.m_DataGrid.SelectedRows.Count < 1)
            {
                SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Datensatz!");
                return false;
            }

            // SQLAnweisungen je selektierten Tabelleneintrag
            List<string> Werte = new List<string>();
            foreach (DataGridViewRow dgRow in m_FormHaupt.m_DataGrid.SelectedRows)
            {
                // die Id bzw. ihren SchluesselFeld ermitteln
                for (int m_Id = 0; m_Id < dgRow.Cells.Count; m_Id++)
                {
                    // The cell index equals the column index, so Columns[m_Id] describes the cell
                    // being examined.
                    string DataPropName = m_FormHaupt.m_DataGrid.Columns[m_Id].DataPropertyName;

                    if (DataPropName == m_FormHaupt.m_TabellenInfo.SchluesselFeld)
                    {
                        FeldInfo FI = (FeldInfo)m_FormHaupt.m_MapFeldInfo[DataPropName];

                        if (FI == null)
                        {
                            SYVELIO.MeldungsFenster.Zeigen("Feldinfo konnte nicht gelesen werden!");
                            return false;
                        }

                        Werte.Add(dgRow.Cells[m_Id].Value.ToString());
                        break;
                    }
                }
            }

            // Key values are passed as text whatever the key's type; this path opens no
            // connections itself.
            if (!Schnappschuss(m_FormHaupt.m_MDBParaPfad, m_FormHaupt.m_TabellenInfo.Id, Werte))
            {
                SYVELIO.MeldungsFenster.Zeigen("Schnappschuss erstellen fehlgeschlagen!");
                return false;
            }

            SYVELIO.MeldungsFenster.Zeigen(string.Format("Schnappschuss erstellen durchgeführt."));
            return true;
        }

        /// <summary>
        /// Calls Schnappschuss with null for both the table Id and the key list, unlike the
        /// per-record variant, and reports the result.
        /// </summary>
        public bool SchnappschuesseErstellen ()
        {          
            if (!Schnappschuss(m_FormHaupt.m_MDBParaPfad, null, null))
            {
                SYVELIO.MeldungsFenster.Zeigen("Schnappschuesse erstellen fehlgeschlagen!");
                return false;
            }

            SYVELIO.MeldungsFenster.Zeigen(string.Format("Schnappschuesse erstellen durchgeführt."));
            return true;
        }

        #region zur Historie-Anzeige gehörende sonstige Methoden (z.b. Konvertieren oder Speichern)           

        /// <summary>
        /// öffnet die Historie-Installation (Historisierung für eine Haupttabelle mittels Trigger-SQL-Anweisungen)
        /// </summary>
        /// <returns></returns>
        public bool OracleTabellenInstallieren()
        {
            // Outside write mode only a message is shown and true is returned, so callers see no
            // failure.
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Funktion ist nur im Schreibmodus ausführbar!"));
                return true;
            }
            DataGridViewSelectedRowCollection selectedRows = m_FormHaupt.m_DataGrid.SelectedRows;
            if (selectedRows.Count != 1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Bitte wählen Sie genau eine Datenquelle!"));
                return false;
            }
            // The data source is taken from the selected row's "Name" column, located with the
            // syneVo.Sonderfunktionen helper on the main form.
            int SpaltenIndexId = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Name", true);
            if (SpaltenIndexId == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte 'Name' nicht finden!"));
                return false;
            }
            m_Datenquelle = selectedRows[0].Cells[SpaltenIndexId].Value.ToString().Trim();

            // Parameterdatenbank verbinden;
            m_MDBParaPfad = m_FormHaupt.m_MDBParaPfad;
            // This path does not call Init. It opens the parameter MDB, determines the DB user and
            // connects the chosen data source, in that order, and closes connections on any
            // failure.
            if (!ParaDBVerbinden())
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Verbindung zur cvUDV MDB fehlgeschlagen!"));
                VerbindungenSchliessen();
                return false;
            }

            // Ermitteln des DB-Benutzers wg. Historisations-Installation in HistoryTable/-Trigger unter Oracle muessen alle Aktionen 'benutzer.' vorangestellt werden muessen!
            if (!HoleDBBenutzer())
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Der DB Benutzer konnte nicht ermittelt werden!"));
                VerbindungenSchliessen();
                return false;
            }

            // Datenquelle verbinden
            if (!DatenQuelleVerbinden(m_Datenquelle))
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Verbindung mit Datenquelle fehlgeschlagen!"));
                VerbindungenSchliessen();
                return false;
            }

            // Fenster aufbauen
            if (!FormInstallationAufbauen())
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Die Form konnte nicht aufgebaut werden!"));
                VerbindungenSchliessen();
                return false;
            }
            // ShowDialog throws for a form that is already visible, so the form is hidden first
            // and ShowDialog makes it visible, which fires the handler below.
            m_FormInstallation.Visible = false;
            // Mono sperrt beim ShowDialog alle offenen Fenster, auch dieses schon einmal gezeigte: beim Anzeigen freigeben
            m_FormInstallation.VisibleChanged += (s, e) => { if (m_FormInstallation.Visible) m_FormInstallation.Enabled = true; };
            // Blocks until the window closes. Its result is not evaluated, so the method returns
            // true whatever the user chose.
            m_FormInstallation.ShowDialog();

            VerbindungenSchliessen();
            return true;
        }

        /// <summary>
        /// zeigt für einen ausgewählten Datensatz dessen Historie (ggf. inkl. verlinkter Tabellen, resp.Hierarchie-Daten)
        /// </summary>
        /// <returns></returns>
        public bool ZeigeHistorie()
        {
            // der gewählte Grid und die gewählte Spalte --> als Feldname und Feldalias angeben
            if (m_FormHaupt.m_DataGrid.SelectedCells.Count != 1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Bitte wählen Sie genau ein Feld!"));
                // A wrong selection counts as handled: a message is shown, true is returned and
                // nothing is opened.
                return true;
            }
            // The selected column's header text serves as the field alias, and the main form maps
            // it back to the field name.
            m_FeldAlias = m_FormHaupt.m_DataGrid.Columns[m_FormHaupt.m_DataGrid.SelectedCells[0].ColumnIndex].HeaderText;
            m_FormHaupt.FeldNameAusAlias(m_FeldAlias, ref m_FeldName);

            // die Id bzw. ihren SchluesselFeld ermitteln
            int SpaltenIndexId = SpaltenIndex(m_FormHaupt.m_DataGrid, m_FormHaupt.m_TabellenInfo.SchluesselFeld, true);
            if (SpaltenIndexId == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte 'Id' nicht finden!"));
                VerbindungenSchliessen();
                return false;
            }
            // The record key comes from the row of the selected cell, so a single selected cell is
            // enough and no row selection is needed.
            m_DatensatzId = m_FormHaupt.m_DataGrid.Rows[m_FormHaupt.m_DataGrid.SelectedCells[0].RowIndex].Cells[SpaltenIndexId].Value.ToString().Trim();

            // Datenquelle muss NICHT die gleiche sein wie im Haupt-Formular, kann für verlinkte Tabellen anders sein!
            m_DatenQuellenNameHist = m_FormHaupt.m_TabellenInfo.Datenquelle_Historisierung;

            // The wait cursor covers only connecting and loading; it ends before the window is
            // built.
            using (new WarteMausZeiger(m_FormHaupt))
            {
                // Parameterdatenbank verbinden;
                if (!Init())
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Initialisierung fehlgeschlagen!"));
                    VerbindungenSchliessen();
                    return false;
                }
                if (!HoleDatenHistorie())
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Historisierungsdaten holen fehlgeschlagen!"));
                    VerbindungenSchliessen();
                    return false;
                }
            }

            // Fenster aufbauen
            if (!FormHistorieZeigenAufbauen())
            {
                SYVELIO.MeldungsFenster.Zeigen("Beim Aufbauen der Form ist ein Fehler aufgetreten!");
                VerbindungenSchliessen();
                return false;
            }
            m_frmHistorisierung.Visible = false;
            // Mono sperrt beim ShowDialog alle offenen Fenster, auch dieses schon einmal gezeigte: beim Anzeigen freigeben
            m_frmHistorisierung.VisibleChanged += (s, e) => { if (m_frmHistorisierung.Visible) m_frmHistorisierung.Enabled = true; };
            // OK reloads the main table so a value taken over from the history becomes visible.
            // Abort reports a failed takeover, and any other result changes nothing.
            DialogResult Rv = m_frmHistorisierung.ShowDialog();
            if (Rv == DialogResult.OK)
            {
                m_FormHaupt.cmTabelleNeuLaden(null, null);
            }
            else if (Rv == DialogResult.Abort)
            {
                SYVELIO.MeldungsFenster.Zeigen("Beim Übernehmen des Wertes ist ein Fehler aufgetreten!");
            }

            VerbindungenSchliessen();
            return true;
        }

        /// <summary>
        /// zeigt das Archiv für die gewählte Tabelle (d.h. nur die gelöschten Datensätze)
        /// </summary>
        /// <returns></returns>
        public bool ZeigeArchiv()
        {
            // Same sequence as ZeigeHistorie, but without a selection check: Init, load the
            // archive, then build and show the window.
            using (new WarteMausZeiger(m_FormHaupt))
            {
                // Parameterdatenbank verbinden;
                if (!Init())
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Initialisierung fehlgeschlagen!"));
                    VerbindungenSchliessen();
                    return false;
                }
                if (!HoleDatenArchiv())
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Archivdaten holen fehlgeschlagen!"));
                    VerbindungenSchliessen();
                    return false;
                }
            }

            // Fenster aufbauen
            if (!FormArchivZeigenAufbauen())
            {
                SYVELIO.MeldungsFenster.Zeigen("Beim Aufbauen der Form ist ein Fehler aufgetreten!");
                VerbindungenSchliessen();
                return false;
            }
            m_frmArchiv.Visible = false;
            DialogResult Res = m_frmArchiv.ShowDialog();
            // OK reloads the main table after deleted records were restored; Abort reports a
            // failed restore.
            if (Res == DialogResult.OK)
            {
                m_FormHaupt.cmTabelleNeuLaden(null, null);
            }
            else if (Res == DialogResult.Abort)
            {
                SYVELIO.MeldungsFenster.Zeigen("Beim Wiederherstellen der Datensätze ist ein Fehler aufgetreten!");
            }

            VerbindungenSchliessen();
            return true;
        }

        /// <summary>
        /// zeigt die Schnappschüsse für die gewählte Tabelle
        /// </summary>
        /// <returns></returns>
        public bool ZeigeSchnappschuesse()
        {
            using (new WarteMausZeiger(m_FormHaupt))
            {
                // Parameterdatenbank verbinden;
                if (!Init())
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Initialisierung fehlgeschlagen!"));
                    VerbindungenSchliessen();
                    return false;
                }
                // Snapshot data is loaded while the wait cursor is shown; a load failure closes
                // connections and returns false.
                if (!HoleDatenSchnappschuesse())
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Schnappschussdaten holen fehlgeschlagen!"));
                    VerbindungenSchliessen();
                    return false;
                }
            }

            // Fenster aufbauen
            if (!FormSchnappschuesseZeigenAufbauen())
            {
                SYVELIO.MeldungsFenster.Zeigen("Beim Aufbauen der Form ist ein Fehler aufgetreten!");
                VerbindungenSchliessen();
                return false;
            }
            m_frmSchnappschuesse.Visible = false;
            // Mono sperrt beim ShowDialog alle offenen Fenster, auch dieses schon einmal gezeigte: beim Anzeigen freigeben
            m_frmSchnappschuesse.VisibleChanged += (s, e) => { if (m_frmSchnappschuesse.Visible) m_frmSchnappschuesse.Enabled = true; };
            // The window's result is ignored, and no table reload follows whatever it returns.
            m_frmSchnappschuesse.ShowDialog();

            VerbindungenSchliessen();
            return true;
        }

        /// <summary>
        /// zeigt alle historisierten Änderungen für die gewählte Tabelle
        /// </summary>
        /// <returns></returns>
        public bool ZeigeAlleAenderungen()
        {
            using (new WarteMausZeiger(m_FormHaupt))
            {
                // Parameterdatenbank verbinden;
                if (!Init())
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Initialisierung fehlgeschlagen!"));
                    VerbindungenSchliessen();
                    return false;
                }
                // HoleAlleDaten loads every recorded change of the table before the window is
                // built.
                if (!HoleAlleDaten())
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Alle Historisierungsdaten holen fehlgeschlagen!"));
                    VerbindungenSchliessen();
                    return false;
                }
            }

            // Fenster aufbauen
            if (!FormAlleDatenZeigenAufbauen())
            {
                SYVELIO.MeldungsFenster.Zeigen("Beim Aufbauen der Form ist ein Fehler aufgetreten!");
                VerbindungenSchliessen();
                return false;
            }
            m_frmAlleDaten.Visible = false;
            // Mono sperrt beim ShowDialog alle offenen Fenster, auch dieses schon einmal gezeigte: beim Anzeigen freigeben
            m_frmAlleDaten.VisibleChanged += (s, e) => { if (m_frmAlleDaten.Visible) m_frmAlleDaten.Enabled = true; };
            // OK means records were restored and triggers a reload of the main table. Abort
            // reports a failed restore, and other results change nothing.
            DialogResult Res = m_frmAlleDaten.ShowDialog();
            if (Res == DialogResult.OK)
            {
                m_FormHaupt.cmTabelleNeuLaden(null, null);
            }
            else if (Res == DialogResult.Abort)
            {
                SYVELIO.MeldungsFenster.Zeigen("Beim Wiederherstellen der Datensätze ist ein Fehler aufgetreten!");
            }

            VerbindungenSchliessen();
            return true;
        }
        #endregion
    }
}
