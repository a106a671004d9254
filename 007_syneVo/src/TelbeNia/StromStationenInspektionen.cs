/*
 * Reads every inspection row that has no UEBERNAHMEDATUM and at least one measurement value from
 * m_DB into m_Inspektionen, and works out in SQL which Abgang and which Anlage fill each numbered
 * slot of the inspection's station. It then queries m_DBDoku once per inspection by its GUID. Each
 * document whose Bemerkung mentions an Abgang is attached to that inspection, with its key, label
 * and path pointing at the Abgang in the slot its Bemerkung names. The list is rebuilt on every
 * call, the three shared members m_DB, m_DBDoku and m_Log come from the rest of the partial class,
 * and false is returned only when one of the queries fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SYVELIO;

using syvaVio.UDVSchnittstelle;

using PrjCastor;


namespace TelbeNia
{
    public partial class StromStationenInspektionen
    {
        /// <summary>
        /// Returns false when the inspection query or any document query fails, and true otherwise,
        /// including when no inspection qualifies. On success m_Inspektionen holds one Inspektion
        /// per result row in ascending inspection date. Each carries its measurement strings, the
        /// slot-resolved Abgang and Anlage identifiers and numbers, and the Abgang documents found
        /// for it in the second database.
        /// </summary>
        private bool HoleInspektionenDaten()
        {    
            // Every log call is guarded by a null check, so the method works the same with or
            // without m_Log; nothing it returns depends on logging.
            if (m_Log != null)
                  m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("  START:\t- INSPEKTIONEN DATEN HOLEN -"));
     
                // A new list on each call discards inspections from an earlier run. After a failed
                // main query or an empty result, callers therefore see an empty list and not stale
                // data.
                m_Inspektionen = new List<Inspektion>();

                // V_ABGAENGE ranks each Abgang within its station by Anlage number, then by the
                // first run of digits in the Abgang number taken as a number, then by the full
                // Abgang text to break ties. For Abgänge 'A10', 'A2' and 'A1' on one Anlage the
                // digits give 10, 2 and 1, so RN is A1 = 1, A2 = 2 and A10 = 3, whereas a text
                // sort would put A10 before A2. A number without digits yields NULL, which Oracle
                // sorts last when ascending. RN is fixed by the OVER clause, not by the CTE's
                // ORDER BY.
                String SQLIns = @"
WITH 
V_ABGAENGE AS
(
SELECT
  anl.ID_STATION,
  anl.NUMMER AS NUMMER_ANLAGE,
  ab.NUMMER AS NUMMER_ABGANG,
  ROW_NUMBER() OVER (PARTITION BY anl.ID_STATION ORDER BY anl.NUMMER, TO_NUMBER(REGEXP_SUBSTR(ab.NUMMER, '\d+')), ab.NUMMER) AS RN,
  ab.ID
FROM
  T_STROM_STAT_NSABGAENGE ab
  LEFT JOIN T_STROM_STAT_NSANLAGEN anl ON anl.ID = ab.ID_NSANLAGE
ORDER BY
  anl.ID_STATION,
  anl.NUMMER,
  TO_NUMBER(REGEXP_SUBSTR(ab.NUMMER, '\d+')),
  ab.NUMMER
),

V_ANLAGEN AS
(
SELECT
  anl.ID_STATION,
  anl.NUMMER AS NUMMER_ANLAGE,
  ROW_NUMBER() OVER (PARTITION BY anl.ID_STATION ORDER BY anl.NUMMER) AS RN,
  anl.ID
FROM
  T_STROM_STAT_NSANLAGEN anl
ORDER BY
  anl.ID_STATION,
  anl.NUMMER
),

V_GESAMT AS
(
SELECT DISTINCT
  TO_CHAR(anl.ID_STATION) as ObjektId,
  'NSABGANG_' || TRIM(TO_CHAR(va.RN, '00')) as FeldName,
  ab.ID AS ID_ABGANG,
  TO_CHAR(ab.NUMMER) AS NUMMER_ABGANG,
  ab.ID_NSANLAGE AS ID_ANLAGE,
  anl.NUMMER AS NUMMER_ANLAGE
FROM
  T_STROM_STAT_NSABGAENGE ab
  LEFT JOIN T_STROM_STAT_NSANLAGEN anl ON anl.ID = ab.ID_NSANLAGE
  LEFT JOIN V_ABGAENGE va ON va.ID = ab.ID

UNION

SELECT DISTINCT
  TO_CHAR(anl.ID_STATION) as ObjektId,
  'NSANLAGE_' || TRIM(TO_CHAR(va.RN, '00')) as FeldName,
  NULL AS ID_ABGANG,
  NULL AS NUMMER_ABGANG,
  anl.ID AS ID_ANLAGE,
  anl.NUMMER AS NUMMER_ANLAGE
FROM
  T_STROM_STAT_NSANLAGEN anl
  LEFT JOIN V_ANLAGEN va ON va.ID = anl.ID
)





SELECT
i.ID_GUID,
i.ID_STATION,
ust.NUMMER,
TO_CHAR(i.DATUM, 'DD.MM.YYYY') AS DATUM,
i.PRUEFER,
i.NSANLAGE_SCHLEPPZEIGER_01,
i.NSANLAGE_SCHLEPPZEIGER_02,
i.NSANLAGE_SCHLEPPZEIGER_03,
i.NSANLAGE_SCHLEPPZEIGER_04,
i.NSANLAGE_SCHLEPPZEIGER_05,
i.NSANLAGE_SCHLEPPZEIGER_06,
i.NSANLAGE_SCHLEPPZEIGER_07,
i.NSANLAGE_SCHLEPPZEIGER_08,
i.NSANLAGE_SCHLEPPZEIGER_09,
i.NSANLAGE_SCHLEPPZEIGER_10,
i.NSANLAGE_SCHLEPPZEIGER_11,
i.NSANLAGE_SCHLEPPZEIGER_12,
i.NSANLAGE_SCHLEPPZEIGER_13,
i.NSANLAGE_SCHLEPPZEIGER_14,
i.NSANLAGE_SCHLEPPZEIGER_15,
i.NSANLAGE_SCHLEPPZEIGER_16,
i.NSANLAGE_SCHLEPPZEIGER_17,
i.NSANLAGE_SCHLEPPZEIGER_18,
i.NSANLAGE_SCHLEPPZEIGER_19,
i.NSANLAGE_SCHLEPPZEIGER_20,
i.NSANLAGE_SCHLEPPZEIGER_21,
i.NSANLAGE_SCHLEPPZEIGER_22,
i.NSANLAGE_SCHLEPPZEIGER_23,
i.NSANLAGE_SCHLEPPZEIGER_24,
i.NSANLAGE_SCHLEPPZEIGER_25,
i.NSANLAGE_SCHLEPPZEIGER_26,
i.NSANLAGE_SCHLEPPZEIGER_27,
i.NSANLAGE_SCHLEPPZEIGER_28,
i.NSANLAGE_SCHLEPPZEIGER_29,
i.NSANLAGE_SCHLEPPZEIGER_30,
i.NSANLAGE_LASTMESS_01,
i.NSANLAGE_LASTMESS_02,
i.NSANLAGE_LASTMESS_03,
i.NSANLAGE_LASTMESS_04,
i.NSANLAGE_LASTMESS_05,
i.NSANLAGE_LASTMESS_06,
i.NSANLAGE_LASTMESS_07,
i.NSANLAGE_LASTMESS_08,
i.NSANLAGE_LASTMESS_09,
i.NSANLAGE_LASTMESS_10,
i.NSABGAENGE_REPEATER_01,
i.NSABGAENGE_REPEATER_02,
i.NSABGAENGE_REPEATER_03,
i.NSABGAENGE_REPEATER_04,
i.NSABGAENGE_REPEATER_05,
i.NSABGAENGE_REPEATER_06,
i.NSABGAENGE_REPEATER_07,
i.NSABGAENGE_REPEATER_08,
i.NSABGAENGE_REPEATER_09,
i.NSABGAENGE_REPEATER_10,
i.NSABGAENGE_REPEATER_11,
i.NSABGAENGE_REPEATER_12,
i.NSABGAENGE_REPEATER_13,
i.NSABGAENGE_REPEATER_14,
i.NSABGAENGE_REPEATER_15,
i.NSABGAENGE_REPEATER_16,
i.NSABGAENGE_REPEATER_17,
i.NSABGAENGE_REPEATER_18,
i.NSABGAENGE_REPEATER_19,
i.NSABGAENGE_REPEATER_20,
i.NSABGAENGE_REPEATER_21,
i.NSABGAENGE_REPEATER_22,
i.NSABGAENGE_REPEATER_23,
i.NSABGAENGE_REPEATER_24,
i.NSABGAENGE_REPEATER_25,
i.NSABGAENGE_REPEATER_26,
i.NSABGAENGE_REPEATER_27,
i.NSABGAENGE_REPEATER_28,
i.NSABGAENGE_REPEATER_29,
i.NSABGAENGE_REPEATER_30,
i.NSABGAENGE_MAC_ADRESSE_01,
i.NSABGAENGE_MAC_ADRESSE_02,
i.NSABGAENGE_MAC_ADRESSE_03,
i.NSABGAENGE_MAC_ADRESSE_04,
i.NSABGAENGE_MAC_ADRESSE_05,
i.NSABGAENGE_MAC_ADRESSE_06,
i.NSABGAENGE_MAC_ADRESSE_07,
i.NSABGAENGE_MAC_ADRESSE_08,
i.NSABGAENGE_MAC_ADRESSE_09,
i.NSABGAENGE_MAC_ADRESSE_10,
i.NSABGAENGE_MAC_ADRESSE_11,
i.NSABGAENGE_MAC_ADRESSE_12,
i.NSABGAENGE_MAC_ADRESSE_13,
i.NSABGAENGE_MAC_ADRESSE_14,
i.NSABGAENGE_MAC_ADRESSE_15,
i.NSABGAENGE_MAC_ADRESSE_16,
i.NSABGAENGE_MAC_ADRESSE_17,
i.NSABGAENGE_MAC_ADRESSE_18,
i.NSABGAENGE_MAC_ADRESSE_19,
i.NSABGAENGE_MAC_ADRESSE_20,
i.NSABGAENGE_MAC_ADRESSE_21,
i.NSABGAENGE_MAC_ADRESSE_22,
i.NSABGAENGE_MAC_ADRESSE_23,
i.NSABGAENGE_MAC_ADRESSE_24,
i.NSABGAENGE_MAC_ADRESSE_25,
i.NSABGAENGE_MAC_ADRESSE_26,
i.NSABGAENGE_MAC_ADRESSE_27,
i.NSABGAENGE_MAC_ADRESSE_28,
i.NSABGAENGE_MAC_ADRESSE_29,
i.NSABGAENGE_MAC_ADRESSE_30,

abgang01.ID_ABGANG AS ABGANG_01_ID,
abgang01.NUMMER_ABGANG AS ABGANG_01_NUMMER,
abgang01.NUMMER_ANLAGE AS ABGANG_01_ANLAGE,

abgang02.ID_ABGANG AS ABGANG_02_ID,
abgang02.NUMMER_ABGANG AS ABGANG_02_NUMMER,
abgang02.NUMMER_ANLAGE AS ABGANG_02_ANLAGE,

abgang03.ID_ABGANG AS ABGANG_03_ID,
abgang03.NUMMER_ABGANG AS ABGANG_03_NUMMER,
abgang03.NUMMER_ANLAGE AS ABGANG_03_ANLAGE,

abgang04.ID_ABGANG AS ABGANG_04_ID,
abgang04.NUMMER_ABGANG AS ABGANG_04_NUMMER,
abgang04.NUMMER_ANLAGE AS ABGANG_04_ANLAGE,

abgang05.ID_ABGANG AS ABGANG_05_ID,
abgang05.NUMMER_ABGANG AS ABGANG_05_NUMMER,
abgang05.NUMMER_ANLAGE AS ABGANG_05_ANLAGE,

abgang06.ID_ABGANG AS ABGANG_06_ID,
abgang06.NUMMER_ABGANG AS ABGANG_06_NUMMER,
abgang06.NUMMER_ANLAGE AS ABGANG_06_ANLAGE,

abgang07.ID_ABGANG AS ABGANG_07_ID,
abgang07.NUMMER_ABGANG AS ABGANG_07_NUMMER,
abgang07.NUMMER_ANLAGE AS ABGANG_07_ANLAGE,

abgang08.ID_ABGANG AS ABGANG_08_ID,
abgang08.NUMMER_ABGANG AS ABGANG_08_NUMMER,
abgang08.NUMMER_ANLAGE AS ABGANG_08_ANLAGE,

abgang09.ID_ABGANG AS ABGANG_09_ID,
abgang09.NUMMER_ABGANG AS ABGANG_09_NUMMER,
abgang09.NUMMER_ANLAGE AS ABGANG_09_ANLAGE,

abgang10.ID_ABGANG AS ABGANG_10_ID,
abgang10.NUMMER_ABGANG AS ABGANG_10_NUMMER,
abgang10.NUMMER_ANLAGE AS ABGANG_10_ANLAGE,

abgang11.ID_ABGANG AS ABGANG_11_ID,
abgang11.NUMMER_ABGANG AS ABGANG_11_NUMMER,
abgang11.NUMMER_ANLAGE AS ABGANG_11_ANLAGE,

abgang12.ID_ABGANG AS ABGANG_12_ID,
abgang12.NUMMER_ABGANG AS ABGANG_12_NUMMER,
abgang12.NUMMER_ANLAGE AS ABGANG_12_ANLAGE,

abgang13.ID_ABGANG AS ABGANG_13_ID,
abgang13.NUMMER_ABGANG AS ABGANG_13_NUMMER,
abgang13.NUMMER_ANLAGE AS ABGANG_13_ANLAGE,

abgang14.ID_ABGANG AS ABGANG_14_ID,
abgang14.NUMMER_ABGANG AS ABGANG_14_NUMMER,
abgang14.NUMMER_ANLAGE AS ABGANG_14_ANLAGE,

abgang15.ID_ABGANG AS ABGANG_15_ID,
abgang15.NUMMER_ABGANG AS ABGANG_15_NUMMER,
abgang15.NUMMER_ANLAGE AS ABGANG_15_ANLAGE,

abgang16.ID_ABGANG AS ABGANG_16_ID,
abgang16.NUMMER_ABGANG AS ABGANG_16_NUMMER,
abgang16.NUMMER_ANLAGE AS ABGANG_16_ANLAGE,

abgang17.ID_ABGANG AS ABGANG_17_ID,
abgang17.NUMMER_ABGANG AS ABGANG_17_NUMMER,
abgang17.NUMMER_ANLAGE AS ABGANG_17_ANLAGE,

abgang18.ID_ABGANG AS ABGANG_18_ID,
abgang18.NUMMER_ABGANG AS ABGANG_18_NUMMER,
abgang18.NUMMER_ANLAGE AS ABGANG_18_ANLAGE,

abgang19.ID_ABGANG AS ABGANG_19_ID,
abgang19.NUMMER_ABGANG AS ABGANG_19_NUMMER,
abgang19.NUMMER_ANLAGE AS ABGANG_19_ANLAGE,

abgang20.ID_ABGANG AS ABGANG_20_ID,
abgang20.NUMMER_ABGANG AS ABGANG_20_NUMMER,
abgang20.NUMMER_ANLAGE AS ABGANG_20_ANLAGE,

abgang21.ID_ABGANG AS ABGANG_21_ID,
abgang21.NUMMER_ABGANG AS ABGANG_21_NUMMER,
abgang21.NUMMER_ANLAGE AS ABGANG_21_ANLAGE,

abgang22.ID_ABGANG AS ABGANG_22_ID,
abgang22.NUMMER_ABGANG AS ABGANG_22_NUMMER,
abgang22.NUMMER_ANLAGE AS ABGANG_22_ANLAGE,

abgang23.ID_ABGANG AS ABGANG_23_ID,
abgang23.NUMMER_ABGANG AS ABGANG_23_NUMMER,
abgang23.NUMMER_ANLAGE AS ABGANG_23_ANLAGE,

abgang24.ID_ABGANG AS ABGANG_24_ID,
abgang24.NUMMER_ABGANG AS ABGANG_24_NUMMER,
abgang24.NUMMER_ANLAGE AS ABGANG_24_ANLAGE,

abgang25.ID_ABGANG AS ABGANG_25_ID,
abgang25.NUMMER_ABGANG AS ABGANG_25_NUMMER,
abgang25.NUMMER_ANLAGE AS ABGANG_25_ANLAGE,

abgang26.ID_ABGANG AS ABGANG_26_ID,
abgang26.NUMMER_ABGANG AS ABGANG_26_NUMMER,
abgang26.NUMMER_ANLAGE AS ABGANG_26_ANLAGE,

abgang27.ID_ABGANG AS ABGANG_27_ID,
abgang27.NUMMER_ABGANG AS ABGANG_27_NUMMER,
abgang27.NUMMER_ANLAGE AS ABGANG_27_ANLAGE,

abgang28.ID_ABGANG AS ABGANG_28_ID,
abgang28.NUMMER_ABGANG AS ABGANG_28_NUMMER,
abgang28.NUMMER_ANLAGE AS ABGANG_28_ANLAGE,

abgang29.ID_ABGANG AS ABGANG_29_ID,
abgang29.NUMMER_ABGANG AS ABGANG_29_NUMMER,
abgang29.NUMMER_ANLAGE AS ABGANG_29_ANLAGE,

abgang30.ID_ABGANG AS ABGANG_30_ID,
abgang30.NUMMER_ABGANG AS ABGANG_30_NUMMER,
abgang30.NUMMER_ANLAGE AS ABGANG_30_ANLAGE,

anlage01.ID_ANLAGE AS ANLAGE_01_ID,
anlage02.ID_ANLAGE AS ANLAGE_02_ID,
anlage03.ID_ANLAGE AS ANLAGE_03_ID,
anlage04.ID_ANLAGE AS ANLAGE_04_ID,
anlage05.ID_ANLAGE AS ANLAGE_05_ID,
anlage06.ID_ANLAGE AS ANLAGE_06_ID,
anlage07.ID_ANLAGE AS ANLAGE_07_ID,
anlage08.ID_ANLAGE AS ANLAGE_08_ID,
anlage09.ID_ANLAGE AS ANLAGE_09_ID,
anlage10.ID_ANLAGE AS ANLAGE_10_ID

FROM
T_STROM_STAT_INSPEKTION i
LEFT JOIN V_STROM_UST_MS_NS ust ON ust.ID = i.ID_STATION
LEFT JOIN V_GESAMT abgang01 ON TRIM(TO_CHAR(abgang01.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(abgang01.FeldName) = 'NSABGANG_01'
LEFT JOIN V_GESAMT abgang02 ON TRIM(TO_CHAR(abgang02.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(abgang02.FeldName) = 'NSABGANG_02'
LEFT JOIN V_GESAMT abgang03 ON TRIM(TO_CHAR(abgang03.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(abgang03.FeldName) = 'NSABGANG_03'
LEFT JOIN V_GESAMT abgang04 ON TRIM(TO_CHAR(abgang04.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(abgang04.FeldName) = 'NSABGANG_04'
LEFT JOIN V_GESAMT abgang05 ON TRIM(TO_CHAR(abgang05.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(abgang05.FeldName) = 'NSABGANG_05'
LEFT JOIN V_GESAMT abgang06 ON TRIM(TO_CHAR(abgang06.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(abgang06.FeldName) = 'NSABGANG_06'
LEFT JOIN V_GESAMT abgang07 ON TRIM(TO_CHAR(abgang07.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(abgang07.FeldName) = 'NSABGANG_07'
LEFT JOIN V_GESAMT abgang08 ON TRIM(TO_CHAR(abgang08.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(abgang08.FeldName) = 'NSABGANG_08'
LEFT JOIN V_GESAMT abgang09 ON TRIM(TO_CHAR(abgang09.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(abgang09.FeldName) = 'NSABGANG_09'
LEFT JOIN V_GESAMT abgang10 ON TRIM(TO_CHAR(abgang10.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(abgang10.FeldName) = 'NSABGANG_10'
LEFT JOIN V_GESAMT abgang11 ON TRIM(TO_CHAR(abgang11.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(abgang11.FeldName) = 'NSABGANG_11'
LEFT JOIN V_GESAMT abgang12 ON TRIM(TO_CHAR(abgang12.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(abgang12.FeldName) = 'NSABGANG_12'
LEFT JOIN V_GESAMT abgang13 ON TRIM(TO_CHAR(abgang13.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(abgang13.FeldName) = 'NSABGANG_13'
LEFT JOIN V_GESAMT abgang14 ON TRIM(TO_CHAR(abgang14.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(abgang14.FeldName) = 'NSABGANG_14'
LEFT JOIN V_GESAMT abgang15 ON TRIM(TO_CHAR(abgang15.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(abgang15.FeldName) = 'NSABGANG_15'
LEFT JOIN V_GESAMT abgang16 ON TRIM(TO_CHAR(abgang16.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(abgang16.FeldName) = 'NSABGANG_16'
LEFT JOIN V_GESAMT abgang17 ON TRIM(TO_CHAR(abgang17.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(abgang17.FeldName) = 'NSABGANG_17'
LEFT JOIN V_GESAMT abgang18 ON TRIM(TO_CHAR(abgang18.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(abgang18.FeldName) = 'NSABGANG_18'
LEFT JOIN V_GESAMT abgang19 ON TRIM(TO_CHAR(abgang19.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(abgang19.FeldName) = 'NSABGANG_19'
LEFT JOIN V_GESAMT abgang20 ON TRIM(TO_CHAR(abgang20.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(abgang20.FeldName) = 'NSABGANG_20'
LEFT JOIN V_GESAMT abgang21 ON TRIM(TO_CHAR(abgang21.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(abgang21.FeldName) = 'NSABGANG_21'
LEFT JOIN V_GESAMT abgang22 ON TRIM(TO_CHAR(abgang22.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(abgang22.FeldName) = 'NSABGANG_22'
LEFT JOIN V_GESAMT abgang23 ON TRIM(TO_CHAR(abgang23.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(abgang23.FeldName) = 'NSABGANG_23'
LEFT JOIN V_GESAMT abgang24 ON TRIM(TO_CHAR(abgang24.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(abgang24.FeldName) = 'NSABGANG_24'
LEFT JOIN V_GESAMT abgang25 ON TRIM(TO_CHAR(abgang25.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(abgang25.FeldName) = 'NSABGANG_25'
LEFT JOIN V_GESAMT abgang26 ON TRIM(TO_CHAR(abgang26.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(abgang26.FeldName) = 'NSABGANG_26'
LEFT JOIN V_GESAMT abgang27 ON TRIM(TO_CHAR(abgang27.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(abgang27.FeldName) = 'NSABGANG_27'
LEFT JOIN V_GESAMT abgang28 ON TRIM(TO_CHAR(abgang28.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(abgang28.FeldName) = 'NSABGANG_28'
LEFT JOIN V_GESAMT abgang29 ON TRIM(TO_CHAR(abgang29.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(abgang29.FeldName) = 'NSABGANG_29'
LEFT JOIN V_GESAMT abgang30 ON TRIM(TO_CHAR(abgang30.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(abgang30.FeldName) = 'NSABGANG_30'
LEFT JOIN V_GESAMT anlage01 ON TRIM(TO_CHAR(anlage01.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(anlage01.FeldName) = 'NSANLAGE_01'
LEFT JOIN V_GESAMT anlage02 ON TRIM(TO_CHAR(anlage02.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(anlage02.FeldName) = 'NSANLAGE_02'
LEFT JOIN V_GESAMT anlage03 ON TRIM(TO_CHAR(anlage03.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(anlage03.FeldName) = 'NSANLAGE_03'
LEFT JOIN V_GESAMT anlage04 ON TRIM(TO_CHAR(anlage04.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(anlage04.FeldName) = 'NSANLAGE_04'
LEFT JOIN V_GESAMT anlage05 ON TRIM(TO_CHAR(anlage05.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(anlage05.FeldName) = 'NSANLAGE_05'
LEFT JOIN V_GESAMT anlage06 ON TRIM(TO_CHAR(anlage06.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(anlage06.FeldName) = 'NSANLAGE_06'
LEFT JOIN V_GESAMT anlage07 ON TRIM(TO_CHAR(anlage07.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(anlage07.FeldName) = 'NSANLAGE_07'
LEFT JOIN V_GESAMT anlage08 ON TRIM(TO_CHAR(anlage08.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(anlage08.FeldName) = 'NSANLAGE_08'
LEFT JOIN V_GESAMT anlage09 ON TRIM(TO_CHAR(anlage09.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(anlage09.FeldName) = 'NSANLAGE_09'
LEFT JOIN V_GESAMT anlage10 ON TRIM(TO_CHAR(anlage10.ObjektId)) = TRIM(TO_CHAR(i.ID_STATION)) AND TRIM(anlage10.FeldName) = 'NSANLAGE_10'


WHERE
i.UEBERNAHMEDATUM IS NULL
AND
(
i.NSANLAGE_SCHLEPPZEIGER_01 IS NOT NULL OR
i.NSANLAGE_SCHLEPPZEIGER_02 IS NOT NULL OR
i.NSANLAGE_SCHLEPPZEIGER_03 IS NOT NULL OR
i.NSANLAGE_SCHLEPPZEIGER_04 IS NOT NULL OR
i.NSANLAGE_SCHLEPPZEIGER_05 IS NOT NULL OR
i.NSANLAGE_SCHLEPPZEIGER_06 IS NOT NULL OR
i.NSANLAGE_SCHLEPPZEIGER_07 IS NOT NULL OR
i.NSANLAGE_SCHLEPPZEIGER_08 IS NOT NULL OR
i.NSANLAGE_SCHLEPPZEIGER_09 IS NOT NULL OR
i.NSANLAGE_SCHLEPPZEIGER_10 IS NOT NULL OR
i.NSANLAGE_SCHLEPPZEIGER_11 IS NOT NULL OR
i.NSANLAGE_SCHLEPPZEIGER_12 IS NOT NULL OR
i.NSANLAGE_SCHLEPPZEIGER_13 IS NOT NULL OR
i.NSANLAGE_SCHLEPPZEIGER_14 IS NOT NULL OR
i.NSANLAGE_SCHLEPPZEIGER_15 IS NOT NULL OR
i.NSANLAGE_SCHLEPPZEIGER_16 IS NOT NULL OR
i.NSANLAGE_SCHLEPPZEIGER_17 IS NOT NULL OR
i.NSANLAGE_SCHLEPPZEIGER_18 IS NOT NULL OR
i.NSANLAGE_SCHLEPPZEIGER_19 IS NOT NULL OR
i.NSANLAGE_SCHLEPPZEIGER_20 IS NOT NULL OR
i.NSANLAGE_SCHLEPPZEIGER_21 IS NOT NULL OR
i.NSANLAGE_SCHLEPPZEIGER_22 IS NOT NULL OR
i.NSANLAGE_SCHLEPPZEIGER_23 IS NOT NULL OR
i.NSANLAGE_SCHLEPPZEIGER_24 IS NOT NULL OR
i.NSANLAGE_SCHLEPPZEIGER_25 IS NOT NULL OR
i.NSANLAGE_SCHLEPPZEIGER_26 IS NOT NULL OR
i.NSANLAGE_SCHLEPPZEIGER_27 IS NOT NULL OR
i.NSANLAGE_SCHLEPPZEIGER_28 IS NOT NULL OR
i.NSANLAGE_SCHLEPPZEIGER_29 IS NOT NULL OR
i.NSANLAGE_SCHLEPPZEIGER_30 IS NOT NULL OR
i.NSANLAGE_LASTMESS_01 IS NOT NULL OR
i.NSANLAGE_LASTMESS_02 IS NOT NULL OR
i.NSANLAGE_LASTMESS_03 IS NOT NULL OR
i.NSANLAGE_LASTMESS_04 IS NOT NULL OR
i.NSANLAGE_LASTMESS_05 IS NOT NULL OR
i.NSANLAGE_LASTMESS_06 IS NOT NULL OR
i.NSANLAGE_LASTMESS_07 IS NOT NULL OR
i.NSANLAGE_LASTMESS_08 IS NOT NULL OR
i.NSANLAGE_LASTMESS_09 IS NOT NULL OR
i.NSANLAGE_LASTMESS_10 IS NOT NULL OR
i.NSABGAENGE_REPEATER_01 IS NOT NULL OR
i.NSABGAENGE_REPEATER_02 IS NOT NULL OR
i.NSABGAENGE_REPEATER_03 IS NOT NULL OR
i.NSABGAENGE_REPEATER_04 IS NOT NULL OR
i.NSABGAENGE_REPEATER_05 IS NOT NULL OR
i.NSABGAENGE_REPEATER_06 IS NOT NULL OR
i.NSABGAENGE_REPEATER_07 IS NOT NULL OR
i.NSABGAENGE_REPEATER_08 IS NOT NULL OR
i.NSABGAENGE_REPEATER_09 IS NOT NULL OR
i.NSABGAENGE_REPEATER_10 IS NOT NULL OR
i.NSABGAENGE_REPEATER_11 IS NOT NULL OR
i.NSABGAENGE_REPEATER_12 IS NOT NULL OR
i.NSABGAENGE_REPEATER_13 IS NOT NULL OR
i.NSABGAENGE_REPEATER_14 IS NOT NULL OR
i.NSABGAENGE_REPEATER_15 IS NOT NULL OR
i.NSABGAENGE_REPEATER_16 IS NOT NULL OR
i.NSABGAENGE_REPEATER_17 IS NOT NULL OR
i.NSABGAENGE_REPEATER_18 IS NOT NULL OR
i.NSABGAENGE_REPEATER_19 IS NOT NULL OR
i.NSABGAENGE_REPEATER_20 IS NOT NULL OR
i.NSABGAENGE_REPEATER_21 IS NOT NULL OR
i.NSABGAENGE_REPEATER_22 IS NOT NULL OR
i.NSABGAENGE_REPEATER_23 IS NOT NULL OR
i.NSABGAENGE_REPEATER_24 IS NOT NULL OR
i.NSABGAENGE_REPEATER_25 IS NOT NULL OR
i.NSABGAENGE_REPEATER_26 IS NOT NULL OR
i.NSABGAENGE_REPEATER_27 IS NOT NULL OR
i.NSABGAENGE_REPEATER_28 IS NOT NULL OR
i.NSABGAENGE_REPEATER_29 IS NOT NULL OR
i.NSABGAENGE_REPEATER_30 IS NOT NULL OR
i.NSABGAENGE_MAC_ADRESSE_01 IS NOT NULL OR
i.NSABGAENGE_MAC_ADRESSE_02 IS NOT NULL OR
i.NSABGAENGE_MAC_ADRESSE_03 IS NOT NULL OR
i.NSABGAENGE_MAC_ADRESSE_04 IS NOT NULL OR
i.NSABGAENGE_MAC_ADRESSE_05 IS NOT NULL OR
i.NSABGAENGE_MAC_ADRESSE_06 IS NOT NULL OR
i.NSABGAENGE_MAC_ADRESSE_07 IS NOT NULL OR
i.NSABGAENGE_MAC_ADRESSE_08 IS NOT NULL OR
i.NSABGAENGE_MAC_ADRESSE_09 IS NOT NULL OR
i.NSABGAENGE_MAC_ADRESSE_10 IS NOT NULL OR
i.NSABGAENGE_MAC_ADRESSE_11 IS NOT NULL OR
i.NSABGAENGE_MAC_ADRESSE_12 IS NOT NULL OR
i.NSABGAENGE_MAC_ADRESSE_13 IS NOT NULL OR
i.NSABGAENGE_MAC_ADRESSE_14 IS NOT NULL OR
i.NSABGAENGE_MAC_ADRESSE_15 IS NOT NULL OR
i.NSABGAENGE_MAC_ADRESSE_16 IS NOT NULL OR
i.NSABGAENGE_MAC_ADRESSE_17 IS NOT NULL OR
i.NSABGAENGE_MAC_ADRESSE_18 IS NOT NULL OR
i.NSABGAENGE_MAC_ADRESSE_19 IS NOT NULL OR
i.NSABGAENGE_MAC_ADRESSE_20 IS NOT NULL OR
i.NSABGAENGE_MAC_ADRESSE_21 IS NOT NULL OR
i.NSABGAENGE_MAC_ADRESSE_22 IS NOT NULL OR
i.NSABGAENGE_MAC_ADRESSE_23 IS NOT NULL OR
i.NSABGAENGE_MAC_ADRESSE_24 IS NOT NULL OR
i.NSABGAENGE_MAC_ADRESSE_25 IS NOT NULL OR
i.NSABGAENGE_MAC_ADRESSE_26 IS NOT NULL OR
i.NSABGAENGE_MAC_ADRESSE_27 IS NOT NULL OR
i.NSABGAENGE_MAC_ADRESSE_28 IS NOT NULL OR
i.NSABGAENGE_MAC_ADRESSE_29 IS NOT NULL OR
i.NSABGAENGE_MAC_ADRESSE_30 IS NOT NULL
)
ORDER BY
i.DATUM
";
                      // The query text contains no placeholder, so m_ZielTabelle leaves it
                      // unchanged. Any literal brace later written into the SQL has to be doubled,
                      // or string.Format throws a FormatException.
                      SQLIns = string.Format(SQLIns, m_ZielTabelle);
                // V_GESAMT gives every Abgang a FeldName 'NSABGANG_nn' taken from its rank, and
                // every Anlage a FeldName 'NSANLAGE_nn' taken from V_ANLAGEN. TO_CHAR(RN, '00')
                // adds a leading sign space that TRIM removes, so rank 5 becomes ' 05' and then
                // 'NSABGANG_05'. Each of the forty joins on V_GESAMT picks one slot for the
                // inspection's station. A station with seven Abgänge therefore fills slots 01 to
                // 07 and leaves 08 to 30 NULL. No join reads Abgang ranks above 30 or Anlage ranks
                // above 10.
                if (!m_DB.SQLAbfrage(SQLIns))
                {
                    // The query text is joined into the format string itself, so it must contain
                    // no braces for this warning to be formatted.
                    if (m_Log != null)
                      m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("      \t  Daten einlesen fehlgeschlagen! SQL: " + SQLIns));
                    // Closes any reader the failed call left open before leaving; the null check
                    // covers the case where no reader exists.
                    if (m_DB.Reader != null)
                      m_DB.Reader.Close();
                    // The early return leaves m_Inspektionen as the empty list created above.
                    // Callers tell a failed query from an empty result only by this false, since
                    // the list looks the same in both cases.
                    return false;
                }
                // HasRows separates the empty result, handled in the else branch, from the reading
                // loop. A result with rows is read completely before any document query starts.
                if (m_DB.Reader.HasRows)
                {
                    // Rows arrive in ascending i.DATUM order, and m_Inspektionen keeps that order.
                    // The ORDER BY names the table column i.DATUM and not the 'DD.MM.YYYY' text
                    // alias, so the sort is chronological; sorting that text would order by day of
                    // month first.
                    while (m_DB.Reader.Read())
                    {
                        // ROW_NUMBER makes RN unique within each station, so each slot join
                        // normally adds at most one row and each result row is one inspection. If
                        // two V_GESAMT rows shared a station and FeldName, the inspection would
                        // appear twice here, as two objects with the same GUID.
                        Inspektion objsw = new Inspektion();
                        // Each assignment is tied to a SELECT column or alias by its name string.
                        // Renaming a column in the query without changing the matching string here
                        // makes the lookup fail at run time. A NULL column comes back as DBNull,
                        // whose ToString gives an empty string, so every field ends up a string
                        // and never null. The GUID read here is the value the document query
                        // filters on later.
                        objsw.m_IdGuid = m_DB.Reader["ID_GUID"].ToString().Trim();
                        // ID_STATION is the value every slot join compares against. The query
                        // turns both it and V_GESAMT.ObjektId into trimmed text before comparing,
                        // so a numeric station id and its text form still match.
                        objsw.m_IdStation = m_DB.Reader["ID_STATION"].ToString().Trim();
                        // NUMMER comes from V_STROM_UST_MS_NS through a LEFT JOIN. An inspection
                        // whose station has no row there is still loaded, with an empty m_Nummer,
                        // and the document paths built later then show an empty station label.
                        objsw.m_Nummer = m_DB.Reader["NUMMER"].ToString().Trim();
                        // DATUM already arrives as 'DD.MM.YYYY' text from TO_CHAR, so Trim is the
                        // only processing and no culture-dependent date formatting happens in C#.
                        objsw.m_Datum = m_DB.Reader["DATUM"].ToString().Trim();
                        // The WHERE clause does not test PRUEFER, so this field can be empty for a
                        // loaded inspection.
                        objsw.m_Pruefer = m_DB.Reader["PRUEFER"].ToString().Trim();
                        // The thirty Schleppzeiger, ten Lastmess, thirty Repeater and thirty MAC
                        // columns are loaded here and also tested in the WHERE clause. An
                        // inspection is returned only when at least one of these hundred columns
                        // is not NULL and its UEBERNAHMEDATUM is NULL. An inspection with none of
                        // them set is never read.
                        objsw.m_Schleppzeigermessung01 = m_DB.Reader["NSANLAGE_SCHLEPPZEIGER_01"].ToString().Trim();
                        objsw.m_Schleppzeigermessung02 = m_DB.Reader["NSANLAGE_SCHLEPPZEIGER_02"].ToString().Trim();
                        objsw.m_Schleppzeigermessung03 = m_DB.Reader["NSANLAGE_SCHLEPPZEIGER_03"].ToString().Trim();
                        objsw.m_Schleppzeigermessung04 = m_DB.Reader["NSANLAGE_SCHLEPPZEIGER_04"].ToString().Trim();
                        objsw.m_Schleppzeigermessung05 = m_DB.Reader["NSANLAGE_SCHLEPPZEIGER_05"].ToString().Trim();
                        objsw.m_Schleppzeigermessung06 = m_DB.Reader["NSANLAGE_SCHLEPPZEIGER_06"].ToString().Trim();
                        objsw.m_Schleppzeigermessung07 = m_DB.Reader["NSANLAGE_SCHLEPPZEIGER_07"].ToString().Trim();
                        objsw.m_Schleppzeigermessung08 = m_DB.Reader["NSANLAGE_SCHLEPPZEIGER_08"].ToString().Trim();
                        objsw.m_Schleppzeigermessung09 = m_DB.Reader["NSANLAGE_SCHLEPPZEIGER_09"].ToString().Trim();
                        objsw.m_Schleppzeigermessung10 = m_DB.Reader["NSANLAGE_SCHLEPPZEIGER_10"].ToString().Trim();
                        objsw.m_Schleppzeigermessung11 = m_DB.Reader["NSANLAGE_SCHLEPPZEIGER_11"].ToString().Trim();
                        objsw.m_Schleppzeigermessung12 = m_DB.Reader["NSANLAGE_SCHLEPPZEIGER_12"].ToString().Trim();
                        objsw.m_Schleppzeigermessung13 = m_DB.Reader["NSANLAGE_SCHLEPPZEIGER_13"].ToString().Trim();
                        objsw.m_Schleppzeigermessung14 = m_DB.Reader["NSANLAGE_SCHLEPPZEIGER_14"].ToString().Trim();
                        objsw.m_Schleppzeigermessung15 = m_DB.Reader["NSANLAGE_SCHLEPPZEIGER_15"].ToString().Trim();
                        objsw.m_Schleppzeigermessung16 = m_DB.Reader["NSANLAGE_SCHLEPPZEIGER_16"].ToString().Trim();
                        objsw.m_Schleppzeigermessung17 = m_DB.Reader["NSANLAGE_SCHLEPPZEIGER_17"].ToString().Trim();
                        objsw.m_Schleppzeigermessung18 = m_DB.Reader["NSANLAGE_SCHLEPPZEIGER_18"].ToString().Trim();
                        objsw.m_Schleppzeigermessung19 = m_DB.Reader["NSANLAGE_SCHLEPPZEIGER_19"].ToString().Trim();
                        objsw.m_Schleppzeigermessung20 = m_DB.Reader["NSANLAGE_SCHLEPPZEIGER_20"].ToString().Trim();
                        objsw.m_Schleppzeigermessung21 = m_DB.Reader["NSANLAGE_SCHLEPPZEIGER_21"].ToString().Trim();
                        objsw.m_Schleppzeigermessung22 = m_DB.Reader["NSANLAGE_SCHLEPPZEIGER_22"].ToString().Trim();
                        objsw.m_Schleppzeigermessung23 = m_DB.Reader["NSANLAGE_SCHLEPPZEIGER_23"].ToString().Trim();
                        objsw.m_Schleppzeigermessung24 = m_DB.Reader["NSANLAGE_SCHLEPPZEIGER_24"].ToString().Trim();
                        objsw.m_Schleppzeigermessung25 = m_DB.Reader["NSANLAGE_SCHLEPPZEIGER_25"].ToString().Trim();
                        objsw.m_Schleppzeigermessung26 = m_DB.Reader["NSANLAGE_SCHLEPPZEIGER_26"].ToString().Trim();
                        objsw.m_Schleppzeigermessung27 = m_DB.Reader["NSANLAGE_SCHLEPPZEIGER_27"].ToString().Trim();
                        objsw.m_Schleppzeigermessung28 = m_DB.Reader["NSANLAGE_SCHLEPPZEIGER_28"].ToString().Trim();
                        objsw.m_Schleppzeigermessung29 = m_DB.Reader["NSANLAGE_SCHLEPPZEIGER_29"].ToString().Trim();
                        objsw.m_Schleppzeigermessung30 = m_DB.Reader["NSANLAGE_SCHLEPPZEIGER_30"].ToString().Trim();
                        // Lastmessung has ten columns, against thirty for each of the other
                        // measurement groups. Nothing in this method links these indices to the
                        // Abgang or Anlage slots.
                        objsw.m_Lastmessung01 = m_DB.Reader["NSANLAGE_LASTMESS_01"].ToString().Trim();
                        objsw.m_Lastmessung02 = m_DB.Reader["NSANLAGE_LASTMESS_02"].ToString().Trim();
                        objsw.m_Lastmessung03 = m_DB.Reader["NSANLAGE_LASTMESS_03"].ToString().Trim();
                        objsw.m_Lastmessung04 = m_DB.Reader["NSANLAGE_LASTMESS_04"].ToString().Trim();
                        objsw.m_Lastmessung05 = m_DB.Reader["NSANLAGE_LASTMESS_05"].ToString().Trim();
                        objsw.m_Lastmessung06 = m_DB.Reader["NSANLAGE_LASTMESS_06"].ToString().Trim();
                        objsw.m_Lastmessung07 = m_DB.Reader["NSANLAGE_LASTMESS_07"].ToString().Trim();
                        objsw.m_Lastmessung08 = m_DB.Reader["NSANLAGE_LASTMESS_08"].ToString().Trim();
                        objsw.m_Lastmessung09 = m_DB.Reader["NSANLAGE_LASTMESS_09"].ToString().Trim();
                        objsw.m_Lastmessung10 = m_DB.Reader["NSANLAGE_LASTMESS_10"].ToString().Trim();
                        // The nn suffix is taken from the inspection table's column name as
                        // stored; no reordering or renumbering happens in C#.
                        objsw.m_Repeater01 = m_DB.Reader["NSABGAENGE_REPEATER_01"].ToString().Trim();
                        objsw.m_Repeater02 = m_DB.Reader["NSABGAENGE_REPEATER_02"].ToString().Trim();
                        objsw.m_Repeater03 = m_DB.Reader["NSABGAENGE_REPEATER_03"].ToString().Trim();
                        objsw.m_Repeater04 = m_DB.Reader["NSABGAENGE_REPEATER_04"].ToString().Trim();
                        objsw.m_Repeater05 = m_DB.Reader["NSABGAENGE_REPEATER_05"].ToString().Trim();
                        objsw.m_Repeater06 = m_DB.Reader["NSABGAENGE_REPEATER_06"].ToString().Trim();
                        objsw.m_Repeater07 = m_DB.Reader["NSABGAENGE_REPEATER_07"].ToString().Trim();
                        objsw.m_Repeater08 = m_DB.Reader["NSABGAENGE_REPEATER_08"].ToString().Trim();
                        objsw.m_Repeater09 = m_DB.Reader["NSABGAENGE_REPEATER_09"].ToString().Trim();
                        objsw.m_Repeater10 = m_DB.Reader["NSABGAENGE_REPEATER_10"].ToString().Trim();
                        objsw.m_Repeater11 = m_DB.Reader["NSABGAENGE_REPEATER_11"].ToString().Trim();
                        objsw.m_Repeater12 = m_DB.Reader["NSABGAENGE_REPEATER_12"].ToString().Trim();
                        objsw.m_Repeater13 = m_DB.Reader["NSABGAENGE_REPEATER_13"].ToString().Trim();
                        objsw.m_Repeater14 = m_DB.Reader["NSABGAENGE_REPEATER_14"].ToString().Trim();
                        objsw.m_Repeater15 = m_DB.Reader["NSABGAENGE_REPEATER_15"].ToString().Trim();
                        objsw.m_Repeater16 = m_DB.Reader["NSABGAENGE_REPEATER_16"].ToString().Trim();
                        objsw.m_Repeater17 = m_DB.Reader["NSABGAENGE_REPEATER_17"].ToString().Trim();
                        objsw.m_Repeater18 = m_DB.Reader["NSABGAENGE_REPEATER_18"].ToString().Trim();
                        objsw.m_Repeater19 = m_DB.Reader["NSABGAENGE_REPEATER_19"].ToString().Trim();
                        objsw.m_Repeater20 = m_DB.Reader["NSABGAENGE_REPEATER_20"].ToString().Trim();
                        objsw.m_Repeater21 = m_DB.Reader["NSABGAENGE_REPEATER_21"].ToString().Trim();
                        objsw.m_Repeater22 = m_DB.Reader["NSABGAENGE_REPEATER_22"].ToString().Trim();
                        objsw.m_Repeater23 = m_DB.Reader["NSABGAENGE_REPEATER_23"].ToString().Trim();
                        objsw.m_Repeater24 = m_DB.Reader["NSABGAENGE_REPEATER_24"].ToString().Trim();
                        objsw.m_Repeater25 = m_DB.Reader["NSABGAENGE_REPEATER_25"].ToString().Trim();
                        objsw.m_Repeater26 = m_DB.Reader["NSABGAENGE_REPEATER_26"].ToString().Trim();
                        objsw.m_Repeater27 = m_DB.Reader["NSABGAENGE_REPEATER_27"].ToString().Trim();
                        objsw.m_Repeater28 = m_DB.Reader["NSABGAENGE_REPEATER_28"].ToString().Trim();
                        objsw.m_Repeater29 = m_DB.Reader["NSABGAENGE_REPEATER_29"].ToString().Trim();
                        objsw.m_Repeater30 = m_DB.Reader["NSABGAENGE_REPEATER_30"].ToString().Trim();
                        // MAC address text is only trimmed. Its format is neither checked nor
                        // normalized here, so the stored value reaches the Inspektion unchanged
                        // apart from outer whitespace.
                        objsw.m_MACAdresse01 = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_01"].ToString().Trim();
                        objsw.m_MACAdresse02 = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_02"].ToString().Trim();
                        objsw.m_MACAdresse03 = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_03"].ToString().Trim();
                        objsw.m_MACAdresse04 = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_04"].ToString().Trim();
                        objsw.m_MACAdresse05 = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_05"].ToString().Trim();
                        objsw.m_MACAdresse06 = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_06"].ToString().Trim();
                        objsw.m_MACAdresse07 = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_07"].ToString().Trim();
                        objsw.m_MACAdresse08 = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_08"].ToString().Trim();
                        objsw.m_MACAdresse09 = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_09"].ToString().Trim();
                        objsw.m_MACAdresse10 = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_10"].ToString().Trim();
                        objsw.m_MACAdresse11 = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_11"].ToString().Trim();
                        objsw.m_MACAdresse12 = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_12"].ToString().Trim();
                        objsw.m_MACAdresse13 = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_13"].ToString().Trim();
                        objsw.m_MACAdresse14 = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_14"].ToString().Trim();
                        objsw.m_MACAdresse15 = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_15"].ToString().Trim();
                        objsw.m_MACAdresse16 = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_16"].ToString().Trim();
                        objsw.m_MACAdresse17 = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_17"].ToString().Trim();
                        objsw.m_MACAdresse18 = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_18"].ToString().Trim();
                        objsw.m_MACAdresse19 = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_19"].ToString().Trim();
                        objsw.m_MACAdresse20 = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_20"].ToString().Trim();
                        objsw.m_MACAdresse21 = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_21"].ToString().Trim();
                        objsw.m_MACAdresse22 = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_22"].ToString().Trim();
                        objsw.m_MACAdresse23 = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_23"].ToString().Trim();
                        objsw.m_MACAdresse24 = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_24"].ToString().Trim();
                        objsw.m_MACAdresse25 = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_25"].ToString().Trim();
                        objsw.m_MACAdresse26 = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_26"].ToString().Trim();
                        objsw.m_MACAdresse27 = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_27"].ToString().Trim();
                        objsw.m_MACAdresse28 = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_28"].ToString().Trim();
                        objsw.m_MACAdresse29 = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_29"].ToString().Trim();
                        objsw.m_MACAdresse30 = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_30"].ToString().Trim();
                        // ABGANG_nn_ID is the ID of the Abgang ranked nn in the inspection's
                        // station, taken from the join on FeldName 'NSABGANG_nn'. For a station
                        // with three Abgänge, m_IdAbgang01 to 03 receive IDs and 04 to 30 are
                        // empty strings. These IDs later become document keys, chosen by the
                        // 'Abgang nn' Bemerkung of each document.
                        objsw.m_IdAbgang01 = m_DB.Reader["ABGANG_01_ID"].ToString().Trim();
                        objsw.m_IdAbgang02 = m_DB.Reader["ABGANG_02_ID"].ToString().Trim();
                        objsw.m_IdAbgang03 = m_DB.Reader["ABGANG_03_ID"].ToString().Trim();
                        objsw.m_IdAbgang04 = m_DB.Reader["ABGANG_04_ID"].ToString().Trim();
                        objsw.m_IdAbgang05 = m_DB.Reader["ABGANG_05_ID"].ToString().Trim();
                        objsw.m_IdAbgang06 = m_DB.Reader["ABGANG_06_ID"].ToString().Trim();
                        objsw.m_IdAbgang07 = m_DB.Reader["ABGANG_07_ID"].ToString().Trim();
                        objsw.m_IdAbgang08 = m_DB.Reader["ABGANG_08_ID"].ToString().Trim();
                        objsw.m_IdAbgang09 = m_DB.Reader["ABGANG_09_ID"].ToString().Trim();
                        objsw.m_IdAbgang10 = m_DB.Reader["ABGANG_10_ID"].ToString().Trim();
                        objsw.m_IdAbgang11 = m_DB.Reader["ABGANG_11_ID"].ToString().Trim();
                        objsw.m_IdAbgang12 = m_DB.Reader["ABGANG_12_ID"].ToString().Trim();
                        objsw.m_IdAbgang13 = m_DB.Reader["ABGANG_13_ID"].ToString().Trim();
                        objsw.m_IdAbgang14 = m_DB.Reader["ABGANG_14_ID"].ToString().Trim();
                        objsw.m_IdAbgang15 = m_DB.Reader["ABGANG_15_ID"].ToString().Trim();
                        objsw.m_IdAbgang16 = m_DB.Reader["ABGANG_16_ID"].ToString().Trim();
                        objsw.m_IdAbgang17 = m_DB.Reader["ABGANG_17_ID"].ToString().Trim();
                        objsw.m_IdAbgang18 = m_DB.Reader["ABGANG_18_ID"].ToString().Trim();
                        objsw.m_IdAbgang19 = m_DB.Reader["ABGANG_19_ID"].ToString().Trim();
                        objsw.m_IdAbgang20 = m_DB.Reader["ABGANG_20_ID"].ToString().Trim();
                        objsw.m_IdAbgang21 = m_DB.Reader["ABGANG_21_ID"].ToString().Trim();
                        objsw.m_IdAbgang22 = m_DB.Reader["ABGANG_22_ID"].ToString().Trim();
                        objsw.m_IdAbgang23 = m_DB.Reader["ABGANG_23_ID"].ToString().Trim();
                        objsw.m_IdAbgang24 = m_DB.Reader["ABGANG_24_ID"].ToString().Trim();
                        objsw.m_IdAbgang25 = m_DB.Reader["ABGANG_25_ID"].ToString().Trim();
                        objsw.m_IdAbgang26 = m_DB.Reader["ABGANG_26_ID"].ToString().Trim();
                        objsw.m_IdAbgang27 = m_DB.Reader["ABGANG_27_ID"].ToString().Trim();
                        objsw.m_IdAbgang28 = m_DB.Reader["ABGANG_28_ID"].ToString().Trim();
                        objsw.m_IdAbgang29 = m_DB.Reader["ABGANG_29_ID"].ToString().Trim();
                        objsw.m_IdAbgang30 = m_DB.Reader["ABGANG_30_ID"].ToString().Trim();
                        // ABGANG_nn_NUMMER is TO_CHAR of the Abgang number. The document label
                        // 'Abgang: …' uses it exactly as read here.
                        objsw.m_NummerAbgang01 = m_DB.Reader["ABGANG_01_NUMMER"].ToString().Trim();
                        objsw.m_NummerAbgang02 = m_DB.Reader["ABGANG_02_NUMMER"].ToString().Trim();
                        objsw.m_NummerAbgang03 = m_DB.Reader["ABGANG_03_NUMMER"].ToString().Trim();
                        objsw.m_NummerAbgang04 = m_DB.Reader["ABGANG_04_NUMMER"].ToString().Trim();
                        objsw.m_NummerAbgang05 = m_DB.Reader["ABGANG_05_NUMMER"].ToString().Trim();
                        objsw.m_NummerAbgang06 = m_DB.Reader["ABGANG_06_NUMMER"].ToString().Trim();
                        objsw.m_NummerAbgang07 = m_DB.Reader["ABGANG_07_NUMMER"].ToString().Trim();
                        objsw.m_NummerAbgang08 = m_DB.Reader["ABGANG_08_NUMMER"].ToString().Trim();
                        objsw.m_NummerAbgang09 = m_DB.Reader["ABGANG_09_NUMMER"].ToString().Trim();
                        objsw.m_NummerAbgang10 = m_DB.Reader["ABGANG_10_NUMMER"].ToString().Trim();
                        objsw.m_NummerAbgang11 = m_DB.Reader["ABGANG_11_NUMMER"].ToString().Trim();
                        objsw.m_NummerAbgang12 = m_DB.Reader["ABGANG_12_NUMMER"].ToString().Trim();
                        objsw.m_NummerAbgang13 = m_DB.Reader["ABGANG_13_NUMMER"].ToString().Trim();
                        objsw.m_NummerAbgang14 = m_DB.Reader["ABGANG_14_NUMMER"].ToString().Trim();
                        objsw.m_NummerAbgang15 = m_DB.Reader["ABGANG_15_NUMMER"].ToString().Trim();
                        objsw.m_NummerAbgang16 = m_DB.Reader["ABGANG_16_NUMMER"].ToString().Trim();
                        objsw.m_NummerAbgang17 = m_DB.Reader["ABGANG_17_NUMMER"].ToString().Trim();
                        objsw.m_NummerAbgang18 = m_DB.Reader["ABGANG_18_NUMMER"].ToString().Trim();
                        objsw.m_NummerAbgang19 = m_DB.Reader["ABGANG_19_NUMMER"].ToString().Trim();
                        objsw.m_NummerAbgang20 = m_DB.Reader["ABGANG_20_NUMMER"].ToString().Trim();
                        objsw.m_NummerAbgang21 = m_DB.Reader["ABGANG_21_NUMMER"].ToString().Trim();
                        objsw.m_NummerAbgang22 = m_DB.Reader["ABGANG_22_NUMMER"].ToString().Trim();
                        objsw.m_NummerAbgang23 = m_DB.Reader["ABGANG_23_NUMMER"].ToString().Trim();
                        objsw.m_NummerAbgang24 = m_DB.Reader["ABGANG_24_NUMMER"].ToString().Trim();
                        objsw.m_NummerAbgang25 = m_DB.Reader["ABGANG_25_NUMMER"].ToString().Trim();
                        objsw.m_NummerAbgang26 = m_DB.Reader["ABGANG_26_NUMMER"].ToString().Trim();
                        objsw.m_NummerAbgang27 = m_DB.Reader["ABGANG_27_NUMMER"].ToString().Trim();
                        objsw.m_NummerAbgang28 = m_DB.Reader["ABGANG_28_NUMMER"].ToString().Trim();
                        objsw.m_NummerAbgang29 = m_DB.Reader["ABGANG_29_NUMMER"].ToString().Trim();
                        objsw.m_NummerAbgang30 = m_DB.Reader["ABGANG_30_NUMMER"].ToString().Trim();
                        // ABGANG_nn_ANLAGE is the number of the Anlage that owns the Abgang in
                        // slot nn, not the Anlage in slot nn. If slots 01 to 04 belong to Anlage
                        // '1' and slots 05 to 07 to Anlage '2', then m_NummerAnlage05 is '2'. The
                        // document path uses this value as its Niederspannungsanlage segment.
                        objsw.m_NummerAnlage01 = m_DB.Reader["ABGANG_01_ANLAGE"].ToString().Trim();
                        objsw.m_NummerAnlage02 = m_DB.Reader["ABGANG_02_ANLAGE"].ToString().Trim();
                        objsw.m_NummerAnlage03 = m_DB.Reader["ABGANG_03_ANLAGE"].ToString().Trim();
                        objsw.m_NummerAnlage04 = m_DB.Reader["ABGANG_04_ANLAGE"].ToString().Trim();
                        objsw.m_NummerAnlage05 = m_DB.Reader["ABGANG_05_ANLAGE"].ToString().Trim();
                        objsw.m_NummerAnlage06 = m_DB.Reader["ABGANG_06_ANLAGE"].ToString().Trim();
                        objsw.m_NummerAnlage07 = m_DB.Reader["ABGANG_07_ANLAGE"].ToString().Trim();
                        objsw.m_NummerAnlage08 = m_DB.Reader["ABGANG_08_ANLAGE"].ToString().Trim();
                        objsw.m_NummerAnlage09 = m_DB.Reader["ABGANG_09_ANLAGE"].ToString().Trim();
                        objsw.m_NummerAnlage10 = m_DB.Reader["ABGANG_10_ANLAGE"].ToString().Trim();
                        objsw.m_NummerAnlage11 = m_DB.Reader["ABGANG_11_ANLAGE"].ToString().Trim();
                        objsw.m_NummerAnlage12 = m_DB.Reader["ABGANG_12_ANLAGE"].ToString().Trim();
                        objsw.m_NummerAnlage13 = m_DB.Reader["ABGANG_13_ANLAGE"].ToString().Trim();
                        objsw.m_NummerAnlage14 = m_DB.Reader["ABGANG_14_ANLAGE"].ToString().Trim();
                        objsw.m_NummerAnlage15 = m_DB.Reader["ABGANG_15_ANLAGE"].ToString().Trim();
                        objsw.m_NummerAnlage16 = m_DB.Reader["ABGANG_16_ANLAGE"].ToString().Trim();
                        objsw.m_NummerAnlage17 = m_DB.Reader["ABGANG_17_ANLAGE"].ToString().Trim();
                        objsw.m_NummerAnlage18 = m_DB.Reader["ABGANG_18_ANLAGE"].ToString().Trim();
                        objsw.m_NummerAnlage19 = m_DB.Reader["ABGANG_19_ANLAGE"].ToString().Trim();
                        objsw.m_NummerAnlage20 = m_DB.Reader["ABGANG_20_ANLAGE"].ToString().Trim();
                        objsw.m_NummerAnlage21 = m_DB.Reader["ABGANG_21_ANLAGE"].ToString().Trim();
                        objsw.m_NummerAnlage22 = m_DB.Reader["ABGANG_22_ANLAGE"].ToString().Trim();
                        objsw.m_NummerAnlage23 = m_DB.Reader["ABGANG_23_ANLAGE"].ToString().Trim();
                        objsw.m_NummerAnlage24 = m_DB.Reader["ABGANG_24_ANLAGE"].ToString().Trim();
                        objsw.m_NummerAnlage25 = m_DB.Reader["ABGANG_25_ANLAGE"].ToString().Trim();
                        objsw.m_NummerAnlage26 = m_DB.Reader["ABGANG_26_ANLAGE"].ToString().Trim();
                        objsw.m_NummerAnlage27 = m_DB.Reader["ABGANG_27_ANLAGE"].ToString().Trim();
                        objsw.m_NummerAnlage28 = m_DB.Reader["ABGANG_28_ANLAGE"].ToString().Trim();
                        objsw.m_NummerAnlage29 = m_DB.Reader["ABGANG_29_ANLAGE"].ToString().Trim();
                        objsw.m_NummerAnlage30 = m_DB.Reader["ABGANG_30_ANLAGE"].ToString().Trim();
                        // ANLAGE_nn_ID comes from the NSANLAGE_nn rows of V_GESAMT, where
                        // V_ANLAGEN ranks a station's Anlagen by number alone. A station with two
                        // Anlagen fills m_IdAnlage01 and 02 and leaves 03 to 10 empty. Only ten
                        // slots are joined, so an eleventh Anlage of a station gets no field.
                        objsw.m_IdAnlage01 = m_DB.Reader["ANLAGE_01_ID"].ToString().Trim();
                        objsw.m_IdAnlage02 = m_DB.Reader["ANLAGE_02_ID"].ToString().Trim();
                        objsw.m_IdAnlage03 = m_DB.Reader["ANLAGE_03_ID"].ToString().Trim();
                        objsw.m_IdAnlage04 = m_DB.Reader["ANLAGE_04_ID"].ToString().Trim();
                        objsw.m_IdAnlage05 = m_DB.Reader["ANLAGE_05_ID"].ToString().Trim();
                        objsw.m_IdAnlage06 = m_DB.Reader["ANLAGE_06_ID"].ToString().Trim();
                        objsw.m_IdAnlage07 = m_DB.Reader["ANLAGE_07_ID"].ToString().Trim();
                        objsw.m_IdAnlage08 = m_DB.Reader["ANLAGE_08_ID"].ToString().Trim();
                        objsw.m_IdAnlage09 = m_DB.Reader["ANLAGE_09_ID"].ToString().Trim();
                        objsw.m_IdAnlage10 = m_DB.Reader["ANLAGE_10_ID"].ToString().Trim();
                        // The object is added only after all its fields are set. Its m_Dokumente
                        // stays as Inspektion creates it until the document phase below.
                        m_Inspektionen.Add(objsw);
                    }
                }
                else
                {
                    // An empty result is not an error. The method logs it, closes the reader and
                    // returns true with m_Inspektionen empty, skipping the document phase
                    // entirely.
                    if (m_Log != null)
                      m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Keine Daten zum Einfuegen vorhanden."));
                    if (m_DB.Reader != null)
                      m_DB.Reader.Close();
                    // True here means there was nothing to process; a failed query returns false
                    // above instead.
                    return true;
                }
                // Closing here, after every row has been copied into objects, lets the document
                // phase work only from m_Inspektionen. m_DB.Reader must not be read after this
                // point.
                if (m_DB.Reader != null)
                    m_DB.Reader.Close();

                // One document query runs on m_DBDoku for each inspection, so n inspections cost n
                // round trips. The loop stops at the first query that fails.
                foreach (Inspektion inspektion in m_Inspektionen)
                {
                    
                    // The inspection GUID is the filter value. Doubling each single quote keeps it
                    // inside the string literal, so an embedded ' becomes '' and still compares as
                    // the original character. The backtick-quoted identifiers are a different SQL
                    // dialect from the Oracle-style main query, which matters when editing either
                    // statement. Ordner and the UDV and ObjektBezeichner columns are selected, but
                    // the document fields of the same name are set from computed values below.
                    String SQLInsDoku = string.Format(@"
SELECT
  `Ordner`,
  `Bezeichnung`,
  `DateiName`,
  `ErstelltAm`,
  `ErfasstAm`,
  `ErfasstVon`,
  `Bemerkung`,
  `DateiPfadOri`,
  `UDVVerweis`,
  `UDVSchluesselFeld`,
  `UDVSchluesselWert`,
  `ObjektBezeichner`,
  `UDVTabId`,
  `UDVBezeichnerPfad`,
  `Aufnahmedatum`
FROM
  `T_Dokumente`
WHERE
  `UDVSchluesselWert` = '{0}'
", inspektion.m_IdGuid.Replace("'", "''"));
                    // A failed document query ends the method with false, but m_Inspektionen is
                    // not cleared. It keeps every inspection, with documents already attached to
                    // those processed before the failure.
                    if (!m_DBDoku.SQLAbfrage(SQLInsDoku))
                    {
                        // Here the SQL is passed as a {0} argument rather than joined into the
                        // format string, so braces in the query text cannot break this message.
                        if (m_Log != null)
                          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("      \t  Dokumente einlesen fehlgeschlagen! SQL: {0}", SQLInsDoku));
                        // Any reader left by the failed call is closed before the early return, as
                        // for the main query.
                        if (m_DBDoku.Reader != null)
                          m_DBDoku.Reader.Close();
                        return false;
                    }
                    // Finding no document rows is not an error. The else branch only logs the
                    // query, and the loop moves on to the next inspection.
                    if (m_DBDoku.Reader.HasRows)
                    {
                        // The query has no ORDER BY, so documents are read in whatever order the
                        // document database returns them, and m_Dokumente follows that order.
                        while (m_DBDoku.Reader.Read())
                        {
                            // A Dokument is created for every row, but only those whose Bemerkung
                            // mentions an Abgang are added to the inspection; all others are
                            // dropped.
                            Dokument objdoku = new Dokument();
                            // Bemerkung is taken without Trim, so the slot match below needs the
                            // exact text. 'Abgang 05 ' with a trailing space passes the Contains
                            // test but matches no slot.
                            objdoku.m_Bemerkung = m_DBDoku.Reader["Bemerkung"].ToString();
                            // Contains is an ordinal, case-sensitive test. 'abgang 05' fails it
                            // and the document is skipped, while a text such as 'Foto Abgang'
                            // passes and is added even though no slot branch applies to it.
                            if (objdoku.m_Bemerkung.Contains("Abgang"))
                            {
                                // This chain maps the two-digit slot in the Bemerkung to the
                                // matching slot fields of the inspection. Only 'Abgang 01' to
                                // 'Abgang 30', with the leading zero, match, so 'Abgang 5' falls
                                // through every branch. A document that falls through keeps the
                                // UDVSchluesselWert, ObjektBezeichner and UDVBezeichnerPfad that
                                // Dokument gives it, but is still filled below and added.
                                if (objdoku.m_Bemerkung == "Abgang 01")
                                {
                                    // The key is the Abgang ID from slot 01; formatting with '{0}'
                                    // yields the same text. When the station has no Abgang in slot
                                    // 01 the ID is an empty string, and so is the key.
                                    objdoku.m_UDVSchluesselWert = string.Format("{0}", inspektion.m_IdAbgang01);
                                    // The label puts the Abgang number after a fixed prefix; for
                                    // number A1 it reads 'Abgang: A1'.
                                    objdoku.m_ObjektBezeichner = string.Format("Abgang: {0}", inspektion.m_NummerAbgang01);
                                    // The path chains the station number, the number of the Anlage
                                    // owning this Abgang, and the Abgang number. With m_Nummer
                                    // 'S7', m_NummerAnlage01 '1' and m_NummerAbgang01 'A1' it
                                    // reads '[Strom-Station: S7] > [Niederspannungsanlage: 1] >
                                    // [Abgang: A1]'.
                                    objdoku.m_UDVBezeichnerPfad = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", inspektion.m_Nummer, inspektion.m_NummerAnlage01, inspektion.m_NummerAbgang01);
                                }
                                else if (objdoku.m_Bemerkung == "Abgang 02")
                                {
                                    // Every branch must use the same two-digit index in all three
                                    // fields. Mixing indices would pair one Abgang's key with
                                    // another Abgang's label or path.
                                    objdoku.m_UDVSchluesselWert = string.Format("{0}", inspektion.m_IdAbgang02);
                                    objdoku.m_ObjektBezeichner = string.Format("Abgang: {0}", inspektion.m_NummerAbgang02);
                                    objdoku.m_UDVBezeichnerPfad = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", inspektion.m_Nummer, inspektion.m_NummerAnlage02, inspektion.m_NummerAbgang02);
                                }
                                else if (objdoku.m_Bemerkung == "Abgang 03")
                                {
                                    objdoku.m_UDVSchluesselWert = string.Format("{0}", inspektion.m_IdAbgang03);
                                    objdoku.m_ObjektBezeichner = string.Format("Abgang: {0}", inspektion.m_NummerAbgang03);
                                    objdoku.m_UDVBezeichnerPfad = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", inspektion.m_Nummer, inspektion.m_NummerAnlage03, inspektion.m_NummerAbgang03);
                                }
                                else if (objdoku.m_Bemerkung == "Abgang 04")
                                {
                                    objdoku.m_UDVSchluesselWert = string.Format("{0}", inspektion.m_IdAbgang04);
                                    objdoku.m_ObjektBezeichner = string.Format("Abgang: {0}", inspektion.m_NummerAbgang04);
                                    objdoku.m_UDVBezeichnerPfad = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", inspektion.m_Nummer, inspektion.m_NummerAnlage04, inspektion.m_NummerAbgang04);
                                }
                                else if (objdoku.m_Bemerkung == "Abgang 05")
                                {
                                    objdoku.m_UDVSchluesselWert = string.Format("{0}", inspektion.m_IdAbgang05);
                                    objdoku.m_ObjektBezeichner = string.Format("Abgang: {0}", inspektion.m_NummerAbgang05);
                                    objdoku.m_UDVBezeichnerPfad = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", inspektion.m_Nummer, inspektion.m_NummerAnlage05, inspektion.m_NummerAbgang05);
                                }
                                else if (objdoku.m_Bemerkung == "Abgang 06")
                                {
                                    objdoku.m_UDVSchluesselWert = string.Format("{0}", inspektion.m_IdAbgang06);
                                    objdoku.m_ObjektBezeichner = string.Format("Abgang: {0}", inspektion.m_NummerAbgang06);
                                    objdoku.m_UDVBezeichnerPfad = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", inspektion.m_Nummer, inspektion.m_NummerAnlage06, inspektion.m_NummerAbgang06);
                                }
                                else if (objdoku.m_Bemerkung == "Abgang 07")
                                {
                                    objdoku.m_UDVSchluesselWert = string.Format("{0}", inspektion.m_IdAbgang07);
                                    objdoku.m_ObjektBezeichner = string.Format("Abgang: {0}", inspektion.m_NummerAbgang07);
                                    objdoku.m_UDVBezeichnerPfad = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", inspektion.m_Nummer, inspektion.m_NummerAnlage07, inspektion.m_NummerAbgang07);
                                }
                                else if (objdoku.m_Bemerkung == "Abgang 08")
                                {
                                    objdoku.m_UDVSchluesselWert = string.Format("{0}", inspektion.m_IdAbgang08);
                                    objdoku.m_ObjektBezeichner = string.Format("Abgang: {0}", inspektion.m_NummerAbgang08);
                                    objdoku.m_UDVBezeichnerPfad = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", inspektion.m_Nummer, inspektion.m_NummerAnlage08, inspektion.m_NummerAbgang08);
                                }
                                else if (objdoku.m_Bemerkung == "Abgang 09")
                                {
                                    objdoku.m_UDVSchluesselWert = string.Format("{0}", inspektion.m_IdAbgang09);
                                    objdoku.m_ObjektBezeichner = string.Format("Abgang: {0}", inspektion.m_NummerAbgang09);
                                    objdoku.m_UDVBezeichnerPfad = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", inspektion.m_Nummer, inspektion.m_NummerAnlage09, inspektion.m_NummerAbgang09);
                                }
                                else if (objdoku.m_Bemerkung == "Abgang 10")
                                {
                                    // The branches compare with ==, not Contains, so 'Abgang 10'
                                    // and 'Abgang 01' cannot be confused even though one text
                                    // contains the digits of the other.
                                    objdoku.m_UDVSchluesselWert = string.Format("{0}", inspektion.m_IdAbgang10);
                                    objdoku.m_ObjektBezeichner = string.Format("Abgang: {0}", inspektion.m_NummerAbgang10);
                                    objdoku.m_UDVBezeichnerPfad = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", inspektion.m_Nummer, inspektion.m_NummerAnlage10, inspektion.m_NummerAbgang10);
                                }
                                else if (objdoku.m_Bemerkung == "Abgang 11")
                                {
                                    objdoku.m_UDVSchluesselWert = string.Format("{0}", inspektion.m_IdAbgang11);
                                    objdoku.m_ObjektBezeichner = string.Format("Abgang: {0}", inspektion.m_NummerAbgang11);
                                    objdoku.m_UDVBezeichnerPfad = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", inspektion.m_Nummer, inspektion.m_NummerAnlage11, inspektion.m_NummerAbgang11);
                                }
                                else if (objdoku.m_Bemerkung == "Abgang 12")
                                {
                                    objdoku.m_UDVSchluesselWert = string.Format("{0}", inspektion.m_IdAbgang12);
                                    objdoku.m_ObjektBezeichner = string.Format("Abgang: {0}", inspektion.m_NummerAbgang12);
                                    objdoku.m_UDVBezeichnerPfad = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", inspektion.m_Nummer, inspektion.m_NummerAnlage12, inspektion.m_NummerAbgang12);
                                }
                                else if (objdoku.m_Bemerkung == "Abgang 13")
                                {
                                    objdoku.m_UDVSchluesselWert = string.Format("{0}", inspektion.m_IdAbgang13);
                                    objdoku.m_ObjektBezeichner = string.Format("Abgang: {0}", inspektion.m_NummerAbgang13);
                                    objdoku.m_UDVBezeichnerPfad = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", inspektion.m_Nummer, inspektion.m_NummerAnlage13, inspektion.m_NummerAbgang13);
                                }
                                else if (objdoku.m_Bemerkung == "Abgang 14")
                                {
                                    objdoku.m_UDVSchluesselWert = string.Format("{0}", inspektion.m_IdAbgang14);
                                    objdoku.m_ObjektBezeichner = string.Format("Abgang: {0}", inspektion.m_NummerAbgang14);
                                    objdoku.m_UDVBezeichnerPfad = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", inspektion.m_Nummer, inspektion.m_NummerAnlage14, inspektion.m_NummerAbgang14);
                                }
                                else if (objdoku.m_Bemerkung == "Abgang 15")
                                {
                                    objdoku.m_UDVSchluesselWert = string.Format("{0}", inspektion.m_IdAbgang15);
                                    objdoku.m_ObjektBezeichner = string.Format("Abgang: {0}", inspektion.m_NummerAbgang15);
                                    objdoku.m_UDVBezeichnerPfad = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", inspektion.m_Nummer, inspektion.m_NummerAnlage15, inspektion.m_NummerAbgang15);
                                }
                                else if (objdoku.m_Bemerkung == "Abgang 16")
                                {
                                    objdoku.m_UDVSchluesselWert = string.Format("{0}", inspektion.m_IdAbgang16);
                                    objdoku.m_ObjektBezeichner = string.Format("Abgang: {0}", inspektion.m_NummerAbgang16);
                                    objdoku.m_UDVBezeichnerPfad = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", inspektion.m_Nummer, inspektion.m_NummerAnlage16, inspektion.m_NummerAbgang16);
                                }
                                else if (objdoku.m_Bemerkung == "Abgang 17")
                                {
                                    objdoku.m_UDVSchluesselWert = string.Format("{0}", inspektion.m_IdAbgang17);
                                    objdoku.m_ObjektBezeichner = string.Format("Abgang: {0}", inspektion.m_NummerAbgang17);
                                    objdoku.m_UDVBezeichnerPfad = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", inspektion.m_Nummer, inspektion.m_NummerAnlage17, inspektion.m_NummerAbgang17);
                                }
                                else if (objdoku.m_Bemerkung == "Abgang 18")
                                {
                                    objdoku.m_UDVSchluesselWert = string.Format("{0}", inspektion.m_IdAbgang18);
                                    objdoku.m_ObjektBezeichner = string.Format("Abgang: {0}", inspektion.m_NummerAbgang18);
                                    objdoku.m_UDVBezeichnerPfad = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", inspektion.m_Nummer, inspektion.m_NummerAnlage18, inspektion.m_NummerAbgang18);
                                }
                                else if (objdoku.m_Bemerkung == "Abgang 19")
                                {
                                    objdoku.m_UDVSchluesselWert = string.Format("{0}", inspektion.m_IdAbgang19);
                                    objdoku.m_ObjektBezeichner = string.Format("Abgang: {0}", inspektion.m_NummerAbgang19);
                                    objdoku.m_UDVBezeichnerPfad = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", inspektion.m_Nummer, inspektion.m_NummerAnlage19, inspektion.m_NummerAbgang19);
                                }
                                else if (objdoku.m_Bemerkung == "Abgang 20")
                                {
                                    objdoku.m_UDVSchluesselWert = string.Format("{0}", inspektion.m_IdAbgang20);
                                    objdoku.m_ObjektBezeichner = string.Format("Abgang: {0}", inspektion.m_NummerAbgang20);
                                    objdoku.m_UDVBezeichnerPfad = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", inspektion.m_Nummer, inspektion.m_NummerAnlage20, inspektion.m_NummerAbgang20);
                                }
                                else if (objdoku.m_Bemerkung == "Abgang 21")
                                {
                                    objdoku.m_UDVSchluesselWert = string.Format("{0}", inspektion.m_IdAbgang21);
                                    objdoku.m_ObjektBezeichner = string.Format("Abgang: {0}", inspektion.m_NummerAbgang21);
                                    objdoku.m_UDVBezeichnerPfad = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", inspektion.m_Nummer, inspektion.m_NummerAnlage21, inspektion.m_NummerAbgang21);
                                }
                                else if (objdoku.m_Bemerkung == "Abgang 22")
                                {
                                    objdoku.m_UDVSchluesselWert = string.Format("{0}", inspektion.m_IdAbgang22);
                                    objdoku.m_ObjektBezeichner = string.Format("Abgang: {0}", inspektion.m_NummerAbgang22);
                                    objdoku.m_UDVBezeichnerPfad = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", inspektion.m_Nummer, inspektion.m_NummerAnlage22, inspektion.m_NummerAbgang22);
                                }
                                else if (objdoku.m_Bemerkung == "Abgang 23")
                                {
                                    objdoku.m_UDVSchluesselWert = string.Format("{0}", inspektion.m_IdAbgang23);
                                    objdoku.m_ObjektBezeichner = string.Format("Abgang: {0}", inspektion.m_NummerAbgang23);
                                    objdoku.m_UDVBezeichnerPfad = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", inspektion.m_Nummer, inspektion.m_NummerAnlage23, inspektion.m_NummerAbgang23);
                                }
                                else if (objdoku.m_Bemerkung == "Abgang 24")
                                {
                                    objdoku.m_UDVSchluesselWert = string.Format("{0}", inspektion.m_IdAbgang24);
                                    objdoku.m_ObjektBezeichner = string.Format("Abgang: {0}", inspektion.m_NummerAbgang24);
                                    objdoku.m_UDVBezeichnerPfad = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", inspektion.m_Nummer, inspektion.m_NummerAnlage24, inspektion.m_NummerAbgang24);
                                }
                                else if (objdoku.m_Bemerkung == "Abgang 25")
                                {
                                    objdoku.m_UDVSchluesselWert = string.Format("{0}", inspektion.m_IdAbgang25);
                                    objdoku.m_ObjektBezeichner = string.Format("Abgang: {0}", inspektion.m_NummerAbgang25);
                                    objdoku.m_UDVBezeichnerPfad = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", inspektion.m_Nummer, inspektion.m_NummerAnlage25, inspektion.m_NummerAbgang25);
                                }
                                else if (objdoku.m_Bemerkung == "Abgang 26")
                                {
                                    objdoku.m_UDVSchluesselWert = string.Format("{0}", inspektion.m_IdAbgang26);
                                    objdoku.m_ObjektBezeichner = string.Format("Abgang: {0}", inspektion.m_NummerAbgang26);
                                    objdoku.m_UDVBezeichnerPfad = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", inspektion.m_Nummer, inspektion.m_NummerAnlage26, inspektion.m_NummerAbgang26);
                                }
                                else if (objdoku.m_Bemerkung == "Abgang 27")
                                {
                                    objdoku.m_UDVSchluesselWert = string.Format("{0}", inspektion.m_IdAbgang27);
                                    objdoku.m_ObjektBezeichner = string.Format("Abgang: {0}", inspektion.m_NummerAbgang27);
                                    objdoku.m_UDVBezeichnerPfad = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", inspektion.m_Nummer, inspektion.m_NummerAnlage27, inspektion.m_NummerAbgang27);
                                }
                                else if (objdoku.m_Bemerkung == "Abgang 28")
                                {
                                    objdoku.m_UDVSchluesselWert = string.Format("{0}", inspektion.m_IdAbgang28);
                                    objdoku.m_ObjektBezeichner = string.Format("Abgang: {0}", inspektion.m_NummerAbgang28);
                                    objdoku.m_UDVBezeichnerPfad = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", inspektion.m_Nummer, inspektion.m_NummerAnlage28, inspektion.m_NummerAbgang28);
                                }
                                else if (objdoku.m_Bemerkung == "Abgang 29")
                                {
                                    objdoku.m_UDVSchluesselWert = string.Format("{0}", inspektion.m_IdAbgang29);
                                    objdoku.m_ObjektBezeichner = string.Format("Abgang: {0}", inspektion.m_NummerAbgang29);
                                    objdoku.m_UDVBezeichnerPfad = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", inspektion.m_Nummer, inspektion.m_NummerAnlage29, inspektion.m_NummerAbgang29);
                                }
                                else if (objdoku.m_Bemerkung == "Abgang 30")
                                {
                                    // Slot 30 is the last branch and matches the thirty Abgang
                                    // slots the query joins. A Bemerkung 'Abgang 31' has no fields
                                    // to point to and falls through.
                                    objdoku.m_UDVSchluesselWert = string.Format("{0}", inspektion.m_IdAbgang30);
                                    objdoku.m_ObjektBezeichner = string.Format("Abgang: {0}", inspektion.m_NummerAbgang30);
                                    objdoku.m_UDVBezeichnerPfad = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", inspektion.m_Nummer, inspektion.m_NummerAnlage30, inspektion.m_NummerAbgang30);
                                }
                                // These fields are set for every Abgang document, whether or not a
                                // slot branch matched. Ordner is always 'Fotos', whatever the
                                // source row's Ordner column holds.
                                objdoku.m_Ordner = "Fotos";
                                // Bezeichnung, DateiName, the ErstelltAm and ErfasstAm values,
                                // ErfasstVon and DateiPfadOri are copied without Trim. If a column
                                // has a date type, ToString formats it with the current culture of
                                // the process.
                                objdoku.m_Bezeichnung = m_DBDoku.Reader["Bezeichnung"].ToString();
                                objdoku.m_DateiName = m_DBDoku.Reader["DateiName"].ToString();
                                objdoku.m_ErstelltAm = m_DBDoku.Reader["ErstelltAm"].ToString();
                                objdoku.m_ErfasstAm = m_DBDoku.Reader["ErfasstAm"].ToString();
                                objdoku.m_ErfasstVon = m_DBDoku.Reader["ErfasstVon"].ToString();
                                objdoku.m_DateiPfadOri = m_DBDoku.Reader["DateiPfadOri"].ToString();
                                // The reference joins the fixed table path with the station
                                // number; for station 'S7' it reads '(Strom > Umspannstationen >
                                // Niederspannungsanlage > Abgänge)(S7)'.
                                objdoku.m_UDVVerweis = string.Format("(Strom > Umspannstationen > Niederspannungsanlage > Abgänge)({0})", inspektion.m_Nummer);
                                // The key field name 'ID' goes with the Abgang ID set as
                                // m_UDVSchluesselWert in the slot branch. Together they replace
                                // the inspection GUID that was used to find the source row.
                                objdoku.m_UDVSchluesselFeld = "ID";
                                // UDVTabId repeats the path used inside m_UDVVerweis, so changing
                                // one without the other makes the two disagree.
                                objdoku.m_UDVTabId = "Strom > Umspannstationen > Niederspannungsanlage > Abgänge";
                                // Aufnahmedatum is copied as read; unlike the inspection DATUM, it
                                // is not given a fixed date format.
                                objdoku.m_Aufnahmedatum = m_DBDoku.Reader["Aufnahmedatum"].ToString();

                                // Adding requires m_Dokumente to exist on every Inspektion.
                                // Nothing in this method creates it, so a null list would throw
                                // here.
                                inspektion.m_Dokumente.Add(objdoku);
                            }
                            
                        }
                    }
                    else
                    {
                        // The log repeats the full document query so the GUID that found nothing
                        // can be seen. Because the SQL is passed as a {0} argument, braces in it
                        // cannot break the message.
                        if (m_Log != null)
                          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Keine Dokumente gefunden! SQL: {0}", SQLInsDoku));
                    }
                    // The reader is closed after each inspection, whether rows were found or not,
                    // so the next iteration starts its query on m_DBDoku with no reader left open.
                    if (m_DBDoku.Reader != null)
                      m_DBDoku.Reader.Close();
                }

            // This entry is reached only when the inspection query returned rows and every
            // document query succeeded; the early returns above skip it.
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("  ENDE: \t- INSPEKTIONEN DATEN HOLEN -"));

            // True here means every loaded inspection is in m_Inspektionen with its Abgang
            // documents attached.
            return true;
        }
    }
}
