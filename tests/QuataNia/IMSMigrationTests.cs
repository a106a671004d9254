/*
 * Builds Oracle copies of IMS telecom node, occupancy and cable tables and runs the IMS migration
 * special functions from the data source list, with the source "IMS" selected. Anlegen fills the
 * occupancy table for the branch search, LWLPruefungSchreibtAlleBefunde sets up fiber tables for
 * the check, and KupferDaten prepares the source and target tables for the copper migration. Logs
 * in the temp folder are told apart by a snapshot taken at construction and by the random
 * distributor name they contain, and Dispose removes this run's logs. Tests that check messages
 * expect the permission message first, and the copper tests close the progress window before
 * reading the target tables.
 */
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
    /// Anschlussnummern und Faseranzahlen) in ein Protokoll. "IMS CU Migration" leert die Kupfer-Tabellen und übernimmt
    /// Knoten mit Belegung (bei doppelter Bezeichnung den mit der höheren Id) und Kabel zwischen zwei verschiedenen
    /// übernommenen Knoten mit ihren Adern sowie die Dienste und die Endverschlüsse; im Lesemodus wird nichts migriert.
    /// </summary>
    public class IMSMigrationTests : QuataNiaTest
    {
        /// <summary>
        /// Snapshot of the IMS logs present before this test, which NeueProtokolle ignores.
        /// </summary>
        private readonly HashSet<string> _alteProtokolle = new HashSet<string>(Directory.GetFiles(Path.GetTempPath(), "IMS*.log"));
        // Eigene Bezeichnung, damit Protokolle anderer gleichzeitiger Läufe im gemeinsamen Temp-Ordner nicht mitzählen.
        private readonly string _verteiler = "Verteiler " + System.Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// Adds belegungenD1 rows of service D1 at node K1. K2 gets D2 twice and one row without a
        /// service, so it stays at two; with 3 only K1 is a branch, and with 2 there is none.
        /// </summary>
        private syneVo.FormHaupt Anlegen(int belegungenD1)
        {
            OracleSql("CREATE TABLE T_IMS_FERNMELDE_KNOTEN_BELEG (ID NUMBER(10) PRIMARY KEY, ID_KNOTEN VARCHAR2(50), BEZEICHNUNG VARCHAR2(255), DIENST VARCHAR2(50))");
            int id = 0;
            // The pre-increment keeps the ID primary key unique across all inserts.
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
        private syneVo.FormHaupt Datenquellen(bool schreibmodus = true)
        {
            string parameter = Path.Combine(Ordner, "Parameter", "syneVo.mdb");
            // The list query also reads Anmeldename as a second field.
            ParameterDatenbank(OracleDatenquelle("IMS") +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Para', 'Access', '" + parameter + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Datenquellen', 'Datenquellen', 'Datenquelle', 'Para', 'T_Daten_Quellen', 'SELECT Name, Anmeldename FROM T_Daten_Quellen', 'Name', 'Name', FALSE, '');\n" +
                Feld("Datenquellen", "Name", "String", 1) + Feld("Datenquellen", "Anmeldename", "String", 2) + Struktur("Datenquellen"));
            var form = Hauptfenster(parameter, "Datenquellen");
            Waehle(form, "Name", "IMS");
            // Passing false leaves the window in read mode, which the copper read-mode test uses.
            if (schreibmodus) Schreibmodus(form);
            return form;
        }

        private List<string> NeueProtokolle(string muster = "IMSVerzweigungenErmitteln_*.log")
        {
            // A log counts only if it is new and contains this test's distributor name. The
            // default pattern matches branch-search logs.
            return Directory.GetFiles(Path.GetTempPath(), muster).Where(f => !_alteProtokolle.Contains(f) && File.ReadAllText(f).Contains(_verteiler)).ToList();
        }

        public override void Dispose()
        {
            // Deletes every new IMS log of any kind that contains this test's distributor name.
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
                // The log is a header plus one tab-separated line per branch giving count, node,
                // name and service.
                Assert.Equal(new[] { "Anzahl\tKnoten\tBezeichnung\tDienst", "3\tK1\t" + _verteiler + "\tD1" }, File.ReadAllLines(NeueProtokolle().Single()));
                form.Close();
            }
        }

        [Fact]
        public void OhneVerzweigungKeinProtokoll()
        {
            // Two D1 rows are not more than two, so there is no branch.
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
            // "Knoten A" occurs twice among the IMS fiber nodes and must be listed as ambiguous.
            OracleSql("INSERT INTO T_IMS_LWL_KNOTEN VALUES (1, 'Knoten A'), (2, 'Knoten A'), (3, 'Knoten B')");
            OracleSql("CREATE TABLE T_IMS_LWL_KABEL (ID NUMBER(10), LWLKABEL VARCHAR2(255), VON VARCHAR2(255), NACH VARCHAR2(255))");
            // "Kabel 1" occurs twice. It starts at Knoten B, and both cables ending at Knoten B
            // hit an ambiguous end.
            OracleSql("INSERT INTO T_IMS_LWL_KABEL VALUES (1, 'Kabel 1', 'Knoten B', 'Knoten C'), (2, 'Kabel 1', 'Knoten A', 'Knoten B'), (3, 'Kabel 2', 'Knoten C', 'Knoten B')");
            OracleSql("CREATE TABLE T_LWL_KNOTEN (ID_GUID VARCHAR2(50), NAME VARCHAR2(255))");
            // Knoten B occurs twice among the target fiber nodes, which makes cable ends at B
            // ambiguous.
            OracleSql("INSERT INTO T_LWL_KNOTEN VALUES ('G1', 'Knoten B'), ('G2', 'Knoten B'), ('G3', 'Knoten C')");
            OracleSql("CREATE TABLE T_IMS_FERNMELDE_KNOTEN_BELEG (ID_KNOTEN VARCHAR2(50), BEZEICHNUNG VARCHAR2(255), ENDVERSCHLUSS VARCHAR2(50), ANSCHLUSSNR VARCHAR2(20), DIENST VARCHAR2(50))");
            // Of the connection numbers, the test only asserts that the row with "12x" is listed
            // as doubtful.
            OracleSql("INSERT INTO T_IMS_FERNMELDE_KNOTEN_BELEG VALUES ('K1', '" + _verteiler + "', 'E1', '12x', 'D1'), ('K1', '" + _verteiler + "', 'E1', '5', 'D2'), " +
                      "('K2', 'Verteiler 2', 'E2', '5a', 'D2'), ('K2', 'Verteiler 2', 'E2', '6b', NULL)");
            using (syneVo.FormHaupt form = Datenquellen())
            {
                Assert.True(Sonderfunktion(form, "IMS LWL Migration: Prüfung"));

                Assert.Equal(new[] { "Sie haben keine Berechtigung diese Funktion auszuführen." }, Meldungen);
                // Die LWL-Prüfung schreibt unter dem Namen der Kupfer-Prüfung.
                string[] protokoll = File.ReadAllLines(NeueProtokolle("IMS_CU_Pruefung_*.log").Single());
                // Exactly six section headers, in this order.
                Assert.Equal(new[] { "--- NICHT EINDEUTIGE KNOTEN ---", "--- NICHT EINDEUTIGE KABEL ---", "--- KABEL MIT NICHT EINDEUTIGEN STARTKNOTEN ---",
                                     "--- KABEL MIT NICHT EINDEUTIGEN ENDKNOTEN ---", "--- ZWEIFELHAFTE ANSCHLUSSNUMMERN ---", "--- DIENSTE MIT ZWEIFELHAFTER FASERNANZAHL ---" },
                             protokoll.Where(z => z.StartsWith("---")));
                // The first duplicate node is expected at index 4 of the log, and the first
                // duplicate cable at index 11.
                Assert.Equal("Knoten A", protokoll[4]);
                Assert.Equal("Kabel 1", protokoll[11]);
                Assert.Contains("K1\t" + _verteiler + "\tE1\t12x\tD1", protokoll);
                // The log ends with service D2 under the fiber-count section.
                Assert.Equal("D2", protokoll.Last());
                form.Close();
            }
        }

        /// <summary>
        /// IMS-Knoten A, B (zweimal: nur die höhere Id zählt) und C (ohne Belegung); Kabel A–B mit 5 Doppeladern, A–A und A–C.
        /// Belegungen mit zwei Diensten; Zieltabellen der Kupfer-Infrastruktur (Knoten, Kabel, Adern, Dienste; die übrigen leer).
        /// </summary>
        private void KupferDaten()
        {
            OracleSql("CREATE TABLE T_IMS_FERNMELDE_KNOTEN (ID NUMBER(10), BEZEICHNUNG VARCHAR2(255))");
            // The two B nodes have ids 2 and 3, and node C has no occupancy.
            OracleSql("INSERT INTO T_IMS_FERNMELDE_KNOTEN VALUES (1, 'A'), (2, 'B'), (3, 'B'), (4, 'C')");
            OracleSql("CREATE TABLE T_IMS_FERNMELDE_KNOTEN_BELEG (ID_KNOTEN NUMBER(10), BEZEICHNUNG VARCHAR2(255), ENDVERSCHLUSS VARCHAR2(50), ANSCHLUSSNR VARCHAR2(20), DIENST VARCHAR2(50))");
            // Occupancy rows reference node ids 1 and 3 only. "Dienst [1|1]" contains "|", and
            // "2a" is a connection number with a letter.
            OracleSql("INSERT INTO T_IMS_FERNMELDE_KNOTEN_BELEG VALUES ('1', 'A', 'E1', '01', 'Dienst [1|1]'), ('3', 'B', 'E2', '1', 'Dienst [1|1]'), ('1', 'A', 'E1', '2a', 'D2')");
            OracleSql("CREATE TABLE T_IMS_FERNMELDE_KABEL (ID NUMBER(10), FERNMELDEKABEL VARCHAR2(255), VON VARCHAR2(255), NACH VARCHAR2(255), KABELTYP VARCHAR2(50), ANZAHL_DA NUMBER(5), LÄNGE_M NUMBER(10), EIGENTÜMER VARCHAR2(255))");
            // Only K1 joins two distinct migrated nodes. The expected result shows its 5 pairs as
            // 10 fibers.
            OracleSql("INSERT INTO T_IMS_FERNMELDE_KABEL VALUES (10, 'K1', 'A', 'B', 'A-2Y', 5, 120, 'Stadtwerke'), (11, 'K2', 'A', 'A', 'A-2Y', 2, 5, NULL), (12, 'K3', 'A', 'C', 'A-2Y', 2, 5, NULL)");
            OracleSql("CREATE TABLE T_CU_KNOTEN (ID_GUID VARCHAR2(50), NUMMER NUMBER(10), NAME VARCHAR2(255))");
            OracleSql("CREATE TABLE T_CU_KABEL (ID_GUID VARCHAR2(50), NUMMER NUMBER(10), NAME VARCHAR2(255), TYP VARCHAR2(50), ANZ_FASERN NUMBER(5), ID_KNOTEN_VON VARCHAR2(50), ID_KNOTEN_NACH VARCHAR2(50), LAENGE NUMBER(10), EIGENTUEMER VARCHAR2(255))");
            OracleSql("CREATE TABLE T_CU_KABEL_FASERN (ID_GUID VARCHAR2(50), NUMMER NUMBER(5), ID_KABEL VARCHAR2(50))");
            OracleSql("CREATE TABLE T_CU_DIENSTE (ID_GUID VARCHAR2(50), NUMMER NUMBER(10), NAME VARCHAR2(255), ANZAHL_FASERN NUMBER(5))");
            OracleSql("CREATE TABLE T_CU_RANGIER_FELDER (ID_GUID VARCHAR2(50), ID_KNOTEN VARCHAR2(50), NAME VARCHAR2(255), TYP VARCHAR2(10), ANZ_STECKPLAETZE NUMBER(5), BEGINN_NUM_STECKPLATZ NUMBER(5))");
            // These target tables only need to exist, with one column each.
            foreach (string t in new[] { "RANGIER_STECKPLATZ_VERB", "RANGIER_STECKPLAETZE", "DIENSTE_UNTERGEORDNET", "DIENSTE_VERFOLGEN", "DIENSTE_FASERN" })
                OracleSql("CREATE TABLE T_CU_" + t + " (ID_GUID VARCHAR2(50))");
            // A leftover row. It must be gone after a migration that runs and must remain when the
            // migration does not run.
            OracleSql("INSERT INTO T_CU_KNOTEN VALUES ('alt', 99, 'aus einem früheren Lauf')");
        }

        private void FortschrittSchliessen()
        {
            // ToList copies the matching forms first, because closing a form changes
            // Application.OpenForms during enumeration.
            foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(f => f.Text == "Fortschritt").ToList())
                f.Close();
        }

        [Fact]
        public void KupferKnotenUndKabelWerdenMigriert()
        {
            KupferDaten();
            using (syneVo.FormHaupt form = Datenquellen())
            {
                Assert.True(Sonderfunktion(form, "IMS CU Migration"));
                FortschrittSchliessen();

                Assert.Equal(new[] { "Sie haben keine Berechtigung diese Funktion auszuführen." }, Meldungen);
                // Node A with id 1 and node B with id 3, the higher of B's ids 2 and 3. The
                // leftover row is gone.
                Assert.Equal(new[] { "1|A", "3|B" }, OracleZeilen("SELECT NUMMER, NAME FROM T_CU_KNOTEN ORDER BY NUMMER").Select(z => string.Join("|", z)));
                // The one cable carries 10 fibers with 10 fiber rows, and both ends resolve to
                // migrated nodes through ID_GUID.
                Assert.Equal(new[] { "K1|10|A|B|120|Stadtwerke|10" },
                             OracleZeilen("SELECT k.NAME, k.ANZ_FASERN, v.NAME, n.NAME, k.LAENGE, k.EIGENTUEMER, (SELECT COUNT(*) FROM T_CU_KABEL_FASERN f WHERE f.ID_KABEL = k.ID_GUID) " +
                                          "FROM T_CU_KABEL k JOIN T_CU_KNOTEN v ON v.ID_GUID = k.ID_KNOTEN_VON JOIN T_CU_KNOTEN n ON n.ID_GUID = k.ID_KNOTEN_NACH").Select(z => string.Join("|", z)));
                // Dienste mit ihrer Faseranzahl (Anschluss ohne Buchstaben: zwei Adern), "|" im Namen wird zu "/"
                Assert.Equal(new[] { "D2|1", "Dienst [1/1]|2" }, OracleZeilen("SELECT NAME, ANZAHL_FASERN FROM T_CU_DIENSTE ORDER BY NAME").Select(z => string.Join("|", z)));
                // Endverschlüsse je Knoten: jeder Anschluss zählt als a und b (E1 mit 01 und 2a: vier Steckplätze)
                Assert.Equal(new[] { "A|E1|4", "B|E2|2" }, OracleZeilen("SELECT kn.NAME, f.NAME, f.ANZ_STECKPLAETZE FROM T_CU_RANGIER_FELDER f JOIN T_CU_KNOTEN kn ON kn.ID_GUID = f.ID_KNOTEN ORDER BY f.NAME").Select(z => string.Join("|", z)));
                form.Close();
            }
        }

        [Fact]
        public void VonDreiGleichNamigenKnotenKommtDerMitDerHoechstenId()
        {
            KupferDaten();
            // A third node named B with id 5, which is higher than 3.
            OracleSql("INSERT INTO T_IMS_FERNMELDE_KNOTEN VALUES (5, 'B')");
            using (syneVo.FormHaupt form = Datenquellen())
            {
                Assert.True(Sonderfunktion(form, "IMS CU Migration"));
                FortschrittSchliessen();

                // Only the B with the highest id, 5, is taken over.
                Assert.Equal(new[] { "1|A", "5|B" }, OracleZeilen("SELECT NUMMER, NAME FROM T_CU_KNOTEN ORDER BY NUMMER").Select(z => string.Join("|", z)));
                form.Close();
            }
        }

        [Fact]
        public void OhneGeloeschteTabellenWirdNichtsMigriert()
        {
            KupferDaten();
            // With one target table missing, the leftover row is expected to remain, so
            // T_CU_KNOTEN is not emptied.
            OracleSql("DROP TABLE T_CU_DIENSTE_VERFOLGEN");
            using (syneVo.FormHaupt form = Datenquellen())
            {
                // The return value is not checked in this test.
                Sonderfunktion(form, "IMS CU Migration");
                FortschrittSchliessen();

                Assert.Equal(new[] { "99|aus einem früheren Lauf" }, OracleZeilen("SELECT NUMMER, NAME FROM T_CU_KNOTEN").Select(z => string.Join("|", z)));
                form.Close();
            }
        }

        [Fact]
        public void KupferMigrationNurImSchreibmodus()
        {
            KupferDaten();
            using (syneVo.FormHaupt form = Datenquellen(false))
            {
                Assert.True(Sonderfunktion(form, "IMS CU Migration"));

                // The permission message comes first, then the read-mode refusal.
                Assert.Equal(new[] { "Sie haben keine Berechtigung diese Funktion auszuführen.", "Funktion ist nur im Schreibmodus ausführbar!" }, Meldungen);
                // Nothing was migrated, so the leftover row remains.
                Assert.Equal(new[] { "99|aus einem früheren Lauf" }, OracleZeilen("SELECT NUMMER, NAME FROM T_CU_KNOTEN").Select(z => string.Join("|", z)));
                form.Close();
            }
        }
    }
}
