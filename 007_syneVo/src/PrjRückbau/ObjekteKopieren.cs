/*
 * Copies rows of a database hierarchy: single T_RAEUME rows, T_GEBEINHEIT_* rows, template
 * buildings and price lists. Each copy is an INSERT ... SELECT that re-reads the source row and
 * overrides only the listed columns. The public methods follow one pattern: check write mode and a
 * single selected grid row on m_FormHaupt, open a transaction on m_DB, call the private copy
 * helpers, then commit or roll back and refresh the grid or tree. GebeinheitKopieren copies a unit
 * and calls RaumKopieren for each of its rooms, which then copies the room's T_BAUTEILE and
 * T_SCHADSTOFF_VERDACHT rows. All queries share the single m_DB.Reader, so rows are read into a
 * list or map and the reader is closed before the next statement runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SYVELIO;
using syneVo;
using System.Text.RegularExpressions;

namespace PrjRückbau
{
    /// <summary>
    /// Holds no state of its own beyond the form and database handles; every public method reads
    /// the selected key from m_FormHaupt.m_TabellenInfo.SchluesselWert and returns true on success
    /// or on a benign no-op, false after a message or rollback.
    /// </summary>
    public class ObjekteKopieren
    {
        // ----------------------------------------------------------
        // Variablen
        // ----------------------------------------------------------

        public FormHaupt m_FormHaupt;
        /// <summary>
        /// Taken from m_FormHaupt.m_DB once in the constructor; InsertSQLFormulieren reads the
        /// field list through m_FormHaupt.m_DB instead, so both must refer to the same connection
        /// for a copy to run inside the open transaction.
        /// </summary>
        syneVo.DBFactory m_DB;

        // ----------------------------------------------------------
        // private Funktionen
        // ----------------------------------------------------------

        private string InsertSQLFormulieren(string TabellenNameEin, string SchluesselWertAlt,
            Dictionary<string, string> FeldInhaltNeuMap)
        {
            // Builds an INSERT ... SELECT that duplicates the source row. Every column of the
            // table is listed, and a column found in FeldInhaltNeuMap takes the map value as a raw
            // SQL expression instead of its own value. For example, table T with columns ID_GUID,
            // A and B and map {ID_GUID: "'n1'"} gives INSERT INTO T ( "ID_GUID", "A", "B" ) SELECT
            // 'n1', "A", "B" FROM T WHERE ID_GUID = 'old'. Callers must quote literal values
            // themselves. A null field list returns "", which every caller treats as failure.
            List<SYVELIO.DBFeldInfo> felder = m_FormHaupt.m_DB.Felder(TabellenNameEin);
            if (felder == null) return "";

            StringBuilder sbFeldNamen = new StringBuilder();

            foreach (SYVELIO.DBFeldInfo feld in felder)
            {
                if (sbFeldNamen.Length > 0) { sbFeldNamen.Append(", "); }
                // Column names are wrapped in double quotes, so map keys must match feld.Name
                // exactly (the dictionary compares ordinally and case-sensitively). A key that
                // names no column is silently ignored.
                sbFeldNamen.Append("\"" + feld.Name + "\"");
            }

            StringBuilder sbFeldInhalte = new StringBuilder();

            foreach (SYVELIO.DBFeldInfo feld in felder)
            {
                if (sbFeldInhalte.Length > 0) { sbFeldInhalte.Append(", "); }

                // An unmapped column selects itself, so the new row inherits the value from the
                // source row matched by the WHERE clause.
                if (!FeldInhaltNeuMap.ContainsKey(feld.Name))
                {
                    sbFeldInhalte.Append("\"" + feld.Name + "\"");
                }
                else
                {
                    sbFeldInhalte.Append(FeldInhaltNeuMap[feld.Name]);
                }
            }

            // Both the SELECT list and the FROM clause refer to the source table. Unqualified
            // column names inside map expressions (such as Bezeichnung or LFDNR) therefore read
            // the source row's values. If the key matches no row, the statement inserts nothing.
            string SQL = string.Format("INSERT INTO {0} ( {1} ) \nSELECT {2} \nFROM {0} \nWHERE ID_GUID = '{3}' ",
                TabellenNameEin, sbFeldNamen.ToString(), sbFeldInhalte.ToString(), SchluesselWertAlt);
            return SQL;
        }

        /// <summary>
        /// Copies one room with a fresh Guid, then its components, then each component's
        /// suspected-pollutant rows, each with a fresh Guid and re-pointed to its new parent. With
        /// StufeEin 1 the room stays in its unit and gets a new LFDNR and "Kopie von" labels. Any
        /// other value keeps number and labels but moves the room under IdGebeinheitNeuEin. The
        /// method returns false at the first failed step and leaves the rollback to the caller.
        /// </summary>
        private bool RaumKopieren(string IdRaumAltEin, string IdGebeinheitNeuEin, int StufeEin, out string IdRaumNeuAus)
        {
            string SQL;
            Dictionary<string, string> FeldInhaltNeuMap = new Dictionary<string, string>();
            Dictionary<string, string> BauteilIdMap = new Dictionary<string, string>();
            Dictionary<string, string> SchadstoffIdMap = new Dictionary<string, string>();

            string IdRaumAlt = IdRaumAltEin;
            // The new key is created client-side before the insert so it can be handed to the
            // child rows and returned through the out parameter.
            IdRaumNeuAus = System.Guid.NewGuid().ToString();
            FeldInhaltNeuMap["ID_GUID"] = "'" + IdRaumNeuAus + "'";

            if (StufeEin == 1)
            {
                // The next number is taken within m_FormHaupt.m_TabellenInfo.MutterIdWert, the
                // parent of the table currently shown, so this branch relies on the grid showing
                // rooms. For example, a maximum LFDNR of 7 gives 8.
                FeldInhaltNeuMap["LFDNR"] = string.Format("(SELECT MAX(LFDNR)+1 FROM T_RAEUME WHERE ID_GEBEINHEIT = '{0}')",
                    m_FormHaupt.m_TabellenInfo.MutterIdWert);
                // The label reads the source row's columns. Bezeichnung 'Büro' becomes 'Kopie von
                // Büro'; a null Bezeichnung with LFDNR 3 becomes 'Kopie von 3'.
                FeldInhaltNeuMap["BEZEICHNUNG"] = "CASE WHEN Bezeichnung is not null THEN 'Kopie von ' || Bezeichnung ELSE 'Kopie von ' || LFDNR END";
                FeldInhaltNeuMap["NUTZUNG"] = "'Kopie von ' || NUTZUNG";

            }
            else
            {
                // Stage 2 only re-parents. LFDNR, BEZEICHNUNG and NUTZUNG stay as in the source
                // room because the copy lands in a different unit.
                FeldInhaltNeuMap["ID_GEBEINHEIT"] = "'" + IdGebeinheitNeuEin + "'";
            }

            SQL = InsertSQLFormulieren("T_RAEUME", IdRaumAlt, FeldInhaltNeuMap);
            if (SQL == "") return false;

            if (!m_DB.SQLAktion(SQL)) { return false; }

            // 1. Stufe
            // Nachfolgeobjekt Bauteil

            SQL = string.Format("SELECT ID_GUID FROM T_BAUTEILE WHERE ID_RAUM = '{0}'",
                IdRaumAltEin);

            // Component keys are collected first and the reader is closed, so the inserts below
            // never run while the shared Reader is open.
            if (!m_DB.SQLAbfrage(SQL)) { return false; }

            while (m_DB.Reader.Read())
            {
                string IdWert = m_DB.Reader[0].ToString();
                // Each old component key is mapped to its future key up front, so the pollutant
                // rows can later be re-pointed to the copied component.
                BauteilIdMap[IdWert] = System.Guid.NewGuid().ToString();
            }

            m_DB.Reader.Close();

            foreach (KeyValuePair<string, string> IdPaar in BauteilIdMap)
            {
                // The room-level overrides (LFDNR, BEZEICHNUNG, NUTZUNG, ID_GEBEINHEIT) are
                // cleared so they are not applied to T_BAUTEILE columns of the same name.
                FeldInhaltNeuMap.Clear();
                FeldInhaltNeuMap["ID_GUID"] = "'" + IdPaar.Value + "'";
                FeldInhaltNeuMap["ID_RAUM"] = "'" + IdRaumNeuAus + "'";
                SQL = InsertSQLFormulieren("T_BAUTEILE", IdPaar.Key, FeldInhaltNeuMap);
                if (SQL == "") return false;

                if (!m_DB.SQLAktion(SQL)) { return false; }
            }

            // The pairs are copied into a second map because BauteilIdMap is cleared and refilled
            // inside the next loop. Clearing a dictionary while enumerating it would throw
            // InvalidOperationException.
            foreach (KeyValuePair<string, string> IdPaar in BauteilIdMap)
            {
                SchadstoffIdMap[IdPaar.Key] = IdPaar.Value;
            }

            // Nachfolgeobjekt Schadstoff

            foreach (KeyValuePair<string, string> IdPaar in SchadstoffIdMap)
            {
                string IdBauteilAlt = IdPaar.Key;
                string IdBauteilNeu = IdPaar.Value;

                SQL = string.Format("SELECT ID_GUID FROM T_SCHADSTOFF_VERDACHT WHERE ID_BAUTEIL = '{0}'",
                    IdBauteilAlt);

                if (!m_DB.SQLAbfrage(SQL)) { return false; }

                // BauteilIdMap is reused here for pollutant keys (old → new) of the current
                // component only.
                BauteilIdMap.Clear();

                while (m_DB.Reader.Read())
                {
                    string IdWert = m_DB.Reader[0].ToString();
                    BauteilIdMap[IdWert] = System.Guid.NewGuid().ToString();
                }

                m_DB.Reader.Close();

                foreach (KeyValuePair<string, string> IdPaarS in BauteilIdMap)
                {

                    FeldInhaltNeuMap.Clear();

                    FeldInhaltNeuMap["ID_GUID"] = "'" + IdPaarS.Value + "'";
                    // Each pollutant copy points at the new component key from the pair being
                    // processed, not at the old component.
                    FeldInhaltNeuMap["ID_BAUTEIL"] = "'" + IdBauteilNeu + "'";
                    SQL = InsertSQLFormulieren("T_SCHADSTOFF_VERDACHT", IdPaarS.Key, FeldInhaltNeuMap);
                    if (SQL == "") return false;

                    if (!m_DB.SQLAktion(SQL)) { return false; }
                }
            }

            // Reached when the room row and all child inserts succeeded. A room without components
            // inserts only the room row.
            return true;
        }

        /// <summary>
        /// Copies one unit row with a fresh Guid and then each of its rooms at stage 2 under the
        /// new key. The row is read from and written to TabellenNameZielEin, because
        /// InsertSQLFormulieren uses one table for both sides. IdGebNeuEin moves the copy to
        /// another building; "" keeps the source building.
        /// </summary>
        private bool GebeinheitKopieren(string IdGebeinheitAltEin, string IdGebAltEin,
            string TabellenNameQuelleEin, string IdGebNeuEin, string TabellenNameZielEin, int StufeEin,
            out string IdGebeinheitNeuAus)
        {
            string SQL;
            Dictionary<string, string> FeldInhaltNeuMap = new Dictionary<string, string>();
            Dictionary<string, string> TabellennameSeite2Map = new Dictionary<string, string>();
            Dictionary<string, string> FeldInhaltNeuMapSeite2 = new Dictionary<string, string>();

            string IdGebeinheitAlt = IdGebeinheitAltEin;
            // The new key is returned through the out parameter and is also the parent key for the
            // copied rooms.
            IdGebeinheitNeuAus = System.Guid.NewGuid().ToString();

            // Tables not ending in _MUSTER (case-insensitive) get the next LFDNR within the target
            // building, and COALESCE yields 1 for a building without units. With IdGebNeuEin ""
            // the subquery correlates with the outer source row's ID_GEBAEUDE. For example, a
            // building holding LFDNR 1 to 4 gives the copy 5. _MUSTER tables keep the source
            // LFDNR.
            if (!Regex.IsMatch(TabellenNameZielEin, "_MUSTER$", RegexOptions.IgnoreCase))
            {
                FeldInhaltNeuMap["LFDNR"] = string.Format("(SELECT COALESCE( MAX(t.LFDNR)+1, 1 ) FROM {0} t WHERE t.ID_GEBAEUDE = {1})",
                    TabellenNameZielEin, IdGebNeuEin != "" ? "'" + IdGebNeuEin + "'" : TabellenNameZielEin + ".ID_GEBAEUDE");
            }
            
            // The ID_GUID override is set after LFDNR, but the map order does not matter because
            // InsertSQLFormulieren walks the table's field list.
            FeldInhaltNeuMap["ID_GUID"] = "'" + IdGebeinheitNeuAus + "'";

            if (StufeEin == 1)
            {
                // Only stage 1 renames. _REAL tables fall back to the source LFDNR when
                // Bezeichnung is null, _MUSTER tables always prefix it, and any other suffix such
                // as _REF keeps the name unchanged.
                if (Regex.IsMatch(TabellenNameZielEin, "_REAL$", RegexOptions.IgnoreCase))
                {
                    FeldInhaltNeuMap["BEZEICHNUNG"] = "CASE WHEN Bezeichnung is not null THEN 'Kopie von ' || Bezeichnung ELSE 'Kopie von ' || LFDNR END";
                }
                else if (Regex.IsMatch(TabellenNameZielEin, "_MUSTER$", RegexOptions.IgnoreCase))
                {
                    FeldInhaltNeuMap["BEZEICHNUNG"] = "'Kopie von ' || Bezeichnung";
                }
            }
            // Set only when a target building is given, so stage-1 copies of a selected unit stay
            // in its own building.
            if (IdGebNeuEin != "") { FeldInhaltNeuMap["ID_GEBAEUDE"] = "'" + IdGebNeuEin + "'"; }

              SQL = InsertSQLFormulieren(TabellenNameZielEin, IdGebeinheitAlt, FeldInhaltNeuMap);
            if (SQL == "") return false;

            if (!m_DB.SQLAktion(SQL)) { return false; }

            // 1. Stufe 

            List<string> IdRaumAltList = new List<string>();

            // Rooms are looked up under the old unit key, because the copy has no rooms yet.
            SQL = string.Format("SELECT ID_GUID FROM T_RAEUME WHERE ID_GEBEINHEIT = '{0}'", IdGebeinheitAlt);
            if (!m_DB.SQLAbfrage(SQL)) { return false; }

            while (m_DB.Reader.Read())
            {
                string IdWert = m_DB.Reader[0].ToString();
                IdRaumAltList.Add(IdWert);
            }

            m_DB.Reader.Close();

            // Nachfolgeobjekt Raum
            foreach (string IdRaum in IdRaumAltList)
            {
                string idRaumNeu;
                // Stage 2 keeps room numbers and names and re-parents each room to the new unit.
                // One failure aborts the whole unit copy.
                if (!RaumKopieren(IdRaum, IdGebeinheitNeuAus, 2, out idRaumNeu))
                {
                    return false;
                }
            }

            return true;
        }

        // ----------------------------------------------------------
        // public Funktionen
        // ----------------------------------------------------------

        public ObjekteKopieren(FormHaupt oFormHaupt)
        {
            // The form must already hold an open database object, since its m_DB is cached here.
            m_FormHaupt = oFormHaupt;
            m_DB = m_FormHaupt.m_DB;
        }

        public bool RaumKopieren()
        {
            if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
            {
                MeldungsFenster.Zeigen("Funktion nur im Modus \"Schreiben\" ausführbar!");
                return false;
            }

            if (m_FormHaupt.m_DataGrid.SelectedRows.Count != 1)
            {
                MeldungsFenster.Zeigen("es ist genau ein Raum auszuwählen!");
                return false;
            }

            // The transaction opens only after both guards, so their early returns need no
            // rollback.
            m_DB.TransaktionBeginnen();

            // The selected grid row's key is the room to copy.
            string IdRaumAlt = m_FormHaupt.m_TabellenInfo.SchluesselWert;

            string IdRaumNeu;

            // Stage 1 with an empty unit key: the copy stays in the same unit and gets a new
            // number and "Kopie von" labels.
            if (!RaumKopieren(IdRaumAlt, "", 1, out IdRaumNeu))
            {
                // Rolls back every row inserted so far, including the room, components and
                // pollutants already written by the helper.
                m_DB.TransaktionAbbrechen();
               
                return false;
            }

            m_DB.TransaktionBeenden();

            // Refills the grid with the new room's key passed in.
            m_FormHaupt.DataGridFuellen(IdRaumNeu, true);

            return true;
        }

        public bool GebäudeeinheitKopieren()
        {
            if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
            {
                MeldungsFenster.Zeigen("Funktion nur im Modus \"Schreiben\" ausführbar!");
                return false;
            }

            if (m_FormHaupt.m_DataGrid.SelectedRows.Count != 1)
            {
                MeldungsFenster.Zeigen("es ist genau eine Gebäudeeinheit auszuwählen!");
                return false;
            }

            m_DB.TransaktionBeginnen();

            string IdGebeinheitAlt = m_FormHaupt.m_TabellenInfo.SchluesselWert;
            string IdGebAlt = m_FormHaupt.m_TabellenInfo.MutterId;

            string IdGebeinheitNeu;
            // Source and target table are the selected table itself, and the empty building key
            // keeps the copy in the source building with the next LFDNR there.
            if (!GebeinheitKopieren(IdGebeinheitAlt, IdGebAlt, m_FormHaupt.m_TabellenInfo.Tabelle, "",
                m_FormHaupt.m_TabellenInfo.Tabelle, 1, out IdGebeinheitNeu))
            {
                m_DB.TransaktionAbbrechen();
                return false;
            }

            m_DB.TransaktionBeenden();

            // The grid is refilled with the new unit key.
            m_FormHaupt.DataGridFuellen(IdGebeinheitNeu, true);

            return true;
        }

        /// <summary>
        /// Replaces the selected T_GEBAEUDE_REF row by real copies. The unit rows under its
        /// template building (ID_GEBAEUDE_MUSTER) and under the reference row itself are copied at
        /// stage 2 to the ID_GEBAEUDE read from the reference, each with its rooms. The reference
        /// is then deleted through the form's deletion statements, all in one transaction.
        /// </summary>
        public bool GebäudeReferenzAuflösen()
        {
            if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
            {
                MeldungsFenster.Zeigen("Funktion nur im Modus \"Schreiben\" ausführbar!");
                return false;
            }

            if (m_FormHaupt.m_DataGrid.SelectedRows.Count != 1)
            {
                MeldungsFenster.Zeigen("es ist genau ein referenziertes Gebäude auszuwählen!");
                return false;
            }

            m_DB.TransaktionBeginnen();

            string IdLiegeschaft;
            string IdMustergebaeude;

            string IdGebaeudeRef = m_FormHaupt.m_TabellenInfo.SchluesselWert;

            // Column 0 is the target building key for all copies and column 1 is the template
            // building whose units are copied.
            string SQL = string.Format("SELECT ID_GEBAEUDE, ID_GEBAEUDE_MUSTER FROM T_GEBAEUDE_REF " +
                "WHERE ID_GUID = '{0}'", IdGebaeudeRef);

            if (!m_DB.SQLAbfrage(SQL))
            {
                m_DB.TransaktionAbbrechen();
                return false;
            }

            if (m_DB.Reader.Read())
            {
                IdLiegeschaft = m_DB.Reader[0].ToString();
                IdMustergebaeude = m_DB.Reader[1].ToString();
                m_DB.Reader.Close();
            }
            else
            {
                return true;
            }

            string IdGebeinheitNeu;
            List<string> IdGebeinheitAltList = new List<string>();

            // 1. Stufe

            IdGebeinheitAltList.Clear();

            // Four passes follow, each collecting keys with the reader and then copying: template
            // REF units, template REAL units, the reference's own REAL units and the reference's
            // own REF units.
            SQL = string.Format("SELECT ID_GUID FROM T_GEBEINHEIT_REF WHERE ID_GEBAEUDE = '{0}'", IdMustergebaeude);
            if (!m_DB.SQLAbfrage(SQL)) { m_DB.TransaktionAbbrechen(); return false; }

            while (m_DB.Reader.Read())
            {
                string IdWert = m_DB.Reader[0].ToString();
                IdGebeinheitAltList.Add(IdWert);
            }

            m_DB.Reader.Close();


            // Nachfolgeobjekt Gebaeudeeinheit Referenz aus Mustergebaeude auf Gebaeudeeinheit Referenz
            foreach (string IdGebeinheit in IdGebeinheitAltList)
            {
                // Since T_GEBEINHEIT_REF does not end in _MUSTER, each copy gets the next LFDNR in
                // the target building. Inserts earlier in the transaction count, so a target with
                // 3 units receives 4, then 5.
                if (!GebeinheitKopieren(IdGebeinheit, IdMustergebaeude,
                    "T_GEBEINHEIT_REF", IdLiegeschaft, "T_GEBEINHEIT_REF", 2,
                    out IdGebeinheitNeu))
                {
                    m_DB.TransaktionAbbrechen();
                    return false;
                }

            }

            IdGebeinheitAltList.Clear();

            SQL = string.Format("SELECT ID_GUID FROM T_GEBEINHEIT_REAL WHERE ID_GEBAEUDE = '{0}'", IdMustergebaeude);
            if (!m_DB.SQLAbfrage(SQL)) { m_DB.TransaktionAbbrechen(); return false; }

            while (m_DB.Reader.Read())
            {
                string IdWert = m_DB.Reader[0].ToString();
                IdGebeinheitAltList.Add(IdWert);
            }

            m_DB.Reader.Close();


            // Nachfolgeobjekt Gebaeudeeinheit Real aus Mustergebaeude auf Gebaeudeeinheit Real
            foreach (string IdGebeinheit in IdGebeinheitAltList)
            {
                if (!GebeinheitKopieren(IdGebeinheit, IdMustergebaeude,
                    "T_GEBEINHEIT_REAL", IdLiegeschaft, "T_GEBEINHEIT_REAL", 2,
                    out IdGebeinheitNeu))
                {
                    m_DB.TransaktionAbbrechen();
                    return false;
                }
            }


            IdGebeinheitAltList.Clear();

            // The reference row's own key is used as a building key here, so units hanging
            // directly under the reference are carried over as well.
            SQL = string.Format("SELECT ID_GUID FROM T_GEBEINHEIT_REAL WHERE ID_GEBAEUDE = '{0}'", IdGebaeudeRef);
            if (!m_DB.SQLAbfrage(SQL)) { m_DB.TransaktionAbbrechen(); return false; }

            while (m_DB.Reader.Read())
            {
                string IdWert = m_DB.Reader[0].ToString();
                IdGebeinheitAltList.Add(IdWert);
            }

            m_DB.Reader.Close();


            // Nachfolgeobjekt Gebaeudeeinheit Realr aus Referenz auf Gebaeudeeinheit Real
            foreach (string IdGebeinheit in IdGebeinheitAltList)
            {
                if (!GebeinheitKopieren(IdGebeinheit, IdGebaeudeRef,
                    "T_GEBEINHEIT_REAL", IdLiegeschaft, "T_GEBEINHEIT_REAL", 2,
                    out IdGebeinheitNeu))
                {
                    m_DB.TransaktionAbbrechen();
                    return false;
                }
            }

            IdGebeinheitAltList.Clear();

            SQL = string.Format("SELECT ID_GUID FROM T_GEBEINHEIT_REF WHERE ID_GEBAEUDE = '{0}'", IdGebaeudeRef);
            if (!m_DB.SQLAbfrage(SQL)) { m_DB.TransaktionAbbrechen(); return false; }

            while (m_DB.Reader.Read())
            {
                string IdWert = m_DB.Reader[0].ToString();
                IdGebeinheitAltList.Add(IdWert);
            }

            m_DB.Reader.Close();


            // Nachfolgeobjekt Gebaeudeeinheit Ref aus Referenz auf Gebaeudeeinheit Ref
            foreach (string IdGebeinheit in IdGebeinheitAltList)
            {
                if (!GebeinheitKopieren(IdGebeinheit, IdGebaeudeRef,
                    "T_GEBEINHEIT_REF", IdLiegeschaft, "T_GEBEINHEIT_REF", 2,
                    out IdGebeinheitNeu))
                {
                    m_DB.TransaktionAbbrechen();
                    return false;
                }
            }

            // The key is passed already wrapped in single quotes as part of the record list for
            // DatensaetzeLoeschen.
            List<string> DatensaetzeIds = new List<string>();

            DatensaetzeIds.Add("'" + IdGebaeudeRef + "'");

            m_FormHaupt.DatensaetzeLoeschen(1, m_FormHaupt.m_TabellenInfo.Id, DatensaetzeIds.ToArray());

            // Runs the statements in m_FormHaupt.m_LoeInfoFeld grouped by Stufe, from
            // m_LoeStufeMax down to 1. With a maximum of 3, all stage-3 statements run before
            // stage 2 and stage 1. Any failure rolls back the copies as well.
            for (int iStufe = m_FormHaupt.m_LoeStufeMax; iStufe >= 1; iStufe--)
            {
                foreach (LoeInfo myLoeInfo in m_FormHaupt.m_LoeInfoFeld)
                {
                    if (myLoeInfo.Stufe != iStufe) { continue; }
                    if (!m_DB.SQLAktion(myLoeInfo.SQL))
                    {
                        m_DB.TransaktionAbbrechen();
                        return false;
                    }
                }
            }

            m_DB.TransaktionBeenden();

            // The tree is refreshed after the commit because a building node was removed and unit
            // nodes were added.
            m_FormHaupt.BaumStrukturAktualisieren();

            return true;
        }

        /// <summary>
        /// Turns one T_GEBEINHEIT_REF row into a T_GEBEINHEIT_REAL row. The lookups of the template
        /// unit, its name and area, and the next LFDNR run before the transaction. Inside it, the
        /// method inserts the real row, copies the template unit's rooms under it and then
        /// decrements or deletes the reference row.
        /// </summary>
        public bool GebäudeeinheitReferenzAuflösen()
        {
            if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
            {
                MeldungsFenster.Zeigen("Funktion nur im Modus \"Schreiben\" ausführbar!");
                return false;
            }

            if (m_FormHaupt.m_DataGrid.SelectedRows.Count != 1)
            {
                MeldungsFenster.Zeigen("es ist genau eine referenzierte Gebäudeeinheit auszuwählen!");
                return false;
            }

            string IdGebaeude;
            string IdGebaeudeMuster;
            // Despite its name, this holds the selected unit-reference key, not a building key.
            string IdGebaeudeRef = m_FormHaupt.m_TabellenInfo.SchluesselWert;

            // Column 0 is the template unit key, Anzahl decides at the end between decrement and
            // delete, and ID_GEBAEUDE is the building that receives the real unit.
            string SQL = string.Format("SELECT ID_GEBEINHEIT_MUSTER, Anzahl, ID_GEBAEUDE FROM T_GEBEINHEIT_REF " +
                "WHERE ID_GUID = '{0}'", IdGebaeudeRef);

            if (!m_DB.SQLAbfrage(SQL))
            {
                return false;
            }

            int iAnzahl;

            if (m_DB.Reader.Read())
            {
                IdGebaeudeMuster = m_DB.Reader[0].ToString();
                iAnzahl = Convert.ToInt32(m_DB.Reader[1]);
                IdGebaeude = m_DB.Reader[2].ToString();
                m_DB.Reader.Close();
            }
            else
            {
                return true;
            }

            // -----------------
            // Alle nötigen Daten abfragen

            SQL = string.Format("SELECT Bezeichnung, Grundflaeche FROM T_GEBEINHEIT_MUSTER WHERE ID_GUID = '{0}'",
                IdGebaeudeMuster);

            if (!m_DB.SQLAbfrage(SQL))
            {
                return false;
            }

            string Bezeichnung;
            string Grundflaeche;

            if (m_DB.Reader.Read())
            {
                Bezeichnung = m_DB.Reader[0].ToString();
                // Invariant culture keeps the decimal point a dot inside the VALUES list. For
                // example, 12.5 is written as 12.5, where a German culture would give "12,5" and
                // break the value list. DBNull converts to "" and is then written as an unquoted
                // NULL.
                Grundflaeche = Convert.ToString(m_DB.Reader[1], System.Globalization.CultureInfo.InvariantCulture);
                if (string.IsNullOrEmpty(Grundflaeche)) { Grundflaeche = "NULL"; }
                m_DB.Reader.Close();
            }
            else
            {
                return true;
            }

            int iLfdNr;

            // COALESCE gives 1 for a building that has no real units yet. Otherwise the maximum
            // plus one is used, so 4 becomes 5.
            SQL = string.Format("SELECT COALESCE( MAX(LFDNR)+1, 1) FROM T_GEBEINHEIT_REAL WHERE ID_GEBAEUDE = '{0}'",
                IdGebaeude);

            if (!m_DB.SQLAbfrage(SQL))
            {
                return false;
            }

            if (m_DB.Reader.Read())
            {
                iLfdNr = Convert.ToInt32(m_DB.Reader[0]);
            }
            else
            {
                return true;
            }

            // Transaltion starten
            // --------------

            m_DB.TransaktionBeginnen();

            // The key is created client-side so the rooms copied below can point at it.
            string IdGebeinheitUneu = System.Guid.NewGuid().ToString();

            SQL = string.Format("INSERT INTO T_GEBEINHEIT_REAL " +
                "( LFDNR, BEZEICHNUNG, GRUNDFLAECHE, ID_GUID, ID_GEBAEUDE ) " +
                "VALUES( {0}, '{1}', {2}, '{3}', '{4}' )",
                iLfdNr, Bezeichnung.Replace("'", "''"), Grundflaeche, IdGebeinheitUneu, IdGebaeude);

            if (!m_DB.SQLAktion(SQL))
            {
                m_DB.TransaktionAbbrechen();
                return false;
            }

            List<string> IdRaumAltList = new List<string>();

            // Rooms are taken from the template unit, not from the reference row, and copied at
            // stage 2 under the new real unit.
            SQL = string.Format("SELECT ID_GUID FROM T_RAEUME WHERE ID_GEBEINHEIT = '{0}'", IdGebaeudeMuster);
            if (!m_DB.SQLAbfrage(SQL))
            {
                m_DB.TransaktionAbbrechen();
                return false;
            }

            while (m_DB.Reader.Read())
            {
                string IdWert = m_DB.Reader[0].ToString();
                IdRaumAltList.Add(IdWert);
            }

            m_DB.Reader.Close();

            // Nachfolgeobjekt Raum
            foreach (string IdRaum in IdRaumAltList)
            {
                string idRaumNeu;

                if (!RaumKopieren(IdRaum, IdGebeinheitUneu, 2, out idRaumNeu))
                {
                    m_DB.TransaktionAbbrechen();
                    return false;
                }
            }

            // Referenz löschen
            if (iAnzahl > 1)
            {
                // An Anzahl above 1 is reduced by one, so 3 becomes 2 and the reference stays. An
                // Anzahl of 1 or less deletes the reference row.
                SQL = string.Format("UPDATE T_GEBEINHEIT_REF SET Anzahl = Anzahl -1 WHERE ID_GUID = '{0}'", IdGebaeudeRef);
            }
            else
            {
                SQL = string.Format("DELETE FROM T_GEBEINHEIT_REF WHERE ID_GUID = '{0}'", IdGebaeudeRef);
            }


            if (!m_DB.SQLAktion(SQL))
            {
                m_DB.TransaktionAbbrechen();
                return false;
            }

            m_DB.TransaktionBeenden();

            // The flag forces a tree rebuild, and the grid is refilled without a key to select
            // because the selected reference may be gone.
            m_FormHaupt.m_BaumStrukturAufbauErzwingen = true;
            m_FormHaupt.DataGridFuellen("", true);

            return true;
        }

        /// <summary>
        /// Copies no rows. It stores the selected template building key as the only row of
        /// T_Temp_Guids (DELETE then INSERT in one transaction), so only the most recent choice is
        /// remembered. MustergebäudeEinfügen reads that key back later.
        /// </summary>
        public bool MustergebäudeKopieren()
        {
            List<string> SQL_Liste = new List<string>();

            if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
            {
                MeldungsFenster.Zeigen("Funktion nur im Modus \"Schreiben\" ausführbar!");
                return false;
            }

            if (m_FormHaupt.m_DataGrid.SelectedRows.Count != 1)
            {
                MeldungsFenster.Zeigen("es ist genau ein Mustergebäude auszuwählen!");
                return false;
            }

            m_DB.TransaktionBeginnen();

            string IdGebaeudeMuster = m_FormHaupt.m_TabellenInfo.SchluesselWert;

            // Clearing the table first ensures the later reader's first row is this key.
            SQL_Liste.Add("DELETE FROM T_Temp_Guids");
            SQL_Liste.Add("INSERT INTO T_Temp_Guids VALUES( '" + IdGebaeudeMuster + "' )");

            foreach (string mySQL in SQL_Liste)
            {
                if (!m_DB.SQLAktion(mySQL))
                {
                    m_DB.TransaktionAbbrechen();
                    return false;
                }
            }

            m_DB.TransaktionBeenden();

            // The dialog appears after the commit, so the stored key stays even if the user never
            // runs the insert function.
            MessageBox.Show("\r\n" +
                "Führen Sie nun in der Tabelle 'LIS > Liegenschaften' die Sonderfunktion " +
                "'Mustergebäude einfügen' aus, " +
                "\r\num das kopierte Mustergebäude in einer anderen Liegenschaft" +
                " einzufügen.", "Hinweis", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

            return true;
        }

        /// <summary>
        /// Inserts a copy of the building stored in T_Temp_Guids under the selected property. It
        /// first reads the template's name, its property and that property's Bezeichnung. For
        /// another property it also copies each template unit with a suffixed name and its rooms.
        /// It then copies the building's REF rows and REAL units, and it asks for confirmation
        /// before the commit.
        /// </summary>
        public bool MustergebäudeEinfügen()
        {
            List<string> SQL_Liste = new List<string>();

            if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
            {
                MeldungsFenster.Zeigen("Funktion nur im Modus \"Schreiben\" ausführbar!");
                return false;
            }

            if (m_FormHaupt.m_DataGrid.SelectedRows.Count != 1)
            {
                MeldungsFenster.Zeigen("es ist genau eine Liegenschaft auszuwählen!");
                return false;
            }

            string IdLiegenschaftNeu = m_FormHaupt.m_TabellenInfo.SchluesselWert;

            string IdGebaeudeMuster;

            // Only column 0 of the first row is read. A missing row means MustergebäudeKopieren
            // has not run.
            string SQL = string.Format("SELECT * FROM T_Temp_Guids");

            if (!m_DB.SQLAbfrage(SQL))
            {
                return false;
            }

            if (m_DB.Reader.Read())
            {
                IdGebaeudeMuster = m_DB.Reader[0].ToString();
                m_DB.Reader.Close();
            }
            else
            {
                MeldungsFenster.Zeigen("es gibt kein kopiertes Mustergebäude!");
                return false;
            }

            // The inner join also drops the template if its property row no longer exists, which
            // leads to the same "cannot find" message.
            SQL = string.Format("SELECT MUSTER_NAME, ID_LIEGENSCHAFT, l.Bezeichnung " +
                "FROM T_GEBAEUDE_MUSTER gm " +
                " JOIN T_Liegenschaften l ON l.id_guid = gm.id_liegenschaft " +
                "WHERE gm.ID_Guid = '{0}'", IdGebaeudeMuster);

            if (!m_DB.SQLAbfrage(SQL))
            {
                return false;
            }

            string MusterName;
            string IdLiegenschaftAlt;
            string LiegenschaftAlt;

            if (m_DB.Reader.Read())
            {
                MusterName = m_DB.Reader[0].ToString();
                IdLiegenschaftAlt = m_DB.Reader[1].ToString();
                LiegenschaftAlt = m_DB.Reader[2].ToString();
                m_DB.Reader.Close();
            }
            else
            {
                MeldungsFenster.Zeigen("kann kopiertes Mustergebäude nicht finden!");
                return false;
            }

            // Das Gebäude soll in der selben Liegenschaft oder einer anderen Liegenschaft eingefügt werden?
            bool selbeLiegenschaft = false;
            // Keys are compared as exact strings. The result controls naming and whether template
            // units are duplicated.
            if (IdLiegenschaftNeu == IdLiegenschaftAlt)
            {
                selbeLiegenschaft = true;
            }

            string Bezeichnung;
            string IdGebaeudeMusterUneu;

            Dictionary<string, string> GebInfoMap = new Dictionary<string, string>();

            // Collects the distinct template units that the template building's REF rows point to,
            // keyed by template unit key.
            SQL = string.Format("SELECT DISTINCT " +
                " gebeinmuster.bezeichnung, " +
                " gebeinmuster.id_guid " +
                "FROM  " +
                " T_GEBEINHEIT_REF GebEinRef " +
                "  JOIN T_GEBEINHEIT_MUSTER GebEinMuster ON GebEinMuster.Id_Guid = gebeinref.id_gebeinheit_muster " +
                "WHERE " +
                " GebEinRef.Id_gebaeude = '{0}'"
                , IdGebaeudeMuster);

            if (!m_DB.SQLAbfrage(SQL))
            {
                return false;
            }
            while (m_DB.Reader.Read())
            {
                Bezeichnung = m_DB.Reader[0].ToString();
                IdGebaeudeMusterUneu = m_DB.Reader[1].ToString();
                // The map is keyed by the template unit key, so every template unit is kept once.
                GebInfoMap[IdGebaeudeMusterUneu] = Bezeichnung;
            }
            m_DB.Reader.Close();

            // The name check runs before any write. For example, unit Büro from property Nord
            // would become "Büro: Nord", and if that name already exists in the target property
            // the method stops without touching the database.
            if (!selbeLiegenschaft)
            {
                // Test ob es Gebäudeeinheiten mit dieser Bezeichnung schon gibt
                foreach (KeyValuePair<string, string> GebInfo in GebInfoMap)
                {
                    Bezeichnung = GebInfo.Value;
                    IdGebaeudeMusterUneu = GebInfo.Key;
                    string BezeichnungNeu = Bezeichnung + ": " + LiegenschaftAlt;

                    SQL = string.Format("SELECT 1 FROM T_GEBEINHEIT_MUSTER " +
                        "WHERE Bezeichnung = '{0}' AND ID_LIEGENSCHAFT = '{1}'",
                        BezeichnungNeu.Replace("'", "''"), IdLiegenschaftNeu);

                    if (!m_DB.SQLAbfrage(SQL))
                    {
                        return false;
                    }

                    if (m_DB.Reader.Read())
                    {
                        // The reader is closed before the message is shown so the shared Reader is
                        // free again.
                        m_DB.Reader.Close();
                        MeldungsFenster.Zeigen(string.Format("Muster Gebäudeeinheit '{0}' schon vorhanden!",
                            BezeichnungNeu));
                        return false;
                    }
                }
            }

            // Hier beginnt die Transaktion

            m_DB.TransaktionBeginnen();

            Dictionary<string, string> FeldInfo = new Dictionary<string, string>();

            string IdGebaeudeMusterNeu = Guid.NewGuid().ToString();

            // 1. Stufe: Gebäude

            string MusterNameNeu = MusterName + ": " + LiegenschaftAlt;
            // The same property gets "Kopie von Haus A"; another property gets "Haus A: Nord",
            // with the source property's Bezeichnung appended.
            if (selbeLiegenschaft)
            {
                MusterNameNeu = "Kopie von " + MusterName;
            }

            FeldInfo["ID_GUID"] = "'" + IdGebaeudeMusterNeu + "'";
            FeldInfo["MUSTER_NAME"] = "'" + MusterNameNeu.Replace("'", "''") + "'";
            FeldInfo["ID_LIEGENSCHAFT"] = "'" + IdLiegenschaftNeu + "'";

            // Copies the building row with a new key, name and property; all other columns come
            // from the template row.
            SQL = InsertSQLFormulieren("T_GEBAEUDE_MUSTER", IdGebaeudeMuster, FeldInfo);

            if (!m_DB.SQLAktion(SQL))
            {
                m_DB.TransaktionAbbrechen();
                return false;
            }

            Dictionary<string, string> MusterGebIdMap = new Dictionary<string, string>();

            // 2. Stufe: Gebäudeeinheit

            if (!selbeLiegenschaft)
            {
                // Clears the building-level overrides, such as MUSTER_NAME, so they do not reach
                // the unit rows.
                FeldInfo.Clear();

                foreach (KeyValuePair<string, string> GebInfo in GebInfoMap)
                {
                    Bezeichnung = GebInfo.Value;
                    IdGebaeudeMusterUneu = GebInfo.Key;

                    string BezeichnungNeu = Bezeichnung + ": " + LiegenschaftAlt;
                    string IdGebaeudeMustereinheitNeu = Guid.NewGuid().ToString();

                    // Records old → new template unit keys, which the REF copies below use to
                    // point at the duplicated units.
                    MusterGebIdMap[IdGebaeudeMusterUneu] = IdGebaeudeMustereinheitNeu;

                    FeldInfo["ID_GUID"] = "'" + IdGebaeudeMustereinheitNeu + "'";
                    FeldInfo["ID_LIEGENSCHAFT"] = "'" + IdLiegenschaftNeu + "'";
                    FeldInfo["BEZEICHNUNG"] = "'" + BezeichnungNeu.Replace("'", "''") + "'";

                    SQL = InsertSQLFormulieren("T_GEBEINHEIT_MUSTER", IdGebaeudeMusterUneu, FeldInfo);

                    if (!m_DB.SQLAktion(SQL))
                    {
                        m_DB.TransaktionAbbrechen();
                        return false;
                    }

                    // 3. Stufe: Raum
                    List<string> IdRaeumeAltList = new List<string>();

                    SQL = string.Format("SELECT ID_GUID FROM T_RAEUME WHERE ID_GEBEINHEIT = '{0}'",
                        IdGebaeudeMusterUneu);

                    if (!m_DB.SQLAbfrage(SQL))
                    {
                        m_DB.TransaktionAbbrechen();
                        return false;
                    }

                    while (m_DB.Reader.Read())
                    {
                        string IdWert = m_DB.Reader[0].ToString();
                        IdRaeumeAltList.Add(IdWert);
                    }

                    m_DB.Reader.Close();

                    foreach (string IdRaum in IdRaeumeAltList)
                    {
                        string idNeu;
                        // Stage 2 copies keep room names and numbers and hang under the new
                        // template unit.
                        if (!RaumKopieren(IdRaum, IdGebaeudeMustereinheitNeu, 2, out idNeu))
                        {
                            m_DB.TransaktionAbbrechen();
                            return false;
                        }
                    }
                }
            }


            // Maps each REF row key to the template unit it points at; every row becomes one copy
            // under the new building.
            Dictionary<string, string> GebeinheitIdMap = new Dictionary<string, string>();

            SQL = string.Format("SELECT ID_GUID, ID_GEBEINHEIT_MUSTER FROM T_GEBEINHEIT_REF " +
                "WHERE ID_GEBAEUDE = '{0}'", IdGebaeudeMuster);

            if (!m_DB.SQLAbfrage(SQL))
            {
                m_DB.TransaktionAbbrechen();
                return false;
            }

            while (m_DB.Reader.Read())
            {
                GebeinheitIdMap[m_DB.Reader[0].ToString()] = m_DB.Reader[1].ToString();
            }

            m_DB.Reader.Close();

            foreach (KeyValuePair<string, string> GebeinheitId in GebeinheitIdMap)
            {
                string IdGebeinheitRef = GebeinheitId.Key;
                string idGebaeudeMuster = GebeinheitId.Value;

                FeldInfo.Clear();
                FeldInfo["ID_GUID"] = "'" + Guid.NewGuid().ToString() + "'";
                FeldInfo["ID_GEBAEUDE"] = "'" + IdGebaeudeMusterNeu + "'";
                // Inside the same property the copied REF rows keep pointing at the existing
                // template units. Elsewhere they are re-pointed through MusterGebIdMap to the
                // duplicated units.
                if (!selbeLiegenschaft)
                {
                    FeldInfo["ID_GEBEINHEIT_MUSTER"] = "'" + MusterGebIdMap[idGebaeudeMuster] + "'";
                }
                SQL = InsertSQLFormulieren("T_GEBEINHEIT_REF", IdGebeinheitRef, FeldInfo);

                if (!m_DB.SQLAktion(SQL))
                {
                    m_DB.TransaktionAbbrechen();
                    return false;
                }
            }

            string IdGebaeudeeinheitRealUneu = "";

            List<string> GebeinheitRealList = new List<string>();

            SQL = string.Format("SELECT ID_GUID FROM T_GEBEINHEIT_REAL WHERE ID_GEBAEUDE = '{0}'", IdGebaeudeMuster);

            if (!m_DB.SQLAbfrage(SQL))
            {
                m_DB.TransaktionAbbrechen();
                return false;
            }

            while (m_DB.Reader.Read())
            {
                GebeinheitRealList.Add(m_DB.Reader[0].ToString());
            }

            m_DB.Reader.Close();

            foreach (string IdGebeinheitReal in GebeinheitRealList)
            {
                // REAL units are copied at stage 2 with the new building key. Because the new
                // building starts empty, the copies are numbered 1, 2, 3 in loop order.
                if (!GebeinheitKopieren(IdGebeinheitReal, IdGebaeudeMuster,
                       "T_GEBEINHEIT_REAL", IdGebaeudeMusterNeu, "T_GEBEINHEIT_REAL",
                       2, out IdGebaeudeeinheitRealUneu))
                {
                    m_DB.TransaktionAbbrechen();
                    return false;
                }
            }

            // The question is asked after all inserts but before the commit, so any answer other
            // than Yes rolls back every row written above.
            if (MessageBox.Show(string.Format("Möchten Sie Mustergebäude '{0}'" +
                " wirklich in Liegenschaft '{1}' einfügen?",
                MusterNameNeu, m_FormHaupt.m_TabellenInfo.BezeichnerWert), "Rückbau-DIG",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                m_DB.TransaktionAbbrechen();
                return false;
            }

            m_DB.TransaktionBeenden();

            // The tree is refreshed after the commit to show the new building.
            m_FormHaupt.BaumStrukturAktualisieren();

            return true;
        }

        /// <summary>
        /// Copies the price list header and all its price rows in one transaction and then selects
        /// the new list in the grid.
        /// </summary>
        public bool PreislisteRückbauKopieren()
        {
            List<string> SQL_Liste = new List<string>();

            if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
            {
                MeldungsFenster.Zeigen("Funktion nur im Modus \"Schreiben\" ausführbar!");
                return false;
            }

            if (m_FormHaupt.m_DataGrid.SelectedRows.Count != 1)
            {
                MeldungsFenster.Zeigen("es ist genau eine Preisliste auszuwählen!");
                return false;
            }

            m_DB.TransaktionBeginnen();

            string IdPreislisteAlt = m_FormHaupt.m_TabellenInfo.SchluesselWert;
            string IdPreislisteNeu = System.Guid.NewGuid().ToString();

            string SQL;

            // MAX(Nummer) sees only the source row because of the WHERE clause, so source Nummer 4
            // gives the copy 5. The GROUP BY is required because the aggregate is mixed with plain
            // columns in the SELECT list.
            SQL = string.Format(
                "INSERT INTO T_VWG_PREISLISTE_RUECKBAU " +
                " ( NUMMER, NAME, STAND, BESCHREIBUNG,  ID_GUID ) " +
                "SELECT " +
                " MAX(Nummer)+1, " +
                " 'Kopie von ' || Name, " +
                " Stand, " +
                " Beschreibung,  " +
                "'{0}' " +
                "FROM " +
                " T_VWG_PREISLISTE_RUECKBAU " +
                "WHERE ID_GUID = '{1}' " +
                "GROUP BY 'Kopie von ' || Name, Stand, Beschreibung, '{0}'",
                IdPreislisteNeu, IdPreislisteAlt);

            SQL_Liste.Add(SQL);

            // Every price row of the old list is copied to the new list key. Each copy gets its
            // own key from RawToHex(sys_guid()), which the database evaluates per row.
            SQL = string.Format(
                "INSERT INTO T_VWG_PREISE_RUECKBAU " +
                " ( ID_PREISLISTE, ID_BAUTEIL_ODER_SCHADSTOFF,  EINHEITSPREIS, BEMERKUNGEN, ID_GUID ) " +
                "SELECT " +
                " '{0}', ID_BAUTEIL_ODER_SCHADSTOFF,  EINHEITSPREIS, BEMERKUNGEN, RawToHex( sys_guid() ) " +
                "FROM " +
                " T_VWG_PREISE_RUECKBAU " +
                "WHERE " +
                " id_preisliste = '{1}'",
                IdPreislisteNeu, IdPreislisteAlt);

            SQL_Liste.Add(SQL);

            // The header insert runs before the price rows, following list order, and the first
            // failure rolls back both.
            foreach (string mySQL in SQL_Liste)
            {
                if (!m_DB.SQLAktion(mySQL))
                {
                    m_DB.TransaktionAbbrechen();
                    return false;
                }
            }

            m_DB.TransaktionBeenden();

            // The grid is refilled with the new list key.
            m_FormHaupt.DataGridFuellen(IdPreislisteNeu, true);

            return true;
        }

        /// <summary>
        /// Uses the same two-step copy as PreislisteRückbauKopieren, on the ENTSORG tables, where
        /// the price rows carry ID_ABFALLSCHLUESSEL.
        /// </summary>
        public bool PreislisteEntsorgungKopieren()
        {
            List<string> SQL_Liste = new List<string>();

            if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
            {
                MeldungsFenster.Zeigen("Funktion nur im Modus \"Schreiben\" ausführbar!");
                return false;
            }

            if (m_FormHaupt.m_DataGrid.SelectedRows.Count != 1)
            {
                MeldungsFenster.Zeigen("es ist genau eine Preisliste auszuwählen!");
                return false;
            }

            m_DB.TransaktionBeginnen();

            string IdPreislisteAlt = m_FormHaupt.m_TabellenInfo.SchluesselWert;
            string IdPreislisteNeu = System.Guid.NewGuid().ToString();

            string SQL;

            // As in the other price list, the new Nummer is the source list's own Nummer plus one,
            // and the GROUP BY makes the aggregate valid.
            SQL = string.Format(
                "INSERT INTO T_VWG_PREISLISTE_ENTSORG " +
                " ( NUMMER, NAME, STAND, BESCHREIBUNG,  ID_GUID ) " +
                "SELECT " +
                " MAX(Nummer)+1, " +
                " 'Kopie von ' || Name, " +
                " Stand, " +
                " Beschreibung,  " +
                "'{0}' " +
                "FROM " +
                " T_VWG_PREISLISTE_ENTSORG " +
                "WHERE ID_GUID = '{1}' " +
                "GROUP BY 'Kopie von ' || Name, Stand, Beschreibung, '{0}'",
                IdPreislisteNeu, IdPreislisteAlt);

            SQL_Liste.Add(SQL);

            // Each copied price row gets a key generated per row by the database and points at the
            // new list key.
            SQL = string.Format(
                "INSERT INTO T_VWG_PREISE_ENTSORG " +
                " ( ID_PREISLISTE, ID_ABFALLSCHLUESSEL,  EINHEITSPREIS, BEMERKUNGEN, ID_GUID ) " +
                "SELECT " +
                " '{0}', ID_ABFALLSCHLUESSEL,  EINHEITSPREIS, BEMERKUNGEN, RawToHex( sys_guid() ) " +
                "FROM " +
                " T_VWG_PREISE_ENTSORG " +
                "WHERE " +
                " id_preisliste = '{1}'",
                IdPreislisteNeu, IdPreislisteAlt);

            SQL_Liste.Add(SQL);

            // Both statements share one transaction, so the header never stays without its prices
            // when the second insert fails.
            foreach (string mySQL in SQL_Liste)
            {
                if (!m_DB.SQLAktion(mySQL))
                {
                    m_DB.TransaktionAbbrechen();
                    return false;
                }
            }

            m_DB.TransaktionBeenden();

            m_FormHaupt.DataGridFuellen(IdPreislisteNeu, true);

            return true;
        }
    }
}
