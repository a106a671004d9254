/*
 * Stores portal "Vorgang" JSON documents in Oracle and spreads their values over the T_HAPORT
 * tables. Init opens a connection, prepares two parameterised CLOB commands and loads the mapping
 * table t_haport_vwg_att. For each document, VorgangSchreiben deletes any row with the same
 * numeric id and stores the raw JSON under a fresh GUID. VorgangParsen then walks the JSON tokens
 * and turns every mapped property into an UPDATE, or into an INSERT plus UPDATE, on the matching
 * table. Problems during parsing do not stop the run; they are collected and written to
 * JSON_STATUS of the Vorgang row. Loeschen removes Vorgang rows by their id only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;

using System.Data;
using System.Data.Common;

using System.Windows.Forms;

using Newtonsoft.Json;

namespace syvaVio.LORBEVEL.Hausanschlussportal.OracleSchreiben
{
	//
	//-- JSON - Attribute Lesen
	//-- 
	public class JSONAttribut
	{
		/// <summary>
		/// One row of t_haport_vwg_att. A JSON property is mapped when ora_tabelle, json_gruppe and
		/// json_attribut together match exactly one row. json_typ selects the conversion and
		/// ora_spalte names the target column.
		/// </summary>
		public int    lfdnr;
		public string json_objekt;
		public string json_gruppe;
		public string json_attribut;
		public string json_typ;
		public string ora_tabelle;
		public string ora_spalte;
	}
	
	public class CActivityBodyUpdate
	{
		/// <summary>
		/// Activity body waiting to be written through the CLOB command. id_guid is the GUID of the
		/// activity row it belongs to.
		/// </summary>
		public string body;
		public string id_guid;
	}
	
	
	//
	//-- Class JSONNachOracle
	//--
	public class JSONNachOracle
	{
		public string AusStatus { get; set; }
		
		private bool m_fgSYVELIOUmfeld;
		
		private SYVELIO.DBFactory m_DbOra;

		/// <summary>
		/// Prepared in Init with positional parameters that are filled by index later, so the order
		/// of Parameters.Add must match the indexes used in VorgangSchreiben and VorgangParsen.
		/// </summary>
		private DbCommand m_DbCmd_InsertCLOB;
		private DbCommand m_DbCmd_UpdateCLOB;
		
		/// <summary>
		/// GUID of the Vorgang row currently being handled. VorgangParsen uses it in every UPDATE
		/// and INSERT it builds, so it must be set by VorgangSchreiben first.
		/// </summary>
		private string m_Vorgang_IdGuid;
		
		List<JSONAttribut> m_JSONAttributListe = new List<JSONAttribut>();
		
		private string m_OraDataSource;

		//
		//-- Funktionen
		//
		
		//
		//-- Konstruktor
		//
		public JSONNachOracle( string OraDataSourceEin )
		{
			m_OraDataSource = OraDataSourceEin;
		}
		
		/// <summary>
		/// Each document is written in list order, and the first one that fails stops the rest.
		/// AusStatus becomes "ok" only when all documents succeed.
		/// </summary>
		public bool Ausfuehren( List<string> JSONFeldEin, bool fgSYVELIOUmfeld = true )
		{
			m_fgSYVELIOUmfeld = fgSYVELIOUmfeld;
			// Init runs on every call, opening a new connection and reading the mapping table
			// again.
			if( ! Init() ) { return false; }
			
			foreach( var JSONEin in JSONFeldEin)
			{
				if( ! VorgangSchreiben( JSONEin ) ) { return false; }
			}

			AusStatus = "ok";
			return true;
		}
		
		/// <summary>
		/// Deletes Vorgang rows for each document's id without parsing the rest of the JSON.
		/// </summary>
		public bool Loeschen( List<string> JSONFeldEin, bool fgSYVELIOUmfeld = true )
		{
			m_fgSYVELIOUmfeld = fgSYVELIOUmfeld;
			if( ! Init() ) { return false; }
			
			foreach( var JSONEin in JSONFeldEin)
			{
				if( ! VorgangLoeschen( JSONEin ) ) { return false; }
			}

			AusStatus = "ok";
			return true;
		}

		private bool Init()
		{
			string OPTTCHProvider    = "Oracle.ManagedDataAccess.Client";
			
			string OPTTCHConnection  = @"Data Source=^Datenquelle;User Id=^Anmeldename;Password=^Kennwort;Validate Connection=True;Pooling=False;";

			// Standard-Verbindungs-Parameter
			string empfangX  = m_OraDataSource;
			string empfang_x_sb_user_processed  = "LORBEVEL_SACHINFO";
			string empfang_x_sb_pwd_processed   = "<password>";

			// Oracle-Verbindung aufbauen
			//
			m_DbOra  = new SYVELIO.DBFactory();
			
			// keine Fehlermeldung bei SQLFehler/Reconnect, weil das JSON-Vorgangsobjekt ggf. erstellt wird !
			m_DbOra.FehlerMeldungAusgeben = false;
			
			// The ^ placeholders in the template are swapped for data source, user and password.
			// Pooling is off, so each Init gets its own physical connection.
			string ConnectOraString = OPTTCHConnection.Replace( "^Datenquelle",  empfangX )
			                                          .Replace( "^Anmeldename",  empfang_x_sb_user_processed )
			                                          .Replace( "^Kennwort",     empfang_x_sb_pwd_processed );
			if( ! m_DbOra.Verbinden( OPTTCHProvider, ConnectOraString ) )
			{
				AusStatus = m_DbOra.AusStatus;
				return false;
			}
			
			string Anweisung;
			DbParameter DbParam;
			
			//
			//-- create Prepared Commands
			//
			try
			{
				//-------------------------------------------
				//-- insert into t_haport_vorgaenge
				//-------------------------------------------
				m_DbCmd_InsertCLOB = m_DbOra.m_DbFactory.CreateCommand();
				m_DbCmd_InsertCLOB.Connection  = m_DbOra.Verbindung;
				m_DbCmd_InsertCLOB.CommandText = @"
		INSERT INTO t_haport_vorgaenge (  id, id_guid, json_clob )
		VALUES ( :id, :id_guid, :json_clob )";

				// Paramter
				DbParam = m_DbOra.m_DbFactory.CreateParameter();
				// Parameter 0 is id, 1 is id_guid and 2 is json_clob, matching the :id, :id_guid,
				// :json_clob order in the SQL.
				DbParam.ParameterName = "id";
				DbParam.DbType        = DbType.Int32;
				m_DbCmd_InsertCLOB.Parameters.Add( DbParam );
				
				// Paramter
				DbParam = m_DbOra.m_DbFactory.CreateParameter();
				DbParam.ParameterName = "id_guid";
				DbParam.DbType        = DbType.String;
				m_DbCmd_InsertCLOB.Parameters.Add( DbParam );

				// Paramter
				DbParam = m_DbOra.m_DbFactory.CreateParameter();
				DbParam.ParameterName = "json_clob";
				DbParam.DbType        = DbType.String;
				m_DbCmd_InsertCLOB.Parameters.Add( DbParam );

				
				//-------------------------------------------
				//-- update t_haport_aktivitaeten-body-clob
				//-------------------------------------------
				m_DbCmd_UpdateCLOB = m_DbOra.m_DbFactory.CreateCommand();
				m_DbCmd_UpdateCLOB.Connection  = m_DbOra.Verbindung;
				// Activity bodies go through this parameterised update because they are written as
				// a bound value, not as text built into the SQL.
				m_DbCmd_UpdateCLOB.CommandText = @"
		update t_haport_aktivitaeten
        set body = :body
        where id_guid = :id_guid";

				// Paramter
				DbParam = m_DbOra.m_DbFactory.CreateParameter();
				DbParam.ParameterName = "body";
				DbParam.DbType        = DbType.String;
				m_DbCmd_UpdateCLOB.Parameters.Add( DbParam );
				
				// Paramter
				DbParam = m_DbOra.m_DbFactory.CreateParameter();
				DbParam.ParameterName = "id_guid";
				DbParam.DbType        = DbType.String;
				m_DbCmd_UpdateCLOB.Parameters.Add( DbParam );

			}
			catch( Exception ex )
			{
				AusStatus = ex.Message;
				return false;
			}
			

			//-------------------------------------------
			//-- select alle JSON-Attribute
			//-------------------------------------------
			Anweisung = @"
	SELECT
	    lfdnr,
	    json_objekt,
	    json_gruppe,
	    json_attribut,
	    json_typ,
	    ora_tabelle,
	    ora_spalte
	FROM
	    t_haport_vwg_att
	    
	ORDER BY
	   lfdnr
	";
			// Ordered by lfdnr, so the mapping list keeps the table order. Each column is read
			// with ToString, so a DB null becomes an empty string.
			if( ! m_DbOra.SQLAbfrage( Anweisung ) )
			{
				AusStatus = m_DbOra.AusStatus;
				return false;
			}
			while( m_DbOra.Reader.Read() )
			{
				JSONAttribut Att = new JSONAttribut();
				
				Att.lfdnr          = Convert.ToInt32( m_DbOra.Reader["lfdnr"] );
				Att.json_objekt    = m_DbOra.Reader["json_objekt"].ToString();
				Att.json_gruppe    = m_DbOra.Reader["json_gruppe"].ToString();
				Att.json_attribut  = m_DbOra.Reader["json_attribut"].ToString();
				Att.json_typ       = m_DbOra.Reader["json_typ"].ToString();
				Att.ora_tabelle    = m_DbOra.Reader["ora_tabelle"].ToString();
				Att.ora_spalte     = m_DbOra.Reader["ora_spalte"].ToString();

				m_JSONAttributListe.Add( Att );
			}
			m_DbOra.Reader.Close();
			
			return true;
		}

		
		/// <summary>
		/// Deletes any earlier copy with the same id, inserts the raw JSON with a new GUID and id,
		/// then parses it. That order matters because VorgangParsen updates the row it has just
		/// inserted.
		/// </summary>
		private bool VorgangSchreiben( string JSONEin )
		{
			//
			//-- generate Guid
			//
			m_Vorgang_IdGuid = Guid.NewGuid().ToString();

			//-- existiert id?, dann ggf. vorhandene Objekte löschen
			//-------------------------------------------------------
			int VorgangsId = 0;
			
			// Takes the first "id": followed by digits anywhere in the text, which may sit inside
			// a nested object. For example, {"id":4711,...} gives IdString "4711", deletes the row
			// with id=4711 and inserts the new one with id 4711. Without a match the id stays 0
			// and nothing is deleted.
			Regex RegExGebe = new Regex( @"""id"":\d*" );
			MatchCollection MatchesGefunden = RegExGebe.Matches( JSONEin );
			
			if( MatchesGefunden.Count > 0 )
			{
				string IdString = MatchesGefunden[0].Value.Replace( "\"id\":", "" );
				VorgangsId = Convert.ToInt32( IdString );

				string Anweisung = string.Format( "DELETE FROM t_haport_vorgaenge WHERE id={0}", IdString );
				if( ! m_DbOra.SQLAktion( Anweisung ) )
				{
					AusStatus = m_DbOra.AusStatus;
					return false;
				}
			}
			
			
			//-------------------------------------------
			//-- Clob-Spalte mit Vorgang füllen
			//-------------------------------------------
			try
			{
				// Fills the positional parameters in the order Init added them.
				m_DbCmd_InsertCLOB.Parameters[0].Value = VorgangsId;
				m_DbCmd_InsertCLOB.Parameters[1].Value = m_Vorgang_IdGuid;
				m_DbCmd_InsertCLOB.Parameters[2].Value = JSONEin;

				m_DbCmd_InsertCLOB.ExecuteNonQuery();
			}
			catch( Exception ex )
			{
				AusStatus = ex.Message;
				return false;
			}
			
			//-------------------------------------------
			//-- JSON parsen und nach Oracle auflösen
			//-------------------------------------------
			if( ! VorgangParsen( JSONEin ) ) { return false; }

			return true;
		}
		

		/// <summary>
		/// Always returns true. Errors from conversions, missing mappings or failed statements only
		/// end up in JSON_STATUS, and a failed status write only sets AusStatus.
		/// </summary>
		private bool VorgangParsen( string JSONEin )
		{
			StringBuilder JSONStatusMeldungen = new StringBuilder();
				
			StringReader SR = new StringReader( JSONEin );
			JsonTextReader json = new JsonTextReader( SR );
			
			bool fgJSONWertVorhanden = false;
			
			string JSONSpalte = "";
			string StartObject = "";
			string haport_Objekt = "";
			string OraTab = "";
			string UploadFileNr = "";
			
			CActivityBodyUpdate ActivityBodyUpdate = new CActivityBodyUpdate();

			// Token-driven state machine. A PropertyName arms fgJSONWertVorhanden, and the next
			// token is then either a value, a StartArray or a StartObject for that property.
			// haport_Objekt and OraTab track the current array, StartObject tracks the current
			// named object, and UploadFileNr holds the GUID of the row being filled for the
			// current array element.
			while( json.Read() )
			{
				if( fgJSONWertVorhanden )
				{
					fgJSONWertVorhanden = false;
					switch( json.TokenType.ToString() )
					{
						// A named array switches the target table. Only areaOrders, positions,
						// uploads and activities are known; any other name leaves OraTab
						// unchanged.
						case "StartArray":
							haport_Objekt = JSONSpalte;
							if( haport_Objekt == "areaOrders" )
							{
								OraTab = "T_HAPORT_BESTELLUNGEN";
							}
							else if( haport_Objekt == "positions" )
							{
								OraTab = "T_HAPORT_LEISTUNGSPOS";
							}
							else if( haport_Objekt == "uploads" )
							{
								OraTab = "T_HAPORT_UPLOADS";
							}
							else if( haport_Objekt == "activities" )
							{
								OraTab = "T_HAPORT_AKTIVITAETEN";
							}

							break;
						case "StartObject":
							StartObject = JSONSpalte;
							// Every property under a leadingOrder object is skipped, and no
							// message is written for it.
							if( StartObject == "leadingOrder")
							{
								haport_Objekt = "<ignorieren>";
							}

							break;
					}
					// StartArray and StartObject carry no value, so only scalar values reach the
					// mapping. Empty strings and JSON nulls are skipped without a message.
					if( json.Value != null && json.Value.ToString() != "" )
					{
						if( OraTab == "" )
						{
							// Properties outside any array belong to the Vorgang table.
							OraTab = "T_HAPORT_VORGAENGE";
						}
						
						List<JSONAttribut> AttListe =
							(from att in m_JSONAttributListe
							where att.ora_tabelle   == OraTab
							   && att.json_attribut == JSONSpalte
							   && att.json_gruppe   == StartObject
							select att).ToList();

						// Zero or several matching mapping rows both count as undefined and are
						// reported below.
						if( AttListe != null && AttListe.Count == 1)
						{
							//
							//-- getroffene Behandlung in einem Punkt der Liste
							//--
							var att = AttListe[0];
							string Wert = "";
							
							string WertTemp = json.Value.ToString();
							
							switch( att.json_typ )
							{
								case "Boolean":
									// Json.NET reads JSON booleans as bool, whose text is "True"
									// or "False". They map to '1' or '0'.
									Wert = ( WertTemp == "True" ) ? "'1'" : "'0'";
									break;
								case "Date":
									// 2024-09-26T08:06:02.000Z
									if( Regex.IsMatch( WertTemp, @"^\d{2}\.\d{2}\.\d{4}" ) )
									{
										// Json.NET turns ISO date strings into DateTime by
										// default, and the value's text depends on the current
										// culture. Only text that starts with dd.MM.yyyy is
										// accepted; for example, "26.09.2024 08:06:02" becomes
										// to_date( '26.09.2024', 'DD.MM.YYYY'). Any other form
										// leaves Wert empty and is reported.
										Wert = String.Format( "to_date( '{0}', 'DD.MM.YYYY')", WertTemp.Substring( 0, 10 ) );
									}
									break;
								case "Float":
									// A decimal comma is turned into a point before checking. For
									// example, "12,5" is written as 12.5; text that fails the
									// number pattern is reported.
									if( Regex.IsMatch( WertTemp.Replace( ",", "." ), @"^[+-]?([0-9]+\.?[0-9]*|\.[0-9]+)([eE][+-]?[0-9]+)?\z" ) )
									{
										Wert = WertTemp.Replace( ",", "." );
									}
									break;
								case "Integer":
									if( Regex.IsMatch( WertTemp, @"^[+-]?[0-9]+\z" ) )
									{
										Wert = WertTemp;
									}
									break;
								case "String":
									// Inner quotes are doubled for the SQL literal, so O'Neil
									// becomes 'O''Neil'.
									Wert = String.Format( "'{0}'", WertTemp.Replace( "'", "''" ) );
									break;
							}
							
							//-------------------------------------------
							//-- Anweisung wird erstellt
							//-------------------------------------------
							if( Wert != "" )
							{
								List<string> Anweisungen = new List<string>();

								if( haport_Objekt == "<ignorieren>" )
								{
									// do nothing
								}
								else if( haport_Objekt == "" )
								{
									OraTab = "T_HAPORT_VORGAENGE";
									
									// Top-level values update the Vorgang row created in
									// VorgangSchreiben, found by its GUID.
									Anweisungen.Add(  String.Format( "UPDATE {0} SET {1} = {2} WHERE Id_Guid = '{3}'", OraTab, att.ora_spalte, Wert, m_Vorgang_IdGuid )  );
								}
								else
								{
									
									string HAGuid = ""; // GUID der Tabelle

									// The first mapped value of an array element inserts a new row
									// linked to the Vorgang. Later values of the same element
									// reuse that GUID until the next EndObject clears
									// UploadFileNr.
									if( UploadFileNr == "" )
									{
										HAGuid = Guid.NewGuid().ToString();
										UploadFileNr = HAGuid;
										
										Anweisungen.Add(  String.Format( "INSERT INTO {0} (id_guid, id_vorgang) VALUES( '{1}', '{2}' )", OraTab, HAGuid, m_Vorgang_IdGuid )  );

									}
									else
									{
										HAGuid = UploadFileNr;
									}
									
									// An activity body is not updated as SQL text. It is kept and
									// written through the CLOB command after the INSERT for its
									// row has run.
									if( OraTab == "T_HAPORT_AKTIVITAETEN" &&  att.ora_spalte.ToUpper() == "BODY"  )
									{
										ActivityBodyUpdate.body    = ( att.json_typ == "String" ) ? String.Format( "'{0}'", WertTemp ) : Wert;
										ActivityBodyUpdate.id_guid = HAGuid;
									}
									else
									{
										Anweisungen.Add(  String.Format( "UPDATE {0} SET {1} = {2} WHERE Id_guid = '{3}'", OraTab, att.ora_spalte, Wert, HAGuid )  );
									}
								}

								//-- Anweisungen ausführen
								//--------------------------
								foreach( var Anweisung in Anweisungen )
								{
									// A failed statement is recorded and the walk continues with
									// the next token.
									if( ! m_DbOra.SQLAktion( Anweisung ) )
									{
										JSONStatusMeldungen.Append( String.Format( "{0}\n\n", m_DbOra.AusStatus ) );
									}
								}
								
								//-- Activity-Clob-Update ausführen
								//-----------------------------------
								if( ! String.IsNullOrEmpty( ActivityBodyUpdate.body ) )
								{
									try
									{
										m_DbCmd_UpdateCLOB.Parameters[0].Value = ActivityBodyUpdate.body;
										m_DbCmd_UpdateCLOB.Parameters[1].Value = ActivityBodyUpdate.id_guid;

										m_DbCmd_UpdateCLOB.ExecuteNonQuery();
										
										// Clearing the body after a successful write keeps it from
										// being written again for later properties.
										ActivityBodyUpdate.body = "";
									}
									catch( Exception ex )
									{
										JSONStatusMeldungen.Append( String.Format( "{0}\n\n", ex.Message ) );
									}
								}

							}
							else
							{
								// Reached when the value did not pass the conversion for its
								// json_typ.
								JSONStatusMeldungen.Append( String.Format( "{0}: Wert: {1} mit Typ: {2} konnte nicht gewandelt werden!\n",
								                                OraTab, WertTemp, att.json_typ ) );
							}
							

						}
						else
						{
							// Missing or ambiguous mappings are reported, except inside
							// leadingOrder.
							if( haport_Objekt != "<ignorieren>" )
							{
								JSONStatusMeldungen.Append( String.Format( "JSON-Attribut: {0} für Ora-Tabelle: {1} und JSON-Gruppe: {2} nicht bzw. nicht eindeutig definiert",
									                                JSONSpalte, OraTab, StartObject ) );
							}
						}
					}
				}
				else
				{
					switch( json.TokenType.ToString() )
					{
						// Leaving an array resets the target, so properties that follow go back to
						// the Vorgang table.
						case "EndArray":
							haport_Objekt = "";
							OraTab        = "";
							break;
						// Any object end, including a nested named object, clears the row GUID, so
						// the next mapped value in the same array inserts a fresh row.
						case "EndObject":
							StartObject   = "";

							// ggf. raus, Beginn nächste Gruppe
							UploadFileNr = "";

							break;
						// The property name is the lookup key for the mapping and names the array
						// or object that follows.
						case "PropertyName":
							fgJSONWertVorhanden = true;
							JSONSpalte = json.Value.ToString();
							break;
					}
				}
			}
			
			//-- Fehlermeldungen parsen
			//---------------------------
			if( JSONStatusMeldungen.Length > 0 )
			{
				// Single quotes in the collected messages become double quotes so the text fits in
				// the SQL literal.
				string Anweisung = string.Format( "UPDATE T_HAPORT_VORGAENGE SET JSON_STATUS = '{0}' WHERE Id_Guid = '{1}'",
				                                 JSONStatusMeldungen.ToString().Replace( "'", "\"" ), m_Vorgang_IdGuid );
				
				if( ! m_DbOra.SQLAktion( Anweisung ) )
				{
					AusStatus = m_DbOra.AusStatus;
				}

			}

			return true;
		}



		/// <summary>
		/// Deletes only the Vorgang row whose id matches the first "id": in the JSON; a document
		/// without one deletes nothing and still returns true.
		/// </summary>
		private bool VorgangLoeschen( string JSONEin )
		{
			//
			//-- generate Guid
			//
			m_Vorgang_IdGuid = Guid.NewGuid().ToString();

			//-- existiert id?, dann ggf. vorhandene Objekte löschen
			//-------------------------------------------------------
			Regex RegExGebe = new Regex( @"""id"":\d*" );
			MatchCollection MatchesGefunden = RegExGebe.Matches( JSONEin );
			
			if( MatchesGefunden.Count > 0 )
			{
				string IdString = MatchesGefunden[0].Value.Replace( "\"id\":", "" );
				// Converting the id is used as a check: text that is not an Int32 throws to the
				// caller before the DELETE runs.
				Convert.ToInt32( IdString );

				string Anweisung = string.Format( "DELETE FROM t_haport_vorgaenge WHERE id={0}", IdString );
				if( ! m_DbOra.SQLAktion( Anweisung ) )
				{
					AusStatus = m_DbOra.AusStatus;
					return false;
				}
			}
			
			return true;
		}

	}
}
