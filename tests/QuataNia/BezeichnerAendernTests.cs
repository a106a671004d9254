/*
 * Tests two special functions that rewrite identifier paths in the document database: replacing a
 * value inside the paths, and renaming the table's identifier. Anlegen builds a SQLite places
 * table and an Access document database with three documents whose paths begin with [Ort: Aachen]
 * or [Ort: Bonn]. It also builds a parameter database that points the document settings at that
 * database and describes the Orte table with identifier Ort. Eingeben queues the dialog input
 * before each call. The first test chains both functions on one window, so the rename sees paths
 * already changed by the value replacement.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "Bezeichner: Wert ersetzen" und "Bezeichner: Ändern" über den Verteiler der Sonderfunktionen: ein Bezeichnerwert
    /// bzw. der Bezeichner der Tabelle wird in den Bezeichnerpfaden der Dokumentenverwaltung ersetzt (der Bezeichner auch
    /// in T_Sachdaten_Tabellen); ist der neue Wert gleich dem alten, bleibt alles, wie es ist.
    /// </summary>
    public class BezeichnerAendernTests : QuataNiaTest
    {
        /// <summary>
        /// Set by Anlegen. Bezeichnerpfade reads _dokuVwg, and the check on T_Sachdaten_Tabellen
        /// reads _parameter.
        /// </summary>
        private string _parameter, _dokuVwg;

        private syneVo.FormHaupt Anlegen()
        {
            _parameter = Path.Combine(Ordner, "Parameter", "syneVo.mdb");
            _dokuVwg = Path.Combine(Ordner, "DokuVwg.mdb");
            string orte = Path.Combine(Ordner, "orte.db3");
            // Aachen and Bonn match the values used in the document paths below.
            Sql(orte, "CREATE TABLE orte (id INTEGER PRIMARY KEY, name TEXT); INSERT INTO orte VALUES (1, 'Aachen'), (2, 'Bonn');");
            // plan.pdf belongs to table Strassen but its path starts with [Ort: Aachen], so it
            // shows that replacements reach segments inside longer paths.
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(_dokuVwg,
                "CREATE TABLE T_Dokumente (DokuId COUNTER PRIMARY KEY, Ordner TEXT(255), Bezeichnung TEXT(255), DateiName TEXT(255), ErstelltAm DATETIME, ErfasstAm DATETIME, " +
                "ErfasstVon TEXT(255), Bemerkung MEMO, DateiPfadOri MEMO, UDVTabId TEXT(255), UDVBezeichnerPfad MEMO, Aufnahmedatum DATETIME);\n" +
                "INSERT INTO T_Dokumente (DateiName, UDVTabId, UDVBezeichnerPfad) VALUES ('karte.pdf', 'Orte', '[Ort: Aachen]');\n" +
                "INSERT INTO T_Dokumente (DateiName, UDVTabId, UDVBezeichnerPfad) VALUES ('plan.pdf', 'Strassen', '[Ort: Aachen] > [Straße: Ring]');\n" +
                "INSERT INTO T_Dokumente (DateiName, UDVTabId, UDVBezeichnerPfad) VALUES ('foto.jpg', 'Orte', '[Ort: Bonn]');\n");
            ParameterDatenbank(
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > MdbPfad', '" + _dokuVwg + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > OrdnerDokumente', '" + Ordner + "');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('OrteQuelle', 'SQLite', '" + orte + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Orte', 'Orte', 'Ort', 'OrteQuelle', 'orte', 'SELECT id, name FROM orte', 'id', 'name', FALSE, '');\n" +
                Feld("Orte", "id", "Int64", 1) + Feld("Orte", "name", "String", 2) + Struktur("Orte"));
            // Opened on Orte without write mode and without selecting a row.
            return Hauptfenster(_parameter, "Orte");
        }

        /// <summary>
        /// Füllt den Dialog (Textfelder von oben nach unten) und drückt OK.
        /// </summary>
        private void Eingeben(params string[] werte)
        {
            DialogBedienen = f =>
            {
                // Sorting by Top maps the arguments to the text boxes from top to bottom. Boxes
                // beyond the given values keep their text, and more values than boxes would throw.
                var felder = f.Controls.OfType<TextBox>().OrderBy(t => t.Top).ToList();
                for (int i = 0; i < werte.Length; i++)
                    felder[i].Text = werte[i];
                // Exactly one OK button is expected; otherwise Single throws inside the callback.
                f.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
            };
        }

        [Fact]
        public void WertUndBezeichnerWerdenInDenDokumentpfadenErsetzt()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                // Old value Aachen, new value Aix: both Aachen paths change, including the nested
                // one, while Bonn stays.
                Eingeben("Aachen", "Aix");
                Assert.True(Sonderfunktion(form, "Bezeichner: Wert ersetzen"));
                Assert.True(DialogBedienen == null, string.Join(" | ", Meldungen));
                Assert.Equal(new[] { "[Ort: Aix]", "[Ort: Aix] > [Straße: Ring]", "[Ort: Bonn]" }, Bezeichnerpfade(_dokuVwg));

                // Only one box is filled, with the new identifier Stadt. Every [Ort: segment
                // becomes [Stadt:, and [Straße: is untouched.
                Eingeben("Stadt");
                Assert.True(Sonderfunktion(form, "Bezeichner: Ändern"));
                Assert.True(DialogBedienen == null, string.Join(" | ", Meldungen));

                Assert.Empty(Meldungen);
                Assert.Equal(new[] { "[Stadt: Aix]", "[Stadt: Aix] > [Straße: Ring]", "[Stadt: Bonn]" }, Bezeichnerpfade(_dokuVwg));
                // The rename is also written to the table definition in the parameter database.
                Assert.Equal("Stadt", AccessZeilen(_parameter, "SELECT Bezeichner FROM T_Sachdaten_Tabellen WHERE Id = 'Orte'").Single()[0]);
                form.Close();
            }
        }

        [Fact]
        public void GleicherWertAendertNichts()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                // Identical old and new value: paths stay as they were and no message is raised.
                Eingeben("Aachen", "Aachen");
                Assert.True(Sonderfunktion(form, "Bezeichner: Wert ersetzen"));

                Assert.True(DialogBedienen == null, string.Join(" | ", Meldungen));
                Assert.Empty(Meldungen);
                Assert.Equal(new[] { "[Ort: Aachen]", "[Ort: Aachen] > [Straße: Ring]", "[Ort: Bonn]" }, Bezeichnerpfade(_dokuVwg));
                form.Close();
            }
        }
    }
}
