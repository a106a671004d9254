using System.ComponentModel;

namespace TelbeNia
{
  partial class FormTelbeNiaNaviCsvExport
  {
    private IContainer components = null;

    private void InitializeComponent()
    {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormTelbeNiaNaviCsvExport));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._auswahlFeldNord = new System.Windows.Forms.ComboBox();
            this._auswahlFeldOst = new System.Windows.Forms.ComboBox();
            this._auswahlFeldKommentar = new System.Windows.Forms.ComboBox();
            this._auswahlFeldName = new System.Windows.Forms.ComboBox();
            this.lblNord = new System.Windows.Forms.Label();
            this.lblOst = new System.Windows.Forms.Label();
            this.lblKommentar = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.btnDateiSpeichern = new System.Windows.Forms.Button();
            this._tbDateiPfad = new System.Windows.Forms.TextBox();
            this.btnAbbrechen = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this._syvelioLogo = new System.Windows.Forms.PictureBox();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._syvelioLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this._auswahlFeldNord);
            this.groupBox1.Controls.Add(this._auswahlFeldOst);
            this.groupBox1.Controls.Add(this._auswahlFeldKommentar);
            this.groupBox1.Controls.Add(this._auswahlFeldName);
            this.groupBox1.Controls.Add(this.lblNord);
            this.groupBox1.Controls.Add(this.lblOst);
            this.groupBox1.Controls.Add(this.lblKommentar);
            this.groupBox1.Controls.Add(this.lblName);
            this.groupBox1.Location = new System.Drawing.Point(26, 21);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(442, 213);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Definition POI";
            // 
            // _auswahlFeldNord
            // 
            this._auswahlFeldNord.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._auswahlFeldNord.FormattingEnabled = true;
            this._auswahlFeldNord.Location = new System.Drawing.Point(87, 165);
            this._auswahlFeldNord.Name = "_auswahlFeldNord";
            this._auswahlFeldNord.Size = new System.Drawing.Size(292, 21);
            this._auswahlFeldNord.TabIndex = 1;
            this._auswahlFeldNord.SelectedIndexChanged += new System.EventHandler(this._auswahlFelder_SelectedIndexChanged);
            // 
            // _auswahlFeldOst
            // 
            this._auswahlFeldOst.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._auswahlFeldOst.FormattingEnabled = true;
            this._auswahlFeldOst.Location = new System.Drawing.Point(87, 124);
            this._auswahlFeldOst.Name = "_auswahlFeldOst";
            this._auswahlFeldOst.Size = new System.Drawing.Size(292, 21);
            this._auswahlFeldOst.TabIndex = 1;
            this._auswahlFeldOst.SelectedIndexChanged += new System.EventHandler(this._auswahlFelder_SelectedIndexChanged);
            // 
            // _auswahlFeldKommentar
            // 
            this._auswahlFeldKommentar.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._auswahlFeldKommentar.FormattingEnabled = true;
            this._auswahlFeldKommentar.Location = new System.Drawing.Point(87, 83);
            this._auswahlFeldKommentar.Name = "_auswahlFeldKommentar";
            this._auswahlFeldKommentar.Size = new System.Drawing.Size(292, 21);
            this._auswahlFeldKommentar.TabIndex = 1;
            this._auswahlFeldKommentar.SelectedIndexChanged += new System.EventHandler(this._auswahlFelder_SelectedIndexChanged);
            // 
            // _auswahlFeldName
            // 
            this._auswahlFeldName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._auswahlFeldName.FormattingEnabled = true;
            this._auswahlFeldName.Location = new System.Drawing.Point(87, 42);
            this._auswahlFeldName.Name = "_auswahlFeldName";
            this._auswahlFeldName.Size = new System.Drawing.Size(292, 21);
            this._auswahlFeldName.TabIndex = 1;
            this._auswahlFeldName.SelectedIndexChanged += new System.EventHandler(this._auswahlFelder_SelectedIndexChanged);
            // 
            // lblNord
            // 
            this.lblNord.AutoSize = true;
            this.lblNord.Location = new System.Drawing.Point(18, 169);
            this.lblNord.Name = "lblNord";
            this.lblNord.Size = new System.Drawing.Size(30, 13);
            this.lblNord.TabIndex = 0;
            this.lblNord.Text = "Nord";
            // 
            // lblOst
            // 
            this.lblOst.AutoSize = true;
            this.lblOst.Location = new System.Drawing.Point(18, 128);
            this.lblOst.Name = "lblOst";
            this.lblOst.Size = new System.Drawing.Size(23, 13);
            this.lblOst.TabIndex = 0;
            this.lblOst.Text = "Ost";
            // 
            // lblKommentar
            // 
            this.lblKommentar.AutoSize = true;
            this.lblKommentar.Location = new System.Drawing.Point(18, 87);
            this.lblKommentar.Name = "lblKommentar";
            this.lblKommentar.Size = new System.Drawing.Size(60, 13);
            this.lblKommentar.TabIndex = 0;
            this.lblKommentar.Text = "Kommentar";
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(18, 46);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(35, 13);
            this.lblName.TabIndex = 0;
            this.lblName.Text = "Name";
            // 
            // btnDateiSpeichern
            // 
            this.btnDateiSpeichern.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnDateiSpeichern.Location = new System.Drawing.Point(26, 265);
            this.btnDateiSpeichern.Name = "btnDateiSpeichern";
            this.btnDateiSpeichern.Size = new System.Drawing.Size(104, 22);
            this.btnDateiSpeichern.TabIndex = 1;
            this.btnDateiSpeichern.Text = "Datei speichern...";
            this.btnDateiSpeichern.UseVisualStyleBackColor = true;
            this.btnDateiSpeichern.Click += new System.EventHandler(this.btnDateiSpeichern_Click);
            // 
            // _tbDateiPfad
            // 
            this._tbDateiPfad.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tbDateiPfad.Location = new System.Drawing.Point(159, 265);
            this._tbDateiPfad.Name = "_tbDateiPfad";
            this._tbDateiPfad.Size = new System.Drawing.Size(309, 20);
            this._tbDateiPfad.TabIndex = 2;
            this._tbDateiPfad.TextChanged += new System.EventHandler(this._tbDateiPfad_TextChanged);
            // 
            // btnAbbrechen
            // 
            this.btnAbbrechen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAbbrechen.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnAbbrechen.Location = new System.Drawing.Point(493, 67);
            this.btnAbbrechen.Name = "btnAbbrechen";
            this.btnAbbrechen.Size = new System.Drawing.Size(79, 23);
            this.btnAbbrechen.TabIndex = 8;
            this.btnAbbrechen.Text = "Abbrechen";
            this.btnAbbrechen.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(493, 26);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(79, 23);
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // _syvelioLogo
            // 
            this._syvelioLogo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._syvelioLogo.Image = global::syneVo.Properties.Resources.Cosl_Sys3;
            this._syvelioLogo.Location = new System.Drawing.Point(506, 216);
            this._syvelioLogo.Name = "_syvelioLogo";
            this._syvelioLogo.Size = new System.Drawing.Size(66, 71);
            this._syvelioLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this._syvelioLogo.TabIndex = 6;
            this._syvelioLogo.TabStop = false;
            // 
            // FormTelbeNiaNaviCsvExport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnAbbrechen;
            this.ClientSize = new System.Drawing.Size(596, 311);
            this.Controls.Add(this.btnAbbrechen);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this._syvelioLogo);
            this.Controls.Add(this._tbDateiPfad);
            this.Controls.Add(this.btnDateiSpeichern);
            this.Controls.Add(this.groupBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(612, 350);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(612, 350);
            this.Name = "FormTelbeNiaNaviCsvExport";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Garmin CSV Export";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormTelbeNiaNaviCsvExport_FormClosed);
            this.Load += new System.EventHandler(this.FormTelbeNiaNaviCsvExport_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._syvelioLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

    }

    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.ComboBox _auswahlFeldNord;
    private System.Windows.Forms.ComboBox _auswahlFeldOst;
    private System.Windows.Forms.ComboBox _auswahlFeldKommentar;
    private System.Windows.Forms.ComboBox _auswahlFeldName;
    private System.Windows.Forms.Label lblNord;
    private System.Windows.Forms.Label lblOst;
    private System.Windows.Forms.Label lblKommentar;
    private System.Windows.Forms.Label lblName;
    private System.Windows.Forms.Button btnDateiSpeichern;
    private System.Windows.Forms.TextBox _tbDateiPfad;
    private System.Windows.Forms.Button btnAbbrechen;
    private System.Windows.Forms.Button btnOK;
    private System.Windows.Forms.PictureBox _syvelioLogo;
    }
}  
