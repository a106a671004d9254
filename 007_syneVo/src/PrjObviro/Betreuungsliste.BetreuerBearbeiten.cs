/*
 * Loads the carers assigned to one care record (m_Id) for the current Windows user, shows them in
 * a resizable edit window, and writes changes back to T_GEBAEUDE_BETREUUNG_BETREUER. HoleBetreuer
 * fills m_BearbeitungsBetreuer first, so the list exists before the window is built.
 * FormBetreuerBearbeitenAufbauen then builds the window; its grid setup adds the columns and one
 * row per loaded record, and tags each row with its record. On OK, BetreuerBearbeiten walks the
 * rows, finds each row's record through its Tag, and deletes or updates that record by its
 * ID_GUID. Filling, colouring and saving all address cells by index, so they share one fixed
 * column order.
 */
using System;
using SYVELIO;
using syneVo;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PrjObviro
{
    public partial class Betreuungsliste
    {
        /// <summary>
        /// Rebuilds m_BearbeitungsBetreuer from the database and returns false only when one of its
        /// queries fails. With m_fgKeineRechte set, no query runs, the list stays empty and the
        /// result is true. Otherwise a first query finds the columns (SPALTE) granted to the
        /// current Windows user. A second query then reads the carers of m_Id, limited to those
        /// columns unless the user holds all rights.
        /// </summary>
        private bool HoleBetreuer()
        {
            // A fresh list on every call, so no records from an earlier load remain and the list
            // is never null after this line.
            m_BearbeitungsBetreuer = new List<BearbeitungsBetreuer>();

            string sql = "";
            string sqlSpalten = "";
            if (!m_fgKeineRechte)
            {
                // Looks up the person rows of the current Windows login. The LEFT JOIN yields one
                // row per granted SPALTE, or one row with a NULL SPALTE when none is granted.
                // Single quotes in the user name are doubled so the name stays inside the SQL
                // literal.
                sql = string.Format(@"
SELECT
  p.ID_GUID,
  b.SPALTE
FROM
  T_GEBAEUDE_PERSONEN p
  LEFT JOIN T_GEBAEUDE_BEARBEITUNG b ON b.ID_PERSON = p.ID_GUID
WHERE
  p.BENUTZERKENNUNG = '{0}'
", Environment.UserName.Replace("'", "''"));

                // On failure the reader is closed before returning, so it is not left open for the
                // next query.
                if (!m_FormHaupt.m_DB.SQLAbfrage(sql))
                {
                    m_Log?.Eintrag(Log.Wichtigkeit.Fehler, $"      \t  Betreuer einlesen fehlgeschlagen! SQL: {sql}");
                    m_FormHaupt.m_DB.Reader?.Close();
                    return false;
                }
                else
                {
                    // The column filter is built only when the user has a person row and
                    // m_fgAlleRechte is not set. In every other case (no person row, or all
                    // rights) the else branch reads all carers of m_Id without a column filter.
                    if (m_FormHaupt.m_DB.Reader.HasRows && !m_fgAlleRechte)
                    {
                        while (m_FormHaupt.m_DB.Reader.Read())
                        {
                            // Each SPALTE value is trimmed, has its quotes doubled and is wrapped
                            // in quotes. For rows A and B the loop yields 'A','B', which becomes
                            // the list inside IN (...). A NULL SPALTE from the LEFT JOIN turns
                            // into '' because DBNull converts to an empty string.
                            string spalte = "'" + m_FormHaupt.m_DB.Reader["SPALTE"].ToString().Trim().Replace("'", "''") + "'";
                            if (string.IsNullOrWhiteSpace(sqlSpalten))
                            {
                                sqlSpalten = spalte;
                            }
                            else
                            {
                                sqlSpalten = sqlSpalten + "," + spalte;
                            }
                        }
                        // Closed only after all SPALTE values have been read, and before
                        // SQLAbfrage runs the carer query.
                        m_FormHaupt.m_DB.Reader?.Close();
                        // m_SQLPersonen is placed in front of the SELECT. The ORDER BY fixes the
                        // order in which records enter the list and then the grid: SORTIERUNG
                        // first, then surname, first name and ZUSATZKENNUNG, each with NULLs
                        // first.
                        sql = m_SQLPersonen + string.Format(@"
SELECT
  p.QUALIFIKATION,
  p.NAME,
  b.ZUGEHOERIGKEIT,
  b.ZUSATZINFO_PRAE,
  b.ZUSATZINFO_POST,
  b.BEMERKUNGEN,
  b.ID_GUID,
  b.BETREUER,
  p.SORTIERUNG,
  p.NACHNAME,
  p.VORNAME,
  p.ZUSATZKENNUNG,
  p.SPALTE
FROM
  T_GEBAEUDE_BETREUUNG_BETREUER b
  LEFT JOIN V_PERSONEN p ON p.BETREUER = b.BETREUER
WHERE
  b.ID_BETREUUNG = '{0}'
  AND p.SPALTE IN ({1})
ORDER BY
  p.SORTIERUNG,
  p.NACHNAME NULLS FIRST,
  p.VORNAME NULLS FIRST,
  p.ZUSATZKENNUNG NULLS FIRST
", m_Id?.Replace("'", "''"), sqlSpalten);
                    }
                    else
                    {
                        // Also reached when the user has no person row at all, so the first
                        // query's reader is closed here as well.
                        m_FormHaupt.m_DB.Reader?.Close();
                        sql = m_SQLPersonen + string.Format(@"
SELECT
  p.QUALIFIKATION,
  p.NAME,
  b.ZUGEHOERIGKEIT,
  b.ZUSATZINFO_PRAE,
  b.ZUSATZINFO_POST,
  b.BEMERKUNGEN,
  b.ID_GUID,
  b.BETREUER,
  p.SORTIERUNG,
  p.NACHNAME,
  p.VORNAME,
  p.ZUSATZKENNUNG,
  p.SPALTE
FROM
  T_GEBAEUDE_BETREUUNG_BETREUER b
  LEFT JOIN V_PERSONEN p ON p.BETREUER = b.BETREUER
WHERE
  b.ID_BETREUUNG = '{0}'
ORDER BY
  p.SORTIERUNG,
  p.NACHNAME NULLS FIRST,
  p.VORNAME NULLS FIRST,
  p.ZUSATZKENNUNG NULLS FIRST
", m_Id?.Replace("'", "''"));
                    }
                    // Runs whichever carer query was built above. A failure is logged with its SQL
                    // text and returns false, leaving m_BearbeitungsBetreuer without entries.
                    if (!m_FormHaupt.m_DB.SQLAbfrage(sql))
                    {
                        m_Log?.Eintrag(Log.Wichtigkeit.Fehler, $"      \t  Betreuer einlesen fehlgeschlagen! SQL: {sql}");
                        m_FormHaupt.m_DB.Reader?.Close();
                        return false;
                    }
                    if (m_FormHaupt.m_DB.Reader.HasRows)
                    {
                        while (m_FormHaupt.m_DB.Reader.Read())
                        {
                            // One record per result row. ID_GUID comes from b.ID_GUID, the
                            // assignment row's key that BetreuerBearbeiten uses for DELETE and
                            // UPDATE. NULL columns convert to empty strings, so every field is a
                            // non-null trimmed string.
                            BearbeitungsBetreuer betreuer = new BearbeitungsBetreuer();

                            betreuer.ID_GUID = m_FormHaupt.m_DB.Reader["ID_GUID"].ToString().Trim();
                            betreuer.BETREUER = m_FormHaupt.m_DB.Reader["BETREUER"].ToString().Trim();
                            betreuer.QUALIFIKATION = m_FormHaupt.m_DB.Reader["QUALIFIKATION"].ToString().Trim();
                            betreuer.NAME = m_FormHaupt.m_DB.Reader["NAME"].ToString().Trim();
                            betreuer.ZUGEHOERIGKEIT = m_FormHaupt.m_DB.Reader["ZUGEHOERIGKEIT"].ToString().Trim();
                            betreuer.ZUSATZINFO_PRAE = m_FormHaupt.m_DB.Reader["ZUSATZINFO_PRAE"].ToString().Trim();
                            betreuer.ZUSATZINFO_POST = m_FormHaupt.m_DB.Reader["ZUSATZINFO_POST"].ToString().Trim();
                            betreuer.BEMERKUNGEN = m_FormHaupt.m_DB.Reader["BEMERKUNGEN"].ToString().Trim();

                            m_BearbeitungsBetreuer.Add(betreuer);
                        }
                    }
                    m_FormHaupt.m_DB.Reader?.Close();
                }
            }
            // Also reached when m_fgKeineRechte skipped all queries.
            return true;
        }

        /// <summary>
        /// Builds and shows the non-modal edit window, and returns false if any step throws. Layout
        /// is computed from a 600 x 240 client area. The grid gets 570 x 140 at (10,10) and the 70
        /// x 70 logo sits at y = 160. OK starts at x = 90 with width 490 at y = 160, and Abbrechen
        /// sits at y = 200, ending 10 pixels above the bottom edge.
        /// </summary>
        private bool FormBetreuerBearbeitenAufbauen()
        {
            try
            {
                // The WarteMausZeiger object is disposed when this block is left, also when an
                // exception jumps to the catch below.
                using (new WarteMausZeiger(m_FormHaupt))
                {
                    m_BearbeitenDgv = new DataGridView();

                    m_Logo = new PictureBox();
                    m_btnOK = new Button();
                    m_btnAbbrechen = new Button();

                    // Columns and rows are added here, before the form exists, so the row count is
                    // known when the OK button is set up.
                    DataGridViewBetreuerBearbeitenAufbauen();

                    int BreiteForm = 600;
                    int HoeheForm = 240;
                    int AbstandRand = 10;
                    int AbstandY = 10;
                    int AbstandX = 10;
                    int AbstandListeEreignis = 10;
                    int FormatHoeheEreignis = 30;

                    // Without a control box the title bar has no close button, which leaves OK and
                    // Abbrechen as the on-screen ways to close the window.
                    m_FormBearbeiten = new Form
                    {
                        ControlBox = false
                    };
                    // The window position is stored on every close, whichever button caused it.
                    m_FormBearbeiten.FormClosing += (s, e) =>
                    {
                        DiensteAllgemein.FormPositionSchreiben(m_FormBearbeiten, m_FormHaupt.m_DBParaKunde);
                    };
                    // Cancel is the preset result. Only the OK handler replaces it, so closing
                    // through Abbrechen reports Cancel.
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

                    // Shown non-modally before the client size is set. All control positions below
                    // are computed from the client size set on the next line.
                    m_FormBearbeiten.Show();
                    m_FormBearbeiten.ClientSize = new Size(BreiteForm, HoeheForm);

                    m_BearbeitenDgv.AllowUserToAddRows = false;
                    m_BearbeitenDgv.AllowUserToDeleteRows = false;
                    m_BearbeitenDgv.Location = new Point(AbstandRand, AbstandY);
                    m_BearbeitenDgv.Width = m_FormBearbeiten.ClientSize.Width - 3 * AbstandRand;
                    // Leaves room below the grid for the two 30-pixel buttons and their 10-pixel
                    // gaps, plus the top and bottom margins: 240 - 20 - 60 - 20 = 140.
                    m_BearbeitenDgv.Height = m_FormBearbeiten.ClientSize.Height - 2 * AbstandY - 2 * FormatHoeheEreignis - 2 * AbstandListeEreignis;
                    m_BearbeitenDgv.RowHeadersVisible = false;
                    m_FormBearbeiten.Controls.Add(m_BearbeitenDgv);

                    // Logo
                    m_Logo.Image = syneVo.Properties.Resources.Cosl_Sys3;
                    m_Logo.Name = "pictureBox";
                    // The logo is square and as tall as both buttons plus the gap between them.
                    // Its top therefore lines up with OK and its bottom with Abbrechen.
                    m_Logo.Size = new Size(2 * FormatHoeheEreignis + AbstandListeEreignis, 2 * FormatHoeheEreignis + AbstandListeEreignis);
                    m_Logo.Location = new Point(AbstandRand, m_BearbeitenDgv.Location.Y + m_BearbeitenDgv.Height + AbstandListeEreignis);
                    m_Logo.SizeMode = PictureBoxSizeMode.CenterImage;
                    m_Logo.TabStop = false;
                    m_Logo.SizeMode = PictureBoxSizeMode.StretchImage;
                    m_FormBearbeiten.Controls.Add(m_Logo);

                    // OK-Button
                    m_btnOK.Enabled = false;
                    // OK is enabled only when the grid has at least one row, so an empty list
                    // cannot be saved.
                    if (m_BearbeitenDgv.Rows.Count > 0)
                    {
                        m_btnOK.Enabled = true;
                    }
                    m_btnOK.Text = "OK";
                    // BetreuerBearbeiten writes all rows. Its result picks Abort (a statement
                    // failed) or OK, and the window closes in both cases.
                    m_btnOK.Click += (s, e) =>
                    {
                        if (!BetreuerBearbeiten())
                        {
                            m_FormBearbeiten.DialogResult = DialogResult.Abort;
                        }
                        else
                        {
                            m_FormBearbeiten.DialogResult = DialogResult.OK;
                        }
                        m_FormBearbeiten.Close();
                    };
                    m_btnOK.Location = new Point(m_Logo.Location.X + m_Logo.Width + AbstandX, m_Logo.Location.Y);
                    m_btnOK.Height = FormatHoeheEreignis;
                    // OK takes the rest of the grid width to the right of the logo: 570 - 70 - 10
                    // = 490.
                    m_btnOK.Width = m_BearbeitenDgv.Width - m_Logo.Width - AbstandX;
                    m_FormBearbeiten.Controls.Add(m_btnOK);

                    // Abbrechen-Button
                    m_btnAbbrechen.Text = "Abbrechen";
                    // Only closes the window, keeping the preset Cancel result; nothing is
                    // written.
                    m_btnAbbrechen.Click += (s, e) =>
                    {
                        m_FormBearbeiten.Close();
                    };
                    // Placed one button height plus gap below OK, at the same x and with the same
                    // width.
                    m_btnAbbrechen.Location = new Point(m_btnOK.Location.X, m_btnOK.Location.Y + m_btnOK.Height + AbstandListeEreignis);
                    m_btnAbbrechen.Height = FormatHoeheEreignis;
                    m_btnAbbrechen.Width = m_btnOK.Width;
                    m_FormBearbeiten.Controls.Add(m_btnAbbrechen);

                    // Anker zuweisen
                    m_BearbeitenDgv.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                    // Anchors are set only after all positions are computed. On resize the grid
                    // grows in both directions, and the logo stays at the bottom left. Both
                    // buttons stretch in width and keep their distance to the bottom edge.
                    m_Logo.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
                    m_btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                    m_btnAbbrechen.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;


                    // Runs last, once size and anchors are in place, and reads from the same
                    // parameter source that FormClosing writes to.
                    DiensteAllgemein.FormPositionLesen(m_FormBearbeiten, m_FormHaupt.m_DBParaKunde);
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds the seven grid columns, then fills the rows. It returns false when filling throws,
        /// and the columns stay added in that case. The column order is fixed: 0 delete box, 1
        /// qualification, 2 carer name, 3 Zugehörigkeit, 4 and 5 the two additional-info fields, 6
        /// remarks. The fill method adds values in this order, and BetreuerBearbeiten reads cells
        /// by these indices.
        /// </summary>
        private bool DataGridViewBetreuerBearbeitenAufbauen()
        {
            //-------------------------------------------------------------
            // Auswahlbox Löschen
            DataGridViewCheckBoxColumn spalteLoeschenAuswahl = new DataGridViewCheckBoxColumn();
            // Boolean value type, so the box holds true or false, which BetreuerBearbeiten then
            // compares as text.
            spalteLoeschenAuswahl.ValueType = Type.GetType("System.Boolean");
            spalteLoeschenAuswahl.HeaderText = "Löschen";
            spalteLoeschenAuswahl.ToolTipText = "";
            spalteLoeschenAuswahl.DataPropertyName = "LOESCHEN";
            spalteLoeschenAuswahl.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            spalteLoeschenAuswahl.SortMode = DataGridViewColumnSortMode.Automatic;
            spalteLoeschenAuswahl.DefaultCellStyle.ForeColor = Color.Black;
            // The first three columns are frozen. The delete box, qualification and carer name
            // stay visible while the editable columns scroll horizontally.
            spalteLoeschenAuswahl.Frozen = true;
            m_BearbeitenDgv.Columns.Add(spalteLoeschenAuswahl);

            // Qualifikation
            DataGridViewTextBoxColumn spalteQualifikation = new DataGridViewTextBoxColumn();
            spalteQualifikation.ValueType = Type.GetType("System.String");
            spalteQualifikation.HeaderText = "Qualifikation";
            spalteQualifikation.ToolTipText = "";
            spalteQualifikation.DataPropertyName = "QUALIFIKATION";
            // Qualification and name are read-only because they identify the carer of each row.
            spalteQualifikation.ReadOnly = true;
            spalteQualifikation.DefaultCellStyle.ForeColor = Color.DimGray;
            spalteQualifikation.Frozen = true;
            spalteQualifikation.Width = 250;
            m_BearbeitenDgv.Columns.Add(spalteQualifikation);

            // Name
            DataGridViewTextBoxColumn spalteBetreuer = new DataGridViewTextBoxColumn();
            spalteBetreuer.ValueType = Type.GetType("System.String");
            spalteBetreuer.HeaderText = "Betreuer";
            spalteBetreuer.ToolTipText = "";
            spalteBetreuer.DataPropertyName = "BETREUER";
            spalteBetreuer.ReadOnly = true;
            spalteBetreuer.DefaultCellStyle.ForeColor = Color.DimGray;
            spalteBetreuer.Frozen = true;
            spalteBetreuer.Width = 150;
            m_BearbeitenDgv.Columns.Add(spalteBetreuer);

            // Zugehörigkeit
            DataGridViewTextBoxColumn spalteZugehoerigkeit = new DataGridViewTextBoxColumn();
            spalteZugehoerigkeit.ValueType = Type.GetType("System.String");
            spalteZugehoerigkeit.HeaderText = "Zugehörigkeit";
            spalteZugehoerigkeit.ToolTipText = "";
            spalteZugehoerigkeit.DataPropertyName = "ZUGEHOERIGKEIT";
            spalteZugehoerigkeit.DefaultCellStyle.ForeColor = Color.Black;
            m_BearbeitenDgv.Columns.Add(spalteZugehoerigkeit);

            // Zusatzinformation vorblendend
            DataGridViewTextBoxColumn spalteZusatzinfo_Prae = new DataGridViewTextBoxColumn();
            spalteZusatzinfo_Prae.ValueType = Type.GetType("System.String");
            spalteZusatzinfo_Prae.HeaderText = "Zusatzinfo vorangestellt";
            spalteZusatzinfo_Prae.ToolTipText = "";
            spalteZusatzinfo_Prae.DataPropertyName = "ZUSATZINFO_PRAE";
            spalteZusatzinfo_Prae.DefaultCellStyle.ForeColor = Color.Black;
            spalteZusatzinfo_Prae.Width = 150;
            m_BearbeitenDgv.Columns.Add(spalteZusatzinfo_Prae);

            // Zusatzinformation nachblendend
            DataGridViewTextBoxColumn spalteZusatzinfo_Post = new DataGridViewTextBoxColumn();
            spalteZusatzinfo_Post.ValueType = Type.GetType("System.String");
            spalteZusatzinfo_Post.HeaderText = "Zusatzinfo nachgestellt";
            spalteZusatzinfo_Post.ToolTipText = "";
            spalteZusatzinfo_Post.DataPropertyName = "ZUSATZINFO_POST";
            spalteZusatzinfo_Post.DefaultCellStyle.ForeColor = Color.Black;
            spalteZusatzinfo_Post.Width = 150;
            m_BearbeitenDgv.Columns.Add(spalteZusatzinfo_Post);

            // Bemerkungen
            DataGridViewTextBoxColumn spalteBemerkungen = new DataGridViewTextBoxColumn();
            spalteBemerkungen.ValueType = Type.GetType("System.String");
            spalteBemerkungen.HeaderText = "Bemerkungen";
            spalteBemerkungen.ToolTipText = "";
            spalteBemerkungen.DataPropertyName = "BEMERKUNGEN";
            spalteBemerkungen.DefaultCellStyle.ForeColor = Color.Black;
            spalteBemerkungen.Width = 150;
            m_BearbeitenDgv.Columns.Add(spalteBemerkungen);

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
        /// Replaces all grid rows with one row per record in m_BearbeitungsBetreuer, keeping the
        /// list order, and colours each row by its qualification.
        /// </summary>
        private void DataGridViewBetreuerBearbeitenFuellen()
        {
            // Clearing first keeps a repeated call from doubling the rows.
            m_BearbeitenDgv.Rows.Clear();

            foreach (BearbeitungsBetreuer betreuer in m_BearbeitungsBetreuer)
            {
                // The leading false is the unchecked delete box, so all cells of the sortable
                // box column hold Boolean values. The values must follow the column order set in
                // DataGridViewBetreuerBearbeitenAufbauen. The carer column shows NAME.
                int index = m_BearbeitenDgv.Rows.Add(false, betreuer.QUALIFIKATION, betreuer.NAME, betreuer.ZUGEHOERIGKEIT, betreuer.ZUSATZINFO_PRAE, betreuer.ZUSATZINFO_POST, betreuer.BEMERKUNGEN);
                // The Tag keeps the record object itself. BetreuerBearbeiten finds the record
                // through it by reference, so sorting the grid does not break the link to ID_GUID.
                m_BearbeitenDgv.Rows[index].Tag = betreuer;
            }

            // Loads m_Qualifikationen, whose m_Wert and m_Farbe values are used for the colouring
            // below.
            HoleQualifikationen();
            // Farben der Qualifikationen einbauen
            foreach (DataGridViewRow row in m_BearbeitenDgv.Rows)
            {
                foreach (Referenz referenz in m_Qualifikationen)
                {
                    // Compares the trimmed qualification text of cell 1 with each reference value.
                    // The first match sets the row background and ends the search; rows with no
                    // match keep the default colour.
                    if (row.Cells[1].Value.ToString().Trim() == referenz.m_Wert.Trim())
                    {
                        row.DefaultCellStyle.BackColor = referenz.m_Farbe;
                        break;
                    }
                }
            }
        }

        #region Datenbankanfragen
        /// <summary>
        /// Saves the grid row by row and returns false at the first failing statement; statements
        /// already run for earlier rows are not undone here. A ticked row deletes its record. Every
        /// other row updates Zugehörigkeit, both additional-info fields and remarks of its record,
        /// even when nothing was edited.
        /// </summary>
        private bool BetreuerBearbeiten()
        {
            foreach (DataGridViewRow row in m_BearbeitenDgv.Rows)
            {
                // An untouched box still holds the initial false. A ticked box holds true;
                // "TRUE" and "1" both mean delete.
                string loeschen = row.Cells[0].Value.ToString().ToUpper().Trim();
                // A cell whose value is null is written as an empty string.
                string qualifikation = "";
                string name = "";
                string zugehoerigkeit = "";
                string zusatzinfo_Prae = "";
                string zusatzinfo_Post = "";
                string bemerkungen = "";

                if (row.Cells[1].Value != null)
                {
                    qualifikation = row.Cells[1].Value.ToString();
                }
                if (row.Cells[2].Value != null)
                {
                    name = row.Cells[2].Value.ToString();
                }
                if (row.Cells[3].Value != null)
                {
                    zugehoerigkeit = row.Cells[3].Value.ToString();
                }
                if (row.Cells[4].Value != null)
                {
                    zusatzinfo_Prae = row.Cells[4].Value.ToString();
                }
                if (row.Cells[5].Value != null)
                {
                    zusatzinfo_Post = row.Cells[5].Value.ToString();
                }
                if (row.Cells[6].Value != null)
                {
                    bemerkungen = row.Cells[6].Value.ToString();
                }

                // A row whose Tag matches no record in the list gets no statement at all.
                foreach (BearbeitungsBetreuer betreuer in m_BearbeitungsBetreuer)
                {
                    // A row is matched to the record it was filled from, which is kept in the
                    // row's Tag. That record is the one deleted or updated.
                    if (ReferenceEquals(row.Tag, betreuer))
                    {
                        if (loeschen == "TRUE" || loeschen == "1")
                        {
                            // The key's quotes are doubled, like every other value placed into
                            // these statements.
                            var sqlDelete = string.Format(@"DELETE FROM T_GEBAEUDE_BETREUUNG_BETREUER WHERE ID_GUID = '{0}'", betreuer.ID_GUID.Replace("'", "''"));
                            if (!SQLAusfuehren(sqlDelete))
                            {
                                return false;
                            }

                        }
                        else
                        {
                            // Each edited value has its single quotes doubled, so a value like
                            // it's is written as 'it''s'. The WHERE clause limits the change to
                            // the one assignment row.
                            var sqlCmd = string.Format(@"
UPDATE
  T_GEBAEUDE_BETREUUNG_BETREUER
SET
  ZUGEHOERIGKEIT = '{0}',
  ZUSATZINFO_PRAE = '{1}',
  ZUSATZINFO_POST = '{2}',
  BEMERKUNGEN = '{3}'
WHERE
  ID_GUID = '{4}'", zugehoerigkeit.Replace("'", "''"), zusatzinfo_Prae.Replace("'", "''"), zusatzinfo_Post.Replace("'", "''"), bemerkungen.Replace("'", "''"), betreuer.ID_GUID.Replace("'", "''"));

                            if (!SQLAusfuehren(sqlCmd))
                            {
                                return false;
                            }
                        }
                        // A record is tied to one row, so the search stops at the first match.
                        break;
                    }
                }
            }
            // Also true when the grid has no rows, since then no statement runs.
            return true;
        }
        #endregion
    }
}
