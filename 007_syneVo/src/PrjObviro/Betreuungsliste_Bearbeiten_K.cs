/*
 * Builds and shows a non-modal "Daten kopieren" window with a source combo filled from
 * m_Betreuungen, a logo, four buttons and a grid holding one checkbox column per entry of
 * m_Spalten and a single row of flags. Everything is created inside a using block around a
 * WarteMausZeiger, which is disposed when the block ends, even when an exception leaves it.
 * Choosing a combo entry enables the copy button, and that button calls Kopieren and records its
 * outcome in DialogResult before closing. The window position is read from and written to
 * m_FormHaupt.m_DBParaKunde.
 */
using System;
using System.Runtime.CompilerServices;
using SYVELIO;
using syneVo;
using syneVo.Properties;
using System.Data.Odbc;
using System.Windows.Forms;
using System.Drawing;


namespace PrjObviro
{
    public partial class Betreuungsliste
    {
        /// <summary>
        /// Returns false if any step throws, and true otherwise. Fields already created stay
        /// assigned, and once Show has run the window is already on screen.
        /// </summary>
        private bool FormDatenKopierenAufbauen()
        {
            try
            {
                using (new WarteMausZeiger(m_FormHaupt))
                {
                    m_lblQualifikation = new Label();
                    m_cbQualifikation = new ComboBox();
                    m_Logo = new PictureBox();
                    m_btnOK = new Button();
                    m_btnAbbrechen = new Button();
                    m_btnAlles = new Button();
                    m_btnNichts = new Button();

                    // The grid columns are built right after the grid is created and before the
                    // layout code below, so its position and size are set on a grid that already
                    // has its columns.
                    m_BearbeitenDgv = new DataGridView();
                    m_BearbeitenDgv.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                    m_BearbeitenDgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                    m_BearbeitenDgv.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
                    m_BearbeitenDgv.ColumnHeadersHeight = 60;

                    // ColumnListe zusammen basteln
                    DataGridViewDatenKopierenAufbauen();

                    #region Konstanten
                    int breite = 600;
                    int hoehe = 230;

                    int abstandLinks = 10;
                    int abstandZeile = 10;
                    int abstandKnopf = 10;
                    int abstandKnopfUnten = 10;

                    int hoeheButton = 25;
                    int hoeheCombo = 20;

                    int breiteCombo = 350;
                    #endregion


                    // With ControlBox off the window has no title-bar buttons, so Abbrechen and
                    // the copy button are the window's own ways to close it. Cancel is the default
                    // result, and Abbrechen only calls Close, so that path leaves Cancel in place.
                    m_FormBearbeiten = new Form();
                    m_FormBearbeiten.ControlBox = false;
                    m_FormBearbeiten.FormClosing += delegate
                    {
                        DiensteAllgemein.FormPositionSchreiben(m_FormBearbeiten, m_FormHaupt.m_DBParaKunde);
                    };
                    m_FormBearbeiten.DialogResult = DialogResult.Cancel;

                    m_FormBearbeiten.Name = "FormBetreuungslisteKopieren";
                    m_FormBearbeiten.ShowIcon = false;
                    m_FormBearbeiten.MinimizeBox = false;
                    m_FormBearbeiten.MaximizeBox = false;
                    m_FormBearbeiten.MinimumSize = new Size(600, 215);
                    m_FormBearbeiten.MaximumSize = new Size(1600, 215);
                    m_FormBearbeiten.StartPosition = FormStartPosition.CenterScreen;
                    m_FormBearbeiten.FormBorderStyle = FormBorderStyle.Sizable;
                    m_FormBearbeiten.SizeGripStyle = SizeGripStyle.Show;
                    m_FormBearbeiten.Text = "Daten kopieren";

                    m_FormBearbeiten.Icon = Resources.Home;
                    // The form is shown before its controls are added. Min and max height are both
                    // 215, so the window can only be resized sideways.
                    m_FormBearbeiten.Show();
                    // Width 600 lies inside the size limits, so the grid width computed below from
                    // ClientSize.Width is 600 - 350 - 10 - 30 = 210, placing its right edge at
                    // 580.
                    m_FormBearbeiten.ClientSize = new Size(breite, hoehe);

                    // Label im Formular
                    m_lblQualifikation.Height = hoeheCombo;
                    m_lblQualifikation.Width = breiteCombo;
                    m_lblQualifikation.Location = new Point(abstandLinks, abstandZeile);
                    m_lblQualifikation.Text = "Quelldatensatz";
                    m_FormBearbeiten.Controls.Add(m_lblQualifikation);

                    // Combo im Formular
                    m_cbQualifikation.DropDownStyle = ComboBoxStyle.DropDownList;
                    m_cbQualifikation.Height = hoeheCombo;
                    m_cbQualifikation.Width = breiteCombo;
                    m_cbQualifikation.Location = new Point(m_lblQualifikation.Location.X, m_lblQualifikation.Location.Y + m_lblQualifikation.Height);

                    // Items are added in the order m_Betreuungen is enumerated. A number that
                    // occurs twice appears twice.
                    foreach (var gebaeude in m_Betreuungen)
                    {
                        m_cbQualifikation.Items.Add(gebaeude.GEBAEUDENR);
                    }
                    
                    m_cbQualifikation.SelectedIndexChanged += (_sender, _e) =>
                    {
                        // The copy button is only usable while an entry is selected. It starts
                        // disabled a few lines below.
                        if (m_cbQualifikation.SelectedIndex > -1)
                        {
                            m_btnOK.Enabled = true;
                            return;
                        }
                        m_btnOK.Enabled = false;
                    };
                    m_FormBearbeiten.Controls.Add(m_cbQualifikation);

                    // Image im Formular
                    m_Logo.Image = Resources.Cosl_Sys3;
                    m_Logo.Name = "pictureBox";
                    // 3 * 25 + 2 * 10 = 95, so the square logo spans exactly the three button rows
                    // and the two gaps between them.
                    m_Logo.Size = new Size(3 * hoeheButton + 2 * abstandKnopfUnten, 3 * hoeheButton + 2 * abstandKnopfUnten);
                    m_Logo.Location = new Point(m_cbQualifikation.Location.X, m_cbQualifikation.Location.Y + m_cbQualifikation.Height + abstandKnopfUnten);
                    m_Logo.SizeMode = PictureBoxSizeMode.CenterImage;
                    m_Logo.TabStop = false;
                    // StretchImage is assigned last, so it is the mode in effect and the image is
                    // scaled into the 95 x 95 box.
                    m_Logo.SizeMode = PictureBoxSizeMode.StretchImage;
                    m_FormBearbeiten.Controls.Add(m_Logo);

                    // Daten kopieren im Formular
                    m_btnOK.Enabled = false;
                    m_btnOK.Text = "Daten kopieren";
                    m_btnOK.Click += delegate
                    {
                        // This repeats the selection check from SelectedIndexChanged and shows a
                        // hint instead of copying.
                        if (m_cbQualifikation.SelectedIndex < 0)
                        {
                            MessageBox.Show("Bitte w\u00E4hlen Sie einen Quelldatensatz.", "Daten kopieren", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return;
                        }
                        // A false result from Kopieren becomes Abort and true becomes OK. On a
                        // form opened with Show, setting DialogResult does not close it, hence the
                        // explicit Close afterwards.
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
                    // The button starts 10 to the right of the logo at x = 10 + 95 + 10 = 115. Its
                    // width 350 - 95 - 10 = 245 ends it at the combo's right edge of 360.
                    m_btnOK.Location = new Point(m_Logo.Location.X + m_Logo.Width + abstandKnopf, m_Logo.Location.Y);
                    m_btnOK.Height = hoeheButton;
                    m_btnOK.Width = m_cbQualifikation.Width - m_Logo.Width - abstandKnopf;
                    m_FormBearbeiten.Controls.Add(m_btnOK);

                    // Abbrechen im Formular
                    m_btnAbbrechen.Text = "Abbrechen";
                    m_btnAbbrechen.Click += delegate
                    {
                        m_FormBearbeiten.Close();
                    };
                    m_btnAbbrechen.Location = new Point(m_btnOK.Location.X, m_btnOK.Location.Y + m_btnOK.Height + abstandKnopfUnten);
                    m_btnAbbrechen.Height = hoeheButton;
                    m_btnAbbrechen.Width = m_btnOK.Width;
                    m_FormBearbeiten.Controls.Add(m_btnAbbrechen);

                    // Alles auswählen im Formular
                    m_btnAlles.Text = @"Alles auswählen";
                    m_btnAlles.Click += delegate
                    {
                        // Only row 0 exists, so this ticks every column. The row check guards the
                        // case where m_Spalten is empty and no row was added.
                        for (int i = 0; i < m_BearbeitenDgv.Columns.Count; i++)
                        {
                            if (m_BearbeitenDgv.Rows.Count > 0)
                            {
                                m_BearbeitenDgv.Rows[0].Cells[i].Value = true;
                            }
                        }
                    };
                    m_btnAlles.Location = new Point(m_btnAbbrechen.Location.X, m_btnAbbrechen.Location.Y + m_btnAbbrechen.Height + abstandKnopfUnten);
                    m_btnAlles.Height = hoeheButton;
                    // The two selection buttons share the 245 width with a 10 gap between them.
                    // Integer division gives 245 / 2 - 10 / 2 = 122 - 5 = 117 each.
                    m_btnAlles.Width = (m_cbQualifikation.Width - m_Logo.Width - abstandKnopf) / 2 - abstandKnopf / 2;
                    m_FormBearbeiten.Controls.Add(m_btnAlles);


                    // Nichts auswählen im Formular
                    m_btnNichts.Text = @"Nichts auswählen";
                    m_btnNichts.Click += delegate
                    {
                        for (int i = 0; i < m_BearbeitenDgv.Columns.Count; i++)
                        {
                            if (m_BearbeitenDgv.Rows.Count > 0)
                            {
                                m_BearbeitenDgv.Rows[0].Cells[i].Value = false;
                            }
                        }
                    };
                    // With x = 115 + 117 + 10 = 242 and width 117, this button ends at 359, one
                    // pixel short of the combo's right edge because of the integer rounding above.
                    m_btnNichts.Location = new Point(m_btnAlles.Location.X + m_btnAlles.Width + abstandKnopf, m_btnAlles.Location.Y);
                    m_btnNichts.Height = hoeheButton;
                    m_btnNichts.Width = (m_cbQualifikation.Width - m_Logo.Width - abstandKnopf) / 2 - abstandKnopf / 2;
                    m_FormBearbeiten.Controls.Add(m_btnNichts);


                    // Betreuung
                    m_BearbeitenDgv.AllowUserToAddRows = false;
                    m_BearbeitenDgv.AllowUserToDeleteRows = false;
                    // The grid sits to the right of the combo column at x = 10 + 350 + 10 = 370
                    // and is level with the label at y = 10.
                    m_BearbeitenDgv.Location = new Point(m_cbQualifikation.Location.X + m_cbQualifikation.Width + abstandKnopf, m_lblQualifikation.Location.Y);
                    m_BearbeitenDgv.Width = m_FormBearbeiten.ClientSize.Width - m_cbQualifikation.Width - abstandKnopf - 3 * abstandLinks;
                    // The height is taken from the client height as it stands after the form's
                    // size limits apply, minus 30.
                    m_BearbeitenDgv.Height = m_FormBearbeiten.ClientSize.Height - 3 * abstandZeile;

                    m_BearbeitenDgv.CellContentClick += UebernehmenDg_CellContentClick;

                    m_BearbeitenDgv.RowHeadersVisible = false;
                    // This replaces the fixed header height of 60 set earlier with one fitted to
                    // the header contents.
                    m_BearbeitenDgv.AutoResizeColumnHeadersHeight();

                    m_FormBearbeiten.Controls.Add(m_BearbeitenDgv);


                    m_lblQualifikation.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                    m_cbQualifikation.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                    m_Logo.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                    m_btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                    m_btnAbbrechen.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                    m_btnAlles.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                    m_btnNichts.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                    // The grid is the only control anchored on all sides, so it alone grows when
                    // the window is widened. Everything else stays fixed at the top left.
                    m_BearbeitenDgv.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;

                    // Fensterposition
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
        /// Eine Ankreuz-Spalte je Spalte aus m_Spalten (Name der Datenbankspalte als DataPropertyName,
        /// Kopfzeile in der Farbe der Gruppe) und eine Zeile mit den Häkchen, die Kopieren auswertet
        /// </summary>
        private bool DataGridViewDatenKopierenAufbauen()
        {
            foreach (ImportSpalte spalte in m_Spalten)
            {
                DataGridViewCheckBoxColumn col = new DataGridViewCheckBoxColumn();
                // Type.GetType("System.Boolean") yields the same type as typeof(bool), so each
                // cell holds a true or false value.
                col.ValueType = System.Type.GetType("System.Boolean");
                col.HeaderText = spalte.m_ExcelSpaltenName;
                col.ToolTipText = spalte.m_ExcelSpaltenName;
                // The database column name stays with the column as DataPropertyName, while the
                // visible header and tooltip show the Excel column name.
                col.DataPropertyName = spalte.m_DBSpaltenName;
                col.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                col.SortMode = DataGridViewColumnSortMode.NotSortable;
                col.HeaderCell.Style.BackColor = spalte.m_Farbe;
                col.Width = 100;
                m_BearbeitenDgv.Columns.Add(col);
            }
            // Header back colors set per column are only drawn when header visual styles are off,
            // so this is needed for the group colors above to appear.
            m_BearbeitenDgv.EnableHeadersVisualStyles = false;

            // Zeile 0 hält die Häkchen, anfangs ist nichts gewählt
            if (m_BearbeitenDgv.Columns.Count > 0)
            {
                // Rows.Add with an object array creates a single row with one value per column, so
                // the array length must equal the column count.
                object[] werte = new object[m_BearbeitenDgv.Columns.Count];
                for (int i = 0; i < werte.Length; i++)
                    werte[i] = false;
                m_BearbeitenDgv.Rows.Add(werte);
            }
            return true;
        }
    }
}
