using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "IMS CU Migration: Verzweigungen finden" über den Verteiler der Sonderfunktionen auf der UDV-Tabelle der
    /// Datenquellen (Oracle-Ersatz auf dem lokalen PostgreSQL): ein Dienst, der an einem Knoten öfter als zweimal belegt
    /// ist, kommt ins Protokoll im Temp-Ordner; ohne solche Belegung wird "Keine Verzweigungen gefunden." gemeldet und
    /// kein Protokoll geschrieben. Ohne das Herstellerrecht meldet das Programm das zuerst und läuft ohne Log weiter.
    /// "IMS LWL Migration: Prüfung" schreibt alle Befunde (doppelte Knoten und Kabel, Kabelenden, zweifelhafte
    /// Anschlussnummern und Faseranzahlen) in ein Protokoll.
    /// </summary>
    public class IMSMigrationTests : QuataNiaTest
    {
        private readonly HashSet<string> _alteProtokolle = new HashSet<string>(Directory.GetFiles(Path.GetTempPath(), "IMS*.log"));
        // Eigene Bezeichnung, damit Protokolle anderer gleichzeitiger Läufe im gemeinsamen Temp-Ordner nicht mitzählen.
        private readonly string _verteiler = "Verteiler " + System.Guid.NewGuid().ToString("N").Substring(0, 8);

        private syneVo.FormHaupt Anlegen(int belegungenD1)
        {
            OracleSql("CREATE TABLE T_IMS_FERNMELDE_KNOTEN_BELEG (ID NUMBER(10) PRIMARY KEY, ID_KNOTEN VARCHAR2(50), BEZEICHNUNG VARCHAR2(255), DIENST VARCHAR2(50))");
            int id = 0;
            for (int i = 0; i < belegungenD1; i++)
                OracleSql("INSERT INTO T_IMS_FERNMELDE_KNOTEN_BELEG VALUES (" + ++id + ", 'K1', '" + _verteiler + "', 'D1')");
            OracleSql("INSERT INTO T_IMS_FERNMELDE_KNOTEN_BELEG VALUES (" + ++id + ", 'K2', 'Verteiler 2', 'D2')");
            OracleSql("INSERT INTO T_IMS_FERNMELDE_KNOTEN_BELEG VALUES (" + ++id + ", 'K2', 'Verteiler 2', 'D2')");
            OracleSql("INSERT INTO T_IMS_FERNMELDE_KNOTEN_BELEG VALUES (" + ++id + ", 'K2', 'Verteiler 2', NULL)");
            return Datenquellen();
        }

        /// <summary>
        /// Hauptfenster auf der UDV-Tabelle der Datenquellen, die Oracle-Datenquelle "IMS" gewählt, im Schreibmodus.
        /// </summary>
        private syneVo.FormHaupt Datenquellen()
        {
            string parameter = Path.Combine(Ordner, "Parameter", "syneVo.mdb");
            ParameterDatenbank(OracleDatenquelle("IMS") +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Para', 'Access', '" + parameter + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Datenquellen', 'Datenquellen', 'Datenquelle', 'Para', 'T_Daten_Quellen', 'SELECT Name, Anmeldename FROM T_Daten_Quellen', 'Name', 'Name', FALSE, '');\n" +
                Feld("Datenquellen", "Name", "String", 1) + Feld("Datenquellen", "Anmeldename", "String", 2) + Struktur("Datenquellen"));
            var form = Hauptfenster(parameter, "Datenquellen");
            Waehle(form, "Name", "IMS");
            Schreibmodus(form);
            return form;
        }

        private List<string> NeueProtokolle(string muster = "IMSVerzweigungenErmitteln_*.log")
        {
            return Directory.GetFiles(Path.GetTempPath(), muster).Where(f => !_alteProtokolle.Contains(f) && File.ReadAllText(f).Contains(_verteiler)).ToList();
        }

        public override void Dispose()
        {
            foreach (string f in NeueProtokolle("IMS*.log")) File.Delete(f);
            base.Dispose();
        }

        [Fact]
        public void VerzweigungKommtInsProtokoll()
        {
            using (syneVo.FormHaupt form = Anlegen(3))
            {
                Assert.True(Sonderfunktion(form, "IMS CU Migration: Verzweigungen finden"));

                Assert.Equal(new[] { "Sie haben keine Berechtigung diese Funktion auszuführen." }, Meldungen);
                Assert.Equal(new[] { "Anzahl\tKnoten\tBezeichnung\tDienst", "3\tK1\t" + _verteiler + "\tD1" }, File.ReadAllLines(NeueProtokolle().Single()));
                form.Close();
            }
        }

        [Fact]
        public void OhneVerzweigungKeinProtokoll()
        {
            using (syneVo.FormHaupt form = Anlegen(2))
            {
                Assert.True(Sonderfunktion(form, "IMS CU Migration: Verzweigungen finden"));

                Assert.Equal(new[] { "Sie haben keine Berechtigung diese Funktion auszuführen.", "Keine Verzweigungen gefunden." }, Meldungen);
                Assert.Empty(NeueProtokolle());
                form.Close();
            }
        }
    
        [Fact]
        public void LWLPruefungSchreibtAlleBefunde()
        {
            OracleSql("CREATE TABLE T_IMS_LWL_KNOTEN (ID NUMBER(10), BEZEICHNUNG VARCHAR2(255))");
            OracleSql("INSERT INTO T_IMS_LWL_KNOTEN VALUES (1, 'Knoten A'), (2, 'Knoten A'), (3, 'Knoten B')");
            OracleSql("CREATE TABLE T_IMS_LWL_KABEL (ID NUMBER(10), LWLKABEL VARCHAR2(255), VON VARCHAR2(255), NACH VARCHAR2(255))");
            OracleSql("INSERT INTO T_IMS_LWL_KABEL VALUES (1, 'Kabel 1', 'Knoten B', 'Knoten C'), (2, 'Kabel 1', 'Knoten A', 'Knoten B'), (3, 'Kabel 2', 'Knoten C', 'Knoten B')");
            OracleSql("CREATE TABLE T_LWL_KNOTEN (ID_GUID VARCHAR2(50), NAME VARCHAR2(255))");
            OracleSql("INSERT INTO T_LWL_KNOTEN VALUES ('G1', 'Knoten B'), ('G2', 'Knoten B'), ('G3', 'Knoten C')");
            OracleSql("CREATE TABLE T_IMS_FERNMELDE_KNOTEN_BELEG (ID_KNOTEN VARCHAR2(50), BEZEICHNUNG VARCHAR2(255), ENDVERSCHLUSS VARCHAR2(50), ANSCHLUSSNR VARCHAR2(20), DIENST VARCHAR2(50))");
            OracleSql("INSERT INTO T_IMS_FERNMELDE_KNOTEN_BELEG VALUES ('K1', '" + _verteiler + "', 'E1', '12x', 'D1'), ('K1', '" + _verteiler + "', 'E1', '5', 'D2'), " +
                      "('K2', 'Verteiler 2', 'E2', '5a', 'D2'), ('K2', 'Verteiler 2', 'E2', '6b', NULL)");
            using (syneVo.FormHaupt form = Datenquellen())
            {
                Assert.True(Sonderfunktion(form, "IMS LWL Migration: Prüfung"));

                Assert.Equal(new[] { "Sie haben keine Berechtigung diese Funktion auszuführen." }, Meldungen);
                // Die LWL-Prüfung schreibt unter dem Namen der Kupfer-Prüfung.
                string[] protokoll = File.ReadAllLines(NeueProtokolle("IMS_CU_Pruefung_*.log").Single());
                Assert.Equal(new[] { "--- NICHT EINDEUTIGE KNOTEN ---", "--- NICHT EINDEUTIGE KABEL ---", "--- KABEL MIT NICHT EINDEUTIGEN STARTKNOTEN ---",
                                     "--- KABEL MIT NICHT EINDEUTIGEN ENDKNOTEN ---", "--- ZWEIFELHAFTE ANSCHLUSSNUMMERN ---", "--- DIENSTE MIT ZWEIFELHAFTER FASERNANZAHL ---" },
                             protokoll.Where(z => z.StartsWith("---")));
                Assert.Equal("Knoten A", protokoll[4]);
                Assert.Equal("Kabel 1", protokoll[11]);
                Assert.Contains("K1\t" + _verteiler + "\tE1\t12x\tD1", protokoll);
                Assert.Equal("D2", protokoll.Last());
                form.Close();
            }
        }
    }
}
