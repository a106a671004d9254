/*
 * Runs the "UDV: ZIP erstellen" special function against a ZIP export administration table that
 * lives in the Parameter database, then checks the reported messages and the archive on disk. The
 * constructor fills a source folder with two PDFs and one text file. Anlegen stores one export and
 * its file pattern, opens the main window in write mode and selects that export. The archive
 * directory handed to Anlegen decides the outcome: the existing "Export" folder yields an archive,
 * while a folder that is never created yields only an error message.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "UDV: ZIP erstellen" über den Verteiler der Sonderfunktionen auf der Verwaltungstabelle der ZIP-Exporte: die
    /// Dateien eines Musters aus dem Quellverzeichnis landen im Zielordner des Archivs des gewählten Exports; fehlt das
    /// Verzeichnis des Archivs, entsteht keins und der Fehler wird gemeldet.
    /// </summary>
    public class ZIPExportTests : QuataNiaTest
    {
        /// <summary>
        /// The two PDFs are the expected archive entries. The "Export" folder gives the success
        /// case an existing target directory. "gibtsnicht" is never created.
        /// </summary>
        public ZIPExportTests()
        {
            Directory.CreateDirectory(Path.Combine(Ordner, "Quelle"));
            Directory.CreateDirectory(Path.Combine(Ordner, "Export"));
            File.WriteAllText(Path.Combine(Ordner, "Quelle", "plan1.pdf"), "Plan 1");
            File.WriteAllText(Path.Combine(Ordner, "Quelle", "plan2.pdf"), "Plan 2");
            // This file does not match the "*.pdf" pattern stored in Anlegen, so its absence from
            // the archive shows the pattern is applied.
            File.WriteAllText(Path.Combine(Ordner, "Quelle", "notiz.txt"), "nicht exportieren");
        }

        /// <summary>
        /// Parameter-Datenbank (und die Kunden-Datenbank daneben) mit einem Export "Pläne" und seinen Dateien, die
        /// Exporte als UDV-Tabelle; Hauptfenster im Schreibmodus, der Export gewählt.
        /// </summary>
        private syneVo.FormHaupt Anlegen(string verzeichnis)
        {
            // The data source 'Para' points at this same file, so the ZIPExporte table is read
            // from the Parameter database itself.
            string parameter = Path.Combine(Ordner, "Parameter", "syneVo.mdb");
            // Export 'E1' carries the archive name 'plaene.zip' and the directory given by the
            // caller. File row 'D1' refers back to 'E1' and adds the pattern, the source folder
            // and 'Pläne', which the success test expects as the folder prefix inside the archive.
            ParameterDatenbank(
                "INSERT INTO T_Vwg_ZIPExporte VALUES ('E1', 'Pläne', 'plaene.zip', '" + verzeichnis + "', '');\n" +
                "INSERT INTO T_Vwg_ZIPExporte_Dateien VALUES ('D1', 'E1', '*.pdf', '" + Path.Combine(Ordner, "Quelle") + "', '', 'Pläne');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Para', 'Access', '" + parameter + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('ZIPExporte', 'ZIP-Exporte', 'Export', 'Para', 'T_Vwg_ZIPExporte', 'SELECT ID_GUID, Bezeichnung FROM T_Vwg_ZIPExporte', 'ID_GUID', 'Bezeichnung', FALSE, '');\n" +
                Feld("ZIPExporte", "ID_GUID", "String", 1, "Id") + Feld("ZIPExporte", "Bezeichnung", "String", 2) + Struktur("ZIPExporte"));
            // The customer database beside the Parameter database gets only an empty
            // T_Allgemeine_Parameter table, keyed by Name with a memo Wert, before the window
            // opens.
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(Path.Combine(Ordner, "Parameter", "syneVo_Kunde.mdb"), "CREATE TABLE T_Allgemeine_Parameter (Name TEXT(255) PRIMARY KEY, Wert MEMO);\n");
            // The steps run in this order: open the window on table ZIPExporte, switch to write
            // mode, then select row Id = E1, which is the export the special function acts on.
            var form = Hauptfenster(parameter, "ZIPExporte");
            Schreibmodus(form);
            Waehle(form, "Id", "E1");
            return form;
        }

        /// <summary>
        /// The success case: the archive directory exists.
        /// </summary>
        [Fact]
        public void ArchivEnthaeltDieDateienDesMusters()
        {
            using (syneVo.FormHaupt form = Anlegen(Path.Combine(Ordner, "Export")))
            {
                // Sonderfunktion returns whether the special function succeeded. Exactly one
                // confirmation message is expected afterwards.
                Assert.True(Sonderfunktion(form, "UDV: ZIP erstellen"));

                Assert.Equal(new[] { "ZIP Export erstellt." }, Meldungen);
                // The archive path is the directory from the export row combined with its file
                // name 'plaene.zip'.
                using (var zip = Ionic.Zip.ZipFile.Read(Path.Combine(Ordner, "Export", "plaene.zip")))
                {
                    // Directory entries are dropped and names are sorted, so the comparison does
                    // not depend on the order in the archive. Only the two PDFs under "Pläne/" may
                    // remain.
                    Assert.Equal(new[] { "Pläne/plan1.pdf", "Pläne/plan2.pdf" }, zip.Entries.Where(e => !e.IsDirectory).Select(e => e.FileName).OrderBy(n => n));
                }
                form.Close();
            }
        }

        [Fact]
        public void OhneVerzeichnisDesArchivsEntstehtKeins()
        {
            // This directory is never created, so writing the archive must fail.
            using (syneVo.FormHaupt form = Anlegen(Path.Combine(Ordner, "gibtsnicht")))
            {
                Assert.False(Sonderfunktion(form, "UDV: ZIP erstellen"));

                Assert.Equal(new[] { "Fehler beim Erstellen des ZIP Exportes!" }, Meldungen);
                // The recursive search over the whole test folder proves that no archive was
                // written anywhere, not only in the missing directory.
                Assert.Empty(Directory.GetFiles(Ordner, "*.zip", SearchOption.AllDirectories));
                form.Close();
            }
        }
    }
}
