/*
 * Reads the first sheet of an Excel XML, xlsx or delimited text file as rows of strings and shows
 * them in a read-only grid that fills the window. The constructor does all the work: it adds the
 * grid, then binds it to a DataTable built by LiesTabelle. LiesTabelle gets the rows from
 * LiesZeilen, which picks a reader by file extension. It then creates as many columns as the
 * longest row has cells, each titled by SpaltenName.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace DevExpressSpreadsheet
{
    /// <summary>
    /// Zeigt eine exportierte Tabelle (Excel-XML, xlsx oder csv) an, wenn es für die Dateiendung kein Standardprogramm gibt.
    /// Das erste Tabellenblatt wird in einem DataGridView gezeigt.
    /// </summary>
    public class SpreadSheetForm : Form
    {
        private readonly DataGridView _tabelle = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false };

        public SpreadSheetForm(string dateiPfad)
        {
            Text = Path.GetFileName(dateiPfad);
            Width = 900;
            Height = 600;
            Controls.Add(_tabelle);
            _tabelle.DataSource = LiesTabelle(dateiPfad);
        }

        private static DataTable LiesTabelle(string dateiPfad)
        {
            var tabelle = new DataTable(Path.GetFileNameWithoutExtension(dateiPfad));
            var zeilen = LiesZeilen(dateiPfad).ToList();
            // The column count is the length of the longest row. Shorter rows are added with fewer
            // values, and DataTable fills their remaining columns with defaults. With no rows, the
            // table has no columns.
            int spalten = zeilen.Count == 0 ? 0 : zeilen.Max(z => z.Length);
            for (int s = 0; s < spalten; s++)
                tabelle.Columns.Add(SpaltenName(s + 1));
            foreach (var zeile in zeilen)
                tabelle.Rows.Add(zeile.Cast<object>().ToArray());
            return tabelle;
        }

        private static string SpaltenName(int spalte)
        {
            // Takes the name that SYVELIO.Excel.ZellenName gives for row 1 of this column and
            // strips trailing '1' characters, so only the column part remains as the header.
            return SYVELIO.Excel.ZellenName(1, spalte).TrimEnd('1');
        }

        private static System.Collections.Generic.IEnumerable<string[]> LiesZeilen(string dateiPfad)
        {
            // The extension is compared in lower case, so ".XLSX" also matches. Any extension
            // other than .xml and .xlsx is read as delimited text.
            switch (Path.GetExtension(dateiPfad).ToLowerInvariant())
            {
                case ".xml":
                    XNamespace ss = "urn:schemas-microsoft-com:office:spreadsheet";
                    // Only the first Worksheet element of the SpreadsheetML namespace is read. A
                    // file without one yields no rows.
                    var blatt = XDocument.Load(dateiPfad).Descendants(ss + "Worksheet").FirstOrDefault();
                    if (blatt == null)
                        return Enumerable.Empty<string[]>();
                    // A Cell without a Data child becomes "". ToList reads all rows now rather
                    // than lazily.
                    return blatt.Descendants(ss + "Row").Select(r => r.Elements(ss + "Cell").Select(c => (string)c.Element(ss + "Data") ?? "").ToArray()).ToList();
                case ".xlsx":
                    // The rows are materialised with ToList inside the using block, because the
                    // workbook is disposed when the block is left.
                    using (var mappe = new ClosedXML.Excel.XLWorkbook(dateiPfad))
                    {
                        // RangeUsed returns null for a sheet with no used cells, which gives an
                        // empty table.
                        var bereich = mappe.Worksheets.First().RangeUsed();
                        if (bereich == null)
                            return Enumerable.Empty<string[]>();
                        // GetFormattedString yields each cell's text as formatted in the sheet.
                        return bereich.Rows().Select(r => r.Cells().Select(c => c.GetFormattedString()).ToArray()).ToList();
                    }
                default:
                    var text = File.ReadAllLines(dateiPfad);
                    // The separator is guessed from the first line only: ';' if it contains one,
                    // otherwise ','. For example, "a;b,c" gives the cells "a" and "b,c". An empty
                    // file gives ',' and no rows.
                    char trenner = text.Length > 0 && text[0].Contains(';') ? ';' : ',';
                    return text.Select(z => z.Split(trenner)).ToList();
            }
        }
    }
}
