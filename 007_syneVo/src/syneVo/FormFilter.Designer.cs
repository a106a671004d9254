namespace syneVo
{
	partial class FormFilter
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.StatusStrip statusStrip1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Button bnAbbrechen;
		private System.Windows.Forms.Button bnOk;
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label lblWert;
		private System.Windows.Forms.Label lblOperator;
		private DevExpress.XtraEditors.ComboBoxEdit cbOperator;
		private System.Windows.Forms.Label lblFeldName;
		private DevExpress.XtraEditors.ComboBoxEdit cbFeldname;
		private System.Windows.Forms.Button bnAuswahl;
		private System.Windows.Forms.TextBox tbWert;
		private System.Windows.Forms.ColumnHeader Feldname;
		private System.Windows.Forms.ColumnHeader Operator;
		private System.Windows.Forms.ColumnHeader Wert;
		private System.Windows.Forms.Button bnLoeschen;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Button bnHinZu;
		private System.Windows.Forms.Button bnVereinigen;

		/// <summary>
		/// Verwendete Ressourcen freigeben
		/// </summary>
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormFilter));
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.panel1 = new System.Windows.Forms.Panel();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.bnAbbrechen = new System.Windows.Forms.Button();
			this.bnOk = new System.Windows.Forms.Button();
			this.listView1 = new System.Windows.Forms.ListView();
			this.Feldname = new System.Windows.Forms.ColumnHeader();
			this.Operator = new System.Windows.Forms.ColumnHeader();
			this.Wert = new System.Windows.Forms.ColumnHeader();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.bnVereinigen = new System.Windows.Forms.Button();
			this.bnHinZu = new System.Windows.Forms.Button();
			this.bnAuswahl = new System.Windows.Forms.Button();
			this.tbWert = new System.Windows.Forms.TextBox();
			this.lblWert = new System.Windows.Forms.Label();
			this.lblOperator = new System.Windows.Forms.Label();
			this.cbOperator = new DevExpress.XtraEditors.ComboBoxEdit();
			this.lblFeldName = new System.Windows.Forms.Label();
			this.cbFeldname = new DevExpress.XtraEditors.ComboBoxEdit();
			this.bnLoeschen = new System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.cbOperator.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbFeldname.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// statusStrip1
			// 
			resources.ApplyResources(this.statusStrip1, "statusStrip1");
			this.statusStrip1.Name = "statusStrip1";
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Controls.Add(this.pictureBox1);
			this.panel1.Controls.Add(this.bnAbbrechen);
			this.panel1.Controls.Add(this.bnOk);
			this.panel1.Name = "panel1";
			// 
			// pictureBox1
			// 
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Image = global::syneVo.Properties.Resources.Cosl_Sys3;
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// bnAbbrechen
			// 
			resources.ApplyResources(this.bnAbbrechen, "bnAbbrechen");
			this.bnAbbrechen.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bnAbbrechen.Name = "bnAbbrechen";
			this.bnAbbrechen.UseVisualStyleBackColor = true;
			// 
			// bnOk
			// 
			resources.ApplyResources(this.bnOk, "bnOk");
			this.bnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bnOk.Name = "bnOk";
			this.bnOk.UseVisualStyleBackColor = true;
			// 
			// listView1
			// 
			resources.ApplyResources(this.listView1, "listView1");
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.Feldname,
			this.Operator,
			this.Wert});
			this.listView1.FullRowSelect = true;
			this.listView1.HideSelection = false;
			this.listView1.Name = "listView1";
			this.listView1.ShowItemToolTips = true;
			this.listView1.SmallImageList = this.imageList1;
			this.listView1.UseCompatibleStateImageBehavior = false;
			this.listView1.View = System.Windows.Forms.View.Details;
			this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
			this.listView1.DoubleClick += new System.EventHandler(this.listView1_DoubleClick);
			// 
			// Feldname
			// 
			resources.ApplyResources(this.Feldname, "Feldname");
			// 
			// Operator
			// 
			resources.ApplyResources(this.Operator, "Operator");
			// 
			// Wert
			// 
			resources.ApplyResources(this.Wert, "Wert");
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "FilterBedingung.ico");
			this.imageList1.Images.SetKeyName(1, "FilterBib16x16.ico");
			this.imageList1.Images.SetKeyName(2, "Vereinigen16x16.bmp");
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.bnVereinigen);
			this.groupBox1.Controls.Add(this.bnHinZu);
			this.groupBox1.Controls.Add(this.bnAuswahl);
			this.groupBox1.Controls.Add(this.tbWert);
			this.groupBox1.Controls.Add(this.lblWert);
			this.groupBox1.Controls.Add(this.lblOperator);
			this.groupBox1.Controls.Add(this.cbOperator);
			this.groupBox1.Controls.Add(this.lblFeldName);
			this.groupBox1.Controls.Add(this.cbFeldname);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// bnVereinigen
			// 
			this.bnVereinigen.Image = global::syneVo.Properties.Resources.Vereinigen16x16;
			resources.ApplyResources(this.bnVereinigen, "bnVereinigen");
			this.bnVereinigen.Name = "bnVereinigen";
			this.bnVereinigen.UseVisualStyleBackColor = true;
			this.bnVereinigen.Click += new System.EventHandler(this.bnVereinigen_Click);
			// 
			// bnHinZu
			// 
			this.bnHinZu.Image = global::syneVo.Properties.Resources.Pfeil_runter2;
			resources.ApplyResources(this.bnHinZu, "bnHinZu");
			this.bnHinZu.Name = "bnHinZu";
			this.bnHinZu.UseVisualStyleBackColor = true;
			this.bnHinZu.Click += new System.EventHandler(this.bnHinzu_Click);
			// 
			// bnAuswahl
			// 
			resources.ApplyResources(this.bnAuswahl, "bnAuswahl");
			this.bnAuswahl.Image = global::syneVo.Properties.Resources.Auswahl;
			this.bnAuswahl.Name = "bnAuswahl";
			this.bnAuswahl.UseVisualStyleBackColor = true;
			this.bnAuswahl.Click += new System.EventHandler(this.bnAuswahl_Click);
			// 
			// tbWert
			// 
			resources.ApplyResources(this.tbWert, "tbWert");
			this.tbWert.Name = "tbWert";
			// 
			// lblWert
			// 
			resources.ApplyResources(this.lblWert, "lblWert");
			this.lblWert.Name = "lblWert";
			// 
			// lblOperator
			// 
			resources.ApplyResources(this.lblOperator, "lblOperator");
			this.lblOperator.Name = "lblOperator";
			// 
			// cbOperator
			// 
			resources.ApplyResources(this.cbOperator, "cbOperator");
			this.cbOperator.Name = "cbOperator";
			this.cbOperator.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cbOperator.Properties.Buttons"))))});
			this.cbOperator.Properties.DropDownRows = 25;
			this.cbOperator.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cbOperator.Properties.LookAndFeel.UseWindowsXPTheme = true;
			this.cbOperator.Properties.PopupSizeable = true;
			this.cbOperator.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
			this.cbOperator.SelectedIndexChanged += new System.EventHandler(this.cbOperator_SelectedIndexChanged);
			// 
			// lblFeldName
			// 
			resources.ApplyResources(this.lblFeldName, "lblFeldName");
			this.lblFeldName.Name = "lblFeldName";
			// 
			// cbFeldname
			// 
			resources.ApplyResources(this.cbFeldname, "cbFeldname");
			this.cbFeldname.Name = "cbFeldname";
			this.cbFeldname.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cbFeldname.Properties.Buttons"))))});
			this.cbFeldname.Properties.DropDownRows = 25;
			this.cbFeldname.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cbFeldname.Properties.LookAndFeel.UseWindowsXPTheme = true;
			this.cbFeldname.Properties.PopupSizeable = true;
			this.cbFeldname.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
			this.cbFeldname.SelectedIndexChanged += new System.EventHandler(this.cbFeldname_SelectedIndexChanged);
			// 
			// bnLoeschen
			// 
			resources.ApplyResources(this.bnLoeschen, "bnLoeschen");
			this.bnLoeschen.Image = global::syneVo.Properties.Resources.Loe;
			this.bnLoeschen.Name = "bnLoeschen";
			this.bnLoeschen.UseVisualStyleBackColor = true;
			this.bnLoeschen.Click += new System.EventHandler(this.bnLoeschen_Click);
			// 
			// FormFilter
			// 
			this.AcceptButton = this.bnOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.bnAbbrechen;
			this.Controls.Add(this.bnLoeschen);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.listView1);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.statusStrip1);
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormFilter";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormFilter_FormClosing);
			this.Load += new System.EventHandler(this.FormFilter_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormFilter_KeyDown);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.cbOperator.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbFeldname.Properties)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
