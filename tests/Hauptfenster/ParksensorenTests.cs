using System.Data.SQLite;
using System.IO;
using Xunit;

namespace Tests.Hauptfenster
{
    /// <summary>
    /// Parksensoren (TelbeNia.Stadt) in die Datenquelle des Hauptfensters einlesen: misslingt ein Schritt nach dem Beginn
    /// der Transaktion, nimmt der Import sie zurück, statt sie auf der Verbindung des Programms offen zu lassen
    /// </summary>
    public class ParksensorenTests : Hauptfenster
    {
        [Fact]
        public void MisslungenesLeerenDerTabelleLaesstKeineTransaktionOffen()
        {
            Starten("INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('UDV Apps > Proj4 > WGS84', '+proj=longlat +datum=WGS84 +no_defs');\n" +
                    "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('UDV Apps > Proj4 > UTM', '+proj=utm +zone=32 +datum=WGS84 +units=m +no_defs');\n");
            string datei = Path.Combine(Ordner, "Parksensoren.dbf");
            File.WriteAllText(datei, "");
            Dateiwahl(datei);

            // die SQLite-Datenquelle kennt kein TRUNCATE TABLE
            Assert.False(new TelbeNia.Stadt.Parksensoren(Form).Ausfuehren());
            Assert.Contains(Meldungen, m => m.Contains("TRUNCATE TABLE t_stadt_parksensoren"));

            // eine andere Verbindung schreibt in dieselbe Datei, ohne auf eine Sperre des Imports zu warten
            using (var verbindung = new SQLiteConnection("Data Source=" + SqliteDatei + ";Default Timeout=1"))
            {
                verbindung.Open();
                using (var befehl = new SQLiteCommand("UPDATE orte SET einwohner = 1 WHERE id = 1", verbindung))
                    Assert.Equal(1, befehl.ExecuteNonQuery());
            }
        }
    }
}
