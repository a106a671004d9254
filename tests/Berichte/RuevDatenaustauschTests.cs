// RÜV-Datenaustausch (PrjRÜV.DatenExport/DatenImport) und Rückbau-Export (PrjRückbau.DatenExport) mit den Auswahl-
// dialogen des Hauptprogramms (FormPrjRÜVImport, FormPrjRückbauImport) auf Daten, die der Test anlegt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.IO.Compression;
using Xunit;

namespace Tests.Berichte
{
    /// <summary>
    /// Each test instance gets its own temporary folder. Tests build their databases with
    /// `DatenAnlegen` and drive the main program through `Dialoge`.
    /// </summary>
    public class RuevDatenaustauschTests : IDisposable
    {
        /// <summary>
        /// Fixed keys so that the building rows can point to the property row through
        /// id_liegenschaft in the generated SQL.
        /// </summary>
        private const string GuidL1 = "{11111111-1111-1111-1111-111111111111}";
        private const string GuidG1 = "{22222222-2222-2222-2222-222222222222}";
        private const string GuidG2 = "{33333333-3333-3333-3333-333333333333}";

        /// <summary>
        /// Unique per instance, since xUnit creates a new instance for each fact.
        /// </summary>
        private readonly string _ordner = Path.Combine(Path.GetTempPath(), "syneVoRuev_" + Guid.NewGuid().ToString("N"));

        public RuevDatenaustauschTests()
        {
            Directory.CreateDirectory(Path.Combine(_ordner, "Parameter"));
            Directory.CreateDirectory(Path.Combine(_ordner, "Dokumente"));
        }

        /// <summary>
        /// `IOException` is ignored so that files still locked after a test do not fail cleanup.
        /// </summary>
        public void Dispose()
        {
            try { Directory.Delete(_ordner, true); } catch (IOException) { }
        }

        /// <summary>
        /// Walks up from the binaries' folder and returns the first syneVo.sql, or throws
        /// `FileNotFoundException` once the root is passed.
        /// </summary>
        private static string SchemaSkript()
        {
            for (var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
            {
                string pfad = Path.Combine(d.FullName, "007_syneVo", "Datenbank", "syneVo.sql");
                if (File.Exists(pfad)) return File.ReadAllText(pfad);
            }
            throw new FileNotFoundException("007_syneVo/Datenbank/syneVo.sql");
        }

        /// <summary>
        /// RÜV-Datenbank (eine Liegenschaft, zwei Gebäude), Dokumentenverwaltung mit je einem Foto der Gebäude und die
        /// Parameter-Datenbank, deren Tabelle "Gebaeude" aus der RÜV-Datenbank kommt
        /// </summary>
        private string DatenAnlegen(string name, bool mitDaten = true)
        {
            // Each call gets its own subfolder by name, so "Quelle" and "Ziel" in one test keep
            // separate databases and document folders.
            string ordner = Path.Combine(_ordner, name);
            Directory.CreateDirectory(Path.Combine(ordner, "Dokumente"));
            string ruev = Path.Combine(ordner, "RÜV.mdb");
            // The tables are always created. With `mitDaten` false they stay empty except for the
            // project-partner row, which gives an import target with structure but no buildings.
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(ruev,
                "CREATE TABLE T_Liegenschaften (id_guid TEXT(38), Bezeichnung TEXT(255), Pin TEXT(50));\n" +
                "CREATE TABLE T_Gebaeude (id_guid TEXT(38), id_liegenschaft TEXT(38), Nummer TEXT(20), Bezeichnung TEXT(255), SAP_Nummer TEXT(50));\n" +
                "CREATE TABLE T_RUEV_AUSWAHLFELDER (Thema TEXT(255), WERT TEXT(255));\n" +
                "CREATE TABLE T_VERWALTUNG_DATENAUSTAUSCH (ProjektPartner TEXT(255), id_gebaeude TEXT(38), ausgecheckt_am DATETIME, eingecheckt_am DATETIME, bemerkungen TEXT(255));\n" +
                "INSERT INTO T_RUEV_AUSWAHLFELDER (Thema, WERT) VALUES ('Verwaltung > Projektpartner', 'Partner A');\n" +
                (!mitDaten ? "" :
                "INSERT INTO T_Liegenschaften VALUES ('" + GuidL1 + "', 'Nordkaserne', 'L1');\n" +
                "INSERT INTO T_Gebaeude VALUES ('" + GuidG1 + "', '" + GuidL1 + "', '1', 'Wache', 'G1');\n" +
                "INSERT INTO T_Gebaeude VALUES ('" + GuidG2 + "', '" + GuidL1 + "', '2', 'Halle', 'G2');\n"));

            // With data, documents exist for G1 and for G2, so a test can check that only the
            // selected building's file is carried over.
            string doku = Path.Combine(ordner, "cvDokuVwg.mdb");
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(doku,
                "CREATE TABLE T_Parameter_Allgemein (ParaName TEXT(255), ParaWert TEXT(255), Bemerkung TEXT(255));\n" +
                "INSERT INTO T_Parameter_Allgemein VALUES ('Parameter > Version', '4', '');\n" +
                "CREATE TABLE T_Dokumente (DokuId COUNTER PRIMARY KEY, Ordner TEXT(255), Bezeichnung TEXT(255), ErstelltAm DATETIME, ErfasstAm DATETIME, ErfasstVon TEXT(255), Bemerkung MEMO, " +
                "DateiName TEXT(255), DateiPfadOri TEXT(255), UDVTabId TEXT(255), UDVBezeichnerPfad MEMO, UDVSchluesselFeld TEXT(255), UDVSchluesselWert TEXT(255), UDVVerweis TEXT(255), SERVERSEITIG_VORHANDEN YESNO);\n" +
                (!mitDaten ? "" :
                "INSERT INTO T_Dokumente (DateiName, UDVBezeichnerPfad, SERVERSEITIG_VORHANDEN) VALUES ('wache.jpg', '[Liegenschaft: L1] > [Gebäude: G1] > [Foto: 1]', FALSE);\n" +
                "INSERT INTO T_Dokumente (DateiName, UDVBezeichnerPfad, SERVERSEITIG_VORHANDEN) VALUES ('halle.jpg', '[Liegenschaft: L1] > [Gebäude: G2] > [Foto: 1]', FALSE);\n"));
            if (mitDaten)
            {
                File.WriteAllText(Path.Combine(ordner, "Dokumente", "wache.jpg"), "Foto der Wache");
                File.WriteAllText(Path.Combine(ordner, "Dokumente", "halle.jpg"), "Foto der Halle");
            }

            // The data source is an Access file pointing to RÜV.mdb. Both tables are registered,
            // but the structure lists only the building table that the main window opens.
            string parameter = Path.Combine(ordner, "syneVo.mdb");
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(parameter, SchemaSkript() +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > MdbPfad', '" + doku + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > OrdnerDokumente', '" + Path.Combine(ordner, "Dokumente") + "');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('RuevQuelle', 'Access', '" + ruev + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) VALUES ('RÜV > Liegenschaften > Gebäude', 'Gebäude', 'Gebäude', 'RuevQuelle', 'T_Gebaeude', 'SELECT id_guid, Nummer, Bezeichnung, SAP_Nummer FROM T_Gebaeude', 'id_guid', 'Bezeichnung', FALSE, '');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) VALUES ('RÜV > Liegenschaften', 'Liegenschaften', 'Liegenschaft', 'RuevQuelle', 'T_Liegenschaften', 'SELECT id_guid, Bezeichnung, Pin FROM T_Liegenschaften', 'id_guid', 'Bezeichnung', FALSE, '');\n" +
                "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01', 'RÜV', '');\n" +
                "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01.01', 'Gebäude', 'RÜV > Liegenschaften > Gebäude');\n");
            // Callers get the data folder from this path with `Path.GetDirectoryName`.
            return parameter;
        }

        /// <summary>
        /// Hauptfenster auf der Gebäude-Tabelle (Meldungen beim ersten Start werden geschlossen)
        /// </summary>
        private static syneVo.FormHaupt Hauptfenster(string parameter)
        {
            syneVo.FormHaupt form = null;
            // No file dialog is expected, so the path is null. Startup messages are closed, and
            // their texts are dropped.
            Dialoge.Bedienen(() =>
            {
                form = syneVo.Program.ErzeugeHauptfenster(parameter, "Deutsch", null, null, "RÜV > Liegenschaften > Gebäude", "", "", "", "\"" + parameter + "\"");
                form.Show();
                Application.DoEvents();
            }, null);
            return form;
        }

        /// <summary>
        /// Returns the first column of each row as text, reading the file through
        /// System.Data.SQLite. `Convert.ToString` turns DBNull into an empty string.
        /// </summary>
        private static List<string> Werte(string mdb, string sql)
        {
            var werte = new List<string>();
            using (var verbindung = new System.Data.SQLite.SQLiteConnection("Data Source=" + mdb))
            {
                verbindung.Open();
                using (var befehl = new System.Data.SQLite.SQLiteCommand(sql, verbindung))
                using (var leser = befehl.ExecuteReader())
                {
                    while (leser.Read())
                        werte.Add(Convert.ToString(leser[0]));
                }
            }
            return werte;
        }

        /// <summary>
        /// Export des Gebäudes G1 aus der Quelle in ein Zip-Archiv (RÜV-Datenbank nur mit G1, Dokumentenverwaltung, Foto von G1)
        /// </summary>
        private string Exportieren()
        {
            // Builds the "Quelle" data with both buildings, exports only G1, and asserts that the
            // archive exists and success was reported. Two tests share this step.
            string parameter = DatenAnlegen("Quelle");
            string zip = Path.Combine(_ordner, "Export", "RÜVDIG-Export.zip");
            Directory.CreateDirectory(Path.GetDirectoryName(zip));
            List<string> meldungen;
            using (syneVo.FormHaupt form = Hauptfenster(parameter))
            {
                // The zip path goes into the save dialog, and "G1" is ticked in the building
                // dialog.
                meldungen = Dialoge.Bedienen(() => new PrjRÜV.DatenExport(form).Ausfuehren(), zip, "G1");
                form.Close();
            }
            Assert.True(File.Exists(zip), string.Join(" | ", meldungen));
            Assert.Contains(meldungen, m => m.Contains("erfolgreich exportiert"));
            return zip;
        }

        [Fact]
        public void ExportPacktGewaehltesGebaeudeMitSeinenDokumenten()
        {
            string zip = Exportieren();

            using (ZipArchive archiv = new ZipArchive(File.OpenRead(zip)))
            {
                // "RÜV.mdb" steht in der Kodierung von DotNetZip im Archiv; der Import liest es ebenso
                Assert.Equal(3, archiv.Entries.Count);
                Assert.Contains(archiv.Entries, e => e.FullName == "cvDokuVwg.mdb");
                Assert.Contains(archiv.Entries, e => e.FullName == "wache.jpg");
                // Found by suffix only, since the full stored name is not compared. It is then
                // copied to disk so that `Werte` can open it as a file.
                ZipArchiveEntry ruev = archiv.Entries.Single(e => e.FullName.EndsWith("V.mdb"));
                string kopie = Path.Combine(_ordner, "ruev_aus_zip.mdb");
                using (Stream quelle = ruev.Open())
                using (Stream ziel = File.Create(kopie))
                    quelle.CopyTo(ziel);
                // Although the source holds G1 and G2, the exported database holds only the
                // selected building.
                Assert.Equal(new[] { "G1" }, Werte(kopie, "SELECT SAP_Nummer FROM T_Gebaeude"));
            }
        }

        [Fact]
        public void ImportUebernimmtGebaeudeUndDokumenteAusDemArchiv()
        {
            // The export comes from "Quelle", and the import goes into "Ziel", whose tables start
            // empty.
            string zip = Exportieren();
            string parameter = DatenAnlegen("Ziel", false);
            string ordner = Path.GetDirectoryName(parameter);

            List<string> meldungen;
            using (syneVo.FormHaupt form = Hauptfenster(parameter))
            {
                // The archive path is typed into the open dialog, and "G1" is ticked in the
                // selection shown during import.
                meldungen = Dialoge.Bedienen(() => new PrjRÜV.DatenImport(form).Ausfuehren(), zip, "G1");
                form.Close();
            }

            // Uses `Assert.True` with `SequenceEqual`, so that the dialog texts appear as the
            // failure message.
            Assert.True(new[] { "G1" }.SequenceEqual(Werte(Path.Combine(ordner, "RÜV.mdb"), "SELECT SAP_Nummer FROM T_Gebaeude")), string.Join(" | ", meldungen));
            // The property comes along with its building: the property's PIN is present after the
            // import.
            Assert.Equal(new[] { "L1" }, Werte(Path.Combine(ordner, "RÜV.mdb"), "SELECT Pin FROM T_Liegenschaften"));
            // die Dokumentenverwaltung kommt ganz mit, Dateien nur die des gewählten Gebäudes
            Assert.Contains("wache.jpg", Werte(Path.Combine(ordner, "cvDokuVwg.mdb"), "SELECT DateiName FROM T_Dokumente"));
            Assert.True(File.Exists(Path.Combine(ordner, "Dokumente", "wache.jpg")), string.Join(" | ", meldungen));
            // halle.jpg was never in the archive, because only G1 was exported.
            Assert.False(File.Exists(Path.Combine(ordner, "Dokumente", "halle.jpg")));
        }

        [Fact]
        public void ArchivOhneDatenbankenWirdGemeldetUndNichtsImportiert()
        {
            // The target has empty tables, so any imported row would show up in the checks below.
            string parameter = DatenAnlegen("Ziel", false);
            string ordner = Path.GetDirectoryName(parameter);
            string zip = Path.Combine(_ordner, "falsch.zip");
            // The writer is disposed first and flushes the entry, then the archive writes its
            // directory. The result is a valid zip that contains only notiz.txt.
            using (ZipArchive archiv = new ZipArchive(File.Create(zip), ZipArchiveMode.Create))
            using (StreamWriter schreiber = new StreamWriter(archiv.CreateEntry("notiz.txt").Open()))
                schreiber.Write("keine Datenbank");

            List<string> meldungen;
            using (syneVo.FormHaupt form = Hauptfenster(parameter))
            {
                // No building numbers are given, so a building dialog, if one appears, is
                // confirmed with nothing ticked.
                meldungen = Dialoge.Bedienen(() => new PrjRÜV.DatenImport(form).Ausfuehren(), zip);
                form.Close();
            }

            // At least one dialog text must report the problem.
            Assert.NotEmpty(meldungen);
            Assert.Empty(Werte(Path.Combine(ordner, "RÜV.mdb"), "SELECT SAP_Nummer FROM T_Gebaeude"));
            Assert.False(File.Exists(Path.Combine(ordner, "Dokumente", "notiz.txt")));
        }
    }
}
