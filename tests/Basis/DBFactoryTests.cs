/*
 * Exercises DBFactory on a fresh SQLite file for each test instance. The constructor makes a
 * unique temp folder, Verbinden connects and creates t_messung with three fixed rows, Wert reads
 * one value and closes the reader, and Dispose deletes the folder. Every call is checked through
 * its bool result, with AusStatus passed as the assertion message so that a failure shows the
 * library's error text. The tests cover changes, transactions, clones, reconnecting after closing,
 * error texts and ignorable errors, and the Oracle-style SQL functions registered for SQLite.
 */
using System;
using System.IO;
using SYVELIO;
using Xunit;

namespace Tests.Basis
{
    /// <summary>
    /// SYVELIO.DBFactory auf einer SQLite-Datei, wie das Programm sie mit Provider "System.Data.SQLite" öffnet.
    /// </summary>
    public class DBFactoryTests : IDisposable
    {
        private readonly string m_Ordner;
        private readonly string m_Datei;

        public DBFactoryTests()
        {
            // xUnit builds a new instance for every test, so each test gets its own folder and
            // database file and no data leaks between tests.
            m_Ordner = Path.Combine(Path.GetTempPath(), "dbfactory_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_Ordner);
            m_Datei = Path.Combine(m_Ordner, "Test.db3");
        }

        public void Dispose()
        {
            // Any exception is swallowed, so a handle still open on the file cannot turn a passed
            // test into a failed one.
            try { Directory.Delete(m_Ordner, true); } catch { }
        }

        private DBFactory Verbinden()
        {
            // With messages switched off, errors show up only as a false result and as text in
            // AusStatus, which the assertions check.
            var db = new DBFactory { FehlerMeldungAusgeben = false };
            // The file does not exist yet; VerbindenAbfragenAendern checks that connecting creates
            // it.
            Assert.True(db.Verbinden("System.Data.SQLite", "Data Source=" + m_Datei), db.AusStatus);
            Assert.True(db.SQLAktion("CREATE TABLE t_messung (id INTEGER PRIMARY KEY, ort TEXT, wert REAL, datum TEXT)"), db.AusStatus);
            Assert.True(db.SQLAktion("INSERT INTO t_messung (ort, wert, datum) VALUES ('Nord', 2, '2024-01-31 10:00:00')"), db.AusStatus);
            Assert.True(db.SQLAktion("INSERT INTO t_messung (ort, wert, datum) VALUES ('Nord', 4, '2024-02-15 00:00:00')"), db.AusStatus);
            // Later tests depend on these rows: two 'Nord' rows with values 2 and 4 and dates, and
            // one 'Süd-7' row with 6 and a NULL date, giving 3 rows and a sum of 12.
            Assert.True(db.SQLAktion("INSERT INTO t_messung (ort, wert, datum) VALUES ('Süd-7', 6, NULL)"), db.AusStatus);
            return db;
        }

        private static object Wert(DBFactory db, string sql)
        {
            Assert.True(db.SQLAbfrage(sql), db.AusStatus);
            // A query must return at least one row. The reader is closed before returning so the
            // next command on the same DBFactory can run.
            Assert.True(db.Reader.Read());
            object wert = db.Reader[0];
            db.Reader.Close();
            return wert;
        }

        [Fact]
        public void VerbindenAbfragenAendern()
        {
            using (var db = Verbinden())
            {
                Assert.True(File.Exists(m_Datei));
                Assert.True(db.SQLAktion("UPDATE t_messung SET wert = wert * 10 WHERE ort = 'Nord'"), db.AusStatus);
                // DatensaetzeBetroffen holds the row count of the last action, here the two 'Nord'
                // rows.
                Assert.Equal(2, db.DatensaetzeBetroffen);
                // Nord 2 and 4 become 20 and 40, plus the untouched 6, which gives 66.
                Assert.Equal(66.0, Convert.ToDouble(Wert(db, "SELECT SUM(wert) FROM t_messung")));
                Assert.Contains("t_messung", db.Tabellen);
                var felder = db.Felder("t_messung");
                // Felder must list the columns in table order, not sorted by name.
                Assert.Equal(new[] { "id", "ort", "wert", "datum" }, felder.ConvertAll(f => f.Name));
            }
        }

        [Fact]
        public void TransaktionAbbrechenUndBeenden()
        {
            using (var db = Verbinden())
            {
                Assert.True(db.TransaktionBeginnen(), db.AusStatus);
                Assert.True(db.SQLAktion("DELETE FROM t_messung"), db.AusStatus);
                Assert.True(db.TransaktionAbbrechen(), db.AusStatus);
                // After the rollback, all 3 rows from Verbinden are back.
                Assert.Equal(3L, Wert(db, "SELECT COUNT(*) FROM t_messung"));

                Assert.True(db.TransaktionBeginnen(), db.AusStatus);
                Assert.True(db.SQLAktion("DELETE FROM t_messung WHERE ort = 'Nord'"), db.AusStatus);
                Assert.True(db.TransaktionBeenden(), db.AusStatus);
                // After the commit, only the 'Süd-7' row of the 3 is left.
                Assert.Equal(1L, Wert(db, "SELECT COUNT(*) FROM t_messung"));
            }
        }

        [Fact]
        public void KlonInnerhalbEinerTransaktionBeginntEigeneTransaktion()
        {
            using (var db = Verbinden())
            {
                // The test mirrors HaltungenKlassifizieren, where Klonen is called while the
                // original has a transaction open.
                Assert.True(db.TransaktionBeginnen(), db.AusStatus);
                // Wie HaltungenKlassifizieren: Klon der Verbindung, neu verbunden, mit eigener Transaktion
                using (var klon = db.Klonen())
                {
                    // The clone starts unconnected. The original's transaction is ended first, and
                    // the clone then reconnects using the Provider and VerbindungsString it
                    // copied.
                    Assert.True(db.TransaktionBeenden(), db.AusStatus);
                    Assert.True(klon.Verbinden(klon.Provider, klon.VerbindungsString), klon.AusStatus);
                    Assert.True(klon.TransaktionBeginnen(), klon.AusStatus);
                    Assert.True(klon.SQLAktion("DELETE FROM t_messung"), klon.AusStatus);
                    Assert.True(klon.TransaktionAbbrechen(), klon.AusStatus);
                    // The clone's own rollback restores the rows, so all 3 remain.
                    Assert.Equal(3L, Wert(klon, "SELECT COUNT(*) FROM t_messung"));
                }
            }
        }

        [Fact]
        public void DBSQLiteNachSchliessenInTransaktionNeuVerbinden()
        {
            // This only creates and fills the file, then releases the DBFactory right away.
            using (Verbinden()) { }
            using (var sqlite = new DBSQLite { FehlerMeldungAusgeben = false })
            {
                Assert.True(sqlite.Verbinden("Data Source=" + m_Datei), sqlite.AusStatus);
                Assert.True(sqlite.TransaktionBeginnen(), sqlite.AusStatus);
                // The connection is closed while a transaction is still open. The next Verbinden
                // on the same object must succeed, and actions must work again afterwards.
                sqlite.Schliessen();
                Assert.True(sqlite.Verbinden("Data Source=" + m_Datei), sqlite.AusStatus);
                Assert.True(sqlite.SQLAktion("DELETE FROM t_messung WHERE ort = 'Nord'"), sqlite.AusStatus);
                // Both 'Nord' rows are found, so nothing from the abandoned transaction got in the
                // way.
                Assert.Equal(2, sqlite.DatensaetzeBetroffen);
            }
        }

        [Fact]
        public void ScheiterndesZuruecksetzenVerdecktNichtDenFehler()
        {
            using (var db = Verbinden())
            {
                // ON CONFLICT ROLLBACK: SQLite beendet die Transaktion selbst, das Rollback danach scheitert
                Assert.True(db.SQLAktion("CREATE TABLE t_ort (name TEXT UNIQUE ON CONFLICT ROLLBACK)"), db.AusStatus);
                Assert.True(db.SQLAktion("INSERT INTO t_ort (name) VALUES ('Nord')"), db.AusStatus);
                Assert.True(db.TransaktionBeginnen(), db.AusStatus);
                // The duplicate fails. SQLite has already rolled back, so the library's own
                // rollback after the error also fails.
                Assert.False(db.SQLAktion("INSERT INTO t_ort (name) VALUES ('Nord')"));
                // AusStatus must still hold SQLite's constraint message and not the text of that
                // failed rollback.
                Assert.Contains("UNIQUE constraint failed", db.AusStatus);
                Assert.True(db.SQLAktion("INSERT INTO t_ort (name) VALUES ('Süd')"), db.AusStatus);
                // Ending the transaction still succeeds even though SQLite had already closed it.
                Assert.True(db.TransaktionBeenden(), db.AusStatus);
                // The rows left are 'Nord' from before the transaction and 'Süd'. The rolled-back
                // duplicate is gone.
                Assert.Equal(2L, Wert(db, "SELECT COUNT(*) FROM t_ort"));
            }
        }

        [Fact]
        public void FalscherTabellennameWirdGemeldetOderUebergangen()
        {
            using (var db = Verbinden())
            {
                Assert.False(db.SQLAbfrage("SELECT * FROM t_messungen"));
                // Failed queries get the prefix "Fehler bei SQL-Abfrage: ", followed by SQLite's
                // message.
                Assert.StartsWith("Fehler bei SQL-Abfrage: ", db.AusStatus);
                Assert.Contains("no such table: t_messungen", db.AusStatus);

                // AusStatus is cleared so that the next check sees only the text written by
                // SQLAktion.
                db.AusStatus = null;
                Assert.False(db.SQLAktion("DELETE FROM t_messungen"));
                Assert.StartsWith("Fehler bei SQL-Aktion: ", db.AusStatus);

                // Als zu übergehender Fehler angegeben, gilt die Aktion als gelungen.
                Assert.True(db.SQLAktion("DROP TABLE t_messungen", FehlerArten.TabelleNichtVorhanden));
                // Only the named kind of error is ignored. A missing table does not match
                // IndexNichtVorhanden, so the action counts as failed.
                Assert.False(db.SQLAktion("DROP TABLE t_messungen", FehlerArten.IndexNichtVorhanden));
            }
        }

        [Fact]
        public void OracleFunktionenUndStddevInSQLite()
        {
            using (var db = Verbinden())
            {
                // STDDEV aus SYVELIOErweiterungen: Stichprobe 2, 4, 6 ergibt 2; NULL zählt nicht.
                Assert.Equal(2.0, Convert.ToDouble(Wert(db, "SELECT STDDEV(wert) FROM t_messung")), 10);
                // The extra NULL row is not counted, so n stays 3. The mean is 4, the squared
                // deviations 4+0+4=8, divided by n-1=2 gives 4, and the square root gives 2.
                Assert.Equal(2.0, Convert.ToDouble(Wert(db, "SELECT STDDEV(wert) FROM (SELECT wert FROM t_messung UNION ALL SELECT NULL)")), 10);
                // Adding one month to a last day of a month gives the last day of the shorter next
                // month, keeping the time of day.
                Assert.Equal("2024-02-29 10:00:00", Wert(db, "SELECT ADD_MONTHS(datum, 1) FROM t_messung WHERE wert = 2"));
                // TRUNC with 'MM' goes back to the first day of the month at midnight.
                Assert.Equal("2024-02-01 00:00:00", Wert(db, "SELECT TRUNC(datum, 'MM') FROM t_messung WHERE wert = 4"));
                // TO_CHAR returns text in the given format, with day, month and four-digit year.
                Assert.Equal("15.02.2024", Wert(db, "SELECT TO_CHAR(datum, 'DD.MM.YYYY') FROM t_messung WHERE wert = 4"));
                // REGEXP uses the given pattern: only 'Süd-7' starts with S and ends in a hyphen
                // and a digit.
                Assert.Equal(1L, Wert(db, "SELECT COUNT(*) FROM t_messung WHERE ort REGEXP '^S.*-\\d$'"));
                // REGEXP_SUBSTR returns the first run of digits as text.
                Assert.Equal("7", Wert(db, "SELECT REGEXP_SUBSTR(ort, '\\d+') FROM t_messung WHERE wert = 6"));
                // TO_DATE reads the text in the given format and returns it in the same text form
                // that ADD_MONTHS and TRUNC return.
                Assert.Equal("2024-03-05 00:00:00", Wert(db, "SELECT TO_DATE('05.03.2024', 'DD.MM.YYYY')"));
            }
        }

        [Fact]
        public void StddevEinerGruppeMitEinemWertIst0()
        {
            // ORDER BY ort DESC puts the 'Süd-7' group first, which has only the value 6, so
            // STDDEV is 0. The 'Nord' group with 2 and 4 would give about 1.414 (mean 3, (1+1)/1 =
            // 2, root of 2).
            using (var db = Verbinden())
            {
                // Wie Oracle: eine Gruppe mit nur einem Wert weicht nicht ab.
                Assert.Equal(0.0, Convert.ToDouble(Wert(db, "SELECT STDDEV(wert) FROM t_messung GROUP BY ort ORDER BY ort DESC")), 10);
            }
        }
    }
}
