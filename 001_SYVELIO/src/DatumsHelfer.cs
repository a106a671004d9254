using System;
using System.Globalization;

namespace SYVELIO
{
    /// <summary>
    /// Datum aus Text.
    /// </summary>
    public static class DatumsHelfer
    {
        private static readonly string[] _formate =
        {
            "dd.MM.yyyy HH:mm:ss", "dd.MM.yyyy HH:mm", "dd.MM.yyyy", "d.M.yyyy HH:mm:ss", "d.M.yyyy HH:mm", "d.M.yyyy", "dd.MM.yy",
            "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm:ss.FFFFFFFK", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd"
        };

        /// <summary>
        /// Liest ein Datum in deutscher Schreibweise (dd.MM.yyyy [HH:mm[:ss]]) oder nach ISO (yyyy-MM-dd [HH:mm[:ss]]).
        /// Ist der Text kein Datum, kommt default(DateTime) zurück.
        /// </summary>
        public static DateTime GibDatum(string text)
        {
            DateTime datum;
            if (!string.IsNullOrWhiteSpace(text)
                && DateTime.TryParseExact(text.Trim(), _formate, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out datum))
            {
                return datum;
            }
            return default(DateTime);
        }
    }
}
