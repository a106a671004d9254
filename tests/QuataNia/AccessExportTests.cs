using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "Access Export nach Oracle" über den Verteiler der Sonderfunktionen (Oracle-Ersatz auf dem lokalen PostgreSQL):
    /// für die im Hauptfenster gewählte Datenquelle ersetzen die Zeilen der Tabelle aus "IBE > Import > Tabelle" der in
    /// der Dateiauswahl gewählten Access-Datei die mit gleichem Schlüssel und bekommen das Importdatum; fehlt die
    /// Tabelle in der Access-Datei, wird der Fehlschlag gemeldet und die Oracle-Tabelle bleibt unverändert.
    /// </summary>
    public class AccessExportTests : QuataNiaTest
    {
        public AccessExportTests()
        {
            OracleSql("CREATE TABLE T_IBE_HALTUNGEN (ID NUMBER(10) PRIMARY KEY, NAME VARCHAR2(50 CHAR), LAENGE NUMBER, IMPORTDATUM DATE)");
            OracleSql("INSERT INTO T_IBE_HALTUNGEN (ID, NAME, LAENGE) VALUES (1, 'alt', 1)");
        }

        /// <summary>
        /// Je Zeile ID|NAME|LAENGE|Datum (mit Importdatum) bzw. - (ohne).
        /// </summary>
        private string[] Haltungen()
        {
            return OracleZeilen("SELECT ID, NAME, LAENGE, IMPORTDATUM FROM T_IBE_HALTUNGEN ORDER BY ID")
                .Select(z => string.Join("|", z[0], z[1], z[2], z[3] == "" ? "-" : "Datum")).ToArray();
        }

        /// <summary>
        /// Parameter-Datenbank mit der Oracle-Datenquelle "IbeOracle", den IBE-Parametern und den Datenquellen als
        /// UDV-Tabelle; Access-Datei mit zwei Haltungen; Hauptfenster im Schreibmodus, "IbeOracle" gewählt; die
        /// Dateiauswahl bekommt die Access-Datei.
        /// </summary>
        private syneVo.FormHaupt Anlegen(string tabelle)
        {
            string mdb = Path.Combine(Ordner, "ibe.mdb");
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(mdb,
                "CREATE TABLE T_IBE_HALTUNGEN (ID LONG PRIMARY KEY, NAME TEXT(50), LAENGE DOUBLE);\n" +
                "INSERT INTO T_IBE_HALTUNGEN VALUES (1, 'H1', 12.5);\nINSERT INTO T_IBE_HALTUNGEN VALUES (2, 'H2', 30);\n");
            string parameter = Path.Combine(Ordner, "Parameter", "syneVo.mdb");
            ParameterDatenbank(OracleDatenquelle("IbeOracle") +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('IBE > Import > Tabelle', '" + tabelle + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('IBE > Import > Importdatum', '1');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Para', 'Access', '" + parameter + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Datenquellen', 'Datenquellen', 'Datenquelle', 'Para', 'T_Daten_Quellen', 'SELECT Name, Provider FROM T_Daten_Quellen', 'Name', 'Name', FALSE, '');\n" +
                Feld("Datenquellen", "Name", "String", 1) + Feld("Datenquellen", "Provider", "String", 2) + Struktur("Datenquellen"));
            var form = Hauptfenster(parameter, "Datenquellen");
            Schreibmodus(form);
            Waehle(form, "Name", "IbeOracle");
            DialogBedienen = f =>
            {
                // Monos Dateiauswahl: Dateiname eintragen und Öffnen drücken
                const BindingFlags privat = BindingFlags.Instance | BindingFlags.NonPublic;
                var dialog = (FileDialog)f.GetType().GetField("owner", privat).GetValue(f);
                ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", privat).GetValue(dialog)).Text = mdb;
                ((Button)typeof(FileDialog).GetField("openSaveButton", privat).GetValue(dialog)).PerformClick();
            };
            return form;
        }

        [Fact]
        public void HaltungenErsetzenDieMitGleichemSchluessel()
        {
            using (syneVo.FormHaupt form = Anlegen("T_IBE_HALTUNGEN"))
            {
                Assert.True(Sonderfunktion(form, "Access Export nach Oracle"));

                Assert.True(DialogBedienen == null, string.Join(" | ", Meldungen));
                Assert.Equal(new[] { "Access-Export erfolgreich." }, Meldungen);
                Assert.Equal(new[] { "1|H1|12.5|Datum", "2|H2|30|Datum" }, Haltungen());
                form.Close();
            }
        }

        [Fact]
        public void FehltDieTabelleInDerAccessDateiBleibtOracleUnveraendert()
        {
            using (syneVo.FormHaupt form = Anlegen("T_IBE_GIBTSNICHT"))
            {
                Assert.True(Sonderfunktion(form, "Access Export nach Oracle"));

                Assert.Equal(new[] { "Access-Export fehlgeschlagen!" }, Meldungen);
                Assert.Equal(new[] { "1|alt|1|-" }, Haltungen());
                form.Close();
            }
        }
    }
}
