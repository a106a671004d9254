/*
 * Checks whether a text can be read as a value of a given field type: 16-, 32- or 64-bit integer,
 * a double with a decimal point, or a date in German or ISO form. Every check treats an empty or
 * whitespace-only text as valid exactly when LeerErlaubtEin is true.
 */
using System;
using System.Globalization;

namespace SYVELIO
{
    /// <summary>
    /// Prüft, ob ein Text als Wert eines Feldtyps taugt (Zahlen mit Dezimalpunkt, Datum deutsch oder ISO)
    /// </summary>
    public static class TypPruefen
    {
        private static bool Leer(string WertEin)
        {
            return string.IsNullOrWhiteSpace(WertEin);
        }

        public static bool IstInt16(string WertEin, bool LeerErlaubtEin)
        {
            if (Leer(WertEin))
                return LeerErlaubtEin;
            // Surrounding spaces are trimmed first, and the invariant culture is used, so "1.000"
            // is rejected instead of being read as a thousand.
            return Int16.TryParse(WertEin.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out _);
        }

        public static bool IstInt32(string WertEin, bool LeerErlaubtEin)
        {
            if (Leer(WertEin))
                return LeerErlaubtEin;
            return Int32.TryParse(WertEin.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out _);
        }

        public static bool IstInt64(string WertEin, bool LeerErlaubtEin)
        {
            if (Leer(WertEin))
                return LeerErlaubtEin;
            return Int64.TryParse(WertEin.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out _);
        }

        public static bool IstDouble(string WertEin, bool LeerErlaubtEin)
        {
            if (Leer(WertEin))
                return LeerErlaubtEin;
            // NumberStyles.Float accepts a sign, a decimal point and an exponent but no thousands
            // separator, so "1.5" and "2e3" pass while "1,5" fails.
            return Double.TryParse(WertEin.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out _);
        }

        public static bool IstDatum(string WertEin, bool LeerErlaubtEin)
        {
            if (Leer(WertEin))
                return LeerErlaubtEin;
            // The German culture is tried first (for example TT.MM.JJJJ); only if that fails is
            // the exact ISO pattern yyyy-MM-dd tried.
            return DateTime.TryParse(WertEin.Trim(), CultureInfo.GetCultureInfo("de-DE"), DateTimeStyles.None, out _)
                || DateTime.TryParseExact(WertEin.Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out _);
        }
    }
}
