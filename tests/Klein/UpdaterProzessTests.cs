/*
 * Runs LanlaNix.UpdaterProzess.StarteUpdateChecker against prepared files. The constructor writes
 * a .config for the LanlaNix assembly that makes a check due, builds a parameter .mdb whose data
 * source table lacks ist_aktualisierbar, and points syneVo.Program.ParameterMdb at it. Each test
 * expects the checker to throw and then inspects the Updater folder under the program folder and
 * the parameter database. Dispose puts back the static ParameterMdb and the former .config, or
 * deletes that .config if there was none, and removes both folders.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace Tests.Klein
{
    /// <summary>
    /// Prüfung auf Updates, wie FormHaupt_Load sie bei "Auf Updates prüfen" startet (LanlaNix.UpdaterProzess.StarteUpdateChecker):
    /// Einstellungen aus der .config des Programms, Updater-Ordner aufräumen, aktualisierbare Datenbanken aus der
    /// Parameter-Datenbank; und: der eingestellte Updater-Ordner fehlt.
    /// </summary>
    public class UpdaterProzessTests : IDisposable
    {
        private readonly string _ordner = Path.Combine(Path.GetTempPath(), "syneVoUpdater_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The Updater folder lives beside the program assembly, so all tests of this class share
        /// it. xUnit runs them one after another, and Dispose deletes the folder after each test.
        /// </summary>
        private readonly string _programmOrdner = Path.GetDirectoryName(typeof(LanlaNix.UpdaterProzess).Assembly.Location);
        /// <summary>
        /// This is the .config the constructor overwrites; its former text is kept in
        /// _lanlaNixConfigVorher.
        /// </summary>
        private readonly string _lanlaNixConfig = typeof(LanlaNix.UpdateChecker).Assembly.Location + ".config";
        /// <summary>
        /// Captured before the constructor replaces the static value, so Dispose can restore it.
        /// </summary>
        private readonly string _parameterMdbVorher = syneVo.Program.ParameterMdb;
        private readonly string _lanlaNixConfigVorher;

        public UpdaterProzessTests()
        {
            Directory.CreateDirectory(_ordner);
            // null stands for "no file before", which makes Dispose delete the file instead of
            // restoring it.
            _lanlaNixConfigVorher = File.Exists(_lanlaNixConfig) ? File.ReadAllText(_lanlaNixConfig) : null;
            // letzte Prüfung lange her: die Prüfung ist fällig
            File.WriteAllText(_lanlaNixConfig,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<configuration>\n  <appSettings>\n" +
                "    <add key=\"Letzte Prüfung\" value=\"2000-01-01 00:00:00\" />\n" +
                "    <add key=\"Aktualisierungsintervall\" value=\"01:00:00\" />\n" +
                "  </appSettings>\n</configuration>\n");
            // Parameter-Datenbank wie beim Start mit /P: Kundenname und eine Datenquelle, noch ohne Spalte ist_aktualisierbar
            string mdb = Path.Combine(_ordner, "Parameter.mdb");
            // The two tables go into the .mdb at this path; the statements are separated by ";\n",
            // and t_daten_quellen is created without ist_aktualisierbar.
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(mdb,
                "CREATE TABLE t_allgemeine_parameter (name TEXT(255), wert TEXT(255));\n" +
                "INSERT INTO t_allgemeine_parameter (name, wert) VALUES ('Kunde > Name', 'Testkunde');\n" +
                "CREATE TABLE t_daten_quellen (name TEXT(255), provider TEXT(255), verbindungsstring TEXT(255));\n" +
                "INSERT INTO t_daten_quellen (name, provider, verbindungsstring) VALUES ('Sachdaten', 'System.Data.SQLite', 'Data Source=sachdaten.db3');\n");
            syneVo.Program.ParameterMdb = mdb;
        }

        public void Dispose()
        {
            syneVo.Program.ParameterMdb = _parameterMdbVorher;
            if (_lanlaNixConfigVorher != null)
                File.WriteAllText(_lanlaNixConfig, _lanlaNixConfigVorher);
            else
                File.Delete(_lanlaNixConfig);
            // The Updater folder may be missing or locked. IOException and
            // UnauthorizedAccessException are ignored; any other exception still fails Dispose.
            try { Directory.Delete(Path.Combine(_programmOrdner, "Updater"), true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
            try { Directory.Delete(_ordner, true); } catch (IOException) { }
        }

        [Fact]
        public void UpdatePruefungRaeumtUpdaterOrdnerAufUndErgaenztSpalteIstAktualisierbar()
        {
            // Updater-Ordner (Einstellung "UpdaterVerzeichnis" = Updater) mit einer alten Sicherung und einer anderen Datei
            string updater = Path.Combine(_programmOrdner, "Updater");
            Directory.CreateDirectory(updater);
            // A .backup file in the folder must be removed by the check, while the updater's
            // .config beside it must stay.
            string sicherung = Path.Combine(updater, "0123456789abcdef0123456789abcdef.backup");
            string andere = Path.Combine(updater, "LanlaNix.Updater.exe.config");
            File.WriteAllText(sicherung, "alt");
            File.WriteAllText(andere, "bleibt");

            // Die Parameter-Datenbank kennt noch nicht, welche Datenbanken aktualisiert werden dürfen: die Spalte wird angelegt,
            // die Prüfung endet, bis sie befüllt ist.
            var fehler = Assert.Throws<Exception>(() => LanlaNix.UpdaterProzess.StarteUpdateChecker());
            // Assert.Throws accepts only the exact type Exception, not a derived one. Its message
            // must name the column that was missing.
            Assert.Contains("ist_aktualisierbar", fehler.Message);

            Assert.False(File.Exists(sicherung));
            Assert.True(File.Exists(andere));
            // The check must not leave updateSperre.lock behind after it aborts.
            Assert.False(File.Exists(Path.Combine(updater, "updateSperre.lock")));
            // A separate connection built the same way the program builds it shows that the column
            // now exists, even though the check stopped.
            using (var verbindung = new OleDbConnection(syneVo.Program.GibVerbindungsStringParameterMdb(typeof(syneVo.Program).Assembly.Location, syneVo.Program.ParameterMdb)))
            {
                Assert.True(SYVELIO.Allgemein.ExistiertDbSpalte(verbindung, "t_daten_quellen", "ist_aktualisierbar", true));
            }
        }

        [Fact]
        public void UpdatePruefungOhneEinstellungUpdaterVerzeichnisSuchtDenUpdater()
        {
            // Die .config des Programms nennt keinen Updater-Ordner: er ist der Ordner des LanlaNix.Updater.exe unter dem Programm
            string config = typeof(LanlaNix.UpdaterProzess).Assembly.Location + ".config";
            // The program's .config is saved as bytes and written back in the finally block, so
            // its exact content is restored.
            byte[] configVorher = File.ReadAllBytes(config);
            string updater = Path.Combine(_programmOrdner, "Updater");
            Directory.CreateDirectory(updater);
            // An empty file with the updater's name is enough for the search to find this folder.
            File.WriteAllText(Path.Combine(updater, "LanlaNix.Updater.exe"), "");
            string sicherung = Path.Combine(updater, "0123456789abcdef0123456789abcdef.backup");
            File.WriteAllText(sicherung, "alt");
            try
            {
                // Replace needs the exact element text; the entry is removed only where it is
                // written exactly this way.
                File.WriteAllText(config, File.ReadAllText(config).Replace("<add key=\"UpdaterVerzeichnis\" value=\"Updater\" />", ""));

                var fehler = Assert.Throws<Exception>(() => LanlaNix.UpdaterProzess.StarteUpdateChecker());
                Assert.Contains("ist_aktualisierbar", fehler.Message);
                // The backup is gone, so the folder found by searching was cleaned just like a
                // configured one.
                Assert.False(File.Exists(sicherung));
            }
            finally
            {
                File.WriteAllBytes(config, configVorher);
            }
        }

        [Fact]
        public void UpdatePruefungOhneUpdaterOrdnerBrichtMitMeldungAb()
        {
            string updater = Path.Combine(_programmOrdner, "Updater");
            // Removes a folder left over from an earlier run, so the folder is surely missing when
            // the check starts.
            if (Directory.Exists(updater))
                Directory.Delete(updater, true);

            var fehler = Assert.Throws<Exception>(() => LanlaNix.UpdaterProzess.StarteUpdateChecker());
            // The message must mention both the missing state and the folder name.
            Assert.Contains("nicht vorhanden", fehler.Message);
            Assert.Contains("Updater", fehler.Message);
        }
    }
}
