/*
 * Lets the user pick a year from a drop-down and keeps the choice in gewaehltesjahr. On load the
 * combo box gets year strings from 2014 on, and jahre maps each combo index to its year in the
 * same order. Selecting an entry raises SelectedIndexChanged, whose handler looks the index up in
 * jahre. The OK button only closes the form, so gewaehltesjahr holds the result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TelbeNia
{
    public class Form_BZP_Jahre : Form
    {
        private Button JahrbestaetigenButton;
        private Label JahrAuswahlenText;
        private ComboBox Jahrauswahl_comboBox1;
        private IContainer components;

        public Form_BZP_Jahre()
        {
            InitializeComponent();
        }
        // Ladet die Form, befuellt die comboBox und gibt die Auswahl vor.
        private void Form_BZP_Jahre_Load(object sender, EventArgs e)
        {
           
            // Rebuilt on each load. Index i holds 2014 + i, the same position as its combo item,
            // so combo index 3 maps to 2017.
            jahre = new Dictionary<int, int>();
            int start_Jahresauswahl = 2014;

            // Berechnet die Anzahl der verfügbaren Jahre:
            // Das aktuelle Jahr minus 2014 plus 7 Jahre (BZP-Plane).
            // exemplarisch: 2022-2014=8 + 7 = 15 Jahre, also 2014 bis 2028.
            int erlaubteJahre = System.DateTime.Now.Year - start_Jahresauswahl + 7;

            // Erstelle ein Dictionary mit den Jahren, dessen ERSTES VORHANDENE JAHR : 2014 ist!

            object[] zeilen = new object[erlaubteJahre];
            for (int i = 0; i < erlaubteJahre; i++)
            {
                // im dictionary darf es keine gleiche Index werden, sonst Crash !
                jahre.Add(i, 2014 + i);
                zeilen[i] = Convert.ToString(2014 + i);
            }

            Jahrauswahl_comboBox1.Items.AddRange(zeilen);

            // aktuelle Jahr wird übernommen und ausgewählt:
            gewaehltesjahr = System.DateTime.Now.Year;
            // The list runs six years past the current year, so IndexOf finds it whenever the
            // current year is 2014 or later. Setting SelectedIndex raises Jahrgeändert_Eventle,
            // which sets gewaehltesjahr again from jahre.
            Jahrauswahl_comboBox1.SelectedIndex = Jahrauswahl_comboBox1.Items.IndexOf(gewaehltesjahr.ToString());
            Activate();
        }

        // entscheidet, welches Jahr aktuell ausgewählt ist.
        private void Jahrgeändert_Eventle(object sender, EventArgs e)
        {
            int index;
            // If SelectedIndex is not a key, for example -1 when nothing is selected, TryGetValue
            // fails and gewaehltesjahr becomes 0.
            jahre.TryGetValue(Jahrauswahl_comboBox1.SelectedIndex, out index);
            gewaehltesjahr = index;
        }

        private void JahrBestaetigen_Knopf_Click(object sender, EventArgs e)
        {
            // There is no cancel path, so closing always leaves the current gewaehltesjahr as the
            // result.
            Close();
        }

        //Für die BZP-Planselektion
        public int gewaehltesjahr { get; set; }

        //Für die BZP-Planselektion
        public Dictionary<int, int> jahre { get; set; }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Form_BZP_Jahre));
            JahrbestaetigenButton = new Button();
            JahrAuswahlenText = new Label();
            Jahrauswahl_comboBox1 = new ComboBox();
            this.SuspendLayout();

            // JahrbestaetigenButton
            JahrbestaetigenButton.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
            JahrbestaetigenButton.Location = new Point(58, 95);
            JahrbestaetigenButton.Name = "JahrbestaetigenButton";
            JahrbestaetigenButton.Size = new Size(75, 46);
            JahrbestaetigenButton.TabIndex = 5;
            JahrbestaetigenButton.Text = "Ok";
            JahrbestaetigenButton.UseVisualStyleBackColor = true;
            JahrbestaetigenButton.Click += new EventHandler(JahrBestaetigen_Knopf_Click);

            // JahrAuswahlenText
            JahrAuswahlenText.AutoSize = true;
            JahrAuswahlenText.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
            JahrAuswahlenText.Location = new Point(44, 21);
            JahrAuswahlenText.Name = "JahrAuswahlenText";
            JahrAuswahlenText.Size = new Size(115, 16);
            JahrAuswahlenText.TabIndex = 4;
            JahrAuswahlenText.Text = "Jahr auswählen";

            // Jahrauswahl_comboBox1
            Jahrauswahl_comboBox1.FormattingEnabled = true;
            Jahrauswahl_comboBox1.Location = new Point(38, 53);
            Jahrauswahl_comboBox1.Name = "Jahrauswahl_comboBox1";
            Jahrauswahl_comboBox1.Size = new Size(121, 21);
            Jahrauswahl_comboBox1.TabIndex = 3;
            Jahrauswahl_comboBox1.SelectedIndexChanged += new EventHandler(Jahrgeändert_Eventle);

            // Form_BZP_Jahre
            ClientSize = new Size(196, 163);
            this.Controls.Add(JahrbestaetigenButton);
            this.Controls.Add(JahrAuswahlenText);
            this.Controls.Add(Jahrauswahl_comboBox1);
            Icon = (Icon)resources.GetObject("$this.Icon");
            this.Name = "Form_BZP_Jahre";
            this.Text = " ";
            Load += new EventHandler(Form_BZP_Jahre_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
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
