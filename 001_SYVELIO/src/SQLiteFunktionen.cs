/*
 * Lets SQL written for Oracle run on SQLite by registering scalar functions under Oracle names.
 * Each function class reads its arguments through the shared helper, which treats null and DBNull
 * as SQL NULL, reads numbers with a decimal point, and reads dates from text, DateTime or Julian
 * day numbers. Dates go back as text in yyyy-MM-dd HH:mm:ss, so results compare as text and can
 * feed the next function. A NULL argument mostly yields NULL, while TO_DATE and TO_NUMBER throw a
 * FormatException for text they cannot read.
 */
using System;
using System.Data.SQLite;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace SYVELIO
{
    /// <summary>
    /// Oracle-Funktionen für SQLite (von DBFactory registriert), damit dasselbe SQL auf beiden läuft.
    /// Datumswerte werden als Text "yyyy-MM-dd HH:mm:ss" geliefert (die Vorgabe von System.Data.SQLite).
    /// </summary>
    internal static class SQLiteOracleHilfe
    {
        private static readonly CultureInfo _ci = CultureInfo.InvariantCulture;

        /// <summary>
        /// These exact formats are tried in order before the lenient fallback in AlsDatum. The ISO
        /// forms come first because that is how AlsSQLiteDatum writes dates.
        /// </summary>
        private static readonly string[] _datumsformate =
        {
            "yyyy-MM-dd HH:mm:ss.FFFFFFFK", "yyyy-MM-ddTHH:mm:ss.FFFFFFFK", "yyyy-MM-dd HH:mm", "yyyy-MM-dd",
            "dd.MM.yyyy HH:mm:ss", "dd.MM.yyyy HH:mm", "dd.MM.yyyy"
        };

        public static bool IstLeer(object wert)
        {
            return wert == null || wert is DBNull;
        }

        public static string AlsText(object wert)
        {
            // Converts with the invariant culture, so a double becomes 2.5 and never 2,5. NULL
            // stays null so callers can tell it from an empty text.
            return IstLeer(wert) ? null : Convert.ToString(wert, _ci);
        }

        public static DateTime? AlsDatum(object wert)
        {
            if (IstLeer(wert))
            {
                return null;
            }
            if (wert is DateTime)
            {
                return (DateTime)wert;
            }
            // Subtracting 2415018.5 turns a Julian day into OLE Automation days. So julianday
            // 2415018.5 gives 30.12.1899, and 2415019.5 gives one day later.
            if (wert is double || wert is long)
            {
                // Julianisches Datum, wie es SQLites julianday() liefert.
                return DateTime.FromOADate(Convert.ToDouble(wert, _ci) - 2415018.5);
            }
            DateTime datum;
            string text = Convert.ToString(wert, _ci).Trim();
            if (DateTime.TryParseExact(text, _datumsformate, _ci, DateTimeStyles.AllowWhiteSpaces, out datum))
            {
                return datum;
            }
            // Text that no exact format fits gets one more try with the invariant culture's
            // general parsing, which reads 03/05/2024 as month/day/year. Anything else gives null.
            if (DateTime.TryParse(text, _ci, DateTimeStyles.AllowWhiteSpaces, out datum))
            {
                return datum;
            }
            return null;
        }

        public static object AlsSQLiteDatum(DateTime? datum)
        {
            if (datum == null)
            {
                return DBNull.Value;
            }
            // Fractions of a second are dropped, and null becomes DBNull so SQLite stores NULL.
            return datum.Value.ToString("yyyy-MM-dd HH:mm:ss", _ci);
        }

        public static double? AlsZahl(object wert)
        {
            if (IstLeer(wert))
            {
                return null;
            }
            if (wert is string)
            {
                double zahl;
                // Text must use a point as decimal sign and may carry a sign and an exponent. Text
                // that does not parse gives null, which the functions treat as not a number.
                if (double.TryParse(((string)wert).Trim(), NumberStyles.Float, _ci, out zahl))
                {
                    return zahl;
                }
                return null;
            }
            return Convert.ToDouble(wert, _ci);
        }

        /// <summary>Wandelt Oracle-Schalter (i, c, n, m, x) in RegexOptions.</summary>
        public static RegexOptions Optionen(object schalter)
        {
            // Letters are applied left to right, so a later c undoes an earlier i: "ic" matches
            // case-sensitively and "ci" ignores case. n lets the dot match newlines, and unknown
            // letters are ignored.
            RegexOptions optionen = RegexOptions.None;
            foreach (char c in AlsText(schalter) ?? "")
            {
                switch (c)
                {
                    case 'i': optionen |= RegexOptions.IgnoreCase; break;
                    case 'c': optionen &= ~RegexOptions.IgnoreCase; break;
                    case 'n': optionen |= RegexOptions.Singleline; break;
                    case 'm': optionen |= RegexOptions.Multiline; break;
                    case 'x': optionen |= RegexOptions.IgnorePatternWhitespace; break;
                }
            }
            return optionen;
        }

        /// <summary>Übersetzt ein Oracle-Datumsformat (YYYY, MM, DD, HH24, MI, SS, MON, ...) in ein .NET-Format.</summary>
        public static string DatumsformatNet(string oracleFormat)
        {
            StringBuilder net = new StringBuilder();
            string f = oracleFormat;
            int i = 0;
            while (i < f.Length)
            {
                // The rest is upper-cased so format codes match in any case, while quoted text is
                // copied from the original string.
                string rest = f.Substring(i).ToUpperInvariant();
                if (rest.StartsWith("\""))
                {
                    // Text in double quotes becomes a literal in single quotes. A missing closing
                    // quote takes everything up to the end.
                    int ende = f.IndexOf('"', i + 1);
                    if (ende < 0) ende = f.Length;
                    net.Append("'" + f.Substring(i + 1, ende - i - 1) + "'");
                    i = ende + 1;
                    continue;
                }
                // Longer codes must come before their prefixes (MONTH before MON, HH24 before HH,
                // YYYY before YY, FF3 before FF), because the first code the rest starts with
                // wins.
                string[,] tabelle =
                {
                    { "YYYY", "yyyy" }, { "HH24", "HH" }, { "HH12", "hh" }, { "MONTH", "MMMM" }, { "MON", "MMM" },
                    { "DAY", "dddd" }, { "DY", "ddd" }, { "YY", "yy" }, { "MM", "MM" }, { "DD", "dd" }, { "HH", "hh" },
                    { "MI", "mm" }, { "SS", "ss" }, { "AM", "tt" }, { "PM", "tt" }, { "FF3", "fff" }, { "FF", "ffffff" }
                };
                bool gefunden = false;
                for (int t = 0; t < tabelle.GetLength(0); t++)
                {
                    if (rest.StartsWith(tabelle[t, 0]))
                    {
                        net.Append(tabelle[t, 1]);
                        i += tabelle[t, 0].Length;
                        gefunden = true;
                        break;
                    }
                }
                if (!gefunden)
                {
                    char c = f[i];
                    // Unknown letters are quoted as literals and an apostrophe is escaped. / and :
                    // are escaped so they stay as written instead of becoming the culture's
                    // separators. So DD.MM.YYYY HH24:MI becomes dd.MM.yyyy HH\:mm.
                    net.Append(char.IsLetter(c) ? "'" + c + "'" : (c == '\'' ? "\\'" : (c == '/' || c == ':' ? "\\" + c : c.ToString())));
                    i++;
                }
            }
            return net.ToString();
        }

        /// <summary>Übersetzt ein Oracle-Zahlenformat (9, 0, D, G, FM, .) in ein .NET-Format.</summary>
        public static string ZahlenformatNet(string oracleFormat)
        {
            // A leading FM is removed. Then 9 maps to # (optional digit), 0 to 0 (fixed digit), D
            // and G to point and comma, and anything else is escaped as a literal. So FM9G990D00
            // becomes #,##0.00.
            string f = Regex.Replace(oracleFormat, "^FM", "", RegexOptions.IgnoreCase);
            StringBuilder net = new StringBuilder();
            foreach (char c in f)
            {
                switch (char.ToUpperInvariant(c))
                {
                    case '9': net.Append('#'); break;
                    case '0': net.Append('0'); break;
                    case 'D':
                    case '.': net.Append('.'); break;
                    case 'G':
                    case ',': net.Append(','); break;
                    default: net.Append("\\" + c); break;
                }
            }
            string ergebnis = net.ToString();
            // Eine Stelle vor dem Komma bleibt immer stehen (wie bei Oracle "0.5" statt ".5" nur mit 0 im Format).
            return ergebnis.Length == 0 ? "0" : ergebnis;
        }

        public static DateTime Abschneiden(DateTime d, string format)
        {
            // A missing format truncates to the day, and an unknown format does the same.
            switch ((format ?? "DD").Trim().ToUpperInvariant())
            {
                case "YYYY":
                case "YEAR":
                case "YY":
                case "Y":
                    return new DateTime(d.Year, 1, 1);
                case "Q":
                    // Quarter start: month 8 gives (8 - 1) / 3 * 3 + 1 = 7, so 1 July.
                    return new DateTime(d.Year, (d.Month - 1) / 3 * 3 + 1, 1);
                case "MM":
                case "MON":
                case "MONTH":
                    return new DateTime(d.Year, d.Month, 1);
                case "IW":
                    // Goes back to the Monday of the ISO week. A Sunday has DayOfWeek 0, and (0 +
                    // 6) % 7 = 6, so it goes six days back.
                    return d.Date.AddDays(-(((int)d.DayOfWeek + 6) % 7));
                case "HH":
                case "HH24":
                    return new DateTime(d.Year, d.Month, d.Day, d.Hour, 0, 0);
                case "MI":
                    return new DateTime(d.Year, d.Month, d.Day, d.Hour, d.Minute, 0);
                default:
                    return d.Date;
            }
        }
    }

    /// <summary>x REGEXP muster: ruft regexp(muster, x) auf.</summary>
    [SQLiteFunction(Name = "REGEXP", Arguments = 2, FuncType = FunctionType.Scalar)]
    public class SQLiteRegExp : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            if (SQLiteOracleHilfe.IstLeer(args[0]) || SQLiteOracleHilfe.IstLeer(args[1]))
            {
                return DBNull.Value;
            }
            // The arguments arrive as (pattern, text), so args[1] is searched with args[0]. The
            // result is 1 or 0 because SQLite has no boolean type.
            return Regex.IsMatch(SQLiteOracleHilfe.AlsText(args[1]), SQLiteOracleHilfe.AlsText(args[0])) ? 1 : 0;
        }
    }

    /// <summary>REGEXP_LIKE(text, muster [, schalter]).</summary>
    [SQLiteFunction(Name = "REGEXP_LIKE", Arguments = -1, FuncType = FunctionType.Scalar)]
    public class SQLiteRegExpLike : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            // Fewer than two arguments, or a NULL text or pattern, give NULL.
            if (args.Length < 2 || SQLiteOracleHilfe.IstLeer(args[0]) || SQLiteOracleHilfe.IstLeer(args[1]))
            {
                return DBNull.Value;
            }
            // Without a third argument the match is case-sensitive.
            RegexOptions optionen = args.Length > 2 ? SQLiteOracleHilfe.Optionen(args[2]) : RegexOptions.None;
            return Regex.IsMatch(SQLiteOracleHilfe.AlsText(args[0]), SQLiteOracleHilfe.AlsText(args[1]), optionen) ? 1 : 0;
        }
    }

    /// <summary>REGEXP_SUBSTR(text, muster [, position [, vorkommen [, schalter [, gruppe]]]]).</summary>
    [SQLiteFunction(Name = "REGEXP_SUBSTR", Arguments = -1, FuncType = FunctionType.Scalar)]
    public class SQLiteRegExpSubstr : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            if (args.Length < 2 || SQLiteOracleHilfe.IstLeer(args[0]) || SQLiteOracleHilfe.IstLeer(args[1]))
            {
                return DBNull.Value;
            }
            string text = SQLiteOracleHilfe.AlsText(args[0]);
            // Position is 1-based and counted in characters. The search starts there, and each
            // further occurrence is the next match after the previous one.
            int position = args.Length > 2 ? (int)(SQLiteOracleHilfe.AlsZahl(args[2]) ?? 1) : 1;
            int vorkommen = args.Length > 3 ? (int)(SQLiteOracleHilfe.AlsZahl(args[3]) ?? 1) : 1;
            RegexOptions optionen = args.Length > 4 ? SQLiteOracleHilfe.Optionen(args[4]) : RegexOptions.None;
            int gruppe = args.Length > 5 ? (int)(SQLiteOracleHilfe.AlsZahl(args[5]) ?? 0) : 0;
            // Position may be one past the end, where only an empty match is possible; beyond that
            // the result is NULL.
            if (position < 1 || position > text.Length + 1)
            {
                return DBNull.Value;
            }
            Match treffer = new Regex(SQLiteOracleHilfe.AlsText(args[1]), optionen).Match(text, position - 1);
            for (int i = 1; i < vorkommen && treffer.Success; i++)
            {
                treffer = treffer.NextMatch();
            }
            // No match, a missing occurrence, an empty match or a group that took no part all give
            // NULL rather than an empty text.
            if (!treffer.Success || treffer.Groups[gruppe].Length == 0)
            {
                return DBNull.Value;
            }
            return treffer.Groups[gruppe].Value;
        }
    }

    /// <summary>REGEXP_REPLACE(text, muster [, ersatz [, position [, vorkommen [, schalter]]]]); vorkommen 0 ersetzt alle.</summary>
    [SQLiteFunction(Name = "REGEXP_REPLACE", Arguments = -1, FuncType = FunctionType.Scalar)]
    public class SQLiteRegExpReplace : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            if (args.Length < 2 || SQLiteOracleHilfe.IstLeer(args[0]))
            {
                return DBNull.Value;
            }
            string text = SQLiteOracleHilfe.AlsText(args[0]);
            // A NULL pattern leaves the text unchanged instead of giving NULL.
            if (SQLiteOracleHilfe.IstLeer(args[1]))
            {
                return text;
            }
            // Literal dollar signs are doubled first so .NET keeps them, then \1 becomes ${1}. So
            // \1-$ turns into ${1}-$$.
            string ersatz = args.Length > 2 ? (SQLiteOracleHilfe.AlsText(args[2]) ?? "") : "";
            // Oracle schreibt Rückverweise als \1, .NET als $1.
            ersatz = Regex.Replace(ersatz.Replace("$", "$$"), @"\\(\d)", "$${$1}");
            int position = args.Length > 3 ? (int)(SQLiteOracleHilfe.AlsZahl(args[3]) ?? 1) : 1;
            int vorkommen = args.Length > 4 ? (int)(SQLiteOracleHilfe.AlsZahl(args[4]) ?? 0) : 0;
            RegexOptions optionen = args.Length > 5 ? SQLiteOracleHilfe.Optionen(args[5]) : RegexOptions.None;
            // Position counts from 1, and one beyond the last character leaves the text as it is.
            // The part before the position is kept unchanged in front of the result.
            if (position < 1 || position > text.Length)
            {
                return text;
            }
            Regex regex = new Regex(SQLiteOracleHilfe.AlsText(args[1]), optionen);
            string vorne = text.Substring(0, position - 1);
            string hinten = text.Substring(position - 1);
            if (vorkommen == 0)
            {
                return vorne + regex.Replace(hinten, ersatz);
            }
            int zaehler = 0;
            // With vorkommen n, only the n-th match counted from the position is replaced, and
            // m.Result expands the group references. REGEXP_REPLACE('a1b2c3', '\d', '#', 1, 2)
            // gives a1b#c3.
            return vorne + regex.Replace(hinten, m => ++zaehler == vorkommen ? m.Result(ersatz) : m.Value);
        }
    }

    /// <summary>TRUNC(zahl) schneidet die Nachkommastellen ab, TRUNC(datum) die Uhrzeit.</summary>
    [SQLiteFunction(Name = "TRUNC", Arguments = 1, FuncType = FunctionType.Scalar)]
    public class SQLiteTrunc : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            if (SQLiteOracleHilfe.IstLeer(args[0]))
            {
                return DBNull.Value;
            }
            // Numbers arriving as INTEGER or REAL are truncated directly: 12.7 gives 12 and -12.7
            // gives -12.
            if (!(args[0] is string))
            {
                return Math.Truncate(Convert.ToDouble(args[0], CultureInfo.InvariantCulture));
            }
            // Text is tried as a number first, so '12.7' gives 12. Only text that is not a number
            // is read as a date and cut to midnight: '2024-03-05 09:15:00' gives '2024-03-05
            // 00:00:00'.
            double? zahl = SQLiteOracleHilfe.AlsZahl(args[0]);
            if (zahl != null)
            {
                return Math.Truncate(zahl.Value);
            }
            DateTime? datum = SQLiteOracleHilfe.AlsDatum(args[0]);
            return datum == null ? (object)DBNull.Value : SQLiteOracleHilfe.AlsSQLiteDatum(datum.Value.Date);
        }
    }

    /// <summary>TRUNC(zahl, stellen) oder TRUNC(datum, format) mit Format YYYY, Q, MM, IW, DD, HH24, MI.</summary>
    [SQLiteFunction(Name = "TRUNC", Arguments = 2, FuncType = FunctionType.Scalar)]
    public class SQLiteTruncFormat : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            if (SQLiteOracleHilfe.IstLeer(args[0]))
            {
                return DBNull.Value;
            }
            double? zahl = SQLiteOracleHilfe.AlsZahl(args[0]);
            if (zahl != null)
            {
                // The digits are shifted by a power of ten, cut, and shifted back. With 2, 3.14159
                // goes 314.159, 314, 3.14; with -2, 1234 goes 12.34, 12, 1200.
                int stellen = (int)(SQLiteOracleHilfe.AlsZahl(args[1]) ?? 0);
                double faktor = Math.Pow(10, stellen);
                return Math.Truncate(zahl.Value * faktor) / faktor;
            }
            DateTime? datum = SQLiteOracleHilfe.AlsDatum(args[0]);
            if (datum == null)
            {
                return DBNull.Value;
            }
            // Text that is not a number is taken as a date and cut to the unit the format names.
            return SQLiteOracleHilfe.AlsSQLiteDatum(SQLiteOracleHilfe.Abschneiden(datum.Value, SQLiteOracleHilfe.AlsText(args[1])));
        }
    }

    /// <summary>ADD_MONTHS(datum, monate); der letzte Tag eines Monats bleibt der letzte Tag.</summary>
    [SQLiteFunction(Name = "ADD_MONTHS", Arguments = 2, FuncType = FunctionType.Scalar)]
    public class SQLiteAddMonths : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            DateTime? datum = SQLiteOracleHilfe.AlsDatum(args[0]);
            double? monate = SQLiteOracleHilfe.AlsZahl(args[1]);
            if (datum == null || monate == null)
            {
                return DBNull.Value;
            }
            DateTime d = datum.Value;
            // Fractional months are cut to whole months. AddMonths already clamps 31 January plus
            // one month to the end of February.
            DateTime ergebnis = d.AddMonths((int)monate.Value);
            if (d.Day == DateTime.DaysInMonth(d.Year, d.Month))
            {
                // A date on the last day of its month moves to the last day of the target month,
                // keeping its time. So 29.02.2024 plus one month gives 31.03.2024, not 29.03.2024.
                ergebnis = new DateTime(ergebnis.Year, ergebnis.Month, DateTime.DaysInMonth(ergebnis.Year, ergebnis.Month)).Add(d.TimeOfDay);
            }
            return SQLiteOracleHilfe.AlsSQLiteDatum(ergebnis);
        }
    }

    /// <summary>ADD_DAYS(datum, tage), entspricht Oracles datum + tage.</summary>
    [SQLiteFunction(Name = "ADD_DAYS", Arguments = 2, FuncType = FunctionType.Scalar)]
    public class SQLiteAddDays : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            DateTime? datum = SQLiteOracleHilfe.AlsDatum(args[0]);
            double? tage = SQLiteOracleHilfe.AlsZahl(args[1]);
            if (datum == null || tage == null)
            {
                return DBNull.Value;
            }
            // Fractions of a day add hours, so 0.5 adds twelve hours.
            return SQLiteOracleHilfe.AlsSQLiteDatum(datum.Value.AddDays(tage.Value));
        }
    }

    /// <summary>TO_DATE(text [, format]).</summary>
    [SQLiteFunction(Name = "TO_DATE", Arguments = -1, FuncType = FunctionType.Scalar)]
    public class SQLiteToDate : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            if (args.Length < 1 || SQLiteOracleHilfe.IstLeer(args[0]))
            {
                return DBNull.Value;
            }
            string text = SQLiteOracleHilfe.AlsText(args[0]).Trim();
            if (args.Length > 1 && !SQLiteOracleHilfe.IstLeer(args[1]))
            {
                DateTime datum;
                // The Oracle format is translated and tried first with the invariant culture for
                // English month and day names, then with German names such as März.
                if (DateTime.TryParseExact(text, SQLiteOracleHilfe.DatumsformatNet(SQLiteOracleHilfe.AlsText(args[1])), CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out datum))
                {
                    return SQLiteOracleHilfe.AlsSQLiteDatum(datum);
                }
                if (DateTime.TryParseExact(text, SQLiteOracleHilfe.DatumsformatNet(SQLiteOracleHilfe.AlsText(args[1])), new CultureInfo("de-DE"), DateTimeStyles.AllowWhiteSpaces, out datum))
                {
                    return SQLiteOracleHilfe.AlsSQLiteDatum(datum);
                }
                // Text that fits neither throws, so the statement fails instead of returning NULL.
                throw new FormatException("TO_DATE: \"" + text + "\" passt nicht zum Format \"" + SQLiteOracleHilfe.AlsText(args[1]) + "\".");
            }
            // Without a format, the text goes through the same exact formats and fallback as every
            // other date argument.
            DateTime? ohneFormat = SQLiteOracleHilfe.AlsDatum(text);
            if (ohneFormat == null)
            {
                throw new FormatException("TO_DATE: \"" + text + "\" ist kein Datum.");
            }
            return SQLiteOracleHilfe.AlsSQLiteDatum(ohneFormat);
        }
    }

    /// <summary>OS_USER(): Anmeldename des Benutzers am Betriebssystem.</summary>
    [SQLiteFunction(Name = "OS_USER", Arguments = 0, FuncType = FunctionType.Scalar)]
    public class SQLiteOS_User : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            // This is the name of the account that runs the program, not the database user.
            return Environment.UserName;
        }
    }

    /// <summary>TO_CHAR(datum oder zahl, format).</summary>
    [SQLiteFunction(Name = "TO_CHAR", Arguments = 2, FuncType = FunctionType.Scalar)]
    public class SQLiteToCharFormatiert : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            if (SQLiteOracleHilfe.IstLeer(args[0]))
            {
                return DBNull.Value;
            }
            string format = SQLiteOracleHilfe.AlsText(args[1]);
            // Without a format, the value is returned as plain text.
            if (string.IsNullOrEmpty(format))
            {
                return SQLiteOracleHilfe.AlsText(args[0]);
            }
            // A format made only of 9, 0, D, G, point and comma, optionally after FM, is a number
            // format. Anything else is read as a date format.
            bool zahlenformat = Regex.IsMatch(format, @"^(FM)?[90DG.,]+$", RegexOptions.IgnoreCase);
            // Text is not taken as a number up front, so a date text with a date format is not
            // misread. With a number format it is parsed after all.
            double? zahl = args[0] is string ? null : SQLiteOracleHilfe.AlsZahl(args[0]);
            if (zahlenformat)
            {
                zahl = zahl ?? SQLiteOracleHilfe.AlsZahl(args[0]);
                if (zahl == null)
                {
                    return DBNull.Value;
                }
                // For example, 1234.5 with FM9G990D00 becomes #,##0.00 and then 1,234.50.
                return zahl.Value.ToString(SQLiteOracleHilfe.ZahlenformatNet(format), CultureInfo.InvariantCulture);
            }
            DateTime? datum = SQLiteOracleHilfe.AlsDatum(args[0]);
            if (datum == null)
            {
                return DBNull.Value;
            }
            // Dates are written with German names, so MONTH gives März.
            return datum.Value.ToString(SQLiteOracleHilfe.DatumsformatNet(format), new CultureInfo("de-DE"));
        }
    }

    /// <summary>TO_CHAR(wert): der Wert als Text.</summary>
    [SQLiteFunction(Name = "TO_CHAR", Arguments = 1, FuncType = FunctionType.Scalar)]
    public class SQLiteToChar : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            if (SQLiteOracleHilfe.IstLeer(args[0]))
            {
                return DBNull.Value;
            }
            if (args[0] is double)
            {
                // Doubles use the round-trip format, so parsing the text back gives the same
                // double.
                return ((double)args[0]).ToString("R", CultureInfo.InvariantCulture);
            }
            return SQLiteOracleHilfe.AlsText(args[0]);
        }
    }

    /// <summary>TO_NUMBER(text); Komma oder Punkt als Dezimaltrenner.</summary>
    [SQLiteFunction(Name = "TO_NUMBER", Arguments = -1, FuncType = FunctionType.Scalar)]
    public class SQLiteToNumber : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            if (args.Length < 1 || SQLiteOracleHilfe.IstLeer(args[0]))
            {
                return DBNull.Value;
            }
            if (!(args[0] is string))
            {
                // Values that already are numbers are returned unchanged.
                return args[0];
            }
            string text = ((string)args[0]).Trim();
            if (text.Length == 0)
            {
                return DBNull.Value;
            }
            // A comma is read as decimal sign, so '1,5' gives 1.5. Text with both point and comma,
            // such as '1.234,5', does not parse and throws.
            double? zahl = SQLiteOracleHilfe.AlsZahl(text.Replace(',', '.'));
            if (zahl == null)
            {
                throw new FormatException("TO_NUMBER: \"" + text + "\" ist keine Zahl.");
            }
            // Whole numbers come back as long so SQLite stores an INTEGER: '42' gives 42, while
            // '42.5' stays a double.
            if (zahl.Value == Math.Truncate(zahl.Value) && Math.Abs(zahl.Value) < long.MaxValue)
            {
                return (long)zahl.Value;
            }
            return zahl.Value;
        }
    }

    /// <summary>SYS_GUID(): 16 zufällige Bytes.</summary>
    [SQLiteFunction(Name = "SYS_GUID", Arguments = 0, FuncType = FunctionType.Scalar)]
    public class SQLiteSysGuid : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            // The value is returned as a byte array, so SQLite stores a BLOB that RAWTOHEX can
            // turn into text.
            return Guid.NewGuid().ToByteArray();
        }
    }

    /// <summary>RAWTOHEX(bytes): Hex-Text in Großbuchstaben.</summary>
    [SQLiteFunction(Name = "RAWTOHEX", Arguments = 1, FuncType = FunctionType.Scalar)]
    public class SQLiteRawToHex : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            if (SQLiteOracleHilfe.IstLeer(args[0]))
            {
                return DBNull.Value;
            }
            // Text is converted through its UTF-8 bytes: 'AB' gives 41-42 from BitConverter, and
            // with the dashes removed, 4142.
            byte[] bytes = args[0] as byte[] ?? Encoding.UTF8.GetBytes(SQLiteOracleHilfe.AlsText(args[0]));
            return BitConverter.ToString(bytes).Replace("-", "");
        }
    }
}
