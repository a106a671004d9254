/*
 * Builds an 800×500 window whose only control is a read-only monospace rich text box that fills
 * it, exposed through Ausgabebereich so other code can write text into it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MelleLor
{
    /// <summary>
    /// Fenster, in das die Prozessoren ihre Meldungen (farbig) schreiben.
    /// </summary>
    public class AusgabefensterDatenaustausch : Form
    {
        public RichTextBox Ausgabebereich { get; }

        public AusgabefensterDatenaustausch()
        {
            Text = "Datenaustausch";
            Size = new Size(800, 500);
            // ReadOnly only blocks typing by the user, so code can still append text here.
            Ausgabebereich = new RichTextBox { Dock = DockStyle.Fill, ReadOnly = true, Font = new Font(FontFamily.GenericMonospace, 9) };
            Controls.Add(Ausgabebereich);
        }
    }
}
