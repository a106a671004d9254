/*
 * Builds a task database for the data exchange as an .mdb, with a source and a target SQLite file,
 * then runs syneVo.DatenAustausch for theme 7 and inspects the target. Anlegen stores three theme
 * 7 tasks in sequence: preparation creates table ziel, import copies orte into ziel, and follow-up
 * runs the SQL the test passes in. A theme 8 task that drops protokoll sits beside them. With a
 * valid follow-up both names end up uppercased. With a failing follow-up the table ziel does not
 * exist at all, so even the preparation's CREATE TABLE was undone.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using Xunit;

namespace Tests.Start
{
    /// <summary>
    /// Sonderfunktion "Allgemein: Datenaustausch starten": Aufgaben eines Themas aus der Datenaustausch-Parameter-DB
    /// (Vorbereitung, Import, Nachbereitung) laufen in einer Transaktion; ein Fehler rollt alles zurück.
    /// </summary>
    public class DatenAustauschTests : IDisposable
    {
        /// <summary>
        /// A GUID per test instance keeps the files of the two tests apart.
        /// </summary>
        private readonly string _ordner = Path.Combine(Path.GetTempPath(), "syneVoDA_" + Guid.NewGuid().ToString("N"));

        public DatenAustauschTests()
        {
            Directory.CreateDirectory(_ordner);
        }

        public void Dispose()
        {
            // Pooled connections would keep the SQLite files open, so the pools are cleared before
            // the folder is deleted.
            SQLiteConnection.ClearAllPools();
            try { Directory.Delete(_ordner, true); } catch (IOException) { }
        }

        /// <summary>
        /// Opens a fresh connection per call and runs the whole text as one command. Statements
        /// separated by semicolons all run, and the file is created if it is missing.
        /// </summary>
        private static void Ausfuehren(string datei, string sql)
        {
            using (var v = new SQLiteConnection("Data Source=" + datei))
            {
                v.Open();
                using (var c = v.CreateCommand()) { c.CommandText = sql; c.ExecuteNonQuery(); }
            }
        }

        /// <summary>
        /// Returns null when table ziel does not exist and the names in id order otherwise. The
        /// null case tells a rolled-back CREATE TABLE apart from an empty table.
        /// </summary>
        private static List<string> Namen(string datei)
        {
            var namen = new List<string>();
            using (var v = new SQLiteConnection("Data Source=" + datei))
            {
                v.Open();
                using (var c = v.CreateCommand())
                {
                    c.CommandText = "SELECT name FROM sqlite_master WHERE type = 'table' AND name = 'ziel'";
                    // ExecuteScalar gives null when sqlite_master has no matching row.
                    if (c.ExecuteScalar() == null) return null;
                    c.CommandText = "SELECT name FROM ziel ORDER BY id";
                    using (var r = c.ExecuteReader()) while (r.Read()) namen.Add(r.GetString(0));
                }
            }
            return namen;
        }

        /// <summary>Aufgaben-DB (.mdb über den Access-Ersatz), Quelle und Ziel als SQLite-Dateien.</summary>
        private string Anlegen(string nachbereitung, out string ziel)
        {
            string quelle = Path.Combine(_ordner, "quelle.db3");
            ziel = Path.Combine(_ordner, "ziel.db3");
            // The source holds id 1 Aachen and id 2 Bonn, and that id order is what Namen later
            // reports.
            Ausfuehren(quelle, "CREATE TABLE orte (id INTEGER, name TEXT); INSERT INTO orte VALUES (1, 'Aachen'), (2, 'Bonn');");
            // The target starts with only protokoll, so ziel exists afterwards only if the
            // preparation task took effect and was kept.
            Ausfuehren(ziel, "CREATE TABLE protokoll (x TEXT);");

            string aufgaben = Path.Combine(_ordner, "datenaustausch.mdb");
            // These connection strings are placed as literals into the task rows below.
            string z = "Data Source=" + ziel, q = "Data Source=" + quelle;
            // All tasks are active, must not throw and give detailed error messages.
            // LaufendeNummer 1 to 3 fixes the order of preparation, import and follow-up within
            // theme 7. The theme 8 task lies outside the theme these tests run.
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(aufgaben,
                "CREATE TABLE T_Datenaustausch_Aufgaben (Id COUNTER PRIMARY KEY, ThemaId LONG, LaufendeNummer LONG, Art TEXT(50), DbProvider TEXT(255), " +
                "VerbindungsString TEXT(255), AbfrageOderZiel MEMO, QuellDbProvider TEXT(255), QuellVerbindungsString TEXT(255), QuellAbfrage MEMO, " +
                "DarfFehlerWerfen BIT, AusfuehrlicheFehlermeldungAusgeben BIT, aktiv BIT);\n" +
                $"INSERT INTO T_Datenaustausch_Aufgaben (ThemaId, LaufendeNummer, Art, DbProvider, VerbindungsString, AbfrageOderZiel, DarfFehlerWerfen, AusfuehrlicheFehlermeldungAusgeben, aktiv) VALUES (7, 1, 'Vorbereitung', 'System.Data.SQLite', '{z}', 'CREATE TABLE ziel (id INTEGER, name TEXT)', 0, 1, 1);\n" +
                $"INSERT INTO T_Datenaustausch_Aufgaben (ThemaId, LaufendeNummer, Art, DbProvider, VerbindungsString, AbfrageOderZiel, QuellDbProvider, QuellVerbindungsString, QuellAbfrage, DarfFehlerWerfen, AusfuehrlicheFehlermeldungAusgeben, aktiv) VALUES (7, 2, 'Import', 'System.Data.SQLite', '{z}', 'ziel', 'System.Data.SQLite', '{q}', 'SELECT id, name FROM orte', 0, 1, 1);\n" +
                $"INSERT INTO T_Datenaustausch_Aufgaben (ThemaId, LaufendeNummer, Art, DbProvider, VerbindungsString, AbfrageOderZiel, DarfFehlerWerfen, AusfuehrlicheFehlermeldungAusgeben, aktiv) VALUES (7, 3, 'Nachbereitung', 'System.Data.SQLite', '{z}', '{nachbereitung}', 0, 1, 1);\n" +
                $"INSERT INTO T_Datenaustausch_Aufgaben (ThemaId, LaufendeNummer, Art, DbProvider, VerbindungsString, AbfrageOderZiel, DarfFehlerWerfen, AusfuehrlicheFehlermeldungAusgeben, aktiv) VALUES (8, 1, 'Vorbereitung', 'System.Data.SQLite', '{z}', 'DROP TABLE protokoll', 0, 1, 1);\n");
            // The returned ACE OLE DB connection string is what DatenAustausch receives to read
            // its tasks.
            return "Provider=Microsoft.ACE.OLEDB.12.0;Persist Security Info=False;Data Source=" + aufgaben;
        }

        [Fact]
        public void AufgabenDesThemasLaufenInReihenfolgeUndWerdenAbgeschlossen()
        {
            // The follow-up uppercases every name, so the result also shows that the import ran
            // before it.
            string jet = Anlegen("UPDATE ziel SET name = upper(name)", out string ziel);

            bool ok;
            // The exchange is disposed before the target file is read.
            using (var austausch = new syneVo.DatenAustausch(7, jet, false))
                ok = austausch.BearbeiteDatenaustausch();

            Assert.True(ok);
            // Aachen (id 1) and Bonn (id 2) were imported and then uppercased by the follow-up.
            Assert.Equal(new[] { "AACHEN", "BONN" }, Namen(ziel));
        }

        [Fact]
        public void FehlerInDerNachbereitungRolltAllesZurueck()
        {
            // The follow-up names a table that does not exist, so the last task fails after the
            // first two have succeeded.
            string jet = Anlegen("UPDATE gibtsnicht SET x = 1", out string ziel);

            bool ok;
            using (var austausch = new syneVo.DatenAustausch(7, jet, false))
                ok = austausch.BearbeiteDatenaustausch();

            Assert.False(ok);
            // A null result means table ziel is missing, so the preparation and import were rolled
            // back along with the follow-up.
            Assert.Null(Namen(ziel));
        }
    }
}
