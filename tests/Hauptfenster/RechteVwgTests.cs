/*
 * Runs the rights-management special functions against a Jet rights database that is registered as
 * the data source "RechteQuelle" of the main window. RechteStarten builds that database from
 * cvMapGuideVwg.sql with fixed ids, then calls the base class Starten to add the four tables and
 * the special-function entries and open the window on one of them. Each test selects grid rows and
 * registers its dialog handlers (Bei, BeiFenster, Dateiwahl) before the click that opens the modal
 * dialog, because the handlers run on timers inside that dialog's message loop. Results are
 * checked through the collected Meldungen and by reading the database back with Wert.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests.Hauptfenster
{
    /// <summary>
    /// Sonderfunktionen-Dialog (bnSonderfunktionen → FormSonderfunktion → Sonderfunktionen.Ausfuehren) mit den
    /// Funktionen der AKS-Rechteverwaltung (RechteVwg) auf einer Rechte-Datenbank (.mdb) als Datenquelle
    /// </summary>
    public class RechteVwgTests : Hauptfenster
    {
        /// <summary>
        /// Fixed ids let the SQL checks address rows by key: GruppeA belongs to ProjektA, GruppeB
        /// to ProjektB, and Benutzer is assigned to ProjektA with GruppeA; the two other users
        /// inserted by RechteStarten have no project assignment.
        /// </summary>
        private const string GruppeA = "{6F1C2A10-0000-4000-8000-0000000000A1}";
        private const string GruppeB = "{6F1C2A10-0000-4000-8000-0000000000B2}";
        private const string Benutzer = "{6F1C2A10-0000-4000-8000-0000000000C3}";
        private const string ProjektA = "{6F1C2A10-0000-4000-8000-0000000000D4}";
        private const string ProjektB = "{6F1C2A10-0000-4000-8000-0000000000E5}";
        /// <summary>
        /// Set by RechteStarten; Wert queries this file unless another file is passed.
        /// </summary>
        private string _rechteDatei;

        /// <summary>Rechte-Datenbank aus dem ausgelieferten Schema (cvMapGuideVwg.sql) mit zwei Projekten, zwei Rechtegruppen
        /// und drei Benutzern (einer dem Projekt Nord zugeordnet); das Hauptfenster mit der Aufruftabelle</summary>
        private void RechteStarten(string aufruf)
        {
            // Lies in the per-test Ordner, so the base class Dispose deletes it with the folder.
            _rechteDatei = Path.Combine(Ordner, "rechte.mdb");
            // Only the user "mustermann" gets a Passwort, the plain text "alt"; the password tests
            // rely on that value and on the other two users having none.
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(_rechteDatei, SchemaSkript("cvMapGuideVwg.sql") +
                $"INSERT INTO T_Projekte (ProjektId, ProjektName) VALUES ('{ProjektA}', 'Nord');\n" +
                $"INSERT INTO T_Projekte (ProjektId, ProjektName) VALUES ('{ProjektB}', 'Süd');\n" +
                $"INSERT INTO T_Rechte_Gruppen (GruppenId, GruppenName, ProjektId) VALUES ('{GruppeA}', 'Planer', '{ProjektA}');\n" +
                $"INSERT INTO T_Rechte_Gruppen (GruppenId, GruppenName, ProjektId) VALUES ('{GruppeB}', 'Leser', '{ProjektB}');\n" +
                $"INSERT INTO T_Rechte_Gruppen_Rechte (GruppenId, RechteArt, RechteId, Wert) VALUES ('{GruppeA}', 'Tabelle', 'Orte', 2);\n" +
                $"INSERT INTO T_Rechte_Gruppen_Rechte (GruppenId, RechteArt, RechteId, Wert) VALUES ('{GruppeB}', 'Tabelle', 'Orte', 1);\n" +
                $"INSERT INTO T_Projekte_Benutzer (ProjektId, BenutzerId, GruppenId) VALUES ('{ProjektA}', '{Benutzer}', '{GruppeA}');\n" +
                $"INSERT INTO T_Benutzer (BenutzerId, BenutzerName, Passwort) VALUES ('{Benutzer}', 'mustermann', 'alt');\n" +
                "INSERT INTO T_Benutzer (BenutzerId, BenutzerName, Nachname, Vorname) VALUES ('{6F1C2A10-0000-4000-8000-0000000000F6}', 'czander', 'Zander', 'Carl');\n" +
                "INSERT INTO T_Benutzer (BenutzerId, BenutzerName, Nachname, Vorname) VALUES ('{6F1C2A10-0000-4000-8000-0000000000F7}', 'bbeispiel', 'Beispiel', 'Berta');\n");

            // Every Pfad starts with "Rechte > ", so the special-function dialog shows one folder
            // "Rechte" with the functions as its children; only "Rechtegruppe löschen" has a
            // description, which the first test reads back. The two "Benutzer zuordnen" functions
            // are not listed here and are run directly through syneVo.Sonderfunktionen.
            Starten("INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('RechteQuelle', 'Access', '" + _rechteDatei + "');\n" +
                    "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) VALUES ('Rechtegruppen', 'Rechtegruppen', 'Rechtegruppe', 'RechteQuelle', 'T_Rechte_Gruppen', 'SELECT GruppenId, GruppenName FROM T_Rechte_Gruppen', 'GruppenId', 'GruppenName', FALSE, '');\n" +
                    "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) VALUES ('Benutzer', 'Benutzer', 'Benutzer', 'RechteQuelle', 'T_Benutzer', 'SELECT BenutzerId, BenutzerName FROM T_Benutzer', 'BenutzerId', 'BenutzerName', FALSE, '');\n" +
                    "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) VALUES ('Projektbenutzer', 'Projektbenutzer', 'Projektbenutzer', 'RechteQuelle', 'T_Projekte_Benutzer', 'SELECT ProjektBenutzerId, BenutzerId FROM T_Projekte_Benutzer', 'ProjektBenutzerId', 'BenutzerId', FALSE, '');\n" +
                    Feld("Projektbenutzer", "ProjektBenutzerId", "Guid", 1, "Id") + Feld("Projektbenutzer", "BenutzerId", "Guid", 2, "Benutzer") +
                    "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) VALUES ('Projekte', 'Projekte', 'Projekt', 'RechteQuelle', 'T_Projekte', 'SELECT ProjektId, ProjektName FROM T_Projekte', 'ProjektId', 'ProjektName', FALSE, '');\n" +
                    Feld("Rechtegruppen", "GruppenId", "Guid", 1, "Id") + Feld("Rechtegruppen", "GruppenName", "String", 2, "Gruppe") +
                    Feld("Benutzer", "BenutzerId", "Guid", 1, "Id") + Feld("Benutzer", "BenutzerName", "String", 2, "Anmeldename") +
                    Feld("Projekte", "ProjektId", "Guid", 1, "Id") + Feld("Projekte", "ProjektName", "String", 2, "Projekt") +
                    "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01.02', 'Rechtegruppen', 'Rechtegruppen');\n" +
                    "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01.03', 'Benutzer', 'Benutzer');\n" +
                    "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01.04', 'Projekte', 'Projekte');\n" +
                    "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01.05', 'Projektbenutzer', 'Projektbenutzer');\n" +
                    "INSERT INTO T_Vwg_Sonderfunktionen (TabellenId, Pfad, FunktionsId, Beschreibung) VALUES ('Rechtegruppen', 'Rechte > Rechtegruppe löschen', 'AksRechteVwg: Rechtegruppe löschen', 'löscht die Gruppe samt ihren Rechten');\n" +
                    "INSERT INTO T_Vwg_Sonderfunktionen (TabellenId, Pfad, FunktionsId, Beschreibung) VALUES ('Benutzer', 'Rechte > Passwort zurücksetzen', 'AksRechteVwg: Passwort zurücksetzen', '');\n" +
                    "INSERT INTO T_Vwg_Sonderfunktionen (TabellenId, Pfad, FunktionsId, Beschreibung) VALUES ('Benutzer', 'Rechte > Passwörter verschlüsseln', 'AksRechteVwg: Passwoerter verschluesseln (komplett)', '');\n" +
                    "INSERT INTO T_Vwg_Sonderfunktionen (TabellenId, Pfad, FunktionsId, Beschreibung) VALUES ('Projekte', 'Rechte > Projekte exportieren', 'AksRechteVwg: Projekte exportieren', '');\n" +
                    "INSERT INTO T_Vwg_Sonderfunktionen (TabellenId, Pfad, FunktionsId, Beschreibung) VALUES ('Projekte', 'Rechte > Sachdaten einbinden', 'AksRechteVwg: Sachdaten einbinden', '');\n" +
                    "INSERT INTO T_Vwg_Sonderfunktionen (TabellenId, Pfad, FunktionsId, Beschreibung) VALUES ('Projekte', 'Rechte > Sachdaten entfernen', 'AksRechteVwg: Sachdaten entfernen', '');\n" +
                    "INSERT INTO T_Vwg_Sonderfunktionen (TabellenId, Pfad, FunktionsId, Beschreibung) VALUES ('Projekte', 'Rechte > Projekt-Verknüpfungen anpassen', 'AksRechteVwg: Projekt-Verknüpfungen anpassen', '');\n",
                    aufruf: aufruf);
            // The null-conditional turns a missing table info into a failed assert instead of a
            // NullReferenceException.
            Assert.Equal(aufruf, Form.m_TabellenInfo?.Id);
        }

        /// <summary>
        /// Opens a new connection for each query and returns the first value of the result; the
        /// datei argument lets the export test read the exported copy instead of the rights
        /// database.
        /// </summary>
        private object Wert(string sql, string datei = null)
        {
            using (var verbindung = new global::JetOleDb.OleDbConnection("Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + (datei ?? _rechteDatei)))
            {
                verbindung.Open();
                using (var befehl = new global::JetOleDb.OleDbCommand(sql, verbindung)) return befehl.ExecuteScalar();
            }
        }

        /// <summary>
        /// Clearing first leaves exactly one selected row, which the functions act on; with no row
        /// selected "Passwort zurücksetzen" answers "Bitte wählen Sie genau einen Datensatz!".
        /// </summary>
        private void ZeileWaehlen(int zeile)
        {
            Form.m_DataGrid.ClearSelection();
            Form.m_DataGrid.Rows[zeile].Selected = true;
        }

        /// <summary>Sonderfunktion aus dem Dialog starten (ohne Namen das vorgewählte erste Blatt)</summary>
        private void SonderfunktionAusfuehren(string funktion = null)
        {
            // Registered before Klick because the dialog is modal: the timer handles it while
            // PerformClick waits. An exception here (for example from Single when no node has that
            // text) is stored by Bei, the dialog is cancelled, and Klick rethrows it through
            // FehlerImDialog.
            Bei<syneVo.FormSonderfunktion>(f =>
            {
                TreeView baum = Privat<TreeView>(f, "Baum");
                // Searches only the second tree level, where "Rechte > …" entries appear; without
                // a name the node preselected by the dialog stays selected.
                if (funktion != null) baum.SelectedNode = baum.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).Single(n => n.Text == funktion);
                Privat<Button>(f, "bnOK").PerformClick();
            });
            Klick("bnSonderfunktionen");
        }

        /// <summary>Eine cvUDV.mdb (Parameter-Datenbank eines Projekts) mit einer Sachdatentabelle</summary>
        private string CvUdv(string ordner, string tabelle)
        {
            // One file per ordner, so two calls with different folder names give two separate
            // projects, as the path test needs.
            string datei = Path.Combine(Ordner, ordner, "cvUDV.mdb");
            Directory.CreateDirectory(Path.GetDirectoryName(datei));
            // Full parameter schema plus a single table row whose Id and Titel are both the given
            // name.
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(datei, SchemaSkript() +
                $"INSERT INTO T_Sachdaten_Tabellen (Id, Titel) VALUES ('{tabelle}', '{tabelle}');\n");
            return datei;
        }

        /// <summary>abgelegt ist der gesalzene Hash des Kennworts (0x00 | Salz | PBKDF2-Schlüssel)</summary>
        private static void IstHashVon(string kennwort, string hash)
        {
            // Layout checked here: byte 0 skipped, bytes 1 to 16 are the salt, everything from
            // byte 17 is the key; with a 32-byte key the stored value must be exactly 49 bytes,
            // since Assert.Equal compares the whole remaining sequence.
            byte[] abgelegt = Convert.FromBase64String(hash);
            // PBKDF2 with 1000 iterations over the salt; the derived 32 bytes must equal the
            // stored key, so any other password or salt fails.
            using (var pbkdf2 = new System.Security.Cryptography.Rfc2898DeriveBytes(kennwort, abgelegt.Skip(1).Take(16).ToArray(), 1000))
            {
                Assert.Equal(abgelegt.Skip(17), pbkdf2.GetBytes(32));
            }
        }

        [Fact]
        public void SonderfunktionsdialogLoeschtRechtegruppeImSchreibmodus()
        {
            RechteStarten("Rechtegruppen");
            Assert.Equal(new[] { "Planer", "Leser" }, Spalte("Gruppe"));
            ZeileWaehlen(0);

            // Im Dialog erst den Ordner "Rechte" bestätigen (keine Funktion), dann die Funktion; im Lesemodus lehnt sie ab
            bool nachOrdnerOffen = false;
            // Runs three steps in one dialog session: checks the preselection and description,
            // confirms the folder node, then confirms the function node.
            Bei<syneVo.FormSonderfunktion>(f =>
            {
                TreeView baum = Privat<TreeView>(f, "Baum");
                Assert.Equal("Rechtegruppe löschen", baum.SelectedNode.Text);
                Assert.Equal("löscht die Gruppe samt ihren Rechten", Privat<Control>(f, "tbBeschreibung").Text);
                // Nodes[0] is the folder "Rechte"; OK on it must only warn, so the dialog is still
                // visible afterwards.
                baum.SelectedNode = baum.Nodes[0];
                Privat<Button>(f, "bnOK").PerformClick();
                nachOrdnerOffen = f.Visible;
                // The single function registered for Rechtegruppen; in read-only mode it refuses
                // instead of deleting.
                baum.SelectedNode = baum.Nodes[0].Nodes[0];
                Privat<Button>(f, "bnOK").PerformClick();
            });
            Klick("bnSonderfunktionen");
            Assert.True(nachOrdnerOffen);
            // Order matters: the folder warning comes first, then the read-only refusal; the grid
            // still holds both groups.
            Assert.Equal(new[] { "keine Sonderfunktion ausgewählt!", "Funktion ist nur im Schreibmodus ausführbar!" }, Meldungen);
            Assert.Equal(2, Spalte("Gruppe").Count);

            // Schreibmodus (Klick auf die Modusanzeige), Rückfrage mit Ja: Gruppe, ihre Rechte und Zuordnungen sind weg
            Meldungen.Clear();
            // Clicking the mode display switches to write mode, which the delete and password
            // functions require.
            Klick("StatusEditModus");
            ZeileWaehlen(0);
            // Only the delete confirmation gets Yes; any other message box is closed with None.
            Antwort = text => text.Contains("wirklich löschen") ? DialogResult.Yes : DialogResult.None;
            SonderfunktionAusfuehren();
            Assert.Equal(new[] { "Möchten Sie die ausgewählten Datensätze wirklich löschen?" }, Meldungen);
            Assert.Equal(new[] { "Leser" }, Spalte("Gruppe"));
            // GruppeA's rights row is removed while GruppeB's one row remains.
            Assert.Equal(0, Convert.ToInt32(Wert($"SELECT COUNT(*) FROM T_Rechte_Gruppen_Rechte WHERE GruppenId = '{GruppeA}'")));
            Assert.Equal(1, Convert.ToInt32(Wert($"SELECT COUNT(*) FROM T_Rechte_Gruppen_Rechte WHERE GruppenId = '{GruppeB}'")));
            // The user's project assignment row stays, with its GruppenId emptied (DBNull), rather
            // than being deleted.
            Assert.Equal(DBNull.Value, Wert($"SELECT GruppenId FROM T_Projekte_Benutzer WHERE BenutzerId = '{Benutzer}'"));
        }

        [Fact]
        public void PasswortZuruecksetzenSetztTemporaeresPasswort()
        {
            // Grid row 0 is expected to be mustermann, the only user with an id the checks below
            // query.
            RechteStarten("Benutzer");
            Klick("StatusEditModus");

            // ohne markierten Benutzer
            Form.m_DataGrid.ClearSelection();
            // Nothing selected, so the function must stop with the selection message.
            SonderfunktionAusfuehren();
            Assert.Equal(new[] { "Bitte wählen Sie genau einen Datensatz!" }, Meldungen);

            Meldungen.Clear();
            ZeileWaehlen(0);
            SonderfunktionAusfuehren();
            // Only the start of the message is fixed; the rest is not checked.
            Assert.StartsWith("Neues Passwort gesetzt.", Meldungen.Single());
            string temporaer = (string)Wert($"SELECT PasswortTemp FROM T_Benutzer WHERE BenutzerId = '{Benutzer}'");
            string hash = (string)Wert($"SELECT Passwort FROM T_Benutzer WHERE BenutzerId = '{Benutzer}'");
            Assert.False(string.IsNullOrEmpty(temporaer));
            Assert.NotEqual("alt", hash);
            // The temporary password is stored readable in PasswortTemp and its salted hash
            // replaces "alt" in Passwort.
            IstHashVon(temporaer, hash);
        }

        [Fact]
        public void ProjekteExportierenBehaeltNurDieGewaehltenProjekte()
        {
            RechteStarten("Projekte");
            // Row 0 is "Nord" (ProjektA), the only project to export.
            ZeileWaehlen(0);
            SonderfunktionAusfuehren("Projekte exportieren");

            // Die Kopie verliert Projekt "Süd" samt Gruppe; die zusammenfassenden Abfragen (CREATE PROCEDURE) sind neu angelegt
            Assert.Equal(new[] { "Export durchgeführt." }, Meldungen);
            // The export is written next to the rights database under a name starting with
            // rechte_Export_; Single fails if none or several exist.
            string export = Directory.GetFiles(Ordner, "rechte_Export_*.mdb").Single();
            // The copy contains only project Nord and its one group.
            Assert.Equal("Nord", Wert("SELECT ProjektName FROM T_Projekte", export));
            Assert.Equal(1, Convert.ToInt32(Wert("SELECT COUNT(*) FROM T_Rechte_Gruppen", export)));
            Assert.Equal("-1", Wert("SELECT ProjektId FROM cvUDV_T_Sachdaten_Tabellen", export));
            // The rights database itself still holds both projects.
            Assert.Equal(2, Convert.ToInt32(Wert("SELECT COUNT(*) FROM T_Projekte")));
        }

        [Fact]
        public void SachdatenEinbindenLiestDieTabellenDerCvUdvBeiJedemLesen()
        {
            // A cvUDV.mdb in folder Nord with the single table "Leitungen".
            string cvUdv = CvUdv("Nord", "Leitungen");
            RechteStarten("Projekte");
            ZeileWaehlen(0);
            // Registers the file dialog answer before the function asks for the file.
            Dateiwahl(cvUdv);
            SonderfunktionAusfuehren("Sachdaten einbinden");

            Assert.Equal(new[] { "cvUDV.mdb erfolgreich eingebunden!" }, Meldungen);
            // The linked query lists the cvUDV tables tagged with the project's id.
            Assert.Equal("Leitungen", Wert($"SELECT Id FROM cvUDV_T_Sachdaten_Tabellen WHERE ProjektId = '{ProjektA}'"));
            // die gespeicherte Abfrage liest die Datei, wenn sie gelesen wird
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(cvUdv, "INSERT INTO T_Sachdaten_Tabellen (Id, Titel) VALUES ('Schächte', 'Schächte')");
            // A row added straight into the cvUDV file shows up without linking again, so the
            // stored query reads the file at query time: count 1 becomes 2.
            Assert.Equal(2, Convert.ToInt32(Wert($"SELECT COUNT(*) FROM cvUDV_T_Sachdaten_Tabellen WHERE ProjektId = '{ProjektA}'")));

            Meldungen.Clear();
            ZeileWaehlen(0);
            SonderfunktionAusfuehren("Sachdaten entfernen");
            Assert.Equal(new[] { "Verknüpfung zu cvUDV.mdb erfolgreich entfernt!" }, Meldungen);
            Assert.Equal(0, Convert.ToInt32(Wert($"SELECT COUNT(*) FROM cvUDV_T_Sachdaten_Tabellen WHERE ProjektId = '{ProjektA}'")));
            // Removing the link also leaves no entry in T_ViewPfade.
            Assert.Equal(0, Convert.ToInt32(Wert("SELECT COUNT(*) FROM T_ViewPfade")));
        }

        [Fact]
        public void PasswoerterVerschluesselnFindetDieBenutzerUeberIhreGuid()
        {
            RechteStarten("Benutzer");
            // Runs over all users without a selection or write mode; only mustermann has a
            // password, hence the count 1.
            SonderfunktionAusfuehren("Passwörter verschlüsseln");

            // BenutzerId kommt als "6f1c…" aus dem Leser und trifft die abgelegte "{6F1C…}"
            Assert.Equal(new[] { "1 Passwörter verschlüsselt." }, Meldungen);
            IstHashVon("alt", (string)Wert($"SELECT Passwort FROM T_Benutzer WHERE BenutzerId = '{Benutzer}'"));
        }

        [Fact]
        public void ProjektVerknuepfungenAnpassenStelltDieSichtenAufDenNeuenOrdnerUm()
        {
            // Two project folders: "alt" with Leitungen and "neu" with Kabel; only "alt" is linked
            // first.
            CvUdv("alt", "Leitungen");
            string neu = CvUdv("neu", "Kabel");
            RechteStarten("Projekte");
            ZeileWaehlen(0);
            Dateiwahl(Path.Combine(Ordner, "alt", "cvUDV.mdb"));
            SonderfunktionAusfuehren("Sachdaten einbinden");
            Assert.Equal(new[] { "cvUDV.mdb erfolgreich eingebunden!" }, Meldungen);

            // Die Sichten V_SachdatenTabellenProjekte/V_ThemenProjekte des Schemas nennen die eingebundenen Projekte
            Meldungen.Clear();
            // This dialog has no class of its own, so it is matched by its title; it receives the
            // folder of the new file.
            Bei(f => f.Text == "Pfade global anpassen", f =>
            {
                f.Controls.OfType<TextBox>().Single().Text = Path.GetDirectoryName(neu);
                f.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
            });
            SonderfunktionAusfuehren("Projekt-Verknüpfungen anpassen");
            // No messages, while the stored path now names the new folder and the view returns
            // Kabel instead of Leitungen.
            Assert.Empty(Meldungen);
            Assert.EndsWith("cvUDV.mdb", (string)Wert("SELECT Pfad FROM T_ViewPfade"));
            Assert.Contains("neu", (string)Wert("SELECT Pfad FROM T_ViewPfade"));
            Assert.Equal("Kabel", Wert($"SELECT Id FROM cvUDV_T_Sachdaten_Tabellen WHERE ProjektId = '{ProjektA}'"));
        }

        [Fact]
        public void BenutzerZuordnenProjektBietetDieProjekteAn()
        {
            RechteStarten("Benutzer");
            Klick("StatusEditModus");
            ZeileWaehlen(1);

            string[] projekte = null;
            // Matched by Name; records the offered items of the first ComboBoxEdit, then cancels.
            BeiFenster("FormRechteVwgBenutzerZuordnenProjekt", f =>
            {
                projekte = Fenster.Steuerelemente(f).OfType<DevExpress.XtraEditors.ComboBoxEdit>().First().Properties.Items.Cast<object>().Select(Convert.ToString).ToArray();
                Schaltflaeche(f, "Abbrechen");
            });
            // Called directly because this function has no dialog entry; it still returns true
            // when the selection is cancelled.
            Assert.True(new syneVo.Sonderfunktionen(Form, "AksRechteVwg: Benutzer zuordnen (Projekt)", Form.pbSQLite, Form.lbProgressBar).Ausfuehren());
            // Needed here because Klick, which normally rethrows dialog failures, is not used.
            FehlerImDialog();
            Assert.Empty(Meldungen);
            Assert.Equal(new[] { "Nord", "Süd" }, projekte);
        }

        [Fact]
        public void EinzelnerBenutzerWirdDemProjektZugeordnet()
        {
            RechteStarten("Projektbenutzer");
            Klick("StatusEditModus");
            // wie nach der Wahl des Projekts im Strukturbaum
            Form.m_TabellenInfo.MutterIdWert = ProjektA;

            // angeboten werden die Benutzer, die dem Projekt noch nicht zugeordnet sind; der zweite wird gewählt
            string[] angeboten = null;
            BeiFenster("FormRechteVwgBenutzerEinzelnZuordnen", f =>
            {
                var benutzer = Fenster.Steuerelemente(f).OfType<DevExpress.XtraEditors.ComboBoxEdit>().First();
                angeboten = benutzer.Properties.Items.Cast<object>().Select(Convert.ToString).ToArray();
                // The offered list is sorted by Nachname and formatted "Nachname, Vorname
                // (Anmeldename)", so index 1 is "Zander, Carl" with id …F6, the id checked below.
                benutzer.SelectedIndex = 1;
                Schaltflaeche(f, "OK");
            });
            Assert.True(new syneVo.Sonderfunktionen(Form, "AksRechteVwg: Einzelnen Benutzer zuordnen", Form.pbSQLite, Form.lbProgressBar).Ausfuehren());
            FehlerImDialog();
            Assert.Empty(Meldungen);
            Assert.Equal(new[] { "Beispiel, Berta (bbeispiel)", "Zander, Carl (czander)" }, angeboten);
            string neu = $"FROM T_Projekte_Benutzer WHERE ProjektId = '{ProjektA}' AND BenutzerId <> '{Benutzer}'";
            // Both ids are parsed as Guid so braces and letter case of the returned text do not
            // matter; the new row also gets GruppeA.
            Assert.Equal(new Guid("{6F1C2A10-0000-4000-8000-0000000000F6}"), new Guid(Convert.ToString(Wert("SELECT BenutzerId " + neu))));
            Assert.Equal(new Guid(GruppeA), new Guid(Convert.ToString(Wert("SELECT GruppenId " + neu))));
        }
    }
}
