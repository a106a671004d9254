// Ersatz für Microsoft Office Excel (Microsoft.Office.Interop.Excel): Schrift, Füllung und Rahmen eines Bereichs über ClosedXML.
// Farben wie in Excel: Color ist ein OLE-Farbwert (Rot + Grün*256 + Blau*65536), ColorIndex ein Index der 56 Excel-Farben.
using System;
using System.Globalization;
using System.Linq;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    internal static class Farbe
    {
        internal static XLColor AusOle(object wert)
        {
            if (wert is System.Drawing.Color farbe) return XLColor.FromColor(farbe);
            int ole = Convert.ToInt32(wert, CultureInfo.InvariantCulture);
            return XLColor.FromArgb(ole & 0xFF, (ole >> 8) & 0xFF, (ole >> 16) & 0xFF);
        }

        /// <summary>
        /// If the conversion to a System.Drawing.Color throws, the color reads as 0 (black) here.
        /// Excel instead reports the color the cell actually shows.
        /// </summary>
        internal static int ZuOle(XLColor farbe)
        {
            try
            {
                System.Drawing.Color c = farbe.Color;
                return c.R + (c.G << 8) + (c.B << 16);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>Excel-ColorIndex 1..56 entspricht dem Index 8..63 der xlsx-Palette.</summary>
        internal static XLColor AusIndex(int index) => XLColor.FromIndex(index + 7);

        /// <summary>
        /// Any color not stored as a palette index reads back as xlColorIndexAutomatic. Excel would
        /// return the nearest of its 56 palette colors.
        /// </summary>
        internal static int ZuIndex(XLColor farbe)
        {
            try { return farbe.ColorType == XLColorType.Indexed ? farbe.Indexed - 7 : (int)XlColorIndex.xlColorIndexAutomatic; }
            catch (Exception) { return (int)XlColorIndex.xlColorIndexAutomatic; }
        }
    }

    /// <summary>Schrift eines Bereichs (Zellstil) oder eines Textteils (Characters, RichText).</summary>
    public class Font
    {
        private readonly Range _bereich;
        private readonly Characters _zeichen;

        internal Font(Range bereich) { _bereich = bereich; }
        internal Font(Characters zeichen) { _zeichen = zeichen; }

        private IXLFontBase Lesen => _zeichen != null ? (IXLFontBase)_zeichen.Teil.FirstOrDefault() ?? _zeichen.Teil.First() : _bereich.StilLesen.Font;

        private void Setzen(Action<IXLFontBase> setzen)
        {
            if (_zeichen != null) { foreach (IXLRichString teil in _zeichen.Teil.ToList()) setzen(teil); }
            else _bereich.Stil(s => setzen(s.Font));
        }

        public dynamic Bold
        {
            get => Lesen.Bold;
            set { bool v = Convert.ToBoolean(value); Setzen(f => f.Bold = v); }
        }

        public dynamic Italic
        {
            get => Lesen.Italic;
            set { bool v = Convert.ToBoolean(value); Setzen(f => f.Italic = v); }
        }

        public dynamic Strikethrough
        {
            get => Lesen.Strikethrough;
            set { bool v = Convert.ToBoolean(value); Setzen(f => f.Strikethrough = v); }
        }

        /// <summary>true/false oder ein XlUnderlineStyle.</summary>
        public dynamic Underline
        {
            // Reads back only xlUnderlineStyleNone or xlUnderlineStyleSingle, so double and
            // accounting underlines read as single. Excel returns the underline style that was
            // set.
            get => Lesen.Underline == XLFontUnderlineValues.None ? (int)XlUnderlineStyle.xlUnderlineStyleNone : (int)XlUnderlineStyle.xlUnderlineStyleSingle;
            set
            {
                XLFontUnderlineValues u;
                if (value is bool b) u = b ? XLFontUnderlineValues.Single : XLFontUnderlineValues.None;
                else
                {
                    switch ((XlUnderlineStyle)Convert.ToInt32(value))
                    {
                        case XlUnderlineStyle.xlUnderlineStyleDouble: u = XLFontUnderlineValues.Double; break;
                        case XlUnderlineStyle.xlUnderlineStyleDoubleAccounting: u = XLFontUnderlineValues.DoubleAccounting; break;
                        case XlUnderlineStyle.xlUnderlineStyleSingleAccounting: u = XLFontUnderlineValues.SingleAccounting; break;
                        case XlUnderlineStyle.xlUnderlineStyleNone: u = XLFontUnderlineValues.None; break;
                        default: u = Convert.ToInt32(value) == 0 ? XLFontUnderlineValues.None : XLFontUnderlineValues.Single; break;
                    }
                }
                Setzen(f => f.Underline = u);
            }
        }

        public dynamic Size
        {
            get => Lesen.FontSize;
            set { double v = Convert.ToDouble(value); Setzen(f => f.FontSize = v); }
        }

        public dynamic Name
        {
            get => Lesen.FontName;
            set { string v = Convert.ToString(value); Setzen(f => f.FontName = v); }
        }

        /// <summary>"Fett", "Kursiv", "Fett Kursiv", "Standard" (auch englisch); andere Texte ändern nichts.</summary>
        public dynamic FontStyle
        {
            get => (Lesen.Bold ? "Bold" : "") + (Lesen.Bold && Lesen.Italic ? " " : "") + (Lesen.Italic ? "Italic" : "") + (!Lesen.Bold && !Lesen.Italic ? "Regular" : "");
            set
            {
                string stil = Convert.ToString(value).ToLowerInvariant();
                bool fett = stil.Contains("bold") || stil.Contains("fett"), kursiv = stil.Contains("italic") || stil.Contains("kursiv");
                if (fett || kursiv || stil.Contains("regular") || stil.Contains("standard"))
                    Setzen(f => { f.Bold = fett; f.Italic = kursiv; });
            }
        }

        /// <summary>OLE-Farbwert (auch eine System.Drawing.Color).</summary>
        public dynamic Color
        {
            get => Farbe.ZuOle(Lesen.FontColor);
            set { XLColor f = Farbe.AusOle(value); Setzen(x => x.FontColor = f); }
        }

        public dynamic ColorIndex
        {
            get => Farbe.ZuIndex(Lesen.FontColor);
            set
            {
                int i = Convert.ToInt32(value);
                XLColor f = i > 0 ? Farbe.AusIndex(i) : XLColor.Black;
                Setzen(x => x.FontColor = f);
            }
        }

        public dynamic Superscript
        {
            get => Lesen.VerticalAlignment == XLFontVerticalTextAlignmentValues.Superscript;
            set { bool v = Convert.ToBoolean(value); Setzen(f => f.VerticalAlignment = v ? XLFontVerticalTextAlignmentValues.Superscript : XLFontVerticalTextAlignmentValues.Baseline); }
        }

        public dynamic Subscript
        {
            get => Lesen.VerticalAlignment == XLFontVerticalTextAlignmentValues.Subscript;
            set { bool v = Convert.ToBoolean(value); Setzen(f => f.VerticalAlignment = v ? XLFontVerticalTextAlignmentValues.Subscript : XLFontVerticalTextAlignmentValues.Baseline); }
        }
    }

    public class Interior
    {
        /// <summary>
        /// This value is only stored and never applied to a cell. In Excel, setting it colors the
        /// fill pattern.
        /// </summary>
        public dynamic PatternColorIndex { get; set; } = (int)XlColorIndex.xlColorIndexAutomatic;

        private readonly Range _bereich;

        internal Interior(Range bereich) { _bereich = bereich; }

        private IXLFill Lesen => _bereich.StilLesen.Fill;

        public dynamic Color
        {
            get => Farbe.ZuOle(Lesen.BackgroundColor);
            set { XLColor f = Farbe.AusOle(value); _bereich.Stil(s => s.Fill.BackgroundColor = f); }
        }

        /// <summary>ColorIndex 1..56; xlColorIndexNone/xlNone nimmt die Füllung weg.</summary>
        public dynamic ColorIndex
        {
            get => Lesen.PatternType == XLFillPatternValues.None ? (int)XlColorIndex.xlColorIndexNone : Farbe.ZuIndex(Lesen.BackgroundColor);
            set
            {
                int i = Convert.ToInt32(value);
                if (i <= 0) _bereich.Stil(s => s.Fill.BackgroundColor = XLColor.NoColor);
                else { XLColor f = Farbe.AusIndex(i); _bereich.Stil(s => s.Fill.BackgroundColor = f); }
            }
        }

        public dynamic Pattern
        {
            // Only "none" and "solid" exist here: the getter returns one of these two, and the
            // setter ignores every other pattern value. Excel applies all of its patterns.
            get => Lesen.PatternType == XLFillPatternValues.None ? (int)XlPattern.xlPatternNone : (int)XlPattern.xlPatternSolid;
            set
            {
                int p = Convert.ToInt32(value);
                if (p == (int)XlPattern.xlPatternNone) _bereich.Stil(s => s.Fill.PatternType = XLFillPatternValues.None);
                else if (p == (int)XlPattern.xlPatternSolid) _bereich.Stil(s => s.Fill.PatternType = XLFillPatternValues.Solid);
            }
        }
    }

    /// <summary>Die Rahmen eines Bereichs: Borders[XlBordersIndex] oder alle zusammen.</summary>
    public class Borders
    {
        private readonly Range _bereich;

        internal Borders(Range bereich) { _bereich = bereich; }

        private static readonly XlBordersIndex[] Alle =
        {
            XlBordersIndex.xlEdgeLeft, XlBordersIndex.xlEdgeTop, XlBordersIndex.xlEdgeBottom, XlBordersIndex.xlEdgeRight,
            XlBordersIndex.xlInsideVertical, XlBordersIndex.xlInsideHorizontal
        };

        [System.Runtime.CompilerServices.IndexerName("_Default")]

        public Border this[XlBordersIndex Index] => new Border(_bereich, Index);

        public Border get_Item(XlBordersIndex Index) => this[Index];

        public dynamic LineStyle
        {
            get => this[XlBordersIndex.xlEdgeTop].LineStyle;
            set { foreach (XlBordersIndex i in Alle) this[i].LineStyle = value; }
        }

        public dynamic Weight
        {
            get => this[XlBordersIndex.xlEdgeTop].Weight;
            set { foreach (XlBordersIndex i in Alle) this[i].Weight = value; }
        }

        public dynamic Color
        {
            get => this[XlBordersIndex.xlEdgeTop].Color;
            set { foreach (XlBordersIndex i in Alle) this[i].Color = value; }
        }

        public dynamic ColorIndex
        {
            get => this[XlBordersIndex.xlEdgeTop].ColorIndex;
            set { foreach (XlBordersIndex i in Alle) this[i].ColorIndex = value; }
        }
    }

    public class Border
    {
        private readonly Range _bereich;
        private readonly XlBordersIndex _seite;

        internal Border(Range bereich, XlBordersIndex seite) { _bereich = bereich; _seite = seite; }

        /// <summary>Die Zellen, an denen diese Kante sitzt, und welche ihrer Kanten es ist.</summary>
        private void Setzen(Action<IXLBorder, bool> setzen)
        {
            Range b = _bereich;
            Range teil;
            bool oben = false;
            switch (_seite)
            {
                case XlBordersIndex.xlEdgeLeft: teil = new Range(b.Blatt, b.Z1, b.S1, b.Z2, b.S1); break;
                case XlBordersIndex.xlEdgeRight: teil = new Range(b.Blatt, b.Z1, b.S2, b.Z2, b.S2); break;
                case XlBordersIndex.xlEdgeTop: teil = new Range(b.Blatt, b.Z1, b.S1, b.Z1, b.S2); oben = true; break;
                case XlBordersIndex.xlEdgeBottom: teil = new Range(b.Blatt, b.Z2, b.S1, b.Z2, b.S2); oben = true; break;
                case XlBordersIndex.xlInsideVertical:
                    if (b.S1 == b.S2) return;
                    teil = new Range(b.Blatt, b.Z1, b.S1 + 1, b.Z2, b.S2); break;
                case XlBordersIndex.xlInsideHorizontal:
                    if (b.Z1 == b.Z2) return;
                    teil = new Range(b.Blatt, b.Z1 + 1, b.S1, b.Z2, b.S2); oben = true; break;
                // xlDiagonalDown and xlDiagonalUp end up here, so setting them changes nothing,
                // and reading them gives the top edge through LesenStil. Excel draws and reports
                // the diagonal lines.
                default: return;
            }
            teil.Stil(s => setzen(s.Border, oben));
        }

        private XLBorderStyleValues LesenStil()
        {
            IXLBorder r = _bereich.StilLesen.Border;
            switch (_seite)
            {
                case XlBordersIndex.xlEdgeLeft: return r.LeftBorder;
                case XlBordersIndex.xlEdgeRight: return r.RightBorder;
                case XlBordersIndex.xlEdgeBottom: return r.BottomBorder;
                default: return r.TopBorder;
            }
        }

        private void StilSetzen(XLBorderStyleValues stil)
        {
            XlBordersIndex seite = _seite;
            Setzen((r, oben) =>
            {
                if (seite == XlBordersIndex.xlEdgeLeft || seite == XlBordersIndex.xlInsideVertical) r.LeftBorder = stil;
                else if (seite == XlBordersIndex.xlEdgeRight) r.RightBorder = stil;
                else if (seite == XlBordersIndex.xlEdgeBottom) r.BottomBorder = stil;
                else r.TopBorder = stil;
            });
        }

        private static void Zerlegen(XLBorderStyleValues stil, out XlLineStyle linie, out XlBorderWeight staerke)
        {
            staerke = XlBorderWeight.xlThin;
            switch (stil)
            {
                case XLBorderStyleValues.None: linie = XlLineStyle.xlLineStyleNone; break;
                case XLBorderStyleValues.Hair: linie = XlLineStyle.xlContinuous; staerke = XlBorderWeight.xlHairline; break;
                case XLBorderStyleValues.Medium: linie = XlLineStyle.xlContinuous; staerke = XlBorderWeight.xlMedium; break;
                case XLBorderStyleValues.Thick: linie = XlLineStyle.xlContinuous; staerke = XlBorderWeight.xlThick; break;
                case XLBorderStyleValues.Dashed: linie = XlLineStyle.xlDash; break;
                case XLBorderStyleValues.MediumDashed: linie = XlLineStyle.xlDash; staerke = XlBorderWeight.xlMedium; break;
                case XLBorderStyleValues.Dotted: linie = XlLineStyle.xlDot; break;
                case XLBorderStyleValues.Double: linie = XlLineStyle.xlDouble; staerke = XlBorderWeight.xlThick; break;
                case XLBorderStyleValues.DashDot: linie = XlLineStyle.xlDashDot; break;
                case XLBorderStyleValues.MediumDashDot: linie = XlLineStyle.xlDashDot; staerke = XlBorderWeight.xlMedium; break;
                case XLBorderStyleValues.DashDotDot: linie = XlLineStyle.xlDashDotDot; break;
                case XLBorderStyleValues.MediumDashDotDot: linie = XlLineStyle.xlDashDotDot; staerke = XlBorderWeight.xlMedium; break;
                case XLBorderStyleValues.SlantDashDot: linie = XlLineStyle.xlSlantDashDot; staerke = XlBorderWeight.xlMedium; break;
                default: linie = XlLineStyle.xlContinuous; break;
            }
        }

        private static XLBorderStyleValues Zusammensetzen(XlLineStyle linie, XlBorderWeight staerke)
        {
            bool mittel = staerke == XlBorderWeight.xlMedium || staerke == XlBorderWeight.xlThick;
            switch (linie)
            {
                case XlLineStyle.xlLineStyleNone: return XLBorderStyleValues.None;
                case XlLineStyle.xlDash: return mittel ? XLBorderStyleValues.MediumDashed : XLBorderStyleValues.Dashed;
                case XlLineStyle.xlDot: return XLBorderStyleValues.Dotted;
                case XlLineStyle.xlDouble: return XLBorderStyleValues.Double;
                case XlLineStyle.xlDashDot: return mittel ? XLBorderStyleValues.MediumDashDot : XLBorderStyleValues.DashDot;
                case XlLineStyle.xlDashDotDot: return mittel ? XLBorderStyleValues.MediumDashDotDot : XLBorderStyleValues.DashDotDot;
                case XlLineStyle.xlSlantDashDot: return XLBorderStyleValues.SlantDashDot;
                default:
                    switch (staerke)
                    {
                        case XlBorderWeight.xlHairline: return XLBorderStyleValues.Hair;
                        case XlBorderWeight.xlMedium: return XLBorderStyleValues.Medium;
                        case XlBorderWeight.xlThick: return XLBorderStyleValues.Thick;
                        default: return XLBorderStyleValues.Thin;
                    }
            }
        }

        public dynamic LineStyle
        {
            get { Zerlegen(LesenStil(), out XlLineStyle l, out _); return (int)l; }
            set
            {
                Zerlegen(LesenStil(), out _, out XlBorderWeight w);
                StilSetzen(Zusammensetzen((XlLineStyle)Convert.ToInt32(value), w));
            }
        }

        public dynamic Weight
        {
            get { Zerlegen(LesenStil(), out _, out XlBorderWeight w); return (int)w; }
            set
            {
                Zerlegen(LesenStil(), out XlLineStyle l, out _);
                if (l == XlLineStyle.xlLineStyleNone) l = XlLineStyle.xlContinuous;
                StilSetzen(Zusammensetzen(l, (XlBorderWeight)Convert.ToInt32(value)));
            }
        }

        public dynamic Color
        {
            // The getter always returns 0, whatever color was set, and ColorIndex below always
            // reads xlColorIndexAutomatic. Excel returns the border's actual color.
            get => 0;
            set { XLColor f = Farbe.AusOle(value); FarbeSetzen(f); }
        }

        public dynamic ColorIndex
        {
            get => (int)XlColorIndex.xlColorIndexAutomatic;
            set { int i = Convert.ToInt32(value); FarbeSetzen(i > 0 ? Farbe.AusIndex(i) : XLColor.Black); }
        }

        private void FarbeSetzen(XLColor f)
        {
            XlBordersIndex seite = _seite;
            Setzen((r, oben) =>
            {
                if (seite == XlBordersIndex.xlEdgeLeft || seite == XlBordersIndex.xlInsideVertical) r.LeftBorderColor = f;
                else if (seite == XlBordersIndex.xlEdgeRight) r.RightBorderColor = f;
                else if (seite == XlBordersIndex.xlEdgeBottom) r.BottomBorderColor = f;
                else r.TopBorderColor = f;
            });
        }
    }
}
