/*
 * Registers a child table for individual maintenance times by writing metadata rows into
 * T_Sachdaten_Tabellen, T_Sachdaten_Felder and T_Sachdaten_Pruefungen, and provides the
 * interactive entry point for the maintenance installation. TabellenUndViewsInstallieren requires
 * write mode and exactly one selected data-source row. It then resolves the database user,
 * connects, shows the installation dialog, and finally closes connections and opens the log.
 * PruefeTabId and PruefeTabelle are existence checks on T_Sachdaten_Tabellen through m_DBPara: the
 * first requires the parent id to exist, the second requires a new id to be free. LegeIHZeitenAn
 * collects its INSERT statements in the shared m_SQLs list and hands them to SQLsAufParaAusfuehren
 * in one batch. It reads m_MutterTabId and m_MutterTabInfo, so both must be set before it is
 * called.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Windows.Forms;

using Oracle.ManagedDataAccess.Client;
using SYVELIO;
using syneVo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraEditors;

namespace QuataNia
{
    public partial class Instandhaltung
    {
        #region Private Methods

        /// <summary>
        /// Builds and executes the metadata for a child table over T_IH_ZEITEN_INDIVIDUELL under
        /// the given TabId and parent MutterId. The result is one table row, ten field rows and one
        /// delete check. Returns false only when executing the batch fails; the rows are only
        /// written when that call runs.
        /// </summary>
        private Boolean LegeIHZeitenAn(String TabId, String MutterId)
        {
            // Starts an empty batch so that statements left over from an earlier call are not
            // executed again; everything added below is run together at the end.
            m_SQLs = new List<String>();

            // Both values are placed directly inside single-quoted literals of the statements
            // below, so each is masked once and the masked values replace the parameters for all
            // later formatting.
            TabId = MaskiereSQLText(TabId);
            MutterId = MaskiereSQLText(MutterId);

            // {0} fills both Id and Titel, {1} the parent's data source and {2} MutterId. {3} is
            // masked twice because it sits in a literal nested inside the quoted SQL column value,
            // which is why its quotes appear as ''{3}''. The stored query builds GLIEDERUNGS_ID as
            // object id plus ';ZEITEN', so object A17 yields 'A17;ZEITEN'. The SQL_MutterIdKlausel
            // matches that value against ^MutterId, and that clause stands in for the
            // ^MutterIdKlausel marker.
            String SQL = String.Format(@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`,`App_ImportIndex`,`StandardFarbschema`,`App_ObjekteNachEntfernung`) VALUES ('{0}','{0}','individuelle Instandhaltungszeit','individuelle Instandhaltungszeiten',NULL,'{1}','T_IH_ZEITEN_INDIVIDUELL','SELECT
  IH_ARBEITART,
  ZEITPUNKT_INDIVIDUELL,
  ZEITRAHMEN_INDIVIDUELL,
  BEMERKUNGEN,
  ERFASST_VON,
  ERFASST_AM,
  ID_GUID,
  UDV_OBJEKTTABELLE,
  UDV_OBJEKTID,
  UDV_OBJEKTID || '';ZEITEN'' AS GLIEDERUNGS_ID
FROM
  T_IH_ZEITEN_INDIVIDUELL
WHERE
  UDV_OBJEKTTABELLE = ''{3}''
  ^MutterIdKlausel',NULL,NULL,NULL,NULL,'{2}','GLIEDERUNGS_ID','AND UDV_OBJEKTID || '';ZEITEN'' IN ( ^MutterId )','ID_GUID','IH_ARBEITART',NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,300,NULL,NULL,0,NULL,1,NULL,0,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0)

", TabId, MaskiereSQLText(m_MutterTabInfo.DatenQuelle), MutterId, MaskiereSQLText(MaskiereSQLText(m_MutterTabId)));

            // The table row is queued first. Every following field and check row refers back to it
            // through the same TabId in TabellenId.
            m_SQLs.Add(SQL);

            //FELDER
            m_SQLs.Add(String.Format(@"INSERT INTO `T_Sachdaten_Felder` (`TabellenId`,`FeldName`,`FeldTyp`,`FeldGruppe`,`FeldIndex`,`FeldAlias`,`feldbeschreibung`,`Format`,`fixiert`,`editierbar`,`sichtbar`,`NichtLeer`,`gruppierbar`,`AggregatFunktion`,`Steuerelement`,`Auswahl_SQL`,`Auswahl_MutterIdKlausel`,`Referenz_SQL`,`Referenz_MutterIdKlausel`,`Valid_SQL`,`Valid_Meldung`,`Update_SQL`,`SuchIndex`,`Auswahl_SQL_Alternativ`,`Referenz_SQL_Alternativ`,`Valid_SQL_Alternativ`,`Update_SQL_Alternativ`,`Auswahl_MutterIdKlausel_Alternativ`,`Referenz_MutterIdKlausel_Alternativ`,`AutoRefresh`,`UnsichtbarBasisversion`,`Bemerkung`,`IdKlausel`,`IdKlausel_Alternativ`,`UpdateMehrereSQLs`,`App_FeldAlias`,`App_FeldGruppe`,`App_FeldIndex`,`App_sichtbar`,`App_NichtLeer`,`App_PlatzhalterText`,`App_Standardwert`,`App_Steuerelement`,`App_Anordnung`,`App_AutomatischFuellen`,`App_Zuordnung`,`App_UeberschriftFormat`,`App_UeberschriftGroesse`,`App_ZeilenumbruchZeichen`,`App_Suchfeld`,`App_Barcodescanner`) VALUES ('{0}','IH_ARBEITART','String','01-Durchführung individuell',10,'Arbeit',NULL,NULL,0,1,1,0,0,NULL,'Eingabefeld_einzeilig','SELECT DISTINCT
  IH_ARBEITART AS WERT
FROM
  V_IHA_FW_HAUSSTAT_INSPEKTIONEN
ORDER BY
  1 NULLS FIRST
',NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0,NULL,NULL,NULL,0,NULL,NULL,NULL,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0)",
                    TabId));

            // Fields in group '01-Durchführung individuell' are ordered by FeldIndex 10, 20, 30.
            // ZEITPUNKT_INDIVIDUELL is a visible, editable DateTime field with no selection list.
            // IH_ARBEITART above differs: its Auswahl_SQL offers the distinct work types from
            // V_IHA_FW_HAUSSTAT_INSPEKTIONEN, with NULL sorted first.
            m_SQLs.Add(String.Format(@"INSERT INTO `T_Sachdaten_Felder` (`TabellenId`,`FeldName`,`FeldTyp`,`FeldGruppe`,`FeldIndex`,`FeldAlias`,`feldbeschreibung`,`Format`,`fixiert`,`editierbar`,`sichtbar`,`NichtLeer`,`gruppierbar`,`AggregatFunktion`,`Steuerelement`,`Auswahl_SQL`,`Auswahl_MutterIdKlausel`,`Referenz_SQL`,`Referenz_MutterIdKlausel`,`Valid_SQL`,`Valid_Meldung`,`Update_SQL`,`SuchIndex`,`Auswahl_SQL_Alternativ`,`Referenz_SQL_Alternativ`,`Valid_SQL_Alternativ`,`Update_SQL_Alternativ`,`Auswahl_MutterIdKlausel_Alternativ`,`Referenz_MutterIdKlausel_Alternativ`,`AutoRefresh`,`UnsichtbarBasisversion`,`Bemerkung`,`IdKlausel`,`IdKlausel_Alternativ`,`UpdateMehrereSQLs`,`App_FeldAlias`,`App_FeldGruppe`,`App_FeldIndex`,`App_sichtbar`,`App_NichtLeer`,`App_PlatzhalterText`,`App_Standardwert`,`App_Steuerelement`,`App_Anordnung`,`App_AutomatischFuellen`,`App_Zuordnung`,`App_UeberschriftFormat`,`App_UeberschriftGroesse`,`App_ZeilenumbruchZeichen`,`App_Suchfeld`,`App_Barcodescanner`) VALUES ('{0}','ZEITPUNKT_INDIVIDUELL','DateTime','01-Durchführung individuell',20,'Zeitpunkt',NULL,NULL,0,1,1,0,0,NULL,'Eingabefeld_einzeilig',NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0,NULL,NULL,NULL,0,NULL,NULL,NULL,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0)",
                    TabId));

            // The Referenz_SQL lists cycle values but drops keys '0I' and '0M'; NVL keeps rows
            // with a NULL key. Rows are sorted by key suffix T, W, M, J (10 to 40), then by the
            // leading number. For example, 1J, 2W, 14T and 1M sort as 14T, 2W, 1M, 1J. Keys with
            // another suffix get a NULL rank and come first.
            m_SQLs.Add(String.Format(@"INSERT INTO `T_Sachdaten_Felder` (`TabellenId`,`FeldName`,`FeldTyp`,`FeldGruppe`,`FeldIndex`,`FeldAlias`,`feldbeschreibung`,`Format`,`fixiert`,`editierbar`,`sichtbar`,`NichtLeer`,`gruppierbar`,`AggregatFunktion`,`Steuerelement`,`Auswahl_SQL`,`Auswahl_MutterIdKlausel`,`Referenz_SQL`,`Referenz_MutterIdKlausel`,`Valid_SQL`,`Valid_Meldung`,`Update_SQL`,`SuchIndex`,`Auswahl_SQL_Alternativ`,`Referenz_SQL_Alternativ`,`Valid_SQL_Alternativ`,`Update_SQL_Alternativ`,`Auswahl_MutterIdKlausel_Alternativ`,`Referenz_MutterIdKlausel_Alternativ`,`AutoRefresh`,`UnsichtbarBasisversion`,`Bemerkung`,`IdKlausel`,`IdKlausel_Alternativ`,`UpdateMehrereSQLs`,`App_FeldAlias`,`App_FeldGruppe`,`App_FeldIndex`,`App_sichtbar`,`App_NichtLeer`,`App_PlatzhalterText`,`App_Standardwert`,`App_Steuerelement`,`App_Anordnung`,`App_AutomatischFuellen`,`App_Zuordnung`,`App_UeberschriftFormat`,`App_UeberschriftGroesse`,`App_ZeilenumbruchZeichen`,`App_Suchfeld`,`App_Barcodescanner`) VALUES ('{0}','ZEITRAHMEN_INDIVIDUELL','String','01-Durchführung individuell',30,'Zeitrahmen',NULL,NULL,0,1,1,0,0,NULL,'Eingabefeld_einzeilig',NULL,NULL,'SELECT
 WERT, SCHLUESSEL
FROM 
 T_IH_AUSWAHLFELDER
WHERE
 THEMA = ''Instandhaltung > Arbeiten > Zyklus'' AND NVL(SCHLUESSEL, ''NULL'') <> ''0I'' AND NVL(SCHLUESSEL, ''NULL'') <> ''0M''
ORDER BY 
 CASE
  WHEN SCHLUESSEL LIKE ''%T'' THEN 10
  WHEN SCHLUESSEL LIKE ''%W'' THEN 20
  WHEN SCHLUESSEL LIKE ''%M'' THEN 30
  WHEN SCHLUESSEL LIKE ''%J'' THEN 40
  END NULLS FIRST,
 TO_NUMBER( REGEXP_SUBSTR( SCHLUESSEL, ''^\d*'' ) ) NULLS FIRST
',NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0,NULL,NULL,NULL,0,NULL,NULL,NULL,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0)",
                    TabId));

            // BEMERKUNGEN is the only field in group '02-Allgemeines' and the only one using a
            // multi-line input control.
            m_SQLs.Add(String.Format(@"INSERT INTO `T_Sachdaten_Felder` (`TabellenId`,`FeldName`,`FeldTyp`,`FeldGruppe`,`FeldIndex`,`FeldAlias`,`feldbeschreibung`,`Format`,`fixiert`,`editierbar`,`sichtbar`,`NichtLeer`,`gruppierbar`,`AggregatFunktion`,`Steuerelement`,`Auswahl_SQL`,`Auswahl_MutterIdKlausel`,`Referenz_SQL`,`Referenz_MutterIdKlausel`,`Valid_SQL`,`Valid_Meldung`,`Update_SQL`,`SuchIndex`,`Auswahl_SQL_Alternativ`,`Referenz_SQL_Alternativ`,`Valid_SQL_Alternativ`,`Update_SQL_Alternativ`,`Auswahl_MutterIdKlausel_Alternativ`,`Referenz_MutterIdKlausel_Alternativ`,`AutoRefresh`,`UnsichtbarBasisversion`,`Bemerkung`,`IdKlausel`,`IdKlausel_Alternativ`,`UpdateMehrereSQLs`,`App_FeldAlias`,`App_FeldGruppe`,`App_FeldIndex`,`App_sichtbar`,`App_NichtLeer`,`App_PlatzhalterText`,`App_Standardwert`,`App_Steuerelement`,`App_Anordnung`,`App_AutomatischFuellen`,`App_Zuordnung`,`App_UeberschriftFormat`,`App_UeberschriftGroesse`,`App_ZeilenumbruchZeichen`,`App_Suchfeld`,`App_Barcodescanner`) VALUES ('{0}','BEMERKUNGEN','String','02-Allgemeines',10,'Bemerkungen',NULL,NULL,0,1,1,0,0,NULL,'Eingabefeld_mehrzeilig',NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0,NULL,NULL,NULL,0,NULL,NULL,NULL,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0)",
                    TabId));

            // The '99-Unsichtbar' rows from here on are registered with editierbar 0, sichtbar 0
            // and FeldIndex 0, so the grid shows none of them. ERFASST_VON alone uses the
            // Eingabefeld_Auswahl control.
            m_SQLs.Add(String.Format(@"INSERT INTO `T_Sachdaten_Felder` (`TabellenId`,`FeldName`,`FeldTyp`,`FeldGruppe`,`FeldIndex`,`FeldAlias`,`feldbeschreibung`,`Format`,`fixiert`,`editierbar`,`sichtbar`,`NichtLeer`,`gruppierbar`,`AggregatFunktion`,`Steuerelement`,`Auswahl_SQL`,`Auswahl_MutterIdKlausel`,`Referenz_SQL`,`Referenz_MutterIdKlausel`,`Valid_SQL`,`Valid_Meldung`,`Update_SQL`,`SuchIndex`,`Auswahl_SQL_Alternativ`,`Referenz_SQL_Alternativ`,`Valid_SQL_Alternativ`,`Update_SQL_Alternativ`,`Auswahl_MutterIdKlausel_Alternativ`,`Referenz_MutterIdKlausel_Alternativ`,`AutoRefresh`,`UnsichtbarBasisversion`,`Bemerkung`,`IdKlausel`,`IdKlausel_Alternativ`,`UpdateMehrereSQLs`,`App_FeldAlias`,`App_FeldGruppe`,`App_FeldIndex`,`App_sichtbar`,`App_NichtLeer`,`App_PlatzhalterText`,`App_Standardwert`,`App_Steuerelement`,`App_Anordnung`,`App_AutomatischFuellen`,`App_Zuordnung`,`App_UeberschriftFormat`,`App_UeberschriftGroesse`,`App_ZeilenumbruchZeichen`,`App_Suchfeld`,`App_Barcodescanner`) VALUES ('{0}','ERFASST_VON','String','99-Unsichtbar',0,'Erfasst von',NULL,NULL,0,0,0,0,0,NULL,'Eingabefeld_Auswahl',NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0,NULL,NULL,NULL,0,NULL,NULL,NULL,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0)",
                    TabId));

            m_SQLs.Add(String.Format(@"INSERT INTO `T_Sachdaten_Felder` (`TabellenId`,`FeldName`,`FeldTyp`,`FeldGruppe`,`FeldIndex`,`FeldAlias`,`feldbeschreibung`,`Format`,`fixiert`,`editierbar`,`sichtbar`,`NichtLeer`,`gruppierbar`,`AggregatFunktion`,`Steuerelement`,`Auswahl_SQL`,`Auswahl_MutterIdKlausel`,`Referenz_SQL`,`Referenz_MutterIdKlausel`,`Valid_SQL`,`Valid_Meldung`,`Update_SQL`,`SuchIndex`,`Auswahl_SQL_Alternativ`,`Referenz_SQL_Alternativ`,`Valid_SQL_Alternativ`,`Update_SQL_Alternativ`,`Auswahl_MutterIdKlausel_Alternativ`,`Referenz_MutterIdKlausel_Alternativ`,`AutoRefresh`,`UnsichtbarBasisversion`,`Bemerkung`,`IdKlausel`,`IdKlausel_Alternativ`,`UpdateMehrereSQLs`,`App_FeldAlias`,`App_FeldGruppe`,`App_FeldIndex`,`App_sichtbar`,`App_NichtLeer`,`App_PlatzhalterText`,`App_Standardwert`,`App_Steuerelement`,`App_Anordnung`,`App_AutomatischFuellen`,`App_Zuordnung`,`App_UeberschriftFormat`,`App_UeberschriftGroesse`,`App_ZeilenumbruchZeichen`,`App_Suchfeld`,`App_Barcodescanner`) VALUES ('{0}','ERFASST_AM','DateTime','99-Unsichtbar',0,'Erfasst am',NULL,NULL,0,0,0,0,0,NULL,'Eingabefeld_einzeilig',NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0,NULL,NULL,NULL,0,NULL,NULL,NULL,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0)",
                    TabId));

            // ID_GUID is the SchlüsselFeld named in the table row. It is hidden and has no alias.
            m_SQLs.Add(String.Format(@"INSERT INTO `T_Sachdaten_Felder` (`TabellenId`,`FeldName`,`FeldTyp`,`FeldGruppe`,`FeldIndex`,`FeldAlias`,`feldbeschreibung`,`Format`,`fixiert`,`editierbar`,`sichtbar`,`NichtLeer`,`gruppierbar`,`AggregatFunktion`,`Steuerelement`,`Auswahl_SQL`,`Auswahl_MutterIdKlausel`,`Referenz_SQL`,`Referenz_MutterIdKlausel`,`Valid_SQL`,`Valid_Meldung`,`Update_SQL`,`SuchIndex`,`Auswahl_SQL_Alternativ`,`Referenz_SQL_Alternativ`,`Valid_SQL_Alternativ`,`Update_SQL_Alternativ`,`Auswahl_MutterIdKlausel_Alternativ`,`Referenz_MutterIdKlausel_Alternativ`,`AutoRefresh`,`UnsichtbarBasisversion`,`Bemerkung`,`IdKlausel`,`IdKlausel_Alternativ`,`UpdateMehrereSQLs`,`App_FeldAlias`,`App_FeldGruppe`,`App_FeldIndex`,`App_sichtbar`,`App_NichtLeer`,`App_PlatzhalterText`,`App_Standardwert`,`App_Steuerelement`,`App_Anordnung`,`App_AutomatischFuellen`,`App_Zuordnung`,`App_UeberschriftFormat`,`App_UeberschriftGroesse`,`App_ZeilenumbruchZeichen`,`App_Suchfeld`,`App_Barcodescanner`) VALUES ('{0}','ID_GUID','String','99-Unsichtbar',0,NULL,NULL,NULL,0,0,0,0,0,NULL,'Eingabefeld_einzeilig',NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0,NULL,NULL,NULL,0,NULL,NULL,NULL,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0)",
                    TabId));

            m_SQLs.Add(String.Format(@"INSERT INTO `T_Sachdaten_Felder` (`TabellenId`,`FeldName`,`FeldTyp`,`FeldGruppe`,`FeldIndex`,`FeldAlias`,`feldbeschreibung`,`Format`,`fixiert`,`editierbar`,`sichtbar`,`NichtLeer`,`gruppierbar`,`AggregatFunktion`,`Steuerelement`,`Auswahl_SQL`,`Auswahl_MutterIdKlausel`,`Referenz_SQL`,`Referenz_MutterIdKlausel`,`Valid_SQL`,`Valid_Meldung`,`Update_SQL`,`SuchIndex`,`Auswahl_SQL_Alternativ`,`Referenz_SQL_Alternativ`,`Valid_SQL_Alternativ`,`Update_SQL_Alternativ`,`Auswahl_MutterIdKlausel_Alternativ`,`Referenz_MutterIdKlausel_Alternativ`,`AutoRefresh`,`UnsichtbarBasisversion`,`Bemerkung`,`IdKlausel`,`IdKlausel_Alternativ`,`UpdateMehrereSQLs`,`App_FeldAlias`,`App_FeldGruppe`,`App_FeldIndex`,`App_sichtbar`,`App_NichtLeer`,`App_PlatzhalterText`,`App_Standardwert`,`App_Steuerelement`,`App_Anordnung`,`App_AutomatischFuellen`,`App_Zuordnung`,`App_UeberschriftFormat`,`App_UeberschriftGroesse`,`App_ZeilenumbruchZeichen`,`App_Suchfeld`,`App_Barcodescanner`) VALUES ('{0}','UDV_OBJEKTTABELLE','String','99-Unsichtbar',0,NULL,NULL,NULL,0,0,0,0,0,NULL,'Eingabefeld_einzeilig',NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0,NULL,NULL,NULL,0,NULL,NULL,NULL,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0)",
                    TabId));

            m_SQLs.Add(String.Format(@"INSERT INTO `T_Sachdaten_Felder` (`TabellenId`,`FeldName`,`FeldTyp`,`FeldGruppe`,`FeldIndex`,`FeldAlias`,`feldbeschreibung`,`Format`,`fixiert`,`editierbar`,`sichtbar`,`NichtLeer`,`gruppierbar`,`AggregatFunktion`,`Steuerelement`,`Auswahl_SQL`,`Auswahl_MutterIdKlausel`,`Referenz_SQL`,`Referenz_MutterIdKlausel`,`Valid_SQL`,`Valid_Meldung`,`Update_SQL`,`SuchIndex`,`Auswahl_SQL_Alternativ`,`Referenz_SQL_Alternativ`,`Valid_SQL_Alternativ`,`Update_SQL_Alternativ`,`Auswahl_MutterIdKlausel_Alternativ`,`Referenz_MutterIdKlausel_Alternativ`,`AutoRefresh`,`UnsichtbarBasisversion`,`Bemerkung`,`IdKlausel`,`IdKlausel_Alternativ`,`UpdateMehrereSQLs`,`App_FeldAlias`,`App_FeldGruppe`,`App_FeldIndex`,`App_sichtbar`,`App_NichtLeer`,`App_PlatzhalterText`,`App_Standardwert`,`App_Steuerelement`,`App_Anordnung`,`App_AutomatischFuellen`,`App_Zuordnung`,`App_UeberschriftFormat`,`App_UeberschriftGroesse`,`App_ZeilenumbruchZeichen`,`App_Suchfeld`,`App_Barcodescanner`) VALUES ('{0}','UDV_OBJEKTID','String','99-Unsichtbar',0,NULL,NULL,NULL,0,0,0,0,0,NULL,'Eingabefeld_einzeilig',NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0,NULL,NULL,NULL,0,NULL,NULL,NULL,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0)",
                    TabId));

            // GLIEDERUNGS_ID is the column computed in the stored query and named as MutterIdFeld
            // in the table row, so it is registered as a field although no physical column of that
            // name is inserted.
            m_SQLs.Add(String.Format(@"INSERT INTO `T_Sachdaten_Felder` (`TabellenId`,`FeldName`,`FeldTyp`,`FeldGruppe`,`FeldIndex`,`FeldAlias`,`feldbeschreibung`,`Format`,`fixiert`,`editierbar`,`sichtbar`,`NichtLeer`,`gruppierbar`,`AggregatFunktion`,`Steuerelement`,`Auswahl_SQL`,`Auswahl_MutterIdKlausel`,`Referenz_SQL`,`Referenz_MutterIdKlausel`,`Valid_SQL`,`Valid_Meldung`,`Update_SQL`,`SuchIndex`,`Auswahl_SQL_Alternativ`,`Referenz_SQL_Alternativ`,`Valid_SQL_Alternativ`,`Update_SQL_Alternativ`,`Auswahl_MutterIdKlausel_Alternativ`,`Referenz_MutterIdKlausel_Alternativ`,`AutoRefresh`,`UnsichtbarBasisversion`,`Bemerkung`,`IdKlausel`,`IdKlausel_Alternativ`,`UpdateMehrereSQLs`,`App_FeldAlias`,`App_FeldGruppe`,`App_FeldIndex`,`App_sichtbar`,`App_NichtLeer`,`App_PlatzhalterText`,`App_Standardwert`,`App_Steuerelement`,`App_Anordnung`,`App_AutomatischFuellen`,`App_Zuordnung`,`App_UeberschriftFormat`,`App_UeberschriftGroesse`,`App_ZeilenumbruchZeichen`,`App_Suchfeld`,`App_Barcodescanner`) VALUES ('{0}','GLIEDERUNGS_ID','String','99-Unsichtbar',0,NULL,NULL,NULL,0,0,0,0,0,NULL,'Eingabefeld_einzeilig',NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0,NULL,NULL,NULL,0,NULL,NULL,NULL,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0)",
                    TabId));

            // Adds check number 1 of kind 'Fehler' for the Delete action, with the message that
            // rows cannot be deleted manually. Its query compares 1 = 2 and returns no row for any
            // data.
            m_SQLs.Add(String.Format(@"INSERT INTO `T_Sachdaten_Pruefungen` (`TabellenId`,`LfdeNr`,`Art`,`Aktion`,`Meldung`,`SQL`,`SQL_Alternativ`) VALUES ('{0}',1,'Fehler','Delete','Aus dieser Tabelle kann nicht manuell gelöscht werden!','SELECT 1 FROM DUAL WHERE 1 = 2',NULL)",
                    TabId));

            // SQL ausführen
            if (!SQLsAufParaAusfuehren()) return false;
            // Reached only after the whole batch ran successfully.
            return true;
        }

        /// <summary>
        /// Confirms that the parent id in m_MutterTabId is registered in T_Sachdaten_Tabellen.
        /// Returns false, with an error log entry, if the query fails or finds no row.
        /// </summary>
        private Boolean PruefeTabId()
        {
            m_TabIds = new List<string>();
            String SQL;

            SQL = String.Format(@"SELECT Id FROM T_Sachdaten_Tabellen WHERE Id = '{0}'", MaskiereSQLText(m_MutterTabId));
            // On a failed query the reader is closed if it is open, so the shared m_DBPara is not
            // left holding it.
            if (!m_DBPara.SQLAbfrage(SQL))
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format(@"      	  SQL fehlgeschlagen:

{0}
", SQL));
                if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed) m_DBPara.Reader.Close();
                return false;
            }
            // An empty result means the parent table is unknown, which is treated as an error just
            // like a failed query.
            if (!m_DBPara.Reader.HasRows)
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format(@"      	  Tabelle nicht gefunden: {0}", m_MutterTabId));
                if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed) m_DBPara.Reader.Close();
                return false;
            }

            // The parent row exists.
            return true;
        }

        /// <summary>
        /// Mirror of PruefeTabId for a candidate id: succeeds only when no row in
        /// T_Sachdaten_Tabellen has the Id Tabelle. An existing row and a failed query both return
        /// false.
        /// </summary>
        private Boolean PruefeTabelle(String Tabelle)
        {
            m_TabIds = new List<string>();
            String SQL;

            SQL = String.Format(@"SELECT Id FROM T_Sachdaten_Tabellen WHERE Id = '{0}'", MaskiereSQLText(Tabelle));
            if (!m_DBPara.SQLAbfrage(SQL))
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format(@"      	  SQL fehlgeschlagen:

{0}
", SQL));
                if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed) m_DBPara.Reader.Close();
                return false;
            }
            // An existing row is logged as a warning rather than an error, but it still returns
            // false so the caller does not install over it.
            if (m_DBPara.Reader.HasRows)
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, String.Format(@"      	  Tabelle schon vorhanden: {0}", Tabelle));
                if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed) m_DBPara.Reader.Close();
                return false;
            }

            // No row was found, so the id is free to use.
            return true;
        }
        #endregion

        #region Tabellen installieren

        /// <summary>
        /// Entry point for the maintenance installation, based on the data source selected in the
        /// main grid. Each early exit shows a message before returning.
        /// </summary>
        public Boolean TabellenUndViewsInstallieren()
        {
            // nur im Schreibmodus
            if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                // Read mode returns true, unlike the later precondition failures, which return
                // false.
                return true;
            }

            // zeilenmarkierung?
            DataGridViewSelectedRowCollection z = m_FormHaupt.m_DataGrid.SelectedRows;
            // Exactly one row must be selected: none and several are both rejected.
            if (z.Count != 1)
            {
                SYVELIO.MeldungsFenster.Zeigen(String.Format(@"Bitte wählen Sie genau eine Datenquelle!"));
                return false;
            }

            // Name col suchen
            Int32 iSpalte = Sonderfunktionen.SpaltenIndex(m_FormHaupt, @"Name", true);
            // -1 is the not-found result of SpaltenIndex.
            if (iSpalte == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen(String.Format(@"kann Spalte 'Name' nicht finden!"));
                return false;
            }
            // The trimmed 'Name' cell of the selected row becomes m_Datenquelle, which is used for
            // the connection below and appears in its error message.
            m_Datenquelle = z[0].Cells[iSpalte].Value.ToString().Trim();

            // DB Benutzer ermitteln
            if (!HoleDBBenutzer())
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format(@""
                    ));
                SYVELIO.MeldungsFenster.Zeigen(String.Format(@"Der DB Benutzer konnte nicht ermittelt werden!"));
                return false;
            }

            // auf DB verbinden
            if (!DatenQuelleVerbinden(m_Datenquelle))
            {
                // Shown when the connection fails. The log start and end markers are not written,
                // and VerbindungenSchliessen is not reached on this path.
                SYVELIO.MeldungsFenster.Zeigen(String.Format(@"Es konnte keine Verbindung mit der Datenquelle hergestellt werden!Datenquelle: {0}", m_Datenquelle));
                return false;
            }

            /////////////////////////////////////////////////////////////////
            // IH Installation - Beginnen
            /////////////////////////////////////////////////////////////////


            // ins log           
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format(@"  ------	-------------------"));
            // START and ENDE markers frame everything that follows. ENDE is written whether the
            // form failed, was cancelled or was closed normally.
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format(@"  START:	- IH-INSTALLATION -"));

            // Form aufbauen
            if (!FormIHInstallationAufbauen())
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format(@"      	  Die Form konnte nicht aufgebaut werden!"));
                // A form that cannot be built skips the dialog; the flag records that the log
                // should be shown.
                m_fgZeigeLog = true;
            }
            else
            {
                // ShowDialog throws on a form that is already visible, so the form is hidden
                // before being shown modally.
                m_FormIHEinrichten.Visible = false;
                // Mono sperrt beim ShowDialog alle offenen Fenster, auch dieses schon einmal gezeigte: beim Anzeigen freigeben
                m_FormIHEinrichten.VisibleChanged += (s, e) => { if (((Form)s).Visible) ((Form)s).Enabled = true; };
                // Only Cancel is logged. Any other dialog result passes silently to the end
                // markers.
                if (m_FormIHEinrichten.ShowDialog() == DialogResult.Cancel)
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format(@"        	  Abbruch durch Benutzer."));
                }
            }
            // ins log
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format(@"  ENDE: 	- IH-INSTALLATION -"));
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format(@"  ------	-------------------"));

            /////////////////////////////////////////////////////////////////
            // IH Installation - Beenden 
            /////////////////////////////////////////////////////////////////

            VerbindungenSchliessen();
            // The log is opened only after all connections are closed, and this happens on every
            // path that reaches the dialog stage.
            OeffneLog();
            return true;
        }
        #endregion
    }
}
