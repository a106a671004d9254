/*
 * Formats values like C's sprintf. One regular expression finds each placeholder, and its callback
 * turns the next value into text by type, adds the sign and pads to the width. Values are consumed
 * left to right through a counter shared by all callbacks of one call, and %% consumes none. A
 * missing value counts as null, which becomes 0 for number conversions and an empty text for %s.
 * Placeholders the pattern does not match stay in the output unchanged.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace SYVELIO
{
    /// <summary>
    /// Formatierung wie C's sprintf: %[-+0 #][breite][.genauigkeit][l|h]{d,i,u,f,e,g,x,X,s,c} und %%.
    /// Zahlen werden mit Dezimalpunkt geschrieben (wie in C).
    /// </summary>
    public static class Format
    {
        /// <summary>
        /// Group 1 holds the flags, 2 the width, 3 the precision and 4 the conversion letter.
        /// Length modifiers such as l or h are matched and dropped.
        /// </summary>
        private static readonly Regex _platzhalter = new Regex(@"%([-+0 #]*)(\d*)(?:\.(\d+))?(?:ll|l|h|L)?([diufFeEgGxXsc%])");

        public static string sprintf(string muster, params object[] werte)
        {
            int index = 0;
            return _platzhalter.Replace(muster, m =>
            {
                char typ = m.Groups[4].Value[0];
                if (typ == '%')
                {
                    return "%";
                }
                string schalter = m.Groups[1].Value;
                int breite = m.Groups[2].Value.Length > 0 ? int.Parse(m.Groups[2].Value) : 0;
                int genauigkeit = m.Groups[3].Success ? int.Parse(m.Groups[3].Value) : -1;
                object wert = index < werte.Length ? werte[index++] : null;
                CultureInfo ci = CultureInfo.InvariantCulture;
                string text;
                switch (typ)
                {
                    case 'd':
                    case 'i':
                    case 'u':
                        text = Convert.ToInt64(wert, ci).ToString(ci);
                        if (genauigkeit >= 0)
                        {
                            // For integers the precision is a minimum digit count, with the sign
                            // kept in front: %.3d of -5 gives -005.
                            text = text.StartsWith("-") ? "-" + text.Substring(1).PadLeft(genauigkeit, '0') : text.PadLeft(genauigkeit, '0');
                        }
                        break;
                    case 'f':
                    case 'F':
                        text = Convert.ToDouble(wert, ci).ToString("F" + (genauigkeit >= 0 ? genauigkeit : 6), ci);
                        break;
                    case 'e':
                    case 'E':
                        text = Convert.ToDouble(wert, ci).ToString((typ == 'e' ? "e" : "E") + (genauigkeit >= 0 ? genauigkeit : 6), ci);
                        // .NET writes a three-digit exponent, and dropping one leading zero gives
                        // C's two digits. For example, 1234.56 with %e becomes 1.234560e+03
                        // instead of 1.234560e+003.
                        text = Regex.Replace(text, @"([eE][+-])0(\d\d)$", "$1$2");
                        break;
                    case 'g':
                    case 'G':
                        // As in C, precision 0 counts as 1 significant digit and a missing
                        // precision as 6.
                        text = Convert.ToDouble(wert, ci).ToString((typ == 'g' ? "g" : "G") + (genauigkeit > 0 ? genauigkeit : (genauigkeit == 0 ? 1 : 6)), ci);
                        break;
                    case 'x':
                    case 'X':
                        text = Convert.ToInt64(wert, ci).ToString(typ == 'x' ? "x" : "X", ci);
                        break;
                    case 'c':
                        text = wert is char ? wert.ToString() : ((char)Convert.ToInt32(wert, ci)).ToString();
                        break;
                    default:
                        text = Convert.ToString(wert, ci) ?? "";
                        if (genauigkeit >= 0 && text.Length > genauigkeit)
                        {
                            text = text.Substring(0, genauigkeit);
                        }
                        break;
                }
                bool zahl = typ != 's' && typ != 'c';
                // Plus outranks space when both flags are given, and neither is added to negative
                // numbers or to %s and %c.
                if (zahl && schalter.Contains("+") && !text.StartsWith("-"))
                {
                    text = "+" + text;
                }
                else if (zahl && schalter.Contains(" ") && !text.StartsWith("-"))
                {
                    text = " " + text;
                }
                if (text.Length < breite)
                {
                    if (schalter.Contains("-"))
                    {
                        text = text.PadRight(breite);
                    }
                    else if (zahl && schalter.Contains("0"))
                    {
                        // Zero padding goes between the sign and the digits: %+06d of 42 becomes
                        // +42 and then +00042. The minus flag is checked first and pads with
                        // spaces on the right instead.
                        int vorzeichen = (text.StartsWith("-") || text.StartsWith("+") || text.StartsWith(" ")) ? 1 : 0;
                        text = text.Substring(0, vorzeichen) + text.Substring(vorzeichen).PadLeft(breite - vorzeichen, '0');
                    }
                    else
                    {
                        text = text.PadLeft(breite);
                    }
                }
                return text;
            });
        }
    }
}
