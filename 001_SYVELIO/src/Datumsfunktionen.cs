using System;
using System.Collections.Generic;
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

        /// <summary>
        /// Kalenderwoche (nach ISO 8601: Woche mit dem ersten Donnerstag ist KW 1, Wochen beginnen montags) mit ihrem Jahr.
        /// KW(2000, 0) steht für "keine Woche angegeben".
        /// </summary>
        public class KW
        {
            public KW(int jahr, int kwoche)
            {
                Jahr = jahr;
                KWoche = kwoche;
                DS_ok = true;
            }

            public int Jahr { get; set; }
            public int KWoche { get; set; }

            /// <summary>False, wenn die Woche aus einem nicht lesbaren Text stammt.</summary>
            public bool DS_ok { get; set; }

            /// <summary>Schreibweise "KW/Jahr", z. B. "7/2024".</summary>
            public string KWocheUndJahr => KWoche + "/" + Jahr;

            /// <summary>Montag dieser Woche.</summary>
            public DateTime Montag => Wochenmontag(Jahr, KWoche);

            public override string ToString()
            {
                return KWocheUndJahr;
            }
        }

        /// <summary>
        /// Zeitraum von Kalenderwoche bis Kalenderwoche (Projektphase) mit Dauer und Balkenfarbe (Excel-Farbindex).
        /// </summary>
        public class KWSpanne
        {
            public KW vonKW { get; set; }
            public KW bisKW { get; set; }
            public DateTime vonDatum { get; set; }
            public int DauerInWochen { get; set; }
            public int Balkenfarbe { get; set; }

            /// <summary>Setzt von/bis auf "keine Woche" (KW 0/2000) und die Dauer auf 0.</summary>
            public void InitialisiereKWSpanne()
            {
                vonKW = new KW(2000, 0);
                bisKW = new KW(2000, 0);
                vonDatum = DateTime.MinValue;
                DauerInWochen = 0;
            }
        }

        /// <summary>
        /// Lesen von Kalenderwochen aus Text.
        /// </summary>
        public static class KWUmwandlung
        {
            /// <summary>
            /// Liest "KW/Jahr" (z. B. "7/2024" oder "07/2024"). Leerer Text ergibt "keine Woche" (KW 0/2000);
            /// nicht lesbarer Text eine Woche mit DS_ok = false.
            /// </summary>
            public static KW WandleStringInKWUm(string text)
            {
                if (string.IsNullOrWhiteSpace(text))
                {
                    return new KW(2000, 0);
                }
                string[] teile = text.Trim().Split('/');
                int woche, jahr;
                if (teile.Length == 2 && int.TryParse(teile[0].Trim(), out woche) && int.TryParse(teile[1].Trim(), out jahr)
                    && jahr > 0 && woche >= 1 && woche <= WochenImJahr(jahr))
                {
                    return new KW(jahr, woche);
                }
                return new KW(0, 0) { DS_ok = false };
            }
        }

        private static DateTime Wochenmontag(int jahr, int woche)
        {
            DateTime vierterJanuar = new DateTime(Math.Max(jahr, 1), 1, 4);
            DateTime montagKW1 = vierterJanuar.AddDays(-(((int)vierterJanuar.DayOfWeek + 6) % 7));
            return montagKW1.AddDays(7 * (woche - 1));
        }

        private static int WochenImJahr(int jahr)
        {
            return IsoWoche(new DateTime(jahr, 12, 28)).KWoche;
        }

        private static KW IsoWoche(DateTime datum)
        {
            DateTime donnerstag = datum.Date.AddDays(3 - (((int)datum.DayOfWeek + 6) % 7));
            return new KW(donnerstag.Year, (donnerstag.DayOfYear - 1) / 7 + 1);
        }

        /// <summary>
        /// Kalenderwoche zu einem Datum nach Kalender, Wochenregel und erstem Wochentag der Formatangaben.
        /// Das Jahr ist das der Woche (der 31.12. kann in KW 1 des Folgejahres liegen).
        /// </summary>
        public KW Hole_KW_zu_Datum(DateTime datum, Calendar kalender, CalendarWeekRule regel, DateTimeFormatInfo dfi)
        {
            int woche = kalender.GetWeekOfYear(datum, regel, dfi.FirstDayOfWeek);
            int jahr = datum.Year;
            if (woche >= 52 && datum.Month == 1)
            {
                jahr--;
            }
            else if (woche == 1 && datum.Month == 12)
            {
                jahr++;
            }
            return new KW(jahr, woche);
        }

        /// <summary>Woche, die anzahl Wochen nach (negativ: vor) der gegebenen liegt.</summary>
        public KW AddiereWochenZuKW(KW kw, int anzahl)
        {
            return IsoWoche(kw.Montag.AddDays(7 * anzahl));
        }

        /// <summary>Anzahl Wochen von der ersten bis zur zweiten Woche (negativ, wenn die zweite früher liegt).</summary>
        public int BerechneKWDifferenz(KW von, KW bis)
        {
            return (int)Math.Round((bis.Montag - von.Montag).TotalDays / 7);
        }

        /// <summary>Die Wochen ab ersteKW, fortlaufend nummeriert ab 0.</summary>
        public Dictionary<int, KW> ErstelleKWVektor(KW ersteKW, int anzahl)
        {
            var vektor = new Dictionary<int, KW>();
            for (int i = 0; i < anzahl; i++)
            {
                vektor.Add(i, AddiereWochenZuKW(ersteKW, i));
            }
            return vektor;
        }

        /// <summary>Alle Wochen eines Jahres mit ihrem Montag, Schlüssel "KW/Jahr".</summary>
        public Dictionary<string, DateTime> Hole_KWs_und_jew_Startdatum_ganzesJahr(int jahr)
        {
            var wochen = new Dictionary<string, DateTime>();
            for (int woche = 1; woche <= WochenImJahr(jahr); woche++)
            {
                wochen.Add(woche + "/" + jahr, Wochenmontag(jahr, woche));
            }
            return wochen;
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
