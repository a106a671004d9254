/*
 * Copies configured tables from a Jet parameter database and the data sources it lists into one
 * SQLite database, which is built in a temporary ".udv" file or in memory and then moved or backed
 * up to EinDB3Pfad. A caller sets the Ein… properties, calls Init to open the parameter database,
 * the optional document database and the SQLite connection, and then calls Exportieren.
 * Exportieren copies the internal tables, then each selected UDV table, then runs the configured
 * follow-up SQL, and finally writes the target file. UdvMobilInit and UdvMobilTabelleExportieren
 * form a second path that copies any source table or query and carries over keys, defaults,
 * foreign keys and checks read from PostgreSQL, MySQL or Oracle metadata. Every UDV table also
 * adds rows to a shared elements table through one prepared insert command that lives as long as
 * the object, and all steps share the row counter, the log writer and the progress controls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Text.RegularExpressions;
using System.Diagnostics;


using SYVELIO;
using StringVerschluesselung;
using System.Configuration;

namespace syneVo
{
    public class SQLiteExport : IDisposable
    {
        private bool _disposed;                                                 // Flag: Dispose already called

        /// <summary>
        /// Connection to the document database. It stays null unless the parameter database holds a
        /// path for it, and Exportieren and DatenbankNachbereiten skip the document tables while it
        /// is null.
        /// </summary>
        private SYVELIO.DB m_DBDokuVwg = null;

        /// <summary>
        /// Connection to the data source of the UDV table being exported. UDVDatenQuelleVerbinden
        /// closes it and replaces it with a new instance whenever a table needs a different source.
        /// </summary>
        private DBFactory m_DB = new DBFactory();
        /// <summary>
        /// SQLite target connection, opened by Init and used by every export method. Exportieren
        /// closes it once the result has been moved or backed up.
        /// </summary>
        public SQLiteConnection m_SQLite;
        /// <summary>
        /// Prepared insert into the elements table. TabelleCyraRiaElementeErzeugen builds it and
        /// every row of every UDV table reuses it. Its parameter names are also the keys that
        /// UDVTabelleExportieren looks up by name.
        /// </summary>
        private SQLiteCommand m_Cmd_cvElemente = null;

        /// <summary>
        /// Parameter database with the table, field, data source and follow-up definitions. Init
        /// connects it and almost every method queries it through its single shared Reader.
        /// </summary>
        private DB m_DBPara = new DB();

        /// <summary>
        /// Log writer. Init opens it next to the temporary database and Exportieren closes it
        /// before copying it beside the target file.
        /// </summary>
        private StreamWriter m_Log = null;
        private string m_LogPfad = "";

        /// <summary>
        /// GetTempFileName creates an empty file under the name without the suffix, and the
        /// database uses that name with ".udv" appended. Init may replace the whole value with
        /// ":memory:", and Exportieren tests for exactly that string.
        /// </summary>
        public string m_TmpDB3Pfad = Path.GetTempFileName() + ".udv";
        /// <summary>
        /// Rows written across all tables, internal ones included. The summary at the end of
        /// Exportieren shows this count.
        /// </summary>
        private long m_nZeilen = 0;
        /// <summary>
        /// Jet provider part of the OLE DB connection strings. The constructor fills it, and the
        /// parameter, document and Jet data source connections use it.
        /// </summary>
        private string m_JetProvider;
        /// <summary>
        /// Customer code read in Init. When it matches one fixed value, UDVTabelleExportieren
        /// transforms coordinates. When the parameter row is missing it stays empty and no
        /// transformation happens.
        /// </summary>
        private string m_Kunde = "";

        /// <summary>
        /// Coordinate transformation parameters, loaded at most once per object. They stay null
        /// until a matching navigation table has been exported.
        /// </summary>
        private TransPara m_TransPara;

        /// <summary>
        /// Path of the parameter database. Its directory is the base for relative paths of the
        /// document database and of Jet data sources.
        /// </summary>
        public string EinParaPfad { get; set; }
        /// <summary>
        /// Final SQLite file. A file name that starts with "Sonderexport_" makes Exportieren move
        /// or delete through shell dialogs instead of overwriting silently.
        /// </summary>
        public string EinDB3Pfad { get; set; }
        /// <summary>
        /// LIKE pattern for table ids, used only when EinTabellen is empty. The constructor sets
        /// "%", which matches every id.
        /// </summary>
        public string EinTabMuster { get; set; }
        /// <summary>
        /// Explicit list of table ids to export. Null or empty selects every table flagged for
        /// export. A list also limits which follow-up statements run.
        /// </summary>
        public List<string> EinTabellen { get; set; }
        /// <summary>
        /// Optional UI controls, each checked for null before use. Besides progress, the tool strip
        /// bar decides whether Exportieren shows its summary box.
        /// </summary>
        public ToolStripProgressBar EinToolStripProgressBar { get; set; }
        public ToolStripLabel EinToolStripLabel { get; set; }
        public System.Windows.Forms.ProgressBar EinProgressBar { get; set; }
        public Label EinTabellenLabel { get; set; }

        public bool SpaltenNamenAufloesen
        {
            get
            {
                // When true, SQLite columns take the field's Name with square brackets turned into
                // parentheses; when false they take the raw FeldName. The default is true.
                return _spaltenNamenAufloesen;
            }
            set
            {
                _spaltenNamenAufloesen = value;
            }
        }

        public bool ReferenzenAufloesen
        {
            get
            {
                // When true, fields with a Referenz_SQL become TEXT columns that hold the
                // looked-up value instead of the stored key. The default is true.
                return _referenzenAufloesen;
            }
            set
            {
                _referenzenAufloesen = value;
            }
        }

        public bool InternaAusspielen
        {
            get
            {
                // When true, the export also copies the parameter and document database tables,
                // fills the elements table and its indexes, and adds a _UDVSortierIndex column to
                // every UDV table. The default is true.
                return _internaAusspielen;
            }
            set
            {
                _internaAusspielen = value;
            }
        }

        /// <summary>
        /// Flag zur Auswahl des Tabellennamens:
        /// <para>True: Id der SachdatenTabelle wird übernommen.</para>
        /// <para>False: Name der in T_Sachdaten_Tabellen befindlichen Spalte 'SQLiteTabellenName' wird verwendet.</para>
        /// </summary>
        public bool TabellenNamenAusIdUebernehmen
        {
            get
            {
                // An empty SQLiteTabellenName falls back to the Id even when this flag is false,
                // so a table name is never empty because of this choice.
                return _tabellenNamenAusIdUebernehmen;
            }
            set
            {
                _tabellenNamenAusIdUebernehmen = value;
            }
        }

        /// <summary>
        /// Name of the data source that m_DB is connected to. It is set only after a successful
        /// connect, so an empty value forces a new connection.
        /// </summary>
        string m_DatenQuellenName = "";

        private bool _spaltenNamenAufloesen = true;
        private bool _referenzenAufloesen = true;
        private bool _internaAusspielen = true;
        private bool _tabellenNamenAusIdUebernehmen = true;

        /// <summary>
        /// Field definitions of the current UDV table, cleared and refilled for each table. Their
        /// order fixes the order of the SQLite columns, of the SELECT list and of the insert
        /// parameters.
        /// </summary>
        private List<FeldInfo> m_FeldInfoListe = new List<FeldInfo>();

        private Regex _regexOrderByKlausel = new Regex(@"(?<Klausel>/\*\s+OrderByKlausel\s+\*/)(.|\n)+(\k<Klausel>)", RegexOptions.Multiline);

        public SQLiteExport()
        {
            EinTabMuster = "%";
            EinToolStripProgressBar = null;
            EinToolStripLabel = null;
            EinProgressBar = null;
            EinTabellenLabel = null;

            // Fills m_JetProvider through the out parameter. Everything else waits until the
            // caller has set the properties and calls Init.
            SYVELIO.OleDbDienste.GibJetOleDbProvider(out m_JetProvider);
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // A true argument releases the SQLite connection, the elements command and the log
            // writer and sets them to null. From the finalizer only the flag is set, because those
            // managed objects may already have been finalized.
            if (!this._disposed)
            {
                if (disposing)
                {
                    if (m_SQLite != null)
                    {
                        m_SQLite.Dispose();
                    }
                    m_SQLite = null;
                    if (m_Cmd_cvElemente != null)
                    {
                        m_Cmd_cvElemente.Dispose();
                    }
                    m_Cmd_cvElemente = null;
                    if (m_Log != null)
                    {
                        m_Log.Dispose();
                    }
                    m_Log = null;
                }
                this._disposed = true;
            }
        }

        ~SQLiteExport()
        {
            Dispose(false);
        }

        /// <summary>
        /// Maskiert Hochkommata eines Wertes, der als Zeichenkette in eine SQL-Anweisung eingesetzt wird.
        /// </summary>
        private static string SqlTextMaskieren(string wert)
        {
            // Doubles every single quote so the value stays one SQL string literal: "Kunde's"
            // becomes "Kunde''s". Null passes through as null.
            return wert == null ? null : wert.Replace("'", "''");
        }

        public bool Init()
        {
            String sConnString;
            String sSql;
            String sPara_MdbPfad;

            // temporäre UDV-Dateien in m_TmpDB3Pfad löschen (falls noch nicht erfolgt)
            foreach (String sDateiPfad in Directory.GetFiles(Path.GetDirectoryName(m_TmpDB3Pfad), "*.udv"))
            {
                try
                {
                    // Each failure to delete is ignored, for example a file still held open, so
                    // cleanup never stops Init. Every *.udv file in the temp directory is removed,
                    // not only this object's own file.
                    File.Delete(sDateiPfad);
                }
                catch (Exception)
                {
                }
            }

            // Path.ChangeExtension replaces only the last extension: "tmp1A.tmp.udv" gives
            // "tmp1A.tmp.log". This runs before the memory switch below, so the log is always a
            // real file.
            m_LogPfad = Path.ChangeExtension(m_TmpDB3Pfad, "log");
            m_Log = new StreamWriter(m_LogPfad, false, Encoding.Default);
            m_Log.WriteLine("Datum: {0} {1}", DateTime.Now.ToShortDateString(), DateTime.Now.ToShortTimeString());
            m_Log.WriteLine("");


            /// Parameter-Datenbank (MRE-VwG)


            try
            {
                // On a missing config entry GibVerbindungsString shows its own dialog and
                // rethrows, so the user then sees the exception message a second time and Init
                // returns false.
                sConnString = GibVerbindungsString();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
            // Every query after this point uses the parameter database. A false result here ends
            // Init before the log or the SQLite connection has any content.
            if (!m_DBPara.Verbinden(sConnString)) return false;

            // Kundenkürzel lesen
            sSql = "SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = 'Kunde > Kürzel'";
            if (!m_DBPara.SQLAbfrage(sSql)) return false;
            if (m_DBPara.Reader.Read())
            {
                // m_Kunde stays empty when the parameter row is missing, and the customer-specific
                // transformation is then never used.
                m_Kunde = m_DBPara.Reader[0].ToString();
                m_DBPara.Reader.Close();
            }

            // UDV-Dokumente aus MRE-VwG öffnen
            sSql = "SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = 'DokuVwg > MdbPfad'";
            if (!m_DBPara.SQLAbfrage(sSql)) return false;
            if (m_DBPara.Reader.Read())
            {
                sPara_MdbPfad = m_DBPara.Reader["Wert"].ToString().Trim();
                m_DBPara.Reader.Close();
                // A value that starts with a backslash or contains a colon counts as absolute.
                // Otherwise it is resolved against the parameter database's directory:
                // "Doku\\d.mdb" next to "C:\\P\\para.mdb" becomes "C:\\P\\Doku\\d.mdb".
                if (!Regex.IsMatch(sPara_MdbPfad, @"^\\|:"))
                {
                    sPara_MdbPfad = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(EinParaPfad), sPara_MdbPfad));
                }
                // The document database string carries no password, unlike the parameter database
                // string from GibVerbindungsString.
                sConnString = String.Format(@"{0};Data Source={1};Persist Security Info=False", m_JetProvider, sPara_MdbPfad);
                m_DBDokuVwg = new DB();
                if (!m_DBDokuVwg.Verbinden(sConnString)) return false;
            }

            sSql = @"
SELECT 
  wert 
FROM 
  t_allgemeine_parameter 
WHERE 
  UCASE(name) = 'SQLITE-EXPORT MIT MEMORY-DB' ";
            // If this query fails or finds no row, the file-based temp database is kept.
            if (m_DBPara.SQLAbfrage(sSql))
            {
                if (m_DBPara.Reader.Read())
                {
                    // The value is trimmed and upper-cased, so "ja" or " Ja " also switch to
                    // memory. This must come before the builder below reads m_TmpDB3Pfad as its
                    // DataSource.
                    if ((string)m_DBPara.Reader["wert"].ToString().Trim().ToUpper() == "JA")
                    {
                        m_TmpDB3Pfad = ":memory:";
                    }
                    m_DBPara.Reader.Close();
                }
            }


            SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder();
            // The journal is kept in memory and file syncs are turned off, so bulk inserts write
            // no journal file and wait for no disk flush.
            builder.JournalMode = SQLiteJournalModeEnum.Memory;
            builder.SyncMode = SynchronizationModes.Off;
            builder.PageSize = 4096;
            // CacheSize counts pages: 265000 pages of 4096 bytes each allow a cache of about 1.09
            // GB.
            builder.CacheSize = 265000;
            builder.DataSource = m_TmpDB3Pfad;
            sConnString = builder.ToString();


            m_SQLite = new SQLiteConnection(sConnString);
            try
            {
                m_SQLite.Open();
            }
            catch (SQLiteException ex)
            {
                // A failed open shows the message and returns false. The log writer stays open
                // until Dispose.
                SYVELIO.MeldungsFenster.Zeigen(ex.Message);
                return false;
            }


            // The elements table and its prepared insert exist only with internals enabled.
            // UDVTabelleExportieren uses m_Cmd_cvElemente only under the same flag.
            if (_internaAusspielen && !TabelleCyraRiaElementeErzeugen()) return false;

            return true;
        }


        /// <summary>
        /// Needs a successful Init. It returns true even when single tables or the final copy fail,
        /// because those errors are shown in message boxes instead.
        /// </summary>
        public bool Exportieren()
        {
            String sSql;
            Stopwatch stopwatch = new System.Diagnostics.Stopwatch();

            stopwatch.Start();

            // Wenn EinTabellen null oder leer ist, werden alle zum Export vorgesehenen Tabellen exportiert
            List<string> Tabellen;
            if (EinTabellen == null || EinTabellen.Count == 0)
            {
                Tabellen = new List<string>();
                // Example: a pattern of "Kanal%" selects ids that start with "Kanal". Ids that
                // start with "Verwaltung > UDV " are always excluded, and only rows with the
                // export flag set are read, ordered by id.
                sSql = String.Format("SELECT ID From T_Sachdaten_Tabellen WHERE Id LIKE '{0}' AND Id NOT LIKE 'Verwaltung > UDV %' AND DALSAREX_SQLiteExport = true ORDER BY 1", SqlTextMaskieren(EinTabMuster));

                if (!m_DBPara.SQLAbfrage(sSql)) return false;
                // Disposing the shared Reader here frees m_DBPara for the next query.
                using (var reader = m_DBPara.Reader)
                {
                    while (reader.Read())
                    {
                        string id = reader["Id"].ToString();
                        Tabellen.Add(id);
                    }
                }
            }
            else
            {
                Tabellen = EinTabellen;
            }

            // The progress maximum counts only UDV tables. The internal tables below do not move
            // the bar.
            FortschrittInit(Tabellen.Count);

            if (_internaAusspielen) {
                // Parameter tables whose names start with T_ are copied with the prefix "_UDV:",
                // so T_Sachdaten_Felder becomes "_UDV:T_Sachdaten_Felder". Document tables that
                // start with T_Dokumente get "_DokuVwg:". Backticks quote the Jet names.
                TabellenExportieren(m_DBPara, @"^T_", "_UDV:", "`");
                if (m_DBDokuVwg != null) TabellenExportieren(m_DBDokuVwg, @"^T_Dokumente", "_DokuVwg:", "`");
            }

            foreach (string TabId in Tabellen)
            {
                FortschrittSetzen(TabId);
                // The result is ignored, so a table that fails does not stop the remaining tables.
                UDVTabelleExportieren(TabId);
            }

            // Runs after all tables so that follow-up SQL can refer to any exported table. For a
            // file database it also closes the connection.
            DatenbankNachbereiten();


            // Closing the log writes out its buffered text and releases the file, so File.Copy
            // below can read it.
            m_Log.Close();
            stopwatch.Stop();

            // Datei von temporärem Pfad in Zieldatei kopieren ///////////////////////////////////////////////////
            if (EinTabellenLabel != null)
            {
                EinTabellenLabel.Text = String.Format("kopieren von '{0}' nach '{1}'", m_TmpDB3Pfad, EinDB3Pfad);
                // DoEvents lets the label repaint before the possibly long move.
                Application.DoEvents();
            }

            try
            {
                if (m_TmpDB3Pfad != ":memory:")
                {
                    // The file must not be held open by the connection while it is moved.
                    m_SQLite.Close();
                    if (m_Cmd_cvElemente != null) m_Cmd_cvElemente.Dispose();
                    if (Path.GetFileName(EinDB3Pfad).StartsWith("Sonderexport_"))
                    {
                        ///
                        /// Nutzer wurde schon gefragt, ob er die vorhandene Datei überschreiben will
                        /// 
                        Microsoft.VisualBasic.FileIO.FileSystem.MoveFile(m_TmpDB3Pfad, EinDB3Pfad, Microsoft.VisualBasic.FileIO.UIOption.AllDialogs, Microsoft.VisualBasic.FileIO.UICancelOption.DoNothing);
                    }
                    else
                    {
                        ///
                        /// Datei und Logdatei überschreiben
                        /// 
                        try
                        {
                            // The read-only attribute is cleared first so that Delete can succeed.
                            // A missing target throws, and the empty catch ignores that.
                            File.SetAttributes(EinDB3Pfad, FileAttributes.Normal);
                            File.Delete(EinDB3Pfad);
                        }
                        catch
                        {
                            ;
                        }

                        try
                        {
                            File.Delete(Path.ChangeExtension(EinDB3Pfad, "log"));
                        }
                        catch
                        {
                            ;
                        }

                        // Overwrites the target. The log is copied rather than moved, so the temp
                        // log remains beside the temp path.
                        Microsoft.VisualBasic.FileIO.FileSystem.MoveFile(m_TmpDB3Pfad, EinDB3Pfad, true);
                        File.Copy(m_LogPfad, Path.ChangeExtension(EinDB3Pfad, "log"), true);

                    }
                }
                else
                {
                    // Memory branch. An existing target is removed first, through the recycle bin
                    // with dialogs for "Sonderexport_" names and directly otherwise.
                    if (Path.GetFileName(EinDB3Pfad).StartsWith("Sonderexport_") && File.Exists(EinDB3Pfad))
                    {
                        ///
                        /// Nutzer wurde schon gefragt, ob er die vorhandene Datei überschreiben will
                        /// 
                        Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(EinDB3Pfad, Microsoft.VisualBasic.FileIO.UIOption.AllDialogs, Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin, Microsoft.VisualBasic.FileIO.UICancelOption.DoNothing);
                    }
                    else if (File.Exists(EinDB3Pfad))
                    {
                        File.Delete(EinDB3Pfad);
                    }

                    ///
                    /// das Backup funktioniert nur auf einer offenen Connection.
                    /// 
                    if (!SYVELIO.Allgemein.ErzeugeSQLiteBackup(m_SQLite, EinDB3Pfad)) throw new Exception("Konnte Memory-Db nicht festschreiben");
                    m_SQLite.Close();
                    if (m_Cmd_cvElemente != null) m_Cmd_cvElemente.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Errors from moving, deleting or the backup are only shown. The method still
                // reaches its true result.
                SYVELIO.MeldungsFenster.Zeigen(ex);
            }

            if (EinToolStripProgressBar != null) EinToolStripProgressBar.Visible = false;


            // The summary appears only when a tool strip bar was supplied. Under an English
            // culture, 1234567 rows and 12345 ms show as "1,234,567" and "12.3".
            if (EinToolStripProgressBar != null)
                MessageBox.Show(
                  string.Format("Datensätze: {0:N0}\n\nDauer: {1:0.0} Sekunden", m_nZeilen, stopwatch.ElapsedMilliseconds / 1000.0),
                  "Export nach SQLite",
                  MessageBoxButtons.OK,
                  MessageBoxIcon.Information);

            return true;
        }


        /// <summary>
        /// Runs the full Init and then adds two management tables for a mobile capture database.
        /// Tables are then added with UdvMobilTabelleExportieren instead of Exportieren.
        /// </summary>
        public bool UdvMobilInit(string AuftragsNrEin)
        {
            String sqlCrTab = "";

            if (!Init())
                return false;

            using (var cmd = new SQLiteCommand(m_SQLite))
            {
                try
                {
                    sqlCrTab = @"CREATE TABLE T_Vwg_Protokoll
                                        (
                                         id INTEGER PRIMARY KEY AUTOINCREMENT,
                                         id_guid TEXT,
                                         zeit REAL,
                                         tabelle TEXT,
                                         SQL TEXT,
                                         datensaetze_betroffen INTEGER 
                                        )";
                    cmd.CommandText = sqlCrTab;
                    // Plain CREATE without DROP, so this fails if the tables already exist; the
                    // error is shown and the method returns false.
                    cmd.ExecuteNonQuery();

                    sqlCrTab = @"CREATE TABLE T_Vwg_Info
                                        (
                                         id INTEGER PRIMARY KEY AUTOINCREMENT,
                                         [Name] TEXT,
                                         [Wert] TEXT
                                        )";
                    cmd.CommandText = sqlCrTab;
                    cmd.ExecuteNonQuery();


                    cmd.CommandText = @"INSERT INTO T_Vwg_Info ( Name, Wert ) VALUES( 'Auftragsnummer', @Auftragsnummer) ";
                    // A null order number is stored as an empty string, so Wert is never NULL.
                    cmd.Parameters.AddWithValue("@Auftragsnummer", AuftragsNrEin ?? string.Empty);
                    cmd.ExecuteNonQuery();
                    cmd.Parameters.Clear();

                    // SQLite's 'now' is UTC, so the stored time has the form YYYY-MM-DD HH:MM:SS
                    // in UTC.
                    cmd.CommandText = @"INSERT INTO T_Vwg_Info ( Name, Wert ) values ( 'exportiert am', strftime( '%Y-%m-%d %H:%M:%S', 'now' ) )";
                    cmd.ExecuteNonQuery();

                    ///
                    /// nach der Dokumenten-Id aus der Auftragsdatenbank fragen, damit die Erfassungsapp weiß,
                    /// ab welcher ID sie die zu mobilisierenden Dokumenten rausziehen muss
                    /// 
                    m_DBDokuVwg.SQLAbfrage(@"
SELECT 
  max(dokuid) AS dokuid 
FROM 
  t_dokumente ");
                    // Needs the document database opened in Init. Without it, the exception from
                    // the null reference goes to the catch and the method returns false.
                    if (m_DBDokuVwg.Reader.HasRows)
                    {
                        m_DBDokuVwg.Reader.Read();
                    }
                    int letzte_doku_id = m_DBDokuVwg.Reader.GetInt32(0);
                    m_DBDokuVwg.Reader.Close();

                    // The id is written as an integer literal. The TEXT affinity of Wert stores it
                    // as text, so 1234 becomes "1234".
                    cmd.CommandText = string.Format(@"
INSERT INTO t_vwg_info 
  (name, wert) 
VALUES 
  ('letzte DokumentenId', {0})", letzte_doku_id);
                    cmd.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    SYVELIO.MeldungsFenster.Zeigen(ex);
                    return false;
                }
            }

            return true;
        }




        /// <summary>
        /// Konvertiert eine Tabelle oder Abfrage einer Auftragsdatenbank in eine Tabelle der SQLite-Datenbank.
        /// Zum Erzeugen einer vollständigen SQLite-Datei sollte in der Regel <see cref="SQLiteExport.Exportieren()"/> verwendet werden.
        /// </summary>
        /// <param name="oDBEin">
        /// Zu der Auftragsdatenbank vorhandenes <see cref="DBFactory"/>-Objekt
        /// </param>
        /// <param name="DBTabellenNameEin">
        /// Name der Quelltabelle bzw. die SQL-Anweisung der Quelle
        /// </param>
        /// <param name="ArtTabelleEin">
        /// Art der Quelle: "Tabelle" (Tabelle <paramref name="DBTabellenNameEin"/>), "UDV-Tabellendefinition"
        /// (SQL aus der Spalte "SQL" der Tabelle "T_Sachdaten_Tabellen" zur Id <paramref name="SQLiteTabNameEin"/>),
        /// sonst wird <paramref name="DBTabellenNameEin"/> als SQL-Anweisung verwendet.
        /// </param>
        /// <param name="SQLiteTabNameEin">
        /// Name der zu erzeugenden Tabelle in der SQLite-Datenbank.
        /// </param>
        /// <returns>
        /// True, bzw. False im Falle eines Fehlers
        /// </returns>
        public Boolean UdvMobilTabelleExportieren(DBFactory oDBEin,
                                                       string DBTabellenNameEin,
                                                       string ArtTabelleEin,
                                                       string SQLiteTabNameEin)
        {
            string sqlCrTab;
            string sDBType;
            String sFeldTrenner = "\"";
            string sErr;
            string sSQL;
            List<DBFeldInfo> FeldInfoListe = new List<DBFeldInfo>();  ///< enthält Informationen über Datentypen der Tabellen.
            SQLiteParameter m_SQLitePara;

            // Turns on error messages on the source connection, so failed source queries are
            // reported to the user.
            oDBEin.FehlerMeldungAusgeben = true;

            // "Tabelle" reads the whole table by name in double quotes, "UDV-Tabellendefinition"
            // takes the SQL stored for SQLiteTabNameEin, and any other kind treats
            // DBTabellenNameEin as the SQL itself.
            if (ArtTabelleEin == "Tabelle")
                sSQL = String.Format(@"SELECT * FROM ""{0}""", DBTabellenNameEin);
            else if (ArtTabelleEin == "UDV-Tabellendefinition")
            {
                // die SQLite-Tabelle ist als UDV-Tabelle definiert, deren SQL wird herangezogen
                sSQL = String.Format("SELECT `SQL` FROM T_Sachdaten_Tabellen WHERE Id = '{0}'", SqlTextMaskieren(SQLiteTabNameEin));
                if (!m_DBPara.SQLAbfrage(sSQL))
                    return false;
                if (m_DBPara.Reader.Read())
                {
                    // The filter placeholders are removed without a replacement, so the definition
                    // returns all rows.
                    sSQL = m_DBPara.Reader[0].ToString().Replace(@"^MutterIdKlausel", "").Replace(@"^IdKlausel", "");
                    m_DBPara.Reader.Close();
                }
                else
                {
                    sErr = String.Format("UDV-Tabelle '{0}' nicht definiert!", SQLiteTabNameEin);
                    SYVELIO.MeldungsFenster.Zeigen(sErr);
                    return false;
                }
            }
            else
                sSQL = DBTabellenNameEin;


            // The placeholder is replaced with the decrypted password from the application config
            // before the query reaches the source.
            if (sSQL.Contains("^ParameterKennwort"))
            {
                string sPasswort = TripleDes.Decrypt(ConfigurationManager.OpenExeConfiguration(Assembly.GetCallingAssembly().Location).AppSettings.Settings["PasswortParameterMdb"].Value);

                sSQL = sSQL.Replace("^ParameterKennwort", sPasswort);
            }


            // Reads only the column schema first. The same sSQL runs again at the insert step, so
            // the reader's columns line up by position with the parameters built here.
            if (!oDBEin.SQLAbfrage(sSQL, oDBEin.Provider == "Npgsql" ? CommandBehavior.KeyInfo : CommandBehavior.SchemaOnly, 0))
                return false;

            using (DataTable shemaTable = oDBEin.Reader.GetSchemaTable())
            {
                foreach (DataRow Zeile in shemaTable.Rows)
                {
                    DBFeldInfo X = new DBFeldInfo();
                    X.Name = Zeile[SchemaTableColumn.ColumnName].ToString();
                    // "System.Int32" becomes "Int32" and is later upper-cased to the column type
                    // "INT32". "System.String" ends up as "STRING", which is written as TEXT.
                    X.Typ = Zeile[SchemaTableColumn.DataType].ToString().Replace("System.", "");  // Int32 or Int16 etc
                    X.NumericPrecision = Zeile[SchemaTableColumn.NumericPrecision].ToString();
                    X.NumericScale = Zeile[SchemaTableColumn.NumericScale].ToString();
                    // When the value does not parse, for example an empty DBNull, the column
                    // counts as nullable and gets no NOT NULL.
                    if (!Boolean.TryParse(Zeile[SchemaTableColumn.AllowDBNull].ToString(), out X.Nullable))
                        X.Nullable = true;

                    FeldInfoListe.Add(X);
                }
            }

            oDBEin.Reader.Close();


            SQLiteCommand cmd = new SQLiteCommand(m_SQLite);

            try
            {
                // Dropping first makes a repeated export replace the table instead of failing on
                // CREATE.
                cmd.CommandText = String.Format("DROP TABLE IF EXISTS [{0}] ", SQLiteTabNameEin);
                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();

                StringBuilder szCrTblSql = new StringBuilder();
                sqlCrTab = String.Format("CREATE TABLE [{0}]\n( ", SQLiteTabNameEin);
                szCrTblSql.Append(sqlCrTab);

                string sFeldNamen = "";
                string sQMarks = "";
                int iCount = 0;


                /// Spaltenmetadaten holen
                Dictionary<string, string> keys_pk = GibSpaltenMetadaten(SpaltenMetadaten.PrimaryKey, oDBEin, SQLiteTabNameEin);
                Dictionary<string, string> keys_fk = GibSpaltenMetadaten(SpaltenMetadaten.ForeignKey, oDBEin, SQLiteTabNameEin);
                Dictionary<string, string> defaults = GibSpaltenMetadaten(SpaltenMetadaten.ColumnDefault, oDBEin, SQLiteTabNameEin);
                Dictionary<string, string> incs = GibSpaltenMetadaten(SpaltenMetadaten.AutoIncrement, oDBEin, SQLiteTabNameEin);
                Dictionary<string, string> checks = GibSpaltenMetadaten(SpaltenMetadaten.CheckConstraint, oDBEin, SQLiteTabNameEin);


                foreach (DBFeldInfo FeldInfo in FeldInfoListe)
                {
                    iCount++;
                    m_SQLitePara = new SQLiteParameter();
                    sDBType = FeldInfo.Typ.ToUpper();
                    // The parameter's DbType comes from the .NET type name. One parameter is added
                    // per column, in schema order.
                    Allgemein.SetzeSQLiteParameterTyp(m_SQLitePara, FeldInfo.Typ);

                    if (iCount != 1)
                        szCrTblSql.Append(",\n  ");

                    /// eckige Klammern im Spaltennamen werden durch runde ersetzt,
                    /// Replace nur in der Felddefinition, nicht in defaults/incs/keys_xx/checks!
                    var _spaltenname = FeldInfo.Name.Replace("[", "(").Replace("]", ")");
                    
                    if(incs.ContainsKey(FeldInfo.Name))
                    {
                        // An autoincrement column replaces both its type and its NOT NULL with
                        // "INTEGER PRIMARY KEY AUTOINCREMENT", the only form SQLite accepts for
                        // AUTOINCREMENT.
                        sqlCrTab = String.Format("[{0}] {1} ",
                                                    _spaltenname,
                                                    incs[FeldInfo.Name]);
                    }
                    else
                    {
                        sqlCrTab = String.Format("[{0}] {1}{2}",
                                                    _spaltenname,
                                                    sDBType == "STRING" ? "TEXT" : sDBType,
                                                    FeldInfo.Nullable ? string.Empty : " NOT NULL");
                    }
                    szCrTblSql.Append(sqlCrTab);

                    // The check scans the whole statement built so far, so at most one PRIMARY KEY
                    // clause appears. With key columns a and b only a gets it, and after an
                    // autoincrement column no column does.
                    if(!szCrTblSql.ToString().Contains("PRIMARY KEY") && keys_pk.ContainsKey(FeldInfo.Name))
                    {
                        szCrTblSql.Append(" PRIMARY KEY");
                    }
                    
                    if( defaults != null
                        && defaults.TryGetValue(FeldInfo.Name, out string value_default))
                    {
                        // Default, foreign key and check fragments each begin with a space and are
                        // appended in that order after the type.
                        szCrTblSql.Append(value_default);
                    }

                    if( keys_fk.TryGetValue(FeldInfo.Name, out string value_fk))
                    {
                        szCrTblSql.Append(value_fk);
                    }

                    if (checks.TryGetValue(FeldInfo.Name, out string value_check))
                    {
                        szCrTblSql.Append(value_check);
                    }

                    if (sFeldNamen != "")
                        sFeldNamen += ", ";
                    // The INSERT column list uses the source names in double quotes, with one "?"
                    // per column.
                    sFeldNamen += String.Format("{0}{1}{0}", sFeldTrenner, FeldInfo.Name);
                    if (sQMarks != "")
                        sQMarks += ", ";
                    sQMarks += "?";

                    cmd.Parameters.Add(m_SQLitePara);
                }


                szCrTblSql.Append("\n)");
                cmd.CommandText = szCrTblSql.ToString();
                cmd.ExecuteNonQuery();

                // One transaction covers all rows, so SQLite commits once instead of once per
                // insert.
                using (SQLiteTransaction sqltrans = m_SQLite.BeginTransaction())
                {
                    cmd.CommandText = string.Format("INSERT INTO [{0}]\n( {1} )\n VALUES( {2} )", SQLiteTabNameEin, sFeldNamen, sQMarks);
                    // An early return here disposes the transaction uncommitted. No rows are
                    // written and the new table stays empty.
                    if (!oDBEin.SQLAbfrage(sSQL))
                        return false;

                    using (DbDataReader reader = oDBEin.Reader)
                    {
                        while (reader.Read())
                        {
                            for (int i = 0; i < cmd.Parameters.Count; i++)
                            {
                                try
                                {
                                    // Values are assigned by position. A failed assignment is
                                    // shown and the loop goes on with the next column.
                                    cmd.Parameters[i].Value = reader[i];
                                }
                                catch (Exception ex)
                                {
                                    MeldungsFenster.Zeigen(ex);
                                }
                            }

                            cmd.ExecuteNonQuery();
                            m_nZeilen++;
                        }
                    }
                    oDBEin.Reader.Close();

                    sqltrans.Commit();
                }



                ///
                /// Indizes der Oracle-Tabelle übernehmen
                ///
                if (ArtTabelleEin == "Tabelle")
                {
                    Dictionary<string, string> indizes = new Dictionary<string, string>();
                    oDBEin.FehlerMeldungAusgeben = false;

                    sSQL = string.Format(@"select index_name, uniqueness 
from user_indexes 
where table_name = '{0}' 
and index_type = 'NORMAL'", SqlTextMaskieren(DBTabellenNameEin));

                    if (oDBEin.SQLAbfrage(sSQL))
                    {
                        while (oDBEin.Reader.Read())
                        {
                            string indexName = oDBEin.Reader[0].ToString();
                            string indexElemente = oDBEin.Reader[1].ToString();
                            // Key is the index name and the value its uniqueness ("UNIQUE" or
                            // "NONUNIQUE"). A later row with the same name overwrites the earlier
                            // one.
                            indizes[indexName] = indexElemente;
                        }

                        oDBEin.Reader.Close();
                    }

                    foreach (var index in indizes)
                    {
                        // Columns come in index position order and form a bracketed list such as
                        // "[A], [B]".
                        sSQL = string.Format(@"select column_name 
from user_ind_columns  
where table_name = '{0}' 
 and index_name = '{1}' 
order by column_position", SqlTextMaskieren(DBTabellenNameEin), index.Key);

                        if (oDBEin.SQLAbfrage(sSQL))
                        {
                            string fieldList = "";

                            while (oDBEin.Reader.Read())
                            {
                                string spalte = oDBEin.Reader[0].ToString();
                                if (fieldList != "")
                                    fieldList += ", ";

                                fieldList = fieldList + "[" + spalte + "]";
                            }

                            oDBEin.Reader.Close();

                            if (index.Value == "UNIQUE")
                                cmd.CommandText = String.Format("CREATE UNIQUE INDEX [{0}] ON [{1}] ( {2} )", index.Key, SQLiteTabNameEin, fieldList);
                            else
                                cmd.CommandText = String.Format("CREATE INDEX [{0}] ON [{1}] ( {2} )", index.Key, SQLiteTabNameEin, fieldList);

                            cmd.ExecuteNonQuery();
                        }
                    }
                } // if (ArtTabelleEin == "Tabelle")


            }
            catch (SQLiteException ex)
            {
                // SQLite errors also show the statement that failed, taken from cmd.CommandText.
                MeldungsFenster.Zeigen(
                    "\r\nFehler beim SQLite-Export." +
                    "\r\nSQL: " + cmd.CommandText +
                    "\r\nAusnahme: " + ex.Message + " ");
                return false;
            }
            catch (Exception ex)
            {
                MeldungsFenster.Zeigen(ex);
                return false;
            }
            finally
            {
                // The command is disposed on every path, including the early returns.
                if (cmd != null)
                    cmd.Dispose();
            }
            return true;
        }


        /// <summary>
        /// Liest Metadaten-Informationen aus einer Datenbank aus
        /// </summary>
        /// <param name="beschreibung">
        /// Eine von Objekt dieses Typs: <see cref="SpaltenMetadaten"/>. 
        /// </param>
        /// <param name="datenbank"></param>
        /// <param name="tabelle"></param>
        /// <returns></returns>
        Dictionary<string, string> GibSpaltenMetadaten(SpaltenMetadaten beschreibung, DBFactory datenbank, string tabelle)
        {
            // Returns a dictionary from column name to an SQL fragment for the requested kind of
            // metadata. An unknown provider, a missing query or a failed query gives an empty or
            // partly filled dictionary, never null.
            var metadaten = new Dictionary<string, string>();
            string dbms = string.Empty;

            ///
            /// im Folgenden die Datenbanksystem-spezifischen Abfragen, um Metadaten zu lesen
            /// die beschreibung-Abfrage meint, was für Metadaten erwünscht sind
            ///
            if (datenbank.Provider.ToUpperInvariant() == "NPGSQL")
            {
                dbms = "postgres";
            }
            else if (datenbank.Provider.ToUpperInvariant().Contains("MYSQL"))
            {
                dbms = "mysql";
            }
            else if (datenbank.Provider.ToUpperInvariant().Contains("ORACLE"))
            {
                dbms = "oracle";
            }
            else
                return metadaten;


            // Splits at the first dot: "public.kunden" gives schema "public" and table "kunden".
            // Without a dot the schema is empty, and the PostgreSQL and MySQL queries compare
            // against that empty name.
            string namenschema = tabelle.Contains('.') ? tabelle.Substring(0, tabelle.IndexOf(".")) : String.Empty;
            string namentabelle = tabelle.Contains('.') ? tabelle.Substring(tabelle.IndexOf(".") + 1) : tabelle;
            namenschema = SqlTextMaskieren(namenschema);
            namentabelle = SqlTextMaskieren(namentabelle);

            var sql = string.Empty;

            if (beschreibung == SpaltenMetadaten.ColumnDefault && (new string[] { "postgres", "mysql" }).Contains(dbms))
            {
                // PostgreSQL sequence defaults ("nextval…") are left out here because the
                // AutoIncrement query reports those columns.
                sql = string.Format(@"
SELECT 
  * 
FROM 
  ( 
    SELECT 
      column_name AS feldname, 
      CASE 
        WHEN column_default NOT LIKE 'nextval%' 
        THEN column_default 
      END AS defaultwert 
    FROM 
      information_schema.columns 
    WHERE 
          table_schema = '{0}' 
      AND table_name = '{1}' 
  ) sub 
WHERE 
  defaultwert IS NOT NULL ", namenschema, namentabelle);
            }
            if (beschreibung == SpaltenMetadaten.ColumnDefault && dbms == "oracle")
            {
                // Oracle's user dictionary is searched with the upper-cased table name and without
                // a schema, so it looks at the current user's tables only.
                sql = string.Format(@"
SELECT 
  column_name AS feldname, 
  data_default AS defaultwert 
FROM 
  user_tab_columns 
WHERE 
      data_default IS NOT NULL 
  AND table_name = '{0}' ", namentabelle.ToUpper());
            }
            else if (beschreibung == SpaltenMetadaten.IsNullable && (new string[] { "postgres", "mysql" }).Contains(dbms))
            {
                // Yields " NOT NULL" for "NO" on PostgreSQL or MySQL and for "N" on Oracle, and an
                // empty fragment otherwise.
                sql = string.Format(@"
SELECT 
  column_name AS feldname, 
  is_nullable 
FROM 
  information_schema.columns 
WHERE 
      table_schema = '{0}' 
  AND table_name = '{1}' ", namenschema, namentabelle);
            }
            else if (beschreibung == SpaltenMetadaten.IsNullable && dbms == "oracle")
            {
                sql = string.Format(@"
SELECT 
  column_name AS feldname, 
  nullable AS is_nullable 
FROM 
  user_tab_columns 
WHERE 
  table_name = '{0}' ", namentabelle.ToUpper());
            }
            if (beschreibung == SpaltenMetadaten.PrimaryKey && (new string[] { "postgres", "mysql" }).Contains(dbms))
            {
                // Lists the primary key columns. The ORDER BY is commented out, so the order of
                // rows is not fixed.
                sql = string.Format(@"
SELECT 
  kc.column_name AS feldname 
FROM 
  information_schema.table_constraints tc JOIN information_schema.key_column_usage kc 
                                          ON   kc.table_name = tc.table_name 
                                               AND kc.table_schema = tc.table_schema 
                                               AND kc.constraint_name = tc.constraint_name 
WHERE 
      tc.constraint_type = 'PRIMARY KEY' 
  AND tc.table_schema = '{0}' 
  AND tc.table_name = '{1}' /*
ORDER BY 
  tc.table_schema,
  tc.table_name,
  kc.position_in_unique_constraint */ ", namenschema, namentabelle);
            }
            else if (beschreibung == SpaltenMetadaten.PrimaryKey && dbms == "oracle")
            {
                sql = string.Format(@"
SELECT 
  cc.column_name AS feldname 
FROM 
  user_constraints c JOIN user_cons_columns cc 
                     ON   c.owner = cc.owner 
                          AND c.table_name = cc.table_name 
                          AND c.constraint_name = cc.constraint_name 
WHERE 
      c.constraint_type = 'P' 
  AND c.table_name = '{0}' /* 
ORDER BY 
  cc.position */ ", namentabelle.ToUpper());
            }
            if (beschreibung == SpaltenMetadaten.AutoIncrement && dbms == "postgres")
            {
                // Picks at most one sequence-backed column, NOT NULL columns first and then by
                // position. Example: nullable serial x at position 1 and NOT NULL serial id at
                // position 3 give id.
                sql = string.Format(@"
SELECT 
  feldname 
FROM 
  ( 
    SELECT 
      column_name AS feldname, 
      CASE 
        WHEN column_default LIKE 'nextval%' 
        THEN 1 
      END AS autoincrement, 
      is_nullable, 
      ordinal_position 
    FROM 
      information_schema.columns 
    WHERE 
          table_schema = '{0}' 
      AND table_name = '{1}' 
  ) sub 
WHERE 
  autoincrement IS NOT NULL 
ORDER BY 
  /* da es auch mehrere Serial-Felder in der Tabelle geben kann, 
     gehe ich ganz naiv davon aus, dass es a) nicht NULL sein darf 
     und b) zuerst in der Tabellendefinition genannt wurde */ 
  CASE is_nullable 
    WHEN 'NO' 
    THEN 1 
    ELSE 2 
  END, 
  ordinal_position 
LIMIT 1
 ", namenschema, namentabelle);
            }
            if (beschreibung == SpaltenMetadaten.ForeignKey && dbms == "postgres")
            {
                // DISTINCT removes repeated rows from the joins over constraint metadata. Each row
                // becomes one REFERENCES fragment for its column.
                sql = string.Format(@"
SELECT DISTINCT 
  kcu.column_name AS feldname,
  ccu.table_schema AS fremdschema, 
  ccu.table_name AS fremdtabelle,
  ccu.column_name AS fremdschluessel, 
  rc.update_rule, 
  rc.delete_rule, 
  tc.is_deferrable, 
  tc.initially_deferred 
FROM 
  information_schema.table_constraints tc JOIN information_schema.key_column_usage kcu 
                                          ON   tc.constraint_name = kcu.constraint_name
                                               AND tc.table_schema = kcu.table_schema 
                                               AND tc.table_name = kcu.table_name 
                                          JOIN information_schema.constraint_column_usage ccu 
                                          ON   kcu.constraint_name = ccu.constraint_name 
                                               AND kcu.table_schema = ccu.constraint_schema 
                                          JOIN information_schema.referential_constraints rc 
                                          ON   ccu.constraint_name = rc.constraint_name 
                                               AND tc.table_schema = rc.constraint_schema 
WHERE 
      tc.constraint_type = 'FOREIGN KEY' 
  AND tc.table_schema = '{0}' 
  AND tc.table_name = '{1}' ", namenschema, namentabelle);
            }
            else if(beschreibung == SpaltenMetadaten.ForeignKey && dbms == "oracle")
            {
                // Oracle has no update rule, so NULL is selected and the Oracle template leaves ON
                // UPDATE out.
                sql = string.Format(@"
SELECT 
  cc1.column_name AS feldname, 
  cc2.owner AS fremdschema, 
  cc2.table_name AS fremdtabelle, 
  cc2.column_name AS fremdschluessel, 
  NULL AS update_rule, 
  c1.delete_rule, 
  c1.deferrable AS is_deferrable, 
  c1.deferred AS initially_deferred 
FROM 
  user_constraints c1 JOIN user_constraints c2 
                      ON   c1.r_constraint_name = c2.constraint_name 
                      JOIN user_cons_columns cc1 
                      ON   c1.constraint_name = cc1.constraint_name 
                           AND c1.table_name = cc1.table_name 
                      JOIN user_cons_columns cc2 
                      ON   c2.constraint_name = cc2.constraint_name 
                           AND c2.table_name = cc2.table_name 
WHERE 
      c1.constraint_type = 'R' 
  AND c1.table_name = '{0}' ", namentabelle.ToUpper());
            }
            if (beschreibung == SpaltenMetadaten.CheckConstraint && dbms == "oracle")
            {
                // Checks that only test IS NOT NULL are left out, because nullability already
                // comes from the reader schema.
                sql = string.Format(@"
SELECT 
  cc1.column_name AS feldname, 
  c1.search_condition_vc AS check_constraint 
FROM 
  user_constraints c1 JOIN user_cons_columns cc1 
                      ON   c1.constraint_name = cc1.constraint_name 
                           AND c1.table_name = cc1.table_name 
WHERE 
      c1.constraint_type = 'C' 
  AND UPPER(c1.search_condition_vc) NOT LIKE '%IS NOT NULL%' 
  AND c1.table_name = '{0}' ", namentabelle.ToUpper());
            }

            /// abfragen...
            try
            {
                // Combinations without a query, such as MySQL foreign keys or PostgreSQL checks,
                // return the empty dictionary.
                if (string.IsNullOrEmpty(sql))
                    return metadaten; 

                // PostgreSQL uses the one-argument overload, all others pass -1. A false result
                // returns the empty dictionary.
                if ((dbms == "postgres" ? 
                        datenbank.SQLAbfrage(sql) 
                        : datenbank.SQLAbfrage(sql, -1)
                    ) == false)
                    return metadaten;

                while (datenbank.Reader.Read())
                {
                    if (beschreibung == SpaltenMetadaten.ColumnDefault)
                    {
                        string feldname = datenbank.Reader["feldname"].ToString();
                        
                        string defaultWert = dbms == "postgres" ? datenbank.Reader["defaultwert"].ToString() 
                                                                    : datenbank.Reader.GetString(1);


                        // Maps source defaults to SQLite expressions: true becomes 1, false
                        // becomes 0, now() and (systimestamp) become (datetime('now')), and
                        // (sysdate) becomes a dd.mm.yyyy string. Any other value is passed on
                        // unchanged.
                        if (defaultWert.Trim().ToLower() == "true") /* Postgres */
                        {
                            defaultWert = "1";
                        }
                        else if (defaultWert.Trim().ToLower() == "false") /* Postgres */
                        {
                            defaultWert = "0";
                        }
                        else if (defaultWert.Trim().ToLower() == "now()" || defaultWert.Trim().ToLower() == "(systimestamp)") /* Postgres, Oracle */
                        {
                            /// UDVMRE nutzt in den Tabellen kein Datum, nur Text
                            defaultWert = "(datetime('now'))";
                        }
                        else if (defaultWert.Trim().ToLower() == "(sysdate)") /* Oracle */
                        {
                            /// UDVMRE nutzt in den Tabellen kein Datum, nur Text
                            defaultWert = "(strftime('%d.%m.%Y', 'now'))";
                        }
                        else if (defaultWert.Trim().ToLower() == "clock_timestamp()") /* Postgres */
                        {
                            defaultWert = "(strftime('%H:%M:%f'))";
                        }
                        else if (Regex.Replace(defaultWert, @"\s", "", RegexOptions.IgnoreCase) == "rawtohex(sys_guid())" /* Oracle */
                                    || Regex.Replace(defaultWert, @"\s", "", RegexOptions.IgnoreCase) == "sys_guid()" /* Oracle */
                                    || defaultWert.ToLower().Contains("rawtohex")
                                    || defaultWert.ToLower().Contains("sys_guid"))
                        {
                            // Any value mentioning rawtohex or sys_guid becomes 16 random bytes
                            // written as 32 hex characters.
                            defaultWert = "(hex(randomblob(16)))";
                        }

                        // Example: a PostgreSQL default of false ends up as the fragment " DEFAULT
                        // 0".
                        metadaten.Add(feldname, string.Format(" DEFAULT {0}", defaultWert));
                    }
                    else if (beschreibung == SpaltenMetadaten.PrimaryKey)
                    {
                        string feldname = datenbank.Reader["feldname"].ToString();
                        metadaten.Add(feldname, " PRIMARY KEY");
                    }
                    else if (beschreibung == SpaltenMetadaten.IsNullable)
                    {
                        string feldname = datenbank.Reader["feldname"].ToString();
                        string ist_nullable = ((dbms == "postgres" ? datenbank.Reader["is_nullable"].ToString() == "NO" : datenbank.Reader["is_nullable"].ToString() == "N") ? " NOT NULL" : string.Empty);
                        metadaten.Add(feldname, ist_nullable);
                    }
                    else if (beschreibung == SpaltenMetadaten.AutoIncrement)
                    {
                        string feldname = datenbank.Reader["feldname"].ToString();
                        metadaten.Add(feldname, "INTEGER PRIMARY KEY AUTOINCREMENT");
                    }
                    else if (beschreibung == SpaltenMetadaten.ForeignKey)
                    {
                        // Example for PostgreSQL: " REFERENCES [public.kunde] (id) ON UPDATE NO
                        // ACTION ON DELETE CASCADE DEFERRABLE INITIALLY DEFERRED". Schema and
                        // table sit inside one pair of brackets.
                        string tmpl = (dbms == "postgres" ? " REFERENCES [{0}.{1}] ({2}) ON UPDATE {3} ON DELETE {4}{5}" 
                                        : " REFERENCES {0} ({1}){2}{3}");

                        string feldname = datenbank.Reader["feldname"].ToString();
                        string fremdSchema = datenbank.Reader["fremdschema"].ToString();
                        string fremdTabelle = datenbank.Reader["fremdtabelle"].ToString();
                        string fremdSchluessel = datenbank.Reader["fremdschluessel"].ToString();
                        string updateRule = datenbank.Reader["update_rule"].ToString();
                        string deleteRule = datenbank.Reader["delete_rule"].ToString();;
                        string isDeferrable = ((dbms == "postgres" ? datenbank.Reader["is_deferrable"].ToString() == "YES" : datenbank.Reader["is_deferrable"].ToString() == "DEFERRABLE") ? " DEFERRABLE" : string.Empty);

                        if (!string.IsNullOrEmpty(isDeferrable))
                        {
                            if ((dbms == "postgres" ? datenbank.Reader["initially_deferred"].ToString() == "YES" : datenbank.Reader["initially_deferred"].ToString() == "DEFERRED"))
                            {
                                isDeferrable += " INITIALLY DEFERRED";
                            }
                        }

                        if (dbms == "postgres")
                            metadaten.Add(feldname, string.Format(tmpl, fremdSchema, fremdTabelle, fremdSchluessel, updateRule, deleteRule, isDeferrable));
                        else
                            metadaten.Add(feldname, string.Format(tmpl, fremdTabelle, fremdSchluessel, deleteRule == "NO ACTION" ? string.Empty : string.Format(" ON DELETE {0}", deleteRule), isDeferrable));
                    }
                    else if (beschreibung == SpaltenMetadaten.CheckConstraint)
                    {
                        string feldname = datenbank.Reader["feldname"].ToString();
                        string check = datenbank.Reader["check_constraint"].ToString();

                        check = string.Format(" CHECK ({0})", check);
                        metadaten.Add(feldname, check);
                    }
                }
            }
            catch { }
            finally
            {
                // Any exception while reading, such as Add throwing on a column listed twice, ends
                // the loop with the entries gathered so far. The Reader is then closed so the
                // connection can run its next query.
                if (datenbank.Reader != null && !datenbank.Reader.IsClosed)
                    datenbank.Reader.Close();
            }

            return metadaten;
        }

        /// <summary>
        /// ANALYZE gathers table and index statistics for SQLite's query planner. It needs an open
        /// connection.
        /// </summary>
        public void SQLite_Analysieren()
        {
            using (var cmd = new SQLiteCommand(m_SQLite))
            {
                cmd.CommandText = "analyze";
                cmd.ExecuteNonQuery();
            }
        }

        private void DatenbankNachbereiten()
        {
            #region Nachbereitungsanweisungen
            String sClause = string.Empty;
            // Without an explicit list only tables flagged for export count. With a list, the
            // filtering happens while reading below.
            if (EinTabellen == null || EinTabellen.Count == 0)
            {
                sClause = " AND t.dalsarex_sqliteexport = true ";
            }

            // IIF is a Jet function. A null position counts as 0, so positions null, 2 and 1 run
            // in the order null, 1, 2.
            String sSql = string.Format(@"
SELECT
  n.[sql], 
  n.id_tabelle 
FROM
  t_sqlite_nachbereitung n, 
  t_sachdaten_tabellen t 
WHERE 
  t.id = n.id_tabelle 
  {0}
ORDER BY
  IIF(n.reihenfolge IS NULL, 0, n.reihenfolge) ", sClause);
            if (!m_DBPara.SQLAbfrage(sSql))
                return;

            List<string> liste = new List<string>();
            ///
            /// bei ausgewählten Tabellen nur deren SQLite-Nachbereitungen ausführen
            /// 
            using (var reader = m_DBPara.Reader)
            {
                // Reading stops at the first row whose sql column is null, and the rows after it
                // are not collected.
                while (reader.Read() && !reader.IsDBNull(0))
                {
                    string dalsarexTabelle = reader["id_tabelle"].ToString();

                    // With an explicit list, only statements of the listed table ids are
                    // collected.
                    if (EinTabellen == null || EinTabellen.Count == 0)
                    { liste.Add(reader["sql"].ToString()); }
                    else if (EinTabellen.Contains(dalsarexTabelle))
                    { liste.Add(reader["sql"].ToString()); }
                }
            }

            using (var cmd = new SQLiteCommand(m_SQLite))
            {
                if (_internaAusspielen)
                {
                    // Indexes are built after all inserts, over complete tables. If any CREATE
                    // fails, the indexes after it are skipped and the error is shown.
                    try
                    {
                        if (EinTabellenLabel != null)
                        {
                            EinTabellenLabel.Text = "T_Elemente wird indiziert";
                            Application.DoEvents();
                        }

                        if (m_DBDokuVwg != null)
                        {
                            // The index needs the document table that TabellenExportieren copied
                            // from the document database.
                            cmd.CommandText = "CREATE INDEX [_DokuVwg:I_Dokumente] ON [_DokuVwg:T_Dokumente] ( UDVBezeichnerPfad )";
                            cmd.ExecuteNonQuery();
                        }

                        cmd.CommandText = "CREATE INDEX [_CyraRia:I_Elemente] ON [_CyraRia:T_Elemente] ( SDFName, ENum )";
                        cmd.ExecuteNonQuery();
                        cmd.CommandText = "CREATE INDEX [_CyraRia:I_Elemente_Schluessel] ON [_CyraRia:T_Elemente] ( TabId, SchlüsselWert )";
                        cmd.ExecuteNonQuery();
                        cmd.CommandText = "CREATE INDEX [_CyraRia:I_Elemente_Mutter] ON [_CyraRia:T_Elemente] ( TabIdMutter, SchlüsselMutter )";
                        cmd.ExecuteNonQuery();
                        cmd.CommandText = "CREATE INDEX [_CyraRia:I_Elemente_Bez] ON [_CyraRia:T_Elemente] ( BezeichnerPfad )";
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        MeldungsFenster.Zeigen(ex);
                    }
                }

                if (EinTabellenLabel != null)
                {
                    EinTabellenLabel.Text = "SQLite-Tabellen werden aufbereitet";
                    Application.DoEvents();
                }

                ///
                /// konfigurierte Nachbereitungsanweisungen ausführen
                ///
                foreach (string sql in liste)
                {
                    // Each statement runs on its own. A failing statement is shown together with
                    // its text and the next one still runs.
                    cmd.CommandText = sql;
                    try
                    {
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        MeldungsFenster.Zeigen(ex + "\n\n" + sql);
                    }
                    finally
                    {
                        /// Arbeitsspeicher freigeben, wenn mehr als 256 MiB belegt sind
                        if (m_SQLite.MemoryUsed > 268435456 /* 256 MiB */)
                        {
                            m_SQLite.ReleaseMemory();
                        }
                    }
                }

                if (EinTabellenLabel != null)
                {
                    EinTabellenLabel.Text = "Datenbank analysieren";
                    Application.DoEvents();
                }

                // ANALYZE runs last so its statistics include the follow-up changes and new
                // indexes.
                cmd.CommandText = "analyze";
                cmd.ExecuteNonQuery();
            }
            // A file connection is closed here, before Exportieren copies the file. A memory
            // connection stays open for the backup in Exportieren.
            if (m_TmpDB3Pfad != ":memory:")
                m_SQLite.Close();

            #endregion
        }


        private string GibVerbindungsString()
        {
            try
            {
                // Reads and decrypts the PasswortParameterMdb entry of the executing assembly's
                // config file.
                string sPasswort = TripleDes.Decrypt(ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location).AppSettings.Settings["PasswortParameterMdb"].Value);
                
                // Example shape: "<provider>;Data Source=C:\\P\\para.mdb;Persist Security
                // Info=False;Jet OLEDB:Database Password=<password>".
                return string.Format(@"{0};Data Source={1};Persist Security Info=False;Jet OLEDB:Database Password={2}"
                    , m_JetProvider
                    , EinParaPfad
                    , sPasswort);
            }
            catch (NullReferenceException)
            {
                // A missing entry makes the settings indexer return null, and .Value then throws
                // NullReferenceException. After the dialog the exception is rethrown and Init
                // returns false.
                MessageBox.Show("SQLite-Export wird beendet. \r\nGibt es in der app.config einen Eintrag \"PasswortParameterMdb\"?"
                    , "cvUDV"
                    , MessageBoxButtons.OK
                    , MessageBoxIcon.Error);

                throw;
            }
        }


        /// <summary>
        /// SubRoutine: Fortschrittsanzeige Initialisieren 
        /// </summary>
        /// <param name="anzahlSchritte">
        /// Zahl der von der Fortschrittsanzeige auszuführenden UDV-Tabellen
        /// </param>
        private void FortschrittInit(int anzahlSchritte)
        {
            // Both bars start at 0 with one step per UDV table.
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
        /// 
        /// SubRoutine: Fortschrittsanzeige neu setzen
        /// 
        /// </summary>
        /// <param name="TabId">In der Fortschrittsanzeige aufzurufende UDV-Tabelle (ID)</param>
        private void FortschrittSetzen(string TabId)
        {
            // FortschrittSetzen is called before each table and moves the bars up by one, so after
            // N tables the value equals the maximum N.
            if (EinTabellenLabel != null)
                EinTabellenLabel.Text = TabId;
            if (EinToolStripLabel != null)
                EinToolStripLabel.Text = TabId;
            // DoEvents lets the form repaint and react between tables.
            Application.DoEvents();
            if (EinToolStripProgressBar != null) EinToolStripProgressBar.Value++;
            if (EinProgressBar != null) EinProgressBar.Value++;
        }


        /// <summary>
        /// SubRoutine: Verbindung zur UDV-Datenquelle herstellen
        /// </summary>
        /// <param name="DatenQuellenName">
        /// Name der UDV-Datenquelle in T_Daten_Quellen
        /// </param>
        /// <returns>
        /// True, bzw. False im Falle eines Fehlers
        /// </returns>
        private bool UDVDatenQuelleVerbinden(string DatenQuellenName)
        {
            String sSQL;

            // ist die interne Kennungsdatei vorhanden, wird bevorzugt die Datenquelle mit Endung "_SYVELIO" verwendet
            if (File.Exists(@"X:\CyraRia\_Verwaltung\[-CyraRia Identifikation SYVELIO-].txt") ||
                File.Exists(@"X:\Beispielfirma\CyraRia\Verwaltung\[-CyraRia Identifikation SYVELIO-].txt"))
            {
                // When either marker file exists, a data source named with the fixed suffix
                // appended is preferred, but only if T_Daten_Quellen has such a row; otherwise the
                // plain name is kept.
                sSQL = string.Format("SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'", DatenQuellenName + "_SYVELIO");
                if (m_DBPara.SQLAbfrage(sSQL))
                {
                    if (m_DBPara.Reader.Read())
                    {
                        DatenQuellenName = DatenQuellenName + "_SYVELIO";
                    }
                }
                m_DBPara.Reader.Close();
            }

            // A matching name, ignoring case, reuses the open connection, so tables from the same
            // source do not reconnect.
            if (string.Compare(m_DatenQuellenName, DatenQuellenName, true) == 0)    /// noch verbunden?
                return true;
            // The name is cleared together with the connection, so a failed connect below leaves
            // nothing cached.
            m_DB.Schliessen();
            m_DatenQuellenName = "";

            String sConnString = "";
            String sDB_Provider = "";
            String sDBMS = "";
            String sDataSource = "";
            String logIn = "";
            String Passwort = "";


            try
            {
                sSQL = string.Format(@"SELECT p.Provider, p.VerbindungsString, p.DBMS, q.Datenquelle, q.Anmeldename, q.Kennwort FROM T_Daten_Provider p, T_Daten_Quellen q WHERE p.Name = q.Provider AND q.Name = '{0}'", DatenQuellenName);
                if (!m_DBPara.SQLAbfrage(sSQL))
                    return false;
                using (var reader = m_DBPara.Reader)
                {
                    if (reader.Read())
                    {
                        sDB_Provider = reader["Provider"].ToString();
                        sConnString = reader["VerbindungsString"].ToString();
                        sDBMS = reader["DBMS"].ToString();
                        sDataSource = reader["DatenQuelle"].ToString();
                        logIn = reader["Anmeldename"].ToString();
                        Passwort = reader["Kennwort"].ToString();

                        // ^JetProvider is replaced only for OLE DB providers.
                        if (Regex.IsMatch(sDB_Provider, @"^" + @"System\.Data\.OleDb", RegexOptions.IgnoreCase))
                            sConnString = sConnString.Replace("^JetProvider", m_JetProvider);
                    }
                }

                if (sDBMS == "Jet")
                {
                    // A bare file name such as "daten.mdb" is joined to the directory of the
                    // parameter database. A relative path such as "sub\\d.mdb" is made absolute
                    // against that directory, and an absolute path is kept.
                    if (Path.GetDirectoryName(sDataSource) == "")
                        sDataSource = Path.GetDirectoryName(EinParaPfad) + "\\" + sDataSource;
                    else if (!Regex.IsMatch(sDataSource, @"^\\|:"))
                        sDataSource = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(EinParaPfad), sDataSource));

                    // For Jet, the configured string is replaced by the parameter database's own
                    // string with only DataSource swapped. Provider and password settings are
                    // therefore inherited from it.
                    sConnString = new OleDbConnectionStringBuilder(m_DBPara.VerbindungsString) { DataSource = sDataSource }.ConnectionString;
                }
                // An empty password becomes "Admin" before the placeholders are filled.
                if (Passwort == "") Passwort = "Admin";
                // The placeholders ^Datenquelle, ^Anmeldename and ^Kennwort are filled from
                // T_Daten_Quellen.
                sConnString = sConnString.Replace("^Datenquelle", sDataSource);
                sConnString = sConnString.Replace("^Anmeldename", logIn);
                sConnString = sConnString.Replace("^Kennwort", Passwort);

                // With pooling off, closing an Oracle connection releases the physical connection
                // instead of returning it to a pool.
                if (sDB_Provider.ToUpper().Contains("ORACLE"))
                    sConnString += ";Pooling=false";
                m_DB = new DBFactory();
                if (!m_DB.Verbinden(sDB_Provider, sConnString))
                    return false;
                // The name is stored only after a successful connect.
                m_DatenQuellenName = DatenQuellenName;

            }
            catch (Exception ex)
            {
                SYVELIO.MeldungsFenster.Zeigen(ex);
                return false;
            }
            return true;
        }


        /// <summary>
        /// SubRoutine: alle Informationen über die UDV-Tabelle aus T_Sachdaten_Tabellen lesen
        /// </summary>
        /// <param name="TabId">Id der UDV-Tabelle in T_Sachdaten_Tabellen</param>
        /// <param name="TabInfo"><see cref="TabellenInfo"/>: Struktur für die Datenübergabe</param>
        /// <returns>
        /// True, bzw. False im Falle eines Fehlers
        /// </returns>
        private bool UDVTabellenInfoLesen(string TabId, ref TabellenInfo TabInfo)
        {
            try
            {
                // When no row matches, TabInfo keeps its initial values and the queries below run
                // with those.
                string sSQL = string.Format(@"SELECT * FROM T_Sachdaten_Tabellen WHERE Id = '{0}'", SqlTextMaskieren(TabId));
                if (!m_DBPara.SQLAbfrage(sSQL))
                    return false;
                using (var reader = m_DBPara.Reader)
                {
                    if (reader.Read())
                    {
                        TabInfo.Id = reader["Id"].ToString().Trim();
                        TabInfo.DatenQuelle = reader["DatenQuelle"].ToString().Trim();
                        TabInfo.MutterId = reader["MutterId"].ToString().Trim();
                        TabInfo.MutterIdFeld = reader["MutterIdFeld"].ToString().Trim();
                        TabInfo.SchluesselFeld = reader["SchlüsselFeld"].ToString().Trim();
                        TabInfo.Tabelle = reader["Tabelle"].ToString().Trim();
                        TabInfo.SQL = reader["SQL"].ToString().Trim();
                        TabInfo.SQL_MutterIdKlausel = reader["SQL_MutterIdKlausel"].ToString().Trim();
                        TabInfo.SQL_Neu = reader["SQL_Neu"].ToString().Trim();
                        TabInfo.Titel = reader["Titel"].ToString().Trim();
                        // SQLiteTabellenName is the only value read here that is not trimmed.
                        TabInfo.SQLiteTabellenName = reader["SQLiteTabellenName"].ToString();
                        TabInfo.Bezeichner = reader["Bezeichner"].ToString().Trim();
                        TabInfo.BezeichnerFeld = reader["BezeichnerFeld"].ToString().Trim();
                        TabInfo.BezeichnerPfadFeld = reader["BezeichnerPfadFeld"].ToString().Trim();
                        TabInfo.DeskriptorFeld = reader["DeskriptorFeld"].ToString().Trim();
                        TabInfo.DALSAREX_ENumFeld = reader["DALSAREX_ENumFeld"].ToString().Trim();
                        TabInfo.DALSAREX_ENum2Feld = reader["DALSAREX_ENum2Feld"].ToString().Trim();
                        TabInfo.DALSAREX_SDFName = reader["DALSAREX_SDFName"].ToString().Trim();
                        TabInfo.DALSAREX_LabelFeld = reader["DALSAREX_LabelFeld"].ToString().Trim();
                        TabInfo.DALSAREX_ToolTipFeld = reader["DALSAREX_ToolTipFeld"].ToString().Trim();
                        TabInfo.DALSAREX_RechtswertFeld = reader["DALSAREX_RechtswertFeld"].ToString().Trim();
                        TabInfo.DALSAREX_HochwertFeld = reader["DALSAREX_HochwertFeld"].ToString().Trim();
                        TabInfo.DALSAREX_LayernameFeld = reader["DALSAREX_LayernameFeld"].ToString().Trim();
                        TabInfo.DALSAREX_SYVELIOFormularFeld = reader["DALSAREX_SYVELIOFormularFeld"].ToString().Trim();
                        TabInfo.NurLesen = Convert.ToBoolean(reader["NurLesen"]);
                        TabInfo.StartFilter = reader["StartFilter"].ToString().Trim();
                    }
                }
                string szDBMS = "";
                sSQL = String.Format(@"SELECT DBMS FROM T_Daten_Provider p, T_Daten_Quellen q WHERE p.Name = q.Provider AND q.Name = '{0}'", TabInfo.DatenQuelle);
                if (!m_DBPara.SQLAbfrage(sSQL))
                    return false;
                using (var reader = m_DBPara.Reader)
                {
                    if (reader.Read())
                    {
                        szDBMS = reader["DBMS"].ToString();

                    }
                }
                // Any other or missing DBMS name, including a data source that is not found, is
                // treated as Oracle.
                if (szDBMS == "Jet") TabInfo.dbms = DBMS.Jet;
                else if (szDBMS == "Postgres") TabInfo.dbms = DBMS.Postgres;
                else if (szDBMS == "SQLite") TabInfo.dbms = DBMS.SQLite;
                else if (szDBMS == "SQL Server") TabInfo.dbms = DBMS.SQLServer;
                else TabInfo.dbms = DBMS.Oracle;

                // Jet quotes names with backticks and every other DBMS with double quotes.
                string szTablTrenner = "\"";
                if (TabInfo.dbms == DBMS.Jet)
                    szTablTrenner = "`";

                TabInfo.TabelleMitTrenner = szTablTrenner + TabInfo.Tabelle + szTablTrenner;
                TabInfo.SchluesselFeldMitTrenner = szTablTrenner + TabInfo.SchluesselFeld + szTablTrenner;

                // The key field type is looked up in T_Sachdaten_Felder. When no row matches it
                // keeps its previous value.
                sSQL = String.Format(@"SELECT FeldTyp FROM `T_Sachdaten_Felder` WHERE TabellenId = '{0}' AND FeldName = '{1}'", TabInfo.Id, TabInfo.SchluesselFeld);
                if (!m_DBPara.SQLAbfrage(sSQL))
                    return false;
                if (m_DBPara.Reader.Read())
                {
                    TabInfo.SchluesselFeld_Typ = m_DBPara.Reader["FeldTyp"].ToString();
                    m_DBPara.Reader.Close();
                }

                // The mother field type is read only for tables that have a mother table.
                if (TabInfo.MutterId != "")
                {
                    sSQL = String.Format(@"SELECT FeldTyp FROM `T_Sachdaten_Felder` WHERE TabellenId = '{0}' AND FeldName = '{1}'", TabInfo.Id, TabInfo.MutterIdFeld);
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
        /// SubRoutine: Feldinformationen der UDV-Tabelle aus T_Sachdaten_Felder in m_FeldInfoListe ablegen,
        /// geordnet nach Feldgruppe und Feldindex
        /// </summary>
        /// <param name="TabId">Id der UDV-Tabelle in T_Sachdaten_Tabellen</param>
        /// <returns>
        /// True, bzw. False im Falle eines Fehlers
        /// </returns>
        private bool UDVFeldInfoLesen(string TabId)
        {
            // Clearing first means a failed read leaves no fields from the previous table.
            m_FeldInfoListe.Clear();

            try
            {
                // Ordering by FeldGruppe and then FeldIndex fixes the column order of the SQLite
                // table and of the source SELECT.
                string sSQL = String.Format(@"SELECT  * FROM T_Sachdaten_Felder WHERE T_Sachdaten_Felder.TabellenId = '{0}' ORDER BY FeldGruppe, FeldIndex", SqlTextMaskieren(TabId));
                if (!m_DBPara.SQLAbfrage(sSQL))
                    return false;

                using (var reader = m_DBPara.Reader)
                {
                    while (reader.Read())
                    {

                        FeldInfo FeldInfo = new FeldInfo();

                        FeldInfo.FeldBeschreibung = reader["FeldBeschreibung"].ToString().Trim();
                        FeldInfo.FeldAlias = reader["FeldAlias"].ToString().Trim();
                        FeldInfo.FeldName = reader["FeldName"].ToString().Trim();
                        FeldInfo.FeldTyp = reader["FeldTyp"].ToString().Trim();
                        FeldInfo.Format = reader["Format"].ToString().Trim();
                        FeldInfo.Referenz_SQL = reader["Referenz_SQL"].ToString().Trim();
                        // Convert.ToBoolean throws on a DBNull value; the catch below then reports
                        // it and the method returns false.
                        FeldInfo.sichtbar = Convert.ToBoolean(reader["sichtbar"]);
                        m_FeldInfoListe.Add(FeldInfo);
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
        /// SubRoutine: Tabelle "_CyraRia:T_Elemente" anlegen und den Einfügebefehl m_Cmd_cvElemente vorbereiten
        /// </summary>
        /// <returns>
        /// True, bzw. False im Falle eines Fehlers
        /// </returns>
        private bool TabelleCyraRiaElementeErzeugen()
        {
            // Creates the 14-column elements table that collects one row per element across all
            // UDV tables.
            string sCrTbl = "_CyraRia:T_Elemente";

            using (var cmd = new SQLiteCommand(m_SQLite))
            {
                try
                {
                    cmd.CommandText = String.Format("DROP TABLE IF EXISTS [{0}] ", sCrTbl);
                    cmd.ExecuteNonQuery();

                    List<string> Felder = new List<string>();
                    List<string> FeldTypen = new List<string>();

                    Felder.Add("SDFName"); FeldTypen.Add("TEXT");
                    Felder.Add("ENum"); FeldTypen.Add("INTEGER");
                    Felder.Add("TabId"); FeldTypen.Add("TEXT");
                    Felder.Add("SchlüsselWert"); FeldTypen.Add("TEXT");
                    Felder.Add("TabIdMutter"); FeldTypen.Add("TEXT");
                    Felder.Add("SchlüsselMutter"); FeldTypen.Add("TEXT");

                    Felder.Add("DALSAREXToolTip"); FeldTypen.Add("TEXT");
                    Felder.Add("DALSAREXLabel"); FeldTypen.Add("TEXT");
                    Felder.Add("Bezeichner"); FeldTypen.Add("TEXT");
                    Felder.Add("BezeichnerPfad"); FeldTypen.Add("TEXT");
                    Felder.Add("RechtsWert"); FeldTypen.Add("REAL");
                    Felder.Add("HochWert"); FeldTypen.Add("REAL");
                    Felder.Add("LayerNameSoll"); FeldTypen.Add("TEXT");
                    Felder.Add("DALSAREX_SYVELIOFormularFeld"); FeldTypen.Add("TEXT");


                    StringBuilder sFelder = new StringBuilder();
                    for (int i = 0; i < Felder.Count; i++)
                    {
                        if (sFelder.Length != 0)
                            sFelder.Append(", \n");

                        // Each column is written as name plus type, for example "[ENum]
                        // INTEGER".
                        sFelder.Append("[" + Felder[i] + "]" + "    " + FeldTypen[i]);
                    }

                    string sSQL = String.Format("CREATE TABLE [{0}]\n( {1} )", sCrTbl, sFelder.ToString());

                    cmd.CommandText = sSQL;
                    cmd.ExecuteNonQuery();

                    sFelder = new StringBuilder();
                    StringBuilder sQMarks = new StringBuilder();
                    for (int i = 0; i < Felder.Count; i++)
                    {
                        if (sFelder.Length != 0)
                        {
                            sFelder.Append(", ");
                            sQMarks.Append(", ");
                        }

                        sFelder.Append("[" + Felder[i] + "]");
                        sQMarks.Append("?");
                    }

                    // The command lives as long as the object. Its parameter names equal the
                    // column names, and UDVTabelleExportieren sets them by name and uses them as
                    // keys into its field mapping, so a new column needs a mapping entry there
                    // too.
                    m_Cmd_cvElemente = new SQLiteCommand(m_SQLite);
                    m_Cmd_cvElemente.CommandText = String.Format("INSERT INTO [{0}] ( {1} ) VALUES( {2} )", sCrTbl, sFelder.ToString(), sQMarks.ToString());
                    for (int i = 0; i < Felder.Count; i++)
                    {
                        string szFN = Felder[i];
                        string szDBType = FeldTypen[i];

                        SQLiteParameter m_SQLitePara = new SQLiteParameter();
                        m_SQLitePara.ParameterName = szFN;

                        // TEXT gives a String parameter and REAL a Double parameter; every other
                        // type, here only INTEGER, gives Int32.
                        if (szDBType == "TEXT")
                            m_SQLitePara.DbType = DbType.String;
                        else if (szDBType == "REAL")
                            m_SQLitePara.DbType = DbType.Double;
                        else
                            m_SQLitePara.DbType = DbType.Int32;

                        m_Cmd_cvElemente.Parameters.Add(m_SQLitePara);
                    }
                }
                catch (Exception ex)
                {
                    SYVELIO.MeldungsFenster.Zeigen(ex);
                    return false;
                }
            }

            return true;
        }
        
        /// <summary>
        /// SubRoutine: UDV-Datentabellen in die SQLite-Zieltabellen schreiben
        /// </summary>
        /// <param name="TabId">Id der UDV-Tabelle in T_Sachdaten_Tabellen</param>
        /// <returns>
        /// True, bzw. False im Falle eines Fehlers
        /// </returns>
        private bool UDVTabelleExportieren(string TabId)
        {
            // Exports one UDV table: reads its definition, connects its data source, creates the
            // SQLite table and then copies the rows while filling the elements table. It returns
            // false on a failed step before or during the copy, but true after the outer catch.
            bool blRet;

            String sCheck;
            String sSQL;
            String sqlCrTab;
            String sFeldTyp;
            String sFeldTrenner = "`";
            String sQMarks = "";
            String sFeldNamen = "";
            String strUDVSortierIndex;
            Int32 iCount = 0;
            Dictionary<String, Boolean> m_ElementeFelderGesetzt = new Dictionary<string, bool>();
            // Maps "[FeldName]key" to the looked-up text for all reference fields of this table.
            // The starting capacity of 1000 only avoids early growth.
            Dictionary<String, String> m_Referenzen = new Dictionary<String, String>(1000);
            List<String> m_SQLite_FeldNamen = new List<String>();
            SQLiteParameter m_SQLitePara;


            /// Position des SQLite-Parameters je Feldname
            Dictionary<string, int> m_udv_fields = new Dictionary<string, int>();

            /// Transformationsparameter für die Koordinaten lesen
            if (m_Kunde.ToUpper() == "OBVIRO"
                && Regex.IsMatch(TabId, @"^Navigation > Verwaltung", RegexOptions.IgnoreCase)
                && m_TransPara == null)
            {
                // This query runs on m_DB before Teil 2 connects the table's own source, so it
                // uses whichever data source is connected at that moment.
                sSQL =
                    @"SELECT 
 ParameterWert
FROM
 Obviro_Fachschalen_Para.T_AllgemeinePara
WHERE
 Thema = 'SDF-SCHREIBEN'
 AND ParameterName = 'TRANSFORMATIONSPARAMETER'";
                blRet = m_DB.SQLAbfrage(sSQL);
                if (!blRet)
                    return false;

                if (m_DB.Reader.Read())
                {
                    m_TransPara = new TransPara();

                    double faktor = 1.0;

                    string[] zeichenPara = m_DB.Reader["ParameterWert"].ToString().Split(',');
                    // The parameter value must split into exactly six comma-separated numbers: WS
                    // real, WS imaginary, ZS real, ZS imaginary, factor, and the value that
                    // SYVELIO.Komplex.Polar combines with the factor into O. Any other count leaves
                    // all three parameters at their initial values.
                    if (zeichenPara.Count() == 6)
                    {
                        // A new NumberFormatInfo uses "." as the decimal separator whatever the
                        // current culture, so "0.5" reads as 0.5.
                        System.Globalization.NumberFormatInfo provider = new System.Globalization.NumberFormatInfo();

                        for (int i = 0; i < zeichenPara.Count(); i++)
                        {
                            double num = Convert.ToDouble(zeichenPara[i], provider);

                            switch (i)
                            {
                                case 0:
                                    m_TransPara.WS.Real = num;
                                    break;
                                case 1:
                                    m_TransPara.WS = new SYVELIO.Komplex(m_TransPara.WS.Real, num);
                                    break;
                                case 2:
                                    m_TransPara.ZS.Real = num;
                                    break;
                                case 3:
                                    m_TransPara.ZS = new SYVELIO.Komplex(m_TransPara.ZS.Real, num);
                                    break;
                                case 4:
                                    faktor = num;
                                    break;
                                case 5:
                                    m_TransPara.O = SYVELIO.Komplex.Polar(faktor, num);
                                    break;
                            }
                        }
                    }
                }
                // When no row exists, m_TransPara stays null and the next matching table tries
                // again. A row with a wrong value count leaves it non-null with initial values.
                m_DB.Reader.Close();
            }


            ///
            /// Teil 1: Informationen zur UDV-Tabelle lesen
            /// 
            TabellenInfo TabInfo = new TabellenInfo();  ///< enthält Informationen über die SQLite-Tabelle.
            blRet = UDVTabellenInfoLesen(TabId, ref TabInfo);
            if (!blRet)
                return false;

            m_Log.WriteLine("{0}: Tabelle: {1}", System.DateTime.Now.ToLongTimeString(), TabInfo.Id);


            ///
            /// Teil 2: Verbindung zur Datenquelle der Tabelle öffnen
            /// 
            if (!UDVDatenQuelleVerbinden(TabInfo.DatenQuelle))
                return false;

            // Field names in the source SELECT are quoted with backticks for Jet and double quotes
            // otherwise.
            if (TabInfo.dbms == DBMS.Jet)
                sFeldTrenner = "`";
            else
                sFeldTrenner = "\"";

            blRet = UDVFeldInfoLesen(TabId);
            if (!blRet)
                return false;


            /// Zuordnung der Spalten von _CyraRia:T_Elemente zu den Feldern der UDV-Tabelle,
            /// siehe <see cref="TabelleCyraRiaElementeErzeugen"/>
            Dictionary<string, string> m_dictElementeFelder = new Dictionary<string, string>();
            // Maps each elements column to a source field name. TabId, TabIdMutter and SDFName get
            // table values here and are overwritten per row. ENum2 has no parameter of its own.
            // Every parameter name of m_Cmd_cvElemente must be a key, or the lookup below throws.
            m_dictElementeFelder.Add("SDFName", TabInfo.DALSAREX_SDFName);
            m_dictElementeFelder.Add("ENum", TabInfo.DALSAREX_ENumFeld);
            m_dictElementeFelder.Add("ENum2", TabInfo.DALSAREX_ENum2Feld);
            m_dictElementeFelder.Add("TabId", TabInfo.Id);
            m_dictElementeFelder.Add("SchlüsselWert", TabInfo.SchluesselFeld);
            m_dictElementeFelder.Add("TabIdMutter", TabInfo.MutterId);
            m_dictElementeFelder.Add("SchlüsselMutter", TabInfo.MutterIdFeld);
            m_dictElementeFelder.Add("DALSAREXToolTip", TabInfo.DALSAREX_ToolTipFeld);
            m_dictElementeFelder.Add("DALSAREXLabel", TabInfo.DALSAREX_LabelFeld);
            m_dictElementeFelder.Add("Bezeichner", TabInfo.BezeichnerFeld);
            m_dictElementeFelder.Add("BezeichnerPfad", TabInfo.BezeichnerPfadFeld);
            m_dictElementeFelder.Add("RechtsWert", TabInfo.DALSAREX_RechtswertFeld);
            m_dictElementeFelder.Add("HochWert", TabInfo.DALSAREX_HochwertFeld);
            m_dictElementeFelder.Add("LayerNameSoll", TabInfo.DALSAREX_LayernameFeld);
            m_dictElementeFelder.Add("DALSAREX_SYVELIOFormularFeld", TabInfo.DALSAREX_SYVELIOFormularFeld);



            ///
            /// Teil 3: SQLite-Zieltabelle anlegen
            /// 
            SQLiteCommand cmd = new SQLiteCommand(m_SQLite);

            try
            {
                string table_name = string.Empty;

                // Example: Id "Kanal > Haltung" with the flag false and SQLiteTabellenName
                // "haltung" gives the table "haltung"; an empty name falls back to the Id.
                if (_tabellenNamenAusIdUebernehmen || string.IsNullOrEmpty(TabInfo.SQLiteTabellenName))
                {
                    table_name = TabInfo.Id;
                }
                else
                {
                    table_name = TabInfo.SQLiteTabellenName;
                }

                cmd.CommandText = $"DROP TABLE IF EXISTS [{table_name}] ";
                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear(); // die Datenbankabfragen werden immer mit dem gleichen SQLite-Objekt gemacht, da müssen die alten Parameter gelöscht werden.


                /// Erstellung der Create-Table-Anweisung
                StringBuilder sCrTblSql = new StringBuilder();
                sqlCrTab = String.Format("CREATE TABLE [{0}]\n( ", table_name);
                sCrTblSql.Append(sqlCrTab);

                for (int i = 0; i < m_FeldInfoListe.Count; i++)
                {
                    FeldInfo FeldInfo = m_FeldInfoListe[i];

                    // A Decimal, Double or Single field whose format contains F0 or N0 becomes an
                    // Int64 column. Example: Double with format "N0" gives Int64.
                    if (!string.IsNullOrEmpty(FeldInfo.Format)
                        && Regex.IsMatch(FeldInfo.Format, @"[FN]0")
                        && new string[] { "Decimal", "Double", "Single" }.Contains(FeldInfo.FeldTyp))
                        FeldInfo.FeldTyp = "Int64";

                    iCount++;

                    ///
                    /// Felder mit typischen Elementinfos merken
                    /// 
                    if (Regex.IsMatch(FeldInfo.Name, @"ENum|^Id|Id$", RegexOptions.IgnoreCase)
                            || FeldInfo.FeldName.ToUpper() == TabInfo.SchluesselFeld.ToUpper()
                            || FeldInfo.FeldName.ToUpper() == TabInfo.MutterIdFeld.ToUpper())
                    {
                        if (!m_ElementeFelderGesetzt.ContainsKey(FeldInfo.Name))
                            m_ElementeFelderGesetzt[_spaltenNamenAufloesen ? FeldInfo.Name : FeldInfo.FeldName] = blRet;
                    }


                    // Reference fields become TEXT with a String parameter, because the stored key
                    // is replaced by its text.
                    if (FeldInfo.Referenz_SQL != "" && _referenzenAufloesen)
                    {
                        sFeldTyp = "TEXT";
                        m_SQLitePara = new SQLiteParameter(DbType.String);


                        ///
                        /// Referenzwerte in die Verweistabelle einlesen
                        /// 
                        try
                        {
                            // The reference SQL runs on this table's source with its filter
                            // placeholders removed. It must return the columns Schluessel and
                            // Wert.
                            blRet = m_DB.SQLAbfrage(FeldInfo.Referenz_SQL.Replace(@"^MutterIdKlausel", "").Replace(@"^IdKlausel", ""));
                            if (!blRet)
                                return false;

                            using (DbDataReader reader = m_DB.Reader)
                            {
                                while (reader.Read())
                                {
                                    // Example: field Status with key 1 and value "offen" is stored
                                    // as "[Status]1" → "offen". When keys repeat, the first value
                                    // wins.
                                    string szKey = "[" + FeldInfo.FeldName + "]" + reader["Schluessel"].ToString().Trim();
                                    string szWert = reader["Wert"].ToString().Trim();

                                    if (!m_Referenzen.ContainsKey(szKey))
                                        m_Referenzen[szKey] = szWert;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failed reference read ends the table before CREATE, so the table
                            // dropped above is not created again.
                            MeldungsFenster.Zeigen(ex);
                            return false;
                        }
                    }
                    else
                    {
                        m_SQLitePara = new SQLiteParameter();
                        // GUID becomes TEXT. Other types keep their upper-cased name, and "STRING"
                        // is turned into TEXT below.
                        sFeldTyp = FeldInfo.FeldTyp.ToUpper();

                        // GUID wird als TEXT abgelegt
                        if (sFeldTyp == "GUID")
                            sFeldTyp = "TEXT";

                        Allgemein.SetzeSQLiteParameterTyp(m_SQLitePara, FeldInfo.FeldTyp);

                    }

                    /// Create-Table-Anweisung dem Stringbuilder anfügen
                    if (iCount != 1)
                        sCrTblSql.Append(",\n");

                    /// eckige Klammern im Spaltennamen werden durch runde ersetzt
                    string resultfield = FeldInfo.Name.Replace("[", "(").Replace("]", ")");

                    // Index i of this list, parameter i and reader column i all refer to the same
                    // field.
                    m_SQLite_FeldNamen.Add(FeldInfo.FeldName);
                    sqlCrTab = String.Format("[{0}] {1} ",
                                            _spaltenNamenAufloesen ? resultfield : FeldInfo.FeldName, // geänderte UDV-Feldnamen einstellen ODER normale FeldNamen verwenden
                                            sFeldTyp == "STRING" ? "TEXT" : sFeldTyp);
                    sCrTblSql.Append(sqlCrTab);

                    if (sFeldNamen != "")
                        sFeldNamen += ", ";
                    sFeldNamen += String.Format("{0}{1}{0}", sFeldTrenner, FeldInfo.FeldName);

                    if (sQMarks != "")
                        sQMarks += ", ";
                    sQMarks += "?";

                    cmd.Parameters.Add(m_SQLitePara);
                    m_udv_fields[FeldInfo.FeldName] = cmd.Parameters.Count - 1;
                }

                strUDVSortierIndex = String.Empty;
                // The sort index is the last column and the last parameter. The INSERT has no
                // column list, so values must follow the CREATE order.
                if (_internaAusspielen)
                {
                    strUDVSortierIndex = "_UDVSortierIndex";
                    m_SQLitePara = new SQLiteParameter(DbType.Int32);
                    cmd.Parameters.Add(m_SQLitePara);

                    sqlCrTab = String.Format(",\n[{0}]  {1} ", strUDVSortierIndex, "INTEGER");
                    sCrTblSql.Append(sqlCrTab);

                    sQMarks += ",?";
                }

                sCrTblSql.Append("\n)");
                cmd.CommandText = sCrTblSql.ToString();
                cmd.ExecuteNonQuery();



                ///
                /// Teil 4: die Sachdaten abfragen und in die SQLite-Tabelle schreiben
                /// 
                using (SQLiteTransaction sqltrans = m_SQLite.BeginTransaction())
                {
                    // One transaction per table. The insert is positional, with one "?" per
                    // column.
                    cmd.CommandText = string.Format("INSERT INTO [{0}] VALUES( {1} )", table_name, sQMarks);

                    string szSubSQLAlias = string.Empty;
                    string strDBFactory = m_DB.m_DbFactory.ToString();
                    // Npgsql and SQL Server need an alias on a subquery in FROM.
                    if (Regex.IsMatch(strDBFactory, "Npgsql", RegexOptions.IgnoreCase) || Regex.IsMatch(strDBFactory, "System.Data.SqlClient", RegexOptions.IgnoreCase))
                    {    // Unterabfrage braucht einen Alias
                        szSubSQLAlias = " AS subSQLAlias";
                    }

                    m_Log.WriteLine("{0}: Datenbankabfrage", System.DateTime.Now.ToLongTimeString());

                    // der zwischen /* OrderByKlausel */-Markierungen stehende Teil der Abfrage wird entfernt
                    sSQL = String.Format("SELECT {0} FROM ( {1} ) {2}",
                                         sFeldNamen,
                                         _regexOrderByKlausel.Replace(TabInfo.SQL.Replace(@"^MutterIdKlausel", "").Replace(@"^IdKlausel", ""), string.Empty),
                                         szSubSQLAlias);


                    if (sSQL.Contains("^ParameterKennwort"))
                    {
                        string sPasswort = TripleDes.Decrypt(ConfigurationManager.OpenExeConfiguration(Assembly.GetCallingAssembly().Location).AppSettings.Settings["PasswortParameterMdb"].Value);

                        sSQL = sSQL.Replace("^ParameterKennwort", sPasswort);
                    }


                    // A false result returns early. The transaction is disposed uncommitted and
                    // the new table stays empty.
                    blRet = m_DB.SQLAbfrage(sSQL);
                    if (!blRet)
                        return false;

                    m_Log.WriteLine("{0}: Schreiben nach SQLite", System.DateTime.Now.ToLongTimeString());
                    using (DbDataReader reader = m_DB.Reader)
                    {
                        // The sort index counts rows per table starting at 1, keeping the source
                        // order.
                        int iSortIndex = 0;

                        while (reader.Read())
                        {
                            Dictionary<string, string> m_ElementeFelderWerte = new Dictionary<string, string>();
                            for (int i = 0; i < cmd.Parameters.Count; i++)
                            {
                                if (i == cmd.Parameters.Count - 1 && _internaAusspielen)    // letzte Spalte enthält die laufende Nummer als Standardsortierung
                                    cmd.Parameters[i].Value = iSortIndex = iSortIndex + 1;
                                else
                                {
                                    string szFN = m_SQLite_FeldNamen[i];
                                    // The trimmed text is recorded before reference substitution,
                                    // so the elements table receives the raw key values.
                                    string szFeldWert = (reader)[i].ToString().Trim();
                                    sCheck = "[" + szFN + "]";

                                    if (szFeldWert != "")
                                    {
                                        m_ElementeFelderWerte[szFN] = szFeldWert;
                                    }

                                    // A key with a matching reference is written as its text.
                                    // Otherwise the reader's typed value is written unchanged.
                                    if (m_Referenzen.ContainsKey(sCheck + szFeldWert) && _referenzenAufloesen)
                                    {
                                        szFeldWert = m_Referenzen[sCheck + szFeldWert];
                                        cmd.Parameters[i].Value = szFeldWert;
                                    }
                                    else
                                        cmd.Parameters[i].Value = reader[i];
                                }
                            }


                            ///
                            /// UTM-Koordinaten mit den Transformationsparametern umrechnen
                            /// 
                            if (m_Kunde.ToUpper() == "OBVIRO"
                            && Regex.IsMatch(TabId, "^Navigation", RegexOptions.IgnoreCase)
                            && m_udv_fields.ContainsKey("UTM_RECHTSWERT")
                            && m_udv_fields.ContainsKey("UTM_HOCHWERT")
                            && m_TransPara != null
                            && cmd.Parameters[m_udv_fields["UTM_RECHTSWERT"]].Value != System.DBNull.Value
                            && cmd.Parameters[m_udv_fields["UTM_HOCHWERT"]].Value != System.DBNull.Value)
                            {
                                // Computes P' = (P − WS) × O + ZS with east as the real part and
                                // north as the imaginary part. Example: WS = (100, 200), O = (1,
                                // 0), ZS = (10, 20), P = (150, 260) gives (60, 80).
                                SYVELIO.Komplex pk = ((new SYVELIO.Komplex(Convert.ToDouble(cmd.Parameters[m_udv_fields["UTM_RECHTSWERT"]].Value),
                                                                    Convert.ToDouble(cmd.Parameters[m_udv_fields["UTM_HOCHWERT"]].Value))
                                                    - m_TransPara.WS) * m_TransPara.O) + m_TransPara.ZS;

                                cmd.Parameters[m_udv_fields["UTM_RECHTSWERT"]].Value = pk.Real;
                                cmd.Parameters[m_udv_fields["UTM_HOCHWERT"]].Value = pk.Imag;
                            }

                            ///
                            /// Teil 4.2: Datensatz einfügen
                            /// 
                            try
                            {
                                // A failed insert returns false. Disposing the uncommitted
                                // transaction discards this table's rows and its elements rows,
                                // which run on the same connection.
                                cmd.ExecuteNonQuery();
                            }
                            catch (Exception ex)
                            {
                                MeldungsFenster.Zeigen(ex);
                                return false;
                            }
                            ///
                            /// Elementinformationen zusätzlich in _CyraRia:T_Elemente eintragen
                            ///
                            if (_internaAusspielen)
                            {
                                m_Cmd_cvElemente.Parameters["BezeichnerPfad"].Value = "";

                                foreach (SQLiteParameter param in m_Cmd_cvElemente.Parameters)
                                {
                                    // Each elements column takes the current row's value of its
                                    // mapped field, or DBNull when that field is empty or not
                                    // mapped.
                                    string elementeField = m_dictElementeFelder[param.ParameterName];
                                    if (m_ElementeFelderWerte.ContainsKey(elementeField))
                                    {
                                        param.Value = m_ElementeFelderWerte[elementeField];
                                        if (param.ParameterName == "Bezeichner")
                                        {
                                            // Example: Bezeichner "Schacht" and value "S12" give
                                            // "[Schacht: S12]".
                                            param.Value = String.Format("[{0}: {1}]", TabInfo.Bezeichner, m_ElementeFelderWerte[elementeField]);
                                        }
                                    }
                                    else
                                    {
                                        param.Value = System.DBNull.Value;
                                    }
                                }

                                // DBNull's ToString is "", so a missing path falls back to the
                                // formatted Bezeichner.
                                if (m_Cmd_cvElemente.Parameters["BezeichnerPfad"].Value.ToString() == "")
                                    m_Cmd_cvElemente.Parameters["BezeichnerPfad"].Value = m_Cmd_cvElemente.Parameters["Bezeichner"].Value;

                                // These three columns hold table values rather than row values and
                                // replace whatever the field lookup put in them.
                                m_Cmd_cvElemente.Parameters["TabId"].Value = TabInfo.Id;
                                m_Cmd_cvElemente.Parameters["TabIdMutter"].Value = TabInfo.MutterId;
                                m_Cmd_cvElemente.Parameters["SDFName"].Value = TabInfo.DALSAREX_SDFName;



                                // Elements rows are written only when the table configures an ENum
                                // field.
                                if (m_dictElementeFelder["ENum"] != "")
                                {
                                    m_Cmd_cvElemente.ExecuteNonQuery();
                                }


                                // A second number field adds another elements row with ENum taken
                                // from that field. Every other column keeps the values of the
                                // first row.
                                if (TabInfo.DALSAREX_ENum2Feld != "" && m_ElementeFelderWerte.ContainsKey(TabInfo.DALSAREX_ENum2Feld))
                                {
                                    m_Cmd_cvElemente.Parameters["ENum"].Value = m_ElementeFelderWerte[TabInfo.DALSAREX_ENum2Feld];
                                    if (m_ElementeFelderWerte[TabInfo.DALSAREX_ENum2Feld].Trim() != "")
                                    {
                                        m_Cmd_cvElemente.ExecuteNonQuery();
                                    }
                                }
                            }

                            m_nZeilen++;
                        }
                    }
                    // The reader is closed before the commit so the source connection is free for
                    // the next query.
                    m_DB.Reader.Close();

                    sqltrans.Commit();
                }

                ///
                /// Arbeitsspeicher freigeben, wenn mehr als 256 MiB belegt sind
                /// 
                if (m_SQLite.MemoryUsed > 268435456 /* 256 MiB */)
                {
                    // Example: 300 MiB in use and 120 MiB afterwards logs "180.0 MB" after
                    // dividing the byte difference by 1024 twice.
                    long used = m_SQLite.MemoryUsed;
                    m_Log.WriteLine("{0}: Gebe Arbeitsspeicher frei...", System.DateTime.Now.ToLongTimeString());
                    m_SQLite.ReleaseMemory();
                    m_Log.WriteLine("{0}: {1:F1} MB freigegeben", System.DateTime.Now.ToLongTimeString(), (used - m_SQLite.MemoryUsed) / 1024.0 / 1024.0);
                }
                m_Log.WriteLine("{0}: fertig", System.DateTime.Now.ToLongTimeString());
                m_Log.WriteLine("");
            }
            catch (Exception ex)
            {
                // Other errors are only shown, and the method still returns true, so Exportieren
                // goes on with the next table.
                MeldungsFenster.Zeigen("Fehler beim Schreiben der Tabelle: " + TabId + "\n\n" + ex.Message);
            }
            finally
            {
                if (cmd != null)
                    cmd.Dispose();
            }

            return true;
        }





        /// <summary>
        /// Copies every table of oDB whose name matches the regular expression, adding
        /// TabellenPrefix to the name. It stops at the first table whose export returns false.
        /// </summary>
        public bool TabellenExportieren(DB oDB, string TabellenMuster, string TabellenPrefix, string FeldTrenner)
        {
            // alle Tabellen lesen
            List<string> oDBTabellen = oDB.Tabellen;

            // A null table list counts as failure, and nothing is copied.
            if (oDBTabellen == null) return false;
            foreach (string s in oDBTabellen)
            {
                if (Regex.IsMatch(s, TabellenMuster))
                {
                    if (!TabelleExportieren(oDB, s, TabellenPrefix, FeldTrenner))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 
        /// SubRoutine: eine Tabelle der Datenbank in die SQLite-Datenbank kopieren
        /// 
        /// </summary>
        /// <param name="oDB">Datenbankobjekt mit den ans SQLitesystem zu übergebenden Inhalten</param>
        /// <param name="TabellenName">Name der Tabelle in der zu übergebenden Datenbank</param>
        /// <param name="TabellenPrefix">Präfix des Tabellennamens in der Zieldatenbank</param>
        /// <param name="FeldTrenner">in der Regel Anführungszeichen</param>
        /// <returns></returns>
        private bool TabelleExportieren(DB oDB, string TabellenName, string TabellenPrefix, string FeldTrenner)
        {
            m_Log.WriteLine("{0}: Exportiere UDV-Tabelle \"{1}\"", System.DateTime.Now.ToLongTimeString(), TabellenName);
            // A missing field list ends the method before anything is written to SQLite.
            List<DBFeldInfo> listFeldInfo = oDB.Felder(TabellenName);
            if (listFeldInfo == null)
                return false;

            List<string> IdFelder = new List<string>();

            SQLiteCommand cmd = new SQLiteCommand(m_SQLite);

            try
            {
                // alte Tabelle löschen
                cmd.CommandText = String.Format("DROP TABLE IF EXISTS [{0}{1}] ", TabellenPrefix, TabellenName);
                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear(); // die Datenbankabfragen werden immer mit dem gleichen SQLite-Objekt gemacht, da müssen die alten Parameter gelöscht werden.

                // neue erzeugen
                StringBuilder sCrTblSql = new StringBuilder();
                string sqlCrTab = String.Format("CREATE TABLE [{0}{1}]\n( ", TabellenPrefix, TabellenName);
                sCrTblSql.Append(sqlCrTab);

                string sFelder = "";
                string sQMarks = "";
                int iCount = 0;

                foreach (DBFeldInfo listFeldInfo_ in listFeldInfo)
                {
                    iCount++;

                    var m_SQLitePara = new SQLiteParameter();
                    string feldTyp = listFeldInfo_.Typ.ToUpper();
                    Allgemein.SetzeSQLiteParameterTyp(m_SQLitePara, listFeldInfo_.Typ);

                    // Tabellen-Create-Statement zusammenstellen
                    if (iCount != 1)
                        sCrTblSql.Append(",\n");
                    string sFeldName = listFeldInfo_.Name.Replace("[", "(").Replace("]", ")");
                    // Spalten mit Id am Anfang oder Ende werden indiziert.

                    if (Regex.IsMatch(sFeldName, @"^Id|Id$", RegexOptions.IgnoreCase))
                        IdFelder.Add(sFeldName);
                    // The upper-cased .NET type name becomes the column type unchanged, for
                    // example "INT32".
                    sqlCrTab = String.Format("[{0}]  {1} ", sFeldName, feldTyp);
                    sCrTblSql.Append(sqlCrTab);

                    // INSERT-Statement zusammenstellen
                    if (sFelder != "")
                        sFelder += ", ";
                    sFelder += String.Format("{0}{1}{0}", FeldTrenner, listFeldInfo_.Name);

                    if (sQMarks != "")
                        sQMarks += ", ";
                    sQMarks += "?";

                    cmd.Parameters.Add(m_SQLitePara);
                }

                sCrTblSql.Append("\n)");

                cmd.CommandText = sCrTblSql.ToString();
                cmd.ExecuteNonQuery();

                // DB-Daten extrahieren und in SQLite Datenbank schreiben
                using (SQLiteTransaction sqltrans = m_SQLite.BeginTransaction())
                {
                    cmd.CommandText = String.Format("INSERT INTO [{0}{1}] VALUES( {2} )", TabellenPrefix, TabellenName, sQMarks);

                    // Example: prefix "_UDV:", table T_X and backtick quoting give "SELECT `Id`,
                    // `Name` FROM `T_X`".
                    string sCmd = String.Format("SELECT {2} FROM {0}{1}{0}", FeldTrenner, TabellenName, sFelder);
                    bool blRet = oDB.SQLAbfrage(sCmd);
                    if (!blRet)
                        return false;


                    using (DbDataReader reader = oDB.Reader)
                    {
                        while (reader.Read())
                        {
                            for (int i = 0; i < cmd.Parameters.Count; i++)
                            {
                                // The column name is read up front only for the log line in the
                                // catch.
                                string name = reader.GetName(i);
                                try
                                {
                                    cmd.Parameters[i].Value = reader[i];
                                }
                                catch (Exception)
                                {
                                    m_Log.WriteLine("{0}: Fehler beim Befüllen der UDV-Tabelle \"{1}\" beim Lesen des Feldes \"{2}\"", System.DateTime.Now.ToLongTimeString(), TabellenName, name);
                                    // After logging, the rethrow lands in the outer catch. The
                                    // transaction rolls back and the method still returns true.
                                    throw;
                                }
                            }
                            cmd.ExecuteNonQuery();
                            m_nZeilen++;
                        }
                    }
                    oDB.Reader.Close();

                    foreach (string s in IdFelder)
                    {
                        // Example index name: "[(_UDV:T_X)(Id)]" on table "_UDV:T_X". Building it
                        // after the inserts indexes the complete table once.
                        cmd.CommandText = string.Format("CREATE INDEX [({0})({1})] ON [{0}] ( [{1}] )", TabellenPrefix + TabellenName, s);
                        cmd.ExecuteNonQuery();
                    }

                    // The commit covers both the rows and the index creation.
                    sqltrans.Commit();
                }
            }
            catch (Exception ex)
            {
                MeldungsFenster.Zeigen(ex);
            }
            finally
            {
                if (cmd != null)
                    cmd.Dispose();
            }
            return true;
        }

        /// <summary>
        /// Parameter der Koordinatentransformation.
        /// </summary>
        private class TransPara
        {
            /// <summary>
            /// In UDVTabelleExportieren, WS is subtracted from each coordinate pair, the result is
            /// multiplied by O, and ZS is added. All three start as new Komplex values until a
            /// parameter row is read.
            /// </summary>
            public SYVELIO.Komplex WS = new SYVELIO.Komplex();
            public SYVELIO.Komplex ZS = new SYVELIO.Komplex();
            public SYVELIO.Komplex O = new SYVELIO.Komplex();
        }

        /// <summary>
        /// Wird dazu genutzt, um in der Methode <see cref="GibSpaltenMetadaten(SpaltenMetadaten, DBFactory, string)"/> 
        /// die Art der gewünschten Metadaten für <see cref="SQLiteExport.UdvMobilTabelleExportieren(DBFactory, string, string, string)"/>
        /// anzugeben.
        /// </summary>
        enum SpaltenMetadaten
        {
            /// <summary>
            /// The explicit values 0 to 5 name the metadata kinds that GibSpaltenMetadaten accepts.
            /// IsNullable has a query there but is not requested by UdvMobilTabelleExportieren.
            /// </summary>
            ForeignKey = 0,
            ColumnDefault = 1,
            AutoIncrement = 2,
            IsNullable = 3,
            PrimaryKey = 4,
            CheckConstraint = 5
        }

    }
}
