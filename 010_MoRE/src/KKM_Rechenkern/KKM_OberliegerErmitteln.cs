/*
 * Collects every edge upstream of the given edges or nodes into kkm_ergebnisse.t_kanten_abfrage
 * under a fresh session id. Rechnen checks the inputs and connects through Init, then inserts the
 * start edges as step 0. It reruns a prepared insert for steps 1, 2 and so on, adding the edges
 * that drain into the upstream nodes of the previous step, until a step adds nothing;
 * AusKantenGefunden sums all inserted rows. The rows stay until Dispose, which deletes the
 * session's rows, ends the transaction, closes the connection and disposes both the command and
 * the DBFactory.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using System.Diagnostics;

using SYVELIO;

namespace MoRE.KKM_Rechenkern
{
  public class KKM_OberliegerErmitteln : IDisposable
  {
    public enum ObjektTyp { Knoten, Kante };

    public string EinDbProvider         { get; set; }
    public string EinSQLVerbindungsString { get; set; }
    public ObjektTyp EinObjTyp          { get; set; }
    public List<int> EinObjIds          { get; set; }
    
    public string AusStatus             { get; set; }
    public string AusSitzung            { get; set; }
    public int AusKantenGefunden        { get; set; }

    DBMS m_DBMS;
    DBFactory m_DB                      = new DBFactory();
    DbCommand m_CmdSchreiben            = null;

    #region Konstruktoren
    public KKM_OberliegerErmitteln()
    {
      EinSQLVerbindungsString = "";
      AusStatus = "ok";
      m_DB.FehlerMeldungAusgeben = false;
    }

    /// <summary>
    /// Lets a caller share a DBFactory, and InitDatenbank reuses its connection if it is already
    /// open. Dispose disposes this factory too. EinDbProvider must still be set, because Init reads
    /// it.
    /// </summary>
    public KKM_OberliegerErmitteln( DBFactory dbFactory )
    {
      m_DB = dbFactory;
      AusStatus = "ok";
      m_DB.FehlerMeldungAusgeben = false;
    }

    #endregion

    public bool Rechnen()
    {
      if( !Init() )
      {
        return false;
      }

      // Date plus a GUID keeps separate runs apart in the shared table; Dispose deletes rows by
      // this value.
      AusSitzung = string.Format( "{0:yyyy}-{0:MM}-{0:dd}_{1}", DateTime.Now, Guid.NewGuid() );

      StringBuilder sb = new StringBuilder();

      // Joins the ids into a comma list such as 3,7,12 for the IN clause; as integers they need no
      // quoting.
      foreach( int id in EinObjIds )
      {
        if( sb.Length > 0 ) sb.Append( "," );
        sb.Append( id.ToString() );
      }

      string sIds       = sb.ToString();

      // Step 0 takes the listed edges themselves in Kante mode, or every edge ending at a listed
      // node in Knoten mode.
      string sSQL1 = string.Format( @"
INSERT INTO {0}kkm_ergebnisse.t_kanten_abfrage{0}
  ( id_sitzung, schritt, id_kante, id_knoten_oberlieger, id_knoten_unterlieger ) 
SELECT 
  '{1}', 
  0, 
  id, 
  id_knoten_oberlieger,
  id_knoten_unterlieger 
FROM
  {0}kkm_eingangsdaten.t_kanten{0}
WHERE
  {2} IN ( {3} )",
                       m_DBMS == DBMS.SQLite ? "\"" : "",
                       AusSitzung,
                       EinObjTyp == ObjektTyp.Kante ? "id" : "id_knoten_unterlieger",
                       sIds );

      if( !m_DB.SQLAktion( sSQL1 ) )
      {
        AusStatus = m_DB.AusStatus;
        return false;
      }
      // Counts the start edges; the loop below adds the rows of each later step.
      AusKantenGefunden = m_DB.DatensaetzeBetroffen;

      int schritt = 1;
      int iAnzahl = 0;

      // Example: start edge 7 runs 5→6. Step 1 adds edges ending at node 5, such as edge 3 (4→5),
      // and step 2 adds edges ending at node 4. A step that adds nothing ends the loop. The NOT IN
      // guard keeps any edge from being added twice, so cycles end too.
      do
      {
        m_CmdSchreiben.Parameters["id_sitzung"].Value = AusSitzung;
        m_CmdSchreiben.Parameters["schritt"].Value = schritt++;
        
        try
        {
          iAnzahl = m_CmdSchreiben.ExecuteNonQuery();
          AusKantenGefunden += iAnzahl;
        }
        catch( Exception ex)
        {
          AusStatus = ex.Message + " " + ex.StackTrace;
          return false;
        }
      }
      while( iAnzahl > 0 );

      return true;
    }

		#region Initialisierungsmethoden
		private bool Init()
    {
      if( Regex.IsMatch( EinDbProvider, "SQLite", RegexOptions.IgnoreCase ) )
      {
        m_DBMS = DBMS.SQLite;
      }

      // With the DBFactory constructor this property stays null, which passes this check.
      if( EinSQLVerbindungsString == "" )
      {
        AusStatus = "kein Verbindungsstring definiert!";
        return false;
      }

      // An empty list would leave the IN clause empty, so it is refused here.
      if( EinObjIds == null || EinObjIds.Count == 0 )
      {
        AusStatus = "keine ObjektIds in EinObjIds definiert!";
        return false;
      }

      if( !InitDatenbank() ) return false;

      return true;
    }

    private bool InitDatenbank()
    {
			// Connects only when the factory has no open connection yet.
			if( m_DB.Verbindung?.State != System.Data.ConnectionState.Open 
          && !m_DB.Verbinden( EinDbProvider, EinSQLVerbindungsString ) )
			{
        AusStatus = m_DB.AusStatus;
				return false;
			}

			// :schritt - 1 ties each step to the rows of the step before, and edges already stored
			// for this session are excluded.
			string sSQL_Schreiben = string.Format( @"INSERT INTO {0}kkm_ergebnisse.t_kanten_abfrage{0}
( id_sitzung, schritt, id_kante, id_knoten_oberlieger, id_knoten_unterlieger )
SELECT
  :id_sitzung, :schritt, id, id_knoten_oberlieger, id_knoten_unterlieger
FROM
  {0}kkm_eingangsdaten.t_kanten{0} k
WHERE
  k.id_knoten_unterlieger IN (
                              SELECT
                                id_knoten_oberlieger
                              FROM
                                {0}kkm_ergebnisse.t_kanten_abfrage{0}
                              WHERE
                                    id_sitzung = :id_sitzung
                                AND schritt = :schritt - 1 
                             )
   AND k.id NOT IN (
                     SELECT
                       id_kante
                     FROM
                       {0}kkm_ergebnisse.t_kanten_abfrage{0}
                     WHERE
                       id_sitzung = :id_sitzung  
                   ) ", m_DBMS == DBMS.SQLite ? "\"" : "" );

      m_CmdSchreiben = m_DB.Verbindung.CreateCommand();
      
      m_CmdSchreiben.CommandText = sSQL_Schreiben;

      DbParameter param     = m_CmdSchreiben.CreateParameter();
      param.ParameterName   = "id_sitzung";
      param.DbType          = DbType.String;
      m_CmdSchreiben.Parameters.Add( param );

      param                 = m_CmdSchreiben.CreateParameter();
      param.ParameterName   = "schritt";
      param.DbType          = DbType.Int32;
      m_CmdSchreiben.Parameters.Add( param );

      return true;
    }
		#endregion

    public void Dispose()
    {
      Dispose( true );
      GC.SuppressFinalize( this );
    }

    bool disposed = false;

    /// <summary>
    /// Only an explicit Dispose touches the database; when called from the finalizer, only the flag
    /// is set. Failures during cleanup are swallowed.
    /// </summary>
    private void Dispose( bool disposing )
    {
      if( !disposed )
      {
        if( disposing )
        {
          try
          {
            if( m_DB.Verbindung != null && m_DB.Verbindung.State == System.Data.ConnectionState.Open )
            {
              string sSQL    = string.Format( @"
DELETE FROM
  {0}kkm_ergebnisse.t_kanten_abfrage{0}
WHERE
  id_sitzung = '{1}' ", m_DBMS == DBMS.SQLite ? "\"" : "", AusSitzung  );

              m_DB.SQLAktion( sSQL );

              m_DB.TransaktionBeenden();
              m_DB.Verbindung.Close();
            }

            m_CmdSchreiben.Dispose();

            m_DB.Dispose();
          }
          catch
          {
          }
        }

        // Note disposing has been done.
        disposed = true;
      }
    }

    ~KKM_OberliegerErmitteln()
    {
      Dispose( false );
    }
  }
}
