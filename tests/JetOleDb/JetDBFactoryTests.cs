/*
 * Runs DBFactory against a fresh Access database file created in a temporary folder. It creates a
 * table, inserts rows, reads the column types, queries with Access SQL, rolls back a transaction
 * and checks how a missing table is reported. The constructor asserts that a Jet OLE DB provider
 * is available, and Dispose deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using SYVELIO;
using Xunit;

namespace Tests.JetOleDb
{
    /// <summary>
    /// SYVELIO.DBFactory mit dem Provider "System.Data.OleDb" (Access) über den Jet-Ersatz.
    /// </summary>
    public class JetDBFactoryTests : IDisposable
    {
        private readonly string m_Ordner;
        private readonly string m_Verbindung;

        public JetDBFactoryTests()
        {
            // Each test instance gets its own folder, so runs never share the database file.
            m_Ordner = Path.Combine(Path.GetTempPath(), "jetf_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_Ordner);
            string mdb = Path.Combine(m_Ordner, "Daten.mdb");
            // The test fails here if no Jet provider is found. The name found is used in both
            // connection strings.
            Assert.True(OleDbDienste.GibJetOleDbProvider(out string provider));
            // ADOX creates the empty database file that the connection string below opens.
            new ADOX.CatalogClass().Create(string.Format("{0};Data Source={1};Jet OLEDB:Engine Type=5", provider, mdb));
            m_Verbindung = string.Format("{0};Data Source={1};Persist Security Info=False", provider, mdb);
        }

        public void Dispose()
        {
            // Cleanup errors are swallowed so they never fail a test.
            try { Directory.Delete(m_Ordner, true); } catch { }
        }

        [Fact]
        public void OleDbProviderAnlegenAbfragenZuruecksetzen()
        {
            // Errors are not shown; each assert passes AusStatus as its failure message instead.
            using (var db = new DBFactory { FehlerMeldungAusgeben = false })
            {
                Assert.True(db.Verbinden("System.Data.OleDb", m_Verbindung), db.AusStatus);
                Assert.True(db.SQLAktion("CREATE TABLE T_Messung (Nr COUNTER PRIMARY KEY, Ort TEXT(20), Wert DOUBLE, Am DATETIME, Gueltig YESNO)"), db.AusStatus);
                // Access date literals in # #: this one in ISO form, the next one as
                // month/day/year.
                Assert.True(db.SQLAktion("INSERT INTO T_Messung (Ort, Wert, Am, Gueltig) VALUES ('Nord', 2.5, #2024-06-01 08:00:00#, True)"), db.AusStatus);
                Assert.True(db.SQLAktion("INSERT INTO T_Messung (Ort, Wert, Am) VALUES ('Süd', 7, #6/2/2024#)"), db.AusStatus);
                Assert.Contains("T_Messung", db.Tabellen);
                // COUNTER, TEXT, DOUBLE, DATETIME and YESNO come back as these .NET type names.
                Assert.Equal(new[] { "Int32", "String", "Double", "DateTime", "Boolean" }, db.Felder("T_Messung").Select(f => f.Typ).ToArray());

                // Only Nord (1 June) lies before 2 June, because Süd's date equals the bound. So
                // TOP 1 returns Nord, and IIf turns its True into 'ja'.
                Assert.True(db.SQLAbfrage("SELECT TOP 1 Ort, IIf(Gueltig, 'ja', 'nein') AS G FROM T_Messung WHERE Am < #6/2/2024# ORDER BY Wert DESC"), db.AusStatus);
                Assert.True(db.Reader.Read());
                Assert.Equal("Nord", db.Reader["Ort"]);
                Assert.Equal("ja", db.Reader["G"]);
                db.Reader.Close();

                Assert.True(db.TransaktionBeginnen());
                Assert.True(db.SQLAktion("UPDATE T_Messung SET Wert = Wert * 2"), db.AusStatus);
                Assert.Equal(2, db.DatensaetzeBetroffen);
                Assert.True(db.TransaktionAbbrechen());
                Assert.True(db.SQLAbfrage("SELECT SUM(Wert) FROM T_Messung"), db.AusStatus);
                Assert.True(db.Reader.Read());
                // After the rollback the sum is the original 2.5 + 7 = 9.5, not the doubled 19.
                Assert.Equal(9.5, db.Reader.GetDouble(0));
                db.Reader.Close();

                // fehlende Tabelle: SQLAktion übergeht sie nur mit FehlerArten.TabelleNichtVorhanden
                Assert.True(db.SQLAktion("DROP TABLE T_Fehlt", FehlerArten.TabelleNichtVorhanden));
                // Without that option the same missing table makes the statement fail, and
                // AusStatus names the table.
                Assert.False(db.SQLAktion("DELETE FROM T_Fehlt"));
                Assert.Contains("T_Fehlt", db.AusStatus);
            }
        }
    }
}
