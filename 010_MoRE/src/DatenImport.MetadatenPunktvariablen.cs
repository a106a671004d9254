/*
 * Reads metadata for point-source variables from a CSV file or an Excel worksheet, stages it row
 * by row in t_temp_datenimport_metadaten_punktvariablen, and then merges the staged rows into
 * metadaten.t_variablen_punkt. Each source row passes through a data-source lookup, which turns
 * source names into IDs and creates missing ones. Its values are then bound to the prepared
 * command m_CmdTempMetadatenPunktbezogeneVariablen and inserted into the staging table. If
 * EinUeberschreiben is set, existing target rows are updated from the staging table, with a
 * separate statement form for SQLite. Rows whose name is not yet in the target are then inserted.
 * Failures set AusStatus and return false, and most of them also cancel the running transaction
 * through EinDB.TransaktionAbbrechen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Npgsql;
using SYVELIO;

namespace MoRE
{
  public partial class DatenImport : IDisposable
  {
    /// <summary>
    /// Returns true when there is nothing to import or all steps succeed.
    /// m_nMetadatenPunktbezogeneVariablen is read as the expected number of source rows and is
    /// overwritten at the end with the number of inserted rows.
    /// </summary>
    private bool ImportMetadatenPunktvariablen()
    {
      // A count of zero means there are no point-variable metadata, so the method succeeds without
      // touching the database.
      if (m_nMetadatenPunktbezogeneVariablen == 0) return true;

      bool erg;
      if (m_DBMS == DBMS.SQLite)
      { // SQLite unterstützt nur eine Transaktion gleichzeitig; es muss also erstmal die Tabelle geleert werden, bevor weitergemacht werden kann
        // Only the SQLite path clears the staging table at this point; a failure here is reported
        // through the status of EinDB.
        erg = EinDB.SQLAktion("DELETE FROM t_temp_datenimport_metadaten_punktvariablen ",
          FehlerArten.Technisch);
        if (!erg)
        {
          AusStatus = EinDB.AusStatus;
          return false;
        }
      }

      // The result maps each column header to a list of cell values, one entry per row, and all
      // lists are indexed in parallel by the row number i used below.
      Dictionary<string, List<String>> quelle = GibDictionaryFuerMetadatenimport(VariablenArt.Punktbezogen, m_nMetadatenPunktbezogeneVariablen);

      string mySql = string.Empty;
      // CSV and Excel readers fill the same dictionary, so everything after this branch is
      // independent of the source format.
      if (_istCsvImport)
      {
        erg = LiesCsvDatei(_importDatei, quelle);
      }
      else
      {
        // Every dictionary key becomes a backtick-quoted column. The table is the worksheet whose
        // translated name is followed by $, the OLE DB form for addressing an Excel sheet. Rows
        // with an empty name cell are filtered out.
        mySql = $@"
SELECT 
  {String.Join(",\n  ", quelle.Keys.Select(k => { return "`" + k + "`"; }))} 
FROM 
  `{EinDol.Ueb(EinKontext, "Meta Punktquellen-Variablen")}$` 
WHERE 
  `{EinDol.Ueb(EinKontext, "Name")}` IS NOT NULL ";
        erg = LiesExcelTabellenblatt(mySql, quelle);
      }
      // A read failure ends the import before any row is staged.
      if (!erg) return false;

      // prog is incremented before each row, so for row i it equals i + 2: the first row reports 2
      // in the error message and the tenth row reports 11.
      int prog = 1;
      try
      {
        // Maps data-source names to their database IDs. New sources are added during the loop, so
        // a name that appears in several rows is created only once.
        Dictionary<string, int> vorhandeneQuellen = GibVorhandeneQuellen();

        // The row count comes from the first column list. An empty dictionary makes First() throw,
        // and the catch below turns that into a status message.
        for (int i = 0; i < quelle.Values.First().Count; i++)
        {
          prog++;
          // Cancellation is checked once per row, and the transaction is rolled back so no partial
          // staging remains.
          if (this.AusAbbruch)
          {
            AusStatus = EinDol.Ueb(EinKontext, "Import durch Anwender abgebrochen!");
            EinDB.TransaktionAbbrechen();
            return false;
          }
          // Because prog is even for rows 0, 2, 4 and so on, the progress bar advances once for
          // every two rows.
          if ((EinProgressBar != null) && (prog % 2 == 0))
          {
            EinProgressBar.Increment(1);
            // Lets the window process pending messages while this loop runs on the UI thread.
            Application.DoEvents();
          }

          // Columns are looked up by their translated header text, so these keys must match those
          // produced by GibDictionaryFuerMetadatenimport. A missing key throws and is reported by
          // the catch below.
          string name = quelle[EinDol.Ueb(EinKontext, "Name")][i];
          string familie = quelle[EinDol.Ueb(EinKontext, "Familie")][i];
          string punktquellentyp = quelle[EinDol.Ueb(EinKontext, "Punktquellentyp")][i];
          string stoffgruppe = quelle[EinDol.Ueb(EinKontext, "Stoffgruppe")][i];
          string stoff = quelle[EinDol.Ueb(EinKontext, "Stoff")][i];
          string beschreibung = quelle[EinDol.Ueb(EinKontext, "Beschreibung")][i];
          string einheit = quelle[EinDol.Ueb(EinKontext, "Einheit")][i];
          string messgroesse = quelle[EinDol.Ueb(EinKontext, "Messgröße")][i];
          string bemerkung = quelle[EinDol.Ueb(EinKontext, "Bemerkungen")][i];
          string varianteBezeichnung = quelle[EinDol.Ueb(EinKontext, "Beschreibung Basisvariante")][i];
          // Held as object because it starts as the source name text and is replaced by the
          // integer ID when a name is given.
          object varianteQuelle = quelle[EinDol.Ueb(EinKontext, "Datenquelle Basisvariante")][i];

          // An empty source stays empty and later becomes DBNull in the staging row.
          if (!string.IsNullOrEmpty(varianteQuelle.ToString()))
          { // jeden Wert für Datenquelle durchgehen
            if (vorhandeneQuellen.ContainsKey(varianteQuelle.ToString()))
            { // Wert für Datenquelle gibt es bereits in der DB, verwende vorhandenen ID
              varianteQuelle = vorhandeneQuellen[varianteQuelle.ToString()];
            }
            else
            { // Wert für Datenquelle gibt es noch nicht in der DB
              // A return value of -1 signals that no new data-source entry could be created.
              int iQuelle = ErzeugeQuellenEintrag(varianteQuelle.ToString());
              if (iQuelle == -1)
              {
                EinDB.AusStatus = String.Format(EinDol.Ueb(EinKontext, "Fehler beim Erzeugen einer neuen Datenquelle für Wert") + " {0}", varianteQuelle);
                EinDB.TransaktionAbbrechen();
                return false;
              }

              // Caching the new ID keeps later rows with the same source name from creating a
              // second entry.
              vorhandeneQuellen.Add(varianteQuelle.ToString(), iQuelle);
              varianteQuelle = iQuelle;
            }
          }

          // The name is bound as read. Every other column below maps null or empty text to DBNull,
          // so blank cells are stored as SQL NULL rather than as empty strings.
          m_CmdTempMetadatenPunktbezogeneVariablen.Parameters["name"].Value = name;
          if (!string.IsNullOrEmpty(familie))
            m_CmdTempMetadatenPunktbezogeneVariablen.Parameters["familie"].Value = familie;
          else
            m_CmdTempMetadatenPunktbezogeneVariablen.Parameters["familie"].Value = DBNull.Value;
          if (!string.IsNullOrEmpty(punktquellentyp))
            m_CmdTempMetadatenPunktbezogeneVariablen.Parameters["punktquellentyp"].Value = punktquellentyp;
          else
            m_CmdTempMetadatenPunktbezogeneVariablen.Parameters["punktquellentyp"].Value = DBNull.Value;
          if (!string.IsNullOrEmpty(stoffgruppe))
            m_CmdTempMetadatenPunktbezogeneVariablen.Parameters["stoffgruppe"].Value = stoffgruppe;
          else
            m_CmdTempMetadatenPunktbezogeneVariablen.Parameters["stoffgruppe"].Value = DBNull.Value;
          if (!string.IsNullOrEmpty(stoff))
            m_CmdTempMetadatenPunktbezogeneVariablen.Parameters["stoff"].Value = stoff;
          else
            m_CmdTempMetadatenPunktbezogeneVariablen.Parameters["stoff"].Value = DBNull.Value;
          if (!string.IsNullOrEmpty(beschreibung))
            m_CmdTempMetadatenPunktbezogeneVariablen.Parameters["beschreibung"].Value = beschreibung;
          else
            m_CmdTempMetadatenPunktbezogeneVariablen.Parameters["beschreibung"].Value = DBNull.Value;
          if (!string.IsNullOrEmpty(einheit))
            m_CmdTempMetadatenPunktbezogeneVariablen.Parameters["einheit"].Value = einheit;
          else
            m_CmdTempMetadatenPunktbezogeneVariablen.Parameters["einheit"].Value = DBNull.Value;
          if (!string.IsNullOrEmpty(messgroesse))
            m_CmdTempMetadatenPunktbezogeneVariablen.Parameters["messgroesse"].Value = messgroesse;
          else
            m_CmdTempMetadatenPunktbezogeneVariablen.Parameters["messgroesse"].Value = DBNull.Value;
          if (!string.IsNullOrEmpty(bemerkung))
            m_CmdTempMetadatenPunktbezogeneVariablen.Parameters["bemerkungen"].Value = bemerkung;
          else
            m_CmdTempMetadatenPunktbezogeneVariablen.Parameters["bemerkungen"].Value = DBNull.Value;
          if (!string.IsNullOrEmpty(varianteBezeichnung))
            m_CmdTempMetadatenPunktbezogeneVariablen.Parameters["beschreibung_basisvariante"].Value = varianteBezeichnung;
          else
            m_CmdTempMetadatenPunktbezogeneVariablen.Parameters["beschreibung_basisvariante"].Value = DBNull.Value;
          // At this point a non-empty value is the integer ID, so the ToString/Parse round trip
          // yields the same number, for example 17 becomes "17" and then 17 again.
          if (!string.IsNullOrEmpty(varianteQuelle.ToString()))
            m_CmdTempMetadatenPunktbezogeneVariablen.Parameters["datenquelle_basisvariante"].Value = Int32.Parse(varianteQuelle.ToString());
          else
            m_CmdTempMetadatenPunktbezogeneVariablen.Parameters["datenquelle_basisvariante"].Value = DBNull.Value;

          // Executes the prepared command once per row, reusing its parameters with the values
          // bound above.
          m_CmdTempMetadatenPunktbezogeneVariablen.ExecuteNonQuery();
        }

        // Refreshes the table statistics of the freshly filled staging table before the joins
        // below read it.
        erg = EinDB.SQLAktion("ANALYZE t_temp_datenimport_metadaten_punktvariablen ");
        if (!erg)
        {
          AusStatus = EinDB.AusStatus;
          return false;
        }
      }
      catch (Exception ex)
      {
        // {2} receives the translated label of this metadata kind, {0} the row counter prog and
        // {1} the exception text.
        AusStatus = String.Format(EinDol.Ueb(EinKontext, "Fehler beim Lesen der {2} in Zeile") + " {0}\n\n{1}", prog,
          ex.Message, EinDol.Ueb(EinKontext, "Metadaten für Punktquellenvariablen"));
        EinDB.TransaktionAbbrechen();
        return false;
      }

      if (EinUeberschreiben)
      { // nur wenn "EinUeberschreiben" gesetzt ist, sollen die vorhandenen Metadaten überschrieben werden
        // Staging rows are matched to variables through t_variablen_gesamt by name with art '4'.
        // Unit, measured quantity and point-source type texts are translated into keys through
        // t_auswahlfelder, filtered by the translated topic. A substance must match both its long
        // name and its group. LEFT JOINs leave unmatched lookups as NULL instead of dropping the
        // row. Creator fields take EinAnwender and EinBereich, or NULL when these are empty. The
        // timestamp is the current UTC time in the "u" pattern yyyy-MM-dd HH:mm:ssZ.
        mySql = $@"
UPDATE 
  metadaten.t_variablen_punkt 
SET 
  beschreibung = t.beschreibung, 
  iwg_einheit = awfe.schluessel, 
  bemerkungen = t.bemerkungen, 
  id_stoff = stoff.id, 
  familie = t.familie, 
  punktquellentyp = awfp.schluessel, 
  variante_beschreibung = t.beschreibung_basisvariante, 
  messgroesse = awfm.schluessel, 
  id_quelle = t.datenquelle_basisvariante, 
  angelegt_durch_anwender = {(string.IsNullOrEmpty(EinAnwender) ? "NULL" : String.Format("'{0}'", EinAnwender.AlsTextFuerSql()))}, 
  angelegt_durch_institut = {(string.IsNullOrEmpty(EinBereich) ? "NULL" : String.Format("'{0}'", EinBereich.AlsTextFuerSql()))}, 
  angelegt_am = {String.Format("'{0:u}'", DateTime.UtcNow)} 
FROM 
  t_temp_datenimport_metadaten_punktvariablen t JOIN metadaten.t_variablen_gesamt vg 
                                                ON   t.name = vg.name 
                                                     AND vg.art = '4'
                                                LEFT JOIN metadaten.t_auswahlfelder awfe 
                                                ON        awfe.thema = '{EinDol.Ueb(EinKontext, "Einheit").AlsTextFuerSql()}' 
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
                                                             awfs.thema = '{EinDol.Ueb(EinKontext, "Metadaten > Stoffe > Stoffgruppe").AlsTextFuerSql()}' 
                                                          ) stoff 
                                                ON        t.stoff = stoff.stoff_lang 
                                                          AND t.stoffgruppe = stoff.stoffgruppe 
                                                LEFT JOIN metadaten.t_auswahlfelder awfm 
                                                ON        awfm.thema = '{EinDol.Ueb(EinKontext, "Metadaten > Messgröße").AlsTextFuerSql()}' 
                                                          AND t.messgroesse = awfm.wert 
                                                LEFT JOIN metadaten.t_auswahlfelder awfp 
                                                ON        awfp.thema = '{EinDol.Ueb(EinKontext, "Punktquellen > Typ").AlsTextFuerSql()}' 
                                                          AND t.punktquellentyp = awfp.wert 
WHERE 
  metadaten.t_variablen_punkt.id_var = vg.id ";
        // SQLite has its own form of this statement, so the PostgreSQL-style text built above is
        // replaced.
        if (m_DBMS == DBMS.SQLite)
        {
          // This variant assigns all columns from one correlated subquery per target row. The
          // outer EXISTS limits the update to rows with a matching staging entry, since for other
          // rows the subquery would return no row and set every column to NULL. Square brackets
          // make each dotted name a single identifier.
          mySql = $@"
UPDATE 
  [metadaten.t_variablen_punkt] 
SET 
  ( beschreibung, iwg_einheit, bemerkungen, id_stoff, familie, punktquellentyp, variante_beschreibung, 
    messgroesse, id_quelle, angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) = 
  ( 
    SELECT 
      t.beschreibung, 
      awfe.schluessel, 
      t.bemerkungen, 
      stoff.id, 
      t.familie, 
      awfp.schluessel, 
      t.beschreibung_basisvariante, 
      awfm.schluessel, 
      t.datenquelle_basisvariante, 
      {(string.IsNullOrEmpty(EinAnwender) ? "NULL" : String.Format("'{0}'", EinAnwender.AlsTextFuerSql()))}, 
      {(string.IsNullOrEmpty(EinBereich) ? "NULL" : String.Format("'{0}'", EinBereich.AlsTextFuerSql()))}, 
      {String.Format("'{0:u}'", DateTime.UtcNow)} 
    FROM 
      t_temp_datenimport_metadaten_punktvariablen t JOIN [metadaten.t_variablen_gesamt] vg 
                                                    ON   t.name = vg.name 
                                                         AND vg.art = '4'
                                                    LEFT JOIN [metadaten.t_auswahlfelder] awfe 
                                                    ON        awfe.thema = '{EinDol.Ueb(EinKontext, "Einheit").AlsTextFuerSql()}' 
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
                                                                 awfs.thema = '{EinDol.Ueb(EinKontext, "Metadaten > Stoffe > Stoffgruppe").AlsTextFuerSql()}' 
                                                              ) stoff 
                                                    ON        t.stoff = stoff.stoff_lang 
                                                              AND t.stoffgruppe = stoff.stoffgruppe 
                                                    LEFT JOIN [metadaten.t_auswahlfelder] awfm 
                                                    ON        awfm.thema = '{EinDol.Ueb(EinKontext, "Metadaten > Messgröße").AlsTextFuerSql()}' 
                                                              AND t.messgroesse = awfm.wert 
                                                    LEFT JOIN [metadaten.t_auswahlfelder] awfp 
                                                    ON        awfp.thema = '{EinDol.Ueb(EinKontext, "Punktquellen > Typ").AlsTextFuerSql()}' 
                                                              AND t.punktquellentyp = awfp.wert 
    WHERE 
      [metadaten.t_variablen_punkt].id_var = vg.id
  )
WHERE 
  EXISTS ( 
          SELECT 
            1 
          FROM 
            t_temp_datenimport_metadaten_punktvariablen t JOIN [metadaten.t_variablen_gesamt] vg 
                                                          ON   t.name = vg.name 
                                                               AND vg.art = '4'
          WHERE 
            [metadaten.t_variablen_punkt].id_var = vg.id 
         ) ";
        }

        // Runs whichever statement was built for the current DBMS.
        erg = EinDB.SQLAktion(mySql);
        if (!erg)
        {
          AusStatus = EinDB.AusStatus;
          EinDB.TransaktionAbbrechen();
          return false;
        }

        // Stores the number of target rows changed by the update.
        m_nMetadatenPunktbezogeneVariablenAktualisiert = EinDB.DatensaetzeBetroffen;
      }

      // falls es für vorhandene Metadaten zu den Emissionsvarianten keine Entsprechung in metadaten.t_variablen_gesamt (z.B. bei Löschung der Emissionssvariante)? 
      erg = ErzeugeEintragInGesamtVariablenTabelle(
        "t_temp_datenimport_metadaten_punktvariablen", VariablenArt.Punktbezogen);
      // The INSERT below joins t_variablen_gesamt by name with art '4', so a staging row without
      // such an entry would be left out.
      if (!erg) return false;

      // Uses the same joins and lookups as the update. NOT EXISTS on the name restricts the insert
      // to variables that are not yet in t_variablen_punkt, so existing names are changed only
      // through the update above and never inserted twice. On SQLite the dotted table names are
      // wrapped in double quotes.
      mySql = $@"
INSERT INTO {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}metadaten.t_variablen_punkt{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} 
  ( id_var, name, beschreibung, iwg_einheit, bemerkungen, id_stoff, familie, 
    punktquellentyp, variante_beschreibung, messgroesse, id_quelle, 
    angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) 
SELECT 
  vg.id,
  t.name, 
  t.beschreibung, 
  awfe.schluessel, 
  t.bemerkungen, 
  stoff.id, 
  t.familie, 
  awfp.schluessel, 
  t.beschreibung_basisvariante, 
  awfm.schluessel, 
  t.datenquelle_basisvariante, 
  {(string.IsNullOrEmpty(EinAnwender) ? "NULL" : String.Format("'{0}'", EinAnwender.AlsTextFuerSql()))}, 
  {(string.IsNullOrEmpty(EinBereich) ? "NULL" : String.Format("'{0}'", EinBereich.AlsTextFuerSql()))}, 
  {String.Format("'{0:u}'", DateTime.UtcNow)} 
FROM 
  t_temp_datenimport_metadaten_punktvariablen t JOIN {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}metadaten.t_variablen_gesamt{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} vg 
                                                ON   t.name = vg.name 
                                                     AND vg.art = '4'
                                                LEFT JOIN {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}metadaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} awfe 
                                                ON        awfe.thema = '{EinDol.Ueb(EinKontext, "Einheit").AlsTextFuerSql()}' 
                                                          AND t.einheit = awfe.wert 
                                                LEFT JOIN ( 
                                                           SELECT 
                                                             sz.id, 
                                                             sz.stoff_lang, 
                                                             awfs.wert AS stoffgruppe 
                                                           FROM 
                                                             {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}metadaten.t_stoffzuordnung{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} sz JOIN {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}metadaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} awfs 
                                                                                             ON   sz.stoffgruppe = awfs.schluessel 
                                                           WHERE 
                                                             awfs.thema = '{EinDol.Ueb(EinKontext, "Metadaten > Stoffe > Stoffgruppe").AlsTextFuerSql()}' 
                                                          ) stoff 
                                                ON        t.stoff = stoff.stoff_lang 
                                                          AND t.stoffgruppe = stoff.stoffgruppe 
                                                LEFT JOIN {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}metadaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} awfm 
                                                ON        awfm.thema = '{EinDol.Ueb(EinKontext, "Metadaten > Messgröße").AlsTextFuerSql()}' 
                                                          AND t.messgroesse = awfm.wert 
                                                LEFT JOIN {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}metadaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} awfp 
                                                ON        awfp.thema = '{EinDol.Ueb(EinKontext, "Punktquellen > Typ").AlsTextFuerSql()}' 
                                                          AND t.punktquellentyp = awfp.wert 
WHERE 
  NOT EXISTS ( 
              SELECT 
                1 
              FROM 
                {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}metadaten.t_variablen_punkt{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} z 
              WHERE 
                t.name = z.name 
             ) ";

      // A failed insert rolls back everything staged and updated so far.
      erg = EinDB.SQLAktion(mySql);
      if (!erg)
      {
        AusStatus = EinDB.AusStatus;
        EinDB.TransaktionAbbrechen();
        return false;
      }

      // From here on the counter holds the number of newly inserted variables, not the number of
      // source rows.
      m_nMetadatenPunktbezogeneVariablen = EinDB.DatensaetzeBetroffen;
      return true;
    }
  }
}
