/*
 * Runs the Power Factory check once against three stores and then inspects each of them. The first
 * is a set of Oracle tables in the test's own schema; OracleSql creates that schema user on first
 * use through OracleBenutzer, and Dispose drops it. The second is a document database DokuVwg.mdb
 * with its folder. The third is the parameter database, which links both through a data source,
 * general parameters and the 'Pruefungen' table. After the run, the test reads the status table
 * with OracleZeilen, the single new document row with AccessZeilen and the protocol file from the
 * documents folder.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "Strom-Power-Factory: Prüfung" über den Verteiler der Sonderfunktionen auf der Tabelle der Prüfungen, deren Datenquelle
    /// wie in PowerFactoryDatenpruefung über OleDb mit dem Provider OraOLEDB verbunden ist (Oracle-Ersatz auf dem lokalen
    /// PostgreSQL): die Trafodaten aus den Abfragen der Parameter werden geprüft, der Stand des Tages wird
    /// eingetragen und das Protokoll als Dokument abgelegt; ein Stationstrafo mit unbekannter Schaltgruppe wird im
    /// Protokoll und im Stand vermerkt, die gültigen nicht.
    /// </summary>
    public class PowerFactoryTests : QuataNiaTest
    {
        [Fact]
        public void FehlerhafteSchaltgruppeWirdProtokolliert()
        {
            // The table shown in the grid; the seeded 2020 row lets the test tell the new row of
            // today apart.
            OracleSql("CREATE TABLE T_STROM_POWERFACTORY_PRUEFUNG (DATUM DATE, STATUS VARCHAR2(255))");
            OracleSql("INSERT INTO T_STROM_POWERFACTORY_PRUEFUNG VALUES (TO_DATE('01.01.2020', 'DD.MM.YYYY'), 'Keine Fehler.')");
            // The station trafo query parameter uses SELECT *, so these column names are exactly
            // what the function receives.
            OracleSql("CREATE TABLE T_PF_STAT (ID VARCHAR2(50), TRAFONUMMER_LORBEVEL VARCHAR2(50), BEZEICHNUNG VARCHAR2(255), ID_STATION VARCHAR2(50), STATNR VARCHAR2(50), " +
                      "STATNAME VARCHAR2(255), STATART VARCHAR2(50), LAGER VARCHAR2(255), SCHALTGRUPPE VARCHAR2(20), UMSCHALTBAR VARCHAR2(5), KURZSCHLUSSSPANNUNG NUMBER, " +
                      "EISENVERLUST NUMBER, KUPFERVERLUST NUMBER, NENNLEISTUNG NUMBER, NENNSPANNUNG_OBERSPANNUNG NUMBER, NENNSPANNUNG_UNTERSPANNUNG NUMBER)");
            // T1 has switching group Dyn5 and must not show up in the protocol.
            OracleSql("INSERT INTO T_PF_STAT VALUES ('1', 'T1', 'Trafo 1', 'S1', '11', 'Nord', 'Station', NULL, 'Dyn5', '0', 4, 1, 2, 630, 10, 1)");
            // T2 in station 12 has Xx5, the single value the test expects to be reported.
            OracleSql("INSERT INTO T_PF_STAT VALUES ('2', 'T2', 'Trafo 2', 'S2', '12', 'Süd', 'Station', NULL, 'Xx5', '1', 4, 1, 2, 400, 10, 1)");
            // Works trafos use other column names (SCHALTGRUP, KVA_NENN and so on) and come from
            // their own query parameter.
            OracleSql("CREATE TABLE T_PF_WERK (ID_GUID VARCHAR2(50), LORBEVEL_SV_NR VARCHAR2(50), NAME VARCHAR2(255), ID_ORT VARCHAR2(50), WERK VARCHAR2(255), BAUJAHR VARCHAR2(4), " +
                      "HERSTELLER VARCHAR2(255), SCHALTGRUP VARCHAR2(20), KVA_NENN NUMBER, UKN_VH NUMBER, OSNV_STU14 NUMBER, USNV NUMBER, UEBERSETST VARCHAR2(50), PO_FE_ NUMBER, PK_CU_ NUMBER)");
            // W1 with YNd5 must also stay out of the protocol.
            OracleSql("INSERT INTO T_PF_WERK VALUES ('W1', 'W1', 'Werkstrafo 1', 'U1', 'UW Mitte', '1990', 'Hersteller', 'YNd5', 40000, 12, 110, 20, '14', 20, 150)");

            // The folder is created up front because the protocol file is expected there and is
            // read back by its DateiName.
            string dokumente = Path.Combine(Ordner, "Dokumente");
            Directory.CreateDirectory(dokumente);
            string dokuVwg = Path.Combine(Ordner, "Parameter", "DokuVwg.mdb");
            // DokuId is a COUNTER, so the insert template below need not supply it.
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(dokuVwg,
                "CREATE TABLE T_Dokumente (DokuId COUNTER PRIMARY KEY, Ordner TEXT(255), Bezeichnung TEXT(255), DateiName TEXT(255), ErstelltAm DATETIME, ErfasstAm DATETIME, " +
                "ErfasstVon TEXT(255), Bemerkung MEMO, DateiPfadOri MEMO, UDVVerweis TEXT(255), UDVSchluesselFeld TEXT(255), UDVSchluesselWert TEXT(255), ObjektBezeichner TEXT(255), " +
                "UDVTabId TEXT(255), UDVBezeichnerPfad MEMO, Aufnahmedatum DATETIME);\n");
            // The provider string's ^Datenquelle, ^Anmeldename and ^Kennwort are filled from the
            // 'Strom' source, whose user is the test's schema, through System.Data.OleDb with
            // OraOLEDB. Doubled quotes in the template are escapes for the outer INSERT, so the
            // stored template quotes the text placeholders, while ^ErstelltAm and ^Aufnahmedatum
            // stay unquoted. The grid formats the key TAG as DD.MM.YYYY.
            string parameter = ParameterDatenbank(
                "INSERT INTO T_Daten_Provider (Name, Provider, VerbindungsString, DBMS) VALUES ('OraOLEDB', 'System.Data.OleDb', 'Provider=OraOLEDB.Oracle.1;Data Source=^Datenquelle;User Id=^Anmeldename;Password=^Kennwort', 'Oracle');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle, Anmeldename, Kennwort) VALUES ('Strom', 'OraOLEDB', 'oradb.example', '" + OracleBenutzer + "', 'kennwort');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > MdbPfad', '" + dokuVwg + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > OrdnerDokumente', '" + dokumente + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('Strom > Power Factory Prüfung > SQL Stationstrafos', 'SELECT * FROM T_PF_STAT ORDER BY ID');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('Strom > Power Factory Prüfung > SQL Werkstrafos', 'SELECT * FROM T_PF_WERK');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('Strom > Power Factory Prüfung > Dokumenten Insert SQL Vorlage', 'INSERT INTO T_Dokumente (Bezeichnung, DateiName, ErstelltAm, Bemerkung, " +
                "UDVVerweis, UDVTabId, UDVBezeichnerPfad, Aufnahmedatum) VALUES (''^Bezeichnung'', ''^DateiName'', ^ErstelltAm, ''^Bemerkung'', ''^UDVVerweis'', ''^UDVTabId'', ''^UDVBezeichnerPfad'', ^Aufnahmedatum)');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Pruefungen', 'Prüfungen', 'Prüfung', 'Strom', 'T_STROM_POWERFACTORY_PRUEFUNG', 'SELECT TO_CHAR(DATUM, ''DD.MM.YYYY'') AS TAG, STATUS FROM T_STROM_POWERFACTORY_PRUEFUNG', 'TAG', 'TAG', FALSE, '');\n" +
                Feld("Pruefungen", "TAG", "String", 1, "Tag") + Feld("Pruefungen", "STATUS", "String", 2, "Status") + Struktur("Pruefungen"));

            // The function is started without switching to write mode.
            using (syneVo.FormHaupt form = Hauptfenster(parameter, "Pruefungen"))
            {
                // The return value is not checked; the result is judged only by messages and
                // stored data.
                Sonderfunktion(form, "Strom-Power-Factory: Prüfung");

                // Zum Schluss öffnet das Programm das Protokoll mit dem der Endung zugeordneten Programm; das gibt es unter
                // Mono nicht, die Ausnahme wird angezeigt.
                Assert.Equal(new[] { "Access denied" }, Meldungen);
                // Same format as TAG, so it matches both the status row and the bezeichner path.
                string heute = DateTime.Now.ToString("dd.MM.yyyy");
                // The 2020 row stays, and one row for today is added with the error status, sorted
                // by DATUM.
                Assert.Equal(new[] { "01.01.2020|Keine Fehler.", heute + "|Fehler bei den Stationstrafos!" },
                             OracleZeilen("SELECT TO_CHAR(DATUM, 'DD.MM.YYYY'), STATUS FROM T_STROM_POWERFACTORY_PRUEFUNG ORDER BY DATUM").Select(z => string.Join("|", z)));
                // Single throws unless exactly one document row was written.
                string[] dokument = AccessZeilen(dokuVwg, "SELECT DateiName, UDVTabId, UDVBezeichnerPfad FROM T_Dokumente").Single();
                // UDVTabId is the table id, and the path has the form [Bezeichner: key], here
                // [Prüfung: today].
                Assert.Equal(new[] { "Pruefungen", "[Prüfung: " + heute + "]" }, dokument.Skip(1));
                // DateiName is resolved relative to the documents folder.
                string[] protokoll = File.ReadAllLines(Path.Combine(dokumente, dokument[0]));
                Assert.Contains("Station 12: Trafo T2: Attribut \"Schaltgruppe\" fehlerhaft!", protokoll);
                // Valid trafos leave no line at all, so neither T1 nor W1 may appear anywhere in
                // the file.
                Assert.DoesNotContain(protokoll, z => z.Contains("T1") || z.Contains("W1"));
                form.Close();
            }
        }
    }
}
