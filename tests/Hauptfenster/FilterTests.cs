/*
 * Drives the filter dialog and the filter library through Bei, which is registered before the
 * click that opens the dialog. The registered action then operates the dialog's private controls.
 * Results are read from the grid's Name column and from the collected messages.
 */
using System.Windows.Forms;
using Xunit;

namespace Tests.Hauptfenster
{
    /// <summary>
    /// Filter (bnFilter → FormFilter) und Filterbibliothek (bnFilterBibliothek → FormFilterBib, T_Vwg_Filter)
    /// </summary>
    public class FilterTests : Hauptfenster
    {
        [Fact]
        public void FilterDialogUndFilterbibliothekFilternDasGrid()
        {
            Starten("INSERT INTO T_Vwg_Filter (TabellenId, Name, `SQL`) VALUES ('Orte', '1 > Große Orte', 'SELECT id FROM orte WHERE einwohner > 100000');\n");
            // The new condition is built on the field of the current cell, here Name.
            Form.m_DataGrid.CurrentCell = Zelle(0, "Name");

            // Bedingung auf das Feld der aktuellen Spalte: erst ohne Wert (wird abgewiesen), dann "beginnt mit B"
            Bei<syneVo.FormFilter>(f =>
            {
                Privat<Button>(f, "bnHinZu").PerformClick();
                // Adding a condition without a value is refused. The condition list stays empty,
                // and the message checked below is recorded.
                Assert.Empty(Privat<ListView>(f, "listView1").Items);
                Privat<TextBox>(f, "tbWert").Text = "B";
                Privat<Button>(f, "bnHinZu").PerformClick();
                Privat<Button>(f, "bnOk").PerformClick();
            });
            Klick("bnFilter");
            Assert.Equal(new[] { "Geben Sie einen Wert ein!" }, Meldungen);
            Assert.Equal(new[] { "Bonn" }, Spalte("Name"));

            // Vordefinierter Filter aus der Bibliothek ersetzt den Filter der Tabelle
            Bei<syneVo.FormFilterBib>(f =>
            {
                ListBox liste = (ListBox)f.Controls["liste"];
                // The entry '1 > Große Orte' is listed as 'Große Orte'.
                Assert.Equal("Große Orte", liste.Items[0].ToString());
                liste.SelectedIndex = 0;
                ((Button)f.Controls[1].Controls["bnOk"]).PerformClick();
            });
            Klick("bnFilterBibliothek");
            // The library SQL keeps places with more than 100000 inhabitants, Aachen and Bonn.
            // Celle is missing, and Aachen is back, so the earlier 'B' condition no longer
            // applies.
            Assert.Equal(new[] { "Aachen", "Bonn" }, Spalte("Name"));
            Assert.Single(Meldungen);
        }

        [Fact]
        public void JaNeinFeldIstLeerOhneWert()
        {
            // Only Bonn gets hauptstadt set; Aachen and Celle keep NULL.
            Starten("UPDATE T_Sachdaten_Tabellen SET SQL = 'SELECT id, name, einwohner, hauptstadt FROM orte' WHERE Id = 'Orte';\n" +
                    Feld("Orte", "hauptstadt", "Boolean", 4, "Hauptstadt"),
                    "ALTER TABLE orte ADD COLUMN hauptstadt BOOLEAN; UPDATE orte SET hauptstadt = 1 WHERE name = 'Bonn';");
            Form.m_DataGrid.CurrentCell = Zelle(0, "Hauptstadt");

            // "ist leer" braucht keinen Wert, auch nicht bei einem Ja/Nein-Feld
            Bei<syneVo.FormFilter>(f =>
            {
                // SelectedIndex 1 picks an operator that needs no value, and adding the condition
                // still yields exactly one entry.
                Privat<DevExpress.XtraEditors.ComboBoxEdit>(f, "cbOperator").SelectedIndex = 1;
                Privat<Button>(f, "bnHinZu").PerformClick();
                Assert.Single(Privat<ListView>(f, "listView1").Items);
                Privat<Button>(f, "bnOk").PerformClick();
            });
            Klick("bnFilter");
            Assert.Empty(Meldungen);
            // Aachen and Celle have NULL in hauptstadt, so only they match.
            Assert.Equal(new[] { "Aachen", "Celle" }, Spalte("Name"));
        }
    }
}
