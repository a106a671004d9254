using System.IO;
using System.Linq;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// Access-Export nach Oracle (Oracle-Ersatz auf dem lokalen PostgreSQL), wie "Access Export nach Oracle" ihn für
    /// die gewählte Datenquelle startet, hier mit der Access-Datei als Argument: die Zeilen der Tabelle aus
    /// "IBE > Import > Tabelle" ersetzen die mit gleichem Schlüssel und bekommen das Importdatum; fehlt die Tabelle
    /// in der Access-Datei, bleibt die Oracle-Tabelle unverändert.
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
        /// Parameter-Datenbank mit der Oracle-Datenquelle "IbeOracle" und den IBE-Parametern; Access-Datei mit zwei
        /// Haltungen.
        /// </summary>
        private string Anlegen(string tabelle, out string mdb)
        {
            mdb = Path.Combine(Ordner, "ibe.mdb");
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(mdb,
                "CREATE TABLE T_IBE_HALTUNGEN (ID LONG PRIMARY KEY, NAME TEXT(50), LAENGE DOUBLE);\n" +
                "INSERT INTO T_IBE_HALTUNGEN VALUES (1, 'H1', 12.5);\nINSERT INTO T_IBE_HALTUNGEN VALUES (2, 'H2', 30);\n");
            return ParameterDatenbank(OracleDatenquelle("IbeOracle") +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('IBE > Import > Tabelle', '" + tabelle + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('IBE > Import > Importdatum', '1');\n");
        }

        [Fact]
        public void HaltungenErsetzenDieMitGleichemSchluessel()
        {
            string parameter = Anlegen("T_IBE_HALTUNGEN", out string mdb);
            var export = new global::QuataNia.AccessExport(parameter, "IbeOracle");

            Assert.True(export.Ausfuehren(mdb), string.Join(" | ", Meldungen));

            Assert.Equal(2, export.AnzahlDatensaetzeExportiert);
            Assert.Equal(new[] { "1|H1|12.5|Datum", "2|H2|30|Datum" }, Haltungen());
            Assert.Empty(Meldungen);
        }

        [Fact]
        public void FehltDieTabelleInDerAccessDateiBleibtOracleUnveraendert()
        {
            string parameter = Anlegen("T_IBE_GIBTSNICHT", out string mdb);

            Assert.False(new global::QuataNia.AccessExport(parameter, "IbeOracle").Ausfuehren(mdb));

            Assert.Equal(new[] { "1|alt|1|-" }, Haltungen());
        }
    }
}
