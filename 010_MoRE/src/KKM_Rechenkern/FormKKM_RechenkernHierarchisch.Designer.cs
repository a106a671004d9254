namespace MoRE.KKM_Rechenkern
{
    partial class FormKKM_RechenkernHierarchisch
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

        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.GroupBox gbRechenlauf;
            DevExpress.Utils.SerializableAppearanceObject lkButtonRechenstapel = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.XtraEditors.BreadCrumbNode breadCrumbNode3 = new DevExpress.XtraEditors.BreadCrumbNode();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormKKM_RechenkernHierarchisch));
            this.gbEinträge = new System.Windows.Forms.GroupBox();
            this.cbErgebnisSatz = new DevExpress.XtraEditors.ComboBoxEdit();
            this.rbRechenlauf = new System.Windows.Forms.RadioButton();
            this.rbErgebnisSatz = new System.Windows.Forms.RadioButton();
            this.gbZeiten = new System.Windows.Forms.GroupBox();
            this.tbZeitBis = new System.Windows.Forms.TextBox();
            this.lbBisZeit = new System.Windows.Forms.Label();
            this.tbZeitVon = new System.Windows.Forms.TextBox();
            this.lbVonZeit = new System.Windows.Forms.Label();
            this.rbTage = new System.Windows.Forms.RadioButton();
            this.rbMonate = new System.Windows.Forms.RadioButton();
            this.rbJahre = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lbSzenarioName = new System.Windows.Forms.Label();
            this.cbSzenarioArt = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lbArt = new System.Windows.Forms.Label();
            this.ckSzenario = new System.Windows.Forms.CheckBox();
            this.cbSzenarioName = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lblStoffe = new System.Windows.Forms.Label();
            this.lblRechenstapel = new System.Windows.Forms.Label();
            this.cbStoffe = new DevExpress.XtraEditors.CheckedComboBoxEdit();
            this.cbProtokollAusfuehrlich = new System.Windows.Forms.CheckBox();
            this.bcRechenstapel = new DevExpress.XtraEditors.BreadCrumbEdit();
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
            gbEinträge.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbErgebnisSatz.Properties)).BeginInit();
            gbZeiten.SuspendLayout();
            groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbSzenarioArt.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbSzenarioName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbStoffe.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bcRechenstapel.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.SuspendLayout();
            // 
            // gbRechenlauf
            // 
            gbRechenlauf.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            gbRechenlauf.Controls.Add(gbEinträge);
            gbRechenlauf.Controls.Add(this.gbZeiten);
            gbRechenlauf.Controls.Add(this.groupBox1);
            gbRechenlauf.Controls.Add(this.lblStoffe);
            gbRechenlauf.Controls.Add(this.lblRechenstapel);
            gbRechenlauf.Controls.Add(this.cbStoffe);
            gbRechenlauf.Controls.Add(this.cbProtokollAusfuehrlich);
            gbRechenlauf.Controls.Add(this.bcRechenstapel);
            gbRechenlauf.Location = new System.Drawing.Point(10, 81);
            gbRechenlauf.Name = "gbRechenlauf";
            gbRechenlauf.Size = new System.Drawing.Size(338, 378);
            gbRechenlauf.TabIndex = 14;
            gbRechenlauf.TabStop = false;
            // 
            // gbEinträge
            // 
            this.gbEinträge.Controls.Add(this.cbErgebnisSatz);
            this.gbEinträge.Controls.Add(this.rbRechenlauf);
            this.gbEinträge.Controls.Add(this.rbErgebnisSatz);
            this.gbEinträge.Location = new System.Drawing.Point(12, 164);
            this.gbEinträge.Name = "gbEinträge";
            this.gbEinträge.Size = new System.Drawing.Size(307, 84);
            this.gbEinträge.TabIndex = 27;
            this.gbEinträge.TabStop = false;
            this.gbEinträge.Text = " Einträge ";
            // 
            // cbErgebnisSatz
            // 
            this.cbErgebnisSatz.Location = new System.Drawing.Point(18, 49);
            this.cbErgebnisSatz.Name = "cbErgebnisSatz";
            this.cbErgebnisSatz.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbErgebnisSatz.Properties.DropDownRows = 20;
            this.cbErgebnisSatz.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.cbErgebnisSatz.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.cbErgebnisSatz.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbErgebnisSatz.Size = new System.Drawing.Size(275, 20);
            this.cbErgebnisSatz.TabIndex = 28;
            // 
            // rbRechenlauf
            // 
            this.rbRechenlauf.AutoSize = true;
            this.rbRechenlauf.Location = new System.Drawing.Point(208, 20);
            this.rbRechenlauf.Name = "rbRechenlauf";
            this.rbRechenlauf.Size = new System.Drawing.Size(80, 17);
            this.rbRechenlauf.TabIndex = 1;
            this.rbRechenlauf.TabStop = true;
            this.rbRechenlauf.Text = "Rechenlauf";
            this.rbRechenlauf.UseVisualStyleBackColor = true;
            this.rbRechenlauf.CheckedChanged += new System.EventHandler(this.rbRechenlauf_CheckedChanged);
            // 
            // rbErgebnisSatz
            // 
            this.rbErgebnisSatz.AutoSize = true;
            this.rbErgebnisSatz.Location = new System.Drawing.Point(54, 20);
            this.rbErgebnisSatz.Name = "rbErgebnisSatz";
            this.rbErgebnisSatz.Size = new System.Drawing.Size(85, 17);
            this.rbErgebnisSatz.TabIndex = 0;
            this.rbErgebnisSatz.TabStop = true;
            this.rbErgebnisSatz.Text = "Ergebnissatz";
            this.rbErgebnisSatz.UseVisualStyleBackColor = true;
            this.rbErgebnisSatz.CheckedChanged += new System.EventHandler(this.rbErgebnisSatz_CheckedChanged);
            // 
            // gbZeiten
            // 
            this.gbZeiten.Controls.Add(this.tbZeitBis);
            this.gbZeiten.Controls.Add(this.lbBisZeit);
            this.gbZeiten.Controls.Add(this.tbZeitVon);
            this.gbZeiten.Controls.Add(this.lbVonZeit);
            this.gbZeiten.Controls.Add(this.rbTage);
            this.gbZeiten.Controls.Add(this.rbMonate);
            this.gbZeiten.Controls.Add(this.rbJahre);
            this.gbZeiten.Location = new System.Drawing.Point(12, 76);
            this.gbZeiten.Name = "gbZeiten";
            this.gbZeiten.Size = new System.Drawing.Size(307, 81);
            this.gbZeiten.TabIndex = 26;
            this.gbZeiten.TabStop = false;
            this.gbZeiten.Text = " Zeiten ";
            // 
            // tbZeitBis
            // 
            this.tbZeitBis.Location = new System.Drawing.Point(204, 48);
            this.tbZeitBis.Name = "tbZeitBis";
            this.tbZeitBis.Size = new System.Drawing.Size(89, 20);
            this.tbZeitBis.TabIndex = 6;
            this.tbZeitBis.Click += new System.EventHandler(this.tbZeitBis_Click);
            // 
            // lbBisZeit
            // 
            this.lbBisZeit.AutoSize = true;
            this.lbBisZeit.Location = new System.Drawing.Point(177, 50);
            this.lbBisZeit.Name = "lbBisZeit";
            this.lbBisZeit.Size = new System.Drawing.Size(23, 13);
            this.lbBisZeit.TabIndex = 5;
            this.lbBisZeit.Text = "bis:";
            // 
            // tbZeitVon
            // 
            this.tbZeitVon.Location = new System.Drawing.Point(45, 47);
            this.tbZeitVon.Name = "tbZeitVon";
            this.tbZeitVon.Size = new System.Drawing.Size(89, 20);
            this.tbZeitVon.TabIndex = 4;
            this.tbZeitVon.Click += new System.EventHandler(this.tbZeitVon_Click);
            // 
            // lbVonZeit
            // 
            this.lbVonZeit.AutoSize = true;
            this.lbVonZeit.Location = new System.Drawing.Point(15, 50);
            this.lbVonZeit.Name = "lbVonZeit";
            this.lbVonZeit.Size = new System.Drawing.Size(28, 13);
            this.lbVonZeit.TabIndex = 3;
            this.lbVonZeit.Text = "von:";
            // 
            // rbTage
            // 
            this.rbTage.AutoSize = true;
            this.rbTage.Location = new System.Drawing.Point(208, 20);
            this.rbTage.Name = "rbTage";
            this.rbTage.Size = new System.Drawing.Size(50, 17);
            this.rbTage.TabIndex = 2;
            this.rbTage.TabStop = true;
            this.rbTage.Text = "Tage";
            this.rbTage.UseVisualStyleBackColor = true;
            this.rbTage.CheckedChanged += new System.EventHandler(this.rbTage_CheckedChanged);
            // 
            // rbMonate
            // 
            this.rbMonate.AutoSize = true;
            this.rbMonate.Location = new System.Drawing.Point(125, 20);
            this.rbMonate.Name = "rbMonate";
            this.rbMonate.Size = new System.Drawing.Size(67, 17);
            this.rbMonate.TabIndex = 1;
            this.rbMonate.TabStop = true;
            this.rbMonate.Text = " Monate ";
            this.rbMonate.UseVisualStyleBackColor = true;
            this.rbMonate.CheckedChanged += new System.EventHandler(this.rbMonate_CheckedChanged);
            // 
            // rbJahre
            // 
            this.rbJahre.AutoSize = true;
            this.rbJahre.Location = new System.Drawing.Point(54, 19);
            this.rbJahre.Name = "rbJahre";
            this.rbJahre.Size = new System.Drawing.Size(51, 17);
            this.rbJahre.TabIndex = 0;
            this.rbJahre.TabStop = true;
            this.rbJahre.Text = "Jahre";
            this.rbJahre.UseVisualStyleBackColor = true;
            this.rbJahre.CheckedChanged += new System.EventHandler(this.rbJahre_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lbSzenarioName);
            this.groupBox1.Controls.Add(this.cbSzenarioArt);
            this.groupBox1.Controls.Add(this.lbArt);
            this.groupBox1.Controls.Add(this.ckSzenario);
            this.groupBox1.Controls.Add(this.cbSzenarioName);
            this.groupBox1.Location = new System.Drawing.Point(12, 255);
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
            // lblStoffe
            // 
            this.lblStoffe.AutoSize = true;
            this.lblStoffe.Location = new System.Drawing.Point(9, 49);
            this.lblStoffe.Name = "lblStoffe";
            this.lblStoffe.Size = new System.Drawing.Size(38, 13);
            this.lblStoffe.TabIndex = 21;
            this.lblStoffe.Text = "Stoffe:";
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
            this.cbProtokollAusfuehrlich.Location = new System.Drawing.Point(91, 354);
            this.cbProtokollAusfuehrlich.Name = "cbProtokollAusfuehrlich";
            this.cbProtokollAusfuehrlich.Size = new System.Drawing.Size(132, 17);
            this.cbProtokollAusfuehrlich.TabIndex = 14;
            this.cbProtokollAusfuehrlich.Text = "ausführliches Protokoll";
            this.cbProtokollAusfuehrlich.UseVisualStyleBackColor = true;
            // 
            // bcRechenstapel
            // 
            this.bcRechenstapel.Location = new System.Drawing.Point(91, 15);
            this.bcRechenstapel.Name = "bcRechenstapel";
            this.bcRechenstapel.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo, "", -1, false, false, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, null, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), lkButtonRechenstapel, "", null, null, true)});
            this.bcRechenstapel.Properties.DropDownRows = 20;
            this.bcRechenstapel.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.bcRechenstapel.Properties.LookAndFeel.UseWindowsXPTheme = true;
            breadCrumbNode3.Caption = "Root";
            breadCrumbNode3.Value = "Root";
            this.bcRechenstapel.Properties.Nodes.AddRange(new DevExpress.XtraEditors.BreadCrumbNode[] {
            breadCrumbNode3});
            this.bcRechenstapel.Properties.PathSeparator = "|";
            this.bcRechenstapel.Properties.SelectedNodeChanged += new DevExpress.XtraEditors.BreadCrumbSelectedNodeChangedEventHandler(this.bcRechenstapel_Properties_SelectedNodeChanged);
            this.bcRechenstapel.Properties.QueryChildNodes += new DevExpress.XtraEditors.BreadCrumbQueryChildNodesEventHandler(this.bcRechenstapel_Properties_QueryChildNodes);
            this.bcRechenstapel.Properties.ValidatePath += new DevExpress.XtraEditors.BreadCrumbValidatePathEventHandler(this.bcRechenstapel_Properties_ValidatePath);
            this.bcRechenstapel.Properties.NewNodeAdding += new DevExpress.XtraEditors.BreadCrumbNewNodeAddingEventHandler(this.bcRechenstapel_Properties_NewNodeAdding);
            this.bcRechenstapel.Size = new System.Drawing.Size(228, 22);
            this.bcRechenstapel.TabIndex = 17;
            // 
            // progressBar1
            // 
            this.progressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar1.Location = new System.Drawing.Point(8, 483);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(343, 38);
            this.progressBar1.Step = 1;
            this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBar1.TabIndex = 2;
            // 
            // lbZeit
            // 
            this.lbZeit.AutoSize = true;
            this.lbZeit.Location = new System.Drawing.Point(152, 467);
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
            this.bnStarten.Location = new System.Drawing.Point(108, 556);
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
            this.pictureBox3.Location = new System.Drawing.Point(0, 540);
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
            // FormKKM_RechenkernHierarchisch
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.ClientSize = new System.Drawing.Size(362, 598);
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
            this.Name = "FormKKM_RechenkernHierarchisch";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "MoRE: Rechenkern Gewässermodul";
            this.Load += new System.EventHandler(this.FormKKM_Rechenkern_Load);
            gbRechenlauf.ResumeLayout(false);
            gbRechenlauf.PerformLayout();
            this.gbEinträge.ResumeLayout(false);
            this.gbEinträge.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbErgebnisSatz.Properties)).EndInit();
            this.gbZeiten.ResumeLayout(false);
            this.gbZeiten.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbSzenarioArt.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbSzenarioName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbStoffe.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bcRechenstapel.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Button bnStarten;
        private System.Windows.Forms.Label lbZeit;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Label lblRechenstapel;
        private System.Windows.Forms.CheckBox cbProtokollAusfuehrlich;
        private DevExpress.XtraEditors.CheckedComboBoxEdit cbStoffe;
        private System.Windows.Forms.Label lblStoffe;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pictureBox3;
        private iGreen.Controls.uControls.uLabelX.uLabelX lblBanner;
        private System.Windows.Forms.CheckBox ckSzenario;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label lbSzenarioName;
        private System.Windows.Forms.Label lbArt;
        private DevExpress.XtraEditors.ComboBoxEdit cbSzenarioName;
        private DevExpress.XtraEditors.ComboBoxEdit cbSzenarioArt;
        private System.Windows.Forms.GroupBox gbZeiten;
        private System.Windows.Forms.RadioButton rbTage;
        private System.Windows.Forms.RadioButton rbMonate;
        private System.Windows.Forms.RadioButton rbJahre;
        private System.Windows.Forms.TextBox tbZeitBis;
        private System.Windows.Forms.Label lbBisZeit;
        private System.Windows.Forms.TextBox tbZeitVon;
        private System.Windows.Forms.Label lbVonZeit;
        private System.Windows.Forms.GroupBox gbEinträge;
        private DevExpress.XtraEditors.ComboBoxEdit cbErgebnisSatz;
        private System.Windows.Forms.RadioButton rbRechenlauf;
        private System.Windows.Forms.RadioButton rbErgebnisSatz;
        private DevExpress.XtraEditors.BreadCrumbEdit bcRechenstapel;
    }
}
