// Eigene PostgreSQL-Datenbank je Test (lokaler Server aus build/pg-start.sh; PGHOST/PGPORT/PGUSER) mit dem
// MoRE-Schema aus 010_MoRE/sql; wird am Ende wieder gelöscht.
using System;
using System.Collections.Generic;
using System.IO;
using Npgsql;

namespace Tests.MoRE
{
    /// <summary>
    /// Each instance owns a freshly created PostgreSQL database. The constructor builds it and
    /// Dispose drops it, so tests wrap it in using and never share data.
    /// </summary>
    public class PgDatenbank : IDisposable
    {
        /// <summary>
        /// Twelve lower-case hex digits from the Guid keep the name unique per instance and valid
        /// as an unquoted identifier, so CREATE and DROP need no quoting.
        /// </summary>
        public string Name { get; } = "more_test_" + Guid.NewGuid().ToString("N").Substring(0, 12);

        private static string Server
        {
            get
            {
                return "Host=" + (Environment.GetEnvironmentVariable("PGHOST") ?? "127.0.0.1") +
                       ";Port=" + (Environment.GetEnvironmentVariable("PGPORT") ?? "55432") +
                       ";Username=" + (Environment.GetEnvironmentVariable("PGUSER") ?? "postgres") + ";Pooling=false";
            }
        }

        public string Verbindungsstring => Server + ";Database=" + Name;

        /// <summary>
        /// The database is created from the postgres maintenance database, because the new one does
        /// not exist yet. Schema files then run in argument order, each as one multi-statement
        /// command.
        /// </summary>
        public PgDatenbank(params string[] schemaDateien)
        {
            using (var c = new NpgsqlConnection(Server + ";Database=postgres"))
            {
                c.Open();
                using (var cmd = new NpgsqlCommand("CREATE DATABASE " + Name, c))
                    cmd.ExecuteNonQuery();
            }
            foreach (string datei in schemaDateien)
                Sql(File.ReadAllText(Pfad(datei)));
        }

        /// <summary>Pfad einer Datei relativ zur Wurzel des Arbeitsbaums (dort, wo 010_MoRE liegt).</summary>
        public static string Pfad(string relativ)
        {
            // Walks up from the folder of the test binaries until it finds a directory containing
            // 010_MoRE; reaching the file-system root without one throws.
            DirectoryInfo d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (d != null && !Directory.Exists(Path.Combine(d.FullName, "010_MoRE")))
                d = d.Parent;
            if (d == null)
                throw new DirectoryNotFoundException("Wurzel des Arbeitsbaums nicht gefunden");
            return Path.Combine(d.FullName, relativ);
        }

        public void Sql(string sql)
        {
            using (var c = new NpgsqlConnection(Verbindungsstring))
            {
                c.Open();
                using (var cmd = new NpgsqlCommand(sql, c))
                    cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Every row becomes an object array of all its columns in select order, with SQL NULL as
        /// DBNull.
        /// </summary>
        public List<object[]> Zeilen(string sql)
        {
            var zeilen = new List<object[]>();
            using (var c = new NpgsqlConnection(Verbindungsstring))
            {
                c.Open();
                using (var cmd = new NpgsqlCommand(sql, c))
                using (var r = cmd.ExecuteReader())
                    while (r.Read())
                    {
                        var z = new object[r.FieldCount];
                        r.GetValues(z);
                        zeilen.Add(z);
                    }
            }
            return zeilen;
        }

        /// <summary>
        /// ExecuteScalar yields the first column of the first row, or null when the query returns
        /// no rows.
        /// </summary>
        public object Wert(string sql)
        {
            using (var c = new NpgsqlConnection(Verbindungsstring))
            {
                c.Open();
                using (var cmd = new NpgsqlCommand(sql, c))
                    return cmd.ExecuteScalar();
            }
        }

        public void Dispose()
        {
            // Clears the process's pooled Npgsql connections so none keep the database open; WITH
            // (FORCE) then ends any sessions still attached.
            NpgsqlConnection.ClearAllPools();
            using (var c = new NpgsqlConnection(Server + ";Database=postgres"))
            {
                c.Open();
                using (var cmd = new NpgsqlCommand("DROP DATABASE IF EXISTS " + Name + " WITH (FORCE)", c))
                    cmd.ExecuteNonQuery();
            }
        }
    }
}
