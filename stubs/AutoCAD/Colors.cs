// Ersatz für Autodesk.AutoCAD.Colors (AutoCAD .NET-Schnittstelle): Farbe eines Layers.
namespace Autodesk.AutoCAD.Colors
{
    public sealed class Color
    {
        private Color(System.Drawing.Color wert)
        {
            ColorValue = wert;
        }

        /// <summary>
        /// Farbwert als RGB
        /// </summary>
        public System.Drawing.Color ColorValue { get; private set; }

        public static Color FromRgb(byte rot, byte gruen, byte blau)
        {
            return new Color(System.Drawing.Color.FromArgb(rot, gruen, blau));
        }

        public override string ToString()
        {
            return string.Format("{0},{1},{2}", ColorValue.R, ColorValue.G, ColorValue.B);
        }
    }
}
