// Ersatz für Microsoft Office Excel (Microsoft.Office.Interop.Excel): Zellbereich über ClosedXML.
// Ein Range ist ein Rechteck (Zeilen/Spalten ab 1) eines Blattes; als Zeilen- oder Spaltensammlung
// zählt und indiziert er Zeilen bzw. Spalten. Werte und Formate gehen direkt in die ClosedXML-Zellen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public partial class Range : IEnumerable
    {
        internal enum Art { Zellen, Zeilen, Spalten }

        internal readonly Worksheet Blatt;
        internal readonly int Z1, S1, Z2, S2;
        internal readonly Art _art;

        internal Range(Worksheet blatt, int z1, int s1, int z2, int s2, Art art = Art.Zellen)
        {
            Blatt = blatt;
            // Coordinates outside the sheet are silently clamped here, and reversed corners are
            // swapped, so an Offset or Resize past the edge gives a clipped range in this stub.
            // Excel instead raises a runtime error for a reference outside the sheet.
            Z1 = Math.Max(1, Math.Min(z1, z2)); Z2 = Math.Min(Worksheet.MaxZeile, Math.Max(z1, z2));
            S1 = Math.Max(1, Math.Min(s1, s2)); S2 = Math.Min(Worksheet.MaxSpalte, Math.Max(s1, s2));
            _art = art;
        }

        private IXLWorksheet Ws => Blatt.Xl;
        private bool GanzeSpalten => Z1 == 1 && Z2 == Worksheet.MaxZeile;
        private bool GanzeZeilen => S1 == 1 && S2 == Worksheet.MaxSpalte;

        public Worksheet Worksheet => Blatt;
        public Worksheet Parent => Blatt;
        public Application Application => Blatt.Application;
        public int Row => Z1;
        public int Column => S1;

        public int Count => _art == Art.Zeilen ? Z2 - Z1 + 1 : _art == Art.Spalten ? S2 - S1 + 1 : (Z2 - Z1 + 1) * (S2 - S1 + 1);

        public Range Cells => new Range(Blatt, Z1, S1, Z2, S2);
        public Range Rows => new Range(Blatt, Z1, S1, Z2, S2, Art.Zeilen);
        public Range Columns => new Range(Blatt, Z1, S1, Z2, S2, Art.Spalten);
        public Range EntireColumn => new Range(Blatt, 1, S1, Worksheet.MaxZeile, S2, Art.Spalten);
        public Range EntireRow => new Range(Blatt, Z1, 1, Z2, Worksheet.MaxSpalte, Art.Zeilen);

        /// <summary>Cells[Zeile, Spalte] (Spalte auch als Buchstabe), Cells[n], Rows[n], Columns[n] oder Columns["B"].</summary>
        [System.Runtime.CompilerServices.IndexerName("_Default")]
        public dynamic this[object RowIndex, object ColumnIndex = null]
        {
            get => Element(RowIndex, ColumnIndex);
            set
            {
                Range ziel = Element(RowIndex, ColumnIndex);
                ziel.Value = value is Range quelle ? quelle.Value : value;
            }
        }

        public Range get_Item(object RowIndex, object ColumnIndex = null) => Element(RowIndex, ColumnIndex);

        internal Range Element(object zeile, object spalte)
        {
            if (IstFehlend(spalte))
            {
                if (_art == Art.Zeilen)
                    return new Range(Blatt, Z1 + Zahl(zeile) - 1, S1, Z1 + Zahl(zeile) - 1, S2);
                if (_art == Art.Spalten)
                {
                    if (zeile is string buchstaben && !IstZahlText(buchstaben))
                    {
                        string[] teile = buchstaben.Replace("$", "").Split(':');
                        return new Range(Blatt, Z1, SpaltenNummer(teile[0]), Z2, SpaltenNummer(teile[teile.Length - 1]), Art.Spalten);
                    }
                    return new Range(Blatt, Z1, S1 + Zahl(zeile) - 1, Z2, S1 + Zahl(zeile) - 1);
                }
                if (zeile is string adresse && !IstZahlText(adresse))
                    return Bereich(adresse, null);
                int n = Zahl(zeile) - 1, breite = S2 - S1 + 1;
                return new Range(Blatt, Z1 + n / breite, S1 + n % breite, Z1 + n / breite, S1 + n % breite);
            }
            int z = Z1 + Zahl(zeile) - 1;
            int s = spalte is string sp && !IstZahlText(sp) ? S1 + SpaltenNummer(sp) - 1 : S1 + Zahl(spalte) - 1;
            return new Range(Blatt, z, s, z, s);
        }

        /// <summary>Range[Zelle1, Zelle2] relativ zu diesem Bereich (beim ganzen Blatt also absolut).</summary>
        internal Range Bereich(object zelle1, object zelle2)
        {
            Range a = Adresse(zelle1);
            if (IstFehlend(zelle2)) return a;
            Range b = Adresse(zelle2);
            return new Range(Blatt, Math.Min(a.Z1, b.Z1), Math.Min(a.S1, b.S1), Math.Max(a.Z2, b.Z2), Math.Max(a.S2, b.S2));
        }

        private Range Adresse(object zelle)
        {
            if (zelle is Range r) return r;
            string text = Convert.ToString(zelle, CultureInfo.InvariantCulture).Replace("$", "").Trim();
            int ausruf = text.LastIndexOf('!');
            if (ausruf >= 0) text = text.Substring(ausruf + 1);
            if (text.Contains(",")) text = text.Substring(0, text.IndexOf(','));
            string[] teile = text.Split(':');
            int[] a = Zelladresse(teile[0], true), b = Zelladresse(teile[teile.Length - 1], false);
            if (a == null)
            {
                IXLRange benannt = Ws.Range(text);
                return new Range(Blatt, benannt.RangeAddress.FirstAddress.RowNumber, benannt.RangeAddress.FirstAddress.ColumnNumber,
                    benannt.RangeAddress.LastAddress.RowNumber, benannt.RangeAddress.LastAddress.ColumnNumber);
            }
            return new Range(Blatt, Z1 + a[0] - 1, S1 + a[1] - 1, Z1 + b[0] - 1, S1 + b[1] - 1);
        }

        /// <summary>"B3" → {3, 2}; "B" → ganze Spalte; "3" → ganze Zeile; sonst null (Name).</summary>
        private static int[] Zelladresse(string teil, bool anfang)
        {
            int i = 0;
            while (i < teil.Length && char.IsLetter(teil[i])) i++;
            string buchstaben = teil.Substring(0, i), ziffern = teil.Substring(i);
            if (buchstaben.Length > 3 || (ziffern.Length > 0 && !ziffern.All(char.IsDigit)) || teil.Length == 0) return null;
            int zeile = ziffern.Length > 0 ? int.Parse(ziffern) : (anfang ? 1 : Worksheet.MaxZeile);
            int spalte = buchstaben.Length > 0 ? SpaltenNummer(buchstaben) : (anfang ? 1 : Worksheet.MaxSpalte);
            return new[] { zeile, spalte };
        }

        internal static int SpaltenNummer(string buchstaben)
        {
            int n = 0;
            foreach (char c in buchstaben.ToUpperInvariant()) n = n * 26 + (c - 'A' + 1);
            return n;
        }

        private static string SpaltenName(int nummer)
        {
            string name = "";
            while (nummer > 0) { int rest = (nummer - 1) % 26; name = (char)('A' + rest) + name; nummer = (nummer - 1) / 26; }
            return name;
        }

        internal static bool IstFehlend(object wert) => wert == null || wert is System.Reflection.Missing;
        private static bool IstZahlText(string text) => text.Length > 0 && text.All(char.IsDigit);
        private static int Zahl(object wert) => Convert.ToInt32(wert, CultureInfo.InvariantCulture);

        public IEnumerator GetEnumerator()
        {
            if (_art == Art.Zeilen)
                for (int z = Z1; z <= Z2; z++) yield return new Range(Blatt, z, S1, z, S2);
            else if (_art == Art.Spalten)
                for (int s = S1; s <= S2; s++) yield return new Range(Blatt, Z1, s, Z2, s);
            else
            {
                // For whole rows or columns this loop stops at the last used row or column, while
                // Count still reports the full size. Excel's For Each visits every cell of the
                // range.
                int z2 = Math.Min(Z2, LetzteBenutzteZeile()), s2 = Math.Min(S2, LetzteBenutzteSpalte());
                if (!(GanzeSpalten || GanzeZeilen)) { z2 = Z2; s2 = S2; }
                for (int z = Z1; z <= z2; z++)
                    for (int s = S1; s <= s2; s++) yield return new Range(Blatt, z, s, z, s);
            }
        }

        private int LetzteBenutzteZeile() => Ws.LastRowUsed()?.RowNumber() ?? 0;
        private int LetzteBenutzteSpalte() => Ws.LastColumnUsed()?.ColumnNumber() ?? 0;

        /// <summary>Die Zellen des Bereichs, bei ganzen Zeilen/Spalten nur bis zur letzten benutzten Zelle.</summary>
        internal IEnumerable<IXLCell> Zellen()
        {
            int z2 = Z2, s2 = S2;
            if (GanzeSpalten) z2 = Math.Min(Z2, LetzteBenutzteZeile());
            if (GanzeZeilen) s2 = Math.Min(S2, LetzteBenutzteSpalte());
            for (int z = Z1; z <= z2; z++)
                for (int s = S1; s <= s2; s++) yield return Ws.Cell(z, s);
        }

        private IXLCell ErsteZelle => Ws.Cell(Z1, S1);

        /// <summary>Formate: für ganze Blätter, Spalten und Zeilen an deren Stil, sonst am Bereich.</summary>
        internal void Stil(Action<IXLStyle> setzen)
        {
            if (GanzeSpalten && GanzeZeilen) setzen(Ws.Style);
            else if (GanzeSpalten) setzen(Ws.Columns(S1, S2).Style);
            else if (GanzeZeilen) setzen(Ws.Rows(Z1, Z2).Style);
            else setzen(Ws.Range(Z1, S1, Z2, S2).Style);
            Blatt.Parent.Saved = false;
        }

        internal IXLStyle StilLesen => ErsteZelle.Style;

        // ---------------- Werte ----------------

        public dynamic Value
        {
            get => WerteLesen(false);
            set => WerteSetzen(value);
        }

        public dynamic Value2
        {
            get => WerteLesen(true);
            set => WerteSetzen(value);
        }

        public dynamic get_Value(object RangeValueDataType = null) => WerteLesen(false);
        public void set_Value(object RangeValueDataType, object value) => WerteSetzen(value);

        /// <summary>
        /// Only the first cell's formatted text is returned in this stub. Excel gives Null when the
        /// cells of a multi-cell range show different texts.
        /// </summary>
        public dynamic Text => ErsteZelle.GetFormattedString();

        public dynamic Formula
        {
            get => Z1 == Z2 && S1 == S2 ? FormelText(ErsteZelle) : (object)WerteLesen(false, true);
            set => WerteSetzen(value);
        }

        /// <summary>
        /// The getter and setter pass straight through to Formula, so nothing is translated into
        /// the user's language or local separators, unlike Excel's FormulaLocal.
        /// </summary>
        public dynamic FormulaLocal
        {
            get => Formula;
            set => Formula = value;
        }

        public bool HasFormula => Zellen().Any(c => c.HasFormula);

        private static object FormelText(IXLCell zelle)
        {
            if (zelle.HasFormula) return "=" + zelle.FormulaA1;
            return zelle.IsEmpty() ? "" : zelle.GetString();
        }

        private object WerteLesen(bool datumAlsZahl, bool formeln = false)
        {
            if (Z1 == Z2 && S1 == S2) return formeln ? FormelText(ErsteZelle) : ZellWert(ErsteZelle, datumAlsZahl);
            int z2 = Z2, s2 = S2;
            if (GanzeSpalten) z2 = Math.Max(Z1, Math.Min(Z2, LetzteBenutzteZeile()));
            if (GanzeZeilen) s2 = Math.Max(S1, Math.Min(S2, LetzteBenutzteSpalte()));
            var feld = (object[,])Array.CreateInstance(typeof(object), new[] { z2 - Z1 + 1, s2 - S1 + 1 }, new[] { 1, 1 });
            for (int z = Z1; z <= z2; z++)
                for (int s = S1; s <= s2; s++)
                    feld[z - Z1 + 1, s - S1 + 1] = formeln ? FormelText(Ws.Cell(z, s)) : ZellWert(Ws.Cell(z, s), datumAlsZahl);
            return feld;
        }

        internal static object ZellWert(IXLCell zelle, bool datumAlsZahl)
        {
            if (zelle.IsEmpty() && !zelle.HasFormula) return null;
            try
            {
                switch (zelle.DataType)
                {
                    case XLDataType.Number: return zelle.GetDouble();
                    case XLDataType.Boolean: return zelle.GetBoolean();
                    case XLDataType.DateTime: return datumAlsZahl ? (object)zelle.GetDateTime().ToOADate() : zelle.GetDateTime();
                    case XLDataType.TimeSpan: return zelle.GetTimeSpan().TotalDays;
                    default: return zelle.GetString();
                }
            }
            catch (Exception)
            {
                return zelle.GetString();
            }
        }

        private void WerteSetzen(object wert)
        {
            if (wert is Array feld && feld.Rank == 2)
            {
                int zu = feld.GetLowerBound(0), su = feld.GetLowerBound(1);
                for (int z = Z1; z <= Z2; z++)
                    for (int s = S1; s <= S2; s++)
                    {
                        int i = z - Z1 + zu, j = s - S1 + su;
                        WertSetzen(Ws.Cell(z, s), i <= feld.GetUpperBound(0) && j <= feld.GetUpperBound(1) ? feld.GetValue(i, j) : null);
                    }
            }
            else if (wert is Array reihe && reihe.Rank == 1)
            {
                for (int z = Z1; z <= Z2; z++)
                    for (int s = S1; s <= S2; s++)
                    {
                        int j = s - S1 + reihe.GetLowerBound(0);
                        WertSetzen(Ws.Cell(z, s), j <= reihe.GetUpperBound(0) ? reihe.GetValue(j) : null);
                    }
            }
            else
            {
                for (int z = Z1; z <= Z2; z++)
                    for (int s = S1; s <= S2; s++) WertSetzen(Ws.Cell(z, s), wert);
            }
            Blatt.Parent.Saved = false;
        }

        /// <summary>
        /// Wie eine Eingabe in Excel: "'" am Anfang hält Text, "=" beginnt eine Formel, Zahlentext wird
        /// (außer im Textformat "@") zur Zahl; DBNull und null leeren die Zelle.
        /// </summary>
        internal static void WertSetzen(IXLCell zelle, object wert)
        {
            if (wert == null || wert is DBNull || wert is System.Reflection.Missing) { zelle.Clear(XLClearOptions.Contents); return; }
            if (wert is string text)
            {
                if (text.StartsWith("'")) { zelle.SetValue(text.Substring(1)); zelle.DataType = XLDataType.Text; return; }
                if (text.StartsWith("=") && text.Length > 1) { zelle.FormulaA1 = text.Substring(1); return; }
                if (zelle.Style.NumberFormat.Format != "@" && text.Trim().Length > 0
                    && double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out double zahl))
                {
                    zelle.SetValue(zahl);
                    return;
                }
                zelle.SetValue(text);
                zelle.DataType = XLDataType.Text;
                return;
            }
            switch (wert)
            {
                case bool b: zelle.SetValue(b); break;
                case DateTime d: zelle.SetValue(d); break;
                case TimeSpan t: zelle.SetValue(t); break;
                case char c: zelle.SetValue(c.ToString()); zelle.DataType = XLDataType.Text; break;
                case Enum e: zelle.SetValue(Convert.ToDouble(e)); break;
                case IConvertible k when IstZahl(wert): zelle.SetValue(k.ToDouble(CultureInfo.InvariantCulture)); break;
                default: WertSetzen(zelle, wert.ToString()); break;
            }
        }

        private static bool IstZahl(object wert) =>
            wert is int || wert is long || wert is short || wert is byte || wert is double || wert is float || wert is decimal
            || wert is uint || wert is ulong || wert is ushort || wert is sbyte;

        public void ClearContents()
        {
            foreach (IXLCell zelle in Zellen().Where(c => !c.IsEmpty() || c.HasFormula).ToList()) zelle.Clear(XLClearOptions.Contents);
            Blatt.Parent.Saved = false;
        }

        public void Clear()
        {
            if (GanzeSpalten || GanzeZeilen)
            {
                foreach (IXLCell zelle in Zellen().ToList()) zelle.Clear();
                Stil(s => s.Fill.BackgroundColor = XLColor.NoColor);
            }
            else Ws.Range(Z1, S1, Z2, S2).Clear();
            Blatt.Parent.Saved = false;
        }

        public void ClearFormats()
        {
            Ws.Range(Z1, S1, Math.Min(Z2, Math.Max(Z1, LetzteBenutzteZeile())), Math.Min(S2, Math.Max(S1, LetzteBenutzteSpalte()))).Clear(XLClearOptions.AllFormats);
        }

        /// <summary>Ersetzt What durch Replacement in den Texten des Bereichs (Teiltreffer, ohne Groß/Klein zu unterscheiden).</summary>
        public bool Replace(object What, object Replacement, object LookAt = null, object SearchOrder = null,
            object MatchCase = null, object MatchByte = null, object SearchFormat = null, object ReplaceFormat = null)
        {
            string was = Convert.ToString(What, CultureInfo.CurrentCulture), durch = Convert.ToString(Replacement, CultureInfo.CurrentCulture) ?? "";
            if (string.IsNullOrEmpty(was)) return false;
            bool ganz = !IstFehlend(LookAt) && Convert.ToInt32(LookAt) == (int)XlLookAt.xlWhole;
            bool grossKlein = MatchCase is bool mc && mc;
            StringComparison vergleich = grossKlein ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            IEnumerable<IXLCell> zellen = GanzeSpalten || GanzeZeilen ? Ws.CellsUsed().Where(c => c.Address.RowNumber >= Z1 && c.Address.RowNumber <= Z2 && c.Address.ColumnNumber >= S1 && c.Address.ColumnNumber <= S2) : Zellen();
            foreach (IXLCell zelle in zellen.ToList())
            {
                // Cells holding formulas are skipped here, and SearchOrder, MatchByte,
                // SearchFormat and ReplaceFormat are never read. Excel's Replace also changes
                // matching text inside formulas.
                if (zelle.HasFormula || zelle.IsEmpty()) continue;
                string alt = zelle.GetString();
                string neu;
                if (ganz) neu = string.Equals(alt, was, vergleich) ? durch : alt;
                else
                {
                    var sb = new System.Text.StringBuilder();
                    int start = 0, pos;
                    while ((pos = alt.IndexOf(was, start, vergleich)) >= 0) { sb.Append(alt, start, pos - start).Append(durch); start = pos + was.Length; }
                    neu = sb.Append(alt.Substring(start)).ToString();
                }
                if (neu != alt)
                {
                    if (zelle.DataType == XLDataType.Text) { zelle.SetValue(neu); zelle.DataType = XLDataType.Text; }
                    else WertSetzen(zelle, neu);
                }
            }
            Blatt.Parent.Saved = false;
            return true;
        }

        // ---------------- Lage ----------------

        public RangeAccessor Offset => new RangeAccessor((z, s) => get_Offset(z, s));

        public Range get_Offset(object RowOffset = null, object ColumnOffset = null)
        {
            int dz = IstFehlend(RowOffset) ? 0 : Zahl(RowOffset), ds = IstFehlend(ColumnOffset) ? 0 : Zahl(ColumnOffset);
            return new Range(Blatt, Z1 + dz, S1 + ds, Z2 + dz, S2 + ds, _art);
        }

        public RangeAccessor Resize => new RangeAccessor((z, s) => get_Resize(z, s));

        public Range get_Resize(object RowSize = null, object ColumnSize = null)
        {
            int zeilen = IstFehlend(RowSize) ? Z2 - Z1 + 1 : Zahl(RowSize), spalten = IstFehlend(ColumnSize) ? S2 - S1 + 1 : Zahl(ColumnSize);
            return new Range(Blatt, Z1, S1, Z1 + zeilen - 1, S1 + spalten - 1, _art);
        }

        public RangeAccessor End => new RangeAccessor((r, _) => get_End((XlDirection)Zahl(r)));

        /// <summary>Wie Strg+Pfeil: bis zum Rand des gefüllten Blocks bzw. zur nächsten gefüllten Zelle.</summary>
        public Range get_End(XlDirection Direction)
        {
            int dz = 0, ds = 0;
            switch (Direction)
            {
                case XlDirection.xlUp: dz = -1; break;
                case XlDirection.xlDown: dz = 1; break;
                case XlDirection.xlToLeft: ds = -1; break;
                default: ds = 1; break;
            }
            int z = Z1, s = S1;
            bool Leer(int zz, int ss) => Ws.Cell(zz, ss).IsEmpty() && !Ws.Cell(zz, ss).HasFormula;
            bool Innen(int zz, int ss) => zz >= 1 && ss >= 1 && zz <= Worksheet.MaxZeile && ss <= Worksheet.MaxSpalte;
            int grenzeZ = dz > 0 ? LetzteBenutzteZeile() + 1 : 1, grenzeS = ds > 0 ? LetzteBenutzteSpalte() + 1 : 1;
            bool nachbarLeer = !Innen(z + dz, s + ds) || Leer(z + dz, s + ds);
            if (!Leer(z, s) && !nachbarLeer)
            {
                while (Innen(z + dz, s + ds) && !Leer(z + dz, s + ds)) { z += dz; s += ds; }
            }
            else
            {
                while (Innen(z + dz, s + ds))
                {
                    z += dz; s += ds;
                    if (!Leer(z, s)) break;
                    if ((dz > 0 && z >= grenzeZ) || (ds > 0 && s >= grenzeS))
                    {
                        z = dz > 0 ? Worksheet.MaxZeile : z; s = ds > 0 ? Worksheet.MaxSpalte : s;
                        break;
                    }
                }
            }
            return new Range(Blatt, z, s, z, s);
        }

        public Range CurrentRegion
        {
            get
            {
                // This stub returns the sheet's whole used range, or this range on an empty sheet.
                // Excel's CurrentRegion is only the block around this range that is bounded by
                // empty rows and columns.
                IXLRange benutzt = Ws.RangeUsed();
                if (benutzt == null) return new Range(Blatt, Z1, S1, Z2, S2);
                return new Range(Blatt, benutzt.RangeAddress.FirstAddress.RowNumber, benutzt.RangeAddress.FirstAddress.ColumnNumber,
                    benutzt.RangeAddress.LastAddress.RowNumber, benutzt.RangeAddress.LastAddress.ColumnNumber);
            }
        }

        public string get_Address(object RowAbsolute = null, object ColumnAbsolute = null, XlReferenceStyle ReferenceStyle = XlReferenceStyle.xlA1,
            object External = null, object RelativeTo = null)
        {
            // ReferenceStyle, External and RelativeTo are ignored, so the result is always an A1
            // reference without a sheet or workbook name. Excel returns R1C1 text for xlR1C1 and a
            // qualified reference when External is true.
            bool zAbs = !(RowAbsolute is bool rz) || rz, sAbs = !(ColumnAbsolute is bool rs) || rs;
            string Teil(int z, int s) => (sAbs ? "$" : "") + SpaltenName(s) + (zAbs ? "$" : "") + z;
            string adresse = Teil(Z1, S1);
            if (Z1 != Z2 || S1 != S2) adresse += ":" + Teil(Z2, S2);
            return adresse;
        }

        public string Address => get_Address();

        // ---------------- Formate ----------------

        public Font Font => new Font(this);
        public Interior Interior => new Interior(this);
        public Borders Borders => new Borders(this);

        public dynamic NumberFormat
        {
            get => StilLesen.NumberFormat.Format;
            set { string f = Convert.ToString(value, CultureInfo.InvariantCulture); Stil(s => s.NumberFormat.Format = f); }
        }

        /// <summary>
        /// The getter and setter pass straight through to NumberFormat, so format codes are not
        /// localized as Excel's NumberFormatLocal does.
        /// </summary>
        public dynamic NumberFormatLocal
        {
            get => NumberFormat;
            set => NumberFormat = value;
        }

        public dynamic HorizontalAlignment
        {
            get => (XlHAlign)WaagrechtExcel(StilLesen.Alignment.Horizontal);
            set { XLAlignmentHorizontalValues a = Waagrecht(Zahl(value)); Stil(s => s.Alignment.Horizontal = a); }
        }

        public dynamic VerticalAlignment
        {
            get => (XlVAlign)SenkrechtExcel(StilLesen.Alignment.Vertical);
            set { XLAlignmentVerticalValues a = Senkrecht(Zahl(value)); Stil(s => s.Alignment.Vertical = a); }
        }

        public dynamic WrapText
        {
            get => StilLesen.Alignment.WrapText;
            set { bool w = Convert.ToBoolean(value); Stil(s => s.Alignment.WrapText = w); }
        }

        public dynamic Orientation
        {
            get => StilLesen.Alignment.TextRotation;
            set
            {
                int z = Zahl(value);
                int grad = z == (int)XlOrientation.xlUpward ? 90 : z == (int)XlOrientation.xlDownward ? 180 : z == (int)XlOrientation.xlVertical ? 255 : z == (int)XlOrientation.xlHorizontal ? 0 : z < 0 ? 90 - z : z;
                Stil(s => s.Alignment.TextRotation = grad);
            }
        }

        public dynamic IndentLevel
        {
            get => StilLesen.Alignment.Indent;
            set { int e = Zahl(value); Stil(s => s.Alignment.Indent = e); }
        }

        public dynamic ShrinkToFit
        {
            get => StilLesen.Alignment.ShrinkToFit;
            set { bool w = Convert.ToBoolean(value); Stil(s => s.Alignment.ShrinkToFit = w); }
        }

        internal static XLAlignmentHorizontalValues Waagrecht(int excel)
        {
            switch ((XlHAlign)excel)
            {
                case XlHAlign.xlHAlignCenter: return XLAlignmentHorizontalValues.Center;
                case XlHAlign.xlHAlignCenterAcrossSelection: return XLAlignmentHorizontalValues.CenterContinuous;
                case XlHAlign.xlHAlignDistributed: return XLAlignmentHorizontalValues.Distributed;
                case XlHAlign.xlHAlignFill: return XLAlignmentHorizontalValues.Fill;
                case XlHAlign.xlHAlignJustify: return XLAlignmentHorizontalValues.Justify;
                case XlHAlign.xlHAlignLeft: return XLAlignmentHorizontalValues.Left;
                case XlHAlign.xlHAlignRight: return XLAlignmentHorizontalValues.Right;
                default: return XLAlignmentHorizontalValues.General;
            }
        }

        private static int WaagrechtExcel(XLAlignmentHorizontalValues a)
        {
            switch (a)
            {
                case XLAlignmentHorizontalValues.Center: return (int)XlHAlign.xlHAlignCenter;
                case XLAlignmentHorizontalValues.CenterContinuous: return (int)XlHAlign.xlHAlignCenterAcrossSelection;
                case XLAlignmentHorizontalValues.Distributed: return (int)XlHAlign.xlHAlignDistributed;
                case XLAlignmentHorizontalValues.Fill: return (int)XlHAlign.xlHAlignFill;
                case XLAlignmentHorizontalValues.Justify: return (int)XlHAlign.xlHAlignJustify;
                case XLAlignmentHorizontalValues.Left: return (int)XlHAlign.xlHAlignLeft;
                case XLAlignmentHorizontalValues.Right: return (int)XlHAlign.xlHAlignRight;
                default: return (int)XlHAlign.xlHAlignGeneral;
            }
        }

        internal static XLAlignmentVerticalValues Senkrecht(int excel)
        {
            switch ((XlVAlign)excel)
            {
                case XlVAlign.xlVAlignTop: return XLAlignmentVerticalValues.Top;
                case XlVAlign.xlVAlignCenter: return XLAlignmentVerticalValues.Center;
                case XlVAlign.xlVAlignJustify: return XLAlignmentVerticalValues.Justify;
                case XlVAlign.xlVAlignDistributed: return XLAlignmentVerticalValues.Distributed;
                default: return XLAlignmentVerticalValues.Bottom;
            }
        }

        private static int SenkrechtExcel(XLAlignmentVerticalValues a)
        {
            switch (a)
            {
                case XLAlignmentVerticalValues.Top: return (int)XlVAlign.xlVAlignTop;
                case XLAlignmentVerticalValues.Center: return (int)XlVAlign.xlVAlignCenter;
                case XLAlignmentVerticalValues.Justify: return (int)XlVAlign.xlVAlignJustify;
                case XLAlignmentVerticalValues.Distributed: return (int)XlVAlign.xlVAlignDistributed;
                default: return (int)XlVAlign.xlVAlignBottom;
            }
        }

        /// <summary>Spaltenbreite in Zeichen (wie Excel).</summary>
        public dynamic ColumnWidth
        {
            get => Ws.Column(S1).Width;
            set { double b = Convert.ToDouble(value); for (int s = S1; s <= S2; s++) Ws.Column(s).Width = b; Blatt.Parent.Saved = false; }
        }

        /// <summary>Zeilenhöhe in Punkt (wie Excel).</summary>
        public dynamic RowHeight
        {
            get => Ws.Row(Z1).Height;
            // Only rows up to the last used one receive the new height, so a whole column or any
            // range reaching below the used area leaves its lower rows unchanged. Excel sets the
            // height of every row in the range.
            set { double h = Convert.ToDouble(value); for (int z = Z1; z <= Math.Min(Z2, Math.Max(Z1, LetzteBenutzteZeile())); z++) Ws.Row(z).Height = h; Blatt.Parent.Saved = false; }
        }

        public dynamic Hidden
        {
            get => _art == Art.Spalten ? Ws.Column(S1).IsHidden : Ws.Row(Z1).IsHidden;
            set
            {
                bool v = Convert.ToBoolean(value);
                if (_art == Art.Spalten || GanzeSpalten) { for (int s = S1; s <= S2; s++) { if (v) Ws.Column(s).Hide(); else Ws.Column(s).Unhide(); } }
                else { for (int z = Z1; z <= Z2; z++) { if (v) Ws.Row(z).Hide(); else Ws.Row(z).Unhide(); } }
            }
        }

        /// <summary>Passt Spaltenbreiten (Columns/EntireColumn) bzw. Zeilenhöhen (Rows/EntireRow) an den Inhalt an.</summary>
        public dynamic AutoFit()
        {
            try
            {
                if (_art == Art.Zeilen)
                {
                    for (int z = Z1; z <= Math.Min(Z2, Math.Max(Z1, LetzteBenutzteZeile())); z++) Ws.Row(z).AdjustToContents();
                }
                else
                {
                    int z2 = GanzeSpalten ? Math.Max(1, LetzteBenutzteZeile()) : Z2;
                    for (int s = S1; s <= Math.Min(S2, Math.Max(S1, LetzteBenutzteSpalte())); s++) Ws.Column(s).AdjustToContents(Z1, z2);
                }
            }
            catch (Exception)
            {
                // Ohne Schriftvermessung (System.Drawing) bleiben die Maße, wie sie sind.
            }
            return true;
        }

        public dynamic MergeCells
        {
            get => ErsteZelle.IsMerged();
            set { if (Convert.ToBoolean(value)) Merge(); else UnMerge(); }
        }

        public void Merge(object Across = null)
        {
            if (Across is bool quer && quer)
                for (int z = Z1; z <= Z2; z++) Ws.Range(z, S1, z, S2).Merge();
            else Ws.Range(Z1, S1, Z2, S2).Merge();
            Blatt.Parent.Saved = false;
        }

        public void UnMerge() { Ws.Range(Z1, S1, Z2, S2).Unmerge(); }

        /// <summary>
        /// Both methods only activate the worksheet and never change the selection or the active
        /// cell. In Excel, Select selects this range and Activate makes it the active cell.
        /// </summary>
        public dynamic Select() { Blatt.Activate(); return true; }
        public dynamic Activate() { Blatt.Activate(); return true; }
    }
}
