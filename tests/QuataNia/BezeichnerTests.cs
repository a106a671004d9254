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
    /// Bezeichner-Funktionen über den Verteiler der Sonderfunktionen im Hauptfenster: "Deskriptor: Wert ersetzen"
    /// ersetzt einen Wert des Deskriptorfelds in allen Datensätzen; ohne Deskriptorfeld wird nichts geändert.
    /// </summary>
    public class BezeichnerTests : IDisposable
    {
        private readonly string _ordner = Path.Combine(Path.GetTempPath(), "syneVoBezeichner_" + Guid.NewGuid().ToString("N"));
        private readonly List<string> _meldungen = new List<string>();
        private readonly Timer _fensterFaenger = new Timer { Interval = 100 };
        private Action<Form> _dialogBedienen;

        public BezeichnerTests()
        {
            Directory.CreateDirectory(Path.Combine(_ordner, "Parameter"));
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
                    else if (!(f is syneVo.FormHaupt) && f.Modal && _dialogBedienen != null)
                    {
                        var bedienen = _dialogBedienen;
                        _dialogBedienen = null;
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

        /// <summary>
        /// Tabelle "Orte" in einer SQLite-Datei; mit Deskriptorfeld "typ" (Name "Ortstyp") oder ohne.
        /// </summary>
        private syneVo.FormHaupt Hauptfenster(bool mitDeskriptor, out string orte)
        {
            orte = Path.Combine(_ordner, "orte.db3");
            using (var verbindung = new SQLiteConnection("Data Source=" + orte))
            {
                verbindung.Open();
                using (var befehl = new SQLiteCommand("CREATE TABLE orte (id INTEGER PRIMARY KEY, name TEXT, typ TEXT); " +
                                                      "INSERT INTO orte VALUES (1, 'Aachen', 'Stadt'), (2, 'Bonn', 'Stadt'), (3, 'Celle', 'Kleinstadt');", verbindung))
                    befehl.ExecuteNonQuery();
            }

            string parameter = Path.Combine(_ordner, "Parameter", "syneVo.mdb");
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(parameter, SchemaSkript() +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('OrteQuelle', 'SQLite', '" + orte + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId, DeskriptorFeld, DeskriptorName) " +
                "VALUES ('Orte', 'Orte', 'Ort', 'OrteQuelle', 'orte', 'SELECT id, name, typ FROM orte', 'id', 'name', FALSE, '', " + (mitDeskriptor ? "'typ', 'Ortstyp'" : "NULL, NULL") + ");\n" +
                Feld("id", "Int64", 1) + Feld("name", "String", 2) + Feld("typ", "String", 3) +
                "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01', 'Stammdaten', '');\n" +
                "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01.01', 'Orte', 'Orte');\n");

            var form = syneVo.Program.ErzeugeHauptfenster(parameter, "Deutsch", null, null, "Orte", "", "", "", "\"" + parameter + "\"");
            form.Show();
            Fenster.Geladen(form, "Orte");
            _meldungen.Clear();
            return form;
        }

        private static List<string> Typen(string orte)
        {
            var typen = new List<string>();
            using (var verbindung = new SQLiteConnection("Data Source=" + orte))
            {
                verbindung.Open();
                using (var befehl = new SQLiteCommand("SELECT typ FROM orte ORDER BY id", verbindung))
                using (var leser = befehl.ExecuteReader())
                    while (leser.Read())
                        typen.Add(leser.GetString(0));
            }
            return typen;
        }

        [Fact]
        public void DeskriptorwertWirdInAllenDatensaetzenErsetzt()
        {
            using (syneVo.FormHaupt form = Hauptfenster(true, out string orte))
            {
                // im Dialog: alter Wert "Stadt", neuer Wert "Großstadt"
                _dialogBedienen = f =>
                {
                    var felder = f.Controls.OfType<TextBox>().OrderBy(t => t.Top).ToList();
                    felder[0].Text = "Stadt";
                    felder[1].Text = "Großstadt";
                    f.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                };
                Assert.True(new syneVo.Sonderfunktionen(form, "Deskriptor: Wert ersetzen", form.pbSQLite, form.lbProgressBar).Ausfuehren());

                Assert.True(_dialogBedienen == null, string.Join(" | ", _meldungen));
                Assert.Empty(_meldungen);
                Assert.Equal(new[] { "Großstadt", "Großstadt", "Kleinstadt" }, Typen(orte));
                form.Close();
            }
        }

        [Fact]
        public void OhneDeskriptorfeldWirdNichtsGeaendert()
        {
            using (syneVo.FormHaupt form = Hauptfenster(false, out string orte))
            {
                Assert.True(new syneVo.Sonderfunktionen(form, "Deskriptor: Wert ersetzen", form.pbSQLite, form.lbProgressBar).Ausfuehren());

                Assert.Equal(new[] { "Für diese Tabelle ist kein Deskriptorfeld eingetragen!" }, _meldungen);
                Assert.Equal(new[] { "Stadt", "Stadt", "Kleinstadt" }, Typen(orte));
                form.Close();
            }
        }
    }
}
