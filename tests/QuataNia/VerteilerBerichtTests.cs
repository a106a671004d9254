/*
 * Creates a PDF report for the distribution box with id 7 from two SQL parameters and checks its
 * text. A second test checks the message shown when the strip query parameter is absent. Anlegen
 * writes a SQLite database with one box and three strips, stores the SQL and template parameters
 * and selects row 7. The template name carries a random suffix, and the PDF appears in the temp
 * folder under that name plus '_7', so Dispose can find and delete it.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "Strom-Verteiler: Bericht erstellen" über den Verteiler der Sonderfunktionen: für den gewählten Verteiler entsteht
    /// nach den SQL-Parametern "Strom-Verteiler > Bericht erstellen > …" ein PDF mit seinen Eigenschaften und einer Zeile je
    /// Leiste (gelesen mit pdftotext); fehlt der Parameter der Leisten, wird er gemeldet und kein Bericht erstellt.
    /// </summary>
    public class VerteilerBerichtTests : QuataNiaTest
    {
        private const string Praefix = "Strom-Verteiler > Bericht erstellen";
        /// <summary>
        /// Eight hex characters of a new Guid keep template and PDF names apart between test
        /// instances.
        /// </summary>
        private readonly string _vorlage = "Verteilerbericht_" + Guid.NewGuid().ToString("N").Substring(0, 8);

        private string Pdf
        {
            // Template name, then '_' and the selected id 7.
            get { return Path.Combine(Path.GetTempPath(), _vorlage + "_7.pdf"); }
        }

        private syneVo.FormHaupt Anlegen(bool mitLeisten)
        {
            string strom = Path.Combine(Ordner, "strom.db3");
            Sql(strom, "CREATE TABLE verteiler (id INTEGER PRIMARY KEY, name TEXT, ort TEXT); CREATE TABLE leisten (verteiler INTEGER, nr TEXT, typ TEXT); " +
                       "INSERT INTO verteiler VALUES (7, 'KVS 4711', 'Hauptstraße'); INSERT INTO leisten VALUES (7, 'L1', 'NH00'), (7, 'L2', 'NH1'), (8, 'L9', 'NH2');");
            // Columns VERTEILER_1 to VERTEILER_20 hold name and place, then 18 empty columns
            // numbered 3 to 20. Each '''' is a doubled quote inside the string literal of the
            // INSERT, so the stored query contains ''.
            string verteiler = "SELECT name AS VERTEILER_1, ort AS VERTEILER_2" + string.Concat(Enumerable.Range(3, 18).Select(i => ", '''' AS VERTEILER_" + i)) + " FROM verteiler WHERE id = ^Id";
            // Columns LEISTE_1 to LEISTE_10, with 8 empty columns numbered 3 to 10, sorted by nr
            // so L1 comes before L2.
            string leisten = "SELECT nr AS LEISTE_1, typ AS LEISTE_2" + string.Concat(Enumerable.Range(3, 8).Select(i => ", '''' AS LEISTE_" + i)) + " FROM leisten WHERE verteiler = ^Id ORDER BY nr";
            string parameter = ParameterDatenbank(
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('" + Praefix + " > SQL Verteiler', '" + verteiler + "');\n" +
                (mitLeisten ? "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('" + Praefix + " > SQL Leisten', '" + leisten + "');\n" : "") +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('" + Praefix + " > Templatename', '" + _vorlage + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('" + Praefix + " > Dokumentenimport', '0');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Strom', 'SQLite', '" + strom + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Verteiler', 'Verteiler', 'Verteiler', 'Strom', 'verteiler', 'SELECT id, name FROM verteiler', 'id', 'name', FALSE, '');\n" +
                Feld("Verteiler", "id", "Int64", 1, "Id") + Feld("Verteiler", "name", "String", 2) + Struktur("Verteiler"));
            var form = Hauptfenster(parameter, "Verteiler");
            Waehle(form, "Id", "7");
            return form;
        }

        /// <summary>
        /// Deletes the PDF from the temp folder, which lies outside Ordner, before the base cleanup
        /// runs.
        /// </summary>
        public override void Dispose()
        {
            if (File.Exists(Pdf))
                File.Delete(Pdf);
            base.Dispose();
        }

        [Fact]
        public void PdfMitVerteilerUndLeisten()
        {
            using (syneVo.FormHaupt form = Anlegen(true))
            {
                Assert.True(Sonderfunktion(form, "Strom-Verteiler: Bericht erstellen"));

                Assert.Equal(new[] { "Der Bericht wurde erstellt:\r\n\r\n" + Pdf }, Meldungen);
                // The PDF text is split into lines, trimmed, and empty lines are dropped.
                string[] zeilen = Tests.Pdf.Text(Pdf).Split('\n').Select(z => z.Trim()).Where(z => z != "").ToArray();
                // The spacing around '|' depends on the layout, so it is normalised to ' | '
                // before comparing. 'Leisten: 2' counts only the strips of box 7.
                Assert.Equal(new[] { _vorlage, "KVS 4711 | Hauptstraße", "Leisten: 2", "L1 | NH00", "L2 | NH1" }, zeilen.Select(z => System.Text.RegularExpressions.Regex.Replace(z, @"\s+\|\s+", " | ")));
                form.Close();
            }
        }

        [Fact]
        public void OhneLeistenParameterKeinBericht()
        {
            using (syneVo.FormHaupt form = Anlegen(false))
            {
                Assert.False(Sonderfunktion(form, "Strom-Verteiler: Bericht erstellen"));

                Assert.Equal(new[] { "Parameter für den Leisten SQL nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n" + Praefix + " > SQL Leisten" }, Meldungen);
                // No PDF is left behind after the refusal.
                Assert.False(File.Exists(Pdf));
                form.Close();
            }
        }
    }
}
