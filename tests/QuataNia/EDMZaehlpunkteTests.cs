using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "EDM Zählpunkte einlesen" über den Verteiler der Sonderfunktionen (Oracle-Ersatz auf dem lokalen PostgreSQL): die
    /// Tabelle der Zählpunkte wird geleert und aus der eingestellten Zeile jeder .csv-Datei unter dem gewählten Ordner
    /// neu gefüllt (Code, Beschreibung ohne Bemerkung, Ordnername als Art); eine Datei ohne diese Zeile wird übergangen.
    /// </summary>
    public class EDMZaehlpunkteTests : QuataNiaTest
    {
        /// <summary>
        /// "EDM Zählpunkte einlesen" über die Tabelle der Zählpunkte (Datenquelle Strom, Oracle-Ersatz) mit dem Ordner
        /// <paramref name="edm"/> und den Parametern <paramref name="parameterZeilen"/>: ohne Meldung.
        /// </summary>
        private void Einlesen(string edm, string parameterZeilen)
        {
            // Key and identifier field are both METERINGCODE.
            string parameter = ParameterDatenbank(OracleDatenquelle("Strom") + parameterZeilen +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Zaehlpunkte', 'Zählpunkte', 'Zählpunkt', 'Strom', 'T_STROM_EDM_ZAEHLPUNKTE', 'SELECT METERINGCODE, BEZEICHNUNG FROM T_STROM_EDM_ZAEHLPUNKTE', 'METERINGCODE', 'METERINGCODE', FALSE, '');\n" +
                Feld("Zaehlpunkte", "METERINGCODE", "String", 1, "Code") + Feld("Zaehlpunkte", "BEZEICHNUNG", "String", 2, "Bezeichnung") + Struktur("Zaehlpunkte"));

            using (syneVo.FormHaupt form = Hauptfenster(parameter, "Zaehlpunkte"))
            {
                // Reflection reads the non-public owner field to reach the FolderBrowserDialog,
                // sets its path to the EDM folder and closes the dialog with OK.
                DialogBedienen = f =>
                {
                    ((FolderBrowserDialog)f.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f)).SelectedPath = edm;
                    f.DialogResult = DialogResult.OK;
                };

                Assert.True(Sonderfunktion(form, "EDM Zählpunkte einlesen"));

                Assert.Empty(Meldungen);
                form.Close();
            }
        }

        [Fact]
        public void ZaehlpunkteAusDenCsvDateienDesOrdners()
        {
            OracleSql("CREATE TABLE T_STROM_EDM_ZAEHLPUNKTE (METERINGCODE VARCHAR2(50) PRIMARY KEY, BEZEICHNUNG VARCHAR2(255), ART VARCHAR2(50), AUFNAHMEDATUM DATE, BEMERKUNGEN VARCHAR2(255))");
            // An existing row that must be gone afterwards, because the result holds only the
            // codes from the files.
            OracleSql("INSERT INTO T_STROM_EDM_ZAEHLPUNKTE (METERINGCODE, BEZEICHNUNG) VALUES ('ALT', 'alter Zählpunkt')");
            string edm = Path.Combine(Ordner, "EDM");
            Directory.CreateDirectory(Path.Combine(edm, "Nord"));
            Directory.CreateDirectory(Path.Combine(edm, "Sued"));
            // Row 2 split at semicolons has the first code in cell 4; cell 5 supplies the second
            // code, so the cells from the set column on are read, and Trafo Nord becomes the
            // description while the last token SLMX goes to BEMERKUNGEN.
            File.WriteAllText(Path.Combine(edm, "Nord", "a.csv"), "Kopf\r\n1;2;3;DE0000000000000000000000000000001 Trafo Nord SLMX;DE0000000000000000000000000000002 Trafo West\r\n");
            // Only a header line, so there is no row 2; the file adds nothing and Sued never
            // appears as ART.
            File.WriteAllText(Path.Combine(edm, "Sued", "b.csv"), "Kopf\r\n");
            Einlesen(edm, "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('Strom > EDM Zählpunkte einlesen > Zeile', '2');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('Strom > EDM Zählpunkte einlesen > Spalte', '4');\n");

            // ART is the subfolder name Nord, and the second code has no remark, so BEMERKUNGEN
            // joins as an empty trailing field.
            Assert.Equal(new[] { "DE0000000000000000000000000000001|Trafo Nord|Nord|SLMX", "DE0000000000000000000000000000002|Trafo West|Nord|" },
                         OracleZeilen("SELECT METERINGCODE, BEZEICHNUNG, ART, BEMERKUNGEN FROM T_STROM_EDM_ZAEHLPUNKTE ORDER BY METERINGCODE").Select(z => string.Join("|", z)));
        }

        [Fact]
        public void SpalteOhneZahlGiltAlsAchteSpalte()
        {
            OracleSql("CREATE TABLE T_STROM_EDM_ZAEHLPUNKTE (METERINGCODE VARCHAR2(50) PRIMARY KEY, BEZEICHNUNG VARCHAR2(255), ART VARCHAR2(50), AUFNAHMEDATUM DATE, BEMERKUNGEN VARCHAR2(255))");
            string edm = Path.Combine(Ordner, "EDM");
            Directory.CreateDirectory(Path.Combine(edm, "Ost"));
            // A single line whose eighth cell holds the code.
            File.WriteAllText(Path.Combine(edm, "Ost", "c.csv"), "1;2;3;4;5;6;7;DE0000000000000000000000000000003 Trafo Ost\r\n");
            // No row setting and the non-numeric column value acht; the test expects the single
            // line to be read and cell 8 to be used.
            Einlesen(edm, "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('Strom > EDM Zählpunkte einlesen > Spalte', 'acht');\n");

            Assert.Equal(new[] { "DE0000000000000000000000000000003|Trafo Ost|Ost" },
                         OracleZeilen("SELECT METERINGCODE, BEZEICHNUNG, ART FROM T_STROM_EDM_ZAEHLPUNKTE").Select(z => string.Join("|", z)));
        }
    }
}
