/*
 * Edits and saves the caretaker assignments of one qualification for several buildings, and builds
 * a search-and-replace dialog for the main grid. Each row of m_BearbeitenDgv is matched through
 * its building number (column 1) to an entry of m_Gebaeude, and then to the first
 * BearbeitungsBetreuer record with the selected qualification. ZuordnenDg_CellEndEdit uses
 * fgUngespeicherteAenderungen to lock or unlock controls after each edit. BetreuungenUebernehmen
 * turns the same row-to-record matches into UPDATE, DELETE and INSERT statements in m_SQLs and
 * runs them with SQLsAusfuehren. Database checks go through the shared m_FormHaupt.m_DB, whose
 * Reader is closed after each query.
 */
using syneVo;
using syneVo.Properties;
using SYVELIO;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security;
using System.Windows.Forms;

namespace PrjObviro
{
    public partial class Betreuungsliste
    {
        #region Ersetzen
        /// <summary>
        /// Runs after each grid cell edit and refreshes the control states. Column 0 is read as a
        /// check box cell, columns 2 to 5 as text box cells and column 6 as a combo box cell. A
        /// cell of another type in one of these columns makes the cast throw InvalidCastException.
        /// Other column indexes go straight to the state update.
        /// </summary>
        private void ZuordnenDg_CellEndEdit(Object sender, DataGridViewCellEventArgs e)
        {
            int nSpalte = e.ColumnIndex;
            int nZeile = e.RowIndex;
            if (nSpalte == 0)
            {
                DataGridViewCheckBoxCell? c = ((DataGridViewCheckBoxCell?)m_BearbeitenDgv.Rows[nZeile].Cells[nSpalte]);
#pragma warning disable CS0219 // Variable ist zugewiesen, der Wert wird možglicherweise niemals verwendet
                string? sWert = c.Value?.ToString();
#pragma warning restore CS0219 // Variable ist zugewiesen, der Wert wird možglicherweise niemals verwendet
            }
            else if (nSpalte == 2 || nSpalte == 3 || nSpalte == 4 || nSpalte == 5)
            {
                DataGridViewTextBoxCell? c = ((DataGridViewTextBoxCell?)m_BearbeitenDgv.Rows[nZeile].Cells[nSpalte]);
#pragma warning disable CS0219 // Variable ist zugewiesen, der Wert wird možglicherweise niemals verwendet
                string? sWert = c.Value?.ToString();
#pragma warning restore CS0219 // Variable ist zugewiesen, der Wert wird možglicherweise niemals verwendet
            }
            else if (nSpalte == 6)
            {
                DataGridViewComboBoxCell? c = ((DataGridViewComboBoxCell?)m_BearbeitenDgv.Rows[nZeile].Cells[nSpalte]);
#pragma warning disable CS0219 // Variable ist zugewiesen, der Wert wird možglicherweise niemals verwendet
                string? sWert = c.Value?.ToString();
#pragma warning restore CS0219 // Variable ist zugewiesen, der Wert wird možglicherweise niemals verwendet
            }

            // While changes are pending, the qualification selection and the selection check box
            // are locked, so the qualification that rows are compared against cannot change. OK
            // and reset are enabled only in this state.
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

        /// <summary>
        /// Returns true at the first grid row that differs from its stored record under the
        /// currently selected qualification, and false if no row differs. Each row is checked
        /// against the first matching record of its building. Rows whose building number matches no
        /// entry of m_Gebaeude are ignored.
        /// </summary>
        private bool fgUngespeicherteAenderungen()
        {
            // With no qualification selected there is nothing to compare against, so no changes
            // are reported and the controls stay unlocked.
            if (m_cbQualifikation.SelectedIndex < 0)
            {
                return false;
            }

            string sQualifikation = m_cbQualifikation.Items[m_cbQualifikation.SelectedIndex].ToString();
            foreach (DataGridViewRow? r in m_BearbeitenDgv.Rows)
            {
                // The check box value is compared as upper-case text, so a bool true ("True"
                // becomes "TRUE") and a stored 1 both count as checked. A null value in column 0
                // or column 1 throws NullReferenceException.
                string sAktiviert = r.Cells[0].Value.ToString().ToUpper().Trim();

                string sBetreuung = r.Cells[1].Value.ToString();

                foreach (Gebaeude? g in m_Gebaeude)
                {
                    if (g.GEBAEUDENR == sBetreuung)
                    {
                        bool fgBetreuerVorhanden = false;
                        foreach (BearbeitungsBetreuer? b in m_BearbeitungsBetreuer)
                        {
                            // Only the first record that has the selected qualification and
                            // belongs to this building's ID is considered, because of the break
                            // below.
                            if (b.QUALIFIKATION == sQualifikation &&
                                 b.ID_BETREUUNG == g.ID)
                            {
                                fgBetreuerVorhanden = true;

                                if (sAktiviert == "TRUE" || sAktiviert == "1")
                                {
                                    // An empty cell (null) next to a stored non-blank value counts
                                    // as a change. For example, a cleared remark cell against a
                                    // stored "abc" returns true.
                                    if (r.Cells[2].Value == null && b.ZUGEHOERIGKEIT.Trim() != "")
                                    {
                                        return true;
                                    }
                                    if (r.Cells[3].Value == null && b.ZUSATZINFO_PRAE.Trim() != "")
                                    {
                                        return true;
                                    }
                                    if (r.Cells[4].Value == null && b.ZUSATZINFO_POST.Trim() != "")
                                    {
                                        return true;
                                    }
                                    if (r.Cells[5].Value == null && b.BEMERKUNGEN.Trim() != "")
                                    {
                                        return true;
                                    }
                                    // Both sides are trimmed, so whitespace-only differences are
                                    // ignored. A cell holding "abc " against a stored "abc" counts
                                    // as unchanged. A null cell is compared as "".
                                    if ((r.Cells[2].Value?.ToString() ?? "").Trim() != b.ZUGEHOERIGKEIT.Trim())
                                    {
                                        return true;
                                    }
                                    if ((r.Cells[3].Value?.ToString() ?? "").Trim() != b.ZUSATZINFO_PRAE.Trim())
                                    {
                                        return true;
                                    }
                                    if ((r.Cells[4].Value?.ToString() ?? "").Trim() != b.ZUSATZINFO_POST.Trim())
                                    {
                                        return true;
                                    }
                                    if ((r.Cells[5].Value?.ToString() ?? "").Trim() != b.BEMERKUNGEN.Trim())
                                    {
                                        return true;
                                    }
                                    // Column 6 exists only when the grid has more than six
                                    // columns. Any non-blank entry there means a different
                                    // caretaker was chosen, which always counts as a change.
                                    if (m_BearbeitenDgv.Columns.Count > 6 &&
                                         r.Cells[6].Value != null &&
                                         !string.IsNullOrWhiteSpace(r.Cells[6].Value.ToString()))
                                    {
                                        return true;
                                    }
                                }
                                else
                                {
                                    // An unchecked row that still has a stored record counts as
                                    // changed only if its background is Orange.
                                    if (r.DefaultCellStyle.BackColor == Color.Orange)
                                    {
                                        return true;
                                    }
                                }
                                break;
                            }
                        }
                        // A row with no stored record counts as changed only if it is checked and
                        // its background is LightGreen.
                        if (!fgBetreuerVorhanden)
                        {
                            if (sAktiviert == "TRUE" || sAktiviert == "1")
                            {
                                if (r.DefaultCellStyle.BackColor == Color.LightGreen)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true if table T_GEBAEUDE_BETREUUNG_BETREUER already has a row for the building
        /// ID whose BETREUER equals Spalte + ";" + IdPerson. For example, Spalte "B1" and person
        /// "4711" look for 'B1;4711'.
        /// </summary>
        private bool fgBetreuungSchonVorhanden(string IdBetreuung, string Spalte, string IdPerson)
        {
            string SQL = @"
SELECT
  ID_GUID
FROM
  T_GEBAEUDE_BETREUUNG_BETREUER
WHERE
  ID_BETREUUNG = '" + IdBetreuung + @"'
  AND BETREUER = '" + Spalte + @";" + IdPerson + "'";
            // A failed query is logged and returns false, which callers cannot tell apart from
            // "not present". The reader is closed on every path so the shared connection can run
            // the next query.
            if (!m_FormHaupt.m_DB.SQLAbfrage(SQL))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t  Betreuer pruefen fehlgeschlagen! SQL: " + SQL);
                }
                m_FormHaupt.m_DB.Reader?.Close();
                return false;
            }
            if (m_FormHaupt.m_DB.Reader.HasRows)
            {
                m_FormHaupt.m_DB.Reader?.Close();
                return true;
            }
            m_FormHaupt.m_DB.Reader?.Close();
            return false;
        }

        /// <summary>
        /// Collects all statements first and executes them only at the end. If a column or person
        /// cannot be resolved, it returns false before anything is executed. For each grid row
        /// matched to a building, a checked row with a stored record gets UPDATEs for changed
        /// fields and possibly a reassignment. An unchecked row with a stored record gets a DELETE.
        /// A checked row without a stored record gets an INSERT. Returns the result of
        /// SQLsAusfuehren otherwise.
        /// </summary>
        private bool BetreuungenUebernehmen()
        { 
            // The list is reused between calls and cleared here, so statements left over from an
            // earlier aborted call are not executed.
            if (m_SQLs != null) { m_SQLs.Clear(); }
            else { m_SQLs = new List<string>(); }

            // Requires a selected qualification. A SelectedIndex of -1 would throw
            // ArgumentOutOfRangeException.
            string sQualifikation = m_cbQualifikation.Items[m_cbQualifikation.SelectedIndex].ToString();
            string sSpalte = "";

            // The first column definition with this qualification wins. If none matches, sSpalte
            // stays "", which makes the method fail only when an INSERT or a reassignment needs
            // it.
            foreach (BearbeitungsSpalte? s in m_BearbeitungsSpalten)
            {
                if (s.QUALIFIKATION == sQualifikation)
                {
                    sSpalte = s.SPALTE;
                    break;
                }
            }

            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "        \t  Qualifikation: " + sQualifikation);
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "        \t  Spalte: " + sSpalte);

            foreach (DataGridViewRow? r in m_BearbeitenDgv.Rows)
            {
                string sAktiviert = r.Cells[0].Value.ToString().ToUpper().Trim();

                string sBetreuung = r.Cells[1].Value.ToString();

                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "        \t  Zuordnen: " + sAktiviert);
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "        \t  Betreuung: " + sBetreuung);

                foreach (Gebaeude g in m_Gebaeude)
                {
                    if (g.GEBAEUDENR == sBetreuung)
                    {
                        bool fgBetreuerVorhanden = false;
                        foreach (BearbeitungsBetreuer? b in m_BearbeitungsBetreuer)
                        {
                            // Uses the same record matching as fgUngespeicherteAenderungen: only
                            // the first record with this qualification and building ID.
                            if (b.QUALIFIKATION == sQualifikation &&
                                 b.ID_BETREUUNG == g.ID)
                            {
                                fgBetreuerVorhanden = true;

                                if (sAktiviert == "TRUE" || sAktiviert == "1")
                                {
                                    // A cleared cell resets the stored field to an empty string.
                                    // The interpolation of {""} produces the SQL literal ''.
                                    if (r.Cells[2].Value == null && b.ZUGEHOERIGKEIT.Trim() != "")
                                    {
                                        m_SQLs.Add($"UPDATE T_GEBAEUDE_BETREUUNG_BETREUER SET ZUGEHOERIGKEIT = '{""}' WHERE ID_GUID = '{b.ID_GUID}'");
                                    }
                                    if (r.Cells[3].Value == null && b.ZUSATZINFO_PRAE.Trim() != "")
                                    {
                                        m_SQLs.Add($"UPDATE T_GEBAEUDE_BETREUUNG_BETREUER SET ZUSATZINFO_PRAE = '{""}' WHERE ID_GUID = '{b.ID_GUID}'");
                                    }
                                    if (r.Cells[4].Value == null && b.ZUSATZINFO_POST.Trim() != "")
                                    {
                                        m_SQLs.Add($"UPDATE T_GEBAEUDE_BETREUUNG_BETREUER SET ZUSATZINFO_POST = '{""}' WHERE ID_GUID = '{b.ID_GUID}'");
                                    }
                                    if (r.Cells[5].Value == null && b.BEMERKUNGEN.Trim() != "")
                                    {
                                        m_SQLs.Add($"UPDATE T_GEBAEUDE_BETREUUNG_BETREUER SET BEMERKUNGEN = '{""}' WHERE ID_GUID = '{b.ID_GUID}'");
                                    }
                                    // Unlike the change check, this comparison is not trimmed, so
                                    // "abc " against a stored "abc" produces an UPDATE here.
                                    // Values go through SqlMaskieren, so O'Neil is written as
                                    // O''Neil.
                                    if (r.Cells[2].Value != null && r.Cells[2].Value.ToString() != b.ZUGEHOERIGKEIT)
                                    {
                                        m_SQLs.Add($"UPDATE T_GEBAEUDE_BETREUUNG_BETREUER SET ZUGEHOERIGKEIT = '{SqlMaskieren(r.Cells[2].Value.ToString())}' WHERE ID_GUID = '{b.ID_GUID}'");
                                    }
                                    if (r.Cells[3].Value != null && r.Cells[3].Value.ToString() != b.ZUSATZINFO_PRAE)
                                    {
                                        m_SQLs.Add($"UPDATE T_GEBAEUDE_BETREUUNG_BETREUER SET ZUSATZINFO_PRAE = '{SqlMaskieren(r.Cells[3].Value.ToString())}' WHERE ID_GUID = '{b.ID_GUID}'");
                                    }
                                    if (r.Cells[4].Value != null && r.Cells[4].Value.ToString() != b.ZUSATZINFO_POST)
                                    {
                                        m_SQLs.Add($"UPDATE T_GEBAEUDE_BETREUUNG_BETREUER SET ZUSATZINFO_POST = '{SqlMaskieren(r.Cells[4].Value.ToString())}' WHERE ID_GUID = '{b.ID_GUID}'");
                                    }
                                    if (r.Cells[5].Value != null && r.Cells[5].Value.ToString() != b.BEMERKUNGEN)
                                    {
                                        m_SQLs.Add($"UPDATE T_GEBAEUDE_BETREUUNG_BETREUER SET BEMERKUNGEN = '{SqlMaskieren(r.Cells[5].Value.ToString())}' WHERE ID_GUID = '{b.ID_GUID}'");
                                    }
                                    // A name chosen in column 6 moves this record to another
                                    // person. The name is resolved to an ID_PERSON through the
                                    // caretaker list of the column definition for the selected
                                    // qualification.
                                    if (m_BearbeitenDgv.Columns.Count > 6 && r.Cells[6].Value != null && r.Cells[6].Value.ToString() != "")
                                    {
                                        string? sName = r.Cells[6].Value.ToString();
                                        if (!string.IsNullOrWhiteSpace(sName))
                                        {
                                            string sIDG_Person = "";
                                            // The first person whose NAME equals the chosen text
                                            // wins. If several people share a name, the first one
                                            // in s.m_Betreuer is used.
                                            foreach (BearbeitungsSpalte s in m_BearbeitungsSpalten)
                                            {
                                                if (s.QUALIFIKATION == sQualifikation)
                                                {
                                                    foreach (Betreuer p in s.m_Betreuer)
                                                    {
                                                        if (p.NAME == sName)
                                                        {
                                                            sIDG_Person = p.ID_PERSON;
                                                            break;
                                                        }
                                                    }
                                                    break;
                                                }
                                            }
                                            // Returning here discards the whole run. Statements
                                            // already collected stay in m_SQLs unexecuted until
                                            // the next call clears them.
                                            if (string.IsNullOrWhiteSpace(sSpalte))
                                            { 
                                                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t  Spalte konnte nicht ermittelt werden!");

                                                return false;
                                            }
                                            if (string.IsNullOrWhiteSpace(sIDG_Person))
                                            { 
                                                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t  Person konnte nicht ermittelt werden!");

                                                return false;
                                            }
                                            // If the target person has no assignment for this
                                            // building yet, the existing record is rewritten to
                                            // point at "column;person". Otherwise the source
                                            // record is deleted, so the building is not assigned
                                            // twice to the same person.
                                            if (!fgBetreuungSchonVorhanden(g.ID, sSpalte, sIDG_Person))
                                            {
                                                m_SQLs.Add($"UPDATE T_GEBAEUDE_BETREUUNG_BETREUER SET BETREUER = '{sSpalte + ";" + sIDG_Person}' WHERE ID_GUID = '{b.ID_GUID}'");
                                            }
                                            else
                                            {
                                                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, "        \t  Betreuung bei Zielperson schon vorhanden! Quellbetreuung wird daher nur geloescht!");
                                                m_SQLs.Add($"DELETE FROM T_GEBAEUDE_BETREUUNG_BETREUER WHERE ID_GUID = '{b.ID_GUID}'");
                                            }
                                        }
                                    }

                                }
                                else
                                {
                                    // Unchecking a row that has a stored record removes that
                                    // record.
                                    m_SQLs.Add($"DELETE FROM T_GEBAEUDE_BETREUUNG_BETREUER WHERE ID_GUID = '{b.ID_GUID}'");

                                }
                                // Stops after the first matching record, so further records of the
                                // same building and qualification are left untouched.
                                break;
                            }
                        }
                        if (!fgBetreuerVorhanden)
                        {
                            if (sAktiviert == "TRUE" || sAktiviert == "1")
                            {
                                // A new record needs the column for its BETREUER value. Without
                                // it, the run aborts before anything is executed.
                                if (string.IsNullOrWhiteSpace(sSpalte))
                                {
                                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t  Spalte konnte nicht ermittelt werden!");

                                    return false;
                                }

                                // The default GUID text has 36 characters with hyphens. After
                                // upper-casing and removing hyphens, it becomes 32 upper-case
                                // hexadecimal characters, used as the new ID_GUID.
                                string sIDG = System.Guid.NewGuid().ToString().ToUpper().Replace("{", "").Replace("}", "").Replace("-", "");

                                // The new record is assigned to "column;" + m_Id. Empty cells
                                // become '' because SqlMaskieren maps null to "".
                                m_SQLs.Add($"INSERT INTO T_GEBAEUDE_BETREUUNG_BETREUER (ID_GUID,ID_BETREUUNG,BETREUER,ZUGEHOERIGKEIT,ZUSATZINFO_PRAE,ZUSATZINFO_POST,BEMERKUNGEN) VALUES({"'" + sIDG + "'"},{"'" + g.ID + "'"},{"'" + sSpalte + ";" + m_Id + "'"},{"'" + SqlMaskieren(r.Cells[2].Value?.ToString()) + "'"},{"'" + SqlMaskieren(r.Cells[3].Value?.ToString()) + "'"},{"'" + SqlMaskieren(r.Cells[4].Value?.ToString()) + "'"},{"'" + SqlMaskieren(r.Cells[5].Value?.ToString()) + "'"})");

                                // A person chosen in column 6 for a new row is applied to the
                                // record just inserted. The statement is added after the INSERT in
                                // the list and refers to the new sIDG.
                                if (m_BearbeitenDgv.Columns.Count > 6 && r.Cells[6].Value != null)
                                {
                                    string? sName = r.Cells[6].Value.ToString();
                                    if (!string.IsNullOrWhiteSpace(sName))
                                    {
                                        string sIDG_Person = "";
                                        foreach (BearbeitungsSpalte s in m_BearbeitungsSpalten)
                                        {
                                            if (s.QUALIFIKATION == sQualifikation)
                                            {
                                                foreach (Betreuer p in s.m_Betreuer)
                                                {
                                                    if (p.NAME == sName)
                                                    {
                                                        sIDG_Person = p.ID_PERSON;
                                                        break;
                                                    }
                                                }
                                                break;
                                            }
                                        }
                                        if (string.IsNullOrWhiteSpace(sIDG_Person))
                                        {
                                            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t  Person konnte nicht ermittelt werden!");

                                            return false;
                                        }
                                        // The existence check queries the database, which does not
                                        // yet contain the pending INSERT. If the target already
                                        // has this building, the just-inserted record is deleted
                                        // again, so the net result for this row is no new record.
                                        if (!fgBetreuungSchonVorhanden(g.ID, sSpalte, sIDG_Person))
                                        {
                                            m_SQLs.Add($"UPDATE T_GEBAEUDE_BETREUUNG_BETREUER SET BETREUER = '{sSpalte + ";" + sIDG_Person}' WHERE ID_GUID = '{sIDG}'");
                                        }
                                        else
                                        {
                                            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Warnung, "        \t  Betreuung bei Zielperson schon vorhanden! Quellbetreuung wird daher nur geloescht!");
                                            m_SQLs.Add($"DELETE FROM T_GEBAEUDE_BETREUUNG_BETREUER WHERE ID_GUID = '{sIDG}'");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Only reached when every row could be resolved. Execution failure is logged and
            // reported as false.
            if (!SQLsAusfuehren())
            {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t  Ausfuehren der SQLs fehlgeschlagen!");

                return false;
            }
            return true;
        }

        /// <summary>
        /// The return value says whether the check could be completed, and fgRechtVorhanden carries
        /// the result. m_fgKeineRechte is tested first, so it wins if both flags are set.
        /// </summary>
        private bool PruefeErsetzenBerechtigung(ref bool fgRechtVorhanden)
        {
            if (m_fgKeineRechte)
            {
                fgRechtVorhanden = false;
                return true;
            }
            if (m_fgAlleRechte)
            {
                fgRechtVorhanden = true;
                return true;
            }

            // Looks up the person records for the Windows user name together with their editable
            // columns. With the LEFT JOIN, a person without editing rows still returns one row,
            // with a null SPALTE.
            string SQL = @"
SELECT
  p.ID_GUID,
  b.SPALTE
FROM
  T_GEBAEUDE_PERSONEN p
  LEFT JOIN T_GEBAEUDE_BEARBEITUNG b ON b.ID_PERSON = p.ID_GUID
WHERE
  p.BENUTZERKENNUNG = '" + SqlMaskieren(Environment.UserName) + @"'
";
            if (!m_FormHaupt.m_DB.SQLAbfrage(SQL))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t  Betreuer einlesen fehlgeschlagen! SQL: " + SQL);
                }
                m_FormHaupt.m_DB.Reader?.Close();
                return false;
            }
            // An unknown user counts as a completed check without permission.
            if (!m_FormHaupt.m_DB.Reader.HasRows)
            {
                m_FormHaupt.m_DB.Reader?.Close();
                fgRechtVorhanden = false;
                return true;
            }
            // Grants permission when any returned SPALTE equals the DataPropertyName of the column
            // of the first selected cell in the main grid. This needs at least one selected cell
            // there. A null SPALTE is read as "" and does not match a non-empty property name.
            while (m_FormHaupt.m_DB.Reader.Read())
            {
                if (m_FormHaupt.m_DB.Reader["SPALTE"].ToString().Trim() == m_FormHaupt.m_DataGrid.Columns[m_FormHaupt.m_DataGrid.SelectedCells[0].ColumnIndex].DataPropertyName)
                {
                    m_FormHaupt.m_DB.Reader?.Close();
                    fgRechtVorhanden = true;
                    return true;
                }
            }
            // Rows were found but none matched. This returns false and leaves fgRechtVorhanden
            // unchanged.
            m_FormHaupt.m_DB.Reader?.Close();
            return false;
        }

        /// <summary>
        /// Builds the search-and-replace window in code and shows it without blocking. Controls are
        /// stacked top to bottom from fixed margins, with the buttons and logo placed to the right
        /// of the combo boxes. Returns false if any step throws and true otherwise.
        /// </summary>
        private bool FormSuchenErsetzenAufbauen()
        {
            try
            {
                using (WarteMausZeiger wmz = new WarteMausZeiger(m_FormHaupt))
                {
                    m_lblQualifikation = new Label();
                    m_cbQualifikation = new ComboBox();
                    m_chkSuchen = new CheckBox();
                    m_cbSuchen = new ComboBox();
                    m_lblErsetzen = new Label();
                    m_cbErsetzen = new ComboBox();
                    m_chkAuswahl = new CheckBox();
                    m_Logo = new PictureBox();
                    m_btnOK = new Button();
                    m_btnAbbrechen = new Button();
                    int nFormBreite = 600;
                    int nFormHoehe = 210;
                    //Abstand links
                    int nAbstandLinks = 25;
                    //Abstand oben
                    int nAbstandOben = 10;
                    //horizontaler Zwischenabstand
                    int nAbstandZwischenX = 20;
                    //vertikaler Zwischenabstand
                    int nAbstandZwischenY = 20;
                    int nButtonHoehe = 20;
                    int nButtonBreite = 100;
                    int nControlHoehe = 20;
                    int nLabelBreite = 100;
                    // The form is shown before its client size is set and before its controls are
                    // added. Any controls added afterwards appear on the already visible window.
                    m_FormBearbeiten = new Form();
                    m_FormBearbeiten.ControlBox = false;
                    m_FormBearbeiten.FormClosing += (System.Object? sender, FormClosingEventArgs? e) => { };
                    m_FormBearbeiten.DialogResult = DialogResult.Cancel;
                    m_FormBearbeiten.Name = "FormBetreuungenSuchenErsetzen4";
                    m_FormBearbeiten.ShowIcon = false;
                    m_FormBearbeiten.MinimizeBox = false;
                    m_FormBearbeiten.MaximizeBox = false;
                    // The minimum and maximum sizes apply to the outer window, so the resizable
                    // dialog can only grow between 600 and 1000 pixels wide and between 240 and
                    // 300 pixels high.
                    m_FormBearbeiten.MinimumSize = new Size(600, 240);
                    m_FormBearbeiten.MaximumSize = new Size(1000, 300);
                    m_FormBearbeiten.StartPosition = FormStartPosition.CenterScreen;
                    m_FormBearbeiten.FormBorderStyle = FormBorderStyle.Sizable;
                    m_FormBearbeiten.SizeGripStyle = SizeGripStyle.Show;
                    m_FormBearbeiten.Text = "Ersetzen";
                    m_FormBearbeiten.Icon = Resources.Home;
                    m_FormBearbeiten.Show();
                    m_FormBearbeiten.ClientSize = new Size(nFormBreite, nFormHoehe);
                    //Feld
                    m_lblQualifikation.Height = nControlHoehe;
                    m_lblQualifikation.Width = nLabelBreite;
                    m_lblQualifikation.Location = new Point(nAbstandLinks, nAbstandOben);
                    m_lblQualifikation.Text = "Feldname:";
                    m_FormBearbeiten.Controls.Add(m_lblQualifikation);
                    m_cbQualifikation.Enabled = false;
                    m_cbQualifikation.DropDownStyle = ComboBoxStyle.DropDownList;
                    m_cbQualifikation.Height = nControlHoehe;
                    m_cbQualifikation.Width = 300;
                    // The combo box starts to the right of its label: 25 + 100 + 20 = 145 pixels
                    // from the left. If each combo box keeps a height of 20, the rows below start
                    // at y = 50, 90 and 130.
                    m_cbQualifikation.Location = new Point(m_lblQualifikation.Location.X + m_lblQualifikation.Width + nAbstandZwischenX, m_lblQualifikation.Location.Y);
                    m_cbQualifikation.SelectedIndexChanged += (System.Object? sender, EventArgs? e) => { };
                    // The only entry is the header text of the column of the first selected main
                    // grid cell, preselected at index 0. The box is disabled, so the dialog always
                    // works on that column.
                    m_cbQualifikation.Items.Add(m_FormHaupt.m_DataGrid.Columns[m_FormHaupt.m_DataGrid.SelectedCells[0].ColumnIndex].HeaderText);
                    m_cbQualifikation.SelectedIndex = 0;
                    m_FormBearbeiten.Controls.Add(m_cbQualifikation);
                    //Suchen
                    m_chkSuchen.Checked = true;
                    m_chkSuchen.Enabled = false;
                    m_chkSuchen.Text = "Suchen nach:";
                    m_chkSuchen.Location = new Point(m_lblQualifikation.Location.X - 15, m_cbQualifikation.Location.Y + m_cbQualifikation.Height + nAbstandZwischenY);
                    m_FormBearbeiten.Controls.Add(m_chkSuchen);
                    m_cbSuchen.DropDownStyle = ComboBoxStyle.DropDownList;
                    m_cbSuchen.Height = nControlHoehe;
                    m_cbSuchen.Width = 300;
                    m_cbSuchen.Location = new Point(m_cbQualifikation.Location.X, m_cbQualifikation.Location.Y + m_cbQualifikation.Height + nAbstandZwischenY);
                    // The search and replace choices come from m_Suchen and m_Ersetzen. The first
                    // entry is preselected only when a list is not empty.
                    foreach (string s in m_Suchen)
                    {
                        m_cbSuchen.Items.Add(s);
                    }
                    if (m_cbSuchen.Items.Count > 0)
                    {
                        m_cbSuchen.SelectedIndex = 0;
                    }
                    m_FormBearbeiten.Controls.Add(m_cbSuchen);
                    //Ersetzen
                    m_lblErsetzen.Height = nControlHoehe;
                    m_lblErsetzen.Width = nLabelBreite;
                    m_lblErsetzen.Location = new Point(m_lblQualifikation.Location.X, m_cbSuchen.Location.Y + m_cbSuchen.Height + nAbstandZwischenY);
                    m_lblErsetzen.Text = "Ersetzen durch:";
                    m_FormBearbeiten.Controls.Add(m_lblErsetzen);
                    m_cbErsetzen.DropDownStyle = ComboBoxStyle.DropDownList;
                    m_cbErsetzen.Height = nControlHoehe;
                    m_cbErsetzen.Width = 300;
                    m_cbErsetzen.Location = new Point(m_lblErsetzen.Location.X + m_lblErsetzen.Width + nAbstandZwischenX, m_lblErsetzen.Location.Y);
                    foreach (string s in m_Ersetzen)
                    {
                        m_cbErsetzen.Items.Add(s);
                    }
                    if (m_cbErsetzen.Items.Count > 0)
                    {
                        m_cbErsetzen.SelectedIndex = 0;
                    }
                    m_FormBearbeiten.Controls.Add(m_cbErsetzen);
                    //nur ausgewähltes
                    m_chkAuswahl.Checked = true;
                    m_chkAuswahl.Enabled = false;
                    m_chkAuswahl.Text = "nur ausgewählte Felder ersetzen";
                    m_chkAuswahl.Location = new Point(m_lblErsetzen.Location.X, m_lblErsetzen.Location.Y + m_lblErsetzen.Height + nAbstandZwischenY);
                    m_chkAuswahl.Width = 300;
                    m_FormBearbeiten.Controls.Add(m_chkAuswahl);
                    //OK
                    m_btnOK.Text = "OK";
                    // After confirmation, ErsetzungDurchfuehren runs. Only on success is
                    // m_fgAktualisieren set, so closing the dialog reloads the main table.
                    m_btnOK.Click += (System.Object? sender, EventArgs? e) =>
                    {
                        if (MessageBox.Show("Wollen Sie die Ersetzungen wirklich durchführen?",
                             "Ersetzen",
                             MessageBoxButtons.YesNo,
                             MessageBoxIcon.Question,
                             MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                        {
                            if (!ErsetzungDurchfuehren())
                            {
                                MessageBox.Show("Beim Ersetzen ist ein Fehler aufgetreten!",
                                                 "Ersetzen",
                                                 MessageBoxButtons.OK,
                                                 MessageBoxIcon.Error);
                            }
                            else
                            {
                                MessageBox.Show("Ersetzungen erfolgreich übernommen.",
                                                 "Ersetzen",
                                                 MessageBoxButtons.OK,
                                                 MessageBoxIcon.Information);

                                m_fgAktualisieren = true;
                            }
                        }
                    };
                    // OK sits on the first row, 40 pixels to the right of the field combo box: 145
                    // + 300 + 40 = 485.
                    m_btnOK.Location = new Point(m_cbQualifikation.Location.X + m_cbQualifikation.Width + 2 * nAbstandZwischenX, m_cbQualifikation.Location.Y);
                    m_btnOK.Height = nButtonHoehe;
                    m_btnOK.Width = nButtonBreite;
                    m_FormBearbeiten.Controls.Add(m_btnOK);
                    //Schließen
                    m_btnAbbrechen.Text = "Schließen";
                    // Before the reload, the row indexes of all selected cells and the column of
                    // the first one are saved. After cmTabelleNeuLaden, the same row indexes in
                    // that column are selected again. This needs at least one selected cell.
                    m_btnAbbrechen.Click += (System.Object? sender, EventArgs? e) =>
                    {
                        //Wenn aktualisiert werden soll, dann ausgewaehlte Zeilen und Spalte wieder einstellen
                        if (m_fgAktualisieren)
                        {
                            List<int> anZeilenMarkiert = new List<int>();
                            foreach (DataGridViewCell? c in m_FormHaupt!.m_DataGrid!.SelectedCells)
                            {
                                anZeilenMarkiert.Add(c.RowIndex);
                            }
                            int nSpalte = m_FormHaupt.m_DataGrid.SelectedCells[0].ColumnIndex;
                            m_FormHaupt.cmTabelleNeuLaden(null, null);
                            // Selection is restored by row position only, so it relies on the
                            // reloaded table having its rows in the same order.
                            for (int i = 0; i < m_FormHaupt.m_DataGrid.Rows.Count; i++)
                            {
                                foreach (int ii in anZeilenMarkiert)
                                {
                                    if (ii == i)
                                    {
                                        m_FormHaupt.m_DataGrid.Rows[i].Cells[nSpalte].Selected = true;
                                        break;
                                    }
                                }
                            }
                            m_FormHaupt.m_DataGrid.FirstDisplayedScrollingColumnIndex = nSpalte;
                            // Scrolls to the row of the last cell in SelectedCells enumeration
                            // order.
                            m_FormHaupt.m_DataGrid.FirstDisplayedScrollingRowIndex = anZeilenMarkiert[anZeilenMarkiert.Count - 1];
                        }
                        m_FormBearbeiten.Close();
                    };
                    m_btnAbbrechen.Location = new Point(m_cbSuchen.Location.X + m_cbSuchen.Width + 2 * nAbstandZwischenX, m_cbSuchen.Location.Y);
                    m_btnAbbrechen.Height = nButtonHoehe;
                    m_btnAbbrechen.Width = nButtonBreite;
                    m_FormBearbeiten.Controls.Add(m_btnAbbrechen);
                    //Logo
                    m_Logo.Image = Resources.Cosl_Sys3;
                    m_Logo.Name = "pictureBox";
                    m_Logo.Size = new Size(nButtonBreite, nButtonBreite);
                    m_Logo.Location = new Point(m_cbErsetzen.Location.X + m_cbErsetzen.Width + 2 * nAbstandZwischenX, m_cbErsetzen.Location.Y);
                    m_Logo.SizeMode = PictureBoxSizeMode.CenterImage;
                    m_Logo.TabStop = false;
                    // The second SizeMode assignment overrides the first, so the logo is stretched
                    // to 100 by 100 pixels.
                    m_Logo.SizeMode = PictureBoxSizeMode.StretchImage;
                    m_FormBearbeiten.Controls.Add(m_Logo);
                    //Ankerpunkte setzen:
                    m_lblQualifikation.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                    m_cbQualifikation.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                    m_chkSuchen.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                    m_cbSuchen.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                    m_lblErsetzen.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                    m_cbErsetzen.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                    m_chkAuswahl.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                    m_btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                    m_btnAbbrechen.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                    m_Logo.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                    //Fensterposition laden
                    DiensteAllgemein.FormPositionLesen(m_FormBearbeiten, m_FormHaupt.m_DBParaKunde);
                }
            }
            catch (Exception ex)
            {
                // Any exception while building makes the method return false. A form that was
                // already shown stays open with whatever controls were added before the failure.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Makes a value usable inside a single-quoted SQL literal. Null becomes "", and each
        /// single quote is doubled, so "O'Neil" becomes "O''Neil".
        /// </summary>
        private static string SqlMaskieren(string? sWert)
        {
            return sWert == null ? "" : sWert.Replace("'", "''");
        }
        #endregion
    }
}
