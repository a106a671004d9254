/*
 * Sets up an import table with one earlier row, an address table with one entry, two sketch files
 * named street_number in an import folder, an empty Access document database and the parameters
 * that link them. It then runs the house-connection document import special function from the main
 * window. Anlegen prepares all of this and installs a dialog handler that answers the folder
 * browser with the import folder, and both tests open their window through it. The write-mode test
 * checks the import rows, the single stored document and the copy left under the import folder.
 * The read-mode test checks that nothing changed.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "Allgemeiner Hausanschluss Dokumenten Import" über den Verteiler der Sonderfunktionen auf der Importtabelle
    /// (Oracle-Ersatz auf dem lokalen PostgreSQL): eine Skizze "Straße_Nummer" zu einer vorhandenen Adresse der Gemeinde
    /// kommt in die Dokumentenverwaltung und wird gesichert, eine zu einer unbekannten Adresse wird als Fehler vermerkt;
    /// im Lesemodus geschieht nichts.
    /// </summary>
    public class HADokuImportTests : QuataNiaTest
    {
        /// <summary>
        /// Id of the UDV table. It also serves as the prefix of the table's parameter names and is
        /// expected in the stored document's UDVTabId column.
        /// </summary>
        private const string Tabelle = "HA-Skizzen";
        /// <summary>
        /// Import folder, document storage folder and Access database path. Anlegen sets them and
        /// the assertions read them back.
        /// </summary>
        private string _import, _dokumente, _dokuVwg;

        private syneVo.FormHaupt Anlegen()
        {
            // ID_GUID has a column default, so inserts that leave it out, like the one below,
            // still fill it.
            OracleSql("CREATE TABLE T_HA_DOKU_IMPORT (ID_GUID VARCHAR2(50) DEFAULT 'x', DATEI VARCHAR2(255), DATEI_DOKUVWG VARCHAR2(255), STATUS VARCHAR2(50), " +
                      "DESKRIPTOR VARCHAR2(255), DESKRIPTOR_ALTERNATIV VARCHAR2(255), DATUM DATE, BEMERKUNGEN VARCHAR2(255))");
            // This row is already OK before the import and must come out unchanged as the first of
            // the three expected rows.
            OracleSql("INSERT INTO T_HA_DOKU_IMPORT (DATEI, STATUS, DESKRIPTOR) VALUES ('Alt_1.pdf', 'OK', 'Aachen;Alt;1')");
            OracleSql("CREATE TABLE T_ADRESSEN (ADRESSE VARCHAR2(255))");
            // The address is stored as municipality;street;number, the same form the import builds
            // from a file name and the municipality parameter. Only Ring_12.pdf finds a match.
            OracleSql("INSERT INTO T_ADRESSEN (ADRESSE) VALUES ('Aachen;Ring;12')");
            _import = Path.Combine(Ordner, "Import");
            _dokumente = Path.Combine(Ordner, "Dokumente");
            Directory.CreateDirectory(_import);
            Directory.CreateDirectory(_dokumente);
            File.WriteAllText(Path.Combine(_import, "Ring_12.pdf"), "Skizze Ring 12");
            // No address exists for this file, so it is expected to end as an error row.
            File.WriteAllText(Path.Combine(_import, "Weg_3.pdf"), "Skizze Weg 3");
            _dokuVwg = Path.Combine(Ordner, "Parameter", "DokuVwg.mdb");
            // Creates the document table that the import writes to. It starts empty, which the
            // read-mode test relies on.
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(_dokuVwg,
                "CREATE TABLE T_Dokumente (DokuId COUNTER PRIMARY KEY, Ordner TEXT(255), Bezeichnung TEXT(255), DateiName TEXT(255), ErstelltAm DATETIME, ErfasstAm DATETIME, " +
                "ErfasstVon TEXT(255), Bemerkung MEMO, DateiPfadOri MEMO, UDVTabId TEXT(255), UDVBezeichnerPfad MEMO, Aufnahmedatum DATETIME);\n");
            // Registers the import table as a UDV table and sets the document database path, the
            // storage folder, the municipality, the UDV identifier, the target folder and the
            // address queries. The folder and the identifier reappear in the stored document.
            string parameter = ParameterDatenbank(OracleDatenquelle("Netz") +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > MdbPfad', '" + _dokuVwg + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > OrdnerDokumente', '" + _dokumente + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('" + Tabelle + " > Gemeinde', 'Aachen');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('" + Tabelle + " > UDV Bezeichner', 'Hausanschluss');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('" + Tabelle + " > Ordner', 'Hausanschlüsse');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('" + Tabelle + " > Adressen SQL', 'SELECT ADRESSE FROM T_ADRESSEN');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('" + Tabelle + " > Hausanschluss SQL', 'SELECT ADRESSE FROM T_ADRESSEN');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('" + Tabelle + "', 'HA-Skizzen', 'Import', 'Netz', 'T_HA_DOKU_IMPORT', 'SELECT DATEI, STATUS FROM T_HA_DOKU_IMPORT', 'DATEI', 'DATEI', FALSE, '');\n" +
                Feld(Tabelle, "DATEI", "String", 1, "Datei") + Feld(Tabelle, "STATUS", "String", 2, "Status") + Struktur(Tabelle));
            var form = Hauptfenster(parameter, Tabelle);
            // The handler reads the non-public instance field "owner" of the shown form, casts it
            // to FolderBrowserDialog, selects the import folder and confirms with OK.
            DialogBedienen = f =>
            {
                ((FolderBrowserDialog)f.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f)).SelectedPath = _import;
                f.DialogResult = DialogResult.OK;
            };
            return form;
        }

        [Fact]
        public void SkizzeKommtZurAdresseInDieDokumentenverwaltung()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                // The import only runs in write mode, and the read-mode test leaves this call out.
                Schreibmodus(form);

                Assert.True(Sonderfunktion(form, "Allgemeiner Hausanschluss Dokumenten Import"));

                // The handler is expected to have been used and reset. If it was not, the
                // collected messages are printed.
                Assert.True(DialogBedienen == null, string.Join(" | ", Meldungen));
                // Rows are sorted by file name. The old row is untouched, Ring_12 is OK with an
                // empty remark (hence the trailing "|"), and Weg_3 is marked as an error with the
                // missing-address remark.
                Assert.Equal(new[] { "Alt_1.pdf|OK|Aachen;Alt;1|", "Ring_12.pdf|OK|Aachen;Ring;12|", "Weg_3.pdf|Fehler|Aachen;Weg;3|Adresse nicht vorhanden!" },
                             OracleZeilen("SELECT DATEI, STATUS, DESKRIPTOR, BEMERKUNGEN FROM T_HA_DOKU_IMPORT ORDER BY DATEI").Select(z => string.Join("|", z)));
                // Single fails unless exactly one document was stored, so Weg_3 must not have been
                // added.
                string[] dokument = AccessZeilen(_dokuVwg, "SELECT DateiName, Ordner, UDVTabId, UDVBezeichnerPfad FROM T_Dokumente").Single();
                // UDVBezeichnerPfad combines the identifier parameter with the descriptor in
                // brackets.
                Assert.Equal(new[] { "Hausanschlüsse", Tabelle, "[Hausanschluss: Aachen;Ring;12]" }, dokument.Skip(1));
                // The stored file is found through the DateiName recorded in the database and must
                // hold the sketch's text.
                Assert.Equal("Skizze Ring 12", File.ReadAllText(Path.Combine(_dokumente, dokument[0])));
                // Exactly one file with the original name must exist in a subfolder of the import
                // folder and keep the sketch's content.
                Assert.Equal("Skizze Ring 12", File.ReadAllText(Directory.GetFiles(_import, "Ring_12.pdf", SearchOption.AllDirectories).Single(f => Path.GetDirectoryName(f) != _import)));
                form.Close();
            }
        }

        [Fact]
        public void ImLesemodusWirdNichtsImportiert()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                // Without write mode the function still counts as handled, but it only reports a
                // message.
                Assert.True(Sonderfunktion(form, "Allgemeiner Hausanschluss Dokumenten Import"));

                Assert.Equal(new[] { "Funktion ist nur im Schreibmodus ausführbar!" }, Meldungen);
                Assert.Equal(new[] { "Alt_1.pdf" }, OracleZeilen("SELECT DATEI FROM T_HA_DOKU_IMPORT").Select(z => z[0]));
                // No document may be stored in read mode.
                Assert.Empty(AccessZeilen(_dokuVwg, "SELECT DateiName FROM T_Dokumente"));
                form.Close();
            }
        }
    }
}
