/*
 * Builds a small SQLite database, runs Haltungsbestandsprotokoll.SQLite.Protokollerstellen for
 * chosen inspection numbers and reads the produced PDFs back to check file names, page counts and
 * printed text. DatenbankAnlegen gives every report test the same parameter set 'Standard', head
 * attributes, columns and two inspections, and each test then changes rows with further SQL before
 * generating. For the position symbols, ZeilenUndKurvenJeSeite, Kurven and Zahl walk the PDF
 * content streams with PDFsharp and count the 'c' curve operators per page or read their
 * coordinates. These counts and coordinates are compared with row counts or with the header box
 * that pdftotext reports. The last test switches the thread culture to de-DE and checks that
 * entering a flushing twice for the same Haltung stores one row.
 */
using System.Collections.Generic;
using System.IO;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using syvaVio.HaltungsbestandsProtokolle;
using Xunit;

namespace Tests.syvaVio
{
    /// <summary>
    /// Haltungsbestandsprotokoll (Kanal) aus einer SQLite-Datenbank: Parametersatz, Spalten, Kopfattribute,
    /// Inspektion mit Zuständen → PDF; das PDF wird wieder gelesen (PDFsharp, Text mit pdftotext).
    /// </summary>
    public class HaltungsbestandsprotokollTests
    {
        /// <summary>
        /// Every report table name is built by appending to this prefix, and the parameter table
        /// carries the prefix alone.
        /// </summary>
        private const string Basis = "RennoLix > Verwaltung > Haltungsbestandsprotokolle";

        /// <summary>
        /// Creates every table the report reads in the file db: inspections 4711 and 4712 (INSP-1,
        /// INSP-2), parameter set PARA-1 named 'Standard', three head attributes, four columns and
        /// the conditions. anzahlZustaende condition rows go to INSP-1, and two more rows always go
        /// to INSP-2.
        /// </summary>
        private static void DatenbankAnlegen(string db, int anzahlZustaende)
        {
            // The head attribute K3 (LAYERNAME) has 'NEIN' in its display column, which the report
            // tests rely on when they expect no 'Layer' in the PDF. The conditions query is stored
            // as a general parameter and contains the token ^MutterIdKlausel, which is not valid
            // SQLite as written, so the query can only run after that token has been replaced.
            var sql = new List<string>
            {
                "CREATE TABLE [" + Basis + " > SoFu > aktuelleInspektionen] (ENUM TEXT, ID_GUID TEXT)",
                "INSERT INTO [" + Basis + " > SoFu > aktuelleInspektionen] VALUES ('4711', 'INSP-1'), ('4712', 'INSP-2')",
                "CREATE TABLE [" + Basis + " > SoFu > InspektionenHaltungenLeitungen > SQLite] (ID_GUID TEXT, HALTUNGSNUMMER TEXT, HI101_INSPEKTIONSRICHTUNG TEXT, SO_NUMMER TEXT, SU_NUMMER TEXT, HI104_INSPEKTIONSDATUM TEXT, ENUM TEXT, LAYERNAME TEXT, STRASSE TEXT)",
                "INSERT INTO [" + Basis + " > SoFu > InspektionenHaltungenLeitungen > SQLite] VALUES ('INSP-1', 'H-4711', 'in Fließrichtung', 'S-10', 'S-11', '03.05.2021 00:00:00', '4711', 'Kanal', 'Lindenstraße'), ('INSP-2', 'H-4712', 'gegen Fließrichtung', 'S-11', 'S-12', '04.05.2021 00:00:00', '4712', 'Kanal', 'Ahornweg')",
                "CREATE TABLE [" + Basis + "] (ID_GUID TEXT, Name TEXT, Bemerkungen TEXT, Bereichsbreite TEXT, [Kopf Zeilenabstand (px)] INTEGER, [Seitenrand links (px)] INTEGER, [Seitenrand oben (px)] INTEGER, [Seitenrand rechts (px)] INTEGER, [Seitenrand unten (px)] INTEGER, [Station: Anzahl Dezimalstellen] INTEGER, [Text einrücken] REAL, [Text Fußzeile] TEXT, [Text Inhalt] TEXT, [Text Stil] TEXT, [Texthöhe (px)] REAL, [Texthöhe Kopf (px)] REAL, [Überschriften] TEXT)",
                "INSERT INTO [" + Basis + "] VALUES ('PARA-1', 'Standard', '', '20', 4, 40, 40, 40, 40, 2, 0, '{Erstellt_Am} {Bestandsprotokoll} {Seite}', '', 'Arial', 8, 9, '')",
                "CREATE TABLE [" + Basis + " > Kopfattribute] (ID_GUID TEXT, ID_PARA TEXT, [FeldName Oracle] TEXT, [Bezeichnung in HBG] TEXT, [Anzeige in HBG] TEXT, Reihenfolge TEXT)",
                "INSERT INTO [" + Basis + " > Kopfattribute] VALUES ('K1', 'PARA-1', 'HALTUNGSNUMMER', 'Haltung', 'JA', '1'), ('K2', 'PARA-1', 'STRASSE', 'Straße', 'JA', '2'), ('K3', 'PARA-1', 'LAYERNAME', 'Layer', 'NEIN', '3')",
                "CREATE TABLE [" + Basis + " > SoFu > Spalten] (ID_GUID TEXT, ID_PARA TEXT, SPALTE_UEBERSCHRIFT TEXT, REIHENFOLGE INTEGER, SPALTE_INHALT1 TEXT, SPALTE_INHALT2 TEXT, SPALTE_INHALT3 TEXT, SPALTE_INHALT4 TEXT, SPALTE_INHALT5 TEXT, SPALTE_INHALT6 TEXT)",
                "INSERT INTO [" + Basis + " > SoFu > Spalten] VALUES ('S1', 'PARA-1', 'Station', 1, 'HZ001_STATION', '', '', '', '', ''), ('S2', 'PARA-1', 'Kode', 2, 'KODE_GESAMT', '', '', '', '', ''), ('S3', 'PARA-1', 'Lage', 3, 'POSITION_VON_BIS_GRAFISCH', '', '', '', '', ''), ('S4', 'PARA-1', 'Beschreibung', 4, 'HAUPTKODE_TEXT', 'CHARAKTERISIERUNG1_TEXT', '', '', '', '')",
                "CREATE TABLE [_UDV:T_Allgemeine_Parameter] (Name TEXT, Wert TEXT)",
                "INSERT INTO [_UDV:T_Allgemeine_Parameter] VALUES ('RennoLix > Haltungsbestandsprotokolle > Zustände SQLite', 'SELECT * FROM T_Zustaende hz WHERE 1 = 1 ^MutterIdKlausel ORDER BY hz.HZ001_STATION')",
                @"CREATE TABLE T_Zustaende (ID_GUID TEXT, ID_HALTUNGSINSPEKTION TEXT, HZ001_STATION REAL, KODE_GESAMT TEXT, HAUPTKODE_TEXT TEXT, CHARAKTERISIERUNG1_TEXT TEXT, CHARAKTERISIERUNG2_TEXT TEXT,
                  HZ003_QUANTIFIZIERUNG1 TEXT, HZ004_QUANTIFIZIERUNG2 TEXT, HZ006_POSITION_VON TEXT, HZ007_POSITION_NACH TEXT, TIMECODE TEXT, HZ009_BILDNAME TEXT, HZ011_VERBINDUNG TEXT,
                  HZ012_AUSKLEIDUNG TEXT, HZ016_PUNKTUELLE_REPARATUR TEXT, HZ017_STANDARDISIERTEANMERKUNG TEXT, HZ005_STRECKENSCHADEN TEXT, HZ005_STRECKENSCHADEN_SCHL TEXT,
                  HZ902_STRECKENSCHADEN_LFDNR TEXT, HZ903_GRUNDABBRUCH TEXT, HZ904_VERFAHRENSANIERUNG TEXT, HZ905_FOTOSPEICHERMEDIUM TEXT, HZ906_FOTONUMMER TEXT,
                  HZ908_INSPEKTIONSRICHTUNG TEXT, HZ997_PLATZHALTERKAMERASPEZKEN TEXT, HZ998_DOKUMENT TEXT, HZ999_BEMERKUNG TEXT, POSITION_VON_BIS TEXT,
                  HZ900_QUANTIFIZIERUNG1_TEXT TEXT, HZ901_QUANTIFIZIERUNG2_TEXT TEXT, DWA TEXT, ISYBAU TEXT, ATV TEXT, TEXT_FARBE TEXT, DARSTELLEN TEXT)",
            };
            // The loop writes anzahlZustaende + 2 rows; with anzahlZustaende = 3 these are Z0 to
            // Z2 for INSP-1 and Z3, Z4 for INSP-2.
            for (int i = 0; i < anzahlZustaende + 2; i++)
            {
                // Rows with an index below anzahlZustaende belong to INSP-1 and the last two to
                // INSP-2, so a larger count only lengthens the report for 4711.
                string insp = i < anzahlZustaende ? "INSP-1" : "INSP-2";
                // Z0 gets BCA/Anschluss, Z1 BAB/Riss, and every later row BDE/Ablagerung; the page
                // tests count rows by these three codes.
                string kode = i == 0 ? "BCA" : i == 1 ? "BAB" : "BDE";
                string text = i == 0 ? "Anschluss" : i == 1 ? "Riss" : "Ablagerung";
                // {0} is the row index in the id and {7} the inspection. {1} is the station 2.5 +
                // 3i (2.5, 5.5, 8.5, ...), and {2} and {3} are code and text. {4} = i % 12 + 1
                // goes into both HZ006_POSITION_VON and POSITION_VON_BIS. {5} is the text colour
                // ('rot' only for Z1) and {6} is DARSTELLEN ('0' only for Z2). The invariant
                // culture keeps the decimal point in the station literal whatever the thread
                // culture is.
                sql.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                    "INSERT INTO T_Zustaende VALUES ('Z{0}', '{7}', {1}, '{2}', '{3}', 'längs', '', '', '', '{4}', '', '', '', '', '', '', '', '', '', '', '', '', '', '', 'I', '', '', '', '{4}', '', '', '', '', '', '{5}', '{6}')",
                    i, 2.5 + 3 * i, kode, text, i % 12 + 1, i == 1 ? "rot" : "schwarz", i == 2 ? "0" : "1", insp));
            }
            TestOrdner.Sql(db, sql.ToArray());
        }

        [Fact]
        public void ProtokollWirdAlsPdfGeschriebenUndGelesen()
        {
            using (var ordner = new TestOrdner())
            {
                string db = ordner.Datei("Kanal.db3");
                DatenbankAnlegen(db, 3);
                // The output folder is passed with a trailing separator, while pdfDateiListe holds
                // bare file names that the tests join back onto the folder with ordner.Datei.
                string pdfOrdner = ordner.Pfad + Path.DirectorySeparatorChar;

                var sqlite = new Haltungsbestandsprotokoll.SQLite();
                // The arguments are the database, the log file, the output folder, the inspection
                // ENUM values, and the parameter set name matched against Name in the parameter
                // table. '4711' leads to INSP-1 and Haltung H-4711.
                Assert.True(sqlite.Protokollerstellen(db, ordner.Datei("Protokoll.txt"), pdfOrdner, new List<string> { "4711" }, "Standard"));

                // eine PDF je Haltung, Name aus Haltungsnummer und Inspektionsdatum
                Assert.Equal(new[] { "Bestandsgrafik_H_4711__03_05_2021_v1.pdf" }, sqlite.pdfDateiListe.ToArray());
                // In the expected name, H-4711 becomes H_4711 and the inspection date 03.05.2021
                // 00:00:00 becomes 03_05_2021 without its time.
                string pdf = ordner.Datei(sqlite.pdfDateiListe[0]);

                PdfDocument gelesen = PdfReader.Open(pdf, PdfDocumentOpenMode.Import);
                // Three conditions, one of them hidden, fit on a single page.
                Assert.Equal(1, gelesen.PageCount);

                string text = Pdf.Text(pdf);
                Assert.Contains("H-4711", text);
                Assert.Contains("Lindenstraße", text);
                // In flow direction, SO_NUMMER S-10 is printed as the upper manhole and SU_NUMMER
                // S-11 as the lower one.
                Assert.Contains("Schacht oben: S-10", text);
                Assert.Contains("Schacht unten: S-11", text);
                Assert.Contains("BCA", text);
                // Column S4 prints HAUPTKODE_TEXT and CHARAKTERISIERUNG1_TEXT of Z1, which are
                // expected joined as 'Riss, längs'.
                Assert.Contains("Riss, längs", text);
                // The footer template of PARA-1 names {Bestandsprotokoll}; the check only asks
                // that the word appears somewhere in the text.
                Assert.Contains("Bestandsprotokoll", text);
                // Zustand Z2 ist nicht darzustellen (DARSTELLEN = 0), der Layer ist kein Kopfattribut
                Assert.DoesNotContain("Ablagerung", text);
                // Z3 and Z4 also say Ablagerung but belong to INSP-2, so the check on Ablagerung
                // also keeps the other inspection's rows out of this report.
                Assert.DoesNotContain("Layer", text);
            }
        }

        [Fact]
        public void UnbekannterParametersatzGibtFalseUndLogeintrag()
        {
            using (var ordner = new TestOrdner())
            {
                string db = ordner.Datei("Kanal.db3");
                DatenbankAnlegen(db, 3);
                string pdfOrdner = ordner.Pfad + Path.DirectorySeparatorChar;

                var sqlite = new Haltungsbestandsprotokoll.SQLite();
                // No parameter row is named 'Sonder', so the call is expected to fail without
                // writing any PDF.
                Assert.False(sqlite.Protokollerstellen(db, ordner.Datei("Protokoll.txt"), pdfOrdner, new List<string> { "4711" }, "Sonder"));
                // The reason goes to the log file passed as the second argument and quotes the
                // requested name.
                Assert.Contains("Parametersatz 'Sonder' nicht gefunden", File.ReadAllText(ordner.Datei("Protokoll.txt")));
                Assert.Empty(sqlite.pdfDateiListe);
            }
        }

        [Fact]
        public void SpalteMitUngeladenemZustandsattributGibtLeerenText()
        {
            using (var ordner = new TestOrdner())
            {
                string db = ordner.Datei("Kanal.db3");
                DatenbankAnlegen(db, 3);
                // HZ010_LANGTEXT ist ein Attribut des Zustands, das der Lader nicht belegt
                TestOrdner.Sql(db, "INSERT INTO [" + Basis + " > SoFu > Spalten] VALUES ('S5', 'PARA-1', 'Langtext', 5, 'HZ010_LANGTEXT', '', '', '', '', '')");
                string pdfOrdner = ordner.Pfad + Path.DirectorySeparatorChar;

                var sqlite = new Haltungsbestandsprotokoll.SQLite();
                Assert.True(sqlite.Protokollerstellen(db, ordner.Datei("Protokoll.txt"), pdfOrdner, new List<string> { "4711" }, "Standard"));

                string text = Pdf.Text(ordner.Datei(sqlite.pdfDateiListe[0]));
                Assert.Contains("Riss, längs", text);
                // The field name must not appear in place of the missing value, while the other
                // columns of the same rows still print.
                Assert.DoesNotContain("HZ010_LANGTEXT", text);
            }
        }

        [Fact]
        public void ZweiHaltungenGebenZweiProtokolle()
        {
            using (var ordner = new TestOrdner())
            {
                string db = ordner.Datei("Kanal.db3");
                DatenbankAnlegen(db, 3);
                string pdfOrdner = ordner.Pfad + Path.DirectorySeparatorChar;

                var sqlite = new Haltungsbestandsprotokoll.SQLite();
                // Both inspections are requested in one call and share the log file and output
                // folder.
                Assert.True(sqlite.Protokollerstellen(db, ordner.Datei("Protokoll.txt"), pdfOrdner, new List<string> { "4711", "4712" }, "Standard"));

                // The files are expected in the order of the requested numbers, and the second
                // name is built from H-4712 and 04.05.2021.
                Assert.Equal(new[] { "Bestandsgrafik_H_4711__03_05_2021_v1.pdf", "Bestandsgrafik_H_4712__04_05_2021_v1.pdf" }, sqlite.pdfDateiListe.ToArray());
                string zweites = Pdf.Text(ordner.Datei(sqlite.pdfDateiListe[1]));
                Assert.Contains("H-4712", zweites);
                Assert.Contains("Ahornweg", zweites);
                // Each PDF holds only its own inspection's head data.
                Assert.DoesNotContain("Lindenstraße", zweites);
                // gegen die Fließrichtung: der obere Schacht steht oben
                Assert.True(zweites.IndexOf("Schacht oben: S-11") < zweites.IndexOf("Schacht unten: S-12"));
            }
        }

        [Fact]
        public void HaltungOhneDarzustellendeZustaendeGibtKeinProtokoll()
        {
            using (var ordner = new TestOrdner())
            {
                string db = ordner.Datei("Kanal.db3");
                DatenbankAnlegen(db, 3);
                // Hides Z3 and Z4, the only rows of INSP-2.
                TestOrdner.Sql(db, "UPDATE T_Zustaende SET DARSTELLEN = '0' WHERE ID_HALTUNGSINSPEKTION = 'INSP-2'");
                string pdfOrdner = ordner.Pfad + Path.DirectorySeparatorChar;

                var sqlite = new Haltungsbestandsprotokoll.SQLite();
                // The call still returns true, although one of the two requested Haltungen
                // produces no file.
                Assert.True(sqlite.Protokollerstellen(db, ordner.Datei("Protokoll.txt"), pdfOrdner, new List<string> { "4711", "4712" }, "Standard"));

                // H-4712 hat keinen darzustellenden Zustand: nur das Protokoll zu H-4711 bleibt
                Assert.Equal(new[] { "Bestandsgrafik_H_4711__03_05_2021_v1.pdf" }, sqlite.pdfDateiListe.ToArray());
            }
        }

        [Fact]
        public void LagesymboleStehenNurAufDerSeiteIhrerZeile()
        {
            using (var ordner = new TestOrdner())
            {
                string db = ordner.Datei("Kanal.db3");
                // 80 conditions for INSP-1 fill more than one page, and the helper below requires
                // exactly two pages.
                DatenbankAnlegen(db, 80);
                // alle Zustände darzustellen und mit derselben Lage: jedes Lagesymbol besteht aus gleich vielen Kurvenstücken
                TestOrdner.Sql(db, "UPDATE T_Zustaende SET HZ006_POSITION_VON = '3', DARSTELLEN = '1'");
                string pdfOrdner = ordner.Pfad + Path.DirectorySeparatorChar;

                var sqlite = new Haltungsbestandsprotokoll.SQLite();
                Assert.True(sqlite.Protokollerstellen(db, ordner.Datei("Protokoll.txt"), pdfOrdner, new List<string> { "4711" }, "Standard"));
                ZeilenUndKurvenJeSeite(ordner.Datei(sqlite.pdfDateiListe[0]), out int[] zeilen, out int[] kurven);
                // 80 Zustände auf zwei Seiten, je Zeile ein Symbol
                Assert.Equal(80, zeilen[0] + zeilen[1]);
                // The split must be uneven for the ratio check to mean something; with equal
                // halves it would only ask for equal curve counts on both pages.
                Assert.NotEqual(zeilen[0], zeilen[1]);
                // Without this check, two pages with no symbols at all would satisfy the ratio.
                Assert.True(kurven[1] > 0);
                // With c curve pieces per symbol, the pages hold c·z0 and c·z1 pieces, so k0·z1
                // equals k1·z0. For example, 45 and 35 rows at 4 pieces each give 180·35 = 140·45
                // = 6300. Symbols counted on the wrong page move the counts off this proportion.
                Assert.Equal(kurven[0] * zeilen[1], kurven[1] * zeilen[0]);
            }
        }

        [Fact]
        public void NichtDargestellterZustandVerschiebtKeineLagesymbole()
        {
            using (var ordner = new TestOrdner())
            {
                string db = ordner.Datei("Kanal.db3");
                DatenbankAnlegen(db, 80);
                // Z2 bleibt nicht darzustellen; alle mit derselben Lage
                TestOrdner.Sql(db, "UPDATE T_Zustaende SET HZ006_POSITION_VON = '3'");
                string pdfOrdner = ordner.Pfad + Path.DirectorySeparatorChar;

                var sqlite = new Haltungsbestandsprotokoll.SQLite();
                Assert.True(sqlite.Protokollerstellen(db, ordner.Datei("Protokoll.txt"), pdfOrdner, new List<string> { "4711" }, "Standard"));
                ZeilenUndKurvenJeSeite(ordner.Datei(sqlite.pdfDateiListe[0]), out int[] zeilen, out int[] kurven);
                // 79 Zustände auf zwei Seiten, je Zeile ein Symbol auf der Seite der Zeile
                Assert.Equal(79, zeilen[0] + zeilen[1]);
                // 79 rows cannot split evenly, so no separate inequality check is needed; the
                // equality holds only if each page carries one symbol per row printed on it.
                Assert.Equal(kurven[0] * zeilen[1], kurven[1] * zeilen[0]);
            }
        }

        [Fact]
        public void LagesymbolStehtUnterDerTabellenueberschrift()
        {
            using (var ordner = new TestOrdner())
            {
                string db = ordner.Datei("Kanal.db3");
                DatenbankAnlegen(db, 3);
                string pdfOrdner = ordner.Pfad + Path.DirectorySeparatorChar;

                var sqlite = new Haltungsbestandsprotokoll.SQLite();
                Assert.True(sqlite.Protokollerstellen(db, ordner.Datei("Protokoll.txt"), pdfOrdner, new List<string> { "4711" }, "Standard"));
                string pdf = ordner.Datei(sqlite.pdfDateiListe[0]);

                // Unterkante der Überschrift "Lage" (von oben gemessen, pdftotext -bbox)
                var start = new System.Diagnostics.ProcessStartInfo("pdftotext", "-bbox \"" + pdf + "\" -") { RedirectStandardOutput = true, UseShellExecute = false };
                string bbox;
                // The output is read to the end before waiting, so a full pipe cannot block the
                // child process.
                using (var p = System.Diagnostics.Process.Start(start)) { bbox = p.StandardOutput.ReadToEnd(); p.WaitForExit(); }
                // Takes yMax of the first word 'Lage', which is the lower edge of that header
                // cell. Parsing with the invariant culture matches the dot decimals in the output.
                double ueberschriftUnten = double.Parse(System.Text.RegularExpressions.Regex.Match(bbox, "yMax=\"([0-9.]+)\">Lage<").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);

                // die Kurven der Lagesymbole (PDF-Koordinaten von unten) liegen alle unter der Überschrift
                PdfDocument gelesen = PdfReader.Open(pdf, PdfDocumentOpenMode.Import);
                // The page height in points turns PDF y values, counted from the bottom, into
                // distances from the top.
                double hoehe = gelesen.Pages[0].Height.Point;
                var kurven = new List<PdfSharp.Pdf.Content.Objects.COperator>();
                Kurven(PdfSharp.Pdf.Content.ContentReader.ReadContent(gelesen.Pages[0]), kurven);
                Assert.NotEmpty(kurven);
                // The operands of 'c' are x1 y1 x2 y2 x3 y3, so indexes 1, 3 and 5 are the y
                // values of both control points and the end point. Each must lie at or below the
                // header's lower edge.
                foreach (var c in kurven)
                    for (int i = 1; i < 6; i += 2)
                        Assert.True(hoehe - Zahl(c.Operands[i]) >= ueberschriftUnten, "Symbol über der Tabelle: " + (hoehe - Zahl(c.Operands[i])));
            }
        }

        /// <summary>Je Seite eines zweiseitigen Protokolls: Zeilen mit Zustandskürzel und Kurvenstücke der Lagesymbole</summary>
        private static void ZeilenUndKurvenJeSeite(string pdf, out int[] zeilen, out int[] kurven)
        {
            // Both page tests expect exactly two pages, and any other count fails here.
            PdfDocument gelesen = PdfReader.Open(pdf, PdfDocumentOpenMode.Import);
            Assert.Equal(2, gelesen.PageCount);
            // The text is split at form feeds, which pdftotext writes between pages, so seiten[0]
            // and seiten[1] are the two pages.
            string[] seiten = Pdf.Text(pdf).Split('\f');
            zeilen = new int[2];
            kurven = new int[2];
            for (int p = 0; p < 2; p++)
            {
                // Each condition row shows one of the three codes, so the match count is the row
                // count; none of the fixture's head or footer texts contains these letter groups.
                zeilen[p] = System.Text.RegularExpressions.Regex.Matches(seiten[p], "BCA|BAB|BDE").Count;
                var stuecke = new List<PdfSharp.Pdf.Content.Objects.COperator>();
                Kurven(PdfSharp.Pdf.Content.ContentReader.ReadContent(gelesen.Pages[p]), stuecke);
                kurven[p] = stuecke.Count;
            }
        }

        /// <summary>
        /// PDF numbers may be written with or without a decimal point, and PDFsharp reads them as
        /// CReal or CInteger; any other operand type throws an InvalidCastException here.
        /// </summary>
        private static double Zahl(PdfSharp.Pdf.Content.Objects.CObject o) =>
            o is PdfSharp.Pdf.Content.Objects.CReal r ? r.Value : ((PdfSharp.Pdf.Content.Objects.CInteger)o).Value;

        /// <summary>
        /// Collects every 'c' (curve) operator depth first, in content-stream order. It descends
        /// into nested sequences so that curves inside grouped blocks are counted too.
        /// </summary>
        private static void Kurven(PdfSharp.Pdf.Content.Objects.CSequence folge, List<PdfSharp.Pdf.Content.Objects.COperator> kurven)
        {
            foreach (PdfSharp.Pdf.Content.Objects.CObject o in folge)
            {
                if (o is PdfSharp.Pdf.Content.Objects.COperator op && op.OpCode.Name == "c")
                    kurven.Add(op);
                else if (o is PdfSharp.Pdf.Content.Objects.CSequence unter)
                    Kurven(unter, kurven);
            }
        }

        [Fact]
        public void SpuelungZweimalAmSelbenTagWirdEinmalEingetragen()
        {
            // The culture is switched to de-DE for this thread and restored in finally, so later
            // tests on the thread get the old culture back even when an assertion fails.
            var kultur = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                using (var ordner = new TestOrdner())
                {
                    string db = ordner.Datei("Kanal.db3");
                    // V_Grafik_Haltungen_AKTIV maps ENUM to the Haltung number stored in the
                    // maintenance table, and the maintenance table starts empty.
                    TestOrdner.Sql(db,
                        "CREATE TABLE V_Grafik_Haltungen_AKTIV (ENUM INTEGER, Nummer TEXT)",
                        "INSERT INTO V_Grafik_Haltungen_AKTIV VALUES (4711, 'H-4711'), (4712, 'H-4712')",
                        "CREATE TABLE T_SI_HALTUNG_WARTUNGEN_MOBIL (Haltungsnummer TEXT, Art TEXT, Datum TEXT, Durchfuehrung_von TEXT, id_guid TEXT)");

                    // A fresh instance for each call means the second run can learn of the first
                    // one only through the database.
                    using (var spuelung = new global::syvaVio.RennoLix.Spülung_mobil.SpülungEintragen())
                        Assert.True(spuelung.Ausführen(db, "4711"), spuelung.AusStatus);
                    using (var spuelung = new global::syvaVio.RennoLix.Spülung_mobil.SpülungEintragen())
                    {
                        // The second list names '4711.2' and 4712, and the status reports one
                        // entry, so only 4712 gets a new row.
                        Assert.True(spuelung.Ausführen(db, "4711.2,4712"), spuelung.AusStatus);
                        Assert.Equal("ok: 1 Wartungen eingetragen", spuelung.AusStatus);
                    }

                    // One row each is expected: H-4711 from the first run and H-4712 from the
                    // second, with no second H-4711.
                    Assert.Equal("H-4711,H-4712", TestOrdner.Wert(db,
                        "SELECT group_concat(Haltungsnummer, ',') FROM (SELECT Haltungsnummer FROM T_SI_HALTUNG_WARTUNGEN_MOBIL ORDER BY Haltungsnummer)"));
                }
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = kultur;
            }
        }
    }
}
