using System;
using System.Linq;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "Instandhaltung: Intervalle (mit Meldung)" über den Verteiler der Sonderfunktionen (Datenquelle
    /// &lt;Kürzel&gt;_SACHINFO.NET im Oracle-Ersatz auf dem lokalen PostgreSQL): für ein Objekt ohne Durchführung wird der
    /// nächste Intervallbeginn als individueller Zeitpunkt eingetragen; ein Intervallbeginn, der kein Tag und Monat
    /// "TT.MM." ist, wird gemeldet und es wird nichts eingetragen.
    /// </summary>
    public class InstandhaltungTests : QuataNiaTest
    {
        private syneVo.FormHaupt Anlegen(string vonDatum)
        {
            OracleSql("CREATE TABLE T_IH_ARBEITEN_DURCHFUEHRUNG (ID_GUID VARCHAR2(50), IH_OBJEKT VARCHAR2(255), IH_ARBEIT VARCHAR2(255))");
            OracleSql("CREATE TABLE T_IH_ARBEITEN_INTERVALLE (ID_GUID VARCHAR2(50), ID_DURCHFUEHRUNG VARCHAR2(50), VON_DATUM VARCHAR2(20), BIS_DATUM VARCHAR2(20), ZEITRAHMEN VARCHAR2(20), ZEITRAHMEN_MANUELL VARCHAR2(20))");
            OracleSql("CREATE TABLE MV_IH_OBJEKTE (UDV_OBJEKTTABELLE VARCHAR2(255), UDV_OBJEKTNAME VARCHAR2(255), UDV_OBJEKTID VARCHAR2(50), IH_OBJEKTART VARCHAR2(255))");
            OracleSql("CREATE TABLE V_IH_ARBEITEN (IH_ARBEITART VARCHAR2(255), UDV_OBJEKTNAME VARCHAR2(255), IH_LETZTE_DURCHFUEHRUNG DATE)");
            OracleSql("CREATE TABLE T_IH_ZEITEN_INDIVIDUELL (ID_GUID VARCHAR2(50) DEFAULT 'neu', UDV_OBJEKTTABELLE VARCHAR2(255), UDV_OBJEKTID VARCHAR2(50), IH_ARBEITART VARCHAR2(255), ZEITPUNKT_INDIVIDUELL DATE, ZEITRAHMEN_MANUELL VARCHAR2(20))");
            OracleSql("INSERT INTO T_IH_ARBEITEN_DURCHFUEHRUNG VALUES ('D1', 'Pumpwerk', 'Wartung')");
            OracleSql("INSERT INTO T_IH_ARBEITEN_INTERVALLE (ID_GUID, ID_DURCHFUEHRUNG, VON_DATUM) VALUES ('I1', 'D1', '" + vonDatum + "')");
            OracleSql("INSERT INTO MV_IH_OBJEKTE VALUES ('Pumpwerke', 'PW Nord', 'P1', 'Pumpwerk')");
            string parameter = ParameterDatenbank(OracleDatenquelle("QN_SACHINFO.NET") +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('Kunde > Kürzel', 'QN');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Objekte', 'Objekte', 'Objekt', 'QN_SACHINFO.NET', 'MV_IH_OBJEKTE', 'SELECT UDV_OBJEKTID, UDV_OBJEKTNAME FROM MV_IH_OBJEKTE', 'UDV_OBJEKTID', 'UDV_OBJEKTNAME', TRUE, '');\n" +
                Feld("Objekte", "UDV_OBJEKTID", "String", 1, "Id") + Feld("Objekte", "UDV_OBJEKTNAME", "String", 2, "Name") + Struktur("Objekte"));
            return Hauptfenster(parameter, "Objekte");
        }

        private string[] Zeiten()
        {
            return OracleZeilen("SELECT UDV_OBJEKTTABELLE, UDV_OBJEKTID, IH_ARBEITART, TO_CHAR(ZEITPUNKT_INDIVIDUELL, 'DD.MM.YYYY') FROM T_IH_ZEITEN_INDIVIDUELL").Select(z => string.Join("|", z)).ToArray();
        }

        [Fact]
        public void NaechsterIntervallbeginnWirdEingetragen()
        {
            using (syneVo.FormHaupt form = Anlegen("01.01."))
            {
                Assert.True(Sonderfunktion(form, "Instandhaltung: Intervalle (mit Meldung)"));

                Assert.Equal(new[] { "Intervalle setzen durchgeführt." }, Meldungen);
                Assert.Equal(new[] { "Pumpwerke|P1|Wartung|01.01." + (DateTime.Now.Year + 1) }, Zeiten());
                form.Close();
            }
        }

        [Fact]
        public void IntervallbeginnOhneTagUndMonatWirdGemeldet()
        {
            using (syneVo.FormHaupt form = Anlegen("1.1."))
            {
                Assert.True(Sonderfunktion(form, "Instandhaltung: Intervalle (mit Meldung)"));

                Assert.Equal(new[] { "Fehler beim Ermitteln der Intervalle!" }, Meldungen);
                Assert.Empty(Zeiten());
                form.Close();
            }
        }
    }
}
