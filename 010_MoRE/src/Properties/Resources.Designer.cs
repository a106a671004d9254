//------------------------------------------------------------------------------
// Bilder der MoRE-Dialoge (sonst aus Resources.resx erzeugt). Die Originalbilder fehlen:
// jedes Bild ist ein leerer, durchsichtiger Platzhalter in der Größe, in der es gezeigt wird.
//------------------------------------------------------------------------------

namespace MoRE.Rechenkern.Properties
{
    using System.Drawing;

    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static Bitmap Platzhalter(int breite, int hoehe)
        {
            Bitmap bild = new Bitmap(breite, hoehe);
            bild.MakeTransparent();
            return bild;
        }

        internal static Bitmap Abbrechen16x16
        {
            get { return Platzhalter(16, 16); }
        }

        internal static Bitmap Ausfuehren16x16_2
        {
            get { return Platzhalter(16, 16); }
        }

        internal static Bitmap Auswahl
        {
            get { return Platzhalter(16, 16); }
        }

        internal static Bitmap Ausfuehren16x16_21
        {
            get { return Platzhalter(16, 16); }
        }

        internal static Bitmap Save16x16
        {
            get { return Platzhalter(16, 16); }
        }

        internal static Bitmap kopfzeile_dialog
        {
            get { return Platzhalter(600, 70); }
        }
    }
}
