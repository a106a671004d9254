using System;
using System.Text.RegularExpressions;
using System.Globalization;

namespace SYVELIO
{
    /// <summary>
    /// Klasse für Arbeitsfunktionen der Rechtswertverarbeitung.
    /// </summary>
    public class DoubleWert
    {
        /// <summary>
        /// With 0 places a fixed pattern is used; otherwise the place count is built into the
        /// sprintf pattern, e.g. "%.3lf".
        /// </summary>
        public static string Format(double dWertEin, int nNachkommaStellen)
        {
            string sWertAus;
            if (nNachkommaStellen == 0)
            {
                sWertAus = SYVELIO.Format.sprintf("%.0lf", dWertEin);
            }
            else
            {
                sWertAus = SYVELIO.Format.sprintf("%." + nNachkommaStellen + "lf", dWertEin);
            }
            return sWertAus;
        }
        /// <summary>
        /// Gibt die minimale Anzahl von erforderlichen Nachkommastellen im Double-Wert an,
        /// mit denen der Wert noch exakt im Rahmen der gewünschten signifikanten Ziffern bleibt.
        /// </summary>
        /// <param name="dWertEin">Der einzugebende Double-Wert.</param>
        /// <param name="nSignifikanteStellen">Ziffern, die im Wert enthalten sein sollen.</param>
        /// <returns>Die erforderlichen Nachkommastellen für den Wert und aussagekraeftigen Ziffern.</returns>
        public static int NachkommaStellenErforderlich(double dWertEin, int nSignifikanteStellen)
        {
            string sWert = Convert.ToString(dWertEin,CultureInfo.InvariantCulture);
            // Overwrites the line above. The value is formatted with ten fixed decimals in the
            // current culture, and a decimal comma is then turned into a point.
            sWert = string.Format("{0:0.0000000000}", dWertEin);
            sWert = sWert.Replace(",", ".");
            int nErsteZiffer = -1;
            for (int i = 0; i < sWert.Length; i++)
            {
                string sZiffer = sWert[i].ToString();
                // Finds the first non-zero digit, and with it where the significant digits start.
                if (sZiffer == "1" || sZiffer == "2"|| sZiffer == "3" || sZiffer == "4" || sZiffer == "5" || sZiffer == "6" || sZiffer == "7" || sZiffer == "8" || sZiffer == "9")
                {
                    nErsteZiffer = i;
                    break;
                }
            }

            // Zero, or anything smaller than the ten decimals can show, needs no decimal places.
            if (nErsteZiffer == -1)
                return 0;
            string sWert2;
            try
            {
                sWert2 = sWert.Substring(0, nErsteZiffer + nSignifikanteStellen);
                // If the point falls inside the significant span, the cut is one character longer
                // so the digit count stays the same.
                if (sWert.Substring(nErsteZiffer, nSignifikanteStellen).IndexOf('.')>= 0)
                    sWert2 = sWert.Substring(0, nErsteZiffer + nSignifikanteStellen + 1);
            }
            catch
            {
                // When the wanted digits run past the end of the formatted text, the result is 0.
                return 0;
            }
            

            string[] sTeile = Regex.Split(sWert2, @"\.");
            string sVorkomma = sTeile[0];
            string sNachkomma = string.Empty;
            if (sTeile.Length > 1)
            {
                sNachkomma = sTeile[1];
            }
            // Counts the decimals left after the cut, e.g. 0.00123 with 2 digits cuts to "0.0012"
            // and gives 4.
            return sNachkomma.Length;
        }
    }
}
