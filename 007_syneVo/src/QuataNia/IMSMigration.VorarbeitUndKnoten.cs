/*
 * Repairs the start and end node references of the fibre-optic (LWL) and telecom (FERNMELDE) cable
 * tables, rebuilds one node staging table per network, then loads the staged nodes for the network
 * in m_Netz and writes them as insert statements into that network's target node table. Vorarbeit
 * has to run before MigriereKnoten, because MigriereKnoten reads the _MIG tables that Vorarbeit
 * fills. MigriereKnoten leaves its result in the shared fields m_IMSKnoten, m_DummyAnfang and
 * m_DummyEnde. Both methods signal failure by returning false.
 */
using System;
using System.Collections.Generic;


namespace QuataNia
{
  public partial class IMSMigration
  {
    /// <summary>
    /// Builds all statements first and hands them to SQLsAusfuehren as one list in this order. The
    /// ID repairs come before the staging inserts, which read the repaired VON_ID and NACH_ID
    /// columns. The deletes come before the inserts, so a repeated run does not add duplicates.
    /// </summary>
    private bool Vorarbeit()
    {
      List<String> lSQLs = new List<String>();

      // For LWL cables whose VON_ID is null or points to no node with a name, this sets VON_ID to
      // the ID of a node whose BEZEICHNUNG equals the cable's VON text. If several nodes share
      // that name, ROW_NUMBER ordered by VON_ID_NEU picks one. For example, cable 7 with VON 'A'
      // and nodes 12 and 15 both named 'A' gets VON_ID 12. The outer WHERE repeats the same CTE so
      // only those cables are touched; otherwise the correlated subquery would return no row for a
      // valid cable and set its VON_ID to NULL.
      lSQLs.Add(String.Format(@"
UPDATE
              T_IMS_LWL_KABEL k
            SET
  k.VON_ID =
  (
    WITH V_KABEL AS
    (
    SELECT DISTINCT
      vk.ID,
      vk.LWLKABEL,
      vk.VON,
      vk.VON_ID,
      n_von_id.ID AS VON_ID_NEU,
      vk.NACH,
      vk.NACH_ID,
      n_nach_id.ID AS NACH_ID_NEU
    FROM
      T_IMS_LWL_KABEL vk
      LEFT JOIN T_IMS_NETZKNOTEN_GESAMT n_von_id  ON n_von_id.BEZEICHNUNG  = vk.VON
      LEFT JOIN T_IMS_NETZKNOTEN_GESAMT n_nach_id ON n_nach_id.BEZEICHNUNG = vk.NACH
      LEFT JOIN T_IMS_NETZKNOTEN_GESAMT n_von     ON n_von.ID  = vk.VON_ID
      LEFT JOIN T_IMS_NETZKNOTEN_GESAMT n_nach    ON n_nach.ID = vk.NACH_ID
    WHERE
      vk.VON_ID IS NULL OR n_von.BEZEICHNUNG IS NULL
    ),
    
    V_KABEL_GES AS
    (
    SELECT
      ID,
      VON_ID_NEU,
      NACH_ID_NEU,
      ROW_NUMBER() OVER (PARTITION BY ID ORDER BY VON_ID_NEU) AS RN
    FROM
      V_KABEL
    )

    SELECT v.VON_ID_NEU FROM V_KABEL_GES v WHERE v.ID = k.ID AND v.RN = 1
  )
  
WHERE
  k.ID IN
  (
    WITH V_KABEL AS
    (
    SELECT DISTINCT
      vk.ID,
      vk.LWLKABEL,
      vk.VON,
      vk.VON_ID,
      n_von_id.ID AS VON_ID_NEU,
      vk.NACH,
      vk.NACH_ID,
      n_nach_id.ID AS NACH_ID_NEU
    FROM
      T_IMS_LWL_KABEL vk
      LEFT JOIN T_IMS_NETZKNOTEN_GESAMT n_von_id  ON n_von_id.BEZEICHNUNG  = vk.VON
      LEFT JOIN T_IMS_NETZKNOTEN_GESAMT n_nach_id ON n_nach_id.BEZEICHNUNG = vk.NACH
      LEFT JOIN T_IMS_NETZKNOTEN_GESAMT n_von     ON n_von.ID  = vk.VON_ID
      LEFT JOIN T_IMS_NETZKNOTEN_GESAMT n_nach    ON n_nach.ID = vk.NACH_ID
    WHERE
      vk.VON_ID IS NULL OR n_von.BEZEICHNUNG IS NULL
    )

    SELECT DISTINCT ID FROM V_KABEL WHERE ID IS NOT NULL
  )
"));


      // Same repair as above for the LWL end node: NACH_ID is refilled from a node matching NACH
      // whenever it is null or refers to no named node. If no node carries that name, NACH_ID
      // stays NULL.
      lSQLs.Add(String.Format(@"
UPDATE
              T_IMS_LWL_KABEL k
            SET
  k.NACH_ID =
  (
    WITH V_KABEL AS
    (
    SELECT DISTINCT
      vk.ID,
      vk.LWLKABEL,
      vk.VON,
      vk.VON_ID,
      n_von_id.ID AS VON_ID_NEU,
      vk.NACH,
      vk.NACH_ID,
      n_nach_id.ID AS NACH_ID_NEU
    FROM
      T_IMS_LWL_KABEL vk
      LEFT JOIN T_IMS_NETZKNOTEN_GESAMT n_von_id  ON n_von_id.BEZEICHNUNG  = vk.VON
      LEFT JOIN T_IMS_NETZKNOTEN_GESAMT n_nach_id ON n_nach_id.BEZEICHNUNG = vk.NACH
      LEFT JOIN T_IMS_NETZKNOTEN_GESAMT n_von     ON n_von.ID  = vk.VON_ID
      LEFT JOIN T_IMS_NETZKNOTEN_GESAMT n_nach    ON n_nach.ID = vk.NACH_ID
    WHERE
      vk.NACH_ID IS NULL OR n_nach.BEZEICHNUNG IS NULL
    ),
    
    V_KABEL_GES AS
    (
    SELECT
      ID,
      VON_ID_NEU,
      NACH_ID_NEU,
      ROW_NUMBER() OVER (PARTITION BY ID ORDER BY NACH_ID_NEU) AS RN
    FROM
      V_KABEL
    )

    SELECT v.NACH_ID_NEU FROM V_KABEL_GES v WHERE v.ID = k.ID AND v.RN = 1
  )
  
WHERE
  k.ID IN
  (
    WITH V_KABEL AS
    (
    SELECT DISTINCT
      vk.ID,
      vk.LWLKABEL,
      vk.VON,
      vk.VON_ID,
      n_von_id.ID AS VON_ID_NEU,
      vk.NACH,
      vk.NACH_ID,
      n_nach_id.ID AS NACH_ID_NEU
    FROM
      T_IMS_LWL_KABEL vk
      LEFT JOIN T_IMS_NETZKNOTEN_GESAMT n_von_id  ON n_von_id.BEZEICHNUNG  = vk.VON
      LEFT JOIN T_IMS_NETZKNOTEN_GESAMT n_nach_id ON n_nach_id.BEZEICHNUNG = vk.NACH
      LEFT JOIN T_IMS_NETZKNOTEN_GESAMT n_von     ON n_von.ID  = vk.VON_ID
      LEFT JOIN T_IMS_NETZKNOTEN_GESAMT n_nach    ON n_nach.ID = vk.NACH_ID
    WHERE
      vk.NACH_ID IS NULL OR n_nach.BEZEICHNUNG IS NULL
    )

    SELECT DISTINCT ID FROM V_KABEL WHERE ID IS NOT NULL
  )
"));


      // Same VON_ID repair as for LWL, applied to the telecom cable table.
      lSQLs.Add(String.Format(@"
UPDATE
              T_IMS_FERNMELDE_KABEL k
            SET
  k.VON_ID =
  (
    WITH V_KABEL AS
    (
    SELECT DISTINCT
      vk.ID,
      vk.FERNMELDEKABEL,
      vk.VON,
      vk.VON_ID,
      n_von_id.ID AS VON_ID_NEU,
      vk.NACH,
      vk.NACH_ID,
      n_nach_id.ID AS NACH_ID_NEU
    FROM
      T_IMS_FERNMELDE_KABEL vk
      LEFT JOIN T_IMS_NETZKNOTEN_GESAMT n_von_id  ON n_von_id.BEZEICHNUNG  = vk.VON
      LEFT JOIN T_IMS_NETZKNOTEN_GESAMT n_nach_id ON n_nach_id.BEZEICHNUNG = vk.NACH
      LEFT JOIN T_IMS_NETZKNOTEN_GESAMT n_von     ON n_von.ID  = vk.VON_ID
      LEFT JOIN T_IMS_NETZKNOTEN_GESAMT n_nach    ON n_nach.ID = vk.NACH_ID
    WHERE
      vk.VON_ID IS NULL OR n_von.BEZEICHNUNG IS NULL
    ),
    
    V_KABEL_GES AS
    (
    SELECT
      ID,
      VON_ID_NEU,
      NACH_ID_NEU,
      ROW_NUMBER() OVER (PARTITION BY ID ORDER BY VON_ID_NEU) AS RN
    FROM
      V_KABEL
    )

    SELECT v.VON_ID_NEU FROM V_KABEL_GES v WHERE v.ID = k.ID AND v.RN = 1
  )
  
WHERE
  k.ID IN
  (
    WITH V_KABEL AS
    (
    SELECT DISTINCT
      vk.ID,
      vk.FERNMELDEKABEL,
      vk.VON,
      vk.VON_ID,
      n_von_id.ID AS VON_ID_NEU,
      vk.NACH,
      vk.NACH_ID,
      n_nach_id.ID AS NACH_ID_NEU
    FROM
      T_IMS_FERNMELDE_KABEL vk
      LEFT JOIN T_IMS_NETZKNOTEN_GESAMT n_von_id  ON n_von_id.BEZEICHNUNG  = vk.VON
      LEFT JOIN T_IMS_NETZKNOTEN_GESAMT n_nach_id ON n_nach_id.BEZEICHNUNG = vk.NACH
      LEFT JOIN T_IMS_NETZKNOTEN_GESAMT n_von     ON n_von.ID  = vk.VON_ID
      LEFT JOIN T_IMS_NETZKNOTEN_GESAMT n_nach    ON n_nach.ID = vk.NACH_ID
    WHERE
      vk.VON_ID IS NULL OR n_von.BEZEICHNUNG IS NULL
    )

    SELECT DISTINCT ID FROM V_KABEL WHERE ID IS NOT NULL
  )
"));


      // Same NACH_ID repair, applied to the telecom cable table.
      lSQLs.Add(String.Format(@"
UPDATE
              T_IMS_FERNMELDE_KABEL k
            SET
  k.NACH_ID =
  (
    WITH V_KABEL AS
    (
    SELECT DISTINCT
      vk.ID,
      vk.FERNMELDEKABEL,
      vk.VON,
      vk.VON_ID,
      n_von_id.ID AS VON_ID_NEU,
      vk.NACH,
      vk.NACH_ID,
      n_nach_id.ID AS NACH_ID_NEU
    FROM
      T_IMS_FERNMELDE_KABEL vk
      LEFT JOIN T_IMS_NETZKNOTEN_GESAMT n_von_id  ON n_von_id.BEZEICHNUNG  = vk.VON
      LEFT JOIN T_IMS_NETZKNOTEN_GESAMT n_nach_id ON n_nach_id.BEZEICHNUNG = vk.NACH
      LEFT JOIN T_IMS_NETZKNOTEN_GESAMT n_von     ON n_von.ID  = vk.VON_ID
      LEFT JOIN T_IMS_NETZKNOTEN_GESAMT n_nach    ON n_nach.ID = vk.NACH_ID
    WHERE
      vk.NACH_ID IS NULL OR n_nach.BEZEICHNUNG IS NULL
    ),
    
    V_KABEL_GES AS
    (
    SELECT
      ID,
      VON_ID_NEU,
      NACH_ID_NEU,
      ROW_NUMBER() OVER (PARTITION BY ID ORDER BY NACH_ID_NEU) AS RN
    FROM
      V_KABEL
    )

    SELECT v.NACH_ID_NEU FROM V_KABEL_GES v WHERE v.ID = k.ID AND v.RN = 1
  )
  
WHERE
  k.ID IN
  (
    WITH V_KABEL AS
    (
    SELECT DISTINCT
      vk.ID,
      vk.FERNMELDEKABEL,
      vk.VON,
      vk.VON_ID,
      n_von_id.ID AS VON_ID_NEU,
      vk.NACH,
      vk.NACH_ID,
      n_nach_id.ID AS NACH_ID_NEU
    FROM
      T_IMS_FERNMELDE_KABEL vk
      LEFT JOIN T_IMS_NETZKNOTEN_GESAMT n_von_id  ON n_von_id.BEZEICHNUNG  = vk.VON
      LEFT JOIN T_IMS_NETZKNOTEN_GESAMT n_nach_id ON n_nach_id.BEZEICHNUNG = vk.NACH
      LEFT JOIN T_IMS_NETZKNOTEN_GESAMT n_von     ON n_von.ID  = vk.VON_ID
      LEFT JOIN T_IMS_NETZKNOTEN_GESAMT n_nach    ON n_nach.ID = vk.NACH_ID
    WHERE
      vk.NACH_ID IS NULL OR n_nach.BEZEICHNUNG IS NULL
    )

    SELECT DISTINCT ID FROM V_KABEL WHERE ID IS NOT NULL
  )
"));

      // Empties both staging tables so the inserts below start from nothing on every run.
      lSQLs.Add(String.Format(@"DELETE FROM T_IMS_FERNMELDE_KNOTEN_MIG"));
      lSQLs.Add(String.Format(@"DELETE FROM T_IMS_LWL_KNOTEN_MIG"));


      // Stages each node referenced by at least one telecom cable end. UNION removes duplicates,
      // so a node used by many cables is inserted once. Nodes that no cable references are not
      // staged and therefore not migrated.
      lSQLs.Add(String.Format(@"
INSERT INTO T_IMS_FERNMELDE_KNOTEN_MIG (ID,BEZEICHNUNG,KLASSE)

SELECT
  ID,
  BEZEICHNUNG,
  KLASSE
FROM
  T_IMS_NETZKNOTEN_GESAMT
WHERE
  ID IN
  (
   SELECT DISTINCT VON_ID FROM T_IMS_FERNMELDE_KABEL WHERE VON_ID IS NOT NULL
   UNION
   SELECT DISTINCT NACH_ID FROM T_IMS_FERNMELDE_KABEL WHERE NACH_ID IS NOT NULL
  )
ORDER BY
  ID
"));


      // Same staging for the LWL network, based on the LWL cable table.
      lSQLs.Add(String.Format(@"
INSERT INTO T_IMS_LWL_KNOTEN_MIG (ID,BEZEICHNUNG,KLASSE)

SELECT
  ID,
  BEZEICHNUNG,
  KLASSE
FROM
  T_IMS_NETZKNOTEN_GESAMT
WHERE
  ID IN
  (
   SELECT DISTINCT VON_ID FROM T_IMS_LWL_KABEL WHERE VON_ID IS NOT NULL
   UNION
   SELECT DISTINCT NACH_ID FROM T_IMS_LWL_KABEL WHERE NACH_ID IS NOT NULL
  )
ORDER BY
  ID
"));

      // A false result from SQLsAusfuehren is passed straight up to the caller.
      if (!SQLsAusfuehren(lSQLs)) return false;

      return true;
    }

    /// <summary>
    /// Reads the staging table chosen by m_Netz into m_IMSKnoten, appends two dummy nodes, and
    /// creates one insert per node for the target table (T_CU_KNOTEN or T_LWL_KNOTEN).
    /// </summary>
    private bool MigriereKnoten()
    {
      if (m_Log != null)
      {
        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Medium, "        \t  Migriere Knoten...");
      }
      m_tbInfo.AppendText(String.Format("Migriere Knoten..."));


      // Reusing the list means nodes from an earlier call are discarded here.
      if (m_IMSKnoten != null)
      {
        m_IMSKnoten.Clear();
      }
      else
      {
        m_IMSKnoten = new List<IMSKnoten>();
      }

      // TRIM strips surrounding blanks from the names before they are stored and inserted.
      // DISTINCT applies to the whole row of ID, name and class.
      String lSQL = m_Netz == Netz.FERNMELDE?
        String.Format(@"
SELECT DISTINCT
  ID AS ID_KNOTEN,
  TRIM(BEZEICHNUNG) AS BEZEICHNUNG,
  KLASSE
FROM
  T_IMS_FERNMELDE_KNOTEN_MIG
ORDER BY
  1"):
        String.Format(@"
SELECT DISTINCT
  ID AS ID_KNOTEN,
  TRIM(BEZEICHNUNG) AS BEZEICHNUNG,
  KLASSE
FROM
  T_IMS_LWL_KNOTEN_MIG
ORDER BY
  1");
 

      // On a failed query the SQL is logged and any open reader is closed before returning false.
      if (!m_DB.SQLAbfrage(lSQL))
      {
        if (m_Log != null)
        {
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  SQL fehlerhaft! SQL: {0}", lSQL));
        }
        if (m_DB.Reader != null)
        {
          m_DB.Reader.Close();
        }
        return false;
      }

      // An empty staging table counts as an error, so no dummy nodes and no inserts are produced.
      if (!m_DB.Reader.HasRows)
      {
        if (m_Log != null)
        {
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Keine Knoten vorhanden!"));
        }
        if (m_DB.Reader != null)
        {
          m_DB.Reader.Close();
        }
        return false;
      }
      else
      {
        while (m_DB.Reader.Read())
        {
          IMSKnoten lKnoten = new IMSKnoten();
          // ID must be a non-null number that fits in an int; otherwise Convert.ToInt32 throws.
          lKnoten.m_Nummer = Convert.ToInt32(m_DB.Reader["ID_KNOTEN"]);
          lKnoten.m_Bezeichnung = m_DB.Reader["BEZEICHNUNG"].ToString();
          lKnoten.m_Klasse = m_DB.Reader["KLASSE"].ToString();
          m_IMSKnoten.Add(lKnoten);
        }
      }



      if (m_DB.Reader != null)
      {
        m_DB.Reader.Close();
      }


      if (m_Log != null)
      {
        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Medium, "        \t  Anzahl Knoten: " + m_IMSKnoten.Count.ToString());
      }

      // The dummies are added after the count was logged, so that count excludes them. They still
      // get their own insert rows in the loop below. Their m_Klasse is never set here, and the ??
      // "" in the loop covers the case where it is null.
      m_DummyAnfang = new IMSKnoten();
      m_DummyAnfang.m_Nummer = -1;
      m_DummyAnfang.m_Bezeichnung = "DummyAnfang";
      m_IMSKnoten.Add(m_DummyAnfang);

      m_DummyEnde = new IMSKnoten();
      m_DummyEnde.m_Nummer = -2;
      m_DummyEnde.m_Bezeichnung = "DummyEnde";
      m_IMSKnoten.Add(m_DummyEnde);

      // Like m_IMSKnoten, the statement list is reused across calls and emptied first.
      if (m_SQLsKnoten == null)
      {
        m_SQLsKnoten = new List<string>();
      }
      else
      {
        m_SQLsKnoten.Clear();
      }


      // Builds one insert per node, dummies included. The name goes through
      // ErsetzeSonderzeichenSQL. For the class and the LWL project id, single quotes are doubled,
      // so class O'K becomes 'O''K'. The LWL variant also writes m_LWLProjektId, or an empty
      // string when it is null.
      foreach (IMSKnoten lKnoten in m_IMSKnoten)
      {
        lSQL = m_Netz == Netz.FERNMELDE?
          String.Format(
"INSERT INTO T_CU_KNOTEN (ID_GUID,NAME,NUMMER,TYP_ALT) VALUES({0},{1},{2},{3})",
"'" + lKnoten.m_IdGuid + "'", "'" + ErsetzeSonderzeichenSQL(lKnoten.m_Bezeichnung) + "'" , lKnoten.m_Nummer, "'" + (lKnoten.m_Klasse ?? "").Replace("'", "''") + "'"):
          String.Format(
"INSERT INTO T_LWL_KNOTEN (ID_GUID,NAME,NUMMER,TYP_ALT,ID_PROJEKT) VALUES({0},{1},{2},{3},{4})",
"'" + lKnoten.m_IdGuid + "'", "'" + ErsetzeSonderzeichenSQL(lKnoten.m_Bezeichnung) + "'", lKnoten.m_Nummer, "'" + (lKnoten.m_Klasse ?? "").Replace("'", "''") + "'", "'" + (m_LWLProjektId ?? "").Replace("'", "''") + "'");

        m_SQLsKnoten.Add(lSQL);
      }

      // On failure the method returns before writing "beendet!", and the statements stay in
      // m_SQLsKnoten.
      if (!SQLsAusfuehren(m_SQLsKnoten))
      {
        return false;
      }

      m_tbInfo.AppendText(String.Format("beendet!" + Environment.NewLine));

      // The statements are only cleared after a successful run.
      m_SQLsKnoten.Clear();

      
      return true;
    }

  }
}
