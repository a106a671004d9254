// Entwicklerwerkzeug 012 (PRJ_MoRE_Uebersetzung_Developer): Konfigurations-mdb, CSV- und Excel-Importvorlagen über
// T_Dolmetscher ins Englische übersetzen, Nachbereitung der Filternamen. Die .mdb-Dateien laufen über den Jet-Ersatz,
// die Excel-Vorlagen über den Office-Ersatz und den Excel-Teil des Jet-Ersatzes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using PRJ_MoRE_Uebersetzung_Developer;
using Tests.Gleisanlagen;
using Xunit;

namespace Tests.UebersetzungDeveloper
{
    /// <summary>
    /// xUnit creates a new instance for each test and calls Dispose after it, so every test works
    /// in its own fresh folder.
    /// </summary>
    public class UebersetzungDeveloperTests : IDisposable
    {
        /// <summary>
        /// Every path built by Datei lies in this folder, and the folder is released in Dispose.
        /// </summary>
        private readonly Arbeitsordner _ordner = new Arbeitsordner();

        public void Dispose()
        {
            _ordner.Dispose();
        }

        private string Datei(string name) => Path.Combine(_ordner.Pfad, name);

        /// <summary>
        /// Every scenario that translates anything uses this table. A row maps a German term to its
        /// English one within a Kontext; the tests use the Kontext values Importdateien,
        /// Importdateien &gt; Kommentare and Systemtabellen.
        /// </summary>
        private static readonly string Dolmetscher = "CREATE TABLE T_Dolmetscher (ID COUNTER PRIMARY KEY, Kontext TEXT(255), Deutsch TEXT(255), Englisch TEXT(255))";

        /// <summary>Deutsche Konfigurations-mdb mit den Tabellen und Feldern, die UebersetzeDeveloper umstellt.</summary>
        private void Konfiguration(string datei)
        {
            // Each table is listed with its German text fields. The statement built below adds an
            // English twin with the suffix _eng for every one of those fields.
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
            var befehle = new List<string> { Dolmetscher };
            // Names are wrapped in brackets, and each field f yields "[f] MEMO, [f_eng] MEMO". For
            // T_Tabellen_Struktur this gives "CREATE TABLE T_Tabellen_Struktur (ID COUNTER PRIMARY
            // KEY, [Titel] MEMO, [Titel_eng] MEMO)". T_Dolmetscher is created here but stays
            // empty.
            befehle.AddRange(tabellen.Select(t => "CREATE TABLE " + t.Key + " (ID COUNTER PRIMARY KEY, " +
                                                   string.Join(", ", t.Value.Select(f => "[" + f + "] MEMO, [" + f + "_eng] MEMO")) + ")"));
            befehle.Add("INSERT INTO T_Tabellen_Struktur (Titel, Titel_eng) VALUES ('Kläranlagen', 'Sewage treatment plants')");
            // This row has no Titel_eng, so the test expects its German title to remain in the
            // English copy.
            befehle.Add("INSERT INTO T_Tabellen_Struktur (Titel) VALUES ('Ohne Übersetzung')");
            befehle.Add("INSERT INTO T_Sachdaten_Tabellen (Titel, Titel_eng, SQL, SQL_eng) VALUES ('Einleiter', 'Discharger', 'SELECT * FROM einleiter', 'SELECT * FROM discharger')");
            befehle.Add("INSERT INTO T_Sachdaten_Pruefungen (Meldung, Meldung_eng) VALUES ('Wert fehlt', 'Value missing')");
            Arbeitsordner.MdbAnlegen(datei, befehle);
        }

        [Fact]
        public void KonfigurationsMdbWirdUebersetzt()
        {
            Konfiguration(Datei("cvUDV.mdb"));
            bool ok = false;

            // The English copy is expected in the given folder as cvUDV_Englisch1.mdb.
            var meldungen = Arbeitsordner.MeldungenSchliessend(() => ok = new Haupt().UebersetzeAlleTabellen(new FileInfo(Datei("cvUDV.mdb")), _ordner.Pfad, "Englisch", "MoRE"));

            Assert.True(ok);
            // Nur die Anzeige des Init-Ergebnisses, keine Fehlermeldung
            Assert.Equal(new[] { "ok" }, meldungen.Select(m => m.Substring(m.LastIndexOf('\n') + 1)));
            string englisch = Datei("cvUDV_Englisch1.mdb");
            Assert.Equal(new[] { "Sewage treatment plants", "Ohne Übersetzung" }, Arbeitsordner.MdbWerte(englisch, "SELECT Titel FROM T_Tabellen_Struktur ORDER BY ID"));
            // The translated SQL field replaces the German SQL statement as a whole.
            Assert.Equal(new[] { "SELECT * FROM discharger" }, Arbeitsordner.MdbWerte(englisch, "SELECT SQL FROM T_Sachdaten_Tabellen"));
            Assert.Equal(new[] { "Value missing" }, Arbeitsordner.MdbWerte(englisch, "SELECT Meldung FROM T_Sachdaten_Pruefungen"));
            // Die deutsche Datenbank bleibt, wie sie war
            Assert.Equal(new[] { "Kläranlagen", "Ohne Übersetzung" }, Arbeitsordner.MdbWerte(Datei("cvUDV.mdb"), "SELECT Titel FROM T_Tabellen_Struktur ORDER BY ID"));
        }

        [Fact]
        public void FalscheSpracheWirdAbgewiesen()
        {
            Konfiguration(Datei("cvUDV.mdb"));
            bool ok = true;

            // Passing the source language "Deutsch" as the target is rejected, and the call
            // returns false with a single message.
            var meldungen = Arbeitsordner.MeldungenSchliessend(() => ok = new Haupt().UebersetzeAlleTabellen(new FileInfo(Datei("cvUDV.mdb")), _ordner.Pfad, "Deutsch", "MoRE"));

            Assert.False(ok);
            Assert.Equal(new[] { "Sprache falsch gesetzt!?" }, meldungen);
            // Die Kopie ist angelegt, aber nicht übersetzt
            Assert.Equal(new[] { "Kläranlagen", "Ohne Übersetzung" }, Arbeitsordner.MdbWerte(Datei("cvUDV_Deutsch1.mdb"), "SELECT Titel FROM T_Tabellen_Struktur ORDER BY ID"));
        }

        [Fact]
        public void CsvVorlagenKopfzeileWirdUebersetzt()
        {
            Arbeitsordner.MdbAnlegen(Datei("cvUDV.mdb"), new[]
            {
                Dolmetscher,
                "INSERT INTO T_Dolmetscher (Kontext, Deutsch, Englisch) VALUES ('Importdateien', 'Kläranlagen', 'Sewage_plants')",
                "INSERT INTO T_Dolmetscher (Kontext, Deutsch, Englisch) VALUES ('Importdateien', 'Einwohnerwerte', 'Population equivalents')"
            });
            Directory.CreateDirectory(Datei("csv"));
            Directory.CreateDirectory(Datei("ziel"));
            // The template has a header row and one data row; only the header is expected to
            // survive.
            File.WriteAllText(Path.Combine(Datei("csv"), "Kläranlagen.csv"), "Name,Einwohnerwerte,Jahr\nKA Nord,12000,2020\n");

            // The target folder is passed as a string that ends in a directory separator.
            bool ok = new Haupt().UebersetzeCSVImportVorlagen(new FileInfo(Datei("cvUDV.mdb")), new DirectoryInfo(Datei("csv")), "Englisch", Datei("ziel") + Path.DirectorySeparatorChar);

            Assert.True(ok);
            // Die Vorlage behält nur die übersetzte Kopfzeile; ein unbekannter Begriff bleibt deutsch und wird nachgetragen
            Assert.Equal("Name,Population equivalents,Jahr", File.ReadAllText(Path.Combine(Datei("ziel"), "Sewage_plants.csv")));
            // "Jahr" has no dictionary entry. It is expected as a new T_Dolmetscher row whose
            // Englisch is NULL, ready to be filled in later.
            Assert.Contains("Jahr", Arbeitsordner.MdbWerte(Datei("cvUDV.mdb"), "SELECT Deutsch FROM T_Dolmetscher WHERE Englisch IS NULL"));
        }

        [Fact]
        public void ExcelVorlageWirdUebersetzt()
        {
            // The Kontext value "Importdateien > Kommentare" separates the translation of the cell
            // comment from the header terms.
            Arbeitsordner.MdbAnlegen(Datei("cvUDV.mdb"), new[]
            {
                Dolmetscher,
                "INSERT INTO T_Dolmetscher (Kontext, Deutsch, Englisch) VALUES ('Importdateien', 'Kläranlagen', 'Sewage plants')",
                "INSERT INTO T_Dolmetscher (Kontext, Deutsch, Englisch) VALUES ('Importdateien', 'Einwohnerwerte', 'Population equivalents')",
                "INSERT INTO T_Dolmetscher (Kontext, Deutsch, Englisch) VALUES ('Importdateien > Kommentare', 'laut Bescheid', 'according to the permit')"
            });
            string vorlage = Datei("Vorlage.xlsx");
            // The sheet name, both header cells and the comment on B1 are the German texts to
            // translate. Row 2 holds data that must come through unchanged.
            using (var mappe = new XLWorkbook())
            {
                var blatt = mappe.AddWorksheet("Kläranlagen");
                blatt.Cell("A1").Value = "Name";
                blatt.Cell("B1").Value = "Einwohnerwerte";
                blatt.Cell("B1").Comment.AddText("laut Bescheid");
                blatt.Cell("A2").Value = "KA Nord";
                blatt.Cell("B2").Value = 12000;
                mappe.SaveAs(vorlage);
            }
            bool ok = false;

            // The result is written next to the template, with the language appended to the file
            // name.
            var meldungen = Arbeitsordner.MeldungenSchliessend(() => ok = new Haupt().UebersetzeImportVorlage(new FileInfo(Datei("cvUDV.mdb")), new List<FileInfo> { new FileInfo(vorlage) }, "Englisch"));

            // If the call fails, the collected messages become the assertion text, so the cause
            // shows in the test output.
            Assert.True(ok, string.Join("\n", meldungen));
            // Exactly one message is expected: the save notice with the full output path.
            Assert.Equal(new[] { "Vorlage gespeichert unter\n\n" + Datei("Vorlage_Englisch.xlsx") }, meldungen);
            using (var mappe = new XLWorkbook(Datei("Vorlage_Englisch.xlsx")))
            {
                // Single also checks that the output still holds exactly one sheet.
                var blatt = mappe.Worksheets.Single();
                Assert.Equal("Sewage plants", blatt.Name);
                // "Name" has no dictionary entry and keeps its German text.
                Assert.Equal("Name", blatt.Cell("A1").GetString());
                Assert.Equal("Population equivalents", blatt.Cell("B1").GetString());
                Assert.Equal("according to the permit", blatt.Cell("B1").Comment.Text);
                Assert.Equal("KA Nord", blatt.Cell("A2").GetString());
            }
        }

        [Fact]
        public void NachbereitungErsetztBegriffeInFilternamen()
        {
            // Of the two filters, the first has no English name and the second already has one.
            // The dictionary holds both German terms found in the first filter's name.
            Arbeitsordner.MdbAnlegen(Datei("cvUDV_Englisch.mdb"), new[]
            {
                Dolmetscher,
                "CREATE TABLE T_Vwg_Filter (ID COUNTER PRIMARY KEY, Name MEMO, Name_eng MEMO)",
                "INSERT INTO T_Vwg_Filter (Name) VALUES ('Zink in Kläranlagen')",
                "INSERT INTO T_Vwg_Filter (Name, Name_eng) VALUES ('Blei', 'Lead (Pb)')",
                "INSERT INTO T_Dolmetscher (Kontext, Deutsch, Englisch) VALUES ('Systemtabellen', 'Zink', 'zinc')",
                "INSERT INTO T_Dolmetscher (Kontext, Deutsch, Englisch) VALUES ('Systemtabellen', 'Kläranlagen', 'sewage treatment plants')"
            });

            bool ok = false;
            var meldungen = Arbeitsordner.MeldungenSchliessend(() => ok = new Nachbereitung().Nachbereitung_Main("Englisch"));

            Assert.True(ok);
            // Besides the result, the run must not show a single message.
            Assert.Empty(meldungen);
            // Ein leerer englischer Name wird aus dem deutschen gefüllt und dann Begriff für Begriff ersetzt
            Assert.Equal(new[] { "zinc in sewage treatment plants", "Lead (Pb)" }, Arbeitsordner.MdbWerte(Datei("cvUDV_Englisch.mdb"), "SELECT Name_eng FROM T_Vwg_Filter ORDER BY ID"));
        }

        [Fact]
        public void NachbereitungOhneDolmetscherBehaeltBegriffe()
        {
            // The database has only the filter table, with no T_Dolmetscher at all, and the run
            // must still succeed.
            Arbeitsordner.MdbAnlegen(Datei("cvUDV_Englisch.mdb"), new[]
            {
                "CREATE TABLE T_Vwg_Filter (ID COUNTER PRIMARY KEY, Name MEMO, Name_eng MEMO)",
                "INSERT INTO T_Vwg_Filter (Name) VALUES ('Zink in Kläranlagen')"
            });

            bool ok = false;
            var meldungen = Arbeitsordner.MeldungenSchliessend(() => ok = new Nachbereitung().Nachbereitung_Main("Englisch"));

            Assert.True(ok, string.Join("\n", meldungen));
            // Ohne T_Dolmetscher gibt es keine Übersetzung: die Begriffe bleiben im Namen
            Assert.Equal(new[] { "Zink in Kläranlagen" }, Arbeitsordner.MdbWerte(Datei("cvUDV_Englisch.mdb"), "SELECT Name_eng FROM T_Vwg_Filter"));
        }

        [Fact]
        public void CsvVorlageOhneDolmetscherBehaeltKopfzeile()
        {
            // The database is created with no tables at all, not even T_Dolmetscher.
            Arbeitsordner.MdbAnlegen(Datei("cvUDV.mdb"), new string[0]);
            Directory.CreateDirectory(Datei("csv"));
            Directory.CreateDirectory(Datei("ziel"));
            File.WriteAllText(Path.Combine(Datei("csv"), "Kläranlagen.csv"), "Name,Einwohnerwerte,Jahr\nKA Nord,12000,2020\n");

            bool ok = new Haupt().UebersetzeCSVImportVorlagen(new FileInfo(Datei("cvUDV.mdb")), new DirectoryInfo(Datei("csv")), "Englisch", Datei("ziel") + Path.DirectorySeparatorChar);

            Assert.True(ok);
            // Ohne T_Dolmetscher bleiben Dateiname und Kopfzeile deutsch
            Assert.Equal("Name,Einwohnerwerte,Jahr", File.ReadAllText(Path.Combine(Datei("ziel"), "Kläranlagen.csv")));
        }
    }
}
