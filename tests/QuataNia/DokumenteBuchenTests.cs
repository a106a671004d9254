/*
 * Tests booking a file as a document for the selected place record. With the documents folder
 * present, the file is copied under a numbered name next to an existing file of the same name, and
 * a row goes into the .mdb T_Dokumente. Without the folder, only a message appears and no row is
 * written. Anlegen prepares the source file, the optional folder, a SQLite place table, the empty
 * document store and the parameter database, opens the window on place 7, and installs a handler
 * that fills in the file chooser. Dokumente reads the store back as "|"-joined rows.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "Dokumente buchen" über den Verteiler der Sonderfunktionen: die gewählte Datei kommt in den Ordner der
    /// Dokumentenverwaltung (bei gleichem Namen mit Zählnummer) und mit dem Bezeichnerpfad und Schlüssel des Datensatzes
    /// in T_Dokumente; fehlt der Ordner, wird gemeldet und nichts gebucht.
    /// </summary>
    public class DokumenteBuchenTests : QuataNiaTest
    {
        /// <summary>
        /// Set by Anlegen, so that Dokumente and the assertions work with the same paths.
        /// </summary>
        private string _dokuVwg, _dokumente, _datei;

        private syneVo.FormHaupt Anlegen(bool mitOrdner)
        {
            _dokuVwg = Path.Combine(Ordner, "DokuVwg.mdb");
            _dokumente = Path.Combine(Ordner, "Dokumente");
            _datei = Path.Combine(Ordner, "plan.pdf");
            // The content "Plan" lets the test tell the booked copy apart from the existing "schon
            // da" file.
            File.WriteAllText(_datei, "Plan");
            // When mitOrdner is false the folder stays absent, which is the case the second test
            // checks.
            if (mitOrdner)
            {
                Directory.CreateDirectory(_dokumente);
                // A file already named plan.pdf forces the booking to choose plan_1.pdf and leave
                // this file untouched.
                File.WriteAllText(Path.Combine(_dokumente, "plan.pdf"), "schon da");
            }
            string orte = Path.Combine(Ordner, "orte.db3");
            // Record id 7 is the key value expected later in UDVSchluesselWert.
            Sql(orte, "CREATE TABLE orte (id INTEGER PRIMARY KEY, name TEXT); INSERT INTO orte VALUES (7, 'Aachen');");
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(_dokuVwg,
                "CREATE TABLE T_Dokumente (DokuId COUNTER PRIMARY KEY, Ordner TEXT(255), Bezeichnung TEXT(255), DateiName TEXT(255), ErstelltAm DATETIME, ErfasstAm DATETIME, " +
                "ErfasstVon TEXT(255), Bemerkung MEMO, DateiPfadOri MEMO, UDVVerweis TEXT(255), UDVSchluesselFeld TEXT(255), UDVSchluesselWert TEXT(255), ObjektBezeichner TEXT(255), " +
                "UDVTabId TEXT(255), UDVBezeichnerPfad MEMO, Aufnahmedatum DATETIME);\n");
            string parameter = Path.Combine(Ordner, "Parameter", "syneVo.mdb");
            ParameterDatenbank(
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > MdbPfad', '" + _dokuVwg + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > OrdnerDokumente', '" + _dokumente + "');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('OrteQuelle', 'SQLite', '" + orte + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, NurLesen, MutterId) " +
                "VALUES ('Orte', 'Orte', 'Ort', 'OrteQuelle', 'orte', 'SELECT id, name FROM orte', 'id', 'name', FALSE, '');\n" +
                Feld("Orte", "id", "Int64", 1) + Feld("Orte", "name", "String", 2) + Struktur("Orte"));
            var form = Hauptfenster(parameter, "Orte");
            Waehle(form, "name", "Aachen");
            // The handler is in place before any special function runs, ready for the file chooser
            // that booking opens.
            DialogBedienen = f =>
            {
                // Monos Dateiauswahl: Dateiname eintragen und Öffnen drücken
                const BindingFlags privat = BindingFlags.Instance | BindingFlags.NonPublic;
                var dialog = (FileDialog)f.GetType().GetField("owner", privat).GetValue(f);
                ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", privat).GetValue(dialog)).Text = _datei;
                ((Button)typeof(FileDialog).GetField("openSaveButton", privat).GetValue(dialog)).PerformClick();
            };
            return form;
        }

        private string[] Dokumente()
        {
            // The column order fixes the expected string. For example,
            // "plan|plan_1.pdf|id|7|Orte|[Ort: Aachen]" is the name without extension, the stored
            // file name, the key field and value, the table id, and the path.
            return AccessZeilen(_dokuVwg, "SELECT Bezeichnung, DateiName, UDVSchluesselFeld, UDVSchluesselWert, UDVTabId, UDVBezeichnerPfad FROM T_Dokumente")
                .Select(z => string.Join("|", z)).ToArray();
        }

        [Fact]
        public void DateiWirdZumDatensatzGebucht()
        {
            using (syneVo.FormHaupt form = Anlegen(true))
            {
                Assert.True(Sonderfunktion(form, "Dokumente buchen"));

                Assert.Equal(new[] { "1 Dokument(e) gebucht." }, Meldungen);
                Assert.Equal(new[] { "plan|plan_1.pdf|id|7|Orte|[Ort: Aachen]" }, Dokumente());
                Assert.Equal("Plan", File.ReadAllText(Path.Combine(_dokumente, "plan_1.pdf")));
                // The earlier file keeps its content, so the booking did not overwrite it.
                Assert.Equal("schon da", File.ReadAllText(Path.Combine(_dokumente, "plan.pdf")));
                form.Close();
            }
        }

        [Fact]
        public void OhneOrdnerWirdNichtsGebucht()
        {
            using (syneVo.FormHaupt form = Anlegen(false))
            {
                Assert.True(Sonderfunktion(form, "Dokumente buchen"));

                // The message ends with the configured folder path.
                Assert.Equal(new[] { "Der Ordner der Dokumentenverwaltung ist nicht vorhanden: " + _dokumente }, Meldungen);
                // Nothing was written to the document store.
                Assert.Empty(Dokumente());
                form.Close();
            }
        }
    }
}
