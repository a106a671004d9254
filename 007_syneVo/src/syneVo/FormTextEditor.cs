/*
 * Shows a multi-line text in a rich text box, either for editing with OK and Cancel or read-only
 * as a log window that grows line by line. Callers set TextInhalt and IstEditierbar, or append
 * through SchreibeText and SchreibeZeile while the dialog is shown. m_FormHaupt, if set before
 * Load, is used only to translate the button captions.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace syneVo
{
    /// <summary>
    /// Dialog zum Anzeigen und Bearbeiten eines mehrzeiligen Textes (Feldinhalt, Tabelleninfo)
    /// </summary>
    public class FormTextEditor : Form
    {
        public FormHaupt m_FormHaupt = null;
        public RichTextBox richTextBox1;
        private Button bnOk;
        private Button bnAbbrechen;

        public FormTextEditor()
        {
            richTextBox1 = new RichTextBox { Dock = DockStyle.Fill, Name = "richTextBox1" };
            var panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            bnAbbrechen = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel, Name = "bnAbbrechen" };
            // OK closes the dialog through its DialogResult, so it needs no Click handler.
            bnOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Name = "bnOk" };
            panel.Controls.Add(bnAbbrechen);
            panel.Controls.Add(bnOk);
            Controls.Add(richTextBox1);
            Controls.Add(panel);
            // Without an accept button, Enter inserts a line break in the text instead of closing
            // the dialog.
            AcceptButton = null;
            CancelButton = bnAbbrechen;
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(600, 400);
            ShowInTaskbar = false;
            Load += (s, e) =>
            {
                if (m_FormHaupt != null)
                {
                    bnOk.Text = m_FormHaupt.m_Dol.Ueb("UDV", "OK");
                    bnAbbrechen.Text = m_FormHaupt.m_Dol.Ueb("UDV", "Abbrechen");
                }
            };
        }

        /// <summary>
        /// Ist der Text änderbar? Sonst nur Anzeige.
        /// </summary>
        public bool IstEditierbar
        {
            get { return !richTextBox1.ReadOnly; }
            // Hiding OK in read-only mode leaves only Cancel, so a caller never receives OK for a
            // text that could not be edited.
            set
            {
                richTextBox1.ReadOnly = !value;
                bnOk.Visible = value;
            }
        }

        public string TextInhalt
        {
            get { return richTextBox1.Text; }
            // null becomes empty text.
            set { richTextBox1.Text = value ?? ""; }
        }

        /// <summary>
        /// Text anhängen (Protokollfenster)
        /// </summary>
        public void SchreibeText(string text)
        {
            // ScrollToCaret keeps the newest text in view. DoEvents lets the window repaint while
            // a long operation keeps the UI thread busy.
            richTextBox1.AppendText(text ?? "");
            richTextBox1.ScrollToCaret();
            Application.DoEvents();
        }

        /// <summary>
        /// Zeile in der Farbe anhängen (Protokollfenster)
        /// </summary>
        public void SchreibeZeile(string text, Color farbe)
        {
            // An empty selection at the end makes the colour apply to the appended text. Resetting
            // to ForeColor afterwards keeps later text in the normal colour.
            richTextBox1.SelectionStart = richTextBox1.TextLength;
            richTextBox1.SelectionLength = 0;
            richTextBox1.SelectionColor = farbe;
            richTextBox1.AppendText((text ?? "") + Environment.NewLine);
            richTextBox1.SelectionColor = richTextBox1.ForeColor;
            richTextBox1.ScrollToCaret();
            Application.DoEvents();
        }
    }
}
