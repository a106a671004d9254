using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// Dokumenten-Funktionen über den Verteiler der Sonderfunktionen: "Dokumente: Fehlende Dateien ermitteln" für die
    /// in der Tabellenverwaltung gewählte Tabelle schreibt die Dokumente ohne Datei in die Ausgabedatei; ohne gewählte
    /// Tabelle wird gemeldet. Das Log öffnet das Programm mit notepad.exe: hier ein Skript im PATH, das nichts tut.
    /// </summary>
    public class DokumenteTests : IDisposable
    {
        private readonly string _ordner = Path.Combine(Path.GetTempPath(), "syneVoDokumente_" + Guid.NewGuid().ToString("N"));
        private readonly List<string> _meldungen = new List<string>();
        private readonly Timer _meldungsFaenger = new Timer { Interval = 100 };
        private readonly string _pfad = Environment.GetEnvironmentVariable("PATH");
        private readonly DateTime _beginn = DateTime.Now.AddSeconds(-1);

        public DokumenteTests()
        {
            Directory.CreateDirectory(Path.Combine(_ordner, "Parameter"));
            Directory.CreateDirectory(Path.Combine(_ordner, "Dokumente"));
            Directory.CreateDirectory(Path.Combine(_ordner, "bin"));
            string notepad = Path.Combine(_ordner, "bin", "notepad.exe");
            File.WriteAllText(notepad, "#!/bin/sh\nexit 0\n");
            Process.Start("chmod", "+x " + notepad).WaitForExit();
            Environment.SetEnvironmentVariable("PATH", Path.Combine(_ordner, "bin") + Path.PathSeparator + _pfad);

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
        }

        public void Dispose()
        {
            _meldungsFaenger.Dispose();
            Environment.SetEnvironmentVariable("PATH", _pfad);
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

        private static string Feld(string tabelle, string feld, int index)
        {
            return string.Format("INSERT INTO T_Sachdaten_Felder (TabellenId, FeldName, FeldTyp, FeldGruppe, FeldIndex, FeldAlias, fixiert, editierbar, sichtbar, NichtLeer, gruppierbar, AutoRefresh, UnsichtbarBasisversion, UpdateMehrereSQLs, Steuerelement) " +
                                 "VALUES ('{0}', '{1}', 'String', '01-Allgemein', {2}, '{1}', 0, 0, 1, 0, 0, 0, 0, 0, 'Eingabefeld_einzeilig');\n", tabelle, feld, index);
        }

        /// <summary>
        /// Tabellenverwaltung "Tabellen" (liest T_Sachdaten_Tabellen der Parameter-Datenbank) und Tabelle "Orte";
        /// Dokumentenverwaltung mit zwei Dokumenten der Orte, von denen nur eines eine Datei hat.
        /// </summary>
        private syneVo.FormHaupt Hauptfenster()
        {
            string orte = Path.Combine(_ordner, "orte.db3");
            using (var verbindung = new SQLiteConnection("Data Source=" + orte))
            {
                verbindung.Open();
                using (var befehl = new SQLiteCommand("CREATE TABLE orte (id INTEGER PRIMARY KEY, name TEXT); INSERT INTO orte VALUES (1, 'Aachen');", verbindung))
                    befehl.ExecuteNonQuery();
            }

            string dokumente = Path.Combine(_ordner, "Dokumente");
            File.WriteAllText(Path.Combine(dokumente, "vorhanden.pdf"), "PDF");
            string dokuVwg = Path.Combine(_ordner, "Parameter", "DokuVwg.mdb");
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(dokuVwg,
                "CREATE TABLE T_Dokumente (DokuId COUNTER PRIMARY KEY, Ordner TEXT(255), Bezeichnung TEXT(255), DateiName TEXT(255), ErstelltAm DATETIME, ErfasstAm DATETIME, " +
                "ErfasstVon TEXT(255), Bemerkung MEMO, DateiPfadOri MEMO, UDVVerweis TEXT(255), UDVSchluesselFeld TEXT(255), UDVSchluesselWert TEXT(255), ObjektBezeichner TEXT(255), " +
                "UDVTabId TEXT(255), UDVBezeichnerPfad MEMO, Aufnahmedatum DATETIME);\n" +
                "INSERT INTO T_Dokumente (Bezeichnung, DateiName, UDVTabId, UDVBezeichnerPfad) VALUES ('Plan', 'vorhanden.pdf', 'Orte', '[Ort: Aachen]');\n" +
                "INSERT INTO T_Dokumente (Bezeichnung, DateiName, UDVTabId, UDVBezeichnerPfad) VALUES ('Foto', 'fehlt.pdf', 'Orte', '[Ort: Aachen]');\n");

            string parameter = Path.Combine(_ordner, "Parameter", "syneVo.mdb");
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(parameter, SchemaSkript() +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > MdbPfad', '" + dokuVwg + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > OrdnerDokumente', '" + dokumente + "');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('OrteQuelle', 'SQLite', '" + orte + "');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Para', 'Access', '" + parameter + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Orte', 'Orte', 'Ort', 'OrteQuelle', 'orte', 'SELECT id, name FROM orte', 'id', 'name', FALSE, '');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Tabellen', 'Tabellen', 'Tabelle', 'Para', 'T_Sachdaten_Tabellen', 'SELECT Id, Titel FROM T_Sachdaten_Tabellen', 'Id', 'Titel', TRUE, '');\n" +
                Feld("Orte", "id", 1) + Feld("Orte", "name", 2) + Feld("Tabellen", "Id", 1) + Feld("Tabellen", "Titel", 2) +
                "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01', 'Verwaltung', '');\n" +
                "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01.01', 'Tabellen', 'Tabellen');\n" +
                "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01.02', 'Orte', 'Orte');\n");

            var form = syneVo.Program.ErzeugeHauptfenster(parameter, "Deutsch", null, null, "Tabellen", "", "", "", "\"" + parameter + "\"");
            form.Show();
            Fenster.Geladen(form, "Tabellen");
            _meldungen.Clear();
            form.m_DataGrid.ClearSelection();
            return form;
        }

        private static void FehlendeDateienErmitteln(syneVo.FormHaupt form)
        {
            Assert.True(new syneVo.Sonderfunktionen(form, "Dokumente: Fehlende Dateien ermitteln", form.pbSQLite, form.lbProgressBar).Ausfuehren());
        }

        private List<string> Ausgaben()
        {
            return new DirectoryInfo(Path.GetTempPath()).GetFiles("FehlendeDokumentdateien_*.log")
                .Where(f => f.LastWriteTime >= _beginn).Select(f => File.ReadAllText(f.FullName)).ToList();
        }

        [Fact]
        public void FehlendeDateienDerGewaehltenTabelle()
        {
            using (syneVo.FormHaupt form = Hauptfenster())
            {
                int spalte = form.m_DataGrid.Columns.Cast<DataGridViewColumn>().First(c => c.HeaderText == "Id").Index;
                form.m_DataGrid.Rows.Cast<DataGridViewRow>().First(z => Convert.ToString(z.Cells[spalte].Value) == "Orte").Selected = true;

                FehlendeDateienErmitteln(form);

                Assert.Empty(_meldungen);
                string ausgabe = Assert.Single(Ausgaben());
                Assert.Contains("[Ort: Aachen]", ausgabe);
                Assert.Contains("fehlt.pdf", ausgabe);
                Assert.DoesNotContain("vorhanden.pdf", ausgabe);
                form.Close();
            }
        }

        [Fact]
        public void OhneGewaehlteTabelleWirdGemeldet()
        {
            using (syneVo.FormHaupt form = Hauptfenster())
            {
                FehlendeDateienErmitteln(form);

                Assert.Equal(new[] { "Bitte wählen Sie mindestens einen Datensatz!" }, _meldungen);
                Assert.Empty(Ausgaben());
                form.Close();
            }
        }
    }
}
