/*
 * Registers a read-only table definition for performed maintenance work, together with one field
 * definition for each column its query returns, and runs them as one batch. The shared m_SQLs list
 * is reset, filled with INSERT statements and then handed over implicitly: SQLsAufParaAusfuehren
 * takes no arguments, so the list must be complete before that call. The stored query merges two
 * SELECTs over TABELLE_DER_ARBEITEN, one labelled 'Inspektion' and one 'Wartung'. The data source
 * is copied from m_MutterTabInfo, which must already be set.
 */
using syneVo;
using System.Collections.Generic;


namespace QuataNia
{
    public partial class Instandhaltung
    {
        /// <summary>
        /// TabId becomes both Id and Titel of the new table row and the TabellenId of every field
        /// row. MutterId is stored as the parent reference. Returns false when executing the batch
        /// fails and true otherwise. m_MutterTabInfo is dereferenced while the first statement is
        /// built, so it must not be null.
        /// </summary>
        bool LegeIHDurchgefuehrteArbeitenAn(string TabId, string MutterId)
        {
            // A fresh list replaces whatever an earlier call left behind, so only the statements
            // built below are handed to SQLsAufParaAusfuehren.
            m_SQLs = new List<string>();

            string sInsert = $@"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`,`App_ImportIndex`,`StandardFarbschema`,`App_ObjekteNachEntfernung`) VALUES ('{SqlText(TabId)}','{SqlText(TabId)}','durchgeführte Arbeit','durchgeführte Arbeiten',NULL,'{SqlText(m_MutterTabInfo.DatenQuelle)}','DUAL','SELECT
  ''Inspektion'' AS IH_ARBEIT,

  DATUM,
  BEARBEITER,

  NULL AS STATUS,

  BEMERKUNG,

  ''Inspektion - '' || TO_CHAR(DATUM, ''DD.MM.YYYY'') AS BEZEICHNER,
  1 AS SORTIERUNG,
  OBJEKTID,
  OBJEKTID || '';UEBERSICHTEN'' AS GLIEDERUNGS_ID,
  ID_GUID

FROM
  TABELLE_DER_ARBEITEN

WHERE
  1 = 1
  ^MutterIdKlausel

UNION

SELECT
  ''Wartung'' AS IH_ARBEIT,

  DATUM,
  BEARBEITER,

  NULL AS STATUS,

  BEMERKUNG,

  ''Wartung - '' || TO_CHAR(DATUM, ''DD.MM.YYYY'') AS BEZEICHNER,
  2 AS SORTIERUNG,
  OBJEKTID,
  OBJEKTID || '';UEBERSICHTEN'' AS GLIEDERUNGS_ID,
  ID_GUID

FROM
  TABELLE_DER_ARBEITEN

WHERE
  1 = 1
  ^MutterIdKlausel

ORDER BY
  2 DESC,
  7',NULL,NULL,NULL,NULL,'{SqlText(MutterId)}','GLIEDERUNGS_ID','AND OBJEKTID || '';UEBERSICHTEN'' IN ( ^MutterId )','ID_GUID','BEZEICHNER',NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,210,NULL,NULL,0,NULL,1,NULL,0,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0)

";
            // The table row is queued ahead of the field rows that refer to it through TabellenId.
            m_SQLs.Add(sInsert);

            // Every column the stored query returns gets exactly one row here: ten in all. Visible
            // fields are ordered by FeldGruppe and then FeldIndex. IH_ARBEIT sits alone in group
            // 01 and shows the constant label chosen by the branch. Its flags are fixiert 0,
            // editierbar 1, sichtbar 1, NichtLeer 0 and gruppierbar 0.
            m_SQLs.Add($"INSERT INTO `T_Sachdaten_Felder` (`TabellenId`,`FeldName`,`FeldTyp`,`FeldGruppe`,`FeldIndex`,`FeldAlias`,`feldbeschreibung`,`Format`,`fixiert`,`editierbar`,`sichtbar`,`NichtLeer`,`gruppierbar`,`AggregatFunktion`,`Steuerelement`,`Auswahl_SQL`,`Auswahl_MutterIdKlausel`,`Referenz_SQL`,`Referenz_MutterIdKlausel`,`Valid_SQL`,`Valid_Meldung`,`Update_SQL`,`SuchIndex`,`Auswahl_SQL_Alternativ`,`Referenz_SQL_Alternativ`,`Valid_SQL_Alternativ`,`Update_SQL_Alternativ`,`Auswahl_MutterIdKlausel_Alternativ`,`Referenz_MutterIdKlausel_Alternativ`,`AutoRefresh`,`UnsichtbarBasisversion`,`Bemerkung`,`IdKlausel`,`IdKlausel_Alternativ`,`UpdateMehrereSQLs`,`App_FeldAlias`,`App_FeldGruppe`,`App_FeldIndex`,`App_sichtbar`,`App_NichtLeer`,`App_PlatzhalterText`,`App_Standardwert`,`App_Steuerelement`,`App_Anordnung`,`App_AutomatischFuellen`,`App_Zuordnung`,`App_UeberschriftFormat`,`App_UeberschriftGroesse`,`App_ZeilenumbruchZeichen`,`App_Suchfeld`,`App_Barcodescanner`) VALUES ('{SqlText(TabId)}','IH_ARBEIT','String','01-Instandhaltung',10,'Arbeit',NULL,NULL,0,1,1,0,0,NULL,'Eingabefeld_einzeilig',NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0,NULL,NULL,NULL,0,NULL,NULL,NULL,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0)");
            // DATUM is typed DateTime and comes out of the query unformatted. The formatted copy
            // lives only inside BEZEICHNER. It is first in group 02 with index 10.
            m_SQLs.Add($"INSERT INTO `T_Sachdaten_Felder` (`TabellenId`,`FeldName`,`FeldTyp`,`FeldGruppe`,`FeldIndex`,`FeldAlias`,`feldbeschreibung`,`Format`,`fixiert`,`editierbar`,`sichtbar`,`NichtLeer`,`gruppierbar`,`AggregatFunktion`,`Steuerelement`,`Auswahl_SQL`,`Auswahl_MutterIdKlausel`,`Referenz_SQL`,`Referenz_MutterIdKlausel`,`Valid_SQL`,`Valid_Meldung`,`Update_SQL`,`SuchIndex`,`Auswahl_SQL_Alternativ`,`Referenz_SQL_Alternativ`,`Valid_SQL_Alternativ`,`Update_SQL_Alternativ`,`Auswahl_MutterIdKlausel_Alternativ`,`Referenz_MutterIdKlausel_Alternativ`,`AutoRefresh`,`UnsichtbarBasisversion`,`Bemerkung`,`IdKlausel`,`IdKlausel_Alternativ`,`UpdateMehrereSQLs`,`App_FeldAlias`,`App_FeldGruppe`,`App_FeldIndex`,`App_sichtbar`,`App_NichtLeer`,`App_PlatzhalterText`,`App_Standardwert`,`App_Steuerelement`,`App_Anordnung`,`App_AutomatischFuellen`,`App_Zuordnung`,`App_UeberschriftFormat`,`App_UeberschriftGroesse`,`App_ZeilenumbruchZeichen`,`App_Suchfeld`,`App_Barcodescanner`) VALUES ('{SqlText(TabId)}','DATUM','DateTime','02-Durchführung',10,'Datum',NULL,NULL,0,1,1,0,0,NULL,'Eingabefeld_einzeilig',NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0,NULL,NULL,NULL,0,NULL,NULL,NULL,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0)");
            // BEARBEITER follows DATUM in group 02 with index 20. The leaves of 10 between indexes
            // allow a field to be inserted without renumbering.
            m_SQLs.Add($"INSERT INTO `T_Sachdaten_Felder` (`TabellenId`,`FeldName`,`FeldTyp`,`FeldGruppe`,`FeldIndex`,`FeldAlias`,`feldbeschreibung`,`Format`,`fixiert`,`editierbar`,`sichtbar`,`NichtLeer`,`gruppierbar`,`AggregatFunktion`,`Steuerelement`,`Auswahl_SQL`,`Auswahl_MutterIdKlausel`,`Referenz_SQL`,`Referenz_MutterIdKlausel`,`Valid_SQL`,`Valid_Meldung`,`Update_SQL`,`SuchIndex`,`Auswahl_SQL_Alternativ`,`Referenz_SQL_Alternativ`,`Valid_SQL_Alternativ`,`Update_SQL_Alternativ`,`Auswahl_MutterIdKlausel_Alternativ`,`Referenz_MutterIdKlausel_Alternativ`,`AutoRefresh`,`UnsichtbarBasisversion`,`Bemerkung`,`IdKlausel`,`IdKlausel_Alternativ`,`UpdateMehrereSQLs`,`App_FeldAlias`,`App_FeldGruppe`,`App_FeldIndex`,`App_sichtbar`,`App_NichtLeer`,`App_PlatzhalterText`,`App_Standardwert`,`App_Steuerelement`,`App_Anordnung`,`App_AutomatischFuellen`,`App_Zuordnung`,`App_UeberschriftFormat`,`App_UeberschriftGroesse`,`App_ZeilenumbruchZeichen`,`App_Suchfeld`,`App_Barcodescanner`) VALUES ('{SqlText(TabId)}','BEARBEITER','String','02-Durchführung',20,'Bearbeiter',NULL,NULL,0,1,1,0,0,NULL,'Eingabefeld_einzeilig',NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0,NULL,NULL,NULL,0,NULL,NULL,NULL,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0)");
            // Both SELECT branches return NULL AS STATUS, so this column is empty for every row
            // the query yields, although it is declared as a multi-line input.
            m_SQLs.Add($"INSERT INTO `T_Sachdaten_Felder` (`TabellenId`,`FeldName`,`FeldTyp`,`FeldGruppe`,`FeldIndex`,`FeldAlias`,`feldbeschreibung`,`Format`,`fixiert`,`editierbar`,`sichtbar`,`NichtLeer`,`gruppierbar`,`AggregatFunktion`,`Steuerelement`,`Auswahl_SQL`,`Auswahl_MutterIdKlausel`,`Referenz_SQL`,`Referenz_MutterIdKlausel`,`Valid_SQL`,`Valid_Meldung`,`Update_SQL`,`SuchIndex`,`Auswahl_SQL_Alternativ`,`Referenz_SQL_Alternativ`,`Valid_SQL_Alternativ`,`Update_SQL_Alternativ`,`Auswahl_MutterIdKlausel_Alternativ`,`Referenz_MutterIdKlausel_Alternativ`,`AutoRefresh`,`UnsichtbarBasisversion`,`Bemerkung`,`IdKlausel`,`IdKlausel_Alternativ`,`UpdateMehrereSQLs`,`App_FeldAlias`,`App_FeldGruppe`,`App_FeldIndex`,`App_sichtbar`,`App_NichtLeer`,`App_PlatzhalterText`,`App_Standardwert`,`App_Steuerelement`,`App_Anordnung`,`App_AutomatischFuellen`,`App_Zuordnung`,`App_UeberschriftFormat`,`App_UeberschriftGroesse`,`App_ZeilenumbruchZeichen`,`App_Suchfeld`,`App_Barcodescanner`) VALUES ('{SqlText(TabId)}','STATUS','String','02-Durchführung',30,'Status',NULL,NULL,0,1,1,0,0,NULL,'Eingabefeld_mehrzeilig',NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0,NULL,NULL,NULL,0,NULL,NULL,NULL,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0)");
            // BEMERKUNG is the only field in group 03, so it appears after both maintenance
            // groups. Like STATUS, it uses a multi-line input.
            m_SQLs.Add($"INSERT INTO `T_Sachdaten_Felder` (`TabellenId`,`FeldName`,`FeldTyp`,`FeldGruppe`,`FeldIndex`,`FeldAlias`,`feldbeschreibung`,`Format`,`fixiert`,`editierbar`,`sichtbar`,`NichtLeer`,`gruppierbar`,`AggregatFunktion`,`Steuerelement`,`Auswahl_SQL`,`Auswahl_MutterIdKlausel`,`Referenz_SQL`,`Referenz_MutterIdKlausel`,`Valid_SQL`,`Valid_Meldung`,`Update_SQL`,`SuchIndex`,`Auswahl_SQL_Alternativ`,`Referenz_SQL_Alternativ`,`Valid_SQL_Alternativ`,`Update_SQL_Alternativ`,`Auswahl_MutterIdKlausel_Alternativ`,`Referenz_MutterIdKlausel_Alternativ`,`AutoRefresh`,`UnsichtbarBasisversion`,`Bemerkung`,`IdKlausel`,`IdKlausel_Alternativ`,`UpdateMehrereSQLs`,`App_FeldAlias`,`App_FeldGruppe`,`App_FeldIndex`,`App_sichtbar`,`App_NichtLeer`,`App_PlatzhalterText`,`App_Standardwert`,`App_Steuerelement`,`App_Anordnung`,`App_AutomatischFuellen`,`App_Zuordnung`,`App_UeberschriftFormat`,`App_UeberschriftGroesse`,`App_ZeilenumbruchZeichen`,`App_Suchfeld`,`App_Barcodescanner`) VALUES ('{SqlText(TabId)}','BEMERKUNG','String','03-Allgemeines',10,'Bemerkungen',NULL,NULL,0,1,1,0,0,NULL,'Eingabefeld_mehrzeilig',NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0,NULL,NULL,NULL,0,NULL,NULL,NULL,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0)");
            // This and the remaining rows go to group 99-Unsichtbar with index 0 and editierbar
            // and sichtbar set to 0, so they are loaded but not shown or edited. BEZEICHNER is the
            // column named as BezeichnerFeld in the table row.
            m_SQLs.Add($"INSERT INTO `T_Sachdaten_Felder` (`TabellenId`,`FeldName`,`FeldTyp`,`FeldGruppe`,`FeldIndex`,`FeldAlias`,`feldbeschreibung`,`Format`,`fixiert`,`editierbar`,`sichtbar`,`NichtLeer`,`gruppierbar`,`AggregatFunktion`,`Steuerelement`,`Auswahl_SQL`,`Auswahl_MutterIdKlausel`,`Referenz_SQL`,`Referenz_MutterIdKlausel`,`Valid_SQL`,`Valid_Meldung`,`Update_SQL`,`SuchIndex`,`Auswahl_SQL_Alternativ`,`Referenz_SQL_Alternativ`,`Valid_SQL_Alternativ`,`Update_SQL_Alternativ`,`Auswahl_MutterIdKlausel_Alternativ`,`Referenz_MutterIdKlausel_Alternativ`,`AutoRefresh`,`UnsichtbarBasisversion`,`Bemerkung`,`IdKlausel`,`IdKlausel_Alternativ`,`UpdateMehrereSQLs`,`App_FeldAlias`,`App_FeldGruppe`,`App_FeldIndex`,`App_sichtbar`,`App_NichtLeer`,`App_PlatzhalterText`,`App_Standardwert`,`App_Steuerelement`,`App_Anordnung`,`App_AutomatischFuellen`,`App_Zuordnung`,`App_UeberschriftFormat`,`App_UeberschriftGroesse`,`App_ZeilenumbruchZeichen`,`App_Suchfeld`,`App_Barcodescanner`) VALUES ('{SqlText(TabId)}','BEZEICHNER','String','99-Unsichtbar',0,NULL,NULL,NULL,0,0,0,0,0,NULL,'Eingabefeld_einzeilig',NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0,NULL,NULL,NULL,0,NULL,NULL,NULL,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0)");
            // SORTIERUNG is typed Decimal to hold the numeric literals 1 and 2 from the query. It
            // is the seventh column that ORDER BY refers to by position.
            m_SQLs.Add($"INSERT INTO `T_Sachdaten_Felder` (`TabellenId`,`FeldName`,`FeldTyp`,`FeldGruppe`,`FeldIndex`,`FeldAlias`,`feldbeschreibung`,`Format`,`fixiert`,`editierbar`,`sichtbar`,`NichtLeer`,`gruppierbar`,`AggregatFunktion`,`Steuerelement`,`Auswahl_SQL`,`Auswahl_MutterIdKlausel`,`Referenz_SQL`,`Referenz_MutterIdKlausel`,`Valid_SQL`,`Valid_Meldung`,`Update_SQL`,`SuchIndex`,`Auswahl_SQL_Alternativ`,`Referenz_SQL_Alternativ`,`Valid_SQL_Alternativ`,`Update_SQL_Alternativ`,`Auswahl_MutterIdKlausel_Alternativ`,`Referenz_MutterIdKlausel_Alternativ`,`AutoRefresh`,`UnsichtbarBasisversion`,`Bemerkung`,`IdKlausel`,`IdKlausel_Alternativ`,`UpdateMehrereSQLs`,`App_FeldAlias`,`App_FeldGruppe`,`App_FeldIndex`,`App_sichtbar`,`App_NichtLeer`,`App_PlatzhalterText`,`App_Standardwert`,`App_Steuerelement`,`App_Anordnung`,`App_AutomatischFuellen`,`App_Zuordnung`,`App_UeberschriftFormat`,`App_UeberschriftGroesse`,`App_ZeilenumbruchZeichen`,`App_Suchfeld`,`App_Barcodescanner`) VALUES ('{SqlText(TabId)}','SORTIERUNG','Decimal','99-Unsichtbar',0,NULL,NULL,NULL,0,0,0,0,0,NULL,'Eingabefeld_einzeilig',NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0,NULL,NULL,NULL,0,NULL,NULL,NULL,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0)");
            // OBJEKTID is the raw value from which GLIEDERUNGS_ID is derived. It is also the value
            // the stored parent clause compares after appending ';UEBERSICHTEN'.
            m_SQLs.Add($"INSERT INTO `T_Sachdaten_Felder` (`TabellenId`,`FeldName`,`FeldTyp`,`FeldGruppe`,`FeldIndex`,`FeldAlias`,`feldbeschreibung`,`Format`,`fixiert`,`editierbar`,`sichtbar`,`NichtLeer`,`gruppierbar`,`AggregatFunktion`,`Steuerelement`,`Auswahl_SQL`,`Auswahl_MutterIdKlausel`,`Referenz_SQL`,`Referenz_MutterIdKlausel`,`Valid_SQL`,`Valid_Meldung`,`Update_SQL`,`SuchIndex`,`Auswahl_SQL_Alternativ`,`Referenz_SQL_Alternativ`,`Valid_SQL_Alternativ`,`Update_SQL_Alternativ`,`Auswahl_MutterIdKlausel_Alternativ`,`Referenz_MutterIdKlausel_Alternativ`,`AutoRefresh`,`UnsichtbarBasisversion`,`Bemerkung`,`IdKlausel`,`IdKlausel_Alternativ`,`UpdateMehrereSQLs`,`App_FeldAlias`,`App_FeldGruppe`,`App_FeldIndex`,`App_sichtbar`,`App_NichtLeer`,`App_PlatzhalterText`,`App_Standardwert`,`App_Steuerelement`,`App_Anordnung`,`App_AutomatischFuellen`,`App_Zuordnung`,`App_UeberschriftFormat`,`App_UeberschriftGroesse`,`App_ZeilenumbruchZeichen`,`App_Suchfeld`,`App_Barcodescanner`) VALUES ('{SqlText(TabId)}','OBJEKTID','String','99-Unsichtbar',0,NULL,NULL,NULL,0,0,0,0,0,NULL,'Eingabefeld_einzeilig',NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0,NULL,NULL,NULL,0,NULL,NULL,NULL,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0)");
            // GLIEDERUNGS_ID is named as MutterIdFeld in the table row, so it needs its own field
            // definition even though it stays hidden.
            m_SQLs.Add($"INSERT INTO `T_Sachdaten_Felder` (`TabellenId`,`FeldName`,`FeldTyp`,`FeldGruppe`,`FeldIndex`,`FeldAlias`,`feldbeschreibung`,`Format`,`fixiert`,`editierbar`,`sichtbar`,`NichtLeer`,`gruppierbar`,`AggregatFunktion`,`Steuerelement`,`Auswahl_SQL`,`Auswahl_MutterIdKlausel`,`Referenz_SQL`,`Referenz_MutterIdKlausel`,`Valid_SQL`,`Valid_Meldung`,`Update_SQL`,`SuchIndex`,`Auswahl_SQL_Alternativ`,`Referenz_SQL_Alternativ`,`Valid_SQL_Alternativ`,`Update_SQL_Alternativ`,`Auswahl_MutterIdKlausel_Alternativ`,`Referenz_MutterIdKlausel_Alternativ`,`AutoRefresh`,`UnsichtbarBasisversion`,`Bemerkung`,`IdKlausel`,`IdKlausel_Alternativ`,`UpdateMehrereSQLs`,`App_FeldAlias`,`App_FeldGruppe`,`App_FeldIndex`,`App_sichtbar`,`App_NichtLeer`,`App_PlatzhalterText`,`App_Standardwert`,`App_Steuerelement`,`App_Anordnung`,`App_AutomatischFuellen`,`App_Zuordnung`,`App_UeberschriftFormat`,`App_UeberschriftGroesse`,`App_ZeilenumbruchZeichen`,`App_Suchfeld`,`App_Barcodescanner`) VALUES ('{SqlText(TabId)}','GLIEDERUNGS_ID','String','99-Unsichtbar',0,NULL,NULL,NULL,0,0,0,0,0,NULL,'Eingabefeld_einzeilig',NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0,NULL,NULL,NULL,0,NULL,NULL,NULL,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0)");
            // ID_GUID is the SchlüsselFeld of the table row and identifies each row.
            m_SQLs.Add($"INSERT INTO `T_Sachdaten_Felder` (`TabellenId`,`FeldName`,`FeldTyp`,`FeldGruppe`,`FeldIndex`,`FeldAlias`,`feldbeschreibung`,`Format`,`fixiert`,`editierbar`,`sichtbar`,`NichtLeer`,`gruppierbar`,`AggregatFunktion`,`Steuerelement`,`Auswahl_SQL`,`Auswahl_MutterIdKlausel`,`Referenz_SQL`,`Referenz_MutterIdKlausel`,`Valid_SQL`,`Valid_Meldung`,`Update_SQL`,`SuchIndex`,`Auswahl_SQL_Alternativ`,`Referenz_SQL_Alternativ`,`Valid_SQL_Alternativ`,`Update_SQL_Alternativ`,`Auswahl_MutterIdKlausel_Alternativ`,`Referenz_MutterIdKlausel_Alternativ`,`AutoRefresh`,`UnsichtbarBasisversion`,`Bemerkung`,`IdKlausel`,`IdKlausel_Alternativ`,`UpdateMehrereSQLs`,`App_FeldAlias`,`App_FeldGruppe`,`App_FeldIndex`,`App_sichtbar`,`App_NichtLeer`,`App_PlatzhalterText`,`App_Standardwert`,`App_Steuerelement`,`App_Anordnung`,`App_AutomatischFuellen`,`App_Zuordnung`,`App_UeberschriftFormat`,`App_UeberschriftGroesse`,`App_ZeilenumbruchZeichen`,`App_Suchfeld`,`App_Barcodescanner`) VALUES ('{SqlText(TabId)}','ID_GUID','String','99-Unsichtbar',0,NULL,NULL,NULL,0,0,0,0,0,NULL,'Eingabefeld_einzeilig',NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0,NULL,NULL,NULL,0,NULL,NULL,NULL,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0)");

            // Executes everything collected in m_SQLs. The success flag from that call becomes
            // this method's result.
            if (!SQLsAufParaAusfuehren())
            {
                // On failure, false is returned straight away, without any further handling in
                // this method.
                return false;
            }

            // Reached only when SQLsAufParaAusfuehren reported success for the batch.
            return true;
        }
    }
}
