/*
 * Builds a drainage order: it clears kkm_ergebnisse.t_abfluss_baum and refills it with the edges
 * of kkm_eingangsdaten.t_kanten, each tagged with the step in which it was placed. Rechnen calls
 * Init, which connects, opens a transaction and prepares the parameterized insert. Rechnen then
 * runs that insert for steps 1, 2, 3 and so on until a step adds no rows, ends the transaction,
 * counts the edges never placed and shows the elapsed time and that count in a message box.
 * Dispose ends any open transaction and closes the connection, and the finalizer calls it as well.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using System.Diagnostics;

using SYVELIO;

namespace MoRE.KKM_Rechenkern
{
  public class KKM_AbflussBaum : IDisposable
  {
    public string EinDbProvider           { get; set; }
    public string EinSQLVerbindungsString { get; set; }
    public Dolmetscher EinDol             { get; set; }

    public string AusStatus               { get; set; }

    DBMS m_DBMS;
    DBFactory m_DB = new DBFactory();
    DbCommand m_CmdSchreiben              = null;

    /// <summary>
    /// Started in the constructor; Start on a running Stopwatch has no effect, so the seconds shown
    /// count from construction.
    /// </summary>
    Stopwatch m_StoppUhr                  = new Stopwatch();

    #region Konstruktoren
    public KKM_AbflussBaum()
    {
      EinSQLVerbindungsString = "";
      AusStatus = "ok";
      m_DB.FehlerMeldungAusgeben = false;
      m_StoppUhr.Start();
    }
    
    #endregion

    public bool Rechnen()
    {
      m_StoppUhr.Start();

      if( !Init() ) return false;

      // Clears earlier results so the NOT IN check of the insert sees only rows from this run. For
      // SQLite the dotted name is quoted as one identifier; otherwise it is read as schema and
      // table.
      string sSQL = string.Format( @"
DELETE FROM
  {0}kkm_ergebnisse.t_abfluss_baum{0} ", m_DBMS == DBMS.SQLite ? "\"" : "" );

      if( !m_DB.SQLAktion( sSQL ) ) return false;

      int schritt = 1;
      int iAnzahl = 0;

      // Each pass inserts the remaining edges whose upstream node is not the downstream node of
      // any remaining edge. Example: edges A 1→2, B 2→3 and C 4→3 give A and C at step 1 and B at
      // step 2; step 3 inserts nothing, which ends the loop.
      do
      {
        m_CmdSchreiben.Parameters["schritt"].Value = schritt++;
        
        try
        {
          iAnzahl = m_CmdSchreiben.ExecuteNonQuery();
        }
        catch( Exception ex)
        {
          AusStatus = ex.Message + " " + ex.StackTrace;
          return false;
        }

      }
      while( iAnzahl > 0 );

      m_DB.TransaktionBeenden();

      m_StoppUhr.Stop();

      // Edges on a cycle always keep an incoming remaining edge, so they are never inserted; this
      // query counts them for the message.
      sSQL = string.Format( @"
SELECT
  count(*) as Anzahl
FROM
  {0}kkm_eingangsdaten.t_kanten{0} k
WHERE
  NOT EXISTS
  (
   SELECT
     1
   FROM
     {0}kkm_ergebnisse.t_abfluss_baum{0} ab
   WHERE
     ab.id_kante = k.id
  )", m_DBMS == DBMS.SQLite ? "\"" : "" );

      if( !m_DB.SQLAbfrage( sSQL ) ) return false;

      // count(*) always yields exactly one row, so the result of Read is not checked.
      m_DB.Reader.Read();
      int iAnzahlNichtImAbflussbaum = Convert.ToInt32( m_DB.Reader["Anzahl"] );
      m_DB.Reader.Close();

      string sMessage = string.Format( "{0} {1:F1} {2}",
                          EinDol.Ueb( "Abflussbaum in" ),
                          m_StoppUhr.ElapsedMilliseconds / 1000.0,
                          EinDol.Ueb( "Sekunden berechnet" ) );

      if( iAnzahlNichtImAbflussbaum > 0 )
      {
        sMessage += string.Format( "\n\n{0} {1}!", iAnzahlNichtImAbflussbaum,
                                EinDol.Ueb( "Kanten konnten nicht in den Abflussbaum eingefügt werden" ) );
                                
      }

      MessageBox.Show( sMessage, EinDol.Ueb( "UDV", "Meldung" ),
                        MessageBoxButtons.OK, MessageBoxIcon.Information );
      
      return true;
    }

		#region Initialisierungsmethoden
		private bool Init()
    {
      // Any provider name containing SQLite, in any letter case, switches on the quoted table
      // names; EinDbProvider must not be null here.
      if( Regex.IsMatch( EinDbProvider, "SQLite", RegexOptions.IgnoreCase ) )
      {
        m_DBMS = DBMS.SQLite;
      }

      if( EinSQLVerbindungsString == "" )
      {
        AusStatus = "kein Verbindungsstring definiert!";
        return false;
      }
     
      if( !InitDatenbank() ) return false;

      return true;
    }

    private bool InitDatenbank()
    {
			if( !m_DB.Verbinden( EinDbProvider, EinSQLVerbindungsString ) )
			{
        AusStatus = m_DB.AusStatus;
				return false;
			}

			// The transaction stays open across all insert steps and is ended either in Rechnen or
			// in Dispose.
			m_DB.TransaktionBeginnen();

			string sSQL_Schreiben = string.Format( @"INSERT INTO {0}kkm_ergebnisse.t_abfluss_baum{0}
( id_kante, schritt )
WITH v_kanten as
(
  SELECT 
    id, 
    id_knoten_oberlieger as von,
    id_knoten_unterlieger as nach
  FROM 
    {0}kkm_eingangsdaten.t_kanten{0}
WHERE
  id NOT IN (
              SELECT
                id_kante
              FROM
                {0}kkm_ergebnisse.t_abfluss_baum{0}
            ) 
)

SELECT
  id, 
  :schritt
FROM
  v_kanten k1
WHERE
  NOT EXISTS (
              SELECT
                1
              FROM
                v_kanten k2
              WHERE
                k2.nach = k1.von
             ) ", m_DBMS == DBMS.SQLite ? "\"" : "" );

      m_CmdSchreiben = m_DB.Verbindung.CreateCommand();
      
      m_CmdSchreiben.CommandText = sSQL_Schreiben;

      DbParameter param     = m_CmdSchreiben.CreateParameter();
      param.ParameterName   = "schritt";
      param.DbType          = DbType.Int32;
      m_CmdSchreiben.Parameters.Add( param );

      return true;
    }
		#endregion
    
		public void Dispose()
    {
      try
      {
        // Errors while ending the transaction or closing the connection are swallowed, so neither
        // Dispose nor the finalizer throws.
        if( m_DB.Verbindung != null && m_DB.Verbindung.State == System.Data.ConnectionState.Open )
        {
          m_DB.TransaktionBeenden();
          m_DB.Verbindung.Close();
        }
      }
      catch
      {
      }
    }

    ~KKM_AbflussBaum()
    {
      Dispose();
    }
  }
}
