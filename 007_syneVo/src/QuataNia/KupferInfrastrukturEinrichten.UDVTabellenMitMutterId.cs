/*
 * Builds a list of SQL INSERT statements for the T_Sachdaten_Tabellen table without touching any
 * database. Each statement describes one child table of the copper network data: service fibers,
 * cable fibers, node devices, their slots, and slot connections and bridges. Every row carries a
 * display query, the parent entry and field it hangs under, and a clause template for filtering by
 * parent. Some rows also carry default values for new records and maintenance scripts.
 * string.Format fills in the data source, table prefix and title prefix from instance fields,
 * while tokens such as ^MutterId, ^MutterIdKlausel and ^Id stay in the text untouched. Within each
 * group, a parent entry is added before its children.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace QuataNia
{
	public partial class KupferInfrastrukturEinrichten
    {
       /// <summary>
       /// Returns a new list on every call and keeps no state. It only reads m_DBBenutzer,
       /// m_DBTabellenPraefix, m_UDVTabellenPraefix and, for the last three entries,
       /// m_DBBenutzerStrom. In the outer text, doubled single quotes are the SQL escape for a
       /// quote inside the embedded query strings, and the @ verbatim strings keep each query's
       /// line breaks. Because string.Format parses braces, any literal { or } added to the SQL
       /// must be written as {{ or }}, or the call throws FormatException. A null field is
       /// formatted as an empty string, so T{1}KABEL would become TKABEL.
       /// </summary>
       private System.Collections.Generic.List<string> GibUDVTabellenMitMutterId()
        {
            // sl collects one complete INSERT statement per Add, in the order below. Nothing is
            // removed or reordered before the list is returned.
            System.Collections.Generic.List<string> sl = new System.Collections.Generic.List<string>();

            // Defines the fiber list of a service, filtered by ID_DIENST under '{2}Dienste'.
            // Knoten_Ziel joins each fiber's trace rows that have ist_ende = 1 to the cable's
            // id_knoten_nach and lists the distinct node labels. The text stored under
            // SQLVorLadenDerTabelle holds four statements separated by '#' lines. The first
            // inserts each NUMMERN up to the service's Anzahl_Fasern that MINUS finds missing; the
            // second deletes fibers numbered above that count. The last two clear ID_FASER_LINKS
            // and ID_FASER_RECHTS of any slot whose fiber id is in neither fiber table. Example,
            // assuming VWG_REIHENFOLGE holds 1, 2, 3…: Anzahl_Fasern 4 with fibers 1, 2 and 6
            // stored inserts 3 and 4, deletes 6, and unplugs slots holding 6.
            sl.Add(string.Format(@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`) VALUES ('{2}Dienste > Fasern','Kupfer > Dienste > Adern','Ader','Adern',NULL,'{0}.NET','T{1}DIENSTE_FASERN','
SELECT 
  f.Nummer || '' ('' || CU_DoppelAderNummer(f.Nummer) || '')'' as Nummer, 
  
  rf.typ as re_typ,
  rf.name as re_name,
  rs.nummer  || '' ('' || CU_DoppelAderNummer(rs.Nummer) || '')'' as rs_nummer,
  
   concat_list( CURSOR
                (
                  SELECT 
                    DISTINCT kn.nummer || ''-'' || kn.name
                  
                  
                  FROM 
                    T{1}DIENSTE_VERFOLGEN dv,
                    T{1}KABEL k,
                    T{1}KABEL_FASERN kf,
                    T{1}Knoten kn
                  
                    
                  WHERE
                   dv.id_dienst_faser = f.id_guid
                   AND dv.id_kabel_faser = kf.id_guid
                   AND kf.id_kabel = k.id_guid
                   AND k.id_knoten_nach = kn.id_guid
                   AND dv.ist_ende = 1
                   
                   ORDER BY
                    1
                 )
               ) as Knoten_Ziel,  


   f.Bemerkungen,

   f.ID_Dienst,
   f.ID_Guid

FROM 
  T{1}Dienste_Fasern f
   LEFT JOIN T{1}RANGIER_STECKPLAETZE rs
    ON rs.id_faser_links = f.id_guid
  LEFT JOIN T{1}RANGIER_FELDER rf
   ON rf.id_guid = rs.id_rangier_feld
  

WHERE
  1 = 1
  ^MutterIdKlausel


ORDER BY 
  f.Nummer
',NULL,NULL,NULL,NULL,'{2}Dienste','ID_DIENST','AND Id_Dienst in ( ^MutterId )','ID_GUID','NUMMER',NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,1,0,0,'

INSERT INTO T{1}DIENSTE_FASERN
( NUMMER, ID_DIENST, ID_GUID )

SELECT Nummern, ID_DIENST, RawToHex( sys_guid() )
FROM
(

	SELECT
	 NUMMERN, ''^MutterId'' as ID_DIENST
	
	FROM
	 T{1}VWG_REIHENFOLGE
	
	WHERE 
	 NUMMERN <= ( SELECT Anzahl_Fasern FROM T{1}DIENSTE WHERE ID_GUID = ''^MutterId'' )
	 
	 
	MINUS 
	
	SELECT
	  NUMMER, ''^MutterId''
	
	FROM
	 T{1}DIENSTE_FASERN
	
	WHERE
	  ID_Dienst = ''^MutterId''
)


#


DELETE FROM
 T{1}DIENSTE_FASERN
WHERE
  ID_Dienst = ''^MutterId''
  AND Nummer > ( SELECT Anzahl_Fasern FROM T{1}DIENSTE WHERE ID_GUID = ''^MutterId'' )

#

/* Wenn geloescht wurde muessen die moegliche aufgelegt Fasern aus den Steckplaetzen korrigiert werden */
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

',NULL,NULL,NULL,NULL,NULL,NULL,NULL)
", m_DBBenutzer, m_DBTabellenPraefix, m_UDVTabellenPraefix));


            // Lists the trace steps of one service fiber from T{1}DIENSTE_VERFOLGEN, filtered by
            // df.id_guid under '{2}Dienste > Fasern' and sorted by Schritt, cable number, then
            // fiber number. The two CASE joins take the node order from Verlauf_in_Kabelrichtung.
            // For a cable from node A to node B, a value of 1 gives KnotenVon A and KnotenNach B;
            // any other value, NULL included, gives B then A. All joins are inner, so a step is
            // not shown if its cable fiber, cable or either node row is absent. Its stored script
            // is the first entry's insert-and-trim pair, without the slot cleanup updates.
            sl.Add(string.Format(@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`) VALUES ('{2}Dienste > Fasern > Kabelfasern','Kupfer > Dienste > Adern > Kabeladern','Kabel','Kabel',NULL,'{0}.NET','T{1}DIENSTE_VERFOLGEN','

SELECT 
  dv.Schritt,
  
  k.Nummer as KabelNr, 
  kf.Nummer || '' ('' || CU_DoppelAderNummer(kf.Nummer) || '')'' as FaserNr,

  kv.nummer || '' - '' || kv.name as KnotenVon,
  kn.nummer || '' - '' || kn.name as KnotenNach,

  k.Typ as KabelTyp, 
  k.Laenge as KabelLen,
  k.Anz_Fasern as KabelFasern,

  df.id_guid as id_dienst_faser

FROM 
  T{1}DIENSTE_VERFOLGEN dv,
  T{1}DIENSTE d,
  T{1}DIENSTE_Fasern df,
  T{1}Kabel k,
  T{1}Kabel_Fasern kf,
  T{1}Knoten kv,
  T{1}Knoten kn

WHERE
 dv.id_dienst_faser = df.id_guid
 AND df.id_dienst = d.id_guid
 AND dv.id_kabel_faser = kf.id_guid
 AND kf.id_kabel = k.id_guid
 AND kv.id_guid = CASE WHEN dv.Verlauf_in_Kabelrichtung = 1 THEN k.id_knoten_von ELSE k.id_knoten_nach END
 AND kn.id_guid = CASE WHEN dv.Verlauf_in_Kabelrichtung = 1 THEN k.id_knoten_nach ELSE k.id_knoten_von END
 ^MutterIdKlausel

ORDER BY 
 1, 2, 3

',NULL,NULL,NULL,NULL,'{2}Dienste > Fasern','ID_DIENST_FASER','AND df.id_guid IN ( ^MutterId )','SCHRITT','SCHRITT',NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,1,0,0,'

INSERT INTO T{1}DIENSTE_FASERN
( NUMMER, ID_DIENST, ID_GUID )

SELECT
 NUMMERN, ID_DIENST, RawToHex( sys_guid() )
FROM
( 
	SELECT
	 NUMMERN, ''^MutterId'' as ID_DIENST
	
	FROM
	 T{1}VWG_REIHENFOLGE
	
	WHERE 
	 NUMMERN <= ( SELECT Anzahl_Fasern FROM T{1}DIENSTE WHERE ID_GUID = ''^MutterId'' )
	 
	 
	MINUS 
	
	SELECT
	  NUMMER, ''^MutterId''
	
	FROM
	 T{1}DIENSTE_FASERN
	
	WHERE
	  ID_Dienst = ''^MutterId''
)	  


#



DELETE FROM
 T{1}DIENSTE_FASERN
WHERE
  ID_Dienst = ''^MutterId''
  AND Nummer > ( SELECT Anzahl_Fasern FROM T{1}DIENSTE WHERE ID_GUID = ''^MutterId'' )',NULL,NULL,NULL,NULL,NULL,NULL,NULL)
", m_DBBenutzer, m_DBTabellenPraefix, m_UDVTabellenPraefix));

            // Lists the subordinate service records of T{1}DIENSTE_UNTERGEORDNET under
            // '{2}Dienste', linked via d.ID_DIENST; DISTINCT drops identical output rows. Unlike
            // its neighbours, this entry fills SQL_Neu instead of a pre-load script. That query
            // proposes the next Nummer for a new row, together with a fresh ID_GUID from
            // RawToHex(sys_guid()). The number is MAX(Nummer) over the parent's rows plus one, and
            // COALESCE turns the NULL from an empty set into 1. With existing numbers 1, 2 and 5
            // the proposal is 6; with none it is 1. Gaps below the maximum are never reused.
            sl.Add(string.Format(@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`) VALUES ('{2}Dienste > Untergeordnet','LWL > Dienste > Untergeordnet','Untergeordneter Dienst','Untergeordnete Dienste',NULL,'{0}.NET','T{1}DIENSTE_UNTERGEORDNET','SELECT DISTINCT
  d.NUMMER,
  d.ID_DIENST_UNTERGEORDNET,
  d.BEMERKUNGEN,
  
  d.ID_DIENST,
  d.ID_GUID
  
FROM
  T{1}DIENSTE_UNTERGEORDNET d

WHERE
  1 = 1
  ^MutterIdKlausel
      
ORDER BY 
  1
',NULL,'SELECT 
  COALESCE(MAX(Nummer) + 1, 1) AS Nummer,
  RawToHex( sys_guid() ) as ID_GUID,
  NULL AS BEMERKUNGEN
FROM 
  T{1}DIENSTE_UNTERGEORDNET
WHERE
  ID_DIENST = ^MutterId',NULL,NULL,'{2}Dienste','ID_DIENST','AND d.ID_DIENST IN ( ^MutterId )','ID_GUID','NAME',NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL)
", m_DBBenutzer, m_DBTabellenPraefix, m_UDVTabellenPraefix));


            // Lists the fibers of one cable under '{2}Kabel' by ID_KABEL, each with its
            // CU_DoppelAderNummer and the service reached through T{1}DIENSTE_VERFOLGEN. A fiber
            // matched by several trace rows appears once per match, and a fiber with none shows
            // Dienst as NULL. The stored script mirrors the service fiber script but counts
            // against ANZ_Fasern of T{1}KABEL. Its cleanup updates scan the whole slot table, not
            // only this cable's slots. The subqueries filter on ID_GUID IS NOT NULL because NOT IN
            // against a list containing a NULL is never true, which would leave every slot
            // unchanged.
            sl.Add(string.Format(@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`) VALUES ('{2}Kabel > Fasern','Kupfer > Kabel > Adern','Ader','Adern',NULL,'{0}.NET','T{1}KABEL_FASERN','SELECT 
  f.Nummer, 

  -- Nummer Doppelader
  CU_DoppelAderNummer(f.Nummer) as NUMMER_DOPPELADER,

  f.Defekt,
  
  CASE 
   WHEN d.Nummer IS NOT NULL THEN d.Nummer || '' - '' || d.Name || '', Faser '' || df.Nummer || '' ('' || CU_DoppelAderNummer(df.Nummer) || '')''
   ELSE NULL
  END Dienst, 
   

  f.Bemerkungen, 

  f.ID_Kabel,
  f.ID_GUID 

FROM 
  T{1}Kabel_Fasern f
  
   -- Ergebnisse
   LEFT JOIN T{1}DIENSTE_VERFOLGEN dv
    ON dv.id_kabel_faser = f.id_guid
   LEFT JOIN T{1}DIENSTE_FASERN df
    ON df.id_guid = dv.id_dienst_faser
   LEFT JOIN T{1}DIENSTE d
    ON d.id_guid = df.id_dienst
    
    

WHERE
  1 = 1
  ^MutterIdKlausel


ORDER BY 
  f.Nummer',NULL,NULL,NULL,NULL,'{2}Kabel','ID_KABEL','AND Id_Kabel in ( ^MutterId )','ID_GUID','NUMMER',NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,1,0,0,'INSERT INTO T{1}KABEL_FASERN
( NUMMER, ID_KABEL, ID_GUID )

SELECT NUMMERN, ID_KABEL, RawToHex( sys_guid() )
FROM
(
	SELECT
	 NUMMERN, ''^MutterId'' as ID_KABEL
	
	FROM
	 T{1}VWG_REIHENFOLGE
	
	WHERE 
	 NUMMERN <= ( SELECT ANZ_Fasern FROM T{1}KABEL WHERE ID_GUID = ''^MutterId'' )
	 
	 
	MINUS 
	
	SELECT
	  NUMMER, ''^MutterId''
	
	FROM
	 T{1}KABEL_FASERN
	
	WHERE
	  ID_Kabel = ''^MutterId''
)	  


#


DELETE FROM
 T{1}KABEL_FASERN
WHERE
  ID_Kabel = ''^MutterId''
  AND Nummer > ( SELECT ANZ_Fasern FROM T{1}KABEL WHERE ID_GUID = ''^MutterId'' )


#


/* Wenn geloescht wurde muessen die moegliche aufgelegt Fasern aus den Steckplaetzen korrigiert werden */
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

',NULL,NULL,NULL,NULL,NULL,NULL,NULL);
", m_DBBenutzer, m_DBTabellenPraefix, m_UDVTabellenPraefix));



            // Defines the active devices of a node: T{1}RANGIER_FELDER rows with Typ '8', linked
            // to '{2}Knoten' by ID_KNOTEN. BezeichnerLang is built from the device name and the
            // Auswahlfelder text for that type. SQL_Neu seeds a new record with a GUID,
            // Beginn_Num_Steckplatz 1, Leisten_Typ 'Reihenleiste' and Typ 8. SQL_Neu_Nachbereitung
            // then creates the slots for ^Id, numbered NUMMERN + Beginn_Num_Steckplatz - 1. With
            // start 101 and 24 slots they run from 101 to 124; a NULL start counts as 0, giving 0
            // to 23.
            sl.Add(string.Format(@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`) VALUES ('{2}Knoten > aktive Geräte','Kupfer > Knoten > aktive Geräte','aktives Gerät','aktive Geräte',NULL,'{0}.NET','T{1}RANGIER_FELDER','SELECT
  rf.NAME,
  rf.ANZ_STECKPLAETZE,
  rf.Beginn_Num_Steckplatz,

  rf.Leisten_Typ,
  rf.Hersteller,
  rf.Modell,

  rf.Eigentuemer,
  
  rf.BEMERKUNGEN,
  
  rf.ID_KNOTEN,
  rf.ID_GUID,

  rf.Name || '' - '' || af.Wert as BezeichnerLang,
  rf.Typ



FROM
  T{1}RANGIER_FELDER rf
   LEFT JOIN T{1}Auswahlfelder af
    ON af.Thema = ''Rangierfeld > Typ''
     AND af.schluessel = rf.typ 
  
WHERE
  1 = 1
  AND rf.Typ = ''8''   /* aktives Gerät */
  ^MutterIdKlausel
  
ORDER BY
  1, 2',NULL,'SELECT 
  RawToHex( sys_guid() ) as ID_GUID,
  1 as Beginn_Num_Steckplatz,
  ''Reihenleiste'' as Leisten_Typ,
  8 as Typ, /* aktives Gerät */
  NULL AS BEMERKUNGEN

FROM 
  DUAL',NULL,'INSERT INTO T{1}RANGIER_STECKPLAETZE
( ID_GUID, NUMMER, ID_RANGIER_FELD )

SELECT
 RawToHex( sys_guid()),
 NUMMERN + coalesce( ( SELECT Beginn_Num_SteckPlatz FROM T{1}RANGIER_FELDER WHERE ID_GUID = ''^Id'' ), 0 ) - 1,
 ''^Id''

FROM
 T{1}VWG_REIHENFOLGE

WHERE 
 NUMMERN <= ( SELECT ANZ_SteckPlaetze FROM T{1}RANGIER_FELDER WHERE ID_GUID = ''^Id'' )','{2}Knoten','ID_KNOTEN','AND Id_Knoten in ( ^MutterId )','ID_GUID','NAME','BEZEICHNERLANG',NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL)

", m_DBBenutzer, m_DBTabellenPraefix, m_UDVTabellenPraefix));


            // Lists the slots of an active device, filtered by rs.ID_RANGIER_FELD.
            // V_GEGENSEITE_STECKPLAETZE stacks every slot once per occupied side, so a single
            // equality join on id_faser finds the other slot carrying the same cable fiber. The
            // condition id_guid <> rs.id_guid drops the slot itself. That CTE names
            // T_CU_RANGIER_STECKPLAETZE directly instead of through {1}, so it does not follow
            // m_DBTabellenPraefix. Cable is tested before service, so a fiber id found in both
            // tables reports as Kabel. The sync script applies the same start offset: with 24
            // slots starting at 101 it keeps 101 to 124 and deletes anything above 124.
            sl.Add(string.Format(@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`) VALUES ('{2}Knoten > aktive Geräte > Steckplätze','Kupfer > Knoten > aktive Geräte > Klemmen','Klemme','Klemmen',NULL,'{0}.NET','T{1}RANGIER_STECKPLAETZE','
WITH
V_GEGENSEITE_STECKPLAETZE AS
(
 SELECT DISTINCT
  nummer,
  name,
  id_guid,
  id_rangier_feld,
  id_faser_links AS id_faser
 FROM
  T_CU_RANGIER_STECKPLAETZE
 WHERE
  id_faser_links IS NOT NULL

 UNION ALL

 SELECT
  nummer,
  name,
  id_guid,
  id_rangier_feld,
  id_faser_rechts AS id_faser
 FROM
  T_CU_RANGIER_STECKPLAETZE
 WHERE
  id_faser_rechts IS NOT NULL
)







SELECT 
  rf.Name as RangierEinheit,
  
  /* Nummer */
  CASE
   WHEN rf.Leisten_Typ in ( ''2'', ''3'' ) THEN CU_DoppelAderNummer(rs.Nummer)
   else to_char(rs.NUMMER)
   END Nummer,
   
   rs.Name,
  
  
  /* Typ des Anschlusses: Dienst oder Kabel */
  CASE
   WHEN k.nummer IS NOT NULL THEN ''Kabel''
   WHEN d.Nummer IS NOT NULL THEN ''Dienst''
   ELSE NULL
  END Anschluss_Typ, 
  
  
  /* Nummer des Anschlusses: DienstNr oder KabelNr */
  CASE
   WHEN k.nummer IS NOT NULL THEN to_char( k.Nummer )
   WHEN d.Nummer IS NOT NULL THEN
    ( CASE 
      WHEN d.Nummer IS NOT NULL THEN d.Nummer || '' - '' || d.Name
      ELSE NULL
     END
    ) 
   ELSE NULL
  END Anschluss_Nummer,   
  
  /* Fasernummer des Anschlusses */
  CASE
   WHEN k.nummer IS NOT NULL THEN f.Nummer
   WHEN d.Nummer IS NOT NULL THEN df.Nummer
   ELSE NULL
  END Anschluss_Faser,   

   
  rs.id_faser_links,
  
  /* Klemme auf Gegenseite */
  knQuelle.Nummer || CASE WHEN knQuelle.name IS NOT NULL THEN '' - '' || knQuelle.Name ELSE NULL END Knoten_Gegen,
  CASE
   WHEN rfQuelle.Name IS NOT NULL
    THEN  
     rfQuelle.Name || 
       CASE WHEN rfQuelle.Typ in ( ''2'', ''3'' )
        THEN '':'' || CU_DoppelAderNummer(rsQuelle.Nummer)
        ELSE '':'' || to_char(rsQuelle.NUMMER) ||
         CASE WHEN rsQuelle.Name IS NOT NULL
          THEN '' ('' || rsQuelle.Name || '')''
         END
       END
  END Klemme_Gegen,
  
  /*
  rfZiel.Name AS Rangierfeld_Name,
  rsZiel.Nummer AS Steckplatz_Nummer,
  
  kZiel.Nummer as Vdg_KabelNr,
  kfZiel.Nummer as Vdg_FaserNr,
  */

  ( 
    SELECT
     count(*)
    FROM
     T{1}RANGIER_STECKPLATZ_VERB
    WHERE
     ID_RANGIER_STECKPLATZ_VON = rs.id_guid
     AND Ist_Bruecke = ''0''
  ) as Verb_Anzahl,
  
  concat_list
  ( CURSOR
    ( 
      SELECT
       rfZiel.Name || '':'' || CASE WHEN rfZiel.Typ in ( ''2'', ''3'' ) THEN CU_DoppelAderNummer(rsZiel.Nummer) ELSE to_char(rsZiel.Nummer) || CASE WHEN rsZiel.Name is not null then '' ('' || rsZiel.name || '')'' END END 

      FROM
       T{1}RANGIER_STECKPLATZ_VERB v
        /* korrespondierender Steckplatz */
        LEFT JOIN T{1}RANGIER_STECKPLAETZE rsZiel
         ON rsZiel.id_guid = v.ID_RANGIER_STECKPLATZ_NACH
        LEFT JOIN T{1}RANGIER_FELDER rfZiel
         ON rfZiel.id_guid = rsZiel.id_rangier_feld
         
      WHERE
       v.ID_RANGIER_STECKPLATZ_VON = rs.id_guid
       AND v.Ist_Bruecke = ''0''
       
      ORDER BY
       rfZiel.Name, rsZiel.Nummer
     )
   ) as Verb_Steckplaetze,

  concat_list
  ( CURSOR
    ( 
      SELECT
       CASE WHEN rfZiel.Typ in ( ''2'', ''3'' ) THEN CU_DoppelAderNummer(rsZiel.Nummer) ELSE to_char(rsZiel.Nummer)  || CASE WHEN rsZiel.Name is not null then '' ('' || rsZiel.name || '')'' END END 

      FROM
       T{1}RANGIER_STECKPLATZ_VERB v
        -- korrespondierender Steckplatz
        LEFT JOIN T{1}RANGIER_STECKPLAETZE rsZiel
         ON rsZiel.id_guid = v.ID_RANGIER_STECKPLATZ_NACH
        LEFT JOIN T{1}RANGIER_FELDER rfZiel
         ON rfZiel.id_guid = rsZiel.id_rangier_feld
         
      WHERE
       v.ID_RANGIER_STECKPLATZ_VON = rs.id_guid
       AND v.Ist_Bruecke = ''1''
       
      ORDER BY
       rfZiel.Name, rsZiel.Nummer
     )
   ) as Bruecken_Steckplaetze,


  CASE
   WHEN ed.Nummer IS NULL THEN NULL 
   ELSE ed.Nummer || '' - '' || ed.Name || '',  Faser '' || edf.Nummer
  END Dienst,

  /*
  rs.ID_RANGIER_STECKPLATZ,
  */

  rs.BEMERKUNGEN,
  
  rs.ID_RANGIER_FELD,
  rs.ID_GUID,

  rf.Name || '':'' ||   CASE WHEN rf.Typ in ( ''2'', ''3'' ) THEN CU_DoppelAderNummer(rs.Nummer)  else to_char(rs.NUMMER) || CASE WHEN rs.Name IS NOT NULL THEN '' ('' || rs.Name || '')'' END END Bezeichner
  
FROM
 T{1}RANGIER_STECKPLAETZE rs
  JOIN T{1}RANGIER_FELDER rf
    ON rf.id_guid = rs.id_rangier_feld

 
  /* falls Anschluss ein Kabel ist */
  LEFT JOIN T{1}KABEL_FASERN f
   ON f.id_guid = rs.id_faser_links
  LEFT JOIN T{1}KABEL k
   ON k.id_guid = f.id_kabel
   
 /* Rangierfeld auf Gegenseite */ 
 /* Aus Performance Gruenden die OR Verknuepfung ueber View realisiert */
 /* LEFT JOIN T{1}RANGIER_STECKPLAETZE rsQuelle ON (rsQuelle.id_faser_links = f.id_guid  OR  rsQuelle.id_faser_rechts  = f.id_guid) AND rsQuelle.id_guid <> rs.id_guid */
 LEFT JOIN V_GEGENSEITE_STECKPLAETZE rsQuelle ON rsQuelle.id_faser = f.id_guid AND rsQuelle.id_guid <> rs.id_guid 
 LEFT JOIN T{1}RANGIER_FELDER       rfQuelle ON rfQuelle.id_guid = rsQuelle.id_rangier_feld
 LEFT JOIN T{1}KNOTEN               knQuelle ON knQuelle.id_guid = rfQuelle.id_knoten
  
  /* falls Anschluss ein Dienst ist */
  LEFT JOIN T{1}DIENSTE_FASERN df
   ON df.id_guid = rs.id_faser_links
  LEFT JOIN T{1}DIENSTE d
   ON d.id_guid = df.id_dienst
   
  /* 
  -- korrespondierender Steckplatz
  LEFT JOIN T{1}RANGIER_STECKPLAETZE rsZiel
   ON rsZiel.id_guid = rs.id_rangier_steckplatz
  LEFT JOIN T{1}RANGIER_FELDER rfZiel
   ON rfZiel.id_guid = rsZiel.id_rangier_feld
   
  
  -- Anschluss am korrespondierenden Steckplatz
  LEFT JOIN T{1}KABEL_FASERN kfZiel
   ON kfZiel.id_guid = rsZiel.id_faser
  LEFT JOIN T{1}KABEL kZiel
   ON kZiel.id_guid = kfZiel.id_kabel
   
  */ 
   
  /* Ergebnisse */
  LEFT JOIN T{1}DIENSTE_VERFOLGEN dv
   ON dv.id_kabel_faser = f.id_guid
  LEFT JOIN T{1}DIENSTE_FASERN edf
   ON edf.id_guid = dv.id_dienst_faser
  LEFT JOIN T{1}DIENSTE ed
   ON ed.id_guid = edf.id_dienst



   
WHERE
 1 = 1
 ^MutterIdKlausel
 
ORDER BY
 rf.Name, rs.Nummer
',NULL,NULL,NULL,NULL,'{2}Knoten > aktive Geräte','ID_RANGIER_FELD','AND rs.ID_RANGIER_FELD in ( ^MutterId )','ID_GUID','BEZEICHNER',NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,1,0,0,'INSERT INTO T{1}RANGIER_STECKPLAETZE
( ID_GUID, NUMMER, ID_RANGIER_FELD )

SELECT RawToHex( sys_guid() ), Nummern, MutterId
FROM
(
	SELECT
	 NUMMERN + coalesce( ( SELECT Beginn_Num_SteckPlatz FROM T{1}RANGIER_FELDER WHERE ID_GUID = ''^MutterId'' ), 0 ) - 1 as Nummern,
       ''^MutterId'' as MutterId
	
	FROM
	 T{1}VWG_REIHENFOLGE
	
	WHERE 
	 NUMMERN <= ( SELECT ANZ_SteckPlaetze FROM T{1}RANGIER_FELDER WHERE ID_GUID = ''^MutterId'' )
	 
	 
	MINUS 
	
	SELECT
	  NUMMER, ''^MutterId''
	
	FROM
	 T{1}RANGIER_STECKPLAETZE
	
	WHERE
	  ID_RANGIER_FELD = ''^MutterId''
)	  


#



DELETE FROM
 T{1}RANGIER_STECKPLAETZE
WHERE
  ID_RANGIER_FELD = ''^MutterId''
  AND Nummer >
  ( SELECT ANZ_SteckPlaetze FROM T{1}RANGIER_FELDER WHERE ID_GUID = ''^MutterId'' )
  +
  coalesce( ( SELECT Beginn_Num_SteckPlatz FROM T{1}RANGIER_FELDER WHERE ID_GUID = ''^MutterId'' ), 0 ) - 1',NULL,NULL,NULL,NULL,NULL,NULL,NULL)

", m_DBBenutzer, m_DBTabellenPraefix, m_UDVTabellenPraefix));


            // Shows only bridge rows (Ist_Bruecke '1') starting at one slot, filtered on
            // ID_RANGIER_STECKPLATZ_VON. Each row shows the target panel name and slot number, and
            // ORDER BY 1, 2 sorts by panel name, then slot number. A new record is seeded with
            // Ist_Bruecke '1'. SQL_Neu_Nachbereitung then writes the mirror row for the new record
            // ^Id. For a new row from A to B, it inserts B to A with the same IST_BRUECKE, unless
            // some row already runs from B to A, so the bridge is visible from both slots. If ^Id
            // matches no row, nothing is inserted.
            sl.Add(string.Format(@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`) VALUES ('{2}Knoten > aktive Geräte > Steckplätze > Brücken','Kupfer > Knoten > aktive Geräte > Steckplätze > Brücken','Brücke','Brücken',NULL,'{0}.NET','T{1}RANGIER_STECKPLATZ_VERB','SELECT
  rfZiel.Name AS Rangierfeld_Name,
  rsZiel.Nummer AS Steckplatz_Nummer,
  
  v.BEMERKUNGEN,
  
  v.ID_GUID,
  v.ID_RANGIER_STECKPLATZ_VON,
  v.ID_RANGIER_STECKPLATZ_NACH,
  v.IST_Bruecke,
  
  rfZiel.Name || '' '' || rsZiel.Nummer AS Bezeichner
  
FROM
  T{1}RANGIER_STECKPLATZ_VERB v
  
  /* korrespondierender Steckplatz */
  LEFT JOIN T{1}RANGIER_STECKPLAETZE rsZiel
   ON rsZiel.id_guid = v.ID_RANGIER_STECKPLATZ_NACH
  LEFT JOIN T{1}RANGIER_FELDER rfZiel
   ON rfZiel.id_guid = rsZiel.id_rangier_feld
   
   
   
WHERE
 v.Ist_Bruecke = ''1''   /* nur Brücken anzeigen */
 ^MutterIdKlausel
 
ORDER BY
 1, 2',NULL,'SELECT RawToHex( sys_guid() ) as ID_GUID,
''1'' as Ist_Bruecke
FROM DUAL',NULL,'INSERT INTO T{1}RANGIER_STECKPLATZ_VERB
( ID_GUID, ID_RANGIER_STECKPLATZ_VON, ID_RANGIER_STECKPLATZ_NACH, IST_BRUECKE )

SELECT 
  RawToHex( sys_guid() ) as Id_guid,
  ID_RANGIER_STECKPLATZ_NACH as ID_RANGIER_STECKPLATZ_VON,
  ID_RANGIER_STECKPLATZ_VON as ID_RANGIER_STECKPLATZ_NACH,
  IST_BRUECKE
  
FROM
 T{1}RANGIER_STECKPLATZ_VERB vn
 
WHERE
 ID_GUID = ''^Id''
 AND NOT EXISTS
 (
   SELECT 
    1
   FROM 
    T{1}RANGIER_STECKPLATZ_VERB va
   WHERE
    vn.ID_RANGIER_STECKPLATZ_NACH = va.ID_RANGIER_STECKPLATZ_VON
    AND vn.ID_RANGIER_STECKPLATZ_VON = va.ID_RANGIER_STECKPLATZ_NACH
 )','{2}Knoten > aktive Geräte > Steckplätze','ID_RANGIER_STECKPLATZ_VON','AND v.ID_RANGIER_STECKPLATZ_VON in ( ^MutterId )','ID_GUID','BEZEICHNER',NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL)

", m_DBBenutzer, m_DBTabellenPraefix, m_UDVTabellenPraefix));


            // Lists the non-bridge connections (Ist_Bruecke '0') from one slot, resolving what
            // hangs on the target slot's left side. If id_faser_links matches a cable fiber, the
            // row reports Kabel, the cable number and the fiber number. Otherwise, if it matches a
            // service fiber, it reports Dienst, 'number - name' and the service fiber number;
            // failing both, all three stay NULL. Steckplatz_Nummer uses CU_DoppelAderNummer for
            // target panels of Typ 2 or 3, and otherwise the number plus the slot name in
            // parentheses. New records get only a GUID, and the mirror insert copies IST_BRUECKE.
            sl.Add(string.Format(@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`) VALUES ('{2}Knoten > aktive Geräte > Steckplätze > Verbindungen','Kupfer > Knoten > aktive Geräte > Klemmen > Verbindungen','Verbindung','Verbindungen',NULL,'{0}.NET','T{1}RANGIER_STECKPLATZ_VERB','SELECT
  rfZiel.Name AS Rangierfeld_Name,
  CASE
   WHEN rfZiel.Typ in (2,3) THEN CU_DoppelAderNummer(rsZiel.Nummer)
   ELSE to_char(rsZiel.Nummer) || CASE WHEN rsZiel.Name IS NOT NULL THEN '' ('' || rsZiel.Name || '')'' END
  END Steckplatz_Nummer,
  
  -- Typ des Anschlusses: Dienst oder Kabel
  CASE
   WHEN kZiel.nummer IS NOT NULL THEN ''Kabel''
   WHEN d.Nummer IS NOT NULL THEN ''Dienst''
   ELSE NULL
  END Anschluss_Typ, 
  
  
  -- Nummer des Anschlusses: DienstNr oder KabelNr
  CASE
   WHEN kZiel.nummer IS NOT NULL THEN to_char( kZiel.Nummer )
   WHEN d.Nummer IS NOT NULL THEN
    ( CASE 
      WHEN d.Nummer IS NOT NULL THEN d.Nummer || '' - '' || d.Name
      ELSE NULL
     END
    ) 
   ELSE NULL
  END Anschluss_Nummer,   
  
  -- Fasernummer des Anschlusses
  CASE
   WHEN kZiel.nummer IS NOT NULL THEN kfZiel.Nummer
   WHEN d.Nummer IS NOT NULL THEN df.Nummer
   ELSE NULL
  END Anschluss_Faser,   
  
  v.BEMERKUNGEN,
  
  v.ID_GUID,
  v.ID_RANGIER_STECKPLATZ_VON,
  v.ID_RANGIER_STECKPLATZ_NACH,
  
  rfZiel.Name || '' '' || rsZiel.Nummer AS Bezeichner
  
FROM
  T{1}RANGIER_STECKPLATZ_VERB v
  
  -- korrespondierender Steckplatz
  LEFT JOIN T{1}RANGIER_STECKPLAETZE rsZiel
   ON rsZiel.id_guid = v.ID_RANGIER_STECKPLATZ_NACH
  LEFT JOIN T{1}RANGIER_FELDER rfZiel
   ON rfZiel.id_guid = rsZiel.id_rangier_feld
   
  
  -- falls Anschluss am korrespondierenden Steckplatz ein Kabel ist
  LEFT JOIN T{1}KABEL_FASERN kfZiel
   ON kfZiel.id_guid = rsZiel.id_faser_links
  LEFT JOIN T{1}KABEL kZiel
   ON kZiel.id_guid = kfZiel.id_kabel 
   
  -- falls Anschluss am korrespondierenden Steckplatz ein Dienst ist
  LEFT JOIN T{1}DIENSTE_FASERN df
   ON df.id_guid = rsZiel.id_faser_links
  LEFT JOIN T{1}DIENSTE d
   ON d.id_guid = df.id_dienst   
   
   
   
   
WHERE
 v.Ist_Bruecke = ''0''   /* keine Brücken anzeigen */
 ^MutterIdKlausel
 
ORDER BY
 rfZiel.Name,
 rsZiel.Nummer',NULL,'SELECT RawToHex( sys_guid() ) as ID_GUID
FROM DUAL',NULL,'INSERT INTO T{1}RANGIER_STECKPLATZ_VERB
( ID_GUID, ID_RANGIER_STECKPLATZ_VON, ID_RANGIER_STECKPLATZ_NACH, IST_BRUECKE )

SELECT 
  RawToHex( sys_guid() ) as Id_guid,
  ID_RANGIER_STECKPLATZ_NACH as ID_RANGIER_STECKPLATZ_VON,
  ID_RANGIER_STECKPLATZ_VON as ID_RANGIER_STECKPLATZ_NACH,
  IST_BRUECKE
  
FROM
 T{1}RANGIER_STECKPLATZ_VERB vn
 
WHERE
 ID_GUID = ''^Id''
 AND NOT EXISTS
 (
   SELECT 
    1
   FROM 
    T{1}RANGIER_STECKPLATZ_VERB va
   WHERE
    vn.ID_RANGIER_STECKPLATZ_NACH = va.ID_RANGIER_STECKPLATZ_VON
    AND vn.ID_RANGIER_STECKPLATZ_VON = va.ID_RANGIER_STECKPLATZ_NACH
 )','{2}Knoten > aktive Geräte > Steckplätze','ID_RANGIER_STECKPLATZ_VON','AND v.ID_RANGIER_STECKPLATZ_VON in ( ^MutterId )','ID_GUID','BEZEICHNER',NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL)

", m_DBBenutzer, m_DBTabellenPraefix, m_UDVTabellenPraefix));


            // Defines the splice enclosures of a node: T{1}RANGIER_FELDER rows with Typ '6' under
            // '{2}Knoten'. Unlike the active device and intermediate strip entries, there is no
            // start offset. A new record is seeded with Typ 6, and its post-insert script numbers
            // slots directly from NUMMERN up to ANZ_SteckPlaetze, so 12 slots become 1 to 12. The
            // script only inserts and never compares with existing rows. If ANZ_SteckPlaetze is
            // NULL, the <= test is never true and no slots are created.
            sl.Add(string.Format(@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`) VALUES ('{2}Knoten > Muffen','Kupfer > Knoten > Muffen','Muffe','Muffen',NULL,'{0}.NET','T{1}RANGIER_FELDER','SELECT
  rf.NAME,
  rf.ANZ_STECKPLAETZE,

  rf.Hersteller,
  rf.Modell,

  rf.Eigentuemer,
  
  rf.BEMERKUNGEN,
  
  rf.ID_KNOTEN,
  rf.ID_GUID,

  rf.Name || '' - '' || af.Wert as BezeichnerLang,
  rf.Typ



FROM
  T{1}RANGIER_FELDER rf
   LEFT JOIN T{1}Auswahlfelder af
    ON af.Thema = ''Rangierfeld > Typ''
     AND af.schluessel = rf.typ 
  
WHERE
  1 = 1
  AND rf.Typ = ''6''   /* Muffe */
  ^MutterIdKlausel
  
ORDER BY
  1, 2',NULL,'SELECT 
  RawToHex( sys_guid() ) as ID_GUID,
  6 as Typ,
  NULL AS BEMERKUNGEN

FROM 
  DUAL',NULL,'INSERT INTO T{1}RANGIER_STECKPLAETZE
( ID_GUID, NUMMER, ID_RANGIER_FELD )

SELECT
 RawToHex( sys_guid()), NUMMERN, ''^Id''

FROM
 T{1}VWG_REIHENFOLGE

WHERE 
 NUMMERN <= ( SELECT ANZ_SteckPlaetze FROM T{1}RANGIER_FELDER WHERE ID_GUID = ''^Id'' )','{2}Knoten','ID_KNOTEN','AND Id_Knoten in ( ^MutterId )','ID_GUID','NAME','BEZEICHNERLANG',NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL)
", m_DBBenutzer, m_DBTabellenPraefix, m_UDVTabellenPraefix));



            // Lists the slots of a splice enclosure, resolving each side separately: fl/kl and
            // dfl/dl for id_faser_links, fr/kr and dfr/dr for id_faser_rechts. Each side reports
            // Kabel before Dienst. The Dienst column follows only the left cable fiber through
            // T{1}DIENSTE_VERFOLGEN, so a left fiber in several traces repeats the slot's row.
            // Nummer and Bezeichner switch to CU_DoppelAderNummer for panels of Typ '2' or '3'.
            // The pre-load script fills slots 1 to ANZ_SteckPlaetze without offset and deletes
            // higher ones; lowering the count from 10 to 8 removes slots 9 and 10.
            sl.Add(string.Format(@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`) VALUES ('{2}Knoten > Muffen > Steckplätze','Kupfer > Knoten > Muffen > Klemmen','Klemme','Klemmen',NULL,'{0}.NET','T{1}RANGIER_STECKPLAETZE','
SELECT 
  rf.Name as RangierEinheit,
  
  /* Nummer */
  CASE
   WHEN rf.Typ in ( ''2'', ''3'' ) THEN CU_DoppelAderNummer(rs.Nummer)
   else to_char(rs.NUMMER)
   END Nummer,
  
  
  /*** Anschluss links ***/
  /* Typ des Anschlusses links: Dienst oder Kabel */
  CASE
   WHEN kl.nummer IS NOT NULL THEN ''Kabel''
   WHEN dl.Nummer IS NOT NULL THEN ''Dienst''
   ELSE NULL
  END Anschluss_links_Typ, 
  
  /* Nummer des linken Anschlusses: DienstNr oder KabelNr */
  CASE
   WHEN kl.nummer IS NOT NULL THEN to_char( kl.Nummer )
   WHEN dl.Nummer IS NOT NULL THEN
    ( CASE 
      WHEN dl.Nummer IS NOT NULL THEN dl.Nummer || '' - '' || dl.Name
      ELSE NULL
     END
    ) 
   ELSE NULL
  END Anschluss_links_Nummer,   
  
  /* Fasernummer des linken Anschlusses */
  CASE
   WHEN kl.nummer IS NOT NULL THEN fl.Nummer
   WHEN dl.Nummer IS NOT NULL THEN dfl.Nummer
   ELSE NULL
  END Anschluss_links_Faser,   


  /*** Anschluss rechts ***/
  /* Typ des Anschlusses recht: Dienst oder Kabel */
  CASE
   WHEN kr.nummer IS NOT NULL THEN ''Kabel''
   WHEN dr.Nummer IS NOT NULL THEN ''Dienst''
   ELSE NULL
  END Anschluss_rechts_Typ, 
  
  
  /* Nummer des rechten Anschlusses: DienstNr oder KabelNr */
  CASE
   WHEN kr.nummer IS NOT NULL THEN to_char( kr.Nummer )
   WHEN dr.Nummer IS NOT NULL THEN
    ( CASE 
      WHEN dr.Nummer IS NOT NULL THEN dr.Nummer || '' - '' || dr.Name
      ELSE NULL
     END
    ) 
   ELSE NULL
  END Anschluss_rechts_Nummer,   
  
  /* Fasernummer des rechten Anschlusses */
  CASE
   WHEN kr.nummer IS NOT NULL THEN fr.Nummer
   WHEN dr.Nummer IS NOT NULL THEN dfr.Nummer
   ELSE NULL
  END Anschluss_rechts_Faser,   


  rs.ID_FASER_LINKS,
  rs.ID_FASER_RECHTS,

  CASE
   WHEN ed.Nummer IS NULL THEN NULL 
   ELSE ed.Nummer || '' - '' || ed.Name || '',  Faser '' || edf.Nummer
  END Dienst,

  rs.BEMERKUNGEN,
  
  rs.ID_RANGIER_FELD,
  rs.ID_GUID,

  

  rf.Name || '':'' ||   CASE WHEN rf.Typ in ( ''2'', ''3'' ) THEN CU_DoppelAderNummer(rs.Nummer)  else to_char(rs.NUMMER) END Bezeichner
  
FROM
 T{1}RANGIER_STECKPLAETZE rs
  JOIN T{1}RANGIER_FELDER rf
    ON rf.id_guid = rs.id_rangier_feld

 
  /*** Anschluss links ***/
  /* falls Anschluss ein Kabel ist */
  LEFT JOIN T{1}KABEL_FASERN fl
   ON fl.id_guid = rs.id_faser_links
  LEFT JOIN T{1}KABEL kl
   ON kl.id_guid = fl.id_kabel
   
   
  /* falls Anschluss ein Dienst ist */
  LEFT JOIN T{1}DIENSTE_FASERN dfl
   ON dfl.id_guid = rs.id_faser_links
  LEFT JOIN T{1}DIENSTE dl
   ON dl.id_guid = dfl.id_dienst


  /*** Anschluss rechts ***/
  /* falls Anschluss ein Kabel ist */
  LEFT JOIN T{1}KABEL_FASERN fr
   ON fr.id_guid = rs.id_faser_rechts
  LEFT JOIN T{1}KABEL kr
   ON kr.id_guid = fr.id_kabel
   
   
  /* falls Anschluss ein Dienst ist */
  LEFT JOIN T{1}DIENSTE_FASERN dfr
   ON dfr.id_guid = rs.id_faser_rechts
  LEFT JOIN T{1}DIENSTE dr
   ON dr.id_guid = dfr.id_dienst

   
   
  /* Ergebnisse */
  LEFT JOIN T{1}DIENSTE_VERFOLGEN dv
   ON dv.id_kabel_faser = fl.id_guid
  LEFT JOIN T{1}DIENSTE_FASERN edf
   ON edf.id_guid = dv.id_dienst_faser
  LEFT JOIN T{1}DIENSTE ed
   ON ed.id_guid = edf.id_dienst



   
WHERE
 1 = 1
 ^MutterIdKlausel
 /*AND rf.id_guid = ''9BA5E504F7544F7BA62847A56D85790F''*/
 
ORDER BY
 rf.Name, rs.Nummer',NULL,NULL,NULL,NULL,'{2}Knoten > Muffen','ID_RANGIER_FELD','AND rs.ID_RANGIER_FELD in ( ^MutterId )','ID_GUID','BEZEICHNER',NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,1,0,0,'INSERT INTO T{1}RANGIER_STECKPLAETZE
( ID_GUID, NUMMER, ID_RANGIER_FELD )

SELECT RawToHex( sys_guid() ), Nummern, MutterId
FROM
(
	SELECT
	 NUMMERN, ''^MutterId'' as MutterId
	
	FROM
	 T{1}VWG_REIHENFOLGE
	
	WHERE 
	 NUMMERN <= ( SELECT ANZ_SteckPlaetze FROM T{1}RANGIER_FELDER WHERE ID_GUID = ''^MutterId'' )
	 
	 
	MINUS 
	
	SELECT
	  NUMMER, ''^MutterId''
	
	FROM
	 T{1}RANGIER_STECKPLAETZE
	
	WHERE
	  ID_RANGIER_FELD = ''^MutterId''
)	  


#



DELETE FROM
 T{1}RANGIER_STECKPLAETZE
WHERE
  ID_RANGIER_FELD = ''^MutterId''
  AND Nummer > ( SELECT ANZ_SteckPlaetze FROM T{1}RANGIER_FELDER WHERE ID_GUID = ''^MutterId'' )',NULL,NULL,NULL,NULL,NULL,NULL,NULL)
", m_DBBenutzer, m_DBTabellenPraefix, m_UDVTabellenPraefix));



            // Defines the terminal strips of a node, meaning the panels with Typ '1', '2' or '3',
            // under '{2}Knoten', ordered by name then type. Typ is listed as its own column, and
            // SQL_Neu supplies only a GUID and a NULL remark, so a new strip gets no type from
            // these defaults. The post-insert script creates slots 1 to ANZ_SteckPlaetze for ^Id
            // without offset. The slot entry below names '{2}Knoten > Rangiereinheit' as its
            // parent, and its own bridge and connection children name '{2}Knoten > Rangierfelder >
            // Steckplätze'. These Id strings must therefore stay identical when edited.
            sl.Add(string.Format(@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`) VALUES ('{2}Knoten > Rangiereinheit','Kupfer > Knoten > Klemmleisten','Klemmleiste','Klemmleisten',NULL,'{0}.NET','T{1}RANGIER_FELDER','SELECT
  rf.NAME,
  rf.TYP,
  rf.ANZ_STECKPLAETZE,

  rf.Hersteller,
  rf.Modell,

  rf.Eigentuemer,
  
  rf.BEMERKUNGEN,
  
  rf.ID_KNOTEN,
  rf.ID_GUID,

  rf.Name || '' - '' || af.Wert as BezeichnerLang


FROM
  T{1}RANGIER_FELDER rf
   LEFT JOIN T{1}Auswahlfelder af
    ON af.Thema = ''Rangierfeld > Typ''
     AND af.schluessel = rf.typ 
  
WHERE
  rf.Typ IN ( ''1'', ''2'', ''3'' )   /* Reihenklemmen, LSA+ Klemme, Endverschluss */
  ^MutterIdKlausel
  
ORDER BY
  1, 2',NULL,'SELECT 
  RawToHex( sys_guid() ) as ID_GUID,
  NULL AS BEMERKUNGEN

FROM 
  DUAL',NULL,'INSERT INTO T{1}RANGIER_STECKPLAETZE
( ID_GUID, NUMMER, ID_RANGIER_FELD )

SELECT
 RawToHex( sys_guid()), NUMMERN, ''^Id''

FROM
 T{1}VWG_REIHENFOLGE

WHERE 
 NUMMERN <= ( SELECT ANZ_SteckPlaetze FROM T{1}RANGIER_FELDER WHERE ID_GUID = ''^Id'' )','{2}Knoten','ID_KNOTEN','AND Id_Knoten in ( ^MutterId )','ID_GUID','NAME','BEZEICHNERLANG',NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL)
", m_DBBenutzer, m_DBTabellenPraefix, m_UDVTabellenPraefix));



            // Lists terminal strip slots. The column list adds FunktionNachDatensatzNeu, matched
            // by one extra trailing NULL in VALUES. The connection lists come from CTEs instead of
            // per-row cursors. V_Ziel formats each target slot, and because it joins rs on the
            // source slot, the ^MutterIdKlausel clause on rs.ID_RANGIER_FELD also narrows V_Ziel.
            // LISTAGG sorts the labels, and the REGEXP_REPLACE pattern collapses runs of an
            // identical label: in 'A:1,A:1,B:2' it matches 'A:1' plus ',A:1' plus ',' and the
            // result is 'A:1,B:2'. V_Verb_Anz counts non-bridges per slot, and the CASE turns a
            // slot missing from it into 0.
            sl.Add(string.Format(@"

INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`) VALUES ('{2}Knoten > Rangierfelder > Steckplätze','Kupfer > Knoten > Klemmleisten > Klemmen','Klemme','Klemmen',NULL,'{0}.NET','T{1}RANGIER_STECKPLAETZE','

WITH
V_GEGENSEITE_STECKPLAETZE AS
(
 SELECT DISTINCT
  nummer,
  name,
  id_guid,
  id_rangier_feld,
  id_faser_links AS id_faser
 FROM
  T_CU_RANGIER_STECKPLAETZE
 WHERE
  id_faser_links IS NOT NULL

 UNION ALL

 SELECT
  nummer,
  name,
  id_guid,
  id_rangier_feld,
  id_faser_rechts AS id_faser
 FROM
  T_CU_RANGIER_STECKPLAETZE
 WHERE
  id_faser_rechts IS NOT NULL
),

V_Ziel AS
(
 SELECT
  rfZiel.Name || '':'' || CASE WHEN rfZiel.Typ in ( ''2'', ''3'' ) THEN CU_DoppelAderNummer(rsZiel.Nummer) ELSE to_char(rsZiel.Nummer) || CASE WHEN rsZiel.Name is not null then '' ('' || rsZiel.name || '')'' END END AS Verb_Steckplaetze,
  CASE WHEN rfZiel.Typ IN ( ''2'', ''3'' ) THEN CU_DoppelAderNummer(rsZiel.Nummer) ELSE to_char(rsZiel.Nummer)  || CASE WHEN rsZiel.Name IS NOT NULL THEN '' ('' || rsZiel.name || '')'' END END AS Bruecken_Steckplaetze,
  v.Ist_Bruecke,
  v.ID_RANGIER_STECKPLATZ_VON
 FROM
  T{1}RANGIER_STECKPLATZ_VERB v
  LEFT JOIN T{1}RANGIER_STECKPLAETZE rsZiel ON rsZiel.id_guid = v.ID_RANGIER_STECKPLATZ_NACH
  LEFT JOIN T{1}RANGIER_FELDER       rfZiel ON rfZiel.id_guid = rsZiel.id_rangier_feld
  LEFT JOIN T{1}RANGIER_STECKPLAETZE rs     ON rs.id_guid     = v.ID_RANGIER_STECKPLATZ_VON
 WHERE
  1 = 1
  ^MutterIdKlausel
 ORDER BY
  rfZiel.Name,
  rsZiel.Nummer
),

V_Verb_Anz AS
(
 SELECT
  ID_RANGIER_STECKPLATZ_VON,
  COUNT(*) AS Verb_Anzahl
 FROM
  T{1}RANGIER_STECKPLATZ_VERB
 WHERE
  Ist_Bruecke = ''0''
 GROUP BY
  ID_RANGIER_STECKPLATZ_VON
),

V_Verbindungen AS
(
 SELECT DISTINCT     
  REGEXP_REPLACE((LISTAGG(v.Verb_Steckplaetze, '','') WITHIN GROUP (ORDER BY v.Verb_Steckplaetze)), ''([^,]*)(,\1)+($|,)'', ''\1\3'') as Verb_Steckplaetze,
  v.ID_RANGIER_STECKPLATZ_VON
 FROM
  V_Ziel v
 WHERE
  v.Ist_Bruecke = ''0''
 GROUP BY
  v.ID_RANGIER_STECKPLATZ_VON
),

V_Bruecken AS
(
 SELECT DISTINCT     
  REGEXP_REPLACE((LISTAGG(v.Bruecken_Steckplaetze, '','') WITHIN GROUP (ORDER BY v.Bruecken_Steckplaetze)), ''([^,]*)(,\1)+($|,)'', ''\1\3'') as Bruecken_Steckplaetze,
  v.ID_RANGIER_STECKPLATZ_VON
 FROM
  V_Ziel v
 WHERE
  v.Ist_Bruecke = ''1''
 GROUP BY
  v.ID_RANGIER_STECKPLATZ_VON
)







SELECT
  rf.Name as RangierEinheit,
  
  /* Nummer */
  CASE WHEN rf.Typ IN ( ''2'', ''3'' ) THEN CU_DoppelAderNummer(rs.Nummer) ELSE to_char(rs.NUMMER) END Nummer,
  rs.Name,
  
  /* Typ des Anschlusses: Dienst oder Kabel */
  CASE
   WHEN k.nummer IS NOT NULL THEN ''Kabel''
   WHEN d.Nummer IS NOT NULL THEN ''Dienst''
   ELSE NULL
  END Anschluss_Typ, 

  /* Nummer des Anschlusses: DienstNr oder KabelNr */
  CASE
   WHEN k.nummer IS NOT NULL THEN to_char( k.Nummer )
   WHEN d.Nummer IS NOT NULL THEN
    (CASE WHEN d.Nummer IS NOT NULL THEN d.Nummer || '' - '' || d.Name ELSE NULL END) 
   ELSE NULL
  END Anschluss_Nummer,   
  
  /* Fasernummer des Anschlusses */
  CASE
   WHEN k.nummer IS NOT NULL THEN f.Nummer
   WHEN d.Nummer IS NOT NULL THEN df.Nummer
   ELSE NULL
  END Anschluss_Faser,   

  rs.id_faser_links,
  
  /* Klemme auf Gegenseite */
  knQuelle.Nummer || CASE WHEN knQuelle.name IS NOT NULL THEN '' - '' || knQuelle.Name ELSE NULL END Knoten_Gegen,
  
  CASE
   WHEN rfQuelle.Name IS NOT NULL
   THEN rfQuelle.Name ||
     CASE
      WHEN rfQuelle.Typ in ( ''2'', ''3'' )
      THEN '':'' || CU_DoppelAderNummer(rsQuelle.Nummer)
      ELSE '':'' || to_char(rsQuelle.NUMMER) ||
        CASE
         WHEN rsQuelle.Name IS NOT NULL
         THEN '' ('' || rsQuelle.Name || '')''
        END
     END
  END Klemme_Gegen,
  
  /*
  rfZiel.Name AS Rangierfeld_Name,
  rsZiel.Nummer AS Steckplatz_Nummer,
  
  kZiel.Nummer as Vdg_KabelNr,
  kfZiel.Nummer as Vdg_FaserNr,
  */

  CASE WHEN verb_anz.Verb_Anzahl IS NOT NULL THEN verb_anz.Verb_Anzahl ELSE 0 END AS Verb_Anzahl,
  
  vvb.Verb_Steckplaetze,
  vbr.Bruecken_Steckplaetze,
  
  /* Veraltet aus Performancegruenden */
  /*
  concat_list
  ( CURSOR
    ( 
      SELECT
       rfZiel.Name || '':'' || CASE WHEN rfZiel.Typ in ( ''2'', ''3'' ) THEN CU_DoppelAderNummer(rsZiel.Nummer) ELSE to_char(rsZiel.Nummer) || CASE WHEN rsZiel.Name is not null then '' ('' || rsZiel.name || '')'' END END 
      FROM
       T{1}RANGIER_STECKPLATZ_VERB v
        LEFT JOIN T{1}RANGIER_STECKPLAETZE rsZiel
         ON rsZiel.id_guid = v.ID_RANGIER_STECKPLATZ_NACH
        LEFT JOIN T{1}RANGIER_FELDER rfZiel
         ON rfZiel.id_guid = rsZiel.id_rangier_feld
      WHERE
       v.ID_RANGIER_STECKPLATZ_VON = rs.id_guid
       AND v.Ist_Bruecke = ''0''
      ORDER BY
       rfZiel.Name, rsZiel.Nummer
     )
   ) as Verb_Steckplaetze_alt,

  concat_list
  ( CURSOR
    ( 
      SELECT
       CASE WHEN rfZiel.Typ in ( ''2'', ''3'' ) THEN CU_DoppelAderNummer(rsZiel.Nummer) ELSE to_char(rsZiel.Nummer)  || CASE WHEN rsZiel.Name is not null then '' ('' || rsZiel.name || '')'' END END 
      FROM
       T{1}RANGIER_STECKPLATZ_VERB v
        LEFT JOIN T{1}RANGIER_STECKPLAETZE rsZiel
         ON rsZiel.id_guid = v.ID_RANGIER_STECKPLATZ_NACH
        LEFT JOIN T{1}RANGIER_FELDER rfZiel
         ON rfZiel.id_guid = rsZiel.id_rangier_feld
      WHERE
       v.ID_RANGIER_STECKPLATZ_VON = rs.id_guid
       AND v.Ist_Bruecke = ''1''
      ORDER BY
       rfZiel.Name, rsZiel.Nummer
     )
   ) as Bruecken_Steckplaetze_alt,
  */

  CASE
   WHEN ed.Nummer IS NULL THEN NULL 
   ELSE ed.Nummer || '' - '' || ed.Name || '',  Faser '' || edf.Nummer
  END Dienst,

  rs.id_kabel_schirm,

  /*
  rs.ID_RANGIER_STECKPLATZ,
  */

  rs.BEMERKUNGEN,
  
  rs.ID_RANGIER_FELD,
  rs.ID_GUID,

  rf.Name || '':'' || CASE WHEN rf.Typ in ( ''2'', ''3'' ) THEN CU_DoppelAderNummer(rs.Nummer) ELSE to_char(rs.NUMMER) || CASE WHEN rs.Name IS NOT NULL THEN '' ('' || rs.Name || '')'' END END Bezeichner
  
FROM
 T{1}RANGIER_STECKPLAETZE rs
 JOIN T{1}RANGIER_FELDER  rf ON rf.id_guid = rs.id_rangier_feld
 
 /* Verbindungen und Bruecken */
 LEFT JOIN V_Verb_Anz verb_anz ON verb_anz.ID_RANGIER_STECKPLATZ_VON = rs.id_guid
 LEFT JOIN V_Verbindungen  vvb ON vvb.ID_RANGIER_STECKPLATZ_VON      = rs.id_guid
 LEFT JOIN V_Bruecken      vbr ON vbr.ID_RANGIER_STECKPLATZ_VON      = rs.id_guid

 /* falls Anschluss ein Kabel ist */
 LEFT JOIN T{1}KABEL_FASERN f ON f.id_guid = rs.id_faser_links
 LEFT JOIN T{1}KABEL        k ON k.id_guid = f.id_kabel

 /* Rangierfeld auf Gegenseite */ 
 /* Aus Performance Gruenden die OR Verknuepfung ueber View realisiert */
 /* LEFT JOIN T{1}RANGIER_STECKPLAETZE rsQuelle ON (rsQuelle.id_faser_links = f.id_guid  OR  rsQuelle.id_faser_rechts  = f.id_guid) AND rsQuelle.id_guid <> rs.id_guid */
 LEFT JOIN V_GEGENSEITE_STECKPLAETZE rsQuelle ON rsQuelle.id_faser = f.id_guid AND rsQuelle.id_guid <> rs.id_guid 
 LEFT JOIN T{1}RANGIER_FELDER       rfQuelle ON rfQuelle.id_guid = rsQuelle.id_rangier_feld
 LEFT JOIN T{1}KNOTEN               knQuelle ON knQuelle.id_guid = rfQuelle.id_knoten

 /* falls Anschluss ein Dienst ist */
 LEFT JOIN T{1}DIENSTE_FASERN df ON df.id_guid = rs.id_faser_links
 LEFT JOIN T{1}DIENSTE        d  ON d.id_guid  = df.id_dienst

 /* korrespondierender Steckplatz */
 /*
 LEFT JOIN T{1}RANGIER_STECKPLAETZE rsZiel ON rsZiel.id_guid = rs.id_rangier_steckplatz
 LEFT JOIN T{1}RANGIER_FELDER       rfZiel ON rfZiel.id_guid = rsZiel.id_rangier_feld
 */ 
  
 /* Anschluss am korrespondierenden Steckplatz */
 /*
 LEFT JOIN T{1}KABEL_FASERN kfZiel ON kfZiel.id_guid = rsZiel.id_faser
 LEFT JOIN T{1}KABEL        kZiel  ON kZiel.id_guid  = kfZiel.id_kabel
 */ 
   
 /* Ergebnisse */
 LEFT JOIN T{1}DIENSTE_VERFOLGEN dv ON dv.id_kabel_faser = f.id_guid
 LEFT JOIN T{1}DIENSTE_FASERN   edf ON edf.id_guid = dv.id_dienst_faser
 LEFT JOIN T{1}DIENSTE           ed ON ed.id_guid = edf.id_dienst

WHERE
 1 = 1
 ^MutterIdKlausel
 
ORDER BY
 rf.Name,
 rs.Nummer',NULL,NULL,NULL,NULL,'{2}Knoten > Rangiereinheit','ID_RANGIER_FELD','AND rs.ID_RANGIER_FELD in ( ^MutterId )','ID_GUID','BEZEICHNER',NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,1,0,0,'INSERT INTO T{1}RANGIER_STECKPLAETZE
( ID_GUID, NUMMER, ID_RANGIER_FELD )

SELECT RawToHex( sys_guid() ), Nummern, MutterId
FROM
(
	SELECT
	 NUMMERN, ''^MutterId'' as MutterId
	
	FROM
	 T{1}VWG_REIHENFOLGE
	
	WHERE 
	 NUMMERN <= ( SELECT ANZ_SteckPlaetze FROM T{1}RANGIER_FELDER WHERE ID_GUID = ''^MutterId'' )
	 
	 
	MINUS 
	
	SELECT
	  NUMMER, ''^MutterId''
	
	FROM
	 T{1}RANGIER_STECKPLAETZE
	
	WHERE
	  ID_RANGIER_FELD = ''^MutterId''
)	  


#



DELETE FROM
 T{1}RANGIER_STECKPLAETZE
WHERE
  ID_RANGIER_FELD = ''^MutterId''
  AND Nummer > ( SELECT ANZ_SteckPlaetze FROM T{1}RANGIER_FELDER WHERE ID_GUID = ''^MutterId'' )',NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL)

", m_DBBenutzer, m_DBTabellenPraefix, m_UDVTabellenPraefix));



            // Shows bridges from one terminal strip slot. Unlike the bridge entries for active
            // devices, intermediate strips and isolating strips, it also reports what the target
            // slot's left side holds, using the same cable-before-service CASE chain as the
            // connection lists. Steckplatz_Nummer is text made of the raw number plus the name in
            // parentheses. ORDER BY 1, 2 therefore sorts slot '10' before slot '2'. New records
            // are seeded with Ist_Bruecke '1'. The post-insert mirror adds B to A for a new A to
            // B, unless a reverse row already exists.
            sl.Add(string.Format(@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`) VALUES ('{2}Knoten > Rangierfelder > Steckplätze > Brücken','Kupfer > Knoten > Klemmleisten > Klemmen > Brücken','Brücke','Brücken',NULL,'{0}.NET','T{1}RANGIER_STECKPLATZ_VERB','SELECT
  rfZiel.Name AS Rangierfeld_Name,
  rsZiel.Nummer  || CASE WHEN rsZiel.Name IS NOT NULL THEN '' ('' || rsZiel.Name || '')'' END
AS Steckplatz_Nummer,

  
  -- Typ des Anschlusses: Dienst oder Kabel
  CASE
   WHEN kZiel.nummer IS NOT NULL THEN ''Kabel''
   WHEN d.Nummer IS NOT NULL THEN ''Dienst''
   ELSE NULL
  END Anschluss_Typ, 
  
  
  -- Nummer des Anschlusses: DienstNr oder KabelNr
  CASE
   WHEN kZiel.nummer IS NOT NULL THEN to_char( kZiel.Nummer )
   WHEN d.Nummer IS NOT NULL THEN
    ( CASE 
      WHEN d.Nummer IS NOT NULL THEN d.Nummer || '' - '' || d.Name
      ELSE NULL
     END
    ) 
   ELSE NULL
  END Anschluss_Nummer,   
  
  -- Fasernummer des Anschlusses
  CASE
   WHEN kZiel.nummer IS NOT NULL THEN kfZiel.Nummer
   WHEN d.Nummer IS NOT NULL THEN df.Nummer
   ELSE NULL
  END Anschluss_Faser,   
  
  v.BEMERKUNGEN,
  
  v.ID_GUID,
  v.ID_RANGIER_STECKPLATZ_VON,
  v.ID_RANGIER_STECKPLATZ_NACH,
  v.IST_Bruecke,
  
  rfZiel.Name || '' '' || rsZiel.Nummer AS Bezeichner
  
FROM
  T{1}RANGIER_STECKPLATZ_VERB v
  
  -- korrespondierender Steckplatz
  LEFT JOIN T{1}RANGIER_STECKPLAETZE rsZiel
   ON rsZiel.id_guid = v.ID_RANGIER_STECKPLATZ_NACH
  LEFT JOIN T{1}RANGIER_FELDER rfZiel
   ON rfZiel.id_guid = rsZiel.id_rangier_feld
   
  
  -- falls Anschluss am korrespondierenden Steckplatz ein Kabel ist
  LEFT JOIN T{1}KABEL_FASERN kfZiel
   ON kfZiel.id_guid = rsZiel.id_faser_links
  LEFT JOIN T{1}KABEL kZiel
   ON kZiel.id_guid = kfZiel.id_kabel 
   
  -- falls Anschluss am korrespondierenden Steckplatz ein Dienst ist
  LEFT JOIN T{1}DIENSTE_FASERN df
   ON df.id_guid = rsZiel.id_faser_links
  LEFT JOIN T{1}DIENSTE d
   ON d.id_guid = df.id_dienst   
   
   
   
   
WHERE
 v.Ist_Bruecke = ''1''   /* nur Brücken anzeigen */
 ^MutterIdKlausel
 
ORDER BY
 1, 2
',NULL,'SELECT RawToHex( sys_guid() ) as ID_GUID,
''1'' as Ist_Bruecke
FROM DUAL',NULL,'INSERT INTO T{1}RANGIER_STECKPLATZ_VERB
( ID_GUID, ID_RANGIER_STECKPLATZ_VON, ID_RANGIER_STECKPLATZ_NACH, IST_BRUECKE )

SELECT 
  RawToHex( sys_guid() ) as Id_guid,
  ID_RANGIER_STECKPLATZ_NACH as ID_RANGIER_STECKPLATZ_VON,
  ID_RANGIER_STECKPLATZ_VON as ID_RANGIER_STECKPLATZ_NACH,
  IST_BRUECKE
  
FROM
 T{1}RANGIER_STECKPLATZ_VERB vn
 
WHERE
 ID_GUID = ''^Id''
 AND NOT EXISTS
 (
   SELECT 
    1
   FROM 
    T{1}RANGIER_STECKPLATZ_VERB va
   WHERE
    vn.ID_RANGIER_STECKPLATZ_NACH = va.ID_RANGIER_STECKPLATZ_VON
    AND vn.ID_RANGIER_STECKPLATZ_VON = va.ID_RANGIER_STECKPLATZ_NACH
 )','{2}Knoten > Rangierfelder > Steckplätze','ID_RANGIER_STECKPLATZ_VON','AND v.ID_RANGIER_STECKPLATZ_VON in ( ^MutterId )','ID_GUID','BEZEICHNER',NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL);
", m_DBBenutzer, m_DBTabellenPraefix, m_UDVTabellenPraefix));


            // Lists the non-bridge connections of a terminal strip slot, ordered by target panel
            // name and then by the numeric slot number rather than the formatted text. The Typ
            // test here compares with the numbers 2 and 3, while the slot lists compare with the
            // strings '2' and '3'; either way it only changes the label. Every join is LEFT, so a
            // connection whose target slot row is gone still appears, with NULL target fields.
            // Bezeichner is the panel name, a space and the raw slot number. The post-insert
            // mirror inserts the reverse connection with the same IST_BRUECKE.
            sl.Add(string.Format(@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`) VALUES ('{2}Knoten > Rangierfelder > Steckplätze > Verbindungen','Kupfer > Knoten > Klemmleisten > Klemmen > Verbindungen','Verbindung','Verbindungen',NULL,'{0}.NET','T{1}RANGIER_STECKPLATZ_VERB','SELECT
  rfZiel.Name AS Rangierfeld_Name,
  CASE
   WHEN rfZiel.Typ in (2,3) THEN CU_DoppelAderNummer(rsZiel.Nummer)
   ELSE to_char(rsZiel.Nummer) || CASE WHEN rsZiel.Name IS NOT NULL THEN '' ('' || rsZiel.Name || '')'' END
  END Steckplatz_Nummer,
  
  -- Typ des Anschlusses: Dienst oder Kabel
  CASE
   WHEN kZiel.nummer IS NOT NULL THEN ''Kabel''
   WHEN d.Nummer IS NOT NULL THEN ''Dienst''
   ELSE NULL
  END Anschluss_Typ, 
  
  
  -- Nummer des Anschlusses: DienstNr oder KabelNr
  CASE
   WHEN kZiel.nummer IS NOT NULL THEN to_char( kZiel.Nummer )
   WHEN d.Nummer IS NOT NULL THEN
    ( CASE 
      WHEN d.Nummer IS NOT NULL THEN d.Nummer || '' - '' || d.Name
      ELSE NULL
     END
    ) 
   ELSE NULL
  END Anschluss_Nummer,   
  
  -- Fasernummer des Anschlusses
  CASE
   WHEN kZiel.nummer IS NOT NULL THEN kfZiel.Nummer
   WHEN d.Nummer IS NOT NULL THEN df.Nummer
   ELSE NULL
  END Anschluss_Faser,   
  
  v.BEMERKUNGEN,
  
  v.ID_GUID,
  v.ID_RANGIER_STECKPLATZ_VON,
  v.ID_RANGIER_STECKPLATZ_NACH,
  
  rfZiel.Name || '' '' || rsZiel.Nummer AS Bezeichner
  
FROM
  T{1}RANGIER_STECKPLATZ_VERB v
  
  -- korrespondierender Steckplatz
  LEFT JOIN T{1}RANGIER_STECKPLAETZE rsZiel
   ON rsZiel.id_guid = v.ID_RANGIER_STECKPLATZ_NACH
  LEFT JOIN T{1}RANGIER_FELDER rfZiel
   ON rfZiel.id_guid = rsZiel.id_rangier_feld
   
  
  -- falls Anschluss am korrespondierenden Steckplatz ein Kabel ist
  LEFT JOIN T{1}KABEL_FASERN kfZiel
   ON kfZiel.id_guid = rsZiel.id_faser_links
  LEFT JOIN T{1}KABEL kZiel
   ON kZiel.id_guid = kfZiel.id_kabel 
   
  -- falls Anschluss am korrespondierenden Steckplatz ein Dienst ist
  LEFT JOIN T{1}DIENSTE_FASERN df
   ON df.id_guid = rsZiel.id_faser_links
  LEFT JOIN T{1}DIENSTE d
   ON d.id_guid = df.id_dienst   
   
   
   
   
WHERE
 v.Ist_Bruecke = ''0''   /* keine Brücken anzeigen */
 ^MutterIdKlausel
 
ORDER BY
 rfZiel.Name,
 rsZiel.Nummer',NULL,'SELECT RawToHex( sys_guid() ) as ID_GUID
FROM DUAL',NULL,'INSERT INTO T{1}RANGIER_STECKPLATZ_VERB
( ID_GUID, ID_RANGIER_STECKPLATZ_VON, ID_RANGIER_STECKPLATZ_NACH, IST_BRUECKE )

SELECT 
  RawToHex( sys_guid() ) as Id_guid,
  ID_RANGIER_STECKPLATZ_NACH as ID_RANGIER_STECKPLATZ_VON,
  ID_RANGIER_STECKPLATZ_VON as ID_RANGIER_STECKPLATZ_NACH,
  IST_BRUECKE
  
FROM
 T{1}RANGIER_STECKPLATZ_VERB vn
 
WHERE
 ID_GUID = ''^Id''
 AND NOT EXISTS
 (
   SELECT 
    1
   FROM 
    T{1}RANGIER_STECKPLATZ_VERB va
   WHERE
    vn.ID_RANGIER_STECKPLATZ_NACH = va.ID_RANGIER_STECKPLATZ_VON
    AND vn.ID_RANGIER_STECKPLATZ_VON = va.ID_RANGIER_STECKPLATZ_NACH
 )','{2}Knoten > Rangierfelder > Steckplätze','ID_RANGIER_STECKPLATZ_VON','AND v.ID_RANGIER_STECKPLATZ_VON in ( ^MutterId )','ID_GUID','BEZEICHNER',NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL)
", m_DBBenutzer, m_DBTabellenPraefix, m_UDVTabellenPraefix));



            // Defines the plug-in cards of a node: panels with Typ 5, seeded with Typ 5 and four
            // slots. The post-insert script for ^Id is five statements separated by '#' lines. It
            // first creates slots 1 to ANZ_SteckPlaetze, then inserts the connections 1 to 3, 3 to
            // 1, 2 to 4 and 4 to 2, each slot looked up by number through a scalar subquery. Slot
            // creation comes first because the connection inserts look up those slots. Each
            // connection insert is guarded by WHERE 4 = ANZ_SteckPlaetze, so a card saved with 6
            // slots gets six slots and no connections. These inserts do not set IST_BRUECKE.
            sl.Add(string.Format(@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`) VALUES ('{2}Knoten > Steckkarten','Kupfer > Knoten > Steckkarten','Steckkarte','Steckkarten',NULL,'{0}.NET','T{1}RANGIER_FELDER','SELECT
  rf.NAME,
  rf.ANZ_STECKPLAETZE,

  rf.Hersteller,
  rf.Modell,
  /*rf.Steckplatz_Typ,*/

  rf.Eigentuemer,
  
  rf.BEMERKUNGEN,
  
  rf.ID_KNOTEN,
  rf.ID_GUID,

  rf.Name || '' - '' || af.Wert as BezeichnerLang,
  rf.Typ


FROM
  T{1}RANGIER_FELDER rf
   LEFT JOIN T{1}Auswahlfelder af
    ON af.Thema = ''Rangierfeld > Typ''
     AND af.schluessel = rf.typ 
  
WHERE
  1 = 1
  AND rf.Typ = 5   /* Steckkarte */
  ^MutterIdKlausel
  
ORDER BY
  1, 2',NULL,'SELECT 
  RawToHex( sys_guid() ) as ID_GUID,
  5 as Typ,                 /* Steckkarte */ 
  4 as Anz_Steckplaetze,    /* 2 Ein- und 2 Ausgänge */
  
  NULL AS BEMERKUNGEN

FROM 
  DUAL',NULL,'INSERT INTO T{1}RANGIER_STECKPLAETZE
( ID_GUID, NUMMER, ID_RANGIER_FELD )

SELECT
 RawToHex( sys_guid()), NUMMERN, ''^Id''

FROM
 T{1}VWG_REIHENFOLGE

WHERE 
 NUMMERN <= ( SELECT ANZ_SteckPlaetze FROM T{1}RANGIER_FELDER WHERE ID_GUID = ''^Id'' )




#

/* Verbindung zwischen Steckplatz 1 und Steckplatz 3, wenn 4 Steckplätze vorhanden */
INSERT INTO T{1}RANGIER_STECKPLATZ_VERB
(  ID_GUID,  ID_RANGIER_STECKPLATZ_VON,  ID_RANGIER_STECKPLATZ_NACH  )
SELECT
 RawToHex( sys_guid() ),

 ( SELECT 
   id_guid
  FROM
   T{1}RANGIER_STECKPLAETZE 
  WHERE
   id_rangier_feld = ''^Id''
   AND Nummer = 1
 ),

 ( SELECT 
   id_guid
  FROM
   T{1}RANGIER_STECKPLAETZE 
  WHERE
   id_rangier_feld = ''^Id''
   AND Nummer = 3
 )

FROM
 DUAL

WHERE
 4 = ( SELECT ANZ_SteckPlaetze FROM T{1}RANGIER_FELDER WHERE ID_GUID = ''^Id'' )  
 
#
 
INSERT INTO T{1}RANGIER_STECKPLATZ_VERB
(  ID_GUID,  ID_RANGIER_STECKPLATZ_VON,  ID_RANGIER_STECKPLATZ_NACH  )
SELECT
 RawToHex( sys_guid() ),

 ( SELECT 
   id_guid
  FROM
   T{1}RANGIER_STECKPLAETZE 
  WHERE
   id_rangier_feld = ''^Id''
   AND Nummer = 3
 ),

 ( SELECT 
   id_guid
  FROM
   T{1}RANGIER_STECKPLAETZE 
  WHERE
   id_rangier_feld = ''^Id''
   AND Nummer = 1
 )

FROM
 DUAL

WHERE
 4 = ( SELECT ANZ_SteckPlaetze FROM T{1}RANGIER_FELDER WHERE ID_GUID = ''^Id'' )  
 

#

/* Verbindung zwischen Steckplatz 2 und Steckplatz 4, wenn 4 Steckplätze vorhanden */
INSERT INTO T{1}RANGIER_STECKPLATZ_VERB
(  ID_GUID,  ID_RANGIER_STECKPLATZ_VON,  ID_RANGIER_STECKPLATZ_NACH  )
SELECT
 RawToHex( sys_guid() ),

 ( SELECT 
   id_guid
  FROM
   T{1}RANGIER_STECKPLAETZE 
  WHERE
   id_rangier_feld = ''^Id''
   AND Nummer = 2
 ),

 ( SELECT 
   id_guid
  FROM
   T{1}RANGIER_STECKPLAETZE 
  WHERE
   id_rangier_feld = ''^Id''
   AND Nummer = 4
 )

FROM
 DUAL

WHERE
 4 = ( SELECT ANZ_SteckPlaetze FROM T{1}RANGIER_FELDER WHERE ID_GUID = ''^Id'' )  
 
 
 #
 
 
INSERT INTO T{1}RANGIER_STECKPLATZ_VERB
(  ID_GUID,  ID_RANGIER_STECKPLATZ_VON,  ID_RANGIER_STECKPLATZ_NACH  )
 SELECT
 RawToHex( sys_guid() ),

 ( SELECT 
   id_guid
  FROM
   T{1}RANGIER_STECKPLAETZE 
  WHERE
   id_rangier_feld = ''^Id''
   AND Nummer = 4
 ),

 ( SELECT 
   id_guid
  FROM
   T{1}RANGIER_STECKPLAETZE 
  WHERE
   id_rangier_feld = ''^Id''
   AND Nummer = 2
 )

FROM
 DUAL

WHERE
 4 = ( SELECT ANZ_SteckPlaetze FROM T{1}RANGIER_FELDER WHERE ID_GUID = ''^Id'' )','{2}Knoten','ID_KNOTEN','AND Id_Knoten in ( ^MutterId )','ID_GUID','NAME','BEZEICHNERLANG',NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL)
", m_DBBenutzer, m_DBTabellenPraefix, m_UDVTabellenPraefix));



            // Lists the slots of a plug-in card together with every connection, bridge or not.
            // Verb_Anzahl counts the connections, and Verb_Steckplaetze labels each target as
            // 'type text: panel - slot name', using the number when the name is NULL. V_Dienst
            // unions two routes to a service over each connection: the target slot's left fiber
            // traced through T{1}DIENSTE_VERFOLGEN, or a target slot that holds a service fiber
            // directly. Rows without a service number are dropped, and UNION plus the DISTINCT
            // cursor give each label once per slot. The pre-load script keeps slots 1 to
            // ANZ_SteckPlaetze in step, without offset.
            sl.Add(string.Format(@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`) VALUES ('{2}Knoten > Steckkarten > Steckplätze','Kupfer > Knoten > Steckkarten > Steckplätze','Steckplatz','Steckplätze',NULL,'{0}.NET','T{1}RANGIER_STECKPLAETZE','
WITH V_Dienst as
(
/* wenn am Zielsteckplatz im Patchfeld ein Kabel angeschlossen ist */
SELECT
 rs.id_guid as id_steckplatz,
  CASE
   WHEN ed.Nummer IS NULL THEN NULL 
   ELSE ed.Nummer || '' - '' || ed.Name || '',  Faser '' || edf.Nummer
  END Dienst

 FROM
   T{1}RANGIER_STECKPLAETZE rs
  
  /* Verbindungen des Steckplatzes  */
  JOIN T{1}RANGIER_STECKPLATZ_VERB verb
   ON verb.ID_RANGIER_STECKPLATZ_VON = rs.id_guid
  
  
  /* Steckplatz des Zielpatchfeldes */
  JOIN T{1}RANGIER_STECKPLAETZE rsVerbindung
   ON rsVerbindung.id_guid = Verb.ID_RANGIER_STECKPLATZ_NACH   
   
   
  /* wenn am Zielsteckpaltz ein Kabel angeschlossen ist
  Dienst von der Kabelfaser ableiten */
  LEFT JOIN T{1}DIENSTE_VERFOLGEN dv
   ON dv.id_kabel_faser = rsVerbindung.id_faser_links  
  LEFT JOIN T{1}DIENSTE_FASERN edf
   ON edf.id_guid = dv.id_dienst_faser
  LEFT JOIN T{1}DIENSTE ed
   ON ed.id_guid = edf.id_dienst
   
   WHERE 
   ed.Nummer is not null
   -- AND rs.id_guid = ''2DA6614467E746A99338D4B352E68C70''
  
  
  UNION
  
/* wenn am Zielsteckplatz im Patchfeld ein Dienst angeschlossen ist */
 SELECT
 rs.id_guid as id_steckplatz,
  CASE
   WHEN ed.Nummer IS NULL THEN NULL 
   ELSE ed.Nummer || '' - '' || ed.Name || '',  Faser '' || edf.Nummer
  END Dienst

 FROM
   T{1}RANGIER_STECKPLAETZE rs
  
  /* Verbindungen des Steckplatzes  */
  JOIN T{1}RANGIER_STECKPLATZ_VERB verb
   ON verb.ID_RANGIER_STECKPLATZ_VON = rs.id_guid
  
  
   
  /* Steckplatz des Zielpatchfeldes */
  JOIN T{1}RANGIER_STECKPLAETZE rsVerbindung
   ON rsVerbindung.id_guid = Verb.ID_RANGIER_STECKPLATZ_NACH   
   
   
   
  /* wenn am Zielsteckpaltz ein Dienst angeschlossen ist */
  LEFT JOIN T{1}DIENSTE_FASERN edf
   ON edf.id_guid = rsVerbindung.id_faser_links
  LEFT JOIN T{1}DIENSTE ed
   ON ed.id_guid = edf.id_dienst
   
   WHERE 
   ed.Nummer is not null
   --AND rs.id_guid = ''2DA6614467E746A99338D4B352E68C70''
  
)







SELECT DISTINCT
  rf.Name as RangierEinheit,
  rs.NUMMER,
  rs.Name,

  ( 
    SELECT
     count(*)
    FROM
     T{1}RANGIER_STECKPLATZ_VERB
    WHERE
     ID_RANGIER_STECKPLATZ_VON = rs.id_guid
  ) as Verb_Anzahl,
  
  concat_list
  ( CURSOR
    ( 
      SELECT
       aw.Wert || '': '' || rfZiel.Name || '' - '' || 
        CASE
         WHEN rsZiel.Name is not null THEN rsZiel.Name 
         ELSE to_char(rsZiel.Nummer) 
        END

      FROM
       T{1}RANGIER_STECKPLATZ_VERB v
        -- korrespondierender Steckplatz
        LEFT JOIN T{1}RANGIER_STECKPLAETZE rsZiel
         ON rsZiel.id_guid = v.ID_RANGIER_STECKPLATZ_NACH
        LEFT JOIN T{1}RANGIER_FELDER rfZiel
         ON rfZiel.id_guid = rsZiel.id_rangier_feld
        LEFT JOIN T{1}Auswahlfelder aw
         ON aw.Thema = ''Rangierfeld > Typ''
          AND aw.Schluessel = rfZiel.Typ
         
      WHERE
       v.ID_RANGIER_STECKPLATZ_VON = rs.id_guid
       
      ORDER BY
       rfZiel.Name, rsZiel.Nummer
     )
   ) as Verb_Steckplaetze,
     
  concat_list
  ( CURSOR
    ( 
      SELECT
       distinct Dienst
      FROM
       V_Dienst
      WHERE
       id_steckplatz = rs.id_guid
      ORDER BY
       1
     )  
   ) as Dienst,
  
  rs.BEMERKUNGEN,
  
  rs.ID_RANGIER_FELD,
  rs.ID_GUID,

  rf.Name || '' '' || rs.NUMMER as Bezeichner
  
FROM
 T{1}RANGIER_STECKPLAETZE rs
  JOIN T{1}RANGIER_FELDER rf
    ON rf.id_guid = rs.id_rangier_feld

   
WHERE
 1 = 1
 ^MutterIdKlausel
 
ORDER BY
 1, 2',NULL,NULL,NULL,NULL,'{2}Knoten > Steckkarten','ID_RANGIER_FELD','AND rs.ID_RANGIER_FELD in ( ^MutterId )','ID_GUID','BEZEICHNER',NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,1,0,0,'INSERT INTO T{1}RANGIER_STECKPLAETZE
( ID_GUID, NUMMER, ID_RANGIER_FELD )

SELECT RawToHex( sys_guid() ), Nummern, MutterId
FROM
(
	SELECT
	 NUMMERN, ''^MutterId'' as MutterId
	
	FROM
	 T{1}VWG_REIHENFOLGE
	
	WHERE 
	 NUMMERN <= ( SELECT ANZ_SteckPlaetze FROM T{1}RANGIER_FELDER WHERE ID_GUID = ''^MutterId'' )
	 
	 
	MINUS 
	
	SELECT
	  NUMMER, ''^MutterId''
	
	FROM
	 T{1}RANGIER_STECKPLAETZE
	
	WHERE
	  ID_RANGIER_FELD = ''^MutterId''
)	  


#



DELETE FROM
 T{1}RANGIER_STECKPLAETZE
WHERE
  ID_RANGIER_FELD = ''^MutterId''
  AND Nummer > ( SELECT ANZ_SteckPlaetze FROM T{1}RANGIER_FELDER WHERE ID_GUID = ''^MutterId'' )',NULL,NULL,NULL,NULL,NULL,NULL,NULL)
", m_DBBenutzer, m_DBTabellenPraefix, m_UDVTabellenPraefix));



            // Lists all connections of a card slot with no Ist_Bruecke filter, naming the target
            // panel as 'name - (type text)' from T{1}Auswahlfelder. The attachment columns follow
            // the target slot's left side, cable first, then service. The post-insert mirror
            // differs from the other connection entries: its column list omits IST_BRUECKE. The
            // reverse row therefore gets whatever the table supplies for that column rather than a
            // copy. For a new row from A to B, it still adds B to A only when no row from B to A
            // exists.
            sl.Add(string.Format(@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`) VALUES ('{2}Knoten > Steckkarten > Steckplätze > Verbindungen','Kupfer > Knoten > Steckkarten > Steckplätze > Verbindungen','Verbindung','Verbindungen',NULL,'{0}.NET','T{1}RANGIER_STECKPLATZ_VERB','SELECT
  rfZiel.Name || '' - ('' || aw.Wert || '')''  AS Rangierfeld_Name,
  rsZiel.Nummer AS Steckplatz_Nummer,
  
  -- Typ des Anschlusses: Dienst oder Kabel
  CASE
   WHEN kZiel.nummer IS NOT NULL THEN ''Kabel''
   WHEN d.Nummer IS NOT NULL THEN ''Dienst''
   ELSE NULL
  END Anschluss_Typ, 
  
  
  -- Nummer des Anschlusses: DienstNr oder KabelNr
  CASE
   WHEN kZiel.nummer IS NOT NULL THEN to_char( kZiel.Nummer )
   WHEN d.Nummer IS NOT NULL THEN
    ( CASE 
      WHEN d.Nummer IS NOT NULL THEN d.Nummer || '' - '' || d.Name
      ELSE NULL
     END
    ) 
   ELSE NULL
  END Anschluss_Nummer,   
  
  -- Fasernummer des Anschlusses
  CASE
   WHEN kZiel.nummer IS NOT NULL THEN kfZiel.Nummer
   WHEN d.Nummer IS NOT NULL THEN df.Nummer
   ELSE NULL
  END Anschluss_Faser,   
  
  v.BEMERKUNGEN,
  
  v.ID_GUID,
  v.ID_RANGIER_STECKPLATZ_VON,
  v.ID_RANGIER_STECKPLATZ_NACH,
  
  rfZiel.Name || '' '' || rsZiel.Nummer AS Bezeichner
  
FROM
  T{1}RANGIER_STECKPLATZ_VERB v
  
  -- korrespondierender Steckplatz
  LEFT JOIN T{1}RANGIER_STECKPLAETZE rsZiel
   ON rsZiel.id_guid = v.ID_RANGIER_STECKPLATZ_NACH
  LEFT JOIN T{1}RANGIER_FELDER rfZiel
   ON rfZiel.id_guid = rsZiel.id_rangier_feld
  LEFT JOIN T{1}Auswahlfelder aw
   ON aw.Thema = ''Rangierfeld > Typ''
    AND aw.Schluessel = rfZiel.Typ
   
  
  -- falls Anschluss am korrespondierenden Steckplatz ein Kabel ist
  LEFT JOIN T{1}KABEL_FASERN kfZiel
   ON kfZiel.id_guid = rsZiel.id_faser_links
  LEFT JOIN T{1}KABEL kZiel
   ON kZiel.id_guid = kfZiel.id_kabel 
   
  -- falls Anschluss am korrespondierenden Steckplatz ein Dienst ist
  LEFT JOIN T{1}DIENSTE_FASERN df
   ON df.id_guid = rsZiel.id_faser_links
  LEFT JOIN T{1}DIENSTE d
   ON d.id_guid = df.id_dienst   
   
   
   
   
WHERE
 1 = 1
 ^MutterIdKlausel
 
ORDER BY
 1, 2',NULL,'SELECT RawToHex( sys_guid() ) as ID_GUID
FROM DUAL',NULL,'INSERT INTO T{1}RANGIER_STECKPLATZ_VERB
( ID_GUID, ID_RANGIER_STECKPLATZ_VON, ID_RANGIER_STECKPLATZ_NACH )

SELECT 
  RawToHex( sys_guid() ) as Id_guid,
  ID_RANGIER_STECKPLATZ_NACH as ID_RANGIER_STECKPLATZ_VON,
  ID_RANGIER_STECKPLATZ_VON as ID_RANGIER_STECKPLATZ_NACH
  
FROM
 T{1}RANGIER_STECKPLATZ_VERB vn
 
WHERE
 ID_GUID = ''^Id''
 AND NOT EXISTS
 (
   SELECT 
    1
   FROM 
    T{1}RANGIER_STECKPLATZ_VERB va
   WHERE
    vn.ID_RANGIER_STECKPLATZ_NACH = va.ID_RANGIER_STECKPLATZ_VON
    AND vn.ID_RANGIER_STECKPLATZ_VON = va.ID_RANGIER_STECKPLATZ_NACH
 )','{2}Knoten > Steckkarten > Steckplätze','ID_RANGIER_STECKPLATZ_VON','AND v.ID_RANGIER_STECKPLATZ_VON in ( ^MutterId )','ID_GUID','BEZEICHNER',NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL)
", m_DBBenutzer, m_DBTabellenPraefix, m_UDVTabellenPraefix));



            // Defines the isolating strips of a node: panels with Typ '4' under '{2}Knoten',
            // listed with Leisten_Typ and the manufacturer fields. New records are seeded with Typ
            // 4 and Leisten_Typ 'Reihenleiste'. After saving, slots 1 to ANZ_SteckPlaetze are
            // inserted for ^Id without offset; with ANZ_SteckPlaetze 20 that gives slots 1 to 20.
            // The script inserts without checking for existing slots. Adjusting to a later change
            // in the count is left to the pre-load script of the slot entry below.
            sl.Add(string.Format(@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`) VALUES ('{2}Knoten > Trennleisten','Kupfer > Knoten > Trennleisten','Trennleiste','Trennleisten',NULL,'{0}.NET','T{1}RANGIER_FELDER','SELECT
  rf.NAME,
  rf.ANZ_STECKPLAETZE,

  rf.Leisten_Typ,
  rf.Hersteller,
  rf.Modell,

  rf.Eigentuemer,
  
  rf.BEMERKUNGEN,
  
  rf.ID_KNOTEN,
  rf.ID_GUID,

  rf.Name || '' - '' || af.Wert as BezeichnerLang,
  rf.Typ



FROM
  T{1}RANGIER_FELDER rf
   LEFT JOIN T{1}Auswahlfelder af
    ON af.Thema = ''Rangierfeld > Typ''
     AND af.schluessel = rf.typ 
  
WHERE
  1 = 1
  AND rf.Typ = ''4''   /* Trennklemme */
  ^MutterIdKlausel
  
ORDER BY
  1, 2',NULL,'SELECT 
  RawToHex( sys_guid() ) as ID_GUID,
  4 as Typ,
  ''Reihenleiste'' as Leisten_Typ, /* 1=Reihenklemme, 2=LSA+ */
  NULL AS BEMERKUNGEN

FROM 
  DUAL',NULL,'INSERT INTO T{1}RANGIER_STECKPLAETZE
( ID_GUID, NUMMER, ID_RANGIER_FELD )

SELECT
 RawToHex( sys_guid()), NUMMERN, ''^Id''

FROM
 T{1}VWG_REIHENFOLGE

WHERE 
 NUMMERN <= ( SELECT ANZ_SteckPlaetze FROM T{1}RANGIER_FELDER WHERE ID_GUID = ''^Id'' )','{2}Knoten','ID_KNOTEN','AND Id_Knoten in ( ^MutterId )','ID_GUID','NAME','BEZEICHNERLANG',NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL)
", m_DBBenutzer, m_DBTabellenPraefix, m_UDVTabellenPraefix));



            // Lists isolating strip slots, with left and right attachments resolved as for the
            // splice enclosure slots. Nummer uses CU_DoppelAderNummer only when Leisten_Typ is
            // '2', while Bezeichner tests the panel Typ for '2' or '3'. Since the parent panels
            // have Typ '4', Bezeichner shows the plain number. Only bridges are listed, as bare
            // target numbers, and the Dienst column traces the left cable fiber. id_kabel_schirm
            // is passed through unchanged. The pre-load script inserts missing slots up to
            // ANZ_SteckPlaetze and deletes those above it.
            sl.Add(string.Format(@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`) VALUES ('{2}Knoten > Trennleisten > Steckplätze','Kupfer > Knoten > Trennleisten > Klemmen','Klemme','Klemmen',NULL,'{0}.NET','T{1}RANGIER_STECKPLAETZE','   
SELECT 
  rf.Name as RangierEinheit,
  
  /* Nummer */
  CASE
   WHEN rf.Leisten_Typ =  ''2'' THEN CU_DoppelAderNummer(rs.Nummer)
   else to_char(rs.NUMMER)
   END Nummer,
  
  
  /*** Anschluss links ***/
  /* Typ des Anschlusses links: Dienst oder Kabel */
  CASE
   WHEN kl.nummer IS NOT NULL THEN ''Kabel''
   WHEN dl.Nummer IS NOT NULL THEN ''Dienst''
   ELSE NULL
  END Anschluss_links_Typ, 
  
  /* Nummer des linken Anschlusses: DienstNr oder KabelNr */
  CASE
   WHEN kl.nummer IS NOT NULL THEN to_char( kl.Nummer )
   WHEN dl.Nummer IS NOT NULL THEN
    ( CASE 
      WHEN dl.Nummer IS NOT NULL THEN dl.Nummer || '' - '' || dl.Name
      ELSE NULL
     END
    ) 
   ELSE NULL
  END Anschluss_links_Nummer,   
  
  /* Fasernummer des linken Anschlusses */
  CASE
   WHEN kl.nummer IS NOT NULL THEN fl.Nummer
   WHEN dl.Nummer IS NOT NULL THEN dfl.Nummer
   ELSE NULL
  END Anschluss_links_Faser,   


  /*** Anschluss rechts ***/
  /* Typ des Anschlusses recht: Dienst oder Kabel */
  CASE
   WHEN kr.nummer IS NOT NULL THEN ''Kabel''
   WHEN dr.Nummer IS NOT NULL THEN ''Dienst''
   ELSE NULL
  END Anschluss_rechts_Typ, 
  
  
  /* Nummer des rechten Anschlusses: DienstNr oder KabelNr */
  CASE
   WHEN kr.nummer IS NOT NULL THEN to_char( kr.Nummer )
   WHEN dr.Nummer IS NOT NULL THEN
    ( CASE 
      WHEN dr.Nummer IS NOT NULL THEN dr.Nummer || '' - '' || dr.Name
      ELSE NULL
     END
    ) 
   ELSE NULL
  END Anschluss_rechts_Nummer,   
  
  /* Fasernummer des rechten Anschlusses */
  CASE
   WHEN kr.nummer IS NOT NULL THEN fr.Nummer
   WHEN dr.Nummer IS NOT NULL THEN dfr.Nummer
   ELSE NULL
  END Anschluss_rechts_Faser,   


  rs.ID_FASER_LINKS,
  rs.ID_FASER_RECHTS,



  concat_list
  ( CURSOR
    ( 
      SELECT
       CASE WHEN rfZiel.Typ in ( ''2'', ''3'' ) THEN CU_DoppelAderNummer(rsZiel.Nummer) ELSE to_char(rsZiel.Nummer) END 

      FROM
       T{1}RANGIER_STECKPLATZ_VERB v

        /* korrespondierender Steckplatz */
        LEFT JOIN T{1}RANGIER_STECKPLAETZE rsZiel
         ON rsZiel.id_guid = v.ID_RANGIER_STECKPLATZ_NACH
        LEFT JOIN T{1}RANGIER_FELDER rfZiel
         ON rfZiel.id_guid = rsZiel.id_rangier_feld
         
      WHERE
       v.ID_RANGIER_STECKPLATZ_VON = rs.id_guid
       AND v.Ist_Bruecke = ''1''
       
      ORDER BY
       rfZiel.Name, rsZiel.Nummer
     )
   ) as Bruecken_Steckplaetze,


  CASE
   WHEN ed.Nummer IS NULL THEN NULL 
   ELSE ed.Nummer || '' - '' || ed.Name || '',  Faser '' || edf.Nummer
  END Dienst,

  rs.id_kabel_schirm,

  rs.BEMERKUNGEN,
  
  rs.ID_RANGIER_FELD,
  rs.ID_GUID,

  rf.Name || '':'' ||   CASE WHEN rf.Typ in ( ''2'', ''3'' ) THEN CU_DoppelAderNummer(rs.Nummer)  else to_char(rs.NUMMER) END Bezeichner
  
FROM
 T{1}RANGIER_STECKPLAETZE rs
  JOIN T{1}RANGIER_FELDER rf
    ON rf.id_guid = rs.id_rangier_feld

 
  /*** Anschluss links ***/
  /* falls Anschluss ein Kabel ist */
  LEFT JOIN T{1}KABEL_FASERN fl
   ON fl.id_guid = rs.id_faser_links
  LEFT JOIN T{1}KABEL kl
   ON kl.id_guid = fl.id_kabel
   
   
  /* falls Anschluss ein Dienst ist */
  LEFT JOIN T{1}DIENSTE_FASERN dfl
   ON dfl.id_guid = rs.id_faser_links
  LEFT JOIN T{1}DIENSTE dl
   ON dl.id_guid = dfl.id_dienst


  /*** Anschluss rechts ***/
  /* falls Anschluss ein Kabel ist */
  LEFT JOIN T{1}KABEL_FASERN fr
   ON fr.id_guid = rs.id_faser_rechts
  LEFT JOIN T{1}KABEL kr
   ON kr.id_guid = fr.id_kabel
   
   
  /* falls Anschluss ein Dienst ist */
  LEFT JOIN T{1}DIENSTE_FASERN dfr
   ON dfr.id_guid = rs.id_faser_rechts
  LEFT JOIN T{1}DIENSTE dr
   ON dr.id_guid = dfr.id_dienst

   
  /* Ergebnisse */
  LEFT JOIN T{1}DIENSTE_VERFOLGEN dv
   ON dv.id_kabel_faser = fl.id_guid
  LEFT JOIN T{1}DIENSTE_FASERN edf
   ON edf.id_guid = dv.id_dienst_faser
  LEFT JOIN T{1}DIENSTE ed
   ON ed.id_guid = edf.id_dienst


   
WHERE
 1 = 1
 ^MutterIdKlausel
 /*AND rf.id_guid = ''9BA5E504F7544F7BA62847A56D85790F''*/
 
ORDER BY
 rf.Name, rs.Nummer',NULL,NULL,NULL,NULL,'{2}Knoten > Trennleisten','ID_RANGIER_FELD','AND rs.ID_RANGIER_FELD in ( ^MutterId )','ID_GUID','BEZEICHNER',NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,1,0,0,'INSERT INTO T{1}RANGIER_STECKPLAETZE
( ID_GUID, NUMMER, ID_RANGIER_FELD )

SELECT RawToHex( sys_guid() ), Nummern, MutterId
FROM
(
	SELECT
	 NUMMERN, ''^MutterId'' as MutterId
	
	FROM
	 T{1}VWG_REIHENFOLGE
	
	WHERE 
	 NUMMERN <= ( SELECT ANZ_SteckPlaetze FROM T{1}RANGIER_FELDER WHERE ID_GUID = ''^MutterId'' )
	 
	 
	MINUS 
	
	SELECT
	  NUMMER, ''^MutterId''
	
	FROM
	 T{1}RANGIER_STECKPLAETZE
	
	WHERE
	  ID_RANGIER_FELD = ''^MutterId''
)	  


#



DELETE FROM
 T{1}RANGIER_STECKPLAETZE
WHERE
  ID_RANGIER_FELD = ''^MutterId''
  AND Nummer > ( SELECT ANZ_SteckPlaetze FROM T{1}RANGIER_FELDER WHERE ID_GUID = ''^MutterId'' )',NULL,NULL,NULL,NULL,NULL,NULL,NULL)
", m_DBBenutzer, m_DBTabellenPraefix, m_UDVTabellenPraefix));



            // Shows the bridges from one isolating strip slot. Here Titel repeats the Id text with
            // the {2} prefix instead of a fixed path, so both columns change with
            // m_UDVTabellenPraefix. Rows come from T{1}RANGIER_STECKPLATZ_VERB with Ist_Bruecke
            // '1', sorted by target panel name, then numeric slot number. A new bridge is seeded
            // with Ist_Bruecke '1' and mirrored after saving: inserting A to B adds B to A with
            // the same flag unless a reverse row exists. A ^Id that matches no row adds nothing.
            sl.Add(string.Format(@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`) VALUES ('{2}Knoten > Trennleisten > Steckplätze > Brücken','{2}Knoten > Trennleisten > Steckplätze > Brücken','Brücke','Brücken',NULL,'{0}.NET','T{1}RANGIER_STECKPLATZ_VERB','SELECT
  rfZiel.Name AS Rangierfeld_Name,
  rsZiel.Nummer AS Steckplatz_Nummer,
  
  v.BEMERKUNGEN,
  
  v.ID_GUID,
  v.ID_RANGIER_STECKPLATZ_VON,
  v.ID_RANGIER_STECKPLATZ_NACH,
  v.IST_Bruecke,
  
  rfZiel.Name || '' '' || rsZiel.Nummer AS Bezeichner
  
FROM
  T{1}RANGIER_STECKPLATZ_VERB v
  
  -- korrespondierender Steckplatz
  LEFT JOIN T{1}RANGIER_STECKPLAETZE rsZiel
   ON rsZiel.id_guid = v.ID_RANGIER_STECKPLATZ_NACH
  LEFT JOIN T{1}RANGIER_FELDER rfZiel
   ON rfZiel.id_guid = rsZiel.id_rangier_feld
   
   
   
WHERE
 v.Ist_Bruecke = ''1''   /* nur Brücken anzeigen */
 ^MutterIdKlausel
 
ORDER BY
 1, 2',NULL,'SELECT RawToHex( sys_guid() ) as ID_GUID,
''1'' as Ist_Bruecke
FROM DUAL',NULL,'INSERT INTO T{1}RANGIER_STECKPLATZ_VERB
( ID_GUID, ID_RANGIER_STECKPLATZ_VON, ID_RANGIER_STECKPLATZ_NACH, IST_BRUECKE )

SELECT 
  RawToHex( sys_guid() ) as Id_guid,
  ID_RANGIER_STECKPLATZ_NACH as ID_RANGIER_STECKPLATZ_VON,
  ID_RANGIER_STECKPLATZ_VON as ID_RANGIER_STECKPLATZ_NACH,
  IST_BRUECKE
  
FROM
 T{1}RANGIER_STECKPLATZ_VERB vn
 
WHERE
 ID_GUID = ''^Id''
 AND NOT EXISTS
 (
   SELECT 
    1
   FROM 
    T{1}RANGIER_STECKPLATZ_VERB va
   WHERE
    vn.ID_RANGIER_STECKPLATZ_NACH = va.ID_RANGIER_STECKPLATZ_VON
    AND vn.ID_RANGIER_STECKPLATZ_VON = va.ID_RANGIER_STECKPLATZ_NACH
 )','{2}Knoten > Trennleisten > Steckplätze','ID_RANGIER_STECKPLATZ_VON','AND v.ID_RANGIER_STECKPLATZ_VON in ( ^MutterId )','ID_GUID','BEZEICHNER',NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL)
", m_DBBenutzer, m_DBTabellenPraefix, m_UDVTabellenPraefix));



            // Defines the intermediate strips of a node: panels with Typ '7', showing
            // Beginn_Num_Steckplatz so the numbering start can be edited. New records are seeded
            // with a GUID, start 1, Leisten_Typ 'Reihenleiste' and Typ 7. The post-insert script
            // adds Beginn_Num_Steckplatz - 1 to each NUMMERN up to ANZ_SteckPlaetze. With 10
            // slots, start 1 gives 1 to 10 and start 51 gives 51 to 60. The start is read from the
            // saved row, so clearing it produces 0-based numbers, 0 to 9.
            sl.Add(string.Format(@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`) VALUES ('{2}Knoten > Zwischenleisten','Kupfer > Knoten > Zwischenleisten','Zwischenleiste','Zwischenleisten',NULL,'{0}.NET','T{1}RANGIER_FELDER','SELECT
  rf.NAME,
  rf.ANZ_STECKPLAETZE,
  rf.Beginn_Num_Steckplatz,

  rf.Leisten_Typ,
  rf.Hersteller,
  rf.Modell,

  rf.Eigentuemer,
  
  rf.BEMERKUNGEN,
  
  rf.ID_KNOTEN,
  rf.ID_GUID,

  rf.Name || '' - '' || af.Wert as BezeichnerLang,
  rf.Typ



FROM
  T{1}RANGIER_FELDER rf
   LEFT JOIN T{1}Auswahlfelder af
    ON af.Thema = ''Rangierfeld > Typ''
     AND af.schluessel = rf.typ 
  
WHERE
  1 = 1
  AND rf.Typ = ''7''   /* Zwischenleiste */
  ^MutterIdKlausel
  
ORDER BY
  1, 2',NULL,'SELECT 
  RawToHex( sys_guid() ) as ID_GUID,
  1 as Beginn_Num_Steckplatz,
  ''Reihenleiste'' as Leisten_Typ,
  7 as Typ, /* Zwischenleiste */
  NULL AS BEMERKUNGEN

FROM 
  DUAL',NULL,'INSERT INTO T{1}RANGIER_STECKPLAETZE
( ID_GUID, NUMMER, ID_RANGIER_FELD )

SELECT
 RawToHex( sys_guid()),
 NUMMERN + coalesce( ( SELECT Beginn_Num_SteckPlatz FROM T{1}RANGIER_FELDER WHERE ID_GUID = ''^Id'' ), 0 ) - 1,
 ''^Id''

FROM
 T{1}VWG_REIHENFOLGE

WHERE 
 NUMMERN <= ( SELECT ANZ_SteckPlaetze FROM T{1}RANGIER_FELDER WHERE ID_GUID = ''^Id'' )','{2}Knoten','ID_KNOTEN','AND Id_Knoten in ( ^MutterId )','ID_GUID','NAME','BEZEICHNERLANG',NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL)
", m_DBBenutzer, m_DBTabellenPraefix, m_UDVTabellenPraefix));


            // Lists intermediate strip slots with the services reached over their connections.
            // V_Dienste follows every connection from a slot to its target slot and matches trace
            // rows on either the target's left or right fiber. LISTAGG then joins the entries
            // 'number - name,  Faser n' with ';', sorted by service number. The regular expression
            // collapses runs of an identical entry, so 'X;X;Y' becomes 'X;Y'. Its ^MutterIdKlausel
            // resolves against the rs alias inside the CTE. Because the CTE uses inner joins, a
            // slot with no traced service is absent from it and gets Dienst NULL through the LEFT
            // JOIN. The pre-load script keeps the offset numbering used by the active device
            // slots.
            sl.Add(string.Format(@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`) VALUES ('{2}Knoten > Zwischenleisten > Steckplätze','Kupfer > Knoten > Zwischenleisten > Klemmen','Klemme','Klemmen',NULL,'{0}.NET','T{1}RANGIER_STECKPLAETZE','
WITH V_Dienste as
(
  SELECT 
    vb.ID_RANGIER_STECKPLATZ_VON,
   regexp_replace
   ( listagg( ed.Nummer || '' - '' || ed.Name || '',  Faser '' || edf.Nummer, '';'' ) WITHIN GROUP ( ORDER BY ed.Nummer ),
    ''([^;]*)(;\1)+($|;)'', ''\1\3''
   ) as Dienste
  FROM
    T{1}RANGIER_STECKPLAETZE rs
    JOIN T{1}RANGIER_STECKPLATZ_VERB vb
     ON vb.ID_RANGIER_STECKPLATZ_VON = rs.id_guid
    JOIN T{1}RANGIER_STECKPLAETZE spNach
     ON spNach.id_guid = vb.ID_RANGIER_STECKPLATZ_NACH
    JOIN T{1}DIENSTE_VERFOLGEN dv
     ON ( dv.id_kabel_faser = spNach.id_faser_links  OR  dv.id_kabel_faser = spNach.id_faser_rechts )
    JOIN T{1}DIENSTE_FASERN edf
     ON edf.id_guid = dv.id_dienst_faser
    JOIN T{1}DIENSTE ed
     ON ed.id_guid = edf.id_dienst   
  WHERE
  1 = 1
   ^MutterIdKlausel 
  GROUP BY
   vb.ID_RANGIER_STECKPLATZ_VON
)   
 
 





SELECT 
  rf.Name as RangierEinheit,
  
  /* Nummer */
  CASE
   WHEN rf.Leisten_Typ = ''2'' THEN CU_DoppelAderNummer(rs.Nummer)
   else to_char(rs.NUMMER)
   END Nummer,

  ( 
    SELECT
     count(*)
    FROM
     T{1}RANGIER_STECKPLATZ_VERB
    WHERE
     ID_RANGIER_STECKPLATZ_VON = rs.id_guid
     AND Ist_Bruecke = ''0''
  ) as Verb_Anzahl,
  
  concat_list
  ( CURSOR
    ( 
      SELECT
       rfZiel.Name || '':'' || CASE WHEN rfZiel.Typ in ( ''2'', ''3'' ) THEN CU_DoppelAderNummer(rsZiel.Nummer) ELSE to_char(rsZiel.Nummer) || CASE WHEN rsZiel.Name is not null then '' ('' || rsZiel.name || '')'' END END 

      FROM
       T{1}RANGIER_STECKPLATZ_VERB v
        -- korrespondierender Steckplatz
        LEFT JOIN T{1}RANGIER_STECKPLAETZE rsZiel
         ON rsZiel.id_guid = v.ID_RANGIER_STECKPLATZ_NACH
        LEFT JOIN T{1}RANGIER_FELDER rfZiel
         ON rfZiel.id_guid = rsZiel.id_rangier_feld
         
      WHERE
       v.ID_RANGIER_STECKPLATZ_VON = rs.id_guid
       AND v.Ist_Bruecke = ''0''
       
      ORDER BY
       rfZiel.Name, rsZiel.Nummer
     )
   ) as Verb_Steckplaetze,
  

  concat_list
  ( CURSOR
    ( 
      SELECT
       CASE WHEN rfZiel.Typ in ( ''2'', ''3'' ) THEN CU_DoppelAderNummer(rsZiel.Nummer) ELSE to_char(rsZiel.Nummer) END 

      FROM
       T{1}RANGIER_STECKPLATZ_VERB v

        /* korrespondierender Steckplatz */
        LEFT JOIN T{1}RANGIER_STECKPLAETZE rsZiel
         ON rsZiel.id_guid = v.ID_RANGIER_STECKPLATZ_NACH
        LEFT JOIN T{1}RANGIER_FELDER rfZiel
         ON rfZiel.id_guid = rsZiel.id_rangier_feld
         
      WHERE
       v.ID_RANGIER_STECKPLATZ_VON = rs.id_guid
       AND v.Ist_Bruecke = ''1''
       
      ORDER BY
       rfZiel.Name, rsZiel.Nummer
     )
   ) as Bruecken_Steckplaetze,


  ed.Dienste as  Dienst,

  rs.BEMERKUNGEN,
  
  rs.ID_RANGIER_FELD,
  rs.ID_GUID,

  rf.Name || '':'' ||   CASE WHEN rf.Typ in ( ''2'', ''3'' ) THEN CU_DoppelAderNummer(rs.Nummer)  else to_char(rs.NUMMER) END Bezeichner
  
FROM
 T{1}RANGIER_STECKPLAETZE rs
  JOIN T{1}RANGIER_FELDER rf
    ON rf.id_guid = rs.id_rangier_feld
    
  LEFT JOIN V_Dienste ed
   ON ed.ID_RANGIER_STECKPLATZ_VON = rs.id_guid

   
  /* Ergebnisse
  LEFT JOIN T{1}DIENSTE_VERFOLGEN dv
   ON dv.id_kabel_faser = fl.id_guid
  LEFT JOIN T{1}DIENSTE_FASERN edf
   ON edf.id_guid = dv.id_dienst_faser
  LEFT JOIN T{1}DIENSTE ed
   ON ed.id_guid = edf.id_dienst
  */



   
WHERE
 1 = 1
 ^MutterIdKlausel
 /*AND rf.id_guid = ''9BA5E504F7544F7BA62847A56D85790F''*/
 
ORDER BY
 rf.Name, rs.Nummer',NULL,NULL,NULL,NULL,'{2}Knoten > Zwischenleisten','ID_RANGIER_FELD','AND rs.ID_RANGIER_FELD in ( ^MutterId )','ID_GUID','BEZEICHNER',NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,1,0,0,'INSERT INTO T{1}RANGIER_STECKPLAETZE
( ID_GUID, NUMMER, ID_RANGIER_FELD )

SELECT RawToHex( sys_guid() ), Nummern, MutterId
FROM
(
	SELECT
	 NUMMERN + coalesce( ( SELECT Beginn_Num_SteckPlatz FROM T{1}RANGIER_FELDER WHERE ID_GUID = ''^MutterId'' ), 0 ) - 1 as Nummern,
       ''^MutterId'' as MutterId
	
	FROM
	 T{1}VWG_REIHENFOLGE
	
	WHERE 
	 NUMMERN <= ( SELECT ANZ_SteckPlaetze FROM T{1}RANGIER_FELDER WHERE ID_GUID = ''^MutterId'' )
	 
	 
	MINUS 
	
	SELECT
	  NUMMER, ''^MutterId''
	
	FROM
	 T{1}RANGIER_STECKPLAETZE
	
	WHERE
	  ID_RANGIER_FELD = ''^MutterId''
)	  


#



DELETE FROM
 T{1}RANGIER_STECKPLAETZE
WHERE
  ID_RANGIER_FELD = ''^MutterId''
  AND Nummer >
  ( SELECT ANZ_SteckPlaetze FROM T{1}RANGIER_FELDER WHERE ID_GUID = ''^MutterId'' )
  +
  coalesce( ( SELECT Beginn_Num_SteckPlatz FROM T{1}RANGIER_FELDER WHERE ID_GUID = ''^MutterId'' ), 0 ) - 1',NULL,NULL,NULL,NULL,NULL,NULL,NULL)
", m_DBBenutzer, m_DBTabellenPraefix, m_UDVTabellenPraefix));



            // Shows the bridges from an intermediate strip slot; as in the isolating strip bridge
            // entry, Titel is the prefixed Id text. Only the target panel name and raw slot number
            // are shown, and Bezeichner joins them with a space, so panel 'ZL1' slot 7 gives 'ZL1
            // 7'. Both joins are LEFT, so a bridge whose target slot was deleted still shows, with
            // NULL name and number. A new record is seeded with Ist_Bruecke '1'. After saving it
            // gets its reverse row, unless one already runs the other way.
            sl.Add(string.Format(@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`) VALUES ('{2}Knoten > Zwischenleisten > Steckplätze > Brücken','{2}Knoten > Zwischenleisten > Steckplätze > Brücken','Brücke','Brücken',NULL,'{0}.NET','T{1}RANGIER_STECKPLATZ_VERB','SELECT
  rfZiel.Name AS Rangierfeld_Name,
  rsZiel.Nummer AS Steckplatz_Nummer,
  
  v.BEMERKUNGEN,
  
  v.ID_GUID,
  v.ID_RANGIER_STECKPLATZ_VON,
  v.ID_RANGIER_STECKPLATZ_NACH,
  v.IST_Bruecke,
  
  rfZiel.Name || '' '' || rsZiel.Nummer AS Bezeichner
  
FROM
  T{1}RANGIER_STECKPLATZ_VERB v
  
  -- korrespondierender Steckplatz
  LEFT JOIN T{1}RANGIER_STECKPLAETZE rsZiel
   ON rsZiel.id_guid = v.ID_RANGIER_STECKPLATZ_NACH
  LEFT JOIN T{1}RANGIER_FELDER rfZiel
   ON rfZiel.id_guid = rsZiel.id_rangier_feld
   
   
   
WHERE
 v.Ist_Bruecke = ''1''   /* nur Brücken anzeigen */
 ^MutterIdKlausel
 
ORDER BY
 1, 2',NULL,'SELECT RawToHex( sys_guid() ) as ID_GUID,
''1'' as Ist_Bruecke
FROM DUAL',NULL,'INSERT INTO T{1}RANGIER_STECKPLATZ_VERB
( ID_GUID, ID_RANGIER_STECKPLATZ_VON, ID_RANGIER_STECKPLATZ_NACH, IST_BRUECKE )

SELECT 
  RawToHex( sys_guid() ) as Id_guid,
  ID_RANGIER_STECKPLATZ_NACH as ID_RANGIER_STECKPLATZ_VON,
  ID_RANGIER_STECKPLATZ_VON as ID_RANGIER_STECKPLATZ_NACH,
  IST_BRUECKE
  
FROM
 T{1}RANGIER_STECKPLATZ_VERB vn
 
WHERE
 ID_GUID = ''^Id''
 AND NOT EXISTS
 (
   SELECT 
    1
   FROM 
    T{1}RANGIER_STECKPLATZ_VERB va
   WHERE
    vn.ID_RANGIER_STECKPLATZ_NACH = va.ID_RANGIER_STECKPLATZ_VON
    AND vn.ID_RANGIER_STECKPLATZ_VON = va.ID_RANGIER_STECKPLATZ_NACH
 )','{2}Knoten > Zwischenleisten > Steckplätze','ID_RANGIER_STECKPLATZ_VON','AND v.ID_RANGIER_STECKPLATZ_VON in ( ^MutterId )','ID_GUID','BEZEICHNER',NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL)
", m_DBBenutzer, m_DBTabellenPraefix, m_UDVTabellenPraefix));



            // Lists the non-bridge connections of an intermediate strip slot, resolving the
            // target's left-side attachment cable first, then service. A target slot with an empty
            // left side shows three NULLs. The label uses CU_DoppelAderNummer when the target
            // panel has Typ 2 or 3. A connection to such a terminal strip therefore shows its pair
            // number, while one to another intermediate strip shows the number and optional name.
            // New rows get a GUID, and the post-insert script adds the mirrored row with the same
            // IST_BRUECKE if none exists.
            sl.Add(string.Format(@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`) VALUES ('{2}Knoten > Zwischenleisten > Steckplätze > Verbindungen','Kupfer > Knoten > Zwischenleisten > Klemmen > Verbindungen','Verbindung','Verbindungen',NULL,'{0}.NET','T{1}RANGIER_STECKPLATZ_VERB','SELECT
  rfZiel.Name AS Rangierfeld_Name,
  CASE
   WHEN rfZiel.Typ in (2,3) THEN CU_DoppelAderNummer(rsZiel.Nummer)
   ELSE to_char(rsZiel.Nummer) || CASE WHEN rsZiel.Name IS NOT NULL THEN '' ('' || rsZiel.Name || '')'' END
  END Steckplatz_Nummer,
  
  -- Typ des Anschlusses: Dienst oder Kabel
  CASE
   WHEN kZiel.nummer IS NOT NULL THEN ''Kabel''
   WHEN d.Nummer IS NOT NULL THEN ''Dienst''
   ELSE NULL
  END Anschluss_Typ, 
  
  
  -- Nummer des Anschlusses: DienstNr oder KabelNr
  CASE
   WHEN kZiel.nummer IS NOT NULL THEN to_char( kZiel.Nummer )
   WHEN d.Nummer IS NOT NULL THEN
    ( CASE 
      WHEN d.Nummer IS NOT NULL THEN d.Nummer || '' - '' || d.Name
      ELSE NULL
     END
    ) 
   ELSE NULL
  END Anschluss_Nummer,   
  
  -- Fasernummer des Anschlusses
  CASE
   WHEN kZiel.nummer IS NOT NULL THEN kfZiel.Nummer
   WHEN d.Nummer IS NOT NULL THEN df.Nummer
   ELSE NULL
  END Anschluss_Faser,   
  
  v.BEMERKUNGEN,
  
  v.ID_GUID,
  v.ID_RANGIER_STECKPLATZ_VON,
  v.ID_RANGIER_STECKPLATZ_NACH,
  
  rfZiel.Name || '' '' || rsZiel.Nummer AS Bezeichner
  
FROM
  T{1}RANGIER_STECKPLATZ_VERB v
  
  -- korrespondierender Steckplatz
  LEFT JOIN T{1}RANGIER_STECKPLAETZE rsZiel
   ON rsZiel.id_guid = v.ID_RANGIER_STECKPLATZ_NACH
  LEFT JOIN T{1}RANGIER_FELDER rfZiel
   ON rfZiel.id_guid = rsZiel.id_rangier_feld
   
  
  -- falls Anschluss am korrespondierenden Steckplatz ein Kabel ist
  LEFT JOIN T{1}KABEL_FASERN kfZiel
   ON kfZiel.id_guid = rsZiel.id_faser_links
  LEFT JOIN T{1}KABEL kZiel
   ON kZiel.id_guid = kfZiel.id_kabel 
   
  -- falls Anschluss am korrespondierenden Steckplatz ein Dienst ist
  LEFT JOIN T{1}DIENSTE_FASERN df
   ON df.id_guid = rsZiel.id_faser_links
  LEFT JOIN T{1}DIENSTE d
   ON d.id_guid = df.id_dienst   
   
   
   
   
WHERE
 v.Ist_Bruecke = ''0''   /* keine Brücken anzeigen */
 ^MutterIdKlausel
 
ORDER BY
 rfZiel.Name,
 rsZiel.Nummer',NULL,'SELECT RawToHex( sys_guid() ) as ID_GUID
FROM DUAL',NULL,'INSERT INTO T{1}RANGIER_STECKPLATZ_VERB
( ID_GUID, ID_RANGIER_STECKPLATZ_VON, ID_RANGIER_STECKPLATZ_NACH, IST_BRUECKE )

SELECT 
  RawToHex( sys_guid() ) as Id_guid,
  ID_RANGIER_STECKPLATZ_NACH as ID_RANGIER_STECKPLATZ_VON,
  ID_RANGIER_STECKPLATZ_VON as ID_RANGIER_STECKPLATZ_NACH,
  IST_BRUECKE
  
FROM
 T{1}RANGIER_STECKPLATZ_VERB vn
 
WHERE
 ID_GUID = ''^Id''
 AND NOT EXISTS
 (
   SELECT 
    1
   FROM 
    T{1}RANGIER_STECKPLATZ_VERB va
   WHERE
    vn.ID_RANGIER_STECKPLATZ_NACH = va.ID_RANGIER_STECKPLATZ_VON
    AND vn.ID_RANGIER_STECKPLATZ_VON = va.ID_RANGIER_STECKPLATZ_NACH
 )','{2}Knoten > Zwischenleisten > Steckplätze','ID_RANGIER_STECKPLATZ_VON','AND v.ID_RANGIER_STECKPLATZ_VON in ( ^MutterId )','ID_GUID','BEZEICHNER',NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL)
", m_DBBenutzer, m_DBTabellenPraefix, m_UDVTabellenPraefix));



            // Defines the splitters of a node: panels with Typ 9. This entry and the two after it
            // pass four arguments, so the table prefix is {2} and the title prefix {3}, while {0}
            // still gives the data source. New records are seeded with Typ 9 and ANZ_STECKPLAETZE
            // 1. After saving, slot 1 is created on its own, then slots from NUMMERN > 1 up to
            // ANZ_SteckPlaetze2 + 1, so eight outputs give slots 1 to 9. A NULL ANZ_SteckPlaetze2
            // makes the upper bound NULL, so only slot 1 is created.
            sl.Add(string.Format(@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`) VALUES ('{3}Knoten > Splitter','LWL > Knoten > Splitter','Splitter','Splitter',NULL,'{0}.NET','T{2}RANGIER_FELDER','SELECT
  rf.NAME,
  rf.ANZ_STECKPLAETZE,
  rf.ANZ_STECKPLAETZE2,

  rf.Hersteller,
  rf.Modell,
  rf.Steckplatz_Typ,

  rf.Eigentuemer,
  
  rf.BEMERKUNGEN,
  
  rf.ID_KNOTEN,
  rf.ID_GUID,

  rf.Name || '' - '' || af.Wert as BezeichnerLang,
  rf.Typ


FROM
  T{2}RANGIER_FELDER rf
   LEFT JOIN T{2}Auswahlfelder af
    ON af.Thema = ''Rangierfeld > Typ''
     AND af.schluessel = rf.typ 
  
WHERE
  1 = 1
  AND rf.Typ = 9   /* Splitter */
  ^MutterIdKlausel
  
ORDER BY
  1, 2',NULL,'SELECT 
  RawToHex( sys_guid() ) as ID_GUID,
  9 as Typ,
  1 AS ANZ_STECKPLAETZE,
  NULL AS BEMERKUNGEN

FROM 
  DUAL


',NULL,'

INSERT INTO T{2}RANGIER_STECKPLAETZE
( ID_GUID, NUMMER, ID_RANGIER_FELD )

SELECT
 RawToHex( sys_guid()), 1, ''^Id''

FROM
 DUAL

#

INSERT INTO T{2}RANGIER_STECKPLAETZE
( ID_GUID, NUMMER, ID_RANGIER_FELD )

SELECT
 RawToHex( sys_guid()), NUMMERN, ''^Id''

FROM
 T{2}VWG_REIHENFOLGE

WHERE 
 NUMMERN > 1
 AND NUMMERN <= ( SELECT ANZ_SteckPlaetze2 + 1 FROM T{2}RANGIER_FELDER WHERE ID_GUID = ''^Id'' )

 ','{3}Knoten','ID_KNOTEN','AND Id_Knoten in ( ^MutterId )','ID_GUID','NAME','BEZEICHNERLANG',NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL)
", m_DBBenutzer, m_DBBenutzerStrom, m_DBTabellenPraefix, m_UDVTabellenPraefix));


            // Lists splitter slots, labelling slot 1 Eingang and every other number Ausgang. The
            // left side is shown only as a service and the right side only as a cable. The cable's
            // bundle and fiber colours are looked up in T{2}Vwg_Farbcode by LWL_Buendel_Nummer and
            // LWL_Faser_Index of the fiber number, under the cable's FARBCODE. When the cable has
            // no colour code or no row matches, the colours stay NULL. The pre-load script keeps
            // slots 1 to ANZ_SteckPlaetze2 + 1 and deletes higher ones, so going from 8 to 4
            // outputs removes slots 6 to 9.
            sl.Add(string.Format(@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`) VALUES ('{3}Knoten > Splitter > Steckplätze','LWL > Knoten > Splitter > Steckplätze','Steckplatz','Steckplätze',NULL,'{0}.NET','T{2}RANGIER_STECKPLAETZE','
SELECT 
  rf.Name as RangierEinheit,
  rs.NUMMER,
  CASE WHEN rs.NUMMER = 1 THEN ''Eingang'' ELSE ''Ausgang'' END AS ART,

  rs.NAME,

  /* Dienst */
  CASE
   WHEN d.Nummer IS NOT NULL THEN ''Dienst''
   ELSE NULL
  END Anschluss_Typ, 
  
  
  /* DienstNr */
  CASE
   WHEN d.Nummer IS NOT NULL THEN
    ( CASE 
      WHEN d.Nummer IS NOT NULL THEN d.Nummer || '' - '' || d.Name
      ELSE NULL
     END
    ) 
   ELSE NULL
  END Anschluss_Nummer,   
  
  /* Fasernummer des Dienstes */
  CASE
   WHEN d.Nummer IS NOT NULL THEN df.Nummer
   ELSE NULL
  END Anschluss_Faser,   
  


  /* Kabel */
  CASE
   WHEN kr.nummer IS NOT NULL THEN ''Kabel''
   ELSE NULL
  END Anschluss_rechts_Typ, 
  
  
  /* KabelNr */
  CASE
   WHEN kr.nummer IS NOT NULL THEN to_char( kr.Nummer )
   ELSE NULL
  END Anschluss_rechts_Nummer,   
  
  /* Fasernummer des Kabels */
  CASE
   WHEN kr.nummer IS NOT NULL THEN fr.Nummer
   ELSE NULL
  END Anschluss_rechts_Faser,   
  
  kr.farbcode,

  /* Bündelfarbe des Kabels */
  CASE
   WHEN kr.nummer IS NOT NULL THEN fcbr.farbe
   ELSE NULL
  END Anschluss_rechts_Buendel_Farbe,    
  
  /* Faserfarbe des Kabels */
  CASE
   WHEN kr.nummer IS NOT NULL THEN fcfr.farbe
   ELSE NULL
  END Anschluss_rechts_Faser_Farbe,    

  rs.ID_FASER_LINKS,
  rs.ID_FASER_RECHTS,

  /*
  rfZiel.Name AS Rangierfeld_Name,
  rsZiel.Nummer AS Steckplatz_Nummer,
  
  kZiel.Nummer as Vdg_KabelNr,
  kfZiel.Nummer as Vdg_FaserNr,
  */

  ( 
    SELECT
     count(*)
    FROM
     T{2}RANGIER_STECKPLATZ_VERB
    WHERE
     ID_RANGIER_STECKPLATZ_VON = rs.id_guid
  ) as Verb_Anzahl,
  
  concat_list
  ( CURSOR
    ( 
      SELECT
       aw.Wert || '': '' || rfZiel.Name || '' - '' || 
        CASE
         WHEN rsZiel.Name is not null THEN rsZiel.Name 
         ELSE to_char(rsZiel.Nummer) 
        END

      FROM
       T{2}RANGIER_STECKPLATZ_VERB v
        /* korrespondierender Steckplatz */
        LEFT JOIN T{2}RANGIER_STECKPLAETZE rsZiel
         ON rsZiel.id_guid = v.ID_RANGIER_STECKPLATZ_NACH
        LEFT JOIN T{2}RANGIER_FELDER rfZiel
         ON rfZiel.id_guid = rsZiel.id_rangier_feld
        LEFT JOIN T{2}Auswahlfelder aw
         ON aw.Thema = ''Rangierfeld > Typ''
          AND aw.Schluessel = rfZiel.Typ
         
      WHERE
       v.ID_RANGIER_STECKPLATZ_VON = rs.id_guid
       
      ORDER BY
       rfZiel.Name, rsZiel.Nummer
     )
   ) as Verb_Steckplaetze,

  CASE
   WHEN ed.Nummer IS NULL THEN NULL 
   ELSE ed.Nummer || '' - '' || ed.Name || '',  Faser '' || edf.Nummer
  END Dienst,

  /*
  rs.ID_RANGIER_STECKPLATZ,
  */

  rs.BEMERKUNGEN,
  
  rs.ID_RANGIER_FELD,
  rs.ID_GUID,

  rf.Name || '' '' || rs.NUMMER as Bezeichner
  
FROM
 T{2}RANGIER_STECKPLAETZE rs
  JOIN T{2}RANGIER_FELDER rf
    ON rf.id_guid = rs.id_rangier_feld

 
  /* falls Anschluss ein Kabel ist */
  LEFT JOIN T{2}KABEL_FASERN f
   ON f.id_guid = rs.id_faser_links
  LEFT JOIN T{2}KABEL k
   ON k.id_guid = f.id_kabel
  /* Farben */
  LEFT JOIN T{2}Vwg_Farbcode fcb
   ON fcb.fasernummer = LWL_Buendel_Nummer(f.Nummer) AND k.FARBCODE = fcb.FARBCODE

  LEFT JOIN T{2}Vwg_Farbcode fcf
   ON fcf.fasernummer = LWL_Faser_Index(f.Nummer) AND k.FARBCODE = fcf.FARBCODE
   
   
  /* Dienst links */
  LEFT JOIN T{2}DIENSTE_FASERN df
   ON df.id_guid = rs.id_faser_links
  LEFT JOIN T{2}DIENSTE d
   ON d.id_guid = df.id_dienst
    
  /* Kabel rechts */  
  LEFT JOIN T{2}KABEL_FASERN fr
   ON fr.id_guid = rs.id_faser_rechts
  LEFT JOIN T{2}KABEL kr
   ON kr.id_guid = fr.id_kabel

  /* Farben */
  LEFT JOIN T{2}Vwg_Farbcode fcbr
   ON fcbr.fasernummer = LWL_Buendel_Nummer(fr.Nummer) AND kr.FARBCODE = fcbr.FARBCODE
  LEFT JOIN T{2}Vwg_Farbcode fcfr
   ON fcfr.fasernummer = LWL_Faser_Index(fr.Nummer) AND kr.FARBCODE = fcfr.FARBCODE

  /* korrespondierender Steckplatz */
  /*
  LEFT JOIN T{2}RANGIER_STECKPLAETZE rsZiel
   ON rsZiel.id_guid = rs.id_rangier_steckplatz
  LEFT JOIN T{2}RANGIER_FELDER rfZiel
   ON rfZiel.id_guid = rsZiel.id_rangier_feld
  */
  
  /* Anschluss am korrespondierenden Steckplatz */
  /*
  LEFT JOIN T{2}KABEL_FASERN kfZiel
   ON kfZiel.id_guid = rsZiel.id_faser_links
  LEFT JOIN T{2}KABEL kZiel
   ON kZiel.id_guid = kfZiel.id_kabel
  */ 
   
  /* Ergebnisse */
  LEFT JOIN T{2}DIENSTE_VERFOLGEN dv
   ON dv.id_kabel_faser = f.id_guid
  LEFT JOIN T{2}DIENSTE_FASERN edf
   ON edf.id_guid = dv.id_dienst_faser
  LEFT JOIN T{2}DIENSTE ed
   ON ed.id_guid = edf.id_dienst


WHERE
 1 = 1
 ^MutterIdKlausel
 
ORDER BY
 1, 2     ',NULL,NULL,NULL,NULL,'{3}Knoten > Splitter','ID_RANGIER_FELD','AND rs.ID_RANGIER_FELD in ( ^MutterId )','ID_GUID','BEZEICHNER',NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,1,0,0,'
INSERT INTO T{2}RANGIER_STECKPLAETZE
( ID_GUID, NUMMER, ID_RANGIER_FELD )

SELECT RawToHex( sys_guid() ), Nummern, MutterId
FROM
(
	SELECT
	 NUMMERN, ''^MutterId'' as MutterId
	
	FROM
	 T{2}VWG_REIHENFOLGE
	
	WHERE 
	 NUMMERN <= ( SELECT ANZ_SteckPlaetze2 + 1 FROM T{2}RANGIER_FELDER WHERE ID_GUID = ''^MutterId'' )
	
	MINUS 
	
	SELECT
	  NUMMER, ''^MutterId''
	
	FROM
	 T{2}RANGIER_STECKPLAETZE
	
	WHERE
	  ID_RANGIER_FELD = ''^MutterId''
)	  


#


DELETE FROM
 T{2}RANGIER_STECKPLAETZE
WHERE
  ID_RANGIER_FELD = ''^MutterId''
  AND Nummer > ( SELECT ANZ_SteckPlaetze2 + 1 FROM T{2}RANGIER_FELDER WHERE ID_GUID = ''^MutterId'' )',NULL,NULL,NULL,NULL,NULL,NULL,NULL)
", m_DBBenutzer, m_DBBenutzerStrom, m_DBTabellenPraefix, m_UDVTabellenPraefix));



            // Lists every connection of a splitter slot, bridge or not. The target panel is shown
            // as 'name - (type text)', and the slot by its name or, when the name is NULL, its
            // number via TO_CHAR. The attachment columns follow the target slot's left side,
            // reporting Kabel before Dienst. A new connection receives only a GUID as default.
            // After saving, the mirror insert adds the reverse row from NACH to VON without an
            // IST_BRUECKE value, unless a row already runs that way. Its table names use {2},
            // matching the four-argument call below.
            sl.Add(string.Format(@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`) VALUES ('{3}Knoten > Splitter > Steckplätze > Verbindungen','LWL > Knoten > Splitter > Steckplätze > Verbindungen','Verbindung','Verbindungen',NULL,'{0}.NET','T{2}RANGIER_STECKPLATZ_VERB','SELECT
  rfZiel.Name || '' - ('' || aw.Wert || '')''  AS Rangierfeld_Name,
  CASE WHEN rsZiel.Name IS NOT NULL THEN rsZiel.Name ELSE TO_CHAR(rsZiel.Nummer) END AS Steckplatz_Nummer,
  
  /* Typ des Anschlusses: Dienst oder Kabel */
  CASE
   WHEN kZiel.nummer IS NOT NULL THEN ''Kabel''
   WHEN d.Nummer IS NOT NULL THEN ''Dienst''
   ELSE NULL
  END Anschluss_Typ, 
  
  
  /* Nummer des Anschlusses: DienstNr oder KabelNr */
  CASE
   WHEN kZiel.nummer IS NOT NULL THEN to_char( kZiel.Nummer )
   WHEN d.Nummer IS NOT NULL THEN
    ( CASE 
      WHEN d.Nummer IS NOT NULL THEN d.Nummer || '' - '' || d.Name
      ELSE NULL
     END
    ) 
   ELSE NULL
  END Anschluss_Nummer,   
  
  /* Fasernummer des Anschlusses */
  CASE
   WHEN kZiel.nummer IS NOT NULL THEN kfZiel.Nummer
   WHEN d.Nummer IS NOT NULL THEN df.Nummer
   ELSE NULL
  END Anschluss_Faser,   
  
  v.BEMERKUNGEN,
  
  v.ID_GUID,
  v.ID_RANGIER_STECKPLATZ_VON,
  v.ID_RANGIER_STECKPLATZ_NACH,
  
  rfZiel.Name || '' '' || rsZiel.Nummer AS Bezeichner
  
FROM
  T{2}RANGIER_STECKPLATZ_VERB v
  
  /* korrespondierender Steckplatz */
  LEFT JOIN T{2}RANGIER_STECKPLAETZE rsZiel
   ON rsZiel.id_guid = v.ID_RANGIER_STECKPLATZ_NACH
  LEFT JOIN T{2}RANGIER_FELDER rfZiel
   ON rfZiel.id_guid = rsZiel.id_rangier_feld
  LEFT JOIN T{2}Auswahlfelder aw
   ON aw.Thema = ''Rangierfeld > Typ''
    AND aw.Schluessel = rfZiel.Typ
   
  
  /* falls Anschluss am korrespondierenden Steckplatz ein Kabel ist */
  LEFT JOIN T{2}KABEL_FASERN kfZiel
   ON kfZiel.id_guid = rsZiel.id_faser_links
  LEFT JOIN T{2}KABEL kZiel
   ON kZiel.id_guid = kfZiel.id_kabel 
   
  /* falls Anschluss am korrespondierenden Steckplatz ein Dienst ist */
  LEFT JOIN T{2}DIENSTE_FASERN df
   ON df.id_guid = rsZiel.id_faser_links
  LEFT JOIN T{2}DIENSTE d
   ON d.id_guid = df.id_dienst   
   
   
   
   
WHERE
 1 = 1
 ^MutterIdKlausel
 
ORDER BY
 1, 2
 ',NULL,'SELECT RawToHex( sys_guid() ) as ID_GUID
FROM DUAL',NULL,'INSERT INTO T{2}RANGIER_STECKPLATZ_VERB
( ID_GUID, ID_RANGIER_STECKPLATZ_VON, ID_RANGIER_STECKPLATZ_NACH )

SELECT 
  RawToHex( sys_guid() ) as Id_guid,
  ID_RANGIER_STECKPLATZ_NACH as ID_RANGIER_STECKPLATZ_VON,
  ID_RANGIER_STECKPLATZ_VON as ID_RANGIER_STECKPLATZ_NACH
  
FROM
 T{2}RANGIER_STECKPLATZ_VERB vn
 
WHERE
 ID_GUID = ''^Id''
 AND NOT EXISTS
 (
   SELECT 
    1
   FROM 
    T{2}RANGIER_STECKPLATZ_VERB va
   WHERE
    vn.ID_RANGIER_STECKPLATZ_NACH = va.ID_RANGIER_STECKPLATZ_VON
    AND vn.ID_RANGIER_STECKPLATZ_VON = va.ID_RANGIER_STECKPLATZ_NACH
 )','{3}Knoten > Splitter > Steckplätze','ID_RANGIER_STECKPLATZ_VON','AND v.ID_RANGIER_STECKPLATZ_VON in ( ^MutterId )','ID_GUID','BEZEICHNER',NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL)
", m_DBBenutzer, m_DBBenutzerStrom, m_DBTabellenPraefix, m_UDVTabellenPraefix));
            
            
            // Returns the list built by this call, entries in the order added above, each a
            // complete INSERT statement with its format placeholders filled in. Nothing in this
            // method executes the statements or substitutes the ^MutterId, ^MutterIdKlausel and
            // ^Id tokens in the stored texts.
            return sl;
        }
    }
}
