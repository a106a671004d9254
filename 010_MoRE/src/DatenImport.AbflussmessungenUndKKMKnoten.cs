/*
 * Imports discharge measurements and KKM nodes into the database, reading them from a CSV file or
 * from an Excel sheet. Each method collects the rows into a dictionary of column lists through
 * LiesCsvDatei or LiesExcelTabellenblatt. It then writes the rows one at a time into a temporary
 * table through a prepared command. When EinUeberschreiben is set, it updates the target rows that
 * share a key with the temporary rows, and then it inserts the temporary rows whose key is not yet
 * present. Failures set AusStatus, usually call EinDB.TransaktionAbbrechen, and return false. On
 * entry, m_nAbflussmessungen and m_nKnotenDefinition hold the expected row counts; after a
 * successful run they hold the inserted counts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Windows.Forms;
using SYVELIO;

namespace MoRE
{
    /// <summary>
    /// Liest verschiedene Arten von Eingangsdaten ein
    /// </summary>
    public partial class DatenImport : IDisposable
    {
        /// <summary>
        /// Imports discharge measurements, keyed by gauge id and date, into
        /// immissionsmodul.t_abflussmessungen, staging them in t_temp_datenimport_abflussmessungen.
        /// Returns true on success or when there is nothing to import.
        /// </summary>
        private bool ImportAbflussmessungen()
        {
            // A count of zero means there are no measurements to import, so the method reports
            // success without touching the database.
            if (m_nAbflussmessungen == 0)
            {
                return true;
            }

            bool erg;

            // Only for SQLite is the staging table emptied first, so that the later update and
            // insert read just the rows of this run. A failure here is not logged and does not
            // cancel the transaction.
            if (m_DBMS == DBMS.SQLite)
            {
                erg = EinDB.SQLAktion("DELETE FROM t_temp_datenimport_abflussmessungen ", FehlerArten.NichtProtokollieren);
                if (!erg)
                {
                    AusStatus = EinDB.AusStatus;
                    return false;
                }
            }

            // The keys are the column headers translated with EinDol.Ueb. The ordinal
            // case-insensitive comparer lets a header such as "datum" match "Datum". Each list is
            // presized to the expected row count.
            var import_daten = new Dictionary<string, List<string>>(
                StringComparer.OrdinalIgnoreCase);

            import_daten.Add(
                EinDol.Ueb(EinKontext, "Id Abflusspegel"),
                new List<string>(m_nAbflussmessungen));

            import_daten.Add(
                EinDol.Ueb(EinKontext, "Datum"),
                new List<string>(m_nAbflussmessungen));

            import_daten.Add(
                EinDol.Ueb(EinKontext, "Abfluss"),
                new List<string>(m_nAbflussmessungen));

            import_daten.Add(
                EinDol.Ueb(EinKontext, "Bemerkungen"),
                new List<string>(m_nAbflussmessungen));

            import_daten.Add(
                EinDol.Ueb(EinKontext, "Messung verwenden"),
                new List<string>(m_nAbflussmessungen));

            string sql_text = string.Empty;

            // Both readers fill the same dictionary, one list entry per data row, so the loop
            // below does not depend on the source.
            if (_istCsvImport)
            {
                erg = LiesCsvDatei(_importDatei, import_daten);
            }
            else
            {
                // Builds the Excel query: the translated headers are quoted with backticks, the
                // sheet name is given with a trailing $, and rows with an empty gauge id are
                // skipped.
                sql_text = $@"
SELECT 
  {string.Join(",\n  ", import_daten.Keys.Select((string k) => "`" + k + "`"))} 
FROM 
  `{EinDol.Ueb(EinKontext, "Abflussmessungen")}$` 
WHERE 
  `{EinDol.Ueb(EinKontext, "Id Abflusspegel")}` IS NOT NULL ";

                erg = LiesExcelTabellenblatt(sql_text, import_daten);
            }

            // A failed read returns false without calling TransaktionAbbrechen.
            if (!erg)
            {
                return false;
            }

            // Starts at 1 and is raised before each row, so the first data row is reported as 2,
            // counting the header as row 1. For example, if the row at index 2 fails, the error
            // message names row 4.
            int lfd_nr = 1;

            try
            {
                // The row count is taken from the first column's list, which assumes that all
                // column lists have the same length.
                for (int i = 0; i < import_daten.Values.First().Count; i++)
                {
                    lfd_nr++;

                    // The cancel flag is checked once per row. It can change during the import
                    // because Application.DoEvents below lets the UI process input.
                    if (AusAbbruch)
                    {
                        AusStatus = EinDol.Ueb(EinKontext, "Import durch Anwender abgebrochen!");
                        EinDB.TransaktionAbbrechen();
                        return false;
                    }

                    // Advances the progress bar only when lfd_nr is even, which is every second
                    // row: with 5 rows, the indexes 0, 2 and 4 give 3 increments.
                    if ((EinProgressBar != null) && (lfd_nr % 2 == 0))
                    {
                        EinProgressBar.Increment(1);
                        Application.DoEvents();
                    }

                    // Every lookup uses the same translated header that was used as the dictionary
                    // key; a differently translated string would throw KeyNotFoundException, which
                    // the catch reports with the row number.
                    string id_abflusspegel = import_daten[EinDol.Ueb(EinKontext, "Id Abflusspegel")][i];
                    string datum = import_daten[EinDol.Ueb(EinKontext, "Datum")][i];
                    string abfluss_text = import_daten[EinDol.Ueb(EinKontext, "Abfluss")][i];
                    string bemerkungen = import_daten[EinDol.Ueb(EinKontext, "Bemerkungen")][i];
                    string messung_verwenden_text = import_daten[EinDol.Ueb(EinKontext, "Messung verwenden")][i];

                    // The gauge id is passed on as text, without any check.
                    m_CmdTempAbflussmessungen.Parameters["id_abflusspegel"].Value = id_abflusspegel;

                    // DateTime.TryParse uses the current culture. An empty or unreadable date is
                    // stored as NULL instead of failing the row.
                    if (DateTime.TryParse(datum, out DateTime d))
                    {
                        m_CmdTempAbflussmessungen.Parameters["datum"].Value = d;
                    }
                    else
                    {
                        m_CmdTempAbflussmessungen.Parameters["datum"].Value = DBNull.Value;
                    }

                    // The discharge is parsed with the current culture's decimal separator; a
                    // value that does not parse becomes NULL.
                    if (Double.TryParse(abfluss_text, out double abfluss))
                    {
                        m_CmdTempAbflussmessungen.Parameters["abfluss"].Value = abfluss;
                    }
                    else
                    {
                        m_CmdTempAbflussmessungen.Parameters["abfluss"].Value = DBNull.Value;
                    }

                    // An empty remark is stored as NULL rather than as an empty string.
                    if (string.IsNullOrEmpty(bemerkungen))
                    {
                        m_CmdTempAbflussmessungen.Parameters["bemerkungen"].Value = DBNull.Value;
                    }
                    else
                    {
                        m_CmdTempAbflussmessungen.Parameters["bemerkungen"].Value = bemerkungen;
                    }

                    // Boolean.TryParse accepts only "True" or "False" (case-insensitive, with
                    // surrounding whitespace allowed), so the text is normalized first by
                    // BereinigeBooleanText. Anything still not parseable is stored as NULL.
                    BereinigeBooleanText(ref messung_verwenden_text);

                    if (Boolean.TryParse(messung_verwenden_text, out bool messung_verwenden))
                    {
                        m_CmdTempAbflussmessungen.Parameters["messung_verwenden"].Value = messung_verwenden;
                    }
                    else
                    {
                        m_CmdTempAbflussmessungen.Parameters["messung_verwenden"].Value = DBNull.Value;
                    }

                    // Inserts one staging row through the prepared command. Database errors here,
                    // such as constraint violations, fall into the catch below.
                    m_CmdTempAbflussmessungen.ExecuteNonQuery();
                }

                // ANALYZE refreshes the table statistics before the set-based update and insert
                // read from the staging table.
                erg = EinDB.SQLAktion("ANALYZE t_temp_datenimport_abflussmessungen ");
                if (!erg)
                {
                    AusStatus = EinDB.AusStatus;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The translated text carries {2} for the data name; the row number {0} and the
                // exception message {1} are appended after it.
                AusStatus = string.Format(EinDol.Ueb(EinKontext, "Fehler beim Lesen der {2} in Zeile") + " {0}\n\n{1}",
                    lfd_nr, ex.Message, EinDol.Ueb(EinKontext, "Abflussmessungen"));
                EinDB.TransaktionAbbrechen();
                return false;
            }

            // Overwriting happens before the insert. In the reverse order, the freshly inserted
            // rows would also match the update and be counted as updated.
            if (EinUeberschreiben)
            {
                // This form uses UPDATE ... FROM and joins on gauge id and date. The user and
                // institute are inlined as quoted literals after AlsTextFuerSql, or as NULL when
                // empty. The UTC time is inlined in the "u" format yyyy-MM-dd HH:mm:ssZ.
                sql_text = $@"
UPDATE 
  immissionsmodul.t_abflussmessungen 
SET 
  abfluss = t.abfluss, 
  bemerkungen = t.bemerkungen, 
  angelegt_durch_anwender = {(string.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'")}, 
  angelegt_durch_institut = {(string.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'")}, 
  angelegt_am = {$"'{DateTime.UtcNow:u}'"} 
FROM 
  t_temp_datenimport_abflussmessungen t 
WHERE 
      immissionsmodul.t_abflussmessungen.id_abflusspegel = t.id_abflusspegel 
  AND immissionsmodul.t_abflussmessungen.datum = t.datum ";

                // The SQLite form has no UPDATE ... FROM, so each column is set by a correlated
                // subquery. EXISTS restricts the update to the rows that have a staging match. The
                // bracketed name is one identifier that includes the dot.
                if (m_DBMS == DBMS.SQLite)
                {
                    sql_text = $@"
UPDATE 
  [immissionsmodul.t_abflussmessungen] 
SET 
  abfluss = (
              SELECT abfluss 
              FROM t_temp_datenimport_abflussmessungen t 
              WHERE [immissionsmodul.t_abflussmessungen].id_abflusspegel = t.id_abflusspegel AND [immissionsmodul.t_abflussmessungen].datum = t.datum
            ), 
  bemerkungen = (
                  SELECT bemerkungen 
                  FROM t_temp_datenimport_abflussmessungen t 
                  WHERE [immissionsmodul.t_abflussmessungen].id_abflusspegel = t.id_abflusspegel AND [immissionsmodul.t_abflussmessungen].datum = t.datum
                ), 
  angelegt_durch_anwender = {(string.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'")}, 
  angelegt_durch_institut = {(string.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'")}, 
  angelegt_am = {$"'{DateTime.UtcNow:u}'"} 
WHERE 
  EXISTS ( 
          SELECT 
            1 
          FROM 
            t_temp_datenimport_abflussmessungen t 
          WHERE 
                [immissionsmodul.t_abflussmessungen].id_abflusspegel = t.id_abflusspegel 
            AND [immissionsmodul.t_abflussmessungen].datum = t.datum 
         ) ";
                }

                // Any failure here, or in the insert below, cancels the transaction before
                // returning.
                erg = EinDB.SQLAktion(sql_text);
                if (!erg)
                {
                    AusStatus = EinDB.AusStatus;
                    EinDB.TransaktionAbbrechen();
                    return false;
                }

                // Records the number of rows that the update touched, for later reporting.
                m_nAbflussmessungenAktualisiert = EinDB.DatensaetzeBetroffen;
            }

            // Inserts only the staging rows whose gauge id and date pair is absent from the
            // target. In the SQLite form, the target name is quoted in double quotes so that the
            // dot stays part of the name.
            sql_text = $@"
INSERT INTO {(m_DBMS == DBMS.SQLite ? "\"" : "")}immissionsmodul.t_abflussmessungen{(m_DBMS == DBMS.SQLite ? "\"" : "")} 
  ( id_abflusspegel, datum, abfluss, bemerkungen, 
    angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) 
SELECT 
  id_abflusspegel, 
  datum, 
  abfluss, 
  bemerkungen, 
  {(string.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'")}, 
  {(string.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'")}, 
  {$"'{DateTime.UtcNow:u}'"} 
FROM 
  t_temp_datenimport_abflussmessungen t 
WHERE 
  NOT EXISTS ( 
              SELECT 
                1 
              FROM 
                {(m_DBMS == DBMS.SQLite ? "\"" : "")}immissionsmodul.t_abflussmessungen{(m_DBMS == DBMS.SQLite ? "\"" : "")} a 
              WHERE 
                    t.id_abflusspegel = a.id_abflusspegel 
                AND t.datum = a.datum 
             ) ";

            erg = EinDB.SQLAktion(sql_text);
            if (!erg)
            {
                AusStatus = EinDB.AusStatus;
                EinDB.TransaktionAbbrechen();
                return false;
            }

            // Overwrites the expected count with the number of rows actually inserted, so the
            // field no longer holds the input row count after this point.
            m_nAbflussmessungen = EinDB.DatensaetzeBetroffen;

            return true;
        }

        /// <summary>
        /// Imports river network nodes into kkm_eingangsdaten.t_knoten, keyed by the numeric node
        /// id. It stages them in t_temp_datenimport_kkm_knoten and translates the coordinate system
        /// text into its key on the way.
        /// </summary>
        private bool ImportKKMKnoten()
        {
            // A count of zero means there are no nodes to import, so the method reports success
            // without touching the database.
            if (m_nKnotenDefinition == 0)
            {
                return true;
            }

            bool erg;

            // Empties the SQLite staging table so that only this run's nodes take part in the
            // update and insert.
            if (m_DBMS == DBMS.SQLite)
            {
                erg = EinDB.SQLAktion("DELETE FROM t_temp_datenimport_kkm_knoten ", FehlerArten.NichtProtokollieren);
                if (!erg)
                {
                    AusStatus = EinDB.AusStatus;
                    return false;
                }
            }

            // One case-insensitive list per translated header, presized to the expected node
            // count, as in the measurement import.
            var import_daten = new Dictionary<string, List<string>>(
                StringComparer.OrdinalIgnoreCase);

            import_daten.Add(
                EinDol.Ueb(EinKontext, "ID Knoten"),
                new List<string>(m_nKnotenDefinition));

            import_daten.Add(
                EinDol.Ueb(EinKontext, "Rechtswert"),
                new List<string>(m_nKnotenDefinition));

            import_daten.Add(
                EinDol.Ueb(EinKontext, "Hochwert"),
                new List<string>(m_nKnotenDefinition));

            import_daten.Add(
                EinDol.Ueb(EinKontext, "Höhe"),
                new List<string>(m_nKnotenDefinition));

            import_daten.Add(
                EinDol.Ueb(EinKontext, "Koordinatensystem"),
                new List<string>(m_nKnotenDefinition));

            import_daten.Add(
                EinDol.Ueb(EinKontext, "ID Biologiemessstelle"),
                new List<string>(m_nKnotenDefinition));

            import_daten.Add(
                EinDol.Ueb(EinKontext, "ID Gütemessstelle"),
                new List<string>(m_nKnotenDefinition));

            import_daten.Add(
                EinDol.Ueb(EinKontext, "ID Pegel"),
                new List<string>(m_nKnotenDefinition));

            import_daten.Add(
                EinDol.Ueb(EinKontext, "ID Wasserkraftanlage"),
                new List<string>(m_nKnotenDefinition));

            string sql_text = string.Empty;

            if (_istCsvImport)
            {
                erg = LiesCsvDatei(_importDatei, import_daten);
            }
            else
            {
                // Reads the sheet named by the translated "Gewässerknoten" with a trailing $,
                // skipping the rows without a node id.
                sql_text = $@"
SELECT 
  {string.Join(",\n  ", import_daten.Keys.Select((string k) => "`" + k + "`"))} 
FROM 
  `{EinDol.Ueb(EinKontext, "Gewässerknoten")}$` 
WHERE 
  `{EinDol.Ueb(EinKontext, "ID Knoten")}` IS NOT NULL ";

                erg = LiesExcelTabellenblatt(sql_text, import_daten);
            }

            if (!erg)
            {
                return false;
            }

            // Row numbering works as in the measurement import: the node at index 0 is reported as
            // row 2.
            int lfd_nr = 1;

            try
            {
                for (int i = 0; i < import_daten.Values.First().Count; i++)
                {
                    lfd_nr++;

                    if (AusAbbruch)
                    {
                        AusStatus = EinDol.Ueb(EinKontext, "Import durch Anwender abgebrochen!");
                        EinDB.TransaktionAbbrechen();
                        return false;
                    }

                    if ((EinProgressBar != null) && (lfd_nr % 2 == 0))
                    {
                        EinProgressBar.Increment(1);
                        Application.DoEvents();
                    }

                    // The values are read in a different order from the dictionary's key order;
                    // only the header name decides which column is read.
                    string id = import_daten[EinDol.Ueb(EinKontext, "ID Knoten")][i];
                    string rechtswert = import_daten[EinDol.Ueb(EinKontext, "Rechtswert")][i];
                    string hochwert = import_daten[EinDol.Ueb(EinKontext, "Hochwert")][i];
                    string hoehe = import_daten[EinDol.Ueb(EinKontext, "Höhe")][i];
                    string koordinatensystem = import_daten[EinDol.Ueb(EinKontext, "Koordinatensystem")][i];
                    string id_guetemess = import_daten[EinDol.Ueb(EinKontext, "ID Gütemessstelle")][i];
                    string id_pegel = import_daten[EinDol.Ueb(EinKontext, "ID Pegel")][i];
                    string id_biologiemess = import_daten[EinDol.Ueb(EinKontext, "ID Biologiemessstelle")][i];
                    string id_wasserkraftanlage = import_daten[EinDol.Ueb(EinKontext, "ID Wasserkraftanlage")][i];

                    // Int64.Parse throws on an empty or non-numeric id. The exception aborts the
                    // whole import and is reported with the row number.
                    m_CmdTempKKMKnoten.Parameters["id"].Value = Int64.Parse(id);
                    // Easting and northing are mandatory. An empty value throws with a translated
                    // message, and text that does not parse makes Double.Parse throw; both cases
                    // end in the catch.
                    if (string.IsNullOrEmpty(rechtswert))
                    {
                        throw new ArgumentException(EinDol.Ueb(EinKontext, "Rechtswert darf nicht leer sein"));
                    }

                    m_CmdTempKKMKnoten.Parameters["rechts"].Value = Double.Parse(rechtswert);
                    if (string.IsNullOrEmpty(hochwert))
                    {
                        throw new ArgumentException(EinDol.Ueb(EinKontext, "Hochwert darf nicht leer sein"));
                    }

                    m_CmdTempKKMKnoten.Parameters["hoch"].Value = Double.Parse(hochwert);

                    // The height is optional: unreadable or empty text becomes NULL.
                    if (Double.TryParse(hoehe, out double d_hoehe))
                    {
                        m_CmdTempKKMKnoten.Parameters["hoehe"].Value = d_hoehe;
                    }
                    else
                    {
                        m_CmdTempKKMKnoten.Parameters["hoehe"].Value = DBNull.Value;
                    }

                    // The coordinate system stays as raw text in the staging table. It is mapped
                    // to its key only by the SQL statements below.
                    if (!string.IsNullOrEmpty(koordinatensystem))
                    {
                        m_CmdTempKKMKnoten.Parameters["koordinatensystem"].Value = koordinatensystem;
                    }
                    else
                    {
                        m_CmdTempKKMKnoten.Parameters["koordinatensystem"].Value = DBNull.Value;
                    }

                    // Each optional reference id is stored as text, and an empty string becomes
                    // NULL.
                    if (!string.IsNullOrEmpty(id_guetemess))
                    {
                        m_CmdTempKKMKnoten.Parameters["id_guetemessstelle"].Value = id_guetemess;
                    }
                    else
                    {
                        m_CmdTempKKMKnoten.Parameters["id_guetemessstelle"].Value = DBNull.Value;
                    }

                    if (!string.IsNullOrEmpty(id_pegel))
                    {
                        m_CmdTempKKMKnoten.Parameters["id_pegel"].Value = id_pegel;
                    }
                    else
                    {
                        m_CmdTempKKMKnoten.Parameters["id_pegel"].Value = DBNull.Value;
                    }

                    if (!string.IsNullOrEmpty(id_biologiemess))
                    {
                        m_CmdTempKKMKnoten.Parameters["id_biologiemessstelle"].Value = id_biologiemess;
                    }
                    else
                    {
                        m_CmdTempKKMKnoten.Parameters["id_biologiemessstelle"].Value = DBNull.Value;
                    }

                    if (!string.IsNullOrEmpty(id_wasserkraftanlage))
                    {
                        m_CmdTempKKMKnoten.Parameters["id_wasserkraftanlage"].Value = id_wasserkraftanlage;
                    }
                    else
                    {
                        m_CmdTempKKMKnoten.Parameters["id_wasserkraftanlage"].Value = DBNull.Value;
                    }

                    m_CmdTempKKMKnoten.ExecuteNonQuery();
                }

                // A failing ANALYZE returns false and leaves the transaction open.
                erg = EinDB.SQLAktion("ANALYZE t_temp_datenimport_kkm_knoten ");
                if (!erg)
                {
                    AusStatus = EinDB.AusStatus;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The same message pattern as for measurements, naming "Knoten" as the data that
                // failed.
                AusStatus = string.Format(EinDol.Ueb(EinKontext, "Fehler beim Lesen der {2} in Zeile") + " {0}\n\n{1}",
                    lfd_nr, ex.Message, EinDol.Ueb(EinKontext, "Knoten"));
                EinDB.TransaktionAbbrechen();
                return false;
            }

            if (EinUeberschreiben)
            {
                // Replaces every column of the existing nodes with the same id. The staging text
                // is matched against t_auswahlfelder entries whose thema is the translated
                // "Koordinatensystem", and the matching schluessel is written. Because of the LEFT
                // JOIN, unknown text gives a NULL key instead of dropping the node. A NULL text
                // matches an entry whose wert is also NULL.
                sql_text = $@"
UPDATE 
  kkm_eingangsdaten.t_knoten 
SET 
  rechts = t.rechts, 
  hoch = t.hoch, 
  hoehe = t.hoehe, 
  koordinatensystem = awf.schluessel, 
  id_guetemessstelle = t.id_guetemessstelle, 
  id_pegel = t.id_pegel, 
  id_biologiemessstelle = t.id_biologiemessstelle, 
  id_wasserkraftanlage = t.id_wasserkraftanlage, 
  angelegt_durch_anwender = {(string.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'")}, 
  angelegt_durch_institut = {(string.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'")}, 
  angelegt_am = {$"'{DateTime.UtcNow:u}'"} 
FROM 
  t_temp_datenimport_kkm_knoten t LEFT JOIN kkm_eingangsdaten.t_auswahlfelder awf 
                                  ON        awf.thema = '{EinDol.Ueb(EinKontext, "Koordinatensystem").AlsTextFuerSql()}' 
                                            AND (t.koordinatensystem = awf.wert 
                                                 OR 
                                                (t.koordinatensystem IS NULL AND awf.wert IS NULL)) 
WHERE 
  kkm_eingangsdaten.t_knoten.id = t.id ";

                if (m_DBMS == DBMS.SQLite)
                {
                    // The SQLite form uses one correlated subquery per column. The coordinate
                    // system subquery repeats the LEFT JOIN lookup against the bracketed selection
                    // table, and EXISTS limits the update to the ids that are present in staging.
                    sql_text = $@"
UPDATE 
  [kkm_eingangsdaten.t_knoten] 
SET 
  rechts = (
        SELECT 
          rechts 
        FROM 
          t_temp_datenimport_kkm_knoten t 
        WHERE 
          [kkm_eingangsdaten.t_knoten].id = t.id 
      ), 
  hoch = (
        SELECT 
          hoch 
        FROM 
          t_temp_datenimport_kkm_knoten t 
        WHERE 
          [kkm_eingangsdaten.t_knoten].id = t.id 
      ), 
  hoehe = (
        SELECT 
          hoehe 
        FROM 
          t_temp_datenimport_kkm_knoten t 
        WHERE 
          [kkm_eingangsdaten.t_knoten].id = t.id 
      ), 
  koordinatensystem = (
        SELECT 
          awf.schluessel 
        FROM 
          t_temp_datenimport_kkm_knoten t LEFT JOIN [kkm_eingangsdaten.t_auswahlfelder] awf 
                                          ON        awf.thema = '{EinDol.Ueb(EinKontext, "Koordinatensystem").AlsTextFuerSql()}' 
                                                    AND (t.koordinatensystem = awf.wert 
                                                         OR 
                                                        (t.koordinatensystem IS NULL AND awf.wert IS NULL))
        WHERE 
          [kkm_eingangsdaten.t_knoten].id = t.id 
      ), 
  id_guetemessstelle = (
        SELECT 
          id_guetemessstelle 
        FROM 
          t_temp_datenimport_kkm_knoten t 
        WHERE 
          [kkm_eingangsdaten.t_knoten].id = t.id 
      ), 
  id_pegel = (
        SELECT 
            id_pegel 
        FROM 
            t_temp_datenimport_kkm_knoten t 
        WHERE 
            [kkm_eingangsdaten.t_knoten].id = t.id 
      ), 
  id_biologiemessstelle = (
        SELECT 
            id_biologiemessstelle 
        FROM 
            t_temp_datenimport_kkm_knoten t 
        WHERE 
            [kkm_eingangsdaten.t_knoten].id = t.id 
      ), 
  id_wasserkraftanlage = (
        SELECT 
            id_wasserkraftanlage 
        FROM 
            t_temp_datenimport_kkm_knoten t 
        WHERE 
            [kkm_eingangsdaten.t_knoten].id = t.id 
      ), 
  angelegt_durch_anwender = {(string.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'")}, 
  angelegt_durch_institut = {(string.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'")}, 
  angelegt_am = {$"'{DateTime.UtcNow:u}'"} 
WHERE 
  EXISTS ( 
          SELECT 
            1 
          FROM 
            t_temp_datenimport_kkm_knoten t 
          WHERE 
            [kkm_eingangsdaten.t_knoten].id = t.id 
         ) ";
                }

                erg = EinDB.SQLAktion(sql_text);
                if (!erg)
                {
                    AusStatus = EinDB.AusStatus;
                    EinDB.TransaktionAbbrechen();
                    return false;
                }

                // Stores the number of updated nodes for reporting.
                m_nKnotenDefinitionAktualisiert = EinDB.DatensaetzeBetroffen;
            }

            // Inserts the nodes whose id is not yet in the target. The coordinate system key is
            // resolved through the same LEFT JOIN, so an unmatched text is inserted as NULL.
            sql_text = $@"
INSERT INTO {(m_DBMS == DBMS.SQLite ? "\"" : "")}kkm_eingangsdaten.t_knoten{(m_DBMS == DBMS.SQLite ? "\"" : "")} 
  ( id, rechts, hoch, hoehe, koordinatensystem, 
    id_guetemessstelle, id_pegel, id_biologiemessstelle, id_wasserkraftanlage, 
    angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) 
SELECT 
  t.id, 
  t.rechts, 
  t.hoch, 
  t.hoehe, 
  awf.schluessel, 
  id_guetemessstelle, 
  id_pegel, 
  id_biologiemessstelle, 
  id_wasserkraftanlage, 
  {(string.IsNullOrEmpty(EinAnwender) ? "NULL" : $"'{EinAnwender.AlsTextFuerSql()}'")}, 
  {(string.IsNullOrEmpty(EinBereich) ? "NULL" : $"'{EinBereich.AlsTextFuerSql()}'")}, 
  {$"'{DateTime.UtcNow:u}'"} 
FROM 
  t_temp_datenimport_kkm_knoten t LEFT JOIN {(m_DBMS == DBMS.SQLite ? "\"" : "")}kkm_eingangsdaten.t_auswahlfelder{(m_DBMS == DBMS.SQLite ? "\"" : "")} awf 
                                  ON        awf.thema = '{EinDol.Ueb(EinKontext, "Koordinatensystem").AlsTextFuerSql()}' 
                                            AND (t.koordinatensystem = awf.wert 
                                                 OR 
                                                (t.koordinatensystem IS NULL AND awf.wert IS NULL)) 
WHERE 
  NOT EXISTS ( 
              SELECT 
                1 
              FROM 
                {(m_DBMS == DBMS.SQLite ? "\"" : "")}kkm_eingangsdaten.t_knoten{(m_DBMS == DBMS.SQLite ? "\"" : "")} z 
              WHERE 
                t.id = z.id 
             ) ";

            erg = EinDB.SQLAktion(sql_text);
            if (!erg)
            {
                AusStatus = EinDB.AusStatus;
                EinDB.TransaktionAbbrechen();
                return false;
            }

            // Replaces the expected node count with the number of nodes actually inserted.
            m_nKnotenDefinition = EinDB.DatensaetzeBetroffen;

            return true;
        }
    }
}
