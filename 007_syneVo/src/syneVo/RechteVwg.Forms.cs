/*
 * Builds a resizable dialog where not-yet-assigned users are shown in a grid and can be selected
 * and given a rights group, a view and a default-project flag. The single method creates and shows
 * the form, then adds a DataGridView whose columns are placed left to right while a running X
 * total collects their widths. That total becomes the grid width, and the client size is derived
 * back from the grid. Rows come from m_NichtZugewieseneBenutzer and group choices from
 * m_RechteGruppen. OK runs BenutzerZuordnenAusfuehrenMehrfach and sets DialogResult from its
 * outcome; the form position is read at the end and written on closing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using syneVo.Properties;
using log4net;

namespace syneVo
{
    public partial class RechteVwg
    {
        //---------------------------------------------------------------------
        /* FormBenutzerAnpassenAufbauenMehrfach
         * 
         * 
         */
        private Boolean FormBenutzerAnpassenAufbauenMehrfach()
        {
            // The starting height only feeds the grid height below; both size values are
            // recomputed from the grid once it is laid out.
            Int32 FormBenutzerAnpassenHoehe = 600;
            Int32 FormBenutzerAnpassenBreite = 800;

            Int32 linkerOffsetForm = 20;
            Int32 oberenOffsetForm = 20;
            Int32 zeilenAbstand = 5;
            Int32 spaltenAbstand = 5;

            Int32 dgBenutzerColCheckBoxWidth = 50;
            Int32 dgBenutzerColStandardprojektWidth = 120;
            Int32 dgBenutzerColGruppeWidth = 140;
            Int32 dgBenutzerColWidth = 110;
            // One row height is the unit for the button height, the space reserved under the grid
            // and the logo size.
            Int32 i_ROW_HEIGHT = 30;

            Int32 dgBenutzerColBenutzernameWidth = dgBenutzerColWidth;
            Int32 dgBenutzerColVornameWidth = dgBenutzerColWidth;
            Int32 dgBenutzerColNachnameWidth = dgBenutzerColWidth;
            Int32 dgBenutzerColSichtWidth = dgBenutzerColGruppeWidth;

            Int32 dgBenutzerX = linkerOffsetForm;
            Int32 dgBenutzerY = FormBenutzerAnpassenHoehe - 2 * oberenOffsetForm - 2 * i_ROW_HEIGHT - 2 * spaltenAbstand;

            m_frmBenutzerAnpassen = new System.Windows.Forms.Form();
            // Runs on every close, whether through OK, Abbrechen or the title bar, so the position
            // is always stored via the main form's m_DBParaKunde.
            m_frmBenutzerAnpassen.FormClosing += delegate (System.Object o, System.Windows.Forms.FormClosingEventArgs e)
            {
                DiensteAllgemein.FormPositionSchreiben(m_frmBenutzerAnpassen, (m_FormHaupt).m_DBParaKunde);
            };

            // Starts as Cancel; only the OK handler changes it, so closing any other way keeps
            // this value.
            m_frmBenutzerAnpassen.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_frmBenutzerAnpassen.Name = "FormRechteVwgMehrereBenutzerZuordnen";
            m_frmBenutzerAnpassen.ShowIcon = false;
            m_frmBenutzerAnpassen.MinimizeBox = false;
            m_frmBenutzerAnpassen.MaximizeBox = false;
            m_frmBenutzerAnpassen.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            m_frmBenutzerAnpassen.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            m_frmBenutzerAnpassen.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            m_frmBenutzerAnpassen.Text = "Benutzer zuordnen";
            m_frmBenutzerAnpassen.MinimumSize = new Size(755, 555);

            // Show is modeless and returns at once, so all controls below are added to an already
            // visible form, and this method's result says nothing about what the user chose.
            m_frmBenutzerAnpassen.Show();

            // DataGrid "dgBenutzer"
            m_dgBenutzer = new System.Windows.Forms.DataGridView();
            m_dgBenutzer.AllowUserToAddRows = false;
            m_dgBenutzer.AllowUserToDeleteRows = false;
            m_dgBenutzer.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgBenutzer_CellContentClick);
            m_dgBenutzer.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dgBenutzer_CellBeginEdit);
            m_dgBenutzer.CellEndEdit += new DataGridViewCellEventHandler(this.dgBenutzer_CellEndEdit);
            m_dgBenutzer.RowHeadersVisible = false;

            // CheckBox-Spalte für Multi-Selektion
            DataGridViewCheckBoxColumn colMulti = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            // Only the checkbox, combo and ID columns get names and are addressed by name later;
            // the three text columns are reached only by position.
            colMulti.Name = "UEBERNEHMEN";
            colMulti.ValueType = System.Type.GetType("System.Boolean");
            colMulti.HeaderText = "";
            colMulti.ToolTipText = "";
            colMulti.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            colMulti.SortMode = DataGridViewColumnSortMode.NotSortable;
            colMulti.Width = dgBenutzerColCheckBoxWidth;
            m_dgBenutzer.Columns.Add(colMulti);

            // Benutzername-Spalte
            dgBenutzerX += dgBenutzerColCheckBoxWidth;

            DataGridViewTextBoxColumn colBenutzername = new System.Windows.Forms.DataGridViewTextBoxColumn();
            colBenutzername.ReadOnly = true;
            colBenutzername.ValueType = System.Type.GetType("System.String");
            colBenutzername.HeaderText = "Benutzername";
            colBenutzername.ToolTipText = "";
            colBenutzername.SortMode = DataGridViewColumnSortMode.Automatic;
            colBenutzername.Width = dgBenutzerColBenutzernameWidth;
            m_dgBenutzer.Columns.Add(colBenutzername);

            // Nachname-Spalte
            dgBenutzerX += dgBenutzerColBenutzernameWidth;

            DataGridViewTextBoxColumn colNachname = new System.Windows.Forms.DataGridViewTextBoxColumn();
            colNachname.ReadOnly = true;
            colNachname.ValueType = System.Type.GetType("System.String");
            colNachname.HeaderText = "Nachname";
            colNachname.ToolTipText = "";
            colNachname.SortMode = DataGridViewColumnSortMode.Automatic;
            colNachname.Width = dgBenutzerColNachnameWidth;
            m_dgBenutzer.Columns.Add(colNachname);

            // Vorname-Spalte
            dgBenutzerX += dgBenutzerColNachnameWidth;

            DataGridViewTextBoxColumn colVorname = new System.Windows.Forms.DataGridViewTextBoxColumn();
            colVorname.ReadOnly = true;
            colVorname.ValueType = System.Type.GetType("System.String");
            colVorname.HeaderText = "Vorname";
            colVorname.ToolTipText = "";
            colVorname.SortMode = DataGridViewColumnSortMode.Automatic;
            colVorname.Width = dgBenutzerColVornameWidth;
            m_dgBenutzer.Columns.Add(colVorname);

            // Gruppen-Spalte
            dgBenutzerX += dgBenutzerColVornameWidth;

            m_colGruppe = new System.Windows.Forms.DataGridViewComboBoxColumn();
            m_colGruppe.Name = "GRUPPE";
            m_colGruppe.ValueType = System.Type.GetType("System.String");
            m_colGruppe.HeaderText = "Rechtegruppe";
            m_colGruppe.ToolTipText = "";
            // With DisplayStyle Nothing plus current-cell-only, a dropdown appears only in the
            // cell being edited; the others show plain text.
            m_colGruppe.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            m_colGruppe.DisplayStyleForCurrentCellOnly = true;
            m_colGruppe.SortMode = DataGridViewColumnSortMode.NotSortable;
            m_colGruppe.Width = dgBenutzerColGruppeWidth;
            m_dgBenutzer.Columns.Add(m_colGruppe);

            // Sicht-Spalte
            dgBenutzerX += dgBenutzerColGruppeWidth;

            m_colSicht = new System.Windows.Forms.DataGridViewComboBoxColumn();
            m_colSicht.Name = "SICHT";
            m_colSicht.ValueType = System.Type.GetType("System.String");
            m_colSicht.HeaderText = "Sicht";
            m_colSicht.ToolTipText = "";
            m_colSicht.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            m_colSicht.DisplayStyleForCurrentCellOnly = true;
            m_colSicht.SortMode = DataGridViewColumnSortMode.NotSortable;
            m_colSicht.Width = dgBenutzerColSichtWidth;
            m_dgBenutzer.Columns.Add(m_colSicht);

            // Standardprojekt-Spalte
            dgBenutzerX += dgBenutzerColSichtWidth;

            DataGridViewCheckBoxColumn colDefaultProject = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            colDefaultProject.Name = "STANDARDPROJEKT";
            colDefaultProject.ValueType = System.Type.GetType("System.Boolean");
            colDefaultProject.HeaderText = "ist Standardprojekt";
            colDefaultProject.ToolTipText = "";
            colDefaultProject.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            colDefaultProject.SortMode = DataGridViewColumnSortMode.NotSortable;
            colDefaultProject.Width = dgBenutzerColStandardprojektWidth;
            m_dgBenutzer.Columns.Add(colDefaultProject);

            // ID-Spalte
            dgBenutzerX += dgBenutzerColStandardprojektWidth;

            // The hidden ID column does not advance dgBenutzerX, so its width never counts towards
            // the grid width.
            DataGridViewTextBoxColumn colId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            colId.Name = "ID";
            colId.Visible = false;
            colId.ReadOnly = true;
            colId.ValueType = System.Type.GetType("System.String");
            colId.HeaderText = "BenutzerId";
            colId.ToolTipText = "";
            colId.SortMode = DataGridViewColumnSortMode.NotSortable;
            colId.Width = dgBenutzerColVornameWidth;
            m_dgBenutzer.Columns.Add(colId);

            // Werte in die ComboBox-Spalte der Gruppen schreiben
            foreach (Rechtegruppe grp in m_RechteGruppen)
            {
                // The items are plain group names, so a group cell's value is the chosen name
                // string.
                m_colGruppe.Items.Add(grp.m_GruppenName);
            }

            // Daten der Benutzer in das DataGrid schreiben
            foreach (Benutzer benutzer in m_NichtZugewieseneBenutzer)
            {
                // Values are matched to columns by position, so this order must follow the order
                // of Columns.Add above: 0 leaves both checkboxes unchecked, group and view start
                // empty, and the user id goes last into the hidden ID column.
                m_dgBenutzer.Rows.Add(0, benutzer.m_BenutzerName, benutzer.m_Nachname, benutzer.m_Vorname, "", "", 0, benutzer.m_BenutzerId);
            }

            // Group, view and default project start read-only on every row, leaving only the
            // selection checkbox editable.
            foreach (DataGridViewRow row in m_dgBenutzer.Rows)
            {
                row.Cells["GRUPPE"].ReadOnly = true;
                row.Cells["SICHT"].ReadOnly = true;
                row.Cells["STANDARDPROJEKT"].ReadOnly = true;
                row.DefaultCellStyle.BackColor = Color.White;
            }

            m_dgBenutzer.Location = new System.Drawing.Point(linkerOffsetForm, oberenOffsetForm);
            // 20 + 50 + 3 × 110 + 140 + 140 + 120 = 800, so the grid is 800 wide, a width that
            // includes the initial left offset.
            m_dgBenutzer.Width = dgBenutzerX;
            m_dgBenutzer.Height = dgBenutzerY;

            m_frmBenutzerAnpassen.Controls.Add(m_dgBenutzer);

            // Width 800 + 40 = 840 and height 490 + 40 + 60 + 10 = 600, leaving two rows plus gaps
            // under the grid for the buttons.
            FormBenutzerAnpassenBreite = m_dgBenutzer.Width + (2 * linkerOffsetForm);
            FormBenutzerAnpassenHoehe = m_dgBenutzer.Height + (2 * oberenOffsetForm) + (2 * i_ROW_HEIGHT) + (2 * zeilenAbstand);

            m_frmBenutzerAnpassen.ClientSize = new System.Drawing.Size(FormBenutzerAnpassenBreite, FormBenutzerAnpassenHoehe);

            // Button "OK"
            m_btnBenutzerZuordnenOK = new System.Windows.Forms.Button();
            m_btnBenutzerZuordnenOK.Text = "OK";
            // Integer division: 800 / 2 - 5 / 2 = 400 - 2 = 398. The top is 20 + 490 + 5 = 515,
            // directly below the grid.
            m_btnBenutzerZuordnenOK.Width = m_dgBenutzer.Width / 2 - spaltenAbstand / 2;
            m_btnBenutzerZuordnenOK.Height = i_ROW_HEIGHT;
            m_btnBenutzerZuordnenOK.Location = new Point(m_dgBenutzer.Location.X, m_dgBenutzer.Location.Y + m_dgBenutzer.Height + zeilenAbstand);
            m_btnBenutzerZuordnenOK.Click += delegate
            {
                // A false result from the assignment is reported as Abort, true as OK; either way
                // the form closes afterwards, which fires the position-saving handler.
                if (!this.BenutzerZuordnenAusfuehrenMehrfach())
                {
                    (m_frmBenutzerAnpassen).DialogResult = DialogResult.Abort;
                }
                else
                {
                    (m_frmBenutzerAnpassen).DialogResult = DialogResult.OK;
                }

                m_frmBenutzerAnpassen.Close();
            };
            m_frmBenutzerAnpassen.Controls.Add(m_btnBenutzerZuordnenOK);

            m_btnBenutzerZuordnenAbbrechen = new System.Windows.Forms.Button();
            m_btnBenutzerZuordnenAbbrechen.Text = "Abbrechen";
            m_btnBenutzerZuordnenAbbrechen.Width = m_btnBenutzerZuordnenOK.Width;
            m_btnBenutzerZuordnenAbbrechen.Height = m_btnBenutzerZuordnenOK.Height;
            // Stacked below OK at 515 + 30 + 5 = 550, so its bottom at 580 leaves 20 pixels to the
            // client bottom at 600.
            m_btnBenutzerZuordnenAbbrechen.Location = new Point(m_btnBenutzerZuordnenOK.Location.X,
                                                                m_btnBenutzerZuordnenOK.Location.Y + m_btnBenutzerZuordnenOK.Height +
                                                                zeilenAbstand);
            // Closes without setting DialogResult, so the Cancel value set at the start remains.
            m_btnBenutzerZuordnenAbbrechen.Click += delegate
            {
                m_frmBenutzerAnpassen.Close();
            };
            m_frmBenutzerAnpassen.Controls.Add(m_btnBenutzerZuordnenAbbrechen);

            // Logo in unteren Rechten Rand einfügen
            m_Logo = new PictureBox();
            m_Logo.Image = Properties.Resources.Pelleto_Sys3;
            m_Logo.Name = "pictureBox";
            // 2 × 30 + 5 = 65 square. Its left edge is 20 + 800 - 65 = 755 and its top is 515, so
            // it lines up with the grid's right edge and the OK button's top.
            m_Logo.Size = new System.Drawing.Size(2 * i_ROW_HEIGHT + spaltenAbstand, 2 * i_ROW_HEIGHT + spaltenAbstand);
            m_Logo.Location = new Point(m_dgBenutzer.Location.X + m_dgBenutzer.Width - m_Logo.Size.Width, m_dgBenutzer.Location.Y + m_dgBenutzer.Height + zeilenAbstand);
            m_Logo.SizeMode = PictureBoxSizeMode.CenterImage;
            m_Logo.TabStop = false;
            // This second assignment replaces the CenterImage set above, so the image is stretched
            // to 65 × 65.
            m_Logo.SizeMode = PictureBoxSizeMode.StretchImage;
            m_frmBenutzerAnpassen.Controls.Add(m_Logo);

            // Resizing Formular
            m_dgBenutzer.Anchor =  AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_btnBenutzerZuordnenOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            m_btnBenutzerZuordnenAbbrechen.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            m_Logo.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            // Position Formular laden
            DiensteAllgemein.FormPositionLesen(m_frmBenutzerAnpassen, (m_FormHaupt).m_DBParaKunde);

            // There is no failure path here; the value is always true.
            return true;
        }
    }
}
