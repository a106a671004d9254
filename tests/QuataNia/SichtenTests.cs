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
    /// Materialisierte Sichten über den Verteiler der Sonderfunktionen ("UDV: Sichten aktualisieren" auf der
    /// Verwaltungstabelle der Sichten; Oracle-Ersatz auf dem lokalen PostgreSQL): die gewählte Sicht wird neu
    /// befüllt und ihr Stand eingetragen; eine Sicht, die es nicht gibt, wird als Fehler gemeldet und vermerkt.
    /// </summary>
    public class SichtenTests : IDisposable
    {
        private readonly string _ordner = Path.Combine(Path.GetTempPath(), "syneVoSichten_" + Guid.NewGuid().ToString("N"));
        private readonly string _benutzer = "T_MV_" + Guid.NewGuid().ToString("N").Substring(0, 10).ToUpperInvariant();
        private readonly List<string> _meldungen = new List<string>();
        private readonly Timer _meldungsFaenger = new Timer { Interval = 100 };

        private string Oracle
        {
            get { return "Data Source=ORCL;User Id=" + _benutzer + ";Password=kennwort"; }
        }

        public SichtenTests()
        {
            Directory.CreateDirectory(Path.Combine(_ordner, "Parameter"));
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
            OracleSql("CREATE TABLE T_KABEL (ID NUMBER(10) PRIMARY KEY)");
            OracleSql("CREATE MATERIALIZED VIEW MV_KABEL_ANZAHL AS SELECT COUNT(*) AS ANZAHL FROM T_KABEL");
            OracleSql("INSERT INTO T_KABEL (ID) VALUES (1)");
            OracleSql("INSERT INTO T_KABEL (ID) VALUES (2)");
        }

        public void Dispose()
        {
            _meldungsFaenger.Dispose();
            OracleSql("DROP SCHEMA " + _benutzer + " CASCADE");
            try { Directory.Delete(_ordner, true); } catch (IOException) { }
        }

        private object OracleSql(string sql)
        {
            using (OracleConnection c = new OracleConnection(Oracle))
            {
                c.Open();
                OracleCommand cmd = c.CreateCommand();
                cmd.CommandText = sql;
                return cmd.ExecuteScalar();
            }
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

        private static string Feld(string feld, int index)
        {
            return string.Format("INSERT INTO T_Sachdaten_Felder (TabellenId, FeldName, FeldTyp, FeldGruppe, FeldIndex, FeldAlias, fixiert, editierbar, sichtbar, NichtLeer, gruppierbar, AutoRefresh, UnsichtbarBasisversion, UpdateMehrereSQLs, Steuerelement) " +
                                 "VALUES ('Sichten', '{0}', 'String', '01-Allgemein', {1}, '{0}', 0, 0, 1, 0, 0, 0, 0, 0, 'Eingabefeld_einzeilig');\n", feld, index);
        }

        /// <summary>
        /// Verwaltungstabelle T_Vwg_MaterialisierteSichten (in der Parameter-Datenbank, als UDV-Tabelle "Sichten")
        /// mit der Sicht <paramref name="sicht"/> der Oracle-Datenquelle; Hauptfenster im Schreibmodus.
        /// </summary>
        private syneVo.FormHaupt Hauptfenster(string sicht, out string parameter)
        {
            parameter = Path.Combine(_ordner, "Parameter", "syneVo.mdb");
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(parameter, SchemaSkript() +
                "CREATE TABLE T_Vwg_MaterialisierteSichten (Id LONG PRIMARY KEY, Thema TEXT(255), Prioritaet LONG, Datenquelle TEXT(255), Sicht TEXT(255), SQLs MEMO, " +
                "Art TEXT(50), Zyklus TEXT(50), Datum DATETIME, Dauer DOUBLE, Stand TEXT(50), Log MEMO);\n" +
                "INSERT INTO T_Vwg_MaterialisierteSichten (Id, Thema, Prioritaet, Datenquelle, Sicht, Art, Zyklus) VALUES (7, 'TK', 1, 'MvOracle', '" + sicht + "', 'nur Sicht', 'täglich');\n" +
                "INSERT INTO T_Daten_Provider (Name, Provider, VerbindungsString, DBMS) VALUES ('OraTest', 'Oracle.ManagedDataAccess.Client', 'Data Source=^Datenquelle;User Id=^Anmeldename;Password=^Kennwort', 'Oracle');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle, Anmeldename, Kennwort) VALUES ('MvOracle', 'OraTest', 'ORCL', '" + _benutzer + "', 'kennwort');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Para', 'Access', '" + parameter + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Sichten', 'Sichten', 'Sicht', 'Para', 'T_Vwg_MaterialisierteSichten', 'SELECT Id, Sicht, Stand FROM T_Vwg_MaterialisierteSichten', 'Id', 'Sicht', FALSE, '');\n" +
                Feld("Id", 1) + Feld("Sicht", 2) + Feld("Stand", 3) +
                "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01', 'Verwaltung', '');\n" +
                "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01.01', 'Sichten', 'Sichten');\n");
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(Path.Combine(_ordner, "Parameter", "syneVo_Kunde.mdb"), "CREATE TABLE T_Allgemeine_Parameter (Name TEXT(255) PRIMARY KEY, Wert MEMO);\n");

            var form = syneVo.Program.ErzeugeHauptfenster(parameter, "Deutsch", null, null, "Sichten", "", "", "", "\"" + parameter + "\"");
            form.Show();
            Fenster.Geladen(form, "Sichten");
            _meldungen.Clear();
            // Schreibmodus wie mit Strg+M, die Sicht wählen
            typeof(syneVo.FormHaupt).GetMethod("SetzeModus", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { syneVo.Modus.Schreiben });
            form.m_DataGrid.ClearSelection();
            form.m_DataGrid.Rows.Cast<DataGridViewRow>().First(z => !z.IsNewRow).Selected = true;
            return form;
        }

        private static string Stand(string parameter)
        {
            using (var c = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + parameter))
            {
                c.Open();
                using (var cmd = new OleDbCommand("SELECT Stand FROM T_Vwg_MaterialisierteSichten WHERE Id = 7", c))
                    return Convert.ToString(cmd.ExecuteScalar());
            }
        }

        private static void SichtenAktualisieren(syneVo.FormHaupt form)
        {
            Assert.True(new syneVo.Sonderfunktionen(form, "UDV: Sichten aktualisieren", form.pbSQLite, form.lbProgressBar).Ausfuehren());
        }

        [Fact]
        public void GewaehlteSichtWirdNeuBefuellt()
        {
            using (syneVo.FormHaupt form = Hauptfenster("MV_KABEL_ANZAHL", out string parameter))
            {
                Assert.Equal(0, Convert.ToInt32(OracleSql("SELECT ANZAHL FROM MV_KABEL_ANZAHL")));

                SichtenAktualisieren(form);

                Assert.Equal(new[] { "Sichten aktualisieren durchgeführt." }, _meldungen);
                Assert.Equal(2, Convert.ToInt32(OracleSql("SELECT ANZAHL FROM MV_KABEL_ANZAHL")));
                Assert.Equal("OK", Stand(parameter));
                form.Close();
            }
        }

        [Fact]
        public void UnbekannteSichtWirdAlsFehlerVermerkt()
        {
            using (syneVo.FormHaupt form = Hauptfenster("MV_GIBTSNICHT", out string parameter))
            {
                SichtenAktualisieren(form);

                Assert.Contains("Sichten aktualisieren fehlgeschlagen!", _meldungen);
                Assert.Equal("Fehler", Stand(parameter));
                Assert.Equal(0, Convert.ToInt32(OracleSql("SELECT ANZAHL FROM MV_KABEL_ANZAHL")));
                form.Close();
            }
        }
    }
}
