/*
 * Grants database rights on demand for the rows of T_Vwg_DBRechte whose Ids the caller passes in.
 * Ausfuehren runs Init, which builds the connection string for the parameter Access database and
 * opens m_DBPara on it, and then RechteSetzen. For each matching row, RechteSetzen connects m_DB
 * to the row's named data source through UDVDatenQuelleVerbinden, runs the row's '#'-separated SQL
 * statements, and then has LogSchreiben store that row's own log file in the row's Log column.
 * m_VerbStr, m_DB, m_DatenQuellenName and the per-row log fields are shared state between these
 * methods, so Init must run before RechteSetzen. At the end, the connections are closed and the
 * main log opens in Notepad if anything set m_fgZeigeLog.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;


namespace QuataNia {

  public class DBRechteManuell {

    private SYVELIO.Log m_Log;
    /// <summary>
    /// Path of the main log; OeffneLog hands it to Notepad even after m_Log has been closed and set
    /// to null.
    /// </summary>
    private string m_LogDatei;
    private bool m_fgZeigeLog;
    /// <summary>
    /// Guards OeffneLog so that one instance shows the log at most once, while m_fgZeigeLog is set
    /// by every logged error and by an empty result.
    /// </summary>
    private bool m_fgLogAngezeigt;
    /// <summary>
    /// Per-row log, recreated for each row of T_Vwg_DBRechte; LogSchreiben reads its file back
    /// through m_RechteLogDatei.
    /// </summary>
    private SYVELIO.Log m_RechteLog;
    private string m_RechteLogDatei;
    /// <summary>
    /// Filled by the constructor; used as the provider part of the parameter database connection
    /// string and substituted for the "^JetProvider" placeholder in OleDb templates.
    /// </summary>
    private string m_JetProvider = "";
    private string m_MDBParaPfad;
    private SYVELIO.DBFactory m_DB;
    private SYVELIO.DB m_DBPara;
    private string m_VerbStr;
    private bool m_fgSYVELIO;
    /// <summary>
    /// Name of the data source that m_DB is currently connected to, compared case-insensitively so
    /// an unchanged source is not reconnected; "" means no current connection.
    /// </summary>
    private string m_DatenQuellenName = "";
    private string m_SubSQLAlias = "";
    private List<string> m_Ids;
    /// <summary>
    /// When false, an Oracle connection string without its own Pooling setting gets Pooling=False
    /// appended.
    /// </summary>
    private bool m_fgOraPooling;


    #region Construction
    /// <summary>
    /// Only prepares the logs and database objects; nothing connects until Ausfuehren calls Init.
    /// The Ids stay strings and are parsed when the query is built.
    /// </summary>
    public DBRechteManuell(string MDBParaPfad, List<string> Ids) {

      // Den Jet-Provider abfragen:
      SYVELIO.OleDbDienste.GibJetOleDbProvider(out m_JetProvider);

      m_MDBParaPfad = MDBParaPfad;
      m_Ids = Ids;

      // Das Protokoll für diese Routine anlegen:
      m_LogDatei = Path.Combine(Path.GetTempPath(), string.Format("DBRechteManuell_LOG_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
      m_Log = new SYVELIO.Log(m_LogDatei, SYVELIO.Log.Stufe.Mittel);

      // Ein DBFactory-Objekt erstellen:
      m_DB = new SYVELIO.DBFactory();

      // Ein DB-Objekt für die Datenbankparamater erstellen:
      m_DBPara = new SYVELIO.DB();
    }


    /// <summary>
    /// Every object in VerbindungenSchliessen is set to null after closing, so repeated calls, such
    /// as one from the finalizer, close nothing twice.
    /// </summary>
    public void Dispose() {

      // Die Verbindungen schließen und die Objekte auflösen:
      VerbindungenSchliessen();
    }


    ~DBRechteManuell() {
      Dispose();
    }
    #endregion


    // Die Prozedur, die aufgerufen wird:
    public bool Ausfuehren() {

      // Die Zeitmessung beginnen:
      Stopwatch sT = new Stopwatch();
      sT.Start();

      // INIT:
      if(!Init()) {
        VerbindungenSchliessen();
        OeffneLog();
        return false;
      }

      // RECHTE SETZEN:
      if(!RechteSetzen()) {
        VerbindungenSchliessen();
        OeffneLog();
        return false;
      }

      // Die Zeitmessung abschließen:
      sT.Stop();
      // Logged before VerbindungenSchliessen, which sets m_Log to null. For example, 1234 ms is
      // written as "1.2" seconds.
      if(m_Log != null) {
        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("        \t  Dauer: {0:0.0} Sekunden", (double) sT.ElapsedMilliseconds / 1000.0));
      }

      VerbindungenSchliessen();
      OeffneLog();
      return true;
    }


    #region INIT
    /// <summary>
    /// On success, m_VerbStr is set and m_DBPara stays open, because RechteSetzen reads its rows
    /// through m_DBPara.Reader.
    /// </summary>
    private bool Init() {

      if(m_Log != null) {
        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("  ------\t--------"));
      }
      if(m_Log != null) {
        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("  START:\t- INIT -"));
      }

      // Den Verbindungsstring für die cvUDV.mdb ermitteln:
      m_VerbStr = string.Empty;
      try {
        // GibVerbindungsString may rethrow; the exception is logged here and Init returns false.
        m_VerbStr = GibVerbindungsString();
      }
      catch(Exception ex) {
        if(m_Log != null) {
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Verbindungsstring konnte nicht ermittelt werden! Ausnahme:\r\n\r\n{0}\r\n", ex.Message.ToString()));
        }
        m_fgZeigeLog = true;
        return false;
      }

      // Verbinden:
      if(!m_DBPara.Verbinden(m_VerbStr)) {
        if(m_Log != null) {
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Verbindung mit cvUDV.mdb fehlgeschlagen!"));
        }
        m_fgZeigeLog = true;
        return false;
      }

      if(m_Log != null) {
        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("  ENDE: \t- INIT -"));
      }
      if(m_Log != null) {
        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("  ------\t--------"));
      }

      return true;
    }


    /// <summary>
    /// Reads the encrypted PasswortParameterMdb setting from the executing assembly's
    /// configuration, decrypts it with TripleDes, and inserts it with the Jet provider and
    /// m_MDBParaPfad into an OLE DB connection string.
    /// </summary>
    private string GibVerbindungsString() {

      // Den Verbindungsstring für die cvUDV.mdb ermitteln:
      try {
        string Passwort = StringVerschluesselung.TripleDes.Decrypt(System.Configuration.ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location).AppSettings.Settings["PasswortParameterMdb"].Value);
        string ConnectionString = string.Format("{0};Data Source={1};Persist Security Info=False;Jet OLEDB:Database Password={2}", m_JetProvider, m_MDBParaPfad, Passwort);
        return ConnectionString;
      }
      catch(NullReferenceException) {
        if(m_Log != null) {
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  DB Rechtesetzen wird beendet. \r\nGibt es in der app.config einen Eintrag \"PasswortParameterMdb\"?"));
        }
        throw; // Ausnahme weiterreichen, damit der aufrufende Prozess den Fehler sieht
      }
    }


    /// <summary>
    /// Closes the main log first and then both database objects, nulling each one. The double
    /// GC.Collect around WaitForPendingFinalizers makes pending finalizers run before the method
    /// returns. It always returns true.
    /// </summary>
    private bool VerbindungenSchliessen() {

      //Die Log-Datei schließen:
      if(m_Log != null) {
        m_Log.Schliessen();
        m_Log = null;
      }

      // Die Verbindungen schließen und die Objekte auflösen:
      if(m_DB != null) {
        m_DB.Schliessen();
        m_DB = null;
      }
      if(m_DBPara != null) {
        m_DBPara.Schliessen();
        m_DBPara = null;
      }

      GC.Collect();
      GC.WaitForPendingFinalizers();
      GC.Collect();

      return true;
    }
    #endregion


    #region UDVDatenQuelleVerbinden
    /// <summary>
    /// Each call opens its own short-lived connection DBTemp to the parameter database, which is
    /// closed again on every return path. If the resolved name matches m_DatenQuellenName, the
    /// existing m_DB is kept. Otherwise the provider template and credentials are read, the
    /// placeholders are filled in, and a new DBFactory is connected.
    /// </summary>
    private bool UDVDatenQuelleVerbinden(string DatenQuellenName, bool fgOraPooling) {

      // Verbinden:
      SYVELIO.DB DBTemp = new SYVELIO.DB();
      if(!DBTemp.Verbinden(m_VerbStr)) {
        if(m_Log != null) {
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Verbindung mit cvUDV.mdb fehlgeschlagen!"));
        }
        m_fgZeigeLog = true;
        return false;
      }

      // Ggf. zum _SYVELIO-Pendant umschwenken:
      string SQL;
      // When one of these marker files exists, the "<Name>_SYVELIO" data source is used instead, but
      // only if a row with that name exists.
      if(File.Exists(@"X:\CyraRia\_Verwaltung\[-CyraRia Identifikation SYVELIO-].txt") || File.Exists(@"X:\SYVELIO Systemhaus\CyraRia\Verwaltung\[-CyraRia Identifikation SYVELIO-].txt")) {
        // Quotes are doubled so the name stays a single SQL string literal.
        SQL = String.Format("SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'", (DatenQuellenName + "_SYVELIO").Replace("'", "''"));
        if(DBTemp.SQLAbfrage(SQL) && DBTemp.Reader.Read()) {
          DatenQuellenName += "_SYVELIO";
        }
      }

      // A match means m_DB already serves this source, so nothing is reconnected.
      if(String.Compare(m_DatenQuellenName, DatenQuellenName, true) == 0) {
        if(DBTemp != null) {
          DBTemp.Schliessen();
        }
        return true;
      }

      // Ggf Alte Verbindung zur Datenquelle  schliessen:
      m_DB.Schliessen();

      // Die Parameter bekommen:
      string DBMS = "";
      string Provider = "";
      string VerbStr = "";
      string Datenquelle = "";
      string Anmeldename = "";
      string Kennwort = "";
      try {
        // Only the first joined row is used. If no row matches, every value stays empty and the
        // later connection attempt uses empty strings.
        SQL = String.Format("SELECT p.Provider, p.VerbindungsString, p.DBMS, q.Datenquelle, q.Anmeldename, q.Kennwort FROM T_Daten_Provider p, T_Daten_Quellen q WHERE p.Name = q.Provider AND q.Name = '{0}'", DatenQuellenName.Replace("'", "''"));
        if(!DBTemp.SQLAbfrage(SQL)) {
          if(DBTemp != null) {
            DBTemp.Schliessen();
          }
          return false;
        }
        OleDbDataReader DBReaderTemp = DBTemp.Reader;
        if(DBReaderTemp.Read()) {
          Provider = DBReaderTemp["Provider"].ToString();
          VerbStr = DBReaderTemp["VerbindungsString"].ToString();
          DBMS = DBReaderTemp["DBMS"].ToString();
          Datenquelle = DBReaderTemp["DatenQuelle"].ToString();
          Anmeldename = DBReaderTemp["Anmeldename"].ToString();
          Kennwort = DBReaderTemp["Kennwort"].ToString();

          // Den Provider ersetzen:
          if(Regex.IsMatch(Provider, @"^System\.Data\.OleDb", RegexOptions.IgnoreCase)) {
            VerbStr = VerbStr.Replace("^JetProvider", m_JetProvider);
          }
        }
        DBReaderTemp.Close();

        // Den Pfad der Access-Quelle anpassen:
        m_SubSQLAlias = "";
        // Relative Jet paths are resolved against the folder of the parameter database. With
        // m_MDBParaPfad C:\P\cvUDV.mdb, "a.mdb" becomes C:\P\a.mdb and "..\x\a.mdb" becomes
        // C:\x\a.mdb. A leading backslash or any colon leaves the path unchanged.
        if(DBMS == "Jet") {
          if(Path.GetDirectoryName(Datenquelle) == "") {
            Datenquelle = Path.GetDirectoryName(m_MDBParaPfad) + @"\" + Datenquelle;
          }
          else if(!Regex.IsMatch(Datenquelle, @"^\\|:")) {
            Datenquelle = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), Datenquelle));
          }
        }

        // Bei PostgreSQL ein "" Alias anhängen:
        else if(DBMS == "Postgres") {
          m_SubSQLAlias = " as SubSQLAlias ";
        }
        // Bei MS SQL ein "" Alias anhängen:
        else if(DBMS == "SQL Server") {
          m_SubSQLAlias = " as SubSQLAlias ";
        }
        // Bei Oracle einen Connect-Pool einrichten:
        else if(DBMS == "Oracle" && !fgOraPooling && !VerbStr.ToUpper().Contains("POOLING=")) {
          VerbStr = VerbStr.Trim();
          if(VerbStr[VerbStr.Length - 1] == ';') {
            VerbStr += "Pooling=False";
          }
          else {
            VerbStr += ";Pooling=False";
          }
        }

        // Den Login anpassen:
        if(Kennwort == "") {
          Kennwort = "Admin";
        }

        // Protokollieren:
        if(m_Log != null) {
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("      \t  Verbindungsstring: {0}", VerbStr));
        }

        // Den Verbindungsstring anpassen:
        VerbStr = VerbStr.Replace("^Datenquelle", Datenquelle);
        VerbStr = VerbStr.Replace("^Anmeldename", Anmeldename);
        VerbStr = VerbStr.Replace("^Kennwort", Kennwort);

        // Verbinden:
        m_DB = new SYVELIO.DBFactory();
        m_DB.FehlerMeldungAusgeben = false;
        if(!m_DB.Verbinden(Provider, VerbStr)) {
          if(m_Log != null) {
            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("        \t  Verbinden fehlgeschlagen!"));
          }
          if(DBTemp != null) {
            DBTemp.Schliessen();
          }
          return false;
        }
        // The name is stored only after a successful connection, so a failed attempt is retried
        // for the next row.
        m_DatenQuellenName = DatenQuellenName;
      }
      catch(Exception ex) {
        if(m_Log != null) {
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "        \t  Ausgeloeste Ausnahme:\r\n\r\n" + ex.Message + "\r\n");
        }
        if(DBTemp != null) {
          DBTemp.Schliessen();
        }
        return false;
      }

      if(DBTemp != null) {
        DBTemp.Schliessen();
      }
      return true;
    }
    #endregion


    #region RechteSetzen
    /// <summary>
    /// Depends on Init having opened m_DBPara and set m_VerbStr. Returns true even when single
    /// connections or statements fail; those failures are reported only through the logs and
    /// m_fgZeigeLog.
    /// </summary>
    public bool RechteSetzen() {

      // Log:
      if(m_Log != null) {
        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("  ------\t----------------------"));
      }
      if(m_Log != null) {
        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("  START:\t- ALLE RECHTE SETZEN -"));
      }

      // Alle Datensätze der T_Vwg_DBRechte holen:
      string SQL = String.Format("SELECT * FROM T_Vwg_DBRechte WHERE Id IN (");
      // Ids ["5","x","7"] give "WHERE Id IN (5,NULL,7)", since values that don't parse as long
      // become NULL. With an empty list the loop adds nothing, the parenthesis stays open, and the
      // query's failure path is taken.
      for(int i = 0; i < m_Ids.Count; i++) {
        long IdZahl;
        string IdText = long.TryParse(m_Ids[i], out IdZahl) ? IdZahl.ToString() : "NULL";
        if(i < m_Ids.Count - 1) {
          SQL += IdText + ",";
        }
        else {
          SQL += IdText + ")";
        }
      }
      if(!m_DBPara.SQLAbfrage(SQL)) {
        if(m_Log != null) {
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  SQL Abfrage fehlgeschlagen:\r\n\r\n{0}\r\n", SQL));
        }
        m_fgZeigeLog = true;
        return false;
      }

      // No matching rows is logged as a notice and shown to the user, yet still counts as success.
      if(!m_DBPara.Reader.HasRows) {
        if(m_Log != null) {
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mitteilung, String.Format("      \t  SQL Abfrage liefert keine Zeilen:\r\n\r\n{0}\r\n", SQL));
        }
        m_fgZeigeLog = true;
        return true;
      }

      // The m_DBPara reader stays open for the whole loop, while UDVDatenQuelleVerbinden and
      // LogSchreiben use their own separate connections to the same parameter database.
      while(m_DBPara.Reader.Read()) {

        // RechteLog ggf. schliessen
        if(m_RechteLog != null) {
          m_RechteLog.Schliessen();
        }

        // Datei für das Log:
        m_RechteLogDatei = Path.Combine(Path.GetTempPath(), string.Format("DBRechteManuellEinzeln_LOG_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
        m_RechteLog = new SYVELIO.Log(m_RechteLogDatei, SYVELIO.Log.Stufe.Mittel);

        // Log:
        if(m_RechteLog != null) {
          m_RechteLog.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("  ------\t-----------------"));
        }
        if(m_RechteLog != null) {
          m_RechteLog.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("  START:\t- RECHTE SETZEN -"));
        }

        // Die Parameter holen:
        string Id = m_DBPara.Reader["Id"].ToString().Trim();
        string DatenquelleDB = m_DBPara.Reader["Datenquelle"].ToString().Trim();
        string SQLs = m_DBPara.Reader["SQL"].ToString().Trim();

        // Log:
        if(m_RechteLog != null) {
          m_RechteLog.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("      \t  Id: {0}", Id));
        }

        // Auf die Datenbank verbinden:
        if(!UDVDatenQuelleVerbinden(DatenquelleDB, m_fgOraPooling)) {

          if(m_RechteLog != null) {
            m_RechteLog.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Fehler beim Verbinden mit der Datenbank! Datenquelle: {0}", DatenquelleDB));
          }

          // RechteLog schliessen und in die Datenbank schreiben:
          if(m_RechteLog != null) {
            m_RechteLog.Schliessen();
          }
          if(!LogSchreiben(Id)) {
            if(m_Log != null) {
              m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Log konnte nicht geschrieben werden! Id: {0}", Id));
            }
            m_fgZeigeLog = true;
          }
        }
        // Verbunden
        else {

          // Die Datenbank-Rechte setzen:
          string[] arrSQLs = SQLs.Split('#');
          m_DB.FehlerMeldungAusgeben = false;
          foreach(string SQLTemp in arrSQLs) {
            if(!String.IsNullOrWhiteSpace(SQLTemp)) {
              m_DB.TransaktionBeginnen();
              if(!m_DB.SQLAktion(SQLTemp.Trim())) {
                if(m_Log != null) {
                  m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Fehler bei SQL:\r\n\r\n{0}\r\n", SQLTemp));
                }
                if(m_RechteLog != null) {
                  m_RechteLog.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Fehler bei SQL:\r\n\r\n{0}\r\n", SQLTemp));
                }
                m_fgZeigeLog = true;
              }
              m_DB.TransaktionBeenden();
            }
          }

          if(m_RechteLog != null) {
            m_RechteLog.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("  ENDE: \t- RECHTE SETZEN -"));
          }
          if(m_RechteLog != null) {
            m_RechteLog.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("  ------\t-----------------"));
          }

          // RechteLog schliessen und in die Datenbank schreiben:
          if(m_RechteLog != null) {
            m_RechteLog.Schliessen();
          }
          // Closing m_DB and clearing the name after every row makes the next row reconnect, even
          // to the same data source.
          if(m_DB != null) {
            m_DB.Schliessen();
            m_DatenQuellenName = "";
          }
          if(!LogSchreiben(Id)) {
            if(m_Log != null) {
              m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Log konnte nicht geschrieben werden! Id: {0}", Id));
            }
            m_fgZeigeLog = true;
          }
        }
      }

      // Log:
      if(m_Log != null) {
        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("  ENDE: \t- ALLE RECHTE SETZEN -"));
      }
      if(m_Log != null) {
        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, String.Format("  ------\t----------------------"));
      }
      return true;
    }
    #endregion


    // Den Log in die cvUDV.mdb schreiben:
    private bool LogSchreiben(string Id) {

      // Die OLEDB-Log-Datei muss geschlossen sein:
      if(m_RechteLog != null) {
        m_RechteLog.Schliessen();
      }

      // Zur Sicherheit wieder in die cvUDV.mdp:
      SYVELIO.DB DBTemp = new SYVELIO.DB();
      if(!DBTemp.Verbinden(m_VerbStr)) {
        if(m_Log != null) {
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      \t  Verbindung mit cvUDV.mdb fehlgeschlagen!"));
        }
        m_fgZeigeLog = true;
        return false;
      }

      // Den Log lesen:
      StreamReader Stream = new StreamReader(m_RechteLogDatei);
      string Log = Stream.ReadToEnd();
      Stream.Close();
      
      // Den Log schreiben:
      string SQL = String.Format("UPDATE T_Vwg_DBRechte SET Log = '{0}' WHERE Id = {1}", Log.Trim().Replace("'", "''"), Id);
      DBTemp.TransaktionBeginnen();
      if(!DBTemp.SQLAktion(SQL)) {
        DBTemp.TransaktionAbbrechen();
        DBTemp.Schliessen();
        return false;
      }
      DBTemp.TransaktionBeenden();
      DBTemp.Schliessen();

      return true;
    }


    /// <summary>
    /// Closes m_LogDatei's log if it is still open, then opens it in Notepad only when m_fgZeigeLog
    /// is set and it has not been shown yet.
    /// </summary>
    private void OeffneLog() {

      // Die Logdatei anzeigen:
      if(m_Log != null) {
        m_Log.Schliessen();
      }
      if(m_fgZeigeLog && !m_fgLogAngezeigt) {
        m_fgLogAngezeigt = true;
        Process.Start("notepad.exe", m_LogDatei);
      }
    }

  }
}
