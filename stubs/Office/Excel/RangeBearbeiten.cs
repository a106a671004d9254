// Ersatz für Microsoft Office Excel (Microsoft.Office.Interop.Excel): Bereich einfügen, löschen, kopieren,
// suchen, Gliederung, Gültigkeit, Kommentare, Teilformatierung und Maße, über ClosedXML.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public partial class Range
    {
        private IXLRange XlBereich => Ws.Range(Z1, S1, Z2, S2);

        // ---------------- R1C1-Formeln ----------------

        public dynamic FormulaR1C1
        {
            get => Z1 == Z2 && S1 == S2 ? (ErsteZelle.HasFormula ? "=" + ErsteZelle.FormulaR1C1 : FormelText(ErsteZelle)) : (object)WerteLesen(false, true);
            set
            {
                if (value is string text && text.StartsWith("=") && text.Length > 1)
                {
                    for (int z = Z1; z <= Z2; z++)
                        for (int s = S1; s <= S2; s++) Ws.Cell(z, s).FormulaR1C1 = text.Substring(1);
                    Blatt.Parent.Saved = false;
                }
                else WerteSetzen(value);
            }
        }

        public dynamic FormulaR1C1Local
        {
            get => FormulaR1C1;
            set => FormulaR1C1 = value;
        }

        // ---------------- Rahmen außen ----------------

        public dynamic BorderAround(object LineStyle = null, XlBorderWeight Weight = XlBorderWeight.xlThin,
            XlColorIndex ColorIndex = XlColorIndex.xlColorIndexAutomatic, object Color = null)
        {
            foreach (XlBordersIndex seite in new[] { XlBordersIndex.xlEdgeLeft, XlBordersIndex.xlEdgeTop, XlBordersIndex.xlEdgeBottom, XlBordersIndex.xlEdgeRight })
            {
                Border rand = Borders[seite];
                rand.LineStyle = IstFehlend(LineStyle) ? (int)XlLineStyle.xlContinuous : Convert.ToInt32(LineStyle);
                rand.Weight = Weight;
                if (!IstFehlend(Color)) rand.Color = Color;
                else if (ColorIndex != XlColorIndex.xlColorIndexAutomatic && ColorIndex != XlColorIndex.xlColorIndexNone) rand.ColorIndex = ColorIndex;
            }
            return true;
        }

        /// <summary>
        /// ThemeColor is ignored in this stub and only the other arguments reach BorderAround,
        /// unlike Excel, which applies the theme color to the border.
        /// </summary>
        public dynamic BorderAround2(object LineStyle = null, XlBorderWeight Weight = XlBorderWeight.xlThin,
            XlColorIndex ColorIndex = XlColorIndex.xlColorIndexAutomatic, object Color = null, object ThemeColor = null)
        {
            return BorderAround(LineStyle, Weight, ColorIndex, Color);
        }

        // ---------------- Einfügen, Löschen, Kopieren ----------------

        /// <summary>
        /// Fügt Zellen ein (ganze Zeilen/Spalten oder nach Shift). Liegt kopierter Inhalt in der Zwischenablage,
        /// werden wie in Excel die kopierten Zellen eingefügt.
        /// </summary>
        public dynamic Insert(object Shift = null, object CopyOrigin = null)
        {
            Range quelle = Blatt.Application.CutCopyMode ? Blatt.Application._zwischenablage : null;
            int zeilen = quelle != null ? quelle.Z2 - quelle.Z1 + 1 : Z2 - Z1 + 1;
            int spalten = quelle != null ? quelle.S2 - quelle.S1 + 1 : S2 - S1 + 1;
            bool nachUnten;
            if (!IstFehlend(Shift)) nachUnten = Convert.ToInt32(Shift) == (int)XlInsertShiftDirection.xlShiftDown;
            else nachUnten = GanzeZeilen || (!GanzeSpalten && (Z2 - Z1) <= (S2 - S1));
            if (GanzeZeilen || (quelle != null && quelle.GanzeZeilen && nachUnten)) Ws.Row(Z1).InsertRowsAbove(zeilen);
            else if (GanzeSpalten) Ws.Column(S1).InsertColumnsBefore(spalten);
            else if (nachUnten) Ws.Range(Z1, S1, Z2, quelle != null ? S1 + spalten - 1 : S2).InsertRowsAbove(zeilen);
            else Ws.Range(Z1, S1, quelle != null ? Z1 + zeilen - 1 : Z2, S2).InsertColumnsBefore(spalten);
            if (quelle != null) new Range(Blatt, Z1, S1, Z1, S1).Einfuegen(quelle, XlPasteType.xlPasteAll);
            Blatt.Parent.Saved = false;
            return true;
        }

        public dynamic Delete(object Shift = null)
        {
            if (GanzeZeilen) Ws.Rows(Z1, Z2).Delete();
            else if (GanzeSpalten) Ws.Columns(S1, S2).Delete();
            else
            {
                bool nachOben = IstFehlend(Shift) ? (Z2 - Z1) <= (S2 - S1) : Convert.ToInt32(Shift) == (int)XlDeleteShiftDirection.xlShiftUp;
                XlBereich.Delete(nachOben ? XLShiftDeletedCells.ShiftCellsUp : XLShiftDeletedCells.ShiftCellsLeft);
            }
            Blatt.Parent.Saved = false;
            return true;
        }

        /// <summary>Ohne Ziel in die Zwischenablage (für PasteSpecial/Insert), sonst direkt ins Ziel.</summary>
        public dynamic Copy(object Destination = null)
        {
            if (Destination is Range ziel) ziel.Einfuegen(this, XlPasteType.xlPasteAll);
            else
            {
                // Without a destination, the copy is only remembered on the Application object
                // here, unlike Excel, which puts it on the system clipboard.
                Blatt.Application._zwischenablage = this;
                Blatt.Application.CutCopyMode = true;
            }
            return true;
        }

        /// <summary>
        /// Operation, SkipBlanks and Transpose are ignored in this stub, unlike Excel, which
        /// combines values arithmetically, skips blank source cells or transposes the block when
        /// they are given.
        /// </summary>
        public dynamic PasteSpecial(XlPasteType Paste = XlPasteType.xlPasteAll, XlPasteSpecialOperation Operation = XlPasteSpecialOperation.xlPasteSpecialOperationNone,
            object SkipBlanks = null, object Transpose = null)
        {
            Range quelle = Blatt.Application._zwischenablage;
            if (quelle == null || !Blatt.Application.CutCopyMode) throw new InvalidOperationException("Die Zwischenablage enthält keine kopierten Zellen.");
            Einfuegen(quelle, Paste);
            return true;
        }

        /// <summary>Kopiert den Quellbereich an die linke obere Zelle dieses Bereichs (Werte, Formate oder beides).</summary>
        internal void Einfuegen(Range quelle, XlPasteType art)
        {
            int zeilen = quelle.Z2 - quelle.Z1 + 1, spalten = quelle.S2 - quelle.S1 + 1;
            if (quelle.GanzeZeilen) spalten = Math.Max(1, quelle.LetzteBenutzteSpalte());
            if (quelle.GanzeSpalten) zeilen = Math.Max(1, quelle.LetzteBenutzteZeile());
            IXLRange von = quelle.Ws.Range(quelle.Z1, quelle.S1, quelle.Z1 + zeilen - 1, quelle.S1 + spalten - 1);
            if (art == XlPasteType.xlPasteAll || art == XlPasteType.xlPasteAllExceptBorders || art == XlPasteType.xlPasteAllUsingSourceTheme)
            {
                von.CopyTo(Ws.Cell(Z1, S1));
                if (quelle.GanzeZeilen)
                    for (int i = 0; i < zeilen; i++) Ws.Row(Z1 + i).Height = quelle.Ws.Row(quelle.Z1 + i).Height;
            }
            else
            {
                for (int z = 0; z < zeilen; z++)
                    for (int s = 0; s < spalten; s++)
                    {
                        IXLCell a = quelle.Ws.Cell(quelle.Z1 + z, quelle.S1 + s), b = Ws.Cell(Z1 + z, S1 + s);
                        if (art == XlPasteType.xlPasteFormats) b.Style = a.Style;
                        else if (art == XlPasteType.xlPasteColumnWidths) Ws.Column(S1 + s).Width = quelle.Ws.Column(quelle.S1 + s).Width;
                        else if (art == XlPasteType.xlPasteFormulas && a.HasFormula) b.FormulaA1 = a.FormulaA1;
                        else
                        {
                            WertSetzen(b, ZellWert(a, false));
                            if (art == XlPasteType.xlPasteValuesAndNumberFormats || art == XlPasteType.xlPasteFormulasAndNumberFormats)
                                b.Style.NumberFormat.Format = a.Style.NumberFormat.Format;
                        }
                    }
            }
            Blatt.Parent.Saved = false;
        }

        // ---------------- Maße (in Punkt) ----------------

        private static double SpaltenPunkte(double zeichen) => Math.Truncate((zeichen * 7 + 5) / 7 * 256) / 256 * 7 * 0.75;

        public dynamic Height
        {
            get
            {
                double h = 0;
                // Sums at most 100001 rows, so for taller ranges, such as whole columns, this stub
                // reports a smaller height than Excel, which adds up every row.
                for (int z = Z1; z <= Math.Min(Z2, Z1 + 100000); z++) h += Ws.Row(z).Height;
                return h;
            }
        }

        public dynamic Width
        {
            get
            {
                double b = 0;
                for (int s = S1; s <= S2; s++) b += SpaltenPunkte(Ws.Column(s).Width);
                return b;
            }
        }

        public dynamic Top
        {
            get
            {
                double h = 0;
                for (int z = 1; z < Z1; z++) h += Ws.Row(z).Height;
                return h;
            }
        }

        public dynamic Left
        {
            get
            {
                double b = 0;
                for (int s = 1; s < S1; s++) b += SpaltenPunkte(Ws.Column(s).Width);
                return b;
            }
        }

        // ---------------- Suchen ----------------

        /// <summary>Sucht zeilen- oder spaltenweise nach der Zelle After (Werte, Teil- oder Ganztreffer); null, wenn nichts passt.</summary>
        public Range Find(object What, object After = null, object LookIn = null, object LookAt = null, object SearchOrder = null,
            XlSearchDirection SearchDirection = XlSearchDirection.xlNext, object MatchCase = null, object MatchByte = null, object SearchFormat = null)
        {
            // LookIn, MatchByte and SearchFormat are ignored, so matching always uses the cell's
            // formatted text; a missing LookAt or SearchOrder means part-match and by-rows here,
            // while Excel reuses the settings from the previous search.
            _suche = new Suche
            {
                Was = Convert.ToString(What, CultureInfo.CurrentCulture) ?? "",
                Ganz = !IstFehlend(LookAt) && Convert.ToInt32(LookAt) == (int)XlLookAt.xlWhole,
                Spaltenweise = !IstFehlend(SearchOrder) && Convert.ToInt32(SearchOrder) == (int)XlSearchOrder.xlByColumns,
                Rueckwaerts = SearchDirection == XlSearchDirection.xlPrevious,
                GrossKlein = MatchCase is bool mc && mc
            };
            return Suchen(After as Range);
        }

        public Range FindNext(object After = null) => _suche == null ? null : Suchen(After as Range);

        public Range FindPrevious(object After = null)
        {
            if (_suche == null) return null;
            _suche.Rueckwaerts = !_suche.Rueckwaerts;
            try { return Suchen(After as Range); }
            finally { _suche.Rueckwaerts = !_suche.Rueckwaerts; }
        }

        private class Suche
        {
            public string Was;
            public bool Ganz, Spaltenweise, Rueckwaerts, GrossKlein;
        }

        private Suche _suche;

        private Range Suchen(Range nach)
        {
            var treffer = new List<IXLCell>();
            StringComparison vergleich = _suche.GrossKlein ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            foreach (IXLCell zelle in Ws.CellsUsed(c => c.Address.RowNumber >= Z1 && c.Address.RowNumber <= Z2 && c.Address.ColumnNumber >= S1 && c.Address.ColumnNumber <= S2))
            {
                string text = zelle.GetFormattedString();
                if (_suche.Ganz ? string.Equals(text, _suche.Was, vergleich) : text.IndexOf(_suche.Was, vergleich) >= 0) treffer.Add(zelle);
            }
            if (treffer.Count == 0) return null;
            Func<IXLCell, long> schluessel = _suche.Spaltenweise
                ? (Func<IXLCell, long>)(c => (long)c.Address.ColumnNumber * Worksheet.MaxZeile + c.Address.RowNumber)
                : c => (long)c.Address.RowNumber * Worksheet.MaxSpalte + c.Address.ColumnNumber;
            List<IXLCell> sortiert = treffer.OrderBy(schluessel).ToList();
            if (_suche.Rueckwaerts) sortiert.Reverse();
            long start = nach == null ? long.MinValue
                : _suche.Spaltenweise ? (long)nach.S1 * Worksheet.MaxZeile + nach.Z1 : (long)nach.Z1 * Worksheet.MaxSpalte + nach.S1;
            // Without After, the first match is returned even if it is the top-left cell, unlike
            // Excel, which starts searching after the top-left cell and reaches that cell last.
            IXLCell gefunden = nach == null ? sortiert[0]
                : sortiert.FirstOrDefault(c => _suche.Rueckwaerts ? schluessel(c) < start : schluessel(c) > start) ?? sortiert[0];
            var ergebnis = new Range(Blatt, gefunden.Address.RowNumber, gefunden.Address.ColumnNumber, gefunden.Address.RowNumber, gefunden.Address.ColumnNumber);
            ergebnis._suche = _suche;
            return ergebnis;
        }

        /// <summary>Letzte Zelle (xlCellTypeLastCell), sichtbare Zellen, Konstanten, Formeln oder leere Zellen (als umfassender Bereich).</summary>
        public Range SpecialCells(XlCellType Type, object Value = null)
        {
            switch (Type)
            {
                case XlCellType.xlCellTypeLastCell:
                    int z = Math.Max(1, LetzteBenutzteZeile()), s = Math.Max(1, LetzteBenutzteSpalte());
                    return new Range(Blatt, z, s, z, s);
                case XlCellType.xlCellTypeConstants:
                case XlCellType.xlCellTypeFormulas:
                    bool formeln = Type == XlCellType.xlCellTypeFormulas;
                    // The Value argument is ignored, so the result is not narrowed to numbers,
                    // text, logicals or errors as in Excel, and it is one bounding rectangle
                    // rather than Excel's set of separate areas.
                    List<IXLCell> zellen = Zellen().Where(c => !c.IsEmpty() && c.HasFormula == formeln).ToList();
                    if (zellen.Count == 0) throw new InvalidOperationException("Keine Zellen gefunden.");
                    return new Range(Blatt, zellen.Min(c => c.Address.RowNumber), zellen.Min(c => c.Address.ColumnNumber),
                        zellen.Max(c => c.Address.RowNumber), zellen.Max(c => c.Address.ColumnNumber));
                // Other types, such as visible or blank cells, return the whole range unchanged in
                // this stub, whereas Excel returns only the matching cells.
                default:
                    return new Range(Blatt, Z1, S1, Z2, S2);
            }
        }

        // ---------------- Gliederung, Filter, Kommentar ----------------

        private bool SpaltenGliederung => _art == Art.Spalten || (GanzeSpalten && !GanzeZeilen);

        public dynamic Group(object Start = null, object End = null, object By = null, object Periods = null)
        {
            if (SpaltenGliederung) Ws.Columns(S1, S2).Group();
            else Ws.Rows(Z1, Z2).Group();
            return true;
        }

        public dynamic Ungroup()
        {
            if (SpaltenGliederung) Ws.Columns(S1, S2).Ungroup();
            else Ws.Rows(Z1, Z2).Ungroup();
            return true;
        }

        public dynamic ClearOutline()
        {
            int zBis = Math.Min(Z2, Math.Max(Z1, LetzteBenutzteZeile())), sBis = Math.Min(S2, Math.Max(S1, LetzteBenutzteSpalte()));
            if (SpaltenGliederung) { for (int s = S1; s <= sBis; s++) Ws.Column(s).OutlineLevel = 0; }
            else for (int z = Z1; z <= zBis; z++) Ws.Row(z).OutlineLevel = 0;
            return true;
        }

        public dynamic OutlineLevel
        {
            get => SpaltenGliederung ? Ws.Column(S1).OutlineLevel : Ws.Row(Z1).OutlineLevel;
            set
            {
                int stufe = Convert.ToInt32(value);
                if (SpaltenGliederung) { for (int s = S1; s <= S2; s++) Ws.Column(s).OutlineLevel = stufe; }
                else for (int z = Z1; z <= Z2; z++) Ws.Row(z).OutlineLevel = stufe;
            }
        }

        /// <summary>Schaltet den AutoFilter für den Bereich ein; mit Criteria1 filtert er die Spalte Field.</summary>
        public dynamic AutoFilter(object Field = null, object Criteria1 = null, XlAutoFilterOperator Operator = XlAutoFilterOperator.xlAnd,
            object Criteria2 = null, object VisibleDropDown = null)
        {
            IXLAutoFilter filter = XlBereich.SetAutoFilter();
            if (!IstFehlend(Field) && !IstFehlend(Criteria1))
            {
                // Only an equality filter on Field is set; Operator, Criteria2 and VisibleDropDown
                // are ignored, unlike Excel, which also handles comparison criteria such as ">5"
                // and two-criteria filters.
                string kriterium = Convert.ToString(Criteria1, CultureInfo.CurrentCulture).TrimStart('=');
                filter.Column(Convert.ToInt32(Field)).EqualTo(kriterium);
            }
            return true;
        }

        public Comment AddComment(object Text = null)
        {
            // An existing comment is overwritten here, unlike Excel, where AddComment fails if the
            // cell already has a comment.
            IXLComment kommentar = ErsteZelle.Comment;
            kommentar.ClearText();
            kommentar.AddText(Convert.ToString(Text, CultureInfo.CurrentCulture) ?? "");
            return new Comment(kommentar);
        }

        public Comment Comment => ErsteZelle.HasComment ? new Comment(ErsteZelle.Comment) : null;

        public void ClearComments()
        {
            foreach (IXLCell zelle in Zellen().Where(c => c.HasComment).ToList()) zelle.Clear(XLClearOptions.Comments);
        }

        // ---------------- Gültigkeit, Teilformatierung ----------------

        public Validation Validation => new Validation(this);

        /// <summary>Characters[Start, Länge] (ab 1) für Teilformatierungen des Zelltextes.</summary>
        public CharactersAccessor Characters => new CharactersAccessor(this);

        public Characters get_Characters(object Start = null, object Length = null) => Characters[Start, Length];

        internal IXLCell Zelle => ErsteZelle;

        /// <summary>Absoluter Bezug mit Blattname, z. B. 'Tabelle 1'!$A$2:$A$9 (für Diagrammformeln).</summary>
        internal static string Bezug(Worksheet blatt, int z1, int s1, int z2, int s2)
        {
            string name = blatt.Name;
            string vorsatz = name.Any(c => !char.IsLetterOrDigit(c) && c != '_') ? "'" + name.Replace("'", "''") + "'!" : name + "!";
            return vorsatz + new Range(blatt, z1, s1, z2, s2).get_Address();
        }
    }

    public class Comment
    {
        private readonly IXLComment _kommentar;

        internal Comment(IXLComment kommentar) { _kommentar = kommentar; }

        public string Text(object Text = null, object Start = null, object Overwrite = null)
        {
            // Start and Overwrite are ignored, so any given text replaces the whole comment,
            // unlike Excel, which inserts or overwrites from position Start.
            if (Text != null && !(Text is System.Reflection.Missing))
            {
                _kommentar.ClearText();
                _kommentar.AddText(Convert.ToString(Text, CultureInfo.CurrentCulture));
            }
            return _kommentar.Text;
        }

        public Shape Shape => new Shape(_kommentar);

        public bool Visible
        {
            get => _kommentar.Visible;
            set => _kommentar.Visible = value;
        }

        public void Delete() { _kommentar.Delete(); }
    }

    /// <summary>Datengültigkeit eines Bereichs (ClosedXML DataValidation).</summary>
    public class Validation
    {
        private readonly Range _bereich;

        internal Validation(Range bereich) { _bereich = bereich; }

        private IXLWorksheet Ws => _bereich.Blatt.Xl;

        private IXLDataValidation Regel
        {
            get
            {
                IXLRange xl = Ws.Range(_bereich.Z1, _bereich.S1, _bereich.Z2, _bereich.S2);
                return Ws.DataValidations.TryGet(xl.RangeAddress, out IXLDataValidation regel) ? regel : xl.SetDataValidation();
            }
        }

        public void Delete()
        {
            IXLRange xl = Ws.Range(_bereich.Z1, _bereich.S1, _bereich.Z2, _bereich.S2);
            Ws.DataValidations.Delete(r => r.Ranges.Any(b => b.Intersects(xl)));
        }

        public void Add(XlDVType Type, object AlertStyle = null, object Operator = null, object Formula1 = null, object Formula2 = null)
        {
            // An existing rule on the range is reused and overwritten here, unlike Excel, where
            // Add fails if the range already has data validation.
            IXLDataValidation regel = Regel;
            string f1 = Convert.ToString(Formula1, CultureInfo.InvariantCulture) ?? "", f2 = Convert.ToString(Formula2, CultureInfo.InvariantCulture) ?? "";
            if (Formula1 is DateTime d1) f1 = d1.ToOADate().ToString(CultureInfo.InvariantCulture);
            if (Formula2 is DateTime d2) f2 = d2.ToOADate().ToString(CultureInfo.InvariantCulture);
            switch (Type)
            {
                case XlDVType.xlValidateList: regel.AllowedValues = XLAllowedValues.List; break;
                case XlDVType.xlValidateDate: regel.AllowedValues = XLAllowedValues.Date; break;
                case XlDVType.xlValidateTime: regel.AllowedValues = XLAllowedValues.Time; break;
                case XlDVType.xlValidateWholeNumber: regel.AllowedValues = XLAllowedValues.WholeNumber; break;
                case XlDVType.xlValidateDecimal: regel.AllowedValues = XLAllowedValues.Decimal; break;
                case XlDVType.xlValidateTextLength: regel.AllowedValues = XLAllowedValues.TextLength; break;
                case XlDVType.xlValidateCustom: regel.AllowedValues = XLAllowedValues.Custom; break;
                default: regel.AllowedValues = XLAllowedValues.AnyValue; break;
            }
            if (Type == XlDVType.xlValidateList) regel.Value = f1.StartsWith("=") ? f1.Substring(1) : "\"" + f1.Replace(";", ",") + "\"";
            else
            {
                regel.MinValue = f1.TrimStart('=');
                regel.MaxValue = f2.TrimStart('=');
                regel.Value = f1.TrimStart('=');
                regel.Operator = Operator == null || Operator is System.Reflection.Missing ? XLOperator.Between : Vergleich(Convert.ToInt32(Operator));
            }
            int stil = AlertStyle == null || AlertStyle is System.Reflection.Missing ? (int)XlDVAlertStyle.xlValidAlertStop : Convert.ToInt32(AlertStyle);
            regel.ErrorStyle = stil == (int)XlDVAlertStyle.xlValidAlertWarning ? XLErrorStyle.Warning
                : stil == (int)XlDVAlertStyle.xlValidAlertInformation ? XLErrorStyle.Information : XLErrorStyle.Stop;
        }

        private static XLOperator Vergleich(int op)
        {
            switch ((XlFormatConditionOperator)op)
            {
                case XlFormatConditionOperator.xlNotBetween: return XLOperator.NotBetween;
                case XlFormatConditionOperator.xlEqual: return XLOperator.EqualTo;
                case XlFormatConditionOperator.xlNotEqual: return XLOperator.NotEqualTo;
                case XlFormatConditionOperator.xlGreater: return XLOperator.GreaterThan;
                case XlFormatConditionOperator.xlLess: return XLOperator.LessThan;
                case XlFormatConditionOperator.xlGreaterEqual: return XLOperator.EqualOrGreaterThan;
                case XlFormatConditionOperator.xlLessEqual: return XLOperator.EqualOrLessThan;
                default: return XLOperator.Between;
            }
        }

        public bool IgnoreBlank { get => Regel.IgnoreBlanks; set => Regel.IgnoreBlanks = value; }
        public bool InCellDropdown { get => Regel.InCellDropdown; set => Regel.InCellDropdown = value; }
        public string InputTitle { get => Regel.InputTitle; set => Regel.InputTitle = value; }
        public string InputMessage { get => Regel.InputMessage; set => Regel.InputMessage = value; }
        public string ErrorTitle { get => Regel.ErrorTitle; set => Regel.ErrorTitle = value; }
        public string ErrorMessage { get => Regel.ErrorMessage; set => Regel.ErrorMessage = value; }
        public bool ShowInput { get => Regel.ShowInputMessage; set => Regel.ShowInputMessage = value; }
        public bool ShowError { get => Regel.ShowErrorMessage; set => Regel.ShowErrorMessage = value; }
    }

    public class CharactersAccessor
    {
        private readonly Range _bereich;

        internal CharactersAccessor(Range bereich) { _bereich = bereich; }

        public Characters this[object Start = null, object Length = null]
        {
            get
            {
                int start = Start == null || Start is System.Reflection.Missing ? 1 : Convert.ToInt32(Start);
                int laenge = Length == null || Length is System.Reflection.Missing ? -1 : Convert.ToInt32(Length);
                return new Characters(_bereich, start, laenge);
            }
        }
    }

    /// <summary>Ein Teil des Zelltextes (Start ab 1); Font formatiert nur diesen Teil (ClosedXML RichText).</summary>
    public class Characters
    {
        private readonly Range _bereich;
        private readonly IXLComment _kommentar;
        private readonly int _start, _laenge;

        /// <summary>Teil eines Kommentartextes (nur Text).</summary>
        internal Characters(IXLComment kommentar, int start, int laenge)
        {
            _kommentar = kommentar;
            _start = start;
            _laenge = laenge;
        }

        internal Characters(Range bereich, int start, int laenge)
        {
            _bereich = bereich;
            _start = start;
            _laenge = laenge;
        }

        internal IXLFormattedText<IXLRichText> Teil
        {
            get
            {
                IXLCell zelle = _bereich.Zelle;
                IXLRichText text = zelle.RichText;
                int von = Math.Max(0, Math.Min(_start - 1, text.Length));
                int laenge = _laenge < 0 ? text.Length - von : Math.Min(_laenge, text.Length - von);
                return text.Substring(von, laenge);
            }
        }

        public string Text
        {
            get
            {
                if (_bereich != null) return Teil.Text;
                string alt = _kommentar.Text;
                int von = Math.Max(0, Math.Min(_start - 1, alt.Length));
                return alt.Substring(von, _laenge < 0 ? alt.Length - von : Math.Min(_laenge, alt.Length - von));
            }
            set
            {
                string alt = _bereich != null ? _bereich.Zelle.GetString() : _kommentar.Text;
                int von = Math.Max(0, Math.Min(_start - 1, alt.Length));
                int laenge = _laenge < 0 ? alt.Length - von : Math.Min(_laenge, alt.Length - von);
                string neu = alt.Substring(0, von) + value + alt.Substring(von + laenge);
                if (_bereich != null) _bereich.Zelle.SetValue(neu);
                else { _kommentar.ClearText(); _kommentar.AddText(neu); }
            }
        }

        public int Count => Text.Length;

        public Font Font => new Font(this);

        public dynamic Delete()
        {
            Text = "";
            return true;
        }
    }
}
