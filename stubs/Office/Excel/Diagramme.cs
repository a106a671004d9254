// Ersatz für Microsoft Office Excel (Microsoft.Office.Interop.Excel): Blatt-Zusätze (Index, Bilder, Seitenumbrüche,
// Kopieren, Gliederung) und Diagramme. Diagramme gibt es nur so weit, wie der Code sie anlegt und wieder liest:
// als Objekte im Speicher (ClosedXML schreibt keine Diagramme).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public partial class _Worksheet
    {
        /// <summary>ws["A1"] bzw. ws["A1", "C3"]: der Bereich wie Range[..].</summary>
        public Range this[object Cell1, object Cell2 = null] => get_Range(Cell1, Cell2);

        private Shapes _formen;
        public Shapes Shapes => _formen ?? (_formen = new Shapes((Worksheet)this));

        public HPageBreaks HPageBreaks => new HPageBreaks((Worksheet)this);
        public VPageBreaks VPageBreaks => new VPageBreaks((Worksheet)this);

        public void ResetAllPageBreaks()
        {
            Xl.PageSetup.RowBreaks.Clear();
            Xl.PageSetup.ColumnBreaks.Clear();
        }

        public Outline Outline => new Outline((Worksheet)this);

        /// <summary>Kopiert das Blatt vor Before bzw. hinter After; die Kopie heißt "Name (2)" und wird aktiv.</summary>
        public void Copy(object Before = null, object After = null)
        {
            // Without Before or After the copy goes to the end of the same workbook. Excel puts it
            // into a new workbook instead.
            int position = Before is Worksheet vor ? vor.Index : After is Worksheet nach ? nach.Index + 1 : Parent.Xl.Worksheets.Count + 1;
            int n = 2;
            string basis = Name.Length > 27 ? Name.Substring(0, 27) : Name;
            while (Parent.Xl.Worksheets.Contains(basis + " (" + n + ")")) n++;
            IXLWorksheet kopie = Xl.CopyTo(basis + " (" + n + ")", position);
            Worksheet neu = Parent.Blatt(kopie);
            PageSetup.KopierenNach(neu.PageSetup);
            foreach (ChartObject diagramm in _diagramme) neu._diagramme.Add(diagramm.Kopie(neu));
            neu.Activate();
            Parent.Saved = false;
        }

        public void Move(object Before = null, object After = null)
        {
            // Without Before or After the sheet moves to the last position. Excel moves it into a
            // new workbook instead.
            int position = Before is Worksheet vor ? vor.Index : After is Worksheet nach ? nach.Index + 1 : Parent.Xl.Worksheets.Count;
            Xl.Position = Math.Min(position, Parent.Xl.Worksheets.Count);
        }

        internal readonly List<ChartObject> _diagramme = new List<ChartObject>();

        /// <summary>Ohne Index die Sammlung der eingebetteten Diagramme, sonst das Diagramm (Index ab 1 oder Name).</summary>
        public dynamic ChartObjects(object Index = null)
        {
            var sammlung = new ChartObjects((Worksheet)this);
            if (Index == null || Index is System.Reflection.Missing) return sammlung;
            return sammlung.Item(Index);
        }
    }

    public class HPageBreaks : IEnumerable
    {
        private readonly Worksheet _blatt;

        internal HPageBreaks(Worksheet blatt) { _blatt = blatt; }

        public int Count => _blatt.Xl.PageSetup.RowBreaks.Count;

        /// <summary>Manueller Umbruch über der Zeile des Bereichs Before.</summary>
        public dynamic Add(object Before)
        {
            int zeile = ((Range)Before).Row;
            if (!_blatt.Xl.PageSetup.RowBreaks.Contains(zeile - 1)) _blatt.Xl.PageSetup.AddHorizontalPageBreak(zeile - 1);
            // Returns true, where Excel returns the new HPageBreak object.
            return true;
        }

        /// <summary>n-ter Umbruch (1-basiert, in Zeilenreihenfolge).</summary>
        public HPageBreak this[int Index] => new HPageBreak(_blatt, _blatt.Xl.PageSetup.RowBreaks.OrderBy(z => z).ElementAt(Index - 1));

        /// <summary>
        /// Enumerates the integer row numbers that ClosedXML stores, which are the rows just above
        /// each break, not HPageBreak objects as in Excel.
        /// </summary>
        public IEnumerator GetEnumerator() => _blatt.Xl.PageSetup.RowBreaks.ToList().GetEnumerator();
    }

    public class HPageBreak
    {
        private readonly Worksheet _blatt;
        private readonly int _zeile;

        internal HPageBreak(Worksheet blatt, int zeile) { _blatt = blatt; _zeile = zeile; }

        /// <summary>Erste Zeile unter dem Umbruch.</summary>
        public Range Location => new Range(_blatt, _zeile + 1, 1, _zeile + 1, 1);
    }

    public class VPageBreaks : IEnumerable
    {
        private readonly Worksheet _blatt;

        internal VPageBreaks(Worksheet blatt) { _blatt = blatt; }

        public int Count => _blatt.Xl.PageSetup.ColumnBreaks.Count;

        public dynamic Add(object Before)
        {
            int spalte = ((Range)Before).Column;
            if (!_blatt.Xl.PageSetup.ColumnBreaks.Contains(spalte - 1)) _blatt.Xl.PageSetup.AddVerticalPageBreak(spalte - 1);
            // Returns true, where Excel returns the new VPageBreak object.
            return true;
        }

        /// <summary>
        /// Enumerates the integer column numbers just left of each break, not VPageBreak objects as
        /// in Excel.
        /// </summary>
        public IEnumerator GetEnumerator() => _blatt.Xl.PageSetup.ColumnBreaks.ToList().GetEnumerator();
    }

    public class Outline
    {
        private readonly Worksheet _blatt;

        internal Outline(Worksheet blatt) { _blatt = blatt; }

        public XlSummaryRow SummaryRow
        {
            get => _blatt.Xl.Outline.SummaryVLocation == XLOutlineSummaryVLocation.Top ? XlSummaryRow.xlSummaryAbove : XlSummaryRow.xlSummaryBelow;
            set => _blatt.Xl.Outline.SummaryVLocation = value == XlSummaryRow.xlSummaryAbove ? XLOutlineSummaryVLocation.Top : XLOutlineSummaryVLocation.Bottom;
        }

        public XlSummaryColumn SummaryColumn
        {
            get => _blatt.Xl.Outline.SummaryHLocation == XLOutlineSummaryHLocation.Left ? XlSummaryColumn.xlSummaryOnLeft : XlSummaryColumn.xlSummaryOnRight;
            set => _blatt.Xl.Outline.SummaryHLocation = value == XlSummaryColumn.xlSummaryOnLeft ? XLOutlineSummaryHLocation.Left : XLOutlineSummaryHLocation.Right;
        }

        /// <summary>Zeigt Zeilen/Spalten bis zur Gliederungsebene; tiefere werden zugeklappt.</summary>
        public dynamic ShowLevels(object RowLevels = null, object ColumnLevels = null)
        {
            if (RowLevels != null && !(RowLevels is System.Reflection.Missing))
            {
                int ebene = Convert.ToInt32(RowLevels);
                _blatt.Xl.ExpandRows();
                if (ebene > 0 && ebene < 8) _blatt.Xl.CollapseRows(ebene);
            }
            if (ColumnLevels != null && !(ColumnLevels is System.Reflection.Missing))
            {
                int ebene = Convert.ToInt32(ColumnLevels);
                _blatt.Xl.ExpandColumns();
                if (ebene > 0 && ebene < 8) _blatt.Xl.CollapseColumns(ebene);
            }
            return true;
        }
    }

    /// <summary>Bilder eines Blattes (ClosedXML Pictures); AddPicture nimmt Punkte wie Excel.</summary>
    public class Shapes : IEnumerable
    {
        private readonly Worksheet _blatt;

        internal Shapes(Worksheet blatt) { _blatt = blatt; }

        /// <summary>
        /// Counts only pictures. In Excel, Shapes also holds charts, comment shapes, controls and
        /// other drawing objects, so counts and indexes can differ.
        /// </summary>
        public int Count => _blatt.Xl.Pictures.Count;

        private static int Pixel(float punkte) => (int)Math.Round(punkte * 96.0 / 72.0);

        /// <summary>
        /// LinkToFile and SaveWithDocument are ignored, and the picture is always embedded through
        /// ClosedXML.
        /// </summary>
        public Shape AddPicture(string Filename, Core.MsoTriState LinkToFile, Core.MsoTriState SaveWithDocument, float Left, float Top, float Width = -1, float Height = -1)
        {
            ClosedXML.Excel.Drawings.IXLPicture bild = _blatt.Xl.AddPicture(Filename);
            bild.MoveTo(Pixel(Left), Pixel(Top));
            if (Width > 0 && Height > 0) bild.WithSize(Pixel(Width), Pixel(Height));
            _blatt.Parent.Saved = false;
            return new Shape(bild);
        }

        public Shape Item(object Index)
        {
            ClosedXML.Excel.Drawings.IXLPicture bild = Index is string name
                ? _blatt.Xl.Pictures.FirstOrDefault(b => b.Name == name) ?? throw new ArgumentException("Die Form '" + name + "' gibt es auf dem Blatt '" + _blatt.Name + "' nicht.")
                : _blatt.Xl.Pictures.ElementAt(Convert.ToInt32(Index) - 1);
            return new Shape(bild);
        }

        public IEnumerator GetEnumerator() => _blatt.Xl.Pictures.Select(b => new Shape(b)).ToList().GetEnumerator();
    }

    /// <summary>Eine Form: ein Bild des Blattes oder die Form eines Zellkommentars (nur dessen Text).</summary>
    public class Shape
    {
        private readonly ClosedXML.Excel.Drawings.IXLPicture _bild;
        private readonly IXLComment _kommentar;

        internal Shape(ClosedXML.Excel.Drawings.IXLPicture bild) { _bild = bild; }
        internal Shape(IXLComment kommentar) { _kommentar = kommentar; }

        /// <summary>Der Text eines Kommentars; Bilder haben keinen.</summary>
        public TextFrame TextFrame => _kommentar != null ? new TextFrame(_kommentar) : throw new InvalidOperationException("Die Form hat keinen Text.");

        public string Name { get => _bild.Name; set => _bild.Name = value; }
        public float Left => _bild.Left * 72f / 96f;
        public float Top => _bild.Top * 72f / 96f;
        public float Width { get => _bild.Width * 72f / 96f; set => _bild.Width = (int)Math.Round(value * 96 / 72); }
        public float Height { get => _bild.Height * 72f / 96f; set => _bild.Height = (int)Math.Round(value * 96 / 72); }

        /// <summary>Bilder haben kein eingebettetes Steuerelement.</summary>
        public OLEFormat OLEFormat => new OLEFormat();

        /// <summary>Bilder haben keinen Text: der Zugriff wirft wie bei Excel-Formen ohne Text.</summary>
        public TextFrame2 TextFrame2 => throw new InvalidOperationException("Die Form '" + Name + "' hat keinen Text.");

        /// <summary>
        /// Selects nothing and returns true, whereas Excel selects the shape.
        /// </summary>
        public dynamic Select(object Replace = null) => true;

        public void Delete() { _bild.Delete(); }
    }

    /// <summary>Formular-Kontrollkästchen; Vorlagen-Steuerelemente liest ClosedXML nicht, daher liefert OLEFormat.Object null.</summary>
    public class CheckBox
    {
        public dynamic Value { get; set; }
        public string Caption { get; set; }
    }

    public class TextFrame
    {
        private readonly IXLComment _kommentar;

        internal TextFrame(IXLComment kommentar) { _kommentar = kommentar; }

        public Characters Characters(object Start = null, object Length = null)
        {
            int start = Start == null || Start is System.Reflection.Missing ? 1 : Convert.ToInt32(Start);
            int laenge = Length == null || Length is System.Reflection.Missing ? -1 : Convert.ToInt32(Length);
            return new Characters(_kommentar, start, laenge);
        }
    }

    public class OLEFormat
    {
        public dynamic Object => null;
    }

    public class TextFrame2
    {
        public TextRange2 TextRange => new TextRange2();
    }

    public class TextRange2
    {
        public TextRange2Accessor Characters => new TextRange2Accessor();
        public string Text { get; set; }
    }

    public class TextRange2Accessor
    {
        /// <summary>
        /// Every access gives a new, empty TextRange2, so text set through it is lost. In Excel it
        /// changes the shape's text.
        /// </summary>
        public TextRange2 this[int Start = -1, int Length = -1] => new TextRange2();
    }

    public class ChartObjects : IEnumerable
    {
        private readonly Worksheet _blatt;

        internal ChartObjects(Worksheet blatt) { _blatt = blatt; }

        public int Count => _blatt._diagramme.Count;

        public ChartObject Add(double Left, double Top, double Width, double Height)
        {
            var neu = new ChartObject(_blatt, "Diagramm " + (_blatt._diagramme.Count + 1)) { Left = Left, Top = Top, Width = Width, Height = Height };
            _blatt._diagramme.Add(neu);
            return neu;
        }

        public ChartObject Item(object Index)
        {
            if (Index is string name) return _blatt._diagramme.First(d => d.Name == name);
            int i = Convert.ToInt32(Index);
            if (i < 1 || i > _blatt._diagramme.Count) throw new ArgumentException("Das Blatt '" + _blatt.Name + "' hat kein Diagramm " + i + ".");
            return _blatt._diagramme[i - 1];
        }

        public IEnumerator GetEnumerator() => _blatt._diagramme.ToList().GetEnumerator();
    }

    public class ChartObject
    {
        internal ChartObject(Worksheet blatt, string name)
        {
            Name = name;
            Chart = new Chart(blatt) { Parent = this };
        }

        public string Name { get; set; }
        public Chart Chart { get; internal set; }
        public double Left { get; set; }
        public double Top { get; set; }
        public double Width { get; set; } = 360;
        public double Height { get; set; } = 216;

        public void Delete() { Chart.Blatt?._diagramme.Remove(this); }

        internal DiagrammXml Vorlage => Chart.Vorlage;

        internal ChartObject Kopie(Worksheet blatt)
        {
            var kopie = (ChartObject)MemberwiseClone();
            kopie.Chart = Chart.Kopie(kopie, blatt);
            return kopie;
        }
    }

    /// <summary>Diagramme der Mappe als eigene Blätter (Charts.Add); Location(xlLocationAsObject) bettet sie in ein Blatt ein.</summary>
    public class Charts : IEnumerable
    {
        private readonly Workbook _mappe;
        internal readonly List<Chart> Liste = new List<Chart>();

        internal Charts(Workbook mappe) { _mappe = mappe; }

        public int Count => Liste.Count;

        public Chart Add(object Before = null, object After = null, object Count = null, object Type = null)
        {
            // All arguments are ignored and the chart is only kept in this list. Excel inserts a
            // chart sheet at the given position.
            var neu = new Chart(null) { Mappe = _mappe };
            Liste.Add(neu);
            return neu;
        }

        public IEnumerator GetEnumerator() => Liste.ToList().GetEnumerator();
    }

    public partial class Chart
    {
        internal Worksheet Blatt;
        internal Workbook Mappe;
        private readonly Dictionary<string, Axis> _achsen = new Dictionary<string, Axis>();
        internal List<Series> Reihen = new List<Series>();

        internal Chart(Worksheet blatt)
        {
            Blatt = blatt;
            Mappe = blatt?.Parent;
            ChartTitle = new ChartTitle(this);
        }

        public dynamic Parent { get; internal set; }
        public XlChartType ChartType { get; set; } = XlChartType.xlColumnClustered;
        public bool HasTitle { get; set; }
        public bool HasLegend { get; set; } = true;
        public ChartTitle ChartTitle { get; private set; }
        public Range Quelle { get; private set; }
        public XlRowCol PlotBy { get; private set; } = XlRowCol.xlColumns;

        /// <summary>Legt die Datenreihen aus dem Bereich an (je Spalte bzw. Zeile eine; die erste Spalte/Zeile sind die Beschriftungen).</summary>
        public void SetSourceData(Range Source, object PlotBy = null)
        {
            Quelle = Source;
            this.PlotBy = PlotBy == null || PlotBy is System.Reflection.Missing ? XlRowCol.xlColumns : (XlRowCol)Convert.ToInt32(PlotBy);
            Reihen = new List<Series>();
            Worksheet b = Source.Blatt;
            bool spalten = this.PlotBy == XlRowCol.xlColumns;
            // Wie Excel: steht in der ersten Zeile (bzw. Spalte) über den Werten Text, sind das die Reihennamen;
            // die erste Spalte (bzw. Zeile) sind die Beschriftungen, wenn es mehr als eine gibt.
            int z1 = Source.Z1, s1 = Source.S1, z2 = Source.Z2, s2 = Source.S2;
            bool beschriftung = spalten ? s2 > s1 : z2 > z1;
            int erste = spalten ? (beschriftung ? s1 + 1 : s1) : (beschriftung ? z1 + 1 : z1);
            bool kopf = spalten
                ? z2 > z1 && Enumerable.Range(erste, s2 - erste + 1).Any(s => b.Xl.Cell(z1, s).DataType == XLDataType.Text && !b.Xl.Cell(z1, s).IsEmpty())
                : s2 > s1 && Enumerable.Range(erste, z2 - erste + 1).Any(z => b.Xl.Cell(z, s1).DataType == XLDataType.Text && !b.Xl.Cell(z, s1).IsEmpty());
            if (spalten)
                for (int s = erste; s <= s2; s++)
                    Reihen.Add(new Series
                    {
                        NameBezug = kopf ? Range.Bezug(b, z1, s, z1, s) : null,
                        Values = "=" + Range.Bezug(b, kopf ? z1 + 1 : z1, s, z2, s),
                        XValues = beschriftung ? "=" + Range.Bezug(b, kopf ? z1 + 1 : z1, s1, z2, s1) : null
                    });
            else
                for (int z = erste; z <= z2; z++)
                    Reihen.Add(new Series
                    {
                        NameBezug = kopf ? Range.Bezug(b, z, s1, z, s1) : null,
                        Values = "=" + Range.Bezug(b, z, kopf ? s1 + 1 : s1, z, s2),
                        XValues = beschriftung ? "=" + Range.Bezug(b, z1, kopf ? s1 + 1 : s1, z1, s2) : null
                    });
        }

        /// <summary>xlLocationAsObject bettet das Diagramm in das Blatt Name ein.</summary>
        public Chart Location(XlChartLocation Where, object Name = null)
        {
            // Only xlLocationAsObject, with a known workbook, moves the chart. Any other location,
            // such as xlLocationAsNewSheet, returns the chart unchanged, whereas Excel moves it to
            // a new chart sheet.
            if (Where == XlChartLocation.xlLocationAsObject && Mappe != null)
            {
                Worksheet ziel = Mappe.Sheets.get_Item(Name);
                var objekt = new ChartObject(ziel, "Diagramm " + (ziel._diagramme.Count + 1));
                objekt.Chart = this;
                Parent = objekt;
                Blatt = ziel;
                ziel._diagramme.Add(objekt);
                Mappe.Charts.Liste.Remove(this);
            }
            return this;
        }

        public dynamic Axes(object Type = null, XlAxisGroup AxisGroup = XlAxisGroup.xlPrimary)
        {
            string schluessel = Convert.ToString(Type, CultureInfo.InvariantCulture) + "/" + AxisGroup;
            if (!_achsen.TryGetValue(schluessel, out Axis achse)) _achsen[schluessel] = achse = new Axis(AchsenXml(Type, AxisGroup));
            return achse;
        }

        /// <summary>Die Datenreihe Index (ab 1); fehlende Reihen werden angelegt.</summary>
        public dynamic FullSeriesCollection(object Index = null)
        {
            if (Index == null || Index is System.Reflection.Missing) return Reihen;
            // An index past the end adds empty series until that index exists. Excel raises an
            // error for a series that does not exist.
            int i = Convert.ToInt32(Index);
            while (Reihen.Count < i) Reihen.Add(new Series());
            return Reihen[i - 1];
        }

        public dynamic SeriesCollection(object Index = null) => FullSeriesCollection(Index);

        public dynamic Select(object Replace = null) => true;

        internal Chart Kopie(ChartObject neuesObjekt, Worksheet blatt)
        {
            var kopie = new Chart(blatt) { Parent = neuesObjekt, ChartType = ChartType, HasLegend = HasLegend, Quelle = Quelle, PlotBy = PlotBy };
            if (Vorlage != null) kopie.AusVorlage(Vorlage.Kopie());
            else
            {
                kopie.HasTitle = HasTitle;
                kopie.ChartTitle.Text = ChartTitle.Text;
                kopie.Reihen = Reihen.Select(r => new Series { Name = r.Name, NameBezug = r.NameBezug, Values = r.Values, XValues = r.XValues }).ToList();
            }
            return kopie;
        }
    }

    public class ChartTitle
    {
        private readonly Chart _diagramm;

        internal ChartTitle(Chart diagramm) { _diagramm = diagramm; }

        public string Text { get; set; } = "";
        public dynamic Select(object Replace = null) => true;

        /// <summary>Entfernt den Titel (bei Vorlagen-Diagrammen auch aus dem XML).</summary>
        public dynamic Delete()
        {
            Text = "";
            _diagramm.HasTitle = false;
            XElement diagramm = _diagramm.Vorlage?.Diagramm.Root.Element(DiagrammXml.C + "chart");
            if (diagramm != null)
            {
                diagramm.Element(DiagrammXml.C + "title")?.Remove();
                XElement geloescht = diagramm.Element(DiagrammXml.C + "autoTitleDeleted");
                if (geloescht == null) diagramm.AddFirst(geloescht = new XElement(DiagrammXml.C + "autoTitleDeleted"));
                geloescht.SetAttributeValue("val", "1");
            }
            return true;
        }
    }

    /// <summary>Eine Datenreihe; bei Vorlagen-Diagrammen schreiben Name, Values und XValues in deren XML.</summary>
    public class Series
    {
        private readonly XElement _xml;
        private string _name;
        private object _werte, _xWerte;

        public Series() { }
        internal Series(XElement xml)
        {
            _xml = xml;
            _name = xml.Element(DiagrammXml.C + "tx")?.Descendants().FirstOrDefault(e => e.Name.LocalName == "v" || e.Name.LocalName == "f")?.Value;
            _werte = xml.Element(DiagrammXml.C + "val")?.Descendants(DiagrammXml.C + "f").FirstOrDefault()?.Value;
            _xWerte = xml.Element(DiagrammXml.C + "cat")?.Descendants(DiagrammXml.C + "f").FirstOrDefault()?.Value;
        }

        internal bool Geloescht;

        public dynamic Select(object Replace = null) => true;

        /// <summary>Bezug auf die Zelle mit dem Reihennamen (SetSourceData mit Kopfzeile).</summary>
        internal string NameBezug;

        public dynamic Delete()
        {
            Geloescht = true;
            _xml?.Remove();
            return true;
        }

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                NameBezug = null;
                if (_xml == null) return;
                _xml.Element(DiagrammXml.C + "tx")?.Remove();
                var tx = new XElement(DiagrammXml.C + "tx", new XElement(DiagrammXml.C + "v", value ?? ""));
                XElement vor = _xml.Element(DiagrammXml.C + "order") ?? _xml.Element(DiagrammXml.C + "idx");
                if (vor != null) vor.AddAfterSelf(tx); else _xml.AddFirst(tx);
            }
        }

        public dynamic Values
        {
            get => _werte;
            set { _werte = value; Bezug("val", "numRef", value); }
        }

        public dynamic XValues
        {
            get => _xWerte;
            set { _xWerte = value; Bezug("cat", "strRef", value); }
        }

        /// <summary>Ein Bezug wie "=Tabelle1!$A$1:$A$9" wird zur Formel der Reihe; der zwischengespeicherte Wert entfällt.</summary>
        private void Bezug(string element, string refArt, object wert)
        {
            if (_xml == null || !(wert is string text)) return;
            string formel = text.StartsWith("=") ? text.Substring(1) : text;
            XElement teil = _xml.Element(DiagrammXml.C + element);
            if (teil == null) return;
            XElement bezug = teil.Elements().FirstOrDefault(e => e.Name.LocalName.EndsWith("Ref"));
            if (bezug == null) teil.Add(bezug = new XElement(DiagrammXml.C + refArt));
            bezug.Elements().Where(e => e.Name.LocalName.EndsWith("Cache")).Remove();
            XElement f = bezug.Element(DiagrammXml.C + "f");
            if (f == null) bezug.AddFirst(f = new XElement(DiagrammXml.C + "f"));
            f.Value = formel;
        }
    }

    /// <summary>Achse; bei Vorlagen-Diagrammen schreiben die Grenzen in c:scaling.</summary>
    public class Axis
    {
        private readonly XElement _xml;

        internal Axis(XElement xml) { _xml = xml; }

        private double? Grenze(string name)
        {
            string wert = _xml?.Element(DiagrammXml.C + "scaling")?.Element(DiagrammXml.C + name)?.Attribute("val")?.Value;
            return double.TryParse(wert, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double d) ? d : (double?)null;
        }

        private void GrenzeSetzen(string name, double? wert)
        {
            XElement skala = _xml?.Element(DiagrammXml.C + "scaling");
            if (skala == null) return;
            skala.Element(DiagrammXml.C + name)?.Remove();
            if (wert == null) return;
            var neu = new XElement(DiagrammXml.C + name, new XAttribute("val", wert.Value.ToString(System.Globalization.CultureInfo.InvariantCulture)));
            // Reihenfolge im Schema: logBase, orientation, max, min.
            XElement orientierung = skala.Element(DiagrammXml.C + "orientation");
            if (name == "min") { XElement max = skala.Element(DiagrammXml.C + "max"); if (max != null) max.AddAfterSelf(neu); else if (orientierung != null) orientierung.AddAfterSelf(neu); else skala.Add(neu); }
            else if (orientierung != null) orientierung.AddAfterSelf(neu);
            else skala.Add(neu);
        }

        private double _max, _min;

        public double MaximumScale
        {
            // Without a value in the template XML, the getter returns the last value set here, or
            // 0. Excel reports the automatic maximum while MaximumScaleIsAuto is true.
            get => Grenze("max") ?? _max;
            set { _max = value; MaximumScaleIsAuto = false; GrenzeSetzen("max", value); }
        }

        public double MinimumScale
        {
            get => Grenze("min") ?? _min;
            set { _min = value; MinimumScaleIsAuto = false; GrenzeSetzen("min", value); }
        }

        /// <summary>
        /// Setting either flag back to true changes only the flag: the limits already written to
        /// the XML and the stored values remain. In Excel this returns the axis to automatic
        /// scaling.
        /// </summary>
        public bool MaximumScaleIsAuto { get; set; } = true;
        public bool MinimumScaleIsAuto { get; set; } = true;
        /// <summary>
        /// MajorUnit, MinorUnit and HasTitle are only stored and leave the chart XML unchanged,
        /// unlike Excel, where they change the axis.
        /// </summary>
        public double MajorUnit { get; set; }
        public double MinorUnit { get; set; }
        public bool HasTitle { get; set; }
    }

    public partial class PageSetup
    {
        public Graphic LeftHeaderPicture { get; } = new Graphic();
        public Graphic CenterHeaderPicture { get; } = new Graphic();
        public Graphic RightHeaderPicture { get; } = new Graphic();
        public Graphic LeftFooterPicture { get; } = new Graphic();
        public Graphic CenterFooterPicture { get; } = new Graphic();
        public Graphic RightFooterPicture { get; } = new Graphic();
        public bool DifferentFirstPageHeaderFooter { get; set; }
        public bool ScaleWithDocHeaderFooter { get; set; } = true;
        public bool AlignMarginsHeaderFooter { get; set; } = true;
        public Page FirstPage { get; } = new Page();

        internal void KopierenNach(PageSetup ziel)
        {
            // Only writable properties are copied, so the get-only header and footer pictures and
            // FirstPage do not reach the copy. Excel's sheet copy keeps the whole page setup.
            foreach (System.Reflection.PropertyInfo p in typeof(PageSetup).GetProperties().Where(p => p.CanWrite))
                p.SetValue(ziel, p.GetValue(this));
        }
    }

    /// <summary>Bild in Kopf-/Fußzeile: Eigenschaften (das Bild erscheint im Kopf-/Fußtext als &G).</summary>
    public class Graphic
    {
        public string Filename { get; set; } = "";
        public Core.MsoTriState LockAspectRatio { get; set; } = Core.MsoTriState.msoTrue;
        public float Width { get; set; }
        public float Height { get; set; }
    }

    public class Page
    {
        public HeaderFooter LeftHeader { get; } = new HeaderFooter();
        public HeaderFooter CenterHeader { get; } = new HeaderFooter();
        public HeaderFooter RightHeader { get; } = new HeaderFooter();
        public HeaderFooter LeftFooter { get; } = new HeaderFooter();
        public HeaderFooter CenterFooter { get; } = new HeaderFooter();
        public HeaderFooter RightFooter { get; } = new HeaderFooter();
    }

    public class HeaderFooter
    {
        public string Text { get; set; } = "";
        public Graphic Picture { get; } = new Graphic();
    }
}
