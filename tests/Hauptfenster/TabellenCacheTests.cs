using System.Data.SQLite;
using System.Windows.Forms;
using Xunit;

namespace Tests.Hauptfenster
{
    /// <summary>
    /// Tabellen-Cache ("Tabellencache verwenden"): eine langsam geladene Tabelle kommt beim Neuladen mit derselben
    /// Abfrage aus dem Zwischenspeicher (Statusleiste "Tabellen-Cache"); das Kontextmenü lädt neu oder schaltet ihn für
    /// die Tabelle ab
    /// </summary>
    public class TabellenCacheTests : Hauptfenster
    {
        private void OrtEinfuegen(int id, string name)
        {
            using (var verbindung = new SQLiteConnection("Data Source=" + SqliteDatei))
            {
                verbindung.Open();
                using (var befehl = new SQLiteCommand("INSERT INTO orte (id, name, einwohner) VALUES (@id, @name, 0)", verbindung))
                {
                    befehl.Parameters.AddWithValue("@id", id);
                    befehl.Parameters.AddWithValue("@name", name);
                    befehl.ExecuteNonQuery();
                }
            }
        }

        private void NeuLaden()
        {
            Form.cmTabelleNeuLaden(null, null);
            Application.DoEvents();
        }

        [Fact]
        public void NeuladenAusDemZwischenspeicherUndAbschalten()
        {
            // jede Ladezeit gilt als lang (Mindestladedauer -1 ms)
            Starten("INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('Tabellencache verwenden', 'JA');\n" +
                    "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('Tabellencache Mindestladedauer', '-1');\n");
            ToolStripItem status = Privat<ToolStripItem>(Form, "StatusTabellenCache");
            Assert.Equal("Tabelle geladen", status.Text);

            // ein neuer Ort in der Datenquelle: das Neuladen zeigt noch den Zwischenspeicher
            OrtEinfuegen(4, "Dessau");
            NeuLaden();
            Assert.Equal("Tabellen-Cache", status.Text);
            Assert.Equal(3, Spalte("Name").Count);

            // Kontextmenü "Tabelle neu laden": aus der Datenquelle
            Klick("_tabellenCacheTabelleNeuLaden");
            Assert.Equal("Tabelle geladen", status.Text);
            Assert.Contains("Dessau", Spalte("Name"));

            // "nicht zwischenspeichern": jedes Neuladen liest die Datenquelle
            Klick("_tabellenCacheTabelleNichtCachen");
            OrtEinfuegen(5, "Erfurt");
            NeuLaden();
            Assert.Equal("Tabelle geladen", status.Text);
            Assert.Contains("Erfurt", Spalte("Name"));
            Assert.Empty(Meldungen);
        }
    }
}
