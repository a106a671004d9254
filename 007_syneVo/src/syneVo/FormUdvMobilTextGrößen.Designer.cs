namespace syneVo
{
	partial class FormUdvMobilTextGrößen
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormUdvMobilTextGrößen));
			this.panel1 = new System.Windows.Forms.Panel();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.bnAbbrechen = new System.Windows.Forms.Button();
			this.bnOk = new System.Windows.Forms.Button();
			this.cbOriginalWerte = new System.Windows.Forms.CheckBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.separatorControl1 = new DevExpress.XtraEditors.SeparatorControl();
			this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
			this.feFontFenstertexte = new DevExpress.XtraEditors.FontEdit();
			this.feFontStrukturbaum = new DevExpress.XtraEditors.FontEdit();
			this.feFontEigenschaftsFenster = new DevExpress.XtraEditors.FontEdit();
			this.fontEdit4 = new DevExpress.XtraEditors.FontEdit();
			this.feFontTabellenueberschrift = new DevExpress.XtraEditors.FontEdit();
			this.feFontTabelle = new DevExpress.XtraEditors.FontEdit();
			this.feFontAlleElemente = new DevExpress.XtraEditors.FontEdit();
			this.feFontThemenbaum = new DevExpress.XtraEditors.FontEdit();
			this.tbTextgroesseFenstertexte = new DevExpress.XtraEditors.TextEdit();
			this.tbTextgroesseStrukturbaum = new DevExpress.XtraEditors.TextEdit();
			this.tbTextgroesseEigenschaftsFenster = new DevExpress.XtraEditors.TextEdit();
			this.tbTextgroesseTabellenueberschrift = new DevExpress.XtraEditors.TextEdit();
			this.tbTextgroesseAlleElemente = new DevExpress.XtraEditors.TextEdit();
			this.tbTextgroesseTabelle = new DevExpress.XtraEditors.TextEdit();
			this.tbTextgroesseThemenbaum = new DevExpress.XtraEditors.TextEdit();
			this.cbTabelle = new System.Windows.Forms.CheckBox();
			this.cbTabellenueberschrift = new System.Windows.Forms.CheckBox();
			this.cbEigenschaftsFenster = new System.Windows.Forms.CheckBox();
			this.cbFenstertexte = new System.Windows.Forms.CheckBox();
			this.cbAlleElemente = new System.Windows.Forms.CheckBox();
			this.cbStrukturbaum = new System.Windows.Forms.CheckBox();
			this.cbThemenbaum = new System.Windows.Forms.CheckBox();
			this.lblTextbeispiel = new System.Windows.Forms.Label();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.separatorControl1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.feFontFenstertexte.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.feFontStrukturbaum.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.feFontEigenschaftsFenster.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.fontEdit4.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.feFontTabellenueberschrift.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.feFontTabelle.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.feFontAlleElemente.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.feFontThemenbaum.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbTextgroesseFenstertexte.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbTextgroesseStrukturbaum.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbTextgroesseEigenschaftsFenster.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbTextgroesseTabellenueberschrift.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbTextgroesseAlleElemente.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbTextgroesseTabelle.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbTextgroesseThemenbaum.Properties)).BeginInit();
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
			// cbOriginalWerte
			// 
			resources.ApplyResources(this.cbOriginalWerte, "cbOriginalWerte");
			this.cbOriginalWerte.Name = "cbOriginalWerte";
			this.toolTip1.SetToolTip(this.cbOriginalWerte, resources.GetString("cbOriginalWerte.ToolTip"));
			this.cbOriginalWerte.UseVisualStyleBackColor = true;
			this.cbOriginalWerte.CheckedChanged += new System.EventHandler(this.cbOriginalGroessen_CheckedChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.separatorControl1);
			this.groupBox1.Controls.Add(this.labelControl3);
			this.groupBox1.Controls.Add(this.labelControl2);
			this.groupBox1.Controls.Add(this.labelControl1);
			this.groupBox1.Controls.Add(this.feFontFenstertexte);
			this.groupBox1.Controls.Add(this.feFontStrukturbaum);
			this.groupBox1.Controls.Add(this.feFontEigenschaftsFenster);
			this.groupBox1.Controls.Add(this.fontEdit4);
			this.groupBox1.Controls.Add(this.feFontTabellenueberschrift);
			this.groupBox1.Controls.Add(this.feFontTabelle);
			this.groupBox1.Controls.Add(this.feFontAlleElemente);
			this.groupBox1.Controls.Add(this.feFontThemenbaum);
			this.groupBox1.Controls.Add(this.tbTextgroesseFenstertexte);
			this.groupBox1.Controls.Add(this.tbTextgroesseStrukturbaum);
			this.groupBox1.Controls.Add(this.tbTextgroesseEigenschaftsFenster);
			this.groupBox1.Controls.Add(this.tbTextgroesseTabellenueberschrift);
			this.groupBox1.Controls.Add(this.tbTextgroesseAlleElemente);
			this.groupBox1.Controls.Add(this.tbTextgroesseTabelle);
			this.groupBox1.Controls.Add(this.tbTextgroesseThemenbaum);
			this.groupBox1.Controls.Add(this.cbOriginalWerte);
			this.groupBox1.Controls.Add(this.cbTabelle);
			this.groupBox1.Controls.Add(this.cbTabellenueberschrift);
			this.groupBox1.Controls.Add(this.cbEigenschaftsFenster);
			this.groupBox1.Controls.Add(this.cbFenstertexte);
			this.groupBox1.Controls.Add(this.cbAlleElemente);
			this.groupBox1.Controls.Add(this.cbStrukturbaum);
			this.groupBox1.Controls.Add(this.cbThemenbaum);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// separatorControl1
			// 
			resources.ApplyResources(this.separatorControl1, "separatorControl1");
			this.separatorControl1.Name = "separatorControl1";
			// 
			// labelControl3
			// 
			resources.ApplyResources(this.labelControl3, "labelControl3");
			this.labelControl3.Name = "labelControl3";
			// 
			// labelControl2
			// 
			resources.ApplyResources(this.labelControl2, "labelControl2");
			this.labelControl2.Name = "labelControl2";
			// 
			// labelControl1
			// 
			resources.ApplyResources(this.labelControl1, "labelControl1");
			this.labelControl1.Name = "labelControl1";
			// 
			// feFontFenstertexte
			// 
			resources.ApplyResources(this.feFontFenstertexte, "feFontFenstertexte");
			this.feFontFenstertexte.Name = "feFontFenstertexte";
			this.feFontFenstertexte.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("feFontFenstertexte.Properties.Buttons"))))});
			this.feFontFenstertexte.Properties.RecentlyUsedItemCount = 3;
			this.feFontFenstertexte.EditValueChanged += new System.EventHandler(this.FontEdit_EditValueChanged);
			// 
			// feFontStrukturbaum
			// 
			resources.ApplyResources(this.feFontStrukturbaum, "feFontStrukturbaum");
			this.feFontStrukturbaum.Name = "feFontStrukturbaum";
			this.feFontStrukturbaum.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("feFontStrukturbaum.Properties.Buttons"))))});
			this.feFontStrukturbaum.Properties.RecentlyUsedItemCount = 3;
			this.feFontStrukturbaum.EditValueChanged += new System.EventHandler(this.FontEdit_EditValueChanged);
			// 
			// feFontEigenschaftsFenster
			// 
			resources.ApplyResources(this.feFontEigenschaftsFenster, "feFontEigenschaftsFenster");
			this.feFontEigenschaftsFenster.Name = "feFontEigenschaftsFenster";
			this.feFontEigenschaftsFenster.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("feFontEigenschaftsFenster.Properties.Buttons"))))});
			this.feFontEigenschaftsFenster.Properties.RecentlyUsedItemCount = 3;
			this.feFontEigenschaftsFenster.EditValueChanged += new System.EventHandler(this.FontEdit_EditValueChanged);
			// 
			// fontEdit4
			// 
			resources.ApplyResources(this.fontEdit4, "fontEdit4");
			this.fontEdit4.Name = "fontEdit4";
			this.fontEdit4.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("fontEdit4.Properties.Buttons"))))});
			// 
			// feFontTabellenueberschrift
			// 
			resources.ApplyResources(this.feFontTabellenueberschrift, "feFontTabellenueberschrift");
			this.feFontTabellenueberschrift.Name = "feFontTabellenueberschrift";
			this.feFontTabellenueberschrift.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("feFontTabellenueberschrift.Properties.Buttons"))))});
			this.feFontTabellenueberschrift.Properties.RecentlyUsedItemCount = 3;
			this.feFontTabellenueberschrift.EditValueChanged += new System.EventHandler(this.FontEdit_EditValueChanged);
			// 
			// feFontTabelle
			// 
			resources.ApplyResources(this.feFontTabelle, "feFontTabelle");
			this.feFontTabelle.Name = "feFontTabelle";
			this.feFontTabelle.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("feFontTabelle.Properties.Buttons"))))});
			this.feFontTabelle.Properties.RecentlyUsedItemCount = 3;
			this.feFontTabelle.EditValueChanged += new System.EventHandler(this.FontEdit_EditValueChanged);
			// 
			// feFontAlleElemente
			// 
			resources.ApplyResources(this.feFontAlleElemente, "feFontAlleElemente");
			this.feFontAlleElemente.Name = "feFontAlleElemente";
			this.feFontAlleElemente.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("feFontAlleElemente.Properties.Buttons"))))});
			this.feFontAlleElemente.Properties.RecentlyUsedItemCount = 3;
			this.feFontAlleElemente.EditValueChanged += new System.EventHandler(this.feAlleElemente_EditValueChanged);
			// 
			// feFontThemenbaum
			// 
			resources.ApplyResources(this.feFontThemenbaum, "feFontThemenbaum");
			this.feFontThemenbaum.Name = "feFontThemenbaum";
			this.feFontThemenbaum.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("feFontThemenbaum.Properties.Buttons"))))});
			this.feFontThemenbaum.Properties.RecentlyUsedItemCount = 3;
			this.feFontThemenbaum.EditValueChanged += new System.EventHandler(this.FontEdit_EditValueChanged);
			// 
			// tbTextgroesseFenstertexte
			// 
			resources.ApplyResources(this.tbTextgroesseFenstertexte, "tbTextgroesseFenstertexte");
			this.tbTextgroesseFenstertexte.Name = "tbTextgroesseFenstertexte";
			this.tbTextgroesseFenstertexte.Properties.AccessibleDescription = resources.GetString("tbTextgroesseFenstertexte.Properties.AccessibleDescription");
			this.tbTextgroesseFenstertexte.Properties.DisplayFormat.FormatString = "F2";
			this.tbTextgroesseFenstertexte.Properties.EditFormat.FormatString = "F2";
			this.tbTextgroesseFenstertexte.Properties.MaskSettings.Set("MaskManagerType", typeof(DevExpress.Data.Mask.NumericMaskManager));
			this.tbTextgroesseFenstertexte.Properties.MaskSettings.Set("MaskManagerSignature", "allowNull=False");
			this.tbTextgroesseFenstertexte.Properties.MaskSettings.Set("mask", "f");
			this.tbTextgroesseFenstertexte.Properties.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("tbTextgroesseFenstertexte.Properties.UseMaskAsDisplayFormat")));
			this.tbTextgroesseFenstertexte.EditValueChanged += new System.EventHandler(this.textgroesse_EditValueChanged);
			// 
			// tbTextgroesseStrukturbaum
			// 
			resources.ApplyResources(this.tbTextgroesseStrukturbaum, "tbTextgroesseStrukturbaum");
			this.tbTextgroesseStrukturbaum.Name = "tbTextgroesseStrukturbaum";
			this.tbTextgroesseStrukturbaum.Properties.DisplayFormat.FormatString = "F2";
			this.tbTextgroesseStrukturbaum.Properties.EditFormat.FormatString = "F2";
			this.tbTextgroesseStrukturbaum.Properties.MaskSettings.Set("MaskManagerType", typeof(DevExpress.Data.Mask.NumericMaskManager));
			this.tbTextgroesseStrukturbaum.Properties.MaskSettings.Set("MaskManagerSignature", "allowNull=False");
			this.tbTextgroesseStrukturbaum.Properties.MaskSettings.Set("mask", "f");
			this.tbTextgroesseStrukturbaum.Properties.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("tbTextgroesseStrukturbaum.Properties.UseMaskAsDisplayFormat")));
			this.tbTextgroesseStrukturbaum.EditValueChanged += new System.EventHandler(this.textgroesse_EditValueChanged);
			// 
			// tbTextgroesseEigenschaftsFenster
			// 
			resources.ApplyResources(this.tbTextgroesseEigenschaftsFenster, "tbTextgroesseEigenschaftsFenster");
			this.tbTextgroesseEigenschaftsFenster.Name = "tbTextgroesseEigenschaftsFenster";
			this.tbTextgroesseEigenschaftsFenster.Properties.DisplayFormat.FormatString = "F2";
			this.tbTextgroesseEigenschaftsFenster.Properties.EditFormat.FormatString = "F2";
			this.tbTextgroesseEigenschaftsFenster.Properties.MaskSettings.Set("MaskManagerType", typeof(DevExpress.Data.Mask.NumericMaskManager));
			this.tbTextgroesseEigenschaftsFenster.Properties.MaskSettings.Set("MaskManagerSignature", "allowNull=False");
			this.tbTextgroesseEigenschaftsFenster.Properties.MaskSettings.Set("mask", "f");
			this.tbTextgroesseEigenschaftsFenster.Properties.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("tbTextgroesseEigenschaftsFenster.Properties.UseMaskAsDisplayFormat")));
			this.tbTextgroesseEigenschaftsFenster.EditValueChanged += new System.EventHandler(this.textgroesse_EditValueChanged);
			// 
			// tbTextgroesseTabellenueberschrift
			// 
			resources.ApplyResources(this.tbTextgroesseTabellenueberschrift, "tbTextgroesseTabellenueberschrift");
			this.tbTextgroesseTabellenueberschrift.Name = "tbTextgroesseTabellenueberschrift";
			this.tbTextgroesseTabellenueberschrift.Properties.DisplayFormat.FormatString = "F2";
			this.tbTextgroesseTabellenueberschrift.Properties.EditFormat.FormatString = "F2";
			this.tbTextgroesseTabellenueberschrift.Properties.MaskSettings.Set("MaskManagerType", typeof(DevExpress.Data.Mask.NumericMaskManager));
			this.tbTextgroesseTabellenueberschrift.Properties.MaskSettings.Set("MaskManagerSignature", "allowNull=False");
			this.tbTextgroesseTabellenueberschrift.Properties.MaskSettings.Set("mask", "f");
			this.tbTextgroesseTabellenueberschrift.Properties.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("tbTextgroesseTabellenueberschrift.Properties.UseMaskAsDisplayFormat")));
			this.tbTextgroesseTabellenueberschrift.EditValueChanged += new System.EventHandler(this.textgroesse_EditValueChanged);
			// 
			// tbTextgroesseAlleElemente
			// 
			resources.ApplyResources(this.tbTextgroesseAlleElemente, "tbTextgroesseAlleElemente");
			this.tbTextgroesseAlleElemente.Name = "tbTextgroesseAlleElemente";
			this.tbTextgroesseAlleElemente.Properties.DisplayFormat.FormatString = "F2";
			this.tbTextgroesseAlleElemente.Properties.EditFormat.FormatString = "F2";
			this.tbTextgroesseAlleElemente.Properties.MaskSettings.Set("MaskManagerType", typeof(DevExpress.Data.Mask.NumericMaskManager));
			this.tbTextgroesseAlleElemente.Properties.MaskSettings.Set("MaskManagerSignature", "allowNull=False");
			this.tbTextgroesseAlleElemente.Properties.MaskSettings.Set("mask", "f");
			this.tbTextgroesseAlleElemente.Properties.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("tbTextgroesseAlleElemente.Properties.UseMaskAsDisplayFormat")));
			this.tbTextgroesseAlleElemente.EditValueChanged += new System.EventHandler(this.textgroesseAlleElemente_EditValueChanged);
			// 
			// tbTextgroesseTabelle
			// 
			resources.ApplyResources(this.tbTextgroesseTabelle, "tbTextgroesseTabelle");
			this.tbTextgroesseTabelle.Name = "tbTextgroesseTabelle";
			this.tbTextgroesseTabelle.Properties.DisplayFormat.FormatString = "F2";
			this.tbTextgroesseTabelle.Properties.EditFormat.FormatString = "F2";
			this.tbTextgroesseTabelle.Properties.MaskSettings.Set("MaskManagerType", typeof(DevExpress.Data.Mask.NumericMaskManager));
			this.tbTextgroesseTabelle.Properties.MaskSettings.Set("MaskManagerSignature", "allowNull=False");
			this.tbTextgroesseTabelle.Properties.MaskSettings.Set("mask", "f");
			this.tbTextgroesseTabelle.Properties.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("tbTextgroesseTabelle.Properties.UseMaskAsDisplayFormat")));
			this.tbTextgroesseTabelle.EditValueChanged += new System.EventHandler(this.textgroesse_EditValueChanged);
			// 
			// tbTextgroesseThemenbaum
			// 
			resources.ApplyResources(this.tbTextgroesseThemenbaum, "tbTextgroesseThemenbaum");
			this.tbTextgroesseThemenbaum.Name = "tbTextgroesseThemenbaum";
			this.tbTextgroesseThemenbaum.Properties.DisplayFormat.FormatString = "F2";
			this.tbTextgroesseThemenbaum.Properties.EditFormat.FormatString = "F2";
			this.tbTextgroesseThemenbaum.Properties.MaskSettings.Set("MaskManagerType", typeof(DevExpress.Data.Mask.NumericMaskManager));
			this.tbTextgroesseThemenbaum.Properties.MaskSettings.Set("MaskManagerSignature", "allowNull=False");
			this.tbTextgroesseThemenbaum.Properties.MaskSettings.Set("mask", "f");
			this.tbTextgroesseThemenbaum.Properties.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("tbTextgroesseThemenbaum.Properties.UseMaskAsDisplayFormat")));
			this.tbTextgroesseThemenbaum.EditValueChanged += new System.EventHandler(this.textgroesse_EditValueChanged);
			// 
			// cbTabelle
			// 
			resources.ApplyResources(this.cbTabelle, "cbTabelle");
			this.cbTabelle.Name = "cbTabelle";
			this.cbTabelle.UseVisualStyleBackColor = true;
			this.cbTabelle.CheckedChanged += new System.EventHandler(this.cbTabelle_CheckedChanged);
			// 
			// cbTabellenueberschrift
			// 
			resources.ApplyResources(this.cbTabellenueberschrift, "cbTabellenueberschrift");
			this.cbTabellenueberschrift.Name = "cbTabellenueberschrift";
			this.cbTabellenueberschrift.UseVisualStyleBackColor = true;
			this.cbTabellenueberschrift.CheckedChanged += new System.EventHandler(this.cbTabellenUeberschrift_CheckedChanged);
			// 
			// cbEigenschaftsFenster
			// 
			resources.ApplyResources(this.cbEigenschaftsFenster, "cbEigenschaftsFenster");
			this.cbEigenschaftsFenster.Name = "cbEigenschaftsFenster";
			this.cbEigenschaftsFenster.UseVisualStyleBackColor = true;
			this.cbEigenschaftsFenster.CheckedChanged += new System.EventHandler(this.cbEigFen_CheckedChanged);
			// 
			// cbFenstertexte
			// 
			resources.ApplyResources(this.cbFenstertexte, "cbFenstertexte");
			this.cbFenstertexte.Name = "cbFenstertexte";
			this.cbFenstertexte.UseVisualStyleBackColor = true;
			this.cbFenstertexte.CheckedChanged += new System.EventHandler(this.cbFensterTexte_CheckedChanged);
			// 
			// cbAlleElemente
			// 
			resources.ApplyResources(this.cbAlleElemente, "cbAlleElemente");
			this.cbAlleElemente.Name = "cbAlleElemente";
			this.cbAlleElemente.UseVisualStyleBackColor = true;
			this.cbAlleElemente.CheckedChanged += new System.EventHandler(this.cbAlleElemente_CheckedChanged);
			// 
			// cbStrukturbaum
			// 
			resources.ApplyResources(this.cbStrukturbaum, "cbStrukturbaum");
			this.cbStrukturbaum.Name = "cbStrukturbaum";
			this.cbStrukturbaum.UseVisualStyleBackColor = true;
			this.cbStrukturbaum.CheckedChanged += new System.EventHandler(this.cbStrukturBaum_CheckedChanged);
			// 
			// cbThemenbaum
			// 
			resources.ApplyResources(this.cbThemenbaum, "cbThemenbaum");
			this.cbThemenbaum.Name = "cbThemenbaum";
			this.cbThemenbaum.UseVisualStyleBackColor = true;
			this.cbThemenbaum.CheckedChanged += new System.EventHandler(this.cbThemenbaum_CheckedChanged);
			// 
			// lblTextbeispiel
			// 
			resources.ApplyResources(this.lblTextbeispiel, "lblTextbeispiel");
			this.lblTextbeispiel.AutoEllipsis = true;
			this.lblTextbeispiel.Name = "lblTextbeispiel";
			// 
			// FormUdvMobilTextGrößen
			// 
			this.AcceptButton = this.bnOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.bnAbbrechen;
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.lblTextbeispiel);
			this.Controls.Add(this.panel1);
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormUdvMobilTextGrößen";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormUdvMobilTextGrößen_FormClosing);
			this.Load += new System.EventHandler(this.FormUdvMobilTextGrößen_Load);
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.separatorControl1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.feFontFenstertexte.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.feFontStrukturbaum.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.feFontEigenschaftsFenster.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.fontEdit4.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.feFontTabellenueberschrift.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.feFontTabelle.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.feFontAlleElemente.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.feFontThemenbaum.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbTextgroesseFenstertexte.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbTextgroesseStrukturbaum.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbTextgroesseEigenschaftsFenster.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbTextgroesseTabellenueberschrift.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbTextgroesseAlleElemente.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbTextgroesseTabelle.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbTextgroesseThemenbaum.Properties)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button bnAbbrechen;
		private System.Windows.Forms.Button bnOk;
		private System.Windows.Forms.CheckBox cbOriginalWerte;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.CheckBox cbTabelle;
		private System.Windows.Forms.CheckBox cbEigenschaftsFenster;
		private System.Windows.Forms.CheckBox cbStrukturbaum;
		private System.Windows.Forms.CheckBox cbThemenbaum;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.CheckBox cbFenstertexte;
		private System.Windows.Forms.Label lblTextbeispiel;
		private System.Windows.Forms.CheckBox cbTabellenueberschrift;
		private DevExpress.XtraEditors.TextEdit tbTextgroesseThemenbaum;
		private DevExpress.XtraEditors.TextEdit tbTextgroesseFenstertexte;
		private DevExpress.XtraEditors.TextEdit tbTextgroesseStrukturbaum;
		private DevExpress.XtraEditors.TextEdit tbTextgroesseEigenschaftsFenster;
		private DevExpress.XtraEditors.TextEdit tbTextgroesseTabellenueberschrift;
		private DevExpress.XtraEditors.TextEdit tbTextgroesseTabelle;
		private DevExpress.XtraEditors.FontEdit feFontThemenbaum;
		private DevExpress.XtraEditors.LabelControl labelControl3;
		private DevExpress.XtraEditors.LabelControl labelControl2;
		private DevExpress.XtraEditors.LabelControl labelControl1;
		private DevExpress.XtraEditors.FontEdit feFontFenstertexte;
		private DevExpress.XtraEditors.FontEdit feFontStrukturbaum;
		private DevExpress.XtraEditors.FontEdit feFontEigenschaftsFenster;
		private DevExpress.XtraEditors.FontEdit fontEdit4;
		private DevExpress.XtraEditors.FontEdit feFontTabellenueberschrift;
		private DevExpress.XtraEditors.FontEdit feFontTabelle;
		private DevExpress.XtraEditors.SeparatorControl separatorControl1;
		private DevExpress.XtraEditors.FontEdit feFontAlleElemente;
		private DevExpress.XtraEditors.TextEdit tbTextgroesseAlleElemente;
		private System.Windows.Forms.CheckBox cbAlleElemente;
		private System.Windows.Forms.ToolTip toolTip1;
	}
}
