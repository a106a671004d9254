namespace TelbeNia
{
    partial class FormPRJSWPHAAkquiseTransferAngebote
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPRJSWPHAAkquiseTransferAngebote));
            this.BezeichnerGebäude = new System.Windows.Forms.Label();
            this.cbSchriftverkehr = new System.Windows.Forms.ComboBox();
            this.cbKostenträger = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cbBauherr = new System.Windows.Forms.ComboBox();
            this.ak_abbruch_button = new System.Windows.Forms.Button();
            this.ak_ok_Button = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.lblGewerke = new System.Windows.Forms.Label();
            this.cBGewerksauswahl = new System.Windows.Forms.ComboBox();
            this.lblAngebotErstelln = new System.Windows.Forms.Label();
            this.cBAngebotJaNein = new System.Windows.Forms.ComboBox();
            this.lblGebiet = new System.Windows.Forms.Label();
            this.cBGebietsauswahl = new System.Windows.Forms.ComboBox();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // BezeichnerGebäude
            // 
            this.BezeichnerGebäude.BackColor = System.Drawing.Color.White;
            this.BezeichnerGebäude.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BezeichnerGebäude.Font = new System.Drawing.Font("Tahoma", 20F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
            this.BezeichnerGebäude.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.BezeichnerGebäude.Location = new System.Drawing.Point(25, 26);
            this.BezeichnerGebäude.Name = "BezeichnerGebäude";
            this.BezeichnerGebäude.Size = new System.Drawing.Size(519, 95);
            this.BezeichnerGebäude.TabIndex = 1;
            this.BezeichnerGebäude.Text = "...";
            this.BezeichnerGebäude.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cbSchriftverkehr
            // 
            this.cbSchriftverkehr.FormattingEnabled = true;
            this.cbSchriftverkehr.Location = new System.Drawing.Point(184, 232);
            this.cbSchriftverkehr.Name = "cbSchriftverkehr";
            this.cbSchriftverkehr.Size = new System.Drawing.Size(218, 21);
            this.cbSchriftverkehr.TabIndex = 57;
            this.cbSchriftverkehr.SelectedValueChanged += new System.EventHandler(this.cbSchriftverkehr_SelectedValueChanged);
            // 
            // cbKostenträger
            // 
            this.cbKostenträger.FormattingEnabled = true;
            this.cbKostenträger.Location = new System.Drawing.Point(184, 272);
            this.cbKostenträger.Name = "cbKostenträger";
            this.cbKostenträger.Size = new System.Drawing.Size(218, 21);
            this.cbKostenträger.TabIndex = 59;
            this.cbKostenträger.SelectedValueChanged += new System.EventHandler(this.cbKostenträger_SelectedValueChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.label1.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label1.Location = new System.Drawing.Point(80, 37);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(74, 19);
            this.label1.TabIndex = 63;
            this.label1.Text = "Bauherr";
            this.label1.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.label3.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label3.Location = new System.Drawing.Point(38, 115);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(116, 19);
            this.label3.TabIndex = 65;
            this.label3.Text = "Kostenträger";
            this.label3.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.White;
            this.label2.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.label2.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label2.Location = new System.Drawing.Point(29, 75);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(125, 19);
            this.label2.TabIndex = 66;
            this.label2.Text = "Schriftverkehr";
            this.label2.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // cbBauherr
            // 
            this.cbBauherr.FormattingEnabled = true;
            this.cbBauherr.Location = new System.Drawing.Point(184, 194);
            this.cbBauherr.Name = "cbBauherr";
            this.cbBauherr.Size = new System.Drawing.Size(218, 21);
            this.cbBauherr.TabIndex = 67;
            this.cbBauherr.SelectedValueChanged += new System.EventHandler(this.cbBauherr_SelectedValueChanged);
            // 
            // ak_abbruch_button
            // 
            this.ak_abbruch_button.BackColor = System.Drawing.Color.White;
            this.ak_abbruch_button.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.ak_abbruch_button.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.ak_abbruch_button.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.ak_abbruch_button.Location = new System.Drawing.Point(444, 394);
            this.ak_abbruch_button.Name = "ak_abbruch_button";
            this.ak_abbruch_button.Size = new System.Drawing.Size(100, 84);
            this.ak_abbruch_button.TabIndex = 69;
            this.ak_abbruch_button.Text = "Abbruch";
            this.ak_abbruch_button.UseVisualStyleBackColor = false;
            this.ak_abbruch_button.Click += new System.EventHandler(this.ak_abbruch_button_Click);
            // 
            // ak_ok_Button
            // 
            this.ak_ok_Button.BackColor = System.Drawing.Color.White;
            this.ak_ok_Button.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ak_ok_Button.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.ak_ok_Button.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.ak_ok_Button.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ak_ok_Button.Location = new System.Drawing.Point(444, 289);
            this.ak_ok_Button.Name = "ak_ok_Button";
            this.ak_ok_Button.Size = new System.Drawing.Size(100, 84);
            this.ak_ok_Button.TabIndex = 68;
            this.ak_ok_Button.Text = "Ok";
            this.ak_ok_Button.UseVisualStyleBackColor = false;
            this.ak_ok_Button.Click += new System.EventHandler(this.ak_ok_Button_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.ForeColor = System.Drawing.Color.White;
            this.panel1.Location = new System.Drawing.Point(24, 26);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(499, 95);
            this.panel1.TabIndex = 70;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.White;
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.label3);
            this.panel2.Controls.Add(this.label2);
            this.panel2.ForeColor = System.Drawing.Color.White;
            this.panel2.Location = new System.Drawing.Point(24, 159);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(396, 170);
            this.panel2.TabIndex = 71;
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.White;
            this.panel3.Controls.Add(this.lblGewerke);
            this.panel3.Controls.Add(this.cBGewerksauswahl);
            this.panel3.Controls.Add(this.lblAngebotErstelln);
            this.panel3.Controls.Add(this.cBAngebotJaNein);
            this.panel3.Controls.Add(this.lblGebiet);
            this.panel3.Controls.Add(this.cBGebietsauswahl);
            this.panel3.ForeColor = System.Drawing.Color.White;
            this.panel3.Location = new System.Drawing.Point(24, 350);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(396, 170);
            this.panel3.TabIndex = 72;
            // 
            // lblGewerke
            // 
            this.lblGewerke.AutoSize = true;
            this.lblGewerke.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.lblGewerke.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lblGewerke.Location = new System.Drawing.Point(72, 77);
            this.lblGewerke.Name = "lblGewerke";
            this.lblGewerke.Size = new System.Drawing.Size(82, 19);
            this.lblGewerke.TabIndex = 76;
            this.lblGewerke.Text = "Gewerke";
            this.lblGewerke.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // cBGewerksauswahl
            // 
            this.cBGewerksauswahl.FormattingEnabled = true;
            this.cBGewerksauswahl.Location = new System.Drawing.Point(161, 75);
            this.cBGewerksauswahl.Name = "cBGewerksauswahl";
            this.cBGewerksauswahl.Size = new System.Drawing.Size(218, 21);
            this.cBGewerksauswahl.TabIndex = 77;
            this.cBGewerksauswahl.SelectedValueChanged += new System.EventHandler(this.cBGewerksauswahl_SelectedValueChanged);
            // 
            // lblAngebotErstelln
            // 
            this.lblAngebotErstelln.AutoSize = true;
            this.lblAngebotErstelln.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.lblAngebotErstelln.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lblAngebotErstelln.Location = new System.Drawing.Point(67, 117);
            this.lblAngebotErstelln.Name = "lblAngebotErstelln";
            this.lblAngebotErstelln.Size = new System.Drawing.Size(87, 19);
            this.lblAngebotErstelln.TabIndex = 74;
            this.lblAngebotErstelln.Text = "Angebot?";
            this.lblAngebotErstelln.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // cBAngebotJaNein
            // 
            this.cBAngebotJaNein.FormattingEnabled = true;
            this.cBAngebotJaNein.Location = new System.Drawing.Point(160, 115);
            this.cBAngebotJaNein.Name = "cBAngebotJaNein";
            this.cBAngebotJaNein.Size = new System.Drawing.Size(218, 21);
            this.cBAngebotJaNein.TabIndex = 75;
            this.cBAngebotJaNein.SelectedValueChanged += new System.EventHandler(this.cBAngebotJaNein_SelectedValueChanged);
            // 
            // lblGebiet
            // 
            this.lblGebiet.AutoSize = true;
            this.lblGebiet.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.lblGebiet.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lblGebiet.Location = new System.Drawing.Point(91, 39);
            this.lblGebiet.Name = "lblGebiet";
            this.lblGebiet.Size = new System.Drawing.Size(63, 19);
            this.lblGebiet.TabIndex = 66;
            this.lblGebiet.Text = "Gebiet";
            this.lblGebiet.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // cBGebietsauswahl
            // 
            this.cBGebietsauswahl.FormattingEnabled = true;
            this.cBGebietsauswahl.Location = new System.Drawing.Point(160, 37);
            this.cBGebietsauswahl.Name = "cBGebietsauswahl";
            this.cBGebietsauswahl.Size = new System.Drawing.Size(218, 21);
            this.cBGebietsauswahl.TabIndex = 73;
            this.cBGebietsauswahl.SelectedValueChanged += new System.EventHandler(this.cBGebietsauswahl_SelectedValueChanged);
            // 
            // FormPRJSWPHAAkquiseTransferAngebote
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Silver;
            this.ClientSize = new System.Drawing.Size(556, 526);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.ak_abbruch_button);
            this.Controls.Add(this.ak_ok_Button);
            this.Controls.Add(this.cbBauherr);
            this.Controls.Add(this.cbKostenträger);
            this.Controls.Add(this.cbSchriftverkehr);
            this.Controls.Add(this.BezeichnerGebäude);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormPRJSWPHAAkquiseTransferAngebote";
            this.Text = "Übertragung eines Akquiseprojekts in die Angebotsverwaltung";
            this.Load += new System.EventHandler(this.FormPRJSWPHAAkquiseTransferAngebote_Load);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Label BezeichnerGebäude;
        private System.Windows.Forms.ComboBox cbSchriftverkehr;
        private System.Windows.Forms.ComboBox cbKostenträger;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbBauherr;
        private System.Windows.Forms.Button ak_abbruch_button;
        private System.Windows.Forms.Button ak_ok_Button;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.ComboBox cBGebietsauswahl;
        private System.Windows.Forms.Label lblGebiet;
        private System.Windows.Forms.Label lblGewerke;
        private System.Windows.Forms.ComboBox cBGewerksauswahl;
        private System.Windows.Forms.Label lblAngebotErstelln;
        private System.Windows.Forms.ComboBox cBAngebotJaNein;
    }
}
