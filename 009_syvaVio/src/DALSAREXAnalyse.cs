/*
 * Selects features by attribute filter and optional spatial area. The matching features are copied
 * from an FDO feature file into a new result file, and their attribute rows are written to a new
 * result SQLite database. Analysieren drives the sequence. Init opens the attribute database,
 * creates T_Ergebnis_ENum and, for spatial queries, collects the numbers of intersecting features
 * into m_MapENumGeo. UDVAuswerten filters attribute rows, stores matching numbers with group
 * values and builds T_Ergebnis_Sachdaten. SDFSchreiben bulk-copies and tags the matching features,
 * and DataTableErzeugen loads the result rows. BerichteAusgeben and BerichtAusgeben separately
 * list and run stored report queries against the same databases.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Data;

using OSGeo.FDO.ClientServices;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Connections.Capabilities;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Commands.Feature;
using OSGeo.FDO.Geometry;
using OSGeo.FDO.Expression;
using OSGeo.FDO.Filter;

using SYVELIO;
using SYVELIO.FdoDienste;
using Autodesk.Fdo.Fdo.Utilities.BulkCopy;

using CommandType = OSGeo.FDO.Commands.CommandType;



namespace syvaVio
{
	/// <summary>
	/// Callers set the Ein properties before calling Analysieren or a report method, then read the
	/// Aus properties. AusStatus holds the reason whenever a method returns false.
	/// </summary>
	public class DALSAREXAnalyse : IDisposable
	{
		/// <summary>
		/// Alles skips the spatial step entirely. Fenster, Polygon and Kreis make Init build a
		/// polygon from EinPunktFeld and keep only features intersecting it.
		/// </summary>
		public enum Abfrage {Alles, Fenster, Polygon, Kreis};
		public string EinSQLitePfad { get; set; }
		public string EinTabellenId { get; set; }
		/// <summary>
		/// Init iterates this list, so it must be non-null by then. A condition whose FeldName is
		/// "&lt;alle&gt;" makes Init set it to null, and UDVAuswerten then adds no attribute WHERE
		/// clause.
		/// </summary>
		public List<FilterBedingung> EinFilterBedingungen { get; set; }
		public string EinGruppenFeldName { get; set; }
		public string EinSDFOrdner { get; set; }
		/// <summary>
		/// When true, ErgebnisSachdatenTabelleSchreiben appends columns from a same-named table in
		/// cvUDV_ExcelImport.db3, which sits in the folder of EinSQLitePfad.
		/// </summary>
		public bool EinExcelImportRecht = false;
		public Abfrage EinAbfrage { get; set; }
		/// <summary>
		/// This list is modified in place. Kreis replaces the centre with circle vertices, Fenster
		/// expands two corners to four, and the ring is closed with its first point, so callers see
		/// the changed list afterwards.
		/// </summary>
		public List<Komplex> EinPunktFeld { get; set; }
		public double EinRadius { get; set; }
		/// <summary>
		/// SDFSchreiben deletes this file and recreates it.
		/// </summary>
		public string EinSdfErgebnis { get; set; }
		/// <summary>
		/// Init deletes this file and recreates it. Report methods and DataTableErzeugen later open
		/// it to read T_Ergebnis_Sachdaten.
		/// </summary>
		public string EinSQLiteErgebnis { get; set; }
		/// <summary>
		/// Set to "ok" at the start, then replaced by a message, often including a stack trace,
		/// from whichever step fails.
		/// </summary>
		public string AusStatus { get; set; }
		/// <summary>
		/// LeseENumInPolygon first sets this to the bounding box of the query points. SDFSchreiben
		/// then overwrites it with the extent of the features actually written.
		/// </summary>
		public PunktMinMax AusFenster { get; set; }
		/// <summary>
		/// Filled only when grouping. There is one entry per distinct group value, ordered by count
		/// descending, with FarbNr numbered 1, 2, 3… in that order.
		/// </summary>
		public List<GruppenInfo> AusGruppenInfo { get; set; }
		public string AusFdoFilter { get; set; }
		public string AusSDFPfad	{ get {return m_SDFName;} }
		public string AusFeatureClass { get {return m_FeatureClass;} }
		public DataTable AusDataTable { get; set; }
		public string AusDataTableSpalteENum { get; set; }
		public string AusDataTableSpalteSchluesselWert { get; set; }
		public string AusDataTableSpalteRechtswert { get; set; }
		public string AusDataTableSpalteHochwert { get; set; }
		/// <summary>
		/// Set by SDFSchreiben to the quoted, comma-separated numbers from T_Ergebnis_ENum, for
		/// example "'12', '15'". BerichtAusgeben strips the quotes when substituting ^ENumListe.
		/// </summary>
		public string AusENumListe { get; set; }

		/// <summary>
		/// Connection wrapper for the attribute database. Init reuses it if it is already open, the
		/// report methods replace it with a fresh read-only connection, and Schliessen disposes it.
		/// </summary>
		DBSQLite m_DbUdv = new DBSQLite();
		/// <summary>
		/// Write connection to EinSQLiteErgebnis, held from Init until Schliessen. m_DbResultCmd
		/// first carries the prepared insert and is later reused for selects on the same
		/// connection.
		/// </summary>
		SQLiteConnection m_DbResult = null;
		SQLiteCommand m_DbResultCmd = null;
		FdoDienste.FdoProvider m_FdoProvider;
		/// <summary>
		/// Only the keys are used, as the set of feature numbers inside the query polygon. Every
		/// stored value is true.
		/// </summary>
		Dictionary<int, bool> m_MapENumGeo = new Dictionary<int,bool>(100000);
		/// <summary>
		/// Set by Init when EinGruppenFeldName is non-empty. Once set, it switches grouping on in
		/// UDVAuswerten and SDFSchreiben.
		/// </summary>
		bool m_fgGruppieren = false;

		string m_FeatureClass = "";
		string m_SDFName = "";
		/// <summary>
		/// Init first reads raw field names into these, then FeldInfo replaces them with the field
		/// aliases. Later SQL therefore uses the alias as the column name.
		/// </summary>
		string m_ENumFeld = "";
		string m_BezeichnerFeld = "";
		string m_RechteGruppe = "";
		string m_SdfLesenPfad = "";
		/// <summary>
		/// Built by UDVAuswerten from every kept row. If it is still empty afterwards, nothing
		/// matched.
		/// </summary>
		StringBuilder m_ENumListe = new StringBuilder();
		/// <summary>
		/// Human-readable text of the conditions, joined by the two characters backslash and n.
		/// These appear in feature tooltips.
		/// </summary>
		string m_FilterBedingungen = "";

		//================================================================================
		//
		//
		//
		//================================================================================
		public DALSAREXAnalyse( FdoDienste.FdoProvider FdoProviderEin = FdoDienste.FdoProvider.SDF )
		{
			// The provider decides the file extension appended in Init and the schema names used
			// for FDO class names.
			m_FdoProvider = FdoProviderEin;
		}

		//================================================================================
		//
		//
		//
		//================================================================================
		public bool Analysieren(string RechteGruppeEin)
		{
			// Kept for ErgebnisSachdatenTabelleSchreiben, which hides field groups configured for
			// this rights group.
			m_RechteGruppe = RechteGruppeEin;

			// The order is required. Init creates T_Ergebnis_ENum and fills m_MapENumGeo,
			// UDVAuswerten reads that map and fills the table, SDFSchreiben reads the table, and
			// DataTableErzeugen reads T_Ergebnis_Sachdaten. On failure the method returns at once,
			// leaving connections for Dispose.
			if( !Init() ) return false;
			if( !UDVAuswerten() ) return false;
			if( !SDFSchreiben() ) return false;
			if( !DataTableErzeugen() ) return false;

			// Releases both database connections and the command only on the success path.
			Schliessen();
			return true;
		}
		
		
		//================================================================================
		//
		//
		//
		//================================================================================
		public bool BerichteAusgeben(string TabellenIdEin, out List<string> BerichteAus) 
		{
			// Returns the report names for one table. The fixed entry "<Standard-Bericht>" comes
			// first, followed by the names stored in _UDV:T_Vwg_AKS_Berichte, sorted by name.
			AusStatus = "ok";
			BerichteAus = new List<string>();

		
			BerichteAus.Add("<Standard-Bericht>");
			
			
			// A new read-only connection replaces m_DbUdv. FailIfMissing=true makes a missing file
			// an error instead of creating an empty database.
			m_DbUdv = new DBSQLite();
			var ConStr = string.Format("Data Source={0};FailIfMissing=true;Read Only=True", EinSQLitePfad );
			m_DbUdv.FehlerMeldungAusgeben = false;
			if( !m_DbUdv.Verbinden(ConStr) ) { AusStatus = m_DbUdv.AusStatus; return false; }
			
			
			m_DbUdv.FehlerMeldungAusgeben = false;

			var ListSQL = new List<KeyValuePair<string, string>>();
			// SqlText doubles single quotes, so the table id stays inside its SQL string literal.
			var sql = string.Format(
					@"SELECT Name, SQL
                                          FROM [_UDV:T_Vwg_AKS_Berichte]
                                          WHERE TabellenId = '{0}'
                                          ORDER BY 1", SqlText(TabellenIdEin) );
			if( !m_DbUdv.SQLAbfrage(sql)) { AusStatus = m_DbUdv.AusStatus; return false; }
			
			//--- read all query definitions, prevent locked reader...
			while( m_DbUdv.Reader.Read() )
			{
				var key = m_DbUdv.Reader["Name"].ToString();
				sql = m_DbUdv.Reader["SQL"].ToString();
				ListSQL.Add( new KeyValuePair<string, string>(key, sql) );
			}
			m_DbUdv.Reader.Close();

			
			//--> jetzt ist der Reader wieder frei
			foreach( var item in ListSQL )
			{
				sql = item.Value.Replace("^ENumListe","0");
				// Each stored report name is appended after the standard entry, keeping the
				// database order.
				BerichteAus.Add(item.Key); 
			
				m_DbUdv.Reader.Close();
			}

			return true;
		}
		//================================================================================
		//
		//
		//
		//================================================================================
		public bool BerichtAusgeben(string TabellenIdEin, string BerichtNameEin, string ENumListeEin, 
				out DataTable DataTableAus )
		{
			// Runs one report and returns its rows. "<Standard-Bericht>" reads
			// T_Ergebnis_Sachdaten from the result database; any other name loads its stored SQL
			// for the table and substitutes ^ENumListe.
			AusStatus = "ok";
			DataTableAus = null;
			
			
			//--- liefert DataTable für Tabellen außerhalb des UDV...
			//--- ist zcb. für den direkt Ausdruck...
			m_DbUdv.Dispose();
			m_DbUdv = new DBSQLite();
			
			var ConStr = string.Format("Data Source={0};FailIfMissing=true;Read Only=True", EinSQLitePfad );
			m_DbUdv.FehlerMeldungAusgeben = false;
			if( !m_DbUdv.Verbinden(ConStr) ) { AusStatus = m_DbUdv.AusStatus; return false; }
			m_DbUdv.FehlerMeldungAusgeben = false;

			// The aliases of the feature number, key and coordinate columns let callers locate
			// those columns in the returned table. If TabellenInfoLesen returns null, the
			// properties keep their earlier values.
			var TabInfo = TabellenInfoLesen( TabellenIdEin  );
			if( TabInfo != null )
			{
				
				AusDataTableSpalteENum = TabInfo.DALSAREX_ENumFeld;
				AusDataTableSpalteSchluesselWert = TabInfo.SchluesselFeld;
				AusDataTableSpalteRechtswert = TabInfo.DALSAREX_RechtswertFeld;
				AusDataTableSpalteHochwert = TabInfo.DALSAREX_HochwertFeld;
			}


			if( BerichtNameEin == "<Standard-Bericht>" )
			{
				// The standard report reads from the result database, so the connection is
				// switched to EinSQLiteErgebnis before the adapter below uses it.
				m_DbUdv.Dispose();
				m_DbUdv = new DBSQLite();
				
				ConStr = string.Format("Data Source={0};FailIfMissing=true;Read Only=True", EinSQLiteErgebnis );
				m_DbUdv.FehlerMeldungAusgeben = false;
				if( !m_DbUdv.Verbinden(ConStr) ) {AusStatus = m_DbUdv.AusStatus; return false;}
				m_DbUdv.FehlerMeldungAusgeben = false;
			}			
			
			string sql;
			if(  BerichtNameEin != "<Standard-Bericht>" )
			{
				sql = string.Format(
					@"SELECT SQL
	                                          FROM [_UDV:T_Vwg_AKS_Berichte]
	                                          WHERE TabellenId = '{0}' AND Name = '{1}'
	                                          ORDER BY 1", SqlText(TabellenIdEin), SqlText(BerichtNameEin) );
				if( !m_DbUdv.SQLAbfrage(sql)) { AusStatus = m_DbUdv.AusStatus; return false; }
				// If no report matches the table id and name, the method returns false while
				// AusStatus still says "ok".
				if( m_DbUdv.Reader.Read() )
				{
					sql = m_DbUdv.Reader["SQL"].ToString();
					// All single quotes are removed from the supplied list. For example, "'12',
					// '15'" from AusENumListe becomes "12, 15" in the stored SQL.
					sql = sql.Replace("^ENumListe", ENumListeEin.Replace("'", "") );
					m_DbUdv.Reader.Close();
				}
				else
					return false;
			}
			else
				sql = "SELECT * FROM [T_Ergebnis_Sachdaten] ORDER BY [_UDVSortierIndex]";

			try 
			{
				// The adapter fills a DataSet table named "UDVSachdaten", which is then handed
				// back. Any SQL or connection error ends in the catch, with AusStatus set.
				var dtA = new SQLiteDataAdapter( sql, m_DbUdv.Verbindung);
				var dt = new DataSet();
				dtA.Fill(dt, "UDVSachdaten");
				DataTableAus = dt.Tables["UDVSachdaten"];
				dtA.Dispose();
				GC.Collect();
			}
			catch(Exception ex) 
			{
				AusStatus = ex.Message + "\n\n" + ex.StackTrace; 
				return false;
			}

			return true;
		}
		//================================================================================
		//
		//
		//
		//================================================================================
		private bool Init()
		{
			// Prepares everything later steps rely on: the open attribute database, a fresh result
			// database with its insert command, the resolved ENum and identifier field aliases,
			// the source file path, and, for spatial queries, the feature numbers inside the area.
			var sql = "";


			//---
			m_DbUdv.FehlerMeldungAusgeben = false;
			AusStatus = "ok";

			// Both null and "" switch grouping off.
			if( EinGruppenFeldName != null && EinGruppenFeldName != "" )
				m_fgGruppieren = true;
			else
				m_fgGruppieren = false;


			//--- öffne Sachdatenbank...
			string ConStr;
			// The attribute connection is opened only when it is not already open, so an existing
			// connection is reused.
			if( m_DbUdv.Verbindung.State != ConnectionState.Open )
			{
				ConStr = string.Format("Data Source={0};FailIfMissing=true;Read Only=True", EinSQLitePfad);
				m_DbUdv.FehlerMeldungAusgeben = false;
				if( !m_DbUdv.Verbinden(ConStr) ) { AusStatus = m_DbUdv.AusStatus; return false; }
			}


			m_DbUdv.FehlerMeldungAusgeben = false;
			try 
			{
				// The result file is always recreated, so earlier results are lost.
				// T_Ergebnis_ENum has no key, so a number from several matching attribute rows is
				// stored several times.
				if( File.Exists(EinSQLiteErgebnis) ) File.Delete( EinSQLiteErgebnis );
				ConStr = string.Format("Data Source={0};FailIfMissing=false", EinSQLiteErgebnis ); 
				m_DbResult = new SQLiteConnection(ConStr);
				m_DbResult.Open();
				m_DbResultCmd = new SQLiteCommand(m_DbResult);

				m_DbResultCmd.CommandText = string.Format(
				                @"create table [T_Ergebnis_ENum] (   ENum        INTEGER,   GruppenWert TEXT )");
				m_DbResultCmd.ExecuteNonQuery();

				// Two positional parameters, an Int32 and a String, are prepared once.
				// UDVAuswerten sets their values and re-executes the insert for each matching row.
				m_DbResultCmd.Parameters.Clear();
				m_DbResultCmd.Parameters.Add(new SQLiteParameter(DbType.Int32));
				m_DbResultCmd.Parameters.Add(new SQLiteParameter(DbType.String));

				m_DbResultCmd.CommandText = "INSERT INTO [T_Ergebnis_ENum] VALUES( ?, ? )";
			}
			catch (Exception ex) 
			{ 
				AusStatus = ex.Message + "\n" + ex.StackTrace;
				return false; 
			}

			
			//---
			var abfrageRaeumlich = false;
			foreach( var bedingung in EinFilterBedingungen )
			{
				// Example: FeldName Art, Operator = and Wert 5 produce "Art"  "="  5, and further
				// conditions are joined by the literal backslash-n pair.
				var Texteingabe = string.Format ("\"{0}\"  \"{1}\"  {2}", 
				                                 bedingung.FeldName, bedingung.Operator, bedingung.Wert );
				if( m_FilterBedingungen != "" ) m_FilterBedingungen += "\\n";
				m_FilterBedingungen += Texteingabe;
				
				if( bedingung.FeldName == "<alle>")
					abfrageRaeumlich = true;
			}
			// A "<alle>" condition replaces the whole display text and drops every attribute
			// condition. Only the spatial selection, if any, then restricts the result.
			if( abfrageRaeumlich )
			{
				m_FilterBedingungen = "<alle>";
				EinFilterBedingungen = null;
			}
			
			
			//--- ist EinTabellenId real vorhanden?
			sql = string.Format(
					@"SELECT * FROM [_UDV:T_Sachdaten_Tabellen] WHERE Id = '{0}'", SqlText(EinTabellenId) );
			// The table id must exist in _UDV:T_Sachdaten_Tabellen; otherwise the else branch
			// fails with "Tabelle … nicht gefunden".
			if( !m_DbUdv.SQLAbfrage(sql)) { AusStatus = m_DbUdv.AusStatus; return false; }
			
			if( m_DbUdv.Reader.Read() )
			{
				//--- sind ENum Feld, FeatureClass, SdfPfad hinterlegt?
				try 
				{
					// Four configuration columns are required. Each empty one fails with a message
					// naming the table, and a missing column throws into the catch.
					m_ENumFeld	  = m_DbUdv.Reader["DALSAREX_ENumFeld"].ToString().Trim();
					if( m_ENumFeld == "" ){ AusStatus = string.Format("ENumFeld in Tabelle: {0} nicht definiert", EinTabellenId ); return false; }
					m_FeatureClass = m_DbUdv.Reader["DALSAREX_FeatureClass"].ToString().Trim();
					if( m_FeatureClass == "" ){ AusStatus = string.Format("FeatureClass in Tabelle: {0} nicht definiert", EinTabellenId ); return false; }
					m_SDFName   = m_DbUdv.Reader["DALSAREX_SDFName"].ToString().Trim();
					if( m_SDFName == "" ){ AusStatus = string.Format("SDFName in Tabelle: {0} nicht definiert", EinTabellenId ); return false; }
					m_BezeichnerFeld = m_DbUdv.Reader["BezeichnerFeld"].ToString().Trim();
					if( m_BezeichnerFeld == "" ){ AusStatus = string.Format("BezeichnerFeld in Tabelle: {0} nicht definiert", EinTabellenId ); return false; }
				} 
				catch(Exception ex) 
				{ 
					AusStatus = ex.Message + "\n" + ex.StackTrace;
					return false; 
				}
				
				m_DbUdv.Reader.Close();


				//---
				FeldInfo(EinTabellenId, m_ENumFeld, ref m_ENumFeld,  ref sql );
				FeldInfo(EinTabellenId, m_BezeichnerFeld, ref m_BezeichnerFeld, ref sql );
			}
			else
			{
				AusStatus = string.Format("Tabelle {0} nicht gefunden", EinTabellenId);
				return false; 
			}


			// Example: SDFName "Netz" becomes "Netz.sdf" for the SDF provider or "Netz.sqlite"
			// otherwise. A name already ending in either extension is left unchanged.
			m_SdfLesenPfad = Path.Combine (EinSDFOrdner, m_SDFName);
			
			if( !Regex.IsMatch(m_SdfLesenPfad, ".sdf$|.sqlite$", RegexOptions.IgnoreCase) )
			{
				m_SdfLesenPfad += m_FdoProvider == FdoDienste.FdoProvider.SDF ? ".sdf" : ".sqlite";
			}


			//---
			if( EinAbfrage == Abfrage.Fenster ||
				EinAbfrage == Abfrage.Polygon ||
			    EinAbfrage == Abfrage.Kreis ) 
			{

				//---
				if( EinAbfrage == Abfrage.Kreis )
				{
					// A circle needs exactly one centre point and a radius above zero.
					if( EinPunktFeld == null || EinPunktFeld.Count != 1 )
					{
						AusStatus = "es ist genau ein Punkt zu übergeben";
						return false;
					}
					if( EinRadius <= 0 )
					{
						AusStatus = "es ist ein Radius größer 0 zu übergeben";
						return false;
					}
				
					var MKreis = EinPunktFeld[0];
					double WinkelSchritt = 0;
					// The vertex count keeps the gap between each polygon edge and the circle at
					// 0.2 m, using π/acos(1−0.2/r). For r=1000, acos(0.9998)≈0.02 gives about 157
					// vertices. For r=10 the result is about 15.7, raised to 20, and any r≤0.2
					// also gives 20. The count is capped at 500.
					var Sehne = 0.2;      //-- Abweichung Vieleck zur Kreislinie in Meter
					if( EinRadius > Sehne )
						WinkelSchritt = Math.PI / Math.Acos(1 - (Sehne / EinRadius));

					if( WinkelSchritt < 20 )
						WinkelSchritt = 20;
					else if( WinkelSchritt > 500 )
						WinkelSchritt = 500;
					
					// The centre is replaced by the vertices. The loop steps 2π/WinkelSchritt from
					// angle 0 while the angle is below 2π, giving about WinkelSchritt points.
					EinPunktFeld.Clear();
					
					var WinkelRad = 0.0;
					while( WinkelRad < 2*Math.PI )
					{
						var p = MKreis + Komplex.Polar(EinRadius, WinkelRad);
						EinPunktFeld.Add(p);
						WinkelRad += 2*Math.PI/WinkelSchritt;
					}
				}
				else if( EinAbfrage == Abfrage.Fenster )
				{
					// A window needs exactly two opposite corners; LeseENumInPolygon expands them
					// to four.
					if( EinPunktFeld == null || EinPunktFeld.Count != 2 )
					{
						AusStatus = "es sind genau 2 Punkte zu übergeben";
						return false;
					}
				}
				else if( EinAbfrage == Abfrage.Polygon )
				{
					// A polygon needs at least three vertices. Closing the ring is left to
					// LeseENumInPolygon.
					if( EinPunktFeld == null || EinPunktFeld.Count < 3 )
					{
						AusStatus = "es sind mindestens 3 Punkte zu übergeben";
						return false;
					}
				}

				
				IConnection FdoVerb;
				try 
				{
					// The spatial search opens the source feature file read-only, using the
					// provider name from FdoDienste.
					var ProviderName = new FdoDienste( m_FdoProvider ).GibProviderName();
					FdoVerb = FeatureAccessManager.GetConnectionManager().CreateConnection( ProviderName );
					ConStr = string.Format("File={0};ReadOnly=TRUE", m_SdfLesenPfad);
					FdoVerb.ConnectionString = ConStr;
					FdoVerb.Open();
				}
				catch (Exception ex) 
				{ 
					AusStatus = string.Format("kann '{0}' nicht öffnen:\n\n{1}", m_SdfLesenPfad, ex.Message  );
					return false; 
				}

				//--- ermittle die ENum innerhalb des Polygons. Ergebnis: m_MapENumGeo
				if( !LeseENumInPolygon(FdoVerb) )
					return false;
					
				// The connection is closed only after a successful search.
				FdoVerb.Close();
			}


			return true;
		}
		//================================================================================
		//
		//
		//
		//================================================================================
		private TabellenInfo TabellenInfoLesen(string TabId)
		{
			// Reads one configuration row from _UDV:T_Sachdaten_Tabellen and replaces each field
			// name with its alias via FeldInfo. It returns null if the query fails or a required
			// field has no field row, and shows any exception in a message window before returning
			// null.
			var TabInfo = new TabellenInfo();

			try 
			{
				var sql = string.Format(
					@"SELECT * FROM [_UDV:T_Sachdaten_Tabellen] WHERE [Id] = '{0}'", SqlText(TabId));
				if( !m_DbUdv.SQLAbfrage(sql) ) return null;
			
				var r = m_DbUdv.Reader;
				if( r.Read() )
				{
					TabInfo.Id = r["Id"].ToString().Trim();
					TabInfo.DatenQuelle = r["DatenQuelle"].ToString().Trim();
					TabInfo.MutterId = r["MutterId"].ToString().Trim();
					TabInfo.MutterIdFeld = r["MutterIdFeld"].ToString().Trim();
					TabInfo.SchluesselFeld = r["SchlüsselFeld"].ToString().Trim();
					TabInfo.Tabelle = r["Tabelle"].ToString().Trim();
					TabInfo.SQL = r["SQL"].ToString().Trim();
					TabInfo.SQL_MutterIdKlausel = r["SQL_MutterIdKlausel"].ToString().Trim();
					TabInfo.SQL_Neu = r["SQL_Neu"].ToString().Trim();
					TabInfo.Titel = r["Titel"].ToString().Trim();
					
					TabInfo.Bezeichner = r["Bezeichner"].ToString().Trim();
					TabInfo.Bezeichner_Mz = r["Bezeichner_Mz"].ToString().Trim();
					TabInfo.BezeichnerFeld = r["BezeichnerFeld"].ToString().Trim();
					// A non-empty BezeichnerLangFeld takes precedence over BezeichnerFeld.
					var BezFeldLang = r["BezeichnerLangFeld"].ToString().Trim();
					if( BezFeldLang != "") TabInfo.BezeichnerFeld = BezFeldLang;
					
					TabInfo.DeskriptorFeld = r["DeskriptorFeld"].ToString().Trim();
					TabInfo.NurLesen = Convert.ToBoolean(r["NurLesen"]);
					TabInfo.StartFilter = r["StartFilter"].ToString().Trim();
					TabInfo.DALSAREX_ENumFeld = r["DALSAREX_ENumFeld"].ToString().Trim();
					TabInfo.DALSAREX_RechtswertFeld = r["DALSAREX_RechtswertFeld"].ToString().Trim();
					TabInfo.DALSAREX_HochwertFeld = r["DALSAREX_HochwertFeld"].ToString().Trim();
				}
				r.Close();

				var FeldAlias = "";
				var FeldTyp = "";

				//----------
				if( !FeldInfo(TabId, TabInfo.SchluesselFeld, ref FeldAlias, ref FeldTyp) ) return null;
				TabInfo.SchluesselFeld = FeldAlias;
				TabInfo.SchluesselFeld_Typ = FeldTyp;

				if( FeldInfo(TabId, TabInfo.DeskriptorFeld, ref FeldAlias, ref FeldTyp) )
				{
					TabInfo.DeskriptorFeld = FeldAlias;
					TabInfo.DeskriptorFeld_Typ = FeldTyp;
				}

				//----------
				if( TabInfo.MutterIdFeld != "" )
				{
					if( !FeldInfo(TabId, TabInfo.MutterIdFeld, ref FeldAlias, ref FeldTyp) ) return null;
					TabInfo.MutterIdFeld = FeldAlias;
					TabInfo.MutterIdFeld_Typ = FeldTyp;
				}
				
				//---
				if( !FeldInfo(TabId, TabInfo.BezeichnerFeld, ref FeldAlias, ref FeldTyp) ) return null;
				TabInfo.BezeichnerFeld = FeldAlias;
				
				
				//----------
				if( TabInfo.DALSAREX_ENumFeld != "" )
				{
					if( !FeldInfo(TabId, TabInfo.DALSAREX_ENumFeld, ref FeldAlias, ref FeldTyp) ) return null;
					TabInfo.DALSAREX_ENumFeld = FeldAlias;
				}
				if( TabInfo.DALSAREX_RechtswertFeld != "" )
				{
					if( !FeldInfo(TabId, TabInfo.DALSAREX_RechtswertFeld, ref FeldAlias, ref FeldTyp) ) return null;
					TabInfo.DALSAREX_RechtswertFeld = FeldAlias;
				}
				if( TabInfo.DALSAREX_HochwertFeld != "" )
				{
					if( !FeldInfo(TabId, TabInfo.DALSAREX_HochwertFeld, ref FeldAlias, ref FeldTyp) ) return null;
					TabInfo.DALSAREX_HochwertFeld = FeldAlias;
				}

				
			}
			catch(Exception ex) 
			{
				MeldungsFenster.Zeigen(ex);
				return null;
			}

			return TabInfo;
		}
		//================================================================================
		//
		//
		//
		//================================================================================
		bool FeldInfo(string TabId, string FeldName, ref string FeldAlias, ref string FeldTyp)
		{
			// The alias falls back to the field name when it is NULL, empty or blank. When no row
			// exists, the method returns false and leaves both ref arguments unchanged.
			var sql = @"
SELECT
  COALESCE(NULLIF(TRIM(feldalias), ''), feldname) AS feldalias,
  feldtyp
FROM
  [_UDV:T_Sachdaten_Felder]
WHERE
      tabellenid = '" + SqlText(TabId) + @"'
  AND feldname = '" + SqlText(FeldName) + @"' ";
			if( !m_DbUdv.SQLAbfrage(sql) ) { AusStatus = m_DbUdv.AusStatus; return false; }

			if( m_DbUdv.Reader.Read() )
			{
				FeldAlias = m_DbUdv.Reader["FeldAlias"].ToString().Trim();
				FeldTyp =   m_DbUdv.Reader["FeldTyp"].ToString().Trim();
				m_DbUdv.Reader.Close();

				return true;
			}
			return false;			
		}
		//================================================================================
		//
		//	Wert für ein SQL-Textliteral...
		//
		//================================================================================
		static string SqlText(string wert)
		{
			// Doubles single quotes so the value can sit inside '…' in SQL, for example a'b
			// becomes a''b. A null input stays null.
			return wert == null ? null : wert.Replace("'", "''");
		}
		//================================================================================
		//
		//
		//
		//================================================================================
		private string diWktStringAusPFeldErzeugen( List<Komplex> PFeldEin )
		{
			// Builds the WKT coordinate list "x y, x y". Commas are replaced by points, so a
			// culture with decimal commas still yields, for example, "1.5 2, 3 4".
			var wkt = "";
			foreach( var P in PFeldEin )
			{
				var p1 = string.Format("{0} {1}", P.Real, P.Imag).Replace(",", ".");
				if( wkt != "") wkt += ", ";
				wkt += p1;
			}
			
			return wkt;
		}
		//================================================================================
		//
		//
		//
		//
		//================================================================================
		private bool LeseENumInPolygon( IConnection FdoVerb )
		{
			// Always true; it is stored as the value for every number found.
			var ReAbfrage = true;
			
			//--- Umhüllendes Rechteck um das Polygon...
			AusFenster = new PunktMinMax();
			foreach( var P in EinPunktFeld )
				AusFenster.NeuerPunkt(P);


			if( EinAbfrage == Abfrage.Fenster )
			{
				var oben = EinPunktFeld[0];
				var unten = EinPunktFeld[1];
				// The corner nearer the origin becomes oben. Example: (10,20) and (30,5) have
				// lengths 22.4 and 30.4, so links=(10,5), rechts=(30,20), and the ring is
				// (10,20),(10,5),(30,5),(30,20).
				if( Komplex.Abs(oben) > Komplex.Abs(unten) )
				{
					var tmp = oben;
					oben = unten;
					unten = tmp;
				}
				var links = new Komplex(oben.Real, unten.Imag);
				var rechts = new Komplex(unten.Real, oben.Imag);

				EinPunktFeld.Clear();
				EinPunktFeld.Add(oben);
				EinPunktFeld.Add(links);
				EinPunktFeld.Add(unten);
				EinPunktFeld.Add(rechts);
			}


			//---
			var E1 = EinPunktFeld[0];
			var E2 = EinPunktFeld[EinPunktFeld.Count-1];
			// A WKT polygon ring must end on its first point, so the first point is appended when
			// the last one differs.
			if( E1 != E2 ) EinPunktFeld.Add(E1);

			var polygon = string.Format( "POLYGON( ({0}) )", diWktStringAusPFeldErzeugen(EinPunktFeld) );
			IFeatureReader FdoReader = null;

			try
			{
				var FdoAbfrage = (ISelect) FdoVerb.CreateCommand( CommandType.CommandType_Select );
				// The class name is qualified with the provider's schema name, as "schema:class".
				var FC = string.Format("{0}:{1}", new FdoDienste( m_FdoProvider ).GibSchemaName(), m_FeatureClass);
				FdoAbfrage.SetFeatureClassName(FC);
				var geometryFactory = new FgfGeometryFactory();
				var polyGeometry = geometryFactory.CreateGeometry( polygon );
				var polyGeometryValue = new GeometryValue( geometryFactory.GetFgf(polyGeometry) );
				// Intersects selects features that cross or touch the polygon, not only those
				// fully inside it. The geometry property must be named "Geometrie".
				var sc = new SpatialCondition( "Geometrie", SpatialOperations.SpatialOperations_Intersects, 
				                              polyGeometryValue );
				FdoAbfrage.Filter = sc;

				FdoReader = FdoAbfrage.Execute();

				if( FdoReader != null )
				{
					while( FdoReader.ReadNext() )
					{
						//--- Prüffläche habe zusätzlich zur ENum ein Integer, dessen Wert als
						//--- ENum benutzt wird...
						var mr = Regex.Match(FdoReader.GetString("ENum"), @"\d+");
						if( mr.Success )
						{
							// Example: "A-0042x" yields 42. A value without digits is skipped, and
							// a digit run beyond Int32 range throws into the catch, which returns
							// false.
							var Num = Convert.ToInt32( mr.Value );
							if( !m_MapENumGeo.ContainsKey(Num) )
								m_MapENumGeo[Num] = ReAbfrage;
						}
					}
				}

				if( FdoReader != null )
				{
					FdoReader.Close();
					FdoReader.Dispose();
				}
			}
			catch (Exception ex) 
			{ 
				AusStatus = string.Format("FdoException: {0}", ex.Message + "\n" + ex.StackTrace); 
				if( FdoReader != null )
				{
					FdoReader.Close();
					FdoReader.Dispose();
				}
				return false;
			}

			return true;
		}
		//================================================================================
		//
		//
		//
		//================================================================================
		private bool UDVAuswerten()
		{
			//---
			var IntENum = 0;
			// Runs the attribute query on the source table and keeps rows whose ENum digits pass
			// the spatial set, if there is one. Kept rows go into T_Ergebnis_ENum with their group
			// values, counts are built per group, and the method ends by building
			// T_Ergebnis_Sachdaten.
			var sql = "";

			DBFeldInfo ImportFeld = null;
			if( m_fgGruppieren )
			{
				//--- Info über die Gruppierungsspalte aus dem Excel-Import...
				var FilterTmp = new UDVFilter();
				FilterTmp.EinExcelImportRecht = true;
				FilterTmp.EinSQLitePfad = EinSQLitePfad;
				// A non-null result here means the group column comes from the Excel import, which
				// forces the join below.
				ImportFeld = FilterTmp.ExcelImportFeldEigenschaft(EinTabellenId, EinGruppenFeldName);
			}

			var AbfrageRaeumlich = EinAbfrage == Abfrage.Alles ? false : true;
			
			
			//--- SQL Filterbedingung für Sachdaten-Tabelle...
			var sqlFilterBedingungSachdaten = "";
			// FilterDefinition turns the conditions into WHERE text and reports how many
			// Excel-import fields they reference. Any such field requires the join with the import
			// table.
			var FilterExcelImportFelder = 0;
			if( EinFilterBedingungen != null )
			{
				using( var FilterTmp = new FilterDefinition() )
				{
					FilterTmp.EinFilterBedingungen = EinFilterBedingungen;
					FilterTmp.EinSQLitePfad = this.EinSQLitePfad;
					FilterTmp.EinTabellenId = this.EinTabellenId;
					sqlFilterBedingungSachdaten = FilterTmp.GibSQL( );
					FilterExcelImportFelder = FilterTmp.AusAnzahlExcelImportFelder;
					var AusDict = FilterTmp.AusExcelImportFelder;
				}
			}
			
			
			//--- nur Sachdaten-Tabelle
			sql = string.Format(@"SELECT * FROM [{0}] udv",
			                    EinTabellenId);


			//--- Excel Import da?
			if( FilterExcelImportFelder > 0 || ImportFeld != null ) 
			{
				//--- dann mit Excel-Import-Tabelle verknüpfen...
				sql = string.Format(
					@"SELECT * 
FROM [{0}] udv 
LEFT JOIN ExcelImport.[{0}] ei 
ON udv.[{1}] = ei.[{1}] 
", EinTabellenId, m_BezeichnerFeld);

				// The import database is expected next to the attribute database and is joined on
				// the identifier field alias.
				var pfad = Path.Combine (Path.GetDirectoryName( EinSQLitePfad ), "cvUdv_ExcelImport.db3");

				//--- ANSI Ansicht...
				//--- sollte schon mal hier das ga ex. nicht stattfinden, sonst riegelt attach database noch.
				//--- man landet in einer Zwickmühle: 
				//---		Excel Importfeld --> not found --> attach database
				//---		attach database --> locked
				m_DbUdv.SQLAktion("detach database ExcelImport");

				// Detaching first ignores failure and clears any earlier attachment under the same
				// name, which would otherwise make the attach fail.
				var SDBStr = string.Format("attach database \"{0}\" as ExcelImport", pfad);
				if( !m_DbUdv.SQLAktion(SDBStr) ) { AusStatus = m_DbUdv.AusStatus; return false; }
			}
				
			// The WHERE clause is appended after the optional join, so conditions may refer to
			// import columns.
			if( sqlFilterBedingungSachdaten != "" ) sql += " WHERE " + sqlFilterBedingungSachdaten;			

			if( !m_DbUdv.SQLAbfrage(sql) ) { AusStatus = m_DbUdv.AusStatus; return false; }
			
			try 
			{
				// All inserts run in one transaction on the result connection. If an exception
				// occurs before Commit, disposing the transaction rolls them back.
				using( var trans = m_DbResult.BeginTransaction() )
				{
					while( m_DbUdv.Reader.Read() )
					{
						// The digit extraction matches LeseENumInPolygon, so "A-0042x" becomes 42
						// in both and the spatial lookup finds it. Rows without digits are
						// skipped.
						var mr = Regex.Match(m_DbUdv.Reader[m_ENumFeld].ToString(), @"\d+");
						if( mr.Success )
						{
							IntENum = Convert.ToInt32( mr.Value );
							if( !AbfrageRaeumlich || m_MapENumGeo.ContainsKey(IntENum) )
							{
								if( m_ENumListe.Length != 0) m_ENumListe.Append(", ");
								m_ENumListe.Append("'" + IntENum.ToString() + "'");

								var GruppenWert = "";
								if( m_fgGruppieren )
								{
									GruppenWert = m_DbUdv.Reader[EinGruppenFeldName].ToString().Trim();
									// Empty group values are collected under "keine Angabe", so
									// they form a group of their own.
									if( GruppenWert == "" ) GruppenWert = "keine Angabe";
								}

								m_DbResultCmd.Parameters[0].Value = IntENum;
								m_DbResultCmd.Parameters[1].Value = GruppenWert;
								m_DbResultCmd.ExecuteNonQuery();
							}
						}
					}

					m_DbUdv.Reader.Close();
					trans.Commit();
				}
			}
			catch (Exception ex) 
			{ 
				AusStatus = ex.Message + "\n" + ex.StackTrace;
				return false; 
			}
			if( m_ENumListe.Length == 0 )
			{
				AusStatus = "kein Objekt entspricht der Filterbedingung!";
				return false; 
			}

			// Groups are numbered by size. The largest group gets FarbNr 1, which SDFSchreiben
			// turns into the theme "Gruppe_1".
			var Farbnr = 1; 
			if( m_fgGruppieren )
			{
				AusGruppenInfo = new List<GruppenInfo>();
				sql = string.Format(
					@"SELECT GruppenWert, count(*) as Anzahl FROM [T_Ergebnis_ENum] GROUP BY [GruppenWert] ORDER BY 2 desc");

				try
				{
					// Reuses the insert command with new text. The grouping counts rows, so
					// duplicate numbers count more than once.
					m_DbResultCmd.CommandText = sql;
					var reader = m_DbResultCmd.ExecuteReader();
					while( reader.Read() )
					{
						var Info = new GruppenInfo();
						Info.GruppenWert = reader["GruppenWert"].ToString().Trim();
						Info.Anzahl = Convert.ToInt32( reader["Anzahl"] );
						Info.FarbNr = Farbnr++; 
						AusGruppenInfo.Add( Info );
					}
					reader.Close();
				}
				catch( Exception ex )
				{
					AusStatus = ex.Message + "\n" + ex.StackTrace;
					return false;
				}

				// More than 255 distinct group values are rejected after the counts are built.
				if( AusGruppenInfo.Count > 255 )
				{
					AusStatus = string.Format("{0} verschiedene Gruppierungswerte, zulässig sind max. 255", AusGruppenInfo.Count); 
					return false;
				}
			}

			if( !ErgebnisSachdatenTabelleSchreiben() )	
				return false;

			return true;
		}
		//================================================================================
		//
		//
		//
		//================================================================================
		bool ErgebnisSachdatenTabelleSchreiben()
		{
			//--- Rechtegruppe: Feldgruppen ausblenden...
			var sql = @"
SELECT 
  fga.FeldGruppenMuster
FROM
  [_UDV:T_Vwg_AKS_Rechte_Gruppen] rg,
  [_UDV:T_Vwg_AKS_Feldgruppen_Ausblenden] fga
WHERE
      rg.id = fga.id_Rechtegruppe
  AND rg.GruppenName = '" + SqlText(m_RechteGruppe) + @"'
  AND fga.TabellenId = '" + SqlText(EinTabellenId) + @"' ";
			// Entries are regular expressions matched case-insensitively against each field's
			// group. If the query fails, no groups are hidden.
			var FeldgruppenAusblenden = new List<string>();
			if( m_DbUdv.SQLAbfrage( sql ) )
			{
				while( m_DbUdv.Reader.Read() )
				{
					var r = m_DbUdv.Reader[0].ToString();
					FeldgruppenAusblenden.Add( r );
				}
				m_DbUdv.Reader.Close();
			}
			
			
			//---
			string GibSqliteDatentyp( string feldTyp )
			{
				// Maps .NET type names to SQLite column types, with Boolean stored as INTEGER. Any
				// other name, including an empty one, falls back to TEXT.
				switch( feldTyp )
				{
					case "String":
					case "DateTime":
					case "Guid":
						feldTyp = "TEXT";
						break;
					case "Double":
					case "Single":
					case "Decimal":
						feldTyp = "REAL";
						break;
					case "Boolean":
					case "Int16":
					case "Int32":
					case "Int64":
						feldTyp = "INTEGER";
						break;
					default:
						feldTyp = "TEXT"; //--- Weiche...
						break;
				}

				return feldTyp;
			}
			
			
			//--- ----------
			var DbSQLite = new DBSQLite();
			DbSQLite.FehlerMeldungAusgeben = false;
			
			// BezeichnerFeld and SchluesselFeld arrive here as aliases, matching the column names
			// read below.
			var TabInfo = TabellenInfoLesen(this.EinTabellenId);
			var BezFeldName = TabInfo.BezeichnerFeld;
			var SchluesselFeldName = TabInfo.SchluesselFeld;

			// Case-insensitive set of all configured column names. Excel-import columns with these
			// names are not added a second time.
			var SpaltenSet = new HashSet<string>(
						StringComparer.OrdinalIgnoreCase);

			//--- Spalten...
			sql = @"
SELECT
  COALESCE(NULLIF(TRIM(feldalias), ''), feldname) AS feldalias, 
  feldgruppe, 
  sichtbar,
  feldtyp
FROM
  [_UDV:T_Sachdaten_Felder]
WHERE
  tabellenid = '" + SqlText(this.EinTabellenId) + @"'
ORDER BY
  feldgruppe, 
  feldindex ";
			if( !m_DbUdv.SQLAbfrage(sql) ) 
				{ AusStatus = m_DbUdv.AusStatus; return false; }
			
			// The identifier column always comes first, both in the select list and in the CREATE
			// statement.
			var FeldListe = "udv.[" + BezFeldName + "]";
			var sqlCreate = new StringBuilder ("CREATE TABLE T_Ergebnis_Sachdaten\n(");
			sqlCreate.AppendLine();
			// %#%# stands for the identifier's type until its field row is read. For example,
			// "[Name] %#%#," becomes "[Name] TEXT,".
			sqlCreate.Append("  [" + BezFeldName + "] %#%#,");
			var SchluesselTyp = "TEXT";
			while( m_DbUdv.Reader.Read() )
			{
				var spalte = m_DbUdv.Reader[0].ToString();
				var feldgruppe = m_DbUdv.Reader[1].ToString();
				var FeldTyp = m_DbUdv.Reader.GetString(3);
				FeldTyp = GibSqliteDatentyp(FeldTyp);
				
				if( spalte == SchluesselFeldName )
					SchluesselTyp = FeldTyp;
				if( spalte == BezFeldName )
					sqlCreate.Replace("%#%#", FeldTyp);
				
				SpaltenSet.Add( spalte );
				
				// A column is hidden when any hide pattern matches its field group.
				var gefunden = false;
				foreach( var fg in FeldgruppenAusblenden )
				{
					if( Regex.IsMatch(feldgruppe, fg, RegexOptions.IgnoreCase) )
					{
						gefunden = true;
						break;
					}	
				}
					
				// A column is included only when it is not hidden, its sichtbar value is 1, ja or
				// true in any case, and it is not the identifier already placed first.
				if( !gefunden &&
					Regex.IsMatch(m_DbUdv.Reader[2].ToString(), @"^(1|ja|true)$", 
					              RegexOptions.IgnoreCase) &&
				    spalte != BezFeldName )
				{
					if( FeldListe != "" ) FeldListe += ", ";
					FeldListe += "udv.[" + spalte.Trim() + "]" ;
					
					sqlCreate.AppendLine();
					sqlCreate.Append("  [" + spalte.Trim() + "] " + FeldTyp + ",");
				}
			}
			m_DbUdv.Reader.Close();
			
			
			//--- Schlüsselfeld nachtragen, wenn nicht schon...
			if( !Regex.IsMatch(FeldListe, @"udv\.\[" + SchluesselFeldName + @"\]", RegexOptions.IgnoreCase) )
			{
				FeldListe = FeldListe + ", udv.[" + SchluesselFeldName + "]";
				sqlCreate.AppendLine();
				sqlCreate.Append("  [" + SchluesselFeldName + "] " + SchluesselTyp + ",");;
			}
			
			
			//--- Sortierindex nachtragen, wenn nicht schon...
			if( !Regex.IsMatch(FeldListe, @"udv.\[_UDVSortierIndex\]", RegexOptions.IgnoreCase) )
			{
				FeldListe += ", udv.[_UDVSortierIndex]";
				sqlCreate.AppendLine();
				sqlCreate.Append("  [_UDVSortierIndex] INTEGER,");
			}

			
			//--- Excel-Import-Tabelle ranhängen...
			var ExcelImportTabelle = false;
			var ExImportSpaltenNamen = "";
			if( EinExcelImportRecht )
			{
				var pfad = Path.Combine (Path.GetDirectoryName( EinSQLitePfad ), "cvUDV_ExcelImport.db3");
				if( File.Exists(pfad) ) 
				{
					using( var impDb = new DBFactory() )
					{
						impDb.FehlerMeldungAusgeben = false;
						var ConStr = "Data Source=" + pfad + ";Version=3;FailIfMissing=True;Read Only=True";
						if( impDb.Verbinden("System.Data.SQLite", ConStr) )
						{
							// Checks sqlite_master for a table named like EinTabellenId in the
							// import database.
							sql = string.Format(
								@"SELECT 1 
FROM sqlite_master 
WHERE type = 'table' AND name = '{0}'", SqlText(EinTabellenId));
							if( !impDb.SQLAbfrage(sql) ) { AusStatus = impDb.AusStatus; return false; }
							
							if( impDb.Reader.Read() )
							{
								ExcelImportTabelle = true;
								impDb.Reader.Close();
								// Only import columns missing from the attribute table are added,
								// selected through the alias ei.
								foreach( DBFeldInfo Feld in impDb.Felder("[" + EinTabellenId + "]") )
								{
	    					  		if( !SpaltenSet.Contains(Feld.Name) ) 
									{
										ExImportSpaltenNamen += ", ei.[" + Feld.Name + "]";
										var fieldType = Feld.Typ;
										fieldType = GibSqliteDatentyp(fieldType);

										sqlCreate.AppendLine();
										sqlCreate.Append("  [" + Feld.Name + "] " + fieldType + ",");
	    					  		}
   								}
							}
						}
					}
				}
			}

			
			//--- --->
			sqlCreate.Remove(sqlCreate.Length - 1, 1);
			// The Remove just above dropped the comma after the last column definition, and the
			// statement is closed here.
			sqlCreate.AppendLine();
			sqlCreate.AppendLine(")");

			
			//--- Verbindung herstellen...
			if( DbSQLite.Verbindung.State == ConnectionState.Closed )
			{
				// FailIfMissing=true is possible because Init has already created the result file.
				var ConStr = string.Format("Data Source={0};FailIfMissing=true", this.EinSQLiteErgebnis );
				DbSQLite.FehlerMeldungAusgeben = false;
				if( !DbSQLite.Verbinden(ConStr) ) { AusStatus = DbSQLite.AusStatus; return false; }
			}


			//--- 
			//--- neue Tabelle anlegen...
			//--- eingehende Daten anfügen...

			//--- Sprachumschaltung SQL...
			var ENumFeldAlias = "";
			var BezFeldAlias = "";
			var ENumFeld = "";
			var BezFeld = "";

			sql = string.Format(
				"SELECT DALSAREX_ENumFeld, BezeichnerFeld FROM [_UDV:T_Sachdaten_Tabellen] WHERE Id = '{0}'", 
					SqlText(EinTabellenId) );
			// The raw ENum and identifier field names are read again and mapped to aliases. An
			// empty alias falls back to the raw name.
			if( !m_DbUdv.SQLAbfrage(sql) ) { AusStatus = m_DbUdv.AusStatus; return false; }

			if( m_DbUdv.Reader.Read() )
			{
				ENumFeld = m_DbUdv.Reader[0].ToString();
				BezFeld = m_DbUdv.Reader[1].ToString();
				m_DbUdv.Reader.Close();
			}
			
			sql = string.Format(
				"SELECT FeldAlias FROM [_UDV:T_Sachdaten_Felder] WHERE TabellenId = '{0}' AND FeldName = '{1}' ",
				SqlText(EinTabellenId), SqlText(ENumFeld) );
			if( !m_DbUdv.SQLAbfrage(sql) ) { AusStatus = m_DbUdv.AusStatus; return false; }
			if( m_DbUdv.Reader.Read() )
			{
				ENumFeldAlias = m_DbUdv.Reader[0].ToString();
				m_DbUdv.Reader.Close();
			}
			if( ENumFeldAlias == "" ) ENumFeldAlias = ENumFeld;
			
			sql = string.Format(
				"SELECT FeldAlias FROM [_UDV:T_Sachdaten_Felder] WHERE TabellenId = '{0}' AND FeldName = '{1}' ",
				SqlText(EinTabellenId), SqlText(BezFeld) );
			if( !m_DbUdv.SQLAbfrage(sql) ) { AusStatus = m_DbUdv.AusStatus; return false; }
			if( m_DbUdv.Reader.Read() )
			{
				BezFeldAlias = m_DbUdv.Reader[0].ToString();
				m_DbUdv.Reader.Close();
			}
			if( BezFeldAlias == "" ) BezFeldAlias = BezFeld;


			//--- sachdaten db attachen...
			sql = string.Format("attach database \"{0}\" as UDV", 
			                    this.EinSQLitePfad);
			// The attribute database is attached as UDV. Unqualified table names in the INSERT
			// resolve to it because the result database has no such table.
			if( !DbSQLite.SQLAktion(sql) ) { AusStatus = DbSQLite.AusStatus; return false; }
	
		
			//--- 
			sqlCreate.AppendLine(";");


			//--- ohne Excel-Import...
			if( !ExcelImportTabelle )
			{
				// T_Ergebnis_ENum can hold a number several times, which would repeat joined rows.
				// DISTINCT collapses identical rows.
				sqlCreate.AppendLine(@"
INSERT INTO T_Ergebnis_Sachdaten
SELECT DISTINCT
  " + FeldListe + @" 
FROM
  [" + EinTabellenId + @"] udv JOIN t_ergebnis_enum erg
                        ON   udv.[" + ENumFeldAlias + @"] = erg.enum; ");
				sql = sqlCreate.ToString();
			}
			else //--- mit Excel-Import...
			{
				var impPfad = Path.Combine (Path.GetDirectoryName( EinSQLitePfad ), "cvUdv_ExcelImport.db3");
				DbSQLite.SQLAktion("detach database ExcelImport");

				var SDBStr = string.Format("attach database \"{0}\" as ExcelImport", impPfad);
				if( !DbSQLite.SQLAktion(SDBStr) ) { AusStatus = DbSQLite.AusStatus; return false; }
				

				// The IN subquery filters by number without multiplying rows. The LEFT JOIN keeps
				// attribute rows that have no import match, leaving their import columns NULL.
				sqlCreate.AppendLine(@"
INSERT INTO T_Ergebnis_Sachdaten
SELECT
  " + FeldListe + ExImportSpaltenNamen + @"
FROM
  [" + EinTabellenId + @"] udv LEFT JOIN ExcelImport.[" + EinTabellenId + @"] ei
                        ON        udv.[" + BezFeldAlias + @"] = ei.[" + BezFeldAlias + @"]
WHERE 
  [" + ENumFeldAlias + @"] IN (
                        SELECT
                          enum
                        FROM
                          t_ergebnis_enum
                       ); ");
												
				sql = sqlCreate.ToString();
			}
			
			
			//---
			if( !DbSQLite.SQLAktion(sql) ) { AusStatus = DbSQLite.AusStatus; return false; }
			// Closes the connection that carries the attachments.
			DbSQLite.Schliessen();
			
			return true;
		}
		//================================================================================
		//
		//
		//
		//
		//================================================================================
		private bool SDFSchreiben()
		{
			// Recreates the result feature file and bulk-copies the source features whose ENum is
			// in T_Ergebnis_ENum. Copied features are tagged with a Thema "Gruppe_n" and a filter
			// tooltip, per group when grouping. AusFenster is then recomputed from the written
			// geometries.
			try 
			{
				if( File.Exists(EinSdfErgebnis) ) File.Delete( EinSdfErgebnis );
			} 
			catch(Exception ex) 
			{ 
				AusStatus = string.Format("kann {0} nicht löschen!\n\n{1}", EinSdfErgebnis, ex.Message); 
				return false; 
			}



			//--- Die eigentlichen Quelldaten werden dynamisch generiert....
			try 
			{
				//--- hier wird das SDF angelegt...
				var ConMng = FeatureAccessManager.GetConnectionManager();
				var ProvDienst = new FdoDienste( m_FdoProvider );
				// FdoDienste creates the empty target file. Its own connection is closed before
				// the bulk copy opens a separate one.
				var ok = ProvDienst.SDFErzeugen( EinSdfErgebnis );
				if( !ok ) { AusStatus = ProvDienst.AusStatus; return false; }
				ProvDienst.VerbindungSchliessen();

				var bulkCopy = new BulkCopy();
				bulkCopy.TransactionSize = 10000;
				
				//--- standard option...
				bulkCopy.Options = 4; 
				
				//--- Quelle:
				var SourceConnection = ConMng.CreateConnection(ProvDienst.GibProviderName());
				var SourceSDFPath = m_SdfLesenPfad;

				var ConStr = string.Format("File={0};ReadOnly=TRUE", SourceSDFPath);		//--- Sdf-Datei...
				SourceConnection.ConnectionString = ConStr;
				try { SourceConnection.Open(); } 
				catch(Exception ex) 
				{ 
					AusStatus = ex.Message + "\n" + ex.StackTrace + "\n\n" + SourceSDFPath;
					return false;
				}

				var TargetConnection = ConMng.CreateConnection(ProvDienst.GibProviderName());
				ConStr = string.Format("File={0};ReadOnly=FALSE", EinSdfErgebnis);		//--- Provider kann auch Sqlite sein...
				TargetConnection.ConnectionString = ConStr;
				try { TargetConnection.Open(); } 
				catch(Exception ex) 
				{ 
					AusStatus = ex.Message + "\n" + ex.StackTrace + "\n\n" + EinSdfErgebnis;
					return false;
				}


				var TargetCaps = TargetConnection.ConnectionCapabilities;
				TargetCaps.SupportsTransactions();


				//--- Schema mapping:
				bulkCopy.SourceConnection = SourceConnection;
				bulkCopy.TargetConnection = TargetConnection;
				var Schemas = bulkCopy.MappingSchemas;
				var schemaMapping = new MappingSchema();
				schemaMapping.SourceSchemaName = schemaMapping.TargetSchemaName = 
					ProvDienst.GibSchemaName();
				Schemas.Add(schemaMapping);


				//--- die auszuwählenen Objekte an die bestehenden Klassen dranhängen!
				//--- Filter on source class...
				var ListENum = new StringBuilder();
				// Every stored number is collected, duplicates included, and the list is also
				// exposed as AusENumListe.
				m_DbResultCmd.CommandText = string.Format("SELECT ENum FROM [T_Ergebnis_ENum]");
				var reader = m_DbResultCmd.ExecuteReader();
				while( reader.Read() )
				{
					if( ListENum.Length > 0 ) ListENum.Append(", ");
					ListENum.Append("'" + reader["ENum"].ToString() + "'");
				}
				reader.Close();


				AusENumListe = ListENum.ToString();
				
				if(!m_fgGruppieren)
				{
					// Example: "ENum in ( '12', '15' )", with the numbers compared as quoted
					// strings.
					var filter = string.Format("ENum in ( {0} )", ListENum.ToString());
					var MappingClasses = schemaMapping.MappingClasses;
					var mappingClass = new Autodesk.Fdo.Fdo.Utilities.BulkCopy.MappingClass();
					mappingClass.SourceClassName = m_FeatureClass;
					mappingClass.TargetClassName = m_FeatureClass;
					mappingClass.Filter = Filter.Parse(filter);
					MappingClasses.Add(mappingClass);

					//--- Datenabgleich...
					bulkCopy.Execute();


					//--- Thema aktualiseren...
					var PfadNeu = "Gruppe_1";
					// Every copied feature gets Thema "Gruppe_1", and that value then selects the
					// same features for the tooltip update.
					SDFPropertyAktualisieren(TargetConnection, "Thema", filter, PfadNeu);


					//--- TooltipDyn Property aktualisieren...
					filter = "Thema = 'Gruppe_1'";
					// The tooltip begins with two literal backslash-n pairs, followed by the
					// condition text built in Init.
					var TooltipNeu = string.Format("\\n\\nFilterbedingung:\\n{0}", m_FilterBedingungen);
					SDFPropertyAktualisieren(TargetConnection, "TooltipDyn", filter, TooltipNeu);
				}
				else
				{
					// Each number is copied only once. A number appearing under several group
					// values goes to the first group processed, which is the largest.
					var tmpENumSet = new Dictionary<string, bool>();
					foreach( var item in AusGruppenInfo )
					{
						ListENum = new StringBuilder();
						m_DbResultCmd.CommandText = string.Format(@"SELECT ENum FROM [T_Ergebnis_ENum] WHERE GruppenWert = '{0}'", item.GruppenWert.Replace("'", "''") );
						reader = m_DbResultCmd.ExecuteReader();
						while( reader.Read() )
						{
							var id = reader["ENum"].ToString();
							if( !tmpENumSet.ContainsKey(id) )
							{
								tmpENumSet[id] = ok;
								if( ListENum.Length > 0 ) ListENum.Append(", ");
								ListENum.Append("'" + id + "'");
							}
						}
						reader.Close();
						
						// Groups whose numbers were all taken by earlier groups copy nothing and
						// get no theme.
						if( ListENum.Length != 0 )
						{
							var filter = string.Format("ENum in ( {0} )", ListENum.ToString());
							var MappingClasses = schemaMapping.MappingClasses;
							var mappingClass = new Autodesk.Fdo.Fdo.Utilities.BulkCopy.MappingClass();
							mappingClass.SourceClassName = m_FeatureClass;
							mappingClass.TargetClassName = m_FeatureClass;
							mappingClass.Filter = Filter.Parse(filter);
							MappingClasses.Add(mappingClass);

							//--- Datenabgleich...
							bulkCopy.Execute();

							//--- Thema aktualisieren...
							var PfadNeu = string.Format("Gruppe_{0}", item.FarbNr);
							// "Gruppe_" plus FarbNr ties the features to their AusGruppenInfo
							// entry.
							SDFPropertyAktualisieren(TargetConnection, "Thema", filter, PfadNeu);

							//--- TooltipDyn Property aktualisieren ---
							filter = string.Format("Thema = '{0}'", PfadNeu);
							var TooltipNeu = string.Format("\\n\\nFilterbedingung:\\n{0}\\n\\nGruppierung: {1} = {2}", m_FilterBedingungen, this.EinGruppenFeldName, item.GruppenWert );
							SDFPropertyAktualisieren(TargetConnection, "TooltipDyn", filter, TooltipNeu);

							MappingClasses.Clear();
						}
					}
				}

				//---
				TargetCaps.SupportsTransactions();
				SourceConnection.Close();
				TargetConnection.Close();
				

				//--- ermittle das Sdf-Umhüllende...
				AusFenster = new PunktMinMax();
				ConStr = string.Format("File={0};ReadOnly=TRUE", this.EinSdfErgebnis);		//--- Provider kann auch Sqlite sein...
				TargetConnection.ConnectionString = ConStr;
				TargetConnection.Open();

				var geometryFactory = new FgfGeometryFactory();

				var FileCmd = (ISelect) TargetConnection.CreateCommand( CommandType.CommandType_Select );
				var FC = string.Format("{0}:{1}", ProvDienst.GibSchemaName(), m_FeatureClass);
				FileCmd.SetFeatureClassName(FC);
				var FileReader = FileCmd.Execute();
				if( FileReader != null )
				{
					while( FileReader.ReadNext() )
					{
						var geoProp = FileReader.GetGeometry("Geometrie");	//--- FGF-Binärgeometrie...
						var geometry = geometryFactory.CreateGeometryFromFgf(geoProp);
						var typ = geometry.DerivedType;
						
						// The extent source depends on the class name. Polygon uses polygon or
						// multipolygon envelopes, Polylinie is cast to a line string, and Symbol
						// and Text use the point position. Other class names leave AusFenster
						// empty.
						if( m_FeatureClass == "Polygon" )
						{
							if( typ == GeometryType.GeometryType_Polygon )
							{
								var polygon = (IPolygon) geometry;
								var MinP = new Komplex( polygon.Envelope.MinX, polygon.Envelope.MinY );
								AusFenster.NeuerPunkt(MinP);
								MinP = new Komplex( polygon.Envelope.MaxX, polygon.Envelope.MaxY );
								AusFenster.NeuerPunkt(MinP);
							}
							else if( typ == GeometryType.GeometryType_MultiPolygon )
							{
								var multiPolygon = (IMultiPolygon) geometry;
								var MinP = new Komplex( multiPolygon.Envelope.MinX, multiPolygon.Envelope.MinY );
								AusFenster.NeuerPunkt(MinP);
								MinP = new Komplex( multiPolygon.Envelope.MaxX, multiPolygon.Envelope.MaxY );
								AusFenster.NeuerPunkt(MinP);
							}
						}
						else if( m_FeatureClass == "Polylinie" )
						{
								var lineString = (ILineString) geometry;
								var MinP = new Komplex( lineString.Envelope.MinX, lineString.Envelope.MinY );
								AusFenster.NeuerPunkt(MinP);
								MinP = new Komplex( lineString.Envelope.MaxX, lineString.Envelope.MaxY );
								AusFenster.NeuerPunkt(MinP);
						}
						else if( m_FeatureClass == "Symbol" || m_FeatureClass == "Text" )
						{
							var pos = ((IPoint)geometry).Position;
							var MinP = new Komplex(pos.X, pos.Y);
							AusFenster.NeuerPunkt(MinP);
						}
					}
				}
				if( FileReader != null )
				{
					FileReader.Close();
					FileReader.Dispose();
				}
				
				TargetConnection.Close();
			}
			catch (Exception ex) 
			{ 
				AusStatus = ex.Message + "\n" + ex.StackTrace;
				return false; 
			}

			return true;
		}
		//================================================================================
		//
		//
		//
		//================================================================================
		private int SDFPropertyAktualisieren(IConnection FdoVerb, string PropName, string Filter, 
		                                     string WertNeu)
		{
			// Sets one string property on every feature matching the FDO filter text. It returns
			// the count from Execute, or 0 after an exception with AusStatus set.
			var propertyValue = new PropertyValue();
			// The schema name depends on the provider: CyraRia for FGF, Default otherwise.
			var Schema = m_FdoProvider == FdoDienste.FdoProvider.SDF ? "CyraRia" : "Default";
			
			try 
			{
				var updater = (IUpdate) FdoVerb.CreateCommand( CommandType.CommandType_Update );
				updater.SetFeatureClassName(Schema + ":" + m_FeatureClass);
				updater.SetFilter(Filter);
				var propertyValueCollection = updater.PropertyValues;
				var pValue = new DataValue(WertNeu);
				propertyValue.SetName(PropName);
				propertyValue.Value = pValue;
				propertyValueCollection.Add(propertyValue);
				var Re = updater.Execute();

				return Re;
			} 
			catch(Exception ex) 
			{ 
				AusStatus = ex.Message + "\n" + ex.StackTrace;
				return 0;
			}
		}
		//================================================================================
		//
		//
		//
		//================================================================================
		private bool DataTableErzeugen()
		{
			//--- liefert die DataTable für die geöffneten SQLite...
			//--- ist zcb. für den direkt Ausdruck...
			
			var Tab = TabellenInfoLesen( EinTabellenId  );
			if( Tab != null )
			{
				
				AusDataTableSpalteENum = Tab.DALSAREX_ENumFeld;
				AusDataTableSpalteSchluesselWert = Tab.SchluesselFeld;
				AusDataTableSpalteRechtswert = Tab.DALSAREX_RechtswertFeld;
				AusDataTableSpalteHochwert = Tab.DALSAREX_HochwertFeld;
			}


			//---
			var tmpDbSQLite = new DBSQLite();
			// A separate short-lived connection is opened and closed on both the success and error
			// paths.
			var ConStr = string.Format("Data Source={0};FailIfMissing=true", EinSQLiteErgebnis );
			tmpDbSQLite.FehlerMeldungAusgeben = false;
			if( !tmpDbSQLite.Verbinden(ConStr) ) { AusStatus = tmpDbSQLite.AusStatus; return false; }

			var sql = "SELECT * FROM [T_Ergebnis_Sachdaten] ORDER BY [_UDVSortierIndex]";
			
			try 
			{
				var dtA = new SQLiteDataAdapter( sql, tmpDbSQLite.Verbindung);
				var dt = new DataSet();
				dtA.Fill(dt, "UDVSachdaten");
				AusDataTable = dt.Tables["UDVSachdaten"];
				dtA.Dispose();
				GC.Collect();
			}
			catch(Exception ex) 
			{ 
				AusStatus = ex.Message + "\n\n" + ex.StackTrace;
				tmpDbSQLite.Schliessen();
				return false;
			}
			tmpDbSQLite.Schliessen();


			return true;
		}
		//================================================================================
		//
		//
		//
		//================================================================================
		private void Schliessen()
		{
			// Disposes the attribute wrapper, the result connection and the command. Any exception
			// is swallowed, so closing never reports a failure.
			try 
			{
				//--- Datenbanken...
				if ( m_DbUdv != null ) m_DbUdv.Dispose();
				if ( m_DbResult != null ) m_DbResult.Dispose();

				//--- Objekte...
				if ( m_DbResultCmd != null ) m_DbResultCmd.Dispose(); 

				GC.Collect();
			}
			catch(Exception) {}
		}
		//================================================================================
		//
		//
		//
		//================================================================================
		public void Dispose()
		{
			// Dispose and the finalizer both route to Schliessen.
			Schliessen();
		}
		//================================================================================
		//
		//
		//
		//================================================================================
		~DALSAREXAnalyse()
		{
			Dispose();
		}
    


	} //--- class
}
