namespace syneVo
{
    partial class FormPrjRückbauImport
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Alle verwendeten Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPrjRückbauImport));
            this.ImageListBaumStruktur = new System.Windows.Forms.ImageList(this.components);
            this.Baum = new System.Windows.Forms.TreeView();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.bnAbbrechen = new System.Windows.Forms.Button();
            this.bnOK = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.cbProjektPartner = new System.Windows.Forms.ComboBox();
            this.lblProjektPartner = new System.Windows.Forms.Label();
            this.bnDokuListe = new System.Windows.Forms.Button();
            this.tbDokuListe = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // ImageListBaumStruktur
            // 
            this.ImageListBaumStruktur.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListBaumStruktur.ImageStream")));
            this.ImageListBaumStruktur.TransparentColor = System.Drawing.Color.Transparent;
            this.ImageListBaumStruktur.Images.SetKeyName(0, "pfeil1.ico");
            this.ImageListBaumStruktur.Images.SetKeyName(1, "Ordner1.ico");
            this.ImageListBaumStruktur.Images.SetKeyName(2, "Ordner1a.ico");
            this.ImageListBaumStruktur.Images.SetKeyName(3, "Ordner2.ico");
            this.ImageListBaumStruktur.Images.SetKeyName(4, "Ordner2a.ico");
            this.ImageListBaumStruktur.Images.SetKeyName(5, "Ordner3.ico");
            this.ImageListBaumStruktur.Images.SetKeyName(6, "Ordner3a.ico");
            this.ImageListBaumStruktur.Images.SetKeyName(7, "Ordner4.ico");
            this.ImageListBaumStruktur.Images.SetKeyName(8, "Ordner4a.ico");
            this.ImageListBaumStruktur.Images.SetKeyName(9, "Ordner.ico");
            this.ImageListBaumStruktur.Images.SetKeyName(10, "Ordner5a.ico");
            this.ImageListBaumStruktur.Images.SetKeyName(11, "ordner6.ico");
            this.ImageListBaumStruktur.Images.SetKeyName(12, "ico00055.ico");
            this.ImageListBaumStruktur.Images.SetKeyName(13, "Home.ico");
            this.ImageListBaumStruktur.Images.SetKeyName(14, "Haus16x16.ico");
            // 
            // Baum
            // 
            this.Baum.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Baum.CheckBoxes = true;
            this.Baum.ImageIndex = 0;
            this.Baum.ImageList = this.ImageListBaumStruktur;
            this.Baum.Location = new System.Drawing.Point(8, 8);
            this.Baum.Name = "Baum";
            this.Baum.SelectedImageIndex = 0;
            this.Baum.Size = new System.Drawing.Size(279, 204);
            this.Baum.TabIndex = 1;
            this.Baum.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.Baum_AfterCheck);
            this.Baum.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.Baum_AfterCollapse);
            this.Baum.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.Baum_AfterExpand);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Location = new System.Drawing.Point(0, 290);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(384, 22);
            this.statusStrip1.TabIndex = 2;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // bnAbbrechen
            // 
            this.bnAbbrechen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bnAbbrechen.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bnAbbrechen.Location = new System.Drawing.Point(296, 50);
            this.bnAbbrechen.Name = "bnAbbrechen";
            this.bnAbbrechen.Size = new System.Drawing.Size(79, 23);
            this.bnAbbrechen.TabIndex = 5;
            this.bnAbbrechen.Text = "Abbrechen";
            this.bnAbbrechen.UseVisualStyleBackColor = true;
            // 
            // bnOK
            // 
            this.bnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bnOK.Location = new System.Drawing.Point(296, 12);
            this.bnOK.Name = "bnOK";
            this.bnOK.Size = new System.Drawing.Size(79, 23);
            this.bnOK.TabIndex = 4;
            this.bnOK.Text = "OK";
            this.bnOK.UseVisualStyleBackColor = true;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.Image = global::syneVo.Properties.Resources.Cosl_Sys3;
            this.pictureBox1.Location = new System.Drawing.Point(309, 206);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(66, 71);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 3;
            this.pictureBox1.TabStop = false;
            // 
            // cbProjektPartner
            // 
            this.cbProjektPartner.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbProjektPartner.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbProjektPartner.FormattingEnabled = true;
            this.cbProjektPartner.Location = new System.Drawing.Point(91, 228);
            this.cbProjektPartner.Name = "cbProjektPartner";
            this.cbProjektPartner.Size = new System.Drawing.Size(196, 21);
            this.cbProjektPartner.TabIndex = 6;
            // 
            // lblProjektPartner
            // 
            this.lblProjektPartner.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblProjektPartner.AutoSize = true;
            this.lblProjektPartner.Location = new System.Drawing.Point(8, 231);
            this.lblProjektPartner.Name = "lblProjektPartner";
            this.lblProjektPartner.Size = new System.Drawing.Size(76, 13);
            this.lblProjektPartner.TabIndex = 7;
            this.lblProjektPartner.Text = "Projektpartner:";
            // 
            // bnDokuListe
            // 
            this.bnDokuListe.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.bnDokuListe.Location = new System.Drawing.Point(10, 255);
            this.bnDokuListe.Name = "bnDokuListe";
            this.bnDokuListe.Size = new System.Drawing.Size(75, 23);
            this.bnDokuListe.TabIndex = 8;
            this.bnDokuListe.Text = "DokuListe";
            this.bnDokuListe.UseVisualStyleBackColor = true;
            this.bnDokuListe.Click += new System.EventHandler(this.bnDokuListe_Click);
            // 
            // tbDokuListe
            // 
            this.tbDokuListe.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbDokuListe.Location = new System.Drawing.Point(92, 257);
            this.tbDokuListe.Name = "tbDokuListe";
            this.tbDokuListe.Size = new System.Drawing.Size(195, 20);
            this.tbDokuListe.TabIndex = 9;
            // 
            // FormPrjRückbauImport
            // 
            this.AcceptButton = this.bnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bnAbbrechen;
            this.ClientSize = new System.Drawing.Size(384, 312);
            this.Controls.Add(this.tbDokuListe);
            this.Controls.Add(this.bnDokuListe);
            this.Controls.Add(this.lblProjektPartner);
            this.Controls.Add(this.cbProjektPartner);
            this.Controls.Add(this.bnAbbrechen);
            this.Controls.Add(this.bnOK);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.Baum);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(400, 250);
            this.Name = "FormPrjRückbauImport";
            this.Text = "zu importierende Gebäude";
            this.Load += new System.EventHandler(this.FormPrjRückbauImport_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormPrjRückbauImport_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// FormPrjRückbauImport.cs uses these images by index: 1 and 2 for a collapsed and expanded property, 13
        /// for a building, 14 for a checked-out one. Inserting or reordering images shifts them.
        /// </summary>
        private System.Windows.Forms.ImageList ImageListBaumStruktur;
        private System.Windows.Forms.TreeView Baum;
        private System.Windows.Forms.StatusStrip statusStrip1;
        /// <summary>
        /// DialogResult.Cancel makes FormClosing skip all checks. bnOK's OK runs them, and they can
        /// keep the form open via e.Cancel.
        /// </summary>
        private System.Windows.Forms.Button bnAbbrechen;
        private System.Windows.Forms.Button bnOK;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.ComboBox cbProjektPartner;
        private System.Windows.Forms.Label lblProjektPartner;
        private System.Windows.Forms.Button bnDokuListe;
        private System.Windows.Forms.TextBox tbDokuListe;








    }
}
