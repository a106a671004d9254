using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Oracle.ManagedDataAccess.Client;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// Access-Export nach Oracle (Oracle-Ersatz auf dem lokalen PostgreSQL), wie "Access Export nach Oracle" ihn
    /// für die gewählte Datenquelle startet, hier mit der Access-Datei als Argument: die Zeilen der Tabelle aus
    /// "IBE > Import > Tabelle" ersetzen die mit gleichem Schlüssel und bekommen das Importdatum; fehlt die Tabelle
    /// in der Access-Datei, bleibt die Oracle-Tabelle unverändert.
    /// </summary>
    public class AccessExportTests : IDisposable
    {
        private readonly string _ordner = Path.Combine(Path.GetTempPath(), "syneVoAccessExport_" + Guid.NewGuid().ToString("N"));
        private readonly string _benutzer = "T_IBE_" + Guid.NewGuid().ToString("N").Substring(0, 10).ToUpperInvariant();
        private readonly List<string> _meldungen = new List<string>();
        private readonly Timer _meldungsFaenger = new Timer { Interval = 100 };

        private string Oracle
        {
            get { return "Data Source=ORCL;User Id=" + _benutzer + ";Password=kennwort"; }
        }

        public AccessExportTests()
        {
            Directory.CreateDirectory(Path.Combine(_ordner, "UDV"));
            _meldungsFaenger.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    var text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    if (text == null) continue;
                    _meldungen.Add((string)text.GetValue(f));
                    f.Close();
                }
            };
            _meldungsFaenger.Start();
            OracleSql("CREATE TABLE T_IBE_HALTUNGEN (ID NUMBER(10) PRIMARY KEY, NAME VARCHAR2(50 CHAR), LAENGE NUMBER, IMPORTDATUM DATE)");
            OracleSql("INSERT INTO T_IBE_HALTUNGEN (ID, NAME, LAENGE) VALUES (1, 'alt', 1)");
        }

        public void Dispose()
        {
            _meldungsFaenger.Dispose();
            OracleSql("DROP SCHEMA " + _benutzer + " CASCADE");
            try { Directory.Delete(_ordner, true); } catch (IOException) { }
        }

        private void OracleSql(string sql)
        {
            using (OracleConnection c = new OracleConnection(Oracle))
            {
                c.Open();
                OracleCommand cmd = c.CreateCommand();
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }
        }

        private List<string> OracleZeilen()
        {
            var zeilen = new List<string>();
            using (OracleConnection c = new OracleConnection(Oracle))
            {
                c.Open();
                OracleCommand cmd = c.CreateCommand();
                cmd.CommandText = "SELECT ID, NAME, LAENGE, IMPORTDATUM FROM T_IBE_HALTUNGEN ORDER BY ID";
                using (var r = cmd.ExecuteReader())
                    while (r.Read())
                        zeilen.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}|{1}|{2}|{3}",
                            Convert.ToInt32(r[0]), r[1], Convert.ToDouble(r[2]), r.IsDBNull(3) ? "-" : "Datum"));
            }
            return zeilen;
        }

        private static string SchemaSkript()
        {
            for (var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
            {
                string pfad = Path.Combine(d.FullName, "007_syneVo", "Datenbank", "syneVo.sql");
                if (File.Exists(pfad)) return File.ReadAllText(pfad);
            }
            throw new FileNotFoundException("007_syneVo/Datenbank/syneVo.sql");
        }

        /// <summary>
        /// Parameter-Datenbank mit der Oracle-Datenquelle "IbeOracle" und den IBE-Parametern; Access-Datei mit
        /// zwei Haltungen.
        /// </summary>
        private string Anlegen(string tabelle, out string mdb)
        {
            mdb = Path.Combine(_ordner, "ibe.mdb");
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(mdb,
                "CREATE TABLE T_IBE_HALTUNGEN (ID LONG PRIMARY KEY, NAME TEXT(50), LAENGE DOUBLE);\n" +
                "INSERT INTO T_IBE_HALTUNGEN VALUES (1, 'H1', 12.5);\nINSERT INTO T_IBE_HALTUNGEN VALUES (2, 'H2', 30);\n");

            string parameter = Path.Combine(_ordner, "UDV", "syneVo.mdb");
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(parameter, SchemaSkript() +
                "INSERT INTO T_Daten_Provider (Name, Provider, VerbindungsString, DBMS) VALUES ('OraTest', 'Oracle.ManagedDataAccess.Client', 'Data Source=^Datenquelle;User Id=^Anmeldename;Password=^Kennwort', 'Oracle');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle, Anmeldename, Kennwort) VALUES ('IbeOracle', 'OraTest', 'ORCL', '" + _benutzer + "', 'kennwort');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('IBE > Import > Tabelle', '" + tabelle + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('IBE > Import > Importdatum', '1');\n");
            return parameter;
        }

        [Fact]
        public void HaltungenErsetzenDieMitGleichemSchluessel()
        {
            string parameter = Anlegen("T_IBE_HALTUNGEN", out string mdb);
            var export = new global::QuataNia.AccessExport(parameter, "IbeOracle");

            Assert.True(export.Ausfuehren(mdb), string.Join(" | ", _meldungen));

            Assert.Equal(2, export.AnzahlDatensaetzeExportiert);
            Assert.Equal(new[] { "1|H1|12.5|Datum", "2|H2|30|Datum" }, OracleZeilen());
            Assert.Empty(_meldungen);
        }

        [Fact]
        public void FehltDieTabelleInDerAccessDateiBleibtOracleUnveraendert()
        {
            string parameter = Anlegen("T_IBE_GIBTSNICHT", out string mdb);

            Assert.False(new global::QuataNia.AccessExport(parameter, "IbeOracle").Ausfuehren(mdb));

            Assert.Equal(new[] { "1|alt|1|-" }, OracleZeilen());
        }
    }
}
