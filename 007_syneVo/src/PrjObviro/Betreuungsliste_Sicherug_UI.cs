/*
 * Builds the "Daten kopieren" window, where the user picks a source record from a drop-down, ticks
 * columns in the grid and starts the copy. Controls are created first, the grid columns are built,
 * and then the form is shown and laid out by hand from a few spacing constants. The drop-down's
 * selection gates the OK button. OK runs Kopieren and closes with OK or Abort, while Abbrechen
 * leaves the preset Cancel. The window position is restored when building ends and saved again on
 * every close.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SYVELIO;
using syneVo;

namespace PrjObviro
{
    public partial class Betreuungsliste_Sicherug
    {
        /// <summary>
        /// Returns false if any step of building throws, and true once the window is shown and
        /// filled; the window is shown non-modally, so this returns before the user acts.
        /// </summary>
        private bool FormDatenKopierenAufbauen()
        {
            try
            {
                // The using block disposes the helper when building ends, including when an
                // exception leaves for the catch.
                using (new WarteMausZeiger(m_FormHaupt))
                {
                    m_lblQualifikation = new Label();
                    m_cbQualifikation = new ComboBox();
                    m_Logo = new PictureBox();
                    m_btnOK = new Button();
                    m_btnAbbrechen= new Button();
                    m_btnAlles = new Button();
                    m_btnNichts = new Button();
                    // The grid object must exist before DataGridViewDatenKopierenAufbauen runs,
                    // which is why all controls are created ahead of that call.
                    m_BearbeitenDgv = new DataGridView();
                    m_BearbeitenDgv.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                    m_BearbeitenDgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                    m_BearbeitenDgv.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
                    m_BearbeitenDgv.ColumnHeadersHeight = 60;

                    DataGridViewDatenKopierenAufbauen();

                    // Layout constants in pixels: left column width 350, button height 25, and 10
                    // as the margin between and around controls.
                    int Width = 600;
                    int Height = 230;
                    int Rand = 10;
                    int AbRand = 10;
                    int AbRandK = 10;
                    int AbRandR = 10;
                    int Hoehe = 25;
                    int Haelfte = 20;
                    int LabelBreite = 350;

                    // Form erzeugen und anzeigen
                    m_FormBearbeiten = new Form();
                    m_FormBearbeiten.ControlBox = false;  // schließen nicht über das "X", sondern mit den Knöpfen
                    // Saving the position on FormClosing covers all three ways out, because OK and
                    // Abbrechen both end in Close().
                    m_FormBearbeiten.FormClosing += (o, z) =>
                    {
                        DiensteAllgemein.FormPositionSchreiben(m_FormBearbeiten, m_FormHaupt.m_DBParaKunde);
                    };
                    // Cancel is the default result, so Abbrechen only needs to close the form.
                    m_FormBearbeiten.DialogResult = DialogResult.Cancel;
                    m_FormBearbeiten.Name = "FormBetreuungslisteKopieren";
                    m_FormBearbeiten.ShowIcon = false;
                    m_FormBearbeiten.MinimizeBox = false;
                    m_FormBearbeiten.MaximizeBox = false;
                    // Minimum and maximum height are both 215, so the user can widen the window up
                    // to 1600 but never change its height.
                    m_FormBearbeiten.MinimumSize = new Size(600, 215);
                    m_FormBearbeiten.MaximumSize = new Size(1600, 215);
                    m_FormBearbeiten.StartPosition = FormStartPosition.CenterScreen;
                    m_FormBearbeiten.FormBorderStyle = FormBorderStyle.Sizable;
                    m_FormBearbeiten.SizeGripStyle = SizeGripStyle.Show;
                    m_FormBearbeiten.Text = "Daten kopieren";
                    m_FormBearbeiten.Icon = syneVo.Properties.Resources.Home;
                    // The form is shown before ClientSize is set and before the controls are
                    // added, and the grid size is later read back from ClientSize.
                    m_FormBearbeiten.Show();
                    m_FormBearbeiten.ClientSize = new System.Drawing.Size(Width, Height);

                    // oberen Header
                    m_lblQualifikation.Height = Haelfte;
                    m_lblQualifikation.Width = LabelBreite;
                    m_lblQualifikation.Location = new System.Drawing.Point(Rand, AbRand);
                    m_lblQualifikation.Text = "Quelldatensatz";
                    m_FormBearbeiten.Controls.Add(m_lblQualifikation);

                    m_cbQualifikation.DropDownStyle = ComboBoxStyle.DropDownList;
                    m_cbQualifikation.Height = Haelfte;
                    m_cbQualifikation.Width = LabelBreite;
                    m_cbQualifikation.Location = new System.Drawing.Point(m_lblQualifikation.Location.X, m_lblQualifikation.Location.Y + m_lblQualifikation.Height);
                    // Items are added in the order of m_Betreuungen, so SelectedIndex equals the
                    // position of the chosen entry in that list.
                    foreach (Gebaeude G in m_Betreuungen)
                    {
                        m_cbQualifikation.Items.Add(G.GEBAEUDENR);
                    }
                    // OK is enabled only while an entry is selected.
                    m_cbQualifikation.SelectedIndexChanged += (o, z) =>
                    {
                        if (m_cbQualifikation.SelectedIndex > -1)
                        {
                            m_btnOK.Enabled = true;
                        }
                        else
                        {
                            m_btnOK.Enabled = false;
                        }
                    };
                    m_FormBearbeiten.Controls.Add(m_cbQualifikation);

                    m_Logo.Image = syneVo.Properties.Resources.Cosl_Sys3;
                    m_Logo.Name = "pictureBox";
                    // Square logo of 3 button heights plus 2 gaps, 3*25+2*10 = 95 pixels, which
                    // matches the stacked height of the three button rows beside it.
                    m_Logo.Size = new Size(3 * Hoehe + 2 * AbRandR, 3 * Hoehe + 2 * AbRandR);
                    m_Logo.Location = new System.Drawing.Point(m_cbQualifikation.Location.X, m_cbQualifikation.Location.Y + m_cbQualifikation.Height + AbRandR);
                    m_Logo.SizeMode = PictureBoxSizeMode.CenterImage;
                    m_Logo.TabStop = false;
                    m_Logo.SizeMode = PictureBoxSizeMode.StretchImage;
                    m_FormBearbeiten.Controls.Add(m_Logo);

                    m_btnOK.Enabled = false;
                    m_btnOK.Text = "Daten kopieren";
                    // The selection is checked again here even though OK starts disabled; a
                    // Kopieren result of false closes with Abort and true closes with OK.
                    m_btnOK.Click += (o, z) =>
                    {
                        if (m_cbQualifikation.SelectedIndex < 0)
                        {
                            _ = System.Windows.Forms.MessageBox.Show("Bitte wählen Sie einen Quelldatensatz.", "Daten kopieren", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }
                        if (!Kopieren())
                        {
                            m_FormBearbeiten.DialogResult = DialogResult.Abort;
                        }
                        else
                        {
                            m_FormBearbeiten.DialogResult = DialogResult.OK;
                        }
                        m_FormBearbeiten.Close();
                    };
                    m_btnOK.Location = new Point(m_Logo.Location.X + m_Logo.Width + AbRand, m_Logo.Location.Y);
                    m_btnOK.Height = Hoehe;
                    // Buttons fill what remains of the left column next to the logo: 350-95-10 =
                    // 245 pixels.
                    m_btnOK.Width = m_cbQualifikation.Width - m_Logo.Width - AbRand;
                    m_FormBearbeiten.Controls.Add(m_btnOK);

                    m_btnAbbrechen.Text = "Abbrechen";
                    m_btnAbbrechen.Click += (o, z) => { m_FormBearbeiten.Close(); };
                    // Each button row sits one button height plus one gap (35 pixels) below the
                    // previous one.
                    m_btnAbbrechen.Location = new Point(m_btnOK.Location.X, m_btnOK.Location.Y + m_btnOK.Height + AbRandR);
                    m_btnAbbrechen.Height = Hoehe;
                    m_btnAbbrechen.Width = m_btnOK.Width;
                    m_FormBearbeiten.Controls.Add(m_btnAbbrechen);

                    m_btnAlles.Text = "Alles auswählen";
                    // Sets every column's cell in the first row only; with no rows nothing
                    // changes.
                    m_btnAlles.Click += (o, z) => { for (int X = 0; X < m_BearbeitenDgv.Columns.Count; X++) { if (m_BearbeitenDgv.Rows.Count > 0) { m_BearbeitenDgv.Rows[0].Cells[X].Value = true; } } };
                    m_btnAlles.Location = new Point(m_btnAbbrechen.Location.X, m_btnAbbrechen.Location.Y + m_btnAbbrechen.Height + AbRandR);
                    m_btnAlles.Height = Hoehe;
                    // Half of 245 minus half a gap: 245/2 = 122 with integer division, minus 5
                    // gives 117, so both buttons with the 10-pixel gap end at 359, one pixel short
                    // of the drop-down's right edge.
                    m_btnAlles.Width = (m_cbQualifikation.Width - m_Logo.Width - AbRand) / 2 - AbRand / 2;
                    m_FormBearbeiten.Controls.Add(m_btnAlles);

                    m_btnNichts.Text = "Nichts auswählen";
                    // Same as "Alles auswählen", but clears every cell of the first row.
                    m_btnNichts.Click += (o, z) => { for (int Y = 0; Y < m_BearbeitenDgv.Columns.Count; Y++) { if (m_BearbeitenDgv.Rows.Count > 0) { m_BearbeitenDgv.Rows[0].Cells[Y].Value = false; } } };
                    m_btnNichts.Location = new Point(m_btnAlles.Location.X + m_btnAlles.Width + AbRand, m_btnAlles.Location.Y);
                    m_btnNichts.Height = Hoehe;
                    m_btnNichts.Width = (m_cbQualifikation.Width - m_Logo.Width - AbRand) / 2 - AbRand / 2;
                    m_FormBearbeiten.Controls.Add(m_btnNichts);

                    m_BearbeitenDgv.AllowUserToAddRows = false;
                    m_BearbeitenDgv.AllowUserToDeleteRows = false;
                    // The grid starts at the top edge to the right of the left column, at x =
                    // 10+350+10 = 370.
                    m_BearbeitenDgv.Location = new System.Drawing.Point(m_cbQualifikation.Location.X + m_cbQualifikation.Width + AbRand, m_lblQualifikation.Location.Y);
                    // With a client width of 600 this gives 600-350-10-30 = 210 pixels.
                    m_BearbeitenDgv.Width = m_FormBearbeiten.ClientSize.Width - m_cbQualifikation.Width - AbRand - 3 * Rand; ;
                    m_BearbeitenDgv.Height = m_FormBearbeiten.ClientSize.Height - 3 * AbRandK;
                    // Cell clicks in the grid are passed to UebernehmenDg_CellContentClick.
                    m_BearbeitenDgv.CellContentClick += UebernehmenDg_CellContentClick;
                    m_BearbeitenDgv.RowHeadersVisible = false;
                    // Header height is recalculated now that DataGridViewDatenKopierenAufbauen has
                    // built the columns, replacing the 60 set at the start.
                    m_BearbeitenDgv.AutoResizeColumnHeadersHeight();
                    m_FormBearbeiten.Controls.Add(m_BearbeitenDgv);

                    // The left column stays fixed while the grid is anchored on all sides, so
                    // widening the window widens only the grid.
                    m_lblQualifikation.Anchor = AnchorStyles.Left | AnchorStyles.Top;
                    m_cbQualifikation.Anchor = AnchorStyles.Left | AnchorStyles.Top;
                    m_Logo.Anchor = AnchorStyles.Left | AnchorStyles.Top;
                    m_btnOK.Anchor = AnchorStyles.Left | AnchorStyles.Top;
                    m_btnAbbrechen.Anchor = AnchorStyles.Left | AnchorStyles.Top;
                    m_btnAlles.Anchor = AnchorStyles.Left | AnchorStyles.Top;
                    m_btnNichts.Anchor = AnchorStyles.Left | AnchorStyles.Top;
                    m_BearbeitenDgv.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom;

                    // Form-Position laden
                    DiensteAllgemein.FormPositionLesen(m_FormBearbeiten, m_FormHaupt.m_DBParaKunde);
                }
            }
            catch (Exception)
            {
                // Any failure is reported only as false, and the exception itself is discarded.
                return false;
            }
            return true;
        }
    }
}
