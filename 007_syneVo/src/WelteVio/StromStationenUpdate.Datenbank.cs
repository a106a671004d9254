/*
 * Connects the station update to its databases and runs SQL against them. Parameters are read by
 * name from T_Allgemeine_Parameter through m_DBPara, which must already be open before
 * DokuDBVerbindungHerstellen or DatenQuelleVerbinden is called. Both methods resolve relative file
 * paths against the folder of the parameter database. DatenQuelleVerbinden builds a connection
 * string from a provider row and a source row, fills in its placeholders, then runs any
 * post-connect SQL. The SQLAusfuehren and SQLsAusfuehren methods wrap statements in a transaction
 * and roll back at the first failure, and VerbindungenSchliessen and OeffneLog close the
 * connections and the log and can show the log in Notepad.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace WelteVio
{
    public partial class StromStationenUpdate
    {
        /// <summary>
        /// Reads the document database path and the document folder from the parameter table,
        /// copies them to the main form and opens m_FormHaupt.m_DBDoku. It tries a connection
        /// without a password first and then one with a password. At the first step that fails it
        /// writes a log entry when a log exists and returns false.
        /// </summary>
        private Boolean DokuDBVerbindungHerstellen()
        {
            // Both parameters are required; if either lookup fails the method stops before
            // touching the main form.
            if (!GibParAllg("DokuVwg > MdbPfad", ref m_DokuVwgMdb, false))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Parameter ermitteln fehlgeschlagen! Parameter: {0}", "DokuVwg > MdbPfad"));
                }
                return false;
            }
            if (!GibParAllg("DokuVwg > OrdnerDokumente", ref m_DokuVwgOrdner, false))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Parameter ermitteln fehlgeschlagen! Parameter: {0}", "DokuVwg > OrdnerDokumente"));
                }
                return false;
            }
            if (m_DokuVwgMdb != "")
            {
                // A value counts as absolute if it starts with a backslash or contains a colon
                // anywhere, as a drive letter does. Anything else, e.g. "Doku\doku.mdb", is
                // combined with the folder of m_MDBParaPfad and normalized by GetFullPath. The
                // folder value is resolved only in this branch, that is, only when the database
                // path is non-empty.
                if (!Regex.IsMatch(m_DokuVwgMdb, @"^\\|:"))
                {
                    m_DokuVwgMdb = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), m_DokuVwgMdb));
                }
                if (!Regex.IsMatch(m_DokuVwgOrdner, @"^\\|:"))
                {
                    m_DokuVwgOrdner = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), m_DokuVwgOrdner));
                }
            }
            else
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Pfad zur Dokumenten-DB ermitteln fehlgeschlagen!"));
                }
                return false;
            }
            // The resolved absolute paths are stored on the main form, and the form also owns the
            // document connection that is created next.
            m_FormHaupt.m_DokuVwgMdb = m_DokuVwgMdb;
            m_FormHaupt.m_DokuVwgOrdner = m_DokuVwgOrdner;

            m_FormHaupt.m_DBDoku = new SYVELIO.DB();
            m_FormHaupt.m_DBDoku.FehlerMeldungAusgeben = false;
            string VString;
            VString = string.Format("{0};Data Source={1};Persist Security Info=False",
                        m_JetProvider,
                        m_DokuVwgMdb);
            // When the plain connection fails, a second string is built with the password from the
            // exe config, and the connection is tried once more.
            if (!m_FormHaupt.m_DBDoku.Verbinden(VString))
            {
                // keine Verbindung möglich, dann versuche es mit Passwort
                string Passwort = GibMdbPasswort();
                VString = string.Format("{0};Data Source={1};Jet OLEDB:Database Password={2}",
                        m_JetProvider,
                        m_DokuVwgMdb,
                        Passwort);
                if (!m_FormHaupt.m_DBDoku.Verbinden(VString))
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Verbindung zur Dokumenten-DB fehlgeschlagen! Pfad: {0}", m_DokuVwgMdb));
                    }
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Opens the configuration file of the executing assembly and returns the
        /// "PasswortParameterMdb" app setting after StringVerschluesselung.TripleDes.Decrypt has
        /// processed it.
        /// </summary>
        private String GibMdbPasswort()
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(System.Reflection.Assembly.GetExecutingAssembly().Location);
            return StringVerschluesselung.TripleDes.Decrypt(config.AppSettings.Settings["PasswortParameterMdb"].Value);
        }


        /// <summary>
        /// Looks up one value in T_Allgemeine_Parameter by name and writes its trimmed text into
        /// ParaWert. ParaWert keeps its old value whenever false is returned. A failed query
        /// returns false without any message, while a missing row shows a message box only when
        /// fgFlrMdg is true.
        /// </summary>
        private Boolean GibParAllg(string ParaName, ref string ParaWert, bool fgFlrMdg)
        {
            string SQL;
            if (m_fgSYVELIO)
            {
                // With m_fgSYVELIO set, a "_SYVELIO" variant of the parameter wins; if it is missing or
                // the query fails, the plain name is looked up instead.
                SQL = string.Format("SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = '{0}'", SqlText(ParaName + "_SYVELIO"));
                if (m_DBPara.SQLAbfrage(SQL))
                {
                    if (m_DBPara.Reader.Read())
                    {
                        ParaWert = m_DBPara.Reader["Wert"].ToString().Trim();
                        m_DBPara.Reader.Close();
                        return true;
                    }
                }
            }
            SQL = string.Format("SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = '{0}'", SqlText(ParaName));
            if (!m_DBPara.SQLAbfrage(SQL))
            {
                return false;
            }
            if (m_DBPara.Reader.Read())
            {
                ParaWert = m_DBPara.Reader["Wert"].ToString().Trim();
                m_DBPara.Reader.Close();
                return true;
            }
            else
            {
                if (fgFlrMdg)
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("UDV", "kann Parameter '{0}' nicht in T_Allgemeine_Parameter finden!", ParaName));
                }
                return false;
            }
        }

        /// <summary>
        /// Opens a syneVo.DBFactory for the named data source, described by T_Daten_Quellen joined
        /// to T_Daten_Provider, and hands it back through DB. Every exception is caught and logged
        /// together with the source name, so the caller only ever gets false.
        /// </summary>
        private Boolean DatenQuelleVerbinden(string DatenQuellenName, ref syneVo.DBFactory DB)
        {
            string Provider = "";
            string VerbindungsString = "";
            string DBMS = "";
            string Datenquelle = "";
            string Anmeldename = "";
            string Kennwort = "";
            string SQLNachVerbindung = "";

            try
            {
                // SQL
                string SQL;
                if (m_fgSYVELIO)
                {
                    SQL = string.Format("SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'", SqlText(DatenQuellenName + "_SYVELIO"));
                    if (m_DBPara.SQLAbfrage(SQL))
                    {
                        if (m_DBPara.Reader.Read())
                        {
                            // When a "_SYVELIO" variant of the data source exists it replaces the
                            // plain name, so the join below and the error log both use the
                            // suffixed name.
                            DatenQuellenName = DatenQuellenName + "_SYVELIO";
                            m_DBPara.Reader.Close();
                        }
                    }
                }

                SQL = string.Format(@"SELECT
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
                                        AND q.Name = '{0}'", SqlText(DatenQuellenName));
                if (!m_DBPara.SQLAbfrage(SQL))
                {
                    return false;
                }
                // If no row matches, every field keeps its empty default and the connection
                // attempt below goes ahead with those empty values.
                if (m_DBPara.Reader.Read())
                {
                    Provider = m_DBPara.Reader["Provider"].ToString();
                    VerbindungsString = m_DBPara.Reader["VerbindungsString"].ToString();
                    DBMS = m_DBPara.Reader["DBMS"].ToString();
                    Datenquelle = m_DBPara.Reader["DatenQuelle"].ToString();
                    Anmeldename = m_DBPara.Reader["Anmeldename"].ToString();
                    Kennwort = m_DBPara.Reader["Kennwort"].ToString();
                    SQLNachVerbindung = m_DBPara.Reader["SQLNachVerbindung"].ToString();
                    // For OLE DB providers the "^JetProvider" placeholder in the stored template
                    // is replaced with the Jet provider string of the main form.
                    if (Regex.IsMatch(Provider, @"^System\.Data\.OleDb", RegexOptions.IgnoreCase))
                    {
                        VerbindungsString = VerbindungsString.Replace("^JetProvider", m_FormHaupt.m_JetProvider);
                    }
                }
                m_DBPara.Reader.Close();
                // A Jet source given as a bare file name has an empty directory part; for example
                // "Daten.mdb" yields "". In that case it is placed next to the parameter database
                // as folder of m_MDBParaPfad + "\Daten.mdb".
                if (DBMS == "Jet" && Path.GetDirectoryName(Datenquelle) == "")
                {
                    Datenquelle = Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad) + "\\" + Datenquelle;
                }
                // An empty password is replaced by a fixed default before it is put into the
                // template.
                if (Kennwort == "")
                {
                    Kennwort = "Admin";
                }

                // The placeholders ^Datenquelle, ^Anmeldename and ^Kennwort in the template are
                // replaced with the values from the row.
                VerbindungsString = VerbindungsString.Replace("^Datenquelle", Datenquelle);
                VerbindungsString = VerbindungsString.Replace("^Anmeldename", Anmeldename);
                VerbindungsString = VerbindungsString.Replace("^Kennwort", Kennwort);
                // For the source named CVUDV, compared without regard to case, the built string is
                // dropped and the parameter database's own connection string is used. The provider
                // from the CVUDV row is still used.
                if (DatenQuellenName.ToUpper() == "CVUDV")
                {
                    VerbindungsString = m_DBPara.VerbindungsString;
                }

                DB = new syneVo.DBFactory();
                if (!DB.Verbinden(Provider, VerbindungsString))
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("Verbindung mit Datenquelle {0} konnte nicht hergestellt werden", DatenQuellenName));
                    }
                    return false;
                }
                // nach Verbindungsaufbau auszuführende SQLs
                if (!String.IsNullOrEmpty(SQLNachVerbindung.Trim()))
                {
                    // Statements are separated by lines that hold only "#", with optional
                    // whitespace around it; Multiline makes ^ and $ match at every line break. The
                    // pieces run in order, and the first failure is logged and returns false,
                    // leaving the connection already assigned to DB.
                    string[] sqlAry = Regex.Split(SQLNachVerbindung, @"^\s*#\s*$", RegexOptions.Multiline);
                    foreach (string sqlEinzeln in sqlAry)
                    {
                        if (!DB.SQLAktion(sqlEinzeln))
                        {
                            if (m_Log != null)
                            {
                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("Fehler beim Ausführen des SQLs! SQL:\r\n\r\n{0}\r\n", sqlEinzeln));
                            }
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("Beim Verbinden mit der Datenquelle {0} ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n{1}\r\n", DatenQuellenName, ex.ToString()));
                }
                return false;
            }
            return true;
        }

        #region SQL-Abfragen / -Aktionen
        /// <summary>
        /// Runs every non-blank statement of m_SQLs on m_DB inside one transaction. The first
        /// failing statement is logged, the whole transaction is rolled back and false is returned,
        /// so no statement from the list takes effect. An empty list commits an empty transaction.
        /// </summary>
        private Boolean SQLsAusfuehren()
        {
            m_DB.TransaktionBeginnen();
            foreach (string SQL in m_SQLs)
            {
                if (!String.IsNullOrWhiteSpace(SQL))
                {
                    if (!m_DB.SQLAktion(SQL))
                    {
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", SQL));
                        }
                        m_DB.TransaktionAbbrechen();
                        return false;
                    }
                }
            }
            m_DB.TransaktionBeenden();
            return true;
        }

        /// <summary>
        /// Blank input returns true without opening a transaction on m_DB. Any other statement is
        /// committed or rolled back on its own.
        /// </summary>
        private Boolean SQLAusfuehren(string sql)
        {
            if (String.IsNullOrWhiteSpace(sql))
            {
                return true;
            }
            m_DB.TransaktionBeginnen();
            if (!m_DB.SQLAktion(sql))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql));
                }
                m_DB.TransaktionAbbrechen();
                return false;
            }
            m_DB.TransaktionBeenden();
            return true;
        }

        /// <summary>
        /// Works like the single-statement overload but on the given db, and it has no blank check,
        /// so an empty string is passed on to SQLAktion.
        /// </summary>
        private Boolean SQLAusfuehren(string sql, SYVELIO.DB db)
        {
            db.TransaktionBeginnen();
            if (!db.SQLAktion(sql))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql));
                }
                db.TransaktionAbbrechen();
                return false;
            }
            db.TransaktionBeenden();
            return true;
        }

        /// <summary>
        /// The list overload for any given db: blank entries are skipped, and the first failure
        /// rolls back every statement that ran before it.
        /// </summary>
        private Boolean SQLsAusfuehren(List<string> sqls, SYVELIO.DB db)
        {
            db.TransaktionBeginnen();
            foreach (string SQL in sqls)
            {
                if (!String.IsNullOrWhiteSpace(SQL))
                {
                    if (!db.SQLAktion(SQL))
                    {
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", SQL));
                        }
                        db.TransaktionAbbrechen();
                        return false;
                    }
                }
            }
            db.TransaktionBeenden();
            return true;
        }
        #endregion

        #region Verbindungen schließen

        /// <summary>
        /// Closes m_DB and m_DBPara when they are set. The log is closed only when it is owned
        /// here; an external log (m_fgExternesLog) stays open for its owner.
        /// </summary>
        private void VerbindungenSchliessen()
        {
            if (m_DB != null)
            {
                m_DB.Schliessen();
            }
            if (m_DBPara != null)
            {
                m_DBPara.Schliessen();
            }
            if (!m_fgExternesLog && m_Log != null)
            {
                m_Log.Schliessen();
            }
        }

        #endregion

        #region sonstiges

        /// <summary>
        /// Öffnet Log.txt für den Anwender, wenn die Vorgaben stimmen
        /// </summary>
        private void OeffneLog()
        {
            // Only a log owned here is shown. It is closed first so Notepad sees the complete
            // file, and m_fgLogAngezeigt stops this instance from opening it more than once.
            if (!m_fgExternesLog)
            {
                if (m_Log != null)
                {
                    m_Log.Schliessen();   // wichtig, falls Log.txt eher geöffnet wird (s.u.) 
                    if (m_fgZeigeLog && !m_fgLogAngezeigt)
                    {
                        m_fgLogAngezeigt = true;
                        Process.Start("notepad.exe", m_Log.m_LogDateiPfad);
                    }
                }
            }
        }
        #endregion
    }
}
