/*
 * Modal password dialog that returns OK only when the entered password matches the SHA-1 value
 * stored as the general parameter 'Systemverwalter > Kennwort'. The owning FormHaupt supplies both
 * the translation (m_Dol) and the parameter lookup (GibParAllg). On a wrong or missing password
 * the dialog stays open and shows the reason in red below the input.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using SYVELIO;

namespace syneVo
{
    /// <summary>
    /// Anmeldung als Systemverwalter: das eingegebene Kennwort wird mit dem SHA-1-Wert im allgemeinen Parameter
    /// 'Systemverwalter > Kennwort' (T_Allgemeine_Parameter) verglichen. Ohne diesen Parameter gibt es keine Anmeldung.
    /// </summary>
    public class FormAdmin : Form
    {
        /// <summary>
        /// Must be set before the dialog is shown, because both Load and BnOk_Click use it without
        /// a null check.
        /// </summary>
        public FormHaupt m_FormHaupt = null;
        private TextBox tbKennwort;
        private Label lbMeldung;

        public FormAdmin()
        {
            Text = "Systemverwalter";
            var tabelle = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 2, Padding = new Padding(8) };
            tbKennwort = new TextBox { UseSystemPasswordChar = true, Width = 200, Name = "tbKennwort" };
            lbMeldung = new Label { AutoSize = true, ForeColor = Color.Red, Name = "lbMeldung" };
            tabelle.Controls.Add(new Label { Text = "Kennwort", AutoSize = true, Name = "lbKennwort" }, 0, 0);
            tabelle.Controls.Add(tbKennwort, 1, 0);
            tabelle.Controls.Add(lbMeldung, 1, 1);
            var panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var bnAbbrechen = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel, Name = "bnAbbrechen" };
            var bnOk = new Button { Text = "OK", Name = "bnOk" };
            bnOk.Click += BnOk_Click;
            panel.Controls.Add(bnAbbrechen);
            panel.Controls.Add(bnOk);
            Controls.Add(tabelle);
            Controls.Add(panel);
            AcceptButton = bnOk;
            CancelButton = bnAbbrechen;
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            Size = new Size(340, 150);
            ShowInTaskbar = false;
            // The controls are created with German texts, and these same texts serve as the
            // translation keys passed to Ueb when the form loads.
            Load += (s, e) =>
            {
                Text = m_FormHaupt.m_Dol.Ueb("UDV", "Systemverwalter");
                foreach (Control c in new Control[] { tabelle.GetControlFromPosition(0, 0), bnOk, bnAbbrechen })
                    c.Text = m_FormHaupt.m_Dol.Ueb("UDV", c.Text);
            };
        }

        /// <summary>
        /// The OK button has no DialogResult of its own, so the dialog closes only through the
        /// success path at the end of this handler.
        /// </summary>
        private void BnOk_Click(object sender, EventArgs e)
        {
            string hash = "";
            // A parameter that is missing or blank blocks every login; no password is accepted at
            // all then.
            if (!m_FormHaupt.GibParAllg("Systemverwalter > Kennwort", ref hash, false) || string.IsNullOrWhiteSpace(hash))
            {
                lbMeldung.Text = m_FormHaupt.m_Dol.Ueb("UDV", "Kein Systemverwalter-Kennwort hinterlegt!");
                return;
            }
            // The entered text is hashed as UTF-8 bytes and compared with the stored value, which
            // is trimmed first so that spaces saved around the hash do not cause a mismatch.
            if (!HashHelfer.PruefeSha1Hash(Encoding.UTF8.GetBytes(tbKennwort.Text), hash.Trim()))
            {
                lbMeldung.Text = m_FormHaupt.m_Dol.Ueb("UDV", "Kennwort falsch!");
                // Selecting the wrong text lets the user overwrite it right away on the next try.
                tbKennwort.SelectAll();
                return;
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
