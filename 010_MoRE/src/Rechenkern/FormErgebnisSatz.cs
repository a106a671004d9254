/*
 * Copies the results of one calculation run (EinRechenlaufId) into a result set the user picks,
 * either for the area/point model or, when FuerKkm is set, for the kkm_ schemas. Load lists the
 * result sets newest id first and selects the top row. The start button runs two statements inside
 * one database transaction. The first deletes the set's rows that the run is about to rewrite, and
 * the second inserts the run's final results. A Yes/No prompt then shows both row counts, and
 * answering No aborts the transaction. EinDB, EinRechenlaufId and FuerKkm must be set before the
 * form loads.
 */
namespace MoRE.Rechenkern
{
  using System;
  using System.Windows.Forms;
  using System.Text.RegularExpressions;
  using System.Diagnostics;

  using SYVELIO;

  #region FormErgebnisSatz

  public class FormErgebnisSatz : Form
  {
    #region Deklarationen

    private Stopwatch m_StoppUhr = new Stopwatch();

    #region Variable im Dialog

    public DBFactory EinDB;
    public int EinRechenlaufId;
    public Dolmetscher EinDol;

    private DBMS m_DBMS;

    /// <summary>
    /// Selects the kkm_ schema prefix in every query and the KKM branches of the copy. It must be
    /// set before Load, which already uses it for the list.
    /// </summary>
    private bool _fuerKkm;
    public bool FuerKkm
    {
      get => _fuerKkm;
      set => _fuerKkm = value;
    }

    #endregion (Variable im Dialog)

    #region Steuerelemente

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button bnStarten;
    private System.Windows.Forms.PictureBox pictureBox1;
    private System.Windows.Forms.PictureBox pictureBox3;
    private System.Windows.Forms.ListView listView1;
    private System.Windows.Forms.ColumnHeader Id;
    private System.Windows.Forms.ColumnHeader Bezeichnung;
    private System.Windows.Forms.ColumnHeader Datum;
    private System.Windows.Forms.Label lblErgebnissatz;
    private iGreen.Controls.uControls.uLabelX.uLabelX lblBanner;

    #endregion Steuerelemente

    #endregion Deklarationen

    #region FormErgebnisSatz()

    public FormErgebnisSatz()
    {
      InitializeComponent();
    }

    #endregion FormErgebnisSatz()

    #region --- Ereignisbehandlungen -------------------

    #region FormErgebnisSatz_Load(object sender, EventArgs e) 

    private void FormErgebnisSatz_Load(object sender, EventArgs e)
    {
      // SQLite turns each "schema.table" into a single double-quoted identifier. It also changes
      // boolean comparisons from true to '1'.
      if (Regex.IsMatch(EinDB.Provider, @"SQLite", RegexOptions.IgnoreCase))
      {
        m_DBMS = DBMS.SQLite;
      }

      // UDV-Übersetzungen
      if (EinDol == null)
      {
        EinDol = new Dolmetscher();
      }

      Text = EinDol.Ueb("UDV", Text);
      lblBanner.Text = EinDol.Ueb("UDV", lblBanner.Text);
      lblErgebnissatz.Text = EinDol.Ueb("UDV", lblErgebnissatz.Text);
      bnStarten.Text = EinDol.Ueb("UDV", bnStarten.Text);
      foreach (ColumnHeader l_Spalte in listView1.Columns)
      {
        l_Spalte.Text = EinDol.Ueb("UDV", l_Spalte.Text);
      }

      // With FuerKkm set on SQLite the table becomes "kkm_ergebnisse.t_ergebnissaetze". Without
      // SQLite it stays kkm_ergebnisse.t_ergebnissaetze.
      string l_AbfrageString = $@"
SELECT 
  id, 
  bezeichnung, 
  datum 
FROM 
  {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}{(_fuerKkm ? "kkm_" : string.Empty)}ergebnisse.t_ergebnissaetze{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} 
ORDER BY 
  id DESC ";
      // On a failed query the list stays as the designer left it and the form remains open.
      if (EinDB.SQLAbfrage(l_AbfrageString) == false)
      {
        return;
      }

      listView1.Items.Clear();
      while (EinDB.Reader.Read())
      {
        ListViewItem l_Item = new ListViewItem();
        l_Item.ImageIndex = 1;

        // The column order matches the query: id, bezeichnung, datum. The id becomes the item
        // text, which the click handler reads back as SubItems[0].
        l_Item.Text = EinDB.Reader[0].ToString();
        l_Item.SubItems.Add(EinDB.Reader[1].ToString());
        l_Item.SubItems.Add(EinDB.Reader[2].ToString());
        listView1.Items.Add(l_Item);
      }
      EinDB.Reader.Close();
      if (listView1.Items.Count > 0)
      {
        listView1.Items[0].Selected = true;
        listView1.Items[0].EnsureVisible();
      }
    }
    #endregion FormErgebnisSatz_Load(object sender, EventArgs e)

    #region bnStarten_Click(object sender, EventArgs e)
    /// <summary>
    /// MultiSelect is off, so at most one row is selected.
    /// </summary>
    private void bnStarten_Click(object sender, EventArgs e)
    {
      if (listView1.SelectedItems .Count == 0)
      {
        MeldungsFenster.Zeigen(EinDol.Ueb("UDV", "bitte wählen Sie einen Rechenlauf!"));
        return;
      }

      // SubItems[0] is the item's own text, i.e. the id column. Convert.ToInt32 throws if that
      // text is not an integer.
      int l_ErgebnisSatzId = Convert.ToInt32(listView1.SelectedItems[0].SubItems[0].Text);

      // finde heraus ob der Rechenlauf bilanzzeitraumabhängig ist (für Nicht-KKM)
      bool l_ist_bilanzzeitraumabhängig = false;
      string l_AbfrageString = string.Empty;

      // The check is skipped for KKM, so the match column there is always zeit.
      if (! _fuerKkm)
      {
        l_AbfrageString = $@"
SELECT 
  1 
FROM 
  {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}ergebnisse.t_rechenlaeufe{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} 
WHERE 
      id = {EinRechenlaufId} 
  AND bilanz_zeitraum = {(m_DBMS == DBMS.SQLite ? "'1'" : "true")} ";

        if (EinDB.SQLAbfrage(l_AbfrageString) == false)
        {
          Close();
          return;
        }
        // Any returned row means the run is flagged as period-dependent.
        if (EinDB.Reader.Read())
        {
          l_ist_bilanzzeitraumabhängig = true;
        }
        EinDB.Reader.Close();
      }


      // Both statements run inside this transaction, and every exit path below ends it. The paths
      // that should not keep the changes call TransaktionAbbrechen first.
      EinDB.TransaktionBeginnen();

      // erstmal die Zahl der zu löschenden Ergebnisse ermitteln...
      int lno_ergebnisse_vor_aktualisierung = 0;
      int lno_geschriebene_ergebnisse = 0;

      // The using block disposes the WarteMausZeiger once both statements have run, before any
      // message box is shown.
      using (new WarteMausZeiger(this))
      {
        // KKM rows are matched by object id and by type. The stored objekt_typ is the translated
        // label written by the KKM insert, so the numeric re.objekt_typ is mapped through the same
        // translations here. Doubling single quotes keeps a label containing an apostrophe a valid
        // SQL literal.
        string str_extra_bedingung_für_kkm = $@"
                AND (re.objekt_id = {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}{(_fuerKkm ? "kkm_" : string.Empty)}ergebnisse.t_ergebnisse{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}.objekt_id 
                     AND 
                     CASE re.objekt_typ
                       WHEN 1 
                       THEN '{EinDol.Ueb("UDV", "Gewässerknoten").Replace("'", "''")}' 
                       WHEN 2 
                       THEN '{EinDol.Ueb("UDV", "Gewässersegment").Replace("'", "''")}' 
                     END = {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}{(_fuerKkm ? "kkm_" : string.Empty)}ergebnisse.t_ergebnisse{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}.objekt_typ) ";
        string str_ergebnisse = $@"{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}{(_fuerKkm ? "kkm_" : string.Empty)}ergebnisse.t_ergebnisse{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}";
        string str_rechenlauf_ergebnisse = $@"{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}{(_fuerKkm ? "kkm_" : string.Empty)}ergebnisse.t_rechenlauf_ergebnisse{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}";
        string str_erg_extra_bedingung = _fuerKkm ? str_extra_bedingung_für_kkm : $@"AND re.flaechen_id = {str_ergebnisse}.id_flaeche";
        // The choice works like this: bilanz_zeitraum for a period-dependent run, zeit for KKM,
        // and jahr otherwise. For example, a non-KKM run that is not period-dependent matches
        // re.jahr = t_ergebnisse.jahr.
        string str_bilanzzeitraum_spalte = l_ist_bilanzzeitraumabhängig ? @"bilanz_zeitraum" : (_fuerKkm ? @"zeit" : @"jahr");


        // The statement deletes only rows of the chosen set that the run has for the same
        // variable, the same area or object, and the same period. Re-copying a run therefore
        // replaces its rows instead of duplicating them.
        l_AbfrageString = $@"
DELETE FROM 
  {str_ergebnisse} 
WHERE 
      id_ergebnissatz = {l_ErgebnisSatzId} 
  AND EXISTS ( 
              SELECT 
                1 
              FROM 
                {str_rechenlauf_ergebnisse} re 
              WHERE 
                    re.id_rechenlauf = {EinRechenlaufId} 
                AND re.id_var = {str_ergebnisse}.id_var 
                {str_erg_extra_bedingung} 
                AND re.{str_bilanzzeitraum_spalte} = {str_ergebnisse}.{str_bilanzzeitraum_spalte} 
             ) ";
          
        if (EinDB.SQLAktion(l_AbfrageString) == false)
        {
          EinDB.TransaktionAbbrechen();
          EinDB.TransaktionBeenden();
          Close();
          return;
        }
        // The number of deleted rows is later reported as the count of updated results.
        lno_ergebnisse_vor_aktualisierung = EinDB.DatensaetzeBetroffen;

        // jetzt die Ergebnisse kopieren
        l_AbfrageString = $@"
INSERT INTO {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}ergebnisse.t_ergebnisse{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} 
( id_var, var_name, id_flaeche, jahr, bilanz_zeitraum, wert, id_ergebnissatz, id_rechenlauf, id_punktquelle, flaeche_bezeichnung )
SELECT DISTINCT 
  re.id_var, 
  re.var_name, 
  re.flaechen_id, 
  re.jahr, 
  re.bilanz_zeitraum, 
  re.var_wert, 
  {l_ErgebnisSatzId}, 
  {EinRechenlaufId},
  re.punktquellen_id, 
  fl.bezeichnung
FROM 
  {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}ergebnisse.t_rechenlauf_ergebnisse{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} re JOIN {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}eingangsdaten.t_flaechen{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} fl
                                              ON   re.flaechen_id = fl.id
WHERE 
      re.id_rechenlauf = {EinRechenlaufId} 
  AND re.id_var IN ( 
                    SELECT 
                      id_var 
                    FROM 
                      {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}metadaten.t_variablen_flaeche_zeit{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} 
                    WHERE 
                         iwg_kategorie = '2'   /* Endergebnis */
                      OR ergebnis_schreiben = {(m_DBMS == DBMS.SQLite ? "'1'" : "true")}
                   )

UNION ALL

SELECT DISTINCT 
  re.id_var, 
  re.var_name, 
  re.flaechen_id, 
  re.jahr, 
  re.bilanz_zeitraum, 
  re.var_wert, 
  {l_ErgebnisSatzId}, 
  {EinRechenlaufId},
  re.punktquellen_id, 
  fl.bezeichnung
FROM 
  {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}ergebnisse.t_rechenlauf_ergebnisse{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} re JOIN {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}eingangsdaten.t_flaechen{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} fl
                                              ON   re.flaechen_id = fl.id
WHERE 
      re.id_rechenlauf = {EinRechenlaufId} 
  AND re.id_var IN ( 
                    SELECT 
                      id_var 
                    FROM 
                      {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}metadaten.t_variablen_punkt_zeit{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} 
                    WHERE 
                         iwg_kategorie = '2'   /* Endergebnis */
                      OR ergebnis_schreiben = {(m_DBMS == DBMS.SQLite ? "'1'" : "true")}
                   )";


        // für den KKM die Ergebnisse aus den Kanten und Knoten statt aus den Flächen
        if (_fuerKkm)
        {
          // For KKM this replaces the area/point insert built above. That non-KKM insert combines
          // area-time and point-time variables with UNION ALL, takes the area name through an
          // inner join on t_flaechen, and keeps only variables with iwg_kategorie '2' or
          // ergebnis_schreiben set. This KKM version instead draws its variables from the node and
          // edge metadata under the same rule. It stores the object type as the translated label
          // that the delete condition compares against.
          l_AbfrageString = $@"
INSERT INTO {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}kkm_ergebnisse.t_ergebnisse{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} 
  ( id_var, var_name, objekt_id /* der Kante oder des Knotens */, objekt_typ /* 'Kante' oder 'Knoten' */, zeit, wert, id_ergebnissatz, id_rechenlauf )
SELECT DISTINCT 
  id_var, 
  var_name, 
  objekt_id, 
  CASE objekt_typ
    WHEN 1 
    THEN '{EinDol.Ueb("UDV", "Gewässerknoten").Replace("'", "''")}' 
    WHEN 2 
    THEN '{EinDol.Ueb("UDV", "Gewässersegment").Replace("'", "''")}' 
  END, 
  zeit, 
  var_wert, 
  {l_ErgebnisSatzId}, 
  {EinRechenlaufId} 
FROM 
  {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}kkm_ergebnisse.t_rechenlauf_ergebnisse{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} 
WHERE 
      id_rechenlauf = {EinRechenlaufId} 
  AND id_var IN ( 
                  SELECT 
                    id_var 
                  FROM 
                    {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}kkm_metadaten.t_variablen_knoten_zeit{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} 
                  WHERE 
                       kategorie = '2'   /* Endergebnis */
                    OR ergebnis_schreiben = {(m_DBMS == DBMS.SQLite ? "'1'" : "true")} 

                  UNION ALL 

                  SELECT 
                    id_var 
                  FROM 
                    {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}kkm_metadaten.t_variablen_kante_zeit{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} 
                  WHERE 
                       kategorie = '2'   /* Endergebnis */
                    OR ergebnis_schreiben = {(m_DBMS == DBMS.SQLite ? "'1'" : "true")} 
                )";
        }

        if (EinDB.SQLAktion(l_AbfrageString) == false)
        {
          EinDB.TransaktionAbbrechen();
          EinDB.TransaktionBeenden();
          Close();
          return;
        }
        // The number of inserted rows, including those that replaced deleted ones.
        lno_geschriebene_ergebnisse = EinDB.DatensaetzeBetroffen;
      }

      // When nothing was deleted or written, the transaction is ended without an abort and no
      // prompt appears.
      if (((lno_ergebnisse_vor_aktualisierung == 0) && (lno_geschriebene_ergebnisse == 0)))
      {
        MeldungsFenster.Zeigen(EinDol.Ueb("UDV", "keine Daten kopiert!"));
      }
      else
      {
        // Added is written minus deleted, and updated is deleted. For example, 40 deleted and 100
        // written shows "60 … hinzufügen, 40 zu aktualisieren". The translated format text must
        // keep {0} and {1}.
        if (MessageBox.Show(EinDol.Ueb("UDV", "Sie beabsichtigen folgende Änderungen in der Datenbank:") +
                        string.Format("\n\n   " + EinDol.Ueb("UDV", "{0} Ergebnisse hinzufügen, {1} zu aktualisieren"), lno_geschriebene_ergebnisse - lno_ergebnisse_vor_aktualisierung, lno_ergebnisse_vor_aktualisierung) +
                       "\n\n" +
                       EinDol.Ueb("UDV", "Möchten Sie dies wirklich tun?"),
                       EinDol.Ueb("UDV", "Ergebnisse kopieren"),
                       MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
        {
          // Any answer other than Yes aborts the transaction, so neither the delete nor the insert
          // is kept.
          EinDB.TransaktionAbbrechen();
        }
      }

      EinDB.TransaktionBeenden();
      Close();
    }
    #endregion bnStarten_Click(object sender, EventArgs e)
    #endregion --- Ereignisbehandlungen -------------------

    #region Dispose(bool disposing)

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion Dispose(bool disposing)

    #region InitializeComponent()

    /// <summary>
    /// Designer layout. The list is single-select with full-row selection, and the start button's
    /// Click and the form's Load handler are attached here.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormErgebnisSatz));
      this.listView1 = new System.Windows.Forms.ListView();
      this.Id = new System.Windows.Forms.ColumnHeader();
      this.Bezeichnung = new System.Windows.Forms.ColumnHeader();
      this.Datum = new System.Windows.Forms.ColumnHeader();
      this.lblErgebnissatz = new System.Windows.Forms.Label();
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      this.bnStarten = new System.Windows.Forms.Button();
      this.pictureBox3 = new System.Windows.Forms.PictureBox();
      this.lblBanner = new iGreen.Controls.uControls.uLabelX.uLabelX();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
      this.SuspendLayout();
      // 
      // listView1
      // 
      this.listView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Id,
            this.Bezeichnung,
            this.Datum});
      this.listView1.FullRowSelect = true;
      this.listView1.HideSelection = false;
      this.listView1.Location = new System.Drawing.Point(13, 106);
      this.listView1.MultiSelect = false;
      this.listView1.Name = "listView1";
      this.listView1.Size = new System.Drawing.Size(355, 181);
      this.listView1.TabIndex = 19;
      this.listView1.UseCompatibleStateImageBehavior = false;
      this.listView1.View = System.Windows.Forms.View.Details;
      // 
      // Id
      // 
      this.Id.Text = "Id";
      this.Id.Width = 50;
      // 
      // Bezeichnung
      // 
      this.Bezeichnung.Text = "Bezeichnung";
      this.Bezeichnung.Width = 220;
      // 
      // Datum
      // 
      this.Datum.Text = "Datum";
      this.Datum.Width = 80;
      // 
      // lblErgebnissatz
      // 
      this.lblErgebnissatz.AutoSize = true;
      this.lblErgebnissatz.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblErgebnissatz.Location = new System.Drawing.Point(12, 88);
      this.lblErgebnissatz.Name = "lblErgebnissatz";
      this.lblErgebnissatz.Size = new System.Drawing.Size(89, 15);
      this.lblErgebnissatz.TabIndex = 20;
      this.lblErgebnissatz.Text = "Ergebnissätze:";
      // 
      // pictureBox1
      // 
      this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pictureBox1.Image = global::MoRE.Rechenkern.Properties.Resources.kopfzeile_dialog;
      this.pictureBox1.Location = new System.Drawing.Point(-2, 1);
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.Size = new System.Drawing.Size(383, 80);
      this.pictureBox1.TabIndex = 14;
      this.pictureBox1.TabStop = false;
      // 
      // bnStarten
      // 
      this.bnStarten.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
      this.bnStarten.Image = global::MoRE.Rechenkern.Properties.Resources.Save16x16;
      this.bnStarten.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.bnStarten.Location = new System.Drawing.Point(121, 308);
      this.bnStarten.Name = "bnStarten";
      this.bnStarten.Size = new System.Drawing.Size(140, 38);
      this.bnStarten.TabIndex = 8;
      this.bnStarten.Text = "Kopiervorgang starten";
      this.bnStarten.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.bnStarten.UseVisualStyleBackColor = true;
      this.bnStarten.Click += new System.EventHandler(this.bnStarten_Click);
      // 
      // pictureBox3
      // 
      this.pictureBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pictureBox3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
      this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
      this.pictureBox3.Location = new System.Drawing.Point(-2, 294);
      this.pictureBox3.Name = "pictureBox3";
      this.pictureBox3.Size = new System.Drawing.Size(383, 59);
      this.pictureBox3.TabIndex = 17;
      this.pictureBox3.TabStop = false;
      // 
      // lblBanner
      // 
      this.lblBanner.BorderColor = System.Drawing.Color.Black;
      this.lblBanner.BorderDashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
      this.lblBanner.BorderStyle = iGreen.Controls.uControls.uLabelX.Common.BorderStyles.None;
      this.lblBanner.BorderWidth = 1F;
      this.lblBanner.Font = new System.Drawing.Font("Microsoft Sans Serif", 12.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblBanner.ForeColor = System.Drawing.Color.White;
      this.lblBanner.Image = null;
      this.lblBanner.Location = new System.Drawing.Point(13, 15);
      this.lblBanner.Name = "lblBanner";
      this.lblBanner.Size = new System.Drawing.Size(352, 42);
      this.lblBanner.Text = "Ergebnisse in endgültigen Bereich kopieren";
      this.lblBanner.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // FormErgebnisSatz
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(379, 355);
      this.Controls.Add(this.lblBanner);
      this.Controls.Add(this.lblErgebnissatz);
      this.Controls.Add(this.listView1);
      this.Controls.Add(this.pictureBox1);
      this.Controls.Add(this.bnStarten);
      this.Controls.Add(this.pictureBox3);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FormErgebnisSatz";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Ergebnisse in endgültigen Bereich kopieren";
      this.Load += new System.EventHandler(this.FormErgebnisSatz_Load);
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion InitializeComponent()
  }
  #endregion FormErgebnisSatz
}
