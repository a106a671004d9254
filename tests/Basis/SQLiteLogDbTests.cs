/*
 * Compiles a tiny executable that calls ErzeugeLogDb twice and writes a .config for it that names
 * the log database. It runs the program in a new AppDomain using that config, then opens the
 * database itself to check that t_log exists exactly once and accepts a row with the expected
 * columns.
 */
using System;
using System.CodeDom.Compiler;
using System.Data.SQLite;
using System.IO;
using Xunit;

namespace Tests.Basis
{
    /// <summary>
    /// SYVELIOErweiterungen.SQLiteLogDb legt die Log-Tabelle in der Datenbank an, die der SQLiteAppender in der .config
    /// des Programms nennt. Das Programm ist hier ein kleines Startprogramm in einer eigenen AppDomain, denn der
    /// Testhost hat keine Einstiegs-Assembly.
    /// </summary>
    public class SQLiteLogDbTests
    {
        [Fact]
        public void LogTabelleWirdEinmalAngelegt()
        {
            string ordner = Path.Combine(Path.GetTempPath(), "logdb_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(ordner);
            // The new domain uses the test's output folder as its base, so it finds
            // SYVELIOErweiterungen and its dependencies there, while the exe and its .config sit
            // in the temp folder.
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            string logDb = Path.Combine(ordner, "log.db3");
            string exe = Path.Combine(ordner, "Programm.exe");
            try
            {
                var parameter = new CompilerParameters(new[] { Path.Combine(bin, "SYVELIOErweiterungen.dll") }, exe) { GenerateExecutable = true };
                var ergebnis = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(parameter,
                    "static class P { static void Main() { var l = new SYVELIOErweiterungen.SQLiteLogDb(); l.ErzeugeLogDb(); l.ErzeugeLogDb(); } }");
                Assert.False(ergebnis.Errors.HasErrors);
                // The .config holds only what this test needs: the log4net section and the
                // connection string of the appender named SQLiteAppender.
                File.WriteAllText(exe + ".config", "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><configSections>" +
                    "<section name=\"log4net\" type=\"log4net.Config.Log4NetConfigurationSectionHandler, log4net\" /></configSections>" +
                    "<log4net><appender name=\"SQLiteAppender\" type=\"log4net.Appender.AdoNetAppender\">" +
                    "<connectionString value=\"Data Source=" + logDb + ";Version=3;\" /></appender></log4net></configuration>");

                var domaene = AppDomain.CreateDomain("Programm", null, new AppDomainSetup { ApplicationBase = bin, ConfigurationFile = exe + ".config" });
                try
                {
                    domaene.ExecuteAssembly(exe);
                }
                finally
                {
                    // The domain is unloaded even when the program throws, so its assemblies and
                    // file handles are released.
                    AppDomain.Unload(domaene);
                }

                using (var verbindung = new SQLiteConnection("Data Source=" + logDb))
                {
                    verbindung.Open();
                    using (var befehl = verbindung.CreateCommand())
                    {
                        // Inserting into exactly these columns checks the table's layout. A
                        // missing column would make the insert fail.
                        befehl.CommandText = "INSERT INTO t_log (zeitpunkt, level, meldung, exception, user) VALUES (datetime('now'), 'INFO', 'Start', NULL, 'test')";
                        Assert.Equal(1, befehl.ExecuteNonQuery());
                        befehl.CommandText = "SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND tbl_name = 't_log'";
                        // Two calls still leave a single t_log entry in sqlite_master.
                        Assert.Equal(1L, befehl.ExecuteScalar());
                    }
                }
            }
            finally
            {
                // Pooled connections can keep log.db3 open. Clearing the pools lets the folder be
                // deleted, and a remaining lock is ignored.
                SQLiteConnection.ClearAllPools();
                try { Directory.Delete(ordner, true); } catch { }
            }
        }
    }
}
