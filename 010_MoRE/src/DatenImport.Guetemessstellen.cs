/*
 * Loads monitoring-station rows from a CSV file or an Excel sheet into a case-insensitive map of
 * column lists. It then writes each row through the prepared command m_CmdTempGuetemessstellen
 * into the table t_temp_datenimport_guetemessstellen. From that table it updates matching rows of
 * immissionsmodul.t_guetemessstellen by lawa_nr when EinUeberschreiben is set, inserts the rows
 * whose lawa_nr is not yet present, and, for _istImportFuerKKM, links nodes in
 * kkm_eingangsdaten.t_knoten to stations. m_nGuetemessstellen goes in as the expected row count
 * and comes out as the number of inserted rows. Most database failures call
 * EinDB.TransaktionAbbrechen before returning false.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.OleDb;
using System.Linq;
using System.Windows.Forms;
using SYVELIO;
using Microsoft.VisualBasic.FileIO;
using Npgsql;

namespace MoRE
{
    /// <summary>
    /// Diese Klasse dient dem Import von Daten in die Simulationsdatenbank: bisher: Gütemessstellen
    /// </summary>
    public partial class DatenImport : IDisposable
    {
        #region Import der Gütemessstellen

        /// <summary>
        /// Die Gütemessstellen importieren
        /// </summary>
        /// <returns>Erfolg und Misserfolg</returns>
        private bool ImportGuetemessstellen()
        {
             
            // A count of zero ends the import as a success without touching the database. The same
            // count is used below as the initial capacity of each column list.
            if (m_nGuetemessstellen == 0)
                return true;

            // Leeren der Temp-Tabelle, falls schon vorhanden
            if (m_DBMS == DBMS.SQLite)
            {
                // Only on SQLite is the table emptied here, so that rows from an earlier run do
                // not mix into the update and insert below. On other systems nothing is deleted at
                // this point.
                bool Ok = EinDB.SQLAktion(
                    "DELETE FROM t_temp_datenimport_guetemessstellen ",
                    FehlerArten.Nichts);

                // A failed DELETE copies the database status and returns false without calling
                // TransaktionAbbrechen.
                if (!Ok)
                {
                    AusStatus = EinDB.AusStatus;

                    return false;
                }
            }

            // Keys are the translated column headers, compared without regard to case, so
            // "lawa-nummer" and "LAWA-Nummer" are the same key. The readers fill one list per key,
            // and row i of the source is index i in every list. The keys also become the column
            // list of the Excel SELECT, so every key must exist as a header in the source.
            Dictionary<string, List<string>> dInhalt = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase)
                                                       {
                                                               {
                                                                       EinDol.Ueb(EinKontext, "LAWA-Nummer"),
                                                                       new List<string>(m_nGuetemessstellen)
                                                               },
                                                               {
                                                                       EinDol.Ueb(EinKontext, "ist LAWA-Messstelle"),
                                                                       new List<string>(m_nGuetemessstellen)
                                                               },
                                                               {
                                                                       EinDol.Ueb(EinKontext, "Landesnummer"),
                                                                       new List<string>(m_nGuetemessstellen)
                                                               },
                                                               {
                                                                       EinDol.Ueb(EinKontext, "Gewässername"),
                                                                       new List<string>(m_nGuetemessstellen)
                                                               },
                                                               {
                                                                       EinDol.Ueb(EinKontext, "Messstellenname"),
                                                                       new List<string>(m_nGuetemessstellen)
                                                               },
                                                               {
                                                                       EinDol.Ueb(EinKontext, "Fläche Einzugsgebiet (km²)"),
                                                                       new List<string>(m_nGuetemessstellen)
                                                               },
                                                               {
                                                                       EinDol.Ueb(EinKontext, "Rechtswert"),
                                                                       new List<string>(m_nGuetemessstellen)
                                                               },
                                                               {
                                                                       EinDol.Ueb(EinKontext, "Hochwert"),
                                                                       new List<string>(m_nGuetemessstellen)
                                                               },
                                                               {
                                                                       EinDol.Ueb(EinKontext, "Koordinatensystem"),
                                                                       new List<string>(m_nGuetemessstellen)
                                                               },
                                                               {
                                                                       EinDol.Ueb(EinKontext, "Bemerkungen"),
                                                                       new List<string>(m_nGuetemessstellen)
                                                               },
                                                               {
                                                                       EinDol.Ueb(EinKontext, "Bemerkung Bezugsabflusspegel"),
                                                                       new List<string>(m_nGuetemessstellen)
                                                               },
                                                               {
                                                                       EinDol.Ueb(EinKontext, "ID Analysegebiet"),
                                                                       new List<string>(m_nGuetemessstellen)
                                                               },
                                                               {
                                                                       EinDol.Ueb(EinKontext, "Faktor Analysegebiet"),
                                                                       new List<string>(m_nGuetemessstellen)
                                                               }
                                                       };

            // "ID Knoten" is only requested when nodes are linked, so a sheet without that
            // column can still be read otherwise.
            if (_istImportFuerKKM)
                dInhalt.Add(
                    EinDol.Ueb(EinKontext, "ID Knoten"),
                    new List<string>(m_nGuetemessstellen));

            // sSQL is reused for every statement that follows, and each assignment replaces the
            // previous text completely.
            bool ok;
            string sSQL = string.Empty;

            // The CSV path reads _importDatei into the same map, so everything after this branch
            // does not depend on the source format.
            if (_istCsvImport)
                ok = LiesCsvDatei(_importDatei, dInhalt);
            else
            {
                // Builds an OLE DB query against the sheet: the sheet name gets the trailing "$"
                // that Excel sheet names need in this syntax, and each header is wrapped in
                // backticks. Two keys give, for example, "`LAWA-Nummer`,\n  `ist
                // LAWA-Messstelle`". Rows with an empty LAWA number are left out by the WHERE
                // clause.
                sSQL = $@"
SELECT 
  {string.Join(",\n  ", dInhalt.Keys.Select(k => "`" + k + "`"))} 
FROM 
  `{EinDol.Ueb(EinKontext, "Gütemessstellen")}$` 
WHERE 
  `{EinDol.Ueb(EinKontext, "LAWA-Nummer")}` IS NOT NULL ";

                ok = LiesExcelTabellenblatt(sSQL, dInhalt);
            }

            // On a read failure the method returns false here without setting AusStatus itself.
            if (!ok)
                return false;

            // iLaufend is incremented before each row is processed, so row i is reported as i + 2:
            // the first data row (i = 0) appears as 2, which counts a header line as 1.
            int iLaufend = 1;

            try
            {
                // The row count comes from the first list. All lists are expected to have this
                // length; a shorter list throws when indexed, and the catch block below reports
                // that error.
                for (int i = 0; i < dInhalt.Values.First().Count; i++)
                {
                    iLaufend++;

                    // The cancel flag is checked once per row before any parameter is set, so a
                    // cancelled import never executes a half-filled command.
                    if (AusAbbruch)
                    {
                        AusStatus = EinDol.Ueb(EinKontext, "Import durch Anwender abgebrochen!");

                        EinDB.TransaktionAbbrechen();

                        return false;
                    }

                    // The bar advances only when iLaufend is even, which is once every two rows.
                    // For rows i = 0..3, iLaufend runs 2, 3, 4, 5, and the bar steps at 2 and 4.
                    // DoEvents lets pending window messages run during the loop.
                    if (EinProgressBar != null && iLaufend % 2 == 0)
                    {
                        EinProgressBar.Increment(1);

                        Application.DoEvents();
                    }

                    // Each value is looked up under the same translated key that was used to build
                    // the map, so a change to a header text must be made in both places.
                    string sLwaNummer        = dInhalt[EinDol.Ueb(EinKontext, "LAWA-Nummer")][i];
                    string sLawaMessstelle   = dInhalt[EinDol.Ueb(EinKontext, "ist LAWA-Messstelle")][i];
                    string sLandesnummer     = dInhalt[EinDol.Ueb(EinKontext, "Landesnummer")][i];
                    string sGewaesserName    = dInhalt[EinDol.Ueb(EinKontext, "Gewässername")][i];
                    string sMessstelleName   = dInhalt[EinDol.Ueb(EinKontext, "Messstellenname")][i];
                    string sFlaecheEzg       = dInhalt[EinDol.Ueb(EinKontext, "Fläche Einzugsgebiet (km²)")][i];
                    string sRechtswert       = dInhalt[EinDol.Ueb(EinKontext, "Rechtswert")][i];
                    string sHochwert         = dInhalt[EinDol.Ueb(EinKontext, "Hochwert")][i];
                    string sKoordinatensystem = dInhalt[EinDol.Ueb(EinKontext, "Koordinatensystem")][i];
                    string sBemerkungen      = dInhalt[EinDol.Ueb(EinKontext, "Bemerkungen")][i];
                    string sBemBezugsabfl    = dInhalt[EinDol.Ueb(EinKontext, "Bemerkung Bezugsabflusspegel")][i];
                    string sIdAnalysegebiet  = dInhalt[EinDol.Ueb(EinKontext, "ID Analysegebiet")][i];
                    string sFaktorAnaGeb     = dInhalt[EinDol.Ueb(EinKontext, "Faktor Analysegebiet")][i];

                    // When nodes are not linked, this stays empty, Int32.TryParse fails on it, and
                    // id_knoten is written as NULL for every row.
                    string sIdKnot = string.Empty;

                    if (_istImportFuerKKM)
                    {
                        sIdKnot = dInhalt[EinDol.Ueb(EinKontext, "ID Knoten")][i];
                    }

                    // lawa_nr is passed as read, with no conversion of an empty string to NULL,
                    // unlike the text columns below.
                    m_CmdTempGuetemessstellen.Parameters[$"lawa_nr"].Value =
                            sLwaNummer;

                    // The text is normalised first because Boolean.TryParse accepts only "true" or
                    // "false" (case-insensitive, with surrounding whitespace). Any other value
                    // becomes NULL.
                    BereinigeBooleanText(ref sLawaMessstelle);

                    if (Boolean.TryParse(sLawaMessstelle, out bool lawaMessstelle))
                    {
                        m_CmdTempGuetemessstellen.Parameters["lawa_messstelle"].Value =
                                lawaMessstelle;
                    }
                    else
                    {
                        m_CmdTempGuetemessstellen.Parameters["lawa_messstelle"].Value =
                                DBNull.Value;
                    }

                    // Text columns map an empty or null cell to DBNull rather than to an empty
                    // string.
                    if (!string.IsNullOrEmpty(sLandesnummer))
                    {
                        m_CmdTempGuetemessstellen.Parameters[$"landesnummer"].Value =
                                sLandesnummer;
                    }
                    else
                    {
                        m_CmdTempGuetemessstellen.Parameters[$"landesnummer"].Value =
                                DBNull.Value;
                    }

                    if (!string.IsNullOrEmpty(sGewaesserName))
                    {
                        m_CmdTempGuetemessstellen.Parameters[$"gewaessername"].Value =
                                sGewaesserName;
                    }
                    else
                    {
                        m_CmdTempGuetemessstellen.Parameters[$"gewaessername"].Value =
                                DBNull.Value;
                    }

                    if (!string.IsNullOrEmpty(sMessstelleName))
                    {
                        m_CmdTempGuetemessstellen.Parameters[$"messstellenname"].Value =
                                sMessstelleName;
                    }
                    else
                    {
                        m_CmdTempGuetemessstellen.Parameters[$"messstellenname"].Value =
                                DBNull.Value;
                    }

                    // Double.TryParse uses the current culture. Under a German culture "12,5"
                    // parses as 12.5, while "12.5" reads the dot as a group separator and gives
                    // 125. Unparsable text becomes NULL.
                    if (Double.TryParse(sFlaecheEzg, out double flaeche_einzugsgebiet))
                    {
                        m_CmdTempGuetemessstellen.Parameters["flaeche_einzugsgebiet"].Value =
                                flaeche_einzugsgebiet;
                    }
                    else
                    {
                        m_CmdTempGuetemessstellen.Parameters["flaeche_einzugsgebiet"].Value =
                                DBNull.Value;
                    }

                    if (Double.TryParse(sRechtswert, out double rechtswert))
                    {
                        m_CmdTempGuetemessstellen.Parameters["rechtswert"].Value =
                                rechtswert;
                    }
                    else
                    {
                        m_CmdTempGuetemessstellen.Parameters["rechtswert"].Value =
                                DBNull.Value;
                    }

                    if (Double.TryParse(sHochwert, out double hochwert))
                    {
                        m_CmdTempGuetemessstellen.Parameters["hochwert"].Value =
                                hochwert;
                    }
                    else
                    {
                        m_CmdTempGuetemessstellen.Parameters["hochwert"].Value =
                                DBNull.Value;
                    }

                    if (!string.IsNullOrEmpty(sKoordinatensystem))
                    {
                        m_CmdTempGuetemessstellen.Parameters["koordinatensystem"].Value =
                                sKoordinatensystem;
                    }
                    else
                    {
                        m_CmdTempGuetemessstellen.Parameters["koordinatensystem"].Value =
                                DBNull.Value;
                    }

                    if (!string.IsNullOrEmpty(sBemerkungen))
                    {
                        m_CmdTempGuetemessstellen.Parameters["bemerkungen"].Value =
                                sBemerkungen;
                    }
                    else
                    {
                        m_CmdTempGuetemessstellen.Parameters["bemerkungen"].Value =
                                DBNull.Value;
                    }

                    if (!string.IsNullOrEmpty(sBemBezugsabfl))
                    {
                        m_CmdTempGuetemessstellen.Parameters["bemerkung_bezugsabflusspegel"].Value =
                                sBemBezugsabfl;
                    }
                    else
                    {
                        m_CmdTempGuetemessstellen.Parameters["bemerkung_bezugsabflusspegel"].Value =
                                DBNull.Value;
                    }

                    // "7" parses to 7, but "7.0" or an empty cell fails and is stored as NULL.
                    if (Int32.TryParse(sIdAnalysegebiet, out int id_analysegebiet))
                    {
                        m_CmdTempGuetemessstellen.Parameters["id_analysegebiet"].Value =
                                id_analysegebiet;
                    }
                    else
                    {
                        m_CmdTempGuetemessstellen.Parameters["id_analysegebiet"].Value =
                                DBNull.Value;
                    }

                    if (Double.TryParse(sFaktorAnaGeb, out double faktor_analysegebiet))
                    {
                        m_CmdTempGuetemessstellen.Parameters["faktor_analysegebiet"].Value =
                                faktor_analysegebiet;
                    }
                    else
                    {
                        m_CmdTempGuetemessstellen.Parameters["faktor_analysegebiet"].Value =
                                DBNull.Value;
                    }

                    if (Int32.TryParse(sIdKnot, out int id_knoten))
                    {
                        m_CmdTempGuetemessstellen.Parameters["id_knoten"].Value =
                                id_knoten;
                    }
                    else
                    {
                        m_CmdTempGuetemessstellen.Parameters["id_knoten"].Value =
                            DBNull.Value;
                    }

                    // Every parameter has been assigned in this iteration, so no value from the
                    // previous row carries over into this insert.
                    m_CmdTempGuetemessstellen.ExecuteNonQuery();
                }

                // Statistiken aktualisieren
                ok = EinDB.SQLAktion($"ANALYZE t_temp_datenimport_guetemessstellen ");

                // Refreshing the statistics of the filled table comes before the joins against it
                // below. A failure here returns false without calling TransaktionAbbrechen.
                if (!ok)
                {
                    AusStatus = EinDB.AusStatus;

                    return false;
                }
            }
            catch (Exception e)
            {
                AusStatus = string.Format(EinDol.Ueb(EinKontext, "Fehler beim Lesen der {2} in Zeile") +
                                          " {0}\n\n{1}",
                    iLaufend, e.Message, EinDol.Ueb(EinKontext, "Gütemessstellen"));

                // Any exception from a reader lookup, a parameter or ExecuteNonQuery aborts the
                // transaction and ends the import.
                EinDB.TransaktionAbbrechen();

                return false;
            }

            #region Aktualisierung bestehender Güte-Messstellen

            // Existing stations are matched by lawa_nr. All listed columns are overwritten,
            // including with NULL where a cell was empty or unparsable, and the audit columns get
            // the current user, the current area and a UTC timestamp in the "u" format, for
            // example '2000-01-01 12:00:00Z'. The UPDATE ... FROM form is the PostgreSQL syntax.
            if (EinUeberschreiben)
            {
                sSQL = $@"
UPDATE 
  immissionsmodul.t_guetemessstellen 
SET 
  lawa_messstelle = t.lawa_messstelle, 
  landesnummer = t.landesnummer, 
  gewaessername = t.gewaessername, 
  messstellenname = t.messstellenname, 
  flaeche_einzugsgebiet = t.flaeche_einzugsgebiet, 
  rechtswert = t.rechtswert, 
  hochwert = t.hochwert, 
  koordinatensystem = t.koordinatensystem, 
  bemerkungen = t.bemerkungen, 
  bemerkung_bezugsabflusspegel = t.bemerkung_bezugsabflusspegel, 
  id_analysegebiet = t.id_analysegebiet, 
  faktor_analysegebiet = t.faktor_analysegebiet, 
  angelegt_durch_anwender = {(System.String.IsNullOrEmpty(EinAnwender) ? "NULL" : string.Format("'{0}'", SYVELIO.Erweiterungen.AlsTextFuerSql(EinAnwender)))}, 
  angelegt_durch_institut = {(System.String.IsNullOrEmpty(EinBereich) ? "NULL" : string.Format("'{0}'", SYVELIO.Erweiterungen.AlsTextFuerSql(EinBereich)))}, 
  angelegt_am = {string.Format("'{0:u}'", DateTime.UtcNow)} 
FROM 
  t_temp_datenimport_guetemessstellen t 
WHERE 
  immissionsmodul.t_guetemessstellen.lawa_nr = t.lawa_nr ";

                // SQLite needs one correlated subquery per column here. The EXISTS clause
                // restricts the update to stations that have a match, because for unmatched rows
                // the subqueries would return NULL and blank them out. The bracketed name treats
                // the dotted table name as a single identifier.
                if (m_DBMS == DBMS.SQLite)
                {
                    sSQL = $@"
UPDATE 
  [immissionsmodul.t_guetemessstellen] 
SET 
  lawa_messstelle = (
      SELECT 
        lawa_messstelle 
      FROM 
        t_temp_datenimport_guetemessstellen t 
      WHERE 
        [immissionsmodul.t_guetemessstellen].lawa_nr = t.lawa_nr 
    ), 
  landesnummer = (
      SELECT 
        landesnummer 
      FROM 
        t_temp_datenimport_guetemessstellen t 
      WHERE 
        [immissionsmodul.t_guetemessstellen].lawa_nr = t.lawa_nr 
    ), 
  gewaessername = (
      SELECT 
        gewaessername 
      FROM 
        t_temp_datenimport_guetemessstellen t 
      WHERE 
        [immissionsmodul.t_guetemessstellen].lawa_nr = t.lawa_nr 
    ), 
  messstellenname = (
      SELECT 
        messstellenname 
      FROM 
        t_temp_datenimport_guetemessstellen t 
      WHERE 
        [immissionsmodul.t_guetemessstellen].lawa_nr = t.lawa_nr 
    ), 
  flaeche_einzugsgebiet = (
      SELECT 
        flaeche_einzugsgebiet 
      FROM 
        t_temp_datenimport_guetemessstellen t 
      WHERE 
        [immissionsmodul.t_guetemessstellen].lawa_nr = t.lawa_nr 
    ), 
  rechtswert = (
      SELECT 
        rechtswert 
      FROM 
        t_temp_datenimport_guetemessstellen t 
      WHERE 
        [immissionsmodul.t_guetemessstellen].lawa_nr = t.lawa_nr 
    ), 
  hochwert = (
      SELECT 
        hochwert 
      FROM 
        t_temp_datenimport_guetemessstellen t 
      WHERE 
        [immissionsmodul.t_guetemessstellen].lawa_nr = t.lawa_nr 
    ), 
  koordinatensystem = (
      SELECT 
        koordinatensystem 
      FROM 
        t_temp_datenimport_guetemessstellen t 
      WHERE 
        [immissionsmodul.t_guetemessstellen].lawa_nr = t.lawa_nr 
    ), 
  bemerkungen = (
      SELECT 
        bemerkungen 
      FROM 
        t_temp_datenimport_guetemessstellen t 
      WHERE 
        [immissionsmodul.t_guetemessstellen].lawa_nr = t.lawa_nr 
    ), 
  bemerkung_bezugsabflusspegel = (
      SELECT 
        bemerkung_bezugsabflusspegel 
      FROM 
        t_temp_datenimport_guetemessstellen t 
      WHERE 
        [immissionsmodul.t_guetemessstellen].lawa_nr = t.lawa_nr 
    ), 
  id_analysegebiet = (
      SELECT 
        id_analysegebiet 
      FROM 
        t_temp_datenimport_guetemessstellen t 
      WHERE 
        [immissionsmodul.t_guetemessstellen].lawa_nr = t.lawa_nr 
    ), 
  faktor_analysegebiet = (
      SELECT 
        faktor_analysegebiet 
      FROM 
        t_temp_datenimport_guetemessstellen t 
      WHERE 
        [immissionsmodul.t_guetemessstellen].lawa_nr = t.lawa_nr 
    ), 
  angelegt_durch_anwender = {(System.String.IsNullOrEmpty(EinAnwender) ? "NULL" : string.Format("'{0}'", SYVELIO.Erweiterungen.AlsTextFuerSql(EinAnwender)))}, 
  angelegt_durch_institut = {(System.String.IsNullOrEmpty(EinBereich) ? "NULL" : string.Format("'{0}'", SYVELIO.Erweiterungen.AlsTextFuerSql(EinBereich)))}, 
  angelegt_am = {string.Format("'{0:u}'", DateTime.UtcNow)} 
WHERE 
  EXISTS ( 
          SELECT 
            1 
          FROM 
            t_temp_datenimport_guetemessstellen t 
          WHERE 
            [immissionsmodul.t_guetemessstellen].lawa_nr = t.lawa_nr 
         ) ";
                }

                // Both variants run through the same call, and a failure aborts the transaction.
                ok = EinDB.SQLAktion(sSQL);

                if (!ok)
                {
                    AusStatus = EinDB.AusStatus;

                    EinDB.TransaktionAbbrechen();

                    return false;
                }

                // The affected-row count of the UPDATE is kept as the number of updated stations.
                m_nGuetemessstellenAktualisiert = (Int32)EinDB.DatensaetzeBetroffen;
            }

            #endregion

            #region Import neuer Güte-Messstellen

            // This runs after the update, so a station that was just updated already exists and is
            // skipped by NOT EXISTS. Without overwrite, existing stations are left untouched and
            // only new lawa_nr values are added. On SQLite the double quotes make the dotted table
            // name one identifier; on other systems the quotes are left out.
            sSQL = $@"
INSERT INTO {(m_DBMS == DBMS.SQLite ? "\"" : "")}immissionsmodul.t_guetemessstellen{(m_DBMS == DBMS.SQLite ? "\"" : "")} 
  ( lawa_nr, lawa_messstelle, landesnummer, gewaessername, messstellenname, 
    flaeche_einzugsgebiet, rechtswert, hochwert, koordinatensystem, bemerkungen, 
    bemerkung_bezugsabflusspegel, id_analysegebiet, faktor_analysegebiet, 
    angelegt_durch_anwender, angelegt_durch_institut, angelegt_am ) 
SELECT 
  t.lawa_nr, 
  t.lawa_messstelle, 
  t.landesnummer, 
  t.gewaessername, 
  t.messstellenname, 
  t.flaeche_einzugsgebiet, 
  t.rechtswert, 
  t.hochwert, 
  t.koordinatensystem, 
  t.bemerkungen, 
  t.bemerkung_bezugsabflusspegel, 
  t.id_analysegebiet, 
  t.faktor_analysegebiet, 
  {(System.String.IsNullOrEmpty(EinAnwender) ? "NULL" : string.Format("'{0}'", SYVELIO.Erweiterungen.AlsTextFuerSql(EinAnwender)))}, 
  {(System.String.IsNullOrEmpty(EinBereich) ? "NULL" : string.Format("'{0}'", SYVELIO.Erweiterungen.AlsTextFuerSql(EinBereich)))}, 
  {(string.Format("'{0:u}'", DateTime.UtcNow))} 
FROM 
  t_temp_datenimport_guetemessstellen t 
WHERE 
  NOT EXISTS ( 
              SELECT 
                1 
              FROM 
                {(m_DBMS == DBMS.SQLite ? "\"" : "")}immissionsmodul.t_guetemessstellen{(m_DBMS == DBMS.SQLite ? "\"" : "")} z 
              WHERE 
                t.lawa_nr = z.lawa_nr 
             ) "; 
            
            // An insert failure aborts the transaction and returns false.
            ok = EinDB.SQLAktion(sSQL);

            if (!ok)
            {
                AusStatus = EinDB.AusStatus;

                EinDB.TransaktionAbbrechen();

                return false;
            }

            // From here on, m_nGuetemessstellen holds the number of inserted stations rather than
            // the expected row count from the input.
            m_nGuetemessstellen = (Int32)EinDB.DatensaetzeBetroffen;

            #endregion

            #region Zuordnung von Knoten zu Gütemessstellen optional aktualisieren/importieren

            // Without node linking, the import ends here as a success.
            if (!_istImportFuerKKM)
                return true;

            // Temp-Tabelle mit Knoten, die bereits eine Gütemessstelle haben
            sSQL = $@"
CREATE TEMP TABLE t_temp_knoten_mit_guetemessstellen AS 
SELECT 
  id 
FROM 
  {(m_DBMS == DBMS.SQLite ? "\"" : "")}kkm_eingangsdaten.t_knoten{(m_DBMS == DBMS.SQLite ? "\"" : "")} 
WHERE 
  id_guetemessstelle IS NOT NULL ";

            // A failure while creating the snapshot aborts the transaction.
            ok = EinDB.SQLAktion(sSQL);

            if (!ok)
            {
                AusStatus = EinDB.AusStatus;

                EinDB.TransaktionAbbrechen();

                return false;
            }

            // Each node whose id equals a row's id_knoten gets that row's lawa_nr as its station.
            // Rows with a NULL id_knoten match no node. This PostgreSQL form is replaced below
            // when the database is SQLite.
            sSQL = $@"
UPDATE 
  kkm_eingangsdaten.t_knoten
SET 
  id_guetemessstelle = t.lawa_nr, 
  angelegt_durch_anwender = {(System.String.IsNullOrEmpty(EinAnwender) ? "NULL" : string.Format("'{0}'", SYVELIO.Erweiterungen.AlsTextFuerSql(EinAnwender)))}, 
  angelegt_durch_institut = {(System.String.IsNullOrEmpty(EinBereich) ? "NULL" : string.Format("'{0}'", SYVELIO.Erweiterungen.AlsTextFuerSql(EinBereich)))}, 
  angelegt_am = {string.Format("'{0:u}'", DateTime.UtcNow)} 
FROM 
  t_temp_datenimport_guetemessstellen t 
WHERE 
  kkm_eingangsdaten.t_knoten.id = t.id_knoten ";

            // As in the station update, the EXISTS clause keeps the subquery from writing NULL
            // into nodes that have no matching row.
            if (m_DBMS == DBMS.SQLite)
            {
                sSQL = $@"
UPDATE 
  [kkm_eingangsdaten.t_knoten] 
SET 
  id_guetemessstelle = ( 
      SELECT 
        lawa_nr 
      FROM 
        t_temp_datenimport_guetemessstellen t 
      WHERE 
        [kkm_eingangsdaten.t_knoten].id = t.id_knoten 
    ), 
  angelegt_durch_anwender = {(System.String.IsNullOrEmpty(EinAnwender) ? "NULL" : string.Format("'{0}'", SYVELIO.Erweiterungen.AlsTextFuerSql(EinAnwender)))}, 
  angelegt_durch_institut = {(System.String.IsNullOrEmpty(EinBereich) ? "NULL" : string.Format("'{0}'", SYVELIO.Erweiterungen.AlsTextFuerSql(EinBereich)))}, 
  angelegt_am = {string.Format("'{0:u}'", DateTime.UtcNow)} 
WHERE 
  EXISTS ( 
          SELECT 
            1 
          FROM 
            t_temp_datenimport_guetemessstellen t 
          WHERE 
            [kkm_eingangsdaten.t_knoten].id = t.id_knoten 
         ) ";
            }

            // Both variants end in a WHERE condition, so the appended AND clause extends it. It
            // skips nodes from the snapshot, so that existing links are not replaced unless
            // overwriting is enabled.
            if (!EinUeberschreiben)
            {
                sSQL +=
                    $@"
  AND NOT EXISTS ( 
                  SELECT 
                    1 
                  FROM 
                    t_temp_knoten_mit_guetemessstellen alt 
                  WHERE 
                    {(m_DBMS == DBMS.SQLite ? "\"" : "")}kkm_eingangsdaten.t_knoten{(m_DBMS == DBMS.SQLite ? "\"" : "")}.id = alt.id 
                 ) ";
            }

            // A failure aborts the transaction. On success the snapshot table is left in place.
            ok = EinDB.SQLAktion(sSQL);

            if (!ok)
            {
                AusStatus = EinDB.AusStatus;

                EinDB.TransaktionAbbrechen();

                return false;
            }
            #endregion

            // Success after stations and node links have been written.
            return true;
        }
        #endregion
    }
}
