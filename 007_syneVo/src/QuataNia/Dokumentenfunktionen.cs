using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using syneVo;

namespace QuataNia
{
  /// <summary>
  /// Holds every connection, path, flag and log shared by the steps of one run; the constructors
  /// only prepare logging and paths, and nothing connects until Ausfuehren calls Init. Because
  /// m_Ids, the status flags and m_fgLogAngezeigt keep their values after a run, an instance
  /// reflects the state left by its previous call.
  /// </summary>
  public class Dokumentenfunktionen
  {
    /// <summary>
    /// Connection to the parameter MDB whose path the constructor receives; it serves the function
    /// definitions, general parameters, data source and origin lookups, and the log table written
    /// by ProtokollSchreiben.
    /// </summary>
    private SYVELIO.DB      m_DBPara = new SYVELIO.DB();
    /// <summary>
    /// Jet connection to the main document MDB, used when no alternative data source is configured;
    /// VerbindeDokuDB replaces this object with a freshly connected one.
    /// </summary>
    private SYVELIO.DB      m_DBDoku = new SYVELIO.DB();
    /// <summary>
    /// Connection to the data source named by the current function; VerbindeDatenQuelle swaps it
    /// only when the name changes, and AktionenDurchfuehren runs the function's extra SQL
    /// statements on it.
    /// </summary>
    private SYVELIO.DBFactory  m_DB = new SYVELIO.DBFactory();
    /// <summary>
    /// Main document store when the parameter "DokuVwg &gt; Datenquelle" is non-blank;
    /// DokuDBAlternativDatenQuelleVerbinden assigns a new connected object to this field on each
    /// call made without an origin.
    /// </summary>
    public SYVELIO.DBFactory m_DBDokuAlternativ = new SYVELIO.DBFactory();
    /// <summary>
    /// Value of "DokuVwg &gt; Datenquelle" from the parameter database; a non-blank value switches
    /// the main store to m_DBDokuAlternativ.
    /// </summary>
    public String       m_DokuVwgDatenquelle = "";


    /// <summary>
    /// Main log file in the temp folder; its name carries the construction time down to the second,
    /// so two instances created in different seconds never share a file.
    /// </summary>
    private String      m_LogDatei;
    /// <summary>
    /// Log file of the function currently being processed; it is rebuilt for each function and read
    /// back in full by ProtokollSchreiben to store its text in the log table.
    /// </summary>
    private String      m_LogDateiFunktion;
    private SYVELIO.Log     m_Log;
    /// <summary>
    /// Per-function log writer; it is closed and replaced at the start of each function, and
    /// LogEintrag writes to it in addition to the main log.
    /// </summary>
    private SYVELIO.Log     m_LogFunktion;
    /// <summary>
    /// Set whenever a step fails; OeffneLog opens the main log in Notepad only when this is true.
    /// </summary>
    private bool        m_fgZeigeLog;
    /// <summary>
    /// Ensures the log is shown at most once per instance, even if OeffneLog runs again.
    /// </summary>
    private bool        m_fgLogAngezeigt;
    /// <summary>
    /// Jet OLE DB provider text returned by GibJetOleDbProvider; it starts every Jet connection
    /// string built here and replaces the ^JetProvider placeholder in configured connection
    /// strings.
    /// </summary>
    private String      m_JetProvider;
    /// <summary>
    /// Path of the parameter MDB; its folder is the base for every relative path resolved in this
    /// class, including the data source paths of origins.
    /// </summary>
    private String      m_MDBParaPfad;
    /// <summary>
    /// Document folder of the main store, made absolute in VerbindeDokuDB; AktionenDurchfuehren
    /// always takes source files from here.
    /// </summary>
    private string      m_DokuVwgOrdner;
    /// <summary>
    /// Path of the main document MDB, used only in Jet mode, made absolute in VerbindeDokuDB.
    /// </summary>
    private string      m_DokuVwgMdb;
    private string      m_ProgPfad;
    private string      m_SubSQLAlias = "";
    /// <summary>
    /// Name of the data source m_DB is currently connected to; VerbindeDatenQuelle compares against
    /// it, ignoring case, to avoid reconnecting for consecutive functions using the same source.
    /// </summary>
    private string      m_DatenQuellenName = "";
    /// <summary>
    /// DBMS of the alternative main store, written through a ref argument by
    /// DokuDBAlternativDatenQuelleVerbinden and copied into the single origin when a function has
    /// no origins.
    /// </summary>
    public DBMS         m_DBMSDoku;
    /// <summary>
    /// True when the main store is the alternative data source; every main-store query picks
    /// m_DBDoku or m_DBDokuAlternativ by this flag.
    /// </summary>
    public bool         m_fgDokuAlternativ = false;
    /// <summary>
    /// DBMS of m_DB as mapped from the DBMS column of T_Daten_Provider.
    /// </summary>
    private DBMS        m_DBMS;
    /// <summary>
    /// Error and warning flags feed the status column of the log row; only the constructors reset
    /// them, so a status once raised carries into the log rows of later functions in the same
    /// instance.
    /// </summary>
    private bool        m_fgFehlerAufgetreten;
    private bool        m_fgWarnungenAufgetreten;
    /// <summary>
    /// True when one of the marker files exists; it makes name lookups prefer the variant with
    /// suffix _SYVELIO and origins use the column ProjektOrdnerSYVELIO.
    /// </summary>
    private bool        m_fgSYVELIO;
    /// <summary>
    /// When true, generated SQL, parameter values and document counts are written to the logs.
    /// </summary>
    private bool        m_fgDebug;
    /// <summary>
    /// True when all active ids were loaded by HoleAlleIds; only then does HoleDokumentenFunktionen
    /// add the cycle filter, so explicitly given ids run regardless of their last run.
    /// </summary>
    private bool        m_fgZyklus = true;
    /// <summary>
    /// Function ids as text; they are joined into an unquoted IN list, so each must be a number as
    /// stored in the Id column.
    /// </summary>
    private List<String> m_Ids;
    /// <summary>
    /// Optional theme; when non-blank, HoleAlleIds selects only active functions of that theme.
    /// </summary>
    private String        m_Thema = "";
    /// <summary>
    /// Mode passed to Ausfuehren; the exact text "LÖSCHEN" selects delete mode, any other value
    /// selects the normal pipeline.
    /// </summary>
    private String        m_Art = "";
    /// <summary>
    /// Functions loaded by HoleDokumentenFunktionen in the order Thema, Beschreibung, which is also
    /// the order they run in.
    /// </summary>
    private List<Dokumentenfunktion> m_Dokumentenfunktionen;
    
    /// <summary>
    /// Prepares a run over all active functions; only the marker check, provider lookup and main
    /// log happen here, and connections are opened later by Init.
    /// </summary>
    public Dokumentenfunktionen(String MDBParaPfad)
    {
      m_fgSYVELIO = false;
      // The presence of either marker file switches all lookups to the SYVELIO variants of data
      // sources, parameters and project folders.
      if (File.Exists(@"X:\CyraRia\_Verwaltung\[-CyraRia Identifikation SYVELIO-].txt") || File.Exists(@"X:\Musterfirma\CyraRia\Verwaltung\[-CyraRia Identifikation SYVELIO-].txt"))
      {
        m_fgSYVELIO = true;
      }

      // Fills m_JetProvider through the out argument before any Jet connection string is built.
      SYVELIO.OleDbDienste.GibJetOleDbProvider(out m_JetProvider);
      // The log name holds the year, then two-digit month, day, hour, minute and second, so the
      // log of each instance sorts by creation time in the temp folder.
      m_LogDatei = Path.Combine(Path.GetTempPath(), string.Format("Dokumentenfunktionen_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
      m_Log = new SYVELIO.Log(m_LogDatei, SYVELIO.Log.Stufe.Ausfuehrlich);
      m_fgZeigeLog = false;
      m_fgLogAngezeigt = false;
      m_fgFehlerAufgetreten = false;
      m_fgWarnungenAufgetreten = false;
      // Message output is switched off on both connection objects; the code checks the boolean
      // results of each call and logs failures itself.
      m_DBPara.FehlerMeldungAusgeben = false;
      m_DB.FehlerMeldungAusgeben = false;

      m_MDBParaPfad = MDBParaPfad;

      m_ProgPfad = "";
    }

    /// <summary>
    /// Same setup as the first constructor, plus a theme that limits HoleAlleIds to active
    /// functions of that theme.
    /// </summary>
    public Dokumentenfunktionen(String MDBParaPfad, String Thema)
    {
      m_Thema = Thema;

      m_fgSYVELIO = false;
      if (File.Exists(@"X:\CyraRia\_Verwaltung\[-CyraRia Identifikation SYVELIO-].txt") || File.Exists(@"X:\Musterfirma\CyraRia\Verwaltung\[-CyraRia Identifikation SYVELIO-].txt"))
      {
        m_fgSYVELIO = true;
      }

      SYVELIO.OleDbDienste.GibJetOleDbProvider(out m_JetProvider);
      m_LogDatei = Path.Combine(Path.GetTempPath(), string.Format("Dokumentenfunktionen_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
      m_Log = new SYVELIO.Log(m_LogDatei, SYVELIO.Log.Stufe.Ausfuehrlich);
      m_fgZeigeLog = false;
      m_fgLogAngezeigt = false;
      m_fgFehlerAufgetreten = false;
      m_fgWarnungenAufgetreten = false;
      m_DBPara.FehlerMeldungAusgeben = false;
      m_DB.FehlerMeldungAusgeben = false;

      m_MDBParaPfad = MDBParaPfad;

      m_ProgPfad = "";
    }

    /// <summary>
    /// Runs only the given ids; Ausfuehren then skips HoleAlleIds and the cycle filter, so these
    /// functions run whether or not they are due.
    /// </summary>
    public Dokumentenfunktionen(String MDBParaPfad, List<String> Ids)
    {
      m_Ids = Ids;

      m_fgSYVELIO = false;
      if (File.Exists(@"X:\CyraRia\_Verwaltung\[-CyraRia Identifikation SYVELIO-].txt") || File.Exists(@"X:\Musterfirma\CyraRia\Verwaltung\[-CyraRia Identifikation SYVELIO-].txt"))
      {
        m_fgSYVELIO = true;
      }

      SYVELIO.OleDbDienste.GibJetOleDbProvider(out m_JetProvider);
      m_LogDatei = Path.Combine(Path.GetTempPath(), string.Format("Dokumentenfunktionen_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
      m_Log = new SYVELIO.Log(m_LogDatei, SYVELIO.Log.Stufe.Ausfuehrlich);
      m_fgZeigeLog = false;
      m_fgLogAngezeigt = false;
      m_fgFehlerAufgetreten = false;
      m_fgWarnungenAufgetreten = false;
      m_DBPara.FehlerMeldungAusgeben = false;
      m_DB.FehlerMeldungAusgeben = false;

      m_MDBParaPfad = MDBParaPfad;

      m_ProgPfad = "";
    }

    /// <summary>
    /// Runs the whole pipeline and returns true only if every step and every function succeeded;
    /// Art is compared exactly, so only "LÖSCHEN" selects delete mode.
    /// </summary>
    public bool Ausfuehren(string Art)
    {
      m_Art = Art;

      // Init has to come first because all later steps query the parameter database or the
      // document store it connects.
      if (Init() == false)
      {
        // Each failure branch follows the same pattern: log, mark the error, close the main
        // connections and show the log, then return false.
        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  INIT fehlgeschlagen!"));
        m_fgFehlerAufgetreten = true;
        VerbindungenSchliessen();
        OeffneLog();
        return false;
      }

      // A null id list means the constructor without ids was used, so all active functions are
      // loaded and filtered by their cycle.
      if (m_Ids == null)
      { // Alle Funktionen
        m_fgZyklus = true;
        if (HoleAlleIds() == false)
        {
          if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Ids holen fehlgeschlagen!"));
          m_fgFehlerAufgetreten = true;
          VerbindungenSchliessen();
          OeffneLog();
          return false;
        }
      }
      else // einzelne Funktion ausführen
        m_fgZyklus = false;
      // With no ids or no matching rows this returns true with an empty list, and the run then
      // succeeds without doing any work.
      if (HoleDokumentenFunktionen() == false)
      {
        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Dokumentenfunktionen holen fehlgeschlagen!"));
        m_fgFehlerAufgetreten = true;
        VerbindungenSchliessen();
        OeffneLog();
        return false;
      }
      // Returns false if any function failed, but by then every function has had its turn, because
      // failures inside the loop only move on to the next function.
      if (DokumentenFunktionenAusfuehren() == false)
      {
        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Beim Ausfuehren der Dokumentenfunktionen ist ein Fehler aufgetreten!"));
        m_fgFehlerAufgetreten = true;
        VerbindungenSchliessen();
        OeffneLog();
        return false;
      }
      // The success path also calls OeffneLog, which shows the log only if an earlier step set
      // m_fgZeigeLog.
      VerbindungenSchliessen();
      OeffneLog();
      return true;
    }

    /// <summary>
    /// Connects the parameter database first, because VerbindeDokuDB reads the document store's
    /// paths and data source from it; a failure in either step returns false.
    /// </summary>
    public bool Init()
    {
      if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  ------\t--------");
      if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  START:\t- INIT -");
      if (VerbindeUDV() == false)
      {
        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Verbindung zur Parameterdatenbank fehlgeschlagen!");
        return false;
      }
      if (VerbindeDokuDB() == false)
      {
        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Verbindung zur Parameterdatenbank fehlgeschlagen!");
        return false;
      }
      if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "   ENDE:\t- INIT -");
      if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "  ------\t--------");
      return true;
    }

    /// <summary>
    /// Es wird eine Verbindung zur MDB aufgebaut wobei als Parameter der Pfad zur MDB übergeben werden muss
    /// </summary>
    /// <returns></returns>
    private bool VerbindeUDV()
    {
      // GibVerbindungsString rethrows when the password setting is missing from the application
      // configuration, so the exception is caught here and turned into a false result.
      String  VerbindungsString = string.Empty;
      try
      {
        VerbindungsString = GibVerbindungsString(m_MDBParaPfad);
      }
      catch (Exception Ausnahme)
      {
        if (m_Log != null)m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Verbindungsstring konnte nicht ermittelt werden! Ausnahme:\r\n\r\n{0}\r\n", Ausnahme.Message.ToString()));
        return false;
      }
      if (m_DBPara.Verbinden(VerbindungsString) == false)
      {
        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Verbindung mit cvUDV.mdb fehlgeschlagen!"));
        return false;
      }
      return true;
    }

    /// <summary>
    /// Reads the main store's MDB path and document folder (both required) and the optional
    /// alternative data source, resolves relative paths, then connects either by Jet or through the
    /// data source tables.
    /// </summary>
    private bool VerbindeDokuDB()
    {
      if (GibParAllg("DokuVwg > MdbPfad", ref m_DokuVwgMdb, false) == false)
      {
        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Parameter ermitteln fehlgeschlagen! Parameter: {0}", "DokuVwg > MdbPfad"));
        return false;
      }
      if (GibParAllg("DokuVwg > OrdnerDokumente", ref m_DokuVwgOrdner, false) == false)
      {
        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Parameter ermitteln fehlgeschlagen! Parameter: {0}", "DokuVwg > OrdnerDokumente"));
        return false;
      }

      // Reset before the lookup so a blank or missing Datenquelle parameter always means Jet mode.
      m_fgDokuAlternativ = false;

      if (GibParAllg("DokuVwg > Datenquelle", ref m_DokuVwgDatenquelle, false) == true)
      {
        if (!string.IsNullOrWhiteSpace(m_DokuVwgDatenquelle))
        {
          m_fgDokuAlternativ = true;
        }
      }

      // The pattern treats a path that starts with a backslash or contains a colon anywhere as
      // absolute; any other path is joined to the parameter MDB folder, so "..\Dokumente" next to
      // C:\P\cvUDV.mdb becomes C:\Dokumente.
      if (!Regex.IsMatch(m_DokuVwgOrdner, @"^\\|:"))
      {
        m_DokuVwgOrdner = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), m_DokuVwgOrdner));
      }

      if (!m_fgDokuAlternativ)
      {
        // In Jet mode an empty MDB path parameter is an error, because there is nothing to connect
        // to.
        if (m_DokuVwgMdb != "")
        {
          if (!Regex.IsMatch(m_DokuVwgMdb, @"^\\|:"))
          {
            m_DokuVwgMdb = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), m_DokuVwgMdb));
          }
        }
        else
        {
          if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Pfad zur Dokumenten-DB ermitteln fehlgeschlagen!"));
          return false;
        }
        m_DBDoku = new SYVELIO.DB();
        m_DBDoku.FehlerMeldungAusgeben = false;
        // The first attempt uses no password; only if it fails is the password decrypted from the
        // configuration and a second attempt made.
        string VerbindungsString = string.Format("{0};Data Source={1};Persist Security Info=False", m_JetProvider, m_DokuVwgMdb);
        if (m_DBDoku.Verbinden(VerbindungsString) == false)
        {
          string ImpUC_DokuPwd = GibMdbPasswort();
          VerbindungsString = string.Format("{0};Data Source={1};Jet OLEDB:Database Password={2}", m_JetProvider, m_DokuVwgMdb, ImpUC_DokuPwd);
          if (m_DBDoku.Verbinden(VerbindungsString) == false)
          {
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Verbindung zur Dokumenten-DB fehlgeschlagen! Pfad: {0}", m_DokuVwgMdb));
            return false;
          }
        }
      }
      else
      {
        // Datenbankpfad receives the SQL alias and ProvNr is passed as the cvFachschale argument;
        // since ProvNr is empty, the callee skips its ".NET" name trimming.
        String ProvNr = "";
        String Datenbankpfad = "";
        if (DokuDBAlternativDatenQuelleVerbinden(null, m_DokuVwgDatenquelle, ref m_DBMSDoku, ref Datenbankpfad, ref ProvNr) == false)
        {
          if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Verbindung zur Dokumenten-DB fehlgeschlagen! Datenquelle: {0}", m_DokuVwgDatenquelle));
          return false;
        }
        // The connection object set here is the one the callee created and connected.
        m_DBDokuAlternativ.FehlerMeldungAusgeben = false;

      }
      return true;
    }

    /// <summary>
    /// Connects m_DB to the named data source from T_Daten_Quellen and T_Daten_Provider, after
    /// preferring a variant with suffix _SYVELIO; it returns true without reconnecting when the
    /// resolved name matches the current one.
    /// </summary>
    private bool VerbindeDatenQuelle(String DatenQuellenName)
    {
      String strSQL;
      if (m_fgSYVELIO == true)
      {
        // If a data source with the suffix _SYVELIO exists, it replaces the plain name. This happens
        // only when a marker file was found in the constructor.
        strSQL = String.Format("SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'", (DatenQuellenName + "_SYVELIO").Replace("'", "''"));
        if (m_DBPara.SQLAbfrage(strSQL) == true && m_DBPara.Reader.Read() == true)
        {
          DatenQuellenName = DatenQuellenName + "_SYVELIO";
        }
      }
      // The comparison uses the resolved name, so switching the marker files between runs changes
      // which source counts as current.
      if (String.Compare(m_DatenQuellenName, DatenQuellenName, true) == 0)
        return true;

      // The previous data source is closed before the lookup, so a failed lookup leaves m_DB
      // closed and m_DatenQuellenName still naming the old source.
      m_DB.Schliessen();
      String Provider = "", VerbindungsString = "", DBMS = "", Datenbankpfad = "", DBBenutzer = "", DBKennwort = "";
      try
      {
        strSQL = String.Format("SELECT p.Provider, p.VerbindungsString, p.DBMS, q.Datenquelle, q.Anmeldename, q.Kennwort FROM T_Daten_Provider p, T_Daten_Quellen q WHERE p.Name = q.Provider AND q.Name = '{0}'", DatenQuellenName.Replace("'", "''"));
        if (m_DBPara.SQLAbfrage(strSQL) == false)
          return false;
        // When the name has no matching provider row, all values stay empty and the connection
        // attempt below runs with them.
        if (m_DBPara.Reader.Read() == true)
        {
          Provider = m_DBPara.Reader["Provider"].ToString();
          VerbindungsString = m_DBPara.Reader["VerbindungsString"].ToString();
          DBMS = m_DBPara.Reader["DBMS"].ToString();
          Datenbankpfad = m_DBPara.Reader["DatenQuelle"].ToString();
          DBBenutzer = m_DBPara.Reader["Anmeldename"].ToString();
          DBKennwort = m_DBPara.Reader["Kennwort"].ToString();
        }
        m_DBPara.Reader.Close();
        // For Jet a bare file name gets the parameter MDB folder prepended, because
        // GetDirectoryName returns "" for it; "Daten.mdb" next to C:\P\cvUDV.mdb becomes
        // C:\P\Daten.mdb.
        if (DBMS == "Jet")
        {
          m_DBMS = syneVo.DBMS.Jet;
          if (Path.GetDirectoryName(Datenbankpfad) == "")
            Datenbankpfad = Path.GetDirectoryName(m_MDBParaPfad) + "\\" + Datenbankpfad;
        }
        else
        {
          if (DBMS == "Postgres")
          {
            m_DBMS = syneVo.DBMS.Postgres;
          }
          else if (DBMS == "SQLite")
          {
            m_DBMS = syneVo.DBMS.SQLite;
          }
          else if (DBMS == "SQL Server")
          {
            m_DBMS = syneVo.DBMS.SQLServer;
          }
          else
          {
            // Any DBMS text other than Jet, Postgres, SQLite and SQL Server, including an empty
            // one, is mapped to Oracle.
            m_DBMS = syneVo.DBMS.Oracle;
          }
        }
        // An empty password is replaced by a fixed default before the placeholders are filled.
        if (DBKennwort == "")
          DBKennwort = "Admin";
        String DBAnmeldeName = DBBenutzer;
        String DBAnmeldeKennwort = DBKennwort;
        // Die Parameter "^" mit dazugehörigem Inhalt ausfüllen
        VerbindungsString = VerbindungsString.Replace("^Datenquelle", Datenbankpfad);
        // Each placeholder is replaced wherever it occurs, so "Data Source=^Datenquelle;User
        // ID=^Anmeldename" receives the path and the login name in one pass each.
        VerbindungsString = VerbindungsString.Replace("^Anmeldename", DBAnmeldeName);
        VerbindungsString = VerbindungsString.Replace("^Kennwort", DBAnmeldeKennwort);
        m_DB = new SYVELIO.DBFactory();
        m_DB.FehlerMeldungAusgeben = false;
        if (m_DB.Verbinden(Provider, VerbindungsString) == false)
          return false;
        // The name is remembered only after a successful connection, so a failed source is looked
        // up again by the next function that uses it.
        m_DatenQuellenName = DatenQuellenName;
      }
      catch (System.Exception Ausnahme)
      {
        LogEintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Ausnahme:\r\n\r\n{0}\r\n", Ausnahme.ToString()));
        return false;
      }

      LogEintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Datenquelle: " + DatenQuellenName));

      return true;
    }

    /// <summary>
    /// Opens the parameter MDB of one origin at &lt;ProjektVerzeichnis&gt;\cvUDV\cvUDV.mdb, reads
    /// its "DokuVwg &gt; Datenquelle" parameter, and connects the origin's document store either by
    /// Jet under its Dokumentenverwaltung folder or through that data source.
    /// </summary>
    private bool DokuDBHerkunftVerbindungHerstellen(Datenherkunft herkunft)
    {
      herkunft.MDBParaPfad = Path.Combine(herkunft.ProjektVerzeichnis, "cvUDV", "cvUDV.mdb");
      if (herkunft.MDBParaPfad != "")
      {
        if (!Regex.IsMatch(herkunft.MDBParaPfad, @"^\\|:"))
        {
          // The same absolute-path rule as in VerbindeDokuDB applies, with the main parameter MDB
          // folder as the base for a relative project folder.
          herkunft.MDBParaPfad = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), herkunft.MDBParaPfad));
        }
      }
      else
      {
        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Pfad zur Herkunft-Parameter-DB ermitteln fehlgeschlagen!"));
        return false;
      }
      herkunft.DBPara = new SYVELIO.DB();
      herkunft.DBPara.FehlerMeldungAusgeben = false;
      // The connection string for the origin's parameter MDB comes from
      // GibVerbindungsStringParameterMdb with the program path and the origin's MDB path.
      string VerbindungsString = syneVo.Program.GibVerbindungsStringParameterMdb(syneVo.Program.ProgPfad, herkunft.MDBParaPfad);
      if (herkunft.DBPara.Verbinden(VerbindungsString) == false)
      {
        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("        \t  Verbindung zur Herkunft-Parameter-DB fehlgeschlagen!\r\n\r\nPfad: {0}\r\n", herkunft.MDBParaPfad));
        return false;
      }

      // Reset first so an origin without the parameter, or with a blank value, uses Jet.
      herkunft.fgDokuAlternativ = false;

      if (GibParAllgHerkunft(herkunft, "DokuVwg > Datenquelle", ref herkunft.DokuVwgDatenquelle, false) == true)
      {
        if (!string.IsNullOrWhiteSpace(herkunft.DokuVwgDatenquelle))
        {
          herkunft.fgDokuAlternativ = true;
        }
      }

      // DokuVwgOrdner arrives empty, so it resolves to the folder of the origin's parameter MDB;
      // in Jet mode the next block overwrites it with the fixed Dokumente folder, while in data
      // source mode it keeps this value.
      if (!Regex.IsMatch(herkunft.DokuVwgOrdner, @"^\\|:"))
      {
        herkunft.DokuVwgOrdner = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(herkunft.MDBParaPfad), herkunft.DokuVwgOrdner));
      }

      if (herkunft.fgDokuAlternativ == false)
      {
        // In Jet mode the document MDB and folder are fixed paths under the project folder, not
        // values read from the origin's parameters.
        herkunft.DokuVwgMdb = Path.Combine(herkunft.ProjektVerzeichnis, @"Dokumentenverwaltung", @"cvDokuVwg.mdb");
        herkunft.DokuVwgOrdner = Path.Combine(herkunft.ProjektVerzeichnis, @"Dokumentenverwaltung", @"Dokumente");
        if (herkunft.DokuVwgMdb != "")
        {
          if (!Regex.IsMatch(herkunft.DokuVwgMdb, @"^\\|:"))
          {
            herkunft.DokuVwgMdb = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(herkunft.MDBParaPfad), herkunft.DokuVwgMdb));
          }
        }
        else
        {
          if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Pfad zur Herkunft-Dokumenten-DB ermitteln fehlgeschlagen!"));
          return false;
        }

        // An earlier connection of this origin is closed before a new one is created.
        if (herkunft.DBDoku != null) herkunft.DBDoku.Schliessen();
        herkunft.DBDoku = new SYVELIO.DB();
        herkunft.DBDoku.FehlerMeldungAusgeben = false;
        VerbindungsString = String.Format("{0};Data Source={1};Persist Security Info=False", m_JetProvider, herkunft.DokuVwgMdb);
        // Same two-step connection as the main store: first without a password, then with the
        // decrypted configuration password.
        if (herkunft.DBDoku.Verbinden(VerbindungsString) == false)
        {
          String ImpUC_DokuPwd = GibMdbPasswort();
          VerbindungsString = String.Format("{0};Data Source={1};Jet OLEDB:Database Password={2}", m_JetProvider, herkunft.DokuVwgMdb, ImpUC_DokuPwd);
          if (herkunft.DBDoku.Verbinden(VerbindungsString) == false)
          {
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Verbindung zur Dokumenten-DB fehlgeschlagen! Pfad: {0}", herkunft.DokuVwgMdb));
            return false;
          }
        }
      }
      else
      {
        String ProvNr = "";
        String Datenbankpfad = "";
        // Passing the origin makes the callee query the origin's parameter database and store the
        // connection in herkunft.DBDokuAlternativ and the DBMS in herkunft.DBMSDoku.
        if (DokuDBAlternativDatenQuelleVerbinden(herkunft, herkunft.DokuVwgDatenquelle, ref herkunft.DBMSDoku, ref Datenbankpfad, ref ProvNr) == false)
        {
          if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Verbindung zur Dokumenten-DB fehlgeschlagen! Datenquelle: {0}", herkunft.DokuVwgDatenquelle));
          return false;
        }

        herkunft.DBDokuAlternativ.FehlerMeldungAusgeben = false;

      }
      return true;
    }

    /// <summary>
    /// Resolves a data source name, reads its provider row, builds the connection string and
    /// connects; without an origin it uses m_DBPara and stores the result in m_DBDokuAlternativ,
    /// with an origin it uses and fills that origin's fields. The two branches repeat the same
    /// steps, so a change to one usually has to be made in the other too.
    /// </summary>
    private bool DokuDBAlternativDatenQuelleVerbinden(Datenherkunft herkunft, String DatenQuellenName, ref DBMS einDBMS, ref String SubSQLAlias, ref String cvFachschale)
    {
      String strSQL;
      if (herkunft == null)
      {
        if (m_fgSYVELIO == true)
        {
          strSQL = String.Format("SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'", (DatenQuellenName + "_SYVELIO").Replace("'", "''"));
          // The reader is closed only when the _SYVELIO row was found; otherwise the next query on
          // m_DBPara replaces it.
          if (m_DBPara.SQLAbfrage(strSQL) == true && m_DBPara.Reader.Read() == true)
          {
            DatenQuellenName = DatenQuellenName + "_SYVELIO";
            m_DBPara.Reader.Close();
          }
        }

        // Name trimming runs only when cvFachschale is non-blank; the calls in this class pass an
        // empty value there, so names reach the lookup unchanged.
        if (!string.IsNullOrWhiteSpace(cvFachschale))
        {
          // The ".NET$" test runs first and removes the last four characters, so "Geo.NET" becomes
          // "Geo"; a name ending in ".NET_SYVELIO" fails this test and goes to the next branch.
          if (Regex.IsMatch(DatenQuellenName, ".NET$", RegexOptions.IgnoreCase))
          {
            DatenQuellenName = DatenQuellenName.Substring(0, DatenQuellenName.Length - 4);
          }
          else if (Regex.IsMatch(DatenQuellenName, ".NET_SYVELIO$", RegexOptions.IgnoreCase))
          {
            // ".NET_SYVELIO" is 12 characters, and _SYVELIO is put back on. If that name is not in
            // T_Daten_Quellen, the last 8 characters are cut again, which leaves the name without
            // _SYVELIO.
            DatenQuellenName = DatenQuellenName.Substring(0, DatenQuellenName.Length - 12) + "_SYVELIO";
            strSQL = String.Format("SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'", DatenQuellenName.Replace("'", "''"));
            if (m_DBPara.SQLAbfrage(strSQL) == true && m_DBPara.Reader.Read() == true)
            {
              m_DBPara.Reader.Close();
            }
            else
            {
              DatenQuellenName = DatenQuellenName.Substring(0, DatenQuellenName.Length - 8);
            }
          }
        }

        String Provider = "", VerbindungsString = "", DBMS = "", Datenbankpfad = "", DBBenutzer = "", DBKennwort = "", SQLNachVerbindung = "";
        try
        {
          // Unlike VerbindeDatenQuelle, this query also reads SQLNachVerbindung, the statements to
          // run right after connecting.
          strSQL = String.Format("SELECT p.Provider, p.VerbindungsString, p.DBMS, q.Datenquelle, q.Anmeldename, q.Kennwort, q.SQLNachVerbindung FROM T_Daten_Provider p, T_Daten_Quellen q WHERE p.Name = q.Provider AND q.Name = '{0}'", DatenQuellenName.Replace("'", "''"));
          if (m_DBPara.SQLAbfrage(strSQL) == false)
            return false;
          OleDbDataReader rdr = m_DBPara.Reader;
          if (rdr.Read() == true)
          {
            Provider = rdr["Provider"].ToString();
            VerbindungsString = rdr["VerbindungsString"].ToString();
            DBMS = rdr["DBMS"].ToString();
            Datenbankpfad = rdr["DatenQuelle"].ToString();
            DBBenutzer = rdr["Anmeldename"].ToString();
            DBKennwort = rdr["Kennwort"].ToString();
            SQLNachVerbindung = rdr["SQLNachVerbindung"].ToString();

            // Falls im Provider "System.Data.OleDb" verwendet wird, muss in der VerbindungsString der Parameter ^JetProvider durch den ermittelten m_JetProvider ersetzt werden
            if (Regex.IsMatch(Provider, @"^System\.Data\.OleDb", RegexOptions.IgnoreCase) == true)
            {
              VerbindungsString = VerbindungsString.Replace("^JetProvider", m_JetProvider);
            }

          }
          // The reader is closed before any further query, because the parameter connection serves
          // only one reader at a time.
          rdr.Close();
          // Jet and SQLite leave the caller's SubSQLAlias untouched; Postgres and SQL Server set "
          // as SubSQLAlias ", while Oracle and any unknown DBMS set " SubSQLAlias " without the
          // keyword.
          if (DBMS == "Jet")
          {
            einDBMS = syneVo.DBMS.Jet;
            // A bare Jet file name is placed in the main parameter MDB folder.
            if (Path.GetDirectoryName(Datenbankpfad) == "")
              Datenbankpfad = Path.GetDirectoryName(m_MDBParaPfad) + "\\" + Datenbankpfad;
          }
          else
          {
            if (DBMS == "Postgres")
            {
              einDBMS = syneVo.DBMS.Postgres;
              SubSQLAlias = " as SubSQLAlias ";
            }
            else if (DBMS == "SQLite")
            {
              einDBMS = syneVo.DBMS.SQLite;
            }
            else if (DBMS == "SQL Server")
            {
              einDBMS = syneVo.DBMS.SQLServer;
              SubSQLAlias = " as SubSQLAlias ";
            }
            else
            {
              einDBMS = syneVo.DBMS.Oracle;
              SubSQLAlias = " SubSQLAlias ";
            }
          }
          // An empty password is replaced by a fixed default, as in VerbindeDatenQuelle.
          if (DBKennwort == "")
            DBKennwort = "Admin";
          String DBAnmeldeName = DBBenutzer;
          String DBAnmeldeKennwort = DBKennwort;
          // Die Parameter "^" mit dazugehörigem Inhalt ausfüllen
          VerbindungsString = VerbindungsString.Replace("^Datenquelle", Datenbankpfad);
          VerbindungsString = VerbindungsString.Replace("^Anmeldename", DBAnmeldeName);
          VerbindungsString = VerbindungsString.Replace("^Kennwort", DBAnmeldeKennwort);

          // UDV-DB 
          if (DatenQuellenName.ToUpper() == "CVUDV")
            VerbindungsString = m_DBPara.VerbindungsString;
          // Bei den anderen UDV-eigene DB's muss evtl. der Pfad zur cvUDV.mdb berücksichtigt werden
          else if (DatenQuellenName.ToUpper() == "CVUDV_KUNDE" || DatenQuellenName.ToUpper() == "RECHTE" || DatenQuellenName.ToUpper().Contains("CYRARIA_PARAMETER"))
          {
            // A path that exists as given is used directly; otherwise it is joined to the main
            // parameter MDB folder before the connection string is built.
            if (File.Exists(Datenbankpfad))
            {
              VerbindungsString = syneVo.Program.GibVerbindungsStringParameterMdb(syneVo.Program.ProgPfad, Datenbankpfad);

            }
            else
            {
              VerbindungsString = syneVo.Program.GibVerbindungsStringParameterMdb(syneVo.Program.ProgPfad, Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), Datenbankpfad));
            }
          }


          // A new connection object replaces the field on each call, so a later call without an
          // origin changes which object m_DBDokuAlternativ refers to.
          m_DBDokuAlternativ = new SYVELIO.DBFactory();

          if (m_DBDokuAlternativ.Verbinden(Provider, VerbindungsString) == false)
            return false;

          // Wenn DB's mit SQL-Anweisungs-Scripten verbunden werden ("USE DATABASE xyz"), können sie nach der Verbindung ausgeführt werden.
          if (!string.IsNullOrEmpty(SQLNachVerbindung.Trim()))
          {
            // Statements are separated by lines holding only a '#' and optional spaces; the
            // Multiline option makes ^ and $ match at each line, so "USE a\n#\nSET x" yields "USE
            // a\n" and "\nSET x", run in that order.
            String[] Statements = Regex.Split(SQLNachVerbindung, @"^\s*#\s*$", RegexOptions.Multiline);
            foreach (String Sql in Statements)
            {
              // The first failing statement ends the method with false; the connection stays open.
              if (m_DBDokuAlternativ.SQLAktion(Sql) == false)
              {
                return false;
              }
            }
          }
        }
        catch (Exception Ausnahme)
        {
          // Exceptions are shown in a message window rather than written to the log.
          SYVELIO.MeldungsFenster.Zeigen(Ausnahme);
          return false;
        }
      }
      else
      {
        // Origin branch: the same steps as above, but every lookup uses the origin's parameter
        // database.
        if (m_fgSYVELIO == true)
        {
          strSQL = String.Format("SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'", (DatenQuellenName + "_SYVELIO").Replace("'", "''"));
          if (herkunft.DBPara.SQLAbfrage(strSQL) == true && herkunft.DBPara.Reader.Read() == true)
          {
            DatenQuellenName = DatenQuellenName + "_SYVELIO";
            herkunft.DBPara.Reader.Close();
          }
        }

        if (!string.IsNullOrWhiteSpace(cvFachschale))
        {
          if (Regex.IsMatch(DatenQuellenName, ".NET$", RegexOptions.IgnoreCase))
          {
            DatenQuellenName = DatenQuellenName.Substring(0, DatenQuellenName.Length - 4);
          }
          else if (Regex.IsMatch(DatenQuellenName, ".NET_SYVELIO$", RegexOptions.IgnoreCase))
          {
            DatenQuellenName = DatenQuellenName.Substring(0, DatenQuellenName.Length - 12) + "_SYVELIO";
            strSQL = String.Format("SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'", DatenQuellenName.Replace("'", "''"));
            if (herkunft.DBPara.SQLAbfrage(strSQL) == true && herkunft.DBPara.Reader.Read() == true)
            {
              herkunft.DBPara.Reader.Close();
            }
            else
            {
              DatenQuellenName = DatenQuellenName.Substring(0, DatenQuellenName.Length - 8);
            }
          }
        }

        String Provider = "", VerbindungsString = "", DBMS = "", Datenbankpfad = "", DBBenutzer = "", DBKennwort = "", SQLNachVerbindung = "";
        try
        {
          strSQL = String.Format("SELECT p.Provider, p.VerbindungsString, p.DBMS, q.Datenquelle, q.Anmeldename, q.Kennwort, q.SQLNachVerbindung FROM T_Daten_Provider p, T_Daten_Quellen q WHERE p.Name = q.Provider AND q.Name = '{0}'", DatenQuellenName.Replace("'", "''"));
          if (herkunft.DBPara.SQLAbfrage(strSQL) == false)
            return false;
          OleDbDataReader rdr = herkunft.DBPara.Reader;
          if (rdr.Read() == true)
          {
            Provider = rdr["Provider"].ToString();
            VerbindungsString = rdr["VerbindungsString"].ToString();
            DBMS = rdr["DBMS"].ToString();
            Datenbankpfad = rdr["DatenQuelle"].ToString();
            DBBenutzer = rdr["Anmeldename"].ToString();
            DBKennwort = rdr["Kennwort"].ToString();
            SQLNachVerbindung = rdr["SQLNachVerbindung"].ToString();

            // Falls im Provider "System.Data.OleDb" verwendet wird, muss in der VerbindungsString der Parameter ^JetProvider durch den ermittelten m_JetProvider ersetzt werden
            if (Regex.IsMatch(Provider, @"^System\.Data\.OleDb", RegexOptions.IgnoreCase) == true)
            {
              VerbindungsString = VerbindungsString.Replace("^JetProvider", m_JetProvider);
            }

          }
          rdr.Close();
          if (DBMS == "Jet")
          {
            einDBMS = syneVo.DBMS.Jet;
            if (Path.GetDirectoryName(Datenbankpfad) == "")
              Datenbankpfad = Path.GetDirectoryName(m_MDBParaPfad) + "\\" + Datenbankpfad;
          }
          else
          {
            if (DBMS == "Postgres")
            {
              einDBMS = syneVo.DBMS.Postgres;
              SubSQLAlias = " as SubSQLAlias ";
            }
            else if (DBMS == "SQLite")
            {
              einDBMS = syneVo.DBMS.SQLite;
            }
            else if (DBMS == "SQL Server")
            {
              einDBMS = syneVo.DBMS.SQLServer;
              SubSQLAlias = " as SubSQLAlias ";
            }
            else
            {
              einDBMS = syneVo.DBMS.Oracle;
              SubSQLAlias = " SubSQLAlias ";
            }
          }
          if (DBKennwort == "")
            DBKennwort = "Admin";
          String DBAnmeldeName = DBBenutzer;
          String DBAnmeldeKennwort = DBKennwort;
          // Die Parameter "^" mit dazugehörigem Inhalt ausfüllen
          VerbindungsString = VerbindungsString.Replace("^Datenquelle", Datenbankpfad);
          VerbindungsString = VerbindungsString.Replace("^Anmeldename", DBAnmeldeName);
          VerbindungsString = VerbindungsString.Replace("^Kennwort", DBAnmeldeKennwort);

          // UDV-DB 
          if (DatenQuellenName.ToUpper() == "CVUDV")
            VerbindungsString = herkunft.DBPara.VerbindungsString;
          // Bei den anderen UDV-eigene DB's muss evtl. der Pfad zur cvUDV.mdb berücksichtigt werden
          else if (DatenQuellenName.ToUpper() == "CVUDV_KUNDE" || DatenQuellenName.ToUpper() == "RECHTE" || DatenQuellenName.ToUpper().Contains("CYRARIA_PARAMETER"))
          {
            if (File.Exists(Datenbankpfad))
            {
              VerbindungsString = syneVo.Program.GibVerbindungsStringParameterMdb(syneVo.Program.ProgPfad, Datenbankpfad);

            }
            else
            {
              // The fallback path is joined to the main parameter MDB folder here as well.
              VerbindungsString = syneVo.Program.GibVerbindungsStringParameterMdb(syneVo.Program.ProgPfad, Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), Datenbankpfad));
            }
          }


          // The connection is stored on the origin, where FunktionAusfuehren and
          // AktionenDurchfuehren pick it up.
          herkunft.DBDokuAlternativ = new SYVELIO.DBFactory();

          if (herkunft.DBDokuAlternativ.Verbinden(Provider, VerbindungsString) == false)
            return false;

          // Wenn DB's mit SQL-Anweisungs-Scripten verbunden werden ("USE DATABASE xyz"), können sie nach der Verbindung ausgeführt werden.
          if (!string.IsNullOrEmpty(SQLNachVerbindung.Trim()))
          {
            String[] Statements = Regex.Split(SQLNachVerbindung, @"^\s*#\s*$", RegexOptions.Multiline);
            foreach (String Sql in Statements)
            {
              if (herkunft.DBDokuAlternativ.SQLAktion(Sql) == false)
              {
                return false;
              }
            }
          }
        }
        catch (Exception Ausnahme)
        {
          SYVELIO.MeldungsFenster.Zeigen(Ausnahme);
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Fills m_Ids with the ids of all active functions, optionally of one theme, in ascending id
    /// order; an empty result is not an error and leaves the list empty.
    /// </summary>
    private bool HoleAlleIds()
    {
      // The list is created or cleared, so ids from an earlier run never carry over.
      if (m_Ids == null)
      {
        m_Ids = new List<String>();
      }
      else
      {
        m_Ids.Clear();
      }
      // Aktiv = -1 matches the value Jet stores for a true Yes/No field.
      string sql = String.Format("SELECT Id FROM T_Vwg_Dokumentenfunktionen WHERE Aktiv = -1 ORDER BY 1");
      if (!string.IsNullOrWhiteSpace(m_Thema))
      {
        // The theme is the only value put into this SQL, and its single quotes are doubled.
        sql = String.Format("SELECT Id FROM T_Vwg_Dokumentenfunktionen WHERE Aktiv = -1 AND Thema = '{0}' ORDER BY 1", m_Thema.Replace("'", "''"));
      }
      if (m_DBPara.SQLAbfrage(sql) == false)
      {
        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql));
        if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
        {
          m_DBPara.Reader.Close();
        }
        m_fgZeigeLog = true;
        return false;
      }
      // HasRows is checked before reading so an empty result can be logged as a hint and still
      // return true.
      if (m_DBPara.Reader.HasRows == false)
      {
        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hinweis, string.Format("        \t  SQL liefert keine Werte:\r\n\r\n{0}\r\n", sql));
        if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
        {
          m_DBPara.Reader.Close();
        }
        return true;
      }
      while (m_DBPara.Reader.Read() == true)
      {
        // Ids are stored as trimmed text because they are only used to build the IN list.
        m_Ids.Add(m_DBPara.Reader["Id"].ToString().Trim());
      }
      if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
      {
        m_DBPara.Reader.Close();
      }
      return true;
    }

    /// <summary>
    /// Loads the definitions of the ids in m_Ids into m_Dokumentenfunktionen, adding the cycle
    /// filter when all active ids were requested; an empty id list or empty result returns true
    /// with an empty list.
    /// </summary>
    private bool HoleDokumentenFunktionen()
    {
      if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("  START:\t- HOLE DOKUMENTENFUNKTIONEN -"));
      // The list is created before any early return, so DokumentenFunktionenAusfuehren can always
      // iterate it.
      m_Dokumentenfunktionen = new List<Dokumentenfunktion>();

      string strIds = "";
      // Joins the ids with commas, so "3", "7", "12" become "3,7,12" for the IN clause.
      foreach (string strId in m_Ids)
      {
        if (string.IsNullOrWhiteSpace(strIds))
        {
          strIds = strId;
        }
        else
        {
          strIds = strIds + "," + strId;
        }
      }

      if (string.IsNullOrWhiteSpace(strIds))
      {
        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Keine aktiven Dokumentenfunktionen vorhanden!"));
        return true;
      }

      string strGewaehlteZyklus = "";
      // A function is due when it has no log row yet or when its last log date plus Zyklus days is
      // not later than now; a null Zyklus counts as 0, so such a function is due on every run.
      // With Zyklus 7 and a last log on day D, it is due again from D+7.
      if (m_fgZyklus == true)
      {
        strGewaehlteZyklus = "\r\n  AND (l.[Datum] IS NULL OR l.[Datum] + IIF(IsNull(d.[Zyklus]), 0, d.[Zyklus]) <= NOW)";
      }

      // The derived table l holds the latest log Datum per function, and the LEFT JOIN keeps
      // functions that have never been logged, whose Datum is then NULL.
      string sql = string.Format(@"
SELECT
  d.[Aktiv],
  d.[Thema],
  d.[Beschreibung],
  d.[Funktion],
  d.[Datenquelle],
  d.[SelectSQL],
  d.[SQLs],
  d.[QuelleDatei],
  d.[QuelleUDVTabId],
  d.[QuelleUDVBezeichnerPfad],
  d.[QuelleOrdner],
  d.[QuelleBezeichnung],
  d.[QuelleErstelltAm],
  d.[QuelleErfasstAm],
  d.[QuelleErfasstVon],
  d.[QuelleBemerkung],
  d.[QuelleUDVVerweis],
  d.[QuelleUDVSchluesselFeld],
  d.[QuelleUDVSchluesselWert],
  d.[QuelleObjektBezeichner],
  d.[ZielDatei],
  d.[ZielUDVTabId],
  d.[ZielUDVBezeichnerPfad],
  d.[ZielOrdner],
  d.[ZielBezeichnung],
  d.[ZielErstelltAm],
  d.[ZielErfasstAm],
  d.[ZielErfasstVon],
  d.[ZielBemerkung],
  d.[ZielUDVVerweis],
  d.[ZielUDVSchluesselFeld],
  d.[ZielUDVSchluesselWert],
  d.[ZielObjektBezeichner],
  d.[Id]
FROM
  [T_Vwg_Dokumentenfunktionen] d
  LEFT JOIN (SELECT DISTINCT MAX([Datum]) AS [Datum], [IdFunktion] FROM [T_Vwg_Dokumentenfunktionen_Log] GROUP BY [IdFunktion]) l ON l.[IdFunktion] = d.[Id]
WHERE
  d.[Id] IN ({0}){1}
ORDER BY
  d.[Thema],
  d.[Beschreibung]", strIds, strGewaehlteZyklus);
      if (m_fgDebug == true)
      {
        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  SQL: {0}", sql));
      }
      // A failed query sets m_fgZeigeLog so the main log opens at the end of the run.
      if (m_DBPara.SQLAbfrage(sql) == false)
      {
        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlerhaft! SQL: {0}", sql)); ;
        if (m_DBPara.Reader != null)
        {
          m_DBPara.Reader.Close();
        }
        m_fgZeigeLog = true;
        return false;
      }
      if (m_DBPara.Reader.HasRows == false)
      {
        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Keine aktiven Dokumentenfunktionen vorhanden!"));
        if (m_DBPara.Reader != null)
        {
          m_DBPara.Reader.Close();
        }
        return true;
      }
      // Each row becomes one Dokumentenfunktion; the Quelle columns fill VorlageQuelle, the filter
      // template for source documents, and the Ziel columns fill VorlageZiel, the template for
      // target records.
      while (m_DBPara.Reader.Read() == true)
      {
        Dokumentenfunktion df = new Dokumentenfunktion();
        // Convert.ToInt32 requires a numeric Id; the other columns are read as text, so NULL
        // values become "".
        df.Id = Convert.ToInt32(m_DBPara.Reader["Id"]);
        df.Thema = m_DBPara.Reader["Thema"].ToString();
        df.Beschreibung = m_DBPara.Reader["Beschreibung"].ToString();
        df.Funktion = m_DBPara.Reader["Funktion"].ToString();
        df.Datenquelle = m_DBPara.Reader["Datenquelle"].ToString();
        df.SelectSQL = m_DBPara.Reader["SelectSQL"].ToString();
        df.SQL = m_DBPara.Reader["SQLs"].ToString();
        df.VorlageQuelle.DateiName = m_DBPara.Reader["QuelleDatei"].ToString();
        df.VorlageQuelle.UDVTabId = m_DBPara.Reader["QuelleUDVTabId"].ToString();
        df.VorlageQuelle.UDVBezeichnerPfad = m_DBPara.Reader["QuelleUDVBezeichnerPfad"].ToString();
        df.VorlageQuelle.Ordner = m_DBPara.Reader["QuelleOrdner"].ToString();
        df.VorlageQuelle.Bezeichnung = m_DBPara.Reader["QuelleBezeichnung"].ToString();
        df.VorlageQuelle.ErstelltAm = m_DBPara.Reader["QuelleErstelltAm"].ToString();
        df.VorlageQuelle.ErfasstAm = m_DBPara.Reader["QuelleErfasstAm"].ToString();
        df.VorlageQuelle.ErfasstVon = m_DBPara.Reader["QuelleErfasstVon"].ToString();
        df.VorlageQuelle.Bemerkung = m_DBPara.Reader["QuelleBemerkung"].ToString();
        df.VorlageQuelle.UDVVerweis = m_DBPara.Reader["QuelleUDVVerweis"].ToString();
        df.VorlageQuelle.UDVSchluesselFeld = m_DBPara.Reader["QuelleUDVSchluesselFeld"].ToString();
        df.VorlageQuelle.UDVSchluesselWert = m_DBPara.Reader["QuelleUDVSchluesselWert"].ToString();
        df.VorlageQuelle.ObjektBezeichner = m_DBPara.Reader["QuelleObjektBezeichner"].ToString();
        df.VorlageZiel.DateiName = m_DBPara.Reader["ZielDatei"].ToString();
        df.VorlageZiel.UDVTabId = m_DBPara.Reader["ZielUDVTabId"].ToString();
        df.VorlageZiel.UDVBezeichnerPfad = m_DBPara.Reader["ZielUDVBezeichnerPfad"].ToString();
        df.VorlageZiel.Ordner = m_DBPara.Reader["ZielOrdner"].ToString();
        df.VorlageZiel.Bezeichnung = m_DBPara.Reader["ZielBezeichnung"].ToString();
        df.VorlageZiel.ErstelltAm = m_DBPara.Reader["ZielErstelltAm"].ToString();
        df.VorlageZiel.ErfasstAm = m_DBPara.Reader["ZielErfasstAm"].ToString();
        df.VorlageZiel.ErfasstVon = m_DBPara.Reader["ZielErfasstVon"].ToString();
        df.VorlageZiel.Bemerkung = m_DBPara.Reader["ZielBemerkung"].ToString();
        df.VorlageZiel.UDVVerweis = m_DBPara.Reader["ZielUDVVerweis"].ToString();
        df.VorlageZiel.UDVSchluesselFeld = m_DBPara.Reader["ZielUDVSchluesselFeld"].ToString();
        df.VorlageZiel.UDVSchluesselWert = m_DBPara.Reader["ZielUDVSchluesselWert"].ToString();
        df.VorlageZiel.ObjektBezeichner = m_DBPara.Reader["ZielObjektBezeichner"].ToString();
        m_Dokumentenfunktionen.Add(df);
      }
      if (m_DBPara.Reader != null)
      {
        m_DBPara.Reader.Close();
      }
      if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("  ENDE: \t- HOLE DOKUMENTENFUNKTIONEN -"));
      return true;
    }

    /// <summary>
    /// Processes every loaded function with its own log file; any failing step logs, writes the log
    /// row and moves on to the next function, so one broken function does not stop the others but
    /// makes the method return false.
    /// </summary>
    private bool DokumentenFunktionenAusfuehren()
    {
      if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("  START:\t- DOKUMENTENFUNKTIONEN AUSFUEHREN -"));
      bool fgFehler = false;
      foreach (Dokumentenfunktion df in m_Dokumentenfunktionen)
      {
        // The log of the previous function is closed before a new log file is created.
        if (m_LogFunktion != null)
        {
          m_LogFunktion.Schliessen();
          m_LogFunktion = null;
        }
        // Spaces are removed from theme and description, and the timestamp separates runs, so a
        // function named "Akten Archiv" with description "Alt" gets a file beginning with
        // "Dokumentenfunktionen_AktenArchiv_Alt_".
        m_LogDateiFunktion = Path.Combine(Path.GetTempPath(), string.Format("Dokumentenfunktionen_{0}_{1}_{2}-{3:00}-{4:00}_{5:00}-{6:00}-{7:00}.log", df.Thema.Replace(" ", ""), df.Beschreibung.Replace(" ", ""), DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
        m_LogFunktion = new SYVELIO.Log(m_LogDateiFunktion, SYVELIO.Log.Stufe.Ausfuehrlich);

        LogEintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  ------------------"));
        LogEintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  DOKUMENTENFUNKTION: {0} {1}", df.Thema, df.Beschreibung));

        // Delete mode runs the function's SelectSQL directly on the main document store and does
        // not use the function's data source, its parameters or origins.
        if (m_Art == "LÖSCHEN")
        {
          if (LoeschDokumenteErmitteln(df) == false)
          {
            LogEintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Dokumente ermitteln fehlgeschlagen! Id Funktion: {0}", df.Id));
            ProtokollSchreiben(df);
            m_fgZeigeLog = true;
            fgFehler = true;
            continue;
          }
          if (LoeschDokumenteLoeschen(df) == false)
          {
            LogEintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Dokumente loeschen fehlgeschlagen! Id Funktion: {0}", df.Id));
            ProtokollSchreiben(df);
            m_fgZeigeLog = true;
            fgFehler = true;
            continue;
          }
          // The singular or plural noun follows the count, so one deletion is reported as
          // "Dokument".
          LogEintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Es wurden {0} {1} geloescht.", df.GeloeschteDokumente, (df.GeloeschteDokumente == 1 ? "Dokument" : "Dokumente")));
        }
        else
        {
          // The order of these steps matters: ParameterErmitteln runs SelectSQL on m_DB, so the
          // data source must be connected first; origins are named by ParameterErmitteln;
          // DokumenteErmitteln needs parameters and origins; FunktionAusfuehren needs the
          // documents.
          if (VerbindeDatenQuelle(df.Datenquelle) == false)
          {
            LogEintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Datenquelle verbinden fehlgeschlagen! Id Funktion: {0}, Datenquelle: {1}", df.Id, df.Datenquelle));
            ProtokollSchreiben(df);
            m_fgZeigeLog = true;
            fgFehler = true;
            continue;
          }
          if (ParameterErmitteln(df) == false)
          {
            LogEintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Parameter ermitteln fehlgeschlagen! Id Funktion: {0}", df.Id));
            ProtokollSchreiben(df);
            m_fgZeigeLog = true;
            fgFehler = true;
            continue;
          }
          if (HerkuenfteErmitteln(df) == false)
          {
            LogEintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Herkuenfte ermitteln fehlgeschlagen! Id Funktion: {0}", df.Id));
            ProtokollSchreiben(df);
            m_fgZeigeLog = true;
            fgFehler = true;
            continue;
          }
          if (DokumenteErmitteln(df) == false)
          {
            LogEintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Dokumente ermitteln fehlgeschlagen! Id Funktion: {0}", df.Id));
            ProtokollSchreiben(df);
            m_fgZeigeLog = true;
            fgFehler = true;
            continue;
          }
          if (FunktionAusfuehren(df) == false)
          {
            LogEintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Funktion ausfuehren fehlgeschlagen! Id Funktion: {0}", df.Id));
            ProtokollSchreiben(df);
            m_fgZeigeLog = true;
            fgFehler = true;
            continue;
          }
        }
        // Every processed function gets exactly one log row, whether it succeeded here or failed
        // in one of the branches above.
        ProtokollSchreiben(df);
        // Origin connections are closed only on this success path; the continue statements above
        // skip it.
        VerbindungenSchliessen(df);
      }
      if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("  ENDE: \t- DOKUMENTENFUNKTIONEN AUSFUEHREN -"));
      return !fgFehler;
    }

    /// <summary>
    /// Runs the function's SelectSQL on its data source; each column except OBJEKTHERKUNFT becomes
    /// an upper-cased parameter name, and each row becomes a Datensatz of name and value pairs
    /// placed into its origin. A query without rows counts as failure for the function.
    /// </summary>
    private bool ParameterErmitteln(Dokumentenfunktion funktion)
    {
      if (m_DB.SQLAbfrage(funktion.SelectSQL) == false)
      {
        LogEintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", funktion.SelectSQL));
        if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
        {
          m_DB.Reader.Close();
        }
        return false;
      }
      if (m_DB.Reader.HasRows == false)
      {
        LogEintrag(SYVELIO.Log.Wichtigkeit.Hinweis, string.Format("        \t  SQL liefert keine Werte:\r\n\r\n{0}\r\n", funktion.SelectSQL));
        if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
        {
          m_DB.Reader.Close();
        }
        return false;
      }
      List<string> lstParaNamen = new List<string>();
      // Column names are collected before any row is read, because the origin query below closes
      // this reader.
      for (int i = 0; i < m_DB.Reader.FieldCount; i++)
      {
        if (m_DB.Reader.GetName(i).ToUpper() == "OBJEKTHERKUNFT")
        {
          funktion.fgHerkuenfteVorhanden = true;
        }
        else
        {
          // Names are upper-cased, so placeholders in templates must be written in upper case,
          // such as ^NR$ for a column Nr.
          lstParaNamen.Add(m_DB.Reader.GetName(i).ToUpper());
        }
      }
      if (funktion.fgHerkuenfteVorhanden == true)
      {
        LogEintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Herkuenfte vorhanden!"));
        if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
        {
          m_DB.Reader.Close();
        }
        // The distinct origins come from wrapping SelectSQL as a subquery without an alias; every
        // row of the main query therefore finds its origin among these names.
        string strSQLHerkunft = string.Format(@"SELECT DISTINCT OBJEKTHERKUNFT FROM ({0}) ORDER BY 1", funktion.SelectSQL);
        if (m_fgDebug == true)
        {
          LogEintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Herkunft SQL:\r\n\r\n{0}\r\n", strSQLHerkunft));
        }
        if (m_DB.SQLAbfrage(strSQLHerkunft) == false)
        {
          LogEintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Herkunft SQL fehlgeschlagen:\r\n\r\n{0}\r\n", strSQLHerkunft));
          if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
          {
            m_DB.Reader.Close();
          }
          return false;
        }
        if (m_DB.Reader.HasRows == false)
        {
          LogEintrag(SYVELIO.Log.Wichtigkeit.Hinweis, string.Format("        \t  Herkunft SQL liefert keine Werte:\r\n\r\n{0}\r\n", strSQLHerkunft));
          if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
          {
            m_DB.Reader.Close();
          }
          return false;
        }
        while (m_DB.Reader.Read() == true)
        {
          Datenherkunft h = new Datenherkunft();
          // Origin names are trimmed here and when rows are matched below, so trailing spaces in
          // the data do not split one origin in two.
          h.Name = m_DB.Reader["OBJEKTHERKUNFT"].ToString().Trim();
          funktion.Datenherkuenfte.Add(h);
        }
        if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
        {
          m_DB.Reader.Close();
        }

        // SelectSQL is run again because the first reader was closed to query the origins; the
        // loop below reads this second result.
        if (m_DB.SQLAbfrage(funktion.SelectSQL) == false)
        {
          LogEintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", funktion.SelectSQL));
          if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
          {
            m_DB.Reader.Close();
          }
          return false;
        }
        if (m_DB.Reader.HasRows == false)
        {
          LogEintrag(SYVELIO.Log.Wichtigkeit.Hinweis, string.Format("        \t  SQL liefert keine Werte:\r\n\r\n{0}\r\n", funktion.SelectSQL));
          if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
          {
            m_DB.Reader.Close();
          }
          return false;
        }
      }
      else
      {
        LogEintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Keine Herkuenfte vorhanden."));
        // Without an origin column, one unnamed origin mirrors the main store's connection,
        // folder, MDB path and mode, so the rest of the pipeline can treat both cases alike.
        Datenherkunft h = new Datenherkunft();
        h.DBDoku = m_DBDoku;
        h.DokuVwgOrdner = m_DokuVwgOrdner;
        h.DokuVwgMdb = m_DokuVwgMdb;
        h.DBDokuAlternativ = m_DBDokuAlternativ;
        h.DBMSDoku = m_DBMSDoku;
        h.DokuVwgDatenquelle = m_DokuVwgDatenquelle;
        h.fgDokuAlternativ = m_fgDokuAlternativ;
        funktion.Datenherkuenfte.Add(h);
      }
      // Example: with columns NR and OBJEKTHERKUNFT and a row (42, "A"), a Datensatz with NR =
      // "42" is added to origin "A".
      while (m_DB.Reader.Read() == true)
      {
        Datensatz ds = new Datensatz();
        foreach (string ParaName in lstParaNamen)
        {
          DokumentenParameter p = new DokumentenParameter();
          p.Name = ParaName;
          // Values are trimmed text; a NULL value becomes "".
          p.Wert = m_DB.Reader[ParaName].ToString().Trim();
          ds.Parameter.Add(p);
          if (m_fgDebug == true)
          {
            LogEintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Parameter: {0} = {1}", p.Name, p.Wert));
          }
        }
        if (funktion.fgHerkuenfteVorhanden == true)
        {
          foreach (Datenherkunft h in funktion.Datenherkuenfte)
          {
            if (h.Name == m_DB.Reader["OBJEKTHERKUNFT"].ToString().Trim())
            {
              h.Datensaetze.Add(ds);
            }
          }
        }
        else
        {
          // Index 0 is the single origin created above.
          funktion.Datenherkuenfte[0].Datensaetze.Add(ds);
        }
      }
      if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
      {
        m_DB.Reader.Close();
      }
      return true;
    }

    /// <summary>
    /// For each origin, reads its project folder from T_Vwg_AppHerkunft and connects its parameter
    /// and document databases; functions without origins pass straight through with true.
    /// </summary>
    private bool HerkuenfteErmitteln(Dokumentenfunktion funktion)
    {
      if (funktion.fgHerkuenfteVorhanden == true)
      {
        foreach (Datenherkunft h in funktion.Datenherkuenfte)
        {
          string strSQL = String.Format(@"SELECT
                                           ProjektOrdner,
                                           ProjektOrdnerSYVELIO
                                         FROM
                                           T_Vwg_AppHerkunft
                                         WHERE
                                           Herkunft = '{0}'", h.Name.Replace("'", "''"));
          if (m_DBPara.SQLAbfrage(strSQL) == false)
          {
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Herkunft einlesen fehlgeschlagen! Herkunft: {0}", h.Name));
            return false;
          }
          // An origin name missing from T_Vwg_AppHerkunft ends the function with false.
          if (m_DBPara.Reader.HasRows == false)
          {
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Herkunft hat keine Daten! Herkunft: {0}", h.Name));
            return false;
          }
          // Only the first matching row of T_Vwg_AppHerkunft is used. The SYVELIO column is read when
          // a marker file was found.
          if (m_DBPara.Reader.Read() == true)
          {
            if (m_fgSYVELIO == true)
            {
              h.ProjektVerzeichnis = m_DBPara.Reader["ProjektOrdnerSYVELIO"].ToString().Trim();
            }
            else
            {
              h.ProjektVerzeichnis = m_DBPara.Reader["ProjektOrdner"].ToString().Trim();
            }
          }
          m_DBPara.Reader.Close();

          // A folder that does not exist as given is tried relative to the parameter MDB folder,
          // so "Projekte\A" next to C:\P\cvUDV.mdb becomes C:\P\Projekte\A; if neither exists,
          // only a warning is logged and the connection attempt still runs.
          if (!Directory.Exists(h.ProjektVerzeichnis))
          {
            string newPath = Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), h.ProjektVerzeichnis);

            if (Directory.Exists(newPath))
            {
              h.ProjektVerzeichnis = newPath;
            }
            else
            {
              if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hinweis, string.Format("      \t  Pfad '{0}' existiert nicht! Herkunft: {1}", h.ProjektVerzeichnis, h.Name));
              m_fgWarnungenAufgetreten = true;
            }
          }

          // The first origin that fails to connect ends the loop, so later origins are not
          // connected.
          if (DokuDBHerkunftVerbindungHerstellen(h) == false)
          {
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Datenherkunft Dokumenten DB verbinden fehlgeschlagen!");
            m_fgFehlerAufgetreten = true;
            return false;
          }
        }
      }
      return true;
    }

    /// <summary>
    /// For every parameter row of every origin, queries the main document store for source
    /// documents matching the non-blank fields of VorlageQuelle, and prepares for each match a
    /// target Dokument filled from VorlageZiel, the parameters and the source values. Source
    /// documents always come from the main store; origins only decide where the targets go.
    /// </summary>
    private bool DokumenteErmitteln(Dokumentenfunktion funktion)
    {
      string strParameter;
      string strSQL;
      foreach (Datenherkunft h in funktion.Datenherkuenfte)
      {
        foreach (Datensatz ds in h.Datensaetze)
        {
          // SQL aufbauen
          strParameter = "";

          // A template value containing % is compared with LIKE, any other value with =; the value
          // is inserted as written and its placeholders are replaced later in the finished SQL.
          if (!string.IsNullOrWhiteSpace(funktion.VorlageQuelle.DateiName))
          {
            strParameter = strParameter + string.Format(@"
  AND DateiName {0} '{1}'",
            funktion.VorlageQuelle.DateiName.Contains("%") ? "LIKE" : "=",
            funktion.VorlageQuelle.DateiName);
          }

          if (!string.IsNullOrWhiteSpace(funktion.VorlageQuelle.UDVTabId))
          {
            strParameter = strParameter + string.Format(@"
  AND UDVTabId {0} '{1}'",
            funktion.VorlageQuelle.UDVTabId.Contains("%") ? "LIKE" : "=",
            funktion.VorlageQuelle.UDVTabId);
          }

          if (!string.IsNullOrWhiteSpace(funktion.VorlageQuelle.UDVBezeichnerPfad))
          {
            strParameter = strParameter + string.Format(@"
  AND UDVBezeichnerPfad {0} '{1}'",
            funktion.VorlageQuelle.UDVBezeichnerPfad.Contains("%") ? "LIKE" : "=",
            funktion.VorlageQuelle.UDVBezeichnerPfad);
          }

          if (!string.IsNullOrWhiteSpace(funktion.VorlageQuelle.Ordner))
          {
            strParameter = strParameter + string.Format(@"
  AND Ordner {0} '{1}'",
            funktion.VorlageQuelle.Ordner.Contains("%") ? "LIKE" : "=",
            funktion.VorlageQuelle.Ordner);
          }

          if (!string.IsNullOrWhiteSpace(funktion.VorlageQuelle.Bezeichnung))
          {
            strParameter = strParameter + string.Format(@"
  AND Bezeichnung {0} '{1}'",
            funktion.VorlageQuelle.Bezeichnung.Contains("%") ? "LIKE" : "=",
            funktion.VorlageQuelle.Bezeichnung);
          }

          // Date fields without % go through SQLAusDate, so "^DATUM$" becomes CDATE('^DATUM$') in
          // Jet mode before the parameter value replaces the placeholder.
          if (!string.IsNullOrWhiteSpace(funktion.VorlageQuelle.ErstelltAm))
          {
            strParameter = strParameter + string.Format(@"
  AND ErstelltAm {0} {1}",
            funktion.VorlageQuelle.ErstelltAm.Contains("%") ? "LIKE" : "=",
            funktion.VorlageQuelle.ErstelltAm.Contains("%") ? "'" + funktion.VorlageQuelle.ErstelltAm + "'" : SQLAusDate(funktion.VorlageQuelle.ErstelltAm));
          }

          if (!string.IsNullOrWhiteSpace(funktion.VorlageQuelle.ErfasstAm))
          {
            strParameter = strParameter + string.Format(@"
  AND ErfasstAm {0} {1}",
            funktion.VorlageQuelle.ErfasstAm.Contains("%") ? "LIKE" : "=",
            funktion.VorlageQuelle.ErfasstAm.Contains("%") ? "'" + funktion.VorlageQuelle.ErfasstAm + "'" : SQLAusDate(funktion.VorlageQuelle.ErfasstAm));
          }

          if (!string.IsNullOrWhiteSpace(funktion.VorlageQuelle.ErfasstVon))
          {
            strParameter = strParameter + string.Format(@"
  AND ErfasstVon {0} '{1}'",
            funktion.VorlageQuelle.ErfasstVon.Contains("%") ? "LIKE" : "=",
            funktion.VorlageQuelle.ErfasstVon);
          }

          if (!string.IsNullOrWhiteSpace(funktion.VorlageQuelle.Bemerkung))
          {
            strParameter = strParameter + string.Format(@"
  AND Bemerkung {0} '{1}'",
            funktion.VorlageQuelle.Bemerkung.Contains("%") ? "LIKE" : "=",
            funktion.VorlageQuelle.Bemerkung);
          }

          if (!string.IsNullOrWhiteSpace(funktion.VorlageQuelle.UDVVerweis))
          {
            strParameter = strParameter + string.Format(@"
  AND UDVVerweis {0} '{1}'",
            funktion.VorlageQuelle.UDVVerweis.Contains("%") ? "LIKE" : "=",
            funktion.VorlageQuelle.UDVVerweis);
          }

          if (!string.IsNullOrWhiteSpace(funktion.VorlageQuelle.UDVSchluesselFeld))
          {
            strParameter = strParameter + string.Format(@"
  AND UDVSchluesselFeld {0} '{1}'",
            funktion.VorlageQuelle.UDVSchluesselFeld.Contains("%") ? "LIKE" : "=",
            funktion.VorlageQuelle.UDVSchluesselFeld);
          }

          if (!string.IsNullOrWhiteSpace(funktion.VorlageQuelle.UDVSchluesselWert))
          {
            strParameter = strParameter + string.Format(@"
  AND UDVSchluesselWert {0} '{1}'",
            funktion.VorlageQuelle.UDVSchluesselWert.Contains("%") ? "LIKE" : "=",
            funktion.VorlageQuelle.UDVSchluesselWert);
          }

          if (!string.IsNullOrWhiteSpace(funktion.VorlageQuelle.ObjektBezeichner))
          {
            strParameter = strParameter + string.Format(@"
  AND ObjektBezeichner {0} '{1}'",
            funktion.VorlageQuelle.ObjektBezeichner.Contains("%") ? "LIKE" : "=",
            funktion.VorlageQuelle.ObjektBezeichner);
          }

          // "1 = 1" lets every condition start with AND; with no template field set, the query
          // selects every document.
          strSQL = String.Format(@"
SELECT
  *
FROM
  T_Dokumente
WHERE
  1 = 1{0}", strParameter);

          foreach (DokumentenParameter par in ds.Parameter)
          {
            // Example: Ordner template "^NR$%" and parameter NR = 42 turn "AND Ordner LIKE
            // '^NR$%'" into "AND Ordner LIKE '42%'"; quotes in the value are doubled.
            strSQL = strSQL.Replace(string.Format("^{0}$", par.Name), par.Wert.Replace("'", "''"));
          }

          if (m_fgDebug == true)
          {
            LogEintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  SQL:\r\n\r\n{0}\r\n", strSQL));
          }

          // Main-store queries pick the Jet or the alternative connection by m_fgDokuAlternativ
          // throughout this method.
          if ((!m_fgDokuAlternativ) ? (m_DBDoku.SQLAbfrage(strSQL) == false) : (m_DBDokuAlternativ.SQLAbfrage(strSQL) == false))
          {
            LogEintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", strSQL));
            if (!m_fgDokuAlternativ)
            {
              if (m_DBDoku.Reader != null && !m_DBDoku.Reader.IsClosed)
              {
                m_DBDoku.Reader.Close();
              }
            }
            else
            {
              if (m_DBDokuAlternativ.Reader != null && !m_DBDokuAlternativ.Reader.IsClosed)
              {
                m_DBDokuAlternativ.Reader.Close();
              }
            }
            return false;
          }
          if ((!m_fgDokuAlternativ) ? (m_DBDoku.Reader.HasRows == true) : (m_DBDokuAlternativ.Reader.HasRows == true))
          {
            while ((!m_fgDokuAlternativ) ? (m_DBDoku.Reader.Read() == true) : (m_DBDokuAlternativ.Reader.Read() == true))
            {
              DokumentenDatensatz d = new DokumentenDatensatz();
              Dokument doku = new Dokument();
              if (!m_fgDokuAlternativ)
              {
                doku.DokuId = Convert.ToInt32(m_DBDoku.Reader["DokuId"]);
                doku.Ordner = m_DBDoku.Reader["Ordner"].ToString().Trim();
                doku.Bezeichnung = m_DBDoku.Reader["Bezeichnung"].ToString().Trim();
                doku.DateiName = m_DBDoku.Reader["DateiName"].ToString().Trim();
                doku.ErstelltAm = m_DBDoku.Reader["ErstelltAm"].ToString().Trim();
                doku.ErfasstAm = m_DBDoku.Reader["ErfasstAm"].ToString().Trim();
                doku.ErfasstVon = m_DBDoku.Reader["ErfasstVon"].ToString().Trim();
                doku.Bemerkung = m_DBDoku.Reader["Bemerkung"].ToString().Trim();
                doku.DateiPfadOri = m_DBDoku.Reader["DateiPfadOri"].ToString().Trim();
                doku.UDVVerweis = m_DBDoku.Reader["UDVVerweis"].ToString().Trim();
                doku.UDVTabId = m_DBDoku.Reader["UDVTabId"].ToString().Trim();
                doku.UDVSchluesselFeld = m_DBDoku.Reader["UDVSchluesselFeld"].ToString().Trim();
                doku.UDVSchluesselWert = m_DBDoku.Reader["UDVSchluesselWert"].ToString().Trim();
                doku.ObjektBezeichner = m_DBDoku.Reader["ObjektBezeichner"].ToString().Trim();
                doku.UDVBezeichnerPfad = m_DBDoku.Reader["UDVBezeichnerPfad"].ToString().Trim();
                doku.Aufnahmedatum = m_DBDoku.Reader["Aufnahmedatum"].ToString().Trim();
                // Jet returns a value Convert.ToBoolean accepts, while the alternative store is
                // read as text and only "1" counts as encrypted.
                doku.verschluesselt = Convert.ToBoolean(m_DBDoku.Reader["verschluesselt"]);
              }
              else
              {
                doku.DokuId = Convert.ToInt32(m_DBDokuAlternativ.Reader["DokuId"]);
                doku.Ordner = m_DBDokuAlternativ.Reader["Ordner"].ToString().Trim();
                doku.Bezeichnung = m_DBDokuAlternativ.Reader["Bezeichnung"].ToString().Trim();
                doku.DateiName = m_DBDokuAlternativ.Reader["DateiName"].ToString().Trim();
                doku.ErstelltAm = m_DBDokuAlternativ.Reader["ErstelltAm"].ToString().Trim();
                doku.ErfasstAm = m_DBDokuAlternativ.Reader["ErfasstAm"].ToString().Trim();
                doku.ErfasstVon = m_DBDokuAlternativ.Reader["ErfasstVon"].ToString().Trim();
                doku.Bemerkung = m_DBDokuAlternativ.Reader["Bemerkung"].ToString().Trim();
                doku.DateiPfadOri = m_DBDokuAlternativ.Reader["DateiPfadOri"].ToString().Trim();
                doku.UDVVerweis = m_DBDokuAlternativ.Reader["UDVVerweis"].ToString().Trim();
                doku.UDVTabId = m_DBDokuAlternativ.Reader["UDVTabId"].ToString().Trim();
                doku.UDVSchluesselFeld = m_DBDokuAlternativ.Reader["UDVSchluesselFeld"].ToString().Trim();
                doku.UDVSchluesselWert = m_DBDokuAlternativ.Reader["UDVSchluesselWert"].ToString().Trim();
                doku.ObjektBezeichner = m_DBDokuAlternativ.Reader["ObjektBezeichner"].ToString().Trim();
                doku.UDVBezeichnerPfad = m_DBDokuAlternativ.Reader["UDVBezeichnerPfad"].ToString().Trim();
                doku.Aufnahmedatum = m_DBDokuAlternativ.Reader["Aufnahmedatum"].ToString().Trim();
                doku.verschluesselt = m_DBDokuAlternativ.Reader["verschluesselt"].ToString() == "1" ? true : false;
              }
              // The target starts blank except for the original path, the capture date and the
              // encryption flag, which are copied from the source; other fields are filled only
              // where VorlageZiel has a value.
              d.Quelle = doku;
              // Ziel vorbelegen
              d.Ziel = new Dokument();
              d.Ziel.DateiPfadOri = doku.DateiPfadOri;
              d.Ziel.Aufnahmedatum = doku.Aufnahmedatum;
              d.Ziel.verschluesselt = doku.verschluesselt;
              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.DateiName))
              {
                d.Ziel.DateiName = funktion.VorlageZiel.DateiName;
              }
              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.Ordner))
              {
                d.Ziel.Ordner = funktion.VorlageZiel.Ordner;
              }
              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.Bezeichnung))
              {
                d.Ziel.Bezeichnung = funktion.VorlageZiel.Bezeichnung;
              }
              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.ErstelltAm))
              {
                d.Ziel.ErstelltAm = funktion.VorlageZiel.ErstelltAm;
              }
              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.ErfasstAm))
              {
                d.Ziel.ErfasstAm = funktion.VorlageZiel.ErfasstAm;
              }
              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.ErfasstVon))
              {
                d.Ziel.ErfasstVon = funktion.VorlageZiel.ErfasstVon;
              }
              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.Bemerkung))
              {
                d.Ziel.Bemerkung = funktion.VorlageZiel.Bemerkung;
              }
              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.UDVVerweis))
              {
                d.Ziel.UDVVerweis = funktion.VorlageZiel.UDVVerweis;
              }
              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.UDVTabId))
              {
                d.Ziel.UDVTabId = funktion.VorlageZiel.UDVTabId;
              }
              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.UDVSchluesselFeld))
              {
                d.Ziel.UDVSchluesselFeld = funktion.VorlageZiel.UDVSchluesselFeld;
              }
              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.UDVSchluesselWert))
              {
                d.Ziel.UDVSchluesselWert = funktion.VorlageZiel.UDVSchluesselWert;
              }
              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.ObjektBezeichner))
              {
                d.Ziel.ObjektBezeichner = funktion.VorlageZiel.ObjektBezeichner;
              }
              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.UDVBezeichnerPfad))
              {
                d.Ziel.UDVBezeichnerPfad = funktion.VorlageZiel.UDVBezeichnerPfad;
              }
              // Parameters are replaced first and source placeholders next, so a target name
              // "^NR$_^QuelleDatei$" with NR = 42 and source file "a.pdf" becomes "42_a.pdf".
              foreach (DokumentenParameter par in ds.Parameter)
              { // die Parameter im Ziel ersetzen
                d.Ziel.DateiName = d.Ziel.DateiName.Replace(string.Format("^{0}$", par.Name), par.Wert);
                d.Ziel.Ordner = d.Ziel.Ordner.Replace(string.Format("^{0}$", par.Name), par.Wert);
                d.Ziel.Bezeichnung = d.Ziel.Bezeichnung.Replace(string.Format("^{0}$", par.Name), par.Wert);
                d.Ziel.ErstelltAm = d.Ziel.ErstelltAm.Replace(string.Format("^{0}$", par.Name), par.Wert);
                d.Ziel.ErfasstAm = d.Ziel.ErfasstAm.Replace(string.Format("^{0}$", par.Name), par.Wert);
                d.Ziel.ErfasstVon = d.Ziel.ErfasstVon.Replace(string.Format("^{0}$", par.Name), par.Wert);
                d.Ziel.Bemerkung = d.Ziel.Bemerkung.Replace(string.Format("^{0}$", par.Name), par.Wert);
                d.Ziel.UDVVerweis = d.Ziel.UDVVerweis.Replace(string.Format("^{0}$", par.Name), par.Wert);
                d.Ziel.UDVTabId = d.Ziel.UDVTabId.Replace(string.Format("^{0}$", par.Name), par.Wert);
                d.Ziel.UDVSchluesselFeld = d.Ziel.UDVSchluesselFeld.Replace(string.Format("^{0}$", par.Name), par.Wert);
                d.Ziel.UDVSchluesselWert = d.Ziel.UDVSchluesselWert.Replace(string.Format("^{0}$", par.Name), par.Wert);
                d.Ziel.ObjektBezeichner = d.Ziel.ObjektBezeichner.Replace(string.Format("^{0}$", par.Name), par.Wert);
                d.Ziel.UDVBezeichnerPfad = d.Ziel.UDVBezeichnerPfad.Replace(string.Format("^{0}$", par.Name), par.Wert);
              }
              // Ziel mit der Quelle initialisieren
              d.Ziel.DateiName = d.Ziel.DateiName.Replace("^QuelleDatei$", d.Quelle.DateiName);
              d.Ziel.Ordner = d.Ziel.Ordner.Replace("^QuelleOrdner$", d.Quelle.Ordner);
              d.Ziel.Bezeichnung = d.Ziel.Bezeichnung.Replace("^QuelleBezeichnung$", d.Quelle.Bezeichnung);
              d.Ziel.ErstelltAm = d.Ziel.ErstelltAm.Replace("^QuelleErstelltAm$", d.Quelle.ErstelltAm);
              d.Ziel.ErfasstAm = d.Ziel.ErfasstAm.Replace("^QuelleErfasstAm$", d.Quelle.ErfasstAm);
              d.Ziel.ErfasstVon = d.Ziel.ErfasstVon.Replace("^QuelleErfasstVon$", d.Quelle.ErfasstVon);
              d.Ziel.Bemerkung = d.Ziel.Bemerkung.Replace("^QuelleBemerkung$", d.Quelle.Bemerkung);
              d.Ziel.UDVVerweis = d.Ziel.UDVVerweis.Replace("^QuelleUDVVerweis$", d.Quelle.UDVVerweis);
              d.Ziel.UDVTabId = d.Ziel.UDVTabId.Replace("^QuelleUDVTabId$", d.Quelle.UDVTabId);
              d.Ziel.UDVSchluesselFeld = d.Ziel.UDVSchluesselFeld.Replace("^QuelleUDVSchluesselFeld$", d.Quelle.UDVSchluesselFeld);
              d.Ziel.UDVSchluesselWert = d.Ziel.UDVSchluesselWert.Replace("^QuelleUDVSchluesselWert$", d.Quelle.UDVSchluesselWert);
              d.Ziel.ObjektBezeichner = d.Ziel.ObjektBezeichner.Replace("^QuelleObjektBezeichner$", d.Quelle.ObjektBezeichner);
              d.Ziel.UDVBezeichnerPfad = d.Ziel.UDVBezeichnerPfad.Replace("^QuelleUDVBezeichnerPfad$", d.Quelle.UDVBezeichnerPfad);

              ds.Dokumente.Add(d);
            }
          }
          // The reader is closed after each parameter row, because the next row reuses the same
          // connection.
          if (!m_fgDokuAlternativ)
          {
            if (m_DBDoku.Reader != null && !m_DBDoku.Reader.IsClosed)
            {
              m_DBDoku.Reader.Close();
            }
          }
          else
          {
            if (m_DBDokuAlternativ.Reader != null && !m_DBDokuAlternativ.Reader.IsClosed)
            {
              m_DBDokuAlternativ.Reader.Close();
            }
          }
          if (m_fgDebug == true)
          {
            LogEintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Anzahl Dokumente: {0}", ds.Dokumente.Count));
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Turns the prepared documents into actions per origin: copy and move add an INSERT and
    /// possibly a file copy, move and delete add a DELETE and possibly a file deletion; after each
    /// origin's documents, AktionenDurchfuehren applies its collected actions.
    /// </summary>
    private bool FunktionAusfuehren(Dokumentenfunktion funktion)
    {
      if (!string.IsNullOrWhiteSpace(funktion.SQL))
      {
        // The extra SQL text is split at every '#' and blank parts are dropped, so "UPDATE a #
        // UPDATE b" yields two statements.
        string[] strSQLs = funktion.SQL.Split('#');
        foreach (string strSQL in strSQLs)
        {
          if (!string.IsNullOrWhiteSpace(strSQL))
          {
            funktion.SQLs.Add(strSQL);
          }
        }
      }
      foreach (Datenherkunft h in funktion.Datenherkuenfte)
      {
        foreach (Datensatz ds in h.Datensaetze)
        {
          foreach (DokumentenDatensatz d in ds.Dokumente)
          {
            // Überprüfen ob der Ziel-Dokument-Datensatz vorhanden ist
            if (funktion.Funktion.ToUpper().Contains("Kopieren".ToUpper()) || funktion.Funktion.ToUpper().Contains("Verschieben".ToUpper()))
            {
              // The existence check runs against the origin's store, which is also where the
              // INSERT will run.
              if ((!h.fgDokuAlternativ) ? (DokumentVorhanden(d.Ziel, ref h.DBDoku) == false) : (DokumentVorhanden(d.Ziel, ref h.DBDokuAlternativ) == false))
              {
                LogEintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ermitteln ob das Dokument schon vorhanden ist!"));
                return false;
              }
              if (d.Ziel.fgVorhanden == true)
              {
                LogEintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Dokument schon vorhanden! Bezeichnerpfad: {0}, Datei: {1}", d.Ziel.UDVBezeichnerPfad, d.Ziel.DateiName));
                // An existing target skips the rest of this document, including the DELETE below,
                // so a move whose target already exists leaves the source untouched.
                continue;
              }

              // Columns are chosen by which VorlageZiel fields are non-blank, while DateiPfadOri
              // and Aufnahmedatum depend on the values copied into the target; the value list
              // below must follow the same conditions in the same order or columns and values no
              // longer line up.
              string strF = "";
              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.DateiName))
              {
                if (string.IsNullOrWhiteSpace(strF))
                {
                  strF = strF + "DateiName";
                }
                else
                {
                  strF = strF + ",DateiName";
                }
              }
              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.Ordner))
              {
                if (string.IsNullOrWhiteSpace(strF))
                {
                  strF = strF + "Ordner";
                }
                else
                {
                  strF = strF + ",Ordner";
                }
              }
              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.Bezeichnung))
              {
                if (string.IsNullOrWhiteSpace(strF))
                {
                  strF = strF + "Bezeichnung";
                }
                else
                {
                  strF = strF + ",Bezeichnung";
                }
              }
              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.ErstelltAm))
              {
                if (string.IsNullOrWhiteSpace(strF))
                {
                  strF = strF + "ErstelltAm";
                }
                else
                {
                  strF = strF + ",ErstelltAm";
                }
              }
              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.ErfasstAm))
              {
                if (string.IsNullOrWhiteSpace(strF))
                {
                  strF = strF + "ErfasstAm";
                }
                else
                {
                  strF = strF + ",ErfasstAm";
                }
              }
              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.ErfasstVon))
              {
                if (string.IsNullOrWhiteSpace(strF))
                {
                  strF = strF + "ErfasstVon";
                }
                else
                {
                  strF = strF + ",ErfasstVon";
                }
              }
              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.Bemerkung))
              {
                if (string.IsNullOrWhiteSpace(strF))
                {
                  strF = strF + "Bemerkung";
                }
                else
                {
                  strF = strF + ",Bemerkung";
                }
              }
              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.UDVVerweis))
              {
                if (string.IsNullOrWhiteSpace(strF))
                {
                  strF = strF + "UDVVerweis";
                }
                else
                {
                  strF = strF + ",UDVVerweis";
                }
              }
              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.UDVTabId))
              {
                if (string.IsNullOrWhiteSpace(strF))
                {
                  strF = strF + "UDVTabId";
                }
                else
                {
                  strF = strF + ",UDVTabId";
                }
              }
              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.UDVSchluesselFeld))
              {
                if (string.IsNullOrWhiteSpace(strF))
                {
                  strF = strF + "UDVSchluesselFeld";
                }
                else
                {
                  strF = strF + ",UDVSchluesselFeld";
                }
              }
              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.UDVSchluesselWert))
              {
                if (string.IsNullOrWhiteSpace(strF))
                {
                  strF = strF + "UDVSchluesselWert";
                }
                else
                {
                  strF = strF + ",UDVSchluesselWert";
                }
              }
              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.ObjektBezeichner))
              {
                if (string.IsNullOrWhiteSpace(strF))
                {
                  strF = strF + "ObjektBezeichner";
                }
                else
                {
                  strF = strF + ",ObjektBezeichner";
                }
              }
              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.UDVBezeichnerPfad))
              {
                if (string.IsNullOrWhiteSpace(strF))
                {
                  strF = strF + "UDVBezeichnerPfad";
                }
                else
                {
                  strF = strF + ",UDVBezeichnerPfad";
                }
              }
              if (!string.IsNullOrWhiteSpace(d.Ziel.DateiPfadOri))
              {
                if (string.IsNullOrWhiteSpace(strF))
                {
                  strF = strF + "DateiPfadOri";
                }
                else
                {
                  strF = strF + ",DateiPfadOri";
                }
              }
              if (!string.IsNullOrWhiteSpace(d.Ziel.Aufnahmedatum))
              {
                if (string.IsNullOrWhiteSpace(strF))
                {
                  strF = strF + "Aufnahmedatum";
                }
                else
                {
                  strF = strF + ",Aufnahmedatum";
                }
              }
              // verschluesselt is always the last column, so the column list is never empty.
              if (string.IsNullOrWhiteSpace(strF))
              {
                strF = strF + "verschluesselt";
              }
              else
              {
                strF = strF + ",verschluesselt";
              }



              // Example: a target template with DateiName and Ordner, a blank original path and a
              // capture date give columns DateiName,Ordner,Aufnahmedatum,verschluesselt and four
              // matching values.
              string strV = "";
              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.DateiName))
              {
                if (string.IsNullOrWhiteSpace(strV))
                {
                  strV = strV + "'" + d.Ziel.DateiName.Replace("'", "''") + "'";
                }
                else
                {
                  strV = strV + ",'" + d.Ziel.DateiName.Replace("'", "''") + "'";
                }
              }
              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.Ordner))
              {
                string Ordner = d.Ziel.Ordner;

                // The folder is normalised before insertion: doubled backslashes collapse, then
                // one trailing and one leading backslash are removed when at least two characters
                // remain, so "\Akten\\X\" becomes "Akten\X".
                if (Ordner.Contains(@"\\"))
                {
                  Ordner = Ordner.Replace(@"\\", @"\");
                }

                if (Ordner.Length >= 2 && Ordner[Ordner.Length - 1].ToString() == @"\")
                {
                  Ordner = Ordner.Substring(0, (Ordner.Length) - 1);
                }

                if (Ordner.Length >= 2 && Ordner[0].ToString() == @"\")
                {
                  Ordner = Ordner.Substring(1, (Ordner.Length) - 1);
                }

                if (string.IsNullOrWhiteSpace(strV))
                {
                  strV = strV + "'" + Ordner.Replace("'", "''") + "'";
                }
                else
                {
                  strV = strV + ",'" + Ordner.Replace("'", "''") + "'";
                }
              }

              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.Bezeichnung))
              {
                if (string.IsNullOrWhiteSpace(strV))
                {
                  strV = strV + "'" + d.Ziel.Bezeichnung.Replace("'", "''") + "'";
                }
                else
                {
                  strV = strV + ",'" + d.Ziel.Bezeichnung.Replace("'", "''") + "'";
                }
              }
              // A date field set in the template but blank after substitution is written as NULL;
              // otherwise SQLAusDateHerkunft uses the origin's mode, so the syntax matches the
              // store that runs the INSERT.
              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.ErstelltAm))
              {
                if (!string.IsNullOrWhiteSpace(d.Ziel.ErstelltAm))
                {
                  if (string.IsNullOrWhiteSpace(strV))
                  {
                    strV = strV + SQLAusDateHerkunft(d.Ziel.ErstelltAm, h.fgDokuAlternativ);
                  }
                  else
                  {
                    strV = strV + "," + SQLAusDateHerkunft(d.Ziel.ErstelltAm, h.fgDokuAlternativ);
                  }
                }
                else
                {
                  if (string.IsNullOrWhiteSpace(strV))
                  {
                    strV = strV + "NULL";
                  }
                  else
                  {
                    strV = strV + ",NULL";
                  }
                }
              }
              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.ErfasstAm))
              {
                if (!string.IsNullOrWhiteSpace(d.Ziel.ErfasstAm))
                {
                  if (string.IsNullOrWhiteSpace(strV))
                  {
                    strV = strV + SQLAusDateHerkunft(d.Ziel.ErfasstAm, h.fgDokuAlternativ);
                  }
                  else
                  {
                    strV = strV + "," + SQLAusDateHerkunft(d.Ziel.ErfasstAm, h.fgDokuAlternativ);
                  }
                }
                else
                {
                  if (string.IsNullOrWhiteSpace(strV))
                  {
                    strV = strV + "NULL";
                  }
                  else
                  {
                    strV = strV + ",NULL";
                  }
                }
              }
              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.ErfasstVon))
              {
                if (string.IsNullOrWhiteSpace(strV))
                {
                  strV = strV + "'" + d.Ziel.ErfasstVon.Replace("'", "''") + "'";
                }
                else
                {
                  strV = strV + ",'" + d.Ziel.ErfasstVon.Replace("'", "''") + "'";
                }
              }
              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.Bemerkung))
              {
                if (string.IsNullOrWhiteSpace(strV))
                {
                  strV = strV + "'" + d.Ziel.Bemerkung.Replace("'", "''") + "'";
                }
                else
                {
                  strV = strV + ",'" + d.Ziel.Bemerkung.Replace("'", "''") + "'";
                }
              }
              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.UDVVerweis))
              {
                if (string.IsNullOrWhiteSpace(strV))
                {
                  strV = strV + "'" + d.Ziel.UDVVerweis.Replace("'", "''") + "'";
                }
                else
                {
                  strV = strV + ",'" + d.Ziel.UDVVerweis.Replace("'", "''") + "'";
                }
              }
              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.UDVTabId))
              {
                if (string.IsNullOrWhiteSpace(strV))
                {
                  strV = strV + "'" + d.Ziel.UDVTabId.Replace("'", "''") + "'";
                }
                else
                {
                  strV = strV + ",'" + d.Ziel.UDVTabId.Replace("'", "''") + "'";
                }
              }
              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.UDVSchluesselFeld))
              {
                if (string.IsNullOrWhiteSpace(strV))
                {
                  strV = strV + "'" + d.Ziel.UDVSchluesselFeld.Replace("'", "''") + "'";
                }
                else
                {
                  strV = strV + ",'" + d.Ziel.UDVSchluesselFeld.Replace("'", "''") + "'";
                }
              }
              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.UDVSchluesselWert))
              {
                if (string.IsNullOrWhiteSpace(strV))
                {
                  strV = strV + "'" + d.Ziel.UDVSchluesselWert.Replace("'", "''") + "'";
                }
                else
                {
                  strV = strV + ",'" + d.Ziel.UDVSchluesselWert.Replace("'", "''") + "'";
                }
              }
              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.ObjektBezeichner))
              {
                if (string.IsNullOrWhiteSpace(strV))
                {
                  strV = strV + "'" + d.Ziel.ObjektBezeichner.Replace("'", "''") + "'";
                }
                else
                {
                  strV = strV + ",'" + d.Ziel.ObjektBezeichner.Replace("'", "''") + "'";
                }
              }
              if (!string.IsNullOrWhiteSpace(funktion.VorlageZiel.UDVBezeichnerPfad))
              {
                if (string.IsNullOrWhiteSpace(strV))
                {
                  strV = strV + "'" + d.Ziel.UDVBezeichnerPfad.Replace("'", "''") + "'";
                }
                else
                {
                  strV = strV + ",'" + d.Ziel.UDVBezeichnerPfad.Replace("'", "''") + "'";
                }
              }
              if (!string.IsNullOrWhiteSpace(d.Ziel.DateiPfadOri))
              {
                if (string.IsNullOrWhiteSpace(strV))
                {
                  strV = strV + "'" + d.Ziel.DateiPfadOri.Replace("'", "''") + "'";
                }
                else
                {
                  strV = strV + ",'" + d.Ziel.DateiPfadOri.Replace("'", "''") + "'";
                }
              }
              if (!string.IsNullOrWhiteSpace(d.Ziel.Aufnahmedatum))
              {
                if (!string.IsNullOrWhiteSpace(d.Ziel.Aufnahmedatum))
                {
                  if (string.IsNullOrWhiteSpace(strV))
                  {
                    strV = strV + SQLAusDateHerkunft(d.Ziel.Aufnahmedatum, h.fgDokuAlternativ);
                  }
                  else
                  {
                    strV = strV + "," + SQLAusDateHerkunft(d.Ziel.Aufnahmedatum, h.fgDokuAlternativ);
                  }
                }
                else
                {
                  if (string.IsNullOrWhiteSpace(strV))
                  {
                    strV = strV + "NULL";
                  }
                  else
                  {
                    strV = strV + ",NULL";
                  }
                }
              }
              if (string.IsNullOrWhiteSpace(strV))
              {
                // Jet receives "True" or "False" from bool.ToString(), the alternative store
                // receives "0" or "1".
                strV = strV + ((!h.fgDokuAlternativ) ? (d.Ziel.verschluesselt.ToString()) : (!d.Ziel.verschluesselt ? "0" : "1"));
              }
              else
              {
                strV = strV + "," + ((!h.fgDokuAlternativ) ? (d.Ziel.verschluesselt.ToString()) : (!d.Ziel.verschluesselt ? "0" : "1"));
              }
              string strInsert = string.Format("INSERT INTO T_Dokumente ({0}) VALUES({1})", strF, strV);
              if (m_fgDebug == true)
              {
                LogEintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  InsertSQL: {0}", strInsert));
              }
              // Statements are only collected here; AktionenDurchfuehren runs them after all
              // documents of the origin are prepared.
              h.DokuSQLs.Add(strInsert);
              // A file is copied when the target name differs from the source name, or when a copy
              // or move goes to an origin; without origins and with an unchanged name, source and
              // target are the same file.
              if (d.Quelle.DateiName != d.Ziel.DateiName || (funktion.fgHerkuenfteVorhanden == true && (funktion.Funktion.ToUpper().Contains("Verschieben".ToUpper()) || funktion.Funktion.ToUpper().Contains("Kopieren".ToUpper()))))
              {
                h.DateienKopieren.Add(d);
              }
            }
            if (funktion.Funktion.ToUpper().Contains("Löschen".ToUpper()) || funktion.Funktion.ToUpper().Contains("Verschieben".ToUpper()))
            {
              // DokuId is an integer, so it goes into the SQL without quotes.
              string strDelete = string.Format("DELETE FROM T_Dokumente WHERE DokuId = {0}", d.Quelle.DokuId);
              if (m_fgDebug == true)
              {
                LogEintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  DeleteSQL: {0}", strDelete));
              }
              // With origins the source record belongs to the main document store.
              if (funktion.fgHerkuenfteVorhanden == true)
              {
                h.DokuSQLsQuelle.Add(strDelete);
              }
              else
              {
                h.DokuSQLs.Add(strDelete);
              }
              // A failure while queuing the file ends the whole function with false before any
              // action of this origin has run.
              if (DateiLoeschenVormerken(d, funktion, h) == false)
              {
                LogEintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Vormerken der Datei: {0}", d.Quelle));
                return false;
              }
            }
          }
        }
        // Actions run origin by origin; a failing origin ends the method, and later origins are
        // not processed.
        if (AktionenDurchfuehren(funktion, h) == false)
        {
          LogEintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ausfuehern der Aktionen!"));
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Delete mode: runs SelectSQL on the main document store and collects DokuId and DateiName of
    /// every row, so the query must return both columns; an empty result returns true with nothing
    /// to delete.
    /// </summary>
    private bool LoeschDokumenteErmitteln(Dokumentenfunktion funktion)
    {
      if (m_fgDebug == true)
      {
        LogEintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  SQL:\r\n\r\n{0}\r\n", funktion.SelectSQL));
      }
      if ((!m_fgDokuAlternativ) ? (m_DBDoku.SQLAbfrage(funktion.SelectSQL) == false) : (m_DBDokuAlternativ.SQLAbfrage(funktion.SelectSQL) == false))
      {
        LogEintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", funktion.SelectSQL));
        if (!m_fgDokuAlternativ)
        {
          if (m_DBDoku.Reader != null && !m_DBDoku.Reader.IsClosed)
          {
            m_DBDoku.Reader.Close();
          }
        }
        else
        {
          if (m_DBDokuAlternativ.Reader != null && !m_DBDokuAlternativ.Reader.IsClosed)
          {
            m_DBDokuAlternativ.Reader.Close();
          }
        }
        return false;
      }
      if ((!m_fgDokuAlternativ) ? (m_DBDoku.Reader.HasRows == false) : (m_DBDokuAlternativ.Reader.HasRows == false))
      {
        LogEintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("      \t  Keine Dokumente gefunden. SQL:\r\n\r\n{0}\r\n", funktion.SelectSQL));
        if (!m_fgDokuAlternativ)
        {
          if (m_DBDoku.Reader != null && !m_DBDoku.Reader.IsClosed)
          {
            m_DBDoku.Reader.Close();
          }
        }
        else
        {
          if (m_DBDokuAlternativ.Reader != null && !m_DBDokuAlternativ.Reader.IsClosed)
          {
            m_DBDokuAlternativ.Reader.Close();
          }
        }
        return true;
      }
      while ((!m_fgDokuAlternativ) ? (m_DBDoku.Reader.Read() == true) : (m_DBDokuAlternativ.Reader.Read() == true))
      {
        Dokument doku = new Dokument();
        if (!m_fgDokuAlternativ)
        {
          doku.DokuId = Convert.ToInt32(m_DBDoku.Reader["DokuId"]);
          doku.DateiName = m_DBDoku.Reader["DateiName"].ToString().Trim();
        }
        else
        {
          doku.DokuId = Convert.ToInt32(m_DBDokuAlternativ.Reader["DokuId"]);
          doku.DateiName = m_DBDokuAlternativ.Reader["DateiName"].ToString().Trim();
        }
        funktion.LoeschDokumente.Add(doku);
      }
      if (!m_fgDokuAlternativ)
      {
        if (m_DBDoku.Reader != null && !m_DBDoku.Reader.IsClosed)
        {
          m_DBDoku.Reader.Close();
        }
      }
      else
      {
        if (m_DBDokuAlternativ.Reader != null && !m_DBDokuAlternativ.Reader.IsClosed)
        {
          m_DBDokuAlternativ.Reader.Close();
        }
      }
      return true;
    }

    /// <summary>
    /// Deletes each collected document in its own transaction: the record first, then the file if
    /// no other record names it; a failure rolls back only the current document, and earlier ones
    /// stay deleted.
    /// </summary>
    private bool LoeschDokumenteLoeschen(Dokumentenfunktion funktion)
    {
      LogEintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Anzahl zu loeschender Dokumente: {0}", funktion.LoeschDokumente.Count));
      foreach (Dokument doku in funktion.LoeschDokumente)
      {
        if (m_fgDebug == true)
        {
          LogEintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Doku Id: {0}", doku.DokuId));
        }
        string strDelete = string.Format("DELETE FROM T_Dokumente WHERE DokuId = {0}", doku.DokuId);
        if (!m_fgDokuAlternativ)
        {
          m_DBDoku.TransaktionBeginnen();
        }
        else
        {
          m_DBDokuAlternativ.TransaktionBeginnen();
        }
        if ((!m_fgDokuAlternativ) ? (m_DBDoku.SQLAktion(strDelete) == false) : (m_DBDokuAlternativ.SQLAktion(strDelete) == false))
        {
          if (!m_fgDokuAlternativ)
          {
            m_DBDoku.TransaktionAbbrechen();
          }
          else
          {
            m_DBDokuAlternativ.TransaktionAbbrechen();
          }
          LogEintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Dokument konnte nicht geloescht werden! DokuId: {0}", doku.DokuId));
          m_fgFehlerAufgetreten = true;
          return false;
        }
        // The count runs on the same connection after the DELETE, so the removed record is no
        // longer counted; a failed count returns -1, which is treated like a remaining reference
        // and keeps the file.
        if (AnzahlDokumentenEintraege(doku.DateiName) == 0)
        {
          bool fgPfadGefunden = false;
          string newPath = doku.DateiName;
          // A file name that does not exist as given is looked up in the main document folder.
          if (!File.Exists(newPath))
          {
            newPath = Path.Combine(m_DokuVwgOrdner, newPath);
            if (File.Exists(newPath))
            {
              fgPfadGefunden = true;
            }
          }
          else
          {
            fgPfadGefunden = true;
          }
          if (fgPfadGefunden == true)
          {
            try
            {
              // The file is deleted before the commit; if deletion throws, the record deletion is
              // rolled back, so the record and the file stay together.
              File.Delete(newPath);
            }
            catch (System.Exception)
            {
              if (!m_fgDokuAlternativ)
              {
                m_DBDoku.TransaktionAbbrechen();
              }
              else
              {
                m_DBDokuAlternativ.TransaktionAbbrechen();
              }
              LogEintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Datei konnte nicht geloescht werden: {0}", newPath));
              m_fgFehlerAufgetreten = true;
              return false;
            }
          }
          else
          {
            // A missing file is only logged, and the record deletion is still committed.
            LogEintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Datei nicht mehr vorhanden: {0}", newPath));
          }
        }
        else
        {
          LogEintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Dokument wird noch referenziert. Doku Id: {0}", doku.DokuId));
        }
        if (!m_fgDokuAlternativ)
        {
          m_DBDoku.TransaktionBeenden();
        }
        else
        {
          m_DBDokuAlternativ.TransaktionBeenden();
        }
        // The counter includes documents whose file was kept because it is still referenced.
        funktion.GeloeschteDokumente = funktion.GeloeschteDokumente + 1;
      }
      return true;
    }

    /// <summary>
    /// Counts main-store records whose DateiName equals the given name exactly; returns -1 when the
    /// query fails or returns no row.
    /// </summary>
    private int AnzahlDokumentenEintraege(string DateiName)
    {
      int Count = -1;
      string strSQL = string.Format("SELECT COUNT(*) AS ANZAHL FROM T_Dokumente WHERE DateiName = '{0}'", DateiName.Replace("'", "''"));
      if ((!m_fgDokuAlternativ) ? (m_DBDoku.SQLAbfrage(strSQL) == false) : (m_DBDokuAlternativ.SQLAbfrage(strSQL) == false))
      {
        LogEintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", strSQL));
        if (!m_fgDokuAlternativ)
        {
          if (m_DBDoku.Reader != null && !m_DBDoku.Reader.IsClosed)
          {
            m_DBDoku.Reader.Close();
          }
        }
        else
        {
          if (m_DBDokuAlternativ.Reader != null && !m_DBDokuAlternativ.Reader.IsClosed)
          {
            m_DBDokuAlternativ.Reader.Close();
          }
        }
        return Count;
      }
      if ((!m_fgDokuAlternativ) ? (m_DBDoku.Reader.HasRows == false) : (m_DBDokuAlternativ.Reader.HasRows == false))
      {
        LogEintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("      \t  Keine Dokumente gefunden. SQL:\r\n\r\n{0}\r\n", strSQL));
        if (!m_fgDokuAlternativ)
        {
          if (m_DBDoku.Reader != null && !m_DBDoku.Reader.IsClosed)
          {
            m_DBDoku.Reader.Close();
          }
        }
        else
        {
          if (m_DBDokuAlternativ.Reader != null && !m_DBDokuAlternativ.Reader.IsClosed)
          {
            m_DBDokuAlternativ.Reader.Close();
          }
        }
        return Count;
      }
      if ((!m_fgDokuAlternativ) ? (m_DBDoku.Reader.Read() == true) : (m_DBDokuAlternativ.Reader.Read() == true))
      {
        Count = Convert.ToInt32((!m_fgDokuAlternativ) ? m_DBDoku.Reader[0] : m_DBDokuAlternativ.Reader[0]);
      }
      if (!m_fgDokuAlternativ)
      {
        if (m_DBDoku.Reader != null && !m_DBDoku.Reader.IsClosed)
        {
          m_DBDoku.Reader.Close();
        }
      }
      else
      {
        if (m_DBDokuAlternativ.Reader != null && !m_DBDokuAlternativ.Reader.IsClosed)
        {
          m_DBDokuAlternativ.Reader.Close();
        }
      }
      return Count;
    }

    /// <summary>
    /// Marks the document as present when the Jet store has a record with the same
    /// UDVBezeichnerPfad and DateiName; it only ever sets the flag to true, and a new Dokument
    /// starts with false.
    /// </summary>
    private bool DokumentVorhanden(Dokument dokument, ref SYVELIO.DB DBDoku)
    {
      string strSQL = string.Format("SELECT * FROM T_Dokumente WHERE UDVBezeichnerPfad = '{0}' AND DateiName = '{1}'", dokument.UDVBezeichnerPfad.Replace("'", "''"), dokument.DateiName.Replace("'", "''"));
      if (DBDoku.SQLAbfrage(strSQL) == false)
      {
        LogEintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", strSQL));
        if (DBDoku.Reader != null && !DBDoku.Reader.IsClosed)
        {
          DBDoku.Reader.Close();
        }
        return false;
      }
      if (DBDoku.Reader.HasRows == true)
      {
        dokument.fgVorhanden = true;
      }
      if (DBDoku.Reader != null && !DBDoku.Reader.IsClosed)
      {
        DBDoku.Reader.Close();
      }
      return true;
    }

    /// <summary>
    /// Same check against an alternative-store connection; the overload is chosen by the type of
    /// the ref argument.
    /// </summary>
    private bool DokumentVorhanden(Dokument dokument, ref SYVELIO.DBFactory DBDokuAlternativ)
    {
      string strSQL = string.Format("SELECT * FROM T_Dokumente WHERE UDVBezeichnerPfad = '{0}' AND DateiName = '{1}'", dokument.UDVBezeichnerPfad.Replace("'", "''"), dokument.DateiName.Replace("'", "''"));
      if (DBDokuAlternativ.SQLAbfrage(strSQL) == false)
      {
        LogEintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", strSQL));
        if (DBDokuAlternativ.Reader != null && !DBDokuAlternativ.Reader.IsClosed)
        {
          DBDokuAlternativ.Reader.Close();
        }
        return false;
      }
      if (DBDokuAlternativ.Reader.HasRows == true)
      {
        dokument.fgVorhanden = true;
      }
      if (DBDokuAlternativ.Reader != null && !DBDokuAlternativ.Reader.IsClosed)
      {
        DBDokuAlternativ.Reader.Close();
      }
      return true;
    }

    /// <summary>
    /// Queues the source file of a deleted or moved document for deletion when no other record
    /// refers to it; the folder and the connections used for this check are chosen by the function
    /// type and by whether origins exist.
    /// </summary>
    private bool DateiLoeschenVormerken(DokumentenDatensatz dokument, Dokumentenfunktion funktion, Datenherkunft herkunft)
    {
      string strOrdner = "";
      SYVELIO.DB DBDoku = herkunft.DBDoku;
      SYVELIO.DBFactory DBDokuAlternativ = herkunft.DBDokuAlternativ;
      bool fgDokuAlternativ = herkunft.fgDokuAlternativ;
      // Without origins the single origin is the main store. Delete mode uses its folder, and a
      // move needs a file check only when the target name differs, because an unchanged name keeps
      // the same file.
      if (funktion.Funktion.ToUpper().Contains("Löschen".ToUpper()) && !funktion.fgHerkuenfteVorhanden)
      {
        strOrdner = herkunft.DokuVwgOrdner;
      }
      else if (funktion.Funktion.ToUpper().Contains("Verschieben".ToUpper()) && dokument.Quelle.DateiName != dokument.Ziel.DateiName && !funktion.fgHerkuenfteVorhanden)
      {
        strOrdner = herkunft.DokuVwgOrdner;
      }
      else if ((funktion.Funktion.ToUpper().Contains("Verschieben".ToUpper()) || funktion.Funktion.ToUpper().Contains("Löschen".ToUpper())) && funktion.fgHerkuenfteVorhanden)
      {
        // When moving or deleting across origins, the source file and record belong to the main
        // document store. The reference check therefore uses the main connections, folder and
        // DBMS instead of the origin's.
        strOrdner = m_DokuVwgOrdner;
        DBDoku = m_DBDoku;
        DBDokuAlternativ = m_DBDokuAlternativ;
        fgDokuAlternativ = m_fgDokuAlternativ;
      }
      // No folder is chosen for a move without origins and an unchanged name, or for a function
      // that is only a copy, so nothing is queued then.
      if (!string.IsNullOrWhiteSpace(strOrdner))
      {
        string newpath = dokument.Quelle.DateiName;
        if (!File.Exists(newpath))
        {
          newpath = Path.Combine(strOrdner, newpath);

          // A file found neither as given nor in the folder only raises a warning and is not
          // queued.
          if (!File.Exists(newpath))
          {
            LogEintrag(SYVELIO.Log.Wichtigkeit.Hinweis, string.Format("        \t  Datei wurde nicht gefunden: {0}", newpath));
            m_fgWarnungenAufgetreten = true;
            return true;
          }
        }
        string strSQL = "";
        if (fgDokuAlternativ == false)
        {
          // The check runs before any DELETE is applied, so the document's own record still exists
          // and is excluded by DokuId; any other record whose upper-cased name contains the file
          // name keeps the file. UCASE is used for Jet, UPPER for other systems.
          strSQL = string.Format("SELECT * FROM T_Dokumente WHERE UCASE(DateiName) LIKE '%{0}%' AND DokuId <> {1}", dokument.Quelle.DateiName.ToUpper().Replace("'", "''"), dokument.Quelle.DokuId);
        }
        else
        {
          strSQL = string.Format("SELECT * FROM T_Dokumente WHERE UPPER(DateiName) LIKE '%{0}%' AND DokuId <> {1}", dokument.Quelle.DateiName.ToUpper().Replace("'", "''"), dokument.Quelle.DokuId);
        }
        if ((!fgDokuAlternativ) ? (DBDoku.SQLAbfrage(strSQL) == false) : (DBDokuAlternativ.SQLAbfrage(strSQL) == false))
        {
          LogEintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", strSQL));
          if (!fgDokuAlternativ)
          {
            if (DBDoku.Reader != null && !DBDoku.Reader.IsClosed)
            {
              DBDoku.Reader.Close();
            }
          }
          else
          {
            if (DBDokuAlternativ.Reader != null && !DBDokuAlternativ.Reader.IsClosed)
            {
              DBDokuAlternativ.Reader.Close();
            }
          }
          return false;
        }
        if ((!fgDokuAlternativ) ? (DBDoku.Reader.HasRows == false) : (DBDokuAlternativ.Reader.HasRows == false))
        {
          // The queued path is the one that exists, either the name as given or the name joined to
          // the folder.
          herkunft.DateienLoeschen.Add(newpath);
        }
        else
        {
          LogEintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Dokument wird noch referenziert: {0}", newpath));
        }
        if (!fgDokuAlternativ)
        {
          if (DBDoku.Reader != null && !DBDoku.Reader.IsClosed)
          {
            DBDoku.Reader.Close();
          }
        }
        else
        {
          if (DBDokuAlternativ.Reader != null && !DBDokuAlternativ.Reader.IsClosed)
          {
            DBDokuAlternativ.Reader.Close();
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Applies one origin's collected actions; source files are always looked up in the main
    /// document folder and copies go to the origin's folder, which without origins is the same
    /// folder.
    /// </summary>
    private bool AktionenDurchfuehren(Dokumentenfunktion funktion, Datenherkunft herkunft)
    {
      SYVELIO.DB DBDoku = herkunft.DBDoku;
      SYVELIO.DBFactory DBDokuAlternativ = herkunft.DBDokuAlternativ;
      List<string> DokuSQLs = herkunft.DokuSQLs;
      List<DokumentenDatensatz> DateienKopieren = herkunft.DateienKopieren;
      string DokuVwgOrdnerQuelle = m_DokuVwgOrdner;
      string DokuVwgOrdnerZiel = herkunft.DokuVwgOrdner;
      List<String> DateienLoeschen = herkunft.DateienLoeschen;
      List<String> SQLs = funktion.SQLs;

      // Transaktion starten
      if (!herkunft.fgDokuAlternativ)
      {
        DBDoku.TransaktionBeginnen();
      }
      else
      {
        DBDokuAlternativ.TransaktionBeginnen();
      }
      // Steps run in a fixed order: document SQLs, then file copies, then file deletions, then the
      // extra SQLs, then source record deletions in the main document store, with transactions
      // open on the document DB and on the data source. Any failure
      // aborts both transactions. Files already copied or deleted by File.Copy and File.Delete are
      // not part of either transaction and stay as they are.
      m_DB.TransaktionBeginnen();
      // Geparsete DokuSQLs ausführen
      foreach (string strDokuSQL in DokuSQLs)
      {
        // The first failing statement rolls back both open transactions and ends the method.
        if ((!herkunft.fgDokuAlternativ) ? (DBDoku.SQLAktion(strDokuSQL) == false) : (DBDokuAlternativ.SQLAktion(strDokuSQL) == false))
        {
          LogEintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ausfuehern des Dokumenten SQLs: {0}", strDokuSQL));
          if (!herkunft.fgDokuAlternativ)
          {
            DBDoku.TransaktionAbbrechen();
          }
          else
          {
            DBDokuAlternativ.TransaktionAbbrechen();
          }
          m_DB.TransaktionAbbrechen();
          return false;
        }
      }
      // zu kopierende Dateien ausführen
      foreach (DokumentenDatensatz d in DateienKopieren)
      {
        try
        {
          string newpath = d.Quelle.DateiName;
          // A source name that does not exist as given is looked up in the main document folder;
          // if it is missing there too, everything is rolled back.
          if (!File.Exists(newpath))
          {
            newpath = Path.Combine(DokuVwgOrdnerQuelle, newpath);
            if (!File.Exists(newpath))
            {
              LogEintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Zu kopierende Datei wurde nicht gefunden: {0}", newpath));
              if (!herkunft.fgDokuAlternativ)
              {
                DBDoku.TransaktionAbbrechen();
              }
              else
              {
                DBDokuAlternativ.TransaktionAbbrechen();
              }
              m_DB.TransaktionAbbrechen();
              return false;
            }
          }
          string newdirpath = d.Ziel.DateiName;
          // A target name that does not already contain the target folder text is placed in that
          // folder, so "42_a.pdf" becomes "<target folder>\42_a.pdf".
          if (!newdirpath.Contains(DokuVwgOrdnerZiel))
          {
            newdirpath = Path.Combine(DokuVwgOrdnerZiel, newdirpath);
          }
          // An existing target file is overwritten.
          File.Copy(newpath, newdirpath, true);
          // The existence check after copying catches a copy that returned without producing the
          // file.
          if (!File.Exists(newdirpath))
          {
            LogEintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Kopieren der Datei: {0} nach {1}", d.Quelle.DateiName, d.Ziel.DateiName));
            if (!herkunft.fgDokuAlternativ)
            {
              DBDoku.TransaktionAbbrechen();
            }
            else
            {
              DBDokuAlternativ.TransaktionAbbrechen();
            }
            m_DB.TransaktionAbbrechen();
            return false;
          }
        }
        catch (System.Exception Ausnahme)
        {
          LogEintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Kopieren der Datei: {0} nach {1}", d.Quelle.DateiName, d.Ziel.DateiName));
          LogEintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Ausnahme:\r\n\r\n{0}\r\n", Ausnahme.ToString()));
          if (!herkunft.fgDokuAlternativ)
          {
            DBDoku.TransaktionAbbrechen();
          }
          else
          {
            DBDokuAlternativ.TransaktionAbbrechen();
          }
          m_DB.TransaktionAbbrechen();
          return false;
        }
      }
      // zu löschende Dateien ausführen
      foreach (string file in DateienLoeschen)
      {
        try
        {
          // File.Delete does not throw for a missing file, so only access or path problems lead to
          // a rollback here.
          File.Delete(file);
        }
        catch (System.Exception Ausnahme)
        {
          LogEintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Loeschen der Datei: {0}", file));
          LogEintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Ausnahme:\r\n\r\n{0}\r\n", Ausnahme.ToString()));
          if (!herkunft.fgDokuAlternativ)
          {
            DBDoku.TransaktionAbbrechen();
          }
          else
          {
            DBDokuAlternativ.TransaktionAbbrechen();
          }
          m_DB.TransaktionAbbrechen();
          return false;
        }
      }
      // zusätzliche SQLs ausführen
      foreach (string strSQL in SQLs)
      {
        // The extra SQLs run on the function's data source once for each origin, so with several
        // origins each statement runs several times.
        if (m_DB.SQLAktion(strSQL) == false)
        {
          LogEintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ausfuehern des SQLs: {0}", strSQL));
          if (!herkunft.fgDokuAlternativ)
          {
            DBDoku.TransaktionAbbrechen();
          }
          else
          {
            DBDokuAlternativ.TransaktionAbbrechen();
          }
          m_DB.TransaktionAbbrechen();
          return false;
        }
      }
      // Source records of moved or deleted documents belong to the main document store.
      if (herkunft.DokuSQLsQuelle.Count > 0)
      {
        // The main store's DELETE statements get their own transaction, which is committed here
        // before the origin and data source transactions are committed below.
        if (!m_fgDokuAlternativ)
        {
          m_DBDoku.TransaktionBeginnen();
        }
        else
        {
          m_DBDokuAlternativ.TransaktionBeginnen();
        }
        foreach (string strDokuSQL in herkunft.DokuSQLsQuelle)
        {
          if ((!m_fgDokuAlternativ) ? (m_DBDoku.SQLAktion(strDokuSQL) == false) : (m_DBDokuAlternativ.SQLAktion(strDokuSQL) == false))
          {
            LogEintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ausfuehern des Dokumenten SQLs: {0}", strDokuSQL));
            if (!m_fgDokuAlternativ)
            {
              m_DBDoku.TransaktionAbbrechen();
            }
            else
            {
              m_DBDokuAlternativ.TransaktionAbbrechen();
            }
            if (!herkunft.fgDokuAlternativ)
            {
              DBDoku.TransaktionAbbrechen();
            }
            else
            {
              DBDokuAlternativ.TransaktionAbbrechen();
            }
            m_DB.TransaktionAbbrechen();
            return false;
          }
        }
        if (!m_fgDokuAlternativ)
        {
          m_DBDoku.TransaktionBeenden();
        }
        else
        {
          m_DBDokuAlternativ.TransaktionBeenden();
        }
      }
      // Transaktionen beenden
      if (!herkunft.fgDokuAlternativ)
      {
        DBDoku.TransaktionBeenden();
      }
      else
      {
        DBDokuAlternativ.TransaktionBeenden();
      }
      // Both transactions are committed only after every step above has succeeded.
      m_DB.TransaktionBeenden();

      return true;
    }

    /// <summary>
    /// Reads a value from T_Allgemeine_Parameter, preferring the _SYVELIO variant when a marker
    /// file was found; returns false when the name is missing or the query fails, and shows a
    /// message only when fgFlrMdg is true.
    /// </summary>
    private bool GibParAllg(string ParaName, ref string ParaWert, bool fgFlrMdg)
    {
      String strSQL;
      if (m_fgSYVELIO == true)
      {
        // A parameter with suffix _SYVELIO takes precedence when a marker file was found. A failed SYVELIO
        // lookup falls back to the plain name.
        strSQL = String.Format("SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = '{0}'", ParaName + "_SYVELIO");
        if (m_DBPara.SQLAbfrage(strSQL) == true && m_DBPara.Reader.Read() == true)
        {
          ParaWert = m_DBPara.Reader["Wert"].ToString().Trim();
          m_DBPara.Reader.Close();
          return true;
        }
      }
      // The parameter name is inserted without doubling quotes; the callers pass fixed names.
      strSQL = String.Format("SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = '{0}'", ParaName);
      if (m_DBPara.SQLAbfrage(strSQL) == false)
        return false;
      if (m_DBPara.Reader.Read() == true)
      {
        ParaWert = m_DBPara.Reader["Wert"].ToString().Trim();
        m_DBPara.Reader.Close();
        return true;
      }
      if (fgFlrMdg == true)
        SYVELIO.MeldungsFenster.Zeigen(String.Format("UDV", "kann Parameter '{0}' nicht in T_Allgemeine_Parameter finden!", ParaName));
      return false;
    }

    /// <summary>
    /// Same lookup as GibParAllg, but against the parameter database of the given origin.
    /// </summary>
    private bool GibParAllgHerkunft(Datenherkunft herkunft, string ParaName, ref string ParaWert, bool fgFlrMdg)
    {
      String strSQL;
      if (m_fgSYVELIO == true)
      {
        strSQL = String.Format("SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = '{0}'", ParaName + "_SYVELIO");
        if (herkunft.DBPara.SQLAbfrage(strSQL) == true && herkunft.DBPara.Reader.Read() == true)
        {
          ParaWert = herkunft.DBPara.Reader["Wert"].ToString().Trim();
          herkunft.DBPara.Reader.Close();
          return true;
        }
      }
      strSQL = String.Format("SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = '{0}'", ParaName);
      if (herkunft.DBPara.SQLAbfrage(strSQL) == false)
        return false;
      if (herkunft.DBPara.Reader.Read() == true)
      {
        ParaWert = herkunft.DBPara.Reader["Wert"].ToString().Trim();
        herkunft.DBPara.Reader.Close();
        return true;
      }
      if (fgFlrMdg == true)
        SYVELIO.MeldungsFenster.Zeigen(String.Format("UDV", "kann Parameter '{0}' nicht in T_Allgemeine_Parameter finden!", ParaName));
      return false;
    }

    /// <summary>
    /// Builds the Jet connection string for the parameter MDB with the password read from the
    /// setting "PasswortParameterMdb" of the executing assembly's configuration and decrypted by
    /// StringVerschluesselung.TripleDes.
    /// </summary>
    private String GibVerbindungsString(String MDBPfad)
    {
      try
      {
        return string.Format(@"{0};Data Source={1};Persist Security Info=False;Jet OLEDB:Database Password={2}", m_JetProvider, MDBPfad, StringVerschluesselung.TripleDes.Decrypt(ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location).AppSettings.Settings["PasswortParameterMdb"].Value));
      }
      catch (NullReferenceException)
      {
        // A missing setting surfaces as NullReferenceException; it is logged and rethrown for
        // VerbindeUDV to catch.
        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  App-Export wird beendet. Gibt es in der app.config einen Eintrag \"PasswortParameterMdb\"?"));
        throw;
      }
    }

    /// <summary>
    /// Returns the same decrypted password for the second connection attempt to document MDBs;
    /// nothing here catches a missing setting, so the exception reaches the caller.
    /// </summary>
    private String GibMdbPasswort()
    {
      return StringVerschluesselung.TripleDes.Decrypt(ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location).AppSettings.Settings["PasswortParameterMdb"].Value);
    }

    /// <summary>
    /// Turns a date text into a SQL literal: blank gives NULL, Jet mode gives CDATE('text'), and
    /// the alternative mode gives TO_DATE with a day.month.year 24-hour pattern, so the text must
    /// follow that layout.
    /// </summary>
    private string SQLAusDate(string dt)
    {
      if (string.IsNullOrWhiteSpace(dt))
      {
        return "NULL";
      }
      // The choice depends on the main store's setting.
      if (m_fgDokuAlternativ == false)
      {
        return "CDATE('" + dt + "')";
      }
      return "TO_DATE('" + dt + "', 'DD.MM.YYYY HH24:MI:SS')";
    }

    /// <summary>
    /// Same conversion as SQLAusDate, but the caller chooses the mode, which lets INSERTs match the
    /// store of the origin.
    /// </summary>
    private string SQLAusDateHerkunft(string dt, bool fgDokuAlternativ)
    {
      if (string.IsNullOrWhiteSpace(dt))
      {
        return "NULL";
      }
      if (fgDokuAlternativ == false)
      {
        return "CDATE('" + dt + "')";
      }
      return "TO_DATE('" + dt + "', 'DD.MM.YYYY HH24:MI:SS')";
    }

    /// <summary>
    /// Writes one row to T_Vwg_Dokumentenfunktionen_Log with the collected statements, copied and
    /// deleted files, extra SQLs, a status and the full text of the function's log.
    /// </summary>
    private void ProtokollSchreiben(Dokumentenfunktion funktion)
    {
      // Each text column is cut to 64000 characters before insertion.
      int MaxLen = 64000;
      if (m_LogFunktion != null)
      {
        // The function log is closed so its file can be read here; a missing file yields a fixed
        // placeholder text.
        m_LogFunktion.Schliessen();
      }
      string log = "Protokolldatei nicht vorhanden!";
      if (File.Exists(m_LogDateiFunktion))
      {
        StreamReader reader = new StreamReader(m_LogDateiFunktion);
        log = reader.ReadToEnd();
        reader.Close();
      }
      if (log.Length > MaxLen)
      {
        log = log.Substring(0, MaxLen);
      }

      string strSQL;
      string strDokuSQLs = "";
      foreach (Datenherkunft h in funktion.Datenherkuenfte)
      {
        foreach (string sql in h.DokuSQLs)
        {
          if (funktion.fgHerkuenfteVorhanden == true)
          {
            // With origins each statement is prefixed by the origin name, for example "A: INSERT
            // INTO ..."; the main-store DELETEs below carry no prefix.
            strDokuSQLs = strDokuSQLs + h.Name + ": " + sql + Environment.NewLine;
          }
          else
          {
            strDokuSQLs = strDokuSQLs + sql + Environment.NewLine;
          }
        }
        foreach (string sql in h.DokuSQLsQuelle)
        {
          strDokuSQLs = strDokuSQLs + sql + Environment.NewLine;
        }
      }
      if (strDokuSQLs.Length > MaxLen)
      {
        strDokuSQLs = strDokuSQLs.Substring(0, MaxLen);
      }

      string DateienKopiert = "";
      foreach (Datenherkunft h in funktion.Datenherkuenfte)
      {
        foreach (DokumentenDatensatz d in h.DateienKopieren)
        {
          DateienKopiert = DateienKopiert + d.Quelle.DateiName + " nach " + d.Ziel.DateiName + Environment.NewLine;
        }
      }
      if (DateienKopiert.Length > MaxLen)
      {
        DateienKopiert = DateienKopiert.Substring(0, MaxLen);
      }

      string DateienGeloescht = "";
      foreach (Datenherkunft h in funktion.Datenherkuenfte)
      {
        foreach (String file in h.DateienLoeschen)
        {
          DateienGeloescht = DateienGeloescht + file + Environment.NewLine;
        }
      }
      if (DateienGeloescht.Length > MaxLen)
      {
        DateienGeloescht = DateienGeloescht.Substring(0, MaxLen);
      }

      string SQLs = "";
      foreach (string sql in funktion.SQLs)
      {
        SQLs = SQLs + sql + Environment.NewLine;
      }
      if (SQLs.Length > MaxLen)
      {
        SQLs = SQLs.Substring(0, MaxLen);
      }

      // An error outranks a warning, so the status is "Fehler" when both flags are set.
      string status = "OK";
      if (m_fgWarnungenAufgetreten == true)
      {
        status = "Warnung";
      }
      if (m_fgFehlerAufgetreten == true)
      {
        status = "Fehler";
      }

      // Datum receives only the day as text, so the cycle filter in HoleDokumentenFunktionen
      // compares against midnight of that day; only the status is inserted without doubling
      // quotes, and its three values contain none.
      strSQL = string.Format("INSERT INTO T_Vwg_Dokumentenfunktionen_Log (IdFunktion, Datum, DokuSQLs, DateienKopiert, DateienGeloescht, SQLs, Status, Protokoll) VALUES({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7})", funktion.Id, "FORMAT(NOW, 'DD.MM.YYYY')", "'" + strDokuSQLs.Replace("'", "''") + "'", "'" + DateienKopiert.Replace("'", "''") + "'", "'" + DateienGeloescht.Replace("'", "''") + "'", "'" + SQLs.Replace("'", "''") + "'", "'" + status + "'", "'" + log.Replace("'", "''") + "'");
      // The insert runs in its own transaction on the parameter database; a failure is rolled back
      // and logged, and the function's result is not changed by it.
      m_DBPara.TransaktionBeginnen();
      if (m_DBPara.SQLAktion(strSQL) == false)
      {
        m_DBPara.TransaktionAbbrechen();
        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Beim Schreiben des Protokolls ist ein Fehler aufgetreten! SQL:\r\n\r\n{0}\r\n", strSQL));
        m_fgZeigeLog = true;
      }
      m_DBPara.TransaktionBeenden();
    }

    /// <summary>
    /// Writes the entry to the main log and, while a function is being processed, to that
    /// function's log too.
    /// </summary>
    public void LogEintrag(SYVELIO.Log.Wichtigkeit w, string s)
    {
      if (m_Log != null)
      {
        m_Log.Eintrag(w, s);
      }
      if (m_LogFunktion != null)
      {
        m_LogFunktion.Eintrag(w, s);
      }
    }

    /// <summary>
    /// Closes the four main connections; origin connections are closed per function by the overload
    /// below.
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
      if (m_DBDoku != null)
      {
        m_DBDoku.Schliessen();
      }
      if (m_DBDokuAlternativ != null)
      {
        m_DBDokuAlternativ.Schliessen();
      }
    }

    /// <summary>
    /// Closes the connections of every origin of a function; without origins the single origin
    /// shares the main connections, which stay open for the next function.
    /// </summary>
    private void VerbindungenSchliessen(Dokumentenfunktion funktion)
    {
      if (funktion.fgHerkuenfteVorhanden == true)
      {
        foreach (Datenherkunft h in funktion.Datenherkuenfte)
        {
          if (h.DBDoku != null)
          {
            h.DBDoku.Schliessen();
          }
          if (h.DBDokuAlternativ != null)
          {
            h.DBDokuAlternativ.Schliessen();
          }
        }
      }
    }

    /// <summary>
    /// Das Log wird von alleine geöffnet, wenn es Zeigen auf True gesetzt worden ist!
    /// </summary>
    private void OeffneLog()
    {
      // The main log is closed before Notepad is started with its path.
      if (m_Log != null)
      {
        m_Log.Schliessen();
      }
      if (m_Log != null && m_fgZeigeLog == true)
      {
        if (m_fgLogAngezeigt == false)
        {
          m_fgLogAngezeigt = true;
          Process.Start("notepad.exe", m_LogDatei);
        }
      }
    }

    #region "Allg-Sub-Funktionen"
    /// <summary>
    /// One function definition loaded from T_Vwg_Dokumentenfunktionen together with the results
    /// gathered while it runs; LoeschDokumente and GeloeschteDokumente are used only in delete
    /// mode.
    /// </summary>
    public class Dokumentenfunktion
    {
      public int           Id;
      public string        Thema;
      public string        Beschreibung;
      public string        Funktion;
      public string        Datenquelle;
      public string        SelectSQL;
      /// <summary>
      /// SQL holds the raw text with '#' separators, and FunktionAusfuehren splits it into SQLs.
      /// </summary>
      public string        SQL;
      public List<string>  SQLs;
      /// <summary>
      /// Templates: VorlageQuelle filters the source documents, and VorlageZiel gives the target
      /// values with placeholders; blank fields mean "not used".
      /// </summary>
      public Dokument      VorlageQuelle;
      public Dokument      VorlageZiel;
      public bool          fgHerkuenfteVorhanden;
      public List<Datenherkunft>      Datenherkuenfte;
      public List<Dokument>           LoeschDokumente;
      public long          GeloeschteDokumente;

      public Dokumentenfunktion()
      {
        Id = 0;
        Thema = "";
        Beschreibung = "";
        Funktion = "";
        Datenquelle = "";
        SelectSQL = "";
        SQL = "";
        SQLs = new List<string>();
        VorlageQuelle = new Dokument();
        VorlageZiel = new Dokument();
        Datenherkuenfte = new List<Datenherkunft>();
        LoeschDokumente = new List<Dokument>();
        GeloeschteDokumente = 0;
      }
    }
    /// <summary>
    /// One column value of a parameter row, with the upper-cased column name and the trimmed value
    /// used to replace ^NAME$ placeholders.
    /// </summary>
    public class DokumentenParameter
    {
      public string        Name;
      public string        Wert;

      public DokumentenParameter()
      {
        Name = "";
        Wert = "";
      }
    }
    /// <summary>
    /// A document record of T_Dokumente, also used for the source and target templates; dates stay
    /// as text and are converted only when SQL is built.
    /// </summary>
    public class Dokument
    {
      public int      DokuId;
      public string   Ordner;
      public string   Bezeichnung;
      public string   DateiName;
      public string   ErstelltAm;
      public string   ErfasstAm;
      public string   ErfasstVon;
      public string   Bemerkung;
      public string   DateiPfadOri;
      public string   UDVVerweis;
      public string   UDVTabId;
      public string   UDVSchluesselFeld;
      public string   UDVSchluesselWert;
      public string   ObjektBezeichner;
      public string   UDVBezeichnerPfad;
      public string   UDVBezeichnerPfadNeu;
      public string   Aufnahmedatum;
      public bool     verschluesselt;
      /// <summary>
      /// Set by DokumentVorhanden when the target already exists, which makes FunktionAusfuehren
      /// skip that document.
      /// </summary>
      public bool     fgVorhanden;

      public Dokument()
      {
        DokuId = 0;
        Ordner = "";
        Bezeichnung = "";
        DateiName = "";
        ErstelltAm = "";
        ErfasstAm = "";
        ErfasstVon = "";
        Bemerkung = "";
        DateiPfadOri = "";
        UDVVerweis = "";
        UDVTabId = "";
        UDVSchluesselFeld = "";
        UDVSchluesselWert = "";
        ObjektBezeichner = "";
        UDVBezeichnerPfad = "";
        UDVBezeichnerPfadNeu = "";
        Aufnahmedatum = "";
        verschluesselt = false;
      }
    }
    /// <summary>
    /// One origin project, or the main store when a function has no origins: it holds its
    /// connections, mode and folders, the parameter rows assigned to it, and the statements and
    /// file lists that AktionenDurchfuehren applies and ProtokollSchreiben records.
    /// </summary>
    public class Datenherkunft
    {
      public string                   Name;
      public string                   ProjektVerzeichnis;
      public string                   DokuVwgOrdner;
      public string                   DokuVwgMdb;
      public string                   DokuVwgDatenquelle = "";
      public string                   MDBParaPfad;
      public SYVELIO.DB                   DBDoku;
      public SYVELIO.DB                   DBPara;
      public SYVELIO.DBFactory            DBDokuAlternativ;
      public DBMS                     DBMSDoku;
      public bool                     fgDokuAlternativ;
      public List<Datensatz>          Datensaetze;
      public List<string>             DokuSQLs;
      /// <summary>
      /// DELETE statements for the main store, filled only when the function has origins.
      /// </summary>
      public List<string>             DokuSQLsQuelle;
      public List<string>             DateienLoeschen;
      public List<DokumentenDatensatz> DateienKopieren;

      public Datenherkunft()
      {
        Name = "";
        ProjektVerzeichnis = "";
        DokuVwgOrdner = "";
        DokuVwgMdb = "";
        MDBParaPfad = "";
        Datensaetze = new List<Datensatz>();
        DokuSQLs = new List<string>();
        DokuSQLsQuelle = new List<string>();
        DateienLoeschen = new List<string>();
        DateienKopieren = new List<DokumentenDatensatz>();
      }
    }
    /// <summary>
    /// One parameter row of SelectSQL together with the source documents found for it.
    /// </summary>
    public class Datensatz
    {
      public List<DokumentenParameter> Parameter;
      public List<DokumentenDatensatz> Dokumente;

      public Datensatz()
      {
        Parameter = new List<DokumentenParameter>();
        Dokumente = new List<DokumentenDatensatz>();
      }
    }
    /// <summary>
    /// A source document and its prepared target; Quelle stays null until DokumenteErmitteln
    /// assigns it, and Ziel starts blank.
    /// </summary>
    public class DokumentenDatensatz
    {
      public Dokument Quelle;
      public Dokument Ziel;

      public DokumentenDatensatz()
      {
        Ziel = new Dokument();
      }
    }

    #endregion

  }
}
