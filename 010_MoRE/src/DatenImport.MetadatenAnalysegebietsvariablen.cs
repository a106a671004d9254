/*
 * Imports metadata for area-related variables in three stages. First, rows are read from a CSV
 * file or an Excel worksheet into a column dictionary. Each row is then written into
 * t_temp_datenimport_metadaten_analysegebietsvariablen through a reusable parameterized command,
 * with data source names resolved to ids. Finally the rows move into
 * metadaten.t_variablen_flaeche: when EinUeberschreiben is set, existing rows matched by name are
 * updated, entries in the overall variable table are created, and names not yet present are
 * inserted. Text values become keys through joins against t_auswahlfelder, t_stoffzuordnung and
 * the Bilanzgröße/Spezifikation tables; most failures set AusStatus and abort the transaction.
 */
using SYVELIO;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Windows.Forms;

namespace MoRE
{
    public partial class DatenImport : IDisposable
    {
        #region Import Analysengebietsvariablen 

        /// <summary>
        /// Returns true on success or when there is nothing to import, false on any failure.
        /// m_nMetadatenRaumbezogeneVariablen is read as the input row count and overwritten at the
        /// end with the number of inserted rows. m_nMetadatenRaumbezogeneVariablenAktualisiert
        /// receives the update count. The transaction is aborted on most failures but is never
        /// committed here, so the caller must commit.
        /// </summary>
        private bool ImportMetadatenAnalysegebietsvariablen()
        {
            #region Datentransferobjekte

            // A count of zero means there are no rows, so the method succeeds without touching the
            // temporary table or the target table.
            if (m_nMetadatenRaumbezogeneVariablen == 0)
                return true;

            bool bOk;

            // Every later statement reads the whole temporary table, so rows left from an earlier
            // import would be updated or inserted again. On every DBMS except PostgreSQL the table
            // is therefore emptied first. Errors from the DELETE are passed with
            // FehlerArten.Ignorieren, yet a false result still stops the import.
            if (m_DBMS != DBMS.PostgreSQL)
            {
                bOk = EinDB.SQLAktion("DELETE FROM t_temp_datenimport_metadaten_analysegebietsvariablen ", FehlerArten.Ignorieren);

                // This early exit happens before any row is written, so no transaction abort is
                // issued.
                if (!bOk)
                {
                    AusStatus = EinDB.AusStatus;
                    return false;
                }
            }
                        
            // The dictionary maps each column label, as produced by EinDol.Ueb, to a list of cell
            // values. The same index in every list belongs to one source row, and the loop below
            // relies on that alignment.
            Dictionary<string, List<string>> dictRaumbezogeneVariablen = GibDictionaryFuerMetadatenimport(VariablenArt.Raumbezogen, m_nMetadatenRaumbezogeneVariablen);

            // strSql is reused for the Excel query, the UPDATE and the INSERT, each overwriting
            // the previous text.
            string strSql = string.Empty;

            // Both readers fill the same dictionary, so the code after this branch does not depend
            // on the file type.
            if (_istCsvImport)
                bOk = LiesCsvDatei(_importDatei, dictRaumbezogeneVariablen);
            else
            {
                // The query reads the sheet named by the translated label plus "$", selects each
                // dictionary key wrapped in backticks and joined by a comma and newline, and skips
                // rows with an empty Name. For example, with keys Name and Familie returned
                // unchanged by EinDol.Ueb, the column list becomes "`Name`,\n  `Familie`".
                strSql = string.Format(@"
SELECT 
  {2} 
FROM 
  `{0}$` 
WHERE 
  `{1}` IS NOT NULL ", EinDol.Ueb(EinKontext, "Meta Analysegebiets-Variablen"), EinDol.Ueb(EinKontext, "Name"), string.Join(",\n  ", dictRaumbezogeneVariablen.Keys.Select((k) => { return "`" + k + "`"; })));
                bOk = LiesExcelTabellenblatt(strSql, dictRaumbezogeneVariablen);
            }

            // A read failure returns false without changing AusStatus here and without aborting
            // the transaction.
            if (!bOk)
                return false;

            int nZeile = 1;

            try
            {
                // The mapping goes from source text to source id. It is extended as new sources
                // are created, so a new source named on several rows is created only once.
                Dictionary<string, int> dictUrspruengeRaumbezogeneVariablen = GibVorhandeneQuellen();

                // The row count is taken from the first column list. This assumes that all columns
                // hold the same number of entries.
                for (int i = 0; i < dictRaumbezogeneVariablen.Values.First().Count; i++)
                {
                    nZeile++;

                    // Cancellation is checked once per row, before the row is inserted. Rows
                    // already written stay in the temporary table, but the transaction is rolled
                    // back.
                    if (AusAbbruch)
                    {
                        AusStatus = EinDol.Ueb(EinKontext, "Import durch Anwender abgebrochen!");
                        EinDB.TransaktionAbbrechen();
                        return false;
                    }

                    // The progress bar advances on even nZeile only, so once every two rows.
                    // DoEvents processes pending window messages, which lets the bar repaint and
                    // user input be handled during the loop.
                    if (EinProgressBar != null && nZeile % 2 == 0)
                    {
                        EinProgressBar.Increment(1);
                        Application.DoEvents();
                    }

                    // Each value is looked up by its translated label. If a label is missing from
                    // the dictionary, a KeyNotFoundException is thrown, which the catch below
                    // reports together with the current line number.
                    string strNameRaumbezogeneVariable = dictRaumbezogeneVariablen[EinDol.Ueb(EinKontext, "Name")][i];
                    string strFamilie = dictRaumbezogeneVariablen[EinDol.Ueb(EinKontext, "Familie")][i];
                    string strStoffgruppe = dictRaumbezogeneVariablen[EinDol.Ueb(EinKontext, "Stoffgruppe")][i];
                    string strStoff = dictRaumbezogeneVariablen[EinDol.Ueb(EinKontext, "Stoff")][i];
                    string strBeschreibung = dictRaumbezogeneVariablen[EinDol.Ueb(EinKontext, "Beschreibung")][i];
                    string strEinheit = dictRaumbezogeneVariablen[EinDol.Ueb(EinKontext, "Einheit")][i];
                    string strMessgroesse = dictRaumbezogeneVariablen[EinDol.Ueb(EinKontext, "Messgröße")][i];
                    string strBemerkungen = dictRaumbezogeneVariablen[EinDol.Ueb(EinKontext, "Bemerkungen")][i];
                    string strBilanzgroesse = dictRaumbezogeneVariablen[EinDol.Ueb(EinKontext, "Bilanzgröße")][i];
                    string strSpezifikation = dictRaumbezogeneVariablen[EinDol.Ueb(EinKontext, "Spezifikation")][i];
                    string strBeschreibungBasisvariante = dictRaumbezogeneVariablen[EinDol.Ueb(EinKontext, "Beschreibung Basisvariante")][i];
                    // The source is kept as object because it holds the source text first and is
                    // replaced by the integer id of that source below.
                    object objDatenquelleBasisvariante = dictRaumbezogeneVariablen[EinDol.Ueb(EinKontext, "Datenquelle Basisvariante")][i];

                    // Datenquelle mit möglichem Synonym:

                    if (!String.IsNullOrEmpty(objDatenquelleBasisvariante.ToString()))
                    {
                        // A known source text is replaced directly by its cached id.
                        if (dictUrspruengeRaumbezogeneVariablen.ContainsKey(objDatenquelleBasisvariante.ToString()))
                        {
                            objDatenquelleBasisvariante = dictUrspruengeRaumbezogeneVariablen[objDatenquelleBasisvariante.ToString()];
                        }
                        else
                        {
                            // An unknown source text gets a new source entry. A return value of -1
                            // marks failure, which aborts the import with the offending text in
                            // the message.
                            int nIdDatenquelle = ErzeugeQuellenEintrag(objDatenquelleBasisvariante.ToString());

                            if (nIdDatenquelle == -1)
                            {
                                EinDB.AusStatus = string.Format(EinDol.Ueb(EinKontext, "Fehler beim Erzeugen einer neuen Datenquelle für Wert") + " {0}", objDatenquelleBasisvariante);
                                EinDB.TransaktionAbbrechen();
                                return false;
                            }

                            // Caching the new id lets later rows that name the same text reuse it
                            // instead of creating a duplicate source.
                            dictUrspruengeRaumbezogeneVariablen.Add(objDatenquelleBasisvariante.ToString(), nIdDatenquelle);

                            objDatenquelleBasisvariante = nIdDatenquelle;
                        }
                    }

                    // Insert:

                    m_CmdTempMetadatenRaumbezogeneVariablen.Parameters["name"].Value = strNameRaumbezogeneVariable;

                    // The command object is reused for every row, so each parameter must be
                    // assigned on every pass. Without the DBNull branches, a value from the
                    // previous row would carry over. Empty strings become SQL NULL, and NULL then
                    // matches nothing in the later lookup joins.
                    if (!string.IsNullOrEmpty(strFamilie))
                        m_CmdTempMetadatenRaumbezogeneVariablen.Parameters["familie"].Value = strFamilie;
                    else
                        m_CmdTempMetadatenRaumbezogeneVariablen.Parameters["familie"].Value = DBNull.Value;

                    if (!string.IsNullOrEmpty(strStoffgruppe))
                        m_CmdTempMetadatenRaumbezogeneVariablen.Parameters["stoffgruppe"].Value = strStoffgruppe;
                    else
                        m_CmdTempMetadatenRaumbezogeneVariablen.Parameters["stoffgruppe"].Value = DBNull.Value;

                    if (!string.IsNullOrEmpty(strStoff))
                        m_CmdTempMetadatenRaumbezogeneVariablen.Parameters["stoff"].Value = strStoff;
                    else
                        m_CmdTempMetadatenRaumbezogeneVariablen.Parameters["stoff"].Value = DBNull.Value;

                    if (!string.IsNullOrEmpty(strBeschreibung))
                        m_CmdTempMetadatenRaumbezogeneVariablen.Parameters["beschreibung"].Value = strBeschreibung;
                    else
                        m_CmdTempMetadatenRaumbezogeneVariablen.Parameters["beschreibung"].Value = DBNull.Value;

                    if (!string.IsNullOrEmpty(strEinheit))
                        m_CmdTempMetadatenRaumbezogeneVariablen.Parameters["einheit"].Value = strEinheit;
                    else
                        m_CmdTempMetadatenRaumbezogeneVariablen.Parameters["einheit"].Value = DBNull.Value;

                    if (!string.IsNullOrEmpty(strMessgroesse))
                        m_CmdTempMetadatenRaumbezogeneVariablen.Parameters["messgroesse"].Value = strMessgroesse;
                    else
                        m_CmdTempMetadatenRaumbezogeneVariablen.Parameters["messgroesse"].Value = DBNull.Value;

                    if (!string.IsNullOrEmpty(strBemerkungen))
                        m_CmdTempMetadatenRaumbezogeneVariablen.Parameters["bemerkungen"].Value = strBemerkungen;
                    else
                        m_CmdTempMetadatenRaumbezogeneVariablen.Parameters["bemerkungen"].Value = DBNull.Value;

                    if (!string.IsNullOrEmpty(strBilanzgroesse))
                        m_CmdTempMetadatenRaumbezogeneVariablen.Parameters["bilanzgroesse"].Value = strBilanzgroesse;
                    else
                        m_CmdTempMetadatenRaumbezogeneVariablen.Parameters["bilanzgroesse"].Value = DBNull.Value;

                    if (!string.IsNullOrEmpty(strSpezifikation))
                        m_CmdTempMetadatenRaumbezogeneVariablen.Parameters["spezifikation"].Value = strSpezifikation;
                    else
                        m_CmdTempMetadatenRaumbezogeneVariablen.Parameters["spezifikation"].Value = DBNull.Value;

                    if (!string.IsNullOrEmpty(strBeschreibungBasisvariante))
                        m_CmdTempMetadatenRaumbezogeneVariablen.Parameters["beschreibung_basisvariante"].Value = strBeschreibungBasisvariante;
                    else
                        m_CmdTempMetadatenRaumbezogeneVariablen.Parameters["beschreibung_basisvariante"].Value = DBNull.Value;

                    // At this point the value is either an empty string or an int id. ToString
                    // followed by int.Parse turns the id back into an int: for example, cached id
                    // 17 gives "17" and then 17.
                    if (!string.IsNullOrEmpty(objDatenquelleBasisvariante.ToString()))
                        m_CmdTempMetadatenRaumbezogeneVariablen.Parameters["datenquelle_basisvariante"].Value = int.Parse(objDatenquelleBasisvariante.ToString());
                    else
                        m_CmdTempMetadatenRaumbezogeneVariablen.Parameters["datenquelle_basisvariante"].Value = DBNull.Value;

                    // One INSERT per source row goes into the temporary table. Bulk statements
                    // later move all rows at once.
                    m_CmdTempMetadatenRaumbezogeneVariablen.ExecuteNonQuery();
                }

                // ANALYZE refreshes the database statistics for the temporary table before the
                // join-heavy UPDATE and INSERT read it. It runs on every DBMS.
                bOk = EinDB.SQLAktion("ANALYZE t_temp_datenimport_metadaten_analysegebietsvariablen ");

                if (!bOk)
                {
                    AusStatus = EinDB.AusStatus;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The translated text carries a {2} placeholder, which receives the translated
                // table label. The line number and exception message are appended after it.
                AusStatus = string.Format(EinDol.Ueb(EinKontext, "Fehler beim Lesen der {2} in Zeile") + " {0}\n\n{1}", nZeile, ex.Message, EinDol.Ueb(EinKontext, "Metadaten für Analysegebietsvariablen"));
                EinDB.TransaktionAbbrechen();
                return false;
            }

            #endregion

            #region Vorhandene Metadaten mit gleicher Bezeichnung und gleicher Methode aktualisieren

            // Existing target rows are changed only when overwriting is enabled; otherwise
            // matching names are left as they are and only new names are inserted.
            if (EinUeberschreiben)
            {
                // UPDATE ... FROM matches temporary rows to t_variablen_gesamt by name with art
                // '2' and updates the t_variablen_flaeche row whose id_var equals that id. LEFT
                // JOINs turn the unit, substance group plus substance, balance quantity plus
                // specification, and measured quantity text into keys, and give NULL where no
                // match exists. The creator fields become NULL when empty. The timestamp uses the
                // "u" format, for example '2000-01-02 03:04:05Z'.
                strSql = string.Format(@"
UPDATE 
  metadaten.t_variablen_flaeche 
SET 
  beschreibung = t.beschreibung, 
  iwg_einheit = awf_iwg_einheit.schluessel, 
  bemerkungen = t.bemerkungen, 
  id_stoff = s.id, 
  familie = t.familie, 
  id_spezifikation = tspez.id_spezifikation, 
  variante_beschreibung = t.beschreibung_basisvariante, 
  messgroesse = awf_messgroesse.schluessel, 
  id_quelle = t.datenquelle_basisvariante, 
  angelegt_durch_anwender = {3}, 
  angelegt_durch_institut = {4}, 
  angelegt_am = {5} 
FROM 
  t_temp_datenimport_metadaten_analysegebietsvariablen t JOIN metadaten.t_variablen_gesamt z 
                                                         ON   t.name = z.name 
                                                              AND z.art = '2'
                                                         LEFT JOIN metadaten.t_auswahlfelder awf_iwg_einheit 
                                                         ON        awf_iwg_einheit.thema = '{0}' 
                                                                   AND t.einheit = awf_iwg_einheit.wert 
                                                         LEFT JOIN ( 
                                                                    SELECT 
                                                                      sz.id, 
                                                                      sz.stoff_lang, 
                                                                      awf_stoffgruppe.wert AS stoffgruppe 
                                                                    FROM 
                                                                      metadaten.t_stoffzuordnung sz JOIN metadaten.t_auswahlfelder awf_stoffgruppe 
                                                                                                    ON   sz.stoffgruppe = awf_stoffgruppe.schluessel 
                                                                    WHERE 
                                                                      awf_stoffgruppe.thema = '{1}' 
                                                                   ) s 
                                                         ON        t.stoff = s.stoff_lang 
                                                                   AND t.stoffgruppe = s.stoffgruppe 
                                                         LEFT JOIN ( 
                                                                    SELECT 
                                                                      t_spezifikationen.id AS id_spezifikation, 
                                                                      bilanzgroessen.bezeichnung AS bilanzgroesse, 
                                                                      t_spezifikationen.bezeichnung AS spezifikation 
                                                                    FROM 
                                                                      metadaten.t_bilanzgroessen bilanzgroessen JOIN metadaten.t_spezifikationen t_spezifikationen 
                                                                                                                ON   bilanzgroessen.id = t_spezifikationen.id_bilanzgroesse 
                                                                   ) tspez 
                                                         ON        t.bilanzgroesse = tspez.bilanzgroesse 
                                                                   AND t.spezifikation = tspez.spezifikation 
                                                         LEFT JOIN metadaten.t_auswahlfelder awf_messgroesse 
                                                         ON        awf_messgroesse.thema = '{2}' 
                                                                   AND t.messgroesse = awf_messgroesse.wert 
WHERE 
  metadaten.t_variablen_flaeche.id_var = z.id ", EinDol.Ueb(EinKontext, "Einheit").AlsTextFuerSql(), EinDol.Ueb(EinKontext, "Metadaten > Stoffe > Stoffgruppe").AlsTextFuerSql(), EinDol.Ueb(EinKontext, "Metadaten > Messgröße").AlsTextFuerSql(), string.IsNullOrEmpty(EinAnwender) ? "NULL" : string.Format("'{0}'", EinAnwender.AlsTextFuerSql()), string.IsNullOrEmpty(EinBereich) ? "NULL" : string.Format("'{0}'", EinBereich.AlsTextFuerSql()), string.Format("'{0:u}'", DateTime.UtcNow));

                // SQLite replaces the statement above with a variant that sets each column through
                // its own correlated subquery. A subquery without a matching row yields NULL, the
                // same effect as the LEFT JOINs. EXISTS limits the update to target rows that have
                // a matching temporary row. Bracketed names keep "metadaten.t_..." as a single
                // table name.
                if (m_DBMS == DBMS.SQLite)
                {
                    strSql = string.Format(@"
UPDATE 
  [metadaten.t_variablen_flaeche] 
SET 
  beschreibung = (
      SELECT 
        t.beschreibung 
      FROM 
        t_temp_datenimport_metadaten_analysegebietsvariablen t JOIN [metadaten.t_variablen_gesamt] z 
                                                               ON   t.name = z.name
      WHERE 
        [metadaten.t_variablen_flaeche].id_var = z.id 
    ), 
  iwg_einheit = (
      SELECT 
        awf_iwg_einheit.schluessel 
      FROM 
        t_temp_datenimport_metadaten_analysegebietsvariablen t JOIN [metadaten.t_variablen_gesamt] z 
                                                               ON   t.name = z.name
                                                               JOIN [metadaten.t_auswahlfelder] awf_iwg_einheit 
                                                               ON   awf_iwg_einheit.thema = '{0}' 
                                                                    AND t.einheit = awf_iwg_einheit.wert 
      WHERE 
        [metadaten.t_variablen_flaeche].id_var = z.id 
    ), 
  bemerkungen = (
      SELECT 
        t.bemerkungen 
      FROM 
        t_temp_datenimport_metadaten_analysegebietsvariablen t JOIN [metadaten.t_variablen_gesamt] z 
                                                               ON   t.name = z.name
      WHERE 
        [metadaten.t_variablen_flaeche].id_var = z.id 
  ), 
  id_stoff = (
      SELECT 
        sz.id 
      FROM 
        [metadaten.t_stoffzuordnung] sz JOIN [metadaten.t_auswahlfelder] awf_stoffgruppe 
                                        ON   awf_stoffgruppe.thema = '{1}' 
                                             AND sz.stoffgruppe = awf_stoffgruppe.schluessel 
                                        JOIN t_temp_datenimport_metadaten_analysegebietsvariablen t 
                                        ON   t.stoff = sz.stoff_lang 
                                             AND t.stoffgruppe = awf_stoffgruppe.wert 
                                        JOIN [metadaten.t_variablen_gesamt] z 
                                        ON   t.name = z.name
      WHERE 
        [metadaten.t_variablen_flaeche].id_var = z.id 
    ), 
  familie = (
      SELECT 
        t.familie 
      FROM 
        t_temp_datenimport_metadaten_analysegebietsvariablen t JOIN [metadaten.t_variablen_gesamt] z 
                                                               ON   t.name = z.name
      WHERE 
        [metadaten.t_variablen_flaeche].id_var = z.id 
  ), 
  id_spezifikation = (
      SELECT 
        t_spezifikationen.id 
      FROM 
        [metadaten.t_bilanzgroessen] bilanzgroessen JOIN [metadaten.t_spezifikationen] t_spezifikationen 
                                                    ON   bilanzgroessen.id = t_spezifikationen.id_bilanzgroesse 
                                                    JOIN t_temp_datenimport_metadaten_analysegebietsvariablen t 
                                                    ON   t.bilanzgroesse = bilanzgroessen.bezeichnung 
                                                         AND t.spezifikation = t_spezifikationen.bezeichnung 
                                                    JOIN [metadaten.t_variablen_gesamt] z 
                                                    ON   t.name = z.name
      WHERE 
        [metadaten.t_variablen_flaeche].id_var = z.id 
    ), 
  variante_beschreibung = (
      SELECT 
        t.beschreibung_basisvariante 
      FROM 
        t_temp_datenimport_metadaten_analysegebietsvariablen t JOIN [metadaten.t_variablen_gesamt] z 
                                                               ON   t.name = z.name
      WHERE 
        [metadaten.t_variablen_flaeche].id_var = z.id 
  ), 
  messgroesse = (
      SELECT 
        awf_messgroesse.schluessel 
      FROM 
        t_temp_datenimport_metadaten_analysegebietsvariablen t JOIN [metadaten.t_variablen_gesamt] z 
                                                               ON   t.name = z.name
                                                               JOIN [metadaten.t_auswahlfelder] awf_messgroesse 
                                                               ON   awf_messgroesse.thema = '{2}' 
                                                                    AND t.messgroesse = awf_messgroesse.wert 
      WHERE 
        [metadaten.t_variablen_flaeche].id_var = z.id 
  ), 
  id_quelle = (
      SELECT 
        t.datenquelle_basisvariante 
      FROM 
        t_temp_datenimport_metadaten_analysegebietsvariablen t JOIN [metadaten.t_variablen_gesamt] z 
                                                               ON   t.name = z.name
      WHERE 
        [metadaten.t_variablen_flaeche].id_var = z.id 
  ), 
  angelegt_durch_anwender = {3}, 
  angelegt_durch_institut = {4}, 
  angelegt_am = {5} 
WHERE 
  EXISTS ( 
          SELECT 
            1 
          FROM 
            t_temp_datenimport_metadaten_analysegebietsvariablen t JOIN [metadaten.t_variablen_gesamt] z 
                                                                   ON   t.name = z.name
                                                                        AND z.art = '2'
          WHERE 
            [metadaten.t_variablen_flaeche].id_var = z.id 
         ) ", EinDol.Ueb(EinKontext, "Einheit").AlsTextFuerSql(), EinDol.Ueb(EinKontext, "Metadaten > Stoffe > Stoffgruppe").AlsTextFuerSql(), EinDol.Ueb(EinKontext, "Metadaten > Messgröße").AlsTextFuerSql(), string.IsNullOrEmpty(EinAnwender) ? "NULL" : string.Format("'{0}'", EinAnwender.AlsTextFuerSql()), string.IsNullOrEmpty(EinBereich) ? "NULL" : string.Format("'{0}'", EinBereich.AlsTextFuerSql()), string.Format("'{0:u}'", DateTime.UtcNow));
                }

                // On SQLite this runs the rewritten statement; otherwise it runs the UPDATE ...
                // FROM form.
                bOk = EinDB.SQLAktion(strSql);

                if (!bOk)
                {
                    AusStatus = EinDB.AusStatus;
                    EinDB.TransaktionAbbrechen();
                    return false;
                }

                // DatensaetzeBetroffen is read immediately after the UPDATE, before any other
                // statement can change it.
                m_nMetadatenRaumbezogeneVariablenAktualisiert = EinDB.DatensaetzeBetroffen;
            }
            #endregion

            // This must run before the INSERT, which takes id_var from t_variablen_gesamt through
            // an inner join on name with art '2'. Without that entry, new names would find no id
            // and be dropped silently.
            bOk = ErzeugeEintragInGesamtVariablenTabelle("t_temp_datenimport_metadaten_analysegebietsvariablen", VariablenArt.Raumbezogen);

            if (!bOk)
                return false;

            // {0} is a double quote under SQLite, so each dotted name forms a single quoted
            // identifier; otherwise it is empty. Placeholders {1}–{3} hold the creator values and
            // {4}–{6} the lookup themes, an order different from the UPDATE. NOT EXISTS on name
            // skips rows already in t_variablen_flaeche, so updated rows are not inserted twice.
            strSql = string.Format(@"
INSERT INTO {0}metadaten.t_variablen_flaeche{0} 
  ( id_var, name, beschreibung, iwg_einheit, bemerkungen, id_stoff, familie, 
    id_spezifikation, variante_beschreibung, messgroesse, id_quelle, 
    angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) 
SELECT 
  vg.id,
  t.name, 
  t.beschreibung, 
  awf_iwg_einheit.schluessel, 
  t.bemerkungen, 
  s.id, 
  t.familie, 
  tspez.id_spezifikation, 
  t.beschreibung_basisvariante, 
  awf_messgroesse.schluessel, 
  t.datenquelle_basisvariante, 
  {1}, 
  {2}, 
  {3} 
FROM 
  t_temp_datenimport_metadaten_analysegebietsvariablen t JOIN {0}metadaten.t_variablen_gesamt{0} vg 
                                                         ON   t.name = vg.name 
                                                              AND vg.art = '2'
                                                         LEFT JOIN {0}metadaten.t_auswahlfelder{0} awf_iwg_einheit 
                                                         ON        awf_iwg_einheit.thema = '{4}' 
                                                                   AND t.einheit = awf_iwg_einheit.wert 
                                                         LEFT JOIN ( 
                                                                    SELECT 
                                                                      sz.id, 
                                                                      sz.stoff_lang, 
                                                                      awf_stoffgruppe.wert AS stoffgruppe 
                                                                    FROM 
                                                                      {0}metadaten.t_stoffzuordnung{0} sz JOIN {0}metadaten.t_auswahlfelder{0} awf_stoffgruppe 
                                                                                                          ON   sz.stoffgruppe = awf_stoffgruppe.schluessel 
                                                                    WHERE 
                                                                      awf_stoffgruppe.thema = '{5}' 
                                                                   ) s 
                                                         ON        t.stoff = s.stoff_lang 
                                                                   AND t.stoffgruppe = s.stoffgruppe 
                                                         LEFT JOIN ( 
                                                                    SELECT 
                                                                      t_spezifikationen.id AS id_spezifikation, 
                                                                      bilanzgroessen.bezeichnung AS bilanzgroesse, 
                                                                      t_spezifikationen.bezeichnung AS spezifikation 
                                                                    FROM 
                                                                      {0}metadaten.t_bilanzgroessen{0} bilanzgroessen JOIN {0}metadaten.t_spezifikationen{0} t_spezifikationen 
                                                                                                                      ON   bilanzgroessen.id = t_spezifikationen.id_bilanzgroesse 
                                                                   ) tspez 
                                                         ON        t.bilanzgroesse = tspez.bilanzgroesse 
                                                                   AND t.spezifikation = tspez.spezifikation 
                                                         LEFT JOIN {0}metadaten.t_auswahlfelder{0} awf_messgroesse 
                                                         ON        awf_messgroesse.thema = '{6}' 
                                                                   AND t.messgroesse = awf_messgroesse.wert 
WHERE 
  NOT EXISTS ( 
              SELECT 
                1 
              FROM 
                {0}metadaten.t_variablen_flaeche{0} z 
              WHERE 
                t.name = z.name 
             ) ", m_DBMS == DBMS.SQLite ? "\"" : "", string.IsNullOrEmpty(EinAnwender) ? "NULL" : string.Format("'{0}'", EinAnwender.AlsTextFuerSql()), string.IsNullOrEmpty(EinBereich) ? "NULL" : string.Format("'{0}'", EinBereich.AlsTextFuerSql()), string.Format("'{0:u}'", DateTime.UtcNow), EinDol.Ueb(EinKontext, "Einheit").AlsTextFuerSql(), EinDol.Ueb(EinKontext, "Metadaten > Stoffe > Stoffgruppe").AlsTextFuerSql(), EinDol.Ueb(EinKontext, "Metadaten > Messgröße").AlsTextFuerSql());

            // Unlike the UPDATE, the INSERT runs on every DBMS and regardless of
            // EinUeberschreiben.
            bOk = EinDB.SQLAktion(strSql);

            if (!bOk)
            {
                AusStatus = EinDB.AusStatus;
                EinDB.TransaktionAbbrechen();
                return false;
            }

            // The input count is replaced with the number of newly inserted rows. Rows that were
            // only updated are counted in m_nMetadatenRaumbezogeneVariablenAktualisiert instead.
            m_nMetadatenRaumbezogeneVariablen = EinDB.DatensaetzeBetroffen;

            // Success leaves the transaction open, so the caller must commit it.
            return true;
        }
        #endregion
    }
}
