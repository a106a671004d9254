/*
 * Writes one catalogue row per table view into T_Sachdaten_Tabellen, nine in total.
 * LegeUDVTabellenAn fills m_SQLs with a fresh list of INSERT statements and then calls
 * SQLsAufParaAusfuehren, whose bool decides the log entry and the method's result. Each row stores
 * a title prefixed with m_UDVTabellenPraefix, a data source built from m_DBBenutzer, a table name
 * and a SELECT as plain text. It also stores key, label and read-only settings and, for some rows,
 * map and navigation fields. Database object names inside the stored queries carry
 * m_DBTabellenPraefix, and the queries use Oracle syntax such as DUAL, CHR, || and sys_guid.
 */
using System.Collections.Generic;
using static SYVELIO.Log;

namespace QuataNia

{
    public partial class Instandhaltung
    {
        /// <summary>
        /// Überträgt notwendige UDV-Spezifische traditionelle Tabellensichten. (InstandHaltung)
        /// </summary>
        private bool LegeUDVTabellenAn()
        {
            // m_Log is checked for null before every entry, so the method also runs without a
            // logger; the same guard is repeated at each of the three log calls in this method.
            if (m_Log != null)
                m_Log.Eintrag((SYVELIO.Log.Wichtigkeit)Wichtigkeit.Information,
                               $"- UDV-Tabellen anlegen -");

            // A new list is assigned rather than the old one being cleared, so statements left in
            // m_SQLs from an earlier step of this class are not run again with this batch.
            // SQLsAufParaAusfuehren takes no arguments, so m_SQLs has to hold all nine statements
            // before that call further down.
            m_SQLs = new List<string>();

            // Pending-work overview, read-only (NurLesen 1), built on
            // MV{m_DBTabellenPraefix}GESAMT. Values are positional and must stay aligned with the
            // column list, which is repeated identically in all nine statements. In the $@ string
            // '' becomes a quote inside the stored SQL, and a literal brace would need {{ or }}.
            // TOOLTIP joins lines with CHR(13); each CASE yields NULL when its column is NULL, and
            // Oracle's || treats NULL as empty, so a row without KLASSE simply has no
            // Klassifizierung line. Rows sort by next due date, then PRIO, then KLASSE descending.
            m_SQLs.Add($@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`,`App_ImportIndex`,`StandardFarbschema`,`App_ObjekteNachEntfernung`) VALUES ('{m_UDVTabellenPraefix}anstehende Arbeiten','{m_UDVTabellenPraefix}anstehende Arbeiten','Arbeit','Arbeiten',NULL,'{m_DBBenutzer}.NET','DUAL','SELECT
  UDV_GEWERK,
  UDV_OBJEKTART,
  UDV_OBJEKTNAME,
  UDV_MUTTER_OBJEKTART,
  UDV_MUTTER_OBJEKTNAME,
  GEMEINDE,
  STRASSE,
  HAUSNUMMER,
  LAGEINFO,
  UDV_OBJEKTSICHTBAR,
  ARBEIT,
  ZUTUN,
  KLASSE,
  ZUTUN,
  ZYKLISCH,
  ZEITRAHMEN,
  IH_LETZTE_DURCHFUEHRUNG,
  IH_NAECHSTE_DURCHFUEHRUNG,
  TAGE_BIS_DURCHFUEHRUNG,
  PRIO,
  ZEITAUFWAND,
  VERANLASSER,
  DURCHFUEHRUNG,
  ENUM,
  XA,
  YA,

  ''Thema: Instandhaltung'' || CHR(13) ||
  ''Gewerk: '' || UDV_GEWERK || CHR(13) ||
  ''Objektart: '' || UDV_OBJEKTART || CHR(13) ||
  ''Objektname: '' || UDV_OBJEKTNAME || CHR(13) ||
  ''Arbeit: '' || ARBEIT || 
  CASE WHEN KLASSE IS NOT NULL THEN CHR(13) || ''Klassifizierung: '' || KLASSE ELSE NULL END ||
  CASE WHEN IH_NAECHSTE_DURCHFUEHRUNG IS NOT NULL THEN CHR(13) || ''Fälligkeit: '' || IH_NAECHSTE_DURCHFUEHRUNG ELSE NULL END
  AS TOOLTIP,

  BEZEICHNER,
  UDV_OBJEKTID,
  UDV_OBJEKTTABELLE,
  UDV_MUTTER_OBJEKTID,
  UDV_MUTTER_OBJEKTTABELLE,
  ID,
  ID_GUID

FROM
  MV{m_DBTabellenPraefix}GESAMT

ORDER BY
  IH_NAECHSTE_DURCHFUEHRUNG,
  PRIO,
  KLASSE DESC,
  UDV_GEWERK,
  UDV_OBJEKTART,
  UDV_OBJEKTNAME',NULL,NULL,NULL,NULL,NULL,NULL,NULL,'ID_GUID','BEZEICHNER',NULL,NULL,NULL,1,'sichtbar bei Startfilter | gleich | ja','ENUM','Symbol','{m_DBBenutzerVirtuell}','XA','YA','TOOLTIP',NULL,1,NULL,NULL,NULL,NULL,NULL,'--- Übersicht über alle anstehenden Arbeiten aller Instandhaltungsobjekte ---

Die gezeigten Daten stammen aus einer mterialisierten Sicht welche täglich aktualisiert wird.',0,NULL,1,NULL,0,0,1,NULL,NULL,NULL,'UDV_OBJEKTTABELLE','UDV_OBJEKTID','Gehe zu Objekt...','Instandhaltung',NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0)

");

            // Open effort per year, Gewerk and Objektart from
            // MV{m_DBTabellenPraefix}AUFWAND_ZUTUN, read-only. Key and label are built from the
            // same three columns: Jahr J, Gewerk G and Objektart A give ID 'J;G;A' and BEZEICHNER
            // 'J G A', so the key form stays distinct from the spaced label. Unlike the first
            // entry, Tabelle names the view itself, the map fields stay NULL, and 'Jahr' lands in
            // the StartFarbschema slot.
            m_SQLs.Add($@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`,`App_ImportIndex`,`StandardFarbschema`,`App_ObjekteNachEntfernung`) VALUES ('{m_UDVTabellenPraefix}Statistiken > Aufwand > offen','{m_UDVTabellenPraefix}Statistiken > Aufwand > offen','Arbeitsaufwand','Arbeitsaufwand',NULL,'{m_DBBenutzer}.NET','MV{m_DBTabellenPraefix}AUFWAND_ZUTUN','SELECT
  JAHR,
  UDV_GEWERK,
  UDV_OBJEKTART,
  ZEITAUFWAND,
  JAHR || '' '' || UDV_GEWERK || '' '' || UDV_OBJEKTART AS BEZEICHNER,
  JAHR || '';'' || UDV_GEWERK || '';'' || UDV_OBJEKTART AS ID
FROM
  MV{m_DBTabellenPraefix}AUFWAND_ZUTUN
ORDER BY
  JAHR,
  UDV_GEWERK,
  UDV_OBJEKTART',NULL,NULL,NULL,NULL,NULL,NULL,NULL,'ID','BEZEICHNER',NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,0,0,0,NULL,NULL,NULL,NULL,NULL,NULL,'Jahr',NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0)
  
");

            // Performed effort per year, Gewerk, Objekt and Arbeit from
            // MV{m_DBTabellenPraefix}AUFWAND_GESAMT, following the previous entry's pattern with a
            // fourth key part, so ID becomes 'J;G;O;A'. AUFWAND, ANZAHL_DATENSAETZE and
            // AUFWAND_PRO_DATENSATZ are passed through as the view delivers them; no arithmetic
            // happens in this query.
            m_SQLs.Add($@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`,`App_ImportIndex`,`StandardFarbschema`,`App_ObjekteNachEntfernung`) VALUES ('{m_UDVTabellenPraefix}Statistiken > Aufwand > geleistet','{m_UDVTabellenPraefix}Statistiken > Aufwand > geleistet','Arbeitsaufwand','Arbeitsaufwand',NULL,'{m_DBBenutzer}.NET','MV{m_DBTabellenPraefix}AUFWAND_GESAMT','SELECT
  JAHR,
  GEWERK,
  OBJEKT,
  ARBEIT,
  AUFWAND,
  ANZAHL_DATENSAETZE,
  AUFWAND_PRO_DATENSATZ,
  JAHR || '' '' || GEWERK || '' '' || OBJEKT || '' '' || ARBEIT AS BEZEICHNER,
  JAHR || '';'' || GEWERK || '';'' || OBJEKT || '';'' || ARBEIT AS ID
FROM
  MV{m_DBTabellenPraefix}AUFWAND_GESAMT
ORDER BY
  JAHR,
  GEWERK,
  OBJEKT,
  ARBEIT',NULL,NULL,NULL,NULL,NULL,NULL,NULL,'ID','BEZEICHNER',NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,0,0,0,NULL,NULL,NULL,NULL,NULL,NULL,'Jahr',NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0)

");

            // Editable (NurLesen 0) list of choice values in T{m_DBTabellenPraefix}AUSWAHLFELDER,
            // keyed by ID, labelled by THEMA and sorted by Thema, Wert and Schluessel. SQL_Neu
            // holds two queries separated by a '#' line. The first proposes the next Id as
            // max(id)+1, and coalesce turns the NULL from an empty table into 1, so an empty table
            // gives 1 and a highest id of 7 gives 8. The second presets Bemerkung to NULL.
            m_SQLs.Add($@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`,`App_ImportIndex`,`StandardFarbschema`,`App_ObjekteNachEntfernung`) VALUES ('{m_UDVTabellenPraefix}Verwaltung > Auswahlfelder','{m_UDVTabellenPraefix}Verwaltung > Auswahlfelder','Auswahlfeld','Auswahlfelder',NULL,'{m_DBBenutzer}.NET','T{m_DBTabellenPraefix}AUSWAHLFELDER','SELECT 
 Thema,
 Wert,
 Schluessel,
 Bemerkung,
 Id   

FROM
 T{m_DBTabellenPraefix}Auswahlfelder
 
ORDER BY
 1, 2, 3',NULL,'SELECT 
  coalesce( max(id) +1, 1 ) as Id

FROM
 T{m_DBTabellenPraefix}Auswahlfelder

#

SELECT
 NULL as Bemerkung
FROM
 DUAL',NULL,NULL,NULL,NULL,NULL,'ID','THEMA',NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,0,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0)

");

            // Editable records from T{m_DBTabellenPraefix}ARBEITEN_DURCHFUEHRUNG, sorted by
            // IH_OBJEKT and IH_ARBEIT. The label joins IH_Objekt, ' > ' and Name, so object X with
            // name Y gives 'X > Y'. ZYKLISCH is selected through TO_CHAR, so it arrives as text.
            // For new rows SQL_Neu creates the key itself: sys_guid() returns a RAW value and
            // RawToHex turns it into a hex string for ID_GUID, the key field of this entry.
            m_SQLs.Add($@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`,`App_ImportIndex`,`StandardFarbschema`,`App_ObjekteNachEntfernung`) VALUES ('{m_UDVTabellenPraefix}Verwaltung > Durchführung','{m_UDVTabellenPraefix}Verwaltung > Durchführung','Arbeit','Arbeiten',NULL,'{m_DBBenutzer}.NET','T{m_DBTabellenPraefix}ARBEITEN_DURCHFUEHRUNG','SELECT 
  IH_OBJEKT,
  IH_ARBEIT,
  NAME,
  TO_CHAR(ZYKLISCH) AS ZYKLISCH,
  ZEITRAHMEN,
  ZEITRAHMEN_MANUELL,
  PRIO,
  ZEITAUFWAND,
  VERANLASSER,
  DURCHFUEHRUNG,
  BEMERKUNGEN,
  ID_GUID,
  
  IH_Objekt || '' > '' || Name as Bezeichner   


FROM
 T{m_DBTabellenPraefix}ARBEITEN_DURCHFUEHRUNG
 
ORDER BY
 1, 2',NULL,'SELECT 
  NULL as ZYKLUS,
  NULL as ZEITAUFWAND,
  NULL as BEMERKUNGEN,
  RawToHex( sys_guid() ) as Id_guid

FROM
 DUAL',NULL,NULL,NULL,NULL,NULL,'ID_GUID','BEZEICHNER',NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,0,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0)

");
            // Editable rows of T{m_DBTabellenPraefix}HANDBUECHER; this is the only entry here with
            // DokuAnhaengen set to 1. BEZEICHNER joins DATUM, THEMA and BEZEICHNUNG with ';',
            // while BEZEICHNERLANG, set as BezeichnerLangFeld, reads 'T - B (D)' for Thema T,
            // Bezeichnung B and Datum D. Rows sort by DATUM descending, then THEMA and
            // BEZEICHNUNG. SQL_Neu presets DATUM to the current date formatted as DD.MM.YYYY and
            // leaves the other columns NULL.
            m_SQLs.Add($@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`,`App_ImportIndex`,`StandardFarbschema`,`App_ObjekteNachEntfernung`) VALUES ('{m_UDVTabellenPraefix}Verwaltung > Handbücher','{m_UDVTabellenPraefix}Verwaltung > Handbücher','Handbuch-Instandhaltung','Handbücher-Instandhaltung',NULL,'{m_DBBenutzer}.NET','T{m_DBTabellenPraefix}HANDBUECHER','SELECT
  DATUM,
  THEMA,
  BEZEICHNUNG,
  BEMERKUNGEN,

  DATUM || '';'' || THEMA || '';'' || BEZEICHNUNG AS BEZEICHNER,
  THEMA || '' - '' || BEZEICHNUNG || '' ('' || DATUM || '')'' AS BEZEICHNERLANG,
  ID_GUID

FROM
  T{m_DBTabellenPraefix}HANDBUECHER

ORDER BY
  1 DESC, 2, 3',NULL,'SELECT
  TO_CHAR(SYSDATE, ''DD.MM.YYYY'') AS DATUM,
  NULL AS THEMA,
  NULL AS BEZEICHNUNG,
  NULL AS BEMERKUNGEN

FROM
  DUAL',NULL,NULL,NULL,NULL,NULL,'ID_GUID','BEZEICHNER','BEZEICHNERLANG',NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0)
  
");

            // Work-type definitions read with SELECT DISTINCT from V_IH_ARBEITEN, so identical
            // IH_ARBEITART and Beschreibung pairs collapse into one row. IH_ARBEITART serves as
            // both key field and label field. Tabelle is 'DUAL' here, as in the first entry and
            // the two entries that follow, where the rows come from the stored query alone.
            m_SQLs.Add($@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`,`App_ImportIndex`,`StandardFarbschema`,`App_ObjekteNachEntfernung`) VALUES ('{m_UDVTabellenPraefix}Verwaltung > Übersichten > Arbeitsdefinitionen','{m_UDVTabellenPraefix}Verwaltung > Übersichten > Arbeitsdefinitionen','IH-Arbeitsdefinition','IH-Arbeitsdefinitionen',NULL,'{m_DBBenutzer}.NET','DUAL','SELECT DISTINCT
 arb.IH_ARBEITART,
 arb.Beschreibung

FROM
 V_IH_ARBEITEN arb

ORDER BY
 1',NULL,NULL,NULL,NULL,NULL,NULL,NULL,'IH_ARBEITART','IH_ARBEITART',NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,0,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0)
 
");

            // Object-type definitions from V_IH_OBJEKTE in the same shape as the previous entry:
            // DISTINCT over Gewerk, Objektart, IH_ObjektArt and Beschreibung, ordered by the first
            // three columns, with IH_OBJEKTART as key and label.
            m_SQLs.Add($@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`,`App_ImportIndex`,`StandardFarbschema`,`App_ObjekteNachEntfernung`) VALUES ('{m_UDVTabellenPraefix}Verwaltung > Übersichten > Objektdefinitionen','{m_UDVTabellenPraefix}Verwaltung > Übersichten > Objektdefinitionen','IH-Objektdefinition','IH-Objektdefinitionen',NULL,'{m_DBBenutzer}.NET','DUAL','SELECT DISTINCT
 obj.UDV_Gewerk,
 obj.UDV_ObjektArt, 
 obj.IH_ObjektArt,
 obj.Beschreibung

FROM
 V_IH_OBJEKTE obj

ORDER BY
 1, 2, 3',NULL,NULL,NULL,NULL,NULL,NULL,NULL,'IH_OBJEKTART','IH_OBJEKTART',NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,0,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0)

");

            // Read-only (NurLesen 1) list of all objects from V_IH_OBJEKTE with address and
            // position columns, labelled 'Gewerk, Objektart, Objektname'. The select writes
            // id_guid and Bezeichner in mixed case, but Oracle folds unquoted names to upper case,
            // so they match the key field 'ID_GUID' and label field 'BEZEICHNER'. ENUM, XA and YA
            // are selected, yet the map fields of this row stay NULL, unlike the first entry.
            m_SQLs.Add($@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`,`App_ImportIndex`,`StandardFarbschema`,`App_ObjekteNachEntfernung`) VALUES ('{m_UDVTabellenPraefix}Verwaltung > Übersichten > Objekte','{m_UDVTabellenPraefix}Verwaltung > Übersichten > Objekte','IH-Objekt','IH-Objekte',NULL,'{m_DBBenutzer}.NET','DUAL','SELECT
 obj.UDV_Gewerk,
 obj.UDV_ObjektArt,
 obj.UDV_ObjektName,
 
 obj.UDV_Mutter_ObjektArt,
 obj.UDV_Mutter_ObjektName,
 
 obj.Gemeinde,
 obj.Strasse,
 obj.Hausnummer,
 obj.LageInfo,
 
 obj.ENUM,
 obj.XA,
 obj.YA,

 obj.UDV_Gewerk || '', '' ||  obj.UDV_ObjektArt || '', '' ||  obj.UDV_ObjektName as Bezeichner,
 obj.id_guid
 
FROM
 V_IH_OBJEKTE obj
   
ORDER BY
 1, 2, 3',NULL,NULL,NULL,NULL,NULL,NULL,NULL,'ID_GUID','BEZEICHNER',NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,0,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0)

");

            // The statements reach the database only here, after the list is complete; the bool
            // returned by SQLsAufParaAusfuehren is the only failure signal this method checks.
            if (!SQLsAufParaAusfuehren())
            {
                // The message names no single statement, since this method gets nothing back from
                // the batch call but a bool.
                if (m_Log != null)
                    m_Log.Eintrag((SYVELIO.Log.Wichtigkeit)Wichtigkeit.Fehler,
                                  $"Fehler beim Ausführen der SQLs!");
                // Returns false at once, so the success entry below is never written for a failed
                // batch.
                return false;
            }

            // Reached only when SQLsAufParaAusfuehren returned true.
            if (m_Log != null)
                m_Log.Eintrag((SYVELIO.Log.Wichtigkeit)Wichtigkeit.Information,
                               $"- UDV-Tabellen erfolgreich angelegt.");

            // true tells the caller that the batch call reported success for this set of catalogue
            // rows.
            return true;
        }

    }
}
