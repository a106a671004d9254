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
    /// </summary>
    public class IMSMigrationTests : QuataNiaTest
    {
        private readonly HashSet<string> _alteProtokolle = new HashSet<string>(Directory.GetFiles(Path.GetTempPath(), "IMSVerzweigungenErmitteln_*.log"));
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

        private List<string> NeueProtokolle()
        {
            return Directory.GetFiles(Path.GetTempPath(), "IMSVerzweigungenErmitteln_*.log").Where(f => !_alteProtokolle.Contains(f) && File.ReadAllText(f).Contains(_verteiler)).ToList();
        }

        public override void Dispose()
        {
            foreach (string f in NeueProtokolle()) File.Delete(f);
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
    }
}
