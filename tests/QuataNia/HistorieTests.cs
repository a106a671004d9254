/*
 * Builds a SQLite table of places and a SQLite history database whose history, archive and
 * snapshot tables share one column list. Both are registered as data sources, history tracking is
 * switched on for the places table, and the history special functions are run from the main
 * window. Anlegen seeds two history entries for Bonn's name and opens the window in write mode,
 * while two tests build their own table setups. Dialog tests install a DialogBedienen handler that
 * reads the grid of the shown window, may pick a row and press its button, and then closes the
 * window. Assertions check the reported messages and query the SQLite files directly.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "UDV: Historisierung: Historie" über den Verteiler der Sonderfunktionen: für das gewählte Feld zeigt das Fenster
    /// "Historie von …" die früheren Werte (jüngster zuerst); ein gewählter früherer Wert wird in den Datensatz übernommen
    /// und als Aktualisierung historisiert; sind mehrere Felder gewählt, wird gemeldet. "UDV: Historisierung: Datensätze
    /// initialisieren" schreibt je gewähltem Datensatz alle Feldwerte als Einfügung in die Historie, "UDV: Historisierung:
    /// Alle Änderungen" zeigt die Historie der Tabelle in einem Fenster.
    /// </summary>
    public class HistorieTests : QuataNiaTest
    {
        /// <summary>
        /// One column list shared by the history, archive and snapshot tables so that all three
        /// have the same layout. FELD_INDEX and NR_TRANSAKTION are the only integer columns.
        /// </summary>
        private const string Spalten = "ID_GUID TEXT, DATENQUELLE TEXT, TABELLE TEXT, ID_UDV_TABELLE TEXT, ID_DATENSATZ TEXT, BEZEICHNER_DATENSATZ TEXT, FELD TEXT, FELD_ALIAS TEXT, " +
                                       "FELD_INDEX INTEGER, WERT TEXT, AKTION TEXT, ART TEXT, HERKUNFT TEXT, DATUM TEXT, UHRZEIT TEXT, BENUTZER TEXT, ID_TRANSAKTION TEXT, NR_TRANSAKTION INTEGER, BEMERKUNGEN TEXT";

        /// <summary>
        /// Paths of the places and history databases, set either by Anlegen or by the test itself.
        /// </summary>
        private string _orte, _hist;

        private syneVo.FormHaupt Anlegen()
        {
            _orte = System.IO.Path.Combine(Ordner, "orte.db3");
            // Bonn has id 2, the record that the seeded history entries refer to.
            Sql(_orte, "CREATE TABLE orte (id INTEGER PRIMARY KEY, name TEXT, einwohner INTEGER); INSERT INTO orte VALUES (1, 'Aachen', 250000), (2, 'Bonn', 330000);");
            _hist = System.IO.Path.Combine(Ordner, "hist.db3");
            // Two history rows for Bonn's name, an older one with "Bonner" and a newer one with
            // "Bonn". Their ART is "String", so later queries filtering on the special-function
            // ART only see rows that the functions wrote.
            Sql(_hist, "CREATE TABLE T_HIST (" + Spalten + "); CREATE TABLE T_ARCHIV (" + Spalten + "); CREATE TABLE T_SCHNAPP (" + Spalten + "); " +
                       "INSERT INTO T_HIST (DATENQUELLE, TABELLE, ID_UDV_TABELLE, ID_DATENSATZ, BEZEICHNER_DATENSATZ, FELD, FELD_ALIAS, WERT, AKTION, ART, DATUM, UHRZEIT, BENUTZER) VALUES " +
                       "('OrteQuelle', 'orte', 'Orte', '2', 'Ort: Bonn', 'name', 'name', 'Bonner', 'Initialisierung', 'String', '2024-01-01', '10:00:00', 'test'), " +
                       "('OrteQuelle', 'orte', 'Orte', '2', 'Ort: Bonn', 'name', 'name', 'Bonn', 'Aktualisierung', 'String', '2024-03-01', '09:00:00', 'test');");
            // Registers both SQLite files as data sources and the places table with history
            // enabled, naming its history, archive and snapshot tables in the history source.
            string parameter = ParameterDatenbank(
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('OrteQuelle', 'SQLite', '" + _orte + "');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('HistQuelle', 'SQLite', '" + _hist + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId, " +
                "Historisierung_aktiv, Datenquelle_Historisierung, Tabelle_Historisierung, Tabelle_Archivierung, Tabelle_Schnappschuss) " +
                "VALUES ('Orte', 'Orte', 'Ort', 'OrteQuelle', 'orte', 'SELECT id, name, einwohner FROM orte', 'id', 'name', FALSE, '', TRUE, 'HistQuelle', 'T_HIST', 'T_ARCHIV', 'T_SCHNAPP');\n" +
                Feld("Orte", "id", "Int64", 1) + Feld("Orte", "name", "String", 2) + Feld("Orte", "einwohner", "Int64", 3) + Struktur("Orte"));
            var form = Hauptfenster(parameter, "Orte");
            // Write mode is switched on here, so every test that uses Anlegen runs in write mode.
            Schreibmodus(form);
            return form;
        }

        [Fact]
        public void FruehererWertWirdUebernommen()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                // nur die Zelle "name" von Bonn wählen
                int spalte = form.m_DataGrid.Columns.Cast<DataGridViewColumn>().First(c => c.HeaderText == "name").Index;
                // Clears the selection first so that only one cell ends up selected. The test that
                // selects through Waehle instead gets the "exactly one field" message.
                form.m_DataGrid.ClearSelection();
                form.m_DataGrid.Rows.Cast<DataGridViewRow>().First(z => System.Convert.ToString(z.Cells[spalte].Value) == "Bonn").Cells[spalte].Selected = true;
                string[] werte = null;
                DialogBedienen = f =>
                {
                    // Single fails unless the history window holds exactly one grid and one
                    // button.
                    var raster = f.Controls.OfType<DataGridView>().Single();
                    // The first column lists the earlier values, newest first, so the expected
                    // order is Bonn and then Bonner.
                    werte = raster.Rows.Cast<DataGridViewRow>().Select(z => System.Convert.ToString(z.Cells[0].Value)).ToArray();
                    raster.ClearSelection();
                    // Row 1 is the older value "Bonner", and pressing the button takes it over
                    // into the record.
                    raster.Rows[1].Selected = true;
                    f.Controls.OfType<Button>().Single().PerformClick();
                    f.Close();
                };

                Assert.True(Sonderfunktion(form, "UDV: Historisierung: Historie"));

                // The handler is expected to have been used and reset; otherwise the messages are
                // printed.
                Assert.True(DialogBedienen == null, string.Join(" | ", Meldungen));
                Assert.Empty(Meldungen);
                Assert.Equal(new[] { "Bonn", "Bonner" }, werte);
                // The taken-over value is written back to record 2 of the places table.
                Assert.Equal("Bonner", Zeilen(_orte, "SELECT name FROM orte WHERE id = 2").Single()[0]);
                // The takeover is historised exactly once, as an update with the special-function
                // origin.
                Assert.Equal(new[] { "Bonner|Aktualisierung" }, Zeilen(_hist, "SELECT WERT, AKTION FROM T_HIST WHERE ART = 'manuell (per Sonderfunktion)'").Select(z => string.Join("|", z)));
                form.Close();
            }
        }

        [Fact]
        public void MehrereFelderWerdenGemeldet()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                // This selection does not reach the single-field case, so the function refuses.
                Waehle(form, "name", "Bonn");

                Assert.True(Sonderfunktion(form, "UDV: Historisierung: Historie"));

                Assert.Equal(new[] { "Bitte wählen Sie genau ein Feld!" }, Meldungen);
                // The record keeps its current name.
                Assert.Equal("Bonn", Zeilen(_orte, "SELECT name FROM orte WHERE id = 2").Single()[0]);
                form.Close();
            }
        }

        [Fact]
        public void DatensaetzeWerdenInitialisiert()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                // Selects Aachen's row through its id.
                Waehle(form, "id", "1");

                Assert.True(Sonderfunktion(form, "UDV: Historisierung: Datensätze initialisieren"));

                // Exactly one message is expected, and it reports the duration.
                Assert.Single(Meldungen, m => m.StartsWith("Dauer: "));
                // One insert row per field in field order, each with the value of record 1. FELD
                // holds the upper-cased field name, and ordering by rowid gives the write order.
                Assert.Equal(new[] { "1|ID|1|Einfügen", "1|NAME|Aachen|Einfügen", "1|EINWOHNER|250000|Einfügen" },
                             Zeilen(_hist, "SELECT ID_DATENSATZ, FELD, WERT, AKTION FROM T_HIST WHERE ART = 'manuell (per Sonderfunktion)' ORDER BY rowid").Select(z => string.Join("|", z)));
                form.Close();
            }
        }

        [Fact]
        public void DatensaetzeMitAnderemSchluesselfeldWerdenInitialisiert()
        {
            // This table uses the key field nr instead of id and configures only a history table,
            // with no archive or snapshot table.
            string plaetze = System.IO.Path.Combine(Ordner, "plaetze.db3");
            Sql(plaetze, "CREATE TABLE plaetze (nr INTEGER PRIMARY KEY, name TEXT); INSERT INTO plaetze VALUES (7, 'Markt'), (8, 'Dom');");
            _hist = System.IO.Path.Combine(Ordner, "hist.db3");
            Sql(_hist, "CREATE TABLE T_HIST (" + Spalten + ");");
            string parameter = ParameterDatenbank(
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('PlatzQuelle', 'SQLite', '" + plaetze + "');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('HistQuelle', 'SQLite', '" + _hist + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId, " +
                "Historisierung_aktiv, Datenquelle_Historisierung, Tabelle_Historisierung) " +
                "VALUES ('Plaetze', 'Plätze', 'Platz', 'PlatzQuelle', 'plaetze', 'SELECT nr, name FROM plaetze', 'nr', 'name', FALSE, '', TRUE, 'HistQuelle', 'T_HIST');\n" +
                Feld("Plaetze", "nr", "Int64", 1) + Feld("Plaetze", "name", "String", 2) + Struktur("Plaetze"));
            using (syneVo.FormHaupt form = Hauptfenster(parameter, "Plaetze"))
            {
                Schreibmodus(form);
                Waehle(form, "name", "Dom");

                Assert.True(Sonderfunktion(form, "UDV: Historisierung: Datensätze initialisieren"));

                Assert.Single(Meldungen, m => m.StartsWith("Dauer: "));
                // ID_DATENSATZ comes from the configured key field, so Dom gets 8 even though
                // there is no column named id.
                Assert.Equal(new[] { "8|NR|8", "8|NAME|Dom" },
                             Zeilen(_hist, "SELECT ID_DATENSATZ, FELD, WERT FROM T_HIST ORDER BY rowid").Select(z => string.Join("|", z)));
                form.Close();
            }
        }

        [Fact]
        public void AlleAenderungenZeigenDieAuswahlhierarchie()
        {
            // A single record with land, region and city.
            _orte = System.IO.Path.Combine(Ordner, "orte.db3");
            Sql(_orte, "CREATE TABLE orte (id INTEGER PRIMARY KEY, land TEXT, region TEXT, stadt TEXT); INSERT INTO orte VALUES (1, 'NRW', 'Nord', 'Altona');");
            // Auswahlhierarchien "A" (land) und "B" (region > stadt), ohne Referenzfelder; die Stadt wurde am Tag nach der
            // Region geändert, zu einer früheren Uhrzeit
            _hist = System.IO.Path.Combine(Ordner, "hist.db3");
            // DATUM here carries a zero time part, while the clock time of each change is kept in
            // UHRZEIT.
            Sql(_hist, "CREATE TABLE T_HIST (" + Spalten + "); CREATE TABLE T_ARCHIV (" + Spalten + "); " +
                       "INSERT INTO T_HIST (DATENQUELLE, TABELLE, ID_UDV_TABELLE, ID_DATENSATZ, BEZEICHNER_DATENSATZ, FELD, FELD_ALIAS, WERT, AKTION, ART, DATUM, UHRZEIT, BENUTZER) VALUES " +
                       "('OrteQuelle', 'orte', 'Orte', '1', 'Ort: 1', 'region', 'region', 'Nord', 'Aktualisierung', 'manuell', '2024-03-01 00:00:00', '15:00:00', 'test'), " +
                       "('OrteQuelle', 'orte', 'Orte', '1', 'Ort: 1', 'stadt', 'stadt', 'Altona', 'Aktualisierung', 'manuell', '2024-03-02 00:00:00', '09:00:00', 'test');");
            // Hierarchy A holds land at level 1, and hierarchy B holds region at level 1 and city
            // at level 2. BezeichnerFeld is id, so the record shows as "Ort: 1".
            string parameter = ParameterDatenbank(
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('OrteQuelle', 'SQLite', '" + _orte + "');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('HistQuelle', 'SQLite', '" + _hist + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId, " +
                "Historisierung_aktiv, Datenquelle_Historisierung, Tabelle_Historisierung, Tabelle_Archivierung) " +
                "VALUES ('Orte', 'Orte', 'Ort', 'OrteQuelle', 'orte', 'SELECT id, land, region, stadt FROM orte', 'id', 'id', FALSE, '', TRUE, 'HistQuelle', 'T_HIST', 'T_ARCHIV');\n" +
                "INSERT INTO T_Sachdaten_Felder_Hierarchie (TabellenId, FeldName, Name, Stufe) VALUES ('Orte', 'land', 'A', 1);\n" +
                "INSERT INTO T_Sachdaten_Felder_Hierarchie (TabellenId, FeldName, Name, Stufe) VALUES ('Orte', 'region', 'B', 1);\n" +
                "INSERT INTO T_Sachdaten_Felder_Hierarchie (TabellenId, FeldName, Name, Stufe) VALUES ('Orte', 'stadt', 'B', 2);\n" +
                Feld("Orte", "id", "Int64", 1) + Feld("Orte", "land", "String", 2) + Feld("Orte", "region", "String", 3) + Feld("Orte", "stadt", "String", 4) + Struktur("Orte"));
            // This window stays in read mode, and the change overview still runs.
            using (syneVo.FormHaupt form = Hauptfenster(parameter, "Orte"))
            {
                string[] werte = null;
                DialogBedienen = f =>
                {
                    // Reads the fifth column of every row of the change window.
                    werte = f.Controls.OfType<DataGridView>().Single().Rows.Cast<DataGridViewRow>().Select(z => System.Convert.ToString(z.Cells[4].Value)).ToArray();
                    f.Close();
                };

                Assert.True(Sonderfunktion(form, "UDV: Historisierung: Alle Änderungen"));

                Assert.True(DialogBedienen == null, string.Join(" | ", Meldungen));
                Assert.Empty(Meldungen);
                // A single row is expected, with hierarchy B's values joined by " | " in level
                // order, region before city.
                Assert.Equal(new[] { "Nord | Altona" }, werte);
                form.Close();
            }
        }

        [Fact]
        public void AlleAenderungenWerdenGezeigt()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                string[] werte = null;
                DialogBedienen = f =>
                {
                    // Flattens every cell of every row into one array, so the assertions below do
                    // not depend on column positions.
                    werte = f.Controls.OfType<DataGridView>().Single().Rows.Cast<DataGridViewRow>()
                             .SelectMany(z => z.Cells.Cast<DataGridViewCell>().Select(c => System.Convert.ToString(c.Value))).ToArray();
                    f.Close();
                };

                Assert.True(Sonderfunktion(form, "UDV: Historisierung: Alle Änderungen"));

                Assert.True(DialogBedienen == null, string.Join(" | ", Meldungen));
                Assert.Empty(Meldungen);
                // Both seeded values must appear somewhere in the change window.
                Assert.Contains("Bonner", werte);
                Assert.Contains("Bonn", werte);
                form.Close();
            }
        }
    }
}
