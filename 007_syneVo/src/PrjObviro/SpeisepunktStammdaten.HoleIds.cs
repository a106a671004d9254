/*
 * Looks up database records for the partial form class: a list of documents from T_Dokumente, and
 * the ID_GUID of station equipment picked by station or parent ID plus a number. The ID lookups
 * match a hierarchy of tables, station to medium-voltage or low-voltage unit (MSA/NSA) to field to
 * switch or protection device, so one lookup's result can feed the next. Every method runs its
 * query through a shared database helper, reads the helper's Reader, logs to m_Log when it is set
 * and closes the reader on each exit path. Each text value goes through SqlWert before it is
 * spliced into the SQL.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SYVELIO;


namespace PrjObviro
{
    public partial class SpeisepunktStammdaten
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, for example
        /// a'b becomes a''b. A null input stays null, and string concatenation or interpolation
        /// then inserts nothing, so the query compares against ''.
        /// </summary>
        private static string SqlWert(string wert)
        {
            return wert == null ? null : wert.Replace("'", "''");
        }

        /// <summary>
        /// Holt alle Dokumente anhand der IdErfassung und des Ordners aus T_Dokumente
        /// </summary>
        private List<Dokument> DokumenteHolen(string IdErfassung, string Ordner)
        {
            List<Dokument> ret = new List<Dokument>();

            // UDVTabId is fixed, so only documents filed under the speisepunkt master-data entry
            // are returned. Both caller values are escaped with SqlWert.
            string sqlDoku =
              "SELECT * FROM T_Dokumente WHERE UDVTabId = 'Netze > Strom > Speisepunkte > Übersichten > Stammdatenerfassung' AND UDVSchluesselWert = '" + SqlWert(IdErfassung) + "' AND Ordner = '" + SqlWert(Ordner) + "'";

            // On failure the SQL text is logged and m_fgZeigeLog is set. The empty-result branch
            // below leaves that flag unchanged.
            if (!m_DBDoku.SQLAbfrage(sqlDoku))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.FehlerInXml, "      \t  SQL fehlgeschlagen:\r\n\r\n" + sqlDoku + "\r\n");
                }
                // The reader is closed here as on every return path, so m_DBDoku holds no open
                // reader for its next query.
                if (m_DBDoku.Reader != null && !m_DBDoku.Reader.IsClosed)
                {
                    m_DBDoku.Reader.Close();
                }
                m_fgZeigeLog = true;
                return null;
            }

            // No rows is not an error: the query text is logged as information and the empty list
            // is returned.
            if (!m_DBDoku.Reader.HasRows)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.InformationSehrWichtig, "        \t  SQL liefert keine Werte:\r\n\r\n" + sqlDoku + "\r\n");
                }
                if (m_DBDoku.Reader != null && !m_DBDoku.Reader.IsClosed)
                {
                    m_DBDoku.Reader.Close();
                }
                return ret;
            }

            // Text columns go through ToString and Trim, so a database null becomes an empty
            // string rather than null.
            while (m_DBDoku.Reader.Read())
            {
                Dokument dokument = new Dokument();
                // DokuId and verschluesselt go through Convert rather than ToString, so these two
                // columns need non-null values: a database null here throws instead of giving a
                // default.
                dokument.DokuId = Convert.ToInt32(m_DBDoku.Reader["DokuId"]);
                dokument.Ordner = m_DBDoku.Reader["Ordner"].ToString().Trim();
                dokument.Bezeichnung = m_DBDoku.Reader["Bezeichnung"].ToString().Trim();
                dokument.DateiName = m_DBDoku.Reader["DateiName"].ToString().Trim();
                dokument.ErstelltAm = m_DBDoku.Reader["ErstelltAm"].ToString().Trim();
                dokument.ErfasstAm = m_DBDoku.Reader["ErfasstAm"].ToString().Trim();
                dokument.ErfasstVon = m_DBDoku.Reader["ErfasstVon"].ToString().Trim();
                dokument.Bemerkung = m_DBDoku.Reader["Bemerkung"].ToString().Trim();
                dokument.DateiPfadOri = m_DBDoku.Reader["DateiPfadOri"].ToString().Trim();
                dokument.UDVVerweis = m_DBDoku.Reader["UDVVerweis"].ToString().Trim();
                dokument.UDVTabId = m_DBDoku.Reader["UDVTabId"].ToString().Trim();
                dokument.UDVSchluesselFeld = m_DBDoku.Reader["UDVSchluesselFeld"].ToString().Trim();
                dokument.UDVSchluesselWert = m_DBDoku.Reader["UDVSchluesselWert"].ToString().Trim();
                dokument.ObjektBezeichner = m_DBDoku.Reader["ObjektBezeichner"].ToString().Trim();
                dokument.UDVBezeichnerPfad = m_DBDoku.Reader["UDVBezeichnerPfad"].ToString().Trim();
                dokument.Aufnahmedatum = m_DBDoku.Reader["Aufnahmedatum"].ToString().Trim();
                dokument.verschluesselt = Convert.ToBoolean(m_DBDoku.Reader["verschluesselt"]);
                ret.Add(dokument);
            }
            if (m_DBDoku.Reader != null && !m_DBDoku.Reader.IsClosed)
            {
                m_DBDoku.Reader.Close();
            }
            return ret;
        }


        /// <summary>
        /// Finds the MSA of station IdStation whose stored NUMMER equals Nummer and writes its
        /// ID_GUID into IdAnlage. Returns false only when the query fails. With no match it returns
        /// true and leaves IdAnlage as the caller passed it, so the caller must preset it to tell
        /// the two cases apart.
        /// </summary>
        private bool HoleIdMSA(string IdStation, int Nummer, ref string IdAnlage)
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Anfangsmeldung, $"  START:\t- ID MSA HOLEN -");
            }

            // Nummer is an int, so it goes in unquoted, while the station ID is escaped and
            // quoted. Because the WHERE tests the joined station's ID_GUID, an MSA with no
            // matching station row is never returned.
            string sql = $@"
SELECT
  msa.ID_GUID
FROM
  T_STROM_STATIONEN_MSA msa
  LEFT JOIN T_STROM_STATIONEN s ON s.ID_GUID = msa.ID_STATION
WHERE
  s.ID_GUID = '{SqlWert(IdStation)}'
  AND msa.NUMMER = {Nummer}
";

            // All HoleId methods share m_DBTemp, and each closes its reader before returning so
            // the next lookup can run its own query.
            if (!m_DBTemp.SQLAbfrage(sql))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.FehlerInXml, $"      \t  SQL fehlerhaft! SQL: {sql}");
                }
                if (m_DBTemp.Reader != null)
                {
                    m_DBTemp.Reader.Close();
                }
                return false;
            }

            // An empty result returns true without the ENDE log entry, so the log shows a START
            // with no matching ENDE for a lookup that found nothing.
            if (!m_DBTemp.Reader.HasRows)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Anfangsmeldung, $"        \t  Keine Daten vorhanden!");
                }

                if (m_DBTemp.Reader != null)
                {
                    m_DBTemp.Reader.Close();
                }
                return true;
            }

            // Only the first row is read. If several MSAs of one station share the same NUMMER,
            // the one returned depends on the row order the database supplies.
            if (m_DBTemp.Reader.Read())
            {
                IdAnlage = m_DBTemp.Reader["ID_GUID"].ToString();
            }

            if (m_DBTemp.Reader != null)
            {
                m_DBTemp.Reader.Close();
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Anfangsmeldung, $"  ENDE: \t- ID MSA HOLEN -");
            }
            return true;
        }

        /// <summary>
        /// Same pattern as HoleIdMSA, but reads the NSA table: matches the stored NUMMER for the
        /// station and leaves IdAnlage unchanged when nothing matches.
        /// </summary>
        private bool HoleIdNSA(string IdStation, int Nummer, ref string IdAnlage)
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Anfangsmeldung, $"  START:\t- ID NSA HOLEN -");
            }

            string sql = $@"
SELECT
  nsa.ID_GUID
FROM
  T_STROM_STATIONEN_NSA nsa
  LEFT JOIN T_STROM_STATIONEN s ON s.ID_GUID = nsa.ID_STATION
WHERE
  s.ID_GUID = '{SqlWert(IdStation)}'
  AND nsa.NUMMER = {Nummer}
";

            if (!m_DBTemp.SQLAbfrage(sql))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.FehlerInXml, $"      \t  SQL fehlerhaft! SQL: {sql}");
                }
                if (m_DBTemp.Reader != null)
                {
                    m_DBTemp.Reader.Close();
                }
                return false;
            }

            if (!m_DBTemp.Reader.HasRows)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Anfangsmeldung, $"        \t  Keine Daten vorhanden!");
                }

                if (m_DBTemp.Reader != null)
                {
                    m_DBTemp.Reader.Close();
                }
                return true;
            }

            if (m_DBTemp.Reader.Read())
            {
                IdAnlage = m_DBTemp.Reader["ID_GUID"].ToString();
            }

            if (m_DBTemp.Reader != null)
            {
                m_DBTemp.Reader.Close();
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Anfangsmeldung, $"  ENDE: \t- ID NSA HOLEN -");
            }
            return true;
        }

        /// <summary>
        /// Unlike the MSA/NSA lookups, Nummer here is a 1-based position among the station's
        /// transformers ordered by NUMMER, not the stored NUMMER itself. Returns false only on
        /// query failure, and IdTrafo is written only when a row is found.
        /// </summary>
        private bool HoleIdTrafo(string IdStation, int Nummer, ref string IdTrafo)
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Anfangsmeldung, $"  START:\t- ID TRAFO HOLEN -");
            }

            // V_EINBAUORT maps each possible installation place to a station: an MSA maps to its
            // station, and a station maps to itself. V_TRAFOS takes each transformer through both
            // ID_ORT and ID_ORT2, and UNION removes the duplicate when both lead to the same
            // station. ROW_NUMBER then numbers the transformers per station. For example, with
            // stored NUMMER 2, 5 and 7, Nummer = 2 selects the transformer with NUMMER 5. A place
            // that matches no station gives a null ID_STATION, and the WHERE drops it.
            string sql = $@"
WITH
V_EINBAUORT AS
(
SELECT
  msa.ID_GUID AS ID_ORT,
  s.ID_GUID AS ID_STATION
FROM
  T_STROM_STATIONEN_MSA msa
  LEFT JOIN T_STROM_STATIONEN s ON s.ID_GUID = msa.ID_STATION

UNION

SELECT
  s.ID_GUID AS ID_ORT,
  s.ID_GUID AS ID_STATION
FROM
  T_STROM_STATIONEN s
),

V_TRAFOS AS
(
SELECT
  e.ID_STATION,
  t.NUMMER,
  t.ID_GUID
FROM
  T_STROM_TRAFOS t
  LEFT JOIN V_EINBAUORT e ON e.ID_ORT = t.ID_ORT

UNION

SELECT
  e.ID_STATION,
  t.NUMMER,
  t.ID_GUID
FROM
  T_STROM_TRAFOS t
  LEFT JOIN V_EINBAUORT e ON e.ID_ORT = t.ID_ORT2
),

V_TRAFO_GESAMT AS
(
SELECT
  t.ID_STATION,
  t.NUMMER,
  t.ID_GUID,
  ROW_NUMBER() OVER (PARTITION BY t.ID_STATION ORDER BY t.NUMMER) AS RN
FROM
  V_TRAFOS t
)

SELECT
  ID_GUID
FROM
  V_TRAFO_GESAMT
WHERE
  ID_STATION = '{SqlWert(IdStation)}'
  AND RN = {Nummer}
";

            if (!m_DBTemp.SQLAbfrage(sql))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.FehlerInXml, $"      \t  SQL fehlerhaft! SQL: {sql}");
                }
                if (m_DBTemp.Reader != null)
                {
                    m_DBTemp.Reader.Close();
                }
                return false;
            }

            // No transformer at position Nummer (for example Nummer 4 when the station has three)
            // is reported as success with IdTrafo unchanged.
            if (!m_DBTemp.Reader.HasRows)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Anfangsmeldung, $"        \t  Keine Daten vorhanden!");
                }

                if (m_DBTemp.Reader != null)
                {
                    m_DBTemp.Reader.Close();
                }
                return true;
            }

            if (m_DBTemp.Reader.Read())
            {
                IdTrafo = m_DBTemp.Reader["ID_GUID"].ToString();
            }

            if (m_DBTemp.Reader != null)
            {
                m_DBTemp.Reader.Close();
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Anfangsmeldung, $"  ENDE: \t- ID TRAFO HOLEN -");
            }
            return true;
        }

        /// <summary>
        /// IdAnlage is an MSA ID_GUID, such as the one HoleIdMSA returns. This finds that unit's
        /// field with stored NUMMER equal to Nummer and writes it into IdFeld, which is left
        /// unchanged when nothing matches.
        /// </summary>
        private bool HoleIdMSF(string IdAnlage, int Nummer, ref string IdFeld)
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Anfangsmeldung, $"  START:\t- ID MSF HOLEN -");
            }

            // Filtering on msa.ID_GUID limits results to fields whose ID_MSA points at an existing
            // MSA row with that ID.
            string sql = $@"
SELECT
  msf.ID_GUID
FROM
  T_STROM_STATIONEN_MSA_FELDER msf
  LEFT JOIN T_STROM_STATIONEN_MSA msa ON msa.ID_GUID = msf.ID_MSA
WHERE
  msa.ID_GUID = '{SqlWert(IdAnlage)}'
  AND msf.NUMMER = {Nummer}
";

            if (!m_DBTemp.SQLAbfrage(sql))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.FehlerInXml, $"      \t  SQL fehlerhaft! SQL: {sql}");
                }
                if (m_DBTemp.Reader != null)
                {
                    m_DBTemp.Reader.Close();
                }
                return false;
            }

            // No matching field returns true, so a missing field is not treated as a failure.
            if (!m_DBTemp.Reader.HasRows)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Anfangsmeldung, $"        \t  Keine Daten vorhanden!");
                }

                if (m_DBTemp.Reader != null)
                {
                    m_DBTemp.Reader.Close();
                }
                return true;
            }

            if (m_DBTemp.Reader.Read())
            {
                IdFeld = m_DBTemp.Reader["ID_GUID"].ToString();
            }

            if (m_DBTemp.Reader != null)
            {
                m_DBTemp.Reader.Close();
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Anfangsmeldung, $"  ENDE: \t- ID MSF HOLEN -");
            }
            return true;
        }

        /// <summary>
        /// Low-voltage counterpart of HoleIdMSF: IdAnlage is an NSA ID_GUID, for example from
        /// HoleIdNSA, and Nummer is matched against the stored field NUMMER.
        /// </summary>
        private bool HoleIdNSF(string IdAnlage, int Nummer, ref string IdFeld)
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Anfangsmeldung, $"  START:\t- ID NSF HOLEN -");
            }

            // Fields are reached through ID_NSA, so an MSA ID passed here matches nothing and the
            // method still returns true.
            string sql = $@"
SELECT
  nsf.ID_GUID
FROM
  T_STROM_STATIONEN_NSA_FELDER nsf
  LEFT JOIN T_STROM_STATIONEN_NSA nsa ON nsa.ID_GUID = nsf.ID_NSA
WHERE
  nsa.ID_GUID = '{SqlWert(IdAnlage)}'
  AND nsf.NUMMER = {Nummer}
";

            if (!m_DBTemp.SQLAbfrage(sql))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.FehlerInXml, $"      \t  SQL fehlerhaft! SQL: {sql}");
                }
                if (m_DBTemp.Reader != null)
                {
                    m_DBTemp.Reader.Close();
                }
                return false;
            }

            if (!m_DBTemp.Reader.HasRows)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Anfangsmeldung, $"        \t  Keine Daten vorhanden!");
                }

                if (m_DBTemp.Reader != null)
                {
                    m_DBTemp.Reader.Close();
                }
                return true;
            }

            if (m_DBTemp.Reader.Read())
            {
                IdFeld = m_DBTemp.Reader["ID_GUID"].ToString();
            }

            if (m_DBTemp.Reader != null)
            {
                m_DBTemp.Reader.Close();
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Anfangsmeldung, $"  ENDE: \t- ID NSF HOLEN -");
            }
            return true;
        }

        /// <summary>
        /// IdFeld is a medium-voltage field ID_GUID, for example from HoleIdMSF. This returns the
        /// switch in that field whose stored NUMMER equals Nummer, through IdSchalter, which is
        /// left unchanged when nothing matches.
        /// </summary>
        private bool HoleIdMSS(string IdFeld, int Nummer, ref string IdSchalter)
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Anfangsmeldung, $"  START:\t- ID MSS HOLEN -");
            }

            // The join goes through T_STROM_STATIONEN_MSA_FELDER, so only switches hanging on an
            // existing medium-voltage field are found.
            string sql = $@"
SELECT
  mss.ID_GUID
FROM
  T_STROM_STATIONEN_MSS mss
  LEFT JOIN T_STROM_STATIONEN_MSA_FELDER msf ON msf.ID_GUID = mss.ID_FELD
WHERE
  msf.ID_GUID = '{SqlWert(IdFeld)}'
  AND mss.NUMMER = {Nummer}
";

            if (!m_DBTemp.SQLAbfrage(sql))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.FehlerInXml, $"      \t  SQL fehlerhaft! SQL: {sql}");
                }
                if (m_DBTemp.Reader != null)
                {
                    m_DBTemp.Reader.Close();
                }
                return false;
            }

            if (!m_DBTemp.Reader.HasRows)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Anfangsmeldung, $"        \t  Keine Daten vorhanden!");
                }

                if (m_DBTemp.Reader != null)
                {
                    m_DBTemp.Reader.Close();
                }
                return true;
            }

            if (m_DBTemp.Reader.Read())
            {
                IdSchalter = m_DBTemp.Reader["ID_GUID"].ToString();
            }

            if (m_DBTemp.Reader != null)
            {
                m_DBTemp.Reader.Close();
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Anfangsmeldung, $"  ENDE: \t- ID MSS HOLEN -");
            }
            return true;
        }

        /// <summary>
        /// Like HoleIdTrafo, Nummer is a 1-based position, here among the protection devices of
        /// field IdFeld ordered by their stored NUMMER. IdSchutz is written only when such a
        /// position exists.
        /// </summary>
        private bool HoleIdMSchutz(string IdFeld, int Nummer, ref string IdSchutz)
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Anfangsmeldung, $"  START:\t- ID MS-SCHUTZGERAET HOLEN -");
            }

            // ROW_NUMBER replaces the stored NUMMER under the same alias, so the outer NUMMER
            // filter compares positions. For example, stored values 3 and 4 give positions 1 and
            // 2. Devices are filtered directly on ID_FELD with no join, so any field ID present in
            // T_STROM_SCHUTZGERAETE can match.
            string sql = $@"
WITH
V_SCHUTZ AS
(
SELECT
  s.ID_GUID,
  s.ID_FELD,
  ROW_NUMBER() OVER (PARTITION BY s.ID_FELD ORDER BY s.NUMMER) AS NUMMER
FROM
  T_STROM_SCHUTZGERAETE s
)

SELECT
  ID_GUID
FROM
  V_SCHUTZ
WHERE
  ID_FELD = '{SqlWert(IdFeld)}'
  AND NUMMER = {Nummer}
";

            if (!m_DBTemp.SQLAbfrage(sql))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.FehlerInXml, $"      \t  SQL fehlerhaft! SQL: {sql}");
                }
                if (m_DBTemp.Reader != null)
                {
                    m_DBTemp.Reader.Close();
                }
                return false;
            }

            // A field without protection devices, or with fewer than Nummer of them, returns true
            // with IdSchutz unchanged.
            if (!m_DBTemp.Reader.HasRows)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Anfangsmeldung, $"        \t  Keine Daten vorhanden!");
                }

                if (m_DBTemp.Reader != null)
                {
                    m_DBTemp.Reader.Close();
                }
                return true;
            }

            // Only one row can match, because ROW_NUMBER gives each position once per field.
            if (m_DBTemp.Reader.Read())
            {
                IdSchutz = m_DBTemp.Reader["ID_GUID"].ToString();
            }

            if (m_DBTemp.Reader != null)
            {
                m_DBTemp.Reader.Close();
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Anfangsmeldung, $"  ENDE: \t- ID MS-SCHUTZGERAET HOLEN -");
            }
            return true;
        }

        /// <summary>
        /// Low-voltage counterpart of HoleIdMSS: IdFeld is an NSA field ID_GUID, for example from
        /// HoleIdNSF, and Nummer is matched against the stored switch NUMMER.
        /// </summary>
        private bool HoleIdNSS(string IdFeld, int Nummer, ref string IdSchalter)
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Anfangsmeldung, $"  START:\t- ID NSS HOLEN -");
            }

            // Switches are reached only through T_STROM_STATIONEN_NSA_FELDER, so a medium-voltage
            // field ID yields no rows.
            string sql = $@"
SELECT
  nss.ID_GUID
FROM
  T_STROM_STATIONEN_NSS nss
  LEFT JOIN T_STROM_STATIONEN_NSA_FELDER nsf ON nsf.ID_GUID = nss.ID_FELD
WHERE
  nsf.ID_GUID = '{SqlWert(IdFeld)}'
  AND nss.NUMMER = {Nummer}
";

            if (!m_DBTemp.SQLAbfrage(sql))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.FehlerInXml, $"      \t  SQL fehlerhaft! SQL: {sql}");
                }
                if (m_DBTemp.Reader != null)
                {
                    m_DBTemp.Reader.Close();
                }
                return false;
            }

            if (!m_DBTemp.Reader.HasRows)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Anfangsmeldung, $"        \t  Keine Daten vorhanden!");
                }

                if (m_DBTemp.Reader != null)
                {
                    m_DBTemp.Reader.Close();
                }
                return true;
            }

            // As in the other stored-number lookups, only the first returned row sets IdSchalter.
            if (m_DBTemp.Reader.Read())
            {
                IdSchalter = m_DBTemp.Reader["ID_GUID"].ToString();
            }

            if (m_DBTemp.Reader != null)
            {
                m_DBTemp.Reader.Close();
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Anfangsmeldung, $"  ENDE: \t- ID NSS HOLEN -");
            }
            return true;
        }
    }
}
