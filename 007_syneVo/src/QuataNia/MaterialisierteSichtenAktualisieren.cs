/*
 * Refreshes database snapshots and runs follow-up SQL that are listed in the table
 * T_Vwg_MaterialisierteSichten of a parameter Access database, and records each run's time,
 * duration, status and errors back into that table. Ausfuehren drives the run: Init connects to
 * the parameter database, HoleSichten loads the rows into m_Sichten, and then each due row gets a
 * connection from UDVDatenQuelleVerbinden, has its statements run through SQLAusfuehren, and is
 * written back by SchreibeLog. One target connection in m_DB is shared by all rows and reused
 * while consecutive rows name the same data source. Progress goes to a timestamped log in the temp
 * folder, which is opened in Notepad when setup or status writing fails.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.OleDb;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using SYVELIO;
using syneVo;
using DBFactory = syneVo.DBFactory;

namespace QuataNia
{
  /// <summary>
  /// Runs one refresh pass. Call Ausfuehren once per instance, because it closes the log and all
  /// connections when it finishes.
  /// </summary>
  public class MaterialisierteSichtenAktualisieren
  {
    /// <summary>
    /// Full path of the log file, built once per instance from the time of construction.
    /// </summary>
    private string      m_LogDatei;
    private Log         m_Log;
    /// <summary>
    /// Set only when setup fails or a status can't be written; OeffneLog then shows the log. A
    /// failed refresh alone sets the error flag but doesn't set this one.
    /// </summary>
    private bool        m_fgZeigeLog;
    /// <summary>
    /// Makes sure Notepad is started at most once per instance.
    /// </summary>
    private bool        m_fgLogAngezeigt;
    private string      m_JetProvider;
    /// <summary>
    /// Connection to the target data source of the current row. UDVDatenQuelleVerbinden replaces it
    /// whenever the data source changes.
    /// </summary>
    private DBFactory   m_DB = new DBFactory();
    /// <summary>
    /// Connection to the parameter database. It reads the row list, the data-source definitions and
    /// the status updates.
    /// </summary>
    private DB          m_DBPara = new DB();
    private DB          m_DBParaKunde = new DB();
    /// <summary>
    /// Path of the parameter database. Its directory is also the base for relative Jet data-source
    /// paths.
    /// </summary>
    private string      m_MDBParaPfad;
    /// <summary>
    /// Derived path of the customer variant of the parameter database; only VerbindeUDVKunde uses
    /// it.
    /// </summary>
    private string      m_MDBParaKundePfad;
    /// <summary>
    /// Alias suffix set per DBMS by UDVDatenQuelleVerbinden: empty for Jet, " as SubSQLAlias " for
    /// Postgres and SQL Server.
    /// </summary>
    private string      m_SubSQLAlias = "";
    private DBMS        m_DBMS;
    /// <summary>
    /// Set by any failure during the run; once true, Ausfuehren returns false.
    /// </summary>
    private bool        m_fgFehlerAufgetreten;
    private bool        m_fgWarnungenAufgetreten;
    /// <summary>
    /// Name of the data source m_DB is connected to. UDVDatenQuelleVerbinden compares it
    /// case-insensitively to skip reconnecting.
    /// </summary>
    private string      m_DatenQuellenName = "";
    private bool        m_fgSYVELIO;
    /// <summary>
    /// Optional filter on the Thema column; only the second constructor sets it.
    /// </summary>
    private string      m_Thema = "";
    /// <summary>
    /// Optional list of row Ids to refresh; only the third constructor sets it. When it is
    /// non-empty, HoleSichten uses it instead of the Thema filter.
    /// </summary>
    private List<int>   m_Ids;

    /// <summary>
    /// Rows loaded by HoleSichten in query order. Ausfuehren processes them in that order.
    /// </summary>
    private List<Sicht> m_Sichten;

    /// <summary>
    /// Selects all rows in the table. The three constructors do the same setup and differ only in
    /// the filter they store.
    /// </summary>
    public MaterialisierteSichtenAktualisieren(string MDBParaPfad)
    {
      m_Sichten = new List<Sicht>();

      //
      // Pruefung auf interne SYVELIO-Veranstaltung
      //
      m_fgSYVELIO = false;
      // The presence of either marker file sets m_fgSYVELIO. UDVDatenQuelleVerbinden repeats the
      // same check on its own.
      if ((File.Exists(@"X:\CyraRia\_Verwaltung\[-CyraRia Identifikation SYVELIO-].txt") == true) 
        || (File.Exists(@"X:\SYVELIO Systemhaus\CyraRia\Verwaltung\[-CyraRia Identifikation SYVELIO-].txt") == true))
      {
        m_fgSYVELIO = true;
      }

      //
      // Jet-Oledb-Provider ermitteln
      //
      OleDbDienste.GibJetOleDbProvider(out m_JetProvider);

      //
      // Log
      //
      m_LogDatei = Path.Combine(Path.GetTempPath(), String.Format("MaterialisierteSichtenAktualisieren_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
      // Creates the log under the temp path, named with year, month, day, hour, minute and second,
      // so two runs started in the same second share one name.
      m_Log = new Log(m_LogDatei, Log.Stufe.Prozedur);
      m_fgZeigeLog = false;
      m_fgLogAngezeigt = false;
      m_fgFehlerAufgetreten = false;
      m_fgWarnungenAufgetreten = false;

      //
      // kein Fehler
      //
      m_DBPara.FehlerMeldungAusgeben = false;
      m_DBParaKunde.FehlerMeldungAusgeben = false;
      m_DB.FehlerMeldungAusgeben = false;

      m_MDBParaPfad = MDBParaPfad;
      // Inserts "_Kunde" before the extension in the same directory, so a path ending in Para.mdb
      // gives Para_Kunde.mdb.
      m_MDBParaKundePfad = Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), Path.GetFileNameWithoutExtension(m_MDBParaPfad) + "_Kunde" + Path.GetExtension(m_MDBParaPfad));
    }

    /// <summary>
    /// Same setup as the first constructor, but HoleSichten then loads only the rows whose Thema
    /// equals the given value.
    /// </summary>
    public MaterialisierteSichtenAktualisieren(string MDBParaPfad, string Thema)
    {
      m_Thema = Thema;

      m_Sichten = new List<Sicht>();

      //
      // Pruefung auf interne SYVELIO-Veranstaltung
      //
      m_fgSYVELIO = false;
      if ((File.Exists(@"X:\CyraRia\_Verwaltung\[-CyraRia Identifikation SYVELIO-].txt") == true)
        || (File.Exists(@"X:\SYVELIO Systemhaus\CyraRia\Verwaltung\[-CyraRia Identifikation SYVELIO-].txt") == true))
      {
        m_fgSYVELIO = true;
      }

      //
      // Jet-Oledb-Provider ermitteln
      //
      OleDbDienste.GibJetOleDbProvider(out m_JetProvider);

      //
      // Log
      //
      m_LogDatei = Path.Combine(Path.GetTempPath(), String.Format("MaterialisierteSichtenAktualisieren_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
      m_Log = new Log(m_LogDatei, Log.Stufe.Prozedur);
      m_fgZeigeLog = false;
      m_fgLogAngezeigt = false;
      m_fgFehlerAufgetreten = false;
      m_fgWarnungenAufgetreten = false;

      //
      // kein Fehler
      //
      m_DBPara.FehlerMeldungAusgeben = false;
      m_DBParaKunde.FehlerMeldungAusgeben = false;
      m_DB.FehlerMeldungAusgeben = false;

      m_MDBParaPfad = MDBParaPfad;
      m_MDBParaKundePfad = Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), Path.GetFileNameWithoutExtension(m_MDBParaPfad) + "_Kunde" + Path.GetExtension(m_MDBParaPfad));
    }

    /// <summary>
    /// Same setup as the first constructor, but HoleSichten then loads only the rows whose Id is in
    /// the given list. A null or empty list means all rows.
    /// </summary>
    public MaterialisierteSichtenAktualisieren(string MDBParaPfad, List<int> Ids)
    {
      m_Ids = Ids;

      m_Sichten = new List<Sicht>();

      //
      // Pruefung auf interne SYVELIO-Veranstaltung
      //
      m_fgSYVELIO = false;
      if ((File.Exists(@"X:\CyraRia\_Verwaltung\[-CyraRia Identifikation SYVELIO-].txt") == true)
        || (File.Exists(@"X:\SYVELIO Systemhaus\CyraRia\Verwaltung\[-CyraRia Identifikation SYVELIO-].txt") == true))
      {
        m_fgSYVELIO = true;
      }

      //
      // Jet-Oledb-Provider ermitteln
      //
      OleDbDienste.GibJetOleDbProvider(out m_JetProvider);

      //
      // Log
      //
      m_LogDatei = Path.Combine(Path.GetTempPath(), String.Format("MaterialisierteSichtenAktualisieren_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
      m_Log = new Log(m_LogDatei, Log.Stufe.Prozedur);
      m_fgZeigeLog = false;
      m_fgLogAngezeigt = false;
      m_fgFehlerAufgetreten = false;
      m_fgWarnungenAufgetreten = false;

      //
      // kein Fehler
      //
      m_DBPara.FehlerMeldungAusgeben = false;
      m_DBParaKunde.FehlerMeldungAusgeben = false;
      m_DB.FehlerMeldungAusgeben = false;

      m_MDBParaPfad = MDBParaPfad;
      m_MDBParaKundePfad = Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), Path.GetFileNameWithoutExtension(m_MDBParaPfad) + "_Kunde" + Path.GetExtension(m_MDBParaPfad));
    }

    //
    // methoden
    //
    public bool Ausfuehren()
    {
      // Each log call is guarded by a null check on m_Log throughout the class.
      if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "  ------\t-----------------------------------------");
      if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "  START:\t- MATERIALISIERTE SICHTEN AKTUALISIEREN -");

      // If setup fails, connections are closed and the log is shown before returning false. No row
      // is touched.
      if (!Init())
      {
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("      \t  Initialisierung fehlgeschlagen!"));
        m_fgFehlerAufgetreten = true;
        m_fgZeigeLog = true;
        VerbindungenSchliessen();
        OeffneLog();
        return false;
      }

      // An empty result counts as success: the loop below then does nothing and the method returns
      // true.
      if (!HoleSichten())
      {
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("      \t  Sichten holen fehlgeschlagen!"));
        m_fgFehlerAufgetreten = true;
        m_fgZeigeLog = true;
        VerbindungenSchliessen();
        OeffneLog();
        return false;
      }

      //
      // aktualisieren
      //
      foreach (Sicht s in m_Sichten)
      {
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "  Id: " + s.m_Id);
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "  Zyklus: " + s.m_Zyklus);
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "  Datum: " + s.m_Datum.ToString());

        // Decides whether a row is due from Zyklus and the last run time in Datum. Any value other
        // than the two named cycles is treated as daily and always runs.
        bool fgAktualisieren = false;

        if (s.m_Zyklus == "wöchentlich")
        {
          TimeSpan Tage = TimeSpan.FromDays(7);
          DateTime Datum = s.m_Datum + Tage;
          if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "  Nächstes Datum: " + Datum.ToString());
          // Example: a weekly row last run eight days ago has its next date one day in the past,
          // so it runs; one run six days ago is skipped. A Datum that couldn't be parsed stays
          // DateTime.MinValue, so the row is always due.
          if (Datum < System.DateTime.Now)
          {
            fgAktualisieren = true;
          }
        }
        else if (s.m_Zyklus == "monatlich")
        {
          // Monthly is a fixed 30 days, not a calendar month.
          TimeSpan Tage = TimeSpan.FromDays(30);
          DateTime Datum = s.m_Datum + Tage;
          if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "  Nächstes Datum: " + Datum.ToString());
          if (Datum < System.DateTime.Now)
          {
            fgAktualisieren = true;
          }
        }
        else // täglich
        {
          fgAktualisieren = true;
        }

        if (fgAktualisieren)
        {
          //
          // Status
          //
          string Status = "OK";
          string LogText = "";

          //
          // Stopwatch
          //
          Stopwatch Uhr = new Stopwatch();
          Uhr.Start();

          //
          // DBVerbindung herstellen
          //
          if (!UDVDatenQuelleVerbinden(s))
          {
            LogText += String.Format("Verbindung mit Datenquelle fehlgeschlagen: {0}" + Environment.NewLine, s.m_Datenquelle);
            Status = "Fehler";
            m_fgFehlerAufgetreten = true;
          }
          else
          {
            // Art selects what runs: "nur Sicht" refreshes the snapshot only, "nur SQLs" runs only
            // the SQL list, "Sicht (bei Fehler SQLs)" runs the SQL list only when the refresh
            // fails, and any other value runs both.
            if (s.m_Art == "nur Sicht")
            {
              if (!String.IsNullOrWhiteSpace(s.m_Name))
              {
                // Calls the Oracle DBMS_SNAPSHOT.REFRESH procedure with method 'C' (complete
                // refresh). Quotes in the name are doubled so the name stays inside the string
                // literal.
                string SQL = String.Format("BEGIN DBMS_SNAPSHOT.REFRESH('{0}','C'); end;", s.m_Name.Replace("'", "''"));
                if (!SQLAusfuehren(SQL))
                {
                  LogText += String.Format("SQL konnte nicht fehlerfrei ausgeführt werden: {0}" + Environment.NewLine, SQL);
                  Status = "Fehler";
                  m_fgFehlerAufgetreten = true;
                }
              }
            }
            else if (s.m_Art == "nur SQLs")
            {
              if (!String.IsNullOrWhiteSpace(s.m_SQLs))
              {
                // SQLs holds several statements separated by '#'. Empty pieces are skipped, and a
                // failing statement doesn't stop the ones after it.
                foreach (string SQL in s.m_SQLs.Split('#'))
                {
                  if ((!String.IsNullOrWhiteSpace(SQL)) && (!SQLAusfuehren(SQL)))
                  {
                    LogText += String.Format("SQL konnte nicht fehlerfrei ausgeführt werden: {0}" + Environment.NewLine, SQL);
                    Status = "Fehler";
                    m_fgFehlerAufgetreten = true;
                  }
                }
              }
            }
            else if (s.m_Art == "Sicht (bei Fehler SQLs)")
            {
              if (!String.IsNullOrWhiteSpace(s.m_Name))
              {
                // In this mode the SQL list serves as the fallback. It runs only when this refresh
                // call fails, and the row keeps status "Fehler" even if every fallback statement
                // succeeds.
                string SQL = String.Format("BEGIN DBMS_SNAPSHOT.REFRESH('{0}','C'); end;", s.m_Name.Replace("'", "''"));
                if (!SQLAusfuehren(SQL))
                {
                  LogText += String.Format("SQL konnte nicht fehlerfrei ausgeführt werden: {0}" + Environment.NewLine, SQL);
                  Status = "Fehler";
                  m_fgFehlerAufgetreten = true;

                  if (!String.IsNullOrWhiteSpace(s.m_SQLs))
                  {
                    foreach (string xSQL in s.m_SQLs.Split('#'))
                    {
                      if ((!String.IsNullOrWhiteSpace(xSQL)) && (!SQLAusfuehren(xSQL)))
                      {
                        LogText += String.Format("SQL konnte nicht fehlerfrei ausgeführt werden: {0}" + Environment.NewLine, xSQL);
                        Status = "Fehler";
                        m_fgFehlerAufgetreten = true;
                      }
                    }
                  }
                }
              }
            }
            else
            {
              // Any other Art, including unknown values, runs the refresh and then the whole SQL
              // list, independently of each other.
              if (!String.IsNullOrWhiteSpace(s.m_Name))
              {
                string SQL = String.Format("BEGIN DBMS_SNAPSHOT.REFRESH('{0}','C'); end;", s.m_Name.Replace("'", "''"));
                if (!SQLAusfuehren(SQL))
                {
                  LogText += String.Format("SQL konnte nicht fehlerfrei ausgeführt werden: {0}" + Environment.NewLine, SQL);
                  Status = "Fehler";
                  m_fgFehlerAufgetreten = true;
                }
              }
              if (!String.IsNullOrWhiteSpace(s.m_SQLs))
              {
                foreach (string SQL in s.m_SQLs.Split('#'))
                {
                  if ((!String.IsNullOrWhiteSpace(SQL)) && (!SQLAusfuehren(SQL)))
                  {
                    LogText += String.Format("SQL konnte nicht fehlerfrei ausgeführt werden: {0}" + Environment.NewLine, SQL);
                    Status = "Fehler";
                    m_fgFehlerAufgetreten = true;
                  }
                }
              }
            }
          }

          //
          // Stopwatch
          //
          Uhr.Stop();
          // Seconds rounded to one decimal. For example, 12345 ms gives 12.3.
          double Dauer = Math.Round(Uhr.ElapsedMilliseconds / 1000.0, 1);

          // This Datum only updates the in-memory object. SchreibeLog stores the database's own
          // NOW instead.
          s.m_Datum = DateTime.Now;
          // Under a culture with a decimal comma, 12.3 prints as "12,3". The replace turns it into
          // "12.3", because SchreibeLog inserts Dauer into the SQL as an unquoted number.
          s.m_Dauer = Dauer.ToString().Replace(',', '.');
          s.m_Status = Status;
          s.m_Log = LogText;
          // A failed status write shows the log but doesn't stop the loop over the remaining rows.
          if (!SchreibeLog(s))
          {
            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("      \t  Status konnte nicht geschrieben werden! Id: {0}", s.m_Id));
            m_fgFehlerAufgetreten = true;
            m_fgZeigeLog = true;
          }
        }
      }

      if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "  ENDE: \t- MATERIALISIERTE SICHTEN AKTUALISIEREN -");
      if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "  ------\t-----------------------------------------");

      //
      // aufräumen
      //
      VerbindungenSchliessen();

      OeffneLog();

      // False if any step in the run failed, even when most rows succeeded.
      if (m_fgFehlerAufgetreten) return false;
      return true;
    }

    //
    // methoden
    //
    private bool Init()
    {
      if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "  ------\t--------");
      if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "  START:\t- INIT -");

      //
      // Verbinden
      //
      if (!VerbindeUDV())
      {
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("      \t  Beim Verbinden mit der UDV ist ein Fehler aufgetreten!"));
        return false;
      }

      if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "  ENDE: \t- INIT -");
      if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "  ------\t--------");

      return true;
    }

    /// <summary>
    /// Fills m_Sichten from the administration table. Returns false on query failure or missing
    /// required columns, and true with an empty list when no rows match.
    /// </summary>
    private bool HoleSichten()
    {
      string SQL = @"
SELECT
  *
FROM
  `T_Vwg_MaterialisierteSichten`
ORDER BY
  `Thema`, `Prioritaet`";

      // Quotes in Thema are doubled so the value stays inside the SQL string literal.
      if (!String.IsNullOrWhiteSpace(m_Thema))
      {
        SQL = String.Format(@"
SELECT
  *
FROM
  `T_Vwg_MaterialisierteSichten`
WHERE
  `Thema` = '{0}'
ORDER BY
  `Prioritaet`", m_Thema.Replace("'", "''"));
      }

      // Joins the Ids with commas, so a list of 4, 7 and 9 becomes "4,7,9". This query replaces
      // any Thema query chosen above.
      if (m_Ids != null && m_Ids.Count > 0)
      {
        string Ids = "";
        foreach (int Id in m_Ids)
        {
          if (String.IsNullOrWhiteSpace(Ids))
          {
            Ids += Id.ToString();
            continue;
          }
          Ids += "," + Id.ToString();
        }
        SQL = String.Format(@"
SELECT
  *
FROM
  `T_Vwg_MaterialisierteSichten`
WHERE
  `Id` IN ({0})
ORDER BY
  `Thema`, `Prioritaet`", Ids);
      }

      if (!m_DBPara.SQLAbfrage(SQL))
      {
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("      \t  SQL fehlerhaft! SQL:\r\n\r\n{0}\r\n", SQL));
        m_DBPara.Reader.Close();
        return false;
      }

      if (!m_DBPara.Reader.HasRows)
      {
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.MehrInformation, String.Format("        \t  SQL liefert keine Werte! SQL:\r\n\r\n{0}\r\n", SQL));
        m_DBPara.Reader.Close();
        return true;
      }

      // Records which columns exist. Id, Datenquelle and Sicht are required. SQLs, Art, Zyklus and
      // Datum are optional and fall back to defaults per row.
      bool fgID = false;
      bool fgDatenquelle = false;
      bool fgSicht = false;
      bool fgSQLs = false;
      bool fgArt = false;
      bool fgZyklus = false;
      bool fgDatum = false;
      for (int i = 0; i < m_DBPara.Reader.FieldCount; i++)
      {
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "  Spalte: " + m_DBPara.Reader.GetName(i));
        if (m_DBPara.Reader.GetName(i) == "Id") fgID = true;
        else if (m_DBPara.Reader.GetName(i) == "Datenquelle") fgDatenquelle = true;
        else if (m_DBPara.Reader.GetName(i) == "Sicht") fgSicht = true;
        else if (m_DBPara.Reader.GetName(i) == "SQLs") fgSQLs = true;
        else if (m_DBPara.Reader.GetName(i) == "Art") fgArt = true;
        else if (m_DBPara.Reader.GetName(i) == "Zyklus") fgZyklus = true;
        else if (m_DBPara.Reader.GetName(i) == "Datum") fgDatum = true;
      }
      // A table without any of the three required columns is rejected as a whole, and each missing
      // one is logged.
      if ((fgID == false) || (fgDatenquelle == false) || (fgSicht == false))
      {
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("      \t  Verwaltungstabelle fehlerhaft!"));
        if (fgID == false) if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("      \t  Spalte 'Id' nicht vorhanden!"));
        if (fgDatenquelle == false) if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("      \t  Spalte 'Datenquelle' nicht vorhanden!"));
        if (fgSicht == false) if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("      \t  Spalte 'Sicht' nicht vorhanden!"));
        m_DBPara.Reader.Close();
        return false;
      }

      while (m_DBPara.Reader.Read())
      {
        Sicht s = new Sicht();
        s.m_Id = m_DBPara.Reader["Id"].ToString().Trim();
        s.m_Datenquelle = m_DBPara.Reader["Datenquelle"].ToString().Trim();
        s.m_Name = m_DBPara.Reader["Sicht"].ToString().Trim();
        s.m_SQLs = fgSQLs ? m_DBPara.Reader["SQLs"].ToString().Trim() : "";
        s.m_Art = fgArt ? m_DBPara.Reader["Art"].ToString().Trim() : "";
        s.m_Zyklus = fgZyklus ? m_DBPara.Reader["Zyklus"].ToString().Trim() : "";
        // Parses Datum as "dd.MM.yyyy HH:mm:ss". If the column is missing or the text doesn't
        // match, TryParseExact leaves m_Datum at DateTime.MinValue, which makes weekly and monthly
        // rows due at once.
        DateTime.TryParseExact(fgDatum ? m_DBPara.Reader["Datum"].ToString().Trim() : "", "dd.MM.yyyy HH:mm:ss", null, DateTimeStyles.None, out s.m_Datum);

        // Defaults: an empty Art means refresh only, and an empty Zyklus means daily.
        if (String.IsNullOrWhiteSpace(s.m_Art)) s.m_Art = "nur Sicht";
        if (String.IsNullOrWhiteSpace(s.m_Zyklus)) s.m_Zyklus = "täglich";

        //
        // Sicht hinzufuegen
        //
        m_Sichten.Add(s);

        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "  Id: " + s.m_Id);
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "  Name: " + s.m_Name);
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, "  Datum: " + s.m_Datum.ToString());
      }

      m_DBPara.Reader.Close();
      return true;
    }

    /// <summary>
    /// Writes one row's result back into the administration table inside its own transaction on the
    /// parameter connection. The transaction is rolled back and false is returned if the update
    /// fails.
    /// </summary>
    private bool SchreibeLog(Sicht s)
    {
      string SQL = String.Format(@"
UPDATE
  T_Vwg_MaterialisierteSichten
SET
  Datum = CDATE(NOW),
  Dauer = {0},
  Stand = '{1}',
  Log = '{2}'
WHERE
  Id = {3}", s.m_Dauer, s.m_Status, s.m_Log.Replace(@"'", @"''"), s.m_Id);

      m_DBPara.TransaktionBeginnen();
      if (!m_DBPara.SQLAktion(SQL))
      {
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("      \t  Fehler bei SQL:\r\n{0}\r\n", SQL));
        m_DBPara.TransaktionAbbrechen();
        return false;
      }

      m_DBPara.TransaktionBeenden();
      return true;
    }

    /// <summary>
    /// Opens m_DBPara. Any exception from building the connection string, including a missing
    /// password setting, is logged and turned into false.
    /// </summary>
    private bool VerbindeUDV()
    {
      string VerbindungsString = String.Empty;

      try
      {
        VerbindungsString = GibVerbindungsString(m_MDBParaPfad);
      }
      catch (Exception e)
      {
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("      \t  Verbindungsstring konnte nicht ermittelt werden! Ausnahme:\r\n\r\n{0}\r\n", e.Message.ToString()));
        return false;
      }

      //
      // Verbinden
      //
      if (!m_DBPara.Verbinden(VerbindungsString))
      {
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("      \t  Verbindung mit cvUDV.mdb fehlgeschlagen!"));
        return false;
      }

      return true;
    }

    /// <summary>
    /// Same as VerbindeUDV but for the customer database at m_MDBParaKundePfad, using
    /// m_DBParaKunde.
    /// </summary>
    private bool VerbindeUDVKunde()
    {
      string VerbindungsString = String.Empty;

      try
      {
        VerbindungsString = GibVerbindungsString(m_MDBParaKundePfad);
      }
      catch (Exception e)
      {
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("      \t  Verbindungsstring zur Kunden MDB konnte nicht ermittelt werden! Ausnahme:\r\n\r\n{0}\r\n", e.Message.ToString()));
        return false;
      }

      //
      // Verbinden
      //
      if (!m_DBParaKunde.Verbinden(VerbindungsString))
      {
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("      \t  Verbindung mit cvUDV_Kunde.mdb fehlgeschlagen!"));
        return false;
      }

      return true;
    }

    /// <summary>
    /// Builds a Jet OLE DB connection string for the given database. The password comes from the
    /// app setting PasswortParameterMdb in the executing assembly's config file and is decrypted
    /// with StringVerschluesselung.TripleDes.
    /// </summary>
    private string GibVerbindungsString(string MDBPfad)
    {
      try
      {
        //
        // Datenbankpasswort
        //
        System.Configuration.Configuration MsConfiguration = ConfigurationManager.OpenExeConfiguration(System.Reflection.Assembly.GetExecutingAssembly().Location);
        string PasswortMdb = StringVerschluesselung.TripleDes.Decrypt(MsConfiguration.AppSettings.Settings["PasswortParameterMdb"].Value);
        string VerbindungsString = String.Format(@"{0};Data Source={1};Persist Security Info=False;Jet OLEDB:Database Password={2}", m_JetProvider, MDBPfad, PasswortMdb);
        return VerbindungsString;
      }
      catch (System.NullReferenceException)
      {
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("      \t  App-Export wird beendet. Gibt es in der app.config einen Eintrag \"PasswortParameterMdb\"?"));
        throw;
      }
    }

    /// <summary>
    /// Makes m_DB point at the row's data source. It reuses the open connection when the name is
    /// unchanged; otherwise it closes it, reads the provider and source definition from the
    /// parameter database, fills in the placeholders and connects anew.
    /// </summary>
    private bool UDVDatenQuelleVerbinden(Sicht s)
    {
      // SYVELIO
      if ((File.Exists(@"X:\CyraRia\_Verwaltung\[-CyraRia Identifikation SYVELIO-].txt") == true)
        || (File.Exists(@"X:\SYVELIO Systemhaus\CyraRia\Verwaltung\[-CyraRia Identifikation SYVELIO-].txt") == true))
      {
        // When a marker file exists and a source named "<name>_SYVELIO" is defined, the row is
        // switched to that source. The name on the Sicht object is changed for the rest of the
        // run.
        string SQL = String.Format("SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'", (s.m_Datenquelle + "_SYVELIO").Replace("'", "''"));
        if (m_DBPara.SQLAbfrage(SQL))
        {
          if (m_DBPara.Reader.Read())
          {
            s.m_Datenquelle = s.m_Datenquelle + "_SYVELIO";
          }
        }
      }

      // Consecutive rows with the same source (ignoring case) keep the current connection, so
      // sorting by Thema and Prioritaet can avoid reconnects.
      if (String.Compare(m_DatenQuellenName, s.m_Datenquelle, true) == 0) return true;

      m_DB.Schliessen();

      string Provider = "";
      string VerbindungsString = "";
      string DBMS = "";
      string Datenquelle = "";
      string Anmeldename = "";
      string Kennwort = "";
      try
      {
        // Joins the provider definition with the named data source. If no row matches, all values
        // stay empty and the connection attempt below runs with an empty provider.
        string SQL = String.Format("SELECT p.Provider, p.VerbindungsString, p.DBMS, q.Datenquelle, q.Anmeldename, q.Kennwort FROM T_Daten_Provider p, T_Daten_Quellen q WHERE p.Name = q.Provider AND q.Name = '{0}'", s.m_Datenquelle.Replace("'", "''"));
        if (!m_DBPara.SQLAbfrage(SQL))
        {
          return false;
        }

        OleDbDataReader MsReader = m_DBPara.Reader;
        if (MsReader.Read())
        {
          Provider = MsReader["Provider"].ToString();
          VerbindungsString = MsReader["VerbindungsString"].ToString();
          DBMS = MsReader["DBMS"].ToString();
          Datenquelle = MsReader["DatenQuelle"].ToString();
          Anmeldename = MsReader["Anmeldename"].ToString();
          Kennwort = MsReader["Kennwort"].ToString();

          //
          // JetProvider ersetzen
          //
          if (Regex.IsMatch(Provider, @"^System\.Data\.OleDb", RegexOptions.IgnoreCase))
          {
            // Placeholders are replaced with string.Replace, not Regex, so "^JetProvider" is
            // matched as literal text, caret included. This one is replaced only for
            // System.Data.OleDb providers.
            VerbindungsString = VerbindungsString.Replace(@"^JetProvider", m_JetProvider);
          }

          s.m_DBBenutzer = Anmeldename;
        }
        MsReader.Close();

        m_DatenQuellenName = s.m_Datenquelle;
        m_SubSQLAlias = "";
        if (DBMS == "Jet")
        {
          // Relative Jet paths are resolved against the parameter database's directory. A bare
          // file name is simply prefixed, while a path such as Daten\x.mdb, which neither starts
          // with a backslash nor contains a colon, is combined and made absolute.
          if (Path.GetDirectoryName(Datenquelle) == "")
          {
            Datenquelle = Path.GetDirectoryName(m_MDBParaPfad) + "\\" + Datenquelle;
          }
          else if (!Regex.IsMatch(Datenquelle, @"^\\|:"))
          {
            Datenquelle = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), Datenquelle));
          }
        }
        else if (DBMS == "Postgres")
        {
          m_SubSQLAlias = " as SubSQLAlias ";
        }
        else if (DBMS == "SQL Server")
        {
          m_SubSQLAlias = " as SubSQLAlias ";
        }

        // An empty password falls back to "Admin" before the ^Kennwort placeholder is filled in.
        if (Kennwort == "") Kennwort = "Admin";

        VerbindungsString = VerbindungsString.Replace(@"^Datenquelle", Datenquelle);
        VerbindungsString = VerbindungsString.Replace(@"^Anmeldename", Anmeldename);
        VerbindungsString = VerbindungsString.Replace(@"^Kennwort", Kennwort);

        // A fresh DBFactory is created for each new source, and its error messages are turned off
        // like the others in the constructor.
        m_DB = new DBFactory();
        m_DB.FehlerMeldungAusgeben = false;
        if (!m_DB.Verbinden(Provider, VerbindungsString))
        {
          if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("        \t  Verbinden fehlgeschlagen!\r\n\r\nProvider: {0}", Provider));
          return false;
        }
      }
      catch (Exception e)
      {
        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t  Ausgeloeste Ausnahme:\r\n\r\n" + e.ToString() + "\r\n");
        return false;
      }

      return true;
    }

    /// <summary>
    /// Runs one statement on the target connection in its own transaction. A failed statement is
    /// rolled back without touching statements that ran earlier.
    /// </summary>
    private bool SQLAusfuehren(string sql)
    {
      m_DB.TransaktionBeginnen();

      if (!m_DB.SQLAktion(sql))
      {
        m_DB.TransaktionAbbrechen();
        return false;
      }

      m_DB.TransaktionBeenden();
      return true;
    }

    /// <summary>
    /// Closes the target connection, the parameter connection and the customer connection. It
    /// always returns true.
    /// </summary>
    private bool VerbindungenSchliessen()
    {
      if (m_DB != null) m_DB.Schliessen();
      if (m_DBPara != null) m_DBPara.Schliessen();
      if (m_DBParaKunde != null) m_DBParaKunde.Schliessen();

      return true;
    }

    /// <summary>
    /// Always closes the log. Notepad opens it only if m_fgZeigeLog is set, and at most once per
    /// instance.
    /// </summary>
    private void OeffneLog()
    {
      if (m_Log != null) m_Log.Schliessen();

      if (m_Log != null && m_fgZeigeLog && !m_fgLogAngezeigt)
      {
        m_fgLogAngezeigt = true;
        Process.Start("notepad.exe", m_LogDatei);
      }
    }

    #region Hilfsklassen

    /// <summary>
    /// One row of the administration table, plus the run results that SchreibeLog writes back.
    /// </summary>
    public class Sicht
    {
      public string m_Id;
      public string m_Thema;
      public string m_Datenquelle;
      public string m_DBBenutzer;
      public string m_Name;
      /// <summary>
      /// Statements separated by '#', as split in Ausfuehren.
      /// </summary>
      public string m_SQLs;
      public string m_Art;
      public string m_Zyklus;
      /// <summary>
      /// Time of the last run. DateTime.MinValue means unknown, which makes the row due in every
      /// cycle.
      /// </summary>
      public DateTime m_Datum;
      /// <summary>
      /// Duration in seconds with a dot as the decimal separator, ready to be inserted into SQL
      /// without quotes.
      /// </summary>
      public string m_Dauer;
      public string m_Status;
      public string m_Log;
      public Sicht()
      {
        m_Id = "";
        m_Thema = "";
        m_Datenquelle = "";
        m_DBBenutzer = "";
        m_Name = "";
        m_Datum = DateTime.MinValue;
        m_Dauer = "";
        m_Status = "";
        m_Log = "";
      }
    }
  
    #endregion
  }
}
