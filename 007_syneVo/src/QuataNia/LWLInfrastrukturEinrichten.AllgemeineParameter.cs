/*
 * Builds, as plain strings, the INSERT statements that fill T_Allgemeine_Parameter with export
 * settings and with stored query texts for fiber tracing, shortest paths and Excel exports.
 * Nothing is executed here. GibUDVAllgemeineParameter first splits a block of thirteen short
 * setting rows on semicolons. It then appends eight long statements one by one, each carrying a
 * complete query as its Wert. Every long statement goes through String.Format, so each T{0}
 * becomes T plus m_DBTabellenPraefix. Placeholders such as ^ID_PROJEKT, ^MutterId, :id_kabel_faser
 * and :Anz_Fasern_Frei are written into the stored text unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Windows.Forms;


namespace QuataNia
{
    public partial class LWLInfrastrukturEinrichten
    {
        /// <summary>
        /// Returns 21 statements in a fixed order: the 13 setting rows, then two service-tracing
        /// queries, three shortest-path queries, two patch-field export queries and one
        /// splice-module export query. The list is built fresh on each call. Only
        /// m_DBTabellenPraefix changes the generated text, because it fills every {0}. None of the
        /// statements ends with a semicolon: the short ones lose theirs in the split, and the long
        /// ones are written without one.
        /// </summary>
        private List<string> GibUDVAllgemeineParameter()
        {
            // Selects the parameter rows whose names start with one of the two prefixes that every
            // INSERT below uses ('Excel-Export' or 'LWL >').
            string strSql1 = string.Format(@"select * from T_Allgemeine_Parameter where name like 'Excel-Export%' or name like 'LWL >%'");

            // Collects the statements in the order they are added. The 13 short rows come first,
            // in the order they appear in the text block below.
            List<string> lstSQLStatements = new List<string>();


            // -------- EINsetzen in T_Allgemeine_Parameter -------

            foreach (string sSQLStatement in string.Format(@"
INSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('Excel-Export > Patchfelder > Anschlusstyp','1','Gibt an ob Felder mit gleichem Anschlusstyp zusammengefügt werden sollen');
INSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('Excel-Export > Patchfelder > Bündelfarbe','1','Gibt an ob Felder mit gleicher Bündelfarbe zusammengefügt werden sollen');
INSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('Excel-Export > Patchfelder > Dienst','0','Gibt an ob Felder mit gleichem Dienst zusammengefügt werden sollen');
INSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('Excel-Export > Patchfelder > Kabelnummer','1','Gibt an ob Felder mit gleicher Kabelnummer zusammengefügt werden sollen');
INSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('Excel-Export > Patchfelder > Pfad','Exporte\Patchfelder','Pfad in welchem die Exportdateien gespeichert werden sollen');
INSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('Excel-Export > Patchfelder > Ziel','0','Gibt an ob Felder mit gleichem Ziel zusammengefügt werden sollen');
INSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('Excel-Export > Spleißmodule > Bündelfarben','1','Gibt an ob Felder mit gleichen Bündelfarben zusammengefügt werden sollen');
INSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('Excel-Export > Spleißmodule > Bündelnummern','1','Gibt an ob Felder mit gleichen Bündelnnummern zusammengefügt werden sollen');
INSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('Excel-Export > Spleißmodule > Dienst','0','Gibt an ob Felder mit gleichem Dienst zusammengefügt werden sollen');
INSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('Excel-Export > Spleißmodule > Kabelnummern','1','Gibt an ob Felder mit gleichen Kabelnummern zusammengefügt werden sollen');
INSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('Excel-Export > Spleißmodule > Kassettennummern','1','Gibt an ob Felder mit gleichen Kassettennummern zusammengefügt werden sollen');
INSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('Excel-Export > Spleißmodule > Pfad','Exporte\Spleißmodule','Pfad in welchem die Exportdateien gespeichert werden sollen');
INSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('Excel-Export > Spleißmodule > Ziel','0','Gibt an ob Felder mit gleichem Ziel zusammengefügt werden sollen');
").Split(';'))
            {
                // Splitting on ';' yields one piece more than there are semicolons. For example,
                // 13 terminated INSERTs give 14 pieces, and the last piece is only the trailing
                // newline and spaces. This check drops that blank piece, so 13 statements remain.
                // The split works here only because none of these short values contains a
                // semicolon. That is why the long query statements below are added whole instead
                // of going through this loop.
                if (!string.IsNullOrWhiteSpace(sSQLStatement))
                {
                    // Trim strips the newline that each piece carries from the line break before
                    // its INSERT, along with any trailing spaces.
                    lstSQLStatements.Add(sSQLStatement.Trim());
                }
            }

            // -------- Dienste verfolgen ----------------------


            String strSQLDummy = String.Format(@"

INSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('LWL > Dienste verfolgen > 1. SQL: Dienste','/* Patchfelder */
SELECT 
 df.id_guid as id_dienst_faser,
 rsziel.id_faser_links as id_kabel_faser,
 rsziel.id_guid as id_steckplatz
  
FROM
 T{0}RANGIER_STECKPLAETZE rs
   
  -- Anschluss ist ein Dienst
  JOIN T{0}DIENSTE_FASERN df
   ON df.id_guid = rs.id_faser_links
  JOIN T{0}DIENSTE d
   ON d.id_guid = df.id_dienst  

  LEFT JOIN T{0}RANGIER_STECKPLATZ_VERB verb
   ON verb.ID_RANGIER_STECKPLATZ_VON = rs.id_guid

  LEFT JOIN T{0}RANGIER_STECKPLAETZE rsZiel
   ON rsZiel.id_guid = verb.ID_RANGIER_STECKPLATZ_NACH
  
  LEFT JOIN T{0}RANGIER_FELDER rfZiel
   ON rfZiel.id_guid = rsZiel.id_rangier_feld

WHERE
  rsziel.id_faser_links is not null
  AND d.ID_PROJEKT = ''^ID_PROJEKT''
  
  
UNION


/* Spleißmodule Anschluss links */
SELECT 
 df.id_guid as id_dienst_faser,
 rs.id_faser_rechts as id_kabel_faser,
 rs.id_guid as id_steckplatz
  
FROM
 T{0}RANGIER_STECKPLAETZE rs
   
  -- Anschluss ist ein Dienst
  JOIN T{0}DIENSTE_FASERN df
   ON df.id_guid = rs.id_faser_links
  JOIN T{0}DIENSTE d
   ON d.id_guid = df.id_dienst  


WHERE
  rs.id_faser_rechts is not null
  AND d.ID_PROJEKT = ''^ID_PROJEKT''
  
  
UNION


/* Spleißmodule Anschluss rechts */
SELECT 
 df.id_guid as id_dienst_faser,
 rs.id_faser_links as id_kabel_faser,
 rs.id_guid as id_steckplatz
  
FROM
 T{0}RANGIER_STECKPLAETZE rs
   
  -- Anschluss ist ein Dienst
  JOIN T{0}DIENSTE_FASERN df
   ON df.id_guid = rs.id_faser_rechts
  JOIN T{0}DIENSTE d
   ON d.id_guid = df.id_dienst  


WHERE
  rs.id_faser_links is not null  
  AND d.ID_PROJEKT = ''^ID_PROJEKT''

  
UNION


/* Steckkarte zwischen 2 Patchfeldern */

SELECT 
 df.id_guid as id_dienst_faser,
 rsVerbindung.id_faser_links as id_kabel_faser,
 rsVerbindung.id_guid as id_steckplatz
  
FROM
 T{0}RANGIER_STECKPLAETZE rsAnschluss
 
  -- Anschluss ist ein Dienst
  JOIN T{0}DIENSTE_FASERN df
   ON df.id_guid = rsAnschluss.id_faser_links
  JOIN T{0}DIENSTE d
   ON d.id_guid = df.id_dienst  
  
  /* Verbindungen des Steckplatzes des Patchfeldes */
  JOIN T{0}RANGIER_STECKPLATZ_VERB verb
   ON verb.ID_RANGIER_STECKPLATZ_VON = rsAnschluss.id_guid
   
  /* Verbindungen vom Patchfeld zur Steckkarte */
  JOIN T{0}RANGIER_STECKPLATZ_VERB Verb_PF_SK
   ON Verb_PF_SK.ID_RANGIER_STECKPLATZ_VON = verb.ID_RANGIER_STECKPLATZ_NACH 
   
   /* Verbindungen innerhalb Steckkarte */
  JOIN T{0}RANGIER_STECKPLATZ_VERB Verb_SK_SK
   ON Verb_SK_SK.ID_RANGIER_STECKPLATZ_VON = Verb_PF_SK.ID_RANGIER_STECKPLATZ_NACH    
   
  /* Steckplatz des Zielpatchfeldes */
  JOIN T{0}RANGIER_STECKPLAETZE rsVerbindung
   ON rsVerbindung.id_guid = Verb_SK_SK.ID_RANGIER_STECKPLATZ_NACH   
 
 
WHERE
 rsVerbindung.id_faser_links is not null
 AND d.ID_PROJEKT = ''^ID_PROJEKT''','liefert id_dienst_faser und id_kabel_faser = angeschlossenes Kabel')
 
", m_DBTabellenPraefix);

            // Stored query "1. SQL: Dienste" unions four ways a service fiber (T{0}DIENSTE_FASERN)
            // sits on a slot: on a patch field, through one connection to a target slot; on a
            // splice slot, on the left or on the right; and on a card between two patch fields,
            // through three chained T{0}RANGIER_STECKPLATZ_VERB hops. Each branch returns the
            // service fiber, the cable fiber reached and the slot, limited to services whose
            // project equals ^ID_PROJEKT. The doubled quotes store '^ID_PROJEKT' as a quoted
            // literal. UNION also removes duplicate rows that several branches produce.
            lstSQLStatements.Add(strSQLDummy);

            // Stored query "2. SQL: Faser verfolgen" finds, for one cable fiber bound to
            // :id_kabel_faser, the fibers reached from it in one step. It can take an
            // id_kabel_faser such as the ones the first query returns. Its branches mirror the
            // first query's slot shapes, but it starts from a cable fiber instead of a service
            // fiber.
            strSQLDummy = String.Format(@"

INSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('LWL > Dienste verfolgen > 2. SQL: Faser verfolgen','/* Patchfelder */
SELECT 
 rsVerbindung.id_faser_links as id_kabel_faser
  
FROM
 T{0}RANGIER_STECKPLAETZE rsAnschluss
  
  JOIN T{0}RANGIER_STECKPLATZ_VERB verb
   ON verb.ID_RANGIER_STECKPLATZ_VON = rsAnschluss.id_guid
   
  JOIN T{0}RANGIER_STECKPLAETZE rsVerbindung
   ON rsVerbindung.id_guid = verb.ID_RANGIER_STECKPLATZ_NACH

  -- muss Kabel und kein Dienst sein
  JOIN T{0}KABEL_FASERN kf
   ON kf.id_guid = rsVerbindung.id_faser_links
 
WHERE
 rsAnschluss.id_faser_links = :id_kabel_faser
 and rsVerbindung.id_faser_links is not null

UNION

/* Spleißmodule */

SELECT
 id_faser_rechts
FROM
 T{0}RANGIER_STECKPLAETZE 
WHERE
 id_faser_links = :id_kabel_faser
 AND id_faser_rechts is not null
 AND faser_verbunden <> ''0''

UNION

SELECT
 id_faser_links
FROM
 T{0}RANGIER_STECKPLAETZE 
WHERE
 id_faser_rechts = :id_kabel_faser
 AND id_faser_links is not null
 AND faser_verbunden <> ''0''


UNION


/* Steckkarte zwischen 2 Patchfeldern */

SELECT 
 rsVerbindung.id_faser_links as id_kabel_faser
  
FROM
 T{0}RANGIER_STECKPLAETZE rsAnschluss
  
  /* Verbindungen des Steckplatzes des Patchfeldes */
  JOIN T{0}RANGIER_STECKPLATZ_VERB verb
   ON verb.ID_RANGIER_STECKPLATZ_VON = rsAnschluss.id_guid
   
  /* Verbindungen vom Patchfeld zur Steckkarte */
  JOIN T{0}RANGIER_STECKPLATZ_VERB Verb_PF_SK
   ON Verb_PF_SK.ID_RANGIER_STECKPLATZ_VON = verb.ID_RANGIER_STECKPLATZ_NACH 
   
   /* Verbindungen innerhalb Steckkarte */
  JOIN T{0}RANGIER_STECKPLATZ_VERB Verb_SK_SK
   ON Verb_SK_SK.ID_RANGIER_STECKPLATZ_VON = Verb_PF_SK.ID_RANGIER_STECKPLATZ_NACH    
   
  /* Steckplatz des Zielpatchfeldes */
  JOIN T{0}RANGIER_STECKPLAETZE rsVerbindung
   ON rsVerbindung.id_guid = Verb_SK_SK.ID_RANGIER_STECKPLATZ_NACH   
   
  -- muss Kabel und kein Dienst sein
  JOIN T{0}KABEL_FASERN kf
   ON kf.id_guid = rsVerbindung.id_faser_links    
  

 
WHERE
 rsAnschluss.id_faser_links = :id_kabel_faser
 and rsVerbindung.id_faser_links is not null
','liefert zu id_kabel_faser das Id der über die Rangiereinheit angeschlossenen Faser')

", m_DBTabellenPraefix);

            // Rules in the second tracing query: the patch-field and card branches inner-join
            // T{0}KABEL_FASERN, so a target fiber that exists only as a service fiber is not
            // returned. The two splice branches follow the fiber in either direction, left to
            // right and right to left. They only do so when faser_verbunden is not '0'. A row
            // whose faser_verbunden is null also fails that comparison and is skipped.
            lstSQLStatements.Add(strSQLDummy);

            // -------- kürzester Pfad ----------------------     

            strSQLDummy = String.Format(@"

INSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('LWL > kürzester Pfad > 1. SQL: Kabel','WITH V_Kabel as
(
  SELECT 
    k.Nummer, 
  
    k.Id_Knoten_von,
  
    k.Id_Knoten_nach,
  
    k.Typ, 
    k.Laenge,
    k.Anz_Fasern,
    k.Hersteller,

    k.eigentuemer,
    
    (
      SELECT
       count(*)
      FROM
       T{0}DIENSTE_VERFOLGEN dv,
       T{0}KABEL_FASERN ekf
      WHERE
       dv.id_kabel_faser = ekf.id_guid
       and ekf.id_kabel =  k.id_guid
    ) as Anz_Fasern_Dienst,
    
    (
      SELECT
       count(*)
      FROM
       T{0}KABEL_FASERN ekf
      WHERE
       ekf.id_kabel = k.id_guid
       and ekf.defekt = ''1''
     ) as Anz_Fasern_Defekt,
  
    k.Bemerkungen, 
    k.ID_GUID 
  
  FROM 
    T{0}Kabel k
    
),

V_Kabel_Detail as
(

SELECT
    k.Nummer, 
  
    k.Id_Knoten_von,
  
    k.Id_Knoten_nach,
  
    k.Typ, 
    k.Laenge,
    k.Anz_Fasern,
    k.Hersteller,

    k.Eigentuemer,
    
    k.Anz_Fasern_Dienst,
    k.Anz_Fasern_Defekt, 
    
    k.Anz_Fasern - k.Anz_Fasern_Dienst - k.Anz_Fasern_Defekt as Anz_Fasern_Frei, 
    
    k.Bemerkungen,
  
    
    k.id_guid
FROM
 V_Kabel k
  
   
)


SELECT
    to_char(k.nummer) as Id_kabel, 
  
    to_char(kVon.Nummer) as id_knoten_von,
  
    to_char(kNach.Nummer) as id_knoten_nach,
  
    Laenge
    
    
FROM
  V_Kabel_Detail k
   LEFT JOIN T{0}KNOTEN kVon
    ON kVon.id_guid = k.id_knoten_von

   LEFT JOIN T{0}KNOTEN kNach
    ON kNach.id_guid = k.id_knoten_nach
    
  
WHERE
 Anz_Fasern_Frei >= :Anz_Fasern_Frei','Platzhalter: :Anz_Fasern_Frei')

", m_DBTabellenPraefix);

            // Free fibers per cable are total minus fibers in service minus defective fibers. For
            // example, 24 - 5 - 2 = 17. Only cables with at least :Anz_Fasern_Frei free fibers
            // are returned. A cable without a node at one end still appears, because the node
            // joins are LEFT JOINs. In that case the node number is null.
            lstSQLStatements.Add(strSQLDummy);

            // Stored query "2. SQL: Knoten" lists every node with a label of the form "Nummer -
            // Name (Typ)". The type text comes from T{0}Auswahlfelder under the topic 'Knoten >
            // Typ'. It is a LEFT JOIN, so a node without a matching type entry is still listed.
            // Id_Knoten is to_char of the node number. That is the same key the cable query
            // returns in id_knoten_von and id_knoten_nach, so nodes and cable edges line up. ORDER
            // BY 1 sorts by Nummer. The Bemerkungen column is stored as NULL.
            strSQLDummy = String.Format(@"

INSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('LWL > kürzester Pfad > 2. SQL: Knoten','SELECT 
  k.Nummer, 
  k.Name, 
  awTyp.Wert as Typ, 
  k.Nummer || '' - '' || k.Name || '' ('' || awTyp.Wert || '')'' as Bezeichner,
  to_char(k.Nummer) as Id_Knoten

FROM 
  T{0}KNOTEN k
   LEFT JOIN T{0}Auswahlfelder awTyp
    ON awTyp.Thema = ''Knoten > Typ''
     AND awTyp.Schluessel = k.Typ
     
ORDER BY
 1',NULL)

", m_DBTabellenPraefix);

            // Stored query "3. SQL: Ergebnisse" turns the rows of T{0}DIJKSTRA into a route table.
            // V_DIJKSTRA maps each step's node numbers back to node id_guid values by joining
            // T{0}Knoten on Nummer. The final select then joins the cables and adds fiber counts.
            // Like the cable query, it computes free fibers as total minus fibers in service minus
            // defective fibers.
            lstSQLStatements.Add(strSQLDummy);

            // The cable join accepts either direction, so a step from node A to node B matches a
            // cable stored as A→B or as B→A. When two cables connect the same pair of nodes, that
            // step produces one row per cable. The outer inner joins to T{0}Knoten drop any step
            // whose node number has no matching node, even though V_DIJKSTRA itself uses LEFT
            // JOINs. Rows come out in SortierIndex order.
            strSQLDummy = String.Format(@"

INSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('LWL > kürzester Pfad > 3. SQL: Ergebnisse','WITH V_Kabel as
(
  SELECT 
    k.Nummer, 
  
    k.Id_Knoten_von,
  
    k.Id_Knoten_nach,
  
    k.Typ, 
    k.Laenge,
    k.Anz_Fasern,
    k.Hersteller,

    k.eigentuemer,
    
    (
      SELECT
       count(*)
      FROM
       T{0}DIENSTE_VERFOLGEN dv,
       T{0}KABEL_FASERN ekf
      WHERE
       dv.id_kabel_faser = ekf.id_guid
       and ekf.id_kabel =  k.id_guid
    ) as Anz_Fasern_Dienst,
    
    (
      SELECT
       count(*)
      FROM
       T{0}KABEL_FASERN ekf
      WHERE
       ekf.id_kabel = k.id_guid
       and ekf.defekt = ''1''
     ) as Anz_Fasern_Defekt,
  
    k.Bemerkungen, 
    k.ID_GUID 
  
  FROM 
    T{0}Kabel k
    
),

V_Kabel_Detail as
(

SELECT
    k.Nummer, 
  
    k.Id_Knoten_von,
  
    k.Id_Knoten_nach,
  
    k.Typ, 
    k.Laenge,
    k.Anz_Fasern,
    k.Hersteller,

    k.Eigentuemer,
    
    k.Anz_Fasern_Dienst,
    k.Anz_Fasern_Defekt, 
    
    k.Anz_Fasern - k.Anz_Fasern_Dienst - k.Anz_Fasern_Defekt as Anz_Fasern_Frei,
    
    k.id_guid
    
FROM
 V_Kabel k
   
),

V_DIJKSTRA as
(
  SELECT
   dij.SortierIndex,
   kVon.id_guid as id_knoten_von,
   kNach.id_guid as id_knoten_nach
  
  FROM
   T{0}DIJKSTRA dij
    LEFT JOIN T{0}Knoten kVon
     ON kVon.Nummer = dij.id_knoten_von

    LEFT JOIN T{0}Knoten kNach
     ON kNach.Nummer = dij.id_knoten_nach
     
)



SELECT
    to_char(dij.SORTIERINDEX) as ""lfde. Nr"",
    kVon.Nummer || '' - '' || KVon.Name as ""von Knoten"",
    kNach.Nummer || '' - '' || KNach.Name as ""nach Knoten"",    
  
    to_char(k.Nummer) as Kabelnummer, 
    k.Typ as Kabeltyp, 
    k.Laenge as ""Kabellänge (m)"",
    to_char(Anz_Fasern_Frei) as ""Fasern frei"",
    to_char(Anz_Fasern) as ""Fasern gesamt"",
    to_char(Anz_Fasern_Dienst) as ""Fasern belegt"",
    to_char(Anz_Fasern_Defekt) as ""Fasern defekt"",
    
    concat_list
    ( CURSOR
       ( 
          SELECT 
            kf.Nummer   
          
          FROM 
            T{0}KABEL_FASERN kf
            
          WHERE
           kf.id_kabel = k.id_guid
           AND kf.defekt is null
           AND NOT EXISTS
           (
            SELECT
             1
            FROM 
             T{0}DIENSTE_VERFOLGEN dv
            WHERE
            dv.id_kabel_faser  = kf.id_guid
           )
       )
      ) AS ""Fasern verfügbar""   

    
FROM
 V_DIJKSTRA dij
  JOIN V_Kabel_Detail k
   ON 
    ( k.ID_KNOTEN_VON = dij.ID_KNOTEN_VON  AND  k.ID_KNOTEN_NACH = dij.ID_KNOTEN_NACH )
    OR
    ( k.ID_KNOTEN_VON = dij.ID_KNOTEN_NACH  AND  k.ID_KNOTEN_NACH = dij.ID_KNOTEN_VON )
    
  JOIN T{0}Knoten kVon
   ON kVon.id_guid = dij.ID_KNOTEN_VON
   
  JOIN T{0}Knoten kNach
   ON kNach.id_guid = dij.ID_KNOTEN_Nach   
    
ORDER BY
 dij.SORTIERINDEX',NULL)

", m_DBTabellenPraefix);

            // In the route table, the column "Fasern verfügbar" is concat_list over a cursor of
            // the cable's fiber numbers. It keeps only fibers whose defekt is null and that have
            // no row in T{0}DIENSTE_VERFOLGEN. So a fiber with any non-null defekt value, or one
            // already assigned to a tracked service, is left out of the list. The count columns
            // are turned into text with to_char before they are returned.
            lstSQLStatements.Add(strSQLDummy);

            // -------- Excel nach CSV Patchfelder ----------------------

            strSQLDummy = String.Format(@"

INSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('Excel-Export > Patchfelder > SQL','WITH V_KNOTEN_LINKS AS (
SELECT
s.ID_FASER_LINKS AS ID_FASER,
s.ID_RANGIER_FELD AS ID_RANGIER_FELD,
r.ID_KNOTEN,
kn.NAME AS KNOTEN,
TRIM(a.WERT || CASE WHEN kn.STRASSE IS NOT NULL THEN '' '' || kn.STRASSE || '' '' || kn.HAUSNUMMER ELSE '' '' || kn.ORTSTEIL END) AS KNOTEN_NAME_ALT,
TRIM(a.WERT || '' '' || kn.NAME) AS KNOTEN_NAME
FROM
T{0}RANGIER_STECKPLAETZE s
LEFT JOIN T{0}RANGIER_FELDER r ON r.ID_GUID = s.ID_RANGIER_FELD
LEFT JOIN T{0}KABEL_FASERN f ON f.ID_GUID = s.ID_FASER_LINKS
LEFT JOIN T{0}KABEL k ON k.ID_GUID = f.ID_KABEL
LEFT JOIN T{0}KNOTEN kn ON kn.ID_GUID = k.ID_KNOTEN_VON
LEFT JOIN T{0}AUSWAHLFELDER a ON a.SCHLUESSEL = kn.TYP AND a.THEMA = ''Knoten > Typ''
WHERE
r.ID_KNOTEN <> kn.ID_GUID
UNION
SELECT
s.ID_FASER_LINKS AS ID_FASER,
s.ID_RANGIER_FELD AS ID_RANGIER_FELD,
r.ID_KNOTEN,
kn.NAME AS KNOTEN,
TRIM(a.WERT || CASE WHEN kn.STRASSE IS NOT NULL THEN '' '' || kn.STRASSE || '' '' || kn.HAUSNUMMER ELSE '' '' || kn.ORTSTEIL END) AS KNOTEN_NAME_ALT,
TRIM(a.WERT || '' '' || kn.NAME) AS KNOTEN_NAME
FROM
T{0}RANGIER_STECKPLAETZE s
LEFT JOIN T{0}RANGIER_FELDER r ON r.ID_GUID = s.ID_RANGIER_FELD
LEFT JOIN T{0}KABEL_FASERN f ON f.ID_GUID = s.ID_FASER_LINKS
LEFT JOIN T{0}KABEL k ON k.ID_GUID = f.ID_KABEL
LEFT JOIN T{0}KNOTEN kn ON kn.ID_GUID = k.ID_KNOTEN_NACH
LEFT JOIN T{0}AUSWAHLFELDER a ON a.SCHLUESSEL = kn.TYP AND a.THEMA = ''Knoten > Typ''
WHERE
r.ID_KNOTEN <> kn.ID_GUID
),
V_KNOTEN_RECHTS AS (
SELECT
s.ID_FASER_RECHTS AS ID_FASER,
s.ID_RANGIER_FELD AS ID_RANGIER_FELD,
r.ID_KNOTEN,
kn.NAME AS KNOTEN,
TRIM(a.WERT || CASE WHEN kn.STRASSE IS NOT NULL THEN '' '' || kn.STRASSE || '' '' || kn.HAUSNUMMER ELSE '' '' || kn.ORTSTEIL END) AS KNOTEN_NAME_ALT,
TRIM(a.WERT || '' '' || kn.NAME) AS KNOTEN_NAME
FROM
T{0}RANGIER_STECKPLAETZE s
LEFT JOIN T{0}RANGIER_FELDER r ON r.ID_GUID = s.ID_RANGIER_FELD
LEFT JOIN T{0}KABEL_FASERN f ON f.ID_GUID = s.ID_FASER_RECHTS
LEFT JOIN T{0}KABEL k ON k.ID_GUID = f.ID_KABEL
LEFT JOIN T{0}KNOTEN kn ON kn.ID_GUID = k.ID_KNOTEN_VON
LEFT JOIN T{0}AUSWAHLFELDER a ON a.SCHLUESSEL = kn.TYP AND a.THEMA = ''Knoten > Typ''
WHERE
r.ID_KNOTEN <> kn.ID_GUID
UNION
SELECT
s.ID_FASER_RECHTS AS ID_FASER,
s.ID_RANGIER_FELD AS ID_RANGIER_FELD,
r.ID_KNOTEN,
kn.NAME AS KNOTEN,
TRIM(a.WERT || CASE WHEN kn.STRASSE IS NOT NULL THEN '' '' || kn.STRASSE || '' '' || kn.HAUSNUMMER ELSE '' '' || kn.ORTSTEIL END) AS KNOTEN_NAME_ALT,
TRIM(a.WERT || '' '' || kn.NAME) AS KNOTEN_NAME
FROM
T{0}RANGIER_STECKPLAETZE s
LEFT JOIN T{0}RANGIER_FELDER r ON r.ID_GUID = s.ID_RANGIER_FELD
LEFT JOIN T{0}KABEL_FASERN f ON f.ID_GUID = s.ID_FASER_RECHTS
LEFT JOIN T{0}KABEL k ON k.ID_GUID = f.ID_KABEL
LEFT JOIN T{0}KNOTEN kn ON kn.ID_GUID = k.ID_KNOTEN_NACH
LEFT JOIN T{0}AUSWAHLFELDER a ON a.SCHLUESSEL = kn.TYP AND a.THEMA = ''Knoten > Typ''
WHERE
r.ID_KNOTEN <> kn.ID_GUID
),
V_KNOTEN_BEZ AS (
SELECT
  
  TRIM(a.WERT || '' '' || k.NUMMER) AS KNOTEN_BEZEICHNUNG,
  TRIM(CASE WHEN k.ORTSTEIL IS NOT NULL THEN '' '' || k.ORTSTEIL ELSE NULL END || CASE WHEN k.STRASSE IS NOT NULL THEN '' '' || k.STRASSE ELSE NULL END || CASE WHEN k.HAUSNUMMER IS NOT NULL THEN '' '' || k.HAUSNUMMER ELSE NULL END) AS KNOTEN_ORT,
  f.ID_GUID
FROM
  T{0}RANGIER_FELDER f
  LEFT JOIN T{0}KNOTEN k ON k.ID_GUID = f.ID_KNOTEN
  LEFT JOIN t{0}auswahlfelder A ON A.schluessel = K.typ AND A.thema = ''Knoten > Typ''
), v_fasern AS
(
  SELECT 
   dv.ID_KABEL_FASER,
   df.id_guid as id_dienst_faser
  FROM
  T{0}DIENSTE_FASERN df
   JOIN t{0}dienste_verfolgen DV
    ON DV.id_dienst_faser = df.id_guid 
), v_kunde AS 
( 
  SELECT
    kn.ortsteil || '', '' || kn.strasse  || '', '' || kn.hausnummer  || ''; Pigtail: '' || rs.nummer AS endknoten, 
    v_fasern.id_dienst_faser AS id_dienst_faser 
  FROM
  T{0}KNOTEN kn
    JOIN T{0}RANGIER_FELDER rf
     ON rf.id_knoten = kn.id_guid
    JOIN t{0}rangier_steckplaetze  rs
     ON rs.id_rangier_feld = rf.id_guid 
    JOIN v_fasern 
     ON rs.id_faser_links = v_fasern.id_kabel_faser 
        OR 
        rs.id_faser_rechts = v_fasern.id_kabel_faser 
  WHERE
  kn.typ = 5 /* Kunde */ 
)

SELECT
  (SELECT KNOTEN_NAME FROM V_KNOTEN_LINKS WHERE ID_FASER = rs.ID_FASER_LINKS AND ID_RANGIER_FELD = rs.ID_RANGIER_FELD) AS ANSCHLUSS_FASERN_LINKS,
  -- Typ des Anschlusses: Dienst oder Kabel
  CASE
   WHEN k.nummer IS NOT NULL THEN ''Kabel''
   WHEN d.Nummer IS NOT NULL THEN ''Dienst''
   ELSE NULL
  END Anschluss_Typ, 
  
    -- Nummer des Anschlusses: DienstNr oder KabelNr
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
  
    -- Bündelfarbe des Anschlusses
  CASE
   WHEN k.nummer IS NOT NULL THEN fcb.farbe
   ELSE NULL
  END Anschluss_Buendel_Farbe,
  
    -- Fasernummer des Anschlusses
  CASE
   WHEN k.nummer IS NOT NULL THEN f.Nummer
   WHEN d.Nummer IS NOT NULL THEN df.Nummer
   ELSE NULL
  END Anschluss_Faser,   
  
  -- Faserfarbe des Anschlusses
  CASE
   WHEN k.nummer IS NOT NULL THEN fcf.farbe
   ELSE NULL
  END Anschluss_Faser_Farbe,    
  rs.NUMMER AS Verb_Nummer,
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
       T{0}RANGIER_STECKPLATZ_VERB v
        -- korrespondierender Steckplatz
        LEFT JOIN T{0}RANGIER_STECKPLAETZE rsZiel
         ON rsZiel.id_guid = v.ID_RANGIER_STECKPLATZ_NACH
        LEFT JOIN T{0}RANGIER_FELDER rfZiel
         ON rfZiel.id_guid = rsZiel.id_rangier_feld
        LEFT JOIN T{0}Auswahlfelder aw
         ON aw.Thema = ''Rangierfeld > Typ''
          AND aw.Schluessel = rfZiel.Typ
         
      WHERE
       v.ID_RANGIER_STECKPLATZ_VON = rs.id_guid
       
      ORDER BY
       rfZiel.Name, rsZiel.Nummer
     )
   ) as Verb_Steckplaetze,
  
  /* nuevo no viejo 
  edf.id_guid AS id_dienst_faser, */
  vk.endknoten AS dienst,   
  
  (SELECT b.KNOTEN_BEZEICHNUNG FROM V_KNOTEN_BEZ b WHERE b.ID_GUID = rf.ID_GUID) AS KNOTEN_BEZEICHNUNG,
  (SELECT b.KNOTEN_ORT FROM V_KNOTEN_BEZ b WHERE b.ID_GUID = rf.ID_GUID) AS KNOTEN_ORT,
  rf.NAME AS MODUL_NAME

FROM
T{0}RANGIER_STECKPLAETZE rs
  JOIN T{0}RANGIER_FELDER rf
    ON rf.id_guid = rs.id_rangier_feld

  -- falls Anschluss ein Kabel ist
  LEFT JOIN T{0}KABEL_FASERN f
   ON f.id_guid = rs.id_faser_links
  LEFT JOIN T{0}KABEL k
   ON k.id_guid = f.id_kabel
  -- Farben
  LEFT JOIN T{0}Vwg_Farbcode fcb
   ON fcb.fasernummer = LWL_Buendel_Nummer(f.Nummer)
  LEFT JOIN T{0}Vwg_Farbcode fcf
   ON fcf.fasernummer = LWL_Faser_Index(f.Nummer)   
   
   
  -- falls Anschluss ein Dienst ist
  LEFT JOIN T{0}DIENSTE_FASERN df
   ON df.id_guid = rs.id_faser_links
  LEFT JOIN T{0}DIENSTE d
   ON d.id_guid = df.id_dienst
   
  -- Ergebnisse
  LEFT JOIN T{0}DIENSTE_VERFOLGEN dv
   ON dv.id_kabel_faser = f.id_guid
  LEFT JOIN T{0}DIENSTE_FASERN edf
   ON edf.id_guid = dv.id_dienst_faser
  LEFT JOIN T{0}DIENSTE ed
   ON ed.id_guid = edf.id_dienst

  LEFT JOIN v_kunde vk 
    ON edf.id_guid = vk.id_dienst_faser 
   
WHERE
1 = 1
 AND rs.ID_RANGIER_FELD in ( ^MutterId )

ORDER BY
5 NULLS LAST,
7 NULLS LAST
','SQL für die Sonderfunktion zum Export der Patchfeld Verbindungen')

", m_DBTabellenPraefix);

            // The patch-field export query, stored as "Excel-Export > Patchfelder > SQL", returns
            // one row per slot in the fields listed in ^MutterId. V_KNOTEN_LINKS looks up both
            // ends of the cable on the slot's left fiber. It keeps only the end whose node is not
            // the patch field's own node, so a cable from A to B on a field at A yields B. That
            // comparison also drops ends with no node, because comparing with null is never true.
            // In the CASE columns, a cable wins over a service.
            lstSQLStatements.Add(strSQLDummy);

            // A second patch-field export query, stored under its own parameter name, with the
            // same node lookups, connection columns, ^MutterId filter and sort order as the one
            // above. It has no v_fasern or v_kunde. Instead, Dienst is built from the traced
            // service itself: "Nummer - Name,  Faser n" when a T{0}DIENSTE_VERFOLGEN row links the
            // slot's left cable fiber to a service. Otherwise Dienst is NULL.
            strSQLDummy = String.Format(@"

INSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('Excel-Export > Patchfelder > SQL_original','WITH V_KNOTEN_LINKS AS (
SELECT
s.ID_FASER_LINKS AS ID_FASER,
s.ID_RANGIER_FELD AS ID_RANGIER_FELD,
r.ID_KNOTEN,
kn.NAME AS KNOTEN,
TRIM(a.WERT || CASE WHEN kn.STRASSE IS NOT NULL THEN '' '' || kn.STRASSE || '' '' || kn.HAUSNUMMER ELSE '' '' || kn.ORTSTEIL END) AS KNOTEN_NAME_ALT,
TRIM(a.WERT || '' '' || kn.NAME) AS KNOTEN_NAME
FROM
T{0}RANGIER_STECKPLAETZE s
LEFT JOIN T{0}RANGIER_FELDER r ON r.ID_GUID = s.ID_RANGIER_FELD
LEFT JOIN T{0}KABEL_FASERN f ON f.ID_GUID = s.ID_FASER_LINKS
LEFT JOIN T{0}KABEL k ON k.ID_GUID = f.ID_KABEL
LEFT JOIN T{0}KNOTEN kn ON kn.ID_GUID = k.ID_KNOTEN_VON
LEFT JOIN T{0}AUSWAHLFELDER a ON a.SCHLUESSEL = kn.TYP AND a.THEMA = ''Knoten > Typ''
WHERE
r.ID_KNOTEN <> kn.ID_GUID

UNION

SELECT
s.ID_FASER_LINKS AS ID_FASER,
s.ID_RANGIER_FELD AS ID_RANGIER_FELD,
r.ID_KNOTEN,
kn.NAME AS KNOTEN,
TRIM(a.WERT || CASE WHEN kn.STRASSE IS NOT NULL THEN '' '' || kn.STRASSE || '' '' || kn.HAUSNUMMER ELSE '' '' || kn.ORTSTEIL END) AS KNOTEN_NAME_ALT,
TRIM(a.WERT || '' '' || kn.NAME) AS KNOTEN_NAME
FROM
T{0}RANGIER_STECKPLAETZE s
LEFT JOIN T{0}RANGIER_FELDER r ON r.ID_GUID = s.ID_RANGIER_FELD
LEFT JOIN T{0}KABEL_FASERN f ON f.ID_GUID = s.ID_FASER_LINKS
LEFT JOIN T{0}KABEL k ON k.ID_GUID = f.ID_KABEL
LEFT JOIN T{0}KNOTEN kn ON kn.ID_GUID = k.ID_KNOTEN_NACH
LEFT JOIN T{0}AUSWAHLFELDER a ON a.SCHLUESSEL = kn.TYP AND a.THEMA = ''Knoten > Typ''
WHERE
r.ID_KNOTEN <> kn.ID_GUID
),



V_KNOTEN_RECHTS AS (
SELECT
s.ID_FASER_RECHTS AS ID_FASER,
s.ID_RANGIER_FELD AS ID_RANGIER_FELD,
r.ID_KNOTEN,
kn.NAME AS KNOTEN,
TRIM(a.WERT || CASE WHEN kn.STRASSE IS NOT NULL THEN '' '' || kn.STRASSE || '' '' || kn.HAUSNUMMER ELSE '' '' || kn.ORTSTEIL END) AS KNOTEN_NAME_ALT,
TRIM(a.WERT || '' '' || kn.NAME) AS KNOTEN_NAME
FROM
T{0}RANGIER_STECKPLAETZE s
LEFT JOIN T{0}RANGIER_FELDER r ON r.ID_GUID = s.ID_RANGIER_FELD
LEFT JOIN T{0}KABEL_FASERN f ON f.ID_GUID = s.ID_FASER_RECHTS
LEFT JOIN T{0}KABEL k ON k.ID_GUID = f.ID_KABEL
LEFT JOIN T{0}KNOTEN kn ON kn.ID_GUID = k.ID_KNOTEN_VON
LEFT JOIN T{0}AUSWAHLFELDER a ON a.SCHLUESSEL = kn.TYP AND a.THEMA = ''Knoten > Typ''
WHERE
r.ID_KNOTEN <> kn.ID_GUID

UNION

SELECT
s.ID_FASER_RECHTS AS ID_FASER,
s.ID_RANGIER_FELD AS ID_RANGIER_FELD,
r.ID_KNOTEN,
kn.NAME AS KNOTEN,
TRIM(a.WERT || CASE WHEN kn.STRASSE IS NOT NULL THEN '' '' || kn.STRASSE || '' '' || kn.HAUSNUMMER ELSE '' '' || kn.ORTSTEIL END) AS KNOTEN_NAME_ALT,
TRIM(a.WERT || '' '' || kn.NAME) AS KNOTEN_NAME
FROM
T{0}RANGIER_STECKPLAETZE s
LEFT JOIN T{0}RANGIER_FELDER r ON r.ID_GUID = s.ID_RANGIER_FELD
LEFT JOIN T{0}KABEL_FASERN f ON f.ID_GUID = s.ID_FASER_RECHTS
LEFT JOIN T{0}KABEL k ON k.ID_GUID = f.ID_KABEL
LEFT JOIN T{0}KNOTEN kn ON kn.ID_GUID = k.ID_KNOTEN_NACH
LEFT JOIN T{0}AUSWAHLFELDER a ON a.SCHLUESSEL = kn.TYP AND a.THEMA = ''Knoten > Typ''
WHERE
r.ID_KNOTEN <> kn.ID_GUID
),



V_KNOTEN_BEZ AS (
SELECT
  
  TRIM(a.WERT || '' '' || k.NUMMER) AS KNOTEN_BEZEICHNUNG,
  TRIM(CASE WHEN k.ORTSTEIL IS NOT NULL THEN '' '' || k.ORTSTEIL ELSE NULL END || CASE WHEN k.STRASSE IS NOT NULL THEN '' '' || k.STRASSE ELSE NULL END || CASE WHEN k.HAUSNUMMER IS NOT NULL THEN '' '' || k.HAUSNUMMER ELSE NULL END) AS KNOTEN_ORT,
  f.ID_GUID
FROM
  T{0}RANGIER_FELDER f
  LEFT JOIN T{0}KNOTEN k ON k.ID_GUID = f.ID_KNOTEN
  LEFT JOIN T{0}AUSWAHLFELDER a ON a.SCHLUESSEL = k.TYP AND a.THEMA = ''Knoten > Typ''
)




SELECT
  (SELECT KNOTEN_NAME FROM V_KNOTEN_LINKS WHERE ID_FASER = rs.ID_FASER_LINKS AND ID_RANGIER_FELD = rs.ID_RANGIER_FELD) AS ANSCHLUSS_FASERN_LINKS,

  -- Typ des Anschlusses: Dienst oder Kabel
  CASE
   WHEN k.nummer IS NOT NULL THEN ''Kabel''
   WHEN d.Nummer IS NOT NULL THEN ''Dienst''
   ELSE NULL
  END Anschluss_Typ, 
  
    -- Nummer des Anschlusses: DienstNr oder KabelNr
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
  
    -- Bündelfarbe des Anschlusses
  CASE
   WHEN k.nummer IS NOT NULL THEN fcb.farbe
   ELSE NULL
  END Anschluss_Buendel_Farbe,
  
    -- Fasernummer des Anschlusses
  CASE
   WHEN k.nummer IS NOT NULL THEN f.Nummer
   WHEN d.Nummer IS NOT NULL THEN df.Nummer
   ELSE NULL
  END Anschluss_Faser,   
  
  -- Faserfarbe des Anschlusses
  CASE
   WHEN k.nummer IS NOT NULL THEN fcf.farbe
   ELSE NULL
  END Anschluss_Faser_Farbe,    

  rs.NUMMER AS Verb_Nummer,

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
       T{0}RANGIER_STECKPLATZ_VERB v
        -- korrespondierender Steckplatz
        LEFT JOIN T{0}RANGIER_STECKPLAETZE rsZiel
         ON rsZiel.id_guid = v.ID_RANGIER_STECKPLATZ_NACH
        LEFT JOIN T{0}RANGIER_FELDER rfZiel
         ON rfZiel.id_guid = rsZiel.id_rangier_feld
        LEFT JOIN T{0}Auswahlfelder aw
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
  
  
  (SELECT b.KNOTEN_BEZEICHNUNG FROM V_KNOTEN_BEZ b WHERE b.ID_GUID = rf.ID_GUID) AS KNOTEN_BEZEICHNUNG,
  (SELECT b.KNOTEN_ORT FROM V_KNOTEN_BEZ b WHERE b.ID_GUID = rf.ID_GUID) AS KNOTEN_ORT,
  rf.NAME AS MODUL_NAME


FROM
 T{0}RANGIER_STECKPLAETZE rs
  JOIN T{0}RANGIER_FELDER rf
    ON rf.id_guid = rs.id_rangier_feld

 
  -- falls Anschluss ein Kabel ist
  LEFT JOIN T{0}KABEL_FASERN f
   ON f.id_guid = rs.id_faser_links
  LEFT JOIN T{0}KABEL k
   ON k.id_guid = f.id_kabel
  -- Farben
  LEFT JOIN T{0}Vwg_Farbcode fcb
   ON fcb.fasernummer = LWL_Buendel_Nummer(f.Nummer)

  LEFT JOIN T{0}Vwg_Farbcode fcf
   ON fcf.fasernummer = LWL_Faser_Index(f.Nummer)   
   
   
  -- falls Anschluss ein Dienst ist
  LEFT JOIN T{0}DIENSTE_FASERN df
   ON df.id_guid = rs.id_faser_links
  LEFT JOIN T{0}DIENSTE d
   ON d.id_guid = df.id_dienst

   
  -- Ergebnisse
  LEFT JOIN T{0}DIENSTE_VERFOLGEN dv
   ON dv.id_kabel_faser = f.id_guid
  LEFT JOIN T{0}DIENSTE_FASERN edf
   ON edf.id_guid = dv.id_dienst_faser
  LEFT JOIN T{0}DIENSTE ed
   ON ed.id_guid = edf.id_dienst



   
WHERE
 1 = 1
 AND rs.ID_RANGIER_FELD in ( ^MutterId )
 
ORDER BY
 5 NULLS LAST,
 7 NULLS LAST','SQL für die Sonderfunktion zum Export der Patchfeld Verbindungen')

", m_DBTabellenPraefix);

            // In both patch-field queries, the color columns join T{0}Vwg_Farbcode twice. The
            // bundle color matches LWL_Buendel_Nummer of the fiber number, and the fiber color
            // matches LWL_Faser_Index of it. Both are only shown when the left connection is a
            // cable. For a service connection, the fiber number comes from the service fiber, and
            // both color columns stay NULL.
            lstSQLStatements.Add(strSQLDummy);

            // -------- Excel nach CSV Spleißmodul ----------------------

            strSQLDummy = String.Format(@"

INSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('Excel-Export > Spleißmodule > SQL','WITH V_KNOTEN_LINKS AS (
SELECT
s.ID_FASER_LINKS AS ID_FASER,
s.ID_RANGIER_FELD AS ID_RANGIER_FELD,
r.ID_KNOTEN,
kn.NAME AS KNOTEN_NAME_ALT,
CASE
  WHEN a.WERT = ''Kunde'' THEN kn.NAME
  ELSE kn.NAME /*TRIM(a.WERT || CASE WHEN kn.STRASSE IS NOT NULL THEN '' '' || kn.STRASSE || '' '' || kn.HAUSNUMMER ELSE '' '' || kn.ORTSTEIL END)*/
END AS KNOTEN_NAME
FROM
T{0}RANGIER_STECKPLAETZE s
LEFT JOIN T{0}RANGIER_FELDER r ON r.ID_GUID = s.ID_RANGIER_FELD
LEFT JOIN T{0}KABEL_FASERN f ON f.ID_GUID = s.ID_FASER_LINKS
LEFT JOIN T{0}KABEL k ON k.ID_GUID = f.ID_KABEL
LEFT JOIN T{0}KNOTEN kn ON kn.ID_GUID = k.ID_KNOTEN_VON
LEFT JOIN T{0}AUSWAHLFELDER a ON a.SCHLUESSEL = kn.TYP AND a.THEMA = ''Knoten > Typ''
WHERE
r.ID_KNOTEN <> kn.ID_GUID

UNION

SELECT
s.ID_FASER_LINKS AS ID_FASER,
s.ID_RANGIER_FELD AS ID_RANGIER_FELD,
r.ID_KNOTEN,
kn.NAME AS KNOTEN_NAME_ALT,
CASE
  WHEN a.WERT = ''Kunde'' THEN kn.NAME
  ELSE kn.NAME /*TRIM(a.WERT || CASE WHEN kn.STRASSE IS NOT NULL THEN '' '' || kn.STRASSE || '' '' || kn.HAUSNUMMER ELSE '' '' || kn.ORTSTEIL END)*/
END AS KNOTEN_NAME
FROM
T{0}RANGIER_STECKPLAETZE s
LEFT JOIN T{0}RANGIER_FELDER r ON r.ID_GUID = s.ID_RANGIER_FELD
LEFT JOIN T{0}KABEL_FASERN f ON f.ID_GUID = s.ID_FASER_LINKS
LEFT JOIN T{0}KABEL k ON k.ID_GUID = f.ID_KABEL
LEFT JOIN T{0}KNOTEN kn ON kn.ID_GUID = k.ID_KNOTEN_NACH
LEFT JOIN T{0}AUSWAHLFELDER a ON a.SCHLUESSEL = kn.TYP AND a.THEMA = ''Knoten > Typ''
WHERE
r.ID_KNOTEN <> kn.ID_GUID
),



V_KNOTEN_RECHTS AS (
SELECT
s.ID_FASER_RECHTS AS ID_FASER,
s.ID_RANGIER_FELD AS ID_RANGIER_FELD,
r.ID_KNOTEN,
kn.NAME AS KNOTEN_NAME_ALT,
CASE
  WHEN a.WERT = ''Kunde'' THEN kn.NAME
  ELSE kn.NAME /*TRIM(a.WERT || CASE WHEN kn.STRASSE IS NOT NULL THEN '' '' || kn.STRASSE || '' '' || kn.HAUSNUMMER ELSE '' '' || kn.ORTSTEIL END)*/
END AS KNOTEN_NAME
FROM
T{0}RANGIER_STECKPLAETZE s
LEFT JOIN T{0}RANGIER_FELDER r ON r.ID_GUID = s.ID_RANGIER_FELD
LEFT JOIN T{0}KABEL_FASERN f ON f.ID_GUID = s.ID_FASER_RECHTS
LEFT JOIN T{0}KABEL k ON k.ID_GUID = f.ID_KABEL
LEFT JOIN T{0}KNOTEN kn ON kn.ID_GUID = k.ID_KNOTEN_VON
LEFT JOIN T{0}AUSWAHLFELDER a ON a.SCHLUESSEL = kn.TYP AND a.THEMA = ''Knoten > Typ''
WHERE
r.ID_KNOTEN <> kn.ID_GUID

UNION

SELECT
s.ID_FASER_RECHTS AS ID_FASER,
s.ID_RANGIER_FELD AS ID_RANGIER_FELD,
r.ID_KNOTEN,
kn.NAME AS KNOTEN_NAME_ALT,
CASE
  WHEN a.WERT = ''Kunde'' THEN kn.NAME
  ELSE kn.NAME /*TRIM(a.WERT || CASE WHEN kn.STRASSE IS NOT NULL THEN '' '' || kn.STRASSE || '' '' || kn.HAUSNUMMER ELSE '' '' || kn.ORTSTEIL END)*/
END AS KNOTEN_NAME
FROM
T{0}RANGIER_STECKPLAETZE s
LEFT JOIN T{0}RANGIER_FELDER r ON r.ID_GUID = s.ID_RANGIER_FELD
LEFT JOIN T{0}KABEL_FASERN f ON f.ID_GUID = s.ID_FASER_RECHTS
LEFT JOIN T{0}KABEL k ON k.ID_GUID = f.ID_KABEL
LEFT JOIN T{0}KNOTEN kn ON kn.ID_GUID = k.ID_KNOTEN_NACH
LEFT JOIN T{0}AUSWAHLFELDER a ON a.SCHLUESSEL = kn.TYP AND a.THEMA = ''Knoten > Typ''
WHERE
r.ID_KNOTEN <> kn.ID_GUID
),



V_KNOTEN_BEZ AS (
SELECT
  
  TRIM(a.WERT || '' '' || k.NUMMER) AS KNOTEN_BEZEICHNUNG,
  TRIM(CASE WHEN k.ORTSTEIL IS NOT NULL THEN '' '' || k.ORTSTEIL ELSE NULL END || CASE WHEN k.STRASSE IS NOT NULL THEN '' '' || k.STRASSE ELSE NULL END || CASE WHEN k.HAUSNUMMER IS NOT NULL THEN '' '' || k.HAUSNUMMER ELSE NULL END) AS KNOTEN_ORT,
  f.ID_GUID
FROM
  T{0}RANGIER_FELDER f
  LEFT JOIN T{0}KNOTEN k ON k.ID_GUID = f.ID_KNOTEN
  LEFT JOIN T{0}AUSWAHLFELDER a ON a.SCHLUESSEL = k.TYP AND a.THEMA = ''Knoten > Typ''
)




SELECT
  (SELECT KNOTEN_NAME FROM V_KNOTEN_LINKS WHERE ID_FASER = rs.ID_FASER_LINKS AND ID_RANGIER_FELD = rs.ID_RANGIER_FELD) AS FASERN_LINKS,

  -- Nummer des linken Anschlusses: DienstNr oder KabelNr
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

  -- Bündelnummer des linken Anschlusses
  CASE
   WHEN kl.nummer IS NOT NULL THEN fcbl.fasernummer
   ELSE NULL
  END Anschluss_links_Buendel_Nr,

  -- Bündelfarbe des linken Anschlusses
  CASE
   WHEN kl.nummer IS NOT NULL THEN fcbl.farbe
   ELSE NULL
  END Anschluss_links_Buendel_Farbe,

  -- Fasernummer des linken Anschlusses
  CASE
   WHEN kl.nummer IS NOT NULL THEN fl.Nummer
   WHEN dl.Nummer IS NOT NULL THEN dfl.Nummer
   ELSE NULL
  END Anschluss_links_Faser,   


  /* Kassettennummer, wenn KEINE Durchschleifung */
  CASE
   WHEN (SELECT NAME FROM T{0}PROJEKTE WHERE ID_GUID = (SELECT ID_PROJEKT FROM T{0}KNOTEN WHERE ID_GUID = (SELECT ID_KNOTEN FROM T{0}RANGIER_FELDER WHERE ID_GUID = ^MutterId))) = ''Dummy'' THEN 
     CASE WHEN Faser_verbunden = 2 THEN NULL ELSE LWL_Buendel_Nummer( rs.Nummer ) END
   ELSE NR_KASSETTE
  END NR_KASSETTE,
  
    /* Kassettenfasernummer, wenn KEINE Durchschleifung */
   CASE
   WHEN (SELECT NAME FROM T{0}PROJEKTE WHERE ID_GUID = (SELECT ID_PROJEKT FROM T{0}KNOTEN WHERE ID_GUID = (SELECT ID_KNOTEN FROM T{0}RANGIER_FELDER WHERE ID_GUID = ^MutterId))) = ''Dummy'' THEN 
     CASE WHEN Faser_verbunden = 2 THEN NULL ELSE LWL_Faser_Index( rs.Nummer ) END
   ELSE NR_KASSETTE_FASER
  END NR_KASSETTE_FASER,

  CASE
   WHEN Faser_verbunden = 1 THEN ''J''
   WHEN Faser_verbunden = 2 THEN ''D''
   ELSE ''N''
  END SPLEISS,
  
  -- Fasernummer des rechten Anschlusses
  CASE
   WHEN kr.nummer IS NOT NULL THEN fr.Nummer
   WHEN dr.Nummer IS NOT NULL THEN dfr.Nummer
   ELSE NULL
  END Anschluss_rechts_Faser,   
  
  -- Bündelnummer des rechten Anschlusses
  CASE
   WHEN kr.nummer IS NOT NULL THEN fcbr.fasernummer
   ELSE NULL
  END Anschluss_rechts_Buendel_Nr,

  -- Bündelfarbe des rechten Anschlusses
  CASE
   WHEN kr.nummer IS NOT NULL THEN fcbr.farbe
   ELSE NULL
  END Anschluss_rechts_Buendel_Farbe,    

  -- Nummer des rechten Anschlusses: DienstNr oder KabelNr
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


  (SELECT KNOTEN_NAME FROM V_KNOTEN_RECHTS WHERE ID_FASER = rs.ID_FASER_RECHTS AND ID_RANGIER_FELD = rs.ID_RANGIER_FELD) AS FASERN_RECHTS,

  CASE
   WHEN ed.Nummer IS NULL THEN NULL 
   ELSE ed.Nummer || '' - '' || ed.Name || '',  Faser '' || edf.Nummer
  END Dienst,

  (SELECT b.KNOTEN_BEZEICHNUNG FROM V_KNOTEN_BEZ b WHERE b.ID_GUID = rf.ID_GUID) AS KNOTEN_BEZEICHNUNG,
  (SELECT b.KNOTEN_ORT FROM V_KNOTEN_BEZ b WHERE b.ID_GUID = rf.ID_GUID) AS KNOTEN_ORT,
  rf.NAME AS MODUL_NAME

  /*
  rs.ID_RANGIER_FELD,
  rs.ID_GUID
  */
FROM
 T{0}RANGIER_STECKPLAETZE rs
  JOIN T{0}RANGIER_FELDER rf
    ON rf.id_guid = rs.id_rangier_feld

  /* --- Anschluss links  --- */
  -- falls Anschluss links ein Kabel ist
  LEFT JOIN T{0}KABEL_FASERN fl
   ON fl.id_guid = rs.id_faser_links
  LEFT JOIN T{0}KABEL kl
   ON kl.id_guid = fl.id_kabel
  -- Farben
  LEFT JOIN T{0}Vwg_Farbcode fcbl
   ON fcbl.fasernummer = LWL_Buendel_Nummer(fl.Nummer)

  LEFT JOIN T{0}Vwg_Farbcode fcfl
   ON fcfl.fasernummer = LWL_Faser_Index(fl.Nummer)   
   
  -- falls Anschluss links ein Dienst ist
  LEFT JOIN T{0}DIENSTE_FASERN dfl
   ON dfl.id_guid = rs.id_faser_links
  LEFT JOIN T{0}DIENSTE dl
   ON dl.id_guid = dfl.id_dienst
   
   
   /* --- Anschluss rechts  --- */  
  -- falls Anschluss rechts ein Kabel ist
  LEFT JOIN T{0}KABEL_FASERN fr
   ON fr.id_guid = rs.id_faser_rechts
  LEFT JOIN T{0}KABEL kr
   ON kr.id_guid = fr.id_kabel
  -- Farben
  LEFT JOIN T{0}Vwg_Farbcode fcbr
   ON fcbr.fasernummer = LWL_Buendel_Nummer(fr.Nummer)

  LEFT JOIN T{0}Vwg_Farbcode fcfr
   ON fcfr.fasernummer = LWL_Faser_Index(fr.Nummer)   
   
   
  -- falls Anschluss links ein Dienst ist
  LEFT JOIN T{0}DIENSTE_FASERN dfr
   ON dfr.id_guid = rs.id_faser_rechts
  LEFT JOIN T{0}DIENSTE dr
   ON dr.id_guid = dfr.id_dienst
   
   

   
  -- Ergebnisse
  LEFT JOIN T{0}DIENSTE_VERFOLGEN dv
   ON dv.id_kabel_faser = fl.id_guid
  LEFT JOIN T{0}DIENSTE_FASERN edf
   ON edf.id_guid = dv.id_dienst_faser
  LEFT JOIN T{0}DIENSTE ed
   ON ed.id_guid = edf.id_dienst

WHERE
  1 = 1
 AND rs.ID_RANGIER_FELD in ( ^MutterId )
ORDER BY
  6 desc NULLS FIRST, 7 desc NULLS FIRST, 5 desc NULLS FIRST','SQL für die Sonderfunktion zum Export der Spleißmodul Verbindungen')

", m_DBTabellenPraefix, m_Hauptprojekt);

            // The splice-module export query, stored as "Excel-Export > Spleißmodule > SQL",
            // reports both sides of each slot in the fields listed in ^MutterId: number, bundle
            // number, bundle color and fiber, for left and right. In V_KNOTEN_LINKS and
            // V_KNOTEN_RECHTS, both CASE branches yield kn.NAME, so FASERN_LINKS and FASERN_RECHTS
            // hold the far node's plain name. SPLEISS maps Faser_verbunden 1 to J, 2 to D, and
            // anything else, including null, to N. The traced service is looked up only through
            // the left fiber.
            lstSQLStatements.Add(strSQLDummy);

            // The caller receives only statement texts. Running them, and in which order, is left
            // to the caller, since nothing in this method touches the database.
            return lstSQLStatements;
        }
    }
}
