using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// Sonderfunktionen der Historisierung, wie das Programm sie aufruft (Sonderfunktionen.Ausfuehren im
    /// Hauptfenster): Schnappschuss des gewählten Datensatzes, gelöschten Datensatz aus dem Archiv
    /// wiederherstellen; je ein harmloser Fehler (kein Datensatz gewählt, keine Archivtabelle).
    /// Bereit, bis der FormHaupt-Kreis samt QuataNia im normalen Build übersetzt (dann in .cs umbenennen).
    /// </summary>
    public class HistorisierungTests : IDisposable
    {
        private readonly string _ordner = Path.Combine(Path.GetTempPath(), "syneVoQuataNia_" + Guid.NewGuid().ToString("N"));
        private readonly List<string> _meldungen = new List<string>();
        private readonly Timer _fensterFaenger = new Timer { Interval = 100 };

        /// <summary>
        /// Wird für jedes andere offene Fenster (z. B. das Archiv) einmal aufgerufen.
        /// </summary>
        private Action<Form> _fensterBedienen;

        public HistorisierungTests()
        {
            Directory.CreateDirectory(Path.Combine(_ordner, "Parameter"));
            // Meldungsfenster mitlesen und schließen; andere Dialoge bedient der Test
            _fensterFaenger.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    var text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    if (text != null)
                    {
                        _meldungen.Add((string)text.GetValue(f));
                        f.Close();
                    }
                    else if (!(f is syneVo.FormHaupt) && f.Modal && _fensterBedienen != null)
                    {
                        var bedienen = _fensterBedienen;
                        _fensterBedienen = null;
                        bedienen(f);
                    }
                }
            };
            _fensterFaenger.Start();
        }

        public void Dispose()
        {
            _fensterFaenger.Dispose();
            try { Directory.Delete(_ordner, true); } catch (IOException) { }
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

        private static string Feld(string feld, string typ, int index)
        {
            return string.Format("INSERT INTO T_Sachdaten_Felder (TabellenId, FeldName, FeldTyp, FeldGruppe, FeldIndex, FeldAlias, fixiert, editierbar, sichtbar, NichtLeer, gruppierbar, AutoRefresh, UnsichtbarBasisversion, UpdateMehrereSQLs, Steuerelement) " +
                                 "VALUES ('Orte', '{0}', '{1}', '01-Allgemein', {2}, '{0}', 0, 1, 1, 0, 0, 0, 0, 0, 'Eingabefeld_einzeilig');\n", feld, typ, index);
        }

        private static void Sql(string datei, string sql)
        {
            using (var verbindung = new SQLiteConnection("Data Source=" + datei))
            {
                verbindung.Open();
                using (var befehl = new SQLiteCommand(sql, verbindung))
                    befehl.ExecuteNonQuery();
            }
        }

        private static List<string[]> Zeilen(string datei, string sql)
        {
            var ergebnis = new List<string[]>();
            using (var verbindung = new SQLiteConnection("Data Source=" + datei))
            {
                verbindung.Open();
                using (var befehl = new SQLiteCommand(sql, verbindung))
                using (var leser = befehl.ExecuteReader())
                    while (leser.Read())
                        ergebnis.Add(Enumerable.Range(0, leser.FieldCount).Select(i => Convert.ToString(leser[i])).ToArray());
            }
            return ergebnis;
        }

        private const string Spalten = "ID_GUID TEXT, DATENQUELLE TEXT, TABELLE TEXT, ID_UDV_TABELLE TEXT, ID_DATENSATZ TEXT, BEZEICHNER_DATENSATZ TEXT, FELD TEXT, FELD_ALIAS TEXT, " +
                                       "FELD_INDEX INTEGER, WERT TEXT, AKTION TEXT, ART TEXT, HERKUNFT TEXT, DATUM TEXT, UHRZEIT TEXT, BENUTZER TEXT, ID_TRANSAKTION TEXT, NR_TRANSAKTION INTEGER, BEMERKUNGEN TEXT";

        /// <summary>
        /// Parameter-Datenbank aus syneVo.sql; Tabelle "Orte" in einer SQLite-Datei, Historie, Archiv und
        /// Schnappschüsse in einer zweiten SQLite-Datei.
        /// </summary>
        private string Anlegen(out string orte, out string hist, bool mitArchiv)
        {
            orte = Path.Combine(_ordner, "orte.db3");
            Sql(orte, "CREATE TABLE orte (id INTEGER PRIMARY KEY, name TEXT, einwohner INTEGER); " +
                      "INSERT INTO orte VALUES (1, 'Aachen', 250000), (2, 'Bonn', 330000), (3, 'Celle', 70000);");
            hist = Path.Combine(_ordner, "hist.db3");
            Sql(hist, "CREATE TABLE T_HIST (" + Spalten + "); CREATE TABLE T_ARCHIV (" + Spalten + "); CREATE TABLE T_SCHNAPP (" + Spalten + ");");

            string parameter = Path.Combine(_ordner, "Parameter", "syneVo.mdb");
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(parameter, SchemaSkript() +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('OrteQuelle', 'SQLite', '" + orte + "');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('HistQuelle', 'SQLite', '" + hist + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId, " +
                "Historisierung_aktiv, Datenquelle_Historisierung, Tabelle_Historisierung, Tabelle_Archivierung, Tabelle_Schnappschuss) " +
                "VALUES ('Orte', 'Orte', 'Ort', 'OrteQuelle', 'orte', 'SELECT id, name, einwohner FROM orte', 'id', 'name', FALSE, '', TRUE, 'HistQuelle', 'T_HIST', " +
                (mitArchiv ? "'T_ARCHIV'" : "NULL") + ", 'T_SCHNAPP');\n" +
                Feld("id", "Int64", 1) + Feld("name", "String", 2) + Feld("einwohner", "Int64", 3) +
                "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01', 'Stammdaten', '');\n" +
                "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01.01', 'Orte', 'Orte');\n");
            return parameter;
        }

        private syneVo.FormHaupt Hauptfenster(string parameter)
        {
            var form = syneVo.Program.ErzeugeHauptfenster(parameter, "Deutsch", null, null, "Orte", "", "", "", "\"" + parameter + "\"");
            form.Show();
            Fenster.Geladen(form, "Orte");
            _meldungen.Clear();
            return form;
        }

        /// <summary>
        /// Wie das Programm: der Verteiler meldet bei den Historisierungs-Funktionen immer Erfolg, das Ergebnis
        /// zeigen die Meldungen und die Daten.
        /// </summary>
        private static void Sonderfunktion(syneVo.FormHaupt form, string funktion)
        {
            Assert.True(new syneVo.Sonderfunktionen(form, funktion, form.pbSQLite, form.lbProgressBar).Ausfuehren());
        }

        [Fact]
        public void SchnappschussDesGewaehltenDatensatzes()
        {
            string parameter = Anlegen(out string orte, out string hist, true);
            using (syneVo.FormHaupt form = Hauptfenster(parameter))
            {
                // harmloser Fehler: kein Datensatz gewählt
                form.m_DataGrid.ClearSelection();
                Sonderfunktion(form, "UDV: Historisierung: Datensatzschnappschuss erstellen");
                Assert.Equal(new[] { "Bitte wählen Sie mindestens einen Datensatz!" }, _meldungen);
                Assert.Empty(Zeilen(hist, "SELECT * FROM T_SCHNAPP"));
                _meldungen.Clear();

                // Bonn wählen: je Feld eine Zeile mit dem aktuellen Wert
                form.m_DataGrid.Rows.Cast<DataGridViewRow>().First(z => !z.IsNewRow && Convert.ToString(z.Cells[0].Value) == "2").Selected = true;
                Sonderfunktion(form, "UDV: Historisierung: Datensatzschnappschuss erstellen");
                Assert.Equal(new[] { "Schnappschuss erstellen durchgeführt." }, _meldungen);
                var schnappschuss = Zeilen(hist, "SELECT FELD, WERT, ID_DATENSATZ, BEZEICHNER_DATENSATZ, AKTION FROM T_SCHNAPP ORDER BY FELD_INDEX");
                Assert.Equal(new[] { "ID", "NAME", "EINWOHNER" }, schnappschuss.Select(z => z[0]));
                Assert.Equal(new[] { "2", "Bonn", "330000" }, schnappschuss.Select(z => z[1]));
                Assert.All(schnappschuss, z => Assert.Equal(new[] { "2", "Bonn", "Schnappschuss" }, z.Skip(2)));
                form.Close();
            }
        }

        [Fact]
        public void GeloeschtenDatensatzAusDemArchivWiederherstellen()
        {
            string parameter = Anlegen(out string orte, out string hist, true);
            // Datensatz 4 "Dorsten" wurde gelöscht: Feldwerte und Löschung stehen im Archiv
            Sql(hist, "INSERT INTO T_ARCHIV (DATENQUELLE, TABELLE, ID_UDV_TABELLE, ID_DATENSATZ, BEZEICHNER_DATENSATZ, FELD, WERT, AKTION, DATUM, UHRZEIT, BENUTZER, NR_TRANSAKTION) VALUES " +
                      "('OrteQuelle', 'orte', 'Orte', '4', 'Ort: Dorsten', 'ID', '4', 'Initialisierung', '2024-01-01', '10:00:00', 'test', 1), " +
                      "('OrteQuelle', 'orte', 'Orte', '4', 'Ort: Dorsten', 'NAME', 'Dorsten', 'Initialisierung', '2024-01-01', '10:00:00', 'test', 1), " +
                      "('OrteQuelle', 'orte', 'Orte', '4', 'Ort: Dorsten', 'EINWOHNER', '75000', 'Initialisierung', '2024-01-01', '10:00:00', 'test', 1), " +
                      "('OrteQuelle', 'orte', 'Orte', '4', 'Ort: Dorsten', 'id', '4', 'Löschung', '2024-02-01', '11:00:00', 'test', 2);");

            using (syneVo.FormHaupt form = Hauptfenster(parameter))
            {
                // Im Archivfenster den Datensatz wählen und wiederherstellen
                _fensterBedienen = f =>
                {
                    var raster = f.Controls.OfType<DataGridView>().Single();
                    Assert.Equal("4", Convert.ToString(raster.Rows[0].Cells[1].Value));
                    raster.Rows[0].Selected = true;
                    f.Controls.OfType<Button>().Single(b => b.Text == "Wiederherstellen").PerformClick();
                };
                Sonderfunktion(form, "UDV: Historisierung: Archiv");
                Assert.True(_fensterBedienen == null, string.Join(" | ", _meldungen));
                Assert.Empty(_meldungen);

                Assert.Equal(new[] { "Dorsten", "75000" }, Zeilen(orte, "SELECT name, einwohner FROM orte WHERE id = 4").Single());
                Assert.Empty(Zeilen(hist, "SELECT * FROM T_ARCHIV"));
                Assert.Contains(Zeilen(hist, "SELECT AKTION FROM T_HIST WHERE ID_DATENSATZ = '4'"), z => z[0] == "Wiederherstellung");
                form.Close();
            }
        }

        [Fact]
        public void ArchivOhneArchivtabelleWirdGemeldet()
        {
            string parameter = Anlegen(out string orte, out string hist, false);
            using (syneVo.FormHaupt form = Hauptfenster(parameter))
            {
                Sonderfunktion(form, "UDV: Historisierung: Archiv");
                Assert.Equal(new[] { "Für diese Tabelle ist keine Archivtabelle eingetragen!", "Archivdaten holen fehlgeschlagen!" }, _meldungen);
                form.Close();
            }
        }
    }
}
