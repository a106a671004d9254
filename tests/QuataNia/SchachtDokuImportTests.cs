/*
 * Runs the shaft document import through its special function on the local database used in place
 * of Oracle. The setup has an import table with one finished row, a shaft table in its own schema
 * that knows only S1, two PDF sketches in an import folder and an Access document store. The
 * single test then checks four results: the import table rows, the one document row, the copied
 * file, and what is left in the import folder. Dispose drops the extra schema before the base
 * class cleans up.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "Dradavel: Schachtdoku Import" über den Verteiler der Sonderfunktionen auf der Importtabelle (Oracle-Ersatz auf dem
    /// lokalen PostgreSQL): eine Skizze eines vorhandenen Schachts kommt mit der Bemerkung aus dem Dateinamen in die
    /// Dokumentenverwaltung und wird gesichert; eine Skizze zu einem unbekannten Schacht wird als Fehler vermerkt und
    /// bleibt liegen.
    /// </summary>
    public class SchachtDokuImportTests : QuataNiaTest
    {
        public override void Dispose()
        {
            // IF EXISTS lets Dispose succeed even when the test stopped before the schema was
            // created. CASCADE removes the shaft table along with it.
            OracleSql("DROP SCHEMA IF EXISTS FenteFen_RennoLix CASCADE");
            base.Dispose();
        }

        [Fact]
        public void SkizzenWerdenDenSchaechtenZugeordnet()
        {
            // ID_GUID has a default, so the inserts below can leave it out.
            OracleSql("CREATE TABLE T_SCHACHTDOKU_IMPORT (ID_GUID VARCHAR2(50) DEFAULT 'x', DATEI VARCHAR2(255), DATEI_DOKUVWG VARCHAR2(255), STATUS VARCHAR2(50), " +
                      "DESKRIPTOR VARCHAR2(255), DESKRIPTOR_ALTERNATIV VARCHAR2(255), DATUM DATE, BEMERKUNGEN VARCHAR2(255))");
            // S0.pdf is already marked OK and has no file in the import folder. The assertion
            // expects its row unchanged, with an empty remark.
            OracleSql("INSERT INTO T_SCHACHTDOKU_IMPORT (DATEI, STATUS, DESKRIPTOR) VALUES ('S0.pdf', 'OK', 'S0')");
            OracleSql("CREATE SCHEMA FenteFen_RennoLix");
            // Only S1 exists as a shaft, which is what turns S9 into an error row.
            OracleSql("CREATE TABLE FenteFen_RennoLix.MV_Grafik_Schaechte (SchachtNummer VARCHAR2(50))");
            OracleSql("INSERT INTO FenteFen_RennoLix.MV_Grafik_Schaechte (SchachtNummer) VALUES ('S1')");

            string import = Path.Combine(Ordner, "Import");
            string dokumente = Path.Combine(Ordner, "Dokumente");
            Directory.CreateDirectory(import);
            Directory.CreateDirectory(dokumente);
            // For this name the descriptor becomes S1 and the remark "Deckel offen", as the
            // asserts show: the part before the underscore and the rest without the extension.
            File.WriteAllText(Path.Combine(import, "S1_Deckel offen.pdf"), "Skizze S1");
            File.WriteAllText(Path.Combine(import, "S9.pdf"), "Skizze S9");
            string dokuVwg = Path.Combine(Ordner, "Parameter", "DokuVwg.mdb");
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(dokuVwg,
                "CREATE TABLE T_Dokumente (DokuId COUNTER PRIMARY KEY, Ordner TEXT(255), Bezeichnung TEXT(255), DateiName TEXT(255), ErstelltAm DATETIME, ErfasstAm DATETIME, " +
                "ErfasstVon TEXT(255), Bemerkung MEMO, DateiPfadOri MEMO, UDVTabId TEXT(255), UDVBezeichnerPfad MEMO, Aufnahmedatum DATETIME);\n");
            // OracleDatenquelle registers the data source "Dradavel" that the table row names. The
            // DokuVwg parameters give the store and the target folder.
            string parameter = ParameterDatenbank(OracleDatenquelle("Dradavel") +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > MdbPfad', '" + dokuVwg + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > OrdnerDokumente', '" + dokumente + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Schachtdoku', 'Schachtdoku', 'Import', 'Dradavel', 'T_SCHACHTDOKU_IMPORT', 'SELECT DATEI, STATUS FROM T_SCHACHTDOKU_IMPORT', 'DATEI', 'DATEI', FALSE, '');\n" +
                Feld("Schachtdoku", "DATEI", "String", 1, "Datei") + Feld("Schachtdoku", "STATUS", "String", 2, "Status") + Struktur("Schachtdoku"));

            using (syneVo.FormHaupt form = Hauptfenster(parameter, "Schachtdoku"))
            {
                Schreibmodus(form);
                // Sets the chosen folder through the private owner field of the shown form and
                // closes it with OK.
                DialogBedienen = f =>
                {
                    ((FolderBrowserDialog)f.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f)).SelectedPath = import;
                    f.DialogResult = DialogResult.OK;
                };

                Assert.True(Sonderfunktion(form, "Dradavel: Schachtdoku Import"));

                Assert.Equal(new[] { "Dokumentenimport durchgeführt." }, Meldungen);
                // The expected rows come ordered by DATEI. S9 keeps its descriptor but gets status
                // "Fehler" and the remark about the missing shaft.
                Assert.Equal(new[] { "S0.pdf|S0|OK|", "S1_Deckel offen.pdf|S1|OK|", "S9.pdf|S9|Fehler|Schacht nicht vorhanden!" },
                             OracleZeilen("SELECT DATEI, DESKRIPTOR, STATUS, BEMERKUNGEN FROM T_SCHACHTDOKU_IMPORT ORDER BY DATEI").Select(z => string.Join("|", z)));
                // Single requires exactly one document row, so S9 must not have been stored.
                string[] dokument = AccessZeilen(dokuVwg, "SELECT DateiName, Ordner, UDVTabId, UDVBezeichnerPfad, Bemerkung FROM T_Dokumente").Single();
                Assert.Equal(new[] { "Schachtdatenblätter", "RennoLix > Schächte", "[Schacht: S1]", "Deckel offen" }, dokument.Skip(1));
                // The stored name is taken from the row, so the check holds whatever name the
                // store gives the file.
                Assert.Equal("Skizze S1", File.ReadAllText(Path.Combine(dokumente, dokument[0])));
                // Only S9.pdf remains directly in the import folder.
                Assert.Equal(new[] { "S9.pdf" }, Directory.GetFiles(import).Select(Path.GetFileName));
                // The S1 sketch is found by searching subfolders, so it was kept below the import
                // folder and not only removed.
                Assert.Equal("Skizze S1", File.ReadAllText(Directory.GetFiles(import, "S1_Deckel offen.pdf", SearchOption.AllDirectories).Single()));
                form.Close();
            }
        }
    }
}
