/*
 * Lets the user pick a balance period (Bilanzzeitraum) in a modal dialog and returns the choice
 * through AusBilanzZeitraum. On load it translates its captions via m_Dol, detects SQLite from
 * EinDB.Provider and fills the combo box from metadaten.t_bilanz_zeitraeume, then preselects the
 * first entry. Closing the form copies the combo text out. EinDB and m_Dol must be set before the
 * form is shown, because Load uses both.
 */
namespace MoRE.Rechenkern
{
  using System;
  using System.Collections.Generic;
  using System.Windows.Forms;
  using System.Text.RegularExpressions;

  using SYVELIO;

  public class FormEmissionenBilanzzeitraum : Form
  {
    public DBFactory EinDB;
    public Dolmetscher m_Dol;
    public int EinErgebnisSatz;
    public string AusBilanzZeitraum;

    private DBMS m_DBMS;

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button bnStarten;
    private System.Windows.Forms.Timer timer1;
    private System.Windows.Forms.PictureBox pictureBox2;
    private System.Windows.Forms.Label lblBilanzZeitraum;
    private System.Windows.Forms.PictureBox pictureBox1;
    private System.Windows.Forms.PictureBox pictureBox3;
    private iGreen.Controls.uControls.uLabelX.uLabelX lblBanner;
    private DevExpress.XtraEditors.ComboBoxEdit cbBilanzZeitraum;

    public FormEmissionenBilanzzeitraum()
    {
      InitializeComponent();
    }

    private void FormEmissionenBilanzzeitraum_Load(object sender, EventArgs e)
    {
      bool OK = true;
      string l_AbfrageString = "";

      // UDV-Übersetzungen
      Text = m_Dol.Ueb("UDV", Text);
      lblBanner.Text = m_Dol.Ueb("UDV", lblBanner.Text);
      lblBilanzZeitraum.Text = m_Dol.Ueb("UDV", lblBilanzZeitraum.Text);
      bnStarten.Text = m_Dol.Ueb("UDV", bnStarten.Text);

      // A provider name containing "SQLite", in any letter case, makes the queries below wrap
      // "schema.table" in double quotes so SQLite reads it as one identifier. Otherwise the name
      // stays schema-qualified.
      if (Regex.IsMatch(EinDB.Provider, @"SQLite", RegexOptions.IgnoreCase))
      {
        m_DBMS = DBMS.SQLite;
      }

      cbBilanzZeitraum.Properties.Items.Clear();

      Dictionary<string, bool> l_BilanzZeitraeumeAusSettings = new Dictionary<string, bool>();

      // hole die Bilanzzeiträume aus den Einstellungen
      if (Properties.Settings.Default.BilanzZeitraum != "")
      {
        // A setting of "A,B" yields the keys "A" and "B". An empty setting leaves the dictionary
        // empty.
        foreach (string l_BilanzZeitraum in Regex.Split(Properties.Settings.Default.BilanzZeitraum, ","))
        {
          l_BilanzZeitraeumeAusSettings[l_BilanzZeitraum] = true;
        }
      }

      // ...und auch die Bilanzzeiträume aus der ERM lesen
      l_AbfrageString = $@"
SELECT DISTINCT 
  name || ': ' || jahr_von || '-' || jahr_bis AS bez 
FROM 
  {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}metadaten.t_bilanz_zeitraeume{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} 
ORDER BY 
  1 DESC ";
      // If the query fails, the dialog closes at once, and the closing handler then runs against
      // the combo box that was cleared above.
      OK = EinDB.SQLAbfrage(l_AbfrageString);
      if (OK == false)
      {
        Close();
        return;
      }
      while (EinDB.Reader.Read())
      {
        // Each entry reads name: jahr_von-jahr_bis, e.g. "Basis: 2010-2015". ORDER BY 1 DESC sorts
        // on this text, so index 0 holds the greatest string.
        string l_BezBilanzZeitraum = EinDB.Reader[@"bez"].ToString();

        if (l_BilanzZeitraeumeAusSettings.Count > 0 &&
            !l_BilanzZeitraeumeAusSettings.ContainsKey(l_BezBilanzZeitraum))
        {
          cbBilanzZeitraum.Properties.Items.Add(l_BezBilanzZeitraum);
        }
        else
        {
          cbBilanzZeitraum.Properties.Items.Add(l_BezBilanzZeitraum);
        }
      }

      EinDB.Reader.Close();

      // zuletzt angelegten Bilanzzeitraum markieren
      cbBilanzZeitraum.SelectedIndex = 0;

      l_AbfrageString = $@"
SELECT 
  id || ' - ' || bezeichnung AS ErgSatz 
FROM 
  {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}ergebnisse.t_ergebnissaetze{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} 
ORDER BY 
  1 ";

      OK = EinDB.SQLAbfrage(l_AbfrageString);
      if (OK == false)
      {
        Close();
        return;
      }
      EinDB.Reader.Close();

    }

    private void FormEmissionenBilanzzeitraum_FormClosing(object sender, FormClosingEventArgs e)
    {
      // The combo's text editor is disabled, so this value is either a listed entry or empty.
      // Callers read AusBilanzZeitraum after the dialog has closed.
      AusBilanzZeitraum = cbBilanzZeitraum.Text;
      if (AusBilanzZeitraum == @"")
      {
        MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "keinen Bilanzzeitraum gewählt!"));
        return;
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout. The start button carries DialogResult.OK, so clicking it closes the modal
    /// dialog, which raises FormClosing. Load and FormClosing are attached at the end.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.Windows.Forms.GroupBox gbRechenlauf;
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormEmissionenBilanzzeitraum));
      this.lblBilanzZeitraum = new System.Windows.Forms.Label();
      this.bnStarten = new System.Windows.Forms.Button();
      this.timer1 = new System.Windows.Forms.Timer(this.components);
      this.pictureBox2 = new System.Windows.Forms.PictureBox();
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      this.pictureBox3 = new System.Windows.Forms.PictureBox();
      this.lblBanner = new iGreen.Controls.uControls.uLabelX.uLabelX();
      this.cbBilanzZeitraum = new DevExpress.XtraEditors.ComboBoxEdit();
      gbRechenlauf = new System.Windows.Forms.GroupBox();
      gbRechenlauf.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbBilanzZeitraum.Properties)).BeginInit();
      this.SuspendLayout();
      // 
      // gbRechenlauf
      // 
      gbRechenlauf.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      gbRechenlauf.Controls.Add(this.cbBilanzZeitraum);
      gbRechenlauf.Controls.Add(this.lblBilanzZeitraum);
      gbRechenlauf.Location = new System.Drawing.Point(10, 79);
      gbRechenlauf.Name = "gbRechenlauf";
      gbRechenlauf.Size = new System.Drawing.Size(338, 155);
      gbRechenlauf.TabIndex = 14;
      gbRechenlauf.TabStop = false;
      // 
      // lblBilanzZeitraum
      // 
      this.lblBilanzZeitraum.AutoSize = true;
      this.lblBilanzZeitraum.Location = new System.Drawing.Point(9, 75);
      this.lblBilanzZeitraum.Name = "lblBilanzZeitraum";
      this.lblBilanzZeitraum.Size = new System.Drawing.Size(77, 13);
      this.lblBilanzZeitraum.TabIndex = 12;
      this.lblBilanzZeitraum.Text = "Bilanzzeitraum:";
      // 
      // bnStarten
      // 
      this.bnStarten.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
      this.bnStarten.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.bnStarten.Image = global::MoRE.Rechenkern.Properties.Resources.Ausfuehren16x16_2;
      this.bnStarten.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.bnStarten.Location = new System.Drawing.Point(108, 263);
      this.bnStarten.Name = "bnStarten";
      this.bnStarten.Size = new System.Drawing.Size(141, 30);
      this.bnStarten.TabIndex = 8;
      this.bnStarten.Text = "Excel-Export ausführen";
      this.bnStarten.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.bnStarten.UseVisualStyleBackColor = true;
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
      // pictureBox1
      // 
      this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
      this.pictureBox1.Location = new System.Drawing.Point(0, 0);
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.Size = new System.Drawing.Size(362, 80);
      this.pictureBox1.TabIndex = 15;
      this.pictureBox1.TabStop = false;
      // 
      // pictureBox3
      // 
      this.pictureBox3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
      this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
      this.pictureBox3.Location = new System.Drawing.Point(0, 246);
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
      this.lblBanner.Location = new System.Drawing.Point(13, 15);
      this.lblBanner.Name = "lblBanner";
      this.lblBanner.Size = new System.Drawing.Size(316, 42);
      this.lblBanner.Text = "Emissionen im Bilanzzeitraum";
      this.lblBanner.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // cbBilanzZeitraum
      // 
      this.cbBilanzZeitraum.Location = new System.Drawing.Point(92, 73);
      this.cbBilanzZeitraum.Name = "cbBilanzZeitraum";
      this.cbBilanzZeitraum.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.cbBilanzZeitraum.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Office2003;
      this.cbBilanzZeitraum.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.cbBilanzZeitraum.Properties.LookAndFeel.UseWindowsXPTheme = true;
      this.cbBilanzZeitraum.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
      this.cbBilanzZeitraum.Size = new System.Drawing.Size(227, 20);
      this.cbBilanzZeitraum.TabIndex = 13;
      // 
      // FormEmissionenBilanzzeitraum
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.BackColor = System.Drawing.SystemColors.ControlLightLight;
      this.ClientSize = new System.Drawing.Size(362, 306);
      this.Controls.Add(this.lblBanner);
      this.Controls.Add(this.bnStarten);
      this.Controls.Add(this.pictureBox1);
      this.Controls.Add(gbRechenlauf);
      this.Controls.Add(this.pictureBox2);
      this.Controls.Add(this.pictureBox3);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MaximumSize = new System.Drawing.Size(378, 342);
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(378, 342);
      this.Name = "FormEmissionenBilanzzeitraum";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "MoRE: Emissionen im Bilanzzeitraum";
      this.Load += new System.EventHandler(this.FormEmissionenBilanzzeitraum_Load);
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormEmissionenBilanzzeitraum_FormClosing);
      gbRechenlauf.ResumeLayout(false);
      gbRechenlauf.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbBilanzZeitraum.Properties)).EndInit();
      this.ResumeLayout(false);
    }
  }
}
