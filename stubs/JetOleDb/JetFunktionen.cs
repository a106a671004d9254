// Ersatz für die Access-Datenbank-Engine (Jet/ACE): die VBA-/Jet-Funktionen der Abfragen als SQLite-Funktionen (JET_<NAME>).
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace JetOleDb
{
    /// <summary>Umwandlungen zwischen Jet-Werten und dem, was in der SQLite-Datei steht.</summary>
    internal static class JetWerte
    {
        /// <summary>So stehen Datumswerte in der Datei (Text, wie System.Data.SQLite ihn liest).</summary>
        internal const string DatumsFormat = "yyyy-MM-dd HH:mm:ss";

        internal static string DatumText(DateTime d)
        {
            return d.ToString(DatumsFormat, CultureInfo.InvariantCulture);
        }

        static readonly string[] IsoFormate =
        {
            "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm:ss.FFFFFFF",
            "yyyy-MM-dd HH:mm", "yyyy-MM-ddTHH:mm:ss.FFFFFFFK", "yyyy-MM-dd HH:mm:ss.FFFFFFFK",
        };

        internal static bool AlsDatum(object o, out DateTime d)
        {
            d = DateTime.MinValue;
            if (o == null || o is DBNull) return false;
            if (o is DateTime dt) { d = dt; return true; }
            if (o is long || o is int || o is double)
            {
                // Jet: Zahl = Tage seit 30.12.1899
                try { d = DateTime.FromOADate(Convert.ToDouble(o, CultureInfo.InvariantCulture)); return true; } catch { return false; }
            }
            string s = Convert.ToString(o, CultureInfo.InvariantCulture).Trim();
            if (s.Length == 0) return false;
            if (DateTime.TryParseExact(s, IsoFormate, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return true;
            if (DateTime.TryParse(s, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out d)) return true;
            // Besides the current culture, text is also tried as a German and an invariant date;
            // VBA's CDate reads it in the system locale only, so text that fails there can still
            // give a date here.
            if (DateTime.TryParse(s, CultureInfo.GetCultureInfo("de-DE"), DateTimeStyles.AllowWhiteSpaces, out d)) return true;
            if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out d)) return true;
            return false;
        }

        internal static bool AlsZahl(object o, out double z)
        {
            z = 0;
            if (o == null || o is DBNull) return false;
            if (o is long || o is int || o is double || o is decimal || o is float || o is short || o is byte)
            {
                z = Convert.ToDouble(o, CultureInfo.InvariantCulture);
                return true;
            }
            if (o is bool b) { z = b ? -1 : 0; return true; }
            string s = Convert.ToString(o, CultureInfo.InvariantCulture).Trim();
            if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out z)) return true;
            if (double.TryParse(s, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out z)) return true;
            return false;
        }

        internal static string AlsText(object o)
        {
            if (o == null || o is DBNull) return null;
            // Doubles use the round-trip format with up to 17 significant digits, so 0.1 + 0.2
            // gives 0.30000000000000004, where VBA's CStr rounds to 15 digits and gives 0.3.
            if (o is double d) return d.ToString("R", CultureInfo.CurrentCulture);
            if (o is byte[] bytes) return Encoding.Unicode.GetString(bytes);
            return Convert.ToString(o, CultureInfo.CurrentCulture);
        }

        internal static bool IstNull(object o) { return o == null || o is DBNull; }

        internal static bool Wahr(object o)
        {
            if (IstNull(o)) return false;
            if (AlsZahl(o, out double z)) return z != 0;
            // Other text counts as false unless it reads true, wahr or yes; VBA's CBool raises a
            // type mismatch for text it cannot read as a number or a truth value.
            string s = o.ToString();
            if (s.Equals("true", StringComparison.OrdinalIgnoreCase) || s.Equals("wahr", StringComparison.OrdinalIgnoreCase) || s.Equals("yes", StringComparison.OrdinalIgnoreCase)) return true;
            return false;
        }

        /// <summary>Rückgabewert einer Funktion: nur long, double, string, byte[] oder DBNull.</summary>
        internal static object Rueck(object o)
        {
            if (o == null || o is DBNull) return DBNull.Value;
            if (o is bool b) return b ? -1L : 0L;
            if (o is int i) return (long)i;
            if (o is short sh) return (long)sh;
            if (o is byte by) return (long)by;
            if (o is float f) return (double)f;
            if (o is decimal m) return (double)m;
            if (o is DateTime d) return DatumText(d);
            if (o is Guid g) return g.ToString("B").ToUpperInvariant();
            return o;
        }
    }

    /// <summary>Eine Skalarfunktion über einen Delegaten.</summary>
    internal sealed class JetSkalar : SQLiteFunction
    {
        readonly Func<object[], object> m_F;
        public JetSkalar(Func<object[], object> f) { m_F = f; }
        public override object Invoke(object[] args) { return JetWerte.Rueck(m_F(args)); }
    }

    /// <summary>Eine Aggregatfunktion: sammelt die Werte einer Gruppe und rechnet am Ende.</summary>
    internal sealed class JetAggregat : SQLiteFunction
    {
        readonly Func<List<object>, object> m_F;
        public JetAggregat(Func<List<object>, object> f) { m_F = f; }
        public override void Step(object[] args, int stepNumber, ref object contextData)
        {
            var l = contextData as List<object>;
            if (l == null) { l = new List<object>(); contextData = l; }
            l.Add(args.Length > 0 ? args[0] : null);
        }
        public override object Final(object contextData)
        {
            return JetWerte.Rueck(m_F((contextData as List<object>) ?? new List<object>()));
        }
    }

    /// <summary>
    /// Textvergleich wie Jet: ohne Groß-/Kleinschreibung, auch bei Umlauten (ersetzt NOCASE dieser Verbindung). Sonst nach
    /// Zeichencode wie SQLites eigenes NOCASE: danach sind die Indizes der Datei sortiert, auch die von anderen
    /// SQLite-Programmen geschriebenen; eine andere Reihenfolge (Ü bei U) ließe die Suche im Index Zeilen verfehlen.
    /// </summary>
    internal sealed class JetVergleich : SQLiteFunction
    {
        public override int Compare(string param1, string param2)
        {
            return string.CompareOrdinal(param1.ToLowerInvariant(), param2.ToLowerInvariant());
        }
    }

    /// <summary>
    /// Vergleich der GUID-Spalten (COLLATE JETGUID): Jet vergleicht dort GUIDs, der Code schreibt sie als "{7A…}" und als
    /// "7a…" (Guid.ToString); beide Formen in jeder Schreibweise sind derselbe Wert.
    /// </summary>
    internal sealed class JetGuidVergleich : SQLiteFunction
    {
        public override int Compare(string param1, string param2)
        {
            return string.CompareOrdinal(Form(param1), Form(param2));
        }

        static string Form(string s)
        {
            string t = s.Trim('{', '}');
            return t.Length == 36 ? "{" + t.ToUpperInvariant() + "}" : s.ToUpperInvariant();
        }
    }

    internal static class JetFunktionen
    {
        static readonly Dictionary<string, Regex> LikeMuster = new Dictionary<string, Regex>();

        /// <summary>LIKE wie Jet über OLE DB (ANSI-92): % und _, [abc], [!abc]; ohne Groß-/Kleinschreibung, auch bei Umlauten.</summary>
        static object Like(object[] a)
        {
            if (N(a, 0) || N(a, 1)) return null;
            string muster = S(a, 0);
            string esc = a.Length > 2 ? S(a, 2) : null;
            string schluessel = muster + "\u0001" + esc;
            Regex re;
            lock (LikeMuster)
            {
                if (!LikeMuster.TryGetValue(schluessel, out re))
                {
                    var sb = new StringBuilder("^");
                    for (int i = 0; i < muster.Length; i++)
                    {
                        char c = muster[i];
                        if (esc != null && esc.Length == 1 && c == esc[0] && i + 1 < muster.Length) { sb.Append(Regex.Escape(muster[++i].ToString())); continue; }
                        if (c == '%') sb.Append(".*");
                        else if (c == '_') sb.Append('.');
                        else if (c == '[')
                        {
                            int e = muster.IndexOf(']', i + 1);
                            if (e < 0) { sb.Append("\\["); continue; }
                            string inhalt = muster.Substring(i + 1, e - i - 1);
                            bool nicht = inhalt.StartsWith("!") || inhalt.StartsWith("^");
                            if (nicht) inhalt = inhalt.Substring(1);
                            sb.Append('[').Append(nicht ? "^" : "").Append(inhalt.Replace("\\", "\\\\").Replace("[", "\\[")).Append(']');
                            i = e;
                        }
                        else sb.Append(Regex.Escape(c.ToString()));
                    }
                    sb.Append('$');
                    re = new Regex(sb.ToString(), RegexOptions.IgnoreCase | RegexOptions.CultureInvariant | RegexOptions.Singleline);
                    if (LikeMuster.Count > 500) LikeMuster.Clear();
                    LikeMuster[schluessel] = re;
                }
            }
            return re.IsMatch(S(a, 1)) ? 1L : 0L;
        }

        static object A(object[] a, int i) { return i < a.Length ? a[i] : null; }
        static string S(object[] a, int i) { return JetWerte.AlsText(A(a, i)); }
        static bool N(object[] a, int i) { return JetWerte.IstNull(A(a, i)); }
        /// <summary>
        /// Text that is not a number gives 0, because the result of AlsZahl is not checked; VBA's
        /// CDbl and CLng raise a type mismatch there.
        /// </summary>
        static double D(object[] a, int i) { JetWerte.AlsZahl(A(a, i), out double z); return z; }
        /// <summary>
        /// Rounds half to even like VBA's CLng (2.5 gives 2, 3.5 gives 4) but checks no range, so
        /// CINT and CBYTE return 40000 or 300 where VBA raises an overflow.
        /// </summary>
        static long L(object[] a, int i) { return (long)Math.Round(D(a, i), MidpointRounding.ToEven); }

        static object Datum(object[] a, int i, Func<DateTime, object> f)
        {
            // A value that is not a date gives null, where VBA's CDate or Year raise a type
            // mismatch.
            if (!JetWerte.AlsDatum(A(a, i), out DateTime d)) return null;
            return f(d);
        }

        /// <summary>Meldet alle Jet-Funktionen an einer geöffneten SQLite-Verbindung an.</summary>
        internal static void Anmelden(SQLiteConnection con)
        {
            foreach (var f in Skalare) con.BindFunction(new SQLiteFunctionAttribute("JET_" + f.Key, -1, FunctionType.Scalar), new JetSkalar(f.Value));
            foreach (var f in Aggregate) con.BindFunction(new SQLiteFunctionAttribute("JET_" + f.Key, 1, FunctionType.Aggregate), new JetAggregat(f.Value));
            con.BindFunction(new SQLiteFunctionAttribute("NOCASE", 0, FunctionType.Collation), new JetVergleich());
            con.BindFunction(new SQLiteFunctionAttribute("JETGUID", 0, FunctionType.Collation), new JetGuidVergleich());
            con.BindFunction(new SQLiteFunctionAttribute("like", 2, FunctionType.Scalar), new JetSkalar(Like));
            con.BindFunction(new SQLiteFunctionAttribute("like", 3, FunctionType.Scalar), new JetSkalar(Like));
            con.BindFunction(new SQLiteFunctionAttribute("JET_CONCAT", -1, FunctionType.Scalar), new JetSkalar(a => string.Concat(a.Select(x => JetWerte.AlsText(x) ?? ""))));
        }

        static readonly Dictionary<string, Func<List<object>, object>> Aggregate = new Dictionary<string, Func<List<object>, object>>
        {
            { "FIRST", l => l.Count > 0 ? l[0] : null },
            { "LAST", l => l.Count > 0 ? l[l.Count - 1] : null },
            { "STDEV", l => Streuung(l, true, true) },
            { "STDEVP", l => Streuung(l, false, true) },
            { "VAR", l => Streuung(l, true, false) },
            { "VARP", l => Streuung(l, false, false) },
        };

        static object Streuung(List<object> l, bool stichprobe, bool wurzel)
        {
            var z = l.Where(x => !JetWerte.IstNull(x)).Select(x => { JetWerte.AlsZahl(x, out double d); return d; }).ToList();
            int n = z.Count;
            if (n == 0 || (stichprobe && n < 2)) return null;
            double m = z.Average();
            double v = z.Sum(x => (x - m) * (x - m)) / (stichprobe ? n - 1 : n);
            return wurzel ? Math.Sqrt(v) : v;
        }

        static readonly Dictionary<string, Func<object[], object>> Skalare = new Dictionary<string, Func<object[], object>>
        {
            { "PLUS", a => Rechnen(A(a, 0), A(a, 1), true) },
            { "MINUS", a => Rechnen(A(a, 0), A(a, 1), false) },
            { "IIF", a => JetWerte.Wahr(A(a, 0)) ? A(a, 1) : A(a, 2) },
            { "NZ", a => !N(a, 0) ? A(a, 0) : a.Length > 1 ? A(a, 1) : "" },
            { "ISNULL", a => N(a, 0) ? -1L : 0L },
            { "ISNUMERIC", a => !N(a, 0) && JetWerte.AlsZahl(A(a, 0), out double _) ? -1L : 0L },
            { "ISDATE", a => !N(a, 0) && JetWerte.AlsDatum(A(a, 0), out DateTime _) ? -1L : 0L },
            { "MID", a =>
                {
                    if (N(a, 0)) return null;
                    string s = S(a, 0);
                    int start = (int)L(a, 1) - 1;
                    if (start >= s.Length) return "";
                    // A start below 1 is moved to the first character and a negative length gives
                    // an empty string; VBA's Mid raises an invalid procedure call for both, as
                    // Left and Right do for a negative length, which is clamped to 0 here.
                    if (start < 0) start = 0;
                    int len = a.Length > 2 && !N(a, 2) ? (int)L(a, 2) : s.Length - start;
                    return s.Substring(start, Math.Max(0, Math.Min(len, s.Length - start)));
                } },
            { "LEFT", a => N(a, 0) ? null : S(a, 0).Substring(0, (int)Math.Min(Math.Max(0, L(a, 1)), S(a, 0).Length)) },
            { "RIGHT", a =>
                {
                    if (N(a, 0)) return null;
                    string s = S(a, 0);
                    int n = (int)Math.Min(Math.Max(0, L(a, 1)), s.Length);
                    return s.Substring(s.Length - n);
                } },
            { "LEN", a => N(a, 0) ? (object)null : (long)S(a, 0).Length },
            { "INSTR", a =>
                {
                    // InStr([start,] s1, s2 [, compare]); Vergleich in Abfragen ohne Groß-/Kleinschreibung
                    int start = 1, i = 0;
                    if (a.Length >= 3) { start = (int)L(a, 0); i = 1; }
                    if (N(a, i) || N(a, i + 1)) return null;
                    bool binaer = a.Length >= 4 && L(a, 3) == 0;
                    string s1 = S(a, i), s2 = S(a, i + 1);
                    if (start > s1.Length + 1) return 0L;
                    // A start below 1 searches from the first character, where VBA's InStr raises
                    // an invalid procedure call.
                    return (long)(s1.IndexOf(s2, Math.Max(0, start - 1), binaer ? StringComparison.Ordinal : StringComparison.CurrentCultureIgnoreCase) + 1);
                } },
            { "INSTRREV", a =>
                {
                    if (N(a, 0) || N(a, 1)) return null;
                    string s1 = S(a, 0), s2 = S(a, 1);
                    int start = a.Length > 2 ? (int)L(a, 2) : -1;
                    if (start < 0 || start > s1.Length) start = s1.Length;
                    if (s1.Length == 0) return 0L;
                    return (long)(s1.LastIndexOf(s2, Math.Max(0, start - 1), StringComparison.CurrentCultureIgnoreCase) + 1);
                } },
            { "UCASE", a => N(a, 0) ? null : S(a, 0).ToUpper(CultureInfo.CurrentCulture) },
            { "LCASE", a => N(a, 0) ? null : S(a, 0).ToLower(CultureInfo.CurrentCulture) },
            { "STRREVERSE", a => N(a, 0) ? null : new string(S(a, 0).Reverse().ToArray()) },
            { "FORMAT", a => Formatieren(A(a, 0), a.Length > 1 ? S(a, 1) : null) },
            { "CSTR", a => N(a, 0) ? null : S(a, 0) },
            { "CVAR", a => A(a, 0) },
            { "CLNG", a => N(a, 0) ? (object)null : L(a, 0) },
            { "CINT", a => N(a, 0) ? (object)null : L(a, 0) },
            { "CBYTE", a => N(a, 0) ? (object)null : L(a, 0) },
            { "CDBL", a => N(a, 0) ? (object)null : D(a, 0) },
            { "CSNG", a => N(a, 0) ? (object)null : D(a, 0) },
            { "CCUR", a => N(a, 0) ? (object)null : Math.Round(D(a, 0), 4) },
            { "CDEC", a => N(a, 0) ? (object)null : D(a, 0) },
            { "CBOOL", a => N(a, 0) ? (object)null : (JetWerte.Wahr(A(a, 0)) ? -1L : 0L) },
            { "CDATE", a => Datum(a, 0, d => d) },
            { "DATEVALUE", a => Datum(a, 0, d => d.Date) },
            { "TIMEVALUE", a => Datum(a, 0, d => new DateTime(1899, 12, 30) + d.TimeOfDay) },
            { "VAL", a =>
                {
                    // Null gives 0 here, where VBA's Val raises an invalid use of Null.
                    if (N(a, 0)) return 0.0;
                    // Only decimal notation is read; VBA's Val also reads &H and &O prefixes, so
                    // &HFF gives 255 there and 0 here.
                    var m = Regex.Match(S(a, 0).Replace(" ", "").Replace("\t", ""), @"^[+-]?(\d+\.?\d*|\.\d+)([eEdD][+-]?\d+)?");
                    double z;
                    double.TryParse(m.Value.Replace('d', 'e').Replace('D', 'e'), NumberStyles.Float, CultureInfo.InvariantCulture, out z);
                    return z;
                } },
            { "STR", a => N(a, 0) ? null : (D(a, 0) >= 0 ? " " : "") + D(a, 0).ToString("R", CultureInfo.InvariantCulture) },
            { "YEAR", a => Datum(a, 0, d => (long)d.Year) },
            { "MONTH", a => Datum(a, 0, d => (long)d.Month) },
            { "DAY", a => Datum(a, 0, d => (long)d.Day) },
            { "HOUR", a => Datum(a, 0, d => (long)d.Hour) },
            { "MINUTE", a => Datum(a, 0, d => (long)d.Minute) },
            { "SECOND", a => Datum(a, 0, d => (long)d.Second) },
            { "WEEKDAY", a => Datum(a, 0, d => (long)Wochentag(d, a.Length > 1 ? (int)L(a, 1) : 1)) },
            { "MONTHNAME", a => N(a, 0) ? null : CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName((int)L(a, 0)) },
            { "WEEKDAYNAME", a => N(a, 0) ? null : CultureInfo.CurrentCulture.DateTimeFormat.GetDayName((DayOfWeek)(((int)L(a, 0)) % 7 == 0 ? 6 : ((int)L(a, 0)) - 1)) },
            { "DATEADD", a => Datum(a, 2, d => DatumAddieren(S(a, 0), L(a, 1), d)) },
            { "DATEDIFF", a =>
                {
                    if (!JetWerte.AlsDatum(A(a, 1), out DateTime d1) || !JetWerte.AlsDatum(A(a, 2), out DateTime d2)) return null;
                    // A fourth argument, the first day of the week, is ignored, so ww always
                    // counts Sunday boundaries, as VBA does only by default.
                    return DatumDifferenz(S(a, 0), d1, d2);
                } },
            { "DATEPART", a => Datum(a, 1, d => DatumTeil(S(a, 0), d)) },
            { "DATESERIAL", a =>
                {
                    if (N(a, 0) || N(a, 1) || N(a, 2)) return null;
                    // The year is taken as given, so a year of 5 stays year 5 and year 0 throws,
                    // while VBA maps 0 to 29 onto 2000 to 2029 and 30 to 99 onto 1930 to 1999.
                    return new DateTime((int)L(a, 0), 1, 1).AddMonths((int)L(a, 1) - 1).AddDays(L(a, 2) - 1);
                } },
            { "TIMESERIAL", a => new DateTime(1899, 12, 30).AddHours(L(a, 0)).AddMinutes(L(a, 1)).AddSeconds(L(a, 2)) },
            { "NOW", a => DateTime.Now },
            { "GENGUID", a => Guid.NewGuid() },
            { "DATE", a => DateTime.Today },
            { "TIME", a => new DateTime(1899, 12, 30) + DateTime.Now.TimeOfDay },
            { "INT", a => N(a, 0) ? (object)null : Math.Floor(D(a, 0)) },
            { "FIX", a => N(a, 0) ? (object)null : Math.Truncate(D(a, 0)) },
            { "SGN", a => N(a, 0) ? (object)null : (long)Math.Sign(D(a, 0)) },
            { "SQR", a => N(a, 0) ? (object)null : Math.Sqrt(D(a, 0)) },
            { "CHR", a => N(a, 0) ? null : ((char)L(a, 0)).ToString() },
            { "CHRW", a => N(a, 0) ? null : ((char)L(a, 0)).ToString() },
            { "ASC", a => N(a, 0) || S(a, 0).Length == 0 ? (object)null : (long)S(a, 0)[0] },
            { "ASCW", a => N(a, 0) || S(a, 0).Length == 0 ? (object)null : (long)S(a, 0)[0] },
            { "SPACE", a => new string(' ', (int)Math.Max(0, L(a, 0))) },
            { "STRING", a =>
                {
                    if (N(a, 1)) return null;
                    object c = A(a, 1);
                    // An empty character argument becomes a space, where VBA's String raises an
                    // invalid procedure call.
                    char z = c is long || c is double ? (char)L(a, 1) : (S(a, 1) + " ")[0];
                    return new string(z, (int)Math.Max(0, L(a, 0)));
                } },
            { "STRCOMP", a =>
                {
                    if (N(a, 0) || N(a, 1)) return null;
                    bool binaer = a.Length > 2 && L(a, 2) == 0;
                    return (long)Math.Sign(string.Compare(S(a, 0), S(a, 1), binaer ? StringComparison.Ordinal : StringComparison.CurrentCultureIgnoreCase));
                } },
            { "SWITCH", a =>
                {
                    for (int i = 0; i + 1 < a.Length; i += 2) if (JetWerte.Wahr(a[i])) return a[i + 1];
                    return null;
                } },
            { "CHOOSE", a =>
                {
                    long i = L(a, 0);
                    return i >= 1 && i < a.Length ? a[i] : null;
                } },
        };

        static readonly Regex DatumsText = new Regex(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d$");

        static bool IstZahl(object o) { return o is long || o is double; }

        /// <summary>+ und - wie Jet: Datum ± Tage, Datum - Datum = Tage, Text + Text = Verkettung, sonst Zahlen.</summary>
        static object Rechnen(object x, object y, bool plus)
        {
            if (JetWerte.IstNull(x) || JetWerte.IstNull(y)) return null;
            if (x is long lx && y is long ly) return plus ? lx + ly : lx - ly;
            bool dx = x is string sx && DatumsText.IsMatch(sx);
            bool dy = y is string sy && DatumsText.IsMatch(sy);
            if (dx && !dy && JetWerte.AlsZahl(y, out double tage) && JetWerte.AlsDatum(x, out DateTime d1))
            {
                return d1.AddDays(plus ? tage : -tage);
            }
            if (dy && !dx && plus && JetWerte.AlsZahl(x, out double tage2) && JetWerte.AlsDatum(y, out DateTime d2))
            {
                return d2.AddDays(tage2);
            }
            if (dx && dy && !plus && JetWerte.AlsDatum(x, out DateTime a1) && JetWerte.AlsDatum(y, out DateTime a2))
            {
                return (a1 - a2).TotalDays;
            }
            if (plus && x is string t1 && y is string t2) return t1 + t2;
            if (JetWerte.AlsZahl(x, out double zx) && JetWerte.AlsZahl(y, out double zy))
            {
                double z = plus ? zx + zy : zx - zy;
                if (z == Math.Floor(z) && Math.Abs(z) < 9e15 && !(x is double) && !(y is double) && !(x is string sx2 && sx2.Contains(".")) && !(y is string sy2 && sy2.Contains("."))) return (long)z;
                return z;
            }
            if (plus) return JetWerte.AlsText(x) + JetWerte.AlsText(y);
            throw new InvalidOperationException("Datentypen in Kriterienausdruck unverträglich.");
        }

        static int Wochentag(DateTime d, int ersterTag)
        {
            // Weekday: 1 = Sonntag bei ersterTag 1 (vbSunday)
            if (ersterTag < 1) ersterTag = 1;
            int w = (int)d.DayOfWeek + 1;
            return ((w - ersterTag + 7) % 7) + 1;
        }

        static DateTime DatumAddieren(string intervall, long n, DateTime d)
        {
            switch ((intervall ?? "").ToLowerInvariant())
            {
                case "yyyy": return d.AddYears((int)n);
                case "q": return d.AddMonths((int)n * 3);
                case "m": return d.AddMonths((int)n);
                case "y":
                case "d":
                case "w": return d.AddDays(n);
                case "ww": return d.AddDays(7 * n);
                case "h": return d.AddHours(n);
                case "n": return d.AddMinutes(n);
                case "s": return d.AddSeconds(n);
                default: throw new ArgumentException("Ungültiger Prozeduraufruf oder ungültiges Argument");
            }
        }

        static long DatumDifferenz(string intervall, DateTime d1, DateTime d2)
        {
            switch ((intervall ?? "").ToLowerInvariant())
            {
                case "yyyy": return d2.Year - d1.Year;
                case "q": return (d2.Year * 4 + (d2.Month - 1) / 3) - (d1.Year * 4 + (d1.Month - 1) / 3);
                case "m": return (d2.Year * 12 + d2.Month) - (d1.Year * 12 + d1.Month);
                case "y":
                case "d": return (long)(d2.Date - d1.Date).TotalDays;
                case "w": return (long)((d2.Date - d1.Date).TotalDays / 7);
                case "ww": return (long)Math.Floor(((d2.Date.AddDays(-(int)d2.DayOfWeek)) - d1.Date.AddDays(-(int)d1.DayOfWeek)).TotalDays / 7);
                case "h": return (long)Math.Floor((new DateTime(d2.Year, d2.Month, d2.Day, d2.Hour, 0, 0) - new DateTime(d1.Year, d1.Month, d1.Day, d1.Hour, 0, 0)).TotalHours);
                case "n": return (long)Math.Floor((d2.AddSeconds(-d2.Second) - d1.AddSeconds(-d1.Second)).TotalMinutes);
                case "s": return (long)(d2 - d1).TotalSeconds;
                default: throw new ArgumentException("Ungültiger Prozeduraufruf oder ungültiges Argument");
            }
        }

        static long DatumTeil(string intervall, DateTime d)
        {
            switch ((intervall ?? "").ToLowerInvariant())
            {
                case "yyyy": return d.Year;
                case "q": return (d.Month - 1) / 3 + 1;
                case "m": return d.Month;
                case "y": return d.DayOfYear;
                case "d": return d.Day;
                // w always counts from Sunday, because DATEPART passes no first-day argument on;
                // VBA honours its optional firstdayofweek argument.
                case "w": return Wochentag(d, 1);
                case "ww": return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(d, CalendarWeekRule.FirstDay, DayOfWeek.Sunday);
                case "h": return d.Hour;
                case "n": return d.Minute;
                case "s": return d.Second;
                default: throw new ArgumentException("Ungültiger Prozeduraufruf oder ungültiges Argument");
            }
        }

        /// <summary>Format(wert, format) mit den benannten und den üblichen selbst definierten VBA-Formaten.</summary>
        internal static object Formatieren(object wert, string format)
        {
            if (JetWerte.IstNull(wert)) return null;
            var kultur = CultureInfo.CurrentCulture;
            if (string.IsNullOrEmpty(format)) return JetWerte.AlsText(wert);
            bool istDatumsText = wert is string s0 && Regex.IsMatch(s0, @"^\d{4}-\d\d-\d\d( \d\d:\d\d:\d\d)?$");
            switch (format.ToLowerInvariant())
            {
                case "general date": return JetWerte.AlsDatum(wert, out DateTime gd) ? gd.ToString(gd.TimeOfDay == TimeSpan.Zero ? "d" : "G", kultur) : JetWerte.AlsText(wert);
                case "long date": return JetWerte.AlsDatum(wert, out DateTime ld) ? ld.ToString("D", kultur) : JetWerte.AlsText(wert);
                case "medium date": return JetWerte.AlsDatum(wert, out DateTime md) ? md.ToString("dd-MMM-yy", kultur) : JetWerte.AlsText(wert);
                case "short date": return JetWerte.AlsDatum(wert, out DateTime sd) ? sd.ToString("d", kultur) : JetWerte.AlsText(wert);
                case "long time": return JetWerte.AlsDatum(wert, out DateTime lt) ? lt.ToString("T", kultur) : JetWerte.AlsText(wert);
                case "medium time": return JetWerte.AlsDatum(wert, out DateTime mt) ? mt.ToString("hh:mm tt", kultur) : JetWerte.AlsText(wert);
                case "short time": return JetWerte.AlsDatum(wert, out DateTime st) ? st.ToString("HH:mm", kultur) : JetWerte.AlsText(wert);
                case "general number": return JetWerte.AlsZahl(wert, out double gn) ? gn.ToString(kultur) : JetWerte.AlsText(wert);
                case "currency": return JetWerte.AlsZahl(wert, out double cu) ? cu.ToString("C", kultur) : JetWerte.AlsText(wert);
                case "fixed": return JetWerte.AlsZahl(wert, out double fi) ? fi.ToString("F2", kultur) : JetWerte.AlsText(wert);
                case "standard": return JetWerte.AlsZahl(wert, out double sn) ? sn.ToString("N2", kultur) : JetWerte.AlsText(wert);
                case "percent": return JetWerte.AlsZahl(wert, out double pc) ? (pc * 100).ToString("F2", kultur) + "%" : JetWerte.AlsText(wert);
                case "scientific": return JetWerte.AlsZahl(wert, out double sc) ? sc.ToString("0.00E+00", kultur) : JetWerte.AlsText(wert);
                case "yes/no": return JetWerte.Wahr(wert) ? "Yes" : "No";
                case "true/false": return JetWerte.Wahr(wert) ? "True" : "False";
                case "on/off": return JetWerte.Wahr(wert) ? "On" : "Off";
            }
            if (format == ">" ) return JetWerte.AlsText(wert).ToUpper(kultur);
            if (format == "<") return JetWerte.AlsText(wert).ToLower(kultur);
            bool zahlenFormat = Regex.IsMatch(format, @"^[0#.,%E+\-\s;\\""\w€$]*$") && (format.IndexOf('0') >= 0 || format.IndexOf('#') >= 0);
            if (zahlenFormat && JetWerte.AlsZahl(wert, out double z) && !istDatumsText)
            {
                return z.ToString(format, kultur);
            }
            if (JetWerte.AlsDatum(wert, out DateTime d))
            {
                return d.ToString(DatumsFormatNet(format), kultur);
            }
            return JetWerte.AlsText(wert);
        }

        /// <summary>VBA-Datumsformat (m = Monat, n = Minute, AM/PM) in ein .NET-Format.</summary>
        static string DatumsFormatNet(string vb)
        {
            var sb = new StringBuilder();
            bool nachStunde = false;
            for (int i = 0; i < vb.Length; )
            {
                char c = vb[i];
                int n = 1;
                while (i + n < vb.Length && char.ToLowerInvariant(vb[i + n]) == char.ToLowerInvariant(c)) n++;
                string lauf = vb.Substring(i, n);
                switch (char.ToLowerInvariant(c))
                {
                    // A single y becomes a two-digit year, where in VBA y is the day of the year.
                    case 'y': sb.Append(n <= 2 ? "yy" : "yyyy"); break;
                    // Runs longer than four are cut to dddd, the weekday name, where VBA's ddddd
                    // and dddddd print the short and the long date.
                    case 'd': sb.Append(new string('d', Math.Min(n, 4))); break;
                    case 'm':
                        sb.Append(nachStunde && n <= 2 ? new string('m', n) : new string('M', Math.Min(n, 4)));
                        break;
                    // h always becomes the 24-hour H, so with AM/PM 13:30 prints as 13:30 PM,
                    // where VBA switches to the 12-hour clock and gives 1:30 PM.
                    case 'h': sb.Append(new string('H', Math.Min(n, 2))); nachStunde = true; i += n; continue;
                    case 'n': sb.Append(new string('m', Math.Min(n, 2))); break;
                    case 's': sb.Append(new string('s', Math.Min(n, 2))); break;
                    // q passes through as a literal letter, because .NET date formats have no
                    // quarter; VBA prints the quarter number 1 to 4.
                    case 'q': sb.Append(lauf); break;
                    case '"':
                        int e = vb.IndexOf('"', i + 1);
                        if (e < 0) e = vb.Length - 1;
                        sb.Append('\'').Append(vb.Substring(i + 1, e - i - 1)).Append('\'');
                        i = e + 1;
                        continue;
                    case '\\':
                        if (i + 1 < vb.Length) sb.Append('\\').Append(vb[i + 1]);
                        i += 2;
                        continue;
                    default:
                        if (vb.Substring(i).StartsWith("AM/PM", StringComparison.OrdinalIgnoreCase)) { sb.Append("tt"); i += 5; continue; }
                        // Other letters are escaped and printed as they stand, even those VBA
                        // gives a meaning, such as c for the general date.
                        if (char.IsLetter(c)) sb.Append('\\').Append(c);
                        else sb.Append(c);
                        i += 1;
                        continue;
                }
                if (char.ToLowerInvariant(c) != 'm' && char.ToLowerInvariant(c) != 'n' && char.ToLowerInvariant(c) != 's') nachStunde = false;
                i += n;
            }
            return sb.ToString();
        }
    }
}
