namespace PrjDALRARIX
{
    partial class FormPrjDALRARIX_SerienbriefaktionObjekte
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

        #region Vom Windows Form-Designer generierter Code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPrjDALRARIX_SerienbriefaktionObjekte));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.KooNrText = new System.Windows.Forms.TextBox();
            this.button_Abbruch = new System.Windows.Forms.Button();
            this.button_OK = new System.Windows.Forms.Button();
            this.groupBox_Gebäude = new System.Windows.Forms.GroupBox();
            this.checkBox_Hausanschl = new System.Windows.Forms.CheckBox();
            this.label_Geb_HNr = new System.Windows.Forms.Label();
            this.textBox_Geb_Hausnummern = new System.Windows.Forms.TextBox();
            this.comboBox_Geb_Straße = new System.Windows.Forms.ComboBox();
            this.label_Geb_Straße = new System.Windows.Forms.Label();
            this.comboBox_Geb_Ort = new System.Windows.Forms.ComboBox();
            this.label_Geb_Ort = new System.Windows.Forms.Label();
            this.groupBox_Flurstück = new System.Windows.Forms.GroupBox();
            this.label_Flst_Flstnummern = new System.Windows.Forms.Label();
            this.textBox_Flstnummern = new System.Windows.Forms.TextBox();
            this.comboBox_Flst_Gemarkung = new System.Windows.Forms.ComboBox();
            this.label_Flst_Gemarkung = new System.Windows.Forms.Label();
            this.comboBox_Flst_Gemeinde = new System.Windows.Forms.ComboBox();
            this.label_Flst_Gemeinde = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.groupBox_Gebäude.SuspendLayout();
            this.groupBox_Flurstück.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.SystemColors.ControlLight;
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.KooNrText);
            this.groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.groupBox1.Location = new System.Drawing.Point(15, 414);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBox1.Size = new System.Drawing.Size(683, 92);
            this.groupBox1.TabIndex = 18;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Projektnummer/Koordinierungsnummer";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(381, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(247, 60);
            this.label1.TabIndex = 12;
            this.label1.Text = "Projektnummer wird für alle \r\nGebäude/Flurstücke dieser\r\nBefragung übernommen";
            // 
            // KooNrText
            // 
            this.KooNrText.Location = new System.Drawing.Point(72, 38);
            this.KooNrText.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.KooNrText.Name = "KooNrText";
            this.KooNrText.Size = new System.Drawing.Size(208, 26);
            this.KooNrText.TabIndex = 10;
            this.KooNrText.TextChanged += new System.EventHandler(this.KooNr_eingetragen_TextChanged);
            // 
            // button_Abbruch
            // 
            this.button_Abbruch.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.button_Abbruch.Location = new System.Drawing.Point(363, 511);
            this.button_Abbruch.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.button_Abbruch.Name = "button_Abbruch";
            this.button_Abbruch.Size = new System.Drawing.Size(101, 52);
            this.button_Abbruch.TabIndex = 17;
            this.button_Abbruch.Text = "Abbruch";
            this.button_Abbruch.UseVisualStyleBackColor = true;
            this.button_Abbruch.Click += new System.EventHandler(this.Abbruch_Btn_Click);
            // 
            // button_OK
            // 
            this.button_OK.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.button_OK.Location = new System.Drawing.Point(244, 511);
            this.button_OK.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.button_OK.Name = "button_OK";
            this.button_OK.Size = new System.Drawing.Size(101, 52);
            this.button_OK.TabIndex = 16;
            this.button_OK.Text = "OK";
            this.button_OK.UseVisualStyleBackColor = true;
            this.button_OK.Click += new System.EventHandler(this.OK_Btn_Click);
            // 
            // groupBox_Gebäude
            // 
            this.groupBox_Gebäude.BackColor = System.Drawing.Color.LightGray;
            this.groupBox_Gebäude.Controls.Add(this.checkBox_Hausanschl);
            this.groupBox_Gebäude.Controls.Add(this.label_Geb_HNr);
            this.groupBox_Gebäude.Controls.Add(this.textBox_Geb_Hausnummern);
            this.groupBox_Gebäude.Controls.Add(this.comboBox_Geb_Straße);
            this.groupBox_Gebäude.Controls.Add(this.label_Geb_Straße);
            this.groupBox_Gebäude.Controls.Add(this.comboBox_Geb_Ort);
            this.groupBox_Gebäude.Controls.Add(this.label_Geb_Ort);
            this.groupBox_Gebäude.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.groupBox_Gebäude.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.groupBox_Gebäude.Location = new System.Drawing.Point(12, 12);
            this.groupBox_Gebäude.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBox_Gebäude.Name = "groupBox_Gebäude";
            this.groupBox_Gebäude.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBox_Gebäude.Size = new System.Drawing.Size(333, 391);
            this.groupBox_Gebäude.TabIndex = 14;
            this.groupBox_Gebäude.TabStop = false;
            this.groupBox_Gebäude.Text = "Gebäude";
            // 
            // checkBox_Hausanschl
            // 
            this.checkBox_Hausanschl.Checked = true;
            this.checkBox_Hausanschl.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox_Hausanschl.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.checkBox_Hausanschl.Location = new System.Drawing.Point(11, 361);
            this.checkBox_Hausanschl.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.checkBox_Hausanschl.Name = "checkBox_Hausanschl";
            this.checkBox_Hausanschl.Size = new System.Drawing.Size(411, 25);
            this.checkBox_Hausanschl.TabIndex = 5;
            this.checkBox_Hausanschl.TabStop = false;
            this.checkBox_Hausanschl.Text = "nur Gebäude ohne Hausanschluss";
            this.checkBox_Hausanschl.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.checkBox_Hausanschl.UseVisualStyleBackColor = true;
            this.checkBox_Hausanschl.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // label_Geb_HNr
            // 
            this.label_Geb_HNr.AutoSize = true;
            this.label_Geb_HNr.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.label_Geb_HNr.Location = new System.Drawing.Point(5, 185);
            this.label_Geb_HNr.Name = "label_Geb_HNr";
            this.label_Geb_HNr.Size = new System.Drawing.Size(130, 20);
            this.label_Geb_HNr.TabIndex = 4;
            this.label_Geb_HNr.Text = "Hausnummern";
            // 
            // textBox_Geb_Hausnummern
            // 
            this.textBox_Geb_Hausnummern.Location = new System.Drawing.Point(39, 220);
            this.textBox_Geb_Hausnummern.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.textBox_Geb_Hausnummern.Multiline = true;
            this.textBox_Geb_Hausnummern.Name = "textBox_Geb_Hausnummern";
            this.textBox_Geb_Hausnummern.Size = new System.Drawing.Size(264, 126);
            this.textBox_Geb_Hausnummern.TabIndex = 3;
            this.textBox_Geb_Hausnummern.TextChanged += new System.EventHandler(this.Geb_HNr_eingetragen_TextChanged);
            // 
            // comboBox_Geb_Straße
            // 
            this.comboBox_Geb_Straße.FormattingEnabled = true;
            this.comboBox_Geb_Straße.Location = new System.Drawing.Point(39, 138);
            this.comboBox_Geb_Straße.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.comboBox_Geb_Straße.Name = "comboBox_Geb_Straße";
            this.comboBox_Geb_Straße.Size = new System.Drawing.Size(264, 28);
            this.comboBox_Geb_Straße.TabIndex = 2;
            this.comboBox_Geb_Straße.SelectedIndexChanged += new System.EventHandler(this.Geb_Straße_geändert_SelectedIndexChanged);
            // 
            // label_Geb_Straße
            // 
            this.label_Geb_Straße.AutoSize = true;
            this.label_Geb_Straße.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.label_Geb_Straße.Location = new System.Drawing.Point(5, 105);
            this.label_Geb_Straße.Name = "label_Geb_Straße";
            this.label_Geb_Straße.Size = new System.Drawing.Size(65, 20);
            this.label_Geb_Straße.TabIndex = 3;
            this.label_Geb_Straße.Text = "Straße";
            // 
            // comboBox_Geb_Ort
            // 
            this.comboBox_Geb_Ort.FormattingEnabled = true;
            this.comboBox_Geb_Ort.Location = new System.Drawing.Point(85, 42);
            this.comboBox_Geb_Ort.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.comboBox_Geb_Ort.Name = "comboBox_Geb_Ort";
            this.comboBox_Geb_Ort.Size = new System.Drawing.Size(217, 28);
            this.comboBox_Geb_Ort.TabIndex = 0;
            this.comboBox_Geb_Ort.SelectedIndexChanged += new System.EventHandler(this.Geb_Ort_geändert_IndexChanged);
            // 
            // label_Geb_Ort
            // 
            this.label_Geb_Ort.AutoSize = true;
            this.label_Geb_Ort.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.label_Geb_Ort.Location = new System.Drawing.Point(35, 42);
            this.label_Geb_Ort.Name = "label_Geb_Ort";
            this.label_Geb_Ort.Size = new System.Drawing.Size(36, 20);
            this.label_Geb_Ort.TabIndex = 1;
            this.label_Geb_Ort.Text = "Ort";
            // 
            // groupBox_Flurstück
            // 
            this.groupBox_Flurstück.BackColor = System.Drawing.Color.LightGray;
            this.groupBox_Flurstück.Controls.Add(this.label_Flst_Flstnummern);
            this.groupBox_Flurstück.Controls.Add(this.textBox_Flstnummern);
            this.groupBox_Flurstück.Controls.Add(this.comboBox_Flst_Gemarkung);
            this.groupBox_Flurstück.Controls.Add(this.label_Flst_Gemarkung);
            this.groupBox_Flurstück.Controls.Add(this.comboBox_Flst_Gemeinde);
            this.groupBox_Flurstück.Controls.Add(this.label_Flst_Gemeinde);
            this.groupBox_Flurstück.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.groupBox_Flurstück.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.groupBox_Flurstück.Location = new System.Drawing.Point(363, 12);
            this.groupBox_Flurstück.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBox_Flurstück.Name = "groupBox_Flurstück";
            this.groupBox_Flurstück.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBox_Flurstück.Size = new System.Drawing.Size(336, 391);
            this.groupBox_Flurstück.TabIndex = 15;
            this.groupBox_Flurstück.TabStop = false;
            this.groupBox_Flurstück.Text = "Flurstücke";
            // 
            // label_Flst_Flstnummern
            // 
            this.label_Flst_Flstnummern.AutoSize = true;
            this.label_Flst_Flstnummern.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.label_Flst_Flstnummern.Location = new System.Drawing.Point(5, 185);
            this.label_Flst_Flstnummern.Name = "label_Flst_Flstnummern";
            this.label_Flst_Flstnummern.Size = new System.Drawing.Size(174, 20);
            this.label_Flst_Flstnummern.TabIndex = 4;
            this.label_Flst_Flstnummern.Text = "Flurstücksnummern";
            // 
            // textBox_Flstnummern
            // 
            this.textBox_Flstnummern.Location = new System.Drawing.Point(39, 220);
            this.textBox_Flstnummern.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.textBox_Flstnummern.Multiline = true;
            this.textBox_Flstnummern.Name = "textBox_Flstnummern";
            this.textBox_Flstnummern.Size = new System.Drawing.Size(264, 126);
            this.textBox_Flstnummern.TabIndex = 3;
            this.textBox_Flstnummern.TextChanged += new System.EventHandler(this.Flst_FlstNr_eingetragen_TextChanged);
            // 
            // comboBox_Flst_Gemarkung
            // 
            this.comboBox_Flst_Gemarkung.FormattingEnabled = true;
            this.comboBox_Flst_Gemarkung.Location = new System.Drawing.Point(39, 138);
            this.comboBox_Flst_Gemarkung.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.comboBox_Flst_Gemarkung.Name = "comboBox_Flst_Gemarkung";
            this.comboBox_Flst_Gemarkung.Size = new System.Drawing.Size(264, 28);
            this.comboBox_Flst_Gemarkung.TabIndex = 2;
            this.comboBox_Flst_Gemarkung.SelectedIndexChanged += new System.EventHandler(this.Flst_Gemarkung_geändert_SelectedIndexChanged);
            // 
            // label_Flst_Gemarkung
            // 
            this.label_Flst_Gemarkung.AutoSize = true;
            this.label_Flst_Gemarkung.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.label_Flst_Gemarkung.Location = new System.Drawing.Point(5, 105);
            this.label_Flst_Gemarkung.Name = "label_Flst_Gemarkung";
            this.label_Flst_Gemarkung.Size = new System.Drawing.Size(104, 20);
            this.label_Flst_Gemarkung.TabIndex = 3;
            this.label_Flst_Gemarkung.Text = "Gemarkung";
            // 
            // comboBox_Flst_Gemeinde
            // 
            this.comboBox_Flst_Gemeinde.FormattingEnabled = true;
            this.comboBox_Flst_Gemeinde.Location = new System.Drawing.Point(85, 42);
            this.comboBox_Flst_Gemeinde.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.comboBox_Flst_Gemeinde.Name = "comboBox_Flst_Gemeinde";
            this.comboBox_Flst_Gemeinde.Size = new System.Drawing.Size(217, 28);
            this.comboBox_Flst_Gemeinde.TabIndex = 0;
            this.comboBox_Flst_Gemeinde.SelectedIndexChanged += new System.EventHandler(this.Flst_Gemd_geändert_IndexChanged);
            // 
            // label_Flst_Gemeinde
            // 
            this.label_Flst_Gemeinde.AutoSize = true;
            this.label_Flst_Gemeinde.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.label_Flst_Gemeinde.Location = new System.Drawing.Point(35, 42);
            this.label_Flst_Gemeinde.Name = "label_Flst_Gemeinde";
            this.label_Flst_Gemeinde.Size = new System.Drawing.Size(36, 20);
            this.label_Flst_Gemeinde.TabIndex = 1;
            this.label_Flst_Gemeinde.Text = "Ort";
            // 
            // FormPrjDALRARIX_SerienbriefaktionObjekte
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(709, 575);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.button_Abbruch);
            this.Controls.Add(this.button_OK);
            this.Controls.Add(this.groupBox_Gebäude);
            this.Controls.Add(this.groupBox_Flurstück);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "FormPrjDALRARIX_SerienbriefaktionObjekte";
            this.Text = "Befragung: Auswahl der Objekte";
            this.Load += new System.EventHandler(this.Form_Erfassung_Objektbereich_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox_Gebäude.ResumeLayout(false);
            this.groupBox_Gebäude.PerformLayout();
            this.groupBox_Flurstück.ResumeLayout(false);
            this.groupBox_Flurstück.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox KooNrText;
        private System.Windows.Forms.Button button_Abbruch;
        private System.Windows.Forms.Button button_OK;
        private System.Windows.Forms.GroupBox groupBox_Gebäude;
        private System.Windows.Forms.CheckBox checkBox_Hausanschl;
        private System.Windows.Forms.Label label_Geb_HNr;
        private System.Windows.Forms.TextBox textBox_Geb_Hausnummern;
        private System.Windows.Forms.ComboBox comboBox_Geb_Straße;
        private System.Windows.Forms.Label label_Geb_Straße;
        private System.Windows.Forms.ComboBox comboBox_Geb_Ort;
        private System.Windows.Forms.Label label_Geb_Ort;
        private System.Windows.Forms.GroupBox groupBox_Flurstück;
        private System.Windows.Forms.Label label_Flst_Flstnummern;
        private System.Windows.Forms.TextBox textBox_Flstnummern;
        private System.Windows.Forms.ComboBox comboBox_Flst_Gemarkung;
        private System.Windows.Forms.Label label_Flst_Gemarkung;
        private System.Windows.Forms.ComboBox comboBox_Flst_Gemeinde;
        private System.Windows.Forms.Label label_Flst_Gemeinde;
    }
}
