// Ersatz für den xlsx-Export von DevExpress.Export.Xl: schreibt Blätter, Zeilen und Formate über ClosedXML.
using System.IO;
using ClosedXML.Excel;

namespace DevExpress.Export.Xl
{
    internal class XlsxExporter : IXlExporter
    {
        public IXlDocument CreateDocument(Stream stream)
        {
            return new XlsxDokument(stream);
        }
    }

    internal class XlsxDokument : XlDokument
    {
        private readonly XLWorkbook _mappe = new XLWorkbook();

        internal XlsxDokument(Stream stream)
            : base(stream, new XlDokumentOptionen { DocumentFormat = XlDocumentFormat.Xlsx, MaxRowCount = 1048576, MaxColumnCount = 16384 })
        {
        }

        private static IXLWorksheet Blatt(XlBlatt blatt)
        {
            return (IXLWorksheet)blatt.Ziel;
        }

        protected override void BlattAngelegt(XlBlatt blatt)
        {
            blatt.Ziel = _mappe.Worksheets.Add(blatt.Name);
        }

        internal override void SpalteFertig(XlBlatt blatt, XlSpalte spalte)
        {
            var xlSpalte = Blatt(blatt).Column(spalte.ColumnIndex + 1);
            if (spalte.Formatting != null)
                FormatAnwenden(xlSpalte.Style, spalte.Formatting);
            if (spalte.WidthInPixels > 0)
                xlSpalte.Width = spalte.WidthInPixels / 7.0;
        }

        internal override void ZeileFertig(XlBlatt blatt, XlZeile zeile)
        {
            var ws = Blatt(blatt);
            foreach (var zelle in zeile.Zellen)
            {
                var xlZelle = ws.Cell(zeile.RowIndex + 1, zelle.ColumnIndex + 1);
                // Only text, numeric, boolean and date values are written here. An error value
                // leaves the cell empty in this stub, while DevExpress writes it as an Excel error
                // cell.
                switch (zelle.Value.Type)
                {
                    case XlVariantValueType.Text:
                        xlZelle.SetValue(zelle.Value.TextValue);
                        break;
                    case XlVariantValueType.Numeric:
                        xlZelle.SetValue(zelle.Value.NumericValue);
                        break;
                    case XlVariantValueType.Boolean:
                        xlZelle.SetValue(zelle.Value.BooleanValue);
                        break;
                    case XlVariantValueType.DateTime:
                        xlZelle.SetValue(zelle.Value.DateTimeValue);
                        break;
                }
                // Das Spaltenformat steht schon an der Spalte; nur eigene Zeilen-/Zellformate werden gesetzt.
                if (zelle.EigenesFormat == null && zeile.Formatting == null && zelle.Schrift == null)
                    continue;
                var format = zeile.WirksamesFormat(zelle);
                if (format != null)
                    FormatAnwenden(xlZelle.Style, format);
            }
        }

        internal override void BlattFertig(XlBlatt blatt)
        {
            var ws = Blatt(blatt);
            // Der Name kann nach dem Anlegen geändert worden sein.
            if (ws.Name != blatt.Name)
                ws.Name = blatt.Name;
            if (blatt.SplitPosition.Row > 0 || blatt.SplitPosition.Column > 0)
                ws.SheetView.Freeze(blatt.SplitPosition.Row, blatt.SplitPosition.Column);
        }

        protected override void Schliessen()
        {
            if (!string.IsNullOrEmpty(Properties.Author))
                _mappe.Properties.Author = Properties.Author;
            if (!string.IsNullOrEmpty(Properties.Title))
                _mappe.Properties.Title = Properties.Title;
            if (!string.IsNullOrEmpty(Properties.Subject))
                _mappe.Properties.Subject = Properties.Subject;
            _mappe.Properties.Created = Properties.Created;
            if (_mappe.Worksheets.Count == 0)
                _mappe.Worksheets.Add("Sheet1");
            _mappe.SaveAs(Stream);
            _mappe.Dispose();
        }

        private static void FormatAnwenden(IXLStyle stil, XlCellFormatting format)
        {
            if (format.Font != null)
            {
                if (!string.IsNullOrEmpty(format.Font.Name))
                    stil.Font.FontName = format.Font.Name;
                if (format.Font.Size > 0)
                    stil.Font.FontSize = format.Font.Size;
                stil.Font.Bold = format.Font.Bold;
                stil.Font.Italic = format.Font.Italic;
                if (!format.Font.Color.IsEmpty && !format.Font.Color.IsAutoColor)
                    stil.Font.FontColor = XLColor.FromColor(format.Font.Color.Rgb);
            }
            // Only solid fills reach the workbook; any other pattern type is dropped in this stub,
            // while DevExpress also writes patterned fills.
            if (format.Fill != null && format.Fill.PatternType == XlPatternType.Solid && !format.Fill.BackColor.IsEmpty && !format.Fill.BackColor.IsAutoColor)
                stil.Fill.BackgroundColor = XLColor.FromColor(format.Fill.BackColor.Rgb);
            if (format.Alignment != null)
            {
                stil.Alignment.Horizontal = Waagerecht(format.Alignment.HorizontalAlignment);
                stil.Alignment.Vertical = Senkrecht(format.Alignment.VerticalAlignment);
                if (format.Alignment.TextRotation != 0)
                    stil.Alignment.TextRotation = format.Alignment.TextRotation;
                if (format.Alignment.WrapText)
                    stil.Alignment.WrapText = true;
            }
            if (format.Border != null && format.Border.LineStyle != XlBorderLineStyle.None)
            {
                stil.Border.OutsideBorder = Linie(format.Border.LineStyle);
                if (!format.Border.Color.IsEmpty && !format.Border.Color.IsAutoColor)
                    stil.Border.OutsideBorderColor = XLColor.FromColor(format.Border.Color.Rgb);
            }
            string zahlenFormat = format.ExcelZahlenFormat();
            if (!string.IsNullOrEmpty(zahlenFormat) && zahlenFormat != "General")
                stil.NumberFormat.Format = zahlenFormat;
        }

        private static XLAlignmentHorizontalValues Waagerecht(XlHorizontalAlignment wert)
        {
            switch (wert)
            {
                case XlHorizontalAlignment.Left: return XLAlignmentHorizontalValues.Left;
                case XlHorizontalAlignment.Center: return XLAlignmentHorizontalValues.Center;
                case XlHorizontalAlignment.Right: return XLAlignmentHorizontalValues.Right;
                case XlHorizontalAlignment.Fill: return XLAlignmentHorizontalValues.Fill;
                case XlHorizontalAlignment.Justify: return XLAlignmentHorizontalValues.Justify;
                case XlHorizontalAlignment.CenterContinuous: return XLAlignmentHorizontalValues.CenterContinuous;
                case XlHorizontalAlignment.Distributed: return XLAlignmentHorizontalValues.Distributed;
                default: return XLAlignmentHorizontalValues.General;
            }
        }

        private static XLAlignmentVerticalValues Senkrecht(XlVerticalAlignment wert)
        {
            switch (wert)
            {
                case XlVerticalAlignment.Top: return XLAlignmentVerticalValues.Top;
                case XlVerticalAlignment.Center: return XLAlignmentVerticalValues.Center;
                case XlVerticalAlignment.Justify: return XLAlignmentVerticalValues.Justify;
                case XlVerticalAlignment.Distributed: return XLAlignmentVerticalValues.Distributed;
                default: return XLAlignmentVerticalValues.Bottom;
            }
        }

        private static XLBorderStyleValues Linie(XlBorderLineStyle wert)
        {
            switch (wert)
            {
                case XlBorderLineStyle.Medium: return XLBorderStyleValues.Medium;
                case XlBorderLineStyle.Dashed: return XLBorderStyleValues.Dashed;
                case XlBorderLineStyle.Dotted: return XLBorderStyleValues.Dotted;
                case XlBorderLineStyle.Thick: return XLBorderStyleValues.Thick;
                case XlBorderLineStyle.Double: return XLBorderStyleValues.Double;
                case XlBorderLineStyle.Hair: return XLBorderStyleValues.Hair;
                default: return XLBorderStyleValues.Thin;
            }
        }
    }
}
