/*
 * Reads variable metadata rows from a CSV file or an Excel sheet, stages them in
 * t_temp_datenimport_metadaten_zeitbezogene_gkvariablen and copies them into
 * kkm_metadaten.t_variablen_knoten_zeit. The single method clears the staging table on MOSS_Archiv
 * and fills a dictionary from column heading to cell values. It then writes one staging row per
 * data row through the reused command m_CmdTempMetadatenZeitbezogeneKnotenVariablen, creating
 * missing data sources along the way. Afterwards it optionally updates target rows whose names
 * already exist, registers the names through ErzeugeEintragInGesamtVariablenTabelle and inserts
 * rows for names not yet present, turning text values into keys through selection-field tables.
 * Failures are reported through AusStatus or EinDB.AusStatus and a false return, and several of
 * them call EinDB.TransaktionAbbrechen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using SYVELIO;

namespace MoRE
{
    public partial class DatenImport : IDisposable
    {
        #region 7.1 ImportMetadatenZeitbezogeneGewaesserknotenvariablen
        /// <summary>
        /// Returns true when the count is zero or every step succeeded. On success
        /// m_nMetadatenZeitbezogeneGewaesserknotenVariablen ends up holding the number of newly
        /// inserted target rows, not the value it had on entry.
        /// </summary>
        private bool ImportMetadatenZeitbezogeneGewaesserknotenvariablen()
        {
            // A zero count skips the whole step, including clearing the staging table, and reports
            // success without touching the database.
            if (m_nMetadatenZeitbezogeneGewaesserknotenVariablen == 0)
                return true;

            bool result;

            // Tabelle t_temp_datenimport_metadaten_zeitbezogene_gkvariablen leeren
            if (m_DBMS == DBMS.MOSS_Archiv)
            {
                // The staging table is emptied here only on MOSS_Archiv, with
                // FehlerArten.Ignorieren passed. A false result still stops the import and copies
                // the database status into AusStatus.
                result = EinDB.SQLAktion("DELETE FROM t_temp_datenimport_metadaten_zeitbezogene_gkvariablen", FehlerArten.Ignorieren);
                if (!result)
                {
                    AusStatus = EinDB.AusStatus;
                    return false;
                }
            }

            // Each key is a column heading and each value list holds that column's cells, one per
            // data row. The loop below takes its row count from the first list and indexes every
            // list with the same position i1.
            Dictionary<string, List<string>> dict = GibDictionaryFuerMetadatenimport(VariablenArt.KnotenZeitbezogen, m_nMetadatenZeitbezogeneGewaesserknotenVariablen);
            string sql = string.Empty;

            // Both readers fill the same dict, so everything after this branch is independent of
            // the source format.
            if (_istCsvImport)
                result = LiesCsvDatei(_importDatei, dict);
            else
            {
                // Each dictionary key becomes a backtick-quoted column, joined by a comma and a
                // line break; keys A and B give "`A`,\n  `B`". The sheet name gets a trailing $,
                // which is how Excel data providers address a worksheet as a table.
                sql = 
$@"
SELECT 
  {string.Join(",\n  ", dict.Keys.Select(k => "`" + k + "`"))} 
FROM 
  `{EinDol.Ueb(EinKontext, "Meta zeitbezogene GK-Variablen")}$` 
WHERE 
  `{EinDol.Ueb(EinKontext, "Name")}` IS NOT NULL "; // Leere Zeilen werden nicht eingelesen
                result = LiesExcelTabellenblatt(sql, dict);
            }
            // A failed read returns before anything has been written to the staging table.
            if (!result)
                return false;

            // Datenimporttabelle mit sauberen Werten füllen und vorab prüfen
            int i = 1; 
            // All row handling and the ANALYZE share one try block, so any exception ends in the
            // common error message that names the current row.
            try
            {
                // Dictionary für die vorhandenen Datenquellen
                Dictionary<string, int> dictQuellen = GibVorhandeneQuellen();

                // The counter i starts at 1 and is raised before each row is handled. For i1 = 0
                // it is 2, and the catch block reports it as the row number, which matches a sheet
                // with one heading row.
                for (int i1 = 0; i1 < dict.Values.First().Count; i1++)
                {
                    i++;
                    // The cancel flag is checked once per row, so a cancel takes effect before the
                    // next row is staged and aborts the transaction.
                    if (AusAbbruch)
                    {
                        AusStatus = EinDol.Ueb(EinKontext, "Import durch Anwender abgebrochen!");
                        EinDB.TransaktionAbbrechen();
                        return false;
                    }

                    // Progress is only reported when a bar is attached; the row handling itself is
                    // the same without one.
                    if (EinProgressBar != null)
                    {
                        // The bar advances by one for every even i, so ten rows advance it by
                        // five. Application.DoEvents lets the UI thread process pending messages
                        // while the loop is running.
                        if (i % 2 == 0)
                        {
                            EinProgressBar.Increment(1);
                            Application.DoEvents();
                        }
                    }

                    // Each lookup uses the heading text returned by EinDol.Ueb, so these must
                    // match the keys used when dict was built. A missing heading throws
                    // KeyNotFoundException, which the catch block reports as an error on the
                    // current row.
                    string name         = dict[EinDol.Ueb(EinKontext, "Name")][i1];
                    string familie      = dict[EinDol.Ueb(EinKontext, "Familie")][i1];
                    string beschreibung = dict[EinDol.Ueb(EinKontext, "Beschreibung")][i1];
                    string zeiteinheit  = dict[EinDol.Ueb(EinKontext, "Zeiteinheit")][i1];
                    string einheit      = dict[EinDol.Ueb(EinKontext, "Einheit")][i1];
                    string kategorie    = dict[EinDol.Ueb(EinKontext, "Kategorie")][i1];
                    string ausgabe      = dict[EinDol.Ueb(EinKontext, "Ausgabe")][i1];
                    string messgroesse  = dict[EinDol.Ueb(EinKontext, "Messgröße")][i1];
                    string stoffgruppe  = dict[EinDol.Ueb(EinKontext, "Stoffgruppe")][i1];
                    string stoff        = dict[EinDol.Ueb(EinKontext, "Stoff")][i1];
                    string bemerk       = dict[EinDol.Ueb(EinKontext, "Bemerkungen")][i1];
                    string beschrBv     = dict[EinDol.Ueb(EinKontext, "Beschreibung Basisvariante")][i1];
                    // quelleBv is typed object because it starts as the cell text and is then
                    // replaced by the integer id of the data source.
                    object quelleBv     = dict[EinDol.Ueb(EinKontext, "Datenquelle Basisvariante")][i1];

                    // Datenquelle Basisvariante ggf. anlegen
                    if (!string.IsNullOrEmpty(quelleBv.ToString()))
                    {
                        // dictQuellen caches the source name and its id. Each name is therefore
                        // looked up or created at most once per run; ten rows naming the same new
                        // source create one entry.
                        if (dictQuellen.ContainsKey(quelleBv.ToString()))
                            quelleBv = dictQuellen[quelleBv.ToString()];
                        else
                        {
                            // The cast to string holds here because quelleBv has not yet been
                            // replaced by an id on this path.
                            int idNeueQuelle = ErzeugeQuellenEintrag((string)quelleBv);
                            // The code treats -1 as failure of ErzeugeQuellenEintrag. The message
                            // names the source text and goes to EinDB.AusStatus, and the
                            // transaction is aborted.
                            if (idNeueQuelle == -1)
                            {
                                EinDB.AusStatus = string.Format(EinDol.Ueb(EinKontext, "Fehler beim Erzeugen einer neuen Datenquelle für Wert") + " {0}", quelleBv);
                                EinDB.TransaktionAbbrechen();
                                return false;
                            }
                            // Recording the new id keeps later rows with the same source name from
                            // creating a second entry.
                            dictQuellen.Add(quelleBv.ToString(), idNeueQuelle);
                            quelleBv = idNeueQuelle;
                        }
                    }

                    // name and zeiteinheit are passed as read. The optional text columns below
                    // turn an empty string into DBNull, so the staging row holds NULL rather than
                    // an empty string.
                    m_CmdTempMetadatenZeitbezogeneKnotenVariablen.Parameters["name"].Value = name;
                    if (!string.IsNullOrEmpty(familie))
                        m_CmdTempMetadatenZeitbezogeneKnotenVariablen.Parameters["familie"].Value = familie;
                    else
                        m_CmdTempMetadatenZeitbezogeneKnotenVariablen.Parameters["familie"].Value = DBNull.Value;
                    if (!string.IsNullOrEmpty(beschreibung))
                        m_CmdTempMetadatenZeitbezogeneKnotenVariablen.Parameters["beschreibung"].Value = beschreibung;
                    else
                        m_CmdTempMetadatenZeitbezogeneKnotenVariablen.Parameters["beschreibung"].Value = DBNull.Value;
                    m_CmdTempMetadatenZeitbezogeneKnotenVariablen.Parameters["zeiteinheit"].Value = zeiteinheit;
                    if (!string.IsNullOrEmpty(einheit))
                        m_CmdTempMetadatenZeitbezogeneKnotenVariablen.Parameters["einheit"].Value = einheit;
                    else
                        m_CmdTempMetadatenZeitbezogeneKnotenVariablen.Parameters["einheit"].Value = DBNull.Value;
                    if (!string.IsNullOrEmpty(kategorie))
                        m_CmdTempMetadatenZeitbezogeneKnotenVariablen.Parameters["kategorie"].Value = kategorie;
                    else
                        m_CmdTempMetadatenZeitbezogeneKnotenVariablen.Parameters["kategorie"].Value = DBNull.Value;
                    bool b;
                    // BereinigeBooleanText may rewrite ausgabe before parsing. bool.TryParse
                    // accepts only true or false text, ignoring case and surrounding whitespace,
                    // so any value that is still neither after cleaning is stored as NULL.
                    BereinigeBooleanText(ref ausgabe);
                    if (!string.IsNullOrEmpty(ausgabe) && bool.TryParse(ausgabe, out b))
                        m_CmdTempMetadatenZeitbezogeneKnotenVariablen.Parameters["ausgabe"].Value = b;
                    else
                        m_CmdTempMetadatenZeitbezogeneKnotenVariablen.Parameters["ausgabe"].Value = DBNull.Value;
                    if (!string.IsNullOrEmpty(messgroesse))
                        m_CmdTempMetadatenZeitbezogeneKnotenVariablen.Parameters["messgroesse"].Value = messgroesse;
                    else
                        m_CmdTempMetadatenZeitbezogeneKnotenVariablen.Parameters["messgroesse"].Value = DBNull.Value;
                    if (!string.IsNullOrEmpty(stoffgruppe))
                        m_CmdTempMetadatenZeitbezogeneKnotenVariablen.Parameters["stoffgruppe"].Value = stoffgruppe;
                    else
                        m_CmdTempMetadatenZeitbezogeneKnotenVariablen.Parameters["stoffgruppe"].Value = DBNull.Value;
                    if (!string.IsNullOrEmpty(stoff))
                        m_CmdTempMetadatenZeitbezogeneKnotenVariablen.Parameters["stoff"].Value = stoff;
                    else
                        m_CmdTempMetadatenZeitbezogeneKnotenVariablen.Parameters["stoff"].Value = DBNull.Value;
                    if (!string.IsNullOrEmpty(bemerk))
                        m_CmdTempMetadatenZeitbezogeneKnotenVariablen.Parameters["bemerkungen"].Value = bemerk;
                    else
                        m_CmdTempMetadatenZeitbezogeneKnotenVariablen.Parameters["bemerkungen"].Value = DBNull.Value;
                    if (!string.IsNullOrEmpty(beschrBv))
                        m_CmdTempMetadatenZeitbezogeneKnotenVariablen.Parameters["beschreibung_basisvariante"].Value = beschrBv;
                    else
                        m_CmdTempMetadatenZeitbezogeneKnotenVariablen.Parameters["beschreibung_basisvariante"].Value = DBNull.Value;
                    // A non-empty quelleBv now holds the int id, so int.Parse of its text gives
                    // that id back. An empty cell leaves the data source NULL.
                    if (!string.IsNullOrEmpty(quelleBv.ToString()))
                        m_CmdTempMetadatenZeitbezogeneKnotenVariablen.Parameters["datenquelle_basisvariante"].Value = int.Parse(quelleBv.ToString());
                    else
                        m_CmdTempMetadatenZeitbezogeneKnotenVariablen.Parameters["datenquelle_basisvariante"].Value = DBNull.Value;

                    // One staging insert per row. The command's parameters are reused and
                    // overwritten on each pass, so every parameter must be assigned on every pass
                    // or it would keep the previous row's value.
                    m_CmdTempMetadatenZeitbezogeneKnotenVariablen.ExecuteNonQuery();
                }

                // ANALYZE refreshes the statistics of the freshly filled staging table before the
                // joins below read it.
                result = EinDB.SQLAktion("ANALYZE t_temp_datenimport_metadaten_zeitbezogene_gkvariablen ");
                if (!result)
                {
                    AusStatus = EinDB.AusStatus;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the loop or the ANALYZE, including a missing column or an
                // int.Parse failure, ends here. In the format string, {2} is the table
                // description, {0} is the row number i and {1} is the exception text.
                AusStatus = string.Format(EinDol.Ueb(EinKontext, "Fehler beim Lesen der {2} in Zeile") + " {0}\n\n{1}", i, ex.Message, EinDol.Ueb(EinKontext, "Metadaten für zeitbezogene Gewässerknotenvariablen"));
                EinDB.TransaktionAbbrechen();
                return false;
            }

            // Vorhandene bereits angelegte Metadaten ggf. überschreiben
            if (EinUeberschreiben)
            {
                // Familie, Beschreibung, Zeiteinheit, Einheit, Kategorie, Ausgabe, Messgröße, StoffID, Bemerkung, BeschreibungBasisvariante, DatenquelleBasisvariante
                sql = $@"
UPDATE 
  kkm_metadaten.t_variablen_knoten_zeit 
SET 
  familie = t.familie, 
  beschreibung = t.beschreibung, 
  zeiteinheit = awfze.schluessel, 
  einheit = awfe.schluessel, 
  kategorie = awfk.schluessel, 
  ergebnis_schreiben = t.ausgabe, 
  messgroesse = awfm.schluessel, 
  id_stoff = stoff.id, 
  bemerkungen = t.bemerkungen, 
  variante_beschreibung = t.beschreibung_basisvariante, 
  id_quelle = t.datenquelle_basisvariante, 
  angelegt_durch_anwender = {(string.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'")}, 
  angelegt_durch_institut = {(string.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'")}, 
  angelegt_am = {$"'{DateTime.UtcNow:u}'"} 
FROM 
  t_temp_datenimport_metadaten_zeitbezogene_gkvariablen t JOIN kkm_metadaten.t_variablen_gesamt vg 
                                                          ON   t.name = vg.name 
                                                               AND vg.art = '15'
                                                          LEFT JOIN metadaten.t_auswahlfelder awfe 
                                                          ON        awfe.thema = '{EinDol.Ueb(EinKontext, "Einheit").AlsTextFuerSql()}' 
                                                                    AND t.einheit = awfe.wert 
                                                          LEFT JOIN kkm_eingangsdaten.t_auswahlfelder awfze 
                                                          ON        awfze.thema = '{EinDol.Ueb(EinKontext, "zeitbezogene Variablen > Zeiteinheit").AlsTextFuerSql()}' 
                                                                    AND t.zeiteinheit = awfze.wert 
                                                          LEFT JOIN metadaten.t_auswahlfelder awfk 
                                                          ON        awfk.thema = '{EinDol.Ueb(EinKontext, "Raum- und zeitbezogene Variablen > Kategorie").AlsTextFuerSql()}' 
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
                                                                       awfs.thema = '{EinDol.Ueb(EinKontext, "Metadaten > Stoffe > Stoffgruppe").AlsTextFuerSql()}' 
                                                                    ) stoff 
                                                          ON        t.stoff = stoff.stoff_lang 
                                                                    AND t.stoffgruppe = stoff.stoffgruppe 
                                                          LEFT JOIN metadaten.t_auswahlfelder awfm 
                                                          ON        awfm.thema = '{EinDol.Ueb(EinKontext, "Metadaten > Messgröße").AlsTextFuerSql()}' 
                                                                    AND t.messgroesse = awfm.wert 
WHERE 
  kkm_metadaten.t_variablen_knoten_zeit.id_var = vg.id ";
                // In both UPDATE forms the LEFT JOINs yield NULL when no selection-field entry
                // matches, so an unmatched unit, category or substance text clears the stored key
                // instead of keeping the old one. The SQLite form assigns a column list from a
                // correlated subquery. The list and the SELECT are matched by position and must
                // keep the same order, which differs here from the other form (bemerkungen comes
                // before id_stoff).
                if (m_DBMS == DBMS.SQLite)
                {
                    // Without the EXISTS clause the subquery would return no row for target rows
                    // whose name is not staged, and SQLite would set all listed columns of those
                    // rows to NULL. The brackets make each dotted name a single table identifier.
                    sql = $@"
UPDATE 
  [kkm_metadaten.t_variablen_knoten_zeit] 
SET 
  ( familie, beschreibung, zeiteinheit, einheit, kategorie, ergebnis_schreiben, bemerkungen, id_stoff, 
    messgroesse, variante_beschreibung, id_quelle, angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) = 
  ( 
    SELECT 
      t.familie, 
      t.beschreibung, 
      awfze.schluessel, 
      awfe.schluessel, 
      awfk.schluessel, 
      t.ausgabe, 
      t.bemerkungen, 
      stoff.id, 
      awfm.schluessel, 
      t.beschreibung_basisvariante, 
      t.datenquelle_basisvariante, 
      {(string.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'")}, 
      {(string.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'")}, 
      {$"'{DateTime.UtcNow:u}'"} 
    FROM 
      t_temp_datenimport_metadaten_zeitbezogene_gkvariablen t JOIN [kkm_metadaten.t_variablen_gesamt] vg 
                                                              ON   t.name = vg.name 
                                                                   AND vg.art = '15'
                                                              LEFT JOIN [metadaten.t_auswahlfelder] awfe 
                                                              ON        awfe.thema = '{EinDol.Ueb(EinKontext, "Einheit").AlsTextFuerSql()}' 
                                                                        AND t.einheit = awfe.wert 
                                                              LEFT JOIN [kkm_eingangsdaten.t_auswahlfelder] awfze 
                                                              ON        awfze.thema = '{EinDol.Ueb(EinKontext, "zeitbezogene Variablen > Zeiteinheit").AlsTextFuerSql()}' 
                                                                        AND t.zeiteinheit = awfze.wert 
                                                              LEFT JOIN [metadaten.t_auswahlfelder] awfk 
                                                              ON        awfk.thema = '{EinDol.Ueb(EinKontext, "Raum- und zeitbezogene Variablen > Kategorie").AlsTextFuerSql()}' 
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
                                                                           awfs.thema = '{EinDol.Ueb(EinKontext, "Metadaten > Stoffe > Stoffgruppe").AlsTextFuerSql()}' 
                                                                        ) stoff 
                                                              ON        t.stoff = stoff.stoff_lang 
                                                                        AND t.stoffgruppe = stoff.stoffgruppe 
                                                              LEFT JOIN [metadaten.t_auswahlfelder] awfm 
                                                              ON        awfm.thema = '{EinDol.Ueb(EinKontext, "Metadaten > Messgröße").AlsTextFuerSql()}' 
                                                                        AND t.messgroesse = awfm.wert 
    WHERE 
      [kkm_metadaten.t_variablen_knoten_zeit].id_var = vg.id 
  ) 
WHERE 
  EXISTS ( 
          SELECT 
            1 
          FROM 
            t_temp_datenimport_metadaten_zeitbezogene_gkvariablen t JOIN [kkm_metadaten.t_variablen_gesamt] vg 
                                                                    ON   t.name = vg.name 
                                                                         AND vg.art = '15'
          WHERE 
            [kkm_metadaten.t_variablen_knoten_zeit].id_var = vg.id 
         ) ";
                }
                // Both forms only change target rows reached through a t_variablen_gesamt row with
                // the same name and art '15'. They set the creator fields from EinAnwender and
                // EinBereich, or NULL when empty, and angelegt_am from the current UTC time in the
                // u pattern yyyy-MM-dd HH:mm:ssZ.
                result = EinDB.SQLAktion(sql);
                if (!result)
                {
                    AusStatus = EinDB.AusStatus;
                    EinDB.TransaktionAbbrechen();
                    return false;
                }
                // Records how many target rows the UPDATE changed. Because the UPDATE runs before
                // the INSERT and the INSERT's NOT EXISTS skips names already in the target, no
                // name is both updated and inserted in one run.
                m_nMetadatenZeitbezogeneGewaesserknotenVariablenAktualisiert = EinDB.DatensaetzeBetroffen;
            }

            // Einträge in Metadaten-Tabell übernehmen
            result = ErzeugeEintragInGesamtVariablenTabelle("t_temp_datenimport_metadaten_zeitbezogene_gkvariablen", VariablenArt.KnotenZeitbezogen);
            // This registration has to come before the INSERT below. The INSERT only takes staging
            // rows that find a t_variablen_gesamt row with the same name and art '15', and it uses
            // that row's id as id_var.
            if (!result)
                return false;

            // Id ist der Primärschlüssel
            sql = $@"
INSERT INTO {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}kkm_metadaten.t_variablen_knoten_zeit{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} 
  ( id_var, name, familie, beschreibung, zeiteinheit, einheit, kategorie, ergebnis_schreiben, bemerkungen, id_stoff, 
    variante_beschreibung, messgroesse, id_quelle, angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) 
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
  t.beschreibung_basisvariante, 
  awfm.schluessel, 
  t.datenquelle_basisvariante, 
  {(string.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'")}, 
  {(string.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'")}, 
  {$"'{DateTime.UtcNow:u}'"} 
FROM 
  t_temp_datenimport_metadaten_zeitbezogene_gkvariablen t JOIN {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}kkm_metadaten.t_variablen_gesamt{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} vg 
                                                          ON   t.name = vg.name 
                                                               AND vg.art = '15'
                                                          LEFT JOIN {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}metadaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} awfe 
                                                          ON        awfe.thema = '{EinDol.Ueb(EinKontext, "Einheit").AlsTextFuerSql()}' 
                                                                    AND t.einheit = awfe.wert 
                                                          LEFT JOIN {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}kkm_eingangsdaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} awfze 
                                                          ON        awfze.thema = '{EinDol.Ueb(EinKontext, "zeitbezogene Variablen > Zeiteinheit").AlsTextFuerSql()}' 
                                                                    AND t.zeiteinheit = awfze.wert 
                                                          LEFT JOIN {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}metadaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} awfk 
                                                          ON        awfk.thema = '{EinDol.Ueb(EinKontext, "Raum- und zeitbezogene Variablen > Kategorie").AlsTextFuerSql()}' 
                                                                    AND t.kategorie = awfk.wert 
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
WHERE 
  NOT EXISTS ( 
              SELECT 
                1 
              FROM 
                {(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)}kkm_metadaten.t_variablen_knoten_zeit{(m_DBMS == DBMS.SQLite ? "\"" : string.Empty)} v 
              WHERE 
                t.name = v.name 
             ) ";
            // The INSERT copies staging rows whose name is not yet in the target table and turns
            // unit, time unit, category and measured-quantity texts into keys through the
            // selection-field tables. It maps the substance and substance-group texts to a
            // t_stoffzuordnung id, and lookups without a match stay NULL. For SQLite each dotted
            // table name is wrapped in double quotes so it reads as one identifier.
            result = EinDB.SQLAktion(sql);
            if (!result)
            {
                AusStatus = EinDB.AusStatus;
                EinDB.TransaktionAbbrechen();
                return false;
            }

            // From here on the field holds the number of inserted rows, not the expected count it
            // held on entry; updated rows are counted separately in
            // m_nMetadatenZeitbezogeneGewaesserknotenVariablenAktualisiert.
            m_nMetadatenZeitbezogeneGewaesserknotenVariablen = EinDB.DatensaetzeBetroffen;
            return true;
        }
        #endregion
    }
}
