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
        private const string Spalten = "ID_GUID TEXT, DATENQUELLE TEXT, TABELLE TEXT, ID_UDV_TABELLE TEXT, ID_DATENSATZ TEXT, BEZEICHNER_DATENSATZ TEXT, FELD TEXT, FELD_ALIAS TEXT, " +
                                       "FELD_INDEX INTEGER, WERT TEXT, AKTION TEXT, ART TEXT, HERKUNFT TEXT, DATUM TEXT, UHRZEIT TEXT, BENUTZER TEXT, ID_TRANSAKTION TEXT, NR_TRANSAKTION INTEGER, BEMERKUNGEN TEXT";

        private string _hist;

        private syneVo.FormHaupt Anlegen(bool mitSchnappschusstabelle)
        {
            string orte = System.IO.Path.Combine(Ordner, "orte.db3");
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
                Assert.Equal(new[] { "1|ID|1", "1|NAME|Aachen", "1|EINWOHNER|250000", "2|ID|2", "2|NAME|Bonn", "2|EINWOHNER|330000" },
                             Zeilen(_hist, "SELECT ID_DATENSATZ, FELD, WERT FROM T_SCHNAPP ORDER BY ID_DATENSATZ, FELD_INDEX").Select(z => string.Join("|", z)));

                Meldungen.Clear();
                string[] werte = null;
                DialogBedienen = f =>
                {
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
        public void OhneSchnappschusstabelleWirdGemeldet()
        {
            using (syneVo.FormHaupt form = Anlegen(false))
            {
                Assert.True(Sonderfunktion(form, "UDV: Historisierung: Schnappschuesse erstellen"));

                Assert.Equal(new[] { "Für die Tabelle 'Orte' ist keine Schnappschusstabelle eingetragen!", "Schnappschuesse erstellen fehlgeschlagen!" }, Meldungen);
                Assert.Empty(Zeilen(_hist, "SELECT * FROM T_SCHNAPP"));
                form.Close();
            }
        }
    }
}
