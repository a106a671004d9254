/*
 * Loads users, projects, rights groups and views from the database into fields of RechteVwg and
 * builds the dialog that assigns a user to a project, rights group and view. Every query goes
 * through m_FormHaupt.m_DB.SQLAbfrage and is read from the single shared m_FormHaupt.m_DB.Reader,
 * so each method closes that reader before it issues the next query or returns. HoleProjekte fills
 * m_Projekte and, for each project, its groups (HoleRechtegruppen) and each group's views
 * (HoleSichten). The dialog's combo boxes read only that in-memory tree, so HoleProjekte must have
 * run before FormBenutzerAnpassenAufbauenProjekt opens the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace syneVo
{
    public partial class RechteVwg
    {
        /// <summary>
        /// Reads the project assignment row for m_ProjektBenutzerId, then the user's name fields,
        /// into a new m_AktuellerBenutzer; returns false if either query fails or finds no row, and
        /// reads only the first row of each.
        /// </summary>
        private bool HoleBenutzereigenschaften()
        {
            // Single quotes are doubled so the id stays inside the SQL string literal; a null id
            // becomes an empty string.
            string sSQL = string.Format("SELECT BenutzerId, GruppenId, SichtId, IstStandardprojekt FROM T_Projekte_Benutzer WHERE ProjektBenutzerId = '{0}'", (m_ProjektBenutzerId ?? "").Replace("'", "''"));

            if (!m_FormHaupt.m_DB.SQLAbfrage(sSQL))
            {
                // The reader is closed on every exit path because the shared reader must be free
                // for the next query.
                m_FormHaupt.m_DB.Reader.Close();
                return false;
            }

            if (!m_FormHaupt.m_DB.Reader.HasRows)
            {
                m_FormHaupt.m_DB.Reader.Close();
                return false;
            }

            // m_AktuellerBenutzer is replaced only after the assignment query has found a row, so
            // an unknown id leaves the previous user in place.
            m_AktuellerBenutzer = new Benutzer();

            if (m_FormHaupt.m_DB.Reader.Read())
            {
                // The CheckBox serves only to hold the IstStandardprojekt flag; it is never added
                // to a form here.
                m_AktuellerBenutzer.m_chkStandardprojekt = new CheckBox();

                m_AktuellerBenutzer.m_BenutzerId = m_FormHaupt.m_DB.Reader["BenutzerId"].ToString().Trim();
                m_AktuellerBenutzer.m_RechtegruppenId = m_FormHaupt.m_DB.Reader["GruppenId"].ToString().Trim();
                m_AktuellerBenutzer.m_Sicht = m_FormHaupt.m_DB.Reader["SichtId"].ToString().Trim();
                m_AktuellerBenutzer.m_chkStandardprojekt.Checked = Convert.ToBoolean(m_FormHaupt.m_DB.Reader["IstStandardprojekt"]);
            }

            m_FormHaupt.m_DB.Reader.Close();

            // The second query depends on m_BenutzerId from the first, so the two must run in this
            // order.
            sSQL = string.Format("SELECT BenutzerName, Nachname, Vorname FROM T_Benutzer WHERE BenutzerId = '{0}'", (m_AktuellerBenutzer.m_BenutzerId ?? "").Replace("'", "''"));

            if (!m_FormHaupt.m_DB.SQLAbfrage(sSQL))
            {
                m_FormHaupt.m_DB.Reader.Close();
                return false;
            }

            if (!m_FormHaupt.m_DB.Reader.HasRows)
            {
                m_FormHaupt.m_DB.Reader.Close();
                return false;
            }

            if (m_FormHaupt.m_DB.Reader.Read())
            {
                m_AktuellerBenutzer.m_BenutzerName = m_FormHaupt.m_DB.Reader["BenutzerName"].ToString().Trim();
                m_AktuellerBenutzer.m_Nachname = m_FormHaupt.m_DB.Reader["Nachname"].ToString().Trim();
                m_AktuellerBenutzer.m_Vorname = m_FormHaupt.m_DB.Reader["Vorname"].ToString().Trim();
            }

            m_FormHaupt.m_DB.Reader.Close();

            return true;
        }

        /// <summary>
        /// Fills m_AlleBenutzer with every user and m_NichtZugewieseneBenutzer with those that have
        /// no row for m_ProjektId in T_Projekte_Benutzer. Both lists are cleared first, so repeated
        /// calls do not accumulate entries.
        /// </summary>
        private bool HoleNichtZugewieseneBenutzer()
        {
            if (m_AlleBenutzer != null)
            {
                m_AlleBenutzer.Clear();
            }
            else
            {
                m_AlleBenutzer = new List<Benutzer>();
            }

            if (m_NichtZugewieseneBenutzer != null)
            {
                m_NichtZugewieseneBenutzer.Clear();
            }
            else
            {
                m_NichtZugewieseneBenutzer = new List<Benutzer>();
            }

            string sSQL = string.Format("SELECT BenutzerId, BenutzerName, Nachname, Vorname FROM T_Benutzer ORDER BY Nachname, Vorname, BenutzerName");

            if (!m_FormHaupt.m_DB.SQLAbfrage(sSQL))
            {
                m_FormHaupt.m_DB.Reader.Close();
                return false;
            }

            // No users at all counts as success; both lists stay empty.
            if (!m_FormHaupt.m_DB.Reader.HasRows)
            {
                m_FormHaupt.m_DB.Reader.Close();
                return true;
            }

            while (m_FormHaupt.m_DB.Reader.Read())
            {
                Benutzer Benutzer = new Benutzer();

                Benutzer.m_BenutzerId = m_FormHaupt.m_DB.Reader["BenutzerId"].ToString().Trim();
                Benutzer.m_BenutzerName = m_FormHaupt.m_DB.Reader["BenutzerName"].ToString().Trim();
                Benutzer.m_Nachname = m_FormHaupt.m_DB.Reader["Nachname"].ToString().Trim();
                Benutzer.m_Vorname = m_FormHaupt.m_DB.Reader["Vorname"].ToString().Trim();

                m_AlleBenutzer.Add(Benutzer);
            }

            m_FormHaupt.m_DB.Reader.Close();

            // If this second query fails, m_AlleBenutzer is already filled while the unassigned
            // list is still empty, and false is returned.
            sSQL = string.Format("SELECT BenutzerId FROM T_Projekte_Benutzer WHERE ProjektId = '{0}'", (m_ProjektId ?? "").Replace("'", "''"));

            if (!m_FormHaupt.m_DB.SQLAbfrage(sSQL))
            {
                m_FormHaupt.m_DB.Reader.Close();
                return false;
            }

            List<string> BenutzerId = new List<string>();

            if (m_FormHaupt.m_DB.Reader.HasRows)
            {
                while (m_FormHaupt.m_DB.Reader.Read())
                {
                    BenutzerId.Add(m_FormHaupt.m_DB.Reader["BenutzerId"].ToString().Trim());
                }
            }

            m_FormHaupt.m_DB.Reader.Close();

            // Comparison is exact on the trimmed id text. Example: users A, B and C with only B
            // assigned to the project leave A and C, still in name order, in
            // m_NichtZugewieseneBenutzer.
            foreach (Benutzer Benutzer in m_AlleBenutzer)
            {
                if (!BenutzerId.Contains(Benutzer.m_BenutzerId))
                {
                    m_NichtZugewieseneBenutzer.Add(Benutzer);
                }
            }

            return true;
        }

        /// <summary>
        /// Replaces the contents of m_VorhandeneBenutzer with the ids of users assigned to the
        /// given project; a project without users is success with an empty list.
        /// </summary>
        private bool HoleBenutzer(string ProjektId)
        {
            if (m_VorhandeneBenutzer != null)
            {
                m_VorhandeneBenutzer.Clear();
            }
            else
            {
                m_VorhandeneBenutzer = new List<string>();
            }

            string sSQL = string.Format("SELECT BenutzerId FROM T_Projekte_Benutzer WHERE ProjektId = '{0}'", (ProjektId ?? "").Replace("'", "''"));

            if (!m_FormHaupt.m_DB.SQLAbfrage(sSQL))
            {
                m_FormHaupt.m_DB.Reader.Close();
                return false;
            }

            if (!m_FormHaupt.m_DB.Reader.HasRows)
            {
                m_FormHaupt.m_DB.Reader.Close();
                return true;
            }

            while (m_FormHaupt.m_DB.Reader.Read())
            {
                m_VorhandeneBenutzer.Add(m_FormHaupt.m_DB.Reader["BenutzerId"].ToString().Trim());
            }

            m_FormHaupt.m_DB.Reader.Close();

            return true;
        }

        /// <summary>
        /// Loads the rights groups of one project, ordered by name, into the caller's list. The
        /// list is passed by ref so that a null list, such as a fresh Projekt.m_RechteGruppen
        /// field, can be replaced by a new one.
        /// </summary>
        private bool HoleRechtegruppen(string ProjektId,
                                       ref List<Rechtegruppe> RechteGruppen)
        {
            if (RechteGruppen != null)
            {
                RechteGruppen.Clear();
            }
            else
            {
                RechteGruppen = new List<Rechtegruppe>();
            }

            string sSQL = string.Format("SELECT GruppenId, GruppenName FROM T_Rechte_Gruppen WHERE ProjektId = '{0}' ORDER BY GruppenName", (ProjektId ?? "").Replace("'", "''"));

            if (!m_FormHaupt.m_DB.SQLAbfrage(sSQL))
            {
                m_FormHaupt.m_DB.Reader.Close();
                return false;
            }

            // An empty result counts as success and leaves the list empty.
            if (!m_FormHaupt.m_DB.Reader.HasRows)
            {
                m_FormHaupt.m_DB.Reader.Close();
                return true;
            }

            while (m_FormHaupt.m_DB.Reader.Read())
            {
                Rechtegruppe Rechtegruppe = new Rechtegruppe();

                Rechtegruppe.m_GruppenId = m_FormHaupt.m_DB.Reader["GruppenId"].ToString().Trim();
                Rechtegruppe.m_GruppenName = m_FormHaupt.m_DB.Reader["GruppenName"].ToString().Trim();

                RechteGruppen.Add(Rechtegruppe);

            }

            m_FormHaupt.m_DB.Reader.Close();

            return true;
        }

        /// <summary>
        /// Builds the in-memory tree used by the project dialog: all projects ordered by name, each
        /// with its rights groups, each group with its views.
        /// </summary>
        private bool HoleProjekte()
        {
            if (m_Projekte != null)
            {
                m_Projekte.Clear();
            }
            else
            {
                m_Projekte = new List<Projekt>();
            }

            string sSQL = string.Format("SELECT ProjektId, ProjektName FROM T_Projekte ORDER BY ProjektName");

            if (!m_FormHaupt.m_DB.SQLAbfrage(sSQL))
            {
                m_FormHaupt.m_DB.Reader.Close();
                return false;
            }

            if (!m_FormHaupt.m_DB.Reader.HasRows)
            {
                m_FormHaupt.m_DB.Reader.Close();
                return true;
            }

            while (m_FormHaupt.m_DB.Reader.Read())
            {
                Projekt Projekt = new Projekt();

                Projekt.m_ProjektId = m_FormHaupt.m_DB.Reader["ProjektId"].ToString().Trim();
                Projekt.m_ProjektName = m_FormHaupt.m_DB.Reader["ProjektName"].ToString().Trim();

                m_Projekte.Add(Projekt);
            }

            // The reader must be closed before the loop, because HoleRechtegruppen and HoleSichten
            // reuse the same shared reader.
            m_FormHaupt.m_DB.Reader.Close();

            foreach (Projekt Projekt in m_Projekte)
            {
                // Stops at the first project whose groups cannot be loaded; later projects then
                // keep whatever groups they had.
                if (!HoleRechtegruppen(Projekt.m_ProjektId, ref Projekt.m_RechteGruppen))
                {
                    return false;
                }

                foreach (Rechtegruppe RG in Projekt.m_RechteGruppen)
                {
                    // HoleSichten returns null when its query fails, and that null is stored as
                    // is; the dialog treats a null view list as empty.
                    RG.m_Sichten = HoleSichten(RG, Projekt.m_ProjektId);
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the views a rights group may use: an empty list for a null group or no rows, and
        /// null if the query fails.
        /// </summary>
        private List<Sicht> HoleSichten(Rechtegruppe Gruppe, string ProjektId)
        {
            List<Sicht> Sichten = new List<Sicht>();

            if (Gruppe == null)
            {
                return Sichten;
            }

            // The normal query keeps views of the group's project that have a
            // T_Rechte_Gruppen_Rechte entry of type 'Sichten' for this group with Wert = -1. The
            // group id is wrapped in curly braces before it is placed in all three '{0}' spots,
            // and ORDER BY 1 sorts by SichtName.
            string sSQL = string.Format(
                             @"
SELECT DISTINCT
  s.SichtName,
  s.SichtId
FROM
  T_Sichten s
  LEFT JOIN (SELECT * FROM T_Rechte_Gruppen_Rechte rgr WHERE rgr.RechteArt = 'Sichten' AND rgr.GruppenId IN ( '{0}' )) rgr ON s.SichtId = rgr.RechteId
WHERE
  s.ProjektId IN (SELECT DISTINCT rgr.ProjektId FROM T_Rechte_Gruppen rgr WHERE 1 = 1 AND rgr.GruppenId IN ( '{0}' ))
  AND rgr.Wert = -1
  AND rgr.GruppenId IN ( '{0}' )
ORDER BY
  1
",
                "{" + (Gruppe.m_GruppenId ?? "").Replace("'", "''") + "}"
            );

            // Alle Sichten des Projekts [i.d.R. für 'Administratoren']:
            if (Gruppe.m_GruppenName.ToUpper().Trim() == "ADMINISTRATOR")
            {
                // For a group named Administrator (any case, surrounding spaces ignored) the
                // rights table is bypassed and every view of ProjektId is returned.
                sSQL = string.Format(
                          @"
SELECT DISTINCT
  s.SichtName,
  s.SichtId
FROM
  T_Sichten s
WHERE
  s.ProjektId IN ('{0}')
ORDER BY
  1
"
                          , (ProjektId ?? "").Replace("'", "''"));
            }

            if (!m_FormHaupt.m_DB.SQLAbfrage(sSQL))
            {
                m_FormHaupt.m_DB.Reader.Close();
                return null;
            }

            if (!m_FormHaupt.m_DB.Reader.HasRows)
            {
                m_FormHaupt.m_DB.Reader.Close();
                return Sichten;
            }

            while (m_FormHaupt.m_DB.Reader.Read())
            {
                Sicht Sicht = new Sicht();

                Sicht.m_SichtId = m_FormHaupt.m_DB.Reader["SichtId"].ToString().Trim();
                Sicht.m_SichtName = m_FormHaupt.m_DB.Reader["SichtName"].ToString().Trim();

                Sichten.Add(Sicht);
            }

            m_FormHaupt.m_DB.Reader.Close();

            return Sichten;
        }

        /// <summary>
        /// Returns the first group in m_RechteGruppen whose id (fgIstId true) or name (false)
        /// equals the text exactly, or null if none does. This searches the class-level list, not
        /// the groups stored under each Projekt.
        /// </summary>
        private Rechtegruppe GibGruppe(string Gruppe, bool fgIstId)
        {
            foreach (Rechtegruppe RG in m_RechteGruppen)
            {
                if (fgIstId)
                {
                    if (RG.m_GruppenId != Gruppe)
                    {
                        continue;
                    }

                    return RG;
                }

                if (RG.m_GruppenName != Gruppe)
                {
                    continue;
                }

                return RG;
            }

            return null;
        }


        /// <summary>
        /// fgProjekt takes precedence over fgEinzeln, and fgUpdate is passed on only to the
        /// single-user variant.
        /// </summary>
        private bool FormBenutzerAnpassenAufbauen(bool fgProjekt, bool fgEinzeln, bool fgUpdate)
        {
            if (fgProjekt)
            {
                return FormBenutzerAnpassenAufbauenProjekt();
            }

            if (fgEinzeln)
            {
                return FormBenutzerAnpassenAufbauenEinzeln(fgUpdate);
            }
            else
            {
                return FormBenutzerAnpassenAufbauenMehrfach();
            }
        }

        /// <summary>
        /// Builds and shows a modeless dialog for picking a project, a rights group, a view and the
        /// standard-project flag from m_Projekte. OK hands the selection to
        /// BenutzerZuordnenAusfuehrenProjekt. The method always returns true.
        /// </summary>
        private bool FormBenutzerAnpassenAufbauenProjekt()
        {
            // Pixel sizes: the groupbox values are overwritten once the real sizes are known,
            // verAb is the gap between label and editor, and compHeight is the gap between rows.
            int gbHeigth = 235;
            int gbWidth = 785;
            int leftGb = 20;
            int topGb = 20;
            int verAb = 5;
            int compHeight = 5;
            int labelWidth = 100;
            int compWidth = 600;
            int chkWidth = 30;
            int btnHeigth = 30;

            m_frmBenutzerAnpassen = new Form();
            // The window position is saved when the form closes and read back after it is shown.
            m_frmBenutzerAnpassen.FormClosing += (s, e) => { DiensteAllgemein.FormPositionSchreiben(m_frmBenutzerAnpassen, m_FormHaupt.m_DBParaKunde); };
            // Cancel is the default, so closing with Abbrechen or the window's close box reports
            // Cancel; only the OK button sets another result.
            m_frmBenutzerAnpassen.DialogResult = DialogResult.Cancel;
            m_frmBenutzerAnpassen.Name = "FormRechteVwgBenutzerZuordnenProjekt";
            m_frmBenutzerAnpassen.ShowIcon = false;
            m_frmBenutzerAnpassen.MinimizeBox = false;
            m_frmBenutzerAnpassen.MaximizeBox = false;
            m_frmBenutzerAnpassen.StartPosition = FormStartPosition.CenterScreen;
            m_frmBenutzerAnpassen.FormBorderStyle = FormBorderStyle.Sizable;
            m_frmBenutzerAnpassen.SizeGripStyle = SizeGripStyle.Show;
            m_frmBenutzerAnpassen.Text = "Benutzer zuordnen";

            // The form is shown before its controls exist, and the layout below is built on the
            // visible form.
            m_frmBenutzerAnpassen.Show();
            DiensteAllgemein.FormPositionLesen(m_frmBenutzerAnpassen, m_FormHaupt.m_DBParaKunde);

            m_gbAnpassen = new GroupBox();

            m_gbAnpassen.Text = "";
            m_gbAnpassen.Location = new Point(leftGb, topGb);

            m_frmBenutzerAnpassen.Controls.Add(m_gbAnpassen);

            Label lblProjekt = new Label();

            lblProjekt.Width = labelWidth;
            lblProjekt.Text = "Projekt";
            lblProjekt.TextAlign = ContentAlignment.MiddleLeft;
            // Each row puts its label at leftGb and its editor to the right at label X + 100 + 5,
            // which is 125 with the current values; rows are stacked with a compHeight gap.
            lblProjekt.Location = new Point(leftGb, topGb);

            m_gbAnpassen.Controls.Add(lblProjekt);

            m_cbProjekt = new DevExpress.XtraEditors.ComboBoxEdit();
            m_cbProjekt.Properties.Buttons[0].Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Down;
            m_cbProjekt.Properties.DropDownRows = 25;
            m_cbProjekt.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            m_cbProjekt.Properties.LookAndFeel.UseWindowsXPTheme = true;
            m_cbProjekt.Properties.PopupSizeable = true;
            m_cbProjekt.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
            m_cbProjekt.Width = compWidth;
            m_cbProjekt.Location = new Point(lblProjekt.Location.X + lblProjekt.Width + verAb, lblProjekt.Location.Y);

            m_gbAnpassen.Controls.Add(m_cbProjekt);

            // The label and the editor are both set to the smaller of their two heights, so each
            // row has one common height.
            if (lblProjekt.Height > m_cbProjekt.Height)
            {
                lblProjekt.Height = m_cbProjekt.Height;
            }
            else
            {
                m_cbProjekt.Height = lblProjekt.Height;
            }

            Label lblRechtgruppe = new Label();

            lblRechtgruppe.Width = labelWidth;
            lblRechtgruppe.Text = "Rechtgruppe";
            lblRechtgruppe.TextAlign = ContentAlignment.MiddleLeft;
            lblRechtgruppe.Location = new Point(leftGb, m_cbProjekt.Location.Y + m_cbProjekt.Height + compHeight);

            m_gbAnpassen.Controls.Add(lblRechtgruppe);

            m_cbGruppe = new DevExpress.XtraEditors.ComboBoxEdit();
            m_cbGruppe.Properties.Buttons[0].Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Down;
            m_cbGruppe.Properties.DropDownRows = 25;
            m_cbGruppe.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            m_cbGruppe.Properties.LookAndFeel.UseWindowsXPTheme = true;
            m_cbGruppe.Properties.PopupSizeable = true;
            m_cbGruppe.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
            m_cbGruppe.Width = compWidth;
            m_cbGruppe.Location = new Point(lblRechtgruppe.Location.X + lblRechtgruppe.Width + verAb, lblRechtgruppe.Location.Y);

            m_gbAnpassen.Controls.Add(m_cbGruppe);

            if (lblRechtgruppe.Height > m_cbGruppe.Height)
            {
                lblRechtgruppe.Height = m_cbGruppe.Height;
            }
            else
            {
                m_cbGruppe.Height = lblRechtgruppe.Height;
            }

            Label lblSicht = new Label();

            lblSicht.Width = labelWidth;
            lblSicht.Text = "Sicht";
            lblSicht.TextAlign = ContentAlignment.MiddleLeft;
            lblSicht.Location = new Point(leftGb, m_cbGruppe.Location.Y + m_cbGruppe.Height + compHeight);

            m_gbAnpassen.Controls.Add(lblSicht);

            m_cbSicht = new DevExpress.XtraEditors.ComboBoxEdit();
            m_cbSicht.Properties.Buttons[0].Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Down;
            m_cbSicht.Properties.DropDownRows = 25;
            m_cbSicht.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            m_cbSicht.Properties.LookAndFeel.UseWindowsXPTheme = true;
            m_cbSicht.Properties.PopupSizeable = true;
            m_cbSicht.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
            m_cbSicht.Width = compWidth;
            m_cbSicht.Location = new Point(lblSicht.Location.X + lblSicht.Width + verAb, lblSicht.Location.Y);

            m_gbAnpassen.Controls.Add(m_cbSicht);

            if (lblSicht.Height > m_cbSicht.Height)
            {
                lblSicht.Height = m_cbSicht.Height;
            }
            else
            {
                m_cbSicht.Height = lblSicht.Height;
            }

            Label lblstd = new Label();

            lblstd.Width = labelWidth;
            lblstd.Text = "ist Standardprojekt";
            lblstd.TextAlign = ContentAlignment.MiddleLeft;
            lblstd.Location = new Point(leftGb, m_cbSicht.Location.Y + m_cbSicht.Height + compHeight);

            m_gbAnpassen.Controls.Add(lblstd);

            m_chkStandardprojekt = new CheckBox();

            m_chkStandardprojekt.CheckAlign = ContentAlignment.MiddleCenter;
            m_chkStandardprojekt.Width = chkWidth;
            m_chkStandardprojekt.Location = new Point(lblstd.Location.X + lblstd.Width + verAb, lblstd.Location.Y);

            m_gbAnpassen.Controls.Add(m_chkStandardprojekt);

            if (lblstd.Height > m_chkStandardprojekt.Height)
            {
                lblstd.Height = m_chkStandardprojekt.Height;
            }
            else
            {
                m_chkStandardprojekt.Height = lblstd.Height;
            }

            // These handlers are attached before the project list is filled, so selecting the
            // first project below cascades into filling and selecting groups and then views.
            m_cbProjekt.SelectedIndexChanged += (s, e) =>
            {
                if (m_cbProjekt.SelectedIndex > -1)
                {
                    m_cbGruppe.Enabled = true;

                    // The group list is rebuilt from the first project whose name equals the combo
                    // text, so duplicate project names resolve to the first one.
                    m_cbGruppe.Properties.Items.Clear();

                    foreach (Projekt P in m_Projekte)
                    {
                        if (P.m_ProjektName != m_cbProjekt.Text)
                        {
                            continue;
                        }

                        foreach (Rechtegruppe RG in P.m_RechteGruppen)
                        {
                            m_cbGruppe.Properties.Items.Add(RG.m_GruppenName);
                        }

                        break;
                    }
                }

                // Selecting the first group fires the group handler, which refills the views.
                if (m_cbGruppe.Properties.Items.Count > 0)
                {
                    m_cbGruppe.SelectedIndex = 0;
                    m_cbGruppe.Text = m_cbGruppe.Properties.Items[0].ToString();
                }
            };

            m_cbGruppe.SelectedIndexChanged += (s, e) =>
            {
                // The current view text is remembered before the list is cleared, so the same view
                // can be selected again if the new group also offers it.
                string sIdx = m_cbSicht.Text;

                if (m_cbGruppe.SelectedIndex > -1)
                {
                    m_cbSicht.Enabled = true;

                    m_cbSicht.Properties.Items.Clear();

                    // An empty first entry lets the user pick no view, and it is the default when
                    // the previous view is not found.
                    m_cbSicht.Properties.Items.Add("");

                    m_cbSicht.SelectedIndex = 0;

                    foreach (Projekt P in m_Projekte)
                    {
                        if (P.m_ProjektName != m_cbProjekt.Text)
                        {
                            continue;
                        }

                        foreach (Rechtegruppe RG in P.m_RechteGruppen)
                        {
                            if (RG.m_GruppenName != m_cbGruppe.Text)
                            {
                                continue;
                            }

                            foreach (Sicht Sicht in RG.m_Sichten ?? new List<Sicht>())
                            {
                                m_cbSicht.Properties.Items.Add(Sicht.m_SichtName);
                            }

                            break;
                        }

                        break;
                    }
                }

                // Example: the previous view "Lager" appears as the third entry after the empty
                // one, so index 2 is selected; if the name is missing, index 0 (empty) remains
                // selected.
                if (m_cbSicht.Properties.Items.Count > 0)
                {
                    for (int i = 0; i < m_cbSicht.Properties.Items.Count; i++)
                    {
                        if (m_cbSicht.Properties.Items[i].ToString() == sIdx)
                        {
                            m_cbSicht.SelectedIndex = i;
                            m_cbSicht.Text = m_cbSicht.Properties.Items[i].ToString();
                        }
                    }
                }
            };

            foreach (Projekt P in m_Projekte)
            {
                m_cbProjekt.Properties.Items.Add(P.m_ProjektName);
            }

            if (m_cbProjekt.Properties.Items.Count > 0)
            {
                m_cbProjekt.SelectedIndex = 0;
                m_cbProjekt.Text = m_cbProjekt.Properties.Items[0].ToString();
            }

            // The groupbox is sized to its contents plus one margin. With the current values its
            // width is 125 + 600 + 20 = 745, and the form's client width becomes 745 + 40 = 785.
            m_gbAnpassen.Height = (m_chkStandardprojekt.Location.Y + m_chkStandardprojekt.Height) + topGb;
            m_gbAnpassen.Width = (m_cbProjekt.Location.X + m_cbProjekt.Width) + leftGb;

            // The client height adds the top and bottom margins, two button rows and two gaps to
            // the groupbox height, which is 110 pixels more than the groupbox.
            gbHeigth = (m_gbAnpassen.Height) + 2 * topGb + 2 * btnHeigth + 2 * compHeight;
            gbWidth = (m_gbAnpassen.Width) + 2 * leftGb;

            m_btnBenutzerZuordnenOK = new Button();
            m_btnBenutzerZuordnenOK.Text = "OK";
            // Integer division gives 745 / 2 - 5 / 2 = 372 - 2 = 370 pixels for the button width.
            m_btnBenutzerZuordnenOK.Width = (m_gbAnpassen.Width / 2) - (verAb / 2);
            m_btnBenutzerZuordnenOK.Height = btnHeigth;
            m_btnBenutzerZuordnenOK.Location = new Point(m_gbAnpassen.Location.X, m_gbAnpassen.Location.Y + m_gbAnpassen.Height + compHeight);
            m_btnBenutzerZuordnenOK.Click += (s, e) =>
            {
                // The result is Abort if the assignment fails and OK if it succeeds; in both cases
                // the form is closed.
                if (!BenutzerZuordnenAusfuehrenProjekt())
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

            m_btnBenutzerZuordnenAbbrechen = new Button();
            m_btnBenutzerZuordnenAbbrechen.Text = "Abbrechen";
            m_btnBenutzerZuordnenAbbrechen.Width = m_btnBenutzerZuordnenOK.Width;
            m_btnBenutzerZuordnenAbbrechen.Height = m_btnBenutzerZuordnenOK.Height;
            // Abbrechen sits directly below OK, and together they span 30 + 5 + 30 = 65 pixels.
            m_btnBenutzerZuordnenAbbrechen.Location = new Point(m_btnBenutzerZuordnenOK.Location.X, m_btnBenutzerZuordnenOK.Location.Y + m_btnBenutzerZuordnenOK.Height + compHeight);
            m_btnBenutzerZuordnenAbbrechen.Click += (s, e) =>
            {
                m_frmBenutzerAnpassen.Close();
            };

            m_frmBenutzerAnpassen.Controls.Add(m_btnBenutzerZuordnenAbbrechen);

            m_Logo = new PictureBox();
            m_Logo.Image = syneVo.Properties.Resources.Pelleto_Sys3;
            m_Logo.Name = "pictureBox";
            // The logo is a square of 2 * 30 + 5 = 65 pixels, as tall as both buttons,
            // right-aligned with the groupbox at the top edge of the OK button.
            m_Logo.Size = new Size((2 * btnHeigth) + compHeight, (2 * btnHeigth) + compHeight);
            m_Logo.Location = new Point(m_gbAnpassen.Location.X + m_gbAnpassen.Width - m_Logo.Size.Width, m_gbAnpassen.Location.Y + m_gbAnpassen.Height + compHeight);
            m_Logo.SizeMode = PictureBoxSizeMode.CenterImage;
            m_Logo.TabStop = false;
            m_Logo.SizeMode = PictureBoxSizeMode.StretchImage;

            m_frmBenutzerAnpassen.Controls.Add(m_Logo);

            m_frmBenutzerAnpassen.ClientSize = new Size(gbWidth, gbHeigth);

            // The minimum height equals the maximum height, so the form can only be resized
            // horizontally. The minimum width is 370 + 20 + 65 + 40 = 495, which keeps the OK
            // button and the logo from overlapping.
            int formMinHeight = m_frmBenutzerAnpassen.Height;
            int formMinWidth = (m_btnBenutzerZuordnenOK.Width) + leftGb + m_Logo.Width + (2 * leftGb);

            m_frmBenutzerAnpassen.MinimumSize = new Size(formMinWidth, formMinHeight);
            m_frmBenutzerAnpassen.MaximumSize = new Size(Int32.MaxValue, formMinHeight);

            // Anchors are set only after the final ClientSize, so the computed layout becomes the
            // baseline that later resizing stretches from; the editors widen to the right and the
            // logo follows the bottom-right corner.
            m_Logo.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            m_gbAnpassen.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_cbProjekt.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_cbGruppe.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_cbSicht.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            // The stored position is read again now that the sizes and size limits are final.
            DiensteAllgemein.FormPositionLesen(m_frmBenutzerAnpassen, m_FormHaupt.m_DBParaKunde);


            return true;
        }
    }
}
