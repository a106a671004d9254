namespace PrjDALRARIX
{
    partial class FormPrjDALRARIX_SetzeProjektnummerObjekte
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPrjDALRARIX_SetzeProjektnummerObjekte));
            this.TextBox_Projektnummer = new System.Windows.Forms.TextBox();
            this.button_Abbruch = new System.Windows.Forms.Button();
            this.button_OK = new System.Windows.Forms.Button();
            this.Label_Projektnummer = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // TextBox_Projektnummer
            // 
            this.TextBox_Projektnummer.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TextBox_Projektnummer.Location = new System.Drawing.Point(37, 69);
            this.TextBox_Projektnummer.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.TextBox_Projektnummer.Name = "TextBox_Projektnummer";
            this.TextBox_Projektnummer.Size = new System.Drawing.Size(155, 26);
            this.TextBox_Projektnummer.TabIndex = 7;
            this.TextBox_Projektnummer.TextChanged += new System.EventHandler(this.Form_EingabeProjektnummerFuerAlleObjekte_TextChanged);
            // 
            // button_Abbruch
            // 
            this.button_Abbruch.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.button_Abbruch.Location = new System.Drawing.Point(37, 133);
            this.button_Abbruch.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.button_Abbruch.Name = "button_Abbruch";
            this.button_Abbruch.Size = new System.Drawing.Size(101, 52);
            this.button_Abbruch.TabIndex = 6;
            this.button_Abbruch.Text = "Abbruch";
            this.button_Abbruch.UseVisualStyleBackColor = true;
            this.button_Abbruch.Click += new System.EventHandler(this.Abbruch_Btn_Click);
            // 
            // button_OK
            // 
            this.button_OK.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.button_OK.Location = new System.Drawing.Point(235, 133);
            this.button_OK.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.button_OK.Name = "button_OK";
            this.button_OK.Size = new System.Drawing.Size(101, 52);
            this.button_OK.TabIndex = 5;
            this.button_OK.Text = "OK";
            this.button_OK.UseVisualStyleBackColor = true;
            this.button_OK.Click += new System.EventHandler(this.OK_Btn_Click);
            // 
            // Label_Projektnummer
            // 
            this.Label_Projektnummer.AutoSize = true;
            this.Label_Projektnummer.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.8F, System.Drawing.FontStyle.Bold);
            this.Label_Projektnummer.Location = new System.Drawing.Point(33, 23);
            this.Label_Projektnummer.Name = "Label_Projektnummer";
            this.Label_Projektnummer.Size = new System.Drawing.Size(151, 24);
            this.Label_Projektnummer.TabIndex = 4;
            this.Label_Projektnummer.Text = "Projektnummer";
            // 
            // FormPrjDALRARIX_SetzeProjektnummerObjekte
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(395, 209);
            this.Controls.Add(this.TextBox_Projektnummer);
            this.Controls.Add(this.button_Abbruch);
            this.Controls.Add(this.button_OK);
            this.Controls.Add(this.Label_Projektnummer);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "FormPrjDALRARIX_SetzeProjektnummerObjekte";
            this.Text = "Projektnummer für alle Objekte";
            this.Load += new System.EventHandler(this.Form_EingabeProjektnummerFuerAlleObjekte_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox TextBox_Projektnummer;
        private System.Windows.Forms.Button button_Abbruch;
        private System.Windows.Forms.Button button_OK;
        private System.Windows.Forms.Label Label_Projektnummer;
    }
}
