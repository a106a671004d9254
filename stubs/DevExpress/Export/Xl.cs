// Ersatz für DevExpress.Export.Xl (Export-API für Tabellen): die Zeilen und Zellen werden gesammelt und beim
// Schließen des Dokuments als xlsx (über ClosedXML) oder als csv-Text in den Stream geschrieben.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using DevExpress.XtraExport.Csv;

namespace DevExpress.Export.Xl
{
    public enum XlDocumentFormat
    {
        Xls,
        Xlsx,
        Csv
    }

    public static class XlExport
    {
        /// <summary>
        /// Only Csv gets its own exporter here, and every other format, Xls included, falls through
        /// to the xlsx exporter, so asking for Xls yields an xlsx file in this stub, whereas
        /// DevExpress writes the older binary xls format for Xls.
        /// </summary>
        public static IXlExporter CreateExporter(XlDocumentFormat documentFormat)
        {
            if (documentFormat == XlDocumentFormat.Csv)
                return new CsvDataAwareExporter();
            return new XlsxExporter();
        }
    }

    public interface IXlExporter
    {
        IXlDocument CreateDocument(Stream stream);
    }

    public interface IXlDocument : IDisposable
    {
        XlDocumentProperties Properties { get; }
        IXlDocumentOptions Options { get; }
        IXlSheet CreateSheet();
    }

    public interface IXlDocumentOptions
    {
        XlDocumentFormat DocumentFormat { get; }
        int MaxColumnCount { get; }
        int MaxRowCount { get; }
    }

    public class XlDocumentProperties
    {
        public string Author { get; set; }
        public string Title { get; set; }
        public string Subject { get; set; }
        public DateTime Created { get; set; }
    }

    public interface IXlSheet : IDisposable
    {
        string Name { get; set; }
        XlCellPosition SplitPosition { get; set; }
        IXlRow CreateRow();
        IXlColumn CreateColumn();
        void SkipRows(int count);
    }

    public interface IXlRow : IDisposable
    {
        int RowIndex { get; }
        IXlCell CreateCell();
        void SkipCells(int count);
        void ApplyFormatting(XlCellFormatting formatting);
    }

    public interface IXlColumn : IDisposable
    {
        int ColumnIndex { get; }
        XlCellFormatting Formatting { get; set; }
        float WidthInPixels { get; set; }
    }

    public interface IXlCell : IDisposable
    {
        int RowIndex { get; }
        int ColumnIndex { get; }
        XlVariantValue Value { get; set; }
        XlCellFormatting Formatting { get; set; }
        void ApplyFormatting(XlCellFormatting formatting);
        void ApplyFormatting(XlFont font);
    }

    public struct XlCellPosition
    {
        public XlCellPosition(int column, int row)
        {
            Column = column;
            Row = row;
        }

        public int Column { get; }
        public int Row { get; }
    }

    public enum XlVariantValueType
    {
        None,
        Boolean,
        Text,
        Numeric,
        DateTime
    }

    /// <summary>Zellwert: Text, Zahl, Wahrheitswert oder Datum.</summary>
    public struct XlVariantValue
    {
        private readonly object _wert;

        private XlVariantValue(object wert, XlVariantValueType typ)
        {
            _wert = wert;
            Type = typ;
        }

        public static readonly XlVariantValue Empty = new XlVariantValue(null, XlVariantValueType.None);

        public XlVariantValueType Type { get; }
        public bool IsEmpty => Type == XlVariantValueType.None;
        public bool IsText => Type == XlVariantValueType.Text;
        public bool IsNumeric => Type == XlVariantValueType.Numeric;
        public bool IsBoolean => Type == XlVariantValueType.Boolean;
        public bool IsDateTime => Type == XlVariantValueType.DateTime;

        public string TextValue => Type == XlVariantValueType.Text ? (string)_wert : null;
        public double NumericValue => Type == XlVariantValueType.Numeric ? (double)_wert : 0;
        public bool BooleanValue => Type == XlVariantValueType.Boolean && (bool)_wert;
        public DateTime DateTimeValue => Type == XlVariantValueType.DateTime ? (DateTime)_wert : DateTime.MinValue;

        /// <summary>Der Wert als Objekt (string, double, bool, DateTime oder null).</summary>
        internal object Wert => _wert;

        public override string ToString()
        {
            switch (Type)
            {
                case XlVariantValueType.Text: return (string)_wert;
                case XlVariantValueType.Numeric: return ((double)_wert).ToString(CultureInfo.CurrentCulture);
                case XlVariantValueType.Boolean: return (bool)_wert ? "TRUE" : "FALSE";
                case XlVariantValueType.DateTime: return ((DateTime)_wert).ToString(CultureInfo.CurrentCulture);
                default: return string.Empty;
            }
        }

        public static implicit operator XlVariantValue(string value) => value == null ? Empty : new XlVariantValue(value, XlVariantValueType.Text);
        public static implicit operator XlVariantValue(char value) => new XlVariantValue(value.ToString(), XlVariantValueType.Text);
        public static implicit operator XlVariantValue(bool value) => new XlVariantValue(value, XlVariantValueType.Boolean);
        public static implicit operator XlVariantValue(DateTime value) => new XlVariantValue(value, XlVariantValueType.DateTime);
        public static implicit operator XlVariantValue(double value) => new XlVariantValue(value, XlVariantValueType.Numeric);
        public static implicit operator XlVariantValue(float value) => new XlVariantValue((double)value, XlVariantValueType.Numeric);
        public static implicit operator XlVariantValue(decimal value) => new XlVariantValue((double)value, XlVariantValueType.Numeric);
        public static implicit operator XlVariantValue(long value) => new XlVariantValue((double)value, XlVariantValueType.Numeric);
        public static implicit operator XlVariantValue(int value) => new XlVariantValue((double)value, XlVariantValueType.Numeric);
        public static implicit operator XlVariantValue(short value) => new XlVariantValue((double)value, XlVariantValueType.Numeric);
        public static implicit operator XlVariantValue(byte value) => new XlVariantValue((double)value, XlVariantValueType.Numeric);
    }

    #region Formatierung
    public class XlCellFormatting
    {
        public XlFont Font { get; set; }
        public XlFill Fill { get; set; }
        public XlCellAlignment Alignment { get; set; }
        public XlBorder Border { get; set; }
        public XlNumberFormat NumberFormat { get; set; }
        public string NetFormatString { get; set; }
        public bool IsDateTimeFormatString { get; set; }

        /// <summary>Formatierung nach einem .NET-Formatstring (z. B. "N2", "P1", "#,##0.00").</summary>
        public static XlCellFormatting FromNetFormat(string formatString, bool isDateTimeFormat)
        {
            return new XlCellFormatting { NetFormatString = formatString, IsDateTimeFormatString = isDateTimeFormat };
        }

        /// <summary>Kopie, damit Änderungen an einer Zelle gemeinsame Stile nicht verändern.</summary>
        internal XlCellFormatting Kopie()
        {
            return new XlCellFormatting
            {
                Font = Font?.Kopie(),
                Fill = Fill,
                Alignment = Alignment?.Kopie(),
                Border = Border,
                NumberFormat = NumberFormat,
                NetFormatString = NetFormatString,
                IsDateTimeFormatString = IsDateTimeFormatString
            };
        }

        /// <summary>Legt die gesetzten Teile von <paramref name="oben"/> über diese Formatierung.</summary>
        internal static XlCellFormatting Verbinden(XlCellFormatting unten, XlCellFormatting oben)
        {
            if (unten == null)
                return oben;
            if (oben == null)
                return unten;
            var ergebnis = unten.Kopie();
            if (oben.Font != null) ergebnis.Font = oben.Font;
            if (oben.Fill != null) ergebnis.Fill = oben.Fill;
            if (oben.Alignment != null) ergebnis.Alignment = oben.Alignment;
            if (oben.Border != null) ergebnis.Border = oben.Border;
            if (oben.NumberFormat != null) ergebnis.NumberFormat = oben.NumberFormat;
            if (oben.NetFormatString != null)
            {
                ergebnis.NetFormatString = oben.NetFormatString;
                ergebnis.IsDateTimeFormatString = oben.IsDateTimeFormatString;
            }
            return ergebnis;
        }

        /// <summary>Das Excel-Zahlenformat dieser Formatierung (null: Standard).</summary>
        internal string ExcelZahlenFormat()
        {
            if (!string.IsNullOrEmpty(NetFormatString))
                return NetFormatNachExcel(NetFormatString);
            return NumberFormat?.FormatCode;
        }

        /// <summary>Setzt .NET-Standardformate (N, F, P, D, C, E mit Stellenzahl und Zusatz) in Excel-Formate um.</summary>
        internal static string NetFormatNachExcel(string format)
        {
            if (format.Length == 0)
                return null;
            char art = char.ToUpperInvariant(format[0]);
            int pos = 1;
            while (pos < format.Length && char.IsDigit(format[pos]))
                pos++;
            if ("NFPDCE".IndexOf(art) < 0 || (pos < format.Length && format[pos] != ' '))
                return format;      // eigenes Format, in Excel gleich geschrieben
            string zusatz = format.Substring(pos);
            bool mitStellen = pos > 1;
            int stellen = mitStellen ? int.Parse(format.Substring(1, pos - 1), CultureInfo.InvariantCulture) : 2;
            string nachkomma = stellen > 0 ? "." + new string('0', stellen) : string.Empty;
            switch (art)
            {
                case 'N': return "#,##0" + nachkomma + zusatz;
                case 'F': return "0" + nachkomma + zusatz;
                case 'P': return "0" + nachkomma + "%" + zusatz;
                case 'D': return (mitStellen ? new string('0', Math.Max(1, stellen)) : "0") + zusatz;
                case 'C': return "#,##0" + nachkomma + " " + CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol + zusatz;
                default: return "0" + nachkomma + "E+00" + zusatz;
            }
        }
    }

    public class XlFont
    {
        public string Name { get; set; }
        public double Size { get; set; }
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public XlColor Color { get; set; }

        public static XlFont CustomFont(string fontName)
        {
            return new XlFont { Name = fontName, Size = 11 };
        }

        public static XlFont CustomFont(string fontName, double size)
        {
            return new XlFont { Name = fontName, Size = size };
        }

        public static XlFont CustomFont(string fontName, double size, XlColor color)
        {
            return new XlFont { Name = fontName, Size = size, Color = color };
        }

        internal XlFont Kopie()
        {
            return (XlFont)MemberwiseClone();
        }
    }

    public struct XlColor
    {
        private XlColor(System.Drawing.Color farbe, bool automatisch)
        {
            Rgb = farbe;
            IsAutoColor = automatisch;
        }

        public System.Drawing.Color Rgb { get; }
        public bool IsAutoColor { get; }
        public bool IsEmpty => !IsAutoColor && Rgb.IsEmpty;

        public static XlColor Auto => new XlColor(System.Drawing.Color.Empty, true);
        public static XlColor Empty => new XlColor(System.Drawing.Color.Empty, false);

        public static XlColor FromArgb(int red, int green, int blue)
        {
            return new XlColor(System.Drawing.Color.FromArgb(red, green, blue), false);
        }

        public static XlColor FromArgb(int argb)
        {
            return new XlColor(System.Drawing.Color.FromArgb(argb), false);
        }

        public static implicit operator XlColor(System.Drawing.Color color)
        {
            return new XlColor(color, false);
        }
    }

    /// <summary>
    /// This stub has only None and Solid, unlike DevExpress, which also offers Excel's gray and
    /// hatched fill patterns.
    /// </summary>
    public enum XlPatternType
    {
        None,
        Solid
    }

    public class XlFill
    {
        public XlPatternType PatternType { get; set; }
        public XlColor BackColor { get; set; }
        public XlColor ForeColor { get; set; }

        public static XlFill SolidFill(XlColor color)
        {
            return new XlFill { PatternType = XlPatternType.Solid, BackColor = color, ForeColor = color };
        }

        public static XlFill NoFill()
        {
            return new XlFill { PatternType = XlPatternType.None };
        }
    }

    public enum XlHorizontalAlignment
    {
        General,
        Left,
        Center,
        Right,
        Fill,
        Justify,
        CenterContinuous,
        Distributed
    }

    public enum XlVerticalAlignment
    {
        Top,
        Center,
        Bottom,
        Justify,
        Distributed
    }

    public class XlCellAlignment
    {
        public XlHorizontalAlignment HorizontalAlignment { get; set; }
        public XlVerticalAlignment VerticalAlignment { get; set; } = XlVerticalAlignment.Bottom;
        public int TextRotation { get; set; }
        public bool WrapText { get; set; }

        public static XlCellAlignment FromHV(XlHorizontalAlignment horizontalAlignment, XlVerticalAlignment verticalAlignment)
        {
            return new XlCellAlignment { HorizontalAlignment = horizontalAlignment, VerticalAlignment = verticalAlignment };
        }

        internal XlCellAlignment Kopie()
        {
            return (XlCellAlignment)MemberwiseClone();
        }
    }

    /// <summary>
    /// This stub has fewer line styles than DevExpress, which also has Excel's medium dashed and
    /// dash-dot kinds.
    /// </summary>
    public enum XlBorderLineStyle
    {
        None,
        Thin,
        Medium,
        Dashed,
        Dotted,
        Thick,
        Double,
        Hair
    }

    /// <summary>
    /// In this stub one color and one line style stand for the whole outline, unlike DevExpress,
    /// which keeps a color and a style for each side of the cell separately.
    /// </summary>
    public class XlBorder
    {
        public XlColor Color { get; set; }
        public XlBorderLineStyle LineStyle { get; set; }

        public static XlBorder OutlineBorders(XlColor color)
        {
            return new XlBorder { Color = color, LineStyle = XlBorderLineStyle.Thin };
        }

        public static XlBorder OutlineBorders(XlColor color, XlBorderLineStyle lineStyle)
        {
            return new XlBorder { Color = color, LineStyle = lineStyle };
        }
    }

    /// <summary>Excel-Zahlenformat; ein string wird als Formatcode übernommen.</summary>
    public class XlNumberFormat
    {
        public XlNumberFormat(string formatCode)
        {
            FormatCode = formatCode;
        }

        public string FormatCode { get; }

        public static XlNumberFormat General => new XlNumberFormat("General");
        public static XlNumberFormat Text => new XlNumberFormat("@");
        public static XlNumberFormat Number => new XlNumberFormat("0");
        public static XlNumberFormat Number2 => new XlNumberFormat("0.00");
        public static XlNumberFormat NumberWithThousandSeparator => new XlNumberFormat("#,##0");
        public static XlNumberFormat NumberWithThousandSeparator2 => new XlNumberFormat("#,##0.00");
        public static XlNumberFormat Percentage => new XlNumberFormat("0%");
        public static XlNumberFormat Percentage2 => new XlNumberFormat("0.00%");
        public static XlNumberFormat ShortDate => new XlNumberFormat("dd.mm.yyyy");
        public static XlNumberFormat ShortTime => new XlNumberFormat("hh:mm");
        public static XlNumberFormat ShortDateTime => new XlNumberFormat("dd.mm.yyyy hh:mm");

        public static implicit operator XlNumberFormat(string formatCode)
        {
            return new XlNumberFormat(formatCode);
        }

        public override string ToString() => FormatCode;
    }
    #endregion
}
