// Eigener Arbeitsordner je Test, der für die Dauer des Tests das Arbeitsverzeichnis ist (ExNOr und das
// Übersetzungswerkzeug öffnen cvUDV.mdb über den Kundennamen im Arbeitsverzeichnis), mit deutscher Kultur wie auf
// den Rechnern, für die das Programm geschrieben ist (die Tests laufen nacheinander, Grundlagen.cs). Modale
// Meldungsfenster werden geschlossen und ihre Texte gemerkt.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SYVELIO;
using Xunit;

namespace Tests.Gleisanlagen
{
    public sealed class Arbeitsordner : IDisposable
    {
        private readonly string _vorher = Environment.CurrentDirectory;
        private readonly CultureInfo _kultur = Thread.CurrentThread.CurrentCulture;

        public string Pfad { get; } = Path.Combine(Path.GetTempPath(), "gleis_" + Guid.NewGuid().ToString("N").Substring(0, 12));

        public Arbeitsordner()
        {
            Directory.CreateDirectory(Pfad);
            Environment.CurrentDirectory = Pfad;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = _vorher;
            Thread.CurrentThread.CurrentCulture = _kultur;
            try { Directory.Delete(Pfad, true); } catch { }
        }

        /// <summary>Leere .mdb über ADOX, wie das Programm sie anlegt, und die Befehle darin.</summary>
        public static void MdbAnlegen(string datei, IEnumerable<string> befehle)
        {
            Assert.True(OleDbDienste.GibJetOleDbProvider(out string provider));
            var katalog = new ADOX.CatalogClass();
            katalog.Create(provider + ";Data Source=" + datei + ";Jet OLEDB:Engine Type=5");
            ((ADODB.Connection)katalog.ActiveConnection).Close();
            katalog.ActiveConnection = null;
            using (var c = new OleDbConnection(provider + ";Data Source=" + datei))
            {
                c.Open();
                foreach (string sql in befehle)
                    new OleDbCommand(sql, c).ExecuteNonQuery();
            }
        }

        /// <summary>Die erste Spalte der Zeilen einer Abfrage in einer .mdb, als Text.</summary>
        public static List<string> MdbWerte(string datei, string sql)
        {
            Assert.True(OleDbDienste.GibJetOleDbProvider(out string provider));
            var werte = new List<string>();
            using (var c = new OleDbConnection(provider + ";Data Source=" + datei))
            {
                c.Open();
                using (var r = new OleDbCommand(sql, c).ExecuteReader())
                    while (r.Read())
                        werte.Add(r[0].ToString());
            }
            return werte;
        }

        /// <summary>Führt die Aktion aus und schließt die modalen Fenster, die sie öffnet; liefert deren Texte.</summary>
        public static List<string> MeldungenSchliessend(Action aktion)
        {
            var texte = new List<string>();
            var vorher = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    {
                        if (vorher.Contains(f) || !f.Modal)
                            continue;
                        // Monos MessageBox zeichnet ihren Text selbst (Feld msgbox_text)
                        texte.Add(f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(f) as string ?? f.Text);
                        f.Close();
                    }
                };
                timer.Start();
                aktion();
                timer.Stop();
            }
            return texte;
        }
    }
}
