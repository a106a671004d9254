/*
 * Small status window for reading data. A caller passes status text to
 * ProgressBar_gehe1Schrittweiter, which stores it in fortschritts_info and paints it onto a label.
 * The progress bar starts hidden, and ProgressBar_BZPlan_Load sets its range from PB_LD_Maxi.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TelbeNia
{
    public class ProgressBar_LeseDaten : Form
    {
        private Label InfoText_Bearbeitungsstand;
        private ProgressBar LeseDaten_progressBar;
        private IContainer components;

        public ProgressBar_LeseDaten()
        {
            InitializeComponent();
        }

        public int PB_LD_Maxi { get; set; }

        /// <summary>
        /// PB_LD_Maxi must be set before this runs. A negative value makes the ProgressBar Maximum
        /// setter throw ArgumentOutOfRangeException.
        /// </summary>
        private void ProgressBar_BZPlan_Load(object sender, EventArgs e)
        {
            LeseDaten_progressBar.Minimum = 0;
            LeseDaten_progressBar.Maximum = PB_LD_Maxi;

        }

        public int fortschritt { get; set; }
        public string fortschritts_info { get; set; }

        // zeigt den übergebenen Infotext zum Bearbeitungsstand an.
        public void ProgressBar_gehe1Schrittweiter(object sender, EventArgs e, int neuePosition,
            string InfoText, int anzahlKoos)
        {
            this.fortschritts_info = InfoText;
            // DoEvents runs pending window messages, so the form can repaint while the work
            // calling this method keeps the UI thread busy.
            Application.DoEvents();

            // Refresh repaints the label first and erases the earlier text, so it has to come
            // before DrawString. Text drawn through CreateGraphics is not kept, and any later
            // repaint of the label removes it.
            InfoText_Bearbeitungsstand.Refresh();
            InfoText_Bearbeitungsstand.CreateGraphics().DrawString(fortschritts_info,
                                                                   new Font("Arial", 10, FontStyle.Bold),
                                                                   Brushes.Black,
                                                                   new PointF(50, 5));
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ProgressBar_LeseDaten));
            InfoText_Bearbeitungsstand = new Label();
            LeseDaten_progressBar = new ProgressBar();
            this.SuspendLayout();

            // InfoText_Bearbeitungsstand
            InfoText_Bearbeitungsstand.BackColor = SystemColors.Control;
            InfoText_Bearbeitungsstand.ForeColor = Color.Black;
            InfoText_Bearbeitungsstand.Location = new Point(27, 29);
            InfoText_Bearbeitungsstand.Name = "InfoText_Bearbeitungsstand";
            InfoText_Bearbeitungsstand.Padding = new Padding(3);
            InfoText_Bearbeitungsstand.Size = new Size(345, 32);
            InfoText_Bearbeitungsstand.TabIndex = 5;

            // LeseDaten_progressBar
            LeseDaten_progressBar.Location = new Point(49, 29);
            LeseDaten_progressBar.Name = "LeseDaten_progressBar";
            LeseDaten_progressBar.Size = new Size(309, 24);
            LeseDaten_progressBar.Step = 1;
            LeseDaten_progressBar.TabIndex = 4;
            LeseDaten_progressBar.Visible = false;

            // ProgressBar_LeseDaten
            ClientSize = new Size(398, 90);
            this.Controls.Add(InfoText_Bearbeitungsstand);
            this.Controls.Add(LeseDaten_progressBar);
            Icon = (Icon)resources.GetObject("$this.Icon");
            this.Name = "ProgressBar_LeseDaten";
            this.Text = "Lese Daten aller Koordinierungsmaßnahmen";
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
