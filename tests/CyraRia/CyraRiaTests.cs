/*
 * Runs the CyraRia commands on an in-memory drawing whose editor replays queued prompt answers and
 * records the commands sent to it. The collection fixture builds a working folder with three
 * databases once and points the add-in's static folder fields and Fachschale at it. Each test
 * makes a fresh Document active, adds entities carrying CV-DESK extended data and runs a command
 * through Befehl, which answers the dialogs that pop up. The UDV window is reached through the
 * non-public static FormUDV by reflection. Tests then check colours, erasure, layers, grid rows,
 * database rows and the recorded commands.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using CyraRia;
using Xunit;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Tests.CyraRia
{
    /// <summary>Die Befehle teilen sich das UDV-Fenster und die Daten (statischer Zustand des Zusatzes).</summary>
    [CollectionDefinition("CyraRia", DisableParallelization = true)]
    public class CyraRiaSammlung : ICollectionFixture<CyraRiaUmgebung> { }

    /// <summary>
    /// Arbeitsordner wie in AutoCAD: Parameter.mdb, cvUdv\cvUdv.mdb (Schema von syneVo) und Kabel.mdb aus den Skripten
    /// des Beispiels (006_CyraRia/Beispiel/Daten); Sparte Strom gesetzt.
    /// </summary>
    public class CyraRiaUmgebung : IDisposable
    {
        /// <summary>
        /// A GUID-named folder under the temp path gives each fixture its own set of databases.
        /// </summary>
        public readonly string Ordner = Path.Combine(Path.GetTempPath(), "CyraRia_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Kept as a field because its path is substituted into the cvUdv script and
        /// LoeschenEntferntDatensaetzeNachRueckfrage reads this file back directly through SQLite.
        /// </summary>
        public readonly string KabelMdb;

        public CyraRiaUmgebung()
        {
            // Walks up from the test binaries until the example data folder is found, so tests run
            // from any build output depth.
            string daten = Suchen(Path.Combine("006_CyraRia", "Beispiel", "Daten"));
            Directory.CreateDirectory(Path.Combine(Ordner, "cvUdv"));
            KabelMdb = Path.Combine(Ordner, "Kabel.mdb");
            // Kabel.mdb is built before cvUdv.mdb because its finished path replaces the
            // {KabelMdb} placeholder in the cvUdv script.
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(KabelMdb, File.ReadAllText(Path.Combine(daten, "Kabel.sql")));
            // cvUdv.mdb receives the syneVo schema script followed by the example data. In that
            // data, {KabelMdb} becomes the real path and {Anwender} becomes the name of the user
            // running the tests.
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(Path.Combine(Ordner, "cvUdv", "cvUdv.mdb"),
                File.ReadAllText(Path.Combine(Suchen(Path.Combine("007_syneVo", "Datenbank")), "syneVo.sql")) + "\n" +
                File.ReadAllText(Path.Combine(daten, "cvUdv.sql")).Replace("{KabelMdb}", KabelMdb).Replace("{Anwender}", Environment.UserName));
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(Path.Combine(Ordner, "Parameter.mdb"), File.ReadAllText(Path.Combine(daten, "Parameter.sql")));
            // Both static folder fields are set. The tests build their expected database paths
            // from this same folder.
            CyraRiaAPI.m_AktDir = Ordner;
            CyraRiaApp.m_AktDir = Ordner;
            // Preset, so most tests need not run cvMgdSparteSetzen. SparteSetzenLiestFachschale
            // clears it and checks that the command sets "Stromnetz" again.
            CyraRiaAPI.Fachschale = "Stromnetz";
        }

        /// <summary>
        /// Checks the base directory and then every parent in turn, and returns the first one
        /// containing the relative subfolder. Once Parent becomes null at the root, the loop ends
        /// and throws with the folder name.
        /// </summary>
        private static string Suchen(string unterordner)
        {
            for (var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, unterordner)))
                    return Path.Combine(d.FullName, unterordner);
            throw new DirectoryNotFoundException(unterordner);
        }

        public void Dispose()
        {
            // FormUDV is a non-public static on CyraRiaApp, so reflection is needed. The window
            // left open by the last test is closed before the folder is removed.
            var udv = (Form)typeof(CyraRiaApp).GetProperty("FormUDV", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            if (udv != null)
                udv.Close();
            // Only IO and access errors are ignored, for example a database file still held open.
            // Any other exception still surfaces.
            try { Directory.Delete(Ordner, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }
    }

    /// <summary>
    /// Die Befehle des AutoCAD-Zusatzes CyraRia auf einer Zeichnung des AutoCAD-Ersatzes: UDV starten, Datensätze und
    /// Grafik gegenseitig wählen und markieren, Nummern setzen (Symbol, Einbauteil, Leitung, Leerrohr, Fläche, Polylinie),
    /// Löschen, Farben, Zoom, Layereigenschaften; eine leere Auswahl.
    /// </summary>
    [Collection("CyraRia")]
    public class CyraRiaTests
    {
        private readonly CyraRiaUmgebung _u;
        private Document _doc;
        /// <summary>
        /// xUnit creates a new instance per test, so this list starts empty in every test and
        /// gathers the message box texts of all Befehl calls in that test.
        /// </summary>
        private readonly List<string> _meldungen = new List<string>();

        /// <summary>
        /// Runs before each test. A new Document becomes the active one, so entities and recorded
        /// commands never carry over between tests, while the fixture's folder and the UDV window
        /// do.
        /// </summary>
        public CyraRiaTests(CyraRiaUmgebung umgebung)
        {
            _u = umgebung;
            _doc = new Document();
            AcadApp.DocumentManager.MdiActiveDocument = _doc;
        }

        /// <summary>
        /// Reads and writes the add-in's non-public static FormUDV. Setting it to null forces the
        /// next start to create a new window.
        /// </summary>
        private static syneVo.FormHaupt UDV
        {
            get { return (syneVo.FormHaupt)typeof(CyraRiaApp).GetProperty("FormUDV", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
            set { typeof(CyraRiaApp).GetProperty("FormUDV", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value); }
        }

        /// <summary>
        /// Builds an entity with type, layer, colour index and block name and adds it to the active
        /// drawing. Extended data is attached only when at least one TypedValue is passed.
        /// </summary>
        private ObjectId Element(string typ, string layer, int farbe, string block, params TypedValue[] xdata)
        {
            var e = new Entity(typ) { Layer = layer, ColorIndex = farbe, BlockName = block };
            ObjectId id = _doc.Database.Hinzufuegen(e);
            if (xdata.Length > 0)
                e.XData = new ResultBuffer(xdata);
            return id;
        }

        /// <summary>
        /// Cable entities are created with colour 3. The tests read colour 1 as marked and 3 as
        /// untouched. The CV-DESK string "KABEL &lt;nummer&gt;" is what links the entity to a grid
        /// row.
        /// </summary>
        private ObjectId Kabel(string nummer)
        {
            return Element("LWPOLYLINE", "Kabel", 3, "", new TypedValue((int)DxfCode.ExtendedDataRegAppName, "CV-DESK"),
                new TypedValue((int)DxfCode.ExtendedDataAsciiString, "KABEL " + nummer));
        }

        /// <summary>
        /// Looks the object up by ObjectId in its database's object list. First throws if the id is
        /// not there.
        /// </summary>
        private static Entity Ent(ObjectId id)
        {
            return (Entity)id.Database.Objekte.First(o => o.ObjectId == id);
        }

        /// <summary>
        /// Befehl mit Antworten ausführen; Meldungen mitlesen und schließen, Ja/Nein und Listen der Dialoge beantworten
        /// </summary>
        private void Befehl(Action befehl, string dialogAntwort, params string[] antworten)
        {
            // The answers are queued before the command starts, so its prompts consume them in the
            // given order.
            foreach (string a in antworten)
                _doc.Editor.Antworten.Enqueue(a);
            // Forms already open before the command are remembered and skipped, so only windows
            // the command opens are handled.
            var vorher = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            // A WinForms timer ticks on the UI thread only while messages are pumped, which
            // happens inside a modal dialog's loop or in DoEvents. It checks every 100 ms.
            using (var uhr = new Timer { Interval = 100 })
            {
                uhr.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    {
                        // A form is added to vorher once handled, so each dialog is answered only
                        // once even if it stays open across ticks.
                        if (vorher.Contains(f) || !f.Visible)
                            continue;
                        vorher.Add(f);
                        // Message boxes are recognised by the private field msgbox_text. Its value
                        // is recorded as the message text.
                        FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                        if (text != null)
                        {
                            _meldungen.Add((string)text.GetValue(f));
                            // With the answer "Ja", the box returns Yes. Any other answer closes
                            // the box, which gives a modal form Cancel.
                            if (dialogAntwort == "Ja")
                                f.DialogResult = DialogResult.Yes;
                            else
                                f.Close();
                        }
                        else if (f.Modal)
                        {
                            // Any other modal dialog is taken to be a list dialog. The entry whose
                            // text, trimmed of leading '-' and spaces, equals dialogAntwort is
                            // selected, so "- Typ" matches "Typ". If nothing matches, IndexOf
                            // gives -1 and the selection is cleared before the accept button is
                            // pressed.
                            ListBox liste = f.Controls.OfType<ListBox>().First();
                            liste.SelectedIndex = liste.Items.Cast<object>().Select(o => o.ToString().Trim().TrimStart('-', ' ')).ToList().IndexOf(dialogAntwort);
                            f.AcceptButton.PerformClick();
                        }
                    }
                };
                uhr.Start();
                // The command runs synchronously. DoEvents then lets pending window messages and a
                // last tick run before the timer stops.
                befehl();
                Application.DoEvents();
                uhr.Stop();
            }
        }

        /// <summary>
        /// neues UDV-Fenster mit der Tabelle Kabel (wie cvMgdUDVStartenTabVorwahl)
        /// </summary>
        private static void UDVBereit()
        {
            // Closes any existing window and clears the static, so UDVStarten has to open a fresh
            // window on the Kabel table.
            if (UDV != null)
                UDV.Close();
            UDV = null;
            Assert.True(CyraRiaApp.UDVStarten("Kabel"));
            // Pumps messages so the new window has loaded its table before m_TabellenInfo is read.
            Application.DoEvents();
            Assert.Equal("Kabel", UDV.m_TabellenInfo.Id);
        }

        /// <summary>
        /// UDV auf der Tabelle Kabel mit dem Datensatz nummer gewählt (wie nach cvMgdUDVAuswaehlen)
        /// </summary>
        private void DatensatzWaehlen(string nummer)
        {
            UDVBereit();
            // m_Error is passed as the assertion message, so a failed selection shows the window's
            // own error text.
            Assert.True(UDV.DatensatzSelektierenFiltern("Kabel", "Nummer", nummer, false), UDV.m_Error);
            Application.DoEvents();
        }

        private string Zelle(int zeile, string spalte)
        {
            // The column is found by header text rather than index. Value.ToString throws if the
            // cell is empty.
            return UDV.m_DataGrid.Rows[zeile].Cells.Cast<DataGridViewCell>().First(c => c.OwningColumn.HeaderText == spalte).Value.ToString();
        }

        [Fact]
        public void SparteSetzenLiestFachschale()
        {
            // Cleared first, so the assertion proves that the answer "Strom" led the command to
            // set Fachschale.
            CyraRiaAPI.Fachschale = "";
            Befehl(CyraRiaApp.cvMgdSparteSetzen, null, "Strom");
            // m_AktDir is put back to the fixture folder after the command, so later tests in the
            // collection read from the same place.
            CyraRiaApp.m_AktDir = _u.Ordner;
            Assert.Equal("Strom", CyraRiaAPI.Sparte);
            Assert.Equal("Stromnetz", CyraRiaAPI.Fachschale);
        }

        [Fact]
        public void UDVStartenTabVorwahlOeffnetFensterAufDerParameterDatenbank()
        {
            if (UDV != null)
                UDV.Close();
            UDV = null;
            // The table answer is given with its surrounding quotes.
            Befehl(CyraRiaApp.cvMgdUDVStartenTabVorwahl, null, "\"Kabel\"");
            Assert.NotNull(UDV);
            Assert.True(UDV.Visible);
            Assert.Equal("Kabel", UDV.m_TabIdVorwahl);
            Assert.Equal("Stromnetz", UDV.m_cvFachschale);
            Assert.Equal(Path.Combine(_u.Ordner, "cvUdv", "cvUdv.mdb"), UDV.m_MDBParaPfad);
            // Messages containing "aktualisiert" are tolerated. Any other message fails the test.
            Assert.Empty(_meldungen.Where(m => !m.Contains("aktualisiert")));
        }

        [Fact]
        public void UDVStartenNimmtDasOffeneFenster()
        {
            // An empty table argument still opens a window. cvMgdUDVStarten must reuse that same
            // object, not create a new one.
            Assert.True(CyraRiaApp.UDVStarten(""));
            var fenster = UDV;
            Befehl(CyraRiaApp.cvMgdUDVStarten, null);
            Assert.Same(fenster, UDV);
        }

        [Fact]
        public void UDVStartenVorSparteSetzenNimmtDenArbeitsordner()
        {
            // frisch geladener Zusatz (eigene AppDomain) in AutoCAD, das im Projektordner läuft; Sparte noch nicht gesetzt
            string vorher = Environment.CurrentDirectory;
            // A new AppDomain with the same setup starts the add-in with fresh static fields, so
            // m_AktDir is unset there. The database path can then only come from the current
            // directory set below.
            AppDomain domaene = AppDomain.CreateDomain("AutoCAD", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                Environment.CurrentDirectory = _u.Ordner;
                // DoCallBack runs the static method inside the other domain. The result comes back
                // as a string through SetData and GetData rather than as a shared object.
                domaene.DoCallBack(UDVStartenImNeuGeladenenZusatz);
                Assert.Equal(Path.Combine(_u.Ordner, "cvUdv", "cvUdv.mdb"), domaene.GetData("Pfad"));
            }
            finally
            {
                // The current directory is restored and the domain unloaded even if the assertion
                // fails.
                Environment.CurrentDirectory = vorher;
                AppDomain.Unload(domaene);
            }
        }

        private static void UDVStartenImNeuGeladenenZusatz()
        {
            // The new domain has its own DocumentManager, so it needs its own active document.
            AcadApp.DocumentManager.MdiActiveDocument = new Document();
            using (var uhr = new Timer { Interval = 100 })
            {
                // Meldungsfenster (erster Start im Ordner) schließen
                uhr.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic) != null).ToList().ForEach(f => f.Close());
                // Each tick closes every open message box, because the first start in a folder
                // shows one that would otherwise block cvMgdUDVStarten.
                uhr.Start();
                CyraRiaApp.cvMgdUDVStarten();
                Application.DoEvents();
            }
            // Only the path string is stored, since the window cannot leave this domain. The
            // window is then closed.
            AppDomain.CurrentDomain.SetData("Pfad", UDV.m_MDBParaPfad);
            UDV.Close();
        }

        [Fact]
        public void AuswaehlenWaehltDatensatzUndMarkiertElement()
        {
            ObjectId k1 = Kabel("K-1");
            ObjectId k2 = Kabel("K-2");
            UDVBereit();
            // The handle string of k1 answers the selection prompt.
            Befehl(CyraRiaApp.cvMgdUDVAuswaehlen, null, k1.Handle.ToString());
            Assert.Empty(_meldungen);
            Assert.Equal("Kabel", UDV.m_TabellenInfo.Id);
            Assert.Equal("K-1", Zelle(UDV.m_DataGrid.SelectedRows[0].Index, "Nummer"));
            // Markierung: Farbe und Linienstärke aus T_AllgemeinePara, Griffe auf dem Element
            Assert.Equal(1, Ent(k1).ColorIndex);
            // Marking sets colour 1 and line weight 0.50 on k1 only. k2 keeps colour 3, and the
            // implied selection holds exactly k1.
            Assert.Equal(LineWeight.LineWeight050, Ent(k1).LineWeight);
            Assert.Equal(3, Ent(k2).ColorIndex);
            Assert.Equal(new[] { k1 }, _doc.Editor.ImpliedSelection);
        }

        [Fact]
        public void FilternZeigtDieDatensaetzeDerGewaehltenElemente()
        {
            ObjectId k1 = Kabel("K-1");
            ObjectId k2 = Kabel("K-2");
            ObjectId k3 = Kabel("K-3");
            UDVBereit();
            // Two handles, comma-separated, select K-1 and K-2. The grid's trailing new row is
            // skipped when collecting numbers.
            Befehl(CyraRiaApp.cvMgdUDVFiltern, null, k1.Handle + "," + k2.Handle);
            Assert.Empty(_meldungen);
            var nummern = UDV.m_DataGrid.Rows.Cast<DataGridViewRow>().Where(z => !z.IsNewRow).Select(z => Zelle(z.Index, "Nummer")).OrderBy(n => n);
            Assert.Equal(new[] { "K-1", "K-2" }, nummern);
            Assert.Equal(1, Ent(k1).ColorIndex);
            Assert.Equal(1, Ent(k2).ColorIndex);
            Assert.Equal(3, Ent(k3).ColorIndex);
        }

        [Fact]
        public void LeereAuswahlAendertNichts()
        {
            // An MPOLYGON without CV-DESK data is the only thing selected, so the command finds
            // nothing to filter.
            ObjectId flaeche = Element("MPOLYGON", "Flaechen", 5, "");
            Befehl(CyraRiaApp.cvMgdUDVFiltern, null, flaeche.Handle.ToString());
            // kein Element mit CV-DESK gewählt: der Befehl endet still
            Assert.Empty(_meldungen);
            Assert.Equal(5, Ent(flaeche).ColorIndex);
            Assert.Empty(_doc.Editor.ImpliedSelection);
        }

        [Fact]
        public void GrafikMarkierenMarkiertDieElementeDerUDVZeilen()
        {
            ObjectId k1 = Kabel("K-1");
            // Its number K-9 matches no grid row, so only K-1 is marked and the message counts 1
            // object.
            ObjectId fremd = Element("LWPOLYLINE", "Kabel", 3, "", new TypedValue((int)DxfCode.ExtendedDataRegAppName, "CV-DESK"),
                new TypedValue((int)DxfCode.ExtendedDataAsciiString, "KABEL K-9"));
            UDVBereit();
            UDV.m_DataGrid.ClearSelection();
            UDV.m_DataGrid.Rows[0].Cells[1].Selected = true;
            // eine gewählte Zelle: alle Zeilen der UDV zählen
            Befehl(CyraRiaApp.cvMgdUDVGrafikMarkieren, null);
            Assert.Equal(1, Ent(k1).ColorIndex);
            Assert.Equal(3, Ent(fremd).ColorIndex);
            Assert.Contains("1 Objekte in Grafik markiert", Assert.Single(_meldungen));
        }

        [Fact]
        public void GrafikDBLesenSchreibtGruppierungUndRaeumtLayerAuf()
        {
            // Two old group layers, one for Kabel and one for Masten. Only the Kabel one belongs
            // to the table being read and must disappear.
            ObjectId alt = Element("LWPOLYLINE", "_(UDV)_(Kabel)_(Typ)_(alt)", 256, "");
            ObjectId bleibt = Element("LWPOLYLINE", "_(UDV)_(Masten)_(Typ)_(alt)", 256, "");
            // The command writes this file. The first line holds the table name, and each further
            // line holds "ENum;Layer".
            string datei = Path.Combine(Path.GetTempPath(), "cvUDV_Gruppierung.txt");
            UDVBereit();
            UDV.m_DataGrid.ClearSelection();
            UDV.m_DataGrid.Rows[0].Cells[1].Selected = true;
            // "Typ" is picked from the list dialog as the grouping column, which is why it ends
            // each layer name.
            Befehl(CyraRiaApp.cvMgdUDVGrafikDBLesen, "Typ");
            Assert.Empty(_meldungen);
            string[] zeilen = File.ReadAllLines(datei);
            File.Delete(datei);
            Assert.Equal("Kabel", zeilen[0]);
            // je ENum der Zeilen (K-3, K-4 sind nicht verknüpft) der Layer nach dem Typ
            Assert.Equal(new[] { "101;_(UDV)_(Kabel)_(Typ)_(NYY)", "102;_(UDV)_(Kabel)_(Typ)_(NAYY)" }, zeilen.Skip(1).OrderBy(z => z));
            // Elemente und Layer der alten Gruppierung dieser Tabelle sind weg, andere bleiben
            Assert.True(Ent(alt).IsErased);
            Assert.False(Ent(bleibt).IsErased);
            var layer = _doc.Database.Objekte.OfType<LayerTableRecord>().Where(l => !l.IsErased).Select(l => l.Name).ToList();
            Assert.DoesNotContain("_(UDV)_(Kabel)_(Typ)_(alt)", layer);
            Assert.Contains("_(UDV)_(Masten)_(Typ)_(alt)", layer);
            // The command string ends with a space, which the drawing's command line reads as
            // Enter.
            Assert.Equal("cvDBLesenUDV ", _doc.GesendeteBefehle.Last());
        }

        [Fact]
        public void LayerEigSichernSchreibtFarbeUndLinienstaerke()
        {
            // Two layers are added, and only the one named after the UDV grouping is saved. The
            // colour 255,0,0 becomes "255,0,0" and LineWeight050 becomes 0.5. The plain "Kabel"
            // layer produces no row, so the second Read must be false.
            using (Transaction tr = _doc.Database.TransactionManager.StartTransaction())
            {
                var tabelle = (LayerTable)tr.GetObject(_doc.Database.LayerTableId, OpenMode.ForWrite);
                tabelle.Add(new LayerTableRecord { Name = "_(UDV)_(Kabel)_(Typ)_(NYY)", Color = Autodesk.AutoCAD.Colors.Color.FromRgb(255, 0, 0), LineWeight = LineWeight.LineWeight050 });
                tabelle.Add(new LayerTableRecord { Name = "Kabel" });
                tr.Commit();
            }
            Befehl(CyraRiaApp.cvMgdUDVLayerEigSichern, null);
            Assert.Empty(_meldungen);
            // Parameter.mdb is opened directly through SQLite, which checks the stored row
            // independently of the add-in.
            using (var verbindung = new SQLiteConnection("Data Source=" + Path.Combine(_u.Ordner, "Parameter.mdb")))
            {
                verbindung.Open();
                using (var befehl = new SQLiteCommand("SELECT LayerName, Farbe, LinienStaerke FROM T_UDV_Gruppen_Farben", verbindung))
                using (var r = befehl.ExecuteReader())
                {
                    Assert.True(r.Read());
                    Assert.Equal("_(UDV)_(Kabel)_(Typ)_(NYY)", r.GetString(0));
                    Assert.Equal("255,0,0", r.GetString(1));
                    Assert.Equal(0.5, Convert.ToDouble(r.GetValue(2)));
                    Assert.False(r.Read());
                }
            }
        }

        [Fact]
        public void SymbolStoesstSymbolnummerAn()
        {
            // K-3 is not linked in the example data, so numbering is allowed. The queued answers
            // pick the block and the descriptor.
            DatensatzWaehlen("K-3");
            Befehl(CyraRiaApp.cvMgdUDVSymbol, null, "CVSYM_KABEL", "KABEL");
            Assert.Empty(_meldungen);
            Assert.Equal("cvSymbolNummer \"CVSYM_KABEL\" \"KABEL\" \"K-3\" ", _doc.GesendeteBefehle.Single());
        }

        [Fact]
        public void EinbauteilMitNummerInDerZeichnungWirdAbgelehnt()
        {
            // Muffe: Blöcke MUFFE_A und MUFFE_B aus T_SymbolPara; MUFFE_B trägt die Nummer schon
            Element("INSERT", "Symbole", 2, "MUFFE_B", new TypedValue((int)DxfCode.ExtendedDataRegAppName, "CV-DESK"),
                new TypedValue((int)DxfCode.ExtendedDataAsciiString, "KABEL K-3"));
            DatensatzWaehlen("K-3");
            // The answer "Muffe" maps to the blocks MUFFE_A and MUFFE_B. The existing MUFFE_B
            // entity with KABEL K-3 makes the command refuse and send nothing.
            Befehl(CyraRiaApp.cvMgdUDVEinbauteil, null, "Muffe", "KABEL");
            Assert.Equal("Nummer bereits in Zeichnung vorhanden!", Assert.Single(_meldungen));
            Assert.Empty(_doc.GesendeteBefehle);
        }

        [Fact]
        public void LtgNumStoesstLeitungsnummerAn()
        {
            DatensatzWaehlen("K-3");
            Befehl(CyraRiaApp.cvMgdUDVLtgNum, null, "KABEL");
            Assert.Empty(_meldungen);
            Assert.Equal("cvUDVLeitungNummer \"KABEL\" \"K-3\" ", _doc.GesendeteBefehle.Single());
        }

        [Fact]
        public void LeerrohrNumLehntVerknuepftenDatensatzAb()
        {
            // K-1 is linked in the example data, so the command refuses with one message and sends
            // no command.
            DatensatzWaehlen("K-1");
            Befehl(CyraRiaApp.cvMgdUDVLeerrohrNum, null, "KABEL");
            Assert.Equal("markierter Datensatz in UDV bereits mit graphischem Objekt verknüpft!", Assert.Single(_meldungen));
            Assert.Empty(_doc.GesendeteBefehle);
        }

        [Fact]
        public void FlaecheStoesstEinfacheFlaecheAn()
        {
            DatensatzWaehlen("K-3");
            Befehl(CyraRiaApp.cvMgdUDVFlaeche, null, "Flaechen", "KABEL", "Einfach");
            Assert.Empty(_meldungen);
            Assert.Equal("cvFlaecheNummer \"Flaechen\" \"KABEL\" \"K-3\" ", _doc.GesendeteBefehle.Single());
        }

        [Fact]
        public void PolylinieStoesstPolylinienummerAn()
        {
            DatensatzWaehlen("K-3");
            Befehl(CyraRiaApp.cvMgdUDVPolylinie, null, "Kabel", "KABEL");
            Assert.Empty(_meldungen);
            Assert.Equal("cvUDVPolylinieNummer \"Kabel\" \"KABEL\" \"K-3\" ", _doc.GesendeteBefehle.Single());
        }

        [Fact]
        public void LoeschenEntferntDatensaetzeNachRueckfrage()
        {
            // The command reads this temp file of "descriptor;number" lines. The finally block
            // deletes it even if the command throws.
            string datei = Path.Combine(Path.GetTempPath(), "cvUDV_Loeschen.txt");
            // zwei Zeilen für dieselbe Tabelle (der Deskriptor kann mehrfach vorkommen)
            File.WriteAllText(datei, "KABEL;K-4\nKABEL;K-5\n");
            try
            {
                UDVBereit();
                Befehl(CyraRiaApp.cvMgdUDVLoeschen, "Ja");
            }
            finally
            {
                File.Delete(datei);
            }
            // Both lines count toward one message for the Kabel table, and the rows are checked as
            // gone directly in Kabel.mdb.
            Assert.Contains("Kabel: 2 Datensätze", Assert.Single(_meldungen));
            using (var verbindung = new SQLiteConnection("Data Source=" + _u.KabelMdb))
            {
                verbindung.Open();
                using (var befehl = new SQLiteCommand("SELECT COUNT(*) FROM Kabel WHERE Nummer IN ('K-4', 'K-5')", verbindung))
                    Assert.Equal(0L, Convert.ToInt64(befehl.ExecuteScalar()));
            }
        }

        [Fact]
        public void MPolygonFarbeFaerbtNurMPolygone()
        {
            ObjectId p1 = Element("MPOLYGON", "Flaechen", 5, "");
            ObjectId p2 = Element("MPOLYGON", "Flaechen", 7, "");
            ObjectId k1 = Kabel("K-1");
            // The answer "4" becomes the new colour index for every MPOLYGON, while the cable
            // keeps colour 3.
            Befehl(CyraRiaApp.cvMgdMPolygonFarbe, null, "4");
            Assert.Equal(4, Ent(p1).ColorIndex);
            Assert.Equal(4, Ent(p2).ColorIndex);
            Assert.Equal(3, Ent(k1).ColorIndex);
        }

        [Fact]
        public void ElementeLoeschenNachLayerLoeschtElementeUndLayer()
        {
            ObjectId a = Element("LWPOLYLINE", "Alt_1", 1, "");
            ObjectId b = Element("LWPOLYLINE", "alt_2", 1, "");
            ObjectId k1 = Kabel("K-1");
            // The pattern matches both "Alt_1" and "alt_2" regardless of case. The cable on layer
            // Kabel is untouched.
            Befehl(CyraRiaApp.cvMgdElementeLoeschenNachLayer, null, "ALT_#");
            Assert.True(Ent(a).IsErased);
            Assert.True(Ent(b).IsErased);
            Assert.False(Ent(k1).IsErased);
            // Besides "Kabel", only layer "0" remains, so both matched layers are erased along
            // with their entities.
            Assert.Equal(new[] { "0", "Kabel" }, _doc.Database.Objekte.OfType<LayerTableRecord>().Where(l => !l.IsErased).Select(l => l.Name).OrderBy(n => n));
        }

        [Fact]
        public void GrafikZoomenZoomtAufRechtsUndHochwert()
        {
            DatensatzWaehlen("K-1");
            Befehl(CyraRiaApp.cvMgdUDVGrafikZoomen, null);
            Assert.Empty(_meldungen);
            // The zoom centres on the record's coordinates 3500.5,5800.25 with height 100. The
            // trailing space ends the command.
            Assert.Equal("_zoom _c _none 3500.5,5800.25 100 ", _doc.GesendeteBefehle.Single());
        }

        [Fact]
        public void GrafikZoomenSchreibtDenPunktAuchUnterDeutscherSpracheMitPunkt()
        {
            DatensatzWaehlen("K-1");
            var kultur = System.Threading.Thread.CurrentThread.CurrentCulture;
            // de-DE writes decimals with a comma. The expected string is identical to the one in
            // the previous test, so the command must format with a point regardless of culture.
            // The culture is restored in finally.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Befehl(CyraRiaApp.cvMgdUDVGrafikZoomen, null);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = kultur;
            }
            Assert.Empty(_meldungen);
            Assert.Equal("_zoom _c _none 3500.5,5800.25 100 ", _doc.GesendeteBefehle.Single());
        }
    }
}
