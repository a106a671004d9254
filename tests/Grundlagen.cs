using Xunit;

// SQLite (dllmap, Funktionsregistrierung) verträgt unter Mono keine parallel laufenden Testklassen
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Text eines PDFs, wie pdftotext (poppler-utils) ihn mit -layout liest</summary>
    internal static class Pdf
    {
        internal static string Text(string pdf)
        {
            var start = new System.Diagnostics.ProcessStartInfo("pdftotext", "-layout \"" + pdf + "\" -")
            {
                RedirectStandardOutput = true,
                UseShellExecute = false,
                StandardOutputEncoding = System.Text.Encoding.UTF8,
            };
            using (var p = System.Diagnostics.Process.Start(start))
            {
                string text = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return text;
            }
        }
    }

    public class Grundlagen
    {
        [Fact]
        public void SQLiteLaeuftUnterMono()
        {
            using (var verbindung = new System.Data.SQLite.SQLiteConnection("Data Source=:memory:"))
            {
                verbindung.Open();
                using (var befehl = verbindung.CreateCommand())
                {
                    befehl.CommandText = "select 40 + 2";
                    Assert.Equal(42L, befehl.ExecuteScalar());
                }
            }
        }
    }
}
