/*
 * Imports the metadata of space- and time-related variables from a CSV file or an Excel sheet into
 * the table metadaten.t_variablen_flaeche_zeit. Every source row is first written into the staging
 * table t_temp_datenimport_metadaten_zeitbezogene_auvariablen through the prepared command
 * m_CmdTempMetadatenRaumZeitbezogeneVariablen. When overwriting is on, set-based SQL then updates
 * variables that already exist. ErzeugeEintragInGesamtVariablenTabelle creates the base entries in
 * t_variablen_gesamt, and a last statement inserts the names that are still missing.
 * m_nMetadatenRaumZeitbezogeneVariablen is read as the expected row count on entry and overwritten
 * with the number of inserted rows on success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using System.Windows.Forms;
using SYVELIO;

namespace MoRE
{
  partial class DatenImport : IDisposable
  {
    /// <summary>
    /// Import der Metadaten für zeitbezogene Analysegebietsvariablen
    /// </summary>
    private bool ImportMetadatenZeitbezogeneAnalysegebietsvariablen()
    {
      // A count of zero means there is nothing to import, so the method succeeds without touching
      // the staging or target tables.
      if ( m_nMetadatenRaumZeitbezogeneVariablen == 0 )
        return true;

      // Carries the success flag of each step; every step that fails ends the method with false.
      bool bRet;

      // The staging table is emptied only under PostgreSQL, so rows from an earlier import cannot
      // flow into the UPDATE and INSERT below; for other DBMS nothing is deleted here.
      if ( m_DBMS == DBMS.PostgreSQL )
      {
        // FehlerArten.Vollstaendig is passed so that a failed DELETE leaves its message in
        // EinDB.AusStatus, which is copied into AusStatus.
        bRet = EinDB.SQLAktion( "DELETE FROM t_temp_datenimport_metadaten_zeitbezogene_auvariablen ",
                                FehlerArten.Vollstaendig );
        if ( !bRet )
        {
          AusStatus = EinDB.AusStatus;
          return false;
        }
      }

      // The dictionary maps each translated column header to a list holding that column's value
      // for every data row, so row i is read by taking element i of each list. The reader below
      // fills the lists, and the keys also supply the column list of the Excel query.
      Dictionary<string, List<string>> odictDatei = GibDictionaryFuerMetadatenimport( VariablenArt.RaumZeitbezogen,
                                                                                      m_nMetadatenRaumZeitbezogeneVariablen );

      // Declared outside the branch because the same variable later holds the UPDATE and INSERT
      // statements.
      string sKommandotext = string.Empty;
      // CSV files are read directly from _importDatei; otherwise the data comes from an Excel
      // sheet through an SQL query.
      if ( _istCsvImport )
      {
        bRet = LiesCsvDatei( _importDatei,
                             odictDatei );
      }
      else
      {
        // Backticks quote the sheet and column names, and the sheet name gets the trailing "$"
        // used to address a worksheet as a table. Rows without a Name are filtered out here. The
        // column list joins the dictionary keys, for example keys Name and Familie give "`Name`,\n
        // `Familie`".
        sKommandotext = string.Format( @"
SELECT 
  {2} 
FROM 
  `{0}$` 
WHERE 
  `{1}` IS NOT NULL ",
                                       EinDol.Ueb( EinKontext,
                                                   "Meta zeitbezogene AU-Variablen" ),
                                       EinDol.Ueb( EinKontext,
                                                   "Name" ),
                                       string.Join( ",\n  ",
                                                    odictDatei.Keys.Select( k => "`" + k + "`" ) ) );

        // The reader appends each selected row's values to the matching dictionary lists.
        bRet = LiesExcelTabellenblatt( sKommandotext,
                                       odictDatei );
      }
      // A failed read ends the import before any staging row is written.
      if ( !bRet )
        return false;

      // Starts at 1 and is incremented before each row is handled, so the first data row is
      // reported as row 2 and row 1 counts as the header line. The catch block uses this value to
      // tell the user which row failed.
      int nZeile = 1;
      try
      {
        // vorhandene Quellennamen holen (auflösen)
        Dictionary<string, int> odictVorhandeneQuellen = GibVorhandeneQuellen();

        //   for Schleife, die alle Zeilen liest 
        for ( int i = 0; i < odictDatei.Values.First().Count; i++ )
        {
          // The loop bound is the length of the first column's list, so all lists are expected to
          // be equally long. If the dictionary had no keys, First would throw and the catch below
          // would report the error.
          nZeile++;
          // Abbruch durch Anwender
          if ( AusAbbruch )
          {
            // A cancel request is checked once per row, so at most the current row is still
            // processed after it is raised.
            AusStatus = EinDol.Ueb( EinKontext,
                                    "Import durch Anwender abgebrochen!" );
            // The transaction is rolled back so that rows already staged are discarded together
            // with any newly created source entries.
            EinDB.TransaktionAbbrechen();
            return false;
          }

          // The progress bar only advances on even row numbers, i.e. one step per two rows (rows
          // 2, 4, 6 …). DoEvents lets the form handle pending messages between rows.
          if ( EinProgressBar != null && nZeile % 2 == 0 )
          {
            EinProgressBar.Increment( 1 );
            Application.DoEvents();
          }

          // Daten Variablen zuweisen
          string name = odictDatei[EinDol.Ueb( EinKontext, "Name" )][i];
          // Each key must match the translated header exactly; a missing column throws
          // KeyNotFoundException, which the catch reports with the current row number.
          string familie = odictDatei[EinDol.Ueb( EinKontext, "Familie" )][i];
          string stoffgruppe = odictDatei[EinDol.Ueb( EinKontext, "Stoffgruppe" )][i];
          string stoff = odictDatei[EinDol.Ueb( EinKontext, "Stoff" )][i];
          string beschreibung = odictDatei[EinDol.Ueb( EinKontext, "Beschreibung" )][i];
          string einheit = odictDatei[EinDol.Ueb( EinKontext, "Einheit" )][i];
          string messgroesse = odictDatei[EinDol.Ueb( EinKontext, "Messgröße" )][i];
          string bilanzzeitraum = odictDatei[EinDol.Ueb( EinKontext, "Bilanzzeitraum" )][i];
          string kategorie = odictDatei[EinDol.Ueb( EinKontext, "Kategorie" )][i];
          string ausgabe = odictDatei[EinDol.Ueb( EinKontext, "Ausgabe" )][i];
          string bemerkungen = odictDatei[EinDol.Ueb( EinKontext, "Bemerkungen" )][i];

          string bilanzgroesse = odictDatei[EinDol.Ueb( EinKontext, "Bilanzgröße" )][i];
          string spezifikation = odictDatei[EinDol.Ueb( EinKontext, "Spezifikation" )][i];
          string beschreibungbasisvariante = odictDatei[EinDol.Ueb( EinKontext, "Beschreibung Basisvariante" )][i];
          // Kept as object because the source name read here is replaced below by the integer id
          // of the source.
          object datenquellebasisvariante = odictDatei[EinDol.Ueb( EinKontext, "Datenquelle Basisvariante" )][i];

          // An empty source stays empty and is later written as NULL. Otherwise the name is
          // resolved to an id, and unknown names get a new source entry.
          if ( !string.IsNullOrEmpty( datenquellebasisvariante.ToString() ) )
          { // Datenquelle Basisvariante ist nicht leer
            // unter den vorhandenen Quellennamen nachsehen
            if ( odictVorhandeneQuellen.ContainsKey( datenquellebasisvariante.ToString() ) )
              datenquellebasisvariante = odictVorhandeneQuellen[datenquellebasisvariante.ToString()];
            else
            {
              // A return value of -1 signals that no source entry could be created; any other
              // value is the new id.
              int nNeueQuelle = ErzeugeQuellenEintrag( datenquellebasisvariante.ToString() );

              // The failure is reported and the whole transaction is rolled back, so no partial
              // import remains.
              if ( nNeueQuelle == -1 )
              { // Erzeugung neuer Quellenzeile hat nicht funktioniert
                EinDB.AusStatus = string.Format( EinDol.Ueb( EinKontext,
                                                             "Fehler beim Erzeugen einer neuen Datenquelle für Wert" ) + " {0}",
                                                 datenquellebasisvariante );
                EinDB.TransaktionAbbrechen();
                return false;
              }

              // The new name is cached together with its id, so later rows with the same source
              // reuse it instead of creating a second entry. For example, if rows 3 and 7 both
              // name an unknown source, row 3 creates it and row 7 finds it in the dictionary.
              odictVorhandeneQuellen.Add( datenquellebasisvariante.ToString(),
                                          nNeueQuelle );
              // From here on the variable holds the int id, which is parsed back when the
              // parameter is set.
              datenquellebasisvariante = nNeueQuelle;
            }
          }

          // The name is passed on unchanged and is the key by which the later SQL matches staging
          // rows to t_variablen_gesamt and t_variablen_flaeche_zeit. The command and its
          // parameters are reused for every row, so each parameter is set in both branches to keep
          // a previous row's value from carrying over.
          m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters["name"].Value = name;
          // Empty text is stored as DBNull so that the target columns receive NULL rather than an
          // empty string; the same rule holds for each optional text column below.
          if ( !string.IsNullOrEmpty( familie ) )
            m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters["familie"].Value = familie;
          else
            m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters["familie"].Value = DBNull.Value;
          if ( !string.IsNullOrEmpty( stoffgruppe ) )
            m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters["stoffgruppe"].Value = stoffgruppe;
          else
            m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters["stoffgruppe"].Value = DBNull.Value;
          if ( !string.IsNullOrEmpty( stoff ) )
            m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters["stoff"].Value = stoff;
          else
            m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters["stoff"].Value = DBNull.Value;
          if ( !string.IsNullOrEmpty( beschreibung ) )
            m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters["beschreibung"].Value = beschreibung;
          else
            m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters["beschreibung"].Value = DBNull.Value;
          if ( !string.IsNullOrEmpty( einheit ) )
            m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters["einheit"].Value = einheit;
          else
            m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters["einheit"].Value = DBNull.Value;
          if ( !string.IsNullOrEmpty( messgroesse ) )
            m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters["messgroesse"].Value = messgroesse;
          else
            m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters["messgroesse"].Value = DBNull.Value;
          // The text is normalised in place before parsing, since bool.TryParse only accepts
          // "True" or "False" (any case, surrounding blanks allowed).
          BereinigeBooleanText( ref bilanzzeitraum );
          bool bBilanzzeitraum = false;
          // Text that is empty or still not parseable after cleaning, for example "maybe", becomes
          // NULL instead of causing an error.
          if ( !string.IsNullOrEmpty( bilanzzeitraum )
            && bool.TryParse( bilanzzeitraum,
                              out bBilanzzeitraum ) )
            m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters["bilanz_zeitraum"].Value = bBilanzzeitraum;
          else
            m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters["bilanz_zeitraum"].Value = DBNull.Value;
          if ( !string.IsNullOrEmpty( kategorie ) )
            m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters["kategorie"].Value = kategorie;
          else
            m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters["kategorie"].Value = DBNull.Value;
          // Same handling as for the balance period: the cleaned text becomes true or false, and
          // anything else becomes NULL.
          BereinigeBooleanText( ref ausgabe );
          bool bAusgabe = false;
          if ( !string.IsNullOrEmpty( ausgabe )
            && bool.TryParse( ausgabe,
                              out bAusgabe ) )
            m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters["ausgabe"].Value = bAusgabe;
          else
            m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters["ausgabe"].Value = DBNull.Value;
          if ( !string.IsNullOrEmpty( bemerkungen ) )
            m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters["bemerkungen"].Value = bemerkungen;
          else
            m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters["bemerkungen"].Value = DBNull.Value;

          if ( !string.IsNullOrEmpty( bilanzgroesse ) )
            m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters["bilanzgroesse"].Value = bilanzgroesse;
          else
            m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters["bilanzgroesse"].Value = DBNull.Value;
          if ( !string.IsNullOrEmpty( spezifikation ) )
            m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters["spezifikation"].Value = spezifikation;
          else
            m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters["spezifikation"].Value = DBNull.Value;
          if ( !string.IsNullOrEmpty( beschreibungbasisvariante ) )
            m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters["beschreibung_basisvariante"].Value = beschreibungbasisvariante;
          else
            m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters["beschreibung_basisvariante"].Value = DBNull.Value;
          // At this point the value is either empty or the int id set above, so the round trip
          // through ToString and int.Parse yields that id, for example 17 becomes "17" and then 17
          // again.
          if ( !string.IsNullOrEmpty( datenquellebasisvariante.ToString() ) )
            m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters["datenquelle_basisvariante"].Value = int.Parse( datenquellebasisvariante.ToString() );
          else
            m_CmdTempMetadatenRaumZeitbezogeneVariablen.Parameters["datenquelle_basisvariante"].Value = DBNull.Value;

          // Writes one staging row per source row; any database error is thrown and handled by the
          // catch with the current row number.
          m_CmdTempMetadatenRaumZeitbezogeneVariablen.ExecuteNonQuery();
        } // for Schleife

        // Refreshes the table statistics of the staging table after the bulk insert, before the
        // join-heavy UPDATE and INSERT statements read from it.
        bRet = EinDB.SQLAktion( "ANALYZE t_temp_datenimport_metadaten_zeitbezogene_auvariablen " );
        if ( !bRet )
        {
          AusStatus = EinDB.AusStatus;
          return false;
        }
      }
      catch ( Exception ex )
      {
        // The translated text must keep the {2} placeholder, which is filled with the translated
        // data name. The row number and the exception message are appended, giving "… in Zeile 5"
        // followed by the message.
        AusStatus = string.Format( EinDol.Ueb( EinKontext,
                                               "Fehler beim Lesen der {2} in Zeile" ) + " {0}\n\n{1}",
                                   nZeile,
                                   ex.Message,
                                   EinDol.Ueb( EinKontext,
                                               "Metadaten für zeitbezogene Analysegebietsvariablen" ) );
        // Every error raised while staging, including failed source creation inside the loop,
        // discards the transaction before returning.
        EinDB.TransaktionAbbrechen();
        return false;
      }

      // jetzt soll entweder einfach nur in die Meta-Tabelle eingefügt werden (wenn diese Variable noch nicht vorhanden ist) ODER wenn diese Variable bereits in der Metatabelle vorhanden ist, ist die aktualisieren der Variable zu wählen

      if ( EinUeberschreiben )
      {
        // Runs only when overwriting is chosen; without it, existing variables stay as they are,
        // because the INSERT below skips names already present. A staging row is matched through
        // t_variablen_gesamt by name with art '3', and the target row by id_var = vg.id. Text
        // values for category, unit and measured quantity are turned into their keys via
        // t_auswahlfelder entries of the given theme. The substance is matched by long name plus
        // group, and the specification by balance quantity plus specification name. LEFT JOINs
        // keep rows whose lookups find nothing and write NULL for them. Creator and institute
        // become NULL when empty, and the timestamp uses the "u" format yyyy-MM-dd HH:mm:ssZ in
        // UTC.
        sKommandotext = string.Format( @"
UPDATE 
  metadaten.t_variablen_flaeche_zeit 
SET 
  beschreibung = t.beschreibung, 
  iwg_kategorie = awfk.schluessel, 
  iwg_einheit = awfe.schluessel, 
  bemerkungen = t.bemerkungen, 
  familie = t.familie, 
  bilanz_zeitraum = t.bilanz_zeitraum, 
  id_stoff = stoff.id, 
  ergebnis_schreiben = t.ausgabe, 
  id_spezifikation = spez.id_spezifikation, 
  variante_beschreibung = t.beschreibung_basisvariante, 
  messgroesse = awfm.schluessel, 
  id_quelle = t.datenquelle_basisvariante, 
  angelegt_durch_anwender = {4}, 
  angelegt_durch_institut = {5}, 
  angelegt_am = {6} 
FROM 
  t_temp_datenimport_metadaten_zeitbezogene_auvariablen t JOIN metadaten.t_variablen_gesamt vg 
                                                          ON   t.name = vg.name 
                                                               AND vg.art = '3'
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
                                                          LEFT JOIN metadaten.t_auswahlfelder awfm 
                                                          ON        awfm.thema = '{2}' 
                                                                    AND t.messgroesse = awfm.wert 
                                                          LEFT JOIN metadaten.t_auswahlfelder awfk 
                                                          ON        awfk.thema = '{3}' 
                                                                    AND t.kategorie = awfk.wert 
WHERE 
  metadaten.t_variablen_flaeche_zeit.id_var = vg.id ",
                                        EinDol.Ueb( EinKontext,
                                                    "Einheit" ).AlsTextFuerSql(),
                                        EinDol.Ueb( EinKontext,
                                                    "Metadaten > Stoffe > Stoffgruppe" ).AlsTextFuerSql(),
                                        EinDol.Ueb( EinKontext,
                                                    "Metadaten > Messgröße" ).AlsTextFuerSql(),
                                        EinDol.Ueb( EinKontext,
                                                    "Raum- und zeitbezogene Variablen > Kategorie" ).AlsTextFuerSql(),
                                        string.IsNullOrEmpty( EinAnwender ) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'",
                                        string.IsNullOrEmpty( EinBereich ) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'",
                                        string.Format( "'{0:u}'",
                                                       DateTime.UtcNow ) );
        // SQLite replaces the text with an UPDATE that sets a column tuple from a correlated
        // subquery. Brackets quote each dotted name as one identifier. The EXISTS condition
        // restricts the update to rows that have a staging match; without it the subquery would
        // return no row for all other variables and set their columns to NULL. The join order
        // differs from the PostgreSQL statement but selects the same values.
        if ( m_DBMS == DBMS.SQLite )
          sKommandotext = "\r\n" +
                        "UPDATE \r\n" +
                        "  [metadaten.t_variablen_flaeche_zeit] \r\n" +
                        "SET \r\n" +
                        "  ( beschreibung, iwg_kategorie, iwg_einheit, bemerkungen, familie, bilanz_zeitraum, id_stoff, ergebnis_schreiben, id_spezifikation, \r\n" +
                        "    variante_beschreibung, messgroesse, id_quelle, angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) = \r\n" +
                        "  (\r\n" +
                        "    SELECT \r\n" +
                        "      t.beschreibung, \r\n" +
                        "      awfk.schluessel, \r\n" +
                        "      awfe.schluessel, \r\n" +
                        "      t.bemerkungen, \r\n" +
                        "      t.familie, \r\n" +
                        "      t.bilanz_zeitraum, \r\n" +
                        "      stoff.id, \r\n" +
                        "      t.ausgabe, \r\n" +
                        "      spez.id_spezifikation, \r\n" +
                        "      t.beschreibung_basisvariante, \r\n" +
                        "      awfm.schluessel, \r\n" +
                        "      t.datenquelle_basisvariante, \r\n" +
                        $"      {(string.IsNullOrEmpty( EinAnwender ) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'")}, \r\n" +
                        $"      {(string.IsNullOrEmpty( EinBereich ) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'")}, \r\n" +
                        $"      '{string.Format( "{0:u}", DateTime.UtcNow )}' \r\n" +
                        "    FROM \r\n" +
                        "      t_temp_datenimport_metadaten_zeitbezogene_auvariablen t JOIN [metadaten.t_variablen_gesamt] vg \r\n" +
                        "                                                              ON   t.name = vg.name \r\n" +
                        "                                                                   AND vg.art = '3'\r\n" +
                        "                                                              LEFT JOIN [metadaten.t_auswahlfelder] awfk \r\n" +
                        "                                                              ON        awfk.thema = '" + EinDol.Ueb( EinKontext,
                                                                                                                              "Raum- und zeitbezogene Variablen > Kategorie" ).AlsTextFuerSql() + "' \r\n" +
                        "                                                                        AND t.kategorie = awfk.wert \r\n" +
                        "                                                              LEFT JOIN [metadaten.t_auswahlfelder] awfe \r\n" +
                        "                                                              ON        awfe.thema = '" + EinDol.Ueb( EinKontext,
                                                                                                                              "Einheit" ).AlsTextFuerSql() + "' \r\n" +
                        "                                                                        AND t.einheit = awfe.wert \r\n" +
                        "                                                              LEFT JOIN ( \r\n" +
                        "                                                                         SELECT \r\n" +
                        "                                                                           sz.id, \r\n" +
                        "                                                                           sz.stoff_lang, \r\n" +
                        "                                                                           awfs.wert AS stoffgruppe \r\n" +
                        "                                                                         FROM \r\n" +
                        "                                                                           [metadaten.t_stoffzuordnung] sz JOIN [metadaten.t_auswahlfelder] awfs \r\n" +
                        "                                                                                                           ON   sz.stoffgruppe = awfs.schluessel \r\n" +
                        "                                                                         WHERE \r\n" +
                        "                                                                           awfs.thema = '" + EinDol.Ueb( EinKontext,
                                                                                                                                         "Metadaten > Stoffe > Stoffgruppe" ).AlsTextFuerSql() + "' \r\n" +
                        "                                                                        ) stoff \r\n" +
                        "                                                              ON        t.stoff = stoff.stoff_lang \r\n" +
                        "                                                                        AND t.stoffgruppe = stoff.stoffgruppe \r\n" +
                        "                                                              LEFT JOIN ( \r\n" +
                        "                                                                         SELECT \r\n" +
                        "                                                                           s.id AS id_spezifikation, \r\n" +
                        "                                                                           b.bezeichnung AS bilanzgroesse, \r\n" +
                        "                                                                           s.bezeichnung AS spezifikation \r\n" +
                        "                                                                         FROM \r\n" +
                        "                                                                           [metadaten.t_bilanzgroessen] b JOIN [metadaten.t_spezifikationen] s \r\n" +
                        "                                                                                                          ON   b.id = s.id_bilanzgroesse \r\n" +
                        "                                                                        ) spez \r\n" +
                        "                                                              ON        t.bilanzgroesse = spez.bilanzgroesse \r\n" +
                        "                                                                        AND t.spezifikation = spez.spezifikation \r\n" +
                        "                                                              LEFT JOIN [metadaten.t_auswahlfelder] awfm \r\n" +
                        "                                                              ON        awfm.thema = '" + EinDol.Ueb( EinKontext,
                                                                                                                              "Metadaten > Messgröße" ).AlsTextFuerSql() + "' \r\n" +
                        "                                                                        AND t.messgroesse = awfm.wert \r\n" +
                        "    WHERE \r\n" +
                        "      [metadaten.t_variablen_flaeche_zeit].id_var = vg.id \r\n" +
                        "  )\r\n" +
                        "WHERE \r\n" +
                        "  EXISTS ( \r\n" +
                        "          SELECT \r\n" +
                        "            1 \r\n" +
                        "          FROM \r\n" +
                        "            t_temp_datenimport_metadaten_zeitbezogene_auvariablen t JOIN [metadaten.t_variablen_gesamt] vg \r\n" +
                        "                                                                    ON   t.name = vg.name\r\n" +
                        "                                                                         AND vg.art = '3'\r\n" +
                        "          WHERE \r\n" +
                        "            [metadaten.t_variablen_flaeche_zeit].id_var = vg.id \r\n" +
                        "         ) ";

        // A failed update rolls back the transaction, so the staged rows and any new source
        // entries are discarded as well.
        bRet = EinDB.SQLAktion( sKommandotext );
        if ( !bRet )
        {
          AusStatus = EinDB.AusStatus;
          EinDB.TransaktionAbbrechen();
          return false;
        }
        // Stores how many existing variables the UPDATE changed, separately from the insert count
        // below.
        m_nMetadatenRaumZeitbezogeneVariablenAktualisiert = EinDB.DatensaetzeBetroffen;
      }

      // gemeinsamen Grundeintrag in Tabelle der Gesamt-Variablen setzen
      bRet = ErzeugeEintragInGesamtVariablenTabelle( "t_temp_datenimport_metadaten_zeitbezogene_auvariablen",
                                                     VariablenArt.RaumZeitbezogen );
      // The base entries must exist before the INSERT, because it takes id_var from
      // t_variablen_gesamt through an inner join and would drop staging rows that have no entry
      // there. The UPDATE above ran before these entries were created, so it only touched
      // variables that already existed.
      if ( !bRet )
        return false;

      // in Metadatengrundtabelle der zeitbezogenen Variablen schreiben, wenn noch nicht vorhanden -- Neue Variablen einfügen
      sKommandotext = string.Format( @"
INSERT INTO {0}metadaten.t_variablen_flaeche_zeit{0} 
  ( id_var, name, beschreibung, iwg_kategorie, iwg_einheit, bemerkungen, familie, 
    bilanz_zeitraum, id_stoff, ergebnis_schreiben, id_spezifikation, variante_beschreibung, 
    messgroesse, id_quelle, angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) 
SELECT 
  vg.id,
  t.name, 
  t.beschreibung, 
  awfk.schluessel, 
  awfe.schluessel, 
  t.bemerkungen, 
  t.familie, 
  t.bilanz_zeitraum, 
  stoff.id, 
  t.ausgabe, 
  spez.id_spezifikation, 
  t.beschreibung_basisvariante, 
  awfm.schluessel, 
  t.datenquelle_basisvariante, 
  {1}, 
  {2}, 
  {3} 
FROM 
  t_temp_datenimport_metadaten_zeitbezogene_auvariablen t JOIN {0}metadaten.t_variablen_gesamt{0} vg 
                                                          ON   t.name = vg.name 
                                                               AND vg.art = '3'
                                                          LEFT JOIN {0}metadaten.t_auswahlfelder{0} awfk 
                                                          ON        awfk.thema = '{4}' 
                                                                    AND t.kategorie = awfk.wert 
                                                          LEFT JOIN {0}metadaten.t_auswahlfelder{0} awfe 
                                                          ON        awfe.thema = '{5}' 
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
                                                                       awfs.thema = '{6}' 
                                                                    ) stoff 
                                                          ON        t.stoff = stoff.stoff_lang 
                                                                    AND t.stoffgruppe = stoff.stoffgruppe 
                                                          LEFT JOIN ( 
                                                                     SELECT 
                                                                       s.id AS id_spezifikation, 
                                                                       b.bezeichnung AS bilanzgroesse, 
                                                                       s.bezeichnung AS spezifikation 
                                                                     FROM 
                                                                       {0}metadaten.t_bilanzgroessen{0} b JOIN {0}metadaten.t_spezifikationen{0} s 
                                                                                                          ON   b.id = s.id_bilanzgroesse 
                                                                    ) spez 
                                                          ON        t.bilanzgroesse = spez.bilanzgroesse 
                                                                    AND t.spezifikation = spez.spezifikation 
                                                          LEFT JOIN {0}metadaten.t_auswahlfelder{0} awfm 
                                                          ON        awfm.thema = '{7}' 
                                                                    AND t.messgroesse = awfm.wert 
WHERE 
  NOT EXISTS ( 
              SELECT 
                1 
              FROM 
                {0}metadaten.t_variablen_flaeche_zeit{0} z 
              WHERE 
                t.name = z.name 
             ) ",
                                     m_DBMS == DBMS.SQLite ? "\"" : "",
                                     string.IsNullOrEmpty( EinAnwender ) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'",
                                     string.IsNullOrEmpty( EinBereich ) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'",
                                     string.Format( "'{0:u}'",
                                                    DateTime.UtcNow ),
                                     EinDol.Ueb( EinKontext,
                                                 "Raum- und zeitbezogene Variablen > Kategorie" ).AlsTextFuerSql(),
                                     EinDol.Ueb( EinKontext,
                                                 "Einheit" ).AlsTextFuerSql(),
                                     EinDol.Ueb( EinKontext,
                                                 "Metadaten > Stoffe > Stoffgruppe" ).AlsTextFuerSql(),
                                     EinDol.Ueb( EinKontext,
                                                 "Metadaten > Messgröße" ).AlsTextFuerSql() );

      // The INSERT uses the same lookups as the UPDATE but adds only names not yet in
      // t_variablen_flaeche_zeit. Under SQLite, {0} becomes a double quote so that the dotted
      // table names are read as single identifiers; under PostgreSQL it stays empty and metadaten
      // acts as a schema. A failure rolls back the transaction.
      bRet = EinDB.SQLAktion( sKommandotext );
      if ( !bRet )
      {
        AusStatus = EinDB.AusStatus;
        EinDB.TransaktionAbbrechen();
        return false;
      }
      // The input count is overwritten with the number of newly inserted variables, so after a
      // successful call the field reports inserts and no longer the number of source rows.
      m_nMetadatenRaumZeitbezogeneVariablen = EinDB.DatensaetzeBetroffen;
      return true;
    }
  }
}
