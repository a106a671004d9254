/*
 * Drives fibre and copper functions of the main program end to end. Each test creates tables in
 * its own schema through Sql and writes a parameter .mdb that declares this schema as data source
 * "LWL" with one grid table over it. It then opens FormHaupt and runs a Sonderfunktion as the menu
 * would. Dialogs opened by the function run modally inside that call, so a timer started in the
 * constructor records and closes message boxes, clicks Yes for texts listed in _mitJa, and runs
 * queued _dialogSchritte actions on modal FormPrjLWL dialogs. The tests then compare _meldungen
 * and rows read with Zeilen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Oracle.ManagedDataAccess.Client;
using Xunit;

namespace Tests.LWL
{
    /// <summary>
    /// LWL-Funktionen aus PrjLWL mit ihren Dialogen des Hauptprogramms über die Sonderfunktionen "LWL: kürzester Weg",
    /// "LWL: Splitter: Dienst auflegen" und "LWL: Steckplätze verbinden": Hauptfenster auf einer
    /// Parameter-Datenbank aus syneVo.sql, das LWL-Netz in einem Oracle-Benutzer (Oracle-Ersatz über den lokalen
    /// PostgreSQL-Server, PGHOST/PGPORT/PGUSER), den der Test anlegt und am Ende löscht.
    /// </summary>
    public partial class LWLTests : IDisposable
    {
        /// <summary>
        /// Holds the parameter database; unique per test instance and deleted by Dispose.
        /// </summary>
        private readonly string _ordner = Path.Combine(Path.GetTempPath(), "syneVoLWL_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Schema and user name: a fixed prefix plus ten upper-case hex digits of a new Guid, so
        /// each test instance works on tables of its own.
        /// </summary>
        private readonly string _benutzer = "T_LWL_" + Guid.NewGuid().ToString("N").Substring(0, 10).ToUpperInvariant();
        /// <summary>
        /// Message box texts in the order the timer saw them. Hauptfenster clears the list after
        /// startup, and tests clear it between rounds.
        /// </summary>
        private readonly List<string> _meldungen = new List<string>();
        // Fragen, die der Test mit "Ja" beantwortet; jede andere Meldung wird geschlossen
        private readonly List<string> _mitJa = new List<string>();
        /// <summary>
        /// Actions for the next modal FormPrjLWL dialogs, each used once in queue order. A dialog
        /// that stays open after one step receives the next one.
        /// </summary>
        private readonly Queue<Action<Form>> _dialogSchritte = new Queue<Action<Form>>();
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread through the message loop. That loop keeps
        /// running while a modal dialog is shown, so the timer reaches dialogs opened inside
        /// Sonderfunktion, every 100 ms.
        /// </summary>
        private readonly Timer _fensterFaenger = new Timer { Interval = 100 };
        /// <summary>
        /// Set while a dequeued step is pending or running, so the next tick does not start a
        /// second step.
        /// </summary>
        private bool _imSchritt;

        public LWLTests()
        {
            Directory.CreateDirectory(Path.Combine(_ordner, "Parameter"));
            // Meldungen mitlesen und schließen; im geöffneten LWL-Dialog den nächsten Schritt ausführen
            _fensterFaenger.Tick += (s, e) =>
            {
                // Iterates over a copy, because closing a form changes Application.OpenForms.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    // A message box is recognised by a private instance field msgbox_text that
                    // holds its text.
                    var text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    if (text != null)
                    {
                        _meldungen.Add((string)text.GetValue(f));
                        // Yes is clicked only when the text just recorded is listed in _mitJa. The
                        // button text is compared without the & access-key marker, in English or
                        // German; otherwise the box is closed.
                        Button ja = Fenster.Steuerelemente(f).OfType<Button>().FirstOrDefault(k => _mitJa.Contains(_meldungen.Last()) && (k.Text.Replace("&", "") == "Yes" || k.Text.Replace("&", "") == "Ja"));
                        if (ja != null) ja.PerformClick(); else f.Close();
                    }
                    else if (!_imSchritt && f.Modal && f.GetType().Name.StartsWith("FormPrjLWL") && _dialogSchritte.Count > 0)
                    {
                        // nach dem Tick ausführen: eine Meldung, die der Schritt auslöst, schließt dann der nächste Tick
                        _imSchritt = true;
                        Action<Form> schritt = _dialogSchritte.Dequeue();
                        // BeginInvoke runs the step after this tick returns. Meanwhile _imSchritt
                        // blocks further steps, while message boxes raised by the step are still
                        // handled by later ticks.
                        f.BeginInvoke(new Action(() =>
                        {
                            try { schritt(f); }
                            catch (Exception ex)
                            {
                                // ein Fehler im Schritt: festhalten und den Dialog schließen, damit der Test nicht stehen bleibt
                                _meldungen.Add(ex.ToString());
                                // Setting DialogResult closes the modal form, so Sonderfunktion
                                // returns and the exception text stays in _meldungen for the
                                // assertions.
                                f.DialogResult = DialogResult.Cancel;
                            }
                            finally { _imSchritt = false; }
                        }));
                    }
                }
            };
            _fensterFaenger.Start();
        }

        public void Dispose()
        {
            // Disposing the timer stops it, so it no longer touches forms while cleanup runs.
            _fensterFaenger.Dispose();
            try { Directory.Delete(_ordner, true); } catch (IOException) { }
            // Drops the test schema with all its tables, through the same connection settings the
            // tests use.
            Sql("DROP SCHEMA " + _benutzer + " CASCADE");
        }

        private string Verbindungsstring
        {
            // Uses the same data source, user and password that ParameterDatenbankAnlegen writes
            // into T_Daten_Quellen, so the test and the program see the same tables.
            get { return "Data Source=ORCL;User Id=" + _benutzer + ";Password=kennwort"; }
        }

        /// <summary>Führt SQL-Befehle (durch ";\n" getrennt) im Oracle-Benutzer des Tests aus</summary>
        private void Sql(string befehle)
        {
            // Opens a new connection on every call. The statements run one by one without an
            // enclosing transaction, so earlier ones stay done if a later one fails.
            using (var verbindung = new OracleConnection(Verbindungsstring))
            {
                verbindung.Open();
                // Splits on exactly ";\n". The last statement needs no trailing separator, an
                // empty piece after a trailing separator is dropped, and no statement may contain
                // ";\n" itself.
                foreach (string befehl in befehle.Split(new[] { ";\n" }, StringSplitOptions.RemoveEmptyEntries))
                {
                    using (OracleCommand cmd = verbindung.CreateCommand())
                    {
                        cmd.CommandText = befehl;
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        private List<string> Zeilen(string abfrage)
        {
            // One string per row with the columns joined by "|". DBNull prints as empty text, so a
            // slot without a left fibre reads "F1-3|".
            var zeilen = new List<string>();
            using (var verbindung = new OracleConnection(Verbindungsstring))
            {
                verbindung.Open();
                using (OracleCommand cmd = verbindung.CreateCommand())
                {
                    cmd.CommandText = abfrage;
                    using (var leser = cmd.ExecuteReader())
                    {
                        while (leser.Read())
                            zeilen.Add(string.Join("|", Enumerable.Range(0, leser.FieldCount).Select(i => leser[i].ToString())));
                    }
                }
            }
            return zeilen;
        }

        private static string SchemaSkript()
        {
            // Walks from the test's base directory up to the root and takes the first
            // 007_syneVo/Datenbank/syneVo.sql it finds; if none exists, it throws
            // FileNotFoundException.
            for (var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
            {
                string pfad = Path.Combine(d.FullName, "007_syneVo", "Datenbank", "syneVo.sql");
                if (File.Exists(pfad)) return File.ReadAllText(pfad);
            }
            throw new FileNotFoundException("007_syneVo/Datenbank/syneVo.sql");
        }

        private static string Feld(string tabelle, string feld, string typ, int index, string alias)
        {
            // Builds one INSERT into T_Sachdaten_Felder ending in ";\n", so several calls
            // concatenate into one script. The alias becomes the grid column header that Waehle
            // searches. Every field is visible and not editable, in group 01-Allgemein, with a
            // single-line input control.
            return string.Format("INSERT INTO T_Sachdaten_Felder (TabellenId, FeldName, FeldTyp, FeldGruppe, FeldIndex, FeldAlias, fixiert, editierbar, sichtbar, NichtLeer, gruppierbar, AutoRefresh, UnsichtbarBasisversion, UpdateMehrereSQLs, Steuerelement) " +
                                 "VALUES ('{0}', '{1}', '{2}', '01-Allgemein', {3}, '{4}', 0, 0, 1, 0, 0, 0, 0, 0, 'Eingabefeld_einzeilig');\n", tabelle, feld, typ, index, alias);
        }

        /// <summary>
        /// Parameter-Datenbank mit der Datenquelle "LWL" (Oracle-Benutzer des Tests) und einer Tabelle über dem LWL-Netz
        /// </summary>
        private string ParameterDatenbankAnlegen(string tabelle, string sql, string schluessel, string felder, string weitere)
        {
            // Each test calls this once, always with the same path inside its own folder.
            string parameter = Path.Combine(_ordner, "Parameter", "syneVo.mdb");
            // The script is the schema from syneVo.sql plus the rows below. The provider's
            // connection string holds ^ placeholders filled from the data source row. tabelle, sql
            // and schluessel are pasted between single quotes, so they must not contain a quote;
            // the key also serves as the name field.
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(parameter, SchemaSkript() +
                "INSERT INTO T_Daten_Provider (Name, Provider, VerbindungsString, DBMS) VALUES ('Oracle', 'Oracle.ManagedDataAccess.Client', 'Data Source=^Datenquelle;User Id=^Anmeldename;Password=^Kennwort', 'Oracle');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle, Anmeldename, Kennwort) VALUES ('LWL', 'Oracle', 'ORCL', '" + _benutzer + "', 'kennwort');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) VALUES ('" + tabelle + "', '" + tabelle + "', '" + tabelle + "', 'LWL', '" + tabelle + "', '" + sql + "', '" + schluessel + "', '" + schluessel + "', FALSE, '');\n" +
                felder +
                "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01', 'LWL', '');\n" +
                "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01.01', '" + tabelle + "', '" + tabelle + "');\n" +
                weitere);
            return parameter;
        }

        private syneVo.FormHaupt Hauptfenster(string parameter, string tabelle)
        {
            // The main window is created on the parameter file in German with tabelle as the start
            // table; the last argument repeats the path in quotes.
            syneVo.FormHaupt form = syneVo.Program.ErzeugeHauptfenster(parameter, "Deutsch", null, null, tabelle, "", "", "", "\"" + parameter + "\"");
            form.Show();
            // DoEvents lets the window finish loading. The list is cleared afterwards, so messages
            // raised during startup do not count.
            Application.DoEvents();
            _meldungen.Clear();
            return form;
        }

        private static void Taste(syneVo.FormHaupt form, Keys tasten)
        {
            // FormHaupt_KeyDown is private and is invoked through reflection with the form as
            // sender instead of real keyboard input. DoEvents then processes whatever the handler
            // queued.
            typeof(syneVo.FormHaupt).GetMethod("FormHaupt_KeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { form, new KeyEventArgs(tasten) });
            Application.DoEvents();
        }

        /// <summary>wählt die Zeilen des Rasters, deren Wert in der Spalte mit der Überschrift "spalte" in "werte" steht</summary>
        private static void Waehle(syneVo.FormHaupt form, string spalte, params string[] werte)
        {
            // The column is found by header text, that is, by the field alias; First throws if no
            // column carries it.
            int index = form.m_DataGrid.Columns.Cast<DataGridViewColumn>().First(c => c.HeaderText == spalte).Index;
            // The selection is cleared first, so only the listed rows end up selected. The
            // placeholder new row is skipped.
            form.m_DataGrid.ClearSelection();
            foreach (DataGridViewRow zeile in form.m_DataGrid.Rows)
            {
                // Cell values are compared as text, so numeric keys are given as strings such as
                // "1".
                if (!zeile.IsNewRow && werte.Contains(zeile.Cells[index].Value.ToString()))
                    zeile.Selected = true;
            }
            Application.DoEvents();
        }

        /// <summary>startet eine Sonderfunktion wie das Menü des Hauptfensters</summary>
        private static bool Sonderfunktion(syneVo.FormHaupt form, string funktionsId)
        {
            // Runs synchronously. Any dialog it opens is handled by the timer, and the returned
            // bool is the function's result.
            return new syneVo.Sonderfunktionen(form, funktionsId, null, null).Ausfuehren();
        }

        private static T Steuerelement<T>(Form dialog, string name) where T : Control
        {
            // Searches the dialog recursively by name; Single throws unless exactly one control
            // matches.
            return (T)dialog.Controls.Find(name, true).Single();
        }

        private static void Ok(Form dialog)
        {
            Steuerelement<Button>(dialog, "bnOk").PerformClick();
        }

        /// <summary>
        /// Jedes Steuerelement des Dialogs liegt mit seiner Größe in seinem Behälter und überdeckt keines daneben
        /// (Lage und Größe aus den Platzhalter-Ressourcen, ohne sie lägen alle auf 0,0)
        /// </summary>
        private static void LageGeprueft(Form dialog)
        {
            // Checks the dialog and every control Fenster.Steuerelemente returns, each taken as a
            // container. Each child needs a non-empty size inside its parent's client area, and no
            // two siblings may intersect.
            foreach (Control behaelter in new Control[] { dialog }.Concat(Fenster.Steuerelemente(dialog)))
            {
                List<Control> kinder = behaelter.Controls.Cast<Control>().ToList();
                foreach (Control k in kinder)
                    Assert.True(!k.Size.IsEmpty && behaelter.ClientRectangle.Contains(k.Bounds), k.Name + " " + k.Bounds + " nicht in " + behaelter.Name + " " + behaelter.ClientRectangle);
                // Compares every pair in both orders, skipping a control paired with itself.
                foreach (Control a in kinder)
                    foreach (Control b in kinder)
                        Assert.False(a != b && a.Bounds.IntersectsWith(b.Bounds), a.Name + " überdeckt " + b.Name);
            }
        }

        [Fact]
        public void KuerzesterWegMitGenugFreienFasern()
        {
            // Knoten 1..4; direkt 1-4 mit 4 Fasern, über 2 und 3 mit je 12 Fasern
            Sql("CREATE TABLE T_LWL_KNOTEN (ID_GUID VARCHAR2(50), NUMMER NUMBER, NAME VARCHAR2(255));\n" +
                "CREATE TABLE T_LWL_KABEL (ID_GUID VARCHAR2(50), NUMMER NUMBER, ID_KNOTEN_VON VARCHAR2(50), ID_KNOTEN_NACH VARCHAR2(50), LAENGE NUMBER, ANZ_FASERN NUMBER);\n" +
                "CREATE TABLE T_LWL_DIJKSTRA (SORTIERINDEX NUMBER, ID_KNOTEN_VON VARCHAR2(50), ID_KNOTEN_NACH VARCHAR2(50));\n" +
                "INSERT INTO T_LWL_KNOTEN VALUES ('K1', 1, 'POP');\n" +
                "INSERT INTO T_LWL_KNOTEN VALUES ('K2', 2, 'Muffe Nord');\n" +
                "INSERT INTO T_LWL_KNOTEN VALUES ('K3', 3, 'Muffe Süd');\n" +
                "INSERT INTO T_LWL_KNOTEN VALUES ('K4', 4, 'Verteiler');\n" +
                "INSERT INTO T_LWL_KABEL VALUES ('C1', 1, 'K1', 'K4', 300, 4);\n" +
                "INSERT INTO T_LWL_KABEL VALUES ('C2', 2, 'K1', 'K2', 200, 12);\n" +
                "INSERT INTO T_LWL_KABEL VALUES ('C3', 3, 'K3', 'K2', 200, 12);\n" +
                "INSERT INTO T_LWL_KABEL VALUES ('C4', 4, 'K3', 'K4', 200, 12)");
            // Trace: the direct cable C1 is 300 long with 4 fibres, and the route over K2 and K3
            // is 200 + 200 + 200 = 600. The first parameter SQL keeps only cables with at least
            // :Anz_Fasern_Frei fibres, so with 8 the direct cable drops out and the longer route
            // is the only one. Route ends are knot numbers, because that SQL selects NUMMER.
            string parameter = ParameterDatenbankAnlegen("Knoten", "SELECT NUMMER, NAME FROM T_LWL_KNOTEN", "NUMMER",
                Feld("Knoten", "NUMMER", "Int64", 1, "Nummer") + Feld("Knoten", "NAME", "String", 2, "Name"),
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('LWL > kürzester Pfad > 1. SQL: Kabel', " +
                "'SELECT kv.NUMMER AS Id_Knoten_von, kn.NUMMER AS Id_Knoten_nach, k.LAENGE AS Laenge FROM T_LWL_KABEL k " +
                "JOIN T_LWL_KNOTEN kv ON kv.ID_GUID = k.ID_KNOTEN_VON JOIN T_LWL_KNOTEN kn ON kn.ID_GUID = k.ID_KNOTEN_NACH WHERE k.ANZ_FASERN >= :Anz_Fasern_Frei');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('LWL > kürzester Pfad > 2. SQL: Knoten', 'SELECT NUMMER, NAME FROM T_LWL_KNOTEN');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('LWL > kürzester Pfad > 3. SQL: Ergebnisse', 'SELECT SORTIERINDEX, ID_KNOTEN_VON, ID_KNOTEN_NACH FROM T_LWL_DIJKSTRA ORDER BY SORTIERINDEX');\n");

            using (syneVo.FormHaupt form = Hauptfenster(parameter, "Knoten"))
            {
                // Start and end knots are selected by their numbers.
                Waehle(form, "Nummer", "1", "4");

                // 0 freie Fasern weist der Dialog zurück und bleibt offen; mit 8 Fasern geht es weiter
                _dialogSchritte.Enqueue(d => { LageGeprueft(d); Steuerelement<TextBox>(d, "tbFreieFasern").Text = "0"; Ok(d); });
                // This step reaches the same dialog, because the first step has finished and the
                // dialog stayed open after rejecting 0.
                _dialogSchritte.Enqueue(d => { Steuerelement<TextBox>(d, "tbFreieFasern").Text = "8"; Ok(d); });
                Assert.True(Sonderfunktion(form, "LWL: kürzester Weg"));

                // The rejection message must come first; later messages are not checked.
                Assert.Equal("unzulässige Eingabe!", _meldungen.First());
                // der direkte Weg hat nur 4 Fasern: die Strecke führt über 2 und 3
                List<string> strecke = Zeilen("SELECT ID_KNOTEN_VON, ID_KNOTEN_NACH FROM T_LWL_DIJKSTRA ORDER BY SORTIERINDEX");
                // Takes the start of each segment plus the end of the last one; rows 1|2, 2|3, 3|4
                // give 1, 2, 3, 4.
                var knoten = strecke.Select(z => z.Split('|')[0]).Concat(new[] { strecke.Last().Split('|')[1] }).ToList();
                // The route may be stored from either end, so a list starting at 4 is turned
                // around.
                if (knoten[0] == "4") knoten.Reverse();
                Assert.Equal(new[] { "1", "2", "3", "4" }, knoten);

                // Every other form still open is closed before the main window.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList()) f.Close();
                form.Close();
            }
        }

        [Fact]
        public void KuerzestenWegMitFehlerhafterRangierungNichtUebernehmen()
        {
            // Kette K1 - K2 - K3 - K4 - K5, je Kabel eine Faser; in K2 und K4 liegen die Fasern auf zwei festen
            // Patchfeld-Steckplätzen, in K3 kommt die eine Faser auf einem Spleißmodul an, die andere auf einem Patchfeld
            Sql("CREATE TABLE T_LWL_KNOTEN (ID_GUID VARCHAR2(50), NUMMER NUMBER, NAME VARCHAR2(255));\n" +
                "CREATE TABLE T_LWL_KABEL (ID_GUID VARCHAR2(50), NUMMER NUMBER, ID_KNOTEN_VON VARCHAR2(50), ID_KNOTEN_NACH VARCHAR2(50), LAENGE NUMBER, ANZ_FASERN NUMBER);\n" +
                "CREATE TABLE T_LWL_KABEL_FASERN (ID_GUID VARCHAR2(50), ID_KABEL VARCHAR2(50), NUMMER NUMBER);\n" +
                "CREATE TABLE T_LWL_DIJKSTRA (SORTIERINDEX NUMBER, ID_KNOTEN_VON VARCHAR2(50), ID_KNOTEN_NACH VARCHAR2(50));\n" +
                "CREATE TABLE T_LWL_RANGIER_FELDER (ID_GUID VARCHAR2(50), ID_KNOTEN VARCHAR2(50), TYP VARCHAR2(20));\n" +
                "CREATE TABLE T_LWL_RANGIER_STECKPLAETZE (ID_GUID VARCHAR2(50), ID_RANGIER_FELD VARCHAR2(50), NUMMER NUMBER, ID_FASER_LINKS VARCHAR2(50), ID_FASER_RECHTS VARCHAR2(50), FASER_VERBUNDEN VARCHAR2(1));\n" +
                "CREATE TABLE T_LWL_RANGIER_STECKPLATZ_VERB (ID_GUID VARCHAR2(50), ID_RANGIER_STECKPLATZ_VON VARCHAR2(50), ID_RANGIER_STECKPLATZ_NACH VARCHAR2(50));\n" +
                string.Join(";\n", Enumerable.Range(1, 5).Select(n => "INSERT INTO T_LWL_KNOTEN VALUES ('K" + n + "', " + n + ", 'Knoten " + n + "')")) + ";\n" +
                string.Join(";\n", Enumerable.Range(1, 4).Select(n => "INSERT INTO T_LWL_KABEL VALUES ('C" + n + "', " + n + ", 'K" + n + "', 'K" + (n + 1) + "', 100, 12);\n" +
                                                                     "INSERT INTO T_LWL_KABEL_FASERN VALUES ('C" + n + "-1', 'C" + n + "', 1)")) + ";\n" +
                "INSERT INTO T_LWL_RANGIER_FELDER VALUES ('R2', 'K2', '1');\n" +
                "INSERT INTO T_LWL_RANGIER_FELDER VALUES ('R3S', 'K3', '2');\n" +
                "INSERT INTO T_LWL_RANGIER_FELDER VALUES ('R3P', 'K3', '1');\n" +
                "INSERT INTO T_LWL_RANGIER_FELDER VALUES ('R4', 'K4', '1');\n" +
                "INSERT INTO T_LWL_RANGIER_STECKPLAETZE VALUES ('R2-1', 'R2', 1, 'C1-1', NULL, NULL);\n" +
                "INSERT INTO T_LWL_RANGIER_STECKPLAETZE VALUES ('R2-2', 'R2', 2, 'C2-1', NULL, NULL);\n" +
                "INSERT INTO T_LWL_RANGIER_STECKPLAETZE VALUES ('R3S-1', 'R3S', 1, 'C2-1', NULL, NULL);\n" +
                "INSERT INTO T_LWL_RANGIER_STECKPLAETZE VALUES ('R3P-1', 'R3P', 1, 'C3-1', NULL, NULL);\n" +
                "INSERT INTO T_LWL_RANGIER_STECKPLAETZE VALUES ('R4-1', 'R4', 1, 'C3-1', NULL, NULL);\n" +
                "INSERT INTO T_LWL_RANGIER_STECKPLAETZE VALUES ('R4-2', 'R4', 2, 'C4-1', NULL, NULL)");
            // Trace: there is one fibre row per cable, while ANZ_FASERN 12 passes the filter for
            // one free fibre. In K3, C2-1 arrives on field R3S of type '2' and C3-1 on patch field
            // R3P. The fourth SQL maps each route segment to its cable in either direction and
            // takes fibres up to :AnzahlFasern, ordered by fibre number, then sequence.
            string parameter = ParameterDatenbankAnlegen("Knoten", "SELECT NUMMER, NAME FROM T_LWL_KNOTEN", "NUMMER",
                Feld("Knoten", "NUMMER", "Int64", 1, "Nummer") + Feld("Knoten", "NAME", "String", 2, "Name"),
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('LWL > kürzester Pfad > 1. SQL: Kabel', " +
                "'SELECT kv.NUMMER AS Id_Knoten_von, kn.NUMMER AS Id_Knoten_nach, k.LAENGE AS Laenge FROM T_LWL_KABEL k " +
                "JOIN T_LWL_KNOTEN kv ON kv.ID_GUID = k.ID_KNOTEN_VON JOIN T_LWL_KNOTEN kn ON kn.ID_GUID = k.ID_KNOTEN_NACH WHERE k.ANZ_FASERN >= :Anz_Fasern_Frei');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('LWL > kürzester Pfad > 2. SQL: Knoten', 'SELECT NUMMER, NAME FROM T_LWL_KNOTEN');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('LWL > kürzester Pfad > 3. SQL: Ergebnisse', 'SELECT SORTIERINDEX, ID_KNOTEN_VON, ID_KNOTEN_NACH FROM T_LWL_DIJKSTRA ORDER BY SORTIERINDEX');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('LWL > kürzester Pfad > 4. SQL: Ergebnis schreiben', " +
                "'SELECT d.SORTIERINDEX AS LFD_NR, kv.ID_GUID AS ID_KNOTEN_VON, kn.ID_GUID AS ID_KNOTEN_NACH, k.ID_GUID AS ID_KABEL, f.NUMMER AS DIENST_FASER_NUMMER, " +
                "f.NUMMER AS KABEL_FASER_NUMMER, f.ID_GUID AS ID_KABEL_FASER FROM T_LWL_DIJKSTRA d JOIN T_LWL_KNOTEN kv ON kv.NUMMER = d.ID_KNOTEN_VON " +
                "JOIN T_LWL_KNOTEN kn ON kn.NUMMER = d.ID_KNOTEN_NACH JOIN T_LWL_KABEL k ON (k.ID_KNOTEN_VON = kv.ID_GUID AND k.ID_KNOTEN_NACH = kn.ID_GUID) " +
                "OR (k.ID_KNOTEN_VON = kn.ID_GUID AND k.ID_KNOTEN_NACH = kv.ID_GUID) JOIN T_LWL_KABEL_FASERN f ON f.ID_KABEL = k.ID_GUID AND f.NUMMER <= :AnzahlFasern " +
                "ORDER BY 5, 1');\n");
            // The question whether to adopt the result is answered with Yes, so the function tries
            // to write the connections; every other message is closed.
            _mitJa.Add("Möchten Sie das Ergebnis direkt übernehmen?");

            using (syneVo.FormHaupt form = Hauptfenster(parameter, "Knoten"))
            {
                // K3 kann nicht rangiert werden: auch die Verbindungen in K2 oder K4 werden nicht geschrieben
                Waehle(form, "Nummer", "1", "5");
                // Asks for one free fibre.
                _dialogSchritte.Enqueue(d => { Steuerelement<TextBox>(d, "tbFreieFasern").Text = "1"; Ok(d); });
                Assert.True(Sonderfunktion(form, "LWL: kürzester Weg"));
                // The question comes first and the failure message second.
                Assert.Equal(new[] { "Möchten Sie das Ergebnis direkt übernehmen?", "Optimaler Pfad konnte nicht übernommen werden!" }, _meldungen);
                // No row at all is written, not even the connections that would have been possible
                // in K2 or K4.
                Assert.Empty(Zeilen("SELECT * FROM T_LWL_RANGIER_STECKPLATZ_VERB"));
                _meldungen.Clear();

                // K3 auf zwei Patchfeldern, aber in K4 liegt die Faser von Kabel 4 auf keinem Steckplatz: nicht übernommen
                Sql("UPDATE T_LWL_RANGIER_FELDER SET TYP = '1' WHERE ID_GUID = 'R3S';\n" +
                    "DELETE FROM T_LWL_RANGIER_STECKPLAETZE WHERE ID_GUID = 'R4-2'");
                // Before the second run R3S became a patch field and R4-2 was deleted, so K3 can
                // be routed now but C4's fibre has no slot in K4. The selection is set again for
                // this run.
                Waehle(form, "Nummer", "1", "5");
                _dialogSchritte.Enqueue(d => { Steuerelement<TextBox>(d, "tbFreieFasern").Text = "1"; Ok(d); });
                Assert.True(Sonderfunktion(form, "LWL: kürzester Weg"));
                Assert.Equal(new[] { "Möchten Sie das Ergebnis direkt übernehmen?", "Optimaler Pfad konnte nicht übernommen werden!" }, _meldungen);
                Assert.Empty(Zeilen("SELECT * FROM T_LWL_RANGIER_STECKPLATZ_VERB"));

                // Closes every form still open besides the main window.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList()) f.Close();
                form.Close();
            }
        }

        /// <summary>Knoten K1 mit zwei Rangierfeldern zu je vier Steckplätzen; Raster über allen Steckplätzen</summary>
        private string SteckplaetzeAnlegen(string feld1, string typ1, string feld2, string typ2)
        {
            // T_LWL_AUSWAHLFELDER maps the type keys to the names shown in dialogs: '1' to
            // Patchfeld and '4' to Spleißmodul. The eight slots F1-1 to F2-4 get only field, id
            // and number; fibres and splitter stay NULL, and ART defaults to 0.
            Sql("CREATE TABLE T_LWL_RANGIER_FELDER (ID_KNOTEN VARCHAR2(50), ID_GUID VARCHAR2(50), NAME VARCHAR2(255), TYP VARCHAR2(20));\n" +
                "CREATE TABLE T_LWL_RANGIER_STECKPLAETZE (ID_RANGIER_FELD VARCHAR2(50), ID_GUID VARCHAR2(50), NUMMER NUMBER, NAME VARCHAR2(255), " +
                "ID_FASER_LINKS VARCHAR2(50), ID_FASER_RECHTS VARCHAR2(50), ID_SPLITTER VARCHAR2(50), ART NUMBER(1,0) DEFAULT 0);\n" +
                "CREATE TABLE T_LWL_RANGIER_STECKPLATZ_VERB (ID_GUID VARCHAR2(50), ID_RANGIER_STECKPLATZ_VON VARCHAR2(50), ID_RANGIER_STECKPLATZ_NACH VARCHAR2(50));\n" +
                "CREATE TABLE T_LWL_AUSWAHLFELDER (THEMA VARCHAR2(255), SCHLUESSEL VARCHAR2(255), WERT VARCHAR2(255));\n" +
                "INSERT INTO T_LWL_AUSWAHLFELDER VALUES ('Rangierfeld > Typ', '1', 'Patchfeld');\n" +
                "INSERT INTO T_LWL_AUSWAHLFELDER VALUES ('Rangierfeld > Typ', '4', 'Spleißmodul');\n" +
                "INSERT INTO T_LWL_RANGIER_FELDER VALUES ('K1', 'F1', '" + feld1 + "', '" + typ1 + "');\n" +
                "INSERT INTO T_LWL_RANGIER_FELDER VALUES ('K1', 'F2', '" + feld2 + "', '" + typ2 + "');\n" +
                string.Join(";\n", new[] { "F1", "F2" }.SelectMany(f => Enumerable.Range(1, 4).Select(n =>
                    "INSERT INTO T_LWL_RANGIER_STECKPLAETZE (ID_RANGIER_FELD, ID_GUID, NUMMER) VALUES ('" + f + "', '" + f + "-" + n + "', " + n + ")"))));
            // The grid table "Steckplaetze" is sorted by ID_GUID; the method returns the parameter
            // path.
            return ParameterDatenbankAnlegen("Steckplaetze", "SELECT ID_GUID, ID_RANGIER_FELD, NUMMER FROM T_LWL_RANGIER_STECKPLAETZE ORDER BY ID_GUID", "ID_GUID",
                Feld("Steckplaetze", "ID_GUID", "String", 1, "ID_GUID") + Feld("Steckplaetze", "ID_RANGIER_FELD", "String", 2, "ID_RANGIER_FELD") +
                Feld("Steckplaetze", "NUMMER", "Int64", 3, "Steckplatz: Nummer"), "");
        }

        [Fact]
        public void SplitterausgaengeAufSteckplaetzeLegen()
        {
            // Splitter S1 (1x4) ist in Rangierfeld F1 eingebaut; Ausgang 1 trägt schon einen Dienst
            string parameter = SteckplaetzeAnlegen("Spleißmodul 1", "4", "Patchfeld", "1");
            // Output A1 carries service D1 and A2 to A4 are free. All four F1 slots hold splitter
            // SP1, which lies in knot K1.
            Sql("CREATE TABLE T_LWL_SPLITTER (ID_GUID VARCHAR2(50), ID_KNOTEN VARCHAR2(50), NAME VARCHAR2(255), ANZ_AUSGAENGE NUMBER);\n" +
                "CREATE TABLE T_LWL_SPLITTER_AUSGAENGE (ID_GUID VARCHAR2(50), ID_SPLITTER VARCHAR2(50), NUMMER NUMBER, ID_UNTERDIENST VARCHAR2(50));\n" +
                "CREATE TABLE T_LWL_DIENSTE (ID_GUID VARCHAR2(50), NAME VARCHAR2(255));\n" +
                "INSERT INTO T_LWL_DIENSTE VALUES ('D1', 'Kunde Ost');\n" +
                "INSERT INTO T_LWL_SPLITTER VALUES ('SP1', 'K1', 'S1', 4);\n" +
                "INSERT INTO T_LWL_SPLITTER_AUSGAENGE VALUES ('A1', 'SP1', 1, 'D1');\n" +
                "INSERT INTO T_LWL_SPLITTER_AUSGAENGE VALUES ('A2', 'SP1', 2, NULL);\n" +
                "INSERT INTO T_LWL_SPLITTER_AUSGAENGE VALUES ('A3', 'SP1', 3, NULL);\n" +
                "INSERT INTO T_LWL_SPLITTER_AUSGAENGE VALUES ('A4', 'SP1', 4, NULL);\n" +
                "UPDATE T_LWL_RANGIER_STECKPLAETZE SET ID_SPLITTER = 'SP1' WHERE ID_RANGIER_FELD = 'F1'");

            using (syneVo.FormHaupt form = Hauptfenster(parameter, "Steckplaetze"))
            {
                Taste(form, Keys.Control | Keys.M);
                Waehle(form, "ID_GUID", "F1-1", "F1-2");

                // Splitter S1 ist vorgewählt; ab Ausgang 2 auflegen
                var auswahl = new List<string>();
                // Records the splitter and output lists, then picks index 1, which is output 2.
                _dialogSchritte.Enqueue(d =>
                {
                    LageGeprueft(d);
                    auswahl.AddRange(Steuerelement<ComboBox>(d, "cbSplitter").Items.Cast<string>());
                    auswahl.AddRange(Steuerelement<ComboBox>(d, "cbSplitterAusgang").Items.Cast<string>());
                    Steuerelement<ComboBox>(d, "cbSplitterAusgang").SelectedIndex = 1;
                    Ok(d);
                });
                Assert.True(Sonderfunktion(form, "LWL: Splitter: Dienst auflegen"), string.Join(" | ", _meldungen));

                // Trace: the splitter shows as its name and 1x4 from ANZ_AUSGAENGE 4, and output 1
                // shows its service name in parentheses.
                Assert.Equal(new[] { "S1 - 1x4", "1 - (Kunde Ost)", "2", "3", "4" }, auswahl);
                Assert.Equal(new[] { "2 Ausgänge aufgelegt!" }, _meldungen);
                // Starting at output 2, the two selected slots get F1-1 = A2 and F1-2 = A3. The
                // left fibre column holds the output id, and F1-3 and F1-4 stay empty.
                Assert.Equal(new[] { "F1-1|A2", "F1-2|A3", "F1-3|", "F1-4|" },
                    Zeilen("SELECT ID_GUID, ID_FASER_LINKS FROM T_LWL_RANGIER_STECKPLAETZE WHERE ID_RANGIER_FELD = 'F1' ORDER BY NUMMER"));
                _meldungen.Clear();

                // dieselben Steckplätze noch einmal, ohne "überschreiben": abgelehnt, nichts ändert sich
                Waehle(form, "ID_GUID", "F1-1", "F1-2");
                // OK without changes, so overwrite stays off.
                _dialogSchritte.Enqueue(d => Ok(d));
                Assert.False(Sonderfunktion(form, "LWL: Splitter: Dienst auflegen"));
                Assert.Equal(new[] { "Sie haben 2 Steckplätze gewählt, die bereits einen linken Anschluss besitzen!" }, _meldungen);
                // Only the two rows from the first run carry a left connection.
                Assert.Equal(new[] { "F1-1|A2", "F1-2|A3" },
                    Zeilen("SELECT ID_GUID, ID_FASER_LINKS FROM T_LWL_RANGIER_STECKPLAETZE WHERE ID_FASER_LINKS IS NOT NULL ORDER BY NUMMER"));

                form.Close();
            }
        }

        [Fact]
        public void SteckplaetzeZweierPatchfelderVerbinden()
        {
            // Both fields are patch panels in knot K1.
            string parameter = SteckplaetzeAnlegen("Patchfeld A", "1", "Patchfeld B", "1");

            using (syneVo.FormHaupt form = Hauptfenster(parameter, "Steckplaetze"))
            {
                Waehle(form, "ID_GUID", "F1-1", "F1-2");

                // im Lesemodus lehnt die Funktion ab, ohne den Dialog zu öffnen
                Assert.True(Sonderfunktion(form, "LWL: Steckplätze verbinden"));
                // In read mode the call returns true but only shows this message, and no
                // connection row is written.
                Assert.Equal(new[] { "Funktion nur im Schreibmodus ausführbar!" }, _meldungen);
                Assert.Empty(Zeilen("SELECT * FROM T_LWL_RANGIER_STECKPLATZ_VERB"));
                _meldungen.Clear();

                // Schreibmodus: Patchfeld B (das andere Feld im Knoten) ist vorgewählt, ab seinem Steckplatz 3 verbinden
                Taste(form, Keys.Control | Keys.M);
                // The selection is set again after switching to write mode.
                Waehle(form, "ID_GUID", "F1-1", "F1-2");
                var ziele = new List<string>();
                _dialogSchritte.Enqueue(d =>
                {
                    LageGeprueft(d);
                    // The target list holds only the other field F2, shown as its name plus the
                    // type name from T_LWL_AUSWAHLFELDER.
                    ziele.AddRange(Steuerelement<ComboBox>(d, "cbRangierheitZiel").Items.Cast<string>());
                    // Index 2 is slot 3 of F2, the first target slot.
                    Steuerelement<ComboBox>(d, "cbSteckplatz").SelectedIndex = 2;
                    Ok(d);
                });
                Assert.True(Sonderfunktion(form, "LWL: Steckplätze verbinden"));

                Assert.Equal(new[] { "Patchfeld B (Patchfeld)" }, ziele);
                Assert.Equal(new[] { "2 Verbindungen hergestellt!" }, _meldungen);
                // Trace: F1-1 joins F2-3 and F1-2 joins F2-4. Each connection is stored in both
                // directions, giving four rows for the two connections counted.
                Assert.Equal(new[] { "F1-1|F2-3", "F1-2|F2-4", "F2-3|F1-1", "F2-4|F1-2" },
                    Zeilen("SELECT ID_RANGIER_STECKPLATZ_VON, ID_RANGIER_STECKPLATZ_NACH FROM T_LWL_RANGIER_STECKPLATZ_VERB ORDER BY 1"));

                form.Close();
            }
        }

        [Fact]
        public void KupferSteckplatzVerbindungLoesen()
        {
            // Klemmleisten F1 und F2 mit je vier Klemmen, nur Kupfer-Tabellen
            Sql("CREATE TABLE T_CU_RANGIER_STECKPLAETZE (ID_RANGIER_FELD VARCHAR2(50), ID_GUID VARCHAR2(50), NUMMER NUMBER);\n" +
                "CREATE TABLE T_CU_RANGIER_STECKPLATZ_VERB (ID_GUID VARCHAR2(50), ID_RANGIER_STECKPLATZ_VON VARCHAR2(50), ID_RANGIER_STECKPLATZ_NACH VARCHAR2(50));\n" +
                string.Join(";\n", new[] { "F1", "F2" }.SelectMany(f => Enumerable.Range(1, 4).Select(n =>
                    "INSERT INTO T_CU_RANGIER_STECKPLAETZE VALUES ('" + f + "', '" + f + "-" + n + "', " + n + ")"))) + ";\n" +
                "INSERT INTO T_CU_RANGIER_STECKPLATZ_VERB VALUES ('V1', 'F1-1', 'F2-3');\n" +
                "INSERT INTO T_CU_RANGIER_STECKPLATZ_VERB VALUES ('V2', 'F2-3', 'F1-1');\n" +
                "INSERT INTO T_CU_RANGIER_STECKPLATZ_VERB VALUES ('V3', 'F1-2', 'F2-4');\n" +
                "INSERT INTO T_CU_RANGIER_STECKPLATZ_VERB VALUES ('V4', 'F2-4', 'F1-2')");

            // The copper slots get the same grid setup as in the terminal test, keyed by ID_GUID.
            string parameter = ParameterDatenbankAnlegen("Klemmen", "SELECT ID_GUID, ID_RANGIER_FELD, NUMMER FROM T_CU_RANGIER_STECKPLAETZE ORDER BY ID_GUID", "ID_GUID",
                Feld("Klemmen", "ID_GUID", "String", 1, "ID_GUID") + Feld("Klemmen", "ID_RANGIER_FELD", "String", 2, "ID_RANGIER_FELD") +
                Feld("Klemmen", "NUMMER", "Int64", 3, "Klemme: Nummer"), "");

            using (syneVo.FormHaupt form = Hauptfenster(parameter, "Klemmen"))
            {
                Taste(form, Keys.Control | Keys.M);

                // nichts gewählt: abgelehnt, alle Verbindungen bleiben
                form.m_DataGrid.ClearSelection();
                Assert.False(Sonderfunktion(form, "Kupfer: Steckplatz-Verbindung lösen"));
                Assert.Equal(new[] { "keine Steckplätze ausgewählt!" }, _meldungen);
                // All four direction rows are still there.
                Assert.Equal(4, Zeilen("SELECT * FROM T_CU_RANGIER_STECKPLATZ_VERB").Count);
                _meldungen.Clear();

                // Klemme 3 von Leiste F2: ihre Verbindung wird in beiden Richtungen gelöst, die andere bleibt
                Waehle(form, "ID_GUID", "F2-3");
                // Releasing F2-3 deletes V1 and V2, both directions of its one connection, while
                // V3 and V4 remain.
                Assert.True(Sonderfunktion(form, "Kupfer: Steckplatz-Verbindung lösen"));
                Assert.Equal(new[] { "1 Verbindungen gelöst!" }, _meldungen);
                Assert.Equal(new[] { "F1-2|F2-4", "F2-4|F1-2" },
                    Zeilen("SELECT ID_RANGIER_STECKPLATZ_VON, ID_RANGIER_STECKPLATZ_NACH FROM T_CU_RANGIER_STECKPLATZ_VERB ORDER BY 1"));

                form.Close();
            }
        }

        [Fact]
        public void StreckenVomPopBerechnen()
        {
            // POP K1 (Patchfeld F1) - Kabel - Muffe K2 (Spleißmodul F2) - Kabel - Verteiler K3 (Patchfeld F3);
            // Steckplatz 1 über eine gespleißte Faser, Steckplatz 2 über einen nicht gespleißten Übergang
            Sql("CREATE TABLE T_LWL_KNOTEN (ID_GUID VARCHAR2(50), NUMMER NUMBER, NAME VARCHAR2(255), TYP NUMBER, ID_PROJEKT VARCHAR2(50));\n" +
                "CREATE TABLE T_LWL_RANGIER_FELDER (ID_GUID VARCHAR2(50), ID_KNOTEN VARCHAR2(50), NAME VARCHAR2(255), TYP NUMBER);\n" +
                "CREATE TABLE T_LWL_RANGIER_STECKPLAETZE (ID_GUID VARCHAR2(50), ID_RANGIER_FELD VARCHAR2(50), NUMMER NUMBER, ID_FASER_LINKS VARCHAR2(50), ID_FASER_RECHTS VARCHAR2(50), FASER_VERBUNDEN VARCHAR2(1));\n" +
                "CREATE TABLE T_LWL_KABEL_FASERN (ID_GUID VARCHAR2(50));\n" +
                "CREATE TABLE T_LWL_RANGIER_STECKPLATZ_VERB (ID_RANGIER_STECKPLATZ_VON VARCHAR2(50), ID_RANGIER_STECKPLATZ_NACH VARCHAR2(50));\n" +
                "CREATE TABLE T_LWL_STRECKEN (ID_GUID VARCHAR2(50), ID_STECKPLATZ_VON VARCHAR2(50), ID_STECKPLATZ_NACH VARCHAR2(50), FASER_VERBUNDEN VARCHAR2(1));\n" +
                "CREATE TABLE T_LWL_STRECKEN_FASERN (ID_STRECKE VARCHAR2(50), LFD_NR NUMBER, ID_FASER VARCHAR2(50), ID_STECKPLATZ_VON VARCHAR2(50), ID_STECKPLATZ_NACH VARCHAR2(50));\n" +
                "INSERT INTO T_LWL_STRECKEN VALUES ('ALT', 'X', 'Y', '1');\n" +
                "INSERT INTO T_LWL_KNOTEN VALUES ('K1', 1, 'POP', 1, NULL);\n" +
                "INSERT INTO T_LWL_KNOTEN VALUES ('K2', 2, 'Muffe', 2, NULL);\n" +
                "INSERT INTO T_LWL_KNOTEN VALUES ('K3', 3, 'Verteiler', 3, NULL);\n" +
                "INSERT INTO T_LWL_RANGIER_FELDER VALUES ('F1', 'K1', 'Patchfeld POP', 1);\n" +
                "INSERT INTO T_LWL_RANGIER_FELDER VALUES ('F2', 'K2', 'Spleißmodul', 4);\n" +
                "INSERT INTO T_LWL_RANGIER_FELDER VALUES ('F3', 'K3', 'Patchfeld Verteiler', 1);\n" +
                "INSERT INTO T_LWL_KABEL_FASERN VALUES ('A1');\n" +
                "INSERT INTO T_LWL_KABEL_FASERN VALUES ('A2');\n" +
                "INSERT INTO T_LWL_KABEL_FASERN VALUES ('B1');\n" +
                "INSERT INTO T_LWL_KABEL_FASERN VALUES ('B2');\n" +
                "INSERT INTO T_LWL_RANGIER_STECKPLAETZE VALUES ('F1-1', 'F1', 1, 'A1', NULL, NULL);\n" +
                "INSERT INTO T_LWL_RANGIER_STECKPLAETZE VALUES ('F1-2', 'F1', 2, 'A2', NULL, NULL);\n" +
                "INSERT INTO T_LWL_RANGIER_STECKPLAETZE VALUES ('F2-1', 'F2', 1, 'A1', 'B1', '1');\n" +
                "INSERT INTO T_LWL_RANGIER_STECKPLAETZE VALUES ('F2-2', 'F2', 2, 'A2', 'B2', '0');\n" +
                "INSERT INTO T_LWL_RANGIER_STECKPLAETZE VALUES ('F3-1', 'F3', 1, 'B1', NULL, NULL);\n" +
                "INSERT INTO T_LWL_RANGIER_STECKPLAETZE VALUES ('F3-2', 'F3', 2, 'B2', NULL, NULL)");
            // The network has knot types 1 to 3 and field types 1 and 4. The route row 'ALT'
            // exists beforehand to show that old routes are replaced, and the parameter "Kunde >
            // Kürzel" is added for the function.
            string parameter = ParameterDatenbankAnlegen("Knoten", "SELECT NUMMER, NAME FROM T_LWL_KNOTEN", "NUMMER",
                Feld("Knoten", "NUMMER", "Int64", 1, "Nummer") + Feld("Knoten", "NAME", "String", 2, "Name"),
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('Kunde > Kürzel', 'TEST');\n");

            using (syneVo.FormHaupt form = Hauptfenster(parameter, "Knoten"))
            {
                // No selection is made; the function computes routes over the whole network.
                Assert.True(Sonderfunktion(form, "LWL: Strecken berechnen"), string.Join(" | ", _meldungen));

                // Only the start of the message is checked: 2 routes with 2 fibres each make 4.
                Assert.StartsWith("2 Strecken mit 4 Fasern in ", _meldungen.Single());
                // die alte Strecke ist weg; der nicht gespleißte Übergang macht Strecke 2 "nicht verbunden"
                Assert.Equal(new[] { "F1-1|F3-1|1", "F1-2|F3-2|0" },
                    Zeilen("SELECT ID_STECKPLATZ_VON, ID_STECKPLATZ_NACH, FASER_VERBUNDEN FROM T_LWL_STRECKEN ORDER BY 1"));
                // Trace for the route from F1-1: step 1 is fibre A1 from F1-1 to F2-1, step 2 is
                // fibre B1 from F2-1 to F3-1. The route from F1-2 runs the same way with A2 and B2
                // over the unspliced slot F2-2.
                Assert.Equal(new[] { "F1-1|1|A1|F1-1|F2-1", "F1-1|2|B1|F2-1|F3-1", "F1-2|1|A2|F1-2|F2-2", "F1-2|2|B2|F2-2|F3-2" },
                    Zeilen("SELECT s.ID_STECKPLATZ_VON, f.LFD_NR, f.ID_FASER, f.ID_STECKPLATZ_VON, f.ID_STECKPLATZ_NACH FROM T_LWL_STRECKEN_FASERN f " +
                           "JOIN T_LWL_STRECKEN s ON s.ID_GUID = f.ID_STRECKE ORDER BY 1, 2"));

                form.Close();
            }
        }

        [Fact]
        public void KupferDiensteImArbeitsspeicherVerfolgen()
        {
            // Vermittlung K1 - Kabel C1 (K1→K2) - Kabelverzweiger K2 - Kabel C2 (K3→K2, gegen die Richtung) - K3;
            // Ader A1 ist in K2 auf B1 rangiert; Dienst D2 hängt an D1 (Vererbung); Klemme 2 zeigt auf eine unbekannte Ader
            Sql("CREATE TABLE T_CU_KNOTEN (ID_GUID VARCHAR2(50), NAME VARCHAR2(255));\n" +
                "CREATE TABLE T_CU_RANGIER_FELDER (ID_GUID VARCHAR2(50), ID_KNOTEN VARCHAR2(50));\n" +
                "CREATE TABLE T_CU_RANGIER_STECKPLAETZE (ID_GUID VARCHAR2(50), ID_RANGIER_FELD VARCHAR2(50), NUMMER NUMBER, ID_FASER_LINKS VARCHAR2(50), ID_DIENST_FASER VARCHAR2(50));\n" +
                "CREATE TABLE T_CU_KABEL (ID_GUID VARCHAR2(50), ID_KNOTEN_VON VARCHAR2(50), ID_KNOTEN_NACH VARCHAR2(50));\n" +
                "CREATE TABLE T_CU_KABEL_FASERN (ID_GUID VARCHAR2(50), ID_KABEL VARCHAR2(50));\n" +
                "CREATE TABLE T_CU_ADER_VERBINDUNGEN (VON VARCHAR2(50), NACH VARCHAR2(50));\n" +
                "CREATE TABLE T_CU_DIENSTE_FASERN (ID_GUID VARCHAR2(50), ID_DIENST VARCHAR2(50), NUMMER NUMBER);\n" +
                "CREATE TABLE T_CU_DIENSTE_UNTERGEORDNET (ID_DIENST VARCHAR2(50), ID_DIENST_UNTERGEORDNET VARCHAR2(50));\n" +
                "CREATE TABLE T_CU_DIENSTE_VERFOLGEN (ID_KABEL_FASER VARCHAR2(50), ID_DIENST_FASER VARCHAR2(50), VERLAUF_IN_KABELRICHTUNG INTEGER, SCHRITT NUMBER, IST_ENDE NUMBER);\n" +
                "INSERT INTO T_CU_DIENSTE_VERFOLGEN VALUES ('ALT', 'ALT', 1, 1, 1);\n" +
                "INSERT INTO T_CU_KNOTEN VALUES ('K1', 'Vermittlung');\n" +
                "INSERT INTO T_CU_KNOTEN VALUES ('K2', 'KVz');\n" +
                "INSERT INTO T_CU_KNOTEN VALUES ('K3', 'EVz');\n" +
                "INSERT INTO T_CU_RANGIER_FELDER VALUES ('L1', 'K1');\n" +
                "INSERT INTO T_CU_RANGIER_STECKPLAETZE VALUES ('L1-1', 'L1', 1, 'A1', 'DF1');\n" +
                "INSERT INTO T_CU_RANGIER_STECKPLAETZE VALUES ('L1-2', 'L1', 2, 'X9', 'DF3');\n" +
                "INSERT INTO T_CU_KABEL VALUES ('C1', 'K1', 'K2');\n" +
                "INSERT INTO T_CU_KABEL VALUES ('C2', 'K3', 'K2');\n" +
                "INSERT INTO T_CU_KABEL_FASERN VALUES ('A1', 'C1');\n" +
                "INSERT INTO T_CU_KABEL_FASERN VALUES ('A2', 'C1');\n" +
                "INSERT INTO T_CU_KABEL_FASERN VALUES ('B1', 'C2');\n" +
                "INSERT INTO T_CU_ADER_VERBINDUNGEN VALUES ('A1', 'A1');\n" +
                "INSERT INTO T_CU_ADER_VERBINDUNGEN VALUES ('A1', 'B1');\n" +
                "INSERT INTO T_CU_ADER_VERBINDUNGEN VALUES ('B1', 'A1');\n" +
                "INSERT INTO T_CU_DIENSTE_FASERN VALUES ('DF1', 'D1', 1);\n" +
                "INSERT INTO T_CU_DIENSTE_FASERN VALUES ('DF2', 'D2', 1);\n" +
                "INSERT INTO T_CU_DIENSTE_FASERN VALUES ('DF3', 'D3', 1);\n" +
                "INSERT INTO T_CU_DIENSTE_UNTERGEORDNET VALUES ('D1', 'D2')");
            // The value 'ja' selects tracing in memory. The first SQL lists service fibre, cable
            // wire and slot for every terminal, and the second loads all wire connections at once.
            string parameter = ParameterDatenbankAnlegen("Klemmen", "SELECT ID_GUID, ID_RANGIER_FELD, NUMMER FROM T_CU_RANGIER_STECKPLAETZE ORDER BY ID_GUID", "ID_GUID",
                Feld("Klemmen", "ID_GUID", "String", 1, "ID_GUID") + Feld("Klemmen", "ID_RANGIER_FELD", "String", 2, "ID_RANGIER_FELD") +
                Feld("Klemmen", "NUMMER", "Int64", 3, "Klemme: Nummer"),
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('Kupfer > Dienste verfolgen > im Arbeitsspeicher', 'ja');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('Kupfer > Dienste verfolgen > 1. SQL: Dienste', " +
                "'SELECT ID_DIENST_FASER AS id_dienst_faser, ID_FASER_LINKS AS id_kabel_faser, ID_GUID AS id_steckplatz FROM T_CU_RANGIER_STECKPLAETZE');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('Kupfer > Dienste verfolgen > 2. SQL: Faser verfolgen - im Arbeitsspeicher', " +
                "'SELECT VON, NACH FROM T_CU_ADER_VERBINDUNGEN ORDER BY VON, NACH');\n");

            using (syneVo.FormHaupt form = Hauptfenster(parameter, "Klemmen"))
            {
                Assert.True(Sonderfunktion(form, "Kupfer: Dienste verfolgen"), string.Join(" | ", _meldungen));

                // die Ader zur Klemme 2 gibt es nicht: nicht verfolgt; die Rangierung A1-A1 auf sich selbst zählt nicht
                Assert.Equal(new[] { "2 Fasern mit Diensten versehen!" }, _meldungen);
                // Trace: A1 lies in C1 (K1→K2) and is walked from K1, so its direction is 1. B1
                // lies in C2 (K3→K2) and is walked from K2 against the cable, so 0; as step 2 it
                // is the end. DF2 gets the same path through its parent D1, and the old row is
                // gone.
                Assert.Equal(new[] { "DF1|A1|1|1|0", "DF1|B1|0|2|1", "DF2|A1|1|1|0", "DF2|B1|0|2|1" },
                    Zeilen("SELECT ID_DIENST_FASER, ID_KABEL_FASER, VERLAUF_IN_KABELRICHTUNG, SCHRITT, IST_ENDE FROM T_CU_DIENSTE_VERFOLGEN ORDER BY 1, 4"));

                form.Close();
            }
        }

        [Fact]
        public void LwlDiensteEinesProjektsVerfolgen()
        {
            // Projekt 1: Dienst D1 am Steckplatz S1 in K1 auf Faser A1 (Kabel K1→K2), in K2 auf B1 (Kabel K2→K3) gespleißt;
            // Projekt 2 hat einen alten Verlauf, der beim Verfolgen von Projekt 1 stehen bleibt
            Sql("CREATE TABLE T_LWL_PROJEKTE (ID_GUID NUMBER, NAME VARCHAR2(255));\n" +
                "CREATE TABLE T_LWL_KNOTEN (ID_GUID VARCHAR2(50));\n" +
                "CREATE TABLE T_LWL_RANGIER_FELDER (ID_GUID VARCHAR2(50), ID_KNOTEN VARCHAR2(50));\n" +
                "CREATE TABLE T_LWL_RANGIER_STECKPLAETZE (ID_GUID VARCHAR2(50), ID_RANGIER_FELD VARCHAR2(50), ID_FASER_LINKS VARCHAR2(50), ID_DIENST_FASER VARCHAR2(50), ID_PROJEKT NUMBER);\n" +
                "CREATE TABLE T_LWL_KABEL (ID_GUID VARCHAR2(50), ID_KNOTEN_VON VARCHAR2(50), ID_KNOTEN_NACH VARCHAR2(50));\n" +
                "CREATE TABLE T_LWL_KABEL_FASERN (ID_GUID VARCHAR2(50), ID_KABEL VARCHAR2(50));\n" +
                "CREATE TABLE T_LWL_SPLEISSE (VON VARCHAR2(50), NACH VARCHAR2(50));\n" +
                "CREATE TABLE T_LWL_DIENSTE (ID_GUID VARCHAR2(50), ID_PROJEKT NUMBER);\n" +
                "CREATE TABLE T_LWL_DIENSTE_FASERN (ID_GUID VARCHAR2(50), ID_DIENST VARCHAR2(50), NUMMER NUMBER);\n" +
                "CREATE TABLE T_LWL_DIENSTE_UNTERGEORDNET (ID_DIENST VARCHAR2(50), ID_DIENST_UNTERGEORDNET VARCHAR2(50));\n" +
                "CREATE TABLE T_LWL_DIENSTE_VERFOLGEN (ID_KABEL_FASER VARCHAR2(50), ID_DIENST_FASER VARCHAR2(50), VERLAUF_IN_KABELRICHTUNG INTEGER, SCHRITT NUMBER, IST_ENDE NUMBER);\n" +
                "INSERT INTO T_LWL_PROJEKTE VALUES (1, 'Bestand');\n" +
                "INSERT INTO T_LWL_PROJEKTE VALUES (2, 'Ausbau');\n" +
                "INSERT INTO T_LWL_DIENSTE VALUES ('D1', 1);\n" +
                "INSERT INTO T_LWL_DIENSTE VALUES ('D9', 2);\n" +
                "INSERT INTO T_LWL_DIENSTE_FASERN VALUES ('DF1', 'D1', 1);\n" +
                "INSERT INTO T_LWL_DIENSTE_FASERN VALUES ('DF9', 'D9', 1);\n" +
                "INSERT INTO T_LWL_DIENSTE_VERFOLGEN VALUES ('ALT1', 'DF1', 1, 1, 1);\n" +
                "INSERT INTO T_LWL_DIENSTE_VERFOLGEN VALUES ('ALT9', 'DF9', 1, 1, 1);\n" +
                "INSERT INTO T_LWL_KNOTEN VALUES ('K1');\n" +
                "INSERT INTO T_LWL_KNOTEN VALUES ('K2');\n" +
                "INSERT INTO T_LWL_KNOTEN VALUES ('K3');\n" +
                "INSERT INTO T_LWL_RANGIER_FELDER VALUES ('F1', 'K1');\n" +
                "INSERT INTO T_LWL_RANGIER_STECKPLAETZE VALUES ('S1', 'F1', 'A1', 'DF1', 1);\n" +
                "INSERT INTO T_LWL_KABEL VALUES ('C1', 'K1', 'K2');\n" +
                "INSERT INTO T_LWL_KABEL VALUES ('C2', 'K2', 'K3');\n" +
                "INSERT INTO T_LWL_KABEL_FASERN VALUES ('A1', 'C1');\n" +
                "INSERT INTO T_LWL_KABEL_FASERN VALUES ('B1', 'C2');\n" +
                "INSERT INTO T_LWL_SPLEISSE VALUES ('A1', 'B1');\n" +
                "INSERT INTO T_LWL_SPLEISSE VALUES ('B1', 'A1')");
            // The grid includes ID_PROJEKT; the first SQL restricts the services through the
            // ^ID_PROJEKT placeholder, and the second follows splices one wire at a time.
            string parameter = ParameterDatenbankAnlegen("Steckplaetze", "SELECT ID_GUID, ID_RANGIER_FELD, ID_PROJEKT FROM T_LWL_RANGIER_STECKPLAETZE", "ID_GUID",
                Feld("Steckplaetze", "ID_GUID", "String", 1, "ID_GUID") + Feld("Steckplaetze", "ID_RANGIER_FELD", "String", 2, "ID_RANGIER_FELD") +
                Feld("Steckplaetze", "ID_PROJEKT", "Int64", 3, "ID_PROJEKT"),
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('LWL > Dienste verfolgen > 1. SQL: Dienste', " +
                "'SELECT df.ID_GUID AS id_dienst_faser, rs.ID_FASER_LINKS AS id_kabel_faser, rs.ID_GUID AS id_steckplatz FROM T_LWL_RANGIER_STECKPLAETZE rs " +
                "JOIN T_LWL_DIENSTE_FASERN df ON df.ID_GUID = rs.ID_DIENST_FASER JOIN T_LWL_DIENSTE d ON d.ID_GUID = df.ID_DIENST WHERE d.ID_PROJEKT = ^ID_PROJEKT');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('LWL > Dienste verfolgen > 2. SQL: Faser verfolgen', " +
                "'SELECT NACH FROM T_LWL_SPLEISSE WHERE VON = :ID_KABEL_FASER');\n");

            using (syneVo.FormHaupt form = Hauptfenster(parameter, "Steckplaetze"))
            {
                Assert.True(Sonderfunktion(form, "LWL: Dienste verfolgen"), string.Join(" | ", _meldungen));

                // Trace: A1 in C1 (K1→K2) is walked from K1, direction 1, step 1. It is spliced to
                // B1 in C2 (K2→K3), direction 1, step 2, end. DF1's old row is replaced, while DF9
                // of project 2 keeps its old row.
                Assert.Equal(new[] { "2 Fasern mit Diensten versehen!" }, _meldungen);
                // der Spleiß zurück auf A1 führt nicht weiter: B1 ist das Ende
                Assert.Equal(new[] { "DF1|A1|1|1|0", "DF1|B1|1|2|1", "DF9|ALT9|1|1|1" },
                    Zeilen("SELECT ID_DIENST_FASER, ID_KABEL_FASER, VERLAUF_IN_KABELRICHTUNG, SCHRITT, IST_ENDE FROM T_LWL_DIENSTE_VERFOLGEN ORDER BY 1, 4"));

                form.Close();
            }
        }

        [Fact]
        public void LwlDienstAnSteckplatzOhneKnotenUeberspringen()
        {
            // Dienst D1 am Steckplatz S1 in K1 auf Faser A1 (Kabel K1→K2); Dienst D2 am Steckplatz S2 eines Rangierfelds,
            // das noch keinem Knoten zugeordnet ist
            Sql("CREATE TABLE T_LWL_PROJEKTE (ID_GUID NUMBER, NAME VARCHAR2(255));\n" +
                "CREATE TABLE T_LWL_KNOTEN (ID_GUID VARCHAR2(50));\n" +
                "CREATE TABLE T_LWL_RANGIER_FELDER (ID_GUID VARCHAR2(50), ID_KNOTEN VARCHAR2(50));\n" +
                "CREATE TABLE T_LWL_RANGIER_STECKPLAETZE (ID_GUID VARCHAR2(50), ID_RANGIER_FELD VARCHAR2(50), ID_FASER_LINKS VARCHAR2(50), ID_DIENST_FASER VARCHAR2(50));\n" +
                "CREATE TABLE T_LWL_KABEL (ID_GUID VARCHAR2(50), ID_KNOTEN_VON VARCHAR2(50), ID_KNOTEN_NACH VARCHAR2(50));\n" +
                "CREATE TABLE T_LWL_KABEL_FASERN (ID_GUID VARCHAR2(50), ID_KABEL VARCHAR2(50));\n" +
                "CREATE TABLE T_LWL_SPLEISSE (VON VARCHAR2(50), NACH VARCHAR2(50));\n" +
                "CREATE TABLE T_LWL_DIENSTE_FASERN (ID_GUID VARCHAR2(50), ID_DIENST VARCHAR2(50), NUMMER NUMBER);\n" +
                "CREATE TABLE T_LWL_DIENSTE_UNTERGEORDNET (ID_DIENST VARCHAR2(50), ID_DIENST_UNTERGEORDNET VARCHAR2(50));\n" +
                "CREATE TABLE T_LWL_DIENSTE_VERFOLGEN (ID_KABEL_FASER VARCHAR2(50), ID_DIENST_FASER VARCHAR2(50), VERLAUF_IN_KABELRICHTUNG INTEGER, SCHRITT NUMBER, IST_ENDE NUMBER);\n" +
                "INSERT INTO T_LWL_PROJEKTE VALUES (1, 'Bestand');\n" +
                "INSERT INTO T_LWL_DIENSTE_FASERN VALUES ('DF1', 'D1', 1);\n" +
                "INSERT INTO T_LWL_DIENSTE_FASERN VALUES ('DF2', 'D2', 1);\n" +
                "INSERT INTO T_LWL_KNOTEN VALUES ('K1');\n" +
                "INSERT INTO T_LWL_KNOTEN VALUES ('K2');\n" +
                "INSERT INTO T_LWL_RANGIER_FELDER VALUES ('F1', 'K1');\n" +
                "INSERT INTO T_LWL_RANGIER_FELDER VALUES ('F2', NULL);\n" +
                "INSERT INTO T_LWL_RANGIER_STECKPLAETZE VALUES ('S1', 'F1', 'A1', 'DF1');\n" +
                "INSERT INTO T_LWL_RANGIER_STECKPLAETZE VALUES ('S2', 'F2', 'A2', 'DF2');\n" +
                "INSERT INTO T_LWL_KABEL VALUES ('C1', 'K1', 'K2');\n" +
                "INSERT INTO T_LWL_KABEL_FASERN VALUES ('A1', 'C1');\n" +
                "INSERT INTO T_LWL_KABEL_FASERN VALUES ('A2', 'C1')");
            // No knot is set for field F2, and T_LWL_SPLEISSE stays empty, so no fibre continues
            // past its cable.
            string parameter = ParameterDatenbankAnlegen("Steckplaetze", "SELECT ID_GUID, ID_RANGIER_FELD FROM T_LWL_RANGIER_STECKPLAETZE", "ID_GUID",
                Feld("Steckplaetze", "ID_GUID", "String", 1, "ID_GUID") + Feld("Steckplaetze", "ID_RANGIER_FELD", "String", 2, "ID_RANGIER_FELD"),
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('LWL > Dienste verfolgen > 1. SQL: Dienste', " +
                "'SELECT ID_DIENST_FASER AS id_dienst_faser, ID_FASER_LINKS AS id_kabel_faser, ID_GUID AS id_steckplatz FROM T_LWL_RANGIER_STECKPLAETZE');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('LWL > Dienste verfolgen > 2. SQL: Faser verfolgen', " +
                "'SELECT NACH FROM T_LWL_SPLEISSE WHERE VON = :ID_KABEL_FASER');\n");

            using (syneVo.FormHaupt form = Hauptfenster(parameter, "Steckplaetze"))
            {
                // D2 wird übergangen, D1 wie sonst verfolgt
                Assert.True(Sonderfunktion(form, "LWL: Dienste verfolgen"), string.Join(" | ", _meldungen));

                Assert.Equal(new[] { "1 Fasern mit Diensten versehen!" }, _meldungen);
                // A1 has no splice, so step 1 is already the end, and nothing is written for DF2.
                Assert.Equal(new[] { "DF1|A1|1|1|1" },
                    Zeilen("SELECT ID_DIENST_FASER, ID_KABEL_FASER, VERLAUF_IN_KABELRICHTUNG, SCHRITT, IST_ENDE FROM T_LWL_DIENSTE_VERFOLGEN ORDER BY 1, 4"));

                form.Close();
            }
        }
    }
}
