/*
 * Anlegen seeds the parameter database with an archive node 03 and its child nodes. It registers
 * T_Tabellen_Struktur as the table "Baum", reading from the same file, and opens the main window
 * on it in write mode with node 03 selected. Each test then starts a special function, drives its
 * non-modal window through the controls, and checks the messages and the tree that Baum reads
 * back. The expected lists also hold the rows 01 and 01.01, which none of these INSERT statements
 * add.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "UDV: Code ändern" über den Verteiler der Sonderfunktionen auf dem Tabellenbaum (T_Tabellen_Struktur): im Fenster
    /// "UDV Strukturcode aendern" bekommt der gewählte Knoten samt Unterknoten den neuen Code; ein schon vorhandener Code
    /// wird gemeldet und nichts geändert. "UDV: Struktur anpassen" nummeriert die Knoten unter dem gewählten alphabetisch
    /// sortiert in Zehnerschritten neu.
    /// </summary>
    public class StrukturfunktionenTests : QuataNiaTest
    {
        /// <summary>
        /// Path of the parameter database. Anlegen sets it and Baum reads it, so Baum works only
        /// after Anlegen.
        /// </summary>
        private string _parameter;

        /// <summary>
        /// Each knoten entry is the raw content of a VALUES list, "'code', 'title', 'table'",
        /// spliced into the INSERT as it stands, so the caller supplies the quotes.
        /// </summary>
        private syneVo.FormHaupt Anlegen(params string[] knoten)
        {
            // Default children 03.01 and 03.04 leave a gap in the numbering, which the renumbering
            // test turns into steps of ten.
            if (knoten.Length == 0)
                knoten = new[] { "'03.01', 'Orte', 'Orte'", "'03.04', 'Brücken', 'Bruecken'" };
            // The data source "Para" points at this same file, so the functions change the very
            // rows that Baum reads.
            _parameter = Path.Combine(Ordner, "Parameter", "syneVo.mdb");
            ParameterDatenbank(
                "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('03', 'Archiv', '');\n" +
                string.Concat(knoten.Select(k => "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES (" + k + ");\n")) +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Para', 'Access', '" + _parameter + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Baum', 'Baum', 'Knoten', 'Para', 'T_Tabellen_Struktur', 'SELECT Struktur, Titel, Tabelle FROM T_Tabellen_Struktur', 'Struktur', 'Titel', FALSE, '');\n" +
                Feld("Baum", "Struktur", "String", 1) + Feld("Baum", "Titel", "String", 2) + Feld("Baum", "Tabelle", "String", 3) + Struktur("Baum"));
            // Write mode is switched on and node 03 is selected, so the functions work on Archiv
            // and its children.
            var form = Hauptfenster(_parameter, "Baum");
            Schreibmodus(form);
            Waehle(form, "Struktur", "03");
            return form;
        }

        /// <summary>
        /// Neuen Code in das (nicht modale) Fenster eintragen und OK drücken.
        /// </summary>
        private static void CodeEintragen(string code)
        {
            // Single throws if the window is not open, so this must follow the Sonderfunktion call
            // that opens it.
            Form fenster = Application.OpenForms.Cast<Form>().Single(f => f.Name == "FormUDVStrukturcodeAendern");
            // Read-only text boxes are skipped, and exactly one editable box must remain.
            fenster.Controls.OfType<TextBox>().Single(t => !t.ReadOnly).Text = code;
            fenster.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
        }

        private string[] Baum()
        {
            // Rows are sorted by Struktur as text, so "03" comes before "03.01". Each row becomes
            // "code|title", for example "03.04|Brücken".
            return AccessZeilen(_parameter, "SELECT Struktur, Titel FROM T_Tabellen_Struktur ORDER BY Struktur").Select(z => string.Join("|", z)).ToArray();
        }

        [Fact]
        public void KnotenUndUnterknotenBekommenDenNeuenCode()
        {
            // The new code replaces the prefix 03 in the node and in every child: 03, 03.01 and
            // 03.04 become 05, 05.01 and 05.04.
            using (syneVo.FormHaupt form = Anlegen())
            {
                Assert.True(Sonderfunktion(form, "UDV: Code ändern"));
                CodeEintragen("05");

                Assert.True(Meldungen.Count == 0, string.Join(" | ", Meldungen));
                // After a successful change the window is gone.
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f.Name == "FormUDVStrukturcodeAendern");
                Assert.Equal(new[] { "01|Verwaltung", "01.01|Baum", "05|Archiv", "05.01|Orte", "05.04|Brücken" }, Baum());
                form.Close();
            }
        }

        [Fact]
        public void VorhandenerCodeWirdGemeldet()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                Assert.True(Sonderfunktion(form, "UDV: Code ändern"));
                // Code 01 already belongs to Verwaltung, so the change is refused.
                CodeEintragen("01");

                Assert.Equal(new[] { "Dieser Strukturcode ist schon vorhanden!" }, Meldungen);
                Assert.Equal(new[] { "01|Verwaltung", "01.01|Baum", "03|Archiv", "03.01|Orte", "03.04|Brücken" }, Baum());
                // After the refusal the window is still open, so the test closes it itself.
                Application.OpenForms.Cast<Form>().Single(f => f.Name == "FormUDVStrukturcodeAendern").Close();
                form.Close();
            }
        }

        [Fact]
        public void UnterknotenWerdenSortiertNeuNummeriert()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                // With "Alphabetisch sortieren" ticked, Brücken sorts before Orte. Brücken (03.04)
                // becomes 03.10 and Orte (03.01) becomes 03.20.
                Assert.True(Sonderfunktion(form, "UDV: Struktur anpassen"));
                Form fenster = Application.OpenForms.Cast<Form>().Single(f => f.Name == "FormUDVStrukturAnpassen");
                fenster.Controls.OfType<CheckBox>().Single(c => c.Text == "Alphabetisch sortieren").Checked = true;
                fenster.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();

                Assert.True(Meldungen.Count == 0, string.Join(" | ", Meldungen));
                Assert.Equal(new[] { "01|Verwaltung", "01.01|Baum", "03|Archiv", "03.10|Brücken", "03.20|Orte" }, Baum());
                form.Close();
            }
        }

        [Fact]
        public void CodeMitMehrStufenGiltAuchFuerDieUnterknoten()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                Assert.True(Sonderfunktion(form, "UDV: Code ändern"));
                // A code with two levels replaces the single level 03 in full: 03.01 becomes
                // 05.1.01.
                CodeEintragen("05.1");

                Assert.True(Meldungen.Count == 0, string.Join(" | ", Meldungen));
                Assert.Equal(new[] { "01|Verwaltung", "01.01|Baum", "05.1|Archiv", "05.1.01|Orte", "05.1.04|Brücken" }, Baum());
                form.Close();
            }
        }

        [Fact]
        public void GetauschteKnotenBehaltenIhreUnterknoten()
        {
            // The sort swaps the two children, and each grandchild follows its parent: Pfeiler
            // moves from 03.20.10 to 03.10.10 and Kreis from 03.10.10 to 03.20.10.
            using (syneVo.FormHaupt form = Anlegen("'03.10', 'Orte', 'Orte'", "'03.10.10', 'Kreis', ''", "'03.20', 'Brücken', 'Bruecken'", "'03.20.10', 'Pfeiler', ''"))
            {
                Assert.True(Sonderfunktion(form, "UDV: Struktur anpassen"));
                Form fenster = Application.OpenForms.Cast<Form>().Single(f => f.Name == "FormUDVStrukturAnpassen");
                fenster.Controls.OfType<CheckBox>().Single(c => c.Text == "Alphabetisch sortieren").Checked = true;
                fenster.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();

                Assert.True(Meldungen.Count == 0, string.Join(" | ", Meldungen));
                Assert.Equal(new[] { "01|Verwaltung", "01.01|Baum", "03|Archiv", "03.10|Brücken", "03.10.10|Pfeiler", "03.20|Orte", "03.20.10|Kreis" }, Baum());
                form.Close();
            }
        }
    }
}
