/*
 * Imports water-quality measurement rows (LAWA number, substance, date, value and sample
 * attributes) from an Excel sheet or a CSV file into the database, as one part of the partial
 * DatenImport class. The columns are first read into a dictionary of parallel string lists keyed
 * by header text. Each row is then parsed and written one at a time through
 * m_CmdTempGuetemessungen into the staging table t_temp_datenimport_guetemessungen. From that
 * staging table, matching target rows are updated when EinUeberschreiben is set, and unmatched
 * rows are inserted, with substance names and option texts resolved through joins. On any failure
 * the method sets AusStatus and returns false, calling EinDB.TransaktionAbbrechen on every failure
 * path after reading has finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SYVELIO;
using MelleLor;
using Microsoft.VisualBasic;
using DbCommand = System.Data.Common.DbCommand;

namespace MoRE
{
    /// <summary>
    /// klasse zur überführung von Daten von EXCEL nach Datenbank (Gütemessungen)
    /// </summary>
    public partial class DatenImport : IDisposable
    {
        /// <summary>
        /// importiert die eingetragenen Immissionsdaten
        /// </summary>
        private bool ImportGuetemessungen()
        {
            // A zero count means there is nothing to import. Returning true lets the caller carry
            // on as if the import had succeeded. The same field is overwritten at the end with the
            // number of inserted rows.
            if (m_nGuetemessungen == 0)
            {
                return true;
            }

            bool bOK;
            
            // The staging table is emptied explicitly only for SQLite. If this step were left out,
            // rows left over from an earlier run would take part in the UPDATE and INSERT below.
            if (m_DBMS == DBMS.SQLite)
            {
                bOK = this.EinDB.SQLAktion("DELETE FROM t_temp_datenimport_guetemessungen ", SYVELIO.FehlerArten.Keine);

                if (!bOK)
                {
                    // The database status is copied so the caller sees why the DELETE failed. No
                    // transaction abort is attempted this early.
                    AusStatus = EinDB.AusStatus;
                    
                    return false;
                }
            }
            

            // Keys are compared case-insensitively, so the lookups further down match a header
            // whatever its case. Each list is created with m_nGuetemessungen as its capacity. The
            // lists are filled in parallel, so index i across all lists forms one row, and they
            // must all have the same length.
            var dctSpalten = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);        // Spaltenname -> Spaltenwerte 
            {
                // Every key is the text EinDol.Ueb returns for the given header name. The same
                // call rebuilds the key for the column list in the SELECT and for the per-row
                // lookups, so the three places must use identical names. A duplicate key would
                // make Add throw.
                dctSpalten.Add(EinDol.Ueb(EinKontext, "LAWA-Nummer"), new List<string>(m_nGuetemessungen));
                dctSpalten.Add(EinDol.Ueb(EinKontext, "Stoff"), new List<string>(m_nGuetemessungen));
                dctSpalten.Add(EinDol.Ueb(EinKontext, "Datum"), new List<string>(m_nGuetemessungen));
                dctSpalten.Add(EinDol.Ueb(EinKontext, "Messwert"), new List<string>(m_nGuetemessungen));
                dctSpalten.Add(EinDol.Ueb(EinKontext, "Probenart"), new List<string>(m_nGuetemessungen));
                dctSpalten.Add(EinDol.Ueb(EinKontext, "Beprobungsart"), new List<string>(m_nGuetemessungen));
                dctSpalten.Add(EinDol.Ueb(EinKontext, "Bestimmungsgrenze"), new List<string>(m_nGuetemessungen));
                dctSpalten.Add(EinDol.Ueb(EinKontext, "Bezug BG"), new List<string>(m_nGuetemessungen));
                dctSpalten.Add(EinDol.Ueb(EinKontext, "Einheit"), new List<string>(m_nGuetemessungen));
                dctSpalten.Add(EinDol.Ueb(EinKontext, "Mischprobendauer"), new List<string>(m_nGuetemessungen));
                dctSpalten.Add(EinDol.Ueb(EinKontext, "Messung verwenden"), new List<string>(m_nGuetemessungen));
            }
            
            // strSql is reused later for the UPDATE and INSERT statements.
            string strSql = string.Empty;
            
            // Werte aus Excel-Tabellenblatt (oder CSV-Datei) holen
            if (this._istCsvImport)
            {
                // CSV-Datei kann nicht per SQL gelesen werden
                bOK = this.LiesCsvDatei(this._importDatei, dctSpalten);
            }
            else
            {
                // Placeholder {0} is the sheet name followed by $, which is how Excel sheets are
                // addressed as tables through an OLE DB query. {1} is the LAWA column used to skip
                // rows where it is empty. {2} is the back-quoted column list, for example
                // "`LAWA-Nummer`,\n  `Stoff`, ...", built in dictionary key order.
                strSql = string.Format(@"
SELECT 
  {2} 
FROM 
  `{0}$` 
WHERE 
  `{1}` IS NOT NULL ",
                    this.EinDol.Ueb(this.EinKontext, "Gütemessungen"), 
                    this.EinDol.Ueb(this.EinKontext, "LAWA-Nummer"), 
                    string.Join(",\n  ", dctSpalten.Keys.Select(k => "`" + k + "`"))
                );
                
                // LiesExcelTabellenblatt runs the query and appends the values into the lists of
                // dctSpalten.
                bOK = LiesExcelTabellenblatt(strSql, dctSpalten);
            }
            
            // If reading fails, the method returns without touching AusStatus or the transaction
            // here.
            if (!bOK)
            {
                return false;
            }
            
            // nZeile is always i + 2 inside the loop, so the first data row is reported as row 2.
            // This number appears only in the error message in the catch block.
            int nZeile = 1;
            try
            {
                // The row count is taken from whichever list First returns. This is correct only
                // because all lists were filled to the same length.
                for (int i = 0, loopTo = dctSpalten.Values.First().Count - 1; i <= loopTo; i++)
                {
                    nZeile = nZeile + 1;
                    
                    // diverse Dinge tun und Benutzerabbruch erlauben
                    if (AusAbbruch)
                    {
                        // The abort flag is checked once per row. Cancelling discards everything
                        // written to the staging table through the transaction abort.
                        AusStatus = EinDol.Ueb(EinKontext, "Import durch Anwender abgebrochen!");
                        
                        this.EinDB.TransaktionAbbrechen();
                        return false;
                    }
                    
                    
                    if (this.EinProgressBar != null)
                    {
                        // The bar advances only on even nZeile, that is every second row. For
                        // example, 10 rows give nZeile values 2 to 11 and therefore 5 increments.
                        // DoEvents lets the form process pending input, such as a cancel that sets
                        // AusAbbruch, between rows.
                        if (nZeile % 2 == 0)
                        {
                            this.EinProgressBar.Increment(1);
                            Application.DoEvents();
                        }
                    }


                    // Values are fetched with the same keys used when the dictionary was filled. A
                    // key built differently here would throw KeyNotFoundException, which the catch
                    // reports with the current row.
                    string strLawaNr = dctSpalten[EinDol.Ueb(EinKontext, "LAWA-Nummer")][i];
                    string strStoff = dctSpalten[EinDol.Ueb(EinKontext, "Stoff")][i];
                    string strDatum = dctSpalten[EinDol.Ueb(EinKontext, "Datum")][i];
                    string strMesswert = dctSpalten[EinDol.Ueb(EinKontext, "Messwert")][i];
                    string strProbenart = dctSpalten[EinDol.Ueb(EinKontext, "Probenart")][i];
                    string strBeprobungsart = dctSpalten[EinDol.Ueb(EinKontext, "Beprobungsart")][i];
                    string strBestimmungsgrenze = dctSpalten[EinDol.Ueb(EinKontext, "Bestimmungsgrenze")][i];
                    string strBezugBG = dctSpalten[EinDol.Ueb(EinKontext, "Bezug BG")][i];
                    string strEinheit = dctSpalten[EinDol.Ueb(EinKontext, "Einheit")][i];
                    string strMischprobendauer = dctSpalten[EinDol.Ueb(EinKontext, "Mischprobendauer")][i];
                    string strMessungVerwenden = dctSpalten[EinDol.Ueb(EinKontext, "Messung verwenden")][i];
                    
                    
                    // The command must already have parameters with these exact names. LAWA number
                    // and substance are passed as raw text, and the substance is turned into an id
                    // later by joining on its name.
                    m_CmdTempGuetemessungen.Parameters["lawa_nr_guetemessstelle"].Value = strLawaNr;
                    m_CmdTempGuetemessungen.Parameters["stoff"].Value = strStoff;
                   
                    DateTime dtmDatum;
                    // DateTime.TryParse uses the current culture. Text that cannot be parsed,
                    // including an empty cell, becomes NULL rather than an error, so the row is
                    // still staged, but NULL never equals any date in the match conditions below.
                    if (DateTime.TryParse(strDatum, out dtmDatum))
                    {
                        m_CmdTempGuetemessungen.Parameters["datum"].Value = dtmDatum;
                    }
                    else
                    {
                        m_CmdTempGuetemessungen.Parameters["datum"].Value = DBNull.Value;
                    }
                    
                    
                    double dMesswert;
                    
                    // double.TryParse also follows the current culture. Under a German culture,
                    // "1,5" becomes 1.5, while anything unparsable becomes NULL.
                    if (double.TryParse(strMesswert, out dMesswert))
                    {
                        m_CmdTempGuetemessungen.Parameters["messwert"].Value = dMesswert; 
                    }
                    else
                    {
                        m_CmdTempGuetemessungen.Parameters["messwert"].Value = DBNull.Value;
                    }
                    
                    
                    // Probenart and Beprobungsart stay as display text here. The UPDATE and INSERT
                    // map them to a key through metadaten.t_auswahlfelder, and text with no match
                    // there yields NULL.
                    m_CmdTempGuetemessungen.Parameters["probenart"].Value = strProbenart; 
                    m_CmdTempGuetemessungen.Parameters["beprobungsart"].Value = strBeprobungsart;
                    
                    
                    double dBestimmungsgrenze;
                    
                    if (double.TryParse(strBestimmungsgrenze, out dBestimmungsgrenze))
                    {
                        m_CmdTempGuetemessungen.Parameters["bestimmungsgrenze"].Value = dBestimmungsgrenze; 
                    }
                    else
                    {
                        m_CmdTempGuetemessungen.Parameters["bestimmungsgrenze"].Value = DBNull.Value;
                    }
                    
                    
                    // Wert aus Texteingabe in true, false oder NULL bool-Wertvariable umsetzen:
                    this.BereinigeBooleanText(ref strBezugBG);

                    // bool.TryParse accepts only "true" or "false", ignoring case and surrounding
                    // white space. Any other cleaned text is stored as NULL.
                    bool bBezugBG;

                    if (bool.TryParse(strBezugBG, out bBezugBG))
                    {
                        m_CmdTempGuetemessungen.Parameters["bezug_bg"].Value = bBezugBG; 
                    }
                    else
                    {
                        m_CmdTempGuetemessungen.Parameters["bezug_bg"].Value = DBNull.Value;
                    }
                    
                    
                    // An empty unit is stored as NULL. Any other text is passed unchanged.
                    if (string.IsNullOrEmpty(strEinheit))
                    {
                        m_CmdTempGuetemessungen.Parameters["einheit"].Value = DBNull.Value;
                    }
                    else
                    {
                        m_CmdTempGuetemessungen.Parameters["einheit"].Value = strEinheit;
                    }
                    
                    
                    int nMischprobendauer;
                    // Only whole numbers parse here, so "1,5" or "2h" becomes NULL.
                    if (int.TryParse(strMischprobendauer, out nMischprobendauer))
                    {
                        m_CmdTempGuetemessungen.Parameters["mischprobendauer"].Value = nMischprobendauer; 
                    }
                    else
                    {
                        m_CmdTempGuetemessungen.Parameters["mischprobendauer"].Value = DBNull.Value;
                    }
                    
                    
                    // Wert aus Texteingabe in true, false oder NULL bool-Wertvariable umsetzen:
                    this.BereinigeBooleanText(ref strMessungVerwenden);
                    
                    // The initial false is always overwritten by TryParse and has no effect on the
                    // stored value.
                    var bMessungVerwenden = false;
                    
                    if (bool.TryParse(strMessungVerwenden, out bMessungVerwenden))
                    {
                        m_CmdTempGuetemessungen.Parameters["messung_verwenden"].Value = bMessungVerwenden; 
                    }
                    else
                    {
                        m_CmdTempGuetemessungen.Parameters["messung_verwenden"].Value = DBNull.Value;
                    }
                    
                    
                    // One execution per row. An exception from any row is caught below and
                    // reported with that row's nZeile.
                    this.m_CmdTempGuetemessungen.ExecuteNonQuery();
                }
                
                
                // ANALYZE refreshes the statistics for the freshly filled staging table before the
                // joins below read it. This runs for every database type.
                bOK = this.EinDB.SQLAktion("ANALYZE t_temp_datenimport_guetemessungen ");
                
                if (!bOK)
                {
                    AusStatus = this.EinDB.AusStatus;
                    
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The text from EinDol.Ueb receives the sheet label at {2}, then the row number
                // and exception message are appended. An example result is "...in Zeile 5"
                // followed by a blank line and ex.Message.
                AusStatus = string.Format(this.EinDol.Ueb(this.EinKontext, "Fehler beim Lesen der {2} in Zeile") + " {0}\n\n{1}", nZeile, ex.Message, EinDol.Ueb(EinKontext, "Gütemessungen"));
                
                EinDB.TransaktionAbbrechen();
                
                return false;
            }

            
            // Without EinUeberschreiben, existing rows with the same LAWA number, substance and
            // date stay unchanged, and the INSERT below skips them.
            if (this.EinUeberschreiben)
            {
                // bestehende Datensätze aktualisieren:
                strSql = $@"
UPDATE 
  immissionsmodul.t_guetemessungen 
SET 
  messwert = t.messwert, 
  probenart = awfp.schluessel, 
  beprobungsart = awfb.schluessel, 
  bestimmungsgrenze = t.bestimmungsgrenze, 
  bezug_bg = t.bezug_bg, 
  einheit = t.einheit, 
  mischprobendauer = t.mischprobendauer, 
  messung_verwenden = t.messung_verwenden, 
  angelegt_durch_anwender = {(string.IsNullOrEmpty(this.EinAnwender) ? "NULL" : string.Format("'{0}'", SYVELIO.Erweiterungen.AlsTextFuerSql(this.EinAnwender)))}, 
  angelegt_durch_institut = {(string.IsNullOrEmpty(this.EinBereich) ? "NULL" : string.Format("'{0}'", SYVELIO.Erweiterungen.AlsTextFuerSql(this.EinBereich)))}, 
  angelegt_am = {string.Format("'{0:u}'", DateTime.UtcNow.ToString("u"))} 
FROM 
  t_temp_datenimport_guetemessungen t LEFT JOIN immissionsmodul.t_guetemessungen_stoffe gs 
                                      ON        t.stoff = gs.stoffname 
                                      LEFT JOIN metadaten.t_auswahlfelder awfp 
                                      ON        t.probenart = awfp.wert 
                                                AND awfp.thema = '{SYVELIO.Erweiterungen.AlsTextFuerSql(this.EinDol.Ueb(this.EinKontext, "Immissionsmodul > Gütemessungen > Probenart"))}' 
                                      LEFT JOIN metadaten.t_auswahlfelder awfb 
                                      ON        t.beprobungsart = awfb.wert 
                                                AND awfb.thema = '{SYVELIO.Erweiterungen.AlsTextFuerSql(this.EinDol.Ueb(this.EinKontext, "Immissionsmodul > Gütemessungen > Beprobungsart"))}' 
WHERE 
      immissionsmodul.t_guetemessungen.lawa_nr_guetemessstelle = t.lawa_nr_guetemessstelle 
  AND immissionsmodul.t_guetemessungen.id_stoff = gs.id 
  AND immissionsmodul.t_guetemessungen.datum = t.datum ";
                
                // SQLite gets its own statement built from correlated subqueries. Each column gets
                // its own subquery that repeats the same three-part match. The bracket quoting
                // makes the dotted name one table identifier. The EXISTS clause is required here,
                // because without it every unmatched target row would have its columns set to NULL
                // by the empty subqueries.
                if (m_DBMS == DBMS.SQLite)
                {
                    strSql = $@"
UPDATE 
  [immissionsmodul.t_guetemessungen] 
SET 
  messwert = (
      SELECT 
        messwert 
      FROM 
        t_temp_datenimport_guetemessungen t LEFT JOIN [immissionsmodul.t_guetemessungen_stoffe] gs 
                                            ON        t.stoff = gs.stoffname 
      WHERE 
            [immissionsmodul.t_guetemessungen].lawa_nr_guetemessstelle = t.lawa_nr_guetemessstelle 
        AND [immissionsmodul.t_guetemessungen].id_stoff = gs.id 
        AND [immissionsmodul.t_guetemessungen].datum = t.datum 
    ), 
  probenart = (
      SELECT 
        awfp.schluessel 
      FROM 
        t_temp_datenimport_guetemessungen t LEFT JOIN [immissionsmodul.t_guetemessungen_stoffe] gs 
                                            ON        t.stoff = gs.stoffname 
                                            LEFT JOIN [metadaten.t_auswahlfelder] awfp 
                                            ON        t.probenart = awfp.wert 
                                                      AND awfp.thema = '{SYVELIO.Erweiterungen.AlsTextFuerSql(this.EinDol.Ueb(this.EinKontext, "Immissionsmodul > Gütemessungen > Probenart"))}' 
      WHERE 
            [immissionsmodul.t_guetemessungen].lawa_nr_guetemessstelle = t.lawa_nr_guetemessstelle 
        AND [immissionsmodul.t_guetemessungen].id_stoff = gs.id 
        AND [immissionsmodul.t_guetemessungen].datum = t.datum 
    ), 
  beprobungsart = (
      SELECT 
        awfb.schluessel 
      FROM 
        t_temp_datenimport_guetemessungen t LEFT JOIN [immissionsmodul.t_guetemessungen_stoffe] gs 
                                            ON        t.stoff = gs.stoffname 
                                            LEFT JOIN [metadaten.t_auswahlfelder] awfb 
                                            ON        t.beprobungsart = awfb.wert 
                                                      AND awfb.thema = '{SYVELIO.Erweiterungen.AlsTextFuerSql(this.EinDol.Ueb(this.EinKontext, "Immissionsmodul > Gütemessungen > Beprobungsart"))}' 
      WHERE 
            [immissionsmodul.t_guetemessungen].lawa_nr_guetemessstelle = t.lawa_nr_guetemessstelle 
        AND [immissionsmodul.t_guetemessungen].id_stoff = gs.id 
        AND [immissionsmodul.t_guetemessungen].datum = t.datum 
    ), 
  bestimmungsgrenze = (
      SELECT 
        bestimmungsgrenze 
      FROM 
        t_temp_datenimport_guetemessungen t LEFT JOIN [immissionsmodul.t_guetemessungen_stoffe] gs 
                                            ON        t.stoff = gs.stoffname 
      WHERE 
            [immissionsmodul.t_guetemessungen].lawa_nr_guetemessstelle = t.lawa_nr_guetemessstelle 
        AND [immissionsmodul.t_guetemessungen].id_stoff = gs.id 
        AND [immissionsmodul.t_guetemessungen].datum = t.datum 
    ), 
  bezug_bg = (
      SELECT 
        bezug_bg 
      FROM 
        t_temp_datenimport_guetemessungen t LEFT JOIN [immissionsmodul.t_guetemessungen_stoffe] gs 
                                            ON        t.stoff = gs.stoffname 
      WHERE 
            [immissionsmodul.t_guetemessungen].lawa_nr_guetemessstelle = t.lawa_nr_guetemessstelle 
        AND [immissionsmodul.t_guetemessungen].id_stoff = gs.id 
        AND [immissionsmodul.t_guetemessungen].datum = t.datum 
    ), 
  einheit = (
      SELECT 
        einheit 
      FROM 
        t_temp_datenimport_guetemessungen t LEFT JOIN [immissionsmodul.t_guetemessungen_stoffe] gs 
                                            ON        t.stoff = gs.stoffname 
      WHERE 
            [immissionsmodul.t_guetemessungen].lawa_nr_guetemessstelle = t.lawa_nr_guetemessstelle 
        AND [immissionsmodul.t_guetemessungen].id_stoff = gs.id 
        AND [immissionsmodul.t_guetemessungen].datum = t.datum 
    ), 
  mischprobendauer = (
      SELECT 
        mischprobendauer 
      FROM 
        t_temp_datenimport_guetemessungen t LEFT JOIN [immissionsmodul.t_guetemessungen_stoffe] gs 
                                            ON        t.stoff = gs.stoffname 
      WHERE 
            [immissionsmodul.t_guetemessungen].lawa_nr_guetemessstelle = t.lawa_nr_guetemessstelle 
        AND [immissionsmodul.t_guetemessungen].id_stoff = gs.id 
        AND [immissionsmodul.t_guetemessungen].datum = t.datum 
    ), 
  messung_verwenden = (
      SELECT 
        messung_verwenden 
      FROM 
        t_temp_datenimport_guetemessungen t LEFT JOIN [immissionsmodul.t_guetemessungen_stoffe] gs 
                                            ON        t.stoff = gs.stoffname 
      WHERE 
            [immissionsmodul.t_guetemessungen].lawa_nr_guetemessstelle = t.lawa_nr_guetemessstelle 
        AND [immissionsmodul.t_guetemessungen].id_stoff = gs.id 
        AND [immissionsmodul.t_guetemessungen].datum = t.datum 
    ), 
  angelegt_durch_anwender = {(string.IsNullOrEmpty(this.EinAnwender) ? "NULL" : string.Format("'{0}'", SYVELIO.Erweiterungen.AlsTextFuerSql(this.EinAnwender)))}, 
  angelegt_durch_institut = {(string.IsNullOrEmpty(this.EinBereich) ? "NULL" : string.Format("'{0}'", SYVELIO.Erweiterungen.AlsTextFuerSql(this.EinBereich)))}, 
  angelegt_am = {string.Format("'{0:u}'", DateTime.UtcNow.ToString("u"))} 
WHERE 
  EXISTS ( 
          SELECT 
            1 
          FROM 
            t_temp_datenimport_guetemessungen t LEFT JOIN [immissionsmodul.t_guetemessungen_stoffe] gs 
                                                ON        t.stoff = gs.stoffname 
          WHERE 
                [immissionsmodul.t_guetemessungen].lawa_nr_guetemessstelle = t.lawa_nr_guetemessstelle 
            AND [immissionsmodul.t_guetemessungen].id_stoff = gs.id 
            AND [immissionsmodul.t_guetemessungen].datum = t.datum 
         ) ";
                }
                
                // The update runs for both variants. A failure aborts the transaction so no
                // partial import remains.
                bOK = this.EinDB.SQLAktion(strSql);
                if (!bOK)
                {
                    AusStatus = this.EinDB.AusStatus;
                    
                    this.EinDB.TransaktionAbbrechen();
                    return false;
                }
                
                // DatensaetzeBetroffen after this call becomes the count of updated rows.
                m_nGuetemessungenAktualisiert = EinDB.DatensaetzeBetroffen;
            }

            // nun neue Datensätze anlegen:
            strSql = $@"
INSERT INTO {(this.m_DBMS == DBMS.SQLite ? "\"" : "")}immissionsmodul.t_guetemessungen{(this.m_DBMS == DBMS.SQLite ? "\"" : "")} 
  ( lawa_nr_guetemessstelle, id_stoff, datum, messwert, probenart, beprobungsart, 
    bestimmungsgrenze, bezug_bg, einheit, mischprobendauer, messung_verwenden, 
    angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) 
SELECT 
  t.lawa_nr_guetemessstelle, 
  gs.id, 
  t.datum, 
  t.messwert, 
  awfp.schluessel, 
  awfb.schluessel, 
  t.bestimmungsgrenze, 
  t.bezug_bg, 
  t.einheit, 
  t.mischprobendauer, 
  t.messung_verwenden, 
  {(string.IsNullOrEmpty(this.EinAnwender) ? "NULL" : string.Format("'{0}'", SYVELIO.Erweiterungen.AlsTextFuerSql(this.EinAnwender)))}, 
  {(string.IsNullOrEmpty(this.EinBereich) ? "NULL" : string.Format("'{0}'", SYVELIO.Erweiterungen.AlsTextFuerSql(this.EinBereich)))}, 
  {string.Format("'{0:u}'", DateTime.UtcNow.ToString("u"))} 
FROM 
  t_temp_datenimport_guetemessungen t LEFT JOIN {(this.m_DBMS == DBMS.SQLite ? "\"" : "")}immissionsmodul.t_guetemessungen_stoffe{(this.m_DBMS == DBMS.SQLite ? "\"" : "")} gs 
                                      ON        t.stoff = gs.stoffname 
                                      LEFT JOIN {(this.m_DBMS == DBMS.SQLite ? "\"" : "")}metadaten.t_auswahlfelder{(this.m_DBMS == DBMS.SQLite ? "\"" : "")} awfp 
                                      ON        t.probenart = awfp.wert 
                                                AND awfp.thema = '{SYVELIO.Erweiterungen.AlsTextFuerSql(this.EinDol.Ueb(this.EinKontext, "Immissionsmodul > Gütemessungen > Probenart"))}' 
                                      LEFT JOIN {(this.m_DBMS == DBMS.SQLite ? "\"" : "")}metadaten.t_auswahlfelder{(this.m_DBMS == DBMS.SQLite ? "\"" : "")} awfb 
                                      ON        t.beprobungsart = awfb.wert 
                                                AND awfb.thema = '{SYVELIO.Erweiterungen.AlsTextFuerSql(this.EinDol.Ueb(this.EinKontext, "Immissionsmodul > Gütemessungen > Beprobungsart"))}' 
WHERE 
  NOT EXISTS ( 
              SELECT 
                1 
              FROM 
                {(this.m_DBMS == DBMS.SQLite ? "\"" : "")}immissionsmodul.t_guetemessungen{(this.m_DBMS == DBMS.SQLite ? "\"" : "")} z LEFT JOIN {(this.m_DBMS == DBMS.SQLite ? "\"" : "")}immissionsmodul.t_guetemessungen_stoffe{(this.m_DBMS == DBMS.SQLite ? "\"" : "")} gs 
                                                         ON        t.stoff = gs.stoffname 
              WHERE 
                    z.lawa_nr_guetemessstelle = t.lawa_nr_guetemessstelle 
                AND z.id_stoff = gs.id 
                AND z.datum = t.datum 
             ) ";
            
            // This runs whether or not the UPDATE ran, so the insert happens in both modes.
            bOK = this.EinDB.SQLAktion(strSql);
            
            if (!bOK)
            {
                AusStatus = this.EinDB.AusStatus;
                
                this.EinDB.TransaktionAbbrechen();
                return false;
            }
            
            // m_nGuetemessungen now holds the inserted count, no longer the number of rows read. A
            // caller reading it after this call sees only new rows, while updated rows are counted
            // in m_nGuetemessungenAktualisiert.
            this.m_nGuetemessungen = EinDB.DatensaetzeBetroffen;
            
            // Success returns without committing.
            return true;
        }
    }
}
