/*
 * Loads the splice-cassette links of one node from the Oracle table T_IMS_FERNMELDE_KNOTEN_BELEG
 * and lays cable fibres onto the left and right side of each cassette port. It also collects the
 * end closures (EVS) whose service is a copper twisted-pair route. HoleSpleissmodule runs one
 * query twice, changing only the UNTERNR_MODUL filter: rows of the first pass fill the left fibre
 * and rows of the second fill the right. Both passes share the list m_IMSSpleissVerknuepfungen,
 * which is emptied before each pass, and the reader m_DB.Reader. HoleDoppeladerEVS fills
 * m_DoppeladerEVS. Both methods return false only when a query fails, after the SQL has been
 * logged.
 */
using System;
using System.Collections.Generic;

namespace QuataNia
{
    public partial class IMSMigration
    {
        #region Funktionen

        #region private Funktionen

        #region Datenhaltung

        // Speicherung der Verknüpfungen der Spleissmodule (Kassetten-Nr, Anschluss-Nr, EVS, Anschluss-Nr)
        private bool HoleSpleissmodule(IMSKnoten knoten)
        {
            // Makes sure the shared list exists and holds no rows from an earlier node before the
            // first pass fills it.
            if (m_IMSSpleissVerknuepfungen != null)
            {
                m_IMSSpleissVerknuepfungen.Clear();
            }
            else
            {
                m_IMSSpleissVerknuepfungen = new List<IMSSpleissVerknuepfung>();
            }
            // Oracle-Datenbank extrahieren
            string SQLStmt = string.Format(@"
WITH V_KASSETTEN AS
(
SELECT DISTINCT
  BEZEICHNUNG,
  ENDVERSCHLUSS
FROM
  T_IMS_FERNMELDE_KNOTEN_BELEG
WHERE
  ENDVERSCHLUSS LIKE '%Kassette%'
),

V_KASSETTE_NR AS
(
SELECT
  BEZEICHNUNG,
  ENDVERSCHLUSS,
  ROW_NUMBER() OVER (PARTITION BY BEZEICHNUNG ORDER BY ENDVERSCHLUSS) AS NR_KASSETTE
FROM
  V_KASSETTEN
),

V_KASSETTE_MAX AS
(
SELECT
  BEZEICHNUNG,
  MAX(NR_KASSETTE) AS MAXIMUM_KASSETTE
FROM
  V_KASSETTE_NR
GROUP BY
  BEZEICHNUNG
),

V_EVS_ANZAHL AS
(
SELECT
  ENDVERSCHLUSS,
  TO_NUMBER(REGEXP_SUBSTR(ANSCHLUSSNR, '\d+')) AS ANSCHLUSSNR_KABEL,
  DIENST,
  COUNT(*) AS ANZAHL
FROM
  T_IMS_FERNMELDE_KNOTEN_BELEG
WHERE
  TRIM(DIENST) IS NOT NULL
GROUP BY
  ENDVERSCHLUSS,
  ANSCHLUSSNR,
  DIENST
),

V_KNOTEN AS
(
SELECT
  b.ID_KNOTEN,
  b.BEZEICHNUNG,
  b.ENDVERSCHLUSS,
  k.NR_KASSETTE,
  m.MAXIMUM_KASSETTE,
  b.ANSCHLUSSNR,
  TO_NUMBER(REGEXP_SUBSTR(b.ANSCHLUSSNR, '\d+')) AS ANSCHLUSSNR_KASSETTE,
  (k.NR_KASSETTE - 1) * 12 + TO_NUMBER(REGEXP_SUBSTR(b.ANSCHLUSSNR, '\d+')) AS ANSCHLUSSNR_MODUL,
  REPLACE(anz.ENDVERSCHLUSS, 'EVS_', '') AS KABEL,
  anz.ANSCHLUSSNR_KABEL,
  b.DIENST
FROM
  T_IMS_FERNMELDE_KNOTEN_BELEG b
  LEFT JOIN V_KASSETTE_NR k ON k.BEZEICHNUNG = b.BEZEICHNUNG AND k.ENDVERSCHLUSS = b.ENDVERSCHLUSS
  LEFT JOIN V_KASSETTE_MAX m ON m.BEZEICHNUNG = b.BEZEICHNUNG
  LEFT JOIN V_EVS_ANZAHL anz ON anz.ENDVERSCHLUSS <> b.ENDVERSCHLUSS AND anz.DIENST = b.DIENST AND anz.ANZAHL = 1
WHERE
  b.ENDVERSCHLUSS LIKE '%Kassette%'
  AND TRIM(b.DIENST) IS NOT NULL
  AND anz.ENDVERSCHLUSS IS NOT NULL
  AND anz.ENDVERSCHLUSS NOT LIKE '%Kassette%'
),

 V_GESAMT AS
 (
SELECT DISTINCT
  ID_KNOTEN,
  BEZEICHNUNG,
  ENDVERSCHLUSS,
  NR_KASSETTE,
  MAXIMUM_KASSETTE,
  ANSCHLUSSNR,
  ANSCHLUSSNR_KASSETTE,
  ANSCHLUSSNR_MODUL,
  ROW_NUMBER() OVER (PARTITION BY ID_KNOTEN, ANSCHLUSSNR_MODUL ORDER BY KABEL) AS UNTERNR_MODUL,
  KABEL,
  ANSCHLUSSNR_KABEL,
  DIENST
FROM
  V_KNOTEN
)

SELECT
  ID_KNOTEN,
  BEZEICHNUNG,
  ENDVERSCHLUSS,
  NR_KASSETTE,
  MAXIMUM_KASSETTE,
  ANSCHLUSSNR,
  ANSCHLUSSNR_KASSETTE,
  ANSCHLUSSNR_MODUL,
  KABEL,
  ANSCHLUSSNR_KABEL,
  DIENST
FROM
  V_GESAMT
WHERE
  UNTERNR_MODUL = 1
  AND ID_KNOTEN = {0}
ORDER BY
  BEZEICHNUNG,
  ANSCHLUSSNR_MODUL,
  ANSCHLUSSNR,
  KABEL
", knoten.m_Nummer.ToString());

            // The query numbers the distinct Kassette closures of each BEZEICHNUNG in
            // ENDVERSCHLUSS order (NR_KASSETTE). It computes ANSCHLUSSNR_MODUL as (NR_KASSETTE -
            // 1) * 12 plus the first digit run of ANSCHLUSSNR, so cassette 2, port 'F5' gives 12 +
            // 5 = 17. Each cassette port is paired with a non-Kassette closure that has the same
            // DIENST, where that closure, port and service occur together only once. The closure
            // name with 'EVS_' removed becomes KABEL. Candidates are ranked by KABEL per node and
            // module port, and this pass keeps rank 1.
            if (m_DB.SQLAbfrage(SQLStmt) != true)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t  SQL fehlerhaft! SQL: {0}", SQLStmt));
                }
                m_DB.Reader.Close();
                return false;
            }
            // With no rows the list stays empty and the loop below does nothing for the left side.
            if (m_DB.Reader.HasRows == true)
            {
                while (m_DB.Reader.Read() == true)
                {
                    IMSSpleissVerknuepfung neueVerknuepfung = new IMSSpleissVerknuepfung();
                    // Each column is converted as it stands; a NULL column makes Convert.ToInt32
                    // throw instead of yielding a default value.
                    neueVerknuepfung.m_NrKassette = Convert.ToInt32(m_DB.Reader["NR_KASSETTE"]);
                    neueVerknuepfung.m_AnschlussNrKassette = Convert.ToInt32(m_DB.Reader["ANSCHLUSSNR_KASSETTE"]);
                    neueVerknuepfung.m_AnschlussNrModul = Convert.ToInt32(m_DB.Reader["ANSCHLUSSNR_MODUL"]);
                    // KABEL has the 'EVS_' prefix removed in SQL, so it can be compared directly
                    // with the m_Bezeichnung of the loaded cables below.
                    neueVerknuepfung.m_Kabel = m_DB.Reader["KABEL"].ToString();
                    neueVerknuepfung.m_AnschlussNrKabel = Convert.ToInt32(m_DB.Reader["ANSCHLUSSNR_KABEL"]);
                    m_IMSSpleissVerknuepfungen.Add(neueVerknuepfung);
                }
            }
            // EVS an Spleissmodul verknüpfen
            IMSKabel kabelLinks = new IMSKabel();
            // kabelLinks is declared outside the loop and only reassigned when a match is found. A
            // row without a match is skipped by continue, so a cable found for an earlier row is
            // never reused.
            foreach (IMSSpleissVerknuepfung verknuepfung in m_IMSSpleissVerknuepfungen)
            {
                // Row fields are 1-based: NR_KASSETTE comes from ROW_NUMBER per BEZEICHNUNG and
                // ANSCHLUSSNR_KASSETTE from the first digit run of ANSCHLUSSNR, so both are
                // reduced by one to index the lists. A cassette or port number beyond the node's
                // lists is passed on to the range test further down, where it is logged.
                if (verknuepfung.m_NrKassette > knoten.m_SpleisskassettenTrennleisten.Count || verknuepfung.m_AnschlussNrKassette > knoten.m_SpleisskassettenTrennleisten[verknuepfung.m_NrKassette - 1].m_Anschluesse.Count || knoten.m_SpleisskassettenTrennleisten[verknuepfung.m_NrKassette - 1].m_Anschluesse[verknuepfung.m_AnschlussNrKassette - 1].m_AngeschlosseneKabelfaserLinks == null)
                {
                    bool kabelGefunden = false;
                    // Linear search over all loaded cables; the first cable whose m_Bezeichnung
                    // equals the row's KABEL wins and the search stops.
                    foreach (IMSKabel kabel in m_IMSKabel)
                    {
                        if (kabel.m_Bezeichnung == verknuepfung.m_Kabel)
                        {
                            kabelLinks = kabel;
                            kabelGefunden = true;
                            break;
                        }
                    }
                    // A missing cable is logged with node number, name, cassette and port, and the
                    // row is skipped; no fibre is set.
                    if (kabelGefunden == false)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t  [Knoten: {0} ({1}) Kassetten-Nr: {2}, Anschluss-Nr: {3}] Kein Kabel zum linken Spleissmodulanschluss gefunden!", knoten.m_Nummer, knoten.m_Bezeichnung, verknuepfung.m_NrKassette.ToString(), verknuepfung.m_AnschlussNrKassette.ToString()));
                        continue;
                    }

                    // The cable's fibre number is also 1-based: ANSCHLUSSNR_KABEL 3 selects
                    // m_Fasern[2], and a number larger than the cable's fibre count fails the test
                    // below.
                    bool kabelAnschlussGefunden = false;
                    // The cassette and port bounds are tested again together with the fibre count;
                    // a cassette or port number beyond the node's lists fails here and is logged.
                    if (verknuepfung.m_NrKassette <= knoten.m_SpleisskassettenTrennleisten.Count && verknuepfung.m_AnschlussNrKassette <= knoten.m_SpleisskassettenTrennleisten[verknuepfung.m_NrKassette - 1].m_Anschluesse.Count && verknuepfung.m_AnschlussNrKabel <= kabelLinks.m_Fasern.Count)
                    {
                        // die Optische Faser des Kabels wird an dem links liegenden Anschluss des Spleissmoduls eingelegt
                        knoten.m_SpleisskassettenTrennleisten[verknuepfung.m_NrKassette - 1].m_Anschluesse[verknuepfung.m_AnschlussNrKassette - 1].m_AngeschlosseneKabelfaserLinks = kabelLinks.m_Fasern[verknuepfung.m_AnschlussNrKabel - 1];
                        kabelAnschlussGefunden = true;
                    }
                    // Reached when the cassette, port or fibre number is out of range. The row is
                    // logged and leaves the port's left side as it was.
                    if (kabelAnschlussGefunden == false)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t  [Knoten: {0} ({1}) Kassetten-Nr: {2}, Anschluss-Nr: {3}] Faser konnte am linken Spleissmodulanschluss nicht aufgelegt werden!", knoten.m_Nummer, knoten.m_Bezeichnung, verknuepfung.m_NrKassette.ToString(), verknuepfung.m_AnschlussNrKassette.ToString()));
                        continue;
                    }
                }
            }

            // Liste löschen
            if (m_IMSSpleissVerknuepfungen != null)
            {
                // Empties the list between the passes so the left-side rows are not applied again
                // to the right side.
                m_IMSSpleissVerknuepfungen.Clear();
            }
            else
            {
                m_IMSSpleissVerknuepfungen = new List<IMSSpleissVerknuepfung>();
            }
            // Oracle-Datenbank extrahieren (jetzt für UNTERNR_MODUL = 2)
            SQLStmt = string.Format(@"
WITH V_KASSETTEN AS
(
SELECT DISTINCT
  BEZEICHNUNG,
  ENDVERSCHLUSS
FROM
  T_IMS_FERNMELDE_KNOTEN_BELEG
WHERE
  ENDVERSCHLUSS LIKE '%Kassette%'
),

V_KASSETTE_NR AS
(
SELECT
  BEZEICHNUNG,
  ENDVERSCHLUSS,
  ROW_NUMBER() OVER (PARTITION BY BEZEICHNUNG ORDER BY ENDVERSCHLUSS) AS NR_KASSETTE
FROM
  V_KASSETTEN
),

V_KASSETTE_MAX AS
(
SELECT
  BEZEICHNUNG,
  MAX(NR_KASSETTE) AS MAXIMUM_KASSETTE
FROM
  V_KASSETTE_NR
GROUP BY
  BEZEICHNUNG
),

V_EVS_ANZAHL AS
(
SELECT
  ENDVERSCHLUSS,
  TO_NUMBER(REGEXP_SUBSTR(ANSCHLUSSNR, '\d+')) AS ANSCHLUSSNR_KABEL,
  DIENST,
  COUNT(*) AS ANZAHL
FROM
  T_IMS_FERNMELDE_KNOTEN_BELEG
WHERE
  TRIM(DIENST) IS NOT NULL
GROUP BY
  ENDVERSCHLUSS,
  ANSCHLUSSNR,
  DIENST
),

V_KNOTEN AS
(
SELECT
  b.ID_KNOTEN,
  b.BEZEICHNUNG,
  b.ENDVERSCHLUSS,
  k.NR_KASSETTE,
  m.MAXIMUM_KASSETTE,
  b.ANSCHLUSSNR,
  TO_NUMBER(REGEXP_SUBSTR(b.ANSCHLUSSNR, '\d+')) AS ANSCHLUSSNR_KASSETTE,
  (k.NR_KASSETTE - 1) * 12 + TO_NUMBER(REGEXP_SUBSTR(b.ANSCHLUSSNR, '\d+')) AS ANSCHLUSSNR_MODUL,
  REPLACE(anz.ENDVERSCHLUSS, 'EVS_', '') AS KABEL,
  anz.ANSCHLUSSNR_KABEL,
  b.DIENST
FROM
  T_IMS_FERNMELDE_KNOTEN_BELEG b
  LEFT JOIN V_KASSETTE_NR k ON k.BEZEICHNUNG = b.BEZEICHNUNG AND k.ENDVERSCHLUSS = b.ENDVERSCHLUSS
  LEFT JOIN V_KASSETTE_MAX m ON m.BEZEICHNUNG = b.BEZEICHNUNG
  LEFT JOIN V_EVS_ANZAHL anz ON anz.ENDVERSCHLUSS <> b.ENDVERSCHLUSS AND anz.DIENST = b.DIENST AND anz.ANZAHL = 1
WHERE
  b.ENDVERSCHLUSS LIKE '%Kassette%'
  AND TRIM(b.DIENST) IS NOT NULL
  AND anz.ENDVERSCHLUSS IS NOT NULL
  AND anz.ENDVERSCHLUSS NOT LIKE '%Kassette%'
),

 V_GESAMT AS
 (
SELECT DISTINCT
  ID_KNOTEN,
  BEZEICHNUNG,
  ENDVERSCHLUSS,
  NR_KASSETTE,
  MAXIMUM_KASSETTE,
  ANSCHLUSSNR,
  ANSCHLUSSNR_KASSETTE,
  ANSCHLUSSNR_MODUL,
  ROW_NUMBER() OVER (PARTITION BY ID_KNOTEN, ANSCHLUSSNR_MODUL ORDER BY KABEL) AS UNTERNR_MODUL,
  KABEL,
  ANSCHLUSSNR_KABEL,
  DIENST
FROM
  V_KNOTEN
)

SELECT
  ID_KNOTEN,
  BEZEICHNUNG,
  ENDVERSCHLUSS,
  NR_KASSETTE,
  MAXIMUM_KASSETTE,
  ANSCHLUSSNR,
  ANSCHLUSSNR_KASSETTE,
  ANSCHLUSSNR_MODUL,
  KABEL,
  ANSCHLUSSNR_KABEL,
  DIENST
FROM
  V_GESAMT
WHERE
  UNTERNR_MODUL = 2
  AND ID_KNOTEN = {0}
ORDER BY
  BEZEICHNUNG,
  ANSCHLUSSNR_MODUL,
  ANSCHLUSSNR,
  KABEL
", knoten.m_Nummer.ToString());

            // The second query is the same except that it keeps UNTERNR_MODUL = 2, the second
            // candidate in KABEL order for the same module port. If port 17 pairs with cables A
            // and B, A went to the left side in the first pass and B goes to the right side here.
            // A module port with only one candidate gets no right fibre from this method.
            if (m_DB.SQLAbfrage(SQLStmt) != true)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t  SQL fehlerhaft! SQL: {0}", SQLStmt));
                }
                m_DB.Reader.Close();
                return false;
            }
            // Rows are read into the emptied list with the same column mapping as in the first
            // pass.
            if (m_DB.Reader.HasRows == true)
            {
                while (m_DB.Reader.Read() == true)
                {
                    IMSSpleissVerknuepfung neueVerknuepfung = new IMSSpleissVerknuepfung();
                    neueVerknuepfung.m_NrKassette = Convert.ToInt32(m_DB.Reader["NR_KASSETTE"]);
                    neueVerknuepfung.m_AnschlussNrKassette = Convert.ToInt32(m_DB.Reader["ANSCHLUSSNR_KASSETTE"]);
                    neueVerknuepfung.m_AnschlussNrModul = Convert.ToInt32(m_DB.Reader["ANSCHLUSSNR_MODUL"]);
                    neueVerknuepfung.m_Kabel = m_DB.Reader["KABEL"].ToString();
                    neueVerknuepfung.m_AnschlussNrKabel = Convert.ToInt32(m_DB.Reader["ANSCHLUSSNR_KABEL"]);
                    m_IMSSpleissVerknuepfungen.Add(neueVerknuepfung);
                }
            }
            // EVS an Spleissmodul verknüpfen
            IMSKabel kabelRechts = new IMSKabel();
            // Mirrors the left-side loop but writes m_AngeschlosseneKabelfaserRechts, using
            // kabelRechts as the cable of the current row.
            foreach (IMSSpleissVerknuepfung verknuepfung in m_IMSSpleissVerknuepfungen)
            {
                // A port that already holds a right fibre is left untouched, so a fibre set
                // earlier keeps its place. Out-of-range numbers enter the block and are logged by
                // the range test below.
                if (verknuepfung.m_NrKassette > knoten.m_SpleisskassettenTrennleisten.Count || verknuepfung.m_AnschlussNrKassette > knoten.m_SpleisskassettenTrennleisten[verknuepfung.m_NrKassette - 1].m_Anschluesse.Count || knoten.m_SpleisskassettenTrennleisten[verknuepfung.m_NrKassette - 1].m_Anschluesse[verknuepfung.m_AnschlussNrKassette - 1].m_AngeschlosseneKabelfaserRechts == null)
                {
                    bool kabelGefunden = false;
                    // Same first-match search by name as on the left side.
                    foreach (IMSKabel kabel in m_IMSKabel)
                    {
                        if (kabel.m_Bezeichnung == verknuepfung.m_Kabel)
                        {
                            kabelRechts = kabel;
                            kabelGefunden = true;
                            break;
                        }
                    }
                    // The log text names the right-side port, so left and right failures can be
                    // told apart in the log.
                    if (kabelGefunden == false)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t  [Knoten: {0} ({1}) Kassetten-Nr: {2}, Anschluss-Nr: {3}] Kein Kabel zum rechten Spleissmodulanschluss gefunden!", knoten.m_Nummer, knoten.m_Bezeichnung, verknuepfung.m_NrKassette.ToString(), verknuepfung.m_AnschlussNrKassette.ToString()));
                        continue;
                    }

                    bool kabelAnschlussGefunden = false;
                    // Cassette and port bounds are checked again together with the fibre count
                    // before the 1-based numbers are used as indexes.
                    if (verknuepfung.m_NrKassette <= knoten.m_SpleisskassettenTrennleisten.Count && verknuepfung.m_AnschlussNrKassette <= knoten.m_SpleisskassettenTrennleisten[verknuepfung.m_NrKassette - 1].m_Anschluesse.Count && verknuepfung.m_AnschlussNrKabel <= kabelRechts.m_Fasern.Count)
                    {
                        // die Optische Faser des Kabels wird an dem rechts liegenden Anschluss des Spleissmoduls eingelegt
                        knoten.m_SpleisskassettenTrennleisten[verknuepfung.m_NrKassette - 1].m_Anschluesse[verknuepfung.m_AnschlussNrKassette - 1].m_AngeschlosseneKabelfaserRechts = kabelRechts.m_Fasern[verknuepfung.m_AnschlussNrKabel - 1];
                        kabelAnschlussGefunden = true;
                    }
                    if (kabelAnschlussGefunden == false)
                    {
                        // A failed right-side assignment is only logged; the method still goes on
                        // with the next row.
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t  [Knoten: {0} ({1}) Kassetten-Nr: {2}, Anschluss-Nr: {3}] Faser konnte am rechten Spleissmodulanschluss nicht aufgelegt werden!", knoten.m_Nummer, knoten.m_Bezeichnung, verknuepfung.m_NrKassette.ToString(), verknuepfung.m_AnschlussNrKassette.ToString()));
                        continue;
                    }
                }
            }
            // The method reports success even when single rows were logged as unmatched; only a
            // failed query gives false.
            return true;
        }

        // Hole alle EVS aus T_IMS_FERNMELDE_KNOTEN_BELEG, deren Dienst eine Doppelader-Strecke ist.
        private bool HoleDoppeladerEVS()
        {
            // Resets the shared EVS list before filling it, so entries from an earlier call do not
            // remain.
            if (m_DoppeladerEVS != null)
            {
                m_DoppeladerEVS.Clear();
            }
            else
            {
                m_DoppeladerEVS = new List<string>();
            }
            // Oracle-Datenbank extrahieren
            string SQLStmt = (m_Netz == Netz.DA) ? string.Format(@"
SELECT DISTINCT
  'EVS_' || REPLACE(b.ENDVERSCHLUSS, 'EVS_', '') AS EVS
FROM
  T_IMS_FERNMELDE_KNOTEN_BELEG b
WHERE
  b.DIENST IN
  (
  SELECT DISTINCT BEZEICHNUNG || ' [' || LFD_WEG || '|' || LFD_ABSCHNITT || ']' FROM T_IMS_STRECKEN_CU_DA 
  )
ORDER BY
  1
") : string.Format(@"
SELECT DISTINCT
  'EVS_' || REPLACE(b.ENDVERSCHLUSS, 'EVS_', '') AS EVS
FROM
  T_IMS_FERNMELDE_KNOTEN_BELEG b
WHERE
  b.DIENST IN
  (
  '' 
  )
ORDER BY
  1
");

            // For the DA network, each route's service label is built as BEZEICHNUNG
            // [LFD_WEG|LFD_ABSCHNITT] from T_IMS_STRECKEN_CU_DA, and closures whose DIENST equals
            // such a label are kept. Closure names get exactly one 'EVS_' prefix: both 'EVS_12'
            // and '12' become 'EVS_12'. On failure the SQL is logged and false is returned.
            if (m_DB.SQLAbfrage(SQLStmt) != true)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t  SQL fehlerhaft! SQL: {0}", SQLStmt));
                }
                m_DB.Reader.Close();
                return false;
            }
            // An empty result is logged with high importance but still counts as success, and the
            // list stays empty.
            if (m_DB.Reader.HasRows == false)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, string.Format("      \t  Keine Doppelader EVS vorhanden!"));
                }
                m_DB.Reader.Close();
                return true;
            }
            // DISTINCT and ORDER BY 1 in the query give each EVS name once, in sorted order, as it
            // is appended.
            while (m_DB.Reader.Read() == true)
            {
                m_DoppeladerEVS.Add(m_DB.Reader["EVS"].ToString());
            }
            // On success the reader is closed here before returning.
            m_DB.Reader.Close();
            return true;
        }

        #endregion Datenhaltung

        #endregion private Funktionen

        #endregion Funktionen
    }
}
