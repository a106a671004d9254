// Beispiel-Gastgeber für den AutoCAD-Zusatz CyraRia: übernimmt den Teil von AutoCAD über den AutoCAD-Ersatz
// (stubs/AutoCAD): Zeichnung laden, CyraRia.dll laden, die [CommandMethod]-Befehle finden, den genannten Befehl mit den
// Antworten der Befehlszeile ausführen und ausgeben, was er geändert hat.
//
//   CyraRia.Beispiel.exe <Arbeitsordner> <Befehl> [Antwort ...] [<Befehl> [Antwort ...]] ...
//
// Der Arbeitsordner hält Parameter.mdb, cvUdv\cvUdv.mdb und Zeichnung.txt; fehlen sie, legt das Beispiel sie aus
// Daten/ an (Rechte in der UDV für den angemeldeten Anwender). Antworten gehen an die Eingabeaufforderungen (Text,
// Handle, Handles mit Komma), dann an die Fenster, die ein Befehl modal öffnet (Listeneintrag wählen bzw. Ja/Nein);
// Meldungen werden ausgegeben und geschlossen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace CyraRia.Beispiel
{
    public static class Programm
    {
        /// <summary>
        /// Folder next to the executable with the SQL scripts for the sample databases and the
        /// fallback Zeichnung.txt.
        /// </summary>
        private static readonly string s_Daten = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Daten");

        [STAThread]
        public static int Main(string[] args)
        {
            // At least the work folder and one command name are needed.
            if (args.Length < 2)
            {
                Console.WriteLine("Aufruf: CyraRia.Beispiel.exe <Arbeitsordner> <Befehl> [Antwort ...] [<Befehl> [Antwort ...]] ...");
                return 1;
            }

            // The path is made absolute and the data is created before the current directory is
            // changed, so a relative folder argument still resolves against the original
            // directory.
            string ordner = Path.GetFullPath(args[0]);
            DatenAnlegen(ordner);
            // AutoCAD läuft im Ordner des Projektes; der Zusatz sucht dort seine Datenbanken
            Environment.CurrentDirectory = ordner;

            Document doc = AcadApp.DocumentManager.MdiActiveDocument;
            string zeichnung = Path.Combine(ordner, "Zeichnung.txt");
            // A Zeichnung.txt in the work folder takes precedence; otherwise the one from Daten is
            // loaded.
            ZeichnungLaden(doc.Database, File.Exists(zeichnung) ? zeichnung : Path.Combine(s_Daten, "Zeichnung.txt"));
            Console.WriteLine("Zeichnung:");
            // Zustand is sorted by handle, so the initial listing runs in handle order.
            foreach (string zeile in Zustand(doc.Database).Values)
                Console.WriteLine("  " + zeile);

            // Zusatz laden (NETLOAD) und seine Befehle finden
            Assembly zusatz = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyraRia.dll"));
            // Names are compared without regard to case. If two methods declare the same
            // GlobalName, the one found later replaces the earlier.
            var befehle = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
            // Only public static methods with CommandMethodAttribute count as commands.
            foreach (Type typ in zusatz.GetTypes())
                foreach (MethodInfo m in typ.GetMethods(BindingFlags.Public | BindingFlags.Static))
                    foreach (CommandMethodAttribute a in m.GetCustomAttributes(typeof(CommandMethodAttribute), false))
                        befehle[a.GlobalName] = m;

            // Befehlszeile: ein Befehlsname, danach seine Antworten bis zum nächsten Befehlsnamen
            var folge = new List<KeyValuePair<MethodInfo, List<string>>>();
            // Each argument that is a known command name starts a new step; every other argument
            // is an answer for the latest step. For example, "A x y B z" gives A with [x, y] and B
            // with [z]. An answer spelled like a command name therefore starts a new step. An
            // unknown word before any command ends the run with 1.
            for (int i = 1; i < args.Length; i++)
            {
                if (befehle.ContainsKey(args[i]))
                    folge.Add(new KeyValuePair<MethodInfo, List<string>>(befehle[args[i]], new List<string>()));
                else if (folge.Count > 0)
                    folge[folge.Count - 1].Value.Add(args[i]);
                else
                {
                    Console.WriteLine("unbekannter Befehl: {0}; bekannt sind: {1}", args[i], string.Join(", ", befehle.Keys.OrderBy(k => k)));
                    return 1;
                }
            }

            // Visual styles must be enabled before any form is created.
            Application.EnableVisualStyles();
            foreach (var schritt in folge)
            {
                // Steps run in order against the same document, so each one sees the changes of
                // the previous one.
                Ausfuehren(doc, schritt.Key, schritt.Value);
            }
            return 0;
        }

        /// <summary>
        /// Takes snapshots of objects, files, sent commands and selection, queues the answers for
        /// the editor, and runs the command while a timer answers its windows. It then prints the
        /// differences against the snapshots.
        /// </summary>
        private static void Ausfuehren(Document doc, MethodInfo befehl, List<string> antworten)
        {
            // Index 0 is present because the method was found through this attribute.
            string name = ((CommandMethodAttribute)befehl.GetCustomAttributes(typeof(CommandMethodAttribute), false)[0]).GlobalName;
            Console.WriteLine();
            Console.WriteLine("Befehl: {0} {1}", name, string.Join(" ", antworten));

            var vorher = Zustand(doc.Database);
            var dateienVorher = Dateien();
            // Only commands sent after this count are printed later.
            int befehleVorher = doc.GesendeteBefehle.Count;
            var auswahlVorher = doc.Editor.ImpliedSelection;
            // Output and unused answers left by the previous step are cleared so they do not carry
            // over.
            doc.Editor.Protokoll.Clear();
            doc.Editor.Antworten.Clear();
            foreach (string a in antworten)
                doc.Editor.Antworten.Enqueue(a);

            // Records forms already handled so the timer, which ticks every 100 ms, deals with
            // each form once.
            var gesehen = new HashSet<Form>();
            // A Windows Forms timer ticks on this thread, and only while messages are pumped, that
            // is, inside a modal dialog the command shows or during DoEvents.
            using (var uhr = new Timer { Interval = 100 })
            {
                uhr.Tick += (s, e) => FensterBeantworten(doc, gesehen);
                uhr.Start();
                try
                {
                    // The command is static and takes no arguments. Its exceptions arrive wrapped
                    // in TargetInvocationException; the inner one is printed and the run goes on
                    // with the next step.
                    befehl.Invoke(null, null);
                }
                catch (TargetInvocationException ex)
                {
                    Console.WriteLine("  Ausnahme: {0}", ex.InnerException);
                }
                // Pumps messages for about 200 ms after the command returns so pending ticks and
                // closing forms are processed before the report.
                for (int i = 0; i < 10; i++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(20);
                }
                uhr.Stop();
            }

            // The editor's output is printed on one line with line breaks shown as " | ".
            if (doc.Editor.Protokoll.Length > 0)
                Console.WriteLine("  Befehlszeile: {0}", doc.Editor.Protokoll.ToString().Replace("\n", " | ").Trim());
            var nachher = Zustand(doc.Database);
            // Reports objects whose handle is new or whose text changed. Objects that no longer
            // exist are not listed.
            foreach (var kvp in nachher)
            {
                string alt;
                if (!vorher.TryGetValue(kvp.Key, out alt))
                    Console.WriteLine("  neu:      {0}", kvp.Value);
                else if (alt != kvp.Value)
                    Console.WriteLine("  geändert: {0}\n        zu: {1}", alt, kvp.Value);
            }
            // A file counts as written when it is new or its write time differs from the snapshot.
            // Text files are printed in full.
            foreach (var kvp in Dateien())
            {
                DateTime alt;
                if (dateienVorher.TryGetValue(kvp.Key, out alt) && alt == kvp.Value)
                    continue;
                Console.WriteLine("  Datei geschrieben: {0}", kvp.Key);
                if (kvp.Key.EndsWith(".txt"))
                    foreach (string zeile in File.ReadAllLines(kvp.Key))
                        Console.WriteLine("    {0}", zeile);
            }
            // Selections are compared as ordered sequences, so a reordering also counts as a
            // change.
            if (!doc.Editor.ImpliedSelection.SequenceEqual(auswahlVorher))
                Console.WriteLine("  Auswahl (Griffe): {0}", string.Join(", ", doc.Editor.ImpliedSelection.Select(i => i.Handle.ToString())));
            foreach (string s in doc.GesendeteBefehle.Skip(befehleVorher))
                Console.WriteLine("  angestoßener Befehl: {0}", s);
            // Lists forms still open after the step.
            foreach (Form f in Application.OpenForms)
                Console.WriteLine("  offenes Fenster: {0}", f.Text);
            // Answers left in the queue were not consumed by any prompt or window.
            if (doc.Editor.Antworten.Count > 0)
                Console.WriteLine("  nicht gebrauchte Antworten: {0}", string.Join(" ", doc.Editor.Antworten));
        }

        /// <summary>
        /// Meldungen ausgeben und schließen; modale Fenster mit der nächsten Antwort bedienen
        /// </summary>
        private static void FensterBeantworten(Document doc, HashSet<Form> gesehen)
        {
            // Iterates over a copy, because closing a form changes Application.OpenForms.
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                // Hidden forms are skipped and checked again on later ticks.
                if (gesehen.Contains(f) || !f.Visible)
                    continue;
                // A form whose type has a non-public instance field "msgbox_text" is treated as a
                // message box and its text is printed.
                FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                if (text != null)
                {
                    gesehen.Add(f);
                    Console.WriteLine("  Meldung: {0}", ((string)text.GetValue(f)).Replace("\n", " "));
                    // The next answer is only peeked at, so an answer other than Ja or Nein stays
                    // queued for a later prompt and the message box is simply closed.
                    string antwort = doc.Editor.Antworten.Count > 0 ? doc.Editor.Antworten.Peek() : "";
                    if (antwort.Equals("Ja", StringComparison.OrdinalIgnoreCase) || antwort.Equals("Nein", StringComparison.OrdinalIgnoreCase))
                    {
                        doc.Editor.Antworten.Dequeue();
                        Console.WriteLine("  Antwort: {0}", antwort);
                        // Setting DialogResult on a modal form closes it with that result.
                        f.DialogResult = antwort.Equals("Ja", StringComparison.OrdinalIgnoreCase) ? DialogResult.Yes : DialogResult.No;
                    }
                    else
                        f.Close();
                    continue;
                }
                // Non-modal forms are not marked as seen and are looked at again on the next tick.
                if (!f.Modal)
                    continue;
                gesehen.Add(f);
                // Only direct child controls are searched, and the first ListBox is used.
                ListBox liste = f.Controls.OfType<ListBox>().FirstOrDefault();
                if (liste != null && doc.Editor.Antworten.Count > 0)
                {
                    string antwort = doc.Editor.Antworten.Dequeue();
                    // Items are compared after trimming and removing leading '-' and spaces. For
                    // example, " - Kabel 1" matches "Kabel 1". The last match wins, and with no
                    // match the selection stays as it was, though the answer is still consumed.
                    for (int i = 0; i < liste.Items.Count; i++)
                        if (liste.Items[i].ToString().Trim().TrimStart('-', ' ') == antwort)
                            liste.SelectedIndex = i;
                    Console.WriteLine("  Fenster {0}: gewählt {1}", f.Text, liste.SelectedItem);
                }
                // The form's default button confirms it; a form without one is closed.
                if (f.AcceptButton != null)
                    f.AcceptButton.PerformClick();
                else
                    f.Close();
            }
        }

        /// <summary>
        /// Dateien des Arbeitsordners (Datenbanken) und die Übergabedatei im Temp-Ordner mit ihrer Schreibzeit
        /// </summary>
        private static Dictionary<string, DateTime> Dateien()
        {
            // Maps the full path of each file to its UTC write time.
            var d = new Dictionary<string, DateTime>();
            // CurrentDirectory is the work folder set in Main. The temp transfer file is kept only
            // if it exists, and SQLite-style -wal, -shm and -journal side files are left out.
            foreach (string f in Directory.GetFiles(Environment.CurrentDirectory, "*", SearchOption.AllDirectories)
                .Concat(new[] { Path.Combine(Path.GetTempPath(), "cvUDV_Gruppierung.txt") })
                .Where(f => File.Exists(f) && !f.EndsWith("-wal") && !f.EndsWith("-shm") && !f.EndsWith("-journal")))
                d[f] = File.GetLastWriteTimeUtc(f);
            return d;
        }

        /// <summary>
        /// Zustand aller Objekte der Zeichnung nach Handle
        /// </summary>
        private static SortedDictionary<long, string> Zustand(Database db)
        {
            // Entities and layers are listed by their text form. Dictionaries appear only when
            // they have entries, listed by their keys.
            var z = new SortedDictionary<long, string>();
            foreach (DBObject o in db.Objekte)
            {
                if (o is Entity || o is LayerTableRecord)
                    z[o.Handle.Value] = o.Handle + ": " + o;
                else if (o is DBDictionary && ((DBDictionary)o).Any())
                    z[o.Handle.Value] = o.Handle + ": Wörterbuch " + string.Join(", ", ((DBDictionary)o).Select(e => e.Key));
            }
            return z;
        }

        /// <summary>
        /// Parameter.mdb, cvUdv\cvUdv.mdb (Schema von syneVo) und Kabel.mdb aus den Skripten in Daten/ anlegen, wenn sie fehlen
        /// </summary>
        private static void DatenAnlegen(string ordner)
        {
            // CreateDirectory does nothing if the folder already exists.
            Directory.CreateDirectory(Path.Combine(ordner, "cvUdv"));
            string parameter = Path.Combine(ordner, "Parameter.mdb");
            // Only Parameter.mdb is checked. If it is missing, all three databases are built from
            // their scripts.
            if (!File.Exists(parameter))
            {
                string kabel = Path.Combine(ordner, "Kabel.mdb");
                // Kabel.mdb comes first because the cvUdv script gets its path in place of
                // {KabelMdb}, and the current Windows user name in place of {Anwender}.
                global::JetOleDb.JetDatenbank.SkriptAusfuehren(kabel, File.ReadAllText(Path.Combine(s_Daten, "Kabel.sql")));
                global::JetOleDb.JetDatenbank.SkriptAusfuehren(Path.Combine(ordner, "cvUdv", "cvUdv.mdb"),
                    File.ReadAllText(Path.Combine(s_Daten, "syneVo.sql")) + "\n" + File.ReadAllText(Path.Combine(s_Daten, "cvUdv.sql")).Replace("{KabelMdb}", kabel).Replace("{Anwender}", Environment.UserName));
                global::JetOleDb.JetDatenbank.SkriptAusfuehren(parameter, File.ReadAllText(Path.Combine(s_Daten, "Parameter.sql")));
                Console.WriteLine("Beispieldaten in {0} angelegt", ordner);
            }
        }

        /// <summary>
        /// Zeichnung aus der Textbeschreibung laden (Aufbau siehe Daten/Zeichnung.txt)
        /// </summary>
        private static void ZeichnungLaden(Database db, string datei)
        {
            var elemente = new List<Entity>();
            var verweise = new List<KeyValuePair<Entity, string[]>>();
            foreach (string roh in File.ReadAllLines(datei))
            {
                string zeile = roh.Trim();
                // Blank lines and lines starting with '#' are skipped.
                if (zeile == "" || zeile.StartsWith("#"))
                    continue;
                string[] t = zeile.Split(';');
                if (t[0] == "LAYER")
                {
                    // Layer lines have the form LAYER;name;r,g,b;line weight, with the colour
                    // parts read as bytes.
                    byte[] rgb = t[2].Split(',').Select(byte.Parse).ToArray();
                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        var tabelle = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForWrite);
                        tabelle.Add(new LayerTableRecord { Name = t[1], Color = Autodesk.AutoCAD.Colors.Color.FromRgb(rgb[0], rgb[1], rgb[2]), LineWeight = (LineWeight)int.Parse(t[3]) });
                        tr.Commit();
                    }
                }
                else if (t[0] == "LOEELE")
                {
                    // LOEELE;name adds an empty dictionary under CV_LOEELE in the named objects
                    // dictionary, creating CV_LOEELE on first use.
                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite);
                        if (!nod.Contains("CV_LOEELE"))
                            nod.SetAt("CV_LOEELE", new DBDictionary());
                        var loeele = (DBDictionary)tr.GetObject(nod.GetAt("CV_LOEELE"), OpenMode.ForWrite);
                        loeele.SetAt(t[1], new DBDictionary());
                        tr.Commit();
                    }
                }
                else
                {
                    // Any other line is type;layer;colour index;optional block name, followed by
                    // XData entries from the fifth field on.
                    var ent = new Entity(t[0]) { Layer = t[1], ColorIndex = int.Parse(t[2]), BlockName = t.Length > 3 ? t[3] : "" };
                    db.Hinzufuegen(ent);
                    elemente.Add(ent);
                    // Empty XData fields are dropped. References are resolved only after all lines
                    // are read.
                    verweise.Add(new KeyValuePair<Entity, string[]>(ent, t.Skip(4).Where(x => x != "").ToArray()));
                }
            }
            // XData erst jetzt, damit @n auch auf spätere Elemente zeigen kann
            foreach (var kvp in verweise.Where(v => v.Value.Length > 0))
            {
                var xd = new ResultBuffer();
                foreach (string eintrag in kvp.Value)
                {
                    // Each entry has the form app:value and adds its application name before its
                    // value. "@n" becomes the handle of the n-th entity line (1-based), "#n" a
                    // 32-bit integer and anything else a string. For example, "CV:@2" refers to
                    // the second entity.
                    int p = eintrag.IndexOf(':');
                    string app = eintrag.Substring(0, p), wert = eintrag.Substring(p + 1);
                    xd.Add(new TypedValue((int)DxfCode.ExtendedDataRegAppName, app));
                    if (wert.StartsWith("@"))
                        xd.Add(new TypedValue((int)DxfCode.ExtendedDataHandle, elemente[int.Parse(wert.Substring(1)) - 1].Handle.ToString()));
                    else if (wert.StartsWith("#"))
                        xd.Add(new TypedValue((int)DxfCode.ExtendedDataInteger32, int.Parse(wert.Substring(1), CultureInfo.InvariantCulture)));
                    else
                        xd.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, wert));
                }
                // The XData is assigned as one buffer, replacing any the entity had.
                kvp.Key.XData = xd;
            }
        }
    }
}
