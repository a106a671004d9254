// MoRE: Import eines Eingangsdatenpakets aus einer CSV-Datei, wie FormDatenImport ("MoRE: Eingangsdaten importieren") ihn ausführt.
using System;
using System.IO;
using System.Linq;
using System.Text;
using SYVELIO;
using Xunit;

namespace Tests.MoRE
{
    /// <summary>
    /// Joins the "MoRE" collection, which MoReSammlung declares with parallelization disabled, so
    /// these tests do not run alongside the other MoRE tests that open windows or copy MoRE.mdb.
    /// </summary>
    [Collection("MoRE")]
    public class DatenImportTests
    {
        /// <summary>
        /// Header row of the Analysegebiete data, 26 columns in this order; Zeile fills values by
        /// position against this array, and the Excel test writes its values into columns 1, 2 and
        /// 5 (FlächenId, Bezeichnung, Fläche).
        /// </summary>
        private static readonly string[] Spalten =
        {
            "FlächenId", "Bezeichnung", "Id Unterlieger", "Id Split", "Fläche", "Staat", "Bundesland", "Meeresgebiet",
            "Flussgebietseinheit", "Flusssystem", "Fluss", "Koordinierungsraum", "Teileinzugsgebiet", "Helcom Bezugsraum",
            "Helcom Fzg", "Helcom Monitoring", "ICPDR Bezugsraum", "TBG-Id", "TBG-Name", "TBG-Beschreibung", "BG-Id", "BG-Name",
            "FGKZ von", "FGKZ bis", "Datum", "Bemerkungen"
        };

        /// <summary>
        /// Builds one semicolon-separated data line with exactly as many fields as Spalten: missing
        /// trailing values become empty fields and values beyond the 26th are dropped; for example
        /// Zeile("1", "Oberlauf") gives "1;Oberlauf" followed by 24 empty fields, 25 separators in
        /// all.
        /// </summary>
        private static string Zeile(params string[] werte)
        {
            // The loop runs over Spalten rather than werte, which is what fixes the field count at
            // the header's length.
            return string.Join(";", Spalten.Select((s, i) => i < werte.Length ? werte[i] : ""));
        }

        /// <summary>
        /// MoRE sucht MoRE.mdb neben MoRE.dll; der Testlauf kann die Assemblies in ein Schattenverzeichnis kopieren.
        /// </summary>
        internal static void HilfsdatenbankNebenMoRE()
        {
            // Directory of the assembly that holds MoRE.DatenImport, taken from Assembly.Location,
            // which may differ from the test's base directory.
            string ziel = Path.Combine(Path.GetDirectoryName(typeof(global::MoRE.DatenImport).Assembly.Location), "MoRE.mdb");
            string quelle = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MoRE.mdb");
            // Copies only when the target is absent, so repeated calls and the case where both
            // paths are the same file do nothing; File.Copy without overwrite would otherwise
            // throw on an existing target.
            if (!File.Exists(ziel) && File.Exists(quelle))
                File.Copy(quelle, ziel);
        }

        /// <summary>
        /// Returns a configured but unstarted import; the caller runs Importieren, disposes it with
        /// using and ends or aborts the transaction on the DBFactory it passed in.
        /// </summary>
        private static global::MoRE.DatenImport Import(DBFactory db, string datei)
        {
            // Runs before every DatenImport is built, so each test that uses this helper has
            // MoRE.mdb in place.
            HilfsdatenbankNebenMoRE();
            var import = new global::MoRE.DatenImport();
            import.EinDB = db;
            import.ImportDatei = datei;
            import.EinUeberschreiben = true;
            import.IstImportFuerKKM = false;
            import.EinVariante = "0";
            import.EinDol = new Dolmetscher();
            import.EinAnwender = "test";
            import.CsvTrenner = ";";
            // EinAnwender "test" is the value the CSV test later expects in
            // angelegt_durch_anwender, and CsvTrenner ";" matches the separator Zeile writes.
            return import;
        }

        /// <summary>
        /// With id 2 already present, the two CSV rows yield one new row (id 1) and one replaced
        /// row (id 2), and the test expects each of the two counters to read 1.
        /// </summary>
        [Fact]
        public void AnalysegebieteAusCsvWerdenUebernommen()
        {
            // A Guid in "N" format (32 hex digits, no hyphens) gives each run its own temporary
            // folder, removed recursively at the end of the test.
            string ordner = Path.Combine(Path.GetTempPath(), "moreimport_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(ordner);
            using (var pg = new PgDatenbank("010_MoRE/sql/more_schema.sql"))
            {
                // Seeds id 2 with the text 'alt' so that the second CSV row hits an existing id
                // and has to replace it.
                pg.Sql("INSERT INTO eingangsdaten.t_flaechen (id, bezeichnung) VALUES (2, 'alt')");
                string datei = Path.Combine(ordner, "Analysegebiete.csv");
                // Written as UTF-8 without a byte-order mark, so the first header field reads
                // exactly "FlächenId" and the umlauts are UTF-8 encoded.
                File.WriteAllLines(datei, new[]
                {
                    string.Join(";", Spalten),
                    Zeile("1", "Oberlauf", "2", "", "12.5", "DE", "Hessen"),
                    Zeile("2", "Unterlauf", "", "", "30", "DE", "Hessen")
                }, new UTF8Encoding(false));

                var db = new DBFactory();
                // Passing db.AusStatus as the assertion message shows the connection error when
                // Verbinden returns false.
                Assert.True(db.Verbinden("Npgsql", pg.Verbindungsstring), db.AusStatus);
                using (var import = Import(db, datei))
                {
                    Assert.True(import.Importieren(), import.AusStatus);
                    Assert.Equal("ok", import.AusStatus);
                    Assert.Equal(1, import.AusAnzahlAnalysegebiete);
                    Assert.Equal(1, import.AusAnzahlAnalysegebieteAktualisiert);
                    // In this test the caller ends the transaction on the DBFactory after
                    // Importieren returns; the failure test calls TransaktionAbbrechen at the same
                    // point instead.
                    Assert.True(db.TransaktionBeenden(), db.AusStatus);
                }
                db.Dispose();

                // Ordering by id makes index 0 the row with id 1 and index 1 the row with id 2.
                var zeilen = pg.Zeilen("SELECT id, bezeichnung, id_unterlieger, flaeche, bundesland, angelegt_durch_anwender FROM eingangsdaten.t_flaechen ORDER BY id");
                Assert.Equal(2, zeilen.Count);
                Assert.Equal("Oberlauf", zeilen[0][1]);
                // Assert.Equal compares the boxed column value with a boxed int here, so it passes
                // only if id_unterlieger comes back as Int32.
                Assert.Equal(2, zeilen[0][2]);
                Assert.Equal(12.5, Convert.ToDouble(zeilen[0][3]));
                Assert.Equal("Unterlauf", zeilen[1][1]);
                Assert.Equal("Hessen", zeilen[1][4]);
                // The replaced row 2 carries the importing user, not anything left from the seeded
                // row.
                Assert.Equal("test", zeilen[1][5]);
            }
            Directory.Delete(ordner, true);
        }

        /// <summary>
        /// Same import path with an .xlsx file: sheet "Analysegebiete", headers in row 1 and one
        /// data row, with no seeded rows beforehand.
        /// </summary>
        [Fact]
        public void AnalysegebieteAusExcelWerdenUebernommen()
        {
            string ordner = Path.Combine(Path.GetTempPath(), "moreimport_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(ordner);
            using (var pg = new PgDatenbank("010_MoRE/sql/more_schema.sql"))
            {
                // ein Eingangsdatenpaket als Excel-Mappe: Blatt "Analysegebiete" mit den Spaltenköpfen in Zeile 1
                string datei = Path.Combine(ordner, "Eingangsdaten.xlsx");
                // The workbook is saved and disposed before the import opens the file.
                using (var mappe = new ClosedXML.Excel.XLWorkbook())
                {
                    var blatt = mappe.Worksheets.Add("Analysegebiete");
                    // ClosedXML cells are 1-based, hence i + 1 for the column.
                    for (int i = 0; i < Spalten.Length; i++)
                        blatt.Cell(1, i + 1).Value = Spalten[i];
                    // The id is written as a number and the name as text, so the sheet carries
                    // typed cell values rather than strings.
                    blatt.Cell(2, 1).Value = 7;
                    blatt.Cell(2, 2).Value = "Quelle";
                    blatt.Cell(2, 5).Value = 1.5;
                    mappe.SaveAs(datei);
                }

                var db = new DBFactory();
                Assert.True(db.Verbinden("Npgsql", pg.Verbindungsstring), db.AusStatus);
                using (var import = Import(db, datei))
                {
                    Assert.True(import.Importieren(), import.AusStatus);
                    Assert.Equal("ok", import.AusStatus);
                    Assert.True(db.TransaktionBeenden(), db.AusStatus);
                }
                db.Dispose();

                // Single also asserts that exactly one row was imported.
                var zeile = pg.Zeilen("SELECT id, bezeichnung, flaeche FROM eingangsdaten.t_flaechen").Single();
                Assert.Equal(7, zeile[0]);
                Assert.Equal("Quelle", zeile[1]);
                Assert.Equal(1.5, Convert.ToDouble(zeile[2]));
            }
            Directory.Delete(ordner, true);
        }

        /// <summary>
        /// Imports the "Gütemessstellen" sheet without an "ID Knoten" column while IstImportFuerKKM
        /// is false.
        /// </summary>
        [Fact]
        public void GuetemessstellenOhneKnotenspalteWerdenUebernommen()
        {
            string ordner = Path.Combine(Path.GetTempPath(), "moreimport_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(ordner);
            using (var pg = new PgDatenbank("010_MoRE/sql/more_schema.sql"))
            {
                // Creates the target table with the 13 columns that match the sheet's headers,
                // plus creator and timestamp columns.
                pg.Sql(@"CREATE TABLE immissionsmodul.t_guetemessstellen (lawa_nr text, lawa_messstelle boolean, landesnummer text,
  gewaessername text, messstellenname text, flaeche_einzugsgebiet text, rechtswert text, hochwert text, koordinatensystem text,
  bemerkungen text, bemerkung_bezugsabflusspegel text, id_analysegebiet text, faktor_analysegebiet double precision,
  angelegt_durch_anwender text, angelegt_durch_institut text, angelegt_am timestamp)");
                // Blatt "Gütemessstellen" ohne die Spalte "ID Knoten" (kein Import für KKM)
                string[] spalten =
                {
                    "LAWA-Nummer", "ist LAWA-Messstelle", "Landesnummer", "Gewässername", "Messstellenname", "Fläche Einzugsgebiet (km²)",
                    "Rechtswert", "Hochwert", "Koordinatensystem", "Bemerkungen", "Bemerkung Bezugsabflusspegel", "ID Analysegebiet",
                    "Faktor Analysegebiet"
                };
                string datei = Path.Combine(ordner, "Eingangsdaten.xlsx");
                using (var mappe = new ClosedXML.Excel.XLWorkbook())
                {
                    var blatt = mappe.Worksheets.Add("Gütemessstellen");
                    for (int i = 0; i < spalten.Length; i++)
                        blatt.Cell(1, i + 1).Value = spalten[i];
                    // Only columns 1, 4 and 5 (LAWA-Nummer, Gewässername, Messstellenname) are
                    // filled; all other cells stay empty.
                    blatt.Cell(2, 1).Value = "GM1";
                    blatt.Cell(2, 4).Value = "Rhein";
                    blatt.Cell(2, 5).Value = "Bimmen";
                    mappe.SaveAs(datei);
                }

                var db = new DBFactory();
                Assert.True(db.Verbinden("Npgsql", pg.Verbindungsstring), db.AusStatus);
                using (var import = Import(db, datei))
                {
                    bool ok = false;
                    // Importieren runs inside Schliessend so that modal windows it opens are
                    // closed; their texts are appended to the failure message. The result leaves
                    // the Action through the captured ok.
                    var meldungen = Dialoge.Schliessend(() => ok = import.Importieren());
                    Assert.True(ok, import.AusStatus + " " + string.Join(" | ", meldungen));
                    Assert.True(db.TransaktionBeenden(), db.AusStatus);
                }
                db.Dispose();

                var zeile = pg.Zeilen("SELECT lawa_nr, gewaessername, messstellenname FROM immissionsmodul.t_guetemessstellen").Single();
                // Assert.Equal on object arrays compares element by element, so each column must
                // come back as a string.
                Assert.Equal(new object[] { "GM1", "Rhein", "Bimmen" }, zeile);
            }
            Directory.Delete(ordner, true);
        }

        /// <summary>
        /// Drops the last column "Bemerkungen" from both the header and the data line, leaving 25
        /// fields each.
        /// </summary>
        [Fact]
        public void FehlendeSpalteWirdGemeldet()
        {
            string ordner = Path.Combine(Path.GetTempPath(), "moreimport_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(ordner);
            using (var pg = new PgDatenbank("010_MoRE/sql/more_schema.sql"))
            {
                // The data line is built with Zeile (26 fields), split again and cut to 25, so
                // header and data still agree in their field count.
                string datei = Path.Combine(ordner, "Analysegebiete.csv");
                // ohne die Spalte "Bemerkungen"
                File.WriteAllLines(datei, new[]
                {
                    string.Join(";", Spalten.Take(Spalten.Length - 1)),
                    string.Join(";", Zeile("1", "Oberlauf").Split(';').Take(Spalten.Length - 1))
                }, new UTF8Encoding(false));

                var db = new DBFactory();
                Assert.True(db.Verbinden("Npgsql", pg.Verbindungsstring), db.AusStatus);
                using (var import = Import(db, datei))
                {
                    // The import must report failure and put "csv-Import" into its status text.
                    Assert.False(import.Importieren());
                    Assert.Contains("csv-Import", import.AusStatus);
                    // Aborting the transaction leaves the table without rows, which the count
                    // below checks.
                    db.TransaktionAbbrechen();
                }
                db.Dispose();
                // PostgreSQL returns count(*) as bigint, so the expected value is the long 0L for
                // the boxed comparison.
                Assert.Equal(0L, pg.Wert("SELECT count(*) FROM eingangsdaten.t_flaechen"));
            }
            Directory.Delete(ordner, true);
        }
    }
}
