using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests.Hauptfenster
{
    /// <summary>
    /// Marker (Tags): Markerspalte einblenden (btnTagsAktivieren), Datensätze über das Häkchen markieren, die Marker als
    /// Filter übernehmen (btnTagsUebernehmen, frei, sobald eine Referenztabelle aus t_filter_referenzen Marker hat →
    /// FormFilterUebernehmen: Tabelle mit Markern und Feld mit deren Schlüssel)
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
            Starten("INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('Marker verwenden', 'ja');\n" +
                    "INSERT INTO t_filter_referenzen (id_tabelle, id_referenztabelle) VALUES ('Orte', 'Orte');\n");
            // noch kein Marker in der Referenztabelle: nichts zu übernehmen
            ToolStripItem uebernehmen = Privat<ToolStripItem>(Form, "btnTagsUebernehmen");
            Assert.False(uebernehmen.Enabled);

            DataGridViewColumn marker = Form.m_DataGrid.Columns["<Marker>"];
            Assert.False(marker.Visible);
            Klick("btnTagsAktivieren");
            Assert.True(marker.Visible);

            Markieren(2);
            Markieren(0);
            Taste(Keys.F5);
            Assert.True(uebernehmen.Enabled);

            // Marker von "Orte" auf das Feld "Nummer" der eigenen Tabelle: ohne Feld bleibt die Auswahl offen, danach
            // bleiben nur die markierten
            bool ohneFeldOffen = false;
            Bei<syneVo.FormFilterUebernehmen>(f =>
            {
                var tabelle = (ComboBox)f.Controls.Find("cbTabelle", true)[0];
                var feld = (ComboBox)f.Controls.Find("cbFeld", true)[0];
                var ok = (Button)f.Controls.Find("bnOk", true)[0];
                Assert.Equal("Orte", tabelle.SelectedItem.ToString());
                ok.PerformClick();
                ohneFeldOffen = f.DialogResult == DialogResult.None;
                feld.SelectedIndex = feld.Items.Cast<object>().ToList().FindIndex(i => i.ToString() == "Nummer");
                ok.PerformClick();
            });
            Klick("btnTagsUebernehmen");
            Assert.True(ohneFeldOffen);
            Assert.Equal(new[] { "Aachen", "Celle" }, Spalte("Name"));
            Assert.Empty(Meldungen);
        }
    }
}
