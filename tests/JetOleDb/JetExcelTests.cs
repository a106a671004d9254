/*
 * Writes a small workbook with ClosedXML, then reads it back through DB with the ACE OLE DB
 * provider. The worksheet appears there as a table whose name ends in $, and HDR=YES turns the
 * first row into the column names Nr and Ort.
 */
using System;
using System.IO;
using SYVELIO;
using Xunit;

namespace Tests.JetOleDb
{
    /// <summary>
    /// Excel-Datei über die Access-Engine ("Extended Properties=Excel …"), wie DatenImport und die Excel-Importe sie lesen.
    /// </summary>
    public class JetExcelTests
    {
        [Fact]
        public void ExcelBlattAlsTabelleLesen()
        {
            // The file name is unique in the temp folder; the finally block deletes the file even
            // when an assertion fails.
            string datei = Path.Combine(Path.GetTempPath(), "jetx_" + Guid.NewGuid().ToString("N") + ".xlsx");
            try
            {
                using (var mappe = new ClosedXML.Excel.XLWorkbook())
                {
                    var blatt = mappe.AddWorksheet("Messwerte");
                    blatt.Cell(1, 1).Value = "Nr";
                    blatt.Cell(1, 2).Value = "Ort";
                    blatt.Cell(2, 1).Value = 1;
                    blatt.Cell(2, 2).Value = "Nord";
                    blatt.Cell(3, 1).Value = 2;
                    blatt.Cell(3, 2).Value = "Süd";
                    mappe.SaveAs(datei);
                }
                // The using block disposes DB before the finally block deletes the file.
                using (var db = new DB { FehlerMeldungAusgeben = false })
                {
                    Assert.True(db.Verbinden(string.Format("Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0};Extended Properties=\"Excel 12.0;HDR=YES;IMEX=1\"", datei)), db.AusStatus);
                    Assert.Equal(new[] { "Messwerte$" }, db.Tabellen.ToArray());
                    // IMEX=1: gemischte Spalten kommen als Text
                    Assert.True(db.SQLAbfrage("SELECT Ort FROM [Messwerte$] WHERE Nr = '2'"), db.AusStatus);
                    // Nr is compared with the text '2'. The matching row is the third row of the
                    // sheet, so only its Ort value is expected.
                    Assert.True(db.Reader.Read());
                    Assert.Equal("Süd", db.Reader["Ort"]);
                    db.Reader.Close();
                }
            }
            finally
            {
                File.Delete(datei);
            }
        }
    }
}
