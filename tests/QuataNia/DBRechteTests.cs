/*
 * Checks that DBRechteAlleSetzen, given a parameter database, grants a role SELECT on every table
 * of one PostgreSQL schema, and that it writes an error log row instead when the data-source query
 * parameter is absent. Each test instance creates its own database and NOLOGIN role in the
 * constructor and drops both in Dispose, so grants from one run never reach another. Anlegen
 * builds the parameter database: its provider row points at that database, and its SQL parameters
 * carry placeholders such as ^Anmeldename and ^Tabelle. Leserecht then asks PostgreSQL directly,
 * and the log table in the parameter database is read back for status and text.
 */
using System;
using System.Linq;
using Npgsql;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// DB-Rechte setzen, wie das Hauptfenster es beim Start und beim SQLite-Export aufruft
    /// (new DBRechteAlleSetzen(Parameter-Datenbank).Ausfuehren()): Leserechte einer Rolle auf alle Tabellen des
    /// Benutzers einer PostgreSQL-Datenquelle; fehlt der Parameter der Datenquellen, wird nichts gesetzt und der Fehler
    /// ins Rechte-Log geschrieben.
    /// </summary>
    public class DBRechteTests : QuataNiaTest
    {
        /// <summary>
        /// A random 12-hex-digit suffix makes the database name unique per test instance. The name
        /// goes unquoted into CREATE and DROP DATABASE, and the "N" format yields only lowercase
        /// hex digits, so the identifier stays valid.
        /// </summary>
        private readonly string _datenbank = "quatania_" + Guid.NewGuid().ToString("N").Substring(0, 12);
        /// <summary>
        /// The role is made unique the same way, with 8 hex digits, because roles are cluster-wide
        /// and would otherwise collide between test instances.
        /// </summary>
        private readonly string _rolle = "kd_leser_" + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// Connection-string prefix without a Database part. Each piece falls back to a default
        /// when its environment variable is unset; for example, without PGPORT the prefix contains
        /// Port=55432.
        /// </summary>
        private static string Server
        {
            get
            {
                return "Host=" + (Environment.GetEnvironmentVariable("PGHOST") ?? "127.0.0.1") +
                       ";Port=" + (Environment.GetEnvironmentVariable("PGPORT") ?? "55432") +
                       ";Username=" + (Environment.GetEnvironmentVariable("PGUSER") ?? "postgres");
            }
        }

        public DBRechteTests()
        {
            // Runs on the maintenance database postgres because a database cannot be created from
            // inside itself. The role needs no login because it only receives grants.
            Pg("postgres", "CREATE DATABASE " + _datenbank + "; CREATE ROLE " + _rolle + " NOLOGIN;");
            // The schema name equals the Anmeldename of the data source row in Anlegen, so the
            // grant loop finds exactly these two tables.
            Pg(_datenbank, "CREATE SCHEMA kd_sachinfo; CREATE TABLE kd_sachinfo.t_kabel (id int); CREATE TABLE kd_sachinfo.t_knoten (id int);");
        }

        public override void Dispose()
        {
            // Pooled connections from earlier calls, including those made with the provider
            // string, which has no Pooling=false, would keep sessions on the test database open,
            // and PostgreSQL refuses DROP DATABASE while any session is connected.
            NpgsqlConnection.ClearAllPools();
            // The database is dropped before the role. The role's grants live in that database,
            // and DROP ROLE fails while the role still holds privileges anywhere.
            Pg("postgres", "DROP DATABASE IF EXISTS " + _datenbank + "; DROP ROLE IF EXISTS " + _rolle + ";");
            base.Dispose();
        }

        /// <summary>
        /// Opens a fresh unpooled connection for each call and runs the whole text, which may hold
        /// several statements. It returns the first column of the first row, or null for statements
        /// that produce no rows.
        /// </summary>
        private static object Pg(string datenbank, string sql)
        {
            using (var c = new NpgsqlConnection(Server + ";Pooling=false;Database=" + datenbank))
            {
                c.Open();
                using (var cmd = new NpgsqlCommand(sql, c))
                    return cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// Builds one INSERT line. Only the value has its single quotes doubled, so for example
        /// lower('^K') is stored through lower(''^K''); a name containing a quote would break the
        /// statement.
        /// </summary>
        private static string Parameter(string name, string wert)
        {
            return string.Format("INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('{0}', '{1}');\n", name, wert.Replace("'", "''"));
        }

        /// <summary>
        /// Parameter-Datenbank mit der PostgreSQL-Datenquelle des Benutzers kd_sachinfo, den Tabellen der
        /// Rechteverwaltung und den Parametern "DB Rechte > ..." (die Abfragen für PostgreSQL).
        /// </summary>
        private string Anlegen(bool mitDatenquellen)
        {
            // The provider connection string keeps ^Datenquelle as a placeholder, and the data
            // source row supplies this test's database name for it. In the Alle Benutzer query,
            // '\\_' reaches SQL as \_, which makes LIKE match a literal underscore after the
            // customer code. When mitDatenquellen is false, the Datenquellen parameter row is left
            // out entirely.
            return ParameterDatenbank(
                "INSERT INTO T_Daten_Provider (Name, Provider, VerbindungsString, DBMS) VALUES ('PgTest', 'Npgsql', '" + Server + ";Database=^Datenquelle', 'Postgres');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle, Anmeldename) VALUES ('KD_SACHINFO.NET', 'PgTest', '" + _datenbank + "', 'kd_sachinfo');\n" +
                Parameter("Kunde > Kürzel", "KD") +
                Parameter("DB Rechte > Leserechte auf Rolle > Ausführen", "1") +
                Parameter("DB Rechte > Leserechte auf Benutzer > Ausführen", "0") +
                Parameter("DB Rechte > Schreibrechte auf T_Deskriptor > Ausführen", "0") +
                Parameter("DB Rechte > Log schreiben", "1") +
                Parameter("DB Rechte > Debug", "1") +
                (mitDatenquellen ? Parameter("DB Rechte > Datenquellen > SQL", "SELECT Name, Anmeldename FROM T_Daten_Quellen WHERE Provider = 'PgTest'") : "") +
                Parameter("DB Rechte > Alle Benutzer > SQL", "SELECT nspname AS Anmeldename FROM pg_namespace WHERE nspname LIKE lower('^Kundenkuerzel') || '\\_%'") +
                Parameter("DB Rechte > Benutzertabellen > SQL", "SELECT tablename AS Tabelle FROM pg_tables WHERE schemaname = '^Anmeldename' ORDER BY 1") +
                Parameter("DB Rechte > Leserechte auf Rolle > SQL", "GRANT SELECT ON ^Anmeldename.^Tabelle TO " + _rolle));
        }

        /// <summary>
        /// has_table_privilege returns a boolean column, hence the cast. The table is always looked
        /// up in schema kd_sachinfo.
        /// </summary>
        private bool Leserecht(string tabelle)
        {
            return (bool)Pg(_datenbank, string.Format("SELECT has_table_privilege('{0}', 'kd_sachinfo.{1}', 'SELECT')", _rolle, tabelle));
        }

        [Fact]
        public void LeserechteDerRolleAufAlleTabellenDesBenutzers()
        {
            string parameter = Anlegen(true);
            // Shows that the grant is absent beforehand, so the later true result can only come
            // from Ausfuehren.
            Assert.False(Leserecht("t_kabel"));

            Assert.True(new global::QuataNia.DBRechteAlleSetzen(parameter).Ausfuehren());

            Assert.True(Leserecht("t_kabel"));
            Assert.True(Leserecht("t_knoten"));
            // One data source yields exactly one log row. Column 0 is Status and column 1 the log
            // text, which must contain the GRANT with ^Anmeldename and ^Tabelle filled in, here
            // for the second table.
            var log = Assert.Single(AccessZeilen(parameter, "SELECT Status, Log FROM T_Vwg_DBRechteLog"));
            Assert.Equal("OK", log[0]);
            Assert.Contains("GRANT SELECT ON kd_sachinfo.t_knoten TO " + _rolle, log[1]);
        }

        [Fact]
        public void OhneParameterDerDatenquellenWirdNichtsGesetzt()
        {
            string parameter = Anlegen(false);

            // The return value is not checked here; the outcome is judged by the still-missing
            // grant and by the log row.
            new global::QuataNia.DBRechteAlleSetzen(parameter).Ausfuehren();

            Assert.False(Leserecht("t_kabel"));
            var log = Assert.Single(AccessZeilen(parameter, "SELECT Status, Log FROM T_Vwg_DBRechteLog"));
            Assert.Equal("Fehler", log[0]);
            // The error text names the missing parameter in single quotes.
            Assert.Contains("'DB Rechte > Datenquellen > SQL'", log[1]);
        }
    }
}
