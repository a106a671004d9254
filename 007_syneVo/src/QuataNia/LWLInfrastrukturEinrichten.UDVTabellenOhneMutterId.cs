/*
 * Builds the SQL that registers seven LWL table definitions in T_Sachdaten_Tabellen, one INSERT
 * per definition, each with MutterId left NULL so none is tied to a parent table. Each INSERT
 * stores SQL as quoted text: a SELECT that lists the rows and, for most entries, a SELECT that
 * prefills a new record. Schema and table names are spliced in with String.Format from the
 * instance fields m_DBBenutzer, m_DBTabellenPraefix, m_UDVTabellenPraefix, m_DBBenutzerStrom and
 * m_DBBenutzerFachschalenPara. The method only builds and returns these strings; it opens no
 * connection and runs nothing, so the caller decides how and when they are executed.
 */
using System;
using System.Collections.Generic;

namespace QuataNia
	{
	public partial class LWLInfrastrukturEinrichten
		{
		#region SQL
		
		#region GibUDVTabellenOhneMutterIdSQL
		/// <summary>
		/// Returns one INSERT string per table definition. The placeholders mean the same thing in
		/// every statement: {0} is m_DBBenutzer and forms the Datenquelle value '{0}.NET'; {1} is
		/// m_DBTabellenPraefix and is inserted after the leading T of each physical table name; {2}
		/// is m_UDVTabellenPraefix and prefixes the Id. For example, with a table prefix of ABC_,
		/// T{1}KNOTEN becomes TABC_KNOTEN. The embedded SQL is a string literal inside the VALUES
		/// list, so its single quotes are doubled ('') and become single quotes again once stored.
		/// Any literal brace must be written as {{ or }}, or String.Format throws a
		/// FormatException.
		/// </summary>
		private List<string> GibUDVTabellenOhneMutterIdSQL()
			{
			// Statements are appended in a fixed order and returned in that same order:
			// Auswahlfelder, Farbcodes, Projekte, Strecken, Förderanträge, Fördertatbestände,
			// Kunden.
			List<string> _sqlStmts = new List<string>();

			#region LWL > Auswahlfelder
			// Registers the selection-value table, sorted by THEMA and then WERT. ID_GUID is the
			// key field and WERT is the display field. The new-record query creates a fresh key
			// with RAWTOHEX(SYS_GUID()) and leaves the remaining fields NULL. This statement lists
			// fewer columns than most of the later ones, so its VALUES tuple must stay aligned
			// position by position with its own column list when either is edited.
			_sqlStmts.Add( String.Format( @"

INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`) VALUES ('{2}Auswahlfelder','LWL > Auswahlfelder','Wert',NULL,NULL,'{0}.NET','T{1}AUSWAHLFELDER','SELECT 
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
  RAWTOHEX(SYS_GUID()) AS ID_GUID
FROM 
  DUAL',NULL,NULL,NULL,NULL,NULL,'ID_GUID','WERT',NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL)
  
", m_DBBenutzer, m_DBTabellenPraefix, m_UDVTabellenPraefix ) );
			#endregion LWL > Auswahlfelder

			#region LWL > Farbcodes
			// Registers the colour-code table. Its display field BEZEICHNER joins FARBCODE and
			// FARBE with a semicolon, so a code A with colour rot is shown as A;rot. This is the
			// only statement whose column list ends with App_FunktionNachImport, and its VALUES
			// tuple carries one extra trailing NULL to match.
			_sqlStmts.Add( String.Format( @"

INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`,`App_ImportIndex`,`StandardFarbschema`,`App_ObjekteNachEntfernung`,`App_FormularName_PDF`,`App_PDFErzeugen`,`App_Herkunft`,`App_HerkunftReferenzTabellenId`,`WebUDV`,`Standardsonderfunktion`,`App_FunktionNachImport`) VALUES ('{2}Farbcodes','LWL > Farbcodes','LWL-Farbcode',NULL,NULL,'{0}.NET','T{1}VWG_FARBCODE','SELECT
  fc.FARBCODE,
  fc.FASERNUMMER,
  fc.FARBE,
  fc.BEMERKUNG,

  fc.ID_GUID,
  fc.FARBCODE || '';'' || fc.FARBE AS BEZEICHNER

FROM
  T{1}VWG_FARBCODE fc

ORDER BY
  fc.FARBCODE,
  fc.FASERNUMMER',NULL,'SELECT 
  RawToHex( sys_guid() ) as ID_GUID,
  NULL AS FARBCODE,
  NULL AS FASERNUMMER,
  NULL AS FARBE,
  NULL AS BEMERKUNG

FROM 
  DUAL',NULL,NULL,NULL,NULL,NULL,'ID_GUID','BEZEICHNER',NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,0,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0,NULL,0,NULL,NULL,0,NULL,NULL)

", m_DBBenutzer, m_DBTabellenPraefix, m_UDVTabellenPraefix ) );
			#endregion LWL > Farbcodes

			#region LWL > Projekte
			// Registers the project list. Three WITH subqueries count rows per ID_PROJEKT in
			// T{1}DIENSTE, T{1}KABEL and T{1}KNOTEN. Each is LEFT JOINed on the project's ID_GUID,
			// and NVL turns a missing count into 0. For example, a project with three cables and
			// no services shows ANZAHL_DIENSTE 0 and ANZAHL_KABEL 3. ORDER BY 1 sorts by the first
			// selected column, NAME.
			_sqlStmts.Add( String.Format( @"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`) VALUES ('{2}Projekte','LWL > Projekte','LWL-Projekt',NULL,NULL,'{0}.NET','T{1}PROJEKTE','WITH
V_DIENSTE AS
(
  SELECT
    COUNT(*) AS ANZAHL,
    ID_PROJEKT
  FROM
    T{1}DIENSTE
  GROUP BY
    ID_PROJEKT
),
V_KABEL AS
(
  SELECT
    COUNT(*) AS ANZAHL,
    ID_PROJEKT
  FROM
    T{1}KABEL
  GROUP BY
    ID_PROJEKT
),
V_KNOTEN AS
(
  SELECT
    COUNT(*) AS ANZAHL,
    ID_PROJEKT
  FROM
    T{1}KNOTEN
  GROUP BY
    ID_PROJEKT
)

SELECT
  p.NAME,
  
  NVL(d.ANZAHL, 0) AS ANZAHL_DIENSTE,
  NVL(ka.ANZAHL, 0) AS ANZAHL_KABEL,
  NVL(kn.ANZAHL, 0) AS ANZAHL_KNOTEN,
  
  p.BEMERKUNG,

  p.ID_GUID

FROM
  T{1}PROJEKTE p
  LEFT JOIN V_DIENSTE d ON d.ID_PROJEKT = p.ID_GUID
  LEFT JOIN V_KABEL ka ON ka.ID_PROJEKT = p.ID_GUID
  LEFT JOIN V_KNOTEN kn ON kn.ID_PROJEKT = p.ID_GUID

ORDER BY
  1',NULL,'SELECT 
  RawToHex( sys_guid() ) as ID_GUID,
  NULL AS NAME,
  NULL AS BEMERKUNGEN

FROM 
  DUAL',NULL,NULL,NULL,NULL,NULL,'ID_GUID','NAME',NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL)

", m_DBBenutzer, m_DBTabellenPraefix, m_UDVTabellenPraefix ) );
			#endregion LWL > Projekte

			#region LWL > Strecken
			// Registers the route table. V_Steckplatz resolves each patch slot to its node, patch
			// field and type labels, taken from T{1}AUSWAHLFELDER via THEMA and SCHLUESSEL. It
			// also builds a readable slot label. Only when rf.Typ is 1 does the slot type choose
			// the numbering: QUAD uses CU_QUADADERNUMMER, DUPLEX uses CU_DOPPELADERNUMMER, and
			// anything else uses the plain number. The same slot view is LEFT JOINed twice, as the
			// from side (sv) and the to side (sn), so a route with an unresolved end still appears
			// with NULL fields. Sorting applies TO_NUMBER to the first digit run, so slot 2 comes
			// before slot 10, and then uses the full text to break ties. The entry has no
			// new-record SQL and is marked read-only.
			_sqlStmts.Add( String.Format( @"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`,`App_ImportIndex`,`StandardFarbschema`,`App_ObjekteNachEntfernung`,`App_FormularName_PDF`,`App_PDFErzeugen`,`App_Herkunft`,`App_HerkunftReferenzTabellenId`,`WebUDV`,`Standardsonderfunktion`) VALUES ('{2}Strecken','LWL > Strecken','LWL-Strecke',NULL,NULL,'{0}.NET','T{1}STRECKEN','WITH
V_Steckplatz as
(
SELECT
 k.nummer as Knoten_Nummer,
 k.name as Knoten_Name,
 kt.Wert as Knoten_Typ,
 
 rf.Name as Rangierfeld_Name,
 rt.Wert as Rangierfeld_Typ,
 
 sp.id_guid as Steckplatz_id,
 CASE
  WHEN rf.Typ = 1 THEN 
   CASE
    WHEN UPPER(rf.STECKPLATZ_TYP) LIKE ''%QUAD%'' THEN CU_QUADADERNUMMER(sp.Nummer)
    WHEN UPPER(rf.STECKPLATZ_TYP) LIKE ''%DUPLEX%'' THEN CU_DOPPELADERNUMMER(sp.Nummer)
    ELSE TO_CHAR(sp.Nummer)
   END
  ELSE TO_CHAR(sp.Nummer)
 END as Steckplatz_Nummer,
 
 ''('' || kt.Wert || '': '' || k.nummer || '' - '' || k.Name || '') ('' || rt.Wert || '' - '' || rf.Name || '') (Steckplatz: ''
 ||
 CASE
  WHEN rf.Typ = 1 THEN 
   CASE
    WHEN UPPER(rf.STECKPLATZ_TYP) LIKE ''%QUAD%'' THEN CU_QUADADERNUMMER(sp.Nummer)
    WHEN UPPER(rf.STECKPLATZ_TYP) LIKE ''%DUPLEX%'' THEN CU_DOPPELADERNUMMER(sp.Nummer)
    ELSE TO_CHAR(sp.Nummer)
   END
  ELSE TO_CHAR(sp.Nummer)
 END
 || '')'' as Steckplatz_Bezeichner 
 
FROM
 t{1}knoten k
 
   JOIN T{1}AUSWAHLFELDER kt
   ON kt.Thema = ''Knoten > Typ''
    and kt.schluessel = k.Typ
 
  JOIN T{1}RANGIER_FELDER rf
   ON rf.id_knoten = k.id_guid
   
  JOIN T{1}AUSWAHLFELDER rt
   ON rt.Thema = ''Rangierfeld > Typ''
    and rt.schluessel = rf.Typ
   
  JOIN T{1}RANGIER_STECKPLAETZE sp
   ON sp.id_rangier_feld = rf.id_guid
)


SELECT
 sv.Knoten_Nummer as Knoten_Nummer_von,
 sv.Knoten_Name as Knoten_Name_von,
 sv.Knoten_Typ as Knoten_Typ_von,
 
 sv.Rangierfeld_Name as Rangierfeld_Name_von,
 sv.Rangierfeld_Typ as Rangierfeld_Typ_von,
 
 sv.Steckplatz_Nummer as Steckplatz_Nummer_von,
 
 sv.Steckplatz_Bezeichner as Steckplatz_Bezeichner_von,
 

 
 
 sn.Knoten_Nummer as Knoten_Nummer_nach,
 sn.Knoten_Name as Knoten_Name_nach,
 sn.Knoten_Typ as Knoten_Typ_nach,
 
 sn.Rangierfeld_Name as Rangierfeld_Name_nach,
 sn.Rangierfeld_Typ as Rangierfeld_Typ_nach,
 
 sn.Steckplatz_Nummer as Steckplatz_Nummer_nach,
 
 sn.Steckplatz_Bezeichner as Steckplatz_Bezeichner_nach,
 
 
 s.faser_verbunden,
 
 (
   SELECT 
    count(*)
   FROM 
    T{1}STRECKEN_FASERN
   WHERE 
    ID_Strecke = s.id_guid
 ) as Anzahl_Fasern,

 s.datum, 

 s.id_guid
 
FROM
 T{1}Strecken s
 
  LEFT JOIN V_Steckplatz sv
   ON sv.Steckplatz_id = s.id_steckplatz_von
   
  LEFT JOIN V_Steckplatz sn
   ON sn.Steckplatz_id = s.id_steckplatz_nach
   
   
ORDER BY
 sv.Knoten_Nummer,
 sv.Rangierfeld_Name,
 TO_NUMBER(REGEXP_SUBSTR( sv.Steckplatz_Nummer, ''\d+'' )),
 sv.Steckplatz_Nummer',NULL,NULL,NULL,NULL,NULL,NULL,NULL,'ID_GUID','STECKPLATZ_BEZEICHNER_VON',NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,0,NULL,0,NULL,NULL,0,NULL)

", m_DBBenutzer, m_DBTabellenPraefix, m_UDVTabellenPraefix ) );
			#endregion LWL > Strecken

			#region LWL > Förderanträge
			// Registers the funding-application table. Its new-record SQL holds two queries
			// separated by a line containing only #. The first proposes the next NUMMER as MAX+1
			// via COALESCE, which gives 1 for an empty table and 8 when the highest existing
			// number is 7. The second creates the ID_GUID. Only placeholders {0} to {2} appear in
			// this text.
			_sqlStmts.Add( String.Format( @"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`,`App_ImportIndex`,`StandardFarbschema`,`App_ObjekteNachEntfernung`,`App_FormularName_PDF`,`App_PDFErzeugen`,`App_Herkunft`,`App_HerkunftReferenzTabellenId`,`WebUDV`,`Standardsonderfunktion`) VALUES ('{2}Förderanträge','LWL > Förderanträge','LWL-Förderantrag','LWL-Förderanträge',NULL,'{0}.NET','T{1}FOERDERANTRAEGE','SELECT
  f.NUMMER,
  f.NAME,
  f.BEMERKUNGEN,

  f.ID_GUID

FROM
  T{1}FOERDERANTRAEGE f

ORDER BY
  1',NULL,'SELECT 
  COALESCE(MAX(NUMMER) + 1, 1) AS NUMMER
FROM 
  T{1}FOERDERANTRAEGE

#

SELECT 
  RAWTOHEX(SYS_GUID()) AS ID_GUID,
  NULL AS NAME,
  NULL AS BEMERKUNGEN
FROM 
  DUAL
',NULL,NULL,NULL,NULL,NULL,'ID_GUID','NAME',NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,0,NULL,0,NULL,NULL,0,NULL)

", m_DBBenutzer, m_DBTabellenPraefix, m_UDVTabellenPraefix, m_DBBenutzerStrom, m_DBBenutzerFachschalenPara ) );
			#endregion LWL > Förderanträge

			#region LWL > Fördertatbestände
			// Registers the funding-item table. It is linked to its application through ID_ANTRAG
			// and to a drawing element through a descriptor named S_NR_LWL_FOERDERTATBESTAND whose
			// WERT equals NUMMER as text. That descriptor name reappears later in the VALUES as
			// DeskriptorName and must stay identical in both places. {3} (m_DBBenutzerStrom)
			// qualifies T_DESKRIPTOR, T_ELEMENTE and T_LAYER and is also stored as a value in the
			// VALUES list. In the tooltip, CHR(13) separates the lines, and each CASE without ELSE
			// yields NULL, so an empty Leerrohre or Kabel value adds no line. The comment block
			// inside the new-record query keeps those columns out of the prefilled record.
			_sqlStmts.Add(String.Format(@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`,`App_ImportIndex`,`StandardFarbschema`,`App_ObjekteNachEntfernung`,`App_FormularName_PDF`,`App_PDFErzeugen`,`App_Herkunft`,`App_HerkunftReferenzTabellenId`,`WebUDV`,`Standardsonderfunktion`) VALUES ('{2}Fördertatbestände','LWL > Fördertatbestände','LWL-Fördertatbestand','LWL-Fördertatbestände',NULL,'{0}.NET','T{1}FOERDERTATBESTAENDE','SELECT
  f.NUMMER,
  f.ID_ANTRAG,
  f.KATEGORIE,
  f.LEERROHRE,
  f.KABEL,
  f.BEMERKUNGEN,

  e.ENUM,
  e.par_d_03,
  l.LAYERNAME,
  ''Objekt: LWL-Fördertatbestand'' || CHR(13) ||
  ''Antrag: '' || a.Name || CHR(13) ||
  ''Kategorie: '' || f.Kategorie || 
  CASE WHEN f.Leerrohre is not null THEN CHR(13) || ''Leerrohre: '' || f.Leerrohre END ||
  CASE WHEN f.Kabel is not null THEN CHR(13) || ''Kabel: '' || f.Kabel END
  as Tooltip,

  f.ID_GUID

FROM
  T{1}FOERDERTATBESTAENDE f
  LEFT JOIN T{1}FOERDERANTRAEGE a ON a.id_guid = f.id_antrag
  LEFT JOIN {3}.T_DESKRIPTOR d ON d.WERT     = TO_CHAR(f.NUMMER) AND d.NAME = ''S_NR_LWL_FOERDERTATBESTAND''
  LEFT JOIN {3}.T_ELEMENTE   e ON e.ENUM     = d.ENUM
  LEFT JOIN {3}.T_LAYER      l ON l.LAYER_ID = e.LAYER_ID


ORDER BY
  1',NULL,'SELECT 
  COALESCE(MAX(NUMMER) + 1, 1) AS NUMMER
FROM 
  T{1}FOERDERTATBESTAENDE

#

SELECT 
  RAWTOHEX(SYS_GUID()) AS ID_GUID,
/*
  NULL AS NAME,
  NULL AS ID_ANTRAG,
  NULL AS KATEGORIE,
  NULL AS LEERROHRE,
  NULL AS KABEL,
*/
  NULL AS BEMERKUNGEN
FROM 
  DUAL',NULL,NULL,NULL,NULL,NULL,'ID_GUID','NUMMER',NULL,NULL,'NUMMER',0,NULL,'ENUM','Polylinie','{3}',NULL,NULL,'TOOLTIP',NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,'S_NR_LWL_FOERDERTATBESTAND',NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,0,NULL,0,NULL,NULL,0,NULL)

", 
new object[] 
{
m_DBBenutzer, 
m_DBTabellenPraefix, 
m_UDVTabellenPraefix, 
m_DBBenutzerStrom,
m_DBBenutzerFachschalenPara
} ) );
			#endregion LWL > Fördertatbestände

			#region LWL > Kunden
			// Registers the customer view over T{1}KNOTEN, limited to nodes with Typ '5' and
			// sorted by Nummer. A customer is matched to a drawing element when the first run of 1
			// to 8 digits in an S_NR_LWL_KUNDE descriptor value equals the node number. The
			// quantifier must be written as {{1,8}} so that String.Format emits {1,8} and does not
			// read it as a placeholder. V_LR finds a line element of type LT that shares a
			// relation detail with the customer symbol. It then takes that element's cross-section
			// from {4}.T_LtgDef, restricted to types containing LWL_MR, along with its length,
			// year and the MRV_Farbcode descriptor. The subquery Anz_Rangiereinheiten counts the
			// patch fields attached to the node.
			_sqlStmts.Add( String.Format( @"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`,`App_ImportIndex`,`StandardFarbschema`,`App_ObjekteNachEntfernung`,`App_FormularName_PDF`,`App_PDFErzeugen`,`App_Herkunft`,`App_HerkunftReferenzTabellenId`,`WebUDV`,`Standardsonderfunktion`) VALUES ('{2}Kunden','LWL > Kunden','LWL-Kunde',NULL,NULL,'{0}.NET','T{1}KNOTEN','WITH V_LR as
(
  SELECT
   e1.enum as enum_kunde,
   ld.querschnitt as LR_Querschnitt,
   e2.par_d_03 as LR_Len,
   e2.par_d_02 as LR_Bjr,
   d.Wert as LR_Farbcode
   
  FROM
   {3}.T_Elemente e1,
   {3}.T_Relation r1,
   {3}.T_Relation r2,
   {3}.T_Elemente e2
    LEFT JOIN {3}.T_Deskriptor d
     ON d.enum = e2.enum
      AND d.Name = ''MRV_Farbcode'',
   {4}.T_LtgDef ld
    
  WHERE
   e1.Typ = ''SY''
   and e1.par_t_01 = ''CVSYM_STROM_LWL_KUNDE''
   and e1.enum = r1.enum_master
   and r1.enum_detail = r2.enum_detail
   and r2.enum_master = e2.enum
   and e2.Typ = ''LT''
   and e2.par_d_01 = ld.lbz
   and ld.Typ LIKE ''%LWL_MR%''
)   
 
 
 SELECT 
  k.Nummer, 
  k.Name, 

  k.Gemeinde,
  k.Ortsteil, 
  k.Strasse,
  k.Hausnummer,
  k.FlurstuecksNr, 
  k.LageInfo, 
 
  k.KUNDE_ANSPRECHPARTNER,
  k.KUNDE_ADRESSE,
  k.KUNDE_ORT,
  k.KUNDE_EMAIL,
  k.KUNDE_TELEON,

  k.NUTZER_ANSPRECHPARTNER,
  k.NUTZER_EMAIL,
  k.NUTZER_TELEON,

  k.LR_VERFUEGBARKEIT,
  k.TB_GRUNDSTUECK,
  k.KUNDE_FERTIGSTELLUNG,

  k.Hersteller,
  k.Modell,
  k.Abmessungen,

  (
    SELECT count(*)
    FROM
     T{1}RANGIER_FELDER rf
    WHERE rf.id_knoten = k.id_guid
  ) as Anz_Rangiereinheiten,

  
  
  lr.LR_Querschnitt,
  lr.LR_Len,
  lr.LR_Bjr,
  lr.LR_Farbcode,

  k.ID_ANTRAG,

  k.Eigentuemer,
  k.Bemerkungen, 

  k.ID_GUID,
  k.ID_PROJEKT 

FROM 
  T{1}KNOTEN k
  
   LEFT JOIN T{1}Auswahlfelder awTyp
    ON awTyp.Thema = ''Knoten > Typ''
     AND awTyp.Schluessel = k.Typ
     
   LEFT JOIN {3}.T_Deskriptor d
    ON d.Name IN
    (
     ''S_NR_LWL_KUNDE''
    )
    AND regexp_substr(d.Wert, ''\d{{1,8}}'') = to_char( k.Nummer )

   LEFT JOIN {3}.T_Elemente e
    ON e.enum = d.enum

   LEFT JOIN {3}.T_Layer l
    ON l.layer_id = e.layer_id     
     
   LEFT JOIN V_LR lr
    ON lr.enum_kunde = e.enum     
   

WHERE
  k.Typ = ''5''

ORDER BY 
  Nummer
 ',NULL,NULL,NULL,NULL,NULL,NULL,NULL,'ID_GUID','NUMMER','NUMMER',NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,1,1,1,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,0,NULL,0,NULL,NULL,0,NULL)

", new object[]
{
m_DBBenutzer,
m_DBTabellenPraefix,
m_UDVTabellenPraefix,
m_DBBenutzerStrom,
m_DBBenutzerFachschalenPara
} ) );
			#endregion LWL > Kunden

			// The list always holds exactly seven statements, one for each table definition above.
			return _sqlStmts;
			}
		#endregion GibUDVTabellenOhneMutterIdSQL

		#endregion SQL
		}
	}
