/*
 * Runs a periodic update check for the application and for the databases marked as updatable.
 * StarteUpdateChecker drives a fixed sequence. It stops at once unless the check interval has
 * passed. Otherwise it sets up logging, reads the application settings, resolves and tidies the
 * updater folder, collects each flagged database's schema version, takes a file lock, opens a
 * named-pipe host for UpdateInfoService and hands everything to UpdateChecker. The steps pass data
 * only through the static fields, so each step relies on the earlier ones having filled them. A
 * lock that cannot be taken ends the run quietly, while missing required settings or folders end
 * it with an exception.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SQLite;
using System.Linq;
using System.ServiceModel;
using System.Text.RegularExpressions;
using System.IO;
using System.Reflection;
using SYVELIO;
using syneVo;
using log4net;

namespace LanlaNix
{
    public static class UpdaterProzess
    {
        /// <summary>
        /// Stays null until KonfiguriereLogger runs, so every step that logs must come after it.
        /// </summary>
        private static ILog _logger;

        /// <summary>
        /// Kept in a static field so the opened host stays referenced after
        /// KonfiguriereUndStarteServiceHost returns; nothing in this class closes it.
        /// </summary>
        private static ServiceHost _servicehost;
        private static string _serviceHostAdresse;
        /// <summary>
        /// Holds the raw app.config value at first. After SetzeUpdaterVerzeichnis it holds the
        /// absolute folder used for cleanup, the lock file and UpdateChecker.
        /// </summary>
        private static string _updaterVerzeichnis;
        private static string _applikationsName;
        private static int _applikationsVersion;
        /// <summary>
        /// Pairs of data source name and schema version; sources whose version came back as -1 are
        /// left out.
        /// </summary>
        private static List<Tuple<string, int>> _datenbankVersionen;

        /// <summary>
        /// The open stream keeps the lock on updateSperre.lock. It is not closed in this class, so
        /// the lock lasts as long as this stream stays open.
        /// </summary>
        public static FileStream Lockfile { get; private set; }

        public static void StarteUpdateChecker()
        {
            // Runs before logging is set up, so this early return logs nothing and touches no
            // folder, lock or service host.
            if (!IstZeitFuerUeberpruefung())
            {
                return;
            }


            // Must come before the following calls, which already write to _logger.
            KonfiguriereLogger();

            ErmittleApplikationsInfosFuerUpdateChecker();

            // The folder must be resolved before the cleanup and before SetzeUpdateSperre, because
            // both build paths from it.
            SetzeUpdaterVerzeichnis();
            BereinigeUpdaterVerzeichnis();
            ErmittleDatenbankVersionen();

            // A lock held by another run stops this run before any service host is opened or any
            // update is checked.
            if (!SetzeUpdateSperre())
            {
                return;
            }

            KonfiguriereUndStarteServiceHost();

            // Reached whether the host opened or its failure to open was only logged.
            StarteUpdateCheckerProzess();
        }


        private static bool IstZeitFuerUeberpruefung()
        {
            var updateChecker = new UpdateChecker();
            // The check is due only when now lies strictly after the last check plus the interval;
            // an exact match still counts as not due.
            return DateTime.Now > updateChecker.LetztePruefung + updateChecker.Aktualisierungsintervall;
        }

        private static void KonfiguriereLogger()
        {
            // Called without arguments, log4net reads its configuration from the application's
            // config file.
            log4net.Config.XmlConfigurator.Configure();
            var apps = ((log4net.Repository.Hierarchy.Hierarchy)LogManager.GetRepository())
                .Root.Appenders;


            // Only appenders on the root logger are searched. If none is named UpdateFileAppender,
            // the configured log file stays unchanged.
            foreach (var appender in apps.OfType<log4net.Appender.RollingFileAppender>())
            {
                if (appender.Name == "UpdateFileAppender")
                {
                    appender.File = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Updater", "LanlaNixr.log"); ;
                    // The new File value takes effect only once ActivateOptions reapplies the
                    // appender's settings.
                    appender.ActivateOptions();
                    break;
                }
            }

            _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        }

        private static void ErmittleApplikationsInfosFuerUpdateChecker()
        {
            _serviceHostAdresse = AssemblyHelfer.LiesAppSettingsEintrag("ServiceHostAdresse", typeof(UpdaterProzess));
            // Required because the named-pipe endpoint is built from this address.
            if (String.IsNullOrEmpty(_serviceHostAdresse))
            {
                throw new Exception("Keine Servicehost-Adresse in app.config angegeben");
            }

             _updaterVerzeichnis = AssemblyHelfer.LiesAppSettingsEintrag("UpdaterVerzeichnis", typeof (UpdaterProzess));
                    // An empty value is allowed here, because SetzeUpdaterVerzeichnis then
                    // searches for the updater executable instead.
                    if (String.IsNullOrEmpty(_updaterVerzeichnis))
                    {
                        _logger.Info("Keine Eintrag \"UpdaterVerzeichnis\" in app.config angegeben");
                    }

            _applikationsName = ErmittleApplikationsName();
             if (String.IsNullOrEmpty(_applikationsName))
             {
                 throw new Exception("Kein Applikationsname in app.config angegeben");
             }

             // The setting must be a whole number. "12" parses, while "1.2", an empty value or a
             // missing entry throws.
             if (!int.TryParse(AssemblyHelfer.LiesAppSettingsEintrag("Applikationsversion", typeof(UpdaterProzess)), out _applikationsVersion))
             {
                 throw new Exception("Keine oder ungültige Applikationsversion in app.config angegeben");
             }
         }

        /// <summary>
        /// Prefers the customer name stored in the parameter database and otherwise falls back to
        /// the Applikationsname setting. With no matching row, ExecuteScalar yields null and the
        /// fallback is used. A NULL wert comes back as DBNull, fails the string cast and lands in
        /// the catch, which logs and falls back the same way. A failure to open or query also ends
        /// in that fallback.
        /// </summary>
        private static string ErmittleApplikationsName()
        {
            string connStr = Program.GibVerbindungsStringParameterMdb(Assembly.GetExecutingAssembly().Location, Program.ParameterMdb);
            using (var conn = new OleDbConnection())
            {
                using (var aktCmd = conn.CreateCommand())
                {
                    conn.ConnectionString = connStr;
                    try
                    {
                        conn.Open();
                        aktCmd.CommandText = @"
SELECT 
  wert 
FROM 
  t_allgemeine_parameter 
WHERE 
  name = 'Kunde > Name' ";

                        var sqlResult = aktCmd.ExecuteScalar();
                        if (sqlResult == null)
                        {
                            return AssemblyHelfer.LiesAppSettingsEintrag("Applikationsname", MethodBase.GetCurrentMethod().DeclaringType);
                        }

                        return (string) sqlResult;
                    }
                    catch (Exception ex)
                    {
                        _logger.Error("Fehler beim Ermitteln des Applikationsnamen", ex);
                        return AssemblyHelfer.LiesAppSettingsEintrag("Applikationsname", MethodBase.GetCurrentMethod().DeclaringType);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves each flagged data source name to a provider and connection string, queries each
        /// distinct pair once for its version and fills _datenbankVersionen.
        /// </summary>
        private static void ErmittleDatenbankVersionen()
        {
            using (var conn = new OleDbConnection(Program.GibVerbindungsStringParameterMdb(Assembly.GetExecutingAssembly().Location, Program.ParameterMdb)))
            {
                using (var cmd = conn.CreateCommand())
                {
                    conn.Open();

                    // A missing flag column is added and the run is then aborted with an
                    // exception. The new column is empty and so marks no source for update, and
                    // every later run reads no sources until it is filled.
                    if (!Allgemein.ExistiertDbSpalte(conn, "t_daten_quellen", "ist_aktualisierbar", false))
                    {
                        Allgemein.FuegeSpalteZuTabelleHinzu(conn, "t_daten_quellen", @"ist_aktualisierbar BIT");

                        string msg = @"
Die Tabelle ""t_daten_quellen"" hatte keine Spalte ""ist_aktualisierbar"".
Diese Spalte wurde jetzt automatisch erstellt und muss noch händisch befüllt werden, 
da nur Datenbanken, die hier vermerkt sind, aktualisiert werden.";

                        _logger.Error(msg);
                        throw new Exception(msg);
                    }


                    // Both NULL and 0 in ist_aktualisierbar mean the source is not updated.
                    cmd.CommandText = @"
SELECT 
  name 
FROM 
  t_daten_quellen 
WHERE 
      ist_aktualisierbar IS NOT NULL 
  AND ist_aktualisierbar <> 0 ";

                    using (OleDbDataReader reader = cmd.ExecuteReader())
                    {
                        _datenbankVersionen = new List<Tuple<string, int>>();
                        var updateInfoService = new UpdateInfoService();
                        var providerUndVerbindungsStrings = new List<Tuple<string, string>>();

                        while (reader.Read())
                        {
                            string dbName = reader.GetString(0);
                            Tuple<string, string> providerUndVerbindungsString = updateInfoService.GibProviderUndVerbindungsstring(dbName);

                            // Tuple equality compares both strings by value. Two names that
                            // resolve to the same provider and connection string are therefore
                            // queried once, and only the first name is kept.
                            if (providerUndVerbindungsStrings.Contains(providerUndVerbindungsString) == false)
                            {
                                providerUndVerbindungsStrings.Add(providerUndVerbindungsString);
                                _datenbankVersionen.Add(Tuple.Create(dbName, ErmittleDatenbankVersion(providerUndVerbindungsString)));

                                if (_datenbankVersionen.Last().Item2 == -1) // Datenbankversion wird nicht unterstützt
                                {
                                    // The pair stays in providerUndVerbindungsStrings even after
                                    // its entry is removed, so a later name pointing at the same
                                    // database is not retried.
                                    _datenbankVersionen.Remove(_datenbankVersionen.Last());
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the highest id in t_syvelio_datenbankversionen, or 0 when the table is empty.
        /// Returns -1 on any failure and never throws. Callers treat -1 as "not supported".
        /// </summary>
        public static int ErmittleDatenbankVersion(Tuple<string, string> providerUndVerbindungsString)
        {
            // Matches the missing-table messages of PostgreSQL (SQLSTATE 42P01), SQLite and Oracle
            // (ORA-00942), and a German-language OLE DB message naming this table.
            var esTabelleNichtGefundenRegEx = @"42P01|no such table: .+|ORA-00942: table or view does not exist|findet die Eingabetabelle oder Abfrage 't_syvelio_datenbankversionen' nicht";
            // The same for a missing column: PostgreSQL 42703, SQLite and Oracle ORA-00904.
            var esSpalteNichtGefundenRegEx = @"42703|no such column: .+|ORA-00904: .+: invalid identifier";
            DbProviderFactory provider = DbProviderFactories.GetFactory(providerUndVerbindungsString.Item1);
            using (DbConnection conn = provider.CreateConnection())
            {
                using (DbCommand cmd = conn.CreateCommand())
                {
                    conn.ConnectionString = providerUndVerbindungsString.Item2;
                    if (conn is SQLiteConnection)
                    {
                        SQLiteConnectionStringBuilder sb = new SQLiteConnectionStringBuilder(conn.ConnectionString);
                        // FailIfMissing makes opening a nonexistent SQLite file fail instead of
                        // creating an empty database. That failure is handled below through the
                        // "unable to open database file" message.
                        sb.FailIfMissing = true;
                        conn.ConnectionString = sb.ConnectionString;
                    }

                    try
                    {
                        conn.Open();

                        if (conn is SQLiteConnection)
                        {
                            ((SQLiteConnection)conn).ExtendedResultCode();
                        }


                        // The OLE DB branch uses IIF where the others use COALESCE. Both turn the
                        // NULL that MAX returns for an empty table into 0.
                        if (provider is OleDbFactory)
                        {
                            cmd.CommandText = @"
SELECT 
  IIF(MAX(id) IS NULL, 0, MAX(id)) AS datenbankversion 
FROM 
  t_syvelio_datenbankversionen ";
                        }
                        else
                        {
                            cmd.CommandText = @"
SELECT 
  COALESCE(MAX(id), 0) AS datenbankversion 
FROM 
  t_syvelio_datenbankversionen ";
                        }

                        // A maximum beyond the int range throws OverflowException, which is not a
                        // DbException and so ends in the last catch with -1.
                        var datenbankVersion = Convert.ToInt32(cmd.ExecuteScalar());
                        if (_logger.IsDebugEnabled)
                        {
                            // When the provider name contains npgsql the log names the database,
                            // otherwise the data source.
                            _logger.DebugFormat("Datenbank \"{0}\" liegt in Version {1} vor.", providerUndVerbindungsString.Item1.ToLower().Contains("npgsql") ? conn.Database : conn.DataSource, datenbankVersion);
                        }

                        return datenbankVersion;
                    }
                    catch (DbException dbEx)
                    {
                        // The message is tested in order for a missing table, a missing column and
                        // a missing SQLite file; anything else is logged together with the
                        // exception. Each branch returns -1.
                        if(Regex.IsMatch(dbEx.Message, esTabelleNichtGefundenRegEx))
                        {
                            _logger.ErrorFormat("Tabelle \"t_syvelio_datenbankversionen\" in der Datenbank {0} auf {1} nicht vorhanden", conn.Database, conn.DataSource);
                            return -1;
                        }

                        if (Regex.IsMatch(dbEx.Message, esSpalteNichtGefundenRegEx))
                        {
                            _logger.ErrorFormat("Spalte \"id\" der Tabelle \"t_syvelio_datenbankversionen\" in der Datenbank {0} auf {1} nicht vorhanden", conn.Database, conn.DataSource);
                            return -1;
                        }

                        if (dbEx.Message == "unable to open database file")
                        {
                            _logger.WarnFormat("Datenbank {0} auf {1} nicht vorhanden", conn.Database, conn.DataSource);
                            return -1;
                        }
                        else
                        {
                            _logger.Error(string.Format("Fehler beim Ermitteln der Datenbankversion für Datenbank {0} auf {1}", conn.Database, conn.DataSource), dbEx);
                            return -1;
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.Error("Fehler beim Ermitteln der Datenbankversionen.", ex);
                        return -1;
                    }
                }
            }            
        }

        private static void KonfiguriereUndStarteServiceHost()
        {
            // Checks the field again so that this method cannot build an endpoint from an empty
            // address.
            if (String.IsNullOrEmpty(_serviceHostAdresse))
            {
                throw new Exception("Keine Servicehost-Adresse in app.config angegeben");
            }

            _servicehost = new ServiceHost(typeof(UpdateInfoService));
            _servicehost.Opened += ServicehostOpened;
            _servicehost.Closing += ServicehostClosing;
            // An address that is not an absolute URI throws here, outside the try below, and ends
            // the run.
            var adresse = new Uri(_serviceHostAdresse);
            var bindung = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);
            _servicehost.AddServiceEndpoint(typeof (IUpdateInfoService), bindung, adresse);

            try
            {
                // A failed open is only logged, and StarteUpdateChecker still goes on to the
                // update check.
                _servicehost.Open();
            }
            catch (Exception ex)
            {
                _logger.Error("Fehler beim Öffnen des Servicehosts", ex);
            }
        }

        /// <summary>
        /// With no configured folder, the folder is taken from the first LanlaNix.Updater.exe found
        /// anywhere below the program folder. A relative setting is resolved against the program
        /// folder, for example "Updater" becomes &lt;program folder&gt;\Updater.
        /// </summary>
        private static void SetzeUpdaterVerzeichnis()
        {
            if (String.IsNullOrEmpty(_updaterVerzeichnis))
            {
                _updaterVerzeichnis = Directory.EnumerateFiles(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "LanlaNix.Updater.exe", SearchOption.AllDirectories).FirstOrDefault();
                if(String.IsNullOrEmpty(_updaterVerzeichnis))
                {
                    throw new Exception("Keine Eintrag \"UpdaterVerzeichnis\" in app.config angegeben und auch die Datei LanlaNix.Updater.exe nicht gefunden.");
                }
                else
                {
                    _updaterVerzeichnis = Path.GetDirectoryName(_updaterVerzeichnis);
                    return;
                }
            }

            if(!(Path.IsPathRooted(_updaterVerzeichnis)))
            {
                _updaterVerzeichnis = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), _updaterVerzeichnis);
            }

            if (!Directory.Exists(_updaterVerzeichnis))
            {
                throw new Exception("Verzeichnis \"" + _updaterVerzeichnis + "\" nicht vorhanden");
            }
        }

        private static void BereinigeUpdaterVerzeichnis()
        {
            // The pattern is tested against the full path. Any file directly in the folder whose
            // name ends in 32 letters or digits plus ".backup" is deleted, e.g.
            // 0123456789abcdef0123456789abcdef.backup. Subfolders are not searched.
            var backupDateien = Directory.EnumerateFiles(_updaterVerzeichnis).Where(f => Regex.IsMatch(f, @"[a-z0-9]{32}\.backup$", RegexOptions.IgnoreCase));
            foreach (var backupTmp in backupDateien)
            {
                try
                {
                    File.Delete(backupTmp);
                }
                catch
                {
                    // A file that cannot be deleted is skipped, and the remaining files are still
                    // tried.
                    continue;
                }
            }
        }

        private static void StarteUpdateCheckerProzess()
        {
            // Hands over the values gathered by the earlier steps; the database list contains only
            // versions other than -1.
            var updateChecker = new UpdateChecker
            {
                Anwendung = _applikationsName,
                VersionAnwendung = _applikationsVersion,
                VersionDatenbanken = _datenbankVersionen,
                ServiceHostAdresse = _serviceHostAdresse,
                UpdaterVerzeichnis = _updaterVerzeichnis
            };

            var updateInfo = new UpdateInfoService();
            // The UDV check is made only for non-MoRE applications. For MoRE applications the
            // IstMoreAnwendung setter already sets IstUdvAnwendung.
            updateChecker.IstMoreAnwendung = updateInfo.IstMoreApplikation();

            if (!updateChecker.IstMoreAnwendung)
            {
                // nur MoRE-Programme sind ggf. UDV-Anwendungen
                updateChecker.IstUdvAnwendung = updateInfo.IstUdvApplikation();
            }

            updateChecker.PruefeAufUpdate();
        }

        private static bool SetzeUpdateSperre()
        {
            _logger.Debug("Setze Updatesperre...");
            // An existing lock file is taken over only when opening and locking it succeed. If
            // either throws IOException, the method returns false and the run stops.
            if (File.Exists(Path.Combine(_updaterVerzeichnis, "updateSperre.lock")))
            {
                try
                {
                    Lockfile = new FileStream(Path.Combine(_updaterVerzeichnis, "updateSperre.lock"), FileMode.Open, FileAccess.ReadWrite);
                    Lockfile.Lock(0, Lockfile.Length);
                }
                catch (IOException)
                {
                    _logger.WarnFormat("Konnte bestehendes Lockfile nicht übernehmen.");
                    return false;
                }
            }
            else
            {
                try
                {
                    Lockfile = new FileStream(Path.Combine(_updaterVerzeichnis, "updateSperre.lock"), FileMode.Create, FileAccess.ReadWrite);
                    // BitConverter turns each char into two bytes, so the 15 characters of the
                    // text give a 30-byte file, and that whole range is then locked.
                    foreach (var t in "Update läuft...".ToCharArray())
                    {
                        Lockfile.Write(BitConverter.GetBytes(t), 0, BitConverter.GetBytes(t).Length);
                    }
                    // Writes the bytes out before Lock is applied over the file's length.
                    Lockfile.Flush();
                    Lockfile.Lock(0, Lockfile.Length);
                }
                catch (IOException ex)
                {
                    _logger.Error("Konnte keien Updatesperre setzen.", ex);
                    return false;
                }
            }

            _logger.Debug("Updatesperre gesetzt.");
            return true;
        }

        /// <summary>
        /// Both handlers only write a debug message when the host has opened or starts closing.
        /// </summary>
        private static void ServicehostOpened(object sender, EventArgs e)
        {
            _logger.Debug("Servicehost geöffnet...");
        }

        private static void ServicehostClosing(object sender, EventArgs e)
        {
            _logger.Debug("Servicehost schließt seine Pforten...");
        }
    }
}
