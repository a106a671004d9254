/*
 * Each test builds a fresh parameter database with two table definitions: "Tabellen" lists
 * T_Sachdaten_Tabellen of that same file, and "Orte" reads an empty SQLite table. It then opens
 * the main window on "Tabellen" in write mode with the "Orte" row selected and runs the copy
 * function through Sonderfunktion. The base class's window catcher writes every message box text
 * into Meldungen, so each test clears that list before the step it checks. Kopieren fills in and
 * confirms the copy window, and Definition reads the result back from the Access file.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "UDV: Tabellendefinition kopieren" über den Verteiler der Sonderfunktionen auf der Liste der UDV-Tabellen (in die
    /// eigene Parameter-Datenbank, die Rückfrage nach einer externen wird verneint): im Fenster "Tabelle kopieren" entsteht
    /// unter der neuen Id eine Kopie der Tabellendefinition mit ihren Feldern, die Ersetzung gilt für ihre Texte; eine
    /// schon vorhandene Id wird gemeldet und nichts kopiert.
    /// </summary>
    public class TabellendefinitionKopierenTests : QuataNiaTest
    {
        /// <summary>
        /// Set by Anlegen and read by Definition and the row count, so Anlegen has to run first in
        /// every test.
        /// </summary>
        private string _parameter;

        private syneVo.FormHaupt Anlegen()
        {
            // The path is needed before ParameterDatenbank runs, because the 'Para' data source in
            // its script points at this very file.
            _parameter = Path.Combine(Ordner, "Parameter", "syneVo.mdb");
            string orte = Path.Combine(Ordner, "orte.db3");
            Sql(orte, "CREATE TABLE orte (id INTEGER PRIMARY KEY, name TEXT);");
            // The alias "Ortsname" is the only text of "Orte" that Definition reads and that
            // contains "Orts", which makes it the target of the replacement tests.
            ParameterDatenbank(
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('OrteQuelle', 'SQLite', '" + orte + "');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Para', 'Access', '" + _parameter + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Tabellen', 'Tabellen', 'Tabelle', 'Para', 'T_Sachdaten_Tabellen', 'SELECT Id, Titel FROM T_Sachdaten_Tabellen', 'Id', 'Id', FALSE, '');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Orte', 'Orte', 'Ort', 'OrteQuelle', 'orte', 'SELECT id, name FROM orte', 'id', 'name', FALSE, '');\n" +
                Feld("Tabellen", "Id", "String", 1) + Feld("Tabellen", "Titel", "String", 2) +
                Feld("Orte", "id", "Int64", 1) + Feld("Orte", "name", "String", 2, "Ortsname") + Struktur("Tabellen"));
            var form = Hauptfenster(_parameter, "Tabellen");
            Schreibmodus(form);
            // The copy function works on this selected row, which is why the copies in the tests
            // carry the fields of "Orte".
            Waehle(form, "Id", "Orte");
            return form;
        }

        private static IEnumerable<Control> Alle(Control c)
        {
            // Depth-first, each control followed by all its nested controls, so text boxes inside
            // panels or group boxes are found too.
            return c.Controls.Cast<Control>().SelectMany(k => new[] { k }.Concat(Alle(k)));
        }

        /// <summary>
        /// Im (nicht modalen) Fenster neue Id und Ersetzung eintragen und OK drücken.
        /// </summary>
        private static void Kopieren(string id, string von, string mit)
        {
            Form fenster = Application.OpenForms.Cast<Form>().Single(f => f.Name == "FormTabelleKopieren");
            // Mapping each box's origin to the screen and back gives its height within the window,
            // whatever container holds it; from top to bottom the boxes are the new Id, the search
            // text and the replacement.
            var felder = Alle(fenster).OfType<TextBox>().OrderBy(t => fenster.PointToClient(t.PointToScreen(System.Drawing.Point.Empty)).Y).ToList();
            felder[0].Text = id;
            felder[1].Text = von;
            felder[2].Text = mit;
            // PerformClick runs the OK handler at once, so the assertions below already see its
            // messages and rows.
            Alle(fenster).OfType<Button>().Single(b => b.Text == "OK").PerformClick();
        }

        private string[] Definition(string id)
        {
            // One row per field, ordered by FeldIndex, and an Id without fields gives an empty
            // array; a row reads like "Orte|SELECT id, name FROM orte|name|Ortsname".
            return AccessZeilen(_parameter, "SELECT t.Titel, t.SQL, f.FeldName, f.FeldAlias FROM T_Sachdaten_Tabellen t, T_Sachdaten_Felder f WHERE f.TabellenId = t.Id AND t.Id = '" + id + "' ORDER BY f.FeldIndex")
                .Select(z => string.Join("|", z)).ToArray();
        }

        [Fact]
        public void KopieEntstehtUnterNeuerId()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                Assert.True(Sonderfunktion(form, "UDV: Tabellendefinition kopieren"));
                Assert.Equal(new[] { "Soll die Tabelle in eine externe Datenbank kopiert werden" }, Meldungen);
                Meldungen.Clear();
                Kopieren("Orte2", "Orts", "Stadt");

                Assert.True(Meldungen.Count == 0, string.Join(" | ", Meldungen));
                // Replacing "Orts" with "Stadt" turns "Ortsname" into "Stadtname", while the title
                // "Orte" and the SQL contain no "Orts" and stay as they are; the next line checks
                // that the source definition is unchanged.
                Assert.Equal(new[] { "Orte|SELECT id, name FROM orte|id|id", "Orte|SELECT id, name FROM orte|name|Stadtname" }, Definition("Orte2"));
                Assert.Equal(new[] { "Orte|SELECT id, name FROM orte|id|id", "Orte|SELECT id, name FROM orte|name|Ortsname" }, Definition("Orte"));
                form.Close();
            }
        }

        [Fact]
        public void ErsetzungMitPunktGiltNurFuerDenGetipptenText()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                Assert.True(Sonderfunktion(form, "UDV: Tabellendefinition kopieren"));
                Meldungen.Clear();
                // "Orts." kommt in keinem Text vor: der Punkt steht für sich, nicht für ein beliebiges Zeichen
                Kopieren("Orte2", "Orts.", "Stadt");

                Assert.True(Meldungen.Count == 0, string.Join(" | ", Meldungen));
                // If "Orts." were read as a pattern, it would match "Ortsn" and turn "Ortsname"
                // into "Stadtame"; instead the copy still appears under Orte2, unchanged.
                Assert.Equal(new[] { "Orte|SELECT id, name FROM orte|id|id", "Orte|SELECT id, name FROM orte|name|Ortsname" }, Definition("Orte2"));
                form.Close();
            }
        }

        [Fact]
        public void VorhandeneIdWirdGemeldet()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                Assert.True(Sonderfunktion(form, "UDV: Tabellendefinition kopieren"));
                Meldungen.Clear();
                Kopieren("Tabellen", "", "");

                Assert.Equal(new[] { "Die gewählte Id existiert schon! Wählen Sie eine andere!" }, Meldungen);
                // The two rows set up by Anlegen show that nothing was inserted.
                Assert.Equal(2, AccessZeilen(_parameter, "SELECT Id FROM T_Sachdaten_Tabellen").Count);
                // The copy window stays open after the refusal, so it is closed here before the
                // main window.
                Application.OpenForms.Cast<Form>().Single(f => f.Name == "FormTabelleKopieren").Close();
                form.Close();
            }
        }
    }
}
