/*
 * Calendar helpers that return the first and last day of the current, next and previous week,
 * month, quarter and year for a given date. Each week result is derived from FirstDayOfWeek and
 * each month or quarter result from its first day, so every result starts at midnight and keeps no
 * time of day. Weeks run Monday to Sunday no matter what the current culture says. End dates come
 * from "first day of the following period minus one day", which handles month lengths and leap
 * years without special cases.
 */
using System;

namespace syneVo
{
    /// <summary>
    /// Erster und letzter Tag von Woche (Montag bis Sonntag), Monat, Quartal und Jahr relativ zu einem Datum
    /// (Filter "Diese Woche", "Letzten Monat", "Nächstes Quartal", ...)
    /// </summary>
    public static class DatumErweiterungen
    {
        /// <summary>
        /// DayOfWeek counts Sunday as 0, so (value + 6) % 7 gives the number of days since Monday:
        /// Monday (1) gives 0, Wednesday (3) gives 2, Sunday (0) gives 6.
        /// </summary>
        public static DateTime FirstDayOfWeek(this DateTime datum)
        {
            int abstand = ((int)datum.DayOfWeek + 6) % 7;
            // Date drops the time of day before stepping back, so Wednesday 14:30 becomes Monday
            // 00:00 of the same week.
            return datum.Date.AddDays(-abstand);
        }

        public static DateTime LastDayOfWeek(this DateTime datum) { return datum.FirstDayOfWeek().AddDays(6); }
        public static DateTime FirstDayOfNextWeek(this DateTime datum) { return datum.FirstDayOfWeek().AddDays(7); }
        public static DateTime LastDayOfNextWeek(this DateTime datum) { return datum.FirstDayOfWeek().AddDays(13); }
        public static DateTime FirstDayOfLastWeek(this DateTime datum) { return datum.FirstDayOfWeek().AddDays(-7); }
        public static DateTime LastDayOfLastWeek(this DateTime datum) { return datum.FirstDayOfWeek().AddDays(-1); }

        public static DateTime FirstDayOfMonth(this DateTime datum) { return new DateTime(datum.Year, datum.Month, 1); }
        /// <summary>
        /// Example: 15 Feb 2024 goes to 1 Feb, then 1 Mar, then back one day to 29 Feb, because the
        /// leap day comes from AddMonths.
        /// </summary>
        public static DateTime LastDayOfMonth(this DateTime datum) { return datum.FirstDayOfMonth().AddMonths(1).AddDays(-1); }
        public static DateTime FirstDayOfNextMonth(this DateTime datum) { return datum.FirstDayOfMonth().AddMonths(1); }
        public static DateTime LastDayOfNextMonth(this DateTime datum) { return datum.FirstDayOfMonth().AddMonths(2).AddDays(-1); }
        public static DateTime FirstDayOfLastMonth(this DateTime datum) { return datum.FirstDayOfMonth().AddMonths(-1); }
        public static DateTime LastDayOfLastMonth(this DateTime datum) { return datum.FirstDayOfMonth().AddDays(-1); }

        /// <summary>
        /// Integer division maps each month to the start of its quarter: August (8) gives (7 / 3) *
        /// 3 + 1 = 7, which is July; March gives 1.
        /// </summary>
        public static DateTime FirstDayOfQuarter(this DateTime datum) { return new DateTime(datum.Year, (datum.Month - 1) / 3 * 3 + 1, 1); }
        /// <summary>
        /// The last day of the quarter is three months after its first day minus one day, e.g. 1
        /// Jul becomes 30 Sep.
        /// </summary>
        public static DateTime LastDayOfQuarter(this DateTime datum) { return datum.FirstDayOfQuarter().AddMonths(3).AddDays(-1); }
        public static DateTime FirstDayOfNextQuarter(this DateTime datum) { return datum.FirstDayOfQuarter().AddMonths(3); }
        public static DateTime LastDayOfNextQuarter(this DateTime datum) { return datum.FirstDayOfQuarter().AddMonths(6).AddDays(-1); }
        public static DateTime FirstDayOfLastQuarter(this DateTime datum) { return datum.FirstDayOfQuarter().AddMonths(-3); }
        public static DateTime LastDayOfLastQuarter(this DateTime datum) { return datum.FirstDayOfQuarter().AddDays(-1); }

        public static DateTime FirstDayOfYear(this DateTime datum) { return new DateTime(datum.Year, 1, 1); }
        public static DateTime LastDayOfYear(this DateTime datum) { return new DateTime(datum.Year, 12, 31); }
        public static DateTime FirstDayOfNextYear(this DateTime datum) { return new DateTime(datum.Year + 1, 1, 1); }
        public static DateTime LastDayOfNextYear(this DateTime datum) { return new DateTime(datum.Year + 1, 12, 31); }
        public static DateTime FirstDayOfLastYear(this DateTime datum) { return new DateTime(datum.Year - 1, 1, 1); }
        public static DateTime LastDayOfLastYear(this DateTime datum) { return new DateTime(datum.Year - 1, 12, 31); }
    }
}
