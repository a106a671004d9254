/*
 * Imports metadata for node-related variables from either a CSV file or an Excel sheet into the
 * metadata tables. The cells are first collected column by column into a dictionary. Each record
 * is then written through the prepared command m_CmdTempMetadatenKnotenVariablen into
 * t_temp_datenimport_metadaten_gewaesserknotenvariablen, and that temporary table is merged into
 * kkm_metadaten.t_variablen_knoten with set-based SQL. When EinUeberschreiben is set, existing
 * rows matched by name are updated first. ErzeugeEintragInGesamtVariablenTabelle runs next, and
 * only after it are the missing rows inserted, because the insert takes id_var from
 * t_variablen_gesamt. On any failure the method returns false, mostly with AusStatus set; Firebird
 * and SQLite differences are handled inline.
 */
using SYVELIO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace MoRE;

public partial class DatenImport : IDisposable
{
    /// <summary>
    /// Returns true when there is nothing to import or every step succeeds. On success
    /// m_nMetadatenGewaesserknotenVariablen holds the number of inserted rows. With overwriting,
    /// m_nMetadatenGewaesserknotenVariablenAktualisiert also holds the number of updated rows.
    /// </summary>
    private bool ImportMetadatenGewaesserknotenvariablen()
    {
        // A count of zero means no node-variable metadata is expected, so the method succeeds
        // without touching the temporary table or the target tables.
        if (m_nMetadatenGewaesserknotenVariablen == 0)
        {
            return true;
        }
        bool ok;
        // Only for Firebird is the temporary table emptied here, with FehlerArten.Keine passed to
        // SQLAktion. A failed delete ends the import and copies the database status text.
        if (m_DBMS == DBMS.Firebird)
        {
            ok = EinDB.SQLAktion("DELETE FROM t_temp_datenimport_metadaten_gewaesserknotenvariablen ", FehlerArten.Keine);
            if (!ok)
            {
                AusStatus = EinDB.AusStatus;
                return false;
            }
        }
        // Werte maps each column title to a list of cell strings with one entry per record, so the
        // same index zeile addresses one record across every list.
        Dictionary<string, List<string>> Werte = GibDictionaryFuerMetadatenimport(VariablenArt.Knotenbezogen, m_nMetadatenGewaesserknotenVariablen);
        string SQL = string.Empty;
        if (_istCsvImport)
        {
            // The CSV path fills Werte straight from _importDatei, and SQL stays empty.
            ok = LiesCsvDatei(_importDatei, Werte);
        }
        else
        {
            // Builds a query on the sheet named by the Ueb text plus "$", selecting every key of
            // Werte as a backticked column and skipping rows whose Name column is null. For the
            // keys Name and Familie the column list becomes "`Name`,\n  `Familie`".
            SQL = string.Format("\r\nSELECT \r\n  {2} \r\nFROM \r\n  `{0}$` \r\nWHERE \r\n  `{1}` IS NOT NULL ", EinDol.Ueb(EinKontext, "Meta Gewässerknoten-Variablen"), EinDol.Ueb(EinKontext, "Name"), string.Join(",\n  ", from k in Werte.Keys
                                                                                                                                                                                                               select "`" + k + "`"));
            ok = LiesExcelTabellenblatt(SQL, Werte);
        }
        if (!ok)
        {
            return false;
        }
        int nZeile = 1;
        try
        {
            // Cache of known data source names mapped to their IDs. New sources created below are
            // added to it, so a name repeated in later records reuses the same ID instead of
            // creating another entry.
            Dictionary<string, int> _VorhandeneQuellen = GibVorhandeneQuellen();
            // The record count comes from the first column's list; every other list is read with
            // the same index.
            for (int zeile = 0; zeile < Werte.Values.First().Count; zeile++)
            {
                nZeile++;
                // Checked once per record, so a cancellation takes effect before the next row is
                // written and aborts the open transaction.
                if (AusAbbruch)
                {
                    AusStatus = EinDol.Ueb(EinKontext, "Import durch Anwender abgebrochen!");
                    EinDB.TransaktionAbbrechen();
                    return false;
                }
                // The bar grows only on even nZeile. Ten records give nZeile 2 to 11, which means
                // five increments at 2, 4, 6, 8 and 10. DoEvents lets the form handle pending
                // messages between rows.
                if (EinProgressBar != null && nZeile % 2 == 0)
                {
                    EinProgressBar.Increment(1);
                    Application.DoEvents();
                }
                // Every lookup uses the text EinDol.Ueb returns for the column title, so these
                // keys must match the ones GibDictionaryFuerMetadatenimport put into Werte, or the
                // indexer throws and the catch below reports the line.
                string Wert_name = Werte[EinDol.Ueb(EinKontext, "Name")][zeile];
                string Wert_familie = Werte[EinDol.Ueb(EinKontext, "Familie")][zeile];
                string Wert_stoffgruppe = Werte[EinDol.Ueb(EinKontext, "Stoffgruppe")][zeile];
                string Wert_stoff = Werte[EinDol.Ueb(EinKontext, "Stoff")][zeile];
                string Wert_beschreibung = Werte[EinDol.Ueb(EinKontext, "Beschreibung")][zeile];
                string Wert_einheit = Werte[EinDol.Ueb(EinKontext, "Einheit")][zeile];
                string Wert_messgroesse = Werte[EinDol.Ueb(EinKontext, "Messgröße")][zeile];
                string Wert_bemerkungen = Werte[EinDol.Ueb(EinKontext, "Bemerkungen")][zeile];
                string Wert_beschreibung_basisvariante = Werte[EinDol.Ueb(EinKontext, "Beschreibung Basisvariante")][zeile];
                // Kept as object because it first holds the source name and is then replaced by
                // the integer ID. For example, an unknown name given ID 17 by
                // ErzeugeQuellenEintrag later yields "17" from ToString for int.Parse.
                object Wert_datenquelle_basisvariante = Werte[EinDol.Ueb(EinKontext, "Datenquelle Basisvariante")][zeile];
                if (!string.IsNullOrEmpty(Wert_datenquelle_basisvariante.ToString()))
                {
                    if (_VorhandeneQuellen.ContainsKey(Wert_datenquelle_basisvariante.ToString()))
                    {
                        Wert_datenquelle_basisvariante = _VorhandeneQuellen[Wert_datenquelle_basisvariante.ToString()];
                    }
                    else
                    {
                        // A result of -1 signals that no source entry was created. The import
                        // stops with a message naming the value and aborts the transaction.
                        int NeueID = ErzeugeQuellenEintrag(Wert_datenquelle_basisvariante.ToString());
                        if (NeueID == -1)
                        {
                            EinDB.AusStatus = string.Format(EinDol.Ueb(EinKontext, "Fehler beim Erzeugen einer neuen Datenquelle für Wert") + " {0}", Wert_datenquelle_basisvariante);
                            EinDB.TransaktionAbbrechen();
                            return false;
                        }
                        _VorhandeneQuellen.Add(Wert_datenquelle_basisvariante.ToString(), NeueID);
                        Wert_datenquelle_basisvariante = NeueID;
                    }
                }
                // The name is bound as read. Each optional text column below turns an empty or
                // null cell into DBNull, so the temporary table gets NULL rather than an empty
                // string.
                m_CmdTempMetadatenKnotenVariablen.Parameters["name"].Value = Wert_name;
                if (!string.IsNullOrEmpty(Wert_familie))
                {
                    m_CmdTempMetadatenKnotenVariablen.Parameters["familie"].Value = Wert_familie;
                }
                else
                {
                    m_CmdTempMetadatenKnotenVariablen.Parameters["familie"].Value = DBNull.Value;
                }
                if (!string.IsNullOrEmpty(Wert_stoffgruppe))
                {
                    m_CmdTempMetadatenKnotenVariablen.Parameters["stoffgruppe"].Value = Wert_stoffgruppe;
                }
                else
                {
                    m_CmdTempMetadatenKnotenVariablen.Parameters["stoffgruppe"].Value = DBNull.Value;
                }
                if (!string.IsNullOrEmpty(Wert_stoff))
                {
                    m_CmdTempMetadatenKnotenVariablen.Parameters["stoff"].Value = Wert_stoff;
                }
                else
                {
                    m_CmdTempMetadatenKnotenVariablen.Parameters["stoff"].Value = DBNull.Value;
                }
                if (!string.IsNullOrEmpty(Wert_beschreibung))
                {
                    m_CmdTempMetadatenKnotenVariablen.Parameters["beschreibung"].Value = Wert_beschreibung;
                }
                else
                {
                    m_CmdTempMetadatenKnotenVariablen.Parameters["beschreibung"].Value = DBNull.Value;
                }
                if (!string.IsNullOrEmpty(Wert_einheit))
                {
                    m_CmdTempMetadatenKnotenVariablen.Parameters["einheit"].Value = Wert_einheit;
                }
                else
                {
                    m_CmdTempMetadatenKnotenVariablen.Parameters["einheit"].Value = DBNull.Value;
                }
                if (!string.IsNullOrEmpty(Wert_messgroesse))
                {
                    m_CmdTempMetadatenKnotenVariablen.Parameters["messgroesse"].Value = Wert_messgroesse;
                }
                else
                {
                    m_CmdTempMetadatenKnotenVariablen.Parameters["messgroesse"].Value = DBNull.Value;
                }
                if (!string.IsNullOrEmpty(Wert_bemerkungen))
                {
                    m_CmdTempMetadatenKnotenVariablen.Parameters["bemerkungen"].Value = Wert_bemerkungen;
                }
                else
                {
                    m_CmdTempMetadatenKnotenVariablen.Parameters["bemerkungen"].Value = DBNull.Value;
                }
                if (!string.IsNullOrEmpty(Wert_beschreibung_basisvariante))
                {
                    m_CmdTempMetadatenKnotenVariablen.Parameters["beschreibung_basisvariante"].Value = Wert_beschreibung_basisvariante;
                }
                else
                {
                    m_CmdTempMetadatenKnotenVariablen.Parameters["beschreibung_basisvariante"].Value = DBNull.Value;
                }
                // An empty cell is still the original empty text here and becomes NULL. Otherwise
                // the object now holds an ID, which is bound as an integer.
                if (!string.IsNullOrEmpty(Wert_datenquelle_basisvariante.ToString()))
                {
                    m_CmdTempMetadatenKnotenVariablen.Parameters["datenquelle_basisvariante"].Value = int.Parse(Wert_datenquelle_basisvariante.ToString());
                }
                else
                {
                    m_CmdTempMetadatenKnotenVariablen.Parameters["datenquelle_basisvariante"].Value = DBNull.Value;
                }
                // One insert into the temporary table per record, using the parameter values set
                // just above.
                m_CmdTempMetadatenKnotenVariablen.ExecuteNonQuery();
            }
            // ANALYZE refreshes the statistics for the filled temporary table before the joins
            // below run against it.
            ok = EinDB.SQLAktion("ANALYZE t_temp_datenimport_metadaten_gewaesserknotenvariablen ");
            if (!ok)
            {
                AusStatus = EinDB.AusStatus;
                return false;
            }
        }
        catch (Exception ex)
        {
            // Any exception while reading or writing records lands here. The message combines the
            // Ueb texts with the line number nZeile and the exception text, and the transaction is
            // aborted.
            AusStatus = string.Format(EinDol.Ueb(EinKontext, "Fehler beim Lesen der {2} in Zeile") + " {0}\n\n{1}", nZeile, ex.Message, EinDol.Ueb(EinKontext, "Metadaten für Gewässerknotenvariablen"));
            EinDB.TransaktionAbbrechen();
            return false;
        }
        if (EinUeberschreiben)
        {
            // Updates node rows whose id_var matches a t_variablen_gesamt row with art '14' and
            // the same name as a temporary row. Unit and measured quantity become keys through
            // t_auswahlfelder entries of the themes in {0} and {2}. The substance ID comes from
            // t_stoffzuordnung, matched on the long name together with the group text under theme
            // {1}. The LEFT JOINs keep rows whose lookups fail and leave those columns NULL. {3}
            // to {5} stamp user, area and UTC time, using NULL for an empty user or area.
            SQL = string.Format("\r\nUPDATE \r\n  kkm_metadaten.t_variablen_knoten \r\nSET \r\n  beschreibung = t.beschreibung, \r\n  einheit = awfe.schluessel, \r\n  bemerkungen = t.bemerkungen, \r\n  id_stoff = stoff.id, \r\n  familie = t.familie, \r\n  variante_beschreibung = t.beschreibung_basisvariante, \r\n  messgroesse = awfm.schluessel, \r\n  id_quelle = t.datenquelle_basisvariante, \r\n  angelegt_durch_anwender = {3}, \r\n  angelegt_durch_institut = {4}, \r\n  angelegt_am = {5} \r\nFROM \r\n  t_temp_datenimport_metadaten_gewaesserknotenvariablen t JOIN kkm_metadaten.t_variablen_gesamt vg \r\n                                                          ON   t.name = vg.name \r\n                                                               AND vg.art = '14'\r\n                                                          LEFT JOIN metadaten.t_auswahlfelder awfe \r\n                                                          ON        awfe.thema = '{0}' \r\n                                                                    AND t.einheit = awfe.wert \r\n                                                          LEFT JOIN ( \r\n                                                                     SELECT \r\n                                                                       sz.id, \r\n                                                                       sz.stoff_lang, \r\n                                                                       awfs.wert AS stoffgruppe \r\n                                                                     FROM \r\n                                                                       metadaten.t_stoffzuordnung sz JOIN metadaten.t_auswahlfelder awfs \r\n                                                                                                     ON   sz.stoffgruppe = awfs.schluessel \r\n                                                                     WHERE \r\n                                                                       awfs.thema = '{1}' \r\n                                                                    ) stoff \r\n                                                          ON        t.stoff = stoff.stoff_lang \r\n                                                                    AND t.stoffgruppe = stoff.stoffgruppe \r\n                                                          LEFT JOIN metadaten.t_auswahlfelder awfm \r\n                                                          ON        awfm.thema = '{2}' \r\n                                                                    AND t.messgroesse = awfm.wert \r\nWHERE \r\n  kkm_metadaten.t_variablen_knoten.id_var = vg.id ", EinDol.Ueb(EinKontext, "Einheit").AlsTextFuerSql(), EinDol.Ueb(EinKontext, "Metadaten > Stoffe > Stoffgruppe").AlsTextFuerSql(), EinDol.Ueb(EinKontext, "Metadaten > Messgröße").AlsTextFuerSql(), string.IsNullOrEmpty(EinAnwender) ? "NULL" : ("'" + EinAnwender.AlsTextFuerSql() + "'"), string.IsNullOrEmpty(EinBereich) ? "NULL" : ("'" + EinBereich.AlsTextFuerSql() + "'"), "'" + DateTime.UtcNow.ToString("u") + "'");
            // The SQLite variant brackets the dotted table names so each is read as one
            // identifier. It assigns all columns as a row value from a correlated subquery. The
            // EXISTS filter limits the update to rows with a match; without it, every other node
            // row would receive NULL from the empty subquery.
            if (m_DBMS == DBMS.SQLite)
            {
                SQL = string.Format("\r\nUPDATE \r\n  [kkm_metadaten.t_variablen_knoten] \r\nSET \r\n  ( beschreibung, einheit, bemerkungen, id_stoff, familie, variante_beschreibung, \r\n    messgroesse, id_quelle, angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) = \r\n  ( \r\n    SELECT \r\n      t.beschreibung, \r\n      awfe.schluessel, \r\n      t.bemerkungen, \r\n      stoff.id, \r\n      t.familie, \r\n      t.beschreibung_basisvariante, \r\n      awfm.schluessel, \r\n      t.datenquelle_basisvariante, \r\n      {3}, \r\n      {4}, \r\n      {5} \r\n    FROM \r\n      t_temp_datenimport_metadaten_gewaesserknotenvariablen t JOIN [kkm_metadaten.t_variablen_gesamt] vg \r\n                                                              ON   t.name = vg.name \r\n                                                                   AND vg.art = '14'\r\n                                                              LEFT JOIN [metadaten.t_auswahlfelder] awfe \r\n                                                              ON        awfe.thema = '{0}' \r\n                                                                        AND t.einheit = awfe.wert \r\n                                                              LEFT JOIN ( \r\n                                                                         SELECT \r\n                                                                           sz.id, \r\n                                                                           sz.stoff_lang, \r\n                                                                           awfs.wert AS stoffgruppe \r\n                                                                         FROM \r\n                                                                           [metadaten.t_stoffzuordnung] sz JOIN [metadaten.t_auswahlfelder] awfs \r\n                                                                                                           ON   sz.stoffgruppe = awfs.schluessel \r\n                                                                         WHERE \r\n                                                                           awfs.thema = '{1}' \r\n                                                                        ) stoff \r\n                                                              ON        t.stoff = stoff.stoff_lang \r\n                                                                        AND t.stoffgruppe = stoff.stoffgruppe \r\n                                                              LEFT JOIN [metadaten.t_auswahlfelder] awfm \r\n                                                              ON        awfm.thema = '{2}' \r\n                                                                        AND t.messgroesse = awfm.wert \r\n    WHERE \r\n      [kkm_metadaten.t_variablen_knoten].id_var = vg.id\r\n  )\r\nWHERE \r\n  EXISTS ( \r\n          SELECT \r\n            1 \r\n          FROM \r\n            t_temp_datenimport_metadaten_gewaesserknotenvariablen t JOIN [kkm_metadaten.t_variablen_gesamt] vg \r\n                                                                    ON   t.name = vg.name \r\n                                                                         AND vg.art = '14'\r\n          WHERE \r\n            [kkm_metadaten.t_variablen_knoten].id_var = vg.id \r\n         ) ", EinDol.Ueb(EinKontext, "Einheit").AlsTextFuerSql(), EinDol.Ueb(EinKontext, "Metadaten > Stoffe > Stoffgruppe").AlsTextFuerSql(), EinDol.Ueb(EinKontext, "Metadaten > Messgröße").AlsTextFuerSql(), string.IsNullOrEmpty(EinAnwender) ? "NULL" : ("'" + EinAnwender.AlsTextFuerSql() + "'"), string.IsNullOrEmpty(EinBereich) ? "NULL" : ("'" + EinBereich.AlsTextFuerSql() + "'"), "'" + DateTime.UtcNow.ToString("u") + "'");
            }
            ok = EinDB.SQLAktion(SQL);
            if (!ok)
            {
                AusStatus = EinDB.AusStatus;
                EinDB.TransaktionAbbrechen();
                return false;
            }
            // Read immediately after the update, before the next statement changes the
            // affected-row count.
            m_nMetadatenGewaesserknotenVariablenAktualisiert = EinDB.DatensaetzeBetroffen;
        }
        // Must run before the insert, which joins t_variablen_gesamt to get id_var. A failure here
        // returns false without setting AusStatus in this method.
        ok = ErzeugeEintragInGesamtVariablenTabelle("t_temp_datenimport_metadaten_gewaesserknotenvariablen", VariablenArt.Knotenbezogen);
        if (!ok)
        {
            return false;
        }
        // {0} is a double quote for SQLite and empty otherwise, so under SQLite each dotted table
        // name is quoted as a single name. The lookups are the same as in the update. NOT EXISTS
        // on the name skips every name already present in the node table, including rows just
        // updated, so a second run adds no duplicates.
        SQL = string.Format("\r\nINSERT INTO {0}kkm_metadaten.t_variablen_knoten{0} \r\n  ( id_var, name, beschreibung, einheit, bemerkungen, id_stoff, familie, \r\n    variante_beschreibung, messgroesse, id_quelle, \r\n    angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) \r\nSELECT \r\n  vg.id,\r\n  t.name, \r\n  t.beschreibung, \r\n  awfe.schluessel, \r\n  t.bemerkungen, \r\n  stoff.id, \r\n  t.familie, \r\n  t.beschreibung_basisvariante, \r\n  awfm.schluessel, \r\n  t.datenquelle_basisvariante, \r\n  {4}, \r\n  {5}, \r\n  {6} \r\nFROM \r\n  t_temp_datenimport_metadaten_gewaesserknotenvariablen t JOIN {0}kkm_metadaten.t_variablen_gesamt{0} vg \r\n                                                          ON   t.name = vg.name \r\n                                                               AND vg.art = '14'\r\n                                                          LEFT JOIN {0}metadaten.t_auswahlfelder{0} awfe \r\n                                                          ON        awfe.thema = '{1}' \r\n                                                                    AND t.einheit = awfe.wert \r\n                                                          LEFT JOIN ( \r\n                                                                     SELECT \r\n                                                                       sz.id, \r\n                                                                       sz.stoff_lang, \r\n                                                                       awfs.wert AS stoffgruppe \r\n                                                                     FROM \r\n                                                                       {0}metadaten.t_stoffzuordnung{0} sz JOIN {0}metadaten.t_auswahlfelder{0} awfs \r\n                                                                                                           ON   sz.stoffgruppe = awfs.schluessel \r\n                                                                     WHERE \r\n                                                                       awfs.thema = '{2}' \r\n                                                                    ) stoff \r\n                                                          ON        t.stoff = stoff.stoff_lang \r\n                                                                    AND t.stoffgruppe = stoff.stoffgruppe \r\n                                                          LEFT JOIN {0}metadaten.t_auswahlfelder{0} awfm \r\n                                                          ON        awfm.thema = '{3}' \r\n                                                                    AND t.messgroesse = awfm.wert \r\nWHERE \r\n  NOT EXISTS ( \r\n              SELECT \r\n                1 \r\n              FROM \r\n                {0}kkm_metadaten.t_variablen_knoten{0} z \r\n              WHERE \r\n                t.name = z.name \r\n             ) ", (m_DBMS == DBMS.SQLite) ? "\"" : string.Empty, EinDol.Ueb(EinKontext, "Einheit").AlsTextFuerSql(), EinDol.Ueb(EinKontext, "Metadaten > Stoffe > Stoffgruppe").AlsTextFuerSql(), EinDol.Ueb(EinKontext, "Metadaten > Messgröße").AlsTextFuerSql(), string.IsNullOrEmpty(EinAnwender) ? "NULL" : ("'" + EinAnwender.AlsTextFuerSql() + "'"), string.IsNullOrEmpty(EinBereich) ? "NULL" : ("'" + EinBereich.AlsTextFuerSql() + "'"), "'" + DateTime.UtcNow.ToString("u") + "'");
        ok = EinDB.SQLAktion(SQL);
        if (!ok)
        {
            AusStatus = EinDB.AusStatus;
            EinDB.TransaktionAbbrechen();
            return false;
        }
        // The counter is overwritten with the number of inserted rows, so it no longer holds the
        // count checked at the start.
        m_nMetadatenGewaesserknotenVariablen = EinDB.DatensaetzeBetroffen;
        return true;
    }
}
