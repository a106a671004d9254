/*
 * Imports metadata for time-related edge variables from a CSV file or an Excel sheet, passing it
 * through a temporary table. The rows are read into a column dictionary, then copied one by one
 * into t_temp_datenimport_metadaten_zeitbezogene_gsvariablen through the prepared command
 * m_CmdTempMetadatenZeitbezogeneKantenVariablen, with data source names replaced by source IDs.
 * From the temporary table, existing rows of kkm_metadaten.t_variablen_kante_zeit are updated when
 * EinUeberschreiben is set. Entries in the general variable table are then created, and names not
 * yet present are inserted. Text values such as unit, category and measured quantity become keys
 * through LEFT JOINs against selection-field tables, so text with no match ends up as NULL rather
 * than failing the row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SYVELIO;
using MelleLor;

namespace MoRE
{
    public partial class DatenImport
    {
        #region private

        /// <summary>
        /// Returns true when there was nothing to import or the import finished, and false on
        /// cancel or any failure. The steps must run in this order: fill the temp table, optionally
        /// update, create general-variable entries, then insert. The insert joins the general
        /// variable table by name to get the new id_var, so it needs those entries first. On
        /// success the pending count field is replaced by the number of inserted rows.
        /// </summary>
        private bool ImportMetadatenZeitbezogeneGewaesserkantenvariablen()
        {
            // A count of zero means the source has no rows of this kind, so the method reports
            // success without touching the database.
            if (m_nMetadatenZeitbezogeneGewaesserkantenVariablen == 0)
            {
                return true;
            }
            // Temporäre Daten löschen
            bool OK;
            // The temporary table is emptied only for SQLite, and this code issues no delete for
            // other database systems. Rows left over from an earlier run would otherwise join into
            // the update and insert below.
            if (m_DBMS == DBMS.SQLite)
            {
                OK = EinDB.SQLAktion("DELETE FROM t_temp_datenimport_metadaten_zeitbezogene_gsvariablen", FehlerArten._1InReferenz);
                if (!OK)
                {
                    // The database layer's message is copied so the caller sees why the delete
                    // failed; no transaction abort is issued at this point.
                    AusStatus = EinDB.AusStatus;
                    return false;
                }
            }
            // Import aus Excel-Datei
            //    Import-Tabelle
            Dictionary<string, List<string>> ImportTabelle = GibDictionaryFuerMetadatenimport(VariablenArt.KantenZeitbezogen, m_nMetadatenZeitbezogeneGewaesserkantenVariablen);
            //    SQL-Befehl
            string SQL = string.Empty;
            // Both branches fill the same ImportTabelle, keyed by column header with one list of
            // cell texts per column, so everything after this point is independent of the file
            // type.
            if (_istCsvImport)
            {
                OK = LiesCsvDatei(_importDatei, ImportTabelle);
            }
            else
            {
                // The column list is built from the dictionary keys, each wrapped in backticks.
                // The sheet name is the text returned by EinDol.Ueb followed by '$'. Rows whose
                // Name cell is NULL are filtered out in the query itself.
                SQL = $@"
SELECT 
  {string.Join(",\n  ", from k in ImportTabelle.Keys select '`' + k + '`')} 
FROM 
  `{EinDol.Ueb(EinKontext, "Meta zeitbezogene GS-Variablen")}$` 
WHERE 
  `{EinDol.Ueb(EinKontext, "Name")}` IS NOT NULL ";
                OK = LiesExcelTabellenblatt(SQL, ImportTabelle);
            }
            // No status text is set here, so the reading method is relied on to leave its own
            // reason.
            if (!OK)
            {
                return false;
            }
            // The counter starts at 1 and is incremented before each row is processed, so the
            // first data row is reported as 2 in the error message below, the second as 3, and so
            // on.
            int i = 1;
            try
            {
                // Datenquelle
                Dictionary<string, int> DatenquellenDictionary = GibVorhandeneQuellen();
                // The row count is taken from the first column's list, so every column list is
                // expected to have the same length. An empty dictionary makes First() throw, and
                // the catch below turns that into a failure result.
                for (int Zeile = 0; Zeile < ImportTabelle.Values.First().Count; Zeile++)
                {
                    i++;
                    // The cancel flag is checked once per row before any write for that row. The
                    // transaction is aborted so rows already written to the temp table in this run
                    // are not kept.
                    if (AusAbbruch)
                    {
                        AusStatus = EinDol.Ueb(EinKontext, "Import durch Anwender abgebrochen!");
                        EinDB.TransaktionAbbrechen();
                        return false;
                    }
                    // i is even on the first, third, fifth row and so on, so the progress bar
                    // advances once for every two rows. Application.DoEvents lets the form repaint
                    // and handle input during the long loop.
                    if (EinProgressBar is not null  &&  i % 2 == 0)
                    {
                        EinProgressBar.Increment(1);
                        Application.DoEvents();
                    }
                    // Each lookup uses the text returned by EinDol.Ueb as the dictionary key, so
                    // those keys must match the headers produced when ImportTabelle was built. A
                    // missing key throws, and the catch reports it with the current row number.
                    string Name = ImportTabelle[EinDol.Ueb(EinKontext, "Name")][Zeile];
                    string Familie = ImportTabelle[EinDol.Ueb(EinKontext, "Familie")][Zeile];
                    string Beschreibung = ImportTabelle[EinDol.Ueb(EinKontext, "Beschreibung")][Zeile];
                    string Zeiteinheit = ImportTabelle[EinDol.Ueb(EinKontext, "Zeiteinheit")][Zeile];
                    string Einheit = ImportTabelle[EinDol.Ueb(EinKontext, "Einheit")][Zeile];
                    string Kategorie = ImportTabelle[EinDol.Ueb(EinKontext, "Kategorie")][Zeile];
                    string Ausgabe = ImportTabelle[EinDol.Ueb(EinKontext, "Ausgabe")][Zeile];
                    string Messgröße = ImportTabelle[EinDol.Ueb(EinKontext, "Messgröße")][Zeile];
                    string Stoffgruppe = ImportTabelle[EinDol.Ueb(EinKontext, "Stoffgruppe")][Zeile];
                    string Stoff = ImportTabelle[EinDol.Ueb(EinKontext, "Stoff")][Zeile];
                    string Bilanzgröße = ImportTabelle[EinDol.Ueb(EinKontext, "Bilanzgröße")][Zeile];
                    string Spezifikation = ImportTabelle[EinDol.Ueb(EinKontext, "Spezifikation")][Zeile];
                    string Bemerkungen = ImportTabelle[EinDol.Ueb(EinKontext, "Bemerkungen")][Zeile];
                    string BeschreibungBasisvariante = ImportTabelle[EinDol.Ueb(EinKontext, "Beschreibung Basisvariante")][Zeile];
                    // The data source is held as an object because it starts as the cell text and
                    // is replaced below by the integer source ID.
                    object oVariantenquelle = ImportTabelle[EinDol.Ueb(EinKontext, "Datenquelle Basisvariante")][Zeile];
                    // Prüfung auf Existenz der Quelle und Wert in neuem Dict einfügen
                    if (!string.IsNullOrEmpty(oVariantenquelle.ToString()))
                    {
                        // DatenquellenDictionary maps source names to IDs, so a name already known
                        // reuses its ID without a database call.
                        if (DatenquellenDictionary.ContainsKey(oVariantenquelle.ToString()))
                        {
                            oVariantenquelle = DatenquellenDictionary[oVariantenquelle.ToString()];
                        }
                        else
                        {
                            // A name not yet known gets a new source entry, and -1 signals that
                            // creating it failed.
                            int QuelleID = ErzeugeQuellenEintrag(oVariantenquelle.ToString());
                            if (QuelleID == -1)
                            {
                                // The message is placed in EinDB.AusStatus, not AusStatus, and the
                                // transaction is aborted before returning.
                                EinDB.AusStatus = string.Format(EinDol.Ueb(EinKontext, "Fehler beim Erzeugen einer neuen Datenquelle für Wert") + " {0}", oVariantenquelle);
                                EinDB.TransaktionAbbrechen();
                                return false;
                            }
                            // Caching the new ID means later rows with the same source name take
                            // the lookup branch above. For example, two rows naming the same new
                            // source create only one entry, and both rows store its ID.
                            DatenquellenDictionary.Add(oVariantenquelle.ToString(), QuelleID);
                            oVariantenquelle = QuelleID;
                        }
                    }
                    // temporäre Tabelle populieren
                    m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters["name"].Value = Name;
                    // Optional text columns follow one pattern: a null or empty cell becomes
                    // DBNull.Value so the column is stored as NULL. Every parameter is assigned on
                    // every row because the command is reused; a parameter left unassigned would
                    // keep the previous row's value.
                    if (!string.IsNullOrEmpty(Familie))
                    {
                        m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters["familie"].Value = Familie;
                    }
                    else
                    {
                        m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters["familie"].Value = DBNull.Value;
                    }
                    if (!string.IsNullOrEmpty(Beschreibung))
                    {
                        m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters["beschreibung"].Value = Beschreibung;
                    }
                    else
                    {
                        m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters["beschreibung"].Value = DBNull.Value;
                    }
                    // Zeiteinheit, like Name, is passed without the empty check, so an empty cell
                    // is stored as an empty string rather than NULL. It then matches no
                    // selection-field value in the joins below, which leaves the time unit key
                    // NULL.
                    m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters["zeiteinheit"].Value = Zeiteinheit;
                    if (!string.IsNullOrEmpty(Einheit))
                    {
                        m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters["einheit"].Value = Einheit;
                    }
                    else
                    {
                        m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters["einheit"].Value = DBNull.Value;
                    }
                    if (!string.IsNullOrEmpty(Kategorie))
                    {
                        m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters["kategorie"].Value = Kategorie;
                    }
                    else
                    {
                        m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters["kategorie"].Value = DBNull.Value;
                    }
                    // The Ausgabe text is normalised in place before parsing. bool.TryParse
                    // accepts only "True" or "False" in any letter case, with surrounding
                    // whitespace allowed. Any other text, and an empty cell, stores NULL, so
                    // "True" gives true while an unrecognised word gives NULL.
                    BereinigeBooleanText(ref Ausgabe);
                    if (!string.IsNullOrEmpty(Ausgabe)  &&  bool.TryParse(Ausgabe, out bool Var))
                    {
                        m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters["ausgabe"].Value = Var;
                    }
                    else
                    {
                        m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters["ausgabe"].Value = DBNull.Value;
                    }
                    if (!string.IsNullOrEmpty(Messgröße))
                    {
                        m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters["messgroesse"].Value = Messgröße;
                    }
                    else
                    {
                        m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters["messgroesse"].Value = DBNull.Value;
                    }
                    if (!string.IsNullOrEmpty(Stoffgruppe))
                    {
                        m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters["stoffgruppe"].Value = Stoffgruppe;
                    }
                    else
                    {
                        m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters["stoffgruppe"].Value = DBNull.Value;
                    }
                    if (!string.IsNullOrEmpty(Stoff))
                    {
                        m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters["stoff"].Value = Stoff;
                    }
                    else
                    {
                        m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters["stoff"].Value = DBNull.Value;
                    }
                    if (!string.IsNullOrEmpty(Bilanzgröße))
                    {
                        m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters["bilanzgroesse"].Value = Bilanzgröße;
                    }
                    else
                    {
                        m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters["bilanzgroesse"].Value = DBNull.Value;
                    }
                    if (!string.IsNullOrEmpty(Spezifikation))
                    {
                        m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters["spezifikation"].Value = Spezifikation;
                    }
                    else
                    {
                        m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters["spezifikation"].Value = DBNull.Value;
                    }
                    if (!string.IsNullOrEmpty(Bemerkungen))
                    {
                        m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters["bemerkungen"].Value = Bemerkungen;
                    }
                    else
                    {
                        m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters["bemerkungen"].Value = DBNull.Value;
                    }
                    if (!string.IsNullOrEmpty(BeschreibungBasisvariante))
                    {
                        m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters["beschreibung_basisvariante"].Value = BeschreibungBasisvariante;
                    }
                    else
                    {
                        m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters["beschreibung_basisvariante"].Value = DBNull.Value;
                    }
                    // At this point oVariantenquelle holds either an integer source ID or the
                    // original empty value. Parsing its string form turns the ID back into an int
                    // for the parameter.
                    if (!string.IsNullOrEmpty(oVariantenquelle.ToString()))
                    {
                        m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters["datenquelle_basisvariante"].Value = int.Parse(oVariantenquelle.ToString());
                    }
                    else
                    {
                        m_CmdTempMetadatenZeitbezogeneKantenVariablen.Parameters["datenquelle_basisvariante"].Value = DBNull.Value;
                    }
                    // One insert runs per source row, all using the same prepared command with the
                    // parameters set above.
                    m_CmdTempMetadatenZeitbezogeneKantenVariablen.ExecuteNonQuery();
                }
                // ANALYZE refreshes the table statistics after the bulk insert so the database can
                // plan the joins in the update and insert statements against the temp table's new
                // contents.
                OK = EinDB.SQLAktion("ANALYZE t_temp_datenimport_metadaten_zeitbezogene_gsvariablen ");
                if (!OK)
                {
                    AusStatus = EinDB.AusStatus;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The format places the translated subject at {2}, the row counter at {0} and the
                // exception message at {1}. The row counter follows the numbering described where
                // i is initialised.
                AusStatus = string.Format(EinDol.Ueb(EinKontext, "Fehler beim Lesen der {2} in Zeile") + " {0}\n\n{1}", i, ex.Message, EinDol.Ueb(EinKontext, "Metadaten für zeitbezogene Gewässersegmentvariablen"));
                // Any exception from reading cells, creating sources or running the per-row insert
                // aborts the whole transaction.
                EinDB.TransaktionAbbrechen();
                return false;
            }
            // überschreiben bestehender Variablen mit Werten aus temp. Tabelle
            if (EinUeberschreiben)
            {
                // The default form uses UPDATE ... FROM. Each temp row is matched to its variable
                // through the general variable table by name, restricted to art = '13', and to the
                // target row by id_var. Unit, time unit, category and measured quantity texts are
                // looked up in selection-field tables by topic and value. Substance is matched by
                // long name plus group text, and the specification by balance-quantity and
                // specification names. All of these are LEFT JOINs, so a text without a match sets
                // the key column to NULL instead of skipping the variable.
                SQL = $@"
UPDATE 
  kkm_metadaten.t_variablen_kante_zeit 
SET 
  beschreibung = t.beschreibung, 
  kategorie = awfk.schluessel, 
  zeiteinheit = awfze.schluessel, 
  einheit = awfe.schluessel, 
  bemerkungen = t.bemerkungen, 
  familie = t.familie, 
  id_stoff = stoff.id, 
  ergebnis_schreiben = t.ausgabe, 
  id_spezifikation = spez.id_spezifikation, 
  messgroesse = awfm.schluessel, 
  variante_beschreibung = t.beschreibung_basisvariante, 
  id_quelle = t.datenquelle_basisvariante, 
  angelegt_durch_anwender = {(string.IsNullOrEmpty(EinAnwender)? "NULL" : $"'{SYVELIO.Erweiterungen.AlsTextFuerSql(EinAnwender)}'")}, 
  angelegt_durch_institut = {(string.IsNullOrEmpty(EinBereich)? "NULL" : $"'{SYVELIO.Erweiterungen.AlsTextFuerSql(EinBereich)}'")}, 
  angelegt_am = '{DateTime.UtcNow:u}' 
FROM 
  t_temp_datenimport_metadaten_zeitbezogene_gsvariablen t JOIN kkm_metadaten.t_variablen_gesamt vg 
                                                          ON   t.name = vg.name 
                                                               AND vg.art = '13'
                                                          LEFT JOIN metadaten.t_auswahlfelder awfe 
                                                          ON        awfe.thema = '{SYVELIO.Erweiterungen.AlsTextFuerSql(EinDol.Ueb(EinKontext, "Einheit"))}' 
                                                                    AND t.einheit = awfe.wert 
                                                          LEFT JOIN kkm_eingangsdaten.t_auswahlfelder awfze 
                                                          ON        awfze.thema = '{SYVELIO.Erweiterungen.AlsTextFuerSql(EinDol.Ueb(EinKontext, "zeitbezogene Variablen > Zeiteinheit"))}' 
                                                                    AND t.zeiteinheit = awfze.wert 
                                                          LEFT JOIN metadaten.t_auswahlfelder awfk 
                                                          ON        awfk.thema = '{SYVELIO.Erweiterungen.AlsTextFuerSql(EinDol.Ueb(EinKontext, "Raum- und zeitbezogene Variablen > Kategorie"))}' 
                                                                    AND t.kategorie = awfk.wert 
                                                          LEFT JOIN ( 
                                                                     SELECT 
                                                                       sz.id, 
                                                                       sz.stoff_lang, 
                                                                       awfs.wert AS stoffgruppe 
                                                                     FROM 
                                                                       metadaten.t_stoffzuordnung sz JOIN metadaten.t_auswahlfelder awfs 
                                                                                                     ON   sz.stoffgruppe = awfs.schluessel 
                                                                     WHERE 
                                                                       awfs.thema = '{SYVELIO.Erweiterungen.AlsTextFuerSql(EinDol.Ueb(EinKontext, "Metadaten > Stoffe > Stoffgruppe"))}' 
                                                                    ) stoff 
                                                          ON        t.stoff = stoff.stoff_lang 
                                                                    AND t.stoffgruppe = stoff.stoffgruppe 
                                                          LEFT JOIN metadaten.t_auswahlfelder awfm 
                                                          ON        awfm.thema = '{SYVELIO.Erweiterungen.AlsTextFuerSql(EinDol.Ueb(EinKontext, "Metadaten > Messgröße"))}' 
                                                                    AND t.messgroesse = awfm.wert 
                                                          LEFT JOIN ( 
                                                                     SELECT 
                                                                       s.id AS id_spezifikation, 
                                                                       b.bezeichnung AS bilanzgroesse, 
                                                                       s.bezeichnung AS spezifikation 
                                                                     FROM 
                                                                       metadaten.t_bilanzgroessen b JOIN metadaten.t_spezifikationen s 
                                                                                                    ON   b.id = s.id_bilanzgroesse 
                                                                    ) spez 
                                                          ON        t.bilanzgroesse = spez.bilanzgroesse 
                                                                    AND t.spezifikation = spez.spezifikation 
WHERE 
  kkm_metadaten.t_variablen_kante_zeit.id_var = vg.id ";
                // SQLite gets a row-value UPDATE with a correlated subquery instead, with table
                // names in brackets because they contain a dot. The EXISTS clause restricts the
                // update to variables that have a temp row. Without it, the subquery would return
                // no row for every other variable and set all fifteen columns to NULL.
                if (m_DBMS == DBMS.SQLite)
                {
                    SQL = $@"
UPDATE 
  [kkm_metadaten.t_variablen_kante_zeit] 
SET 
  ( familie, beschreibung, kategorie, zeiteinheit, einheit, ergebnis_schreiben, bemerkungen, id_stoff, id_spezifikation, 
    messgroesse, variante_beschreibung, id_quelle, angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) = 
  ( 
    SELECT 
      t.familie, 
      t.beschreibung, 
      awfk.schluessel, 
      awfze.schluessel, 
      awfe.schluessel, 
      t.ausgabe, 
      t.bemerkungen, 
      stoff.id, 
      spez.id_spezifikation, 
      awfm.schluessel, 
      t.beschreibung_basisvariante, 
      t.datenquelle_basisvariante, 
      {(string.IsNullOrEmpty(EinAnwender)? "NULL" : $"'{Erweiterungen.AlsTextFuerSql(EinAnwender)}'")}, 
      {(string.IsNullOrEmpty(EinBereich)? "NULL" : $"'{Erweiterungen.AlsTextFuerSql(EinBereich)}'")}, 
      {$"'{DateTime.UtcNow:u}'"} 
    FROM 
      t_temp_datenimport_metadaten_zeitbezogene_gsvariablen t JOIN [kkm_metadaten.t_variablen_gesamt] vg 
                                                              ON   t.name = vg.name 
                                                                   AND vg.art = '13'
                                                              LEFT JOIN [metadaten.t_auswahlfelder] awfe 
                                                              ON        awfe.thema = '{Erweiterungen.AlsTextFuerSql(EinDol.Ueb(EinKontext, "Einheit"))}' 
                                                                        AND t.einheit = awfe.wert 
                                                              LEFT JOIN [kkm_eingangsdaten.t_auswahlfelder] awfze 
                                                              ON        awfze.thema = '{Erweiterungen.AlsTextFuerSql(EinDol.Ueb(EinKontext, "zeitbezogene Variablen > Zeiteinheit"))}' 
                                                                        AND t.zeiteinheit = awfze.wert 
                                                              LEFT JOIN [metadaten.t_auswahlfelder] awfk 
                                                              ON        awfk.thema = '{Erweiterungen.AlsTextFuerSql(EinDol.Ueb(EinKontext, "Raum- und zeitbezogene Variablen > Kategorie"))}' 
                                                                        AND t.kategorie = awfk.wert 
                                                              LEFT JOIN ( 
                                                                         SELECT 
                                                                           sz.id, 
                                                                           sz.stoff_lang, 
                                                                           awfs.wert AS stoffgruppe 
                                                                         FROM 
                                                                           [metadaten.t_stoffzuordnung] sz JOIN [metadaten.t_auswahlfelder] awfs 
                                                                                                           ON   sz.stoffgruppe = awfs.schluessel 
                                                                         WHERE 
                                                                           awfs.thema = '{Erweiterungen.AlsTextFuerSql(EinDol.Ueb(EinKontext, "Metadaten > Stoffe > Stoffgruppe"))}' 
                                                                        ) stoff 
                                                              ON        t.stoff = stoff.stoff_lang 
                                                                        AND t.stoffgruppe = stoff.stoffgruppe 
                                                              LEFT JOIN [metadaten.t_auswahlfelder] awfm 
                                                              ON        awfm.thema = '{Erweiterungen.AlsTextFuerSql(EinDol.Ueb(EinKontext, "Metadaten > Messgröße"))}' 
                                                                        AND t.messgroesse = awfm.wert 
                                                              LEFT JOIN ( 
                                                                         SELECT 
                                                                           s.id AS id_spezifikation, 
                                                                           b.bezeichnung AS bilanzgroesse, 
                                                                           s.bezeichnung AS spezifikation 
                                                                         FROM 
                                                                           [metadaten.t_bilanzgroessen] b JOIN [metadaten.t_spezifikationen] s 
                                                                                                          ON   b.id = s.id_bilanzgroesse 
                                                                        ) spez 
                                                              ON        t.bilanzgroesse = spez.bilanzgroesse 
                                                                        AND t.spezifikation = spez.spezifikation 
    WHERE 
      [kkm_metadaten.t_variablen_kante_zeit].id_var = vg.id 
  ) 
WHERE 
  EXISTS ( 
          SELECT 
            1 
          FROM 
            t_temp_datenimport_metadaten_zeitbezogene_gsvariablen t JOIN [kkm_metadaten.t_variablen_gesamt] vg 
                                                                    ON   t.name = vg.name 
                                                                         AND vg.art = '13'
          WHERE 
            [kkm_metadaten.t_variablen_kante_zeit].id_var = vg.id 
         ) ";
                }
                // The same call runs whichever form was chosen; the timestamp in both forms is the
                // current UTC time in the "u" pattern, yyyy-MM-dd HH:mm:ssZ.
                OK = EinDB.SQLAktion(SQL);
                if (!OK)
                {
                    AusStatus = EinDB.AusStatus;
                    EinDB.TransaktionAbbrechen();
                    return false;
                }
                // The number of rows touched by the update is kept separately from the insert
                // count stored at the end.
                m_nMetadatenZeitbezogeneGewaesserkantenVariablenAktualisiert = EinDB.DatensaetzeBetroffen;
            }
            // Einträge in Gesamt-Variablen-Tabelle
            OK = ErzeugeEintragInGesamtVariablenTabelle("t_temp_datenimport_metadaten_zeitbezogene_gsvariablen", VariablenArt.KantenZeitbezogen);
            // This failure returns without setting AusStatus or calling TransaktionAbbrechen in
            // this method.
            if (!OK)
            {
                return false;
            }
            // Variablen-Tabelle in Variablentabelle einfügen
            SQL = $@"
INSERT INTO {(m_DBMS == DBMS.SQLite ? '"' : string.Empty)}kkm_metadaten.t_variablen_kante_zeit{(m_DBMS == DBMS.SQLite ? '"' : string.Empty)} 
  ( id_var, name, familie, beschreibung, zeiteinheit, einheit, kategorie, ergebnis_schreiben, bemerkungen, id_stoff, 
    id_spezifikation, messgroesse, variante_beschreibung, id_quelle, angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) 
SELECT 
  vg.id, 
  t.name, 
  t.familie, 
  t.beschreibung, 
  awfze.schluessel, 
  awfe.schluessel, 
  awfk.schluessel, 
  t.ausgabe, 
  t.bemerkungen, 
  stoff.id, 
  spez.id_spezifikation, 
  awfm.schluessel, 
  t.beschreibung_basisvariante, 
  t.datenquelle_basisvariante, 
  {(string.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{SYVELIO.Erweiterungen.AlsTextFuerSql(EinAnwender)}'")}, 
  {(string.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{SYVELIO.Erweiterungen.AlsTextFuerSql(EinBereich)}'")}, 
  {$"'{DateTime.UtcNow:u}'"} 
FROM 
  t_temp_datenimport_metadaten_zeitbezogene_gsvariablen t JOIN {(m_DBMS == DBMS.SQLite ? '"' : string.Empty)}kkm_metadaten.t_variablen_gesamt{(m_DBMS == DBMS.SQLite ? '"' : string.Empty)} vg 
                                                          ON   t.name = vg.name 
                                                               AND vg.art = '13'
                                                          LEFT JOIN {(m_DBMS == DBMS.SQLite ? '"' : string.Empty)}metadaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? '"' : string.Empty)} awfe 
                                                          ON        awfe.thema = '{SYVELIO.Erweiterungen.AlsTextFuerSql(EinDol.Ueb(EinKontext, "Einheit"))}' 
                                                                    AND t.einheit = awfe.wert 
                                                          LEFT JOIN {(m_DBMS == DBMS.SQLite ? '"' : string.Empty)}kkm_eingangsdaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? '"' : string.Empty)} awfze 
                                                          ON        awfze.thema = '{SYVELIO.Erweiterungen.AlsTextFuerSql(EinDol.Ueb(EinKontext, "zeitbezogene Variablen > Zeiteinheit"))}' 
                                                                    AND t.zeiteinheit = awfze.wert 
                                                          LEFT JOIN {(m_DBMS == DBMS.SQLite ? '"' : string.Empty)}metadaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? '"' : string.Empty)} awfk 
                                                          ON        awfk.thema = '{SYVELIO.Erweiterungen.AlsTextFuerSql(EinDol.Ueb(EinKontext, "Raum- und zeitbezogene Variablen > Kategorie"))}' 
                                                                    AND t.kategorie = awfk.wert 
                                                          LEFT JOIN ( 
                                                                      SELECT 
                                                                        sz.id, 
                                                                        sz.stoff_lang, 
                                                                        awfs.wert AS stoffgruppe 
                                                                      FROM 
                                                                        {(m_DBMS == DBMS.SQLite ? '"' : string.Empty)}metadaten.t_stoffzuordnung{(m_DBMS == DBMS.SQLite ? '"' : string.Empty)} sz JOIN {(m_DBMS == DBMS.SQLite ? '"' : string.Empty)}metadaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? '"' : string.Empty)} awfs 
                                                                                                            ON   sz.stoffgruppe = awfs.schluessel 
                                                                      WHERE 
                                                                        awfs.thema = '{SYVELIO.Erweiterungen.AlsTextFuerSql(EinDol.Ueb(EinKontext, "Metadaten > Stoffe > Stoffgruppe"))}' 
                                                                    ) stoff 
                                                          ON        t.stoff = stoff.stoff_lang 
                                                                    AND t.stoffgruppe = stoff.stoffgruppe 
                                                          LEFT JOIN {(m_DBMS == DBMS.SQLite ? '"' : string.Empty)}metadaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? '"' : string.Empty)} awfm 
                                                          ON        awfm.thema = '{SYVELIO.Erweiterungen.AlsTextFuerSql(EinDol.Ueb(EinKontext, "Metadaten > Messgröße"))}' 
                                                                    AND t.messgroesse = awfm.wert 
                                                          LEFT JOIN ( 
                                                                     SELECT 
                                                                       s.id AS id_spezifikation, 
                                                                       b.bezeichnung AS bilanzgroesse, 
                                                                       s.bezeichnung AS spezifikation 
                                                                     FROM 
                                                                       {(m_DBMS == DBMS.SQLite ? '"' : string.Empty)}metadaten.t_bilanzgroessen{(m_DBMS == DBMS.SQLite ? '"' : string.Empty)} b JOIN {(m_DBMS == DBMS.SQLite ? '"' : string.Empty)}metadaten.t_spezifikationen{(m_DBMS == DBMS.SQLite ? '"' : string.Empty)} s 
                                                                                                          ON   b.id = s.id_bilanzgroesse 
                                                                    ) spez 
                                                          ON        t.bilanzgroesse = spez.bilanzgroesse 
                                                                    AND t.spezifikation = spez.spezifikation 
WHERE 
  NOT EXISTS ( 
              SELECT 
                1 
              FROM 
                {(m_DBMS == DBMS.SQLite ? '"' : string.Empty)}kkm_metadaten.t_variablen_kante_zeit{(m_DBMS == DBMS.SQLite ? '"' : string.Empty)} v 
              WHERE 
                t.name = v.name 
             ) ";
            // A failed insert aborts the transaction, which also discards the update and the
            // general-variable entries made earlier in this run.
            OK = EinDB.SQLAktion(SQL);
            if (!OK)
            {
                AusStatus = EinDB.AusStatus;
                EinDB.TransaktionAbbrechen();
                return false;
            }
            // The pending count is overwritten with the number of inserted rows. A later call
            // therefore returns at the zero check straight away when this run inserted nothing.
            m_nMetadatenZeitbezogeneGewaesserkantenVariablen = EinDB.DatensaetzeBetroffen;
            return true;
        }
        #endregion
    }
}
