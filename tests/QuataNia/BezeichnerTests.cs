/*
 * Tests the descriptor-value replacement on a SQLite places table whose typ column holds Stadt
 * twice and Kleinstadt once. Anlegen registers the table either with typ as descriptor field named
 * Ortstyp, or with both descriptor columns NULL. Typen reads typ back, ordered by id. With a
 * descriptor, each exact Stadt becomes Großstadt and Kleinstadt stays, so only whole values are
 * matched. Without one, the function reports the missing field and writes nothing.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// Bezeichner-Funktionen über den Verteiler der Sonderfunktionen im Hauptfenster: "Deskriptor: Wert ersetzen"
    /// ersetzt einen Wert des Deskriptorfelds in allen Datensätzen; ohne Deskriptorfeld wird nichts geändert.
    /// </summary>
    public class BezeichnerTests : QuataNiaTest
    {
        /// <summary>
        /// Path of the SQLite file, set by Anlegen and read by Typen.
        /// </summary>
        private string _orte;

        /// <summary>
        /// Tabelle "Orte" in einer SQLite-Datei; mit Deskriptorfeld "typ" (Name "Ortstyp") oder ohne.
        /// </summary>
        private syneVo.FormHaupt Anlegen(bool mitDeskriptor)
        {
            _orte = System.IO.Path.Combine(Ordner, "orte.db3");
            Sql(_orte, "CREATE TABLE orte (id INTEGER PRIMARY KEY, name TEXT, typ TEXT); " +
                       "INSERT INTO orte VALUES (1, 'Aachen', 'Stadt'), (2, 'Bonn', 'Stadt'), (3, 'Celle', 'Kleinstadt');");
            // The last two inserted columns switch between typ/Ortstyp and NULL. This is the only
            // difference between the two setups.
            string parameter = ParameterDatenbank(
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('OrteQuelle', 'SQLite', '" + _orte + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId, DeskriptorFeld, DeskriptorName) " +
                "VALUES ('Orte', 'Orte', 'Ort', 'OrteQuelle', 'orte', 'SELECT id, name, typ FROM orte', 'id', 'name', FALSE, '', " + (mitDeskriptor ? "'typ', 'Ortstyp'" : "NULL, NULL") + ");\n" +
                Feld("Orte", "id", "Int64", 1) + Feld("Orte", "name", "String", 2) + Feld("Orte", "typ", "String", 3) + Struktur("Orte"));
            return Hauptfenster(parameter, "Orte");
        }

        private string[] Typen()
        {
            return Zeilen(_orte, "SELECT typ FROM orte ORDER BY id").Select(z => z[0]).ToArray();
        }

        [Fact]
        public void DeskriptorwertWirdInAllenDatensaetzenErsetzt()
        {
            using (syneVo.FormHaupt form = Anlegen(true))
            {
                // im Dialog: alter Wert "Stadt", neuer Wert "Großstadt"
                DialogBedienen = f =>
                {
                    // Boxes are taken from top to bottom: first the old value, then the new one.
                    var felder = f.Controls.OfType<TextBox>().OrderBy(t => t.Top).ToList();
                    felder[0].Text = "Stadt";
                    felder[1].Text = "Großstadt";
                    f.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                };
                Assert.True(Sonderfunktion(form, "Deskriptor: Wert ersetzen"));

                Assert.True(DialogBedienen == null, string.Join(" | ", Meldungen));
                Assert.Empty(Meldungen);
                // Rows 1 and 2 change; row 3 keeps Kleinstadt even though it contains Stadt.
                Assert.Equal(new[] { "Großstadt", "Großstadt", "Kleinstadt" }, Typen());
                form.Close();
            }
        }

        [Fact]
        public void OhneDeskriptorfeldWirdNichtsGeaendert()
        {
            using (syneVo.FormHaupt form = Anlegen(false))
            {
                // No dialog input is queued here, since the function is expected to stop at the
                // message.
                Assert.True(Sonderfunktion(form, "Deskriptor: Wert ersetzen"));

                Assert.Equal(new[] { "Für diese Tabelle ist kein Deskriptorfeld eingetragen!" }, Meldungen);
                Assert.Equal(new[] { "Stadt", "Stadt", "Kleinstadt" }, Typen());
                form.Close();
            }
        }
    }
}
