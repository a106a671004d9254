/*
 * Loads the port assignment of one IMS node into the shared list T_IMS_FERNMELDE_KNOTEN_BELEG by
 * combining the node's own assignment table with cable ends parsed from the cable assignment table
 * in one Oracle query. The result rows are first read into a local check list. Within each
 * ENDVERSCHLUSS group, left and right cable sides are swapped where needed so the same cable stays
 * on the same side. The rows are then copied to the shared list in order, with placeholder rows
 * added for gaps in the numeric port sequence unless the row is flagged LEISTENFELD. The list is
 * emptied on every call, so callers must read it before the next node is loaded; on a failed query
 * or no rows the method returns false with the list left empty.
 */
using static SYVELIO.Log;
using System;
using System.Collections.Generic;

namespace QuataNia
{
    public partial class IMSMigration
    {
        /// <summary>
        /// Ermittelt die Anschlussbelegung eines IMS-Knotens
        /// </summary>
        /// <param name="knoten">Der aktuelle IMS-Knoten</param>
        /// <returns>True, wenn Datenabfrage erfolgreich verlaufen ist; ansonsten false.</returns>
        private bool HoleKnotenbelegung(IMSKnoten knoten)
        {
            // The shared result list is reused across calls: an existing list is emptied rather
            // than replaced, so a caller still holding a reference sees it cleared, and it is only
            // created when still null.
            if (T_IMS_FERNMELDE_KNOTEN_BELEG != null)
            {
                T_IMS_FERNMELDE_KNOTEN_BELEG.Clear();
            }
            else
            {
                T_IMS_FERNMELDE_KNOTEN_BELEG = new List<IMSKnotenBelegung>();
            }

            // Query rows land here first so the swap pass can compare whole ENDVERSCHLUSS groups
            // before anything is copied, together with the inserted placeholders, to the shared
            // list.
            List<IMSKnotenBelegung> T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK = new List<IMSKnotenBelegung>();

            string sql =
string.Format(@"
SELECT
  b.ID_KNOTEN,
  TRIM(b.BEZEICHNUNG) AS BEZEICHNUNG,
  /*b.KLASSE,*/
  b.ENDVERSCHLUSS,
  b.ANSCHLUSSNR AS ANSCHLUSS,
  TO_NUMBER(CASE WHEN b.ANSCHLUSSNR LIKE '%/%' THEN REGEXP_SUBSTR(REPLACE(b.ANSCHLUSSNR, '/', ''), '\d+') ELSE REGEXP_SUBSTR(b.ANSCHLUSSNR, '\d+') END) AS ANSCHLUSS_NR,
  CASE WHEN b.ANSCHLUSSNR LIKE '%/%' THEN REPLACE(REPLACE(b.ANSCHLUSSNR, '/', ''), REGEXP_SUBSTR(REPLACE(b.ANSCHLUSSNR, '/', ''), '\d+'), '') ELSE REPLACE(b.ANSCHLUSSNR, REGEXP_SUBSTR(b.ANSCHLUSSNR, '\d+'), '') END AS ANSCHLUSS_ZUSATZ,
  /*b.ANSCHLUSSKLASSE,*/
  /*b.FREI_ODER_BELEGT,*/
  b.DIENST
  /*,b.BESCHREIBUNG,*/
  /*b.NUTZUNG,*/
  /*b.KOMMENTAR*/
FROM
  T_IMS_FERNMELDE_KNOTEN_BELEG b
WHERE
  b.ID_KNOTEN = {0}
ORDER BY
  b.ID_KNOTEN,
  b.ENDVERSCHLUSS,
  TO_NUMBER(REGEXP_SUBSTR(b.ANSCHLUSSNR, '\d+')),
  b.ANSCHLUSSNR", knoten.m_Nummer.ToString());


// V_VON and V_NACH split each cable end at its first and last '|', e.g. 'K1|EVS_3|12' gives
// BEZEICHNUNG K1, ENDVERSCHLUSS EVS_3, ANSCHLUSSNR 12, and take the node id from the matching name
// in V_KNOTEN. V_KABEL puts the NACH-side cable left and the VON-side cable right for each port;
// V_KABEL_RN and V_KABELGES keep the first row per port and fill an empty side from the second
// row. V_GESAMT unions the node's assignment rows with these cable ports, and the final select
// filters on the node number, which is inserted as text.
sql =
string.Format(@"
WITH V_KNOTEN AS
(
SELECT DISTINCT
  ID AS ID_KNOTEN,
  TRIM(BEZEICHNUNG) AS BEZEICHNUNG,
  KLASSE
FROM
  T_IMS_FERNMELDE_KNOTEN_MIG

UNION

SELECT DISTINCT
  ID AS ID_KNOTEN,
  TRIM(BEZEICHNUNG) AS BEZEICHNUNG,
  KLASSE
FROM
  T_IMS_LWL_KNOTEN_MIG
),

V_VON AS
(
SELECT DISTINCT
kn.ID_KNOTEN,
ka.KABEL,
TRIM(substr(ka.LEITER, instr(ka.LEITER,'|', - 1) + 1)) AS FASER,
TRIM(substr(ka.VON, 1, instr(ka.VON, '|') - 1)) AS BEZEICHNUNG,
TRIM(substr(ka.VON, instr(ka.VON, '|') + 1, instr(ka.VON, '|' , -1) - instr(ka.VON, '|') - 1)) AS ENDVERSCHLUSS,
TRIM(substr(ka.VON, instr(ka.VON,'|', - 1) + 1)) AS ANSCHLUSSNR,
TRIM(NETZWEG) AS DIENST,
TRIM(ka.BEM1 || ' ' || ka.BEM2) AS BEMERKUNG
FROM
T_IMS_KABEL_BELEGUNG_ACC ka
LEFT JOIN V_KNOTEN kn ON kn.BEZEICHNUNG = TRIM(substr(ka.VON, 1, instr(ka.VON, '|') - 1))
),

V_NACH AS
(
SELECT DISTINCT
kn.ID_KNOTEN,
ka.KABEL,
TRIM(substr(ka.LEITER, instr(ka.LEITER,'|', - 1) + 1)) AS FASER,
TRIM(substr(ka.NACH, 1, instr(ka.NACH, '|') - 1)) AS BEZEICHNUNG,
TRIM(substr(ka.NACH, instr(ka.NACH, '|') + 1, instr(ka.NACH, '|' , -1) - instr(ka.NACH, '|') - 1)) AS ENDVERSCHLUSS,
TRIM(substr(ka.NACH, instr(ka.NACH,'|', - 1) + 1)) AS ANSCHLUSSNR,
TRIM(NETZWEG) AS DIENST,
TRIM(ka.BEM1 || ' ' || ka.BEM2) AS BEMERKUNG
FROM
T_IMS_KABEL_BELEGUNG_ACC ka
LEFT JOIN V_KNOTEN kn ON kn.BEZEICHNUNG = TRIM(substr(ka.NACH, 1, instr(ka.NACH, '|') - 1))
),

V_KNOTENGES AS
(
SELECT
ID_KNOTEN,
BEZEICHNUNG,
ENDVERSCHLUSS,
ANSCHLUSSNR,
DIENST,
BEMERKUNG
FROM
V_VON

UNION

SELECT
ID_KNOTEN,
BEZEICHNUNG,
ENDVERSCHLUSS,
ANSCHLUSSNR,
DIENST,
BEMERKUNG
FROM
V_NACH
),

V_KABEL AS
(
SELECT DISTINCT
kn.ID_KNOTEN,
kn.BEZEICHNUNG,
CASE WHEN v.KABEL IS NULL AND kn.ENDVERSCHLUSS = 'EVS_' || n.KABEL THEN NULL ELSE n.KABEL END AS KABEL_LINKS,
CASE WHEN v.KABEL IS NULL AND kn.ENDVERSCHLUSS = 'EVS_' || n.KABEL THEN NULL ELSE n.FASER END AS FASER_LINKS,
CASE WHEN n.KABEL IS NULL AND kn.ENDVERSCHLUSS = 'EVS_' || v.KABEL THEN NULL ELSE v.KABEL END AS KABEL_RECHTS,
CASE WHEN n.KABEL IS NULL AND kn.ENDVERSCHLUSS = 'EVS_' || v.KABEL THEN NULL ELSE v.FASER END AS FASER_RECHTS,
kn.ENDVERSCHLUSS,
kn.ANSCHLUSSNR,
kn.DIENST,
kn.BEMERKUNG
FROM
V_KNOTENGES kn
LEFT JOIN V_NACH n ON n.ID_KNOTEN = kn.ID_KNOTEN AND NVL(n.ENDVERSCHLUSS, 'NULL') = NVL(kn.ENDVERSCHLUSS, 'NULL') AND n.ANSCHLUSSNR = kn.ANSCHLUSSNR
LEFT JOIN V_VON  v ON v.ID_KNOTEN = kn.ID_KNOTEN AND NVL(v.ENDVERSCHLUSS, 'NULL') = NVL(kn.ENDVERSCHLUSS, 'NULL') AND v.ANSCHLUSSNR = kn.ANSCHLUSSNR
),

V_KABEL_RN AS
(
SELECT
ID_KNOTEN,
BEZEICHNUNG,
KABEL_LINKS,
FASER_LINKS,
KABEL_RECHTS,
FASER_RECHTS,
ENDVERSCHLUSS,
ANSCHLUSSNR,
DIENST,
BEMERKUNG,
ROW_NUMBER() OVER (PARTITION BY ID_KNOTEN, ENDVERSCHLUSS, ANSCHLUSSNR ORDER BY KABEL_LINKS) AS RN
FROM
V_KABEL
),

V_KABELGES AS
(
SELECT
k1.ID_KNOTEN,
k1.BEZEICHNUNG,
CASE WHEN k1.KABEL_LINKS  IS NULL THEN (CASE WHEN k2.KABEL_LINKS  IS NOT NULL AND k2.KABEL_LINKS  <> k1.KABEL_RECHTS  THEN k2.KABEL_LINKS  ELSE k2.KABEL_RECHTS END) ELSE k1.KABEL_LINKS  END AS KABEL_LINKS,
CASE WHEN k1.KABEL_LINKS  IS NULL THEN (CASE WHEN k2.KABEL_LINKS  IS NOT NULL AND k2.KABEL_LINKS  <> k1.KABEL_RECHTS  THEN k2.FASER_LINKS  ELSE k2.FASER_RECHTS END) ELSE k1.FASER_LINKS  END AS FASER_LINKS,
CASE WHEN k1.KABEL_RECHTS IS NULL THEN (CASE WHEN k2.KABEL_RECHTS IS NOT NULL AND k2.KABEL_RECHTS <> k1.KABEL_LINKS   THEN k2.KABEL_RECHTS ELSE k2.KABEL_LINKS  END) ELSE k1.KABEL_RECHTS END AS KABEL_RECHTS,
CASE WHEN k1.KABEL_RECHTS IS NULL THEN (CASE WHEN k2.KABEL_RECHTS IS NOT NULL AND k2.KABEL_RECHTS <> k1.KABEL_LINKS   THEN k2.FASER_RECHTS ELSE k2.FASER_LINKS  END) ELSE k1.FASER_RECHTS END AS FASER_RECHTS,
k1.ENDVERSCHLUSS,
k1.ANSCHLUSSNR,
k1.DIENST,
k1.BEMERKUNG
FROM
V_KABEL_RN k1
LEFT JOIN V_KABEL_RN k2 ON k2.ID_KNOTEN = k1.ID_KNOTEN AND NVL(k2.ENDVERSCHLUSS, 'NULL') = NVL(k1.ENDVERSCHLUSS, 'NULL') AND k2.ANSCHLUSSNR = k1.ANSCHLUSSNR AND k2.RN = 2
WHERE
k1.RN = 1
),

V_KNOTENBELEGUNG AS
(
SELECT
  b.ID_KNOTEN,
  TRIM(b.BEZEICHNUNG) AS BEZEICHNUNG,
  b.ENDVERSCHLUSS,
  b.ANSCHLUSSNR,
  TRIM(b.DIENST) AS DIENST,
  TRIM(substr(b.DIENST, 1, instr(b.DIENST, '[') - 1)) AS DIENSTNAME,
  b.ANSCHLUSSKLASSE
FROM
  T_IMS_FERNMELDE_KNOTEN_BELEG b
),

V_GESAMT AS
(
SELECT DISTINCT
  b.ID_KNOTEN,
  TRIM(b.BEZEICHNUNG) AS BEZEICHNUNG, 
  CASE WHEN k.KABEL_LINKS  IS NULL THEN k.KABEL_RECHTS ELSE k.KABEL_LINKS  END AS KABEL_LINKS,
  CASE WHEN k.KABEL_LINKS  IS NULL THEN k.FASER_RECHTS ELSE k.FASER_LINKS  END AS FASER_LINKS,
  CASE WHEN k.KABEL_RECHTS IS NULL THEN k.KABEL_LINKS  ELSE k.KABEL_RECHTS END AS KABEL_RECHTS,
  CASE WHEN k.KABEL_RECHTS IS NULL THEN k.FASER_LINKS  ELSE k.FASER_RECHTS END AS FASER_RECHTS,
  b.ENDVERSCHLUSS,
  b.ANSCHLUSSNR AS ANSCHLUSS,
  TO_NUMBER(CASE WHEN b.ANSCHLUSSNR LIKE '%/%' THEN REGEXP_SUBSTR(REPLACE(b.ANSCHLUSSNR, '/', ''), '\d+') ELSE REGEXP_SUBSTR(b.ANSCHLUSSNR, '\d+') END) AS ANSCHLUSS_NR,
  CASE WHEN b.ANSCHLUSSNR LIKE '%/%' THEN REPLACE(REPLACE(b.ANSCHLUSSNR, '/', ''), REGEXP_SUBSTR(REPLACE(b.ANSCHLUSSNR, '/', ''), '\d+'), '') ELSE REPLACE(b.ANSCHLUSSNR, REGEXP_SUBSTR(b.ANSCHLUSSNR, '\d+'), '') END AS ANSCHLUSS_ZUSATZ,
  TRIM(b.DIENST) AS DIENST,
  TRIM(substr(b.DIENST, 1, instr(b.DIENST, '[') - 1)) AS DIENSTNAME,
  TRIM(b.KOMMENTAR) AS BEMERKUNG,
  NVL(ANSCHLUSSKLASSE, '-') AS ANSCHLUSSKLASSE
FROM
  T_IMS_FERNMELDE_KNOTEN_BELEG b
  LEFT JOIN V_KABELGES k ON k.ID_KNOTEN = b.ID_KNOTEN AND NVL(k.ENDVERSCHLUSS, 'NULL') = NVL(b.ENDVERSCHLUSS, 'NULL') AND k.ANSCHLUSSNR = b.ANSCHLUSSNR

UNION

SELECT DISTINCT
  k.ID_KNOTEN,
  k.BEZEICHNUNG,
  CASE WHEN k.KABEL_LINKS  IS NULL THEN k.KABEL_RECHTS ELSE k.KABEL_LINKS  END AS KABEL_LINKS,
  CASE WHEN k.KABEL_LINKS  IS NULL THEN k.FASER_RECHTS ELSE k.FASER_LINKS  END AS FASER_LINKS,
  CASE WHEN k.KABEL_RECHTS IS NULL THEN k.KABEL_LINKS  ELSE k.KABEL_RECHTS END AS KABEL_RECHTS,
  CASE WHEN k.KABEL_RECHTS IS NULL THEN k.FASER_LINKS  ELSE k.FASER_RECHTS END AS FASER_RECHTS,
  k.ENDVERSCHLUSS,
  k.ANSCHLUSSNR AS ANSCHLUSS,
  TO_NUMBER(CASE WHEN k.ANSCHLUSSNR LIKE '%/%' THEN REGEXP_SUBSTR(REPLACE(k.ANSCHLUSSNR, '/', ''), '\d+') ELSE REGEXP_SUBSTR(k.ANSCHLUSSNR, '\d+') END) AS ANSCHLUSS_NR,
  CASE WHEN k.ANSCHLUSSNR LIKE '%/%' THEN REPLACE(REPLACE(k.ANSCHLUSSNR, '/', ''), REGEXP_SUBSTR(REPLACE(k.ANSCHLUSSNR, '/', ''), '\d+'), '') ELSE REPLACE(k.ANSCHLUSSNR, REGEXP_SUBSTR(k.ANSCHLUSSNR, '\d+'), '') END AS ANSCHLUSS_ZUSATZ,
  CASE WHEN TRIM(kb.DIENST) IS NOT NULL THEN TRIM(kb.DIENST) ELSE TRIM(k.DIENST) END AS DIENST,
  TRIM(k.DIENST) AS DIENSTNAME,
  TRIM(k.BEMERKUNG) AS BEMERKUNG,
  CASE WHEN kb.ANSCHLUSSKLASSE IS NOT NULL THEN kb.ANSCHLUSSKLASSE ELSE '-' END AS ANSCHLUSSKLASSE
FROM
  V_KABELGES k
  LEFT JOIN V_KNOTENBELEGUNG kb ON kb.ID_KNOTEN = k.ID_KNOTEN AND NVL(kb.ENDVERSCHLUSS, 'NULL') = NVL(k.ENDVERSCHLUSS, 'NULL') AND NVL(kb.ANSCHLUSSNR, 'NULL') = NVL(k.ANSCHLUSSNR, 'NULL') AND NVL(kb.DIENSTNAME, 'NULL') = NVL(k.DIENST, 'NULL')
)



SELECT DISTINCT
  ID_KNOTEN,
  TRIM(BEZEICHNUNG) AS BEZEICHNUNG,
  TRIM(KABEL_LINKS) AS KABEL_LINKS,
  FASER_LINKS,
  TO_NUMBER(CASE WHEN FASER_LINKS LIKE '%/%' THEN REGEXP_SUBSTR(REPLACE(FASER_LINKS, '/', ''), '\d+') ELSE REGEXP_SUBSTR(FASER_LINKS, '\d+') END) AS FASER_LINKS_NR,
  CASE WHEN FASER_LINKS LIKE '%/%' THEN REPLACE(REPLACE(FASER_LINKS, '/', ''), REGEXP_SUBSTR(REPLACE(FASER_LINKS, '/', ''), '\d+'), '') ELSE REPLACE(FASER_LINKS, REGEXP_SUBSTR(FASER_LINKS, '\d+'), '') END AS FASER_LINKS_ZUSATZ,
  TRIM(KABEL_RECHTS) AS KABEL_RECHTS,
  FASER_RECHTS,
  TO_NUMBER(CASE WHEN FASER_RECHTS LIKE '%/%' THEN REGEXP_SUBSTR(REPLACE(FASER_RECHTS, '/', ''), '\d+') ELSE REGEXP_SUBSTR(FASER_RECHTS, '\d+') END) AS FASER_RECHTS_NR,
  CASE WHEN FASER_RECHTS LIKE '%/%' THEN REPLACE(REPLACE(FASER_RECHTS, '/', ''), REGEXP_SUBSTR(REPLACE(FASER_RECHTS, '/', ''), '\d+'), '') ELSE REPLACE(FASER_RECHTS, REGEXP_SUBSTR(FASER_RECHTS, '\d+'), '') END AS FASER_RECHTS_ZUSATZ,
  CASE WHEN TRIM(ENDVERSCHLUSS) IS NULL THEN TRIM(BEZEICHNUNG) ELSE TRIM(ENDVERSCHLUSS) END AS ENDVERSCHLUSS,
  ANSCHLUSS,
  ANSCHLUSS_NR,
  ANSCHLUSS_ZUSATZ,
  DIENST,
  DIENSTNAME,
  BEMERKUNG,
  ANSCHLUSSKLASSE
FROM
  V_GESAMT
WHERE
  ID_KNOTEN = {0}
ORDER BY
  ID_KNOTEN,
  ENDVERSCHLUSS,
  TO_NUMBER(REGEXP_SUBSTR(ANSCHLUSS, '\d+')),
  ANSCHLUSS
", knoten.m_Nummer.ToString());

            // When the query fails, the error and the full SQL are logged if a logger is set, the
            // reader is closed and false is returned, with the shared list already emptied above.
            if (!m_DB.SQLAbfrage(sql))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Wichtigkeit.FEHLER, String.Format("      \t  SQL fehlerhaft! SQL: {0}", sql));
                }
                m_DB.Reader.Close();
                return false;
            }

            // A node without any rows returns false just like a failed query, so the return value
            // alone does not tell the two apart; only the log text differs.
            if (!m_DB.Reader.HasRows)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Wichtigkeit.FEHLER, String.Format("      \t  Keine Daten vorhanden! Knoten Id: {0}", knoten.m_Nummer.ToString()));
                }
                m_DB.Reader.Close();
                return false;
            }

            // Rows arrive sorted by node, ENDVERSCHLUSS and the numeric part of the port, so each
            // ENDVERSCHLUSS forms a contiguous run; the passes below rely on this by only
            // comparing a row with its neighbour.
            while (m_DB.Reader.Read())
            {
                IMSKnotenBelegung kBel = new IMSKnotenBelegung();
                // Every column is copied as text, and a database NULL becomes an empty string
                // through DBNull.ToString, which is why later checks use IsNullOrWhiteSpace and
                // TryParse instead of null tests.
                kBel.ID_KNOTEN = m_DB.Reader["ID_KNOTEN"].ToString();
                kBel.BEZEICHNUNG = m_DB.Reader["BEZEICHNUNG"].ToString();
                // V_GESAMT copies a missing side from the other one, so a cable attached on only
                // one side appears as both left and right. Before that, V_KABEL blanks a side when
                // the opposite side is empty and ENDVERSCHLUSS is 'EVS_' followed by that side's
                // cable.
                kBel.KABEL_LINKS = m_DB.Reader["KABEL_LINKS"].ToString();
                kBel.FASER_LINKS = m_DB.Reader["FASER_LINKS"].ToString();
                // FASER_*_NR is the first digit run of the fibre after removing '/', and
                // FASER_*_ZUSATZ is what remains once that run is removed, e.g. '1/2a' gives 12
                // and 'a'.
                kBel.FASER_LINKS_NR = m_DB.Reader["FASER_LINKS_NR"].ToString();
                kBel.FASER_LINKS_ZUSATZ = m_DB.Reader["FASER_LINKS_ZUSATZ"].ToString();
                kBel.KABEL_RECHTS = m_DB.Reader["KABEL_RECHTS"].ToString();
                kBel.FASER_RECHTS = m_DB.Reader["FASER_RECHTS"].ToString();
                kBel.FASER_RECHTS_NR = m_DB.Reader["FASER_RECHTS_NR"].ToString();
                kBel.FASER_RECHTS_ZUSATZ = m_DB.Reader["FASER_RECHTS_ZUSATZ"].ToString();
                // The query replaces an empty ENDVERSCHLUSS with the node designation, so such
                // rows can equal knoten.m_Bezeichnung in the LWL check below.
                kBel.ENDVERSCHLUSS = m_DB.Reader["ENDVERSCHLUSS"].ToString();
                kBel.ANSCHLUSS = m_DB.Reader["ANSCHLUSS"].ToString();
                // ANSCHLUSS_NR and ANSCHLUSS_ZUSATZ split the port text the same way as the
                // fibres; a port without digits yields an empty number, which later fails
                // TryParse.
                kBel.ANSCHLUSS_NR = m_DB.Reader["ANSCHLUSS_NR"].ToString();
                kBel.ANSCHLUSS_ZUSATZ = m_DB.Reader["ANSCHLUSS_ZUSATZ"].ToString();
                // The query substitutes '-' when no ANSCHLUSSKLASSE is known, so query rows never
                // carry an empty class here.
                kBel.ANSCHLUSSKLASSE = m_DB.Reader["ANSCHLUSSKLASSE"].ToString();
                kBel.DIENST = m_DB.Reader["DIENST"].ToString();
                kBel.BEMERKUNG = m_DB.Reader["BEMERKUNG"].ToString();
                T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK.Add(kBel);
            }

            // old_kl and old_kr hold the left and right cable of the first row of the current
            // ENDVERSCHLUSS group and define the reference orientation for that group.
            string old_kl = "";
            string old_kr = "";

            // Feststellen, ob Kabel korrekt belegt ist
            for (int i = 0; i < T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK.Count; i++)
            {
                if (i == 0)
                {
                    old_kl = T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].KABEL_LINKS;
                    old_kr = T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].KABEL_RECHTS;
                }
                else
                {
                    // The reference is reset whenever ENDVERSCHLUSS differs from the previous row,
                    // i.e. at the start of each group.
                    if (T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].ENDVERSCHLUSS != T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i - 1].ENDVERSCHLUSS)
                    {
                        old_kl = T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].KABEL_LINKS;
                        old_kr = T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].KABEL_RECHTS;
                    }
                }

                // If either reference cable is blank, no orientation is known and no row in that
                // group is swapped.
                if (!string.IsNullOrWhiteSpace(old_kl) && !string.IsNullOrWhiteSpace(old_kr))
                {
                    // A row is reversed when its left cable is not the reference left but equals
                    // the reference right. With reference A|B, a row B|A becomes A|B and a row B|C
                    // becomes C|B, while a row C|D stays as it is.
                    if (T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].KABEL_LINKS != old_kl && T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].KABEL_LINKS == old_kr)
                    {
                        string tmp_kl = T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].KABEL_LINKS;
                        string tmp_fl = T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].FASER_LINKS;
                        string tmp_fln = T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].FASER_LINKS_NR;
                        string tmp_flz = T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].FASER_LINKS_ZUSATZ;
                        string tmp_kr = T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].KABEL_RECHTS;
                        string tmp_fr = T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].FASER_RECHTS;
                        string tmp_frn = T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].FASER_RECHTS_NR;
                        string tmp_frz = T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].FASER_RECHTS_ZUSATZ;

                        // All four fields of each side move together, so cable, fibre text, fibre
                        // number and fibre suffix stay consistent after the swap.
                        T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].KABEL_LINKS = tmp_kr;
                        T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].FASER_LINKS = tmp_fr;
                        T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].FASER_LINKS_NR = tmp_frn;
                        T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].FASER_LINKS_ZUSATZ = tmp_frz;
                        T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].KABEL_RECHTS = tmp_kl;
                        T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].FASER_RECHTS = tmp_fl;
                        T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].FASER_RECHTS_NR = tmp_fln;
                        T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].FASER_RECHTS_ZUSATZ = tmp_flz;
                    }
                }
            }

            // LEISTENFELD is decided afresh for every row; when it is true, no missing port
            // numbers are filled in front of that row or after it.
            bool LEISTENFELD = false;

            for (int i = 0; i < T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK.Count; i++)
            {
                LEISTENFELD = false;

                // Only LWL networks can set the flag; for every other network each row takes part
                // in gap filling.
                if (m_Netz == Netz.LWL)
                {
                    // A termination whose name contains KASSETTE in any letter case, or that
                    // equals the node's own designation, flags the row directly.
                    if (T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].ENDVERSCHLUSS.ToUpper().Contains("KASSETTE"))
                    {
                        LEISTENFELD = true;
                    }
                    else if (T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].ENDVERSCHLUSS == knoten.m_Bezeichnung)
                    {
                        // EVS ist Knotenbezeichnung, dann direkt am Knoten belegtes Kabel
                        LEISTENFELD = true;
                    }
                    else
                    {
                        // Prüfen, ob es ein direkt durchgeschaltetes Kabel ist
                        // Das ist der Fall, wenn der EVS gleich bleibt und das Kabel beidseitig am Knoten angeschlossen ist
                        for (int j = i; j < T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK.Count; j++)
                        {
                            // The scan starts at the current row and stops at the end of its
                            // ENDVERSCHLUSS run, so only this row and the rows after it in the
                            // group are looked at.
                            if (T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[j].ENDVERSCHLUSS != T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].ENDVERSCHLUSS)
                            {
                                break;
                            }

                            // One row in that range with two non-blank, different cables is enough
                            // to flag the current row. One-sided cables copied onto both sides
                            // never qualify, because their two sides are equal.
                            if (!string.IsNullOrWhiteSpace(T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[j].KABEL_LINKS) && !string.IsNullOrWhiteSpace(T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[j].KABEL_RECHTS)
                                && (T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[j].KABEL_LINKS != T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[j].KABEL_RECHTS))
                            {
                                LEISTENFELD = true;
                            }
                        }
                    }
                }

                // old_nr and new_nr bound a possible gap of port numbers; -1 stands for a number
                // that has not been parsed.
                long old_nr = -1;
                long new_nr = -1;

                if (!LEISTENFELD)
                {
                    // For the very first row the previous number is taken as 0, so a first port 4
                    // gets ports 1, 2 and 3 inserted ahead of it. A first port of 0 or 1 needs
                    // nothing, and an empty or non-numeric ANSCHLUSS_NR fails TryParse and skips
                    // the fill.
                    if (i == 0)
                    {
                        // Alte Nr
                        old_nr = 0;
                        new_nr = -1;
                        // Neue Nr
                        if (long.TryParse(T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].ANSCHLUSS_NR, out new_nr))
                        {
                            // (old_nr + 1) < new_nr means at least one number is missing; equal
                            // numbers such as duplicates, or lower numbers, insert nothing.
                            if (new_nr > -1 && (old_nr + 1) < new_nr)
                            {
                                // Fehlende Anschlussnummer
                                if (m_Log != null)
                                {
                                    m_Log.Eintrag(Wichtigkeit.FEHLER, String.Format("      \t  Knoten {0} ({1}), EVS {2}: Fehlende Anschlussnummern!", T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].BEZEICHNUNG, knoten.m_Nummer.ToString(), T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].ENDVERSCHLUSS));
                                }

                                // The left side counts as numbered by port when its fibre text and
                                // fibre number equal the port text and number and there is no
                                // fibre suffix. Only then do the placeholders get this cable with
                                // fibre k; otherwise their left side stays unset.
                                bool ANSCHLUSS_MIT_FASERNUMMER_L = false;
                                if (!string.IsNullOrWhiteSpace(T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].KABEL_LINKS) && !string.IsNullOrWhiteSpace(T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].FASER_LINKS)
                                    && T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].FASER_LINKS.Trim() == T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].ANSCHLUSS.Trim() && T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].FASER_LINKS_NR.Trim() == T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].ANSCHLUSS_NR.Trim() && string.IsNullOrWhiteSpace(T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].FASER_LINKS_ZUSATZ))
                                {
                                    ANSCHLUSS_MIT_FASERNUMMER_L = true;
                                }

                                // Same test for the right side, made independently of the left.
                                bool ANSCHLUSS_MIT_FASERNUMMER_R = false;
                                if (!string.IsNullOrWhiteSpace(T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].KABEL_RECHTS) && !string.IsNullOrWhiteSpace(T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].FASER_RECHTS)
                                    && T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].FASER_RECHTS.Trim() == T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].ANSCHLUSS.Trim() && T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].FASER_RECHTS_NR.Trim() == T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].ANSCHLUSS_NR.Trim() && string.IsNullOrWhiteSpace(T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].FASER_RECHTS_ZUSATZ))
                                {
                                    ANSCHLUSS_MIT_FASERNUMMER_R = true;
                                }

                                // k runs over the missing numbers only, excluding both bounds: the
                                // bounds 0 and 4 yield 1, 2 and 3.
                                for (long k = old_nr + 1; k < new_nr; k++)
                                {
                                    // Placeholders copy node id, designation, ENDVERSCHLUSS and
                                    // BEMERKUNG from the row after the gap and use k as port text
                                    // and number. DIENST, ANSCHLUSSKLASSE and the suffixes are not
                                    // set here.
                                    IMSKnotenBelegung b = new IMSKnotenBelegung();
                                    b.ID_KNOTEN = T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].ID_KNOTEN;
                                    b.BEZEICHNUNG = T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].BEZEICHNUNG;
                                    b.ENDVERSCHLUSS = T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].ENDVERSCHLUSS;
                                    b.ANSCHLUSS = k.ToString();
                                    b.ANSCHLUSS_NR = k.ToString();
                                    b.BEMERKUNG = T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].BEMERKUNG;

                                    if (ANSCHLUSS_MIT_FASERNUMMER_L)
                                    {
                                        b.KABEL_LINKS = T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].KABEL_LINKS;
                                        b.FASER_LINKS = k.ToString();
                                        b.FASER_LINKS_NR = k.ToString();
                                    }

                                    if (ANSCHLUSS_MIT_FASERNUMMER_R)
                                    {
                                        b.KABEL_RECHTS = T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].KABEL_RECHTS;
                                        b.FASER_RECHTS = k.ToString();
                                        b.FASER_RECHTS_NR = k.ToString();
                                    }
                                    // Placeholders go into the shared list before the current row,
                                    // which is added at the bottom of the loop, so the output
                                    // keeps ascending port order.
                                    T_IMS_FERNMELDE_KNOTEN_BELEG.Add(b);
                                }
                                if (m_Log != null)
                                {
                                    // The logged bounds are the existing numbers around the gap,
                                    // not the first and last inserted ones.
                                    m_Log.Eintrag(Wichtigkeit.MITTEL, String.Format("        \t  Knoten {0} ({1}), EVS {2}: Anschlussnummern zwischen {3} und {4} eingefuegt!", T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].BEZEICHNUNG, knoten.m_Nummer.ToString(), T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].ENDVERSCHLUSS, old_nr, new_nr));
                                }
                            }
                        }

                    }
                    else if (T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i - 1].ENDVERSCHLUSS != T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].ENDVERSCHLUSS)
                    {
                        // Alte Nr
                        old_nr = 0;
                        // This is the same group-start fill as for the very first row, applied to
                        // the first row of each later ENDVERSCHLUSS group with the previous number
                        // again taken as 0.
                        new_nr = -1;
                        // Neue Nr
                        if (long.TryParse(T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].ANSCHLUSS_NR, out new_nr))
                        {
                            if (new_nr > -1 && (old_nr + 1) < new_nr)
                            {
                                // Fehlende Anschlussnummer
                                if (m_Log != null)
                                {
                                    m_Log.Eintrag(Wichtigkeit.FEHLER, String.Format("      \t  Knoten {0} ({1}), EVS {2}: Fehlende Anschlussnummern!", T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].BEZEICHNUNG, knoten.m_Nummer.ToString(), T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].ENDVERSCHLUSS));
                                }

                                bool ANSCHLUSS_MIT_FASERNUMMER_L = false;
                                if (!string.IsNullOrWhiteSpace(T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].KABEL_LINKS) && !string.IsNullOrWhiteSpace(T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].FASER_LINKS)
                                    && T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].FASER_LINKS.Trim() == T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].ANSCHLUSS.Trim() && T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].FASER_LINKS_NR.Trim() == T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].ANSCHLUSS_NR.Trim() && string.IsNullOrWhiteSpace(T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].FASER_LINKS_ZUSATZ))
                                {
                                    ANSCHLUSS_MIT_FASERNUMMER_L = true;
                                }

                                bool ANSCHLUSS_MIT_FASERNUMMER_R = false;
                                if (!string.IsNullOrWhiteSpace(T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].KABEL_RECHTS) && !string.IsNullOrWhiteSpace(T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].FASER_RECHTS)
                                    && T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].FASER_RECHTS.Trim() == T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].ANSCHLUSS.Trim() && T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].FASER_RECHTS_NR.Trim() == T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].ANSCHLUSS_NR.Trim() && string.IsNullOrWhiteSpace(T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].FASER_RECHTS_ZUSATZ))
                                {
                                    ANSCHLUSS_MIT_FASERNUMMER_R = true;
                                }

                                for (long k = old_nr + 1; k < new_nr; k++)
                                {
                                    IMSKnotenBelegung b = new IMSKnotenBelegung();
                                    b.ID_KNOTEN = T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].ID_KNOTEN;
                                    b.BEZEICHNUNG = T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].BEZEICHNUNG;
                                    b.ENDVERSCHLUSS = T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].ENDVERSCHLUSS;
                                    b.ANSCHLUSS = k.ToString();
                                    b.ANSCHLUSS_NR = k.ToString();
                                    b.BEMERKUNG = T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].BEMERKUNG;

                                    if (ANSCHLUSS_MIT_FASERNUMMER_L)
                                    {
                                        b.KABEL_LINKS = T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].KABEL_LINKS;
                                        b.FASER_LINKS = k.ToString();
                                        b.FASER_LINKS_NR = k.ToString();
                                    }

                                    if (ANSCHLUSS_MIT_FASERNUMMER_R)
                                    {
                                        b.KABEL_RECHTS = T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].KABEL_RECHTS;
                                        b.FASER_RECHTS = k.ToString();
                                        b.FASER_RECHTS_NR = k.ToString();
                                    }
                                    T_IMS_FERNMELDE_KNOTEN_BELEG.Add(b);
                                }
                                if (m_Log != null)
                                {
                                    m_Log.Eintrag(Wichtigkeit.MITTEL, String.Format("        \t  Knoten {0} ({1}), EVS {2}: Anschlussnummern zwischen {3} und {4} eingefuegt!", T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].BEZEICHNUNG, knoten.m_Nummer.ToString(), T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].ENDVERSCHLUSS, old_nr, new_nr));
                                }
                            }
                        }
                    }
                }

                // Every query row is kept, flagged or not, right after any placeholders that
                // belong in front of it.
                T_IMS_FERNMELDE_KNOTEN_BELEG.Add(T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i]);

                // Gaps inside a group are checked between this row and the next one. Only this
                // row's flag matters, and the last row of the list or of a group has no successor
                // to compare with.
                if (!LEISTENFELD && (i < T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK.Count - 1) && T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].ENDVERSCHLUSS == T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i + 1].ENDVERSCHLUSS)
                {
                    // Alte Nr
                    old_nr = -1;
                    new_nr = -1;
                    // Neue Nr
                    if (long.TryParse(T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].ANSCHLUSS_NR, out old_nr) && long.TryParse(T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i + 1].ANSCHLUSS_NR, out new_nr))
                    {
                        // Both numbers must parse. Ports 5 and 8 insert 6 and 7 right after row 5,
                        // and because row 8 is added in the next iteration the order stays 5, 6,
                        // 7, 8.
                        if (old_nr > -1 && new_nr > -1 && (old_nr + 1) < new_nr)
                        {
                            // Fehlende Anschlussnummer
                            if (m_Log != null)
                            {
                                m_Log.Eintrag(Wichtigkeit.FEHLER, String.Format("      \t  Knoten {0} ({1}), EVS {2}: Fehlende Anschlussnummern!", T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].BEZEICHNUNG, knoten.m_Nummer.ToString(), T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].ENDVERSCHLUSS));
                            }

                            bool ANSCHLUSS_MIT_FASERNUMMER_L = false;
                            if (!string.IsNullOrWhiteSpace(T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].KABEL_LINKS) && !string.IsNullOrWhiteSpace(T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].FASER_LINKS)
                                && T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].FASER_LINKS.Trim() == T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].ANSCHLUSS.Trim() && T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].FASER_LINKS_NR.Trim() == T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].ANSCHLUSS_NR.Trim() && string.IsNullOrWhiteSpace(T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].FASER_LINKS_ZUSATZ))
                            {
                                ANSCHLUSS_MIT_FASERNUMMER_L = true;
                            }

                            bool ANSCHLUSS_MIT_FASERNUMMER_R = false;
                            if (!string.IsNullOrWhiteSpace(T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].KABEL_RECHTS) && !string.IsNullOrWhiteSpace(T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].FASER_RECHTS)
                                && T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].FASER_RECHTS.Trim() == T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].ANSCHLUSS.Trim() && T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].FASER_RECHTS_NR.Trim() == T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].ANSCHLUSS_NR.Trim() && string.IsNullOrWhiteSpace(T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].FASER_RECHTS_ZUSATZ))
                            {
                                ANSCHLUSS_MIT_FASERNUMMER_R = true;
                            }

                            // These placeholders take their flags and copied fields from row i,
                            // the row before the gap, whereas the group-start fill above copies
                            // from the row after it.
                            for (long k = old_nr + 1; k < new_nr; k++)
                            {
                                IMSKnotenBelegung b = new IMSKnotenBelegung();
                                b.ID_KNOTEN = T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].ID_KNOTEN;
                                b.BEZEICHNUNG = T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].BEZEICHNUNG;
                                b.ENDVERSCHLUSS = T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].ENDVERSCHLUSS;
                                b.ANSCHLUSS = k.ToString();
                                b.ANSCHLUSS_NR = k.ToString();
                                b.BEMERKUNG = T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].BEMERKUNG;

                                if (ANSCHLUSS_MIT_FASERNUMMER_L)
                                {
                                    b.KABEL_LINKS = T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].KABEL_LINKS;
                                    b.FASER_LINKS = k.ToString();
                                    b.FASER_LINKS_NR = k.ToString();
                                }

                                if (ANSCHLUSS_MIT_FASERNUMMER_R)
                                {
                                    b.KABEL_RECHTS = T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].KABEL_RECHTS;
                                    b.FASER_RECHTS = k.ToString();
                                    b.FASER_RECHTS_NR = k.ToString();
                                }
                                T_IMS_FERNMELDE_KNOTEN_BELEG.Add(b);
                            }
                            if (m_Log != null)
                            {
                                m_Log.Eintrag(Wichtigkeit.MITTEL, String.Format("        \t  Knoten {0} ({1}), EVS {2}: Anschlussnummern zwischen {3} und {4} eingefuegt!", T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].BEZEICHNUNG, knoten.m_Nummer.ToString(), T_IMS_FERNMELDE_KNOTEN_BELEG_CHECK[i].ENDVERSCHLUSS, old_nr, new_nr));
                            }
                        }
                    }
                }
            }

            // Success only means rows were read. The swap and gap passes never change the return
            // value, and their findings show up only in the log and in the added rows.
            return true;
        }

    }
}
