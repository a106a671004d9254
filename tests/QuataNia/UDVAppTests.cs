/*
 * Checks that the export and the import special functions refuse to start while their Aktiv
 * parameter already holds 1. Anlegen writes the Aktiv flag, a rights flag of 0 and the path
 * parameters the chosen art needs, then creates an empty customer parameter database beside it. It
 * opens the main window in write mode. Afterwards Aktiv reads the flag back to show it was left
 * alone.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "UDV Apps: Formulare exportieren/importieren" über den Verteiler der Sonderfunktionen: läuft schon ein Export bzw.
    /// Import (Parameter "UDV Apps > Export/Import > Aktiv" = 1), wird gemeldet und nichts getan (die Läufe selbst:
    /// UDVAppBereichExportTests).
    /// </summary>
    public class UDVAppTests : QuataNiaTest
    {
        /// <summary>
        /// Parameter database path set by Anlegen and reused by Aktiv.
        /// </summary>
        private string _parameter;

        /// <param name="art">"Export" oder "Import"</param>
        private syneVo.FormHaupt Anlegen(string art, string aktiv)
        {
            _parameter = Path.Combine(Ordner, "Parameter", "syneVo.mdb");
            Directory.CreateDirectory(Path.Combine(Ordner, "Eingang"));
            Directory.CreateDirectory(Path.Combine(Ordner, "Ausgang"));
            // Export needs one output path, while import needs an input path and an output path.
            // The folders Eingang and Ausgang are created just above, so both paths exist.
            string pfade = art == "Export"
                ? "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('UDV Apps > Export > Pfad', '" + Path.Combine(Ordner, "Ausgang") + "');\n"
                : "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('UDV Apps > Import > Eingangspfad', '" + Path.Combine(Ordner, "Eingang") + "');\n" +
                  "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('UDV Apps > Import > Ausgangspfad', '" + Path.Combine(Ordner, "Ausgang") + "');\n";
            ParameterDatenbank(
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('UDV Apps > " + art + " > Aktiv', '" + aktiv + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('UDV Apps > " + art + " > Rechte setzen', '0');\n" +
                pfade +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Para', 'Access', '" + _parameter + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Datenquellen', 'Datenquellen', 'Datenquelle', 'Para', 'T_Daten_Quellen', 'SELECT Name, Provider FROM T_Daten_Quellen', 'Name', 'Name', FALSE, '');\n" +
                Feld("Datenquellen", "Name", "String", 1) + Feld("Datenquellen", "Provider", "String", 2) + Struktur("Datenquellen"));
            // syneVo_Kunde.mdb receives only an empty T_Allgemeine_Parameter table with Name as
            // its primary key.
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(Path.Combine(Ordner, "Parameter", "syneVo_Kunde.mdb"), "CREATE TABLE T_Allgemeine_Parameter (Name TEXT(255) PRIMARY KEY, Wert MEMO);\n");
            var form = Hauptfenster(_parameter, "Datenquellen");
            Schreibmodus(form);
            return form;
        }

        /// <summary>
        /// Returns the Wert of the single Aktiv row for art; Single fails if that row is missing or
        /// appears twice.
        /// </summary>
        private string Aktiv(string art)
        {
            return AccessZeilen(_parameter, "SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = 'UDV Apps > " + art + " > Aktiv'").Single()[0];
        }

        [Theory]
        [InlineData("Export", "exportieren")]
        [InlineData("Import", "importieren")]
        public void LaufenderLaufWirdNichtGestoert(string art, string verb)
        {
            using (syneVo.FormHaupt form = Anlegen(art, "1"))
            {
                // Expected to return false here, whereas in read mode other functions return true
                // after their message.
                Assert.False(Sonderfunktion(form, "UDV Apps: Formulare " + verb));

                Assert.Equal(new[] { "Es wird momentan schon ein " + art + " ausgeführt!\r\nProbieren Sie es in ein paar Minuten nochmal." }, Meldungen);
                // The flag is still 1, so a refused run does not reset it.
                Assert.Equal("1", Aktiv(art));
                form.Close();
            }
        }
    }
}
