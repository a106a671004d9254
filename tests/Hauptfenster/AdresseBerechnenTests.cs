/*
 * Each record of the target table gets the nearest ALKIS address and its distance, written through
 * the "Update SQL" template whose placeholders (^Strasse, ^Abstand, ^Schluessel) are filled per
 * record. The test builds the parameters and both SQLite tables through Starten, runs the
 * computation under German culture and reads the result back from the SQLite file. The expected
 * distance only comes out if ^Abstand is replaced by a single number, not one split by a decimal
 * comma.
 */
using System.Data.SQLite;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Tests.Hauptfenster
{
    /// <summary>
    /// Adressen berechnen (TelbeNia.AdresseBerechnen) in der Datenquelle des Hauptfensters: jeder Zieldatensatz bekommt
    /// die Adresse der nächsten ALKIS-Adresse und ihren Abstand über die Update-Vorlage der allgemeinen Parameter
    /// </summary>
    public class AdresseBerechnenTests : Hauptfenster
    {
        /// <summary>
        /// Builds one INSERT for a parameter under "Adressen &gt; "; single quotes in the value are
        /// doubled, so '^Strasse' in the template becomes ''^Strasse'' inside the SQL literal.
        /// </summary>
        private static string Parameter(string name, string wert)
        {
            return "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('Adressen > " + name + "', '" + wert.Replace("'", "''") + "');\n";
        }

        [Fact]
        public void AbstandKommtUnterDeutscherSpracheAlsEinWertInDieVorlage()
        {
            // One ALKIS address at (100, 200) and one target Z1 at (101.5, 202): the distance is
            // sqrt(1.5² + 2²) = sqrt(6.25) = 2.5, below the limit of 100, so the normal update
            // template applies and not the one for a large distance.
            Starten(Parameter("Logfile Name", "") + Parameter("Grenzabstand", "100") + Parameter("Nachkommastellen", "2") +
                    Parameter("ALKIS Adressen SQL", "SELECT gemeinde AS GEMEINDE, gemarkung AS GEMARKUNG, strasse AS STRASSE, hausnr AS HAUSNR, zusatz AS HAUSNR_ZUSATZ, rechts AS RECHTS, hoch AS HOCH FROM alkis") +
                    Parameter("Daten SQL", "SELECT schluessel AS SCHLUESSEL, rechts AS RECHTS, hoch AS HOCH FROM ziel") +
                    Parameter("Update SQL", "UPDATE ziel SET strasse = '^Strasse', abstand = ^Abstand WHERE schluessel = '^Schluessel'") +
                    Parameter("Update SQL großer Abstand", "UPDATE ziel SET strasse = NULL WHERE schluessel = '^Schluessel'"),
                    "CREATE TABLE alkis (gemeinde TEXT, gemarkung TEXT, strasse TEXT, hausnr TEXT, zusatz TEXT, rechts REAL, hoch REAL);" +
                    "INSERT INTO alkis VALUES ('Aachen', 'Mitte', 'Markt', '1', '', 100, 200);" +
                    "CREATE TABLE ziel (schluessel TEXT, rechts REAL, hoch REAL, strasse TEXT, abstand REAL);" +
                    "INSERT INTO ziel (schluessel, rechts, hoch) VALUES ('Z1', 101.5, 202);");
            // Only the confirmation containing "wirklich tun" is answered with Yes; the base class
            // closes every other message without an answer.
            Antwort = text => text.Contains("wirklich tun") ? DialogResult.Yes : DialogResult.None;

            // The culture is set only around the call and restored in finally, so a failing
            // assertion still leaves the thread's culture as it was for later tests.
            CultureInfo kultur = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // The collected messages serve as the failure text, so a false result shows what
                // the program reported.
                Assert.True(new TelbeNia.AdresseBerechnen(Form, "Adressen").Ausfuehren(), string.Join("\n", Meldungen));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = kultur;
            }

            using (var verbindung = new SQLiteConnection("Data Source=" + SqliteDatei))
            {
                verbindung.Open();
                // SQLite renders the REAL 2.5 as "2.5", so "Markt 2.5" proves both the street and
                // the distance came through the template.
                using (var befehl = new SQLiteCommand("SELECT strasse || ' ' || abstand FROM ziel", verbindung))
                    Assert.Equal("Markt 2.5", befehl.ExecuteScalar());
            }
        }
    }
}
