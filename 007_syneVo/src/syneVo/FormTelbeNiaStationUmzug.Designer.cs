using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace syneVo
{
    partial class FormTelbeNiaStationUmzug
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Die verwendeten Ressourcen bereinigen.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormTelbeNiaStationUmzug));
            this.ImageListBaumStruktur = new System.Windows.Forms.ImageList(this.components);
            this.bnOK = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblOrt = new System.Windows.Forms.Label();
            this.rbOrt = new System.Windows.Forms.RadioButton();
            this.rbLager = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.bnAbbrechen = new System.Windows.Forms.Button();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.cbOrt = new DevExpress.XtraEditors.ComboBoxEdit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbOrt.Properties)).BeginInit();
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
            // bnOK
            // 
            this.bnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bnOK.Location = new System.Drawing.Point(326, 12);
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
            this.pictureBox1.Location = new System.Drawing.Point(330, 106);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(66, 71);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 3;
            this.pictureBox1.TabStop = false;
            // 
            // lblOrt
            // 
            this.lblOrt.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblOrt.AutoSize = true;
            this.lblOrt.Location = new System.Drawing.Point(12, 106);
            this.lblOrt.Name = "lblOrt";
            this.lblOrt.Size = new System.Drawing.Size(37, 13);
            this.lblOrt.TabIndex = 7;
            this.lblOrt.Text = "Lager:";
            // 
            // rbOrt
            // 
            this.rbOrt.AutoSize = true;
            this.rbOrt.Location = new System.Drawing.Point(12, 38);
            this.rbOrt.Name = "rbOrt";
            this.rbOrt.Size = new System.Drawing.Size(69, 17);
            this.rbOrt.TabIndex = 8;
            this.rbOrt.TabStop = true;
            this.rbOrt.Text = "neuer Ort";
            this.rbOrt.UseVisualStyleBackColor = true;
            this.rbOrt.CheckedChanged += new System.EventHandler(this.rbOrt_CheckedChanged);
            // 
            // rbLager
            // 
            this.rbLager.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.rbLager.AutoSize = true;
            this.rbLager.Location = new System.Drawing.Point(117, 38);
            this.rbLager.Name = "rbLager";
            this.rbLager.Size = new System.Drawing.Size(52, 17);
            this.rbLager.TabIndex = 9;
            this.rbLager.TabStop = true;
            this.rbLager.Text = "Lager";
            this.rbLager.UseVisualStyleBackColor = true;
            this.rbLager.CheckedChanged += new System.EventHandler(this.rbLager_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.cbOrt);
            this.groupBox1.Controls.Add(this.rbLager);
            this.groupBox1.Controls.Add(this.lblOrt);
            this.groupBox1.Controls.Add(this.rbOrt);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(308, 165);
            this.groupBox1.TabIndex = 11;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = " Umzug nach ";
            // 
            // bnAbbrechen
            // 
            this.bnAbbrechen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bnAbbrechen.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bnAbbrechen.Location = new System.Drawing.Point(326, 50);
            this.bnAbbrechen.Name = "bnAbbrechen";
            this.bnAbbrechen.Size = new System.Drawing.Size(79, 23);
            this.bnAbbrechen.TabIndex = 5;
            this.bnAbbrechen.Text = "Abbrechen";
            this.bnAbbrechen.UseVisualStyleBackColor = true;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Location = new System.Drawing.Point(0, 192);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(414, 22);
            this.statusStrip1.TabIndex = 12;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // cbOrt
            // 
            this.cbOrt.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbOrt.Location = new System.Drawing.Point(52, 103);
            this.cbOrt.Name = "cbOrt";
            this.cbOrt.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbOrt.Size = new System.Drawing.Size(241, 20);
            this.cbOrt.TabIndex = 11;
            // 
            // FormTelbeNiaStationUmzug
            // 
            this.AcceptButton = this.bnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bnAbbrechen;
            this.ClientSize = new System.Drawing.Size(414, 214);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.bnAbbrechen);
            this.Controls.Add(this.bnOK);
            this.Controls.Add(this.pictureBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(430, 250);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(430, 250);
            this.Name = "FormTelbeNiaStationUmzug";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Umzug von Umspannstation: ";
            this.Load += new System.EventHandler(this.FormTelbeNiaStationUmzug_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormTelbeNiaStationUmzug_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbOrt.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ImageList ImageListBaumStruktur;
        private System.Windows.Forms.Button bnOK;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label lblOrt;
        private System.Windows.Forms.RadioButton rbOrt;
        private System.Windows.Forms.RadioButton rbLager;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button bnAbbrechen;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private DevExpress.XtraEditors.ComboBoxEdit cbOrt;
    }
}
