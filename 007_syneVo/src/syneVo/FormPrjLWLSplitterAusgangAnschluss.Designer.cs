namespace syneVo
{
	partial class FormPrjLWLSplitterAusgangAnschluss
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPrjLWLSplitterAusgangAnschluss));
			this.panel1 = new System.Windows.Forms.Panel();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.bnAbbrechen = new System.Windows.Forms.Button();
			this.bnOk = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.cbSplitterAusgang = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.cbUeberschreiben = new System.Windows.Forms.CheckBox();
			this.cbSplitter = new System.Windows.Forms.ComboBox();
			this.lbSplitter = new System.Windows.Forms.Label();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.pictureBox2);
			this.panel1.Controls.Add(this.bnAbbrechen);
			this.panel1.Controls.Add(this.bnOk);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// pictureBox2
			// 
			resources.ApplyResources(this.pictureBox2, "pictureBox2");
			this.pictureBox2.Image = global::syneVo.Properties.Resources.Cosl_Sys3;
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.TabStop = false;
			// 
			// bnAbbrechen
			// 
			this.bnAbbrechen.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.bnAbbrechen, "bnAbbrechen");
			this.bnAbbrechen.Name = "bnAbbrechen";
			this.bnAbbrechen.UseVisualStyleBackColor = true;
			// 
			// bnOk
			// 
			this.bnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.bnOk, "bnOk");
			this.bnOk.Name = "bnOk";
			this.bnOk.UseVisualStyleBackColor = true;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.cbSplitterAusgang);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.cbUeberschreiben);
			this.groupBox1.Controls.Add(this.cbSplitter);
			this.groupBox1.Controls.Add(this.lbSplitter);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// cbSplitterAusgang
			// 
			this.cbSplitterAusgang.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbSplitterAusgang.FormattingEnabled = true;
			resources.ApplyResources(this.cbSplitterAusgang, "cbSplitterAusgang");
			this.cbSplitterAusgang.Name = "cbSplitterAusgang";
			this.cbSplitterAusgang.TextChanged += new System.EventHandler(this.cbSplitter_TextChanged);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			this.label1.TextChanged += new System.EventHandler(this.cbSplitter_TextChanged);
			this.label1.Click += new System.EventHandler(this.label1_Click);
			// 
			// cbUeberschreiben
			// 
			resources.ApplyResources(this.cbUeberschreiben, "cbUeberschreiben");
			this.cbUeberschreiben.Name = "cbUeberschreiben";
			this.cbUeberschreiben.UseVisualStyleBackColor = true;
			// 
			// cbSplitter
			// 
			this.cbSplitter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbSplitter.FormattingEnabled = true;
			resources.ApplyResources(this.cbSplitter, "cbSplitter");
			this.cbSplitter.Name = "cbSplitter";
			this.cbSplitter.TextChanged += new System.EventHandler(this.cbSplitter_TextChanged);
			// Mono meldet bei DropDownList den Wechsel der Auswahl nur über SelectedIndexChanged (kein TextChanged)
			this.cbSplitter.SelectedIndexChanged += new System.EventHandler(this.cbSplitter_TextChanged);
			// 
			// lbSplitter
			// 
			resources.ApplyResources(this.lbSplitter, "lbSplitter");
			this.lbSplitter.Name = "lbSplitter";
			this.lbSplitter.TextChanged += new System.EventHandler(this.cbSplitter_TextChanged);
			// 
			// FormPrjLWLSplitterAusgangAnschluss
			// 
			this.AcceptButton = this.bnOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.bnAbbrechen;
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.panel1);
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormPrjLWLSplitterAusgangAnschluss";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormPrjLWLSplitterAusgangAnschluss_FormClosing);
			this.Load += new System.EventHandler(this.FormPrjLWLSplitterAusgangAnschluss_Load);
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button bnAbbrechen;
		private System.Windows.Forms.Button bnOk;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.ComboBox cbSplitter;
		private System.Windows.Forms.Label lbSplitter;
		private System.Windows.Forms.CheckBox cbUeberschreiben;
		private System.Windows.Forms.ComboBox cbSplitterAusgang;
		private System.Windows.Forms.Label label1;
	}
}
