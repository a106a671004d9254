/*
 * Each test adds two fields to the table Orte, opens the editor of one property through the
 * private "..." handler of the property grid and reads the stored value back from the SQLite file.
 * Dialogs are answered by timer actions registered with Bei before Bearbeiten blocks on the modal
 * editor. Errors raised inside a dialog action are rethrown after the editor closes.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Tests.Hauptfenster
{
    /// <summary>
    /// Editoren des Datensatzfensters (Schaltfläche "..." einer Eigenschaft, im Schreibmodus), gespeichert über die Änderung
    /// im Datensatzfenster: der Kalender speichert den gewählten Tag, auch wenn die Kultur den Monat vorn schreibt; die
    /// Mehrfachauswahl liest und schreibt die Werte mit ";" wie das Mehrfachauswahl-Feld des Grids; nach Vorschlägen aus einer
    /// abweichenden Datenquelle, deren Abfrage fehlschlägt, ist wieder die Datenquelle der Tabelle verbunden
    /// </summary>
    public class EigenschaftsfensterTests : Hauptfenster
    {
        /// <summary>
        /// Adds the columns gegruendet and partner with field indexes 4 and 5, makes partner a
        /// multi-select whose choices are all place names sorted by name, and gives Aachen (id 1)
        /// the value 'Bonn; Celle'; extra SQL comes last so it can override these settings.
        /// </summary>
        private void Anlegen(string zusatzSql = "")
        {
            Starten("UPDATE T_Sachdaten_Tabellen SET SQL = 'SELECT id, name, einwohner, gegruendet, partner FROM orte' WHERE Id = 'Orte';\n" +
                    Feld("Orte", "gegruendet", "DateTime", 4, "Gegründet") + Feld("Orte", "partner", "String", 5, "Partner") +
                    "UPDATE T_Sachdaten_Felder SET Steuerelement = 'Eingabefeld_Mehrfachauswahl', Auswahl_SQL = 'SELECT name AS Wert FROM orte ORDER BY name' WHERE FeldName = 'partner';\n" + zusatzSql,
                    "ALTER TABLE orte ADD COLUMN gegruendet DATETIME; ALTER TABLE orte ADD COLUMN partner TEXT; UPDATE orte SET partner = 'Bonn; Celle' WHERE id = 1;");
            Taste(Keys.Control | Keys.M);
        }

        /// <summary>Wie ein Klick auf "..." der Eigenschaft (Aachen, die erste Zeile, ist gewählt)</summary>
        private void Bearbeiten(string eigenschaft)
        {
            // The selected item is walked up to the root and the whole tree flattened, because the
            // wanted property may sit in any group; Single throws if no label or more than one
            // matches.
            var eigFen = Privat<PropertyGridEx.PropertyGridEx>(Form, "EigFen");
            GridItem wurzel = eigFen.SelectedGridItem;
            while (wurzel.Parent != null) wurzel = wurzel.Parent;
            IEnumerable<GridItem> Alle(GridItem g) => g.GridItems.Cast<GridItem>().SelectMany(k => new[] { k }.Concat(Alle(k)));
            eigFen.SelectedGridItem = Alle(wurzel).Single(g => g.Label == eigenschaft);
            object ansicht = Privat<object>(eigFen, "property_grid_view");
            // Calling the grid view's private handler is what a click on "..." does; it returns
            // only after the modal editor is closed by the registered action.
            ansicht.GetType().GetMethod("DialogButtonClicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ansicht, new object[] { null, EventArgs.Empty });
            // DoEvents lets pending work run before FehlerImDialog rethrows a failure caught
            // inside the dialog action.
            Application.DoEvents();
            FehlerImDialog();
        }

        private string Gespeichert(string spalte)
        {
            using (var verbindung = new SQLiteConnection("Data Source=" + SqliteDatei))
            {
                verbindung.Open();
                // The CAST to TEXT gives one comparable form whatever type the editor stored, e.g.
                // "2024-03-11 00:00:00" for a date.
                using (var befehl = new SQLiteCommand("SELECT CAST(" + spalte + " AS TEXT) FROM orte WHERE id = 1", verbindung))
                    return Convert.ToString(befehl.ExecuteScalar());
            }
        }

        [Fact]
        public void KalenderSpeichertDenGewaehltenTag()
        {
            Anlegen();
            Bei<syneVo.FormKalender>(k =>
            {
                // 11 March has day and month both at most 12, so a swap of day and month would
                // store 3 November and fail the assertion.
                Privat<MonthCalendar>(k, "Kalender").SetDate(new DateTime(2024, 3, 11));
                Privat<Button>(k, "bnOK").PerformClick();
            });
            Bearbeiten("Gegründet");

            Assert.Equal("2024-03-11 00:00:00", Gespeichert("gegruendet"));
            Assert.Empty(Meldungen);
        }

        [Fact]
        public void MehrfachauswahlLiestUndSchreibtMitSemikolon()
        {
            Anlegen();
            // Filled inside the dialog action and read only after Bearbeiten has returned.
            string[] angehakt = null;
            Bei<syneVo.FormMehrfachAuswahl>(f =>
            {
                CheckedListBox liste = Privat<CheckedListBox>(f, "liste");
                angehakt = liste.CheckedItems.Cast<object>().Select(i => i.ToString()).ToArray();
                // Item 0 is Aachen because the choices are ordered by name; checking it adds
                // Aachen to the existing Bonn and Celle.
                liste.SetItemChecked(0, true);
                // Controls.Find searches nested controls, so bnOk is found wherever it sits in the
                // dialog.
                f.Controls.Find("bnOk", true).OfType<Button>().Single().PerformClick();
            });
            Bearbeiten("Partner");

            // The stored 'Bonn; Celle' must come back split at ";" without the blank, as two
            // checked entries.
            Assert.Equal(new[] { "Bonn", "Celle" }, angehakt);
            // Written back in list order, joined by "; ".
            Assert.Equal("Aachen; Bonn; Celle", Gespeichert("partner"));
            Assert.Empty(Meldungen);
        }

        [Fact]
        public void VorschlaegeAusAndererDatenquelleOhneTrefferLassenDieTabelleVerbunden()
        {
            // die abweichende Datenquelle hat keine Tabelle orte: die Vorschlagsabfrage schlägt fehl
            Anlegen("INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('AndereQuelle', 'SQLite', '" + Path.Combine(Ordner, "andere.db3") + "');\n" +
                    "UPDATE T_Sachdaten_Felder SET Steuerelement = 'Eingabefeld_Vorschläge', Auswahl_SQL = 'SELECT name, name FROM orte', AbweichendeDatenquelle = 'AndereQuelle' WHERE FeldName = 'partner';\n");
            Bearbeiten("Partner");
            // The failed suggestion query shows up as a message carrying its SQL text.
            Assert.Contains(Meldungen, m => m.StartsWith("Fehler bei SQL-Abfrage") && m.Contains("FROM orte"));

            // danach speichert der Kalender wieder in die Tabelle Orte
            Bei<syneVo.FormKalender>(k =>
            {
                Privat<MonthCalendar>(k, "Kalender").SetDate(new DateTime(2024, 3, 11));
                Privat<Button>(k, "bnOK").PerformClick();
            });
            // A second edit after the failure must still save into orte.db3, proving the table's
            // own data source is connected again.
            Bearbeiten("Gegründet");
            Assert.Equal("2024-03-11 00:00:00", Gespeichert("gegruendet"));
        }
    }
}
