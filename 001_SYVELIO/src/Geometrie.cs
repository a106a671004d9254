using System;

namespace SYVELIO
{
    /// <summary>
    /// Ebene Geometrie auf Komplex-Punkten: Kleinpunkte (Station/Abstand zu einer Geraden), Lotfußpunkte und Brechungswinkel.
    /// Die Richtung A→B ist die Stationsachse, ein positiver Abstand liegt links davon.
    /// </summary>
    public static class Geometrie
    {
        /// <summary>
        /// Punkt auf der Geraden von ZA nach ZB in der Station StationEin (ab ZA), um AbstandEin rechtwinklig versetzt.
        /// </summary>
        public static Komplex KleinPunkt(Komplex ZA, Komplex ZB, double StationEin, double AbstandEin = 0)
        {
            double Laenge = Komplex.Abs(ZB - ZA);
            if (Laenge == 0)
            {
                return new Komplex(ZA.Real, ZA.Imag);
            }
            Komplex Richtung = (ZB - ZA) / Laenge;
            return ZA + Richtung * new Komplex(StationEin, AbstandEin);
        }

        /// <summary>
        /// Lotet ZP auf die Gerade ZA→ZB: StationAus ab ZA, AbstandAus rechtwinklig (links positiv).
        /// Mit NurInnerhalbEin zählt der Lotfußpunkt nur, wenn er zwischen ZA und ZB liegt.
        /// </summary>
        public static bool PunktAufGeradeAbloten(Komplex ZA, Komplex ZB, Komplex ZP, ref double StationAus, ref double AbstandAus, bool NurInnerhalbEin)
        {
            double Laenge = Komplex.Abs(ZB - ZA);
            if (Laenge == 0)
            {
                return false;
            }
            Komplex Lokal = (ZP - ZA) * Komplex.Conj(ZB - ZA) / Laenge;
            StationAus = Lokal.Real;
            AbstandAus = Lokal.Imag;
            if (NurInnerhalbEin && (StationAus < 0 || StationAus > Laenge))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Winkel [rad, 0 bis 2π] im Punkt Z2 zwischen den Richtungen nach Z1 und nach Z3; eine gerade Linie ergibt π.
        /// </summary>
        public static double Brechungswinkel(Komplex Z1, Komplex Z2, Komplex Z3)
        {
            double Winkel = Komplex.Arg(Z1 - Z2) - Komplex.Arg(Z3 - Z2);
            while (Winkel < 0)
            {
                Winkel += 2 * Math.PI;
            }
            while (Winkel >= 2 * Math.PI)
            {
                Winkel -= 2 * Math.PI;
            }
            return Winkel;
        }
    }
}
