/*
 * Runs document functions stored in T_Vwg_Dokumentenfunktionen against an Access document store
 * with four entries and three files, where alt2.pdf is used by two entries. Anlegen writes a
 * SQLite umzug table mapping old key 1 to new key 5, the files, the entries and two functions:
 * LÖSCHEN for UDVTabId Alt, and Kopieren from template [Alt: ^ALT$] to [Neu: ^NEU$]. Its zusatz
 * argument lets a test put extra tables and rows into the parameter database. The window opens on
 * table Funktionen in write mode, and each test selects a function by its Beschreibung before
 * calling the dispatcher. Results are checked as paths, file lists, log rows and file contents.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "Dokumentenfunktionen: Dokumente löschen" über den Verteiler der Sonderfunktionen auf der Liste der
    /// Dokumentenfunktionen (T_Vwg_Dokumentenfunktionen): die Dokumente, die das SelectSQL der gewählten Funktion in der
    /// Dokumentenverwaltung findet, werden samt ihrer nicht mehr benutzten Dateien gelöscht und der Lauf wird
    /// protokolliert; ohne gewählte Funktion wird gemeldet und nichts gelöscht. "Dokumentenfunktionen ausführen" mit einer
    /// Funktion "Kopieren" kopiert die Dokumente, die die Quell-Vorlage mit den Werten des SelectSQL der Datenquelle findet,
    /// nach der Ziel-Vorlage (Eintrag und Datei).
    /// </summary>
    public class DokumentenfunktionenTests : QuataNiaTest
    {
        /// <summary>
        /// Set by each Anlegen call; the move test builds its project store before calling Anlegen
        /// and reads _dokuVwg afterwards.
        /// </summary>
        private string _parameter, _dokuVwg, _dokumente, _umzug;

        private syneVo.FormHaupt Anlegen(string zusatz = "")
        {
            _parameter = Path.Combine(Ordner, "Parameter", "syneVo.mdb");
            _dokuVwg = Path.Combine(Ordner, "Parameter", "DokuVwg.mdb");
            _dokumente = Path.Combine(Ordner, "Dokumente");
            Directory.CreateDirectory(_dokumente);
            _umzug = Path.Combine(Ordner, "umzug.db3");
            // One mapping row, alt 1 to neu 5; there is none for alt 2, so [Alt: 2] is never
            // copied or moved.
            Sql(_umzug, "CREATE TABLE umzug (alt TEXT, neu TEXT); INSERT INTO umzug VALUES ('1', '5');");
            // Each file holds its own name as text, so a copied file's source can be told from its
            // content.
            foreach (string datei in new[] { "alt1.pdf", "alt2.pdf", "neu.pdf" })
                File.WriteAllText(Path.Combine(_dokumente, datei), datei);
            // DokuIds 1 to 4 follow insertion order; alt2.pdf belongs both to [Alt: 2] and to
            // [Neu: 2], which decides whether deleting the Alt entries may remove the file.
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(_dokuVwg,
                "CREATE TABLE T_Dokumente (DokuId COUNTER PRIMARY KEY, Ordner TEXT(255), Bezeichnung TEXT(255), DateiName TEXT(255), ErstelltAm DATETIME, ErfasstAm DATETIME, " +
                "ErfasstVon TEXT(255), Bemerkung MEMO, DateiPfadOri MEMO, UDVVerweis TEXT(255), UDVSchluesselFeld TEXT(255), UDVSchluesselWert TEXT(255), ObjektBezeichner TEXT(255), " +
                "UDVTabId TEXT(255), UDVBezeichnerPfad MEMO, Aufnahmedatum DATETIME, verschluesselt BIT DEFAULT 0);\n" +
                "INSERT INTO T_Dokumente (DateiName, UDVTabId, UDVBezeichnerPfad) VALUES ('alt1.pdf', 'Alt', '[Alt: 1]');\n" +
                "INSERT INTO T_Dokumente (DateiName, UDVTabId, UDVBezeichnerPfad) VALUES ('alt2.pdf', 'Alt', '[Alt: 2]');\n" +
                "INSERT INTO T_Dokumente (DateiName, UDVTabId, UDVBezeichnerPfad) VALUES ('neu.pdf', 'Neu', '[Neu: 1]');\n" +
                "INSERT INTO T_Dokumente (DateiName, UDVTabId, UDVBezeichnerPfad) VALUES ('alt2.pdf', 'Neu', '[Neu: 2]');\n");
            // The delete function's SelectSQL returns the Alt entries; the copy function fills
            // ^ALT$ and ^NEU$ from the columns alt and neu of its source, so the row 1, 5 gives
            // source [Alt: 1], target [Neu: 5] and file neu5.pdf.
            ParameterDatenbank(zusatz +
                "INSERT INTO T_Vwg_Dokumentenfunktionen (Aktiv, Thema, Beschreibung, Funktion, SelectSQL) VALUES (TRUE, 'Aufräumen', 'Alte Dokumente', 'LÖSCHEN', 'SELECT DokuId, DateiName FROM T_Dokumente WHERE UDVTabId = ''Alt''');\n" +
                "INSERT INTO T_Vwg_Dokumentenfunktionen (Aktiv, Thema, Beschreibung, Funktion, Datenquelle, SelectSQL, QuelleUDVBezeichnerPfad, ZielUDVBezeichnerPfad, ZielUDVTabId, ZielDatei) " +
                "VALUES (TRUE, 'Umzug', 'Neue Orte', 'Kopieren', 'Umzug', 'SELECT alt, neu FROM umzug', '[Alt: ^ALT$]', '[Neu: ^NEU$]', 'Neu', 'neu^NEU$.pdf');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Umzug', 'SQLite', '" + _umzug + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > MdbPfad', '" + _dokuVwg + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > OrdnerDokumente', '" + _dokumente + "');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('Para', 'Access', '" + _parameter + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Funktionen', 'Funktionen', 'Funktion', 'Para', 'T_Vwg_Dokumentenfunktionen', 'SELECT Id, Thema, Beschreibung FROM T_Vwg_Dokumentenfunktionen', 'Id', 'Beschreibung', FALSE, '');\n" +
                Feld("Funktionen", "Id", "Int64", 1) + Feld("Funktionen", "Thema", "String", 2) + Feld("Funktionen", "Beschreibung", "String", 3) + Struktur("Funktionen"));
            var form = Hauptfenster(_parameter, "Funktionen");
            Schreibmodus(form);
            return form;
        }

        [Fact]
        public void GefundeneDokumenteWerdenGeloescht()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                // The delete function is the first row inserted, and the log row is expected to
                // carry IdFunktion 1 for it.
                Waehle(form, "Beschreibung", "Alte Dokumente");

                Assert.True(Sonderfunktion(form, "Dokumentenfunktionen: Dokumente löschen"));

                Assert.Equal(new[] { "Dokumentenfunktionen ausgeführt." }, Meldungen);
                // Both Alt entries are removed while both Neu entries stay.
                Assert.Equal(new[] { "[Neu: 1]", "[Neu: 2]" }, Bezeichnerpfade(_dokuVwg));
                // alt2.pdf gehört noch zu einem anderen Eintrag und bleibt
                Assert.Equal(new[] { "alt2.pdf", "neu.pdf" }, Directory.GetFiles(_dokumente).Select(Path.GetFileName).OrderBy(n => n));
                // One log row for function 1 with status OK.
                Assert.Equal(new[] { "1|OK" }, AccessZeilen(_parameter, "SELECT IdFunktion, Status FROM T_Vwg_Dokumentenfunktionen_Log").Select(z => string.Join("|", z)));
                form.Close();
            }
        }

        [Fact]
        public void OhneGewaehlteFunktionWirdNichtsGeloescht()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                // With no row selected, the function may only report.
                form.m_DataGrid.ClearSelection();

                Assert.True(Sonderfunktion(form, "Dokumentenfunktionen: Dokumente löschen"));

                Assert.Equal(new[] { "Bitte wählen Sie mindestens einen Datensatz!" }, Meldungen);
                // All four entries and all three files must remain.
                Assert.Equal(4, Bezeichnerpfade(_dokuVwg).Length);
                Assert.Equal(3, Directory.GetFiles(_dokumente).Length);
                form.Close();
            }
        }

        [Fact]
        public void DokumenteWerdenNachVorlageKopiert()
        {
            using (syneVo.FormHaupt form = Anlegen())
            {
                Waehle(form, "Beschreibung", "Neue Orte");

                Assert.True(Sonderfunktion(form, "Dokumentenfunktionen ausführen"));

                Assert.Equal(new[] { "Dokumentenfunktionen ausgeführt." }, Meldungen);
                // Only [Alt: 1] has a mapping row, so exactly one entry, [Neu: 5] with neu5.pdf,
                // is added and every existing entry keeps its row.
                Assert.Equal(new[] { "[Alt: 1]|alt1.pdf", "[Alt: 2]|alt2.pdf", "[Neu: 1]|neu.pdf", "[Neu: 2]|alt2.pdf", "[Neu: 5]|neu5.pdf" },
                             AccessZeilen(_dokuVwg, "SELECT UDVBezeichnerPfad, DateiName FROM T_Dokumente ORDER BY UDVBezeichnerPfad").Select(z => string.Join("|", z)));
                // The content alt1.pdf proves the new file was copied from the source, and the
                // source file must still exist.
                Assert.Equal("alt1.pdf", File.ReadAllText(Path.Combine(_dokumente, "neu5.pdf")));
                Assert.True(File.Exists(Path.Combine(_dokumente, "alt1.pdf")));
                form.Close();
            }
        }

        [Fact]
        public void VerschiebenInEineHerkunftLoeschtDenQuelleintrag()
        {
            // A second project folder with its own cvUDV parameter database and a document store
            // holding one foreign entry; zusatz registers it as origin Projekt.
            string projekt = Path.Combine(Ordner, "Projekt");
            string projektDokuVwg = Path.Combine(projekt, "Dokumentenverwaltung", "cvDokuVwg.mdb");
            Directory.CreateDirectory(Path.Combine(projekt, "cvUDV"));
            Directory.CreateDirectory(Path.Combine(projekt, "Dokumentenverwaltung", "Dokumente"));
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(Path.Combine(projekt, "cvUDV", "cvUDV.mdb"), "CREATE TABLE T_Allgemeine_Parameter (Name TEXT(255), Wert TEXT(255));\n");
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(projektDokuVwg,
                "CREATE TABLE T_Dokumente (DokuId COUNTER PRIMARY KEY, Ordner TEXT(255), Bezeichnung TEXT(255), DateiName TEXT(255), ErstelltAm DATETIME, ErfasstAm DATETIME, " +
                "ErfasstVon TEXT(255), Bemerkung MEMO, DateiPfadOri MEMO, UDVVerweis TEXT(255), UDVSchluesselFeld TEXT(255), UDVSchluesselWert TEXT(255), ObjektBezeichner TEXT(255), " +
                "UDVTabId TEXT(255), UDVBezeichnerPfad MEMO, Aufnahmedatum DATETIME, verschluesselt BIT DEFAULT 0);\n" +
                "INSERT INTO T_Dokumente (DateiName, UDVTabId, UDVBezeichnerPfad) VALUES ('fremd.pdf', 'Fremd', '[Fremd: 1]');\n");
            // zusatz adds the origin table pointing Projekt at this folder and a Verschieben
            // function whose SelectSQL also returns OBJEKTHERKUNFT 'Projekt', so each found
            // document goes to that project.
            using (syneVo.FormHaupt form = Anlegen(
                "CREATE TABLE T_Vwg_AppHerkunft (Herkunft TEXT(255), ProjektOrdner TEXT(255), ProjektOrdnerSYVELIO TEXT(255));\n" +
                "INSERT INTO T_Vwg_AppHerkunft VALUES ('Projekt', '" + projekt + "', '" + projekt + "');\n" +
                "INSERT INTO T_Vwg_Dokumentenfunktionen (Aktiv, Thema, Beschreibung, Funktion, Datenquelle, SelectSQL, QuelleUDVBezeichnerPfad, ZielUDVBezeichnerPfad, ZielUDVTabId, ZielDatei) " +
                "VALUES (TRUE, 'Umzug', 'Ins Projekt', 'Verschieben', 'Umzug', 'SELECT alt, neu, ''Projekt'' AS OBJEKTHERKUNFT FROM umzug', '[Alt: ^ALT$]', '[Neu: ^NEU$]', 'Neu', 'neu^NEU$.pdf');\n"))
            {
                Waehle(form, "Beschreibung", "Ins Projekt");

                Assert.True(Sonderfunktion(form, "Dokumentenfunktionen ausführen"));

                Assert.Equal(new[] { "Dokumentenfunktionen ausgeführt." }, Meldungen);
                // The moved [Alt: 1] entry is removed from the local store; [Alt: 2], without a
                // mapping, stays.
                Assert.Equal(new[] { "[Alt: 2]", "[Neu: 1]", "[Neu: 2]" }, Bezeichnerpfade(_dokuVwg));
                // The project store keeps its own entry and gains [Neu: 5].
                Assert.Equal(new[] { "[Fremd: 1]", "[Neu: 5]" }, Bezeichnerpfade(projektDokuVwg));
                // The file arrives in the project's document folder under the target name, and the
                // local alt1.pdf must be gone.
                Assert.Equal("alt1.pdf", File.ReadAllText(Path.Combine(projekt, "Dokumentenverwaltung", "Dokumente", "neu5.pdf")));
                Assert.False(File.Exists(Path.Combine(_dokumente, "alt1.pdf")));
                form.Close();
            }
        }
    }
}
