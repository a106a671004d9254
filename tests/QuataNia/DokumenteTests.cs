/*
 * Checks the missing-files function on a SQLite places table with one place and two documents, of
 * which only vorhanden.pdf is written into the document folder. Anlegen creates both databases and
 * that file, opens the main window on the table list and clears the grid selection, so every test
 * starts with no row chosen. The snapshot of earlier FehlendeDokumentdateien logs and the random
 * missing file name let NeueDateien find only this run's reports; NeueAusgaben reads them and
 * Dispose deletes them. One test selects Orte first and expects a single report naming the missing
 * file; the other leaves the selection empty and expects one message and no report.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// Dokumenten-Funktionen über den Verteiler der Sonderfunktionen: "Dokumente: Fehlende Dateien ermitteln" für die
    /// in der Tabellenverwaltung gewählte Tabelle schreibt die Dokumente ohne Datei in eine neue Ausgabedatei im
    /// Temp-Ordner; ohne gewählte Tabelle wird gemeldet.
    /// </summary>
    public class DokumenteTests : QuataNiaTest
    {
        /// <summary>
        /// Taken when the test instance is created, before any function runs, so a later log that
        /// is not in this set can only have been written since.
        /// </summary>
        private readonly HashSet<string> _alteAusgaben = new HashSet<string>(Directory.GetFiles(Path.GetTempPath(), "FehlendeDokumentdateien_*.log"));
        // Eigener Dateiname, damit Ausgaben anderer gleichzeitiger Läufe im gemeinsamen Temp-Ordner nicht mitzählen.
        private readonly string _fehlt = "fehlt_" + System.Guid.NewGuid().ToString("N").Substring(0, 8) + ".pdf";

        /// <summary>
        /// Tabellenverwaltung "Tabellen" (liest T_Sachdaten_Tabellen der Parameter-Datenbank) und Tabelle "Orte";
        /// Dokumentenverwaltung mit zwei Dokumenten der Orte, von denen nur eines eine Datei hat.
        /// </summary>
        private syneVo.FormHaupt Anlegen()
        {
            string orte = Path.Combine(Ordner, "orte.db3");
            // One place, Aachen with id 1; both documents refer to its path [Ort: Aachen].
            Sql(orte, "CREATE TABLE orte (id INTEGER PRIMARY KEY, name TEXT); INSERT INTO orte VALUES (1, 'Aachen');");

            string dokumente = Path.Combine(Ordner, "Dokumente");
            Directory.CreateDirectory(dokumente);
            // Only this file is written; the second document's random name has no file in the
            // folder.
            File.WriteAllText(Path.Combine(dokumente, "vorhanden.pdf"), "PDF");
            string dokuVwg = Path.Combine(Ordner, "Parameter", "DokuVwg.mdb");
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(dokuVwg,
                "CREATE TABLE T_Dokumente (DokuId COUNTER PRIMARY KEY, Ordner TEXT(255), Bezeichnung TEXT(255), DateiName TEXT(255), ErstelltAm DATETIME, ErfasstAm DATETIME, " +
                "ErfasstVon TEXT(255), Bemerkung MEMO, DateiPfadOri MEMO, UDVVerweis TEXT(255), UDVSchluesselFeld TEXT(255), UDVSchluesselWert TEXT(255), ObjektBezeichner TEXT(255), " +
                "UDVTabId TEXT(255), UDVBezeichnerPfad MEMO, Aufnahmedatum DATETIME);\n" +
                "INSERT INTO T_Dokumente (Bezeichnung, DateiName, UDVTabId, UDVBezeichnerPfad) VALUES ('Plan', 'vorhanden.pdf', 'Orte', '[Ort: Aachen]');\n" +
                "INSERT INTO T_Dokumente (Bezeichnung, DateiName, UDVTabId, UDVBezeichnerPfad) VALUES ('Foto', '" + _fehlt + "', 'Orte', '[Ort: Aachen]');\n");

            string parameter = Path.Combine(Ordner, "Parameter", "syneVo.mdb");
            // Orte here has no BezeichnerPfadFeld; the documents refer to it through UDVTabId
            // 'Orte'.
            ParameterDatenbank(
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > MdbPfad', '" + dokuVwg + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > OrdnerDokumente', '" + dokumente + "');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('OrteQuelle', 'SQLite', '" + orte + "');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Para', 'Access', '" + parameter + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Orte', 'Orte', 'Ort', 'OrteQuelle', 'orte', 'SELECT id, name FROM orte', 'id', 'name', FALSE, '');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Tabellen', 'Tabellen', 'Tabelle', 'Para', 'T_Sachdaten_Tabellen', 'SELECT Id, Titel FROM T_Sachdaten_Tabellen', 'Id', 'Titel', TRUE, '');\n" +
                Feld("Orte", "id", "String", 1) + Feld("Orte", "name", "String", 2) + Feld("Tabellen", "Id", "String", 1) + Feld("Tabellen", "Titel", "String", 2) +
                Struktur("Tabellen"));
            var form = Hauptfenster(parameter, "Tabellen");
            // With the selection cleared no row is chosen; the first test selects Orte itself, the
            // second relies on the empty selection.
            form.m_DataGrid.ClearSelection();
            return form;
        }

        private IEnumerable<string> NeueDateien()
        {
            // A report from another run cannot contain this run's random file name, so the content
            // check keeps only this test's output.
            return Directory.GetFiles(Path.GetTempPath(), "FehlendeDokumentdateien_*.log").Where(f => !_alteAusgaben.Contains(f) && File.ReadAllText(f).Contains(_fehlt));
        }

        private List<string> NeueAusgaben()
        {
            // Reads each new report in full; the list is empty when the function wrote nothing.
            return NeueDateien().Select(File.ReadAllText).ToList();
        }

        public override void Dispose()
        {
            // ToList runs every content check before deletion starts.
            foreach (string datei in NeueDateien().ToList())
                File.Delete(datei);
            base.Dispose();
        }

        [Fact]
        public void FehlendeDateienDerGewaehltenTabelle()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                Waehle(form, "Id", "Orte");

                Assert.True(Sonderfunktion(form, "Dokumente: Fehlende Dateien ermitteln"));

                Assert.Empty(Meldungen);
                // Exactly one new report; Single fails on none or on several.
                string ausgabe = Assert.Single(NeueAusgaben());
                Assert.Contains("[Ort: Aachen]", ausgabe);
                Assert.Contains(_fehlt, ausgabe);
                // The present file must not be listed, so only entries without a file in the
                // document folder are reported.
                Assert.DoesNotContain("vorhanden.pdf", ausgabe);
                form.Close();
            }
        }

        [Fact]
        public void OhneGewaehlteTabelleWirdGemeldet()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                Assert.True(Sonderfunktion(form, "Dokumente: Fehlende Dateien ermitteln"));

                // Meldungen must hold exactly this one message and nothing else.
                Assert.Equal(new[] { "Bitte wählen Sie mindestens einen Datensatz!" }, Meldungen);
                Assert.Empty(NeueAusgaben());
                form.Close();
            }
        }
    }
}
