// Bedient die Fenster, die der geprüfte Code modal öffnet: Dateiauswahl (Pfad eintragen), Gebäudeauswahl (Gebäude
// anhaken, OK), Meldungen (Text merken, Ja/OK).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Tests.Berichte
{
    public static class Dialoge
    {
        private const BindingFlags Privat = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>
        /// Runs `aktion` on the calling thread while a WinForms timer polls every 200 ms for new
        /// forms. A modal dialog opened by the action runs its own message loop, so the ticks keep
        /// firing inside it and each new form can be filled in and confirmed. The method returns
        /// the recorded texts in the order the forms were handled. `dateiPfad` is only written into
        /// file dialogs and may be null. `gebaeude` holds SAP numbers to tick in the building tree.
        /// </summary>
        public static List<string> Bedienen(Action aktion, string dateiPfad, params string[] gebaeude)
        {
            var texte = new List<string>();
            // Snapshot of the forms that are already open, such as the main window. These are
            // never touched, so only windows opened by the action get closed or clicked.
            var vorher = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            // Forms handled once stay here so a later tick does not fill in or click them again
            // while they are still closing.
            var erledigt = new HashSet<Form>();
            // Measures from the start of the call. Only forms already handled are closed by the
            // one-minute rule below.
            var uhr = System.Diagnostics.Stopwatch.StartNew();
            // A `System.Windows.Forms.Timer` ticks on the UI thread, so the handler may touch
            // controls directly. The `using` disposes it once the action has returned.
            using (var timer = new Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    // `ToList` copies the collection, because closing a form changes
                    // `Application.OpenForms` while it is being enumerated.
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    {
                        // Forms that are not visible yet are skipped now and checked again at the
                        // next tick.
                        if (vorher.Contains(f) || !f.Visible)
                            continue;
                        if (erledigt.Contains(f))
                        {
                            // ein Fenster, das nach einer Minute noch offen ist, hält den Test nicht auf
                            if (uhr.Elapsed.TotalSeconds > 60 && f.Modal)
                            {
                                // The title goes into the result so the test's failure message
                                // shows which window was left open.
                                texte.Add("offen geblieben: " + f.Text);
                                f.Close();
                            }
                            continue;
                        }
                        // The dialogs are recognised by the name of their runtime type and reached
                        // through reflection, because their fields are not public.
                        string typ = f.GetType().Name;
                        if (typ == "DialogForm")
                        {
                            // Monos Dateiauswahl: Dateiname eintragen und Öffnen/Speichern drücken
                            var dialog = (FileDialog)f.GetType().GetField("owner", Privat).GetValue(f);
                            ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", Privat).GetValue(dialog)).Text = dateiPfad;
                            // The form is marked as handled before the click. `PerformClick` can
                            // open the next modal dialog, whose nested loop fires ticks that would
                            // otherwise handle this form a second time.
                            erledigt.Add(f);
                            ((Button)typeof(FileDialog).GetField("openSaveButton", Privat).GetValue(dialog)).PerformClick();
                        }
                        else if (typ.StartsWith("FormPrjR"))
                        {
                            // Walks the top-level nodes and their direct children only, and ticks
                            // each child whose text contains "(SAP:<number>)". With gebaeude =
                            // {"G1"}, "(SAP:G1)" is ticked, while "(SAP:G10)" and "(SAP:G2)" are
                            // not, because the closing parenthesis must follow directly. With no
                            // numbers given, nothing is ticked and OK is still pressed.
                            var baum = (TreeView)f.GetType().GetField("Baum", Privat).GetValue(f);
                            foreach (TreeNode liegenschaft in baum.Nodes)
                                foreach (TreeNode knoten in liegenschaft.Nodes)
                                    if (gebaeude.Any(g => knoten.Text.Contains("(SAP:" + g + ")")))
                                        knoten.Checked = true;
                            erledigt.Add(f);
                            ((Button)f.GetType().GetField("bnOK", Privat).GetValue(f)).PerformClick();
                        }
                        else if (typ == "MessageBoxForm")
                        {
                            // The message text is not read from a control. It is the join of all
                            // non-empty private instance string fields of the form, separated by
                            // spaces.
                            string meldung = string.Join(" ", f.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                                .Where(x => x.FieldType == typeof(string)).Select(x => x.GetValue(f) as string).Where(x => !string.IsNullOrEmpty(x)));
                            // Stored before the click, so the text is kept even if the click
                            // starts further dialogs.
                            texte.Add(meldung);
                            erledigt.Add(f);
                            // Monos Meldungsfenster: Knöpfe "Yes"/"Ja" bzw. "OK" (Text, nicht DialogResult)
                            var knopf = Alle(f).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "Yes" || b.Text.Replace("&", "") == "Ja")
                                        ?? Alle(f).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "OK");
                            // If the form has neither a Yes/Ja nor an OK button, it is closed
                            // instead of left waiting.
                            if (knopf != null)
                                knopf.PerformClick();
                            else
                                f.Close();
                        }
                        else if (f.Modal)
                        {
                            // Any other modal window is recorded as its title plus the texts of
                            // all nested controls, then closed. Unknown non-modal windows stay
                            // open.
                            texte.Add(f.Text + ": " + string.Join(" ", Alle(f).Select(c => c.Text)));
                            erledigt.Add(f);
                            f.Close();
                        }
                    }
                };
                // Started before the action so it already ticks when the first modal dialog
                // appears. After `Stop`, dialogs still open are no longer handled.
                timer.Start();
                aktion();
                timer.Stop();
            }
            return texte;
        }

        /// <summary>
        /// Depth-first pre-order walk over all nested controls, yielded lazily. Each parent comes
        /// before its children.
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
    }
}
