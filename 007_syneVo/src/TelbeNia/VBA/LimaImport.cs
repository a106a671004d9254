/*
 * Runs a configurable SQL import. Init opens a password-protected Jet parameter database and loads
 * the active import steps into a list, sorted by category and by position within it.
 * UDVDatenQuelleVerbinden then looks up the target data source's provider and connection-string
 * template in that same database and connects m_DB. Ausfuehren runs each step's statements inside
 * one transaction on the target and advances the optional progress controls once per step. Each
 * step's error mode decides whether the transaction is committed or rolled back. Finally it adds
 * per-energy-type counts and writes a log row with the duration, the status and the collected
 * messages.
 */
using System;
using System.Configuration;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.IO;

using SYVELIO;


namespace TelbeNia.VBA
{
  public class LimaImport : IDisposable
  {
    public ToolStripProgressBar EinToolStripProgressBar { get; set; }
    public ToolStripLabel       EinToolStripLabel { get; set; }
    public ProgressBar          EinProgressBar { get; set; }
    public Label                EinTabellenLabel { get; set; }

    public string EinParaPfad;

    /// <summary>
    /// Connection to the target database; UDVDatenQuelleVerbinden closes it and replaces it with a
    /// fresh instance.
    /// </summary>
    DBFactory m_DB = new DBFactory();
    /// <summary>
    /// Connection to the Jet parameter database, opened by Init and reused to resolve the data
    /// source.
    /// </summary>
    DB m_DBPara = new DB();
    List<SPara> m_ParaListe = new List<SPara>();
    /// <summary>
    /// One active row of T_Prj_VBA_Import; SQL may hold several statements separated by '#'.
    /// </summary>
    private class SPara
    {
      public string Kategorie ;
      public int Reihenfolge_in_Kategorie ;
      public string Beschreibung ;
      public string SQL ;
      /// <summary>
      /// "ignorieren" skips a failed statement silently, "fortfahren" records a message and goes
      /// on, and any other value records a message and aborts the import.
      /// </summary>
      public string im_Fehlerfall ;
      public int ID ;
    }

    private bool _disposed;
    string m_JetProvider;

    /// <summary>
    /// Name looked up in T_Daten_Quellen; it may get "_SYVELIO" appended when the marker files
    /// exist.
    /// </summary>
    const string m_DatenQuellenName = "LORBEVEL_Sachinfo.NET";

    public LimaImport()
    {
      EinToolStripProgressBar = null;
      EinToolStripLabel = null;
      EinProgressBar = null;
      EinTabellenLabel = null;

      // Resolved once; it goes into the parameter database connection string and replaces
      // ^JetProvider in OleDb templates.
      OleDbDienste.GibJetOleDbProvider(out m_JetProvider);
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    ~LimaImport()
    {
      Dispose(false);
    }

    /// <summary>
    /// Returns false when setup or connecting fails, or when the log row cannot be written; an
    /// aborted import still returns true after logging status "Fehler".
    /// </summary>
    public bool  Ausfuehren()
    {
      Stopwatch stopWatch = new Stopwatch();
      stopWatch.Start();

      // Init must fill m_ParaListe and open m_DBPara first, because the data source lookup queries
      // the parameter database.
      if( !Init() ) return false;      
      if( !UDVDatenQuelleVerbinden(m_DatenQuellenName)) return false;

      // All step statements share this transaction, so an abort rolls back everything the earlier
      // steps did.
      m_DB.TransaktionBeginnen();
      // Errors are not shown per statement; their text is read from AusStatus into meldungen
      // instead.
      m_DB.FehlerMeldungAusgeben = false;      

      string abrechnungsmonat = "";
      // The date of one arbitrary row of the import table becomes stand_lima; it stays empty if
      // the table has no rows.
      string SQL = @"
select
 to_char(uebernahmedatum, 'DD.MM.YYYY') as uebernahmedatum
from 
 t_vba_lima_import
where
 rownum = 1
";
      if( !m_DB.SQLAbfrage( SQL ) ) return false;
      if( m_DB.Reader.Read() )
      {
        abrechnungsmonat = m_DB.Reader[0].ToString();
        m_DB.Reader.Close();
      }

      // One progress unit per step, matching the single increment FortschrittSetzen makes for each
      // step.
      FortschrittInit(m_ParaListe.Count);

      StringBuilder meldungen = new StringBuilder();
      bool abbruch = false;

      foreach( SPara para in m_ParaListe )
      {
        FortschrittSetzen( para.Kategorie + " > " + para.Beschreibung );

        // Splitten
        foreach (string sql in para.SQL.Split('#'))
        {
          if( ! m_DB.SQLAktion( sql ) )
          {
            if( para.im_Fehlerfall == "ignorieren" )
              continue;

            if( para.im_Fehlerfall == "fortfahren" )
            {
              if( meldungen.Length > 0)  meldungen.Append("\n\n");
              meldungen.AppendFormat("SQL: \"{0} > {1}\", Id:{2}\n{3}", para.Kategorie, para.Beschreibung, para.ID, m_DB.AusStatus);
            }
            else
            {
              if( meldungen.Length > 0)  meldungen.Append("\n\n");
              meldungen.AppendFormat("SQL: \"{0} > {1}\", Id:{2}\n{3}", para.Kategorie, para.Beschreibung, para.ID, m_DB.AusStatus);
              abbruch = true;
              // This break only leaves the statement loop; the flag below also ends the step loop.
              break;
            }
          }

        }

        if( abbruch )
          break;
      }

      // Stopped before commit or rollback, so the duration covers setup and the steps but not the
      // summary queries.
      stopWatch.Stop();

      if( abbruch )
        m_DB.TransaktionAbbrechen();
      else
        m_DB.TransaktionBeenden();

      if( EinToolStripProgressBar != null )
        EinToolStripProgressBar.Visible = false;


      // Counts are gathered only after a commit, so they reflect the imported data.
      if( !abbruch )
      {
        SQL = @"
SELECT
    abn_energieart,
    count(*) as Anzahl
FROM
    t_vba_abnehmer
GROUP BY
   abn_energieart
order by
    1
";
        if (m_DB.SQLAbfrage(SQL))
        {
          meldungen.Append("importierte Abnehmer:");
          while (m_DB.Reader.Read())
            meldungen.AppendFormat("\n{0}: {1}", m_DB.Reader[0].ToString(), Convert.ToInt32(m_DB.Reader[1]));
          m_DB.Reader.Close();
        }

        SQL = @"
SELECT
    abn_energieart,
    count(*) as Anzahl
FROM
    t_vba_zaehler
GROUP BY
   abn_energieart
order by
    1
";
        if (m_DB.SQLAbfrage(SQL))
        {
          meldungen.Append("\n\nimportierte Zähler:");
          while (m_DB.Reader.Read())
            meldungen.AppendFormat("\n{0}: {1}", m_DB.Reader[0].ToString(), Convert.ToInt32(m_DB.Reader[1]));
          m_DB.Reader.Close();
        }
        
      }
      

      // Protokoll


      DbCommand cmd = m_DB.Verbindung.CreateCommand();
     cmd.CommandText = @"
INSERT INTO t_vba_import_log
(
    id_guid,
    datum,
    stand_lima,
    dauer,
    status,
    meldungen
) 
VALUES 
(
    RawToHex( sys_guid() ),
    sysdate,
    to_date( :stand_lima, 'DD.MM.YYYY'),
    :dauer,
    :status,
    :meldungen
)
";
      DbParameter par = cmd.CreateParameter();
      par.ParameterName = "stand_lima";
      par.DbType = DbType.String;
      cmd.Parameters.Add(par);

      par = cmd.CreateParameter();
      par.ParameterName = "dauer";
      par.DbType = DbType.Int32;
      cmd.Parameters.Add(par);

      par = cmd.CreateParameter();
      par.ParameterName = "status";
      par.DbType = DbType.String;
      cmd.Parameters.Add(par);

      par = cmd.CreateParameter();
      par.ParameterName = "meldungen";
      par.DbType = DbType.String;
      cmd.Parameters.Add(par);

      cmd.Parameters["stand_lima"].Value = abrechnungsmonat;
      // Milliseconds are turned into seconds, e.g. 12345 ms becomes 12.345.
      cmd.Parameters["dauer"].Value = stopWatch.ElapsedMilliseconds / 1000.0;
      cmd.Parameters["status"].Value = abbruch ? "Fehler" : "Erfolg";
      cmd.Parameters["meldungen"].Value = meldungen.ToString();
      try
      {
        cmd.ExecuteNonQuery();
      }
      catch (Exception ex)
      {
        MeldungsFenster.Zeigen("VBA_Import: kann Protokoll nicht anlegen!\n" + ex.Message );
        return false;
      }
     

      return true;
    }


    /// <summary>
    /// Sets the flag on the first call and releases nothing else; later calls do nothing.
    /// </summary>
    private void Dispose(bool disposing)
    {
      if (!_disposed)
      {
        _disposed = true;
      }
    }
    /// <summary>
    /// Returns false if the connection string cannot be built, the parameter database cannot be
    /// opened or the step query fails.
    /// </summary>
    private bool Init()
    {
      string connectionStr = string.Empty;
      try
      {
        connectionStr = GibVerbindungsString();
      }
      catch (Exception ex)
      {
        System.Windows.Forms.MessageBox.Show(ex.Message);
        return (false);
      }

      if( ! m_DBPara.Verbinden(connectionStr))
        return false;

      // Backtick-quoted names fit the Jet SQL dialect; only rows with aktiv = true are loaded,
      // ordered so steps run category by category.
      string SQL = @"

SELECT 
	`Kategorie`
	,`Reihenfolge_in_Kategorie`
	,`Beschreibung`
	,`SQL`
	,`im_Fehlerfall`
	,`ID`
		
FROM `T_Prj_VBA_Import`

WHERE 
 aktiv = true
 
ORDER BY
	`Kategorie`
	,`Reihenfolge_in_Kategorie`
";
      if( ! m_DBPara.SQLAbfrage(SQL))
        return false;
      while( m_DBPara.Reader.Read() )
      {
        SPara p = new SPara();

        p.Kategorie = m_DBPara.Reader[0].ToString();
        p.Reihenfolge_in_Kategorie = Convert.ToInt32( m_DBPara.Reader[1]);
        p.Beschreibung = m_DBPara.Reader[2].ToString();
        p.SQL = m_DBPara.Reader[3].ToString();
        p.im_Fehlerfall = m_DBPara.Reader[4].ToString();
        p.ID = Convert.ToInt32( m_DBPara.Reader[5]);

        m_ParaListe.Add(p);
      }

      m_DBPara.Reader.Close();

      return true;
    }

    /// <summary>
    /// Reads the encrypted PasswortParameterMdb setting from the executing assembly's config file,
    /// decrypts it, and combines it with the Jet provider and EinParaPfad.
    /// </summary>
    private string GibVerbindungsString()
    {
      try
      {

        // Hole das Passwort aus der Konfigurationsdatei
        Configuration config = ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location);
        string passwort = StringVerschluesselung.TripleDes.Decrypt(config.AppSettings.Settings["PasswortParameterMdb"].Value);

        string connectionStr = 
        $@"{m_JetProvider};Data Source={EinParaPfad};Persist Security Info=False;Jet OLEDB:Database Password={passwort}";

        return connectionStr;
      }
      catch (NullReferenceException)
      {
        // A missing setting makes the indexer return null, so reading .Value throws; the user is
        // told which entry to check, and the rethrow lets Init show the message and return false.
        MessageBox.Show("VBA_Import wird beendet. \r\nGibt es in der app.config einen Eintrag \"PasswortParameterMdb\"?", "cvUDV", MessageBoxButtons.OK, MessageBoxIcon.Error);
        throw;
      }
    }
    /// <summary>
    /// Both bars are optional; each one present is shown and gets the range 0 to anzahlSchritte.
    /// </summary>
    private void FortschrittInit(int anzahlSchritte)
    {
      if (EinToolStripProgressBar != null)
      {
        EinToolStripProgressBar.Visible = true;
        EinToolStripProgressBar.Minimum = 0;
        EinToolStripProgressBar.Maximum = anzahlSchritte;
        EinToolStripProgressBar.Value = 0;
      }
      if (EinProgressBar != null)
      {
        EinProgressBar.Visible = true;
        EinProgressBar.Minimum = 0;
        EinProgressBar.Maximum = anzahlSchritte;
        EinProgressBar.Value = 0;
      }
    }
    /// <summary>
    /// Labels are set before DoEvents so the UI repaints with the current step while the import
    /// blocks the UI thread.
    /// </summary>
    private void FortschrittSetzen(string TabId)
    {
      if (EinTabellenLabel != null)
      {
        EinTabellenLabel.Text = TabId;
      }
      if (EinToolStripLabel != null)
      {
        EinToolStripLabel.Text = TabId;
      }
      Application.DoEvents();
      if (EinToolStripProgressBar != null)
      {
        EinToolStripProgressBar.Value++;
      }
      if (EinProgressBar != null)
      {
        EinProgressBar.Value++;
      }
    }



    #region DATENQUELLEN

    /// <summary>
    /// Resolves the data source name through T_Daten_Quellen joined with T_Daten_Provider, fills
    /// the ^ placeholders and reconnects m_DB.
    /// </summary>
    private bool UDVDatenQuelleVerbinden(string DatenQuellenName)
    {
      // When one of these marker files exists, a data source with the "_SYVELIO" suffix is preferred
      // if T_Daten_Quellen contains one.
      if (File.Exists(@"X:\Beispielprodukt\_Verwaltung\[-Beispielprodukt Identifikation Beispielfirma-].txt") ||
          File.Exists(@"X:\Beispielfirma Haus\Beispielprodukt\Verwaltung\[-Beispielprodukt Identifikation Beispielfirma-].txt"))
      {
        // Single quotes are doubled so the name stays inside the SQL literal.
        string SQL = string.Format("SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'", (DatenQuellenName + "_SYVELIO").Replace("'", "''"));
        if (m_DBPara.SQLAbfrage(SQL) && m_DBPara.Reader.Read())
        {
          DatenQuellenName += "_SYVELIO";
        }
        m_DBPara.Reader.Close();
      }

      // The previous target connection is closed before the new one is built.
      m_DB.Schliessen();

      string Provider = "";
      string VerbindungsString = "";
      string Datenquelle = "";
      string Anmeldename = "";
      string Kennwort = "";

      try
      {
        // Die zugehörige DBMS- und DB-Id's der Datenquelle ermitteln
        string SQL = string.Format(@"SELECT p.Provider, p.VerbindungsString, p.DBMS, q.Datenquelle, q.Anmeldename, q.Kennwort FROM T_Daten_Provider p, T_Daten_Quellen q WHERE p.Name = q.Provider AND q.Name = '{0}'", DatenQuellenName.Replace("'", "''"));
        if (!m_DBPara.SQLAbfrage(SQL))
          return false;

        // The using block disposes the reader after reading; if no row matches, every value stays
        // empty and later replacements act on an empty string.
        using (OleDbDataReader rd = m_DBPara.Reader)
        {
          if (rd.Read())
          {
            Provider = rd["Provider"].ToString();
            VerbindungsString = rd["VerbindungsString"].ToString();
            rd["DBMS"].ToString();
            Datenquelle = rd["DatenQuelle"].ToString();
            Anmeldename = rd["Anmeldename"].ToString();
            Kennwort = rd["Kennwort"].ToString();


            // Platzhalter ersetzen
            if (Regex.IsMatch(Provider, @"^System\.Data\.OleDb", RegexOptions.IgnoreCase))
            {
              // ^JetProvider is replaced only when the provider name starts with
              // System.Data.OleDb, ignoring case.
              VerbindungsString = VerbindungsString.Replace("^JetProvider", m_JetProvider);
            }
          }
        }

        // A template such as "Data Source=^Datenquelle;User Id=^Anmeldename" gets the values read
        // from T_Daten_Quellen.
        VerbindungsString = VerbindungsString.Replace("^Datenquelle", Datenquelle);
        VerbindungsString = VerbindungsString.Replace("^Anmeldename", Anmeldename);
        VerbindungsString = VerbindungsString.Replace("^Kennwort", Kennwort);

        // When the target is the same source as the parameter database, its already-working
        // connection string is reused as a whole.
        if (m_DBPara.Verbindung.DataSource == Datenquelle)
          VerbindungsString = m_DBPara.VerbindungsString;

        //-------------------------------------------------------------------------------
        // Verbindungsparameter für Datenkomponente
        //-------------------------------------------------------------------------------
        if (Provider.ToUpper().Contains("ORACLE"))
        {
          // Applies to any provider whose name contains ORACLE, in any case.
          VerbindungsString += ";Pooling=false";
        }

        // A fresh factory, so nothing from the closed instance carries over into the new
        // connection.
        m_DB = new DBFactory();
        if (!m_DB.Verbinden(Provider, VerbindungsString))
          return false;
      }
      catch (Exception ex)
      {
        MeldungsFenster.Zeigen(ex);
        return false;
      }
      return true;
    }

    #endregion
  }
}
