/*
 * Loads two kinds of records from a spreadsheet sheet or a CSV file into the kkm_eingangsdaten
 * tables: monitoring stations with four biology flags and a node link, and water bodies with
 * names, code, length and receiving-water data. Each import reads every column into a dictionary
 * of string lists keyed by header text. It writes each row through a prepared parameterized
 * command into a staging table, then moves the staged rows into the target table by SQL: an
 * optional UPDATE of existing ids when EinUeberschreiben is set, then an INSERT of ids not yet
 * present. The station import also links nodes to stations. Both share EinDB's transaction, which
 * failures after staging abort, and the m_n counters, which come in as expected row counts and
 * leave as affected-row counts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Windows.Forms;
using SYVELIO;
using System.Linq;

namespace MoRE
{
    public partial class DatenImport : IDisposable
    {
        #region Importiere-Methoden
        /// <summary>
        /// Returns false with AusStatus set on any failure or user abort, and true otherwise.
        /// </summary>
        private bool ImportKKMBiologiemessstellen()
        {
            // m_nBiologiemessstellen serves here as the expected row count; zero skips staging,
            // merging and node linking and still reports success.
            if (m_nBiologiemessstellen == 0) return true;

            bool istOK;

            // Statt DELETE von Mysql muss man  mit truncate table i. allg. bei Postgres und Oracle arbeiten
            if (m_DBMS == DBMS.PostgreSQL)
            {
                // Clears staging rows left over from an earlier run, on PostgreSQL only; a failure
                // here returns without calling TransaktionAbbrechen.
                istOK = EinDB.SQLAktion("DELETE FROM t_temp_datenimport_kkm_biologiemessstellen ", FehlerArten.Alle);
                if (!istOK)
                {
                    AusStatus = EinDB.AusStatus;
                    return false;
                }
            }

            // Keys are the texts EinDol.Ueb returns for each header label, compared
            // case-insensitively, and the same calls are repeated when each row is read, so both
            // must resolve to the same text. Each list is pre-sized to the expected row count and
            // filled by the reader with one entry per row.
            var dictSpalten = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            dictSpalten.Add(EinDol.Ueb(EinKontext, "ID Messstelle"), new List<string>(m_nBiologiemessstellen));
            dictSpalten.Add(EinDol.Ueb(EinKontext, "Name"), new List<string>(m_nBiologiemessstellen));
            dictSpalten.Add(EinDol.Ueb(EinKontext, "Makrophyten und Phytobenthos"), new List<string>(m_nBiologiemessstellen));
            dictSpalten.Add(EinDol.Ueb(EinKontext, "Makrozoobenthos"), new List<string>(m_nBiologiemessstellen));
            dictSpalten.Add(EinDol.Ueb(EinKontext, "Phytoplankton"), new List<string>(m_nBiologiemessstellen));
            dictSpalten.Add(EinDol.Ueb(EinKontext, "Fische"), new List<string>(m_nBiologiemessstellen));
            dictSpalten.Add(EinDol.Ueb(EinKontext, "ID Knoten"), new List<string>(m_nBiologiemessstellen));

            string cmdText = string.Empty;
            // Both readers fill the same dictionary; only the spreadsheet path builds a query, so
            // cmdText stays empty for CSV.
            if (_istCsvImport)
            {
                istOK = LiesCsvDatei(_importDatei, dictSpalten);
            }
            else
            {
                // Builds an Excel-style query: the sheet is addressed as its name followed by $ in
                // backticks, each dictionary key becomes a backticked column, and rows whose
                // station id cell is empty are skipped. For keys A and B the select list reads
                // `A`, then `B` on the next line.
                cmdText = string.Format(
@"
SELECT 
  {2} 
FROM 
  `{0}$` 
WHERE 
  `{1}` IS NOT NULL ",
                        EinDol.Ueb(EinKontext, "Biologiemessstellen"),
                        EinDol.Ueb(EinKontext, "ID Messstelle"),
                        string.Join(",\n  ", dictSpalten.Keys.Select(k => "`" + k + "`")));
                istOK = LiesExcelTabellenblatt(cmdText, dictSpalten);
            }

            if (!istOK) return false;

            // n is the spreadsheet row number for the error message and the progress bar: it
            // starts at 1 for the header and is incremented before each row is handled, so the
            // first data row counts as row 2.
            int n = 1;
            try
            {
                // The bound is the length of the first list the dictionary yields; every other
                // list is indexed with the same i, so each must hold at least that many entries,
                // or the indexer throws and the catch reports row n.
                for (int i = 0; i < dictSpalten.Values.First().Count; i++)
                {
                    n++;

                    // Checked once per row; because Application.DoEvents below lets UI events run
                    // during the loop, a cancel set from the UI takes effect on the next row and
                    // aborts the transaction.
                    if (AusAbbruch)
                    {
                        AusStatus = EinDol.Ueb(EinKontext, "Import durch Anwender abgebrochen!");
                        EinDB.TransaktionAbbrechen();

                        return false;
                    }

                    // Progressbar alle 2 Datensätze erhöhen
                    if (EinProgressBar != null && (n % 2) == 0)
                    {
                        // n is even on rows 2, 4, 6 and so on, so with 5 data rows n runs from 2
                        // to 6 and the bar advances 3 times, once every second row.
                        EinProgressBar.Increment(1);
                        Application.DoEvents();
                    }

                    string id_messstelle = dictSpalten[EinDol.Ueb(EinKontext, "ID Messstelle")][i];
                    string name = dictSpalten[EinDol.Ueb(EinKontext, "Name")][i];
                    string makrophyten_phytobenthos = dictSpalten[EinDol.Ueb(EinKontext, "Makrophyten und Phytobenthos")][i];
                    string makrozoobenthos = dictSpalten[EinDol.Ueb(EinKontext, "Makrozoobenthos")][i];
                    string phytoplankton = dictSpalten[EinDol.Ueb(EinKontext, "Phytoplankton")][i];
                    string fische = dictSpalten[EinDol.Ueb(EinKontext, "Fische")][i];
                    string id_knoten = dictSpalten[EinDol.Ueb(EinKontext, "ID Knoten")][i];

                    // The station id is passed as raw text without parsing, unlike every other
                    // column of both imports; on the spreadsheet path the query's WHERE clause
                    // already keeps it non-empty.
                    m_CmdTempKKMBiologiemessstellen.Parameters["id"].Value = id_messstelle;

                    // Empty or null names become DBNull, so the staging column stores SQL NULL
                    // rather than an empty string.
                    if (!string.IsNullOrEmpty(name)) m_CmdTempKKMBiologiemessstellen.Parameters["name"].Value = name;
                    else m_CmdTempKKMBiologiemessstellen.Parameters["name"].Value = DBNull.Value;

                    // Each flag text is passed by ref to BereinigeBooleanText before
                    // bool.TryParse, which accepts only true or false in any letter case, with
                    // surrounding whitespace allowed; anything it rejects, including an empty
                    // cell, is stored as NULL rather than false.
                    BereinigeBooleanText(ref makrophyten_phytobenthos);
                    bool makrophyten_phytobenthos_istGueltig;
                    if (bool.TryParse(makrophyten_phytobenthos, out makrophyten_phytobenthos_istGueltig)) m_CmdTempKKMBiologiemessstellen.Parameters["makrophyten_phytobenthos"].Value = makrophyten_phytobenthos_istGueltig;
                    else m_CmdTempKKMBiologiemessstellen.Parameters["makrophyten_phytobenthos"].Value = DBNull.Value;

                    BereinigeBooleanText(ref makrozoobenthos);
                    bool makrozoobenthos_istGueltig;
                    if (bool.TryParse(makrozoobenthos, out makrozoobenthos_istGueltig)) m_CmdTempKKMBiologiemessstellen.Parameters["makrozoobenthos"].Value = makrozoobenthos_istGueltig;
                    else m_CmdTempKKMBiologiemessstellen.Parameters["makrozoobenthos"].Value = DBNull.Value;

                    BereinigeBooleanText(ref phytoplankton);
                    bool phytoplankton_istGueltig;
                    if (bool.TryParse(phytoplankton, out phytoplankton_istGueltig)) m_CmdTempKKMBiologiemessstellen.Parameters["phytoplankton"].Value = phytoplankton_istGueltig;
                    else m_CmdTempKKMBiologiemessstellen.Parameters["phytoplankton"].Value = DBNull.Value;

                    BereinigeBooleanText(ref fische);
                    bool fische_istGueltig;
                    if (bool.TryParse(fische, out fische_istGueltig)) m_CmdTempKKMBiologiemessstellen.Parameters["fische"].Value = fische_istGueltig;
                    else m_CmdTempKKMBiologiemessstellen.Parameters["fische"].Value = DBNull.Value;


                    // A node id that is empty, not a whole number or outside long range becomes
                    // NULL, and such a row then matches no node in the link update at the end.
                    long id_knoten_istGueltig;
                    if (long.TryParse(id_knoten, out id_knoten_istGueltig)) m_CmdTempKKMBiologiemessstellen.Parameters["id_knoten"].Value = id_knoten_istGueltig;
                    else m_CmdTempKKMBiologiemessstellen.Parameters["id_knoten"].Value = DBNull.Value;

                    // Parameter values persist on the prepared command, which is why every branch
                    // above assigns either a value or DBNull on each row; a skipped assignment
                    // would carry the previous row's value over.
                    m_CmdTempKKMBiologiemessstellen.ExecuteNonQuery();
                }
                // Refreshes the database statistics on the staging table after the row inserts and
                // before the joins below read it.
                istOK = EinDB.SQLAktion("ANALYZE t_temp_datenimport_kkm_biologiemessstellen ");
                if (!istOK)
                {
                    AusStatus = EinDB.AusStatus;
                    return false;
                }
            }
            catch (Exception Ex)
            {
                // The format string puts n at {0}, the exception text at {1} and the translated
                // sheet name at {2}; a failure on the third data row therefore reports row 4.
                AusStatus = string.Format(EinDol.Ueb(EinKontext, "Fehler beim Lesen der {2} in Zeile") + " {0}\n\n{1}", n, Ex.Message, EinDol.Ueb(EinKontext, "Biologiemessstellen"));
                EinDB.TransaktionAbbrechen();
                return false;
            }

            // Snapshots the ids of nodes that already carry a station, before any insert or
            // update; the non-overwrite branch at the end uses it to leave those links alone. On
            // SQLite the dotted name is double-quoted so it is read as a single table name.
            cmdText =
$@"
CREATE TEMP TABLE t_temp_knoten_mit_biologiemessstellen AS 
SELECT 
  id 
FROM 
  {(m_DBMS == DBMS.SQLite ? "\"" : "")}kkm_eingangsdaten.t_knoten{(m_DBMS == DBMS.SQLite ? "\"" : "")} 
WHERE 
  id_biologiemessstelle IS NOT NULL ";
            istOK = EinDB.SQLAktion(cmdText);
            if (!istOK)
            {
                AusStatus = EinDB.AusStatus;
                EinDB.TransaktionAbbrechen();
                return false;
            }

            // With EinUeberschreiben, target rows whose id is staged get every data column
            // replaced and their user, institute and timestamp fields reset; without it, existing
            // rows keep their values and only new ids are added below.
            if (EinUeberschreiben)
            {
                // An empty user or institute becomes SQL NULL, otherwise a quoted literal after
                // AlsTextFuerSql; the time is DateTime.UtcNow in the u pattern yyyy-MM-dd
                // HH:mm:ssZ.
                cmdText = string.Format(
@"
UPDATE 
  kkm_eingangsdaten.t_biologiemessstellen 
SET 
  name = t.name, 
  makrophyten_phytobenthos = t.makrophyten_phytobenthos, 
  makrozoobenthos = t.makrozoobenthos, 
  phytoplankton = t.phytoplankton, 
  fische = t.fische, 
  angelegt_durch_anwender = {0}, 
  angelegt_durch_institut = {1}, 
  angelegt_am = {2} 
FROM 
  t_temp_datenimport_kkm_biologiemessstellen t 
WHERE 
  kkm_eingangsdaten.t_biologiemessstellen.id = t.id ",
                                        string.IsNullOrEmpty(EinAnwender) ? "NULL" : string.Format("'{0}'", EinAnwender.AlsTextFuerSql()),
                                        string.IsNullOrEmpty(EinBereich) ? "NULL" : string.Format("'{0}'", EinBereich.AlsTextFuerSql()),
                                        string.Format("'{0:u}'", DateTime.UtcNow));

                // update query for SQLite must be
                // https://stackoverflow.com/questions/4516326/update-query-with-inner-join-in-sqlite
                if (m_DBMS == DBMS.SQLite)
                {
                    // SQLite gets one correlated subquery per column instead of UPDATE ... FROM;
                    // the EXISTS clause limits the update to target rows that have a staged
                    // counterpart, so the subqueries cannot set unmatched rows to NULL.
                    cmdText = string.Format(
@"
UPDATE 
  [kkm_eingangsdaten.t_biologiemessstellen] 
SET 
  name = (
      SELECT 
        name 
      FROM 
        t_temp_datenimport_kkm_biologiemessstellen t 
      WHERE 
        [kkm_eingangsdaten.t_biologiemessstellen].id = t.id 
    ), 
  makrophyten_phytobenthos = (
      SELECT 
        makrophyten_phytobenthos 
      FROM 
        t_temp_datenimport_kkm_biologiemessstellen t 
      WHERE 
        [kkm_eingangsdaten.t_biologiemessstellen].id = t.id 
    ), 
  makrozoobenthos = (
      SELECT 
        makrozoobenthos 
      FROM 
        t_temp_datenimport_kkm_biologiemessstellen t 
      WHERE 
        [kkm_eingangsdaten.t_biologiemessstellen].id = t.id 
    ), 
  phytoplankton = (
      SELECT 
        phytoplankton 
      FROM 
        t_temp_datenimport_kkm_biologiemessstellen t 
      WHERE 
        [kkm_eingangsdaten.t_biologiemessstellen].id = t.id 
    ), 
  fische = (
      SELECT 
        fische 
      FROM 
        t_temp_datenimport_kkm_biologiemessstellen t 
      WHERE 
        [kkm_eingangsdaten.t_biologiemessstellen].id = t.id 
    ), 
  angelegt_durch_anwender = {0}, 
  angelegt_durch_institut = {1}, 
  angelegt_am = {2} 
WHERE 
  EXISTS ( 
          SELECT 
            1 
          FROM 
            t_temp_datenimport_kkm_biologiemessstellen t 
          WHERE 
            [kkm_eingangsdaten.t_biologiemessstellen].id = t.id 
         ) ",
                        string.IsNullOrEmpty(EinAnwender) ? "NULL" : string.Format("'{0}'", EinAnwender.AlsTextFuerSql()),
                        string.IsNullOrEmpty(EinBereich) ? "NULL" : string.Format("'{0}'", EinBereich.AlsTextFuerSql()),
                        string.Format("'{0:u}'", DateTime.UtcNow));
                }
                istOK = EinDB.SQLAktion(cmdText);
                if (!istOK)
                {
                    AusStatus = EinDB.AusStatus;
                    EinDB.TransaktionAbbrechen();
                    return false;
                }

                // Takes the count of rows changed by this UPDATE from DatensaetzeBetroffen right
                // after the call, before the next statement runs.
                m_nBiologiemessstellenAktualisiert = EinDB.DatensaetzeBetroffen;
            }

            // Inserts the staged rows whose id is not yet in the target, so after an overwrite
            // only new ids remain to add; {0} is a double quote on SQLite and empty elsewhere.
            cmdText = string.Format(
@"
INSERT INTO {0}kkm_eingangsdaten.t_biologiemessstellen{0} 
  ( id, name, makrophyten_phytobenthos, makrozoobenthos, phytoplankton, fische, 
    angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) 
SELECT 
  t.id, 
  t.name, 
  t.makrophyten_phytobenthos, 
  t.makrozoobenthos, 
  t.phytoplankton, 
  t.fische, 
  {1}, 
  {2}, 
  {3} 
FROM 
  t_temp_datenimport_kkm_biologiemessstellen t 
WHERE 
  NOT EXISTS ( 
              SELECT 
                1 
              FROM 
                {0}kkm_eingangsdaten.t_biologiemessstellen{0} z 
              WHERE 
                t.id = z.id 
             ) ",
                    m_DBMS == DBMS.SQLite ? "\"" : "",
                    string.IsNullOrEmpty(EinAnwender) ? "NULL" : string.Format("'{0}'", EinAnwender.AlsTextFuerSql()),
                    string.IsNullOrEmpty(EinBereich) ? "NULL" : string.Format("'{0}'", EinBereich.AlsTextFuerSql()),
                    string.Format("'{0:u}'", DateTime.UtcNow));
            istOK = EinDB.SQLAktion(cmdText);
            if (!istOK)
            {
                AusStatus = EinDB.AusStatus;
                EinDB.TransaktionAbbrechen();
                return false;
            }

            // From here on m_nBiologiemessstellen holds the number of newly inserted stations, not
            // the expected row count.
            m_nBiologiemessstellen = EinDB.DatensaetzeBetroffen;

            // Links each node whose id equals a staged id_knoten to that staged station and stamps
            // the node's user, institute and time fields.
            cmdText = string.Format(
@"
UPDATE 
  kkm_eingangsdaten.t_knoten
SET 
  id_biologiemessstelle = t.id, 
  angelegt_durch_anwender = {0}, 
  angelegt_durch_institut = {1}, 
  angelegt_am = {2} 
FROM 
  t_temp_datenimport_kkm_biologiemessstellen t 
WHERE 
  kkm_eingangsdaten.t_knoten.id = t.id_knoten ",
                string.IsNullOrEmpty(EinAnwender) ? "NULL" : string.Format("'{0}'", EinAnwender.AlsTextFuerSql()),
                string.IsNullOrEmpty(EinBereich) ? "NULL" : string.Format("'{0}'", EinBereich.AlsTextFuerSql()),
                string.Format("'{0:u}'", DateTime.UtcNow));

            // update query for SQLite must be
            // https://stackoverflow.com/questions/4516326/update-query-with-inner-join-in-sqlite
            if (m_DBMS == DBMS.SQLite)
            {
                // SQLite form of the same link update; the EXISTS clause keeps nodes without a
                // staged station from having id_biologiemessstelle set to NULL.
                cmdText = string.Format(
@"
UPDATE 
  [kkm_eingangsdaten.t_knoten] 
SET 
  id_biologiemessstelle = ( 
      SELECT 
        id 
      FROM 
        t_temp_datenimport_kkm_biologiemessstellen t 
      WHERE 
        [kkm_eingangsdaten.t_knoten].id = t.id_knoten 
    ), 
  angelegt_durch_anwender = {0}, 
  angelegt_durch_institut = {1}, 
  angelegt_am = {2} 
WHERE 
  EXISTS ( 
          SELECT 
            1 
          FROM 
            t_temp_datenimport_kkm_biologiemessstellen t 
          WHERE 
            [kkm_eingangsdaten.t_knoten].id = t.id_knoten 
         ) ",
                    string.IsNullOrEmpty(EinAnwender) ? "NULL" : string.Format("'{0}'", EinAnwender.AlsTextFuerSql()),
                    string.IsNullOrEmpty(EinBereich) ? "NULL" : string.Format("'{0}'", EinBereich.AlsTextFuerSql()),
                    string.Format("'{0:u}'", DateTime.UtcNow));
            }

            // Both statement forms end in a WHERE clause, so the appended AND narrows it. For
            // example, if node 7 already pointed to station S1 and the sheet links node 7 to S2,
            // node 7 keeps S1 without overwrite and points to S2 with overwrite.
            if (!EinUeberschreiben)
            {
                // Diese Messstellen-Knoten-Zuordnungen werden nur neu hinzugefügt
                cmdText += string.Format(
$@"
  AND NOT EXISTS ( 
                  SELECT 
                    1 
                  FROM 
                    t_temp_knoten_mit_biologiemessstellen alt 
                  WHERE 
                    {(m_DBMS == DBMS.SQLite ? "\"" : "")}kkm_eingangsdaten.t_knoten{(m_DBMS == DBMS.SQLite ? "\"" : "")}.id = alt.id 
                 ) ");
            }

            // Runs the link update; unlike the station steps, the number of changed nodes is not
            // recorded.
            istOK = EinDB.SQLAktion(cmdText);
            if (!istOK)
            {
                AusStatus = EinDB.AusStatus;
                EinDB.TransaktionAbbrechen();
                return false;
            }

            return true;
        }


        /// <summary>
        /// Stages and merges water bodies the same way as the station import, without a
        /// node-linking step; returns false with AusStatus set on failure or abort.
        /// </summary>
        private bool ImportKKMGewaesser()
        {
            // Zero expected water bodies means there is nothing to import, and this counts as
            // success.
            if (m_nGewaesser == 0) return true;

            bool istOK;

            // Statt DELETE von Mysql muss man  mit truncate table i. allg. bei Postgres und Oracle arbeiten
            if (m_DBMS == DBMS.PostgreSQL)
            {
                istOK = EinDB.SQLAktion("DELETE FROM t_temp_datenimport_kkm_gewaesser ", FehlerArten.Alle);
                if (!istOK)
                {
                    AusStatus = EinDB.AusStatus;
                    return false;
                }
            }

            // Seven columns keyed by their EinDol.Ueb texts, with list capacities set from
            // m_nGewaesser as the expected row count.
            var dictSpalten = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            dictSpalten.Add(EinDol.Ueb(EinKontext, "ID Gewässer"), new List<string>(m_nGewaesser));
            dictSpalten.Add(EinDol.Ueb(EinKontext, "Gewässername"), new List<string>(m_nGewaesser));
            dictSpalten.Add(EinDol.Ueb(EinKontext, "Gewässername alternativ"), new List<string>(m_nGewaesser));
            dictSpalten.Add(EinDol.Ueb(EinKontext, "Gewässerkennzeichen"), new List<string>(m_nGewaesser));
            dictSpalten.Add(EinDol.Ueb(EinKontext, "Länge"), new List<string>(m_nGewaesser));
            dictSpalten.Add(EinDol.Ueb(EinKontext, "Basisstationierung Vorfluter"), new List<string>(m_nGewaesser));
            dictSpalten.Add(EinDol.Ueb(EinKontext, "ID Gewässer Vorfluter"), new List<string>(m_nGewaesser));

            string cmdText = string.Empty;
            if (_istCsvImport)
            {
                istOK = LiesCsvDatei(_importDatei, dictSpalten);
            }
            else
            {
                // Same query shape as for stations; rows whose water-body id cell is empty are
                // skipped.
                cmdText = string.Format(
@"
SELECT 
  {2} 
FROM 
  `{0}$` 
WHERE 
  `{1}` IS NOT NULL ",
                        EinDol.Ueb(EinKontext, "Gewässer"),
                        EinDol.Ueb(EinKontext, "ID Gewässer"),
                        string.Join(",\n  ", dictSpalten.Keys.Select(k => "`" + k + "`")));
                istOK = LiesExcelTabellenblatt(cmdText, dictSpalten);
            }

            if (!istOK) return false;

            // As in the station import, n is the spreadsheet row number with the header as row 1;
            // it is used in the error text and for the progress step on every second row.
            int n = 1;
            try
            {
                for (int i = 0; i < dictSpalten.Values.First().Count; i++)
                {
                    n++;

                    if (AusAbbruch)
                    {
                        AusStatus = EinDol.Ueb(EinKontext, "Import durch Anwender abgebrochen!");
                        EinDB.TransaktionAbbrechen();

                        return false;
                    }

                    // Progressbar alle 2 Datenobjekte erhöhen.
                    if (EinProgressBar != null && (n % 2) == 0)
                    {
                        EinProgressBar.Increment(1);
                        Application.DoEvents();
                    }

                    string id_gewaesser = dictSpalten[EinDol.Ueb(EinKontext, "ID Gewässer")][i];
                    string gewaessername = dictSpalten[EinDol.Ueb(EinKontext, "Gewässername")][i];
                    string gewaessername_alternativ = dictSpalten[EinDol.Ueb(EinKontext, "Gewässername alternativ")][i];
                    string gewaesserkennzeichen = dictSpalten[EinDol.Ueb(EinKontext, "Gewässerkennzeichen")][i];
                    string laenge = dictSpalten[EinDol.Ueb(EinKontext, "Länge")][i];
                    string basisstationierung_vorfluter = dictSpalten[EinDol.Ueb(EinKontext, "Basisstationierung Vorfluter")][i];
                    string id_gewaesser_vorfluter = dictSpalten[EinDol.Ueb(EinKontext, "ID Gewässer Vorfluter")][i];

                    // Unlike the station id, the water-body id is parsed as long; text that fails,
                    // such as 12a or a value beyond long range, is staged as NULL.
                    long id_gewaesser_istGueltig;
                    if (long.TryParse(id_gewaesser, out id_gewaesser_istGueltig)) m_CmdTempKKMGewaesser.Parameters["id"].Value = id_gewaesser_istGueltig;
                    else m_CmdTempKKMGewaesser.Parameters["id"].Value = DBNull.Value;

                    if (!string.IsNullOrEmpty(gewaessername)) m_CmdTempKKMGewaesser.Parameters["name"].Value = gewaessername;
                    else m_CmdTempKKMGewaesser.Parameters["name"].Value = DBNull.Value;

                    if (!string.IsNullOrEmpty(gewaessername_alternativ)) m_CmdTempKKMGewaesser.Parameters["name_alternativ"].Value = gewaessername_alternativ;
                    else m_CmdTempKKMGewaesser.Parameters["name_alternativ"].Value = DBNull.Value;

                    // The code is staged as a whole number in gkz, so leading zeros in the cell
                    // text are lost: 0123 becomes 123.
                    long gkz;
                    if (long.TryParse(gewaesserkennzeichen, out gkz)) m_CmdTempKKMGewaesser.Parameters["gkz"].Value = gkz;
                    else m_CmdTempKKMGewaesser.Parameters["gkz"].Value = DBNull.Value;

                    // double.TryParse uses the current culture's decimal and group separators, so
                    // whether a cell such as 12,5 parses, and to which value, depends on the
                    // machine's culture settings.
                    double laenge_istGueltig;
                    if (double.TryParse(laenge, out laenge_istGueltig)) m_CmdTempKKMGewaesser.Parameters["laenge"].Value = laenge_istGueltig;
                    else m_CmdTempKKMGewaesser.Parameters["laenge"].Value = DBNull.Value;

                    double stationierung_vorfluter_istGueltig;
                    if (double.TryParse(basisstationierung_vorfluter, out stationierung_vorfluter_istGueltig)) m_CmdTempKKMGewaesser.Parameters["stationierung_vorfluter"].Value = stationierung_vorfluter_istGueltig;
                    else m_CmdTempKKMGewaesser.Parameters["stationierung_vorfluter"].Value = DBNull.Value;

                    // The receiving water's id is staged in its own long column and is not checked
                    // here against staged or stored water-body ids.
                    long id_gewaesser_vorfluter_istGueltig;
                    if (long.TryParse(id_gewaesser_vorfluter, out id_gewaesser_vorfluter_istGueltig)) m_CmdTempKKMGewaesser.Parameters["id_vorfluter"].Value = id_gewaesser_vorfluter_istGueltig;
                    else m_CmdTempKKMGewaesser.Parameters["id_vorfluter"].Value = DBNull.Value;

                    // Every parameter of this row was assigned above, either a parsed value or
                    // DBNull, so nothing carries over from the previous row.
                    m_CmdTempKKMGewaesser.ExecuteNonQuery();
                }

                // Refreshes statistics on the staging table before the joins below; a failure here
                // returns without calling TransaktionAbbrechen.
                istOK = EinDB.SQLAktion("ANALYZE t_temp_datenimport_kkm_gewaesser ");
                if (!istOK)
                {
                    AusStatus = EinDB.AusStatus;
                    return false;
                }
            }
            catch (Exception Ex)
            {
                // Row n and the translated sheet name for water bodies go into the message, in the
                // same way as in the station import.
                AusStatus = string.Format(EinDol.Ueb(EinKontext, "Fehler beim Lesen der {2} in Zeile") + " {0}\n\n{1}", n, Ex.Message, EinDol.Ueb(EinKontext, "Gewässer"));
                EinDB.TransaktionAbbrechen();
                return false;
            }

            // With overwrite, all six data columns and the user, institute and time fields of
            // existing water bodies matched by id are replaced.
            if (EinUeberschreiben)
            {
                cmdText = string.Format(
@"
UPDATE 
  kkm_eingangsdaten.t_gewaesser 
SET 
  name = t.name, 
  name_alternativ = t.name_alternativ, 
  gkz = t.gkz, 
  laenge = t.laenge, 
  stationierung_vorfluter = t.stationierung_vorfluter, 
  id_vorfluter = t.id_vorfluter, 
  angelegt_durch_anwender = {0}, 
  angelegt_durch_institut = {1}, 
  angelegt_am = {2} 
FROM 
  t_temp_datenimport_kkm_gewaesser t 
WHERE 
  kkm_eingangsdaten.t_gewaesser.id = t.id ",
                                        string.IsNullOrEmpty(EinAnwender) ? "NULL" : string.Format("'{0}'", EinAnwender.AlsTextFuerSql()),
                                        string.IsNullOrEmpty(EinBereich) ? "NULL" : string.Format("'{0}'", EinBereich.AlsTextFuerSql()),
                                        string.Format("'{0:u}'", DateTime.UtcNow));

                // update query for SQLite must be
                // https://stackoverflow.com/questions/4516326/update-query-with-inner-join-in-sqlite
                if (m_DBMS == DBMS.SQLite)
                {
                    // Correlated-subquery form for SQLite; EXISTS restricts it to ids present in
                    // staging, so other water bodies keep their values instead of becoming NULL.
                    cmdText = string.Format(
@"
UPDATE 
  [kkm_eingangsdaten.t_gewaesser] 
SET 
  name = (
      SELECT 
        name 
      FROM 
        t_temp_datenimport_kkm_gewaesser t 
      WHERE 
        [kkm_eingangsdaten.t_gewaesser].id = t.id 
    ), 
  name_alternativ = (
      SELECT 
        name_alternativ 
      FROM 
        t_temp_datenimport_kkm_gewaesser t 
      WHERE 
        [kkm_eingangsdaten.t_gewaesser].id = t.id 
    ), 
  gkz = (
      SELECT 
        gkz 
      FROM 
        t_temp_datenimport_kkm_gewaesser t 
      WHERE 
        [kkm_eingangsdaten.t_gewaesser].id = t.id 
    ), 
  laenge = (
      SELECT 
        laenge 
      FROM 
        t_temp_datenimport_kkm_gewaesser t 
      WHERE 
        [kkm_eingangsdaten.t_gewaesser].id = t.id 
    ), 
  stationierung_vorfluter = (
      SELECT 
        stationierung_vorfluter 
      FROM 
        t_temp_datenimport_kkm_gewaesser t 
      WHERE 
        [kkm_eingangsdaten.t_gewaesser].id = t.id 
    ), 
  id_vorfluter = (
      SELECT 
        id_vorfluter 
      FROM 
        t_temp_datenimport_kkm_gewaesser t 
      WHERE 
        [kkm_eingangsdaten.t_gewaesser].id = t.id 
    ), 
  angelegt_durch_anwender = {0}, 
  angelegt_durch_institut = {1}, 
  angelegt_am = {2} 
WHERE 
  EXISTS ( 
          SELECT 
            1 
          FROM 
            t_temp_datenimport_kkm_gewaesser t 
          WHERE 
            [kkm_eingangsdaten.t_gewaesser].id = t.id 
         ) ",
                        string.IsNullOrEmpty(EinAnwender) ? "NULL" : string.Format("'{0}'", EinAnwender.AlsTextFuerSql()),
                        string.IsNullOrEmpty(EinBereich) ? "NULL" : string.Format("'{0}'", EinBereich.AlsTextFuerSql()),
                        string.Format("'{0:u}'", DateTime.UtcNow));
                }

                istOK = EinDB.SQLAktion(cmdText);
                if (!istOK)
                {
                    AusStatus = EinDB.AusStatus;
                    EinDB.TransaktionAbbrechen();
                    return false;
                }

                // Count of existing water bodies that were updated, read right after the UPDATE
                // and before the INSERT runs.
                m_nGewaesserAktualisiert = EinDB.DatensaetzeBetroffen;
            }

            // Adds the staged ids not yet stored. A staged row with a NULL id never satisfies t.id
            // = z.id, so NOT EXISTS holds for it and it is still selected for insertion.
            cmdText = string.Format(
@"
INSERT INTO {0}kkm_eingangsdaten.t_gewaesser{0} 
  ( id, name, name_alternativ, gkz, laenge, stationierung_vorfluter, id_vorfluter, 
    angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) 
SELECT 
  t.id, 
  t.name, 
  t.name_alternativ, 
  t.gkz, 
  t.laenge, 
  t.stationierung_vorfluter, 
  t.id_vorfluter, 
  {1}, 
  {2}, 
  {3} 
FROM 
  t_temp_datenimport_kkm_gewaesser t 
WHERE 
  NOT EXISTS ( 
              SELECT 
                1 
              FROM 
                {0}kkm_eingangsdaten.t_gewaesser{0} z 
              WHERE 
                t.id = z.id 
             ) ",
                    m_DBMS == DBMS.SQLite ? "\"" : "",
                    string.IsNullOrEmpty(EinAnwender) ? "NULL" : string.Format("'{0}'", EinAnwender.AlsTextFuerSql()),
                    string.IsNullOrEmpty(EinBereich) ? "NULL" : string.Format("'{0}'", EinBereich.AlsTextFuerSql()),
                    string.Format("'{0:u}'", DateTime.UtcNow));
            istOK = EinDB.SQLAktion(cmdText);
            if (!istOK)
            {
                AusStatus = EinDB.AusStatus;
                EinDB.TransaktionAbbrechen();
                return false;
            }

            // m_nGewaesser now holds the number of inserted water bodies rather than the expected
            // row count.
            m_nGewaesser = EinDB.DatensaetzeBetroffen;


            return true;
        }
        #endregion
    }
}
