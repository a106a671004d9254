using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace syneVo
{
    partial class FormSuchen
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.Button bnOk;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label lblSuchBegriff;
        private System.Windows.Forms.TextBox tbSuche;
        private System.Windows.Forms.Button bnAbbrechen;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar1;
        private CheckBox cbRegexVerwenden;
        private CheckBox cbGrossKleinSchreibung;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSuchen));
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            this.bnOk = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblSuchBegriff = new System.Windows.Forms.Label();
            this.tbSuche = new System.Windows.Forms.TextBox();
            this.bnAbbrechen = new System.Windows.Forms.Button();
            this.cbRegexVerwenden = new System.Windows.Forms.CheckBox();
            this.cbGrossKleinSchreibung = new System.Windows.Forms.CheckBox();
            this.statusStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripProgressBar1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 140);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(304, 22);
            this.statusStrip1.TabIndex = 0;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripProgressBar1
            // 
            this.toolStripProgressBar1.Name = "toolStripProgressBar1";
            this.toolStripProgressBar1.Size = new System.Drawing.Size(100, 16);
            this.toolStripProgressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.toolStripProgressBar1.Visible = false;
            // 
            // bnOk
            // 
            this.bnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bnOk.Location = new System.Drawing.Point(231, 10);
            this.bnOk.Name = "bnOk";
            this.bnOk.Size = new System.Drawing.Size(68, 25);
            this.bnOk.TabIndex = 2;
            this.bnOk.Text = "&OK";
            this.bnOk.UseVisualStyleBackColor = true;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.Image = global::syneVo.Properties.Resources.Cosl_Sys3;
            this.pictureBox1.Location = new System.Drawing.Point(233, 69);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(66, 71);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 2;
            this.pictureBox1.TabStop = false;
            // 
            // lblSuchBegriff
            // 
            this.lblSuchBegriff.AutoSize = true;
            this.lblSuchBegriff.Location = new System.Drawing.Point(31, 26);
            this.lblSuchBegriff.Name = "lblSuchBegriff";
            this.lblSuchBegriff.Size = new System.Drawing.Size(64, 13);
            this.lblSuchBegriff.TabIndex = 3;
            this.lblSuchBegriff.Text = "Suchbegriff:";
            // 
            // tbSuche
            // 
            this.tbSuche.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbSuche.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbSuche.Location = new System.Drawing.Point(34, 43);
            this.tbSuche.Name = "tbSuche";
            this.tbSuche.Size = new System.Drawing.Size(171, 22);
            this.tbSuche.TabIndex = 1;
            // 
            // bnAbbrechen
            // 
            this.bnAbbrechen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bnAbbrechen.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bnAbbrechen.Location = new System.Drawing.Point(231, 42);
            this.bnAbbrechen.Name = "bnAbbrechen";
            this.bnAbbrechen.Size = new System.Drawing.Size(67, 23);
            this.bnAbbrechen.TabIndex = 5;
            this.bnAbbrechen.Text = "A&bbrechen";
            this.bnAbbrechen.UseVisualStyleBackColor = true;
            // 
            // cbRegexVerwenden
            // 
            this.cbRegexVerwenden.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cbRegexVerwenden.AutoSize = true;
            this.cbRegexVerwenden.Enabled = false;
            this.cbRegexVerwenden.Location = new System.Drawing.Point(34, 119);
            this.cbRegexVerwenden.Name = "cbRegexVerwenden";
            this.cbRegexVerwenden.Size = new System.Drawing.Size(179, 17);
            this.cbRegexVerwenden.TabIndex = 6;
            this.cbRegexVerwenden.Text = "&Reguläre Ausdrücke verwenden";
            this.cbRegexVerwenden.UseVisualStyleBackColor = true;
            // 
            // cbGrossKleinSchreibung
            // 
            this.cbGrossKleinSchreibung.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cbGrossKleinSchreibung.AutoSize = true;
            this.cbGrossKleinSchreibung.Location = new System.Drawing.Point(34, 96);
            this.cbGrossKleinSchreibung.Name = "cbGrossKleinSchreibung";
            this.cbGrossKleinSchreibung.Size = new System.Drawing.Size(180, 17);
            this.cbGrossKleinSchreibung.TabIndex = 6;
            this.cbGrossKleinSchreibung.Text = "&Groß-/Kleinschreibung beachten";
            this.cbGrossKleinSchreibung.UseVisualStyleBackColor = true;
            // 
            // FormSuchen
            // 
            this.AcceptButton = this.bnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(304, 162);
            this.Controls.Add(this.cbGrossKleinSchreibung);
            this.Controls.Add(this.cbRegexVerwenden);
            this.Controls.Add(this.bnAbbrechen);
            this.Controls.Add(this.tbSuche);
            this.Controls.Add(this.lblSuchBegriff);
            this.Controls.Add(this.bnOk);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.statusStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(1280, 200);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(320, 200);
            this.Name = "FormSuchen";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Suchen";
            this.Load += new System.EventHandler(this.FormSuchen_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormSuchen_FormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormSuchen_KeyDown);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion


    }
}
