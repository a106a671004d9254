/*
 * Drives the picture assignment of the main window end to end against throwaway data in a temp
 * folder. The data are an SQLite table of two places, an empty document table, and a parameter
 * database built from the schema script plus rows that bind the special function to Ctrl+F9. A
 * polling Windows Forms timer records and closes message forms and types the prepared image path
 * into the file dialog, so keys can be pressed through the private KeyDown handler without user
 * input. The test checks the refusal in read mode, then after Ctrl+M the single T_Dokumente row
 * and the copied file.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Tests.PrjObviro
{
    /// <summary>
    /// Sonderfunktion "Bild zuordnen" (PrjObviro.Bilder), wie das Hauptfenster sie über das Tastenkürzel aus dem Parameter
    /// "Sonderfunktion Bild aufnehmen" startet: Bild wählen, es kommt in den Ordner der Dokumentenverwaltung und mit dem
    /// Bezeichnerpfad des gewählten Datensatzes in T_Dokumente; im Lesemodus wird abgelehnt.
    /// </summary>
    public class BilderTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder under the temp path, which Dispose removes.
        /// </summary>
        private readonly string _ordner = Path.Combine(Path.GetTempPath(), "syneVoBilder_" + Guid.NewGuid().ToString("N"));
        private readonly List<string> _meldungen = new List<string>();
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread only while messages are pumped. It
        /// therefore fires during Application.DoEvents and inside the loops of modal dialogs that
        /// the code under test opens.
        /// </summary>
        private readonly Timer _fensterFaenger = new Timer { Interval = 100 };
        /// <summary>
        /// Path to type into the next file dialog; it is cleared once used, so each prepared path
        /// serves one dialog.
        /// </summary>
        private string _bildWahl;

        public BilderTests()
        {
            Directory.CreateDirectory(Path.Combine(_ordner, "Parameter"));
            Directory.CreateDirectory(Path.Combine(_ordner, "Dokumente"));
            // Meldungen mitlesen und schließen; im Dateidialog das vorbereitete Bild wählen
            _fensterFaenger.Tick += (s, e) =>
            {
                // The forms are copied to a list because closing a form changes
                // Application.OpenForms during the loop.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    // Any open form with a private instance field msgbox_text counts as a message.
                    // Its text is recorded and the form is closed, which returns control from its
                    // modal loop.
                    var text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    if (text != null)
                    {
                        _meldungen.Add((string)text.GetValue(f));
                        f.Close();
                    }
                    else if (f.Modal && f.GetType().FullName.Contains("CommonDialog") && _bildWahl != null)
                    {
                        // The file-name box is the first editable control of exact type ComboBox
                        // in the dialog. The button is found by its English caption with the
                        // mnemonic ampersand removed.
                        Alle(f).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle != ComboBoxStyle.DropDownList).Text = _bildWahl;
                        _bildWahl = null;
                        Alle(f).OfType<Button>().First(b => b.Text.Replace("&", "") == "Open").PerformClick();
                    }
                }
            };
            _fensterFaenger.Start();
        }

        public void Dispose()
        {
            _fensterFaenger.Dispose();
            // Only IOException is ignored, such as one from a file still held open; other errors
            // propagate.
            try { Directory.Delete(_ordner, true); } catch (IOException) { }
        }

        /// <summary>
        /// Yields every nested control depth-first, each parent before its children.
        /// </summary>
        private static IEnumerable<Control> Alle(Control c)
        {
            foreach (Control k in c.Controls)
            {
                yield return k;
                foreach (Control kk in Alle(k))
                    yield return kk;
            }
        }

        private static string SchemaSkript()
        {
            // Searches upward from the folder of the test binaries for the schema script and
            // throws FileNotFoundException if none exists up to the root.
            for (var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
            {
                string pfad = Path.Combine(d.FullName, "007_syneVo", "Datenbank", "syneVo.sql");
                if (File.Exists(pfad)) return File.ReadAllText(pfad);
            }
            throw new FileNotFoundException("007_syneVo/Datenbank/syneVo.sql");
        }

        /// <summary>
        /// Parameter-Datenbank mit der Tabelle "Orte" (SQLite-Datei), der Sonderfunktion "Bild zuordnen" auf Strg+F9 und
        /// einer Dokumentenverwaltung (.mdb und Ordner)
        /// </summary>
        private string ParameterDatenbankAnlegen(out string dokuMdb, out string dokuOrdner)
        {
            string sqliteDatei = Path.Combine(_ordner, "orte.db3");
            using (var verbindung = new SQLiteConnection("Data Source=" + sqliteDatei))
            {
                verbindung.Open();
                using (var befehl = verbindung.CreateCommand())
                {
                    // The test later selects grid row 1 and expects key 2, which is Bonn.
                    befehl.CommandText = "CREATE TABLE orte (id INTEGER PRIMARY KEY, name TEXT); INSERT INTO orte VALUES (1, 'Aachen'), (2, 'Bonn');";
                    befehl.ExecuteNonQuery();
                }
            }

            dokuOrdner = Path.Combine(_ordner, "Dokumente");
            dokuMdb = Path.Combine(_ordner, "dokuvwg.mdb");
            // T_Dokumente starts empty, so the read-mode check can assert that no row was added.
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(dokuMdb,
                "CREATE TABLE T_Dokumente (DokuId COUNTER PRIMARY KEY, Ordner TEXT(255), Bezeichnung TEXT(255), DateiName TEXT(255), ErstelltAm DATETIME, " +
                "ErfasstAm DATETIME, ErfasstVon TEXT(255), Bemerkung TEXT(255), DateiPfadOri TEXT(255), UDVVerweis TEXT(255), UDVTabId TEXT(255), " +
                "UDVSchluesselFeld TEXT(255), UDVSchluesselWert TEXT(255), ObjektBezeichner TEXT(255), UDVBezeichnerPfad MEMO, Aufnahmedatum DATETIME);\n");

            string parameter = Path.Combine(_ordner, "Parameter", "syneVo.mdb");
            // The schema script is followed by rows that register the SQLite file as a data
            // source. They also define table Orte with key id, label field name and Bezeichner
            // Ort, plus its two grid fields and a tree entry. Finally they add the special
            // function for Orte, its shortcut and the two document-management paths.
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(parameter, SchemaSkript() +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('OrteQuelle', 'SQLite', '" + sqliteDatei + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) VALUES ('Orte', 'Orte', 'Ort', 'OrteQuelle', 'orte', 'SELECT id, name FROM orte', 'id', 'name', FALSE, '');\n" +
                "INSERT INTO T_Sachdaten_Felder (TabellenId, FeldName, FeldTyp, FeldGruppe, FeldIndex, FeldAlias, fixiert, editierbar, sichtbar, NichtLeer, gruppierbar, AutoRefresh, UnsichtbarBasisversion, UpdateMehrereSQLs, Steuerelement) VALUES ('Orte', 'id', 'Int64', '01-Allgemein', 1, 'Nummer', 0, 0, 1, 0, 0, 0, 0, 0, 'Eingabefeld_einzeilig');\n" +
                "INSERT INTO T_Sachdaten_Felder (TabellenId, FeldName, FeldTyp, FeldGruppe, FeldIndex, FeldAlias, fixiert, editierbar, sichtbar, NichtLeer, gruppierbar, AutoRefresh, UnsichtbarBasisversion, UpdateMehrereSQLs, Steuerelement) VALUES ('Orte', 'name', 'String', '01-Allgemein', 2, 'Name', 0, 1, 1, 0, 0, 0, 0, 0, 'Eingabefeld_einzeilig');\n" +
                "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01', 'Stammdaten', '');\n" +
                "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01.01', 'Orte', 'Orte');\n" +
                "INSERT INTO T_Vwg_Sonderfunktionen (TabellenId, Pfad, FunktionsId) VALUES ('Orte', 'Bilder', 'Bild zuordnen');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('Sonderfunktion Bild aufnehmen', 'Strg F9');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > MdbPfad', '" + dokuMdb + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > OrdnerDokumente', '" + dokuOrdner + "');\n");
            return parameter;
        }

        private static void Taste(syneVo.FormHaupt form, Keys tasten)
        {
            // Calls the private KeyDown handler directly by reflection, with the form as sender;
            // DoEvents then lets queued messages and timer ticks run.
            typeof(syneVo.FormHaupt).GetMethod("FormHaupt_KeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { form, new KeyEventArgs(tasten) });
            Application.DoEvents();
        }

        private static List<string> Dokumente(string dokuMdb)
        {
            var zeilen = new List<string>();
            using (var verbindung = new SQLiteConnection("Data Source=" + dokuMdb))
            {
                verbindung.Open();
                using (var befehl = new SQLiteCommand("SELECT Ordner, Bezeichnung, DateiName, UDVTabId, UDVSchluesselWert, UDVBezeichnerPfad FROM T_Dokumente", verbindung))
                using (var leser = befehl.ExecuteReader())
                {
                    while (leser.Read())
                        zeilen.Add(string.Join("|", Enumerable.Range(0, 6).Select(i => leser[i].ToString())));
                }
            }
            return zeilen;
        }

        [Fact]
        public void BildWirdDemGewaehltenDatensatzZugeordnet()
        {
            string parameter = ParameterDatenbankAnlegen(out string dokuMdb, out string dokuOrdner);
            // The space in the name is deliberate: the description keeps it, while the stored file
            // name replaces it with an underscore.
            string bild = Path.Combine(_ordner, "Spielplatz Nord.jpg");
            using (var bitmap = new Bitmap(8, 8))
                bitmap.Save(bild, ImageFormat.Jpeg);

            using (syneVo.FormHaupt form = syneVo.Program.ErzeugeHauptfenster(parameter, "Deutsch", null, null, "Orte", "", "", "", "\"" + parameter + "\""))
            {
                form.Show();
                Application.DoEvents();
                // Drops messages raised while the window was opening.
                _meldungen.Clear();

                // Datensatz "Bonn" wählen
                int spalteName = form.m_DataGrid.Columns.Cast<DataGridViewColumn>().First(c => c.HeaderText == "Name").Index;
                // Row 1 holds Bonn, key 2.
                form.m_DataGrid.CurrentCell = form.m_DataGrid.Rows[1].Cells[spalteName];
                form.m_DataGrid.Rows[1].Selected = true;
                Application.DoEvents();

                // Im Lesemodus lehnt die Funktion ab, ohne nach einem Bild zu fragen
                Taste(form, Keys.Control | Keys.F9);
                Assert.Equal(new[] { "Funktion ist nur im Schreibmodus ausführbar!" }, _meldungen);
                Assert.Empty(Dokumente(dokuMdb));
                _meldungen.Clear();

                // Schreibmodus (Strg+M), dann Strg+F9: das Bild wird gewählt und zugeordnet
                Taste(form, Keys.Control | Keys.M);
                // Set before the key press, so the timer can fill the dialog that the function
                // opens.
                _bildWahl = bild;
                Taste(form, Keys.Control | Keys.F9);

                Assert.Equal(new[] { "1 Bild dem Datensatz zugeordnet." }, _meldungen);
                var dokument = Assert.Single(Dokumente(dokuMdb)).Split('|');
                Assert.Equal("Fotos", dokument[0]);
                Assert.Equal("Spielplatz Nord", dokument[1]);
                Assert.Equal("Orte", dokument[3]);
                // The key of the chosen row; the next line's bezeichner path joins the table's
                // Bezeichner Ort with the name value Bonn.
                Assert.Equal("2", dokument[4]);
                Assert.Equal("[Ort: Bonn]", dokument[5]);
                Assert.StartsWith("Spielplatz_Nord__", dokument[2]);
                // The picture must arrive in the document folder byte for byte under the stored
                // name.
                Assert.Equal(File.ReadAllBytes(bild), File.ReadAllBytes(Path.Combine(dokuOrdner, dokument[2])));

                // Closed inside the using block so the form's closing logic runs before it is
                // disposed.
                form.Close();
            }
        }
    }
}
