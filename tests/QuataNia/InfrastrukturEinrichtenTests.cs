using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "Kupfer: Infrastruktur einrichten" über den Verteiler der Sonderfunktionen auf der UDV-Tabelle der Datenquellen
    /// (Oracle-Ersatz auf dem lokalen PostgreSQL): das Einrichtungsfenster legt für die gewählte Datenquelle die
    /// Oracle-Tabellen, die UDV-Tabellen mit Feldern, die Struktur unter dem Strukturcode und die Parameter an; ohne den
    /// Strom-Benutzer wird gemeldet und nichts angelegt. "LWL: Infrastruktur einrichten" und "Leerrohrverwaltung
    /// einrichten" öffnen ohne das Herstellerrecht (m_fgSYVELIO) nichts.
    /// </summary>
    public class InfrastrukturEinrichtenTests : QuataNiaTest
    {
        private string _parameter;

        /// <summary>
        /// Einrichtungsfenster für die gewählte Oracle-Datenquelle "TK", Strukturcode 20.
        /// </summary>
        private Form Einrichtungsfenster(syneVo.FormHaupt form, string titel)
        {
            Schreibmodus(form);
            Assert.True(Sonderfunktion(form, titel.Substring(0, titel.IndexOf(' ')) + ": Infrastruktur einrichten"));
            Form fenster = Application.OpenForms.Cast<Form>().Single(f => f.Text == titel);
            Steuerelemente(fenster).OfType<TextBox>().Single(t => t.Text == "" && !t.ReadOnly).Text = "20";
            return fenster;
        }

        private static System.Collections.Generic.IEnumerable<Control> Steuerelemente(Control c)
        {
            foreach (Control k in c.Controls)
            {
                yield return k;
                foreach (Control e in Steuerelemente(k)) yield return e;
            }
        }

        private syneVo.FormHaupt Anlegen()
        {
            _parameter = Path.Combine(Ordner, "Parameter", "syneVo.mdb");
            OracleSql("CREATE TABLE T_VORHANDEN (ID NUMBER(10))");
            ParameterDatenbank(OracleDatenquelle("TK") +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Para', 'Access', '" + _parameter + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Datenquellen', 'Datenquellen', 'Datenquelle', 'Para', 'T_Daten_Quellen', 'SELECT Name, Anmeldename FROM T_Daten_Quellen', 'Name', 'Name', FALSE, '');\n" +
                Feld("Datenquellen", "Name", "String", 1) + Feld("Datenquellen", "Anmeldename", "String", 2) + Struktur("Datenquellen"));
            var form = Hauptfenster(_parameter, "Datenquellen");
            Waehle(form, "Name", "TK");
            return form;
        }

        private int Anzahl(string sql)
        {
            return int.Parse(AccessZeilen(_parameter, sql).Single()[0]);
        }

        private string[] OracleTabellen()
        {
            return OracleZeilen("SELECT table_name FROM information_schema.tables WHERE table_schema = '" + OracleBenutzer.ToLowerInvariant() + "' ORDER BY 1").Select(z => z[0]).ToArray();
        }

        [Fact]
        public void KupferInfrastrukturWirdEingerichtet()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                Form fenster = Einrichtungsfenster(form, "Kupfer Infrastruktur einrichten");
                Steuerelemente(fenster).OfType<Button>().Single(b => b.Text == "OK").PerformClick();

                // Ohne das Herstellerrecht wird gemeldet, die Einrichtung läuft ohne Log weiter.
                Assert.Equal(new[] { "Sie haben keine Berechtigung diese Funktion auszuführen." }, Meldungen);
                Assert.DoesNotContain(fenster, Application.OpenForms.Cast<Form>());
                Assert.Equal(new[] { "t_cu_auswahlfelder", "t_cu_dienste", "t_cu_dienste_fasern", "t_cu_dienste_untergeordnet", "t_cu_dienste_verfolgen", "t_cu_kabel", "t_cu_kabel_fasern",
                                     "t_cu_knoten", "t_cu_rangier_felder", "t_cu_rangier_steckplaetze", "t_cu_rangier_steckplatz_verb", "t_cu_vwg_reihenfolge", "t_vorhanden" }, OracleTabellen());
                Assert.Equal(702, System.Convert.ToInt32(OracleSql("SELECT COUNT(*) FROM T_CU_VWG_REIHENFOLGE")));
                Assert.Equal(31, Anzahl("SELECT COUNT(*) FROM T_Sachdaten_Tabellen WHERE Id LIKE 'Telekomm > Kupfer > %'"));
                Assert.True(Anzahl("SELECT COUNT(*) FROM T_Sachdaten_Felder WHERE TabellenId = 'Telekomm > Kupfer > Kabel > Fasern'") > 0);
                Assert.Equal(new[] { "20|Kupfer-Infrastruktur|", "20.10|Knoten|Telekomm > Kupfer > Knoten", "20.20|Kabel|Telekomm > Kupfer > Kabel", "20.30|Dienste|Telekomm > Kupfer > Dienste",
                                     "20.40|Verwaltung|", "20.40.10|Auswahlfelder|Telekomm > Kupfer > Auswahlfelder" },
                             AccessZeilen(_parameter, "SELECT Struktur, Titel, Tabelle FROM T_Tabellen_Struktur WHERE Struktur LIKE '20%' ORDER BY Struktur").Select(z => string.Join("|", z)));
                form.Close();
            }
        }

        [Fact]
        public void OhneStromBenutzerWirdNichtsEingerichtet()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                Form fenster = Einrichtungsfenster(form, "Kupfer Infrastruktur einrichten");
                Steuerelemente(fenster).OfType<TextBox>().First(t => t.Text == OracleBenutzer && !t.ReadOnly).Text = "";
                Meldungen.Clear();
                Steuerelemente(fenster).OfType<Button>().Single(b => b.Text == "OK").PerformClick();

                Assert.Equal(new[] { "Bitte füllen Sie die mit * gekennzeichneten Felder!" }, Meldungen);
                Assert.Contains(fenster, Application.OpenForms.Cast<Form>());
                Assert.Equal(new[] { "t_vorhanden" }, OracleTabellen());
                Assert.Equal(0, Anzahl("SELECT COUNT(*) FROM T_Sachdaten_Tabellen WHERE Id LIKE 'Telekomm > Kupfer > %'"));
                fenster.Close();
                form.Close();
            }
        }

        [Fact]
        public void LWLInfrastrukturNurMitHerstellerrecht()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                Schreibmodus(form);

                Assert.False(Sonderfunktion(form, "LWL: Infrastruktur einrichten"));

                Assert.Equal(new[] { "Sie haben keine Berechtigung diese Funktion auszuführen." }, Meldungen);
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f.Text == "LWL Infrastruktur einrichten");
                Assert.Equal(new[] { "t_vorhanden" }, OracleTabellen());
                form.Close();
            }
        }

        [Fact]
        public void LeerrohrverwaltungNurMitHerstellerrecht()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                Schreibmodus(form);

                Assert.False(Sonderfunktion(form, "Leerrohrverwaltung einrichten"));

                Assert.Equal(new[] { "Sie haben keine Berechtigung diese Funktion auszuführen." }, Meldungen);
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f.Text.StartsWith("Leerrohrverwaltung einrichten"));
                Assert.Equal(0, Anzahl("SELECT COUNT(*) FROM T_Sachdaten_Tabellen WHERE Id LIKE 'Telekomm > Leerrohre%'"));
                form.Close();
            }
        }
    }
}
