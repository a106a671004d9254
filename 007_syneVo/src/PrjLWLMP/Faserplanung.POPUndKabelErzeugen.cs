/*
 * Creates and deletes POP node records with their Rangier fields and slots, and builds cables from
 * POP to Verteilbereich and from Verteilbereich to Abnehmer. Each operation first checks every
 * requested entity through a Hole... call, then works over the shared dictionaries m_POPs,
 * m_Verteilbereiche and m_Abnehmer rather than over the returned objects. It then collects SQL
 * statements in the shared list m_SQLs and runs them in one call to SQLsAusfuehren. On any failure
 * it writes to m_Log, sets m_fgZeigeLog and returns false. The two public entry points require
 * write mode and take their keys from the selected rows of the main grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;

using DevExpress.XtraEditors;

using log4net;
using SYVELIO;
using syneVo;

namespace PrjLWLMP
{
    public partial class Faserplanung
    {
        /// <summary>
        /// Checks every id with HolePOP, then builds SQL for each entry in m_POPs, not just for the
        /// passed ids. Any POP that is missing or has no ID_GUID aborts the run before any SQL is
        /// built or executed, so an invalid id in the list stops the whole batch.
        /// </summary>
        private bool POPErzeugen(List<string> Ids)
        {
            if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.Normal, string.Format("  START:\t- POPS ERZEUGEN -")); }

            // m_ProjektId is cleared first, so HoleProjekt always runs here. The cable methods
            // below call it only while the id is still blank.
            m_ProjektId = "";
            if (!HoleProjekt())
            {
                if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ermitteln der Projekt Id!")); }
                m_fgZeigeLog = true;
                return false;
            }


            foreach (string id in Ids)
            {
                // The returned node is only used for the checks below. The SQL in the next loop is
                // generated from the m_POPs dictionary.
                Knoten POP = HolePOP(id, true);
                if (POP == null)
                {
                    if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ermitteln der POP Daten!")); }
                    m_fgZeigeLog = true;
                    return false;
                }

                // A POP without ID_GUID is rejected even though nothing has been written yet. The
                // ID_GUID is needed to link its node and Rangier field rows.
                if (string.IsNullOrWhiteSpace(POP.m_ID_GUID))
                {
                    if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ermitteln der POP Daten!")); }
                    m_fgZeigeLog = true;
                    return false;
                }
            }


            // A fresh list replaces any statements left in m_SQLs by an earlier operation, so only
            // this run's statements are executed.
            m_SQLs = new List<string>();
            foreach (KeyValuePair<string, Knoten> paar in m_POPs)
            {
                // A POP flagged m_fgVorhanden gets no node statement, but its Rangier field
                // statements are still added, so existing and new POPs both receive fields.
                if (!paar.Value.m_fgVorhanden) { m_SQLs.Add(ErzeugeSQLKnoten(paar.Value, false)); }

                m_SQLs.AddRange(ErzeugeSQLRangierfelder(paar.Value));
            }

            // This is the first point where the database is changed. Everything before it only
            // reads data or builds strings.
            if (!SQLsAusfuehren(m_SQLs))
            {
                if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ausfuehren der SQLs!")); }
                m_fgZeigeLog = true;
                return false;
            }

            if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.Normal, string.Format("  ENDE: \t- POPS ERZEUGEN -")); }

            return true;
        }
        /// <summary>
        /// Deletes POPs in two phases. First it queries, per id, the Knoten GUID by ID_MP_POP, then
        /// that node's Rangier field GUIDs, then each field's slot GUIDs. After that it queues
        /// DELETE statements for slots, fields and nodes and runs them together. Any failed or
        /// empty lookup returns false before a single DELETE is built.
        /// </summary>
        private bool POPLoeschen(List<string> Ids)
        {
            if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.Normal, string.Format("  START:\t- POPS LOESCHEN -")); }

            // The three GUID lists are declared outside the loop and gather the results for all
            // requested ids before any deletion.
            m_SQLs = new List<string>();
            List<string> KnotenIds = new List<string>();
            List<string> RangierFelderIds = new List<string>();
            List<string> RangierSteckplaetzeIds = new List<string>();
            foreach (string id in Ids)
            {
                string KnotenId = "";
                // Each single quote in the id is doubled so the value stays inside the SQL
                // literal; for example O'B becomes O''B. A null id is searched as an empty string.
                string SQL = string.Format("SELECT ID_GUID FROM {0}.T_LWL_KNOTEN WHERE ID_MP_POP = '{1}'", m_BenutzerSachinfo, (id ?? "").Replace("'", "''"));
                if (!m_FormHaupt.m_DB.SQLAbfrage(SQL))
                {
                    if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlerhaft! SQL:\r\n\r\n{0}\r\n", SQL)); }
                    // The shared reader of m_DB is closed on every exit path, because the next
                    // SQLAbfrage call on the same connection reuses it.
                    if (m_FormHaupt.m_DB.Reader != null) { m_FormHaupt.m_DB.Reader.Close(); }
                    m_fgZeigeLog = true;
                    return false;
                }

                // An id with no matching node is an error, not a skip, so one unknown POP cancels
                // the deletion of all the others.
                if (!m_FormHaupt.m_DB.Reader.HasRows)
                {
                    if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Keine Daten vorhanden!")); }
                    if (m_FormHaupt.m_DB.Reader != null) { m_FormHaupt.m_DB.Reader.Close(); }
                    m_fgZeigeLog = true;
                    return false;
                }

                // Only the first row is read. If several nodes carry the same ID_MP_POP, only that
                // first GUID is queued for deletion.
                if (m_FormHaupt.m_DB.Reader.Read())
                {
                    KnotenId = m_FormHaupt.m_DB.Reader["ID_GUID"].ToString();
                }
                // The reader must be closed here, before the Rangier field query below runs on the
                // same connection.
                if (m_FormHaupt.m_DB.Reader != null) { m_FormHaupt.m_DB.Reader.Close(); }

                if (string.IsNullOrWhiteSpace(KnotenId))
                {
                    if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Id des POP konnte nicht ermittelt werden!")); }
                    m_fgZeigeLog = true;
                    return false;
                }

                // The node GUID just read is escaped the same way as user input before it goes
                // into the next query.
                SQL = string.Format("SELECT ID_GUID FROM {0}.T_LWL_RANGIER_FELDER WHERE ID_KNOTEN = '{1}'", m_BenutzerSachinfo, KnotenId.Replace("'", "''"));
                if (!m_FormHaupt.m_DB.SQLAbfrage(SQL))
                {
                    if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlerhaft! SQL:\r\n\r\n{0}\r\n", SQL)); }
                    if (m_FormHaupt.m_DB.Reader != null) { m_FormHaupt.m_DB.Reader.Close(); }
                    m_fgZeigeLog = true;
                    return false;
                }

                // A node without Rangier fields is valid. The reader is closed and the node is
                // still added to KnotenIds below.
                if (m_FormHaupt.m_DB.Reader.HasRows)
                {
                    while (m_FormHaupt.m_DB.Reader.Read())
                    {
                        RangierFelderIds.Add(m_FormHaupt.m_DB.Reader["ID_GUID"].ToString());
                    }
                    if (m_FormHaupt.m_DB.Reader != null) { m_FormHaupt.m_DB.Reader.Close(); }

                    foreach (string guid in RangierFelderIds)
                    {
                        // Each slot query runs only after the field reader above has been closed,
                        // because all queries share m_DB.Reader.
                        SQL = string.Format("SELECT ID_GUID FROM {0}.T_LWL_RANGIER_STECKPLAETZE WHERE ID_RANGIER_FELD = '{1}'", m_BenutzerSachinfo, guid.Replace("'", "''"));
                        if (!m_FormHaupt.m_DB.SQLAbfrage(SQL))
                        {
                            if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlerhaft! SQL:\r\n\r\n{0}\r\n", SQL)); }
                            if (m_FormHaupt.m_DB.Reader != null) { m_FormHaupt.m_DB.Reader.Close(); }
                            m_fgZeigeLog = true;
                            return false;
                        }

                        if (m_FormHaupt.m_DB.Reader.HasRows)
                        {
                            while (m_FormHaupt.m_DB.Reader.Read())
                            {
                                RangierSteckplaetzeIds.Add(m_FormHaupt.m_DB.Reader["ID_GUID"].ToString());
                            }
                            if (m_FormHaupt.m_DB.Reader != null) { m_FormHaupt.m_DB.Reader.Close(); }
                        }
                        else if (m_FormHaupt.m_DB.Reader != null) { m_FormHaupt.m_DB.Reader.Close(); }
                    }

                }
                else if (m_FormHaupt.m_DB.Reader != null) { m_FormHaupt.m_DB.Reader.Close(); }

                // The node GUID is recorded only after its children have been collected, so every
                // early return leaves all three lists unused.
                KnotenIds.Add(KnotenId);
            }

            // Deletes run children first: slots, then fields, then nodes. A row that still
            // references a parent is therefore always removed before that parent.
            foreach (string guid in RangierSteckplaetzeIds)
            {
                m_SQLs.Add(string.Format("DELETE FROM {0}.T_LWL_RANGIER_STECKPLAETZE WHERE ID_GUID = '{1}'", m_BenutzerSachinfo, guid.Replace("'", "''")));
            }

            foreach (string guid in RangierFelderIds)
            {
                m_SQLs.Add(string.Format("DELETE FROM {0}.T_LWL_RANGIER_FELDER WHERE ID_GUID = '{1}'", m_BenutzerSachinfo, guid.Replace("'", "''")));
            }

            foreach (string guid in KnotenIds)
            {
                m_SQLs.Add(string.Format("DELETE FROM {0}.T_LWL_KNOTEN WHERE ID_GUID = '{1}'", m_BenutzerSachinfo, guid.Replace("'", "''")));
            }

            // All DELETE statements go to SQLsAusfuehren as one batch, after every lookup for
            // every id has succeeded.
            if (!SQLsAusfuehren(m_SQLs))
            {
                if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ausfuehren der SQLs!")); }
                m_fgZeigeLog = true;
                return false;
            }

            if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.Normal, string.Format("  ENDE: \t- POPS LOESCHEN -")); }

            return true;
        }
        /// <summary>
        /// UI entry point. It requires Modus.Schreiben and at least one selected row, and finds the
        /// ID_GUID column by name. It sets m_Status to m_StatusPlanung, stores the cell values in
        /// m_VerteilbereichIds and passes them to the private overload. Every failure shows a
        /// message box and returns false. A success shows a confirmation.
        /// </summary>
        public bool KabelPOPVerteilbereichErzeugen()
        {
            if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben) { MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!"); return false; }

            DataGridViewSelectedRowCollection selRows = m_FormHaupt.m_DataGrid.SelectedRows;
            if (selRows.Count < 1) { MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Datensatz!"); return false; }

            string SpaltenName = "ID_GUID";
            // SpaltenIndex returns -1 when the column is not in the grid. That case is reported by
            // name, and nothing is changed.
            int SpalteIndex = SpaltenIndex(m_FormHaupt.m_DataGrid, SpaltenName, true);
            if (SpalteIndex == -1) { MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht finden!", SpaltenName)); return false; }

            // m_Status is set before any cable work starts, so all records produced by this run
            // use the planning status.
            m_Status = m_StatusPlanung;

            m_VerteilbereichIds = new List<string>();
            for (int i = 0; i < selRows.Count; i++)
            {
                // The values are read through Cells[SpalteIndex], so the column position found
                // above applies to every selected row.
                m_VerteilbereichIds.Add(selRows[i].Cells[SpalteIndex].Value.ToString());
            }

            if (!KabelPOPVerteilbereichErzeugen(m_VerteilbereichIds)) { MeldungsFenster.Zeigen("Fehler beim Erzeugen der Kabel!"); return false; }
            MeldungsFenster.Zeigen("Kabel erzeugt.");

            return true;
        }
        /// <summary>
        /// Same flow as the Verteilbereich entry point, but it reads the NUMMER column into
        /// m_AbnehmerNummern and calls the Abnehmer overload.
        /// </summary>
        public bool KabelVerteilbereichKundeErzeugen()
        {
            if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben) { MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!"); return false; }

            DataGridViewSelectedRowCollection selRows = m_FormHaupt.m_DataGrid.SelectedRows;
            if (selRows.Count < 1) { MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Datensatz!"); return false; }

            string SpaltenName = "NUMMER";
            int SpalteIndex = SpaltenIndex(m_FormHaupt.m_DataGrid, SpaltenName, true);
            if (SpalteIndex == -1) { MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht finden!", SpaltenName)); return false; }

            m_Status = m_StatusPlanung;

            m_AbnehmerNummern = new List<string>();
            for (int i = 0; i < selRows.Count; i++)
            {
                m_AbnehmerNummern.Add(selRows[i].Cells[SpalteIndex].Value.ToString());
            }

            if (!KabelVerteilbereichKundeErzeugen(m_AbnehmerNummern)) { MeldungsFenster.Zeigen("Fehler beim Erzeugen der Kabel!"); return false; }
            MeldungsFenster.Zeigen("Kabel erzeugt.");

            return true;
        }

        /// <summary>
        /// Builds POP-to-Verteilbereich cables. It checks each id with HoleVerteilbereich and
        /// requires an m_MasterplanId. For each entry in m_Verteilbereiche it finds the matching
        /// POP, determines the cables with KabelPOPVerteilbereichErmitteln, then generates and runs
        /// the SQL batch. Any failure stops the whole run before the database is written.
        /// </summary>
        private bool KabelPOPVerteilbereichErzeugen(List<string> Ids)
        {
            if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.Normal, string.Format("  START:\t- KABEL POP VERTEILBEREICH ERZEUGEN -")); }

            // The short-circuit skips HoleProjekt when a project id is already set, for example
            // after POPErzeugen ran in the same session.
            if ((string.IsNullOrWhiteSpace(m_ProjektId)) && (!HoleProjekt()))
            {
                if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ermitteln der Projekt Id!")); }
                m_fgZeigeLog = true;
                return false;
            }


            foreach (string id in Ids)
            {
                Knoten Verteilbereich = HoleVerteilbereich(id, true);
                if (Verteilbereich == null)
                {
                    if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ermitteln der Verteilbereich Daten! Id: {0}", id)); }
                    m_fgZeigeLog = true;
                    return false;
                }

                // A Verteilbereich without m_MasterplanId is rejected, because m_MasterplanPOPId
                // is compared against POP Masterplan ids below.
                if (string.IsNullOrWhiteSpace(Verteilbereich.m_MasterplanId))
                {
                    if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ermitteln der Verteilbereich Daten! Id: {0}", id)); }
                    m_fgZeigeLog = true;
                    return false;
                }
            }


            foreach (KeyValuePair<string, Knoten> paar in m_Verteilbereiche)
            {
                Knoten POP = null;
                bool fgVorhanden = false;
                // Linear search of the POPs already held, and the first match wins. A POP found
                // here is reused without a database call. For example, two Verteilbereiche with
                // the same m_MasterplanPOPId both take the same POP object once it is in m_POPs.
                foreach (KeyValuePair<string, Knoten> paarPOP in m_POPs)
                {
                    if (paarPOP.Value.m_MasterplanId == paar.Value.m_MasterplanPOPId)
                    {
                        POP = paarPOP.Value;
                        fgVorhanden = true;
                        break;
                    }
                }

                if (!fgVorhanden)
                {
                    // Only a POP missing from m_POPs is loaded. It is looked up by the
                    // Verteilbereich's m_MasterplanPOPId and must have an ID_GUID.
                    POP = HolePOP(paar.Value.m_MasterplanPOPId, true);
                    if (POP == null)
                    {
                        if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ermitteln der POP Daten! Verteilbereich Nummer: {0}", paar.Value.m_MasterplanNummer)); }
                        m_fgZeigeLog = true;
                        return false;
                    }

                    if (string.IsNullOrWhiteSpace(POP.m_ID_GUID))
                    {
                        if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ermitteln der POP Daten! Verteilbereich Nummer: {0}", paar.Value.m_MasterplanNummer)); }
                        m_fgZeigeLog = true;
                        return false;
                    }
                }

                if (POP != null)
                {
                    // Each Verteilbereich is paired with exactly one POP. A single failed pairing
                    // aborts every cable of this run, including pairings that already succeeded.
                    if (!KabelPOPVerteilbereichErmitteln(POP, paar.Value))
                    {
                        if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ermitteln und Auflegen der Kabel! Verteilbereich Nummer: {0}, POP Nummer: {1}", paar.Value.m_MasterplanNummer, POP.m_MasterplanNummer)); }
                        m_fgZeigeLog = true;
                        return false;
                    }
                }
                else
                {
                    if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ermitteln der POP Daten! Verteilbereich Nummer: {0}", paar.Value.m_MasterplanNummer)); }
                    m_fgZeigeLog = true;
                    return false;
                }
            }


            // m_SQLs is reset before ErzeugeSQLs, so the batch run by SQLsAusfuehren carries
            // nothing from an earlier operation.
            m_SQLs = new List<string>();
            if (!ErzeugeSQLs())
            {
                if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Erzeugen der SQLs!")); }
                m_fgZeigeLog = true;
                return false;
            }


            // The database is written only here, after every pairing and the SQL generation have
            // succeeded.
            if (!SQLsAusfuehren(m_SQLs))
            {
                if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ausfuehren der SQLs!")); }
                m_fgZeigeLog = true;
                return false;
            }

            if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.Normal, string.Format("  ENDE: \t- KABEL POP VERTEILBEREICH ERZEUGEN -")); }

            return true;
        }
        /// <summary>
        /// Builds Verteilbereich-to-Abnehmer cables in the same way one level lower. It checks each
        /// number with HoleAbnehmer, pairs each entry of m_Abnehmer with its Verteilbereich through
        /// m_MasterplanVerteilbereichId, and calls KabelVerteilbereichKundeErmitteln. It then
        /// generates and executes the SQL batch.
        /// </summary>
        private bool KabelVerteilbereichKundeErzeugen(List<string> Nummern)
        {
            if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.Normal, string.Format("  START:\t- KABEL VERTEILBEREICH KUNDE ERZEUGEN -")); }

            if ((string.IsNullOrWhiteSpace(m_ProjektId)) && (!HoleProjekt()))
            {
                if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ermitteln der Projekt Id!")); }
                m_fgZeigeLog = true;
                return false;
            }


            foreach (string nr in Nummern)
            {
                Knoten Abnehmer = HoleAbnehmer(nr, true);
                if (Abnehmer == null)
                {
                    if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ermitteln der Abnehmer Daten! Nr: {0}", nr)); }
                    m_fgZeigeLog = true;
                    return false;
                }

                // An Abnehmer is accepted only with a m_MasterplanNummer. That number is used in
                // every later error message for the entry.
                if (string.IsNullOrWhiteSpace(Abnehmer.m_MasterplanNummer))
                {
                    if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ermitteln der Abnehmer Daten! Nr: {0}", nr)); }
                    m_fgZeigeLog = true;
                    return false;
                }
            }


            foreach (KeyValuePair<string, Knoten> paar in m_Abnehmer)
            {
                Knoten Verteilbereich = null;
                bool fgVorhanden = false;
                // A Verteilbereich already in m_Verteilbereiche is reused. Its m_MasterplanId must
                // equal the Abnehmer's m_MasterplanVerteilbereichId, and the first match is taken.
                foreach (KeyValuePair<string, Knoten> paarVB in m_Verteilbereiche)
                {
                    if (paarVB.Value.m_MasterplanId == paar.Value.m_MasterplanVerteilbereichId)
                    {
                        Verteilbereich = paarVB.Value;
                        fgVorhanden = true;
                        break;
                    }
                }

                if (!fgVorhanden)
                {
                    // A Verteilbereich loaded here must have an ID_GUID. Entries found in the
                    // dictionary above are not re-checked for it.
                    Verteilbereich = HoleVerteilbereich(paar.Value.m_MasterplanVerteilbereichId, true);
                    if (Verteilbereich == null)
                    {
                        if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ermitteln der Verteilbereich Daten! Abnehmer Nummer: {0}", paar.Value.m_MasterplanNummer)); }
                        m_fgZeigeLog = true;
                        return false;
                    }

                    if (string.IsNullOrWhiteSpace(Verteilbereich.m_ID_GUID))
                    {
                        if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ermitteln der Verteilbereich Daten! Abnehmer Nummer: {0}", paar.Value.m_MasterplanNummer)); }
                        m_fgZeigeLog = true;
                        return false;
                    }
                }

                if (Verteilbereich != null)
                {
                    // A failed cable determination for one Abnehmer cancels the run before any SQL
                    // is generated. Its log entry names both the Abnehmer and the Verteilbereich.
                    if (!KabelVerteilbereichKundeErmitteln(Verteilbereich, paar.Value))
                    {
                        if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ermitteln und Auflegen der Kabel! Abnehmer Nummer: {0}, Verteilbereich Nummer: {1}", paar.Value.m_MasterplanNummer, Verteilbereich.m_MasterplanNummer)); }
                        m_fgZeigeLog = true;
                        return false;
                    }
                }
                else
                {
                    if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ermitteln der Verteilbereich Daten! Abnehmer Nummer: {0}", paar.Value.m_MasterplanNummer)); }
                    m_fgZeigeLog = true;
                    return false;
                }
            }


            // A fresh list again, so only this run's statements reach SQLsAusfuehren.
            m_SQLs = new List<string>();
            if (!ErzeugeSQLs())
            {
                if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Erzeugen der SQLs!")); }
                m_fgZeigeLog = true;
                return false;
            }


            // The Abnehmer cables are persisted in one batch, and the end marker is logged only
            // after it succeeds.
            if (!SQLsAusfuehren(m_SQLs))
            {
                if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ausfuehren der SQLs!")); }
                m_fgZeigeLog = true;
                return false;
            }

            if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.Normal, string.Format("  ENDE: \t- KABEL VERTEILBEREICH KUNDE ERZEUGEN -")); }

            return true;
        }

    }
}
