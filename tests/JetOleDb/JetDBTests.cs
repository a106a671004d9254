/*
 * Tests the DB wrapper against an .mdb file created fresh for each test. The constructor makes a
 * temporary folder and creates the file through an ADOX catalog. Verbinden opens the file and
 * builds two small tables with known rows. The tests then query and change those rows through
 * SQLAktion, SQLAbfrage and the shared Reader, passing AusStatus as the assertion message so a
 * failure shows the wrapper's own report. Dispose deletes the folder together with the file.
 */
using System;
using System.IO;
using System.Linq;
using SYVELIO;
using Xunit;

namespace Tests.JetOleDb
{
    /// <summary>
    /// SYVELIO.DB (OleDb, Access) über den Jet-Ersatz: eine .mdb, wie das Programm sie anlegt (ADOX), mit Jet-SQL.
    /// </summary>
    public class JetDBTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so each test gets its own folder and its
        /// own Test.mdb.
        /// </summary>
        private readonly string m_Ordner;
        private readonly string m_Verbindung;

        public JetDBTests()
        {
            m_Ordner = Path.Combine(Path.GetTempPath(), "jet_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_Ordner);
            string mdb = Path.Combine(m_Ordner, "Test.mdb");
            // Creating the catalog needs the provider string, so the constructor fails right here
            // when no Jet OLE DB provider is found.
            Assert.True(OleDbDienste.GibJetOleDbProvider(out string provider));
            // Wie FormHaupt.MdbErstellen / OleDbExport: Datei über ADOX anlegen, Katalogverbindung schließen
            var katalog = new ADOX.CatalogClass();
            katalog.Create(string.Format("{0};Data Source={1};Jet OLEDB:Engine Type=5", provider, mdb));
            ((ADODB.Connection)katalog.ActiveConnection).Close();
            // The catalog's connection is closed and detached first, so the file is no longer held
            // open when DB connects to it.
            katalog.ActiveConnection = null;
            // Every test connects with this string; only the ADOX catalog uses the plain form
            // above.
            m_Verbindung = string.Format("{0};Data Source={1};Jet OLEDB:Database Password=geheim;Persist Security Info=False", provider, mdb);
        }

        public void Dispose()
        {
            try { Directory.Delete(m_Ordner, true); } catch { }
        }

        /// <summary>
        /// Creates and fills both tables on every call, so each test calls it once; a second call
        /// on the same file would fail at CREATE TABLE. Trace: the COUNTER column gives the two
        /// customers IDs 1 and 2, and both orders belong to customer 1 with amounts 10.5 and 4.
        /// </summary>
        private DB Verbinden()
        {
            // With FehlerMeldungAusgeben off, failures are checked only through the return values
            // and AusStatus.
            var db = new DB { FehlerMeldungAusgeben = false };
            Assert.True(db.Verbinden(m_Verbindung), db.AusStatus);
            Assert.True(db.SQLAktion("CREATE TABLE T_Kunde (ID COUNTER PRIMARY KEY, Name TEXT(50) NOT NULL, Aktiv YESNO, Seit DATETIME, Umsatz CURRENCY, Notiz MEMO)"), db.AusStatus);
            Assert.True(db.SQLAktion("CREATE TABLE T_Auftrag (Nr AUTOINCREMENT(1,1), KundeId LONG, Betrag DOUBLE, CONSTRAINT pk PRIMARY KEY (Nr))"), db.AusStatus);
            // One date is written as a month/day literal, the next row uses ISO form, and the
            // string uses double quotes; all three are Jet SQL literal forms that must parse.
            Assert.True(db.SQLAktion("INSERT INTO T_Kunde (Name, Aktiv, Seit, Umsatz) VALUES ('Meier', True, #03/05/2024#, 100)"), db.AusStatus);
            Assert.True(db.SQLAktion("INSERT INTO T_Kunde (Name, Aktiv, Seit) VALUES (\"Müller\", False, #2023-12-31#)"), db.AusStatus);
            Assert.True(db.SQLAktion("INSERT INTO T_Auftrag (KundeId, Betrag) VALUES (1, 10.5)"), db.AusStatus);
            Assert.True(db.SQLAktion("INSERT INTO T_Auftrag (KundeId, Betrag) VALUES (1, 4)"), db.AusStatus);
            return db;
        }

        [Fact]
        public void MdbAnlegenFuellenAbfragenAendern()
        {
            using (DB db = Verbinden())
            {
                // The table list is sorted before comparing because its order is not fixed.
                Assert.Equal(new[] { "T_Auftrag", "T_Kunde" }, db.Tabellen.OrderBy(t => t).ToArray());
                var felder = db.Felder("T_Kunde");
                Assert.Equal(new[] { "ID", "Name", "Aktiv", "Seit", "Umsatz", "Notiz" }, felder.Select(f => f.Name).ToArray());
                // Type mapping per column: COUNTER to Int32, TEXT and MEMO to String, YESNO to
                // Boolean, DATETIME to DateTime, CURRENCY to Decimal.
                Assert.Equal(new[] { "Int32", "String", "Boolean", "DateTime", "Decimal", "String" }, felder.Select(f => f.Typ).ToArray());

                // Datumsliteral, IIf, Verkettung mit &, TOP und ein Join
                Assert.True(db.SQLAbfrage(
                    "SELECT TOP 1 k.Name & ' (' & k.Notiz & ')' AS Anzeige, IIf(k.Aktiv, 'aktiv', 'inaktiv') AS Status, SUM(a.Betrag) AS Summe " +
                    "FROM T_Kunde AS k INNER JOIN T_Auftrag AS a ON k.ID = a.KundeId " +
                    "WHERE k.Seit >= #1/1/2024# GROUP BY k.Name, k.Notiz, k.Aktiv ORDER BY k.Name"), db.AusStatus);
                // Trace: only the customer dated in 2024 passes the date filter, and it joins to
                // both orders, so SUM gives 10.5 + 4 = 14.5. GROUP BY yields one row, so the
                // second Read returns false.
                Assert.True(db.Reader.Read());
                // Notiz is still Null at this point; the & operator treats it as empty, which
                // leaves an empty pair of parentheses.
                Assert.Equal("Meier ()", db.Reader["Anzeige"]);
                Assert.Equal("aktiv", db.Reader["Status"]);
                Assert.Equal(14.5, db.Reader.GetDouble(2));
                Assert.False(db.Reader.Read());
                // The reader is closed before the next statement runs on the same DB.
                db.Reader.Close();

                // The WHERE clause spells the name in capitals with a capital umlaut. It can only
                // hit if the comparison ignores case for umlauts too, and DatensaetzeBetroffen
                // confirms exactly one row.
                Assert.True(db.SQLAktion("UPDATE T_Kunde SET Aktiv = True, Notiz = 'neu' WHERE Name = 'MÜLLER'"), db.AusStatus);
                Assert.Equal(1, db.DatensaetzeBetroffen);
                // DELETE * is Jet syntax; only the order with amount 4 is below 5, so one row is
                // affected.
                Assert.True(db.SQLAktion("DELETE * FROM T_Auftrag WHERE Betrag < 5"), db.AusStatus);
                Assert.Equal(1, db.DatensaetzeBetroffen);

                // Jet stores True as -1. After the update both customers are active and both dates
                // lie in the past, so the count is 2.
                Assert.True(db.SQLAbfrage("SELECT COUNT(*) FROM T_Kunde WHERE Aktiv = -1 AND Seit < Now()"));
                Assert.True(db.Reader.Read());
                Assert.Equal(2, db.Reader[0]);
                db.Reader.Close();
            }
        }

        [Fact]
        public void UmlautFindetAndereSchreibweiseAuchImIndexEinesAnderenSQLiteProgramms()
        {
            using (DB db = Verbinden())
            {
                // The text primary key gives the table a key index, which the rows written next
                // fill.
                Assert.True(db.SQLAktion("CREATE TABLE T_Tabellen (Id TEXT(255) PRIMARY KEY, Titel TEXT(255))"), db.AusStatus);
                // Zeilen, wie sie sqlite3 in die Datei schreibt: der Index des Schlüssels nach SQLites eigenem NOCASE sortiert
                using (var fremd = new System.Data.SQLite.SQLiteConnection("Data Source=" + Path.Combine(m_Ordner, "Test.mdb")))
                using (var befehl = fremd.CreateCommand())
                {
                    // A second connection opens the same file path through System.Data.SQLite and
                    // writes rows past DB.
                    fremd.Open();
                    // Of the keys, the one with "Ue" and the one with lower-case "ü" differ only
                    // in that spelling. A SQLite NOCASE index folds only ASCII letters, so the "ü"
                    // key sorts after "Zahl" there.
                    befehl.CommandText = "INSERT INTO T_Tabellen VALUES ('MoRE > Uebersetzungen', 'ue'), ('MoRE > Zahl', 'z'), ('MoRE > übersetzungen', 'ü'), ('Orte', 'o')";
                    befehl.ExecuteNonQuery();
                }

                // Searched with a capital "Ü": exactly the row whose title is "ü" must match, and
                // the "Ue" spelling must not.
                Assert.True(db.SQLAbfrage("SELECT Titel FROM T_Tabellen WHERE Id = 'MoRE > Übersetzungen'"), db.AusStatus);
                Assert.True(db.Reader.Read());
                Assert.Equal("ü", db.Reader[0]);
                Assert.False(db.Reader.Read());
                db.Reader.Close();
            }
        }

        [Fact]
        public void TransaktionAbbrechenNimmtAenderungenZurueck()
        {
            using (DB db = Verbinden())
            {
                Assert.True(db.TransaktionBeginnen());
                Assert.True(db.SQLAktion("DELETE FROM T_Auftrag"));
                // Both orders are deleted inside the transaction. The count read after
                // TransaktionAbbrechen is 2 again, which proves the rollback.
                Assert.Equal(2, db.DatensaetzeBetroffen);
                Assert.True(db.TransaktionAbbrechen());

                Assert.True(db.SQLAbfrage("SELECT COUNT(*) FROM T_Auftrag"));
                Assert.True(db.Reader.Read());
                Assert.Equal(2, db.Reader[0]);
                db.Reader.Close();
            }
        }

        [Fact]
        public void KennwortImVerbindungsfehlerGanzMaskiert()
        {
            Assert.True(OleDbDienste.GibJetOleDbProvider(out string provider));
            var db = new DB { FehlerMeldungAusgeben = false };
            // No Verbinden here: the data source points into a missing subfolder, so the
            // connection attempt fails and no tables are needed.
            Assert.False(db.Verbinden(string.Format("{0};Data Source={1};Jet OLEDB:Database Password=ge!heim;Persist Security Info=False",
                provider, Path.Combine(m_Ordner, "fehlt", "Test.mdb"))));
            // The status repeats the connection string with the whole password replaced by ***.
            // The special character inside the password must not cut the masking short, which the
            // next assertion checks by looking for its tail.
            Assert.Contains("Jet OLEDB:Database Password=***;Persist Security Info=False", db.AusStatus);
            Assert.DoesNotContain("heim", db.AusStatus);
        }

        [Fact]
        public void DezimalfeldOhneNachkommaNurBisNeunStellenAlsInt32()
        {
            using (DB db = Verbinden())
            {
                // Trace: precision 12 with scale 0 stays Decimal, while precision 4 with scale 0
                // comes back as Int32.
                Assert.True(db.SQLAktion("CREATE TABLE T_Zaehler (Stand DECIMAL(12,0), Stelle DECIMAL(4,0))"), db.AusStatus);
                Assert.Equal(new[] { "Decimal", "Int32" }, db.Felder("T_Zaehler").Select(f => f.Typ).ToArray());
            }
        }

        [Fact]
        public void FalscherTabellennameWieJetGemeldet()
        {
            using (DB db = Verbinden())
            {
                // DiensteAllgemein.FormParaLesen erkennt die fehlende Tabelle an diesem OLE-DB-Fehlercode
                Assert.False(db.SQLAbfrage("SELECT ParaWert FROM T_Form_Einstellungen"));
                Assert.Equal(-2147217865, db.OleDbExceptionFehlerCode);
                // Besides the error code, the missing table's name must appear in the status text.
                Assert.Contains("T_Form_Einstellungen", db.AusStatus);

                // DROP einer fehlenden Tabelle: nur mit FehlerArten.TabelleNichtVorhanden übergangen
                Assert.True(db.SQLAktion("DROP TABLE T_Fehlt", FehlerArten.TabelleNichtVorhanden));
                Assert.False(db.SQLAktion("DROP TABLE T_Fehlt", FehlerArten.TabelleVorhanden));
                // T_Kunde already exists from Verbinden, so CREATE fails with exactly the error
                // that is allowed. Adding the existing Name column is accepted the same way with
                // SpalteBereitsVorhanden.
                Assert.True(db.SQLAktion("CREATE TABLE T_Kunde (ID LONG)", FehlerArten.TabelleVorhanden));
                Assert.True(db.SQLAktion("ALTER TABLE T_Kunde ADD COLUMN Name TEXT(20)", FehlerArten.SpalteBereitsVorhanden));
            }
        }
    }
}
