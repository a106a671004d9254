/*
 * Tests the snapshot functions on a SQLite place table with two rows. Setup adds a history
 * database whose history, archive and snapshot tables share one column layout, registers both
 * sources in the parameter database and opens the main window on "Orte". Each test calls either
 * snapshot creation or the snapshot window. The window's grid and text boxes are read inside
 * DialogBedienen handlers because the handler closes the window. Two tests fill T_SCHNAPP by hand,
 * adding a FELD_GRUPPE column first, to check which snapshot per record the window lists and what
 * a cell selection shows.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "UDV: Historisierung: Schnappschuesse erstellen" und "UDV: Historisierung: Schnappschüsse" über den Verteiler der
    /// Sonderfunktionen: für jede Tabelle mit "Schnappschuesse_erstellen" kommen alle Feldwerte aller Datensätze in ihre
    /// Schnappschusstabelle, das Fenster der Schnappschüsse listet sie je Datensatz; fehlt die Schnappschusstabelle, wird
    /// gemeldet.
    /// </summary>
    public class SchnappschuesseTests : QuataNiaTest
    {
        /// <summary>
        /// Column list shared by T_HIST, T_ARCHIV and T_SCHNAPP, so all three get the same layout.
        /// </summary>
        private const string Spalten = "ID_GUID TEXT, DATENQUELLE TEXT, TABELLE TEXT, ID_UDV_TABELLE TEXT, ID_DATENSATZ TEXT, BEZEICHNER_DATENSATZ TEXT, FELD TEXT, FELD_ALIAS TEXT, " +
                                       "FELD_INDEX INTEGER, WERT TEXT, AKTION TEXT, ART TEXT, HERKUNFT TEXT, DATUM TEXT, UHRZEIT TEXT, BENUTZER TEXT, ID_TRANSAKTION TEXT, NR_TRANSAKTION INTEGER, BEMERKUNGEN TEXT";

        /// <summary>
        /// History database path, set by Anlegen before any test reads T_SCHNAPP.
        /// </summary>
        private string _hist;

        /// <summary>
        /// With false, Tabelle_Schnappschuss is NULL while Schnappschuesse_erstellen stays TRUE.
        /// That gives the case where snapshots are wanted but have nowhere to go.
        /// </summary>
        private syneVo.FormHaupt Anlegen(bool mitSchnappschusstabelle)
        {
            string orte = System.IO.Path.Combine(Ordner, "orte.db3");
            // Two records with ids 1 and 2 and three fields each, hence six snapshot rows.
            Sql(orte, "CREATE TABLE orte (id INTEGER PRIMARY KEY, name TEXT, einwohner INTEGER); INSERT INTO orte VALUES (1, 'Aachen', 250000), (2, 'Bonn', 330000);");
            _hist = System.IO.Path.Combine(Ordner, "hist.db3");
            Sql(_hist, "CREATE TABLE T_HIST (" + Spalten + "); CREATE TABLE T_ARCHIV (" + Spalten + "); CREATE TABLE T_SCHNAPP (" + Spalten + ");");
            string parameter = ParameterDatenbank(
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('OrteQuelle', 'SQLite', '" + orte + "');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('HistQuelle', 'SQLite', '" + _hist + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId, " +
                "Historisierung_aktiv, Datenquelle_Historisierung, Tabelle_Historisierung, Tabelle_Archivierung, Tabelle_Schnappschuss, Schnappschuesse_erstellen) " +
                "VALUES ('Orte', 'Orte', 'Ort', 'OrteQuelle', 'orte', 'SELECT id, name, einwohner FROM orte', 'id', 'name', FALSE, '', TRUE, 'HistQuelle', 'T_HIST', 'T_ARCHIV', " +
                (mitSchnappschusstabelle ? "'T_SCHNAPP'" : "NULL") + ", TRUE);\n" +
                Feld("Orte", "id", "Int64", 1) + Feld("Orte", "name", "String", 2) + Feld("Orte", "einwohner", "Int64", 3) + Struktur("Orte"));
            return Hauptfenster(parameter, "Orte");
        }

        [Fact]
        public void SchnappschuesseAllerDatensaetze()
        {
            using (syneVo.FormHaupt form = Anlegen(true))
            {
                Assert.True(Sonderfunktion(form, "UDV: Historisierung: Schnappschuesse erstellen"));

                Assert.Equal(new[] { "Schnappschuesse erstellen durchgeführt." }, Meldungen);
                // Field names come back upper case. Within each record the rows follow FELD_INDEX,
                // which matches the Feld order id, name, einwohner.
                Assert.Equal(new[] { "1|ID|1", "1|NAME|Aachen", "1|EINWOHNER|250000", "2|ID|2", "2|NAME|Bonn", "2|EINWOHNER|330000" },
                             Zeilen(_hist, "SELECT ID_DATENSATZ, FELD, WERT FROM T_SCHNAPP ORDER BY ID_DATENSATZ, FELD_INDEX").Select(z => string.Join("|", z)));

                Meldungen.Clear();
                string[] werte = null;
                DialogBedienen = f =>
                {
                    // Flattens every cell of every grid on the form to strings, so the asserts
                    // only test for presence.
                    werte = f.Controls.OfType<DataGridView>().SelectMany(g => g.Rows.Cast<DataGridViewRow>())
                             .SelectMany(z => z.Cells.Cast<DataGridViewCell>().Select(c => System.Convert.ToString(c.Value))).ToArray();
                    f.Close();
                };
                Assert.True(Sonderfunktion(form, "UDV: Historisierung: Schnappschüsse"));

                Assert.True(DialogBedienen == null, string.Join(" | ", Meldungen));
                Assert.Contains("Aachen", werte);
                Assert.Contains("Bonn", werte);
                form.Close();
            }
        }

        [Fact]
        public void JederDatensatzEinmalMitSeinemNeuestenSchnappschuss()
        {
            using (syneVo.FormHaupt form = Anlegen(true))
            {
                // Aachen hat Schnappschüsse vom 1.3. und 1.1., Bonn einen vom 1.2. dazwischen
                Sql(_hist, "ALTER TABLE T_SCHNAPP ADD COLUMN FELD_GRUPPE TEXT; " +
                           "INSERT INTO T_SCHNAPP (DATENQUELLE, TABELLE, ID_UDV_TABELLE, ID_DATENSATZ, BEZEICHNER_DATENSATZ, FELD, FELD_INDEX, WERT, AKTION, ART, DATUM, UHRZEIT, BENUTZER, ID_TRANSAKTION, NR_TRANSAKTION) VALUES " +
                           "('OrteQuelle', 'orte', 'Orte', '1', 'Ort: Aachen', 'NAME', 1, 'Aachen', 'Schnappschuss', 'manuell', '2024-03-01 00:00:00', '10:00:00', 'test', 'T3', 3), " +
                           "('OrteQuelle', 'orte', 'Orte', '2', 'Ort: Bonn', 'NAME', 1, 'Bonn', 'Schnappschuss', 'manuell', '2024-02-01 00:00:00', '10:00:00', 'test', 'T2', 2), " +
                           "('OrteQuelle', 'orte', 'Orte', '1', 'Ort: Aachen', 'NAME', 1, 'Aix', 'Schnappschuss', 'manuell', '2024-01-01 00:00:00', '10:00:00', 'test', 'T1', 1);");
                string[] zeilen = null;
                DialogBedienen = f =>
                {
                    // Cell 5 holds the record id and cell 2 the date shown as dd.MM.yyyy, as the
                    // expected strings show.
                    zeilen = f.Controls.OfType<DataGridView>().Single().Rows.Cast<DataGridViewRow>().Select(z => z.Cells[5].Value + "|" + z.Cells[2].Value).ToArray();
                    f.Close();
                };
                Assert.True(Sonderfunktion(form, "UDV: Historisierung: Schnappschüsse"));

                Assert.True(DialogBedienen == null, string.Join(" | ", Meldungen));
                // Aachen appears once, with 01.03.2024 and not the older 01.01.2024 row inserted
                // after it. Bonn follows with its only snapshot.
                Assert.Equal(new[] { "1|01.03.2024", "2|01.02.2024" }, zeilen);
                form.Close();
            }
        }

        [Fact]
        public void KlickInEineZelleZeigtDieFeldwerte()
        {
            using (syneVo.FormHaupt form = Anlegen(true))
            {
                // One snapshot per record, so the grid has two rows, Aachen first as in the
                // previous test.
                Sql(_hist, "ALTER TABLE T_SCHNAPP ADD COLUMN FELD_GRUPPE TEXT; " +
                           "INSERT INTO T_SCHNAPP (DATENQUELLE, TABELLE, ID_UDV_TABELLE, ID_DATENSATZ, BEZEICHNER_DATENSATZ, FELD, FELD_INDEX, WERT, AKTION, ART, DATUM, UHRZEIT, BENUTZER, ID_TRANSAKTION, NR_TRANSAKTION) VALUES " +
                           "('OrteQuelle', 'orte', 'Orte', '1', 'Ort: Aachen', 'NAME', 1, 'Aachen', 'Schnappschuss', 'manuell', '2024-03-01 00:00:00', '10:00:00', 'test', 'T2', 2), " +
                           "('OrteQuelle', 'orte', 'Orte', '2', 'Ort: Bonn', 'NAME', 1, 'Bonn', 'Schnappschuss', 'manuell', '2024-02-01 00:00:00', '10:00:00', 'test', 'T1', 1);");
                string[] felder = null;
                DialogBedienen = f =>
                {
                    // Klick in eine Zelle von Bonn (nicht in den Zeilenkopf)
                    var raster = f.Controls.OfType<DataGridView>().Single();
                    // Setting CurrentCell to a data cell of row 1 (Bonn) selects that cell as a
                    // click would.
                    raster.CurrentCell = raster.Rows[1].Cells[0];
                    // Collects the text boxes in panels inside group boxes. The only expected text
                    // is the NAME value of the selected snapshot.
                    felder = f.Controls.OfType<GroupBox>().SelectMany(g => g.Controls.OfType<Panel>()).SelectMany(p => p.Controls.OfType<TextBox>()).Select(tb => tb.Text).ToArray();
                    f.Close();
                };
                Assert.True(Sonderfunktion(form, "UDV: Historisierung: Schnappschüsse"));

                Assert.True(DialogBedienen == null, string.Join(" | ", Meldungen));
                Assert.Empty(Meldungen);
                Assert.Equal(new[] { "Bonn" }, felder);
                form.Close();
            }
        }

        [Fact]
        public void OhneSchnappschusstabelleWirdGemeldet()
        {
            using (syneVo.FormHaupt form = Anlegen(false))
            {
                Assert.True(Sonderfunktion(form, "UDV: Historisierung: Schnappschuesse erstellen"));

                // Both messages are expected in this order: first the missing table, then the
                // failure.
                Assert.Equal(new[] { "Für die Tabelle 'Orte' ist keine Schnappschusstabelle eingetragen!", "Schnappschuesse erstellen fehlgeschlagen!" }, Meldungen);
                // Nothing reaches the snapshot table when it is not configured.
                Assert.Empty(Zeilen(_hist, "SELECT * FROM T_SCHNAPP"));
                form.Close();
            }
        }
    }
}
