namespace syneVo
{
    partial class FormSonderfunktion
    {

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Designer-Variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.Button bnAbbrechen;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSonderfunktion));
            this.ImageListBaumStruktur = new System.Windows.Forms.ImageList(this.components);
            this.Baum = new System.Windows.Forms.TreeView();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.bnOK = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.tbBeschreibung = new System.Windows.Forms.RichTextBox();
            bnAbbrechen = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // bnAbbrechen
            // 
            bnAbbrechen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            bnAbbrechen.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            bnAbbrechen.Location = new System.Drawing.Point(328, 54);
            bnAbbrechen.Name = "bnAbbrechen";
            bnAbbrechen.Size = new System.Drawing.Size(79, 25);
            bnAbbrechen.TabIndex = 5;
            bnAbbrechen.Text = "Abbrechen";
            bnAbbrechen.UseVisualStyleBackColor = true;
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
            this.ImageListBaumStruktur.Images.SetKeyName(13, "Sonderfunktionen16x16.ico");
            // 
            // Baum
            // 
            this.Baum.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Baum.ImageIndex = 0;
            this.Baum.ImageList = this.ImageListBaumStruktur;
            this.Baum.Location = new System.Drawing.Point(0, 0);
            this.Baum.Name = "Baum";
            this.Baum.SelectedImageIndex = 0;
            this.Baum.Size = new System.Drawing.Size(307, 224);
            this.Baum.TabIndex = 1;
            this.Baum.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.Baum_AfterCollapse);
            this.Baum.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.Baum_AfterExpand);
            this.Baum.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.Baum_AfterSelect);
            this.Baum.DoubleClick += new System.EventHandler(this.Baum_DoubleClick);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Location = new System.Drawing.Point(0, 289);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(414, 22);
            this.statusStrip1.TabIndex = 2;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // bnOK
            // 
            this.bnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bnOK.Location = new System.Drawing.Point(328, 13);
            this.bnOK.Name = "bnOK";
            this.bnOK.Size = new System.Drawing.Size(79, 25);
            this.bnOK.TabIndex = 4;
            this.bnOK.Text = "OK";
            this.bnOK.UseVisualStyleBackColor = true;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.Image = global::syneVo.Properties.Resources.Pelleto_Sys3;
            this.pictureBox1.Location = new System.Drawing.Point(342, 205);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(66, 76);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 3;
            this.pictureBox1.TabStop = false;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.Location = new System.Drawing.Point(13, 14);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.Baum);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.tbBeschreibung);
            this.splitContainer1.Size = new System.Drawing.Size(307, 267);
            this.splitContainer1.SplitterDistance = 224;
            this.splitContainer1.TabIndex = 6;
            // 
            // tbBeschreibung
            // 
            this.tbBeschreibung.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.tbBeschreibung.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbBeschreibung.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbBeschreibung.Location = new System.Drawing.Point(0, 0);
            this.tbBeschreibung.Name = "tbBeschreibung";
            this.tbBeschreibung.Size = new System.Drawing.Size(307, 39);
            this.tbBeschreibung.TabIndex = 0;
            this.tbBeschreibung.Text = "";
            // 
            // FormSonderfunktion
            // 
            this.AcceptButton = this.bnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = bnAbbrechen;
            this.ClientSize = new System.Drawing.Size(414, 311);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(bnAbbrechen);
            this.Controls.Add(this.bnOK);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.statusStrip1);
            this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(400, 300);
            this.Name = "FormSonderfunktion";
            this.Text = "Sonderfunktionen";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormSonderfunktion_FormClosing);
            this.Load += new System.EventHandler(this.FormSonderfunktion_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.ImageList ImageListBaumStruktur;
        private System.Windows.Forms.TreeView Baum;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.Button bnOK;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.RichTextBox tbBeschreibung;


    }
}
