// Beispiel zu 012_PRJMoREUebersetzungDeveloper: legt in einem Arbeitsordner eine kleine deutsche Konfigurations-mdb
// (cvUDV.mdb mit den Tabellen, die UebersetzeDeveloper bearbeitet, und T_Dolmetscher) an und übersetzt sie mit
// Haupt.UebersetzeAlleTabellen() in die Arbeitskopie cvUDV_Englisch1.mdb. Die Meldungsfenster des Werkzeugs werden
// nach kurzer Zeit geschlossen und ihr Text auf der Konsole ausgegeben.
// Aufruf: PRJMoREUebersetzungDeveloper.Beispiel.exe [Arbeitsordner]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SYVELIO;

namespace PRJ_MoRE_Uebersetzung_Developer.Beispiel
{
    internal static class Programm
    {
        [STAThread]
        private static int Main(string[] args)
        {
            // The folder comes from the first argument or defaults to a subfolder of the temp
            // directory. It is made absolute before the current directory changes, so a relative
            // argument still points to the same place.
            string ordner = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "uebersetzung_beispiel"));
            if (Directory.Exists(ordner))
            {
                // The whole folder is deleted recursively. This ensures no earlier cvUDV.mdb or
                // cvUDV_Englisch1.mdb survives, so the read-back below only sees output from this
                // run.
                Directory.Delete(ordner, true);
            }
            Directory.CreateDirectory(ordner);
            string deutsch = Path.Combine(ordner, "cvUDV.mdb");
            // The German source database must exist, with its tables and rows, before the tool is
            // started on it.
            KonfigurationAnlegen(deutsch);

            // Das Werkzeug öffnet die Datenbanken über den Kundennamen im Arbeitsverzeichnis
            Environment.CurrentDirectory = ordner;
            // The lambda sets ok. MeldungenSchliessen runs that lambda on this thread before it
            // returns, so ok holds the tool's result on the next line.
            bool ok = false;
            MeldungenSchliessen(() => ok = new Haupt().UebersetzeAlleTabellen(new FileInfo(deutsch), ordner, "Englisch", "MoRE"));
            Console.WriteLine("UebersetzeAlleTabellen(): " + ok);

            // The read-back expects the translated copy under this fixed name in the working
            // folder.
            string englisch = Path.Combine(ordner, "cvUDV_Englisch1.mdb");
            // The provider string is the prefix of every connection string in this file; the data
            // source is appended to it.
            OleDbDienste.GibJetOleDbProvider(out string provider);
            using (var c = new OleDbConnection(provider + ";Data Source=" + englisch))
            {
                c.Open();
                // Only columns that received rows in KonfigurationAnlegen are read back. This
                // covers six of the seven created tables.
                foreach (string sql in new[]
                {
                    "SELECT Titel FROM T_Tabellen_Struktur",
                    "SELECT Titel, Bezeichner, SQL FROM T_Sachdaten_Tabellen",
                    "SELECT FeldAlias, FeldBeschreibung FROM T_Sachdaten_Felder",
                    "SELECT Beschreibung FROM T_Vwg_Sonderfunktionen",
                    "SELECT Name FROM T_Vwg_Filter",
                    "SELECT Meldung FROM T_Sachdaten_Pruefungen"
                })
                {
                    using (var r = new OleDbCommand(sql, c).ExecuteReader())
                    {
                        while (r.Read())
                        {
                            // The label is the text after " FROM "; the +6 skips that marker.
                            // Example: "SELECT Name FROM T_Vwg_Filter" prints "T_Vwg_Filter: "
                            // followed by the row's values joined with " | ".
                            Console.WriteLine(sql.Substring(sql.IndexOf(" FROM ", StringComparison.Ordinal) + 6) + ": " +
                                              string.Join(" | ", Enumerable.Range(0, r.FieldCount).Select(i => r[i].ToString())));
                        }
                    }
                }
            }
            Console.WriteLine("Übersetzte Kopie: " + englisch);
            // The process exit code is 0 when UebersetzeAlleTabellen returned true, otherwise 1.
            return ok ? 0 : 1;
        }

        /// <summary>Eine deutsche Konfigurations-mdb; die Spalten *_eng tragen die Übersetzung, wo es eine gibt.</summary>
        private static void KonfigurationAnlegen(string datei)
        {
            OleDbDienste.GibJetOleDbProvider(out string provider);
            var katalog = new ADOX.CatalogClass();
            // Engine Type=5 creates an empty Jet 4.0 database file at the given path.
            katalog.Create(provider + ";Data Source=" + datei + ";Jet OLEDB:Engine Type=5");
            ((ADODB.Connection)katalog.ActiveConnection).Close();
            // The catalog's connection is closed and released here, so the file is not held open
            // by ADOX while the OleDb connection below opens it.
            katalog.ActiveConnection = null;

            // Each listed column becomes a pair: the German column and a column with the suffix
            // "_eng".
            var tabellen = new Dictionary<string, string[]>
            {
                { "T_Tabellen_Struktur", new[] { "Titel" } },
                { "T_Sachdaten_Tabellen", new[] { "Titel", "Bezeichner", "Bezeichner_MZ", "SQL", "SQL_Alternativ", "SQL_Neu", "SQL_Neu_Alternativ", "SQL_Neu_Nachbereitung", "SQL_Neu_Nachbereitung_Alternativ", "SQLVorLadenDerTabelle" } },
                { "T_Sachdaten_Felder", new[] { "FeldGruppe", "FeldAlias", "FeldBeschreibung", "Valid_Meldung", "Referenz_SQL", "Referenz_SQL_Alternativ", "Auswahl_SQL", "Auswahl_SQL_Alternativ" } },
                { "T_Vwg_Sonderfunktionen", new[] { "Beschreibung", "Pfad" } },
                { "T_Vwg_Filter", new[] { "Name", "SQL", "SQL_Alternativ" } },
                { "T_Sachdaten_Felder_Hierarchie", new[] { "SQL_Auswahl", "SQL_Auswahl_Alternativ", "SQL_Referenz", "SQL_Referenz_Alternativ" } },
                { "T_Sachdaten_Pruefungen", new[] { "Meldung", "SQL", "SQL_Alternativ" } }
            };
            using (var c = new OleDbConnection(provider + ";Data Source=" + datei))
            {
                c.Open();
                // T_Dolmetscher is created with its columns but gets no rows.
                var befehle = new List<string> { "CREATE TABLE T_Dolmetscher (ID COUNTER PRIMARY KEY, Kontext TEXT(255), Deutsch TEXT(255), Englisch TEXT(255))" };
                foreach (var t in tabellen)
                {
                    // Example: T_Vwg_Filter produces "CREATE TABLE T_Vwg_Filter (ID COUNTER
                    // PRIMARY KEY, [Name] MEMO, [Name_eng] MEMO, [SQL] MEMO, [SQL_eng] MEMO,
                    // [SQL_Alternativ] MEMO, [SQL_Alternativ_eng] MEMO)". The brackets keep names
                    // such as Name or SQL usable as column names.
                    befehle.Add("CREATE TABLE " + t.Key + " (ID COUNTER PRIMARY KEY, " +
                                string.Join(", ", t.Value.Select(f => "[" + f + "] MEMO, [" + f + "_eng] MEMO")) + ")");
                }
                // The test rows mix three cases: fields with an _eng value, fields without one
                // (the 'Ohne Übersetzung' row, FeldBeschreibung), and a Pfad whose English value
                // equals the German one.
                befehle.AddRange(new[]
                {
                    "INSERT INTO T_Tabellen_Struktur (Titel, Titel_eng) VALUES ('Kläranlagen', 'Sewage treatment plants')",
                    "INSERT INTO T_Tabellen_Struktur (Titel) VALUES ('Ohne Übersetzung')",
                    "INSERT INTO T_Sachdaten_Tabellen (Titel, Titel_eng, Bezeichner, Bezeichner_eng, SQL, SQL_eng) " +
                    "VALUES ('Einleiter', 'Discharger', 'Einleiter', 'discharger', 'SELECT * FROM einleiter', 'SELECT * FROM discharger')",
                    "INSERT INTO T_Sachdaten_Felder (FeldAlias, FeldAlias_eng, FeldBeschreibung) VALUES ('Name der Anlage', 'Plant name', 'Name laut Genehmigung')",
                    "INSERT INTO T_Vwg_Sonderfunktionen (Beschreibung, Beschreibung_eng, Pfad, Pfad_eng) VALUES ('Eingangsdaten importieren', 'Import input data', 'MoRE > Import', 'MoRE > Import')",
                    "INSERT INTO T_Vwg_Filter (Name, Name_eng, SQL) VALUES ('Alle Stoffe', 'All substances', 'SELECT * FROM stoffe')",
                    "INSERT INTO T_Sachdaten_Felder_Hierarchie (SQL_Auswahl, SQL_Auswahl_eng) VALUES ('SELECT name FROM gebiete', 'SELECT name FROM areas')",
                    "INSERT INTO T_Sachdaten_Pruefungen (Meldung, Meldung_eng) VALUES ('Wert fehlt', 'Value missing')"
                });
                // The commands run in list order, so every CREATE TABLE executes before the
                // INSERTs that need its table.
                foreach (string sql in befehle)
                {
                    new OleDbCommand(sql, c).ExecuteNonQuery();
                }
            }
        }

        /// <summary>Schließt die modalen Meldungsfenster, die die Aktion öffnet, und gibt ihren Text aus.</summary>
        private static void MeldungenSchliessen(Action aktion)
        {
            // This snapshot of already open forms keeps them from being closed. Only windows that
            // appear while the action runs are handled.
            var vorher = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            // A Windows Forms timer ticks through the message loop of this thread. It still fires
            // while a modal dialog opened inside aktion runs its own loop, checking every 500 ms.
            using (var timer = new Timer { Interval = 500 })
            {
                timer.Tick += (s, e) =>
                {
                    // OpenForms is copied first because closing a form changes that collection
                    // during the loop.
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    {
                        // Non-modal windows, such as a progress window, are left open; only modal
                        // dialogs are printed and closed.
                        if (vorher.Contains(f) || !f.Modal)
                        {
                            continue;
                        }
                        // Monos MessageBox zeichnet ihren Text selbst (Feld msgbox_text), andere Fenster zeigen ihn im Titel
                        var text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(f) as string ?? f.Text;
                        // Line breaks are collapsed into single spaces and empty pieces are
                        // dropped. Example: "Fertig\r\n\r\nOK" prints "Meldung: Fertig OK".
                        Console.WriteLine("Meldung: " + string.Join(" ", text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)));
                        // Closing the modal form ends its ShowDialog call, so the code inside
                        // aktion continues past the dialog.
                        f.Close();
                    }
                };
                timer.Start();
                aktion();
                // The timer stops once the action returns. If aktion throws, the using block still
                // disposes the timer.
                timer.Stop();
            }
        }
    }
}
