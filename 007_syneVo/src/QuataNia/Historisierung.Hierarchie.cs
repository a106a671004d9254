/*
 * Builds a hierarchical change history for one field of one record and adds the combined entries
 * to m_Daten. ErmittleHierarchie first reads the history rows of the first configured level. It
 * then fills the other levels in one of two ways: from their own history rows (same action and
 * user, at or after the same time), or, in reference mode, by running each level's lookup SQL with
 * the stored key. It then picks a separator found in no value, joins each entry's level values
 * with it, appends the joined entries to m_Daten in reverse order and builds the matching combined
 * field alias. HoleReferenzWert connects to the field's own or the table's data source and
 * resolves one key to its display value through the field's reference SQL.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using syneVo;
using SYVELIO;

namespace QuataNia
{
    public partial class Historisierung
    {
        /// <summary>
        /// Hierarchie ermitteln
        /// </summary>
        /// <returns>
        /// true ... ausgeführt
        /// false ... fehlerhaft
        /// </returns>
        private bool ErmittleHierarchie()
        {
            // Locals shared by all steps: SQL is rebuilt for every history query, AuswahlSQL and
            // ReferenzWert serve the reference lookups, fgWeiter marks a separator candidate as
            // taken, and DatensatzHist holds whichever new entry is being built.
            String SQL = "";
            String AuswahlSQL = "";
            String ReferenzWert = "";
            bool fgWeiter = false;
            FormHaupt.DatensatzHist DatensatzHist;

            //------------
            // Beginn
            //------------
            if (m_Log != null)
            {
                // Logging is optional here: every log call in this method checks m_Log for null
                // first, so the method runs the same without a logger.
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Ermittle Hierarchie."));
            }

            //------------------------------------------------------------
            // bei referenz paarweise ermitteln (das zuerst angegebene Feld zeigt den Referenzwert   ggf. aus der Liste (SQL) zu ermitteln
            // das zweite Feld zeigt den Wert und muss jeweils das erste Feld mit aktuellem Zeitstempel und Benutzer haben.
            //------------------------------------------------------------
            HierarchieDaten HD = (HierarchieDaten)m_Hierarchien[0];

            // Only the first entry of m_Hierarchien drives the history query, so m_Hierarchien
            // must hold at least one level. Its values become the rows of the result and the other
            // levels are attached to them by index.
            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Hierarchie: {0}, Feld: {1}", HD.m_Name, m_fgReferenz ? HD.m_ReferenzFeld : HD.m_FeldName));
            }

            // The reference flag only adds a log line at this point; its effect on the query is
            // the choice of field made for Variable_FT below.
            if (m_fgReferenz)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Referenzwerte einlesen."));
                }
            }

            // GibSQLFeldwert rewrites the value in place, through ref, into the text that is
            // placed into the WHERE clause for the history DBMS. A false return ends the method
            // with false before any query runs.
            String Variable_Datenquelle = m_FormHaupt.m_TabellenInfo.DatenQuelle;
            if (!m_FormHaupt.GibSQLFeldwert(ref Variable_Datenquelle, m_DBMSHist, "String"))
            {
                return false;
            }
            String Variable_Tabelle = m_FormHaupt.m_TabellenInfo.Tabelle;
            if (!m_FormHaupt.GibSQLFeldwert(ref Variable_Tabelle, m_DBMSHist, "String"))
            {
                return false;
            }

            // In reference mode the history is read under the reference field, otherwise under the
            // level's own field name.
            String Variable_FT = m_fgReferenz ? HD.m_ReferenzFeld : HD.m_FeldName;
            if (!m_FormHaupt.GibSQLFeldwert(ref Variable_FT, m_DBMSHist, "String"))
            {
                return false;
            }

            // The record ID is wrapped in single quotes with embedded quotes doubled, unless it
            // already starts with a quote: A'1 becomes 'A''1', while '42' stays as it is.
            // m_DatensatzId must not be null or empty, because Substring(0, 1) throws on an empty
            // string.
            String Variable_ID = m_DatensatzId;
            if (Variable_ID.Substring(0, 1) != "'")
            {
                Variable_ID = "'" + Variable_ID.Replace("'", "''") + "'";
            }
            // Selects all history rows for this data source, table, record and field, oldest first
            // by date, then time. The column order WERT, AKTION, ART, DATUM, UHRZEIT, BENUTZER,
            // BEMERKUNGEN is read back by index 0 to 6 below, so it must stay in step with those
            // reads.
            SQL = string.Format(
                "\r\n" +
                "SELECT\r\n" +
                "  `WERT`,\r\n" +
                "  `AKTION`,\r\n" +
                "  `ART`,\r\n" +
                "  `DATUM`,\r\n" +
                "  `UHRZEIT`,\r\n" +
                "  `BENUTZER`,\r\n" +
                "  `BEMERKUNGEN`\r\n" +
                "FROM\r\n" +
                "  {0}\r\n" +
                "WHERE\r\n" +
                "  `DATENQUELLE` = {1}\r\n" +
                "  AND `TABELLE` = {2}\r\n" +
                "  AND `ID_DATENSATZ` = {3}\r\n" +
                "  AND `FELD` = {4}\r\n" +
                "ORDER BY\r\n" +
                "  `DATUM`,\r\n" +
                "  `UHRZEIT`",
                m_FormHaupt.m_TabellenInfo.Tabelle_Historisierung,
                Variable_Datenquelle,
                Variable_Tabelle,
                Variable_ID,
                Variable_FT);
            // The statements are written with backticks as identifier quotes. For MySQL, Postgres
            // and SQLite both branches swap them for double quotes; for any other DBMS the
            // backticks stay.
            if (m_DBMSHist == DBMS.MySQL)
            {
                SQL = SQL.Replace("`", "\"");
            }
            else if (m_DBMSHist == DBMS.Postgres || m_DBMSHist == DBMS.SQLite)
            {
                SQL = SQL.Replace("`", "\"");
            }
            // The full statement is logged only when debugging is on and a logger exists.
            if (m_fgDebug && m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  SQL: {0}", SQL));
            }
            // SQLAbfrage leaves its result in m_DBHist.Reader. On failure, any open reader is
            // closed so it does not stay open on the shared m_DBHist, and the method returns
            // false.
            if (!m_DBHist.SQLAbfrage(SQL))
            {
                if (m_DBHist.Reader != null && !m_DBHist.Reader.IsClosed)
                {
                    m_DBHist.Reader.Close();
                }
                return false;
            }
            // If the field name as given has no rows, the empty reader is closed and the query is
            // repeated with the whole field literal upper-cased, this time sorted newest first. If
            // that second query also finds nothing, no values are collected and the method returns
            // true.
            if (!m_DBHist.Reader.HasRows)
            {
                //--------------------------------------------------
                // keine Historisierungsdaten gefunden
                // ggf. Groß-/Kleinschreibung versuchen
                //--------------------------------------------------
                if (m_DBHist.Reader != null && !m_DBHist.Reader.IsClosed)
                {
                    m_DBHist.Reader.Close();
                }

                //------------
                // SQL
                //------------
                SQL = string.Format(
                    "\r\n" +
                    "SELECT\r\n" +
                    "  `WERT`,\r\n" +
                    "  `AKTION`,\r\n" +
                    "  `ART`,\r\n" +
                    "  `DATUM`,\r\n" +
                    "  `UHRZEIT`,\r\n" +
                    "  `BENUTZER`,\r\n" +
                    "  `BEMERKUNGEN`\r\n" +
                    "FROM\r\n" +
                    "  {0}\r\n" +
                    "WHERE\r\n" +
                    "  `DATENQUELLE` = {1}\r\n" +
                    "  AND `TABELLE` = {2}\r\n" +
                    "  AND `ID_DATENSATZ` = {3}\r\n" +
                    "  AND `FELD` = {4}\r\n" +
                    "ORDER BY\r\n" +
                    "  `DATUM` DESC,\r\n" +
                    "  `UHRZEIT` DESC",
                    m_FormHaupt.m_TabellenInfo.Tabelle_Historisierung,
                    Variable_Datenquelle,
                    Variable_Tabelle,
                    Variable_ID,
                    Variable_FT.ToUpper());
                if (m_DBMSHist == DBMS.MySQL)
                {
                    SQL = SQL.Replace("`", "\"");
                }
                else if (m_DBMSHist == DBMS.Postgres || m_DBMSHist == DBMS.SQLite)
                {
                    SQL = SQL.Replace("`", "\"");
                }
                if (m_fgDebug && m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  SQL: {0}", SQL));
                }
                // The retry fails the same way as the first query: any open reader is closed and
                // false is returned.
                if (!m_DBHist.SQLAbfrage(SQL))
                {
                    if (m_DBHist.Reader != null && !m_DBHist.Reader.IsClosed)
                    {
                        m_DBHist.Reader.Close();
                    }
                    return false;
                }
            }
            // Works on the reader of whichever query ran last. Every row becomes one first-level
            // entry, in the order the query delivered the rows.
            if (m_DBHist.Reader.HasRows)
            {
                //------------------------------------
                // Historisierungsdaten aufbereiten
                //------------------------------------
                while (m_DBHist.Reader.Read())
                {
                    //------------------------------------
                    // Datensatz
                    //------------------------------------
                    DatensatzHist = new FormHaupt.DatensatzHist();
                    // Data source, table and ID are stored as the unconverted originals, not as
                    // the SQL literals. The entry is filed under HD.m_FeldName even in reference
                    // mode, where the rows came from the reference field.
                    DatensatzHist.m_Datenquelle = m_FormHaupt.m_TabellenInfo.DatenQuelle;
                    DatensatzHist.m_Tabelle = m_FormHaupt.m_TabellenInfo.Tabelle;
                    DatensatzHist.m_DatensatzId = m_DatensatzId;
                    DatensatzHist.m_Feld = HD.m_FeldName;

                    //------------------------------------
                    // Werte
                    //------------------------------------
                    DatensatzHist.m_Schluessel = m_DBHist.Reader[0].ToString().Trim();
                    // The stored value serves as both key and first display value. In reference
                    // mode a successful lookup further down replaces m_Wert and keeps
                    // m_Schluessel.
                    DatensatzHist.m_Wert = DatensatzHist.m_Schluessel;
                    DatensatzHist.m_Aktion = m_DBHist.Reader[1].ToString().Trim();
                    DatensatzHist.m_Art = m_DBHist.Reader[2].ToString().Trim();
                    // DATUM is parsed from its text form by Convert.ToDateTime under the current
                    // culture, and an unparsable value throws. It is stored as two-digit day,
                    // two-digit month and four-digit year separated by dots, which is the form
                    // that TO_DATE with 'DD.MM.YYYY' parses in the follow-up queries.
                    DateTime d = Convert.ToDateTime(m_DBHist.Reader[3].ToString().Trim());
                    DatensatzHist.m_Datum = d.ToString("dd.MM.yyyy");
                    DatensatzHist.m_Uhrzeit = m_DBHist.Reader[4].ToString().Trim();
                    DatensatzHist.m_Benutzer = m_DBHist.Reader[5].ToString().Trim();
                    DatensatzHist.m_Bemerkungen = m_DBHist.Reader[6].ToString().Trim();
                    // m_MapFeldInfo must hold an entry for the field; otherwise reading FeldAlias
                    // throws.
                    FeldInfo FI = (syneVo.FeldInfo)m_FormHaupt.m_MapFeldInfo[DatensatzHist.m_Feld];
                    DatensatzHist.m_FeldAlias = FI.FeldAlias;

                    //------------------------------------
                    // hinzufügen
                    //------------------------------------
                    HD.m_HierarchieWerte.Add(DatensatzHist);

                }
                // Closed after the last row, so the next query on m_DBHist can open a new reader.
                if (m_DBHist.Reader != null && !m_DBHist.Reader.IsClosed)
                {
                    m_DBHist.Reader.Close();
                }
            }
            // Everything below runs only when the first level has at least one value. Otherwise
            // the method returns true without adding to m_Daten or setting the displayed alias.
            if (HD.m_HierarchieWerte.Count > 0)
            {
                List<FormHaupt.DatensatzHist> HD_Tmp;
                // The other levels are filled in one of two ways. Outside reference mode, each
                // level has its own history rows, matched to the first level's entries. In
                // reference mode, the values come from each level's lookup SQL applied to the
                // first level's keys.
                if (!m_fgReferenz)
                {
                    //------------------------------------------------------------
                    // im normalen Mode sind alle Hierarchieebenen schon sauber in der Historisierung hinterlegt
                    //------------------------------------------------------------
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Weitere Werte ermitteln."));
                    }
                    if (m_Hierarchien.Count > 1)
                    {
                        // Levels after the first are filled in turn. For each first-level entry,
                        // at most one row of the level's field is added, in first-level order, so
                        // a level's list can end up shorter than the first level's list.
                        for (Int32 i = 1; i < m_Hierarchien.Count; i++)
                        {
                            if (m_Log != null)
                            {
                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Hierarchie: {0}, Feld: {1}", m_Hierarchien[i].m_Name, m_Hierarchien[i].m_FeldName));
                            }

                            // The field literal is converted once per level, because only the
                            // field changes between levels. Action, user, date and time are
                            // converted again for every entry within each level.
                            String Variable_FTi = m_Hierarchien[i].m_FeldName;
                            if (!m_FormHaupt.GibSQLFeldwert(ref Variable_FTi, m_DBMSHist, "String"))
                            {
                                return false;
                            }
                            foreach (FormHaupt.DatensatzHist DH1 in HD.m_HierarchieWerte)
                            {
                                // The entry's action, user, date and time become literals for
                                // matching. Any failed conversion ends the method with false,
                                // leaving values collected so far in the lists and nothing in
                                // m_Daten.
                                String Variable_Aktion = DH1.m_Aktion;
                                Boolean r1 = m_FormHaupt.GibSQLFeldwert(ref Variable_Aktion, m_DBMSHist, "String");
                                if (r1 == false) return false;

                                String Variable_Benutzer = DH1.m_Benutzer;
                                Boolean r2 = m_FormHaupt.GibSQLFeldwert(ref Variable_Benutzer, m_DBMSHist, "String");
                                if (r2 == false) return false;

                                String Variable_Datum = DH1.m_Datum;
                                Boolean r3 = m_FormHaupt.GibSQLFeldwert(ref Variable_Datum, m_DBMSHist, "String");
                                if (r3 == false) return false;

                                String Variable_Uhrzeit = DH1.m_Uhrzeit;
                                Boolean r4 = m_FormHaupt.GibSQLFeldwert(ref Variable_Uhrzeit, m_DBMSHist, "String");
                                if (r4 == false) return false;

                                // Finds this level's change made by the same action and user at
                                // the same moment or later. For an entry on day D at 10:15:00, a
                                // row on day D at 10:15:00 or later matches, and so does any row
                                // on a later day. The ascending sort puts the earliest such row
                                // first. The history DBMS must accept TO_DATE with this format
                                // string.
                                SQL = string.Format(
                                    "\r\n" +
                                    "SELECT\r\n" +
                                    "  `WERT`,\r\n" +
                                    "  `AKTION`,\r\n" +
                                    "  `ART`,\r\n" +
                                    "  `DATUM`,\r\n" +
                                    "  `UHRZEIT`,\r\n" +
                                    "  `BENUTZER`,\r\n" +
                                    "  `BEMERKUNGEN`\r\n" +
                                    "FROM\r\n" +
                                    "  {0}\r\n" +
                                    "WHERE\r\n" +
                                    "  `DATENQUELLE` = {1}\r\n" +
                                    "  AND `TABELLE` = {2}\r\n" +
                                    "  AND `ID_DATENSATZ` = {3}\r\n" +
                                    "  AND `FELD` = {4}\r\n" +
                                    "  AND `AKTION` = {5}\r\n" +
                                    "  AND `BENUTZER` = {6}\r\n" +
                                    "  AND (`DATUM` > TO_DATE({7}, 'DD.MM.YYYY')\r\n" +
                                    "    OR (`DATUM` = TO_DATE({7}, 'DD.MM.YYYY') AND `UHRZEIT` >= {8}))\r\n" +
                                    "ORDER BY\r\n" +
                                    "  `DATUM`,\r\n" +
                                    "  `UHRZEIT`",
                                    m_FormHaupt.m_TabellenInfo.Tabelle_Historisierung,
                                    Variable_Datenquelle,
                                    Variable_Tabelle,
                                    Variable_ID,
                                    Variable_FTi,
                                    Variable_Aktion,
                                    Variable_Benutzer,
                                    Variable_Datum,
                                    Variable_Uhrzeit);
                                if (m_DBMSHist == DBMS.MySQL)
                                {
                                    SQL = SQL.Replace("`", "\"");
                                }
                                else if (m_DBMSHist == DBMS.Postgres || m_DBMSHist == DBMS.SQLite)
                                {
                                    SQL = SQL.Replace("`", "\"");
                                }
                                if (m_fgDebug && m_Log != null)
                                {
                                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  SQL: {0}", SQL));
                                }
                                if (!m_DBHist.SQLAbfrage(SQL))
                                {
                                    if (m_DBHist.Reader != null && !m_DBHist.Reader.IsClosed)
                                    {
                                        m_DBHist.Reader.Close();
                                    }
                                    return false;
                                }
                                // If the field as given has no row, the reader is closed and the
                                // same query is retried with the upper-cased field literal,
                                // keeping the ascending sort.
                                if (!m_DBHist.Reader.HasRows)
                                {
                                    //--------------------------------------------------
                                    // keine Historisierungsdaten gefunden
                                    // ggf. Groß-/Kleinschreibung versuchen
                                    //--------------------------------------------------
                                    if (m_DBHist.Reader != null && !m_DBHist.Reader.IsClosed)
                                    {
                                        m_DBHist.Reader.Close();
                                    }

                                    //------------
                                    // SQL
                                    //------------
                                    SQL = string.Format(
                                        "\r\n" +
                                        "SELECT\r\n" +
                                        "  `WERT`,\r\n" +
                                        "  `AKTION`,\r\n" +
                                        "  `ART`,\r\n" +
                                        "  `DATUM`,\r\n" +
                                        "  `UHRZEIT`,\r\n" +
                                        "  `BENUTZER`,\r\n" +
                                        "  `BEMERKUNGEN`\r\n" +
                                        "FROM\r\n" +
                                        "  {0}\r\n" +
                                        "WHERE\r\n" +
                                        "  `DATENQUELLE` = {1}\r\n" +
                                        "  AND `TABELLE` = {2}\r\n" +
                                        "  AND `ID_DATENSATZ` = {3}\r\n" +
                                        "  AND `FELD` = {4}\r\n" +
                                        "  AND `AKTION` = {5}\r\n" +
                                        "  AND `BENUTZER` = {6}\r\n" +
                                        "  AND (`DATUM` > TO_DATE({7}, 'DD.MM.YYYY')\r\n" +
                                        "    OR (`DATUM` = TO_DATE({7}, 'DD.MM.YYYY') AND `UHRZEIT` >= {8}))\r\n" +
                                        "ORDER BY\r\n" +
                                        "  `DATUM`,\r\n" +
                                        "  `UHRZEIT`",
                                        m_FormHaupt.m_TabellenInfo.Tabelle_Historisierung,
                                        Variable_Datenquelle,
                                        Variable_Tabelle,
                                        Variable_ID,
                                        Variable_FTi.ToUpper(),
                                        Variable_Aktion,
                                        Variable_Benutzer,
                                        Variable_Datum,
                                        Variable_Uhrzeit);
                                    if (m_DBMSHist == DBMS.MySQL)
                                    {
                                        SQL = SQL.Replace("`", "\"");
                                    }
                                    else if (m_DBMSHist == DBMS.Postgres || m_DBMSHist == DBMS.SQLite)
                                    {
                                        SQL = SQL.Replace("`", "\"");
                                    }
                                    if (m_fgDebug && m_Log != null)
                                    {
                                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  SQL: {0}", SQL));
                                    }
                                    if (!m_DBHist.SQLAbfrage(SQL))
                                    {
                                        if (m_DBHist.Reader != null && !m_DBHist.Reader.IsClosed)
                                        {
                                            m_DBHist.Reader.Close();
                                        }
                                        return false;
                                    }
                                }
                                // Only the first row is used, which with the ascending sort is the
                                // earliest change at or after the first-level entry. Any further
                                // rows are dropped when the reader closes.
                                if (m_DBHist.Reader.HasRows)
                                {
                                    if (m_DBHist.Reader.Read())
                                    {
                                        DatensatzHist = new FormHaupt.DatensatzHist();
                                        DatensatzHist.m_Datenquelle = m_FormHaupt.m_TabellenInfo.DatenQuelle;
                                        DatensatzHist.m_Tabelle = m_FormHaupt.m_TabellenInfo.Tabelle;
                                        DatensatzHist.m_DatensatzId = m_DatensatzId;
                                        // The entry is filed under this level's field. All other
                                        // values come from the matched row, read exactly as for
                                        // the first level.
                                        DatensatzHist.m_Feld = m_Hierarchien[i].m_FeldName;

                                        //--------------------------
                                        // Werte
                                        //--------------------------
                                        DatensatzHist.m_Schluessel = m_DBHist.Reader[0].ToString().Trim();
                                        DatensatzHist.m_Wert = DatensatzHist.m_Schluessel;
                                        DatensatzHist.m_Aktion = m_DBHist.Reader[1].ToString().Trim();
                                        DatensatzHist.m_Art = m_DBHist.Reader[2].ToString().Trim();
                                        DateTime d = Convert.ToDateTime(m_DBHist.Reader[3].ToString().Trim());
                                        DatensatzHist.m_Datum = d.ToString("dd.MM.yyyy");
                                        DatensatzHist.m_Uhrzeit = m_DBHist.Reader[4].ToString().Trim();
                                        DatensatzHist.m_Benutzer = m_DBHist.Reader[5].ToString().Trim();
                                        DatensatzHist.m_Bemerkungen = m_DBHist.Reader[6].ToString().Trim();
                                        FeldInfo FI = (syneVo.FeldInfo)m_FormHaupt.m_MapFeldInfo[DatensatzHist.m_Feld];
                                        DatensatzHist.m_FeldAlias = FI.FeldAlias;

                                        //--------------------------
                                        // hinzufügen
                                        //--------------------------
                                        m_Hierarchien[i].m_HierarchieWerte.Add(DatensatzHist);
                                    }
                                    if (m_DBHist.Reader != null && !m_DBHist.Reader.IsClosed)
                                    {
                                        m_DBHist.Reader.Close();
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    //------------------------------------------------------------
                    // im Referenzwert sind in der Hierarchieebene Auswahlwerte zu ermitteln
                    //------------------------------------------------------------
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Ueber die Referenzwerte alle Auswahlwerte ermitteln."));
                    }

                    //--------------------------
                    // Datentyp des Referenwerts besorgen
                    //--------------------------
                    FeldInfo FI = (syneVo.FeldInfo)m_FormHaupt.m_MapFeldInfo[HD.m_ReferenzFeld];
                    // The reference field's type decides below whether a blank key becomes the
                    // keyword NULL. Without field info for the reference field, the method logs an
                    // error and stops with false.
                    if (FI == null)
                    {
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  FeldInfo des Referenzfeldes konnte nicht gelesen werden!"));
                        }
                        return false;
                    }

                    // Levels are walked in the outer loop and first-level entries in the inner
                    // loop, starting at level 0 because the first level's keys also need
                    // translating. Each level's lookup SQL therefore runs once per first-level
                    // entry.
                    for (Int32 i = 0; i < m_Hierarchien.Count; i++)
                    {
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Hierarchie: {0}, Feld: {1}", m_Hierarchien[i].m_Name, m_Hierarchien[i].m_FeldName));
                        }

                        for (Int32 w = 0; w < HD.m_HierarchieWerte.Count; w++)
                        {

                            //------------------
                            // AuswahlSQL bekommt den Referenzwert
                            //------------------
                            ReferenzWert = HD.m_HierarchieWerte[w].m_Schluessel;
                            // For a non-String field, a blank key becomes NULL. For a String
                            // field, the blank text itself is kept. A non-blank key has its single
                            // quotes doubled, so A'B gives A''B. No quotes are added, so the
                            // level's SQL must put the placeholder inside quotes itself where a
                            // string is expected.
                            if (string.IsNullOrWhiteSpace(ReferenzWert))
                            {
                                if (FI.FeldTyp != "String")
                                {
                                    ReferenzWert = "NULL";
                                }
                            }
                            else
                            {
                                ReferenzWert = ReferenzWert.Replace("'", "''");
                            }

                            //------------------
                            // Auswahl SQL
                            //------------------
                            AuswahlSQL = m_Hierarchien[i].m_SQL.Replace("^Referenzwert", ReferenzWert);
                            // The lookup statement is the level's m_SQL with every occurrence of
                            // ^Referenzwert replaced by the prepared key. A template ending in
                            // WHERE ID = '^Referenzwert' with key A'B runs as WHERE ID = 'A''B'.
                            if (m_fgDebug && m_Log != null)
                            {
                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  AuswahlSQL: {0}", AuswahlSQL));
                            }
                            // Lookups run on the main connection m_DB, not on the history
                            // connection. A failing statement closes the reader, logs the
                            // statement as an error and ends the method with false.
                            if (!m_DB.SQLAbfrage(AuswahlSQL))
                            {
                                if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                                {
                                    m_DB.Reader.Close();
                                }
                                if (m_Log != null)
                                {
                                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler im Auswahl SQL! SQL:\r\n\r\n{0}\r\n", AuswahlSQL));
                                }
                                return false;
                            }
                            // Only the first column of the first row is taken as the display
                            // value. When the lookup returns no row, level 0 keeps the stored key
                            // as its value, and the other levels get no entry for this key.
                            if (m_DB.Reader.HasRows)
                            {
                                if (m_DB.Reader.Read())
                                {
                                    // At level 0 the list being updated is HD's own list, since HD
                                    // is m_Hierarchien[0]. The looked-up value therefore goes into
                                    // the existing entry at the same index w, and its key stays
                                    // unchanged.
                                    if (i == 0)
                                    {
                                        m_Hierarchien[i].m_HierarchieWerte[w].m_Wert = m_DB.Reader[0].ToString().Trim();
                                        FeldInfo FIW = (syneVo.FeldInfo)m_FormHaupt.m_MapFeldInfo[m_Hierarchien[i].m_HierarchieWerte[w].m_Feld];
                                        m_Hierarchien[i].m_HierarchieWerte[w].m_FeldAlias = FIW.FeldAlias;
                                    }
                                    else
                                    {
                                        // For the other levels, a new entry copies the first-level
                                        // entry's origin, key, action, type, date, time, user and
                                        // remarks, and takes this level's field and the looked-up
                                        // value.
                                        DatensatzHist = new FormHaupt.DatensatzHist();
                                        DatensatzHist.m_Datenquelle = HD.m_HierarchieWerte[w].m_Datenquelle;
                                        DatensatzHist.m_Tabelle = HD.m_HierarchieWerte[w].m_Tabelle;
                                        DatensatzHist.m_DatensatzId = HD.m_HierarchieWerte[w].m_DatensatzId;
                                        DatensatzHist.m_Feld = m_Hierarchien[i].m_FeldName;
                                        DatensatzHist.m_Schluessel = HD.m_HierarchieWerte[w].m_Schluessel;
                                        DatensatzHist.m_Wert = m_DB.Reader[0].ToString().Trim();
                                        DatensatzHist.m_Aktion = HD.m_HierarchieWerte[w].m_Aktion;
                                        DatensatzHist.m_Art = HD.m_HierarchieWerte[w].m_Art;
                                        DatensatzHist.m_Datum = HD.m_HierarchieWerte[w].m_Datum;
                                        DatensatzHist.m_Uhrzeit = HD.m_HierarchieWerte[w].m_Uhrzeit;
                                        DatensatzHist.m_Benutzer = HD.m_HierarchieWerte[w].m_Benutzer;
                                        DatensatzHist.m_Bemerkungen = HD.m_HierarchieWerte[w].m_Bemerkungen;
                                        FeldInfo FIL = (syneVo.FeldInfo)m_FormHaupt.m_MapFeldInfo[DatensatzHist.m_Feld];
                                        DatensatzHist.m_FeldAlias = FIL.FeldAlias;
                                        m_Hierarchien[i].m_HierarchieWerte.Add(DatensatzHist);
                                    }
                                }
                            }
                            // The reader is closed after every lookup, with or without rows,
                            // before the next statement runs on m_DB.
                            if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                            {
                                m_DB.Reader.Close();
                            }
                        }
                    }
                }

                //---------------------------
                // Trenner ermitteln
                //---------------------------
                for (Int32 i = 0; i < m_AlleTrenner.Length; i++)
                {
                    // Candidates are tried in the order of m_AlleTrenner. A candidate is rejected
                    // as soon as any value on any level contains it, and the first candidate found
                    // in no value becomes m_Trenner. With candidates / then | and a value
                    // Nord/Ost, / is rejected and | is chosen.
                    fgWeiter = false;
                    foreach (HierarchieDaten x in m_Hierarchien)
                    {
                        foreach (FormHaupt.DatensatzHist y in x.m_HierarchieWerte)
                        {
                            if (y.m_Wert.Contains(m_AlleTrenner[i]) == true)
                            {
                                fgWeiter = true;
                                break;
                            }
                        }
                        if (fgWeiter == true)
                        {
                            break;
                        }
                    }
                    if (fgWeiter == false)
                    {
                        m_Trenner = m_AlleTrenner[i].ToString();
                        break;
                    }
                }
                // When every candidate occurs in some value, nothing is assigned above and
                // m_Trenner keeps whatever it held before. Only a blank m_Trenner makes the method
                // log an error and return false.
                if (string.IsNullOrWhiteSpace(m_Trenner))
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Es konnte kein Trenner fuer die Hierarchie ermittelt werden!"));
                    }
                    return false;
                }

                //---------------------------
                // zusammenfassen
                //---------------------------
                HD_Tmp = new List<FormHaupt.DatensatzHist>();
                // Builds one combined entry for each first-level entry, copying its fields. The
                // first HierarchieEintrag holds the first level's value, so each entry's position
                // in m_HierarchieEintraege matches its level index.
                for (Int32 i = 0; i < HD.m_HierarchieWerte.Count; i++)
                {
                    //--------------------------
                    // neuer Datensatz
                    //--------------------------
                    DatensatzHist = new FormHaupt.DatensatzHist();
                    DatensatzHist.m_Datenquelle = HD.m_HierarchieWerte[i].m_Datenquelle;
                    DatensatzHist.m_Tabelle = HD.m_HierarchieWerte[i].m_Tabelle;
                    DatensatzHist.m_DatensatzId = HD.m_HierarchieWerte[i].m_DatensatzId;
                    DatensatzHist.m_Feld = HD.m_HierarchieWerte[i].m_Feld;
                    DatensatzHist.m_Schluessel = HD.m_HierarchieWerte[i].m_Schluessel;
                    DatensatzHist.m_Wert = HD.m_HierarchieWerte[i].m_Wert;
                    DatensatzHist.m_Aktion = HD.m_HierarchieWerte[i].m_Aktion;
                    DatensatzHist.m_Art = HD.m_HierarchieWerte[i].m_Art;
                    DatensatzHist.m_Datum = HD.m_HierarchieWerte[i].m_Datum;
                    DatensatzHist.m_Uhrzeit = HD.m_HierarchieWerte[i].m_Uhrzeit;
                    DatensatzHist.m_Benutzer = HD.m_HierarchieWerte[i].m_Benutzer;
                    DatensatzHist.m_Bemerkungen = HD.m_HierarchieWerte[i].m_Bemerkungen;
                    FormHaupt.HierarchieEintrag HE1 = new syneVo.FormHaupt.HierarchieEintrag();
                    HE1.m_FeldWert = HD.m_HierarchieWerte[i].m_Wert;
                    DatensatzHist.m_HierarchieEintraege.Add(HE1);

                    //--------------------------
                    // andere Hierarchien
                    //--------------------------
                    if (m_Hierarchien.Count > 1)
                    {
                        // Level j contributes its value at the same index i, joined as space,
                        // separator, space. With separator | and values Nord and Berlin, the
                        // entry's m_Wert becomes Nord | Berlin, with two hierarchy entries.
                        for (Int32 j = 1; j < m_Hierarchien.Count; j++)
                        {
                            // A level without a value ends the entry, so the hierarchy entries
                            // keep the positions of their levels.
                            if (i >= m_Hierarchien[j].m_HierarchieWerte.Count)
                            {
                                break;
                            }
                            DatensatzHist.m_Wert += " " + m_Trenner + " " + m_Hierarchien[j].m_HierarchieWerte[i].m_Wert;
                            FormHaupt.HierarchieEintrag HE = new syneVo.FormHaupt.HierarchieEintrag();
                            HE.m_FeldWert = m_Hierarchien[j].m_HierarchieWerte[i].m_Wert;
                            DatensatzHist.m_HierarchieEintraege.Add(HE);
                        }
                    }
                    //--------------------------
                    // hinzufügen
                    //--------------------------
                    HD_Tmp.Add(DatensatzHist);
                }

                //------------------------
                // reversiere HD_Tmp in die Ausgabedaten
                //------------------------
                for (Int32 i = HD_Tmp.Count - 1; i >= 0; i--)
                {
                    // Entries are appended from last to first. The first query's oldest-first rows
                    // therefore come out newest first, and after the upper-cased retry, which
                    // sorts newest first, they come out oldest first. m_Daten is only added to
                    // here, so anything already in it stays ahead of these entries.
                    m_Daten.Add(HD_Tmp[i]);
                }

                //------------------------------
                // alle Feldalias zusammenbauen
                //------------------------------
                for (Int32 i = 0; i < m_Hierarchien.Count; i++)
                {
                    // The displayed alias joins the levels' own m_FeldAlias values with the same
                    // separator, for example Region | Stadt, so the heading lines up with the
                    // combined values.
                    if (i == 0)
                    {
                        m_AngezeigterFeldAlias = m_Hierarchien[i].m_FeldAlias;
                    }
                    else
                    {
                        m_AngezeigterFeldAlias += " " + m_Trenner + " " + m_Hierarchien[i].m_FeldAlias;
                    }
                }
            }
            // True also covers the case with no history rows, where nothing was added to m_Daten.
            return true;
        }

        /// <summary>
        /// Referenzwert holen, wenn vorhanden
        /// </summary>
        /// <param name="FI"></param>
        /// <param name="Schluessel"></param>
        /// <param name="Wert"></param>
        /// <returns></returns>
        private Boolean HoleReferenzWert(FeldInfo FI, ref String Schluessel, ref String Wert)
        {
            //--------------------------------
            // ggf. Information von alternativer Datenquelle holen
            //--------------------------------
            if (!string.IsNullOrWhiteSpace(FI.AbweichendeDatenquelle))
            {
                //------------------
                // mit Datenquelle verbinden
                //------------------
                if (!m_FormHaupt.DatenQuelleVerbinden(FI.AbweichendeDatenquelle, ref m_DBReferenz, ref m_DBMSReferenz, ref m_DatenQuellenNameReferenz))
                {
                    // The data source is the field's AbweichendeDatenquelle when it is set,
                    // otherwise the table's own. DatenQuelleVerbinden fills m_DBReferenz,
                    // m_DBMSReferenz and m_DatenQuellenNameReferenz through ref. A failed
                    // connection shows a message window naming the source and returns false with
                    // Wert unchanged.
                    MeldungsFenster.Zeigen(string.Format("Verbindung mit abweichender Datenquelle '{0}' fehlgeschlagen!", FI.AbweichendeDatenquelle));
                    return false;
                }
            }
            else
            {
                //------------------
                // mit Datenquelle verbinden
                //------------------
                if (!m_FormHaupt.DatenQuelleVerbinden(m_FormHaupt.m_TabellenInfo.DatenQuelle, ref m_DBReferenz, ref m_DBMSReferenz, ref m_DatenQuellenNameReferenz))
                {
                    MeldungsFenster.Zeigen(string.Format("Verbindung mit Datenquelle '{0}' fehlgeschlagen!", m_FormHaupt.m_TabellenInfo.DatenQuelle));
                    return false;
                }
            }

            // The field's Referenz_SQL runs on the connection just stored in m_DBReferenz. A
            // failed query closes any open reader and returns false.
            if (!m_DBReferenz.SQLAbfrage(FI.Referenz_SQL))
            {
                if (m_DBReferenz.Reader != null && !m_DBReferenz.Reader.IsClosed)
                {
                    m_DBReferenz.Reader.Close();
                }
                return false;
            }
            // An empty result also returns false, unlike a key that is merely absent from the
            // rows.
            if (!m_DBReferenz.Reader.HasRows)
            {
                if (m_DBReferenz.Reader != null && !m_DBReferenz.Reader.IsClosed)
                {
                    m_DBReferenz.Reader.Close();
                }
                return false;
            }
            // Rows are scanned in query order, and the trimmed SCHLUESSEL column is compared with
            // Schluessel by exact, case-sensitive string equality. The first match sets Wert from
            // the trimmed WERT column and ends the scan. The query must therefore return columns
            // named SCHLUESSEL and WERT. Schluessel itself is never changed, although it is passed
            // by ref.
            while (m_DBReferenz.Reader.Read())
            {
                if (m_DBReferenz.Reader["SCHLUESSEL"].ToString().Trim() == Schluessel)
                {
                    Wert = m_DBReferenz.Reader["WERT"].ToString().Trim();
                    break;
                }
            }
            // Without a match, Wert keeps its incoming value and the method still returns true, so
            // true means the lookup ran, not that the key was found.
            if (m_DBReferenz.Reader != null && !m_DBReferenz.Reader.IsClosed)
            {
                m_DBReferenz.Reader.Close();
            }
            return true;
        }
    }
}
