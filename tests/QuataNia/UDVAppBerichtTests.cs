using System.IO;
using System.Linq;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "UDV Apps: PDF erzeugen" über den Verteiler der Sonderfunktionen: auf einer Tabelle ohne Spalte ID_GUID (die
    /// Berichte werden über ID_GUID der gewählten Datensätze erzeugt) wird gemeldet und kein Bericht erzeugt.
    /// </summary>
    public class UDVAppBerichtTests : QuataNiaTest
    {
        private syneVo.FormHaupt Anlegen(string schluessel)
        {
            string daten = Path.Combine(Ordner, "app.db3");
            Sql(daten, "CREATE TABLE T_PROTOKOLLE (" + schluessel + " TEXT PRIMARY KEY, NAME TEXT); INSERT INTO T_PROTOKOLLE VALUES ('P1', 'Begehung');");
            string parameter = ParameterDatenbank(
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('App', 'SQLite', '" + daten + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Protokolle', 'Protokolle', 'Protokoll', 'App', 'T_PROTOKOLLE', 'SELECT " + schluessel + ", NAME FROM T_PROTOKOLLE', '" + schluessel + "', 'NAME', FALSE, '');\n" +
                Feld("Protokolle", schluessel, "String", 1, schluessel) + Feld("Protokolle", "NAME", "String", 2, "Name") + Struktur("Protokolle"));
            var form = Hauptfenster(parameter, "Protokolle");
            Waehle(form, "Name", "Begehung");
            return form;
        }

        [Fact]
        public void OhneSpalteIdGuidKeinBericht()
        {
            using (syneVo.FormHaupt form = Anlegen("NUMMER"))
            {
                Assert.False(Sonderfunktion(form, "UDV Apps: PDF erzeugen"));

                // Die Spaltensuche meldet selbst, danach meldet die Funktion noch einmal.
                Assert.Equal(new[] { "kann Spalte 'ID_GUID' nicht finden!", "kann Spalte 'ID_GUID' nicht finden!" }, Meldungen);
                form.Close();
            }
        }
    }
}
