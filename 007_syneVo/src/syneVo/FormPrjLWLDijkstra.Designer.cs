namespace syneVo
{
	partial class FormPrjLWLDijkstra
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPrjLWLDijkstra));
			this.panel1 = new System.Windows.Forms.Panel();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.bnAbbrechen = new System.Windows.Forms.Button();
			this.bnOk = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.tbFreieFasern = new System.Windows.Forms.TextBox();
			this.tbKnotenNach = new System.Windows.Forms.TextBox();
			this.tbKnotenVon = new System.Windows.Forms.TextBox();
			this.lbKnotenNach = new System.Windows.Forms.Label();
			this.lbFreieFasern = new System.Windows.Forms.Label();
			this.lbKnotenVon = new System.Windows.Forms.Label();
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
			this.groupBox1.Controls.Add(this.tbFreieFasern);
			this.groupBox1.Controls.Add(this.tbKnotenNach);
			this.groupBox1.Controls.Add(this.tbKnotenVon);
			this.groupBox1.Controls.Add(this.lbKnotenNach);
			this.groupBox1.Controls.Add(this.lbFreieFasern);
			this.groupBox1.Controls.Add(this.lbKnotenVon);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// tbFreieFasern
			// 
			resources.ApplyResources(this.tbFreieFasern, "tbFreieFasern");
			this.tbFreieFasern.Name = "tbFreieFasern";
			// 
			// tbKnotenNach
			// 
			resources.ApplyResources(this.tbKnotenNach, "tbKnotenNach");
			this.tbKnotenNach.Name = "tbKnotenNach";
			// 
			// tbKnotenVon
			// 
			resources.ApplyResources(this.tbKnotenVon, "tbKnotenVon");
			this.tbKnotenVon.Name = "tbKnotenVon";
			// 
			// lbKnotenNach
			// 
			resources.ApplyResources(this.lbKnotenNach, "lbKnotenNach");
			this.lbKnotenNach.Name = "lbKnotenNach";
			// 
			// lbFreieFasern
			// 
			resources.ApplyResources(this.lbFreieFasern, "lbFreieFasern");
			this.lbFreieFasern.Name = "lbFreieFasern";
			// 
			// lbKnotenVon
			// 
			resources.ApplyResources(this.lbKnotenVon, "lbKnotenVon");
			this.lbKnotenVon.Name = "lbKnotenVon";
			// 
			// FormPrjLWLDijkstra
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
			this.Name = "FormPrjLWLDijkstra";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormPrjLWLDijkstra_FormClosing);
			this.Load += new System.EventHandler(this.FormPrjLWLDijkstra_Load);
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
		private System.Windows.Forms.Label lbKnotenVon;
		private System.Windows.Forms.Label lbFreieFasern;
		private System.Windows.Forms.Label lbKnotenNach;
		private System.Windows.Forms.TextBox tbFreieFasern;
		private System.Windows.Forms.TextBox tbKnotenNach;
		private System.Windows.Forms.TextBox tbKnotenVon;
	}
}
