namespace MoRE.Rechenkern {
  partial class FormRechenkern {

    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      System.Windows.Forms.GroupBox gbRechenlauf;
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormRechenkern));
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.lbSzenarioName = new System.Windows.Forms.Label();
      this.cbSzenarioArt = new DevExpress.XtraEditors.ComboBoxEdit();
      this.lbArt = new System.Windows.Forms.Label();
      this.ckSzenario = new System.Windows.Forms.CheckBox();
      this.cbSzenarioName = new DevExpress.XtraEditors.ComboBoxEdit();
      this.cbRechenstapel = new DevExpress.XtraEditors.ComboBoxEdit();
      this.lblStoffe = new System.Windows.Forms.Label();
      this.lblJahre = new System.Windows.Forms.Label();
      this.cbJahre = new DevExpress.XtraEditors.CheckedComboBoxEdit();
      this.lblRechenstapel = new System.Windows.Forms.Label();
      this.cbStoffe = new DevExpress.XtraEditors.CheckedComboBoxEdit();
      this.cbProtokollAusfuehrlich = new System.Windows.Forms.CheckBox();
      this.progressBar1 = new System.Windows.Forms.ProgressBar();
      this.lbZeit = new System.Windows.Forms.Label();
      this.timer1 = new System.Windows.Forms.Timer(this.components);
      this.bnStarten = new System.Windows.Forms.Button();
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      this.pictureBox2 = new System.Windows.Forms.PictureBox();
      this.pictureBox3 = new System.Windows.Forms.PictureBox();
      this.lblBanner = new iGreen.Controls.uControls.uLabelX.uLabelX();
      gbRechenlauf = new System.Windows.Forms.GroupBox();
      gbRechenlauf.SuspendLayout();
      this.groupBox1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.cbSzenarioArt.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbSzenarioName.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbRechenstapel.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbJahre.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbStoffe.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
      this.SuspendLayout();
      // 
      // gbRechenlauf
      // 
      gbRechenlauf.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      gbRechenlauf.Controls.Add(this.groupBox1);
      gbRechenlauf.Controls.Add(this.cbRechenstapel);
      gbRechenlauf.Controls.Add(this.lblStoffe);
      gbRechenlauf.Controls.Add(this.lblJahre);
      gbRechenlauf.Controls.Add(this.cbJahre);
      gbRechenlauf.Controls.Add(this.lblRechenstapel);
      gbRechenlauf.Controls.Add(this.cbStoffe);
      gbRechenlauf.Controls.Add(this.cbProtokollAusfuehrlich);
      gbRechenlauf.Location = new System.Drawing.Point(10, 81);
      gbRechenlauf.Name = "gbRechenlauf";
      gbRechenlauf.Size = new System.Drawing.Size(338, 241);
      gbRechenlauf.TabIndex = 14;
      gbRechenlauf.TabStop = false;
      // 
      // groupBox1
      // 
      this.groupBox1.Controls.Add(this.lbSzenarioName);
      this.groupBox1.Controls.Add(this.cbSzenarioArt);
      this.groupBox1.Controls.Add(this.lbArt);
      this.groupBox1.Controls.Add(this.ckSzenario);
      this.groupBox1.Controls.Add(this.cbSzenarioName);
      this.groupBox1.Location = new System.Drawing.Point(12, 111);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(307, 90);
      this.groupBox1.TabIndex = 25;
      this.groupBox1.TabStop = false;
      // 
      // lbSzenarioName
      // 
      this.lbSzenarioName.AutoSize = true;
      this.lbSzenarioName.Location = new System.Drawing.Point(12, 56);
      this.lbSzenarioName.Name = "lbSzenarioName";
      this.lbSzenarioName.Size = new System.Drawing.Size(38, 13);
      this.lbSzenarioName.TabIndex = 27;
      this.lbSzenarioName.Text = "Name:";
      // 
      // cbSzenarioArt
      // 
      this.cbSzenarioArt.Enabled = false;
      this.cbSzenarioArt.Location = new System.Drawing.Point(54, 26);
      this.cbSzenarioArt.Name = "cbSzenarioArt";
      this.cbSzenarioArt.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.cbSzenarioArt.Properties.DropDownRows = 20;
      this.cbSzenarioArt.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.cbSzenarioArt.Properties.LookAndFeel.UseWindowsXPTheme = true;
      this.cbSzenarioArt.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
      this.cbSzenarioArt.Size = new System.Drawing.Size(234, 20);
      this.cbSzenarioArt.TabIndex = 26;
      this.cbSzenarioArt.SelectedIndexChanged += new System.EventHandler(this.cbArt_SelectedIndexChanged);
      // 
      // lbArt
      // 
      this.lbArt.AutoSize = true;
      this.lbArt.Location = new System.Drawing.Point(12, 29);
      this.lbArt.Name = "lbArt";
      this.lbArt.Size = new System.Drawing.Size(23, 13);
      this.lbArt.TabIndex = 25;
      this.lbArt.Text = "Art:";
      // 
      // ckSzenario
      // 
      this.ckSzenario.AutoSize = true;
      this.ckSzenario.Location = new System.Drawing.Point(15, 0);
      this.ckSzenario.Name = "ckSzenario";
      this.ckSzenario.Size = new System.Drawing.Size(76, 17);
      this.ckSzenario.TabIndex = 23;
      this.ckSzenario.Text = " Szenarien";
      this.ckSzenario.UseVisualStyleBackColor = true;
      this.ckSzenario.CheckedChanged += new System.EventHandler(this.ckSzenario_CheckedChanged);
      // 
      // cbSzenarioName
      // 
      this.cbSzenarioName.Enabled = false;
      this.cbSzenarioName.Location = new System.Drawing.Point(54, 53);
      this.cbSzenarioName.Name = "cbSzenarioName";
      this.cbSzenarioName.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.cbSzenarioName.Properties.DropDownRows = 20;
      this.cbSzenarioName.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.cbSzenarioName.Properties.LookAndFeel.UseWindowsXPTheme = true;
      this.cbSzenarioName.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
      this.cbSzenarioName.Size = new System.Drawing.Size(234, 20);
      this.cbSzenarioName.TabIndex = 24;
      // 
      // cbRechenstapel
      // 
      this.cbRechenstapel.Location = new System.Drawing.Point(91, 15);
      this.cbRechenstapel.Name = "cbRechenstapel";
      this.cbRechenstapel.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.cbRechenstapel.Properties.DropDownRows = 20;
      this.cbRechenstapel.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.cbRechenstapel.Properties.LookAndFeel.UseWindowsXPTheme = true;
      this.cbRechenstapel.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
      this.cbRechenstapel.Size = new System.Drawing.Size(228, 20);
      this.cbRechenstapel.TabIndex = 17;
      this.cbRechenstapel.SelectedIndexChanged += new System.EventHandler(this.cbRechenstapel_SelectedIndexChanged);
      // 
      // lblStoffe
      // 
      this.lblStoffe.AutoSize = true;
      this.lblStoffe.Location = new System.Drawing.Point(9, 49);
      this.lblStoffe.Name = "lblStoffe";
      this.lblStoffe.Size = new System.Drawing.Size(38, 13);
      this.lblStoffe.TabIndex = 21;
      this.lblStoffe.Text = "Stoffe:";
      // 
      // lblJahre
      // 
      this.lblJahre.AutoSize = true;
      this.lblJahre.Location = new System.Drawing.Point(9, 78);
      this.lblJahre.Name = "lblJahre";
      this.lblJahre.Size = new System.Drawing.Size(36, 13);
      this.lblJahre.TabIndex = 12;
      this.lblJahre.Text = "Jahre:";
      // 
      // cbJahre
      // 
      this.cbJahre.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.cbJahre.EditValue = "";
      this.cbJahre.Location = new System.Drawing.Point(91, 75);
      this.cbJahre.Name = "cbJahre";
      this.cbJahre.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Office2003;
      this.cbJahre.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.cbJahre.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.cbJahre.Properties.LookAndFeel.UseWindowsXPTheme = true;
      this.cbJahre.Size = new System.Drawing.Size(228, 20);
      this.cbJahre.TabIndex = 22;
      // 
      // lblRechenstapel
      // 
      this.lblRechenstapel.AutoSize = true;
      this.lblRechenstapel.Location = new System.Drawing.Point(9, 20);
      this.lblRechenstapel.Name = "lblRechenstapel";
      this.lblRechenstapel.Size = new System.Drawing.Size(76, 13);
      this.lblRechenstapel.TabIndex = 13;
      this.lblRechenstapel.Text = "Rechenstapel:";
      // 
      // cbStoffe
      // 
      this.cbStoffe.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.cbStoffe.EditValue = "";
      this.cbStoffe.Location = new System.Drawing.Point(91, 45);
      this.cbStoffe.Name = "cbStoffe";
      this.cbStoffe.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Office2003;
      this.cbStoffe.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.cbStoffe.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.cbStoffe.Properties.LookAndFeel.UseWindowsXPTheme = true;
      this.cbStoffe.Size = new System.Drawing.Size(228, 20);
      this.cbStoffe.TabIndex = 20;
      // 
      // cbProtokollAusfuehrlich
      // 
      this.cbProtokollAusfuehrlich.AutoSize = true;
      this.cbProtokollAusfuehrlich.Location = new System.Drawing.Point(91, 213);
      this.cbProtokollAusfuehrlich.Name = "cbProtokollAusfuehrlich";
      this.cbProtokollAusfuehrlich.Size = new System.Drawing.Size(132, 17);
      this.cbProtokollAusfuehrlich.TabIndex = 14;
      this.cbProtokollAusfuehrlich.Text = "ausführliches Protokoll";
      this.cbProtokollAusfuehrlich.UseVisualStyleBackColor = true;
      // 
      // progressBar1
      // 
      this.progressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.progressBar1.Location = new System.Drawing.Point(8, 349);
      this.progressBar1.Name = "progressBar1";
      this.progressBar1.Size = new System.Drawing.Size(343, 38);
      this.progressBar1.Step = 1;
      this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
      this.progressBar1.TabIndex = 2;
      // 
      // lbZeit
      // 
      this.lbZeit.AutoSize = true;
      this.lbZeit.Location = new System.Drawing.Point(152, 333);
      this.lbZeit.Name = "lbZeit";
      this.lbZeit.Size = new System.Drawing.Size(49, 13);
      this.lbZeit.TabIndex = 9;
      this.lbZeit.Text = "00:00:00";
      this.lbZeit.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // timer1
      // 
      this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
      // 
      // bnStarten
      // 
      this.bnStarten.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
      this.bnStarten.Image = global::MoRE.Rechenkern.Properties.Resources.Ausfuehren16x16_2;
      this.bnStarten.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.bnStarten.Location = new System.Drawing.Point(108, 422);
      this.bnStarten.Name = "bnStarten";
      this.bnStarten.Size = new System.Drawing.Size(141, 30);
      this.bnStarten.TabIndex = 8;
      this.bnStarten.Text = "Rechenlauf ausführen";
      this.bnStarten.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.bnStarten.UseVisualStyleBackColor = true;
      this.bnStarten.Click += new System.EventHandler(this.bnStarten_Click);
      // 
      // pictureBox1
      // 
      this.pictureBox1.Image = global::MoRE.Rechenkern.Properties.Resources.kopfzeile_dialog;
      this.pictureBox1.Location = new System.Drawing.Point(0, 0);
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.Size = new System.Drawing.Size(362, 80);
      this.pictureBox1.TabIndex = 15;
      this.pictureBox1.TabStop = false;
      // 
      // pictureBox2
      // 
      this.pictureBox2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
      this.pictureBox2.Location = new System.Drawing.Point(216, 7);
      this.pictureBox2.Name = "pictureBox2";
      this.pictureBox2.Size = new System.Drawing.Size(132, 73);
      this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.pictureBox2.TabIndex = 13;
      this.pictureBox2.TabStop = false;
      // 
      // pictureBox3
      // 
      this.pictureBox3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
      this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
      this.pictureBox3.Location = new System.Drawing.Point(0, 406);
      this.pictureBox3.Name = "pictureBox3";
      this.pictureBox3.Size = new System.Drawing.Size(362, 59);
      this.pictureBox3.TabIndex = 16;
      this.pictureBox3.TabStop = false;
      // 
      // lblBanner
      // 
      this.lblBanner.BorderColor = System.Drawing.Color.Black;
      this.lblBanner.BorderDashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
      this.lblBanner.BorderStyle = iGreen.Controls.uControls.uLabelX.Common.BorderStyles.None;
      this.lblBanner.BorderWidth = 1F;
      this.lblBanner.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblBanner.ForeColor = System.Drawing.Color.White;
      this.lblBanner.Image = null;
      this.lblBanner.Location = new System.Drawing.Point(22, 16);
      this.lblBanner.Name = "lblBanner";
      this.lblBanner.Size = new System.Drawing.Size(236, 42);
      this.lblBanner.Text = "Rechenlauf ausführen";
      this.lblBanner.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // FormRechenkern
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.BackColor = System.Drawing.SystemColors.ControlLightLight;
      this.ClientSize = new System.Drawing.Size(362, 461);
      this.Controls.Add(this.lblBanner);
      this.Controls.Add(this.bnStarten);
      this.Controls.Add(this.pictureBox1);
      this.Controls.Add(gbRechenlauf);
      this.Controls.Add(this.pictureBox2);
      this.Controls.Add(this.lbZeit);
      this.Controls.Add(this.progressBar1);
      this.Controls.Add(this.pictureBox3);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(378, 393);
      this.Name = "FormRechenkern";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "MoRE: Rechenkern";
      this.Load += new System.EventHandler(this.FormRechenkern_Load);
      gbRechenlauf.ResumeLayout(false);
      gbRechenlauf.PerformLayout();
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.cbSzenarioArt.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbSzenarioName.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbRechenstapel.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbJahre.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbStoffe.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private System.Windows.Forms.ProgressBar progressBar1;
    private System.Windows.Forms.Button bnStarten;
    private System.Windows.Forms.Label lbZeit;
    private System.Windows.Forms.Timer timer1;
    private System.Windows.Forms.PictureBox pictureBox2;
    private System.Windows.Forms.Label lblJahre;
    private System.Windows.Forms.Label lblRechenstapel;
    private System.Windows.Forms.CheckBox cbProtokollAusfuehrlich;
    private DevExpress.XtraEditors.CheckedComboBoxEdit cbStoffe;
    private System.Windows.Forms.Label lblStoffe;
    private DevExpress.XtraEditors.CheckedComboBoxEdit cbJahre;
    private System.Windows.Forms.PictureBox pictureBox1;
    private System.Windows.Forms.PictureBox pictureBox3;
    private DevExpress.XtraEditors.ComboBoxEdit cbRechenstapel;
    private iGreen.Controls.uControls.uLabelX.uLabelX lblBanner;
    private System.Windows.Forms.CheckBox ckSzenario;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.Label lbSzenarioName;
    private System.Windows.Forms.Label lbArt;
    private DevExpress.XtraEditors.ComboBoxEdit cbSzenarioName;
    private DevExpress.XtraEditors.ComboBoxEdit cbSzenarioArt;
  }
}
