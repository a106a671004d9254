/*
 * Asks for a number of project copies between 1 and 100, preset to 1. Ok copies the spinner value
 * into AnzahlKopien and sets Abbruch to false. Abbrechen, the Escape key through CancelButton, or
 * closing the window any other way leave Abbruch true and AnzahlKopien at 1. Callers therefore
 * read both properties once the form has closed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Hausanschlussangebote
{
    /// <summary>
    /// Nachfrage für die Anzahl der Projektkopien. Nach dem Schließen hält AnzahlKopien die gewählte
    /// Anzahl; Abbruch ist true, wenn der Dialog ohne Ok geschlossen wurde.
    /// </summary>
    public class FormTelbeNia_Angeb_Projektkopien : Form
    {
        private Label AnzahlText;
        private NumericUpDown Anzahl_numericUpDown;
        private Button OkButton;
        private Button AbbrechenButton;

        public FormTelbeNia_Angeb_Projektkopien()
        {
            InitializeComponent();
        }

        public bool Abbruch { get; set; } = true;

        public int AnzahlKopien { get; set; } = 1;

        private void Ok_Knopf_Click(object sender, EventArgs e)
        {
            AnzahlKopien = Convert.ToInt32(Anzahl_numericUpDown.Value);
            Abbruch = false;
            Close();
        }

        private void Abbrechen_Knopf_Click(object sender, EventArgs e)
        {
            Abbruch = true;
            Close();
        }

        private void InitializeComponent()
        {
            AnzahlText = new Label();
            Anzahl_numericUpDown = new NumericUpDown();
            OkButton = new Button();
            AbbrechenButton = new Button();
            ((System.ComponentModel.ISupportInitialize)Anzahl_numericUpDown).BeginInit();
            this.SuspendLayout();

            // AnzahlText
            AnzahlText.AutoSize = true;
            AnzahlText.Location = new Point(20, 20);
            AnzahlText.Name = "AnzahlText";
            AnzahlText.Text = "Anzahl der Projektkopien";

            // Anzahl_numericUpDown
            Anzahl_numericUpDown.Location = new Point(20, 45);
            Anzahl_numericUpDown.Minimum = 1;
            Anzahl_numericUpDown.Maximum = 100;
            Anzahl_numericUpDown.Value = 1;
            Anzahl_numericUpDown.Name = "Anzahl_numericUpDown";
            Anzahl_numericUpDown.Size = new Size(80, 20);

            // OkButton
            OkButton.Location = new Point(20, 80);
            OkButton.Name = "OkButton";
            OkButton.Size = new Size(75, 25);
            OkButton.Text = "Ok";
            OkButton.Click += new EventHandler(Ok_Knopf_Click);

            // AbbrechenButton
            AbbrechenButton.Location = new Point(105, 80);
            AbbrechenButton.Name = "AbbrechenButton";
            AbbrechenButton.Size = new Size(75, 25);
            AbbrechenButton.Text = "Abbrechen";
            AbbrechenButton.Click += new EventHandler(Abbrechen_Knopf_Click);

            // FormTelbeNia_Angeb_Projektkopien
            ClientSize = new Size(200, 120);
            this.Controls.Add(AnzahlText);
            this.Controls.Add(Anzahl_numericUpDown);
            this.Controls.Add(OkButton);
            this.Controls.Add(AbbrechenButton);
            this.AcceptButton = OkButton;
            this.CancelButton = AbbrechenButton;
            this.Name = "FormTelbeNia_Angeb_Projektkopien";
            this.Text = "Projektkopien";
            ((System.ComponentModel.ISupportInitialize)Anzahl_numericUpDown).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
