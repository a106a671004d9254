/*
 * Computes, for each maintenance work and each of its objects, the next due date from day-month
 * windows that recur every year, and writes that date as INSERT or UPDATE statements into
 * T_IH_ZEITEN_INDIVIDUELL. The file also holds the database plumbing this needs. Connections are
 * built from rows of T_Daten_Quellen and T_Daten_Provider, read through a parameter connection,
 * with placeholders filled in and optional statements run after connecting. Statements are
 * collected in the shared m_SQLs list and run in one transaction, so the target connection m_DB
 * must be open before ErmittleIntervalle is called. Shutdown closes the form, then the connections
 * and the log, and may then show the log file in Notepad.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.IO;
using System.Configuration;

namespace QuataNia
{
    public partial class Instandhaltung
    {
        /// <summary>
        /// One maintenance work for one object kind, together with its yearly windows and the
        /// objects it applies to. The order of m_Intervalle matters: ErmittleIntervalle takes the
        /// first window that matches, and it falls back to the first entry when none matches.
        /// </summary>
        public class Arbeit
        {
            public string m_IhObjektart;
            public string m_IhArbeit;
            /// <summary>
            /// Written unchanged, apart from quote doubling, into UDV_OBJEKTTABELLE of every
            /// statement built for this work.
            /// </summary>
            public string m_UDVTabelle;
            public List<Intervall> m_Intervalle;
            public List<Objekt> m_Objekte;

            public Arbeit()
            {
                this.m_IhObjektart = "";
                this.m_IhArbeit = "";
                this.m_UDVTabelle = "";
                this.m_Intervalle = new List<Intervall>();
                this.m_Objekte = new List<Objekt>();
            }
        }

        /// <summary>
        /// A yearly window. m_VonDatum and m_BisDatum hold day and month text without a year,
        /// because the current or next year is appended before parsing with "dd.MM.yyyy". An empty
        /// m_BisDatum marks a single point in time instead of a range.
        /// </summary>
        public class Intervall
        {
            public string m_VonDatum;
            public string m_BisDatum;
            public int m_Tage;

            public Intervall()
            {

            }
        }

        /// <summary>
        /// One object that the work applies to. m_LetzteDurchfuehrung must be a full "dd.MM.yyyy"
        /// date or blank. m_IdZeitIndividuell decides between updating an existing row (when it is
        /// filled) and inserting a new one (when it is blank).
        /// </summary>
        public class Objekt
        {
            public string m_Id;
            public string m_Name;
            public string m_LetzteDurchfuehrung;
            public string m_IdZeitIndividuell;

            public Objekt()
            {

            }
        }

        /// <summary>
        /// Builds one statement per object into a fresh m_SQLs and runs them all on m_DB in a
        /// single transaction. Any date that fails to parse returns false before anything is
        /// executed. For an object that was never performed, the first window that is still current
        /// or still ahead is used. Otherwise the window must start after the last performance and
        /// must not have ended yet. Returns false if execution fails.
        /// </summary>
        private bool ErmittleIntervalle()
        {
            this.m_SQLs = new List<string>();

            if (this.m_Log != null)
                this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.information, "  ------\t-----------------------");

            if (this.m_Log != null)
                this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.information, "  START:\t- ERMITTLE INTERVALLE -");

            foreach (Arbeit arbeit in this.m_Arbeiten)
            {
                // Ermittle für Objekt Start- und Enddatum (Intervall gemäss Letzter Durchführung)

                if (this.m_Log != null)
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.information, string.Format("        \t  Arbeit: {0} ({1} Objekt{2})", arbeit.m_IhArbeit, arbeit.m_Objekte.Count, arbeit.m_Objekte.Count == 1 ? "" : "e"));

                foreach (Objekt objekt in arbeit.m_Objekte)
                {
                    // Ermittle Startdatum
                    DateTime von = DateTime.MinValue;
                    // Length of the chosen window in whole days. It stays 0 for a single point in
                    // time, and also in the next-year fallback; 0 leaves ZEITRAHMEN_MANUELL empty.
                    int iTageIntervall = 0;
                    bool gefunden = false;

                    // A blank last-performance date means the object was never performed, so only
                    // today's date decides which window is chosen.
                    if (string.IsNullOrWhiteSpace(objekt.m_LetzteDurchfuehrung))
                    {
                        // Datum der letzten Durchführung ist leer
                        foreach (Intervall intervall in arbeit.m_Intervalle)
                        {
                            DateTime vonIntervall = DateTime.MinValue;

                            // Because the provider is null, parsing uses the current culture. The
                            // appended year turns the stored day and month into a full date. Text
                            // that does not match the format aborts the whole run, not just this
                            // object.
                            if (!DateTime.TryParseExact(intervall.m_VonDatum + DateTime.Now.Year.ToString(), "dd.MM.yyyy", null, System.Globalization.DateTimeStyles.None, out vonIntervall))
                            {
                                if (this.m_Log != null)
                                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.fehler, string.Format("      \t  Fehlerhaftes Datum: {0}", intervall.m_VonDatum + DateTime.Now.Year.ToString()));
                                return false;
                            }

                            if (!string.IsNullOrWhiteSpace(intervall.m_BisDatum))
                            {
                                // Es ist ein Intervall
                                DateTime bisIntervall = DateTime.MinValue;

                                if (!DateTime.TryParseExact(intervall.m_BisDatum + DateTime.Now.Year.ToString(), "dd.MM.yyyy", null, System.Globalization.DateTimeStyles.None, out bisIntervall))
                                {
                                    if (this.m_Log != null)
                                        this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.fehler, string.Format("      \t  Fehlerhaftes Datum: {0}", intervall.m_BisDatum + DateTime.Now.Year.ToString()));
                                    return false;
                                }


                                // The first branch applies when today lies inside the window. The
                                // second catches a window that is still ahead. A window already
                                // over is skipped, so the loop moves on to the next one in list
                                // order. Example: a window whose end is 30 days after its start
                                // yields iTageIntervall 30 and the text "30T".
                                if (vonIntervall <= DateTime.Now && DateTime.Now <= bisIntervall)
                                {
                                    // Das Jetzt-Datum ist im Intervall
                                    von = vonIntervall;
                                    iTageIntervall = (bisIntervall - vonIntervall).Days;
                                    gefunden = true;
                                    break;
                                }
                                else if (DateTime.Now <= vonIntervall && DateTime.Now <= bisIntervall)
                                {
                                    // Das Jetzt-Datum liegt vor dem Intervall
                                    von = vonIntervall;
                                    iTageIntervall = (bisIntervall - vonIntervall).Days;
                                    gefunden = true;
                                    break;
                                }
                                else
                                {
                                    // Das Jetzt-Datum liegt nach dem Intervall
                                    continue;
                                }
                            }
                            else
                            {
                                // Es ist kein Intervall
                                if (DateTime.Now <= vonIntervall)
                                {
                                    // Das Jetzt-Datum liegt vor dem Intervall
                                    von = vonIntervall;
                                    gefunden = true;
                                    break;
                                }
                            }
                        }

                        // Every window of this year is over, so the start of the first listed
                        // window, taken in next year, is used. An empty m_Intervalle list makes
                        // the index [0] throw ArgumentOutOfRangeException.
                        if (!gefunden)
                        {
                            // Das Jetzt-Datum ist nach allen Intervallen -- nimm erstes Intervall des nächsten Jahres
                            DateTime vonIntervall = DateTime.MinValue;

                            if (!DateTime.TryParseExact(arbeit.m_Intervalle[0].m_VonDatum + (DateTime.Now.Year + 1).ToString(), "dd.MM.yyyy", null, System.Globalization.DateTimeStyles.None, out vonIntervall))
                            {
                                if (this.m_Log != null)
                                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.fehler, string.Format("      \t  Fehlerhaftes Datum: {0}", arbeit.m_Intervalle[0].m_VonDatum + (DateTime.Now.Year + 1).ToString()));
                                return false;
                            }

                            von = vonIntervall;
                            gefunden = true;
                        }

                    }
                    else
                    {
                        // Unlike the window texts, the last-performance value must already contain
                        // its year.
                        DateTime datumLetzteDurchfuehrung = DateTime.MinValue;

                        // Das Datum der letzten Durchführung ist gefüllt
                        if (!DateTime.TryParseExact(objekt.m_LetzteDurchfuehrung, "dd.MM.yyyy", null, System.Globalization.DateTimeStyles.None, out datumLetzteDurchfuehrung))
                        {
                            if (this.m_Log != null)
                                this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.fehler, string.Format("      \t  Fehlerhaftes Datum: {0}", objekt.m_LetzteDurchfuehrung));
                            return false;
                        }

                        // A last-performance date after now skips this object: no statement is
                        // built for it, and the loop goes on with the next object.
                        if (datumLetzteDurchfuehrung > DateTime.Now)
                        {
                            // Datum der letzten Bearbeitung liegt in der Zukunft --> Fehlerhafte Intervalle
                            if (this.m_Log != null)
                                this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.information, string.Format("        \t  Datum der letzten Durchfuehrung liegt in der Zukunft."));
                            continue;
                        }

                        // A window qualifies only if it starts after the last performance and has
                        // not ended by now. The same window list as above is walked, again in list
                        // order with the first hit winning.
                        foreach (Intervall intervall in arbeit.m_Intervalle)
                        {
                            DateTime vonIntervall = DateTime.MinValue;

                            if (!DateTime.TryParseExact(intervall.m_VonDatum + DateTime.Now.Year.ToString(), "dd.MM.yyyy", null, System.Globalization.DateTimeStyles.None, out vonIntervall))
                            {
                                if (this.m_Log != null)
                                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.fehler, string.Format("      \t  Fehlerhaftes Datum: {0}", intervall.m_VonDatum + DateTime.Now.Year.ToString()));
                                return false;
                            }

                            if (!string.IsNullOrWhiteSpace(intervall.m_BisDatum))
                            {
                                // Es ist ein Intervall
                                DateTime bisIntervall = DateTime.MinValue;

                                if (!DateTime.TryParseExact(intervall.m_BisDatum + DateTime.Now.Year.ToString(), "dd.MM.yyyy", null, System.Globalization.DateTimeStyles.None, out bisIntervall))
                                {
                                    if (this.m_Log != null)
                                        this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.fehler, string.Format("      \t  Fehlerhaftes Datum: {0}", intervall.m_BisDatum + DateTime.Now.Year.ToString()));
                                    return false;
                                }

                                // Unlike the never-performed branch, a window still in progress
                                // qualifies here only if it began after the last performance, so a
                                // window already served by that performance is skipped.
                                if (datumLetzteDurchfuehrung < vonIntervall && DateTime.Now <= bisIntervall)
                                {
                                    // Das Jetzt-Datum ist im Intervall
                                    von = vonIntervall;
                                    iTageIntervall = (bisIntervall - vonIntervall).Days;
                                    gefunden = true;
                                    break;
                                }
                            }
                            else
                            {
                                // Es ist kein Intervall
                                if (datumLetzteDurchfuehrung < vonIntervall && DateTime.Now <= vonIntervall)
                                {
                                    // Das Jetzt-Datum liegt vor dem Intervall
                                    von = vonIntervall;
                                    gefunden = true;
                                    break;
                                }
                            }
                        }

                        // No window of this year is both after the last performance and still
                        // open, so the first listed window in next year is used, with no length.
                        // Here too an empty window list throws at index [0].
                        if (!gefunden)
                        {
                            // Das Datum der letzten Bearbeitung ist in einem Intervall (im aktuellen Jahr)
                            DateTime vonIntervall = DateTime.MinValue;

                            if (!DateTime.TryParseExact(arbeit.m_Intervalle[0].m_VonDatum + (DateTime.Now.Year + 1).ToString(), "dd.MM.yyyy", null, System.Globalization.DateTimeStyles.None, out vonIntervall))
                            {
                                if (this.m_Log != null)
                                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.fehler, string.Format("      \t  Fehlerhaftes Datum: {0}", arbeit.m_Intervalle[0].m_VonDatum + (DateTime.Now.Year + 1).ToString()));
                                return false;
                            }

                            von = vonIntervall;
                            gefunden = true;
                        }
                    }

                    // Every path that reaches this line without returning or skipping the object
                    // has set gefunden to true.
                    if (gefunden)
                    {
                        // A filled id updates the existing individual-time row. A blank id inserts
                        // a new row, which leaves the key column out of the insert. The date goes
                        // into the statement as "dd.MM.yyyy" text and is converted by TO_DATE, and
                        // text values are passed through SQLText.
                        if (!string.IsNullOrWhiteSpace(objekt.m_IdZeitIndividuell))
                            this.m_SQLs.Add(string.Format("UPDATE T_IH_ZEITEN_INDIVIDUELL SET UDV_OBJEKTTABELLE = '{0}', UDV_OBJEKTID = '{1}', IH_ARBEITART = '{2}', ZEITPUNKT_INDIVIDUELL = TO_DATE('{3}', 'DD.MM.YYYY'), ZEITRAHMEN_MANUELL = '{4}' WHERE ID_GUID = '{5}'",
                                                                           SQLText(arbeit.m_UDVTabelle),
                                                                           SQLText(objekt.m_Id),
                                                                           SQLText(arbeit.m_IhArbeit),
                                                                           von.ToString("dd.MM.yyyy"),
                                                                           iTageIntervall == 0 ? "" : iTageIntervall.ToString() + "T",
                                                                           SQLText(objekt.m_IdZeitIndividuell)));
                        else
                            this.m_SQLs.Add(string.Format("INSERT INTO T_IH_ZEITEN_INDIVIDUELL (UDV_OBJEKTTABELLE,UDV_OBJEKTID,IH_ARBEITART,ZEITPUNKT_INDIVIDUELL,ZEITRAHMEN_MANUELL) VALUES('{0}', '{1}', '{2}', TO_DATE('{3}', 'DD.MM.YYYY'),'{4}')",
                                                                           SQLText(arbeit.m_UDVTabelle),
                                                                           SQLText(objekt.m_Id),
                                                                           SQLText(arbeit.m_IhArbeit),
                                                                           von.ToString("dd.MM.yyyy"),
                                                                           iTageIntervall == 0 ? "" : iTageIntervall.ToString() + "T"));
                    }
                }
            }

            // Every statement is logged before execution, so a failed run still leaves the
            // complete list in the log.
            foreach (string sql in this.m_SQLs)
            {
                if (this.m_Log != null)
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.information, string.Format("        \t  {0}",
                                                                                      sql));
            }

            // Executes on m_DB, so the data-source connection must already be established. One
            // failing statement rolls back all statements of this run.
            if (!this.SQLsAufDBAusfuehren())
            {
                if (this.m_Log != null)
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.fehler, string.Format("      \t  SQLs fehlgeschlagen!"));
                return false;
            }

            if (this.m_Log != null)
                this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.information, "  ENDE: \t- ERMITTLE INTERVALLE -");

            if (this.m_Log != null)
                this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.information, "  ------\t-----------------------");

            return true;
        }

        /// <summary>
        /// Opens Parameter.mdb, which is located in the parent of the directory containing
        /// m_FormHaupt.m_MDBParaPfad. The connection string carries no database password, unlike
        /// the one from GibVerbindungsString.
        /// </summary>
        private bool VerbindeParameter()
        {
            // Refreshes m_JetProvider, which is inserted as the provider part of the connection
            // string.
            SYVELIO.OleDbDienste.GibJetOleDbProvider(out this.m_JetProvider);

            FileInfo fi = new FileInfo(this.m_FormHaupt.m_MDBParaPfad);
            string Pfad = Path.Combine(fi.Directory.Parent.FullName, "Parameter.mdb");
            // Verbindungsobjekt anlegen (wie m_DBPara in Init); das Feld ist sonst leer
            this.m_DBParameter = new SYVELIO.DB();

            // Verbindungsstring zur Datenquelle
            string VString = string.Format("{0};Data Source={1};Persist Security Info=False;", this.m_JetProvider, Pfad);

            #region //  Verbindung zur Datenquelle
            try
            {
                // Error messages are suppressed only while connecting, so a failed connect returns
                // false quietly, and they are switched back on afterwards.
                this.m_DBParameter.FehlerMeldungAusgeben = false;

                // Verbindungsaufbau
                if (!this.m_DBParameter.Verbinden(VString))
                {
                    this.m_DBParameter.FehlerMeldungAusgeben = true;
                    return false;
                }
                this.m_DBParameter.FehlerMeldungAusgeben = true;

                // Verbinden reporting success is not taken as enough; the connection must also
                // actually be in the Open state.
                if (this.m_DBParameter.Verbindung.State != ConnectionState.Open)
                    return false;
            }
            catch (Exception ex)
            {
                if (this.m_Log != null)
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.fehler, string.Format("Beim Verbinden mit der Parameter.mdb ist eine Ausnahme aufgetreten:\r\n\r\n{0}\r\n", ex.ToString()));
                return false;
            }
            #endregion

            return true;
        }

        /// <summary>
        /// Same procedure as VerbindeParameter, but for cvMapGuide.mdb in the same parent
        /// directory, and the result goes into m_DBMapGuide.
        /// </summary>
        private bool VerbindeMapGuide()
        {
            SYVELIO.OleDbDienste.GibJetOleDbProvider(out this.m_JetProvider);

            FileInfo fi = new FileInfo(this.m_FormHaupt.m_MDBParaPfad);
            string Pfad = Path.Combine(fi.Directory.Parent.FullName, "cvMapGuide.mdb");
            this.m_DBMapGuide = new SYVELIO.DB();

            // Verbindungsstring zur Datenquelle
            string VString = string.Format("{0};Data Source={1};Persist Security Info=False;", this.m_JetProvider, Pfad);

            #region //  Verbindung zur Datenquelle
            try
            {
                this.m_DBMapGuide.FehlerMeldungAusgeben = false;

                // Verbindungsaufbau
                if (!this.m_DBMapGuide.Verbinden(VString))
                {
                    this.m_DBMapGuide.FehlerMeldungAusgeben = true;
                    return false;
                }
                this.m_DBMapGuide.FehlerMeldungAusgeben = true;

                if (this.m_DBMapGuide.Verbindung.State != ConnectionState.Open)
                    return false;
            }
            catch (Exception ex)
            {
                if (this.m_Log != null)
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.fehler, string.Format("Beim Verbinden mit der cvMapGuide.mdb ist eine Ausnahme aufgetreten:\r\n\r\n{0}\r\n", ex.ToString()));
                return false;
            }
            #endregion

            return true;
        }

        /// <summary>
        /// Looks up the login name of the data source m_Datenquelle through the main form's
        /// parameter connection and stores it, trimmed, in m_DBBenutzer. If several rows match,
        /// only the first is used. No matching row returns false and leaves m_DBBenutzer unchanged.
        /// The reader is closed on every path.
        /// </summary>
        private bool HoleDBBenutzer()
        {
            string sql = string.Format("SELECT Anmeldename FROM T_Daten_Quellen WHERE Name = '{0}'", SQLText(this.m_Datenquelle));

            if (!this.m_FormHaupt.m_DBPara.SQLAbfrage(sql))
            {
                this.m_FormHaupt.m_DBPara.Reader.Close();
                return false;
            }

            if (!this.m_FormHaupt.m_DBPara.Reader.HasRows)
            {
                this.m_FormHaupt.m_DBPara.Reader.Close();
                return false;
            }

            if (this.m_FormHaupt.m_DBPara.Reader.Read())
                this.m_DBBenutzer = this.m_FormHaupt.m_DBPara.Reader["Anmeldename"].ToString().Trim();

            this.m_FormHaupt.m_DBPara.Reader.Close();

            return true;
        }

        /// <summary>
        /// Builds a Jet connection string for the given MDB file with a database password. The
        /// password is read from the "PasswortParameterMdb" app setting of the executing assembly's
        /// config file and decrypted with TripleDes.
        /// </summary>
        private string GibVerbindungsString(string MDBPfad)
        {
            try
            {
                string passwortParameterMdb = StringVerschluesselung.TripleDes.Decrypt(ConfigurationManager.OpenExeConfiguration(System.Reflection.Assembly.GetExecutingAssembly().Location).AppSettings.Settings["PasswortParameterMdb"].Value);

                // Verbindungsstring zur Datenquelle
                return string.Format("{0};Data Source={1};Persist Security Info=False;Jet OLEDB:Database Password={2}",
                                     this.m_JetProvider,
                                     MDBPfad,
                                     passwortParameterMdb);
            }
            catch (NullReferenceException)
            {
                // A missing setting makes the indexer yield null and .Value throw. The exception
                // is logged, marked for showing the log, and rethrown, so callers must handle it.
                // Other exceptions, for example from decryption, pass through without a log entry.
                if (this.m_Log != null)
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.fehler, string.Format("      \t  Ausspielen wird beendet. \r\n" +
                                                                                 "Gibt es in der app.config einen Eintrag \"PasswortParameterMdb\"?"));

                this.m_fgZeigeLog = true;
                throw;
            }
        }

        /// <summary>
        /// Reads the value of a general parameter into ParaWert, trimmed. On failure ParaWert keeps
        /// whatever the caller passed in. fgFlrMdg shows a message box only when the plain-name
        /// query runs but finds no row.
        /// </summary>
        private bool GibParAllg(string ParaName, ref string ParaWert, bool fgFlrMdg)
        {
            string sql;

            // In SYVELIO mode a parameter with the suffix "_SYVELIO" takes precedence. If it is
            // absent, the plain name is used.
            if (this.m_fgSYVELIO)
            {
                sql = string.Format("SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = '{0}'", SQLText(ParaName + "_SYVELIO"));

                if (this.m_DBPara.SQLAbfrage(sql))
                {
                    if (this.m_DBPara.Reader.Read())
                    {
                        ParaWert = this.m_DBPara.Reader["Wert"].ToString().Trim();

                        this.m_DBPara.Reader.Close();
                        return true;
                    }
                }
            }

            // The plain-name lookup runs even in SYVELIO mode when the suffixed query failed or
            // returned no row.
            sql = string.Format("SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = '{0}'", SQLText(ParaName));

            // A failing plain query returns false without a message, whatever fgFlrMdg says.
            if (!this.m_DBPara.SQLAbfrage(sql))
                return false;

            if (this.m_DBPara.Reader.Read())
            {
                ParaWert = this.m_DBPara.Reader["Wert"].ToString().Trim();

                this.m_DBPara.Reader.Close();
                return true;
            }

            if (fgFlrMdg)
                SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Parameter '{0}' nicht in T_Allgemeine_Parameter finden!", ParaName));

            return false;
        }

        /// <summary>
        /// Connects to a named data source through this instance's own parameter connection, paths
        /// and provider, and hands the connection back through DB. It opens the connection and then
        /// runs any follow-up statements stored for the source. The overload below does the same
        /// through the main form's fields and stores the result in m_DB.
        /// </summary>
        private bool DatenQuelleVerbinden(string DatenQuellenName, ref SYVELIO.DBFactory DB, bool fgFehlerMeldungAusgeben)
        {
            string sql;

            string Provider = "";
            string VerbindungsString = "";
            string DBMS = "";
            string Datenquelle = "";
            string Anmeldename = "";
            string Kennwort = "";
            string SQLNachVerbindung = "";

            try
            {
                if (this.m_fgSYVELIO)
                {
                    // In SYVELIO mode the suffixed data source replaces the requested one only if
                    // a row with that name exists. Otherwise the plain name is kept.
                    sql = string.Format("SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'", SQLText(DatenQuellenName + "_SYVELIO"));

                    if (this.m_DBPara.SQLAbfrage(sql))
                    {
                        if (this.m_DBPara.Reader.Read())
                        {
                            DatenQuellenName = DatenQuellenName + "_SYVELIO";
                            this.m_DBPara.Reader.Close();
                        }
                    }
                }

                // Joins each data source to its provider row. If no row matches, every field stays
                // empty and the connect below is attempted with an empty provider and connection
                // string.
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
                                        AND q.Name = '{0}'", SQLText(DatenQuellenName));

                if (!this.m_DBPara.SQLAbfrage(sql))
                    return false;

                if (this.m_DBPara.Reader.Read())
                {
                    Provider = this.m_DBPara.Reader["Provider"].ToString();
                    VerbindungsString = this.m_DBPara.Reader["VerbindungsString"].ToString();
                    DBMS = this.m_DBPara.Reader["DBMS"].ToString();
                    Datenquelle = this.m_DBPara.Reader["DatenQuelle"].ToString();
                    Anmeldename = this.m_DBPara.Reader["Anmeldename"].ToString();
                    Kennwort = this.m_DBPara.Reader["Kennwort"].ToString();
                    SQLNachVerbindung = this.m_DBPara.Reader["SQLNachVerbindung"].ToString();

                    // Only OleDb providers have their ^JetProvider placeholder replaced. Templates
                    // of other providers keep that text unchanged.
                    if (Regex.IsMatch(Provider, @"^System\.Data\.OleDb", RegexOptions.IgnoreCase))        // OleDb-DB
                        VerbindungsString = VerbindungsString.Replace("^JetProvider", this.m_JetProvider);
                }
                this.m_DBPara.Reader.Close();

                // A Jet file name given without a directory is resolved next to the parameter MDB,
                // so a bare file name refers to that folder.
                if (DBMS == "Jet")
                    if (Path.GetDirectoryName(Datenquelle) == "")
                        Datenquelle = Path.GetDirectoryName(this.m_MDBParaPfad) + "\\" + Datenquelle;

                // An empty password field is replaced by a fixed default before substitution.
                if (Kennwort == "")
                    Kennwort = "Admin";

                // The provider template holds the placeholders ^Datenquelle, ^Anmeldename and
                // ^Kennwort, and each one is replaced by the matching field of the data-source
                // row.
                VerbindungsString = VerbindungsString.Replace("^Datenquelle", Datenquelle);
                VerbindungsString = VerbindungsString.Replace("^Anmeldename", Anmeldename);
                VerbindungsString = VerbindungsString.Replace("^Kennwort", Kennwort);
                // The CVUDV source reuses the connection string of the parameter connection and
                // ignores the assembled template. The comparison ignores case, and a name with the
                // "_SYVELIO" suffix does not match.
                if (DatenQuellenName.ToUpper() == "CVUDV")
                    VerbindungsString = this.m_DBPara.VerbindungsString;

                // The caller's DB reference is replaced before connecting, so it points to the new
                // object even if the connect fails.
                DB = new SYVELIO.DBFactory();
                DB.FehlerMeldungAusgeben = fgFehlerMeldungAusgeben;

                if (this.m_Log != null)
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.information, string.Format("        \t  Provider: {0}", Provider));

                if (!DB.Verbinden(Provider, VerbindungsString))
                {
                    if (this.m_Log != null)
                        this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.fehler, string.Format("Verbindung mit Datenquelle {0} konnte nicht hergestellt werden", DatenQuellenName));
                    return false;
                }

                if (!string.IsNullOrEmpty(SQLNachVerbindung.Trim()))
                {
                    // Follow-up statements are separated by lines that contain only "#" and
                    // surrounding blanks. For example, two statements with such a line between
                    // them give two pieces. Each piece is run in order, and the first failure
                    // stops the rest and returns false.
                    string[] strSQLs = System.Text.RegularExpressions.Regex.Split(SQLNachVerbindung, @"^\s*#\s*$", System.Text.RegularExpressions.RegexOptions.Multiline);
                    foreach (string strSQL in strSQLs)
                    {
                        if (!DB.SQLAktion(strSQL))
                        {
                            if (this.m_Log != null)
                                this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.fehler, string.Format("Fehler beim Ausführen des SQLs! SQL:\r\n\r\n{0}\r\n", strSQL));
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (this.m_Log != null)
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.fehler, string.Format("Beim Verbinden mit der Datenquelle {0} ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n{1}\r\n", DatenQuellenName, ex.ToString()));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Mirrors the overload above, but uses the main form's SYVELIO flag, parameter connection,
        /// path and Jet provider, and stores the connection in m_DB. Unlike that overload, it
        /// leaves error messages at the default of the new DBFactory and does not log the provider.
        /// </summary>
        private bool DatenQuelleVerbinden(string DatenQuellenName)
        {
            string sql;

            string Provider = "";
            string VerbindungsString = "";
            string DBMS = "";
            string Datenquelle = "";
            string Anmeldename = "";
            string Kennwort = "";
            string SQLNachVerbindung = "";

            try
            {
                if (this.m_FormHaupt.m_fgSYVELIO)
                {
                    sql = string.Format("SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'", SQLText(DatenQuellenName + "_SYVELIO"));

                    if (this.m_FormHaupt.m_DBPara.SQLAbfrage(sql))
                    {
                        if (this.m_FormHaupt.m_DBPara.Reader.Read())
                        {
                            DatenQuellenName = DatenQuellenName + "_SYVELIO";
                            this.m_FormHaupt.m_DBPara.Reader.Close();
                        }
                    }
                }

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
                                        AND q.Name = '{0}'", SQLText(DatenQuellenName));

                if (!this.m_FormHaupt.m_DBPara.SQLAbfrage(sql))
                    return false;

                if (this.m_FormHaupt.m_DBPara.Reader.Read())
                {
                    Provider = this.m_FormHaupt.m_DBPara.Reader["Provider"].ToString();
                    VerbindungsString = this.m_FormHaupt.m_DBPara.Reader["VerbindungsString"].ToString();
                    DBMS = this.m_FormHaupt.m_DBPara.Reader["DBMS"].ToString();
                    Datenquelle = this.m_FormHaupt.m_DBPara.Reader["DatenQuelle"].ToString();
                    Anmeldename = this.m_FormHaupt.m_DBPara.Reader["Anmeldename"].ToString();
                    Kennwort = this.m_FormHaupt.m_DBPara.Reader["Kennwort"].ToString();
                    SQLNachVerbindung = this.m_FormHaupt.m_DBPara.Reader["SQLNachVerbindung"].ToString();

                    if (Regex.IsMatch(Provider, @"^System\.Data\.OleDb", RegexOptions.IgnoreCase))        // OleDb-DB
                        VerbindungsString = VerbindungsString.Replace("^JetProvider", this.m_FormHaupt.m_JetProvider);
                }
                this.m_FormHaupt.m_DBPara.Reader.Close();

                if (DBMS == "Jet")
                    if (Path.GetDirectoryName(Datenquelle) == "")
                        Datenquelle = Path.GetDirectoryName(this.m_FormHaupt.m_MDBParaPfad) + "\\" + Datenquelle;

                if (Kennwort == "")
                    Kennwort = "Admin";

                VerbindungsString = VerbindungsString.Replace("^Datenquelle", Datenquelle);
                VerbindungsString = VerbindungsString.Replace("^Anmeldename", Anmeldename);
                VerbindungsString = VerbindungsString.Replace("^Kennwort", Kennwort);
                // The comparison ignores case. A name changed to its "_SYVELIO" form no longer
                // matches, so that source keeps its assembled template string.
                if (DatenQuellenName.ToUpper() == "CVUDV")
                    VerbindungsString = this.m_FormHaupt.m_DBPara.VerbindungsString;

                this.m_DB = new SYVELIO.DBFactory();

                if (!this.m_DB.Verbinden(Provider, VerbindungsString))
                {
                    if (this.m_Log != null)
                        this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.fehler, string.Format("Verbindung mit Datenquelle {0} konnte nicht hergestellt werden", DatenQuellenName));
                    return false;
                }

                if (!string.IsNullOrEmpty(SQLNachVerbindung.Trim()))
                {
                    string[] strSQLs = System.Text.RegularExpressions.Regex.Split(SQLNachVerbindung, @"^\s*#\s*$", System.Text.RegularExpressions.RegexOptions.Multiline);
                    foreach (string strSQL in strSQLs)
                    {
                        if (!this.m_DB.SQLAktion(strSQL))
                        {
                            if (this.m_Log != null)
                                this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.fehler, string.Format("Fehler beim Ausführen des SQLs! SQL:\r\n\r\n{0}\r\n", strSQL));
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (this.m_Log != null)
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.fehler, string.Format("Beim Verbinden mit der Datenquelle {0} ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n{1}\r\n", DatenQuellenName, ex.ToString()));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs m_SQLs on m_DBPara inside one transaction. Blank entries are skipped. The first
        /// failing statement is logged, rolls back everything run so far and returns false, and the
        /// statements after it are never sent. An empty list commits an empty transaction and
        /// returns true.
        /// </summary>
        private bool SQLsAufParaAusfuehren()
        {
            this.m_DBPara.TransaktionBeginnen();

            foreach (string sql in this.m_SQLs)
            {
                if (string.IsNullOrWhiteSpace(sql))
                    continue;

                if (!this.m_DBPara.SQLAktion(sql))
                {
                    if (this.m_Log != null)
                        this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql));

                    // Ausführung abbrechen
                    this.m_DBPara.TransaktionAbbrechen();

                    return false;
                }
            }

            this.m_DBPara.TransaktionBeenden();

            return true;
        }

        /// <summary>
        /// Same transactional loop as SQLsAufParaAusfuehren, but against the data-source connection
        /// m_DB. ErmittleIntervalle uses it for its statements.
        /// </summary>
        private bool SQLsAufDBAusfuehren()
        {
            this.m_DB.TransaktionBeginnen();

            foreach (string sql in this.m_SQLs)
            {
                if (string.IsNullOrWhiteSpace(sql))
                    continue;

                if (!this.m_DB.SQLAktion(sql))
                {
                    if (this.m_Log != null)
                        this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql));

                    // Ausführung abbrechen
                    this.m_DB.TransaktionAbbrechen();

                    return false;
                }
            }

            this.m_DB.TransaktionBeenden();

            return true;
        }

        /// <summary>
        /// Runs a single statement in its own transaction on the given connection, and rolls back
        /// and logs it on failure.
        /// </summary>
        private bool SQLAusfuehren(string sql, SYVELIO.DB db)
        {
            db.TransaktionBeginnen();

            if (!db.SQLAktion(sql))
            {
                if (this.m_Log != null)
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql));

                // Ausführung abbrechen
                db.TransaktionAbbrechen();

                return false;
            }

            db.TransaktionBeenden();

            return true;
        }

        /// <summary>
        /// Transactional loop over a caller-supplied list instead of m_SQLs: blank entries are
        /// skipped, and the first failure rolls back and returns false.
        /// </summary>
        private bool SQLsAusfuehren(List<string> sqls, SYVELIO.DB db)
        {
            db.TransaktionBeginnen();

            foreach (string sql in sqls)
            {
                if (string.IsNullOrWhiteSpace(sql))
                    continue;

                if (!db.SQLAktion(sql))
                {
                    if (this.m_Log != null)
                        this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql));

                    // Ausführung abbrechen
                    db.TransaktionAbbrechen();

                    return false;
                }
            }

            db.TransaktionBeenden();

            return true;
        }

        /// <summary>
        /// Array variant of the list overload, with the same skip, rollback and return rules.
        /// </summary>
        private bool SQLsAusfuehren(string[] sqls, SYVELIO.DB db)
        {
            db.TransaktionBeginnen();

            foreach (string sql in sqls)
            {
                if (string.IsNullOrWhiteSpace(sql))
                    continue;

                if (!db.SQLAktion(sql))
                {
                    if (this.m_Log != null)
                        this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql));

                    // Ausführung abbrechen
                    db.TransaktionAbbrechen();

                    return false;
                }
            }

            db.TransaktionBeenden();

            return true;
        }

        /// <summary>
        /// Closes m_DB, m_DBPara and then the log, each only if it is set. The log is closed last
        /// so that the entries written before it still go into the log.
        /// </summary>
        private bool VerbindungenSchliessen()
        {
            // The notice is written only while no earlier call has set
            // m_fgVerbindungenGeschlossen.
            if (!this.m_fgVerbindungenGeschlossen)
                if (this.m_Log != null)
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.information, string.Format("        \t  Verbindungen werden geschlossen."));

            try
            {
                if (this.m_DB != null)
                {
                    this.m_fgVerbindungenGeschlossen = true;
                    this.m_DB.Schliessen();
                }

                if (this.m_DBPara != null)
                {
                    this.m_fgVerbindungenGeschlossen = true;
                    this.m_DBPara.Schliessen();
                }

                if (this.m_Log != null)
                {
                    this.m_fgVerbindungenGeschlossen = true;
                    this.m_Log.Schliessen();
                }
            }
            catch (Exception ex)
            {
                if (this.m_Log != null)
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.fehler, string.Format("      \t  Ausbahme:\r\n\r\n{0}\r\n", ex.ToString()));
                // Resetting the flag lets a later call write the closing notice again.
                this.m_fgVerbindungenGeschlossen = false;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stores the setup form's position through the main form's customer parameter connection
        /// before closing the form, then drops the reference. A second call finds the field null,
        /// the resulting exception is caught, and the method returns false.
        /// </summary>
        private bool FormSchliessen()
        {
            try
            {
                syneVo.DiensteAllgemein.FormPositionSchreiben(this.m_FormIHEinrichten, this.m_FormHaupt.m_DBParaKunde);

                this.m_FormIHEinrichten.Close();
                this.m_FormIHEinrichten = null;
            }
            catch (Exception ex)
            {
                if (this.m_Log != null)
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.fehler, string.Format("Beim Schliessen der Form ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n{0}\r\n", ex.ToString()));
                return false;
            }

            return true;
        }

        /// <summary>
        /// The order of steps matters: the form is closed while the connection used for its
        /// position may still be open, then connections and log are closed. Any failure sets
        /// m_fgZeigeLog so that OeffneLog shows the file.
        /// </summary>
        private void Beenden()
        {
            if (!this.FormSchliessen())
            {
                if (this.m_Log != null)
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.fehler, string.Format("      \t  Beim Schliessen der Form ist ein Fehler aufgetreten!"));
                this.m_fgZeigeLog = true;
            }

            if (!this.VerbindungenSchliessen())
            {
                if (this.m_Log != null)
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.fehler, string.Format("      \t  Beim Schliessen der Form ist ein Fehler aufgetreten!"));
                this.m_fgZeigeLog = true;
            }

            this.OeffneLog();
        }

        /// <summary>
        /// Closes the log so that its file can be opened, then starts Notepad on it.
        /// m_fgLogAngezeigt limits this to one window per instance, even if the method is called
        /// again.
        /// </summary>
        private void OeffneLog()
        {
            if (this.m_Log != null)
            {
                this.m_Log.Schliessen();
                if (this.m_fgZeigeLog && !this.m_fgLogAngezeigt)
                {
                    this.m_fgLogAngezeigt = true;
                    System.Diagnostics.Process.Start("notepad.exe", this.m_Log.m_LogDateiPfad);
                }
            }
        }

        // Maskiert Hochkommas für SQL-Zeichenkettenliterale
        private static string SQLText(string Wert)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal; for
            // example a'b becomes a''b. Null becomes an empty string.
            return Wert == null ? "" : Wert.Replace("'", "''");
        }
    }
}
