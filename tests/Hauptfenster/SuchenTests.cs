using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests.Hauptfenster
{
    /// <summary>
    /// Suchen (Strg+F → FormSuchen in der Spalte der aktuellen Zelle) und "Finde nächstes" (gleicher Wert weiter unten)
    /// </summary>
    public class SuchenTests : Hauptfenster
    {
        [Fact]
        public void SuchenOhneTrefferBleibtOffenDannFindetSieUndFindeNaechstes()
        {
            Starten(zusatzOrte: "INSERT INTO orte VALUES (4, 'Bonn', 1000);");
            Form.m_DataGrid.CurrentCell = Zelle(0, "Name");

            bool offenNachFehlschlag = false;
            Bei<syneVo.FormSuchen>(f =>
            {
                var suche = Privat<TextBox>(f, "tbSuche");
                suche.Text = "Zwickau";
                Privat<Button>(f, "bnOk").PerformClick();
                offenNachFehlschlag = f.Visible && suche.Enabled;
                suche.Text = "bonn";
                Privat<Button>(f, "bnOk").PerformClick();
            });
            Taste(Keys.Control | Keys.F);

            // "nichts gefunden!" hält den Dialog offen; zwei Treffer: die Frage nach einem Filter wird verneint
            Assert.True(offenNachFehlschlag);
            Assert.Equal(2, Meldungen.Count);
            Assert.Equal("nichts gefunden!", Meldungen[0]);
            Assert.StartsWith("2 Treffer!", Meldungen[1]);
            Assert.Equal(4, Spalte("Name").Count);
            Assert.Equal(1, Form.m_DataGrid.CurrentCell.RowIndex);
            Assert.Equal(2, Form.m_DataGrid.SelectedCells.Count);

            // Finde nächstes: die nächste Zeile mit "Bonn"; danach gibt es keine weitere, die Zelle bleibt
            Klick("FindeNaechstesToolStripMenuItem");
            Assert.Equal(3, Form.m_DataGrid.CurrentCell.RowIndex);
            Klick("FindeNaechstesToolStripMenuItem");
            Assert.Equal(3, Form.m_DataGrid.CurrentCell.RowIndex);
            Assert.Equal("Bonn", Form.m_DataGrid.CurrentCell.Value);
        }

        [Fact]
        public void PunktImSuchbegriffSuchtEinenPunkt()
        {
            Starten(zusatzOrte: "INSERT INTO orte VALUES (4, 'St. Ingbert', 1000), (5, 'Stade', 2000);");
            Form.m_DataGrid.CurrentCell = Zelle(0, "Name");

            Bei<syneVo.FormSuchen>(f =>
            {
                Privat<TextBox>(f, "tbSuche").Text = "St.";
                Privat<Button>(f, "bnOk").PerformClick();
            });
            Taste(Keys.Control | Keys.F);

            // nur "St. Ingbert" ist ein Treffer, nicht "Stade"
            Assert.Equal(new[] { "St. Ingbert" }, Form.m_DataGrid.SelectedCells.Cast<DataGridViewCell>().Select(z => z.Value));
        }
    }
}
