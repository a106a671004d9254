/*
 * The reports button of the main window opens a tree dialog built from the reports of the table,
 * and the chosen report is handed on by its identifier. The test plants two reports under one
 * folder, lets a timer drive the modal dialog while Klick blocks, and checks the messages that
 * follow.
 */
using System.Windows.Forms;
using Xunit;

namespace Tests.Hauptfenster
{
    /// <summary>
    /// Berichte (bnBerichte → FormBerichte, Baum aus T_Vwg_Berichte der Tabelle; der gewählte Bericht läuft wie eine
    /// Sonderfunktion über seine Kennung)
    /// </summary>
    public class BerichteTests : Hauptfenster
    {
        [Fact]
        public void BerichtsdialogWeistOrdnerAbUndStartetDenBericht()
        {
            // Both reports sit under the folder "Auswertung", so the button's tooltip counts 2.
            Starten("INSERT INTO T_Vwg_Berichte (TabellenId, Pfad, BerichtId, Beschreibung) VALUES ('Orte', 'Auswertung > Ortsliste', 'Ortsliste (Entwurf)', 'alle Orte mit Einwohnern');\n" +
                    "INSERT INTO T_Vwg_Berichte (TabellenId, Pfad, BerichtId, Beschreibung) VALUES ('Orte', 'Auswertung > Einwohnerstatistik', 'Einwohnerstatistik', '');\n");
            ToolStripItem berichte = Privat<ToolStripItem>(Form, "bnBerichte");
            Assert.True(berichte.Enabled);
            Assert.Equal("2 Berichte", berichte.ToolTipText);

            bool nachOrdnerOffen = false;
            // The action is registered before the click, because the click does not return until
            // the modal dialog is closed.
            Bei<syneVo.FormBerichte>(f =>
            {
                TreeView baum = Privat<TreeView>(f, "Baum");
                Assert.Equal("Einwohnerstatistik", baum.SelectedNode.Text);
                // Nodes[0] is the folder; OK on a folder yields "kein Bericht ausgewählt!" and
                // must leave the dialog open, which nachOrdnerOffen records.
                baum.SelectedNode = baum.Nodes[0];
                Privat<Button>(f, "bnOK").PerformClick();
                nachOrdnerOffen = f.Visible;
                // The description check right after confirms that child 1 is the "Ortsliste
                // (Entwurf)" report.
                baum.SelectedNode = baum.Nodes[0].Nodes[1];
                Assert.Equal("alle Orte mit Einwohnern", Privat<Control>(f, "tbBeschreibung").Text);
                Privat<Button>(f, "bnOK").PerformClick();
            });
            Klick("bnBerichte");

            // Der Bericht geht an die Sonderfunktionen, die ihn (hier) nicht kennen und das melden
            Assert.True(nachOrdnerOffen);
            // Order matters: the folder refusal comes first, then the report that reached the
            // special functions.
            Assert.Equal(new[] { "kein Bericht ausgewählt!", "Funktion: 'Ortsliste (Entwurf)' wird nicht behandelt!" }, Meldungen);
        }
    }
}
