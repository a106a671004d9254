/*
 * Computes a route through a road or footpath network stored in a SQLite database and exposes it
 * through the Ein/Aus properties: the caller sets the inputs, calls Ausfuehren, then reads the
 * outputs. Init opens the connection, reads the optional six-value coordinate transformation and
 * the next free number, and snaps a start coordinate onto the network. The edges outside
 * Betriebsfläche areas are then loaded, and only the Betriebsfläche edges connected to the start
 * and to each destination are added. For each destination a Dijkstra search runs, and the result
 * with the shortest geometric length is kept, turned into WKT and _pline script text, and
 * optionally smoothed by TrasseGlaetten. All queries share the single reader of m_DbSIR3S, so each
 * result must be read and closed before the next query starts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;

using SYVELIO;

using Newtonsoft.Json;

namespace syvaVio
{
     /// <summary>
     /// Holds the whole graph state for one routing run in its fields. Ausfuehren disposes the
     /// database object at its end through Schliessen, and Dispose and the finalizer call the same
     /// method.
     /// </summary>
     public class Navigation : IDisposable
     {
     #region private Klassen

          /// <summary>
          /// One vertex of the smoothed trace returned by TrasseGlaetten; its angles are in gon,
          /// 400 to a full turn.
          /// </summary>
          public class KnotenInfo 
          {
               public Punkt P                   = new SYVELIO.Punkt();
               /// <summary>
               /// Direction from this point to the next one, in gon in the range 0 to below 400; it
               /// stays 0 for the last point.
               /// </summary>
               public double RiWi;
               /// <summary>
               /// Straight distance to the next point; it stays 0 for the last point.
               /// </summary>
               public double Len;
               /// <summary>
               /// Angle between the direction to the next point and the direction back to the
               /// previous one, in gon, so a straight pass gives 200. It is only set for interior
               /// points.
               /// </summary>
               public double Brechungswinkel;
          }

          public enum eKantenNetz { PKW, Fußgänger }
          enum eKnotenTyp { vonKnoten, nachKnoten }
          public enum eStandortTyp { Start, Ziel }

     #region PfadInfo

	     /// <summary>
	     /// Result of PfadInfoRechnen for one point sequence: length, travel times and two text
	     /// renderings.
	     /// </summary>
	     class PfadInfo
          {
               public double Laenge;
               public double GehzeitInMinuten;
               public double FahrzeitInMinuten;
               /// <summary>
               /// WKT uses the transformed coordinates when m_fgTrans is set, while PLineScr below
               /// uses the coordinates as stored in the database.
               /// </summary>
               public string WKT                = "";
               public string PLineScr           = "";
               /// <summary>
               /// Points after transformation, with consecutive duplicates dropped; the smoothing
               /// in Ausfuehren starts from this list.
               /// </summary>
               public List<Komplex> PunktListe; 
          }

     #endregion PfadInfo

     #region TransPara

	     /// <summary>
	     /// Parameters of the similarity transform Z = (W - WS) * O + ZS, where O holds scale and
	     /// rotation as one complex factor. The inverse, (Z - ZS) / O + WS, brings input
	     /// coordinates back into the database system.
	     /// </summary>
	     class TransPara
          {
               public Komplex WS                = new SYVELIO.Komplex();
               public Komplex ZS                = new SYVELIO.Komplex();
               public Komplex O                 = new SYVELIO.Komplex();
          }

     #endregion TransPara

     #region KantenUmkreisInfo

	/// <summary>
	/// Candidate edge near a coordinate, filled by NächsteKanteSuchen and StandpunktSetzen from the
	/// edge table, its end points and the edge geometry.
	/// </summary>
	class KantenUmkreisInfo
          {
               /// <summary>
               /// Distance from the coordinate to the edge geometry; it stays 0 when no geometry
               /// rows were read for the edge.
               /// </summary>
               public double Abstand;     
               public int ENumKante;      
               public bool einbahnig;     
               public bool InBetriebsflaeche; 
               public int KnotenVonENum;  
               public int KnotenNachENum; 
               /// <summary>
               /// Set by MinimalerAbstand. When it is false, StandpunktSetzen uses the nearer end
               /// node instead of splitting the edge.
               /// </summary>
               public bool NaechsterKantenPunktInKante  = true;
               public Komplex ZNaechsterKantenPunkt   = new Komplex(0,0);
               /// <summary>
               /// Divisor applied to the geometric length to get the Dijkstra cost of a split edge
               /// part.
               /// </summary>
               public double Gewicht                      = 1;
               public Komplex ZKnotenVon                  = new Komplex(0,0);
               public Komplex ZKnotenNach                 = new Komplex(0,0);
          }
     #endregion KantenUmkreisInfo
          
     #endregion private Klassen

     #region private member

          /// <summary>
          /// The single database wrapper used by all queries. Its one Reader is shared, so each
          /// reader must be consumed and closed before the next SQLAbfrage.
          /// </summary>
          SYVELIO.DBSQLite m_DbSIR3S = new SYVELIO.DBSQLite();

     #endregion private member
     
     #region private

          /// <summary>
          /// Edges already expanded by KanteBetriebsflaecheVerfolgen during one
          /// KnotenInBetriebsflaeche call; it keeps the flood fill from querying the same edge
          /// twice.
          /// </summary>
          HashSet<int> m_KantenVerfolgtMap              = new HashSet<int>();
          /// <summary>
          /// Betriebsfläche edges reached by the flood fill in the current KnotenInBetriebsflaeche
          /// call.
          /// </summary>
          HashSet<int> m_KantenInBetriebsflaecheMap     = new HashSet<int>();
          /// <summary>
          /// Betriebsfläche edges reachable from the start; they are loaded into the graph again
          /// for every destination.
          /// </summary>
          List<int> m_KantenInBetriebsflaecheVon        = new List<int>();
          /// <summary>
          /// Betriebsfläche edges reachable from the current destination; the list is cleared
          /// before each destination.
          /// </summary>
          List<int> m_KantenInBetriebsflaecheNach       = new List<int>();
          /// <summary>
          /// End nodes of a Betriebsfläche edge that a start coordinate was snapped onto. When the
          /// set is not empty, these nodes replace the start node as seeds for the flood fill.
          /// </summary>
          HashSet<int> m_KnotenBetriebsflaecheVon       = new HashSet<int>();
          /// <summary>
          /// End nodes of a Betriebsfläche edge that a destination coordinate was snapped onto,
          /// used as flood-fill seeds for the destination area.
          /// </summary>
          HashSet<int> m_KnotenBetriebsflaecheNach      = new HashSet<int>();
          /// <summary>
          /// Directed edges handed to Dijkstra; a two-way edge appears twice, once per direction,
          /// with the same name.
          /// </summary>
          List<SYVELIO.Dijkstra.Kante> m_KantenListe        = new List<SYVELIO.Dijkstra.Kante>();
          /// <summary>
          /// Graph nodes keyed by their number as text; PfadRechnen only routes between nodes
          /// present here.
          /// </summary>
          Dictionary<string,SYVELIO.Dijkstra.Knoten> m_KnotenMap   = new Dictionary<string,SYVELIO.Dijkstra.Knoten>();
          /// <summary>
          /// Maps "von&gt;nach" to the number of the edge whose geometry connects the two nodes.
          /// The number is positive when the stored points run from von to nach and negative when
          /// they must be reversed. Only one edge per ordered node pair is kept, the last one
          /// written.
          /// </summary>
          Dictionary<string,int> m_KantenKnotenMap      = new Dictionary<string,int>();
          /// <summary>
          /// Prepared once in Init and reused with new parameter values for every node.
          /// </summary>
          SQLiteCommand m_DBCmdKnotenInBetriebsflaeche;
          /// <summary>
          /// Prepared once in Init and reused with new parameter values for every edge of the flood
          /// fill.
          /// </summary>
          SQLiteCommand m_DBCmdKantenVerfolgen;
          string m_KantenNetz;
          TransPara m_TransPara                         = new TransPara();
          /// <summary>
          /// Point lists for edges created by StandpunktSetzen, which have no rows in the points
          /// table; PfadRechnen lays them over the queried geometries.
          /// </summary>
          Dictionary<int,List<SYVELIO.Komplex>> m_KantenNeuGeometrieMap = new Dictionary<int,List<Komplex>>();
          /// <summary>
          /// Set to true only when Init finds exactly six transformation values.
          /// </summary>
          bool m_fgTrans                                = false;
          /// <summary>
          /// Highest node or edge number in the points table plus one. StandpunktSetzen
          /// pre-increments it, so the first synthetic number is that maximum plus two.
          /// </summary>
          int m_ENumNext;

     #endregion private

     #region public

	/// <summary>
	/// Defaults: smoothing drops points closer than 5 and direction changes under 10 gon and runs
	/// 10 passes, and coordinates are searched within 50 on each axis.
	/// </summary>
	public Navigation()
	{
		EinRichtungWechselMinInGon	= 10;
		EinKnotenAbstandMin		= 5;
		EinStandpunktSuchradius		= 50;
		EinDurchlaeufeTrassenGlaetten	= 10;
	}

	/// <summary>
	/// File path of the SQLite database. Init opens it with FailIfMissing, so a missing file fails
	/// instead of creating an empty database.
	/// </summary>
	public string EinUdvDb3Pfad { get; set; } 

	
	/// <summary>
	/// Either a node number, a comma list of node numbers of which only the first is used, or a
	/// coordinate text of three space-separated parts starting with Koordinate. Init replaces a
	/// coordinate by the number of the node it was snapped to.
	/// </summary>
	public string EinKnotenVon { get; set; }
	
	/// <summary>
	/// Comma list of destinations, each a node number or a coordinate text. The shortest route over
	/// all of them is returned.
	/// </summary>
	public string EinKnotenNach { get; set; }

	
	/// <summary>
	/// Selects the value of the Netz column used to filter edges and nodes.
	/// </summary>
	public eKantenNetz EinKantenNetz { get; set; }

	
	public double EinRichtungWechselMinInGon { get; set; }

	
	public double EinKnotenAbstandMin { get; set; }

	
	public int EinDurchlaeufeTrassenGlaetten { get; set; }

	
	/// <summary>
	/// Half the side of the square searched around a coordinate, in database coordinate units.
	/// Snapping fails when it is zero or negative.
	/// </summary>
	public double EinStandpunktSuchradius { get; set; }


	
	/// <summary>
	/// Init sets it to ok, and most failures overwrite it with a message or with exception text.
	/// </summary>
	public string AusStatus { get; set; }

	
	public string AusWKT { get; set; }

	
	public string AusPLineScr { get; set; }

	
	public string AusPLineGeglaettetScr { get; set; }

	
	public string AusWKTBetriebsflaecheVon { get; set; }

	
	public string AusWKTBetriebsflaecheNach { get; set; }

	
	public double AusLaenge { get; set; }

	
	public double AusGehzeitInMinuten { get; set; }

	
	public double AusFahrzeitInMinuten { get; set; }

	
	public List<KnotenInfo> AusTrasseGeglaettet { get; set; }

	
	public System.Data.DataTable AusDataTable { get; set; }

	public SYVELIO.PunktMinMax AusFenster { get; set; }

     #endregion public
          
     #region private

	/// <summary>
	/// Reads the Wert of one named row from the general parameter table. The name is embedded with
	/// its single quotes doubled, so it cannot end the SQL string literal early. Returns false with
	/// AusStatus set when the query fails, the name is missing or the value cannot be read.
	/// </summary>
	bool GibParAllgemein( string ParaNameEin, out string WertAus )
	{
		WertAus				= "";
		String Anweisung		= String.Format( "SELECT Wert FROM [_UDV:T_Allgemeine_Parameter] WHERE Name = '{0}'", ( ParaNameEin ?? "" ).Replace( "'", "''" ) );
		if ( !m_DbSIR3S.SQLAbfrage( Anweisung ) )
		{
			AusStatus	= m_DbSIR3S.AusStatus;
			return false;
		}
		else
		{
			if ( m_DbSIR3S.Reader.Read() )
			{
			    try 
			    {
				    WertAus	= m_DbSIR3S.Reader[ 0 ].ToString().Trim();
			    }
			    catch( Exception Ausn )
			    {
				    AusStatus	= Ausn.Message + "\n" + Ausn.StackTrace;
				    return false;
			    }
			    // Only the first matching row is used.
			    m_DbSIR3S.Reader.Close();
			}
			else
			{
				AusStatus	= String.Format( "Parameter '{0}' nicht in [_UDV:T_Allgemeine_Parameter] gefunden", ParaNameEin );
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Prepares one run. It opens the connection when needed, builds the two parameterized
	/// Betriebsfläche queries, maps EinKantenNetz to its table value, reads the transformation and
	/// the next free number, and snaps a start coordinate. It must run before any graph loading,
	/// because StandpunktSetzen needs m_KantenNetz, m_TransPara and m_ENumNext.
	/// </summary>
	bool Init()
	{
		m_DbSIR3S.FehlerMeldungAusgeben	= false;
		AusStatus               	= "ok";

		if ( m_DbSIR3S.Verbindung.State != System.Data.ConnectionState.Open )
		{
			String Verbindung	= string.Format( "Data Source={0};FailIfMissing=true", EinUdvDb3Pfad );
			m_DbSIR3S.FehlerMeldungAusgeben	= false;
			if ( !m_DbSIR3S.Verbinden( Verbindung ) )
			{
				AusStatus	= m_DbSIR3S.AusStatus;
				return false;
			}
		}	

		m_DbSIR3S.FehlerMeldungAusgeben	= false;

		// Finds the Betriebsfläche edges that touch one node; both placeholders receive the same
		// node number in KnotenInBetriebsflaeche.
		m_DBCmdKnotenInBetriebsflaeche 			= new System.Data.SQLite.SQLiteCommand( m_DbSIR3S.Verbindung );
		m_DBCmdKnotenInBetriebsflaeche.Parameters.Clear();
		
		m_DBCmdKnotenInBetriebsflaeche.Parameters.Add( new System.Data.SQLite.SQLiteParameter( System.Data.DbType.Int32 ) );
		m_DBCmdKnotenInBetriebsflaeche.Parameters.Add( new System.Data.SQLite.SQLiteParameter( System.Data.DbType.Int32 ) );

		m_DBCmdKnotenInBetriebsflaeche.CommandText		= @"
SELECT [ENum Kante]
FROM [Navigation > Verwaltung > Kanten]
WHERE
 [in Betriebsfläche] = 'ja'
 AND
 (
  [ENum Knoten von] = ?
   OR
  [ENum Knoten nach] = ? 
 )";

		// Finds the Betriebsfläche edges that share either end node with a given edge, excluding
		// that edge itself; all three placeholders receive the edge number.
		m_DBCmdKantenVerfolgen 				= new System.Data.SQLite.SQLiteCommand( m_DbSIR3S.Verbindung );
		m_DBCmdKantenVerfolgen.Parameters.Clear();
		
		m_DBCmdKantenVerfolgen.Parameters.Add( new System.Data.SQLite.SQLiteParameter( System.Data.DbType.Int32 ) );
		m_DBCmdKantenVerfolgen.Parameters.Add( new System.Data.SQLite.SQLiteParameter( System.Data.DbType.Int32 ) );
		m_DBCmdKantenVerfolgen.Parameters.Add( new System.Data.SQLite.SQLiteParameter( System.Data.DbType.Int32 ) );

		m_DBCmdKantenVerfolgen.CommandText		= @"
WITH V_Knoten as
(
  SELECT
   [ENum Knoten von] as ENumKnoten
  FROM
   [Navigation > Verwaltung > Kanten]
  WHERE
   [ENum Kante] = ?
   
  UNION ALL
  
  SELECT
   [ENum Knoten nach]
  FROM
   [Navigation > Verwaltung > Kanten]
  WHERE
   [ENum Kante] = ?  
)

SELECT DISTINCT
 [ENum Kante]
FROM 
 [Navigation > Verwaltung > Kanten]
WHERE
 [in Betriebsfläche] = 'ja'
 AND
 (
  [ENum Knoten von] IN( SELECT ENumKnoten FROM V_Knoten )
   OR
  [ENum Knoten nach] IN( SELECT ENumKnoten FROM V_Knoten )
 )
 AND [ENum Kante] <> ?";

		// The text goes into later queries as the Netz and KantenNetz filter, so it must match the
		// stored column values.
		switch ( EinKantenNetz )
		{
			case eKantenNetz.PKW:		m_KantenNetz	= "PKW"; 	break;
			case eKantenNetz.Fußgänger:	m_KantenNetz	= "Fußgänger"; 	break;
		}

          /* Transformationsparameter holen. m_fgTrans false -> keine Transformation */
          string Anweisung = @"SELECT 
 Wert
FROM
 [Verwaltung > Fachschalen > Allgemeines > Parameter]
WHERE
 Thema = 'SDF-SCHREIBEN'
 AND Name = 'TRANSFORMATIONSPARAMETER'";
          if ( !m_DbSIR3S.SQLAbfrage( Anweisung ) )
          {
			AusStatus	= m_DbSIR3S.AusStatus;
			return false;
          }
		if ( m_DbSIR3S.Reader.Read() )
          {
               double r = 1.0;
               System.String[] sKomponenten = m_DbSIR3S.Reader["Wert"].ToString().Split( ',' );
               // Only a value with exactly six comma-separated numbers activates the transform;
               // any other count leaves m_fgTrans false.
               if ( sKomponenten.Count() == 6 )
               {
                    // A new NumberFormatInfo uses invariant settings, so the values must use a
                    // period as decimal separator whatever the machine culture.
                    System.Globalization.NumberFormatInfo nfi = new System.Globalization.NumberFormatInfo();
                    for ( int i=0; i < sKomponenten.Count(); i++ )
                    {
                         double dWert = Convert.ToDouble( sKomponenten[ i ], nfi );
                         switch ( i )
                         {
                              case 0: m_TransPara.WS.Real = dWert; break;
                              case 1: m_TransPara.WS = new Komplex( m_TransPara.WS.Real, dWert ); break;
                              case 2: m_TransPara.ZS.Real = dWert; break;
                              case 3: m_TransPara.ZS = new Komplex( m_TransPara.ZS.Real, dWert ); break;
                              // Case 4 stores the scale that case 5 combines with the angle, so
                              // the order of the values matters: WS x, WS y, ZS x, ZS y, scale,
                              // angle.
                              case 4: r = dWert; break;
                              case 5: m_TransPara.O = Komplex.Polar( r, dWert ); break;
                         }
                    }
                    m_fgTrans = true;
               }
          }

          /* m_ENumNext ermitteln, daherige Knoten kommen oder Koordinate liegt auf Knoten */
          Anweisung = @"
SELECT
 MAX( CASE WHEN KNOTEN_ENUM > KANTE_ENUM THEN KNOTEN_ENUM ELSE KANTE_ENUM END ) + 1 as ENumNext
FROM
 [Navigation > Verwaltung > Kanten > Punkte]";
          // Synthetic nodes and edges from StandpunktSetzen take numbers above every node and
          // every edge number in the points table, so they collide with neither.
          if ( !m_DbSIR3S.SQLAbfrage( Anweisung ) ) 
			return false;
		if ( m_DbSIR3S.Reader.Read() )
          {
			m_ENumNext = Convert.ToInt32( m_DbSIR3S.Reader[ 0 ] );
			m_DbSIR3S.Reader.Close();
          }
          else
          {
               return false;
          }

          /* Startknoten suchen, falls mit Koordinaten angegeben.
             Alle Fehler bei der Suche werden an den Aufrufer zurückgereicht */
          if ( EinKnotenVon != null )
          {
               // Snapping here adds nodes and edges to m_KnotenMap, m_KantenListe and
               // m_KantenKnotenMap before the regular edges are read.
               // KantenNichtInBetriebsflaecheLesen only adds to these collections, so the
               // synthetic entries survive.
               if ( Regex.IsMatch( EinKnotenVon, @"^Koordinate",RegexOptions.IgnoreCase) )
               {
                    int ENumStandpunkt = -1;
                    if ( !StandpunktSetzen( eKnotenTyp.vonKnoten, EinKnotenVon, out ENumStandpunkt ) )
                         return false;
                    EinKnotenVon = ENumStandpunkt.ToString();
               }
               else
               {
                    /* Bei mehreren Enums für Start ignoriere alle bis auf das erste */
                    string[] sEnums = EinKnotenVon.Split( ',' );
                    if ( sEnums.Count() > 1 )
                         EinKnotenVon = sEnums[ 0 ];
               }
          }

		return true;
	}

	/// <summary>
	/// Finds the node closest to a coordinate text of the form Koordinate X Y. The point is brought
	/// back with the inverse transform, nodes of the current network within the search square are
	/// collected, and the one with the smallest squared distance is returned. When several nodes
	/// tie, the first row read wins.
	/// </summary>
	bool KnotenENumAusKoo( string KnotenEin, out string KnotenENumAus )
	{
		KnotenENumAus		= "";

		string[] Komponenten	= KnotenEin.Split( ' ' );
		if ( Komponenten.Count() == 3 ) 
		{
			System.Globalization.NumberFormatInfo NumFormatInfo	= new System.Globalization.NumberFormatInfo();
			double X	= Convert.ToDouble( Komponenten[ 1 ], NumFormatInfo );
			double Y	= Convert.ToDouble( Komponenten[ 2 ], NumFormatInfo );

               Komplex ZTrans = new Komplex( X, Y );
               double b	= Komplex.Abs( m_TransPara.O );
               double phi	= Komplex.Arg( m_TransPara.O );
               // Polar(1/b, -phi) is the reciprocal of O, so this line inverts the forward
               // transform used in PfadInfoRechnen. Example: with O of scale 2 and angle 0 and
               // with WS = ZS = 0, the input (10, 0) becomes (5, 0).
               Komplex O	= Komplex.Polar( 1/b, -phi );
               ZTrans	= ( ZTrans - m_TransPara.ZS ) * O + m_TransPara.WS;

			// The coordinates are formatted with the current culture and any comma is replaced by
			// a period, so SQLite reads them as decimals.
			string	Anweisung = String.Format(@"
WITH V_Knoten as
(
SELECT DISTINCT
 p.knoten_enum, p.rechtswert, p.hochwert 

FROM
 [Navigation > Verwaltung > Kanten > Punkte] p
    
 WHERE
  p.knoten_enum IN
  (
    SELECT
     [ENum Knoten von]
    FROM
     [Navigation > Verwaltung > Kanten]
    WHERE
     Netz = '{0}'
     
    UNION ALL
    
    SELECT
     [ENum Knoten nach]
    FROM
     [Navigation > Verwaltung > Kanten]
    WHERE
     Netz = '{0}'
      
  ) 
  AND p.RechtsWert between {1}-{3} and {1}+{3}
  AND p.HochWert between {2}-{3} and {2}+{3}  
   
)

SELECT
 *
FROM
 V_Knoten k
WHERE
   (RechtsWert-({1}))*(RechtsWert-({1})) + (HochWert-({2}))*(HochWert-({2})) =
   (
     SELECT MIN( (RechtsWert-({1})) * (RechtsWert-({1})) + (HochWert-({2})) * (HochWert-({2}) ) )
     FROM V_Knoten 
   )
", 
					m_KantenNetz,
					ZTrans.Real. ToString().Replace(',','.'),
					ZTrans.Imag. ToString().Replace(',','.'),
					EinStandpunktSuchradius );
			if (!m_DbSIR3S.SQLAbfrage( Anweisung ))
			{
				AusStatus	= m_DbSIR3S.AusStatus;
				return false;
			}

			if (m_DbSIR3S.Reader.Read())
			{
				KnotenENumAus	= m_DbSIR3S.Reader[ 0 ].ToString();
				m_DbSIR3S.Reader.Close();
			}
			else	
			{
				AusStatus	= String.Format( "keinen Knoten im Umkreis von {0}m zu Koordinate: {1} {2} gefunden!", EinStandpunktSuchradius, X, Y ); 
				return false;
			}
			return true;
		}

		AusStatus	= "unzulässigen Wert für Koordinaten übergeben";
		return false;
	}

	/// <summary>
	/// Loads every unblocked edge of the current network outside Betriebsfläche areas into the
	/// graph. Betriebsfläche edges are added later only for the areas connected to start and
	/// destination, so a route can pass through those areas only.
	/// </summary>
	bool KantenNichtInBetriebsflaecheLesen()
	{

		string	Anweisung = String.Format(@"
SELECT 
 * 
FROM 
 [Navigation > Verwaltung > Kanten]
WHERE 
 Netz = '{0}'
 AND [gesperrt] = 'nein'
 AND [in Betriebsfläche] = 'nein'", m_KantenNetz);
		if (!m_DbSIR3S.SQLAbfrage( Anweisung ))
		{
			AusStatus	= m_DbSIR3S.AusStatus;
			return false;
		}

		while( m_DbSIR3S.Reader.Read() )
		{
               int ENumKante   = Convert.ToInt32( m_DbSIR3S.Reader[ "ENum Kante" ] );
			double Laenge	= Convert.ToDouble( m_DbSIR3S.Reader[ "Länge" ] );
			double Gewicht	= Convert.ToDouble( m_DbSIR3S.Reader[ "Gewicht" ] );
               string Knoten1  = m_DbSIR3S.Reader[ "ENum Knoten von" ].ToString();
               string Knoten2  = m_DbSIR3S.Reader[ "ENum Knoten nach"].ToString();

			if ( !m_KnotenMap.ContainsKey( Knoten1 ) )
			{
				m_KnotenMap[ Knoten1 ] = new SYVELIO.Dijkstra.Knoten( Knoten1.ToString() );
			}

			if ( !m_KnotenMap.ContainsKey( Knoten2 ) )
			{
				m_KnotenMap[ Knoten2 ] = new SYVELIO.Dijkstra.Knoten( Knoten2.ToString() );
			}

			// The cost is length divided by Gewicht, so a higher weight makes an edge cheaper: 100
			// m with Gewicht 2 costs 50.
			Laenge		/= Gewicht;
			// Both directions are recorded even for one-way edges; only the Kante objects decide
			// which direction Dijkstra may use. The negative entry tells PfadRechnen to reverse
			// the stored points.
			m_KantenKnotenMap[ Knoten1.ToString() +  ">" + Knoten2.ToString() ] = ENumKante;
			m_KantenKnotenMap[ Knoten2.ToString() +  ">" + Knoten1.ToString() ] = -ENumKante;

			SYVELIO.Dijkstra.Kante Kante  = new SYVELIO.Dijkstra.Kante( new SYVELIO.Dijkstra.Knoten( Knoten1.ToString() ), new SYVELIO.Dijkstra.Knoten( Knoten2.ToString() ), Laenge, ENumKante.ToString() );
			m_KantenListe.Add( Kante );

			// Any einbahnig value containing ja, in any letter case, makes the edge one-way. Every
			// other value adds the reverse direction as a second Kante with the same name.
			if ( !Regex.IsMatch( m_DbSIR3S.Reader[ "einbahnig" ].ToString(), "ja", RegexOptions.IgnoreCase ) )
			{
				Kante  = new SYVELIO.Dijkstra.Kante( new SYVELIO.Dijkstra.Knoten( Knoten2.ToString() ), new SYVELIO.Dijkstra.Knoten( Knoten1.ToString() ), Laenge, ENumKante.ToString() );
				m_KantenListe.Add( Kante );
			}

		}

		m_DbSIR3S.Reader.Close();

		return true;
	}

	/// <summary>
	/// Adds the listed Betriebsfläche edges of the current network to the graph, in the same way as
	/// KantenNichtInBetriebsflaecheLesen. An empty or null list returns true without querying,
	/// which keeps the IN clause from becoming empty.
	/// </summary>
	bool KantenInBetriebsflaecheLesen( List<int> KantenENumListeEin )
	{
		if ( KantenENumListeEin == null || KantenENumListeEin.Count == 0 )
			return true;

		// The edge numbers are integers, so joining them into the IN list needs no quoting, and
		// duplicate numbers do no harm there.
		StringBuilder SBKantenNum	= new StringBuilder();

		foreach ( int ENumKante in KantenENumListeEin )
		{
			if ( SBKantenNum.Length > 0 )
				SBKantenNum.Append( "," );
			SBKantenNum.Append(  ENumKante.ToString() );
		}

		string	Anweisung = String.Format(@"
SELECT 
 * 
FROM 
 [Navigation > Verwaltung > Kanten]
WHERE 
 Netz = '{0}'
 AND [gesperrt] = 'nein'
 AND [in Betriebsfläche] = 'ja'
 AND [ENum Kante] IN ( {1} )", m_KantenNetz, SBKantenNum.ToString() );
		if (!m_DbSIR3S.SQLAbfrage( Anweisung ))
		{
			AusStatus	= m_DbSIR3S.AusStatus;
			return false;
		}

		while( m_DbSIR3S.Reader.Read() )
		{
			int ENumKante	= Convert.ToInt32( m_DbSIR3S.Reader[ "ENum Kante" ] );
			double Laenge	= Convert.ToDouble( m_DbSIR3S.Reader[ "Länge" ] );
			double Gewicht	= Convert.ToDouble( m_DbSIR3S.Reader[ "Gewicht" ] );
              string Knoten1  = m_DbSIR3S.Reader[ "ENum Knoten von" ].ToString();
              string Knoten2  = m_DbSIR3S.Reader[ "ENum Knoten nach"].ToString();

			if ( !m_KnotenMap.ContainsKey( Knoten1 ) )
			{
				m_KnotenMap[ Knoten1 ] = new SYVELIO.Dijkstra.Knoten( Knoten1.ToString() );
			}

			if ( !m_KnotenMap.ContainsKey( Knoten2 ) )
			{
				m_KnotenMap[ Knoten2 ] = new SYVELIO.Dijkstra.Knoten( Knoten2.ToString() );
			}

			Laenge		/= Gewicht;
			m_KantenKnotenMap[ Knoten1.ToString() +  ">" + Knoten2.ToString() ] = ENumKante;
			m_KantenKnotenMap[ Knoten2.ToString() +  ">" + Knoten1.ToString() ] = -ENumKante;

			SYVELIO.Dijkstra.Kante Kante  = new SYVELIO.Dijkstra.Kante( new SYVELIO.Dijkstra.Knoten( Knoten1.ToString() ), new SYVELIO.Dijkstra.Knoten( Knoten2.ToString() ), Laenge, ENumKante.ToString() );
			m_KantenListe.Add( Kante );

		
			if ( !Regex.IsMatch( m_DbSIR3S.Reader[ "einbahnig" ].ToString(), "ja", RegexOptions.IgnoreCase ) )
			{
				Kante  = new SYVELIO.Dijkstra.Kante( new SYVELIO.Dijkstra.Knoten( Knoten2.ToString() ), new SYVELIO.Dijkstra.Knoten( Knoten1.ToString() ), Laenge, ENumKante.ToString() );
				m_KantenListe.Add( Kante );
			}
		}

		m_DbSIR3S.Reader.Close();

		return true;
	}

	/// <summary>
	/// Runs Dijkstra between two node numbers and rebuilds the path's coordinates from the edge
	/// geometries. It then repeats the walk, keeping only the start or the destination
	/// Betriebsfläche edges, to produce the two partial outputs. Returns false when either node is
	/// unknown, no path of at least two nodes exists, or the geometry query fails.
	/// </summary>
	bool PfadRechnen( SYVELIO.Dijkstra oDijkstraEin, string KnotenVonEin, string KnotenNachEin, out PfadInfo PfadGesamtAus, out PfadInfo PfadBetriebsflaecheVonAus, out PfadInfo PfadBetriebsflaecheNachAus )
	{
		PfadGesamtAus				= new PfadInfo();
		PfadBetriebsflaecheVonAus		= new PfadInfo();
		PfadBetriebsflaecheNachAus	= new PfadInfo();
		if ( !m_KnotenMap.ContainsKey( KnotenVonEin ) || !m_KnotenMap.ContainsKey( KnotenNachEin ) )
		{
			return false;
		}

		List<SYVELIO.Dijkstra.Knoten> bpKnotenListe = oDijkstraEin.PfadZuKnotenErmitteln( m_KnotenMap[ KnotenVonEin ], m_KnotenMap[ KnotenNachEin ] );
		// A single node or an empty list means there is no connection, and the outputs stay as
		// empty PfadInfo objects.
		if ( bpKnotenListe.Count < 2 )
		{
			return false;
		}

		/* Knotenliste zusammenbauen */
		StringBuilder SBKnotenListe	= new System.Text.StringBuilder();

		foreach ( SYVELIO.Dijkstra.Knoten Knoten in bpKnotenListe)
		{
			if ( SBKnotenListe.Length > 0 )
				SBKnotenListe.Append( ",");
			SBKnotenListe.Append( Knoten.Name );
		}

		/* Koordinaten der Kanten an den Knoten des Pfades lesen */
		string	Anweisung = @"
SELECT DISTINCT
 p1.kante_enum,
 k.Länge as kante_len,
 p1.knoten_LfdNr, 
 p1.knoten_enum,
 p1.Rechtswert,
 p1.hochwert

FROM 
 [Navigation > Verwaltung > Kanten > Punkte] p1,
 [Navigation > Verwaltung > Kanten > Punkte] p2,
 [Navigation > Verwaltung > Kanten] k


WHERE
 k.Netz = '@kantennetz'
 AND k.[ENum Kante] = p1.kante_enum
 AND p1.kante_enum = p2.kante_enum
 and p2.KNOTEN_ENUM IN
 (
   :knoten_enum
 )
 
ORDER BY
 1, 2";

         // The node list is inserted as text. The query returns every point of each edge that has
         // at least one point on a path node, which covers the path edges.
         Anweisung  = Anweisung.Replace("@kantennetz", m_KantenNetz).Replace(":knoten_enum", SBKnotenListe.ToString());

		Dictionary<int,List<Komplex>>	KantenKoordinaten = new Dictionary< int, List< Komplex > >();

		if (!m_DbSIR3S.SQLAbfrage( Anweisung ))
		{
			AusStatus	= m_DbSIR3S.AusStatus;
			return false;
		}

		int ENumKante = -1;
		List<Komplex> Koordinaten = new List<Komplex>();

		while( m_DbSIR3S.Reader.Read() )
		{
			int KanteNum		= Convert.ToInt32( m_DbSIR3S.Reader[ "kante_enum" ] );
			double KanteLen	= Convert.ToDouble( m_DbSIR3S.Reader[ "kante_len" ] );

			// Rows arrive grouped by edge number because of the ORDER BY, so a change of number
			// starts the next list; without that ordering one edge could be split across several
			// lists.
			if ( KanteNum != ENumKante )
			{
				Koordinaten	= new List<Komplex>();	
				KantenKoordinaten[ KanteNum ]	= Koordinaten;
				ENumKante	= KanteNum;
			}

			double X	= Convert.ToDouble( m_DbSIR3S.Reader[ "Rechtswert" ] );
			double Y	= Convert.ToDouble( m_DbSIR3S.Reader[ "Hochwert" ] );
			Koordinaten.Add( new Komplex( X, Y ) );
		}
		m_DbSIR3S.Reader.Close();

		/* Für neue Kanten die Geometrien hinzufügen */
		foreach ( KeyValuePair<int, List<Komplex>> Kvp in m_KantenNeuGeometrieMap )
		{   
               // Synthetic edges from StandpunktSetzen have no rows in the points table, so their
               // geometry comes from this map.
               KantenKoordinaten[ Kvp.Key] = Kvp.Value;
		}

		/* gesamten Pfad */
		int iKVon	= 0;
		List<Komplex> KomplexListe = new List<Komplex>();

		for ( int i = 0; i < bpKnotenListe.Count; i ++ )
		{
			int iKNachAlt	= Convert.ToInt32( bpKnotenListe[ i ].Name );
			string sNachNum	= iKNachAlt.ToString();

			if ( i > 0 )
			{
				// The lookup uses the node pair of each path step, so every edge Dijkstra can use
				// needs a matching m_KantenKnotenMap entry, or the indexer throws.
				int iENumKante		= m_KantenKnotenMap[ iKVon.ToString() + ">" + sNachNum ];
				Koordinaten			= KantenKoordinaten[ Math.Abs( iENumKante ) ];

				// A negative number means the path runs against the stored point order. A copy is
				// reversed so the cached list stays unchanged for later steps. Adjacent edges
				// repeat their shared end point, and PfadInfoRechnen writes it only once.
				if ( iENumKante < 0 )
				{
					/* Richtigstellungnen bei einbahnigen Ablösungskanten */
					List<Komplex> bpInvertList = new List<Komplex>();
					bpInvertList.AddRange( Koordinaten );
					bpInvertList.Reverse();
					KomplexListe.AddRange( bpInvertList );
				}
				else
				{
					KomplexListe.AddRange( Koordinaten );
				}
			}
			iKVon	= iKNachAlt;
		}
		PfadInfoRechnen( KomplexListe, PfadGesamtAus );


		/* wenn gewünscht, Pfad in der Betriebsfläche von Start */
		if ( m_KantenInBetriebsflaecheVon.Count > 0 )
		{
			// Same walk as above, but only edges listed in m_KantenInBetriebsflaecheVon contribute
			// points, giving the part of the route inside the start area.
			iKVon	= 0;
			KomplexListe.Clear();
			for ( int i = 0; i < bpKnotenListe.Count; i ++ )
			{
				int iKNachAlt	= Convert.ToInt32( bpKnotenListe[ i ].Name );
				string sNachNum	= iKNachAlt.ToString();

				if ( i > 0 )
				{
					int iENumKante	= m_KantenKnotenMap[ iKVon.ToString() + ">" + sNachNum ];
					Koordinaten		= KantenKoordinaten[ Math.Abs( iENumKante ) ];
					if ( m_KantenInBetriebsflaecheVon.IndexOf( Math.Abs( iENumKante ) ) >= 0 )
					{
						Koordinaten = KantenKoordinaten[ Math.Abs( iENumKante ) ];
						if ( iENumKante < 0 )
						{

							List<Komplex> bpInvertList = new List<Komplex>();
							bpInvertList.AddRange( Koordinaten );
							bpInvertList.Reverse();
							KomplexListe.AddRange( bpInvertList );
						}
						else
						{
							KomplexListe.AddRange( Koordinaten );
						}
					}
				}
				iKVon	= iKNachAlt;
			}
			PfadInfoRechnen( KomplexListe, PfadBetriebsflaecheVonAus );
		}

		/* wenn gewünscht, Pfad in der Betriebsfläche von Ziel */
		if ( m_KantenInBetriebsflaecheNach.Count > 0 )
		{
			// Same filtered walk, keeping the edges of the destination area.
			iKVon	= 0;
			KomplexListe.Clear();
			for ( int i = 0; i < bpKnotenListe.Count; i ++ )
			{
				int iKNachAlt	= Convert.ToInt32( bpKnotenListe[ i ].Name );
				string sNachNum	= iKNachAlt.ToString();

				if ( i > 0 )
				{
					int iENumKante	= m_KantenKnotenMap[ iKVon.ToString() + ">" + sNachNum ];
					Koordinaten		= KantenKoordinaten[ Math.Abs( iENumKante ) ];
					if ( m_KantenInBetriebsflaecheNach.IndexOf( Math.Abs( iENumKante ) ) >= 0 )
					{
						if ( iENumKante < 0 )
						{

							List<Komplex> bpInvertList = new List<Komplex>();
							bpInvertList.AddRange( Koordinaten );
							bpInvertList.Reverse();
							KomplexListe.AddRange( bpInvertList );
						}
						else
						{
							KomplexListe.AddRange( Koordinaten );
						}
					}
				}
				iKVon	= iKNachAlt;
			}
			PfadInfoRechnen( KomplexListe, PfadBetriebsflaecheNachAus );
		}

		return true;
	}

	/// <summary>
	/// Measures the point list, derives walking and driving times, and renders WKT and _pline
	/// script text. The length is summed over consecutive raw points in database coordinates,
	/// before any transform. An empty list gives length 0 and LINESTRING().
	/// </summary>
	bool PfadInfoRechnen( List<Komplex> PunktListeEin, PfadInfo PfadInfoEin )
	{
		PfadInfoEin.Laenge	= 0.0;
		Komplex bpVon		= new Komplex();
		for ( int i = 0; i < PunktListeEin.Count; i ++ )
		{
			Komplex bpNach = PunktListeEin[ i ];
			if ( i > 0 )
				PfadInfoEin.Laenge += Komplex.Abs( bpNach - bpVon );
			bpVon	= bpNach;
		}
		/* Gehgeschwindigkeit 5km/h = 5000m/h = 5000m/60min = 83,33m/Minute = 0,012 Minute/m */
		PfadInfoEin.GehzeitInMinuten = 0.012 * PfadInfoEin.Laenge;

		/* Fahrgeschwindigkeit ca 30 km/h    = 30000/60/60    =     8,33 m/s */
		/*                     ca 18 km/h    = 18000/60/60    =     5,00 m/s */
		PfadInfoEin.FahrzeitInMinuten  = 0.00333 * PfadInfoEin.Laenge;

		// Worked example for the factors above: 1000 m give 12 minutes of walking and 3.33 minutes
		// of driving, the latter about 18 km/h.
		PfadInfoEin.PunktListe = new List<Komplex>();
		Komplex ZTrans	= new Komplex();
		StringBuilder	WKT			= new StringBuilder();
		// The sentinel lies far outside any expected coordinate, so the first point is never
		// skipped. Equal consecutive points, such as the shared end point of two edges, are
		// written once.
		Komplex ZLetzterPunkt = new Komplex( -9.9999999E+7, -9.99999999E+8 );
		foreach ( Komplex Punkt in PunktListeEin )
		{
               if ( Punkt != ZLetzterPunkt )
               {
				if ( WKT.Length > 0 )
					WKT.Append( ", " );
				ZTrans = Punkt;
				// Forward transform into the output system; without m_fgTrans the database
				// coordinates pass through unchanged.
				if ( m_fgTrans )
				    ZTrans	= ( Punkt - m_TransPara.WS ) * m_TransPara.O + m_TransPara.ZS;
				// Written with one decimal and a period as decimal separator, whatever the machine
				// culture.
				WKT.Append(  string.Format( "{0:0.0} {1:0.0}", ZTrans.X, ZTrans.Y ).Replace(',','.') );
				PfadInfoEin.PunktListe.Add( ZTrans );
				ZLetzterPunkt = Punkt;
               }
		}
		PfadInfoEin.WKT	= "LINESTRING(" + WKT.ToString() + ")";

		StringBuilder	PLineScr	= new StringBuilder();
		ZLetzterPunkt = new Komplex( -9.9999999E+7, -9.99999999E+8 );
		foreach ( Komplex Punkt in PunktListeEin )
		{
               if ( Punkt != ZLetzterPunkt )
               {
				ZTrans	= Punkt;
				// A # placeholder is written first, so a culture comma inside the numbers can
				// become a period before the # turns into the comma between x and y. Example: 12.5
				// and 7.25 under a comma culture give 12.50,7.25.
				PLineScr.Append(  string.Format( "{0:0.00}#{1:0.00}\n", ZTrans.X, ZTrans.Y ).Replace(',','.').Replace('#', ',') );
				ZLetzterPunkt = Punkt;
               }
		}
		// Wraps the point lines in a _pline line at the start and a trailing blank line.
		PfadInfoEin.PLineScr	= "_pline\n" + PLineScr.ToString() + "\n";

		return true;
	}

	/// <summary>
	/// Finds the edge closest to a coordinate text without changing the graph, and returns the
	/// point in database coordinates together with the edge info. Ausfuehren uses it to test
	/// whether start and destination fall on the same edge. Returns false, without setting
	/// AusStatus, when no edge box overlaps the search square.
	/// </summary>
	bool NächsteKanteSuchen( string KnotenKooEin, out Komplex ZStandpunkt, out KantenUmkreisInfo KantenInfoAus )
	{
		KantenInfoAus	= null;
		ZStandpunkt	= new Komplex();

		if ( EinStandpunktSuchradius <= 0 )
		{
			AusStatus	= "Suchradius nicht definiert";
			return false;
		}

		string[] Komponenten	= KnotenKooEin.Split( ' ' );
		if ( Komponenten.Count() != 3 ) 
		{
			AusStatus	= "Koordinate nicht korrekt übergeben!";
			return false;
		}

		System.Globalization.NumberFormatInfo NumCL	= new System.Globalization.NumberFormatInfo();
		double Xmin, Xmax;
		double Ymin, Ymax;

		{
			System.Globalization.NumberFormatInfo NumFormatInfo	= new System.Globalization.NumberFormatInfo();
			double X	= Convert.ToDouble( Komponenten[ 1 ], NumFormatInfo );
			double Y	= Convert.ToDouble( Komponenten[ 2 ], NumFormatInfo );
			ZStandpunkt	= new Komplex( X, Y );

			/* wenn Koordinate nicht im Werkskoordinatensystem angegeben ist, muß zunächst in das KKS gerechnet werden, in dem alle Eingaben hinterlegt sind */
               if ( !Regex.IsMatch( Komponenten[ 0 ], @"^KoordinateWerk",RegexOptions.IgnoreCase) )
               {
                    Komplex ZWerk = new Komplex( X, Y );
                    double b	= Komplex.Abs( m_TransPara.O );
                    double phi	= Komplex.Arg( m_TransPara.O );
                    Komplex O	= Komplex.Polar( 1/b, -phi );
                    ZStandpunkt	= ( ZWerk - m_TransPara.ZS ) * O + m_TransPara.WS;
               }

			// Search square example: radius 50 around (1000, 2000) gives X 950 to 1050 and Y 1950
			// to 2050.
			Xmin	= ZStandpunkt.X - EinStandpunktSuchradius;
			Xmax	= ZStandpunkt.X + EinStandpunktSuchradius;

			Ymin	= ZStandpunkt.Y - EinStandpunktSuchradius;
			Ymax	= ZStandpunkt.Y + EinStandpunktSuchradius;
		}

		/* Alle Kanten aus den BB */
		string	Anweisung = String.Format(@"
SELECT
 ka.[ENum Kante] as kante_enum,
 ka.einbahnig,
 ka.[in Betriebsfläche] as InBetriebsfläche,
 ka.Gewicht,
 
 ka.[ENum Knoten von] as KnotenVonENum,
 kv.rechtswert as KnotenVonX,
 kv.hochwert as KnotenVonY,

 ka.[ENum Knoten nach] as KnotenNachENum,
 kn.rechtswert as KnotenNachX,
 kn.hochwert as KnotenNachY

FROM 
 [Navigation > Verwaltung > Kanten] ka
  LEFT JOIN [Navigation > Verwaltung > Kanten > Punkte] kv
   ON kv.[KANTE_ENUM] = ka.[ENum Kante] 
    AND kv.[KNOTEN_ENUM] = ka.[ENum Knoten von]
  
  LEFT JOIN [Navigation > Verwaltung > Kanten > Punkte] kn
   ON kn.[KANTE_ENUM] = ka.[ENum Kante] 
    AND kn.[KNOTEN_ENUM] = ka.[ENum Knoten nach]
WHERE
ka.Netz = '{0}'
AND ka.gesperrt = 'nein'
AND ka.XMIN <= {1}
AND ka.XMAX >= {2}
AND ka.YMIN <= {3}
AND ka.YMAX >= {4}",m_KantenNetz,Xmax.ToString(NumCL),Xmin.ToString(NumCL),Ymax.ToString(NumCL),Ymin.ToString(NumCL));
		// Edges are preselected when their stored bounding box overlaps the search square; the
		// exact distance is computed afterwards from the geometry.
		if (!m_DbSIR3S.SQLAbfrage( Anweisung ))
		{
			AusStatus	= m_DbSIR3S.AusStatus;
			return false;
		}

		List< KantenUmkreisInfo > KantenInfoListe = new List<KantenUmkreisInfo>();
		/* Einlesen der Kanten aus dem BB */
		while( m_DbSIR3S.Reader.Read() )
		{
			KantenUmkreisInfo KInfo	= new KantenUmkreisInfo();
			KInfo.ENumKante			= Convert.ToInt32( m_DbSIR3S.Reader[ "kante_enum" ] );
			KInfo.einbahnig			= m_DbSIR3S.Reader[ "einbahnig" ].ToString() == "ja" ? true : false;
			KInfo.InBetriebsflaeche	= m_DbSIR3S.Reader[ "InBetriebsfläche" ].ToString() == "ja" ? true : false;
			KInfo.Gewicht			= Convert.ToDouble( m_DbSIR3S.Reader[ "Gewicht" ] );
			KInfo.KnotenVonENum		= Convert.ToInt32( m_DbSIR3S.Reader[ "KnotenVonENum" ] );
			KInfo.ZKnotenVon		= new Komplex( Convert.ToDouble( m_DbSIR3S.Reader[ "KnotenVonX" ] ), Convert.ToDouble( m_DbSIR3S.Reader[ "KnotenVonY" ] ) );
			KInfo.KnotenNachENum	= Convert.ToInt32( m_DbSIR3S.Reader[ "KnotenNachENum" ] );
			KInfo.ZKnotenNach		= new Komplex( Convert.ToDouble( m_DbSIR3S.Reader[ "KnotenNachX" ] ), Convert.ToDouble( m_DbSIR3S.Reader[ "KnotenNachY" ] ) );
			KantenInfoListe.Add( KInfo );
		}
		m_DbSIR3S.Reader.Close();

		if ( KantenInfoListe.Count == 0 )
			return false;

		/* für alle Kanten den Abstand rechnen */
		StringBuilder SBKantenENumListe	= new StringBuilder();
		foreach ( KantenUmkreisInfo KInfo in KantenInfoListe )
		{
			if ( SBKantenENumListe.Length > 0 )
				SBKantenENumListe.Append( "," );
			SBKantenENumListe.Append(  KInfo.ENumKante.ToString() );
		}

		Anweisung = @"
SELECT DISTINCT
 p1.kante_enum,
 p1.knoten_LfdNr, 
 p1.Rechtswert,
 p1.hochwert

FROM 
 [Navigation > Verwaltung > Kanten > Punkte] p1


WHERE
 p1.kante_enum IN
 (
   :kanten_enum
 )
 
ORDER BY
 1, 2";
		Anweisung = Anweisung.Replace(":kanten_enum",SBKantenENumListe.ToString() );

		Dictionary<int,Punktfolge>	Kanten = new Dictionary<int,Punktfolge>();

		if (!m_DbSIR3S.SQLAbfrage( Anweisung ))
		{
			AusStatus	= m_DbSIR3S.AusStatus;
			return false;
		}

		int iENumKante	= -1;
		Punktfolge	Geometrie = new Punktfolge();

		while( m_DbSIR3S.Reader.Read() )
		{
			int JkENum	= Convert.ToInt32( m_DbSIR3S.Reader[ "kante_enum" ] );
			if ( JkENum != iENumKante )
			{
				Geometrie	= new Punktfolge();	
				Kanten[ JkENum ] = Geometrie;
				iENumKante	= JkENum;
			}
			double Rw = Convert.ToDouble( m_DbSIR3S.Reader[ "Rechtswert" ] );
			double Hw = Convert.ToDouble( m_DbSIR3S.Reader[ "Hochwert" ] );

			
			Geometrie.Hinzu( new Komplex( Rw, Hw ) );
		}
		m_DbSIR3S.Reader.Close();

		/* minimalen Abstand berechnen */
		foreach( KantenUmkreisInfo KInfo in KantenInfoListe )
		{
			// MinimalerAbstand writes the distance, the nearest point and the inside flag straight
			// into the info object.
			if ( Kanten.ContainsKey( KInfo.ENumKante ) )
			{
				Geometrie =  Kanten[ KInfo.ENumKante ];
				Geometrie.MinimalerAbstand( ZStandpunkt, out KInfo.Abstand, out KInfo.ZNaechsterKantenPunkt, out KInfo.NaechsterKantenPunktInKante );
			}
		}

		/* sortieren */
		var KantenOrdered = KantenInfoListe.OrderBy( k => k.Abstand ).ToList();

		/* wenn mehr als eine Kante in Frage kommt, sind die möglicherweise asymetrisch aufgebaut:
		   hier wird die nächstliegennde hergenommen */
		if (  KantenOrdered.Count > 0  )
		{
			// Only the closest edge is returned; unlike StandpunktSetzen, this method does not
			// compare its distance with the radius.
			KantenInfoAus = KantenOrdered[ 0 ];
			return true;
		}

		return false;
	}

	/// <summary>
	/// Snaps a coordinate text onto the network and returns the node number to route from or to. If
	/// the nearest point lies at an edge end, the nearer existing end node is returned. Otherwise a
	/// new node is created on the edge, and the edge is split into two new edges with their own
	/// numbers and geometry, while the original edge stays in the graph. For a Betriebsfläche edge,
	/// the end nodes are also recorded as flood-fill seeds for the start or the destination.
	/// </summary>
	bool StandpunktSetzen( eKnotenTyp KnotenTypEin, string KnotenKooEin, out int StandpunktENumAus )
	{
		StandpunktENumAus		= -1;
		if ( EinStandpunktSuchradius <= 0 )
		{
			AusStatus	= "Suchradius nicht definiert";
			return false;
		}

		string[] Komponenten	= KnotenKooEin.Split( ' ' );
		if ( Komponenten.Count() != 3 ) 
		{
			AusStatus	= "Koordinate nicht korrekt übergeben!";
			return false;
		}
		
          Komplex ZStandpunkt;

		System.Globalization.NumberFormatInfo NumCL	= new System.Globalization.NumberFormatInfo();
		double Xmin, Xmax;
		double Ymin, Ymax;
		{
			System.Globalization.NumberFormatInfo NumFormatInfo	= new System.Globalization.NumberFormatInfo();
			double X	= Convert.ToDouble( Komponenten[ 1 ], NumFormatInfo );
			double Y	= Convert.ToDouble( Komponenten[ 2 ], NumFormatInfo );
			ZStandpunkt	= new Komplex( X, Y );

			/* wenn Koordinate nicht im Werkskoordinatensystem angegeben ist, muß zunächst in das KKS gerechnet werden, in dem alle Eingaben hinterlegt sind */
			if ( !Regex.IsMatch( Komponenten[ 0 ], @"^KoordinateWerk",RegexOptions.IgnoreCase) )
			{
				Komplex ZWerk	= new Komplex( X, Y );
				double b		= Komplex.Abs( m_TransPara.O );
				double phi		= Komplex.Arg( m_TransPara.O );
				Komplex O		= Komplex.Polar( 1/b, -phi );
				ZStandpunkt	= ( ZWerk - m_TransPara.ZS ) * O + m_TransPara.WS;
			}

			Xmin	= ZStandpunkt.X - EinStandpunktSuchradius;
			Xmax	= ZStandpunkt.X + EinStandpunktSuchradius;

			Ymin	= ZStandpunkt.Y - EinStandpunktSuchradius;
			Ymax	= ZStandpunkt.Y + EinStandpunktSuchradius;
		}

		/* Alle Kanten aus den BB */
		string	Anweisung = String.Format(@"
SELECT
 ka.[ENum Kante] as kante_enum,
 ka.einbahnig,
 ka.[in Betriebsfläche] as InBetriebsfläche,
 ka.Gewicht,
 
 ka.[ENum Knoten von] as KnotenVonENum,
 kv.rechtswert as KnotenVonX,
 kv.hochwert as KnotenVonY,

 ka.[ENum Knoten nach] as KnotenNachENum,
 kn.rechtswert as KnotenNachX,
 kn.hochwert as KnotenNachY

FROM 
 [Navigation > Verwaltung > Kanten] ka
  LEFT JOIN [Navigation > Verwaltung > Kanten > Punkte] kv
   ON kv.[KANTE_ENUM] = ka.[ENum Kante] 
    AND kv.[KNOTEN_ENUM] = ka.[ENum Knoten von]
  
  LEFT JOIN [Navigation > Verwaltung > Kanten > Punkte] kn
   ON kn.[KANTE_ENUM] = ka.[ENum Kante] 
    AND kn.[KNOTEN_ENUM] = ka.[ENum Knoten nach]
WHERE
ka.Netz = '{0}'
AND ka.gesperrt = 'nein'
AND ka.XMIN <= {1}
AND ka.XMAX >= {2}
AND ka.YMIN <= {3}
AND ka.YMAX >= {4}", m_KantenNetz, Xmax.ToString(NumCL),Xmin.ToString(NumCL),Ymax.ToString(NumCL),Ymin.ToString(NumCL) );
		if (!m_DbSIR3S.SQLAbfrage( Anweisung ))
		{
			AusStatus	= m_DbSIR3S.AusStatus;
			return false;
		}

		List< KantenUmkreisInfo > KantenInfoListe = new List<KantenUmkreisInfo>();
		/* Einlesen der Kanten aus dem BB */
		while( m_DbSIR3S.Reader.Read() )
		{
			KantenUmkreisInfo KInfo	= new KantenUmkreisInfo();
			KInfo.ENumKante			= Convert.ToInt32( m_DbSIR3S.Reader[ "kante_enum" ] );
			KInfo.einbahnig			= m_DbSIR3S.Reader[ "einbahnig" ].ToString() == "ja" ? true : false;
			KInfo.InBetriebsflaeche	= m_DbSIR3S.Reader[ "InBetriebsfläche" ].ToString() == "ja" ? true : false;
			KInfo.Gewicht			= Convert.ToDouble( m_DbSIR3S.Reader[ "Gewicht" ] );
			KInfo.KnotenVonENum		= Convert.ToInt32( m_DbSIR3S.Reader[ "KnotenVonENum" ] );
			KInfo.ZKnotenVon		= new Komplex( Convert.ToDouble( m_DbSIR3S.Reader[ "KnotenVonX" ] ), Convert.ToDouble( m_DbSIR3S.Reader[ "KnotenVonY" ] ) );
			KInfo.KnotenNachENum	= Convert.ToInt32( m_DbSIR3S.Reader[ "KnotenNachENum" ] );
			KInfo.ZKnotenNach		= new Komplex( Convert.ToDouble( m_DbSIR3S.Reader[ "KnotenNachX" ] ), Convert.ToDouble( m_DbSIR3S.Reader[ "KnotenNachY" ] ) );
			KantenInfoListe.Add( KInfo );
		}
		m_DbSIR3S.Reader.Close();

		// Unlike NächsteKanteSuchen, this failure sets AusStatus and names the radius.
		if ( KantenInfoListe.Count == 0 )
		{
			AusStatus	= string.Format( "kann keine Kante zu aktuellem Standpunkt im Umkreis von {0:0.0} m finden", EinStandpunktSuchradius );
			return false;
		}

		/* für alle Kanten den Abstand rechnen */
		StringBuilder SBKantenENumListe	= new StringBuilder();
		foreach ( KantenUmkreisInfo KInfo in KantenInfoListe )
		{
			if ( SBKantenENumListe.Length > 0 )
				SBKantenENumListe.Append( "," );
			SBKantenENumListe.Append(  KInfo.ENumKante.ToString() );
		}

		Anweisung = @"
SELECT DISTINCT
 p1.kante_enum,
 p1.knoten_LfdNr, 
 p1.Rechtswert,
 p1.hochwert

FROM 
 [Navigation > Verwaltung > Kanten > Punkte] p1


WHERE
 p1.kante_enum IN
 (
   :kanten_enum
 )
 
ORDER BY
 1, 2";
		Anweisung = Anweisung.Replace(":kanten_enum",SBKantenENumListe.ToString() );

		Dictionary<int,Punktfolge>	Kanten = new Dictionary<int,Punktfolge>();

		if (!m_DbSIR3S.SQLAbfrage( Anweisung ))
		{
			AusStatus	= m_DbSIR3S.AusStatus;
			return false;
		}

		int iENumKante	= -1;
		Punktfolge	Geometrie = new Punktfolge();

		while( m_DbSIR3S.Reader.Read() )
		{
			int JkENum	= Convert.ToInt32( m_DbSIR3S.Reader[ "kante_enum" ] );
			if ( JkENum != iENumKante )
			{
				Geometrie	= new Punktfolge();	
				Kanten[ JkENum ] = Geometrie;
				iENumKante	= JkENum;
			}
			double Rw = Convert.ToDouble( m_DbSIR3S.Reader[ "Rechtswert" ] );
			double Hw = Convert.ToDouble( m_DbSIR3S.Reader[ "Hochwert" ] );

			
			Geometrie.Hinzu( new Komplex( Rw, Hw ) );
		}
		m_DbSIR3S.Reader.Close();

		/* minimalen Abstand berechnen */
		foreach( KantenUmkreisInfo KInfo in KantenInfoListe )
		{
			if ( Kanten.ContainsKey( KInfo.ENumKante ) )
			{
				Geometrie =  Kanten[ KInfo.ENumKante ];
				Geometrie.MinimalerAbstand( ZStandpunkt, out KInfo.Abstand, out KInfo.ZNaechsterKantenPunkt, out KInfo.NaechsterKantenPunktInKante );
			}
		}

		/* sortieren */
		IOrderedEnumerable <KantenUmkreisInfo> KantenOrdered = KantenInfoListe.OrderBy( k => k.Abstand );

		/* wenn mehr als eine Kante in Frage kommt, sind die möglicherweise asymetrisch aufgebaut:
		   hier wird die nächstliegennde hergenommen */
		int largestValue	= 1;
		// The list cannot be empty at this point, so the loop runs once and handles only the
		// closest edge.
		if ( KantenOrdered.Count() < 1 )
			largestValue	= KantenOrdered.Count();
		for ( int i = 0; i < largestValue; i ++ )
		{
			KantenUmkreisInfo KInfo = KantenOrdered.ToList()[ 0 ];
			// If even the closest edge lies beyond the radius, nothing is created and the method
			// returns true with StandpunktENumAus still -1.
			if ( KInfo.Abstand <= EinStandpunktSuchradius )
			{
				// Example: a nearest point at (0, 3) with end nodes at (0, 0) and (0, 10) selects
				// the von node.
				if ( !KInfo.NaechsterKantenPunktInKante )
				{
                         if ( Komplex.Abs( KInfo.ZNaechsterKantenPunkt - KInfo.ZKnotenVon ) < Komplex.Abs( KInfo.ZNaechsterKantenPunkt - KInfo.ZKnotenNach ) )
						StandpunktENumAus = KInfo.KnotenVonENum;
					else
						StandpunktENumAus = KInfo.KnotenNachENum;
				}
				else
				{
					// Numbers are drawn by pre-increment: with m_ENumNext at 501, the node gets
					// 502 and the two new edges get 503 and 504.
					StandpunktENumAus = ++m_ENumNext;
					m_KnotenMap[ StandpunktENumAus.ToString() ] = new SYVELIO.Dijkstra.Knoten( StandpunktENumAus.ToString() );

					/* mit der Länge holen, denn später kommt dann der Abstand dazu! */
					double ST1 = 0.0;
					{
						double Abstand = 0.0;
						Geometrie	= Kanten[ KInfo.ENumKante ];
						// ST1 is the station of the nearest point along the edge; it splits the
						// geometry points into the parts before and after that point.
						Geometrie.Station( KInfo.ZNaechsterKantenPunkt, out ST1, out Abstand );
					}

					int ENumKante = ++m_ENumNext;

					// First part, from the new node to the nach node. Its points start with the
					// nearest point, so the map entry is positive.
					m_KantenKnotenMap[ StandpunktENumAus.ToString() + ">" + KInfo.KnotenNachENum.ToString() ] = ENumKante;
					List<Komplex>	ListNeu2 = new List<Komplex>();
					m_KantenNeuGeometrieMap[ ENumKante ]					= ListNeu2;
                         ListNeu2.Add( KInfo.ZNaechsterKantenPunkt );
					double St, Ds;
					// Points whose station cannot be computed are skipped. A point exactly at ST1
					// belongs to neither part, because the nearest point itself is added
					// explicitly.
					foreach ( Komplex Koo in Geometrie.m_PunktFeld )
					{
						St = Ds = -1;
						if ( !Geometrie.Station( Koo, out St, out Ds ) ) continue;
						if ( St <= ST1 ) continue;
						ListNeu2.Add( Koo );
					}

					SYVELIO.Punktfolge bpPunktfolge = new Punktfolge();
					bpPunktfolge.Hinzu( ListNeu2 );
					// The cost is the part's length divided by the original edge's Gewicht,
					// matching how whole edges are weighted.
					double L				= bpPunktfolge.Laenge() / KInfo.Gewicht;
					SYVELIO.Dijkstra.Kante Kante  = new SYVELIO.Dijkstra.Kante( new SYVELIO.Dijkstra.Knoten( StandpunktENumAus.ToString() ), new SYVELIO.Dijkstra.Knoten(  KInfo.KnotenNachENum.ToString()      ), L, ENumKante.ToString() );
					m_KantenListe.Add( Kante );
					// A two-way edge also gets the reverse direction, with a negative map entry so
					// PfadRechnen reverses these points.
					if ( !KInfo.einbahnig )
					{
						m_KantenKnotenMap[  KInfo.KnotenNachENum.ToString() +  ">" + StandpunktENumAus.ToString() ] = -ENumKante;
						Kante  = new SYVELIO.Dijkstra.Kante( new SYVELIO.Dijkstra.Knoten( KInfo.KnotenNachENum.ToString() ), new SYVELIO.Dijkstra.Knoten( StandpunktENumAus.ToString()      ), L, ENumKante.ToString() );
						m_KantenListe.Add( Kante );
					}
					// Seeds both end nodes of the split edge, so the flood fill finds the
					// Betriebsfläche area the coordinate lies in.
					if ( KInfo.InBetriebsflaeche )
					{
						if ( KnotenTypEin == eKnotenTyp.vonKnoten )
						{
							m_KnotenBetriebsflaecheVon.Add( KInfo.KnotenVonENum );
							m_KnotenBetriebsflaecheVon.Add( KInfo.KnotenNachENum );
						}
						else
						{
							m_KnotenBetriebsflaecheNach.Add( KInfo.KnotenVonENum );
							m_KnotenBetriebsflaecheNach.Add( KInfo.KnotenNachENum );
						}
					}

					// Second part, from the von node to the new node: the points before ST1
					// followed by the nearest point.
					ENumKante = ++m_ENumNext;

					m_KantenKnotenMap[  KInfo.KnotenVonENum.ToString()  +  ">" + StandpunktENumAus.ToString() ] = ENumKante;
					List<Komplex>	ListNeu = new List<Komplex>();
					m_KantenNeuGeometrieMap[ ENumKante ] = ListNeu;
					foreach ( Komplex Koo in Geometrie.m_PunktFeld )
					{
						St = Ds = -1;
						if ( !Geometrie.Station( Koo, out St, out Ds ) ) continue;
						if ( St >= ST1 ) continue;
						ListNeu.Add( Koo );
					}
                         ListNeu.Add( KInfo.ZNaechsterKantenPunkt );
					bpPunktfolge = new Punktfolge();
					bpPunktfolge.Hinzu( ListNeu );
					L				= bpPunktfolge.Laenge() / KInfo.Gewicht;
					Kante  = new SYVELIO.Dijkstra.Kante( new SYVELIO.Dijkstra.Knoten( KInfo.KnotenVonENum.ToString()  ), new SYVELIO.Dijkstra.Knoten( StandpunktENumAus.ToString()               ), L, ENumKante.ToString() );
					m_KantenListe.Add( Kante );
					if ( !KInfo.einbahnig )
					{
						m_KantenKnotenMap[ StandpunktENumAus.ToString() +  ">" + KInfo.KnotenVonENum.ToString()  ] = -ENumKante;
						Kante  = new SYVELIO.Dijkstra.Kante( new SYVELIO.Dijkstra.Knoten( StandpunktENumAus.ToString()               ), new SYVELIO.Dijkstra.Knoten( KInfo.KnotenVonENum.ToString()  ), L, ENumKante.ToString() );
						m_KantenListe.Add( Kante );
					}
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Collects the Betriebsfläche edges connected to the given nodes into the output list. For
	/// each node only the first touching edge is taken; this suffices because the other edges at
	/// that node share the node and the flood fill finds them. The flood fill then keeps asking for
	/// edges that share an end node with a known edge until no new edges appear. Seed edges can
	/// appear twice in the output.
	/// </summary>
	bool KnotenInBetriebsflaeche( HashSet<int> KnotenMapEin, List<int> KantenInBetriebsflaecheAus )
	{
		int ENumKante = 0;
		// Both sets are reset on each call, so the start search and the destination search do not
		// share visited edges.
		m_KantenVerfolgtMap.Clear();
		m_KantenInBetriebsflaecheMap.Clear();

		foreach ( int ENumKnoten in KnotenMapEin )
		{
			try
			{
				m_DBCmdKnotenInBetriebsflaeche.Parameters[ 0 ].Value	= ENumKnoten;
				m_DBCmdKnotenInBetriebsflaeche.Parameters[ 1 ].Value	= ENumKnoten;
				System.Data.SQLite.SQLiteDataReader Reader	= m_DBCmdKnotenInBetriebsflaeche.ExecuteReader();

				if ( Reader.Read() )
				{
					ENumKante	= Convert.ToInt32( Reader[ "ENum Kante" ] );
					KantenInBetriebsflaecheAus.Add( ENumKante );
					Reader.Close();
				}
				else
				{
					Reader.Close();
				}
			}
			catch ( Exception Ausn )
			{
				AusStatus	= Ausn.Message + "\n" + Ausn.StackTrace;
				return false;
			}
		}

		List<int> ENumKantenAus		= null;
          HashSet<int> ZuSuchen		= new HashSet<int>();
		foreach (int enum2 in KantenInBetriebsflaecheAus)
		{
               ZuSuchen.Add( enum2 );
		}

		while( ZuSuchen.Count > 0 )
		{
			// Last on a HashSet picks an arbitrary element; the order of expansion does not change
			// the final set.
			ENumKante = ZuSuchen.Last();
               ZuSuchen.Remove( ENumKante );
			// An edge already expanded returns an empty list, so each edge queries the database at
			// most once, and the loop ends when no unvisited edges remain.
			KanteBetriebsflaecheVerfolgen( ENumKante, out ENumKantenAus );
			foreach ( int ENumKante2 in ENumKantenAus )
			{
				if ( !m_KantenInBetriebsflaecheMap.Contains( ENumKante2 ) )
					m_KantenInBetriebsflaecheMap.Add( ENumKante2 );
				if ( !ZuSuchen.Contains( ENumKante2 ) )
					ZuSuchen.Add( ENumKante2 );
			}
		}

		StringBuilder Von	= new StringBuilder();
		foreach( int ENum in m_KantenInBetriebsflaecheMap )
		{
			KantenInBetriebsflaecheAus.Add( ENum );
			if( Von.Length > 0 )
				Von.Append( "," );
			Von.Append(  ENum.ToString() );
		}

		return true;
	}

	/// <summary>
	/// Returns the Betriebsfläche edges that share an end node with the given edge. An edge already
	/// in m_KantenVerfolgtMap yields an empty list and true.
	/// </summary>
	bool KanteBetriebsflaecheVerfolgen( int ENumKanteEin, out List<int> ENumKantenAus )
	{
		ENumKantenAus	= new List<int>();
		
		if ( m_KantenVerfolgtMap.Contains( ENumKanteEin ) )
			return true;
		// The edge is marked before the query, so it counts as visited even when the query fails.
		m_KantenVerfolgtMap.Add( ENumKanteEin );

		try
		{
			m_DBCmdKantenVerfolgen.Parameters[ 0 ].Value = ENumKanteEin;
			m_DBCmdKantenVerfolgen.Parameters[ 1 ].Value = ENumKanteEin;
			m_DBCmdKantenVerfolgen.Parameters[ 2 ].Value = ENumKanteEin;

			System.Data.SQLite.SQLiteDataReader Reader	= m_DBCmdKantenVerfolgen.ExecuteReader();

			int ENumKante;
			while( Reader.Read() )
			{
				ENumKante	= Convert.ToInt32( Reader[ "ENum Kante" ] );
				ENumKantenAus.Add( ENumKante );
			}
			Reader.Close();
		}
		catch ( Exception Ausn )
		{
			AusStatus	= Ausn.Message + "\n" + Ausn.StackTrace;
			return false;
		}

		return true;
	}

	/// <summary>
	/// Runs Init and loads the result of the given SQL text into AusDataTable; on failure it closes
	/// the database. Init runs in full here, so a coordinate in EinKnotenVon is snapped as a side
	/// effect.
	/// </summary>
	bool DataTableAusgeben( string SQLEin )
	{
		if ( !Init() )
		{
			return false;
		}

		try
		{
			/* SQLDatenquelle einrichten */
			SQLiteDataAdapter Adapter = new SQLiteDataAdapter( SQLEin, m_DbSIR3S.Verbindung );
			DataSet Dataset = new DataSet();
			Adapter.Fill( Dataset, "Navigation" );
			AusDataTable	= Dataset.Tables[ "Navigation" ];
			Adapter.Dispose();
			GC.Collect();
		}
		catch (Exception ausn)
		{
			AusStatus	= ausn.Message + "\n\n" + ausn.StackTrace;
			m_DbSIR3S.Schliessen();
			return false;
		}

		return true;
	}

	/// <summary>
	/// Exceptions from Dispose are swallowed, so closing does not throw, also when called from the
	/// finalizer.
	/// </summary>
	void Schliessen()
	{
		try
		{
			if ( m_DbSIR3S != null )
				m_DbSIR3S.Dispose();
		}
		catch ( Exception Ausn )
		{
		}
	}
	
	public void Dispose()
	{
		Schliessen();
	}

	~Navigation()
	{
		Dispose();
	}

     #endregion private


     #region public

	/// <summary>
	/// Main entry. It loads the graph and finds the Betriebsfläche areas, then handles start and
	/// destination on the same edge directly; otherwise it routes to every destination and keeps
	/// the shortest route. Finally it fills the output properties and smooths the trace. Returns
	/// false with AusStatus set when no destination can be reached.
	/// </summary>
	public bool Ausfuehren()
	{
		
		bool fg;
		// Init replaces a start coordinate by its snapped node; the check for start and
		// destination on the same edge below needs the coordinate itself.
		string KnotenVonEin = EinKnotenVon;

		fg = Init();
		if ( !fg ) return fg;

		fg = KantenNichtInBetriebsflaecheLesen();
		if ( !fg ) return fg;

		/* Start-End Knoten der Kanten suchen, wenn sind angegeben sind */
          if ( m_KnotenBetriebsflaecheVon.Count > 0 )                     // es sind hier immer die BB des Startknotens
          {
               // m_KnotenBetriebsflaecheVon is only filled when Init snapped a start coordinate
               // onto a Betriebsfläche edge.
               fg = KnotenInBetriebsflaeche( m_KnotenBetriebsflaecheVon, m_KantenInBetriebsflaecheVon );              // wenn start Kante und der nächste Knoten müssen in der BB sein, sonst muß nur der Starknoten in der BB sein
                   
          }
          else
          {
               // EinKnotenVon holds a node number here, because Init either replaced a coordinate
               // or cut a list down to its first entry.
               HashSet<int> ENumKnotenListe = new HashSet<int>();
               ENumKnotenListe.Add( Convert.ToInt32( EinKnotenVon ) );
               fg = KnotenInBetriebsflaeche( ENumKnotenListe, m_KantenInBetriebsflaecheVon );
          }
		if ( !fg ) return fg;

		double KostenMin					= 99999999;
		PfadInfo	PfadGesamt				= null;
		PfadInfo	PfadBetriebsflaecheVon	= null;
		PfadInfo	PfadBetriebsflaecheNach	= null;

          HashSet<string> bpKanten = new HashSet<string>();
		// Only the first destination is tested for the same-edge case below.
		string[] oKnotenNach = EinKnotenNach.Split( ',' );

          bool fgUeberspringen = false;
          if ( Regex.IsMatch( KnotenVonEin, @"^Koordinate",RegexOptions.IgnoreCase)
          && Regex.IsMatch( oKnotenNach[ 0 ], @"^Koordinate",RegexOptions.IgnoreCase) )
          {
               KantenUmkreisInfo KInfo1 = null, KInfo2 = null;
               Komplex ZStandpunkt1 = new Komplex(), ZStandpunkt2 = new Komplex();
               bool fgGleich = false;

               fg = NächsteKanteSuchen( KnotenVonEin, out ZStandpunkt1, out KInfo1 );
               if ( fg && KInfo1.NaechsterKantenPunktInKante )
               {
                    fg = NächsteKanteSuchen( oKnotenNach[0], out ZStandpunkt2, out KInfo2 );
                    // Both points must lie inside the same edge; points that snap to an end node
                    // go through normal routing.
                    if ( fg && KInfo2.NaechsterKantenPunktInKante && KInfo1.ENumKante == KInfo2.ENumKante)
                         fgGleich = true;

               }

               if ( fgGleich  )
               {
                    string Anweisung = @"
SELECT DISTINCT
 p1.kante_enum,
 p1.knoten_LfdNr, 
 p1.Rechtswert,
 p1.hochwert

FROM 
 [Navigation > Verwaltung > Kanten > Punkte] p1


WHERE
 p1.kante_enum = :kanten_enum
 
ORDER BY
 1, 2";
                    Anweisung = Anweisung.Replace(":kanten_enum",KInfo1.ENumKante.ToString() );

                    Dictionary<int,Punktfolge>	bpKantenGeometrie = new Dictionary<int,Punktfolge>();

                    fg = m_DbSIR3S.SQLAbfrage( Anweisung );
                    if ( !fg )
                    {
                         AusStatus	= m_DbSIR3S.AusStatus;
                         return false;
                    }

                    Punktfolge	bpGeometrie = new Punktfolge();

                    while( m_DbSIR3S.Reader.Read() )
                    {
                         double rw = Convert.ToDouble( m_DbSIR3S.Reader[ "Rechtswert" ] );
                         double hw = Convert.ToDouble( m_DbSIR3S.Reader[ "Hochwert" ] );
                         bpGeometrie.Hinzu( new Komplex( rw, hw ) );
                    }
                    m_DbSIR3S.Reader.Close();

                    double s1 = 0.0, s2 = 0.0, s3 = 0.0, ds = 0.0;
                    // The stations of both points along the edge decide the direction: s2 > s1
                    // means the destination lies further along the stored point order.
                    bpGeometrie.Station( ZStandpunkt1, out s1, out ds );
                    bpGeometrie.Station( ZStandpunkt2, out s2, out ds );

                    // A one-way edge is only used directly when the destination lies ahead of the
                    // start; otherwise the general search has to find a route around.
                    if (  ( KInfo1.einbahnig == false)
                      || ( KInfo1.einbahnig == true && s2 > s1 ) )
                    {

                         fgUeberspringen = true;
                         PfadGesamt = new PfadInfo();
                         PfadGesamt.PunktListe = new List<Komplex>();
                         if ( KInfo1.einbahnig == false && s2 < s1 )
                         {
                              // Stations are measured along the reversed points from here on.
                              bpGeometrie.m_PunktFeld.Reverse();
                              bpGeometrie.Station( ZStandpunkt1, out s1, out ds );
                              bpGeometrie.Station( ZStandpunkt2, out s2, out ds );
                         }

                         // The path is the start point, the edge points strictly between the two
                         // stations, and the destination point. Example: s1 = 20 and s2 = 70 keep
                         // the edge points with stations above 20 and below 70.
                         PfadGesamt.PunktListe.Add( ZStandpunkt1 );
                         foreach ( Komplex KPunkt in bpGeometrie.m_PunktFeld )
                         {
                              bpGeometrie.Station( KPunkt, out s3, out ds );
                              if ( s3 > s1 && s3 < s2 )
                                   PfadGesamt.PunktListe.Add( KPunkt );
                         }
                         PfadGesamt.PunktListe.Add( ZStandpunkt2 );
                         // The Betriebsfläche partial paths stay null in this case, so their WKT
                         // outputs are not set.
                         PfadInfoRechnen( PfadGesamt.PunktListe, PfadGesamt );
                    }
               }
          }

		if ( !fgUeberspringen )
		{
			// Each destination gets its own graph setup. The Betriebsfläche edges of the previous
			// destination are removed first, so its area cannot be entered on the next route.
			foreach ( string KnotenNachIn in oKnotenNach )
		  	{
				string KnotenNach = KnotenNachIn;
				if ( KnotenNach != null && Regex.IsMatch( KnotenNach, @"^Koordinate",RegexOptions.IgnoreCase) )
				{
					int ENumStandpunkt = -1;
					// The new node and split edges of a destination coordinate stay in the graph
					// while the later destinations are routed.
					fg = StandpunktSetzen( eKnotenTyp.nachKnoten, KnotenNach, out ENumStandpunkt );
					if ( !fg ) return fg;
					KnotenNach = ENumStandpunkt.ToString();
				}

				/* Kanten der Betriebsflächen aus dem vorherigen Durchlauf entfernen */
				for ( int i = m_KantenListe.Count - 1; 0 <= i; i-- )
				{
					// Edges are matched by name, which is the edge number, so both directions of a
					// two-way edge are removed. Iterating backwards keeps the remaining indices
					// valid during removal.
					SYVELIO.Dijkstra.Kante Kante            = m_KantenListe[ i ];
					if ( bpKanten.Contains( Kante.m_Name ) ) 
						m_KantenListe.RemoveAt( i );
				}

				/* alle Kanten automatisch in der BB lassen, die vom Start ausgehen */
				m_KantenInBetriebsflaecheNach.Clear();
				// The start area's edges are loaded again for every destination, because the
				// removal above took them out as well.
				List<int> bpRemember = new List<int>();
				foreach( int akant in m_KantenInBetriebsflaecheVon )
				{
					bpRemember.Add( akant );

				}
				
				// Destination nodes from a snapped Betriebsfläche edge replace the plain
				// destination node as flood-fill seeds.
				if ( m_KnotenBetriebsflaecheNach.Count > 0 )
				{
					fg = KnotenInBetriebsflaeche( m_KnotenBetriebsflaecheNach, m_KantenInBetriebsflaecheNach );
				}
				else		// es ist kein Ablösungsfall
				{
					// KnotenNach holds a single node number here; Convert.ToInt32 throws on a
					// non-numeric entry.
					var HashNach = new HashSet<int>();
					string[] NachKnoten = KnotenNach.Split(',');
					foreach( string nK in NachKnoten )
					{
						HashNach.Add( Convert.ToInt32(nK) );
					}
					fg = KnotenInBetriebsflaeche( HashNach, m_KantenInBetriebsflaecheNach );
				}

				foreach(int akant in m_KantenInBetriebsflaecheNach )
				{
					bpRemember.Add( akant );
				}
				
				if ( !fg ) return fg;

				// Remembers this round's Betriebsfläche edge names, so the next destination
				// removes them again.
				bpKanten.Clear();
				foreach ( int akant in bpRemember )
				{
					if ( !bpKanten.Contains( akant.ToString() ) )
						bpKanten.Add( akant.ToString() );
				}

				fg = KantenInBetriebsflaecheLesen( bpRemember );
				if ( !fg ) return fg;

				PfadInfo Gesamt				= null;
				PfadInfo BetriebsflaecheVon	= null;
				PfadInfo BetriebsflaecheNach	= null;

				// A new Dijkstra instance is built from the current edge list for every
				// destination.
				Dijkstra oDijkstra	= new Dijkstra( m_KantenListe );	

				fg = PfadRechnen( oDijkstra, EinKnotenVon, KnotenNach, out Gesamt, out BetriebsflaecheVon, out BetriebsflaecheNach );

				// Failed searches are skipped. The comparison uses geometric length, not the
				// weighted cost Dijkstra minimised, and only lengths below 99999999 are accepted.
				if ( fg && Gesamt.Laenge < KostenMin ) 
				{
				      KostenMin	= Gesamt.Laenge;
				      PfadGesamt	= Gesamt; 
				      PfadBetriebsflaecheVon	= BetriebsflaecheVon; 
				      PfadBetriebsflaecheNach	= BetriebsflaecheNach; 
				}
			}
		}

		// PfadGesamt is still null when every destination failed or every length reached
		// KostenMin.
		if ( PfadGesamt == null )
		{
			AusStatus	= "keine Verbindung gefunden!";
			return false;
		}

		AusLaenge		= PfadGesamt.Laenge;
		AusGehzeitInMinuten	= PfadGesamt.GehzeitInMinuten;
		AusFahrzeitInMinuten = PfadGesamt.FahrzeitInMinuten;

		AusWKT				= PfadGesamt.WKT;
		AusPLineScr			= PfadGesamt.PLineScr;

		if ( PfadBetriebsflaecheVon != null )
		{
			AusWKTBetriebsflaecheVon	= PfadBetriebsflaecheVon.WKT;
		}
		if ( PfadBetriebsflaecheNach != null )
		{
			AusWKTBetriebsflaecheNach	= PfadBetriebsflaecheNach.WKT;
		}

		List<KnotenInfo>	TrasseGeglaettet = null;
          List<Komplex> KomplexListe = PfadGesamt.PunktListe;
		// Each pass smooths the output of the previous one, starting from the transformed,
		// de-duplicated points of PfadGesamt, so the thresholds act cumulatively.
		for ( int i = 0; i < EinDurchlaeufeTrassenGlaetten; i ++ )
		{
		    fg = TrasseGlaetten( KomplexListe, out TrasseGeglaettet );
		    if ( fg )
		    {
                KomplexListe = new List<Komplex>();
			    foreach( KnotenInfo KInfo in TrasseGeglaettet )
			    {
				    KomplexListe.Add( new Komplex( KInfo.P.x, KInfo.P.y ) );
			    }
		     }
           
		}
		if ( fg )
		{
			AusTrasseGeglaettet	= TrasseGeglaettet;
               // Same sentinel and formatting as in PfadInfoRechnen, but applied to the smoothed
               // points, which are in the output system when a transform is active.
               Komplex letzterPunkt = new Komplex( -9.9999999E+7, -9.99999999E+8 );
			StringBuilder	PLineScr	= new StringBuilder();
			foreach ( KnotenInfo KInfo in AusTrasseGeglaettet )
			{
				Komplex TPunkt	= new Komplex( KInfo.P.x, KInfo.P.y );
				if ( TPunkt != letzterPunkt )
				{
					Komplex ZTrans	= TPunkt;
					PLineScr.Append(  string.Format( "{0:0.00}#{1:0.00}\n", ZTrans.X, ZTrans.Y ).Replace(',','.').Replace('#', ',') );
					letzterPunkt = TPunkt;
				}
			}
			AusPLineGeglaettetScr	= "_pline\n" + PLineScr.ToString() + "\n";
		}
		
		Schliessen();

		return true;
	}

	/// <summary>
	/// Thins a point list and describes the remaining points as KnotenInfo vertices. Going
	/// backwards from the second-last point to the second, a point is removed when it lies closer
	/// than EinKnotenAbstandMin to its surviving successor or when the direction barely changes
	/// there. The first and last points are kept. A list of two or fewer points returns true with
	/// an empty result.
	/// </summary>
	public bool TrasseGlaetten( List<Komplex> PunktListeEin, out List<KnotenInfo> TrasseGeglaettetAus )
	{
		TrasseGeglaettetAus	= new List<KnotenInfo>();
		// A working copy, so the caller's list is not modified.
		List<Komplex> ListeGeglaettet = new List<Komplex>( PunktListeEin );

		if ( PunktListeEin.Count() <= 2 ) return true;

		/* Kanten verkürzen, wenn die Kieke zu nah kommt */
		for ( int i = ListeGeglaettet.Count() - 2; 1 <= i; i-- )
		{
			Komplex bpZ = ListeGeglaettet[ i ];
			Komplex bpZVor = ListeGeglaettet[ i + 1 ];
			Komplex bpZZurueck = ListeGeglaettet[ i - 1 ];

			// Because removal runs from the back, index i + 1 always holds the nearest point that
			// survived.
			if ( Komplex.Abs( bpZ - bpZVor ) < EinKnotenAbstandMin )
			{
				ListeGeglaettet.RemoveAt( i );
			}
			else
			{
				/* einkurvige Knoten entfernen */
				double Winkel	= 0.0;

				// Both angles point backwards along the path, from successor to point and from
				// point to predecessor. Their difference is the change of direction, folded into 0
				// to π and converted to gon. Example: for (0,0), (10,0.5), (20,0) the change is
				// about 0.0999 rad, or 6.4 gon, which is below the default 10, so the middle point
				// is removed.
				Winkel = Komplex.Arg( bpZ - bpZVor );
				double Abw	= Math.Abs( Komplex.Arg( bpZZurueck - bpZ ) - Winkel );

				/* - wird von .Net eigentlich nicht berücksichtigt!
				     liegen die Winkel jedoch zwischen 0..Pi und -Pi...0 dann sinds absurde Abweichungskantenentfernungen */
				if ( Abw > Math.PI ) Abw = ( 2.0 * Math.PI ) - Abw;
					Abw *= ( 200.0 / ( Math.PI ) );

				if ( Abw < EinRichtungWechselMinInGon )
				{
					ListeGeglaettet.RemoveAt( i );
				}
			}
		}

		/* Trasse zusammenstellen */
		for ( int i = 0; i < ListeGeglaettet.Count(); i ++ )
		{
			Komplex bpZ = ListeGeglaettet[ i ];
			KnotenInfo KnotenInfo	= new KnotenInfo();
			KnotenInfo.P			= new Punkt( bpZ.Real, bpZ.Imag );
			if ( i <= ListeGeglaettet.Count - 2)
			{
				Komplex bpZVor	= ListeGeglaettet[ i + 1 ];
				KnotenInfo.Len		= Komplex.Abs( bpZVor - bpZ );
				// The direction in gon is shifted from -200..200 into 0..400. Example: a step
				// straight along negative y gives -100, stored as 300.
				KnotenInfo.RiWi	= Komplex.Arg( bpZVor - bpZ ) * 200.0 / Math.PI;
				if ( KnotenInfo.RiWi < 0.0 ) KnotenInfo.RiWi += 400.0;
				if ( i > 0 )
				{
					Komplex bpZZurueck		= ListeGeglaettet[i - 1];
					double WinkelVor		= Komplex.Arg( bpZVor - bpZ );
					double WinkelZurueck	= Komplex.Arg( bpZZurueck - bpZ );

					// Example: on a straight line the forward angle is 0 and the backward angle is
					// π, giving -200, which the shift turns into 200.
					KnotenInfo.Brechungswinkel = (  WinkelVor - WinkelZurueck ) * 200.0 / Math.PI;
					if ( KnotenInfo.Brechungswinkel < 0.0 ) KnotenInfo.Brechungswinkel += 400.0;
				}
			}
			TrasseGeglaettetAus.Add( KnotenInfo );
		}

		return true;
	}

	/// <summary>
	/// Loads the node table of the current network into AusDataTable. For PKW, the start list
	/// excludes Werksausfahrt rows and the destination list excludes Werkseinfahrt rows; Fußgänger
	/// gets all rows.
	/// </summary>
	public bool KnotenAusgeben( eStandortTyp StandortTypEin )
	{
		if ( !Init() )
		{
			return false;
		}

		System.String Anweisung;

		string sWhere	= "1 = 1";
		if ( m_KantenNetz == "PKW" )
		{
			if ( StandortTypEin == eStandortTyp.Start )
				sWhere	= "KnotenTyp NOT IN ( 'Werksausfahrt' )";
			else
				sWhere	= "KnotenTyp NOT IN ( 'Werkseinfahrt' )";
				
		}
		// m_KantenNetz comes from the enum, so only the two fixed values reach the SQL text.
		Anweisung = string.Format( "SELECT * FROM [Navigation > Verwaltung > Knoten] WHERE {0} AND KantenNetz = '{1}' ORDER BY [_UDVSortierIndex]", sWhere, m_KantenNetz );

		try
		{
			/* SQLDatenquelle einrichten */
			SQLiteDataAdapter Adapter = new SQLiteDataAdapter( Anweisung, m_DbSIR3S.Verbindung );
			DataSet Dataset = new DataSet();
			Adapter.Fill( Dataset, "Navigation" );
			AusDataTable	= Dataset.Tables[ "Navigation" ];
			Adapter.Dispose();
			GC.Collect();
		}
		catch (Exception ausn)
		{
			AusStatus	= ausn.Message + "\n\n" + ausn.StackTrace;
			m_DbSIR3S.Schliessen();
			return false;
		}
		return true;
	}
     /// <summary>
     /// Works like KnotenAusgeben, but on the Navigation2 object table and filtered through Typ_DE.
     /// </summary>
     public bool KnotenNeuAusgeben(eStandortTyp StandortTypEin)
     {
          if (!Init())
          {
               return false;
          }

          System.String Anweisung;

          string sWhere = "1 = 1";
          if (m_KantenNetz == "PKW")
          {
               if (StandortTypEin == eStandortTyp.Start)
                    sWhere = "Typ_DE NOT IN ( 'Werksausfahrt' )";
               else
                    sWhere = "Typ_DE NOT IN ( 'Werkseinfahrt' )";

          }
          Anweisung = string.Format("SELECT * FROM [Navigation2 > Verwaltung > AKS > navigierbare Objekte] WHERE {0} AND KantenNetz = '{1}' ORDER BY [_UDVSortierIndex]", sWhere, m_KantenNetz);

          try
          {
               /* SQLDatenquelle einrichten */
               SQLiteDataAdapter Adapter = new SQLiteDataAdapter(Anweisung, m_DbSIR3S.Verbindung);
               DataSet Dataset = new DataSet();
               Adapter.Fill(Dataset, "Navigation");
               AusDataTable = Dataset.Tables["Navigation"];
               Adapter.Dispose();
               GC.Collect();
          }
          catch (Exception ausn)
          {
               AusStatus = ausn.Message + "\n\n" + ausn.StackTrace;
               m_DbSIR3S.Schliessen();
               return false;
          }
          return true;
     }

     /// <summary>
     /// Every POI row in sort order, loaded through DataTableAusgeben.
     /// </summary>
     public bool POIAusgeben()
	{
		System.String Anweisung = "SELECT * FROM [Navigation > Verwaltung > POI] ORDER BY [_UDVSortierIndex]";

		return DataTableAusgeben( Anweisung );
	}

     public bool POINeuAusgeben()
     {
          System.String Anweisung = "SELECT * FROM [Navigation2 > Verwaltung > AKS > POI] ORDER BY [_UDVSortierIndex]";

          return DataTableAusgeben(Anweisung);
     }

     /// <summary>
     /// Only the category definitions whose aktiv column is ja.
     /// </summary>
     public bool KategorienAusgeben()
     {
          System.String Anweisung = "SELECT * FROM [Navigation2 > Verwaltung > POI > Kategorie-Definitionen] WHERE [aktiv] = 'ja'";

          return DataTableAusgeben(Anweisung);
     }
#endregion public

}
}
