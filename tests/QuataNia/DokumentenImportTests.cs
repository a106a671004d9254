/*
 * Tests the document import for table Haeuser, whose rows come from T_Daten_Quellen of the
 * parameter database, using three source files of which two are PDFs. Anlegen writes the files
 * into Ordner/Quelle, creates an empty T_Dokumente and, when asked, inserts the import
 * configuration for Haeuser. It then opens the window on the table list in write mode, selects
 * Haeuser and sets DialogBedienen to answer the folder dialog with the source folder. Dokumente
 * reads the stored entries ordered by path as Bezeichnung|UDVTabId|UDVBezeichnerPfad strings. The
 * tests switch the description source and drop the configuration to show that nothing is imported
 * without it.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "Dokumentenimport" über den Verteiler der Sonderfunktionen für die in der Tabellenverwaltung gewählte Tabelle nach
    /// ihrer Konfiguration (T_Vwg_DokuImportKonfiguration: Dateien aus einem Ordner, Bezeichnerwert = Zahl im Dateinamen,
    /// Beschreibung nach Teilstring): die Dateien kommen mit dem Bezeichnerpfad ihres Datensatzes in die
    /// Dokumentenverwaltung; ohne Konfiguration der Tabelle wird nichts importiert.
    /// </summary>
    public class DokumentenImportTests : QuataNiaTest
    {
        /// <summary>
        /// Set by Anlegen and read by Dokumente and the tests, so Anlegen must run first.
        /// </summary>
        private string _dokuVwg, _dokumente;

        private syneVo.FormHaupt Anlegen(bool mitKonfiguration, string beschreibung = "TABELLE")
        {
            string quelle = Path.Combine(Ordner, "Quelle");
            _dokumente = Path.Combine(Ordner, "Dokumente");
            Directory.CreateDirectory(quelle);
            Directory.CreateDirectory(_dokumente);
            // The number in the file name becomes the identifier value: Haus_12_plan.pdf ends up
            // as [Haus: 12], Haus_7_foto.pdf as [Haus: 7]; notiz.txt is excluded by the *.pdf type
            // filter.
            File.WriteAllText(Path.Combine(quelle, "Haus_12_plan.pdf"), "Plan 12");
            File.WriteAllText(Path.Combine(quelle, "Haus_7_foto.pdf"), "Foto 7");
            File.WriteAllText(Path.Combine(quelle, "notiz.txt"), "keine Skizze");
            _dokuVwg = Path.Combine(Ordner, "Parameter", "DokuVwg.mdb");
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(_dokuVwg,
                "CREATE TABLE T_Dokumente (DokuId COUNTER PRIMARY KEY, Ordner TEXT(255), Bezeichnung TEXT(255), DateiName TEXT(255), ErstelltAm DATETIME, ErfasstAm DATETIME, " +
                "ErfasstVon TEXT(255), Bemerkung MEMO, DateiPfadOri MEMO, UDVTabId TEXT(255), UDVBezeichnerPfad MEMO, Aufnahmedatum DATETIME);\n");
            // Each entry is Thema|Wert, split at the pipe into one INSERT for Haeuser; nothing
            // after the pipe gives an empty Wert. beschreibung chooses the description source:
            // with TABELLE the tests expect the mapped texts, with DATEINAME the file names.
            string konfiguration = string.Concat(new[]
            {
                "Dateien > Quelle|ORDNER", "Dateien > Unterordner|0", "Dateien > Typen|*.pdf", "Struktur > Datentypen|NUMBER", "Datenbank > SQLs vor Import|",
                "Deskriptorwert > Quelle|", "Deskriptorwert > Ziel|", "Dokument > Beschreibung > Quelle|" + beschreibung, "Datenbank > Tabelle > Name|",
                "Datenbank > Spalten > Dateipfad|", "Datenbank > Spalten > Dateiname|", "Datenbank > Spalten > ErstelltAm|", "Datenbank > Spalten > ErfasstAm|",
                "Datenbank > Spalten > ErfasstVon|"
            }.Select(z => "INSERT INTO T_Vwg_DokuImportKonfiguration (TabellenId, Thema, Wert) VALUES ('Haeuser', '" + z.Split('|')[0] + "', '" + z.Split('|')[1] + "');\n"));
            string parameter = Path.Combine(Ordner, "Parameter", "syneVo.mdb");
            // Without configuration only the description mappings and the remaining parameters are
            // inserted.
            ParameterDatenbank(
                (mitKonfiguration ? konfiguration : "") +
                "INSERT INTO T_Vwg_DokuImportBeschreibungen (TabellenId, Teilstring, Beschreibung) VALUES ('Haeuser', 'plan', 'Lageplan');\n" +
                "INSERT INTO T_Vwg_DokuImportBeschreibungen (TabellenId, Teilstring, Beschreibung) VALUES ('Haeuser', 'foto', 'Foto');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > MdbPfad', '" + _dokuVwg + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > OrdnerDokumente', '" + _dokumente + "');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Para', 'Access', '" + parameter + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Haeuser', 'Häuser', 'Haus', 'Para', 'T_Daten_Quellen', 'SELECT Name FROM T_Daten_Quellen', 'Name', 'Name', FALSE, '');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Tabellen', 'Tabellen', 'Tabelle', 'Para', 'T_Sachdaten_Tabellen', 'SELECT Id, Titel FROM T_Sachdaten_Tabellen', 'Id', 'Id', FALSE, '');\n" +
                Feld("Tabellen", "Id", "String", 1) + Feld("Tabellen", "Titel", "String", 2) + Struktur("Tabellen"));
            var form = Hauptfenster(parameter, "Tabellen");
            Schreibmodus(form);
            Waehle(form, "Id", "Haeuser");
            // Answers the next dialog: reflection reads the non-public owner field of the passed
            // object to reach the FolderBrowserDialog, sets its SelectedPath to the source folder
            // and closes with OK.
            DialogBedienen = f =>
            {
                ((FolderBrowserDialog)f.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f)).SelectedPath = quelle;
                f.DialogResult = DialogResult.OK;
            };
            return form;
        }

        private string[] Dokumente()
        {
            // Ordered as text, so [Haus: 12] sorts before [Haus: 250048006014], which sorts before
            // [Haus: 7].
            return AccessZeilen(_dokuVwg, "SELECT Bezeichnung, UDVTabId, UDVBezeichnerPfad FROM T_Dokumente ORDER BY UDVBezeichnerPfad").Select(z => string.Join("|", z)).ToArray();
        }

        [Fact]
        public void DateienKommenMitIhremBezeichnerpfadInDieDokumentenverwaltung()
        {
            using (syneVo.FormHaupt form = Anlegen(true))
            {
                Assert.True(Sonderfunktion(form, "Dokumentenimport"));

                Assert.Equal(new[] { "Dokumentenimport durchgeführt." }, Meldungen);
                Assert.Equal(new[] { "Lageplan|Haeuser|[Haus: 12]", "Foto|Haeuser|[Haus: 7]" }, Dokumente());
                // The stored name keeps the source file name after a prefix and an underscore, and
                // the copied file keeps its content Plan 12.
                string datei = AccessZeilen(_dokuVwg, "SELECT DateiName FROM T_Dokumente WHERE UDVBezeichnerPfad = '[Haus: 12]'").Single()[0];
                Assert.EndsWith("_Haus_12_plan.pdf", datei);
                Assert.Equal("Plan 12", File.ReadAllText(Path.Combine(_dokumente, datei)));
                // Only the two PDFs land in the document folder.
                Assert.Equal(2, Directory.GetFiles(_dokumente).Length);
                form.Close();
            }
        }

        [Fact]
        public void LangeNummerUndBeschreibungAusDemDateinamen()
        {
            using (syneVo.FormHaupt form = Anlegen(true, "DATEINAME"))
            {
                // Written after Anlegen but before the import, so the folder holds three PDFs; the
                // leading number 250048006014 exceeds the 32-bit int maximum 2147483647 and must
                // still appear whole in the path, while the trailing 01 is ignored.
                File.WriteAllText(Path.Combine(Ordner, "Quelle", "250048006014_01.pdf"), "Plan 250048006014");

                Assert.True(Sonderfunktion(form, "Dokumentenimport"));

                Assert.Equal(new[] { "Dokumentenimport durchgeführt." }, Meldungen);
                // With DATEINAME each Bezeichnung is the file name without extension instead of
                // Lageplan or Foto.
                Assert.Equal(new[] { "Haus_12_plan|Haeuser|[Haus: 12]", "250048006014_01|Haeuser|[Haus: 250048006014]", "Haus_7_foto|Haeuser|[Haus: 7]" }, Dokumente());
                form.Close();
            }
        }

        [Fact]
        public void OhneKonfigurationWirdNichtsImportiert()
        {
            using (syneVo.FormHaupt form = Anlegen(false))
            {
                Assert.True(Sonderfunktion(form, "Dokumentenimport"));

                // No message is expected, DialogBedienen must still be set after the call, and
                // neither T_Dokumente nor the document folder may receive anything.
                Assert.Empty(Meldungen);
                Assert.NotNull(DialogBedienen);
                Assert.Empty(Dokumente());
                Assert.Empty(Directory.GetFiles(_dokumente));
                form.Close();
            }
        }
    }
}
