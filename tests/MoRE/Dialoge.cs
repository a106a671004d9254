// Schließt Meldungsfenster (MessageBox, Formulare), die der geprüfte Code modal öffnet, und merkt sich ihre Texte.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Tests.MoRE
{
    /// <summary>Die MoRE-Tests laufen nacheinander (Arbeitsverzeichnis, Fenster).</summary>
    [Xunit.CollectionDefinition("MoRE", DisableParallelization = true)]
    public class MoReSammlung { }

    public static class Dialoge
    {
        /// <param name="ausfuellen">bekommt jedes modale Fenster vor dem Schließen (z. B. Eingaben setzen, DialogResult = OK)</param>
        public static List<string> Schliessend(Action aktion, Action<Form> ausfuellen = null)
        {
            var texte = new List<string>();
            var vorher = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            using (var timer = new Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    {
                        // nur modale Fenster und Meldungsfenster, keine Fortschrittsanzeigen des geprüften Codes
                        if (vorher.Contains(f) || !(f.Modal || f.GetType().Name == "MessageBoxForm"))
                            continue;
                        // Mono zeichnet den Text eines Meldungsfensters selbst; er steht in einem privaten Feld
                        string meldung = string.Join(" ", f.GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                                                            .Where(x => x.FieldType == typeof(string)).Select(x => x.GetValue(f) as string).Where(x => !string.IsNullOrEmpty(x)));
                        texte.Add(f.Text + ": " + meldung + " " + string.Join(" ", Alle(f).Select(c => c.Text)));
                        ausfuellen?.Invoke(f);
                        f.Close();
                    }
                };
                timer.Start();
                aktion();
                timer.Stop();
            }
            return texte;
        }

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
