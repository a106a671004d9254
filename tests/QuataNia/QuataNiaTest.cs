using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Oracle.ManagedDataAccess.Client;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// Gemeinsamer Aufbau der QuataNia-Tests: eigener Temp-Ordner; Meldungsfenster werden mitgelesen und geschlossen
    /// (eine Rückfrage mit "?" am Ende wird mit Ja beantwortet), einen anderen modalen Dialog bedient DialogBedienen
    /// einmal; Parameter-Datenbank aus syneVo.sql mit eigenem Kundennamen (die Einstellungsdatenbank im Profil,
    /// ~/.config/SYVELIO Systemhaus/&lt;Kunde&gt;, hängt daran und wird am Ende gelöscht); Hauptfenster auf einer
    /// Aufruftabelle; Sonderfunktionen wie das Programm; bei Bedarf ein eigener Oracle-Benutzer (Oracle-Ersatz =
    /// Schema auf dem lokalen PostgreSQL). Das Log öffnet das Programm mit notepad.exe: stubs/Notepad muss im PATH sein.
    /// </summary>
    public abstract class QuataNiaTest : IDisposable
    {
        protected readonly string Ordner = Path.Combine(Path.GetTempPath(), "syneVoQuataNia_" + Guid.NewGuid().ToString("N"));
        protected readonly List<string> Meldungen = new List<string>();
        protected Action<Form> DialogBedienen;

        private readonly string _kunde = "QuataNiaTest_" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly System.Windows.Forms.Timer _fensterFaenger = new System.Windows.Forms.Timer { Interval = 100 };
        private string _oracleBenutzer;

        protected QuataNiaTest()
        {
            Directory.CreateDirectory(Path.Combine(Ordner, "Parameter"));
            // Monos Dateiauswahl fällt auf den Desktop-Ordner zurück, wenn ihr zuletzt benutzter Ordner (ein gelöschter
            // Test-Ordner) fehlt, und meldet einen fehlenden Desktop modal: den Ordner gibt es auf jedem Arbeitsplatz
            Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Desktop"));
            _fensterFaenger.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    var text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    if (text != null)
                    {
                        Meldungen.Add((string)text.GetValue(f));
                        if (Meldungen.Last().EndsWith("?"))
                            f.DialogResult = DialogResult.Yes;
                        else
                            f.Close();
                    }
                    else if (!(f is syneVo.FormHaupt) && f.Modal && DialogBedienen != null)
                    {
                        var bedienen = DialogBedienen;
                        DialogBedienen = null;
                        bedienen(f);
                    }
                }
            };
            _fensterFaenger.Start();
        }

        public virtual void Dispose()
        {
            _fensterFaenger.Dispose();
            if (_oracleBenutzer != null)
                OracleSql("DROP SCHEMA " + _oracleBenutzer + " CASCADE");
            // freie Verbindungen des Oracle-Ersatzes schließen, sonst sammeln sie sich über alle Tests am Server
            Npgsql.NpgsqlConnection.ClearAllPools();
            try { Directory.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SYVELIO Systemhaus", _kunde), true); }
            catch (IOException) { }
            try { Directory.Delete(Ordner, true); } catch (IOException) { }
        }

        protected static string SchemaSkript()
        {
            for (var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
            {
                string pfad = Path.Combine(d.FullName, "007_syneVo", "Datenbank", "syneVo.sql");
                if (File.Exists(pfad)) return File.ReadAllText(pfad);
            }
            throw new FileNotFoundException("007_syneVo/Datenbank/syneVo.sql");
        }

        /// <summary>
        /// Parameter-Datenbank Ordner/Parameter/syneVo.mdb aus syneVo.sql, eigenem Kundennamen und den Zeilen in zusatz.
        /// </summary>
        protected string ParameterDatenbank(string zusatz)
        {
            string parameter = Path.Combine(Ordner, "Parameter", "syneVo.mdb");
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(parameter, SchemaSkript() +
                "UPDATE T_Allgemeine_Parameter SET Wert = '" + _kunde + "' WHERE Name = 'Kunde > Name';\n" + zusatz);
            return parameter;
        }

        protected static string Feld(string tabelle, string feld, string typ, int index, string alias = null)
        {
            return string.Format("INSERT INTO T_Sachdaten_Felder (TabellenId, FeldName, FeldTyp, FeldGruppe, FeldIndex, FeldAlias, fixiert, editierbar, sichtbar, NichtLeer, gruppierbar, AutoRefresh, UnsichtbarBasisversion, UpdateMehrereSQLs, Steuerelement) " +
                                 "VALUES ('{0}', '{1}', '{2}', '01-Allgemein', {3}, '{4}', 0, 1, 1, 0, 0, 0, 0, 0, 'Eingabefeld_einzeilig');\n", tabelle, feld, typ, index, alias ?? feld);
        }

        /// <summary>
        /// Tabellenbaum: ein Ordner mit der Tabelle.
        /// </summary>
        protected static string Struktur(string tabelle)
        {
            return "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01', 'Verwaltung', '');\n" +
                   "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01.01', '" + tabelle + "', '" + tabelle + "');\n";
        }

        /// <summary>
        /// Hauptfenster auf der Aufruftabelle, wartet, bis sie mit ihren Zeilen geladen ist (das Fenster lädt sie über
        /// die Nachrichtenschleife); die Meldungen des Starts werden verworfen.
        /// </summary>
        protected syneVo.FormHaupt Hauptfenster(string parameter, string tabelle)
        {
            var form = syneVo.Program.ErzeugeHauptfenster(parameter, "Deutsch", null, null, tabelle, "", "", "", "\"" + parameter + "\"");
            form.Show();
            for (int i = 0; i < 750 && (form.m_TabellenInfo == null || form.m_TabellenInfo.Id != tabelle || form.m_DataGrid.Rows.Count == 0); i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Application.DoEvents();
            Assert.True(form.m_TabellenInfo != null && form.m_TabellenInfo.Id == tabelle, "Tabelle " + tabelle + " nicht geladen");
            Meldungen.Clear();
            return form;
        }

        /// <summary>
        /// Schreibmodus wie mit Strg+M.
        /// </summary>
        protected static void Schreibmodus(syneVo.FormHaupt form)
        {
            typeof(syneVo.FormHaupt).GetMethod("SetzeModus", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { syneVo.Modus.Schreiben });
        }

        /// <summary>
        /// Wählt genau die Zeile, deren Spalte mit der Überschrift spalte den Wert hat.
        /// </summary>
        protected static void Waehle(syneVo.FormHaupt form, string spalte, string wert)
        {
            int index = form.m_DataGrid.Columns.Cast<DataGridViewColumn>().First(c => c.HeaderText == spalte).Index;
            form.m_DataGrid.ClearSelection();
            form.m_DataGrid.Rows.Cast<DataGridViewRow>().First(z => !z.IsNewRow && Convert.ToString(z.Cells[index].Value) == wert).Selected = true;
        }

        /// <summary>
        /// Wie das Programm (Sonderfunktionen im Hauptfenster).
        /// </summary>
        protected static bool Sonderfunktion(syneVo.FormHaupt form, string funktion)
        {
            return new syneVo.Sonderfunktionen(form, funktion, form.pbSQLite, form.lbProgressBar).Ausfuehren();
        }

        protected static void Sql(string sqliteDatei, string sql)
        {
            using (var verbindung = new SQLiteConnection("Data Source=" + sqliteDatei))
            {
                verbindung.Open();
                using (var befehl = new SQLiteCommand(sql, verbindung))
                    befehl.ExecuteNonQuery();
            }
        }

        protected static List<string[]> Zeilen(string sqliteDatei, string sql)
        {
            var ergebnis = new List<string[]>();
            using (var verbindung = new SQLiteConnection("Data Source=" + sqliteDatei))
            {
                verbindung.Open();
                using (var befehl = new SQLiteCommand(sql, verbindung))
                using (var leser = befehl.ExecuteReader())
                    while (leser.Read())
                        ergebnis.Add(Enumerable.Range(0, leser.FieldCount).Select(i => Convert.ToString(leser[i], System.Globalization.CultureInfo.InvariantCulture)).ToArray());
            }
            return ergebnis;
        }

        /// <summary>
        /// Die Bezeichnerpfade der Dokumente einer Dokumentenverwaltung (T_Dokumente) in der Reihenfolge ihrer Ids.
        /// </summary>
        protected static string[] Bezeichnerpfade(string dokuVwg)
        {
            return AccessZeilen(dokuVwg, "SELECT UDVBezeichnerPfad FROM T_Dokumente ORDER BY DokuId").Select(z => z[0]).ToArray();
        }

        /// <summary>
        /// Zeilen einer Abfrage auf eine Access-Datei (Access-Ersatz).
        /// </summary>
        protected static List<string[]> AccessZeilen(string mdb, string sql)
        {
            var ergebnis = new List<string[]>();
            using (var c = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + mdb))
            {
                c.Open();
                using (var cmd = new OleDbCommand(sql, c))
                using (var r = cmd.ExecuteReader())
                    while (r.Read())
                        ergebnis.Add(Enumerable.Range(0, r.FieldCount).Select(i => Convert.ToString(r.GetValue(i), System.Globalization.CultureInfo.InvariantCulture)).ToArray());
            }
            return ergebnis;
        }

        /// <summary>
        /// Eigener Oracle-Benutzer des Tests (beim ersten Gebrauch angelegt, am Ende gelöscht).
        /// </summary>
        protected string OracleBenutzer
        {
            get { return _oracleBenutzer ?? (_oracleBenutzer = "T_QN_" + Guid.NewGuid().ToString("N").Substring(0, 10).ToUpperInvariant()); }
        }

        /// <summary>
        /// Zeilen für T_Daten_Provider und T_Daten_Quellen: Datenquelle name auf den Oracle-Benutzer des Tests.
        /// </summary>
        protected string OracleDatenquelle(string name)
        {
            return "INSERT INTO T_Daten_Provider (Name, Provider, VerbindungsString, DBMS) VALUES ('OraTest', 'Oracle.ManagedDataAccess.Client', 'Data Source=^Datenquelle;User Id=^Anmeldename;Password=^Kennwort', 'Oracle');\n" +
                   "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle, Anmeldename, Kennwort) VALUES ('" + name + "', 'OraTest', 'ORCL', '" + OracleBenutzer + "', 'kennwort');\n";
        }

        /// <summary>
        /// Zeilen einer Abfrage im Oracle-Benutzer des Tests (Werte als Text, ohne Wert: leer).
        /// </summary>
        protected List<string[]> OracleZeilen(string sql)
        {
            var ergebnis = new List<string[]>();
            using (OracleConnection c = new OracleConnection("Data Source=ORCL;User Id=" + OracleBenutzer + ";Password=kennwort"))
            {
                c.Open();
                OracleCommand cmd = c.CreateCommand();
                cmd.CommandText = sql;
                using (var r = cmd.ExecuteReader())
                    while (r.Read())
                        ergebnis.Add(Enumerable.Range(0, r.FieldCount).Select(i => Convert.ToString(r.GetValue(i), System.Globalization.CultureInfo.InvariantCulture)).ToArray());
            }
            return ergebnis;
        }

        protected object OracleSql(string sql)
        {
            using (OracleConnection c = new OracleConnection("Data Source=ORCL;User Id=" + OracleBenutzer + ";Password=kennwort"))
            {
                c.Open();
                OracleCommand cmd = c.CreateCommand();
                cmd.CommandText = sql;
                return cmd.ExecuteScalar();
            }
        }
    }
}
