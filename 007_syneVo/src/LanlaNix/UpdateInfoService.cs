using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Repository.Hierarchy;
using SYVELIO;

namespace LanlaNix
{
  /// <summary>
  /// Stellt die Methoden bereit, die für das Überprüfen von Updated benötigt werden.
  /// </summary>
  public class UpdateInfoService : IUpdateInfoService
  {
    private string _verbindungsStringParameterMdb;

    /// <summary>
    /// Es muss ein interner Konstruktor existieren, eine Instanziierung findet 
    /// nur innerhalb der Assembly statt.
    /// </summary>
    internal UpdateInfoService()
    {
      KonfiguriereLogger();
    }

    /// <summary>
    /// Ermittelt den Namen der Applikation indem der Wert "Kunde > Name" aus der
    /// Datenbank-Tabelle t_allgemeine_parameter verwendet wird.
    /// </summary>
    /// <returns>
    /// Applikationsname, der in der Datenbank-Tabelle t_allgemeine_parameter 
    /// unter dem Eintrag "Kunde > Name" zu finden ist, falls der Name dort nicht 
    /// existiert wird der Wert des Eintrags "Applikationsname" in Konfigurations-Datei 
    /// verwendet.
    /// 
    /// SQL-Statement: 
    /// SELECT 
    ///  wert 
    /// FROM 
    ///  t_allgemeine_parameter 
    /// WHERE 
    ///  name = 'Kunde > Name'
    /// </returns>
    public string GibApplikationsName()
    {
      // The parameter database path is derived from this assembly's location.
      var verbString = syneVo.Program.GibVerbindungsStringParameterMdb( Assembly.GetExecutingAssembly().Location, syneVo.Program.ParameterMdb );
      using ( var conn = new OleDbConnection() )
      {
        using ( var cmd = conn.CreateCommand() )
        {
          conn.ConnectionString = verbString;
          try
          {
            conn.Open();
            cmd.CommandText =
@"
SELECT 
  wert 
FROM 
  t_allgemeine_parameter 
WHERE 
  name = 'Kunde > Name' ";
            object erg = cmd.ExecuteScalar();
            // ExecuteScalar returns null when no row matches; a row holding DBNull falls through
            // to the cast below.
            if ( erg == null )
              return AssemblyHelfer.LiesAppSettingsEintrag( "Applikationsname", MethodBase.GetCurrentMethod().DeclaringType );
            return ( string ) erg; //Späterer InvalidCast-Error soll nur auftreten, wenn Eintrag in DB unsinnig (d.h. nicht String ist).
          }
          catch ( Exception e )
          {
            _logger.Error( "Fehler beim Ermitteln des Applikationsnamen", e );
            return AssemblyHelfer.LiesAppSettingsEintrag( "Applikationsname", MethodBase.GetCurrentMethod().DeclaringType );
          }
        }
      }
    }

    /// <summary>
    /// Ermittelt die Versionsnummer der Applikationen aus der Konfigurations-Datei.
    /// </summary>
    /// <returns>Versionsnummer der Applikation.</returns>
    /// <exception cref="FormatException">Eintrag hat nicht das benötigte Format (Integer).</exception>
    /// <exception cref="Exception">Wird geworfen falls der Eintrag in der Konfigurations-Datei 
    /// nicht existiert.</exception>
    public int GibApplikationsVersion()
    {
      // Throws when the entry is missing or empty, and also when it is not an integer, so callers
      // never receive a default version.
      var appSettingEintrag = AssemblyHelfer.LiesAppSettingsEintrag( "Applikationsversion", MethodBase.GetCurrentMethod().DeclaringType );
      if ( string.IsNullOrEmpty( appSettingEintrag ) )
      {
        _logger.Error( "Kein Eintrag \"Applikationsversion\"" );
        throw new Exception( "Kein Eintrag \"Applikationsversion\"!" );
      }

      try
      {
        return int.Parse( appSettingEintrag );
      }
      catch ( FormatException )
      {
        throw new Exception( "Eintrag \"Applikationsversion\" enthält keine Zahl!" );
      }
    }

    /// <summary>
    /// Setzt den Wert "Applikationsversion" in der Konfigurations-Datei.
    /// </summary>
    public void SetzeApplikationsVersion( int version )
    {
      AssemblyHelfer.SchreibeAppSettingsEintrag( "Applikationsversion", version.ToString(), _logger );
    }

    /// <summary>
    /// Ermittelt die Versionsnummer der Datenbank.
    /// </summary>
    /// <param name="datenbank">Name der Datenbank.</param>
    /// <returns>Versionsnummer der Datenbank.</returns>
    public int GibDatenbankVersion( string datenbank )
    {
      Tuple<string, string> providerUndVerbindungsstring = GibProviderUndVerbindungsstring( datenbank );
      if ( providerUndVerbindungsstring == null )
        throw new Exception( "Konnte Verbindungsstring zur Datenbank " + datenbank + " nicht ermitteln" );
      return UpdaterProzess.ErmittleDatenbankVersion( providerUndVerbindungsstring );
    }

    /// <summary>
    /// Setzt die Datenbankversion in der Datenbank auf den angegebenen Wert.
    /// </summary>
    /// <param name="datenbank">Name der Datenbank.</param>
    /// <param name="version">Neue Datenbankversion.</param>
    public void SetzeDatenbankVersion( string datenbank, int version )
    {
      Tuple<string, string> providerUndVerbindungsstring = GibProviderUndVerbindungsstring( datenbank );
      if ( providerUndVerbindungsstring == null )
        throw new Exception( "Konnte Verbindungsstring zur Datenbank " + datenbank + " nicht ermitteln" );
      // The provider invariant name from t_daten_provider selects the factory; an unregistered
      // name throws before any connection is opened.
      DbProviderFactory factory = DbProviderFactories.GetFactory( providerUndVerbindungsstring.Item1 );
      try
      {
        using ( DbConnection conn = factory.CreateConnection() )
        {
          using ( DbCommand cmd = conn.CreateCommand() )
          {
            conn.ConnectionString = providerUndVerbindungsstring.Item2;
            conn.Open();
            // OleDb only knows positional "?" markers, so names are dropped there; other providers
            // get named markers ":id" and ":datum". Example for OleDb: "VALUES (?, ?)"; otherwise
            // "VALUES (:id, :datum)".
            string paramPrefix = providerUndVerbindungsstring.Item1.IndexOf( "OleDb", StringComparison.OrdinalIgnoreCase ) >= 0 ? "?" : ":";
            cmd.CommandText = $@"
INSERT INTO 
  t_syvelio_datenbankversionen (id, aktualisierungsdatum)
VALUES 
  ({( paramPrefix )}{( paramPrefix == "?" ? string.Empty : "id" )}, {( paramPrefix )}{( paramPrefix == "?" ? string.Empty : "datum" )}) ";
            // Parameter order must match the marker order because OleDb binds by position.
            cmd.Parameters.Add( cmd.CreateParameter() );
            cmd.Parameters[0].DbType = DbType.Int32;
            cmd.Parameters[0].Value = version;
            cmd.Parameters.Add( cmd.CreateParameter() );
            cmd.Parameters[1].DbType = DbType.DateTime;
            // Only the date is stored; the time of day is always midnight.
            cmd.Parameters[1].Value = DateTime.Today;
            if ( paramPrefix == ":" )
            {
              cmd.Parameters[0].ParameterName = ":id";
              cmd.Parameters[1].ParameterName = ":datum";
            }

            cmd.ExecuteNonQuery();
          }
        }
      }
      catch ( Exception e )
      {
        _logger.Error( "Fehler beim Schreiben der Version in die Datenbank", e );
        throw;
      }
    }

    /// <summary>
    /// Ermittelt die ID der laufenden Applikation.
    /// </summary>
    /// <returns>PID.</returns>
    public int GibApplikationsPid()
    {
      return Process.GetCurrentProcess().Id;
    }

    /// <summary>
    /// Ermittelt den Connectionstring für die Datenbank.
    /// </summary>
    /// <param name="datenbank">Datenbankname.</param>
    /// <returns>Connectionstring.</returns>
    public string GibVerbindungsstring( string datenbank, bool mitDebugger = false )
    {
      try
      {
        Tuple<string, string> providerUndVerbindungsstring = GibProviderUndVerbindungsstring( datenbank );
        // A database name that cannot be resolved yields an empty string instead of null or an
        // exception.
        return providerUndVerbindungsstring?.Item2 ?? string.Empty;
      }
      catch ( Exception e )
      {
        _logger.Error( "Fehler beim Ermitteln des Verbindungsstrings.", e );
        return string.Empty;
      }
    }

    /// <summary>
    /// Ermittelt den Pfad der Config-Datei.
    /// </summary>
    /// <returns>Datei-Pfad.</returns>
    public string GibAppConfigPfad()
    {
      if ( _logger.IsDebugEnabled )
        _logger.DebugFormat( "Typ dieser Assembly: {0}", GetType() );
      var updaterAssemblyLocation = AssemblyHelfer.GibAssemblyPfad(typeof(UpdateInfoService));
      if ( _logger.IsDebugEnabled )
        _logger.DebugFormat( "Pfad zu dieser Assembly: {0}", updaterAssemblyLocation );
      if ( File.Exists( updaterAssemblyLocation + ".config" ) )
        return updaterAssemblyLocation + ".config";
       //Werden die Tests beim WebServer ausgeführt taucht die reine dll oder exe dieses ausführenden Projekts auf.     
      return updaterAssemblyLocation;
    }

    /// <summary>
    /// Ist die aufrufende Assembly eine UDV-Applikation?
    /// </summary>
    /// <returns><c>true</c>, wenn die Calling Assembly UDV ist.</returns>
    public bool IstUdvApplikation()
    {
      // A MoRE executable also counts as a UDV application, so IstMoreApplikation implies this
      // returns true.
      return Assembly.GetExecutingAssembly().Location.EndsWith( "cvUdv.exe", StringComparison.OrdinalIgnoreCase ) || Assembly.GetExecutingAssembly().Location.EndsWith( "cvUdv_MoRE.exe", StringComparison.OrdinalIgnoreCase );
    }

    /// <summary>
    /// Ist die aufrufende Assembly eine MoRE-Applikation?
    /// </summary>
    /// <returns><c>true</c>, wenn die Calling Assembly MoRE ist.</returns>
    public bool IstMoreApplikation()
    {
      return Assembly.GetExecutingAssembly().Location.EndsWith( "cvUdv_MoRE.exe", StringComparison.OrdinalIgnoreCase );
    }

    /// <summary>
    /// Löst die Updatesperre.
    /// Wird gebraucht, wenn die Dateien beim Starten des Updaters nicht gelöst werden können
    /// und man im Service Prozess stecken bleiben würde.
    /// </summary>
    public void LoeseUpdateSperre()
    {
      try
      {
        // Unlock, close and delete must run in this order: the file cannot be deleted while it is
        // locked and open. Any failure is only logged.
        UpdaterProzess.Lockfile.Unlock( 0, UpdaterProzess.Lockfile.Length );
        UpdaterProzess.Lockfile.Close();
        File.Delete( UpdaterProzess.Lockfile.Name );
      }
      catch ( Exception e )
      {
        _logger.WarnFormat( "Fehler beim Lösen der Updatesperre: {0}", e.Message );
      }
    }
    #region Private Methoden
    /// <summary>
    /// Resolves provider and connection string for a named data source from the parameter database,
    /// or returns null if the name is unknown, the Jet provider cannot be found, or any error
    /// occurs.
    /// </summary>
    internal Tuple<string, string> GibProviderUndVerbindungsstring( string datenbank )
    {
      // The parameter database connection string is looked up once and cached for the instance.
      if ( string.IsNullOrEmpty( _verbindungsStringParameterMdb ) )
        _verbindungsStringParameterMdb = syneVo.Program.GibVerbindungsStringParameterMdb( Assembly.GetExecutingAssembly().Location, syneVo.Program.ParameterMdb );
      using ( var conn = new OleDbConnection() )
      {
        using ( var cmd = conn.CreateCommand() )
        {
          // The presence of this marker file switches to a "_SYVELIO" variant of the data source,
          // but only if such a row exists.
          bool istSyvelioUmfeld = File.Exists( @"X:\SYVELIO Systemhaus\CyraRia\Verwaltung\[-CyraRia Identifikation SYVELIO-].txt" );
          conn.ConnectionString = _verbindungsStringParameterMdb;
          if ( _logger.IsDebugEnabled )
          {
            // The password in the logged string is masked.
            _logger.DebugFormat( "Verbindungsstring zur Parameter-Datenbank: {0}", Regex.Replace( _verbindungsStringParameterMdb, @"(.*Jet\s*OLEDB:Database\s*Password\s*=\s*)([^;]+)(.*)", "$1***$3", RegexOptions.IgnoreCase ) );
          }
          try
          {
            conn.Open();
            if ( istSyvelioUmfeld )
            {
              if ( _logger.IsDebugEnabled )
                _logger.DebugFormat( "Sind im SYVELIO-Umfeld, Datei \"[-CyraRia Identifikation SYVELIO-].txt\" vorhanden." );
              cmd.CommandText =
@"
SELECT 
  1 
FROM 
  t_daten_quellen 
WHERE 
  name = ? ";
              cmd.Parameters.AddWithValue( "@name_SYVELIO", datenbank + "_SYVELIO" );
              if ( cmd.ExecuteScalar() != null )
                datenbank += "_SYVELIO";
            }
            cmd.CommandText =
@"
SELECT 
  p.verbindungsstring, 
  p.provider, 
  q.datenquelle, 
  q.anmeldename, 
  q.kennwort, 
  q.name 
FROM 
  t_daten_quellen q INNER JOIN t_daten_provider p 
                    ON         q.provider = p.name 
WHERE 
  q.name = ? ";
            // Parameters from the optional check above must be removed, otherwise the second query
            // would see two positional values.
            cmd.Parameters.Clear();
            cmd.Parameters.AddWithValue( "@name", datenbank );
            if ( _logger.IsDebugEnabled )
            {
              _logger.DebugFormat( "Name der Datenbank: {0}", datenbank );
            }
            using ( var reader = cmd.ExecuteReader() )
            {
              if ( reader.Read() )
              {
                string sqlString = reader.GetString( 0 );

                string provider = reader.GetString( 1 );
                if ( _logger.IsDebugEnabled )
                  _logger.DebugFormat( "Provider: {0}", provider );
                string datenquelle = reader.GetString( 2 );
                if ( _logger.IsDebugEnabled )
                  _logger.DebugFormat( "Datenquelle: {0}", datenquelle );

                string anmeldename = reader.IsDBNull( 3 ) ? string.Empty : reader.GetString( 3 );
                if ( _logger.IsDebugEnabled )
                  _logger.DebugFormat( "Anmeldename: {0}", anmeldename );

                // A missing password falls back to "Admin".
                string kennwort = reader.IsDBNull( 4 ) ? "Admin" : reader.GetString( 4 );

                string datenbankName = reader.GetString( 5 );
                // For the parameter database itself its own connection string is used, so no
                // placeholders are replaced.
                if ( datenbankName.ToUpper() == "CVUDV" )
                {
                  sqlString = _verbindungsStringParameterMdb;
                }
                else
                {
                  if ( provider.Contains( "System.Data.OleDb" ) )
                  {
                    string jetOleDbProvider;
                    if ( !OleDbDienste.GibJetOleDbProvider( out jetOleDbProvider ) )
                    {
                      _logger.Error( "Fehler beim Ermitteln des JetProviders." );
                      return null;
                    }

                    if ( _logger.IsDebugEnabled )
                      _logger.DebugFormat( "Jet-Provider: {0}", jetOleDbProvider );
                    // Placeholders such as "^JetProvider", "^Datenquelle", "^Anmeldename" and
                    // "^Kennwort" in the stored template are replaced by the resolved values.
                    sqlString = sqlString.Replace( "^JetProvider", jetOleDbProvider );
                  }

                  sqlString = sqlString.Replace( "^Datenquelle", datenquelle );
                  sqlString = sqlString.Replace( "^Anmeldename", anmeldename );

                  // For cvUDV_Vorlage without a password placeholder, the password part of the
                  // parameter database string is appended; if that has none, nothing is appended.
                  if ( datenbankName.Equals( "cvUDV_Vorlage", StringComparison.OrdinalIgnoreCase ) && !sqlString.Contains( "^Kennwort" ) )
                    sqlString = sqlString + Regex.Match( _verbindungsStringParameterMdb, @";Jet\s*OLEDB:Database\s*Password\s*=\s*[^;]+" ).Value;
                  else
                    sqlString = sqlString.Replace( "^Kennwort", kennwort );
                }

                if ( _logger.IsDebugEnabled )
                  _logger.DebugFormat( "Ermittelter Verbindungsstring: {0}", Regex.Replace( sqlString, @"(.+Password\s*=\s*)([^;]+)(.*)", "$1***$3", RegexOptions.IgnoreCase ) );

                return Tuple.Create( provider, sqlString );
              }
              return null;
            }
          }
          catch ( Exception e )
          {
            _logger.Error( "Fehler beim Ermitteln des Verbindungsstrings.", e );
            return null;
          }
        }
      }
    }
    #endregion

    #region Log4Net
    private static readonly ILog _logger = LogManager.GetLogger( MethodBase.GetCurrentMethod().DeclaringType );

    private void KonfiguriereLogger()
    {
      // Konfiguriert den Logger anhand der in der entsprechenden Datei befindlichen Einstellungen
      XmlConfigurator.Configure();

      //..........................................................................................
      //Die Einträge in der log4net-Config-Datei sind für einen Aufruf aus dem Kontext der ServiceModel-Host-Exe gedacht
      //Also Dateiname relativ zu dieser
      //Hier muss es noch einmal angepasst werden, weil der Logname aus dieser Assembly benötigt wird
      var logRAppenders = ((Hierarchy)LogManager.GetRepository()).Root.Appenders.OfType<RollingFileAppender>();
      foreach ( var rollFileAppender in logRAppenders )
      {
        if ( rollFileAppender.Name != "UpdateFileAppender" )
          continue;
        // The file path from the config is relative to the host executable, so the update appender
        // is pointed at an "Updater" folder beside this assembly. ActivateOptions is needed for
        // the new path to take effect.
        rollFileAppender.File = Path.Combine( Path.GetDirectoryName( Assembly.GetExecutingAssembly().Location ), "Updater", "LanlaNixr.log" );
        rollFileAppender.ActivateOptions();
        break;
      }
    }
    #endregion
  }
}
