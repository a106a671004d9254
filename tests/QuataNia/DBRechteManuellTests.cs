/*
 * Tests the special function that sets database rights, against a live PostgreSQL server. The
 * constructor creates a role and a schema with two tables under names with random suffixes, and
 * Dispose drops them again. Anlegen writes rights entries whose SQL grants access to that role,
 * plus a provider, data sources and a view over the entries. Each test selects entries and runs
 * the function. It then asks the server through has_table_privilege whether the grants arrived, or
 * reads the entry's Log column.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Npgsql;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "UDV: DB Rechte setzen" über den Verteiler der Sonderfunktionen auf der Tabelle T_Vwg_DBRechte: die durch #
    /// getrennten Anweisungen des gewählten Eintrags laufen in seiner Datenquelle (PostgreSQL); mit unbekannter Datenquelle
    /// läuft nichts und das Protokoll in der Spalte Log des Eintrags nennt sie.
    /// </summary>
    public class DBRechteManuellTests : QuataNiaTest
    {
        /// <summary>
        /// Eight hex characters of a fresh Guid give each test instance its own names, so runs
        /// sharing the server do not collide.
        /// </summary>
        private readonly string _schema = "q4_rechte_" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _rolle = "q4_leser_" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private string _parameter;

        private static string Server
        {
            get
            {
                return "Host=" + (Environment.GetEnvironmentVariable("PGHOST") ?? "127.0.0.1") +
                       ";Port=" + (Environment.GetEnvironmentVariable("PGPORT") ?? "55432") +
                       ";Username=" + (Environment.GetEnvironmentVariable("PGUSER") ?? "postgres") + ";Database=postgres";
            }
        }

        public DBRechteManuellTests()
        {
            // The role cannot log in and the tables stay empty; the tests check privileges, never
            // rows.
            Pg("CREATE ROLE " + _rolle + " NOLOGIN; CREATE SCHEMA " + _schema + "; CREATE TABLE " + _schema + ".t_kabel (id int); CREATE TABLE " + _schema + ".t_knoten (id int);");
        }

        public override void Dispose()
        {
            // Pools are cleared before the drop, so no pooled session opened during the test is
            // left on the server.
            NpgsqlConnection.ClearAllPools();
            // CASCADE removes the tables together with the grants on them. This lets the role be
            // dropped afterwards.
            Pg("DROP SCHEMA IF EXISTS " + _schema + " CASCADE; DROP ROLE IF EXISTS " + _rolle + ";");
            base.Dispose();
        }

        private static object Pg(string sql)
        {
            // Pooling is switched off, so each helper call opens and closes its own session.
            using (var c = new NpgsqlConnection(Server + ";Pooling=false"))
            {
                c.Open();
                using (var cmd = new NpgsqlCommand(sql, c))
                    return cmd.ExecuteScalar();
            }
        }

        private bool Leserecht(string tabelle)
        {
            // Asks whether the role holds SELECT on schema.table, whether granted directly or
            // inherited.
            return (bool)Pg(string.Format("SELECT has_table_privilege('{0}', '{1}.{2}', 'SELECT')", _rolle, _schema, tabelle));
        }

        private syneVo.FormHaupt Anlegen(string zusatz = "")
        {
            _parameter = Path.Combine(Ordner, "Parameter", "syneVo.mdb");
            // {0} takes the table name. The PG entry joins two grants with ' # ', so one entry
            // runs two statements.
            string grant = "GRANT SELECT ON " + _schema + ".{0} TO " + _rolle;
            // zusatz is put in front so tests can add entries, providers or sources. The Fehlt
            // entry names a data source that is never registered.
            ParameterDatenbank(zusatz +
                "INSERT INTO T_Vwg_DBRechte (Datenquelle, `SQL`) VALUES ('PG', '" + string.Format(grant, "t_kabel") + " # " + string.Format(grant, "t_knoten") + "');\n" +
                "INSERT INTO T_Vwg_DBRechte (Datenquelle, `SQL`) VALUES ('Fehlt', '" + string.Format(grant, "t_kabel") + "');\n" +
                "INSERT INTO T_Daten_Provider (Name, Provider, VerbindungsString, DBMS) VALUES ('PgTest', 'Npgsql', '" + Server + "', 'Postgres');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('PG', 'PgTest', 'postgres');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Para', 'Access', '" + _parameter + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('DBRechte', 'DBRechte', 'Recht', 'Para', 'T_Vwg_DBRechte', 'SELECT Id, Datenquelle FROM T_Vwg_DBRechte', 'Id', 'Id', FALSE, '');\n" +
                Feld("DBRechte", "Id", "Int64", 1) + Feld("DBRechte", "Datenquelle", "String", 2) + Struktur("DBRechte"));
            var form = Hauptfenster(_parameter, "DBRechte");
            Schreibmodus(form);
            return form;
        }

        private string Log(string datenquelle)
        {
            // Single expects exactly one entry for the data source, so it is only called for
            // Fehlt.
            return AccessZeilen(_parameter, "SELECT Log FROM T_Vwg_DBRechte WHERE Datenquelle = '" + datenquelle + "'").Single()[0];
        }

        [Fact]
        public void AnweisungenDesEintragsLaufenInSeinerDatenquelle()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                Waehle(form, "Datenquelle", "PG");

                Assert.True(Sonderfunktion(form, "UDV: DB Rechte setzen"));

                Assert.Equal(new[] { "Rechte setzen durchgeführt." }, Meldungen);
                Assert.True(Leserecht("t_kabel"));
                Assert.True(Leserecht("t_knoten"));
                form.Close();
            }
        }

        [Fact]
        public void ZweiEintraegeDerselbenDatenquelle()
        {
            using (syneVo.FormHaupt form = Anlegen("INSERT INTO T_Vwg_DBRechte (Datenquelle, `SQL`) VALUES ('PG', 'GRANT INSERT ON " + _schema + ".t_kabel TO " + _rolle + "');\n"))
            {
                // Finds the Datenquelle column by its header and selects every PG row, skipping
                // the new-row placeholder, so both PG entries run in one call.
                int spalte = form.m_DataGrid.Columns.Cast<DataGridViewColumn>().First(c => c.HeaderText == "Datenquelle").Index;
                foreach (DataGridViewRow zeile in form.m_DataGrid.Rows)
                    zeile.Selected = !zeile.IsNewRow && Convert.ToString(zeile.Cells[spalte].Value) == "PG";

                Assert.True(Sonderfunktion(form, "UDV: DB Rechte setzen"));

                Assert.Equal(new[] { "Rechte setzen durchgeführt." }, Meldungen);
                Assert.True(Leserecht("t_kabel"));
                // The INSERT right comes only from the extra PG entry, which shows that both
                // selected entries ran.
                Assert.True((bool)Pg(string.Format("SELECT has_table_privilege('{0}', '{1}.t_kabel', 'INSERT')", _rolle, _schema)));
                form.Close();
            }
        }

        [Fact]
        public void VerbindungsstringMitGeschweiftenKlammern()
        {
            // The provider's connection string has braces in Application Name. The grant still
            // arriving shows that such a string reaches the server.
            using (syneVo.FormHaupt form = Anlegen(
                "INSERT INTO T_Vwg_DBRechte (Datenquelle, `SQL`) VALUES ('PGK', 'GRANT SELECT ON " + _schema + ".t_knoten TO " + _rolle + "');\n" +
                "INSERT INTO T_Daten_Provider (Name, Provider, VerbindungsString, DBMS) VALUES ('PgKlammer', 'Npgsql', '" + Server + ";Application Name={syneVo}', 'Postgres');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('PGK', 'PgKlammer', 'postgres');\n"))
            {
                Waehle(form, "Datenquelle", "PGK");

                Assert.True(Sonderfunktion(form, "UDV: DB Rechte setzen"));

                Assert.Equal(new[] { "Rechte setzen durchgeführt." }, Meldungen);
                Assert.True(Leserecht("t_knoten"));
                form.Close();
            }
        }

        [Fact]
        public void UnbekannteDatenquelleSetztNichts()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                Waehle(form, "Datenquelle", "Fehlt");

                Assert.True(Sonderfunktion(form, "UDV: DB Rechte setzen"));

                // The run still reports success. The failure shows only in the entry's Log column
                // and in the missing grant.
                Assert.Equal(new[] { "Rechte setzen durchgeführt." }, Meldungen);
                Assert.False(Leserecht("t_kabel"));
                Assert.Contains("Fehler beim Verbinden mit der Datenbank! Datenquelle: Fehlt", Log("Fehlt"));
                form.Close();
            }
        }
    }
}
