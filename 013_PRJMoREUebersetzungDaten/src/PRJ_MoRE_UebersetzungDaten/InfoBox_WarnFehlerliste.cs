using System;
using System.Drawing;
using System.Windows.Forms;

namespace PRJ_MoRE_UebersetzungDaten
{
    /// <summary>
    /// Nicht-modales Fenster, das den Fortschritt der Fehlerprüfung und der Übersetzung Zeile für Zeile zeigt.
    /// </summary>
    public class InfoBox_WarnFehlerliste : Form
    {
        private readonly ListBox lbInfo;

        public InfoBox_WarnFehlerliste()
        {
            Text = "MoRE: Übersetzung der Daten";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(520, 260);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;

            lbInfo = new ListBox();
            lbInfo.Dock = DockStyle.Fill;
            lbInfo.IntegralHeight = false;
            Controls.Add(lbInfo);
        }

        /// <summary>
        /// Hängt den Text als neue Zeile an, zeigt sie und zeichnet das Fenster sofort neu.
        /// </summary>
        public void InfoText_aktualisieren(object sender, EventArgs e, string text)
        {
            lbInfo.Items.Add(text);
            lbInfo.TopIndex = lbInfo.Items.Count - 1;
            Refresh();
        }
    }
}
