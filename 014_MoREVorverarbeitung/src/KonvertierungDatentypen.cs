using System;
using System.Collections.Generic;
using System.Globalization;
using static SYVELIO.Datenbankfunktionen;

namespace MoRE.Vorverarbeitung
{
    /// <summary>
    /// Nachsichtige Umwandlungen von Feldwerten des Importdatenpakets
    /// </summary>
    public static class KonvertierungDatentypen
    {
        /// <summary>
        /// Ganzzahl aus einem Feld, das leer sein oder ein Komma statt eines Punkts als Dezimaltrennzeichen tragen kann:
        /// leer bzw. fehlend gibt 0, "2,0" und "2.0" geben 2 (kaufmännisch gerundet).
        /// </summary>
        public static int Int32VonEvtlLeeremFeldMitFalschemDezimaltrennzeichen(Dictionary<string, OracleFeld> felder, string feldname)
        {
            OracleFeld feld;
            if (!felder.TryGetValue(feldname, out feld) || feld == null)
                return 0;
            string wert = (feld.Wert_dereferenziert ?? "").Trim().Replace(',', '.');
            if (wert == "")
                return 0;
            return Convert.ToInt32(Math.Round(double.Parse(wert, CultureInfo.InvariantCulture), MidpointRounding.AwayFromZero));
        }
    }
}
