/*
 * Builds, as plain text, twenty INSERT statements for T_Sachdaten_Tabellen, each describing one
 * listed table through its Oracle SQL (DUAL, SYS_GUID, LISTAGG, INSERT WHEN), optional statements
 * for new rows, follow-up statements and a MutterId link to a parent entry. C# interpolation fills
 * in table, schema and title prefixes from instance fields while each string is built. Tokens such
 * as ^MutterId, ^MutterIdKlausel and ^Id pass through untouched and are stored as text. Nothing is
 * executed here; the method only returns the list. Where an entry's MutterId repeats the Id of
 * another entry in the list, that parent entry is added earlier.
 */
namespace QuataNia
{
 using System.Collections.Generic;

    public partial class LeerrohrverwaltungEinrichten
    {

        /// <summary>
        /// Builds the whole list fresh on every call from the current values of
        /// m_UDVTabellenPraefix, m_DBTabellenPraefix, m_DBBenutzer and m_DBBenutzerFachschalenPara,
        /// so changing one of them only affects lists built afterwards. All entries share one
        /// backticked column list, and each VALUES item is bound to its column by position alone:
        /// adding a column means inserting a value at the same position in every entry. The table
        /// prefix is pasted between a fixed letter and the name, so a prefix of "_X" turns
        /// T{m_DBTabellenPraefix}LEERROHRE into T_XLEERROHRE and
        /// V{m_DBTabellenPraefix}LEERROHRE_TYP into V_XLEERROHRE_TYP.
        /// </summary>
        private List<string> GibUDVTabellenMitMutterId()
        {

            // Holds the statements in the order they are added, with nothing sorted or
            // deduplicated, so two entries with the same Id would both be returned. Each element
            // is one complete statement ending in ';', and the blank lines around it come from the
            // literal. Entries are linked only by matching text: the three Kabelübersicht children
            // repeat '{m_UDVTabellenPraefix}Leerrohre > Kabelübersicht' exactly as their MutterId,
            // so renaming an Id means updating every MutterId that repeats it.
            List<string> arr_aktUDVNeu = new List<string>();

            // Each entry is a verbatim interpolated string. The {m_...} members are filled in
            // here, while backslashes, line breaks and ^ tokens pass through unchanged; a literal
            // brace would have to be written twice and a double quote as "". The inner SQL sits
            // inside a quoted VALUES literal, which is why its quotes are doubled: '' > '' is
            // stored as ' > '. This entry counts cables per ID_QUELLROHR and looked-up WERT and
            // builds ID_THEMENBEREICH, for example 'W > Q', as the key its children filter on.
            // WHERE 1 = 1 lets a clause starting with AND be appended unchanged.
            arr_aktUDVNeu.Add($@"

INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`DeskriptorName1`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`) VALUES ('{m_UDVTabellenPraefix}Leerrohre > Kabelübersicht','{m_UDVTabellenPraefix}Leerrohre > Kabelübersicht','Übersicht über alle Kabel im Leerrohrsystem','Übersichten über alle Kabel im Leerrohrsystem',NULL,'{m_DBBenutzer}.NET','T{m_DBTabellenPraefix}LEERROHRE_KABEL','SELECT
  aw.WERT AS Kabelart,

  COUNT(*) AS Anzahl,

  lr.ID_QUELLROHR,
  aw.WERT || '' > '' || lr.ID_QUELLROHR AS ID_THEMENBEREICH

FROM
  T{m_DBTabellenPraefix}LEERROHRE_KABEL k
  LEFT JOIN T{m_DBTabellenPraefix}LEERROHRE lr ON lr.ID_GUID = k.ID_QUELLROHR
  LEFT JOIN T{m_DBTabellenPraefix}LEERROHRE_AUSWAHLFELDER aw ON aw.SCHLUESSEL = k.TYP AND aw.THEMA = ''Leerrohr > Kabel > Typ''

WHERE
  1 = 1
  ^MutterIdKlausel

GROUP BY
 lr.ID_QUELLROHR,
 aw.WERT

ORDER BY
  1
',NULL,NULL,NULL,NULL,'{m_UDVTabellenPraefix}Leerrohre','ID_QUELLROHR','AND lr.ID_QUELLROHR IN ( ^MutterId )','ID_THEMENBEREICH','KABELART',NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,99,NULL,NULL,0,NULL,1,NULL,0,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL);

") ;



            // Lists cables with TYP 'CU' below one Kabelübersicht row. MutterIdFeld
            // ID_THEMENBEREICH matches the parent's SchlüsselFeld. The stored clause rebuilds the
            // parent's key from aw.WERT and lr.ID_QUELLROHR instead of naming the alias, because a
            // WHERE clause cannot refer to a select alias. That expression must stay identical to
            // the parent's, or a parent value 'W > Q' finds no rows. When no AUSWAHLFELDER row
            // matches, WERT is NULL, and Oracle's || treats it as empty, which gives ' > Q'. No
            // SQL_Neu is stored, and UTab_SortierIndex is 10.
            arr_aktUDVNeu.Add($@"

INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`DeskriptorName1`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`) VALUES ('{m_UDVTabellenPraefix}Leerrohre > Kabelübersicht > Kupferkabel','{m_UDVTabellenPraefix}Leerrohre > Kabelübersicht > Kupferkabel','Kupferkabel','Kupferkabel',NULL,'{m_DBBenutzer}.NET','T{m_DBTabellenPraefix}LEERROHRE_KABEL','SELECT
  k.BEZEICHNUNG,

  /* Kabeldaten nachtragen */

  k.MATERIAL,
  k.HERSTELLER,
  k.FARBCODE,

  k.BEMERKUNG,

  k.NUMMER,
  k.TYP,
  k.FASERZAHL,
  k.NUMMER AS BEZEICHNER,
  k.NUMMER || CASE WHEN k.BEZEICHNUNG IS NOT NULL THEN '' - '' || k.BEZEICHNUNG ELSE NULL END AS BEZEICHNERLANG,
  lr.ID_QUELLROHR,
  k.ID_LEERROHR,
  k.ID_GUID,

  aw.WERT || '' > '' || lr.ID_QUELLROHR AS ID_THEMENBEREICH

FROM
  T{m_DBTabellenPraefix}LEERROHRE_KABEL k
  LEFT JOIN T{m_DBTabellenPraefix}LEERROHRE lr ON lr.ID_GUID = k.ID_QUELLROHR
  LEFT JOIN T{m_DBTabellenPraefix}LEERROHRE_AUSWAHLFELDER aw ON aw.SCHLUESSEL = k.TYP AND aw.THEMA = ''Leerrohr > Kabel > Typ''

WHERE
  1 = 1
  AND k.TYP = ''CU''
  ^MutterIdKlausel

ORDER BY
  1',NULL,NULL,NULL,NULL,'{m_UDVTabellenPraefix}Leerrohre > Kabelübersicht','ID_THEMENBEREICH','AND aw.WERT || '' > '' || lr.ID_QUELLROHR IN ( ^MutterId )','ID_GUID','BEZEICHNER',NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,10,NULL,NULL,0,NULL,1,NULL,0,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL);


") ;



            // Same shape as the Kupferkabel child, but for TYP 'LWL', with an extra LEFT JOIN from
            // ID_KABEL to T_LWL_KABEL that shows that table's NUMMER as LWL_KABEL_NR. T_LWL_KABEL
            // carries no m_DBTabellenPraefix, so it names the same table whatever prefix is
            // configured. Rows are ordered by lk.NUMMER instead of column 1. A cable without a
            // T_LWL_KABEL match has NULL there, which Oracle's ascending sort places last.
            // UTab_SortierIndex is 20, above the 10 of its two siblings.
            arr_aktUDVNeu.Add($@"

INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`DeskriptorName1`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`) VALUES ('{m_UDVTabellenPraefix}Leerrohre > Kabelübersicht > LWL - Kabel','{m_UDVTabellenPraefix}Leerrohre > Kabelübersicht > LWL - Kabel','LWL - Kabel','LWL - Kabel',NULL,'{m_DBBenutzer}.NET','T{m_DBTabellenPraefix}LEERROHRE_KABEL','SELECT
  k.BEZEICHNUNG,

  k.MATERIAL,
  k.FASERZAHL,
  k.HERSTELLER,
  k.FARBCODE,

  lk.NUMMER AS LWL_KABEL_NR,

  k.BEMERKUNG,

  k.NUMMER,
  k.TYP,
  k.NUMMER AS BEZEICHNER,
  k.NUMMER || CASE WHEN k.BEZEICHNUNG IS NOT NULL THEN '' - '' || k.BEZEICHNUNG ELSE NULL END AS BEZEICHNERLANG,
  lr.ID_QUELLROHR,
  k.ID_LEERROHR,
  k.ID_GUID,

  aw.WERT || '' > '' || lr.ID_QUELLROHR AS ID_THEMENBEREICH

FROM
  T{m_DBTabellenPraefix}LEERROHRE_KABEL k
  LEFT JOIN T_LWL_KABEL lk ON lk.ID_GUID = k.ID_KABEL
  LEFT JOIN T{m_DBTabellenPraefix}LEERROHRE lr ON lr.ID_GUID = k.ID_QUELLROHR
  LEFT JOIN T{m_DBTabellenPraefix}LEERROHRE_AUSWAHLFELDER aw ON aw.SCHLUESSEL = k.TYP AND aw.THEMA = ''Leerrohr > Kabel > Typ''

WHERE
  1 = 1
  AND k.TYP = ''LWL''
  ^MutterIdKlausel

ORDER BY
  lk.NUMMER
',NULL,NULL,NULL,NULL,'{m_UDVTabellenPraefix}Leerrohre > Kabelübersicht','ID_THEMENBEREICH','AND aw.WERT || '' > '' || lr.ID_QUELLROHR IN ( ^MutterId )','ID_GUID','BEZEICHNER',NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,20,NULL,NULL,0,NULL,1,NULL,0,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL);

") ;



            arr_aktUDVNeu.Add($@"

INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`DeskriptorName1`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`) VALUES ('{m_UDVTabellenPraefix}Leerrohre > Kabelübersicht > sonstige Kabel','{m_UDVTabellenPraefix}Leerrohre > Kabelübersicht > sonstige Kabel','Kabel','Kabel',NULL,'{m_DBBenutzer}.NET','T{m_DBTabellenPraefix}LEERROHRE_KABEL','SELECT
  k.BEZEICHNUNG,

  /* Kabeldaten nachtragen */

  k.MATERIAL,
  k.HERSTELLER,
  k.FARBCODE,

  k.BEMERKUNG,

  k.NUMMER,
  k.TYP,
  k.FASERZAHL,
  k.NUMMER AS BEZEICHNER,
  k.NUMMER || CASE WHEN k.BEZEICHNUNG IS NOT NULL THEN '' - '' || k.BEZEICHNUNG ELSE NULL END AS BEZEICHNERLANG,
  lr.ID_QUELLROHR,
  k.ID_LEERROHR,
  k.ID_GUID,

  aw.WERT || '' > '' || lr.ID_QUELLROHR AS ID_THEMENBEREICH

FROM
  T{m_DBTabellenPraefix}LEERROHRE_KABEL k
  LEFT JOIN T{m_DBTabellenPraefix}LEERROHRE lr ON lr.ID_GUID = k.ID_QUELLROHR
  LEFT JOIN T{m_DBTabellenPraefix}LEERROHRE_AUSWAHLFELDER aw ON aw.SCHLUESSEL = k.TYP AND aw.THEMA = ''Leerrohr > Kabel > Typ''

WHERE
  1 = 1
  AND k.TYP NOT IN ( ''CU'', ''LWL'' )
  ^MutterIdKlausel

ORDER BY
  1',NULL,NULL,NULL,NULL,'{m_UDVTabellenPraefix}Leerrohre > Kabelübersicht','ID_THEMENBEREICH','AND aw.WERT || '' > '' || lr.ID_QUELLROHR IN ( ^MutterId )','ID_GUID','BEZEICHNER',NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,10,NULL,NULL,0,NULL,1,NULL,0,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL);
  

") ;



            // SQL_Neu holds two SELECTs separated by a line containing only '#'. The first
            // proposes the next NUMMER among cables with the same ID_LEERROHR: existing 1, 2 and 5
            // give 6, and an empty pipe gives COALESCE's 1. The second supplies defaults: TYP
            // 'CU', ID_LEERROHR from ^MutterId and a fresh ID_GUID as hex text from SYS_GUID. The
            // follow-up UPDATE copies ID_QUELLROHR from the owning pipe onto the cable, and the
            // Quellrohre overviews filter on that column. KNOTEN_VON and KNOTEN_NACH read
            // T_CU_KNOTEN through T_CU_KABEL; a NULL NAME leaves just the node NUMMER.
            arr_aktUDVNeu.Add($@"

INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`DeskriptorName1`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`) VALUES ('{m_UDVTabellenPraefix}Leerrohre > Kupferkabel','{m_UDVTabellenPraefix}Leerrohre > Kupferkabel','Kupferkabel','Kupferkabel',NULL,'{m_DBBenutzer}.NET','T{m_DBTabellenPraefix}LEERROHRE_KABEL','SELECT
  k.NUMMER,
  k.BEZEICHNUNG,
  k.FARBCODE,

  TO_CHAR(k.ID_KABEL) AS ID_KABEL,

  kn_von.NUMMER || CASE WHEN kn_von.NAME IS NOT NULL THEN '' - '' || kn_von.NAME ELSE NULL END AS KNOTEN_VON,
  kn_nach.NUMMER || CASE WHEN kn_nach.NAME IS NOT NULL THEN '' - '' || kn_nach.NAME ELSE NULL END AS KNOTEN_NACH,

  k.MATERIAL,
  k.HERSTELLER,

  k.BEMERKUNG,

  k.TYP,
  k.FASERZAHL,
  k.NUMMER AS BEZEICHNER,
  k.NUMMER || CASE WHEN k.BEZEICHNUNG IS NOT NULL THEN '' - '' || k.BEZEICHNUNG ELSE NULL END AS BEZEICHNERLANG,
  k.ID_LEERROHR,
  k.ID_GUID

FROM
  T{m_DBTabellenPraefix}LEERROHRE_KABEL k
  LEFT JOIN T_CU_KABEL lk ON lk.ID_GUID = k.ID_KABEL
  LEFT JOIN T_CU_KNOTEN kn_von ON kn_von.ID_GUID = lk.ID_KNOTEN_VON
  LEFT JOIN T_CU_KNOTEN kn_nach ON kn_nach.ID_GUID = lk.ID_KNOTEN_NACH
  
WHERE
  1 = 1
  AND k.TYP = ''CU''
  ^MutterIdKlausel

ORDER BY
  1
',NULL,'SELECT
  COALESCE( MAX(NUMMER) + 1, 1 ) AS NUMMER
FROM
  T{m_DBTabellenPraefix}LEERROHRE_KABEL
WHERE
  ID_LEERROHR = ^MutterId

#

SELECT
  NULL AS BEZEICHNUNG,
  NULL AS ID_KABEL,
  ''CU'' AS TYP,
  NULL AS MATERIAL,
  NULL AS HERSTELLER,
  NULL AS FARBCODE,
  NULL AS FASERZAHL,
  NULL AS BEMERKUNG,
  ^MutterId AS ID_LEERROHR,
  RAWTOHEX(SYS_GUID()) AS ID_GUID
FROM
  DUAL',NULL,'UPDATE
  T{m_DBTabellenPraefix}LEERROHRE_KABEL k
SET
  k.ID_QUELLROHR = (SELECT l.ID_QUELLROHR FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = k.ID_LEERROHR)
WHERE
  k.ID_GUID = ''^Id''
','{m_UDVTabellenPraefix}Leerrohre','ID_LEERROHR','AND k.ID_LEERROHR IN ( ^MutterId )','ID_GUID','BEZEICHNER','BEZEICHNERLANG',NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,40,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL);

") ;



            // Lists pipes of TYP LR, MR2, MR3 or MR4. V_EBENE1 to V_EBENE3 label each pipe by
            // walking one to three parent links: child 2 of top-level pipe 4 becomes '4 - MR 2'.
            // Their LEFT JOIN behaves as an inner join, because NOT IN on a missing parent's NULL
            // TYP is unknown. The connection lists use LISTAGG, and the REGEXP_REPLACE reduces a
            // sorted 'A, B, B' to 'A, B'. After a row is saved with TYP 'MR3', the follow-up sets
            // TYP_FEST and ID_QUELLROHR and stores 3 from REGEXP_SUBSTR. Only the first three
            // INSERT WHEN blocks then fire, creating LR children 1 to 3.
            arr_aktUDVNeu.Add($@"

INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`DeskriptorName1`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`) VALUES ('{m_UDVTabellenPraefix}Leerrohre > Leerrohre','{m_UDVTabellenPraefix}Leerrohre > Leerrohre','Leerrohr','Leerrohre',NULL,'{m_DBBenutzer}.NET','T{m_DBTabellenPraefix}LEERROHRE','WITH
V_UNTERROHRE AS (
SELECT
  ID_LEERROHR,
  COUNT(ID_GUID) AS ANZAHL_UNTERROHRE
FROM
  T{m_DBTabellenPraefix}LEERROHRE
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
  T{m_DBTabellenPraefix}LEERROHRE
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
  T{m_DBTabellenPraefix}LEERROHRE_KABEL
GROUP BY
  ID_LEERROHR
),



V_TYP AS (
SELECT
  WERT,
  SCHLUESSEL
FROM
  T{m_DBTabellenPraefix}LEERROHRE_AUSWAHLFELDER
WHERE
  THEMA = ''Leerrohr > Typ''
),



V_EBENE1 AS
(
SELECT
lrm.NUMMER AS NUMMER4,
NULL AS TYP3,
NULL AS NUMMER3,
NULL AS TYP2,
NULL AS NUMMER2,
lr.NUMMER AS NUMMER1,

lrm.NUMMER || '' - MR '' || lr.NUMMER AS NUMMER,
lrm.BEZEICHNUNG AS BEZEICHNUNG_MRV,
lr.BEZEICHNUNG AS BEZEICHNUNG_MR,
lr.ID_GUID
FROM
T{m_DBTabellenPraefix}LEERROHRE lr
LEFT JOIN T{m_DBTabellenPraefix}LEERROHRE lrm ON lrm.ID_GUID = lr.ID_LEERROHR
WHERE
lrm.ID_LEERROHR IS NULL
AND lrm.TYP NOT IN (''LR'', ''MR'', ''MR2'', ''MR3'', ''MR4'')
),

V_EBENE2 AS
(
SELECT
lrm2.NUMMER AS NUMMER4,
lrm.TYP AS TYP3,
lrm.NUMMER AS NUMMER3,
NULL AS TYP2,
NULL AS NUMMER2,
lr.NUMMER AS NUMMER1,

lrm2.NUMMER || '' - MRV '' || lrm.NUMMER || '' - MR '' || lr.NUMMER AS NUMMER,
lrm.BEZEICHNUNG AS BEZEICHNUNG_MRV,
lr.BEZEICHNUNG AS BEZEICHNUNG_MR,
lr.ID_GUID
FROM
T{m_DBTabellenPraefix}LEERROHRE lr
LEFT JOIN T{m_DBTabellenPraefix}LEERROHRE lrm ON lrm.ID_GUID = lr.ID_LEERROHR
LEFT JOIN T{m_DBTabellenPraefix}LEERROHRE lrm2 ON lrm2.ID_GUID = lrm.ID_LEERROHR
WHERE
lrm2.ID_LEERROHR IS NULL
AND lrm.ID_LEERROHR IS NOT NULL
AND lrm.TYP NOT IN (''LR'', ''MR'', ''MR2'', ''MR3'', ''MR4'')
),

V_EBENE3 AS
(
SELECT
lrm3.NUMMER AS NUMMER4,
lrm2.TYP AS TYP3,
lrm2.NUMMER AS NUMMER3,
lrm.TYP AS TYP2,
lrm.NUMMER AS NUMMER2,
lr.NUMMER AS NUMMER1,

lrm3.NUMMER || '' - ''
||
CASE
  WHEN lrm2.TYP = ''MR2'' THEN ''Multi 2''
  WHEN lrm2.TYP = ''MR3'' THEN ''Multi 3''
  WHEN lrm2.TYP = ''MR4'' THEN ''Multi 4''
  ELSE lrm2.TYP
END
||
'' '' || lrm2.NUMMER || '' - MRV '' || lrm.NUMMER || '' - MR '' || lr.NUMMER AS NUMMER,
lrm.BEZEICHNUNG AS BEZEICHNUNG_MRV,
lr.BEZEICHNUNG AS BEZEICHNUNG_MR,
lr.ID_GUID
FROM
T{m_DBTabellenPraefix}LEERROHRE lr
LEFT JOIN T{m_DBTabellenPraefix}LEERROHRE lrm ON lrm.ID_GUID = lr.ID_LEERROHR
LEFT JOIN T{m_DBTabellenPraefix}LEERROHRE lrm2 ON lrm2.ID_GUID = lrm.ID_LEERROHR
LEFT JOIN T{m_DBTabellenPraefix}LEERROHRE lrm3 ON lrm3.ID_GUID = lrm2.ID_LEERROHR
WHERE
lrm3.ID_LEERROHR IS NULL
AND lrm2.ID_LEERROHR IS NOT NULL
AND lrm.ID_LEERROHR IS NOT NULL
AND lrm.TYP NOT IN (''LR'', ''MR'', ''MR2'', ''MR3'', ''MR4'')
),

V_GESAMT AS
(
SELECT
NUMMER4,
TYP3,
NUMMER3,
TYP2,
NUMMER2,
NUMMER1,
NUMMER AS WERT,
ID_GUID AS SCHLUESSEL,
BEZEICHNUNG_MRV,
BEZEICHNUNG_MR
FROM
V_EBENE1

UNION

SELECT
NUMMER4,
TYP3,
NUMMER3,
TYP2,
NUMMER2,
NUMMER1,
NUMMER AS WERT,
ID_GUID AS SCHLUESSEL,
BEZEICHNUNG_MRV,
BEZEICHNUNG_MR
FROM
V_EBENE2

UNION

SELECT
NUMMER4,
TYP3,
NUMMER3,
TYP2,
NUMMER2,
NUMMER1,
NUMMER AS WERT,
ID_GUID AS SCHLUESSEL,
BEZEICHNUNG_MRV,
BEZEICHNUNG_MR
FROM
V_EBENE3
),

V_VERBINDUNG_VON AS
(
SELECT
v.ID_LEERROHR_NACH,
ges.NUMMER4,
ges.TYP3,
ges.NUMMER3,
ges.TYP2,
ges.NUMMER1,
ges.WERT,
ges.BEZEICHNUNG_MRV,
ges.BEZEICHNUNG_MR,
ges.SCHLUESSEL AS ID_LEERROHR_VON
FROM
T{m_DBTabellenPraefix}LEERROHRE_MRV_VERBINDUNG v
LEFT JOIN V_GESAMT ges ON ges.SCHLUESSEL = v.ID_LEERROHR_VON
),

V_VERBINDUNG_NACH AS
(
SELECT
v.ID_LEERROHR_VON,
ges.NUMMER4,
ges.TYP3,
ges.NUMMER3,
ges.TYP2,
ges.NUMMER1,
ges.WERT,
ges.BEZEICHNUNG_MRV,
ges.BEZEICHNUNG_MR,
ges.SCHLUESSEL AS ID_LEERROHR_NACH
FROM
T{m_DBTabellenPraefix}LEERROHRE_MRV_VERBINDUNG v
LEFT JOIN V_GESAMT ges ON ges.SCHLUESSEL = v.ID_LEERROHR_NACH
),

V_VERBINDUNG_VON_AGG AS
(
SELECT
ID_LEERROHR_NACH,
REGEXP_REPLACE((LISTAGG(WERT, '', '') WITHIN GROUP (ORDER BY WERT)), ''([^,]*)(,\1)+($|,)'', ''\1\3'') AS LEERROHR_VON
FROM
V_VERBINDUNG_VON
GROUP BY
ID_LEERROHR_NACH
),

V_VERBINDUNG_NACH_AGG AS
(
SELECT
ID_LEERROHR_VON,
REGEXP_REPLACE((LISTAGG(WERT, '', '') WITHIN GROUP (ORDER BY WERT)), ''([^,]*)(,\1)+($|,)'', ''\1\3'') AS LEERROHR_NACH
FROM
V_VERBINDUNG_NACH
GROUP BY
ID_LEERROHR_VON
)




SELECT DISTINCT
  l.NUMMER,
  l.BEZEICHNUNG,
  l.FARBCODE,
  l.STRICHCODE,

  l.VON,
  l.BIS,

  l.DIMENSION,
  l.INNENDM,
  l.AUSSENDM,
  l.WANDSTAERKE,

  l.TYP,
  l.MATERIAL,
  l.HERSTELLER,
  l.BAUJAHR,

  l.EIGENTUEMER,
  l.MIETER,

  l.BEMERKUNG,

  CASE WHEN u.ANZAHL_UNTERROHRE IS NOT NULL THEN u.ANZAHL_UNTERROHRE ELSE 0 END AS ANZAHL_UNTERROHRE,
  CASE WHEN m.ANZAHL_MRV IS NOT NULL THEN m.ANZAHL_MRV ELSE 0 END AS ANZAHL_MRV,
  CASE WHEN k.ANZAHL_KABEL IS NOT NULL THEN k.ANZAHL_KABEL ELSE 0 END AS ANZAHL_KABEL,

  verb_von.LEERROHR_VON,
  verb_nach.LEERROHR_NACH,

  l.NUMMER AS BEZEICHNER,
  
  l.NUMMER
  ||
  CASE
    WHEN
      (SELECT TYP_FEST FROM T{m_DBTabellenPraefix}LEERROHRE WHERE ID_GUID = l.ID_LEERROHR) NOT IN (''LR'', ''MR2'', ''MR3'', ''MR4'')
    THEN
      NULL
    ELSE
      '' - '' || t.WERT
  END
  ||
  CASE WHEN l.BEZEICHNUNG IS NOT NULL THEN '' - '' || l.BEZEICHNUNG ELSE NULL END || CASE WHEN l.FARBCODE IS NOT NULL THEN '' - '' || l.FARBCODE ELSE NULL END
  ||
  CASE
    WHEN
      (SELECT COUNT(*) FROM T{m_DBTabellenPraefix}LEERROHRE_KABEL WHERE ID_LEERROHR = l.ID_GUID) > 0
    THEN
      '' (belegt)''
    ELSE
      NULL
  END
  AS BEZEICHNERLANG,
  
  l.TYP_FEST,
  l.ID_LEERROHR,
  l.ID_GUID

FROM
  T{m_DBTabellenPraefix}LEERROHRE l
  LEFT JOIN V_UNTERROHRE u ON u.ID_LEERROHR = l.ID_GUID
  LEFT JOIN V_MRV m ON m.ID_LEERROHR = l.ID_GUID
  LEFT JOIN V_KABEL k ON k.ID_LEERROHR = l.ID_GUID
  LEFT JOIN V_TYP t ON t.SCHLUESSEL = l.TYP
  LEFT JOIN V_VERBINDUNG_VON_AGG verb_von ON verb_von.ID_LEERROHR_NACH = l.ID_GUID
  LEFT JOIN V_VERBINDUNG_NACH_AGG verb_nach ON verb_nach.ID_LEERROHR_VON = l.ID_GUID

WHERE
  l.TYP IN ( ''LR'', ''MR2'', ''MR3'', ''MR4'' )
  ^MutterIdKlausel

ORDER BY
  1',NULL,'SELECT
  COALESCE( MAX(NUMMER) + 1, 1 ) AS NUMMER
FROM
  T{m_DBTabellenPraefix}LEERROHRE
WHERE
  ID_LEERROHR = ^MutterId
  AND TYP <> ''MRV''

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
  /*^MutterId AS ID_LEERROHR,*/
  RAWTOHEX(SYS_GUID()) AS ID_GUID

FROM
  DUAL',NULL,'UPDATE
  T{m_DBTabellenPraefix}LEERROHRE l
SET
  l.TYP_FEST = l.TYP,
  l.ID_QUELLROHR = (SELECT q.ID_QUELLROHR FROM T{m_DBTabellenPraefix}LEERROHRE q WHERE q.ID_GUID = l.ID_LEERROHR)
WHERE
  l.ID_GUID = ''^Id''

#

UPDATE
  T{m_DBTabellenPraefix}LEERROHRE l
SET
  l.ANZAHL_UNTERROHRE = TO_NUMBER(REGEXP_SUBSTR( l.TYP, ''\d+'' ))
WHERE
  l.ID_GUID = ''^Id''

#

INSERT WHEN
  (SELECT TO_NUMBER(REGEXP_SUBSTR( TYP, ''\d+'' )) AS ZAHL FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 1
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, DIMENSION, STRICHCODE, ID_QUELLROHR)
  SELECT
    ''^Id'' AS ID_LEERROHR,
    1 AS NUMMER,
    ''LR'' AS TYP,
    ''LR'' AS TYP_FEST,
    CASE
      WHEN (SELECT TYP FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') = ''MR4'' THEN ''20''
      ELSE NULL
    END AS DIMENSION,
    CASE
      WHEN (SELECT TYP FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') = ''MR4'' THEN ''1''
      ELSE NULL
    END AS STRICHCODE,
    (SELECT ID_QUELLROHR FROM T{m_DBTabellenPraefix}LEERROHRE WHERE ID_GUID = ''^Id'')
  FROM
    DUAL

#

INSERT WHEN
  (SELECT TO_NUMBER(REGEXP_SUBSTR( TYP, ''\d+'' )) AS ZAHL FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 2
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, DIMENSION, STRICHCODE, ID_QUELLROHR)
  SELECT
    ''^Id'' AS ID_LEERROHR,
    2 AS NUMMER,
    ''LR'' AS TYP,
    ''LR'' AS TYP_FEST,
    CASE
      WHEN (SELECT TYP FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') = ''MR4'' THEN ''20''
      ELSE NULL
    END AS DIMENSION,
    CASE
      WHEN (SELECT TYP FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') = ''MR4'' THEN ''2''
      ELSE NULL
    END AS STRICHCODE,
    (SELECT ID_QUELLROHR FROM T{m_DBTabellenPraefix}LEERROHRE WHERE ID_GUID = ''^Id'')
  FROM
    DUAL

#

INSERT WHEN
  (SELECT TO_NUMBER(REGEXP_SUBSTR( TYP, ''\d+'' )) AS ZAHL FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 3
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, DIMENSION, STRICHCODE, ID_QUELLROHR)
  SELECT
    ''^Id'' AS ID_LEERROHR,
    3 AS NUMMER,
    ''LR'' AS TYP,
    ''LR'' AS TYP_FEST,
    CASE
      WHEN (SELECT TYP FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') = ''MR4'' THEN ''20''
      ELSE NULL
    END AS DIMENSION,
    CASE
      WHEN (SELECT TYP FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') = ''MR4'' THEN ''3''
      ELSE NULL
    END AS STRICHCODE,
    (SELECT ID_QUELLROHR FROM T{m_DBTabellenPraefix}LEERROHRE WHERE ID_GUID = ''^Id'')
  FROM
    DUAL

#

INSERT WHEN
  (SELECT TO_NUMBER(REGEXP_SUBSTR( TYP, ''\d+'' )) AS ZAHL FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 4
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, DIMENSION, STRICHCODE, ID_QUELLROHR)
  SELECT
    ''^Id'' AS ID_LEERROHR,
    4 AS NUMMER,
    ''LR'' AS TYP,
    ''LR'' AS TYP_FEST,
    CASE
      WHEN (SELECT TYP FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') = ''MR4'' THEN ''20''
      ELSE NULL
    END AS DIMENSION,
    CASE
      WHEN (SELECT TYP FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') = ''MR4'' THEN ''0''
      ELSE NULL
    END AS STRICHCODE,
    (SELECT ID_QUELLROHR FROM T{m_DBTabellenPraefix}LEERROHRE WHERE ID_GUID = ''^Id'')
  FROM
    DUAL
','{m_UDVTabellenPraefix}Leerrohre','ID_LEERROHR','AND l.ID_LEERROHR IN ( ^MutterId )','ID_GUID','BEZEICHNER','BEZEICHNERLANG',NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,10,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL);

") ;



            // Lists child pipes of a '> Leerrohre' row with the same TYP filter, but without the
            // connection CTEs, so LEERROHR_VON and LEERROHR_NACH are absent. BEZEICHNERLANG always
            // adds ' - ' and the looked-up WERT. With NUMMER 3, no WERT, no BEZEICHNUNG and one
            // cable, it reads '3 -  (belegt)'. New rows default to TYP 'LR'. The follow-up is only
            // the UPDATE of TYP_FEST and ID_QUELLROHR, so saving here creates no further child
            // pipes. As in the parent entry, the next NUMMER ignores MRV siblings.
            arr_aktUDVNeu.Add($@"

INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`DeskriptorName1`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`) VALUES ('{m_UDVTabellenPraefix}Leerrohre > Leerrohre > Leerrohre','{m_UDVTabellenPraefix}Leerrohre > Leerrohre > Leerrohre','Leerrohr','Leerrohre',NULL,'{m_DBBenutzer}.NET','T{m_DBTabellenPraefix}LEERROHRE','WITH
V_UNTERROHRE AS (
SELECT
  ID_LEERROHR,
  COUNT(ID_GUID) AS ANZAHL_UNTERROHRE
FROM
  T{m_DBTabellenPraefix}LEERROHRE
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
  T{m_DBTabellenPraefix}LEERROHRE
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
  T{m_DBTabellenPraefix}LEERROHRE_KABEL
GROUP BY
  ID_LEERROHR
),



V_TYP AS (
SELECT
  WERT,
  SCHLUESSEL
FROM
  T{m_DBTabellenPraefix}LEERROHRE_AUSWAHLFELDER
WHERE
  THEMA = ''Leerrohr > Typ''
)



SELECT
  l.NUMMER,
  l.BEZEICHNUNG,
  l.FARBCODE,
  l.STRICHCODE,

  l.VON,
  l.BIS,

  l.DIMENSION,
  l.INNENDM,
  l.AUSSENDM,
  l.WANDSTAERKE,

  l.TYP,
  l.MATERIAL,
  l.HERSTELLER,
  l.BAUJAHR,

  l.EIGENTUEMER,
  l.MIETER,

  l.BEMERKUNG,

  CASE WHEN u.ANZAHL_UNTERROHRE IS NOT NULL THEN u.ANZAHL_UNTERROHRE ELSE 0 END AS ANZAHL_UNTERROHRE,
  CASE WHEN m.ANZAHL_MRV IS NOT NULL THEN m.ANZAHL_MRV ELSE 0 END AS ANZAHL_MRV,
  CASE WHEN k.ANZAHL_KABEL IS NOT NULL THEN k.ANZAHL_KABEL ELSE 0 END AS ANZAHL_KABEL,

  l.NUMMER AS BEZEICHNER,

  l.NUMMER || '' - '' || t.WERT || CASE WHEN l.BEZEICHNUNG IS NOT NULL THEN '' - '' || l.BEZEICHNUNG ELSE NULL END
  ||
  CASE
    WHEN
      (SELECT COUNT(*) FROM T{m_DBTabellenPraefix}LEERROHRE_KABEL WHERE ID_LEERROHR = l.ID_GUID) > 0
    THEN
      '' (belegt)''
    ELSE
      NULL
  END
  AS BEZEICHNERLANG,

  l.ID_LEERROHR,
  l.ID_GUID

FROM
  T{m_DBTabellenPraefix}LEERROHRE l
  LEFT JOIN V_UNTERROHRE u ON u.ID_LEERROHR = l.ID_GUID
  LEFT JOIN V_MRV m ON m.ID_LEERROHR = l.ID_GUID
  LEFT JOIN V_KABEL k ON k.ID_LEERROHR = l.ID_GUID
  LEFT JOIN V_TYP t ON t.SCHLUESSEL = l.TYP

WHERE
  l.TYP IN ( ''LR'', ''MR2'', ''MR3'', ''MR4'' )
  ^MutterIdKlausel

ORDER BY
  1',NULL,'SELECT
  COALESCE( MAX(NUMMER) + 1, 1 ) AS NUMMER
FROM
  T{m_DBTabellenPraefix}LEERROHRE
WHERE
  ID_LEERROHR = ^MutterId
  AND TYP <> ''MRV''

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
  ''LR'' AS TYP,
  NULL AS MATERIAL,
  NULL AS HERSTELLER,
  NULL AS EIGENTUEMER,
  NULL AS FARBCODE,
  NULL AS BEMERKUNG,
  /*^MutterId AS ID_LEERROHR,*/
  RAWTOHEX(SYS_GUID()) AS ID_GUID

FROM
  DUAL',NULL,'UPDATE
  T{m_DBTabellenPraefix}LEERROHRE l
SET
  l.TYP_FEST = l.TYP,
  l.ID_QUELLROHR = (SELECT q.ID_QUELLROHR FROM T{m_DBTabellenPraefix}LEERROHRE q WHERE q.ID_GUID = l.ID_LEERROHR)
WHERE
  l.ID_GUID = ''^Id''
','{m_UDVTabellenPraefix}Leerrohre > Leerrohre','ID_LEERROHR','AND l.ID_LEERROHR IN ( ^MutterId )','ID_GUID','BEZEICHNER','BEZEICHNERLANG',NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,10,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL);



") ;



            // Lists LWL cables lying in a third-level pipe and filters them by ID_LEERROHR. Node
            // labels come from T_LWL_KNOTEN through T_LWL_KABEL: NUMMER 'K1' with NAME 'N' gives
            // 'K1 - N', and a NULL NAME leaves 'K1'. TO_CHAR turns ID_KABEL into text in the
            // result. New cables get TYP 'LWL' and the parent pipe's ID. The follow-up UPDATE then
            // reads ID_QUELLROHR from that pipe, so the value a cable receives is whatever the
            // pipe holds at that moment. UTab_SortierIndex is 50.
            arr_aktUDVNeu.Add($@"

INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`DeskriptorName1`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`) VALUES ('{m_UDVTabellenPraefix}Leerrohre > Leerrohre > Leerrohre > LWL - Kabel','{m_UDVTabellenPraefix}Leerrohre > Leerrohre > Leerrohre > LWL - Kabel','LWL - Kabel','LWL - Kabel',NULL,'{m_DBBenutzer}.NET','T{m_DBTabellenPraefix}LEERROHRE_KABEL','SELECT
  k.NUMMER,
  k.BEZEICHNUNG,
  k.FARBCODE,

  TO_CHAR(k.ID_KABEL) AS ID_KABEL,

  kn_von.NUMMER || CASE WHEN kn_von.NAME IS NOT NULL THEN '' - '' || kn_von.NAME ELSE NULL END AS KNOTEN_VON,
  kn_nach.NUMMER || CASE WHEN kn_nach.NAME IS NOT NULL THEN '' - '' || kn_nach.NAME ELSE NULL END AS KNOTEN_NACH,

  k.MATERIAL,
  k.FASERZAHL,
  k.HERSTELLER,

  k.BEMERKUNG,

  k.TYP,
  k.NUMMER AS BEZEICHNER,
  k.NUMMER || CASE WHEN k.BEZEICHNUNG IS NOT NULL THEN '' - '' || k.BEZEICHNUNG ELSE NULL END AS BEZEICHNERLANG,
  k.ID_LEERROHR,
  k.ID_GUID

FROM
  T{m_DBTabellenPraefix}LEERROHRE_KABEL k
  LEFT JOIN T_LWL_KABEL lk ON lk.ID_GUID = k.ID_KABEL
  LEFT JOIN T_LWL_KNOTEN kn_von ON kn_von.ID_GUID = lk.ID_KNOTEN_VON
  LEFT JOIN T_LWL_KNOTEN kn_nach ON kn_nach.ID_GUID = lk.ID_KNOTEN_NACH

WHERE
  1 = 1
  AND k.TYP = ''LWL''
  ^MutterIdKlausel

ORDER BY
  1
',NULL,'SELECT
  COALESCE( MAX(NUMMER) + 1, 1 ) AS NUMMER
FROM
  T{m_DBTabellenPraefix}LEERROHRE_KABEL
WHERE
  ID_LEERROHR = ^MutterId

#

SELECT
  NULL AS BEZEICHNUNG,
  NULL AS ID_KABEL,
  ''LWL'' AS TYP,
  NULL AS MATERIAL,
  NULL AS HERSTELLER,
  NULL AS FARBCODE,
  NULL AS FASERZAHL,
  NULL AS BEMERKUNG,
  ^MutterId AS ID_LEERROHR,
  RAWTOHEX(SYS_GUID()) AS ID_GUID
FROM
  DUAL',NULL,'UPDATE
  T{m_DBTabellenPraefix}LEERROHRE_KABEL k
SET
  k.ID_QUELLROHR = (SELECT l.ID_QUELLROHR FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = k.ID_LEERROHR)
WHERE
  k.ID_GUID = ''^Id''
','{m_UDVTabellenPraefix}Leerrohre > Leerrohre > Leerrohre','ID_LEERROHR','AND k.ID_LEERROHR IN ( ^MutterId )','ID_GUID','BEZEICHNER','BEZEICHNERLANG',NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,50,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL);


") ;



            // Carries the same statements as the third-level LWL child but is attached to
            // '{m_UDVTabellenPraefix}Leerrohre > Leerrohre'. Five entries repeat this text, filter
            // TYP 'LWL' and are keyed by ID_LEERROHR, so editing one of them does not change the
            // others. In the follow-up, ^Id is wrapped in quotes because ID_GUID holds hex text.
            // ^MutterId stands bare in SQL_Neu and in the IN clause, so whatever replaces it must
            // already be a valid SQL value, for example a quoted string.
            arr_aktUDVNeu.Add($@"

INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`DeskriptorName1`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`) VALUES ('{m_UDVTabellenPraefix}Leerrohre > Leerrohre > LWL - Kabel','{m_UDVTabellenPraefix}Leerrohre > Leerrohre > LWL - Kabel','LWL - Kabel','LWL - Kabel',NULL,'{m_DBBenutzer}.NET','T{m_DBTabellenPraefix}LEERROHRE_KABEL','SELECT
  k.NUMMER,
  k.BEZEICHNUNG,
  k.FARBCODE,

  TO_CHAR(k.ID_KABEL) AS ID_KABEL,

  kn_von.NUMMER || CASE WHEN kn_von.NAME IS NOT NULL THEN '' - '' || kn_von.NAME ELSE NULL END AS KNOTEN_VON,
  kn_nach.NUMMER || CASE WHEN kn_nach.NAME IS NOT NULL THEN '' - '' || kn_nach.NAME ELSE NULL END AS KNOTEN_NACH,

  k.MATERIAL,
  k.FASERZAHL,
  k.HERSTELLER,

  k.BEMERKUNG,

  k.TYP,
  k.NUMMER AS BEZEICHNER,
  k.NUMMER || CASE WHEN k.BEZEICHNUNG IS NOT NULL THEN '' - '' || k.BEZEICHNUNG ELSE NULL END AS BEZEICHNERLANG,
  k.ID_LEERROHR,
  k.ID_GUID

FROM
  T{m_DBTabellenPraefix}LEERROHRE_KABEL k
  LEFT JOIN T_LWL_KABEL lk ON lk.ID_GUID = k.ID_KABEL
  LEFT JOIN T_LWL_KNOTEN kn_von ON kn_von.ID_GUID = lk.ID_KNOTEN_VON
  LEFT JOIN T_LWL_KNOTEN kn_nach ON kn_nach.ID_GUID = lk.ID_KNOTEN_NACH

WHERE
  1 = 1
  AND k.TYP = ''LWL''
  ^MutterIdKlausel

ORDER BY
  1
',NULL,'SELECT
  COALESCE( MAX(NUMMER) + 1, 1 ) AS NUMMER
FROM
  T{m_DBTabellenPraefix}LEERROHRE_KABEL
WHERE
  ID_LEERROHR = ^MutterId

#

SELECT
  NULL AS BEZEICHNUNG,
  NULL AS ID_KABEL,
  ''LWL'' AS TYP,
  NULL AS MATERIAL,
  NULL AS HERSTELLER,
  NULL AS FARBCODE,
  NULL AS FASERZAHL,
  NULL AS BEMERKUNG,
  ^MutterId AS ID_LEERROHR,
  RAWTOHEX(SYS_GUID()) AS ID_GUID
FROM
  DUAL
',NULL,'UPDATE
  T{m_DBTabellenPraefix}LEERROHRE_KABEL k
SET
  k.ID_QUELLROHR = (SELECT l.ID_QUELLROHR FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = k.ID_LEERROHR)
WHERE
  k.ID_GUID = ''^Id''
','{m_UDVTabellenPraefix}Leerrohre > Leerrohre','ID_LEERROHR','AND k.ID_LEERROHR IN ( ^MutterId )','ID_GUID','BEZEICHNER','BEZEICHNERLANG',NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,50,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL);


") ;



            // Lists child pipes of TYP 'MR'. The TYP filter follows ^MutterIdKlausel, which works
            // because both are plain AND terms. The bare TYP resolves to l.TYP because none of the
            // joined CTEs has a TYP column. Unlike the Leerrohre entries, the next NUMMER counts
            // every child of the parent, MRV rows included: siblings MRV 1 and LR 2 give 3. New
            // rows default to TYP 'MR' with ^MutterId as ID_LEERROHR. The follow-up only sets
            // TYP_FEST and ID_QUELLROHR, so no child pipes are generated. UTab_SortierIndex is 20.
            arr_aktUDVNeu.Add($@"

INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`DeskriptorName1`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`) VALUES ('{m_UDVTabellenPraefix}Leerrohre > Leerrohre > Mikrorohr','{m_UDVTabellenPraefix}Leerrohre > Leerrohre > Mikrorohr','Mikrorohr','Mikrorohre',NULL,'{m_DBBenutzer}.NET','T{m_DBTabellenPraefix}LEERROHRE','WITH
V_UNTERROHRE AS (
SELECT
  ID_LEERROHR,
  COUNT(ID_GUID) AS ANZAHL_UNTERROHRE
FROM
  T{m_DBTabellenPraefix}LEERROHRE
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
  T{m_DBTabellenPraefix}LEERROHRE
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
  T{m_DBTabellenPraefix}LEERROHRE_KABEL
GROUP BY
  ID_LEERROHR
),



V_TYP AS (
SELECT
  WERT,
  SCHLUESSEL
FROM
  T{m_DBTabellenPraefix}LEERROHRE_AUSWAHLFELDER
WHERE
  THEMA = ''Leerrohr > Typ''
)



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

  l.TYP,
  l.MATERIAL,
  l.HERSTELLER,
  l.BAUJAHR,

  l.EIGENTUEMER,
  l.MIETER,

  l.BEMERKUNG,

  CASE WHEN u.ANZAHL_UNTERROHRE IS NOT NULL THEN u.ANZAHL_UNTERROHRE ELSE 0 END AS ANZAHL_UNTERROHRE,
  CASE WHEN m.ANZAHL_MRV IS NOT NULL THEN m.ANZAHL_MRV ELSE 0 END AS ANZAHL_MRV,
  CASE WHEN k.ANZAHL_KABEL IS NOT NULL THEN k.ANZAHL_KABEL ELSE 0 END AS ANZAHL_KABEL,

  l.NUMMER AS BEZEICHNER,

  l.NUMMER || '' - '' || t.WERT || CASE WHEN l.BEZEICHNUNG IS NOT NULL THEN '' - '' || l.BEZEICHNUNG ELSE NULL END
  ||
  CASE
    WHEN
      (SELECT COUNT(*) FROM T{m_DBTabellenPraefix}LEERROHRE_KABEL WHERE ID_LEERROHR = l.ID_GUID) > 0
    THEN
      '' (belegt)''
    ELSE
      NULL
  END
  AS BEZEICHNERLANG,

  l.ID_LEERROHR,
  l.ID_GUID

FROM
  T{m_DBTabellenPraefix}LEERROHRE l
  LEFT JOIN V_UNTERROHRE u ON u.ID_LEERROHR = l.ID_GUID
  LEFT JOIN V_MRV m ON m.ID_LEERROHR = l.ID_GUID
  LEFT JOIN V_KABEL k ON k.ID_LEERROHR = l.ID_GUID
  LEFT JOIN V_TYP t ON t.SCHLUESSEL = l.TYP

WHERE
  1 = 1
  ^MutterIdKlausel
  AND TYP = ''MR''

ORDER BY
  1',NULL,'SELECT
  COALESCE( MAX(NUMMER) + 1, 1 ) AS NUMMER
FROM
  T{m_DBTabellenPraefix}LEERROHRE
WHERE
  ID_LEERROHR = ^MutterId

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
  ''MR'' AS TYP,
  NULL AS MATERIAL,
  NULL AS HERSTELLER,
  NULL AS EIGENTUEMER,
  NULL AS FARBCODE,
  NULL AS BEMERKUNG,
  ^MutterId AS ID_LEERROHR,
  RAWTOHEX(SYS_GUID()) AS ID_GUID

FROM
  DUAL',NULL,'UPDATE
  T{m_DBTabellenPraefix}LEERROHRE l
SET
  l.TYP_FEST = l.TYP,
  l.ID_QUELLROHR = (SELECT q.ID_QUELLROHR FROM T{m_DBTabellenPraefix}LEERROHRE q WHERE q.ID_GUID = l.ID_LEERROHR)
WHERE
  l.ID_GUID = ''^Id''','{m_UDVTabellenPraefix}Leerrohre > Leerrohre','ID_LEERROHR','AND l.ID_LEERROHR IN ( ^MutterId )','ID_GUID','BEZEICHNER','BEZEICHNERLANG',NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,20,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL);


") ;



            // Lists LWL cables in one Mikrorohr row. ID_QUELLROHR is passed down one level per
            // save: the Mikrorohr's follow-up copies it from its parent, and this entry's
            // follow-up copies it from the Mikrorohr. Each UPDATE touches only the saved row
            // '^Id', so a later change to a pipe's ID_QUELLROHR is not carried to cables saved
            // earlier. Numbering shares the pattern of the other cable entries: cables 1 and 3 in
            // the same Mikrorohr give 4, because only MAX(NUMMER) is used and gaps are never
            // filled.
            arr_aktUDVNeu.Add($@"

INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`DeskriptorName1`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`) VALUES ('{m_UDVTabellenPraefix}Leerrohre > Leerrohre > Mikrorohr > LWL - Kabel','{m_UDVTabellenPraefix}Leerrohre > Leerrohre > Mikrorohr > LWL - Kabel','LWL - Kabel','LWL - Kabel',NULL,'{m_DBBenutzer}.NET','T{m_DBTabellenPraefix}LEERROHRE_KABEL','SELECT
  k.NUMMER,
  k.BEZEICHNUNG,
  k.FARBCODE,

  TO_CHAR(k.ID_KABEL) AS ID_KABEL,

  kn_von.NUMMER || CASE WHEN kn_von.NAME IS NOT NULL THEN '' - '' || kn_von.NAME ELSE NULL END AS KNOTEN_VON,
  kn_nach.NUMMER || CASE WHEN kn_nach.NAME IS NOT NULL THEN '' - '' || kn_nach.NAME ELSE NULL END AS KNOTEN_NACH,

  k.MATERIAL,
  k.FASERZAHL,
  k.HERSTELLER,

  k.BEMERKUNG,

  k.TYP,
  k.NUMMER AS BEZEICHNER,
  k.NUMMER || CASE WHEN k.BEZEICHNUNG IS NOT NULL THEN '' - '' || k.BEZEICHNUNG ELSE NULL END AS BEZEICHNERLANG,
  k.ID_LEERROHR,
  k.ID_GUID

FROM
  T{m_DBTabellenPraefix}LEERROHRE_KABEL k
  LEFT JOIN T_LWL_KABEL lk ON lk.ID_GUID = k.ID_KABEL
  LEFT JOIN T_LWL_KNOTEN kn_von ON kn_von.ID_GUID = lk.ID_KNOTEN_VON
  LEFT JOIN T_LWL_KNOTEN kn_nach ON kn_nach.ID_GUID = lk.ID_KNOTEN_NACH

WHERE
  1 = 1
  AND k.TYP = ''LWL''
  ^MutterIdKlausel

ORDER BY
  1
',NULL,'SELECT
  COALESCE( MAX(NUMMER) + 1, 1 ) AS NUMMER
FROM
  T{m_DBTabellenPraefix}LEERROHRE_KABEL
WHERE
  ID_LEERROHR = ^MutterId

#

SELECT
  NULL AS BEZEICHNUNG,
  NULL AS ID_KABEL,
  ''LWL'' AS TYP,
  NULL AS MATERIAL,
  NULL AS HERSTELLER,
  NULL AS FARBCODE,
  NULL AS FASERZAHL,
  NULL AS BEMERKUNG,
  ^MutterId AS ID_LEERROHR,
  RAWTOHEX(SYS_GUID()) AS ID_GUID
FROM
  DUAL',NULL,'UPDATE
  T{m_DBTabellenPraefix}LEERROHRE_KABEL k
SET
  k.ID_QUELLROHR = (SELECT l.ID_QUELLROHR FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = k.ID_LEERROHR)
WHERE
  k.ID_GUID = ''^Id''','{m_UDVTabellenPraefix}Leerrohre > Leerrohre > Mikrorohr','ID_LEERROHR','AND k.ID_LEERROHR IN ( ^MutterId )','ID_GUID','BEZEICHNER','BEZEICHNERLANG',NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,50,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL);

") ;



            // Lists LWL cables attached directly to a row of the '{m_UDVTabellenPraefix}Leerrohre'
            // entry. Six entries in this list share that MutterId, with UTab_SortierIndex values
            // 10, 30, 40, 50, 60 and 99; this one holds 50. If ID_KABEL is NULL or matches no
            // T_LWL_KABEL row, both node joins find nothing, and KNOTEN_VON and KNOTEN_NACH are
            // NULL while the cable row is still listed, since every join is a LEFT JOIN.
            arr_aktUDVNeu.Add($@"

INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`DeskriptorName1`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`) VALUES ('{m_UDVTabellenPraefix}Leerrohre > LWL - Kabel','{m_UDVTabellenPraefix}Leerrohre > LWL - Kabel','LWL - Kabel','LWL - Kabel',NULL,'{m_DBBenutzer}.NET','T{m_DBTabellenPraefix}LEERROHRE_KABEL','SELECT
  k.NUMMER,
  k.BEZEICHNUNG,
  k.FARBCODE,

  TO_CHAR(k.ID_KABEL) AS ID_KABEL,

  kn_von.NUMMER || CASE WHEN kn_von.NAME IS NOT NULL THEN '' - '' || kn_von.NAME ELSE NULL END AS KNOTEN_VON,
  kn_nach.NUMMER || CASE WHEN kn_nach.NAME IS NOT NULL THEN '' - '' || kn_nach.NAME ELSE NULL END AS KNOTEN_NACH,

  k.MATERIAL,
  k.FASERZAHL,
  k.HERSTELLER,

  k.BEMERKUNG,

  k.TYP,
  k.NUMMER AS BEZEICHNER,
  k.NUMMER || CASE WHEN k.BEZEICHNUNG IS NOT NULL THEN '' - '' || k.BEZEICHNUNG ELSE NULL END AS BEZEICHNERLANG,
  k.ID_LEERROHR,
  k.ID_GUID

FROM
  T{m_DBTabellenPraefix}LEERROHRE_KABEL k
  LEFT JOIN T_LWL_KABEL lk ON lk.ID_GUID = k.ID_KABEL
  LEFT JOIN T_LWL_KNOTEN kn_von ON kn_von.ID_GUID = lk.ID_KNOTEN_VON
  LEFT JOIN T_LWL_KNOTEN kn_nach ON kn_nach.ID_GUID = lk.ID_KNOTEN_NACH

WHERE
  1 = 1
  AND k.TYP = ''LWL''
  ^MutterIdKlausel

ORDER BY
  1
',NULL,'SELECT
  COALESCE( MAX(NUMMER) + 1, 1 ) AS NUMMER
FROM
  T{m_DBTabellenPraefix}LEERROHRE_KABEL
WHERE
  ID_LEERROHR = ^MutterId

#

SELECT
  NULL AS BEZEICHNUNG,
  NULL AS ID_KABEL,
  ''LWL'' AS TYP,
  NULL AS MATERIAL,
  NULL AS HERSTELLER,
  NULL AS FARBCODE,
  NULL AS FASERZAHL,
  NULL AS BEMERKUNG,
  ^MutterId AS ID_LEERROHR,
  RAWTOHEX(SYS_GUID()) AS ID_GUID
FROM
  DUAL',NULL,'UPDATE
  T{m_DBTabellenPraefix}LEERROHRE_KABEL k
SET
  k.ID_QUELLROHR = (SELECT l.ID_QUELLROHR FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = k.ID_LEERROHR)
WHERE
  k.ID_GUID = ''^Id''','{m_UDVTabellenPraefix}Leerrohre','ID_LEERROHR','AND k.ID_LEERROHR IN ( ^MutterId )','ID_GUID','BEZEICHNER','BEZEICHNERLANG',NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,50,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL);
  

") ;



            // Lists Mikrorohrverband rows, labelled from V..LEERROHRE_TYP matched on AUSFUEHRUNG.
            // The follow-up steps run in order and depend on that order. First they fix TYP_FEST,
            // AUSFUEHRUNG_FEST and ID_QUELLROHR, then copy FARBCODE, ANZAHL_UNTERROHRE and
            // ANZAHL_ZUSAETZLICH from the type row. Thirty INSERT WHEN blocks then add LR
            // children, coloured from the T_LWL_MIKROROHRDEF row whose FARBTABELLE equals the
            // stored FARBCODE, and five more add extras after them. For example, 12 and 2 give
            // colour-coded children 1 to 12 plus children 13 and 14 without colour. Counts stop at
            // 30 and 5. Each child's ID_QUELLROHR is the Mikrorohrverband itself.
            arr_aktUDVNeu.Add($@"

INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`DeskriptorName1`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`) VALUES ('{m_UDVTabellenPraefix}Leerrohre > Mikrorohrverbände','{m_UDVTabellenPraefix}Leerrohre > Mikrorohrverbände','Mikrorohrverband','Mikrorohrverbände',NULL,'{m_DBBenutzer}.NET','T{m_DBTabellenPraefix}LEERROHRE','WITH
V_UNTERROHRE AS (
SELECT
  ID_LEERROHR,
  COUNT(ID_GUID) AS ANZAHL_UNTERROHRE
FROM
  T{m_DBTabellenPraefix}LEERROHRE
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
  T{m_DBTabellenPraefix}LEERROHRE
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
  T{m_DBTabellenPraefix}LEERROHRE_KABEL
GROUP BY
  ID_LEERROHR
)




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

  l.AUSFUEHRUNG,
  l.MATERIAL,
  l.HERSTELLER,
  l.BAUJAHR,

  l.EIGENTUEMER,
  l.MIETER,

  l.BEMERKUNG,

  CASE WHEN u.ANZAHL_UNTERROHRE IS NOT NULL THEN u.ANZAHL_UNTERROHRE ELSE 0 END AS ANZAHL_UNTERROHRE,
  CASE WHEN m.ANZAHL_MRV IS NOT NULL THEN m.ANZAHL_MRV ELSE 0 END AS ANZAHL_MRV,
  CASE WHEN k.ANZAHL_KABEL IS NOT NULL THEN k.ANZAHL_KABEL ELSE 0 END AS ANZAHL_KABEL,

  l.NUMMER AS BEZEICHNER,
  l.NUMMER || '' - '' || d.AUFBAU || '' '' || d.QUERSCHNITT || CASE WHEN l.BEZEICHNUNG IS NOT NULL THEN '' - '' || l.BEZEICHNUNG ELSE NULL END AS BEZEICHNERLANG,
  l.TYP,
  l.AUSFUEHRUNG_FEST,
  l.ID_LEERROHR,
  l.ID_GUID

FROM
  T{m_DBTabellenPraefix}LEERROHRE l
  LEFT JOIN V_UNTERROHRE u ON u.ID_LEERROHR = l.ID_GUID
  LEFT JOIN V_MRV m ON m.ID_LEERROHR = l.ID_GUID
  LEFT JOIN V_KABEL k ON k.ID_LEERROHR = l.ID_GUID
  LEFT JOIN V{m_DBTabellenPraefix}LEERROHRE_TYP d ON TO_CHAR(d.SCHLUESSEL) = l.AUSFUEHRUNG AND d.ART = ''Mikrorohrverband''

WHERE
  TYP = ''MRV''
  ^MutterIdKlausel

ORDER BY
  1',NULL,'SELECT
  COALESCE( MAX(NUMMER) + 1, 1 ) AS NUMMER
FROM
  T{m_DBTabellenPraefix}LEERROHRE
WHERE
  ID_LEERROHR = ^MutterId
  AND TYP = ''MRV''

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
  ''MRV'' AS TYP,
  NULL AS MATERIAL,
  NULL AS HERSTELLER,
  NULL AS EIGENTUEMER,
  NULL AS FARBCODE,
  NULL AS BEMERKUNG,
  ^MutterId AS ID_LEERROHR,
  RAWTOHEX(SYS_GUID()) AS ID_GUID

FROM
  DUAL',NULL,'UPDATE
  T{m_DBTabellenPraefix}LEERROHRE l
SET
  l.TYP_FEST = l.TYP,
  l.AUSFUEHRUNG_FEST = l.AUSFUEHRUNG,
  l.ID_QUELLROHR = (SELECT q.ID_QUELLROHR FROM T{m_DBTabellenPraefix}LEERROHRE q WHERE q.ID_GUID = l.ID_LEERROHR)
WHERE
  l.ID_GUID = ''^Id''


#


UPDATE
  T{m_DBTabellenPraefix}LEERROHRE l
SET
  l.FARBCODE = (SELECT
                  v.FARBCODE
                FROM
                  V{m_DBTabellenPraefix}LEERROHRE_TYP v
                WHERE
                  v.SCHLUESSEL = l.AUSFUEHRUNG
                  AND v.ART = ''Mikrorohrverband'')
WHERE
  l.ID_GUID = ''^Id''



#



UPDATE
  T{m_DBTabellenPraefix}LEERROHRE l
SET
  l.ANZAHL_UNTERROHRE = (SELECT
                           TO_NUMBER( REGEXP_SUBSTR( ANZAHL_UNTERROHRE, ''\d+'' ) ) AS ANZAHL_UNTERROHRE
                         FROM
                           V{m_DBTabellenPraefix}LEERROHRE_TYP v
                         WHERE
                           v.SCHLUESSEL = l.AUSFUEHRUNG
                           AND v.ART = ''Mikrorohrverband'')
WHERE
  l.ID_GUID = ''^Id''



#



UPDATE
  T{m_DBTabellenPraefix}LEERROHRE l
SET
  l.ANZAHL_ZUSAETZLICH = (SELECT
                            TO_NUMBER( REGEXP_SUBSTR( ANZAHL_ZUSAETZLICH, ''\d+'' ) ) AS ANZAHL_ZUSAETZLICH
                          FROM
                            V{m_DBTabellenPraefix}LEERROHRE_TYP v
                          WHERE
                            v.SCHLUESSEL = l.AUSFUEHRUNG
                            AND v.ART = ''Mikrorohrverband'')
WHERE
  l.ID_GUID = ''^Id''



#



INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 1
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          1 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {m_DBBenutzerFachschalenPara}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 1
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL
#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 2
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          2 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {m_DBBenutzerFachschalenPara}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 2
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL
#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 3
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          3 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {m_DBBenutzerFachschalenPara}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 3
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL
#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 4
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          4 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {m_DBBenutzerFachschalenPara}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 4
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL
#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 5
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          5 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {m_DBBenutzerFachschalenPara}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 5
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL
#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 6
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          6 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {m_DBBenutzerFachschalenPara}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 6
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL
#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 7
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          7 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {m_DBBenutzerFachschalenPara}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 7
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL
#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 8
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          8 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {m_DBBenutzerFachschalenPara}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 8
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL
#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 9
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          9 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {m_DBBenutzerFachschalenPara}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 9
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL
#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 10
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          10 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {m_DBBenutzerFachschalenPara}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 10
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL
#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 11
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          11 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {m_DBBenutzerFachschalenPara}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 11
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL
#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 12
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          12 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {m_DBBenutzerFachschalenPara}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 12
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL
#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 13
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          13 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {m_DBBenutzerFachschalenPara}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 13
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL
#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 14
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          14 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {m_DBBenutzerFachschalenPara}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 14
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL
#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 15
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          15 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {m_DBBenutzerFachschalenPara}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 15
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL
#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 16
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          16 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {m_DBBenutzerFachschalenPara}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 16
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL
#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 17
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          17 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {m_DBBenutzerFachschalenPara}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 17
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL
#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 18
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          18 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {m_DBBenutzerFachschalenPara}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 18
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL
#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 19
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          19 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {m_DBBenutzerFachschalenPara}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 19
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL
#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 20
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          20 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {m_DBBenutzerFachschalenPara}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 20
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL
#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 21
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          21 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {m_DBBenutzerFachschalenPara}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 21
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL
#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 22
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          22 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {m_DBBenutzerFachschalenPara}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 22
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL
#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 23
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          23 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {m_DBBenutzerFachschalenPara}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 23
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL
#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 24
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          24 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {m_DBBenutzerFachschalenPara}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 24
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL
#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 25
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          25 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {m_DBBenutzerFachschalenPara}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 25
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL
#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 26
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          26 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {m_DBBenutzerFachschalenPara}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 26
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL
#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 27
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          27 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {m_DBBenutzerFachschalenPara}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 27
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL
#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 28
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          28 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {m_DBBenutzerFachschalenPara}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 28
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL
#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 29
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          29 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {m_DBBenutzerFachschalenPara}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 29
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL
#

INSERT WHEN
  (SELECT ANZAHL_UNTERROHRE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 30
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          30 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          (SELECT
                                                             FARBCODE
                                                           FROM
                                                             {m_DBBenutzerFachschalenPara}.T_LWL_MIKROROHRDEF
                                                           WHERE
                                                             FARBTABELLE = (SELECT FARBCODE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'')
                                                             AND NUMMER = 30
                                                           ) AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL

#

INSERT WHEN
  (SELECT ANZAHL_ZUSAETZLICH FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 1
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          (SELECT ANZAHL_UNTERROHRE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') + 1 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          NULL AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL

#

INSERT WHEN
  (SELECT ANZAHL_ZUSAETZLICH FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 2
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          (SELECT ANZAHL_UNTERROHRE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') + 2 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          NULL AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL

#

INSERT WHEN
  (SELECT ANZAHL_ZUSAETZLICH FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 3
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          (SELECT ANZAHL_UNTERROHRE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') + 3 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          NULL AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL

#

INSERT WHEN
  (SELECT ANZAHL_ZUSAETZLICH FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 4
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          (SELECT ANZAHL_UNTERROHRE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') + 4 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          NULL AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL

#

INSERT WHEN
  (SELECT ANZAHL_ZUSAETZLICH FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') >= 5
THEN INTO
  T{m_DBTabellenPraefix}LEERROHRE (ID_LEERROHR, NUMMER, TYP, TYP_FEST, FARBCODE, ID_QUELLROHR) SELECT ''^Id'' AS ID_LEERROHR,
                                                          (SELECT ANZAHL_UNTERROHRE FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = ''^Id'') + 5 AS NUMMER,
                                                          ''LR'' AS TYP,
                                                          ''LR'' AS TYP_FEST,
                                                          NULL AS FARBCODE,
                                                           ''^Id'' AS ID_QUELLROHR
                                                   FROM DUAL','{m_UDVTabellenPraefix}Leerrohre','ID_LEERROHR','AND l.ID_LEERROHR IN ( ^MutterId )','ID_GUID','BEZEICHNER','BEZEICHNERLANG',NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,30,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL);

") ;



            // Lists child pipes of one Mikrorohrverband row with no TYP filter, so every row whose
            // ID_LEERROHR matches appears. BEZEICHNERLANG depends on the parent's TYP_FEST. Under
            // a parent outside LR, MR2, MR3 and MR4, such as 'MRV', the type text is left out and
            // ' (belegt)' is added once a cable lies in the pipe: NUMMER 5, BEZEICHNUNG 'B' and no
            // FARBCODE give '5 - B (belegt)'. Under a listed parent, or one with NULL TYP_FEST,
            // the type text appears and ' (belegt)' does not. New rows default to TYP 'LR', and
            // the next NUMMER counts all siblings.
            arr_aktUDVNeu.Add($@"

INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`DeskriptorName1`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`) VALUES ('{m_UDVTabellenPraefix}Leerrohre > Mikrorohrverbände > Leerrohre','{m_UDVTabellenPraefix}Leerrohre > Mikrorohrverbände > Leerrohre','Leerrohr','Leerrohre',NULL,'{m_DBBenutzer}.NET','T{m_DBTabellenPraefix}LEERROHRE','WITH
V_UNTERROHRE AS (
SELECT
  ID_LEERROHR,
  COUNT(ID_GUID) AS ANZAHL_UNTERROHRE
FROM
  T{m_DBTabellenPraefix}LEERROHRE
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
  T{m_DBTabellenPraefix}LEERROHRE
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
  T{m_DBTabellenPraefix}LEERROHRE_KABEL
GROUP BY
  ID_LEERROHR
),



V_TYP AS (
SELECT
  WERT,
  SCHLUESSEL
FROM
  T{m_DBTabellenPraefix}LEERROHRE_AUSWAHLFELDER
WHERE
  THEMA = ''Leerrohr > Typ''
),



V_EBENE1 AS
(
SELECT
lrm.NUMMER AS NUMMER4,
NULL AS TYP3,
NULL AS NUMMER3,
NULL AS TYP2,
NULL AS NUMMER2,
lr.NUMMER AS NUMMER1,

lrm.NUMMER || '' - MR '' || lr.NUMMER AS NUMMER,
lrm.BEZEICHNUNG AS BEZEICHNUNG_MRV,
lr.BEZEICHNUNG AS BEZEICHNUNG_MR,
lr.ID_GUID
FROM
T{m_DBTabellenPraefix}LEERROHRE lr
LEFT JOIN T{m_DBTabellenPraefix}LEERROHRE lrm ON lrm.ID_GUID = lr.ID_LEERROHR
WHERE
lrm.ID_LEERROHR IS NULL
AND lrm.TYP NOT IN (''LR'', ''MR'', ''MR2'', ''MR3'', ''MR4'')
),

V_EBENE2 AS
(
SELECT
lrm2.NUMMER AS NUMMER4,
lrm.TYP AS TYP3,
lrm.NUMMER AS NUMMER3,
NULL AS TYP2,
NULL AS NUMMER2,
lr.NUMMER AS NUMMER1,

lrm2.NUMMER || '' - MRV '' || lrm.NUMMER || '' - MR '' || lr.NUMMER AS NUMMER,
lrm.BEZEICHNUNG AS BEZEICHNUNG_MRV,
lr.BEZEICHNUNG AS BEZEICHNUNG_MR,
lr.ID_GUID
FROM
T{m_DBTabellenPraefix}LEERROHRE lr
LEFT JOIN T{m_DBTabellenPraefix}LEERROHRE lrm ON lrm.ID_GUID = lr.ID_LEERROHR
LEFT JOIN T{m_DBTabellenPraefix}LEERROHRE lrm2 ON lrm2.ID_GUID = lrm.ID_LEERROHR
WHERE
lrm2.ID_LEERROHR IS NULL
AND lrm.ID_LEERROHR IS NOT NULL
AND lrm.TYP NOT IN (''LR'', ''MR'', ''MR2'', ''MR3'', ''MR4'')
),

V_EBENE3 AS
(
SELECT
lrm3.NUMMER AS NUMMER4,
lrm2.TYP AS TYP3,
lrm2.NUMMER AS NUMMER3,
lrm.TYP AS TYP2,
lrm.NUMMER AS NUMMER2,
lr.NUMMER AS NUMMER1,

lrm3.NUMMER || '' - ''
||
CASE
  WHEN lrm2.TYP = ''MR2'' THEN ''Multi 2''
  WHEN lrm2.TYP = ''MR3'' THEN ''Multi 3''
  WHEN lrm2.TYP = ''MR4'' THEN ''Multi 4''
  ELSE lrm2.TYP
END
||
'' '' || lrm2.NUMMER || '' - MRV '' || lrm.NUMMER || '' - MR '' || lr.NUMMER AS NUMMER,
lrm.BEZEICHNUNG AS BEZEICHNUNG_MRV,
lr.BEZEICHNUNG AS BEZEICHNUNG_MR,
lr.ID_GUID
FROM
T{m_DBTabellenPraefix}LEERROHRE lr
LEFT JOIN T{m_DBTabellenPraefix}LEERROHRE lrm ON lrm.ID_GUID = lr.ID_LEERROHR
LEFT JOIN T{m_DBTabellenPraefix}LEERROHRE lrm2 ON lrm2.ID_GUID = lrm.ID_LEERROHR
LEFT JOIN T{m_DBTabellenPraefix}LEERROHRE lrm3 ON lrm3.ID_GUID = lrm2.ID_LEERROHR
WHERE
lrm3.ID_LEERROHR IS NULL
AND lrm2.ID_LEERROHR IS NOT NULL
AND lrm.ID_LEERROHR IS NOT NULL
AND lrm.TYP NOT IN (''LR'', ''MR'', ''MR2'', ''MR3'', ''MR4'')
),

V_GESAMT AS
(
SELECT
NUMMER4,
TYP3,
NUMMER3,
TYP2,
NUMMER2,
NUMMER1,
NUMMER AS WERT,
ID_GUID AS SCHLUESSEL,
BEZEICHNUNG_MRV,
BEZEICHNUNG_MR
FROM
V_EBENE1

UNION

SELECT
NUMMER4,
TYP3,
NUMMER3,
TYP2,
NUMMER2,
NUMMER1,
NUMMER AS WERT,
ID_GUID AS SCHLUESSEL,
BEZEICHNUNG_MRV,
BEZEICHNUNG_MR
FROM
V_EBENE2

UNION

SELECT
NUMMER4,
TYP3,
NUMMER3,
TYP2,
NUMMER2,
NUMMER1,
NUMMER AS WERT,
ID_GUID AS SCHLUESSEL,
BEZEICHNUNG_MRV,
BEZEICHNUNG_MR
FROM
V_EBENE3
),

V_VERBINDUNG_VON AS
(
SELECT
v.ID_LEERROHR_NACH,
ges.NUMMER4,
ges.TYP3,
ges.NUMMER3,
ges.TYP2,
ges.NUMMER1,
ges.WERT,
ges.BEZEICHNUNG_MRV,
ges.BEZEICHNUNG_MR,
ges.SCHLUESSEL AS ID_LEERROHR_VON
FROM
T{m_DBTabellenPraefix}LEERROHRE_MRV_VERBINDUNG v
LEFT JOIN V_GESAMT ges ON ges.SCHLUESSEL = v.ID_LEERROHR_VON
),

V_VERBINDUNG_NACH AS
(
SELECT
v.ID_LEERROHR_VON,
ges.NUMMER4,
ges.TYP3,
ges.NUMMER3,
ges.TYP2,
ges.NUMMER1,
ges.WERT,
ges.BEZEICHNUNG_MRV,
ges.BEZEICHNUNG_MR,
ges.SCHLUESSEL AS ID_LEERROHR_NACH
FROM
T{m_DBTabellenPraefix}LEERROHRE_MRV_VERBINDUNG v
LEFT JOIN V_GESAMT ges ON ges.SCHLUESSEL = v.ID_LEERROHR_NACH
),

V_VERBINDUNG_VON_AGG AS
(
SELECT
ID_LEERROHR_NACH,
REGEXP_REPLACE((LISTAGG(WERT, '', '') WITHIN GROUP (ORDER BY WERT)), ''([^,]*)(,\1)+($|,)'', ''\1\3'') AS LEERROHR_VON
FROM
V_VERBINDUNG_VON
GROUP BY
ID_LEERROHR_NACH
),

V_VERBINDUNG_NACH_AGG AS
(
SELECT
ID_LEERROHR_VON,
REGEXP_REPLACE((LISTAGG(WERT, '', '') WITHIN GROUP (ORDER BY WERT)), ''([^,]*)(,\1)+($|,)'', ''\1\3'') AS LEERROHR_NACH
FROM
V_VERBINDUNG_NACH
GROUP BY
ID_LEERROHR_VON
)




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

  l.TYP,
  l.MATERIAL,
  l.HERSTELLER,
  l.BAUJAHR,

  l.EIGENTUEMER,
  l.MIETER,

  l.BEMERKUNG,

  CASE WHEN u.ANZAHL_UNTERROHRE IS NOT NULL THEN u.ANZAHL_UNTERROHRE ELSE 0 END AS ANZAHL_UNTERROHRE,
  CASE WHEN m.ANZAHL_MRV IS NOT NULL THEN m.ANZAHL_MRV ELSE 0 END AS ANZAHL_MRV,
  CASE WHEN k.ANZAHL_KABEL IS NOT NULL THEN k.ANZAHL_KABEL ELSE 0 END AS ANZAHL_KABEL,

  verb_von.LEERROHR_VON,
  verb_nach.LEERROHR_NACH,

  l.NUMMER AS BEZEICHNER,

  l.NUMMER
  ||
  CASE
    WHEN
      (SELECT TYP_FEST FROM T{m_DBTabellenPraefix}LEERROHRE WHERE ID_GUID = l.ID_LEERROHR) NOT IN (''LR'', ''MR2'', ''MR3'', ''MR4'')
    THEN
      NULL
    ELSE
      '' - '' || t.WERT
  END
  ||
  CASE WHEN l.BEZEICHNUNG IS NOT NULL THEN '' - '' || l.BEZEICHNUNG ELSE NULL END || CASE WHEN l.FARBCODE IS NOT NULL THEN '' - '' || l.FARBCODE ELSE NULL END
  ||
  CASE
    WHEN
      (SELECT TYP_FEST FROM T{m_DBTabellenPraefix}LEERROHRE WHERE ID_GUID = l.ID_LEERROHR) NOT IN (''LR'', ''MR2'', ''MR3'', ''MR4'')
    THEN
      CASE
        WHEN
          (SELECT COUNT(*) FROM T{m_DBTabellenPraefix}LEERROHRE_KABEL WHERE ID_LEERROHR = l.ID_GUID) > 0
        THEN
          '' (belegt)''
        ELSE
          NULL
      END
    ELSE
      NULL
  END
  AS BEZEICHNERLANG,

  l.ID_LEERROHR,
  l.ID_GUID

FROM
  T{m_DBTabellenPraefix}LEERROHRE l
  LEFT JOIN V_UNTERROHRE u ON u.ID_LEERROHR = l.ID_GUID
  LEFT JOIN V_MRV m ON m.ID_LEERROHR = l.ID_GUID
  LEFT JOIN V_KABEL k ON k.ID_LEERROHR = l.ID_GUID
  LEFT JOIN V_TYP t ON t.SCHLUESSEL = l.TYP
  LEFT JOIN V_VERBINDUNG_VON_AGG verb_von ON verb_von.ID_LEERROHR_NACH = l.ID_GUID
  LEFT JOIN V_VERBINDUNG_NACH_AGG verb_nach ON verb_nach.ID_LEERROHR_VON = l.ID_GUID

WHERE
  1 = 1
  ^MutterIdKlausel

ORDER BY
  1',NULL,'SELECT
  COALESCE( MAX(NUMMER) + 1, 1 ) AS NUMMER
FROM
  T{m_DBTabellenPraefix}LEERROHRE
WHERE
  ID_LEERROHR = ^MutterId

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
  ''LR'' AS TYP,
  NULL AS MATERIAL,
  NULL AS HERSTELLER,
  NULL AS EIGENTUEMER,
  NULL AS FARBCODE,
  NULL AS BEMERKUNG,
  ^MutterId AS ID_LEERROHR,
  RAWTOHEX(SYS_GUID()) AS ID_GUID

FROM
  DUAL',NULL,'UPDATE
  T{m_DBTabellenPraefix}LEERROHRE l
SET
  l.TYP_FEST = l.TYP,
  l.ID_QUELLROHR = (SELECT q.ID_QUELLROHR FROM T{m_DBTabellenPraefix}LEERROHRE q WHERE q.ID_GUID = l.ID_LEERROHR)
WHERE
  l.ID_GUID = ''^Id''
','{m_UDVTabellenPraefix}Leerrohre > Mikrorohrverbände','ID_LEERROHR','AND l.ID_LEERROHR IN ( ^MutterId )','ID_GUID','BEZEICHNER','BEZEICHNERLANG',NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,10,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL);


") ;



            // Lists LWL cables in one pipe of a Mikrorohrverband. The follow-up gives each cable
            // the ID_QUELLROHR of its pipe. For pipes created by the Mikrorohrverband follow-up,
            // that value is the Mikrorohrverband's own ID_GUID, so these cables appear under that
            // Mikrorohrverband in the Quellrohre overviews. UTab_SortierIndex is 50, matching the
            // other LWL cable entries keyed by ID_LEERROHR.
            arr_aktUDVNeu.Add($@"

INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`DeskriptorName1`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`) VALUES ('{m_UDVTabellenPraefix}Leerrohre > Mikrorohrverbände > Leerrohre > LWL - Kabel','{m_UDVTabellenPraefix}Leerrohre > Mikrorohrverbände > Leerrohre > LWL - Kabel','LWL - Kabel','LWL - Kabel',NULL,'{m_DBBenutzer}.NET','T{m_DBTabellenPraefix}LEERROHRE_KABEL','SELECT
  k.NUMMER,
  k.BEZEICHNUNG,
  k.FARBCODE,

  TO_CHAR(k.ID_KABEL) AS ID_KABEL,

  kn_von.NUMMER || CASE WHEN kn_von.NAME IS NOT NULL THEN '' - '' || kn_von.NAME ELSE NULL END AS KNOTEN_VON,
  kn_nach.NUMMER || CASE WHEN kn_nach.NAME IS NOT NULL THEN '' - '' || kn_nach.NAME ELSE NULL END AS KNOTEN_NACH,

  k.MATERIAL,
  k.FASERZAHL,
  k.HERSTELLER,

  k.BEMERKUNG,

  k.TYP,
  k.NUMMER AS BEZEICHNER,
  k.NUMMER || CASE WHEN k.BEZEICHNUNG IS NOT NULL THEN '' - '' || k.BEZEICHNUNG ELSE NULL END AS BEZEICHNERLANG,
  k.ID_LEERROHR,
  k.ID_GUID

FROM
  T{m_DBTabellenPraefix}LEERROHRE_KABEL k
  LEFT JOIN T_LWL_KABEL lk ON lk.ID_GUID = k.ID_KABEL
  LEFT JOIN T_LWL_KNOTEN kn_von ON kn_von.ID_GUID = lk.ID_KNOTEN_VON
  LEFT JOIN T_LWL_KNOTEN kn_nach ON kn_nach.ID_GUID = lk.ID_KNOTEN_NACH

WHERE
  1 = 1
  AND k.TYP = ''LWL''
  ^MutterIdKlausel

ORDER BY
  1
',NULL,'SELECT
  COALESCE( MAX(NUMMER) + 1, 1 ) AS NUMMER
FROM
  T{m_DBTabellenPraefix}LEERROHRE_KABEL
WHERE
  ID_LEERROHR = ^MutterId

#

SELECT
  NULL AS BEZEICHNUNG,
  NULL AS ID_KABEL,
  ''LWL'' AS TYP,
  NULL AS MATERIAL,
  NULL AS HERSTELLER,
  NULL AS FARBCODE,
  NULL AS FASERZAHL,
  NULL AS BEMERKUNG,
  ^MutterId AS ID_LEERROHR,
  RAWTOHEX(SYS_GUID()) AS ID_GUID
FROM
  DUAL',NULL,'UPDATE
  T{m_DBTabellenPraefix}LEERROHRE_KABEL k
SET
  k.ID_QUELLROHR = (SELECT l.ID_QUELLROHR FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = k.ID_LEERROHR)
WHERE
  k.ID_GUID = ''^Id''
','{m_UDVTabellenPraefix}Leerrohre > Mikrorohrverbände > Leerrohre','ID_LEERROHR','AND k.ID_LEERROHR IN ( ^MutterId )','ID_GUID','BEZEICHNER','BEZEICHNERLANG',NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,50,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL);


") ;



            // Lists rows of LEERROHRE_MRV_VERBINDUNG for given ID_VERBINDUNG values. V_MRV renames
            // ID_GUID to ID_VERBINDUNG so that one stored clause, 'AND v.ID_VERBINDUNG IN (...)',
            // is valid at both ^MutterIdKlausel places, where v is once V_MRV and once the
            // connection table. V_GESAMT_VON keeps only pipes whose parent is an ID_MRV of the
            // selected rows, while V_GESAMT_NACH keeps all. WERT is the bare pipe NUMMER, so
            // BEZEICHNER can repeat. The ORDER BY then breaks ties by the path parts with NULLS
            // FIRST. SQL_Neu is a single statement without '#', and no follow-up is stored.
            arr_aktUDVNeu.Add($@"

INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`DeskriptorName1`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`) VALUES ('{m_UDVTabellenPraefix}Leerrohre > MRV > Verbindung','{m_UDVTabellenPraefix}Leerrohre > MRV-Muffen > Mikrorohre','Mikrorohr','Mikrorohre',NULL,'{m_DBBenutzer}.NET','T{m_DBTabellenPraefix}LEERROHRE_MRV_VERBINDUNG','WITH V_MRV AS
(
SELECT
ID_GUID AS ID_VERBINDUNG,
ID_MRV
FROM
T{m_DBTabellenPraefix}LEERROHRE_MRV
),

V_VERBINDUNG AS
(
SELECT
v.ID_MRV
FROM
V_MRV v
WHERE
1 = 1
^MutterIdKlausel
),

V_EBENE1 AS
(
SELECT
lrm.NUMMER AS NUMMER4,
NULL AS TYP3,
NULL AS NUMMER3,
NULL AS TYP2,
NULL AS NUMMER2,
lr.NUMMER AS NUMMER1,
lrm.NUMMER || '' - MR'' || lr.NUMMER AS NUMMER_ALT,
lr.NUMMER,
lrm.BEZEICHNUNG AS BEZEICHNUNG_MRV,
lr.BEZEICHNUNG AS BEZEICHNUNG_MR,
lr.FARBCODE,
lrm.ID_GUID,
lr.ID_GUID AS ID_GUID_MR
FROM
T{m_DBTabellenPraefix}LEERROHRE lr
LEFT JOIN T{m_DBTabellenPraefix}LEERROHRE lrm ON lrm.ID_GUID = lr.ID_LEERROHR
WHERE
lrm.ID_LEERROHR IS NULL
AND lrm.TYP NOT IN (''LR'', ''MR'', ''MR2'', ''MR3'', ''MR4'')
),

V_EBENE2 AS
(
SELECT
lrm2.NUMMER AS NUMMER4,
lrm.TYP AS TYP3,
lrm.NUMMER AS NUMMER3,
NULL AS TYP2,
NULL AS NUMMER2,
lr.NUMMER AS NUMMER1,
lrm2.NUMMER || '' - MR'' || lrm.NUMMER || ''.'' || lr.NUMMER AS NUMMER_ALT,
lr.NUMMER,
lrm.BEZEICHNUNG AS BEZEICHNUNG_MRV,
lr.BEZEICHNUNG AS BEZEICHNUNG_MR,
lr.FARBCODE,
lrm.ID_GUID,
lr.ID_GUID AS ID_GUID_MR
FROM
T{m_DBTabellenPraefix}LEERROHRE lr
LEFT JOIN T{m_DBTabellenPraefix}LEERROHRE lrm ON lrm.ID_GUID = lr.ID_LEERROHR
LEFT JOIN T{m_DBTabellenPraefix}LEERROHRE lrm2 ON lrm2.ID_GUID = lrm.ID_LEERROHR
WHERE
lrm2.ID_LEERROHR IS NULL
AND lrm.ID_LEERROHR IS NOT NULL
AND lrm.TYP NOT IN (''LR'', ''MR'', ''MR2'', ''MR3'', ''MR4'')
),

V_EBENE3 AS
(
SELECT
lrm3.NUMMER AS NUMMER4,
lrm2.TYP AS TYP3,
lrm2.NUMMER AS NUMMER3,
lrm.TYP AS TYP2,
lrm.NUMMER AS NUMMER2,
lr.NUMMER AS NUMMER1,

lrm3.NUMMER || '' - ''
||
CASE
  WHEN lrm2.TYP = ''MR2'' THEN ''Multi 2''
  WHEN lrm2.TYP = ''MR3'' THEN ''Multi 3''
  WHEN lrm2.TYP = ''MR4'' THEN ''Multi 4''
  ELSE lrm2.TYP
END
||
'' '' || lrm2.NUMMER || '' - MR'' || lrm.NUMMER || ''.'' || lr.NUMMER AS NUMMER_ALT,

lr.NUMMER,
lrm.BEZEICHNUNG AS BEZEICHNUNG_MRV,
lr.BEZEICHNUNG AS BEZEICHNUNG_MR,
lr.FARBCODE,
lrm.ID_GUID,
lr.ID_GUID AS ID_GUID_MR
FROM
T{m_DBTabellenPraefix}LEERROHRE lr
LEFT JOIN T{m_DBTabellenPraefix}LEERROHRE lrm ON lrm.ID_GUID = lr.ID_LEERROHR
LEFT JOIN T{m_DBTabellenPraefix}LEERROHRE lrm2 ON lrm2.ID_GUID = lrm.ID_LEERROHR
LEFT JOIN T{m_DBTabellenPraefix}LEERROHRE lrm3 ON lrm3.ID_GUID = lrm2.ID_LEERROHR
WHERE
lrm3.ID_LEERROHR IS NULL
AND lrm2.ID_LEERROHR IS NOT NULL
AND lrm.ID_LEERROHR IS NOT NULL
AND lrm.TYP NOT IN (''LR'', ''MR'', ''MR2'', ''MR3'', ''MR4'')
),

V_GESAMT_VON AS
(
SELECT
lrm.NUMMER4,
lrm.TYP3,
lrm.NUMMER3,
lrm.TYP2,
lrm.NUMMER2,
lrm.NUMMER1,
lrm.FARBCODE,
lrm.ID_GUID,
lrm.NUMMER AS WERT,
lrm.ID_GUID_MR AS SCHLUESSEL
FROM
V_EBENE1 lrm
WHERE
1 = 1
AND lrm.ID_GUID IN ( SELECT ID_MRV FROM V_VERBINDUNG )

UNION

SELECT
lrm.NUMMER4,
lrm.TYP3,
lrm.NUMMER3,
lrm.TYP2,
lrm.NUMMER2,
lrm.NUMMER1,
lrm.FARBCODE,
lrm.ID_GUID,
lrm.NUMMER AS WERT,
lrm.ID_GUID_MR AS SCHLUESSEL
FROM
V_EBENE2 lrm
WHERE
1 = 1
AND lrm.ID_GUID IN ( SELECT ID_MRV FROM V_VERBINDUNG )

UNION

SELECT
lrm.NUMMER4,
lrm.TYP3,
lrm.NUMMER3,
lrm.TYP2,
lrm.NUMMER2,
lrm.NUMMER1,
lrm.FARBCODE,
lrm.ID_GUID,
lrm.NUMMER AS WERT,
lrm.ID_GUID_MR AS SCHLUESSEL
FROM
V_EBENE3 lrm
WHERE
1 = 1
AND lrm.ID_GUID IN ( SELECT ID_MRV FROM V_VERBINDUNG )
),

V_GESAMT_NACH AS
(
SELECT
lrm.NUMMER4,
lrm.TYP3,
lrm.NUMMER3,
lrm.TYP2,
lrm.NUMMER2,
lrm.NUMMER1,
lrm.FARBCODE,
lrm.ID_GUID,
lrm.NUMMER AS WERT,
lrm.ID_GUID_MR AS SCHLUESSEL
FROM
V_EBENE1 lrm

UNION

SELECT
lrm.NUMMER4,
lrm.TYP3,
lrm.NUMMER3,
lrm.TYP2,
lrm.NUMMER2,
lrm.NUMMER1,
lrm.FARBCODE,
lrm.ID_GUID,
lrm.NUMMER AS WERT,
lrm.ID_GUID_MR AS SCHLUESSEL
FROM
V_EBENE2 lrm

UNION

SELECT
lrm.NUMMER4,
lrm.TYP3,
lrm.NUMMER3,
lrm.TYP2,
lrm.NUMMER2,
lrm.NUMMER1,
lrm.FARBCODE,
lrm.ID_GUID,
lrm.NUMMER AS WERT,
lrm.ID_GUID_MR AS SCHLUESSEL
FROM
V_EBENE3 lrm
)



SELECT
  v.ID_LEERROHR_VON,
  ges_von.FARBCODE AS FARBCODE_VON,
  v.ID_LEERROHR_NACH,
  ges_nach.FARBCODE AS FARBCODE_NACH,

  ges_von.NUMMER4,
  ges_von.TYP3,
  ges_von.NUMMER3,
  ges_von.TYP2,
  ges_von.NUMMER2,
  ges_von.NUMMER1,
  ges_von.WERT AS BEZEICHNER,
  v.ID_VERBINDUNG,
  v.ID_GUID

FROM
  T{m_DBTabellenPraefix}LEERROHRE_MRV_VERBINDUNG v
  LEFT JOIN V_GESAMT_VON ges_von on ges_von.SCHLUESSEL = v.ID_LEERROHR_VON
  LEFT JOIN V_GESAMT_NACH ges_nach on ges_nach.SCHLUESSEL = v.ID_LEERROHR_NACH

WHERE
  1 = 1
  ^MutterIdKlausel

ORDER BY
  ges_von.WERT,
  ges_von.NUMMER4 NULLS FIRST,
  ges_von.TYP3 NULLS FIRST,
  ges_von.NUMMER3 NULLS FIRST,
  ges_von.TYP2 NULLS FIRST,
  ges_von.NUMMER2 NULLS FIRST,
  ges_von.NUMMER1 NULLS FIRST',NULL,'SELECT
  NULL AS ID_LEERROHR_VON,
  NULL AS ID_LEERROHR_NACH,
  RAWTOHEX(SYS_GUID()) AS ID_GUID
FROM
  DUAL
',NULL,NULL,'{m_UDVTabellenPraefix}Leerrohre > MRV','ID_VERBINDUNG','AND v.ID_VERBINDUNG IN ( ^MutterId )','ID_GUID','BEZEICHNER',NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,1,NULL,0,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL);


") ;



            // Lists cables whose TYP is neither 'CU' nor 'LWL'. Node labels are read through
            // T_CU_KABEL and T_CU_KNOTEN by ID_KABEL, as in the Kupferkabel entry, so labels
            // appear only when ID_KABEL names a T_CU_KABEL row. New rows start with TYP NULL
            // instead of a fixed code. The next NUMMER counts every cable in the pipe regardless
            // of TYP, so all cable entries share one sequence per pipe: a CU cable 1 and an LWL
            // cable 2 give 3 here. UTab_SortierIndex is 60.
            arr_aktUDVNeu.Add($@"

INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`DeskriptorName1`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`) VALUES ('{m_UDVTabellenPraefix}Leerrohre > sonstige Kabel','{m_UDVTabellenPraefix}Leerrohre > sonstige Kabel','Kabel','Kabel',NULL,'{m_DBBenutzer}.NET','T{m_DBTabellenPraefix}LEERROHRE_KABEL','SELECT
  k.NUMMER,
  k.BEZEICHNUNG,
  k.FARBCODE,

  TO_CHAR(k.ID_KABEL) AS ID_KABEL,

  kn_von.NUMMER || CASE WHEN kn_von.NAME IS NOT NULL THEN '' - '' || kn_von.NAME ELSE NULL END AS KNOTEN_VON,
  kn_nach.NUMMER || CASE WHEN kn_nach.NAME IS NOT NULL THEN '' - '' || kn_nach.NAME ELSE NULL END AS KNOTEN_NACH,

  k.TYP,
  k.MATERIAL,
  k.HERSTELLER,

  k.BEMERKUNG,

  k.FASERZAHL,
  k.NUMMER AS BEZEICHNER,
  k.NUMMER || CASE WHEN k.BEZEICHNUNG IS NOT NULL THEN '' - '' || k.BEZEICHNUNG ELSE NULL END AS BEZEICHNERLANG,
  k.ID_LEERROHR,
  k.ID_GUID

FROM
  T{m_DBTabellenPraefix}LEERROHRE_KABEL k
  LEFT JOIN T_CU_KABEL lk ON lk.ID_GUID = k.ID_KABEL
  LEFT JOIN T_CU_KNOTEN kn_von ON kn_von.ID_GUID = lk.ID_KNOTEN_VON
  LEFT JOIN T_CU_KNOTEN kn_nach ON kn_nach.ID_GUID = lk.ID_KNOTEN_NACH
  
WHERE
  1 = 1
  AND k.TYP NOT IN ( ''CU'', ''LWL'' )
  ^MutterIdKlausel

ORDER BY
  1
',NULL,'SELECT
  COALESCE( MAX(NUMMER) + 1, 1 ) AS NUMMER
FROM
  T{m_DBTabellenPraefix}LEERROHRE_KABEL
WHERE
  ID_LEERROHR = ^MutterId

#

SELECT
  NULL AS BEZEICHNUNG,
  NULL AS ID_KABEL,
  NULL AS TYP,
  NULL AS MATERIAL,
  NULL AS HERSTELLER,
  NULL AS FARBCODE,
  NULL AS FASERZAHL,
  NULL AS BEMERKUNG,
  ^MutterId AS ID_LEERROHR,
  RAWTOHEX(SYS_GUID()) AS ID_GUID
FROM
  DUAL',NULL,'UPDATE
  T{m_DBTabellenPraefix}LEERROHRE_KABEL k
SET
  k.ID_QUELLROHR = (SELECT l.ID_QUELLROHR FROM T{m_DBTabellenPraefix}LEERROHRE l WHERE l.ID_GUID = k.ID_LEERROHR)
WHERE
  k.ID_GUID = ''^Id''
','{m_UDVTabellenPraefix}Leerrohre','ID_LEERROHR','AND k.ID_LEERROHR IN ( ^MutterId )','ID_GUID','BEZEICHNER','BEZEICHNERLANG',NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,60,NULL,NULL,0,NULL,1,NULL,1,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL);


") ;



            // Selects TYP 'CU' cables directly by k.ID_QUELLROHR, without joins. It therefore
            // depends entirely on the values the cable entries' follow-up UPDATEs wrote into that
            // column. A cable saved while its pipe had no ID_QUELLROHR holds NULL and matches no
            // parent value, since IN never matches NULL. NurLesen is 1 and no SQL_Neu or follow-up
            // is stored, unlike the cable entries keyed by ID_LEERROHR. MutterIdFeld and the
            // clause both name ID_QUELLROHR, so parent and child agree on one column.
            arr_aktUDVNeu.Add($@"

INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`DeskriptorName1`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`) VALUES ('{m_UDVTabellenPraefix}Leerrohre > Übersichten > Quellrohre mit Kabeln > Kupferkabel','{m_UDVTabellenPraefix}Leerrohre > Übersichten > Quellrohre mit Kabeln > Kupferkabel','Kupferkabel','Kupferkabel',NULL,'{m_DBBenutzer}.NET','T{m_DBTabellenPraefix}LEERROHRE_KABEL','SELECT
  k.BEZEICHNUNG,

  /* Kabeldaten nachtragen */

  k.MATERIAL,
  k.HERSTELLER,
  k.FARBCODE,

  k.BEMERKUNG,

  k.NUMMER,
  k.TYP,
  k.FASERZAHL,
  k.NUMMER AS BEZEICHNER,
  k.NUMMER || CASE WHEN k.BEZEICHNUNG IS NOT NULL THEN '' - '' || k.BEZEICHNUNG ELSE NULL END AS BEZEICHNERLANG,
  k.ID_QUELLROHR,
  k.ID_LEERROHR,
  k.ID_GUID

FROM
  T{m_DBTabellenPraefix}LEERROHRE_KABEL k

WHERE
  1 = 1
  AND k.TYP = ''CU''
  ^MutterIdKlausel

ORDER BY
  1
',NULL,NULL,NULL,NULL,'{m_UDVTabellenPraefix}Leerrohre > Übersichten > Quellrohre mit Kabeln','ID_QUELLROHR','AND k.ID_QUELLROHR IN ( ^MutterId )','ID_GUID','BEZEICHNER','BEZEICHNERLANG',NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,10,NULL,NULL,0,NULL,1,NULL,0,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL);


") ;



            // Same pattern for TYP 'LWL', with UTab_SortierIndex 20 against the 10 of its two
            // siblings. ORDER BY 1 sorts on BEZEICHNUNG, the first selected column, so cables
            // without a BEZEICHNUNG come after all named ones in Oracle's ascending order.
            // Membership is decided only by the stored ID_QUELLROHR; nothing here recomputes it
            // from ID_LEERROHR.
            arr_aktUDVNeu.Add($@"

INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`DeskriptorName1`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`) VALUES ('{m_UDVTabellenPraefix}Leerrohre > Übersichten > Quellrohre mit Kabeln > LWL - Kabel','{m_UDVTabellenPraefix}Leerrohre > Übersichten > Quellrohre mit Kabeln > LWL - Kabel','LWL - Kabel','LWL - Kabel',NULL,'{m_DBBenutzer}.NET','T{m_DBTabellenPraefix}LEERROHRE_KABEL','SELECT
  k.BEZEICHNUNG,

  /* Kabeldaten nachtragen */

  k.MATERIAL,
  k.FASERZAHL,
  k.HERSTELLER,
  k.FARBCODE,

  k.BEMERKUNG,

  k.NUMMER,
  k.TYP,
  k.NUMMER AS BEZEICHNER,
  k.NUMMER || CASE WHEN k.BEZEICHNUNG IS NOT NULL THEN '' - '' || k.BEZEICHNUNG ELSE NULL END AS BEZEICHNERLANG,
  k.ID_QUELLROHR,
  k.ID_LEERROHR,
  k.ID_GUID

FROM
  T{m_DBTabellenPraefix}LEERROHRE_KABEL k

WHERE
  1 = 1
  AND k.TYP = ''LWL''
  ^MutterIdKlausel

ORDER BY
  1',NULL,NULL,NULL,NULL,'{m_UDVTabellenPraefix}Leerrohre > Übersichten > Quellrohre mit Kabeln','ID_QUELLROHR','AND k.ID_QUELLROHR IN ( ^MutterId )','ID_GUID','BEZEICHNER','BEZEICHNERLANG',NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,20,NULL,NULL,0,NULL,1,NULL,0,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL);
  

") ;



            // Completes the three Quellrohre children with every TYP except 'CU' and 'LWL'.
            // Together with the two entries before it, each cable with a non-NULL TYP falls into
            // exactly one list. A cable with NULL TYP falls into none, because NOT IN with NULL is
            // unknown. The select list and clause are the same as in the Kupferkabel overview, so
            // a column added to one of the three overviews has to be added to each of them
            // separately.
            arr_aktUDVNeu.Add($@"

INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`DeskriptorName1`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`) VALUES ('{m_UDVTabellenPraefix}Leerrohre > Übersichten > Quellrohre mit Kabeln > sonstige Kabel','{m_UDVTabellenPraefix}Leerrohre > Übersichten > Quellrohre mit Kabeln > Kupferkabel','Kupferkabel','Kupferkabel',NULL,'{m_DBBenutzer}.NET','T{m_DBTabellenPraefix}LEERROHRE_KABEL','SELECT
  k.BEZEICHNUNG,

  /* Kabeldaten nachtragen */

  k.MATERIAL,
  k.HERSTELLER,
  k.FARBCODE,

  k.BEMERKUNG,

  k.NUMMER,
  k.TYP,
  k.FASERZAHL,
  k.NUMMER AS BEZEICHNER,
  k.NUMMER || CASE WHEN k.BEZEICHNUNG IS NOT NULL THEN '' - '' || k.BEZEICHNUNG ELSE NULL END AS BEZEICHNERLANG,
  k.ID_QUELLROHR,
  k.ID_LEERROHR,
  k.ID_GUID

FROM
  T{m_DBTabellenPraefix}LEERROHRE_KABEL k

WHERE
  1 = 1
  AND k.TYP NOT IN ( ''CU'', ''LWL'' )
  ^MutterIdKlausel

ORDER BY
  1
',NULL,NULL,NULL,NULL,'{m_UDVTabellenPraefix}Leerrohre > Übersichten > Quellrohre mit Kabeln','ID_QUELLROHR','AND k.ID_QUELLROHR IN ( ^MutterId )','ID_GUID','BEZEICHNER','BEZEICHNERLANG',NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,10,NULL,NULL,0,NULL,1,NULL,0,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL);


") ;



            // Returns the list built above. The interpolated values were already fixed when each
            // Add ran, so later changes to the prefix fields do not alter the strings handed out
            // here.
            return arr_aktUDVNeu;
        }



    }
}
