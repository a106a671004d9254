/*
 * Checks the export paths of ExcelXMLSchreiben and the xlsx post-formatting of OpenXML_ExcelDatei
 * against a small fixed table, plus the Euro text conversion of ExcelText. Each test reads its
 * file back with XDocument or ClosedXML and compares single cells. Files get a GUID in their name
 * and are deleted in a finally block, so runs do not collide or leave files behind.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SYVELIO;
using Xunit;

namespace Tests.Basis
{
    /// <summary>
    /// Excel-Export von SYVELIO.ExcelXMLSchreiben (Excel-XML über CarlosAg, xlsx über DevExpress) aus einer DataTable.
    /// </summary>
    public class ExcelTests
    {
        /// <summary>
        /// The table holds a header plus two rows; the second row ("Süd", 7, 2.25) carries the
        /// values the tests check, and its umlaut tests non-ASCII text.
        /// </summary>
        private static DataTable Tabelle()
        {
            var dt = new DataTable("Messungen");
            dt.Columns.Add("Ort", typeof(string));
            dt.Columns.Add("Anzahl", typeof(int));
            dt.Columns.Add("Wert", typeof(double));
            dt.Rows.Add("Nord", 3, 1.5);
            dt.Rows.Add("Süd", 7, 2.25);
            return dt;
        }

        /// <summary>
        /// The GUID suffix makes each file name unique, and the flags switch off metadata, the save
        /// dialog and starting Excel, so a test runs unattended with the header in the first row.
        /// </summary>
        private static ExcelXMLSchreiben Schreiber(string name)
        {
            return new ExcelXMLSchreiben
            {
                DataTable = Tabelle(),
                EinDateiName = name + "_" + Guid.NewGuid().ToString("N"),
                EinTabellenBlattName = "Messungen",
                EinMetadatenAusgeben = false,
                EinExcelStarten = false,
                EinDialogSpeichernUnter = false,
            };
        }

        [Fact]
        public void ExcelXmlAusDataTable()
        {
            var schreiber = Schreiber("xmlexport");
            // The export must succeed before the try block; if it fails, the finally block never
            // runs, so no deletion of a path that may not exist is attempted.
            Assert.True(schreiber.ErzeugeExcelXml());
            try
            {
                XNamespace ss = "urn:schemas-microsoft-com:office:spreadsheet";
                // Single also asserts that exactly one worksheet was written.
                var blatt = XDocument.Load(schreiber.AusExcelPfad).Descendants(ss + "Worksheet").Single();
                Assert.Equal("Messungen", (string)blatt.Attribute(ss + "Name"));
                // Each row becomes the list of its Data elements: zeilen[0] is the header and
                // zeilen[2] is the second data row.
                var zeilen = blatt.Descendants(ss + "Row").Select(r => r.Elements(ss + "Cell").Select(c => c.Element(ss + "Data")).ToList()).ToList();
                Assert.Equal(new[] { "Ort", "Anzahl", "Wert" }, zeilen[0].Select(d => d.Value));
                Assert.Equal(new[] { "Süd", "7", "2.25" }, zeilen[2].Select(d => d.Value));
                // The double must be written as a Number cell, not as text.
                Assert.Equal("Number", (string)zeilen[2][2].Attribute(ss + "Type"));
            }
            finally
            {
                File.Delete(schreiber.AusExcelPfad);
            }
        }

        [Fact]
        public void XlsxAusDataTable()
        {
            var schreiber = Schreiber("xlsxexport");
            Assert.True(schreiber.ErzeugeXlsx());
            try
            {
                using (var mappe = new ClosedXML.Excel.XLWorkbook(schreiber.AusExcelPfad))
                {
                    // Row 1 holds the header, so the second data row is row 3, and column 3 is
                    // "Wert".
                    var blatt = mappe.Worksheet(1);
                    Assert.Equal("Ort", blatt.Cell(1, 1).GetString());
                    Assert.Equal("Süd", blatt.Cell(3, 1).GetString());
                    Assert.Equal(2.25, blatt.Cell(3, 3).GetDouble());
                }
            }
            finally
            {
                File.Delete(schreiber.AusExcelPfad);
            }
        }

        /// <summary>Nachformatierung einer xlsx über OpenXML_ExcelDatei: die Überschrift steht danach in der Datei.</summary>
        [Fact]
        public void OpenXmlUeberschriftLandetInDatei()
        {
            string pfad = Path.Combine(Path.GetTempPath(), "openxml_" + Guid.NewGuid().ToString("N") + ".xlsx");
            try
            {
                using (var mappe = new ClosedXML.Excel.XLWorkbook())
                {
                    mappe.AddWorksheet(Tabelle(), "Messungen");
                    mappe.SaveAs(pfad);
                }
                using (var datei = new OpenXML_ExcelDatei(new FileInfo(pfad)))
                {
                    Assert.True(datei.GoTo_Worksheet("Messungen"));
                    // Inserting the header adds one row above the table, so "Süd" moves from row 3
                    // to row 4.
                    Assert.True(datei.Insert_Header("Messungen im März"));
                }
                // The file is reopened only after datei is disposed, so this checks what was
                // actually saved.
                using (var mappe = new ClosedXML.Excel.XLWorkbook(pfad))
                {
                    Assert.Equal("Messungen im März", mappe.Worksheet("Messungen").Cell(1, 1).GetString());
                    Assert.Equal("Süd", mappe.Worksheet("Messungen").Cell(4, 1).GetString());
                }
            }
            finally
            {
                File.Delete(pfad);
            }
        }

        /// <summary>Betrag als Text mit Komma unter deutscher Kultur wird zum Euro-Text desselben Betrags.</summary>
        [Fact]
        public void EuroTextAusKommazahlUnterDeutscherKultur()
        {
            var kultur = System.Threading.Thread.CurrentThread.CurrentCulture;
            // The culture is switched to German and restored in finally, so other tests on this
            // thread keep their culture.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                // "1234,5" parsed under de-DE gives 1234.5, which is expected back with a
                // thousands dot, two decimals, the euro sign and a leading apostrophe.
                Assert.Equal("'1.234,50 €", ExcelText.WandleZahlZuExcelEuro("1234,5"));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = kultur;
            }
        }

        /// <summary>CSV-Export einer SQLite-Abfrage: eine GUID-Spalte steht als GUID-Text in der Datei.</summary>
        [Fact]
        public void CsvMitGuidSpalte()
        {
            string datei = Path.Combine(Path.GetTempPath(), "csvexport_" + Guid.NewGuid().ToString("N"));
            try
            {
                using (var db = new DBFactory { FehlerMeldungAusgeben = false })
                {
                    Assert.True(db.Verbinden("System.Data.SQLite", "Data Source=" + datei + ".db3"), db.AusStatus);
                    Assert.True(db.SQLAktion("CREATE TABLE t_ort (id GUID, name TEXT)"), db.AusStatus);
                    // The blob literal holds the 16 bytes of the GUID column.
                    Assert.True(db.SQLAktion("INSERT INTO t_ort VALUES (X'00112233445566778899AABBCCDDEEFF', 'Nord')"), db.AusStatus);
                    var schreiber = new ExcelXMLSchreiben { EinSQL = "SELECT id, name FROM t_ort", EinDBFactory = db, EinDateiName = datei + ".csv" };
                    Assert.True(schreiber.ErzeugeCsv(false));
                }
                // The first three GUID groups appear byte-reversed, following the .NET Guid byte
                // layout: 00 11 22 33 becomes 33221100, 44 55 becomes 5544 and 66 77 becomes 7766;
                // the last eight bytes stay in order.
                Assert.Equal(new[] { "id,name", "33221100-5544-7766-8899-aabbccddeeff,Nord" }, File.ReadAllLines(datei + ".csv").Where(z => z != "").ToArray());
            }
            finally
            {
                // Pooled SQLite connections can keep the .db3 file open, so the pools are cleared
                // before the delete.
                System.Data.SQLite.SQLiteConnection.ClearAllPools();
                File.Delete(datei + ".db3");
                File.Delete(datei + ".csv");
            }
        }
    }
}
