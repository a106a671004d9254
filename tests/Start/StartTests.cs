/*
 * Starts the real main window of syneVo on a Parameter database built from the shipped schema
 * script plus test rows. Table "Orte" lives in a SQLite file and "Strassen" in an .mdb. The tests
 * drive the window through private members by reflection and read the results from the grid, the
 * trees and the data files. A UI timer polls the open forms every 100 ms, records the text of each
 * message box and closes it or answers Yes, so the tests can assert on messages without blocking.
 * Each test has its own folder and customer name, and Dispose removes both the folder and that
 * customer's settings folder.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Tests.Start
{
    /// <summary>
    /// Start von syneVo: Hauptfenster auf einer Parameter-Datenbank aus dem ausgelieferten Schema, Tabellen aus einer
    /// SQLite-Datei und einer .mdb, Schnellfilter, Feld speichern; falscher Pfad der Parameter-Datenbank.
    /// </summary>
    public class StartTests : IDisposable
    {
        /// <summary>
        /// A per-instance folder, so tests running in parallel do not share database files.
        /// </summary>
        private readonly string _ordner = Path.Combine(Path.GetTempPath(), "syneVoStart_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Filled by the timer handler. Tests clear it after startup so that later asserts only see
        /// their own messages.
        /// </summary>
        private readonly List<string> _meldungen = new List<string>();
        /// <summary>
        /// When true, the timer clicks Yes instead of closing the box. Only the delete test sets
        /// it.
        /// </summary>
        private bool _jaAntworten;
        // eigener Kundenname je Test: die Einstellungsdatenbank (Favoriten, Fensterlage) liegt im Profil unter
        // ~/.config/SYVELIO Systemhaus/<Kunde>; so stören sich parallel laufende Tests mit Hauptfenster nicht
        private readonly string _kunde = "syneVoTest_" + Guid.NewGuid().ToString("N");
        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread from the message loop. The loop of a
        /// modal message box keeps it ticking while the box is open.
        /// </summary>
        private readonly Timer _meldungsFaenger = new Timer { Interval = 100 };

        public StartTests()
        {
            Directory.CreateDirectory(Path.Combine(_ordner, "Parameter"));
            // Meldungsfenster (MessageBox) mitlesen und schließen, damit der Test nicht stehen bleibt
            _meldungsFaenger.Tick += (s, e) =>
            {
                // ToList takes a copy first, because closing a form changes OpenForms during the
                // loop.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    // Only forms that have the private field msgbox_text count as message boxes;
                    // every other form is skipped.
                    var text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    if (text == null) continue;
                    string meldung = (string)text.GetValue(f);
                    _meldungen.Add(meldung);
                    // Monos MessageBox setzt DialogResult erst im Klick-Ereignis: Schaltfläche "Ja" über den Text finden
                    Button ja = f.Controls.OfType<Button>().FirstOrDefault(b => b.DialogResult == DialogResult.Yes || b.Text == "Yes" || b.Text == "Ja" || b.Text == "&Ja");
                    // If no Yes button is found, the box is closed even when Yes was wanted.
                    if (_jaAntworten && ja != null) ja.PerformClick();
                    else f.Close();
                }
            };
            _meldungsFaenger.Start();
        }

        public void Dispose()
        {
            // The timer is disposed before the files are deleted, so no further tick inspects
            // forms during cleanup.
            _meldungsFaenger.Dispose();
            try { Directory.Delete(_ordner, true); } catch (IOException) { }
            // The settings folder is named after _kunde, the value written into 'Kunde > Name' in
            // the Parameter database. Access or IO errors while deleting it are ignored.
            try { Directory.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SYVELIO Systemhaus", _kunde), true); }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
        }

        /// <summary>
        /// Walks up from the test's base directory toward the root and returns the first
        /// 007_syneVo/Datenbank/syneVo.sql it finds. It throws only when no ancestor has the file.
        /// </summary>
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
        /// Builds one INSERT into T_Sachdaten_Felder. Every field is placed in group
        /// '01-Allgemein', visible, not fixed, and shown as a single-line input. For example,
        /// Feld("Orte", "name", "String", 2, "Name", true) writes index 2, alias 'Name' and
        /// editierbar 1.
        /// </summary>
        private static string Feld(string tabelle, string feld, string typ, int index, string alias, bool editierbar)
        {
            return string.Format("INSERT INTO T_Sachdaten_Felder (TabellenId, FeldName, FeldTyp, FeldGruppe, FeldIndex, FeldAlias, fixiert, editierbar, sichtbar, NichtLeer, gruppierbar, AutoRefresh, UnsichtbarBasisversion, UpdateMehrereSQLs, Steuerelement) " +
                                 "VALUES ('{0}', '{1}', '{2}', '01-Allgemein', {3}, '{4}', 0, {5}, 1, 0, 0, 0, 0, 0, 'Eingabefeld_einzeilig');\n", tabelle, feld, typ, index, alias, editierbar ? 1 : 0);
        }

        /// <summary>
        /// Parameter-Datenbank aus syneVo.sql mit zwei Tabellen: "Orte" in einer SQLite-Datei, "Strassen" in einer .mdb
        /// </summary>
        private string ParameterDatenbankAnlegen(out string sqliteDatei, out string mdbDatei, string zusatz = "")
        {
            // Three places with ids 1 to 3; the tests rely on Bonn being row 1 and Celle row 2 of
            // the grid.
            sqliteDatei = Path.Combine(_ordner, "orte.db3");
            using (var verbindung = new SQLiteConnection("Data Source=" + sqliteDatei))
            {
                verbindung.Open();
                using (var befehl = verbindung.CreateCommand())
                {
                    befehl.CommandText = "CREATE TABLE orte (id INTEGER PRIMARY KEY, name TEXT, einwohner INTEGER); " +
                                         "INSERT INTO orte VALUES (1, 'Aachen', 250000), (2, 'Bonn', 330000), (3, 'Celle', 70000);";
                    befehl.ExecuteNonQuery();
                }
            }

            mdbDatei = Path.Combine(_ordner, "strassen.mdb");
            // COUNTER numbers the two streets itself, which is why the inserts name only the
            // column name.
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(mdbDatei,
                "CREATE TABLE strassen (id COUNTER PRIMARY KEY, name TEXT(255));\n" +
                "INSERT INTO strassen (name) VALUES ('Hauptstraße');\nINSERT INTO strassen (name) VALUES ('Ringweg');\n");

            string parameter = Path.Combine(_ordner, "Parameter", "syneVo.mdb");
            // The schema comes first, then the customer name, two data sources, Orte as writable
            // and Strassen as read-only, their fields, and a folder '01' with children '01.01' and
            // '01.02'. zusatz is appended last, so callers can add rows that refer to everything
            // before it.
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(parameter, SchemaSkript() +
                "UPDATE T_Allgemeine_Parameter SET Wert = '" + _kunde + "' WHERE Name = 'Kunde > Name';\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('OrteQuelle', 'SQLite', '" + sqliteDatei + "');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('StrassenQuelle', 'Access', '" + mdbDatei + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) VALUES ('Orte', 'Orte', 'Ort', 'OrteQuelle', 'orte', 'SELECT id, name, einwohner FROM orte', 'id', 'name', FALSE, '');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) VALUES ('Strassen', 'Straßen', 'Straße', 'StrassenQuelle', 'strassen', 'SELECT id, name FROM strassen', 'id', 'name', TRUE, '');\n" +
                Feld("Orte", "id", "Int64", 1, "Nummer", false) + Feld("Orte", "name", "String", 2, "Name", true) + Feld("Orte", "einwohner", "Int64", 3, "Einwohner", true) +
                Feld("Strassen", "id", "Int32", 1, "Nummer", false) + Feld("Strassen", "name", "String", 2, "Straße", false) +
                "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01', 'Stammdaten', '');\n" +
                "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01.01', 'Orte', 'Orte');\n" +
                "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01.02', 'Straßen', 'Strassen');\n" + zusatz);
            return parameter;
        }

        /// <summary>
        /// Reads a public or private instance field of the runtime type. The cast throws if the
        /// field holds another type.
        /// </summary>
        private static T Privat<T>(object objekt, string name)
        {
            return (T)objekt.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(objekt);
        }

        [Fact]
        public void HauptfensterZeigtTabellenFiltertUndSpeichertFeld()
        {
            string parameter = ParameterDatenbankAnlegen(out string sqliteDatei, out string mdbDatei);

            // The fifth argument "Orte" is the table the window opens with. Only this test passes
            // the quoted Parameter path as the last argument.
            using (syneVo.FormHaupt form = syneVo.Program.ErzeugeHauptfenster(parameter, "Deutsch", null, null, "Orte", "", "", "", "\"" + parameter + "\""))
            {
                form.Show();
                // DoEvents lets the load run and lets the timer collect the startup messages
                // before the asserts.
                Application.DoEvents();
                // Beim ersten Start legt das Programm die Referenz-Dokumentenverwaltung an und meldet deren Version
                Assert.True(_meldungen.All(m => m.Contains("aktualisiert")), string.Join(" | ", _meldungen));
                _meldungen.Clear();

                // Tabellenbaum: Ordner "Stammdaten" mit beiden Tabellen; die Aufruftabelle "Orte" ist geladen
                var baum = Privat<TreeView>(form, "BaumTabellen");
                // Nodes[0] is folder '01'. Its children follow the structure codes 01.01 and
                // 01.02.
                Assert.Equal(new[] { "Orte", "Straßen" }, baum.Nodes[0].Nodes.Cast<TreeNode>().Select(k => k.Text));
                Assert.Equal("Orte", form.m_TabellenInfo.Id);
                // The new-row placeholder of the grid is not counted, which leaves the three
                // places.
                Assert.Equal(3, form.m_DataGrid.Rows.Cast<DataGridViewRow>().Count(z => !z.IsNewRow));

                // Schnellfilter auf den Wert der aktuellen Zelle (Name = Bonn)
                int spalteName = form.m_DataGrid.Columns.Cast<DataGridViewColumn>().First(c => c.HeaderText == "Name").Index;
                // Row 1 is Bonn, and the quick filter takes its value from the current cell.
                form.m_DataGrid.CurrentCell = form.m_DataGrid.Rows[1].Cells[spalteName];
                // With the argument false, the filter keeps only rows equal to the current value,
                // so exactly "Bonn" must remain.
                typeof(syneVo.FormHaupt).GetMethod("SetzeSchnellfilter", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { false });
                Assert.Equal(new[] { "Bonn" }, form.m_DataGrid.Rows.Cast<DataGridViewRow>().Where(z => !z.IsNewRow).Select(z => z.Cells[spalteName].Value.ToString()));

                // Feld speichern, wie nach dem Bearbeiten einer Zelle
                Assert.True(form.FeldUpdate("Name", "Bad Godesberg", "2", true));
                using (var verbindung = new SQLiteConnection("Data Source=" + sqliteDatei))
                {
                    verbindung.Open();
                    using (var befehl = new SQLiteCommand("SELECT name FROM orte WHERE id = 2", verbindung))
                    {
                        Assert.Equal("Bad Godesberg", befehl.ExecuteScalar());
                    }
                }

                // Tabelle aus der .mdb über den Tabellenbaum öffnen
                baum.SelectedNode = baum.Nodes[0].Nodes[1];
                Application.DoEvents();
                Assert.Equal("Strassen", form.m_TabellenInfo.Id);
                // Column 1 is name. The values are sorted because the row order from the .mdb is
                // not asserted.
                Assert.Equal(new[] { "Hauptstraße", "Ringweg" }, form.m_DataGrid.Rows.Cast<DataGridViewRow>().Where(z => !z.IsNewRow).Select(z => z.Cells[1].Value.ToString()).OrderBy(n => n));

                form.Close();
                // No message may appear between clearing the startup messages and closing.
                Assert.True(_meldungen.Count == 0, string.Join(" | ", _meldungen));
            }
        }

        [Fact]
        public void FavoritBleibtUeberDenNeustartErhaltenUndOeffnetDieTabelle()
        {
            string parameter = ParameterDatenbankAnlegen(out string sqliteDatei, out string mdbDatei);
            const BindingFlags privat = BindingFlags.Instance | BindingFlags.NonPublic;

            using (syneVo.FormHaupt form = syneVo.Program.ErzeugeHauptfenster(parameter, "Deutsch", null, null, "Orte", "", "", "", ""))
            {
                form.Show();
                Application.DoEvents();
                _meldungen.Clear();

                // Kontextmenü des Tabellenbaums auf "Straßen": "Zu Favoriten hinzufügen"
                var baum = Privat<TreeView>(form, "BaumTabellen");
                // This mimics the context menu by setting the chosen node and then calling the
                // click handler with a null sender.
                typeof(syneVo.FormHaupt).GetField("m_GewaehlteTabelle", privat).SetValue(form, baum.Nodes[0].Nodes[1]);
                typeof(syneVo.FormHaupt).GetMethod("ZuFavoritenHinzufuegenToolStripMenuItem_Click", privat).Invoke(form, new object[] { null, EventArgs.Empty });
                // Closing the first window before creating the second one makes the favourite come
                // back from the per-customer settings rather than from memory.
                form.Close();
            }

            using (syneVo.FormHaupt form = syneVo.Program.ErzeugeHauptfenster(parameter, "Deutsch", null, null, "Orte", "", "", "", ""))
            {
                form.Show();
                Application.DoEvents();

                var favoriten = Privat<TreeView>(form, "treeViewFavoriten");
                // Die Einstellungsdatenbank liegt im Profil des Anwenders (~/.config/SYVELIO Systemhaus/syneVo), dort können
                // Favoriten früherer Läufe stehen
                TreeNode favorit = favoriten.Nodes[0].Nodes.Cast<TreeNode>().SingleOrDefault(k => k.Text == "Straßen");
                Assert.NotNull(favorit);

                // Klick auf den Favoriten öffnet die Tabelle
                favoriten.SelectedNode = favorit;
                Application.DoEvents();
                Assert.Equal("Strassen", form.m_TabellenInfo.Id);
                form.Close();
                Assert.True(_meldungen.Count == 0, string.Join(" | ", _meldungen));
            }
        }

        [Fact]
        public void MarkierteZeileWirdImSchreibmodusGeloescht()
        {
            string parameter = ParameterDatenbankAnlegen(out string sqliteDatei, out string mdbDatei);
            const BindingFlags privat = BindingFlags.Instance | BindingFlags.NonPublic;

            using (syneVo.FormHaupt form = syneVo.Program.ErzeugeHauptfenster(parameter, "Deutsch", null, null, "Orte", "", "", "", ""))
            {
                form.Show();
                Application.DoEvents();
                _meldungen.Clear();

                // Im Lesemodus geschieht nichts
                form.m_DataGrid.ClearSelection();
                form.m_DataGrid.Rows[2].Selected = true;
                typeof(syneVo.FormHaupt).GetMethod("bnLoeschen_Click", privat).Invoke(form, new object[] { null, EventArgs.Empty });
                Assert.Empty(_meldungen);

                // Schreibmodus (Klick auf die Modusanzeige der Statusleiste), Zeile "Celle" löschen, Rückfrage mit Ja
                typeof(syneVo.FormHaupt).GetMethod("StatusLabel1EditModus_Click", privat).Invoke(form, new object[] { null, EventArgs.Empty });
                form.m_DataGrid.ClearSelection();
                form.m_DataGrid.Rows[2].Selected = true;
                // Yes must be armed before the handler runs, because the confirmation box opens
                // inside that call.
                _jaAntworten = true;
                typeof(syneVo.FormHaupt).GetMethod("bnLoeschen_Click", privat).Invoke(form, new object[] { null, EventArgs.Empty });
                // The confirmation text names the count of selected rows, here 1.
                Assert.Contains(_meldungen, m => m.Contains("1 Datensätze gelöscht werden"));

                // Only Aachen and Bonn remain in the grid, in their original order.
                Assert.Equal(new[] { "Aachen", "Bonn" }, form.m_DataGrid.Rows.Cast<DataGridViewRow>().Where(z => !z.IsNewRow).Select(z => z.Cells[1].Value.ToString()));
                using (var verbindung = new SQLiteConnection("Data Source=" + sqliteDatei))
                {
                    verbindung.Open();
                    using (var befehl = new SQLiteCommand("SELECT count(*) FROM orte WHERE name = 'Celle'", verbindung))
                    {
                        // count(*) comes back from SQLite as Int64, hence 0L.
                        Assert.Equal(0L, befehl.ExecuteScalar());
                    }
                }
                form.Close();
            }
        }

        [Fact]
        public void SucheImTabellenbaumOeffnetDieGewaehlteTabelle()
        {
            string parameter = ParameterDatenbankAnlegen(out string sqliteDatei, out string mdbDatei);
            const BindingFlags privat = BindingFlags.Instance | BindingFlags.NonPublic;

            using (syneVo.FormHaupt form = syneVo.Program.ErzeugeHauptfenster(parameter, "Deutsch", null, null, "Orte", "", "", "", ""))
            {
                form.Show();
                Application.DoEvents();
                _meldungen.Clear();

                // Suchfeld über dem Tabellenbaum betreten: die Liste enthält die Tabellen mit ihrem Pfad im Baum
                typeof(syneVo.FormHaupt).GetMethod("sleSucheInTabellenbaum_Enter", privat).Invoke(form, new object[] { null, EventArgs.Empty });
                var suche = Privat<DevExpress.XtraEditors.SearchLookUpEdit>(form, "sleSucheInTabellenbaum");
                var eintraege = ((System.Collections.IEnumerable)suche.Properties.DataSource).Cast<object>().ToList();
                // The entry type is not referenced here, so Pfad is read by reflection.
                List<string> pfade = eintraege.Select(e => (string)e.GetType().GetProperty("Pfad").GetValue(e)).ToList();
                // Two entries: only the tables appear, not the folder, and both paths start with
                // the folder title.
                Assert.Equal(2, pfade.Count);
                Assert.All(pfade, p => Assert.StartsWith("Stammdaten", p));
                // The row is found by its path instead of assuming a list order.
                int zeile = pfade.FindIndex(p => p.EndsWith("Straßen"));
                Assert.True(zeile >= 0, string.Join(" | ", pfade));

                // Klick auf die Zeile "Straßen" in der Auswahlliste
                var klick = new DevExpress.XtraGrid.Views.Grid.RowClickEventArgs(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0), zeile);
                typeof(syneVo.FormHaupt).GetMethod("sleSucheInTabellenbaumView_RowClick", privat).Invoke(form, new object[] { null, klick });
                Application.DoEvents();
                Assert.Equal("Strassen", form.m_TabellenInfo.Id);
                form.Close();
                Assert.True(_meldungen.Count == 0, string.Join(" | ", _meldungen));
            }
        }

        [Fact]
        public void ZweiterOrdnerObenImTabellenbaum()
        {
            // A second top folder '02' lists Strassen again under another title, so the same table
            // appears in two places of the tree.
            string parameter = ParameterDatenbankAnlegen(out string sqliteDatei, out string mdbDatei,
                "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('02', 'Verkehr', '');\n" +
                "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('02.01', 'Straßen im Verkehr', 'Strassen');\n");

            using (syneVo.FormHaupt form = syneVo.Program.ErzeugeHauptfenster(parameter, "Deutsch", null, null, "Orte", "", "", "", ""))
            {
                form.Show();
                Application.DoEvents();
                _meldungen.Clear();

                var baum = Privat<TreeView>(form, "BaumTabellen");
                // The root nodes follow the structure codes '01' and '02'.
                Assert.Equal(new[] { "Stammdaten", "Verkehr" }, baum.Nodes.Cast<TreeNode>().Select(k => k.Text));
                // The child of the second folder must open the same Strassen table.
                baum.SelectedNode = baum.Nodes[1].Nodes[0];
                Application.DoEvents();
                Assert.Equal("Strassen", form.m_TabellenInfo.Id);
                form.Close();
                Assert.True(_meldungen.Count == 0, string.Join(" | ", _meldungen));
            }
        }

        [Fact]
        public void DatenquelleWirdNachFehlgeschlagenerVerbindungNeuVerbunden()
        {
            // zwei Tabellen einer Datenquelle, die nach dem Verbinden eine Datei anhängt; die Datei liegt in einem Ordner,
            // den es beim ersten Öffnen noch nicht gibt
            string spaeter = Path.Combine(_ordner, "spaeter", "orte.db3");
            // The template fills {0} with the table id and title and {1} with the last digit of
            // the structure code, giving 01.03 and 01.04. Both tables read spaeter.orte from the
            // attached database.
            string tabelle = "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) VALUES ('{0}', '{0}', 'Ort', 'AnhangQuelle', 'orte', 'SELECT id, name FROM spaeter.orte', 'id', 'name', TRUE, '');\n" +
                             "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01.0{1}', '{0}', '{0}');\n";
            // AnhangQuelle opens orte.db3 and then runs an ATTACH of the later file as 'spaeter'.
            // The doubled quotes keep the single quotes inside the Access string literal.
            string parameter = ParameterDatenbankAnlegen(out string sqliteDatei, out string mdbDatei,
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle, SQLNachVerbindung) VALUES ('AnhangQuelle', 'SQLite', '" + Path.Combine(_ordner, "orte.db3") +
                "', 'ATTACH DATABASE ''" + spaeter + "'' AS spaeter');\n" +
                string.Format(tabelle, "Orte2", 3) + string.Format(tabelle, "Orte3", 4) +
                Feld("Orte2", "id", "Int64", 1, "Nummer", false) + Feld("Orte2", "name", "String", 2, "Name", false) +
                Feld("Orte3", "id", "Int64", 1, "Nummer", false) + Feld("Orte3", "name", "String", 2, "Name", false));

            using (syneVo.FormHaupt form = syneVo.Program.ErzeugeHauptfenster(parameter, "Deutsch", null, null, "Orte", "", "", "", ""))
            {
                form.Show();
                Application.DoEvents();
                _meldungen.Clear();

                var baum = Privat<TreeView>(form, "BaumTabellen");
                // Opening Orte2 must produce at least one error message while the folder of the
                // attached file is missing.
                baum.SelectedNode = baum.Nodes[0].Nodes.Cast<TreeNode>().Single(k => k.Text == "Orte2");
                Application.DoEvents();
                Assert.NotEmpty(_meldungen);

                // die Datei ist jetzt da: die zweite Tabelle derselben Datenquelle zeigt ihre Zeilen
                Directory.CreateDirectory(Path.GetDirectoryName(spaeter));
                File.Copy(sqliteDatei, spaeter);
                _meldungen.Clear();
                // Orte3 uses the same data source as the failed Orte2. The test expects it to
                // load, so the source must connect again instead of staying failed.
                baum.SelectedNode = baum.Nodes[0].Nodes.Cast<TreeNode>().Single(k => k.Text == "Orte3");
                Application.DoEvents();
                Assert.Equal("Orte3", form.m_TabellenInfo.Id);
                // All three names appear in id order, read through the attached database.
                Assert.Equal(new[] { "Aachen", "Bonn", "Celle" }, form.m_DataGrid.Rows.Cast<DataGridViewRow>().Where(z => !z.IsNewRow).Select(z => z.Cells[1].Value.ToString()));
                form.Close();
                Assert.True(_meldungen.Count == 0, string.Join(" | ", _meldungen));
            }
        }

        [Fact]
        public void FalscherPfadDerParameterDatenbankWirdGemeldet()
        {
            // This file is never created; its folder exists.
            string fehlt = Path.Combine(_ordner, "Parameter", "gibtsnicht.mdb");

            // An empty table argument is passed, so no table is opened at start.
            using (syneVo.FormHaupt form = syneVo.Program.ErzeugeHauptfenster(fehlt, "Deutsch", null, null, "", "", "", "", ""))
            {
                // Der Konstruktor meldet, dass der Dolmetscher die Parameter-Datenbank nicht öffnen kann
                Assert.Single(_meldungen);
                // The message must name the missing path.
                Assert.Contains(fehlt, _meldungen[0]);
                // The failed open must not leave a new file behind.
                Assert.False(File.Exists(fehlt));
            }
        }
    }
}
