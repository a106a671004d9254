/*
 * Reads planned fibre-optic customers with coordinates from Oracle, then checks each one against
 * two local SDF spatial files. For each customer it finds the parcel polygon under the customer's
 * point in the ALK file, widens that polygon by 20 coordinate units, and scans the line features
 * of the Strom file inside the widened area for an element number that belongs to the MRV set
 * loaded in Init. Ausführen must run first, because it calls Init to fill the customer list and
 * the MRV set and to open the SDF connections. Those connections are cached per file name and stay
 * open until Dispose closes them. Any step that fails stops the run with false and leaves a
 * message in AusStatus.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

using System.Data;
using System.Data.Common;
using System.Windows.Forms;

using NetTopologySuite.Geometries;
using IGeometry = NetTopologySuite.Geometries.Geometry;
using NetTopologySuite.IO;
using OSGeo.FDO.Expression;

namespace syvaVio.LORBEVEL.BNetzA
{
	public class LWL_Abnehmer_inaktiv
	: IDisposable
	{
		/// <summary>
		/// Set to "ok" by the constructor and overwritten with the reason for the first failure, so
		/// after a false return it holds the error text.
		/// </summary>
		public string AusStatus { get; set; }
		
		private bool _disposed = false;
		
		/// <summary>
		/// One row of the v_abnehmer query: the customer number and its coordinates, which must be
		/// in the same coordinate system as the SDF geometries.
		/// </summary>
		class MasterplanAbnehmerInfo
		{
			public int Nummer;
			public double XA;
			public double YA;
		}
		
		private SYVELIO.DBFactory m_DbOra;
		
		/// <summary>
		/// Filled once by Init and walked in query order by Ausführen.
		/// </summary>
		private List<MasterplanAbnehmerInfo> m_MasterplanAbnehmerListe = new List<MasterplanAbnehmerInfo>();
		
		private ToolStripProgressBar m_UdvProgressBar;

		//-- SYVELIO
		//----
		private const string m_ParSDFThemaFlurstück = "8110F_A-FLURSTUECK_GRENZE";

		private SYVELIO.FdoDienste.FdoDienste m_FdoDienste;

		private OSGeo.FDO.Connections.IConnection m_SDFALK;
		private OSGeo.FDO.Connections.IConnection m_SDFStrom;
		/// <summary>
		/// Cache of opened SDF connections keyed by the file name passed to SDFÖffnen. Asking for
		/// the same name again reuses the open connection, and Dispose closes every entry.
		/// </summary>
		private Dictionary<string, OSGeo.FDO.Connections.IConnection> m_SDFOffenMap = new Dictionary<string, OSGeo.FDO.Connections.IConnection>();
		
		/// <summary>
		/// Element numbers of the MRV line elements from T_Elemente. AbnehmerBerechnen tests each
		/// ENum found near a parcel against this set.
		/// </summary>
		private HashSet<int> m_MRVSet = new HashSet<int>();
		
		private string m_SDFOrdner;
		
		//
		//-- Funktionen
		//---
		public LWL_Abnehmer_inaktiv( SYVELIO.DBFactory DbOraEin, string EinSDFOrdner, ToolStripProgressBar UdvProgressBarEin )
		{
			m_DbOra         = DbOraEin;
			m_SDFOrdner     = EinSDFOrdner;
			m_UdvProgressBar= UdvProgressBarEin;

			// Statusmeldung bei Erfolg
			AusStatus = "ok";
		}
		
		public bool Ausführen()
		{
			if( ! Init() ) { return false; }

			// The bar runs from 0 to the customer count; with 3 customers it ends at Value 3. An
			// empty list gives Maximum 0 and the loop does nothing.
			m_UdvProgressBar.Maximum = m_MasterplanAbnehmerListe.Count;
			m_UdvProgressBar.Visible = true;
			int Prozent = 0;

			foreach( var AbnehmerInfo in m_MasterplanAbnehmerListe )
			{
				// Pre-increment sets the value before each customer is handled, so the bar never
				// exceeds Maximum.
				m_UdvProgressBar.Value = ++Prozent;

				bool fgMRVGefunden;
				// The first customer that fails aborts the whole run; customers after it are not
				// checked.
				if( ! AbnehmerBerechnen( AbnehmerInfo, out fgMRVGefunden ) ) { return false; }
			}
			
			return true;
		}
		
		private bool Init()
		{
			//--- LORBEVEL_ALK
			string empfangStr = m_SDFOrdner + "\\LORBEVEL_ALK.sdf";
			// Both files are checked before any FDO object is created, so a missing file is
			// reported by its full path without opening anything.
			if( ! File.Exists(empfangStr) )
			{
				AusStatus = string.Format( "kann '{0}' nicht finden", empfangStr );
				return false;
			}

			//--- LORBEVEL_Strom
			empfangStr = m_SDFOrdner + "\\LORBEVEL_Strom.sdf";
			if( ! File.Exists(empfangStr) )
			{
				AusStatus = string.Format( "kann '{0}' nicht finden", empfangStr );
				return false;
			}
			
			//--- SDF-Dateien öffnen
			//-----------------------
			m_FdoDienste = new SYVELIO.FdoDienste.FdoDienste( SYVELIO.FdoDienste.FdoDienste.FdoProvider.SDF );
			
			// SDFÖffnen does its own existence check and caches the connection under the given
			// name.
			if( ! SDFÖffnen( "LORBEVEL_ALK.sdf", out m_SDFALK ) ) { return false; }
			if( ! SDFÖffnen( "LORBEVEL_STROM.sdf", out m_SDFStrom ) ) { return false; }

			string Anweisung;
			
			//--- select Masterplan-Abnehmer
			//-------------------------------
			Anweisung = @"
SELECT
 objekt_typ,
 Nummer,
 xa,
 ya
 
FROM
 LORBEVEL_LWLMP_Planung.v_abnehmer
 
WHERE 
 Planen = '1'
 AND coalesce( Faserverwaltung, 'Nein' ) = 'Nein'
 AND xa is not null
 AND ya is not null
";
			if( ! m_DbOra.SQLAbfrage( Anweisung ) )
			{
				AusStatus = m_DbOra.AusStatus;
				return false;
			}
			DbDataReader Reader = m_DbOra.Reader;
			// The reader is read to the end and closed before the next query runs on the same
			// DBFactory.
			while( Reader.Read() )
			{
				MasterplanAbnehmerInfo NeuerAbnehmer = new MasterplanAbnehmerInfo();
				
				NeuerAbnehmer.Nummer = Convert.ToInt32( Reader["Nummer"] );
				NeuerAbnehmer.XA     = Convert.ToDouble( Reader["XA"] );
				NeuerAbnehmer.YA     = Convert.ToDouble( Reader["YA"] );

				m_MasterplanAbnehmerListe.Add( NeuerAbnehmer );
			}
			Reader.Close();

			
			//--- select ENum von MRV-Element's
			//----------------------------------
			Anweisung = @"
SELECT
 eMRV.enum
 
FROM
 LORBEVEL_Strom.T_Elemente eMRV

WHERE
 eMRV.Typ = 'LT'
  and eMRV.par_t_01 = 'LWL_MRV'
  and eMRV.par_d_05 = 1
";
			// Selects line elements of type 'LT' whose par_t_01 is 'LWL_MRV' and whose par_d_05 is
			// 1. A duplicate ENum collapses in the HashSet.
			if( ! m_DbOra.SQLAbfrage( Anweisung ) )
			{
				AusStatus = m_DbOra.AusStatus;
				return false;
			}
			Reader = m_DbOra.Reader;
			while( Reader.Read() )
			{
				Int32 ENum = Convert.ToInt32( Reader["ENum"] );
				m_MRVSet.Add( ENum );
			}
			Reader.Close();

			//--- fertig
			//-----------
			
			return true;
		}
		
		/// <summary>
		/// fgMRVGefundenAus is true only if a Strom polyline touching the buffered parcel carries
		/// an ENum from m_MRVSet. The return value is false only on errors, such as when no parcel
		/// is found or FDO throws.
		/// </summary>
		private bool AbnehmerBerechnen( MasterplanAbnehmerInfo AbnehmerInfoEin, out bool fgMRVGefundenAus )
		{
			fgMRVGefundenAus = false;
			
			//--- Flurstück zu Abnehmer ermitteln
			//------------------------------------
			CFlurstückInfo FlurstückInfo;
			if( ! FlurstückZuAbnehmerErmitteln( AbnehmerInfoEin, out FlurstückInfo ) ) { return false; }

			//--- LWL-Infra im Puffer um das Flurstück erfassen
			//-------------------------------------------------------------

			//--- Wandlung von Regelgeometrie in Puffergeometrie
			IGeometry IGeometrie = new WKTReader().Read( FlurstückInfo.iGeometrie.Text );
			// The FDO parcel geometry is moved into NetTopologySuite through its WKT text so it
			// can be buffered. The 20 is in the units of the coordinate system, so the search area
			// is the parcel widened on every side by that distance.
			IGeometry IGeoBuffer = IGeometrie.Buffer( 20 );

			//--- Geometrie als WKT
			WKTWriter WTKWrit = new WKTWriter();
			string PufferWKT = WTKWrit.Write( IGeoBuffer );

			// Filter ausführen
			OSGeo.FDO.Commands.Feature.ISelect SelectSDFCmd;
			OSGeo.FDO.Commands.Feature.IFeatureReader FeatureMaintenanceReader = null;

			try
			{
				var SelectCmdStrom = m_SDFStrom.CreateCommand( OSGeo.FDO.Commands.CommandType.CommandType_Select );

				SelectSDFCmd = (OSGeo.FDO.Commands.Feature.ISelect) SelectCmdStrom;

				// Line features come from the Strom file; the buffer is passed back to FDO as FGF
				// for the intersects filter on the "Geometrie" property.
				SelectSDFCmd.SetFeatureClassName( "CyraRia:Polylinie" );

				//--- generate FDO-Geometry
				OSGeo.FDO.Geometry.FgfGeometryFactory myGeometryFactory = new OSGeo.FDO.Geometry.FgfGeometryFactory();
				OSGeo.FDO.Geometry.IGeometry FdoGeoBuffer = myGeometryFactory.CreateGeometry( PufferWKT );

				// Filter erstellen
				GeometryValue geomValue = new GeometryValue( myGeometryFactory.GetFgf(FdoGeoBuffer) );
				// create the spatial condition
				OSGeo.FDO.Filter.SpatialCondition SpatialCondition = new OSGeo.FDO.Filter.SpatialCondition( "Geometrie", OSGeo.FDO.Filter.SpatialOperations.SpatialOperations_Intersects, geomValue);

				SelectSDFCmd.Filter = SpatialCondition;
				
				FeatureMaintenanceReader = SelectSDFCmd.Execute();
				if( FeatureMaintenanceReader != null )
				{
					while( FeatureMaintenanceReader.ReadNext() )
					{
						string ENumStr = FeatureMaintenanceReader.GetString( "ENum" );
						// An ENum containing a dot is skipped because it cannot be converted to
						// Int32. Any other non-integer text makes Convert throw, which lands in
						// the catch below and ends the run with false.
						if( ! Regex.IsMatch( ENumStr, "\\.", RegexOptions.IgnoreCase ) )
						{
							if( m_MRVSet.Contains( Convert.ToInt32( ENumStr ) ) )
							{
								// One hit is enough, so the scan stops at the first matching
								// element.
								fgMRVGefundenAus = true;
								break;
							}
						}
					}
				}
				// The reader is closed both here and in the catch, so it is released whether or
				// not the scan throws.
				if( FeatureMaintenanceReader != null )
				{
					FeatureMaintenanceReader.Close();
					FeatureMaintenanceReader.Dispose();
				}
			}
			catch (Exception fdoEx)
			{
				// Any exception in this block, not only FDO ones, is reported with its message and
				// stack trace.
				AusStatus = string.Format( "FdoException: {0}", fdoEx.Message + "\n" + fdoEx.StackTrace );
				if( FeatureMaintenanceReader != null )
				{
					FeatureMaintenanceReader.Close();
					FeatureMaintenanceReader.Dispose();
				}

				return false;
			}
			
			//--- fertig
			//----------------------------
			return true;
		}
		
		//--- SDF-Anzeige
		//--------------------
		private bool SDFÖffnen( string SDFNameEin, out OSGeo.FDO.Connections.IConnection SDFVerbindungAus )
		{
			// null, falls Fehler
			SDFVerbindungAus = null;
			
            //--- SDF-Datei vorhanden?
            //------------------------------

			string SDFFile = m_SDFOrdner + "\\" + SDFNameEin;
			// The file is checked on every call, even when a cached connection exists. A missing
			// file returns false with a null connection.
			if( ! File.Exists(SDFFile) )
			{
				AusStatus = string.Format( "kann '{0}' nicht finden", SDFFile );
				return false;
			}

			//-- bereits im offenen Verzeichnis?
			//-------------------------
			if( m_SDFOffenMap.ContainsKey( SDFNameEin ) )
			{
				// Returns the connection opened by an earlier call under the same name without
				// opening it again.
				SDFVerbindungAus = m_SDFOffenMap[SDFNameEin];
				return true;
			}

			
            //--- SDF-Datei öffnen
            //--------------------
			try
			{
				OSGeo.FDO.IConnectionManager manager = OSGeo.FDO.ClientServices.FeatureAccessManager.GetConnectionManager();
				SDFVerbindungAus = manager.CreateConnection( m_FdoDienste.GibProviderName() );
				
				// The SDF is opened read-only, so this class can only query it.
				string conString = string.Format( "File={0};ReadOnly=TRUE", SDFFile );
				SDFVerbindungAus.ConnectionString = conString;
			}
			catch( Exception ex )
			{
				AusStatus = string.Format( "kann '{0}' nicht öffnen:\n\n{1}", SDFFile, ex.Message );
				return false;
			}
			
			
           //--- öffne SDF
           //----------------------------------
            try
            {
            	// Opening is wrapped separately so that a failure here is reported with the same
            	// message form as a failure in creating the connection.
            	SDFVerbindungAus.Open();
            }
			catch( Exception ex )
			{
				AusStatus = string.Format( "kann '{0}' nicht öffnen:\n\n{1}", SDFFile, ex.Message );
				return false;
			}
			
			//--- merken
			//-----------------
			m_SDFOffenMap[SDFNameEin] = SDFVerbindungAus;
			
			//--- fertig
			//----------
			return true;
		}
		
		
		/// <summary>
		/// Flurstueckstückname und FS-Nummer
		/// </summary>
		public class CFlurstückInfo
		{
			/// <summary>
			/// Only ENum and iGeometrie are filled by FlurstückeDurchVerschneidungErmitteln. The
			/// other fields stay null.
			/// </summary>
			public string Gemeinde;
			public string Gemarkung;
			public string FlurstücksNr;
			public string EigentümerGruppe;
			public int    ENum;
			
			/// <summary>
			/// Parcel outline as an FDO geometry. AbnehmerBerechnen reads its WKT Text to build the
			/// buffer.
			/// </summary>
			public OSGeo.FDO.Geometry.IGeometry iGeometrie;
		}
		
		/// <summary>
		/// FS-Nummer zu einer Koordinate holen
		/// </summary>
		/// <param name="AbnehmerInfoEin">-- Abnehmer mit Koordinate</param>
		/// <param name="FlurstückInfoAus">-- erstes gefundenes Flurstück</param>
		/// <returns>true, wenn alles ok</returns>
		private bool FlurstückZuAbnehmerErmitteln( MasterplanAbnehmerInfo AbnehmerInfoEin,
		                                           out CFlurstückInfo FlurstückInfoAus )
		{
			// The out value is never null, even on failure, because it is assigned before any
			// check.
			FlurstückInfoAus = new CFlurstückInfo();
			
			// WKT-POINT in String rechnen
				SYVELIO.Punkt PktAbnehmer = new SYVELIO.Punkt( AbnehmerInfoEin.XA, AbnehmerInfoEin.YA );

			// Replacing commas turns a culture-formatted decimal comma into the point WKT needs.
			// For example, "POINT ( 3512345,5 5412345,25 )" becomes "POINT ( 3512345.5 5412345.25
			// )". Because the coordinates are separated by a space, the only commas present are
			// decimal commas.
			string KoordStr = string.Format( "POINT ( {0} {1} )",
			                                 PktAbnehmer.x, PktAbnehmer.y ).Replace( ",", "." );

			List<CFlurstückInfo> FlrStkListe;
			if( ! FlurstückeDurchVerschneidungErmitteln( KoordStr, out FlrStkListe ) )
			{
				return false;
			}
			
			// No parcel under the point is treated as an error naming the customer number.
			// Otherwise the first entry of the list is taken, and its order follows the dictionary
			// built by the intersection method.
			if( FlrStkListe.Count == 0 )
			{
				AusStatus = string.Format( "kann Flurstück zu Abnehmer: {0} nicht ermitteln", AbnehmerInfoEin.Nummer );
				return false;
			}
			
			// nehme ersten Eintrag
			FlurstückInfoAus = FlrStkListe.First();
			
			return true;
		}


		/// <summary>
		/// Das Flurstücke (können mehrere sein) zu einer Koordinate holen
		/// </summary>
		/// <param name="WktEin">-- Koordinate als WKT</param>
		/// <param name="FlrStkListeAus">-- gefundene Flurstücke</param>
		/// <returns>true, wenn alles ok</returns>
		private bool FlurstückeDurchVerschneidungErmitteln( string WktEin, out List<CFlurstückInfo> FlrStkListeAus )
		{
			// The list starts empty, so a successful call with no hits returns an empty list
			// instead of null.
			FlrStkListeAus = new List<CFlurstückInfo>();
			// Keyed by the parcel's ENum, so a parcel returned twice by the intersect query
			// appears only once; the later feature wins.
			Dictionary< int, CFlurstückInfo> FlurstückMap = new Dictionary<int, CFlurstückInfo>();
			
			// Filter ausführen
			OSGeo.FDO.Commands.Feature.ISelect SelectSDFCmd;
			OSGeo.FDO.Commands.Feature.IFeatureReader FeatureMaintenanceReader = null;

			try
			{
				var SelectCmdALK = m_SDFALK.CreateCommand( OSGeo.FDO.Commands.CommandType.CommandType_Select );

				SelectSDFCmd = (OSGeo.FDO.Commands.Feature.ISelect) SelectCmdALK;

				// Polygons from the ALK file are filtered by intersection with the customer point.
				// Features of other topics are dropped below by comparing Thema with
				// m_ParSDFThemaFlurstück.
				SelectSDFCmd.SetFeatureClassName( "CyraRia:Polygon" );

				// generate FDO-Geometry
				OSGeo.FDO.Geometry.FgfGeometryFactory myGeometryFactory = new OSGeo.FDO.Geometry.FgfGeometryFactory();
				OSGeo.FDO.Geometry.IGeometry FdoGeom = myGeometryFactory.CreateGeometry( WktEin );

				// Filter erstellen
				GeometryValue geomValue = new GeometryValue(myGeometryFactory.GetFgf(FdoGeom));
				// create the spatial condition
				OSGeo.FDO.Filter.SpatialCondition SpatialCondition = new OSGeo.FDO.Filter.SpatialCondition( "Geometrie", OSGeo.FDO.Filter.SpatialOperations.SpatialOperations_Intersects, geomValue);

				//Filter anhängen
				SelectSDFCmd.Filter = SpatialCondition;

				FeatureMaintenanceReader = SelectSDFCmd.Execute();
				if( FeatureMaintenanceReader != null )
				{
					while( FeatureMaintenanceReader.ReadNext() )
					{
						string ThemaStr = FeatureMaintenanceReader.GetString( "Thema" );
						// nur Flurstücke
						if( ! ( ThemaStr != m_ParSDFThemaFlurstück ) )
						{
							// The first run of digits in the ENum text is used. For example,
							// "123.4" yields 123. A value with no digits is skipped instead of
							// failing.
							Match m = Regex.Match( FeatureMaintenanceReader.GetString( "ENum" ), @"\d+");
							if( m.Success )
							{
								CFlurstückInfo FlrStlInfo = new CFlurstückInfo();
							
								FlrStlInfo.ENum = Convert.ToInt32( m.Value );
								// The FGF bytes are turned back into an FDO geometry so the caller
								// can read its WKT.
								FlrStlInfo.iGeometrie = myGeometryFactory.CreateGeometryFromFgf( FeatureMaintenanceReader.GetGeometry( "Geometrie" ) );

								FlurstückMap[FlrStlInfo.ENum] = FlrStlInfo;
							}
						}
					}
				}
				if( FeatureMaintenanceReader != null )
				{
					FeatureMaintenanceReader.Close();
					FeatureMaintenanceReader.Dispose();
				}
			}
			catch (Exception fdoEx)
			{
				AusStatus = string.Format( "FdoException: {0}", fdoEx.Message + "\n" + fdoEx.StackTrace );
				if( FeatureMaintenanceReader != null )
				{
					FeatureMaintenanceReader.Close();
					FeatureMaintenanceReader.Dispose();
				}

				return false;
			}

			// Flurstücke durch Verschneidung waren nicht zugreifbar
			if( FlurstückMap.Count == 0 )
			{
				// An empty result is not an error here; FlurstückZuAbnehmerErmitteln decides how
				// to report it.
				return true;
			}
			
			// Map -> Liste
			foreach(  KeyValuePair<int, CFlurstückInfo> FlurStkKeyVal in FlurstückMap )
			{
				FlrStkListeAus.Add( FlurStkKeyVal.Value );
			}
			
			return true;
		}

		
		//
		//--- IDisposable
		//----------------
		public void Dispose()
		{
			// Suppressing finalization means the connections are closed only through this call,
			// not by the garbage collector.
			Dispose(true);
            GC.SuppressFinalize(this);   // finalizer will not run
		}

		protected virtual void Dispose(bool disposing)
		{
			// The flag makes a second Dispose call do nothing, so connections are not closed
			// twice.
			if (!this._disposed)
			{
				if( disposing )
				{
					foreach( KeyValuePair< string, OSGeo.FDO.Connections.IConnection > DbKeyVal in m_SDFOffenMap )
					{
						// Connections are closed but stay in the map.
						DbKeyVal.Value.Close();
					}
					
				}

				// Indicate that the instance has been disposed.
				_disposed = true;
			}
		}



	}
}
