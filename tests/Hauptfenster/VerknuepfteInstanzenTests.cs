/*
 * Tests opening a linked table in a further program instance. KindProgramm replaces the program
 * path with a shell script that records its arguments and then sleeps, so the launch can be
 * checked without the real program. Each test then parses those arguments with the program's own
 * parser and builds the detail window inside the test process. Warten polls a condition while
 * pumping messages, which the selection sync between the two windows needs. Dispose kills launched
 * children and closes both windows before the base cleanup.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Tests.Hauptfenster
{
    /// <summary>
    /// Verknüpfte UDV-Instanzen: "Als verknüpfte Tabelle öffnen" im Kontextmenü des Tabellenbaums startet eine weitere
    /// Instanz mit /KP /MT /T; deren Hauptfenster (hier im Testprozess, wie Program es anlegt) selektiert die Straßen des
    /// Orts, den das Hauptfenster wählt (statt syneVo.exe startet ein Skript, das seine Argumente aufschreibt). Ohne Eintrag in
    /// t_verknuepfte_tabellen bietet das Menü das verknüpfte Öffnen nicht an.
    /// </summary>
    public class VerknuepfteInstanzenTests : Hauptfenster
    {
        /// <summary>
        /// Detail window built from the recorded arguments. It is null in tests that never build
        /// it, which Dispose allows for.
        /// </summary>
        private syneVo.FormHaupt _detail;
        /// <summary>
        /// Path of the file the script writes its arguments to; set by KindProgramm.
        /// </summary>
        private string _argumente;

        /// <summary>
        /// Registers table Strassen (key id, label name) as tree node 01.02 with three fields:
        /// Nummer, Name and Ort.
        /// </summary>
        private static readonly string StrassenTabelle =
            "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) VALUES ('Strassen', 'Straßen', 'Straße', 'OrteQuelle', 'strassen', 'SELECT id, name, ort_id FROM strassen', 'id', 'name', FALSE, '');\n" +
            "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01.02', 'Straßen', 'Strassen');\n" +
            Feld("Strassen", "id", "Int64", 1, "Nummer") + Feld("Strassen", "name", "String", 2, "Name") + Feld("Strassen", "ort_id", "Int64", 3, "Ort");

        /// <summary>
        /// Links master Orte to detail Strassen: the detail's ort_id refers to the master's id.
        /// Without this row the linked-open entry stays hidden (last test).
        /// </summary>
        private const string Verknuepfung =
            "INSERT INTO t_verknuepfte_tabellen (id_mastertabelle, id_detailtabelle, bezugsfeld_in_master, bezugsfeld_in_detail) VALUES ('Orte', 'Strassen', 'id', 'ort_id');\n";

        /// <summary>
        /// Two streets belong to Ort 1 and one each to Orte 2 and 3, so the expected selections
        /// differ per Ort.
        /// </summary>
        private const string StrassenDaten =
            "CREATE TABLE strassen (id INTEGER PRIMARY KEY, name TEXT, ort_id INTEGER); " +
            "INSERT INTO strassen VALUES (10, 'Domplatz', 1), (11, 'Pontstraße', 1), (20, 'Rheinaue', 2), (30, 'Stechbahn', 3);";

        /// <summary>Programm, das das Hauptfenster als weitere Instanz startet: schreibt seine Argumente je Zeile und wartet</summary>
        private void KindProgramm()
        {
            _argumente = Path.Combine(Ordner, "kind.txt");
            string skript = Path.Combine(Ordner, "kind.sh");
            // printf writes every argument on its own line and keeps spaces inside an argument.
            // exec replaces the shell with sleep, so the child keeps its process id and stays
            // alive for 60 s until Dispose kills it.
            File.WriteAllText(skript, "#!/bin/sh\nprintf '%s\\n' \"$@\" > '" + _argumente + "'\nexec sleep 60\n");
            // The script must be executable to be started directly. This ties the test to a system
            // with chmod and /bin/sh.
            Process.Start("chmod", "+x " + skript).WaitForExit();
            // From here on the form launches the script instead of the program.
            Form.m_ProgrammPfad = skript;
        }

        public override void Dispose()
        {
            // The dictionary is null when no linked instance was started, as in the last test.
            if (Form?.AbhaengigeUdvInstanzen != null)
            {
                foreach (int id in Form.AbhaengigeUdvInstanzen.Values)
                {
                    // ArgumentException means the process id no longer exists, and
                    // InvalidOperationException that the process has already exited. Either way
                    // there is nothing left to kill.
                    try { using (var p = Process.GetProcessById(id)) p.Kill(); } catch (ArgumentException) { } catch (InvalidOperationException) { }
                }
            }
            // The detail window is closed before the main window it was synced with.
            _detail?.Close();
            _detail?.Dispose();
            Form?.Close();
            base.Dispose();
        }

        /// <summary>
        /// The condition is checked before each wait, so one already true returns at once. After
        /// the time limit it returns false instead of throwing, leaving the assertion to the
        /// caller.
        /// </summary>
        private bool Warten(Func<bool> bedingung, int millisekunden = 10000)
        {
            var uhr = Stopwatch.StartNew();
            while (!bedingung())
            {
                if (uhr.ElapsedMilliseconds > millisekunden) return false;
                // Pumping messages lets the forms' events and timers run while the test waits on
                // the UI thread.
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return true;
        }

        /// <summary>Rechtsklick auf den Tabellenknoten mit dem Titel: das Kontextmenü des Tabellenbaums öffnet sich</summary>
        private ContextMenuStrip Kontextmenue(string titel)
        {
            var baum = Privat<TreeView>(Form, "BaumTabellen");
            // Only the children of the first root node are searched, and Single needs exactly one
            // node with the title.
            TreeNode knoten = baum.Nodes[0].Nodes.Cast<TreeNode>().Single(k => k.Text == titel);
            // The protected OnMouseDown is raised so the tree sees a right-button press on the
            // node before the menu is shown. The item visibility the tests assert depends on how
            // the form handles that press.
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(baum, new object[] { new MouseEventArgs(MouseButtons.Right, 1, knoten.Bounds.X + 2, knoten.Bounds.Y + 2, 0) });
            baum.ContextMenuStrip.Show(baum, knoten.Bounds.Location);
            Application.DoEvents();
            return baum.ContextMenuStrip;
        }

        private static System.Collections.Generic.List<string> Selektiert(syneVo.FormHaupt form)
        {
            // Cells[1] is the name column. Sorting makes the list independent of the order in
            // which the grid reports selected rows.
            return form.m_DataGrid.SelectedRows.Cast<DataGridViewRow>().Select(z => Convert.ToString(z.Cells[1].Value)).OrderBy(n => n).ToList();
        }

        [Fact]
        public void DetailfensterSelektiertDieStrassenDesGewaehltenOrts()
        {
            Starten(StrassenTabelle + Verknuepfung, StrassenDaten);
            KindProgramm();

            // Rechtsklick auf "Straßen" im Tabellenbaum: "Als verknüpfte Tabelle öffnen"
            ContextMenuStrip menue = Kontextmenue("Straßen");
            // The item is looked up by its name, so a renamed item fails here rather than later.
            ToolStripItem verknuepft = menue.Items["verknuepfteTabelleOeffnenTsmi"];
            Assert.True(verknuepft.Visible);
            verknuepft.PerformClick();
            menue.Close();

            // die weitere Instanz bekommt den Port des Hauptfensters, die Master- und die Detailtabelle
            Assert.True(Warten(() => File.Exists(_argumente) && File.ReadAllText(_argumente).Contains("Strassen")));
            string[] args = File.ReadAllLines(_argumente);
            // The recorded lines go through the program's own argument parser, so the asserts
            // check what a real child would read.
            syneVo.Program.Aufruf aufruf = syneVo.Program.LiesAufruf(args);
            Assert.Equal(Form.KommunikationsPort, aufruf.KommunikationsPort);
            Assert.Equal("Orte", aufruf.MasterTabelle);
            Assert.Equal("Strassen", aufruf.AufrufTabelle);
            // The launched child is tracked under the detail table's id.
            Assert.Equal(new[] { "Strassen" }, Form.AbhaengigeUdvInstanzen.Keys);

            // Creates, inside the test process, the window the child would create, passing every
            // parsed value.
            _detail = syneVo.Program.ErzeugeHauptfenster(aufruf.ParameterMdb, aufruf.Sprache, aufruf.MasterTabelle, aufruf.KommunikationsPort,
                aufruf.AufrufTabelle, aufruf.AufrufDatensatz, aufruf.LageInfo, aufruf.Spaltenkonfig, aufruf.Weitergabe);
            _detail.Show();
            Application.DoEvents();
            Assert.Equal("Strassen", _detail.m_TabellenInfo.Id);

            // Ort im Hauptfenster wählen (bis die Anmeldung des Detailfensters beim Sender angekommen ist, wechselnd)
            bool bonn = Warten(() =>
            {
                // Moving to row 0 and back to row 1 produces a fresh selection change on every
                // try, so one arrives after the detail window has registered.
                Form.m_DataGrid.CurrentCell = Form.m_DataGrid.Rows[0].Cells[1];
                Form.m_DataGrid.CurrentCell = Form.m_DataGrid.Rows[1].Cells[1];
                // Each try waits 300 ms, and the outer Warten repeats within its 10 s default.
                // Rheinaue has ort_id 2, so row 1 is the Ort with id 2.
                return Warten(() => Selektiert(_detail).SequenceEqual(new[] { "Rheinaue" }), 300);
            });
            // If the wait fails, the message lists what was selected instead.
            Assert.True(bonn, string.Join(", ", Selektiert(_detail)));
            Form.m_DataGrid.CurrentCell = Form.m_DataGrid.Rows[0].Cells[1];
            // Row 0 must select the two streets with ort_id 1.
            Assert.True(Warten(() => Selektiert(_detail).SequenceEqual(new[] { "Domplatz", "Pontstraße" })), string.Join(", ", Selektiert(_detail)));
            Assert.Empty(Meldungen);
        }

        [Fact]
        public void UeberschreibenDerEinzigenKonfigurationBehaeltSie()
        {
            Starten(StrassenTabelle + Verknuepfung, StrassenDaten);
            KindProgramm();
            ContextMenuStrip menue = Kontextmenue("Straßen");
            menue.Items["verknuepfteTabelleOeffnenTsmi"].PerformClick();
            menue.Close();
            Assert.True(Warten(() => File.Exists(_argumente)));

            // "Aufgabe" speichern und gleich noch einmal: die Frage nach dem Überschreiben wird bejaht
            Antwort = text => text.Contains("überschreiben") ? DialogResult.Yes : DialogResult.None;
            // With Antwort set above, only a question mentioning "überschreiben" gets Yes and
            // every other gets None, so the second save replaces the stored configuration.
            Bei<syneVo.FormVerknuepfteUdvInstanzen>(f =>
            {
                Privat<ComboBox>(f, "cmbAufgabenname").Text = "Aufgabe";
                Privat<Button>(f, "bnSpeichern").PerformClick();
                Privat<Button>(f, "bnSpeichern").PerformClick();
                f.Close();
            });
            // This click opens the configuration dialog, which the callback fills, saves twice and
            // closes.
            Klick("bnKonfigurationsmanagerVerknuepfteUdvInstanzen");

            // Three messages are recorded; only the last one is checked.
            Assert.Equal(3, Meldungen.Count);
            Assert.Equal("Konfiguration gespeichert.", Meldungen[2]);
            SYVELIO.DB para = Form.m_DBPara;
            // Joins each configuration to its detail tables. After the overwrite, Aufgabe must
            // still have exactly one pair, Orte with Strassen: neither doubled nor lost.
            Assert.True(para.SQLAbfrage("SELECT k.id_mastertabelle, d.id_detailtabelle FROM t_verknuepfte_tabellen_konstellationen k, t_verknuepfte_tabellen_konstellationen_detailtabellen d WHERE d.id_konstellation = k.id AND k.name = 'Aufgabe'"));
            var zeilen = new System.Collections.Generic.List<string>();
            while (para.Reader.Read()) zeilen.Add(para.Reader[0] + "|" + para.Reader[1]);
            para.Reader.Close();
            Assert.Equal(new[] { "Orte|Strassen" }, zeilen);
        }

        [Fact]
        public void OhneVerknuepfungKeinVerknuepftesOeffnen()
        {
            // Straßen steht im Baum, t_verknuepfte_tabellen verknüpft sie aber nicht mit Orte
            Starten(StrassenTabelle, StrassenDaten);
            // KindProgramm is not called: nothing gets launched, so the program path stays
            // untouched.
            ContextMenuStrip menue = Kontextmenue("Straßen");
            Assert.True(menue.Items["TabelleOeffnen"].Visible);
            Assert.False(menue.Items["verknuepfteTabelleOeffnenTsmi"].Visible);
            menue.Close();
            // With no launch, the instance dictionary is never created.
            Assert.Null(Form.AbhaengigeUdvInstanzen);
        }
    }
}
