/*
 * Holds a 3D point of doubles that compares by exact coordinate values and can be mapped into
 * another coordinate frame by moving its origin and scaling it.
 */
namespace SYVELIO
{
    public class Punkt
    {
        public double x;
        public double y;
        public double z;

        public Punkt()
        {
            x = y = z = 0;
        }

        public Punkt(double xEin, double yEin)
        {
            x = xEin;
            y = yEin;
            z = 0;
        }

        public static bool operator !=(Punkt P1, Punkt P2)
        {
            return !(P1 == P2);
        }

        public static bool operator ==(Punkt P1, Punkt P2)
        {
            // Two nulls are equal and one null is unequal, so coordinates are read only when both
            // points exist.
            if (ReferenceEquals(P1, null) || ReferenceEquals(P2, null))
                return ReferenceEquals(P1, P2);
            return P1.x == P2.x && P1.y == P2.y && P1.z == P2.z;
        }

        public override string ToString()
        {
            return string.Format("{0};{1}", x, y);
        }

        public override bool Equals(object obj)
        {
            Punkt other = obj as Punkt;
            if (ReferenceEquals(other, null))
                return false;
            return this == other;
        }

        public override int GetHashCode()
        {
            // Equal points always hash alike, which keeps hashing consistent with ==.
            return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode();
        }

        /// <summary>
        /// Subtracts origin WUr, multiplies by MasstabsZahl, divides by 1000 and adds origin ZUr,
        /// and the result's z is 0. For example, x 1500, WUr.x 500, scale 100 and ZUr.x 10 give
        /// (1000·100)/1000+10 = 110.
        /// </summary>
        public Punkt Trans(Punkt WUr, Punkt ZUr, double MasstabsZahl)
        {
            //Plan -> Natur in mm
            //Natur -> Plan in m
            double x = ((this.x - WUr.x) * MasstabsZahl) / 1000 + ZUr.x;
            double y = ((this.y - WUr.y) * MasstabsZahl) / 1000 + ZUr.y;

            return new Punkt(x, y);
        }
    }

}
