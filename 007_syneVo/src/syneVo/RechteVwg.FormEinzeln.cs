/*
 * Builds a modeless dialog at runtime for assigning a user to a rights group and a view (Sicht) in
 * the current project, or, when fgUpdate is true, for editing an existing user's assignment. It
 * lays out labelled rows, OK and cancel buttons and a logo by arithmetic on fixed margins. It
 * wires two handlers: choosing a group reloads the view list through HoleSichten, and choosing a
 * user enables OK. Data comes from the fields m_RechteGruppen, m_AktuellerBenutzer,
 * m_NichtZugewieseneBenutzer and m_ProjektId, and OK passes control to
 * BenutzerZuordnenAusfuehrenEinzeln and records its result in the form's DialogResult. The window
 * position is read through DiensteAllgemein after showing and again after sizing, and it is
 * written back on closing.
 */
using System.Collections.Generic;
using System;
using syneVo.Properties;
using DevExpress.XtraEditors;
using System.Windows.Forms;
using syvaVio;
using System.Drawing;
using DevExpress.XtraGrid;

namespace syneVo
{
    public partial class RechteVwg
    {
        /// <summary>
        /// Builds and shows the dialog. fgUpdate chooses edit mode, with the current user fixed, or
        /// assignment mode, where the user is picked from the unassigned users. The created
        /// controls are kept in fields so the handlers below can still reach them after this method
        /// returns.
        /// </summary>
        private bool FormBenutzerAnpassenAufbauenEinzeln(bool fgUpdate)
        {
            // Both start values are overwritten from the measured group box before they are used.
            // With the widths below, the computed width comes out as 785 again.
            int icontrolBarHeight = 235;
            int icontrolBarWidth = 785;
            int PositionAnfangX = 20;
            int PositionAnfangY = 20;
            // These are the gaps between a label and its editor, and between stacked rows and
            // buttons.
            int LabelPositionAbstandHorizontal = 5;
            int LabelPositionAbstandVertikal = 5;
            int LabelFormellabelwidth = 100;
            int LabelWidth = 600;
            int Buttonwidth = 30;
            int Buttonheight = 30;

            m_frmBenutzerAnpassen = new System.Windows.Forms.Form();
            // Closing through either button or the window's close box runs this handler, so the
            // window position is saved on every close.
            m_frmBenutzerAnpassen.FormClosing += delegate (object sender, FormClosingEventArgs e)
                {
                    DiensteAllgemein.FormPositionSchreiben(m_frmBenutzerAnpassen, m_FormHaupt.m_DBParaKunde);
                };
            // Starts as Cancel so that closing through Abbrechen or the title bar leaves Cancel in
            // place. Only the OK handler replaces it, with OK or Abort.
            m_frmBenutzerAnpassen.DialogResult = DialogResult.Cancel;
            m_frmBenutzerAnpassen.Text = (fgUpdate ? "Benutzer bearbeiten" : "Benutzer zuordnen");
            m_frmBenutzerAnpassen.Name = (fgUpdate ? "FormRechteVwgBenutzerBearbeiten" : "FormRechteVwgBenutzerEinzelnZuordnen");
            m_frmBenutzerAnpassen.ShowIcon = false;
            m_frmBenutzerAnpassen.MinimizeBox = false;
            m_frmBenutzerAnpassen.MaximizeBox = false;
            m_frmBenutzerAnpassen.StartPosition = FormStartPosition.CenterScreen;
            m_frmBenutzerAnpassen.FormBorderStyle = FormBorderStyle.Sizable;
            m_frmBenutzerAnpassen.SizeGripStyle = SizeGripStyle.Show;
            m_frmBenutzerAnpassen.Text = (fgUpdate ? "Benutzer bearbeiten" : "Benutzer zuordnen");
            // The form is shown modelessly before any controls exist, and FormPositionLesen runs
            // right away. It is called again at the end, once the size has been computed.
            m_frmBenutzerAnpassen.Show();
            DiensteAllgemein.FormPositionLesen(m_frmBenutzerAnpassen, m_FormHaupt.m_DBParaKunde);

            #region FormGroup
            // The group box holds all four rows. It starts at (20,20) on the form, and its first
            // row also starts at (20,20) inside it, so the same margin is applied twice.
            m_gbAnpassen = new System.Windows.Forms.GroupBox();
            m_gbAnpassen.Text = "";
            m_gbAnpassen.Location = new System.Drawing.Point(PositionAnfangX, PositionAnfangY);
            m_frmBenutzerAnpassen.Controls.Add(m_gbAnpassen);

            System.Windows.Forms.Label lab = new System.Windows.Forms.Label();
            lab.Width = LabelFormellabelwidth;
            lab.Text = "Benutzer";
            lab.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lab.Location = new System.Drawing.Point(PositionAnfangX, PositionAnfangY);
            m_gbAnpassen.Controls.Add(lab);

            #region Benutzer
            m_cbBenutzer = new DevExpress.XtraEditors.ComboBoxEdit();
            m_cbBenutzer.Properties.Buttons[0].Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Combo;
            m_cbBenutzer.Properties.DropDownRows = 25; //ungerade zahl, evtl 33
            m_cbBenutzer.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            m_cbBenutzer.Properties.LookAndFeel.UseWindowsXPTheme = true;
            m_cbBenutzer.Properties.PopupSizeable = true;
            // With the text editor disabled, entries can only be picked from the list and cannot
            // be typed.
            m_cbBenutzer.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            m_cbBenutzer.Width = LabelWidth;
            // Editors start at label X plus label width plus gap, which is 20 + 100 + 5 = 125
            // inside the group box, and every row uses this same column.
            m_cbBenutzer.Location = new System.Drawing.Point(lab.Location.X + lab.Width + LabelPositionAbstandHorizontal, lab.Location.Y);
            m_gbAnpassen.Controls.Add(m_cbBenutzer);

            // Label and editor are both set to the smaller of their two heights so the row stays
            // level. For example, a 23-pixel label next to a 20-pixel editor both end at 20. The
            // next row's Y is taken from this final editor height.
            if (lab.Height > m_cbBenutzer.Height)
            {
                lab.Height = m_cbBenutzer.Height;
            }
            else
            {
                m_cbBenutzer.Height = lab.Height;
            }
            #endregion

            System.Windows.Forms.Label labGruppe = new System.Windows.Forms.Label();
            labGruppe.Width = LabelFormellabelwidth;
            labGruppe.Text = "Rechtgruppe";
            labGruppe.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // Each row starts below the bottom of the previous editor plus the 5-pixel vertical
            // gap.
            labGruppe.Location = new System.Drawing.Point(PositionAnfangX, m_cbBenutzer.Location.Y + m_cbBenutzer.Height + LabelPositionAbstandVertikal);
            m_gbAnpassen.Controls.Add(labGruppe);

            #region Gruppe
            m_cbGruppe = new DevExpress.XtraEditors.ComboBoxEdit();
            m_cbGruppe.Properties.Buttons[0].Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Combo;
            m_cbGruppe.Properties.DropDownRows = 25; //ungerade zahl, evtl 33
            m_cbGruppe.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            m_cbGruppe.Properties.LookAndFeel.UseWindowsXPTheme = true;
            m_cbGruppe.Properties.PopupSizeable = true;
            m_cbGruppe.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            m_cbGruppe.Width = LabelWidth;
            m_cbGruppe.Location = new System.Drawing.Point(labGruppe.Location.X + labGruppe.Width + LabelPositionAbstandHorizontal, labGruppe.Location.Y);
            m_gbAnpassen.Controls.Add(m_cbGruppe);

            if (labGruppe.Height > m_cbGruppe.Height)
            {
                labGruppe.Height = m_cbGruppe.Height;
            }
            else
            {
                m_cbGruppe.Height = labGruppe.Height;
            }
            #endregion

            System.Windows.Forms.Label labSicht = new System.Windows.Forms.Label();
            labSicht.Width = LabelFormellabelwidth;
            labSicht.Text = "Sicht";
            labSicht.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            labSicht.Location = new System.Drawing.Point(PositionAnfangX, m_cbGruppe.Location.Y + m_cbGruppe.Height + LabelPositionAbstandVertikal);
            m_gbAnpassen.Controls.Add(labSicht);

            #region Sicht
            m_cbSicht = new DevExpress.XtraEditors.ComboBoxEdit();
            m_cbSicht.Properties.Buttons[0].Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Combo;
            m_cbSicht.Properties.DropDownRows = 25; //ungerade zahl, evtl 33
            m_cbSicht.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            m_cbSicht.Properties.LookAndFeel.UseWindowsXPTheme = true;
            m_cbSicht.Properties.PopupSizeable = true;
            m_cbSicht.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            m_cbSicht.Width = LabelWidth;
            m_cbSicht.Location = new System.Drawing.Point(labSicht.Location.X + labSicht.Width + LabelPositionAbstandHorizontal, labSicht.Location.Y);
            m_gbAnpassen.Controls.Add(m_cbSicht);

            if (labSicht.Height > m_cbSicht.Height)
            {
                labSicht.Height = m_cbSicht.Height;
            }
            else
            {
                m_cbSicht.Height = labSicht.Height;
            }
            #endregion

            System.Windows.Forms.Label labStandard = new System.Windows.Forms.Label();
            labStandard.Width = LabelFormellabelwidth;
            labStandard.Text = "ist Standardprojekt";
            labStandard.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            labStandard.Location = new System.Drawing.Point(PositionAnfangX, m_cbSicht.Location.Y + m_cbSicht.Height + LabelPositionAbstandVertikal);
            m_gbAnpassen.Controls.Add(labStandard);

            #region Standardprojekt
            m_chkStandardprojekt = new CheckBox();
            m_chkStandardprojekt.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            m_chkStandardprojekt.Width = Buttonwidth;
            m_chkStandardprojekt.Location = new Point(labStandard.Location.X + labStandard.Width + LabelPositionAbstandHorizontal, labStandard.Location.Y);
            m_gbAnpassen.Controls.Add(m_chkStandardprojekt);

            // The checkbox row uses the same height levelling; the box itself is only 30 pixels
            // wide, with the check centred.
            if (labStandard.Height > m_chkStandardprojekt.Height)
            {
                labStandard.Height = m_chkStandardprojekt.Height;
            }
            else
            {
                m_chkStandardprojekt.Height = labStandard.Height;
            }
            #endregion

            #region Events
            // Registered before the group list is filled, so selecting the first group further
            // down already fires it and builds the first view list. In edit mode, selecting the
            // stored group can fire it again.
            m_cbGruppe.SelectedIndexChanged += delegate (object sender, EventArgs e)
            {
                // The current view text is captured before the list is cleared, so the same view
                // name can be reselected if the new group offers it.
                string sSelected = m_cbSicht.Text;
                if (m_cbGruppe.SelectedIndex > -1)
                {
                    m_cbSicht.Enabled = true;
                    m_cbSicht.Properties.Items.Clear();
                    // An empty first entry is selected by default, so a group with no views, or a
                    // null list, still leaves a valid selection.
                    m_cbSicht.Properties.Items.Add("");
                    m_cbSicht.SelectedIndex = 0;

                    // Here the group is resolved from the combo text with the flag false. Edit
                    // mode below resolves it from the stored id with true.
                    List<Sicht> lsicht = HoleSichten(GibGruppe(m_cbGruppe.Text, false), m_ProjektId);
                    if (lsicht != null)
                    {
                        foreach (Sicht Element in lsicht)
                        {
                            m_cbSicht.Properties.Items.Add(Element.m_SichtName);
                        }
                    }
                }
                // This reselection also runs when no group is selected; the old list is then kept.
                // The loop has no break, so with duplicate names the last match wins. For example,
                // previous view "A" and new list "", "B", "A" gives index 2; if "A" is missing,
                // index 0 (empty) stays.
                if (m_cbSicht.Properties.Items.Count > 0)
                {
                    for (int i = 0; i < m_cbSicht.Properties.Items.Count; i++)
                    {
                        if (m_cbSicht.Properties.Items[i].ToString() == sSelected)
                        {
                            m_cbSicht.SelectedIndex = i;
                            m_cbSicht.Text = m_cbSicht.Properties.Items[i].ToString();
                        }
                    }
                }
            };
            #endregion

            #endregion

            #region Inhalt

            #region Füllen combobox rechtegruppe
            // Groups are listed in m_RechteGruppen order, and later lookups match on their names.
            foreach (Rechtegruppe rg in m_RechteGruppen)
            {
                m_cbGruppe.Properties.Items.Add(rg.m_GruppenName);
            }
            // Selecting index 0 fires the group handler, which fills the view list for the first
            // group. With no groups, both lists stay empty.
            if (m_cbGruppe.Properties.Items.Count > 0)
            {
                m_cbGruppe.SelectedIndex = 0;
                m_cbGruppe.Text = m_cbGruppe.Properties.Items[0].ToString();
            }
            #endregion

            if (fgUpdate)
            {
                // The display text has the form "Nachname, Vorname (BenutzerName)". The comma
                // appears only when both names are non-blank, and Trim removes a leading space
                // otherwise. For example, an empty Nachname with Vorname "V" and user name "u"
                // gives "V (u)", and both names empty gives "(u)".
                string sBenutzer = (m_AktuellerBenutzer.m_Nachname + ((!string.IsNullOrWhiteSpace(m_AktuellerBenutzer.m_Nachname) && !string.IsNullOrWhiteSpace(m_AktuellerBenutzer.m_Vorname)) ? ", " : "") + m_AktuellerBenutzer.m_Vorname + " (" + m_AktuellerBenutzer.m_BenutzerName + ")").Trim();
                m_cbBenutzer.Properties.Items.Add(sBenutzer);
                // In edit mode the user is fixed: the only entry is selected and the combo is
                // disabled. The user handler is attached only later, so it does not run for this
                // selection, and OK is simply left enabled below.
                m_cbBenutzer.SelectedIndex = 0;
                m_cbBenutzer.Text = m_cbBenutzer.Properties.Items[0].ToString();
                m_cbBenutzer.Enabled = false;

                // The stored group is looked up by id and then matched against the combo by name.
                // Selecting it makes the view list belong to that group before the stored view is
                // searched for.
                Rechtegruppe rg = GibGruppe(m_AktuellerBenutzer.m_RechtegruppenId, true);
                for (int i = 0; i < m_cbGruppe.Properties.Items.Count; i++)
                {
                    if (rg.m_GruppenName == m_cbGruppe.Properties.Items[i].ToString())
                    {
                        m_cbGruppe.SelectedIndex = i;
                        m_cbGruppe.Text = m_cbGruppe.Properties.Items[i].ToString();
                        break;
                    }
                }

                // Like the handler, this loop skips a null result from HoleSichten for the stored
                // group.
                List<Sicht> LSicht = HoleSichten(rg, m_ProjektId);
                Sicht si = null;
                // The stored view id is first mapped to a view of this group, and that view's name
                // is then searched for in the combo. If either step finds nothing, the empty entry
                // stays selected.
                foreach (Sicht Element in LSicht ?? new List<Sicht>())
                {
                    if (Element.m_SichtId == m_AktuellerBenutzer.m_Sicht)
                    {
                        si = Element;
                        break;
                    }
                }
                if (si != null)
                {
                    for (int i = 0; i < m_cbSicht.Properties.Items.Count; i++)
                    {
                        if (si.m_SichtName == m_cbSicht.Properties.Items[i].ToString())
                        {
                            m_cbSicht.SelectedIndex = i;
                            m_cbSicht.Text = m_cbSicht.Properties.Items[i].ToString();
                            break;
                        }
                    }
                }
                // The Standardprojekt flag is copied from the checked state of the stored user's
                // checkbox.
                m_chkStandardprojekt.Checked = m_AktuellerBenutzer.m_chkStandardprojekt.Checked;
            }
            else if (m_NichtZugewieseneBenutzer != null)
            {
                foreach (Benutzer bearbeiten in m_NichtZugewieseneBenutzer)
                {
                    string sBenutzer = (bearbeiten.m_Nachname + ((!string.IsNullOrWhiteSpace(bearbeiten.m_Nachname) && !string.IsNullOrWhiteSpace(bearbeiten.m_Vorname)) ? ", " : "") + bearbeiten.m_Vorname + " (" + bearbeiten.m_BenutzerName + ")").Trim();
                    m_cbBenutzer.Properties.Items.Add(sBenutzer);
                }
            }

            // Attached after the list is filled, this handler enables OK once a user is picked
            // while a group is selected. Changing only the group does not run it.
            m_cbBenutzer.SelectedIndexChanged += delegate (object sender, EventArgs e)
            {
                if (m_cbGruppe.SelectedIndex > -1)
                {
                    m_btnBenutzerZuordnenOK.Enabled = true;
                }
                else
                {
                    m_btnBenutzerZuordnenOK.Enabled = false;
                }
            };
            #endregion

            // The group box is sized to enclose the last row and the editor column with a 20-pixel
            // margin: its width is 125 + 600 + 20 = 745, and its height is the checkbox bottom
            // plus 20.
            m_gbAnpassen.Height = m_chkStandardprojekt.Location.Y + m_chkStandardprojekt.Height + PositionAnfangY;
            m_gbAnpassen.Width = m_cbBenutzer.Location.X + m_cbBenutzer.Width + PositionAnfangX;
            // Client height adds the top margin, the group box, two 5-pixel gaps, two 30-pixel
            // buttons and a bottom margin. For example, a 150-pixel group box gives 150 + 40 + 60
            // + 10 = 260. Client width is 745 + 40 = 785.
            icontrolBarHeight = m_gbAnpassen.Height + 2 * PositionAnfangY + 2 * Buttonheight + 2 * LabelPositionAbstandVertikal;
            icontrolBarWidth = m_gbAnpassen.Width + 2 * PositionAnfangX;

            #region btnNeuAnlegenOk
            m_btnBenutzerZuordnenOK = new Button();
            // Only assignment mode starts with OK disabled, because edit mode already has a user
            // and a group chosen.
            if (!fgUpdate)
            {
                m_btnBenutzerZuordnenOK.Enabled = false;
            }
            m_btnBenutzerZuordnenOK.Text = "OK";
            // The width is half the group box minus half a gap, using integer division: 745 / 2 -
            // 5 / 2 = 372 - 2 = 370.
            m_btnBenutzerZuordnenOK.Width = m_gbAnpassen.Width / 2 - LabelPositionAbstandHorizontal / 2;
            m_btnBenutzerZuordnenOK.Height = Buttonheight;
            m_btnBenutzerZuordnenOK.Location = new Point(m_gbAnpassen.Location.X, m_gbAnpassen.Location.Y + m_gbAnpassen.Height + LabelPositionAbstandVertikal);
            // OK records Abort when BenutzerZuordnenAusfuehrenEinzeln returns false and OK
            // otherwise, then closes the form in both cases.
            m_btnBenutzerZuordnenOK.Click += delegate (object sender, EventArgs e)
            {
                if (!BenutzerZuordnenAusfuehrenEinzeln(fgUpdate))
                {
                    m_frmBenutzerAnpassen.DialogResult = DialogResult.Abort;
                }
                else
                {
                    m_frmBenutzerAnpassen.DialogResult = DialogResult.OK;
                }
                m_frmBenutzerAnpassen.Close();
            };
            m_frmBenutzerAnpassen.Controls.Add(m_btnBenutzerZuordnenOK);
            #endregion

            #region btnNeuAnlegenAbbrechen
            m_btnBenutzerZuordnenAbbrechen = new Button();
            m_btnBenutzerZuordnenAbbrechen.Text = "Abbrechen";
            m_btnBenutzerZuordnenAbbrechen.Width = m_btnBenutzerZuordnenOK.Width;
            m_btnBenutzerZuordnenAbbrechen.Height = m_btnBenutzerZuordnenOK.Height;
            // Cancel sits below OK with the same size. Its handler only closes the form, so
            // DialogResult stays Cancel.
            m_btnBenutzerZuordnenAbbrechen.Location = new Point(m_btnBenutzerZuordnenOK.Location.X, m_btnBenutzerZuordnenOK.Location.Y + m_btnBenutzerZuordnenOK.Height + LabelPositionAbstandVertikal);
            m_btnBenutzerZuordnenAbbrechen.Click += delegate (object sender, EventArgs e)
            {
                m_frmBenutzerAnpassen.Close();
            };
            m_frmBenutzerAnpassen.Controls.Add(m_btnBenutzerZuordnenAbbrechen);
            #endregion

            #region Logo
            m_Logo = new PictureBox();
            m_Logo.Image = Resources.Cosl_Sys3;
            m_Logo.Name = "pictureBox";
            // The logo is a square of 2 * 30 + 5 = 65 pixels, the height of the two stacked
            // buttons with their gap. It is right-aligned with the group box at the buttons' top,
            // and the later StretchImage setting is the one in effect.
            m_Logo.Size = new System.Drawing.Size(2 * Buttonheight + LabelPositionAbstandVertikal, 2 * Buttonheight + LabelPositionAbstandVertikal);
            m_Logo.Location = new System.Drawing.Point(m_gbAnpassen.Location.X + m_gbAnpassen.Width - m_Logo.Size.Width, m_gbAnpassen.Location.Y + m_gbAnpassen.Height + LabelPositionAbstandVertikal);
            m_Logo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            m_Logo.TabStop = false;
            m_Logo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            m_frmBenutzerAnpassen.Controls.Add(m_Logo);
            #endregion

            // The client size is set after all children are placed with absolute coordinates, and
            // while they still have the default top-left anchor. If the right anchors were set
            // first, this resize would stretch or move those controls.
            m_frmBenutzerAnpassen.ClientSize = new System.Drawing.Size(icontrolBarWidth, icontrolBarHeight);

            // Minimum and maximum height are both set to the resulting outer height, so the form
            // can only be resized in width. The minimum width is 370 + 20 + 65 + 40 = 495.
            int iMinHeight = m_frmBenutzerAnpassen.Height;
            int iMinWidth = m_btnBenutzerZuordnenOK.Width + PositionAnfangX + m_Logo.Width + 2 * PositionAnfangX;
            m_frmBenutzerAnpassen.MinimumSize = new Size(iMinWidth, iMinHeight);
            m_frmBenutzerAnpassen.MaximumSize = new Size(Int32.MaxValue, iMinHeight);

            // Anchors are set after sizing, so later width changes stretch the group box and its
            // three combos and keep the logo at the bottom right. The buttons keep their place.
            m_Logo.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_gbAnpassen.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_cbBenutzer.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_cbGruppe.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_cbSicht.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            // This second read comes after the size and its limits are in place, so whatever it
            // applies is not overwritten by the sizing above.
            DiensteAllgemein.FormPositionLesen(m_frmBenutzerAnpassen, m_FormHaupt.m_DBParaKunde);

            // Always returns true; the dialog's outcome is reported only through the form's
            // DialogResult.
            return true;
        }
    }
}
