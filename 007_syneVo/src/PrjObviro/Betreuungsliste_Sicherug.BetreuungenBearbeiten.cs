/*
 * Builds a resizable, non-modal window in which the assignments of one qualification are ticked or
 * unticked per m_Gebaeude entry. The grid is filled from m_BearbeitungsBetreuer.
 * FormBetreuungenBearbeitenAufbauen creates and wires the controls,
 * DataGridViewBetreuungenBearbeitenAufbauen adds the six fixed columns, and
 * DataGridViewBetreuungenBearbeitenFuellen rebuilds the rows whenever the qualification, the
 * filter check box or a reset changes. Tick changes from clicks or the select-all and select-none
 * buttons colour each row by comparing its tick with the stored assignments, and lock the
 * qualification and filter while changes are pending. The OK button passes the edits to
 * BetreuungenUebernehmen, then reloads with HoleBetreuungen and refills the grid. Every handler
 * addresses columns 0 to 6 by position, so the column order must stay fixed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using syneVo;
using System.Data.SqlClient;

namespace PrjObviro {
    public partial class Betreuungsliste_Sicherug {

        /// <summary>
        /// Creates every control before any layout, because the layout and the handlers read each
        /// other's fields. Any exception during building is swallowed and reported only as false. A
        /// true result means the window was built and shown. Leaving the using block disposes WMZ,
        /// whether building succeeds or throws.
        /// </summary>
        private bool FormBetreuungenBearbeitenAufbauen() {
            try {
                using (SYVELIO.WarteMausZeiger WMZ = new SYVELIO.WarteMausZeiger(m_FormHaupt)) {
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
                    // The six fixed columns are added now, so the replacement column that the fill
                    // step adds later always lands at index 6.
                    DataGridViewBetreuungenBearbeitenAufbauen();

                    // Layout constants in pixels: a 700 by 450 client area, a left column 350 wide
                    // for the selectors and buttons, and the grid filling the rest to the right.
                    int XGesBr = 700;
                    int YGesHo = 450;
                    int Rand = 10;
                    int YAbstand = 10;
                    int XAbstand = 10;
                    int Zeilenabstand = 10;
                    int Hoehe = 30;
                    int HoeheLbl = 20;
                    int Breite = 350;

                    m_FormBearbeiten = new Form();
                    m_FormBearbeiten.ControlBox = false;
                    // Stores the window position on every close path (OK, close button, failed
                    // reload), using the customer parameters of the main form; FormPositionLesen
                    // near the end of this method reads them back.
                    m_FormBearbeiten.FormClosing += (object sender, FormClosingEventArgs e) => {
                        DiensteAllgemein.FormPositionSchreiben(m_FormBearbeiten, m_FormHaupt.m_DBParaKunde);
                    };
                    // Starts as Cancel; only the success path with a single qualification sets OK,
                    // and a failed save sets Abort.
                    m_FormBearbeiten.DialogResult = DialogResult.Cancel;
                    m_FormBearbeiten.Name = "FormBetreuungenBearbeiten";
                    m_FormBearbeiten.ShowIcon = false;
                    m_FormBearbeiten.MinimizeBox = false;
                    m_FormBearbeiten.MaximizeBox = false;
                    m_FormBearbeiten.MinimumSize = new Size(700, 450);
                    m_FormBearbeiten.MaximumSize = new Size(1800, 800);
                    m_FormBearbeiten.StartPosition = FormStartPosition.CenterScreen;
                    m_FormBearbeiten.FormBorderStyle = FormBorderStyle.Sizable;
                    m_FormBearbeiten.SizeGripStyle = SizeGripStyle.Show;
                    m_FormBearbeiten.Text = "Betreuungen bearbeiten";
                    m_FormBearbeiten.Icon = syneVo.Properties.Resources.Home;
                    // The window is shown before its client size is set and before any control is
                    // added. The grid size computed below therefore comes from the 700 by 450
                    // client area set next. Show returns at once, so this method finishes while
                    // the window stays open.
                    m_FormBearbeiten.Show();
                    m_FormBearbeiten.ClientSize = new Size(XGesBr, YGesHo);

                    m_lblQualifikation.Height = HoeheLbl;
                    m_lblQualifikation.Width = Breite;
                    // Each control below is placed relative to the one above it, so moving or
                    // resizing one shifts the rest of the left column with it.
                    m_lblQualifikation.Location = new Point(Rand, YAbstand);
                    m_lblQualifikation.Text = "Qualifikation";
                    m_FormBearbeiten.Controls.Add(m_lblQualifikation);

                    m_cbQualifikation.DropDownStyle = ComboBoxStyle.DropDownList;
                    m_cbQualifikation.Height = HoeheLbl;
                    m_cbQualifikation.Width = Breite;
                    m_cbQualifikation.Location = new Point(m_lblQualifikation.Location.X, m_lblQualifikation.Location.Y + m_lblQualifikation.Height);
                    // Choosing a qualification rebuilds the grid for it; the programmatic
                    // preselection at the end of this method also fires this.
                    m_cbQualifikation.SelectedIndexChanged += (object sender, EventArgs e) => {
                        DataGridViewBetreuungenBearbeitenFuellen();
                    };
                    // One entry per BearbeitungsSpalte, in list order. The selected text is
                    // matched against QUALIFIKATION in both lists, so for the replacement names a
                    // duplicate text resolves to the first matching BearbeitungsSpalte.
                    foreach (BearbeitungsSpalte bs in m_BearbeitungsSpalten) {
                        m_cbQualifikation.Items.Add(bs.QUALIFIKATION);
                    }
                    m_FormBearbeiten.Controls.Add(m_cbQualifikation);

                    // Stays disabled until some row differs from its stored state; the row
                    // handlers and fgUngespeicherteAenderungen enable it.
                    m_btnOK.Enabled = false;
                    m_btnOK.Text = "Änderungen übernehmen";
                    // On failure the grid keeps the user's edits and the window stays open with
                    // DialogResult Abort. On success the main table is reloaded and the
                    // qualification and filter are unlocked. Then either the window closes (only
                    // one qualification exists), or HoleBetreuungen fetches the stored assignments
                    // again and the grid is rebuilt so its colours match the new stored state.
                    m_btnOK.Click += (object sender, EventArgs e) => {
                        if (!BetreuungenUebernehmen()) {
                            MessageBox.Show("Änderungen konnten nicht übernommen werden!", "Änderungen übernehmen", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            m_FormBearbeiten.DialogResult = DialogResult.Abort;
                            return;
                        }
                        else {
                            MessageBox.Show("Änderungen erfolgreich übernommen.", "Änderungen übernehmen", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            m_FormHaupt.cmTabelleNeuLaden(null, null);
                            m_cbQualifikation.Enabled = true;
                            m_chkAuswahl.Enabled = true;
                            m_btnOK.Enabled = false;
                            m_btnZuruecksetzen.Enabled = false;
                            // With a single qualification there is nothing else to edit, so the
                            // window closes with OK instead of reloading.
                            if (m_BearbeitungsSpalten.Count == 1) {
                                m_FormBearbeiten.DialogResult = DialogResult.OK;
                                m_FormBearbeiten.Close();
                                return;
                            }
                            // If reloading fails, the window closes without rebuilding the grid.
                            if (!HoleBetreuungen()) {
                                m_FormBearbeiten.Close();
                                return;
                            }
                            DataGridViewBetreuungenBearbeitenFuellen();
                        }
                    };
                    // Width 350 and height 30, placed ten pixels below the qualification combo
                    // box.
                    m_btnOK.Location = new Point(m_cbQualifikation.Location.X, m_cbQualifikation.Location.Y + m_cbQualifikation.Height + Zeilenabstand);
                    m_btnOK.Height = Hoehe;
                    m_btnOK.Width = m_cbQualifikation.Width;
                    m_FormBearbeiten.Controls.Add(m_btnOK);

                    m_btnZuruecksetzen.Enabled = false;
                    m_btnZuruecksetzen.Text = "Änderungen zurücksetzen";
                    // Resetting needs no database access: refilling rebuilds the rows from the
                    // in-memory lists, which drops every unsaved tick, text and replacement edit.
                    // Yes is the default button of the question.
                    m_btnZuruecksetzen.Click += (object sender, EventArgs e) => {
                        if (MessageBox.Show("Sollen die Änderungen rückgängig gemacht werden?", "Änderungen zurücksetzen", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes) {
                            DataGridViewBetreuungenBearbeitenFuellen();
                            m_cbQualifikation.Enabled = true;
                            m_chkAuswahl.Enabled = true;
                            m_btnOK.Enabled = false;
                            m_btnZuruecksetzen.Enabled = false;
                        }
                    };
                    m_btnZuruecksetzen.Location = new Point(m_btnOK.Location.X, m_btnOK.Location.Y + m_btnOK.Height + Zeilenabstand);
                    m_btnZuruecksetzen.Height = Hoehe;
                    m_btnZuruecksetzen.Width = m_btnOK.Width;
                    m_FormBearbeiten.Controls.Add(m_btnZuruecksetzen);

                    m_btnAbbrechen.Text = "Schließen";
                    // The confirmation defaults to No (Button2), so pressing Enter keeps the
                    // window open while changes are pending. FormClosing saves the window position
                    // on either path.
                    m_btnAbbrechen.Click += (object sender, EventArgs e) => {
                        if (fgUngespeicherteAenderungen()) {
                            if (MessageBox.Show("Es gibt ungespeicherte Änderungen, wollen Sie die Bearbeitung dennoch beenden?", "Schließen", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes) {
                                m_FormBearbeiten.Close();
                            }
                        }
                        else {
                            m_FormBearbeiten.Close();
                        }
                    };
                    m_btnAbbrechen.Location = new Point(m_btnZuruecksetzen.Location.X, m_btnZuruecksetzen.Location.Y + m_btnZuruecksetzen.Height + Zeilenabstand);
                    m_btnAbbrechen.Height = Hoehe;
                    m_btnAbbrechen.Width = m_btnZuruecksetzen.Width;
                    m_FormBearbeiten.Controls.Add(m_btnAbbrechen);

                    m_btnAlles.Text = "Alles auswählen";
                    // Ticks every row not already ticked for the selected qualification and
                    // recolours only those rows; rows already ticked keep their colour. Does
                    // nothing when no qualification is selected.
                    m_btnAlles.Click += (object sender, EventArgs e) => {
                        if (m_cbQualifikation.SelectedIndex < 0)
                            return;
                        string qualifikation = m_cbQualifikation.Items[m_cbQualifikation.SelectedIndex].ToString();
                        for (int i = 0; i < m_BearbeitenDgv.Rows.Count; i++) {
                            // The value is compared as upper-cased text, so a Boolean true (text
                            // "True") and a numeric 1 both count as ticked.
                            string zugeordnet = m_BearbeitenDgv.Rows[i].Cells[0].Value.ToString().ToUpper().Trim();
                            if (zugeordnet != "TRUE" && zugeordnet != "1") {
                                m_BearbeitenDgv.Rows[i].Cells[0].Value = true;
                                // The local text is updated to the value just written, so the
                                // colour checks below see the new state.
                                zugeordnet = "TRUE";
                                string gebaeudenr = m_BearbeitenDgv.Rows[i].Cells[1].Value.ToString();
                                // Finds the m_Gebaeude entry whose GEBAEUDENR equals the row's
                                // column 1 text. It then looks for a stored assignment with this
                                // qualification whose ID_BETREUUNG equals that entry's ID.
                                foreach (Gebaeude gb in m_Gebaeude) {
                                    if (gb.GEBAEUDENR == gebaeudenr) {
                                        bool fgVorhanden = false;
                                        foreach (BearbeitungsBetreuer bb in m_BearbeitungsBetreuer) {
                                            if (bb.QUALIFIKATION == qualifikation && bb.ID_BETREUUNG == gb.ID) {
                                                fgVorhanden = true;
                                                // The row was just ticked, so a stored assignment
                                                // turns it back to m_HellBlau (its stored state),
                                                // while a missing one turns it LightGreen (newly
                                                // added).
                                                if (zugeordnet == "TRUE" || zugeordnet == "1")
                                                    m_BearbeitenDgv.Rows[i].DefaultCellStyle.BackColor = m_HellBlau;
                                                else {
                                                    m_BearbeitenDgv.Rows[i].DefaultCellStyle.BackColor = Color.Orange;
                                                    m_cbQualifikation.Enabled = false;
                                                    m_chkAuswahl.Enabled = false;
                                                    m_btnOK.Enabled = true;
                                                    m_btnZuruecksetzen.Enabled = true;
                                                }
                                                break;
                                            }
                                        }
                                        // For example, a white row whose entry has no stored
                                        // assignment becomes LightGreen here and enables OK and
                                        // reset.
                                        if (!fgVorhanden) {
                                            if (zugeordnet == "TRUE" || zugeordnet == "1") {
                                                m_BearbeitenDgv.Rows[i].DefaultCellStyle.BackColor = Color.LightGreen;
                                                m_cbQualifikation.Enabled = false;
                                                m_chkAuswahl.Enabled = false;
                                                m_btnOK.Enabled = true;
                                                m_btnZuruecksetzen.Enabled = true;
                                            }
                                            else
                                                m_BearbeitenDgv.Rows[i].DefaultCellStyle.BackColor = Color.White;
                                        }
                                    }
                                }
                            }
                        }
                        // After the loop, the button and lock states are set from
                        // fgUngespeicherteAenderungen over the whole grid, replacing whatever the
                        // per-row branches set.
                        if (fgUngespeicherteAenderungen()) {
                            m_cbQualifikation.Enabled = false;
                            m_chkAuswahl.Enabled = false;
                            m_btnOK.Enabled = true;
                            m_btnZuruecksetzen.Enabled = true;
                        }
                        else {
                            m_cbQualifikation.Enabled = true;
                            m_chkAuswahl.Enabled = true;
                            m_btnOK.Enabled = false;
                            m_btnZuruecksetzen.Enabled = false;
                        }
                    };
                    // Half the column width minus half the gap: 350 / 2 - 10 / 2 = 170 pixels, so
                    // the two selection buttons plus the 10 pixel gap span the 350 pixel column.
                    m_btnAlles.Location = new Point(m_btnAbbrechen.Location.X, m_btnAbbrechen.Location.Y + m_btnAbbrechen.Height + Zeilenabstand);
                    m_btnAlles.Height = Hoehe;
                    m_btnAlles.Width = m_btnAbbrechen.Width / 2 - XAbstand / 2;
                    m_FormBearbeiten.Controls.Add(m_btnAlles);

                    m_btnNichts.Text = "Nichts auswählen";
                    // Mirror of the select-all handler: every ticked row is unticked and
                    // recoloured, and the final button states again come from
                    // fgUngespeicherteAenderungen.
                    m_btnNichts.Click += (object sender, EventArgs e) => {
                        if (m_cbQualifikation.SelectedIndex < 0)
                            return;
                        string qualifikation = m_cbQualifikation.Items[m_cbQualifikation.SelectedIndex].ToString();
                        for (int i = 0; i < m_BearbeitenDgv.Rows.Count; i++) {
                            string zugeordnet = m_BearbeitenDgv.Rows[i].Cells[0].Value.ToString().ToUpper().Trim();
                            if (zugeordnet != "FALSE" && zugeordnet != "0") {
                                m_BearbeitenDgv.Rows[i].Cells[0].Value = false;
                                // With the text now "FALSE", rows with a stored assignment become
                                // Orange (marked for removal) and the others become White.
                                zugeordnet = "FALSE";
                                string gebaeudenr = m_BearbeitenDgv.Rows[i].Cells[1].Value.ToString();
                                foreach (Gebaeude gb in m_Gebaeude) {
                                    if (gb.GEBAEUDENR == gebaeudenr) {
                                        bool fgVorhanden = false;
                                        foreach (BearbeitungsBetreuer bb in m_BearbeitungsBetreuer) {
                                            if (bb.QUALIFIKATION == qualifikation && bb.ID_BETREUUNG == gb.ID) {
                                                fgVorhanden = true;
                                                if (zugeordnet == "TRUE" || zugeordnet == "1") {
                                                    m_BearbeitenDgv.Rows[i].DefaultCellStyle.BackColor = m_HellBlau;
                                                }
                                                else {
                                                    m_BearbeitenDgv.Rows[i].DefaultCellStyle.BackColor = Color.Orange;
                                                    m_cbQualifikation.Enabled = false;
                                                    m_chkAuswahl.Enabled = false;
                                                    m_btnOK.Enabled = true;
                                                    m_btnZuruecksetzen.Enabled = true;
                                                }
                                                break;
                                            }
                                        }
                                        if (!fgVorhanden) {
                                            if (zugeordnet == "TRUE" || zugeordnet == "1") {
                                                m_BearbeitenDgv.Rows[i].DefaultCellStyle.BackColor = Color.LightGreen;
                                                m_cbQualifikation.Enabled = false;
                                                m_chkAuswahl.Enabled = false;
                                                m_btnOK.Enabled = true;
                                                m_btnZuruecksetzen.Enabled = true;
                                            }
                                            else
                                                m_BearbeitenDgv.Rows[i].DefaultCellStyle.BackColor = Color.White;
                                        }
                                    }
                                }
                            }
                        }
                        if (fgUngespeicherteAenderungen()) {
                            m_cbQualifikation.Enabled = false;
                            m_chkAuswahl.Enabled = false;
                            m_btnOK.Enabled = true;
                            m_btnZuruecksetzen.Enabled = true;
                        }
                        else {
                            m_cbQualifikation.Enabled = true;
                            m_chkAuswahl.Enabled = true;
                            m_btnOK.Enabled = false;
                            m_btnZuruecksetzen.Enabled = false;
                        }
                    };
                    // Placed to the right of the select-all button at x = 10 + 170 + 10 = 190.
                    m_btnNichts.Location = new Point(m_btnAlles.Location.X + m_btnAlles.Width + XAbstand, m_btnAlles.Location.Y);
                    m_btnNichts.Height = Hoehe;
                    m_btnNichts.Width = m_btnAlles.Width;
                    m_FormBearbeiten.Controls.Add(m_btnNichts);

                    m_Logo.Image = syneVo.Properties.Resources.Cosl_Sys3;
                    m_Logo.Name = "pictureBox";
                    // A 170 by 170 square under the select-all button. The second SizeMode
                    // assignment (StretchImage) is the one in effect.
                    m_Logo.Size = new System.Drawing.Size(m_btnAlles.Width, m_btnAlles.Width);
                    m_Logo.Location = new Point(m_btnAlles.Location.X, m_btnAlles.Location.Y + m_btnAlles.Height + Zeilenabstand);
                    m_Logo.SizeMode = PictureBoxSizeMode.CenterImage;
                    m_Logo.TabStop = false;
                    m_Logo.SizeMode = PictureBoxSizeMode.StretchImage;
                    m_FormBearbeiten.Controls.Add(m_Logo);

                    // While checked, the fill step shows only rows with a stored assignment and
                    // adds the replacement column and controls; toggling it rebuilds the grid.
                    m_chkAuswahl.Text = "nur zugeordnete Anzeigen";
                    m_chkAuswahl.CheckStateChanged += (object sender, EventArgs e) => {
                        DataGridViewBetreuungenBearbeitenFuellen();
                    };
                    m_chkAuswahl.Location = new Point(m_btnNichts.Location.X, m_btnNichts.Location.Y + m_btnNichts.Height + Zeilenabstand);
                    m_chkAuswahl.Width = m_btnNichts.Width;
                    m_FormBearbeiten.Controls.Add(m_chkAuswahl);

                    m_lblErsetzen.Visible = false;
                    m_lblErsetzen.Text = "Ersetzen durch:";
                    // Sits beside the logo at x = 190, stacked upward from the logo's bottom. The
                    // label, the combo box (taken as HoeheLbl tall), a ten pixel gap and the 30
                    // pixel button then end level with the logo's bottom edge.
                    m_lblErsetzen.Location = new Point(m_chkAuswahl.Location.X, m_Logo.Location.Y + m_Logo.Height - Hoehe - Zeilenabstand- HoeheLbl - m_lblErsetzen.Height);
                    m_lblErsetzen.Width = m_chkAuswahl.Width;
                    m_FormBearbeiten.Controls.Add(m_lblErsetzen);

                    // Stays hidden until the fill step runs with the filter checked; that step
                    // also refills its items.
                    m_cbErsetzen.Visible = false;
                    m_cbErsetzen.Location = new Point(m_lblErsetzen.Location.X, m_lblErsetzen.Location.Y + m_lblErsetzen.Height);
                    m_cbErsetzen.DropDownStyle = ComboBoxStyle.DropDownList;
                    m_cbErsetzen.Height = HoeheLbl;
                    m_cbErsetzen.Width = m_lblErsetzen.Width;
                    m_FormBearbeiten.Controls.Add(m_cbErsetzen);

                    m_btnUebernehmen.Visible = false;
                    m_btnUebernehmen.Text = "Übernehmen";
                    // Writes the chosen name into every selected cell of the ERSETZEN column and
                    // ignores selected cells in other columns. Index 0 is the empty entry, so
                    // choosing it clears the selected replacement cells. Nothing happens while no
                    // entry is chosen.
                    m_btnUebernehmen.Click += (object sender, EventArgs e) => {
                        if(m_cbErsetzen.SelectedIndex >=0 ){
                            foreach(DataGridViewCell dgCell in m_BearbeitenDgv.SelectedCells){  
                                // The column is matched by DataPropertyName, so the check holds
                                // wherever the replacement column sits.
                                if (m_BearbeitenDgv.Columns[dgCell.ColumnIndex].DataPropertyName == "ERSETZEN") {
                                    dgCell.Value = m_cbErsetzen.Items[m_cbErsetzen.SelectedIndex].ToString();
                                }
                            }
                            if (fgUngespeicherteAenderungen()) {
                                m_cbQualifikation.Enabled = false;
                                m_chkAuswahl.Enabled = false;
                                m_btnOK.Enabled = true;
                                m_btnZuruecksetzen.Enabled = true;
                            }
                            else {
                                m_cbQualifikation.Enabled = true;
                                m_chkAuswahl.Enabled = true;
                                m_btnOK.Enabled = false;
                                m_btnZuruecksetzen.Enabled = false;
                            }
                        }
                    };
                    m_btnUebernehmen.Location = new Point(m_cbErsetzen.Location.X, m_cbErsetzen.Location.Y + m_cbErsetzen.Height + Zeilenabstand);
                    m_btnUebernehmen.Height = Hoehe;
                    m_btnUebernehmen.Width = m_cbErsetzen.Width;
                    m_FormBearbeiten.Controls.Add(m_btnUebernehmen);

                    m_BearbeitenDgv.AllowUserToAddRows = false;
                    m_BearbeitenDgv.AllowUserToDeleteRows = false;
                    m_BearbeitenDgv.Location = new Point(m_cbQualifikation.Location.X + m_cbQualifikation.Width + XAbstand, m_lblQualifikation.Location.Y);
                    // 700 - 350 - 10 - 3 * 10 = 310 pixels wide, starting at x = 370 and leaving
                    // 20 pixels on the right; 450 - 30 = 420 pixels high from y = 10.
                    m_BearbeitenDgv.Width = m_FormBearbeiten.ClientSize.Width - m_cbQualifikation.Width - XAbstand - 3 * Rand;
                    m_BearbeitenDgv.Height = m_FormBearbeiten.ClientSize.Height - 3 * YAbstand;
                    // Ticks are coloured on content click; the edit handlers cover typing in the
                    // text and replacement cells.
                    m_BearbeitenDgv.CellContentClick += ZuordnenDg_CellContentClick;
                    m_BearbeitenDgv.CellBeginEdit += ZuordnenDg_CellBeginEdit;
                    m_BearbeitenDgv.CellEndEdit += ZuordnenDg_CellEndEdit;
                    m_BearbeitenDgv.RowHeadersVisible = false;
                    m_FormBearbeiten.Controls.Add(m_BearbeitenDgv);

                    m_lblQualifikation.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
                    m_cbQualifikation.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
                    m_btnOK.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
                    m_btnZuruecksetzen.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
                    m_btnAbbrechen.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
                    m_btnAlles.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
                    m_btnNichts.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
                    m_Logo.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
                    m_chkAuswahl.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
                    m_lblErsetzen.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
                    // Only the grid follows the window size. The left column keeps its place and
                    // size while the form is resized within the 700 by 450 to 1800 by 800 limits
                    // set above.
                    m_BearbeitenDgv.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);

                    // Runs after layout and anchoring, so any change it makes to the window's
                    // bounds also resizes the grid through its anchors.
                    DiensteAllgemein.FormPositionLesen(m_FormBearbeiten, m_FormHaupt.m_DBParaKunde);
                    // With one qualification it is preselected, which fires SelectedIndexChanged
                    // and fills the grid at once. With several, the grid stays empty until the
                    // user picks one.
                    if (m_BearbeitungsSpalten.Count == 1) {
                        m_cbQualifikation.SelectedIndex = 0;
                    }
                    //19052016 Auswahl vor Ausgabe in Liste neu
                    if (m_fgUnterstruktur) {
                        // Checking raises CheckStateChanged and refills in filtered mode, so with
                        // a preselected qualification the grid is filled twice in a row.
                        m_chkAuswahl.Checked = true;
                    }
                }
            } catch (Exception) {
                // Any exception leaves with false; controls created before it may already be on
                // the shown window.
                return false;
            }
            return true;
        }
        /// <summary>
        /// Adds the six fixed columns in the order the rest of the code addresses by index: 0 tick
        /// (ZUGEORDNET), 1 read-only BETREUUNG holding GEBAEUDENR, 2 ZUGEHOERIGKEIT, 3
        /// ZUSATZINFO_PRAE, 4 ZUSATZINFO_POST, 5 BEMERKUNGEN. It must run once before the first
        /// fill. It always returns true.
        /// </summary>
        private bool DataGridViewBetreuungenBearbeitenAufbauen() {
            DataGridViewCheckBoxColumn chkZuordnen = new DataGridViewCheckBoxColumn();
            chkZuordnen.ValueType = System.Type.GetType("System.Boolean");
            chkZuordnen.HeaderText = "Zugeordnet";
            chkZuordnen.ToolTipText = "";
            chkZuordnen.DataPropertyName = "ZUGEORDNET";
            chkZuordnen.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            chkZuordnen.SortMode = DataGridViewColumnSortMode.Automatic;
            chkZuordnen.DefaultCellStyle.ForeColor = Color.Black;
            // Frozen together with column 1, so the tick and the BETREUUNG text stay visible while
            // scrolling sideways. Freezing a column also freezes every column to its left, so
            // these two must stay first.
            chkZuordnen.Frozen = true;
            m_BearbeitenDgv.Columns.Add(chkZuordnen);

            DataGridViewTextBoxColumn txtAnzeige = new DataGridViewTextBoxColumn();
            txtAnzeige.ValueType = System.Type.GetType("System.String");
            txtAnzeige.HeaderText = "Betreuung";
            txtAnzeige.ToolTipText = "";
            txtAnzeige.DataPropertyName = "BETREUUNG";
            // Read-only because the handlers use this text to find the m_Gebaeude entry by
            // GEBAEUDENR.
            txtAnzeige.ReadOnly = true;
            txtAnzeige.DefaultCellStyle.ForeColor = Color.DimGray;
            txtAnzeige.Frozen = true;
            txtAnzeige.Width = 150;
            m_BearbeitenDgv.Columns.Add(txtAnzeige);

            DataGridViewTextBoxColumn txtGruppe = new DataGridViewTextBoxColumn();
            txtGruppe.ValueType = System.Type.GetType("System.String");
            txtGruppe.HeaderText = "Zugehörigkeit";
            txtGruppe.ToolTipText = "";
            txtGruppe.DataPropertyName = "ZUGEHOERIGKEIT";
            txtGruppe.DefaultCellStyle.ForeColor = Color.Black;
            m_BearbeitenDgv.Columns.Add(txtGruppe);

            DataGridViewTextBoxColumn txtZusatzinfoprae = new DataGridViewTextBoxColumn();
            txtZusatzinfoprae.ValueType = System.Type.GetType("System.String");
            txtZusatzinfoprae.HeaderText = "Zusatzinfo vorangestellt";
            txtZusatzinfoprae.ToolTipText = "";
            txtZusatzinfoprae.DataPropertyName = "ZUSATZINFO_PRAE";
            txtZusatzinfoprae.DefaultCellStyle.ForeColor = Color.Black;
            txtZusatzinfoprae.Width = 150;
            m_BearbeitenDgv.Columns.Add(txtZusatzinfoprae);

            DataGridViewTextBoxColumn txtZusatzinfopost = new DataGridViewTextBoxColumn();
            txtZusatzinfopost.ValueType = System.Type.GetType("System.String");
            txtZusatzinfopost.HeaderText = "Zusatzinfo nachgestellt";
            txtZusatzinfopost.ToolTipText = "";
            txtZusatzinfopost.DataPropertyName = "ZUSATZINFO_POST";
            txtZusatzinfopost.DefaultCellStyle.ForeColor = Color.Black;
            txtZusatzinfopost.Width = 150;
            m_BearbeitenDgv.Columns.Add(txtZusatzinfopost);

            DataGridViewTextBoxColumn txtBemerkungen = new DataGridViewTextBoxColumn();
            txtBemerkungen.ValueType = System.Type.GetType("System.String");
            txtBemerkungen.HeaderText = "Bemerkungen";
            txtBemerkungen.ToolTipText = "";
            txtBemerkungen.DataPropertyName = "BEMERKUNGEN";
            txtBemerkungen.DefaultCellStyle.ForeColor = Color.Black;
            txtBemerkungen.Width = 150;
            m_BearbeitenDgv.Columns.Add(txtBemerkungen);

            return true;
        }

        /// <summary>
        /// Rebuilds the rows from the in-memory lists for the selected qualification; with nothing
        /// selected it only empties the grid. It is called on a qualification change, a filter
        /// toggle, a reset and after a successful save.
        /// </summary>
        private void DataGridViewBetreuungenBearbeitenFuellen() {
            m_BearbeitenDgv.Rows.Clear();
            if (m_cbQualifikation.SelectedIndex >= 0) {
                string qualifikation = m_cbQualifikation.Items[m_cbQualifikation.SelectedIndex].ToString();
                // Drops the replacement column left by an earlier filtered fill, so at most one
                // column sits at index 6 and the unfiltered view has exactly six.
                if (m_BearbeitenDgv.Columns.Count > 6)
                    m_BearbeitenDgv.Columns.RemoveAt(6);
                if (m_chkAuswahl.Checked) {
                    DataGridViewComboBoxColumn cbErsetzen = new DataGridViewComboBoxColumn();
                    cbErsetzen.ValueType = Type.GetType("System.String");
                    cbErsetzen.HeaderText = "Ersetzen durch";
                    cbErsetzen.ToolTipText = "";
                    cbErsetzen.DataPropertyName = "ERSETZEN";
                    cbErsetzen.DefaultCellStyle.ForeColor = Color.Black;
                    cbErsetzen.Width = 150;
                    // Shows the drop-down button only on the current cell; the other cells of the
                    // column look like plain text.
                    cbErsetzen.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
                    cbErsetzen.DisplayStyleForCurrentCellOnly = true;
                    cbErsetzen.SortMode = DataGridViewColumnSortMode.NotSortable;
                    m_BearbeitenDgv.Columns.Add(cbErsetzen);
                    // The grid column and the separate m_cbErsetzen get the same list: an empty
                    // entry, then each Betreuer NAME of the first BearbeitungsSpalte with this
                    // qualification. Because both lists match, a name written by the Übernehmen
                    // button is a valid item of the grid's combo cells.
                    m_cbErsetzen.Items.Clear();
                    m_cbErsetzen.Items.Add("");
                    cbErsetzen.Items.Add("");
                    foreach (BearbeitungsSpalte bs in m_BearbeitungsSpalten) {
                        if (bs.QUALIFIKATION == qualifikation) {
                            foreach (Betreuer betr in bs.m_Betreuer) {
                                cbErsetzen.Items.Add(betr.NAME);
                                m_cbErsetzen.Items.Add(betr.NAME);
                            }
                            break;
                        }
                    }
                    m_lblErsetzen.Visible = true;
                    m_cbErsetzen.Visible = true;
                    m_btnUebernehmen.Visible = true;
                }
                else {
                    m_lblErsetzen.Visible = false;
                    m_cbErsetzen.Visible = false;
                    m_btnUebernehmen.Visible = false;
                }
                // Rows follow m_Gebaeude order. For each entry, only the first stored assignment
                // matching the qualification and ID gives a ticked row.
                foreach (Gebaeude gb in m_Gebaeude) {
                    bool fgFound = false;
                    foreach (BearbeitungsBetreuer bb in m_BearbeitungsBetreuer) {
                        if (bb.QUALIFIKATION == qualifikation && bb.ID_BETREUUNG == gb.ID) {
                            fgFound = true;
                            // The tick value is written as true or false, so all cells of the
                            // sortable tick column hold Boolean values; every reader still compares
                            // the upper-cased text against both "TRUE" and "1" (or "FALSE" and "0").
                            m_BearbeitenDgv.Rows.Add(new object[] { true, gb.GEBAEUDENR, bb.ZUGEHOERIGKEIT
                                                                                , bb.ZUSATZINFO_PRAE, bb.ZUSATZINFO_POST
                                                                                , bb.BEMERKUNGEN});
                            // Only six values are added, so a replacement cell at index 6, when
                            // present, starts empty; m_HellBlau marks the row as assigned in
                            // storage.
                            m_BearbeitenDgv.Rows[m_BearbeitenDgv.Rows.Count - 1].DefaultCellStyle.BackColor = m_HellBlau;
                            break;
                        }
                    }
                    // Entries without an assignment are added unticked, with empty texts and
                    // white, only when the filter is off. For example, with three entries of which
                    // one has a stored assignment, the unfiltered grid has three rows and the
                    // filtered grid one.
                    if (!fgFound && !m_chkAuswahl.Checked) {
                        m_BearbeitenDgv.Rows.Add(new object[] { false, gb.GEBAEUDENR, ""
                                                                                , "", ""
                                                                                , ""});
                        m_BearbeitenDgv.Rows[m_BearbeitenDgv.Rows.Count - 1].DefaultCellStyle.BackColor = Color.White;
                    }
                }
                m_BearbeitenDgv.ClearSelection();
            }
        }
        /// <summary>
        /// Handles clicks on the tick box of a data row; the header row has index -1. EndEdit
        /// commits the toggled value first, because at content click the cell still holds its value
        /// from before the click. The colours then follow the same rule as the selection buttons,
        /// and Orange and LightGreen also lock qualification and filter and enable OK and reset.
        /// The buttons are left as they are when a row returns to its stored state.
        /// </summary>
        private void ZuordnenDg_CellContentClick(object sender, DataGridViewCellEventArgs e) {
            int ColumnIndex = e.ColumnIndex;
            int RowIndex = e.RowIndex;

            if (ColumnIndex == 0 && RowIndex >= 0) {
                m_BearbeitenDgv.EndEdit();
                // A qualification is always selected here, because the fill step adds rows only
                // while one is selected.
                string qualifikation = m_cbQualifikation.Items[m_cbQualifikation.SelectedIndex].ToString();
                string gebaeudenr = m_BearbeitenDgv.Rows[RowIndex].Cells[1].Value.ToString();
                string zugeordnet = m_BearbeitenDgv.Rows[RowIndex].Cells[0].Value.ToString().ToUpper().Trim();
                foreach (Gebaeude gb in m_Gebaeude) {
                    if (gb.GEBAEUDENR == gebaeudenr) {
                        bool fgVorhanden = false;
                        foreach (BearbeitungsBetreuer bb in m_BearbeitungsBetreuer) {
                            if (bb.QUALIFIKATION == qualifikation && bb.ID_BETREUUNG == gb.ID) {
                                fgVorhanden = true;
                                if (zugeordnet == "TRUE" || zugeordnet == "1")
                                    m_BearbeitenDgv.Rows[RowIndex].DefaultCellStyle.BackColor = m_HellBlau;
                                else {
                                    m_BearbeitenDgv.Rows[RowIndex].DefaultCellStyle.BackColor = Color.Orange;
                                    m_cbQualifikation.Enabled = false;
                                    m_chkAuswahl.Enabled = false;
                                    m_btnOK.Enabled = true;
                                    m_btnZuruecksetzen.Enabled = true;
                                }
                                break;
                            }
                        }
                        if (!fgVorhanden) {
                            if (zugeordnet == "TRUE" || zugeordnet == "1") {
                                m_BearbeitenDgv.Rows[RowIndex].DefaultCellStyle.BackColor = Color.LightGreen;
                                m_cbQualifikation.Enabled = false;
                                m_chkAuswahl.Enabled = false;
                                m_btnOK.Enabled = true;
                                m_btnZuruecksetzen.Enabled = true;
                            }
                            else
                                m_BearbeitenDgv.Rows[RowIndex].DefaultCellStyle.BackColor = Color.White;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the value of the cell about to be edited, cast to the cell type its column index
        /// implies: 0 tick, 2 to 5 text, 6 replacement combo. These casts depend on the column
        /// order built above and would throw if that order changed. Column 1 is read-only, so edits
        /// never begin there.
        /// </summary>
        private void ZuordnenDg_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e) {
            int ColumnIndex = e.ColumnIndex;
            int RowIndex = e.RowIndex;
            if (ColumnIndex == 0) {
                DataGridViewCheckBoxCell oCell = (DataGridViewCheckBoxCell)m_BearbeitenDgv.Rows[RowIndex].Cells[ColumnIndex];
                object fgZugeordnet = oCell.Value;
            }
            if (ColumnIndex == 2 || ColumnIndex == 3 || ColumnIndex == 4 || ColumnIndex == 5) {
                DataGridViewTextBoxCell oCell = (DataGridViewTextBoxCell)m_BearbeitenDgv.Rows[RowIndex].Cells[ColumnIndex];
                object strValue = oCell.Value;
            }
            if (ColumnIndex == 6) {
                DataGridViewComboBoxCell oCell = (DataGridViewComboBoxCell)m_BearbeitenDgv.Rows[RowIndex].Cells[ColumnIndex];
                object strValue = oCell.Value;
            }
        }
    }
}
