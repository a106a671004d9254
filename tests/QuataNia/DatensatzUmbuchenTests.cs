/*
 * Exercises "Datensatz umbuchen" on a main window over a street table whose mother table is
 * places. In write mode a chooser dialog picks Bonn and the street moves there; in read mode
 * nothing changes. Anlegen sets up three stores that must agree: the SQLite data with places and
 * streets, a .mdb document store whose T_Dokumente rows carry identifier paths, and the parameter
 * database that links them and describes both tables. After the special function runs, the tests
 * read both data stores back to see whether ort_id and the path prefixes changed.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "Datensatz umbuchen" über den Verteiler der Sonderfunktionen: die gewählte Straße kommt unter einen anderen Ort,
    /// die Bezeichnerpfade ihrer Dokumente (und der darunter) folgen; im Lesemodus wird nichts umgebucht.
    /// </summary>
    public class DatensatzUmbuchenTests : QuataNiaTest
    {
        /// <summary>
        /// These paths are set by Anlegen and read again by the tests after the special function
        /// has run.
        /// </summary>
        private string _daten;
        private string _dokuVwg;

        /// <summary>
        /// Orte Aachen und Bonn, Straße "Ring" in Aachen (Bezeichnerpfad aus der Abfrage der Straßen); zwei Dokumente
        /// unter dem Pfad der Straße bzw. darunter, eines unter Aachen. Hauptfenster auf den Straßen, die Straße gewählt.
        /// </summary>
        private syneVo.FormHaupt Anlegen()
        {
            _daten = Path.Combine(Ordner, "orte.db3");
            // Street 10, "Ring", starts under place 1 (Aachen); place 2 (Bonn) is the target of
            // the move.
            Sql(_daten, "CREATE TABLE orte (id INTEGER PRIMARY KEY, name TEXT); INSERT INTO orte VALUES (1, 'Aachen'), (2, 'Bonn'); " +
                        "CREATE TABLE strassen (id INTEGER PRIMARY KEY, ort_id INTEGER, name TEXT); INSERT INTO strassen VALUES (10, 1, 'Ring');");
            _dokuVwg = Path.Combine(Ordner, "Parameter", "DokuVwg.mdb");
            // Three documents: one at the street's own path, one below it, and one at Aachen only.
            // Because the third must keep its path, the test shows that only paths beginning with
            // the street's path are rewritten.
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(_dokuVwg,
                "CREATE TABLE T_Dokumente (DokuId COUNTER PRIMARY KEY, Bezeichnung TEXT(255), DateiName TEXT(255), UDVTabId TEXT(255), UDVBezeichnerPfad MEMO);\n" +
                "INSERT INTO T_Dokumente (Bezeichnung, DateiName, UDVTabId, UDVBezeichnerPfad) VALUES ('Plan', 'plan.pdf', 'Strassen', '[Ort: Aachen] > [Straße: Ring]');\n" +
                "INSERT INTO T_Dokumente (Bezeichnung, DateiName, UDVTabId, UDVBezeichnerPfad) VALUES ('Foto', 'foto.jpg', 'Hausnummern', '[Ort: Aachen] > [Straße: Ring] > [Haus: 1]');\n" +
                "INSERT INTO T_Dokumente (Bezeichnung, DateiName, UDVTabId, UDVBezeichnerPfad) VALUES ('Karte', 'karte.pdf', 'Orte', '[Ort: Aachen]');\n");
            string ordner = Path.Combine(Ordner, "Dokumente");
            Directory.CreateDirectory(ordner);
            // The Strassen entry computes its identifier path in SQL; the quotes are doubled
            // because the query sits inside a literal. It names Orte as mother through ort_id, the
            // field the move rewrites. For Ring the query yields "[Ort: Aachen] > [Straße: Ring]",
            // which equals the first document's path.
            string parameter = ParameterDatenbank(
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > MdbPfad', '" + _dokuVwg + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > OrdnerDokumente', '" + ordner + "');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('OrteQuelle', 'SQLite', '" + _daten + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Orte', 'Orte', 'Ort', 'OrteQuelle', 'orte', 'SELECT id, name FROM orte', 'id', 'name', FALSE, '');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, BezeichnerPfadFeld, NurLesen, MutterId, MutterIdFeld) " +
                "VALUES ('Strassen', 'Straßen', 'Straße', 'OrteQuelle', 'strassen', " +
                "'SELECT s.id, s.ort_id, s.name, ''[Ort: '' || o.name || ''] > [Straße: '' || s.name || '']'' AS pfad FROM strassen s JOIN orte o ON o.id = s.ort_id', " +
                "'id', 'name', 'pfad', FALSE, 'Orte', 'ort_id');\n" +
                Feld("Orte", "id", "Int64", 1) + Feld("Orte", "name", "String", 2) +
                Feld("Strassen", "id", "Int64", 1) + Feld("Strassen", "ort_id", "Int64", 2) + Feld("Strassen", "name", "String", 3) + Feld("Strassen", "pfad", "String", 4) +
                Struktur("Strassen"));
            var form = Hauptfenster(parameter, "Strassen");
            // Selects the row whose name column is Ring, so the special function acts on street
            // 10.
            Waehle(form, "name", "Ring");
            return form;
        }

        [Fact]
        public void StrasseKommtMitIhrenDokumentenNachBonn()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                // Needed because the move is refused in read mode, as the second test shows.
                Schreibmodus(form);
                // im Auswahlfenster Bonn wählen
                DialogBedienen = f =>
                {
                    // Single throws, and so fails the test, unless the chooser holds exactly one
                    // list; the same applies to its one button below.
                    var liste = f.Controls.OfType<ListBox>().Single();
                    // Picks the first entry whose text contains "Bonn", so the exact label format
                    // of the entries does not matter.
                    liste.SelectedIndex = liste.Items.Cast<object>().ToList().FindIndex(e => e.ToString().Contains("Bonn"));
                    f.Controls.OfType<Button>().Single().PerformClick();
                };

                Assert.True(Sonderfunktion(form, "Datensatz umbuchen"));

                // A null handler means the chooser dialog appeared and was handled. On failure the
                // collected messages are joined into the assertion text to explain why.
                Assert.True(DialogBedienen == null, string.Join(" | ", Meldungen));
                Assert.Empty(Meldungen);
                // ort_id 2 is Bonn.
                Assert.Equal("2", Zeilen(_daten, "SELECT ort_id FROM strassen WHERE id = 10").Single()[0]);
                // Both documents at or below the street now start with Bonn, while the Aachen-only
                // document keeps its path; the expected order is the insert order.
                Assert.Equal(new[] { "[Ort: Bonn] > [Straße: Ring]", "[Ort: Bonn] > [Straße: Ring] > [Haus: 1]", "[Ort: Aachen]" }, Bezeichnerpfade(_dokuVwg));
                form.Close();
            }
        }

        [Fact]
        public void ImLesemodusWirdNichtsUmgebucht()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                // The call still reports true even though the function refused to act.
                Assert.True(Sonderfunktion(form, "Datensatz umbuchen"));

                Assert.Equal(new[] { "Funktion ist nur im Schreibmodus ausführbar!" }, Meldungen);
                // The street is still under place 1, and the first document keeps its Aachen path,
                // so neither store was touched.
                Assert.Equal("1", Zeilen(_daten, "SELECT ort_id FROM strassen WHERE id = 10").Single()[0]);
                Assert.Equal("[Ort: Aachen] > [Straße: Ring]", Bezeichnerpfade(_dokuVwg)[0]);
                form.Close();
            }
        }
    }
}
