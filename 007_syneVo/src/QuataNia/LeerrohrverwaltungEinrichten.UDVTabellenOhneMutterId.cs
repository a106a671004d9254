/*
 * Builds, as plain text, the INSERT statements that register four table definitions in
 * T_Sachdaten_Tabellen: the pipe table, the MRV sleeve table, a read-only overview of top-level
 * pipes with cable counts, and the selection-value list. All four rows leave MutterId NULL. Each
 * row carries Oracle queries as string values inside the outer insert, for listing records,
 * creating a new record and, for pipes, post-processing it. Table, schema and prefix names come
 * from instance fields through string.Format, so those fields must be set before the method is
 * called.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace QuataNia
{
 public partial class LeerrohrverwaltungEinrichten
 {

   #region "Fachschalenparameter"
   /// <summary>
   /// Returns the statements as text and does not touch a database. Each string.Format call fills
   /// {0} from m_DBBenutzer (Datenquelle '{0}.NET') and {1} from m_DBTabellenPraefix (every
   /// T{1}/V{1} table). {2} comes from m_UDVTabellenPraefix (Id and Titel), {3} from
   /// m_DBBenutzerStrom (schema of the descriptor, element and layer tables), and {4}, used only in
   /// the first statement, from m_DBBenutzerFachschalenPara. A placeholder index higher than the
   /// arguments a call passes throws FormatException. The inner SQL sits inside a single-quoted
   /// value, so every quote in it is doubled; a single quote would end the value early. Several
   /// statements inside one value are separated by lines holding only '#'.
   /// </summary>
   private List<string> GibUDVTabellenOhneMutterIdSQL()
   {
     string strSQL = string.Format( @"
SELECT
*
FROM
T_Sachdaten_Tabellen
WHERE
Id LIKE 'Strom > TK%'
AND MutterId IS NULL

");

     // The first statement defines the pipe table. Its listing keeps only top-level pipes and
     // counts their cable-free LR sub-pipes by DIMENSION: 120 counts as Groesser100, 100 as
     // 50bis100, 50 as bis50 and NULL as undefiniert. A new pipe gets MAX(NUMMER) + 1 over
     // top-level rows, or 1 if there are none. The post-processing steps must stay in order. The
     // updates set ANZAHL_UNTERROHRE and ANZAHL_ZUSAETZLICH from the first digit run in the type
     // view, and set FARBCODE, before each INSERT WHEN >= n reads them. Sub-pipes are capped at 30
     // and extras at 5, so counts 12 and 2 create numbers 1 to 14, with 13 and 14 uncoloured.
     List<string>Liste =  new List<string>();

     //Leerrohre
     Liste.Add(
string.Format(@"

INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`DeskriptorName1`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`) VALUES ('{2}Leerrohre','{2}Leerrohre','Leerrohr','Leerrohre',NULL,'{0}.NET','T{1}LEERROHRE','WITH
V_UNTERROHRE AS (
SELECT
  ID_LEERROHR,
  COUNT(ID_GUID) AS ANZAHL_UNTERROHRE
FROM
  T{1}LEERROHRE
WHERE
  TYP <> ''MRV''
GROUP BY
  ID_LEERROHR
),



V_MRV AS (
SELECT
  ID_LEERROHR,
  COUNT(ID_GUID) AS ANZAHL_MRV
FROM
  T{1}LEERROHRE
WHERE
  TYP = ''MRV''
GROUP BY
  ID_LEERROHR
),



V_KABEL AS (
SELECT
  ID_LEERROHR,
  COUNT(ID_GUID) AS ANZAHL_KABEL
FROM
  T{1}LEERROHRE_KABEL
GROUP BY
  ID_LEERROHR
),



V_KABEL_LWL AS (
SELECT
  t.ID_QUELLROHR,
  COUNT(k.ID_GUID) ANZAHL_KABEL
FROM
  T{1}LEERROHRE t
  LEFT JOIN T{1}LEERROHRE_KABEL k ON k.ID_QUELLROHR = t.ID_GUID
WHERE
  k.ID_GUID IS NOT NULL
  AND k.TYP = ''LWL''
GROUP BY
  t.ID_QUELLROHR
),



V_KABEL_CU AS (
SELECT
  t.ID_QUELLROHR,
  COUNT(k.ID_GUID) ANZAHL_KABEL
FROM
  T{1}LEERROHRE t
  LEFT JOIN T{1}LEERROHRE_KABEL k ON k.ID_QUELLROHR = t.ID_GUID
WHERE
  k.ID_GUID IS NOT NULL
  AND k.TYP = ''CU''
GROUP BY
  t.ID_QUELLROHR
),



V_LEERROHRE AS
(
  SELECT
    l.ID_QUELLROHR,
    l.ID_LEERROHR,
    l.ID_GUID,
    l.DIMENSION,
    ml.TYP AS TYP_MUTTER,
    l.TYP,
    l.AUSFUEHRUNG,
    k.ID_GUID AS ID_KABEL
  FROM
    T{1}LEERROHRE l
    LEFT JOIN T{1}LEERROHRE ml ON ml.ID_GUID = l.ID_LEERROHR
    LEFT JOIN T{1}LEERROHRE_KABEL k ON k.ID_LEERROHR = l.ID_GUID
),



V_ENUM2 AS
(
  SELECT
    d.WERT as NUMMER,
    r.ENUM_MASTER AS ENUM,
    e.TYP,
    l.LAYERNAME,
    r.ENUM_DETAIL AS ENUM2,
    e2.TYP as TYP2,
    l2.LAYERNAME AS LAYERNAME2
  FROM
    {3}.T_RELATION r
    LEFT JOIN {3}.T_ELEMENTE e on e.ENUM = r.ENUM_MASTER
    LEFT JOIN {3}.T_DESKRIPTOR d ON d.NAME = ''NR_S{1}LEERROHR'' and d.ENUM = r.ENUM_MASTER
    LEFT JOIN {3}.T_LAYER l ON l.LAYER_ID = e.LAYER_ID
    LEFT JOIN {3}.T_ELEMENTE e2 on e2.ENUM = r.ENUM_DETAIL
    LEFT JOIN {3}.T_LAYER l2 ON l2.LAYER_ID = e2.LAYER_ID
  WHERE
    e2.TYP = ''AcLY''
),


V_Tabelle as
(
  SELECT
    l.NUMMER,
    l.BEZEICHNUNG,
    l.FARBCODE,
  
    l.VON,
    l.BIS,
  
    l.DIMENSION,
    l.INNENDM,
    l.AUSSENDM,
    l.WANDSTAERKE,
  
    t.ART,
    t.AUSFUEHRUNG,
    l.MATERIAL,
    l.HERSTELLER,
    l.BAUJAHR,

    l.EIGENTUEMER,
    l.MIETER,
  
    l.BEMERKUNG,
  
    CASE WHEN k_cu.ANZAHL_KABEL IS NOT NULL THEN k_cu.ANZAHL_KABEL ELSE 0 END AS ANZAHL_KABEL_CU,
    CASE WHEN k_lwl.ANZAHL_KABEL IS NOT NULL THEN k_lwl.ANZAHL_KABEL ELSE 0 END AS ANZAHL_KABEL_LWL,
  
    (
     SELECT
      COUNT(vl.ID_GUID)
     FROM
      V_LEERROHRE vl
     WHERE
      vl.ID_QUELLROHR = l.ID_GUID
      AND (vl.TYP = ''MRV'' OR (vl.TYP_MUTTER IS NULL AND vl.TYP NOT IN (SELECT SCHLUESSEL FROM T{1}LEERROHRE_AUSWAHLFELDER WHERE THEMA = ''Leerrohr > Typ'' AND SCHLUESSEL <> ''MRV'')))
    )
    AS ANZAHL_MRV_GESAMT,
  
  
    (
     SELECT
      COUNT(vl.ID_GUID)
     FROM
      V_LEERROHRE vl
     WHERE
      vl.ID_QUELLROHR = l.ID_GUID
      AND vl.TYP = ''LR''
      AND (vl.TYP_MUTTER IS NULL OR vl.TYP_MUTTER IN (SELECT SCHLUESSEL FROM T{1}LEERROHRE_AUSWAHLFELDER WHERE THEMA = ''Leerrohr > Typ'' AND SCHLUESSEL <> ''MRV''))
      AND vl.ID_KABEL IS NULL
      AND vl.DIMENSION > 100
    )
    AS ANZAHL_GROESSER100,
  
    (
     SELECT
      COUNT(vl.ID_GUID)
     FROM
      V_LEERROHRE vl
     WHERE
      vl.ID_QUELLROHR = l.ID_GUID
      AND vl.TYP = ''LR''
      AND (vl.TYP_MUTTER IS NULL OR vl.TYP_MUTTER IN (SELECT SCHLUESSEL FROM T{1}LEERROHRE_AUSWAHLFELDER WHERE THEMA = ''Leerrohr > Typ'' AND SCHLUESSEL <> ''MRV''))
      AND vl.ID_KABEL IS NULL
      AND vl.DIMENSION <= 100
      AND vl.DIMENSION > 50
    )
    AS ANZAHL_50BIS100,
  
    (
     SELECT
      COUNT(vl.ID_GUID)
     FROM
      V_LEERROHRE vl
     WHERE
      vl.ID_QUELLROHR = l.ID_GUID
      AND vl.TYP = ''LR''
      AND (vl.TYP_MUTTER IS NULL OR vl.TYP_MUTTER IN (SELECT SCHLUESSEL FROM T{1}LEERROHRE_AUSWAHLFELDER WHERE THEMA = ''Leerrohr > Typ'' AND SCHLUESSEL <> ''MRV''))
      AND vl.ID_KABEL IS NULL
      AND vl.DIMENSION <= 50
    )
    AS ANZAHL_BIS50,
  
    (
     SELECT
      COUNT(vl.ID_GUID)
     FROM
      V_LEERROHRE vl
     WHERE
      vl.ID_QUELLROHR = l.ID_GUID
      AND vl.TYP = ''LR''
      AND (vl.TYP_MUTTER IS NULL OR vl.TYP_MUTTER IN (SELECT SCHLUESSEL FROM T{1}LEERROHRE_AUSWAHLFELDER WHERE THEMA = ''Leerrohr > Typ'' AND SCHLUESSEL <> ''MRV''))
      AND vl.ID_KABEL IS NULL
      AND vl.DIMENSION IS NULL
    )
    AS ANZAHL_UNDEFINIERT,
  
    (
     SELECT
      COUNT(vl.ID_GUID)
     FROM
      V_LEERROHRE vl
     WHERE
      vl.ID_QUELLROHR = l.ID_GUID
      AND ((vl.TYP = ''LR'' AND vl.TYP_MUTTER NOT IN (SELECT SCHLUESSEL FROM T{1}LEERROHRE_AUSWAHLFELDER WHERE THEMA = ''Leerrohr > Typ'' AND SCHLUESSEL <> ''MRV'')) OR (vl.TYP = ''MR''))
      AND vl.ID_KABEL IS NULL
    )
    AS ANZAHL_MIKROROHRE,
  
    CASE WHEN u.ANZAHL_UNTERROHRE IS NOT NULL THEN u.ANZAHL_UNTERROHRE ELSE 0 END AS ANZAHL_UNTERROHRE,
    CASE WHEN m.ANZAHL_MRV IS NOT NULL THEN m.ANZAHL_MRV ELSE 0 END AS ANZAHL_MRV,
    CASE WHEN k.ANZAHL_KABEL IS NOT NULL THEN k.ANZAHL_KABEL ELSE 0 END AS ANZAHL_KABEL,
    
    e.enum,
    e.par_d_03 as Len,
    l.layername,
  
    ve2.enum2,
  
    l.NUMMER AS BEZEICHNER,
    l.NUMMER || '' - '' || CASE WHEN t.SCHLUESSEL IN (SELECT SCHLUESSEL FROM T{1}LEERROHRE_AUSWAHLFELDER WHERE THEMA = ''Leerrohr > Typ'') THEN a.WERT ELSE ''Mikrorohrverband'' END || CASE WHEN l.BEZEICHNUNG IS NOT NULL THEN '' - '' || l.BEZEICHNUNG ELSE NULL END AS BEZEICHNERLANG,
    l.TYP,
    l.TYP_FEST,
    l.ID_LEERROHR,
    l.ID_GUID
  
  FROM
    T{1}LEERROHRE l
    LEFT JOIN V_UNTERROHRE u ON u.ID_LEERROHR = l.ID_GUID
    LEFT JOIN V_MRV m ON m.ID_LEERROHR = l.ID_GUID
    LEFT JOIN V_KABEL k ON k.ID_LEERROHR = l.ID_GUID
    LEFT JOIN V{1}LEERROHRE_TYP t ON t.SCHLUESSEL = l.TYP
    LEFT JOIN T{1}LEERROHRE_AUSWAHLFELDER a ON a.SCHLUESSEL = l.TYP AND a.THEMA = ''Leerrohr > Typ''
    LEFT JOIN V_KABEL_CU k_cu ON k_cu.ID_QUELLROHR = l.ID_GUID
    LEFT JOIN V_KABEL_LWL k_lwl ON k_lwl.ID_QUELLROHR = l.ID_GUID
    
    LEFT JOIN {3}.T_Deskriptor d
     ON d.Name = ''S_TK_LEERROHR_NR''
      AND d.Wert = to_char( l.Nummer )
      
    LEFT JOIN {3}.T_Elemente e
     ON e.enum = d.enum   
  
    LEFT JOIN {3}.T_Layer l
     ON l.layer_id = e.layer_id
  
    LEFT JOIN V_ENUM2 ve2
     ON ve2.ENUM = e.ENUM   
  
  WHERE
    l.ID_LEERROHR IS NULL
)  


SELECT
 Nummer,
 Bezeichnung,
 Farbcode,
 von,
 bis,
 Dimension,
 InnenDM,
 AussenDM,
 WandStaerke,
 Art,
 Ausfuehrung,
 Material,
 Hersteller,
 Baujahr,
 Eigentuemer,
 Mieter,
 Bemerkung,
 Anzahl_Kabel_Cu,
 Anzahl_Kabel_LWL,
 Anzahl_MRV_Gesamt,
 
 Anzahl_bis50,
 Anzahl_50bis100,
 Anzahl_Groesser100,
 
 Anzahl_undefiniert,
 Anzahl_Mikrorohre,
 Anzahl_Unterrohre,
 Anzahl_MRV,
 Anzahl_Kabel,
 
 ENum,
 ENum2,
 Len,
 Layername,
 ''Objekt: TK-Leerrohr'' || CHR(13) ||
 ''Nummer: '' || Nummer || CHR(13) ||
 CASE WHEN Art <> ''Leerrohr'' THEN ''Art: '' || Art || CHR(13) END ||
 CASE WHEN Ausfuehrung <> ''Leerrohr'' THEN ''Ausführung: '' || Ausfuehrung || CHR(13) END ||
 CASE WHEN Anzahl_Kabel_LWL > 0 THEN ''Anzahl LWL-Kabel: '' || Anzahl_Kabel_LWL || CHR(13) END ||
 CASE WHEN Anzahl_Kabel_CU > 0 THEN ''Anzahl Kupfer-Kabel: '' || Anzahl_Kabel_CU || CHR(13) END ||
 CASE WHEN Anzahl_MRV_GESAMT > 0 THEN ''Anzahl Mikrorohrverbände: '' || Anzahl_MRV_Gesamt || CHR(13) END ||
 CASE WHEN Anzahl_UNTERROHRE > 0 THEN ''Anzahl Unterrohre: '' || Anzahl_UNTERROHRE 
 END Tooltip,
 
 Bezeichner,
 BezeichnerLang,
 Typ,
 Typ_Fest,
 Id_Leerrohr,
 Id_guid

FROM 
 V_Tabelle

ORDER BY
  1',NULL,'SELECT
  COALESCE( MAX(NUMMER) + 1, 1 ) AS NUMMER
FROM
  T{1}LEERROHRE
WHERE
  ID_LEERROHR IS NULL

#

SELECT
  NULL AS BEZEICHNUNG,
  NULL AS VON,
  NULL AS BIS,
  NULL AS DIMENSION,
  NULL AS INNENDM,
  NULL AS AUSSENDM,
  NULL AS WANDSTAERKE,
  NULL AS ANZAHL_UNTERROHRE,
  NULL AS TYP,
  NULL AS MATERIAL,
  NULL AS HERSTELLER,
  NULL AS EIGENTUEMER,
  NULL AS FARBCODE,
  NULL AS BEMERKUNG,
  NULL AS ID_LEERROHR,
  RAWTOHEX(SYS_GUID()) AS ID_GUID

FROM
  DUAL
',NULL,'UPDATE
  T{1}LEERROHRE l
SET
  l.TYP_FEST = l.TYP,
  l.ID_QUELLROHR = l.ID_GUID
WHERE
  l.ID_GUID = ''^Id''

#

UPDATE
  T{1}LEERROHRE l
SET
  l.ANZAHL_UNTERROHRE = (SELECT
                           TO_NUMBER( REGEXP_SUBSTR( ANZAHL_UNTERROHRE, ''\d+'' ) ) AS ANZAHL_UNTERROHRE
                         FROM
                           V{1}LEERROHRE_TYP v
                         WHERE
                           l.TYP = v.SCHLUESSEL)
WHERE
  l.ID_GUID = ''^Id''
  
#

UPDATE
  T{1}LEERROHRE l
SET
  l.ANZAHL_ZUSAETZLICH = (SELECT
                            TO_NUMBER( REGEXP_SUBSTR( ANZAHL_ZUSAETZLICH, ''\d+'' ) ) AS ANZAHL_ZUSAETZLICH
                          FROM
                            V{1}LEERROHRE_TYP v
                          WHERE
                            l.TYP = v.SCHLUESSEL)
WHERE
  l.ID_GUID = ''^Id''

#

UPDATE
  T{1}LEERROHRE l
SET
  l.FARBCODE = (SELECT
                  v.FARBCODE
                FROM
                  V{1}LEERROHRE_TYP v
                WHERE
                  l.TYP = v.SCHLUESSEL)
WHERE
  l.ID_GUID = ''^Id''


#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 1
THEN INTO
  T{1}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, DIMENSION, STRICHCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          1 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {4}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 1
                                                           ) AS FARBCODE,
                                                           CASE
                                                             WHEN (SELECT TYP FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') = ''MR4'' THEN ''20''
                                                             ELSE NULL
                                                           END AS DIMENSION,
                                                           CASE
                                                             WHEN (SELECT TYP FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') = ''MR4'' THEN ''1''
                                                             ELSE NULL
                                                           END AS STRICHCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL

#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 2
THEN INTO
  T{1}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, DIMENSION, STRICHCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          2 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {4}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 2
                                                           ) AS FARBCODE,
                                                           CASE
                                                             WHEN (SELECT TYP FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') = ''MR4'' THEN ''20''
                                                             ELSE NULL
                                                           END AS DIMENSION,
                                                           CASE
                                                             WHEN (SELECT TYP FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') = ''MR4'' THEN ''2''
                                                             ELSE NULL
                                                           END AS STRICHCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL

#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 3
THEN INTO
  T{1}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, DIMENSION, STRICHCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          3 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {4}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 3
                                                           ) AS FARBCODE,
                                                           CASE
                                                             WHEN (SELECT TYP FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') = ''MR4'' THEN ''20''
                                                             ELSE NULL
                                                           END AS DIMENSION,
                                                           CASE
                                                             WHEN (SELECT TYP FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') = ''MR4'' THEN ''3''
                                                             ELSE NULL
                                                           END AS STRICHCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL

#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 4
THEN INTO
  T{1}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, DIMENSION, STRICHCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          4 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {4}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 4
                                                           ) AS FARBCODE,
                                                           CASE
                                                             WHEN (SELECT TYP FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') = ''MR4'' THEN ''20''
                                                             ELSE NULL
                                                           END AS DIMENSION,
                                                           CASE
                                                             WHEN (SELECT TYP FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') = ''MR4'' THEN ''0''
                                                             ELSE NULL
                                                           END AS STRICHCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL

#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 5
THEN INTO
  T{1}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          5 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {4}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 5
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL

#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 6
THEN INTO
  T{1}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          6 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {4}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 6
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL

#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 7
THEN INTO
  T{1}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          7 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {4}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 7
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL

#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 8
THEN INTO
  T{1}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          8 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {4}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 8
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL

#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 9
THEN INTO
  T{1}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          9 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {4}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 9
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL

#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 10
THEN INTO
  T{1}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          10 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {4}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 10
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL

#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 11
THEN INTO
  T{1}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          11 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {4}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 11
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL

#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 12
THEN INTO
  T{1}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          12 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {4}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 12
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL

#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 13
THEN INTO
  T{1}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          13 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {4}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 13
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL

#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 14
THEN INTO
  T{1}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          14 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {4}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 14
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL

#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 15
THEN INTO
  T{1}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          15 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {4}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 15
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL

#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 16
THEN INTO
  T{1}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          16 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {4}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 16
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL

#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 17
THEN INTO
  T{1}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          17 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {4}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 17
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL

#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 18
THEN INTO
  T{1}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          18 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {4}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 18
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL

#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 19
THEN INTO
  T{1}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          19 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {4}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 19
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL

#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 20
THEN INTO
  T{1}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          20 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {4}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 20
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL

#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 21
THEN INTO
  T{1}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          21 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {4}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 21
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL

#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 22
THEN INTO
  T{1}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          22 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {4}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 22
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL

#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 23
THEN INTO
  T{1}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          23 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {4}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 23
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL

#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 24
THEN INTO
  T{1}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          24 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {4}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 24
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL

#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 25
THEN INTO
  T{1}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          25 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {4}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 25
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL

#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 26
THEN INTO
  T{1}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          26 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {4}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 26
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL


#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 27
THEN INTO
  T{1}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          27 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {4}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 27
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL


#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 28
THEN INTO
  T{1}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          28 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {4}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 28
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL


#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 29
THEN INTO
  T{1}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          29 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {4}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 29
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL


#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 30
THEN INTO
  T{1}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          30 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {4}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 30
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL

#

INSERT WHEN
  (SELECT ANZAHL_ZUSAETZLICH FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 1
THEN INTO
  T{1}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          (SELECT ANZAHL_UNTERROHRE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') + 1 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          NULL AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL

#

INSERT WHEN
  (SELECT ANZAHL_ZUSAETZLICH FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 2
THEN INTO
  T{1}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          (SELECT ANZAHL_UNTERROHRE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') + 2 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          NULL AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL

#

INSERT WHEN
  (SELECT ANZAHL_ZUSAETZLICH FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 3
THEN INTO
  T{1}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          (SELECT ANZAHL_UNTERROHRE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') + 3 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          NULL AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL

#

INSERT WHEN
  (SELECT ANZAHL_ZUSAETZLICH FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 4
THEN INTO
  T{1}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          (SELECT ANZAHL_UNTERROHRE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') + 4 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          NULL AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL

#

INSERT WHEN
  (SELECT ANZAHL_ZUSAETZLICH FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 5
THEN INTO
  T{1}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          (SELECT ANZAHL_UNTERROHRE FROM T{1}LEERROHRE l WHERE l.ID_GUID = ''^Id'') + 5 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          NULL AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL',NULL,NULL,NULL,'ID_GUID','BEZEICHNER','BEZEICHNERLANG',NULL,'NUMMER',0,NULL,'ENUM','Polylinie','{3}',NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,'ENUM2',NULL,0,NULL,1,NULL,1,0,1,NULL,NULL,'S_TK_LEERROHR_NR',NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL);


",m_DBBenutzer, m_DBTabellenPraefix, m_UDVTabellenPraefix, m_DBBenutzerStrom, m_DBBenutzerFachschalenPara )
);

// The second statement registers the MRV sleeve table as point symbols, with XA and YA as
// coordinates and a TOOLTIP column. V_EBENE1 to V_EBENE3 label each entry whose TYP lies outside
// LR, MR and MR2 to MR4 by its depth. A top-level MRV 7 gives '7', MRV 3 in pipe 7 gives '7 - MRV
// 3', and MRV 3 inside Multi 4 number 2 of pipe 7 gives '7 - Multi 4 2 - MRV 3'. A sleeve's ID_MRV
// is matched to that key, and its number to a descriptor of either sleeve name. This call passes
// four arguments, so no {4} may appear here.
Liste.Add(
string.Format(@"

INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`DeskriptorName1`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`) VALUES ('{2}Leerrohre > MRV','{2}Leerrohre > MRV-Muffen','MRV-Muffe','MRV-Muffen',NULL,'{0}.NET','T{1}LEERROHRE_MRV','WITH V_EBENE1 AS
(
SELECT
lrm.NUMMER AS NUMMER3,
NULL AS TYP2,
NULL AS NUMMER2,
NULL AS TYP1,
NULL AS NUMMER1,

lrm.NUMMER AS NUMMER,
lrm.BEZEICHNUNG AS BEZEICHNUNG_MRV,
lrm.ID_GUID
FROM
T{1}LEERROHRE lrm
WHERE
lrm.ID_LEERROHR IS NULL
AND lrm.TYP NOT IN (''LR'', ''MR'', ''MR2'', ''MR3'', ''MR4'')
),

V_EBENE2 AS
(
SELECT
lrm2.NUMMER AS NUMMER3,
lrm.TYP AS TYP2,
lrm.NUMMER AS NUMMER2,
NULL AS TYP1,
NULL AS NUMMER1,

lrm2.NUMMER || '' - MRV '' || lrm.NUMMER AS NUMMER,
lrm.BEZEICHNUNG AS BEZEICHNUNG_MRV,
lrm.ID_GUID
FROM
T{1}LEERROHRE lrm
LEFT JOIN T{1}LEERROHRE lrm2 ON lrm2.ID_GUID = lrm.ID_LEERROHR
WHERE
lrm2.ID_LEERROHR IS NULL
AND lrm.ID_LEERROHR IS NOT NULL
AND lrm.TYP NOT IN (''LR'', ''MR'', ''MR2'', ''MR3'', ''MR4'')
),

V_EBENE3 AS
(
SELECT
lrm3.NUMMER AS NUMMER3,
lrm2.TYP AS TYP2,
lrm2.NUMMER AS NUMMER2,
lrm.TYP AS TYP1,
lrm.NUMMER AS NUMMER1,

lrm3.NUMMER || '' - ''
||
CASE
  WHEN lrm2.TYP = ''MR2'' THEN ''Multi 2''
  WHEN lrm2.TYP = ''MR3'' THEN ''Multi 3''
  WHEN lrm2.TYP = ''MR4'' THEN ''Multi 4''
  ELSE lrm2.TYP
END
||
'' '' || lrm2.NUMMER || '' - MRV '' || lrm.NUMMER AS NUMMER,
lrm.BEZEICHNUNG AS BEZEICHNUNG_MRV,
lrm.ID_GUID
FROM
T{1}LEERROHRE lrm
LEFT JOIN T{1}LEERROHRE lrm2 ON lrm2.ID_GUID = lrm.ID_LEERROHR
LEFT JOIN T{1}LEERROHRE lrm3 ON lrm3.ID_GUID = lrm2.ID_LEERROHR
WHERE
lrm3.ID_LEERROHR IS NULL
AND lrm2.ID_LEERROHR IS NOT NULL
AND lrm.ID_LEERROHR IS NOT NULL
AND lrm.TYP NOT IN (''LR'', ''MR'', ''MR2'', ''MR3'', ''MR4'')
),

V_GESAMT AS
(
SELECT
NUMMER3,
TYP2,
NUMMER2,
NUMMER1,
TO_CHAR(NUMMER) AS WERT,
ID_GUID AS SCHLUESSEL
FROM
V_EBENE1

UNION

SELECT
NUMMER3,
TYP2,
NUMMER2,
NUMMER1,
TO_CHAR(NUMMER) AS WERT,
ID_GUID AS SCHLUESSEL
FROM
V_EBENE2

UNION

SELECT
NUMMER3,
TYP2,
NUMMER2,
NUMMER1,
TO_CHAR(NUMMER) AS WERT,
ID_GUID AS SCHLUESSEL
FROM
V_EBENE3
)




SELECT
  v.NUMMER,
  v.ID_MRV,
  v.BEMERKUNG,

  ges.NUMMER3,
  ges.TYP2,
  ges.NUMMER2,
  ges.NUMMER1,
  
  e.enum,
  e.par_t_01,
  l.layername,
  e.xa,
  e.ya,
  ''Objekt: Muffe auf Mikrorohrverband'' || CHR(13) ||
  ''Nummer: '' || v.Nummer as Tooltip,
  
  v.NUMMER AS BEZEICHNER,
  v.ID_GUID

FROM
  T{1}LEERROHRE_MRV v
  LEFT JOIN V_GESAMT ges on ges.SCHLUESSEL = v.ID_MRV
  
  LEFT JOIN {3}.T_Deskriptor d
   ON d.Name IN (''S_NR_LWL_MRV_MUFFE'', ''S_NR_LWL_MRV_STADT_MUFFE'')
    AND d.Wert = to_char(v.Nummer)  
    
  LEFT JOIN {3}.T_Elemente e
   ON d.enum = e.enum

  LEFT JOIN {3}.T_Layer l
   ON l.layer_id = e.layer_id
    

ORDER BY
  v.NUMMER,
  ges.NUMMER3 NULLS FIRST,
  ges.TYP2 NULLS FIRST,
  ges.NUMMER2 NULLS FIRST,
  ges.NUMMER1 NULLS FIRST',NULL,'SELECT  
  COALESCE( MAX(NUMMER) + 1, 1 ) AS NUMMER
FROM
  T{1}LEERROHRE_MRV

#

SELECT
  NULL AS ID_MRV,
  RAWTOHEX(SYS_GUID()) AS ID_GUID
FROM
  DUAL',NULL,NULL,NULL,NULL,NULL,'ID_GUID','BEZEICHNER',NULL,NULL,NULL,0,NULL,'ENUM','Symbol','{3}','XA','YA','TOOLTIP',NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL);


",m_DBBenutzer, m_DBTabellenPraefix, m_UDVTabellenPraefix, m_DBBenutzerStrom )
);

     // The third statement registers a read-only view (NurLesen 1, no create query) over the pipe
     // table, listing every top-level pipe sorted by NUMMER. Cable counts come from cables whose
     // ID_QUELLROHR names a pipe row, grouped under that row's own ID_QUELLROHR; the CASE turns a
     // missing count into 0. BEZEICHNERLANG joins the number, a type label and the name. A type
     // listed under 'Leerrohr > Typ' shows that entry's WERT, and any other type shows
     // 'Mikrorohrverband'. ' - ' plus BEZEICHNUNG is appended only when a name exists.
     Liste.Add(
string.Format(@"

INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`DeskriptorName1`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`) VALUES ('{2}Leerrohre > Übersichten > Quellrohre mit Kabeln','{2}Leerrohre > Übersichten > Quellrohre mit Kabeln','Leerrohr','Leerrohre',NULL,'{0}.NET','T{1}LEERROHRE','WITH V_KABEL_LWL AS (
SELECT
  t.ID_QUELLROHR,
  COUNT(k.ID_GUID) ANZAHL_KABEL
FROM
  T{1}LEERROHRE t
  LEFT JOIN T{1}LEERROHRE_KABEL k ON k.ID_QUELLROHR = t.ID_GUID
WHERE
  k.ID_GUID IS NOT NULL
  AND k.TYP = ''LWL''
GROUP BY
  t.ID_QUELLROHR
),



V_KABEL_CU AS (
SELECT
  t.ID_QUELLROHR,
  COUNT(k.ID_GUID) ANZAHL_KABEL
FROM
  T{1}LEERROHRE t
  LEFT JOIN T{1}LEERROHRE_KABEL k ON k.ID_QUELLROHR = t.ID_GUID
WHERE
  k.ID_GUID IS NOT NULL
  AND k.TYP = ''CU''
GROUP BY
  t.ID_QUELLROHR
)




SELECT
  l.NUMMER,
  l.BEZEICHNUNG,

  l.VON,
  l.BIS,

  l.DIMENSION,
  l.INNENDM,
  l.AUSSENDM,
  l.WANDSTAERKE,

  t.ART,
  t.AUSFUEHRUNG,
  l.MATERIAL,
  l.HERSTELLER,
  l.EIGENTUEMER,
  l.MIETER,
  l.FARBCODE,

  l.BEMERKUNG,

  CASE WHEN k_cu.ANZAHL_KABEL IS NOT NULL THEN k_cu.ANZAHL_KABEL ELSE 0 END AS ANZAHL_KABEL_CU,
  CASE WHEN k_lwl.ANZAHL_KABEL IS NOT NULL THEN k_lwl.ANZAHL_KABEL ELSE 0 END AS ANZAHL_KABEL_LWL,

  l.NUMMER AS BEZEICHNER,
  l.NUMMER || '' - '' || CASE WHEN t.SCHLUESSEL IN (SELECT SCHLUESSEL FROM T{1}LEERROHRE_AUSWAHLFELDER WHERE THEMA = ''Leerrohr > Typ'') THEN a.WERT ELSE ''Mikrorohrverband'' END || CASE WHEN l.BEZEICHNUNG IS NOT NULL THEN '' - '' || l.BEZEICHNUNG ELSE NULL END AS BEZEICHNERLANG,
  l.TYP,
  l.TYP_FEST,
  l.ID_LEERROHR,
  l.ID_GUID

FROM
  T{1}LEERROHRE l
  LEFT JOIN V{1}LEERROHRE_TYP t ON t.SCHLUESSEL = l.TYP
  LEFT JOIN T{1}LEERROHRE_AUSWAHLFELDER a ON a.SCHLUESSEL = l.TYP AND a.THEMA = ''Leerrohr > Typ''
  LEFT JOIN V_KABEL_CU k_cu ON k_cu.ID_QUELLROHR = l.ID_GUID
  LEFT JOIN V_KABEL_LWL k_lwl ON k_lwl.ID_QUELLROHR = l.ID_GUID

WHERE
  l.ID_LEERROHR IS NULL

ORDER BY
  1',NULL,NULL,NULL,NULL,NULL,NULL,NULL,'ID_GUID','BEZEICHNER','BEZEICHNERLANG',NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL);


",m_DBBenutzer, m_DBTabellenPraefix, m_UDVTabellenPraefix )
);
	 // The fourth statement registers the editable selection-value table, keyed by ID and labelled
	 // by THEMA. Sorting splits WERT into its first non-digit run and the number in its first
	 // digit run. Within one THEMA, 'DN 50' therefore comes before 'DN 110', which plain text
	 // order would reverse. Among equal text parts, values without digits come first because of
	 // NULLS FIRST. A new row gets MAX(ID) + 1, or 1 when the table is empty. The 'Leerrohr > Typ'
	 // entries here supply the type labels and type filters used in the pipe queries.
	 Liste.Add(
string.Format(@"

INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`DeskriptorName1`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`) VALUES ('{2}Leerrohre > Verwaltung > Auswahlfelder','{2}Leerrohre > Verwaltung > Auswahlfelder','Auswahlfeld','Auswahlfelder',NULL,'{0}.NET','T{1}LEERROHRE_AUSWAHLFELDER','SELECT 
  THEMA, 
  WERT, 
  SCHLUESSEL, 
  BEMERKUNG, 
  ID 

FROM 
  T{1}LEERROHRE_AUSWAHLFELDER

ORDER BY 
  THEMA, 
  REGEXP_SUBSTR(WERT, ''\D+'') NULLS FIRST, 
  TO_NUMBER(REGEXP_SUBSTR(WERT, ''[[:digit:]]+'')) NULLS FIRST',NULL,'SELECT 
  COALESCE(MAX(ID) + 1, 1) AS ID, 
  NULL AS WERT, 
  NULL AS SCHLUESSEL, 
  NULL AS BEMERKUNG 

FROM 
  T{1}LEERROHRE_AUSWAHLFELDER',NULL,NULL,NULL,NULL,NULL,'ID','THEMA',NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL);


",m_DBBenutzer, m_DBTabellenPraefix, m_UDVTabellenPraefix )
);

     // Each call builds a fresh list holding the four statements in this order: pipes, MRV
     // sleeves, cable overview, selection values.
     return Liste;
   }
   #endregion "Fachschalenparameter"
 }
}
