/*
 * Prepares a calculation run before any computing starts. Init checks the caller's inputs: the
 * database provider and connection string (unless a connection is already open), the stack name,
 * the years or balance periods, and the catchment ids. It rejects a scenario in which any variable
 * has more than one variant, then runs a fixed chain of Init steps and stops at the first one that
 * returns false. InitDatenbank opens the main database, reserves the next run id, writes the run's
 * header row, loads model constants with variant overrides and builds reusable parameterised
 * commands for reading inputs and writing protocol and results. InitZeitraeume fills m_Zeiten with
 * either the years or the period names and, for periods, loads their year ranges. When balance
 * periods are requested and no result set exists yet, Init starts a nested Rechenkern over every
 * year those periods span, sharing this instance's database object, and then goes on with the
 * nested run's id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SYVELIO;
using log4net;

namespace MoRE.Rechenkern
{
    public partial class Rechenkern : IDisposable
    {
        /// <summary>
        ///     Initialisierungsaufgaben, die immer durchgeführt werden müssen
        /// </summary>
        /// <returns>true bei erfolgreicher Initialisierung</returns>
        bool Init()
        {
            if ( m_logDebugEnabled )
                m_logger.Debug( "In Init()" );

            // The translator is created only when none was assigned beforehand, so a caller can
            // hand in its own instance, as the nested run further down receives this one's.
            if ( EinDol == null )
                EinDol = new Dolmetscher();

            #region Datenbank-Provider und Verbindung

            //-------------------------
            // Datenbank-Provider und Verbindung
            //-------------------------

            // beim Start des Rechenkerns aus der MoRE-Console:

            if ( m_DB.Verbindung == null
              || m_DB.Verbindung.State != ConnectionState.Open )
            {
                // These two checks apply only when no open connection exists; with an open
                // connection, InitDatenbank copies provider and string from it, so empty inputs
                // are accepted in that case.
                if ( EinDBProvider == "" )
                {
                    // Each failed check sets AusStatus from the translated message and returns
                    // false at once, so none of the later steps run.
                    AusStatus = EinDol.Ueb( "UDV", "kein Datenbank-Provider definiert!" );
                    return false;
                }

                if ( EinSQLVerbindungsString == "" )
                {
                    AusStatus = EinDol.Ueb( "UDV", "kein Datenbank-Verbindungsstring definiert!" );
                    return false;
                }
            }
            else // Datenbankverbindung steht schon
            {
                // Any provider name containing "SQLite" in any letter case selects SQLite, for
                // example "System.Data.SQLite"; every other provider is treated as Postgres. When
                // no connection was open, m_DBMS keeps its earlier value until the scenario block
                // or InitDatenbank sets it.
                if ( Regex.IsMatch( m_DB.Provider, "SQLite", RegexOptions.IgnoreCase ) )
                    m_DBMS = DBMS.SQLite;
                else
                    m_DBMS = DBMS.Postgres;
            }

            #endregion

            #region RECHENSTAPEL, BILANZZEITRAEUME, EZG

            //-------------------------
            // RECHENSTAPEL, BILANZZEITRAEUME, EZG
            //-------------------------
            if ( EinRechenstapel == "" )
            {
                AusStatus = EinDol.Ueb( "UDV", "kein Rechenstapel definiert!" );
                return false;
            }

            // Supplying at least one balance period switches the run to period mode; without
            // periods at least one calculation year is required.
            if ( EinBilanzzeitraeume.Count > 0 )
                m_fgBilanzzeitraum = true;

            if ( !m_fgBilanzzeitraum )
            {
                if ( EinBerechnungsjahre.Count == 0 )
                {
                    AusStatus = EinDol.Ueb( "UDV", "keine Jahre definiert!" );
                    return false;
                }
            }
            else if ( EinBilanzzeitraeume.Count == 0 )
            {
                AusStatus = EinDol.Ueb( "UDV", "keine Bilanzzeiträume definiert!" );
                return false;
            }

            // At least one catchment id is required in both modes.
            if ( EinEinzugsgebiete.Count == 0 )
            {
                AusStatus = EinDol.Ueb( "UDV", "keine Analysegebiete definiert!" );
                return false;
            }

            // The field is reset first so a repeated Init starts a fresh list; ids are joined with
            // commas in input order, for example ids 12, 7 and 30 give "12,7,30".
            m_Einzugsgebiete = "";

            foreach ( long nId in EinEinzugsgebiete )
            {
                if ( m_Einzugsgebiete != "" ) m_Einzugsgebiete += ",";
                m_Einzugsgebiete += nId;
            }

            #endregion

            // The temporary result file is opened only for Postgres. Path.GetRandomFileName gives
            // a random name inside the user's temp directory, File.Create creates or truncates
            // that file, and the open stream stays in m_ErgebStream for the rest of the run.
            if ( m_DBMS == DBMS.Postgres )
            {
                #region Temporäre Datei für Ergebnisse

                //-------------------------
                // Temporäre Datei für Ergebnisse
                //-------------------------
                try
                {
                    // bessere Performance:
                    m_ErgebTmpPfad = Path.Combine( Path.GetTempPath(), Path.GetRandomFileName() );
                    m_ErgebStream = File.Create( m_ErgebTmpPfad );
                }
                catch ( Exception ex )
                {
                    // Any exception while creating the file ends Init with the exception message,
                    // a blank line and the stack trace as status.
                    AusStatus = ex.Message + "\n\n" + ex.StackTrace;
                    return false;
                }

                #endregion
            }

            #region Parameter für Szenarien

            // A non-empty scenario name triggers a check before the main database setup. The
            // connection is therefore opened here if needed, and m_DBMS is set from EinDBProvider,
            // because InitDatenbank has not run yet.
            if ( EinSzenarioName != "" )
            {
                // Prüfen, ob Variablen im Szenario enthalten sind, die mehr als eine Variante haben:

                if ( m_DB.Verbindung == null
                  || m_DB.Verbindung.State != ConnectionState.Open )
                {
                    if ( !m_DB.Verbinden( EinDBProvider, EinSQLVerbindungsString ) )
                    {
                        AusStatus = m_DB.AusStatus;
                        return false;
                    }

                    if ( Regex.IsMatch( EinDBProvider, "SQLite", RegexOptions.IgnoreCase ) )
                        m_DBMS = DBMS.SQLite;
                    else
                        m_DBMS = DBMS.Postgres;
                }

                // The query lists each variable of the named scenario that has more than one
                // distinct variant number, so any returned row makes the scenario ambiguous. For
                // SQLite, "schema.table" is wrapped in double quotes as one identifier; for
                // Postgres it stays unquoted as schema and table. Single quotes in the name are
                // doubled, so Ost'1 is sent as 'Ost''1'.
                string sSql = string.Format( @"
SELECT 
  var_name, 
  COUNT(DISTINCT variante_nummer) AS nvar 
FROM 
  {0}szenarien.v_szenarien{0} 
WHERE 
      szenario_art = {1} 
  AND szenario_name = '{2}' 
GROUP BY 
  var_name 
HAVING 
  COUNT(DISTINCT variante_nummer) > 1 
ORDER BY 
  var_name ",
                    m_DBMS == DBMS.SQLite ? "\"" : string.Empty, EinSzenarioArt,
                    ( EinSzenarioName ?? string.Empty ).Replace( "'", "''" ) );

                if ( !m_DB.SQLAbfrage( sSql ) )
                {
                    AusStatus = m_DB.AusStatus;
                    return false;
                }

                // Collects one indented line per ambiguous variable, giving its name and its
                // number of variants, into a single error text shown to the user.
                StringBuilder sVariablenFehler = new StringBuilder();

                while ( m_DB.Reader.Read() )
                {
                    string sVar = m_DB.Reader[0].ToString();
                    int id_var = Convert.ToInt32( m_DB.Reader[1] );

                    sVariablenFehler.AppendLine( string.Format(
                        EinDol.Ueb( "  {0}: {1} Varianten)" ), sVar, id_var ) );
                }

                // The reader is closed before the next query runs on the same database object.
                m_DB.Reader.Close();

                if ( sVariablenFehler.Length > 0 )
                {
                    AusStatus = string.Format(
                        EinDol.Ueb( "im Szenario haben folgende Variablen "
                                    + "unterschiedliche Varianten:\n\n{0}" ),
                        sVariablenFehler.ToString() );
                    return false;
                }

                // Kinds 1 and 2 get a translated label that InitDatenbank puts in front of the
                // scenario name in the run header; any other kind leaves m_SzenarioArt unchanged.
                if ( EinSzenarioArt == 1 )
                    m_SzenarioArt = EinDol.Ueb( "Maßnahmenkombination" );
                else if ( EinSzenarioArt == 2 )
                    m_SzenarioArt = EinDol.Ueb( "Variante" );
            }

            #endregion

            #region Datenbank

            //-------------------------
            // Datenbank initialisieren
            //-------------------------

            if ( !InitParameterDatenbank() )
                return false;

            // The parameter database is opened first, then the main database, which also writes
            // the run header. InitZeitraeume afterwards relies on the open connection and on the
            // m_DBMS value set there.
            if ( !InitDatenbank() )
                return false;

            #endregion

            #region Zeiträume

            //-------------------------
            // Zeiträume
            //-------------------------

            if ( !InitZeitraeume() )
                return false;

            #endregion

            // From here each step runs in this fixed order, and Init returns false at the first
            // one that fails, leaving every later step undone.
            if ( !InitSaemtlicheVariablen() )
                return false;

            if ( !InitVariablenNamenAusMetadaten() )
                return false;

            if ( !InitRechenstapel( EinRechenstapel, "", 1 ) )
                return false;

            if ( !InitRechenwege() )
                return false;

            if ( !InitVariablenFamilien() )
                return false;

            if ( !InitMetadatenZuVariablen() )
                return false;

            if ( !InitFormeln() ) // hier auch Variablen zu den Formeln (->variablen_formeler)
                return false;

            // Gathers the variable names used by all formulas that InitFormeln loaded. The HashSet
            // keeps each name once, so a variable used in three formulas is passed only once to
            // PruefeAufUndefinierteVariablen.
            var varNamenNested = m_Formeln.Values.Select( e => e.Variablen );

            HashSet<string> varNamen = new HashSet<string>();

            foreach ( List<VariablenInfo> varNamenListe in varNamenNested ) 
                foreach ( string varName in varNamenListe.Select( e => e.Name ) )
                    varNamen.Add( varName );

            if ( !PruefeAufUndefinierteVariablen( varNamen ) )
                return false;

            if ( !InitStoffGruppen() )
                return false;

            if ( !InitGWTransferModellgebiete() )
                return false;

            #region Einzugsgebietsoberlieger ermitteln

            // Einzugsgebietsoberlieger ermitteln

            if ( m_fgFrachtBerechnung )
            {
                // Upstream catchments are determined only when load calculation is enabled.
                if ( !EzgOberliegerErmitteln() )
                    return false;
            }

            #endregion

            if ( !InitPunktQuellen() )
                return false;

            #region Berechnung für jeden Bilanzzeitraum als Einzelrechenläufe anstoßen

            //-------------------------
            // Berechnung für jeden Bilanzzeitraum als Einzelrechenläufe anstoßen
            //-------------------------

            if ( m_fgBilanzzeitraum )
            {
                // A result set below 1 means no per-year results for the periods exist yet. A
                // nested Rechenkern therefore computes them first, over all years of the chosen
                // periods.
                if ( EinBilanzzeitraumErgebnissatz < 1 )
                {
                    // Rechenkern anstoßen:

                    using ( Rechenkern rechenKern = new Rechenkern() )
                    {
                        rechenKern.EinDol = EinDol;

                        // The nested run gets the same catchments, protocol setting and substance
                        // filter as this one; it is given years only, and no balance periods.
                        rechenKern.EinEinzugsgebiete.AddRange( EinEinzugsgebiete );
                        rechenKern.EinProtokollAusfuehrlich = EinProtokollAusfuehrlich;

                        foreach ( string sZeitName in m_Zeiten )
                        {
                            Bilanzzeitraum bza = m_Bilanzzeitraeume[ sZeitName ];
                            // Each period adds every year from JahrVon to JahrBis inclusive, using
                            // the ranges InitZeitraeume loaded into m_Bilanzzeitraeume. For
                            // example, a period from 2010 to 2012 adds 2010, 2011 and 2012.
                            for ( int nJahr = bza.JahrVon; nJahr <= bza.JahrBis; nJahr++ )
                                rechenKern.EinBerechnungsjahre.Add( nJahr );
                        }

                        rechenKern.EinStoffFilter = EinStoffFilter;

                        // The nested run's stack name is looked up by
                        // m_BilanzzeitraumRechenstapelId; without a matching row it keeps the
                        // stack name it started with.
                        string sSql = string.Format(
                            @"
SELECT 
  bezeichnung 
FROM 
  {1}berechnung.t_rechenstapel_vwg{1} 
WHERE 
  id = {0}", m_BilanzzeitraumRechenstapelId,
                            m_DBMS == DBMS.SQLite ? "\"" : string.Empty );

                        if ( !m_DB.SQLAbfrage( sSql ) )
                        {
                            AusStatus = m_DB.AusStatus;
                            return false;
                        }

                        if ( m_DB.Reader.Read() )
                        {
                            rechenKern.EinRechenstapel = m_DB.Reader[0].ToString();
                            m_DB.Reader.Close();
                        }

                        // Datenbankverbindung schließen

                        if ( !m_DB.TransaktionBeenden() )
                        {
                            AusStatus = EinDol.Ueb( "UDV", "Beim Initialisieren des Rechenkerns ist ein Fehler aufgetreten" );
                            return false;
                        }

                        // Sowohl der Dummy-Rechenlauf als auch der indirekte
                        // rechenlauf verwendet dasselbe Datenbank-Objekt:

                        rechenKern.EinDatenbank = m_DB;
                        rechenKern.EinProgressBar = EinProgressBar;

                        // This run's progress bar and AusAbbruch value are passed on to the nested
                        // run together with the shared database object.
                        rechenKern.AusAbbruch = AusAbbruch;

                        if ( !rechenKern.Rechnen() )
                        {
                            AusStatus = rechenKern.AusStatus;
                            return false;
                        }

                        // Rechnen can return true while errors are still counted in m_nFehler; any
                        // counted error aborts this run, and the message names the stack and the
                        // count.
                        if ( rechenKern.m_nFehler > 0 )
                        {
                            AusStatus = string.Format(
                                EinDol.Ueb( "UDV", "Bei Berechnung von '{0}' sind {1} Fehler aufgetreten!" ),
                                rechenKern.EinRechenstapel, rechenKern.m_nFehler );
                            return false;
                        }

                        // anschließend indirekten Rechenlauf anstoßen

                        EinBilanzzeitraumRechenlauf = rechenKern.m_RechenlaufId.ToString();
                        EinBilanzzeitraumErgebnissatz = -1;
                    }
                }

                // After the nested run, the connection is set up again through DBVerbinden before
                // more data are read.
                if ( !DBVerbinden() )
                    return false;

                if ( m_DBMS == DBMS.SQLite )
                {
                    // For SQLite the next free result id is read again, since the nested run may
                    // have added result rows after InitDatenbank first read it. An empty table
                    // gives 1; a highest id of 41 gives 42.
                    if ( !m_DB.SQLAbfrage( "select coalesce( max(id)+1,1 ) from [ergebnisse.t_rechenlauf_ergebnisse]" ) )
                    {
                        AusStatus = m_DB.AusStatus;
                        return false;
                    }
                    if ( m_DB.Reader.Read() )
                        m_id_rechenlauf_ergebnisse = Convert.ToInt32( m_DB.Reader[0] );
                    m_DB.Reader.Close();
                }

                // Period data are loaded only once the connection and the result counter are in
                // place.
                if ( !InitBilanzZeitRaumDaten() )
                    return false;

                if ( EinProgressBar != null )
                    EinProgressBar.Value = 1;
            }

            #endregion

            return true;
        }

        /// <summary>
        ///     Öffnet die Parameter-Datenbank
        /// </summary>
        /// <returns>true bei erfolgreichem Ausführen</returns>
        bool InitParameterDatenbank()
        {
            if ( m_logDebugEnabled )
                m_logger.Debug( "In InitParameterDatenbank()" );

            // The .mdb file is expected beside the executing assembly under the same base name,
            // for example …\Rechner.exe gives …\Rechner.mdb.
            string sExe = Assembly.GetExecutingAssembly().Location;
            string sMdb = Path.Combine( Path.GetDirectoryName( sExe ), Path.GetFileNameWithoutExtension( sExe ) + ".mdb" );

            string sProvider = "Provider=Microsoft.Jet.OLEDB.4.0";
            // The provider part of the connection string is whatever GibJetOleDbProvider returns
            // in its out parameter.
            OleDbDienste.GibJetOleDbProvider( out sProvider );

            string sVerbindungsString = string.Format( "{0};Persist Security Info=False;Data Source={1};User Id=admin", sProvider, sMdb );

            // The file is opened through OleDb as user admin; on failure the status names the full
            // file path.
            if ( !m_DBPara.Verbinden( "System.Data.OleDb", sVerbindungsString ) )
            {
                AusStatus = string.Format( EinDol.Ueb( "UDV", "kann '{0}' nicht öffnen" ), sMdb );
                return false;
            }

            return true;
        }

        /// <summary>
        ///     Öffnet die Datenbank und legt die Statements vor
        /// </summary>
        /// <returns>true bei erfolgreichem Ausführen</returns>
        bool InitDatenbank()
        {
            if ( m_logDebugEnabled )
                m_logger.Debug( "In InitDatenbank()" );

            string sSql = "";

            // Datenbankverbindung öffnen
            if ( m_DB.Verbindung == null || m_DB.Verbindung.State != ConnectionState.Open )
            {
                // A new connection uses the caller's provider and connection string.
                if ( !m_DB.Verbinden( EinDBProvider, EinSQLVerbindungsString ) )
                {
                    AusStatus = m_DB.AusStatus;
                    return false;
                }
            }
            else
            {
                // An already open connection, as handed to a nested run, is kept. Its provider and
                // string are copied back so that the SQLite test below and any later use see the
                // real values.
                EinDBProvider = m_DB.Provider;
                EinSQLVerbindungsString = m_DB.VerbindungsString;
            }

            // Unlike Init, this only ever sets SQLite; for other providers m_DBMS keeps the value
            // it already had.
            if ( Regex.IsMatch( EinDBProvider, "SQLite", RegexOptions.IgnoreCase ) )
            {
                // A negative cache_size is taken by SQLite as a size in kibibytes, so -1048576
                // asks for a page cache of 1 GiB on this connection.
                m_DBMS = DBMS.SQLite;

                // sollte auf dem Client des Benutzers in der Registry geändert werden,
                // aber hier sind wir gerade beim Client des Rechenkerns.

                m_DB.SQLAktion( "PRAGMA cache_size = -1048576" );
            }

            // The transaction covers the run-id query and the header insert, which are committed
            // together further down.
            if ( !m_DB.TransaktionBeginnen() )
            {
                AusStatus = m_DB.AusStatus;
                return false;
            }

            string sBerechnungsZeitraum = "";

            // Years or period names are sorted in place before joining, so the header text is
            // ascending and InitZeitraeume later copies them into m_Zeiten in that order. Years
            // 2015, 2010 and 2012 give "2010,2012,2015".
            if ( !m_fgBilanzzeitraum )
            {
                // Berechnungszeitraum beginnt mit Berechnungsjahre

                EinBerechnungsjahre.Sort();

                foreach ( int nJahr in EinBerechnungsjahre )
                {
                    if ( sBerechnungsZeitraum != "" ) sBerechnungsZeitraum += ",";
                    sBerechnungsZeitraum += nJahr;
                }
            }
            else
            {
                // Period names sort as strings, and the text gets a translated prefix, for example
                // "Bilanzzeitraum: A,B".
                EinBilanzzeitraeume.Sort();
                foreach ( string sBz in EinBilanzzeitraeume )
                {
                    if ( sBerechnungsZeitraum != "" ) sBerechnungsZeitraum += ",";
                    sBerechnungsZeitraum += sBz;
                }

                sBerechnungsZeitraum = EinDol.Ueb( "UDV", "Bilanzzeitraum" ) + ": " + sBerechnungsZeitraum;
            }

            string sFilter = "";

            // The substance filter is copied and sorted, so the header lists substances
            // alphabetically while EinStoffFilter itself keeps its order.
            List<string> sFilterListe = new List<string>();
            foreach ( string sStoff in EinStoffFilter )
                sFilterListe.Add( sStoff );

            sFilterListe.Sort();

            foreach ( string sStoff in sFilterListe )
            {
                if ( sFilter != "" ) sFilter += ",";
                sFilter += sStoff;
            }

            // Without a scenario the column receives SQL NULL. Otherwise it receives the label and
            // the name with quotes doubled, for example 'Variante: Ost''1'.
            string sSzenario = "NULL";

            if ( !string.IsNullOrEmpty( EinSzenarioName ) )
                sSzenario = "'" + ( m_SzenarioArt + ": " + EinSzenarioName ).Replace( "'", "''" ) + "'";

            // The new run id is one more than the highest existing id, or 1 for an empty table; a
            // highest id of 17 gives 18. If no row is read, m_RechenlaufId keeps its previous
            // value.
            sSql = string.Format(
                @"
SELECT 
  COALESCE(MAX(id) + 1, 1) AS id 
FROM 
  {0}ergebnisse.t_rechenlaeufe{0} ",
                m_DBMS == DBMS.SQLite ? "\"" : string.Empty );

            if ( !m_DB.SQLAbfrage( sSql ) )
            {
                AusStatus = m_DB.AusStatus;
                return false;
            }

            if ( m_DB.Reader.Read() )
            {
                m_RechenlaufId = Convert.ToInt32( m_DB.Reader[ "id" ] );
                m_DB.Reader.Close();
            }

            // Die Meta-Infos eines Rechenlaufs schreiben

            sSql = string.Format(
@"
INSERT INTO {0}ergebnisse.t_rechenlaeufe{0} 
( datum, anwender, rechenstapel, szenario, Jahre, Stoffe, id ) 
SELECT 
  {1}, 
  '{2}', 
  '{3}', 
  {4}, 
  '{5}', 
  '{6}', 
  {7} ",
                 m_DBMS == DBMS.SQLite ? "\"" : string.Empty,
                 m_DBMS == DBMS.SQLite ? "DATETIME('now', 'localtime' )" : "NOW()",
                 string.IsNullOrEmpty( Anwender ) ? System.Environment.UserName.AlsTextFuerSql() : Anwender.AlsTextFuerSql(),
                 EinRechenstapel.AlsTextFuerSql(),
                 sSzenario,
                 sBerechnungsZeitraum.AlsTextFuerSql(),
                 sFilter.AlsTextFuerSql(),
                 m_RechenlaufId );

            // The header row is inserted through INSERT … SELECT with literal values. The
            // timestamp comes from the database clock, local time for SQLite and NOW() for
            // Postgres. The user falls back to the operating-system user name when Anwender is
            // empty.
            if ( !m_DB.SQLAktion( sSql ) )
            {
                AusStatus = m_DB.AusStatus;
                return false;
            }

            // Committing here makes the header row permanent before variants and constants are
            // read; a new transaction is opened right away for the remaining work.
            m_DB.TransaktionBeenden();
            m_DB.TransaktionBeginnen();

            if ( !InitVarianten() )
                return false;

            // Modellkonstanten einlesen

            StringBuilder sVarianteSql = new StringBuilder();

            Dictionary<string, double> tmp = new Dictionary<string, double>();

            // For every variant of kind 1, one SELECT is built that returns the variable name as a
            // literal together with its constant for that variable id and variant number. All such
            // SELECTs are joined with UNION ALL into one query, and none is sent when no variant
            // qualifies.
            foreach ( KeyValuePair<string, Variante> kvp in m_VariablenVarianten )
            {
                Variante variante = kvp.Value;

                if ( variante.Variablenart != 1 )
                    continue; // sonst: NAENG, BFREI, etc.

                if ( sVarianteSql.Length > 0 )
                    sVarianteSql.Append( "\n\nUNION ALL\n\n" );

                sSql = string.Format(
@"
SELECT 
  '{0}' AS var_name, 
  wert 
FROM 
  {3}eingangsdaten.t_modellkonstanten{3} 
WHERE 
      id_var = {1} 
  AND id_variante = {2}",
variante.Variablenname, variante.VariablenId, variante.Nummer,
                m_DBMS == DBMS.SQLite ? "\"" : string.Empty );

                sVarianteSql.Append( sSql );
            }

            if ( sVarianteSql.Length > 0 )
            {
                if ( !m_DB.SQLAbfrage( sVarianteSql.ToString() ) )
                {
                    AusStatus = m_DB.AusStatus;
                    return false;
                }

                // tmp maps variable names to override values; when a name comes back more than
                // once, the first value read is kept.
                while ( m_DB.Reader.Read() )
                {
                    string              sVarName = m_DB.Reader[0].ToString();
                    double              dWert    = Convert.ToDouble( m_DB.Reader[1].ToString() );

                    if ( !tmp.ContainsKey( sVarName ) )
                        tmp[ sVarName ] = dWert;
                }

                m_DB.Reader.Close();
            }

            // alle Default-Modellkonstanten ...

            string sThema = "Eingangsdaten lesen >  Modellkonstanten";

            // Default constants come from the SQL that GibParSQL returns for this theme, with
            // :id_variante replaced by the text 1. Each default whose name appears in tmp takes
            // the override and is flagged IstVariante; a default of 0.5 overridden by 0.7 is
            // stored as 0.7.
            if ( !GibParSQL( sThema, ref sSql ) )
            {
                AusStatus = m_DB.AusStatus;
                return false;
            }

            sSql = sSql.Replace( ":id_variante", "1" );
            if ( !m_DB.SQLAbfrage( sSql ) )
            {
                AusStatus = m_DB.AusStatus;
                return false;
            }

            while ( m_DB.Reader.Read() )
            {
                EingangsDatum ed = new EingangsDatum();

                ed.Variablenname = m_DB.Reader[ "Name" ].ToString();
                ed.Variablenwert = Convert.ToDouble( m_DB.Reader[ "Wert" ] );

                if ( tmp.ContainsKey( ed.Variablenname ) )
                {
                    ed.Variablenwert = tmp[ ed.Variablenname ];
                    ed.IstVariante = true;
                }

                m_EingangsDatenModellkonstanten.Add( ed );
            }

            m_DB.Reader.Close();

            sThema = "Eingangsdaten Flächen lesen >  ganzes Jahr";

            // The whole-year area query is kept only as text in m_SQLEingangsDatenFlaechenJahr.
            // The query of the following theme becomes a command with one Int32 parameter named
            // jahr.
            if ( !GibParSQL( sThema, ref m_SQLEingangsDatenFlaechenJahr ) )
            {
                AusStatus = m_DB.AusStatus;
                return false;
            }

            sThema = "Eingangsdaten Flächen lesen >  ganzes Jahr > Flächen";

            if ( !GibParSQL( sThema, ref sSql ) )
            {
                AusStatus = m_DB.AusStatus;
                return false;
            }

            m_CmdEingangsDatenFlaechenJahrLesen = m_DB.Verbindung.CreateCommand();
            m_CmdEingangsDatenFlaechenJahrLesen.CommandText = sSql;

            DbParameter prm = m_CmdEingangsDatenFlaechenJahrLesen.CreateParameter();
            prm.ParameterName = "jahr";
            prm.DbType = DbType.Int32;
            m_CmdEingangsDatenFlaechenJahrLesen.Parameters.Add( prm );

            // Point sources follow the same pattern as areas: the whole-year query is kept as
            // text, and the detail query becomes a command with a jahr parameter.
            sThema = "Eingangsdaten Punktquellen lesen >  ganzes Jahr";

            if ( !GibParSQL( sThema, ref m_SQLEingangsDatenPQJahr ) )
            {
                AusStatus = m_DB.AusStatus;
                return false;
            }

            sThema = "Eingangsdaten Punktquellen lesen >  ganzes Jahr > Punktquellen";

            if ( !GibParSQL( sThema, ref sSql ) )
            {
                AusStatus = m_DB.AusStatus;
                return false;
            }

            m_CmdEingangsDatenPQJahrLesen = m_DB.Verbindung.CreateCommand();
            m_CmdEingangsDatenPQJahrLesen.CommandText = sSql;

            prm = m_CmdEingangsDatenPQJahrLesen.CreateParameter();
            prm.ParameterName = "jahr";
            prm.DbType = DbType.Int32;
            m_CmdEingangsDatenPQJahrLesen.Parameters.Add( prm );

            #region Statement für die Protokollierung
            // Statement für die Protokollierung

            sThema = "Protokoll > Details schreiben";

            if ( !GibParSQL( sThema, ref sSql ) )
            {
                AusStatus = m_DB.AusStatus;
                return false;
            }

            // The protocol insert is built once on the open connection with twenty named
            // parameters, of which only name and type are set here.
            m_CmdProtokollSchreiben = m_DB.Verbindung.CreateCommand();
            m_CmdProtokollSchreiben.CommandText = sSql;

            prm = m_CmdProtokollSchreiben.CreateParameter();
            prm.ParameterName = "id_rechenlauf";
            prm.DbType = DbType.Int32;
            m_CmdProtokollSchreiben.Parameters.Add( prm );

            prm = m_CmdProtokollSchreiben.CreateParameter();
            prm.ParameterName = "schritt";
            prm.DbType = DbType.Int32;
            m_CmdProtokollSchreiben.Parameters.Add( prm );

            prm = m_CmdProtokollSchreiben.CreateParameter();
            prm.ParameterName = "flaechen_id";
            prm.DbType = DbType.Int32;
            m_CmdProtokollSchreiben.Parameters.Add( prm );

            prm = m_CmdProtokollSchreiben.CreateParameter();
            prm.ParameterName = "punktquellen_id";
            prm.DbType = DbType.Int32;
            m_CmdProtokollSchreiben.Parameters.Add( prm );

            prm = m_CmdProtokollSchreiben.CreateParameter();
            prm.ParameterName = "jahr";
            prm.DbType = DbType.Int32;
            m_CmdProtokollSchreiben.Parameters.Add( prm );

            prm = m_CmdProtokollSchreiben.CreateParameter();
            prm.ParameterName = "bilanz_zeitraum";
            prm.DbType = DbType.String;
            m_CmdProtokollSchreiben.Parameters.Add( prm );

            prm = m_CmdProtokollSchreiben.CreateParameter();
            prm.ParameterName = "rechenstapel";
            prm.DbType = DbType.String;
            m_CmdProtokollSchreiben.Parameters.Add( prm );

            prm = m_CmdProtokollSchreiben.CreateParameter();
            prm.ParameterName = "rechenweg_thema";
            prm.DbType = DbType.String;
            m_CmdProtokollSchreiben.Parameters.Add( prm );

            prm = m_CmdProtokollSchreiben.CreateParameter();
            prm.ParameterName = "rechenweg_variante";
            prm.DbType = DbType.String;
            m_CmdProtokollSchreiben.Parameters.Add( prm );

            prm = m_CmdProtokollSchreiben.CreateParameter();
            prm.ParameterName = "rechenweg_stoffgruppe";
            prm.DbType = DbType.String;
            m_CmdProtokollSchreiben.Parameters.Add( prm );

            prm = m_CmdProtokollSchreiben.CreateParameter();
            prm.ParameterName = "formel_id";
            prm.DbType = DbType.Int32;
            m_CmdProtokollSchreiben.Parameters.Add( prm );

            prm = m_CmdProtokollSchreiben.CreateParameter();
            prm.ParameterName = "formel_name";
            prm.DbType = DbType.String;
            m_CmdProtokollSchreiben.Parameters.Add( prm );

            prm = m_CmdProtokollSchreiben.CreateParameter();
            prm.ParameterName = "formel_variante";
            prm.DbType = DbType.String;
            m_CmdProtokollSchreiben.Parameters.Add( prm );

            prm = m_CmdProtokollSchreiben.CreateParameter();
            prm.ParameterName = "formel_inhalt";
            prm.DbType = DbType.String;
            m_CmdProtokollSchreiben.Parameters.Add( prm );

            prm = m_CmdProtokollSchreiben.CreateParameter();
            prm.ParameterName = "formel_stoff";
            prm.DbType = DbType.String;
            m_CmdProtokollSchreiben.Parameters.Add( prm );

            prm = m_CmdProtokollSchreiben.CreateParameter();
            prm.ParameterName = "formel_variablen";
            prm.DbType = DbType.String;
            m_CmdProtokollSchreiben.Parameters.Add( prm );

            prm = m_CmdProtokollSchreiben.CreateParameter();
            prm.ParameterName = "ergebnis_variable";
            prm.DbType = DbType.String;
            m_CmdProtokollSchreiben.Parameters.Add( prm );

            prm = m_CmdProtokollSchreiben.CreateParameter();
            prm.ParameterName = "ergebnis_wert";
            prm.DbType = DbType.Double;
            m_CmdProtokollSchreiben.Parameters.Add( prm );

            prm = m_CmdProtokollSchreiben.CreateParameter();
            prm.ParameterName = "status";
            prm.DbType = DbType.String;
            m_CmdProtokollSchreiben.Parameters.Add( prm );

            prm = m_CmdProtokollSchreiben.CreateParameter();
            prm.ParameterName = "ergebnis_variable_einheit";
            prm.DbType = DbType.String;
            m_CmdProtokollSchreiben.Parameters.Add( prm );

            // Prepare runs after all parameters and their types are added, so the provider can
            // compile the statement once for repeated execution.
            m_CmdProtokollSchreiben.Prepare();

            #endregion

            #region Statements für Ergebnisse schreiben

            sThema = "Ergebnisse > schreiben";

            if ( !GibParSQL( sThema, ref sSql ) )
            {
                AusStatus = m_DB.AusStatus;
                return false;
            }

            // alle durchgegangenen Rechenwege
            if ( m_DBMS == DBMS.SQLite )
            {
                // For SQLite the next result id is computed here as the highest id plus one, or 1
                // for an empty table, and kept in m_id_rechenlauf_ergebnisse; Postgres gets no
                // such counter.
                if ( !m_DB.SQLAbfrage( "select coalesce( max(id)+1,1 ) from [ergebnisse.t_rechenlauf_ergebnisse]" ) )
                {
                    AusStatus = m_DB.AusStatus;
                    return false;
                }
                if ( m_DB.Reader.Read() )
                    m_id_rechenlauf_ergebnisse = Convert.ToInt32( m_DB.Reader[0] );
                m_DB.Reader.Close();
            }

            m_CmdErgebnisse = m_DB.Verbindung.CreateCommand();
            m_CmdErgebnisse.CommandText = sSql;

            // Only the SQLite result command receives an id parameter, which matches the counter
            // above; the other eleven parameters are the same for both systems.
            if ( m_DBMS == DBMS.SQLite )
            {
                prm = m_CmdErgebnisse.CreateParameter();
                prm.ParameterName = "id";
                prm.DbType = DbType.Int32;
                m_CmdErgebnisse.Parameters.Add( prm );
            }

            prm = m_CmdErgebnisse.CreateParameter();
            prm.ParameterName = "id_rechenlauf";
            prm.DbType = DbType.Int32;
            m_CmdErgebnisse.Parameters.Add( prm );

            prm = m_CmdErgebnisse.CreateParameter();
            prm.ParameterName = "flaechen_id";
            prm.DbType = DbType.Int32;
            m_CmdErgebnisse.Parameters.Add( prm );

            prm = m_CmdErgebnisse.CreateParameter();
            prm.ParameterName = "punktquellen_id";
            prm.DbType = DbType.Int32;
            m_CmdErgebnisse.Parameters.Add( prm );

            prm = m_CmdErgebnisse.CreateParameter();
            prm.ParameterName = "jahr";
            prm.DbType = DbType.Int32;
            m_CmdErgebnisse.Parameters.Add( prm );

            prm = m_CmdErgebnisse.CreateParameter();
            prm.ParameterName = "bilanz_zeitraum";
            prm.DbType = DbType.String;
            m_CmdErgebnisse.Parameters.Add( prm );

            prm = m_CmdErgebnisse.CreateParameter();
            prm.ParameterName = "var_name";
            prm.DbType = DbType.String;
            m_CmdErgebnisse.Parameters.Add( prm );

            prm = m_CmdErgebnisse.CreateParameter();
            prm.ParameterName = "var_wert";
            prm.DbType = DbType.Double;
            m_CmdErgebnisse.Parameters.Add( prm );

            prm = m_CmdErgebnisse.CreateParameter();
            prm.ParameterName = "beschreibung";
            prm.DbType = DbType.String;
            m_CmdErgebnisse.Parameters.Add( prm );

            prm = m_CmdErgebnisse.CreateParameter();
            prm.ParameterName = "kategorie";
            prm.DbType = DbType.String;
            m_CmdErgebnisse.Parameters.Add( prm );

            prm = m_CmdErgebnisse.CreateParameter();
            prm.ParameterName = "einheit";
            prm.DbType = DbType.String;
            m_CmdErgebnisse.Parameters.Add( prm );

            prm = m_CmdErgebnisse.CreateParameter();
            prm.ParameterName = "id_var";
            prm.DbType = DbType.Int32;
            m_CmdErgebnisse.Parameters.Add( prm );

            // Reads the stored value of each area for one run and one variable id. Both values are
            // bound through the two named parameters added below, which the text refers to with
            // colon placeholders.
            sSql = string.Format(
@"
SELECT 
  flaechen_id, 
  var_wert 
FROM 
  {0}ergebnisse.t_rechenlauf_ergebnisse{0} 
WHERE 
      id_rechenlauf = :id_rechenlauf 
  AND id_var = :id_var ",
                m_DBMS == DBMS.SQLite ? "\"" : string.Empty );

            m_CmdErgAbflussBaum = m_DB.Verbindung.CreateCommand();
            m_CmdErgAbflussBaum.CommandText = sSql;

            prm = m_CmdErgAbflussBaum.CreateParameter();
            prm.ParameterName = "id_rechenlauf";
            prm.DbType = DbType.Int32;
            m_CmdErgAbflussBaum.Parameters.Add( prm );

            prm = m_CmdErgAbflussBaum.CreateParameter();
            prm.ParameterName = "id_var";
            prm.DbType = DbType.Int32;
            m_CmdErgAbflussBaum.Parameters.Add( prm );

            #endregion

            return true;
        }

        /// <summary>
        ///		Lädt alle Zeitebenen zur Zuordnung einer Eingangsvariablen.
        /// </summary>
        bool InitZeitraeume()
        {
            if ( m_logDebugEnabled )
                m_logger.Debug( "In InitZeitraeume()" );

            // Berechnungszeiträume

            if ( m_fgBilanzzeitraum )
            {
                // Berechnungszeitraum beginnt mit Namen der Bilanzzeiträume
                m_Zeiten.AddRange( EinBilanzzeitraeume );

                // Datensätze einlesen

                string sSql = String.Format( @"SELECT * FROM {0}metadaten.t_bilanz_zeitraeume{0}",
                                            m_DBMS == DBMS.SQLite ? "\"" : string.Empty );

                // In period mode, m_Zeiten receives the period names in the order InitDatenbank
                // sorted them, and every row of the period table is read so that each name maps to
                // its first and last year.
                if ( !m_DB.SQLAbfrage( sSql ) )
                {
                    AusStatus = m_DB.AusStatus;
                    return false;
                }

                while ( m_DB.Reader.Read() )
                {
                    Bilanzzeitraum bza = new Bilanzzeitraum();

                    bza.Name = m_DB.Reader[ "name" ].ToString();
                    bza.JahrVon = Convert.ToInt32( m_DB.Reader[ "jahr_von" ] );
                    bza.JahrBis = Convert.ToInt32( m_DB.Reader[ "jahr_bis" ] );

                    m_Bilanzzeitraeume[ bza.Name ] = bza;
                }

                m_DB.Reader.Close();
            }
            else
            {
                // In year mode each year is stored as text, for example 2010 and 2012 become
                // "2010" and "2012", in ascending order because InitDatenbank sorted them.
                foreach ( int nJahr in EinBerechnungsjahre )
                    m_Zeiten.Add( nJahr.ToString() );
            }

            return true;
        }
    }
}
