/*
 * Imports analysis areas from a CSV file or an Excel sheet into the area table
 * eingangsdaten.t_flaechen. The source columns are read into one string list per column. Each row
 * is then bound to the prepared command m_CmdTempAnalysegebiete and run, and the two merge
 * statements later read the rows back from t_temp_datenimport_flaechen. Merging happens in two
 * steps: when EinUeberschreiben is set, existing rows with the same id are updated first, and then
 * rows whose id is not yet in the target are inserted. The field m_nAnalysegebiete is read as the
 * expected row count on entry and holds the count of inserted rows on success. Any failure after
 * the rows start loading aborts the EinDB transaction and leaves the message in AusStatus.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Linq;
using SYVELIO;
using System.Windows.Forms;
using Microsoft.VisualBasic.FileIO;

namespace MoRE
{
    public partial class DatenImport : IDisposable
    {
        /// <summary>
        /// RWO: Analysegebiete importieren.
        /// Zuerst werden alle Daten in die temporäre Tabelle importiert.
        /// Dann wird diese bereinigt und im Datenbestand eingearbeitet.
        /// </summary>
        /// <returns>true, wenn alle Daten erfolgreich importiert wurden.</returns>
        private bool ImportAnalysegebiete()
        {
            // With no rows announced there is nothing to import, so the method reports success
            // without touching the database.
            if (m_nAnalysegebiete == 0)
                return true;
            // Holds the result of each step in turn; every failing step returns at once, so a
            // later step never runs on top of a failed one.
            bool bErfolg = false;


            // Only on SQLite is the temporary table emptied here, so rows left from an earlier
            // import are not merged a second time. If this delete fails, the method returns with
            // the database status, and no transaction abort is called at this step.
            if (m_DBMS == DBMS.SQLite) 
            {
                var sSql = @"DELETE FROM t_temp_datenimport_flaechen ";
                bErfolg = EinDB.SQLAktion(sSql, SYVELIO.FehlerArten.Fehler);
                if (!bErfolg)
                {
                    AusStatus = EinDB.AusStatus;
                    return false;
                }
            }

            // The keys are the translated column headers, and their insertion order is the column
            // order of the Excel query below. Keys compare case-insensitively, so "fläche" and
            // "Fläche" name the same column. Each list is sized for m_nAnalysegebiete entries. The
            // row loop takes its count from the first list and indexes every other list with the
            // same position, so all lists must end up the same length; a shorter list makes the
            // loop fail and is reported as a row error.
            var dicSpaltenInhalte = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase)
            {
                { EinDol.Ueb(EinKontext, "FlächenId"), new List<string>(m_nAnalysegebiete) },
                { EinDol.Ueb(EinKontext, "Bezeichnung"), new List<string>(m_nAnalysegebiete) },
                { EinDol.Ueb(EinKontext, "Id Unterlieger"), new List<string>(m_nAnalysegebiete) },
                { EinDol.Ueb(EinKontext, "Id Split"), new List<string>(m_nAnalysegebiete) },
                { EinDol.Ueb(EinKontext, "Fläche"), new List<string>(m_nAnalysegebiete) },
                { EinDol.Ueb(EinKontext, "Staat"), new List<string>(m_nAnalysegebiete) },
                { EinDol.Ueb(EinKontext, "Bundesland"), new List<string>(m_nAnalysegebiete) },
                { EinDol.Ueb(EinKontext, "Meeresgebiet"), new List<string>(m_nAnalysegebiete) },
                { EinDol.Ueb(EinKontext, "Flussgebietseinheit"), new List<string>(m_nAnalysegebiete) },
                { EinDol.Ueb(EinKontext, "Flusssystem"), new List<string>(m_nAnalysegebiete) },
                { EinDol.Ueb(EinKontext, "Fluss"), new List<string>(m_nAnalysegebiete) },
                { EinDol.Ueb(EinKontext, "Koordinierungsraum"), new List<string>(m_nAnalysegebiete) },
                { EinDol.Ueb(EinKontext, "Teileinzugsgebiet"), new List<string>(m_nAnalysegebiete) },
                { EinDol.Ueb(EinKontext, "Helcom Bezugsraum"), new List<string>(m_nAnalysegebiete) },
                { EinDol.Ueb(EinKontext, "Helcom Fzg"), new List<string>(m_nAnalysegebiete) },
                { EinDol.Ueb(EinKontext, "Helcom Monitoring"), new List<string>(m_nAnalysegebiete) },
                { EinDol.Ueb(EinKontext, "ICPDR Bezugsraum"), new List<string>(m_nAnalysegebiete) },
                { EinDol.Ueb(EinKontext, "TBG-Id"), new List<string>(m_nAnalysegebiete) },
                { EinDol.Ueb(EinKontext, "TBG-Name"), new List<string>(m_nAnalysegebiete) },
                { EinDol.Ueb(EinKontext, "TBG-Beschreibung"), new List<string>(m_nAnalysegebiete) },
                { EinDol.Ueb(EinKontext, "BG-Id"), new List<string>(m_nAnalysegebiete) },
                { EinDol.Ueb(EinKontext, "BG-Name"), new List<string>(m_nAnalysegebiete) },
                { EinDol.Ueb(EinKontext, "FGKZ von"), new List<string>(m_nAnalysegebiete) },
                { EinDol.Ueb(EinKontext, "FGKZ bis"), new List<string>(m_nAnalysegebiete) },
                { EinDol.Ueb(EinKontext, "Datum"), new List<string>(m_nAnalysegebiete) },
                { EinDol.Ueb(EinKontext, "Bemerkungen"), new List<string>(m_nAnalysegebiete) },
            };
            // The source is chosen by _istCsvImport: the CSV reader gets the file path, and the
            // Excel reader gets a generated query. Both fill the same dictionary.
            if (_istCsvImport)
            {
                bErfolg = LiesCsvDatei(_importDatei, dicSpaltenInhalte);
            }
            else
            {
                // Builds the sheet query from the dictionary keys. Each key is quoted in backticks
                // and the keys are joined by ",\n  ", so two keys "FlächenId" and "Bezeichnung"
                // give `FlächenId`,\n  `Bezeichnung`. The sheet is named by the translated
                // "Analysegebiete" with a trailing $, and rows without a FlächenId are dropped by
                // the query itself.
                var sSql = $@"
SELECT 
  {string.Join(",\n  ", dicSpaltenInhalte.Keys.Select(k => $"`{k}`"))} 
FROM 
  `{EinDol.Ueb(EinKontext, "Analysegebiete")}$` 
WHERE 
  `{EinDol.Ueb(EinKontext, "FlächenId")}` IS NOT NULL ";
                bErfolg = LiesExcelTabellenblatt(sSql, dicSpaltenInhalte);
            }
            // When reading fails, the method returns without aborting a transaction, because
            // nothing has been written yet.
            if (!bErfolg)
            {
                return false;
            }

            /*
               * Importsql erstellen 
               */
            long lZeile = 1;
            try
            {
                // Data rows are read column-wise, and the length of the first list gives the row
                // count.
                for (int ix = 0; ix < dicSpaltenInhalte.Values.First().Count; ix++)
                {
                    // lZeile starts at 1 and is raised before each row, so the first data row is
                    // reported as row 2; the header line is counted as row 1.
                    lZeile += 1;
                    // The lookups use the same translated keys as the dictionary. Some columns are
                    // stored under other parameter names: Staat goes to land, Fluss to
                    // name_zu_codierung, TBG to teilbearbeitungsgebiet and BG to
                    // bearbeitungsgebiet.
                    string sFlaechenId = dicSpaltenInhalte[EinDol.Ueb(EinKontext, "FlächenId")][ix];
                    string sBezeichnung = dicSpaltenInhalte[EinDol.Ueb(EinKontext, "Bezeichnung")][ix];
                    string sIdUnterlieger = dicSpaltenInhalte[EinDol.Ueb(EinKontext, "Id Unterlieger")][ix];
                    string sIdSplit = dicSpaltenInhalte[EinDol.Ueb(EinKontext, "Id Split")][ix];
                    string sFlaeche = dicSpaltenInhalte[EinDol.Ueb(EinKontext, "Fläche")][ix];
                    string sStaat = dicSpaltenInhalte[EinDol.Ueb(EinKontext, "Staat")][ix];
                    string sBundesland = dicSpaltenInhalte[EinDol.Ueb(EinKontext, "Bundesland")][ix];
                    string sMeeresgebiet = dicSpaltenInhalte[EinDol.Ueb(EinKontext, "Meeresgebiet")][ix];
                    string sFlussgebietseinheit = dicSpaltenInhalte[EinDol.Ueb(EinKontext, "Flussgebietseinheit")][ix];
                    string sFlusssystem = dicSpaltenInhalte[EinDol.Ueb(EinKontext, "Flusssystem")][ix];
                    string sNameZuCodierung = dicSpaltenInhalte[EinDol.Ueb(EinKontext, "Fluss")][ix];
                    string sKoordinierungsraum = dicSpaltenInhalte[EinDol.Ueb(EinKontext, "Koordinierungsraum")][ix];
                    string sTeileinzugsgebiet = dicSpaltenInhalte[EinDol.Ueb(EinKontext, "Teileinzugsgebiet")][ix];
                    string sHelcomBezugsraum = dicSpaltenInhalte[EinDol.Ueb(EinKontext, "Helcom Bezugsraum")][ix];
                    string sHelcomFzg = dicSpaltenInhalte[EinDol.Ueb(EinKontext, "Helcom Fzg")][ix];
                    string sHelcomMonitoring = dicSpaltenInhalte[EinDol.Ueb(EinKontext, "Helcom Monitoring")][ix];
                    string sIcpdrBezugsraum = dicSpaltenInhalte[EinDol.Ueb(EinKontext, "ICPDR Bezugsraum")][ix];
                    string sTbgId = dicSpaltenInhalte[EinDol.Ueb(EinKontext, "TBG-Id")][ix];
                    string sTbgName = dicSpaltenInhalte[EinDol.Ueb(EinKontext, "TBG-Name")][ix];
                    string sTbgBeschreibung = dicSpaltenInhalte[EinDol.Ueb(EinKontext, "TBG-Beschreibung")][ix];
                    string sBgId = dicSpaltenInhalte[EinDol.Ueb(EinKontext, "BG-Id")][ix];
                    string sBgName = dicSpaltenInhalte[EinDol.Ueb(EinKontext, "BG-Name")][ix];
                    string sFgkzVon = dicSpaltenInhalte[EinDol.Ueb(EinKontext, "FGKZ von")][ix];
                    string sFgkzBis = dicSpaltenInhalte[EinDol.Ueb(EinKontext, "FGKZ bis")][ix];
                    string sDatum = dicSpaltenInhalte[EinDol.Ueb(EinKontext, "Datum")][ix];
                    string sBemerkungen = dicSpaltenInhalte[EinDol.Ueb(EinKontext, "Bemerkungen")][ix];
                    // Cancellation is checked once per row, before anything is bound. It aborts
                    // the whole transaction, so rows already inserted in this run are rolled back
                    // with it.
                    if (AusAbbruch)
                    {
                        AusStatus = EinDol.Ueb(EinKontext, "Import durch Anwender abgebrochen!");
                        EinDB.TransaktionAbbrechen();
                        return false;
                    }

                    if (EinProgressBar != null)
                    {
                        // The progress bar moves only on odd values of lZeile, which is every
                        // second row. For 10 rows lZeile runs from 2 to 11 and the bar moves at 3,
                        // 5, 7, 9 and 11, five steps in all. DoEvents keeps the window responsive
                        // while the loop runs on the UI thread.
                        if (lZeile % 2 == 1)
                        {
                            EinProgressBar.Increment(1);
                            Application.DoEvents();
                        }
                    }

                    // FlächenId is the only required value. Text that is not an integer, such as
                    // "12a" or an empty cell, throws here, and the catch below turns it into a
                    // message that names the row.
                    if (int.TryParse(sFlaechenId, out int nId))
                    {
                        m_CmdTempAnalysegebiete.Parameters["id"].Value = nId;
                    }
                    else
                    {
                        throw new ArgumentException(EinDol.Ueb(EinKontext, "FlächenId keine gültige Ganzzahl"));
                    }
                    // Empty text fields are stored as NULL rather than as empty strings. The same
                    // pattern repeats for every text column below.
                    if (string.IsNullOrEmpty(sBezeichnung))
                    {
                        m_CmdTempAnalysegebiete.Parameters["bezeichnung"].Value = DBNull.Value;
                    }
                    else
                    {
                        m_CmdTempAnalysegebiete.Parameters["bezeichnung"].Value = sBezeichnung;
                    }
                    // Optional integer columns are handled more leniently than the id: a value
                    // that cannot be parsed is stored as NULL without any message, so "7.0" or
                    // "abc" is lost quietly.
                    if (int.TryParse(sIdUnterlieger, out int nIdUnterlieger))
                    {
                        m_CmdTempAnalysegebiete.Parameters["id_unterlieger"].Value = nIdUnterlieger;
                    }
                    else
                    {
                        m_CmdTempAnalysegebiete.Parameters["id_unterlieger"].Value = DBNull.Value;
                    }
                    if (int.TryParse(sIdSplit, out int nIdSplit))
                    {
                        m_CmdTempAnalysegebiete.Parameters["id_split"].Value = nIdSplit;
                    }
                    else
                    {
                        m_CmdTempAnalysegebiete.Parameters["id_split"].Value = DBNull.Value;
                    }
                    // The area is parsed with the current culture's number format, so whether
                    // "1,5" means one and a half depends on the regional settings of the machine.
                    if (double.TryParse(sFlaeche, out double dFlaeche))
                    {
                        m_CmdTempAnalysegebiete.Parameters["flaeche"].Value = dFlaeche;
                    }
                    else
                    {
                        m_CmdTempAnalysegebiete.Parameters["flaeche"].Value = DBNull.Value;
                    }
                    if (string.IsNullOrEmpty(sStaat))
                    {
                        m_CmdTempAnalysegebiete.Parameters["land"].Value = DBNull.Value;
                    }
                    else
                    {
                        m_CmdTempAnalysegebiete.Parameters["land"].Value = sStaat;
                    }
                    if (string.IsNullOrEmpty(sBundesland))
                    {
                        m_CmdTempAnalysegebiete.Parameters["bundesland"].Value = DBNull.Value;
                    }
                    else
                    {
                        m_CmdTempAnalysegebiete.Parameters["bundesland"].Value = sBundesland;
                    }
                    if (string.IsNullOrEmpty(sMeeresgebiet))
                    {
                        m_CmdTempAnalysegebiete.Parameters["meeresgebiet"].Value = DBNull.Value;
                    }
                    else
                    {
                        m_CmdTempAnalysegebiete.Parameters["meeresgebiet"].Value = sMeeresgebiet;
                    }
                    if (string.IsNullOrEmpty(sFlussgebietseinheit))
                    {
                        m_CmdTempAnalysegebiete.Parameters["flussgebietseinheit"].Value = DBNull.Value;
                    }
                    else
                    {
                        m_CmdTempAnalysegebiete.Parameters["flussgebietseinheit"].Value = sFlussgebietseinheit;
                    }
                    if (string.IsNullOrEmpty(sFlusssystem))
                    {
                        m_CmdTempAnalysegebiete.Parameters["flusssystem"].Value = DBNull.Value;
                    }
                    else
                    {
                        m_CmdTempAnalysegebiete.Parameters["flusssystem"].Value = sFlusssystem;
                    }
                    if (string.IsNullOrEmpty(sNameZuCodierung))
                    {
                        m_CmdTempAnalysegebiete.Parameters["name_zu_codierung"].Value = DBNull.Value;
                    }
                    else
                    {
                        m_CmdTempAnalysegebiete.Parameters["name_zu_codierung"].Value = sNameZuCodierung;
                    }
                    if (string.IsNullOrEmpty(sKoordinierungsraum))
                    {
                        m_CmdTempAnalysegebiete.Parameters["koordinierungsraum"].Value = DBNull.Value;
                    }
                    else
                    {
                        m_CmdTempAnalysegebiete.Parameters["koordinierungsraum"].Value = sKoordinierungsraum;
                    }
                    if (string.IsNullOrEmpty(sTeileinzugsgebiet))
                    {
                        m_CmdTempAnalysegebiete.Parameters["teileinzugsgebiet"].Value = DBNull.Value;
                    }
                    else
                    {
                        m_CmdTempAnalysegebiete.Parameters["teileinzugsgebiet"].Value = sTeileinzugsgebiet;
                    }
                    if (string.IsNullOrEmpty(sHelcomBezugsraum))
                    {
                        m_CmdTempAnalysegebiete.Parameters["helcom_bezugsraum"].Value = DBNull.Value;
                    }
                    else
                    {
                        m_CmdTempAnalysegebiete.Parameters["helcom_bezugsraum"].Value = sHelcomBezugsraum;
                    }
                    if (string.IsNullOrEmpty(sHelcomFzg))
                    {
                        m_CmdTempAnalysegebiete.Parameters["helcom_fzg"].Value = DBNull.Value;
                    }
                    else
                    {
                        m_CmdTempAnalysegebiete.Parameters["helcom_fzg"].Value = sHelcomFzg;
                    }
                    // bool.TryParse accepts only "True" or "False", ignoring case and surrounding
                    // spaces. Values such as "1", "ja" or "x" become NULL.
                    if (bool.TryParse(sHelcomMonitoring, out bool bHelcomMonitoring))
                    {
                        m_CmdTempAnalysegebiete.Parameters["helcom_monitoring"].Value = bHelcomMonitoring;
                    }
                    else
                    {
                        m_CmdTempAnalysegebiete.Parameters["helcom_monitoring"].Value = DBNull.Value;
                    }
                    if (string.IsNullOrEmpty(sIcpdrBezugsraum))
                    {
                        m_CmdTempAnalysegebiete.Parameters["icpdr_bezugsraum"].Value = DBNull.Value;
                    }
                    else
                    {
                        m_CmdTempAnalysegebiete.Parameters["icpdr_bezugsraum"].Value = sIcpdrBezugsraum;
                    }
                    if (int.TryParse(sTbgId, out int nTbgId))
                    {
                        m_CmdTempAnalysegebiete.Parameters["id_teilbearbeitungsgebiet"].Value = nTbgId;
                    }
                    else
                    {
                        m_CmdTempAnalysegebiete.Parameters["id_teilbearbeitungsgebiet"].Value = DBNull.Value;
                    }
                    if (string.IsNullOrEmpty(sTbgName))
                    {
                        m_CmdTempAnalysegebiete.Parameters["name_teilbearbeitungsgebiet"].Value = DBNull.Value;
                    }
                    else
                    {
                        m_CmdTempAnalysegebiete.Parameters["name_teilbearbeitungsgebiet"].Value = sTbgName;
                    }
                    if (string.IsNullOrEmpty(sTbgBeschreibung))
                    {
                        m_CmdTempAnalysegebiete.Parameters["beschreibung_teilbearbeitungsgebiet"].Value = DBNull.Value;
                    }
                    else
                    {
                        m_CmdTempAnalysegebiete.Parameters["beschreibung_teilbearbeitungsgebiet"].Value = sTbgBeschreibung;
                    }
                    if (int.TryParse(sBgId, out int nBgId))
                    {
                        m_CmdTempAnalysegebiete.Parameters["id_bearbeitungsgebiet"].Value = nBgId;
                    }
                    else
                    {
                        m_CmdTempAnalysegebiete.Parameters["id_bearbeitungsgebiet"].Value = DBNull.Value;
                    }
                    if (string.IsNullOrEmpty(sBgName))
                    {
                        m_CmdTempAnalysegebiete.Parameters["name_bearbeitungsgebiet"].Value = DBNull.Value;
                    }
                    else
                    {
                        m_CmdTempAnalysegebiete.Parameters["name_bearbeitungsgebiet"].Value = sBgName;
                    }
                    if (string.IsNullOrEmpty(sFgkzVon))
                    {
                        m_CmdTempAnalysegebiete.Parameters["fgkz_von"].Value = DBNull.Value;
                    }
                    else
                    {
                        m_CmdTempAnalysegebiete.Parameters["fgkz_von"].Value = sFgkzVon;
                    }
                    if (string.IsNullOrEmpty(sFgkzBis))
                    {
                        m_CmdTempAnalysegebiete.Parameters["fgkz_bis"].Value = DBNull.Value;
                    }
                    else
                    {
                        m_CmdTempAnalysegebiete.Parameters["fgkz_bis"].Value = sFgkzBis;
                    }
                    // The date is parsed with the current culture, and anything it cannot read
                    // becomes NULL.
                    if (DateTime.TryParse(sDatum, out DateTime dDatum))
                    {
                        m_CmdTempAnalysegebiete.Parameters["datum"].Value = dDatum;
                    }
                    else
                    {
                        m_CmdTempAnalysegebiete.Parameters["datum"].Value = DBNull.Value;
                    }
                    if (string.IsNullOrEmpty(sBemerkungen))
                    {
                        m_CmdTempAnalysegebiete.Parameters["bemerkungen"].Value = DBNull.Value;
                    }
                    else
                    {
                        m_CmdTempAnalysegebiete.Parameters["bemerkungen"].Value = sBemerkungen;
                    }

                    // The command and its parameters are reused for every row. Every parameter is
                    // assigned on both branches above, so no value from the previous row can carry
                    // over into this one.
                    m_CmdTempAnalysegebiete.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // The translated prefix holds a {2} placeholder that is filled with the translated
                // "Analysegebiete". The row number and the exception text follow, for example "...
                // in Zeile 5" and then the parser message on the lines after it.
                AusStatus = string.Format(EinDol.Ueb(EinKontext, "Fehler beim Lesen der {2} in Zeile") + " {0}\n\n{1}", lZeile, ex.Message, EinDol.Ueb(EinKontext, "Analysegebiete"));
                EinDB.TransaktionAbbrechen();
                return false;
            }

            // The update runs only in overwrite mode. It copies every imported column onto the
            // target row with the same id and also replaces the angelegt_* columns with the
            // current user, institute and UTC time in "u" format (yyyy-MM-dd HH:mm:ssZ). User and
            // institute text go in as quoted literals after AlsTextFuerSql, or as NULL when empty.
            if (EinUeberschreiben)
            {
                var sSql = $@"
UPDATE 
  eingangsdaten.t_flaechen 
SET 
  flaeche = t.flaeche, 
  bezeichnung = t.bezeichnung, 
  id_unterlieger = t.id_unterlieger, 
  id_split = t.id_split, 
  land = t.land, 
  bundesland = t.bundesland, 
  meeresgebiet = t.meeresgebiet, 
  flussgebietseinheit = t.flussgebietseinheit, 
  flusssystem = t.flusssystem, 
  name_zu_codierung = t.name_zu_codierung, 
  koordinierungsraum = t.koordinierungsraum, 
  teileinzugsgebiet = t.teileinzugsgebiet, 
  helcom_bezugsraum = t.helcom_bezugsraum, 
  helcom_fzg = t.helcom_fzg, 
  helcom_monitoring = t.helcom_monitoring, 
  icpdr_bezugsraum = t.icpdr_bezugsraum, 
  id_teilbearbeitungsgebiet = t.id_teilbearbeitungsgebiet, 
  name_teilbearbeitungsgebiet = t.name_teilbearbeitungsgebiet, 
  beschreibung_teilbearbeitungsgebiet = t.beschreibung_teilbearbeitungsgebiet, 
  id_bearbeitungsgebiet = t.id_bearbeitungsgebiet, 
  name_bearbeitungsgebiet = t.name_bearbeitungsgebiet, 
  fgkz_von = t.fgkz_von, 
  fgkz_bis = t.fgkz_bis, 
  datum = t.datum, 
  bemerkungen = t.bemerkungen, 
  angelegt_durch_anwender = {(string.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'")}, 
  angelegt_durch_institut = {(string.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'")}, 
  angelegt_am = {$"'{DateTime.UtcNow:u}'"} 
FROM 
  t_temp_datenimport_flaechen t 
WHERE 
  eingangsdaten.t_flaechen.id = t.id ";
                // The SQLite form sets each column through a correlated subquery on the temporary
                // table. Here the table name is bracketed as a single identifier that contains the
                // dot. The EXISTS clause limits the update to rows that have a match, since
                // without it the subqueries would set every column of unmatched rows to NULL.
                if (m_DBMS == DBMS.SQLite)
                {
                    sSql = $@"
UPDATE 
  [eingangsdaten.t_flaechen] 
SET 
  flaeche = (SELECT flaeche FROM t_temp_datenimport_flaechen t WHERE [eingangsdaten.t_flaechen].id = t.id), 
  bezeichnung = (SELECT bezeichnung FROM t_temp_datenimport_flaechen t WHERE [eingangsdaten.t_flaechen].id = t.id), 
  id_unterlieger = (SELECT id_unterlieger FROM t_temp_datenimport_flaechen t WHERE [eingangsdaten.t_flaechen].id = t.id), 
  id_split = (SELECT id_split FROM t_temp_datenimport_flaechen t WHERE [eingangsdaten.t_flaechen].id = t.id), 
  land = (SELECT land FROM t_temp_datenimport_flaechen t WHERE [eingangsdaten.t_flaechen].id = t.id), 
  bundesland = (SELECT bundesland FROM t_temp_datenimport_flaechen t WHERE [eingangsdaten.t_flaechen].id = t.id), 
  meeresgebiet = (SELECT meeresgebiet FROM t_temp_datenimport_flaechen t WHERE [eingangsdaten.t_flaechen].id = t.id), 
  flussgebietseinheit = (SELECT flussgebietseinheit FROM t_temp_datenimport_flaechen t WHERE [eingangsdaten.t_flaechen].id = t.id), 
  flusssystem = (SELECT flusssystem FROM t_temp_datenimport_flaechen t WHERE [eingangsdaten.t_flaechen].id = t.id), 
  name_zu_codierung = (SELECT name_zu_codierung FROM t_temp_datenimport_flaechen t WHERE [eingangsdaten.t_flaechen].id = t.id), 
  koordinierungsraum = (SELECT koordinierungsraum FROM t_temp_datenimport_flaechen t WHERE [eingangsdaten.t_flaechen].id = t.id), 
  teileinzugsgebiet = (SELECT teileinzugsgebiet FROM t_temp_datenimport_flaechen t WHERE [eingangsdaten.t_flaechen].id = t.id), 
  helcom_bezugsraum = (SELECT helcom_bezugsraum FROM t_temp_datenimport_flaechen t WHERE [eingangsdaten.t_flaechen].id = t.id), 
  helcom_fzg = (SELECT helcom_fzg FROM t_temp_datenimport_flaechen t WHERE [eingangsdaten.t_flaechen].id = t.id), 
  helcom_monitoring = (SELECT helcom_monitoring FROM t_temp_datenimport_flaechen t WHERE [eingangsdaten.t_flaechen].id = t.id), 
  icpdr_bezugsraum = (SELECT icpdr_bezugsraum FROM t_temp_datenimport_flaechen t WHERE [eingangsdaten.t_flaechen].id = t.id), 
  id_teilbearbeitungsgebiet = (SELECT id_teilbearbeitungsgebiet FROM t_temp_datenimport_flaechen t WHERE [eingangsdaten.t_flaechen].id = t.id), 
  name_teilbearbeitungsgebiet = (SELECT name_teilbearbeitungsgebiet FROM t_temp_datenimport_flaechen t WHERE [eingangsdaten.t_flaechen].id = t.id), 
  beschreibung_teilbearbeitungsgebiet = (SELECT beschreibung_teilbearbeitungsgebiet FROM t_temp_datenimport_flaechen t WHERE [eingangsdaten.t_flaechen].id = t.id), 
  id_bearbeitungsgebiet = (SELECT id_bearbeitungsgebiet FROM t_temp_datenimport_flaechen t WHERE [eingangsdaten.t_flaechen].id = t.id), 
  name_bearbeitungsgebiet = (SELECT name_bearbeitungsgebiet FROM t_temp_datenimport_flaechen t WHERE [eingangsdaten.t_flaechen].id = t.id), 
  fgkz_von = (SELECT fgkz_von FROM t_temp_datenimport_flaechen t WHERE [eingangsdaten.t_flaechen].id = t.id), 
  fgkz_bis = (SELECT fgkz_bis FROM t_temp_datenimport_flaechen t WHERE [eingangsdaten.t_flaechen].id = t.id), 
  datum = (SELECT datum FROM t_temp_datenimport_flaechen t WHERE [eingangsdaten.t_flaechen].id = t.id), 
  bemerkungen = (SELECT bemerkungen FROM t_temp_datenimport_flaechen t WHERE [eingangsdaten.t_flaechen].id = t.id), 
  angelegt_durch_anwender = {(string.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'")}, 
  angelegt_durch_institut = {(string.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'")}, 
  angelegt_am = {$"'{DateTime.UtcNow:u}'"} 
WHERE 
  EXISTS ( 
          SELECT 
            1 
          FROM 
            t_temp_datenimport_flaechen t 
          WHERE 
            [eingangsdaten.t_flaechen].id = t.id 
         ) ";
                }
                // An update failure aborts the transaction, so the temporary rows are not merged
                // at all.
                bErfolg = EinDB.SQLAktion(sSql);
                if (!bErfolg)
                {
                    AusStatus = EinDB.AusStatus;
                    EinDB.TransaktionAbbrechen();
                    return false;
                }
                // The number of rows touched by the update is kept as the count of updated areas.
                m_nAnalysegebieteAktualisiert = EinDB.DatensaetzeBetroffen;
            }

            {
                // The insert runs in both modes. It copies only temporary rows whose id is missing
                // from the target, quoting the table name for SQLite just as the update does. It
                // runs after the update, so the newly inserted rows are not also counted as
                // updated. Without overwrite, rows whose id already exists are neither changed nor
                // counted.
                string sSql = $@"
INSERT INTO {(m_DBMS == DBMS.SQLite ? "\"" : "")}eingangsdaten.t_flaechen{(m_DBMS == DBMS.SQLite ? "\"" : "")} 
(
  id, id_unterlieger, bezeichnung, id_split, flaeche, land, bundesland, meeresgebiet, flussgebietseinheit, flusssystem, name_zu_codierung, 
  koordinierungsraum, teileinzugsgebiet, helcom_bezugsraum, helcom_fzg, helcom_monitoring, icpdr_bezugsraum, 
  id_teilbearbeitungsgebiet, name_teilbearbeitungsgebiet, beschreibung_teilbearbeitungsgebiet, id_bearbeitungsgebiet, name_bearbeitungsgebiet, 
  fgkz_von, fgkz_bis, datum, bemerkungen, angelegt_durch_anwender, angelegt_durch_institut, angelegt_am 
)
SELECT 
  id, id_unterlieger, bezeichnung, id_split, flaeche, land, bundesland, meeresgebiet, flussgebietseinheit, flusssystem, name_zu_codierung, 
  koordinierungsraum, teileinzugsgebiet, helcom_bezugsraum, helcom_fzg, helcom_monitoring, icpdr_bezugsraum, 
  id_teilbearbeitungsgebiet, name_teilbearbeitungsgebiet, beschreibung_teilbearbeitungsgebiet, id_bearbeitungsgebiet, name_bearbeitungsgebiet, 
  fgkz_von, fgkz_bis, datum, bemerkungen, {(string.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'")}, {(string.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'")}, {$"'{DateTime.UtcNow:u}'"} 
FROM 
  t_temp_datenimport_flaechen t 
WHERE 
  NOT EXISTS ( 
              SELECT 
                1 
              FROM 
                {(m_DBMS == DBMS.SQLite ? "\"" : "")}eingangsdaten.t_flaechen{(m_DBMS == DBMS.SQLite ? "\"" : "")} f 
              WHERE 
                t.id = f.id 
             ) ";
                bErfolg = EinDB.SQLAktion(sSql);
                if (!bErfolg)
                {
                    AusStatus = EinDB.AusStatus;
                    EinDB.TransaktionAbbrechen();
                    return false;
                }
                // m_nAnalysegebiete now changes meaning from the number of rows expected to the
                // number of rows actually inserted.
                m_nAnalysegebiete = EinDB.DatensaetzeBetroffen;
            }

            // Success does not commit here; in this method only the failure paths end the
            // transaction.
            return true;
        }
    }
}
