/*
 * Builds an ordered list of Oracle DDL statements in m_SQLs and then calls SQLsAufDBAusfuehren,
 * logging the start, a failure or the success through m_Log when one is set. The statements first
 * create single-row placeholder views selected from DUAL, then views that stack those
 * placeholders, and materialized views that store a snapshot of a view. Two large views then join
 * object rows with the work definitions in T{1}ARBEITEN_DURCHFUEHRUNG to derive an interval label,
 * a next due date and the days left for each object and work. Placeholder and aggregate views for
 * yearly effort come last, and every template is filled with string.Format from the same three
 * fields.
 */
using System.Collections.Generic;
using SYVELIO;
using Oracle.ManagedDataAccess.Client;
using System.Windows.Forms;
using ClosedXML.Excel;

namespace QuataNia
{
    public partial class Instandhaltung
    {
        /// <summary>
        /// Returns true only when SQLsAufDBAusfuehren reports success, because building the list
        /// has no branches of its own. In each template {0} is m_DBBenutzer and qualifies the name
        /// of the created object. {1} is m_DBTabellenPraefix and is spliced into names such as
        /// T{1}AUSWAHLFELDER and MV{1}GESAMT. {2} is m_DBBenutzerVirtuell and qualifies
        /// T_DESKRIPTOR and T_ELEMENTE. Templates that use fewer placeholders still receive all
        /// three arguments, and string.Format ignores the unused ones. Because every template
        /// passes through string.Format, any literal curly brace added to the SQL must be written
        /// doubled, or Format throws a FormatException.
        /// </summary>
        private bool LegeORAViewsAn()
        {
            // m_Log may be null, and every log call in this method is guarded the same way.
            // Running without a logger only skips the messages and never changes the result.
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("- ORACLE-Views anlegen -"));

            // A new list replaces whatever m_SQLs held before, so only the statements added below
            // remain in it. They are added in dependency order: each view or materialized view
            // comes after every object of this method that it selects from. For example,
            // MV_IHO_DUMMY follows V_IHO_DUMMY, and V_IH_GESAMT_DUMMY follows both MV_IHO_DUMMY
            // and V_IH_ARBEITEN. A new statement has to be inserted after the objects it reads.
            m_SQLs = new List<string>();

            // Placeholder object source: a SELECT from DUAL with the always-true filter 1 = 1, so
            // the view returns one row of literals plus a GUID from SYS_GUID, rendered as hex text
            // by RAWTOHEX. In Oracle a text literal has a fixed-length character type as long as
            // the literal. The length of each dummy string therefore sets the width of its column
            // here and in MV_IHO_DUMMY and V_IH_OBJEKTE, which select from this view, and
            // shortening a literal narrows that column. OR REPLACE lets the statement run again
            // over an existing view, and FORCE lets Oracle create a view even when objects it
            // references are missing.
            m_SQLs.Add(string.Format(@"
CREATE OR REPLACE FORCE VIEW {0}.V_IHO_DUMMY (UDV_GEWERK, UDV_OBJEKTART, UDV_OBJEKTNAME, UDV_OBJEKTID, UDV_OBJEKTTABELLE, UDV_ZUSTAND, UDV_MUTTER_OBJEKTART, UDV_MUTTER_OBJEKTNAME, UDV_MUTTER_OBJEKTID, UDV_MUTTER_OBJEKTTABELLE, IH_OBJEKTART, BESCHREIBUNG, GEMEINDE, STRASSE, HAUSNUMMER, LAGEINFO, UDV_OBJEKTSICHTBAR, DATENBANK, ENUM, XA, YA, ID_GUID) AS 
SELECT DISTINCT
  'DummyGewerkDummyGewerkDummyGewerkDummyGewerkDummyGewerkDummyGewerkDummyGewerk' as UDV_Gewerk,
  'DummyObjektDummyObjektDummyObjektDummyObjektDummyObjektDummyObjektyObjektDummyObjekt' as UDV_ObjektArt,
  'DummyNameDummyNameDummyNameDummyNameDummyNameDummyNameDummyNameDummyNameDummyName' as UDV_ObjektName,
  'DummyIdDummyIdDummyIdDummyIdDummyIdDummyIdDummyIdDummyIdDummyIdDummyIdDummyId' as UDV_ObjektID,
  'DummyTabelleDummyTabelleDummyTabelleDummyTabelleDummyTabelleDummyTabelleDummyTabelle' as UDV_ObjektTabelle,
  'DummyZustandDummyZustandDummyZustandDummyZustandDummyZustandDummyZustandDummyZustand' as UDV_Zustand,
  'DummyMutterobjektDummyMutterobjektDummyMutterobjektDummyMutterobjektDummyMutterobjekt' as UDV_Mutter_ObjektArt,
  'DummyMutternameDummyMutternameDummyMutternameDummyMutternameDummyMutternameDummyMuttername' as UDV_Mutter_ObjektName,
  'DummyMutterIdDummyMutterIdDummyMutterIdDummyMutterIdDummyMutterIdDummyMutterIdDummy' as UDV_Mutter_ObjektID,
  'DummyMuttertabelleDummyMuttertabelleDummyMuttertabelleDummyMuttertabelle' as UDV_Mutter_ObjektTabelle,
  'DummyObjektartDummyObjektartDummyObjektartDummyObjektartDummyObjektartDummyObjektart' as IH_ObjektArt,
  'DummyBeschreibungDummyBeschreibungDummyBeschreibungDummyBeschreibungDummyBeschreibung' as Beschreibung,
  'DummyGemeindeDummyGemeindeDummyGemeindeDummyGemeindeDummyGemeindeDummyGemeinde' as Gemeinde,
  'DummyStrasseDummyStrasseDummyStrasseDummyStrasseDummyStrasseDummyStrasseDummyStrasse' as Strasse,
  'DummyHausnummerDummyHausnummerDummyHausnummerDummyHausnummerDummyHausnummer' as Hausnummer,
  'DummyLageDummyLageDummyLageDummyLageDummyLageDummyLageDummyLageDummyLageDummyLage' as LageInfo,
  'DummyJaNeinDummyJaNeinDummyJaNeinDummyJaNeinDummyJaNeinDummyJaNeinDummyJaNein' as UDV_ObjektSichtbar,
  'DummyDBDummyDBDummyDBDummyDBDummyDBDummyDBDummyDBDummyDBDummyDBDummyDBDummyDB' as Datenbank,
  123456789101112 as enum,
  12345678.1234567 as xa,
  1234567.12345678 as ya,
  RAWTOHEX(SYS_GUID()) as Id_guid
FROM
  DUAL 
WHERE
  1 = 1
", m_DBBenutzer, m_DBTabellenPraefix, m_DBBenutzerVirtuell));

            // Materialized view over V_IHO_DUMMY. Oracle fills it at creation, and nothing in this
            // method refreshes it, so later changes to V_IHO_DUMMY show up here only after a
            // refresh. SELECT * is matched to the 22 listed column names by position, so a column
            // added to V_IHO_DUMMY must also be added to this list, in the same place. CREATE
            // MATERIALIZED VIEW has no OR REPLACE form in Oracle, so this statement fails when the
            // object already exists, and V_IHO_DUMMY must compile at that moment.
            // V_IH_GESAMT_DUMMY takes its object rows from here.
            m_SQLs.Add(string.Format(@"

CREATE MATERIALIZED VIEW {0}.MV_IHO_DUMMY (UDV_GEWERK, UDV_OBJEKTART, UDV_OBJEKTNAME, UDV_OBJEKTID, UDV_OBJEKTTABELLE, UDV_ZUSTAND, UDV_MUTTER_OBJEKTART, UDV_MUTTER_OBJEKTNAME, UDV_MUTTER_OBJEKTID, UDV_MUTTER_OBJEKTTABELLE, IH_OBJEKTART, BESCHREIBUNG, GEMEINDE, STRASSE, HAUSNUMMER, LAGEINFO, UDV_OBJEKTSICHTBAR, DATENBANK, ENUM, XA, YA, ID_GUID)
AS SELECT * FROM V_IHO_DUMMY
/* Aus performancegruenden wird dieser MV fuer die Objektstruktur gebraucht. Ist ausserdem bei V_IH_GESAMT_DUMMY eingetragen! */

", m_DBBenutzer, m_DBTabellenPraefix, m_DBBenutzerVirtuell));

            // Placeholder work source: one row from DUAL whose text literals, as in V_IHO_DUMMY,
            // fix the column widths. TO_DATE is called without a format mask, so the date text is
            // parsed with the NLS_DATE_FORMAT of the session that evaluates the view. It yields a
            // date only when that format accepts day.month.year text. The same unmasked TO_DATE
            // appears in the NVL defaults of the two large views. The commented-out join inside
            // the string is not part of the view, but string.Format still replaces its {0}
            // placeholder.
            m_SQLs.Add(string.Format(@"
CREATE OR REPLACE FORCE VIEW {0}.V_IHA_DUMMY (IH_ARBEITART, BESCHREIBUNG, ARBEIT, KLASSE, UDV_OBJEKTNAME, IH_LETZTE_DURCHFUEHRUNG, ZEITPUNKT_INDIVIDUELL, ZEITRAHMEN_INDIVIDUELL, ID_GUID) AS 
SELECT
  'DummyArbeitsartDummyArbeitsartDummyArbeitsartDummyArbeitsartDummyArbeitsart' as IH_ARBEITART,
  'DummyBeschreibungDummyBeschreibungDummyBeschreibungDummyBeschreibungDummyBeschreibungDummyBeschreibungDummyBeschreibungDummyBeschreibungDummyBeschreibungDummyBeschreibung' as BESCHREIBUNG,
  'DummyArbeitDummyArbeitDummyArbeitDummyArbeitDummyArbeitDummyArbeitDummyArbeitDummyArbeitDummyArbeit' as ARBEIT,
  'DummyKlasseDummyKlasseDummyKlasseDummyKlasseDummyKlasseDummyKlasseDummyKlasseDummyKlasseDummyKlasse' as KLASSE,
  'DummyNameDummyNameDummyNameDummyNameDummyNameDummyNameDummyNameDummyNameDummyNameDummyNameDummyName' as UDV_OBJEKTNAME,
  TO_DATE('01.01.1900') as IH_LETZTE_DURCHFUEHRUNG,
  TO_DATE('01.01.1900') as ZEITPUNKT_INDIVIDUELL,
  'DummyZeitrahmenDummyZeitrahmenDummyZeitrahmenDummyZeitrahmenDummyZeitrahmenDummyZeitrahmen' as ZEITRAHMEN_INDIVIDUELL,
  RAWTOHEX(SYS_GUID()) as ID_GUID
FROM
  DUAL
  /* Verknuepfung zu IH-Objekten sollte ueber Materialisierte Sicht geschehen wegen Performance!!! */
  /*
  LEFT JOIN {0}.T_IH_ZEITEN_INDIVIDUELL z ON z.UDV_OBJEKTID = w.STATION AND z.UDV_OBJEKTTABELLE = 'UDV > Tabelle' AND IH_ARBEITART = 'Arbeitsart'
GROUP BY
  UDV_OBJEKTNAME,
  ZEITPUNKT_INDIVIDUELL,
  ZEITRAHMEN_INDIVIDUELL
  */
", m_DBBenutzer, m_DBTabellenPraefix, m_DBBenutzerVirtuell));


            // Passes the nine V_IHA_DUMMY columns through with an explicit column list instead of
            // SELECT *. A column added to V_IHA_DUMMY therefore does not reach this view until it
            // is also listed here, in the matching position of the declared column list.
            m_SQLs.Add(string.Format(@"
  CREATE OR REPLACE FORCE VIEW {0}.V_IH_ARBEITEN_DUMMY (IH_ARBEITART, BESCHREIBUNG, ARBEIT, KLASSE, UDV_OBJEKTNAME, IH_LETZTE_DURCHFUEHRUNG, ZEITPUNKT_INDIVIDUELL, ZEITRAHMEN_INDIVIDUELL, ID_GUID) AS 
  SELECT IH_ARBEITART,BESCHREIBUNG,ARBEIT,KLASSE,UDV_OBJEKTNAME,IH_LETZTE_DURCHFUEHRUNG,ZEITPUNKT_INDIVIDUELL,ZEITRAHMEN_INDIVIDUELL,ID_GUID FROM V_IHA_DUMMY
  /* Alle Arbeiten eines einzigen Objektes -> Ist in der Objektstruktur Performanter wenn man nicht ueber die gesamte materialisierte Sicht gehen will */

", m_DBBenutzer, m_DBTabellenPraefix, m_DBBenutzerVirtuell));


            // Object source for V_IH_GESAMT and, through the materialized copy added next, for
            // MV{1}OBJEKTE. It stacks two selects of V_IHO_DUMMY with UNION ALL, which keeps
            // duplicates, so it returns two rows whose literal columns are identical. UNION ALL
            // matches columns by position and takes their names from the first branch. Any further
            // branch must therefore supply the same 22 columns in the same order and with
            // compatible types.
            m_SQLs.Add(string.Format(@"

  CREATE OR REPLACE FORCE VIEW {0}.V_IH_OBJEKTE (UDV_GEWERK, UDV_OBJEKTART, UDV_OBJEKTNAME, UDV_OBJEKTID, UDV_OBJEKTTABELLE, UDV_ZUSTAND, UDV_MUTTER_OBJEKTART, UDV_MUTTER_OBJEKTNAME, UDV_MUTTER_OBJEKTID, UDV_MUTTER_OBJEKTTABELLE, IH_OBJEKTART, BESCHREIBUNG, GEMEINDE, STRASSE, HAUSNUMMER, LAGEINFO, UDV_OBJEKTSICHTBAR, DATENBANK, ENUM, XA, YA, ID_GUID) AS 
  SELECT UDV_GEWERK,UDV_OBJEKTART,UDV_OBJEKTNAME,UDV_OBJEKTID,UDV_OBJEKTTABELLE,UDV_ZUSTAND,UDV_MUTTER_OBJEKTART,UDV_MUTTER_OBJEKTNAME,UDV_MUTTER_OBJEKTID,UDV_MUTTER_OBJEKTTABELLE,IH_OBJEKTART,BESCHREIBUNG,GEMEINDE,STRASSE,HAUSNUMMER,LAGEINFO,UDV_OBJEKTSICHTBAR,DATENBANK,ENUM,XA,YA,ID_GUID FROM V_IHO_DUMMY UNION ALL
  SELECT UDV_GEWERK,UDV_OBJEKTART,UDV_OBJEKTNAME,UDV_OBJEKTID,UDV_OBJEKTTABELLE,UDV_ZUSTAND,UDV_MUTTER_OBJEKTART,UDV_MUTTER_OBJEKTNAME,UDV_MUTTER_OBJEKTID,UDV_MUTTER_OBJEKTTABELLE,IH_OBJEKTART,BESCHREIBUNG,GEMEINDE,STRASSE,HAUSNUMMER,LAGEINFO,UDV_OBJEKTSICHTBAR,DATENBANK,ENUM,XA,YA,ID_GUID FROM V_IHO_DUMMY

", m_DBBenutzer, m_DBTabellenPraefix, m_DBBenutzerVirtuell));

            // Copy of V_IH_OBJEKTE taken at creation, like MV_IHO_DUMMY of V_IHO_DUMMY. "Instandhaltung: Intervalle" reads
            // the objects of each object kind from it, so it must follow V_IH_OBJEKTE.
            m_SQLs.Add(string.Format(@"

  CREATE MATERIALIZED VIEW {0}.MV{1}OBJEKTE (UDV_GEWERK, UDV_OBJEKTART, UDV_OBJEKTNAME, UDV_OBJEKTID, UDV_OBJEKTTABELLE, UDV_ZUSTAND, UDV_MUTTER_OBJEKTART, UDV_MUTTER_OBJEKTNAME, UDV_MUTTER_OBJEKTID, UDV_MUTTER_OBJEKTTABELLE, IH_OBJEKTART, BESCHREIBUNG, GEMEINDE, STRASSE, HAUSNUMMER, LAGEINFO, UDV_OBJEKTSICHTBAR, DATENBANK, ENUM, XA, YA, ID_GUID)
  AS SELECT * FROM V_IH_OBJEKTE

", m_DBBenutzer, m_DBTabellenPraefix, m_DBBenutzerVirtuell));


            // Work rows for the two large views, which match this view to a work definition by
            // IH_ARBEITART = durch.IH_Arbeit and by UDV_OBJEKTNAME. Like V_IH_OBJEKTE, it stacks
            // V_IHA_DUMMY twice with UNION ALL. An object and work with two matching rows here
            // therefore produce two joined rows, and only the UNION in the large views removes
            // rows that are equal in every output column. Any branch must keep these nine columns
            // in this order.
            m_SQLs.Add(string.Format(@"
  CREATE OR REPLACE FORCE VIEW {0}.V_IH_ARBEITEN (IH_ARBEITART, BESCHREIBUNG, ARBEIT, KLASSE, UDV_OBJEKTNAME, IH_LETZTE_DURCHFUEHRUNG, ZEITPUNKT_INDIVIDUELL, ZEITRAHMEN_INDIVIDUELL, ID_GUID) AS 
  SELECT IH_ARBEITART,BESCHREIBUNG,ARBEIT,KLASSE,UDV_OBJEKTNAME,IH_LETZTE_DURCHFUEHRUNG,ZEITPUNKT_INDIVIDUELL,ZEITRAHMEN_INDIVIDUELL,ID_GUID FROM V_IHA_DUMMY UNION ALL
  SELECT IH_ARBEITART,BESCHREIBUNG,ARBEIT,KLASSE,UDV_OBJEKTNAME,IH_LETZTE_DURCHFUEHRUNG,ZEITPUNKT_INDIVIDUELL,ZEITRAHMEN_INDIVIDUELL,ID_GUID FROM V_IHA_DUMMY

", m_DBBenutzer, m_DBTabellenPraefix, m_DBBenutzerVirtuell));

            // The first branch joins work definitions with Zyklisch = 1 and LEFT JOINs
            // V_IH_ARBEITEN, so a cyclic work is listed for every object of its IH_ObjektArt even
            // without a work row. The second branch needs a work row and Zyklisch = 0, sets the
            // last execution to NULL and spells the interval as text: '3J' becomes '3 Jahre', '1M'
            // becomes '1 Monat' and '0T' becomes 'ohne'. UNION then drops rows equal in all 36
            // columns. Each scalar lookup in T{1}AUSWAHLFELDER must find at most one row per THEMA
            // and SCHLUESSEL, or the query fails. V_IH_GESAMT repeats these expressions over
            // V_IH_OBJEKTE.
            m_SQLs.Add(string.Format(@"

  CREATE OR REPLACE FORCE VIEW {0}.V_IH_GESAMT_DUMMY (UDV_GEWERK, UDV_OBJEKTART, UDV_OBJEKTNAME, UDV_MUTTER_OBJEKTART, UDV_MUTTER_OBJEKTNAME, GEMEINDE, STRASSE, HAUSNUMMER, LAGEINFO, UDV_OBJEKTSICHTBAR, ARBEIT, KLASSE, ZUTUN, ZYKLISCH, ZEITRAHMEN, IH_LETZTE_DURCHFUEHRUNG, IH_NAECHSTE_DURCHFUEHRUNG, TAGE_BIS_DURCHFUEHRUNG, PRIO, ZEITAUFWAND, VERANLASSER, DURCHFUEHRUNG, ENUM, XA, YA, BEZEICHNER, UDV_OBJEKTID, UDV_OBJEKTTABELLE, UDV_MUTTER_OBJEKTID, UDV_MUTTER_OBJEKTTABELLE, UDV_OBJEKT_XA, UDV_OBJEKT_YA, ID, ID_GUID, IH_OBJEKTART, IH_ARBEITART) AS 
  SELECT
 /* Zyklische Arbeiten */
 obj.UDV_Gewerk,
 obj.UDV_ObjektArt,
 obj.UDV_ObjektName,
 
 obj.UDV_Mutter_ObjektArt,
 obj.UDV_Mutter_ObjektName,
 
 obj.Gemeinde,
 obj.Strasse,
 obj.Hausnummer,
 obj.LageInfo,
 
 obj.UDV_ObjektSichtbar,
 
 durch.Name as Arbeit,

 arb.KLASSE,
 arb.ARBEIT as ZUTUN,

 aw.WERT AS zyklisch,
 
 CASE
  WHEN arb.ZEITPUNKT_INDIVIDUELL IS NOT NULL AND arb.ZEITPUNKT_INDIVIDUELL > NVL(arb.IH_Letzte_Durchfuehrung, TO_DATE('01.01.1900'))
  THEN 'individuell'
  ELSE
   CASE
   WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NOT NULL THEN
                                CASE
                                 WHEN (SELECT WERT FROM T{1}AUSWAHLFELDER WHERE THEMA = 'Instandhaltung > Arbeiten > Zyklus' AND SCHLUESSEL = arb.ZEITRAHMEN_INDIVIDUELL) IS NOT NULL
                                 THEN (SELECT WERT FROM T{1}AUSWAHLFELDER WHERE THEMA = 'Instandhaltung > Arbeiten > Zyklus' AND SCHLUESSEL = arb.ZEITRAHMEN_INDIVIDUELL)
                                 ELSE 'individuell (' || arb.ZEITRAHMEN_INDIVIDUELL || ')'
                                END
   WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NULL AND durch.Zeitrahmen = '0M' THEN
                                CASE
                                 WHEN (SELECT WERT FROM T{1}AUSWAHLFELDER WHERE THEMA = 'Instandhaltung > Arbeiten > Zyklus' AND SCHLUESSEL = durch.Zeitrahmen_manuell) IS NOT NULL
                                 THEN (SELECT WERT FROM T{1}AUSWAHLFELDER WHERE THEMA = 'Instandhaltung > Arbeiten > Zyklus' AND SCHLUESSEL = durch.Zeitrahmen_manuell)
                                 ELSE 'manuell (' || durch.Zeitrahmen_manuell || ')'
                                END
  ELSE
   CASE
    WHEN (SELECT WERT FROM T{1}AUSWAHLFELDER WHERE THEMA = 'Instandhaltung > Arbeiten > Zyklus' AND SCHLUESSEL = durch.Zeitrahmen) IS NOT NULL
    THEN (SELECT WERT FROM T{1}AUSWAHLFELDER WHERE THEMA = 'Instandhaltung > Arbeiten > Zyklus' AND SCHLUESSEL = durch.Zeitrahmen)
    ELSE durch.Zeitrahmen
   END
  END
 END Zeitrahmen,

 arb.IH_Letzte_Durchfuehrung,
 
 CASE
   WHEN arb.ZEITPUNKT_INDIVIDUELL IS NOT NULL AND arb.ZEITPUNKT_INDIVIDUELL > NVL(arb.IH_Letzte_Durchfuehrung, TO_DATE('01.01.1900'))
   THEN arb.ZEITPUNKT_INDIVIDUELL
   ELSE
   CASE
     WHEN arb.IH_Letzte_Durchfuehrung IS NULL
     THEN trunc(sysdate)
     ELSE
     CASE
       WHEN arb.ZEITRAHMEN_INDIVIDUELL LIKE '%J' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, 12*to_number(regexp_substr(arb.ZEITRAHMEN_INDIVIDUELL, '^\d*')) ) )
       WHEN arb.ZEITRAHMEN_INDIVIDUELL LIKE '%M' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, to_number(regexp_substr(arb.ZEITRAHMEN_INDIVIDUELL, '^\d*')) ) )
       WHEN arb.ZEITRAHMEN_INDIVIDUELL LIKE '%T' THEN trunc( arb.IH_Letzte_Durchfuehrung + to_number(regexp_substr(arb.ZEITRAHMEN_INDIVIDUELL, '^\d*')) )
       WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NULL AND durch.Zeitrahmen = '0M' AND durch.Zeitrahmen_manuell LIKE '%J' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, 12*to_number(regexp_substr(durch.Zeitrahmen_manuell, '^\d*')) ) )
       WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NULL AND durch.Zeitrahmen = '0M' AND durch.Zeitrahmen_manuell LIKE '%M' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, to_number(regexp_substr(durch.Zeitrahmen_manuell, '^\d*')) ) )
       WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NULL AND durch.Zeitrahmen = '0M' AND durch.Zeitrahmen_manuell LIKE '%T' THEN trunc( arb.IH_Letzte_Durchfuehrung + to_number(regexp_substr(durch.Zeitrahmen_manuell, '^\d*')) ) 
       WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NULL AND durch.Zeitrahmen <> '0M' AND durch.Zeitrahmen LIKE '%J' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, 12*to_number(regexp_substr(durch.Zeitrahmen, '^\d*')) ) )
       WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NULL AND durch.Zeitrahmen <> '0M' AND durch.Zeitrahmen LIKE '%M' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, to_number(regexp_substr(durch.Zeitrahmen, '^\d*')) ) )
       WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NULL AND durch.Zeitrahmen <> '0M' AND durch.Zeitrahmen LIKE '%T' THEN trunc( arb.IH_Letzte_Durchfuehrung + to_number(regexp_substr(durch.Zeitrahmen, '^\d*')) )
       ELSE trunc(sysdate)
     END
   END  
 END IH_Naechste_Durchfuehrung,
 
 ROUND(
 (
 CASE
   WHEN arb.ZEITPUNKT_INDIVIDUELL IS NOT NULL AND arb.ZEITPUNKT_INDIVIDUELL > NVL(arb.IH_Letzte_Durchfuehrung, TO_DATE('01.01.1900'))
   THEN arb.ZEITPUNKT_INDIVIDUELL
   ELSE
   CASE
     WHEN arb.IH_Letzte_Durchfuehrung IS NULL
     THEN sysdate
     ELSE
     CASE
       WHEN arb.ZEITRAHMEN_INDIVIDUELL LIKE '%J' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, 12*to_number(regexp_substr(arb.ZEITRAHMEN_INDIVIDUELL, '^\d*')) ) )
       WHEN arb.ZEITRAHMEN_INDIVIDUELL LIKE '%M' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, to_number(regexp_substr(arb.ZEITRAHMEN_INDIVIDUELL, '^\d*')) ) )
       WHEN arb.ZEITRAHMEN_INDIVIDUELL LIKE '%T' THEN trunc( arb.IH_Letzte_Durchfuehrung + to_number(regexp_substr(arb.ZEITRAHMEN_INDIVIDUELL, '^\d*')) )
       WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NULL AND durch.Zeitrahmen = '0M' AND durch.Zeitrahmen_manuell LIKE '%J' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, 12*to_number(regexp_substr(durch.Zeitrahmen_manuell, '^\d*')) ) )
       WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NULL AND durch.Zeitrahmen = '0M' AND durch.Zeitrahmen_manuell LIKE '%M' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, to_number(regexp_substr(durch.Zeitrahmen_manuell, '^\d*')) ) )
       WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NULL AND durch.Zeitrahmen = '0M' AND durch.Zeitrahmen_manuell LIKE '%T' THEN trunc( arb.IH_Letzte_Durchfuehrung + to_number(regexp_substr(durch.Zeitrahmen_manuell, '^\d*')) ) 
       WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NULL AND durch.Zeitrahmen <> '0M' AND durch.Zeitrahmen LIKE '%J' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, 12*to_number(regexp_substr(durch.Zeitrahmen, '^\d*')) ) )
       WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NULL AND durch.Zeitrahmen <> '0M' AND durch.Zeitrahmen LIKE '%M' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, to_number(regexp_substr(durch.Zeitrahmen, '^\d*')) ) )
       WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NULL AND durch.Zeitrahmen <> '0M' AND durch.Zeitrahmen LIKE '%T' THEN trunc( arb.IH_Letzte_Durchfuehrung + to_number(regexp_substr(durch.Zeitrahmen, '^\d*')) )
       ELSE sysdate
     END
   END  
 END
 )
  - SYSDATE) AS TAGE_BIS_DURCHFUEHRUNG,

 durch.PRIO,
 durch.Zeitaufwand,
 durch.Veranlasser,
 durch.Durchfuehrung,

 e.ENUM,
 e.XA,
 e.YA,

 obj.UDV_Gewerk || ', ' ||  obj.UDV_ObjektArt || ', ' ||  obj.UDV_ObjektName || ', ' || durch.Name as Bezeichner,
 obj.UDV_ObjektID,
 obj.UDV_ObjektTabelle,
 obj.UDV_Mutter_ObjektID,
 obj.UDV_Mutter_ObjektTabelle,
 obj.XA as UDV_Objekt_XA,
 obj.YA as UDV_Objekt_YA,
 obj.UDV_Gewerk || ';' ||  obj.UDV_ObjektArt || ';' ||  obj.UDV_ObjektID || ';' || obj.ENUM || ';' || durch.ID_GUID || ';' || e.ENUM as ID,
 obj.id_guid || '-' || durch.id_guid as id_guid,
 obj.IH_OBJEKTART,
 arb.IH_ARBEITART

FROM
 /* Verknuepfung zu IH-Objekten sollte ueber Materialisierte Sicht geschehen wegen Performance!!! */
 MV_IHO_DUMMY obj
 JOIN T{1}ARBEITEN_DURCHFUEHRUNG durch ON durch.IH_Objekt = obj.IH_ObjektArt AND durch.Zyklisch = 1
 LEFT JOIN V_IH_ARBEITEN arb ON arb.IH_ArbeitArt = durch.IH_Arbeit AND arb.UDV_ObjektName = obj.UDV_ObjektName
 LEFT JOIN {2}.T_DESKRIPTOR desk ON desk.NAME = 'V_IH_ARBEIT' AND desk.WERT = obj.UDV_Gewerk || ';' || obj.UDV_ObjektArt || ';' || obj.UDV_ObjektName || ';' || durch.Name
 LEFT JOIN {2}.T_ELEMENTE e ON e.ENUM = desk.ENUM
 LEFT JOIN T{1}AUSWAHLFELDER aw ON aw.THEMA = 'Instandhaltung > JaNein' AND TO_CHAR(durch.zyklisch) = aw.SCHLUESSEL



UNION



SELECT
 /* Nicht-Zyklische Arbeiten */
 obj.UDV_Gewerk,
 obj.UDV_ObjektArt,
 obj.UDV_ObjektName,
 
 obj.UDV_Mutter_ObjektArt,
 obj.UDV_Mutter_ObjektName,
 
 obj.Gemeinde,
 obj.Strasse,
 obj.Hausnummer,
 obj.LageInfo,

 obj.UDV_ObjektSichtbar,
 
 durch.Name as Arbeit,
 
 arb.KLASSE,
 arb.ARBEIT as ZUTUN,
 
 aw.WERT AS zyklisch,
 
 CASE
  WHEN arb.ZEITPUNKT_INDIVIDUELL IS NOT NULL
  THEN 'individuell'
  ELSE
   CASE
    WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NOT NULL THEN
                                CASE
                                 WHEN arb.ZEITRAHMEN_INDIVIDUELL LIKE '%J' THEN to_number(regexp_substr(arb.ZEITRAHMEN_INDIVIDUELL, '^\d*')) || CASE WHEN to_number(regexp_substr(arb.ZEITRAHMEN_INDIVIDUELL, '^\d*')) = 1 THEN ' Jahr' ELSE ' Jahre' END
                                 WHEN arb.ZEITRAHMEN_INDIVIDUELL LIKE '%M' THEN to_number(regexp_substr(arb.ZEITRAHMEN_INDIVIDUELL, '^\d*')) || CASE WHEN to_number(regexp_substr(arb.ZEITRAHMEN_INDIVIDUELL, '^\d*')) = 1 THEN ' Monat' ELSE ' Monate' END
                                 WHEN arb.ZEITRAHMEN_INDIVIDUELL <> '0T' AND arb.ZEITRAHMEN_INDIVIDUELL LIKE '%T' THEN to_number(regexp_substr(arb.ZEITRAHMEN_INDIVIDUELL, '^\d*')) || CASE WHEN to_number(regexp_substr(arb.ZEITRAHMEN_INDIVIDUELL, '^\d*')) = 1 THEN ' Tag' ELSE ' Tage' END
                                 WHEN arb.ZEITRAHMEN_INDIVIDUELL = '0T' THEN 'ohne'
                                 ELSE 'individuell (' || arb.ZEITRAHMEN_INDIVIDUELL || ')'
                                END
    WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NULL AND durch.Zeitrahmen = '0M' THEN
                                CASE
                                 WHEN durch.Zeitrahmen_manuell LIKE '%J' THEN to_number(regexp_substr(durch.Zeitrahmen_manuell, '^\d*')) || CASE WHEN to_number(regexp_substr(durch.Zeitrahmen_manuell, '^\d*')) = 1 THEN ' Jahr' ELSE ' Jahre' END
                                 WHEN durch.Zeitrahmen_manuell LIKE '%M' THEN to_number(regexp_substr(durch.Zeitrahmen_manuell, '^\d*')) || CASE WHEN to_number(regexp_substr(durch.Zeitrahmen_manuell, '^\d*')) = 1 THEN ' Monat' ELSE ' Monate' END
                                 WHEN durch.Zeitrahmen_manuell <> '0T' AND durch.Zeitrahmen_manuell LIKE '%T' THEN to_number(regexp_substr(durch.Zeitrahmen_manuell, '^\d*')) || CASE WHEN to_number(regexp_substr(durch.Zeitrahmen_manuell, '^\d*')) = 1 THEN ' Tag' ELSE ' Tage' END
                                 WHEN durch.Zeitrahmen_manuell = '0T' THEN 'ohne'
                                 ELSE 'manuell (' || durch.Zeitrahmen_manuell || ')'
                                END
    ELSE
     CASE
      WHEN durch.Zeitrahmen LIKE '%J' THEN to_number(regexp_substr(durch.Zeitrahmen, '^\d*')) || CASE WHEN to_number(regexp_substr(durch.Zeitrahmen, '^\d*')) = 1 THEN ' Jahr' ELSE ' Jahre' END
      WHEN durch.Zeitrahmen LIKE '%M' THEN to_number(regexp_substr(durch.Zeitrahmen, '^\d*')) || CASE WHEN to_number(regexp_substr(durch.Zeitrahmen, '^\d*')) = 1 THEN ' Monat' ELSE ' Monate' END
      WHEN durch.Zeitrahmen <> '0T' AND durch.Zeitrahmen LIKE '%T' THEN to_number(regexp_substr(durch.Zeitrahmen, '^\d*')) || CASE WHEN to_number(regexp_substr(durch.Zeitrahmen, '^\d*')) = 1 THEN ' Tag' ELSE ' Tage' END
      WHEN durch.Zeitrahmen = '0T' THEN 'ohne'
     ELSE durch.Zeitrahmen
   END
  END
 END Zeitrahmen,

 NULL AS IH_Letzte_Durchfuehrung,
 
 CASE
  WHEN arb.ZEITPUNKT_INDIVIDUELL IS NOT NULL
  THEN arb.ZEITPUNKT_INDIVIDUELL
  ELSE
   CASE
    WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NOT NULL THEN
     CASE
      WHEN arb.ZEITRAHMEN_INDIVIDUELL LIKE '%J' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, 12*to_number(regexp_substr(arb.ZEITRAHMEN_INDIVIDUELL, '^\d*')) ) )
      WHEN arb.ZEITRAHMEN_INDIVIDUELL LIKE '%M' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, to_number(regexp_substr(arb.ZEITRAHMEN_INDIVIDUELL, '^\d*')) ) )
      WHEN arb.ZEITRAHMEN_INDIVIDUELL LIKE '%T' THEN trunc( arb.IH_Letzte_Durchfuehrung + to_number(regexp_substr(arb.ZEITRAHMEN_INDIVIDUELL, '^\d*')) )
     END
    WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NULL AND durch.Zeitrahmen = '0T' THEN trunc(sysdate)
    WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NULL AND durch.Zeitrahmen = '0M' AND (durch.Zeitrahmen_manuell = '0T' OR durch.Zeitrahmen_manuell = '0M' OR durch.Zeitrahmen_manuell = '0J') THEN trunc(sysdate)
    ELSE
     CASE
       WHEN arb.IH_Letzte_Durchfuehrung IS NULL THEN trunc(sysdate)
       WHEN durch.Zeitrahmen = '0M' AND durch.Zeitrahmen_manuell LIKE '%J' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, 12*to_number(regexp_substr(durch.Zeitrahmen_manuell, '^\d*')) ) )
       WHEN durch.Zeitrahmen = '0M' AND durch.Zeitrahmen_manuell LIKE '%M' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, to_number(regexp_substr(durch.Zeitrahmen_manuell, '^\d*')) ) )
       WHEN durch.Zeitrahmen = '0M' AND durch.Zeitrahmen_manuell LIKE '%T' THEN trunc( arb.IH_Letzte_Durchfuehrung + to_number(regexp_substr(durch.Zeitrahmen_manuell, '^\d*')) ) 
       WHEN durch.Zeitrahmen <> '0M' AND durch.Zeitrahmen LIKE '%J' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, 12*to_number(regexp_substr(durch.Zeitrahmen, '^\d*')) ) )
       WHEN durch.Zeitrahmen <> '0M' AND durch.Zeitrahmen LIKE '%M' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, to_number(regexp_substr(durch.Zeitrahmen, '^\d*')) ) )
       WHEN durch.Zeitrahmen <> '0M' AND durch.Zeitrahmen LIKE '%T' THEN trunc( arb.IH_Letzte_Durchfuehrung + to_number(regexp_substr(durch.Zeitrahmen, '^\d*')) )
       ELSE trunc(sysdate)
     END
   END
 END IH_Naechste_Durchfuehrung,
 
 ROUND( 
 (
 CASE
  WHEN arb.ZEITPUNKT_INDIVIDUELL IS NOT NULL
  THEN arb.ZEITPUNKT_INDIVIDUELL
  ELSE
   CASE
    WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NOT NULL THEN
     CASE
      WHEN arb.ZEITRAHMEN_INDIVIDUELL LIKE '%J' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, 12*to_number(regexp_substr(arb.ZEITRAHMEN_INDIVIDUELL, '^\d*')) ) )
      WHEN arb.ZEITRAHMEN_INDIVIDUELL LIKE '%M' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, to_number(regexp_substr(arb.ZEITRAHMEN_INDIVIDUELL, '^\d*')) ) )
      WHEN arb.ZEITRAHMEN_INDIVIDUELL LIKE '%T' THEN trunc( arb.IH_Letzte_Durchfuehrung + to_number(regexp_substr(arb.ZEITRAHMEN_INDIVIDUELL, '^\d*')) )
     END
    WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NULL AND durch.Zeitrahmen = '0T' THEN sysdate
    WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NULL AND durch.Zeitrahmen = '0M' AND (durch.Zeitrahmen_manuell = '0T' OR durch.Zeitrahmen_manuell = '0M' OR durch.Zeitrahmen_manuell = '0J') THEN sysdate
    ELSE
     CASE
       WHEN arb.IH_Letzte_Durchfuehrung IS NULL THEN sysdate
       WHEN durch.Zeitrahmen = '0M' AND durch.Zeitrahmen_manuell LIKE '%J' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, 12*to_number(regexp_substr(durch.Zeitrahmen_manuell, '^\d*')) ) )
       WHEN durch.Zeitrahmen = '0M' AND durch.Zeitrahmen_manuell LIKE '%M' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, to_number(regexp_substr(durch.Zeitrahmen_manuell, '^\d*')) ) )
       WHEN durch.Zeitrahmen = '0M' AND durch.Zeitrahmen_manuell LIKE '%T' THEN trunc( arb.IH_Letzte_Durchfuehrung + to_number(regexp_substr(durch.Zeitrahmen_manuell, '^\d*')) ) 
       WHEN durch.Zeitrahmen <> '0M' AND durch.Zeitrahmen LIKE '%J' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, 12*to_number(regexp_substr(durch.Zeitrahmen, '^\d*')) ) )
       WHEN durch.Zeitrahmen <> '0M' AND durch.Zeitrahmen LIKE '%M' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, to_number(regexp_substr(durch.Zeitrahmen, '^\d*')) ) )
       WHEN durch.Zeitrahmen <> '0M' AND durch.Zeitrahmen LIKE '%T' THEN trunc( arb.IH_Letzte_Durchfuehrung + to_number(regexp_substr(durch.Zeitrahmen, '^\d*')) )
       ELSE sysdate
     END
   END
 END
 )
  - SYSDATE) AS TAGE_BIS_DURCHFUEHRUNG,

 durch.PRIO,
 durch.Zeitaufwand,
 durch.Veranlasser,
 durch.Durchfuehrung,

 e.ENUM,
 e.XA,
 e.YA,

 obj.UDV_Gewerk || ', ' ||  obj.UDV_ObjektArt || ', ' ||  obj.UDV_ObjektName || ', ' || durch.Name as Bezeichner,
 obj.UDV_ObjektID,
 obj.UDV_ObjektTabelle,
 obj.UDV_Mutter_ObjektID,
 obj.UDV_Mutter_ObjektTabelle,
 obj.XA as UDV_Objekt_XA,
 obj.YA as UDV_Objekt_YA,
 obj.UDV_Gewerk || ';' ||  obj.UDV_ObjektArt || ';' ||  obj.UDV_ObjektID || ';' || obj.ENUM || ';' || durch.ID_GUID || ';' || e.ENUM as ID,
 obj.id_guid || '-' || durch.id_guid as id_guid,
 obj.IH_OBJEKTART,
 arb.IH_ARBEITART

FROM
 /* Verknuepfung zu IH-Objekten sollte ueber Materialisierte Sicht geschehen wegen Performance!!! */
 MV_IHO_DUMMY obj
 JOIN T{1}ARBEITEN_DURCHFUEHRUNG durch ON durch.IH_Objekt = obj.IH_ObjektArt
 JOIN V_IH_ARBEITEN arb ON arb.IH_ArbeitArt = durch.IH_Arbeit AND arb.UDV_ObjektName = obj.UDV_ObjektName
 LEFT JOIN {2}.T_DESKRIPTOR desk ON desk.NAME = 'V_IH_ARBEIT' AND desk.WERT = obj.UDV_Gewerk || ';' || obj.UDV_ObjektArt || ';' || obj.UDV_ObjektName || ';' || durch.Name
 LEFT JOIN {2}.T_ELEMENTE e ON e.ENUM = desk.ENUM
 LEFT JOIN T{1}AUSWAHLFELDER aw ON aw.THEMA = 'Instandhaltung > JaNein' AND TO_CHAR(durch.zyklisch) = aw.SCHLUESSEL

WHERE
 durch.Zyklisch = 0

", m_DBBenutzer, m_DBTabellenPraefix, m_DBBenutzerVirtuell));

            // Reads object rows live from V_IH_OBJEKTE. In the cyclic branch the due date is
            // ZEITPUNKT_INDIVIDUELL when it is later than the last execution. Otherwise it is
            // today if there is no last execution, else the last execution plus the first interval
            // code taken from ZEITRAHMEN_INDIVIDUELL, then Zeitrahmen_manuell when Zeitrahmen is
            // '0M', then Zeitrahmen. The leading digits give n, and a final J adds 12*n months, M
            // adds n months and T adds n days. Example: last execution D with Zeitrahmen '2J'
            // gives add_months(D, 24). A code without leading digits, such as 'J', makes n NULL
            // and the due date NULL.
            m_SQLs.Add(string.Format(@"

  CREATE OR REPLACE FORCE VIEW {0}.V_IH_GESAMT (UDV_GEWERK, UDV_OBJEKTART, UDV_OBJEKTNAME, UDV_MUTTER_OBJEKTART, UDV_MUTTER_OBJEKTNAME, GEMEINDE, STRASSE, HAUSNUMMER, LAGEINFO, UDV_OBJEKTSICHTBAR, ARBEIT, KLASSE, ZUTUN, ZYKLISCH, ZEITRAHMEN, IH_LETZTE_DURCHFUEHRUNG, IH_NAECHSTE_DURCHFUEHRUNG, TAGE_BIS_DURCHFUEHRUNG, PRIO, ZEITAUFWAND, VERANLASSER, DURCHFUEHRUNG, ENUM, XA, YA, BEZEICHNER, UDV_OBJEKTID, UDV_OBJEKTTABELLE, UDV_MUTTER_OBJEKTID, UDV_MUTTER_OBJEKTTABELLE, UDV_OBJEKT_XA, UDV_OBJEKT_YA, ID, ID_GUID, IH_OBJEKTART, IH_ARBEITART) AS 
  SELECT
 /* Zyklische Arbeiten */
 obj.UDV_Gewerk,
 obj.UDV_ObjektArt,
 obj.UDV_ObjektName,
 
 obj.UDV_Mutter_ObjektArt,
 obj.UDV_Mutter_ObjektName,
 
 obj.Gemeinde,
 obj.Strasse,
 obj.Hausnummer,
 obj.LageInfo,
 
 obj.UDV_ObjektSichtbar,
 
 durch.Name as Arbeit,

 arb.KLASSE,
 arb.ARBEIT as ZUTUN,

 aw.WERT AS zyklisch,
 
 CASE
  WHEN arb.ZEITPUNKT_INDIVIDUELL IS NOT NULL AND arb.ZEITPUNKT_INDIVIDUELL > NVL(arb.IH_Letzte_Durchfuehrung, TO_DATE('01.01.1900'))
  THEN 'individuell'
  ELSE
   CASE
   WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NOT NULL THEN
                                CASE
                                 WHEN (SELECT WERT FROM T{1}AUSWAHLFELDER WHERE THEMA = 'Instandhaltung > Arbeiten > Zyklus' AND SCHLUESSEL = arb.ZEITRAHMEN_INDIVIDUELL) IS NOT NULL
                                 THEN (SELECT WERT FROM T{1}AUSWAHLFELDER WHERE THEMA = 'Instandhaltung > Arbeiten > Zyklus' AND SCHLUESSEL = arb.ZEITRAHMEN_INDIVIDUELL)
                                 ELSE 'individuell (' || arb.ZEITRAHMEN_INDIVIDUELL || ')'
                                END
   WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NULL AND durch.Zeitrahmen = '0M' THEN
                                CASE
                                 WHEN (SELECT WERT FROM T{1}AUSWAHLFELDER WHERE THEMA = 'Instandhaltung > Arbeiten > Zyklus' AND SCHLUESSEL = durch.Zeitrahmen_manuell) IS NOT NULL
                                 THEN (SELECT WERT FROM T{1}AUSWAHLFELDER WHERE THEMA = 'Instandhaltung > Arbeiten > Zyklus' AND SCHLUESSEL = durch.Zeitrahmen_manuell)
                                 ELSE 'manuell (' || durch.Zeitrahmen_manuell || ')'
                                END
  ELSE
   CASE
    WHEN (SELECT WERT FROM T{1}AUSWAHLFELDER WHERE THEMA = 'Instandhaltung > Arbeiten > Zyklus' AND SCHLUESSEL = durch.Zeitrahmen) IS NOT NULL
    THEN (SELECT WERT FROM T{1}AUSWAHLFELDER WHERE THEMA = 'Instandhaltung > Arbeiten > Zyklus' AND SCHLUESSEL = durch.Zeitrahmen)
    ELSE durch.Zeitrahmen
   END
  END
 END Zeitrahmen,

 arb.IH_Letzte_Durchfuehrung,
 
 CASE
   WHEN arb.ZEITPUNKT_INDIVIDUELL IS NOT NULL AND arb.ZEITPUNKT_INDIVIDUELL > NVL(arb.IH_Letzte_Durchfuehrung, TO_DATE('01.01.1900'))
   THEN arb.ZEITPUNKT_INDIVIDUELL
   ELSE
   CASE
     WHEN arb.IH_Letzte_Durchfuehrung IS NULL
     THEN trunc(sysdate)
     ELSE
     CASE
       WHEN arb.ZEITRAHMEN_INDIVIDUELL LIKE '%J' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, 12*to_number(regexp_substr(arb.ZEITRAHMEN_INDIVIDUELL, '^\d*')) ) )
       WHEN arb.ZEITRAHMEN_INDIVIDUELL LIKE '%M' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, to_number(regexp_substr(arb.ZEITRAHMEN_INDIVIDUELL, '^\d*')) ) )
       WHEN arb.ZEITRAHMEN_INDIVIDUELL LIKE '%T' THEN trunc( arb.IH_Letzte_Durchfuehrung + to_number(regexp_substr(arb.ZEITRAHMEN_INDIVIDUELL, '^\d*')) )
       WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NULL AND durch.Zeitrahmen = '0M' AND durch.Zeitrahmen_manuell LIKE '%J' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, 12*to_number(regexp_substr(durch.Zeitrahmen_manuell, '^\d*')) ) )
       WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NULL AND durch.Zeitrahmen = '0M' AND durch.Zeitrahmen_manuell LIKE '%M' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, to_number(regexp_substr(durch.Zeitrahmen_manuell, '^\d*')) ) )
       WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NULL AND durch.Zeitrahmen = '0M' AND durch.Zeitrahmen_manuell LIKE '%T' THEN trunc( arb.IH_Letzte_Durchfuehrung + to_number(regexp_substr(durch.Zeitrahmen_manuell, '^\d*')) ) 
       WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NULL AND durch.Zeitrahmen <> '0M' AND durch.Zeitrahmen LIKE '%J' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, 12*to_number(regexp_substr(durch.Zeitrahmen, '^\d*')) ) )
       WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NULL AND durch.Zeitrahmen <> '0M' AND durch.Zeitrahmen LIKE '%M' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, to_number(regexp_substr(durch.Zeitrahmen, '^\d*')) ) )
       WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NULL AND durch.Zeitrahmen <> '0M' AND durch.Zeitrahmen LIKE '%T' THEN trunc( arb.IH_Letzte_Durchfuehrung + to_number(regexp_substr(durch.Zeitrahmen, '^\d*')) )
       ELSE trunc(sysdate)
     END
   END  
 END IH_Naechste_Durchfuehrung,
 
 ROUND(
 (
 CASE
   WHEN arb.ZEITPUNKT_INDIVIDUELL IS NOT NULL AND arb.ZEITPUNKT_INDIVIDUELL > NVL(arb.IH_Letzte_Durchfuehrung, TO_DATE('01.01.1900'))
   THEN arb.ZEITPUNKT_INDIVIDUELL
   ELSE
   CASE
     WHEN arb.IH_Letzte_Durchfuehrung IS NULL
     THEN sysdate
     ELSE
     CASE
       WHEN arb.ZEITRAHMEN_INDIVIDUELL LIKE '%J' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, 12*to_number(regexp_substr(arb.ZEITRAHMEN_INDIVIDUELL, '^\d*')) ) )
       WHEN arb.ZEITRAHMEN_INDIVIDUELL LIKE '%M' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, to_number(regexp_substr(arb.ZEITRAHMEN_INDIVIDUELL, '^\d*')) ) )
       WHEN arb.ZEITRAHMEN_INDIVIDUELL LIKE '%T' THEN trunc( arb.IH_Letzte_Durchfuehrung + to_number(regexp_substr(arb.ZEITRAHMEN_INDIVIDUELL, '^\d*')) )
       WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NULL AND durch.Zeitrahmen = '0M' AND durch.Zeitrahmen_manuell LIKE '%J' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, 12*to_number(regexp_substr(durch.Zeitrahmen_manuell, '^\d*')) ) )
       WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NULL AND durch.Zeitrahmen = '0M' AND durch.Zeitrahmen_manuell LIKE '%M' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, to_number(regexp_substr(durch.Zeitrahmen_manuell, '^\d*')) ) )
       WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NULL AND durch.Zeitrahmen = '0M' AND durch.Zeitrahmen_manuell LIKE '%T' THEN trunc( arb.IH_Letzte_Durchfuehrung + to_number(regexp_substr(durch.Zeitrahmen_manuell, '^\d*')) ) 
       WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NULL AND durch.Zeitrahmen <> '0M' AND durch.Zeitrahmen LIKE '%J' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, 12*to_number(regexp_substr(durch.Zeitrahmen, '^\d*')) ) )
       WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NULL AND durch.Zeitrahmen <> '0M' AND durch.Zeitrahmen LIKE '%M' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, to_number(regexp_substr(durch.Zeitrahmen, '^\d*')) ) )
       WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NULL AND durch.Zeitrahmen <> '0M' AND durch.Zeitrahmen LIKE '%T' THEN trunc( arb.IH_Letzte_Durchfuehrung + to_number(regexp_substr(durch.Zeitrahmen, '^\d*')) )
       ELSE sysdate
     END
   END  
 END
 )
  - SYSDATE) AS TAGE_BIS_DURCHFUEHRUNG,

 durch.PRIO,
 durch.Zeitaufwand,
 durch.Veranlasser,
 durch.Durchfuehrung,

 e.ENUM,
 e.XA,
 e.YA,

 obj.UDV_Gewerk || ', ' ||  obj.UDV_ObjektArt || ', ' ||  obj.UDV_ObjektName || ', ' || durch.Name as Bezeichner,
 obj.UDV_ObjektID,
 obj.UDV_ObjektTabelle,
 obj.UDV_Mutter_ObjektID,
 obj.UDV_Mutter_ObjektTabelle,
 obj.XA as UDV_Objekt_XA,
 obj.YA as UDV_Objekt_YA,
 obj.UDV_Gewerk || ';' ||  obj.UDV_ObjektArt || ';' ||  obj.UDV_ObjektID || ';' || obj.ENUM || ';' || durch.ID_GUID || ';' || e.ENUM as ID,
 obj.id_guid || '-' || durch.id_guid as id_guid,
 obj.IH_OBJEKTART,
 arb.IH_ARBEITART

FROM
 V_IH_OBJEKTE obj
 JOIN T{1}ARBEITEN_DURCHFUEHRUNG durch ON durch.IH_Objekt = obj.IH_ObjektArt AND durch.Zyklisch = 1
 LEFT JOIN V_IH_ARBEITEN arb ON arb.IH_ArbeitArt = durch.IH_Arbeit AND arb.UDV_ObjektName = obj.UDV_ObjektName
 LEFT JOIN {2}.T_DESKRIPTOR desk ON desk.NAME = 'V_IH_ARBEIT' AND desk.WERT = obj.UDV_Gewerk || ';' || obj.UDV_ObjektArt || ';' || obj.UDV_ObjektName || ';' || durch.Name
 LEFT JOIN {2}.T_ELEMENTE e ON e.ENUM = desk.ENUM
 LEFT JOIN T{1}AUSWAHLFELDER aw ON aw.THEMA = 'Instandhaltung > JaNein' AND TO_CHAR(durch.zyklisch) = aw.SCHLUESSEL



UNION



SELECT
 /* Nicht-Zyklische Arbeiten */
 obj.UDV_Gewerk,
 obj.UDV_ObjektArt,
 obj.UDV_ObjektName,
 
 obj.UDV_Mutter_ObjektArt,
 obj.UDV_Mutter_ObjektName,
 
 obj.Gemeinde,
 obj.Strasse,
 obj.Hausnummer,
 obj.LageInfo,

 obj.UDV_ObjektSichtbar,
 
 durch.Name as Arbeit,
 
 arb.KLASSE,
 arb.ARBEIT as ZUTUN,
 
 aw.WERT AS zyklisch,
 
 CASE
  WHEN arb.ZEITPUNKT_INDIVIDUELL IS NOT NULL
  THEN 'individuell'
  ELSE
   CASE
    WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NOT NULL THEN
                                CASE
                                 WHEN arb.ZEITRAHMEN_INDIVIDUELL LIKE '%J' THEN to_number(regexp_substr(arb.ZEITRAHMEN_INDIVIDUELL, '^\d*')) || CASE WHEN to_number(regexp_substr(arb.ZEITRAHMEN_INDIVIDUELL, '^\d*')) = 1 THEN ' Jahr' ELSE ' Jahre' END
                                 WHEN arb.ZEITRAHMEN_INDIVIDUELL LIKE '%M' THEN to_number(regexp_substr(arb.ZEITRAHMEN_INDIVIDUELL, '^\d*')) || CASE WHEN to_number(regexp_substr(arb.ZEITRAHMEN_INDIVIDUELL, '^\d*')) = 1 THEN ' Monat' ELSE ' Monate' END
                                 WHEN arb.ZEITRAHMEN_INDIVIDUELL <> '0T' AND arb.ZEITRAHMEN_INDIVIDUELL LIKE '%T' THEN to_number(regexp_substr(arb.ZEITRAHMEN_INDIVIDUELL, '^\d*')) || CASE WHEN to_number(regexp_substr(arb.ZEITRAHMEN_INDIVIDUELL, '^\d*')) = 1 THEN ' Tag' ELSE ' Tage' END
                                 WHEN arb.ZEITRAHMEN_INDIVIDUELL = '0T' THEN 'ohne'
                                 ELSE 'individuell (' || arb.ZEITRAHMEN_INDIVIDUELL || ')'
                                END
    WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NULL AND durch.Zeitrahmen = '0M' THEN
                                CASE
                                 WHEN durch.Zeitrahmen_manuell LIKE '%J' THEN to_number(regexp_substr(durch.Zeitrahmen_manuell, '^\d*')) || CASE WHEN to_number(regexp_substr(durch.Zeitrahmen_manuell, '^\d*')) = 1 THEN ' Jahr' ELSE ' Jahre' END
                                 WHEN durch.Zeitrahmen_manuell LIKE '%M' THEN to_number(regexp_substr(durch.Zeitrahmen_manuell, '^\d*')) || CASE WHEN to_number(regexp_substr(durch.Zeitrahmen_manuell, '^\d*')) = 1 THEN ' Monat' ELSE ' Monate' END
                                 WHEN durch.Zeitrahmen_manuell <> '0T' AND durch.Zeitrahmen_manuell LIKE '%T' THEN to_number(regexp_substr(durch.Zeitrahmen_manuell, '^\d*')) || CASE WHEN to_number(regexp_substr(durch.Zeitrahmen_manuell, '^\d*')) = 1 THEN ' Tag' ELSE ' Tage' END
                                 WHEN durch.Zeitrahmen_manuell = '0T' THEN 'ohne'
                                 ELSE 'manuell (' || durch.Zeitrahmen_manuell || ')'
                                END
    ELSE
     CASE
      WHEN durch.Zeitrahmen LIKE '%J' THEN to_number(regexp_substr(durch.Zeitrahmen, '^\d*')) || CASE WHEN to_number(regexp_substr(durch.Zeitrahmen, '^\d*')) = 1 THEN ' Jahr' ELSE ' Jahre' END
      WHEN durch.Zeitrahmen LIKE '%M' THEN to_number(regexp_substr(durch.Zeitrahmen, '^\d*')) || CASE WHEN to_number(regexp_substr(durch.Zeitrahmen, '^\d*')) = 1 THEN ' Monat' ELSE ' Monate' END
      WHEN durch.Zeitrahmen <> '0T' AND durch.Zeitrahmen LIKE '%T' THEN to_number(regexp_substr(durch.Zeitrahmen, '^\d*')) || CASE WHEN to_number(regexp_substr(durch.Zeitrahmen, '^\d*')) = 1 THEN ' Tag' ELSE ' Tage' END
      WHEN durch.Zeitrahmen = '0T' THEN 'ohne'
     ELSE durch.Zeitrahmen
   END
  END
 END Zeitrahmen,

 NULL AS IH_Letzte_Durchfuehrung,
 
 CASE
  WHEN arb.ZEITPUNKT_INDIVIDUELL IS NOT NULL
  THEN arb.ZEITPUNKT_INDIVIDUELL
  ELSE
   CASE
    WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NOT NULL THEN
     CASE
      WHEN arb.ZEITRAHMEN_INDIVIDUELL LIKE '%J' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, 12*to_number(regexp_substr(arb.ZEITRAHMEN_INDIVIDUELL, '^\d*')) ) )
      WHEN arb.ZEITRAHMEN_INDIVIDUELL LIKE '%M' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, to_number(regexp_substr(arb.ZEITRAHMEN_INDIVIDUELL, '^\d*')) ) )
      WHEN arb.ZEITRAHMEN_INDIVIDUELL LIKE '%T' THEN trunc( arb.IH_Letzte_Durchfuehrung + to_number(regexp_substr(arb.ZEITRAHMEN_INDIVIDUELL, '^\d*')) )
     END
    WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NULL AND durch.Zeitrahmen = '0T' THEN trunc(sysdate)
    WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NULL AND durch.Zeitrahmen = '0M' AND (durch.Zeitrahmen_manuell = '0T' OR durch.Zeitrahmen_manuell = '0M' OR durch.Zeitrahmen_manuell = '0J') THEN trunc(sysdate)
    ELSE
     CASE
       WHEN arb.IH_Letzte_Durchfuehrung IS NULL THEN trunc(sysdate)
       WHEN durch.Zeitrahmen = '0M' AND durch.Zeitrahmen_manuell LIKE '%J' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, 12*to_number(regexp_substr(durch.Zeitrahmen_manuell, '^\d*')) ) )
       WHEN durch.Zeitrahmen = '0M' AND durch.Zeitrahmen_manuell LIKE '%M' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, to_number(regexp_substr(durch.Zeitrahmen_manuell, '^\d*')) ) )
       WHEN durch.Zeitrahmen = '0M' AND durch.Zeitrahmen_manuell LIKE '%T' THEN trunc( arb.IH_Letzte_Durchfuehrung + to_number(regexp_substr(durch.Zeitrahmen_manuell, '^\d*')) ) 
       WHEN durch.Zeitrahmen <> '0M' AND durch.Zeitrahmen LIKE '%J' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, 12*to_number(regexp_substr(durch.Zeitrahmen, '^\d*')) ) )
       WHEN durch.Zeitrahmen <> '0M' AND durch.Zeitrahmen LIKE '%M' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, to_number(regexp_substr(durch.Zeitrahmen, '^\d*')) ) )
       WHEN durch.Zeitrahmen <> '0M' AND durch.Zeitrahmen LIKE '%T' THEN trunc( arb.IH_Letzte_Durchfuehrung + to_number(regexp_substr(durch.Zeitrahmen, '^\d*')) )
       ELSE trunc(sysdate)
     END
   END
 END IH_Naechste_Durchfuehrung,
 
 ROUND( 
 (
 CASE
  WHEN arb.ZEITPUNKT_INDIVIDUELL IS NOT NULL
  THEN arb.ZEITPUNKT_INDIVIDUELL
  ELSE
   CASE
    WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NOT NULL THEN
     CASE
      WHEN arb.ZEITRAHMEN_INDIVIDUELL LIKE '%J' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, 12*to_number(regexp_substr(arb.ZEITRAHMEN_INDIVIDUELL, '^\d*')) ) )
      WHEN arb.ZEITRAHMEN_INDIVIDUELL LIKE '%M' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, to_number(regexp_substr(arb.ZEITRAHMEN_INDIVIDUELL, '^\d*')) ) )
      WHEN arb.ZEITRAHMEN_INDIVIDUELL LIKE '%T' THEN trunc( arb.IH_Letzte_Durchfuehrung + to_number(regexp_substr(arb.ZEITRAHMEN_INDIVIDUELL, '^\d*')) )
     END
    WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NULL AND durch.Zeitrahmen = '0T' THEN sysdate
    WHEN arb.ZEITRAHMEN_INDIVIDUELL IS NULL AND durch.Zeitrahmen = '0M' AND (durch.Zeitrahmen_manuell = '0T' OR durch.Zeitrahmen_manuell = '0M' OR durch.Zeitrahmen_manuell = '0J') THEN sysdate
    ELSE
     CASE
       WHEN arb.IH_Letzte_Durchfuehrung IS NULL THEN sysdate
       WHEN durch.Zeitrahmen = '0M' AND durch.Zeitrahmen_manuell LIKE '%J' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, 12*to_number(regexp_substr(durch.Zeitrahmen_manuell, '^\d*')) ) )
       WHEN durch.Zeitrahmen = '0M' AND durch.Zeitrahmen_manuell LIKE '%M' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, to_number(regexp_substr(durch.Zeitrahmen_manuell, '^\d*')) ) )
       WHEN durch.Zeitrahmen = '0M' AND durch.Zeitrahmen_manuell LIKE '%T' THEN trunc( arb.IH_Letzte_Durchfuehrung + to_number(regexp_substr(durch.Zeitrahmen_manuell, '^\d*')) ) 
       WHEN durch.Zeitrahmen <> '0M' AND durch.Zeitrahmen LIKE '%J' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, 12*to_number(regexp_substr(durch.Zeitrahmen, '^\d*')) ) )
       WHEN durch.Zeitrahmen <> '0M' AND durch.Zeitrahmen LIKE '%M' THEN trunc( add_months( arb.IH_Letzte_Durchfuehrung, to_number(regexp_substr(durch.Zeitrahmen, '^\d*')) ) )
       WHEN durch.Zeitrahmen <> '0M' AND durch.Zeitrahmen LIKE '%T' THEN trunc( arb.IH_Letzte_Durchfuehrung + to_number(regexp_substr(durch.Zeitrahmen, '^\d*')) )
       ELSE sysdate
     END
   END
 END
 )
  - SYSDATE) AS TAGE_BIS_DURCHFUEHRUNG,

 durch.PRIO,
 durch.Zeitaufwand,
 durch.Veranlasser,
 durch.Durchfuehrung,

 e.ENUM,
 e.XA,
 e.YA,

 obj.UDV_Gewerk || ', ' ||  obj.UDV_ObjektArt || ', ' ||  obj.UDV_ObjektName || ', ' || durch.Name as Bezeichner,
 obj.UDV_ObjektID,
 obj.UDV_ObjektTabelle,
 obj.UDV_Mutter_ObjektID,
 obj.UDV_Mutter_ObjektTabelle,
 obj.XA as UDV_Objekt_XA,
 obj.YA as UDV_Objekt_YA,
 obj.UDV_Gewerk || ';' ||  obj.UDV_ObjektArt || ';' ||  obj.UDV_ObjektID || ';' || obj.ENUM || ';' || durch.ID_GUID || ';' || e.ENUM as ID,
 obj.id_guid || '-' || durch.id_guid as id_guid,
 obj.IH_OBJEKTART,
 arb.IH_ARBEITART

FROM
 V_IH_OBJEKTE obj
 JOIN T{1}ARBEITEN_DURCHFUEHRUNG durch ON durch.IH_Objekt = obj.IH_ObjektArt
 JOIN V_IH_ARBEITEN arb ON arb.IH_ArbeitArt = durch.IH_Arbeit AND arb.UDV_ObjektName = obj.UDV_ObjektName
 LEFT JOIN {2}.T_DESKRIPTOR desk ON desk.NAME = 'V_IH_ARBEIT' AND desk.WERT = obj.UDV_Gewerk || ';' || obj.UDV_ObjektArt || ';' || obj.UDV_ObjektName || ';' || durch.Name
 LEFT JOIN {2}.T_ELEMENTE e ON e.ENUM = desk.ENUM
 LEFT JOIN T{1}AUSWAHLFELDER aw ON aw.THEMA = 'Instandhaltung > JaNein' AND TO_CHAR(durch.zyklisch) = aw.SCHLUESSEL

WHERE
 durch.Zyklisch = 0

", m_DBBenutzer, m_DBTabellenPraefix, m_DBBenutzerVirtuell));

            // Stores the rows of V_IH_GESAMT as they are when it is created.
            // TAGE_BIS_DURCHFUEHRUNG is ROUND(due date minus SYSDATE) in days, so the materialized
            // copy keeps the value of that moment. For example, a due date ten days after today's
            // midnight, computed at 18:00, gives ROUND(10 - 0.75) = ROUND(9.25) = 9, and the copy
            // shows 9 until it is refreshed. The fallbacks in that column use SYSDATE itself, so
            // they give exactly 0. Like the other materialized views, this statement fails if
            // MV{1}GESAMT already exists.
            m_SQLs.Add(string.Format(@"

  CREATE MATERIALIZED VIEW {0}.MV{1}GESAMT (UDV_GEWERK, UDV_OBJEKTART, UDV_OBJEKTNAME, UDV_MUTTER_OBJEKTART, UDV_MUTTER_OBJEKTNAME, GEMEINDE, STRASSE, HAUSNUMMER, LAGEINFO, UDV_OBJEKTSICHTBAR, ARBEIT, KLASSE, ZUTUN, ZYKLISCH, ZEITRAHMEN, IH_LETZTE_DURCHFUEHRUNG, IH_NAECHSTE_DURCHFUEHRUNG, TAGE_BIS_DURCHFUEHRUNG, PRIO, ZEITAUFWAND, VERANLASSER, DURCHFUEHRUNG, ENUM, XA, YA, BEZEICHNER, UDV_OBJEKTID, UDV_OBJEKTTABELLE, UDV_MUTTER_OBJEKTID, UDV_MUTTER_OBJEKTTABELLE, UDV_OBJEKT_XA, UDV_OBJEKT_YA, ID, ID_GUID, IH_OBJEKTART, IH_ARBEITART)
  AS SELECT * FROM V_IH_GESAMT

", m_DBBenutzer, m_DBTabellenPraefix, m_DBBenutzerVirtuell));

            // Placeholder effort rows. Each of the three selects aggregates over the single DUAL
            // row without GROUP BY, so each yields one row. (SYSDATE + 1) - SYSDATE is one day,
            // and times 24 gives AUFWAND 24. COUNT(*) gives 1, so AUFWAND_PRO_DATENSATZ is 24 / 1
            // = 24. JAHR is the current year at query time. The rows differ only in OBJEKT and
            // ARBEIT (Objekt1/Arbeit1, Objekt2/Arbeit1, Objekt2/Arbeit2), so UNION keeps all
            // three. The commented lines inside the string are not part of the view.
            m_SQLs.Add(string.Format(@"
 CREATE OR REPLACE FORCE VIEW {0}.V_IH_AUFWAND_DUMMY (JAHR, GEWERK, OBJEKT, ARBEIT, AUFWAND, ANZAHL_DATENSAETZE, AUFWAND_PRO_DATENSATZ) AS 
 SELECT
  EXTRACT(YEAR FROM SYSDATE) AS JAHR,
  /* EXTRACT(YEAR FROM DATUM) AS JAHR, */
  'Gewerk' AS GEWERK,
  'Objekt1' AS OBJEKT,
  'Arbeit1' AS ARBEIT,
  ROUND(SUM(((SYSDATE + 1) - (SYSDATE)) * 24), 2) AS AUFWAND,
  /* ROUND(SUM(ZEIT_AUFWAND), 2) AS AUFWAND, */
  COUNT(*) AS ANZAHL_DATENSAETZE,
  ROUND(SUM(((SYSDATE + 1) - (SYSDATE)) * 24) / COUNT(*), 2) AS AUFWAND_PRO_DATENSATZ
  /* ROUND(SUM(ZEIT_AUFWAND) / COUNT(*), 2) AS AUFWAND_PRO_DATENSATZ */
 FROM
  DUAL
 /*
 GROUP BY
  EXTRACT(YEAR FROM DATUM)
 */

 UNION

 SELECT
  EXTRACT(YEAR FROM SYSDATE) AS JAHR,
  /* EXTRACT(YEAR FROM DATUM) AS JAHR, */
  'Gewerk' AS GEWERK,
  'Objekt2' AS OBJEKT,
  'Arbeit1' AS ARBEIT,
  ROUND(SUM(((SYSDATE + 1) - (SYSDATE)) * 24), 2) AS AUFWAND,
  /* ROUND(SUM(ZEIT_AUFWAND), 2) AS AUFWAND, */
  COUNT(*) AS ANZAHL_DATENSAETZE,
  ROUND(SUM(((SYSDATE + 1) - (SYSDATE)) * 24) / COUNT(*), 2) AS AUFWAND_PRO_DATENSATZ
  /* ROUND(SUM(ZEIT_AUFWAND) / COUNT(*), 2) AS AUFWAND_PRO_DATENSATZ */
 FROM
  DUAL
 /*
 GROUP BY
  EXTRACT(YEAR FROM DATUM)
 */

 UNION

 SELECT
  EXTRACT(YEAR FROM SYSDATE) AS JAHR,
  /* EXTRACT(YEAR FROM DATUM) AS JAHR, */
  'Gewerk' AS GEWERK,
  'Objekt2' AS OBJEKT,
  'Arbeit2' AS ARBEIT,
  ROUND(SUM(((SYSDATE + 1) - (SYSDATE)) * 24), 2) AS AUFWAND,
  /* ROUND(SUM(ZEIT_AUFWAND), 2) AS AUFWAND, */
  COUNT(*) AS ANZAHL_DATENSAETZE,
  ROUND(SUM(((SYSDATE + 1) - (SYSDATE)) * 24) / COUNT(*), 2) AS AUFWAND_PRO_DATENSATZ
  /* ROUND(SUM(ZEIT_AUFWAND) / COUNT(*), 2) AS AUFWAND_PRO_DATENSATZ */
 FROM
  DUAL
 /*
 GROUP BY
  EXTRACT(YEAR FROM DATUM)
 */

", m_DBBenutzer, m_DBTabellenPraefix, m_DBBenutzerVirtuell));

            // Combines effort sources with UNION, which removes duplicate rows, unlike the UNION
            // ALL in V_IH_OBJEKTE and V_IH_ARBEITEN. Both selects read V_IH_AUFWAND_DUMMY and
            // return the same three rows, so this view returns three rows, not six. Any further
            // source must supply the seven columns in this order, because UNION matches them by
            // position.
            m_SQLs.Add(string.Format(@"

  CREATE OR REPLACE FORCE VIEW {0}.V_IH_AUFWAND_GESAMT (JAHR, GEWERK, OBJEKT, ARBEIT, AUFWAND, ANZAHL_DATENSAETZE, AUFWAND_PRO_DATENSATZ) AS 
  SELECT JAHR, GEWERK, OBJEKT, ARBEIT, AUFWAND, ANZAHL_DATENSAETZE, AUFWAND_PRO_DATENSATZ FROM V_IH_AUFWAND_DUMMY UNION
  SELECT JAHR, GEWERK, OBJEKT, ARBEIT, AUFWAND, ANZAHL_DATENSAETZE, AUFWAND_PRO_DATENSATZ FROM V_IH_AUFWAND_DUMMY

", m_DBBenutzer, m_DBTabellenPraefix, m_DBBenutzerVirtuell));

            // Stored copy of V_IH_AUFWAND_GESAMT, so its JAHR values are those of the creation
            // moment until a refresh. Like the other materialized views, it fails if the object
            // already exists, and it needs V_IH_AUFWAND_GESAMT to compile when the statement runs.
            m_SQLs.Add(string.Format(@"

  CREATE MATERIALIZED VIEW {0}.MV{1}AUFWAND_GESAMT (JAHR, GEWERK, OBJEKT, ARBEIT, AUFWAND, ANZAHL_DATENSAETZE, AUFWAND_PRO_DATENSATZ)
  AS SELECT * FROM V_IH_AUFWAND_GESAMT

", m_DBBenutzer, m_DBTabellenPraefix, m_DBBenutzerVirtuell));

            // Sums ZEITAUFWAND from V_IH_GESAMT per year of the next due date, UDV_GEWERK and
            // UDV_OBJEKTART. Rows whose IH_NAECHSTE_DURCHFUEHRUNG is NULL, such as a non-cyclic
            // work with an individual interval but no last execution, fall into one group with
            // JAHR NULL. SUM ignores NULL efforts and is NULL only when every effort in a group is
            // NULL. The view reads the live V_IH_GESAMT, not MV{1}GESAMT, so each query recomputes
            // all due dates. EDITIONABLE, an Oracle edition-based redefinition option, appears
            // only in this statement.
            m_SQLs.Add(string.Format(@"

CREATE OR REPLACE FORCE EDITIONABLE VIEW {0}.V_IH_AUFWAND_ZUTUN (JAHR, UDV_GEWERK, UDV_OBJEKTART, ZEITAUFWAND) AS 
SELECT
  EXTRACT(YEAR FROM IH_NAECHSTE_DURCHFUEHRUNG) AS JAHR,
  UDV_GEWERK,
  UDV_OBJEKTART,
  SUM(ZEITAUFWAND) AS ZEITAUFWAND
FROM
  V_IH_GESAMT
GROUP BY
  EXTRACT(YEAR FROM IH_NAECHSTE_DURCHFUEHRUNG),
  UDV_GEWERK,
  UDV_OBJEKTART

", m_DBBenutzer, m_DBTabellenPraefix, m_DBBenutzerVirtuell));

            // Stored copy of V_IH_AUFWAND_ZUTUN, which reads V_IH_GESAMT, so it holds the due
            // years and sums computed at creation, and they change only when it is refreshed. It
            // is the last statement, placed after everything it depends on, and it fails if the
            // object already exists.
            m_SQLs.Add(string.Format(@"

  CREATE MATERIALIZED VIEW {0}.MV{1}AUFWAND_ZUTUN (JAHR, UDV_GEWERK, UDV_OBJEKTART, ZEITAUFWAND)
  AS SELECT * FROM V_IH_AUFWAND_ZUTUN

", m_DBBenutzer, m_DBTabellenPraefix, m_DBBenutzerVirtuell));

            // The list is complete here. SQLsAufDBAusfuehren is called without arguments, so
            // whatever it executes must come from instance state such as m_SQLs. A false result
            // ends this method with false after an error entry. Nothing here drops objects that
            // were already created, and Oracle commits each DDL statement implicitly, so views
            // that were created stay in the database.
            if (!SQLsAufDBAusfuehren())
            {
                // The entry is logged at Fehler level with a fixed text. The caller learns of the
                // failure only through the false return value.
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("Fehler beim Ausführen der SQLs!"));

                // This returns before the success message, so the log of one run holds either the
                // error entry or the success entry, never both.
                return false;
            }

            // This is reached only when SQLsAufDBAusfuehren returned true.
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("- ORACLE-Views erfolgreich angelegt."));

            // This is the only success exit. m_SQLs stays filled with these statements after the
            // method returns, until the next call replaces the list.
            return true;
        }
    }
}
