/*
 * Imports metadata for model constants from a CSV file or an Excel sheet and merges it into the
 * model-constant metadata table. The file's columns are read into a dictionary of column lists,
 * and each row is then written through a prepared command into a temporary table, with data-source
 * names turned into ids on the way. If overwriting is enabled, existing constants matched by name
 * are updated from the temporary table. New variable entries are then created, and constants not
 * yet present are inserted. Status text goes to AusStatus, and the two counter fields are left
 * holding the updated and inserted row counts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using SYVELIO;
using System.Windows.Forms;
using System.Data.Common;
using System.Data.OleDb;
#region [ SYVELIO ]
using Npgsql;
using log4net;
#endregion


namespace MoRE
{
  /// <summary>
  /// Klasse für den Import von Messergebnissen aus einer Excel- bzw. CSV-Datei
  /// </summary>
  public partial class DatenImport : IDisposable
  {
    #region [ Modellkonstanten ]
    private bool ImportMetadatenModellkonstanten()
    {
      // A count of zero means the file has no metadata of this kind, so the method reports success
      // and the caller's import goes on.
      if (m_nMetadatenModellkonstanten == 0)
      {
        //keine Metadaten, gleich weiter
        return true;
      }

      // One result flag is reused for every step below, and each step is checked before the next
      // one runs.
      bool bOk = false;

      // leere ggf. Tabelle
      if (this.m_DBMS == DBMS.PostgreSQL)
      {
        // Only PostgreSQL empties the temporary table here. Otherwise rows left from an earlier
        // import would be merged again by the UPDATE and INSERT below.
        bOk = this.EinDB.SQLAktion("DELETE FROM t_temp_datenimport_metadaten_modellkonstanten ", FehlerArten.Ok);
        if (bOk == false)
        {
          // The database layer's error text is copied so that the caller sees why the delete
          // failed.
          AusStatus = EinDB.AusStatus;
          return false;
        }
      }

      // besorge sortierte Liste der in der Datei enthaltenen Metadatenfelder
      Dictionary<string, List<string>> dicDateiInhalt = GibDictionaryFuerMetadatenimport(VariablenArt.Modellkonstante, m_nMetadatenModellkonstanten);
      // Holds the Excel query first, and later the UPDATE and INSERT statements.
      string Sql = string.Empty;

      // Both readers fill dicDateiInhalt column by column, so index k in each list belongs to the
      // same file row, which the loop below relies on.
      if (_istCsvImport)            // Import aus einer CSV-Datei
      {
        // The CSV reader gets the import file path and fills the lists of the prepared dictionary.
        bOk = LiesCsvDatei(_importDatei, dicDateiInhalt);
      }
      else
      {
        // lies das Tabellenblatt der Excel-Datei
        Sql = string.Format(@"
SELECT 
  {2} 
FROM 
  `{0}$` 
WHERE 
  `{1}` IS NOT NULL ",
      this.EinDol.Ueb(this.EinKontext, "Meta Modellkonstanten"),
      this.EinDol.Ueb(this.EinKontext, "Name"),
      string.Join(",\n  ", dicDateiInhalt.Keys.Select(k => "`" + k + "`")));
        // The query reads only the columns named by the dictionary keys, from the sheet named by
        // the translated "Meta Modellkonstanten", and skips rows with an empty Name cell. For keys
        // Name and Familie it reads "SELECT `Name`, `Familie` FROM `Meta Modellkonstanten$` WHERE
        // `Name` IS NOT NULL", taking the translations as equal to the keys.
        bOk = LiesExcelTabellenblatt(Sql, dicDateiInhalt);
      }

      // A failed read stops the import before anything is written to the temporary table.
      if (bOk == false)
      {
        return false;
      }

      // The counter starts at 1 and is raised before each row, so the first data row is reported
      // as row 2, one past the header line.
      int nZeile = 1;
      try
      {
        // für DsDatenquelle
        Dictionary<string, int> diQuellen = GibVorhandeneQuellen();

        // parse die einzelnen Zeilen
        for (int k = 0; k < dicDateiInhalt.Values.First().Count; k++)
        {
          // Raised first, so that an exception anywhere in this row's body reports the current row
          // number.
          nZeile++;
          // The abort flag is checked once per row. An abort rolls back the open transaction and
          // stops without writing further rows.
          if (AusAbbruch == true)
          {
            AusStatus = EinDol.Ueb(EinKontext, "Import durch Anwender abgebrochen!");
            // tue nichts mehr weiter
            this.EinDB.TransaktionAbbrechen();
            return false;
          }

          // Advances the bar on every second row only (nZeile 2, 4, 6 …). DoEvents lets pending UI
          // events run between rows.
          if (EinProgressBar != null && nZeile % 2 == 0)
          {
            // One step is added for every two rows read.
            EinProgressBar.Increment(1);
            Application.DoEvents();
          }

          // Column keys are the translated header texts. A missing column makes the dictionary
          // indexer throw, and the catch below reports that with the row number.
          string Name = dicDateiInhalt[this.EinDol.Ueb(this.EinKontext, "Name")][k];
          string Familie = dicDateiInhalt[this.EinDol.Ueb(this.EinKontext, "Familie")][k];
          string Stoffgruppe = dicDateiInhalt[this.EinDol.Ueb(this.EinKontext, "Stoffgruppe")][k];
          string Stoff = dicDateiInhalt[this.EinDol.Ueb(this.EinKontext, "Stoff")][k];
          string Beschreibung = dicDateiInhalt[this.EinDol.Ueb(this.EinKontext, "Beschreibung")][k];
          string Einheit = dicDateiInhalt[this.EinDol.Ueb(this.EinKontext, "Einheit")][k];
          string Messgroesse = dicDateiInhalt[this.EinDol.Ueb(this.EinKontext, "Messgröße")][k];
          string Bemerkung = dicDateiInhalt[this.EinDol.Ueb(this.EinKontext, "Bemerkungen")][k];
          string BeschreibungBasis = dicDateiInhalt[this.EinDol.Ueb(this.EinKontext, "Beschreibung Basisvariante")][k];
          // Declared as object because it first holds the source name from the file and is then
          // replaced by its integer id.
          object DsDatenquelle = dicDateiInhalt[this.EinDol.Ueb(this.EinKontext, "Datenquelle Basisvariante")][k];
          // An empty source cell is left as an empty string, which becomes NULL when the parameter
          // is set.
          if (!string.IsNullOrEmpty(DsDatenquelle.ToString()))
          {
            // diQuellen maps known source names to ids. Ids created during this import are added
            // too, so a name repeated in later rows reuses the same new id instead of creating
            // another source.
            if (diQuellen.ContainsKey(DsDatenquelle.ToString()))
            {
              DsDatenquelle = diQuellen[DsDatenquelle.ToString()];
            }
            else
            {
              // neue Datenquelle erzeugen
              var d_id = ErzeugeQuellenEintrag(DsDatenquelle.ToString());
              // An id of -1 signals that the new source could not be created. The transaction is
              // then rolled back and the import stops.
              if (d_id == -1)
              {
                // The message names the source value that failed.
                this.EinDB.AusStatus = string.Format(this.EinDol.Ueb(this.EinKontext, "Fehler beim Erzeugen einer neuen Datenquelle für Wert") + " {0}", DsDatenquelle);
                this.EinDB.TransaktionAbbrechen();
                return false;
              }

              // Cached so that later rows with the same name find it in the branch above.
              diQuellen.Add(DsDatenquelle.ToString(), d_id);
              DsDatenquelle = d_id;
            }
          }

          // Parameter setzen
          this.m_CmdTempMetadatenModellkonstanten.Parameters["name"].Value = Name;

          // Each empty text field is stored as DBNull, so the temporary table gets NULL rather
          // than an empty string, and the lookup joins below find no match for it.
          if (!string.IsNullOrEmpty(Familie))
          {
            this.m_CmdTempMetadatenModellkonstanten.Parameters["familie"].Value = Familie;
          }
          else
          {
            this.m_CmdTempMetadatenModellkonstanten.Parameters["familie"].Value = DBNull.Value;
          }
          if (!string.IsNullOrEmpty(Stoffgruppe))
          {
            this.m_CmdTempMetadatenModellkonstanten.Parameters["stoffgruppe"].Value = Stoffgruppe;
          }
          else
          {
            this.m_CmdTempMetadatenModellkonstanten.Parameters["stoffgruppe"].Value = DBNull.Value;
          }
          if (!string.IsNullOrEmpty(Stoff))
          {
            this.m_CmdTempMetadatenModellkonstanten.Parameters["stoff"].Value = Stoff;
          }
          else
          {
            this.m_CmdTempMetadatenModellkonstanten.Parameters["stoff"].Value = DBNull.Value;
          }
          if (!string.IsNullOrEmpty(Beschreibung))
          {
            this.m_CmdTempMetadatenModellkonstanten.Parameters["beschreibung"].Value = Beschreibung;
          }
          else
          {
            this.m_CmdTempMetadatenModellkonstanten.Parameters["beschreibung"].Value = DBNull.Value;
          }
          if (!string.IsNullOrEmpty(Einheit))
          {
            this.m_CmdTempMetadatenModellkonstanten.Parameters["einheit"].Value = Einheit;
          }
          else
          {
            this.m_CmdTempMetadatenModellkonstanten.Parameters["einheit"].Value = DBNull.Value;
          }
          if (!string.IsNullOrEmpty(Messgroesse))
          {
            this.m_CmdTempMetadatenModellkonstanten.Parameters["messgroesse"].Value = Messgroesse;
          }
          else
          {
            this.m_CmdTempMetadatenModellkonstanten.Parameters["messgroesse"].Value = DBNull.Value;
          }
          if (!string.IsNullOrEmpty(Bemerkung))
          {
            this.m_CmdTempMetadatenModellkonstanten.Parameters["bemerkungen"].Value = Bemerkung;
          }
          else
          {
            this.m_CmdTempMetadatenModellkonstanten.Parameters["bemerkungen"].Value = DBNull.Value;
          }
          if (!string.IsNullOrEmpty(BeschreibungBasis))
          {
            this.m_CmdTempMetadatenModellkonstanten.Parameters["beschreibung_basisvariante"].Value = BeschreibungBasis;
          }
          else
          {
            this.m_CmdTempMetadatenModellkonstanten.Parameters["beschreibung_basisvariante"].Value = DBNull.Value;
          }

          // By now a non-empty value holds the resolved id, so ToString and int.Parse only turn it
          // back into an int. For example, id 7 becomes "7" and then 7.
          if (!string.IsNullOrEmpty(DsDatenquelle.ToString()))
          {
            this.m_CmdTempMetadatenModellkonstanten.Parameters["datenquelle_basisvariante"].Value = int.Parse(DsDatenquelle.ToString());
          }
          else
          {
            this.m_CmdTempMetadatenModellkonstanten.Parameters["datenquelle_basisvariante"].Value = DBNull.Value;
          }

          // schreibe in DB
          this.m_CmdTempMetadatenModellkonstanten.ExecuteNonQuery();
        }

        //ANALYZE! bei temp. Tabelle
        bOk = EinDB.SQLAktion("ANALYZE t_temp_datenimport_metadaten_modellkonstanten ");
        // A failing ANALYZE stops the import before any data is merged.
        if (bOk == false)
        {
          AusStatus = EinDB.AusStatus;
          return false;
        }

      }
      catch (Exception ex)
      {
        // In the translated text, {2} becomes the translated "Metadaten für Modellkonstanten", {0}
        // the row number and {1} the exception message.
        AusStatus = String.Format(this.EinDol.Ueb(this.EinKontext, "Fehler beim Lesen der {2} in Zeile") + " {0}" + "\n\n{1}", nZeile, ex.Message, this.EinDol.Ueb(this.EinKontext, "Metadaten für Modellkonstanten"));
        this.EinDB.TransaktionAbbrechen();
        return false;
      }

      // Existing constants are updated only when overwriting is enabled. A temporary row is
      // matched to a variable in t_variablen_gesamt by name and art, and then to the constant
      // through id_var. Placeholder 6 adds the kkm_ table prefix and 7 the _deutsch column suffix,
      // which applies only outside KKM. Placeholder 8 picks art '11' or '1'. Unit and measured
      // quantity are turned from display text into keys through t_auswahlfelder by topic, and the
      // substance is found by name plus group. Because these are LEFT JOINs, an unknown value
      // writes NULL instead of skipping the row. The timestamp is UTC in the "yyyy-MM-dd
      // HH:mm:ssZ" pattern.
      if (EinUeberschreiben == true)
      {
        // aktualisiere die Metadaten
        Sql = string.Format(@"
UPDATE 
  {6}metadaten.t_modellkonstanten 
SET 
  beschreibung{7} = t.beschreibung, 
  einheit = awfe.schluessel, 
  bemerkungen = t.bemerkungen, 
  id_stoff = stoff.id, 
  familie = t.familie, 
  variante_beschreibung = t.beschreibung_basisvariante, 
  messgroesse = awfm.schluessel, 
  id_quelle = t.datenquelle_basisvariante, 
  angelegt_durch_anwender = {3}, 
  angelegt_durch_institut = {4}, 
  angelegt_am = {5} 
FROM 
  t_temp_datenimport_metadaten_modellkonstanten t JOIN {6}metadaten.t_variablen_gesamt vg 
                                                  ON   t.name = vg.name 
                                                       AND vg.art = {8}
                                                  LEFT JOIN metadaten.t_auswahlfelder awfe 
                                                  ON        awfe.thema = '{0}' 
                                                            AND t.einheit = awfe.wert 
                                                  LEFT JOIN ( 
                                                             SELECT 
                                                               sz.id, 
                                                               sz.stoff_lang, 
                                                               awfs.wert AS stoffgruppe 
                                                             FROM 
                                                               metadaten.t_stoffzuordnung sz JOIN metadaten.t_auswahlfelder awfs 
                                                                                             ON   sz.stoffgruppe = awfs.schluessel 
                                                             WHERE 
                                                               awfs.thema = '{1}' 
                                                            ) stoff 
                                                  ON        t.stoff = stoff.stoff_lang 
                                                            AND t.stoffgruppe = stoff.stoffgruppe 
                                                  LEFT JOIN metadaten.t_auswahlfelder awfm 
                                                  ON        awfm.thema = '{2}' 
                                                            AND t.messgroesse = awfm.wert 
WHERE 
  {6}metadaten.t_modellkonstanten.id_var = vg.id ",
          this.EinDol.Ueb(this.EinKontext, "Einheit").AlsTextFuerSql(),
          this.EinDol.Ueb(this.EinKontext, "Metadaten > Stoffe > Stoffgruppe").AlsTextFuerSql(),
          this.EinDol.Ueb(this.EinKontext, "Metadaten > Messgröße").AlsTextFuerSql(),
          string.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'",
          string.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'",
          $"'{DateTime.UtcNow:u}'",
          _istImportFuerKKM ? "kkm_" : string.Empty,
          _istImportFuerKKM ? string.Empty : "_deutsch",
          _istImportFuerKKM ? "'11'" : "'1'");
        
        // SQLite gets its own statement. The bracketed names keep "metadaten.t_…" as a single
        // table name, and a correlated subquery supplies the new values for each row. The EXISTS
        // filter limits the update to constants that have a matching temporary row. Without it,
        // every other row would be set to the NULLs the empty subquery returns.
        if (m_DBMS == DBMS.SQLite)
        {
          Sql = string.Format(@"
UPDATE 
  [{6}metadaten.t_modellkonstanten] 
SET 
  ( beschreibung{7}, einheit, bemerkungen, id_stoff, familie, variante_beschreibung, 
    messgroesse, id_quelle, angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) = 
  ( 
    SELECT 
      t.beschreibung, 
      awfe.schluessel, 
      t.bemerkungen, 
      stoff.id, 
      t.familie, 
      t.beschreibung_basisvariante, 
      awfm.schluessel, 
      t.datenquelle_basisvariante, 
      {3}, 
      {4}, 
      {5} 
    FROM 
      t_temp_datenimport_metadaten_modellkonstanten t JOIN [{6}metadaten.t_variablen_gesamt] vg 
                                                      ON   t.name = vg.name 
                                                           AND vg.art = {8}
                                                      LEFT JOIN [metadaten.t_auswahlfelder] awfe 
                                                      ON        awfe.thema = '{0}' 
                                                                AND t.einheit = awfe.wert 
                                                      LEFT JOIN ( 
                                                                 SELECT 
                                                                   sz.id, 
                                                                   sz.stoff_lang, 
                                                                   awfs.wert AS stoffgruppe 
                                                                 FROM 
                                                                   [metadaten.t_stoffzuordnung] sz JOIN [metadaten.t_auswahlfelder] awfs 
                                                                                                   ON   sz.stoffgruppe = awfs.schluessel 
                                                                 WHERE 
                                                                   awfs.thema = '{1}' 
                                                                ) stoff 
                                                      ON        t.stoff = stoff.stoff_lang 
                                                                AND t.stoffgruppe = stoff.stoffgruppe 
                                                      LEFT JOIN [metadaten.t_auswahlfelder] awfm 
                                                      ON        awfm.thema = '{2}' 
                                                                AND t.messgroesse = awfm.wert 
    WHERE 
      [{6}metadaten.t_modellkonstanten].id_var = vg.id 
  )
WHERE 
  EXISTS ( 
          SELECT 
            1 
          FROM 
            t_temp_datenimport_metadaten_modellkonstanten t JOIN [{6}metadaten.t_variablen_gesamt] vg 
                                                            ON   t.name = vg.name
                                                                 AND vg.art = {8}
          WHERE 
            [{6}metadaten.t_modellkonstanten].id_var = vg.id 
         ) ", 
            this.EinDol.Ueb(this.EinKontext, "Einheit").AlsTextFuerSql(),
            this.EinDol.Ueb(this.EinKontext, "Metadaten > Stoffe > Stoffgruppe").AlsTextFuerSql(),
            this.EinDol.Ueb(this.EinKontext, "Metadaten > Messgröße").AlsTextFuerSql(),
            string.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'",
            string.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'",
            $"'{DateTime.UtcNow:u}'",
            _istImportFuerKKM ? "kkm_" : string.Empty,
            _istImportFuerKKM ? string.Empty : "_deutsch",
            _istImportFuerKKM ? "'11'" : "'1'");
        }

        // Runs whichever UPDATE was built. A failure rolls back the transaction.
        bOk = this.EinDB.SQLAktion(Sql);
        if (bOk == false)
        {
          AusStatus = this.EinDB.AusStatus;
          this.EinDB.TransaktionAbbrechen();
          return false;
        }
        // Keeps the number of constants changed by the UPDATE for the caller.
        this.m_nMetadatenModellkonstantenAktualisiert = this.EinDB.DatensaetzeBetroffen;
      }

      // neue Variablen in metadaten.t_variablen_gesamt anlegen
      bOk = ErzeugeEintragInGesamtVariablenTabelle("t_temp_datenimport_metadaten_modellkonstanten", _istImportFuerKKM ? VariablenArt.ModellkonstanteKKM : VariablenArt.Modellkonstante);
      // Variable entries must exist before the INSERT below, because its inner join on
      // t_variablen_gesamt supplies id_var. A name without an entry there would not be inserted.
      if (bOk == false)
      {
        return false;
      }

      // Placeholder 0 is a double quote for SQLite, which keeps each dotted name as one
      // identifier. It is empty otherwise, so "metadaten." acts as a schema name. The other
      // placeholders match the UPDATE, shifted up by one. NOT EXISTS skips every name already in
      // the target table, so existing constants keep their values unless the UPDATE above changed
      // them.
      Sql = String.Format(@"
INSERT INTO {0}{7}metadaten.t_modellkonstanten{0} 
  ( id_var, name, beschreibung{8}, einheit, bemerkungen, id_stoff, familie, 
    variante_beschreibung, messgroesse, id_quelle, 
    angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) 
SELECT 
  vg.id, 
  t.name, 
  t.beschreibung, 
  awfe.schluessel, 
  t.bemerkungen, 
  stoff.id, 
  t.familie, 
  t.beschreibung_basisvariante, 
  awfm.schluessel, 
  t.datenquelle_basisvariante, 
  {4}, 
  {5}, 
  {6} 
FROM 
  t_temp_datenimport_metadaten_modellkonstanten t JOIN {0}{7}metadaten.t_variablen_gesamt{0} vg 
                                                  ON   t.name = vg.name 
                                                       AND vg.art = {9}
                                                  LEFT JOIN {0}metadaten.t_auswahlfelder{0} awfe 
                                                  ON        awfe.thema = '{1}' 
                                                            AND t.einheit = awfe.wert 
                                                  LEFT JOIN ( 
                                                              SELECT 
                                                                sz.id, 
                                                                sz.stoff_lang, 
                                                                awfs.wert AS stoffgruppe 
                                                              FROM 
                                                                {0}metadaten.t_stoffzuordnung{0} sz JOIN {0}metadaten.t_auswahlfelder{0} awfs 
                                                                                                    ON   sz.stoffgruppe = awfs.schluessel 
                                                              WHERE 
                                                                awfs.thema = '{2}' 
                                                            ) stoff 
                                                  ON        t.stoff = stoff.stoff_lang 
                                                            AND t.stoffgruppe = stoff.stoffgruppe 
                                                  LEFT JOIN {0}metadaten.t_auswahlfelder{0} awfm 
                                                  ON        awfm.thema = '{3}' 
                                                            AND t.messgroesse = awfm.wert 
WHERE 
  NOT EXISTS ( 
              SELECT 
                1 
              FROM 
                {0}{7}metadaten.t_modellkonstanten{0} z 
              WHERE 
                t.name = z.name 
             ) ",
          this.m_DBMS == DBMS.SQLite ? "\"" : string.Empty,
          this.EinDol.Ueb(this.EinKontext, "Einheit").AlsTextFuerSql(),
          this.EinDol.Ueb(this.EinKontext, "Metadaten > Stoffe > Stoffgruppe").AlsTextFuerSql(),
          this.EinDol.Ueb(this.EinKontext, "Metadaten > Messgröße").AlsTextFuerSql(),
          string.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'",
          string.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'",
          $"'{DateTime.UtcNow:u}'",
          _istImportFuerKKM ? "kkm_" : string.Empty,
          _istImportFuerKKM ? string.Empty : "_deutsch",
          _istImportFuerKKM ? "'11'" : "'1'");
        // A failed INSERT rolls back the transaction and passes on the database message.
        bOk = this.EinDB.SQLAktion(Sql);
        if (bOk == false)
        {
          AusStatus = this.EinDB.AusStatus;
          this.EinDB.TransaktionAbbrechen();
          return false;
        }

        // Reuses the field read at the start: from here on it holds the number of newly inserted
        // constants, not the number of metadata fields.
        this.m_nMetadatenModellkonstanten = this.EinDB.DatensaetzeBetroffen;

      // Nothing is committed here; on success the open transaction is left to the caller.
      return true;
    }
    #endregion
  }
}
