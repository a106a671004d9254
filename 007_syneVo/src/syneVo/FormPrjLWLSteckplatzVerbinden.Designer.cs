namespace syneVo
{
  partial class FormPrjLWLSteckplatzVerbinden
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose( bool disposing )
    {
      if ( disposing && ( components != null ) )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( FormPrjLWLSteckplatzVerbinden ) );
      this.panel1 = new System.Windows.Forms.Panel();
      this.pictureBox2 = new System.Windows.Forms.PictureBox();
      this.bnAbbrechen = new System.Windows.Forms.Button();
      this.bnOk = new System.Windows.Forms.Button();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.cbSteckplatz = new System.Windows.Forms.ComboBox();
      this.label1 = new System.Windows.Forms.Label();
      this.cbNurFreieSteckplätze = new System.Windows.Forms.CheckBox();
      this.cbRangierheitZiel = new System.Windows.Forms.ComboBox();
      this.lbKabel = new System.Windows.Forms.Label();
      this.panel1.SuspendLayout();
      ( (System.ComponentModel.ISupportInitialize)( this.pictureBox2 ) ).BeginInit();
      this.groupBox1.SuspendLayout();
      this.SuspendLayout();
      // 
      // panel1
      // 
      this.panel1.Controls.Add( this.pictureBox2 );
      this.panel1.Controls.Add( this.bnAbbrechen );
      this.panel1.Controls.Add( this.bnOk );
      resources.ApplyResources( this.panel1, "panel1" );
      this.panel1.Name = "panel1";
      // 
      // pictureBox2
      // 
      resources.ApplyResources( this.pictureBox2, "pictureBox2" );
      this.pictureBox2.Image = global::syneVo.Properties.Resources.Cosl_Sys3;
      this.pictureBox2.Name = "pictureBox2";
      this.pictureBox2.TabStop = false;
      // 
      // bnAbbrechen
      // 
      this.bnAbbrechen.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      resources.ApplyResources( this.bnAbbrechen, "bnAbbrechen" );
      this.bnAbbrechen.Name = "bnAbbrechen";
      this.bnAbbrechen.UseVisualStyleBackColor = true;
      // 
      // bnOk
      // 
      this.bnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
      resources.ApplyResources( this.bnOk, "bnOk" );
      this.bnOk.Name = "bnOk";
      this.bnOk.UseVisualStyleBackColor = true;
      // 
      // groupBox1
      // 
      resources.ApplyResources( this.groupBox1, "groupBox1" );
      this.groupBox1.Controls.Add( this.cbSteckplatz );
      this.groupBox1.Controls.Add( this.label1 );
      this.groupBox1.Controls.Add( this.cbNurFreieSteckplätze );
      this.groupBox1.Controls.Add( this.cbRangierheitZiel );
      this.groupBox1.Controls.Add( this.lbKabel );
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.TabStop = false;
      // 
      // cbSteckplatz
      // 
      resources.ApplyResources( this.cbSteckplatz, "cbSteckplatz" );
      this.cbSteckplatz.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbSteckplatz.FormattingEnabled = true;
      this.cbSteckplatz.Name = "cbSteckplatz";
      // 
      // label1
      // 
      resources.ApplyResources( this.label1, "label1" );
      this.label1.Name = "label1";
      // 
      // cbNurFreieSteckplätze
      // 
      resources.ApplyResources( this.cbNurFreieSteckplätze, "cbNurFreieSteckplätze" );
      this.cbNurFreieSteckplätze.Checked = true;
      this.cbNurFreieSteckplätze.CheckState = System.Windows.Forms.CheckState.Checked;
      this.cbNurFreieSteckplätze.Name = "cbNurFreieSteckplätze";
      this.cbNurFreieSteckplätze.UseVisualStyleBackColor = true;
      // 
      // cbRangierheitZiel
      // 
      resources.ApplyResources( this.cbRangierheitZiel, "cbRangierheitZiel" );
      this.cbRangierheitZiel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbRangierheitZiel.FormattingEnabled = true;
      this.cbRangierheitZiel.Name = "cbRangierheitZiel";
      this.cbRangierheitZiel.SelectedValueChanged += new System.EventHandler( this.cbRangierheitZiel_SelectedValueChanged );
      // 
      // lbKabel
      // 
      resources.ApplyResources( this.lbKabel, "lbKabel" );
      this.lbKabel.Name = "lbKabel";
      // 
      // FormPrjLWLSteckplatzVerbinden
      // 
      this.AcceptButton = this.bnOk;
      resources.ApplyResources( this, "$this" );
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.bnAbbrechen;
      this.Controls.Add( this.groupBox1 );
      this.Controls.Add( this.panel1 );
      this.KeyPreview = true;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FormPrjLWLSteckplatzVerbinden";
      this.Load += new System.EventHandler( this.FormPrjLWLRangiereinheitVerbinden_Load );
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler( this.FormPrjLWLRangiereinheitVerbinden_FormClosing );
      this.panel1.ResumeLayout( false );
      ( (System.ComponentModel.ISupportInitialize)( this.pictureBox2 ) ).EndInit();
      this.groupBox1.ResumeLayout( false );
      this.groupBox1.PerformLayout();
      this.ResumeLayout( false );
    }

    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.Button bnAbbrechen;
    private System.Windows.Forms.Button bnOk;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.PictureBox pictureBox2;
    private System.Windows.Forms.ComboBox cbRangierheitZiel;
    private System.Windows.Forms.Label lbKabel;
    private System.Windows.Forms.CheckBox cbNurFreieSteckplätze;
    private System.Windows.Forms.ComboBox cbSteckplatz;
    private System.Windows.Forms.Label label1;
  }
}
