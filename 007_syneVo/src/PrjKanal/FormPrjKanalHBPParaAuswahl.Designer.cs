namespace PrjKanal
{
    partial class FormPrjKanalHBPParaAuswahl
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
            this.PPP_abbruch_button = new System.Windows.Forms.Button();
            this.PPP_ok_Button = new System.Windows.Forms.Button();
            this.comboBox_ParaSätze = new System.Windows.Forms.ComboBox();
            this.label2ParaSatzAuswahl = new System.Windows.Forms.Label();
            this.label1ParaSatzAuswahl = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // PPP_abbruch_button
            // 
            this.PPP_abbruch_button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.PPP_abbruch_button.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.3F, System.Drawing.FontStyle.Bold);
            this.PPP_abbruch_button.Location = new System.Drawing.Point(187, 142);
            this.PPP_abbruch_button.Name = "PPP_abbruch_button";
            this.PPP_abbruch_button.Size = new System.Drawing.Size(131, 56);
            this.PPP_abbruch_button.TabIndex = 3;
            this.PPP_abbruch_button.Text = "Abbruch";
            this.PPP_abbruch_button.UseVisualStyleBackColor = true;
            this.PPP_abbruch_button.Click += new System.EventHandler(this.AbbruchButtonClick);
            // 
            // PPP_ok_Button
            // 
            this.PPP_ok_Button.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.PPP_ok_Button.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.3F, System.Drawing.FontStyle.Bold);
            this.PPP_ok_Button.Location = new System.Drawing.Point(22, 142);
            this.PPP_ok_Button.Name = "PPP_ok_Button";
            this.PPP_ok_Button.Size = new System.Drawing.Size(131, 56);
            this.PPP_ok_Button.TabIndex = 2;
            this.PPP_ok_Button.Text = "Ok";
            this.PPP_ok_Button.UseVisualStyleBackColor = true;
            this.PPP_ok_Button.Click += new System.EventHandler(this.OkButtonClick);
            // 
            // comboBox_ParaSätze
            // 
            this.comboBox_ParaSätze.Font = new System.Drawing.Font("Tahoma", 10F);
            this.comboBox_ParaSätze.FormattingEnabled = true;
            this.comboBox_ParaSätze.Location = new System.Drawing.Point(22, 88);
            this.comboBox_ParaSätze.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.comboBox_ParaSätze.Name = "comboBox_ParaSätze";
            this.comboBox_ParaSätze.Size = new System.Drawing.Size(296, 24);
            this.comboBox_ParaSätze.TabIndex = 1;
            this.comboBox_ParaSätze.SelectedIndexChanged += new System.EventHandler(this.ParaSatz_geändert_IndexChanged);
            this.comboBox_ParaSätze.SelectedValueChanged += new System.EventHandler(this.ParaSatz_geändert_ValueChanged);
            // 
            // label2ParaSatzAuswahl
            // 
            this.label2ParaSatzAuswahl.AutoSize = true;
            this.label2ParaSatzAuswahl.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.5F, System.Drawing.FontStyle.Bold);
            this.label2ParaSatzAuswahl.Location = new System.Drawing.Point(19, 48);
            this.label2ParaSatzAuswahl.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label2ParaSatzAuswahl.Name = "label2ParaSatzAuswahl";
            this.label2ParaSatzAuswahl.Size = new System.Drawing.Size(179, 17);
            this.label2ParaSatzAuswahl.TabIndex = 99;
            this.label2ParaSatzAuswahl.Text = "für die Darstellung aus:";
            // 
            // label1ParaSatzAuswahl
            // 
            this.label1ParaSatzAuswahl.AutoSize = true;
            this.label1ParaSatzAuswahl.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.5F, System.Drawing.FontStyle.Bold);
            this.label1ParaSatzAuswahl.Location = new System.Drawing.Point(19, 30);
            this.label1ParaSatzAuswahl.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1ParaSatzAuswahl.Name = "label1ParaSatzAuswahl";
            this.label1ParaSatzAuswahl.Size = new System.Drawing.Size(279, 17);
            this.label1ParaSatzAuswahl.TabIndex = 99;
            this.label1ParaSatzAuswahl.Text = "Bitte wählen Sie einen Parametersatz";
            // 
            // FormPrjKanalHBPParaAuswahl
            // 
            this.AcceptButton = this.PPP_ok_Button;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.PPP_abbruch_button;
            this.ClientSize = new System.Drawing.Size(353, 223);
            this.Controls.Add(this.label1ParaSatzAuswahl);
            this.Controls.Add(this.label2ParaSatzAuswahl);
            this.Controls.Add(this.comboBox_ParaSätze);
            this.Controls.Add(this.PPP_abbruch_button);
            this.Controls.Add(this.PPP_ok_Button);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(369, 262);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(369, 262);
            this.Name = "FormPrjKanalHBPParaAuswahl";
            this.ShowIcon = false;
            this.Text = "Haltungsbestandsprotokoll";
            this.Load += new System.EventHandler(this.Form_AuswahlParas_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button PPP_abbruch_button;
        private System.Windows.Forms.Button PPP_ok_Button;
        private System.Windows.Forms.ComboBox comboBox_ParaSätze;
        private System.Windows.Forms.Label label2ParaSatzAuswahl;
        private System.Windows.Forms.Label label1ParaSatzAuswahl;
    }
}
