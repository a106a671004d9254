/*
 * Builds a modeless dialog in which the user ticks, for one chosen qualification, which buildings
 * are assigned. In that dialog the user can also edit the text fields of each assignment and, in
 * the filtered view, pick a replacement name. FormBetreuungenBearbeitenAufbauen creates the
 * controls and wires their handlers, and DataGridViewBetreuungenBearbeitenAufbauen adds the six
 * fixed grid columns. DataGridViewBetreuungenBearbeitenFuellen rebuilds the rows from m_Gebaeude
 * and m_BearbeitungsBetreuer whenever the qualification or the filter checkbox changes. The
 * checkbox click handler and the two select buttons share one colouring rule, and a pending change
 * locks the qualification list and the filter checkbox, because both of them trigger a refill that
 * clears every row. Saving goes through BetreuungenUebernehmen, after which the grid is reloaded
 * or the form closes.
 */
using System.Drawing;
using System.Windows.Forms;
using System;

namespace PrjObviro
{
    public partial class Betreuungsliste
    {
        /// <summary>
        ///  Der Benutzer kann mit einer DataGridView Betreuungen von Gebäuden neu zuordnen oder ändern
        /// </summary>
        private bool FormBetreuungenBearbeitenAufbauen()
        {
            // Any exception while building the dialog makes the method return false without a
            // message; true means every step below ran.
            try
            {
                // The SYVELIO.WarteMausZeiger object lives for the whole build and is disposed
                // when the using block ends, also when an exception leaves it.
                using (SYVELIO.WarteMausZeiger WarteMausZeiger = new SYVELIO.WarteMausZeiger(m_FormHaupt))
                {
                    // All controls are created first so that the handlers and layout code below
                    // can refer to each other regardless of the order in which they are
                    // configured.
                    m_lblQualifikation = new Label();
                    m_cbQualifikation = new ComboBox();
                    m_btnOK = new Button();
                    m_btnZuruecksetzen = new Button();
                    m_btnAbbrechen = new Button();
                    m_btnAlles = new Button();
                    m_btnNichts = new Button();
                    m_Logo = new PictureBox();
                    m_chkAuswahl = new CheckBox();
                    m_lblErsetzen = new Label();
                    m_cbErsetzen = new ComboBox();
                    m_btnUebernehmen = new Button();
                    m_BearbeitenDgv = new DataGridView();
                    // Must run after m_BearbeitenDgv is created, because it adds the fixed columns
                    // 0 to 5 that every handler here indexes by number.
                    DataGridViewBetreuungenBearbeitenAufbauen();

                    /* -------------------- Koordinaten OK---------------------------------- */
                    int FormW = 700;                                    // Breite des Formulars
                    int FormH = 450;                                    // Höhe des Formulars
                    int YB = 10;                                        // Border vertikal
                    int XB = 10;                                        // Border horizontal
                    int Abstand = 10;
                    int PanelAbstand = 10;                              // Abstand eines Panels/Buttons nach unten (untereinander)
                    int ButtonH = 30;                                   // Höhe eines Buttons
                    int ControlW = 350;                                 // gewünschte Breite einiger Controls
                    int ZLabel = 20;                                    // Höhe Label
                    int ZControl = 20;                                  // Höhe Control
                    /* ---------------------------------------------------------------------- */

                    // Formular erstellen
                    m_FormBearbeiten = new Form();
                    // Without the control box the title bar offers no close button, so the buttons
                    // on the form carry the closing logic with its unsaved-changes check.
                    m_FormBearbeiten.ControlBox = false;
                    // The position is written on every close, whichever button or path caused it,
                    // and is read back by FormPositionLesen at the end of the build.
                    m_FormBearbeiten.FormClosing += (s, e) => { syneVo.DiensteAllgemein.FormPositionSchreiben(m_FormBearbeiten, m_FormHaupt.m_DBParaKunde); };
                    m_FormBearbeiten.DialogResult = DialogResult.Cancel;           // Beenden ohne Button führt zu Abbruch
                    m_FormBearbeiten.Name = "FormBetreuungenBearbeiten";
                    m_FormBearbeiten.ShowIcon = false;                                  // macht Icon unsichtbar im Dialog
                    m_FormBearbeiten.MinimizeBox = false;                               // Verkleinerungsbutton
                    m_FormBearbeiten.MaximizeBox = false;                               // Vergrößerungsbutton
                    // The grid is the only control anchored to all sides, so resizing between
                    // 700x450 and 1800x800 only changes the grid's size.
                    m_FormBearbeiten.MinimumSize = new System.Drawing.Size(700, 450);
                    m_FormBearbeiten.MaximumSize = new System.Drawing.Size(1800, 800);

                    m_FormBearbeiten.StartPosition = FormStartPosition.CenterScreen;
                    m_FormBearbeiten.FormBorderStyle = FormBorderStyle.Sizable;
                    m_FormBearbeiten.SizeGripStyle = SizeGripStyle.Show;
                    m_FormBearbeiten.Text = "Betreuungen bearbeiten";
                    m_FormBearbeiten.Icon = syneVo.Properties.Resources.Home;
                    m_FormBearbeiten.Show();
                    m_FormBearbeiten.ClientSize = new System.Drawing.Size(FormW, FormH);

                    m_lblQualifikation.Height = ZControl;
                    m_lblQualifikation.Width = ControlW;
                    m_lblQualifikation.Location = new Point(XB, YB);
                    m_lblQualifikation.Text = "Qualifikation";
                    m_FormBearbeiten.Controls.Add(m_lblQualifikation);

                    m_cbQualifikation.DropDownStyle = ComboBoxStyle.DropDownList;
                    m_cbQualifikation.Height = ZControl;
                    m_cbQualifikation.Width = ControlW;
                    // Placed directly under the label: at (10, 30) with the label at (10, 10) and
                    // 20 pixels high.
                    m_cbQualifikation.Location = new Point(m_lblQualifikation.Location.X, m_lblQualifikation.Location.Y + m_lblQualifikation.Height);
                    // Changing the qualification rebuilds the grid for the newly selected
                    // qualification, discarding any unsaved ticks; that is why the list is
                    // disabled while changes are pending.
                    m_cbQualifikation.SelectedIndexChanged += (s, e) =>
                    {
                        DataGridViewBetreuungenBearbeitenFuellen();
                    };
                    // One entry per BearbeitungsSpalte, in list order; adding items does not
                    // change SelectedIndex, so no fill runs until a qualification is chosen.
                    foreach (BearbeitungsSpalte ListeAlle in m_BearbeitungsSpalten)
                    {
                        m_cbQualifikation.Items.Add(ListeAlle.QUALIFIKATION);
                    }
                    m_FormBearbeiten.Controls.Add(m_cbQualifikation);

                    // Save and reset start disabled and are only enabled once a row has been
                    // changed.
                    m_btnOK.Enabled = false;
                    m_btnOK.Text = "Änderungen übernehmen";
                    m_btnOK.Click += (s, e) =>
                    {
                        if (BetreuungenUebernehmen())
                        {
                            MessageBox.Show("Änderungen erfolgreich übernommen.", "Änderungen übernehmen", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            // After a successful save the main form's table is reloaded and the
                            // lock on qualification and filter is lifted, because the grid no
                            // longer holds pending changes.
                            m_FormHaupt.cmTabelleNeuLaden(null, null);
                            m_cbQualifikation.Enabled = true;
                            m_chkAuswahl.Enabled = true;
                            m_btnOK.Enabled = false;
                            m_btnZuruecksetzen.Enabled = false;
                            // With more than one column the assignments are fetched again with
                            // HoleBetreuungen and the grid refilled; if that fetch fails the form
                            // closes instead.
                            if (m_BearbeitungsSpalten.Count == 1)                               // Betreuer bearbeiten, erst EXIT Button zum Beenden
                            {
                                m_FormBearbeiten.DialogResult = DialogResult.OK;                 // dann Form.Close() -> ohne Button Close --> immer Cancel
                                m_FormBearbeiten.Close();
                                return;
                            }
                            else if (!HoleBetreuungen())
                            {
                                m_FormBearbeiten.Close();
                                return;
                            }
                            DataGridViewBetreuungenBearbeitenFuellen();
                        }
                        else
                        {
                            MessageBox.Show("Änderungen konnten nicht übernommen werden!", "Änderungen übernehmen", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            // On failure the form stays open with the user's edits intact, so the
                            // save can be retried or the changes reset.
                            m_FormBearbeiten.DialogResult = DialogResult.Abort;
                            return;
                        }
                    };
                    m_btnOK.Location = new Point(m_cbQualifikation.Location.X, m_cbQualifikation.Location.Y + m_cbQualifikation.Height + PanelAbstand);
                    m_btnOK.Height = ButtonH;
                    m_btnOK.Width = m_cbQualifikation.Width;
                    m_FormBearbeiten.Controls.Add(m_btnOK);

                    m_btnZuruecksetzen.Enabled = false;
                    m_btnZuruecksetzen.Text = "Änderungen zurücksetzen";
                    m_btnZuruecksetzen.Click += (s, e) =>
                    {
                        // Yes is the default button here, and confirming simply refills the grid
                        // from the stored assignments, which throws away every tick and text edit.
                        if (MessageBox.Show("Sollen die Änderungen rückgängig gemacht werden?", "Änderungen zurücksetzen", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                        {
                            DataGridViewBetreuungenBearbeitenFuellen();
                            m_cbQualifikation.Enabled = true;
                            m_chkAuswahl.Enabled = true;
                            m_btnOK.Enabled = false;
                            m_btnZuruecksetzen.Enabled = false;
                        }
                    };
                    m_btnZuruecksetzen.Location = new Point(m_btnOK.Location.X, m_btnOK.Location.Y + m_btnOK.Height + PanelAbstand);
                    m_btnZuruecksetzen.Height = ButtonH;
                    m_btnZuruecksetzen.Width = m_btnOK.Width;
                    m_FormBearbeiten.Controls.Add(m_btnZuruecksetzen);

                    m_btnAbbrechen.Text = "Schließen";
                    m_btnAbbrechen.Click += (s, e) =>
                    {
                        // The confirm question defaults to No (Button2), so pressing Enter keeps
                        // the form open when changes are pending.
                        if (fgUngespeicherteAenderungen())
                        {
                            if (MessageBox.Show("Es gibt ungespeicherte Änderungen, wollen Sie die Bearbeitung dennoch beenden?", "Schließen", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                            {
                                m_FormBearbeiten.Close();
                            }
                        }
                        else
                        {
                            m_FormBearbeiten.Close();
                        }
                    };
                    m_btnAbbrechen.Location = new Point(m_btnZuruecksetzen.Location.X, m_btnZuruecksetzen.Location.Y + m_btnZuruecksetzen.Height + PanelAbstand);
                    m_btnAbbrechen.Height = ButtonH;
                    m_btnAbbrechen.Width = m_btnZuruecksetzen.Width;
                    m_FormBearbeiten.Controls.Add(m_btnAbbrechen);

                    m_btnAlles.Text = "Alles auswählen";
                    m_btnAlles.Click += (s, e) =>
                    {
                        // Without a selected qualification there is nothing to compare against, so
                        // the button does nothing.
                        if (m_cbQualifikation.SelectedIndex < 0) return;
                        string Quali = m_cbQualifikation.Items[m_cbQualifikation.SelectedIndex].ToString();
                        for (int i = 0; i < m_BearbeitenDgv.Rows.Count; i++)
                        {
                            // The checkbox value is compared as text. Rows are filled with true or
                            // false, and user clicks store true or false. "1"/"TRUE" and
                            // "0"/"FALSE" are still treated as the same.
                            string zuordnen = m_BearbeitenDgv.Rows[i].Cells[0].Value.ToString().ToUpper().Trim();
                            // Rows already ticked are skipped, so only rows that actually change
                            // are recoloured.
                            if (zuordnen != "TRUE" && zuordnen != "1")
                            {
                                m_BearbeitenDgv.Rows[i].Cells[0].Value = true;
                                zuordnen = "TRUE" ;
                                // Column 1 holds the building number; the building is found in
                                // m_Gebaeude by exact string comparison.
                                string Gebaeude_Nr = m_BearbeitenDgv.Rows[i].Cells[1].Value.ToString();
                                foreach (Gebaeude ListeAlle in m_Gebaeude)
                                {
                                    if (ListeAlle.GEBAEUDENR == Gebaeude_Nr)
                                    {
                                        bool fgAendern = false;
                                        foreach (BearbeitungsBetreuer Bea in m_BearbeitungsBetreuer)
                                        {
                                            // Since zuordnen was just set to TRUE, a building with
                                            // an existing assignment for this qualification turns
                                            // light blue and one without turns light green.
                                            if (Bea.QUALIFIKATION == Quali && Bea.ID_BETREUUNG == ListeAlle.ID)
                                            {
                                                fgAendern = true;
                                                if (zuordnen == "TRUE" || zuordnen == "1")
                                                {
                                                    m_BearbeitenDgv.Rows[i].DefaultCellStyle.BackColor = m_HellBlau;
                                                }
                                                else
                                                {
                                                    m_BearbeitenDgv.Rows[i].DefaultCellStyle.BackColor = System.Drawing.Color.Orange;
                                                    m_cbQualifikation.Enabled = false;
                                                    m_chkAuswahl.Enabled = false;
                                                    m_btnOK.Enabled = true;
                                                    m_btnZuruecksetzen.Enabled = true;
                                                }
                                                break;
                                            }
                                        }
                                        if (!fgAendern)
                                        {
                                            if (zuordnen == "TRUE" || zuordnen == "1")
                                            {
                                                m_BearbeitenDgv.Rows[i].DefaultCellStyle.BackColor = Color.LightGreen;
                                                m_cbQualifikation.Enabled = false;
                                                m_chkAuswahl.Enabled = false;
                                                m_btnOK.Enabled = true;
                                                m_btnZuruecksetzen.Enabled = true;
                                            }
                                            else
                                            {
                                                m_BearbeitenDgv.Rows[i].DefaultCellStyle.BackColor = System.Drawing.Color.White;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // The final button state is decided by fgUngespeicherteAenderungen,
                        // overriding what the per-row code enabled, so ticking rows back to their
                        // stored state can unlock the qualification list again.
                        if (fgUngespeicherteAenderungen())
                        {
                            m_cbQualifikation.Enabled = false;
                            m_chkAuswahl.Enabled = false;
                            m_btnOK.Enabled = true;
                            m_btnZuruecksetzen.Enabled = true;
                        }
                        else
                        {
                            m_cbQualifikation.Enabled = true;
                            m_chkAuswahl.Enabled = true;
                            m_btnOK.Enabled = false;
                            m_btnZuruecksetzen.Enabled = false;
                        }
                        return;
                    };
                    m_btnAlles.Location = new Point(m_btnAbbrechen.Location.X, m_btnAbbrechen.Location.Y + m_btnAbbrechen.Height + PanelAbstand);
                    m_btnAlles.Height = ButtonH;
                    // Two buttons share the width of the ones above: 350 / 2 - 10 / 2 = 170 each,
                    // and with the 10-pixel gap the pair spans 170 + 10 + 170 = 350.
                    m_btnAlles.Width = m_btnAbbrechen.Width / 2 - XB / 2;
                    m_FormBearbeiten.Controls.Add(m_btnAlles);

                    m_btnNichts.Text = "Nichts auswählen";
                    m_btnNichts.Click += (s, e) =>
                    {
                        if (m_cbQualifikation.SelectedIndex < 0) return;
                        string Quali = m_cbQualifikation.Items[m_cbQualifikation.SelectedIndex].ToString();
                        for (int i = 0; i < m_BearbeitenDgv.Rows.Count; i++)
                        {
                            string zuordnen = m_BearbeitenDgv.Rows[i].Cells[0].Value.ToString().ToUpper().Trim();
                            // Mirror of the select-all handler: only ticked rows are unticked, and
                            // since zuordnen is now FALSE an existing assignment turns orange and
                            // an unassigned building turns white.
                            if (zuordnen != "FALSE" && zuordnen != "0")
                            {
                                m_BearbeitenDgv.Rows[i].Cells[0].Value = false;
                                zuordnen = "FALSE";
                                string Gebaeude_Nr = m_BearbeitenDgv.Rows[i].Cells[1].Value.ToString();
                                foreach (Gebaeude ListeAlle in m_Gebaeude)
                                {
                                    if (ListeAlle.GEBAEUDENR == Gebaeude_Nr)
                                    {
                                        bool fgAendern = false;
                                        foreach (BearbeitungsBetreuer Bea in m_BearbeitungsBetreuer)
                                        {
                                            if (Bea.QUALIFIKATION == Quali && Bea.ID_BETREUUNG == ListeAlle.ID)
                                            {
                                                fgAendern = true;
                                                if (zuordnen == "TRUE" || zuordnen == "1")
                                                {
                                                    m_BearbeitenDgv.Rows[i].DefaultCellStyle.BackColor = m_HellBlau;
                                                }
                                                else
                                                {
                                                    m_BearbeitenDgv.Rows[i].DefaultCellStyle.BackColor = System.Drawing.Color.Orange;
                                                    m_cbQualifikation.Enabled = false;
                                                    m_chkAuswahl.Enabled = false;
                                                    m_btnOK.Enabled = true;
                                                    m_btnZuruecksetzen.Enabled = true;
                                                }
                                                break;
                                            }
                                        }
                                        if (!fgAendern)
                                        {
                                            if (zuordnen == "TRUE" || zuordnen == "1")
                                            {
                                                m_BearbeitenDgv.Rows[i].DefaultCellStyle.BackColor = Color.LightGreen;
                                                m_cbQualifikation.Enabled = false;
                                                m_chkAuswahl.Enabled = false;
                                                m_btnOK.Enabled = true;
                                                m_btnZuruecksetzen.Enabled = true;
                                            }
                                            else
                                            {
                                                m_BearbeitenDgv.Rows[i].DefaultCellStyle.BackColor = Color.White;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // As with select-all, fgUngespeicherteAenderungen has the last word on
                        // whether save and reset are enabled.
                        if (fgUngespeicherteAenderungen())
                        {
                            m_cbQualifikation.Enabled = false;
                            m_chkAuswahl.Enabled = false;
                            m_btnOK.Enabled = true;
                            m_btnZuruecksetzen.Enabled = true;
                        }
                        else
                        {
                            m_cbQualifikation.Enabled = true;
                            m_chkAuswahl.Enabled = true;
                            m_btnOK.Enabled = false;
                            m_btnZuruecksetzen.Enabled = false;
                        }
                        return;
                    };
                    // Sits right of Alles: X = 10 + 170 + 10 = 190, same row.
                    m_btnNichts.Location = new Point(m_btnAlles.Location.X + m_btnAlles.Width + XB, m_btnAlles.Location.Y);
                    m_btnNichts.Height = ButtonH;
                    m_btnNichts.Width = m_btnAlles.Width;
                    m_FormBearbeiten.Controls.Add(m_btnNichts);

                    m_Logo.Image = syneVo.Properties.Resources.Cosl_Sys3;
                    m_Logo.Name = "pictureBox";
                    // A square logo as wide as the Alles button, 170 x 170, placed under that
                    // button.
                    m_Logo.Size = new Size(m_btnAlles.Width, m_btnAlles.Width);
                    m_Logo.Location = new Point(m_btnAlles.Location.X, m_btnAlles.Location.Y + m_btnAlles.Height + PanelAbstand);
                    m_Logo.SizeMode = PictureBoxSizeMode.CenterImage;
                    m_Logo.TabStop = false;
                    // The later StretchImage setting is the one that holds, so the image is scaled
                    // to the 170 x 170 box.
                    m_Logo.SizeMode = PictureBoxSizeMode.StretchImage;
                    m_FormBearbeiten.Controls.Add(m_Logo);

                    m_chkAuswahl.Text = "nur zugeordnete Anzeigen";
                    // Toggling the filter refills the grid; when checked only assigned buildings
                    // are listed and the Ersetzen column and controls appear.
                    m_chkAuswahl.CheckStateChanged += (s, e) =>
                    {
                        DataGridViewBetreuungenBearbeitenFuellen();
                    };
                    m_chkAuswahl.Location = new Point(m_btnNichts.Location.X, m_btnNichts.Location.Y + m_btnNichts.Height + PanelAbstand);
                    m_chkAuswahl.Width = m_btnNichts.Width;
                    m_FormBearbeiten.Controls.Add(m_chkAuswahl);

                    // Label, combo and Übernehmen button stay hidden until a fill with the filter
                    // checked makes them visible.
                    m_lblErsetzen.Visible = false;
                    m_lblErsetzen.Text = "Ersetzen durch:";
                    // Counts back from the logo's bottom edge by one button height, one gap, one
                    // label height and this label's own height. With the combo at ZControl (20)
                    // high, the Übernehmen button then ends exactly at the logo's bottom: combo at
                    // bottom - 60, button at bottom - 30.
                    m_lblErsetzen.Location = new Point(m_chkAuswahl.Location.X, m_Logo.Location.Y + m_Logo.Height - ButtonH-PanelAbstand - ZLabel- m_lblErsetzen.Height);
                    m_lblErsetzen.Width = m_chkAuswahl.Width;
                    m_FormBearbeiten.Controls.Add(m_lblErsetzen);

                    m_cbErsetzen.Visible = false;
                    m_cbErsetzen.Location = new Point(m_lblErsetzen.Location.X, m_lblErsetzen.Location.Y + m_lblErsetzen.Height);
                    m_cbErsetzen.DropDownStyle = ComboBoxStyle.DropDownList;
                    m_cbErsetzen.Height = ZControl;
                    m_cbErsetzen.Width = m_lblErsetzen.Width;
                    m_FormBearbeiten.Controls.Add(m_cbErsetzen);

                    m_btnUebernehmen.Visible = false;
                    m_btnUebernehmen.Text = "Übernehmen";
                    m_btnUebernehmen.Click += (s, e) =>
                    {
                        // With no name chosen nothing is written; choosing the blank first entry
                        // writes an empty string.
                        if (m_cbErsetzen.SelectedIndex >= 0)
                        {
                            // Works on every selected cell but only writes into cells of the
                            // column whose DataPropertyName is ERSETZEN, so a selection spanning
                            // other columns leaves them untouched.
                            foreach (DataGridViewCell dgvCell in m_BearbeitenDgv.SelectedCells)
                            {
                                if (m_BearbeitenDgv.Columns[dgvCell.ColumnIndex].DataPropertyName == "ERSETZEN")
                                {
                                    // The same names are in the grid column's items, which a
                                    // DataGridViewComboBoxCell needs in order to show the written
                                    // value.
                                    dgvCell.Value = m_cbErsetzen.Items[m_cbErsetzen.SelectedIndex].ToString();
                                }
                            }
                            if (fgUngespeicherteAenderungen())
                            {
                                m_cbQualifikation.Enabled = false;
                                m_chkAuswahl.Enabled = false;
                                m_btnOK.Enabled = true;
                                m_btnZuruecksetzen.Enabled = true;
                            }
                            else
                            {
                                m_cbQualifikation.Enabled = true;
                                m_chkAuswahl.Enabled = true;
                                m_btnOK.Enabled = false;
                                m_btnZuruecksetzen.Enabled = false;
                            }
                        }
                    };
                    m_btnUebernehmen.Location = new Point(m_cbErsetzen.Location.X, m_cbErsetzen.Location.Y + m_cbErsetzen.Height + PanelAbstand);
                    m_btnUebernehmen.Height = ButtonH;
                    m_btnUebernehmen.Width = m_cbErsetzen.Width;
                    m_FormBearbeiten.Controls.Add(m_btnUebernehmen);

                    // Without the user's new-row placeholder the last row is always the one just
                    // added, which the fill relies on when colouring Rows.Count - 1.
                    m_BearbeitenDgv.AllowUserToAddRows = false;
                    m_BearbeitenDgv.AllowUserToDeleteRows = false;
                    // The grid starts right of the left-hand controls at X = 10 + 350 + 10 = 370,
                    // level with the top label.
                    m_BearbeitenDgv.Location = new Point(m_cbQualifikation.Location.X + m_cbQualifikation.Width + XB, m_lblQualifikation.Location.Y);
                    // With a 700-wide client area this gives 700 - 350 - 10 - 30 = 310, leaving a
                    // 20-pixel margin at the right.
                    m_BearbeitenDgv.Width = m_FormBearbeiten.ClientSize.Width - m_cbQualifikation.Width - XB - 3 * YB;

                    // With a 450-high client area the grid is 450 - 30 = 420 high, starting at Y =
                    // 10.
                    m_BearbeitenDgv.Height = m_FormBearbeiten.ClientSize.Height - 3 * Abstand;

                    // Only the checkbox column is handled on content click; the text and combo
                    // columns go through the begin and end edit handlers.
                    m_BearbeitenDgv.CellContentClick += ZuordnenDg_CellContentClick;
                    m_BearbeitenDgv.CellBeginEdit += ZuordnenDg_CellBeginEdit;
                    m_BearbeitenDgv.CellEndEdit += ZuordnenDg_CellEndEdit;

                    m_BearbeitenDgv.RowHeadersVisible = false;

                    m_FormBearbeiten.Controls.Add(m_BearbeitenDgv);
                    m_lblQualifikation.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                    m_cbQualifikation.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                    m_btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                    m_btnZuruecksetzen.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                    m_btnAbbrechen.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                    m_btnAlles.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                    m_btnNichts.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                    m_Logo.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                    m_chkAuswahl.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                    m_lblErsetzen.Anchor = AnchorStyles.Top | AnchorStyles.Left;

                    // Anchored to all four sides, the grid absorbs every size change while the
                    // other controls keep their top-left position.
                    m_BearbeitenDgv.Anchor = AnchorStyles.Bottom | AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

                    // Reading the stored position last lets it override the centred start position
                    // and the 700 x 450 client size set above.
                    syneVo.DiensteAllgemein.FormPositionLesen(m_FormBearbeiten, m_FormHaupt.m_DBParaKunde);
                    // Runs after every control is set up because selecting index 0 fires
                    // SelectedIndexChanged, which fills the grid and reads m_chkAuswahl; with a
                    // single column the user never has to choose.
                    if (m_BearbeitungsSpalten.Count == 1) m_cbQualifikation.SelectedIndex = 0;
                    // Setting Checked fires CheckStateChanged and refills the grid in the filtered
                    // view, including the Ersetzen column.
                    if (m_fgUnterstruktur) m_chkAuswahl.Checked = true;
                }
            }
            catch (Exception) { return false; }
            return true;
        }

        private bool DataGridViewBetreuungenBearbeitenAufbauen()
        {
            // Column 0 is the tick column that every handler reads by index as the assignment
            // flag.
            DataGridViewCheckBoxColumn colZuordnung = new DataGridViewCheckBoxColumn();
            // A Boolean column type lets the checkbox cell hold the true/false values used when
            // filling.
            colZuordnung.ValueType = System.Type.GetType("System.Boolean");
            colZuordnung.HeaderText = "Zugeordnet";
            colZuordnung.ToolTipText = "";
            colZuordnung.DataPropertyName = "ZUGEORDNET";
            colZuordnung.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            colZuordnung.SortMode = DataGridViewColumnSortMode.Automatic;
            colZuordnung.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
            // Columns 0 and 1 are frozen, so the tick and the building number stay visible when
            // scrolling horizontally.
            colZuordnung.Frozen = true;
            m_BearbeitenDgv.Columns.Add(colZuordnung);


            // Column 1 receives the building number (GEBAEUDENR) and is read-only, because the
            // handlers use its text to find the building in m_Gebaeude.
            DataGridViewTextBoxColumn colGebaeudeNr1 = new DataGridViewTextBoxColumn();
            colGebaeudeNr1.ValueType = System.Type.GetType("System.String");
            colGebaeudeNr1.HeaderText = "Betreuung";
            colGebaeudeNr1.ToolTipText = "";
            colGebaeudeNr1.DataPropertyName = "BETREUUNG";
            colGebaeudeNr1.ReadOnly = true;
            colGebaeudeNr1.DefaultCellStyle.ForeColor = System.Drawing.Color.DimGray;
            colGebaeudeNr1.Frozen = true;
            colGebaeudeNr1.Width = 150;
            m_BearbeitenDgv.Columns.Add(colGebaeudeNr1);

            // Columns 2 to 5 are editable text columns filled from the assignment's
            // ZUGEHOERIGKEIT, ZUSATZINFO_PRAE, ZUSATZINFO_POST and BEMERKUNGEN.
            DataGridViewTextBoxColumn colZugehoerigkeit1 = new DataGridViewTextBoxColumn();
            colZugehoerigkeit1.ValueType = System.Type.GetType("System.String");
            colZugehoerigkeit1.HeaderText = "Zugehörigkeit";
            colZugehoerigkeit1.ToolTipText = "";
            colZugehoerigkeit1.DataPropertyName = "ZUGEHOERIGKEIT";
            colZugehoerigkeit1.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
            m_BearbeitenDgv.Columns.Add(colZugehoerigkeit1);

            DataGridViewTextBoxColumn colZusatzinfoPrae1 = new DataGridViewTextBoxColumn();
            colZusatzinfoPrae1.ValueType = System.Type.GetType("System.String");
            colZusatzinfoPrae1.HeaderText = "Zusatzinfo vorangestellt";
            colZusatzinfoPrae1.ToolTipText = "";
            colZusatzinfoPrae1.DataPropertyName = "ZUSATZINFO_PRAE";
            colZusatzinfoPrae1.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
            colZusatzinfoPrae1.Width = 150;
            m_BearbeitenDgv.Columns.Add(colZusatzinfoPrae1);

            DataGridViewTextBoxColumn colZusatzinfoPost1 = new DataGridViewTextBoxColumn();
            colZusatzinfoPost1.ValueType = System.Type.GetType("System.String");
            colZusatzinfoPost1.HeaderText = "Zusatzinfo nachgestellt";
            colZusatzinfoPost1.ToolTipText = "";
            colZusatzinfoPost1.DataPropertyName = "ZUSATZINFO_POST";
            colZusatzinfoPost1.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
            colZusatzinfoPost1.Width = 150;
            m_BearbeitenDgv.Columns.Add(colZusatzinfoPost1);


            DataGridViewTextBoxColumn colBemerkungen1 = new DataGridViewTextBoxColumn();
            colBemerkungen1.ValueType = System.Type.GetType("System.String");
            colBemerkungen1.HeaderText = "Bemerkungen";
            colBemerkungen1.ToolTipText = "";
            colBemerkungen1.DataPropertyName = "BEMERKUNGEN";
            colBemerkungen1.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
            colBemerkungen1.Width = 150;
            m_BearbeitenDgv.Columns.Add(colBemerkungen1);
            // The result is always true.
            return true;
        }

        private void DataGridViewBetreuungenBearbeitenFuellen()
        {
            // Every fill starts from an empty grid, so any unsaved tick or edit is lost; with no
            // qualification selected the grid simply stays empty.
            m_BearbeitenDgv.Rows.Clear();                                                               // Alle Zeilen löschen
            if (m_cbQualifikation.SelectedIndex >= 0)
            {
                string Quali = m_cbQualifikation.Items[m_cbQualifikation.SelectedIndex].ToString();
                // An Ersetzen column from an earlier filtered fill sits at index 6; removing it
                // first keeps at most one such column, and values entered in it are lost.
                if (m_BearbeitenDgv.Columns.Count > 6)
                {
                    m_BearbeitenDgv.Columns.RemoveAt(6);
                }
                
                // In the filtered view a fresh Ersetzen column is built with the names available
                // for the chosen qualification.
                if (m_chkAuswahl.Checked)       // nur die zugeordnete Gebäude werden aufgelistet
                {
                        DataGridViewComboBoxColumn colErsetzen = new DataGridViewComboBoxColumn();
                        colErsetzen.ValueType = System.Type.GetType("System.String");
                        colErsetzen.HeaderText = "Ersetzen durch";
                        colErsetzen.ToolTipText = "";
                        colErsetzen.DataPropertyName = "ERSETZEN";
                        colErsetzen.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
                        colErsetzen.Width = 150;
                        // The drop-down arrow is drawn only on the current cell, so the column
                        // looks like plain text elsewhere.
                        colErsetzen.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
                        colErsetzen.DisplayStyleForCurrentCellOnly = true;
                        colErsetzen.SortMode = DataGridViewColumnSortMode.NotSortable;
                        m_BearbeitenDgv.Columns.Add(colErsetzen);
                        // Both lists start with a blank entry and then get the same names in the
                        // same order, so the side combo and the grid column offer identical
                        // choices.
                        m_cbErsetzen.Items.Clear();
                        m_cbErsetzen.Items.Add("");
                        colErsetzen.Items.Add("");
                        // Only the first BearbeitungsSpalte whose QUALIFIKATION matches
                        // contributes names; the break stops after it.
                        foreach (BearbeitungsSpalte BS in m_BearbeitungsSpalten)
                        {
                            if (BS.QUALIFIKATION == Quali)
                            {
                                foreach (Betreuer B in BS.m_Betreuer)
                                {
                                    colErsetzen.Items.Add(B.NAME);
                                    m_cbErsetzen.Items.Add(B.NAME);
                                }
                                break;
                            }
                        }
                        m_lblErsetzen.Visible = true;
                        m_cbErsetzen.Visible = true;
                        m_btnUebernehmen.Visible = true;
                }
                else
                {
                    // Outside the filtered view there is no Ersetzen column, so its side controls
                    // are hidden.
                    m_lblErsetzen.Visible = false;
                    m_cbErsetzen.Visible = false;
                    m_btnUebernehmen.Visible = false;
                }
                // One row per building at most. For example, with three buildings of which one has
                // an assignment for this qualification, the unfiltered view shows three rows (one
                // light blue, two white), and the filtered view shows one.
                foreach (Gebaeude ListeAlle in m_Gebaeude)
                {
                    bool fgAendern = false;
                    foreach (BearbeitungsBetreuer Bea in m_BearbeitungsBetreuer)
                    {
                        // A building counts as assigned when an entry has the same qualification
                        // text and its ID_BETREUUNG equals the building's ID; the break means only
                        // the first such entry fills the row.
                        if (Bea.QUALIFIKATION == Quali && Bea.ID_BETREUUNG == ListeAlle.ID)
                        {
                            fgAendern = true;
                            // The values follow the column order 0 to 5. The checkbox gets true for
                            // assigned buildings and false below, so all cells hold Boolean values.
                            // The comparisons still accept "1" and "0" as well.
                            m_BearbeitenDgv.Rows.Add(true, ListeAlle.GEBAEUDENR, Bea.ZUGEHOERIGKEIT, Bea.ZUSATZINFO_PRAE, Bea.ZUSATZINFO_POST,Bea.BEMERKUNGEN);
                            m_BearbeitenDgv.Rows[m_BearbeitenDgv.Rows.Count - 1].DefaultCellStyle.BackColor = m_HellBlau;
                            break;
                        }
                    }
                    // Unassigned buildings are added only in the unfiltered view, unticked and
                    // with empty text fields.
                    if (!fgAendern && !m_chkAuswahl.Checked)
                    {
                        m_BearbeitenDgv.Rows.Add(false, ListeAlle.GEBAEUDENR,"","","","");
                        m_BearbeitenDgv.Rows[m_BearbeitenDgv.Rows.Count - 1].DefaultCellStyle.BackColor = System.Drawing.Color.White;
                    }
                }
                // No cell starts selected, so the Übernehmen button writes nothing until the user
                // selects cells.
                m_BearbeitenDgv.ClearSelection();
                
            }
        }

        /// <summary>
        /// Recolours one row after its checkbox is clicked, using the same colour rules as the
        /// select buttons, and locks qualification and filter when the row differs from the stored
        /// state.
        /// </summary>
        private void ZuordnenDg_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            int iCol = e.ColumnIndex;
            int iRow = e.RowIndex;
            // Row -1 is the header, so header clicks are ignored.
            if (iCol == 0 && iRow >= 0)      // Checkbox
            {
                ((DataGridView)sender).EndEdit();
                                   
                // EndEdit above commits the checkbox, so Value here already holds the state after
                // the click rather than before it.
                string Quali = m_cbQualifikation.Items[m_cbQualifikation.SelectedIndex].ToString();
                string Gebaeude_Nr = m_BearbeitenDgv.Rows[iRow].Cells[1].Value.ToString();
                string zuordnen = m_BearbeitenDgv.Rows[iRow].Cells[0].Value.ToString().ToUpper().Trim();
                foreach (Gebaeude ListeAlle in m_Gebaeude)
                {
                    if (ListeAlle.GEBAEUDENR == Gebaeude_Nr)
                    {
                        bool fgAendern = false;
                        foreach (BearbeitungsBetreuer Bea in m_BearbeitungsBetreuer)
                        {
                            if (Bea.QUALIFIKATION == Quali && Bea.ID_BETREUUNG == ListeAlle.ID)
                            {
                                fgAendern = true;
                                // An existing assignment that is still ticked keeps its light
                                // blue; unticked it turns orange and counts as a change.
                                if (zuordnen == "TRUE" || zuordnen == "1")
                                {
                                    m_BearbeitenDgv.Rows[iRow].DefaultCellStyle.BackColor = m_HellBlau;
                                }
                                else
                                {
                                    m_BearbeitenDgv.Rows[iRow].DefaultCellStyle.BackColor = System.Drawing.Color.Orange;
                                    m_cbQualifikation.Enabled = false;
                                    m_chkAuswahl.Enabled = false;
                                    m_btnOK.Enabled = true;
                                    m_btnZuruecksetzen.Enabled = true;
                                }
                                break;
                            }
                        }
                        if (!fgAendern)
                        {
                            // A building without an assignment turns light green when ticked (a
                            // change) and back to white when unticked.
                            if (zuordnen == "TRUE" || zuordnen == "1")
                            {
                                m_BearbeitenDgv.Rows[iRow].DefaultCellStyle.BackColor = Color.LightGreen;
                                m_cbQualifikation.Enabled = false;
                                m_chkAuswahl.Enabled = false;
                                m_btnOK.Enabled = true;
                                m_btnZuruecksetzen.Enabled = true;
                            }
                            else
                            {
                                m_BearbeitenDgv.Rows[iRow].DefaultCellStyle.BackColor = System.Drawing.Color.White;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only reads the current value of the cell about to be edited: column 0 is the tick, 2 to
        /// 5 the text columns, and 6 the Ersetzen combo. Nothing is set on e, so every edit goes
        /// ahead.
        /// </summary>
        private void ZuordnenDg_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            int iCol = e.ColumnIndex;
            int iRow = e.RowIndex;
            if (iCol == 0)      // Checkbox
            {
                bool fgNeuerWert = ((DataGridViewCheckBoxCell)((DataGridView)sender).Rows[iRow].Cells[iCol]).Value == null;
            }
            else if (iCol == 2 || iCol == 3 || iCol == 4 || iCol == 5)     //TextBox
            {
                string Notiz = ((DataGridViewTextBoxCell)((DataGridView)sender).Rows[iRow].Cells[iCol]).Value == null ? "" : ((DataGridViewTextBoxCell)((DataGridView)sender).Rows[iRow].Cells[iCol]).Value.ToString();
            }
            else if (iCol == 6 )     
            {
                object Ersetzen = ((DataGridViewComboBoxCell)((DataGridView)sender).Rows[iRow].Cells[iCol]).Value;
            }
        }
    }
}
