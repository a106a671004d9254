/*
 * Handles grid actions for distribution areas, splice modules, splitter outputs, POPs and the
 * deletion of customer nodes. The public entry methods check for write mode, a non-empty row
 * selection and an ID_GUID column. They then take the ID from each selected row and either build
 * SQL per Knoten or hand the ID list to a private worker. The workers query through
 * m_FormHaupt.m_DB, closing its shared Reader after every query before the next one is issued.
 * They collect child IDs and queue INSERT or DELETE statements into the shared m_SQLs list, which
 * is passed to SQLsAusfuehren only after all lookups succeeded. Failures are logged with
 * m_fgZeigeLog set, or shown in a message box, and return false.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SYVELIO;
using LanlaNix;

namespace PrjLWLMP
{
    public partial class Faserplanung
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside the '...' literals of the SQL
        /// strings below, for example A'B becomes A''B. A null input returns null, which
        /// string.Format then writes as an empty string, giving ''.
        /// </summary>
        private static string SQLWertMaskieren(string Wert)
        {
            return Wert == null ? null : Wert.Replace("'", "''");
        }

        /// <summary>
        /// Deletes the nodes of the given customer numbers together with their patch fields and
        /// slots. Each number is resolved to a node ID through ID_MP_ABNEHMER. The field and slot
        /// IDs are then gathered, and the DELETE statements are queued and run once at the end. Any
        /// failure while looking up the IDs returns false before a single DELETE is queued, so
        /// nothing is removed in that case.
        /// </summary>
        private bool KundeLoeschen(List<string> Nummern)
        {
            if (m_Log != null)
                m_Log.Eintrag (Log.Wichtigkeit.Info, string.Format("  START:\t- ABNEHMER KNOTEN LOESCHEN -"));

            // A fresh list is used, so statements queued by an earlier action are not executed a
            // second time through SQLsAusfuehren.
            m_SQLs = new List<string>();

            List<string> KnotenIds = new List<string>();
            List<string> RangierfeldIds = new List<string>();
            List<string> StecpkplatzIds = new List<string>();

            foreach (string Nummer in Nummern)
            {
                // Knoten ermitteln
                string KnotenId = "";
                string SQL = string.Format("SELECT ID_GUID FROM {0}.T_LWL_KNOTEN WHERE ID_MP_ABNEHMER = '{1}'", m_BenutzerSachinfo, SQLWertMaskieren(Nummer));
                // When SQLAbfrage reports failure, the full SQL text is logged for diagnosis. The
                // Reader is closed only if one was opened, and m_fgZeigeLog is set before
                // returning false.
                if (!m_FormHaupt.m_DB.SQLAbfrage(SQL))
                {
                    if (m_Log != null)
                        m_Log.Eintrag (Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlerhaft! SQL:\r\n\r\n{0}\r\n", SQL));

                    if (m_FormHaupt.m_DB.Reader != null)
                        m_FormHaupt.m_DB.Reader.Close();

                    m_fgZeigeLog = true;
                    return false;
                }

                // A customer number without a node aborts the whole batch, including numbers that
                // resolved fine earlier in the loop, because no DELETE has been queued yet.
                if (!m_FormHaupt.m_DB.Reader.HasRows)
                {
                    if (m_Log != null)
                        m_Log.Eintrag (Log.Wichtigkeit.Fehler, string.Format("      \t  Keine Daten vorhanden!"));

                    if (m_FormHaupt.m_DB.Reader != null)
                        m_FormHaupt.m_DB.Reader.Close();

                    m_fgZeigeLog = true;
                    return false;
                }

                // Only the first row is read, so if several nodes carry the same customer number,
                // only one of them is collected for deletion.
                if (m_FormHaupt.m_DB.Reader.Read()) KnotenId = m_FormHaupt.m_DB.Reader["ID_GUID"].ToString();

                if (m_FormHaupt.m_DB.Reader != null)
                    m_FormHaupt.m_DB.Reader.Close();

                // The row can exist while ID_GUID is DBNull, whose ToString() is an empty string,
                // so HasRows alone does not guarantee a usable ID.
                if (String.IsNullOrWhiteSpace(KnotenId))
                {
                    if (m_Log != null)
                        m_Log.Eintrag (Log.Wichtigkeit.Fehler, string.Format("      \t  Id des Abnehmer konnte nicht ermittelt werden!"));

                    m_fgZeigeLog = true;
                    return false;
                }

                // Rangierfelder ermitteln
                SQL = string.Format("SELECT ID_GUID FROM {0}.T_LWL_RANGIER_FELDER WHERE ID_KNOTEN = '{1}'", m_BenutzerSachinfo, SQLWertMaskieren(KnotenId));
                // Unlike a missing node, a missing patch field is not an error: the node ID is
                // still collected and deleted below.
                if (!m_FormHaupt.m_DB.SQLAbfrage(SQL))
                {
                    if (m_Log != null)
                        m_Log.Eintrag (Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlerhaft! SQL:\r\n\r\n{0}\r\n", SQL));

                    if (m_FormHaupt.m_DB.Reader != null)
                        m_FormHaupt.m_DB.Reader.Close();

                    m_fgZeigeLog = true;
                    return false;
                }

                // All IDs are read into RangierfeldIds and the Reader is closed before the slot
                // queries, because those queries reuse the same m_DB Reader.
                if (m_FormHaupt.m_DB.Reader.HasRows)
                {
                    while (m_FormHaupt.m_DB.Reader.Read()) RangierfeldIds.Add(m_FormHaupt.m_DB.Reader["ID_GUID"].ToString());

                    if(m_FormHaupt.m_DB.Reader != null)
                        m_FormHaupt.m_DB.Reader.Close();

                    // Steckplätze ermitteln
                    foreach (string RangierfeldId in RangierfeldIds)
                    {
                        SQL = string.Format("SELECT ID_GUID FROM {0}.T_LWL_RANGIER_STECKPLAETZE WHERE ID_RANGIER_FELD = '{1}'", m_BenutzerSachinfo, SQLWertMaskieren(RangierfeldId));
                        if (!m_FormHaupt.m_DB.SQLAbfrage(SQL))
                        {
                            if (m_Log != null)
                                m_Log.Eintrag (Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlerhaft! SQL:\r\n\r\n{0}\r\n", SQL));

                            if(m_FormHaupt.m_DB.Reader != null)
                                m_FormHaupt.m_DB.Reader.Close();

                            m_fgZeigeLog = true;
                            return false;
                        }

                        // The Reader is closed on both the HasRows and the empty branch, so the
                        // next query on m_DB never meets an open Reader.
                        if (m_FormHaupt.m_DB.Reader.HasRows)
                        {
                            while (m_FormHaupt.m_DB.Reader.Read()) StecpkplatzIds.Add(m_FormHaupt.m_DB.Reader["ID_GUID"].ToString());

                            if (m_FormHaupt.m_DB.Reader != null)
                                m_FormHaupt.m_DB.Reader.Close();
                        }
                        else if (m_FormHaupt.m_DB.Reader != null)
                            m_FormHaupt.m_DB.Reader.Close();
                    }
                }
                else if (m_FormHaupt.m_DB.Reader != null)
                    m_FormHaupt.m_DB.Reader.Close();

                // The node ID is added only after all its child lookups succeeded, so the node
                // list contains only nodes whose children were gathered.
                KnotenIds.Add(KnotenId);
            }

            // Delete SQLs erzeugen
            foreach (string StecpkplatzId in StecpkplatzIds)
            {
                // The DELETEs are queued children first: slots, then patch fields, then nodes.
                // This way no row is removed while a row collected below it still refers to it in
                // these tables.
                m_SQLs.Add(string.Format("DELETE FROM {0}.T_LWL_RANGIER_STECKPLAETZE WHERE ID_GUID = '{1}'", m_BenutzerSachinfo, SQLWertMaskieren(StecpkplatzId)));
            }

            foreach (string RangierfeldId in RangierfeldIds)
            {
                m_SQLs.Add(string.Format("DELETE FROM {0}.T_LWL_RANGIER_FELDER WHERE ID_GUID = '{1}'", m_BenutzerSachinfo, SQLWertMaskieren(RangierfeldId)));
            }
            foreach (string KnotenId in KnotenIds)
            {
                m_SQLs.Add(string.Format("DELETE FROM {0}.T_LWL_KNOTEN WHERE ID_GUID = '{1}'", m_BenutzerSachinfo, SQLWertMaskieren(KnotenId)));
            }


            // All queued statements go to SQLsAusfuehren in one call, and its result alone decides
            // whether the deletion is reported as successful in the log.
            if (!SQLsAusfuehren(m_SQLs))
            {
                if (m_Log != null)
                    m_Log.Eintrag (Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ausfuehren der SQLs!"));

                m_fgZeigeLog = true;
                return false;
            }

            if (m_Log != null)
                m_Log.Eintrag (Log.Wichtigkeit.Info, string.Format("  ENDE: \t- ABNEHMER KNOTEN LOESCHEN -"));

            return true;
        }

        // *****************************************************
        // Schachtmuffe anlegen
        // *****************************************************
        public bool SchachtMuffeAnlegen()
        {
            // Write actions are refused outside syneVo.Modus.Schreiben before anything is read or
            // queued.
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return false;
            }

            // Every selected row becomes one Knoten, so at least one row is required.
            DataGridViewSelectedRowCollection selectedRows = m_FormHaupt.m_DataGrid.SelectedRows;
            if (selectedRows.Count < 1)
            {
                SYVELIO.MeldungsFenster.Zeigen(@"Bitte wählen Sie mindestens einen Datensatz!");
                return false;
            }

            string ColumnName = "ID_GUID";
            // SpaltenIndex returns -1 when the grid has no ID_GUID column. Without that column,
            // the row IDs cannot be read.
            int ColumnIndex = SpaltenIndex(m_FormHaupt.m_DataGrid, ColumnName, true);
            if (ColumnIndex == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht finden!", ColumnName));
                return false;
            }

            // This action always works with the Bestand status; it has no Status parameter, unlike
            // VerteilbereichErzeugen.
            m_Status = m_StatusBestand;

            m_SQLs = new List<string>();
            for (int i = 0; i < selectedRows.Count; i++)
            {
                // m_fgVorhanden is set to true because the selected node already exists. No node
                // SQL is generated here, only splitter-cassette and patch-field SQL for it.
                Knoten sp = new Knoten();
                sp.m_ID_GUID = selectedRows[i].Cells[ColumnIndex].Value.ToString();
                sp.m_fgVorhanden = true;

                // The first node that fails here aborts the action before SQLsAusfuehren runs, so
                // the statements queued for earlier rows are never executed.
                if (!ErzeugeSchachtRangierfelder(sp, m_Status, true, true))
                {
                    SYVELIO.MeldungsFenster.Zeigen("Fehler beim Erzeugen des Spleissmoduls bei Knoten Id: " + sp.m_ID_GUID);
                    return false;
                }

                // For each node, the splitter-cassette statements are queued before the
                // patch-field statements, and that order is kept in m_SQLs.
                m_SQLs.AddRange(ErzeugeSQLSplitterkassetten(sp));
                m_SQLs.AddRange(ErzeugeSQLRangierfelder(sp));

            }

            // The SQL for all selected nodes runs as one batch after the loop. The success message
            // appears only when that batch reports success.
            if (!SQLsAusfuehren(m_SQLs))
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Erzeugen der Spleissmodule!");
                return false;
            }

            SYVELIO.MeldungsFenster.Zeigen("Spleissmodule erzeugt.");

            return true;
        }


        // *****************************************************
        // Splitterausgänge auflegen
        // *****************************************************
        public bool SplitterausgaengeAuflegen()
        {
            // Follows the same mode, selection and column checks as SchachtMuffeAnlegen, then
            // routes the splitter outputs of each selected node onto patch fields.
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return false;
            }

            DataGridViewSelectedRowCollection selectedRows = m_FormHaupt.m_DataGrid.SelectedRows;
            if (selectedRows.Count < 1)
            {
                SYVELIO.MeldungsFenster.Zeigen(@"Bitte wählen Sie mindestens einen Datensatz!");
                return false;
            }

            string ColumnName = "ID_GUID";
            int ColumnIndex = SpaltenIndex(m_FormHaupt.m_DataGrid, ColumnName, true);
            if (ColumnIndex == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht finden!", ColumnName));
                return false;
            }

            // Like the manhole action, this always uses the Bestand status.
            m_Status = m_StatusBestand;

            m_SQLs = new List<string>();
            for (int i = 0; i < selectedRows.Count; i++)
            {
                Knoten sp = new Knoten();
                sp.m_ID_GUID = selectedRows[i].Cells[ColumnIndex].Value.ToString();
                sp.m_fgVorhanden = true;

                // The ref flag is reset before each lookup, because the first call may have set
                // it. Its value is not read afterwards in this method.
                bool fgVorhanden = false;
                // The existing splice modules and splitter cassettes are loaded into sp first, so
                // that LegeSchachtSplitterausgaengeAuf works on the stored state of the node
                // rather than an empty Knoten.
                if (!HoleVerteilbereichsSpleissmodule(sp, ref fgVorhanden))
                {
                    SYVELIO.MeldungsFenster.Zeigen("Vorhandene Spleissmodule konnten nicht ermittelt werden bei Knoten Id: " + sp.m_ID_GUID);
                    return false;
                }

                fgVorhanden = false;
                if (!HoleVerteilbereichsSplitterkassetten(sp, ref fgVorhanden))
                {
                    SYVELIO.MeldungsFenster.Zeigen("Vorhandene Splitterkassetten konnten nicht ermittelt werden bei Knoten Id: " + sp.m_ID_GUID);
                    return false;
                }

                // Only patch-field SQL is queued after routing. Splitter cassettes are read but
                // not rewritten by this action.
                if (!LegeSchachtSplitterausgaengeAuf(sp))
                {
                    SYVELIO.MeldungsFenster.Zeigen("Fehler beim Auflegen der Splitterausgaenge bei Knoten Id: " + sp.m_ID_GUID);
                    return false;
                }

                m_SQLs.AddRange(ErzeugeSQLRangierfelder(sp));
            }

            if (!SQLsAusfuehren(m_SQLs))
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Auflegen der Splitterausgänge!");
                return false;
            }

            SYVELIO.MeldungsFenster.Zeigen("Splitterausgänge aufgelegt.");

            return true;
        }

        // *****************************************************
        // Splitterausgänge lösen
        // *****************************************************
        public bool SplitterausgaengeLoesen()
        {
            // Mirror of SplitterausgaengeAuflegen. It loads the same existing modules and
            // cassettes, then calls LoeseSchachtSplitterausgaenge instead of the routing step and
            // again queues only patch-field SQL.
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return false;
            }

            DataGridViewSelectedRowCollection selectedRows = m_FormHaupt.m_DataGrid.SelectedRows;
            if (selectedRows.Count < 1)
            {
                SYVELIO.MeldungsFenster.Zeigen(@"Bitte wählen Sie mindestens einen Datensatz!");
                return false;
            }

            string ColumnName = "ID_GUID";
            int ColumnIndex = SpaltenIndex(m_FormHaupt.m_DataGrid, ColumnName, true);
            if (ColumnIndex == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht finden!", ColumnName));
                return false;
            }

            m_Status = m_StatusBestand;

            m_SQLs = new List<string>();
            for (int i = 0; i < selectedRows.Count; i++)
            {
                Knoten sp = new Knoten();
                sp.m_ID_GUID = selectedRows[i].Cells[ColumnIndex].Value.ToString();
                sp.m_fgVorhanden = true;

                bool fgVorhanden = false;
                if (!HoleVerteilbereichsSpleissmodule(sp, ref fgVorhanden))
                {
                    SYVELIO.MeldungsFenster.Zeigen("Vorhandene Spleissmodule konnten nicht ermittelt werden bei Knoten Id: " + sp.m_ID_GUID);
                    return false;
                }

                fgVorhanden = false;
                if (!HoleVerteilbereichsSplitterkassetten(sp, ref fgVorhanden))
                {
                    SYVELIO.MeldungsFenster.Zeigen("Vorhandene Splitterkassetten konnten nicht ermittelt werden bei Knoten Id: " + sp.m_ID_GUID);
                    return false;
                }

                // The second argument is passed as false here, and the result of the call decides
                // whether the whole action stops for this node.
                if (!LoeseSchachtSplitterausgaenge(sp, false))
                {
                    SYVELIO.MeldungsFenster.Zeigen("Fehler beim Lösen der Splitterausgaenge bei Knoten Id: " + sp.m_ID_GUID);
                    return false;
                }

                m_SQLs.AddRange(ErzeugeSQLRangierfelder(sp));
            }

            // Nothing is written unless every selected node was processed, since the batch runs
            // only after the loop completed.
            if (!SQLsAusfuehren(m_SQLs))
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Lösen der Splitterausgänge!");
                return false;
            }

            SYVELIO.MeldungsFenster.Zeigen("Splitterausgänge glöst.");

            return true;
        }


        // *****************************************************
        // VERTEILBEREICH ERZEUGEN - Plangebiet und Betrieb
        // *****************************************************
        public bool VerteilbereichErzeugen(Status status)
        {
            // Entry point for creating distribution areas. The caller chooses between existing and
            // planned state through the status argument.
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return false;
            }

            DataGridViewSelectedRowCollection selectedRows = m_FormHaupt.m_DataGrid.SelectedRows;
            if (selectedRows.Count < 1)
            {
                SYVELIO.MeldungsFenster.Zeigen(@"Bitte wählen Sie mindestens einen Datensatz!");
                return false;
            }

            string ColumnName = "ID_GUID";
            int ColumnIndex = SpaltenIndex(m_FormHaupt.m_DataGrid, ColumnName, true);
            if (ColumnIndex == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht finden!", ColumnName));
                return false;
            }

            // Status.Bestand selects m_StatusBestand; every other Status value falls to
            // m_StatusPlanung. For example, passing any non-Bestand value creates planned records.
            switch (status)
            {
                case Status.Bestand:
                    m_Status = m_StatusBestand;
                    break;

                default:
                    m_Status = m_StatusPlanung;
                    break;
            }

            // The IDs are kept in the m_VerteilbereichIds field as well as passed on to the
            // private overload, which does the database work.
            m_VerteilbereichIds = new List<string>();
            for (int i = 0; i < selectedRows.Count; i++)
                m_VerteilbereichIds.Add(selectedRows[i].Cells[ColumnIndex].Value.ToString());

            // The failure details are written to the log by the private overload. Here the user
            // only sees a general message.
            if (!VerteilbereichErzeugen(m_VerteilbereichIds))
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Erzeugen der Verteilbereiche!");
                return false;
            }

            SYVELIO.MeldungsFenster.Zeigen("Verteilbereiche erzeugt.");

            return true;
        }

        // *****************************************************
        // VERTEILBEREICH LOESCHEN - Plangebiet und Betrieb
        // *****************************************************
        public bool VerteilbereichLoeschen()
        {
            // Entry point for deleting distribution areas. No status is chosen here, since
            // deletion does not depend on it.
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return false;
            }

            DataGridViewSelectedRowCollection selectedRows = m_FormHaupt.m_DataGrid.SelectedRows;
            if (selectedRows.Count < 1)
            {
                SYVELIO.MeldungsFenster.Zeigen(@"Bitte wählen Sie mindestens einen Datensatz!");
                return false;
            }

            string ColumnName = "ID_GUID";
            int ColumnIndex = SpaltenIndex(m_FormHaupt.m_DataGrid, ColumnName, true);
            if (ColumnIndex == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht finden!", ColumnName));
                return false;
            }

            // The selected IDs are stored in the shared m_VerteilbereichIds field before the
            // private overload deletes them.
            m_VerteilbereichIds = new List<string>();
            for (int i = 0; i < selectedRows.Count; i++)
                m_VerteilbereichIds.Add(selectedRows[i].Cells[ColumnIndex].Value.ToString());

            if (!VerteilbereichLoeschen(m_VerteilbereichIds))
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Löschen der Verteilbereiche!");
                return false;
            }

            SYVELIO.MeldungsFenster.Zeigen("Verteilbereiche gelöscht.");

            return true;
        }

        /// <summary>
        /// Creates distribution areas from the given IDs. It first obtains the project ID through
        /// HoleProjekt, then loads each area with HoleVerteilbereich and rejects any area without a
        /// master-plan number. It builds node, splitter-cassette and patch-field SQL and runs it in
        /// one batch. Any lookup failure returns false before SQL is generated.
        /// </summary>
        private bool VerteilbereichErzeugen(List<string> Ids)
        {
            if (m_Log != null)
                m_Log.Eintrag (Log.Wichtigkeit.Info, string.Format("  START:\t- VERTEILBEREICH ERZEUGEN -"));

            // Projekt Id holen
            m_ProjektId = "";
            // m_ProjektId is cleared just before this call, so it holds only what HoleProjekt
            // produces during this run.
            if (!HoleProjekt())
            {
                if (m_Log != null)
                    m_Log.Eintrag (Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ermitteln der Projekt Id!"));

                m_fgZeigeLog = true;
                return false;
            }

            // Datensätze holen
            foreach (string Id in Ids)
            {
                // The returned Knoten is used here only for validation. The SQL below is built by
                // iterating m_Verteilbereiche, not from these return values.
                Knoten sp = HoleVerteilbereich(Id, true);
                if (sp == null)
                {
                    if (m_Log != null)
                        m_Log.Eintrag (Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ermitteln der Verteilbereich Daten!"));

                    m_fgZeigeLog = true;
                    return false;
                }

                // An area without a master-plan number is rejected with the same log text as a
                // failed load. The log therefore does not distinguish the two causes.
                if (String.IsNullOrWhiteSpace(sp.m_MasterplanNummer))
                {
                    if (m_Log != null)
                        m_Log.Eintrag (Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ermitteln der Verteilbereich Daten!"));

                    m_fgZeigeLog = true;
                    return false;
                }
            }

            // SQL erzeugen für Knoten, Splitter und Rangierfelder
            m_SQLs = new List<string>();
            foreach (KeyValuePair<string, Knoten> sp in m_Verteilbereiche)
            {
                // Only entries whose m_fgVorhanden is false get a node INSERT. Splitter-cassette
                // and patch-field SQL is queued for every entry, existing or new.
                if (!sp.Value.m_fgVorhanden)
                    m_SQLs.Add(ErzeugeSQLKnoten(sp.Value, false));

                m_SQLs.AddRange(ErzeugeSQLSplitterkassetten(sp.Value));
                m_SQLs.AddRange(ErzeugeSQLRangierfelder(sp.Value));
            }

            // SQL ausführen erzeugen für Knoten, Splitter und Rangierfelder
            if (!SQLsAusfuehren(m_SQLs))
            {
                if (m_Log != null)
                    m_Log.Eintrag (Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ausfuehren der SQLs!"));

                m_fgZeigeLog = true;
                return false;
            }

            if (m_Log != null)
                m_Log.Eintrag (Log.Wichtigkeit.Info, string.Format("  ENDE: \t- VERTEILBEREICH ERZEUGEN -"));

            return true;
        }

        /// <summary>
        /// Deletes distribution-area nodes with everything attached to them: slots, patch fields,
        /// splitter outputs, splitters and the node itself. For each ID, it resolves the area and
        /// then its node, collects the child IDs level by level, and queues the DELETEs once all
        /// lookups succeeded. A failure at any step returns false with nothing deleted.
        /// </summary>
        private bool VerteilbereichLoeschen(List<string> Ids)
        {
            if (m_Log != null)
                m_Log.Eintrag (Log.Wichtigkeit.Info, string.Format("  START:\t- VERTEILBEREICHSKNOTEN LOESCHEN -"));

            m_SQLs = new List<string>();

            List<string> KnotenIds = new List<string>();
            List<string> RangierfeldIds = new List<string>();
            List<string> StecpkplatzIds = new List<string>();
            List<string> SplitterIds = new List<string>();
            List<string> AusgaengeIds = new List<string>();

            // Projekt Id holen
            m_ProjektId = "";
            // The project ID is fetched here as in creation, although the lookups below do not use
            // m_ProjektId directly.
            if (!HoleProjekt())
            {
                if (m_Log != null)
                    m_Log.Eintrag (Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ermitteln der Projekt Id!"));

                m_fgZeigeLog = true;
                return false;
            }

            foreach (string Id in Ids)
            {
                // Verteilbereich holen
                Knoten sp = HoleVerteilbereich(Id, false);
                // HoleVerteilbereich is called with false here, while creation passes true. Only
                // null and the master-plan number are checked in either case.
                if (sp == null)
                {
                    if (m_Log != null)
                        m_Log.Eintrag (Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ermitteln der Verteilbereich Daten!"));

                    m_fgZeigeLog = true;
                    return false;
                }

                if (String.IsNullOrWhiteSpace(sp.m_MasterplanNummer))
                {
                    if (m_Log != null)
                        m_Log.Eintrag (Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ermitteln der Verteilbereich Daten!"));

                    m_fgZeigeLog = true;
                    return false;
                }

                // Knoten ermitteln
                string KnotenId = "";
                // The column is picked from two fixed names: m_MasterplanArt "Verteiler" searches
                // ID_MP_VERTEILER, and any other value, including null, searches ID_MP_SCHACHT.
                // Only the number is quoted.
                string SQL = string.Format("SELECT ID_GUID FROM {0}.T_LWL_KNOTEN WHERE {1} = '{2}'", m_BenutzerSachinfo, sp.m_MasterplanArt == "Verteiler" ? "ID_MP_VERTEILER" : "ID_MP_SCHACHT", SQLWertMaskieren(sp.m_MasterplanNummer));
                if (!m_FormHaupt.m_DB.SQLAbfrage(SQL))
                {
                    if (m_Log != null)
                        m_Log.Eintrag (Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlerhaft! SQL:\r\n\r\n{0}\r\n", SQL));

                    if(m_FormHaupt.m_DB.Reader != null)
                        m_FormHaupt.m_DB.Reader.Close();

                    m_fgZeigeLog = true;
                    return false;
                }

                // An area whose node is not found stops the whole batch, because no DELETE has
                // been queued yet.
                if (!m_FormHaupt.m_DB.Reader.HasRows)
                {
                    if (m_Log != null)
                        m_Log.Eintrag (Log.Wichtigkeit.Fehler, string.Format("      \t  Keine Daten vorhanden!"));

                    if(m_FormHaupt.m_DB.Reader != null)
                        m_FormHaupt.m_DB.Reader.Close();

                    m_fgZeigeLog = true;
                    return false;
                }

                // Only the first matching node is taken, even if several rows share the same
                // master-plan number.
                if (m_FormHaupt.m_DB.Reader.Read()) KnotenId = m_FormHaupt.m_DB.Reader["ID_GUID"].ToString();

                if(m_FormHaupt.m_DB.Reader != null)
                    m_FormHaupt.m_DB.Reader.Close();

                if (String.IsNullOrWhiteSpace(KnotenId))
                {
                    if (m_Log != null)
                        m_Log.Eintrag (Log.Wichtigkeit.Fehler, string.Format("      \t  Id des Knotens konnte nicht ermittelt werden!"));

                    m_fgZeigeLog = true;
                    return false;
                }

                // Rangierfelder ermitteln
                SQL = string.Format("SELECT ID_GUID FROM {0}.T_LWL_RANGIER_FELDER WHERE ID_KNOTEN = '{1}'", m_BenutzerSachinfo, SQLWertMaskieren(KnotenId));
                // Patch fields and their slots are gathered exactly as in KundeLoeschen. Having no
                // fields is allowed.
                if (!m_FormHaupt.m_DB.SQLAbfrage(SQL))
                {
                    if (m_Log != null)
                        m_Log.Eintrag (Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlerhaft! SQL:\r\n\r\n{0}\r\n", SQL));

                    if(m_FormHaupt.m_DB.Reader != null)
                        m_FormHaupt.m_DB.Reader.Close();

                    m_fgZeigeLog = true;
                    return false;
                }

                if (m_FormHaupt.m_DB.Reader.HasRows)
                {
                    while (m_FormHaupt.m_DB.Reader.Read()) RangierfeldIds.Add(m_FormHaupt.m_DB.Reader["ID_GUID"].ToString());

                    if(m_FormHaupt.m_DB.Reader != null)
                        m_FormHaupt.m_DB.Reader.Close();

                    // Steckplätze ermitteln
                    foreach (string RangierfeldId in RangierfeldIds)
                    {
                        SQL = string.Format("SELECT ID_GUID FROM {0}.T_LWL_RANGIER_STECKPLAETZE WHERE ID_RANGIER_FELD = '{1}'", m_BenutzerSachinfo, SQLWertMaskieren(RangierfeldId));
                        if (!m_FormHaupt.m_DB.SQLAbfrage(SQL))
                        {
                            if (m_Log != null)
                                m_Log.Eintrag (Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlerhaft! SQL:\r\n\r\n{0}\r\n", SQL));

                            if(m_FormHaupt.m_DB.Reader != null)
                                m_FormHaupt.m_DB.Reader.Close();

                            m_fgZeigeLog = true;
                            return false;
                        }

                        if (m_FormHaupt.m_DB.Reader.HasRows)
                        {
                            while (m_FormHaupt.m_DB.Reader.Read()) StecpkplatzIds.Add(m_FormHaupt.m_DB.Reader["ID_GUID"].ToString());

                            if(m_FormHaupt.m_DB.Reader != null)
                                m_FormHaupt.m_DB.Reader.Close();
                        }
                        else if(m_FormHaupt.m_DB.Reader != null)
                            m_FormHaupt.m_DB.Reader.Close();
                    }
                }
                else if(m_FormHaupt.m_DB.Reader != null)
                    m_FormHaupt.m_DB.Reader.Close();

                // Splitter ermitteln
                SQL = string.Format("SELECT ID_GUID FROM {0}.T_LWL_SPLITTER WHERE ID_KNOTEN = '{1}'", m_BenutzerSachinfo, SQLWertMaskieren(KnotenId));
                // Splitters are looked up independently of the patch fields, so a node with
                // splitters but no fields still has its splitters collected.
                if (!m_FormHaupt.m_DB.SQLAbfrage(SQL))
                {
                    if (m_Log != null)
                        m_Log.Eintrag (Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlerhaft! SQL:\r\n\r\n{0}\r\n", SQL));

                    if(m_FormHaupt.m_DB.Reader != null)
                        m_FormHaupt.m_DB.Reader.Close();

                    m_fgZeigeLog = true;
                    return false;
                }

                // All splitter IDs are read and the Reader is closed before the output queries,
                // because those queries reuse the same m_DB Reader.
                if (m_FormHaupt.m_DB.Reader.HasRows)
                {
                    while (m_FormHaupt.m_DB.Reader.Read()) SplitterIds.Add(m_FormHaupt.m_DB.Reader["ID_GUID"].ToString());

                    if(m_FormHaupt.m_DB.Reader != null)
                        m_FormHaupt.m_DB.Reader.Close();

                    // Ausgänge ermitteln
                    foreach (string SplitterId in SplitterIds)
                    {
                        SQL = string.Format("SELECT ID_GUID FROM {0}.T_LWL_SPLITTER_AUSGAENGE WHERE ID_SPLITTER = '{1}'", m_BenutzerSachinfo, SQLWertMaskieren(SplitterId));
                        // An error in an output query aborts the whole deletion, even though the
                        // splitters were already found.
                        if (!m_FormHaupt.m_DB.SQLAbfrage(SQL))
                        {
                            if (m_Log != null)
                                m_Log.Eintrag (Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlerhaft! SQL:\r\n\r\n{0}\r\n", SQL));

                            if(m_FormHaupt.m_DB.Reader != null)
                                m_FormHaupt.m_DB.Reader.Close();

                            m_fgZeigeLog = true;
                            return false;
                        }

                        if (m_FormHaupt.m_DB.Reader.HasRows)
                        {
                            while (m_FormHaupt.m_DB.Reader.Read()) AusgaengeIds.Add(m_FormHaupt.m_DB.Reader["ID_GUID"].ToString());

                            if(m_FormHaupt.m_DB.Reader != null)
                                m_FormHaupt.m_DB.Reader.Close();
                        }
                        else if(m_FormHaupt.m_DB.Reader != null)
                            m_FormHaupt.m_DB.Reader.Close();
                    }
                }
                else if(m_FormHaupt.m_DB.Reader != null)
                    m_FormHaupt.m_DB.Reader.Close();

                // The node is added only after its fields, slots, splitters and outputs were all
                // gathered successfully.
                KnotenIds.Add(KnotenId);
            }

            // Delete SQLs erzeugen
            foreach (string StecpkplatzId in StecpkplatzIds)
            {
                // The DELETEs are queued in this order: slots, patch fields, splitter outputs,
                // splitters, nodes. Each row is removed before the row it was looked up from.
                m_SQLs.Add(string.Format("DELETE FROM {0}.T_LWL_RANGIER_STECKPLAETZE WHERE ID_GUID = '{1}'", m_BenutzerSachinfo, SQLWertMaskieren(StecpkplatzId)));
            }

            foreach (string RangierfeldId in RangierfeldIds)
            {
                m_SQLs.Add(string.Format("DELETE FROM {0}.T_LWL_RANGIER_FELDER WHERE ID_GUID = '{1}'", m_BenutzerSachinfo, SQLWertMaskieren(RangierfeldId)));
            }

            foreach (string AusganIdg in AusgaengeIds)
            {
                m_SQLs.Add(string.Format("DELETE FROM {0}.T_LWL_SPLITTER_AUSGAENGE WHERE ID_GUID = '{1}'", m_BenutzerSachinfo, SQLWertMaskieren(AusganIdg)));
            }
            foreach (string SplitterId in SplitterIds)
            {
                m_SQLs.Add(string.Format("DELETE FROM {0}.T_LWL_SPLITTER WHERE ID_GUID = '{1}'", m_BenutzerSachinfo, SQLWertMaskieren(SplitterId)));
            }
            foreach (string KnotenId in KnotenIds)
            {
                m_SQLs.Add(string.Format("DELETE FROM {0}.T_LWL_KNOTEN WHERE ID_GUID = '{1}'", m_BenutzerSachinfo, SQLWertMaskieren(KnotenId)));
            }


            // The whole list goes to SQLsAusfuehren at once, and its result is the only success
            // check for the deletion.
            if (!SQLsAusfuehren(m_SQLs))
            {
                if (m_Log != null)
                    m_Log.Eintrag (Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ausfuehren der SQLs!"));

                m_fgZeigeLog = true;
                return false;
            }

            if (m_Log != null)
                m_Log.Eintrag (Log.Wichtigkeit.Info, string.Format("  ENDE: \t- VERTEILBEREICHSKNOTEN LOESCHEN -"));

            return true;
        }


        // *****************************************************
        // POP ERZEUGEN - Plangebiet und Betrieb
        // *****************************************************
        public bool POPErzeugen(Status status)
        {
            // Entry point for creating POPs. It uses the same checks and status choice as
            // VerteilbereichErzeugen, but fills m_POPIds and calls the POPErzeugen overload taking
            // the ID list.
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return false;
            }

            DataGridViewSelectedRowCollection selectedRows = m_FormHaupt.m_DataGrid.SelectedRows;
            if (selectedRows.Count < 1)
            {
                SYVELIO.MeldungsFenster.Zeigen(@"Bitte wählen Sie mindestens einen Datensatz!");
                return false;
            }

            string ColumnName = "ID_GUID";
            int ColumnIndex = SpaltenIndex(m_FormHaupt.m_DataGrid, ColumnName, true);
            if (ColumnIndex == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht finden!", ColumnName));
                return false;
            }

            // As with distribution areas, only Status.Bestand maps to m_StatusBestand, and all
            // other values map to m_StatusPlanung.
            switch (status)
            {
                case Status.Bestand:
                    m_Status = m_StatusBestand;
                    break;

                default:
                    m_Status = m_StatusPlanung;
                    break;
            }

            m_POPIds = new List<string>();
            for (int i = 0; i < selectedRows.Count; i++)
                m_POPIds.Add(selectedRows[i].Cells[ColumnIndex].Value.ToString());

            // The work happens in the list overload. A false result only shows a general message,
            // while its details are expected in the log.
            if (!POPErzeugen(m_POPIds))
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Erzeugen der POPs!");
                return false;
            }

            SYVELIO.MeldungsFenster.Zeigen("POPs erzeugt.");

            return true;
        }

        // *****************************************************
        // POP LOESCHEN - Plangebiet und Betrieb
        // *****************************************************
        public bool POPLoeschen()
        {
            // Entry point for deleting POPs. It collects the selected IDs into m_POPIds the same
            // way as VerteilbereichLoeschen, without setting a status.
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return false;
            }

            DataGridViewSelectedRowCollection selectedRows = m_FormHaupt.m_DataGrid.SelectedRows;
            if (selectedRows.Count < 1)
            {
                SYVELIO.MeldungsFenster.Zeigen(@"Bitte wählen Sie mindestens einen Datensatz!");
                return false;
            }

            string ColumnName = "ID_GUID";
            int ColumnIndex = SpaltenIndex(m_FormHaupt.m_DataGrid, ColumnName, true);
            if (ColumnIndex == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht finden!", ColumnName));
                return false;
            }

            m_POPIds = new List<string>();
            for (int i = 0; i < selectedRows.Count; i++)
                m_POPIds.Add(selectedRows[i].Cells[ColumnIndex].Value.ToString());

            // Deletion of the collected POP IDs is left to the list overload, whose result decides
            // which message the user sees.
            if (!POPLoeschen(m_POPIds))
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Löschen der POPs!");
                return false;
            }

            SYVELIO.MeldungsFenster.Zeigen("POPs gelöscht.");

            return true;
        }
    }
}
