using System.IO;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "UDV Apps: Datenbank entschlüsseln" über den Verteiler der Sonderfunktionen: die Funktion ist dem Hersteller
    /// vorbehalten (Kennung auf seinem Laufwerk); bei jedem anderen wird abgelehnt, ohne eine Datei zu erfragen.
    /// </summary>
    public class DatenbankEntschluesselnTests : QuataNiaTest
    {
        [Fact]
        public void OhneHerstellerkennungWirdAbgelehnt()
        {
            string parameter = Path.Combine(Ordner, "Parameter", "syneVo.mdb");
            ParameterDatenbank(
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Para', 'Access', '" + parameter + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Datenquellen', 'Datenquellen', 'Datenquelle', 'Para', 'T_Daten_Quellen', 'SELECT Name FROM T_Daten_Quellen', 'Name', 'Name', FALSE, '');\n" +
                Feld("Datenquellen", "Name", "String", 1) + Struktur("Datenquellen"));
            using (syneVo.FormHaupt form = Hauptfenster(parameter, "Datenquellen"))
            {
                DialogBedienen = f => f.Close();

                Assert.False(Sonderfunktion(form, "UDV Apps: Datenbank entschlüsseln"));

                Assert.Equal(new[] { "Diese Funktion kann nur von SYVELIO ausgeführt werden!" }, Meldungen);
                Assert.NotNull(DialogBedienen);
                form.Close();
            }
        }

        [Fact]
        public void OhneParametertabelleMeldetFehlerStattAbzustuerzen()
        {
            // Eine App-Datenbank ohne UDVParameter: die Prüfung, ob sie verschlüsselt ist, schlägt fehl
            string db = Path.Combine(Ordner, "App.db3");
            Sql(db, "CREATE TABLE UDVFormularWerte (Id INTEGER, TabellenId TEXT, ObjektId TEXT, FeldName TEXT, FeldWert TEXT)");

            Assert.False(new syneVo.DBEntschluesseln(db).Ausfuehren());
        }
    }
}
