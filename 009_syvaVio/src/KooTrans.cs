/*
 * Converts a WGS84 latitude and longitude, each given as "degrees minutes.decimals", into
 * Gauss-Krüger right and high values. The text values are parsed and converted to decimal degrees
 * first, and only then passed to the conversion in GPS.GPS; AusStatus tells which input failed.
 */
using System;
using System.Text.RegularExpressions;
using System.Globalization;

namespace syvaVio
{
   public class KooTrans
      {
      public string AusStatus
         {
         get;
         set;
         }

      public bool WGS84NachGaussKrueger(string BreiteEin, string LaengeEin, out double RechtsWertAus, out double HochWertAus)
         {
         // Outputs are 0 whenever parsing fails.
         RechtsWertAus = HochWertAus = 0;
         AusStatus = "ok";

         double BreiteDez;
         if (!WGS84WertZuDezimal(BreiteEin, out BreiteDez))
            {
            AusStatus = "Eingabewert für die Breite nicht korrekt";
            return false;
            }

         double LaengeDez;
         if (!WGS84WertZuDezimal(LaengeEin, out LaengeDez))
            {
            AusStatus = "Eingabewert für die Länge nicht korrekt";
            return false;
            }

         // Longitude is passed first and latitude second; the result of this call becomes the
         // return value, while AusStatus stays "ok".
         return GPS.GPS.diTransGeoWGS84_GK(LaengeDez, BreiteDez, 3519500.00, 5408850.00, out RechtsWertAus, out HochWertAus);
         }

      static bool WGS84WertZuDezimal(string WGS84WertEin, out double WGS84WertAus)
         {
         WGS84WertAus = 0;

         //  Erstmal den Wert, z.B. 50 35.123, in Grad und Minuten zerlegen.
         string WertEinTrim = WGS84WertEin.Trim();
         // Accepts 1–2 digit degrees, spaces and 1–2 digit minutes with a required fractional
         // part, so "50 35.123" passes and "50 35" or a signed value does not.
         if (!Regex.IsMatch(WertEinTrim, @"^\d{1,2} {1,}\d{1,2}(\.\d{1,})$", RegexOptions.IgnoreCase))
            {
            return false;
            }
         //  0 = Grad;  1 = Minuten
         string[] WertEra = System.Text.RegularExpressions.Regex.Split(WertEinTrim, " ");
         // Splitting on a single space turns several spaces into empty parts, so only exactly one
         // separating space leaves two parts.
         if (WertEra.Length != 2)
            return false;

         double Eindeutig;
         // A new NumberFormatInfo uses the point as decimal separator regardless of the current
         // culture.
         System.Globalization.NumberFormatInfo NInfo = new System.Globalization.NumberFormatInfo();
         if (!System.Double.TryParse(WertEra[0], System.Globalization.NumberStyles.Float, NInfo, out Eindeutig))
            {
            return false;
            }
         double Minuten;
         if (!System.Double.TryParse(WertEra[1], System.Globalization.NumberStyles.Float, NInfo, out Minuten))
            {
            return false;
            }

         if (Minuten >= 60)
            {
            return false;
            }

         //  ... und rüberkopieren ins Dezimal System:
         WGS84WertAus = Eindeutig + Minuten * 100.0 / 60.0 / 100;

         // The value just computed is degrees plus minutes / 60: "50 35.123" gives 50 + 35.123 /
         // 60 ≈ 50.585383.
         return true;
         }

      }
   }
