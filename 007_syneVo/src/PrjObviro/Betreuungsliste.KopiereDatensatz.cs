/*
 * Copies a record of T_GEBAEUDE_BETREUUNG together with its assignments, and loads the data the
 * edit view works with. KopiereDatensatz reads the source row and the building-part names already
 * in use for the same property and building. It derives a free name and fills the shared m_SQLs
 * list with one INSERT plus one statement per column in m_Spalten, then runs the batch through
 * SQLsAusfuehren. HoleBetreuungen loads the current user's editable columns, the assignee rows for
 * m_Id, candidate persons per column, and the list of all records. Every query goes through the
 * one shared reader m_FormHaupt.m_DB.Reader, which is closed before the next query is issued.
 */
using System;
using System.Collections.Generic;

namespace PrjObviro
{
    public partial class Betreuungsliste
    {
        /// <summary>
        /// Returns false, without running any statements, when a query fails, when the id yields no
        /// ID_GEBAEUDE, or when no unique name can be built. Otherwise it returns the outcome of
        /// SQLsAusfuehren.
        /// </summary>
        private bool KopiereDatensatz(string id)
        {
            string sql;

            sql = string.Format(
@"
SELECT
  b.LIEGENSCHAFT,
  b.ID_GEBAEUDE,
  b.GEBAEUDETEIL
FROM
  T_GEBAEUDE_BETREUUNG b
WHERE
  b.ID_GUID = '{0}'
", SqlWertMaskieren(id)
);

            if (!m_FormHaupt.m_DB.SQLAbfrage(sql))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.niedrig, string.Format($"      \t  Datensatz einlesen fehlgeschlagen! SQL: {sql}") );
                
                if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
                return false;
            }

            string liegenschaft = "";
            string id_gebaeude = "";
            string gebaeudeteil = "";

            // Only the first matching row is read. If the id matches nothing, all three values
            // stay empty and the check below ends the copy.
            if (m_FormHaupt.m_DB.Reader.HasRows)
            {
                if (m_FormHaupt.m_DB.Reader.Read())
                {
                    liegenschaft = m_FormHaupt.m_DB.Reader["LIEGENSCHAFT"].ToString();
                    id_gebaeude = m_FormHaupt.m_DB.Reader["ID_GEBAEUDE"].ToString();
                    gebaeudeteil = m_FormHaupt.m_DB.Reader["GEBAEUDETEIL"].ToString();
                }

                if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
            }

            // An unknown id and a row with an empty ID_GEBAEUDE both land here, so nothing is
            // copied.
            if (string.IsNullOrWhiteSpace(id_gebaeude))
            {
                return false;
            }


            // Collects every building-part name already used for the same property and building,
            // so the copy's name can be checked against them.
            sql = string.Format(
@"
SELECT DISTINCT
  b.GEBAEUDETEIL
FROM
  T_GEBAEUDE_BETREUUNG b
WHERE
  b.LIEGENSCHAFT = '{0}'
  AND b.ID_GEBAEUDE = '{1}'
", SqlWertMaskieren(liegenschaft), SqlWertMaskieren(id_gebaeude)
);

            if (!m_FormHaupt.m_DB.SQLAbfrage(sql))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.niedrig, string.Format($"      \t  Gebaeudeteil einlesen fehlgeschlagen! SQL: {sql}"));

                if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
                return false;
            }

            List<string> Gebaeudeteile = new List<string>();

            if (m_FormHaupt.m_DB.Reader.HasRows)
            {
                while (m_FormHaupt.m_DB.Reader.Read())
                {
                    Gebaeudeteile.Add(m_FormHaupt.m_DB.Reader["GEBAEUDETEIL"].ToString());
                }

                if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
            }

            // For example, "EG" becomes "EG Kopie", while an empty part becomes "Kopie" because
            // Trim drops the leading space. ErzeugeNeueBezeichnung gets the taken names and may
            // change the name through ref. If it returns false, the copy stops before anything is
            // written.
            string neuerGebaeudeteil = (gebaeudeteil + " Kopie").Trim();
            if (!ErzeugeNeueBezeichnung(ref neuerGebaeudeteil, ref Gebaeudeteile, false))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.niedrig, string.Format($"      \t  Bezeichnung konnte nicht erzeugt werden!"));
                return false;
            }

            // The default Guid text has hyphens and no braces, so the result is 32 uppercase hex
            // characters. It becomes the ID_GUID of the new row.
            string guid = System.Guid.NewGuid().ToString().ToUpper().Replace("{", "").Replace("}", "").Replace("-", "");
            // m_SQLs is a field shared with other batches, so it is emptied here and the batch
            // holds only this copy's statements.
            if (m_SQLs != null)
                m_SQLs.Clear();
            else
                m_SQLs = new List<string>();

            // The INSERT must come first, because every later statement targets the new row by
            // guid. An UPDATE whose WHERE ID_GUID matches no row changes nothing.
            m_SQLs.Add(

                 string.Format(
                 @"INSERT INTO T_GEBAEUDE_BETREUUNG (ID_GUID,LIEGENSCHAFT,ID_GEBAEUDE,GEBAEUDETEIL) VALUES({0},{1},{2},{3})",
                 "'" + guid + "'", "'" + SqlWertMaskieren(liegenschaft) + "'", "'" + SqlWertMaskieren(id_gebaeude) + "'", "'" + SqlWertMaskieren(neuerGebaeudeteil) + "'"
                 )

                );

            // Each configured column is copied in one of two ways. Person columns get new rows in
            // the assignee table, and all other columns are copied by an UPDATE from the source
            // row.
            for (int i = 0; i < m_Spalten.Count; i++)
            {
                // For the listed column names, assignee rows of the source record whose BETREUER
                // starts with the column name are duplicated under the new guid. NOT EXISTS skips
                // a BETREUER that the new record already has, so repeated matches do not create
                // duplicates.
                if (
                     (m_Spalten[i].m_DBSpaltenName == "BETRIEB_LEITER"
                     || m_Spalten[i].m_DBSpaltenName =="BETRIEB_ING"
                     || m_Spalten[i].m_DBSpaltenName =="KOO_HKS"
                     || m_Spalten[i].m_DBSpaltenName =="SM_ETE"
                     || m_Spalten[i].m_DBSpaltenName =="SM_EAP"
                     || m_Spalten[i].m_DBSpaltenName =="SM_EAP_VERTR"
                     || m_Spalten[i].m_DBSpaltenName =="SM_EAA"
                     || m_Spalten[i].m_DBSpaltenName =="SM_EAA_VERTR"
                     || m_Spalten[i].m_DBSpaltenName =="EMR_WERK"
                     || m_Spalten[i].m_DBSpaltenName =="EUB_W"
                     || m_Spalten[i].m_DBSpaltenName =="EMSR_FLK"
                     || m_Spalten[i].m_DBSpaltenName =="SM_EA"
                     || m_Spalten[i].m_DBSpaltenName =="ELEKTR_ANLAG_VERANTW"
                     || m_Spalten[i].m_DBSpaltenName =="EBS"
                     || m_Spalten[i].m_DBSpaltenName =="EBH"
                     || m_Spalten[i].m_DBSpaltenName =="EBA_E"
                     || m_Spalten[i].m_DBSpaltenName =="ELT_ENG"
                     || m_Spalten[i].m_DBSpaltenName =="PORTFOLIO_MANAGER"
                     || m_Spalten[i].m_DBSpaltenName =="OBJECT_MANAGER"
                     || m_Spalten[i].m_DBSpaltenName =="SM_SPB"
                     || m_Spalten[i].m_DBSpaltenName =="APP_MAN"
                     || m_Spalten[i].m_DBSpaltenName =="BRANDSCHUTZ_ING"
                     || m_Spalten[i].m_DBSpaltenName =="DOKU_VT_APA"
                     || m_Spalten[i].m_DBSpaltenName =="DOKU_VT_VERTR"
                     || m_Spalten[i].m_DBSpaltenName =="DOKU_ELEKTRO_APA"
                     || m_Spalten[i].m_DBSpaltenName =="DOKU_TGA_APA"
                     || m_Spalten[i].m_DBSpaltenName =="MRE_KOORD"
                     || m_Spalten[i].m_DBSpaltenName =="EMSR_PL"
                     || m_Spalten[i].m_DBSpaltenName =="GA_PL"
                     || m_Spalten[i].m_DBSpaltenName =="HB_PL"
                    )
                  )
                    m_SQLs.Add(
                 string.Format(
                 @"INSERT INTO T_GEBAEUDE_BETREUUNG_BETREUER (ID_BETREUUNG,BETREUER,ZUGEHOERIGKEIT,ZUSATZINFO_PRAE,ZUSATZINFO_POST,BEMERKUNGEN) 
SELECT
  {0} AS ID_BETREUUNG,
  bq.BETREUER,
  bq.ZUGEHOERIGKEIT,
  bq.ZUSATZINFO_PRAE,
  bq.ZUSATZINFO_POST,
  bq.BEMERKUNGEN
FROM
  T_GEBAEUDE_BETREUUNG_BETREUER bq
WHERE
  bq.ID_BETREUUNG = {1}
  AND bq.BETREUER LIKE '{2}%'
  AND bq.BETREUER IS NOT NULL
  AND NOT EXISTS
  (
    SELECT 1 FROM T_GEBAEUDE_BETREUUNG_BETREUER bz WHERE bz.ID_BETREUUNG = {0} AND bz.BETREUER = bq.BETREUER
  )",
                 "'" + guid + "'", "'" + SqlWertMaskieren(id) + "'", SqlWertMaskieren(m_Spalten[i].m_DBSpaltenName)
                 )
                    );
                else
                    m_SQLs.Add(
                 string.Format(
                 @"UPDATE T_GEBAEUDE_BETREUUNG SET ""{0}"" = (SELECT ""{0}"" FROM T_GEBAEUDE_BETREUUNG WHERE ID_GUID = {1}) WHERE ID_GUID = {2}",
                 m_Spalten[i].m_DBSpaltenName, "'" + SqlWertMaskieren(id) + "'", "'" + guid + "'"
                 )
                    );
            }
            // Failure is only logged and reported as false here. What already happened to the
            // batch is decided inside SQLsAusfuehren.
            if (!SQLsAusfuehren())
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.niedrig, string.Format($"      \t  SQLs ausfuehren fehlgeschlagen!"));
                return false;
            }
            return true;

        }
        /// <summary>
        /// Rebuilds m_BearbeitungsSpalten, m_BearbeitungsBetreuer and m_Gebaeude from scratch, so
        /// earlier results never mix with the new ones.
        /// </summary>
        private bool HoleBetreuungen()
        {
            string sql;

            m_BearbeitungsSpalten = new List<BearbeitungsSpalte>();
            m_BearbeitungsBetreuer = new List<BearbeitungsBetreuer>();

            m_Gebaeude = new List<Gebaeude>();
            string spaltenWhere = "";
            // With m_fgKeineRechte set, nothing is queried and the method returns true with all
            // three lists empty.
            if (!m_fgKeineRechte)
            {

                // Looks up the Windows user name in T_GEBAEUDE_PERSONEN. The LEFT JOIN yields one
                // row per permitted SPALTE, or one row with a null SPALTE when the person has no
                // entries.
                sql = string.Format(
@"
SELECT
  p.ID_GUID,
  b.SPALTE
FROM
  T_GEBAEUDE_PERSONEN p
  LEFT JOIN T_GEBAEUDE_BEARBEITUNG b ON b.ID_PERSON = p.ID_GUID
WHERE
  p.BENUTZERKENNUNG = '{0}'
", SqlWertMaskieren(Environment.UserName)
);

                if (!m_FormHaupt.m_DB.SQLAbfrage(sql))
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.niedrig, string.Format($"      \t  Betreuer einlesen fehlgeschlagen! SQL: {sql}"));

                    if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
                    return false;
                }

                // The column filter is built only when the user has rows and m_fgAlleRechte is
                // false. SPALTE values SM_ETE and EBS give "'SM_ETE','EBS'" for the IN clause. A
                // null SPALTE reads as an empty string and contributes "''".
                if (m_FormHaupt.m_DB.Reader.HasRows && !m_fgAlleRechte)
                {
                    while (m_FormHaupt.m_DB.Reader.Read())
                    {

                        string s = "'" + SqlWertMaskieren(m_FormHaupt.m_DB.Reader["SPALTE"].ToString().Trim()) + "'";
                        // spaltenWhere starts empty and each element carries its quotes, so this
                        // is true only for the first element.
                        if (string.IsNullOrWhiteSpace(spaltenWhere))
                        {
                            spaltenWhere = s;
                        }
                        else
                        {
                            spaltenWhere = spaltenWhere + "," + s;
                        }
                    }

                    if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();

                    // The query text is appended to m_SQLPersonen. It returns the assignee rows of
                    // record m_Id, restricted to the permitted columns and ordered by SORTIERUNG.
                    sql = m_SQLPersonen + string.Format(
@"
SELECT
  p.QUALIFIKATION,
  b.ID_GUID,
  b.ID_BETREUUNG,
  b.ZUGEHOERIGKEIT,
  b.ZUSATZINFO_PRAE,
  b.ZUSATZINFO_POST,
  b.BEMERKUNGEN,
  b.BETREUER,
  p.SORTIERUNG,
  p.SPALTE
FROM
  V_PERSONEN p
  LEFT JOIN T_GEBAEUDE_BETREUUNG_BETREUER b ON p.BETREUER = b.BETREUER
WHERE
  p.ID_PERSON = '{0}'
  AND p.SPALTE IN ({1})
ORDER BY
  p.SORTIERUNG
", SqlWertMaskieren(m_Id), spaltenWhere
);
                }
                else
                {
                    // Reached with all rights, or when the user name matched no person, so both
                    // cases get every column unfiltered.
                    if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();

                    sql = m_SQLPersonen +  string.Format(
@"
SELECT
  p.QUALIFIKATION,
  b.ID_GUID,
  b.ID_BETREUUNG,
  b.ZUGEHOERIGKEIT,
  b.ZUSATZINFO_PRAE,
  b.ZUSATZINFO_POST,
  b.BEMERKUNGEN,
  b.BETREUER,
  p.SORTIERUNG,
  p.SPALTE
FROM
  V_PERSONEN p
  LEFT JOIN T_GEBAEUDE_BETREUUNG_BETREUER b ON p.BETREUER = b.BETREUER
WHERE
  p.ID_PERSON = '{0}'
ORDER BY
  p.SORTIERUNG
", SqlWertMaskieren(m_Id)
);
                }

                if (!m_FormHaupt.m_DB.SQLAbfrage(sql))
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.niedrig, string.Format($"      \t  Betreuer einlesen fehlgeschlagen! SQL: {sql}"));

                    if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
                    return false;
                }

                if (m_FormHaupt.m_DB.Reader.HasRows)
                {
                    string spalte = "";
                    BearbeitungsSpalte BS = new BearbeitungsSpalte();

                    while (m_FormHaupt.m_DB.Reader.Read())
                    {
                        string s = m_FormHaupt.m_DB.Reader["SPALTE"].ToString().Trim();

                        // A new column group starts whenever SPALTE differs from the previous row.
                        // Because rows are ordered only by SORTIERUNG, rows with SPALTE A, A, B, A
                        // produce three groups: A, B, A.
                        if (s != spalte)
                        {
                            spalte = s;
                            BS = new BearbeitungsSpalte();
                            BS.SPALTE = spalte;
                            BS.QUALIFIKATION = m_FormHaupt.m_DB.Reader["QUALIFIKATION"].ToString().Trim();

                            m_BearbeitungsSpalten.Add(BS);
                        }

                        // Every row becomes an entry, including view rows with no matching
                        // assignee. Their joined fields read as empty strings because DBNull
                        // converts to "".
                        BearbeitungsBetreuer BB = new BearbeitungsBetreuer();

                        BB.QUALIFIKATION = m_FormHaupt.m_DB.Reader["QUALIFIKATION"].ToString().Trim();
                        BB.ID_GUID = m_FormHaupt.m_DB.Reader["ID_GUID"].ToString().Trim();
                        BB.ZUGEHOERIGKEIT = m_FormHaupt.m_DB.Reader["ZUGEHOERIGKEIT"].ToString().Trim();
                        BB.ZUSATZINFO_PRAE = m_FormHaupt.m_DB.Reader["ZUSATZINFO_PRAE"].ToString().Trim();
                        BB.ZUSATZINFO_POST = m_FormHaupt.m_DB.Reader["ZUSATZINFO_POST"].ToString().Trim();
                        BB.BEMERKUNGEN = m_FormHaupt.m_DB.Reader["BEMERKUNGEN"].ToString().Trim();
                        BB.BETREUER = m_FormHaupt.m_DB.Reader["BETREUER"].ToString().Trim();
                        BB.SPALTE = m_FormHaupt.m_DB.Reader["SPALTE"].ToString().Trim();
                        BB.ID_BETREUUNG = m_FormHaupt.m_DB.Reader["ID_BETREUUNG"].ToString().Trim();
                        
                        m_BearbeitungsBetreuer.Add(BB);
                    }

                    if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
                }

                // For each column group, loads candidate persons with the same SPALTE, excluding
                // m_Id, sorted by SORTIERUNG and then by name. They are added to that group's
                // m_Betreuer list.
                foreach (var item in m_BearbeitungsSpalten)
                {
                    sql = m_SQLPersonen + string.Format(
@"
SELECT
  SPALTE,
  ID_PERSON,
  QUALIFIKATION,
  BETREUER,
  NAME,
  SORTIERUNG,
  NACHNAME,
  VORNAME,
  ZUSATZKENNUNG
FROM
  V_PERSONEN
WHERE
  SPALTE = '{0}'
  AND ID_PERSON <> '{1}'
ORDER BY
  SORTIERUNG,
  NACHNAME,
  VORNAME,
  ZUSATZKENNUNG
", SqlWertMaskieren(item.SPALTE), SqlWertMaskieren(m_Id)
);

                    // One failed lookup aborts the whole method. Groups filled before it keep
                    // their candidates.
                    if (!m_FormHaupt.m_DB.SQLAbfrage(sql))
                    {
                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.niedrig, string.Format($"      \t  Betreuer einlesen fehlgeschlagen! SQL: {sql}"));

                        if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
                        return false;
                    }

                    if (m_FormHaupt.m_DB.Reader.HasRows)
                    {
                        while (m_FormHaupt.m_DB.Reader.Read())
                        {
                            Betreuer B = new Betreuer();

                            B.ID_PERSON = m_FormHaupt.m_DB.Reader["ID_PERSON"].ToString().Trim();
                            B.BETREUER = m_FormHaupt.m_DB.Reader["BETREUER"].ToString().Trim();
                            B.NAME = m_FormHaupt.m_DB.Reader["NAME"].ToString().Trim();

                            item.m_Betreuer.Add(B);
                        }
                    }

                    if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
                }

                // Builds a label from property, building number and part, joined by spaces and
                // trimmed. The letter prefix and the numeric part of the building number are
                // sorted separately, so A2 comes before A10. Rows with a null GEBAEUDETEIL come
                // first within a building.
                sql = string.Format(
$@"
SELECT
  b.ID_GUID AS ID,
  TRIM(b.LIEGENSCHAFT || ' ' || g.gebaeudenr || ' ' || b.GEBAEUDETEIL) AS GEBAEUDENR
FROM
  T_GEBAEUDE_BETREUUNG b
  LEFT JOIN T_GEBAEUDE g ON g.ID = b.ID_GEBAEUDE
ORDER BY
  b.LIEGENSCHAFT,
  regexp_substr(g.gebaeudenr,'[A-Z]+'),
  to_number(regexp_substr(g.gebaeudenr,'\d+') ),
  g.gebaeudenr,
  b.GEBAEUDETEIL NULLS FIRST"
);

                if (!m_FormHaupt.m_DB.SQLAbfrage(sql))
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.niedrig, string.Format($"      \t  Betreuungen einlesen fehlgeschlagen! SQL: {sql}") );
                    
                    if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
                    return false;
                }

                if (m_FormHaupt.m_DB.Reader.HasRows)
                {
                    while (m_FormHaupt.m_DB.Reader.Read())
                    {
                        Gebaeude G = new Gebaeude();

                        G.ID = m_FormHaupt.m_DB.Reader["ID"].ToString().Trim();
                        G.GEBAEUDENR = m_FormHaupt.m_DB.Reader["GEBAEUDENR"].ToString().Trim();

                        m_Gebaeude.Add(G);
                    }

                    if (m_FormHaupt.m_DB.Reader != null) m_FormHaupt.m_DB.Reader.Close();
                }
            }
            return true;
        }

        /// <summary>
        /// Turns null into an empty string and doubles each single quote, so "Haus 'A'" becomes
        /// "Haus ''A''". This is meant only for values placed inside single-quoted SQL literals.
        /// </summary>
        private static string SqlWertMaskieren(string wert)
        {
            return (wert ?? "").Replace("'", "''");
        }
    }
}
