/*
 * Reads and sets the position and size of this process's main form so it can be saved and
 * restored. A process id of 0 or the own id selects that form. Any other id finds no form: setting
 * does nothing, reading returns an all-zero RECT, and the maximized check returns false.
 */
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SYVELIO
{
    /// <summary>
    /// Lage von Programmfenstern lesen und setzen (verknüpfte UDV-Instanzen, Aufrufparameter /L). Erreichbar sind die
    /// Fenster des eigenen Prozesses; für andere Prozesse liefert ErmittleFensterposition ein leeres RECT.
    /// </summary>
    public static class FensterHelfer
    {
        /// <summary>
        /// Window edges in screen pixels, taken from Form bounds, so Right is Left plus width and
        /// Bottom is Top plus height. Two values are equal only when all four edges match.
        /// </summary>
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;

            public static bool operator ==(RECT a, RECT b)
            {
                return a.Left == b.Left && a.Top == b.Top && a.Right == b.Right && a.Bottom == b.Bottom;
            }

            public static bool operator !=(RECT a, RECT b)
            {
                return !(a == b);
            }

            public override bool Equals(object obj)
            {
                return obj is RECT r && r == this;
            }

            public override int GetHashCode()
            {
                return Left ^ (Top << 8) ^ (Right << 16) ^ (Bottom << 24);
            }
        }

        private static Form HauptfensterVon(int prozessId)
        {
            if (prozessId != 0 && prozessId != Process.GetCurrentProcess().Id) return null;
            // The main form is the first open form that has no owner and is not shown modally. If
            // there is none, each caller does nothing or returns an empty value.
            return Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Owner == null && !f.Modal);
        }

        /// <summary>
        /// Setzt Lage und Größe des Hauptfensters des Prozesses (0 = eigener Prozess).
        /// </summary>
        public static void SetzeFensterposition(int x, int y, int breite, int hoehe, bool maximiert, int prozessId)
        {
            Form fenster = HauptfensterVon(prozessId);
            if (fenster == null) return;
            // A manual start position keeps Windows Forms from placing the window itself when it
            // is shown later. Switching to Normal first makes the new bounds the normal rectangle,
            // which maximizing then keeps for restoring.
            fenster.StartPosition = FormStartPosition.Manual;
            fenster.WindowState = FormWindowState.Normal;
            fenster.Bounds = new Rectangle(x, y, breite, hoehe);
            if (maximiert) fenster.WindowState = FormWindowState.Maximized;
        }

        public static RECT ErmittleFensterposition(int prozessId)
        {
            Form fenster = HauptfensterVon(prozessId);
            if (fenster == null) return default(RECT);
            // A maximized or minimized window reports its normal rectangle through RestoreBounds.
            // So the saved value is the size to restore, ready to pass back to
            // SetzeFensterposition.
            Rectangle r = fenster.WindowState == FormWindowState.Normal ? fenster.Bounds : fenster.RestoreBounds;
            return new RECT { Left = r.Left, Top = r.Top, Right = r.Right, Bottom = r.Bottom };
        }

        public static bool IstFensterMaximiert(int prozessId)
        {
            Form fenster = HauptfensterVon(prozessId);
            return fenster != null && fenster.WindowState == FormWindowState.Maximized;
        }
    }
}
