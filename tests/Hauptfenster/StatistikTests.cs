/*
 * Sets SUM as the aggregate of einwohner, adds a second Bonn row, and drives FormStatistik first
 * with nothing checked and then with one field checked. The resulting workbook is read back with
 * ClosedXML from a fixed temp path. The old file is deleted first, so only this run's output can
 * pass.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static Tests.Fenster;

namespace Tests.Hauptfenster
{
    /// <summary>
    /// Statistik (bnStatistik → FormStatistik: Felder der Gruppierung; Anzahl und die Aggregatfunktion des Feldes)
    /// in eine neue Excel-Mappe; der Office-Ersatz legt sie beim Sichtbarmachen als xlsx im Temp-Ordner ab
    /// </summary>
    public class StatistikTests : Hauptfenster
    {
        [Fact]
        public void StatistikGruppiertNachNameMitSummeUndAnzahl()
        {
            Starten("UPDATE T_Sachdaten_Felder SET AggregatFunktion = 'SUM' WHERE TabellenId = 'Orte' AND FeldName = 'einwohner';\n",
                    "INSERT INTO orte VALUES (4, 'Bonn', 1000);");
            string mappe = Path.Combine(Path.GetTempPath(), "Excel-Ersatz", "Mappe1.xlsx");
            File.Delete(mappe);

            // ohne gewähltes Feld bleibt die Auswahl offen; dann nach "Name" gruppieren
            bool ohneFeldOffen = false;
            Bei<syneVo.FormStatistik>(f =>
            {
                CheckedListBox liste = (CheckedListBox)f.Controls["liste"];
                for (int i = 0; i < liste.Items.Count; i++) liste.SetItemChecked(i, false);
                Button ok = Steuerelemente(f).OfType<Button>().Single(b => b.Name == "bnOk");
                ok.PerformClick();
                // Visible is still true after OK with nothing checked, which means the dialog did
                // not close.
                ohneFeldOffen = f.Visible;
                liste.SetItemChecked(liste.Items.IndexOf("Name"), true);
                ok.PerformClick();
            });
            Klick("bnStatistik");
            Assert.True(ohneFeldOffen);
            Assert.Empty(Meldungen);

            using (var xl = new ClosedXML.Excel.XLWorkbook(mappe))
            {
                var blatt = xl.Worksheet("Orte");
                Assert.Equal("Orte", blatt.Cell(2, 1).GetString());
                Assert.Equal(new[] { "Name", "Einwohner (Summe)", "Anzahl" }, Enumerable.Range(1, 3).Select(s => blatt.Cell(6, s).GetString()));
                // Grouping by Name merges the two Bonn rows, giving a count of 2. With the added
                // 1000, the sum of 331000 means the other Bonn row holds 330000. The header is on
                // row 6 and the data starts at row 7, in name order.
                Assert.Equal(new[] { "Aachen|250000|1", "Bonn|331000|2", "Celle|70000|1" },
                    Enumerable.Range(7, 3).Select(z => string.Join("|", Enumerable.Range(1, 3).Select(s => blatt.Cell(z, s).GetString()))));
            }
        }
    }
}
