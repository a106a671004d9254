namespace syneVo {
  partial class FormVerknuepfteUdvInstanzen {
    /// <summary>
    /// Erforderliche Designervariable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Verwendete Ressourcen bereinigen.
    /// </summary>
    /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
    protected override void Dispose( bool disposing ) {
      if( disposing && ( components != null ) ) {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Vom Windows Form-Designer generierter Code

    /// <summary>
    /// Erforderliche Methode für die Designerunterstützung.
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormVerknuepfteUdvInstanzen));
      this.statusStrip1 = new System.Windows.Forms.StatusStrip();
      this.bnSpeichern = new System.Windows.Forms.Button();
      this.bnLaden = new System.Windows.Forms.Button();
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      this.panel1 = new System.Windows.Forms.Panel();
      this.splitContainer1 = new System.Windows.Forms.SplitContainer();
      this.listBoxMastertabelle = new System.Windows.Forms.ListBox();
      this.lblMastertabelle = new System.Windows.Forms.Label();
      this.listViewDetailtabellen = new System.Windows.Forms.ListView();
      this.lblDetailtabellen = new System.Windows.Forms.Label();
      this.lblAufgabenname = new System.Windows.Forms.Label();
      this.cmbAufgabenname = new System.Windows.Forms.ComboBox();
      this.bnAbbrechen = new System.Windows.Forms.Button();
      this.bnLoeschen = new System.Windows.Forms.Button();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
      this.panel1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
      this.splitContainer1.Panel1.SuspendLayout();
      this.splitContainer1.Panel2.SuspendLayout();
      this.splitContainer1.SuspendLayout();
      this.SuspendLayout();
      // 
      // statusStrip1
      // 
      this.statusStrip1.Location = new System.Drawing.Point(0, 289);
      this.statusStrip1.Name = "statusStrip1";
      this.statusStrip1.Size = new System.Drawing.Size(518, 22);
      this.statusStrip1.TabIndex = 2;
      this.statusStrip1.Text = "statusStrip1";
      // 
      // bnSpeichern
      // 
      this.bnSpeichern.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.bnSpeichern.Enabled = false;
      this.bnSpeichern.Location = new System.Drawing.Point(430, 55);
      this.bnSpeichern.Name = "bnSpeichern";
      this.bnSpeichern.Size = new System.Drawing.Size(79, 23);
      this.bnSpeichern.TabIndex = 5;
      this.bnSpeichern.Text = "Speichern";
      this.bnSpeichern.UseVisualStyleBackColor = true;
      this.bnSpeichern.Click += new System.EventHandler(this.bnSpeichern_Click);
      // 
      // bnLaden
      // 
      this.bnLaden.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.bnLaden.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.bnLaden.Enabled = false;
      this.bnLaden.Location = new System.Drawing.Point(430, 12);
      this.bnLaden.Name = "bnLaden";
      this.bnLaden.Size = new System.Drawing.Size(79, 23);
      this.bnLaden.TabIndex = 4;
      this.bnLaden.Text = "Laden";
      this.bnLaden.UseVisualStyleBackColor = true;
      this.bnLaden.Click += new System.EventHandler(this.bnLaden_Click);
      // 
      // pictureBox1
      // 
      this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.pictureBox1.Image = global::syneVo.Properties.Resources.Cosl_Sys3;
      this.pictureBox1.Location = new System.Drawing.Point(446, 186);
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.Size = new System.Drawing.Size(66, 97);
      this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
      this.pictureBox1.TabIndex = 3;
      this.pictureBox1.TabStop = false;
      // 
      // panel1
      // 
      this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.panel1.Controls.Add(this.splitContainer1);
      this.panel1.Controls.Add(this.lblAufgabenname);
      this.panel1.Controls.Add(this.cmbAufgabenname);
      this.panel1.Location = new System.Drawing.Point(6, 6);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(413, 277);
      this.panel1.TabIndex = 6;
      // 
      // splitContainer1
      // 
      this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
      this.splitContainer1.IsSplitterFixed = true;
      this.splitContainer1.Location = new System.Drawing.Point(0, 38);
      this.splitContainer1.Name = "splitContainer1";
      this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
      // 
      // splitContainer1.Panel1
      // 
      this.splitContainer1.Panel1.Controls.Add(this.listBoxMastertabelle);
      this.splitContainer1.Panel1.Controls.Add(this.lblMastertabelle);
      // 
      // splitContainer1.Panel2
      // 
      this.splitContainer1.Panel2.AutoScroll = true;
      this.splitContainer1.Panel2.Controls.Add(this.listViewDetailtabellen);
      this.splitContainer1.Panel2.Controls.Add(this.lblDetailtabellen);
      this.splitContainer1.Size = new System.Drawing.Size(413, 238);
      this.splitContainer1.SplitterDistance = 41;
      this.splitContainer1.TabIndex = 2;
      // 
      // listBoxMastertabelle
      // 
      this.listBoxMastertabelle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.listBoxMastertabelle.FormattingEnabled = true;
      this.listBoxMastertabelle.Location = new System.Drawing.Point(104, 12);
      this.listBoxMastertabelle.Name = "listBoxMastertabelle";
      this.listBoxMastertabelle.Size = new System.Drawing.Size(295, 17);
      this.listBoxMastertabelle.TabIndex = 2;
      // 
      // lblMastertabelle
      // 
      this.lblMastertabelle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lblMastertabelle.AutoSize = true;
      this.lblMastertabelle.Location = new System.Drawing.Point(19, 13);
      this.lblMastertabelle.Name = "lblMastertabelle";
      this.lblMastertabelle.Size = new System.Drawing.Size(70, 13);
      this.lblMastertabelle.TabIndex = 1;
      this.lblMastertabelle.Text = "Mastertabelle";
      // 
      // listViewDetailtabellen
      // 
      this.listViewDetailtabellen.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.listViewDetailtabellen.AutoArrange = false;
      this.listViewDetailtabellen.GridLines = true;
      this.listViewDetailtabellen.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
      this.listViewDetailtabellen.HideSelection = false;
      this.listViewDetailtabellen.Location = new System.Drawing.Point(104, 9);
      this.listViewDetailtabellen.Name = "listViewDetailtabellen";
      this.listViewDetailtabellen.Size = new System.Drawing.Size(294, 171);
      this.listViewDetailtabellen.TabIndex = 2;
      this.listViewDetailtabellen.UseCompatibleStateImageBehavior = false;
      this.listViewDetailtabellen.View = System.Windows.Forms.View.List;
      // 
      // lblDetailtabellen
      // 
      this.lblDetailtabellen.AutoSize = true;
      this.lblDetailtabellen.Location = new System.Drawing.Point(19, 15);
      this.lblDetailtabellen.Name = "lblDetailtabellen";
      this.lblDetailtabellen.Size = new System.Drawing.Size(71, 13);
      this.lblDetailtabellen.TabIndex = 1;
      this.lblDetailtabellen.Text = "Detailtabellen";
      // 
      // lblAufgabenname
      // 
      this.lblAufgabenname.AutoSize = true;
      this.lblAufgabenname.Location = new System.Drawing.Point(19, 11);
      this.lblAufgabenname.Name = "lblAufgabenname";
      this.lblAufgabenname.Size = new System.Drawing.Size(79, 13);
      this.lblAufgabenname.TabIndex = 1;
      this.lblAufgabenname.Text = "Aufgabenname";
      // 
      // cmbAufgabenname
      // 
      this.cmbAufgabenname.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.cmbAufgabenname.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
      this.cmbAufgabenname.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
      this.cmbAufgabenname.FormattingEnabled = true;
      this.cmbAufgabenname.Location = new System.Drawing.Point(104, 8);
      this.cmbAufgabenname.Name = "cmbAufgabenname";
      this.cmbAufgabenname.Size = new System.Drawing.Size(296, 21);
      this.cmbAufgabenname.TabIndex = 0;
      this.cmbAufgabenname.SelectedValueChanged += new System.EventHandler(this.cmbAufgabenname_SelectedIndexChanged);
      this.cmbAufgabenname.Leave += new System.EventHandler(this.cmbAufgabenname_Leave);
      // 
      // bnAbbrechen
      // 
      this.bnAbbrechen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.bnAbbrechen.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.bnAbbrechen.Location = new System.Drawing.Point(430, 141);
      this.bnAbbrechen.Name = "bnAbbrechen";
      this.bnAbbrechen.Size = new System.Drawing.Size(79, 23);
      this.bnAbbrechen.TabIndex = 5;
      this.bnAbbrechen.Text = "Schließen";
      this.bnAbbrechen.UseVisualStyleBackColor = true;
      // 
      // bnLoeschen
      // 
      this.bnLoeschen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.bnLoeschen.Enabled = false;
      this.bnLoeschen.Location = new System.Drawing.Point(430, 98);
      this.bnLoeschen.Name = "bnLoeschen";
      this.bnLoeschen.Size = new System.Drawing.Size(79, 23);
      this.bnLoeschen.TabIndex = 5;
      this.bnLoeschen.Text = "Löschen";
      this.bnLoeschen.UseVisualStyleBackColor = true;
      this.bnLoeschen.Click += new System.EventHandler(this.bnLoeschen_Click);
      // 
      // toolTip1
      // 
      this.toolTip1.AutomaticDelay = 250;
      this.toolTip1.IsBalloon = true;
      // 
      // FormVerknuepfteUdvInstanzen
      // 
      this.AcceptButton = this.bnLaden;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.bnAbbrechen;
      this.ClientSize = new System.Drawing.Size(518, 311);
      this.Controls.Add(this.panel1);
      this.Controls.Add(this.bnAbbrechen);
      this.Controls.Add(this.bnLoeschen);
      this.Controls.Add(this.bnSpeichern);
      this.Controls.Add(this.bnLaden);
      this.Controls.Add(this.pictureBox1);
      this.Controls.Add(this.statusStrip1);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(450, 350);
      this.Name = "FormVerknuepfteUdvInstanzen";
      this.Text = "Konfiguration verknüpfter UDV-Instanzen";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormVerknuepfteUdvInstanzen_FormClosing);
      this.Load += new System.EventHandler(this.FormVerknuepfteUdvInstanzen_Load);
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
      this.panel1.ResumeLayout(false);
      this.panel1.PerformLayout();
      this.splitContainer1.Panel1.ResumeLayout(false);
      this.splitContainer1.Panel1.PerformLayout();
      this.splitContainer1.Panel2.ResumeLayout(false);
      this.splitContainer1.Panel2.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
      this.splitContainer1.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.StatusStrip statusStrip1;
    private System.Windows.Forms.Button bnSpeichern;
    private System.Windows.Forms.Button bnLaden;
    private System.Windows.Forms.PictureBox pictureBox1;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.Label lblAufgabenname;
    private System.Windows.Forms.ComboBox cmbAufgabenname;
    private System.Windows.Forms.SplitContainer splitContainer1;
    private System.Windows.Forms.Label lblMastertabelle;
    private System.Windows.Forms.Label lblDetailtabellen;
    private System.Windows.Forms.Button bnAbbrechen;
    private System.Windows.Forms.ListBox listBoxMastertabelle;
    private System.Windows.Forms.Button bnLoeschen;
    private System.Windows.Forms.ListView listViewDetailtabellen;
    private System.Windows.Forms.ToolTip toolTip1;
  }
}
