/*
 * Prepares parameter insert statements and reads a login name and the highest Id from the
 * parameter database m_FormHaupt.m_DBPara. It runs SQL in transactions on either that connection
 * or the data-source connection m_DB, and opens m_DB from a named data source.
 * DatenQuelleVerbinden creates m_DB, so it has to succeed before SQLAusfuehren or SQLsAusfuehren
 * can use it. The batch methods run the statements held in the shared field m_SQLs and write to
 * m_Log only when it is set.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace QuataNia {

    public partial class LWLInfrastrukturEinrichten {

        //==========================================================================================

        private List<string> GibUDVAllgemeineParameterDruck() {
            string sql = string.Format("select * from T_Allgemeine_Parameter where name like 'Excel-Export%' or name like 'LWL >%'");
            List<string> sqlList = new List<string>();
            string sqlFormated = string.Format(@"
INSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('Excel-Export > Orientierung','1','Orientierung des Ausdrucks: 1 = Portrait, 0 = Landscape');
INSERT INTO `T_Allgemeine_Parameter` (`Name`,`Wert`,`Bemerkungen`) VALUES ('Excel-Export > Papiergröße','A4','Papiergröße: A3, A4, A5, B4, B5');
");

            // Splitting on ';' turns the two INSERTs into three pieces. The whitespace-only tail
            // is dropped, so the list holds two trimmed statements without their semicolons; a ';'
            // inside a value would also split there.
            foreach (string s in sqlFormated.Split(new char[] { ';' })) {
                if (!string.IsNullOrWhiteSpace(s)) {
                    sqlList.Add(s.Trim());
                }
            }

            return sqlList;
        }

        //==========================================================================================

        private bool HoleDBBenutzer() {
            // Single quotes are doubled so the name stays one SQL literal, and a null
            // m_Datenquelle is queried as an empty name.
            string sql = string.Format("SELECT Anmeldename FROM T_Daten_Quellen WHERE Name = '{0}'", (m_Datenquelle ?? "").Replace("'", "''"));
            if (!m_FormHaupt.m_DBPara.SQLAbfrage(sql)) {
                m_FormHaupt.m_DBPara.Reader.Close();
                return false;
            }
            // With no matching row the result is false and m_DBBenutzer keeps its previous value.
            if (!m_FormHaupt.m_DBPara.Reader.HasRows) {
                m_FormHaupt.m_DBPara.Reader.Close();
                return false;
            }

            // Only the first row is used if several data sources share the name.
            if (m_FormHaupt.m_DBPara.Reader.Read()) {
                m_DBBenutzer = m_FormHaupt.m_DBPara.Reader["Anmeldename"].ToString().Trim();
            }
            m_FormHaupt.m_DBPara.Reader.Close();
            return true;
        }

        //==========================================================================================

        private int HoleMaxIdUntertabellenReferenzen() {

            // 0 is returned when the query fails or yields no rows.
            int iErg = 0;
            string sql = "SELECT MAX(Id) AS MaxId FROM T_Untertabellen_Referenzen";

            if (!m_FormHaupt.m_DBPara.SQLAbfrage(sql)) {
                m_FormHaupt.m_DBPara.Reader.Close();
                return iErg;
            }
            if (!m_FormHaupt.m_DBPara.Reader.HasRows) {
                m_FormHaupt.m_DBPara.Reader.Close();
                return iErg;
            }

            if (m_FormHaupt.m_DBPara.Reader.Read()) {
                // On an empty table MAX gives NULL, which turns into an empty string, so
                // IntAusString returns int.MinValue rather than 0.
                iErg = IntAusString(m_FormHaupt.m_DBPara.Reader["MaxId"].ToString().Trim());
            }
            m_FormHaupt.m_DBPara.Reader.Close();

            return iErg;
        }

        //==========================================================================================

        private bool SQLAusfuehren(string sql) {
            // An empty statement counts as success without opening a transaction.
            if (string.IsNullOrWhiteSpace(sql)) {
                return true;
            }

            // The single statement runs in its own transaction, and a failure aborts it without a
            // log entry, unlike the batch methods.
            m_DB.TransaktionBeginnen();
            if (!m_DB.SQLAktion(sql)) {
                m_DB.TransaktionAbbrechen();
                return false;
            }
            m_DB.TransaktionBeenden();
            return true;

        }

        //==========================================================================================

        private bool SQLsAusfuehren() {

            // All entries of m_SQLs share one transaction. The first failing statement aborts it,
            // gets logged and ends the loop, so later entries are not run.
            m_DB.TransaktionBeginnen();
            foreach (string sql in m_SQLs) {
                // Blank entries, such as leftovers from splitting on ';', are skipped instead of
                // being sent to the database.
                if (string.IsNullOrWhiteSpace(sql)) {
                    continue;
                }

                if (!m_DB.SQLAktion(sql)) {
                    m_DB.TransaktionAbbrechen();
                    if (m_Log != null) {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, string.Format("SQL konnte nicht ausgeführt werden!\r\n\r\nSQL:\r\n\r\n{0}", sql));
                    }
                    return false;
                }
            }
            m_DB.TransaktionBeenden();
            return true;

        }

        //==========================================================================================

        private bool UDVSQLsAusfuehren() {

            // Same batch logic as SQLsAusfuehren, but run against the parameter connection instead
            // of m_DB.
            m_FormHaupt.m_DBPara.TransaktionBeginnen();
            foreach (string sql in m_SQLs) {
                if (string.IsNullOrWhiteSpace(sql)) {
                    continue;
                }

                if (!m_FormHaupt.m_DBPara.SQLAktion(sql)) {
                    m_FormHaupt.m_DBPara.TransaktionAbbrechen();
                    if (m_Log != null) {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, string.Format("SQL konnte nicht ausgeführt werden!\r\n\r\nSQL:\r\n\r\n{0}", sql));
                    }
                    return false;
                }
            }
            m_FormHaupt.m_DBPara.TransaktionBeenden();
            return true;

        }

        //==========================================================================================

        //Parst einen String hart nach Int32 und bricht bei Fehlern mit int.MinValue ab ohne eine Exception auszulösen
        private int IntAusString(string s) {
            // Traced results: "" or "  " returns int.MinValue, "42" returns 42. "abc" returns 0,
            // because TryParse sets its out value to 0 when parsing fails.
            int iErg = int.MinValue;
            if (!string.IsNullOrEmpty(s.Trim())) {
                int.TryParse(s, out iErg);
            }
            return iErg;
        }

        //==========================================================================================

        private bool DatenQuelleVerbinden(string DatenQuellenName) {

            string sProvider = "";
            string sVerbindungsString = "";
            string sDBMS = "";
            string sDatenQuelle = "";
            string sAnmeldename = "";
            string sKennwort = "";
            string sSQLNachVerbindung = "";

            try {
                // Provider and data source are joined by provider name, and the data source name
                // is quote-escaped the same way as in HoleDBBenutzer.
                string sql = string.Format(@"SELECT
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
                                        AND q.Name = '{0}'", DatenQuellenName.Replace("'", "''"));
                if (!m_FormHaupt.m_DBPara.SQLAbfrage(sql)) return false;

                // If no row matches, every value stays empty and the connection attempt below is
                // made with empty provider and connection string.
                if (m_FormHaupt.m_DBPara.Reader.Read()) {
                    sProvider = m_FormHaupt.m_DBPara.Reader["Provider"].ToString();
                    sVerbindungsString = m_FormHaupt.m_DBPara.Reader["VerbindungsString"].ToString();
                    sDBMS = m_FormHaupt.m_DBPara.Reader["DBMS"].ToString();
                    sDatenQuelle = m_FormHaupt.m_DBPara.Reader["DatenQuelle"].ToString();
                    sAnmeldename = m_FormHaupt.m_DBPara.Reader["Anmeldename"].ToString();
                    sKennwort = m_FormHaupt.m_DBPara.Reader["Kennwort"].ToString();
                    sSQLNachVerbindung = m_FormHaupt.m_DBPara.Reader["SQLNachVerbindung"].ToString();

                    // Only OleDb providers get the ^JetProvider placeholder replaced by the Jet
                    // provider chosen in the main form.
                    if (Regex.IsMatch(sProvider, "^System\\.Data\\.OleDb", RegexOptions.IgnoreCase)) {
                        sVerbindungsString = sVerbindungsString.Replace("^JetProvider", m_FormHaupt.m_JetProvider);
                    }

                }

                m_FormHaupt.m_DBPara.Reader.Close();

                // A Jet file name without a folder is resolved next to the parameter MDB:
                // "daten.mdb" becomes the folder of m_MDBParaPfad plus "\daten.mdb".
                if (sDBMS == "Jet" && System.IO.Path.GetDirectoryName(sDatenQuelle) == "") {
                    sDatenQuelle = System.IO.Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad) + @"\" + sDatenQuelle;
                }
                // An empty password is replaced by "Admin" before it is substituted into
                // ^Kennwort.
                if (sKennwort == "") sKennwort = "Admin";

                // The placeholders are filled with the values read from the parameter database
                // after the Jet path has been completed.
                sVerbindungsString = sVerbindungsString.Replace("^Datenquelle", sDatenQuelle);
                sVerbindungsString = sVerbindungsString.Replace("^Anmeldename", sAnmeldename);
                sVerbindungsString = sVerbindungsString.Replace("^Kennwort", sKennwort);

                // For the data source named SYNEVO in any letter case, the connection string
                // built above is replaced by the one of the parameter connection, so the
                // placeholder substitution has no effect there.
                if (DatenQuellenName.ToUpper() == "SYNEVO") {
                    sVerbindungsString = m_FormHaupt.m_DBPara.VerbindungsString;
                }
                
                // Each call replaces m_DB with a new connection object.
                m_DB = new SYVELIO.DBFactory();
                if (!m_DB.Verbinden(sProvider, sVerbindungsString)) {
                    if (m_Log != null) {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, string.Format("Verbindung mit Datenquelle {0} konnte nicht hergestellt werden", DatenQuellenName));
                    }
                    return false;
                }

                // Post-connection SQL is split at lines holding only '#' and optional spaces. For
                // example, "SET A" followed by a line "#" and then "SET B" yields two statements,
                // run in order.
                if (!string.IsNullOrEmpty(sSQLNachVerbindung.Trim())) {
                    foreach (string s in Regex.Split(sSQLNachVerbindung, @"^\s*#\s*$", RegexOptions.Multiline)) {
                        // The first failing statement makes the method return false, although m_DB
                        // stays connected.
                        if (!m_DB.SQLAktion(s)) {
                            if (m_Log != null) {
                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, string.Format("Fehler beim Ausführen des SQLs! SQL:\r\n\r\n{0}\r\n", s));
                            }
                            return false;
                        }
                    }
                }

            } catch (Exception e) {
                // Any exception during lookup, connecting or post-connection SQL is logged with
                // its full text and reported as false.
                if (m_Log != null) {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, string.Format("Beim Verbinden mit der Datenquelle {0} ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n{1}\r\n", DatenQuellenName, e.ToString()));
                }
                return false;
            }

            return true;
        }

    }
}
