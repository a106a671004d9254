/*
 * Checks one selected data source for sewer sections (Haltungen) that have more than one
 * inspection on the same date, and writes the findings to a timestamped log file in the temp
 * folder. Ausfuehren drives the run. It requires write mode and exactly one selected grid row,
 * connects to the parameter database (a Jet .mdb file), and reads the chosen source's provider and
 * connection template from it. It then connects to that source and runs one reporting query. The
 * two connections and the log are shared fields, and every exit after the first connection attempt
 * calls VerbindungenSchliessen and then OeffneLog. Errors and findings set m_fgZeigeLog, which
 * decides whether the log opens in Notepad.
 */
using syneVo;
using DBFactory = syneVo.DBFactory;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using SYVELIO;
using StringVerschluesselung;
using System.Configuration;

namespace QuataNia
{
    public class IBEDatenAnalyse
    {
        /// <summary>
        /// Set in the constructor when either of two fixed marker files exists; not read anywhere
        /// else in this class.
        /// </summary>
        bool m_fgSYVELIO;
        FormHaupt    m_FormHaupt;
        Log          m_Log;
        string       m_LogDatei;
        bool         m_fgZeigeLog;
        bool         m_fgLogAngezeigt;
        /// <summary>
        /// Connection to the parameter database; it is created here, and cvUDVVerbinden opens it
        /// before DatenQuelleVerbinden queries it.
        /// </summary>
        DB           m_cvUDVDB       = new DB();
        /// <summary>
        /// Connection to the selected data source; it stays null until DatenQuelleVerbinden
        /// succeeds, hence the null-conditional close in VerbindungenSchliessen.
        /// </summary>
        DBFactory    m_DB;
        string       m_JetProvider   = "";
        string       m_ParameterPfad;
        string       m_cvUDVPfad;
        string       m_cvUDVVerbStr;
        string       m_DatenQuellenName = "";
        /// <summary>
        /// Statement list executed by the parameterless SQLsAusfuehren; nothing in this class adds
        /// entries, so that call would only open and commit an empty transaction.
        /// </summary>
        List<string> m_SQLs;



        public IBEDatenAnalyse(FormHaupt FormHauptEin)
        {
            m_fgSYVELIO = false;
            if (File.Exists(@"X:\CyraRia\_Verwaltung\[-CyraRia Identifikation SYVELIO-].txt") || File.Exists(@"X:\SYVELIO Systemhaus\CyraRia\Verwaltung\[-CyraRia Identifikation SYVELIO-].txt"))
                m_fgSYVELIO = true;

            // Month, day and time parts are padded to two digits (9 becomes 09), so log files for
            // separate runs sort by name in time order and only collide within the same second.
            m_LogDatei       = Path.Combine(Path.GetTempPath(), string.Format("IBEDatenAnalyse_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
            m_Log            = new Log(m_LogDatei, Log.Stufe.Info);
            m_fgZeigeLog     = false;
            m_fgLogAngezeigt = false;

            m_FormHaupt      = FormHauptEin;

            // Fills m_JetProvider, which is used both for the parameter database string and to
            // replace the ^JetProvider placeholder in OleDb templates.
            OleDbDienste.GibJetOleDbProvider(out m_JetProvider);

            m_cvUDVPfad      = FormHauptEin.m_MDBParaPfad;
            m_SQLs           = new List<string>();
        }

        public bool Ausfuehren()
        {
            // Leaving non-write mode returns true, so callers cannot tell this refusal from a
            // successful run.
            if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
            {
                MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return true;
            }

            var SelectedRows = m_FormHaupt.m_DataGrid.SelectedRows;
            // Only one row is allowed because its Name cell selects the single source to connect
            // to.
            if (SelectedRows.Count != 1)
            {
                MeldungsFenster.Zeigen($"Bitte wählen Sie genau eine Datenquelle!");
                return false;
            }

            var index = Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Name", true);
            if (index == -1)
            {
                MeldungsFenster.Zeigen($"kann Spalte 'Name' nicht finden!");
                return false;
            }
            
            // The trimmed Name value is the key later looked up in T_Daten_Quellen.
            m_DatenQuellenName = SelectedRows[0].Cells[index].Value.ToString().Trim();

            m_Log?.Eintrag(Log.Wichtigkeit.Info, $"  ------\t--------------------");
            m_Log?.Eintrag(Log.Wichtigkeit.Info, $"  START:\t- IBE DATENANALYSE -");

            // The order matters: the source's connection data lives in the parameter database, so
            // that database must be connected before DatenQuelleVerbinden runs.
            if (!cvUDVVerbinden())
            {
                m_Log?.Eintrag(Log.Wichtigkeit.Fehler, $"Verbindung zur cvUDV fehlgeschlagen!");
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }

            if (!DatenQuelleVerbinden(m_DatenQuellenName))
            {
                m_Log?.Eintrag(Log.Wichtigkeit.Fehler, $"Es konnte keine Verbindung mit der Datenquelle hergestellt werden! Datenquelle: {m_DatenQuellenName}");
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }

            if (!ProtokollMehrereHaltungsinspektionen())
            {
                m_Log?.Eintrag(Log.Wichtigkeit.Fehler, $"Die Haltungsinspektionen konnten nicht gelesene werden: {m_DatenQuellenName}");
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }

            m_Log?.Eintrag(Log.Wichtigkeit.Info, $"  ENDE: \t- IBE DATENANALYSE -");
            m_Log?.Eintrag(Log.Wichtigkeit.Info, $"  ------\t--------------------");

            // On success the log is closed first and then opened in Notepad only if duplicates
            // were logged; the grid is reloaded afterwards.
            VerbindungenSchliessen();
            OeffneLog();
            m_FormHaupt.cmTabelleNeuLaden(null, null);
            return true;
        }

        /// <summary>
        /// Returns false only when the query itself fails; an empty result and a result with rows
        /// both count as success, and only rows cause the log to be shown.
        /// </summary>
        bool ProtokollMehrereHaltungsinspektionen()
        {
            // V_INSP joins each inspection to its section by number, V_ANZAHL counts inspections
            // per section number and date, and the outer select keeps counts above 1. Example:
            // three inspections of one section dated on the same day produce one row with ANZAHL
            // 3, and DAT holds the date formatted as DD.MM.YYYY for the log.
            var sql = $@"
WITH V_INSP AS
(
SELECT
  h.NUMMER,
  hi.FK_HI,
  hi.HI104 AS DATUM,
  hi.PK_HI,
  ROW_NUMBER() OVER (PARTITION BY hi.FK_HI, hi.HI104 ORDER BY hi.PK_HI DESC) AS RN
FROM
  T_IBE_M_HI hi
  JOIN T_IBE_M_HG hg ON hg.PK_HG = hi.FK_HI
  JOIN T_RennoLix_Haltungen h ON h.NUMMER = hg.HG001
ORDER BY
  h.NUMMER,
  hi.HI104,
  hi.PK_HI DESC
),

V_ANZAHL AS
(
SELECT
  NUMMER,
  DATUM,
  COUNT(*) AS ANZAHL
FROM
  V_INSP
GROUP BY
  NUMMER,
  DATUM
ORDER BY
  3 DESC
)

SELECT
  NUMMER,
  DATUM,
  TO_CHAR(DATUM, 'DD.MM.YYYY') AS DAT,
  ANZAHL
FROM
  V_ANZAHL
WHERE
  ANZAHL > 1
ORDER BY
  NUMMER,
  DATUM
";


            if (!m_DB.SQLAbfrage(sql))
            {
                m_Log?.Eintrag(Log.Wichtigkeit.Fehler, $"      \t  SQL fehlgeschlagen:\r\n\r\n{sql}\r\n");

                // The reader is closed on each path so the shared connection can be used or closed
                // afterwards.
                if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                    m_DB.Reader.Close();

                m_fgZeigeLog = true;
                return false;
            }

            if (!m_DB.Reader.HasRows)
            {
                m_Log?.Eintrag(Log.Wichtigkeit.Warnung, $"        \t  SQL liefert keine Werte:\r\n\r\n{sql}\r\n");
                if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                    m_DB.Reader.Close();

                return true;
            }

            // Any returned row is a finding, so the log is marked for display before the rows are
            // written.
            m_fgZeigeLog = true;

            m_Log?.Eintrag(Log.Wichtigkeit.Info, $"  ------\t---------------------------------------");
            m_Log?.Eintrag(Log.Wichtigkeit.Info, $"  START:\t- MEHRFACHE INSPEKTIONSDATEN AUSGEBEN -");
            m_Log?.Eintrag(Log.Wichtigkeit.Info, $"        \t  Haltung\tDatum:      Anzahl");

            // Each row becomes one tab-separated log line with section number, formatted date and
            // count.
            while (m_DB.Reader.Read())
            {
                var haltung = m_DB.Reader["NUMMER"].ToString().Trim();
                var dat = m_DB.Reader["DAT"].ToString().Trim();
                var anzahl = m_DB.Reader["ANZAHL"].ToString().Trim();

                m_Log?.Eintrag(Log.Wichtigkeit.Info, $"        \t  {haltung}\t{dat}: {anzahl}");
            }

            if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                m_DB.Reader.Close();
            m_Log?.Eintrag(Log.Wichtigkeit.Info, $"  ENDE: \t- MEHRFACHE INSPEKTIONSDATEN AUSGEBEN -");
            m_Log?.Eintrag(Log.Wichtigkeit.Info, $"  ------\t---------------------------------------");

            return true;
        }

        /// <summary>
        /// Methode zum Verbinden mit der cvUDV
        /// </summary>
        private bool cvUDVVerbinden()
        {
            m_Log?.Eintrag(Log.Wichtigkeit.Info,  "  ------\t-------------------");
            m_Log?.Eintrag(Log.Wichtigkeit.Info,  "  START:\t- CVUDV VERBINDEN -");

            // Reset before the attempt so a failed lookup leaves no connection string from an
            // earlier call.
            m_cvUDVVerbStr = string.Empty;
            try
            {

                m_cvUDVVerbStr = GibVerbindungsString();
            }
            catch (Exception ex)
            {
                m_Log?.Eintrag(Log.Wichtigkeit.Fehler, $"      \t  Verbindungsstring konnte nicht ermittelt werden! Ausnahme:\r\n\r\n{ex.Message}\r\n");
                m_fgZeigeLog = true;
                return false;
            }

            // Failure is logged and flagged for display; the caller then closes the connections
            // and shows the log.
            if (!m_cvUDVDB.Verbinden(m_cvUDVVerbStr))
            {
                m_Log?.Eintrag(Log.Wichtigkeit.Fehler, $"      \t  Verbindung mit cvUDV.mdb fehlgeschlagen!");
                m_fgZeigeLog = true;
                return false;
            }

            m_Log?.Eintrag(Log.Wichtigkeit.Info,  "  ENDE: \t- CVUDV VERBINDEN -");
            m_Log?.Eintrag(Log.Wichtigkeit.Info,  "  ------\t-------------------");

            return true;
        }

        /// <summary>
        /// Methode zum Ermitteln des VerbindungsStrings
        /// </summary>
        private string GibVerbindungsString()
        {
            try
            {
                // The database password comes from the PasswortParameterMdb app setting of this
                // assembly's config file and is decrypted before it is inserted into the Jet
                // connection string.
                var strWiederHerstellungsKennwort = StringVerschluesselung.TripleDes.Decrypt(ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location).AppSettings.Settings["PasswortParameterMdb"].Value);
                return $"{m_JetProvider};Data Source={m_cvUDVPfad};Persist Security Info=False;Jet OLEDB:Database Password={strWiederHerstellungsKennwort}";
            }
            catch (NullReferenceException)
            {
                m_Log?.Eintrag(Log.Wichtigkeit.Fehler, $"      \t  DB Rechtesetzen wird beendet. \r\nGibt es in der app.config einen Eintrag \"PasswortParameterMdb\"?");
                // A missing setting surfaces as a NullReferenceException; it is logged with a hint
                // and rethrown so cvUDVVerbinden reports the failure.
                throw;
            }
        }

        /// <summary>
        /// Reads the provider and source row from the parameter database, fills the ^ placeholders
        /// of the connection template, opens m_DB, and then runs the source's optional setup
        /// statements. Any exception is logged and turned into false.
        /// </summary>
        bool DatenQuelleVerbinden(string DatenQuellenName)
        {
            string DatenbankTyp   = "";
            string VerbindungsStr = "";
            string DbMs           = "";
            string DatenQuelle    = "";
            string Anmeldename    = "";
            string Kennwort       = "";
            string SQLNachVerbind = "";

            try
            {
                #region Parameter Provider holen

                // Single quotes in the name are doubled so the name can be embedded as a SQL
                // string literal.
                var sql = $@"SELECT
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
                                        AND q.Name = '{DatenQuellenName.Replace("'", "''")}'";

                if (!m_cvUDVDB.SQLAbfrage(sql))
                    return false;

                // Only the first matching row is used; if none matches, all values stay empty and
                // the connection attempt below works with empty strings.
                if (m_cvUDVDB.Reader.Read())
                {
                    DatenbankTyp   = m_cvUDVDB.Reader["Provider"].ToString();
                    VerbindungsStr = m_cvUDVDB.Reader["VerbindungsString"].ToString();
                    DbMs           = m_cvUDVDB.Reader["DBMS"].ToString();
                    DatenQuelle    = m_cvUDVDB.Reader["DatenQuelle"].ToString();
                    Anmeldename    = m_cvUDVDB.Reader["Anmeldename"].ToString();
                    Kennwort       = m_cvUDVDB.Reader["Kennwort"].ToString();
                    SQLNachVerbind = m_cvUDVDB.Reader["SQLNachVerbindung"].ToString();

                    // For OleDb providers the template may contain ^JetProvider, which is replaced
                    // with the provider found on this machine.
                    if (System.Text.RegularExpressions.Regex.IsMatch(DatenbankTyp, @"^System\.Data\.OleDb", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                    {
                        VerbindungsStr = VerbindungsStr.Replace("^JetProvider", m_JetProvider);
                    }
                }
                m_cvUDVDB.Reader.Close();

                // A Jet file given without a folder is taken to lie next to the parameter
                // database, e.g. daten.mdb with the parameter file C:\p\cvUDV.mdb becomes
                // C:\p\daten.mdb.
                if (( DbMs == "Jet") && (Path.GetDirectoryName(DatenQuelle) == ""))
                    DatenQuelle = Path.GetDirectoryName(m_cvUDVPfad) + "\\" + DatenQuelle;

                // An empty password falls back to Admin before it replaces ^Kennwort.
                if (Kennwort == "")
                    Kennwort = "Admin";
                #endregion

                #region VerbindungsString auswerten

                VerbindungsStr = VerbindungsStr.Replace("^Datenquelle", DatenQuelle);
                VerbindungsStr = VerbindungsStr.Replace("^Anmeldename", Anmeldename);
                VerbindungsStr = VerbindungsStr.Replace("^Kennwort", Kennwort);
                // When the source is the parameter database itself (name compared
                // case-insensitively), its existing connection string replaces the template.
                if (DatenQuellenName.ToUpper() == "CVUDV")
                    VerbindungsStr = m_cvUDVDB.VerbindungsString;

                #endregion

                #region  Datenbankverbindung aufbauen

                m_DB = new DBFactory();
                if (!m_DB.Verbinden(DatenbankTyp, VerbindungsStr))
                {
                    m_Log?.Eintrag(Log.Wichtigkeit.Fehler, $"Verbindung mit Datenquelle {DatenQuellenName} konnte nicht hergestellt werden");
                    m_fgZeigeLog = true;
                    return false;
                }
                #endregion

                #region SQL nach Verbindung ausführen

                if (!string.IsNullOrEmpty(SQLNachVerbind.Trim()))
                {
                    // Setup SQL is split at lines that hold only a # (surrounding whitespace
                    // allowed); for example, "A\n#\nB" runs A and then B, and the first failing
                    // statement stops the connection with false.
                    foreach (var sql_ in System.Text.RegularExpressions.Regex.Split(SQLNachVerbind, @"^\s*#\s*$", System.Text.RegularExpressions.RegexOptions.Multiline))
                    {
                        if (!m_DB.SQLAktion(sql_))
                        {
                            m_Log?.Eintrag(Log.Wichtigkeit.Fehler, $"Fehler beim Ausführen des SQLs! SQL:\r\n\r\n{sql_}\r\n");
                            m_fgZeigeLog = true;
                            return false;
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                m_Log?.Eintrag(Log.Wichtigkeit.Fehler, $"Beim Verbinden mit der Datenquelle {DatenQuellenName} ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n{ex.ToString()}\r\n");
                m_fgZeigeLog = true;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs m_SQLs in one transaction on m_DB, skipping blank entries; the first failure is
        /// logged and rolls back the whole batch.
        /// </summary>
        bool SQLsAusfuehren()
        {
            m_DB.TransaktionBeginnen();

            foreach (var sql in m_SQLs)
            {
                if (string.IsNullOrWhiteSpace(sql))
                    continue;

                if (!m_DB.SQLAktion(sql))
                {
                    m_Log?.Eintrag(Log.Wichtigkeit.Fehler, $"      \t  SQL fehlgeschlagen:\r\n\r\n{sql}\r\n");
                    m_DB.TransaktionAbbrechen();
                    return false;
                }
            }

            m_DB.TransaktionBeenden();
            return true;
        }

        /// <summary>
        /// Runs one statement in its own transaction on the given connection, rolling back and
        /// logging it on failure.
        /// </summary>
        bool SQLAusfuehren(string sql, DB db)
        {
            db.TransaktionBeginnen();

            if (!db.SQLAktion(sql))
            {
                m_Log?.Eintrag(Log.Wichtigkeit.Fehler, $"      \t  SQL fehlgeschlagen:\r\n\r\n{sql}\r\n");
                db.TransaktionAbbrechen();
                return false;
            }

            db.TransaktionBeenden();
            return true;
        }

        /// <summary>
        /// Same all-or-nothing batch behaviour as the parameterless overload, but on a
        /// caller-supplied list and connection.
        /// </summary>
        bool SQLsAusfuehren(List<string> sqls, DB db)
        {
            db.TransaktionBeginnen();

            foreach (var sql in sqls)
            {
                if (string.IsNullOrWhiteSpace(sql))
                    continue;

                if (!db.SQLAktion(sql))
                {
                    m_Log?.Eintrag(Log.Wichtigkeit.Fehler, $"      \t  SQL fehlgeschlagen:\r\n\r\n{sql}\r\n");
                    db.TransaktionAbbrechen();
                    return false;
                }
            }

            db.TransaktionBeenden();
            return true;
        }

        /// <summary>
        /// Null-conditional calls let this run even when m_DB was never created because the run
        /// stopped earlier.
        /// </summary>
        void VerbindungenSchliessen()
        {
            m_DB?.Schliessen();
            m_cvUDVDB?.Schliessen();
            m_Log?.Schliessen();
        }

        void OeffneLog()
        {
            if (m_Log != null)
            {
                // The log is closed before Notepad opens it so that all entries have been written
                // to the file.
                m_Log.Schliessen();

                // m_fgLogAngezeigt limits this to one Notepad window per instance, even if
                // OeffneLog is called again.
                if (m_fgZeigeLog && !m_fgLogAngezeigt)
                {
                    m_fgLogAngezeigt = true;
                    System.Diagnostics.Process.Start("notepad.exe", m_Log.m_LogDateiPfad);
                }
            }
        }
    }
}
