using Xunit;

// SQLite (dllmap, Funktionsregistrierung) verträgt unter Mono keine parallel laufenden Testklassen
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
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
