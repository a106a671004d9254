// Ersatz für DevExpress.Drawing: Schrift (DXFont) und Seitenränder (DXMargins) der Berichte.
using System;
using System.Drawing;

namespace DevExpress.Drawing
{
    [Flags]
    public enum DXFontStyle
    {
        Regular = 0,
        Bold = 1,
        Italic = 2,
        Underline = 4,
        Strikeout = 8
    }

    public enum DXGraphicsUnit
    {
        World = 0,
        Display = 1,
        Pixel = 2,
        Point = 3,
        Inch = 4,
        Document = 5,
        Millimeter = 6
    }

    public class DXFontAdditionalProperty
    {
        public DXFontAdditionalProperty(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public object Value { get; }
    }

    /// <summary>Schrift eines Berichtselements: Name, Größe in Punkt, Stil.</summary>
    public class DXFont
    {
        public DXFont(string name, float size) : this(name, size, DXFontStyle.Regular) { }

        public DXFont(string name, float size, DXFontStyle style) : this(name, size, style, DXGraphicsUnit.Point) { }

        public DXFont(string name, float size, DXFontStyle style, DXGraphicsUnit unit)
        {
            Name = name;
            Size = size;
            Style = style;
            Unit = unit;
        }

        public DXFont(string name, float size, DXFontStyle style, DXGraphicsUnit unit, DXFontAdditionalProperty[] additionalProperties)
            : this(name, size, style, unit)
        {
            AdditionalProperties = additionalProperties;
        }

        public DXFont(DXFont prototype, DXFontStyle style) : this(prototype.Name, prototype.Size, style, prototype.Unit) { }

        public DXFont(DXFont prototype, float size) : this(prototype.Name, size, prototype.Style, prototype.Unit) { }

        public string Name { get; }
        public float Size { get; }
        public DXFontStyle Style { get; }
        public DXGraphicsUnit Unit { get; }
        public DXFontAdditionalProperty[] AdditionalProperties { get; }
        public bool Bold => (Style & DXFontStyle.Bold) != 0;
        public bool Italic => (Style & DXFontStyle.Italic) != 0;
        public bool Underline => (Style & DXFontStyle.Underline) != 0;
        public bool Strikeout => (Style & DXFontStyle.Strikeout) != 0;

        /// <summary>Größe in Punkt.</summary>
        public float SizeInPoints
        {
            get
            {
                switch (Unit)
                {
                    case DXGraphicsUnit.Pixel: return Size * 72f / 96f;
                    case DXGraphicsUnit.Inch: return Size * 72f;
                    case DXGraphicsUnit.Document: return Size * 72f / 300f;
                    case DXGraphicsUnit.Millimeter: return Size * 72f / 25.4f;
                    default: return Size;
                }
            }
        }

        public static implicit operator DXFont(Font font)
        {
            return font == null ? null : new DXFont(font.Name, font.SizeInPoints, (DXFontStyle)(int)font.Style);
        }

        public Font ToFont() => new Font(Name, SizeInPoints, (FontStyle)(int)Style, GraphicsUnit.Point);

        public static explicit operator Font(DXFont font) => font?.ToFont();

        public override string ToString() => Name + ", " + Size + "pt";
    }

    /// <summary>Seitenränder in Berichtseinheiten.</summary>
    public struct DXMargins
    {
        public DXMargins(float left, float right, float top, float bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        public DXMargins(int left, int right, int top, int bottom) : this((float)left, right, top, bottom) { }

        public static implicit operator DXMargins(System.Drawing.Printing.Margins margins)
        {
            return new DXMargins(margins.Left, margins.Right, margins.Top, margins.Bottom);
        }

        public float Left { get; set; }
        public float Right { get; set; }
        public float Top { get; set; }
        public float Bottom { get; set; }
        public bool IsEmpty => Left == 0 && Right == 0 && Top == 0 && Bottom == 0;
    }
}

namespace DevExpress.Drawing.Printing
{
    /// <summary>
    /// This stub has only five paper kinds, with the numbers used by
    /// System.Drawing.Printing.PaperKind, unlike DevExpress, which lists the full range of paper
    /// sizes.
    /// </summary>
    public enum DXPaperKind
    {
        Custom = 0,
        Letter = 1,
        A3 = 8,
        A4 = 9,
        A5 = 11
    }
}
