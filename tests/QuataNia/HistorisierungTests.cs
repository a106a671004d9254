/*
 * Drives the history special functions through the dispatcher on a SQLite table orte that holds
 * three towns; history, archive and snapshot tables live in a second SQLite file. Anlegen builds
 * both files and a parameter database whose Orte entry turns history on. That entry points to
 * T_HIST, T_SCHNAPP and, optionally, T_ARCHIV, and Anlegen then opens the main window on it. The
 * _orte and _hist fields keep the file paths for the checks that follow. Tests that expect a
 * window assign DialogBedienen before calling the function. They treat a null DialogBedienen
 * afterwards as proof that the window was served, and report the collected messages otherwise.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// Sonderfunktionen der Historisierung, wie das Programm sie aufruft (der Verteiler meldet bei ihnen immer Erfolg,
    /// das Ergebnis zeigen Meldungen und Daten): Schnappschuss des gewählten Datensatzes, gelöschten Datensatz aus dem
    /// Archiv wiederherstellen; je ein harmloser Fehler (kein Datensatz gewählt, keine Archivtabelle).
    /// </summary>
    public class HistorisierungTests : QuataNiaTest
    {
        /// <summary>
        /// History, archive and snapshot share this column list. The archive rows inserted by the
        /// restore test and the snapshot rows read back therefore use the same names.
        /// </summary>
        private const string Spalten = "ID_GUID TEXT, DATENQUELLE TEXT, TABELLE TEXT, ID_UDV_TABELLE TEXT, ID_DATENSATZ TEXT, BEZEICHNER_DATENSATZ TEXT, FELD TEXT, FELD_ALIAS TEXT, " +
                                       "FELD_INDEX INTEGER, WERT TEXT, AKTION TEXT, ART TEXT, HERKUNFT TEXT, DATUM TEXT, UHRZEIT TEXT, BENUTZER TEXT, ID_TRANSAKTION TEXT, NR_TRANSAKTION INTEGER, BEMERKUNGEN TEXT";

        /// <summary>
        /// Both paths are set by Anlegen and are read by the assertions after a function has run.
        /// </summary>
        private string _orte;
        private string _hist;

        /// <summary>
        /// Tabelle "Orte" in einer SQLite-Datei; Historie, Archiv und Schnappschüsse in einer zweiten.
        /// </summary>
        private syneVo.FormHaupt Anlegen(bool mitArchiv, string zusatz = "", string sql = "SELECT id, name, einwohner FROM orte", string namensAlias = null)
        {
            _orte = System.IO.Path.Combine(Ordner, "orte.db3");
            // Three towns with keys 1 to 3. Key 4 is left free so the restore test can bring back
            // a deleted record under it.
            Sql(_orte, "CREATE TABLE orte (id INTEGER PRIMARY KEY, name TEXT, einwohner INTEGER); " +
                       "INSERT INTO orte VALUES (1, 'Aachen', 250000), (2, 'Bonn', 330000), (3, 'Celle', 70000);");
            _hist = System.IO.Path.Combine(Ordner, "hist.db3");
            // All three tables are created even when mitArchiv is false. In that case only the
            // parameter entry for the archive is left out.
            Sql(_hist, "CREATE TABLE T_HIST (" + Spalten + "); CREATE TABLE T_ARCHIV (" + Spalten + "); CREATE TABLE T_SCHNAPP (" + Spalten + ");");

            // zusatz is put in front so callers can add general parameter rows, as the document
            // test does. sql and namensAlias let a test reorder the columns and change the caption
            // of name.
            string parameter = ParameterDatenbank(zusatz +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('OrteQuelle', 'SQLite', '" + _orte + "');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('HistQuelle', 'SQLite', '" + _hist + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId, " +
                "Historisierung_aktiv, Datenquelle_Historisierung, Tabelle_Historisierung, Tabelle_Archivierung, Tabelle_Schnappschuss) " +
                "VALUES ('Orte', 'Orte', 'Ort', 'OrteQuelle', 'orte', '" + sql + "', 'id', 'name', FALSE, '', TRUE, 'HistQuelle', 'T_HIST', " +
                (mitArchiv ? "'T_ARCHIV'" : "NULL") + ", 'T_SCHNAPP');\n" +
                Feld("Orte", "id", "Int64", 1) + Feld("Orte", "name", "String", 2, namensAlias) + Feld("Orte", "einwohner", "Int64", 3) + Struktur("Orte"));
            return Hauptfenster(parameter, "Orte");
        }

        private static void Historisierung(syneVo.FormHaupt form, string funktion)
        {
            // Prepends the common menu prefix. The assertion only checks the dispatcher's return
            // value; the actual outcome is checked through messages and data.
            Assert.True(Sonderfunktion(form, "UDV: Historisierung: " + funktion));
        }

        [Fact]
        public void SchnappschussDesGewaehltenDatensatzes()
        {
            using (syneVo.FormHaupt form = Anlegen(true))
            {
                // harmloser Fehler: kein Datensatz gewählt
                form.m_DataGrid.ClearSelection();
                // With nothing selected, the function only reports a message and writes no
                // snapshot rows.
                Historisierung(form, "Datensatzschnappschuss erstellen");
                Assert.Equal(new[] { "Bitte wählen Sie mindestens einen Datensatz!" }, Meldungen);
                Assert.Empty(Zeilen(_hist, "SELECT * FROM T_SCHNAPP"));
                // Clearing here lets the next assertion see only the messages of the second call.
                Meldungen.Clear();

                // Bonn wählen: je Feld eine Zeile mit dem aktuellen Wert
                Waehle(form, "id", "2");
                Historisierung(form, "Datensatzschnappschuss erstellen");
                Assert.Equal(new[] { "Schnappschuss erstellen durchgeführt." }, Meldungen);
                // FELD_INDEX follows the order given to Feld (1 to 3). The field names come back
                // in upper case, even though the columns are lower case.
                var schnappschuss = Zeilen(_hist, "SELECT FELD, WERT, ID_DATENSATZ, BEZEICHNER_DATENSATZ, AKTION FROM T_SCHNAPP ORDER BY FELD_INDEX");
                Assert.Equal(new[] { "ID", "NAME", "EINWOHNER" }, schnappschuss.Select(z => z[0]));
                Assert.Equal(new[] { "2", "Bonn", "330000" }, schnappschuss.Select(z => z[1]));
                // Skip(2) leaves ID_DATENSATZ, BEZEICHNER_DATENSATZ and AKTION. Each of the three
                // rows must hold key 2, the label Bonn and the action Schnappschuss.
                Assert.All(schnappschuss, z => Assert.Equal(new[] { "2", "Bonn", "Schnappschuss" }, z.Skip(2)));
                form.Close();
            }
        }

        [Fact]
        public void InitialisierenNimmtDieSchluesselspalte()
        {
            // vor der Spalte id steht eine, deren Überschrift "Id" enthält
            using (syneVo.FormHaupt form = Anlegen(true, "", "SELECT name, id, einwohner FROM orte", "Ortsname (Ident)"))
            {
                Schreibmodus(form);
                // Waehle finds the key column by the caption "id". The name column comes first and
                // its caption also contains "Id", so selecting by that column would pick the wrong
                // column.
                Waehle(form, "id", "2");
                Historisierung(form, "Datensätze initialisieren");
                // ID_DATENSATZ must be 2, the value of the key column id. It must not be Bonn, the
                // value of the first column, whose caption contains "Id".
                Assert.Equal(new[] { "2|ID|2", "2|NAME|Bonn", "2|EINWOHNER|330000" },
                    Zeilen(_hist, "SELECT ID_DATENSATZ, FELD, WERT FROM T_HIST ORDER BY FELD_INDEX").Select(z => string.Join("|", z)));
                form.Close();
            }
        }

        [Fact]
        public void GeloeschtenDatensatzAusDemArchivWiederherstellen()
        {
            using (syneVo.FormHaupt form = Anlegen(true))
            {
                // Datensatz 4 "Dorsten" wurde gelöscht: Feldwerte und Löschung stehen im Archiv
                Sql(_hist, "INSERT INTO T_ARCHIV (DATENQUELLE, TABELLE, ID_UDV_TABELLE, ID_DATENSATZ, BEZEICHNER_DATENSATZ, FELD, WERT, AKTION, DATUM, UHRZEIT, BENUTZER, NR_TRANSAKTION) VALUES " +
                           "('OrteQuelle', 'orte', 'Orte', '4', 'Ort: Dorsten', 'ID', '4', 'Initialisierung', '2024-01-01', '10:00:00', 'test', 1), " +
                           "('OrteQuelle', 'orte', 'Orte', '4', 'Ort: Dorsten', 'NAME', 'Dorsten', 'Initialisierung', '2024-01-01', '10:00:00', 'test', 1), " +
                           "('OrteQuelle', 'orte', 'Orte', '4', 'Ort: Dorsten', 'EINWOHNER', '75000', 'Initialisierung', '2024-01-01', '10:00:00', 'test', 1), " +
                           "('OrteQuelle', 'orte', 'Orte', '4', 'Ort: Dorsten', 'id', '4', 'Löschung', '2024-02-01', '11:00:00', 'test', 2);");

                // Im Archivfenster den Datensatz wählen und wiederherstellen
                DialogBedienen = f =>
                {
                    // The archive window has exactly one grid. Its first row must show the deleted
                    // key 4 in the second column before that row is restored.
                    var raster = f.Controls.OfType<DataGridView>().Single();
                    Assert.Equal("4", System.Convert.ToString(raster.Rows[0].Cells[1].Value));
                    raster.Rows[0].Selected = true;
                    // The button is found by its caption. Clicking it restores the record while
                    // the handler is still running inside the window.
                    f.Controls.OfType<Button>().Single(b => b.Text == "Wiederherstellen").PerformClick();
                };
                Historisierung(form, "Archiv");
                // A handler that is still set means the archive window never appeared. The
                // collected messages then explain why.
                Assert.True(DialogBedienen == null, string.Join(" | ", Meldungen));
                Assert.Empty(Meldungen);

                // The row with key 4 comes back with the values of its Initialisierung entries,
                // Dorsten and 75000.
                Assert.Equal(new[] { "Dorsten", "75000" }, Zeilen(_orte, "SELECT name, einwohner FROM orte WHERE id = 4").Single());
                // After the restore, the record's archive entries are all gone, the deletion row
                // included.
                Assert.Empty(Zeilen(_hist, "SELECT * FROM T_ARCHIV"));
                // The restore itself is recorded in the history under the record's key.
                Assert.Contains(Zeilen(_hist, "SELECT AKTION FROM T_HIST WHERE ID_DATENSATZ = '4'"), z => z[0] == "Wiederherstellung");
                form.Close();
            }
        }

        [Fact]
        public void DokumenteGleichenNamensWerdenGespeichert()
        {
            // zwei Dokumente zu Bonn aus verschiedenen Ordnern, beide heißen plan.pdf
            string dokuVwg = System.IO.Path.Combine(Ordner, "Parameter", "DokuVwg.mdb");
            // The target folder exists beforehand; the folder dialog only selects it.
            string ziel = System.IO.Path.Combine(Ordner, "Ziel");
            System.IO.Directory.CreateDirectory(ziel);
            foreach (string unterordner in new[] { "a", "b" })
            {
                System.IO.Directory.CreateDirectory(System.IO.Path.Combine(Ordner, unterordner));
                // Each plan.pdf gets different contents ("Plan a" and "Plan b"), so the two files
                // are not identical.
                System.IO.File.WriteAllText(System.IO.Path.Combine(Ordner, unterordner, "plan.pdf"), "Plan " + unterordner);
            }
            // Both documents are linked to table Orte with the path [Bonn], so both belong to
            // record 2, which is selected later.
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(dokuVwg,
                "CREATE TABLE T_Dokumente (DokuId COUNTER PRIMARY KEY, Ordner TEXT(255), Bezeichnung TEXT(255), DateiName TEXT(255), ErstelltAm DATETIME, ErfasstAm DATETIME, " +
                "ErfasstVon TEXT(255), Bemerkung MEMO, DateiPfadOri MEMO, UDVTabId TEXT(255), UDVBezeichnerPfad MEMO, Aufnahmedatum DATETIME);\n" +
                "INSERT INTO T_Dokumente (Bezeichnung, DateiName, UDVTabId, UDVBezeichnerPfad) VALUES ('Plan a', '" + System.IO.Path.Combine(Ordner, "a", "plan.pdf") + "', 'Orte', '[Bonn]');\n" +
                "INSERT INTO T_Dokumente (Bezeichnung, DateiName, UDVTabId, UDVBezeichnerPfad) VALUES ('Plan b', '" + System.IO.Path.Combine(Ordner, "b", "plan.pdf") + "', 'Orte', '[Bonn]');\n");
            // These two general parameters give the document database and the document folder. The
            // Ordner value matches the folders where the files were just written.
            using (syneVo.FormHaupt form = Anlegen(true,
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > MdbPfad', '" + dokuVwg + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > OrdnerDokumente', '" + Ordner + "');\n"))
            {
                Waehle(form, "id", "2");
                // A snapshot of Bonn is created first so that the snapshot window has a row to
                // select. Its success message is then cleared.
                Historisierung(form, "Datensatzschnappschuss erstellen");
                Meldungen.Clear();

                // im Schnappschussfenster den Schnappschuss wählen, "Dokumente speichern" drücken, den Zielordner wählen
                Action<Form> ordnerWaehlen = null;
                // ordnerWaehlen puts itself back into DialogBedienen when the window shown is not
                // the folder dialog, so it waits for the next window. It is declared null first so
                // that the lambda can refer to itself.
                ordnerWaehlen = g =>
                {
                    var owner = g.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic);
                    // The folder dialog is recognised by its private owner field holding a
                    // FolderBrowserDialog. Any other window has no such field, or one of another
                    // type.
                    if (!(owner?.GetValue(g) is FolderBrowserDialog dialog))
                    {
                        DialogBedienen = ordnerWaehlen;
                        return;
                    }
                    dialog.SelectedPath = ziel;
                    // Setting DialogResult to OK closes the dialog as if the user had accepted the
                    // chosen path.
                    g.DialogResult = DialogResult.OK;
                };
                DialogBedienen = f =>
                {
                    var raster = Fenster.Steuerelemente(f).OfType<DataGridView>().Single();
                    raster.ClearSelection();
                    // Only the first snapshot row is selected, because the save button is only
                    // visible when there are documents.
                    raster.Rows[0].Selected = true;
                    // rechts neben dem Knopf der Dokumentenverwaltung, nur sichtbar, wenn es Dokumente gibt
                    Button speichern = f.Controls.OfType<Button>().Where(b => b.BackgroundImage != null && b.Text == "").OrderBy(b => b.Left).Last();
                    Assert.True(speichern.Visible);
                    // The folder handler is installed before the click, so the dialog opened by
                    // that click is served.
                    DialogBedienen = ordnerWaehlen;
                    // erst nach diesem Handler drücken: den Ordnerdialog bedient derselbe Zeitgeber
                    f.BeginInvoke((Action)(() => { speichern.PerformClick(); f.Close(); }));
                };
                // This call returns only after the handler has closed the snapshot window through
                // the queued action.
                Historisierung(form, "Schnappschüsse");

                Assert.Equal(new[] { "Dokumente gespeichert." }, Meldungen);
                // Exactly one zip file matching Dokumente_*.zip must appear in the target folder,
                // even though both source files have the same name.
                Assert.Single(System.IO.Directory.GetFiles(ziel, "Dokumente_*.zip"));
                form.Close();
            }
        }

        [Fact]
        public void ArchivOhneArchivtabelleWirdGemeldet()
        {
            using (syneVo.FormHaupt form = Anlegen(false))
            {
                Historisierung(form, "Archiv");
                // Both messages appear in this order: first the reason, then the failure of
                // fetching the archive data.
                Assert.Equal(new[] { "Für diese Tabelle ist keine Archivtabelle eingetragen!", "Archivdaten holen fehlgeschlagen!" }, Meldungen);
                form.Close();
            }
        }
    }
}
