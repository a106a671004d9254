/*
 * Loads the Betreuer assignments of one Betreuung from an Oracle database and shows them in a
 * resizable dialog grid, where they can be edited or marked for deletion and then written back. It
 * also inserts checked grid rows as new assignments for every Betreuung id in m_Ids. HoleBetreuer
 * fills m_BearbeitungsBetreuer, which the grid fill reads, so it has to run before
 * FormBetreuerBearbeitenAufbauen. Each grid row then keeps its loaded object in Tag, and the OK
 * button hands the grid to BetreuerBearbeiten. All SQL is built as text with every inserted
 * value's single quotes doubled, and every write goes through SQLAusfuehren. A false result from
 * it stops the current method, and statements already run stay in the database.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using Oracle.ManagedDataAccess.Client;
using System.Windows.Forms;
using System.Drawing;
using Word = Microsoft.Office.Interop.Word;
using System.Net.NetworkInformation;

namespace PrjObviro
{
  public partial class Betreuungsliste_Sicherug
  {
    /// <summary>
    /// Its m_DB runs the reads in HoleBetreuer, and its m_DBParaKunde is where the dialog's
    /// position is read and written.
    /// </summary>
    syneVo.FormHaupt m_FormHaupt;
    /// <summary>
    /// May be null; each use checks it first, so without a log the entries are simply skipped.
    /// </summary>
    SYVELIO.Log m_Log;
    SYVELIO.DBFactory m_DB;

    /// <summary>
    /// Read by the grid fill after HoleQualifikationen: an entry whose trimmed m_Wert equals a
    /// row's qualification gives that row its background colour m_Farbe.
    /// </summary>
    List<Referenz> m_Qualifikationen;

    /// <summary>
    /// When set, HoleBetreuer loads nothing and leaves m_BearbeitungsBetreuer empty, so the dialog
    /// grid has no rows and OK stays disabled.
    /// </summary>
    private bool m_fgKeineRechte;
    /// <summary>
    /// When set, HoleBetreuer skips the column filter and loads every assignment of the Betreuung.
    /// </summary>
    private bool m_fgAlleRechte;

    /// <summary>
    /// Searched by BetreuerUebernehmen: the entry whose QUALIFIKATION matches the combo box, and
    /// within it the Betreuer whose NAME matches the row, supplies the BETREUER key to insert.
    /// </summary>
    List<BearbeitungsSpalte> m_BearbeitungsSpalten;
    /// <summary>
    /// Replaced by a new list on each HoleBetreuer call; grid rows point into it through Tag, and
    /// BetreuerBearbeiten only writes rows whose Tag is one of its current objects.
    /// </summary>
    List<BearbeitungsBetreuer> m_BearbeitungsBetreuer;
    List<Betreuer> m_Betreuer;
    /// <summary>
    /// BetreuerUebernehmen inserts each checked row once for every id in this list.
    /// </summary>
    List<string> m_Ids;
    /// <summary>
    /// The Betreuung whose assignments HoleBetreuer loads; null is queried as an empty string.
    /// </summary>
    String m_Id;
    /// <summary>
    /// FormBetreuerBearbeitenAufbauen replaces this with a new grid each time it builds the dialog.
    /// </summary>
    DataGridView m_BearbeitenDgv;
    /// <summary>
    /// Its selected entry names the qualification under which BetreuerUebernehmen looks up every
    /// checked name.
    /// </summary>
    ComboBox m_cbQualifikation;

    /// <summary>
    /// Shown modelessly; after closing, its DialogResult is Cancel, Abort or OK.
    /// </summary>
    Form m_FormBearbeiten;
    Button m_btnOK;
    Button m_btnAbbrechen;
    PictureBox m_Logo;

    /// <summary>
    /// Put unchanged in front of both assignment queries in HoleBetreuer.
    /// </summary>
    string m_SQLPersonen;

    /// <summary>
    /// For each checked grid row, resolves the row's name to a BETREUER key under the selected
    /// qualification, then inserts one assignment per id in m_Ids. Returns false at the first
    /// unresolved name or failed insert; inserts from earlier rows stay, and the current row is not
    /// unchecked.
    /// </summary>
    bool BetreuerUebernehmen()
    {
      foreach (DataGridViewRow row in m_BearbeitenDgv.Rows)
      {
        // Every row needs a non-null first cell, as ToString on null throws. A bool gives "TRUE"
        // or "FALSE" after ToUpper, and "1" is accepted as checked too.
        string sOption = row.Cells[0].Value.ToString().ToUpper().Trim();

        if (sOption == "TRUE" || sOption == "1")
        {
          string sBetreuer = "";
          // Needs a selected entry: with SelectedIndex -1 the Items indexer throws
          // ArgumentOutOfRangeException. One qualification applies to all checked rows.
          string sQualifikation = m_cbQualifikation.Items[m_cbQualifikation.SelectedIndex].ToString();
          // Cells 1 to 5 are read as name, Zugehörigkeit, prefixed and appended Zusatzinfo and
          // Bemerkungen; each must be non-null.
          string sName = row.Cells[1].Value.ToString();
          string sZugehoerigkeit = row.Cells[2].Value.ToString().Trim();
          string sZusatzinfoPrae = row.Cells[3].Value.ToString().Trim();
          string sZusatzinfoPost = row.Cells[4].Value.ToString().Trim();
          string sBemerkungen = row.Cells[5].Value.ToString().Trim();

          //Bei Personen wird der Betreuer gesucht

          foreach (BearbeitungsSpalte BS in m_BearbeitungsSpalten)
          {
            // Both sides are trimmed, so trailing blanks do not prevent a match; within a matching
            // entry the first Betreuer with the same trimmed name wins.
            if (BS.QUALIFIKATION.Trim() == sQualifikation.Trim())
            {
              foreach (Betreuer BRT in BS.m_Betreuer)
              {
                if (BRT.NAME.Trim() == sName.Trim())
                {
                  sBetreuer = BRT.BETREUER;
                  break;
                }
              }
            }

            // Stops at the first entry that yields a key.
            if (!string.IsNullOrWhiteSpace(sBetreuer))
              break;
          }

          // An unresolved name ends the whole pass with false, not just this row.
          if (string.IsNullOrWhiteSpace(sBetreuer))
          {
            if (m_Log != null)
              m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.KeineMeldung, string.Format("      \t  Betreuer konnte nicht ermittelt werden! Name: {0}", sName));
            return false;
          }

          foreach (string id in m_Ids)
          {
            // INSERT ... SELECT FROM DUAL WHERE NOT EXISTS adds the assignment only when this
            // Betreuung has no row for the key yet, so a repeated run adds no second row for the
            // same pair. A value like a'b is written as a''b inside its literal.
            string sSQL =
              string.Format("INSERT INTO T_GEBAEUDE_BETREUUNG_BETREUER (ID_BETREUUNG,BETREUER,ZUGEHOERIGKEIT,ZUSATZINFO_PRAE,ZUSATZINFO_POST,BEMERKUNGEN) \r\n" +
              "SELECT\r\n" +
              "  '{0}' AS ID_BETREUUNG,\r\n" +
              "  '{1}' AS BETREUER,\r\n" +
              "  '{2}' AS ZUGEHOERIGKEIT,\r\n" +
              "  '{3}' AS ZUSATZINFO_PRAE,\r\n" +
              "  '{4}' AS ZUSATZINFO_POST,\r\n" +
              "  '{5}' AS BEMERKUNGEN\r\n" +
              "FROM\r\n" +
              "  DUAL\r\n" +
              "WHERE\r\n" +
              "  NOT EXISTS\r\n" +
              "  (\r\n" +
              "    SELECT 1 FROM T_GEBAEUDE_BETREUUNG_BETREUER WHERE ID_BETREUUNG = '{0}' AND BETREUER = '{1}'\r\n" +
              "  )\r\n"
              , id.Replace("'", "''"), sBetreuer.Replace("'", "''"), sZugehoerigkeit.Replace("'", "''"),
              sZusatzinfoPrae.Replace("'", "''"), sZusatzinfoPost.Replace("'", "''"), sBemerkungen.Replace("'", "''"));

            // A failed insert also ends the pass; inserts for this row's earlier ids are already
            // done.
            if (!SQLAusfuehren(sSQL))
            {
              if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.KeineMeldung, string.Format("      \t  Betreuer konnte nicht ermittelt werden! Name: {0}", sName));
              return false;
            }
          }
        }

        // Reached for unchecked rows and for checked rows whose inserts all ran, so after a full
        // pass no row stays checked.
        row.Cells[0].Value = false;
      }

      return true;
    }

    /// <summary>
    /// Rebuilds m_BearbeitungsBetreuer for m_Id. The Windows user name is looked up first to
    /// collect the SPALTE values linked to that person, and unless m_fgAlleRechte is set only
    /// assignments whose person lies in one of those columns are loaded. Returns false when either
    /// query fails, with the list left empty.
    /// </summary>
    bool HoleBetreuer()
    {
      // Created before the rights check, so with m_fgKeineRechte the method returns true with an
      // empty list.
      m_BearbeitungsBetreuer = new List<BearbeitungsBetreuer>();

      String sSQL = "";
      string sParameter = "";

      if (!m_fgKeineRechte)
      {
        string sSQLSpalten =
          string.Format("\r\n" +
          "SELECT\r\n" +
          "  p.ID_GUID,\r\n" +
          "  b.SPALTE\r\n" +
          "FROM\r\n" +
          "  T_GEBAEUDE_PERSONEN p\r\n" +
          "  LEFT JOIN T_GEBAEUDE_BEARBEITUNG b ON b.ID_PERSON = p.ID_GUID\r\n" +
          "WHERE\r\n" +
          "  p.BENUTZERKENNUNG = '{0}'\r\n"
          ,
          System.Environment.UserName.Replace("'", "''"));

        // Runs on the main form's connection; its reader is closed on every path below before the
        // next query opens a new one.
        if (!m_FormHaupt.m_DB.SQLAbfrage(sSQLSpalten))
        {
          if (m_Log != null)
            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.KeineMeldung,
              string.Format("      \t  Betreuer einlesen fehlgeschlagen! SQL: " + sSQLSpalten));
          if (m_FormHaupt.m_DB.Reader != null)
            m_FormHaupt.m_DB.Reader.Close();
          return false;
        }

        // With no row for the user, or with all rights, the else branch builds the query without a
        // column filter.
        if (m_FormHaupt.m_DB.Reader.HasRows && !m_fgAlleRechte)
        {
          while (m_FormHaupt.m_DB.Reader.Read())
          {
            // Each value is quoted and joined with commas, so columns A and B give 'A','B'. A
            // person without any T_GEBAEUDE_BEARBEITUNG row still yields one row through the LEFT
            // JOIN, and its null SPALTE becomes ''.
            string sSpalte = "'" + m_FormHaupt.m_DB.Reader["SPALTE"].ToString().Trim().Replace("'", "''") + "'";
            if (string.IsNullOrWhiteSpace(sParameter))
              sParameter = sSpalte;
            else
              sParameter = sParameter + "," + sSpalte;
          }

          if (m_FormHaupt.m_DB.Reader != null)
            m_FormHaupt.m_DB.Reader.Close();

          // The IN test is on the left-joined view, so assignments without a matching person are
          // dropped as well, since a null SPALTE never satisfies IN. Null name parts sort first
          // within the same SORTIERUNG.
          sSQL = m_SQLPersonen +
           string.Format("\r\n" +
            "SELECT\r\n" +
            "  p.QUALIFIKATION,\r\n" +
            "  p.NAME,\r\n" +
            "  b.ZUGEHOERIGKEIT,\r\n" +
            "  b.ZUSATZINFO_PRAE,\r\n" +
            "  b.ZUSATZINFO_POST,\r\n" +
            "  b.BEMERKUNGEN,\r\n" +
            "  b.ID_GUID,\r\n" +
            "  b.BETREUER,\r\n" +
            "  p.SORTIERUNG,\r\n" +
            "  p.NACHNAME,\r\n" +
            "  p.VORNAME,\r\n" +
            "  p.ZUSATZKENNUNG,\r\n" +
            "  p.SPALTE\r\n" +
            "FROM\r\n" +
            "  T_GEBAEUDE_BETREUUNG_BETREUER b\r\n" +
            "  LEFT JOIN V_PERSONEN p ON p.BETREUER = b.BETREUER\r\n" +
            "WHERE\r\n" +
            "  b.ID_BETREUUNG = '{0}'\r\n" +
            "  AND p.SPALTE IN ({1})\r\n" +
            "ORDER BY\r\n" +
            "  p.SORTIERUNG,\r\n" +
            "  p.NACHNAME NULLS FIRST,\r\n" +
            "  p.VORNAME NULLS FIRST,\r\n" +
            "  p.ZUSATZKENNUNG NULLS FIRST\r\n"
            , (m_Id ?? "").Replace("'", "''"), sParameter);
        }
        else
        {
          if (m_FormHaupt.m_DB.Reader != null)
            m_FormHaupt.m_DB.Reader.Close();
          // Same select and order without the SPALTE filter, so assignments without a matching
          // person are kept with empty person fields.
          sSQL = m_SQLPersonen +
           string.Format("\r\n" +
            "SELECT\r\n" +
            "  p.QUALIFIKATION,\r\n" +
            "  p.NAME,\r\n" +
            "  b.ZUGEHOERIGKEIT,\r\n" +
            "  b.ZUSATZINFO_PRAE,\r\n" +
            "  b.ZUSATZINFO_POST,\r\n" +
            "  b.BEMERKUNGEN,\r\n" +
            "  b.ID_GUID,\r\n" +
            "  b.BETREUER,\r\n" +
            "  p.SORTIERUNG,\r\n" +
            "  p.NACHNAME,\r\n" +
            "  p.VORNAME,\r\n" +
            "  p.ZUSATZKENNUNG,\r\n" +
            "  p.SPALTE\r\n" +
            "FROM\r\n" +
            "  T_GEBAEUDE_BETREUUNG_BETREUER b\r\n" +
            "  LEFT JOIN V_PERSONEN p ON p.BETREUER = b.BETREUER\r\n" +
            "WHERE\r\n" +
            "  b.ID_BETREUUNG = '{0}'\r\n" +
            "ORDER BY\r\n" +
            "  p.SORTIERUNG,\r\n" +
            "  p.NACHNAME NULLS FIRST,\r\n" +
            "  p.VORNAME NULLS FIRST,\r\n" +
            "  p.ZUSATZKENNUNG NULLS FIRST\r\n"
            , (m_Id ?? "").Replace("'", "''"));
        }

        if (!m_FormHaupt.m_DB.SQLAbfrage(sSQL))
        {
          if (m_Log != null)
            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.KeineMeldung, 
              "      \t  Betreuer einlesen fehlgeschlagen! SQL: " + sSQL);
          if (m_FormHaupt.m_DB.Reader != null)
            m_FormHaupt.m_DB.Reader.Close();
          return false;
        }

        if (m_FormHaupt.m_DB.Reader.HasRows)
        {
          while (m_FormHaupt.m_DB.Reader.Read())
          {
            // SORTIERUNG and the name parts only serve the ordering and are not copied. Null
            // columns become empty strings through ToString, and all values are trimmed.
            BearbeitungsBetreuer BRB = new BearbeitungsBetreuer();

            BRB.ID_GUID    = m_FormHaupt.m_DB.Reader["ID_GUID"].ToString().Trim();
            BRB.BETREUER   = m_FormHaupt.m_DB.Reader["BETREUER"].ToString().Trim();
            BRB.QUALIFIKATION = m_FormHaupt.m_DB.Reader["QUALIFIKATION"].ToString().Trim();
            BRB.NAME       = m_FormHaupt.m_DB.Reader["NAME"].ToString().Trim();
            BRB.ZUGEHOERIGKEIT = m_FormHaupt.m_DB.Reader["ZUGEHOERIGKEIT"].ToString().Trim();
            BRB.ZUSATZINFO_PRAE = m_FormHaupt.m_DB.Reader["ZUSATZINFO_PRAE"].ToString().Trim();
            BRB.ZUSATZINFO_POST = m_FormHaupt.m_DB.Reader["ZUSATZINFO_POST"].ToString().Trim();
            BRB.BEMERKUNGEN     = m_FormHaupt.m_DB.Reader["BEMERKUNGEN"].ToString().Trim();

            m_BearbeitungsBetreuer.Add(BRB);
          }
        }

        if (m_FormHaupt.m_DB.Reader != null)
          m_FormHaupt.m_DB.Reader.Close();
      }

      return true;
    }

    /// <summary>
    /// Builds and shows the edit dialog modelessly, with the grid on top and the logo beside OK and
    /// Abbrechen below it. Any exception returns false, possibly after the form is already on
    /// screen.
    /// </summary>
    bool FormBetreuerBearbeitenAufbauen()
    {
      try
      {
        // The object is disposed when the block ends, also when an exception leaves it.
        using (new SYVELIO.WarteMausZeiger(m_FormHaupt))
        {
          m_BearbeitenDgv = new DataGridView();
          m_Logo = new PictureBox();
          m_btnOK = new Button();
          m_btnAbbrechen = new Button();

          // Adds the columns and fills them from m_BearbeitungsBetreuer before the form exists;
          // its false result is not checked.
          DataGridViewBetreuerBearbeitenAufbauen();

          int WIDTH = 600;
          int HEIGHT = 240;
          int LEFT_OFFSET = 10;
          int UPPER_OFFSET = 10;
          int BUTTON_OFFSET = 10;
          int SPACER = 10;
          int BUTTONHIGHT = 30;

          m_FormBearbeiten = new Form();
          // Removes the title-bar buttons, so the dialog offers only OK and Abbrechen for leaving
          // it.
          m_FormBearbeiten.ControlBox = false;
          m_FormBearbeiten.FormClosing += new FormClosingEventHandler(
            (object sender, FormClosingEventArgs e) =>
            {
              // Saves the position on every close, whichever button closed the dialog.
              syneVo.DiensteAllgemein.FormPositionSchreiben(m_FormBearbeiten, m_FormHaupt.m_DBParaKunde);
            }
            );
          // Preset to Cancel so closing through Abbrechen reports Cancel; only the OK handler
          // changes it.
          m_FormBearbeiten.DialogResult = DialogResult.Cancel;
          m_FormBearbeiten.Name = "FormBetreuungslisteBearbeiten";
          m_FormBearbeiten.ShowIcon = false;
          m_FormBearbeiten.MinimizeBox = false;
          m_FormBearbeiten.MaximizeBox = false;
          m_FormBearbeiten.MinimumSize = new Size(500, 240);
          m_FormBearbeiten.MaximumSize = new Size(1400, 800);
          m_FormBearbeiten.StartPosition = FormStartPosition.CenterScreen;
          m_FormBearbeiten.FormBorderStyle = FormBorderStyle.Sizable;
          m_FormBearbeiten.SizeGripStyle = SizeGripStyle.Show;
          m_FormBearbeiten.Text = "Betreuer bearbeiten";
          m_FormBearbeiten.Icon = syneVo.Properties.Resources.Home;
          // Shown before the client area is set; the layout below is computed from the 600 by 240
          // size set next.
          m_FormBearbeiten.Show();
          m_FormBearbeiten.ClientSize = new Size(WIDTH, HEIGHT);

          m_BearbeitenDgv.AllowUserToAddRows = false;
          m_BearbeitenDgv.AllowUserToDeleteRows = false;
          m_BearbeitenDgv.Location = new Point(LEFT_OFFSET, UPPER_OFFSET);
          // With 600 by 240 the grid is 570 wide and 240 - 20 - 60 - 20 = 140 high, leaving room
          // for two 30-pixel buttons and their gaps.
          m_BearbeitenDgv.Width = m_FormBearbeiten.ClientSize.Width - 3 * LEFT_OFFSET;
          m_BearbeitenDgv.Height = m_FormBearbeiten.ClientSize.Height - (2 * UPPER_OFFSET) - (2 * BUTTONHIGHT) - (2 * SPACER);
          m_BearbeitenDgv.RowHeadersVisible = false;
          m_FormBearbeiten.Controls.Add(m_BearbeitenDgv);

          m_Logo.Image = syneVo.Properties.Resources.Cosl_Sys3;
          m_Logo.Name = "pictureBox";
          // A 70-pixel square, as high as both buttons plus the gap between them, placed at y = 10
          // + 140 + 10 = 160.
          m_Logo.Size = new Size(2 * BUTTONHIGHT + SPACER, 2 * BUTTONHIGHT + SPACER);
          m_Logo.Location = new Point(LEFT_OFFSET, m_BearbeitenDgv.Location.Y + m_BearbeitenDgv.Height + SPACER);
          m_Logo.SizeMode = PictureBoxSizeMode.CenterImage;
          m_Logo.TabStop = false;
          m_Logo.SizeMode = PictureBoxSizeMode.StretchImage;
          m_FormBearbeiten.Controls.Add(m_Logo);

          // OK stays disabled on an empty grid, for instance when m_fgKeineRechte left no
          // assignments.
          m_btnOK.Enabled = false;
          if (m_BearbeitenDgv.Rows.Count > 0 )
            m_btnOK.Enabled = true;
          m_btnOK.Text = "OK";
          m_btnOK.Click += new EventHandler(
            (object sender, EventArgs e) =>
            {
              // Abort after a failed write tells the caller apart from Cancel; statements already
              // run before the failure are not undone.
              if (!BetreuerBearbeiten())
                m_FormBearbeiten.DialogResult = DialogResult.Abort;
              else
                m_FormBearbeiten.DialogResult = DialogResult.OK;
              m_FormBearbeiten.Close();
            }
            );
          // Right of the logo at x = 10 + 70 + 10 = 90 and 570 - 70 - 10 = 490 wide, so it ends at
          // the grid's right edge.
          m_btnOK.Location = new Point(m_Logo.Location.X + m_Logo.Width + BUTTON_OFFSET,
            m_Logo.Location.Y);
          m_btnOK.Height = BUTTONHIGHT;
          m_btnOK.Width = m_BearbeitenDgv.Width - m_Logo.Width - BUTTON_OFFSET;
          m_FormBearbeiten.Controls.Add(m_btnOK);

          m_btnAbbrechen.Text = "Abbrechen";
          m_btnAbbrechen.Click += new EventHandler(
            (object sender, EventArgs e) =>
            {
              m_FormBearbeiten.Close();
            }
            );
          // Placed 10 pixels below OK at y = 200, so its bottom at 230 lines up with the logo's.
          m_btnAbbrechen.Location = new Point(m_btnOK.Location.X, m_btnOK.Location.Y + m_btnOK.Height + SPACER);
          m_btnAbbrechen.Height = BUTTONHIGHT;
          m_btnAbbrechen.Width = m_btnOK.Width;
          m_FormBearbeiten.Controls.Add(m_btnAbbrechen);

          // Anchors are set after the fixed layout, so a later size change, such as the stored one
          // applied next, stretches the grid and moves the bottom controls with the lower edge.
          m_BearbeitenDgv.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

          m_Logo.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
          m_btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right | AnchorStyles.Left;
          m_btnAbbrechen.Anchor = AnchorStyles.Bottom | AnchorStyles.Right | AnchorStyles.Left;

          // Applied last, once all controls and anchors are in place.
          syneVo.DiensteAllgemein.FormPositionLesen(m_FormBearbeiten, m_FormHaupt.m_DBParaKunde);
        }
      }
      catch (Exception)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Adds seven unbound columns: the delete check box, read-only Qualifikation and Betreuer, then
    /// four editable text columns; BetreuerBearbeiten reads cells 0 to 6 in this order. The first
    /// three are frozen so they stay in view when scrolling sideways. Returns false only when
    /// filling throws, with the columns left in place.
    /// </summary>
    bool DataGridViewBetreuerBearbeitenAufbauen()
    {
      DataGridViewCheckBoxColumn chbSpalte = new DataGridViewCheckBoxColumn();
      chbSpalte.ValueType = Type.GetType("System.Boolean");
      chbSpalte.HeaderText = "Löschen";
      chbSpalte.ToolTipText = "";
      chbSpalte.DataPropertyName = "LOESCHEN";
      chbSpalte.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
      chbSpalte.SortMode = DataGridViewColumnSortMode.Automatic;
      chbSpalte.DefaultCellStyle.ForeColor = Color.Black;
      chbSpalte.Frozen = true;
      m_BearbeitenDgv.Columns.Add(chbSpalte);

      DataGridViewTextBoxColumn SQSpalte = new DataGridViewTextBoxColumn();
      SQSpalte.ValueType = Type.GetType("System.String");
      SQSpalte.HeaderText = "Qualifikation";
      SQSpalte.ToolTipText = "";
      SQSpalte.DataPropertyName = "QUALIFIKATION";
      SQSpalte.ReadOnly = true;
      SQSpalte.DefaultCellStyle.ForeColor = Color.DimGray;
      SQSpalte.Frozen = true;
      SQSpalte.Width = 250;

      m_BearbeitenDgv.Columns.Add(SQSpalte);

      DataGridViewTextBoxColumn SBSpalte = new DataGridViewTextBoxColumn();
      SBSpalte.ValueType = Type.GetType("System.String");
      SBSpalte.HeaderText = "Betreuer";
      SBSpalte.ToolTipText = "";
      // The fill puts the loaded NAME into this column.
      SBSpalte.DataPropertyName = "BETREUER";
      SBSpalte.ReadOnly = true;
      SBSpalte.DefaultCellStyle.ForeColor = Color.DimGray;
      SBSpalte.Frozen = true;
      SBSpalte.Width = 150;
      m_BearbeitenDgv.Columns.Add(SBSpalte);

      DataGridViewTextBoxColumn SZuSpalte = new DataGridViewTextBoxColumn();
      SZuSpalte.ValueType = Type.GetType("System.String");
      SZuSpalte.HeaderText = "Zugehörigkeit";
      SZuSpalte.ToolTipText = "";
      SZuSpalte.DataPropertyName = "ZUGEHOERIGKEIT";
      SZuSpalte.DefaultCellStyle.ForeColor = Color.Black;
      m_BearbeitenDgv.Columns.Add(SZuSpalte);

      DataGridViewTextBoxColumn SZiPreSpalte = new DataGridViewTextBoxColumn();
      SZiPreSpalte.ValueType = Type.GetType("System.String");
      SZiPreSpalte.HeaderText = "Zusatzinfo vorangestellt";
      SZiPreSpalte.ToolTipText = "";
      SZiPreSpalte.DataPropertyName = "ZUSATZINFO_PRAE";
      SZiPreSpalte.DefaultCellStyle.ForeColor = Color.Black;
      SZiPreSpalte.Width = 150;
      m_BearbeitenDgv.Columns.Add(SZiPreSpalte);

      DataGridViewTextBoxColumn SZiPostSpalte = new DataGridViewTextBoxColumn();
      SZiPostSpalte.ValueType = Type.GetType("System.String");
      SZiPostSpalte.HeaderText = "Zusatzinfo nachgestellt";
      SZiPostSpalte.ToolTipText = "";
      SZiPostSpalte.DataPropertyName = "ZUSATZINFO_POST";
      SZiPostSpalte.DefaultCellStyle.ForeColor = Color.Black;
      SZiPostSpalte.Width = 150;
      m_BearbeitenDgv.Columns.Add(SZiPostSpalte);

      DataGridViewTextBoxColumn SBemerkSpalte = new DataGridViewTextBoxColumn();
      SBemerkSpalte.ValueType = Type.GetType("System.String");
      SBemerkSpalte.HeaderText = "Bemerkungen";
      SBemerkSpalte.ToolTipText = "";
      SBemerkSpalte.DataPropertyName = "BEMERKUNGEN";
      SBemerkSpalte.DefaultCellStyle.ForeColor = Color.Black;
      SBemerkSpalte.Width = 150;
      m_BearbeitenDgv.Columns.Add(SBemerkSpalte);

      try
      {
        DataGridViewBetreuerBearbeitenFuellen();
      }
      catch (Exception)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Refills the grid from m_BearbeitungsBetreuer. The delete flag starts as false, so nothing is
    /// selected for deletion, and every row keeps its assignment in Tag.
    /// </summary>
    void DataGridViewBetreuerBearbeitenFuellen()
    {
      m_BearbeitenDgv.Rows.Clear();

      foreach (BearbeitungsBetreuer row in m_BearbeitungsBetreuer)
      {
        int index = m_BearbeitenDgv.Rows.Add(new object[]{
            false,                             //Löschen
            row.QUALIFIKATION,
            row.NAME,
            row.ZUGEHOERIGKEIT,
            row.ZUSATZINFO_PRAE,
            row.ZUSATZINFO_POST,
            row.BEMERKUNGEN
           });
        // BetreuerBearbeiten finds the object to write through this reference, so the grid has to
        // be refilled whenever m_BearbeitungsBetreuer is replaced.
        m_BearbeitenDgv.Rows[index].Tag = row;
      }

      HoleQualifikationen();

      // Each row takes the colour of the first entry of m_Qualifikationen matching its trimmed
      // qualification; rows without a match keep the default colour.
      foreach (DataGridViewRow row in m_BearbeitenDgv.Rows)
      {
        foreach (Referenz Q in m_Qualifikationen)
        {
          if (row.Cells[1].Value.ToString().Trim() == Q.m_Wert.Trim())
          {
            row.DefaultCellStyle.BackColor = Q.m_Farbe;
            break;
          }
        }
      }
    }

    /// <summary>
    /// Each grid row is matched back to the loaded assignment it was filled from, kept in the row's
    /// Tag. A checked row is deleted and never updated. Every unchecked row that matches is updated
    /// with its current cell values, whether or not it was edited. The first failed statement ends
    /// the method with false, and statements already run stay in the database.
    /// </summary>
    bool BetreuerBearbeiten()
    {
      foreach (DataGridViewRow row in m_BearbeitenDgv.Rows)
      {
        // The check cell holds a bool from filling or editing. ToString then gives "True" or
        // "False"; both spellings of "checked" are still tested.
        string sLoeschen = row.Cells[0].Value.ToString().ToUpper().Trim();
        string sQualifikation = "";
        string sName = "";
        string sZugehoerigkeit = "";
        string sZusatzinfoPrae = "";
        string sZusatzinfoPost = "";
        string sBemerkungen = "";

        // Null cells become empty strings, so clearing a cell writes '' into that column.
        if (row.Cells[1].Value != null) sQualifikation = row.Cells[1].Value.ToString();
        if (row.Cells[2].Value != null) sName          = row.Cells[2].Value.ToString();
        if (row.Cells[3].Value != null) sZugehoerigkeit = row.Cells[3].Value.ToString();
        if (row.Cells[4].Value != null) sZusatzinfoPrae = row.Cells[4].Value.ToString();
        if (row.Cells[5].Value != null) sZusatzinfoPost = row.Cells[5].Value.ToString();
        if (row.Cells[6].Value != null) sBemerkungen    = row.Cells[6].Value.ToString();

        foreach (BearbeitungsBetreuer BRB in m_BearbeitungsBetreuer)
        {
          // Matching is by reference, not by value, so two assignments with equal content still
          // map to their own rows.
          if (ReferenceEquals(row.Tag, BRB))
          {
            if (sLoeschen == "TRUE" || sLoeschen == "1")
            {
              // Deletes by ID_GUID alone; edits made in the row's other cells are not saved.
              string sSQL = string.Format("DELETE FROM T_GEBAEUDE_BETREUUNG_BETREUER WHERE ID_GUID = '{0}'", BRB.ID_GUID.Replace("'", "''"));

              if (!SQLAusfuehren(sSQL))
                return false; 

              break;
            }

            // Only Zugehörigkeit, both Zusatzinfos and Bemerkungen are written; qualification and
            // name stay as loaded.
            string sSQL0 =
              string.Format("\r\n" +
              "UPDATE\r\n" +
              "  T_GEBAEUDE_BETREUUNG_BETREUER\r\n" +
              "SET\r\n" +
              "  ZUGEHOERIGKEIT = '{0}',\r\n" +
              "  ZUSATZINFO_PRAE = '{1}',\r\n" +
              "  ZUSATZINFO_POST = '{2}',\r\n" +
              "  BEMERKUNGEN = '{3}'\r\n" +
              "WHERE\r\n" +
              "  ID_GUID = '{4}'",
              sZugehoerigkeit.Replace("'", "''"), sZusatzinfoPrae.Replace("'", "''"), sZusatzinfoPost.Replace("'", "''"),
              sBemerkungen.Replace("'", "''"), BRB.ID_GUID.Replace("'", "''"));

            if (!SQLAusfuehren(sSQL0))
              return false;

            // Each Tag belongs to one object, so the search ends at the first match.
            break;
          }
        }
      }

      return true;
    }
  }
}
