/*
 * Builds a small, fixed-size wait window for the DevExpress splash screen manager, with a bold
 * heading above a description. Each caption and description update is also shown in those two
 * labels.
 */
using System.Drawing;
using System.Windows.Forms;

namespace syneVo
{
    /// <summary>
    /// Wartefenster des Hauptdialogs (SplashScreenManager): Überschrift und Beschreibung des laufenden Vorgangs
    /// </summary>
    public class WaitForm : DevExpress.XtraWaitForm.WaitForm
    {
        private Label lbUeberschrift;
        private Label lbBeschreibung;

        public WaitForm()
        {
            lbUeberschrift = new Label { Dock = DockStyle.Top, Height = 28, Font = new Font(Font, FontStyle.Bold), Text = "Bitte warten", TextAlign = ContentAlignment.MiddleLeft };
            lbBeschreibung = new Label { Dock = DockStyle.Fill, Text = "Wird geladen ...", TextAlign = ContentAlignment.TopLeft };
            // The description is added before the heading because docking is laid out from the
            // last-added control backwards. The heading takes the 28-pixel top strip first, and
            // the description fills what remains.
            Controls.Add(lbBeschreibung);
            Controls.Add(lbUeberschrift);
            Padding = new Padding(10);
            Size = new Size(260, 80);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }

        public override void SetCaption(string caption)
        {
            base.SetCaption(caption);
            lbUeberschrift.Text = caption;
        }

        public override void SetDescription(string description)
        {
            base.SetDescription(description);
            lbBeschreibung.Text = description;
        }
    }
}
