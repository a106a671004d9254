// Ersatz für Microsoft Office Excel (Microsoft.Office.Interop.Excel): Arbeitsblatt und Seiteneinrichtung über ClosedXML.
using System;
using System.Collections.Generic;
using System.Linq;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>Wie im Original die Schnittstelle hinter Worksheet; hier die Klasse mit allen Mitgliedern.</summary>
    public partial class _Worksheet
    {
        internal const int MaxZeile = 1048576;
        internal const int MaxSpalte = 16384;

        private readonly Workbook _mappe;
        internal IXLWorksheet Xl;

        internal _Worksheet(Workbook mappe, IXLWorksheet ws)
        {
            _mappe = mappe;
            Xl = ws;
            PageSetup = new PageSetup();
        }

        private Worksheet Ich => (Worksheet)this;

        public Workbook Parent => _mappe;
        public Application Application => _mappe.Application;
        public PageSetup PageSetup { get; }

        public string Name
        {
            get => Xl.Name;
            set
            {
                string alt = Xl.Name;
                Xl.Name = value;
                _mappe.BlattUmbenannt(alt, value);
                _mappe.Saved = false;
            }
        }

        public int Index => Xl.Position;

        public XlSheetVisibility Visible
        {
            get => Xl.Visibility == XLWorksheetVisibility.Visible ? XlSheetVisibility.xlSheetVisible
                : Xl.Visibility == XLWorksheetVisibility.Hidden ? XlSheetVisibility.xlSheetHidden : XlSheetVisibility.xlSheetVeryHidden;
            set => Xl.Visibility = value == XlSheetVisibility.xlSheetVisible ? XLWorksheetVisibility.Visible
                : value == XlSheetVisibility.xlSheetHidden ? XLWorksheetVisibility.Hidden : XLWorksheetVisibility.VeryHidden;
        }

        /// <summary>Alle Zellen des Blattes; [Zeile, Spalte] gibt eine Zelle.</summary>
        public Range Cells => new Range(Ich, 1, 1, MaxZeile, MaxSpalte);
        public Range Rows => new Range(Ich, 1, 1, MaxZeile, MaxSpalte, Interop.Excel.Range.Art.Zeilen);
        public Range Columns => new Range(Ich, 1, 1, MaxZeile, MaxSpalte, Interop.Excel.Range.Art.Spalten);

        /// <summary>Range["A1"], Range["A1", "C5"], Range[zelle1, zelle2].</summary>
        public RangeAccessor Range => new RangeAccessor((a, b) => get_Range(a, b));

        public Range get_Range(object Cell1, object Cell2 = null) => Cells.Bereich(Cell1, Cell2);

        /// <summary>
        /// UsedRange always starts at A1 and runs to the last used cell, unlike Excel, which starts
        /// it at the first used cell, so a sheet used only from B3 on gives A1 onward here.
        /// </summary>
        public Range UsedRange
        {
            get
            {
                IXLRange benutzt = Xl.RangeUsed();
                if (benutzt == null) return new Range(Ich, 1, 1, 1, 1);
                return new Range(Ich, 1, 1, benutzt.RangeAddress.LastAddress.RowNumber, benutzt.RangeAddress.LastAddress.ColumnNumber);
            }
        }

        /// <summary>
        /// Replace is ignored and the sheet is only activated, unlike Excel, where Replace set to
        /// false adds the sheet to the current selection.
        /// </summary>
        public void Select(object Replace = null) { Activate(); }

        public void Activate()
        {
            _mappe._aktivesBlatt = Xl;
            _mappe.Activate();
        }

        /// <summary>
        /// Deletes at once, unlike Excel, which asks for confirmation while DisplayAlerts is on.
        /// </summary>
        public void Delete()
        {
            Xl.Delete();
            _mappe.Saved = false;
        }

        /// <summary>
        /// Does nothing in this stub, unlike Excel, which recalculates the sheet's formulas.
        /// </summary>
        public void Calculate() { }

        /// <summary>Schreibt die Seiteneinrichtung in das ClosedXML-Blatt (vor dem Speichern).</summary>
        internal void SeiteUebernehmen()
        {
            PageSetup.Uebernehmen(Xl.PageSetup);
        }

        /// <summary>Die Texte der benutzten Zellen, Zeile für Zeile (für den PDF-Export).</summary>
        internal IEnumerable<string> TextZeilen()
        {
            IXLRange benutzt = Xl.RangeUsed();
            if (benutzt == null) yield break;
            int letzteZeile = benutzt.RangeAddress.LastAddress.RowNumber, letzteSpalte = benutzt.RangeAddress.LastAddress.ColumnNumber;
            for (int z = 1; z <= letzteZeile; z++)
            {
                var felder = new List<string>();
                for (int s = 1; s <= letzteSpalte; s++) felder.Add(Xl.Cell(z, s).GetFormattedString());
                yield return string.Join("\t", felder).TrimEnd('\t');
            }
        }
    }

    public class Worksheet : _Worksheet
    {
        internal Worksheet(Workbook mappe, IXLWorksheet ws) : base(mappe, ws) { }

        /// <summary>Ein Blatt ohne Mappe (nur als Anfangswert einer Variablen brauchbar, wie im Original).</summary>
        public Worksheet() : base(null, null) { }
    }

    /// <summary>Seiteneinrichtung: Eigenschaften, die beim Speichern in die Datei übernommen werden.</summary>
    public partial class PageSetup
    {
        /// <summary>
        /// These values are only stored and reach the sheet when Uebernehmen runs, unlike Excel,
        /// where setting a PageSetup property takes effect at once.
        /// </summary>
        public XlPaperSize PaperSize { get; set; } = XlPaperSize.xlPaperA4;
        public XlPageOrientation Orientation { get; set; } = XlPageOrientation.xlPortrait;
        public dynamic Zoom { get; set; } = 100;
        public dynamic FitToPagesWide { get; set; } = 1;
        public dynamic FitToPagesTall { get; set; } = 1;
        public string PrintArea { get; set; }
        public string PrintTitleRows { get; set; }
        /// <summary>
        /// PrintTitleColumns is stored but never written by Uebernehmen, unlike Excel, where it
        /// sets the columns repeated on every page.
        /// </summary>
        public string PrintTitleColumns { get; set; }
        public double LeftMargin { get; set; } = 51;
        public double RightMargin { get; set; } = 51;
        public double TopMargin { get; set; } = 56.7;
        public double BottomMargin { get; set; } = 56.7;
        public double HeaderMargin { get; set; } = 22.7;
        public double FooterMargin { get; set; } = 22.7;
        public bool CenterHorizontally { get; set; }
        public bool CenterVertically { get; set; }
        public bool PrintGridlines { get; set; }
        public string LeftHeader { get; set; } = "";
        public string CenterHeader { get; set; } = "";
        public string RightHeader { get; set; } = "";
        public string LeftFooter { get; set; } = "";
        public string CenterFooter { get; set; } = "";
        public string RightFooter { get; set; } = "";

        internal void Uebernehmen(IXLPageSetup ziel)
        {
            ziel.PaperSize = (XLPaperSize)(int)PaperSize;
            ziel.PageOrientation = Orientation == XlPageOrientation.xlLandscape ? XLPageOrientation.Landscape : XLPageOrientation.Portrait;
            if (Zoom is bool) ziel.FitToPages(FitToPagesWide is bool ? 0 : Convert.ToInt32(FitToPagesWide), FitToPagesTall is bool ? 0 : Convert.ToInt32(FitToPagesTall));
            else ziel.Scale = Convert.ToInt32(Zoom);
            if (!string.IsNullOrEmpty(PrintArea))
            {
                ziel.PrintAreas.Clear();
                foreach (string bereich in PrintArea.Split(',')) ziel.PrintAreas.Add(bereich.Replace("$", ""));
            }
            if (!string.IsNullOrEmpty(PrintTitleRows))
            {
                string[] teile = PrintTitleRows.Replace("$", "").Split(':');
                ziel.SetRowsToRepeatAtTop(int.Parse(teile[0]), int.Parse(teile[teile.Length - 1]));
            }
            ziel.Margins.Left = LeftMargin / 72;
            ziel.Margins.Right = RightMargin / 72;
            ziel.Margins.Top = TopMargin / 72;
            ziel.Margins.Bottom = BottomMargin / 72;
            ziel.Margins.Header = HeaderMargin / 72;
            ziel.Margins.Footer = FooterMargin / 72;
            ziel.CenterHorizontally = CenterHorizontally;
            ziel.CenterVertically = CenterVertically;
            ziel.ShowGridlines = PrintGridlines;
            KopfFuss(ziel.Header, LeftHeader, CenterHeader, RightHeader, XLHFOccurrence.AllPages);
            KopfFuss(ziel.Footer, LeftFooter, CenterFooter, RightFooter, XLHFOccurrence.AllPages);
            ziel.DifferentFirstPageOnHF = DifferentFirstPageHeaderFooter;
            ziel.ScaleHFWithDocument = ScaleWithDocHeaderFooter;
            ziel.AlignHFWithMargins = AlignMarginsHeaderFooter;
            if (DifferentFirstPageHeaderFooter)
            {
                KopfFuss(ziel.Header, FirstPage.LeftHeader.Text, FirstPage.CenterHeader.Text, FirstPage.RightHeader.Text, XLHFOccurrence.FirstPage);
                KopfFuss(ziel.Footer, FirstPage.LeftFooter.Text, FirstPage.CenterFooter.Text, FirstPage.RightFooter.Text, XLHFOccurrence.FirstPage);
            }
        }

        /// <summary>
        /// An empty or null section text is skipped and leaves what the sheet already had, unlike
        /// Excel, where setting an empty string clears that part of the header or footer.
        /// </summary>
        private static void KopfFuss(IXLHeaderFooter hf, string links, string mitte, string rechts, XLHFOccurrence seiten)
        {
            if (!string.IsNullOrEmpty(links)) { hf.Left.Clear(seiten); hf.Left.AddText(links, seiten); }
            if (!string.IsNullOrEmpty(mitte)) { hf.Center.Clear(seiten); hf.Center.AddText(mitte, seiten); }
            if (!string.IsNullOrEmpty(rechts)) { hf.Right.Clear(seiten); hf.Right.AddText(rechts, seiten); }
        }
    }

    /// <summary>Hilfstyp für die Excel-Eigenschaften mit Index (Range[..], Offset[..], Resize[..], End[..]).</summary>
    public class RangeAccessor
    {
        private readonly Func<object, object, Range> _holen;

        internal RangeAccessor(Func<object, object, Range> holen) { _holen = holen; }

        public Range this[object Index1, object Index2 = null] => _holen(Index1, Index2);
    }
}
