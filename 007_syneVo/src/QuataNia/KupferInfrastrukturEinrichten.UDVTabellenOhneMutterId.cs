/*
 * Builds the SQL INSERT statements that register four copper tables (selection values, services,
 * cables, nodes) as rows of T_Sachdaten_Tabellen. Each row carries the Oracle queries used to list
 * records, prefill a new record, follow up after an insert and run before loading.
 * GibUDVTabellenOhneMutterIdSQL builds one string.Format result per table, filling in the database
 * user as {0}, the table prefix as {1} and the UDV prefix as {2}, plus two further schema names
 * for the cable row. The MutterId column is NULL in all four rows. Nothing is executed here; the
 * method only builds the strings, so the prefix fields must hold their values before the call.
 */
using System.Collections.Generic;

namespace QuataNia
{
    /// <summary>
    /// Builds the configuration statements; the database user and table prefixes are substituted
    /// into every one of them.
    /// </summary>
    public partial class KupferInfrastrukturEinrichten
    {
        /// <summary>
        /// Returns a new list on every call, with one INSERT per table. Inside each verbatim
        /// literal, doubled single quotes are SQL escaping for the outer INSERT, so ''-'' is stored
        /// as '-' in the query text kept in the row. The @ prefix keeps backslashes such as \1 in
        /// the regular expressions unchanged. Any literal brace added to these texts must be
        /// doubled, because string.Format would otherwise read it as a placeholder.
        /// </summary>
        private List<string> GibUDVTabellenOhneMutterIdSQL()
        {
            // The list is filled in a fixed order: Auswahlfelder, Dienste, Kabel, Knoten. In the
            // cable row, Anz_Fasern_Dienst counts DIENSTE_VERFOLGEN rows on the cable's fibers and
            // Anz_Fasern_Defekt counts fibers with defekt = '1'. The free count is the total minus
            // both, for example 24 - 6 - 2 = 16. Left joins through the CU_KABEL_NR descriptor add
            // graphic data, and a cable without graphic keeps NULL there. In Oracle, || ignores
            // NULL operands, so the tooltip then still reads the object line followed by "Typ: ".
            List<string> UdvTabellenSql = new List<string>(); // Liste aller SQL-Befehle zum Anlegen der UDV-Kupfer-Tabellen


            // Selection-value row. Its list query returns every AUSWAHLFELDER row, sorted by THEMA
            // and then WERT. Its new-record query fills everything with NULL except ID_GUID, which
            // Oracle's sys_guid() produces as a RAW value and RawToHex turns into hex text.
            // ID_GUID is set as the key field and WERT as the label field. No follow-up or
            // pre-load SQL is stored for this table.
            UdvTabellenSql.Add(string.Format(
@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`) VALUES ('{2}Auswahlfelder','Kupfer > Auswahlfelder','Wert',NULL,NULL,'{0}.NET','T{1}AUSWAHLFELDER','SELECT 
  THEMA, 
  WERT, 
  SCHLUESSEL, 
  BEMERKUNG, 
  ID_GUID

FROM 
  T{1}AUSWAHLFELDER 

ORDER BY 
  THEMA, 
  WERT',NULL,'SELECT 
  NULL AS WERT, 
  NULL AS SCHLUESSEL, 
  NULL AS BEMERKUNG, 
  RawToHex( sys_guid() )AS ID_GUID

FROM 
  T{1}AUSWAHLFELDER',NULL,NULL,NULL,NULL,NULL,'ID_GUID','WERT',NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL)
", m_DBBenutzer, m_DBTabellenPraefix, m_UDVTabellenPraefix));


            // Service row, the only one that also writes FunktionNachDatensatzNeu. The list query
            // builds three CTE pairs. The start nodes are the patch slots whose left fiber is a
            // service fiber. The end nodes come from trace rows with ist_ende = 1; the node is
            // taken as the cable's id_knoten_nach when Verlauf_in_Kabelrichtung = 1 and as
            // id_knoten_von otherwise. LISTAGG joins each service's node labels alphabetically
            // with ", ". V_Kabel follows only fiber Nummer 1, so a trace over cables of 120 and 80
            // gives Dienst_Laenge 200 and Anzahl_Kabel 2. The left joins keep untraced services
            // with NULL columns, and ORDER BY 1 sorts by NUMMER.
            UdvTabellenSql.Add(string.Format(
@"

INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`) VALUES ('{2}Dienste','Kupfer > Dienste','Kupfer-Dienst',NULL,NULL,'{0}.NET','T{1}DIENSTE','

WITH V_AnfangsKnotenDienst As
(
 SELECT DISTINCT
  kn.nummer || ''-'' || kn.name as Knoten,
  df.id_dienst
 FROM 
  T{1}DIENSTE_FASERN df,
  T{1}RANGIER_STECKPLAETZE rs,
  T{1}RANGIER_FELDER rf,
  T{1}KNOTEN kn
 WHERE
  rs.id_faser_links = df.id_guid
  AND rf.id_guid = rs.id_rangier_feld
  AND rf.id_knoten = kn.id_guid
),

V_AnfangsKnoten AS
(
SELECT DISTINCT
  REGEXP_REPLACE((LISTAGG(Knoten, '', '') WITHIN GROUP (ORDER BY Knoten)), ''([^,]*)(,\1)+($|,)'', ''\1\3'') as AnfangsKnoten,
  id_dienst
 FROM 
  V_AnfangsKnotenDienst
 GROUP BY
  id_dienst
),

V_EndKnotenDienst AS
(
 SELECT DISTINCT
  kn.nummer || ''-'' || kn.name as Knoten,
  df.id_dienst
 FROM 
  T{1}DIENSTE_VERFOLGEN dv
  LEFT JOIN t{1}dienste_fasern df ON df.ID_GUID = dv.id_dienst_faser,
  T{1}KABEL k,
  T{1}KABEL_FASERN kf,
  T{1}Knoten kn
 WHERE
  dv.id_kabel_faser = kf.id_guid
  AND kf.id_kabel = k.id_guid
  
  AND kn.id_guid = CASE WHEN dv.Verlauf_in_Kabelrichtung = 1 THEN k.id_knoten_nach ELSE k.id_knoten_von  END
  
  AND dv.ist_ende = 1
),

V_EndKnoten AS
(
SELECT DISTINCT
  REGEXP_REPLACE((LISTAGG(Knoten, '', '') WITHIN GROUP (ORDER BY Knoten)), ''([^,]*)(,\1)+($|,)'', ''\1\3'') as EndKnoten,
  id_dienst
 FROM 
  V_EndKnotenDienst
 GROUP BY
  id_dienst
),

V_Kabel as
(
 SELECT DISTINCT
  d.id_guid as id_dienst,
  SUM(k.Laenge) as Laenge,
  count(*) as Anzahl
  
 FROM 
  T{1}DIENSTE_VERFOLGEN dv
  
   JOIN t{1}dienste_fasern df
    ON df.ID_GUID = dv.id_dienst_faser
     AND df.Nummer = 1
    
   JOIN t{1}dienste d
    ON d.ID_GUID = df.id_dienst
    
    
   JOIN T{1}KABEL_FASERN kf
    ON dv.id_kabel_faser = kf.id_guid

   JOIN T{1}KABEL k
    ON kf.id_kabel = k.id_guid
    
GROUP BY
 d.id_guid

)


SELECT DISTINCT
  d.NUMMER,
  d.NAME,
  d.Nummer_Betreiber,
  d.SERVICENUMMER,

  d.Anzahl_Fasern,
  
  d.Vertrag_Beginn,
  d.Vertrag_Ende,
  
  d.Betreiber,
  
  ak.AnfangsKnoten,
  ek.EndKnoten,
  
  k.Anzahl as Anzahl_Kabel,
  k.laenge as Dienst_Laenge,

  d.BEMERKUNGEN,

  d.ID_GUID
  
FROM
  T{1}DIENSTE d
  LEFT JOIN V_AnfangsKnoten ak on ak.id_dienst = d.ID_GUID
  LEFT JOIN V_EndKnoten ek ON ek.id_dienst = d.ID_GUID
  LEFT JOIN V_Kabel k ON k.id_dienst = d.ID_GUID

ORDER BY 
  1

',NULL,'SELECT 
  COALESCE(MAX(Nummer) + 1, 1) AS Nummer,
  RawToHex( sys_guid() ) as ID_GUID,
  1 as Anzahl_Fasern,
  NULL AS BEMERKUNGEN,
  NULL AS NUMMER_BETREIBER

FROM 
  T{1}DIENSTE',NULL,'INSERT INTO T{1}DIENSTE_FASERN
( id_guid, Nummer, Id_Dienst )

SELECT
 RawToHex(sys_guid()), NUMMERN, ''^Id''
FROM
 T{1}Vwg_Reihenfolge
WHERE
 Nummern <= 
 (
   SELECT
    Anzahl_Fasern
   FROM
    T{1}Dienste
  WHERE
   ID_GUID = ''^Id''
 )
',NULL,NULL,NULL,'ID_GUID','NAME',NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,'Sachsatztabelle ohne Verknüpfung zur Graphik                                
--------------------------------------------                                
                                                                            
Erfassung aller Dienste                                                     
                                                                            
Pflichtfelder:                                                              
* Nummer                                                                    
* Name                                                                      
* Anzahl Fasern                                                             
                                                                            
Zusatzeingaben:                                                             
* Betreiber                                                                 
* Vertragsbeginn und -ende                                                  
* Knotennummer Einspeisung                                                  
* Endknoten                                                                 
* Bemerkungen                                                               
                                                                            
   >>> Untertabelle: Fasern zu dem Dienst                                  
                                                                            
   Felder:                                                                  
   * Nummer                                                                 
   * Rangiereinheit: Typ, Name                                              
   * Nummer des Steckplatzes                                                
   * Endknoten                                                              
   * Kabellänge                                                             
   * Bemerkungen                                                            
                                                                            
      >>> Untertabelle: Kabelverlauf der Faser                                            
      Felder:                                                               
      * Lfd Nr. des Abschnittes                                             
      * Kabelangaben: Anfangs- und Endknoten, Kabelnr.,-typ,-länge, Fasernr.',0,NULL,1,NULL,1,0,0,'
/* Falls Dienste komplett geloescht wurden muessen moegliche aufgelegt Fasern korrigiert werden */
UPDATE
  T{1}RANGIER_STECKPLAETZE
SET
  ID_FASER_LINKS = NULL
WHERE
  ID_FASER_LINKS IS NOT NULL
  AND ID_FASER_LINKS NOT IN
  (
    SELECT DISTINCT
      ID_GUID AS ID_FASER
    FROM
      T{1}KABEL_FASERN
    WHERE
      ID_GUID IS NOT NULL

    UNION

    SELECT DISTINCT
      ID_GUID AS ID_FASER
    FROM
      T{1}DIENSTE_FASERN
    WHERE
      ID_GUID IS NOT NULL
  )

#
  
UPDATE
  T{1}RANGIER_STECKPLAETZE
SET
  ID_FASER_RECHTS = NULL
WHERE
  ID_FASER_RECHTS IS NOT NULL
  AND ID_FASER_RECHTS NOT IN
  (
    SELECT DISTINCT
      ID_GUID AS ID_FASER
    FROM
      T{1}KABEL_FASERN
    WHERE
      ID_GUID IS NOT NULL

    UNION

    SELECT DISTINCT
      ID_GUID AS ID_FASER
    FROM
      T{1}DIENSTE_FASERN
    WHERE
      ID_GUID IS NOT NULL
  )
',NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL)

", m_DBBenutzer, m_DBTabellenPraefix, m_UDVTabellenPraefix));


            // This Format call takes five arguments. {3} (m_DBBenutzerStrom) is the schema for
            // T_Deskriptor, T_Elemente and T_Layer and is also stored as DALSAREX_SDFName. {4}
            // (m_DBBenutzerFachschalenPara) is the schema for T_LtgDef. Any literal brace added to
            // the SQL must be doubled, or string.Format throws a FormatException.
            UdvTabellenSql.Add(string.Format(
@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`) VALUES ('{2}Kabel','Kupfer > Kabel','Kupfer-Kabel',NULL,NULL,'{0}.NET','T{1}KABEL','WITH V_Kabel as
(
  SELECT 
    k.Nummer, 
    k.Name,
  
    k.Id_Knoten_von,
  
    k.Id_Knoten_nach,
  
    k.Typ, 
    k.Laenge,
    k.Anz_Fasern,

    k.eigentuemer,
    
    (
      SELECT
       count(*)
      FROM
       T{1}DIENSTE_VERFOLGEN dv,
       T{1}KABEL_FASERN ekf
      WHERE
       dv.id_kabel_faser = ekf.id_guid
       and ekf.id_kabel =  k.id_guid
    ) as Anz_Fasern_Dienst,
    
    (
      SELECT
       count(*)
      FROM
       T{1}KABEL_FASERN ekf
      WHERE
       ekf.id_kabel = k.id_guid
       and ekf.defekt = ''1''
     ) as Anz_Fasern_Defekt,
  
    k.Bemerkungen, 
    k.ID_GUID 
  
  FROM 
    T{1}Kabel k
    
),

V_Kabel_Detail as
(

SELECT
    k.Nummer, 
    k.Name,
  
    k.Id_Knoten_von,
  
    k.Id_Knoten_nach,
  
    k.Typ, 
    k.Laenge,
    k.Anz_Fasern,

    k.Eigentuemer,
    
    k.Anz_Fasern_Dienst,
    k.Anz_Fasern_Defekt, 
    
    k.Anz_Fasern - k.Anz_Fasern_Dienst - k.Anz_Fasern_Defekt as Anz_Fasern_Frei, 
    
    k.Bemerkungen,
    
    e.enum as enum,
    ld.querschnitt || '' '' || ld.aufbau as cvLtgTyp,
    e.par_d_03 as cvLen,
    e.par_d_02 as cvBaujahr, 
    l.layername as layername,
    
    k.id_guid
FROM
 V_Kabel k


  LEFT JOIN {3}.T_Deskriptor d
   ON d.Name = ''CU_KABEL_NR''
    AND d.Wert = to_char(k.Nummer)

  LEFT JOIN {3}.T_Elemente e 
   ON e.enum = d.enum

  LEFT JOIN {3}.T_Layer l
   ON l.layer_id = e.layer_id

  LEFT JOIN {4}.T_LtgDef ld
   ON ld.lbz = e.par_d_01
   
   
   
)


SELECT
    Nummer, 
    Name,
  
    Id_Knoten_von,
  
    Id_Knoten_nach,
  
    Typ, 
    Laenge,
    Anz_Fasern,

    Eigentuemer,
    
    Anz_Fasern_Dienst,
    Anz_Fasern_Defekt, 
    
    Anz_Fasern - Anz_Fasern_Dienst - Anz_Fasern_Defekt as Anz_Fasern_Frei, 
    
    Bemerkungen,
    
    enum,
    layername,
    cvLtgTyp,
    cvLen,
    cvBaujahr,
    
    ''Objekt: Kupfer-Kabel'' || CHR(13) ||
    ''Typ: '' || cvLtgTyp || CHR(13)
    as ToolTip,
    
    id_guid
    
FROM
  V_Kabel_Detail
   
    

ORDER BY 
  Nummer  ',NULL,'SELECT 
  COALESCE(MAX(Nummer) + 1, 1) AS Nummer,
  NULL as Name,
  RawToHex( sys_guid() ) as ID_GUID,
  NULL AS BEMERKUNGEN, 
  NULL as Laenge

FROM 
  T{1}KABEL',NULL,'INSERT INTO T{1}KABEL_FASERN
( Id_guid, Nummer, Id_Kabel )

SELECT
 RawToHex(sys_guid()), NUMMERN, ''^Id''
FROM
 T{1}Vwg_Reihenfolge
WHERE
 Nummern <= 
 (
   SELECT
    Anz_Fasern
   FROM
    T{1}Kabel
  WHERE
   ID_GUID = ''^Id''
 )',NULL,NULL,NULL,'ID_GUID','NUMMER',NULL,NULL,'NUMMER',0,'ENUM','ENUM','Polylinie','{3}',NULL,NULL,'TOOLTIP',NULL,1,NULL,NULL,NULL,NULL,NULL,'Sachsatztabelle mit verknüpften Graphikdaten
--------------------------------------------

Erfassung aller LWL-Kabel

Pflichtfelder:
* Nummer
* Kabeltyp
* Kabellänge gemessen
* Anzahl der Fasern gesamt

Zusatzeingaben:
* Anfangs-, Endknoten
* Eigentümer
* Anzahl der Fasern belegt, defekt, frei
* Bemerkungen

aus CyraRia-Graphik nur Lesen:
* interne Elementnummer des Kabels
* Kabeltyp
* Länge
* Baujahr
* Layername

   >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>
   >>> Untertabelle: Fasern
   * Nummer
   * defekt
   * Dienst
   * Bemerkungen',0,NULL,1,NULL,1,0,1,'/* Falls Dienste komplett geloescht wurden muessen moegliche aufgelegt Fasern korrigiert werden */
UPDATE
  T{1}RANGIER_STECKPLAETZE
SET
  ID_FASER_LINKS = NULL
WHERE
  ID_FASER_LINKS IS NOT NULL
  AND ID_FASER_LINKS NOT IN
  (
    SELECT DISTINCT
      ID_GUID AS ID_FASER
    FROM
      T{1}KABEL_FASERN
    WHERE
      ID_GUID IS NOT NULL

    UNION

    SELECT DISTINCT
      ID_GUID AS ID_FASER
    FROM
      T{1}DIENSTE_FASERN
    WHERE
      ID_GUID IS NOT NULL
  )

#
  
UPDATE
  T{1}RANGIER_STECKPLAETZE
SET
  ID_FASER_RECHTS = NULL
WHERE
  ID_FASER_RECHTS IS NOT NULL
  AND ID_FASER_RECHTS NOT IN
  (
    SELECT DISTINCT
      ID_GUID AS ID_FASER
    FROM
      T{1}KABEL_FASERN
    WHERE
      ID_GUID IS NOT NULL

    UNION

    SELECT DISTINCT
      ID_GUID AS ID_FASER
    FROM
      T{1}DIENSTE_FASERN
    WHERE
      ID_GUID IS NOT NULL
  )
',NULL,'CU_KABEL_NR',NULL,NULL,NULL,NULL,NULL)
",
m_DBBenutzer,
m_DBTabellenPraefix,
m_UDVTabellenPraefix,
m_DBBenutzerStrom,
m_DBBenutzerFachschalenPara));


            // Node row. Each subquery counts the node's RANGIER_FELDER by typ code, exactly as
            // written: codes 1, 2 and 3 give Anz_Klemmleisten, 4 gives Trennleisten, 7 gives
            // Zwischenleisten, 5 gives Steckkarten and 6 gives Muffen. A field whose typ is none
            // of these is not counted in any column. BezeichnerLang gives "12 - Nord" for Nummer
            // 12 and Name Nord, and just "12" when Name is NULL, because the CASE then yields NULL
            // and Oracle's || skips it. That column is registered as the long label field. The
            // new-record query proposes MAX(Nummer) + 1, or 1 on an empty table, through COALESCE.
            UdvTabellenSql.Add(string.Format(
@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`) VALUES ('{2}Knoten','Kupfer > Knoten','Kupfer-Knoten',NULL,NULL,'{0}.NET','T{1}KNOTEN','SELECT 
  Nummer, 
  Name, 
  Typ, 
  Eigentuemer,

  Gemeinde,
  Strasse,
  Hausnummer,
  LageInfo,

  (
    SELECT count(*)
    FROM
     T{1}RANGIER_FELDER rf
    WHERE 
     rf.id_knoten = k.id_guid
     AND rf.typ IN (1, 2, 3 )
  ) as Anz_Klemmleisten,
  
  (
    SELECT count(*)
    FROM
     T{1}RANGIER_FELDER rf
    WHERE 
     rf.id_knoten = k.id_guid
     AND rf.typ IN ( 4 )
  ) as Anz_Trennleisten,  
  
  (
    SELECT count(*)
    FROM
     T{1}RANGIER_FELDER rf
    WHERE 
     rf.id_knoten = k.id_guid
     AND rf.typ IN ( 7 )
  ) as Anz_Zwischenleisten,  
  
  (
    SELECT count(*)
    FROM
     T{1}RANGIER_FELDER rf
    WHERE 
     rf.id_knoten = k.id_guid
     AND rf.typ IN ( 5 )
  ) as Anz_Steckkarten,  
  
  (
    SELECT count(*)
    FROM
     T{1}RANGIER_FELDER rf
    WHERE 
     rf.id_knoten = k.id_guid
     AND rf.typ IN ( 6 )
  ) as Anz_Muffen,  
  
  
  
 
  Bemerkungen, 
  Nummer || CASE WHEN name IS NOT NULL THEN '' - '' || Name ELSE NULL END as BezeichnerLang,
  ID_GUID 

FROM 
  T{1}KNOTEN k

ORDER BY 
  Nummer',NULL,'SELECT 
  NULL AS Name,
  NULL as LageInfo,
  NULL as Hausnummer,
  NULL AS BEMERKUNGEN, 
  COALESCE(MAX(Nummer) + 1, 1) AS Nummer,
  RawToHex( sys_guid() ) as ID_GUID 

FROM 
  T{1}KNOTEN',NULL,NULL,NULL,NULL,NULL,'ID_GUID','NUMMER','BEZEICHNERLANG',NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,'Sachsatztabelle ohne Verknüpfung zur Graphik
--------------------------------------------

Erfassung aller Knoten, in denen die LWL-Kabel rangiert werden
 -> Muffe, Verteiler, Station, Kundenstation (Abnehmer)

Pflichtfelder:
* Nummer
* Name
* Typ (Muffe, Verteiler,...)

Zusatzinfo:
* Eigentümer
* Straße, Hausnummer, sonstige Lageinfo
* Anzahl der Rangiereinheiten
* Bemerkung

    >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>
    >>> Untertabelle: Rangiereinheiten im Knoten

    Pflichtfelder:
    * Typ (Patchfeld, Spleißkassette)
    * Name (A, B, ...)
    * Anzahl der Steckplätze

    Zusatzinfo:
    * Eigentümer
    * Bemerkungen

        >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>
        >>> Untertabelle: Belegung der Steckplätze der Rangiereinheit

        -> Alle durchnummerierten Steckplätze sind angelegt und können belegt werden:
        Felder:
        * Anschluss: Typ
                    -> Dienst -> Nummer des Kabels, Nummer der Faser 
                    -> Kabel  -> Nummer des Kabels, Nummer der Faser 
        * Verbindung zu: Rangiereinheit
                         -> Steckplatz, Kabelnummer, Fasernummer 
        * Dienst
        * Bemerkungen',0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL)
", m_DBBenutzer, m_DBTabellenPraefix, m_UDVTabellenPraefix));


            // The service and cable rows share a follow-up pattern. After a record is saved, it
            // inserts one fiber per VWG_REIHENFOLGE number not above the record's fiber count; for
            // example, Anz_Fasern 4 gives numbers 1 to 4 if that table holds them. The ^Id token
            // has no braces, so string.Format leaves it as written. Both rows also store two
            // UPDATE statements, separated by a line holding "#", that clear ID_FASER_LINKS and
            // ID_FASER_RECHTS when they match no cable fiber or service fiber. The ID_GUID IS NOT
            // NULL filters matter, because a NOT IN list containing NULL matches no row at all.
            return UdvTabellenSql;
        }
    }
}
