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
        private const string GruppeA = "{6F1C2A10-0000-4000-8000-0000000000A1}";
        private const string GruppeB = "{6F1C2A10-0000-4000-8000-0000000000B2}";
        private const string Benutzer = "{6F1C2A10-0000-4000-8000-0000000000C3}";
        private const string ProjektA = "{6F1C2A10-0000-4000-8000-0000000000D4}";
        private const string ProjektB = "{6F1C2A10-0000-4000-8000-0000000000E5}";
        private string _rechteDatei;

        private void RechteStarten(string aufruf)
        {
            _rechteDatei = Path.Combine(Ordner, "rechte.mdb");
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(_rechteDatei,
                "CREATE TABLE T_Rechte_Gruppen (GruppenId GUID PRIMARY KEY, GruppenName TEXT(255), Bemerkung TEXT(255), ProjektId GUID);\n" +
                "CREATE TABLE T_Rechte_Gruppen_Rechte (GruppenId GUID, RechteArt TEXT(50), RechteId TEXT(255), Wert LONG);\n" +
                "CREATE TABLE T_Anmerkung_Gruppen_Zuweisung (GruppenId GUID, Ebene TEXT(50), ObjektId GUID);\n" +
                "CREATE TABLE T_Projekte_Benutzer (ProjektBenutzerId GUID DEFAULT GenGUID() PRIMARY KEY, ProjektId GUID, BenutzerId GUID, GruppenId GUID, SichtId GUID, IstStandardprojekt BIT);\n" +
                "CREATE TABLE T_Benutzer (BenutzerId GUID PRIMARY KEY, BenutzerName TEXT(255), Passwort TEXT(255), PasswortTemp TEXT(255), Nachname TEXT(255), Vorname TEXT(255));\n" +
                "CREATE TABLE T_Projekte (ProjektId GUID PRIMARY KEY, ProjektName TEXT(255));\n" +
                "CREATE TABLE T_Sichten (SichtId GUID PRIMARY KEY, ProjektId GUID, SichtName TEXT(255));\n" +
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

            Starten("INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('RechteQuelle', 'Access', '" + _rechteDatei + "');\n" +
                    "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) VALUES ('Rechtegruppen', 'Rechtegruppen', 'Rechtegruppe', 'RechteQuelle', 'T_Rechte_Gruppen', 'SELECT GruppenId, GruppenName FROM T_Rechte_Gruppen', 'GruppenId', 'GruppenName', FALSE, '');\n" +
                    "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) VALUES ('Benutzer', 'Benutzer', 'Benutzer', 'RechteQuelle', 'T_Benutzer', 'SELECT BenutzerId, BenutzerName FROM T_Benutzer', 'BenutzerId', 'BenutzerName', FALSE, '');\n" +
                    "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) VALUES ('Projektbenutzer', 'Projektbenutzer', 'Projektbenutzer', 'RechteQuelle', 'T_Projekte_Benutzer', 'SELECT ProjektBenutzerId, BenutzerId FROM T_Projekte_Benutzer', 'ProjektBenutzerId', 'BenutzerId', FALSE, '');\n" +
                    Feld("Projektbenutzer", "ProjektBenutzerId", "Guid", 1, "Id") + Feld("Projektbenutzer", "BenutzerId", "Guid", 2, "Benutzer") +
                    Feld("Rechtegruppen", "GruppenId", "Guid", 1, "Id") + Feld("Rechtegruppen", "GruppenName", "String", 2, "Gruppe") +
                    Feld("Benutzer", "BenutzerId", "Guid", 1, "Id") + Feld("Benutzer", "BenutzerName", "String", 2, "Anmeldename") +
                    "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01.02', 'Rechtegruppen', 'Rechtegruppen');\n" +
                    "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01.03', 'Benutzer', 'Benutzer');\n" +
                    "INSERT INTO T_Tabellen_Struktur (Struktur, Titel, Tabelle) VALUES ('01.05', 'Projektbenutzer', 'Projektbenutzer');\n" +
                    "INSERT INTO T_Vwg_Sonderfunktionen (TabellenId, Pfad, FunktionsId, Beschreibung) VALUES ('Rechtegruppen', 'Rechte > Rechtegruppe löschen', 'AksRechteVwg: Rechtegruppe löschen', 'löscht die Gruppe samt ihren Rechten');\n" +
                    "INSERT INTO T_Vwg_Sonderfunktionen (TabellenId, Pfad, FunktionsId, Beschreibung) VALUES ('Benutzer', 'Rechte > Passwort zurücksetzen', 'AksRechteVwg: Passwort zurücksetzen', '');\n",
                    aufruf: aufruf);
            Assert.Equal(aufruf, Form.m_TabellenInfo?.Id);
        }

        private object Wert(string sql)
        {
            using (var verbindung = new global::JetOleDb.OleDbConnection("Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + _rechteDatei))
            {
                verbindung.Open();
                using (var befehl = new global::JetOleDb.OleDbCommand(sql, verbindung)) return befehl.ExecuteScalar();
            }
        }

        private void ZeileWaehlen(int zeile)
        {
            Form.m_DataGrid.ClearSelection();
            Form.m_DataGrid.Rows[zeile].Selected = true;
        }

        /// <summary>Sonderfunktion aus dem Dialog starten (das erste Blatt ist vorgewählt)</summary>
        private void SonderfunktionAusfuehren()
        {
            Bei<syneVo.FormSonderfunktion>(f => Privat<Button>(f, "bnOK").PerformClick());
            Klick("bnSonderfunktionen");
        }

        [Fact]
        public void SonderfunktionsdialogLoeschtRechtegruppeImSchreibmodus()
        {
            RechteStarten("Rechtegruppen");
            Assert.Equal(new[] { "Planer", "Leser" }, Spalte("Gruppe"));
            ZeileWaehlen(0);

            // Im Dialog erst den Ordner "Rechte" bestätigen (keine Funktion), dann die Funktion; im Lesemodus lehnt sie ab
            bool nachOrdnerOffen = false;
            Bei<syneVo.FormSonderfunktion>(f =>
            {
                TreeView baum = Privat<TreeView>(f, "Baum");
                Assert.Equal("Rechtegruppe löschen", baum.SelectedNode.Text);
                Assert.Equal("löscht die Gruppe samt ihren Rechten", Privat<Control>(f, "tbBeschreibung").Text);
                baum.SelectedNode = baum.Nodes[0];
                Privat<Button>(f, "bnOK").PerformClick();
                nachOrdnerOffen = f.Visible;
                baum.SelectedNode = baum.Nodes[0].Nodes[0];
                Privat<Button>(f, "bnOK").PerformClick();
            });
            Klick("bnSonderfunktionen");
            Assert.True(nachOrdnerOffen);
            Assert.Equal(new[] { "keine Sonderfunktion ausgewählt!", "Funktion ist nur im Schreibmodus ausführbar!" }, Meldungen);
            Assert.Equal(2, Spalte("Gruppe").Count);

            // Schreibmodus (Klick auf die Modusanzeige), Rückfrage mit Ja: Gruppe, ihre Rechte und Zuordnungen sind weg
            Meldungen.Clear();
            Klick("StatusEditModus");
            ZeileWaehlen(0);
            Antwort = text => text.Contains("wirklich löschen") ? DialogResult.Yes : DialogResult.None;
            SonderfunktionAusfuehren();
            Assert.Equal(new[] { "Möchten Sie die ausgewählten Datensätze wirklich löschen?" }, Meldungen);
            Assert.Equal(new[] { "Leser" }, Spalte("Gruppe"));
            Assert.Equal(0, Convert.ToInt32(Wert($"SELECT COUNT(*) FROM T_Rechte_Gruppen_Rechte WHERE GruppenId = '{GruppeA}'")));
            Assert.Equal(1, Convert.ToInt32(Wert($"SELECT COUNT(*) FROM T_Rechte_Gruppen_Rechte WHERE GruppenId = '{GruppeB}'")));
            Assert.Equal(DBNull.Value, Wert($"SELECT GruppenId FROM T_Projekte_Benutzer WHERE BenutzerId = '{Benutzer}'"));
        }

        [Fact]
        public void PasswortZuruecksetzenSetztTemporaeresPasswort()
        {
            RechteStarten("Benutzer");
            Klick("StatusEditModus");

            // ohne markierten Benutzer
            Form.m_DataGrid.ClearSelection();
            SonderfunktionAusfuehren();
            Assert.Equal(new[] { "Bitte wählen Sie genau einen Datensatz!" }, Meldungen);

            Meldungen.Clear();
            ZeileWaehlen(0);
            SonderfunktionAusfuehren();
            Assert.StartsWith("Neues Passwort gesetzt.", Meldungen.Single());
            string temporaer = (string)Wert($"SELECT PasswortTemp FROM T_Benutzer WHERE BenutzerId = '{Benutzer}'");
            string hash = (string)Wert($"SELECT Passwort FROM T_Benutzer WHERE BenutzerId = '{Benutzer}'");
            Assert.False(string.IsNullOrEmpty(temporaer));
            Assert.NotEqual("alt", hash);
            // abgelegt ist der gesalzene Hash des temporären Passworts (0x00 | Salz | PBKDF2-Schlüssel)
            byte[] abgelegt = Convert.FromBase64String(hash);
            using (var pbkdf2 = new System.Security.Cryptography.Rfc2898DeriveBytes(temporaer, abgelegt.Skip(1).Take(16).ToArray(), 1000))
            {
                Assert.Equal(abgelegt.Skip(17), pbkdf2.GetBytes(32));
            }
        }

        [Fact]
        public void BenutzerZuordnenProjektBietetDieProjekteAn()
        {
            RechteStarten("Benutzer");
            Klick("StatusEditModus");
            ZeileWaehlen(1);

            string[] projekte = null;
            BeiFenster("FormRechteVwgBenutzerZuordnenProjekt", f =>
            {
                projekte = Fenster.Steuerelemente(f).OfType<DevExpress.XtraEditors.ComboBoxEdit>().First().Properties.Items.Cast<object>().Select(Convert.ToString).ToArray();
                Schaltflaeche(f, "Abbrechen");
            });
            Assert.True(new syneVo.Sonderfunktionen(Form, "AksRechteVwg: Benutzer zuordnen (Projekt)", Form.pbSQLite, Form.lbProgressBar).Ausfuehren());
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
                benutzer.SelectedIndex = 1;
                Schaltflaeche(f, "OK");
            });
            Assert.True(new syneVo.Sonderfunktionen(Form, "AksRechteVwg: Einzelnen Benutzer zuordnen", Form.pbSQLite, Form.lbProgressBar).Ausfuehren());
            FehlerImDialog();
            Assert.Empty(Meldungen);
            Assert.Equal(new[] { "Beispiel, Berta (bbeispiel)", "Zander, Carl (czander)" }, angeboten);
            string neu = $"FROM T_Projekte_Benutzer WHERE ProjektId = '{ProjektA}' AND BenutzerId <> '{Benutzer}'";
            Assert.Equal(new Guid("{6F1C2A10-0000-4000-8000-0000000000F6}"), new Guid(Convert.ToString(Wert("SELECT BenutzerId " + neu))));
            Assert.Equal(new Guid(GruppeA), new Guid(Convert.ToString(Wert("SELECT GruppenId " + neu))));
        }
    }
}
