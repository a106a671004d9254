/*
 * Anlegen creates an SQLite table T_PROTOKOLLE with one record P1, whose key column is named by
 * schluessel. It also creates a document database and a Word template with one empty paragraph. It
 * registers the table Protokolle with the app form name "Begehungsprotokoll", marks BEMERKUNG as
 * visible in the app, and appends extra parameter SQL when given. The window opens on Protokolle
 * with Begehung selected and without write mode. Each test runs "PDF erzeugen" and checks the
 * messages, the row in T_Dokumente, and the text of the PDF read through Pdf.Text. Dispose removes
 * the run logs that mention the test folder.
 */
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;
using Xunit;

namespace Tests.QuataNia
{
    /// <summary>
    /// "UDV Apps: PDF erzeugen" über den Verteiler der Sonderfunktionen: für den gewählten Datensatz entsteht aus der
    /// Word-Vorlage (Office-Ersatz) ein PDF-Bericht mit Formularname und den App-Feldern, abgelegt in der
    /// Dokumentenverwaltung unter dem Bezeichnerpfad des Datensatzes; auf einer Tabelle ohne Spalte ID_GUID (die Berichte
    /// werden über ID_GUID der gewählten Datensätze erzeugt) wird gemeldet und kein Bericht erzeugt.
    /// </summary>
    public class UDVAppBerichtTests : QuataNiaTest
    {
        /// <summary>
        /// Rebuilt from Ordner on each read, so it always points at the current test folder.
        /// </summary>
        private string DokuVwg => Path.Combine(Ordner, "Parameter", "DokuVwg.mdb");

        /// <summary>
        /// schluessel names the key column, key field, app id field and first field. "ID_GUID"
        /// gives the success case and "NUMMER" the case with the column missing.
        /// </summary>
        private syneVo.FormHaupt Anlegen(string schluessel, string parameterZusatz = "")
        {
            string daten = Path.Combine(Ordner, "app.db3");
            // BEZEICHNERPFAD holds "[Protokoll: Begehung]", which the document row must carry
            // over.
            Sql(daten, "CREATE TABLE T_PROTOKOLLE (" + schluessel + " TEXT PRIMARY KEY, NAME TEXT, BEMERKUNG TEXT, BEZEICHNERPFAD TEXT); " +
                       "INSERT INTO T_PROTOKOLLE VALUES ('P1', 'Begehung', 'Zaun schief', '[Protokoll: Begehung]');");
            string dokumente = Path.Combine(Ordner, "Dokumente");
            Directory.CreateDirectory(dokumente);
            global::JetOleDb.JetDatenbank.SkriptAusfuehren(DokuVwg,
                "CREATE TABLE T_Dokumente (DokuId COUNTER PRIMARY KEY, Ordner TEXT(255), Bezeichnung TEXT(255), DateiName TEXT(255), ErstelltAm DATETIME, ErfasstAm DATETIME, " +
                "UDVSchluesselFeld TEXT(255), UDVSchluesselWert TEXT(255), UDVTabId TEXT(255), UDVBezeichnerPfad MEMO);\n");
            // Disposing the package at the end of the using saves Vorlage.docx, and the parameter
            // "UDV Apps > PDF > Vorlage" refers to it by file name only.
            using (var vorlage = WordprocessingDocument.Create(Path.Combine(Ordner, "Parameter", "Vorlage.docx"), DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
                vorlage.AddMainDocumentPart().Document = new W.Document(new W.Body(new W.Paragraph()));
            // The fifth Feld argument is the caption the tests use later: Waehle looks up the
            // column "Name", and the PDF line starts with "Bemerkung". parameterZusatz runs last,
            // after all fields exist.
            string parameter = ParameterDatenbank(
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > MdbPfad', '" + DokuVwg + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('DokuVwg > OrdnerDokumente', '" + dokumente + "');\n" +
                "INSERT INTO T_Allgemeine_Parameter (Name, Wert) VALUES ('UDV Apps > PDF > Vorlage', 'Vorlage.docx');\n" +
                "INSERT INTO T_Daten_Quellen (Name, Provider, Datenquelle) VALUES ('App', 'SQLite', '" + daten + "');\n" +
                "INSERT INTO T_Sachdaten_Tabellen (Id, Titel, Bezeichner, Datenquelle, Tabelle, SQL, SchlüsselFeld, BezeichnerFeld, BezeichnerPfadFeld, NurLesen, MutterId, App_FormularName, App_IdFeld) " +
                "VALUES ('Protokolle', 'Protokolle', 'Protokoll', 'App', 'T_PROTOKOLLE', 'SELECT " + schluessel + ", NAME, BEMERKUNG, BEZEICHNERPFAD FROM T_PROTOKOLLE', '" + schluessel + "', 'NAME', " +
                "'BEZEICHNERPFAD', FALSE, '', 'Begehungsprotokoll', '" + schluessel + "');\n" +
                Feld("Protokolle", schluessel, "String", 1, schluessel) + Feld("Protokolle", "NAME", "String", 2, "Name") +
                Feld("Protokolle", "BEMERKUNG", "String", 3, "Bemerkung") + Feld("Protokolle", "BEZEICHNERPFAD", "String", 4, "BEZEICHNERPFAD") + Struktur("Protokolle") +
                "UPDATE T_Sachdaten_Felder SET App_sichtbar = TRUE WHERE FeldName = 'BEMERKUNG';\n" + parameterZusatz);
            // Unlike the other test classes, this one does not switch to write mode.
            var form = Hauptfenster(parameter, "Protokolle");
            Waehle(form, "Name", "Begehung");
            return form;
        }

        public override void Dispose()
        {
            // Das Log des Laufs (Temp-Ordner) nennt die Vorlage im Ordner des Tests
            foreach (string log in Directory.GetFiles(Path.GetTempPath(), "PDFErzeugen_*.log").Where(l => File.ReadAllText(l).Contains(Ordner)))
                File.Delete(log);
            base.Dispose();
        }

        [Fact]
        public void BerichtAlsPdfInDerDokumentenverwaltung()
        {
            using (syneVo.FormHaupt form = Anlegen("ID_GUID"))
            {
                Assert.True(Sonderfunktion(form, "UDV Apps: PDF erzeugen"));

                Assert.Equal(new[] { "Bericht erzeugen erfolgreich." }, Meldungen);
                // The document file is named after the key value, UDVAppsBericht_P1.pdf. The row
                // keeps key value, table id and the path from BEZEICHNERPFAD.
                Assert.Equal(new[] { "PDF Bericht", "UDVAppsBericht_P1.pdf", "P1", "Protokolle", "[Protokoll: Begehung]" },
                    AccessZeilen(DokuVwg, "SELECT Bezeichnung, DateiName, UDVSchluesselWert, UDVTabId, UDVBezeichnerPfad FROM T_Dokumente").Single());
                // PDF text is split into lines, trimmed and stripped of empty lines, so zeilen[0]
                // is the first visible line.
                string[] zeilen = Pdf.Text(Path.Combine(Ordner, "Dokumente", "UDVAppsBericht_P1.pdf")).Split('\n').Select(z => z.Trim()).Where(z => z != "").ToArray();
                Assert.Equal("Begehungsprotokoll", zeilen[0]);
                // The visible field appears as one line that begins with its caption and ends with
                // its value.
                Assert.Contains(zeilen, z => z.StartsWith("Bemerkung") && z.EndsWith("Zaun schief"));
                form.Close();
            }
        }

        [Fact]
        public void UeberschriftfarbeMitZweiTeilenVerhindertDenBerichtNicht()
        {
            // Überschriftfarbe des Feldes mit nur zwei Teilen ("r,g" statt "r,g,b"): der Bericht entsteht trotzdem
            using (syneVo.FormHaupt form = Anlegen("ID_GUID", "ALTER TABLE T_Sachdaten_Felder ADD COLUMN App_UeberschriftFarbePDF TEXT(50);\n" +
                "UPDATE T_Sachdaten_Felder SET App_UeberschriftFarbePDF = '10,20' WHERE FeldName = 'BEMERKUNG';\n"))
            {
                Assert.True(Sonderfunktion(form, "UDV Apps: PDF erzeugen"));

                Assert.Equal(new[] { "Bericht erzeugen erfolgreich." }, Meldungen);
                Assert.True(File.Exists(Path.Combine(Ordner, "Dokumente", "UDVAppsBericht_P1.pdf")));
                form.Close();
            }
        }

        [Fact]
        public void OhneSpalteIdGuidKeinBericht()
        {
            using (syneVo.FormHaupt form = Anlegen("NUMMER"))
            {
                Assert.False(Sonderfunktion(form, "UDV Apps: PDF erzeugen"));

                // Die Spaltensuche meldet selbst, danach meldet die Funktion noch einmal.
                Assert.Equal(new[] { "kann Spalte 'ID_GUID' nicht finden!", "kann Spalte 'ID_GUID' nicht finden!" }, Meldungen);
                // The Dokumente folder stays empty, so no PDF was written.
                Assert.Empty(Directory.GetFiles(Path.Combine(Ordner, "Dokumente")));
                form.Close();
            }
        }
    }
}
