/*
 * Locates the SQLite log database from the entry program's config file and creates its log table
 * if it is absent. ErmittleLogDb takes the connectionString of the log4net appender named
 * AppenderName and caches it, together with its Data Source, in the private fields. ErzeugeLogDb
 * triggers that lookup through KannDbErmitteln, then checks sqlite_master and runs
 * CreateTableAnweisung only when no row matches. Caught errors are shown in message boxes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using log4net.Appender;
using System.Configuration;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Windows.Forms;
using System.Reflection;
using System.Data.SQLite;
using System.Data.Common;
using System.Data.SqlClient;

namespace SYVELIOErweiterungen
{
    /// <summary>
    /// Die SQLite-Logdatenbank anlegen.
    /// </summary>
    public class SQLiteLogDb
    {
        #region Felder

        /// <summary>
        /// These public fields are read at lookup and creation time, and AppenderName only matters
        /// until a lookup has filled the cache.
        /// </summary>
        public string AppenderName = "SQLiteAppender";
        public string TabellenName = "t_log";
        public string CreateTableAnweisung = @"
CREATE TABLE {0} 
( id INTEGER PRIMARY KEY AUTOINCREMENT, 
  zeitpunkt DATETIME, 
  level TEXT, 
  meldung TEXT, 
  exception TEXT, 
  user TEXT) ";

        private string _connectionStringLogDb;
        private string _logDb;

        #endregion

        /// <summary>
        /// Ermittelt die Logdatenbank aus der app.config.
        /// </summary>
        /// <returns></returns>
        private string ErmittleLogDb()
        {
            try
            {
                // The config path is derived from the entry executable, so OpenExeConfiguration on
                // app.exe gives the path of app.exe.config.
                string exeConfigPath = Assembly.GetEntryAssembly().Location;
                XDocument configAppDoc = XDocument.Load(ConfigurationManager.OpenExeConfiguration(exeConfigPath).FilePath);
                if (configAppDoc != null)
                {
                    var anweisung = string.Format(@"/configuration/log4net/appender[@name='{0}']/connectionString/@value", AppenderName);
                    var treffer = (IEnumerable<object>)configAppDoc.XPathEvaluate(anweisung);

                    if (treffer == null) return string.Empty;
                    // Takes the first matching appender, and with no match or no value the method
                    // returns an empty string.
                    _connectionStringLogDb = treffer.Cast<XAttribute>().FirstOrDefault()?.Value;
                    if (string.IsNullOrEmpty(_connectionStringLogDb)) return string.Empty;

                    SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder();
                    builder.ConnectionString = _connectionStringLogDb;
                    // DataSource is the file part, so "Data Source=log.db;Version=3" gives log.db,
                    // and this non-empty value is what KannDbErmitteln tests.
                    _logDb = builder.DataSource;

                    return builder.DataSource;
                }
            }
            catch (System.IO.FileNotFoundException ex)
            {
                // Only a missing file is caught here, and other exceptions reach the caller.
                MessageBox.Show(ex.Message);
            }

            return string.Empty;
        }

        /// <summary>
        /// Erzeugt die Logdatenbank, wenn es sie noch nicht gibt.
        /// </summary>
        public void ErzeugeLogDb()
        {
            if (!KannDbErmitteln())
            {
                MessageBox.Show("Kann SQLite-Logdatenbank nicht ermitteln. Es wird kein Logfile erzeugt.");
                return;
            }

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(_connectionStringLogDb))
                {
                    using (var command = conn.CreateCommand())
                    {
                        string sql = @"
SELECT 
  1 
FROM 
  sqlite_master 
WHERE 
  tbl_name = @tabelle ";
                        command.CommandText = sql;
                        command.Parameters.AddWithValue("tabelle", TabellenName);

                        conn.Open();

                        using (var reader = command.ExecuteReader())
                        {
                            // Any row means sqlite_master already lists something under that table
                            // name.
                            if (reader.HasRows)
                            {
                                // Tabelle gibt es schon, es wird keine neue angelegt.
                                return;
                            }
                        }

                        // Wraps the name in double quotes and doubles any inner quotes, so t_log
                        // becomes "t_log" and a"b becomes "a""b".
                        sql = string.Format(CreateTableAnweisung, "\"" + TabellenName.Replace("\"", "\"\"") + "\"");
                        command.CommandText = sql;
                        command.ExecuteNonQuery();
                    }
                }
            }
            catch (System.Data.SQLite.SQLiteException ex)
            {
                MessageBox.Show(string.Format("Fehler beim Anlegen der SQLite-Logdatenbank: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Looks up only while _logDb is null or empty, so a found path is cached for later calls.
        /// </summary>
        private bool KannDbErmitteln()
        {
            if (string.IsNullOrEmpty(_logDb))
                ErmittleLogDb();

            return string.IsNullOrEmpty(_logDb) == false;
        }

        public string ConnectionStringLogDb
        {
            get { return _connectionStringLogDb; }
        }

        public string LogDb
        {
            get
            {
                // Looks up on each read while nothing has been cached or set, and a value assigned
                // through the setter bypasses the config file.
                if (_logDb == null)
                    return ErmittleLogDb();
                else
                    return _logDb;
            }
            set { _logDb = value; }
        }
    }
}
