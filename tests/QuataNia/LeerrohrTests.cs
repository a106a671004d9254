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
    /// Leerrohrverwaltung über den Verteiler der Sonderfunktionen: "Eigentümer vererben (nächste Ebene)" gibt den
    /// Eigentümer des gewählten Rohrs nach der Rückfrage an seine Unterrohre weiter, nicht an deren Unterrohre; im
    /// Lesemodus wird nichts geändert.
    /// </summary>
    public class LeerrohrTests : IDisposable
    {
        private readonly string _ordner = Path.Combine(Path.GetTempPath(), "syneVoLeerrohr_" + Guid.NewGuid().ToString("N"));
        private readonly List<string> _meldungen = new List<string>();
        private readonly Timer _meldungsFaenger = new Timer { Interval = 100 };

        public LeerrohrTests()
        {
            Directory.CreateDirectory(Path.Combine(_ordner, "Parameter"));
            _meldungsFaenger.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    var text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    if (text == null) continue;
                    _meldungen.Add((string)text.GetValue(f));
                    // Rückfrage vor dem Vererben mit "Ja" beantworten
                    if (_meldungen.Last().EndsWith("Möchten Sie dies wirklich tun?"))
                        f.DialogResult = DialogResult.Yes;
                    else
                        f.Close();
                }
            };
            _meldungsFaenger.Start();
        }

        public void Dispose()
        {
            _meldungsFaenger.Dispose();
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

        private static string Feld(string feld, string alias, int index)
        {
            return string.Format("INSERT INTO T_Sachdaten_Felder (TabellenId, FeldName, FeldTyp, FeldGruppe, FeldIndex, FeldAlias, fixiert, editierbar, sichtbar, NichtLeer, gruppierbar, AutoRefresh, UnsichtbarBasisversion, UpdateMehrereSQLs, Steuerelement) " +
                                 "VALUES ('Leerrohre', '{0}', 'String', '01-Allgemein', {2}, '{1}', 0, 1, 1, 0, 0, 0, 0, 0, 'Eingabefeld_einzeilig');\n", feld, alias, index);
        }

        /// <summary>
        /// Rohr R1 (Eigentümer Stadtwerke) mit den Unterrohren R1a und R1b; R1a hat das Unterrohr R1a1.
        /// </summary>
        private syneVo.FormHaupt Hauptfenster(out string daten)
        {
            daten = Path.Combine(_ordner, "tk.db3");
            using (var verbindung = new SQLiteConnection("Data Source=" + daten))
            {
                verbindung.Open();
                using (var befehl = new SQLiteCommand("CREATE TABLE T_TK_LEERROHRE (ID_GUID TEXT PRIMARY KEY, ID_LEERROHR TEXT, NAME TEXT, EIGENTUEMER TEXT, MIETER TEXT); " +
                                                      "INSERT INTO T_TK_LEERROHRE VALUES ('R1', NULL, 'Rohr 1', 'Stadtwerke', NULL), ('R1a', 'R1', 'Rohr 1a', NULL, NULL), " +
                                                      "('R1b', 'R1', 'Rohr 1b', 'Telekom', NULL), ('R1a1', 'R1a', 'Rohr 1a1', NULL, NULL);", verbindung))
                    befehl.ExecuteNonQuery();
            }

            string parameter = Path.Combine(_ordner, "Parameter", "syneVo.mdb");
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(parameter, SchemaSkript() +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('TK', 'SQLite', '" + daten + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Leerrohre', 'Leerrohre', 'Leerrohr', 'TK', 'T_TK_LEERROHRE', 'SELECT ID_GUID, ID_LEERROHR, NAME, EIGENTUEMER, MIETER FROM T_TK_LEERROHRE', 'ID_GUID', 'NAME', FALSE, '');\n" +
                Feld("ID_GUID", "Id Guid", 1) + Feld("ID_LEERROHR", "Id Leerrohr", 2) + Feld("NAME", "Name", 3) + Feld("EIGENTUEMER", "Eigentümer", 4) + Feld("MIETER", "Mieter", 5) +
                "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01', 'TK', '');\n" +
                "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01.01', 'Leerrohre', 'Leerrohre');\n");

            var form = syneVo.Program.ErzeugeHauptfenster(parameter, "Deutsch", null, null, "Leerrohre", "", "", "", "\"" + parameter + "\"");
            form.Show();
            Fenster.Geladen(form, "Leerrohre");
            _meldungen.Clear();

            int spalte = form.m_DataGrid.Columns.Cast<DataGridViewColumn>().First(c => c.HeaderText == "Id Guid").Index;
            form.m_DataGrid.ClearSelection();
            form.m_DataGrid.Rows.Cast<DataGridViewRow>().First(z => Convert.ToString(z.Cells[spalte].Value) == "R1").Selected = true;
            return form;
        }

        private static List<string> Eigentuemer(string daten)
        {
            var liste = new List<string>();
            using (var verbindung = new SQLiteConnection("Data Source=" + daten))
            {
                verbindung.Open();
                using (var befehl = new SQLiteCommand("SELECT ID_GUID || '=' || IFNULL(EIGENTUEMER, '') FROM T_TK_LEERROHRE ORDER BY ID_GUID", verbindung))
                using (var leser = befehl.ExecuteReader())
                    while (leser.Read())
                        liste.Add(leser.GetString(0));
            }
            return liste;
        }

        private static void Vererben(syneVo.FormHaupt form)
        {
            Assert.True(new syneVo.Sonderfunktionen(form, "Leerrohrverwaltung: Eigentümer vererben (nächste Ebene)", form.pbSQLite, form.lbProgressBar).Ausfuehren());
        }

        [Fact]
        public void EigentuemerGehtAnDieNaechsteEbene()
        {
            using (syneVo.FormHaupt form = Hauptfenster(out string daten))
            {
                // Schreibmodus wie mit Strg+M
                typeof(syneVo.FormHaupt).GetMethod("SetzeModus", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { syneVo.Modus.Schreiben });

                Vererben(form);

                Assert.Equal(new[] { "Sie beabsichtigen bei 2 Datensätzen die Eigenschaft 'Eigentümer' auf den Wert 'Stadtwerke' zu vererben. Möchten Sie dies wirklich tun?" }, _meldungen);
                Assert.Equal(new[] { "R1=Stadtwerke", "R1a=Stadtwerke", "R1a1=", "R1b=Stadtwerke" }, Eigentuemer(daten));
                form.Close();
            }
        }

        [Fact]
        public void ImLesemodusWirdNichtsVererbt()
        {
            using (syneVo.FormHaupt form = Hauptfenster(out string daten))
            {
                Vererben(form);

                Assert.Equal(new[] { "Funktion ist nur im Schreibmodus ausführbar!" }, _meldungen);
                Assert.Equal(new[] { "R1=Stadtwerke", "R1a=", "R1a1=", "R1b=Telekom" }, Eigentuemer(daten));
                form.Close();
            }
        }
    }
}
