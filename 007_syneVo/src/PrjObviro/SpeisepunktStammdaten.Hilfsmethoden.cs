/*
 * Helper methods for the feed-point master data form. Most of them send one query over the shared
 * m_DB connection and read the shared Reader: station, MS and NS installation, feeder, transformer
 * and protection-device tables yield lists of designations or single numbers. A failed query gives
 * null or -1, and an empty result gives an empty list or 0. Other methods make designations
 * unique, find grid columns by header, read settings and data-source rows from m_DBPara, and run
 * or save the collected statements m_SQLs and m_DokuSQLs. VerbindungenSchliessen and OeffneLog
 * release connections and the log at the end.
 */
using SYVELIO;
using syneVo;
using DBFactory = syneVo.DBFactory;
using Microsoft.Office.Interop.Word;
using Oracle.ManagedDataAccess.Client;
using StringVerschluesselung;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Odbc;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace PrjObviro
{
    public partial class SpeisepunktStammdaten
    {
        public partial class Dokument
        {
            /// <summary>
            /// Plain data holder for one document record. All dates are kept as strings, so any
            /// format or parsing rules fall to the code that fills and reads these fields.
            /// </summary>
            public int DokuId;
            public string Ordner;
            public string Bezeichnung;
            public string DateiName;
            public string ErstelltAm;
            public string ErfasstAm;
            public string ErfasstVon;
            public string Bemerkung;
            public string DateiPfadOri;
            public string UDVVerweis;
            public string UDVTabId;
            public string UDVSchluesselFeld;
            public string UDVSchluesselWert;
            public string ObjektBezeichner;
            public string UDVBezeichnerPfad;
            public string UDVBezeichnerPfadNeu;
            public string Aufnahmedatum;
            public bool verschluesselt;
            public bool fgVorhanden;
        }
        /// <summary>
        /// Holt die Bezeichnungen aller Speisepunkte
        /// </summary>
        /// <returns></returns>
        private List<string> HoleSpeisepunktBezeichnungen()
        {
            // Log entries are written only when m_Log exists, so every method in this class can
            // run without a log.
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.gering, string.Format("  START:\t- HOLE SPEISEPUNKT BEZEICHNUNGEN -"));
            List<string> Bezeichnungen = new List<string>();

            // DISTINCT and ORDER BY 1 return each designation once, sorted by the only selected
            // column. Duplicate names in the table therefore appear only once in the list.
            string sql = @"
SELECT DISTINCT
  BEZEICHNUNG
FROM
  T_STROM_STATIONEN
ORDER BY
  1
";
            // SQL ausführen
            if (!m_DB.SQLAbfrage(sql))
            {
                // The failing SQL text is logged in full so the statement can be inspected later.
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.schwer, string.Format("      \t  SQL fehlerhaft! SQL: {0}", sql));
                // Reader may not be set when the query failed, so it is closed only if present.
                // This keeps the shared reader from blocking the next query on m_DB.
                if (m_DB.Reader != null) m_DB.Reader.Close();
                // Returning null, not an empty list, lets the caller tell a failed query apart
                // from a table without rows.
                return null;
            }
            // Keine Datensätze gefunden?
            if (!m_DB.Reader.HasRows)
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.gering, string.Format("        \t  Keine Daten vorhanden!"));
                if (m_DB.Reader != null) m_DB.Reader.Close();
                // An empty table gives an empty list, which callers can fill or compare against
                // without a null check.
                return Bezeichnungen;
            }
            // Bezeichnungen holen
            while (m_DB.Reader.Read())
            {
                // Every row is read into the list in query order, so the list stays sorted.
                Bezeichnungen.Add(m_DB.Reader["BEZEICHNUNG"].ToString());
            }
            // The reader is closed after the loop so m_DB can run its next query.
            if (m_DB.Reader != null) m_DB.Reader.Close();
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.gering, string.Format("  ENDE: \t- HOLE SPEISEPUNKT BEZEICHNUNGEN -"));
            return Bezeichnungen;
        }

        /// <summary>
        /// Holt die grösste Nummer der Speisepunkte
        /// </summary>
        /// <returns></returns>
        private Int32 HoleSpeisepunktNummer()
        {
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.gering, string.Format("  START:\t- HOLE SPEISEPUNKT NUMMER -"));
            Int32 Nummer = 0;

            // COALESCE turns the NULL that MAX returns on an empty table into 0. The query
            // therefore yields one row in both cases: 0 rows stored gives 0, and rows numbered 3,
            // 8 and 17 give 17.
            string sql = @"
SELECT
  COALESCE(MAX(NUMMER), 0 ) AS NUMMER
FROM
  T_STROM_STATIONEN
";
            // SQL ausführen
            if (!m_DB.SQLAbfrage(sql))
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.schwer, string.Format("      \t  SQL fehlerhaft! SQL: {0}", sql));
                if (m_DB.Reader != null) m_DB.Reader.Close();
                // -1 marks a failed query. An empty table gives 0 through COALESCE, so both
                // outcomes stay distinct for non-negative numbers.
                return -1;
            }
            // Keine Datensätze gefunden?
            if (!m_DB.Reader.HasRows)
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.gering, string.Format("        \t  Keine Daten vorhanden!"));
                if (m_DB.Reader != null) m_DB.Reader.Close();
                return Nummer;
            }
            // Nummer holen
            if (m_DB.Reader.Read())
            {
                // The value goes through its text form. Text that is not a whole number in Int32
                // range makes Convert.ToInt32 throw, and this method does not catch that
                // exception.
                Nummer = Convert.ToInt32(m_DB.Reader["NUMMER"].ToString());
            }
            if (m_DB.Reader != null) m_DB.Reader.Close();
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.gering, string.Format("  ENDE: \t- HOLE SPEISEPUNKT NUMMER -"));
            return Nummer;
        }

        /// <summary>
        /// Holt die Nummer eines Speisepunktes
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        private Int32 HoleSpeisepunktNummer(string Id)
        {
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.gering, string.Format("  START:\t- HOLE SPEISEPUNKT NUMMER -"));
            Int32 Nummer = 0;

            // The id goes through SqlWert before it is placed inside the quotes and compared with
            // ID_GUID.
            string sql = string.Format(@"
SELECT
  NUMMER
FROM
  T_STROM_STATIONEN
WHERE
  ID_GUID = '{0}'
", SqlWert(Id));
            // SQL ausführen
            if (!m_DB.SQLAbfrage(sql))
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.schwer, string.Format("      \t  SQL fehlerhaft! SQL: {0}", sql));
                if (m_DB.Reader != null) m_DB.Reader.Close();
                // -1 means the query itself failed. An unknown id ends in the no-rows branch
                // instead.
                return -1;
            }
            // Keine Datensätze gefunden?
            if (!m_DB.Reader.HasRows)
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.gering, string.Format("        \t  Keine Daten vorhanden!"));
                if (m_DB.Reader != null) m_DB.Reader.Close();
                // An id with no matching row returns 0. A caller cannot tell this apart from a
                // station whose stored number is 0.
                return Nummer;
            }
            // Nummer holen
            if (m_DB.Reader.Read())
            {
                // Only the first row is read. If several rows share the same ID_GUID, the first
                // one returned decides the result.
                Nummer = Convert.ToInt32(m_DB.Reader["NUMMER"].ToString());
            }
            if (m_DB.Reader != null) m_DB.Reader.Close();
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.gering, string.Format("  ENDE: \t- HOLE SPEISEPUNKT NUMMER -"));
            return Nummer;
        }

        /// <summary>
        /// Holt die Nummer einer MS-Anlage
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        private Int32 HoleMSANummer(string Id)
        {
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.gering, string.Format("  START:\t- HOLE MSA NUMMER -"));
            Int32 Nummer = 0;

            // Same lookup as the station version, but against T_STROM_STATIONEN_MSA. The return
            // values are the same: -1 on failure, 0 when the id is unknown.
            string sql = string.Format(@"
SELECT
  NUMMER
FROM
  T_STROM_STATIONEN_MSA
WHERE
  ID_GUID = '{0}'
", SqlWert(Id));
            // SQL ausführen
            if (!m_DB.SQLAbfrage(sql))
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.schwer, string.Format("      \t  SQL fehlerhaft! SQL: {0}", sql));
                if (m_DB.Reader != null) m_DB.Reader.Close();
                return -1;
            }
            // Keine Datensätze gefunden?
            if (!m_DB.Reader.HasRows)
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.gering, string.Format("        \t  Keine Daten vorhanden!"));
                if (m_DB.Reader != null) m_DB.Reader.Close();
                return Nummer;
            }
            // Nummer holen
            if (m_DB.Reader.Read())
            {
                // The first matching row decides, and text that is not an Int32 throws from
                // Convert.ToInt32.
                Nummer = Convert.ToInt32(m_DB.Reader["NUMMER"].ToString());
            }
            if (m_DB.Reader != null) m_DB.Reader.Close();
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.gering, string.Format("  ENDE: \t- HOLE MSA NUMMER -"));
            return Nummer;
        }

        /// <summary>
        /// Holt die Nummer einer NS-Anlage
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        private Int32 HoleNSANummer(string Id)
        {
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.gering, string.Format("  START:\t- HOLE NSA NUMMER -"));
            Int32 Nummer = 0;

            // Same lookup against T_STROM_STATIONEN_NSA. The id is passed through SqlWert and
            // compared with ID_GUID.
            string sql = string.Format(@"
SELECT
  NUMMER
FROM
  T_STROM_STATIONEN_NSA
WHERE
  ID_GUID = '{0}'
", SqlWert(Id));
            // SQL ausführen
            if (!m_DB.SQLAbfrage(sql))
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.schwer, string.Format("      \t  SQL fehlerhaft! SQL: {0}", sql));
                if (m_DB.Reader != null) m_DB.Reader.Close();
                return -1;
            }
            // Keine Datensätze gefunden?
            if (!m_DB.Reader.HasRows)
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.gering, string.Format("        \t  Keine Daten vorhanden!"));
                if (m_DB.Reader != null) m_DB.Reader.Close();
                // An unknown NS installation id yields 0, not -1.
                return Nummer;
            }
            // Nummer holen
            if (m_DB.Reader.Read())
            {
                Nummer = Convert.ToInt32(m_DB.Reader["NUMMER"].ToString());
            }
            if (m_DB.Reader != null) m_DB.Reader.Close();
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.gering, string.Format("  ENDE: \t- HOLE NSA NUMMER -"));
            return Nummer;
        }

        /// <summary>
        /// Holt die Bezeichnungen aller Trafos
        /// </summary>
        /// <returns></returns>
        private List<string> HoleTrafoBezeichnungen()
        {
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.gering, string.Format("  START:\t- HOLE TRAFO BEZEICHNUNGEN -"));
            List<string> Bezeichnungen = new List<string>();

            // Same pattern as the station list, here for T_STROM_TRAFOS: distinct designations
            // sorted by the single column.
            string sql = @"
SELECT DISTINCT
  BEZEICHNUNG
FROM
  T_STROM_TRAFOS
ORDER BY
  1
";
            // SQL ausführen
            if (!m_DB.SQLAbfrage(sql))
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.schwer, string.Format("      \t  SQL fehlerhaft! SQL: {0}", sql));
                if (m_DB.Reader != null) m_DB.Reader.Close();
                // null marks a failed query, and an empty list marks a table without transformers.
                return null;
            }
            // Keine Datensätze gefunden?
            if (!m_DB.Reader.HasRows)
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.gering, string.Format("        \t  Keine Daten vorhanden!"));
                if (m_DB.Reader != null) m_DB.Reader.Close();
                return Bezeichnungen;
            }
            // Bezeichnungen holen
            while (m_DB.Reader.Read())
            {
                Bezeichnungen.Add(m_DB.Reader["BEZEICHNUNG"].ToString());
            }
            if (m_DB.Reader != null) m_DB.Reader.Close();
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.gering, string.Format("  ENDE: \t- HOLE TRAFO BEZEICHNUNGEN -"));
            return Bezeichnungen;
        }

        /// <summary>
        /// Holt die grösste Nummer der Trafos
        /// </summary>
        /// <returns></returns>
        private Int32 HoleTrafoNummer()
        {
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.gering, string.Format("  START:\t- HOLE TRAFO NUMMER -"));
            Int32 Nummer = 0;

            // The highest stored transformer number, or 0 through COALESCE when the table is
            // empty. For example, numbers 1, 2 and 5 give 5.
            string sql = @"
SELECT
  COALESCE(MAX(NUMMER), 0 ) AS NUMMER
FROM
  T_STROM_TRAFOS
";
            // SQL ausführen
            if (!m_DB.SQLAbfrage(sql))
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.schwer, string.Format("      \t  SQL fehlerhaft! SQL: {0}", sql));
                if (m_DB.Reader != null) m_DB.Reader.Close();
                // -1 on query failure keeps this result apart from the empty-table value 0.
                return -1;
            }
            // Keine Datensätze gefunden?
            if (!m_DB.Reader.HasRows)
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.gering, string.Format("        \t  Keine Daten vorhanden!"));
                if (m_DB.Reader != null) m_DB.Reader.Close();
                return Nummer;
            }
            // Nummer holen
            if (m_DB.Reader.Read())
            {
                Nummer = Convert.ToInt32(m_DB.Reader["NUMMER"].ToString());
            }
            if (m_DB.Reader != null) m_DB.Reader.Close();
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.gering, string.Format("  ENDE: \t- HOLE TRAFO NUMMER -"));
            return Nummer;
        }

        /// <summary>
        /// Holt die Nummer eines Trafos
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        private Int32 HoleTrafoNummer(string Id)
        {
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.gering, string.Format("  START:\t- HOLE TRAFO NUMMER -"));
            Int32 Nummer = 0;

            // Looks up the number of a single transformer by ID_GUID. The id is passed through
            // SqlWert.
            string sql = string.Format(@"
SELECT
  NUMMER
FROM
  T_STROM_TRAFOS
WHERE
  ID_GUID = '{0}'
", SqlWert(Id));
            // SQL ausführen
            if (!m_DB.SQLAbfrage(sql))
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.schwer, string.Format("      \t  SQL fehlerhaft! SQL: {0}", sql));
                if (m_DB.Reader != null) m_DB.Reader.Close();
                return -1;
            }
            // Keine Datensätze gefunden?
            if (!m_DB.Reader.HasRows)
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.gering, string.Format("        \t  Keine Daten vorhanden!"));
                if (m_DB.Reader != null) m_DB.Reader.Close();
                // An unknown id returns 0, the same value as an empty-table maximum in the
                // overload without an id.
                return Nummer;
            }
            // Nummer holen
            if (m_DB.Reader.Read())
            {
                Nummer = Convert.ToInt32(m_DB.Reader["NUMMER"].ToString());
            }
            if (m_DB.Reader != null) m_DB.Reader.Close();
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.gering, string.Format("  ENDE: \t- HOLE TRAFO NUMMER -"));
            return Nummer;
        }

        /// <summary>
        /// Holt die grösste Nummer der MSSchutzgeräte
        /// </summary>
        /// <returns></returns>
        private Int32 HoleMSSchutzNummer()
        {
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.gering, string.Format("  START:\t- HOLE SCHUTZGERAET NUMMER -"));
            Int32 Nummer = 0;

            // The highest number in T_STROM_SCHUTZGERAETE. COALESCE again turns an empty table
            // into 0 instead of NULL.
            string sql = @"
SELECT
  COALESCE(MAX(NUMMER), 0 ) AS NUMMER
FROM
  T_STROM_SCHUTZGERAETE
";
            // SQL ausführen
            if (!m_DB.SQLAbfrage(sql))
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.schwer, string.Format("      \t  SQL fehlerhaft! SQL: {0}", sql));
                if (m_DB.Reader != null) m_DB.Reader.Close();
                return -1;
            }
            // Keine Datensätze gefunden?
            if (!m_DB.Reader.HasRows)
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.gering, string.Format("        \t  Keine Daten vorhanden!"));
                if (m_DB.Reader != null) m_DB.Reader.Close();
                return Nummer;
            }
            // Nummer holen
            if (m_DB.Reader.Read())
            {
                // Convert.ToInt32 on the text value throws for non-integer or out-of-range text,
                // and this method does not catch it.
                Nummer = Convert.ToInt32(m_DB.Reader["NUMMER"].ToString());
            }
            if (m_DB.Reader != null) m_DB.Reader.Close();
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.gering, string.Format("  ENDE: \t- HOLE SCHUTZGERAET NUMMER -"));
            return Nummer;
        }


        /// <summary>
        /// Holt die Bezeichnungen der MS-Felder aller MS-Anlagen
        /// </summary>
        /// <param name="IdAnlage"></param>
        /// <returns></returns>
        private List<string> HoleMSFBezeichnungen(string IdAnlage)
        {
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.gering, string.Format("  START:\t- HOLE MSF BEZEICHNUNGEN -"));
            List<string> Bezeichnungen = new List<string>();

            // Only fields whose ID_MSA equals the given installation id are listed. Despite the
            // summary, the names come from that one installation only.
            string sql = string.Format(@"
SELECT DISTINCT
  BEZEICHNUNG
FROM
  T_STROM_STATIONEN_MSA_FELDER
WHERE
  ID_MSA = '{0}'
ORDER BY
  1
", SqlWert(IdAnlage));
            // SQL ausführen
            if (!m_DB.SQLAbfrage(sql))
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.schwer, string.Format("      \t  SQL fehlerhaft! SQL: {0}", sql));
                if (m_DB.Reader != null) m_DB.Reader.Close();
                // null on query failure, an empty list when the installation has no fields.
                return null;
            }
            // Keine Datensätze gefunden?
            if (!m_DB.Reader.HasRows)
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.gering, string.Format("        \t  Keine Daten vorhanden!"));
                if (m_DB.Reader != null) m_DB.Reader.Close();
                return Bezeichnungen;
            }
            // Bezeichnungen holen
            while (m_DB.Reader.Read())
            {
                Bezeichnungen.Add(m_DB.Reader["BEZEICHNUNG"].ToString());
            }
            if (m_DB.Reader != null) m_DB.Reader.Close();
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.gering, string.Format("  ENDE: \t- HOLE MSF BEZEICHNUNGEN -"));
            return Bezeichnungen;
        }

        /// <summary>
        /// Holt die Bezeichnungen der NS-Felder aller NS-Anlagen
        /// </summary>
        /// <param name="IdAnlage"></param>
        /// <returns></returns>
        private List<string> HoleNSFBezeichnungen(string IdAnlage)
        {
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.gering, string.Format("  START:\t- HOLE NSF BEZEICHNUNGEN -"));
            List<string> Bezeichnungen = new List<string>();

            // Same filter for NS fields: only rows whose ID_NSA equals the given id are listed,
            // sorted and without duplicates.
            string sql = string.Format(@"
SELECT DISTINCT
  BEZEICHNUNG
FROM
  T_STROM_STATIONEN_NSA_FELDER
WHERE
  ID_NSA = '{0}'
ORDER BY
  1
", SqlWert(IdAnlage));
            // SQL ausführen
            if (!m_DB.SQLAbfrage(sql))
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.schwer, string.Format("      \t  SQL fehlerhaft! SQL: {0}", sql));
                if (m_DB.Reader != null) m_DB.Reader.Close();
                return null;
            }
            // Keine Datensätze gefunden?
            if (!m_DB.Reader.HasRows)
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.gering, string.Format("        \t  Keine Daten vorhanden!"));
                if (m_DB.Reader != null) m_DB.Reader.Close();
                return Bezeichnungen;
            }
            // Bezeichnungen holen
            while (m_DB.Reader.Read())
            {
                // Each matching field designation is added in sorted order. The reader is closed
                // afterwards so m_DB can be reused.
                Bezeichnungen.Add(m_DB.Reader["BEZEICHNUNG"].ToString());
            }
            if (m_DB.Reader != null) m_DB.Reader.Close();
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.gering, string.Format("  ENDE: \t- HOLE NSF BEZEICHNUNGEN -"));
            return Bezeichnungen;
        }

        /// <summary>
        /// Ermittelt eine neue Eindeutige Bezeichnung
        /// </summary>
        /// <param name="Bezeichnung"></param>
        /// <param name="Bezeichnungen"></param>
        /// <returns></returns>
        private bool ErzeugeNeueBezeichnung(ref string Bezeichnung, ref List<string> Bezeichnungen)
        {
            // Loops until the candidate name matches no entry. Each pass appends the pass counter
            // to the original base name, not to the previous candidate. For example, with base "T"
            // and a list holding "T" and "T (1)": pass 1 hits "T" and gives "T (1)", pass 2 hits
            // that and gives "T (2)", pass 3 finds no match and stops.
            bool fgGleich = false;
            int i = 0;
            string NeueBez = Bezeichnung;
            do
            {
                i++;
                // The flag is reset on each pass, so the loop ends as soon as one full scan finds
                // no equal entry.
                fgGleich = false;
                foreach (string Bez in Bezeichnungen)
                {
                    // Namen gleich?
                    if (Bez == NeueBez)
                    {
                        fgGleich = true;
                        NeueBez = Bezeichnung + " (" + i.ToString() + ")";
                        break;
                    }
                }
            } while (fgGleich);
            Bezeichnung = NeueBez;
            // The new name is added to the list passed by reference. A later call with the same
            // list then also avoids this name.
            Bezeichnungen.Add(Bezeichnung);
            // The method returns true on every path. Only an exception, such as a null list, ends
            // it otherwise.
            return true;
        }

        /// <summary>
        /// Gibt den Spaltenindex im DataGridView mit dem angegebenen Spaltennamen zurück. -1 = Spalte kann nicht gefunden werden.
        /// </summary>
        /// <param name="dgv"></param>
        /// <param name="SpaltenName"></param>
        /// <param name="fgFlrMdg"></param>
        /// <returns></returns>
        private Int32 SpaltenIndex(DataGridView dgv, string SpaltenName, bool fgFlrMdg)
        {
            // A null or empty column name returns -1 at once and shows no message, even when
            // fgFlrMdg is set.
            if (string.IsNullOrEmpty(SpaltenName))
            {
                return -1;
            }
            Int32 Index = -1;
            foreach (DataGridViewColumn col in dgv.Columns)
            {
                // Überschrift gefunden?
                if (Regex.IsMatch(col.HeaderText, "^(?:" + Regex.Escape(SpaltenName) + "|" + Regex.Escape(m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName)) + ")$", RegexOptions.IgnoreCase))
                {
                    Index = col.Index;
                    break;
                }
            }
            if (Index == -1)
            {
                // The message is shown only when the caller asks for it. It uses the translated
                // column name, and the caller gets -1 in both cases.
                if (fgFlrMdg) SYVELIO.MeldungsFenster.Zeigen(String.Format(m_FormHaupt.m_Dol.Ueb("UDV", "kann Spalte '{0}' nicht finden!"), m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName)));
                return -1;
            }
            return Index;
        }

        /// <summary>
        /// Gibt den Verbindungsstring zur Parameter_XXX.mdb zurück
        /// </summary>
        /// <param name="progPfad"></param>
        /// <param name="mdbPfad"></param>
        /// <returns></returns>
        private string GibVerbindungsStringParameterMdb(string progPfad, string mdbPfad)
        {
            // The password is read from the PasswortParameterMdb app setting in the configuration
            // of the executable at progPfad and decrypted with TripleDes. A missing setting gives
            // a null entry, so reading .Value throws NullReferenceException.
            string Passwort = StringVerschluesselung.TripleDes.Decrypt(ConfigurationManager.OpenExeConfiguration(progPfad).AppSettings.Settings["PasswortParameterMdb"].Value);
            // The provider part m_JetProvider comes first, followed by the file path and the
            // decrypted database password. Persist Security Info=False is fixed.
            return string.Format("{0};Data Source={1};Persist Security Info=False;Jet OLEDB:Database Password={2}", m_JetProvider, mdbPfad, Passwort);
        }

        /// <summary>
        /// Gibt das Passwort der Parameter_XXX.mdb zurück
        /// </summary>
        /// <returns></returns>
        private string GibMdbPasswort()
        {
            // Same setting and decryption as above, but read from the configuration of the
            // assembly that is currently running rather than from a given path.
            return StringVerschluesselung.TripleDes.Decrypt(ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location).AppSettings.Settings["PasswortParameterMdb"].Value);
        }

        /// <summary>
        /// Gibt einen Allgemeinen Parameter aus der Paramter-Datenbank zurück
        /// </summary>
        /// <param name="ParaName"></param>
        /// <param name="ParaWert"></param>
        /// <param name="fgFlrMdg"></param>
        /// <returns></returns>
        private bool GibParAllg(string ParaName, ref string ParaWert, bool fgFlrMdg)
        {
            string sql;
            // In SYVELIO mode a parameter named Name_SYVELIO takes precedence. If it is absent, or the
            // query fails, the plain name is looked up next.
            if (m_fgSYVELIO)
            {
                // The suffixed name also goes through SqlWert. If the query succeeds but finds no
                // row, the method falls through to the plain name.
                sql = string.Format(@"SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = '{0}'", SqlWert(ParaName + "_SYVELIO"));
                if (m_DBPara.SQLAbfrage(sql))
                {
                    if (m_DBPara.Reader.Read())
                    {
                        // The value is trimmed, so surrounding blanks stored in the Wert column
                        // never reach ParaWert.
                        ParaWert = m_DBPara.Reader["Wert"].ToString().Trim();
                        m_DBPara.Reader.Close();
                        return true;
                    }
                }
            }
            // The plain parameter name is always tried when the suffixed one gave no result. This
            // includes the case where m_fgSYVELIO is false.
            sql = string.Format(@"SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = '{0}'", SqlWert(ParaName));
            if (!m_DBPara.SQLAbfrage(sql))
            {
                // On a failed query ParaWert keeps whatever value the caller passed in, and no
                // message is shown.
                return false;
            }
            //  ggf. Daten vorhanden?
            if (m_DBPara.Reader.Read())
            {
                ParaWert = m_DBPara.Reader["Wert"].ToString().Trim();
                m_DBPara.Reader.Close();
                return true;
            }
            else
            {
                // The message appears only when the query ran but no row with this name exists,
                // and only if fgFlrMdg is set.
                if (fgFlrMdg) SYVELIO.MeldungsFenster.Zeigen(string.Format(m_FormHaupt.m_Dol.Ueb("UDV", "kann Parameter '{0}' nicht in T_Allgemeine_Parameter finden!"), ParaName));
                return false;
            }
        }

        /// <summary>
        /// Verbindet sich mit der angegebenen Datenquelle
        /// </summary>
        /// <param name="DatenQuellenName"></param>
        /// <param name="DB"></param>
        /// <returns></returns>
        private bool DatenQuelleVerbinden(string DatenQuellenName, ref DBFactory DB)
        {
            // All values start empty. If no matching row is found, the method still goes on to
            // build and try a connection from these empty values.
            string Provider = "";
            string VerbindungsString = "";
            string DBMS = "";
            string Datenquelle = "";
            string AnmeldeName = "";
            string Kennwort = "";
            string SQLNachVerbindung = "";
            try
            {
                string sql;
                // In SYVELIO mode a data source named Name_SYVELIO replaces the plain one, but only if
                // such a row exists. The renamed value is also used in the later log messages and
                // in the CVUDV check.
                if (m_fgSYVELIO)
                {
                    // SELECT * checks only whether the suffixed source row exists. Its columns are
                    // read later by the joined query below.
                    sql = string.Format(@"SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'", SqlWert(DatenQuellenName + "_SYVELIO"));
                    if (m_DBPara.SQLAbfrage(sql))
                    {
                        if (m_DBPara.Reader.Read())
                        {
                            DatenQuellenName = DatenQuellenName + "_SYVELIO";
                            m_DBPara.Reader.Close();
                        }
                    }
                }
                // Provider and connection-string template come from T_Daten_Provider. Source path,
                // login name, password and the follow-up SQL come from the T_Daten_Quellen row
                // whose Provider column names that provider.
                sql = string.Format(@"SELECT
                                        p.Provider,
                                        p.VerbindungsString,
                                        p.DBMS,
                                        q.Datenquelle,
                                        q.Anmeldename,
                                        q.Kennwort,
                                        q.SQLNachVerbindung 
                                      FROM
                                        T_Daten_Provider p,
                                        T_Daten_Quellen q
                                      WHERE
                                        p.Name = q.Provider
                                        AND q.Name = '{0}'", SqlWert(DatenQuellenName));
                // SQL ausführen
                if (!m_DBPara.SQLAbfrage(sql))
                {
                    return false;
                }
                // Datensatz verfügbar?
                if (m_DBPara.Reader.Read())
                {
                    Provider = m_DBPara.Reader["Provider"].ToString();
                    VerbindungsString = m_DBPara.Reader["VerbindungsString"].ToString();
                    DBMS = m_DBPara.Reader["DBMS"].ToString();
                    Datenquelle = m_DBPara.Reader["DatenQuelle"].ToString();
                    AnmeldeName = m_DBPara.Reader["Anmeldename"].ToString();
                    Kennwort = m_DBPara.Reader["Kennwort"].ToString();
                    SQLNachVerbindung = m_DBPara.Reader["SQLNachVerbindung"].ToString();
                    // OleDB?
                    if (Regex.IsMatch(Provider, @"^System\.Data\.OleDb", RegexOptions.IgnoreCase))
                    {
                        // The ^JetProvider placeholder is replaced only for OleDb providers,
                        // matched case-insensitively at the start of the provider name.
                        VerbindungsString = VerbindungsString.Replace("^JetProvider", m_FormHaupt.m_JetProvider);
                    }
                }
                // The reader is closed whether or not a row was read, so m_DBPara is free for
                // later queries.
                m_DBPara.Reader.Close();
                // Dateipfad vollständig?
                if (DBMS == "Jet" && Path.GetDirectoryName(Datenquelle) == "")
                {
                   Datenquelle = Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad) + "\\" + Datenquelle;
                }
                // Passwort erforderlich ?
                if (Kennwort == "")
                {
                    // An empty password is replaced with the fixed value "Admin" before it goes
                    // into the template.
                    Kennwort = "Admin";
                }
                // Verbindungsstring anpassen
                VerbindungsString = VerbindungsString.Replace("^Datenquelle", Datenquelle);
                VerbindungsString = VerbindungsString.Replace("^Anmeldename", AnmeldeName);
                VerbindungsString = VerbindungsString.Replace("^Kennwort", Kennwort);
                // cvUDV ?
                if (DatenQuellenName.ToUpper() == "CVUDV")
                {
                    // For the source named CVUDV, compared case-insensitively, the connection
                    // string of m_DBPara replaces the built one. The provider still comes from the
                    // row.
                    VerbindungsString = m_DBPara.VerbindungsString;
                }
                // verbinden
                DB = new DBFactory();
                if (!DB.Verbinden(Provider, VerbindungsString))
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.schwer, string.Format("Verbindung mit Datenquelle {0} konnte nicht hergestellt werden", DatenQuellenName));
                    return false;
                }
                // SQL des Feldes SQLNachVerbindung ausführen
                if (!string.IsNullOrEmpty(SQLNachVerbindung.Trim()))
                {
                    // SQL-Trennzeichen '#' in einer eigenen Zeile
                    string[] sqls = Regex.Split(SQLNachVerbindung, @"^\s*#\s*$", RegexOptions.Multiline);
                    foreach (string sql2 in sqls)
                    {
                        // SQL ausführen
                        if (!DB.SQLAktion(sql2))
                        {
                            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.schwer, string.Format("Fehler beim Ausführen des SQLs! SQL:\r\n\r\n{0}\r\n", sql2));
                            // The first failing statement stops the loop. Later statements do not
                            // run, and DB stays connected.
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception during lookup, connecting or follow-up SQL is logged with the
                // source name and full details, and ends in false.
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.schwer, string.Format("Beim Verbinden mit der Datenquelle {0} ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n{1}\r\n", DatenQuellenName, ex.ToString()));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Die im Formular gezeigten SQLs in der Datenbank ausführen
        /// </summary>
        /// <returns></returns>
        private bool SQLsAusfuehren()
        {
            // Both transactions start before any statement runs. A failure in either list then
            // rolls back the work on both connections.
            m_DB.TransaktionBeginnen();
            m_DBDoku.TransaktionBeginnen();
            // All statements of m_SQLs run on m_DB first. Only then do the m_DokuSQLs statements
            // run on m_DBDoku.
            foreach (string sql in m_SQLs)
            {
                // Blank entries are skipped rather than sent to the database.
                if (!string.IsNullOrWhiteSpace(sql))
                {
                    // Datensatz einfügen
                    if (!m_DB.SQLAktion(sql))
                    {
                        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.schwer, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql));
                        m_DB.TransaktionAbbrechen();
                        m_DBDoku.TransaktionAbbrechen();
                        return false;
                    }
                    // With m_fgDebug set, each successful statement is logged at low importance.
                    if (m_fgDebug)
                    {
                        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.gering, string.Format("        \t  {0}", sql));
                    }
                }
            }
            foreach (string sql in m_DokuSQLs)
            {
                if (!string.IsNullOrWhiteSpace(sql))
                {
                    // Datensatz einfügen
                    if (!m_DBDoku.SQLAktion(sql))
                    {
                        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.schwer, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql));
                        m_DB.TransaktionAbbrechen();
                        m_DBDoku.TransaktionAbbrechen();
                        return false;
                    }
                    if (m_fgDebug)
                    {
                        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.gering, string.Format("        \t  {0}", sql));
                    }
                }
            }
            // m_DB is committed first, then m_DBDoku. This is reached only when every non-blank
            // statement in both lists succeeded.
            m_DB.TransaktionBeenden();
            m_DBDoku.TransaktionBeenden();
            return true;
        }

        /// <summary>
        /// Die im Formular gezeigten SQLs in eine Datei speichern
        /// </summary>
        /// <returns></returns>
        private bool SQLsSchreiben()
        {
            // SQl-Datei generieren
            String SQlPfad;
            // The name holds year, then zero-padded month, day, hour, minute and second, so file
            // names sort in time order. Two calls within the same second produce the same name,
            // and the StreamWriter constructor overwrites the earlier file.
            String DateiName = string.Format("Speisepunkt_SQLs_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);

            // The file is placed in the user's temporary folder. Its path is not returned or shown
            // by this method.
            SQlPfad = Path.Combine(Path.GetTempPath(), DateiName);
            StreamWriter sw = new StreamWriter(SQlPfad);

            // Only m_SQLs is written here, not m_DokuSQLs. Each non-blank statement gets a
            // terminating ';' on its own line.
            foreach (string sql in m_SQLs)
            {
                if (!string.IsNullOrWhiteSpace(sql))
                {
                    sw.WriteLine(sql + ";");
                }
            }
            sw.Flush();
            sw.Close();
            // The method returns true on every path that completes. Errors from creating or
            // writing the file are thrown as exceptions.
            return true;
        }

        /// <summary>
        /// Führt das angebene SQL aus
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        private bool SQLAusfuehren(string sql)
        {
            // A blank statement counts as success and does not open a transaction.
            if (string.IsNullOrWhiteSpace(sql)) return true;
            // The single statement runs in its own transaction on m_DB. It is committed on success
            // and rolled back on failure.
            m_DB.TransaktionBeginnen();
            // Datensatz einfügen
            if (!m_DB.SQLAktion(sql))
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.schwer, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql));
                m_DB.TransaktionAbbrechen();
                return false;
            }
            m_DB.TransaktionBeenden();
            return true;
        }

        private bool SQLAusfuehren(string sql, DB db)
        {
            // Unlike the overload above, this one does no blank check, so an empty statement is
            // passed to SQLAktion as is.
            db.TransaktionBeginnen();
            // Datensatz einfügen
            if (!db.SQLAktion(sql))
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.schwer, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql));
                db.TransaktionAbbrechen();
                return false;
            }
            db.TransaktionBeenden();
            return true;
        }

        /// <summary>
        /// All statements in the list share one transaction on db. The first failure rolls back
        /// every earlier statement in the list.
        /// </summary>
        private bool SQLsAusfuehren(List<string> sqls, DB db)
        {
            db.TransaktionBeginnen();
            foreach (string sql in sqls)
            {
                // Blank entries are skipped without ending the transaction.
                if (string.IsNullOrWhiteSpace(sql)) continue;
                // Datensatz einfügen
                if (!db.SQLAktion(sql))
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.schwer, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql));
                    db.TransaktionAbbrechen();
                    return false;
                }
            }
            db.TransaktionBeenden();
            return true;
        }

        /// <summary>
        /// Schliesst sämtliche DB-Verbindungen und das Log
        /// </summary>
        private void VerbindungenSchliessen()
        {
            // Each connection is closed only if it was created, so the method can be called before
            // all connections exist.
            if (m_DB != null) m_DB.Schliessen();
            if (m_DBTemp != null) m_DBTemp.Schliessen();
            if (m_DBPara != null) m_DBPara.Schliessen();
            if (m_DBDoku != null) m_DBDoku.Schliessen();
            // The log is closed last, after the connection closes, so nothing further is logged
            // once the method ends.
            if (m_Log != null) m_Log.Schliessen();
        }

        /// <summary>
        /// Öffnet die Logdatei auf Wunsch in Notepad
        /// </summary>
        private void OeffneLog()
        {
            // The log is closed before Notepad opens its file, and this happens whether or not the
            // log is shown.
            if (m_Log != null)
            {
                // Logdatei schliessen
                m_Log.Schliessen();
                // ist das Log gewünscht?
                if (m_fgZeigeLog && !m_fgLogAngezeigt)
                {
                    // The flag is set before starting Notepad, so later calls do not open the log
                    // again.
                    m_fgLogAngezeigt = true;
                    // Programm mit dem Log starten
                    Process.Start("notepad.exe", m_Log.m_LogDateiPfad);
                }
            }
        }
    }
}
