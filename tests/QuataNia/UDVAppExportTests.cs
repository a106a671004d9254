using System.IO;
using System.Linq;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "UDV Apps: Formulare exportieren" über den Verteiler der Sonderfunktionen: der Export (hier ohne Formulare)
    /// setzt während des Laufs den Parameter "UDV Apps > Export > Aktiv" und danach zurück und meldet sich mit seiner
    /// Version; läuft schon ein Export (Parameter 1), wird gemeldet und nichts getan.
    /// </summary>
    public class UDVAppExportTests : QuataNiaTest
    {
        private string _parameter;

        private syneVo.FormHaupt Anlegen(string aktiv)
        {
            _parameter = Path.Combine(Ordner, "Parameter", "syneVo.mdb");
            Directory.CreateDirectory(Path.Combine(Ordner, "Ausgang"));
            ParameterDatenbank(
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('UDV Apps > Export > Aktiv', '" + aktiv + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('UDV Apps > Export > Rechte setzen', '0');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('UDV Apps > Export > Pfad', '" + Path.Combine(Ordner, "Ausgang") + "');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Para', 'Access', '" + _parameter + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Datenquellen', 'Datenquellen', 'Datenquelle', 'Para', 'T_Daten_Quellen', 'SELECT Name, Provider FROM T_Daten_Quellen', 'Name', 'Name', FALSE, '');\n" +
                Feld("Datenquellen", "Name", "String", 1) + Feld("Datenquellen", "Provider", "String", 2) + Struktur("Datenquellen"));
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(Path.Combine(Ordner, "Parameter", "syneVo_Kunde.mdb"), "CREATE TABLE T_Allgemeine_Parameter (Name TEXT(255) PRIMARY KEY, Wert MEMO);\n");
            var form = Hauptfenster(_parameter, "Datenquellen");
            Schreibmodus(form);
            return form;
        }

        private string Aktiv()
        {
            return AccessZeilen(_parameter, "SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = 'UDV Apps > Export > Aktiv'").Single()[0];
        }

        [Fact]
        public void ExportLaeuftUndGibtDenParameterFrei()
        {
            using (syneVo.FormHaupt form = Anlegen("0"))
            {
                Assert.True(Sonderfunktion(form, "UDV Apps: Formulare exportieren"));

                Assert.StartsWith("Export durchgeführt. Build: ", Meldungen.Single());
                Assert.Equal("0", Aktiv());
                form.Close();
            }
        }

        [Fact]
        public void LaufenderExportWirdNichtGestoert()
        {
            using (syneVo.FormHaupt form = Anlegen("1"))
            {
                Assert.False(Sonderfunktion(form, "UDV Apps: Formulare exportieren"));

                Assert.Equal(new[] { "Es wird momentan schon ein Export ausgeführt!\r\nProbieren Sie es in ein paar Minuten nochmal." }, Meldungen);
                Assert.Equal("1", Aktiv());
                form.Close();
            }
        }
    }
}
