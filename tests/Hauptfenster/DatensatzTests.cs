/*
 * Checks the record buttons in the property grid's toolbar. The first test locates each button on
 * screen and checks that it is visible and clickable. It then creates a record, discards it, and
 * creates and saves a second one. The second test saves a record whose text key contains an
 * apostrophe and checks the follow-up statement's result.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests.Hauptfenster
{
    /// <summary>
    /// Leiste des Eigenschaftsfensters (EigFen.ToolStrip): die Schaltflächen des Programms liegen sichtbar darin, weder von
    /// den Eigenschaftszeilen noch vom Suchfeld verdeckt; ein neuer Datensatz wird verworfen, ein zweiter übernommen
    /// </summary>
    public class DatensatzTests : Hauptfenster
    {
        [Fact]
        public void NeuerDatensatzUeberDieLeisteDesEigenschaftsfensters()
        {
            // SQL_Neu proposes the new id as max(id) + 1. The ids of Aachen, Bonn and Celle end at
            // 3, which gives the 4 asserted below.
            Starten("UPDATE T_Sachdaten_Tabellen SET SQL_Neu = 'SELECT max(id) + 1 AS id FROM orte' WHERE Id = 'Orte';\n");
            var eigFen = Privat<PropertyGridEx.PropertyGridEx>(Form, "EigFen");
            ToolStrip leiste = eigFen.ToolStrip;
            Control suche = Privat<Control>(Form, "comboBoxEigenschaftsfensterSuche");
            foreach (string name in new[] { "bnDatensatzNeu", "bnDatensatzOk", "bnDatensatzVerwerfen", "bnExcelEigFen", "bnDokuVwg" })
            {
                // sichtbar in der Leiste und in ihrer Mitte anklickbar
                ToolStripItem knopf = Privat<ToolStripItem>(Form, name);
                // Bounds are relative to the strip, so they are mapped to screen coordinates
                // before comparing with other controls. For example, Bounds (100, 2, 23, 22) put
                // the centre 11 pixels right and 11 pixels down, by integer division.
                Rectangle ort = leiste.RectangleToScreen(knopf.Bounds);
                Point mitte = new Point(ort.X + ort.Width / 2, ort.Y + ort.Height / 2);
                Assert.True(knopf.Visible && leiste.ClientRectangle.Contains(knopf.Bounds), name);
                Assert.False(suche.RectangleToScreen(suche.ClientRectangle).Contains(mitte), name);
                // The strip itself is left out because it contains the button. Any other visible
                // child of the grid over the centre would take the click.
                Assert.DoesNotContain(eigFen.Controls.Cast<Control>(), c => c != leiste && c.Visible && c.RectangleToScreen(c.ClientRectangle).Contains(mitte));
            }

            // Single fails the test if no property, or more than one, has the name.
            PropertyGridEx.CustomProperty Eigenschaft(string name) => eigFen.Item.Cast<PropertyGridEx.CustomProperty>().Single(p => p.Name == name);
            Taste(Keys.Control | Keys.M);
            Klick("bnDatensatzNeu");
            Assert.Equal("4", Eigenschaft("Nummer").Value.ToString());
            // The discarded record must leave no row behind: the final list holds Dorf as the only
            // new name.
            Klick("bnDatensatzVerwerfen");
            Klick("bnDatensatzNeu");
            Eigenschaft("Name").Value = "Dorf";
            Klick("bnDatensatzOk");
            Assert.Equal(new[] { "Aachen", "Bonn", "Celle", "Dorf" }, Spalte("Name"));
            Assert.Empty(Meldungen);
        }

        [Fact]
        public void NachbereitungEinesNeuenDatensatzesMitHochkommaImTextschluessel()
        {
            // Schlüssel ist der Name; die Nachbereitung setzt die Einwohner des neuen Orts
            Starten("UPDATE T_Sachdaten_Tabellen SET SchlüsselFeld = 'name', SQL_Neu = 'SELECT max(id) + 1 AS id FROM orte', " +
                    "SQL_Neu_Nachbereitung = 'UPDATE orte SET einwohner = 1 WHERE name = ''^Id''' WHERE Id = 'Orte';\n");
            var eigFen = Privat<PropertyGridEx.PropertyGridEx>(Form, "EigFen");
            PropertyGridEx.CustomProperty Eigenschaft(string name) => eigFen.Item.Cast<PropertyGridEx.CustomProperty>().Single(p => p.Name == name);
            Taste(Keys.Control | Keys.M);
            Klick("bnDatensatzNeu");
            // The apostrophe ends up inside the quoted '^Id' of the follow-up statement. An
            // einwohner of 1 on the fourth row shows that the statement still ran and matched the
            // new record.
            Eigenschaft("Name").Value = "Jack's Hof";
            Klick("bnDatensatzOk");
            Assert.Empty(Meldungen);
            Assert.Equal(new[] { "Aachen", "Bonn", "Celle", "Jack's Hof" }, Spalte("Name"));
            Assert.Equal("1", Spalte("Einwohner")[3]);
        }
    }
}
