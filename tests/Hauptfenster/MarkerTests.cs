using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests.Hauptfenster
{
    /// <summary>
    /// Marker (Tags): Markerspalte einblenden (btnTagsAktivieren), Datensätze über das Häkchen markieren, die Marker als
    /// Filter übernehmen (btnTagsUebernehmen → FormFilterUebernehmen: Tabelle mit Markern und Feld mit deren Schlüssel)
    /// </summary>
    public class MarkerTests : Hauptfenster
    {
        private void Markieren(int zeile)
        {
            DataGridViewCell zelle = Form.m_DataGrid.Rows[zeile].Cells["<Marker>"];
            Form.m_DataGrid.CurrentCell = zelle;
            Application.DoEvents();
            Form.m_DataGrid.BeginEdit(true);
            ((IDataGridViewEditingCell)zelle).EditingCellFormattedValue = true;
            Form.m_DataGrid.EndEdit();
            Application.DoEvents();
        }

        [Fact]
        public void MarkierteOrteAlsFilterUebernehmen()
        {
            Starten("INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('Marker verwenden', 'ja');\n");
            // noch kein Marker: keine Tabelle zur Auswahl, OK ändert nichts
            bool ohneMarkerLeer = false;
            Bei<syneVo.FormFilterUebernehmen>(f =>
            {
                ohneMarkerLeer = ((ComboBox)f.Controls.Find("cbTabelle", true)[0]).Items.Count == 0;
                ((Button)f.Controls.Find("bnOk", true)[0]).PerformClick();
            });
            Klick("btnTagsUebernehmen");
            Assert.True(ohneMarkerLeer);
            Assert.Equal(3, Spalte("Name").Count);

            DataGridViewColumn marker = Form.m_DataGrid.Columns["<Marker>"];
            Assert.False(marker.Visible);
            Klick("btnTagsAktivieren");
            Assert.True(marker.Visible);

            Markieren(2);
            Markieren(0);

            // Marker von "Orte" auf das Feld "Nummer" der eigenen Tabelle: nur die markierten bleiben
            Bei<syneVo.FormFilterUebernehmen>(f =>
            {
                var tabelle = (ComboBox)f.Controls.Find("cbTabelle", true)[0];
                var feld = (ComboBox)f.Controls.Find("cbFeld", true)[0];
                Assert.Equal("Orte", tabelle.SelectedItem.ToString());
                feld.SelectedIndex = feld.Items.Cast<object>().ToList().FindIndex(i => i.ToString() == "Nummer");
                ((Button)f.Controls.Find("bnOk", true)[0]).PerformClick();
            });
            Klick("btnTagsUebernehmen");
            Assert.Equal(new[] { "Aachen", "Celle" }, Spalte("Name"));
            Assert.Empty(Meldungen);
        }
    }
}
