/*
 * Status window for writing the Bauzeitenplan, working like ProgressBar_LeseDaten.
 * ProgressBar_naechsterSchritt stores the given text in fortschritts_info and paints it onto the
 * label, while the progress bar stays hidden.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TelbeNia
{
    public class ProgressBar_Schreibe_BZP : Form
    {
        private Label InfoText_Bearbeitungsstand;
        private ProgressBar SchreibeBZP_progressBar;
        private IContainer components;

        public ProgressBar_Schreibe_BZP()
        {
            InitializeComponent();
        }

        public int PB_SD_Maxi { get; set; }

        public int fortschritt { get; set; }
        public string fortschritts_info { get; set; }

        // zeigt den übergebenen Infotext zum Bearbeitungsstand an.
        public void ProgressBar_naechsterSchritt(object sender, EventArgs e, int schrittweite_ProgBar, string InfoText)
        {
            this.fortschritts_info = InfoText;
            // DoEvents runs pending window messages so the window can repaint while the caller's
            // work keeps the UI thread busy.
            Application.DoEvents();

            // Refresh clears the previous text before the new one is drawn. Drawn text is not
            // kept, so the next repaint of the label removes it.
            InfoText_Bearbeitungsstand.Refresh();
            InfoText_Bearbeitungsstand.CreateGraphics().DrawString(fortschritts_info,
                                                                   new Font("Arial", 10, FontStyle.Bold),
                                                                   Brushes.Black,
                                                                   new PointF(50, 5));
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ProgressBar_Schreibe_BZP));
            InfoText_Bearbeitungsstand = new Label();
            SchreibeBZP_progressBar = new ProgressBar();
            this.SuspendLayout();

            // InfoText_Bearbeitungsstand
            InfoText_Bearbeitungsstand.BackColor = SystemColors.Control;
            InfoText_Bearbeitungsstand.ForeColor = Color.Black;
            InfoText_Bearbeitungsstand.Location = new Point(12, 29);
            InfoText_Bearbeitungsstand.Name = "InfoText_Bearbeitungsstand";
            InfoText_Bearbeitungsstand.Padding = new Padding(3);
            InfoText_Bearbeitungsstand.Size = new Size(345, 32);
            InfoText_Bearbeitungsstand.TabIndex = 6;

            // SchreibeBZP_progressBar
            SchreibeBZP_progressBar.Location = new Point(34, 20);
            SchreibeBZP_progressBar.Name = "SchreibeBZP_progressBar";
            SchreibeBZP_progressBar.Size = new Size(294, 23);
            SchreibeBZP_progressBar.Step = 1;
            SchreibeBZP_progressBar.TabIndex = 5;
            SchreibeBZP_progressBar.Visible = false;

            // ProgressBar_Schreibe_BZP
            ClientSize = new Size(369, 81);
            this.Controls.Add(InfoText_Bearbeitungsstand);
            this.Controls.Add(SchreibeBZP_progressBar);
            Icon = (Icon)resources.GetObject("$this.Icon");
            this.Name = "ProgressBar_Schreibe_BZP";
            this.Text = "Schreibe Bauzeitenplan";
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
