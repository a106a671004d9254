/*
 * Tests refreshing a materialized view through the special function on the local database used in
 * place of Oracle. The constructor creates a cable table and a view that counts its rows, then
 * inserts two rows afterwards, so the view still holds 0. Anlegen registers the view-management
 * table as the UDV table "Sichten" with the view name given per test, and selects row 7. A refresh
 * shows as the count rising to 2 and as the Stand column.
 */
using System;
using System.Linq;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// Materialisierte Sichten über den Verteiler der Sonderfunktionen ("UDV: Sichten aktualisieren" auf der
    /// Verwaltungstabelle der Sichten; Oracle-Ersatz auf dem lokalen PostgreSQL): die gewählte Sicht wird neu
    /// befüllt und ihr Stand eingetragen; eine Sicht, die es nicht gibt, wird als Fehler gemeldet und vermerkt.
    /// </summary>
    public class SichtenTests : QuataNiaTest
    {
        private string _parameter;

        /// <summary>
        /// The view is built before the inserts, so its stored count stays 0 until a refresh. xUnit
        /// runs the constructor again for each test.
        /// </summary>
        public SichtenTests()
        {
            OracleSql("CREATE TABLE T_KABEL (ID NUMBER(10) PRIMARY KEY)");
            OracleSql("CREATE MATERIALIZED VIEW MV_KABEL_ANZAHL AS SELECT COUNT(*) AS ANZAHL FROM T_KABEL");
            OracleSql("INSERT INTO T_KABEL (ID) VALUES (1)");
            OracleSql("INSERT INTO T_KABEL (ID) VALUES (2)");
        }

        /// <summary>
        /// Verwaltungstabelle T_Vwg_MaterialisierteSichten (in der Parameter-Datenbank, als UDV-Tabelle "Sichten") mit
        /// der Sicht <paramref name="sicht"/> der Oracle-Datenquelle; Hauptfenster im Schreibmodus, die Sicht gewählt.
        /// </summary>
        private syneVo.FormHaupt Anlegen(string sicht)
        {
            _parameter = System.IO.Path.Combine(Ordner, "Parameter", "syneVo.mdb");
            // Row 7 names the view under data source MvOracle. "Para" lets the same parameter file
            // serve as the data source of the "Sichten" table.
            ParameterDatenbank(
                "INSERT INTO T_Vwg_MaterialisierteSichten (Id, Thema, Prioritaet, Datenquelle, Sicht, Art, Zyklus) VALUES (7, 'TK', 1, 'MvOracle', '" + sicht + "', 'nur Sicht', 'täglich');\n" +
                OracleDatenquelle("MvOracle") +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Para', 'Access', '" + _parameter + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Sichten', 'Sichten', 'Sicht', 'Para', 'T_Vwg_MaterialisierteSichten', 'SELECT Id, Sicht, Stand FROM T_Vwg_MaterialisierteSichten', 'Id', 'Sicht', FALSE, '');\n" +
                Feld("Sichten", "Id", "String", 1) + Feld("Sichten", "Sicht", "String", 2) + Feld("Sichten", "Stand", "String", 3) + Struktur("Sichten"));
            // A customer parameter database with only T_Allgemeine_Parameter is created before the
            // window opens.
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(System.IO.Path.Combine(Ordner, "Parameter", "syneVo_Kunde.mdb"), "CREATE TABLE T_Allgemeine_Parameter (Name TEXT(255) PRIMARY KEY, Wert MEMO);\n");
            var form = Hauptfenster(_parameter, "Sichten");
            Schreibmodus(form);
            // Selects row 7, the only view entry, before any special function runs.
            Waehle(form, "Id", "7");
            return form;
        }

        private string Stand()
        {
            // Single throws unless row 7 exists exactly once.
            return AccessZeilen(_parameter, "SELECT Stand FROM T_Vwg_MaterialisierteSichten WHERE Id = 7").Single()[0];
        }

        private int Anzahl()
        {
            return Convert.ToInt32(OracleSql("SELECT ANZAHL FROM MV_KABEL_ANZAHL"));
        }

        [Fact]
        public void GewaehlteSichtWirdNeuBefuellt()
        {
            using (syneVo.FormHaupt form = Anlegen("MV_KABEL_ANZAHL"))
            {
                // Still 0 despite the two inserted rows, since the view has not been refreshed
                // yet.
                Assert.Equal(0, Anzahl());

                Assert.True(Sonderfunktion(form, "UDV: Sichten aktualisieren"));

                Assert.Equal(new[] { "Sichten aktualisieren durchgeführt." }, Meldungen);
                Assert.Equal(2, Anzahl());
                Assert.Equal("OK", Stand());
                form.Close();
            }
        }

        [Fact]
        public void UnbekannteSichtWirdAlsFehlerVermerkt()
        {
            using (syneVo.FormHaupt form = Anlegen("MV_GIBTSNICHT"))
            {
                // The call still yields true. The failure shows only in the message, in Stand set
                // to "Fehler" and in the count staying 0.
                Assert.True(Sonderfunktion(form, "UDV: Sichten aktualisieren"));

                Assert.Contains("Sichten aktualisieren fehlgeschlagen!", Meldungen);
                Assert.Equal("Fehler", Stand());
                Assert.Equal(0, Anzahl());
                form.Close();
            }
        }
    }
}
