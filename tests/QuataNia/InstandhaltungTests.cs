using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static Tests.Fenster;

namespace Tests.QuataNia
{
    /// <summary>
    /// "Instandhaltung: Intervalle (mit Meldung)" über den Verteiler der Sonderfunktionen (Datenquelle
    /// &lt;Kürzel&gt;_SACHINFO.NET im Oracle-Ersatz auf dem lokalen PostgreSQL): für ein Objekt ohne Durchführung wird der
    /// nächste Intervallbeginn als individueller Zeitpunkt eingetragen; ein Intervallbeginn, der kein Tag und Monat
    /// "TT.MM." ist, wird gemeldet und es wird nichts eingetragen. "Instandhaltung: Einrichtung" legt auf der gewählten
    /// Oracle-Datenquelle über das Einrichtungsfenster die Tabellen, Sichten und Auswahlfelder, in der Parameter-Datenbank
    /// die UDV-Tabellen mit Feldern und die Struktur unter dem Strukturcode an; ohne virtuellen Benutzer (Pflichtfeld)
    /// bleibt das Fenster offen und es wird nichts angelegt. Aus dem Einrichtungsfenster kommt die Sparte VIRTUELL in die
    /// Parameter.mdb des Auskunftssystems.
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

        /// <summary>
        /// Hauptfenster auf der UDV-Tabelle der Datenquellen, die Oracle-Datenquelle "IH" gewählt.
        /// </summary>
        private syneVo.FormHaupt Datenquellen(out string parameter)
        {
            parameter = System.IO.Path.Combine(Ordner, "Parameter", "syneVo.mdb");
            ParameterDatenbank(OracleDatenquelle("IH") +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Para', 'Access', '" + parameter + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Datenquellen', 'Datenquellen', 'Datenquelle', 'Para', 'T_Daten_Quellen', 'SELECT Name, Anmeldename FROM T_Daten_Quellen', 'Name', 'Name', FALSE, '');\n" +
                Feld("Datenquellen", "Name", "String", 1) + Feld("Datenquellen", "Anmeldename", "String", 2) + Struktur("Datenquellen"));
            var form = Hauptfenster(parameter, "Datenquellen");
            Waehle(form, "Name", "IH");
            Schreibmodus(form);
            return form;
        }

        private string[] OracleObjekte()
        {
            return OracleZeilen("SELECT table_name FROM information_schema.tables WHERE table_schema = '" + OracleBenutzer.ToLowerInvariant() + "' ORDER BY 1").Select(z => z[0]).ToArray();
        }

        /// <summary>
        /// "Instandhaltung: Einrichtung" auf der gewählten Datenquelle; bedienen bekommt das Einrichtungsfenster, sobald es
        /// modal offen ist (ausgeführt nach dem Takt des Fensterfängers, damit Meldungen dabei mitgelesen werden).
        /// </summary>
        private void Einrichten(syneVo.FormHaupt form, System.Action<Form> bedienen)
        {
            // Deskriptoren und Elemente der Grafik im Schema des virtuellen Benutzers (hier derselbe), auf die die Sichten verweisen
            OracleSql("CREATE TABLE T_DESKRIPTOR (ENUM NUMBER(15), NAME VARCHAR2(255), WERT VARCHAR2(2000))");
            OracleSql("CREATE TABLE T_ELEMENTE (ENUM NUMBER(15), XA NUMBER, YA NUMBER)");
            DialogBedienen = f => f.BeginInvoke((Action)(() => bedienen(f)));
            Assert.True(Sonderfunktion(form, "Instandhaltung: Einrichtung"));
        }

        private static void Klicken(Form f, string text)
        {
            Steuerelemente(f).OfType<Button>().Single(b => b.Text == text).PerformClick();
        }

        [Fact]
        public void InstandhaltungWirdEingerichtet()
        {
            string parameter;
            using (syneVo.FormHaupt form = Datenquellen(out parameter))
            {
                Einrichten(form, f =>
                {
                    Steuerelemente(f).OfType<TextBox>().Single(t => t.Text == "").Text = "30";
                    Klicken(f, "OK");
                });

                Assert.Empty(Meldungen);
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f.Text == "Instandhaltung einrichten");
                Assert.Equal(new[] { "t_deskriptor", "t_elemente", "t_ih_arbeiten_durchfuehrung", "t_ih_auswahlfelder", "t_ih_handbuecher", "t_ih_zeiten_individuell",
                                     "v_ih_arbeiten", "v_ih_arbeiten_dummy", "v_ih_aufwand_dummy", "v_ih_aufwand_gesamt", "v_ih_aufwand_zutun", "v_ih_gesamt", "v_ih_gesamt_dummy",
                                     "v_ih_objekte", "v_iha_dummy", "v_iho_dummy" }, OracleObjekte());
                Assert.True(System.Convert.ToInt32(OracleSql("SELECT COUNT(*) FROM T_IH_AUSWAHLFELDER")) > 0);
                Assert.Equal(9, AccessZeilen(parameter, "SELECT Id FROM T_Sachdaten_Tabellen WHERE Id LIKE 'Instandhaltung > %'").Count);
                Assert.True(AccessZeilen(parameter, "SELECT FeldName FROM T_Sachdaten_Felder WHERE TabellenId = 'Instandhaltung > anstehende Arbeiten'").Count > 0);
                Assert.Equal(new[] { "30|Instandhaltung|", "30.100|anstehende Arbeiten|Instandhaltung > anstehende Arbeiten" },
                             AccessZeilen(parameter, "SELECT Struktur, Titel, Tabelle FROM T_Tabellen_Struktur WHERE Struktur LIKE '30%' ORDER BY Struktur").Take(2).Select(z => string.Join("|", z)));
                form.Close();
            }
        }

        [Fact]
        public void OhneVirtuellenBenutzerWirdNichtsEingerichtet()
        {
            string parameter;
            bool offenGeblieben = false;
            using (syneVo.FormHaupt form = Datenquellen(out parameter))
            {
                Einrichten(form, f =>
                {
                    Steuerelemente(f).OfType<TextBox>().Single(t => t.Text == OracleBenutzer && !t.ReadOnly && t.Parent.Text == "Parameter").Text = " ";
                    Klicken(f, "OK");
                    offenGeblieben = f.Visible;
                    Klicken(f, "Abbrechen");
                });

                Assert.True(offenGeblieben);
                Assert.Equal(new[] { "Bitte füllen Sie die mit * gekennzeichneten Felder!" }, Meldungen);
                Assert.Equal(new[] { "t_deskriptor", "t_elemente" }, OracleObjekte());
                Assert.Empty(AccessZeilen(parameter, "SELECT Id FROM T_Sachdaten_Tabellen WHERE Id LIKE 'Instandhaltung > %'"));
                form.Close();
            }
        }

        [Fact]
        public void SparteVirtuellKommtInDieParameterMdb()
        {
            // Parameter.mdb des Auskunftssystems liegt einen Ordner über der Parameter-Datenbank
            string auskunft = System.IO.Path.Combine(Ordner, "Parameter.mdb");
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(auskunft, "CREATE TABLE T_AllgemeinePara (THEMA TEXT(255), PARAMETERNAME TEXT(255), PARAMETERWERT TEXT(255), BEMERKUNG TEXT(255), Id LONG, Gefroren BIT, Plotten BIT);\n");
            string parameter;
            using (syneVo.FormHaupt form = Datenquellen(out parameter))
            {
                Einrichten(form, f =>
                {
                    Klicken(f, "Parameter: Sparte VIRTUELL einfügen");
                    Klicken(f, "Abbrechen");
                });

                Assert.Empty(Meldungen);
                Assert.Equal(new[] { "~SDF-VERZEICHNIS|", "~SDF-VERZEICHNIS_SYVELIO|", "ORACLE-BENUTZER|" + OracleBenutzer, "ORACLE-PASSWORT|" + OracleBenutzer,
                                     "ORACLE-VERBINDUNGSSTRING|Provider=OraOLEDB.Oracle.1;Persist Security Info=False;Data Source=cyraria" },
                             AccessZeilen(auskunft, "SELECT PARAMETERNAME, PARAMETERWERT FROM T_AllgemeinePara WHERE THEMA = 'SPARTE_VIRTUELL'").Select(z => string.Join("|", z)));
                Assert.Empty(OracleObjekte().Where(t => t.StartsWith("t_ih")));
                form.Close();
            }
        }
    }
}
