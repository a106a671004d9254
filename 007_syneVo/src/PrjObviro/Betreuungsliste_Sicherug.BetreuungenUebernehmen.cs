/*
 * Keeps a grid of care assignments for one qualification in step with table
 * T_GEBAEUDE_BETREUUNG_BETREUER, and builds a search-and-replace dialog for the main grid. Each
 * grid row is matched to a Gebaeude by the building number in column 1, then to the first
 * BearbeitungsBetreuer with the same qualification and building ID; fgUngespeicherteAenderungen
 * and BetreuungenUebernehmen both use this matching. After each cell edit,
 * fgUngespeicherteAenderungen decides which controls are enabled, and BetreuungenUebernehmen turns
 * the same differences into UPDATE, INSERT and DELETE statements in m_SQLs and passes them to
 * SQLsAusfuehren. The queries here run through the shared m_FormHaupt.m_DB and its single Reader,
 * which each query method closes before it returns.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using ClosedXML.Excel;
using System.Diagnostics.Eventing.Reader;

namespace PrjObviro
{
    public partial class Betreuungsliste_Sicherug
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal; for example
        /// a'b becomes a''b. Text from grid cells and entries is passed through it before it is
        /// spliced into the SQL built here.
        /// </summary>
        private static string SqlTextMaskieren(string zText)
        {
            // Null becomes an empty string, so callers can concatenate the result without checking
            // for null first.
            if (zText == null)
            {
                return "";
            }
            return zText.Replace("'", "''");
        }

        /// <summary>
        /// Runs after each finished cell edit in m_BearbeitenDgv. The grid has a checkbox in column
        /// 0, the building number in column 1, free text in columns 2 to 5 and, when present, a
        /// combo box in column 6. Each cast below throws InvalidCastException if the edited cell is
        /// of a different type.
        /// </summary>
        private void ZuordnenDg_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            int iX, iY = 0;
            iX = e.ColumnIndex;
            iY = e.RowIndex;
            if (iX == 0)
            {
                DataGridViewCheckBoxCell c = (DataGridViewCheckBoxCell)m_BearbeitenDgv.Rows[iY].Cells[iX];
                object zZuordnen = c.Value;
            }
            else
            {
                if((iX == 2)||(iX == 3)||(iX == 4)||(iX == 5))
                {
                    DataGridViewTextBoxCell c = (DataGridViewTextBoxCell)m_BearbeitenDgv.Rows[iY].Cells[iX];
                    object zZuordnen = c.Value;
                }
                else
                {
                    if (iX == 6)
                    {
                        DataGridViewComboBoxCell c = (DataGridViewComboBoxCell)m_BearbeitenDgv.Rows[iY].Cells[iX];
                        object zZuordnen = c.Value;
                    }
                }
            }
            // With pending changes, the qualification box and the selection box are disabled and
            // OK and reset are enabled; with none it is the reverse. This keeps the qualification
            // that the rows are compared against fixed until the changes are saved or reset.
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
        /// Returns true at the first row that differs from the loaded entries, and false otherwise.
        /// A checked row with a stored entry differs if a text in columns 2 to 5 differs after
        /// trimming, or if column 6 holds a selection. An unchecked row with a stored entry counts
        /// only when it is painted orange. A checked row without a stored entry counts only when it
        /// is painted light green.
        /// </summary>
        private bool fgUngespeicherteAenderungen()
        {
            // SelectedIndex is -1 when nothing is selected; this returns before the Items indexer
            // would throw.
            if (m_cbQualifikation.SelectedIndex < 0)
            {
                return false;
            }
            string zQualifikation = m_cbQualifikation.Items[m_cbQualifikation.SelectedIndex].ToString();
            foreach (DataGridViewRow r in m_BearbeitenDgv.Rows)
            {
                // A checkbox value true becomes "TRUE" here, so both "TRUE" and "1" count as
                // checked. A null Value in column 0 or 1 throws NullReferenceException at this
                // point.
                String zZuordnen = r.Cells[0].Value.ToString().ToUpper().Trim();
                String zBetreuung = r.Cells[1].Value.ToString();
                // If several Gebaeude entries share the building number, the row is compared once
                // for each of them.
                foreach (Gebaeude g in m_Gebaeude)
                {
                    if(g.GEBAEUDENR == zBetreuung)
                    {
                        bool fgVorhanden = false;

                        foreach (BearbeitungsBetreuer b in m_BearbeitungsBetreuer)
                        {
                            if ((b.QUALIFIKATION == zQualifikation) && (b.ID_BETREUUNG == g.ID))
                            {
                                fgVorhanden = true;
                                if ((zZuordnen == "TRUE") || (zZuordnen == "1"))
                                {
                                    // A null cell against a non-blank stored value counts as a
                                    // change. A null cell against a blank stored value passes the
                                    // checks here, and the trimmed comparison below then finds ""
                                    // equal to "".
                                    if ((r.Cells[2].Value == null) && (b.ZUGEHOERIGKEIT.Trim() != ""))
                                    {
                                        return true;
                                    }
                                    if ((r.Cells[3].Value == null) && (b.ZUSATZINFO_PRAE.Trim() != ""))
                                    {
                                        return true;
                                    }
                                    if ((r.Cells[4].Value == null) && (b.ZUSATZINFO_POST.Trim() != ""))
                                    {
                                        return true;
                                    }
                                    if ((r.Cells[5].Value == null) && (b.BEMERKUNGEN.Trim() != ""))
                                    {
                                        return true;
                                    }
                                    // From here on the comparison trims both sides, so a change in
                                    // leading or trailing spaces alone is not counted as a change.
                                    // BetreuungenUebernehmen compares without trimming, so it can
                                    // still write such a row. A null cell reads as an empty
                                    // string here.
                                    if(Convert.ToString(r.Cells[2].Value).Trim() != b.ZUGEHOERIGKEIT.Trim())
                                    {
                                        return true;
                                    }
                                    if (Convert.ToString(r.Cells[3].Value).Trim() != b.ZUSATZINFO_PRAE.Trim())
                                    {
                                        return true;
                                    }
                                    if (Convert.ToString(r.Cells[4].Value).Trim() != b.ZUSATZINFO_POST.Trim())
                                    {
                                        return true;
                                    }
                                    if (Convert.ToString(r.Cells[5].Value).Trim() != b.BEMERKUNGEN.Trim())
                                    {
                                        return true;
                                    }
                                    // Column 6 exists only when the grid has more than six
                                    // columns. Any non-blank choice in it means a move to another
                                    // person is pending.
                                    if (m_BearbeitenDgv.Columns.Count > 6)
                                    {
                                        if ((r.Cells[6].Value != null) && (!string.IsNullOrWhiteSpace(r.Cells[6].Value.ToString())))
                                        {
                                            return true;
                                        }
                                    }
                                }
                                else
                                {
                                    // Color equality also compares whether the colour is a named
                                    // colour, so only a value set as Color.Orange matches, not an
                                    // equal ARGB value. The same holds for the LightGreen check
                                    // below.
                                    if(r.DefaultCellStyle.BackColor == Color.Orange)
                                    {
                                        return true;
                                    }
                                }
                                // Only the first entry that matches the qualification and building
                                // is compared.
                                break;
                            }
                        }
                        // No stored entry and a checked row means a new assignment, which is
                        // counted only when the row is light green.
                        if (!fgVorhanden)
                        {
                            if ((zZuordnen == "TRUE") || (zZuordnen == "1"))
                            {
                                if(r.DefaultCellStyle.BackColor == Color.LightGreen)
                                {
                                    return true;
                                }
                            }
                        }
                    }

                }
            }
            // Also reached for an empty grid, or when no row's building number matches a Gebaeude.
            return false;
        }

        /// <summary>
        /// Looks for any row of building IdBetreuung whose BETREUER equals Spalte and IdPerson
        /// joined by ";". For example, Spalte "X" and IdPerson "42" give BETREUER = 'X;42'. A
        /// failed query also returns false, so callers treat it as "not present".
        /// </summary>
        private bool fgBetreuungSchonVorhanden(string IdBetreuung, string Spalte,string IdPerson)
        {
            string zSQL;

            // Spalte and IdPerson are masked separately and joined with ";", which gives the same
            // text as masking the joined string when it is written in BetreuungenUebernehmen.
            zSQL = "\r\nSELECT\r\n  ID_GUID\r\nFROM\r\n" +
                "  T_GEBAEUDE_BETREUUNG_BETREUER\r\nWHERE\r\n" +
                "  ID_BETREUUNG = '" + SqlTextMaskieren(IdBetreuung) + "'\r\n" +
                "  AND BETREUER = '" + SqlTextMaskieren(Spalte) + ";" + SqlTextMaskieren(IdPerson) + "'";
            // On failure, the full SQL is logged and any open reader is closed before returning.
            if (!this.m_FormHaupt.m_DB.SQLAbfrage(zSQL))
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Betreuer pruefen fehlgeschlagen! SQL: " + zSQL);
                if (this.m_FormHaupt.m_DB.Reader != null)
                    this.m_FormHaupt.m_DB.Reader.Close();
                return false;
            }
            // The reader is closed on both paths.
            if (this.m_FormHaupt.m_DB.Reader.HasRows)
            {
                if (this.m_FormHaupt.m_DB.Reader != null)
                    this.m_FormHaupt.m_DB.Reader.Close();
                return true;
            }
            else
            {
                if (this.m_FormHaupt.m_DB.Reader != null)
                    this.m_FormHaupt.m_DB.Reader.Close();
                return false;
            }            
        }
        /// <summary>
        /// Writes the grid for the selected qualification back to the table. Each call clears
        /// m_SQLs, finds the SPALTE of the qualification and walks the rows with the same matching
        /// as fgUngespeicherteAenderungen. All statements are queued first and then run by
        /// SQLsAusfuehren. A missing column or person returns false before SQLsAusfuehren is
        /// reached, so the statements queued in that call are not executed here.
        /// </summary>
        private bool BetreuungenUebernehmen()
        {
            string zSQL;
            // Starting with an empty list ensures only statements from this call are executed.
            if (m_SQLs != null)
            {
                m_SQLs.Clear();
            }
            else
            {
                m_SQLs = new List<string>();
            }
            // Requires a selected qualification; with SelectedIndex -1 the Items indexer throws.
            string zQualifikation = m_cbQualifikation.Items[m_cbQualifikation.SelectedIndex].ToString();
            string zSpalte = "";

            // The first BearbeitungsSpalte with the same QUALIFIKATION provides SPALTE. If there
            // is none, zSpalte stays empty, and every path that needs it returns false.
            foreach (BearbeitungsSpalte b in m_BearbeitungsSpalten)
            {
                if (b.QUALIFIKATION == zQualifikation)
                {
                    zSpalte = b.SPALTE;
                    break;
                }
            }
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "        \t  Qualifikation: " + zQualifikation);
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "        \t  Spalte: " + zSpalte);
            foreach (DataGridViewRow r in m_BearbeitenDgv.Rows)
            {
                // The checkbox text is read as in fgUngespeicherteAenderungen. Null in column 0 or
                // 1 throws.
                String zZuordnen = r.Cells[0].Value.ToString().ToUpper().Trim();
                String zBetreuung = r.Cells[1].Value.ToString();
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "        \t  Zuordnen: " + zZuordnen);
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "        \t  Betreuung: " + zBetreuung);
                foreach (Gebaeude g in m_Gebaeude)
                {
                    if (g.GEBAEUDENR == zBetreuung)
                    {
                        bool fgVorhanden = false;

                        foreach (BearbeitungsBetreuer b in m_BearbeitungsBetreuer)
                        {
                            if((b.QUALIFIKATION == zQualifikation) && (b.ID_BETREUUNG == g.ID))
                            {
                                fgVorhanden = true;
                                if ((zZuordnen == "TRUE") || (zZuordnen == "1"))
                                {
                                    // A cell emptied to null clears the stored field only when the
                                    // stored value is not blank after trimming.
                                    if ((r.Cells[2].Value == null) && (b.ZUGEHOERIGKEIT.Trim() != ""))
                                    {
                                        m_SQLs.Add("UPDATE T_GEBAEUDE_BETREUUNG_BETREUER SET ZUGEHOERIGKEIT = '" + "" + "' WHERE ID_GUID = '" + SqlTextMaskieren(b.ID_GUID) + "'");
                                    }
                                    if ((r.Cells[3].Value == null) && (b.ZUSATZINFO_PRAE.Trim() != ""))
                                    {
                                        m_SQLs.Add("UPDATE T_GEBAEUDE_BETREUUNG_BETREUER SET ZUSATZINFO_PRAE = '" + "" + "' WHERE ID_GUID = '" + SqlTextMaskieren(b.ID_GUID) + "'");
                                    }
                                    if ((r.Cells[4].Value == null) && (b.ZUSATZINFO_POST.Trim() != ""))
                                    {
                                        m_SQLs.Add("UPDATE T_GEBAEUDE_BETREUUNG_BETREUER SET ZUSATZINFO_POST = '" + "" + "' WHERE ID_GUID = '" + SqlTextMaskieren(b.ID_GUID) + "'");
                                    }
                                    if ((r.Cells[5].Value == null) && (b.BEMERKUNGEN.Trim() != ""))
                                    {
                                        m_SQLs.Add("UPDATE T_GEBAEUDE_BETREUUNG_BETREUER SET BEMERKUNGEN = '" + "" + "' WHERE ID_GUID = '" + SqlTextMaskieren(b.ID_GUID) + "'");
                                    }
                                    // Unlike the change check, this comparison is exact. A stored
                                    // "A " against a cell "A" queues an update, and so does a
                                    // difference in case only.
                                    if ((r.Cells[2].Value != null) && (r.Cells[2].Value.ToString() != b.ZUGEHOERIGKEIT))
                                    {
                                        m_SQLs.Add("UPDATE T_GEBAEUDE_BETREUUNG_BETREUER SET ZUGEHOERIGKEIT = '" + SqlTextMaskieren(r.Cells[2].Value.ToString()) + "' WHERE ID_GUID = '" + SqlTextMaskieren(b.ID_GUID) + "'");
                                    }
                                    if ((r.Cells[3].Value != null) && (r.Cells[3].Value.ToString() != b.ZUSATZINFO_PRAE))
                                    {
                                        m_SQLs.Add("UPDATE T_GEBAEUDE_BETREUUNG_BETREUER SET ZUSATZINFO_PRAE = '" + SqlTextMaskieren(r.Cells[3].Value.ToString()) + "' WHERE ID_GUID = '" + SqlTextMaskieren(b.ID_GUID) + "'");
                                    }
                                    if ((r.Cells[4].Value != null) && (r.Cells[4].Value.ToString() != b.ZUSATZINFO_POST))
                                    {
                                        m_SQLs.Add("UPDATE T_GEBAEUDE_BETREUUNG_BETREUER SET ZUSATZINFO_POST = '" + SqlTextMaskieren(r.Cells[4].Value.ToString()) + "' WHERE ID_GUID = '" + SqlTextMaskieren(b.ID_GUID) + "'");
                                    }
                                    if ((r.Cells[5].Value != null) && (r.Cells[5].Value.ToString() != b.BEMERKUNGEN))
                                    {
                                        m_SQLs.Add("UPDATE T_GEBAEUDE_BETREUUNG_BETREUER SET BEMERKUNGEN = '" + SqlTextMaskieren(r.Cells[5].Value.ToString()) + "' WHERE ID_GUID = '" + SqlTextMaskieren(b.ID_GUID) + "'");
                                    }
                                    if (m_BearbeitenDgv.Columns.Count > 6)
                                    {
                                        // A whitespace-only choice passes this != "" test but is
                                        // rejected by IsNullOrWhiteSpace below, so it causes no
                                        // move.
                                        if ((r.Cells[6].Value != null) && (r.Cells[6].Value.ToString() != ""))
                                        {
                                            string zAuswahl = r.Cells[6].Value.ToString();
                                            if (!string.IsNullOrWhiteSpace(zAuswahl))
                                            {
                                                string zNeuId = "";
                                                // The chosen name is looked up in m_Betreuer of the
                                                // first BearbeitungsSpalte for the qualification.
                                                // The first person with an equal NAME wins, and if
                                                // no name matches, zNeuId stays empty.
                                                foreach (BearbeitungsSpalte bs in m_BearbeitungsSpalten)
                                                {
                                                    if (bs.QUALIFIKATION == zQualifikation)
                                                    {
                                                        foreach (Betreuer p in bs.m_Betreuer)
                                                        {
                                                            if (p.NAME == zAuswahl)
                                                            {
                                                                zNeuId = p.ID_PERSON;
                                                                break;
                                                            }
                                                        }
                                                        break;
                                                    }
                                                }
                                                // Either lookup failing stops the whole method at
                                                // this point.
                                                if (string.IsNullOrWhiteSpace(zSpalte))
                                                {
                                                    m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Spalte konnte nicht ermittelt werden!");
                                                    return false;
                                                }
                                                if (string.IsNullOrWhiteSpace(zNeuId))
                                                {
                                                    m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Person konnte nicht ermittelt werden!");
                                                    return false;
                                                }
                                                // If the target person already holds this building
                                                // in this column, the source row is deleted instead
                                                // of being moved, so the building does not get a
                                                // second row with the same BETREUER. For example,
                                                // with SPALTE "X" and target "42", an existing
                                                // 'X;42' row for the building turns the move into a
                                                // DELETE.
                                                if (fgBetreuungSchonVorhanden(g.ID, zSpalte, zNeuId) == false)
                                                {
                                                    // The joined "Spalte;Id" text is masked as one
                                                    // string and replaces the person of the existing
                                                    // row, identified by its ID_GUID.
                                                    m_SQLs.Add("UPDATE T_GEBAEUDE_BETREUUNG_BETREUER SET BETREUER = '" + SqlTextMaskieren(zSpalte + ";" + zNeuId) + "' WHERE ID_GUID = '" + SqlTextMaskieren(b.ID_GUID) + "'");
                                                }
                                                else
                                                {
                                                    m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "        \t  Betreuung bei Zielperson schon vorhanden! Quellbetreuung wird daher nur geloescht!");
                                                    m_SQLs.Add("DELETE FROM T_GEBAEUDE_BETREUUNG_BETREUER WHERE ID_GUID = '" + SqlTextMaskieren(b.ID_GUID) + "'");
                                                }
                                            }
                                        }
                                    }                                    
                                }
                                else
                                {
                                    // An unchecked row with a stored entry is deleted regardless
                                    // of its colour, although fgUngespeicherteAenderungen counts
                                    // it only when it is orange.
                                    m_SQLs.Add("DELETE FROM T_GEBAEUDE_BETREUUNG_BETREUER WHERE ID_GUID = '" + SqlTextMaskieren(b.ID_GUID) + "'");
                                }
                                // Only the first matching entry is updated or deleted, as in the
                                // change check.
                                break;
                            }
                        }
                        // No stored entry and a checked row queue an INSERT. Unlike the change
                        // check, a light green row colour is not required here.
                        if (!fgVorhanden)
                        {
                            if ((zZuordnen == "TRUE") || (zZuordnen == "1"))
                            {
                                // zSpalte is needed for the BETREUER value of the new row.
                                if (string.IsNullOrWhiteSpace(zSpalte))
                                {
                                    m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Spalte konnte nicht ermittelt werden!");
                                    return false;
                                }
                                // Guid.ToString() gives 32 hex digits with hyphens; the hyphens
                                // are removed and the letters made upper case, which leaves 32
                                // characters used as ID_GUID.
                                string zGUID = Guid.NewGuid().ToString().ToUpper().Replace("{", "").Replace("}", "").Replace("-", "");
                                // The new row is assigned to m_Id. A null cell of 2 to 5 is
                                // written as an empty string.
                                zSQL = string.Format("INSERT INTO T_GEBAEUDE_BETREUUNG_BETREUER (ID_GUID,ID_BETREUUNG,BETREUER,ZUGEHOERIGKEIT,ZUSATZINFO_PRAE,ZUSATZINFO_POST,BEMERKUNGEN) VALUES({0},{1},{2},{3},{4},{5},{6})",
                                    "'" + zGUID + "'",
                                    "'" + SqlTextMaskieren(g.ID) + "'",
                                    "'" + SqlTextMaskieren(zSpalte + ";" + m_Id) + "'",
                                    "'" + SqlTextMaskieren(Convert.ToString(r.Cells[2].Value)) + "'",
                                    "'" + SqlTextMaskieren(Convert.ToString(r.Cells[3].Value)) + "'",
                                    "'" + SqlTextMaskieren(Convert.ToString(r.Cells[4].Value)) + "'",
                                    "'" + SqlTextMaskieren(Convert.ToString(r.Cells[5].Value)) + "'");
                                // The INSERT is added before any UPDATE or DELETE on zGUID below,
                                // so those statements come after it in m_SQLs.
                                m_SQLs.Add(zSQL);
                                if (m_BearbeitenDgv.Columns.Count > 6)
                                {
                                    // Only null is checked here before the whitespace test; the
                                    // outcome is the same as in the stored-entry branch.
                                    if (r.Cells[6].Value != null)
                                    {
                                        string zAuswahl = r.Cells[6].Value.ToString();
                                        if (!string.IsNullOrWhiteSpace(zAuswahl))
                                        {
                                            string zNeuId = "";
                                            foreach (BearbeitungsSpalte bs in m_BearbeitungsSpalten)
                                            {
                                                if (bs.QUALIFIKATION == zQualifikation)
                                                {
                                                    foreach (Betreuer p in bs.m_Betreuer)
                                                    {
                                                        if (p.NAME == zAuswahl)
                                                        {
                                                            zNeuId = p.ID_PERSON;
                                                            break;
                                                        }
                                                    }
                                                    break;
                                                }
                                            }                                            
                                            // zSpalte was already checked on this path, so only
                                            // the person lookup can fail here.
                                            if (string.IsNullOrWhiteSpace(zNeuId))
                                            {
                                                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Person konnte nicht ermittelt werden!");
                                                return false;
                                            }
                                            // If the target already holds the building, the row
                                            // just queued for insertion is deleted again. The net
                                            // effect is that no new row is added for this
                                            // building.
                                            if (fgBetreuungSchonVorhanden(g.ID, zSpalte, zNeuId) == false)
                                            {
                                                m_SQLs.Add("UPDATE T_GEBAEUDE_BETREUUNG_BETREUER SET BETREUER = '" + SqlTextMaskieren(zSpalte + ";" + zNeuId) + "' WHERE ID_GUID = '" + zGUID + "'");
                                            }
                                            else
                                            {
                                                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "        \t  Betreuung bei Zielperson schon vorhanden! Quellbetreuung wird daher nur geloescht!");
                                                m_SQLs.Add("DELETE FROM T_GEBAEUDE_BETREUUNG_BETREUER WHERE ID_GUID = '" + zGUID + "'");
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Any failure reported by SQLsAusfuehren is logged and returned as false.
            if (!SQLsAusfuehren())
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Ausfuehren der SQLs fehlgeschlagen!");
                return false;
            }
            return true;
        }
        /// <summary>
        /// The return value says whether the check could be made, and fgRechtVorhanden says whether
        /// the right exists. m_fgKeineRechte is checked before m_fgAlleRechte, so it wins if both
        /// are set. Otherwise the right exists when one of the user's SPALTE values equals the
        /// bound field name of the column of the first selected cell in the main grid. When the
        /// user has rows but none match, the method returns false and leaves fgRechtVorhanden as
        /// the caller passed it.
        /// </summary>
        private bool PruefeErsetzenBerechtigung(ref bool fgRechtVorhanden)
        {
            if (m_fgKeineRechte)
            {
                fgRechtVorhanden = false;
                return true;
            }
            if(m_fgAlleRechte)
            {
                fgRechtVorhanden = true;
                return true;
            }
            string zSQL;

            // The user is found by the Windows user name. The LEFT JOIN still yields a row when
            // the person has no T_GEBAEUDE_BEARBEITUNG entry; its SPALTE is DBNull, which ToString
            // turns into "".
            zSQL = "\r\nSELECT\r\n  p.ID_GUID,\r\n  b.SPALTE\r\nFROM\r\n" +
                "  T_GEBAEUDE_PERSONEN p\r\n" +
                "  LEFT JOIN T_GEBAEUDE_BEARBEITUNG b ON b.ID_PERSON = p.ID_GUID\r\n" +
                "WHERE\r\n  p.BENUTZERKENNUNG = '" + SqlTextMaskieren(System.Environment.UserName) + "'\r\n";
            
            if (!this.m_FormHaupt.m_DB.SQLAbfrage(zSQL))
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler,"      \t  Betreuer einlesen fehlgeschlagen! SQL: " + zSQL);
                if (this.m_FormHaupt.m_DB.Reader != null)
                    this.m_FormHaupt.m_DB.Reader.Close();
                return false;
            }
            // An unknown user counts as a finished check without the right.
            if (!this.m_FormHaupt.m_DB.Reader.HasRows)
            {
                if (this.m_FormHaupt.m_DB.Reader != null)
                    this.m_FormHaupt.m_DB.Reader.Close();
                fgRechtVorhanden = false;
                return true;
            }
            while (this.m_FormHaupt.m_DB.Reader.Read())
            {
                // The comparison uses DataPropertyName, the bound field, not the header text.
                // SelectedCells[0] requires at least one selected cell in the main grid, otherwise
                // it throws.
                if (this.m_FormHaupt.m_DB.Reader["SPALTE"].ToString().Trim() == m_FormHaupt.m_DataGrid.Columns[m_FormHaupt.m_DataGrid.SelectedCells[0].ColumnIndex].DataPropertyName)
                {
                    if (this.m_FormHaupt.m_DB.Reader != null)
                        this.m_FormHaupt.m_DB.Reader.Close();
                    fgRechtVorhanden = true;
                    return true;
                }
            }
            // The reader is exhausted without a matching column.
            if (this.m_FormHaupt.m_DB.Reader != null)
                this.m_FormHaupt.m_DB.Reader.Close();
            return false;
        }
        /// <summary>
        /// Builds the modeless replace dialog. Only the header of the selected main-grid column is
        /// offered as the field, and the search and replace lists are filled from m_Suchen and
        /// m_Ersetzen. The wait cursor stays up only while the controls are built, and the method
        /// returns while the dialog remains open. Any exception turns into false.
        /// </summary>
        private bool FormSuchenErsetzenAufbauen()
        {
            try
            {                
                using (new SYVELIO.WarteMausZeiger(m_FormHaupt))
                {
                    // The dialog's client area is 600 by 210 pixels. The combo boxes are 300 wide
                    // and the buttons 100 by 20.
                    int iFormW = 600, iFormH = 210;
                    int iY = 25;
                    int iX = 10;
                    int iAbstX = 10;
                    int iAbstY = 20;
                    int iAbstY2 = 20;
                    int iBtnH = 20;
                    int iBtnW = 100;
                    int iNeugradY = 20;
                    int iNeugradX = 300;
                    int iBreiteLabel = 100;

                    m_lblQualifikation = new System.Windows.Forms.Label();
                    m_cbQualifikation = new System.Windows.Forms.ComboBox();
                    m_chkSuchen = new System.Windows.Forms.CheckBox();
                    m_cbSuchen = new System.Windows.Forms.ComboBox();
                    m_lblErsetzen = new System.Windows.Forms.Label();
                    m_cbErsetzen = new System.Windows.Forms.ComboBox();
                    m_chkAuswahl = new System.Windows.Forms.CheckBox();

                    m_Logo = new System.Windows.Forms.PictureBox();
                    m_btnOK = new System.Windows.Forms.Button();
                    m_btnAbbrechen = new System.Windows.Forms.Button();                    

                    // Without a control box the title bar has no close button, so Schließen is the
                    // visible way to close the dialog.
                    m_FormBearbeiten = new Form();
                    m_FormBearbeiten.ControlBox = false;
                    m_FormBearbeiten.FormClosing += (sender, e) =>
                    {
                    };
                    // The result is preset to Cancel; none of the code here changes it.
                    m_FormBearbeiten.DialogResult = DialogResult.Cancel;
                    m_FormBearbeiten.Name = "FormBetreuungenSuchenErsetzen4";
                    m_FormBearbeiten.ShowIcon = false;
                    m_FormBearbeiten.MinimizeBox = false;
                    m_FormBearbeiten.MaximizeBox = false;
                    // Resizing is limited to widths of 600 to 1000 and heights of 240 to 300.
                    m_FormBearbeiten.MinimumSize = new Size(600, 240);
                    m_FormBearbeiten.MaximumSize = new Size(1000, 300);                    
                    m_FormBearbeiten.StartPosition = FormStartPosition.CenterScreen;
                    m_FormBearbeiten.FormBorderStyle = FormBorderStyle.Sizable;
                    m_FormBearbeiten.SizeGripStyle = SizeGripStyle.Show;
                    m_FormBearbeiten.Text = "Ersetzen";
                    m_FormBearbeiten.Icon = syneVo.Properties.Resources.Home;
                    // Show opens the form modelessly before any control exists. The client size is
                    // set afterwards, and the controls are added to the visible form.
                    m_FormBearbeiten.Show();
                    m_FormBearbeiten.ClientSize = new Size(iFormW, iFormH);

                    m_lblQualifikation.Height = iNeugradY;
                    m_lblQualifikation.Width = iBreiteLabel;
                    // Point takes x first, so the label sits at x 25 and y 10.
                    m_lblQualifikation.Location = new Point(iY, iX);
                    m_lblQualifikation.Text = "Feldname:";
                    m_FormBearbeiten.Controls.Add(m_lblQualifikation);

                    m_cbQualifikation.Enabled = false;
                    m_cbQualifikation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                    m_cbQualifikation.Height = iNeugradY;
                    m_cbQualifikation.Width = iNeugradX;
                    // The combo box starts right of the label, at x 25 + 100 + 10 = 135, on the
                    // label's y.
                    m_cbQualifikation.Location = new Point(m_lblQualifikation.Location.X + m_lblQualifikation.Width + iAbstX, m_lblQualifikation.Location.Y);
                    m_cbQualifikation.SelectedIndexChanged += (sender, e) =>
                    {                       

                    };
                    // The only item is the header of the column of the first selected main-grid
                    // cell. With the box disabled and index 0 selected, the field cannot be
                    // changed. This throws if no cell is selected.
                    m_cbQualifikation.Items.Add(m_FormHaupt.m_DataGrid.Columns[m_FormHaupt.m_DataGrid.SelectedCells[0].ColumnIndex].HeaderText);
                    m_cbQualifikation.SelectedIndex = 0;
                    m_FormBearbeiten.Controls.Add(m_cbQualifikation);

                    m_chkSuchen.Checked = true;
                    m_chkSuchen.Enabled = false;
                    m_chkSuchen.Text = "Suchen nach:";
                    // The checkbox is placed 15 pixels left of the label, at x 10, and iAbstY2
                    // below the qualification box.
                    m_chkSuchen.Location = new Point(m_lblQualifikation.Location.X - 15, m_cbQualifikation.Location.Y + m_cbQualifikation.Height + iAbstY2);
                    m_FormBearbeiten.Controls.Add(m_chkSuchen);

                    m_cbSuchen.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                    m_cbSuchen.Height = iNeugradY;
                    m_cbSuchen.Width = iNeugradX;
                    m_cbSuchen.Location = new Point(m_cbQualifikation.Location.X, m_cbQualifikation.Location.Y + m_cbQualifikation.Height + iAbstY2);
                    // The first search entry is selected only when the list is not empty, since
                    // setting index 0 on an empty combo box would throw.
                    foreach(string s in m_Suchen)
                    {
                        m_cbSuchen.Items.Add(s);
                    }
                    if (m_cbSuchen.Items.Count > 0)
                        m_cbSuchen.SelectedIndex = 0;
                    m_FormBearbeiten.Controls.Add(m_cbSuchen);

                    m_lblErsetzen.Height = iNeugradY;
                    m_lblErsetzen.Width = iBreiteLabel;
                    m_lblErsetzen.Location = new Point(m_lblQualifikation.Location.X, m_cbSuchen.Location.Y + m_cbSuchen.Height + iAbstY2);
                    m_lblErsetzen.Text = "Ersetzen durch:";
                    m_FormBearbeiten.Controls.Add(m_lblErsetzen);

                    m_cbErsetzen.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                    m_cbErsetzen.Height = iNeugradY;
                    m_cbErsetzen.Width = iNeugradX;
                    m_cbErsetzen.Location = new Point(m_lblErsetzen.Location.X + m_lblErsetzen.Width + iAbstX, m_lblErsetzen.Location.Y);

                    foreach (string s in m_Ersetzen)
                    {
                        m_cbErsetzen.Items.Add(s);
                    }
                    if (m_cbErsetzen.Items.Count > 0)
                        m_cbErsetzen.SelectedIndex = 0;
                    m_FormBearbeiten.Controls.Add(m_cbErsetzen);

                    // Checked and disabled, so only the selected fields are replaced.
                    m_chkAuswahl.Checked = true;
                    m_chkAuswahl.Enabled = false;
                    m_chkAuswahl.Text = "nur ausgewählte Felder ersetzen";

                    m_chkAuswahl.Location = new Point(m_lblErsetzen.Location.X, m_lblErsetzen.Location.Y + m_lblErsetzen.Height + iAbstY2);                    
                    m_chkAuswahl.Width = iNeugradX;
                    m_FormBearbeiten.Controls.Add(m_chkAuswahl);

                    m_btnOK.Text = "OK";
                    // After confirmation, ErsetzungDurchfuehren runs. On success,
                    // m_fgAktualisieren is set so that closing reloads the main grid, and the
                    // dialog stays open for further replacements.
                    m_btnOK.Click += (sender, e) =>
                    {
                        if (MessageBox.Show("Wollen Sie die Ersetzungen wirklich durchführen?", "Ersetzen", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                        {
                            if(!this.ErsetzungDurchfuehren())
                            {                                
                                MessageBox.Show("Beim Ersetzen ist ein Fehler aufgetreten!", "Ersetzen", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                return;
                            }
                            MessageBox.Show("Ersetzungen erfolgreich übernommen.", "Ersetzen", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);                            
                            m_fgAktualisieren = true;
                        }
                    };
                    // The OK button sits right of the qualification box, at x 135 + 300 + 20 =
                    // 455.
                    m_btnOK.Location = new Point(m_cbQualifikation.Location.X + m_cbQualifikation.Width + 2 * iAbstX, m_cbQualifikation.Location.Y);
                    m_btnOK.Height = iBtnH;
                    m_btnOK.Width = iBtnW;
                    m_FormBearbeiten.Controls.Add(m_btnOK);

                    m_btnAbbrechen.Text = "Schließen";
                    // If a replacement succeeded, this remembers the row indices of the selected
                    // main-grid cells and the column of the first one, reloads the table,
                    // reselects those rows in that column and scrolls there. The row used for
                    // scrolling is the last entry in SelectedCells order.
                    m_btnAbbrechen.Click += (sender, e) =>
                    {
                        if (m_fgAktualisieren)
                        {
                            List<int> iIndex = new List<int>();
                            foreach (DataGridViewCell c in m_FormHaupt.m_DataGrid.SelectedCells)
                            {
                                iIndex.Add(c.RowIndex);
                            }
                            // The column is read before the reload, because the reload can change
                            // the selection.
                            int iCol = m_FormHaupt.m_DataGrid.SelectedCells[0].ColumnIndex;
                            m_FormHaupt.cmTabelleNeuLaden(null, null);
                            // Each remembered index that is within the reloaded row count is
                            // selected again; duplicate indices only select the same cell twice.
                            for (int i = 0; i < m_FormHaupt.m_DataGrid.Rows.Count; i++)
                            {
                                foreach (int iSelIndex in iIndex)
                                {
                                    if (iSelIndex == i)
                                    {
                                        m_FormHaupt.m_DataGrid.Rows[i].Cells[iCol].Selected = true;
                                    }
                                }
                            }
                            m_FormHaupt.m_DataGrid.FirstDisplayedScrollingColumnIndex = iCol;
                            m_FormHaupt.m_DataGrid.FirstDisplayedScrollingRowIndex = iIndex[iIndex.Count - 1];
                        }
                        m_FormBearbeiten.Close();
                    };
                    m_btnAbbrechen.Location = new System.Drawing.Point(m_cbSuchen.Location.X + m_cbSuchen.Width + 2 * iAbstX, m_cbSuchen.Location.Y);
                    m_btnAbbrechen.Height = iBtnH;
                    m_btnAbbrechen.Width = iBtnW;
                    m_FormBearbeiten.Controls.Add(m_btnAbbrechen);

                    // The logo is 100 by 100 and sits right of the replace box. Its SizeMode is
                    // set twice, and the later StretchImage is the one that stays.
                    m_Logo.Image = syneVo.Properties.Resources.Cosl_Sys3;
                    m_Logo.Name = "pictureBox";
                    m_Logo.Size = new System.Drawing.Size(iBtnW, iBtnW);
                    m_Logo.Location = new System.Drawing.Point(m_cbErsetzen.Location.X + m_cbErsetzen.Width + 2 * iAbstX, m_cbErsetzen.Location.Y);
                    m_Logo.SizeMode = PictureBoxSizeMode.CenterImage;
                    m_Logo.TabStop = false;
                    m_Logo.SizeMode = PictureBoxSizeMode.StretchImage;
                    m_FormBearbeiten.Controls.Add(m_Logo);

                    // With these anchors the three combo boxes widen with the form, the buttons
                    // stay at the right edge and the logo stays at the bottom right.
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

                    // Called last, after all controls and anchors are set, with the form and
                    // m_DBParaKunde.
                    syneVo.DiensteAllgemein.FormPositionLesen(m_FormBearbeiten, m_FormHaupt.m_DBParaKunde);
                }
                return true;
            }
            catch (Exception e)
            {
                // The exception is not logged, and controls added before it stay on the form that
                // is already shown.
                return false;
            }
        }        
    }
}
