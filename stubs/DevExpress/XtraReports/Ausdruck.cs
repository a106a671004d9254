// Ersatz für die Ausdruckssprache der DevExpress-Berichte (FilterString, CalculatedField.Expression,
// FormattingRule.Condition, ExpressionBinding): Felder in [..], Texte in '..', ? für null, Vergleiche, Rechnen,
// And/Or/Not, In (...), und die Funktionen Iif, Concat, IsNull, IsNullOrEmpty, Trim, Len, Upper, Lower, ToStr,
// Substring, Contains, StartsWith, EndsWith, Now, Today.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace DevExpress.XtraReports.UI
{
    internal class Ausdruck
    {
        private readonly string _text;
        private readonly Func<string, object> _feld;
        private int _pos;

        private Ausdruck(string text, Func<string, object> feld)
        {
            _text = text ?? string.Empty;
            _feld = feld;
        }

        /// <summary>Wertet einen Ausdruck aus; Felder ("[a].[b]" als "a.b") liefert die übergebene Funktion.</summary>
        public static object Auswerten(string text, Func<string, object> feld)
        {
            if (string.IsNullOrWhiteSpace(text))
                return null;
            var a = new Ausdruck(text, feld);
            object wert = a.Oder();
            a.Leer();
            if (a._pos < a._text.Length)
                throw new FormatException("Ausdruck nicht lesbar ab Stelle " + a._pos + ": " + text);
            return wert;
        }

        /// <summary>Wertet eine Bedingung aus (leer gilt als erfüllt).</summary>
        public static bool Bedingung(string text, Func<string, object> feld)
        {
            if (string.IsNullOrWhiteSpace(text))
                return true;
            return Wahr(Auswerten(text, feld));
        }

        internal static bool Wahr(object wert)
        {
            if (wert == null || wert == DBNull.Value)
                return false;
            if (wert is bool b)
                return b;
            if (wert is string s)
                return s.Length > 0 && !s.Equals("false", StringComparison.OrdinalIgnoreCase);
            try { return Convert.ToDouble(wert, CultureInfo.InvariantCulture) != 0; }
            catch (Exception) { return true; }
        }

        private void Leer()
        {
            while (_pos < _text.Length && char.IsWhiteSpace(_text[_pos]))
                _pos++;
        }

        private bool Nimm(string zeichen)
        {
            Leer();
            if (string.Compare(_text, _pos, zeichen, 0, zeichen.Length, StringComparison.Ordinal) == 0)
            {
                _pos += zeichen.Length;
                return true;
            }
            return false;
        }

        /// <summary>Nimmt ein Schlüsselwort (And, Or, Not, In), wenn es als ganzes Wort folgt.</summary>
        private bool Wort(string wort)
        {
            Leer();
            int ende = _pos + wort.Length;
            if (ende > _text.Length || string.Compare(_text, _pos, wort, 0, wort.Length, StringComparison.OrdinalIgnoreCase) != 0)
                return false;
            if (ende < _text.Length && (char.IsLetterOrDigit(_text[ende]) || _text[ende] == '_'))
                return false;
            _pos = ende;
            return true;
        }

        private object Oder()
        {
            object links = Und();
            while (Wort("Or") || Nimm("||"))
            {
                object rechts = Und();
                links = Wahr(links) || Wahr(rechts);
            }
            return links;
        }

        private object Und()
        {
            object links = Nicht();
            while (Wort("And") || Nimm("&&"))
            {
                object rechts = Nicht();
                links = Wahr(links) && Wahr(rechts);
            }
            return links;
        }

        private object Nicht()
        {
            if (Wort("Not"))
                return !Wahr(Nicht());
            Leer();
            if (_pos < _text.Length && _text[_pos] == '!' && (_pos + 1 >= _text.Length || _text[_pos + 1] != '='))
            {
                _pos++;
                return !Wahr(Nicht());
            }
            return Vergleich();
        }

        /// <summary>
        /// Is Null, Between and Like are not parsed here, though DevExpress criteria accept them;
        /// text using them ends in a FormatException from Auswerten.
        /// </summary>
        private object Vergleich()
        {
            object links = Summe();
            while (true)
            {
                if (Wort("In"))
                {
                    if (!Nimm("("))
                        throw new FormatException("( nach In erwartet: " + _text);
                    bool gefunden = false;
                    if (!Nimm(")"))
                    {
                        do
                        {
                            if (Gleich(links, Oder()))
                                gefunden = true;
                        } while (Nimm(","));
                        if (!Nimm(")"))
                            throw new FormatException(") erwartet: " + _text);
                    }
                    links = gefunden;
                }
                else if (Nimm("==")) links = Gleich(links, Summe());
                else if (Nimm("!=") || Nimm("<>")) links = !Gleich(links, Summe());
                else if (Nimm("<=")) links = Vergleichen(links, Summe()) <= 0;
                else if (Nimm(">=")) links = Vergleichen(links, Summe()) >= 0;
                else if (Nimm("<")) links = Vergleichen(links, Summe()) < 0;
                else if (Nimm(">")) links = Vergleichen(links, Summe()) > 0;
                else if (Nimm("=")) links = Gleich(links, Summe());
                else return links;
            }
        }

        private object Summe()
        {
            object links = Produkt();
            while (true)
            {
                if (Nimm("+"))
                {
                    object rechts = Produkt();
                    if (links is string || rechts is string)
                        links = Text(links) + Text(rechts);
                    else if (links == null || rechts == null)
                        links = null;
                    else
                        links = Zahl(links) + Zahl(rechts);
                }
                else if (Nimm("-"))
                {
                    object rechts = Produkt();
                    links = links == null || rechts == null ? (object)null : Zahl(links) - Zahl(rechts);
                }
                else
                {
                    return links;
                }
            }
        }

        private object Produkt()
        {
            object links = Vorzeichen();
            while (true)
            {
                if (Nimm("*")) { object r = Vorzeichen(); links = links == null || r == null ? (object)null : Zahl(links) * Zahl(r); }
                else if (Nimm("/")) { object r = Vorzeichen(); links = links == null || r == null ? (object)null : Zahl(links) / Zahl(r); }
                else if (Nimm("%")) { object r = Vorzeichen(); links = links == null || r == null ? (object)null : Zahl(links) % Zahl(r); }
                else return links;
            }
        }

        private object Vorzeichen()
        {
            if (Nimm("-"))
            {
                object wert = Vorzeichen();
                return wert == null ? (object)null : -Zahl(wert);
            }
            if (Nimm("+"))
                return Vorzeichen();
            return Grundwert();
        }

        private object Grundwert()
        {
            Leer();
            if (_pos >= _text.Length)
                throw new FormatException("Ausdruck endet zu früh: " + _text);
            char c = _text[_pos];
            if (c == '(')
            {
                _pos++;
                object wert = Oder();
                if (!Nimm(")"))
                    throw new FormatException(") erwartet: " + _text);
                return wert;
            }
            if (c == '?')
            {
                _pos++;
                return null;
            }
            if (c == '\'')
                return TextLesen();
            if (c == '#')
            {
                int ende = _text.IndexOf('#', _pos + 1);
                string datum = _text.Substring(_pos + 1, ende - _pos - 1);
                _pos = ende + 1;
                return DateTime.Parse(datum, CultureInfo.InvariantCulture);
            }
            if (c == '[')
                return _feld(FeldLesen());
            if (char.IsDigit(c) || c == '.')
                return ZahlLesen();
            if (char.IsLetter(c) || c == '_')
            {
                int start = _pos;
                while (_pos < _text.Length && (char.IsLetterOrDigit(_text[_pos]) || _text[_pos] == '_'))
                    _pos++;
                string name = _text.Substring(start, _pos - start);
                if (name.Equals("True", StringComparison.OrdinalIgnoreCase)) return true;
                if (name.Equals("False", StringComparison.OrdinalIgnoreCase)) return false;
                if (name.Equals("Null", StringComparison.OrdinalIgnoreCase)) return null;
                if (Nimm("("))
                    return Funktion(name);
                return _feld(name);
            }
            throw new FormatException("Unerwartetes Zeichen '" + c + "' in: " + _text);
        }

        private string TextLesen()
        {
            var text = new StringBuilder();
            _pos++;
            while (_pos < _text.Length)
            {
                char c = _text[_pos++];
                if (c == '\'')
                {
                    if (_pos < _text.Length && _text[_pos] == '\'')
                    {
                        text.Append('\'');
                        _pos++;
                        continue;
                    }
                    return text.ToString();
                }
                text.Append(c);
            }
            throw new FormatException("Text nicht abgeschlossen: " + _text);
        }

        /// <summary>Liest [a] oder [a].[b].[c] bzw. [a.b] als Namen "a.b.c".</summary>
        private string FeldLesen()
        {
            var teile = new List<string>();
            do
            {
                Leer();
                if (_pos >= _text.Length || _text[_pos] != '[')
                    break;
                int ende = _text.IndexOf(']', _pos);
                if (ende < 0)
                    throw new FormatException("] erwartet: " + _text);
                teile.Add(_text.Substring(_pos + 1, ende - _pos - 1).Trim());
                _pos = ende + 1;
            } while (_pos < _text.Length && _text[_pos] == '.' && ++_pos > 0);
            return string.Join(".", teile);
        }

        private object ZahlLesen()
        {
            int start = _pos;
            while (_pos < _text.Length && (char.IsDigit(_text[_pos]) || _text[_pos] == '.'))
                _pos++;
            string zahl = _text.Substring(start, _pos - start);
            // Endungen für Typen (m, f, d, l)
            if (_pos < _text.Length && "mMfFdDlL".IndexOf(_text[_pos]) >= 0)
                _pos++;
            // The type suffix is skipped and has no effect. 1.5m and 1.5f both give a double here,
            // whereas in DevExpress criteria such suffixes give decimal and float values.
            if (zahl.Contains("."))
                return double.Parse(zahl, CultureInfo.InvariantCulture);
            long ganz;
            if (long.TryParse(zahl, NumberStyles.Integer, CultureInfo.InvariantCulture, out ganz))
                return ganz <= int.MaxValue ? (object)(int)ganz : ganz;
            return double.Parse(zahl, CultureInfo.InvariantCulture);
        }

        private object Funktion(string name)
        {
            var args = new List<object>();
            if (!Nimm(")"))
            {
                // Iif wertet nur den gewählten Zweig aus: alle Argumente werden hier ohnehin gelesen
                do
                {
                    args.Add(Oder());
                } while (Nimm(","));
                if (!Nimm(")"))
                    throw new FormatException(") erwartet: " + _text);
            }
            switch (name.ToLowerInvariant())
            {
                case "iif":
                    for (int i = 0; i + 1 < args.Count; i += 2)
                        if (Wahr(args[i]))
                            return args[i + 1];
                    return args.Count % 2 == 1 ? args[args.Count - 1] : null;
                case "concat":
                    var text = new StringBuilder();
                    foreach (var a in args)
                        text.Append(Text(a));
                    return text.ToString();
                case "isnull":
                    if (args.Count == 1)
                        return args[0] == null;
                    return args[0] ?? args[1];
                case "isnullorempty":
                    return args[0] == null || Text(args[0]).Length == 0;
                case "trim": return args[0] == null ? null : Text(args[0]).Trim();
                case "len": return args[0] == null ? (object)null : Text(args[0]).Length;
                case "upper": return args[0] == null ? null : Text(args[0]).ToUpper();
                case "lower": return args[0] == null ? null : Text(args[0]).ToLower();
                case "tostr": return args[0] == null ? null : Text(args[0]);
                case "substring":
                    {
                        string s = Text(args[0]);
                        int start = Math.Min(s.Length, (int)Zahl(args[1]));
                        return args.Count > 2 ? s.Substring(start, Math.Min(s.Length - start, (int)Zahl(args[2]))) : s.Substring(start);
                    }
                case "contains": return Text(args[0]).Contains(Text(args[1]));
                case "startswith": return Text(args[0]).StartsWith(Text(args[1]));
                case "endswith": return Text(args[0]).EndsWith(Text(args[1]));
                case "now": return DateTime.Now;
                case "today": return DateTime.Today;
                case "formatstring":
                    {
                        var werte = args.GetRange(1, args.Count - 1).ToArray();
                        return string.Format(Text(args[0]), werte);
                    }
                case "round": return Math.Round(Zahl(args[0]), args.Count > 1 ? (int)Zahl(args[1]) : 0);
                case "abs": return Math.Abs(Zahl(args[0]));
                default:
                    throw new FormatException("Unbekannte Funktion " + name + " in: " + _text);
            }
        }

        internal static string Text(object wert)
        {
            if (wert == null || wert == DBNull.Value)
                return string.Empty;
            return Convert.ToString(wert, CultureInfo.CurrentCulture);
        }

        private static double Zahl(object wert)
        {
            if (wert == null || wert == DBNull.Value)
                return 0;
            if (wert is string s)
            {
                double d;
                if (double.TryParse(s, NumberStyles.Any, CultureInfo.CurrentCulture, out d) || double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out d))
                    return d;
                return 0;
            }
            if (wert is DateTime dt)
                return dt.ToOADate();
            return Convert.ToDouble(wert, CultureInfo.InvariantCulture);
        }

        private static bool IstZahl(object wert)
        {
            return wert is byte || wert is short || wert is int || wert is long || wert is float || wert is double || wert is decimal
                || wert is sbyte || wert is ushort || wert is uint || wert is ulong;
        }

        internal static bool Gleich(object a, object b)
        {
            if (a == DBNull.Value) a = null;
            if (b == DBNull.Value) b = null;
            if (a == null || b == null)
                return a == null && b == null;
            if (IstZahl(a) || IstZahl(b))
            {
                double x, y;
                if (Versuch(a, out x) && Versuch(b, out y))
                    return x == y;
            }
            if (a is bool || b is bool)
                return Wahr(a) == Wahr(b);
            if (a is DateTime da && b is DateTime db)
                return da == db;
            return string.Equals(Text(a), Text(b), StringComparison.Ordinal);
        }

        private static bool Versuch(object wert, out double zahl)
        {
            if (IstZahl(wert))
            {
                zahl = Convert.ToDouble(wert, CultureInfo.InvariantCulture);
                return true;
            }
            return double.TryParse(Text(wert), NumberStyles.Any, CultureInfo.InvariantCulture, out zahl);
        }

        private static int Vergleichen(object a, object b)
        {
            if (a == DBNull.Value) a = null;
            if (b == DBNull.Value) b = null;
            if (a == null || b == null)
                return a == null ? (b == null ? 0 : -1) : 1;
            double x, y;
            if ((IstZahl(a) || IstZahl(b)) && Versuch(a, out x) && Versuch(b, out y))
                return x.CompareTo(y);
            if (a is DateTime da && b is DateTime db)
                return da.CompareTo(db);
            return string.Compare(Text(a), Text(b), StringComparison.CurrentCulture);
        }
    }
}
