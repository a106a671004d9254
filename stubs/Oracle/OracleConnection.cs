// Ersatz für den Oracle-Client (Oracle.ManagedDataAccess): OracleConnection öffnet statt einer Oracle-Datenbank eine
// Verbindung zu PostgreSQL (Npgsql). Der Server kommt nicht aus dem Oracle-Verbindungsstring, sondern aus den
// Umgebungsvariablen PGHOST/PGPORT/PGUSER/PGPASSWORD/PGDATABASE (Vorgabe 127.0.0.1:55432, postgres, Datenbank "oracle").
// Der Oracle-Benutzer (User Id) ist wie bei Oracle das Standardschema: es wird zum PostgreSQL-Schema im search_path.
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Npgsql;

namespace Oracle.ManagedDataAccess.Client
{
    public sealed class OracleConnection : DbConnection, ICloneable
    {
        /// <summary>Vorgabe der Datenbank auf dem PostgreSQL-Server, wenn PGDATABASE nicht gesetzt ist.</summary>
        private const string StandardDatenbank = "oracle";

        private static readonly HashSet<string> _vorbereitet = new HashSet<string>();
        private static readonly object _sperre = new object();

        private string _verbindungsstring = "";
        private NpgsqlConnection _pg;
        private OracleGlobalization _sitzung = new OracleGlobalization();

        public OracleConnection()
        {
        }

        public OracleConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        internal NpgsqlConnection Pg
        {
            get { return _pg; }
        }

        internal OracleTransaction LaufendeTransaktion { get; set; }

        public override string ConnectionString
        {
            get { return _verbindungsstring; }
            set { _verbindungsstring = value ?? ""; }
        }

        public override string Database
        {
            get { return Schema; }
        }

        public override string DataSource
        {
            get { return Wert(_verbindungsstring, "Data Source") ?? ""; }
        }

        /// <summary>Rechner der Data Source (Beschreibung mit HOST=… oder Kurzform "rechner[:port]/dienst").</summary>
        public string HostName
        {
            get { return DataSourceTeil(@"HOST\s*=\s*([^)\s]+)", @"^(?://)?([^:/()]+)"); }
        }

        /// <summary>Dienstname der Data Source (SERVICE_NAME=… oder der Teil nach "/").</summary>
        public string ServiceName
        {
            get { return DataSourceTeil(@"SERVICE_NAME\s*=\s*([^)\s]+)", @"/([^/:()]+)$"); }
        }

        private string DataSourceTeil(string beschreibung, string kurzform)
        {
            string ds = DataSource.Trim();
            Match m = Regex.Match(ds, ds.StartsWith("(") ? beschreibung : kurzform, RegexOptions.IgnoreCase);
            return m.Success ? m.Groups[1].Value : "";
        }

        public override string ServerVersion
        {
            // Gives the version string of the PostgreSQL server, not an Oracle release string as
            // ODP.NET would.
            get { return _pg != null && _pg.State == ConnectionState.Open ? _pg.ServerVersion : ""; }
        }

        public override ConnectionState State
        {
            get
            {
                if (_pg == null)
                {
                    return ConnectionState.Closed;
                }
                ConnectionState s = _pg.State;
                return (s & ConnectionState.Open) == ConnectionState.Open ? ConnectionState.Open : s;
            }
        }

        /// <summary>Das Schema des Oracle-Benutzers (User Id), so wie PostgreSQL ungequotete Namen faltet.</summary>
        internal string Schema
        {
            get
            {
                string benutzer = Wert(_verbindungsstring, "User Id") ?? Wert(_verbindungsstring, "User");
                if (string.IsNullOrEmpty(benutzer))
                {
                    return "";
                }
                benutzer = benutzer.Trim();
                return benutzer.StartsWith("\"") ? benutzer.Trim('"') : benutzer.ToLowerInvariant();
            }
        }

        public override void Open()
        {
            if (State == ConnectionState.Open)
            {
                throw new InvalidOperationException("Die Verbindung ist bereits geöffnet.");
            }
            NpgsqlConnectionStringBuilder b = PgVerbindungsstring();
            try
            {
                try
                {
                    _pg = new NpgsqlConnection(b.ConnectionString);
                    _pg.Open();
                }
                catch (PostgresException ex) when (ex.SqlState == "3D000")
                {
                    // Die Datenbank fehlt auf dem lokalen Server: einmal anlegen, wie ein frischer Oracle-Server sie hätte.
                    DatenbankAnlegen(b);
                    _pg = new NpgsqlConnection(b.ConnectionString);
                    _pg.Open();
                }
                Vorbereiten(b);
            }
            catch (Exception ex) when (!(ex is OracleException))
            {
                if (_pg != null)
                {
                    _pg.Dispose();
                    _pg = null;
                }
                throw OracleException.Aus(ex, DataSource);
            }
            OnStateChange(new StateChangeEventArgs(ConnectionState.Closed, ConnectionState.Open));
        }

        public override void Close()
        {
            if (_pg != null)
            {
                bool warOffen = _pg.State != ConnectionState.Closed;
                _pg.Close();
                _pg.Dispose();
                _pg = null;
                LaufendeTransaktion = null;
                if (warOffen)
                {
                    OnStateChange(new StateChangeEventArgs(ConnectionState.Open, ConnectionState.Closed));
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Close();
            }
            base.Dispose(disposing);
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException("Oracle kennt keinen Wechsel der Datenbank.");
        }

        public new OracleTransaction BeginTransaction()
        {
            return (OracleTransaction)BeginDbTransaction(IsolationLevel.ReadCommitted);
        }

        public new OracleTransaction BeginTransaction(IsolationLevel isolationLevel)
        {
            return (OracleTransaction)BeginDbTransaction(isolationLevel);
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            if (State != ConnectionState.Open)
            {
                throw new InvalidOperationException("Die Verbindung ist nicht geöffnet.");
            }
            // Oracle kennt nur READ COMMITTED und SERIALIZABLE.
            if (isolationLevel != IsolationLevel.Serializable)
            {
                isolationLevel = IsolationLevel.ReadCommitted;
            }
            OracleTransaction t = new OracleTransaction(this, _pg.BeginTransaction(isolationLevel), isolationLevel);
            LaufendeTransaktion = t;
            return t;
        }

        public new OracleCommand CreateCommand()
        {
            return new OracleCommand() { Connection = this };
        }

        protected override DbCommand CreateDbCommand()
        {
            return CreateCommand();
        }

        protected override DbProviderFactory DbProviderFactory
        {
            get { return OracleClientFactory.Instance; }
        }

        /// <summary>Eine neue, geschlossene Verbindung mit demselben Verbindungsstring.</summary>
        public object Clone()
        {
            return new OracleConnection(_verbindungsstring);
        }

        /// <summary>Die Sitzungseinstellungen (NLS) dieser Verbindung.</summary>
        public OracleGlobalization GetSessionInfo()
        {
            return _sitzung.Clone();
        }

        public void SetSessionInfo(OracleGlobalization oraGlob)
        {
            _sitzung = oraGlob.Clone();
        }

        internal OracleGlobalization Sitzung
        {
            get { return _sitzung; }
        }

        /// <summary>
        /// Der PostgreSQL-Server steht in den Umgebungsvariablen (zeigen auf diesen Rechner); aus dem Oracle-String
        /// werden nur der Benutzer (als Schema) und die Zeitgrenze übernommen.
        /// </summary>
        private NpgsqlConnectionStringBuilder PgVerbindungsstring()
        {
            NpgsqlConnectionStringBuilder b = new NpgsqlConnectionStringBuilder();
            b.Host = Umgebung("PGHOST", "127.0.0.1");
            b.Port = int.Parse(Umgebung("PGPORT", "55432"));
            b.Username = Umgebung("PGUSER", "postgres");
            string kennwort = Environment.GetEnvironmentVariable("PGPASSWORD");
            if (!string.IsNullOrEmpty(kennwort))
            {
                b.Password = kennwort;
            }
            b.Database = Umgebung("PGDATABASE", StandardDatenbank);
            string schema = Schema;
            // oracle_kompat (Hilfsfunktionen für Oracle-Formen) liegt vor pg_catalog, damit TO_DATE usw. wie bei Oracle wirken.
            b.SearchPath = (schema != "" ? "\"" + schema.Replace("\"", "\"\"") + "\"," : "") + "oracle_kompat,pg_catalog,public";
            string zeit = Wert(_verbindungsstring, "Connection Timeout");
            int sekunden;
            if (zeit != null && int.TryParse(zeit, out sekunden) && sekunden > 0)
            {
                // Npgsql accepts at most 1024 seconds for Timeout, so a larger Oracle Connection
                // Timeout is cut down to that value instead of being used as given.
                b.Timeout = Math.Min(sekunden, 1024);
            }
            string pooling = Wert(_verbindungsstring, "Pooling");
            if (pooling != null && pooling.Trim().Equals("false", StringComparison.OrdinalIgnoreCase))
            {
                b.Pooling = false;
            }
            b.ApplicationName = "Oracle.ManagedDataAccess (Ersatz)";
            return b;
        }

        private static string Umgebung(string name, string vorgabe)
        {
            string wert = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(wert) ? vorgabe : wert;
        }

        private static void DatenbankAnlegen(NpgsqlConnectionStringBuilder b)
        {
            NpgsqlConnectionStringBuilder verwaltung = new NpgsqlConnectionStringBuilder(b.ConnectionString) { Database = "postgres", SearchPath = null, Pooling = false };
            using (NpgsqlConnection c = new NpgsqlConnection(verwaltung.ConnectionString))
            {
                c.Open();
                using (NpgsqlCommand cmd = new NpgsqlCommand("CREATE DATABASE \"" + b.Database.Replace("\"", "\"\"") + "\"", c))
                {
                    try
                    {
                        cmd.ExecuteNonQuery();
                    }
                    catch (PostgresException ex) when (ex.SqlState == "42P04")
                    {
                        // inzwischen von einer anderen Verbindung angelegt
                    }
                }
            }
        }

        /// <summary>
        /// Sitzung wie eine deutsche Oracle-Sitzung: Datumstexte Tag.Monat.Jahr. Das Schema des Benutzers und die
        /// Hilfsfunktionen für Oracle-Formen (OracleSqlUmschreiber.Hilfsfunktionen) werden je Server und Datenbank
        /// einmal angelegt.
        /// </summary>
        private void Vorbereiten(NpgsqlConnectionStringBuilder b)
        {
            string schluessel = b.Host + ":" + b.Port + "/" + b.Database + "/" + Schema;
            bool neu;
            lock (_sperre)
            {
                neu = !_vorbereitet.Contains(schluessel);
            }
            using (NpgsqlCommand cmd = _pg.CreateCommand())
            {
                string sql = "SET DateStyle = 'ISO, DMY'";
                if (neu)
                {
                    sql += ";\n" + OracleSqlUmschreiber.Hilfsfunktionen;
                    if (Schema != "")
                    {
                        sql += ";\nCREATE SCHEMA IF NOT EXISTS \"" + Schema.Replace("\"", "\"\"") + "\"";
                    }
                }
                cmd.CommandText = sql;
                try
                {
                    cmd.ExecuteNonQuery();
                }
                catch (PostgresException ex) when (neu && (ex.SqlState == "23505" || ex.SqlState == "42P06" || ex.SqlState == "XX000"))
                {
                    // gleichzeitiges Anlegen durch eine andere Verbindung: beim nächsten Öffnen erneut; die mit
                    // zurückgenommene Einstellung der Sitzung wird allein gesetzt
                    cmd.CommandText = "SET DateStyle = 'ISO, DMY'";
                    cmd.ExecuteNonQuery();
                    return;
                }
            }
            if (neu)
            {
                lock (_sperre)
                {
                    _vorbereitet.Add(schluessel);
                }
            }
        }

        /// <summary>Ein Wert des Oracle-Verbindungsstrings (Schlüssel ohne Rücksicht auf Groß-/Kleinschreibung).</summary>
        internal static string Wert(string verbindungsstring, string schluessel)
        {
            if (string.IsNullOrEmpty(verbindungsstring))
            {
                return null;
            }
            DbConnectionStringBuilder b = new DbConnectionStringBuilder();
            try
            {
                b.ConnectionString = verbindungsstring;
            }
            catch (ArgumentException)
            {
                return null;
            }
            object wert;
            return b.TryGetValue(schluessel, out wert) ? Convert.ToString(wert) : null;
        }
    }

    /// <summary>Sitzungseinstellungen einer Oracle-Sitzung (GetSessionInfo/SetSessionInfo).</summary>
    public sealed class OracleGlobalization
    {
        /// <summary>Dezimal- und Gruppentrennzeichen der Sitzung (NLS_NUMERIC_CHARACTERS); deutsche Vorgabe ",.".</summary>
        public string NumericCharacters { get; set; } = ",.";

        internal OracleGlobalization Clone()
        {
            return (OracleGlobalization)MemberwiseClone();
        }
    }
}
