/*
 * Anlegen registers T_Sachdaten_Felder itself as the table "Felder", filtered to the three fields
 * of Orte, and selects Ort as the source field. DialogAusfuellen sets DialogBedienen before
 * Sonderfunktion opens the dialog. The callback fills the combo boxes in screen order, ticks the
 * target fields, and posts OK followed by Abbrechen. Zuordnungen joins the assignment table twice
 * with the field table, to turn FeldId and ZielFeldId into field names.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "UDV Apps: Feldbedingungen eintragen" über den Verteiler der Sonderfunktionen auf der Liste der UDV-Felder: für das
    /// gewählte Quellfeld trägt der Dialog je angehaktem Zielfeld die Bedingung mit ihrer Markierungsart ein; ohne
    /// angehaktes Feld wird gemeldet und nichts eingetragen.
    /// </summary>
    public class UDVAppFeldbedingungTests : QuataNiaTest
    {
        private string _parameter;

        private syneVo.FormHaupt Anlegen()
        {
            _parameter = Path.Combine(Ordner, "Parameter", "syneVo.mdb");
            // Inside the SQL text, ''Orte'' is a doubled quote that gives the literal 'Orte' in
            // the stored query.
            ParameterDatenbank(
                "INSERT INTO T_Vwg_App_Feldbedingungen (BedingungId, SortierIndex, WertArt, WertUnten) VALUES ('Großstadt', 1, 'Zahl', '100000');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Para', 'Access', '" + _parameter + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Felder', 'Felder', 'Feld', 'Para', 'T_Sachdaten_Felder', 'SELECT Id, FeldName FROM T_Sachdaten_Felder WHERE TabellenId = ''Orte''', 'Id', 'FeldName', FALSE, '');\n" +
                Feld("Felder", "Id", "Int64", 1) + Feld("Felder", "FeldName", "String", 2) +
                Feld("Orte", "Ort", "String", 1) + Feld("Orte", "Einwohner", "Int64", 2) + Feld("Orte", "Kreis", "String", 3) + Struktur("Felder"));
            var form = Hauptfenster(_parameter, "Felder");
            // The selected row is the source field the dialog shows; the callback asserts it is
            // "Ort".
            Waehle(form, "FeldName", "Ort");
            return form;
        }

        /// <summary>
        /// Bedingung "Großstadt" mit Markierungsart "Einblenden" für die angegebenen Zielfelder, OK, dann Abbrechen.
        /// </summary>
        private void DialogAusfuellen(params string[] zielfelder)
        {
            // f is the dialog. This only stores the callback, so it must be called before
            // Sonderfunktion.
            DialogBedienen = f =>
            {
                // Combo boxes are ordered by Top: source field first, then condition, then marking
                // kind.
                var auswahl = f.Controls.OfType<ComboBox>().OrderBy(c => c.Top).ToList();
                Assert.Equal("Ort", auswahl[0].SelectedItem);
                auswahl[1].SelectedItem = "Großstadt";
                auswahl[2].SelectedItem = "Einblenden";
                // A check box's text starts with the field name. A box is ticked only when that
                // first word is in zielfelder, so no arguments untick every box.
                foreach (CheckBox feld in f.Controls.OfType<GroupBox>().Single().Controls[0].Controls.OfType<CheckBox>())
                    feld.Checked = zielfelder.Contains(feld.Text.Split(' ')[0]);
                // erst aus der Nachrichtenschleife des Dialogs klicken, damit die Meldung danach geschlossen werden kann
                f.BeginInvoke(new System.Action(() =>
                {
                    // OK stores the conditions; Abbrechen then closes the dialog.
                    f.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                    f.Controls.OfType<Button>().Single(b => b.Text == "Abbrechen").PerformClick();
                }));
            };
        }

        private string[] Zuordnungen()
        {
            // Rows come out as "source|target|condition|kind", sorted by target name.
            return AccessZeilen(_parameter, "SELECT q.FeldName, z.FeldName, b.BedingungId, b.Art FROM (T_Vwg_App_Feldbedingungen_Zuordnung b " +
                                            "INNER JOIN T_Sachdaten_Felder q ON q.Id = b.FeldId) INNER JOIN T_Sachdaten_Felder z ON z.Id = b.ZielFeldId ORDER BY z.FeldName")
                .Select(z => string.Join("|", z)).ToArray();
        }

        [Fact]
        public void BedingungWirdJeZielfeldEingetragen()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                DialogAusfuellen("Einwohner", "Kreis");

                Assert.True(Sonderfunktion(form, "UDV Apps: Feldbedingungen eintragen"));

                // DialogBedienen is set before the call and is expected to be null again
                // afterwards, which shows the dialog was handled. Otherwise the messages become
                // the assertion text.
                Assert.True(DialogBedienen == null, string.Join(" | ", Meldungen));
                Assert.Equal(new[] { "Feldbedingungen erfolgreich eingetragen." }, Meldungen);
                // One row per ticked field: Einwohner and Kreis each get Großstadt with Einblenden
                // from source Ort.
                Assert.Equal(new[] { "Ort|Einwohner|Großstadt|Einblenden", "Ort|Kreis|Großstadt|Einblenden" }, Zuordnungen());
                form.Close();
            }
        }

        [Fact]
        public void OhneZielfeldWirdNichtsEingetragen()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                DialogAusfuellen();

                // Sonderfunktion still returns true when the dialog refuses to save.
                Assert.True(Sonderfunktion(form, "UDV Apps: Feldbedingungen eintragen"));

                Assert.Equal(new[] { "Wählen Sie mindestens ein Feld!" }, Meldungen);
                Assert.Empty(Zuordnungen());
                form.Close();
            }
        }
    }
}
