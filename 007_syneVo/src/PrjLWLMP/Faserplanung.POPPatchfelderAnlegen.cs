/*
 * Builds the patch panels (Rangierfeld objects) of one POP node and appends them to the node's
 * m_Rangierfelder. It first reads backbone cable fiber counts through a large SQL query, then
 * reads the distribution and shaft cables of the node from v_zufuehr_system. Each cable is cut
 * into panels of 24 or 48 slots, and each panel is routed into one of three capped lists according
 * to the node's masterplan type. The lists are then numbered and stamped with owner and status,
 * and only then appended to the node. Both queries run one after the other through the shared
 * reader of m_FormHaupt.m_DB, which is closed after each. The Ortsnetz backbone list is shared by
 * both phases, so backbone cables claim its capacity before distribution cables do.
 */
using System;
using System.Collections.Generic;

using static SYVELIO.Log;

namespace PrjLWLMP
{
	public partial class Faserplanung
	{
		#region Methoden

		#region Faserplanung 

		/// <summary>
		/// Returns false only when one of the two queries fails. In that case nothing has been
		/// appended to pop.m_Rangierfelder, because the lists are moved onto the node only at the
		/// end. Otherwise it returns true, even when no panel was created. As a side effect it
		/// writes the slot count into the field m_AnzahlPOPPatchfeldSteckplaetze, so after a run
		/// that field holds the value for the last node processed.
		/// </summary>
		private bool LegePOPPatchfelderAn( Faserplanung.Knoten pop )
		{
			// Panels default to 48 slots. Every panel created below gets this slot count, and the
			// fiber-to-panel arithmetic divides by it.
			m_AnzahlPOPPatchfeldSteckplaetze = 48;

			// The comparison ignores case because of ToUpper. A null m_HERSTELLER_INNENLEBEN
			// throws a NullReferenceException here before any query runs.
			if( pop.m_HERSTELLER_INNENLEBEN.ToUpper() == "BBT" )
				m_AnzahlPOPPatchfeldSteckplaetze = 24;

			// Caps on the number of panels in each target list. A cap of 0 means that list never
			// receives a panel. For a masterplan type other than the three tested below, all caps
			// stay 0, so panels are still built but none is kept.
			int anzahlOrtsnetzBackbone = 0;
			int anzahlOrtsinterneBackbone = 0;
			int anzahlVerteiler = 0;


			// Panels for the MFG case. When this list has any entries, it is the only list handed
			// to the node.
			List<Rangierfeld> listeElementRangierfelder = new List<Rangierfeld>();
			// Panels that fit completely into the remaining Ortsnetz backbone capacity. They are
			// later named with the L prefix.
			List<Rangierfeld> listeRangierfelderOrtsnetzbackbone = new List<Rangierfeld>();
			// Overflow panels for cables that did not fit the Ortsnetz capacity. They are later
			// named with the R prefix.
			List<Rangierfeld> listeRangierfelderOrtsinterneBackbone = new List<Rangierfeld>();


			// Backbone

			if( pop.m_MasterplanArt == "3x3" || pop.m_MasterplanArt == "Trafostation" )
			{
				// With 24-slot panels the cap doubles, so the fiber capacity stays the same. For
				// example, 56 × 48 = 2688 and 112 × 24 = 2688.
				anzahlOrtsnetzBackbone = 56;
				if( m_AnzahlPOPPatchfeldSteckplaetze == 24 )
					anzahlOrtsnetzBackbone = anzahlOrtsnetzBackbone * 2;

				// The overflow list gets the same cap, doubled to 112 for 24-slot panels.
				anzahlOrtsinterneBackbone = 56;
				if( m_AnzahlPOPPatchfeldSteckplaetze == 24 )
					anzahlOrtsinterneBackbone = anzahlOrtsinterneBackbone * 2;
			}
			else if( pop.m_MasterplanArt == "MFG" )
			{
				// MFG nodes use only the element list, capped at 28 panels. Panels beyond the 28th
				// are created but dropped.
				anzahlVerteiler = 28;
			}


			// Backbone Kabel in Liste einfügen

			if( m_Log != null ) m_Log.Eintrag( Wichtigkeit.Information, string.Format( "        \t  Backbone Kabel eintragen" ) );

			// Single quotes are doubled because the value is pasted as a literal into both SQL
			// texts. If m_MasterplanNummer is null, this yields null, which interpolates as an
			// empty string, so the queries match on an empty number.
			string masterplanNummer = pop.m_MasterplanNummer?.Replace( "'", "''" );

			// The query text contains the node's number, so it is built anew for every node.
			m_SQLPOP_Backbone = null;
			if( string.IsNullOrWhiteSpace( m_SQLPOP_Backbone ) )
			{
				// V_Menge unions many quantity sources per POP area. The final SELECT keeps rows
				// for this node whose Thema is 'Kabel Backbone' and takes the first run of digits
				// from Spezifikation as the fiber count. Of the V_Menge branches, only the manual
				// quantities from T_SI_MENGEN_MANUELL carry a Thema taken from a column rather
				// than a fixed text, so those are the rows that can match. Each result row is one
				// backbone cable.
				m_SQLPOP_Backbone =
$@"
WITH
V_Bauluecken as
(
 SELECT
  d.enum
 FROM
  T_Deskriptor d
   JOIN T_SI_Abnehmer ab
    ON to_char(ab.Nummer) = d.Wert
     AND ab.objekt_typ = 'Baulücke'
  
 WHERE
  d.Name = 'LWLMP_ABNEHMER_NR'
),

/* Mikrorhre an Baulücke */
V_Bauluecken_MR as
(
 SELECT
  eMR.enum
 FROM
  V_Bauluecken bl
   JOIN T_Relation r1
    ON r1.enum_master = bl.enum
    
   JOIN T_Relation r2
    ON r2.enum_detail = r1.enum_detail   
    
    JOIN T_Elemente eMR
     ON eMR.enum = r2.enum_master
      AND eMR.Typ = 'LT'
      AND eMR.par_t_01 = 'LWLMP_MR'

),

/* Faserbedarf */
V_Faserbedarf as
(

 SELECT
   regexp_substr(PoPBereich, '^\d*') as PoPBereich,
   Status,
   Faserbedarf_gesetzt as Faserbedarf,
   objekt_typ
   
FROM
 V_Abnehmer
 
WHERE
 PoPBereich IS NOT NULL
 AND Planen = '1'

),

/*PoP */
V_POP as
(
    SELECT 
     p.NUMMER as PoPBereich,
     'Planung' as Status,
     
     ly.layername,
     
     p.Art || CASE WHEN p.Faser_kapazitaet IS NOT NULL THEN ' (' || p.Faser_kapazitaet || ' Fasern max.)' END as Spezifikation

     
    FROM
     T_SI_POP p
      LEFT JOIN LORBEVEL_LWLMP_Planung.T_Deskriptor DeskNr
       ON DeskNr.Name = 'LWLMP_POP_NR' AND DeskNr.Wert = to_char( p.NUMMER )

      JOIN LORBEVEL_LWLMP_Planung.T_Elemente e
       ON e.enum = DeskNr.enum
       
      JOIN LORBEVEL_LWLMP_Planung.T_Layer ly
       ON ly.layer_id = e.layer_id
       
       
       
    WHERE
     regexp_like( ly.layername, '^9000B[P_]__-LWLMP_POP' )
), 


V_Vert as
(
    SELECT
     v.pop_nummer as PoPBereich,
     'Planung' as Status,
     coalesce( verteiler_typ, verteiler_typ_vorschlag) as spezifikation,
     ly.layername
     
    FROM 
     V_Verteiler v
      LEFT JOIN LORBEVEL_LWLMP_Planung.T_Deskriptor DeskNr
       ON DeskNr.Name = 'LWLMP_VERTEILER_NR' AND DeskNr.Wert = to_char( v.NUMMER )

      JOIN LORBEVEL_LWLMP_Planung.T_Elemente e
       ON e.enum = DeskNr.enum
       
      JOIN LORBEVEL_LWLMP_Planung.T_Layer ly
       ON ly.layer_id = e.layer_id     
       
    WHERE
     regexp_like( ly.layername, '^9010B[P_]__-LWLMP_VERTEILER' )
), 


/* geplante Abnehmer MIT Baulücken */
V_Abn_Planung as
(
    SELECT
     regexp_substr(PoPBereich, '^\d*') as PoPBereich,
     
     Status,
     
     CASE
      WHEN FaserVerwaltung IS NOT NULL THEN NULL
      WHEN Faserbedarf_gesetzt BETWEEN  1 AND 12 THEN '1-12 Fasern'
      WHEN Faserbedarf_gesetzt BETWEEN 13 AND 24 THEN '13-24 Fasern'
      WHEN Faserbedarf_gesetzt BETWEEN 25 AND 48 THEN '25-48 Fasern'  
      WHEN Faserbedarf_gesetzt BETWEEN 49 AND 96 THEN '49-96 Fasern'  
      WHEN Faserbedarf_gesetzt BETWEEN 97 AND 144 THEN '97-144 Fasern'    
      WHEN Faserbedarf_gesetzt BETWEEN 145 AND 288 THEN '145-288 Fasern'    
      ELSE '> 288 Fasern'
     END Faserbedarf
      
      
    FROM
     V_Abnehmer ab

    WHERE
     POPBereich is not null
     AND Status = 'Planung'
     AND ab.Planen = '1'

 ),
 
 /* geplante Abnehmer Ohne  Baulücken */
V_Abn_oBL_Planung as
(
    SELECT
     regexp_substr(PoPBereich, '^\d*') as PoPBereich,
     
     Status,
     
     CASE
      WHEN FaserVerwaltung IS NOT NULL THEN NULL
      WHEN Faserbedarf_gesetzt BETWEEN  1 AND 12 THEN '1-12 Fasern'
      WHEN Faserbedarf_gesetzt BETWEEN 13 AND 24 THEN '13-24 Fasern'
      WHEN Faserbedarf_gesetzt BETWEEN 25 AND 48 THEN '25-48 Fasern'  
      WHEN Faserbedarf_gesetzt BETWEEN 49 AND 96 THEN '49-96 Fasern'  
      WHEN Faserbedarf_gesetzt BETWEEN 97 AND 144 THEN '97-144 Fasern'    
      WHEN Faserbedarf_gesetzt BETWEEN 145 AND 288 THEN '145-288 Fasern'    
      ELSE '> 288 Fasern'
     END Faserbedarf
      
      
    FROM
     V_Abnehmer ab

    WHERE
     POPBereich is not null
     AND Status = 'Planung'
     AND ab.Planen = '1'
     AND ab.enum NOT IN ( SELECT enum FROM V_Bauluecken )

 ),
 
 
 /* bestehende Abnehmer */
V_Abn_Bestand as
(
    SELECT
     regexp_substr(PoPBereich, '^\d*') as PoPBereich,
     
     Status
     

      
      
    FROM
     V_Abnehmer ab

    WHERE
     POPBereich is not null
     AND Status = 'Bestand'
     AND ab.Planen = '1'


 ),
 
 
V_Abn_Vorverlegung as
(
    SELECT DISTINCT
     dPB.Wert as PopBereich,
     eMR.enum

     
    FROM
     T_FlaechenVerschneiden_Erg fv
    
      JOIN T_Deskriptor dPB
       ON dPB.enum = fv.quell_enum
        AND dPB.Name = 'LWLMP_POPBEREICH_NR'
        AND fv.quell_sparte = 'LWL_MASTERPLAN'
        
      JOIN T_Elemente eMR
       ON eMR.enum = fv.ziel_enum
        AND fv.ziel_sparte = 'LWL_MASTERPLAN'
        AND eMR.Typ = 'LT'
        AND eMR.par_t_01 = 'LWLMP_MR'
        
      JOIN T_Layer lyMR
       ON lyMR.layer_id = eMR.layer_id
        AND regexp_like( lyMR.layername, '^9125LM__-LWLMP_MR')  /* Mischformen */
), 
 

V_LR_Zufuehr_Geplant_Roh as
(
    /* geplante Rohre ohne Mischform */
    SELECT 
     eLtg.enum,
     ld.typ,
     /*regexp_substr( ld.querschnitt, ' \(.*\)$'),*/
     replace( ld.querschnitt, regexp_substr( ld.querschnitt, ' \(.*\)$'), '')  as Querschnitt,  /* Suffix entfernen: 7x14 tc (4,5,6,7) */
     coalesce( mf.Farbe, 'orange') as Mantelfarbe,
     eLtg.par_d_03 as Len
     
    FROM
     T_Elemente eLtg
      JOIN LORBEVEL_Fachschalen_Para.T_LtgDef ld
       ON ld.LBZ = eLtg.par_d_01
       
      JOIN T_Layer ly
       ON ly.layer_id = eLtg.layer_id
       
      LEFT JOIN T_Deskriptor dMF
       ON dMF.Name = 'MRV_Mantelfarbe'
        AND dMF.enum = eLtg.enum
        
      LEFT JOIN LORBEVEL_Fachschalen_Para.T_LWL_Mantelfarben_MRV mf
       on to_char(mf.Nummer) = dMF.wert
       
    WHERE
     eLtg.Typ = 'LT'
     AND eLtg.par_t_01 IN ( 'LWLMP_BBLR', 'LWLMP_LR', 'LWLMP_MRV' )
     AND regexp_like( ly.layername, '^9\d\d\dLP' )  /* nur Planung */
     
    UNION ALL 
    
    /* geplante Rohre: zerlegte Mischform Planung */
    SELECT 
     eAcLY.enum,
     ldOri.Typ,
     replace( ldOri.querschnitt, regexp_substr( ldOri.querschnitt, ' \(.*\)$'), '') as Querschnitt,/* Suffix entfernen: 7x14 tc (4,5,6,7) */
     coalesce( mf.Farbe, 'orange') as Mantelfarbe,
     eAcLY.par_d_03 as Len

    FROM
     T_Elemente eAcLY

      JOIN T_Layer lyAcLY
       ON lyAcLY.layer_id = eAcLY.layer_id
     
      /* von AcLY auf Original-Ltg */
      JOIN T_Deskriptor dOri
       ON dOri.enum = eAcLY.enum
        AND dOri.Name = 'ENUM_ORI'
        
      JOIN T_Elemente eLtgOri
       ON to_char(eLtgOri.enum) = dOri.Wert
        AND eLtgOri.par_t_01 IN ( 'LWLMP_BBLR', 'LWLMP_LR', 'LWLMP_MRV' )

       
      JOIN LORBEVEL_Fachschalen_Para.T_LtgDef ldOri
       ON ldOri.LBZ = eLtgOri.par_d_01
       
      LEFT JOIN T_Deskriptor dMF
       ON dMF.Name = 'MRV_Mantelfarbe'
        AND dMF.enum = eLtgOri.enum
        
      LEFT JOIN LORBEVEL_Fachschalen_Para.T_LWL_Mantelfarben_MRV mf
       on to_char(mf.Nummer) = dMF.wert
        
    WHERE
     eAcLY.Typ = 'AcLY'
     AND regexp_like( lyAcLY.layername, '^9\d\d\dLMP' )  /* nur Planung aus zerlegter Mischform*/
),


V_Leerrohre_Zufuehr_Geplant as
(
  SELECT
   ENum,
   Typ,
   decode( Querschnitt,
           'SRV-G 50/24x7+1x14tc', '24x7 + 1x14 tc',
           'SRV-G 50/24x7',        '24x7 + 1x14 tc',
           'SRV-G 50/24x7tc',      '24x7 + 1x14 tc',
           '50/24 x 7',            '24x7 + 1x14 tc',
           Querschnitt ) || ' (' || Mantelfarbe || ')' as Querschnitt,
   Len
  FROM 
   V_LR_Zufuehr_Geplant_Roh
),   


/* geplante Mikrohrhre MIT Baulücken */
V_LR_Anschluss_Geplant as
(
    /* geplante Rohre ohne Mischform */
    SELECT 
     eLtg.enum,
     ld.typ,
     ld.querschnitt,
     eLtg.par_d_03 as Len
     
    FROM
     T_Elemente eLtg
      JOIN LORBEVEL_Fachschalen_Para.T_LtgDef ld
       ON ld.LBZ = eLtg.par_d_01
      JOIN T_Layer ly
      
       ON ly.layer_id = eLtg.layer_id
    WHERE
     eLtg.Typ = 'LT'
     AND eLtg.par_t_01 IN ( 'LWLMP_MR' )
     AND regexp_like( ly.layername, '^9\d\d\dLP' )  /* nur Planung */
     
    UNION ALL 
    
    /* geplante Rohre: zerlegte Mischform Planung */
    SELECT 
     eAcLY.enum,
     ldOri.Typ,
     ldOri.querschnitt,
     eAcLY.par_d_03 as Len

    FROM
     T_Elemente eAcLY

      JOIN T_Layer lyAcLY
       ON lyAcLY.layer_id = eAcLY.layer_id
     
      /* von AcLY auf Original-Ltg */
      JOIN T_Deskriptor dOri
       ON dOri.enum = eAcLY.enum
        AND dOri.Name = 'ENUM_ORI'
        
      JOIN T_Elemente eLtgOri
       ON to_char(eLtgOri.enum) = dOri.Wert
        AND eLtgOri.par_t_01 IN ( 'LWLMP_MR' )

       
      JOIN LORBEVEL_Fachschalen_Para.T_LtgDef ldOri
       ON ldOri.LBZ = eLtgOri.par_d_01
        
    WHERE
     eAcLY.Typ = 'AcLY'
     AND regexp_like( lyAcLY.layername, '^9\d\d\dLMP' )  /* nur Planung aus zerlegter Mischform*/
),

/* geplante Mikrohrohre OHNE Baulücken */
V_LR_Anschluss_oBL_Geplant as
(
    /* geplante Rohre ohne Mischform */
    SELECT 
     eLtg.enum,
     ld.typ,
     ld.querschnitt,
     eLtg.par_d_03 as Len
     
    FROM
     T_Elemente eLtg
      JOIN LORBEVEL_Fachschalen_Para.T_LtgDef ld
       ON ld.LBZ = eLtg.par_d_01
      JOIN T_Layer ly
      
       ON ly.layer_id = eLtg.layer_id
    WHERE
     eLtg.Typ = 'LT'
     AND eLtg.par_t_01 IN ( 'LWLMP_MR' )
     AND regexp_like( ly.layername, '^9\d\d\dLP' )  /* nur Planung */
     AND eLtg.enum NOT IN ( SELECT enum FROM V_Bauluecken_MR )
     
    UNION ALL 
    
    /* geplante Rohre: zerlegte Mischform Planung */
    SELECT 
     eAcLY.enum,
     ldOri.Typ,
     ldOri.querschnitt,
     eAcLY.par_d_03 as Len

    FROM
     T_Elemente eAcLY

      JOIN T_Layer lyAcLY
       ON lyAcLY.layer_id = eAcLY.layer_id
     
      /* von AcLY auf Original-Ltg */
      JOIN T_Deskriptor dOri
       ON dOri.enum = eAcLY.enum
        AND dOri.Name = 'ENUM_ORI'
        
      JOIN T_Elemente eLtgOri
       ON to_char(eLtgOri.enum) = dOri.Wert
        AND eLtgOri.par_t_01 IN ( 'LWLMP_MR' )

       
      JOIN LORBEVEL_Fachschalen_Para.T_LtgDef ldOri
       ON ldOri.LBZ = eLtgOri.par_d_01
        
    WHERE
     eAcLY.Typ = 'AcLY'
     AND regexp_like( lyAcLY.layername, '^9\d\d\dLMP' )  /* nur Planung aus zerlegter Mischform*/
     AND eLtgOri.enum NOT IN ( SELECT enum FROM V_Bauluecken_MR )
),


V_Kabel_Zufuehr as
(

SELECT
    POP_Nummer as POP_Bereich,
    'Planung' as Status,
    'Kabel Zuführung' as Thema,
    '288 Fasern' as Spezifikation,
    len_288f as Wert
FROM
    v_zufuehr_system 
WHERE
 len_288f is not null
 

UNION ALL 


SELECT
    POP_Nummer as POP_Bereich,
    'Planung' as Status,
    'Kabel Zuführung' as Thema,
    '144 Fasern' as Spezifikation,
    len_144f as Wert
FROM
    v_zufuehr_system 
WHERE
 len_144f is not null
 

UNION ALL 


SELECT
    POP_Nummer as POP_Bereich,
    'Planung' as Status,    
    'Kabel Zuführung' as Thema,
    '96 Fasern' as Spezifikation,
    len_96f as Wert
FROM
    v_zufuehr_system 
WHERE
 len_96f is not null
 
UNION ALL 


SELECT
    POP_Nummer as POP_Bereich,
    'Planung' as Status,    
    'Kabel Zuführung' as Thema,
    '48 Fasern' as Spezifikation,
    len_48f as Wert
FROM
    v_zufuehr_system 
WHERE
 len_48f is not null 
    
),

V_Kabel_Abnehmer as
(
SELECT
    popbereich,
    mr_anzahl,
    mr_aussendm,
    einblas_len,
    
    regexp_substr(popbereich, '^\d*') as POP_Bereich,
    'Kabel Anschluss (mit Baulücken)' as Thema,
    CASE 
     WHEN MR_AussenDM = 7 THEN '12 Fasern'
     WHEN FASERBEDARF_GESETZT <= 24 THEN '24 Fasern'
     WHEN FASERBEDARF_GESETZT <= 48 THEN '48 Fasern'
     WHEN FASERBEDARF_GESETZT <= 96 THEN '96 Fasern'
     WHEN FASERBEDARF_GESETZT <= 144 THEN '144 Fasern'
     ELSE '288 Fasern'
    END Spezifikation,
    
    Einblas_len as Wert

    
FROM
    v_abnehmer
    
WHERE
   faserverwaltung is null /* nicht in Faserverwaltung */
   and popbereich is not null
   and mr_anzahl > 0
   and einblas_len > 0
   AND Planen = '1'

    
),



V_Kabel_oBL_Abnehmer as
(
SELECT
    popbereich,
    mr_anzahl,
    mr_aussendm,
    einblas_len,
    
    regexp_substr(popbereich, '^\d*') as POP_Bereich,
    'Kabel Anschluss (ohne Baulücken)' as Thema,
    CASE 
     WHEN MR_AussenDM = 7 THEN '12 Fasern'
     WHEN FASERBEDARF_GESETZT <= 24 THEN '24 Fasern'
     WHEN FASERBEDARF_GESETZT <= 48 THEN '48 Fasern'
     WHEN FASERBEDARF_GESETZT <= 96 THEN '96 Fasern'
     WHEN FASERBEDARF_GESETZT <= 144 THEN '144 Fasern'
     ELSE '288 Fasern'
    END Spezifikation,
    
    Einblas_len as Wert

    
FROM
    v_abnehmer
    
WHERE
   faserverwaltung is null /* nicht in Faserverwaltung */
   and popbereich is not null
   and mr_anzahl > 0
   and einblas_len > 0
   and planen = '1'
   and enum NOT IN ( SELECT enum FROM V_Bauluecken)
    
),

V_Menge as
(
    /* Wohneinheiten Gewerbe Bestand*/
    SELECT
     regexp_substr(popbereich, '^\d*') as Pop_bereich,
     'Bestand' as Status,
     'Wohneinheiten' as Thema,
     'Gewerbe' as Spezifikation,
     WOHNEINHEITEN_GEWERBE as Wert,
     'Stück' as Einheit   

    FROM
     V_Abnehmer
     
    WHERE 
     WOHNEINHEITEN_GEWERBE > 0
     AND Status = 'Bestand'
     AND Planen = '1'
     
     
    UNION ALL
    
     /* Wohneinheiten Privat Bestand*/
    SELECT
     regexp_substr(popbereich, '^\d*') as Pop_bereich,
     'Bestand' as Status,
     'Wohneinheiten' as Thema,
     'Privat' as Spezifikation,
     WOHNEINHEITEN_PRIVAT as Wert,
     'Stück' as Einheit   

    FROM
     V_Abnehmer
     
    WHERE 
     WOHNEINHEITEN_PRIVAT > 0   
     AND Status = 'Bestand'
     AND Planen = '1'
     
    UNION ALL
     
    /* Wohneinheiten Gewerbe Planung*/
    SELECT
     regexp_substr(popbereich, '^\d*') as Pop_bereich,
     'Planung' as Status,
     'Wohneinheiten' as Thema,
     'Gewerbe' as Spezifikation,
     WOHNEINHEITEN_GEWERBE as Wert,
     'Stück' as Einheit   

    FROM
     V_Abnehmer
     
    WHERE 
     WOHNEINHEITEN_GEWERBE > 0
     AND Status = 'Planung'
     AND Planen = '1'
     
     
    UNION ALL
    
     /* Wohneinheiten Privat Planung*/
    SELECT
     regexp_substr(popbereich, '^\d*') as Pop_bereich,
     'Planung' as Status,
     'Wohneinheiten' as Thema,
     'Privat' as Spezifikation,
     WOHNEINHEITEN_PRIVAT as Wert,
     'Stück' as Einheit   

    FROM
     V_Abnehmer
     
    WHERE 
     WOHNEINHEITEN_PRIVAT > 0   
     AND Status = 'Planung'     
     AND Planen = '1'
     
     
     UNION ALL    
     
     
    /* Faserbedarf MIT Baulücken */
    SELECT
     to_char(Popbereich) as Pop_bereich,
     Status,     
     'Faserbedarf (mit Baulücken)' as Thema,
     NULL as Spezifikation,
     Faserbedarf as Wert,
     'Stück' as Einheit    
    FROM
     V_Faserbedarf
     
    UNION ALL    
     
    /* Faserbedarf OHNE Baulücken */
    SELECT
     to_char(Popbereich) as Pop_bereich,
     Status,     
     'Faserbedarf (ohne Baulücken)' as Thema,
     NULL as Spezifikation,
     Faserbedarf as Wert,
     'Stück' as Einheit    
    FROM
     V_Faserbedarf
    WHERE
     objekt_typ <> 'Baulücke'
     
     UNION ALL

    /* PoP Planung */
    SELECT
     to_char(Popbereich) as Pop_bereich,
     Status,     
     'PoP' as Thema,
     Spezifikation,
     1 as Wert,
     'Stück' as Einheit    
    FROM
     V_PoP
     
     UNION ALL
     
    SELECT
     to_char(popbereich) as PoPBereich,
     'Planung' as Status,
     'Verteiler' as Thema,
     Spezifikation,
      1 as Wert,
     'Stück' as Einheit 
     
    FROM 
     V_Vert

     
    UNION ALL
     
     
    /* Abnehmer Planung MIT Baulücken*/
    SELECT
     Popbereich as Pop_bereich,
     Status,     
     'Anschlüsse (mit Baulücken)' as Thema,
     Faserbedarf as Spezifikation,
     1 as Wert,
     'Stück' as Einheit    
    FROM
     V_Abn_Planung
     
    UNION ALL
     
     
    /* Abnehmer Planung OHNE Baulücken*/
    SELECT
     Popbereich as Pop_bereich,
     Status,     
     'Anschlüsse (ohne Baulücken)' as Thema,
     Faserbedarf as Spezifikation,
     1 as Wert,
     'Stück' as Einheit    
    FROM
     V_Abn_oBL_Planung     
     
    UNION ALL
    
    /* Abnehmer Bestand */
    SELECT
     Popbereich as Pop_bereich,
     Status,     
     'Anschluss Abnehmer' as Thema,
     NULL as Spezifikation,
     1 as Wert,
     'Stück' as Einheit    
    FROM
     V_Abn_Bestand
     
    UNION ALL
    
    /* Abnehmer Vorstreckung */
    SELECT
     Popbereich as Pop_bereich,
     'Bestand' as Status,     
     'Anschluss Vorverlegung' as Thema,
     NULL as Spezifikation,
     1 as Wert,
     'Stück' as Einheit    
    FROM
     V_Abn_Vorverlegung
     
    UNION ALL  
    
    
    /* geplante Gräben Haupttrassen */
    SELECT
     dPB.Wert as Pop_bereich,
    'Planung' as Status,     
     'Tiefbaugraben' as Thema,
     'Haupttrassen' as Spezifikation,
     fv.wert as Wert,
     'Meter' as Einheit
    FROM
    
     T_FlaechenVerschneiden_Erg fv
    
      JOIN T_Deskriptor dPB
       ON dPB.enum = fv.quell_enum
        AND dPB.Name = 'LWLMP_POPBEREICH_NR'
        AND fv.quell_sparte = 'LWL_MASTERPLAN'
        
      JOIN T_Elemente eGra
       ON eGra.enum = fv.ziel_enum
        AND fv.ziel_sparte = 'LWL_MASTERPLAN'
        AND eGra.Typ = 'AcLY'
        
      JOIN T_Layer lyGra
       ON lyGra.layer_id = eGra.layer_id
        AND lyGra.layername = '9905L___-LWLMP_GRABEN_HAUPTTRASSE_PLANUNG'
        
    
    WHERE
     fv.Parameter = 'LWLMP_POPBEREICHE'
     
    UNION ALL
    
    /* geplante Gräben Anschluss OHNE Baulücke */
    SELECT
     dPB.Wert as Pop_bereich,
     'Planung' as Status,     
     'Tiefbaugraben' as Thema,
     'Anschluss (ohne Baulücken)' as Spezifikation,
     fv.Wert as Wert,
     'Meter' as Einheit
    FROM
    
     T_FlaechenVerschneiden_Erg fv
    
      JOIN T_Deskriptor dPB
       ON dPB.enum = fv.quell_enum
        AND dPB.Name = 'LWLMP_POPBEREICH_NR'
        AND fv.quell_sparte = 'LWL_MASTERPLAN'
        
      JOIN T_Elemente eGra
       ON eGra.enum = fv.ziel_enum
        AND fv.ziel_sparte = 'LWL_MASTERPLAN'
        AND eGra.Typ = 'AcLY'
        
      JOIN T_Layer lyGra
       ON lyGra.layer_id = eGra.layer_id
        AND lyGra.layername = '9907L___-LWLMP_GRABEN_ANSCHLUSS_PLANUNG_OHNE_BAULUECKEN'
        
    
    WHERE
     fv.Parameter = 'LWLMP_POPBEREICHE'    
     
    UNION ALL
    
    /* geplante Gräben Anschluss MIT Baulücke */
    SELECT
     dPB.Wert as Pop_bereich,
     'Planung' as Status,     
     'Tiefbaugraben' as Thema,
     'Anschluss (mit Baulücken)' as Spezifikation,
     fv.Wert as Wert,
     'Meter' as Einheit
    FROM
    
     T_FlaechenVerschneiden_Erg fv
    
      JOIN T_Deskriptor dPB
       ON dPB.enum = fv.quell_enum
        AND dPB.Name = 'LWLMP_POPBEREICH_NR'
        AND fv.quell_sparte = 'LWL_MASTERPLAN'
        
      JOIN T_Elemente eGra
       ON eGra.enum = fv.ziel_enum
        AND fv.ziel_sparte = 'LWL_MASTERPLAN'
        AND eGra.Typ = 'AcLY'
        
      JOIN T_Layer lyGra
       ON lyGra.layer_id = eGra.layer_id
        AND lyGra.layername = '9907L___-LWLMP_GRABEN_ANSCHLUSS_PLANUNG_MIT_BAULUECKEN'
        
    
    WHERE
     fv.Parameter = 'LWLMP_POPBEREICHE'       
     
    
    UNION ALL 
    
    /* bestehende Gräben */
    SELECT
     dPB.Wert as Pop_bereich,
    'Bestand' as Status,     
     'Tiefbaugraben' as Thema,
     'Haupttrassen' as Spezifikation,
     fv.Wert as Wert,
     'Meter' as Einheit
    FROM
    
     T_FlaechenVerschneiden_Erg fv
    
      JOIN T_Deskriptor dPB
       ON dPB.enum = fv.quell_enum
        AND dPB.Name = 'LWLMP_POPBEREICH_NR'
        AND fv.quell_sparte = 'LWL_MASTERPLAN'
        
      JOIN T_Elemente eGra
       ON eGra.enum = fv.ziel_enum
        AND fv.ziel_sparte = 'LWL_MASTERPLAN'
        AND eGra.Typ = 'AcLY'
        
      JOIN T_Layer lyGra
       ON lyGra.layer_id = eGra.layer_id
        AND lyGra.layername = '9906L___-LWLMP_GRABEN_HAUPTTRASSE_BESTAND'
        
    
    WHERE
     fv.Parameter = 'LWLMP_POPBEREICHE'
     
     
    UNION ALL
    
    /* geplante Leerrohre Haupttrassen */
    SELECT
     dPB.Wert as Pop_bereich,
    'Planung' as Status,     
     'Leerrohre Haupttrassen' as Thema,
     Querschnitt as Spezifikation,
     fv.wert as Wert,
     'Meter' as Einheit
    FROM
    
     T_FlaechenVerschneiden_Erg fv
    
      JOIN T_Deskriptor dPB
       ON dPB.enum = fv.quell_enum
        AND dPB.Name = 'LWLMP_POPBEREICH_NR'
        AND fv.quell_sparte = 'LWL_MASTERPLAN'
        
      JOIN V_Leerrohre_Zufuehr_Geplant vlp
       ON vlp.enum = fv.ziel_enum
        AND fv.ziel_sparte = 'LWL_MASTERPLAN'
    
    WHERE
     fv.Parameter = 'LWLMP_POPBEREICHE'    
     
    
    UNION ALL
    
    /* Kabel aus Zuführsystem */
    SELECT
     replace(Pop_bereich, 'P', '' ) as Pop_Bereich,
    'Planung' as Status,     
     Thema,
     Spezifikation,
     Wert,
     'Meter' as Einheit
     
    FROM
    
     V_Kabel_Zufuehr
     
     
     UNION ALL
    
    /* geplante Leerrohre Anschlüsse MIT Baulücken */
    SELECT
     dPB.Wert as Pop_bereich,
    'Planung' as Status,     
     'Leerrohre Anschlüsse (mit Baulücken)' as Thema,
     Querschnitt as Spezifikation,
     fv.wert as Wert,
     'Meter' as Einheit
    FROM
    
     T_FlaechenVerschneiden_Erg fv
    
      JOIN T_Deskriptor dPB
       ON dPB.enum = fv.quell_enum
        AND dPB.Name = 'LWLMP_POPBEREICH_NR'
        AND fv.quell_sparte = 'LWL_MASTERPLAN'
        
      JOIN V_LR_Anschluss_Geplant vlp
       ON vlp.enum = fv.ziel_enum
        AND fv.ziel_sparte = 'LWL_MASTERPLAN'
    
    WHERE
     fv.Parameter = 'LWLMP_POPBEREICHE'    
     
     
     UNION ALL
    
    /* geplante Leerrohre Anschlüsse OHNE Baulücken */
    SELECT
     dPB.Wert as Pop_bereich,
    'Planung' as Status,     
     'Leerrohre Anschlüsse (ohne Baulücken)' as Thema,
     Querschnitt as Spezifikation,
     fv.wert as Wert,
     'Meter' as Einheit
    FROM
    
     T_FlaechenVerschneiden_Erg fv
    
      JOIN T_Deskriptor dPB
       ON dPB.enum = fv.quell_enum
        AND dPB.Name = 'LWLMP_POPBEREICH_NR'
        AND fv.quell_sparte = 'LWL_MASTERPLAN'
        
      JOIN V_LR_Anschluss_oBL_Geplant vlp
       ON vlp.enum = fv.ziel_enum
        AND fv.ziel_sparte = 'LWL_MASTERPLAN'
    
    WHERE
     fv.Parameter = 'LWLMP_POPBEREICHE'     
    
     
     
    UNION ALL
    
    /* Kabel zu Abnehmer MIT Baulücken */
    SELECT
     replace(Pop_bereich, 'P', '' ) as Pop_Bereich,
    'Planung' as Status,     
     Thema,
     Spezifikation,
     Wert,
     'Meter' as Einheit
     
    FROM
    
     V_Kabel_Abnehmer
     
     
    UNION ALL
    
    /* Kabel zu Abnehmer OHNE Baulücken */
    SELECT
     replace(Pop_bereich, 'P', '' ) as Pop_Bereich,
    'Planung' as Status,     
     Thema,
     Spezifikation,
     Wert,
     'Meter' as Einheit
     
    FROM
    
     V_Kabel_oBL_Abnehmer  


    UNION ALL
    
    /* manuelle Mengen */
    SELECT
     to_char(Pop_Bereich),
     Status,     
     Thema,
     Spezifikation,
     Wert,
     Einheit
     
    FROM
    
     T_SI_MENGEN_MANUELL
     
    WHERE
     Wert IS NOT NULL   
     
    
)


SELECT
  TO_NUMBER(REGEXP_SUBSTR( Spezifikation, '\d+' )) as Spezifikation
FROM
  V_Menge m
  LEFT JOIN T_SI_POP p ON m.Pop_bereich = to_char(p.Nummer)
WHERE
   POP_Bereich = '{masterplanNummer}'
   AND Thema = 'Kabel Backbone'
";
			}

			// SQLAbfrage reports success as a bool and leaves the result in
			// m_FormHaupt.m_DB.Reader. All reading below goes through that shared reader.
			if( !m_FormHaupt.m_DB.SQLAbfrage( m_SQLPOP_Backbone ) )
			{
				// The warning contains the full SQL text, so the failing statement can be rerun by
				// hand.
				if( m_Log != null ) m_Log.Eintrag( Wichtigkeit.Warnung, string.Format( "      \t  SQL fehlerhaft! SQL:\r\n\r\n{0}\r\n", m_SQLPOP_Backbone ) );
				// The reader is closed even on failure, so the shared database object is not left
				// with an open reader.
				if( m_FormHaupt.m_DB.Reader != null )
					m_FormHaupt.m_DB.Reader.Close();
				return false;
			}

			// The code assumes Reader is non-null after a successful query. With no rows, no
			// backbone panels are made, and the distribution phase still runs.
			if( m_FormHaupt.m_DB.Reader.HasRows )
			{
				// This 1-based cable counter runs across all backbone rows, so consecutive cables
				// get consecutive labels. While the counter is within the length of
				// m_KabelBuchstaben, the label is the character at counter − 1; beyond that, the
				// counter itself is used as the label.
				int kabelBuchstabenIndex = 1;

				while( m_FormHaupt.m_DB.Reader.Read() )
				{
					// A NULL Spezifikation, for example when it contained no digits, becomes an
					// empty string, and Convert.ToInt32 throws a FormatException on it. That
					// exception is not caught here.
					int anzahlFasern = Convert.ToInt32( m_FormHaupt.m_DB.Reader["Spezifikation"].ToString() );

					// This is counted down by the slot count, once per panel created.
					int anzahlFaserVerbleibend = anzahlFasern;

					// Remaining Ortsnetz capacity in fibers. It stays 0 when this node has no
					// Ortsnetz cap.
					int anzahlKapazitaetVerbleibend = 0;

					// The capacity is free panels times slots. For example, with 48 slots, a cap
					// of 56 and 10 panels already used: (56 − 10) × 48 = 2208 fibers.
					if( anzahlOrtsnetzBackbone > 0 )
						anzahlKapazitaetVerbleibend = anzahlOrtsnetzBackbone * m_AnzahlPOPPatchfeldSteckplaetze - listeRangierfelderOrtsnetzbackbone.Count * m_AnzahlPOPPatchfeldSteckplaetze;

					// The decision is made once per cable, before any of its panels exist. If the
					// whole cable fits, it goes to the L list entirely, because enough free L
					// panels are then guaranteed. Otherwise every panel of it goes to the R list.
					// A cable is therefore never split between L and R.
					bool ortsnetzbackbone = true;
					if( anzahlKapazitaetVerbleibend >= anzahlFaserVerbleibend ) //24F to 24 Backbone / 48F to 48 Backbone
					{
					}
					else
						ortsnetzbackbone = false;


					// One panel is created per started block of slots. For example, with 48 slots:
					// 144 fibers go 144, 96, 48, 0, giving 3 panels, and 100 fibers go 100, 52, 4,
					// −44, also giving 3 panels. With 24 slots, 144 fibers give 6 panels.
					while( anzahlFaserVerbleibend > 0 )
					{
						Rangierfeld feld = new Rangierfeld( m_AnzahlPOPPatchfeldSteckplaetze );
						feld.m_Knoten = pop;

						// Every panel of a cable stores the cable's total fiber count, not the
						// share it holds.
						feld.m_AnzahlKabelFasern = anzahlFasern;

						// All panels of one cable share the same name. The list-specific element
						// prefix is added to m_NAME later, and m_Kabelname keeps this text.
						feld.m_NAME = "Backbone Kabel " + (kabelBuchstabenIndex <= m_KabelBuchstaben.Length ? m_KabelBuchstaben[kabelBuchstabenIndex - 1].ToString() : kabelBuchstabenIndex.ToString());

						feld.m_Kabelname = "Backbone Kabel " + (kabelBuchstabenIndex <= m_KabelBuchstaben.Length ? m_KabelBuchstaben[kabelBuchstabenIndex - 1].ToString() : kabelBuchstabenIndex.ToString());


						// The counter advances only when the last panel of the cable has been
						// created, so all panels of a cable carry the same label and the next row
						// starts with the next label.
						anzahlFaserVerbleibend = anzahlFaserVerbleibend - m_AnzahlPOPPatchfeldSteckplaetze;
						if( anzahlFaserVerbleibend <= 0 )
							kabelBuchstabenIndex++;

						// Routing rules: on MFG nodes, only the element list is used. Otherwise a
						// panel goes to L if the cable fits and L is below its cap, else to R if R
						// is below its cap. A panel that none of the branches accepts is dropped.
						if( anzahlVerteiler > 0 )
						{
							// Once 28 element panels exist, further panels are silently discarded
							// while the loop keeps running.
							if( listeElementRangierfelder.Count < anzahlVerteiler )
								listeElementRangierfelder.Add( feld );
						}
						else if( listeRangierfelderOrtsnetzbackbone.Count < anzahlOrtsnetzBackbone && ortsnetzbackbone )
							listeRangierfelderOrtsnetzbackbone.Add( feld );
						else if( listeRangierfelderOrtsinterneBackbone.Count < anzahlOrtsinterneBackbone )
							listeRangierfelderOrtsinterneBackbone.Add( feld );
					}
				}
			}

			// The reader is closed before the distribution query is issued through the same
			// database object.
			if( m_FormHaupt.m_DB.Reader != null )
				m_FormHaupt.m_DB.Reader.Close();


			// Verteiler Kabel in Liste einfügen



			if( m_Log != null ) m_Log.Eintrag( Wichtigkeit.Information, string.Format( "        \t  Verteiler Kabel eintragen" ) );

			// The query text contains the node number, so it is rebuilt for each node, as with the
			// backbone query.
			m_SQLPOP_Verteiler = null;
			if( string.IsNullOrWhiteSpace( m_SQLPOP_Verteiler ) )
			{
				// The schema comes from m_BenutzerLWLMPPlanung. The node number is matched with a
				// leading 'P', so node 12 is looked up as 'P12'. Each row describes one
				// distribution area or shaft, and its kabel column holds a comma-separated list of
				// cables.
				m_SQLPOP_Verteiler =
$@"
SELECT
  vt_nummer,
  vt_faserbedarf,
  kabel,
  kabel_fasern
FROM
  {m_BenutzerLWLMPPlanung}.v_zufuehr_system 
WHERE
  pop_nummer = 'P' || '{masterplanNummer}'";
			}

			// The failure handling is the same as for the backbone query. The backbone panels
			// built so far stay in the local lists and are discarded along with them.
			if( !m_FormHaupt.m_DB.SQLAbfrage( m_SQLPOP_Verteiler ) )
			{
				if( m_Log != null ) m_Log.Eintrag( Wichtigkeit.Warnung, string.Format( "      \t  SQL fehlerhaft! SQL:\r\n\r\n{0}\r\n", m_SQLPOP_Verteiler ) );
				if( m_FormHaupt.m_DB.Reader != null )
					m_FormHaupt.m_DB.Reader.Close();
				return false;
			}

			// With no rows, only the backbone panels are added to the node.
			if( m_FormHaupt.m_DB.Reader.HasRows )
			{
				while( m_FormHaupt.m_DB.Reader.Read() )
				{
					// vt decides the naming below. A value containing V is named as a Verteiler,
					// one containing S as a Schacht, with that letter removed. Any other value
					// gets no name assigned by this method.
					string vt = m_FormHaupt.m_DB.Reader["vt_nummer"].ToString();

					// The list is split on commas. Each entry is later stripped of F and
					// surrounding spaces before being parsed.
					string[] kabel = m_FormHaupt.m_DB.Reader["kabel"].ToString().Split( ',' );

					// Unlike the backbone counter, this label counter restarts at 1 for every row,
					// so each distribution area's cables are labelled from the first character of
					// m_KabelBuchstaben again.
					int faserKabelBuchstabenIndex = 1;


					// Each comma-separated entry is one cable type, possibly repeated.
					for( int i = 0; i < kabel.Length; i++ )
					{
						// For example, " 2x48F" becomes "2x48" after the F is removed and the text
						// is trimmed.
						string kabelfasern = kabel[i].Replace( "F", "" ).Trim();

						// The repeat count comes from a 1x, 2x or 3x marker. An entry with no such
						// marker leaves this at 0, and the loop below creates no panels for it.
						int anzahlrepeat = 0;

						if( kabelfasern.Contains( "1x" ) )
						{
							anzahlrepeat = 1;
							kabelfasern = kabelfasern.Replace( "1x", "" );
						}

						// For the example "2x48", the marker gives 2 repeats and leaves "48" as
						// the fiber count, so two separate 48-fiber cables are planned.
						if( kabelfasern.Contains( "2x" ) )
						{
							anzahlrepeat = 2;
							kabelfasern = kabelfasern.Replace( "2x", "" );
						}
						else if( kabelfasern.Contains( "3x" ) )
						{
							anzahlrepeat = 3;
							kabelfasern = kabelfasern.Replace( "3x", "" );
						}


						// Each repeat is treated as its own cable, with its own capacity check and
						// its own label.
						for( int j = 1; j <= anzahlrepeat; j++ )
						{
							// The text left after the marker is removed must be a plain integer.
							// Anything else throws a FormatException, which is not caught.
							int anzahlFasern = Convert.ToInt32( kabelfasern );

							int anzahlFaserVerbleibend = anzahlFasern;

							int anzahlKapazitaetVerbleibend = 0;

							// This is the same capacity formula as in the backbone phase. The L
							// list already holds the backbone panels, so distribution cables only
							// get what the backbone cables left.
							if( anzahlOrtsnetzBackbone > 0 )
								anzahlKapazitaetVerbleibend = anzahlOrtsnetzBackbone * m_AnzahlPOPPatchfeldSteckplaetze - listeRangierfelderOrtsnetzbackbone.Count * m_AnzahlPOPPatchfeldSteckplaetze;

							// The all-or-nothing choice between L and R is made per cable, as in
							// the backbone phase.
							bool ortsnetzbackbone = true;
							if( anzahlKapazitaetVerbleibend >= anzahlFaserVerbleibend ) //24F to 24 Backbone / 48F to 48 Backbone
							{
							}
							else
								ortsnetzbackbone = false;


							// The same panel cut as in the backbone phase: one panel per started
							// block of slots.
							while( anzahlFaserVerbleibend > 0 )
							{
								Rangierfeld feld = new Rangierfeld( m_AnzahlPOPPatchfeldSteckplaetze );
								feld.m_Knoten = pop;

								// Every panel of the cable records the cable's full fiber count.
								feld.m_AnzahlKabelFasern = anzahlFasern;

								if( vt.Contains( "V" ) )
								{
									// For example, vt "V3" with the first label gives "Verteiler 3
									// Kabel " followed by the character at index 0 of
									// m_KabelBuchstaben.
									feld.m_NAME = "Verteiler " + vt.Replace( "V", "" ) + " Kabel " + (faserKabelBuchstabenIndex <= m_KabelBuchstaben.Length ? m_KabelBuchstaben[faserKabelBuchstabenIndex - 1].ToString() : faserKabelBuchstabenIndex.ToString());

									feld.m_Kabelname = "Verteiler " + vt.Replace( "V", "" ) + " Kabel " + (faserKabelBuchstabenIndex <= m_KabelBuchstaben.Length ? m_KabelBuchstaben[faserKabelBuchstabenIndex - 1].ToString() : faserKabelBuchstabenIndex.ToString());

									// When a schema is configured, only m_Kabelname follows it,
									// and m_NAME keeps the fixed format. The tokens ^POPNummer,
									// ^KabelNummer and ^Verteilbereichsnummer are replaced by the
									// node number, the cable label and vt without the letter. The
									// node number here is the raw m_MasterplanNummer, not the
									// quote-escaped copy.
									if( !string.IsNullOrWhiteSpace( m_POPVerteilbereichKabelSchema ) )
									{
										feld.m_Kabelname = m_POPVerteilbereichKabelSchema.Replace( "^POPNummer", pop.m_MasterplanNummer ).Replace( "^KabelNummer", faserKabelBuchstabenIndex <= m_KabelBuchstaben.Length ? m_KabelBuchstaben[faserKabelBuchstabenIndex - 1].ToString() : faserKabelBuchstabenIndex.ToString() ).Replace( "^Verteilbereichsnummer", vt.Replace( "V", "" ) );
									}
								}
								else if( vt.Contains( "S" ) )
								{
									// Shaft cables are named the same way with the word Schacht
									// and the S removed.
									feld.m_NAME = "Schacht " + vt.Replace( "S", "" ) + " Kabel " + (faserKabelBuchstabenIndex <= m_KabelBuchstaben.Length ? m_KabelBuchstaben[faserKabelBuchstabenIndex - 1].ToString() : faserKabelBuchstabenIndex.ToString());

									feld.m_Kabelname = "Schacht " + vt.Replace( "S", "" ) + " Kabel " + (faserKabelBuchstabenIndex <= m_KabelBuchstaben.Length ? m_KabelBuchstaben[faserKabelBuchstabenIndex - 1].ToString() : faserKabelBuchstabenIndex.ToString());

									if( !string.IsNullOrWhiteSpace( m_POPVerteilbereichKabelSchema ) )
									{
										// The same schema is used for shafts, with vt stripped of
										// S as the area number.
										feld.m_Kabelname = m_POPVerteilbereichKabelSchema.Replace( "^POPNummer", pop.m_MasterplanNummer ).Replace( "^KabelNummer", faserKabelBuchstabenIndex <= m_KabelBuchstaben.Length ? m_KabelBuchstaben[faserKabelBuchstabenIndex - 1].ToString() : faserKabelBuchstabenIndex.ToString() ).Replace( "^Verteilbereichsnummer", vt.Replace( "S", "" ) );
									}
								}

								// Unlike the backbone loop, the label does not advance here. It
								// advances once after the whole cable.
								anzahlFaserVerbleibend = anzahlFaserVerbleibend - m_AnzahlPOPPatchfeldSteckplaetze;


								// The routing rules and caps are the same as for backbone panels,
								// and the lists are shared with them.
								if( anzahlVerteiler > 0 )
								{
									if( listeElementRangierfelder.Count < anzahlVerteiler )
										listeElementRangierfelder.Add( feld );
								}
								else if( listeRangierfelderOrtsnetzbackbone.Count < anzahlOrtsnetzBackbone && ortsnetzbackbone )
									listeRangierfelderOrtsnetzbackbone.Add( feld );
								else if( listeRangierfelderOrtsinterneBackbone.Count < anzahlOrtsinterneBackbone )
									listeRangierfelderOrtsinterneBackbone.Add( feld );
							}

							// This runs once per repeated cable, so "2x48" yields two cables
							// labelled with consecutive labels.
							faserKabelBuchstabenIndex++;
						}
					}
				}
			}

			// The second reader is closed before the panels are finalised.
			if( m_FormHaupt.m_DB.Reader != null )
				m_FormHaupt.m_DB.Reader.Close();

			if( m_Log != null ) m_Log.Eintrag( Wichtigkeit.Information, string.Format( "        \t  Patchfeldnamen eintragen" ) );

			// The numbering is 1-based and its width depends on the list size: two digits below
			// 100 entries, three otherwise. For example, 112 R panels give "Element R001 …" up to
			// "Element R112 …", while 56 give "Element R01 …".
			for( int i = 0; i < listeElementRangierfelder.Count; i++ )
				listeElementRangierfelder[i].m_NAME = "Element " + (listeElementRangierfelder.Count < 100 ? (i + 1).ToString( "00" ) : (i + 1).ToString( "000" )) + " " + listeElementRangierfelder[i].m_NAME;

			// L panels get the L prefix. The number reflects the order in which panels were added,
			// so backbone panels come before distribution panels.
			for( int i = 0; i < listeRangierfelderOrtsnetzbackbone.Count; i++ )
				listeRangierfelderOrtsnetzbackbone[i].m_NAME = "Element L" + (listeRangierfelderOrtsnetzbackbone.Count < 100 ? (i + 1).ToString( "00" ) : (i + 1).ToString( "000" )) + " " + listeRangierfelderOrtsnetzbackbone[i].m_NAME;


			for( int i = 0; i < listeRangierfelderOrtsinterneBackbone.Count; i++ )
				listeRangierfelderOrtsinterneBackbone[i].m_NAME = "Element R" + (listeRangierfelderOrtsinterneBackbone.Count < 100 ? (i + 1).ToString( "00" ) : (i + 1).ToString( "000" )) + " " + listeRangierfelderOrtsinterneBackbone[i].m_NAME;

			// A non-empty element list excludes the other two lists from being added. In practice
			// only the MFG case fills it, and then the L and R lists stay empty anyway.
			if( listeElementRangierfelder.Count > 0 )
			{
				for( int i = 0; i < listeElementRangierfelder.Count; i++ )
				{
					// Every panel handed to the node gets type "1" and the current m_Eigentuemer
					// and m_Status.
					listeElementRangierfelder[i].m_TYP = "1";
					listeElementRangierfelder[i].m_EIGENTUEMER = m_Eigentuemer;
					listeElementRangierfelder[i].m_STATUS = m_Status;

					// The panel's status is copied to each of its slots, so slots match the panel.
					for( int j = 0; j < listeElementRangierfelder[i].m_Steckplaetze.Count; j++ )
					{
						listeElementRangierfelder[i].m_Steckplaetze[j].m_STATUS = m_Status;
					}

					// Panels are appended, so any panels the node already held are kept ahead of
					// them.
					pop.m_Rangierfelder.Add( listeElementRangierfelder[i] );
				}
			}
			else
			{
				// Without element panels, the L panels are appended first and then the R panels,
				// so the node's list is ordered L01… before R01….
				for( int i = 0; i < listeRangierfelderOrtsnetzbackbone.Count; i++ )
				{
					listeRangierfelderOrtsnetzbackbone[i].m_TYP = "1";
					listeRangierfelderOrtsnetzbackbone[i].m_EIGENTUEMER = m_Eigentuemer;
					listeRangierfelderOrtsnetzbackbone[i].m_STATUS = m_Status;

					for( int j = 0; j < listeRangierfelderOrtsnetzbackbone[i].m_Steckplaetze.Count; j++ )
					{
						listeRangierfelderOrtsnetzbackbone[i].m_Steckplaetze[j].m_STATUS = m_Status;
					}

					pop.m_Rangierfelder.Add( listeRangierfelderOrtsnetzbackbone[i] );
				}

				// R panels get the same type, owner and status and follow the L panels.
				for( int i = 0; i < listeRangierfelderOrtsinterneBackbone.Count; i++ )
				{
					listeRangierfelderOrtsinterneBackbone[i].m_TYP = "1";
					listeRangierfelderOrtsinterneBackbone[i].m_EIGENTUEMER = m_Eigentuemer;
					listeRangierfelderOrtsinterneBackbone[i].m_STATUS = m_Status;

					for( int j = 0; j < listeRangierfelderOrtsinterneBackbone[i].m_Steckplaetze.Count; j++ )
					{
						listeRangierfelderOrtsinterneBackbone[i].m_Steckplaetze[j].m_STATUS = m_Status;
					}

					pop.m_Rangierfelder.Add( listeRangierfelderOrtsinterneBackbone[i] );
				}
			}


			// Reaching here means both queries succeeded. An empty result, for example for an
			// unknown masterplan type, still counts as success.
			return true;
		}

		#endregion

		#endregion
	}
}
