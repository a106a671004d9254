/*
 * Static helpers for writing a German-style worksheet through Excel interop: numbers become euro
 * text, page setup is adjusted, and cell presets prepare a range before the caller writes into it.
 * The euro converters put an apostrophe in front so Excel keeps the result as text; for example,
 * 1234.5 becomes "'1.234,50 €". Most cell presets clear the cell, set the text number format "@"
 * and return the range. The border presets build on FormatZelle_EuroFettRechts, and each adds its
 * lines to what the simpler preset set.
 */
using System;
using System.Globalization;
using ExcelInterop = Microsoft.Office.Interop.Excel;


namespace SYVELIO
{
    public static class ExcelText
    {
        /// <summary>
        /// Parses with the current culture after Allgemein.NVL(..., "0"), so under de-DE "1234,5"
        /// gives "'1.234,50 €"; text that does not parse throws FormatException.
        /// </summary>
        public static string WandleDoubleZuExcelString(string zahlalsstring)
        {
            CultureInfo MyCultureInfo = CultureInfo.CreateSpecificCulture("de-DE");
            return "'" + Convert.ToDouble(Allgemein.NVL(zahlalsstring, "0")).ToString("N2", MyCultureInfo) + " €";
        }
        /// <summary>
        /// Example: "1234,5" becomes "1234.5", parses to 1234.5 and returns "'1.234,50 €". Text
        /// with both grouping dots and a decimal comma, such as "1.234,5", turns into "1.234.5" and
        /// fails to parse; null input throws at Contains.
        /// </summary>
        public static string WandleZahlZuExcelEuro(string zahlalsstring)
        {
            // With the dot as separator, the text is parsed with the invariant culture, so the
            // result does not depend on the current culture.
            if (zahlalsstring.Contains(",")) { zahlalsstring = zahlalsstring.Replace(",", "."); }
            double zDouble = Convert.ToDouble(zahlalsstring, CultureInfo.InvariantCulture);
            string euroText = "";

            // When Allgemein.NVL_Extrascharf returns an empty string for the number's default
            // text, the fixed "'0 €" without decimals is returned.
            if (Allgemein.NVL_Extrascharf(zDouble.ToString()) == "")
            {
                euroText = "'0 €";
            }
            else
            {
                // N2 gives two decimals with "." grouping under de-DE; the leading apostrophe
                // makes Excel store the text exactly as typed.
                euroText = "'"+zDouble.ToString("N2", CultureInfo.CreateSpecificCulture("de-DE")) + " €";
            }
            return euroText;
        }

        /// <summary>
        /// Same rule as the string overload, but starting from the double directly, so no parsing
        /// step can fail.
        /// </summary>
        public static string WandleZahlZuExcelEuro(double zahl)
        {
            string euroText = "";

            if (Allgemein.NVL_Extrascharf(zahl.ToString()) == "")
            {
                euroText = "'0 €";
            }
            else
            {
                euroText = "'" + zahl.ToString("N2", CultureInfo.CreateSpecificCulture("de-DE")) + " €";
            }

            return euroText;
        }
        public static void FormatSeite_A4_hoch(ExcelInterop.Worksheet xlwsh)
        {
            // Any failure while setting A4 portrait is swallowed so the caller's formatting
            // carries on.
            try
            {
                xlwsh.PageSetup.PaperSize = ExcelInterop.XlPaperSize.xlPaperA4;
                xlwsh.PageSetup.Orientation = ExcelInterop.XlPageOrientation.xlPortrait;
            }
            catch
            {
                //Trotzdem weiter
            }
        }

        public static void FormatSeite_Zoome(ExcelInterop.Worksheet xlwsh, int Prozentsatz)
        {
            try
            {
                // Zoom is the print scaling in percent; a value Excel rejects throws and is
                // swallowed, leaving the previous zoom in place.
                xlwsh.PageSetup.Zoom = Prozentsatz;
            }
            catch
            {
                //Trotzdem weiter
            }
        }

        /// <summary>
        /// Only the fill colour is guarded; a failure in any of the later settings propagates to
        /// the caller.
        /// </summary>
        public static ExcelInterop.Range FormatZellen_Flexibel(bool MergenJaNein, int Zellenfarbe, int Zellenhöhe, int Schrifthöhe,
            int Schriftfarbe, bool Fettschrift, ExcelInterop.XlHAlign AusrichtungHorizontal, ExcelInterop.XlVAlign AusrichtungVertikal,
            ExcelInterop.Worksheet xlwsh, ExcelInterop.Range xlra)
        {

            try
            {
                // ColorIndex picks an entry of the workbook palette, whereas Font.Color below
                // takes an RGB value stored as red + 256·green + 65536·blue, so 255 is pure red.
                xlra.Interior.ColorIndex = Zellenfarbe;
            }
            catch (Exception ex)
            {
                MeldungsFenster.Zeigen("Fehler beim Formatieren der Excel-Vorlage; Zellfarbe konnte nicht gesetzt werden.\n\n" +
                    ex);
            }
            // RowHeight is in points and applies to every row the range touches.
            xlra.RowHeight = Zellenhöhe;
            xlra.Font.Color = Schriftfarbe;
            xlra.HorizontalAlignment = AusrichtungHorizontal;
            xlra.VerticalAlignment = AusrichtungVertikal;
            xlra.Font.Bold = Fettschrift;
            xlra.Font.Size = Schrifthöhe;
            return xlra;

        }
        /// <summary>
        /// Clears the single cell, then sets left alignment, the text format "@" so that later
        /// values are kept as typed, and no underline or bold.
        /// </summary>
        public static ExcelInterop.Range FormatZelle_StandardNormalLinks(ExcelInterop.Worksheet xlwsh, xlsZellnavi szelle)
        {
            ExcelInterop.Range xlra = xlwsh.Range[szelle.Zelle, szelle.Zelle]; xlra.ClearContents();
            xlra.HorizontalAlignment = ExcelInterop.XlHAlign.xlHAlignLeft;
            xlra.NumberFormat = "@";
            xlra.Font.Underline = false;
            xlra.Font.Bold = false;
            return xlra;
        }
        public static ExcelInterop.Range FormatZelle_StandardNormalLinks(ExcelInterop.Worksheet xlwsh, string szelle)
        {
            ExcelInterop.Range xlra = xlwsh.Range[szelle, szelle];
            xlra.ClearContents();
            xlra.HorizontalAlignment = ExcelInterop.XlHAlign.xlHAlignLeft;
            xlra.NumberFormat = "@";
            xlra.Font.Underline = false;
            xlra.Font.Bold = false;
            return xlra;
        }
        public static ExcelInterop.Range FormatZelle_StandardFettLinks(ExcelInterop.Worksheet xlwsh, xlsZellnavi szelle)
        {
            ExcelInterop.Range xlra = xlwsh.Range[szelle.Zelle, szelle.Zelle]; xlra.ClearContents();
            xlra.HorizontalAlignment = ExcelInterop.XlHAlign.xlHAlignLeft;
            // Among the single-cell presets, only the two bold-left ones also set the font size,
            // to 10 points.
            xlra.Font.Size = 10;
            xlra.NumberFormat = "@";
            xlra.Font.Bold = true;
            return xlra;
        }
        public static ExcelInterop.Range FormatZelle_StandardFettLinks(ExcelInterop.Worksheet xlwsh, string szelle)
        {
            // With Type.Missing as the second argument the string alone defines the range, so
            // "A1:C1" would clear and format all three cells.
            ExcelInterop.Range xlra = xlwsh.Range[szelle, Type.Missing]; xlra.ClearContents();
            xlra.HorizontalAlignment = ExcelInterop.XlHAlign.xlHAlignLeft;
            xlra.Font.Size = 10;
            xlra.NumberFormat = "@";
            xlra.Font.Bold = true;
            return xlra;
        }
        public static ExcelInterop.Range FormatZelle_StandardFettCenter(ExcelInterop.Worksheet xlwsh, xlsZellnavi szelle)
        {
            ExcelInterop.Range xlra = xlwsh.Range[szelle.Zelle, szelle.Zelle]; xlra.ClearContents();
            xlra.HorizontalAlignment = ExcelInterop.XlHAlign.xlHAlignCenter;
            xlra.NumberFormat = "@";
            xlra.Font.Bold = true;
            return xlra;
        }
        public static ExcelInterop.Range FormatZelle_StandardFettRechts(ExcelInterop.Worksheet xlwsh, xlsZellnavi szelle)
        {
            ExcelInterop.Range xlra = xlwsh.Range[szelle.Zelle, szelle.Zelle]; xlra.ClearContents();
            xlra.HorizontalAlignment = ExcelInterop.XlHAlign.xlHAlignRight;
            xlra.NumberFormat = "@";
            xlra.Font.Bold = true;
            return xlra;
        }

        public static ExcelInterop.Range FormatZelle_StandardFettRechts(ExcelInterop.Worksheet xlwsh, string szelle)
        {
            ExcelInterop.Range xlra = xlwsh.Range[szelle, Type.Missing]; xlra.ClearContents();
            xlra.HorizontalAlignment = ExcelInterop.XlHAlign.xlHAlignRight;
            xlra.NumberFormat = "@";
            xlra.Font.Bold = true;
            return xlra;
        }
        /// <summary>
        /// Same text format and right alignment as the bold variant, but not bold; suits the
        /// apostrophe-prefixed euro strings above.
        /// </summary>
        public static ExcelInterop.Range FormatZelle_EuroNormalRechts(ExcelInterop.Worksheet xlwsh, xlsZellnavi szelle)
        {
            ExcelInterop.Range xlra = xlwsh.Range[szelle.Zelle, szelle.Zelle]; xlra.ClearContents();
            xlra.NumberFormat = "@";
            xlra.HorizontalAlignment = ExcelInterop.XlHAlign.xlHAlignRight;
            xlra.Font.Bold = false;
            return xlra;
        }
        public static ExcelInterop.Range FormatZelle_EuroFettRechts(ExcelInterop.Worksheet xlwsh, xlsZellnavi szelle)
        {
            ExcelInterop.Range xlra = xlwsh.Range[szelle.Zelle, szelle.Zelle]; xlra.ClearContents();
            xlra.NumberFormat = "@";
            xlra.HorizontalAlignment = ExcelInterop.XlHAlign.xlHAlignRight;
            xlra.Font.Bold = true;
            return xlra;
        }
        /// <summary>
        /// Euro, fett, rechts, mit einem Strich über der Zelle (Zwischensumme).
        /// </summary>
        public static ExcelInterop.Range FormatZelle_EuroFettRechtsObenstrich(ExcelInterop.Worksheet xlwsh, xlsZellnavi szelle)
        {
            // Starts from the bold euro preset, so the cell is cleared as well, then draws a thin
            // continuous line along the top edge.
            ExcelInterop.Range xlra = FormatZelle_EuroFettRechts(xlwsh, szelle);
            xlra.Borders[ExcelInterop.XlBordersIndex.xlEdgeTop].LineStyle = ExcelInterop.XlLineStyle.xlContinuous;
            xlra.Borders[ExcelInterop.XlBordersIndex.xlEdgeTop].Weight = ExcelInterop.XlBorderWeight.xlThin;
            return xlra;
        }
        /// <summary>
        /// Euro, fett, rechts, mit dem doppelten Summenstrich unter der Zelle.
        /// </summary>
        public static ExcelInterop.Range FormatZelle_EuroFettRechtsSummenstrich(ExcelInterop.Worksheet xlwsh, xlsZellnavi szelle)
        {
            // Keeps the thin top line and adds a double line along the bottom edge, which frames
            // the total.
            ExcelInterop.Range xlra = FormatZelle_EuroFettRechtsObenstrich(xlwsh, szelle);
            xlra.Borders[ExcelInterop.XlBordersIndex.xlEdgeBottom].LineStyle = ExcelInterop.XlLineStyle.xlDouble;
            xlra.Borders[ExcelInterop.XlBordersIndex.xlEdgeBottom].Weight = ExcelInterop.XlBorderWeight.xlThick;
            return xlra;
        }
        /// <summary>
        /// Der Bereich von szelle bis szelle2 mit dünnem Außenrahmen, Text linksbündig.
        /// </summary>
        public static ExcelInterop.Range FormatZelle_StandardAussenrahmen(ExcelInterop.Worksheet xlwsh, xlsZellnavi szelle, xlsZellnavi szelle2)
        {
            // Unlike the single-cell presets, this one keeps the contents; the thin border runs
            // around the whole block, not around each cell.
            ExcelInterop.Range xlra = xlwsh.Range[szelle.Zelle, szelle2.Zelle];
            xlra.HorizontalAlignment = ExcelInterop.XlHAlign.xlHAlignLeft;
            xlra.NumberFormat = "@";
            xlra.BorderAround(ExcelInterop.XlLineStyle.xlContinuous, ExcelInterop.XlBorderWeight.xlThin);
            return xlra;
        }
        /// <summary>
        /// Stellt die ersten beiden Zeichen der Zelle hoch (Fußnotenzeichen wie "2)").
        /// </summary>
        public static void StelleZweiZeichenHoch(ExcelInterop.Worksheet xlwsh, xlsZellnavi szelle)
        {
            ExcelInterop.Range xlra = xlwsh.Range[szelle.Zelle, szelle.Zelle];
            // Characters[1, 2] covers positions 1 and 2, so in "2) Hinweis" only "2)" is raised.
            xlra.Characters[1, 2].Font.Superscript = true;
        }
    }
}
