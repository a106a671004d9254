namespace syneVo
{
    partial class FormFelderHierarchisch
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            components = new System.ComponentModel.Container();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.EigFen = new PropertyGridEx.PropertyGridEx();
            this.bnAbbrechen = new System.Windows.Forms.Button();
            this.bnOk = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.EigFen);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.bnAbbrechen);
            this.splitContainer1.Panel2.Controls.Add(this.bnOk);
            this.splitContainer1.Panel2.Controls.Add(this.pictureBox1);
            this.splitContainer1.Size = new System.Drawing.Size(334, 261);
            this.splitContainer1.SplitterDistance = 250;
            this.splitContainer1.SplitterWidth = 1;
            this.splitContainer1.TabIndex = 0;
            // 
            // EigFen
            // 
            this.EigFen.DocCommentDescription.AutoEllipsis = true;
            this.EigFen.DocCommentDescription.Cursor = System.Windows.Forms.Cursors.Default;
            this.EigFen.DocCommentDescription.Location = new System.Drawing.Point(3, 18);
            this.EigFen.DocCommentDescription.Name = "";
            this.EigFen.DocCommentDescription.Size = new System.Drawing.Size(244, 37);
            this.EigFen.DocCommentDescription.TabIndex = 1;
            this.EigFen.DocCommentImage = null;
            this.EigFen.DocCommentTitle.Cursor = System.Windows.Forms.Cursors.Default;
            this.EigFen.DocCommentTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.EigFen.DocCommentTitle.Location = new System.Drawing.Point(3, 3);
            this.EigFen.DocCommentTitle.Name = "";
            this.EigFen.DocCommentTitle.Size = new System.Drawing.Size(244, 15);
            this.EigFen.DocCommentTitle.TabIndex = 0;
            this.EigFen.DocCommentTitle.UseMnemonic = false;
            this.EigFen.Dock = System.Windows.Forms.DockStyle.Fill;
            this.EigFen.Location = new System.Drawing.Point(0, 0);
            this.EigFen.Name = "EigFen";
            this.EigFen.Size = new System.Drawing.Size(250, 261);
            this.EigFen.TabIndex = 0;
            this.EigFen.ToolStrip.AccessibleName = "ToolBar";
            this.EigFen.ToolStrip.AccessibleRole = System.Windows.Forms.AccessibleRole.ToolBar;
            this.EigFen.ToolStrip.AllowMerge = false;
            this.EigFen.ToolStrip.AutoSize = false;
            this.EigFen.ToolStrip.CanOverflow = false;
            this.EigFen.ToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.EigFen.ToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.EigFen.ToolStrip.Location = new System.Drawing.Point(0, 1);
            this.EigFen.ToolStrip.Name = "";
            this.EigFen.ToolStrip.Padding = new System.Windows.Forms.Padding(2, 0, 1, 0);
            this.EigFen.ToolStrip.Size = new System.Drawing.Size(250, 25);
            this.EigFen.ToolStrip.TabIndex = 1;
            this.EigFen.ToolStrip.TabStop = true;
            this.EigFen.ToolStrip.Text = "PropertyGridToolBar";
            this.EigFen.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.EigFen_PropertyValueChanged);
            // 
            // bnAbbrechen
            // 
            this.bnAbbrechen.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.bnAbbrechen.AutoSize = true;
            this.bnAbbrechen.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bnAbbrechen.Location = new System.Drawing.Point(5, 50);
            this.bnAbbrechen.Name = "bnAbbrechen";
            this.bnAbbrechen.Size = new System.Drawing.Size(75, 23);
            this.bnAbbrechen.TabIndex = 2;
            this.bnAbbrechen.Text = "Abbrechen";
            this.bnAbbrechen.UseVisualStyleBackColor = true;
            // 
            // bnOk
            // 
            this.bnOk.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.bnOk.AutoSize = true;
            this.bnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bnOk.Location = new System.Drawing.Point(5, 12);
            this.bnOk.Name = "bnOk";
            this.bnOk.Size = new System.Drawing.Size(75, 23);
            this.bnOk.TabIndex = 1;
            this.bnOk.Text = "OK";
            this.bnOk.UseVisualStyleBackColor = true;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.Image = global::syneVo.Properties.Resources.Pelleto_Sys3;
            this.pictureBox1.Location = new System.Drawing.Point(12, 178);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(66, 71);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // FormFelderHierarchisch
            // 
            this.AcceptButton = this.bnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.CancelButton = this.bnAbbrechen;
            this.ClientSize = new System.Drawing.Size(334, 261);
            this.ControlBox = false;
            this.Controls.Add(this.splitContainer1);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(800, 800);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(350, 250);
            this.Name = "FormFelderHierarchisch";
            this.Text = "FormFelderHierarchisch";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormFelderHierarchisch_FormClosing);
            this.Load += new System.EventHandler(this.FormFelderHierarchisch_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer1;
        private PropertyGridEx.PropertyGridEx EigFen;
        private System.Windows.Forms.Button bnOk;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Button bnAbbrechen;
    }
}
