// Ersatz für Microsoft Office Word (Microsoft.Office.Interop.Word): Bereiche, Absätze, Tabellen, Abschnitte,
// Kopf-/Fußzeilen und Textmarken über DocumentFormat.OpenXml. Ein Bereich ist ein Absatz, eine Tabellenzelle
// oder ein ganzer Behälter (Dokumentkörper, Kopf-/Fußzeile, Textmarke); Formate gehen in die Run- und
// Absatzeigenschaften, Maße in Punkt wie bei Word.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;
using A = DocumentFormat.OpenXml.Drawing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using PIC = DocumentFormat.OpenXml.Drawing.Pictures;

namespace Microsoft.Office.Interop.Word
{
    internal static class WortFarbe
    {
        /// <summary>WdColor (Rot + Grün*256 + Blau*65536) als Hex "RRGGBB"; automatisch als "auto".</summary>
        internal static string Hex(WdColor farbe)
        {
            if (farbe == WdColor.wdColorAutomatic) return "auto";
            int w = (int)farbe;
            return (w & 0xFF).ToString("X2") + ((w >> 8) & 0xFF).ToString("X2") + ((w >> 16) & 0xFF).ToString("X2");
        }

        internal static WdColor AusHex(string hex)
        {
            if (string.IsNullOrEmpty(hex) || hex == "auto" || hex.Length != 6) return WdColor.wdColorAutomatic;
            int r = int.Parse(hex.Substring(0, 2), NumberStyles.HexNumber), g = int.Parse(hex.Substring(2, 2), NumberStyles.HexNumber), b = int.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
            return (WdColor)(r + (g << 8) + (b << 16));
        }
    }

    public class RangeClass : Range
    {
        internal readonly DocumentClass Dok;
        internal readonly OpenXmlCompositeElement Element;

        /// <summary>element: ein Absatz, eine Tabellenzelle oder ein Behälter (Body, Header, Footer).</summary>
        internal RangeClass(DocumentClass dok, OpenXmlCompositeElement element)
        {
            Dok = dok;
            Element = element;
        }

        /// <summary>Die Absätze des Bereichs (auch die in Tabellen).</summary>
        internal IEnumerable<W.Paragraph> Absaetze => Element is W.Paragraph p ? new[] { p } : Element.Descendants<W.Paragraph>().ToList();

        public Document Document => Dok;

        public string Text
        {
            get
            {
                if (Element is W.Paragraph p) return DocumentClass.AbsatzText(p) + "\r";
                // A table cell's text here is each paragraph followed by \r only, whereas Word
                // ends a cell's text with \r and the end-of-cell mark \a.
                return string.Concat(Absaetze.Select(a => DocumentClass.AbsatzText(a) + "\r"));
            }
            set
            {
                // Lines split on \r and \n, a trailing \r is dropped, and the paragraph itself
                // stays. In Word a paragraph's range includes its mark, so assigning text without
                // a final \r merges that paragraph with the next one.
                string[] zeilen = (value ?? "").Replace("\r\n", "\r").Replace('\n', '\r').TrimEnd('\r').Split('\r');
                W.Paragraph erster;
                if (Element is W.Paragraph absatz) erster = absatz;
                else
                {
                    List<W.Paragraph> alle = Element.Elements<W.Paragraph>().ToList();
                    erster = alle.FirstOrDefault();
                    foreach (OpenXmlElement kind in Element.ChildElements.ToList())
                        if (kind != erster && !(kind is W.SectionProperties) && !(kind is W.TableCellProperties)) kind.Remove();
                    if (erster == null) erster = Element.AppendChild(new W.Paragraph());
                }
                TextSetzen(erster, zeilen[0]);
                OpenXmlElement nach = erster;
                for (int i = 1; i < zeilen.Length; i++)
                {
                    var neu = new W.Paragraph();
                    if (erster.ParagraphProperties != null) neu.ParagraphProperties = (W.ParagraphProperties)erster.ParagraphProperties.CloneNode(true);
                    TextSetzen(neu, zeilen[i]);
                    nach.InsertAfterSelf(neu);
                    nach = neu;
                }
                Dok.Saved = false;
            }
        }

        /// <summary>Ersetzt die Läufe des Absatzes durch einen Lauf mit dem Text (im Format der Absatzmarke).</summary>
        internal static void TextSetzen(W.Paragraph absatz, string text)
        {
            foreach (OpenXmlElement kind in absatz.ChildElements.Where(k => !(k is W.ParagraphProperties)).ToList()) kind.Remove();
            if (text.Length > 0) absatz.AppendChild(NeuerLauf(absatz, text));
        }

        internal static W.Run NeuerLauf(W.Paragraph absatz, string text)
        {
            var lauf = new W.Run();
            W.ParagraphMarkRunProperties marke = absatz.ParagraphProperties?.ParagraphMarkRunProperties;
            if (marke != null) lauf.RunProperties = new W.RunProperties(marke.ChildElements.Select(e => e.CloneNode(true)));
            string[] teile = text.Split('\t');
            for (int i = 0; i < teile.Length; i++)
            {
                if (i > 0) lauf.AppendChild(new W.TabChar());
                lauf.AppendChild(new W.Text(teile[i]) { Space = SpaceProcessingModeValues.Preserve });
            }
            return lauf;
        }

        public Font Font => new FontClass(this);
        public ParagraphFormat ParagraphFormat => new ParagraphFormatClass(this);

        public Shading Shading => Element is W.TableCell zelle ? (Shading)new ShadingClass(zelle) : new ShadingClass(this);

        public Tables Tables => new TablesClass(Dok, Element);
        public Paragraphs Paragraphs => new ParagraphsClass(Dok, Element);
        public InlineShapes InlineShapes => new InlineShapesClass(this);

        /// <summary>
        /// The text is appended to the last paragraph ahead of its mark, and this range does not
        /// grow. Word extends the range over the inserted text. For a paragraph range, whose mark
        /// belongs to it in Word, Word inserts at the start of the following paragraph instead.
        /// </summary>
        public void InsertAfter(string Text)
        {
            W.Paragraph letzter = Absaetze.LastOrDefault();
            if (letzter == null) { this.Text = Text; return; }
            string[] zeilen = Text.Replace("\r\n", "\r").Replace('\n', '\r').Split('\r');
            letzter.AppendChild(NeuerLauf(letzter, zeilen[0]));
            OpenXmlElement nach = letzter;
            for (int i = 1; i < zeilen.Length; i++)
            {
                var neu = new W.Paragraph();
                if (letzter.ParagraphProperties != null) neu.ParagraphProperties = (W.ParagraphProperties)letzter.ParagraphProperties.CloneNode(true);
                if (zeilen[i].Length > 0) neu.AppendChild(NeuerLauf(neu, zeilen[i]));
                nach.InsertAfterSelf(neu);
                nach = neu;
            }
            Dok.Saved = false;
        }

        public void InsertBefore(string Text)
        {
            W.Paragraph erster = Absaetze.FirstOrDefault();
            if (erster == null) { this.Text = Text; return; }
            W.Run lauf = NeuerLauf(erster, Text);
            OpenXmlElement erstesKind = erster.ChildElements.FirstOrDefault(k => !(k is W.ParagraphProperties));
            if (erstesKind != null) erster.InsertBefore(lauf, erstesKind); else erster.AppendChild(lauf);
            Dok.Saved = false;
        }

        /// <summary>
        /// Unlike the other edits here and unlike Word, this does not clear Dok.Saved. The range
        /// also does not grow to take in the new paragraph, as it does in Word.
        /// </summary>
        public void InsertParagraphAfter()
        {
            W.Paragraph letzter = Absaetze.LastOrDefault();
            var neu = new W.Paragraph();
            if (letzter?.ParagraphProperties != null) neu.ParagraphProperties = (W.ParagraphProperties)letzter.ParagraphProperties.CloneNode(true);
            if (letzter != null) letzter.InsertAfterSelf(neu); else Element.AppendChild(neu);
        }

        /// <summary>
        /// Unit and Count are ignored and the whole content is emptied through the Text setter,
        /// whereas Word deletes Count units and returns how many it deleted.
        /// </summary>
        public void Delete(ref object Unit, ref object Count)
        {
            Text = "";
        }
    }

    public class FontClass : Font
    {
        private readonly RangeClass _bereich;

        internal FontClass(RangeClass bereich) { _bereich = bereich; }

        /// <summary>Setzt die Eigenschaft an allen Läufen und an der Absatzmarke (für später eingefügten Text).</summary>
        private void Setzen(Func<W.RunProperties, OpenXmlElement> neu, Func<OpenXmlElement, bool> gleicheArt)
        {
            foreach (W.Paragraph absatz in _bereich.Absaetze)
            {
                foreach (W.Run lauf in absatz.Elements<W.Run>())
                {
                    W.RunProperties rp = lauf.RunProperties ?? lauf.PrependChild(new W.RunProperties());
                    foreach (OpenXmlElement alt in rp.ChildElements.Where(gleicheArt).ToList()) alt.Remove();
                    rp.AppendChild(neu(rp));
                }
                W.ParagraphProperties pp = absatz.ParagraphProperties ?? absatz.PrependChild(new W.ParagraphProperties());
                W.ParagraphMarkRunProperties marke = pp.ParagraphMarkRunProperties ?? pp.AppendChild(new W.ParagraphMarkRunProperties());
                foreach (OpenXmlElement alt in marke.ChildElements.Where(gleicheArt).ToList()) alt.Remove();
                marke.AppendChild(neu(null));
            }
            _bereich.Dok.Saved = false;
        }

        /// <summary>
        /// Only direct formatting is read: that of the first run, otherwise that of the first
        /// paragraph mark. Styles are not consulted. Mixed formatting never yields Word's
        /// wdUndefined (9999999), so every Font getter reports what the first paragraph holds.
        /// </summary>
        private T Lesen<T>() where T : OpenXmlElement
        {
            W.Paragraph absatz = _bereich.Absaetze.FirstOrDefault();
            return absatz?.Elements<W.Run>().FirstOrDefault()?.RunProperties?.GetFirstChild<T>()
                ?? absatz?.ParagraphProperties?.ParagraphMarkRunProperties?.GetFirstChild<T>();
        }

        public int Bold
        {
            get => Lesen<W.Bold>() != null && (Lesen<W.Bold>().Val == null || Lesen<W.Bold>().Val.Value) ? -1 : 0;
            set => Setzen(_ => new W.Bold { Val = OnOffValue.FromBoolean(value != 0) }, e => e is W.Bold);
        }

        public int Italic
        {
            get => Lesen<W.Italic>() != null && (Lesen<W.Italic>().Val == null || Lesen<W.Italic>().Val.Value) ? -1 : 0;
            set => Setzen(_ => new W.Italic { Val = OnOffValue.FromBoolean(value != 0) }, e => e is W.Italic);
        }

        public WdUnderline Underline
        {
            // Any w:u element reads as single, even one whose value is none or double, whereas
            // Word reports the actual underline kind.
            get => Lesen<W.Underline>() == null ? WdUnderline.wdUnderlineNone : WdUnderline.wdUnderlineSingle;
            // Only None and Double keep their meaning; Words and Dotted are written as a single
            // underline.
            set => Setzen(_ => new W.Underline { Val = value == WdUnderline.wdUnderlineNone ? W.UnderlineValues.None : value == WdUnderline.wdUnderlineDouble ? W.UnderlineValues.Double : W.UnderlineValues.Single }, e => e is W.Underline);
        }

        /// <summary>Schriftgröße in Punkt (gespeichert in halben Punkten).</summary>
        public float Size
        {
            // Without a direct size this returns a fixed 11, whatever the style says, where Word
            // reports the effective size.
            get => Lesen<W.FontSize>() is W.FontSize g ? float.Parse(g.Val.Value, CultureInfo.InvariantCulture) / 2f : 11f;
            set => Setzen(_ => new W.FontSize { Val = ((int)Math.Round(value * 2)).ToString(CultureInfo.InvariantCulture) }, e => e is W.FontSize);
        }

        public string Name
        {
            get => Lesen<W.RunFonts>()?.Ascii?.Value ?? "";
            set => Setzen(_ => new W.RunFonts { Ascii = value, HighAnsi = value, ComplexScript = value }, e => e is W.RunFonts);
        }

        public WdColor Color
        {
            get => WortFarbe.AusHex(Lesen<W.Color>()?.Val?.Value);
            set => Setzen(_ => new W.Color { Val = WortFarbe.Hex(value) }, e => e is W.Color);
        }
    }

    public class ParagraphFormatClass : ParagraphFormat
    {
        private readonly RangeClass _bereich;

        internal ParagraphFormatClass(RangeClass bereich) { _bereich = bereich; }

        internal static W.ParagraphProperties Eigenschaften(W.Paragraph absatz) => absatz.ParagraphProperties ?? absatz.PrependChild(new W.ParagraphProperties());

        internal static W.SpacingBetweenLines Abstand(W.Paragraph absatz)
        {
            W.ParagraphProperties pp = Eigenschaften(absatz);
            return pp.SpacingBetweenLines ?? (pp.SpacingBetweenLines = new W.SpacingBetweenLines());
        }

        /// <summary>Abstand vor dem Absatz in Punkt (gespeichert in Zwanzigstelpunkten).</summary>
        public float SpaceBefore
        {
            // Only the first paragraph is read, so mixed values never give wdUndefined as in Word.
            // These setters, like those of Alignment, Shading and the cell and row properties, do
            // not clear Dok.Saved, although Word marks the document changed.
            get => _bereich.Absaetze.FirstOrDefault() is W.Paragraph p && p.ParagraphProperties?.SpacingBetweenLines?.Before != null
                ? float.Parse(p.ParagraphProperties.SpacingBetweenLines.Before.Value, CultureInfo.InvariantCulture) / 20f : 0f;
            set { foreach (W.Paragraph p in _bereich.Absaetze) Abstand(p).Before = ((int)Math.Round(value * 20)).ToString(CultureInfo.InvariantCulture); }
        }

        public float SpaceAfter
        {
            get => _bereich.Absaetze.FirstOrDefault() is W.Paragraph p && p.ParagraphProperties?.SpacingBetweenLines?.After != null
                ? float.Parse(p.ParagraphProperties.SpacingBetweenLines.After.Value, CultureInfo.InvariantCulture) / 20f : 0f;
            set { foreach (W.Paragraph p in _bereich.Absaetze) Abstand(p).After = ((int)Math.Round(value * 20)).ToString(CultureInfo.InvariantCulture); }
        }

        public WdParagraphAlignment Alignment
        {
            get
            {
                W.JustificationValues? j = _bereich.Absaetze.FirstOrDefault()?.ParagraphProperties?.Justification?.Val?.Value;
                if (j == W.JustificationValues.Center) return WdParagraphAlignment.wdAlignParagraphCenter;
                if (j == W.JustificationValues.Right) return WdParagraphAlignment.wdAlignParagraphRight;
                if (j == W.JustificationValues.Both) return WdParagraphAlignment.wdAlignParagraphJustify;
                return WdParagraphAlignment.wdAlignParagraphLeft;
            }
            set
            {
                // Distribute and every justify variant are written as w:jc both, so they read back
                // as wdAlignParagraphJustify.
                W.JustificationValues j = value == WdParagraphAlignment.wdAlignParagraphCenter ? W.JustificationValues.Center
                    : value == WdParagraphAlignment.wdAlignParagraphRight ? W.JustificationValues.Right
                    : value == WdParagraphAlignment.wdAlignParagraphLeft ? W.JustificationValues.Left : W.JustificationValues.Both;
                foreach (W.Paragraph p in _bereich.Absaetze) Eigenschaften(p).Justification = new W.Justification { Val = j };
            }
        }
    }

    public class ShadingClass : Shading
    {
        private readonly RangeClass _bereich;
        private readonly W.TableCell _zelle;

        internal ShadingClass(RangeClass bereich) { _bereich = bereich; }
        internal ShadingClass(W.TableCell zelle) { _zelle = zelle; }

        public WdColor BackgroundPatternColor
        {
            get
            {
                W.Shading s = _zelle != null ? _zelle.TableCellProperties?.Shading : _bereich.Absaetze.FirstOrDefault()?.ParagraphProperties?.Shading;
                return WortFarbe.AusHex(s?.Fill?.Value);
            }
            set
            {
                var schattierung = new W.Shading { Val = W.ShadingPatternValues.Clear, Color = "auto", Fill = WortFarbe.Hex(value) };
                if (_zelle != null)
                {
                    W.TableCellProperties tcp = _zelle.TableCellProperties ?? _zelle.PrependChild(new W.TableCellProperties());
                    tcp.Shading = schattierung;
                }
                else
                    foreach (W.Paragraph p in _bereich.Absaetze) ParagraphFormatClass.Eigenschaften(p).Shading = (W.Shading)schattierung.CloneNode(true);
            }
        }
    }

    public class ParagraphsClass : Paragraphs
    {
        private readonly DocumentClass _dok;
        private readonly OpenXmlCompositeElement _behaelter;

        internal ParagraphsClass(DocumentClass dok, OpenXmlCompositeElement behaelter)
        {
            _dok = dok;
            _behaelter = behaelter;
        }

        private List<W.Paragraph> Liste => _behaelter is W.Paragraph p ? new List<W.Paragraph> { p } : _behaelter.Descendants<W.Paragraph>().ToList();

        public int Count => Liste.Count;
        public Paragraph this[int Index] => new ParagraphClass(_dok, Liste[Index - 1]);
        public Paragraph First => this[1];
        public Paragraph Last => this[Count];
        public IEnumerator GetEnumerator() => Liste.Select(p => (Paragraph)new ParagraphClass(_dok, p)).ToList().GetEnumerator();

        /// <summary>Ein neuer leerer Absatz am Ende (vor Range, wenn angegeben), mit dem Format des letzten Absatzes.</summary>
        public Paragraph Add(ref object Range)
        {
            var neu = new W.Paragraph();
            // With a Range, the blank paragraph goes before that range's first paragraph, without
            // copying any format or clearing Dok.Saved. Without a Range, it goes to the end of the
            // surrounding body or part rather than right after this range, where Word places it.
            if (Range is RangeClass vor && vor.Absaetze.FirstOrDefault() is W.Paragraph vorAbsatz)
            {
                vorAbsatz.InsertBeforeSelf(neu);
                return new ParagraphClass(_dok, neu);
            }
            OpenXmlCompositeElement behaelter = _behaelter is W.Paragraph p ? (OpenXmlCompositeElement)p.Parent : _behaelter;
            W.Paragraph letzter = behaelter.Elements<W.Paragraph>().LastOrDefault();
            if (letzter?.ParagraphProperties != null)
            {
                neu.ParagraphProperties = (W.ParagraphProperties)letzter.ParagraphProperties.CloneNode(true);
                neu.ParagraphProperties.RemoveAllChildren<W.SectionProperties>();
            }
            W.SectionProperties abschnitt = behaelter.Elements<W.SectionProperties>().LastOrDefault();
            if (abschnitt != null) abschnitt.InsertBeforeSelf(neu); else behaelter.AppendChild(neu);
            _dok.Saved = false;
            return new ParagraphClass(_dok, neu);
        }
    }

    public class ParagraphClass : Paragraph
    {
        private readonly RangeClass _bereich;

        internal ParagraphClass(DocumentClass dok, W.Paragraph absatz) { _bereich = new RangeClass(dok, absatz); }

        public Range Range => _bereich;
        public WdParagraphAlignment Alignment { get => _bereich.ParagraphFormat.Alignment; set => _bereich.ParagraphFormat.Alignment = value; }
        public float SpaceBefore { get => _bereich.ParagraphFormat.SpaceBefore; set => _bereich.ParagraphFormat.SpaceBefore = value; }
        public float SpaceAfter { get => _bereich.ParagraphFormat.SpaceAfter; set => _bereich.ParagraphFormat.SpaceAfter = value; }
    }

    public class TablesClass : Tables
    {
        private readonly DocumentClass _dok;
        private readonly OpenXmlCompositeElement _behaelter;

        internal TablesClass(DocumentClass dok, OpenXmlCompositeElement behaelter)
        {
            _dok = dok;
            _behaelter = behaelter;
        }

        private List<W.Table> Liste => _behaelter.Descendants<W.Table>().ToList();

        public int Count => Liste.Count;
        public Table this[int Index] => new TableClass(_dok, Liste[Index - 1]);
        public IEnumerator GetEnumerator() => Liste.Select(t => (Table)new TableClass(_dok, t)).ToList().GetEnumerator();

        /// <summary>
        /// Legt an der Stelle des Bereichs eine Tabelle an: vor dem Absatz bzw. anstelle des Inhalts eines Behälters
        /// (z. B. einer Fußzeile); danach folgt ein leerer Absatz wie in Word.
        /// </summary>
        public Table Add(Range Range, int NumRows, int NumColumns, ref object DefaultTableBehavior, ref object AutoFitBehavior)
        {
            // DefaultTableBehavior and AutoFitBehavior are ignored. Every table gets full page
            // width, single half-point borders and columns sharing 9000 twips evenly. For a
            // paragraph range the table goes before the paragraph and the paragraph's text stays,
            // whereas Word replaces a non-collapsed range with the table.
            var bereich = (RangeClass)Range;
            var tabelle = new W.Table(new W.TableProperties(new W.TableWidth { Type = W.TableWidthUnitValues.Pct, Width = "5000" },
                new W.TableBorders(
                    new W.TopBorder { Val = W.BorderValues.Single, Size = 4 }, new W.LeftBorder { Val = W.BorderValues.Single, Size = 4 },
                    new W.BottomBorder { Val = W.BorderValues.Single, Size = 4 }, new W.RightBorder { Val = W.BorderValues.Single, Size = 4 },
                    new W.InsideHorizontalBorder { Val = W.BorderValues.Single, Size = 4 }, new W.InsideVerticalBorder { Val = W.BorderValues.Single, Size = 4 })));
            var gitter = new W.TableGrid();
            for (int s = 0; s < NumColumns; s++) gitter.AppendChild(new W.GridColumn { Width = (9000 / Math.Max(1, NumColumns)).ToString(CultureInfo.InvariantCulture) });
            tabelle.AppendChild(gitter);
            for (int z = 0; z < NumRows; z++)
            {
                var zeile = new W.TableRow();
                for (int s = 0; s < NumColumns; s++) zeile.AppendChild(new W.TableCell(new W.Paragraph()));
                tabelle.AppendChild(zeile);
            }
            if (bereich.Element is W.Paragraph absatz) absatz.InsertBeforeSelf(tabelle);
            else if (bereich.Element is W.TableCell zelle) zelle.AppendChild(tabelle).InsertAfterSelf(new W.Paragraph());
            else
            {
                foreach (OpenXmlElement kind in bereich.Element.ChildElements.Where(k => !(k is W.SectionProperties)).ToList()) kind.Remove();
                W.SectionProperties abschnitt = bereich.Element.Elements<W.SectionProperties>().LastOrDefault();
                if (abschnitt != null) { abschnitt.InsertBeforeSelf(tabelle); abschnitt.InsertBeforeSelf(new W.Paragraph()); }
                else { bereich.Element.AppendChild(tabelle); bereich.Element.AppendChild(new W.Paragraph()); }
            }
            _dok.Saved = false;
            return new TableClass(_dok, tabelle);
        }
    }

    public class TableClass : Table
    {
        internal readonly DocumentClass Dok;
        internal readonly W.Table Xml;

        internal TableClass(DocumentClass dok, W.Table xml)
        {
            Dok = dok;
            Xml = xml;
        }

        public Rows Rows => new RowsClass(this);
        public Columns Columns => new ColumnsClass(this);
        public Borders Borders => new BordersClass(this);
        public Range Range => new RangeClass(Dok, Xml);

        public Cell Cell(int Row, int Column) => new CellClass(Dok, Xml.Elements<W.TableRow>().ElementAt(Row - 1).Elements<W.TableCell>().ElementAt(Column - 1), Row, Column);

        /// <summary>
        /// Removing the table does not clear Dok.Saved.
        /// </summary>
        public void Delete() { Xml.Remove(); }
    }

    public class RowsClass : Rows
    {
        private readonly TableClass _tabelle;

        internal RowsClass(TableClass tabelle) { _tabelle = tabelle; }

        private List<W.TableRow> Liste => _tabelle.Xml.Elements<W.TableRow>().ToList();

        public int Count => Liste.Count;
        public Row this[int Index] => new RowClass(_tabelle, Liste[Index - 1], Index);
        public IEnumerator GetEnumerator() => Liste.Select((z, i) => (Row)new RowClass(_tabelle, z, i + 1)).ToList().GetEnumerator();

        /// <summary>Höhe aller Zeilen in Punkt (Mindesthöhe).</summary>
        public float Height
        {
            get => Count > 0 ? this[1].Height : 0f;
            set { foreach (Row zeile in this) zeile.Height = value; }
        }

        /// <summary>
        /// New cells copy the cell properties of the last row, and Dok.Saved is not cleared.
        /// </summary>
        public Row Add(ref object BeforeRow)
        {
            W.TableRow vorlage = Liste.LastOrDefault();
            var neu = new W.TableRow();
            int spalten = vorlage?.Elements<W.TableCell>().Count() ?? 1;
            for (int s = 0; s < spalten; s++)
            {
                var zelle = new W.TableCell(new W.Paragraph());
                W.TableCellProperties tcp = vorlage?.Elements<W.TableCell>().ElementAt(s).TableCellProperties;
                if (tcp != null) zelle.PrependChild(tcp.CloneNode(true));
                neu.AppendChild(zelle);
            }
            if (BeforeRow is RowClass vor) vor.Xml.InsertBeforeSelf(neu); else _tabelle.Xml.AppendChild(neu);
            return new RowClass(_tabelle, neu, Liste.IndexOf(neu) + 1);
        }
    }

    public class RowClass : Row
    {
        private readonly TableClass _tabelle;
        internal readonly W.TableRow Xml;

        internal RowClass(TableClass tabelle, W.TableRow xml, int index)
        {
            _tabelle = tabelle;
            Xml = xml;
            Index = index;
        }

        public int Index { get; }
        public Cells Cells => new CellsClass(_tabelle.Dok, Xml, Index);
        public Range Range => new RangeClass(_tabelle.Dok, Xml);

        public float Height
        {
            get => Xml.TableRowProperties?.GetFirstChild<W.TableRowHeight>()?.Val?.Value / 20f ?? 0f;
            set
            {
                W.TableRowProperties trp = Xml.TableRowProperties ?? Xml.PrependChild(new W.TableRowProperties());
                trp.RemoveAllChildren<W.TableRowHeight>();
                trp.AppendChild(new W.TableRowHeight { Val = (uint)Math.Round(value * 20), HeightType = W.HeightRuleValues.AtLeast });
            }
        }
    }

    public class ColumnsClass : Columns
    {
        private readonly TableClass _tabelle;

        internal ColumnsClass(TableClass tabelle) { _tabelle = tabelle; }

        public int Count => _tabelle.Xml.Elements<W.TableRow>().Select(z => z.Elements<W.TableCell>().Count()).DefaultIfEmpty(0).Max();
    }

    public class CellsClass : Cells
    {
        private readonly DocumentClass _dok;
        private readonly W.TableRow _zeile;
        private readonly int _zeilenNummer;

        internal CellsClass(DocumentClass dok, W.TableRow zeile, int zeilenNummer)
        {
            _dok = dok;
            _zeile = zeile;
            _zeilenNummer = zeilenNummer;
        }

        public int Count => _zeile.Elements<W.TableCell>().Count();
        public Cell this[int Index] => new CellClass(_dok, _zeile.Elements<W.TableCell>().ElementAt(Index - 1), _zeilenNummer, Index);
        public IEnumerator GetEnumerator() => Enumerable.Range(1, Count).Select(i => this[i]).ToList().GetEnumerator();
    }

    public class CellClass : Cell
    {
        private readonly DocumentClass _dok;
        private readonly W.TableCell _zelle;

        internal CellClass(DocumentClass dok, W.TableCell zelle, int zeile, int spalte)
        {
            _dok = dok;
            _zelle = zelle;
            RowIndex = zeile;
            ColumnIndex = spalte;
        }

        public int RowIndex { get; }
        public int ColumnIndex { get; }
        public Range Range => new RangeClass(_dok, _zelle);
        public Shading Shading => new ShadingClass(_zelle);

        public WdCellVerticalAlignment VerticalAlignment
        {
            get
            {
                W.TableVerticalAlignmentValues? v = _zelle.TableCellProperties?.TableCellVerticalAlignment?.Val?.Value;
                return v == W.TableVerticalAlignmentValues.Center ? WdCellVerticalAlignment.wdCellAlignVerticalCenter
                    : v == W.TableVerticalAlignmentValues.Bottom ? WdCellVerticalAlignment.wdCellAlignVerticalBottom : WdCellVerticalAlignment.wdCellAlignVerticalTop;
            }
            set
            {
                W.TableCellProperties tcp = _zelle.TableCellProperties ?? _zelle.PrependChild(new W.TableCellProperties());
                tcp.TableCellVerticalAlignment = new W.TableCellVerticalAlignment
                {
                    Val = value == WdCellVerticalAlignment.wdCellAlignVerticalCenter ? W.TableVerticalAlignmentValues.Center
                        : value == WdCellVerticalAlignment.wdCellAlignVerticalBottom ? W.TableVerticalAlignmentValues.Bottom : W.TableVerticalAlignmentValues.Top
                };
            }
        }
    }

    /// <summary>Tabellenrahmen innen/außen: Linienart und Breite (WdLineWidth in Achtelpunkten wie w:sz).</summary>
    public class BordersClass : Borders
    {
        private readonly TableClass _tabelle;

        internal BordersClass(TableClass tabelle) { _tabelle = tabelle; }

        private W.TableBorders Rahmen
        {
            get
            {
                W.TableProperties tp = _tabelle.Xml.GetFirstChild<W.TableProperties>() ?? _tabelle.Xml.PrependChild(new W.TableProperties());
                return tp.TableBorders ?? (tp.TableBorders = new W.TableBorders());
            }
        }

        private static W.BorderValues Linie(WdLineStyle stil)
        {
            switch (stil)
            {
                case WdLineStyle.wdLineStyleNone: return W.BorderValues.None;
                case WdLineStyle.wdLineStyleDot: return W.BorderValues.Dotted;
                case WdLineStyle.wdLineStyleDashSmallGap: return W.BorderValues.DashSmallGap;
                case WdLineStyle.wdLineStyleDashLargeGap: return W.BorderValues.Dashed;
                case WdLineStyle.wdLineStyleDashDot: return W.BorderValues.DotDash;
                case WdLineStyle.wdLineStyleDashDotDot: return W.BorderValues.DotDotDash;
                case WdLineStyle.wdLineStyleDouble: return W.BorderValues.Double;
                case WdLineStyle.wdLineStyleTriple: return W.BorderValues.Triple;
                default: return W.BorderValues.Single;
            }
        }

        /// <summary>
        /// Reading a width or Enable through these creates any missing border elements, so these
        /// getters can change the document, which Word's getters do not.
        /// </summary>
        private IEnumerable<W.BorderType> Innen()
        {
            W.TableBorders r = Rahmen;
            yield return r.InsideHorizontalBorder ?? (r.InsideHorizontalBorder = new W.InsideHorizontalBorder { Val = W.BorderValues.Single, Size = 4 });
            yield return r.InsideVerticalBorder ?? (r.InsideVerticalBorder = new W.InsideVerticalBorder { Val = W.BorderValues.Single, Size = 4 });
        }

        private IEnumerable<W.BorderType> Aussen()
        {
            W.TableBorders r = Rahmen;
            yield return r.TopBorder ?? (r.TopBorder = new W.TopBorder { Val = W.BorderValues.Single, Size = 4 });
            yield return r.LeftBorder ?? (r.LeftBorder = new W.LeftBorder { Val = W.BorderValues.Single, Size = 4 });
            yield return r.BottomBorder ?? (r.BottomBorder = new W.BottomBorder { Val = W.BorderValues.Single, Size = 4 });
            yield return r.RightBorder ?? (r.RightBorder = new W.RightBorder { Val = W.BorderValues.Single, Size = 4 });
        }

        /// <summary>
        /// The style is kept only in this object, and TableClass.Borders returns a new BordersClass
        /// on every call. A later read through table.Borders therefore gives wdLineStyleSingle
        /// whatever the XML holds, while Word reads the borders themselves.
        /// </summary>
        private WdLineStyle _innenStil = WdLineStyle.wdLineStyleSingle, _aussenStil = WdLineStyle.wdLineStyleSingle;

        public WdLineStyle InsideLineStyle
        {
            get => _innenStil;
            set { _innenStil = value; foreach (W.BorderType b in Innen().ToList()) b.Val = Linie(value); }
        }

        public WdLineWidth InsideLineWidth
        {
            get => (WdLineWidth)(int)(Innen().First().Size?.Value ?? 4);
            set { foreach (W.BorderType b in Innen().ToList()) b.Size = (uint)value; }
        }

        public WdLineStyle OutsideLineStyle
        {
            get => _aussenStil;
            set { _aussenStil = value; foreach (W.BorderType b in Aussen().ToList()) b.Val = Linie(value); }
        }

        public WdLineWidth OutsideLineWidth
        {
            get => (WdLineWidth)(int)(Aussen().First().Size?.Value ?? 4);
            set { foreach (W.BorderType b in Aussen().ToList()) b.Size = (uint)value; }
        }

        public int Enable
        {
            get => Aussen().First().Val?.Value == W.BorderValues.None ? 0 : 1;
            set
            {
                foreach (W.BorderType b in Aussen().Concat(Innen()).ToList()) b.Val = value != 0 ? W.BorderValues.Single : W.BorderValues.None;
            }
        }
    }

    public class SectionsClass : Sections
    {
        private readonly DocumentClass _dok;

        internal SectionsClass(DocumentClass dok) { _dok = dok; }

        /// <summary>Die Abschnittseigenschaften in Dokumentfolge; der letzte Abschnitt wird bei Bedarf angelegt.</summary>
        private List<W.SectionProperties> Liste
        {
            get
            {
                if (!_dok.Koerper.Elements<W.SectionProperties>().Any()) _dok.Koerper.AppendChild(new W.SectionProperties());
                return _dok.Koerper.Descendants<W.SectionProperties>().ToList();
            }
        }

        public int Count => Liste.Count;
        public Section this[int Index] => new SectionClass(_dok, Liste[Index - 1]);
        public Section First => this[1];
        public IEnumerator GetEnumerator() => Liste.Select(s => (Section)new SectionClass(_dok, s)).ToList().GetEnumerator();
    }

    public class SectionClass : Section
    {
        private readonly DocumentClass _dok;
        private readonly W.SectionProperties _abschnitt;

        internal SectionClass(DocumentClass dok, W.SectionProperties abschnitt)
        {
            _dok = dok;
            _abschnitt = abschnitt;
        }

        public HeadersFooters Headers => new HeadersFootersClass(_dok, _abschnitt, false);
        public HeadersFooters Footers => new HeadersFootersClass(_dok, _abschnitt, true);
        /// <summary>
        /// This is always the whole document body, whichever section this is, whereas in Word a
        /// section's Range covers only that section.
        /// </summary>
        public Range Range => new RangeClass(_dok, _dok.Koerper);
    }

    public class HeadersFootersClass : HeadersFooters
    {
        private readonly DocumentClass _dok;
        private readonly W.SectionProperties _abschnitt;
        private readonly bool _fuss;

        internal HeadersFootersClass(DocumentClass dok, W.SectionProperties abschnitt, bool fuss)
        {
            _dok = dok;
            _abschnitt = abschnitt;
            _fuss = fuss;
        }

        public int Count => 3;
        public HeaderFooter this[WdHeaderFooterIndex Index] => new HeaderFooterClass(_dok, _abschnitt, _fuss, Index);
    }

    /// <summary>Kopf- oder Fußzeile eines Abschnitts; Range legt den Teil an, wenn es ihn noch nicht gibt.</summary>
    public class HeaderFooterClass : HeaderFooter
    {
        private readonly DocumentClass _dok;
        private readonly W.SectionProperties _abschnitt;
        private readonly bool _fuss;
        private readonly W.HeaderFooterValues _art;

        internal HeaderFooterClass(DocumentClass dok, W.SectionProperties abschnitt, bool fuss, WdHeaderFooterIndex index)
        {
            _dok = dok;
            _abschnitt = abschnitt;
            _fuss = fuss;
            _art = index == WdHeaderFooterIndex.wdHeaderFooterFirstPage ? W.HeaderFooterValues.First
                : index == WdHeaderFooterIndex.wdHeaderFooterEvenPages ? W.HeaderFooterValues.Even : W.HeaderFooterValues.Default;
        }

        private string Id => _fuss
            ? _abschnitt.Elements<W.FooterReference>().FirstOrDefault(r => (r.Type?.Value ?? W.HeaderFooterValues.Default) == _art)?.Id?.Value
            : _abschnitt.Elements<W.HeaderReference>().FirstOrDefault(r => (r.Type?.Value ?? W.HeaderFooterValues.Default) == _art)?.Id?.Value;

        public bool Exists
        {
            get => Id != null;
            // Assignments are ignored here, whereas in Word Exists is writable and setting it
            // changes the document.
            set { }
        }

        public Range Range
        {
            get
            {
                MainDocumentPart haupt = _dok.Paket.MainDocumentPart;
                string id = Id;
                if (_fuss)
                {
                    FooterPart teil;
                    if (id == null)
                    {
                        teil = haupt.AddNewPart<FooterPart>();
                        teil.Footer = new W.Footer(new W.Paragraph());
                        _abschnitt.PrependChild(new W.FooterReference { Type = _art, Id = haupt.GetIdOfPart(teil) });
                    }
                    else teil = (FooterPart)haupt.GetPartById(id);
                    return new RangeClass(_dok, teil.Footer);
                }
                else
                {
                    HeaderPart teil;
                    if (id == null)
                    {
                        teil = haupt.AddNewPart<HeaderPart>();
                        teil.Header = new W.Header(new W.Paragraph());
                        _abschnitt.PrependChild(new W.HeaderReference { Type = _art, Id = haupt.GetIdOfPart(teil) });
                    }
                    else teil = (HeaderPart)haupt.GetPartById(id);
                    return new RangeClass(_dok, teil.Header);
                }
            }
        }
    }

    public class BookmarksClass : Bookmarks
    {
        private readonly DocumentClass _dok;

        internal BookmarksClass(DocumentClass dok) { _dok = dok; }

        /// <summary>
        /// Only the bookmark named _GoBack is left out. Word's collection hides every hidden
        /// bookmark, meaning every name starting with an underscore, unless ShowHidden is set.
        /// </summary>
        private List<W.BookmarkStart> Liste => _dok.Paket.MainDocumentPart.Document.Descendants<W.BookmarkStart>().Where(b => b.Name?.Value != "_GoBack").ToList();

        public int Count => Liste.Count;

        [System.Runtime.CompilerServices.IndexerName("_Default")]
        public Bookmark this[object Index]
        {
            get
            {
                W.BookmarkStart start = Index is string name ? Liste.FirstOrDefault(b => b.Name?.Value == name) : Liste.ElementAtOrDefault(Convert.ToInt32(Index) - 1);
                // An unknown name or index throws ArgumentException here, where Word raises a
                // COMException.
                if (start == null) throw new ArgumentException("Die Textmarke '" + Index + "' gibt es nicht.");
                return new BookmarkClass(_dok, start);
            }
        }

        public Bookmark Item(ref object Index) => this[Index];

        public bool Exists(string Name) => Liste.Any(b => b.Name?.Value == Name);

        public IEnumerator GetEnumerator() => Liste.Select(b => (Bookmark)new BookmarkClass(_dok, b)).ToList().GetEnumerator();
    }

    public class BookmarkClass : Bookmark
    {
        private readonly DocumentClass _dok;
        private readonly W.BookmarkStart _start;

        internal BookmarkClass(DocumentClass dok, W.BookmarkStart start)
        {
            _dok = dok;
            _start = start;
        }

        public string Name => _start.Name?.Value;

        /// <summary>Der Bereich ist der Absatz der Textmarke; Text ersetzt nur den Inhalt zwischen Anfang und Ende der Marke.</summary>
        public Range Range => new BookmarkRange(_dok, _start);

        public void Delete()
        {
            string id = _start.Id?.Value;
            foreach (W.BookmarkEnd ende in _dok.Paket.MainDocumentPart.Document.Descendants<W.BookmarkEnd>().Where(e => e.Id?.Value == id).ToList()) ende.Remove();
            _start.Remove();
        }
    }

    /// <summary>Bereich einer Textmarke: Text liest und ersetzt die Läufe zwischen BookmarkStart und BookmarkEnd.</summary>
    public class BookmarkRange : RangeClass, Range
    {
        private readonly W.BookmarkStart _start;

        /// <summary>
        /// The range's element is the whole paragraph holding the bookmark start, so Font,
        /// ParagraphFormat and the other members act on that paragraph, not only on the marked text
        /// as in Word.
        /// </summary>
        internal BookmarkRange(DocumentClass dok, W.BookmarkStart start) : base(dok, (OpenXmlCompositeElement)start.Parent) { _start = start; }

        private List<OpenXmlElement> Inhalt()
        {
            var teile = new List<OpenXmlElement>();
            string id = _start.Id?.Value;
            for (OpenXmlElement e = _start.NextSibling(); e != null; e = e.NextSibling())
            {
                if (e is W.BookmarkEnd ende && ende.Id?.Value == id) break;
                teile.Add(e);
            }
            return teile;
        }

        public new string Text
        {
            // Only w:t text counts, so tabs and breaks are dropped, and no paragraph mark is
            // added.
            get => string.Concat(Inhalt().SelectMany(e => e.Descendants<W.Text>()).Select(t => t.Text));
            // The bookmark start and end stay around the new text, whereas in Word assigning Text
            // to a bookmark's range deletes the bookmark. Line breaks become w:br inside one run
            // instead of new paragraphs. Only siblings up to the end marker within the start's
            // paragraph are replaced.
            set
            {
                W.RunProperties format = Inhalt().OfType<W.Run>().FirstOrDefault()?.RunProperties;
                foreach (OpenXmlElement e in Inhalt().Where(e => e is W.Run || e is W.Hyperlink || e is W.SimpleField).ToList()) e.Remove();
                var lauf = new W.Run();
                if (format != null) lauf.RunProperties = (W.RunProperties)format.CloneNode(true);
                string[] zeilen = (value ?? "").Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
                for (int i = 0; i < zeilen.Length; i++)
                {
                    if (i > 0) lauf.AppendChild(new W.Break());
                    lauf.AppendChild(new W.Text(zeilen[i]) { Space = SpaceProcessingModeValues.Preserve });
                }
                _start.InsertAfterSelf(lauf);
                Dok.Saved = false;
            }
        }
    }

    /// <summary>Bilder im Text: eine Zeichnung (wp:inline) in einem Lauf, das Bild als Bildteil des Dokuments.</summary>
    public class InlineShapesClass : InlineShapes
    {
        private readonly RangeClass _bereich;

        internal InlineShapesClass(RangeClass bereich) { _bereich = bereich; }

        private List<W.Drawing> Liste => _bereich.Element.Descendants<W.Drawing>().ToList();

        public int Count => Liste.Count;

        public IEnumerator GetEnumerator() => Liste.Select(z => (InlineShape)new InlineShapeClass(z)).GetEnumerator();

        /// <summary>Fügt das Bild am Ende des Bereichs ein (in seiner Größe in Punkt) und speichert es im Dokument.</summary>
        public InlineShape AddPicture(string FileName, ref object LinkToFile, ref object SaveWithDocument, ref object Range)
        {
            // LinkToFile, SaveWithDocument and Range are ignored. The picture is always embedded
            // in a new run at the end of this range's last paragraph, where Word puts it at Range
            // and replaces a non-collapsed one. Any file not ending in .png, .gif or .bmp is
            // stored as JPEG.
            MainDocumentPart teil = _bereich.Dok.Paket.MainDocumentPart;
            string endung = System.IO.Path.GetExtension(FileName).ToLowerInvariant();
            ImagePart bild = teil.AddImagePart(endung == ".png" ? ImagePartType.Png : endung == ".gif" ? ImagePartType.Gif
                : endung == ".bmp" ? ImagePartType.Bmp : ImagePartType.Jpeg);
            using (var strom = System.IO.File.OpenRead(FileName)) bild.FeedData(strom);
            double breite, hoehe;
            using (var b = System.Drawing.Image.FromFile(FileName))
            {
                breite = b.Width * 72.0 / (b.HorizontalResolution > 0 ? b.HorizontalResolution : 96);
                hoehe = b.Height * 72.0 / (b.VerticalResolution > 0 ? b.VerticalResolution : 96);
            }
            uint nr = (uint)(teil.Document.Descendants<DocumentFormat.OpenXml.Drawing.Wordprocessing.DocProperties>().Count() + 1);
            long cx = (long)(breite * InlineShapeClass.EmuJePunkt), cy = (long)(hoehe * InlineShapeClass.EmuJePunkt);
            var zeichnung = new W.Drawing(
                new DW.Inline(
                    new DW.Extent { Cx = cx, Cy = cy },
                    new DW.EffectExtent { LeftEdge = 0L, TopEdge = 0L, RightEdge = 0L, BottomEdge = 0L },
                    new DW.DocProperties { Id = nr, Name = "Bild " + nr },
                    new DW.NonVisualGraphicFrameDrawingProperties(new A.GraphicFrameLocks { NoChangeAspect = true }),
                    new A.Graphic(new A.GraphicData(
                        new PIC.Picture(
                            new PIC.NonVisualPictureProperties(new PIC.NonVisualDrawingProperties { Id = 0U, Name = System.IO.Path.GetFileName(FileName) },
                                new PIC.NonVisualPictureDrawingProperties()),
                            new PIC.BlipFill(new A.Blip { Embed = teil.GetIdOfPart(bild) }, new A.Stretch(new A.FillRectangle())),
                            new PIC.ShapeProperties(new A.Transform2D(new A.Offset { X = 0L, Y = 0L }, new A.Extents { Cx = cx, Cy = cy }),
                                new A.PresetGeometry(new A.AdjustValueList()) { Preset = A.ShapeTypeValues.Rectangle })))
                    { Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture" }))
                { DistanceFromTop = 0U, DistanceFromBottom = 0U, DistanceFromLeft = 0U, DistanceFromRight = 0U });
            W.Paragraph absatz = _bereich.Absaetze.LastOrDefault() ?? _bereich.Element.AppendChild(new W.Paragraph());
            absatz.AppendChild(new W.Run(zeichnung));
            _bereich.Dok.Saved = false;
            return new InlineShapeClass(zeichnung);
        }
    }

    public class InlineShapeClass : InlineShape
    {
        internal const double EmuJePunkt = 12700;
        private readonly W.Drawing _zeichnung;

        internal InlineShapeClass(W.Drawing zeichnung) { _zeichnung = zeichnung; }

        private DW.Extent Ausdehnung => _zeichnung.Descendants<DW.Extent>().First();

        /// <summary>Größe in Punkt; die Größe der Zeichnung und die des Bildes darin ändern sich gemeinsam.</summary>
        public float Width
        {
            get => (float)(Ausdehnung.Cx.Value / EmuJePunkt);
            set
            {
                Ausdehnung.Cx = (long)(value * EmuJePunkt);
                foreach (A.Extents e in _zeichnung.Descendants<A.Extents>()) e.Cx = Ausdehnung.Cx;
            }
        }

        public float Height
        {
            get => (float)(Ausdehnung.Cy.Value / EmuJePunkt);
            set
            {
                Ausdehnung.Cy = (long)(value * EmuJePunkt);
                foreach (A.Extents e in _zeichnung.Descendants<A.Extents>()) e.Cy = Ausdehnung.Cy;
            }
        }
    }
}
