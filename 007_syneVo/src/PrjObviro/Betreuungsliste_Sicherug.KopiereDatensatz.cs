/*
 * Copies a building-care record, and loads the data for editing caretakers. KopiereDatensatz reads
 * the source row's property, building and part, collects the part names already used for that
 * building and derives a new part name. It then queues an INSERT for the new row, followed by one
 * statement per entry in m_Spalten, and runs them all through SQLsAusfuehren. HoleBetreuungen
 * rebuilds three lists: the columns the current user may edit with their caretakers for m_Id, the
 * other possible caretakers per column, and every care record with a display label. Both methods
 * share the single Reader of m_FormHaupt.m_DB and close it after each result set, on failure paths
 * too, before the next SQLAbfrage.
 */
using SYVELIO;
using System;
using System.Collections.Generic;

namespace PrjObviro
{
    public partial class Betreuungsliste_Sicherug
    {
        /// <summary>
        /// Copies the T_GEBAEUDE_BETREUUNG row whose ID_GUID is id. Returns false if a query fails,
        /// no building id is found, no name can be made or the batch fails; otherwise returns true.
        /// </summary>
        private bool KopiereDatensatz(string id)
        {
            // Einlesen Datensatz
            string sql = string.Format("\r\nSELECT\r\n  b.LIEGENSCHAFT,\r\n  b.ID_GEBAEUDE,\r\n  b.GEBAEUDETEIL\r\nFROM\r\n  T_GEBAEUDE_BETREUUNG b\r\nWHERE\r\n  b.ID_GUID = '{0}'\r\n", (id ?? "").Replace("'", "''"));
            if (!m_FormHaupt.m_DB.SQLAbfrage(sql))
            {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.hoch, string.Format("      \t  Datensatz einlesen fehlgeschlagen! SQL: " + sql));
                if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
                return false;
            }

            string ls = "";
            string gebaeudeguid = "";
            string gebaeudeinfo = "";

            // Only the first row is read; any further matches are ignored.
            if (m_FormHaupt.m_DB.Reader.HasRows)
            {
                if (m_FormHaupt.m_DB.Reader.Read())
                {
                    ls = m_FormHaupt.m_DB.Reader["LIEGENSCHAFT"].ToString();
                    gebaeudeguid = m_FormHaupt.m_DB.Reader["ID_GEBAEUDE"].ToString();
                    gebaeudeinfo = m_FormHaupt.m_DB.Reader["GEBAEUDETEIL"].ToString();
                }
                if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
            }

            // This catches a missing row, and also a NULL ID_GEBAEUDE, because DBNull.ToString()
            // yields an empty string.
            if (string.IsNullOrWhiteSpace(gebaeudeguid)) return false;

            // Einlesen Gebäudespezifische Informationen
            sql = string.Format("\r\nSELECT DISTINCT\r\n  b.GEBAEUDETEIL\r\nFROM\r\n  T_GEBAEUDE_BETREUUNG b\r\nWHERE\r\n  b.LIEGENSCHAFT = '{0}'\r\n  AND b.ID_GEBAEUDE = '{1}'\r\n", ls.Replace("'", "''"), gebaeudeguid.Replace("'", "''"));
            if (!m_FormHaupt.m_DB.SQLAbfrage(sql))
            {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.hoch, string.Format("      \t  Gebaeudeteil einlesen fehlgeschlagen! SQL: " + sql));
                if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
                return false;
            }

            List<string> holeTeile = new List<string>();

            if (m_FormHaupt.m_DB.Reader.HasRows)
            {
                while (m_FormHaupt.m_DB.Reader.Read())
                {
                    holeTeile.Add(m_FormHaupt.m_DB.Reader["GEBAEUDETEIL"].ToString());
                }
                if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
            }

            // The suffix is appended before trimming. For example, "Nord" becomes "Nord Kopie",
            // and an empty part becomes " Kopie", which trims to "Kopie".
            string neu = gebaeudeinfo + " Kopie";
            neu = neu.Trim();

            // neu and holeTeile are passed by reference, so the value of neu after this call is
            // the one that gets inserted.
            if (!ErzeugeNeueBezeichnung(ref neu, ref holeTeile, false))
            {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.hoch, string.Format("      \t  Bezeichnung konnte nicht erzeugt werden!"));
                return false;
            }

            // Default Guid formatting gives 36 characters with hyphens. After upper-casing and
            // stripping the hyphens, 32 upper-case hex digits remain.
            string neuid = Guid.NewGuid().ToString().ToUpper().Replace("{", "").Replace("}", "").Replace("-", "");

            // Clearing the list keeps statements from an earlier batch from being run again.
            if (m_SQLs != null) m_SQLs.Clear();
            else m_SQLs = new List<string>();

            // The base row is queued first. Every statement queued after it refers to neuid.
            m_SQLs.Add(string.Format("INSERT INTO T_GEBAEUDE_BETREUUNG (ID_GUID,LIEGENSCHAFT,ID_GEBAEUDE,GEBAEUDETEIL) VALUES({0},{1},{2},{3})", "'" + neuid + "'", "'" + ls.Replace("'", "''") + "'", "'" + gebaeudeguid.Replace("'", "''") + "'", "'" + (neu ?? "").Replace("'", "''") + "'"));

            for (int iz = 0; iz < m_Spalten.Count; iz++)
            {
                // For these column names, the values live as rows in T_GEBAEUDE_BETREUUNG_BETREUER
                // rather than as a column of the record. All other columns are copied with an
                // UPDATE.
                if (m_Spalten[iz].m_DBSpaltenName == "BETRIEB_LEITER" 
                    || m_Spalten[iz].m_DBSpaltenName == "BETRIEB_ING" || m_Spalten[iz].m_DBSpaltenName == "KOO_HKS"
                    || m_Spalten[iz].m_DBSpaltenName == "SM_ETE" || m_Spalten[iz].m_DBSpaltenName == "SM_EAP" || m_Spalten[iz].m_DBSpaltenName == "SM_EAP_VERTR" || m_Spalten[iz].m_DBSpaltenName == "SM_EAA" || m_Spalten[iz].m_DBSpaltenName == "SM_EAA_VERTR" || m_Spalten[iz].m_DBSpaltenName == "EMSR_FLK" || m_Spalten[iz].m_DBSpaltenName == "SM_EA" || m_Spalten[iz].m_DBSpaltenName == "ELEKTR_ANLAG_VERANTW"
                    || m_Spalten[iz].m_DBSpaltenName == "EBS" || m_Spalten[iz].m_DBSpaltenName == "EBH" || m_Spalten[iz].m_DBSpaltenName == "EBA_E"
                    || m_Spalten[iz].m_DBSpaltenName == "ELT_ENG" || m_Spalten[iz].m_DBSpaltenName == "PORTFOLIO_MANAGER" || m_Spalten[iz].m_DBSpaltenName == "OBJECT_MANAGER" || m_Spalten[iz].m_DBSpaltenName == "SM_SPB" || m_Spalten[iz].m_DBSpaltenName == "APP_MAN"
                    || m_Spalten[iz].m_DBSpaltenName == "BRANDSCHUTZ_ING" || m_Spalten[iz].m_DBSpaltenName == "DOKU_VT_APA" || m_Spalten[iz].m_DBSpaltenName == "DOKU_VT_VERTR" || m_Spalten[iz].m_DBSpaltenName == "DOKU_ELEKTRO_APA" || m_Spalten[iz].m_DBSpaltenName == "DOKU_TGA_APA" || m_Spalten[iz].m_DBSpaltenName == "MRE_KOORD")
                {
                    // Copies the source's caretaker rows whose BETREUER starts with the column
                    // name, using LIKE 'name%', under the new id. NOT EXISTS skips any BETREUER
                    // already stored for neuid, including one copied by an earlier statement in
                    // this batch.
                    m_SQLs.Add(string.Format("INSERT INTO T_GEBAEUDE_BETREUUNG_BETREUER (ID_BETREUUNG,BETREUER,ZUGEHOERIGKEIT,ZUSATZINFO_PRAE,ZUSATZINFO_POST,BEMERKUNGEN) \r\nSELECT\r\n  {0} AS ID_BETREUUNG,\r\n  bq.BETREUER,\r\n  bq.ZUGEHOERIGKEIT,\r\n  bq.ZUSATZINFO_PRAE,\r\n  bq.ZUSATZINFO_POST,\r\n  bq.BEMERKUNGEN\r\nFROM\r\n  T_GEBAEUDE_BETREUUNG_BETREUER bq\r\nWHERE\r\n  bq.ID_BETREUUNG = {1}\r\n  AND bq.BETREUER LIKE '{2}%'\r\n  AND bq.BETREUER IS NOT NULL\r\n  AND NOT EXISTS\r\n  (\r\n    SELECT 1 FROM T_GEBAEUDE_BETREUUNG_BETREUER bz WHERE bz.ID_BETREUUNG = {0} AND bz.BETREUER = bq.BETREUER\r\n  )", 
                        "'" + neuid + "'", "'" + (id ?? "").Replace("'", "''") + "'", m_Spalten[iz].m_DBSpaltenName));
                }
                else
                {
                    // Copies one column value from the source row into the new row through a
                    // subquery. The name is double-quoted, so it is used exactly as
                    // m_DBSpaltenName spells it.
                    m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_BETREUUNG SET \"{0}\" = (SELECT \"{0}\" FROM T_GEBAEUDE_BETREUUNG WHERE ID_GUID = {1}) WHERE ID_GUID = {2}", m_Spalten[iz].m_DBSpaltenName, "'" + (id ?? "").Replace("'", "''") + "'", "'" + neuid + "'"));
                }
            }

            // Runs the whole queued batch.
            if (!SQLsAusfuehren())
            {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.hoch, string.Format("      \t  SQLs ausfuehren fehlgeschlagen!"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rebuilds m_BearbeitungsSpalten, m_BearbeitungsBetreuer and m_Gebaeude from scratch on
        /// each call. Returns false, with the reader closed, on the first query that fails.
        /// </summary>
        private bool HoleBetreuungen()
        {
            m_BearbeitungsSpalten = new List<BearbeitungsSpalte>();
            m_BearbeitungsBetreuer = new List<BearbeitungsBetreuer>();

            m_Gebaeude = new List<Gebaeude>();

            string sql = "";
            string sqlSpaltenFilter = "";

            // With m_fgKeineRechte set, no query runs, all three lists stay empty and true is
            // returned.
            if (m_fgKeineRechte == false)
            {
                // Finds the person rows for the Windows user name and the columns granted to them.
                // Because of the LEFT JOIN, a person without grants still yields a row with a NULL
                // SPALTE.
                sql = string.Format("\r\nSELECT\r\n  p.ID_GUID,\r\n  b.SPALTE\r\nFROM\r\n  T_GEBAEUDE_PERSONEN p\r\n  LEFT JOIN T_GEBAEUDE_BEARBEITUNG b ON b.ID_PERSON = p.ID_GUID\r\nWHERE\r\n  p.BENUTZERKENNUNG = '{0}'\r\n", (Environment.UserName ?? "").Replace("'", "''"));

                if (!m_FormHaupt.m_DB.SQLAbfrage(sql))
                {
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.hoch, string.Format("      \t  Betreuer einlesen fehlgeschlagen! SQL: " + sql));
                    if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
                    return false;
                }

                // A column filter is built only when the user has rows and m_fgAlleRechte is
                // false. If the user has no row at all, the unfiltered query in the else branch is
                // used.
                if (m_FormHaupt.m_DB.Reader.HasRows && !m_fgAlleRechte)
                {
                    while (m_FormHaupt.m_DB.Reader.Read())
                    {
                        // Each value is quoted for the IN list. For example, SM_EA and EBS give
                        // "'SM_EA','EBS'", and a NULL SPALTE adds "''".
                        string spalte = "'" + m_FormHaupt.m_DB.Reader["SPALTE"].ToString().Trim().Replace("'", "''") + "'";
                        if (string.IsNullOrWhiteSpace(sqlSpaltenFilter)) sqlSpaltenFilter = spalte;
                        else sqlSpaltenFilter = sqlSpaltenFilter + "," + spalte;
                    }
                    if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();

                    // m_SQLPersonen is prepended to this query, as it is to every V_PERSONEN query
                    // here. Rows are ordered by SORTIERUNG.
                    sql = m_SQLPersonen + string.Format("\r\nSELECT\r\n  p.QUALIFIKATION,\r\n  b.ID_GUID,\r\n  b.ID_BETREUUNG,\r\n  b.ZUGEHOERIGKEIT,\r\n  b.ZUSATZINFO_PRAE,\r\n  b.ZUSATZINFO_POST,\r\n  b.BEMERKUNGEN,\r\n  b.BETREUER,\r\n  p.SORTIERUNG,\r\n  p.SPALTE\r\nFROM\r\n  V_PERSONEN p\r\n  LEFT JOIN T_GEBAEUDE_BETREUUNG_BETREUER b ON p.BETREUER = b.BETREUER\r\nWHERE\r\n  p.ID_PERSON = '{0}'\r\n  AND p.SPALTE IN ({1})\r\nORDER BY\r\n  p.SORTIERUNG\r\n", (m_Id ?? "").Replace("'", "''"), sqlSpaltenFilter);
                }
                else
                {
                    // Closes the reader left open by the permission query, because this branch
                    // reads no rows from it.
                    if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
                    sql = m_SQLPersonen + string.Format("\r\nSELECT\r\n  p.QUALIFIKATION,\r\n  b.ID_GUID,\r\n  b.ID_BETREUUNG,\r\n  b.ZUGEHOERIGKEIT,\r\n  b.ZUSATZINFO_PRAE,\r\n  b.ZUSATZINFO_POST,\r\n  b.BEMERKUNGEN,\r\n  b.BETREUER,\r\n  p.SORTIERUNG,\r\n  p.SPALTE\r\nFROM\r\n  V_PERSONEN p\r\n  LEFT JOIN T_GEBAEUDE_BETREUUNG_BETREUER b ON p.BETREUER = b.BETREUER\r\nWHERE\r\n  p.ID_PERSON = '{0}'\r\nORDER BY\r\n  p.SORTIERUNG\r\n", (m_Id ?? "").Replace("'", "''"));
                }

                if (!m_FormHaupt.m_DB.SQLAbfrage(sql))
                {
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.hoch, string.Format("      \t  Betreuer einlesen fehlgeschlagen! SQL: " + sql));
                    if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
                    return false;
                }

                // Consecutive rows with the same SPALTE share one BearbeitungsSpalte, and a change
                // of SPALTE starts a new one. For example, rows ordered A, A, B, A produce three
                // entries.
                if (m_FormHaupt.m_DB.Reader.HasRows)
                {
                    string gespalte = "";
                    // This placeholder is replaced on the first row, because gespalte starts
                    // empty. If that row's trimmed SPALTE is also empty, no entry is added for it.
                    BearbeitungsSpalte bs = new BearbeitungsSpalte();

                    while (m_FormHaupt.m_DB.Reader.Read())
                    {
                        string spalte = m_FormHaupt.m_DB.Reader["SPALTE"].ToString().Trim();

                        if (spalte != gespalte)
                        {
                            gespalte = spalte;
                            bs = new BearbeitungsSpalte();
                            bs.SPALTE = gespalte;
                            bs.QUALIFIKATION = m_FormHaupt.m_DB.Reader["QUALIFIKATION"].ToString().Trim();

                            m_BearbeitungsSpalten.Add(bs);
                        }

                        // Every row becomes a caretaker entry. When the LEFT JOIN found no
                        // caretaker row, its ID_GUID, BETREUER and the other fields from b come
                        // out as empty strings.
                        BearbeitungsBetreuer ab = new BearbeitungsBetreuer();
                        ab.QUALIFIKATION = m_FormHaupt.m_DB.Reader["QUALIFIKATION"].ToString().Trim();
                        ab.ID_GUID = m_FormHaupt.m_DB.Reader["ID_GUID"].ToString().Trim();
                        ab.ZUGEHOERIGKEIT = m_FormHaupt.m_DB.Reader["ZUGEHOERIGKEIT"].ToString().Trim();
                        ab.ZUSATZINFO_PRAE = m_FormHaupt.m_DB.Reader["ZUSATZINFO_PRAE"].ToString().Trim();
                        ab.ZUSATZINFO_POST = m_FormHaupt.m_DB.Reader["ZUSATZINFO_POST"].ToString().Trim();
                        ab.BEMERKUNGEN = m_FormHaupt.m_DB.Reader["BEMERKUNGEN"].ToString().Trim();
                        ab.BETREUER = m_FormHaupt.m_DB.Reader["BETREUER"].ToString().Trim();
                        ab.SPALTE = m_FormHaupt.m_DB.Reader["SPALTE"].ToString().Trim();
                        ab.ID_BETREUUNG = m_FormHaupt.m_DB.Reader["ID_BETREUUNG"].ToString().Trim();

                        m_BearbeitungsBetreuer.Add(ab);
                    }

                    if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
                }

                // Jetzt noch die weiteren möglichen Betreuer einlesen
                foreach (BearbeitungsSpalte bs in m_BearbeitungsSpalten)
                {
                    // Runs one query per collected column to list the persons for that column
                    // other than m_Id. They are ordered by sort key, surname, first name and extra
                    // id, and appended to bs.m_Betreuer.
                    sql = m_SQLPersonen + string.Format("\r\nSELECT\r\n  SPALTE,\r\n  ID_PERSON,\r\n  QUALIFIKATION,\r\n  BETREUER,\r\n  NAME,\r\n  SORTIERUNG,\r\n  NACHNAME,\r\n  VORNAME,\r\n  ZUSATZKENNUNG\r\nFROM\r\n  V_PERSONEN\r\nWHERE\r\n  SPALTE = '{0}'\r\n  AND ID_PERSON <> '{1}'\r\nORDER BY\r\n  SORTIERUNG,\r\n  NACHNAME,\r\n  VORNAME,\r\n  ZUSATZKENNUNG\r\n", (bs.SPALTE ?? "").Replace("'", "''"), (m_Id ?? "").Replace("'", "''"));

                    if (!m_FormHaupt.m_DB.SQLAbfrage(sql))
                    {
                        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.hoch, string.Format("      \t  Betreuer einlesen fehlgeschlagen! SQL: " + sql));
                        if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
                        return false;
                    }

                    if (m_FormHaupt.m_DB.Reader.HasRows)
                    {
                        while (m_FormHaupt.m_DB.Reader.Read())
                        {
                            Betreuer b = new Betreuer();

                            b.ID_PERSON = m_FormHaupt.m_DB.Reader["ID_PERSON"].ToString().Trim();
                            b.BETREUER = m_FormHaupt.m_DB.Reader["BETREUER"].ToString().Trim();
                            b.NAME = m_FormHaupt.m_DB.Reader["NAME"].ToString().Trim();

                            bs.m_Betreuer.Add(b);
                        }
                    }

                    // The reader is closed here whether or not the query returned rows.
                    if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
                }

                // Gebäude Infos holen
                sql = string.Format("\r\nSELECT\r\n  b.ID_GUID AS ID,\r\n  TRIM(b.LIEGENSCHAFT || ' ' || g.gebaeudenr || ' ' || b.GEBAEUDETEIL) AS GEBAEUDENR\r\nFROM\r\n  T_GEBAEUDE_BETREUUNG b\r\n  LEFT JOIN T_GEBAEUDE g ON g.ID = b.ID_GEBAEUDE\r\nORDER BY\r\n  b.LIEGENSCHAFT,\r\n  regexp_substr(g.gebaeudenr,'[A-Z]+'),\r\n  to_number(regexp_substr(g.gebaeudenr,'\\d+') ),\r\n  g.gebaeudenr,\r\n  b.GEBAEUDETEIL NULLS FIRST");

                // Loads every care record, regardless of the user's columns, with a label made of
                // property, building number and part. The natural ordering puts B2 before B10, and
                // a record with a NULL part comes first within its building.
                if (!m_FormHaupt.m_DB.SQLAbfrage(sql))
                {
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.hoch, string.Format("      \t  Betreuungen einlesen fehlgeschlagen! SQL: " + sql));
                    if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
                    return false;
                }

                if (m_FormHaupt.m_DB.Reader.HasRows)
                {
                    while (m_FormHaupt.m_DB.Reader.Read())
                    {
                        // Each row becomes an id and label pair in m_Gebaeude.
                        Gebaeude ng = new Gebaeude();
                        ng.ID = m_FormHaupt.m_DB.Reader["ID"].ToString().Trim();
                        ng.GEBAEUDENR = m_FormHaupt.m_DB.Reader["GEBAEUDENR"].ToString().Trim();

                        m_Gebaeude.Add(ng);
                    }
                    if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
                }
            }

            // Also reached when m_fgKeineRechte skipped all loading.
            return true;
        }
    }
}
