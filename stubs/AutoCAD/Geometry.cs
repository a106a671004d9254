// Ersatz für Autodesk.AutoCAD.Geometry (AutoCAD .NET-Schnittstelle): Punkt im Raum.
namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>
    /// AutoCAD's Point3d also has operators and distance methods, but this stub has neither.
    /// </summary>
    public struct Point3d
    {
        public Point3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; private set; }
        public double Y { get; private set; }
        public double Z { get; private set; }

        public double[] ToArray()
        {
            return new[] { X, Y, Z };
        }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0},{1},{2})", X, Y, Z);
        }
    }
}
