/*
 * Maintains the rights database through m_DB. It deletes projects with all dependent rows in one
 * transaction per project, and builds SQL lists that assign users to projects and runs them via
 * m_SQLs and SQLsAusfuehren. Grid event handlers keep each row's rights group, view and
 * default-project cells consistent. It also moves the stored paths of project views to a new
 * common folder by recreating the views, and replaces stored passwords with Base64 hashes. Shared
 * members such as m_SQLs, m_ProjektId and m_DBMapGuideAdmin are set right before the helpers that
 * read them; PfadeAnpassen restores m_ProjektId afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SYVELIO;

namespace syneVo
{
    /// <summary>
    /// Fehlende Teile der AKS-Rechteverwaltung, aus ihren Aufrufern geschrieben: Projekte löschen, Benutzer Projekten
    /// zuordnen (einzeln, mehrfach, nach Projekt), Pfade der Projekt-Verknüpfungen anpassen, Kennwörter verschlüsseln.
    /// </summary>
    public partial class RechteVwg
    {
        #region Projekte löschen

        /// <summary>
        /// Löscht alle Einträge eines Projekts aus der Rechte-Datenbank db: Sichten mit Themenpfaden, Themen, Rechtegruppen
        /// mit ihren Rechten und Anmerkungsgruppen, Benutzerzuordnungen, Parameter, Express-Ebenen, die Views des Projekts
        /// und das Projekt selbst. Alles in einer Transaktion.
        /// </summary>
        private bool ProjektLoeschen(string ProjektId, ref DBFactory db, bool fgExport)
        {
            // The id is trimmed and escaped once and reused in every statement. The log message
            // shows the untrimmed ProjektId.
            string id = SQLText(ProjektId.Trim());

            // Views des Projekts (V_SachdatenTabellen_…, V_Themen_…, V_Sichten_…)
            var views = new List<string>();
            // The view names must be read before the statements run, because T_ViewPfade itself is
            // emptied for this project later on.
            if (!db.SQLAbfrage(string.Format("SELECT ViewName FROM T_ViewPfade WHERE ProjektId = '{0}'", id)))
            {
                return false;
            }
            while (db.Reader.Read())
            {
                views.Add(db.Reader["ViewName"].ToString().Trim());
            }
            // The reader is closed before any action statement runs on the same db.
            db.Reader.Close();

            // Order matters: views are dropped first, then child rows before their parents. The
            // Themenpfade and group-rights deletes select through T_Sichten and T_Rechte_Gruppen,
            // so deleting those parents earlier would make the subqueries find nothing and leave
            // the child rows behind. T_Projekte comes last.
            var sqls = new List<string>();
            foreach (string view in views)
            {
                // View names come from T_ViewPfade and are quoted with backticks.
                sqls.Add(string.Format("DROP VIEW `{0}`", view));
            }
            sqls.Add(string.Format("DELETE FROM T_ViewPfade WHERE ProjektId = '{0}'", id));
            sqls.Add(string.Format("DELETE FROM T_Sichten_Themenpfade WHERE SichtId IN (SELECT DISTINCT SichtId FROM T_Sichten WHERE ProjektId = '{0}')", id));
            sqls.Add(string.Format("DELETE FROM T_Sichten WHERE ProjektId = '{0}'", id));
            sqls.Add(string.Format("DELETE FROM T_Themen WHERE ProjektId = '{0}'", id));
            // Only annotation assignments at level 'Rechtegruppe' are removed; other levels are
            // untouched.
            sqls.Add(string.Format("DELETE FROM T_Anmerkung_Gruppen_Zuweisung WHERE Ebene = 'Rechtegruppe' AND ObjektId IN (SELECT DISTINCT GruppenId FROM T_Rechte_Gruppen WHERE ProjektId = '{0}')", id));
            sqls.Add(string.Format("DELETE FROM T_Rechte_Gruppen_Rechte WHERE GruppenId IN (SELECT DISTINCT GruppenId FROM T_Rechte_Gruppen WHERE ProjektId = '{0}')", id));
            sqls.Add(string.Format("DELETE FROM T_Rechte_Gruppen WHERE ProjektId = '{0}'", id));
            sqls.Add(string.Format("DELETE FROM T_Projekte_Benutzer WHERE ProjektId = '{0}'", id));
            sqls.Add(string.Format("DELETE FROM T_Projekte_Parameter WHERE ProjektId = '{0}'", id));
            sqls.Add(string.Format("DELETE FROM T_Express_Ebene WHERE ProjektId = '{0}'", id));
            sqls.Add(string.Format("DELETE FROM T_Projekte WHERE ProjektId = '{0}'", id));

            // In the shown code, fgExport changes only the log text.
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Information, string.Format("      \t  Lösche Projekt {0}{1}", ProjektId, fgExport ? " (Export)" : ""));
            }

            // The first failing statement aborts the transaction, so a project is either removed
            // completely or not at all.
            db.TransaktionBeginnen();
            foreach (string sql in sqls)
            {
                if (!db.SQLAktion(sql))
                {
                    db.TransaktionAbbrechen();
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Löschen des Projektes {0}: {1}", ProjektId, db.AusStatus));
                    }
                    return false;
                }
            }
            db.TransaktionBeenden();
            return true;
        }

        /// <summary>
        /// Sonderfunktion "Projekte komplett loeschen": gewählte Projekte mit allen Einträgen aus der Rechte-Datenbank löschen.
        /// </summary>
        public bool ProjekteLoeschen()
        {
            if (!HoleProjekte())
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Holen der Projekte!");
                return false;
            }
            // An empty project list is not an error and returns true.
            if (m_Projekte.Count == 0)
            {
                SYVELIO.MeldungsFenster.Zeigen("Keine Projekte vorhanden!");
                return true;
            }

            // The dialog is built in code. The list items are added in m_Projekte order, so a
            // checked index maps directly to m_Projekte[i].
            List<Projekt> auswahl;
            using (var form = new Form { Text = "Projekte komplett löschen", StartPosition = FormStartPosition.CenterScreen, Size = new Size(420, 460), ShowIcon = false, MinimizeBox = false, MaximizeBox = false })
            {
                var liste = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
                foreach (Projekt p in m_Projekte) liste.Items.Add(p.m_ProjektName);
                var panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
                panel.Controls.Add(new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel });
                panel.Controls.Add(new Button { Text = "Löschen", DialogResult = DialogResult.OK });
                form.Controls.Add(liste);
                form.Controls.Add(panel);
                // Cancel counts as success. The selection is read inside the using block, before
                // the form is disposed.
                if (form.ShowDialog() != DialogResult.OK) return true;
                auswahl = liste.CheckedIndices.Cast<int>().Select(i => m_Projekte[i]).ToList();
            }
            if (auswahl.Count == 0) return true;

            // The default button is No, so Enter does not delete.
            if (MessageBox.Show(string.Format("Sollen die Projekte\r\n\r\n{0}\r\n\r\nmit allen Rechten, Sichten und Benutzerzuordnungen gelöscht werden?", string.Join("\r\n", auswahl.Select(p => p.m_ProjektName))),
                "Projekte löschen", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                return true;
            }

            // Each project gets its own transaction. A failure stops the loop, but projects
            // deleted before it stay deleted.
            foreach (Projekt p in auswahl)
            {
                if (!ProjektLoeschen(p.m_ProjektId, ref m_DB, false))
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Löschen des Projektes '{0}'!", p.m_ProjektName));
                    return false;
                }
            }
            m_FormHaupt.cmTabelleNeuLaden(null, null);
            return true;
        }

        #endregion

        #region Benutzer zuordnen

        /// <summary>
        /// Schreibt die Zuordnung eines Benutzers zu einem Projekt (Rechtegruppe, Sicht, Standardprojekt) in
        /// T_Projekte_Benutzer: eine vorhandene Zuordnung (projektBenutzerId) wird geändert, sonst ersetzt.
        /// </summary>
        private void ProjektBenutzerSQLs(List<string> sqls, string projektId, string benutzerId, Rechtegruppe gruppe, string sichtName, bool fgStandardprojekt, string projektBenutzerId)
        {
            // The group becomes a quoted escaped id or the SQL literal NULL. The view is looked up
            // by name among that group's views; an empty or unknown name gives NULL.
            string gruppenId = gruppe != null ? "'" + SQLText(gruppe.m_GruppenId) + "'" : "NULL";
            Sicht sicht = (gruppe != null && gruppe.m_Sichten != null) ? gruppe.m_Sichten.FirstOrDefault(s => s.m_SichtName == sichtName) : null;
            string sichtId = sicht != null ? "'" + SQLText(sicht.m_SichtId) + "'" : "NULL";

            // Nur ein Standardprojekt je Benutzer
            if (fgStandardprojekt)
            {
                // All default flags of the user are cleared first, so after the next statement at
                // most this assignment is the default project.
                sqls.Add(string.Format("UPDATE T_Projekte_Benutzer SET IstStandardprojekt = false WHERE BenutzerId = '{0}'", SQLText(benutzerId)));
            }

            if (!string.IsNullOrEmpty(projektBenutzerId))
            {
                // fgStandardprojekt.ToString() yields True or False, used directly as the SQL
                // literal.
                sqls.Add(string.Format("UPDATE T_Projekte_Benutzer SET GruppenId = {0}, SichtId = {1}, IstStandardprojekt = {2} WHERE ProjektBenutzerId = '{3}'",
                    gruppenId, sichtId, fgStandardprojekt.ToString(), SQLText(projektBenutzerId)));
                return;
            }

            // Without an existing row id, any assignment of this user to this project is deleted
            // and a new one is inserted. A repeated assignment therefore replaces the old row
            // instead of duplicating it. The new id has the form {GUID in upper case}.
            sqls.Add(string.Format("DELETE FROM T_Projekte_Benutzer WHERE ProjektId = '{0}' AND BenutzerId = '{1}'", SQLText(projektId), SQLText(benutzerId)));
            sqls.Add(string.Format("INSERT INTO T_Projekte_Benutzer (ProjektBenutzerId,ProjektId,BenutzerId,GruppenId,SichtId,IstStandardprojekt) VALUES('{0}','{1}','{2}',{3},{4},{5})",
                "{" + Guid.NewGuid().ToString().ToUpper() + "}", SQLText(projektId), SQLText(benutzerId), gruppenId, sichtId, fgStandardprojekt.ToString()));
        }

        /// <summary>
        /// m_SQLs is the list SQLsAusfuehren runs, so it must be set just before that call.
        /// </summary>
        private bool ProjektBenutzerSchreiben(List<string> sqls)
        {
            m_SQLs = sqls;
            if (!SQLsAusfuehren())
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Zuordnen der Benutzer!\r\nAlle Transaktionen zurückgesetzt.");
                return false;
            }
            m_FormHaupt.cmTabelleNeuLaden(null, null);
            return true;
        }

        /// <summary>
        /// OK im Dialog "Benutzer zuordnen" (Mehrfachauswahl): die angekreuzten Benutzer dem Projekt zuordnen.
        /// </summary>
        private bool BenutzerZuordnenAusfuehrenMehrfach()
        {
            // Only checked rows are used. A checked row without a valid group stops everything
            // before any statement runs, so nothing is written.
            var sqls = new List<string>();
            foreach (DataGridViewRow zeile in m_dgBenutzer.Rows)
            {
                if (!Convert.ToBoolean(zeile.Cells["UEBERNEHMEN"].Value)) continue;

                string gruppenName = Convert.ToString(zeile.Cells["GRUPPE"].Value);
                Rechtegruppe gruppe = m_RechteGruppen.FirstOrDefault(g => g.m_GruppenName == gruppenName);
                if (gruppe == null)
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Bitte wählen Sie eine Rechtegruppe für den Benutzer '{0}'!", zeile.Cells[1].Value));
                    return false;
                }
                // Passing null as projektBenutzerId selects the delete-and-insert path for every
                // row.
                ProjektBenutzerSQLs(sqls, m_ProjektId, Convert.ToString(zeile.Cells["ID"].Value), gruppe, Convert.ToString(zeile.Cells["SICHT"].Value),
                    Convert.ToBoolean(zeile.Cells["STANDARDPROJEKT"].Value), null);
            }
            // With no checked rows, nothing is written and the result is success.
            if (sqls.Count == 0) return true;
            return ProjektBenutzerSchreiben(sqls);
        }

        /// <summary>
        /// OK im Dialog "Benutzer zuordnen" (ein Benutzer): neue Zuordnung oder (fgUpdate) die bestehende ändern.
        /// </summary>
        private bool BenutzerZuordnenAusfuehrenEinzeln(bool fgUpdate)
        {
            // The group is matched by its displayed name against the loaded rights groups.
            Rechtegruppe gruppe = m_RechteGruppen.FirstOrDefault(g => g.m_GruppenName == m_cbGruppe.Text);
            if (gruppe == null)
            {
                SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie eine Rechtegruppe!");
                return false;
            }

            string benutzerId;
            if (fgUpdate)
            {
                benutzerId = m_AktuellerBenutzer.m_BenutzerId;
            }
            else
            {
                // die Auswahl zeigt die Benutzer in der Reihenfolge der Liste ("Nachname, Vorname (Anmeldename)")
                Benutzer benutzer = m_cbBenutzer.SelectedIndex > -1 ? m_NichtZugewieseneBenutzer[m_cbBenutzer.SelectedIndex] : null;
                if (benutzer == null)
                {
                    SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie einen Benutzer!");
                    return false;
                }
                benutzerId = benutzer.m_BenutzerId;
            }

            var sqls = new List<string>();
            // Only an update passes m_ProjektBenutzerId, which changes the existing row; a new
            // assignment passes null and replaces any earlier one.
            ProjektBenutzerSQLs(sqls, m_ProjektId, benutzerId, gruppe, m_cbSicht.Text, m_chkStandardprojekt.Checked, fgUpdate ? m_ProjektBenutzerId : null);
            return ProjektBenutzerSchreiben(sqls);
        }

        /// <summary>
        /// OK im Dialog "Benutzer zuordnen" (nach Projekt): die im Raster gewählten Benutzer dem gewählten Projekt zuordnen.
        /// </summary>
        private bool BenutzerZuordnenAusfuehrenProjekt()
        {
            // Unlike the other two variants, group and view come from the chosen project, not from
            // m_RechteGruppen. A project without a group list also ends in the "select a group"
            // message.
            Projekt projekt = m_Projekte.FirstOrDefault(p => p.m_ProjektName == m_cbProjekt.Text);
            if (projekt == null)
            {
                SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie ein Projekt!");
                return false;
            }
            Rechtegruppe gruppe = projekt.m_RechteGruppen?.FirstOrDefault(g => g.m_GruppenName == m_cbGruppe.Text);
            if (gruppe == null)
            {
                SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie eine Rechtegruppe!");
                return false;
            }

            var sqls = new List<string>();
            foreach (string benutzerId in m_BenutzerIds)
            {
                // Ids are brought into the braced form used in T_Projekte_Benutzer. Example:
                // "ab12-…" becomes "{AB12-…}". An id that already starts with "{" is kept
                // unchanged, including its case.
                string id = benutzerId.StartsWith("{") ? benutzerId : "{" + benutzerId.ToUpper() + "}";
                ProjektBenutzerSQLs(sqls, projekt.m_ProjektId, id, gruppe, m_cbSicht.Text, m_chkStandardprojekt.Checked, null);
            }
            return ProjektBenutzerSchreiben(sqls);
        }

        /// <summary>
        /// Häkchen "übernehmen": erst dann sind Rechtegruppe, Sicht und Standardprojekt der Zeile bearbeitbar.
        /// </summary>
        private void dgBenutzer_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Only clicks on the checkbox column in data rows are handled.
            if (e.RowIndex < 0 || m_dgBenutzer.Columns[e.ColumnIndex].Name != "UEBERNEHMEN") return;

            // Without CommitEdit, the cell would still hold the value from before the click while
            // this handler runs.
            m_dgBenutzer.CommitEdit(DataGridViewDataErrorContexts.Commit);
            DataGridViewRow zeile = m_dgBenutzer.Rows[e.RowIndex];
            bool uebernehmen = Convert.ToBoolean(zeile.Cells["UEBERNEHMEN"].Value);

            zeile.Cells["GRUPPE"].ReadOnly = !uebernehmen;
            zeile.Cells["SICHT"].ReadOnly = !uebernehmen;
            zeile.Cells["STANDARDPROJEKT"].ReadOnly = !uebernehmen;
            zeile.DefaultCellStyle.BackColor = uebernehmen ? m_HellBlau : Color.White;
            // Unchecking clears group, view and default flag, so a later check starts from an
            // empty row.
            if (!uebernehmen)
            {
                zeile.Cells["GRUPPE"].Value = "";
                zeile.Cells["SICHT"].Value = "";
                zeile.Cells["STANDARDPROJEKT"].Value = false;
            }
        }

        /// <summary>
        /// Vor dem Bearbeiten: die Gruppe merken bzw. die Sichten der gewählten Gruppe zur Auswahl stellen.
        /// </summary>
        private void dgBenutzer_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            if (e.RowIndex < 0) return;
            DataGridViewRow zeile = m_dgBenutzer.Rows[e.RowIndex];
            string spalte = m_dgBenutzer.Columns[e.ColumnIndex].Name;

            // The group before editing is kept in m_GruppeVorEdit for the comparison in
            // dgBenutzer_CellEndEdit.
            if (spalte == "GRUPPE")
            {
                m_GruppeVorEdit = Convert.ToString(zeile.Cells["GRUPPE"].Value);
            }
            else if (spalte == "SICHT")
            {
                // The view list is rebuilt for the row's current group, with "" as the first entry
                // for no view.
                var zelle = (DataGridViewComboBoxCell)zeile.Cells["SICHT"];
                string gruppenName = Convert.ToString(zeile.Cells["GRUPPE"].Value);
                Rechtegruppe gruppe = m_RechteGruppen.FirstOrDefault(g => g.m_GruppenName == gruppenName);
                string wert = Convert.ToString(zelle.Value);
                zelle.Items.Clear();
                zelle.Items.Add("");
                if (gruppe != null && gruppe.m_Sichten != null)
                {
                    foreach (Sicht sicht in gruppe.m_Sichten) zelle.Items.Add(sicht.m_SichtName);
                }
                // A combo cell whose value is not among its items raises a DataError in the grid,
                // so a value from another group is reset to "".
                if (!zelle.Items.Contains(wert)) zelle.Value = "";
            }
        }

        /// <summary>
        /// Nach dem Bearbeiten: eine andere Gruppe macht die gewählte Sicht ungültig.
        /// </summary>
        private void dgBenutzer_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || m_dgBenutzer.Columns[e.ColumnIndex].Name != "GRUPPE") return;
            DataGridViewRow zeile = m_dgBenutzer.Rows[e.RowIndex];
            m_GruppeNachEdit = Convert.ToString(zeile.Cells["GRUPPE"].Value);
            // Changing the group clears the view, because views belong to one group.
            if (m_GruppeNachEdit != m_GruppeVorEdit)
            {
                zeile.Cells["SICHT"].Value = "";
            }
        }

        #endregion

        #region Pfade der Projekt-Verknüpfungen

        /// <summary>
        /// Sonderfunktion "Projekt-Verknüpfungen anpassen": prüft die Verknüpfungen der Projekte und passt die Pfade an.
        /// </summary>
        public bool ProjektVerknuepfungenAnpassen()
        {
            // Only the result "FEHLER" is treated as failure here. PfadeAnpassen(null) then asks
            // the user for the new folder.
            string ergebnis = PruefeVerknuepfungen();
            if (ergebnis == "FEHLER")
            {
                SYVELIO.MeldungsFenster.Zeigen("Projektverknüpfungen konnten nicht ermittelt werden!");
                return false;
            }
            return PfadeAnpassen(null);
        }

        /// <summary>
        /// Ersetzt in den Pfaden der Views aller Projekte (T_ViewPfade) den gemeinsamen Ordner durch neuerPfad und legt die
        /// Views neu an. Ohne neuerPfad wird er abgefragt (vorbelegt mit dem bisherigen gemeinsamen Ordner).
        /// </summary>
        public bool PfadeAnpassen(string neuerPfad)
        {
            // Paths are split on both '\' and '/' so that mixed separators compare segment by
            // segment.
            m_Views = new List<ViewPfad>();
            if (!m_DB.SQLAbfrage("SELECT ViewName, Pfad, ProjektId FROM T_ViewPfade ORDER BY ProjektId, ViewName"))
            {
                return false;
            }
            while (m_DB.Reader.Read())
            {
                var v = new ViewPfad
                {
                    m_View = m_DB.Reader["ViewName"].ToString().Trim(),
                    m_Pfad = m_DB.Reader["Pfad"].ToString().Trim(),
                    m_ProjektId = m_DB.Reader["ProjektId"].ToString().Trim()
                };
                v.m_Pfadstruktur = v.m_Pfad.Split('\\', '/');
                m_Views.Add(v);
            }
            m_DB.Reader.Close();
            if (m_Views.Count == 0) return true;

            // gemeinsamer Ordner aller Pfade
            m_gemeinsamePfadstruktur = new List<string>();
            // The bound stops one segment short of the shortest path, so a file name never becomes
            // part of the common folder. Example: "C:\Daten\A\x.mdb" and "C:\Daten\B\y.mdb" give
            // "C:\Daten". Segments compare case-insensitively, keeping the casing of the first
            // view.
            for (int i = 0; i < m_Views.Min(v => v.m_Pfadstruktur.Length) - 1; i++)
            {
                string teil = m_Views[0].m_Pfadstruktur[i];
                if (m_Views.Any(v => !string.Equals(v.m_Pfadstruktur[i], teil, StringComparison.OrdinalIgnoreCase))) break;
                m_gemeinsamePfadstruktur.Add(teil);
            }
            // Always joined with '\', even when the stored paths used '/'.
            m_gemeinsamerPfad = string.Join("\\", m_gemeinsamePfadstruktur);

            if (neuerPfad == null)
            {
                m_frmPfadeAnpassen = new Form { Text = "Pfade global anpassen", StartPosition = FormStartPosition.CenterScreen, Size = new Size(600, 150), ShowIcon = false, MinimizeBox = false, MaximizeBox = false, FormBorderStyle = FormBorderStyle.FixedDialog };
                m_tbNeuerPfad = new TextBox { Text = m_gemeinsamerPfad, Location = new Point(20, 40), Width = 540 };
                m_frmPfadeAnpassen.Controls.Add(new Label { Text = "Neuer Ordner der verknüpften Datenbanken (bisher: " + m_gemeinsamerPfad + ")", Location = new Point(20, 15), AutoSize = true });
                m_frmPfadeAnpassen.Controls.Add(m_tbNeuerPfad);
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(380, 75) };
                var abbrechen = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel, Location = new Point(470, 75) };
                m_frmPfadeAnpassen.Controls.Add(ok);
                m_frmPfadeAnpassen.Controls.Add(abbrechen);
                m_frmPfadeAnpassen.AcceptButton = ok;
                m_frmPfadeAnpassen.CancelButton = abbrechen;
                if (m_frmPfadeAnpassen.ShowDialog() != DialogResult.OK) return true;
                // Trailing separators are removed so that the comparison and the join below do not
                // double them. Cancel counts as success.
                neuerPfad = m_tbNeuerPfad.Text.Trim().TrimEnd('\\', '/');
            }
            // If the folder is unchanged (ignoring case), nothing is rewritten. An empty new path
            // leaves only the remaining relative part.
            if (string.Equals(neuerPfad, m_gemeinsamerPfad, StringComparison.OrdinalIgnoreCase)) return true;

            // The view builders read m_ProjektId, so it is set per view (without braces) and
            // restored in finally, even on early return.
            string projektIdAlt = m_ProjektId;
            try
            {
                foreach (ViewPfad v in m_Views)
                {
                    // Example: common "C:\Daten" (2 segments), path "C:\Daten\A\x.mdb" and new
                    // folder "D:\Neu" give "D:\Neu\A\x.mdb".
                    string rest = string.Join("\\", v.m_Pfadstruktur.Skip(m_gemeinsamePfadstruktur.Count));
                    string pfad = string.IsNullOrEmpty(neuerPfad) ? rest : neuerPfad + "\\" + rest;
                    m_ProjektId = v.m_ProjektId.Trim('{', '}');

                    bool fgVerschluesselt = false;
                    SYVELIO.DB dbZiel = null;
                    if (!MDBVerbinden(pfad, ref dbZiel, ref fgVerschluesselt))
                    {
                        SYVELIO.MeldungsFenster.Zeigen(string.Format("Die Datenbank '{0}' kann nicht geöffnet werden!", pfad));
                        return false;
                    }

                    bool ok;
                    // The view is chosen by its name prefix. The first three are recreated in m_DB
                    // with the new path. A V_Sichten_ view also needs the target database as
                    // m_DBMapGuideAdmin and the project name; a negative id from
                    // ProjektIdMapGuideAdmin counts as failure. Any other view only gets its
                    // stored path updated.
                    if (v.m_View.StartsWith("V_SachdatenTabellen_"))
                        ok = SachdatenTabellenViewErstellen(pfad, m_DB, fgVerschluesselt);
                    else if (v.m_View.StartsWith("V_SachdatenFeldgruppen_"))
                        ok = SachdatenFeldgruppenViewErstellen(pfad, m_DB, fgVerschluesselt);
                    else if (v.m_View.StartsWith("V_Themen_"))
                        ok = ThemenViewErstellen(pfad, m_DB, fgVerschluesselt);
                    else if (v.m_View.StartsWith("V_Sichten_"))
                    {
                        m_DBMapGuideAdmin = dbZiel;
                        m_ProjektName = ProjektNameZuId(v.m_ProjektId);
                        int idMapGuideAdmin = ProjektIdMapGuideAdmin();
                        ok = idMapGuideAdmin >= 0 && SichtenViewErstellen(pfad, idMapGuideAdmin);
                    }
                    else
                        ok = SQLAusfuehren(string.Format("UPDATE T_ViewPfade SET Pfad = '{0}' WHERE ViewName = '{1}'", SQLText(pfad), SQLText(v.m_View)));

                    // The target database is closed before ok is checked, so it is closed on
                    // failure as well.
                    dbZiel.Schliessen();
                    if (!ok)
                    {
                        SYVELIO.MeldungsFenster.Zeigen(string.Format("Die View '{0}' konnte nicht auf '{1}' umgestellt werden!", v.m_View, pfad));
                        return false;
                    }
                }
            }
            finally
            {
                m_ProjektId = projektIdAlt;
            }
            return true;
        }

        /// <summary>
        /// Returns "" when the query fails or no project matches.
        /// </summary>
        private string ProjektNameZuId(string projektId)
        {
            string name = "";
            if (m_DB.SQLAbfrage(string.Format("SELECT ProjektName FROM T_Projekte WHERE ProjektId = '{0}'", SQLText(projektId))))
            {
                if (m_DB.Reader.Read()) name = m_DB.Reader["ProjektName"].ToString().Trim();
                m_DB.Reader.Close();
            }
            return name;
        }

        #endregion

        #region Kennwörter

        /// <summary>
        /// Sonderfunktion "Passwoerter verschluesseln": ersetzt die Kennwörter der Benutzer (T_Benutzer.Passwort) durch ihren
        /// Hash (Base64 von PasswortHash). Ohne fgKomplett nur die, die noch kein Hash sind.
        /// </summary>
        public bool PasswoerterVerschluesseln(bool fgKomplett)
        {
            // Keyed by trimmed BenutzerId; empty passwords are never touched.
            var kennwoerter = new Dictionary<string, string>();
            if (!m_DB.SQLAbfrage("SELECT BenutzerId, Passwort FROM T_Benutzer"))
            {
                return false;
            }
            while (m_DB.Reader.Read())
            {
                string kennwort = m_DB.Reader["Passwort"].ToString();
                if (string.IsNullOrEmpty(kennwort)) continue;
                // With fgKomplett, every non-empty value is hashed again, including values that
                // already are hashes.
                if (!fgKomplett && IstKennwortHash(kennwort)) continue;
                kennwoerter[m_DB.Reader["BenutzerId"].ToString().Trim()] = kennwort;
            }
            m_DB.Reader.Close();

            // One UPDATE per user, with the hash bytes stored as Base64 text.
            m_SQLs = kennwoerter.Select(k => string.Format("UPDATE T_Benutzer SET Passwort = '{0}' WHERE BenutzerId = '{1}'",
                SQLText(Convert.ToBase64String(new PasswortHash(k.Value).ToArray())), SQLText(k.Key))).ToList();
            // With no candidates, nothing is executed and the message reports 0.
            if (m_SQLs.Count > 0 && !SQLsAusfuehren())
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Verschlüsseln der Passwörter!\r\nAlle Transaktionen zurückgesetzt.");
                return false;
            }
            SYVELIO.MeldungsFenster.Zeigen(string.Format("{0} Passwörter verschlüsselt.", m_SQLs.Count));
            return true;
        }

        /// <summary>
        /// Ein gespeicherter Hash ist Base64 von so vielen Bytes, wie PasswortHash.ToArray liefert.
        /// </summary>
        private static bool IstKennwortHash(string wert)
        {
            try
            {
                // A value counts as a hash when it is valid Base64 and decodes to exactly as many
                // bytes as a PasswortHash of any input. Text that is not Base64 throws
                // FormatException and counts as plain text.
                return Convert.FromBase64String(wert).Length == new PasswortHash("x").ToArray().Length;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        #endregion
    }
}
