/*
 * Copies data from a password-protected parameter Access database, and from the data sources it
 * names, into a new temporary Jet database, then moves that file to EinMdbPfad. Init must succeed
 * first. It clears old *.udv temp files, opens the parameter database, optionally connects a
 * DokuVwg database, creates the temporary file and opens m_OleDbZielVerbindung. Exportieren then
 * picks the table ids and can copy raw T_ tables unchanged. For each id it reads table and field
 * metadata, connects to that table's data source, creates a target table and inserts the rows,
 * replacing reference keys with looked-up text. The optional progress controls advance once per
 * table, and m_nZeilen counts the rows from both copy paths.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Data.OleDb;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.VisualBasic.FileIO;
using ADOX;
using ADODB;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;

namespace syneVo
{
    public class OleDbExport : IDisposable
    {
        #region public-Deklarationen
        /// <summary>
        /// The folder of this path is the base for every relative database path resolved below.
        /// </summary>
        public String EinParaPfad { get; set; }
        public String EinMdbPfad { get; set; }
        /// <summary>
        /// SQL LIKE pattern for table ids. It is used only when EinTabellen is null or empty.
        /// </summary>
        public String EinTabMuster { get; set; }
        /// <summary>
        /// When this list is non-empty it is used as given, and the T_Sachdaten_Tabellen query is
        /// skipped.
        /// </summary>
        public List<string> EinTabellen { get; set; }
        /// <summary>
        /// The four UI properties are optional. Each is null-checked before use, so a run without
        /// any of them shows no progress.
        /// </summary>
        public ToolStripProgressBar EinToolStripProgressBar { get; set; }
        public ToolStripLabel EinToolStripLabel { get; set; }
        public ProgressBar EinProgressBar { get; set; }
        public Label EinTabellenLabel { get; set; }

        /// <summary>
        /// Sets the defaults: pattern "%" matches every table id and no progress controls are set.
        /// It also fetches the Jet provider string, which starts every connection string built in
        /// this class.
        /// </summary>
        public OleDbExport()
        {
            EinTabMuster = "%";
            EinToolStripProgressBar = null;
            EinToolStripLabel = null;
            EinProgressBar = null;
            EinTabellenLabel = null;
            SYVELIO.OleDbDienste.GibJetOleDbProvider(out m_JetProvider);
        }

        /// <summary>
        /// Releases only the target connection. Exportieren disposes it as well, and
        /// OleDbConnection accepts a repeated Dispose.
        /// </summary>
        public void Dispose()
        {
            if (m_OleDbZielVerbindung != null)
                m_OleDbZielVerbindung.Dispose();
        }

        /// <summary>
        /// The finalizer routes to Dispose, so the target connection is also released when no
        /// caller disposed it.
        /// </summary>
        ~OleDbExport()
        {
            Dispose();
        }
        #endregion

        #region private-Deklarationen
        /// <summary>
        /// Connection to the data source of the UDV table being exported. UDVDatenQuelleVerbinden
        /// replaces it whenever the source name changes.
        /// </summary>
        private SYVELIO.DBFactory m_DB = new SYVELIO.DBFactory();
        /// <summary>
        /// Parameter database. All metadata queries go through it and share its single Reader, so
        /// each reader is closed before the next query.
        /// </summary>
        private SYVELIO.DB m_DBPara = new SYVELIO.DB();
        /// <summary>
        /// Stays null unless the parameter table holds a DokuVwg path, and then the DokuVwg table
        /// copy is skipped.
        /// </summary>
        private SYVELIO.DB m_DBDokuVwg;
        /// <summary>
        /// Opened by Init and used by every CREATE and INSERT in this class. Exportieren disposes
        /// it before the file is copied.
        /// </summary>
        public OleDbConnection m_OleDbZielVerbindung;
        /// <summary>
        /// GetTempFileName creates a .tmp file, and the appended ".udv" yields a new name beside
        /// it, e.g. "tmpA1.tmp" becomes "tmpA1.tmp.udv". The ADOX catalog can therefore create the
        /// database at this path.
        /// </summary>
        public String m_TmpMdbPfad = Path.GetTempFileName() + ".udv";
        /// <summary>
        /// Name of the source m_DB is connected to. It starts empty, so the first
        /// UDVDatenQuelleVerbinden call always connects.
        /// </summary>
        private String m_DatenQuellenName = "";
        /// <summary>
        /// Refilled for each table by UDVFeldInfoLesen. Its order decides column, parameter and
        /// SELECT order.
        /// </summary>
        private List<FeldInfo> m_FeldInfoListe = new List<FeldInfo>();
        /// <summary>
        /// Running total of inserted rows across all tables. It is shown in the closing message.
        /// </summary>
        private long m_nZeilen;
        private string m_JetProvider;
        #endregion

        #region Init()
        /// <summary>
        /// Returns false at the first failing step, after showing a message for most failures.
        /// Steps: clear temp files, open the parameter database, optionally open DokuVwg, create
        /// the target file, open the target connection.
        /// </summary>
        public bool Init()
        {
            string sSQL, sConnect, sVerbindung;

            // Removes *.udv files left in the temp folder. Files that cannot be deleted, such as
            // files still in use, are skipped silently.
            foreach (String File in Directory.GetFiles(Path.GetDirectoryName(m_TmpMdbPfad), "*.udv"))
            {
                try
                {
                    System.IO.File.Delete(File);
                }
                catch (Exception)
                {
                }
            }

            sConnect = string.Empty;
            // GibVerbindungsString shows its own hint for a missing setting and rethrows. Any
            // exception ends Init with false after a message box.
            try { sConnect = GibVerbindungsString(); }
            catch (Exception ex) { MessageBox.Show(ex.Message); return false; }

            if (!m_DBPara.Verbinden(sConnect))
                return false;

            /****************** datenbankübergreifende Ausspielung aus DokuVwg ***********************/
            sSQL = "SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = 'DokuVwg > MdbPfad'";
            if (!m_DBPara.SQLAbfrage(sSQL))
                return false;

            // The DokuVwg connection is made only when the parameter row exists. Without it
            // Exportieren skips the DokuVwg copy.
            if (m_DBPara.Reader.Read())
            {
                sVerbindung = m_DBPara.Reader["Wert"].ToString().Trim();
                m_DBPara.Reader.Close();
                // The pattern matches a value that starts with a backslash or contains a colon,
                // which is treated as absolute. Any other value is resolved against the parameter
                // database folder, e.g. "Doku\x.mdb" with EinParaPfad "D:\P\para.mdb" becomes
                // "D:\P\Doku\x.mdb".
                if (!Regex.IsMatch(sVerbindung, @"^\\|:"))
                    sVerbindung = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(EinParaPfad), sVerbindung));
                sConnect = string.Format("{0};Data Source={1};Persist Security Info=False", m_JetProvider, sVerbindung);
                m_DBDokuVwg = new SYVELIO.DB();
                if (!m_DBDokuVwg.Verbinden(sConnect))
                    return false;
            }

            /***************** Zieldatenbank anlegen *****************************/
            try
            {
                // ADOX creates an empty database file. Engine Type 5 selects the Jet 4 format.
                ADOX.CatalogClass cat = new ADOX.CatalogClass();
                sConnect = string.Format("{0};Data Source={1};Jet OLEDB:Engine Type=5", m_JetProvider, m_TmpMdbPfad);
                cat.Create(sConnect);
                // The ADOX connection is closed and detached so the catalog no longer holds the
                // new file open when OleDbConnection opens it.
                ADODB.Connection cn = (ADODB.Connection)cat.ActiveConnection;
                if (cn != null)
                {
                    cn.Close();
                }
                cat.ActiveConnection = null;
            }
            catch (Exception ex)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("kann '{0}' nicht anlegen!\n\n{1}\n\n{2}", m_TmpMdbPfad, ex.Message, ex.StackTrace));
                return false;
            }

            // The target file is created without a database password, so none is passed here.
            sConnect = string.Format("{0};Data Source={1};Persist Security Info=False", m_JetProvider, m_TmpMdbPfad);
            m_OleDbZielVerbindung = new OleDbConnection(sConnect);
            try { m_OleDbZielVerbindung.Open(); }
            catch (Exception ex) { SYVELIO.MeldungsFenster.Zeigen(ex.Message); return false; }

            return true;
        }
        #endregion

        #region Exportieren()
        /// <summary>
        /// Requires a successful Init, because it uses m_DBPara and m_OleDbZielVerbindung.
        /// Per-table results are not checked, so a failing table reports its own message and the
        /// loop goes on. The method returns false only when the table-id query fails.
        /// </summary>
        public bool Exportieren()
        {
            string sSQL;

            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();

            // einmal abfüllen und dann daraus lesen
            List<string> TabellenListe;
            if (EinTabellen == null || EinTabellen.Count == 0)
            {
                TabellenListe = new List<string>();
                // Quotes in the pattern are doubled by SQLText. Ids starting with "Verwaltung >
                // UDV " are excluded, and the ids are sorted.
                sSQL = string.Format("SELECT ID From T_Sachdaten_Tabellen WHERE Id LIKE '{0}' AND Id NOT LIKE 'Verwaltung > UDV %' ORDER BY 1", SQLText(EinTabMuster));
                if (!m_DBPara.SQLAbfrage(sSQL))
                    return false;
                OleDbDataReader rs = m_DBPara.Reader;
                while (rs.Read())
                {
                    string sTabId = rs["Id"].ToString();
                    TabellenListe.Add(sTabId);
                }
                rs.Close();
            }
            else
                TabellenListe = EinTabellen;

            // The progress maximum counts only the UDV tables. The raw table copies below do not
            // advance it.
            FortschrittInit(TabellenListe.Count);

            // Copies every parameter table whose name matches "^T_" under the prefix "_UDV:", e.g.
            // T_Sachdaten_Tabellen becomes `_UDV:T_Sachdaten_Tabellen`. DokuVwg tables starting
            // with T_Dokumente get "_DokuVwg:".
            if (_internaAusspielen)
            {
                TabellenExportieren(m_DBPara, "^T_", "_UDV:", "`");
                if (m_DBDokuVwg != null)
                    TabellenExportieren(m_DBDokuVwg, "^T_Dokumente", "_DokuVwg:", "`");
            }

            foreach (string sTabId in TabellenListe)
            {
                FortschrittSetzen(sTabId);
                UDVTabelleExportieren(sTabId);
            }

            // The target connection must be closed so the temporary file can be copied or renamed.
            m_OleDbZielVerbindung.Dispose();

            stopWatch.Stop();

            if (EinTabellenLabel != null)
            {
                EinTabellenLabel.Text = string.Format("kopieren von '{0}' nach '{1}'", m_TmpMdbPfad, EinMdbPfad);
                Application.DoEvents();
            }
            try
            {
                // For "Sonderexport_" names the temp file is renamed in the temp folder to the
                // target file name, after any same-named file there is removed. It is then moved
                // with shell dialogs, and a cancel there throws nothing. Other names are copied
                // over the target and the temp file is deleted.
                if (Path.GetFileName(EinMdbPfad).StartsWith("Sonderexport_"))
                {
                    string sAuskunftPfad = Path.Combine(Path.GetDirectoryName(m_TmpMdbPfad), Path.GetFileName(EinMdbPfad));
                    if (File.Exists(sAuskunftPfad))
                        File.Delete(sAuskunftPfad);
                    FileSystem.RenameFile(m_TmpMdbPfad, Path.GetFileName(EinMdbPfad));
                    FileSystem.MoveFile(sAuskunftPfad, EinMdbPfad, UIOption.AllDialogs, UICancelOption.DoNothing);
                }
                else
                {
                    File.Copy(m_TmpMdbPfad, EinMdbPfad, true);
                    File.Delete(m_TmpMdbPfad);
                }
            }
            catch (Exception ex) { SYVELIO.MeldungsFenster.Zeigen(ex); }
            if (EinToolStripProgressBar != null)
                EinToolStripProgressBar.Visible = false;
            // Shown only when a tool-strip progress bar was supplied. N0 groups thousands by
            // culture, and the milliseconds divided by 1000.0 give seconds with one decimal, e.g.
            // 3456 ms shows as 3.5.
            if (EinToolStripProgressBar != null)
                MessageBox.Show(string.Format("Datensätze: {0:N0}\n\nDauer: {1:0.0} Sekunden", m_nZeilen, stopWatch.ElapsedMilliseconds / 1000.0), "Export nach SQLite", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

            return true;
        }
        #endregion


        /// <summary>
        /// Reads the setting PasswortParameterMdb from the executing assembly's config file and
        /// decrypts it with TripleDes.Decrypt. It returns a Jet connection string for EinParaPfad
        /// with that database password. A missing key makes the settings indexer return null, so
        /// .Value throws NullReferenceException; a hint box is shown and the exception rethrown.
        /// </summary>
        private string GibVerbindungsString()
        {
            try
            {
                string sPasswort = StringVerschluesselung.TripleDes.Decrypt(System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Reflection.Assembly.GetExecutingAssembly().Location).AppSettings.Settings["PasswortParameterMdb"].Value);
                return string.Format("{0};Data Source={1};Persist Security Info=False;Jet OLEDB:Database Password={2}", m_JetProvider, EinParaPfad, sPasswort);
            }
            catch(NullReferenceException)
            {
                MessageBox.Show("Access-Export wird beendet. \r\nGibt es in der app.config einen Eintrag \"PasswortParameterMdb\"?", "cvUDV", MessageBoxButtons.OK, MessageBoxIcon.Error);
                throw;
            }
        }
        #region private-Methoden
        /// <summary>
        /// When true, UDV columns are named after FeldInfo.Name with brackets turned into
        /// parentheses. When false they use the raw FeldName. Default true.
        /// </summary>
        public bool SpaltenNamenAufloesen
        {
            get { return _spaltenNamenAufloesen; }
            set { _spaltenNamenAufloesen = value; }
        }
        private bool _spaltenNamenAufloesen = true;

        /// <summary>
        /// When true, fields with a Referenz_SQL become TEXT(255) columns, and their key values are
        /// replaced by the looked-up text. Default true.
        /// </summary>
        public bool ReferenzenAufloesen
        {
            get { return _referenzenAufloesen; }
            set { _referenzenAufloesen = value; }
        }
        private bool _referenzenAufloesen = true;

        /// <summary>
        /// When true, the raw T_ tables are copied and each UDV table gets a trailing
        /// _UDVSortierIndex column holding the 1-based read order. Default true.
        /// </summary>
        public bool InternaAusspielen
        {
            get { return _internaAusspielen; }
            set { _internaAusspielen = value; }
        }
        private bool _internaAusspielen = true;

        /// <summary>
        /// When true, target tables are named after the table Id. Otherwise SQLiteTabellenName is
        /// used, unless it is empty, in which case the Id is still used.
        /// </summary>
        public bool TabellenNamenAusIdUebernehmen
        {
            get { return _tabellenNamenAusIdUebernehmen; }
            set { _tabellenNamenAusIdUebernehmen = value; }
        }
        private bool _tabellenNamenAusIdUebernehmen = true;

        /// <summary>
        /// Doubles single quotes so the value can sit inside a '...' SQL literal, e.g. O'Neil
        /// becomes O''Neil. Null stays null.
        /// </summary>
        private static string SQLText(string sWert)
        {
            return sWert == null ? null : sWert.Replace("'", "''");
        }

        /// <summary>
        /// Resets each supplied bar to 0..anzahlSchritte and makes it visible. FortschrittSetzen
        /// then adds one per table.
        /// </summary>
        private void FortschrittInit(int anzahlSchritte)
        {
            if (EinToolStripProgressBar != null)
            {
                EinToolStripProgressBar.Visible = true;
                EinToolStripProgressBar.Minimum = 0;
                EinToolStripProgressBar.Maximum = anzahlSchritte;
                EinToolStripProgressBar.Value = 0;
            }
            if (EinProgressBar != null)
            {
                EinProgressBar.Visible = true;
                EinProgressBar.Minimum = 0;
                EinProgressBar.Maximum = anzahlSchritte;
                EinProgressBar.Value = 0;
            }
        }

        /// <summary>
        /// Labels are set and pending UI messages processed before the increment, so the current
        /// table name is repainted during the long copy. One call per table id keeps Value within
        /// the Maximum set by FortschrittInit.
        /// </summary>
        private void FortschrittSetzen(string TabId)
        {
            if (EinTabellenLabel != null)
                EinTabellenLabel.Text = TabId;

            if(EinToolStripLabel != null)
                EinToolStripLabel.Text = TabId;

            Application.DoEvents();
            if (EinToolStripProgressBar != null)
                EinToolStripProgressBar.Value++;
            if (EinProgressBar != null)
                EinProgressBar.Value++;
        }

        /// <summary>
        /// Returns true when m_DB is connected to the named source. Names are compared
        /// case-insensitively, and an equal name reuses the current connection. Otherwise the
        /// provider and source rows are joined, and the placeholders in the provider's connection
        /// template are filled. The name is recorded before the connect attempt, so a later call
        /// with the same name returns true without retrying.
        /// </summary>
        private bool UDVDatenQuelleVerbinden(string DatenQuellenName)
        {
            string sSQL;
            // If either marker file exists, a source registered under the name plus "_SYVELIO" is
            // preferred. This lookup runs on every call, before the cache check.
            if (File.Exists("X:\\CyraRia\\_Verwaltung\\[-CyraRia Identifikation Beispielhaus-].txt") || File.Exists("X:\\Beispielhaus\\CyraRia\\Verwaltung\\[-CyraRia Identifikation Beispielhaus-].txt"))
            {
                sSQL = string.Format("SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'", SQLText(DatenQuellenName + "_SYVELIO"));
                if (m_DBPara.SQLAbfrage(sSQL) && m_DBPara.Reader.Read())
                    DatenQuellenName += "_SYVELIO";
            }

            if (string.Compare(m_DatenQuellenName, DatenQuellenName, true) == 0)
                return true;

            // The previous connection is closed before m_DB is replaced.
            m_DB.Schliessen();
            string sDBFactoryProvider = "";
            string sDBFactoryVerbindung = "";
            string sDBMS = "";
            string sDatenQuelle = "";
            string sAnmeldeName = "";
            string sKennwort = "";
            try
            {
                sSQL = string.Format("SELECT p.Provider, p.VerbindungsString, p.DBMS, q.Datenquelle, q.Anmeldename, q.Kennwort FROM T_Daten_Provider p, T_Daten_Quellen q WHERE p.Name = q.Provider AND q.Name = '{0}'", SQLText(DatenQuellenName));
                if (!m_DBPara.SQLAbfrage(sSQL))
                    return false;

                OleDbDataReader rs = m_DBPara.Reader;
                // When no source row matches, all parts stay empty and the connect attempt below
                // uses these empty values.
                if (rs.Read())
                {
                    sDBFactoryProvider = rs["Provider"].ToString();
                    sDBFactoryVerbindung = rs["VerbindungsString"].ToString();
                    sDBMS = rs["DBMS"].ToString();
                    sDatenQuelle = rs["DatenQuelle"].ToString();
                    sAnmeldeName = rs["Anmeldename"].ToString();
                    sKennwort = rs["Kennwort"].ToString();
                }
                rs.Close();
                m_DatenQuellenName = DatenQuellenName;

                // A Jet file name without a folder is placed beside the parameter database. A
                // relative path is resolved against that folder, and an absolute one is kept, e.g.
                // "daten.mdb" becomes "D:\P\daten.mdb".
                if (sDBMS == "Jet")
                {
                    if (Path.GetDirectoryName(sDatenQuelle) == "")
                        sDatenQuelle = Path.GetDirectoryName(EinParaPfad) + "\\" + sDatenQuelle;
                    else if (!Regex.IsMatch(sDatenQuelle, @"^\\|:"))
                        sDatenQuelle = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(EinParaPfad), sDatenQuelle));
                }
                // An empty password becomes "Admin", so a ^Kennwort placeholder is never replaced
                // by an empty value.
                if (sKennwort == "")
                    sKennwort = "Admin";
                // Example: template "Data Source=^Datenquelle" with source "D:\P\daten.mdb" gives
                // "Data Source=D:\P\daten.mdb".
                sDBFactoryVerbindung = sDBFactoryVerbindung.Replace("^Datenquelle", sDatenQuelle);
                sDBFactoryVerbindung = sDBFactoryVerbindung.Replace("^Anmeldename", sAnmeldeName);
                sDBFactoryVerbindung = sDBFactoryVerbindung.Replace("^Kennwort", sKennwort);

                m_DB = new SYVELIO.DBFactory();
                if (!m_DB.Verbinden(sDBFactoryProvider, sDBFactoryVerbindung))
                    return false;
            }
            catch (Exception ex)
            {
                SYVELIO.MeldungsFenster.Zeigen(ex);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Fills TabInfo from the T_Sachdaten_Tabellen row for TabId. When no row exists, its
        /// fields keep their previous values. It then resolves the DBMS of the table's source, the
        /// quoted table and key names, and the key and mother field types. Any exception, e.g.
        /// Convert.ToBoolean on a NULL NurLesen, is shown and yields false.
        /// </summary>
        private bool UDVTabellenInfoLesen(string TabId, ref TabellenInfo TabInfo)
        {
            string sSQL;
            try
            {
                sSQL = string.Format("SELECT * FROM T_Sachdaten_Tabellen WHERE Id = '{0}'", SQLText(TabId));
                if (!m_DBPara.SQLAbfrage(sSQL))
                    return false;

                OleDbDataReader rs = m_DBPara.Reader;
                if (rs.Read())
                {
                    TabInfo.Id = rs["Id"].ToString().Trim();
                    TabInfo.DatenQuelle = rs["DatenQuelle"].ToString().Trim();
                    TabInfo.MutterId = rs["MutterId"].ToString().Trim();
                    TabInfo.MutterIdFeld = rs["MutterIdFeld"].ToString().Trim();
                    TabInfo.SchluesselFeld = rs["SchlüsselFeld"].ToString().Trim();
                    TabInfo.Tabelle = rs["Tabelle"].ToString().Trim();
                    TabInfo.SQL = rs["SQL"].ToString().Trim();
                    TabInfo.SQL_MutterIdKlausel = rs["SQL_MutterIdKlausel"].ToString().Trim();
                    TabInfo.SQL_Neu = rs["SQL_Neu"].ToString().Trim();
                    TabInfo.Titel = rs["Titel"].ToString().Trim();
                    TabInfo.SQLiteTabellenName = rs["SQLiteTabellenName"].ToString();
                    TabInfo.Bezeichner = rs["Bezeichner"].ToString().Trim();
                    TabInfo.BezeichnerFeld = rs["BezeichnerFeld"].ToString().Trim();
                    TabInfo.BezeichnerPfadFeld = rs["BezeichnerPfadFeld"].ToString().Trim();
                    TabInfo.DeskriptorFeld = rs["DeskriptorFeld"].ToString().Trim();
                    TabInfo.DALSAREX_ENumFeld = rs["DALSAREX_ENumFeld"].ToString().Trim();
                    TabInfo.DALSAREX_ENum2Feld = rs["DALSAREX_ENum2Feld"].ToString().Trim();
                    TabInfo.DALSAREX_SDFName = rs["DALSAREX_SDFName"].ToString().Trim();
                    TabInfo.DALSAREX_LabelFeld = rs["DALSAREX_LabelFeld"].ToString().Trim();
                    TabInfo.DALSAREX_ToolTipFeld = rs["DALSAREX_ToolTipFeld"].ToString().Trim();
                    TabInfo.DALSAREX_RechtswertFeld = rs["DALSAREX_RechtswertFeld"].ToString().Trim();
                    TabInfo.DALSAREX_HochwertFeld = rs["DALSAREX_HochwertFeld"].ToString().Trim();
                    TabInfo.DALSAREX_LayernameFeld = rs["DALSAREX_LayernameFeld"].ToString().Trim();
                    TabInfo.NurLesen = Convert.ToBoolean(rs["NurLesen"]);
                    TabInfo.StartFilter = rs["StartFilter"].ToString().Trim();
                }
                rs.Close();

                string sDBMS = "";
                sSQL = string.Format("SELECT DBMS FROM T_Daten_Provider p, T_Daten_Quellen q WHERE p.Name = q.Provider AND q.Name = '{0}'", SQLText(TabInfo.DatenQuelle));
                if (!m_DBPara.SQLAbfrage(sSQL))
                    return false;
                rs = m_DBPara.Reader;
                if (rs.Read())
                    sDBMS = rs["DBMS"].ToString();
                rs.Close();

                // Unknown or empty DBMS names, including a source with no provider row, are all
                // mapped to Oracle.
                if (sDBMS == "Jet")
                    TabInfo.dbms = DBMS.Jet;
                else if (sDBMS == "Postgres")
                    TabInfo.dbms = DBMS.Postgres;
                else if (sDBMS == "SQLite")
                    TabInfo.dbms = DBMS.SQLite;
                else if (sDBMS == "SQL Server")
                    TabInfo.dbms = DBMS.SQLServer;
                else
                    TabInfo.dbms = DBMS.Oracle;

                // Jet quotes names with backticks and the other systems with double quotes, e.g.
                // Kunden becomes `Kunden` for Jet and "Kunden" otherwise.
                char Trenner = '"';
                if (TabInfo.dbms == DBMS.Jet)
                    Trenner = '`';

                TabInfo.TabelleMitTrenner = Trenner + TabInfo.Tabelle + Trenner;
                TabInfo.SchluesselFeldMitTrenner = Trenner + TabInfo.SchluesselFeld + Trenner;

                // SchluesselFeld_Typ stays unchanged when the key field has no row in
                // T_Sachdaten_Felder.
                sSQL = string.Format("SELECT FeldTyp FROM `{0}` WHERE TabellenId = '{1}' AND FeldName = '{2}'", "T_Sachdaten_Felder", SQLText(TabInfo.Id), SQLText(TabInfo.SchluesselFeld));
                if (!m_DBPara.SQLAbfrage(sSQL))
                    return false;
                if (m_DBPara.Reader.Read())
                {
                    TabInfo.SchluesselFeld_Typ = m_DBPara.Reader["FeldTyp"].ToString();
                    m_DBPara.Reader.Close();
                }

                // The mother field type is looked up only for tables that have a MutterId.
                if (TabInfo.MutterId != "")
                {
                    sSQL = string.Format("SELECT FeldTyp FROM `{0}` WHERE TabellenId = '{1}' AND FeldName = '{2}'", "T_Sachdaten_Felder", SQLText(TabInfo.Id), SQLText(TabInfo.MutterIdFeld));
                    if (!m_DBPara.SQLAbfrage(sSQL))
                        return false;
                    if (m_DBPara.Reader.Read())
                    {
                        TabInfo.MutterIdFeld_Typ = m_DBPara.Reader["FeldTyp"].ToString();
                        m_DBPara.Reader.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                SYVELIO.MeldungsFenster.Zeigen(ex);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Clears m_FeldInfoListe first, so fields of different tables never mix. Rows are sorted
        /// by FeldGruppe then FeldIndex, and the export relies on this one order for columns,
        /// parameters and the SELECT list, since rows are read by position. A NULL sichtbar makes
        /// Convert.ToBoolean throw, and the method returns false.
        /// </summary>
        private bool UDVFeldInfoLesen(string TabId)
        {
            string sSQL;
            m_FeldInfoListe.Clear();

            try
            {
                sSQL = string.Format("SELECT  * FROM T_Sachdaten_Felder WHERE T_Sachdaten_Felder.TabellenId = '{0}' ORDER BY FeldGruppe, FeldIndex", SQLText(TabId));
                if (!m_DBPara.SQLAbfrage(sSQL))
                    return false;

                OleDbDataReader rs = m_DBPara.Reader;
                while (rs.Read())
                {
                    FeldInfo FldInfo = new FeldInfo();
                    FldInfo.FeldBeschreibung = rs["FeldBeschreibung"].ToString().Trim();
                    FldInfo.FeldAlias = rs["FeldAlias"].ToString().Trim();
                    FldInfo.FeldName = rs["FeldName"].ToString().Trim();
                    FldInfo.FeldTyp = rs["FeldTyp"].ToString().Trim();
                    FldInfo.Format = rs["Format"].ToString().Trim();
                    FldInfo.Referenz_SQL = rs["Referenz_SQL"].ToString().Trim();
                    FldInfo.sichtbar = Convert.ToBoolean(rs["sichtbar"]);
                    m_FeldInfoListe.Add(FldInfo);
                }
                rs.Close();
            }
            catch (Exception ex)
            {
                SYVELIO.MeldungsFenster.Zeigen(ex);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Exports one UDV table. It reads the metadata, connects to the table's source, builds the
        /// CREATE statement and parameter list per field, then runs the table's SQL and inserts
        /// every row in one transaction. It returns false on metadata, connection, query or insert
        /// failure. Other write errors are shown with the table id, and true is returned.
        /// </summary>
        private bool UDVTabelleExportieren(string TabId)
        {
            bool bRet;
            string sFelder, sSQL, sFeldTyp, sCreateSQL, sValueStr, sSchrägStr;
            Dictionary<string, bool> Verschlagwortet = new Dictionary<string, bool>();
            // The key is the backtick-quoted field name followed by the trimmed source key, e.g.
            // `Art`3 maps to "Wohnhaus". Only the first value per key is kept.
            Dictionary<string, string> Referenzen = new Dictionary<string, string>(1000);
            // Raw field names in parameter order. Row values are matched to them by index.
            List<string> SchreibFelder = new List<string>();

            TabellenInfo Tabelle = new TabellenInfo();
            bRet = UDVTabellenInfoLesen(TabId, ref Tabelle);
            if (!bRet)
                return false;
            if (!UDVDatenQuelleVerbinden(Tabelle.DatenQuelle))
                return false;
            // Quote character for the column list sent to the source database.
            if (Tabelle.dbms == DBMS.Jet)
                sSchrägStr = '`'.ToString();
            else
                sSchrägStr = '"'.ToString();

            bRet = UDVFeldInfoLesen(TabId);
            if (!bRet)
                return false;

            OleDbParameter poledb_Parameter;
            OleDbCommand oc = new OleDbCommand();
            try
            {
                oc.Connection = m_OleDbZielVerbindung;
                try
                {
                    string sTabellenName = string.Empty;
                    if (_tabellenNamenAusIdUebernehmen || string.IsNullOrEmpty(Tabelle.SQLiteTabellenName))
                        sTabellenName = Tabelle.Id;
                    else
                        sTabellenName = Tabelle.SQLiteTabellenName;
                    oc.Parameters.Clear();
                    StringBuilder CreateSB = new StringBuilder();
                    sCreateSQL = string.Format("CREATE TABLE `{0}`\n( ", sTabellenName);
                    CreateSB.Append(sCreateSQL);
                    sFelder = "";
                    sValueStr = "";
                    int i = 0;
                    // Counterpart to the rule below: format "0.00" contains "." and so keeps its
                    // Double type.
                    string[] arDezimalTypen = { "Decimal", "Double", "Single" };

                    for (int FldInfoRow = 0; FldInfoRow < m_FeldInfoListe.Count; FldInfoRow++)
                    {
                        FeldInfo FldInfo = (FeldInfo)m_FeldInfoListe[FldInfoRow];
                        // Decimal types whose format ends in "0" and has no decimal places, e.g.
                        // "#,##0", are written as Int64.
                        if (!string.IsNullOrEmpty(FldInfo.Format) && FldInfo.Format.EndsWith("0") && !FldInfo.Format.Contains(".") && arDezimalTypen.Contains(FldInfo.FeldTyp))
                            FldInfo.FeldTyp = "Int64";
                        // i counts fields, so the ",\n" separator is added before every column
                        // except the first.
                        i += 1;
                        if (Regex.IsMatch(FldInfo.Name, "ENum", RegexOptions.IgnoreCase) || FldInfo.FeldName.ToUpper() == Tabelle.SchluesselFeld.ToUpper() || FldInfo.FeldName.ToUpper() == Tabelle.MutterIdFeld.ToUpper())
                        {
                            if (!Verschlagwortet.ContainsKey(FldInfo.Name))
                                Verschlagwortet[_spaltenNamenAufloesen ? FldInfo.Name : FldInfo.FeldName] = bRet;
                        }
                        // Reference fields are stored as text. Their Referenz_SQL, with both
                        // placeholders removed, must return columns named Schluessel and Wert. A
                        // differing source is connected for the lookup and the table's source is
                        // reconnected afterwards, so m_DB points at the table's source again
                        // before the main SELECT.
                        if (FldInfo.Referenz_SQL != "" && _referenzenAufloesen)
                        {
                            sFeldTyp = "TEXT(255)";
                            poledb_Parameter = new OleDbParameter();
                            poledb_Parameter.DbType = System.Data.DbType.String;

                            // referenztabelle aufösen
                            try
                            {
                                // Datenquelle wechseln
                                string sDatenQuelleRaus = Tabelle.DatenQuelle;
                                if (!string.IsNullOrWhiteSpace(FldInfo.AbweichendeDatenquelle))
                                    UDVDatenQuelleVerbinden(FldInfo.AbweichendeDatenquelle);

                                bRet = m_DB.SQLAbfrage(FldInfo.Referenz_SQL.Replace("^MutterIdKlausel", "").Replace("^IdKlausel", ""));
                                if (!bRet)
                                    return false;
                                DbDataReader rs = m_DB.Reader;
                                while (rs.Read())
                                {
                                    string sSchluessel = "`" + FldInfo.FeldName + "`" + rs["Schluessel"].ToString().Trim();
                                    string sWert = rs["Wert"].ToString().Trim();
                                    if (!Referenzen.ContainsKey(sSchluessel))
                                        Referenzen[sSchluessel] = sWert;
                                }
                                rs.Close();

                                if (!string.IsNullOrWhiteSpace(FldInfo.AbweichendeDatenquelle))
                                    UDVDatenQuelleVerbinden(sDatenQuelleRaus);
                            }
                            catch (Exception ex)
                            {
                                SYVELIO.MeldungsFenster.Zeigen(ex);
                                return false;
                            }
                        }
                        else if (Regex.IsMatch(FldInfo.FeldName, "Bemerk", RegexOptions.IgnoreCase) && FldInfo.FeldTyp == "String")
                        {
                            sFeldTyp = "MEMO";
                            poledb_Parameter = new OleDbParameter();
                            poledb_Parameter.DbType = System.Data.DbType.String;
                        }
                        else
                        {
                            // Starts from the upper-cased field type. SetzeOleDbParameterTyp sets
                            // the parameter type and may rewrite the column type through the ref
                            // argument.
                            poledb_Parameter = new OleDbParameter();
                            sFeldTyp = FldInfo.FeldTyp.ToUpper();
                            SYVELIO.Allgemein.SetzeOleDbParameterTyp(poledb_Parameter, FldInfo.FeldTyp, ref sFeldTyp);
                        }

                        if (i != 1)
                            CreateSB.Append(",\n");
                        // Jet object names may not contain square brackets, so "Fläche[m²]"
                        // becomes "Fläche(m²)".
                        string SpaltenName = FldInfo.Name.Replace("[", "(").Replace("]", ")");
                        SchreibFelder.Add(FldInfo.FeldName);
                        // A STRING type is written as Jet TEXT.
                        sCreateSQL = string.Format("`{0}`  {1} ", _spaltenNamenAufloesen ? SpaltenName : FldInfo.FeldName, sFeldTyp == "STRING" ? "TEXT" : sFeldTyp);
                        CreateSB.Append(sCreateSQL);

                        if (sFelder != "")
                            sFelder += ", ";
                        // The source query uses the raw FeldName, e.g. `Name` for Jet or "Name"
                        // otherwise, even when the target column carries the display name.
                        sFelder += string.Format("{0}{1}{0}", sSchrägStr, FldInfo.FeldName);
                        if (sValueStr != "")
                            sValueStr += ", ";
                        // OleDb parameters are positional, so each ? relies on the parameter added
                        // in the same iteration.
                        sValueStr += "?";
                        oc.Parameters.Add(poledb_Parameter);
                    }

                    string FeldName = string.Empty;
                    // The sort-index parameter is added last. The insert loop recognises it as the
                    // final parameter.
                    if (_internaAusspielen)
                    {
                        FeldName = "_UDVSortierIndex";
                        poledb_Parameter = new OleDbParameter();
                        poledb_Parameter.DbType = System.Data.DbType.Int32;
                        oc.Parameters.Add(poledb_Parameter);
                        sCreateSQL = string.Format(",\n[{0}]  {1} ", FeldName, "INTEGER");
                        CreateSB.Append(sCreateSQL);
                        sValueStr += ",?";
                    }
                    CreateSB.Append("\n)");


                    oc.CommandText = CreateSB.ToString();
                    oc.ExecuteNonQuery();

                    // All rows of the table go into one transaction. A return or exception inside
                    // this block disposes it uncommitted, which rolls back the inserts. The table
                    // stays created, because the CREATE ran before the transaction began.
                    using (OleDbTransaction udvTransaction = oc.Connection.BeginTransaction())
                    {
                        oc.CommandText = string.Format("INSERT INTO `{0}` VALUES( {1} )", sTabellenName, sValueStr);
                        oc.Transaction = udvTransaction;

                        string aktSchemaName = string.Empty;
                        // Npgsql and SqlClient connections get an alias, since PostgreSQL and SQL
                        // Server need a subquery in FROM to be named.
                        string sClassName = m_DB.m_DbFactory.ToString();
                        if (Regex.IsMatch(sClassName, "Npgsql", RegexOptions.IgnoreCase) || Regex.IsMatch(sClassName, "System.Data.SqlClient", RegexOptions.IgnoreCase))
                            aktSchemaName = " AS subSQLAlias";

                        // Example: column list "A", "B" with table SQL "SELECT * FROM x" gives
                        // SELECT "A", "B" FROM ( SELECT * FROM x )  AS subSQLAlias. The reader
                        // columns therefore follow SchreibFelder order.
                        sSQL = string.Format("SELECT {0} FROM ( {1} ) {2}", sFelder, Tabelle.SQL.Replace("^MutterIdKlausel", "").Replace("^IdKlausel", ""), aktSchemaName);
                        bRet = m_DB.SQLAbfrage(sSQL);
                        if (!bRet)
                            return false;
                        DbDataReader rs = m_DB.Reader;
                        int index = 0;

                        while (rs.Read())
                        {
                            Dictionary<string, string> feldWerte = new Dictionary<string, string>();
                            // i2 indexes the reader column, the parameter and SchreibFelder
                            // together. With internals on, the last parameter has no reader column
                            // and takes the running row number 1, 2, 3 and so on.
                            for (int i2 = 0; i2 < oc.Parameters.Count; i2++)
                            {
                                if (i2 == oc.Parameters.Count - 1 && _internaAusspielen)
                                    oc.Parameters[i2].Value = (++index);
                                else
                                {
                                    var sWert = rs[i2].ToString().Trim();
                                    FeldName = "`" + SchreibFelder[i2] + "`";

                                    if (sWert != "")
                                        feldWerte[SchreibFelder[i2]] = sWert;
                                    // Example: field Art with value "3" looks up "`Art`3". A value
                                    // without an entry keeps the raw reader value.
                                    if (Referenzen.ContainsKey(FeldName + sWert) && _referenzenAufloesen)
                                    {
                                        sWert = Referenzen[FeldName + sWert];
                                        oc.Parameters[i2].Value = sWert;
                                    }
                                    else
                                        oc.Parameters[i2].Value = rs[i2];

                                }
                            }

                            try
                            {
                                oc.ExecuteNonQuery();
                            }
                            catch (Exception ex)
                            {
                                // A failed insert stops this table. Leaving the using block rolls
                                // back its rows.
                                SYVELIO.MeldungsFenster.Zeigen(ex);
                                return false;
                            }

                            m_nZeilen = m_nZeilen + 1;
                        }

                        // The reader is closed before the commit.
                        m_DB.Reader.Close();
                        udvTransaction.Commit();
                    }
                }
                catch (Exception ex)
                { SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Schreiben der Tabelle: {0}\n\n{1}", TabId, ex.Message)); }
            }
            finally
            {
                if (oc != null)
                    oc.Dispose();
            }

            return true;
        }

        /// <summary>
        /// Copies every table of oDB whose name matches the regex TabellenMuster; the pattern is
        /// unanchored unless it starts with ^. It returns false only when oDB cannot list its
        /// tables, and results for single tables are not checked.
        /// </summary>
        public bool TabellenExportieren(SYVELIO.DB oDB, string TabellenMuster, string TabellenPrefix, string FeldTrenner)
        {
            List<string> tnl = oDB.Tabellen;
            if (tnl == null)
                return false;

            foreach (string sTabellenName in tnl)
            {
                if (Regex.IsMatch(sTabellenName, TabellenMuster))
                {
                    TabelleExportieren(oDB, sTabellenName, TabellenPrefix, FeldTrenner);
                }
            }
            return true;
        }
        /// <summary>
        /// Copies one table column by column under the name TabellenPrefix + TabellenName, e.g.
        /// `_UDV:T_X`. Column types come from SetzeOleDbParameterTyp. Any error after the field
        /// list is read is shown, and true is returned.
        /// </summary>
        private bool TabelleExportieren(SYVELIO.DB oDB, string TabellenName, string TabellenPrefix, string FeldTrenner)
        {
            string sFeldTyp, sSQL, sCreateSQL, sFelder, sValueStr;
            List<SYVELIO.DBFeldInfo> FeldInfoListe = oDB.Felder(TabellenName);
            if (FeldInfoListe == null)
                return false;

            OleDbCommand oc = new OleDbCommand();
            try
            {
                oc.Connection = m_OleDbZielVerbindung;
                try
                {
                    oc.Parameters.Clear();
                    StringBuilder CreateSB = new StringBuilder();
                    sCreateSQL = string.Format("CREATE TABLE `{0}{1}`\n( ", TabellenPrefix, TabellenName);
                    CreateSB.Append(sCreateSQL);
                    sFelder = "";
                    sValueStr = "";
                    int i = 0;
                    foreach (SYVELIO.DBFeldInfo FeldInfo in FeldInfoListe)
                    {
                        i += 1;
                        OleDbParameter poledb_Parameter = new OleDbParameter();
                        sFeldTyp = FeldInfo.Typ.ToUpper();
                        SYVELIO.Allgemein.SetzeOleDbParameterTyp(poledb_Parameter, FeldInfo.Typ, ref sFeldTyp);

                        if (i != 1)
                            CreateSB.Append(",\n");
                        // Brackets are replaced only in the target column name. The source SELECT
                        // keeps the original name quoted with FeldTrenner.
                        string feldname = FeldInfo.Name.Replace("[", "(").Replace("]", ")");
                        sCreateSQL = string.Format("`{0}`  {1} ", feldname, sFeldTyp);
                        CreateSB.Append(sCreateSQL);

                        if (sFelder != "")
                            sFelder += ", ";
                        sFelder += string.Format("{0}{1}{0}", FeldTrenner, FeldInfo.Name);
                        if (sValueStr != "")
                            sValueStr += ", ";
                        sValueStr += "?";
                        oc.Parameters.Add(poledb_Parameter);
                    }
                    CreateSB.Append("\n)");
                    oc.CommandText = CreateSB.ToString();
                    oc.ExecuteNonQuery();

                    // As in UDVTabelleExportieren, an early return or exception leaves this
                    // transaction uncommitted, and its rows are rolled back.
                    using (OleDbTransaction udvTransaction = m_OleDbZielVerbindung.BeginTransaction())
                    {
                        oc.CommandText = string.Format("INSERT INTO `{0}{1}` VALUES( {2} )", TabellenPrefix, TabellenName, sValueStr);
                        oc.Transaction = udvTransaction;
                        // Example: FeldTrenner "`", table T_X and fields A and B give SELECT `A`,
                        // `B` FROM `T_X`.
                        sSQL = string.Format("SELECT {2} FROM {0}{1}{0}", FeldTrenner, TabellenName, sFelder);

                        if (!oDB.SQLAbfrage(sSQL))
                            return false;
                        OleDbDataReader rs = oDB.Reader;
                        while (rs.Read())
                        {
                            for (int i2 = 0; i2 < oc.Parameters.Count; i2++)
                            {
                                // Values are copied by position, so the reader columns line up
                                // with the parameters built above.
                                oc.Parameters[i2].Value = rs[i2];
                            }
                            oc.ExecuteNonQuery();
                            m_nZeilen++;
                        }
                        oDB.Reader.Close();
                        udvTransaction.Commit();
                    }
                }
                catch (Exception ex) { SYVELIO.MeldungsFenster.Zeigen(ex); }
            }
            finally
            {
                if (oc != null)
                    oc.Dispose();
            }

            return true;
        }
        #endregion

    }
}
