/*
 * Sets up a parameter database whose table list shows its own data sources, selects the data
 * source TK and runs the special function for the app log table, once in write mode and once in
 * read mode. Anlegen builds this fixture and keeps the parameter path in _parameter. UDVFelder and
 * the direct queries then use that path to read back the field rows and the tree row the function
 * wrote.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "UDV Apps: Protokolltabelle anlegen" über den Verteiler der Sonderfunktionen auf der UDV-Tabelle der Datenquellen
    /// (Oracle-Ersatz auf dem lokalen PostgreSQL): für die gewählte Datenquelle entsteht die Protokolltabelle in ihrem
    /// Schema und die UDV-Tabelle mit Feldern und Platz im Tabellenbaum; im Lesemodus entsteht nichts.
    /// </summary>
    public class UDVAppProtokollTests : QuataNiaTest
    {
        /// <summary>
        /// Path of the parameter database. Anlegen sets it and UDVFelder reads it, so each test has
        /// to call Anlegen first.
        /// </summary>
        private string _parameter;

        private syneVo.FormHaupt Anlegen()
        {
            _parameter = Path.Combine(Ordner, "Parameter", "syneVo.mdb");
            // Puts one existing table into the data source's schema before the function runs;
            // neither test checks this table afterwards.
            OracleSql("CREATE TABLE T_VORHANDEN (ID NUMBER(10))");
            // The data source TK from OracleDatenquelle sits beside Para, which is the parameter
            // database itself. Datenquellen reads T_Daten_Quellen through Para, so the grid lists
            // both rows and TK can be selected.
            ParameterDatenbank(OracleDatenquelle("TK") +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Para', 'Access', '" + _parameter + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Datenquellen', 'Datenquellen', 'Datenquelle', 'Para', 'T_Daten_Quellen', 'SELECT Name, Anmeldename FROM T_Daten_Quellen', 'Name', 'Name', FALSE, '');\n" +
                Feld("Datenquellen", "Name", "String", 1) + Feld("Datenquellen", "Anmeldename", "String", 2) + Struktur("Datenquellen"));
            var form = Hauptfenster(_parameter, "Datenquellen");
            // Selecting the row with Name = TK makes TK the data source the special function works
            // on.
            Waehle(form, "Name", "TK");
            return form;
        }

        private string[] UDVFelder()
        {
            // Field names of the UDV table with id 'Verwaltung > UDV > App Protokoll', sorted by
            // name so the comparison does not depend on insert order. Empty when that table was
            // never configured.
            return AccessZeilen(_parameter, "SELECT FeldName FROM T_Sachdaten_Felder WHERE TabellenId = 'Verwaltung > UDV > App Protokoll' ORDER BY FeldName").Select(z => z[0]).ToArray();
        }

        [Fact]
        public void ProtokolltabelleEntstehtImSchemaDerDatenquelle()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                // Without write mode the function only reports, as ImLesemodusEntstehtNichts
                // shows.
                Schreibmodus(form);

                Assert.True(Sonderfunktion(form, "UDV Apps: Protokolltabelle anlegen"));

                Assert.Equal(new[] { "Protokolltabelle angelegt." }, Meldungen);
                // A count of 0 shows that the table exists, empty, in the schema named
                // OracleBenutzer; a missing table would make the query fail rather than return 0.
                Assert.Equal(0, System.Convert.ToInt32(OracleSql("SELECT COUNT(*) FROM " + OracleBenutzer + ".T_UDV_APPS_PROTOKOLL")));
                Assert.Equal(new[] { "ANZAHL_DATEN", "ART", "BEGINN", "BEGINN_TEXT", "BENUTZER", "BEREICH", "ENDE", "ENDE_TEXT", "ID_GUID", "OBJEKT", "PROTOKOLL", "STATUS" }, UDVFelder());
                // Expects exactly one row: data source, table and structure joined by '|'. Because
                // of the join on s.Tabelle = t.Id, the row only exists when the UDV table also has
                // its entry in T_Tabellen_Struktur.
                Assert.Equal(new[] { OracleBenutzer + ".NET|T_UDV_APPS_PROTOKOLL|10.900.115.105" },
                             AccessZeilen(_parameter, "SELECT t.Datenquelle, t.Tabelle, s.Struktur FROM T_Sachdaten_Tabellen t, T_Tabellen_Struktur s WHERE s.Tabelle = t.Id AND t.Id = 'Verwaltung > UDV > App Protokoll'").Select(z => string.Join("|", z)));
                form.Close();
            }
        }

        [Fact]
        public void ImLesemodusEntstehtNichts()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                Assert.True(Sonderfunktion(form, "UDV Apps: Protokolltabelle anlegen"));

                Assert.Equal(new[] { "Funktion ist nur im Schreibmodus ausführbar!" }, Meldungen);
                Assert.Empty(UDVFelder());
                // upper() makes the lookup in information_schema match the table name in any
                // letter case.
                Assert.Equal(0, System.Convert.ToInt32(OracleSql("SELECT COUNT(*) FROM information_schema.tables WHERE upper(table_name) = 'T_UDV_APPS_PROTOKOLL'")));
                form.Close();
            }
        }
    }
}
