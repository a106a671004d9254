/*
 * Loads the not-yet-taken-over records of the table T_STROM_STATIONEN_APP into the form's list
 * m_Stammdaten, one Stammdaten object per row. The method shares three fields with the rest of the
 * partial class: it reads the filter m_IdPruefung, runs its query through the shared database
 * helper m_DB and its Reader, and writes to the optional logger m_Log. A row counts as not taken
 * over when its UEBERNAHMEDATUM column is NULL. When m_IdPruefung holds a value, at most the rows
 * with that ID_GUID are loaded. Text columns are copied as strings, and the count columns are
 * parsed to integers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using syneVo;

namespace PrjObviro
{
    public partial class SpeisepunktStammdaten
    {
        #region privateMethoden

        /// <summary>
        /// Returns false only when m_DB.SQLAbfrage reports a failed query. A query that finds no
        /// rows still returns true, with m_Stammdaten left empty. On each of the three return paths
        /// the reader is closed first, so m_DB is left without an open reader for the next query
        /// that uses it.
        /// </summary>
        private bool HoleStammdaten()
        {
            // The logger is optional. Every log call in the method checks m_Log for null first, so
            // the method runs the same way when no logger is set.
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("  START:\t- DATEN HOLEN -"));

            // The list is replaced before the query runs, not cleared after it. So after a failed
            // or empty query the caller sees an empty list and never rows from an earlier call.
            m_Stammdaten = new List<Stammdaten>();

            // Default query with no filter. The common table expression names every column the
            // reading loop below asks for by name. The outer SELECT keeps only the rows whose
            // UEBERNAHMEDATUM is NULL. If a column is added here, it also has to be added to the
            // filtered copy of the query and to the loop.
            string query = 
@"
WITH V_PRUEFUNGEN AS
(
SELECT
  ID_GUID,
  ALLG_PROJEKTBEZEICHNUNG,
  ALLG_STATIONSBEZEICHNUNG,
  ALLG_ID_GEBAEUDE,
  ALLG_RAUM,
  ALLG_DATUM,
  ALLG_PERSON1,
  ALLG_PERSON2,
  ALLG_PERSON3,
  ALLG_PERSON4,
  ALLG_BEMERKUNGEN,
  MSA_ANZAHL_FELDER,
  MSA_HERSTELLER,
  MSA_TYP,
  MSA_BAUJAHR,
  MSA_ISOLIERMEDIUM,
  MSA_ERRICHTER,
  MSA_BETREIBER,
  MSA_UEBERSICHTSSCHALTPLAN,
  MSA_STOERBOGEN,
  MSA_BEMERKUNGEN,
  NSA_ANZAHL_ANLAGEN,
  NSA1_ANZAHL_FELDER,
  NSA1_HERSTELLER,
  NSA1_TYP,
  NSA1_BAUJAHR,
  NSA1_ISOLIERMEDIUM,
  NSA1_ERRICHTER,
  NSA1_BETREIBER,
  NSA1_UEBERSICHTSSCHALTPLAN,
  NSA1_STOERBOGEN,
  NSA1_BEMERKUNGEN,
  NSA2_ANZAHL_FELDER,
  NSA2_HERSTELLER,
  NSA2_TYP,
  NSA2_BAUJAHR,
  NSA2_ISOLIERMEDIUM,
  NSA2_ERRICHTER,
  NSA2_BETREIBER,
  NSA2_UEBERSICHTSSCHALTPLAN,
  NSA2_STOERBOGEN,
  NSA2_BEMERKUNGEN,
  TRAFO_ANZAHL,
  TRAFO1_BEZEICHNUNG,
  TRAFO1_HERSTELLER,
  TRAFO1_TYP,
  TRAFO1_HERSTELLNUMMER,
  TRAFO1_BAUJAHR,
  TRAFO1_ISOLIERMEDIUM,
  TRAFO1_NENNLEISTUNG,
  TRAFO1_NENNSPANNUNG_OS,
  TRAFO1_NENNSPANNUNG_US,
  TRAFO1_NENNSTROM_OS,
  TRAFO1_NENNSTROM_US,
  TRAFO1_GESAMTGEWICHT,
  TRAFO1_KUEHLMITTELGEWICHT,
  TRAFO1_UK_PROZENT,
  TRAFO1_SCHALTGRUPPE,
  TRAFO1_BEMERKUNGEN,
  TRAFO2_BEZEICHNUNG,
  TRAFO2_HERSTELLER,
  TRAFO2_TYP,
  TRAFO2_HERSTELLNUMMER,
  TRAFO2_BAUJAHR,
  TRAFO2_ISOLIERMEDIUM,
  TRAFO2_NENNLEISTUNG,
  TRAFO2_NENNSPANNUNG_OS,
  TRAFO2_NENNSPANNUNG_US,
  TRAFO2_NENNSTROM_OS,
  TRAFO2_NENNSTROM_US,
  TRAFO2_GESAMTGEWICHT,
  TRAFO2_KUEHLMITTELGEWICHT,
  TRAFO2_UK_PROZENT,
  TRAFO2_SCHALTGRUPPE,
  TRAFO2_BEMERKUNGEN,
  TRAFO3_BEZEICHNUNG,
  TRAFO3_HERSTELLER,
  TRAFO3_TYP,
  TRAFO3_HERSTELLNUMMER,
  TRAFO3_BAUJAHR,
  TRAFO3_ISOLIERMEDIUM,
  TRAFO3_NENNLEISTUNG,
  TRAFO3_NENNSPANNUNG_OS,
  TRAFO3_NENNSPANNUNG_US,
  TRAFO3_NENNSTROM_OS,
  TRAFO3_NENNSTROM_US,
  TRAFO3_GESAMTGEWICHT,
  TRAFO3_KUEHLMITTELGEWICHT,
  TRAFO3_UK_PROZENT,
  TRAFO3_SCHALTGRUPPE,
  TRAFO3_BEMERKUNGEN,
  TRAFO4_BEZEICHNUNG,
  TRAFO4_HERSTELLER,
  TRAFO4_TYP,
  TRAFO4_HERSTELLNUMMER,
  TRAFO4_BAUJAHR,
  TRAFO4_ISOLIERMEDIUM,
  TRAFO4_NENNLEISTUNG,
  TRAFO4_NENNSPANNUNG_OS,
  TRAFO4_NENNSPANNUNG_US,
  TRAFO4_NENNSTROM_OS,
  TRAFO4_NENNSTROM_US,
  TRAFO4_GESAMTGEWICHT,
  TRAFO4_KUEHLMITTELGEWICHT,
  TRAFO4_UK_PROZENT,
  TRAFO4_SCHALTGRUPPE,
  TRAFO4_BEMERKUNGEN,
  TRAFO5_BEZEICHNUNG,
  TRAFO5_HERSTELLER,
  TRAFO5_TYP,
  TRAFO5_HERSTELLNUMMER,
  TRAFO5_BAUJAHR,
  TRAFO5_ISOLIERMEDIUM,
  TRAFO5_NENNLEISTUNG,
  TRAFO5_NENNSPANNUNG_OS,
  TRAFO5_NENNSPANNUNG_US,
  TRAFO5_NENNSTROM_OS,
  TRAFO5_NENNSTROM_US,
  TRAFO5_GESAMTGEWICHT,
  TRAFO5_KUEHLMITTELGEWICHT,
  TRAFO5_UK_PROZENT,
  TRAFO5_SCHALTGRUPPE,
  TRAFO5_BEMERKUNGEN,
  UEBERNAHMEDATUM
FROM
  T_STROM_STATIONEN_APP
ORDER BY
  ALLG_DATUM
)




SELECT
  *
FROM
  V_PRUEFUNGEN
WHERE
  UEBERNAHMEDATUM IS NULL";
            // A value in m_IdPruefung that is not null, empty or blank replaces the whole default
            // query with a copy that adds an ID_GUID condition. Each single quote in the value is
            // doubled, so the value stays one SQL string literal: an input of ab'c becomes ID_GUID
            // = 'ab''c'. The column list has to stay the same as in the default query, because the
            // loop reads the same names from whichever query ran.
            if (!string.IsNullOrWhiteSpace(m_IdPruefung)) query = String.Format(
@"
WITH V_PRUEFUNGEN AS
(
SELECT
  ID_GUID,
  ALLG_PROJEKTBEZEICHNUNG,
  ALLG_STATIONSBEZEICHNUNG,
  ALLG_ID_GEBAEUDE,
  ALLG_RAUM,
  ALLG_DATUM,
  ALLG_PERSON1,
  ALLG_PERSON2,
  ALLG_PERSON3,
  ALLG_PERSON4,
  ALLG_BEMERKUNGEN,
  MSA_ANZAHL_FELDER,
  MSA_HERSTELLER,
  MSA_TYP,
  MSA_BAUJAHR,
  MSA_ISOLIERMEDIUM,
  MSA_ERRICHTER,
  MSA_BETREIBER,
  MSA_UEBERSICHTSSCHALTPLAN,
  MSA_STOERBOGEN,
  MSA_BEMERKUNGEN,
  NSA_ANZAHL_ANLAGEN,
  NSA1_ANZAHL_FELDER,
  NSA1_HERSTELLER,
  NSA1_TYP,
  NSA1_BAUJAHR,
  NSA1_ISOLIERMEDIUM,
  NSA1_ERRICHTER,
  NSA1_BETREIBER,
  NSA1_UEBERSICHTSSCHALTPLAN,
  NSA1_STOERBOGEN,
  NSA1_BEMERKUNGEN,
  NSA2_ANZAHL_FELDER,
  NSA2_HERSTELLER,
  NSA2_TYP,
  NSA2_BAUJAHR,
  NSA2_ISOLIERMEDIUM,
  NSA2_ERRICHTER,
  NSA2_BETREIBER,
  NSA2_UEBERSICHTSSCHALTPLAN,
  NSA2_STOERBOGEN,
  NSA2_BEMERKUNGEN,
  TRAFO_ANZAHL,
  TRAFO1_BEZEICHNUNG,
  TRAFO1_HERSTELLER,
  TRAFO1_TYP,
  TRAFO1_HERSTELLNUMMER,
  TRAFO1_BAUJAHR,
  TRAFO1_ISOLIERMEDIUM,
  TRAFO1_NENNLEISTUNG,
  TRAFO1_NENNSPANNUNG_OS,
  TRAFO1_NENNSPANNUNG_US,
  TRAFO1_NENNSTROM_OS,
  TRAFO1_NENNSTROM_US,
  TRAFO1_GESAMTGEWICHT,
  TRAFO1_KUEHLMITTELGEWICHT,
  TRAFO1_UK_PROZENT,
  TRAFO1_SCHALTGRUPPE,
  TRAFO1_BEMERKUNGEN,
  TRAFO2_BEZEICHNUNG,
  TRAFO2_HERSTELLER,
  TRAFO2_TYP,
  TRAFO2_HERSTELLNUMMER,
  TRAFO2_BAUJAHR,
  TRAFO2_ISOLIERMEDIUM,
  TRAFO2_NENNLEISTUNG,
  TRAFO2_NENNSPANNUNG_OS,
  TRAFO2_NENNSPANNUNG_US,
  TRAFO2_NENNSTROM_OS,
  TRAFO2_NENNSTROM_US,
  TRAFO2_GESAMTGEWICHT,
  TRAFO2_KUEHLMITTELGEWICHT,
  TRAFO2_UK_PROZENT,
  TRAFO2_SCHALTGRUPPE,
  TRAFO2_BEMERKUNGEN,
  TRAFO3_BEZEICHNUNG,
  TRAFO3_HERSTELLER,
  TRAFO3_TYP,
  TRAFO3_HERSTELLNUMMER,
  TRAFO3_BAUJAHR,
  TRAFO3_ISOLIERMEDIUM,
  TRAFO3_NENNLEISTUNG,
  TRAFO3_NENNSPANNUNG_OS,
  TRAFO3_NENNSPANNUNG_US,
  TRAFO3_NENNSTROM_OS,
  TRAFO3_NENNSTROM_US,
  TRAFO3_GESAMTGEWICHT,
  TRAFO3_KUEHLMITTELGEWICHT,
  TRAFO3_UK_PROZENT,
  TRAFO3_SCHALTGRUPPE,
  TRAFO3_BEMERKUNGEN,
  TRAFO4_BEZEICHNUNG,
  TRAFO4_HERSTELLER,
  TRAFO4_TYP,
  TRAFO4_HERSTELLNUMMER,
  TRAFO4_BAUJAHR,
  TRAFO4_ISOLIERMEDIUM,
  TRAFO4_NENNLEISTUNG,
  TRAFO4_NENNSPANNUNG_OS,
  TRAFO4_NENNSPANNUNG_US,
  TRAFO4_NENNSTROM_OS,
  TRAFO4_NENNSTROM_US,
  TRAFO4_GESAMTGEWICHT,
  TRAFO4_KUEHLMITTELGEWICHT,
  TRAFO4_UK_PROZENT,
  TRAFO4_SCHALTGRUPPE,
  TRAFO4_BEMERKUNGEN,
  TRAFO5_BEZEICHNUNG,
  TRAFO5_HERSTELLER,
  TRAFO5_TYP,
  TRAFO5_HERSTELLNUMMER,
  TRAFO5_BAUJAHR,
  TRAFO5_ISOLIERMEDIUM,
  TRAFO5_NENNLEISTUNG,
  TRAFO5_NENNSPANNUNG_OS,
  TRAFO5_NENNSPANNUNG_US,
  TRAFO5_NENNSTROM_OS,
  TRAFO5_NENNSTROM_US,
  TRAFO5_GESAMTGEWICHT,
  TRAFO5_KUEHLMITTELGEWICHT,
  TRAFO5_UK_PROZENT,
  TRAFO5_SCHALTGRUPPE,
  TRAFO5_BEMERKUNGEN,
  UEBERNAHMEDATUM
FROM
  T_STROM_STATIONEN_APP
ORDER BY
  ALLG_DATUM
)




SELECT
  *
FROM
  V_PRUEFUNGEN
WHERE
  UEBERNAHMEDATUM IS NULL
  AND ID_GUID = '{0}'", m_IdPruefung.Replace("'", "''"));

            // SQLAbfrage reports success as a bool and then offers the result through m_DB.Reader.
            // On failure the full SQL text is written to the log as a warning, so the exact
            // statement that failed can be seen there.
            if (!m_DB.SQLAbfrage(query))
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung,
                    string.Format("      \t  SQL fehlerhaft! SQL: {0}", query));
                // A reader may still exist after a failed call. It is closed before returning
                // false so that it is not left open on the shared m_DB.
                if (m_DB.Reader != null) m_DB.Reader.Close();
                return false;
            }
            // HasRows is checked before the loop so that an empty result gets its own log entry.
            // The method then returns true, because an empty result is a valid outcome and not an
            // error.
            if (!m_DB.Reader.HasRows)
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("        \t  Keine Daten vorhanden!"));
                if (m_DB.Reader != null) m_DB.Reader.Close();
                return true;
            }
            // Each Read moves to the next row, and each row becomes one new Stammdaten object.
            // Columns are looked up by name, so the order of the columns in the SELECT does not
            // matter. A name missing from the query would make the lookup fail on the first row.
            while (m_DB.Reader.Read())
            {
                var daten = new Stammdaten();
                // ID_GUID is kept as its text form. The filtered query compares it against the
                // text in m_IdPruefung.
                daten.ID_GUID = m_DB.Reader["ID_GUID"].ToString();
                daten.ALLG_PROJEKTBEZEICHNUNG = m_DB.Reader["ALLG_PROJEKTBEZEICHNUNG"].ToString();
                daten.ALLG_STATIONSBEZEICHNUNG = m_DB.Reader["ALLG_STATIONSBEZEICHNUNG"].ToString();
                daten.ALLG_ID_GEBAEUDE = m_DB.Reader["ALLG_ID_GEBAEUDE"].ToString();
                daten.ALLG_RAUM = m_DB.Reader["ALLG_RAUM"].ToString();
                // Every column copied with ToString keeps the default text form of the reader's
                // value, whatever the column type is. With an ADO.NET reader, a NULL column comes
                // back as DBNull, whose ToString is an empty string, so NULL and empty text look
                // the same afterwards.
                daten.ALLG_DATUM = m_DB.Reader["ALLG_DATUM"].ToString();
                daten.ALLG_PERSON1 = m_DB.Reader["ALLG_PERSON1"].ToString();
                daten.ALLG_PERSON2 = m_DB.Reader["ALLG_PERSON2"].ToString();
                daten.ALLG_PERSON3 = m_DB.Reader["ALLG_PERSON3"].ToString();
                daten.ALLG_PERSON4 = m_DB.Reader["ALLG_PERSON4"].ToString();
                daten.ALLG_BEMERKUNGEN = m_DB.Reader["ALLG_BEMERKUNGEN"].ToString();
                
                // Count columns are read as text first and then parsed, because the reader's value
                // may be a number type, a string or DBNull.
                string msaAnzahlFelder = m_DB.Reader["MSA_ANZAHL_FELDER"].ToString();
                daten.MSA_ANZAHL_FELDER = 0;
                // int.TryParse writes 0 to its out argument when it fails. A text of "4" gives 4,
                // while an empty string (a NULL column) or "4.0" gives 0. The zero assigned before
                // the call therefore matches the result for unparsable input.
                int.TryParse(msaAnzahlFelder, out daten.MSA_ANZAHL_FELDER);
                // The MSA fields from here to MSA_BEMERKUNGEN stay as strings. BAUJAHR is not
                // parsed, so any text the table holds is passed on unchanged.
                daten.MSA_HERSTELLER = m_DB.Reader["MSA_HERSTELLER"].ToString();
                daten.MSA_TYP = m_DB.Reader["MSA_TYP"].ToString();
                daten.MSA_BAUJAHR = m_DB.Reader["MSA_BAUJAHR"].ToString();
                daten.MSA_ISOLIERMEDIUM = m_DB.Reader["MSA_ISOLIERMEDIUM"].ToString();
                daten.MSA_ERRICHTER = m_DB.Reader["MSA_ERRICHTER"].ToString();
                daten.MSA_BETREIBER = m_DB.Reader["MSA_BETREIBER"].ToString();
                daten.MSA_UEBERSICHTSSCHALTPLAN = m_DB.Reader["MSA_UEBERSICHTSSCHALTPLAN"].ToString();
                daten.MSA_STOERBOGEN = m_DB.Reader["MSA_STOERBOGEN"].ToString();
                daten.MSA_BEMERKUNGEN = m_DB.Reader["MSA_BEMERKUNGEN"].ToString();
                
                string nsaAnzahlAnlagen = m_DB.Reader["NSA_ANZAHL_ANLAGEN"].ToString();
                daten.NSA_ANZAHL_ANLAGEN = 1;
                int.TryParse(nsaAnzahlAnlagen, out daten.NSA_ANZAHL_ANLAGEN);
                
                // The NSA1 block is filled for every row, whatever NSA_ANZAHL_ANLAGEN says. The
                // stored count does not limit which blocks are read here.
                string nsa1AnzahlFelder = m_DB.Reader["NSA1_ANZAHL_FELDER"].ToString();
                daten.NSA1_ANZAHL_FELDER = 0;
                // Parsed the same way as MSA_ANZAHL_FELDER, so a NULL or non-integer value gives
                // 0.
                int.TryParse(nsa1AnzahlFelder, out daten.NSA1_ANZAHL_FELDER);
                daten.NSA1_HERSTELLER = m_DB.Reader["NSA1_HERSTELLER"].ToString();
                daten.NSA1_TYP = m_DB.Reader["NSA1_TYP"].ToString();
                daten.NSA1_BAUJAHR = m_DB.Reader["NSA1_BAUJAHR"].ToString();
                daten.NSA1_ISOLIERMEDIUM = m_DB.Reader["NSA1_ISOLIERMEDIUM"].ToString();
                daten.NSA1_ERRICHTER = m_DB.Reader["NSA1_ERRICHTER"].ToString();
                daten.NSA1_BETREIBER = m_DB.Reader["NSA1_BETREIBER"].ToString();
                daten.NSA1_UEBERSICHTSSCHALTPLAN = m_DB.Reader["NSA1_UEBERSICHTSSCHALTPLAN"].ToString();
                daten.NSA1_STOERBOGEN = m_DB.Reader["NSA1_STOERBOGEN"].ToString();
                daten.NSA1_BEMERKUNGEN = m_DB.Reader["NSA1_BEMERKUNGEN"].ToString();
                
                // The NSA2 block is read in full even for a row whose second section holds only
                // NULLs; those fields then end up as empty strings.
                string nsa2AnzahlFelder = m_DB.Reader["NSA2_ANZAHL_FELDER"].ToString();
                daten.NSA2_ANZAHL_FELDER = 0;
                // Same parsing rule as for NSA1: "12" gives 12, and an empty or non-integer text
                // gives 0.
                int.TryParse(nsa2AnzahlFelder, out daten.NSA2_ANZAHL_FELDER);
                daten.NSA2_HERSTELLER = m_DB.Reader["NSA2_HERSTELLER"].ToString();
                daten.NSA2_TYP = m_DB.Reader["NSA2_TYP"].ToString();
                daten.NSA2_BAUJAHR = m_DB.Reader["NSA2_BAUJAHR"].ToString();
                daten.NSA2_ISOLIERMEDIUM = m_DB.Reader["NSA2_ISOLIERMEDIUM"].ToString();
                daten.NSA2_ERRICHTER = m_DB.Reader["NSA2_ERRICHTER"].ToString();
                daten.NSA2_BETREIBER = m_DB.Reader["NSA2_BETREIBER"].ToString();
                daten.NSA2_UEBERSICHTSSCHALTPLAN = m_DB.Reader["NSA2_UEBERSICHTSSCHALTPLAN"].ToString();
                daten.NSA2_STOERBOGEN = m_DB.Reader["NSA2_STOERBOGEN"].ToString();
                daten.NSA2_BEMERKUNGEN = m_DB.Reader["NSA2_BEMERKUNGEN"].ToString();
                
                // TRAFO_ANZAHL is only parsed and stored. All five TRAFO blocks below are read for
                // every row, whatever the count, so a row with a count of 2 still fills TRAFO3 to
                // TRAFO5, with empty strings for NULL columns.
                string trafoAnzahl = m_DB.Reader["TRAFO_ANZAHL"].ToString();
                daten.TRAFO_ANZAHL = 0;
                // A NULL or non-integer TRAFO_ANZAHL gives 0.
                int.TryParse(trafoAnzahl, out daten.TRAFO_ANZAHL);
                // TRAFO1 to TRAFO5 each follow the same 16-field pattern, from BEZEICHNUNG to
                // BEMERKUNGEN. Measured values such as NENNLEISTUNG, NENNSPANNUNG, NENNSTROM, the
                // weights and UK_PROZENT stay text and are not converted to numbers here.
                daten.TRAFO1_BEZEICHNUNG = m_DB.Reader["TRAFO1_BEZEICHNUNG"].ToString();
                daten.TRAFO1_HERSTELLER = m_DB.Reader["TRAFO1_HERSTELLER"].ToString();
                daten.TRAFO1_TYP = m_DB.Reader["TRAFO1_TYP"].ToString();
                daten.TRAFO1_HERSTELLNUMMER = m_DB.Reader["TRAFO1_HERSTELLNUMMER"].ToString();
                daten.TRAFO1_BAUJAHR = m_DB.Reader["TRAFO1_BAUJAHR"].ToString();
                daten.TRAFO1_ISOLIERMEDIUM = m_DB.Reader["TRAFO1_ISOLIERMEDIUM"].ToString();
                // Numeric database values converted with ToString follow the current culture's
                // formatting, so a decimal column may show a comma or a point as its separator,
                // depending on the machine.
                daten.TRAFO1_NENNLEISTUNG = m_DB.Reader["TRAFO1_NENNLEISTUNG"].ToString();
                daten.TRAFO1_NENNSPANNUNG_OS = m_DB.Reader["TRAFO1_NENNSPANNUNG_OS"].ToString();
                daten.TRAFO1_NENNSPANNUNG_US = m_DB.Reader["TRAFO1_NENNSPANNUNG_US"].ToString();
                daten.TRAFO1_NENNSTROM_OS = m_DB.Reader["TRAFO1_NENNSTROM_OS"].ToString();
                daten.TRAFO1_NENNSTROM_US = m_DB.Reader["TRAFO1_NENNSTROM_US"].ToString();
                daten.TRAFO1_GESAMTGEWICHT = m_DB.Reader["TRAFO1_GESAMTGEWICHT"].ToString();
                daten.TRAFO1_KUEHLMITTELGEWICHT = m_DB.Reader["TRAFO1_KUEHLMITTELGEWICHT"].ToString();
                daten.TRAFO1_UK_PROZENT = m_DB.Reader["TRAFO1_UK_PROZENT"].ToString();
                daten.TRAFO1_SCHALTGRUPPE = m_DB.Reader["TRAFO1_SCHALTGRUPPE"].ToString();
                daten.TRAFO1_BEMERKUNGEN = m_DB.Reader["TRAFO1_BEMERKUNGEN"].ToString();
                // The TRAFO2 block uses the same column order and mapping as TRAFO1, so a change
                // to one block's fields has to be repeated for every other TRAFO block.
                daten.TRAFO2_BEZEICHNUNG = m_DB.Reader["TRAFO2_BEZEICHNUNG"].ToString();
                daten.TRAFO2_HERSTELLER = m_DB.Reader["TRAFO2_HERSTELLER"].ToString();
                daten.TRAFO2_TYP = m_DB.Reader["TRAFO2_TYP"].ToString();
                daten.TRAFO2_HERSTELLNUMMER = m_DB.Reader["TRAFO2_HERSTELLNUMMER"].ToString();
                daten.TRAFO2_BAUJAHR = m_DB.Reader["TRAFO2_BAUJAHR"].ToString();
                daten.TRAFO2_ISOLIERMEDIUM = m_DB.Reader["TRAFO2_ISOLIERMEDIUM"].ToString();
                daten.TRAFO2_NENNLEISTUNG = m_DB.Reader["TRAFO2_NENNLEISTUNG"].ToString();
                daten.TRAFO2_NENNSPANNUNG_OS = m_DB.Reader["TRAFO2_NENNSPANNUNG_OS"].ToString();
                daten.TRAFO2_NENNSPANNUNG_US = m_DB.Reader["TRAFO2_NENNSPANNUNG_US"].ToString();
                daten.TRAFO2_NENNSTROM_OS = m_DB.Reader["TRAFO2_NENNSTROM_OS"].ToString();
                daten.TRAFO2_NENNSTROM_US = m_DB.Reader["TRAFO2_NENNSTROM_US"].ToString();
                daten.TRAFO2_GESAMTGEWICHT = m_DB.Reader["TRAFO2_GESAMTGEWICHT"].ToString();
                daten.TRAFO2_KUEHLMITTELGEWICHT = m_DB.Reader["TRAFO2_KUEHLMITTELGEWICHT"].ToString();
                daten.TRAFO2_UK_PROZENT = m_DB.Reader["TRAFO2_UK_PROZENT"].ToString();
                daten.TRAFO2_SCHALTGRUPPE = m_DB.Reader["TRAFO2_SCHALTGRUPPE"].ToString();
                daten.TRAFO2_BEMERKUNGEN = m_DB.Reader["TRAFO2_BEMERKUNGEN"].ToString();
                daten.TRAFO3_BEZEICHNUNG = m_DB.Reader["TRAFO3_BEZEICHNUNG"].ToString();
                daten.TRAFO3_HERSTELLER = m_DB.Reader["TRAFO3_HERSTELLER"].ToString();
                daten.TRAFO3_TYP = m_DB.Reader["TRAFO3_TYP"].ToString();
                daten.TRAFO3_HERSTELLNUMMER = m_DB.Reader["TRAFO3_HERSTELLNUMMER"].ToString();
                daten.TRAFO3_BAUJAHR = m_DB.Reader["TRAFO3_BAUJAHR"].ToString();
                daten.TRAFO3_ISOLIERMEDIUM = m_DB.Reader["TRAFO3_ISOLIERMEDIUM"].ToString();
                daten.TRAFO3_NENNLEISTUNG = m_DB.Reader["TRAFO3_NENNLEISTUNG"].ToString();
                daten.TRAFO3_NENNSPANNUNG_OS = m_DB.Reader["TRAFO3_NENNSPANNUNG_OS"].ToString();
                daten.TRAFO3_NENNSPANNUNG_US = m_DB.Reader["TRAFO3_NENNSPANNUNG_US"].ToString();
                daten.TRAFO3_NENNSTROM_OS = m_DB.Reader["TRAFO3_NENNSTROM_OS"].ToString();
                daten.TRAFO3_NENNSTROM_US = m_DB.Reader["TRAFO3_NENNSTROM_US"].ToString();
                daten.TRAFO3_GESAMTGEWICHT = m_DB.Reader["TRAFO3_GESAMTGEWICHT"].ToString();
                daten.TRAFO3_KUEHLMITTELGEWICHT = m_DB.Reader["TRAFO3_KUEHLMITTELGEWICHT"].ToString();
                daten.TRAFO3_UK_PROZENT = m_DB.Reader["TRAFO3_UK_PROZENT"].ToString();
                daten.TRAFO3_SCHALTGRUPPE = m_DB.Reader["TRAFO3_SCHALTGRUPPE"].ToString();
                daten.TRAFO3_BEMERKUNGEN = m_DB.Reader["TRAFO3_BEMERKUNGEN"].ToString();
                daten.TRAFO4_BEZEICHNUNG = m_DB.Reader["TRAFO4_BEZEICHNUNG"].ToString();
                daten.TRAFO4_HERSTELLER = m_DB.Reader["TRAFO4_HERSTELLER"].ToString();
                daten.TRAFO4_TYP = m_DB.Reader["TRAFO4_TYP"].ToString();
                daten.TRAFO4_HERSTELLNUMMER = m_DB.Reader["TRAFO4_HERSTELLNUMMER"].ToString();
                daten.TRAFO4_BAUJAHR = m_DB.Reader["TRAFO4_BAUJAHR"].ToString();
                daten.TRAFO4_ISOLIERMEDIUM = m_DB.Reader["TRAFO4_ISOLIERMEDIUM"].ToString();
                daten.TRAFO4_NENNLEISTUNG = m_DB.Reader["TRAFO4_NENNLEISTUNG"].ToString();
                daten.TRAFO4_NENNSPANNUNG_OS = m_DB.Reader["TRAFO4_NENNSPANNUNG_OS"].ToString();
                daten.TRAFO4_NENNSPANNUNG_US = m_DB.Reader["TRAFO4_NENNSPANNUNG_US"].ToString();
                daten.TRAFO4_NENNSTROM_OS = m_DB.Reader["TRAFO4_NENNSTROM_OS"].ToString();
                daten.TRAFO4_NENNSTROM_US = m_DB.Reader["TRAFO4_NENNSTROM_US"].ToString();
                daten.TRAFO4_GESAMTGEWICHT = m_DB.Reader["TRAFO4_GESAMTGEWICHT"].ToString();
                daten.TRAFO4_KUEHLMITTELGEWICHT = m_DB.Reader["TRAFO4_KUEHLMITTELGEWICHT"].ToString();
                daten.TRAFO4_UK_PROZENT = m_DB.Reader["TRAFO4_UK_PROZENT"].ToString();
                daten.TRAFO4_SCHALTGRUPPE = m_DB.Reader["TRAFO4_SCHALTGRUPPE"].ToString();
                daten.TRAFO4_BEMERKUNGEN = m_DB.Reader["TRAFO4_BEMERKUNGEN"].ToString();
                // TRAFO5 is the last block the query selects. A sixth block would need new columns
                // in both query texts and here.
                daten.TRAFO5_BEZEICHNUNG = m_DB.Reader["TRAFO5_BEZEICHNUNG"].ToString();
                daten.TRAFO5_HERSTELLER = m_DB.Reader["TRAFO5_HERSTELLER"].ToString();
                daten.TRAFO5_TYP = m_DB.Reader["TRAFO5_TYP"].ToString();
                daten.TRAFO5_HERSTELLNUMMER = m_DB.Reader["TRAFO5_HERSTELLNUMMER"].ToString();
                daten.TRAFO5_BAUJAHR = m_DB.Reader["TRAFO5_BAUJAHR"].ToString();
                daten.TRAFO5_ISOLIERMEDIUM = m_DB.Reader["TRAFO5_ISOLIERMEDIUM"].ToString();
                daten.TRAFO5_NENNLEISTUNG = m_DB.Reader["TRAFO5_NENNLEISTUNG"].ToString();
                daten.TRAFO5_NENNSPANNUNG_OS = m_DB.Reader["TRAFO5_NENNSPANNUNG_OS"].ToString();
                daten.TRAFO5_NENNSPANNUNG_US = m_DB.Reader["TRAFO5_NENNSPANNUNG_US"].ToString();
                daten.TRAFO5_NENNSTROM_OS = m_DB.Reader["TRAFO5_NENNSTROM_OS"].ToString();
                daten.TRAFO5_NENNSTROM_US = m_DB.Reader["TRAFO5_NENNSTROM_US"].ToString();
                daten.TRAFO5_GESAMTGEWICHT = m_DB.Reader["TRAFO5_GESAMTGEWICHT"].ToString();
                daten.TRAFO5_KUEHLMITTELGEWICHT = m_DB.Reader["TRAFO5_KUEHLMITTELGEWICHT"].ToString();
                daten.TRAFO5_UK_PROZENT = m_DB.Reader["TRAFO5_UK_PROZENT"].ToString();
                daten.TRAFO5_SCHALTGRUPPE = m_DB.Reader["TRAFO5_SCHALTGRUPPE"].ToString();
                daten.TRAFO5_BEMERKUNGEN = m_DB.Reader["TRAFO5_BEMERKUNGEN"].ToString();
                // Both queries select only rows where UEBERNAHMEDATUM is NULL, so this field holds
                // the ToString text of a NULL value for every loaded row. With an ADO.NET reader
                // that is an empty string.
                daten.UEBERNAHMEDATUM = m_DB.Reader["UEBERNAHMEDATUM"].ToString();

                // The object is added only after all its fields are set. If a column lookup
                // throws, the objects added before it stay in the list.
                m_Stammdaten.Add(daten);
            }
            // The reader is closed once Read returns false, so the shared m_DB can run its next
            // query.
            if (m_DB.Reader != null) m_DB.Reader.Close();
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("  ENDE: \t- DATEN HOLEN -"));
            // True here means the loop ran through every row and m_Stammdaten holds one entry per
            // row returned.
            return true;
        }

        #endregion
    }
}
