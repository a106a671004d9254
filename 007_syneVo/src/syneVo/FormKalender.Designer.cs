using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace syneVo
{
    partial class FormKalender
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.ImageList ImageListBaumStruktur;
        private System.Windows.Forms.Button bnOK;

        private System.Windows.Forms.PictureBox pictureBox1;
        private MonthCalendar Kalender;
        private CheckBox cbLeeren;
        /// <summary>
        /// Verwendete Ressourcen bereinigen.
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
            System.Windows.Forms.Button cbAbbrechen;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormKalender));
            this.ImageListBaumStruktur = new System.Windows.Forms.ImageList(this.components);
            this.bnOK = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.Kalender = new System.Windows.Forms.MonthCalendar();
            this.cbLeeren = new System.Windows.Forms.CheckBox();
            cbAbbrechen = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // cbAbbrechen
            // 
            cbAbbrechen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            cbAbbrechen.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            cbAbbrechen.Location = new System.Drawing.Point(208, 42);
            cbAbbrechen.Name = "bnAbbrechen";
            cbAbbrechen.Size = new System.Drawing.Size(79, 25);
            cbAbbrechen.TabIndex = 5;
            cbAbbrechen.Text = "Abbrechen";
            cbAbbrechen.UseVisualStyleBackColor = true;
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
            // bnOK
            // 
            this.bnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bnOK.Location = new System.Drawing.Point(208, 10);
            this.bnOK.Name = "bnOK";
            this.bnOK.Size = new System.Drawing.Size(79, 25);
            this.bnOK.TabIndex = 4;
            this.bnOK.Text = "OK";
            this.bnOK.UseVisualStyleBackColor = true;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.Image = global::syneVo.Properties.Resources.Cosl_Sys3;
            this.pictureBox1.Location = new System.Drawing.Point(221, 118);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(66, 76);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 3;
            this.pictureBox1.TabStop = false;
            // 
            // Kalender
            // 
            this.Kalender.Location = new System.Drawing.Point(12, 10);
            this.Kalender.MaxSelectionCount = 1;
            this.Kalender.Name = "Kalender";
            this.Kalender.TabIndex = 6;
            // 
            // cbLeeren
            // 
            this.cbLeeren.AutoSize = true;
            this.cbLeeren.Location = new System.Drawing.Point(65, 180);
            this.cbLeeren.Name = "cbLeeren";
            this.cbLeeren.Size = new System.Drawing.Size(56, 18);
            this.cbLeeren.TabIndex = 7;
            this.cbLeeren.Text = "leeren";
            this.cbLeeren.UseVisualStyleBackColor = true;
            // 
            // FormKalender
            // 
            this.AcceptButton = this.bnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = cbAbbrechen;
            this.ClientSize = new System.Drawing.Size(296, 201);
            this.Controls.Add(this.cbLeeren);
            this.Controls.Add(this.Kalender);
            this.Controls.Add(cbAbbrechen);
            this.Controls.Add(this.bnOK);
            this.Controls.Add(this.pictureBox1);
            this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(312, 237);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(312, 237);
            this.Name = "FormKalender";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Wählen Sie ein Datum";
            this.Load += new System.EventHandler(this.FormKalender_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormKalender_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
