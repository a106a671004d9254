/*
 * Tests colour schemes in the main grid. Each test seeds its own scheme rows. The selection window
 * and the legend are found by name among the open forms, and cell background colours are read back
 * per row. The assertions treat the Pfad 'Größe > Einwohnerzahl' as a folder node at Nodes[0] with
 * the scheme node below it.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static Tests.Fenster;

namespace Tests.Hauptfenster
{
    /// <summary>
    /// Farbschema (bnFarbschema → Farbschema-Auswahl aus T_Vwg_Farbschemata_Zuordnung/T_Vwg_Farbschema) färbt die Zellen der
    /// Spalte nach Wertebereichen; die Legende (bnFarbschemaLegende → FarbschemaLegende) zeigt die Bereiche
    /// </summary>
    public class FarbschemaTests : Hauptfenster
    {
        [Fact]
        public void FarbschemaFaerbtSpalteUndLegendeZeigtBereiche()
        {
            // Schema 7 auf "Einwohner": unter 100.000 grün, ab 100.000 rot
            Starten("INSERT INTO T_Vwg_Farbschemata_Zuordnung (FeldId, Pfad, SchemaId, Art, Beschreibung) SELECT Id, 'Größe > Einwohnerzahl', 7, 'Spalte', 'klein oder groß' FROM T_Sachdaten_Felder WHERE TabellenId = 'Orte' AND FeldName = 'einwohner';\n" +
                    "INSERT INTO T_Vwg_Farbschema (SchemaId, SortierIndex, WertArt, WertUnten, WertOben, WertObenEinschliessen, Farbe) VALUES (7, 1, 'Zahl', '', '100000', FALSE, '0,255,0');\n" +
                    "INSERT INTO T_Vwg_Farbschema (SchemaId, SortierIndex, WertArt, WertUnten, WertUntenEinschliessen, WertOben, Farbe) VALUES (7, 2, 'Zahl', '100000', TRUE, '', '255,0,0');\n");
            // The two ranges meet at 100000. The first excludes its upper bound and the second
            // includes its lower one, so exactly 100000 falls into the red range.
            Assert.Empty(Meldungen);

            // Auswahl (kein modaler Dialog): erst den Ordner bestätigen – abgewiesen, das Fenster bleibt –, dann das Schema
            Klick("bnFarbschema");
            // Single fails if the window did not open or opened more than once.
            Form auswahl = Application.OpenForms.Cast<Form>().Single(f => f.Name == "FormFarbschema");
            var baum = (TreeView)auswahl.Controls.Find("Baum", true)[0];
            Assert.Equal("Einwohnerzahl", baum.SelectedNode.Text);
            // Nodes[0] is the folder node, which the OK button must reject.
            baum.SelectedNode = baum.Nodes[0];
            ((Button)auswahl.Controls.Find("bnOK", true)[0]).PerformClick();
            Application.DoEvents();
            Assert.Equal(new[] { "kein Farbschema ausgewählt!" }, Meldungen);
            Assert.True(auswahl.Visible);
            baum.SelectedNode = baum.Nodes[0].Nodes[0];
            ((Button)auswahl.Controls.Find("bnOK", true)[0]).PerformClick();
            Application.DoEvents();
            Assert.False(auswahl.Visible);

            // Aachen 250.000 und Bonn 330.000 rot, Celle 70.000 grün
            Assert.Equal(new[] { Color.FromArgb(255, 0, 0), Color.FromArgb(255, 0, 0), Color.FromArgb(0, 255, 0) },
                Enumerable.Range(0, 3).Select(i => Zelle(i, "Einwohner").Style.BackColor));

            Klick("bnFarbschemaLegende");
            Form legende = Application.OpenForms.Cast<Form>().Single(f => f.Name == "FormFarbschemaLegende");
            // Steuerelemente walks all nested controls, so labels inside panels are included. The
            // texts must contain the column name and the range bound.
            List<string> texte = Steuerelemente(legende).Select(c => c.Text).ToList();
            Assert.Contains("Einwohner", texte);
            Assert.Contains("100000", texte);
            // The only message is still the rejection caused by the folder node.
            Assert.Single(Meldungen);
        }

        [Fact]
        public void OhneAnzeigbaresSchemaOeffnetKeineAuswahl()
        {
            // nur ein "Standard"-Schema, die Tabelle nutzt das Standardschema nicht: der Baum der Auswahl bleibt leer
            Starten("INSERT INTO T_Vwg_Farbschemata_Zuordnung (FeldId, Pfad, SchemaId, Art, Beschreibung) SELECT Id, 'Standard', 7, 'Spalte', 'Standard' FROM T_Sachdaten_Felder WHERE TabellenId = 'Orte' AND FeldName = 'einwohner';\n" +
                    "INSERT INTO T_Vwg_Farbschema (SchemaId, SortierIndex, WertArt, WertUnten, WertOben, WertObenEinschliessen, Farbe) VALUES (7, 1, 'Zahl', '', '100000', FALSE, '0,255,0');\n");

            Klick("bnFarbschema");
            // No FormFarbschema is open afterwards and no message was shown, so an empty selection
            // is skipped silently.
            Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f.Name == "FormFarbschema");
            Assert.Empty(Meldungen);
        }

        [Fact]
        public void FarbspalteUeberspringtUnvollstaendigeUndZuGrosseWerte()
        {
            // Farbe aus der Datenbank ("r,g,b"): Aachen zwei Teile, Bonn über 255, Celle gültig
            Starten("UPDATE T_Sachdaten_Tabellen SET SQL = 'SELECT id, name, einwohner, farbe FROM orte' WHERE Id = 'Orte';\n" +
                    Feld("Orte", "farbe", "String", 4, "farbe") +
                    "UPDATE T_Sachdaten_Felder SET Steuerelement = 'Eingabefeld_Farbe' WHERE TabellenId = 'Orte' AND FeldName = 'farbe';\n",
                    "ALTER TABLE orte ADD COLUMN farbe TEXT; UPDATE orte SET farbe = '10,20' WHERE id = 1; " +
                    "UPDATE orte SET farbe = '300,0,0' WHERE id = 2; UPDATE orte SET farbe = '0,128,0' WHERE id = 3;");
            // The faulty colour values produce no message either.
            Assert.Empty(Meldungen);
            // Colours are read as r,g,b. '10,20' has only two parts and '300,0,0' exceeds 255, so
            // both of those cells keep Color.Empty, the unset background. '0,128,0' is applied.
            Assert.Equal(new[] { Color.Empty, Color.Empty, Color.FromArgb(0, 128, 0) },
                Enumerable.Range(0, 3).Select(i => Zelle(i, "farbe").Style.BackColor));
        }
    }
}
