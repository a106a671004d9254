/*
 * Shows a non-modal WinForms dialog, built entirely in code, in which the user picks a colour
 * scheme for the main form's current table from a tree. The tree is built from the main form's
 * scheme entries: each entry's path is split at " > " into folder nodes, and the last segment
 * becomes a leaf whose Tag holds the entry. The constructor builds the controls, fills the tree,
 * preselects the scheme stored for the table id, and then shows the form. The selection only takes
 * effect when the form closes. FormClosing then adds the scheme to the main form's applied list,
 * applies it, records the table's active schemes and stores the chosen path for the next
 * preselection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using SYVELIO;



namespace syneVo
{
  // *************************************************************************************
  // FarbschemaEintrag: ein einzelner Eintrag im Farbschema
  // *************************************************************************************
  public class FarbschemaEintrag
  {
    /// <summary>
    /// Plain data holder with public fields and no logic here; both bound values are kept as
    /// strings, each with its own inclusion flag.
    /// </summary>
    public string m_SchemaId;
    public string m_WertArt;
    public string m_WertOben;
    public bool   m_WertObenEinschliessen;
    public string m_WertUnten;
    public bool   m_WertUntenEinschliessen;
    public Color  m_Farbe;

    public FarbschemaEintrag()
    {
    }
  }
  

  // *************************************************************************************
  // FarbschemaBaumInfo: Eintrag im Baum der verfügbaren Farbschemata
  // *************************************************************************************
  public class FarbschemaBaumInfo
  {
    /// <summary>
    /// Segments are joined by " &gt; ", e.g. "A &gt; B &gt; C"; BaumFuellen turns every segment but
    /// the last into a folder node and the last into the selectable leaf.
    /// </summary>
    public string m_Pfad;
    public string m_Beschreibung;

    public FarbschemaBaumInfo(string Pfad, string Beschreibung)
    {
      m_Pfad         = Pfad;
      m_Beschreibung = Beschreibung;
    }
  }
  

  //***************************************************************************************
  // AktiveFarbschemata: gibt die je Tabelle zu einem Zeitpunkt aktiven Farbschemata wieder
  //***************************************************************************************
  public class AktiveFarbschemata
  {
    public string m_TabellenId;
    public List<FarbschemaBaumInfo> m_AktiveSchemata;

    public AktiveFarbschemata()
    {
      // Starts with an empty id and an empty list, so callers can add schemes without null checks.
      m_TabellenId = "";
      m_AktiveSchemata = new List<FarbschemaBaumInfo>();
    }
  }



  public class Farbschema
	{
    public  string             AusFarbschemaId;

    public  FormHaupt          m_FormHaupt;
    private DB                 m_DBPara;
    private Dolmetscher        m_Dol;

    private System.ComponentModel.IContainer m_components;
    public  System.ComponentModel.ComponentResourceManager m_resources;
    private Form m_frmFarbschema;
    private TreeView m_tvBaum;
    private Button m_bnOK;
    private Button m_bnAbbrechen;
    private RichTextBox m_tbBeschreibung;
    private SplitContainer m_scContainer;
    private StatusStrip m_Status;
    private PictureBox m_Bild;
    private ImageList m_ImageListBaumStruktur;
    
    /// <summary>
    /// Set only by the OK, Cancel and double-click handlers; if the window is closed any other way
    /// it keeps None, which FormClosing treats like OK.
    /// </summary>
    private DialogResult DialogErgebnis;
    /// <summary>
    /// Rebuilt on every BaumFuellen call by the main form's BestimmeEintraege and holds every entry
    /// it returns, including a "Standard" entry that the tree may hide.
    /// </summary>
    public  List <FarbschemaBaumInfo> m_Eintraege;
    
    
    public Farbschema(FormHaupt frmHaupt)
		{
      m_FormHaupt = frmHaupt;
      m_DBPara   = m_FormHaupt.m_DBPara;
      // Must come first, because every control used below, including m_frmFarbschema and m_Bild,
      // is created here.
      DefiniereKomponenten();
      DialogErgebnis = DialogResult.None;
      m_Bild.Visible = false;

      
      m_Dol = m_FormHaupt.m_Dol;
      // Runs after m_Dol is taken from the main form, translating the caption that DefiniereForm
      // set.
      m_frmFarbschema.Text = m_Dol.Ueb("UDV", m_frmFarbschema.Text);

      // Vorwahl aus DB lesen
      string FunktionsPfadVorwahl = DiensteAllgemein.FormParaLesen(m_frmFarbschema, m_FormHaupt.m_DBParaKunde, m_FormHaupt.m_TabellenInfo.Id, null);
      
      // The tree is filled before the form is shown, so the preselected node and its description
      // are already in place on first display.
      BaumFuellen(FunktionsPfadVorwahl);
      
      // BaumFuellen closes the form when no node was added; the form has not been shown yet, so
      // that close leaves it disposed and it must not be shown.
      if (m_frmFarbschema.IsDisposed)
        return;
      // Show, not ShowDialog, so the constructor returns while the dialog is still open; all
      // results are handled in FormClosing.
      m_frmFarbschema.Show();

      // Position aus DB lesen
      DiensteAllgemein.FormPositionLesen(m_frmFarbschema, m_FormHaupt.m_DBParaKunde);
    }



		/// <summary>
		/// Builds a node per path prefix, reusing existing ones through a dictionary keyed by the
		/// joined prefix. It then adds a leaf per entry and selects the entry whose path equals
		/// FunktionsPfadVorwahl, or else the first leaf added.
		/// </summary>
		private void BaumFuellen(string FunktionsPfadVorwahl)
    {
      Dictionary < string, TreeNode > AnzeigeSchemaNodes = new Dictionary<string, TreeNode>();
      TreeNode                        NodeVorwahl        = null;

      // Farbschemata holen
      m_FormHaupt.HoleSchemata();

      // Asks the main form to fill a fresh list, after HoleSchemata has loaded the schemes.
      m_Eintraege = new List <FarbschemaBaumInfo>();
      m_FormHaupt.BestimmeEintraege(m_Eintraege);

      foreach(FarbschemaBaumInfo Eintrag  in m_Eintraege)
      {
        // The entry whose whole path is "Standard" is skipped unless the table allows its standard
        // colour scheme.
        if (   m_FormHaupt.m_TabellenInfo.StandardFarbschema 
            || Eintrag.m_Pfad != "Standard")
        {
          // Example: "A > B > C" gives ["A","B","C"]; a path without " > " gives one element, so
          // the folder loop below does not run and the leaf goes to the root.
          string[] PfadStrs = Regex.Split(Eintrag.m_Pfad, " > ");

          string VaterPfad = "";
          string Pfad      = "";
          // Stops before the last segment, which is the leaf name. VaterPfad keeps the previous
          // prefix, so for i=1 it is "A" while Pfad becomes "A > B".
          for ( int i=0; i < PfadStrs.Length - 1; i++)
          {
            VaterPfad = Pfad;
            String TheStr = PfadStrs[i];
            if (Pfad != "")
              Pfad += " > ";
            Pfad += TheStr;
            if (!AnzeigeSchemaNodes.ContainsKey(Pfad))
            {
              int NodeLevel = i+1;
              TreeNode NewNode = new TreeNode(TheStr);
              // Level n gets index 2n-1 (Ordner1 = 1, Ordner2 = 3, and so on) for levels 1 to 6.
              // The expand handler adds one to show the "a" image of the same level, and the
              // collapse handler takes it away.
              NewNode.ImageIndex = (NodeLevel - 1) * 2 + 1;
              AnzeigeSchemaNodes[Pfad] = NewNode;
              if (NodeLevel == 1)
                m_tvBaum.Nodes.Add(NewNode);
              else
              {
                // Falls back to the root if the parent prefix has no node.
                if (AnzeigeSchemaNodes.ContainsKey(VaterPfad))
                  AnzeigeSchemaNodes[VaterPfad].Nodes.Add(NewNode);
                else
                  m_tvBaum.Nodes.Add(NewNode);
              }
            }
          }
          // Index 13 is the scheme icon, the last image in the list. The Tag marks this node as
          // selectable; folder nodes have no Tag.
          TreeNode NewNodeSchema = new TreeNode(PfadStrs[PfadStrs.Length - 1]);
          NewNodeSchema.ImageIndex = 13;
          NewNodeSchema.Tag = Eintrag;
          // Pfad is still empty for a single-segment path, and that key is never stored, so such
          // leaves land at the root.
          if (AnzeigeSchemaNodes.ContainsKey(Pfad))
          {
            AnzeigeSchemaNodes[Pfad].Nodes.Add(NewNodeSchema);
          }
          else
            m_tvBaum.Nodes.Add(NewNodeSchema);
          // A later exact match overrides the first-leaf fallback set below, because that fallback
          // only applies while NodeVorwahl is null.
          if (Eintrag.m_Pfad == FunktionsPfadVorwahl)
            NodeVorwahl = NewNodeSchema;
          if (NodeVorwahl == null)
            NodeVorwahl = NewNodeSchema;
        }
      }

      // An empty tree closes the dialog at once; the constructor checks IsDisposed afterwards and
      // skips Show.
      if (m_tvBaum.Nodes.Count == 0)
        m_frmFarbschema.Close();

      // Setting SelectedNode raises AfterSelect, which fills the description box for the
      // preselected scheme.
      if (NodeVorwahl != null)
        m_tvBaum.SelectedNode = NodeVorwahl;
    }



    // *****************************************************************************************************
    private void DefiniereKomponenten()
    {
      m_components = new System.ComponentModel.Container();
      m_ImageListBaumStruktur = new System.Windows.Forms.ImageList(m_components);
      m_frmFarbschema = new Form();
      m_scContainer = new SplitContainer();
      m_tvBaum = new System.Windows.Forms.TreeView();
      m_tbBeschreibung = new System.Windows.Forms.RichTextBox();
      m_bnOK = new System.Windows.Forms.Button();
      m_Bild = new System.Windows.Forms.PictureBox();
      m_bnAbbrechen = new System.Windows.Forms.Button();
      m_Status = new System.Windows.Forms.StatusStrip();
      ((System.ComponentModel.ISupportInitialize)(m_Bild)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(m_scContainer)).BeginInit();
      // Layout is suspended and ISupportInitialize started before any properties are set, and
      // resumed in reverse order at the end, so layout runs once with all values in place.
      m_scContainer.Panel1.SuspendLayout();
      m_scContainer.Panel2.SuspendLayout();
      m_scContainer.SuspendLayout();
      m_frmFarbschema.SuspendLayout();

      // Each helper only sets properties and handlers on a control that already exists;
      // DefiniereForm adds the controls to the form.
      DefiniereButtonAbbrechen();
      DefiniereImageListBaum();
      DefiniereTreeView();
      DefiniereStatusStrip();
      DefiniereButtonOK();
      DefiniereBild();
      DefiniereSplitContainer();
      DefiniereBeschreibung();
      DefiniereForm();

      ((System.ComponentModel.ISupportInitialize)(m_Bild)).EndInit();
      m_scContainer.Panel1.ResumeLayout(false);
      m_scContainer.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(m_scContainer)).EndInit();
      m_scContainer.ResumeLayout(false);
      m_frmFarbschema.ResumeLayout(false);
      m_frmFarbschema.PerformLayout();
    }


    // *****************************************************************************************************
    private void DefiniereButtonAbbrechen()
    {
      m_bnAbbrechen.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      // Escape also triggers this button through the form's CancelButton. Its Click handler
      // records Cancel and closes the form itself, so FormClosing skips applying the scheme.
      m_bnAbbrechen.DialogResult = DialogResult.Cancel;
      m_bnAbbrechen.Location = new System.Drawing.Point(274, 54);
      m_bnAbbrechen.Name = "bnAbbrechen";
      m_bnAbbrechen.Size = new System.Drawing.Size(79, 25);
      m_bnAbbrechen.TabIndex = 5;
      m_bnAbbrechen.Text = "Abbrechen";
      m_bnAbbrechen.UseVisualStyleBackColor = true;
      m_bnAbbrechen.Click += new System.EventHandler(this.bnAbbrechen_Click);
    }



    // *****************************************************************************************************
    private void DefiniereImageListBaum()
    {
      m_ImageListBaumStruktur.TransparentColor = System.Drawing.Color.Transparent;
      // The order of the images fixes the indexes: 0 arrow, 1 to 12 closed/open folder pairs for
      // levels 1 to 6, 13 scheme icon. The folder and leaf indexes set in BaumFuellen depend on
      // it.
      m_ImageListBaumStruktur.Images.Add(syneVo.Properties.Resources.Pfeil);
      m_ImageListBaumStruktur.Images.Add(syneVo.Properties.Resources.Ordner1);
      m_ImageListBaumStruktur.Images.Add(syneVo.Properties.Resources.Ordner1a);
      m_ImageListBaumStruktur.Images.Add(syneVo.Properties.Resources.Ordner2);
      m_ImageListBaumStruktur.Images.Add(syneVo.Properties.Resources.Ordner2a);
      m_ImageListBaumStruktur.Images.Add(syneVo.Properties.Resources.Ordner3);
      m_ImageListBaumStruktur.Images.Add(syneVo.Properties.Resources.Ordner3a);
      m_ImageListBaumStruktur.Images.Add(syneVo.Properties.Resources.Ordner4);
      m_ImageListBaumStruktur.Images.Add(syneVo.Properties.Resources.Ordner4a);
      m_ImageListBaumStruktur.Images.Add(syneVo.Properties.Resources.Ordner5);
      m_ImageListBaumStruktur.Images.Add(syneVo.Properties.Resources.Ordner5a);
      m_ImageListBaumStruktur.Images.Add(syneVo.Properties.Resources.Ordner6);
      m_ImageListBaumStruktur.Images.Add(syneVo.Properties.Resources.Ordner6a);
      m_ImageListBaumStruktur.Images.Add(syneVo.Properties.Resources.Farbschema16x16);
    }


    // *****************************************************************************************************
    private void DefiniereTreeView()
    {
      m_tvBaum.Dock = DockStyle.Fill;
      // Node ImageIndex values set in BaumFuellen override this default arrow for every node the
      // code creates.
      m_tvBaum.ImageIndex = 0;
      m_tvBaum.ImageList = m_ImageListBaumStruktur;
      m_tvBaum.Location = new System.Drawing.Point(0, 0);
      m_tvBaum.Name = "Baum";
      m_tvBaum.SelectedImageIndex = 0;
      m_tvBaum.Size = new System.Drawing.Size(255, 264);
      m_tvBaum.TabIndex = 1;
      m_tvBaum.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.Baum_AfterCollapse);
      m_tvBaum.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.Baum_AfterExpand);
      m_tvBaum.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.Baum_AfterSelect);
      m_tvBaum.DoubleClick += new System.EventHandler(this.Baum_DoubleClick);
    }


    // *****************************************************************************************************
    private void DefiniereStatusStrip()
    {
      m_Status.Location = new System.Drawing.Point(0, 351);
      m_Status.Name = "statusStrip";
      m_Status.Size = new System.Drawing.Size(362, 22);
      m_Status.TabIndex = 2;
      m_Status.Text = "statusStrip";
    }


    // *****************************************************************************************************
    private void DefiniereButtonOK()
    {
      m_bnOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      // Enter also triggers this button through AcceptButton; its Click handler records OK and
      // closes the form.
      m_bnOK.DialogResult = DialogResult.OK;
      m_bnOK.Location = new System.Drawing.Point(274, 13);
      m_bnOK.Name = "bnOK";
      m_bnOK.Size = new System.Drawing.Size(79, 25);
      m_bnOK.TabIndex = 4;
      m_bnOK.Text = "OK";
      m_bnOK.UseVisualStyleBackColor = true;
      m_bnOK.Click += new System.EventHandler(this.bnOK_Click);
    }


    // *****************************************************************************************************
    private void DefiniereBild()
    {
      m_Bild.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      m_Bild.Image = (Image)syneVo.Properties.Resources.Cosl_Sys3 ;
      m_Bild.Location = new System.Drawing.Point(284, 268);
      m_Bild.Name = "pictureBox";
      m_Bild.Size = new System.Drawing.Size(66, 76);
      m_Bild.SizeMode = PictureBoxSizeMode.CenterImage;
      m_Bild.TabIndex = 3;
      m_Bild.TabStop = false;
    }


    // *****************************************************************************************************
    private void DefiniereSplitContainer()
    {
      m_scContainer.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      m_scContainer.Location = new System.Drawing.Point(13, 14);
      m_scContainer.Name = "Container";
      m_scContainer.Orientation = Orientation.Horizontal;
      m_scContainer.Panel1.Controls.Add(m_tvBaum);
      m_scContainer.Panel2.Controls.Add(m_tbBeschreibung);
      m_scContainer.Size = new System.Drawing.Size(255, 329);
      m_scContainer.SplitterDistance = 264;
      m_scContainer.TabIndex = 6;
    }


    // *****************************************************************************************************
    private void DefiniereBeschreibung()
    {
      m_tbBeschreibung.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
      m_tbBeschreibung.Dock = DockStyle.Fill;
      m_tbBeschreibung.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      m_tbBeschreibung.Location = new System.Drawing.Point(0, 0);
      m_tbBeschreibung.Name = "tbBeschreibung";
      m_tbBeschreibung.Size = new System.Drawing.Size(255, 61);
      m_tbBeschreibung.TabIndex = 0;
      m_tbBeschreibung.Text = "";
    }
    
    // *****************************************************************************************************
    private void DefiniereForm()
    {
        this.m_frmFarbschema.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
        this.m_frmFarbschema.AutoScaleMode = AutoScaleMode.Font;
        this.m_frmFarbschema.ClientSize = new System.Drawing.Size(362, 373);
        this.m_frmFarbschema.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        // Both buttons route through their Click handlers, so keyboard use sets DialogErgebnis
        // just like a mouse click.
        this.m_frmFarbschema.AcceptButton = m_bnOK;
        this.m_frmFarbschema.CancelButton = m_bnAbbrechen ; 
        this.m_frmFarbschema.Controls.Add(this.m_scContainer);
        this.m_frmFarbschema.Controls.Add(this.m_bnAbbrechen);
        this.m_frmFarbschema.Controls.Add(this.m_bnOK);
        this.m_frmFarbschema.Controls.Add(this.m_Bild);
        this.m_frmFarbschema.Controls.Add(this.m_Status );
        this.m_frmFarbschema.Icon = syneVo.Properties.Resources.Farbschema16x16;
        this.m_frmFarbschema.MaximizeBox = false;
        this.m_frmFarbschema.MinimizeBox = false;
        this.m_frmFarbschema.Name = "FormFarbschema";
        this.m_frmFarbschema.Text = "Farbschema";
        // All effects of the dialog happen in this handler.
        this.m_frmFarbschema.FormClosing += new FormClosingEventHandler(FormFarbschema_FormClosing);
        m_frmFarbschema.StartPosition = FormStartPosition.CenterScreen;
        m_frmFarbschema.MinimumSize = new System.Drawing.Size(300, 250);
    }

    // ******************************************************************************************
    private void FormFarbschema_FormClosing(object sender, FormClosingEventArgs e)
    {
      // Einstellungen speichern
      DiensteAllgemein.FormPositionSchreiben(m_frmFarbschema, m_FormHaupt.m_DBParaKunde);

      // The window position is saved before this check, so it is stored even on Cancel. Any close
      // other than Cancel goes on to apply the selection.
      if (DialogErgebnis == DialogResult.Cancel)
        return;
      // Nothing to select, as happens when BaumFuellen found no entries.
      if (m_tvBaum.Nodes.Count == 0)
      {
        return;
      }
      TreeNode Selected = m_tvBaum.SelectedNode;
      // A folder node has no Tag. Setting e.Cancel keeps the dialog open after the message, so OK
      // or double-click on a folder does not close it.
      if (Selected == null || Selected.Tag == null)
      {
        e.Cancel = true;
        MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "kein Farbschema ausgewählt!"));
        return;
      }
      // The main form's list may still be null before the first scheme is chosen.
      if (m_FormHaupt.m_AngewandteSchemata == null)
        m_FormHaupt.m_AngewandteSchemata = new List<FarbschemaBaumInfo>();
      FarbschemaBaumInfo SelectedInfo = (FarbschemaBaumInfo) Selected.Tag;
      bool NeuesSchema = false;
      // The flag becomes true when the selected path is already applied. In that case the scheme
      // is neither added nor applied again, but the active list and the stored path below are
      // still updated.
      foreach (FarbschemaBaumInfo Info in m_FormHaupt.m_AngewandteSchemata)
      {
        if (Info.m_Pfad == SelectedInfo.m_Pfad)
        {
          NeuesSchema = true;
          break;
        }
      }
      if (!NeuesSchema)
      {
        m_FormHaupt.m_AngewandteSchemata.Add(SelectedInfo);
        // Chooses between the main form's two apply methods by grid size; e.g. with a limit of
        // 1000, 1500 rows call SchemaAnwenden, and 800 rows call SchemaAnwendenGesamt.
        if (m_FormHaupt.m_DataGrid.RowCount > m_FormHaupt.m_FarbschemaZeilenGrenzwert)
        {
          m_FormHaupt.SchemaAnwenden();
        }
        else
        {
          m_FormHaupt.SchemaAnwendenGesamt();
        }
      }

      // Aktive Farbschemata für diese Tabelle merken
      bool BereitsVorhanden = false;
      // Each matching entry for this table has its list replaced by the current applied schemes.
      // The lists share the FarbschemaBaumInfo objects, not copies of them.
      foreach (AktiveFarbschemata AktTabSchemata in m_FormHaupt.m_AktiveFarbschemata)
      {
        if (AktTabSchemata.m_TabellenId == m_FormHaupt.m_TabellenInfo.Id)
        {
          BereitsVorhanden = true;
          AktTabSchemata.m_AktiveSchemata.Clear();
          foreach (FarbschemaBaumInfo InfoSchema in m_FormHaupt.m_AngewandteSchemata)
          {
            AktTabSchemata.m_AktiveSchemata.Add(InfoSchema);
          }
        }
      }
      // First scheme choice for this table id adds a new entry holding the applied schemes.
      if (!BereitsVorhanden)
      {
        AktiveFarbschemata NTS = new AktiveFarbschemata();
        NTS.m_TabellenId = m_FormHaupt.m_TabellenInfo.Id;
        foreach (FarbschemaBaumInfo InfoSchema in m_FormHaupt.m_AngewandteSchemata)
        {
          NTS.m_AktiveSchemata.Add(InfoSchema);
        }
        m_FormHaupt.m_AktiveFarbschemata.Add(NTS);
      }
      // Stores the chosen path under the table id; the constructor reads it back with
      // FormParaLesen as the next preselection.
      DiensteAllgemein.FormParaSchreiben(m_frmFarbschema, m_FormHaupt.m_DBParaKunde, m_FormHaupt.m_TabellenInfo.Id, SelectedInfo.m_Pfad, null);
    }

    // *****************************************************************************************************
    // Behandlung des Doubleclick-Ereignisses
    // *****************************************************************************************************
    private void Baum_DoubleClick(object sender, EventArgs e)
    {
      // Same as OK; a double-click while a folder is selected closes nothing, because FormClosing
      // cancels for nodes without a Tag.
      DialogErgebnis = DialogResult.OK;
      m_frmFarbschema.Close();
    }

    // *****************************************************************************************************
    // Behandlung des Collapse-Ereignisses
    // *****************************************************************************************************
    private void Baum_AfterCollapse(object sender, TreeViewEventArgs e)
    {
      // Steps back from the "a" folder image to the closed one (e.g. 4 to 3 at level 2); it relies
      // on the folder index layout from BaumFuellen.
      e.Node.ImageIndex --;
    }


    // *****************************************************************************************************
    // Behandlung des Expand-Ereignisses
    // *****************************************************************************************************
    private void Baum_AfterExpand(object sender, TreeViewEventArgs e)
    {
      // Moves from the closed folder image to the next list entry, the "a" image of the same level
      // (e.g. 3 to 4).
      e.Node.ImageIndex ++;
    }


    // *****************************************************************************************************
    // Behandlung des TreeView-Ereignisses
    // *****************************************************************************************************
    private void Baum_AfterSelect(object sender, TreeViewEventArgs e)
    {
      // Scheme leaves show their description; folders, which have no Tag, clear the box.
      if (e.Node != null)
        if (e.Node.Tag != null)
        {
          FarbschemaBaumInfo Info = (FarbschemaBaumInfo) e.Node.Tag;
          m_tbBeschreibung.Text = Info.m_Beschreibung;
          return;
        }
      m_tbBeschreibung.Text = "";
    }
    // *****************************************************************************************************
    // Behandlung des Button-Ereignisses (OK)
    // *****************************************************************************************************
    private void bnOK_Click(object sender, EventArgs e)
    {
      // DialogErgebnis must be set before Close, because FormClosing reads it during the Close
      // call.
      DialogErgebnis = DialogResult.OK;
      m_frmFarbschema.Close();
    }


    // *****************************************************************************************************
    // Behandlung des Button-Ereignisses (Abbrechen)
    // *****************************************************************************************************
    private void bnAbbrechen_Click(object sender, EventArgs e)
    {
      DialogErgebnis = DialogResult.Cancel;
      m_frmFarbschema.Close();
    }


    private int IntAusString(String s)
    {
      // A blank or all-whitespace s returns int.MinValue. Otherwise TryParse decides: "42" gives
      // 42, and "abc" gives 0, because TryParse writes 0 on failure. s must not be null, since
      // Trim is called on it.
      int Val = int.MinValue;
      if (!String.IsNullOrEmpty(s.Trim()))
        Int32.TryParse(s, out Val);
      return Val;
    }

    private int IntAusString(String s, int Referenz)
    {
      // Same as above, but blank input returns Referenz; unparseable text still gives 0, not
      // Referenz.
      int Val = Referenz;
      if (!String.IsNullOrEmpty(s.Trim()))
        Int32.TryParse(s, out Val);
      return Val;
    }
  }
}
