using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static Tests.Fenster;

namespace Tests.QuataNia
{
    /// <summary>
    /// "Kupfer: Infrastruktur einrichten" über den Verteiler der Sonderfunktionen auf der UDV-Tabelle der Datenquellen
    /// (Oracle-Ersatz auf dem lokalen PostgreSQL): das Einrichtungsfenster legt für die gewählte Datenquelle die
    /// Oracle-Tabellen, die UDV-Tabellen mit Feldern, die Struktur unter dem Strukturcode und die Parameter an; ohne den
    /// Strom-Benutzer wird gemeldet und nichts angelegt. "LWL: Infrastruktur einrichten" legt ebenso Oracle-Tabellen und
    /// -Funktionen, Hauptprojekt, Auswahlfelder, Farbcodes, Reihenfolge und die UDV-Einträge an (ohne Hauptprojekt
    /// nichts), "Leerrohrverwaltung einrichten" die UDV-Tabellen, Sonderfunktionen, Referenzen und die Struktur (ohne
    /// Strom-Benutzer nichts). Ohne das Herstellerrecht (m_fgSYVELIO) wird das gemeldet; die Einrichtungen laufen ohne Log.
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
            Steuerelemente(fenster).OfType<TextBox>().Last(t => t.Text == "" && !t.ReadOnly).Text = "20";
            return fenster;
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
        public void LWLInfrastrukturWirdEingerichtet()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                // Tabellen des Strom- und des Fachschalen-Benutzers (hier der Benutzer des Tests), die Kunden und Fördertatbestände lesen.
                foreach (string t in new[] { "T_DESKRIPTOR (ENUM NUMBER(10), NAME VARCHAR2(50), WERT VARCHAR2(255))", "T_LAYER (LAYER_ID NUMBER(10), LAYERNAME VARCHAR2(255))",
                                             "T_ELEMENTE (ENUM NUMBER(10), TYP VARCHAR2(2), LAYER_ID NUMBER(10), PAR_T_01 VARCHAR2(50), PAR_D_01 VARCHAR2(50), PAR_D_02 NUMBER(10), PAR_D_03 NUMBER(10))",
                                             "T_RELATION (ENUM_MASTER NUMBER(10), ENUM_DETAIL NUMBER(10))", "T_LTGDEF (LBZ VARCHAR2(50), TYP VARCHAR2(50), QUERSCHNITT VARCHAR2(50))" })
                    OracleSql("CREATE TABLE " + t);
                Form fenster = Einrichtungsfenster(form, "LWL Infrastruktur einrichten");
                Steuerelemente(fenster).OfType<TextBox>().First(t => t.Text == "" && !t.ReadOnly).Text = "Netz";
                Steuerelemente(fenster).OfType<Button>().Single(b => b.Text == "OK").PerformClick();

                // Ohne das Herstellerrecht wird gemeldet, die Einrichtung läuft ohne Log weiter.
                Assert.Equal(new[] { "Sie haben keine Berechtigung diese Funktion auszuführen." }, Meldungen);
                Assert.DoesNotContain(fenster, Application.OpenForms.Cast<Form>());
                Assert.Equal(19, OracleTabellen().Count(t => t.StartsWith("t_lwl_")));
                Assert.Equal(2, System.Convert.ToInt32(OracleSql("SELECT LWL_FASER_INDEX(14) FROM DUAL")));
                Assert.Equal("Netz", OracleSql("SELECT NAME FROM T_LWL_PROJEKTE"));
                Assert.Equal(702, System.Convert.ToInt32(OracleSql("SELECT COUNT(*) FROM T_LWL_VWG_REIHENFOLGE")));
                Assert.Equal(7, Anzahl("SELECT COUNT(*) FROM T_Sachdaten_Tabellen WHERE Id LIKE 'Telekomm > LWL > %'"));
                Assert.Equal(7, Anzahl("SELECT COUNT(*) FROM (SELECT DISTINCT TabellenId FROM T_Sachdaten_Felder WHERE TabellenId LIKE 'Telekomm > LWL > %')"));
                Assert.Equal(10, Anzahl("SELECT COUNT(*) FROM T_Untertabellen_Referenzen WHERE Id_Muttertabelle LIKE 'Telekomm > LWL > Netz > %'"));
                Assert.Equal(22, Anzahl("SELECT COUNT(*) FROM T_Vwg_Sonderfunktionen WHERE TabellenId LIKE 'Telekomm > LWL > %'"));
                Assert.Equal(new[] { "20|LWL-Infrastruktur|", "20.10|Projekte|Telekomm > LWL > Projekte", "20.20|Dienste|Telekomm > LWL > Netz > Dienste", "20.30|Kabel|Telekomm > LWL > Netz > Kabel",
                                     "20.40|Knoten|Telekomm > LWL > Netz > Knoten", "20.50|Strecken|Telekomm > LWL > Strecken", "20.80|Förderung|", "20.80.10|Anträge|Telekomm > LWL > Förderanträge",
                                     "20.80.20|Tatbestände|Telekomm > LWL > Fördertatbestände", "20.90|Verwaltung|", "20.90.10|Auswahlfelder|Telekomm > LWL > Auswahlfelder",
                                     "20.90.15|Farbcodes|Telekomm > LWL > Farbcodes", "20.90.20|Kunden|Telekomm > LWL > Kunden" },
                             AccessZeilen(_parameter, "SELECT Struktur, Titel, Tabelle FROM T_Tabellen_Struktur WHERE Struktur LIKE '20%' ORDER BY Struktur").Select(z => string.Join("|", z)));
                form.Close();
            }
        }

        [Fact]
        public void LWLOhneHauptprojektWirdNichtsEingerichtet()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                Form fenster = Einrichtungsfenster(form, "LWL Infrastruktur einrichten");
                Meldungen.Clear();
                Steuerelemente(fenster).OfType<Button>().Single(b => b.Text == "OK").PerformClick();

                Assert.Equal(new[] { "Bitte füllen Sie die mit * gekennzeichneten Felder!" }, Meldungen);
                Assert.Contains(fenster, Application.OpenForms.Cast<Form>());
                Assert.Equal(new[] { "t_vorhanden" }, OracleTabellen());
                Assert.Equal(0, Anzahl("SELECT COUNT(*) FROM T_Sachdaten_Tabellen WHERE Id LIKE 'Telekomm > LWL > %'"));
                fenster.Close();
                form.Close();
            }
        }

        [Fact]
        public void LeerrohrverwaltungWirdEingerichtet()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                Schreibmodus(form);
                DialogBedienen = d =>
                {
                    Steuerelemente(d).OfType<TextBox>().Last().Text = "20";
                    Steuerelemente(d).OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                };

                Assert.True(Sonderfunktion(form, "Leerrohrverwaltung einrichten"));

                Assert.Equal(new[] { "Sie haben keine Berechtigung diese Funktion auszuführen.", "Die Leerrohrverwaltung wurde eingerichtet." }, Meldungen);
                Assert.Equal(24, Anzahl("SELECT COUNT(*) FROM T_Sachdaten_Tabellen WHERE Id LIKE 'Telekomm > Leerrohre%'"));
                Assert.Equal(12, Anzahl("SELECT COUNT(*) FROM T_Vwg_Sonderfunktionen WHERE TabellenId LIKE 'Telekomm > Leerrohre%'"));
                Assert.Equal(6, Anzahl("SELECT COUNT(*) FROM T_Untertabellen_Referenzen WHERE Id_Muttertabelle LIKE 'Telekomm > Leerrohre%'"));
                Assert.Equal(new[] { "20|Leerrohrverwaltung|", "20.10|Leerrohre|Telekomm > Leerrohre", "20.20|MRV-Muffen|Telekomm > Leerrohre > MRV", "20.99|Verwaltung|",
                                     "20.99.10|Auswahlfelder|Telekomm > Leerrohre > Verwaltung > Auswahlfelder" },
                             AccessZeilen(_parameter, "SELECT Struktur, Titel, Tabelle FROM T_Tabellen_Struktur WHERE Struktur LIKE '20%' ORDER BY Struktur").Select(z => string.Join("|", z)));
                form.Close();
            }
        }

        [Fact]
        public void LeerrohrverwaltungOhneStromBenutzerWirdNichtsEingerichtet()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                Schreibmodus(form);
                DialogBedienen = d =>
                {
                    Steuerelemente(d).OfType<TextBox>().First().Text = "";
                    // Die erneute Abfrage wird abgebrochen.
                    DialogBedienen = d2 => Steuerelemente(d2).OfType<Button>().Single(b => b.Text == "Abbrechen").PerformClick();
                    Steuerelemente(d).OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                };

                Assert.False(Sonderfunktion(form, "Leerrohrverwaltung einrichten"));

                Assert.Equal(new[] { "Sie haben keine Berechtigung diese Funktion auszuführen.", "Bitte füllen Sie die mit * gekennzeichneten Felder!" }, Meldungen);
                Assert.Equal(0, Anzahl("SELECT COUNT(*) FROM T_Sachdaten_Tabellen WHERE Id LIKE 'Telekomm > Leerrohre%'"));
                form.Close();
            }
        }
    }
}
