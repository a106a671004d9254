/*
 * Offers actions on the selected records of the main grid: deleting all care assignments of the
 * selected persons, opening a copy dialog for one record, and a dialog for adding carers.
 * HoleAlleBetreuer loads carers from V_PERSONEN into m_BearbeitungsSpalten, grouped by column and
 * qualification. FormBetreuerZuweisenAufbauen builds a form whose qualification list fills a
 * checkbox grid, and BetreuerUebernehmen inserts each checked carer for every ID held in m_Ids.
 * The two public actions require m_fgAlleRechte and write mode, and values placed in SQL text pass
 * through SQLText.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SYVELIO;
using syneVo;

#nullable disable
namespace PrjObviro;

public partial class Betreuungsliste
{
  /// <summary>
  /// Betreuungen löschen
  /// </summary>
  public bool BetreuungenLoeschen()
  {
    // Both public actions check m_fgAlleRechte first and then write mode; each failure is shown as
    // a message and reported as false.
    if (!this.m_fgAlleRechte)
    {
      MeldungsFenster.Zeigen("Fehlende Berechtigung!");
      return false;
    }
    if (this.m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
    {
      MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
      return false;
    }
    // m_Ids is replaced on every call, so it holds the ID_GUID values of the current selection;
    // BetreuerUebernehmen later inserts for whatever IDs it holds.
    this.m_Ids = new List<string>();
    DataGridViewSelectedRowCollection selectedRows = this.m_FormHaupt.m_DataGrid.SelectedRows;
    // A single selected row is always accepted; several rows only when m_fgSYVELIO is set.
    if (selectedRows.Count == 1 || this.m_fgSYVELIO && selectedRows.Count > 1)
    {
      string spalte = "ID_GUID";
      // A result of -1 is treated as a missing ID_GUID column and ends the action before any ID is
      // read.
      int spaltenIndex = this.SpaltenIndex(this.m_FormHaupt.m_DataGrid, spalte, true);
      if (spaltenIndex == -1)
      {
        MeldungsFenster.Zeigen($"kann Spalte '{spalte}' nicht finden!");
        return false;
      }
      // Values are trimmed so padding from the grid cells does not end up in the SQL pattern.
      foreach (DataGridViewRow row in selectedRows)
        this.m_Ids.Add(row.Cells[spaltenIndex].Value.ToString().Trim());
    }
    else
    {
      MeldungsFenster.Zeigen($"Wählen Sie einen Datensatz!");
      return false;
    }
    this.m_SQLs = new List<string>();
    // Each statement removes the rows whose BETREUER value ends with a semicolon followed by the
    // ID, e.g. for ID abc the pattern is '%;abc'. m_SQLs is filled before SQLsAusfuehren is
    // called.
    foreach (string id in this.m_Ids)
      this.m_SQLs.Add($"DELETE FROM T_GEBAEUDE_BETREUUNG_BETREUER WHERE BETREUER LIKE '%;{Betreuungsliste.SQLText(id)}'");
    // Answering No leaves the database untouched but still returns true; the plural suffix "en" is
    // added only when more than one ID was collected.
    if (MessageBox.Show($"Sind Sie sicher, dass alle Betreuungen der gewählten Person{(this.m_Ids.Count > 1 ? "en" : "")} gelöscht werden sollen?", "Betreuungen löschen", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
    {
      if (!this.SQLsAusfuehren())
      {
        MeldungsFenster.Zeigen($"Beim Löschen der Betreuungen ist ein Fehler aufgetreten!");
        return false;
      }
      MessageBox.Show("Betreuungen erfolgreich gelöscht.", "Betreuungen löschen", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
      // The main table is reloaded only after a successful delete, so the grid shows the new
      // state.
      this.m_FormHaupt.cmTabelleNeuLaden(null, null);
    }
    return true;
  }

  /// <summary>
  /// Betreuungen kopieren
  /// </summary>
  public bool BetreuungenKopieren()
  {
    if (!this.m_fgAlleRechte)
    {
      MeldungsFenster.Zeigen("Fehlende Berechtigung!");
      return false;
    }
    if (this.m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
    {
      MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
      return false;
    }
    DataGridViewSelectedRowCollection selectedRows = this.m_FormHaupt.m_DataGrid.SelectedRows;
    // Copying takes exactly one record, unlike deletion, which can take several when m_fgSYVELIO
    // is set.
    if (selectedRows.Count != 1)
    {
      MeldungsFenster.Zeigen("Bitte wählen Sie genau einen Datensatz!");
      return false;
    }
    string spalte = "ID_GUID";
    int spaltenIndex = this.SpaltenIndex(this.m_FormHaupt.m_DataGrid, spalte, true);
    if (spaltenIndex == -1)
    {
      MeldungsFenster.Zeigen($"kann Spalte '{spalte}' nicht finden!");
      return false;
    }
    // The single ID is stored in m_Id, not m_Ids, before the two loaders run.
    this.m_Id = selectedRows[0].Cells[spaltenIndex].Value.ToString().Trim();
    if (!this.HoleBetreuungenKopieren())
    {
      MeldungsFenster.Zeigen($"Betreuungen konnten nicht ermittelt werden!");
      return false;
    }
    if (!this.HolePersonen())
    {
      MeldungsFenster.Zeigen($"Personen konnten nicht ermittelt werden!");
      return false;
    }
    // An empty m_BearbeitungsBetreuer is not an error: the user is told, true is returned and no
    // dialog opens.
    if (this.m_BearbeitungsBetreuer.Count < 1)
    {
      MessageBox.Show("Keine Betreuungen zum Kopieren vorhanden.", "Betreuungen kopieren", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
      return true;
    }
    // A build failure is only shown as a message; the method still returns true.
    if (!this.FormBetreuungenKopierenAufbauen())
    {
      MeldungsFenster.Zeigen("Beim Aufbauen der Form ist ein Fehler aufgetreten!");
    }
    else
    {
      // ShowDialog throws on a form that is already visible, so the form is hidden first.
      this.m_FormBearbeiten.Visible = false;
      this.m_FormBearbeiten.ShowDialog();
    }
    return true;
  }

  /// <summary>
  /// Fills m_BearbeitungsSpalten with carers grouped by column. With m_fgKeineRechte set, no query
  /// runs and true is returned with an empty list. Otherwise the user's person row is looked up by
  /// Windows user name. A found user without m_fgAlleRechte sees only the columns linked to that
  /// person, while full rights or no matching person load all of V_PERSONEN. A failed query is
  /// logged, the reader closed and false returned.
  /// </summary>
  private bool HoleAlleBetreuer()
  {
    this.m_BearbeitungsSpalten = new List<BearbeitungsSpalte>();
    string sql1 = "";
    string alleSpalten = "";
    if (!this.m_fgKeineRechte)
    {
      // The LEFT JOIN keeps the person row even when no column is linked to it.
      string sql2 = $"\r\nSELECT\r\n  p.ID_GUID,\r\n  b.SPALTE\r\nFROM\r\n  T_GEBAEUDE_PERSONEN p\r\n  LEFT JOIN T_GEBAEUDE_BEARBEITUNG b ON b.ID_PERSON = p.ID_GUID\r\nWHERE\r\n  p.BENUTZERKENNUNG = '{Betreuungsliste.SQLText(Environment.UserName)}'\r\n";
      if (!this.m_FormHaupt.m_DB.SQLAbfrage(sql2))
      {
        if (this.m_Log != null)
          this.m_Log.Eintrag(Log.Wichtigkeit.Entwicklerinfo, "      \t  Betreuer einlesen fehlgeschlagen! SQL: " + sql2);
        if (this.m_FormHaupt.m_DB.Reader != null)
          this.m_FormHaupt.m_DB.Reader.Close();
        return false;
      }
      // The column list is only collected when the person exists and full rights are missing; in
      // every other case the unrestricted query below is used.
      if (this.m_FormHaupt.m_DB.Reader.HasRows && !this.m_fgAlleRechte)
      {
        while (this.m_FormHaupt.m_DB.Reader.Read())
        {
          // Each column name is escaped and quoted, and the names are joined with commas, e.g.
          // columns A and B become 'A','B' for the IN list.
          string spalte = "'" + Betreuungsliste.SQLText(this.m_FormHaupt.m_DB.Reader["SPALTE"].ToString().Trim()) + "'";
          if (string.IsNullOrWhiteSpace(alleSpalten))
            alleSpalten = spalte;
          else
            alleSpalten = $"{alleSpalten},{spalte}";
        }
        // The first reader is closed on every path before the second query is issued through the
        // same m_DB.
        if (this.m_FormHaupt.m_DB.Reader != null)
          this.m_FormHaupt.m_DB.Reader.Close();
        // If the user has no linked columns, alleSpalten stays empty and the statement ends with "IN ()".
        sql1 = sql2 = this.m_SQLPersonen + $"\r\nSELECT\r\n  SPALTE,\r\n  ID_PERSON,\r\n  QUALIFIKATION,\r\n  BETREUER,\r\n  NAME,\r\n  SORTIERUNG,\r\n  NACHNAME,\r\n  VORNAME,\r\n  ZUSATZKENNUNG\r\nFROM\r\n  V_PERSONEN\r\nWHERE\r\n  SPALTE IN ({alleSpalten})\r\nORDER BY\r\n  SORTIERUNG,\r\n  NACHNAME,\r\n  VORNAME,\r\n  ZUSATZKENNUNG\r\n";
      }
      else
      {
        if (this.m_FormHaupt.m_DB.Reader != null)
          this.m_FormHaupt.m_DB.Reader.Close();
        // Both variants are prefixed with m_SQLPersonen and sorted the same way; they differ only
        // in the SPALTE filter.
        sql1 = sql2 = this.m_SQLPersonen + $"\r\nSELECT\r\n  SPALTE,\r\n  ID_PERSON,\r\n  QUALIFIKATION,\r\n  BETREUER,\r\n  NAME,\r\n  SORTIERUNG,\r\n  NACHNAME,\r\n  VORNAME,\r\n  ZUSATZKENNUNG\r\nFROM\r\n  V_PERSONEN\r\nORDER BY\r\n  SORTIERUNG,\r\n  NACHNAME,\r\n  VORNAME,\r\n  ZUSATZKENNUNG\r\n";
      }
      // sql1 and sql2 hold the same text here, so the logged statement is the one that ran.
      if (!this.m_FormHaupt.m_DB.SQLAbfrage(sql2))
      {
        if (this.m_Log != null)
          this.m_Log.Eintrag(Log.Wichtigkeit.Entwicklerinfo, "      \t  Betreuer einlesen fehlgeschlagen! SQL: " + sql1);
        if (this.m_FormHaupt.m_DB.Reader != null)
          this.m_FormHaupt.m_DB.Reader.Close();
        return false;
      }
      // Rows are grouped by SPALTE in arrival order. A new BearbeitungsSpalte starts whenever
      // SPALTE differs from the previous row, and its QUALIFIKATION comes from that first row.
      // Rows A, A, B give two groups with two carers and one carer. A value that reappears after
      // another starts a further group.
      if (this.m_FormHaupt.m_DB.Reader.HasRows)
      {
        string spalte = "";
        BearbeitungsSpalte bearbeitungsSpalte = new BearbeitungsSpalte();
        while (this.m_FormHaupt.m_DB.Reader.Read())
        {
          string szAktSpalte = this.m_FormHaupt.m_DB.Reader["SPALTE"].ToString().Trim();
          if (szAktSpalte != spalte)
          {
            spalte = szAktSpalte;
            bearbeitungsSpalte = new BearbeitungsSpalte();
            bearbeitungsSpalte.SPALTE = spalte;
            bearbeitungsSpalte.QUALIFIKATION = this.m_FormHaupt.m_DB.Reader["QUALIFIKATION"].ToString().Trim();
            this.m_BearbeitungsSpalten.Add(bearbeitungsSpalte);
          }
          Betreuer betreuer = new Betreuer();
          betreuer.ID_PERSON = this.m_FormHaupt.m_DB.Reader["ID_PERSON"].ToString().Trim();
          betreuer.BETREUER = this.m_FormHaupt.m_DB.Reader["BETREUER"].ToString().Trim();
          betreuer.NAME = this.m_FormHaupt.m_DB.Reader["NAME"].ToString().Trim();
          bearbeitungsSpalte.m_Betreuer.Add(betreuer);
        }
        if (this.m_FormHaupt.m_DB.Reader != null)
          this.m_FormHaupt.m_DB.Reader.Close();
      }
    }
    return true;
  }

  /// <summary>
  /// Builds and shows the carer dialog, returning false if any exception occurs while building it.
  /// Controls are created first so DataGridViewBetreuerZuweisenAufbauen can add its columns to the
  /// new grid. The form is shown before it is sized and laid out, and the saved position is
  /// restored at the end. Selecting a qualification fills the grid, so with one group the final
  /// SelectedIndex assignment fills it at once.
  /// </summary>
  private bool FormBetreuerZuweisenAufbauen()
  {
    try
    {
      // The wait cursor object is disposed when the block ends, also when an exception leaves it.
      using (new WarteMausZeiger(this.m_FormHaupt))
      {
        this.m_lblQualifikation = new Label();
        this.m_cbQualifikation = new ComboBox();
        this.m_Logo = new PictureBox();
        this.m_btnOK = new Button();
        this.m_btnAbbrechen = new Button();
        this.m_BearbeitenDgv = new DataGridView();
        this.DataGridViewBetreuerZuweisenAufbauen();
        int iFormWidth = 600;
        int iFormHeight = 190;
        int iOffXFG = 10;
        int iOffYFG = 10;
        int iOffX = 10;
        int iOffY = 10;
        int iBHoehe = 30;
        int iTextBoxH = 20;
        int iTextBoxW = 250;
        this.m_FormBearbeiten = new Form();
        this.m_FormBearbeiten.ControlBox = false;
        // Closing stores the form position, which FormPositionLesen restores the next time the
        // form is built.
        this.m_FormBearbeiten.FormClosing += (obj, arg) => DiensteAllgemein.FormPositionSchreiben(this.m_FormBearbeiten, this.m_FormHaupt.m_DBParaKunde);
        // Cancel is the result unless the OK handler assigns another value.
        this.m_FormBearbeiten.DialogResult = DialogResult.Cancel;
        this.m_FormBearbeiten.Name = "FormBetreuungslisteUebernehmen";
        this.m_FormBearbeiten.ShowIcon = false;
        this.m_FormBearbeiten.MinimizeBox = false;
        this.m_FormBearbeiten.MaximizeBox = false;
        this.m_FormBearbeiten.MinimumSize = new Size(500, 190);
        this.m_FormBearbeiten.MaximumSize = new Size(1400, 800);
        this.m_FormBearbeiten.StartPosition = FormStartPosition.CenterScreen;
        this.m_FormBearbeiten.FormBorderStyle = FormBorderStyle.Sizable;
        this.m_FormBearbeiten.SizeGripStyle = SizeGripStyle.Show;
        this.m_FormBearbeiten.Text = "Betreuer hinzufügen";
        this.m_FormBearbeiten.Icon = syneVo.Properties.Resources.Home;
        this.m_FormBearbeiten.Show();
        this.m_FormBearbeiten.ClientSize = new Size(iFormWidth, iFormHeight);
        this.m_lblQualifikation.Height = iTextBoxH;
        this.m_lblQualifikation.Width = iTextBoxW;
        this.m_lblQualifikation.Location = new Point(iOffXFG, iOffYFG);
        this.m_lblQualifikation.Text = "Qualifikation";
        this.m_FormBearbeiten.Controls.Add(this.m_lblQualifikation);
        this.m_cbQualifikation.DropDownStyle = ComboBoxStyle.DropDownList;
        this.m_cbQualifikation.Height = iTextBoxH;
        this.m_cbQualifikation.Width = iTextBoxW;
        this.m_cbQualifikation.Location = new Point(this.m_lblQualifikation.Location.X, this.m_lblQualifikation.Location.Y + this.m_lblQualifikation.Height);
        // The handler is attached before SelectedIndex is set below, so that programmatic
        // selection also fills the grid.
        this.m_cbQualifikation.SelectedIndexChanged += (obj, arg) => this.DataGridViewBetreuerZuweisenFuellen();
        // Combo items follow the order of m_BearbeitungsSpalten; a qualification shared by two
        // groups appears twice.
        foreach (BearbeitungsSpalte bearbeitungsSpalte in this.m_BearbeitungsSpalten)
          this.m_cbQualifikation.Items.Add(bearbeitungsSpalte.QUALIFIKATION);
        this.m_FormBearbeiten.Controls.Add(this.m_cbQualifikation);
        this.m_Logo.Image = syneVo.Properties.Resources.Cosl_Sys3;
        this.m_Logo.Name = "pictureBox";
        // With iBHoehe = 30 and iOffY = 10 the logo is 70 by 70, matching the height of both buttons
        // plus the gap between them.
        this.m_Logo.Size = new Size(2 * iBHoehe + iOffY, 2 * iBHoehe + iOffY);
        this.m_Logo.Location = new Point(this.m_cbQualifikation.Location.X, this.m_cbQualifikation.Location.Y + this.m_cbQualifikation.Height + iOffY);
        this.m_Logo.SizeMode = PictureBoxSizeMode.CenterImage;
        this.m_Logo.TabStop = false;
        // This later assignment is the SizeMode in effect.
        this.m_Logo.SizeMode = PictureBoxSizeMode.StretchImage;
        this.m_FormBearbeiten.Controls.Add(this.m_Logo);
        // OK stays disabled until a checkbox in the grid is ticked.
        this.m_btnOK.Enabled = false;
        this.m_btnOK.Text = "Übernehmen";
        this.m_btnOK.Click += (obj, arg) =>
        {
          // For a form shown with ShowDialog, assigning DialogResult ends the dialog; after a
          // failure the result is Abort.
          if (!this.BetreuerUebernehmen())
          {
            MessageBox.Show("Änderungen konnten nicht übernommen werden!", "Übernehmen", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            this.m_FormBearbeiten.DialogResult = DialogResult.Abort;
          }
          else
          {
            MessageBox.Show("Änderungen erfolgreich übernommen.", "Übernehmen", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            // After success the main table is reloaded and the combo unlocked. With a single group
            // the dialog closes with OK; otherwise the grid is refilled for further picks.
            this.m_FormHaupt.cmTabelleNeuLaden(null, null);
            this.m_cbQualifikation.Enabled = true;
            this.m_btnOK.Enabled = false;
            if (this.m_BearbeitungsSpalten.Count == 1)
            {
              this.m_FormBearbeiten.DialogResult = DialogResult.OK;
              this.m_FormBearbeiten.Close();
            }
            else
              this.DataGridViewBetreuerZuweisenFuellen();
          }
        };
        // With the logo 70 wide at x 10, OK starts at x 90 and is 250 - 70 - 10 = 170 wide, so the
        // buttons end at the combo's right edge, x 260.
        this.m_btnOK.Location = new Point(this.m_Logo.Location.X + this.m_Logo.Width + iOffX, this.m_Logo.Location.Y);
        this.m_btnOK.Height = iBHoehe;
        this.m_btnOK.Width = this.m_cbQualifikation.Width - this.m_Logo.Width - iOffX;
        this.m_FormBearbeiten.Controls.Add(this.m_btnOK);
        this.m_btnAbbrechen.Text = "Schließen";
        this.m_btnAbbrechen.Click += (obj, arg) =>
        {
          // Closing asks for confirmation only if a row is still checked. The default button is
          // No, and No keeps the form open.
          bool fgAenderung = false;
          foreach (DataGridViewRow row in this.m_BearbeitenDgv.Rows)
          {
            // Checkbox cells hold a bool, from the fill or a click; both "TRUE" and "1" are
            // treated as checked.
            string upper = row.Cells[0].Value.ToString().ToUpper().Trim();
            if (upper == "TRUE" || upper == "1")
            {
              fgAenderung = true;
              break;
            }
          }
          if (fgAenderung)
          {
            if (MessageBox.Show("Es gibt ungespeicherte Änderungen, wollen Sie die Bearbeitung dennoch beenden?", "Schließen", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
              return;
            this.m_FormBearbeiten.Close();
          }
          else
            this.m_FormBearbeiten.Close();
        };
        // The close button sits one button height plus 10 below OK and has the same width.
        this.m_btnAbbrechen.Location = new Point(this.m_btnOK.Location.X, this.m_btnOK.Location.Y + this.m_btnOK.Height + iOffY);
        this.m_btnAbbrechen.Height = iBHoehe;
        this.m_btnAbbrechen.Width = this.m_btnOK.Width;
        this.m_FormBearbeiten.Controls.Add(this.m_btnAbbrechen);
        this.m_BearbeitenDgv.AllowUserToAddRows = false;
        this.m_BearbeitenDgv.AllowUserToDeleteRows = false;
        // The grid starts right of the combo at x 10 + 250 + 10 = 270. With client size 600 by 190
        // it is 600 - 250 - 10 - 30 = 310 wide and 190 - 30 = 160 high. Its four anchors let it
        // grow with the form while the other controls stay at the top left.
        this.m_BearbeitenDgv.Location = new Point(this.m_cbQualifikation.Location.X + this.m_cbQualifikation.Width + iOffX, this.m_lblQualifikation.Location.Y);
        this.m_BearbeitenDgv.Width = this.m_FormBearbeiten.ClientSize.Width - this.m_cbQualifikation.Width - iOffX - 3 * iOffXFG;
        this.m_BearbeitenDgv.Height = this.m_FormBearbeiten.ClientSize.Height - 3 * iOffYFG;
        this.m_BearbeitenDgv.CellContentClick += new DataGridViewCellEventHandler(this.UebernehmenDg_CellContentClick);
        this.m_BearbeitenDgv.RowHeadersVisible = false;
        this.m_FormBearbeiten.Controls.Add(this.m_BearbeitenDgv);
        this.m_lblQualifikation.Anchor = AnchorStyles.Top | AnchorStyles.Left;
        this.m_cbQualifikation.Anchor = AnchorStyles.Top | AnchorStyles.Left;
        this.m_Logo.Anchor = AnchorStyles.Top | AnchorStyles.Left;
        this.m_btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Left;
        this.m_btnAbbrechen.Anchor = AnchorStyles.Top | AnchorStyles.Left;
        this.m_BearbeitenDgv.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        DiensteAllgemein.FormPositionLesen(this.m_FormBearbeiten, this.m_FormHaupt.m_DBParaKunde);
        if (this.m_BearbeitungsSpalten.Count == 1)
          this.m_cbQualifikation.SelectedIndex = 0;
      }
    }
    catch (Exception)
    {
      return false;
    }
    return true;
  }

  /// <summary>
  /// Adds six columns whose positions follow the order of addition. The click handler and
  /// BetreuerUebernehmen read cells by these indices: 0 is the checkbox, 1 the carer name, and 2 to
  /// 5 the free text fields. Only the checkbox and name columns are frozen, and the name column is
  /// read-only.
  /// </summary>
  private bool DataGridViewBetreuerZuweisenAufbauen()
  {
    DataGridViewCheckBoxColumn colEinfuegen = new DataGridViewCheckBoxColumn();
    colEinfuegen.ValueType = Type.GetType("System.Boolean");
    colEinfuegen.HeaderText = "Einfügen";
    colEinfuegen.ToolTipText = "";
    colEinfuegen.DataPropertyName = "EINFUEGEN";
    colEinfuegen.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
    colEinfuegen.SortMode = DataGridViewColumnSortMode.Automatic;
    colEinfuegen.DefaultCellStyle.ForeColor = Color.Black;
    colEinfuegen.Frozen = true;
    this.m_BearbeitenDgv.Columns.Add(colEinfuegen);
    DataGridViewTextBoxColumn colBetreuer = new DataGridViewTextBoxColumn();
    colBetreuer.ValueType = Type.GetType("System.String");
    colBetreuer.HeaderText = "Betreuer";
    colBetreuer.ToolTipText = "";
    colBetreuer.DataPropertyName = "BETREUER";
    colBetreuer.ReadOnly = true;
    colBetreuer.DefaultCellStyle.ForeColor = Color.DimGray;
    colBetreuer.Frozen = true;
    colBetreuer.Width = 150;
    this.m_BearbeitenDgv.Columns.Add(colBetreuer);
    DataGridViewTextBoxColumn colZugehoerigkeit = new DataGridViewTextBoxColumn();
    colZugehoerigkeit.ValueType = Type.GetType("System.String");
    colZugehoerigkeit.HeaderText = "Zugehörigkeit";
    colZugehoerigkeit.ToolTipText = "";
    colZugehoerigkeit.DataPropertyName = "ZUGEHOERIGKEIT";
    colZugehoerigkeit.DefaultCellStyle.ForeColor = Color.Black;
    this.m_BearbeitenDgv.Columns.Add(colZugehoerigkeit);
    DataGridViewTextBoxColumn colZusatzinfoP = new DataGridViewTextBoxColumn();
    colZusatzinfoP.ValueType = Type.GetType("System.String");
    colZusatzinfoP.HeaderText = "Zusatzinfo vorangestellt";
    colZusatzinfoP.ToolTipText = "";
    colZusatzinfoP.DataPropertyName = "ZUSATZINFO_PRAE";
    colZusatzinfoP.DefaultCellStyle.ForeColor = Color.Black;
    colZusatzinfoP.Width = 150;
    this.m_BearbeitenDgv.Columns.Add(colZusatzinfoP);
    DataGridViewTextBoxColumn colZusatzinfoN = new DataGridViewTextBoxColumn();
    colZusatzinfoN.ValueType = Type.GetType("System.String");
    colZusatzinfoN.HeaderText = "Zusatzinfo nachgestellt";
    colZusatzinfoN.ToolTipText = "";
    colZusatzinfoN.DataPropertyName = "ZUSATZINFO_POST";
    colZusatzinfoN.DefaultCellStyle.ForeColor = Color.Black;
    colZusatzinfoN.Width = 150;
    this.m_BearbeitenDgv.Columns.Add(colZusatzinfoN);
    DataGridViewTextBoxColumn colBemerkungen = new DataGridViewTextBoxColumn();
    colBemerkungen.ValueType = Type.GetType("System.String");
    colBemerkungen.HeaderText = "Bemerkungen";
    colBemerkungen.ToolTipText = "";
    colBemerkungen.DataPropertyName = "BEMERKUNGEN";
    colBemerkungen.DefaultCellStyle.ForeColor = Color.Black;
    colBemerkungen.Width = 150;
    this.m_BearbeitenDgv.Columns.Add(colBemerkungen);
    return true;
  }

  private void DataGridViewBetreuerZuweisenFuellen()
  {
    // Rows are cleared first, so switching qualification drops any unsaved ticks and texts.
    this.m_BearbeitenDgv.Rows.Clear();
    // Reads the selected item, so a selection must exist when this runs.
    string str = this.m_cbQualifikation.Items[this.m_cbQualifikation.SelectedIndex].ToString();
    foreach (BearbeitungsSpalte bearbeitungsSpalte in this.m_BearbeitungsSpalten)
    {
      // Only the first group with a matching qualification is shown. Each carer starts unchecked
      // with empty strings in the four text columns.
      if (bearbeitungsSpalte.QUALIFIKATION == str)
      {
        foreach (Betreuer betreuer in bearbeitungsSpalte.m_Betreuer)
          this.m_BearbeitenDgv.Rows.Add(false, betreuer.NAME, "", "", "", "");
        break;
      }
    }
  }

  /// <summary>
  /// Reacts only to clicks in the checkbox column. EndEdit commits the clicked checkbox first, as
  /// its new value is not in the cell until editing ends. All rows are then re-evaluated: any
  /// checked row enables OK, locks the combo so the qualification cannot change under pending
  /// ticks, and is coloured light green; unchecked rows turn white.
  /// </summary>
  private void UebernehmenDg_CellContentClick(object sender, DataGridViewCellEventArgs e)
  {
    int columnIndex = e.ColumnIndex;
    int rowIndex = e.RowIndex;
    if (columnIndex != 0)
      return;
    this.m_BearbeitenDgv.EndEdit();
    this.m_btnOK.Enabled = false;
    this.m_cbQualifikation.Enabled = true;
    foreach (DataGridViewRow row in this.m_BearbeitenDgv.Rows)
    {
      string upper = row.Cells[0].Value.ToString().ToUpper().Trim();
      if (upper == "TRUE" || upper == "1")
      {
        this.m_btnOK.Enabled = true;
        this.m_cbQualifikation.Enabled = false;
        row.DefaultCellStyle.BackColor = Color.LightGreen;
      }
      else
        row.DefaultCellStyle.BackColor = Color.White;
    }
  }

  /// <summary>
  /// For every checked row, finds the BETREUER value of the carer with that name within the
  /// selected qualification and inserts one row per ID in m_Ids. The INSERT selects from DUAL only
  /// when no row with the same ID_BETREUUNG and BETREUER exists, so a repeated save adds no
  /// duplicates. The first missing carer or failed statement returns false and leaves earlier
  /// inserts in place; every row reached is unchecked afterwards.
  /// </summary>
  private bool BetreuerUebernehmen()
  {
    foreach (DataGridViewRow row in this.m_BearbeitenDgv.Rows)
    {
      string upper = row.Cells[0].Value.ToString().ToUpper().Trim();
      if (upper == "TRUE" || upper == "1")
      {
        string betreuer = "";
        string sQualifikation = this.m_cbQualifikation.Items[this.m_cbQualifikation.SelectedIndex].ToString();
        string sName = row.Cells[1].Value.ToString();
        string sZugehoerigkeit = row.Cells[2].Value.ToString().Trim();
        string sZusatzinfoPrae = row.Cells[3].Value.ToString().Trim();
        string sZusatzinfoPost = row.Cells[4].Value.ToString().Trim();
        string sBemerkungen = row.Cells[5].Value.ToString().Trim();
        // Both sides are trimmed for comparison. The first name match wins, and the outer loop
        // stops as soon as a BETREUER value has been found.
        foreach (BearbeitungsSpalte bearbeitungsSpalte in this.m_BearbeitungsSpalten)
        {
          if (bearbeitungsSpalte.QUALIFIKATION.Trim() == sQualifikation.Trim())
          {
            foreach (Betreuer betreuer1 in bearbeitungsSpalte.m_Betreuer)
            {
              if (betreuer1.NAME.Trim() == sName.Trim())
              {
                betreuer = betreuer1.BETREUER;
                break;
              }
            }
          }
          if (!string.IsNullOrWhiteSpace(betreuer))
            break;
        }
        // An empty result means the name was not found under this qualification, which aborts the
        // whole save.
        if (string.IsNullOrWhiteSpace(betreuer))
        {
          if (this.m_Log != null)
            this.m_Log.Eintrag(Log.Wichtigkeit.Entwicklerinfo, $"      \t  Betreuer konnte nicht ermittelt werden! Name: {sName}");
          return false;
        }
        foreach (string id in this.m_Ids)
        {
          string idSql = Betreuungsliste.SQLText(id);
          string betreuerSql = Betreuungsliste.SQLText(betreuer);
          string sql = $"INSERT INTO T_GEBAEUDE_BETREUUNG_BETREUER (ID_BETREUUNG,BETREUER,ZUGEHOERIGKEIT,ZUSATZINFO_PRAE,ZUSATZINFO_POST,BEMERKUNGEN) \r\nSELECT\r\n  '{idSql}' AS ID_BETREUUNG,\r\n  '{betreuerSql}' AS BETREUER,\r\n  '{Betreuungsliste.SQLText(sZugehoerigkeit)}' AS ZUGEHOERIGKEIT,\r\n  '{Betreuungsliste.SQLText(sZusatzinfoPrae)}' AS ZUSATZINFO_PRAE,\r\n  '{Betreuungsliste.SQLText(sZusatzinfoPost)}' AS ZUSATZINFO_POST,\r\n  '{Betreuungsliste.SQLText(sBemerkungen)}' AS BEMERKUNGEN\r\nFROM\r\n  DUAL\r\nWHERE\r\n  NOT EXISTS\r\n  (\r\n    SELECT 1 FROM T_GEBAEUDE_BETREUUNG_BETREUER WHERE ID_BETREUUNG = '{idSql}' AND BETREUER = '{betreuerSql}'\r\n  )\r\n";
          if (!this.SQLAusfuehren(sql))
          {
            if (this.m_Log != null)
              this.m_Log.Eintrag(Log.Wichtigkeit.Entwicklerinfo, $"      \t  Betreuer konnte nicht ermittelt werden! Name: {sName}");
            return false;
          }
        }
      }
      row.Cells[0].Value = false;
    }
    return true;
  }

  /// <summary>
  /// Doubles every single quote so a value can sit inside a quoted SQL literal, e.g. a'b becomes
  /// a''b; null passes through as null.
  /// </summary>
  private static string SQLText(string wert) => wert?.Replace("'", "''");
}
