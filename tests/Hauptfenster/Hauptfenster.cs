using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using static Tests.Fenster;

namespace Tests.Hauptfenster
{
    /// <summary>
    /// Gemeinsame Grundlage der Hauptfenster-Tests (wie tests/Start): Parameter-Datenbank aus syneVo.sql mit der
    /// Tabelle "Orte" in einer SQLite-Datei, das Hauptfenster darauf; ein Timer liest Meldungsfenster mit und bedient
    /// die Dialoge, die der Test erwartet.
    /// </summary>
    public abstract class Hauptfenster : IDisposable
    {
        protected readonly string Ordner = Path.Combine(Path.GetTempPath(), "syneVoHF_" + Guid.NewGuid().ToString("N"));
        protected readonly List<string> Meldungen = new List<string>();
        /// <summary>Antwort auf ein Meldungsfenster mit Ja/Nein (Standard: schließen, also "Nein")</summary>
        protected Func<string, DialogResult> Antwort = text => DialogResult.None;
        protected string SqliteDatei;
        protected string ParameterDatei;
        protected syneVo.FormHaupt Form;
        // eigener Kundenname je Test: die Einstellungsdatenbank liegt im Profil unter ~/.config/SYVELIO Systemhaus/<Kunde>
        private readonly string _kunde = "syneVoTest_" + Guid.NewGuid().ToString("N");

        // Mono ruft einen Timer nicht erneut, solange sein Tick läuft: Meldungen und jeder erwartete Dialog haben
        // daher je einen eigenen, damit ein Dialog, der eine Meldung oder einen weiteren Dialog öffnet, nicht hängt
        private readonly List<Timer> _timer = new List<Timer>();
        private Exception _fehler;

        protected Hauptfenster()
        {
            Directory.CreateDirectory(Path.Combine(Ordner, "Parameter"));
            Wiederholt(() =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    var text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    if (text == null) continue;
                    string meldung = (string)text.GetValue(f);
                    Meldungen.Add(meldung);
                    DialogResult antwort = Antwort(meldung);
                    if (antwort != DialogResult.None) f.DialogResult = antwort;
                    f.Close();
                }
                return false;
            });
        }

        /// <summary>Prüfung alle 100 ms, bis sie true liefert</summary>
        private void Wiederholt(Func<bool> pruefung)
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                if (!timer.Enabled) return;
                timer.Stop();
                if (!pruefung()) timer.Start();
            };
            _timer.Add(timer);
            timer.Start();
        }

        public virtual void Dispose()
        {
            _timer.ForEach(t => t.Dispose());
            Form?.Dispose();
            SQLiteConnection.ClearAllPools();
            Npgsql.NpgsqlConnection.ClearAllPools();
            try { Directory.Delete(Ordner, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
            try { Directory.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SYVELIO Systemhaus", _kunde), true); }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
        }

        /// <summary>Sobald ein modales Fenster des Typs T offen ist, führt der Timer die Aktion einmal darauf aus.</summary>
        protected void Bei<T>(Action<T> aktion) where T : Form
        {
            Bei(f => f is T, f => aktion((T)f));
        }

        /// <summary>Sobald ein Fenster mit dem Namen offen ist (Fenster, die der Code ohne eigene Klasse baut)</summary>
        protected void BeiFenster(string name, Action<Form> aktion)
        {
            Bei(f => f.Name == name, aktion);
        }

        protected void Bei(Func<Form, bool> passt, Action<Form> aktion)
        {
            Wiederholt(() =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Modal && passt(f));
                if (dialog == null) return false;
                try
                {
                    aktion(dialog);
                }
                catch (Exception ex)
                {
                    // im Test weiterwerfen (Klick/Taste), den Dialog schließen, damit der Test nicht stehen bleibt
                    _fehler = ex;
                    dialog.DialogResult = DialogResult.Cancel;
                    dialog.Close();
                }
                return true;
            });
        }

        /// <summary>Schaltfläche eines Fensters nach ihrer Beschriftung anklicken</summary>
        protected static void Schaltflaeche(Form fenster, string text)
        {
            Steuerelemente(fenster).OfType<Button>().Single(b => b.Text == text).PerformClick();
        }

        protected bool OrdnerGewaehlt;

        /// <summary>Sobald ein Ordnerauswahl-Dialog offen ist, den Ordner wählen und mit OK schließen (Monos Dialogfenster kennt seinen Dialog)</summary>
        protected void Ordnerwahl(string pfad)
        {
            Wiederholt(() =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!(f.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(f) is FolderBrowserDialog dialog)) continue;
                    dialog.SelectedPath = pfad;
                    f.DialogResult = DialogResult.OK;
                    OrdnerGewaehlt = true;
                    return true;
                }
                return false;
            });
        }

        internal static string SchemaSkript(string skript = "syneVo.sql")
        {
            for (var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
            {
                string pfad = Path.Combine(d.FullName, "007_syneVo", "Datenbank", skript);
                if (File.Exists(pfad)) return File.ReadAllText(pfad);
            }
            throw new FileNotFoundException("007_syneVo/Datenbank/" + skript);
        }

        /// <summary>Sobald eine Dateiauswahl offen ist, den Pfad eintragen und Öffnen drücken (Monos Dialogfenster kennt seinen Dialog)</summary>
        protected void Dateiwahl(string pfad)
        {
            Bei(f => f.GetType().Name == "DialogForm", f =>
            {
                const BindingFlags privat = BindingFlags.Instance | BindingFlags.NonPublic;
                var dialog = (FileDialog)f.GetType().GetField("owner", privat).GetValue(f);
                ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", privat).GetValue(dialog)).Text = pfad;
                ((Button)typeof(FileDialog).GetField("openSaveButton", privat).GetValue(dialog)).PerformClick();
            });
        }

        protected static string Feld(string tabelle, string feld, string typ, int index, string alias)
        {
            return string.Format("INSERT INTO T_Sachdaten_Felder (TabellenId, FeldName, FeldTyp, FeldGruppe, FeldIndex, FeldAlias, fixiert, editierbar, sichtbar, NichtLeer, gruppierbar, AutoRefresh, UnsichtbarBasisversion, UpdateMehrereSQLs, Steuerelement) " +
                                 "VALUES ('{0}', '{1}', '{2}', '01-Allgemein', {3}, '{4}', FALSE, TRUE, TRUE, FALSE, FALSE, FALSE, FALSE, FALSE, 'Eingabefeld_einzeilig');\n", tabelle, feld, typ, index, alias);
        }

        /// <summary>
        /// Parameter-Datenbank mit der Tabelle "Orte" (SQLite: Aachen, Bonn, Celle) plus zusatzSql, dann das Hauptfenster
        /// mit der Aufruftabelle öffnen
        /// </summary>
        protected syneVo.FormHaupt Starten(string zusatzSql = "", string zusatzOrte = "", string aufruf = "Orte")
        {
            SqliteDatei = Path.Combine(Ordner, "orte.db3");
            using (var verbindung = new SQLiteConnection("Data Source=" + SqliteDatei))
            {
                verbindung.Open();
                using (var befehl = verbindung.CreateCommand())
                {
                    befehl.CommandText = "CREATE TABLE orte (id INTEGER PRIMARY KEY, name TEXT, einwohner INTEGER); " +
                                         "INSERT INTO orte VALUES (1, 'Aachen', 250000), (2, 'Bonn', 330000), (3, 'Celle', 70000);" + zusatzOrte;
                    befehl.ExecuteNonQuery();
                }
            }

            ParameterDatei = Path.Combine(Ordner, "Parameter", "syneVo.mdb");
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(ParameterDatei, SchemaSkript() +
                "UPDATE T_Allgemeine_Parameter SET Wert = '" + _kunde + "' WHERE Name = 'Kunde > Name';\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('OrteQuelle', 'SQLite', '" + SqliteDatei + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) VALUES ('Orte', 'Orte', 'Ort', 'OrteQuelle', 'orte', 'SELECT id, name, einwohner FROM orte', 'id', 'name', FALSE, '');\n" +
                Feld("Orte", "id", "Int64", 1, "Nummer") + Feld("Orte", "name", "String", 2, "Name") + Feld("Orte", "einwohner", "Int64", 3, "Einwohner") +
                "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01', 'Stammdaten', '');\n" +
                "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01.01', 'Orte', 'Orte');\n" + zusatzSql);

            Form = syneVo.Program.ErzeugeHauptfenster(ParameterDatei, "Deutsch", null, null, aufruf, "", "", "", "\"" + ParameterDatei + "\"");
            Form.Show();
            Application.DoEvents();
            // Beim ersten Start meldet das Programm die angelegte Referenz-Dokumentenverwaltung
            Meldungen.RemoveAll(m => m.Contains("aktualisiert"));
            return Form;
        }

        protected static T Privat<T>(object objekt, string name)
        {
            for (Type t = objekt.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo feld = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (feld != null) return (T)feld.GetValue(objekt);
            }
            throw new MissingFieldException(objekt.GetType().Name, name);
        }

        /// <summary>Schaltfläche oder Menüeintrag des Hauptfensters anklicken</summary>
        protected void Klick(string name)
        {
            Privat<ToolStripItem>(Form, name).PerformClick();
            Application.DoEvents();
            FehlerImDialog();
        }

        /// <summary>Ein Assert, das in einer Dialog-Aktion fehlschlug, hier weiterwerfen</summary>
        protected void FehlerImDialog()
        {
            if (_fehler == null) return;
            Exception ex = _fehler;
            _fehler = null;
            throw new Exception("im Dialog: " + ex.Message, ex);
        }

        /// <summary>Taste im Hauptfenster (KeyPreview: FormHaupt_KeyDown sieht sie zuerst)</summary>
        protected void Taste(Keys taste)
        {
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Form, new object[] { new KeyEventArgs(taste) });
            Application.DoEvents();
            FehlerImDialog();
        }

        /// <summary>Werte der Spalte mit der Überschrift in den Zeilen des Grids (ohne neue Zeile)</summary>
        protected List<string> Spalte(string ueberschrift)
        {
            DataGridViewColumn spalte = Form.m_DataGrid.Columns.Cast<DataGridViewColumn>().First(c => c.HeaderText == ueberschrift);
            return Form.m_DataGrid.Rows.Cast<DataGridViewRow>().Where(z => !z.IsNewRow).Select(z => Convert.ToString(z.Cells[spalte.Index].Value)).ToList();
        }

        protected DataGridViewCell Zelle(int zeile, string ueberschrift)
        {
            return Form.m_DataGrid.Rows[zeile].Cells[Form.m_DataGrid.Columns.Cast<DataGridViewColumn>().First(c => c.HeaderText == ueberschrift).Index];
        }
    }
}
