using System;
using System.Globalization;

namespace SYVELIO
{
    /// <summary>
    /// Datum und Uhrzeit als Text für Dateinamen, Protokolle und Schreiben.
    /// </summary>
    public class Datumsfunktionen
    {
        private static readonly CultureInfo _deutsch = new CultureInfo("de-DE");

        /// <summary>Heutiges Datum als "2024-03-05".</summary>
        public string HoleHeutigesDatum_YYYY_MM_DD()
        {
            return DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>Aktuelle Uhrzeit als "0915".</summary>
        public string HoleAktuelleUhrzeit_HHMM()
        {
            return DateTime.Now.ToString("HHmm", CultureInfo.InvariantCulture);
        }

        /// <summary>Aktuelle Uhrzeit als "09:15 h".</summary>
        public string HoleAktuelleUhrzeit_HHMM_h()
        {
            return DateTime.Now.ToString("HH:mm", CultureInfo.InvariantCulture) + " h";
        }

        /// <summary>Heutiges Datum als "5.3.2024".</summary>
        public string HoleHeutigesDatum()
        {
            return DateTime.Now.ToString("d.M.yyyy", CultureInfo.InvariantCulture);
        }

        /// <summary>Heutiges Datum mit zweistelligem Tag und Monat, "05.03.2024".</summary>
        public static string HoleHeutigesDatum2stellig()
        {
            return DateTime.Now.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture);
        }

        /// <summary>Aktuelle Uhrzeit als "09:15".</summary>
        public static string HoleAktuelleUhrzeit_Stunde_Minute()
        {
            return DateTime.Now.ToString("HH:mm", CultureInfo.InvariantCulture);
        }

        /// <summary>Deutscher Monatsname zur Monatsnummer 1 bis 12 ("März").</summary>
        public string HoleMonatsNamenDeutsch(int monat)
        {
            return _deutsch.DateTimeFormat.GetMonthName(monat);
        }

        /// <summary>Schneidet die Uhrzeit ab: "05.03.2024 09:15:00" wird "05.03.2024".</summary>
        public string DatumsString_DDMMYYYY_hhmmss_nach_String_DDMMYYYY(string datumMitUhrzeit)
        {
            if (string.IsNullOrEmpty(datumMitUhrzeit))
            {
                return datumMitUhrzeit;
            }
            return datumMitUhrzeit.Trim().Split(' ')[0];
        }

        /// <summary>Leeres Datum wird zum 01.01.0001 (in der Schreibweise der aktuellen Kultur), sonst bleibt der Text.</summary>
        public string NVLDatum(string datum)
        {
            if (string.IsNullOrWhiteSpace(datum))
            {
                return DateTime.MinValue.ToString();
            }
            return datum;
        }
    }
}
