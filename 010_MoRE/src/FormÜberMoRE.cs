/*
 * Builds a fixed-size dialog window that shows the name MoRE and the version number of the
 * assembly containing this form.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace MoRE
{
    /// <summary>
    /// "Über MoRE": Programmname und Version der MoRE-Bibliothek
    /// </summary>
    public class FormÜberMoRE : Form
    {
        public FormÜberMoRE()
        {
            // The version comes from the assembly that holds this form, so it is the library's
            // version, not that of a calling program.
            AssemblyName name = typeof(FormÜberMoRE).Assembly.GetName();

            Text = "Über MoRE";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(320, 120);

            Label lblName = new Label { Text = "MoRE", Location = new Point(12, 15), Size = new Size(296, 20) };
            Label lblVersion = new Label { Text = "Version " + name.Version, Location = new Point(12, 40), Size = new Size(296, 20) };
            Button bnOk = new Button { Text = "OK", Location = new Point(218, 82), Size = new Size(90, 26), DialogResult = DialogResult.OK };
            Controls.AddRange(new Control[] { lblName, lblVersion, bnOk });
            // The single button serves as both the Enter and the Esc button, so either key closes
            // the dialog with DialogResult.OK.
            AcceptButton = bnOk;
            CancelButton = bnOk;
        }
    }
}
