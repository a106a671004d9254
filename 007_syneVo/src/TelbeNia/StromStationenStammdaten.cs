/*
 * Loads every record of the table named by m_QuellTabelle that has no UEBERNAHMEDATUM yet, turns
 * each row into an Erfassung, and then attaches to each record the photo documents filed against
 * it. The first query runs on m_DB in Oracle SQL. It gives each station's outlets and
 * installations fixed slot names, outlet slots 01 to 30 and installation slots 01 to 10, and joins
 * them back onto the record. Only after that reader is closed does a second, per-record query run
 * on m_DBDoku. There, each document whose Bemerkung reads "Abgang nn" is linked to outlet slot nn
 * of its station. Results go into the shared field m_Erfassungen, which is rebuilt on every call;
 * false means a query failed, and true covers both an empty result and a full load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PRJ_EXAKT;

namespace TelbeNia
{
    public partial class StromStationenStammdaten
    {
        #region Hilfsmethoden

        /// <summary>
        /// Daten aus der Datenbank holen
        /// </summary>
        /// <returns></returns>
        bool HoleStammdaten()
        {
            // Every log call checks m_Log for null first, so the method also runs without a
            // logger. The debug START line is always written, but the matching ENDE line appears
            // only after a complete run; the early returns (failed query, no rows) leave it out.
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.debug, string.Format("  START:\t- STAMMDATEN HOLEN -"));

            // The list is replaced, not cleared, so results of an earlier call are dropped. After
            // a failed station query it stays empty. After a failed document query it holds every
            // station record read, but documents are attached only to the records handled before
            // the failure.
            m_Erfassungen = new List<Erfassung>();
            // V_ABGAENGE gives a station's outlets one running RN across all its installations,
            // ordered by installation number, then by the first digit run of the outlet number
            // read as a number, then by the raw outlet number. Example: installation A holds
            // outlets "10", "2" and "1a" (keys 10, 2, 1), and installation B holds "1". The result
            // is 1a=1, 2=2, 10=3 and B/1=4, whereas text order would put "10" before "2". A number
            // with no digits gets a NULL key and sorts after the numbered ones. V_ANLAGEN numbers
            // installations per station by number alone.
            var b = string.Format(@"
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
s.ID_GUID,
s.ID_STATION,
ust.NUMMER,
TO_CHAR(s.DATUM, 'DD.MM.YYYY') AS DATUM,
s.ERFASSER,
s.GROESSE_01,
s.GROESSE_02,
s.GROESSE_03,
s.GROESSE_04,
s.GROESSE_05,
s.GROESSE_06,
s.GROESSE_07,
s.GROESSE_08,
s.GROESSE_09,
s.GROESSE_10,
s.GROESSE_11,
s.GROESSE_12,
s.GROESSE_13,
s.GROESSE_14,
s.GROESSE_15,
s.GROESSE_16,
s.GROESSE_17,
s.GROESSE_18,
s.GROESSE_19,
s.GROESSE_20,
s.GROESSE_21,
s.GROESSE_22,
s.GROESSE_23,
s.GROESSE_24,
s.GROESSE_25,
s.GROESSE_26,
s.GROESSE_27,
s.GROESSE_28,
s.GROESSE_29,
s.GROESSE_30,
s.ABSICHERUNG_01,
s.ABSICHERUNG_02,
s.ABSICHERUNG_03,
s.ABSICHERUNG_04,
s.ABSICHERUNG_05,
s.ABSICHERUNG_06,
s.ABSICHERUNG_07,
s.ABSICHERUNG_08,
s.ABSICHERUNG_09,
s.ABSICHERUNG_10,
s.ABSICHERUNG_11,
s.ABSICHERUNG_12,
s.ABSICHERUNG_13,
s.ABSICHERUNG_14,
s.ABSICHERUNG_15,
s.ABSICHERUNG_16,
s.ABSICHERUNG_17,
s.ABSICHERUNG_18,
s.ABSICHERUNG_19,
s.ABSICHERUNG_20,
s.ABSICHERUNG_21,
s.ABSICHERUNG_22,
s.ABSICHERUNG_23,
s.ABSICHERUNG_24,
s.ABSICHERUNG_25,
s.ABSICHERUNG_26,
s.ABSICHERUNG_27,
s.ABSICHERUNG_28,
s.ABSICHERUNG_29,
s.ABSICHERUNG_30,
s.NSABGAENGE_REPEATER_01,
s.NSABGAENGE_REPEATER_02,
s.NSABGAENGE_REPEATER_03,
s.NSABGAENGE_REPEATER_04,
s.NSABGAENGE_REPEATER_05,
s.NSABGAENGE_REPEATER_06,
s.NSABGAENGE_REPEATER_07,
s.NSABGAENGE_REPEATER_08,
s.NSABGAENGE_REPEATER_09,
s.NSABGAENGE_REPEATER_10,
s.NSABGAENGE_REPEATER_11,
s.NSABGAENGE_REPEATER_12,
s.NSABGAENGE_REPEATER_13,
s.NSABGAENGE_REPEATER_14,
s.NSABGAENGE_REPEATER_15,
s.NSABGAENGE_REPEATER_16,
s.NSABGAENGE_REPEATER_17,
s.NSABGAENGE_REPEATER_18,
s.NSABGAENGE_REPEATER_19,
s.NSABGAENGE_REPEATER_20,
s.NSABGAENGE_REPEATER_21,
s.NSABGAENGE_REPEATER_22,
s.NSABGAENGE_REPEATER_23,
s.NSABGAENGE_REPEATER_24,
s.NSABGAENGE_REPEATER_25,
s.NSABGAENGE_REPEATER_26,
s.NSABGAENGE_REPEATER_27,
s.NSABGAENGE_REPEATER_28,
s.NSABGAENGE_REPEATER_29,
s.NSABGAENGE_REPEATER_30,
s.NSABGAENGE_MAC_ADRESSE_01,
s.NSABGAENGE_MAC_ADRESSE_02,
s.NSABGAENGE_MAC_ADRESSE_03,
s.NSABGAENGE_MAC_ADRESSE_04,
s.NSABGAENGE_MAC_ADRESSE_05,
s.NSABGAENGE_MAC_ADRESSE_06,
s.NSABGAENGE_MAC_ADRESSE_07,
s.NSABGAENGE_MAC_ADRESSE_08,
s.NSABGAENGE_MAC_ADRESSE_09,
s.NSABGAENGE_MAC_ADRESSE_10,
s.NSABGAENGE_MAC_ADRESSE_11,
s.NSABGAENGE_MAC_ADRESSE_12,
s.NSABGAENGE_MAC_ADRESSE_13,
s.NSABGAENGE_MAC_ADRESSE_14,
s.NSABGAENGE_MAC_ADRESSE_15,
s.NSABGAENGE_MAC_ADRESSE_16,
s.NSABGAENGE_MAC_ADRESSE_17,
s.NSABGAENGE_MAC_ADRESSE_18,
s.NSABGAENGE_MAC_ADRESSE_19,
s.NSABGAENGE_MAC_ADRESSE_20,
s.NSABGAENGE_MAC_ADRESSE_21,
s.NSABGAENGE_MAC_ADRESSE_22,
s.NSABGAENGE_MAC_ADRESSE_23,
s.NSABGAENGE_MAC_ADRESSE_24,
s.NSABGAENGE_MAC_ADRESSE_25,
s.NSABGAENGE_MAC_ADRESSE_26,
s.NSABGAENGE_MAC_ADRESSE_27,
s.NSABGAENGE_MAC_ADRESSE_28,
s.NSABGAENGE_MAC_ADRESSE_29,
s.NSABGAENGE_MAC_ADRESSE_30,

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
{0} s
LEFT JOIN V_STROM_UST_MS_NS ust ON ust.ID = s.ID_STATION
LEFT JOIN V_GESAMT abgang01 ON TRIM(TO_CHAR(abgang01.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(abgang01.FeldName) = 'NSABGANG_01'
LEFT JOIN V_GESAMT abgang02 ON TRIM(TO_CHAR(abgang02.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(abgang02.FeldName) = 'NSABGANG_02'
LEFT JOIN V_GESAMT abgang03 ON TRIM(TO_CHAR(abgang03.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(abgang03.FeldName) = 'NSABGANG_03'
LEFT JOIN V_GESAMT abgang04 ON TRIM(TO_CHAR(abgang04.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(abgang04.FeldName) = 'NSABGANG_04'
LEFT JOIN V_GESAMT abgang05 ON TRIM(TO_CHAR(abgang05.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(abgang05.FeldName) = 'NSABGANG_05'
LEFT JOIN V_GESAMT abgang06 ON TRIM(TO_CHAR(abgang06.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(abgang06.FeldName) = 'NSABGANG_06'
LEFT JOIN V_GESAMT abgang07 ON TRIM(TO_CHAR(abgang07.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(abgang07.FeldName) = 'NSABGANG_07'
LEFT JOIN V_GESAMT abgang08 ON TRIM(TO_CHAR(abgang08.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(abgang08.FeldName) = 'NSABGANG_08'
LEFT JOIN V_GESAMT abgang09 ON TRIM(TO_CHAR(abgang09.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(abgang09.FeldName) = 'NSABGANG_09'
LEFT JOIN V_GESAMT abgang10 ON TRIM(TO_CHAR(abgang10.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(abgang10.FeldName) = 'NSABGANG_10'
LEFT JOIN V_GESAMT abgang11 ON TRIM(TO_CHAR(abgang11.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(abgang11.FeldName) = 'NSABGANG_11'
LEFT JOIN V_GESAMT abgang12 ON TRIM(TO_CHAR(abgang12.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(abgang12.FeldName) = 'NSABGANG_12'
LEFT JOIN V_GESAMT abgang13 ON TRIM(TO_CHAR(abgang13.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(abgang13.FeldName) = 'NSABGANG_13'
LEFT JOIN V_GESAMT abgang14 ON TRIM(TO_CHAR(abgang14.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(abgang14.FeldName) = 'NSABGANG_14'
LEFT JOIN V_GESAMT abgang15 ON TRIM(TO_CHAR(abgang15.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(abgang15.FeldName) = 'NSABGANG_15'
LEFT JOIN V_GESAMT abgang16 ON TRIM(TO_CHAR(abgang16.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(abgang16.FeldName) = 'NSABGANG_16'
LEFT JOIN V_GESAMT abgang17 ON TRIM(TO_CHAR(abgang17.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(abgang17.FeldName) = 'NSABGANG_17'
LEFT JOIN V_GESAMT abgang18 ON TRIM(TO_CHAR(abgang18.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(abgang18.FeldName) = 'NSABGANG_18'
LEFT JOIN V_GESAMT abgang19 ON TRIM(TO_CHAR(abgang19.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(abgang19.FeldName) = 'NSABGANG_19'
LEFT JOIN V_GESAMT abgang20 ON TRIM(TO_CHAR(abgang20.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(abgang20.FeldName) = 'NSABGANG_20'
LEFT JOIN V_GESAMT abgang21 ON TRIM(TO_CHAR(abgang21.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(abgang21.FeldName) = 'NSABGANG_21'
LEFT JOIN V_GESAMT abgang22 ON TRIM(TO_CHAR(abgang22.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(abgang22.FeldName) = 'NSABGANG_22'
LEFT JOIN V_GESAMT abgang23 ON TRIM(TO_CHAR(abgang23.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(abgang23.FeldName) = 'NSABGANG_23'
LEFT JOIN V_GESAMT abgang24 ON TRIM(TO_CHAR(abgang24.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(abgang24.FeldName) = 'NSABGANG_24'
LEFT JOIN V_GESAMT abgang25 ON TRIM(TO_CHAR(abgang25.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(abgang25.FeldName) = 'NSABGANG_25'
LEFT JOIN V_GESAMT abgang26 ON TRIM(TO_CHAR(abgang26.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(abgang26.FeldName) = 'NSABGANG_26'
LEFT JOIN V_GESAMT abgang27 ON TRIM(TO_CHAR(abgang27.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(abgang27.FeldName) = 'NSABGANG_27'
LEFT JOIN V_GESAMT abgang28 ON TRIM(TO_CHAR(abgang28.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(abgang28.FeldName) = 'NSABGANG_28'
LEFT JOIN V_GESAMT abgang29 ON TRIM(TO_CHAR(abgang29.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(abgang29.FeldName) = 'NSABGANG_29'
LEFT JOIN V_GESAMT abgang30 ON TRIM(TO_CHAR(abgang30.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(abgang30.FeldName) = 'NSABGANG_30'
LEFT JOIN V_GESAMT anlage01 ON TRIM(TO_CHAR(anlage01.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(anlage01.FeldName) = 'NSANLAGE_01'
LEFT JOIN V_GESAMT anlage02 ON TRIM(TO_CHAR(anlage02.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(anlage02.FeldName) = 'NSANLAGE_02'
LEFT JOIN V_GESAMT anlage03 ON TRIM(TO_CHAR(anlage03.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(anlage03.FeldName) = 'NSANLAGE_03'
LEFT JOIN V_GESAMT anlage04 ON TRIM(TO_CHAR(anlage04.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(anlage04.FeldName) = 'NSANLAGE_04'
LEFT JOIN V_GESAMT anlage05 ON TRIM(TO_CHAR(anlage05.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(anlage05.FeldName) = 'NSANLAGE_05'
LEFT JOIN V_GESAMT anlage06 ON TRIM(TO_CHAR(anlage06.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(anlage06.FeldName) = 'NSANLAGE_06'
LEFT JOIN V_GESAMT anlage07 ON TRIM(TO_CHAR(anlage07.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(anlage07.FeldName) = 'NSANLAGE_07'
LEFT JOIN V_GESAMT anlage08 ON TRIM(TO_CHAR(anlage08.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(anlage08.FeldName) = 'NSANLAGE_08'
LEFT JOIN V_GESAMT anlage09 ON TRIM(TO_CHAR(anlage09.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(anlage09.FeldName) = 'NSANLAGE_09'
LEFT JOIN V_GESAMT anlage10 ON TRIM(TO_CHAR(anlage10.ObjektId)) = TRIM(TO_CHAR(s.ID_STATION)) AND TRIM(anlage10.FeldName) = 'NSANLAGE_10'


WHERE
s.UEBERNAHMEDATUM IS NULL
AND
(
s.GROESSE_01 IS NOT NULL OR
s.GROESSE_02 IS NOT NULL OR
s.GROESSE_03 IS NOT NULL OR
s.GROESSE_04 IS NOT NULL OR
s.GROESSE_05 IS NOT NULL OR
s.GROESSE_06 IS NOT NULL OR
s.GROESSE_07 IS NOT NULL OR
s.GROESSE_08 IS NOT NULL OR
s.GROESSE_09 IS NOT NULL OR
s.GROESSE_10 IS NOT NULL OR
s.GROESSE_11 IS NOT NULL OR
s.GROESSE_12 IS NOT NULL OR
s.GROESSE_13 IS NOT NULL OR
s.GROESSE_14 IS NOT NULL OR
s.GROESSE_15 IS NOT NULL OR
s.GROESSE_16 IS NOT NULL OR
s.GROESSE_17 IS NOT NULL OR
s.GROESSE_18 IS NOT NULL OR
s.GROESSE_19 IS NOT NULL OR
s.GROESSE_20 IS NOT NULL OR
s.GROESSE_21 IS NOT NULL OR
s.GROESSE_22 IS NOT NULL OR
s.GROESSE_23 IS NOT NULL OR
s.GROESSE_24 IS NOT NULL OR
s.GROESSE_25 IS NOT NULL OR
s.GROESSE_26 IS NOT NULL OR
s.GROESSE_27 IS NOT NULL OR
s.GROESSE_28 IS NOT NULL OR
s.GROESSE_29 IS NOT NULL OR
s.GROESSE_30 IS NOT NULL OR
s.ABSICHERUNG_01 IS NOT NULL OR
s.ABSICHERUNG_02 IS NOT NULL OR
s.ABSICHERUNG_03 IS NOT NULL OR
s.ABSICHERUNG_04 IS NOT NULL OR
s.ABSICHERUNG_05 IS NOT NULL OR
s.ABSICHERUNG_06 IS NOT NULL OR
s.ABSICHERUNG_07 IS NOT NULL OR
s.ABSICHERUNG_08 IS NOT NULL OR
s.ABSICHERUNG_09 IS NOT NULL OR
s.ABSICHERUNG_10 IS NOT NULL OR
s.ABSICHERUNG_11 IS NOT NULL OR
s.ABSICHERUNG_12 IS NOT NULL OR
s.ABSICHERUNG_13 IS NOT NULL OR
s.ABSICHERUNG_14 IS NOT NULL OR
s.ABSICHERUNG_15 IS NOT NULL OR
s.ABSICHERUNG_16 IS NOT NULL OR
s.ABSICHERUNG_17 IS NOT NULL OR
s.ABSICHERUNG_18 IS NOT NULL OR
s.ABSICHERUNG_19 IS NOT NULL OR
s.ABSICHERUNG_20 IS NOT NULL OR
s.ABSICHERUNG_21 IS NOT NULL OR
s.ABSICHERUNG_22 IS NOT NULL OR
s.ABSICHERUNG_23 IS NOT NULL OR
s.ABSICHERUNG_24 IS NOT NULL OR
s.ABSICHERUNG_25 IS NOT NULL OR
s.ABSICHERUNG_26 IS NOT NULL OR
s.ABSICHERUNG_27 IS NOT NULL OR
s.ABSICHERUNG_28 IS NOT NULL OR
s.ABSICHERUNG_29 IS NOT NULL OR
s.ABSICHERUNG_30 IS NOT NULL OR
s.NSABGAENGE_REPEATER_01 IS NOT NULL OR
s.NSABGAENGE_REPEATER_02 IS NOT NULL OR
s.NSABGAENGE_REPEATER_03 IS NOT NULL OR
s.NSABGAENGE_REPEATER_04 IS NOT NULL OR
s.NSABGAENGE_REPEATER_05 IS NOT NULL OR
s.NSABGAENGE_REPEATER_06 IS NOT NULL OR
s.NSABGAENGE_REPEATER_07 IS NOT NULL OR
s.NSABGAENGE_REPEATER_08 IS NOT NULL OR
s.NSABGAENGE_REPEATER_09 IS NOT NULL OR
s.NSABGAENGE_REPEATER_10 IS NOT NULL OR
s.NSABGAENGE_REPEATER_11 IS NOT NULL OR
s.NSABGAENGE_REPEATER_12 IS NOT NULL OR
s.NSABGAENGE_REPEATER_13 IS NOT NULL OR
s.NSABGAENGE_REPEATER_14 IS NOT NULL OR
s.NSABGAENGE_REPEATER_15 IS NOT NULL OR
s.NSABGAENGE_REPEATER_16 IS NOT NULL OR
s.NSABGAENGE_REPEATER_17 IS NOT NULL OR
s.NSABGAENGE_REPEATER_18 IS NOT NULL OR
s.NSABGAENGE_REPEATER_19 IS NOT NULL OR
s.NSABGAENGE_REPEATER_20 IS NOT NULL OR
s.NSABGAENGE_REPEATER_21 IS NOT NULL OR
s.NSABGAENGE_REPEATER_22 IS NOT NULL OR
s.NSABGAENGE_REPEATER_23 IS NOT NULL OR
s.NSABGAENGE_REPEATER_24 IS NOT NULL OR
s.NSABGAENGE_REPEATER_25 IS NOT NULL OR
s.NSABGAENGE_REPEATER_26 IS NOT NULL OR
s.NSABGAENGE_REPEATER_27 IS NOT NULL OR
s.NSABGAENGE_REPEATER_28 IS NOT NULL OR
s.NSABGAENGE_REPEATER_29 IS NOT NULL OR
s.NSABGAENGE_REPEATER_30 IS NOT NULL OR
s.NSABGAENGE_MAC_ADRESSE_01 IS NOT NULL OR
s.NSABGAENGE_MAC_ADRESSE_02 IS NOT NULL OR
s.NSABGAENGE_MAC_ADRESSE_03 IS NOT NULL OR
s.NSABGAENGE_MAC_ADRESSE_04 IS NOT NULL OR
s.NSABGAENGE_MAC_ADRESSE_05 IS NOT NULL OR
s.NSABGAENGE_MAC_ADRESSE_06 IS NOT NULL OR
s.NSABGAENGE_MAC_ADRESSE_07 IS NOT NULL OR
s.NSABGAENGE_MAC_ADRESSE_08 IS NOT NULL OR
s.NSABGAENGE_MAC_ADRESSE_09 IS NOT NULL OR
s.NSABGAENGE_MAC_ADRESSE_10 IS NOT NULL OR
s.NSABGAENGE_MAC_ADRESSE_11 IS NOT NULL OR
s.NSABGAENGE_MAC_ADRESSE_12 IS NOT NULL OR
s.NSABGAENGE_MAC_ADRESSE_13 IS NOT NULL OR
s.NSABGAENGE_MAC_ADRESSE_14 IS NOT NULL OR
s.NSABGAENGE_MAC_ADRESSE_15 IS NOT NULL OR
s.NSABGAENGE_MAC_ADRESSE_16 IS NOT NULL OR
s.NSABGAENGE_MAC_ADRESSE_17 IS NOT NULL OR
s.NSABGAENGE_MAC_ADRESSE_18 IS NOT NULL OR
s.NSABGAENGE_MAC_ADRESSE_19 IS NOT NULL OR
s.NSABGAENGE_MAC_ADRESSE_20 IS NOT NULL OR
s.NSABGAENGE_MAC_ADRESSE_21 IS NOT NULL OR
s.NSABGAENGE_MAC_ADRESSE_22 IS NOT NULL OR
s.NSABGAENGE_MAC_ADRESSE_23 IS NOT NULL OR
s.NSABGAENGE_MAC_ADRESSE_24 IS NOT NULL OR
s.NSABGAENGE_MAC_ADRESSE_25 IS NOT NULL OR
s.NSABGAENGE_MAC_ADRESSE_26 IS NOT NULL OR
s.NSABGAENGE_MAC_ADRESSE_27 IS NOT NULL OR
s.NSABGAENGE_MAC_ADRESSE_28 IS NOT NULL OR
s.NSABGAENGE_MAC_ADRESSE_29 IS NOT NULL OR
s.NSABGAENGE_MAC_ADRESSE_30 IS NOT NULL
)
ORDER BY
s.DATUM
", m_QuellTabelle);
            // V_GESAMT turns RN into slot names such as 'NSABGANG_04' or 'NSANLAGE_02'. TO_CHAR
            // with format '00' pads to two digits but adds a leading sign space, which is why both
            // the names and the join conditions are trimmed. The main select left-joins V_GESAMT
            // once per slot, so a station with fewer entries gets NULL slot columns, and entries
            // past slot 30 (outlets) or 10 (installations) are not carried. The table name enters
            // at {0} through string.Format, so any literal brace added to this SQL must be
            // doubled. '\d+' reaches Oracle unchanged because the string is verbatim.
            if (!m_DB.SQLAbfrage(b))
            {
                // The log entry carries the complete SQL text, including the inserted table name,
                // so the failing statement can be rerun by hand.
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.unkritisch, string.Format("      \t  Daten einlesen fehlgeschlagen! SQL: " + b));
                // Close is called only when a reader object exists, since a failed query need not
                // have produced one.
                if (m_DB.Reader != null) m_DB.Reader.Close();
                // False here always comes with an empty m_Erfassungen, because the list was only
                // just created.
                return false;
            }
            // Rows exist only for records with no UEBERNAHMEDATUM and at least one GROESSE,
            // ABSICHERUNG, REPEATER or MAC column that is non-null in the database. They are
            // ordered by the stored DATUM value, not its formatted text. An outlet whose
            // installation row is missing gets a NULL ObjektId in V_GESAMT and never fills a slot.
            if (m_DB.Reader.HasRows)
            {
                // Rows are read forward one at a time in DATUM order, so m_Erfassungen, and
                // therefore the document loop below, keeps that order.
                while (m_DB.Reader.Read())
                {
                    // Each row gets its own Erfassung. The document loop later calls Add on its
                    // m_Dokumente without creating that list here, so the list has to come from
                    // Erfassung itself.
                    var ds = new Erfassung();

                    // Every column goes through ToString and Trim. A database NULL arrives as
                    // DBNull, whose text is an empty string, so none of the fields set in this
                    // block is null, and padded CHAR values lose their spaces. ID_GUID becomes the
                    // lookup key for this record's documents below.
                    ds.m_IdGuid                     = m_DB.Reader["ID_GUID"].ToString().Trim();
                    // ID_STATION is the value that all forty slot joins matched against after both
                    // sides were converted to trimmed text.
                    ds.m_IdStation                  = m_DB.Reader["ID_STATION"].ToString().Trim();
                    // NUMMER comes from V_STROM_UST_MS_NS. A station missing from that view yields
                    // an empty string, which then appears as an empty station number in every path
                    // text built for its documents, for example "[Strom-Station: ]".
                    ds.m_Nummer                     = m_DB.Reader["NUMMER"].ToString().Trim();
                    // DATUM was already formatted by the query as day, month and four-digit year
                    // separated by dots, so no culture-dependent date conversion happens here.
                    ds.m_Datum                      = m_DB.Reader["DATUM"].ToString().Trim();
                    ds.m_Erfasser                   = m_DB.Reader["ERFASSER"].ToString().Trim();
                    // GROESSE_01 to GROESSE_30 are copied in column order into m_Groesse01 to
                    // m_Groesse30; a column that is NULL in the database becomes an empty string
                    // rather than being skipped.
                    ds.m_Groesse01                  = m_DB.Reader["GROESSE_01"].ToString().Trim();
                    ds.m_Groesse02                  = m_DB.Reader["GROESSE_02"].ToString().Trim();
                    ds.m_Groesse03                  = m_DB.Reader["GROESSE_03"].ToString().Trim();
                    ds.m_Groesse04                  = m_DB.Reader["GROESSE_04"].ToString().Trim();
                    ds.m_Groesse05                  = m_DB.Reader["GROESSE_05"].ToString().Trim();
                    ds.m_Groesse06                  = m_DB.Reader["GROESSE_06"].ToString().Trim();
                    ds.m_Groesse07                  = m_DB.Reader["GROESSE_07"].ToString().Trim();
                    ds.m_Groesse08                  = m_DB.Reader["GROESSE_08"].ToString().Trim();
                    ds.m_Groesse09                  = m_DB.Reader["GROESSE_09"].ToString().Trim();
                    ds.m_Groesse10                  = m_DB.Reader["GROESSE_10"].ToString().Trim();
                    ds.m_Groesse11                  = m_DB.Reader["GROESSE_11"].ToString().Trim();
                    ds.m_Groesse12                  = m_DB.Reader["GROESSE_12"].ToString().Trim();
                    ds.m_Groesse13                  = m_DB.Reader["GROESSE_13"].ToString().Trim();
                    ds.m_Groesse14                  = m_DB.Reader["GROESSE_14"].ToString().Trim();
                    ds.m_Groesse15                  = m_DB.Reader["GROESSE_15"].ToString().Trim();
                    ds.m_Groesse16                  = m_DB.Reader["GROESSE_16"].ToString().Trim();
                    ds.m_Groesse17                  = m_DB.Reader["GROESSE_17"].ToString().Trim();
                    ds.m_Groesse18                  = m_DB.Reader["GROESSE_18"].ToString().Trim();
                    ds.m_Groesse19                  = m_DB.Reader["GROESSE_19"].ToString().Trim();
                    ds.m_Groesse20                  = m_DB.Reader["GROESSE_20"].ToString().Trim();
                    ds.m_Groesse21                  = m_DB.Reader["GROESSE_21"].ToString().Trim();
                    ds.m_Groesse22                  = m_DB.Reader["GROESSE_22"].ToString().Trim();
                    ds.m_Groesse23                  = m_DB.Reader["GROESSE_23"].ToString().Trim();
                    ds.m_Groesse24                  = m_DB.Reader["GROESSE_24"].ToString().Trim();
                    ds.m_Groesse25                  = m_DB.Reader["GROESSE_25"].ToString().Trim();
                    ds.m_Groesse26                  = m_DB.Reader["GROESSE_26"].ToString().Trim();
                    ds.m_Groesse27                  = m_DB.Reader["GROESSE_27"].ToString().Trim();
                    ds.m_Groesse28                  = m_DB.Reader["GROESSE_28"].ToString().Trim();
                    ds.m_Groesse29                  = m_DB.Reader["GROESSE_29"].ToString().Trim();
                    ds.m_Groesse30                  = m_DB.Reader["GROESSE_30"].ToString().Trim();
                    // The ABSICHERUNG columns follow the same one-to-one pattern. These fields,
                    // together with the GROESSE, REPEATER and MAC fields, are the 120 columns of
                    // which the WHERE clause required at least one to be non-null.
                    ds.m_Absicherung01              = m_DB.Reader["ABSICHERUNG_01"].ToString().Trim();
                    ds.m_Absicherung02              = m_DB.Reader["ABSICHERUNG_02"].ToString().Trim();
                    ds.m_Absicherung03              = m_DB.Reader["ABSICHERUNG_03"].ToString().Trim();
                    ds.m_Absicherung04              = m_DB.Reader["ABSICHERUNG_04"].ToString().Trim();
                    ds.m_Absicherung05              = m_DB.Reader["ABSICHERUNG_05"].ToString().Trim();
                    ds.m_Absicherung06              = m_DB.Reader["ABSICHERUNG_06"].ToString().Trim();
                    ds.m_Absicherung07              = m_DB.Reader["ABSICHERUNG_07"].ToString().Trim();
                    ds.m_Absicherung08              = m_DB.Reader["ABSICHERUNG_08"].ToString().Trim();
                    ds.m_Absicherung09              = m_DB.Reader["ABSICHERUNG_09"].ToString().Trim();
                    ds.m_Absicherung10              = m_DB.Reader["ABSICHERUNG_10"].ToString().Trim();
                    ds.m_Absicherung11              = m_DB.Reader["ABSICHERUNG_11"].ToString().Trim();
                    ds.m_Absicherung12              = m_DB.Reader["ABSICHERUNG_12"].ToString().Trim();
                    ds.m_Absicherung13              = m_DB.Reader["ABSICHERUNG_13"].ToString().Trim();
                    ds.m_Absicherung14              = m_DB.Reader["ABSICHERUNG_14"].ToString().Trim();
                    ds.m_Absicherung15              = m_DB.Reader["ABSICHERUNG_15"].ToString().Trim();
                    ds.m_Absicherung16              = m_DB.Reader["ABSICHERUNG_16"].ToString().Trim();
                    ds.m_Absicherung17              = m_DB.Reader["ABSICHERUNG_17"].ToString().Trim();
                    ds.m_Absicherung18              = m_DB.Reader["ABSICHERUNG_18"].ToString().Trim();
                    ds.m_Absicherung19              = m_DB.Reader["ABSICHERUNG_19"].ToString().Trim();
                    ds.m_Absicherung20              = m_DB.Reader["ABSICHERUNG_20"].ToString().Trim();
                    ds.m_Absicherung21              = m_DB.Reader["ABSICHERUNG_21"].ToString().Trim();
                    ds.m_Absicherung22              = m_DB.Reader["ABSICHERUNG_22"].ToString().Trim();
                    ds.m_Absicherung23              = m_DB.Reader["ABSICHERUNG_23"].ToString().Trim();
                    ds.m_Absicherung24              = m_DB.Reader["ABSICHERUNG_24"].ToString().Trim();
                    ds.m_Absicherung25              = m_DB.Reader["ABSICHERUNG_25"].ToString().Trim();
                    ds.m_Absicherung26              = m_DB.Reader["ABSICHERUNG_26"].ToString().Trim();
                    ds.m_Absicherung27              = m_DB.Reader["ABSICHERUNG_27"].ToString().Trim();
                    ds.m_Absicherung28              = m_DB.Reader["ABSICHERUNG_28"].ToString().Trim();
                    ds.m_Absicherung29              = m_DB.Reader["ABSICHERUNG_29"].ToString().Trim();
                    ds.m_Absicherung30              = m_DB.Reader["ABSICHERUNG_30"].ToString().Trim();
                    // The field names drop the NSABGAENGE_ prefix of the columns, so m_Repeater01
                    // holds NSABGAENGE_REPEATER_01 and so on up to 30.
                    ds.m_Repeater01                 = m_DB.Reader["NSABGAENGE_REPEATER_01"].ToString().Trim();
                    ds.m_Repeater02                 = m_DB.Reader["NSABGAENGE_REPEATER_02"].ToString().Trim();
                    ds.m_Repeater03                 = m_DB.Reader["NSABGAENGE_REPEATER_03"].ToString().Trim();
                    ds.m_Repeater04                 = m_DB.Reader["NSABGAENGE_REPEATER_04"].ToString().Trim();
                    ds.m_Repeater05                 = m_DB.Reader["NSABGAENGE_REPEATER_05"].ToString().Trim();
                    ds.m_Repeater06                 = m_DB.Reader["NSABGAENGE_REPEATER_06"].ToString().Trim();
                    ds.m_Repeater07                 = m_DB.Reader["NSABGAENGE_REPEATER_07"].ToString().Trim();
                    ds.m_Repeater08                 = m_DB.Reader["NSABGAENGE_REPEATER_08"].ToString().Trim();
                    ds.m_Repeater09                 = m_DB.Reader["NSABGAENGE_REPEATER_09"].ToString().Trim();
                    ds.m_Repeater10                 = m_DB.Reader["NSABGAENGE_REPEATER_10"].ToString().Trim();
                    ds.m_Repeater11                 = m_DB.Reader["NSABGAENGE_REPEATER_11"].ToString().Trim();
                    ds.m_Repeater12                 = m_DB.Reader["NSABGAENGE_REPEATER_12"].ToString().Trim();
                    ds.m_Repeater13                 = m_DB.Reader["NSABGAENGE_REPEATER_13"].ToString().Trim();
                    ds.m_Repeater14                 = m_DB.Reader["NSABGAENGE_REPEATER_14"].ToString().Trim();
                    ds.m_Repeater15                 = m_DB.Reader["NSABGAENGE_REPEATER_15"].ToString().Trim();
                    ds.m_Repeater16                 = m_DB.Reader["NSABGAENGE_REPEATER_16"].ToString().Trim();
                    ds.m_Repeater17                 = m_DB.Reader["NSABGAENGE_REPEATER_17"].ToString().Trim();
                    ds.m_Repeater18                 = m_DB.Reader["NSABGAENGE_REPEATER_18"].ToString().Trim();
                    ds.m_Repeater19                 = m_DB.Reader["NSABGAENGE_REPEATER_19"].ToString().Trim();
                    ds.m_Repeater20                 = m_DB.Reader["NSABGAENGE_REPEATER_20"].ToString().Trim();
                    ds.m_Repeater21                 = m_DB.Reader["NSABGAENGE_REPEATER_21"].ToString().Trim();
                    ds.m_Repeater22                 = m_DB.Reader["NSABGAENGE_REPEATER_22"].ToString().Trim();
                    ds.m_Repeater23                 = m_DB.Reader["NSABGAENGE_REPEATER_23"].ToString().Trim();
                    ds.m_Repeater24                 = m_DB.Reader["NSABGAENGE_REPEATER_24"].ToString().Trim();
                    ds.m_Repeater25                 = m_DB.Reader["NSABGAENGE_REPEATER_25"].ToString().Trim();
                    ds.m_Repeater26                 = m_DB.Reader["NSABGAENGE_REPEATER_26"].ToString().Trim();
                    ds.m_Repeater27                 = m_DB.Reader["NSABGAENGE_REPEATER_27"].ToString().Trim();
                    ds.m_Repeater28                 = m_DB.Reader["NSABGAENGE_REPEATER_28"].ToString().Trim();
                    ds.m_Repeater29                 = m_DB.Reader["NSABGAENGE_REPEATER_29"].ToString().Trim();
                    ds.m_Repeater30                 = m_DB.Reader["NSABGAENGE_REPEATER_30"].ToString().Trim();
                    // m_MACAdresse01 to 30 likewise hold NSABGAENGE_MAC_ADRESSE_01 to 30 as
                    // trimmed text, without any reformatting.
                    ds.m_MACAdresse01               = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_01"].ToString().Trim();
                    ds.m_MACAdresse02               = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_02"].ToString().Trim();
                    ds.m_MACAdresse03               = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_03"].ToString().Trim();
                    ds.m_MACAdresse04               = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_04"].ToString().Trim();
                    ds.m_MACAdresse05               = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_05"].ToString().Trim();
                    ds.m_MACAdresse06               = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_06"].ToString().Trim();
                    ds.m_MACAdresse07               = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_07"].ToString().Trim();
                    ds.m_MACAdresse08               = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_08"].ToString().Trim();
                    ds.m_MACAdresse09               = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_09"].ToString().Trim();
                    ds.m_MACAdresse10               = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_10"].ToString().Trim();
                    ds.m_MACAdresse11               = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_11"].ToString().Trim();
                    ds.m_MACAdresse12               = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_12"].ToString().Trim();
                    ds.m_MACAdresse13               = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_13"].ToString().Trim();
                    ds.m_MACAdresse14               = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_14"].ToString().Trim();
                    ds.m_MACAdresse15               = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_15"].ToString().Trim();
                    ds.m_MACAdresse16               = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_16"].ToString().Trim();
                    ds.m_MACAdresse17               = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_17"].ToString().Trim();
                    ds.m_MACAdresse18               = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_18"].ToString().Trim();
                    ds.m_MACAdresse19               = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_19"].ToString().Trim();
                    ds.m_MACAdresse20               = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_20"].ToString().Trim();
                    ds.m_MACAdresse21               = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_21"].ToString().Trim();
                    ds.m_MACAdresse22               = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_22"].ToString().Trim();
                    ds.m_MACAdresse23               = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_23"].ToString().Trim();
                    ds.m_MACAdresse24               = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_24"].ToString().Trim();
                    ds.m_MACAdresse25               = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_25"].ToString().Trim();
                    ds.m_MACAdresse26               = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_26"].ToString().Trim();
                    ds.m_MACAdresse27               = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_27"].ToString().Trim();
                    ds.m_MACAdresse28               = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_28"].ToString().Trim();
                    ds.m_MACAdresse29               = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_29"].ToString().Trim();
                    ds.m_MACAdresse30               = m_DB.Reader["NSABGAENGE_MAC_ADRESSE_30"].ToString().Trim();
                    // ABGANG_nn_ID is the outlet ID from the joined slot 'NSABGANG_nn'. It becomes
                    // the UDVSchluesselWert of any document remarked "Abgang nn", and an empty
                    // slot gives an empty string.
                    ds.m_IdAbgang01                 = m_DB.Reader["ABGANG_01_ID"].ToString().Trim();
                    ds.m_IdAbgang02                 = m_DB.Reader["ABGANG_02_ID"].ToString().Trim();
                    ds.m_IdAbgang03                 = m_DB.Reader["ABGANG_03_ID"].ToString().Trim();
                    ds.m_IdAbgang04                 = m_DB.Reader["ABGANG_04_ID"].ToString().Trim();
                    ds.m_IdAbgang05                 = m_DB.Reader["ABGANG_05_ID"].ToString().Trim();
                    ds.m_IdAbgang06                 = m_DB.Reader["ABGANG_06_ID"].ToString().Trim();
                    ds.m_IdAbgang07                 = m_DB.Reader["ABGANG_07_ID"].ToString().Trim();
                    ds.m_IdAbgang08                 = m_DB.Reader["ABGANG_08_ID"].ToString().Trim();
                    ds.m_IdAbgang09                 = m_DB.Reader["ABGANG_09_ID"].ToString().Trim();
                    ds.m_IdAbgang10                 = m_DB.Reader["ABGANG_10_ID"].ToString().Trim();
                    ds.m_IdAbgang11                 = m_DB.Reader["ABGANG_11_ID"].ToString().Trim();
                    ds.m_IdAbgang12                 = m_DB.Reader["ABGANG_12_ID"].ToString().Trim();
                    ds.m_IdAbgang13                 = m_DB.Reader["ABGANG_13_ID"].ToString().Trim();
                    ds.m_IdAbgang14                 = m_DB.Reader["ABGANG_14_ID"].ToString().Trim();
                    ds.m_IdAbgang15                 = m_DB.Reader["ABGANG_15_ID"].ToString().Trim();
                    ds.m_IdAbgang16                 = m_DB.Reader["ABGANG_16_ID"].ToString().Trim();
                    ds.m_IdAbgang17                 = m_DB.Reader["ABGANG_17_ID"].ToString().Trim();
                    ds.m_IdAbgang18                 = m_DB.Reader["ABGANG_18_ID"].ToString().Trim();
                    ds.m_IdAbgang19                 = m_DB.Reader["ABGANG_19_ID"].ToString().Trim();
                    ds.m_IdAbgang20                 = m_DB.Reader["ABGANG_20_ID"].ToString().Trim();
                    ds.m_IdAbgang21                 = m_DB.Reader["ABGANG_21_ID"].ToString().Trim();
                    ds.m_IdAbgang22                 = m_DB.Reader["ABGANG_22_ID"].ToString().Trim();
                    ds.m_IdAbgang23                 = m_DB.Reader["ABGANG_23_ID"].ToString().Trim();
                    ds.m_IdAbgang24                 = m_DB.Reader["ABGANG_24_ID"].ToString().Trim();
                    ds.m_IdAbgang25                 = m_DB.Reader["ABGANG_25_ID"].ToString().Trim();
                    ds.m_IdAbgang26                 = m_DB.Reader["ABGANG_26_ID"].ToString().Trim();
                    ds.m_IdAbgang27                 = m_DB.Reader["ABGANG_27_ID"].ToString().Trim();
                    ds.m_IdAbgang28                 = m_DB.Reader["ABGANG_28_ID"].ToString().Trim();
                    ds.m_IdAbgang29                 = m_DB.Reader["ABGANG_29_ID"].ToString().Trim();
                    ds.m_IdAbgang30                 = m_DB.Reader["ABGANG_30_ID"].ToString().Trim();
                    // ABGANG_nn_NUMMER is the outlet's own number as text. It feeds the
                    // ObjektBezeichner, UDVVerweis and UDVBezeichnerPfad of matching documents.
                    ds.m_NummerAbgang01             = m_DB.Reader["ABGANG_01_NUMMER"].ToString().Trim();
                    ds.m_NummerAbgang02             = m_DB.Reader["ABGANG_02_NUMMER"].ToString().Trim();
                    ds.m_NummerAbgang03             = m_DB.Reader["ABGANG_03_NUMMER"].ToString().Trim();
                    ds.m_NummerAbgang04             = m_DB.Reader["ABGANG_04_NUMMER"].ToString().Trim();
                    ds.m_NummerAbgang05             = m_DB.Reader["ABGANG_05_NUMMER"].ToString().Trim();
                    ds.m_NummerAbgang06             = m_DB.Reader["ABGANG_06_NUMMER"].ToString().Trim();
                    ds.m_NummerAbgang07             = m_DB.Reader["ABGANG_07_NUMMER"].ToString().Trim();
                    ds.m_NummerAbgang08             = m_DB.Reader["ABGANG_08_NUMMER"].ToString().Trim();
                    ds.m_NummerAbgang09             = m_DB.Reader["ABGANG_09_NUMMER"].ToString().Trim();
                    ds.m_NummerAbgang10             = m_DB.Reader["ABGANG_10_NUMMER"].ToString().Trim();
                    ds.m_NummerAbgang11             = m_DB.Reader["ABGANG_11_NUMMER"].ToString().Trim();
                    ds.m_NummerAbgang12             = m_DB.Reader["ABGANG_12_NUMMER"].ToString().Trim();
                    ds.m_NummerAbgang13             = m_DB.Reader["ABGANG_13_NUMMER"].ToString().Trim();
                    ds.m_NummerAbgang14             = m_DB.Reader["ABGANG_14_NUMMER"].ToString().Trim();
                    ds.m_NummerAbgang15             = m_DB.Reader["ABGANG_15_NUMMER"].ToString().Trim();
                    ds.m_NummerAbgang16             = m_DB.Reader["ABGANG_16_NUMMER"].ToString().Trim();
                    ds.m_NummerAbgang17             = m_DB.Reader["ABGANG_17_NUMMER"].ToString().Trim();
                    ds.m_NummerAbgang18             = m_DB.Reader["ABGANG_18_NUMMER"].ToString().Trim();
                    ds.m_NummerAbgang19             = m_DB.Reader["ABGANG_19_NUMMER"].ToString().Trim();
                    ds.m_NummerAbgang20             = m_DB.Reader["ABGANG_20_NUMMER"].ToString().Trim();
                    ds.m_NummerAbgang21             = m_DB.Reader["ABGANG_21_NUMMER"].ToString().Trim();
                    ds.m_NummerAbgang22             = m_DB.Reader["ABGANG_22_NUMMER"].ToString().Trim();
                    ds.m_NummerAbgang23             = m_DB.Reader["ABGANG_23_NUMMER"].ToString().Trim();
                    ds.m_NummerAbgang24             = m_DB.Reader["ABGANG_24_NUMMER"].ToString().Trim();
                    ds.m_NummerAbgang25             = m_DB.Reader["ABGANG_25_NUMMER"].ToString().Trim();
                    ds.m_NummerAbgang26             = m_DB.Reader["ABGANG_26_NUMMER"].ToString().Trim();
                    ds.m_NummerAbgang27             = m_DB.Reader["ABGANG_27_NUMMER"].ToString().Trim();
                    ds.m_NummerAbgang28             = m_DB.Reader["ABGANG_28_NUMMER"].ToString().Trim();
                    ds.m_NummerAbgang29             = m_DB.Reader["ABGANG_29_NUMMER"].ToString().Trim();
                    ds.m_NummerAbgang30             = m_DB.Reader["ABGANG_30_NUMMER"].ToString().Trim();
                    // Despite their name, these thirty fields hold, per outlet slot, the number of
                    // the installation that outlet belongs to; they are not installation slots. In
                    // the V_ABGAENGE example, m_NummerAnlage04 is "B" because outlet slot 04 sits
                    // in installation B.
                    ds.m_NummerAnlage01             = m_DB.Reader["ABGANG_01_ANLAGE"].ToString().Trim();
                    ds.m_NummerAnlage02             = m_DB.Reader["ABGANG_02_ANLAGE"].ToString().Trim();
                    ds.m_NummerAnlage03             = m_DB.Reader["ABGANG_03_ANLAGE"].ToString().Trim();
                    ds.m_NummerAnlage04             = m_DB.Reader["ABGANG_04_ANLAGE"].ToString().Trim();
                    ds.m_NummerAnlage05             = m_DB.Reader["ABGANG_05_ANLAGE"].ToString().Trim();
                    ds.m_NummerAnlage06             = m_DB.Reader["ABGANG_06_ANLAGE"].ToString().Trim();
                    ds.m_NummerAnlage07             = m_DB.Reader["ABGANG_07_ANLAGE"].ToString().Trim();
                    ds.m_NummerAnlage08             = m_DB.Reader["ABGANG_08_ANLAGE"].ToString().Trim();
                    ds.m_NummerAnlage09             = m_DB.Reader["ABGANG_09_ANLAGE"].ToString().Trim();
                    ds.m_NummerAnlage10             = m_DB.Reader["ABGANG_10_ANLAGE"].ToString().Trim();
                    ds.m_NummerAnlage11             = m_DB.Reader["ABGANG_11_ANLAGE"].ToString().Trim();
                    ds.m_NummerAnlage12             = m_DB.Reader["ABGANG_12_ANLAGE"].ToString().Trim();
                    ds.m_NummerAnlage13             = m_DB.Reader["ABGANG_13_ANLAGE"].ToString().Trim();
                    ds.m_NummerAnlage14             = m_DB.Reader["ABGANG_14_ANLAGE"].ToString().Trim();
                    ds.m_NummerAnlage15             = m_DB.Reader["ABGANG_15_ANLAGE"].ToString().Trim();
                    ds.m_NummerAnlage16             = m_DB.Reader["ABGANG_16_ANLAGE"].ToString().Trim();
                    ds.m_NummerAnlage17             = m_DB.Reader["ABGANG_17_ANLAGE"].ToString().Trim();
                    ds.m_NummerAnlage18             = m_DB.Reader["ABGANG_18_ANLAGE"].ToString().Trim();
                    ds.m_NummerAnlage19             = m_DB.Reader["ABGANG_19_ANLAGE"].ToString().Trim();
                    ds.m_NummerAnlage20             = m_DB.Reader["ABGANG_20_ANLAGE"].ToString().Trim();
                    ds.m_NummerAnlage21             = m_DB.Reader["ABGANG_21_ANLAGE"].ToString().Trim();
                    ds.m_NummerAnlage22             = m_DB.Reader["ABGANG_22_ANLAGE"].ToString().Trim();
                    ds.m_NummerAnlage23             = m_DB.Reader["ABGANG_23_ANLAGE"].ToString().Trim();
                    ds.m_NummerAnlage24             = m_DB.Reader["ABGANG_24_ANLAGE"].ToString().Trim();
                    ds.m_NummerAnlage25             = m_DB.Reader["ABGANG_25_ANLAGE"].ToString().Trim();
                    ds.m_NummerAnlage26             = m_DB.Reader["ABGANG_26_ANLAGE"].ToString().Trim();
                    ds.m_NummerAnlage27             = m_DB.Reader["ABGANG_27_ANLAGE"].ToString().Trim();
                    ds.m_NummerAnlage28             = m_DB.Reader["ABGANG_28_ANLAGE"].ToString().Trim();
                    ds.m_NummerAnlage29             = m_DB.Reader["ABGANG_29_ANLAGE"].ToString().Trim();
                    ds.m_NummerAnlage30             = m_DB.Reader["ABGANG_30_ANLAGE"].ToString().Trim();
                    // ANLAGE_01_ID to ANLAGE_10_ID come from the separate installation numbering
                    // of V_ANLAGEN, so m_IdAnlage02 is the second installation of the station,
                    // unrelated to outlet slot 02.
                    ds.m_IdAnlage01                 = m_DB.Reader["ANLAGE_01_ID"].ToString().Trim();
                    ds.m_IdAnlage02                 = m_DB.Reader["ANLAGE_02_ID"].ToString().Trim();
                    ds.m_IdAnlage03                 = m_DB.Reader["ANLAGE_03_ID"].ToString().Trim();
                    ds.m_IdAnlage04                 = m_DB.Reader["ANLAGE_04_ID"].ToString().Trim();
                    ds.m_IdAnlage05                 = m_DB.Reader["ANLAGE_05_ID"].ToString().Trim();
                    ds.m_IdAnlage06                 = m_DB.Reader["ANLAGE_06_ID"].ToString().Trim();
                    ds.m_IdAnlage07                 = m_DB.Reader["ANLAGE_07_ID"].ToString().Trim();
                    ds.m_IdAnlage08                 = m_DB.Reader["ANLAGE_08_ID"].ToString().Trim();
                    ds.m_IdAnlage09                 = m_DB.Reader["ANLAGE_09_ID"].ToString().Trim();
                    ds.m_IdAnlage10                 = m_DB.Reader["ANLAGE_10_ID"].ToString().Trim();
         
                    // A record is added even when no slot matched, because every slot join is an
                    // outer join; its slot fields are then all empty strings.
                    m_Erfassungen.Add(ds);
                }
            }
            else
            {
                // An empty result is logged at debug level only and counts as success, so no
                // document queries run.
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.debug, string.Format("        \t  Keine Daten zum Einfuegen vorhanden."));
                // The reader is closed on this path too, so m_DB does not keep an open empty
                // result behind it.
                if (m_DB.Reader != null) m_DB.Reader.Close();
                // True with an empty m_Erfassungen; returning here skips the ENDE log line.
                return true;
            }

            // All station rows are now in memory, so the reader on m_DB is released before the
            // per-record document queries start on the separate m_DBDoku.
            if (m_DB.Reader != null) m_DB.Reader.Close();

            // One document query per record: N records mean N round trips to m_DBDoku, made in the
            // DATUM order of the list.
            foreach (var ds in m_Erfassungen)
            {
                // Documents are found by UDVSchluesselWert equal to the record's ID_GUID. Doubling
                // single quotes keeps a key such as ab'c from ending the literal early (it becomes
                // 'ab''c'), and ?? keeps Replace from being called on null. Identifiers are
                // backtick-quoted. Of the UDV columns returned, none is read below, because those
                // values are rebuilt from the record.
                var c = string.Format(@"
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
", (ds.m_IdGuid ?? "").Replace("'", "''"));

                // A failing document query aborts the whole load with false. Records already in
                // m_Erfassungen stay there, but only those before the current one have documents
                // attached.
                if (!m_DBDoku.SQLAbfrage(c))
                {
                    // The log carries the document SQL, whose key value identifies the record that
                    // failed.
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.unkritisch, string.Format("      \t  Dokumente einlesen fehlgeschlagen! SQL: " + c));
                    // As with the station query, Close is only called when a reader object exists.
                    if (m_DBDoku.Reader != null) m_DBDoku.Reader.Close();
                    // No later records are queried once this return is taken.
                    return false;
                }

                // A record without documents is only logged at debug level; it stays in the list
                // with an empty m_Dokumente.
                if (m_DBDoku.Reader.HasRows)
                {
                    // Each returned row becomes at most one Dokument, in whatever order the
                    // document database returns the rows.
                    while (m_DBDoku.Reader.Read())
                    {
                        // Fields of the new Dokument that are not assigned below keep whatever
                        // value a new Dokument starts with.
                        var dokument = new Dokument();

                        // Bemerkung is kept untrimmed because its exact text selects the outlet
                        // slot below. A NULL remark becomes an empty string, so Contains never
                        // sees null.
                        dokument.m_Bemerkung               = m_DBDoku.Reader["Bemerkung"     ].ToString();

                        // Only rows whose remark contains "Abgang", matched case-sensitively, are
                        // kept; any other row is dropped and never reaches m_Dokumente.
                        if (dokument.m_Bemerkung.Contains("Abgang"))
                        {
                            // A remark must equal "Abgang 01" to "Abgang 30" exactly, with two
                            // digits and one space. A remark such as "Abgang 1", "Abgang 31" or
                            // "Abgang 01 " matches no branch. That document is still added below,
                            // but its UDVSchluesselWert, ObjektBezeichner, UDVVerweis and
                            // UDVBezeichnerPfad are not set by this method.
                            if (dokument.m_Bemerkung == "Abgang 01")
                            {
                                // The document's key becomes the outlet ID of slot 01, so its
                                // primary link points at the outlet record rather than at the
                                // station record it was found under.
                                dokument.m_UDVSchluesselWert       = string.Format("{0}", ds.m_IdAbgang01);
                                // The outlet is named by its own number; outlet number 3 gives
                                // "Abgang: 3".
                                dokument.m_ObjektBezeichner        = string.Format("Abgang: {0}", ds.m_NummerAbgang01);
                                // The outlet table path is paired with the outlet number; for
                                // number 3 the text is "(Strom > Umspannstationen >
                                // Niederspannungsanlage > Abgänge)(3)".
                                dokument.m_UDVVerweis              = string.Format("(Strom > Umspannstationen > Niederspannungsanlage > Abgänge)({0})", ds.m_NummerAbgang01);
                                // The full path combines station number, installation of slot 01
                                // and outlet number. For station 4711 and the V_ABGAENGE example,
                                // slot 01 is outlet "1a" of installation A, giving
                                // "[Strom-Station: 4711] > [Niederspannungsanlage: A] > [Abgang:
                                // 1a]".
                                dokument.m_UDVBezeichnerPfad       = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", ds.m_Nummer, ds.m_NummerAnlage01, ds.m_NummerAbgang01);
                            }
                            else if (dokument.m_Bemerkung == "Abgang 02")
                            {
                                // Each further branch repeats the same four assignments with the
                                // slot of its remark. "Abgang 02" reads the 02 fields, which
                                // describe the station's second outlet counted across all its
                                // installations, not the second outlet of one installation.
                                dokument.m_UDVSchluesselWert       = string.Format("{0}", ds.m_IdAbgang02);
                                dokument.m_ObjektBezeichner        = string.Format("Abgang: {0}", ds.m_NummerAbgang02);
                                dokument.m_UDVVerweis              = string.Format("(Strom > Umspannstationen > Niederspannungsanlage > Abgänge)({0})", ds.m_NummerAbgang02);
                                // In the example, slot 02 is outlet "2" of installation A, so the
                                // path ends in "[Niederspannungsanlage: A] > [Abgang: 2]".
                                dokument.m_UDVBezeichnerPfad       = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", ds.m_Nummer, ds.m_NummerAnlage02, ds.m_NummerAbgang02);
                            }
                            else if (dokument.m_Bemerkung == "Abgang 03")
                            {
                                // In the example, slot 03 is the outlet numbered "10", because the
                                // numeric sort placed it after "2".
                                dokument.m_UDVSchluesselWert       = string.Format("{0}", ds.m_IdAbgang03);
                                dokument.m_ObjektBezeichner        = string.Format("Abgang: {0}", ds.m_NummerAbgang03);
                                dokument.m_UDVVerweis              = string.Format("(Strom > Umspannstationen > Niederspannungsanlage > Abgänge)({0})", ds.m_NummerAbgang03);
                                // Here that gives "[Strom-Station: 4711] > [Niederspannungsanlage:
                                // A] > [Abgang: 10]".
                                dokument.m_UDVBezeichnerPfad       = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", ds.m_Nummer, ds.m_NummerAnlage03, ds.m_NummerAbgang03);
                            }
                            else if (dokument.m_Bemerkung == "Abgang 04")
                            {
                                // In the example, slot 04 is the first outlet of installation B,
                                // because numbering runs on per station across installations.
                                dokument.m_UDVSchluesselWert       = string.Format("{0}", ds.m_IdAbgang04);
                                dokument.m_ObjektBezeichner        = string.Format("Abgang: {0}", ds.m_NummerAbgang04);
                                dokument.m_UDVVerweis              = string.Format("(Strom > Umspannstationen > Niederspannungsanlage > Abgänge)({0})", ds.m_NummerAbgang04);
                                // The path then names installation B: "[Strom-Station: 4711] >
                                // [Niederspannungsanlage: B] > [Abgang: 1]".
                                dokument.m_UDVBezeichnerPfad       = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", ds.m_Nummer, ds.m_NummerAnlage04, ds.m_NummerAbgang04);
                            }
                            else if (dokument.m_Bemerkung == "Abgang 05")
                            {
                                // A remark for a slot the station does not fill, such as "Abgang
                                // 05" with only four outlets, finds empty slot fields.
                                dokument.m_UDVSchluesselWert       = string.Format("{0}", ds.m_IdAbgang05);
                                dokument.m_ObjektBezeichner        = string.Format("Abgang: {0}", ds.m_NummerAbgang05);
                                dokument.m_UDVVerweis              = string.Format("(Strom > Umspannstationen > Niederspannungsanlage > Abgänge)({0})", ds.m_NummerAbgang05);
                                // In that case the texts still get built, just with empty numbers,
                                // e.g. "[Strom-Station: 4711] > [Niederspannungsanlage: ] >
                                // [Abgang: ]", and UDVSchluesselWert is an empty string.
                                dokument.m_UDVBezeichnerPfad       = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", ds.m_Nummer, ds.m_NummerAnlage05, ds.m_NummerAbgang05);
                            }
                            else if (dokument.m_Bemerkung == "Abgang 06")
                            {
                                dokument.m_UDVSchluesselWert       = string.Format("{0}", ds.m_IdAbgang06);
                                dokument.m_ObjektBezeichner        = string.Format("Abgang: {0}", ds.m_NummerAbgang06);
                                dokument.m_UDVVerweis              = string.Format("(Strom > Umspannstationen > Niederspannungsanlage > Abgänge)({0})", ds.m_NummerAbgang06);
                                dokument.m_UDVBezeichnerPfad       = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", ds.m_Nummer, ds.m_NummerAnlage06, ds.m_NummerAbgang06);
                            }
                            else if (dokument.m_Bemerkung == "Abgang 07")
                            {
                                dokument.m_UDVSchluesselWert       = string.Format("{0}", ds.m_IdAbgang07);
                                dokument.m_ObjektBezeichner        = string.Format("Abgang: {0}", ds.m_NummerAbgang07);
                                dokument.m_UDVVerweis              = string.Format("(Strom > Umspannstationen > Niederspannungsanlage > Abgänge)({0})", ds.m_NummerAbgang07);
                                dokument.m_UDVBezeichnerPfad       = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", ds.m_Nummer, ds.m_NummerAnlage07, ds.m_NummerAbgang07);
                            }
                            else if (dokument.m_Bemerkung == "Abgang 08")
                            {
                                dokument.m_UDVSchluesselWert       = string.Format("{0}", ds.m_IdAbgang08);
                                dokument.m_ObjektBezeichner        = string.Format("Abgang: {0}", ds.m_NummerAbgang08);
                                dokument.m_UDVVerweis              = string.Format("(Strom > Umspannstationen > Niederspannungsanlage > Abgänge)({0})", ds.m_NummerAbgang08);
                                dokument.m_UDVBezeichnerPfad       = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", ds.m_Nummer, ds.m_NummerAnlage08, ds.m_NummerAbgang08);
                            }
                            else if (dokument.m_Bemerkung == "Abgang 09")
                            {
                                dokument.m_UDVSchluesselWert       = string.Format("{0}", ds.m_IdAbgang09);
                                dokument.m_ObjektBezeichner        = string.Format("Abgang: {0}", ds.m_NummerAbgang09);
                                dokument.m_UDVVerweis              = string.Format("(Strom > Umspannstationen > Niederspannungsanlage > Abgänge)({0})", ds.m_NummerAbgang09);
                                dokument.m_UDVBezeichnerPfad       = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", ds.m_Nummer, ds.m_NummerAnlage09, ds.m_NummerAbgang09);
                            }
                            else if (dokument.m_Bemerkung == "Abgang 10")
                            {
                                // Slot 10 takes m_NummerAnlage10, the installation of outlet slot
                                // 10, and not m_IdAnlage10, which belongs to installation slot 10.
                                dokument.m_UDVSchluesselWert       = string.Format("{0}", ds.m_IdAbgang10);
                                dokument.m_ObjektBezeichner        = string.Format("Abgang: {0}", ds.m_NummerAbgang10);
                                dokument.m_UDVVerweis              = string.Format("(Strom > Umspannstationen > Niederspannungsanlage > Abgänge)({0})", ds.m_NummerAbgang10);
                                // Slots 10 to 30 use two-digit remarks just like the lower ones;
                                // only the field suffix changes.
                                dokument.m_UDVBezeichnerPfad       = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", ds.m_Nummer, ds.m_NummerAnlage10, ds.m_NummerAbgang10);
                            }
                            else if (dokument.m_Bemerkung == "Abgang 11")
                            {
                                dokument.m_UDVSchluesselWert       = string.Format("{0}", ds.m_IdAbgang11);
                                dokument.m_ObjektBezeichner        = string.Format("Abgang: {0}", ds.m_NummerAbgang11);
                                dokument.m_UDVVerweis              = string.Format("(Strom > Umspannstationen > Niederspannungsanlage > Abgänge)({0})", ds.m_NummerAbgang11);
                                dokument.m_UDVBezeichnerPfad       = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", ds.m_Nummer, ds.m_NummerAnlage11, ds.m_NummerAbgang11);
                            }
                            else if (dokument.m_Bemerkung == "Abgang 12")
                            {
                                dokument.m_UDVSchluesselWert       = string.Format("{0}", ds.m_IdAbgang12);
                                dokument.m_ObjektBezeichner        = string.Format("Abgang: {0}", ds.m_NummerAbgang12);
                                dokument.m_UDVVerweis              = string.Format("(Strom > Umspannstationen > Niederspannungsanlage > Abgänge)({0})", ds.m_NummerAbgang12);
                                dokument.m_UDVBezeichnerPfad       = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", ds.m_Nummer, ds.m_NummerAnlage12, ds.m_NummerAbgang12);
                            }
                            else if (dokument.m_Bemerkung == "Abgang 13")
                            {
                                dokument.m_UDVSchluesselWert       = string.Format("{0}", ds.m_IdAbgang13);
                                dokument.m_ObjektBezeichner        = string.Format("Abgang: {0}", ds.m_NummerAbgang13);
                                dokument.m_UDVVerweis              = string.Format("(Strom > Umspannstationen > Niederspannungsanlage > Abgänge)({0})", ds.m_NummerAbgang13);
                                dokument.m_UDVBezeichnerPfad       = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", ds.m_Nummer, ds.m_NummerAnlage13, ds.m_NummerAbgang13);
                            }
                            else if (dokument.m_Bemerkung == "Abgang 14")
                            {
                                dokument.m_UDVSchluesselWert       = string.Format("{0}", ds.m_IdAbgang14);
                                dokument.m_ObjektBezeichner        = string.Format("Abgang: {0}", ds.m_NummerAbgang14);
                                dokument.m_UDVVerweis              = string.Format("(Strom > Umspannstationen > Niederspannungsanlage > Abgänge)({0})", ds.m_NummerAbgang14);
                                dokument.m_UDVBezeichnerPfad       = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", ds.m_Nummer, ds.m_NummerAnlage14, ds.m_NummerAbgang14);
                            }
                            else if (dokument.m_Bemerkung == "Abgang 15")
                            {
                                dokument.m_UDVSchluesselWert       = string.Format("{0}", ds.m_IdAbgang15);
                                dokument.m_ObjektBezeichner        = string.Format("Abgang: {0}", ds.m_NummerAbgang15);
                                dokument.m_UDVVerweis              = string.Format("(Strom > Umspannstationen > Niederspannungsanlage > Abgänge)({0})", ds.m_NummerAbgang15);
                                dokument.m_UDVBezeichnerPfad       = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", ds.m_Nummer, ds.m_NummerAnlage15, ds.m_NummerAbgang15);
                            }
                            else if (dokument.m_Bemerkung == "Abgang 16")
                            {
                                dokument.m_UDVSchluesselWert       = string.Format("{0}", ds.m_IdAbgang16);
                                dokument.m_ObjektBezeichner        = string.Format("Abgang: {0}", ds.m_NummerAbgang16);
                                dokument.m_UDVVerweis              = string.Format("(Strom > Umspannstationen > Niederspannungsanlage > Abgänge)({0})", ds.m_NummerAbgang16);
                                dokument.m_UDVBezeichnerPfad       = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", ds.m_Nummer, ds.m_NummerAnlage16, ds.m_NummerAbgang16);
                            }
                            else if (dokument.m_Bemerkung == "Abgang 17")
                            {
                                dokument.m_UDVSchluesselWert       = string.Format("{0}", ds.m_IdAbgang17);
                                dokument.m_ObjektBezeichner        = string.Format("Abgang: {0}", ds.m_NummerAbgang17);
                                dokument.m_UDVVerweis              = string.Format("(Strom > Umspannstationen > Niederspannungsanlage > Abgänge)({0})", ds.m_NummerAbgang17);
                                dokument.m_UDVBezeichnerPfad       = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", ds.m_Nummer, ds.m_NummerAnlage17, ds.m_NummerAbgang17);
                            }
                            else if (dokument.m_Bemerkung == "Abgang 18")
                            {
                                dokument.m_UDVSchluesselWert       = string.Format("{0}", ds.m_IdAbgang18);
                                dokument.m_ObjektBezeichner        = string.Format("Abgang: {0}", ds.m_NummerAbgang18);
                                dokument.m_UDVVerweis              = string.Format("(Strom > Umspannstationen > Niederspannungsanlage > Abgänge)({0})", ds.m_NummerAbgang18);
                                dokument.m_UDVBezeichnerPfad       = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", ds.m_Nummer, ds.m_NummerAnlage18, ds.m_NummerAbgang18);
                            }
                            else if (dokument.m_Bemerkung == "Abgang 19")
                            {
                                dokument.m_UDVSchluesselWert       = string.Format("{0}", ds.m_IdAbgang19);
                                dokument.m_ObjektBezeichner        = string.Format("Abgang: {0}", ds.m_NummerAbgang19);
                                dokument.m_UDVVerweis              = string.Format("(Strom > Umspannstationen > Niederspannungsanlage > Abgänge)({0})", ds.m_NummerAbgang19);
                                dokument.m_UDVBezeichnerPfad       = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", ds.m_Nummer, ds.m_NummerAnlage19, ds.m_NummerAbgang19);
                            }
                            else if (dokument.m_Bemerkung == "Abgang 20")
                            {
                                dokument.m_UDVSchluesselWert       = string.Format("{0}", ds.m_IdAbgang20);
                                dokument.m_ObjektBezeichner        = string.Format("Abgang: {0}", ds.m_NummerAbgang20);
                                dokument.m_UDVVerweis              = string.Format("(Strom > Umspannstationen > Niederspannungsanlage > Abgänge)({0})", ds.m_NummerAbgang20);
                                dokument.m_UDVBezeichnerPfad       = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", ds.m_Nummer, ds.m_NummerAnlage20, ds.m_NummerAbgang20);
                            }
                            else if (dokument.m_Bemerkung == "Abgang 21")
                            {
                                dokument.m_UDVSchluesselWert       = string.Format("{0}", ds.m_IdAbgang21);
                                dokument.m_ObjektBezeichner        = string.Format("Abgang: {0}", ds.m_NummerAbgang21);
                                dokument.m_UDVVerweis              = string.Format("(Strom > Umspannstationen > Niederspannungsanlage > Abgänge)({0})", ds.m_NummerAbgang21);
                                dokument.m_UDVBezeichnerPfad       = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", ds.m_Nummer, ds.m_NummerAnlage21, ds.m_NummerAbgang21);
                            }
                            else if (dokument.m_Bemerkung == "Abgang 22")
                            {
                                dokument.m_UDVSchluesselWert       = string.Format("{0}", ds.m_IdAbgang22);
                                dokument.m_ObjektBezeichner        = string.Format("Abgang: {0}", ds.m_NummerAbgang22);
                                dokument.m_UDVVerweis              = string.Format("(Strom > Umspannstationen > Niederspannungsanlage > Abgänge)({0})", ds.m_NummerAbgang22);
                                dokument.m_UDVBezeichnerPfad       = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", ds.m_Nummer, ds.m_NummerAnlage22, ds.m_NummerAbgang22);
                            }
                            else if (dokument.m_Bemerkung == "Abgang 23")
                            {
                                dokument.m_UDVSchluesselWert       = string.Format("{0}", ds.m_IdAbgang23);
                                dokument.m_ObjektBezeichner        = string.Format("Abgang: {0}", ds.m_NummerAbgang23);
                                dokument.m_UDVVerweis              = string.Format("(Strom > Umspannstationen > Niederspannungsanlage > Abgänge)({0})", ds.m_NummerAbgang23);
                                dokument.m_UDVBezeichnerPfad       = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", ds.m_Nummer, ds.m_NummerAnlage23, ds.m_NummerAbgang23);
                            }
                            else if (dokument.m_Bemerkung == "Abgang 24")
                            {
                                dokument.m_UDVSchluesselWert       = string.Format("{0}", ds.m_IdAbgang24);
                                dokument.m_ObjektBezeichner        = string.Format("Abgang: {0}", ds.m_NummerAbgang24);
                                dokument.m_UDVVerweis              = string.Format("(Strom > Umspannstationen > Niederspannungsanlage > Abgänge)({0})", ds.m_NummerAbgang24);
                                dokument.m_UDVBezeichnerPfad       = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", ds.m_Nummer, ds.m_NummerAnlage24, ds.m_NummerAbgang24);
                            }
                            else if (dokument.m_Bemerkung == "Abgang 25")
                            {
                                dokument.m_UDVSchluesselWert       = string.Format("{0}", ds.m_IdAbgang25);
                                dokument.m_ObjektBezeichner        = string.Format("Abgang: {0}", ds.m_NummerAbgang25);
                                dokument.m_UDVVerweis              = string.Format("(Strom > Umspannstationen > Niederspannungsanlage > Abgänge)({0})", ds.m_NummerAbgang25);
                                dokument.m_UDVBezeichnerPfad       = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", ds.m_Nummer, ds.m_NummerAnlage25, ds.m_NummerAbgang25);
                            }
                            else if (dokument.m_Bemerkung == "Abgang 26")
                            {
                                dokument.m_UDVSchluesselWert       = string.Format("{0}", ds.m_IdAbgang26);
                                dokument.m_ObjektBezeichner        = string.Format("Abgang: {0}", ds.m_NummerAbgang26);
                                dokument.m_UDVVerweis              = string.Format("(Strom > Umspannstationen > Niederspannungsanlage > Abgänge)({0})", ds.m_NummerAbgang26);
                                dokument.m_UDVBezeichnerPfad       = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", ds.m_Nummer, ds.m_NummerAnlage26, ds.m_NummerAbgang26);
                            }
                            else if (dokument.m_Bemerkung == "Abgang 27")
                            {
                                dokument.m_UDVSchluesselWert       = string.Format("{0}", ds.m_IdAbgang27);
                                dokument.m_ObjektBezeichner        = string.Format("Abgang: {0}", ds.m_NummerAbgang27);
                                dokument.m_UDVVerweis              = string.Format("(Strom > Umspannstationen > Niederspannungsanlage > Abgänge)({0})", ds.m_NummerAbgang27);
                                dokument.m_UDVBezeichnerPfad       = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", ds.m_Nummer, ds.m_NummerAnlage27, ds.m_NummerAbgang27);
                            }
                            else if (dokument.m_Bemerkung == "Abgang 28")
                            {
                                dokument.m_UDVSchluesselWert       = string.Format("{0}", ds.m_IdAbgang28);
                                dokument.m_ObjektBezeichner        = string.Format("Abgang: {0}", ds.m_NummerAbgang28);
                                dokument.m_UDVVerweis              = string.Format("(Strom > Umspannstationen > Niederspannungsanlage > Abgänge)({0})", ds.m_NummerAbgang28);
                                dokument.m_UDVBezeichnerPfad       = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", ds.m_Nummer, ds.m_NummerAnlage28, ds.m_NummerAbgang28);
                            }
                            else if (dokument.m_Bemerkung == "Abgang 29")
                            {
                                dokument.m_UDVSchluesselWert       = string.Format("{0}", ds.m_IdAbgang29);
                                dokument.m_ObjektBezeichner        = string.Format("Abgang: {0}", ds.m_NummerAbgang29);
                                dokument.m_UDVVerweis              = string.Format("(Strom > Umspannstationen > Niederspannungsanlage > Abgänge)({0})", ds.m_NummerAbgang29);
                                dokument.m_UDVBezeichnerPfad       = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", ds.m_Nummer, ds.m_NummerAnlage29, ds.m_NummerAbgang29);
                            }
                            else if (dokument.m_Bemerkung == "Abgang 30")
                            {
                                // Slot 30 is the last outlet slot the query fills. Outlets of a
                                // station beyond the thirtieth have no fields, and a remark
                                // "Abgang 31" has no branch.
                                dokument.m_UDVSchluesselWert       = string.Format("{0}", ds.m_IdAbgang30);
                                dokument.m_ObjektBezeichner        = string.Format("Abgang: {0}", ds.m_NummerAbgang30);
                                dokument.m_UDVVerweis              = string.Format("(Strom > Umspannstationen > Niederspannungsanlage > Abgänge)({0})", ds.m_NummerAbgang30);
                                // After this chain, exactly one branch or none has run, depending
                                // on the exact remark text.
                                dokument.m_UDVBezeichnerPfad       = string.Format("[Strom-Station: {0}] > [Niederspannungsanlage: {1}] > [Abgang: {2}]", ds.m_Nummer, ds.m_NummerAnlage30, ds.m_NummerAbgang30);
                            }

                            // The file fields are copied as returned, without trimming, and only
                            // for documents that passed the "Abgang" filter.
                            dokument.m_Bezeichnung = m_DBDoku.Reader["Bezeichnung"].ToString();
                            dokument.m_DateiName = m_DBDoku.Reader["DateiName"].ToString();
                            // If the provider returns these columns as date values, ToString
                            // formats them with the current culture, so their text can differ
                            // between machines.
                            dokument.m_ErstelltAm = m_DBDoku.Reader["ErstelltAm"].ToString();
                            dokument.m_ErfasstAm = m_DBDoku.Reader["ErfasstAm"].ToString();
                            dokument.m_ErfasstVon = m_DBDoku.Reader["ErfasstVon"].ToString();
                            // The original file path is carried over unchanged.
                            dokument.m_DateiPfadOri = m_DBDoku.Reader["DateiPfadOri"].ToString();

                            // Aufnahmedatum goes through the same ToString conversion as the other
                            // date columns.
                            dokument.m_Aufnahmedatum = m_DBDoku.Reader["Aufnahmedatum"].ToString();

                            // Every kept document goes into "Fotos", no matter which folder the
                            // document database gave, and its primary link always targets the
                            // outlet table.
                            dokument.m_Ordner                  = "Fotos";
                            // This table path is the same text that the slot branches wrapped in
                            // parentheses inside m_UDVVerweis.
                            dokument.m_UDVTabId                = "Strom > Umspannstationen > Niederspannungsanlage > Abgänge";
                            // "ID" is paired with the outlet ID that the slot branch put into
                            // m_UDVSchluesselWert.
                            dokument.m_UDVSchluesselFeld       = "ID";

                            // The second set of fields links the same document to the station as
                            // well. The escaped backslash leaves one backslash in the folder text,
                            // and the two spaces before "Niederspannungsanlage" are part of the
                            // value.
                            dokument.m_Ordner2                 = "3. Foto\\3.3  Niederspannungsanlage";
                            dokument.m_UDVTabId2               = "Strom > Umspannstationen";
                            // For station 4711 this gives "(Strom > Umspannstationen)(4711)".
                            dokument.m_UDVVerweis2             = string.Format("(Strom > Umspannstationen)({0})", ds.m_Nummer);
                            // For station 4711 the path is "[Strom-Station: 4711]".
                            dokument.m_UDVBezeichnerPfad2      = string.Format("[Strom-Station: {0}]", ds.m_Nummer);
                            // The second key field and value are empty, so the station link
                            // carries only the texts built from the station number.
                            dokument.m_UDVSchluesselFeld2      = "";
                            dokument.m_UDVSchluesselWert2      = "";
                            // For station 4711 this reads "Strom-Station: 4711".
                            dokument.m_ObjektBezeichner2       = string.Format("Strom-Station: {0}", ds.m_Nummer);

                            // The document is attached to the record it was queried for, even
                            // though its primary link points at one outlet of that station.
                            ds.m_Dokumente.Add(dokument);
                        }
                    }
                }
                else
                {
                    // Logged with the query text at debug level; the loop goes on with the next
                    // record.
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.debug, string.Format("        \t  Keine Dokumente gefunden! SQL: " + c));
                }

                // Each document reader is closed before the next record's query, on both the found
                // and the not-found paths.
                if (m_DBDoku.Reader != null) m_DBDoku.Reader.Close();
            }

            // Reached only when the station query returned rows and every document query
            // succeeded.
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.debug, string.Format("  ENDE: \t- STAMMDATEN HOLEN -"));
            // True here means m_Erfassungen holds all loaded records with their documents
            // attached.
            return true;
        }
        #endregion
    }
}
