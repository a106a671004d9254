/*
 * Builds the choices a filter dialog offers for a UDV table, using a read-only SQLite metadata
 * database. These choices are the field list, the operators allowed for a field's type, the
 * distinct values of a field with their row counts under the filters already set, the groupable
 * fields, and a stored start filter. All metadata queries share the one DBSQLite object in
 * m_DBSQLite, and the methods that query it open it when it is closed. When Ein_Recht_ExcelImport
 * is set, columns from a separate Excel-import database in the same directory are merged in, and
 * their types take precedence. Errors surface as a null or false result, with the message left in
 * AusStatus.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.IO;
using System.Data;
using System.Data.OleDb;
using System.Text.RegularExpressions;
using System.Linq;
using SYVELIO;
using syvaVio;

namespace syvaVio.UdvRechteVwg
{
	/// <summary>
	/// Callers set EinSQLitePfad and the right properties before calling the public methods. Each
	/// method reads its reader and closes it before the next query, because every query runs on the
	/// same connection.
	/// </summary>
	public class UDVFilter : IDisposable
	{
		/// <summary>
		/// Opened with FailIfMissing and Read Only, so a missing file makes Verbinden fail instead
		/// of creating an empty database. Its directory also locates the Excel-import database.
		/// </summary>
		public string EinSQLitePfad { get; set; }

		/// <summary>
		/// Compared by Id against each sub-table found during the recursive field search. A hidden
		/// table is never visited, so its own sub-tables disappear with it. Null hides nothing.
		/// </summary>
		public List<syvaVio.TabellenInfo> Ein_Recht_TabellenAusblenden { get; set; }

		/// <summary>
		/// Matched on TabellenId and FeldGruppenName, and only at recursion level 1, the table the
		/// search starts from. Groups of sub-tables are not affected. Null hides nothing.
		/// </summary>
		public List<FeldGruppenInfo> Ein_Recht_FeldGruppenAusblenden { get; set; }

		/// <summary>
		/// When true, Excel-import columns are appended as a fixed group at level 1. Their type is
		/// also used instead of the metadata type in OperatorenAusgeben and WerteListeAusgeben.
		/// </summary>
		public bool Ein_Recht_ExcelImport { get; set; }

		/// <summary>
		/// Set on connection or query failure from the database object's own status, when the start
		/// filter cannot be split, and when the value list is cut off. Successful calls do not
		/// clear it.
		/// </summary>
		public string AusStatus { get; set; }

		public UDVFilter()
		{
		}

		// FeldNamenAusgeben(): Alle Felder der UDV-Sachdaten-Tabelle für die Filter ausgeben
		//
		public List<FeldInfo> FeldNamenAusgeben( string TabellenIdEin )
		{
			// Filled by recursion that starts at level 1, with no mother label and no name prefix,
			// so the starting table's heading is just its Bezeichner.
			List<FeldInfo> FeldInfoAus = new List<FeldInfo>();

			// alle Felder der Tabelle inkl. der untergeordnereten Tabellen suchen
			TabFelderErmitteln( TabellenIdEin, "", "", 1, ref FeldInfoAus );

			// <alle> am Listenanfang hinzufügen
			FeldInfo FeldEin = new FeldInfo( "<alle>" );
			// The pseudo-field heads the list. OperatorenAusgeben and WerteListeAusgeben answer it
			// with an empty list, not null.
			FeldEin.Name = "<alle>";
			FeldEin.TabellenId = TabellenIdEin;
			FeldEin.IstFeld = true;
			FeldInfoAus.Insert( 0, FeldEin );

			return FeldInfoAus;
		}

		// OperatorenAusgeben(): Alle für das Feld gültigen Operatoren zurückgeben
		//
		public List<OperatorInfo> OperatorenAusgeben( string TabellenIdEin, string FeldNameEin )
		{
			string FeldTyp = "";

			List<OperatorInfo> OperatorInfoAus = new List<OperatorInfo>();

			// An empty list means no operators apply. Null is kept for connection or query errors
			// and unknown fields.
			if ( FeldNameEin == "<alle>" )
			{
				return OperatorInfoAus;
			}

			bool ExcelImportFeldTypGesetzt = false;

			if ( Ein_Recht_ExcelImport )
			{
				// Looks up a column of the same name, ignoring case, in the import table named
				// like TabellenIdEin. The connection to the import file is opened and closed
				// inside that call.
				var cxExcelImportFeldEigenschaft = ExcelImportFeldEigenschaft( TabellenIdEin, FeldNameEin );

				if ( cxExcelImportFeldEigenschaft != null )
				{
					FeldTyp = cxExcelImportFeldEigenschaft.Typ;
					ExcelImportFeldTypGesetzt = true;
				}
			}

			if ( !ExcelImportFeldTypGesetzt )
			{
				// SQLite verbinden
				if ( m_DBSQLite.Verbindung.State == ConnectionState.Closed )
				{
					// Only reconnects when closed, because WerteListeAusgeben leaves a fresh,
					// unopened DBSQLite behind after each run.
					string State = "Data Source=" + EinSQLitePfad + ";FailIfMissing=true;Read Only=True";

					m_DBSQLite.FehlerMeldungAusgeben = false;

					if ( !m_DBSQLite.Verbinden( State ) )
					{
						// Fehler beim Verbinden
						AusStatus = m_DBSQLite.AusStatus;

						return null;
					}
				}

				// SqlWert doubles single quotes so the id and name sit safely inside the SQL
				// string literals. The name is matched against FeldAlias.
				var SQL = $@"SELECT FeldTyp FROM  [_UDV:T_Sachdaten_Felder] f WHERE f.TabellenId = '{SqlWert( TabellenIdEin )}' AND f.FeldAlias = '{SqlWert( FeldNameEin )}' ";

				if ( !m_DBSQLite.SQLAbfrage( SQL ) )
				{
					AusStatus = m_DBSQLite.AusStatus;

					return null;
				}

				// Only the first row counts. When no row is found, null is returned without
				// setting AusStatus.
				if ( m_DBSQLite.Reader.Read() )
				{
					FeldTyp = m_DBSQLite.Reader["FeldTyp"].ToString().Trim();
				}
				else
				{
					// Feld nicht gefunden
					return null;
				}
			}

			// The type strings are compared exactly after trimming. The order of the Add calls is
			// the order the operators are offered in.
			if ( FeldTyp == "Boolean" )
			{
				OperatorInfoAus.Add( new OperatorInfo( "=", "gleich" ) );
				OperatorInfoAus.Add( new OperatorInfo( "", "ist leer" ) );
				OperatorInfoAus.Add( new OperatorInfo( "", "ist nicht leer" ) );
			}
			else if ( FeldTyp == "String" )
			{
				OperatorInfoAus.Add( new OperatorInfo( "=", "beginnt mit" ) );
				OperatorInfoAus.Add( new OperatorInfo( "=", "beginnt nicht mit" ) );
				OperatorInfoAus.Add( new OperatorInfo( "", "endet mit" ) );
				OperatorInfoAus.Add( new OperatorInfo( "", "endet nicht mit" ) );
				OperatorInfoAus.Add( new OperatorInfo( "", "enthält" ) );
				OperatorInfoAus.Add( new OperatorInfo( "", "enthält nicht" ) );
				OperatorInfoAus.Add( new OperatorInfo( "", "enthalten in" ) );
				OperatorInfoAus.Add( new OperatorInfo( "", "nicht enthalten in" ) );
				OperatorInfoAus.Add( new OperatorInfo( "=", "gleich" ) );
				OperatorInfoAus.Add( new OperatorInfo( "<>", "ungleich" ) );
				OperatorInfoAus.Add( new OperatorInfo( "<", "kleiner" ) );
				OperatorInfoAus.Add( new OperatorInfo( ">", "größer" ) );
				OperatorInfoAus.Add( new OperatorInfo( "<=", "kleiner gleich" ) );
				OperatorInfoAus.Add( new OperatorInfo( ">=", "größer gleich" ) );
				OperatorInfoAus.Add( new OperatorInfo( "", "ist leer" ) );
				OperatorInfoAus.Add( new OperatorInfo( "", "ist nicht leer" ) );
				OperatorInfoAus.Add( new OperatorInfo( "", "wie reg. Ausdruck" ) );
				OperatorInfoAus.Add( new OperatorInfo( "", "nicht wie reg, Ausdruck" ) );
			}
			else if ( FeldTyp == "DateTime" )
			{
				OperatorInfoAus.Add( new OperatorInfo( "", "enthalten in" ) );
				OperatorInfoAus.Add( new OperatorInfo( "", "nicht enthalten in" ) );
				OperatorInfoAus.Add( new OperatorInfo( "=", "gleich" ) );
				OperatorInfoAus.Add( new OperatorInfo( "<>", "ungleich" ) );
				OperatorInfoAus.Add( new OperatorInfo( "<", "kleiner" ) );
				OperatorInfoAus.Add( new OperatorInfo( ">", "größer" ) );
				OperatorInfoAus.Add( new OperatorInfo( "<=", "kleiner gleich" ) );
				OperatorInfoAus.Add( new OperatorInfo( ">=", "größer gleich" ) );
				OperatorInfoAus.Add( new OperatorInfo( "", "ist leer" ) );
				OperatorInfoAus.Add( new OperatorInfo( "", "ist nicht leer" ) );
			}
			else if ( FeldTyp == "Int16" || FeldTyp == "Int32" || FeldTyp == "Int64" || FeldTyp == "Double" || FeldTyp == "Decimal" || FeldTyp == "Single" )
			{
				OperatorInfoAus.Add( new OperatorInfo( "", "enthalten in" ) );
				OperatorInfoAus.Add( new OperatorInfo( "", "nicht enthalten in" ) );
				OperatorInfoAus.Add( new OperatorInfo( "=", "gleich" ) );
				OperatorInfoAus.Add( new OperatorInfo( "<>", "ungleich" ) );
				OperatorInfoAus.Add( new OperatorInfo( "<", "kleiner" ) );
				OperatorInfoAus.Add( new OperatorInfo( ">", "größer" ) );
				OperatorInfoAus.Add( new OperatorInfo( "<=", "kleiner gleich" ) );
				OperatorInfoAus.Add( new OperatorInfo( ">=", "größer gleich" ) );
				OperatorInfoAus.Add( new OperatorInfo( "", "ist leer" ) );
				OperatorInfoAus.Add( new OperatorInfo( "", "ist nicht leer" ) );
			}
			else
			{
				OperatorInfoAus.Add( new OperatorInfo( "", "enthalten in" ) );
				OperatorInfoAus.Add( new OperatorInfo( "", "nicht enthalten in" ) );
				OperatorInfoAus.Add( new OperatorInfo( "=", "gleich" ) );
				OperatorInfoAus.Add( new OperatorInfo( "<>", "ungleich" ) );
				OperatorInfoAus.Add( new OperatorInfo( "<", "kleiner" ) );
				OperatorInfoAus.Add( new OperatorInfo( ">", "größer" ) );
				OperatorInfoAus.Add( new OperatorInfo( "<=", "kleiner gleich" ) );
				OperatorInfoAus.Add( new OperatorInfo( ">=", "größer gleich" ) );
				OperatorInfoAus.Add( new OperatorInfo( "", "ist leer" ) );
				OperatorInfoAus.Add( new OperatorInfo( "", "ist nicht leer" ) );
			}

			return OperatorInfoAus;
		}

		/// <summary>
		/// Returns each distinct value of FeldNameEin in TabIdWerteEin with its row count. Rows are
		/// limited by the filter conditions as applied to the analysis table TabIdAnalyseEin. When
		/// the value table is a sub-table, rows are tied to the filtered analysis rows through
		/// nested IN subqueries along the mother chain. The list holds at most 1001 entries. Null
		/// means a connection or query failed or the field was not found.
		/// </summary>
		public List<WertInfo> WerteListeAusgeben( string TabIdAnalyseEin, string TabIdWerteEin, string FeldNameEin, List<FilterBedingung> FilterBedingungenEin )
		{
			List<WertInfo> WertInfoAus = new List<WertInfo>();
			string SQL = "";
			// Starts as the metadata database and is redirected to the Excel-import file when the
			// field comes from there.
			String SQLitePfad = EinSQLitePfad;

			// SQL-String für die Anzeige der Werte in der Wert-Combobox erstellen

			if ( FeldNameEin == "<alle>" )
			{
				return WertInfoAus;
			}

			// Vorhandene Filterbedingungen
			string SQLFilter = " 1 = 1 ";
			if ( FilterBedingungenEin != null )
			{
				var cxFilterDefinition = new FilterDefinition();

				cxFilterDefinition.EinSQLitePfad = EinSQLitePfad;
				cxFilterDefinition.EinTabellenId = TabIdAnalyseEin;
				cxFilterDefinition.EinFilterBedingungen = FilterBedingungenEin;

				// GibSQL is only called with at least one condition; an empty list keeps "1 = 1".
				if ( cxFilterDefinition.EinFilterBedingungen.Count > 0 )
				{
					SQLFilter = cxFilterDefinition.GibSQL();
				}
			}

			string ExcelFeldTyp = null;

			if ( Ein_Recht_ExcelImport )
			{
				var cxExcelImportFeldEigenschaft = ExcelImportFeldEigenschaft( TabIdAnalyseEin, FeldNameEin );

				if ( cxExcelImportFeldEigenschaft != null )
				{
					ExcelFeldTyp = cxExcelImportFeldEigenschaft.Typ;

					// Der Import liegt in einer separaten Datenbank

					SQLitePfad = Path.Combine( Path.GetDirectoryName( EinSQLitePfad ), "cvUdv_ExcelImport.db3" );

					// Closes the current connection and swaps in a new, closed DBSQLite, so the
					// connect below opens the import file instead.
					m_DBSQLite.Schliessen();
					m_DBSQLite = new DBSQLite();
				}
			}

			// SQLite verbinden
			if ( m_DBSQLite == null || m_DBSQLite.Verbindung.State == ConnectionState.Closed )
			{
				// Connects to whichever file SQLitePfad now names: metadata or Excel import.
				string State = "Data Source=" + SQLitePfad + ";FailIfMissing=true;Read Only=True";

				m_DBSQLite.FehlerMeldungAusgeben = false;

				if ( !m_DBSQLite.Verbinden( State ) )
				{
					// Fehler beim Verbinden
					AusStatus = m_DBSQLite.AusStatus;

					return null;
				}
			}

			string FeldTyp = "";

			SQL = string.Format( "SELECT FeldTyp FROM  [_UDV:T_Sachdaten_Felder] f WHERE f.TabellenId = '{0}' AND f.FeldAlias = '{1}' ", SqlWert( TabIdWerteEin ), SqlWert( FeldNameEin ) );

			// The && short-circuits, so the metadata lookup only runs when no Excel type is known.
			if ( ExcelFeldTyp == null && !m_DBSQLite.SQLAbfrage( SQL ) )
			{
				AusStatus = m_DBSQLite.AusStatus;

				return null;
			}

			if ( ExcelFeldTyp != null )
			{
				FeldTyp = ExcelFeldTyp;
			}
			else if ( m_DBSQLite.Reader.Read() )
			{
				FeldTyp = m_DBSQLite.Reader["FeldTyp"].ToString().Trim();

				// The reader is closed so the next query can run on the same connection.
				m_DBSQLite.Reader.Close();
			}
			else
			{
				// Feld nicht gefunden
				return null;
			}

			// When the value table is the analysis table itself, the filter applies directly and
			// the values are grouped in one query.
			if ( TabIdAnalyseEin == TabIdWerteEin )
			{
				// Gleiche Tabelle für das Feld
				SQL = $@"SELECT [{SqlName( FeldNameEin )}] as Wert, count(*) as Anzahl 
FROM 
[{SqlName( TabIdAnalyseEin )}] udv 
WHERE {SQLFilter} 
GROUP BY [{SqlName( FeldNameEin )}] 
ORDER BY 1";

				if ( FeldTyp == "DateTime" )
				{
					// The display is reduced to dd.mm.yyyy, but grouping stays on the raw column.
					// Values that differ only by time of day therefore give separate rows with the
					// same text.
					SQL = $@"SELECT strftime( '%d.%m.%Y', [{SqlName( FeldNameEin )}] ) as Wert, count(*) as Anzahl 
FROM 
[{SqlName( TabIdAnalyseEin )}] udv 
WHERE {SQLFilter} 
GROUP BY [{SqlName( FeldNameEin )}] 
ORDER BY 1";
				}

			}
			else
			{
				// Untertabbelle d. Analysetabelle, Joinbedingung bilden

				// Schlüsselfeld der Analysetabelle merken
				string FeldSchluesself = "";

				// MutterIdFeld is the value table's column that refers to its mother's key.
				// FeldAlias below turns it into the column name used in the data tables.
				SQL = $@"SELECT MutterIdFeld
	                                       FROM 
	                                        [_UDV:T_Sachdaten_Tabellen] t
	                                       WHERE 
	                                         Id = '{SqlWert( TabIdWerteEin )}'";

				if ( !m_DBSQLite.SQLAbfrage( SQL ) )
				{
					AusStatus = m_DBSQLite.AusStatus;

					return null;
				}

				if ( m_DBSQLite.Reader.Read() )
				{
					FeldSchluesself = m_DBSQLite.Reader[0].ToString();
					m_DBSQLite.Reader.Close();
				}

				// FeldAlias returns the alias, or else the field name, or "" when no metadata row
				// exists.
				FeldSchluesself = FeldAlias( TabIdWerteEin, FeldSchluesself );

				// Filterbedingungen der Untertabelle
				var SQLFilterUT = "1 = 1";
				var FilterBedingungenUT = new List<FilterBedingung>();

				if ( FilterBedingungenEin != null )
				{
					var cxFilterDefinition = new FilterDefinition();

					// FilterBedingungen zusammenstellen
					foreach ( var cxFilter in FilterBedingungenEin )
					{
						// Only conditions on exactly this sub-table field are applied to the
						// sub-table rows themselves.
						if ( cxFilter.TabellenId == TabIdWerteEin && cxFilter.FeldName == FeldNameEin )
						{
							FilterBedingungenUT.Add( cxFilter );
						}
					}

					if ( FilterBedingungenUT.Count > 0 )
					{
						cxFilterDefinition.EinSQLitePfad = EinSQLitePfad;
						cxFilterDefinition.EinTabellenId = TabIdWerteEin;
						cxFilterDefinition.EinFilterBedingungen = FilterBedingungenUT;

						// The "1 = 1\nAND" prefix lets GibSQL's output be appended as an extra
						// condition.
						SQLFilterUT = "1 = 1\nAND " + cxFilterDefinition.GibSQL();
					}
				}

				// TabId d. Mutter w. Schlüsselfeld d. Mutter merken; eine unter der Analysetabelle
				// referenzierte Untertabelle hat die Analysetabelle als Mutter
				string MutterId = "";

				// The constant second column ranks the rows. A reference that places this
				// sub-table under the analysis table (rank 1) is read before the direct MutterId
				// (rank 2). For example, a table whose MutterId is X but which is referenced under
				// analysis table B gets B as its mother here.
				SQL = $@"SELECT MutterId, 2
	                                       FROM 
	                                        [_UDV:T_Sachdaten_Tabellen] t
	                                       WHERE 
	                                         Id = '{SqlWert( TabIdWerteEin )}'
	                                      UNION
	                                      SELECT Id_Muttertabelle, 1
	                                       FROM 
	                                        [_UDV:T_Untertabellen_Referenzen]
	                                       WHERE 
	                                         Id_Untertabelle = '{SqlWert( TabIdWerteEin )}' AND Id_Muttertabelle = '{SqlWert( TabIdAnalyseEin )}'
	                                      ORDER BY 2";

				if ( !m_DBSQLite.SQLAbfrage( SQL ) )
				{
					AusStatus = m_DBSQLite.AusStatus;

					return null;
				}

				// Only the first row is used. With no row, MutterId stays "" and the following
				// lookups run with an empty id.
				if ( m_DBSQLite.Reader.Read() )
				{
					MutterId = m_DBSQLite.Reader[0].ToString();
					m_DBSQLite.Reader.Close();
				}

				string SchluesselidxFeld = "";

				// SchlüsselFeld is the mother's key column, the one the sub-table's MutterIdFeld
				// points to.
				SQL = $@"SELECT SchlüsselFeld
	                                       FROM 
	                                        [_UDV:T_Sachdaten_Tabellen] t
	                                       WHERE 
	                                         Id = '{SqlWert( MutterId )}'";

				if ( !m_DBSQLite.SQLAbfrage( SQL ) )
				{
					AusStatus = m_DBSQLite.AusStatus;

					return null;
				}

				if ( m_DBSQLite.Reader.Read() )
				{
					SchluesselidxFeld = m_DBSQLite.Reader[0].ToString();
					m_DBSQLite.Reader.Close();
				}

				SchluesselidxFeld = FeldAlias( MutterId, SchluesselidxFeld );

				// Der Filter der Analysetabelle gilt über die Mütter bis zur Analysetabelle
				string KetteTabId = MutterId;
				string KetteAnfang = "";
				string KetteEnde = "";

				while ( KetteTabId != "" && KetteTabId != TabIdAnalyseEin )
				{
					// Sorting on m.Id = analysis table DESC puts the analysis table first when
					// both a direct mother and a reference match, so the chain takes the shortest
					// way there.
					SQL = $@"SELECT m.Id, t.MutterIdFeld, m.SchlüsselFeld
	                                       FROM 
	                                        [_UDV:T_Sachdaten_Tabellen] t
	                                         JOIN [_UDV:T_Sachdaten_Tabellen] m
	                                          ON m.Id = t.MutterId
	                                           OR m.Id IN ( SELECT Id_Muttertabelle FROM [_UDV:T_Untertabellen_Referenzen] WHERE Id_Untertabelle = t.Id AND Id_Muttertabelle = '{SqlWert( TabIdAnalyseEin )}' )
	                                       WHERE 
	                                         t.Id = '{SqlWert( KetteTabId )}'
	                                       ORDER BY m.Id = '{SqlWert( TabIdAnalyseEin )}' DESC";

					if ( !m_DBSQLite.SQLAbfrage( SQL ) )
					{
						AusStatus = m_DBSQLite.AusStatus;

						return null;
					}

					string KetteMutterId = "";
					string KetteMutterIdFeld = "";
					string KetteMutterSchl = "";

					if ( m_DBSQLite.Reader.Read() )
					{
						KetteMutterId = m_DBSQLite.Reader[0].ToString();
						KetteMutterIdFeld = m_DBSQLite.Reader[1].ToString();
						KetteMutterSchl = m_DBSQLite.Reader[2].ToString();
						m_DBSQLite.Reader.Close();
					}

					// Each later step is appended inside the previous one, so the innermost
					// subquery belongs to the table nearest the analysis table. The closing
					// parentheses are collected separately in KetteEnde.
					KetteAnfang += $"[{SqlName( FeldAlias( KetteTabId, KetteMutterIdFeld ) )}] in ( SELECT [{SqlName( FeldAlias( KetteMutterId, KetteMutterSchl ) )}] FROM [{SqlName( KetteMutterId )}] udv WHERE ";
					KetteEnde += " )";
					KetteTabId = KetteMutterId;
				}

				SQLFilter = KetteAnfang + SQLFilter + KetteEnde;

				// Abfrage bilden
				SQL = $@"SELECT [{SqlName( FeldNameEin )}] as Wert, count(*) as Anzahl 
FROM 
[{SqlName( TabIdWerteEin )}] udv 
WHERE [{SqlName( FeldSchluesself )}] in ( SELECT [{SqlName( SchluesselidxFeld )}] FROM [{SqlName( MutterId )}] udv WHERE {SQLFilter} ) 
AND {SQLFilterUT} 
GROUP BY [{SqlName( FeldNameEin )}] 
ORDER BY 1";

				if ( FeldTyp == "DateTime" )
				{
					SQL = $@"SELECT strftime( '%d.%m.%Y', [{SqlName( FeldNameEin )}] ) as Wert, count(*) as Anzahl 
FROM 
[{SqlName( TabIdWerteEin )}] udv 
WHERE [{SqlName( FeldSchluesself )}] in ( SELECT [{SqlName( SchluesselidxFeld )}] FROM [{SqlName( MutterId )}] udv WHERE {SQLFilter} ) 
AND {SQLFilterUT} 
GROUP BY [{SqlName( FeldNameEin )}] 
ORDER BY 1";
				}
			}

			// Feldinhalt ermitteln
			if ( !m_DBSQLite.SQLAbfrage( SQL ) )
			{
				AusStatus = m_DBSQLite.AusStatus;

				return null;
			}

			while ( m_DBSQLite.Reader.Read() )
			{
				var WertInfo = new WertInfo();
				WertInfo.Wert = m_DBSQLite.Reader["Wert"].ToString().Trim();
				WertInfo.Anzahl = System.Convert.ToInt32( m_DBSQLite.Reader["Anzahl"] );
				WertInfoAus.Add( WertInfo );

				// The loop stops right after the 1001st row is added. Callers can tell from Count
				// > 1000, and from AusStatus, that the list was cut off.
				if ( WertInfoAus.Count == 1001 )
				{
					AusStatus = "mehr als 1000 Treffer gefunden!";

					break;
				}
			}

			m_DBSQLite.Reader.Close();

			// The connection is closed and replaced after each successful run. The next call
			// therefore reconnects to the metadata file, even after a switch to the Excel-import
			// file. The early null returns skip this step.
			m_DBSQLite.Schliessen();
			m_DBSQLite = new DBSQLite();

			return WertInfoAus;
		}

		/// <summary>
		/// Lists only the groupable fields that belong to the table itself, leaving out sub-tables.
		/// Each new group gets a heading row, and every group after the first is preceded by an
		/// empty row.
		/// </summary>
		public List<FeldNamenInfo> FeldNamenGruppierbarAusgeben( string TabellenIdEin )
		{
			bool BoolTru = true;

			List<FeldNamenInfo> FeldInfoAus = new List<FeldNamenInfo>();

			Dictionary<string, bool> FeldGruppenDictionary = new Dictionary<string, bool>();

			var FeldInfo = FeldNamenAusgeben( TabellenIdEin );

			foreach ( var FeldEin in FeldInfo )
			{
				if ( FeldEin.gruppierbar && FeldEin.TabellenId == TabellenIdEin )
				{
					// die eindeutigen FeldGruppen einsammeln
					FeldEin.Gruppe = Regex.Replace( FeldEin.Gruppe, @"^\d\d-", "  " );

					if ( !FeldGruppenDictionary.ContainsKey( FeldEin.Gruppe ) )
					{
						// die Gruppe bisher unbekannt

						FeldGruppenDictionary[FeldEin.Gruppe] = BoolTru;

						// After the first insert the count is 1, so the blank separator appears
						// before every group except the first.
						if ( FeldGruppenDictionary.Count != 1 )
						{
							// keine leere Zeile vor der ersten Gruppe anfügen
							FeldInfoAus.Add( new FeldNamenInfo() );
						}

						FeldInfoAus.Add( new FeldNamenInfo( "", FeldEin.Gruppe ) );
					}

					FeldInfoAus.Add( new FeldNamenInfo( FeldEin.Name, FeldEin.Titel ) );
				}
			}

			return FeldInfoAus;
		}

		/// <summary>
		/// Reads the table's StartFilter text and splits it at '|'. The first three parts go to
		/// FilterBedingung in order; for example "a|b" becomes "a", "b", "". Empty text yields one
		/// part and fails with a message. Parts after the third are ignored. It returns true with
		/// fbAus null when the table has no row.
		/// </summary>
		public bool StartFilterAusgeben( string TabellenIdEin, out FilterBedingung fbAus )
		{
			fbAus = null;

			// SQLite verbinden
			if ( m_DBSQLite.Verbindung.State == ConnectionState.Closed )
			{
				string State = "Data Source=" + EinSQLitePfad + ";FailIfMissing=true;Read Only=True";

				m_DBSQLite.FehlerMeldungAusgeben = false;

				if ( !m_DBSQLite.Verbinden( State ) )
				{
					// Fehler beim Verbinden
					AusStatus = m_DBSQLite.AusStatus;

					return false;
				}
			}

			// SQL-String für den Startfilter der Tabelle erstellen
			var SQL = $@"SELECT [StartFilter] FROM [_UDV:T_Sachdaten_Tabellen] WHERE Id = '{SqlWert( TabellenIdEin )}'";

			// Startfilter ermitteln
			if ( !m_DBSQLite.SQLAbfrage( SQL ) )
			{
				AusStatus = m_DBSQLite.AusStatus;

				return false;
			}

			// Wertinfos
			if ( m_DBSQLite.Reader.Read() )
			{
				string[] StrAus = Regex.Split( m_DBSQLite.Reader[0].ToString(), @"\|" );

				List<string> Filter = new List<string>();
				Filter.AddRange( StrAus );

				if ( Filter.Count < 2 )
				{
					AusStatus = "kann Startfilter nicht auswerten!";

					return false;
				}

				if ( Filter.Count == 2 )
				{
					Filter.Add( "" );
				}

				fbAus = new FilterBedingung( TabellenIdEin, Filter[0], Filter[1], Filter[2] );

				m_DBSQLite.Reader.Close();
			}

			return true;
		}

		// Rekursive Funktion, um die Felder der Untertabellen einzusammeln
		private void TabFelderErmitteln( string TabIdEin, string TabBezMutter, string BezEin, int Stufe, ref List<FeldInfo> FeldInfoFeld )
		{
			bool NeueTabelle = false;

			List<string> TabIdUT = new List<string>();
			List<string> TabBezUT = new List<string>();

			FeldInfo FeldInfo = new FeldInfo( "" );

			string Anzeige = "";

			Dictionary<string, bool> FeldGruppenDictionary = new Dictionary<string, bool>();

			// SQLite verbinden
			if ( m_DBSQLite.Verbindung.State == ConnectionState.Closed )
			{
				string State = "Data Source=" + EinSQLitePfad + ";FailIfMissing=true;Read Only=True";

				m_DBSQLite.FehlerMeldungAusgeben = false;
				bool BolEr = m_DBSQLite.Verbinden( State );

				if ( !BolEr )
				{
					// Fehler beim Verbinden
					AusStatus = m_DBSQLite.AusStatus;

					return;
				}
			}

			// Only visible fields are read. Sorting by FeldGruppe keeps each group together, so
			// the dictionary sees each group change once.
			var SQL = $@"SELECT t.id as TabId, t.Bezeichner, f.id, f.FeldGruppe, f.FeldAlias, f.FeldName, f.FeldTyp, f.gruppierbar FROM [_UDV:T_Sachdaten_Felder] f, [_UDV:T_Sachdaten_Tabellen] t WHERE t.Id = f.TabellenId AND f.TabellenId = '{SqlWert( TabIdEin )}' AND f.sichtbar = 1 ORDER BY f.FeldGruppe, f.FeldIndex";

			// Felder ermitteln
			if ( !m_DBSQLite.SQLAbfrage( SQL ) )
			{
				// A failed field query ends this level silently, without setting AusStatus.
				return;
			}

			while ( m_DBSQLite.Reader.Read() )
			{
				string TabId = m_DBSQLite.Reader["TabId"].ToString().Trim();
				string TabBez = m_DBSQLite.Reader["Bezeichner"].ToString().Trim();
				string Alias = m_DBSQLite.Reader["FeldAlias"].ToString().Trim();
				string Name = m_DBSQLite.Reader["FeldName"].ToString().Trim();
				string FeldGruppe = m_DBSQLite.Reader["FeldGruppe"].ToString().Trim();
				string Typ = m_DBSQLite.Reader["FeldTyp"].ToString().Trim();
				string Id = m_DBSQLite.Reader["Id"].ToString();
				string gruppierbar = m_DBSQLite.Reader["gruppierbar"].ToString();

				if ( Stufe == 1 && Ein_Recht_FeldGruppenAusblenden != null && Ein_Recht_FeldGruppenAusblenden.Exists( item => item.TabellenId == TabId && item.FeldGruppenName == FeldGruppe ) )
				{
					// bestimmte Feldgruppen sollen ausgeblendet werden
				}
				else
				{
					// The heading is written on the first field actually shown, so a table whose
					// fields are all hidden gets no heading. Its sub-tables then start with an
					// empty mother label.
					if ( NeueTabelle == false )
					{
						// Sub-table headings are preceded by an extra empty non-field row to set
						// them apart from the previous table.
						if ( Stufe != 1 )
						{
							FeldInfo = new FeldInfo( "" );
							FeldInfo.IstFeld = false;
							FeldInfoFeld.Add( FeldInfo );
						}

						FeldInfo = new FeldInfo( m_Trenner );
						FeldInfoFeld.Add( FeldInfo );

						if ( TabBezMutter == "" )
						{
							Anzeige = " " + TabBez;
						}
						else
						{
							Anzeige = " " + TabBezMutter + " > " + TabBez;
						}

						FeldInfo = new FeldInfo( Anzeige );
						FeldInfoFeld.Add( FeldInfo );

						FeldInfo = new FeldInfo( m_Trenner );
						FeldInfoFeld.Add( FeldInfo );

						NeueTabelle = true;
					}

					if ( !FeldGruppenDictionary.ContainsKey( FeldGruppe ) )
					{
						// die Gruppe bisher unbekannt

						FeldGruppenDictionary[FeldGruppe] = true;

						// Skips the blank separator only for the first group of each table,
						// because the dictionary is local to this call.
						if ( FeldGruppenDictionary.Count != 1 )
						{
							// keine leere Zeile vor der ersten Gruppe anfügen
							FeldInfo = new FeldInfo( "" );
							FeldInfoFeld.Add( FeldInfo );
						}

						FeldGruppe = Regex.Replace( FeldGruppe, @"^\d\d-", "  " );
						FeldInfo = new FeldInfo( FeldGruppe );
						FeldInfoFeld.Add( FeldInfo );
					}

					string FeldNameMt = BezEin + " > " + Alias;

					if ( Alias == "" )
					{
						FeldNameMt = BezEin + " > " + Name;
					}

					string S1 = "";

					for ( int i = 1;
						i < Stufe;
						i++ )
					{
						S1 += ">";
					}

					// Anzeige des Feldnamen
					FeldNameMt = FeldNameMt.Replace( " > ", " " + S1 + " " );

					if ( BezEin == "" )
					{
						FeldNameMt = Alias;

						if ( FeldNameMt == "" )
						{
							FeldNameMt = Name;
						}
					}

					FeldInfo = new FeldInfo( "" );
					FeldInfo.IstFeld = true;
					FeldInfo.TabellenId = TabId;
					FeldInfo.TabellenBezeichner = TabBez;
					FeldInfo.Gruppe = FeldGruppe;
					// The alias, or otherwise the physical field name, is the name that later goes
					// to OperatorenAusgeben and WerteListeAusgeben.
					FeldInfo.Name = Alias;

					if ( FeldInfo.Name == "" )
					{
						FeldInfo.Name = Name;
					}

					FeldInfo.Titel = "    - " + FeldInfo.Name;
					FeldInfo.Typ = Typ;

					// Only the whole strings "1", "ja" or "true" count, ignoring case. Values such
					// as "yes" or " 1" give false.
					if ( Regex.IsMatch( gruppierbar, @"^1$|^ja$|^true$", RegexOptions.IgnoreCase ) )
					{
						FeldInfo.gruppierbar = true;
					}
					else
					{
						FeldInfo.gruppierbar = false;
					}

					FeldInfoFeld.Add( FeldInfo );
				}
			}

			m_DBSQLite.Reader.Close();

			// Import columns are listed only for the starting table. They are always groupable and
			// carry its TabellenId.
			if ( Ein_Recht_ExcelImport && Stufe == 1 )
			{
				// den per Excel-Import importierten Sachdaten wird im UDV eine feste Feldgruppe zugeordnet (derzeit ohne Verwaltung im UDV)
				List<DBFeldInfo> cxExcelImportFelder = ExcelImportFelder( TabIdEin );

				if ( cxExcelImportFelder != null && cxExcelImportFelder.Count > 0 )
				{
					FeldInfo = new FeldInfo( "" );
					FeldInfoFeld.Add( FeldInfo );

					FeldInfo = new FeldInfo( "  Excel-Import" );
					FeldInfoFeld.Add( FeldInfo );

					foreach ( var cxFeld in cxExcelImportFelder )
					{
						FeldInfo = new FeldInfo( "" );
						FeldInfo.IstFeld = true;
						FeldInfo.TabellenId = TabIdEin;
						FeldInfo.TabellenBezeichner = "";
						FeldInfo.Gruppe = "  Excel-Import";
						FeldInfo.Name = cxFeld.Name;
						FeldInfo.Titel = "    - " + FeldInfo.Name;
						FeldInfo.Typ = cxFeld.Typ;
						FeldInfo.gruppierbar = true;

						FeldInfoFeld.Add( FeldInfo );
					}
				}
			}

			// Sub-tables come from two sources: direct children through MutterId, and tables
			// linked in T_Untertabellen_Referenzen. UNION drops rows that are identical in both.
			// Only tables with DALSAREX_SQLiteExport = 1 are listed, ordered by UTab_SortierIndex, then
			// Titel.
			SQL = $@"
WITH V_UTab as
(
    SELECT
     Id, Titel, Bezeichner, UTab_SortierIndex, DALSAREX_SQLiteExport
    FROM
     [_UDV:T_Sachdaten_Tabellen]
    WHERE
     MutterId = '{SqlWert( TabIdEin )}'

    UNION

    SELECT
     ur.Id_Untertabelle, st.Titel, st.Bezeichner, ur.UTab_SortierIndex, DALSAREX_SQLiteExport
    FROM
     [_UDV:T_Untertabellen_Referenzen] ur
       JOIN[_UDV:T_Sachdaten_Tabellen] st
        ON st.Id = ur.Id_Untertabelle
    WHERE 
    ur.Id_Muttertabelle = '{SqlWert( TabIdEin )}'
)

SELECT
 *
FROM
 V_UTab 

WHERE
 DALSAREX_SQLiteExport = 1

ORDER BY 
 UTab_SortierIndex,
 Titel";

			// Eine Untertabelle...
			if ( !m_DBSQLite.SQLAbfrage( SQL ) )
			{
				return;
			}

			while ( m_DBSQLite.Reader.Read() )
			{
				string TabId = m_DBSQLite.Reader["Id"].ToString();
				string TabBez = m_DBSQLite.Reader["Bezeichner"].ToString();

				// A hidden sub-table is never added to the lists, so recursion never reaches it or
				// anything below it.
				if ( Ein_Recht_TabellenAusblenden != null && Ein_Recht_TabellenAusblenden.Exists( item => item.Id == TabId ) )
				{
					// Tabelle soll ausgeblendet werden
				}
				else
				{
					TabIdUT.Add( TabId );
					TabBezUT.Add( TabBez );
				}
			}

			// Sub-tables are collected and the reader is closed before recursing, because each
			// recursive call queries on the same connection.
			m_DBSQLite.Reader.Close();

			for ( int i = 0;
				i < TabIdUT.Count;
				i++ )
			{
				// Untertablle rekursive durchlaufen
				string TabIdUT1 = TabIdUT[i];
				string TabBezUT1 = TabBezUT[i];

				// Anzeige is passed on as the mother label, so headings build a path such as "A >
				// B > C".
				TabFelderErmitteln( TabIdUT1, Anzeige, TabBezUT1, Stufe + 1, ref FeldInfoFeld );
			}
		}

		/// <summary>
		/// Turns a physical field name into its alias. It returns the name itself when the alias is
		/// empty, and "" when the query fails or no metadata row exists.
		/// </summary>
		private string FeldAlias( string TabIdEin, string FeldNameEin )
		{
			// Den Feldalias aus UDV_SachDBtabellenfelder lesen

			string SQL;
			string AliasUt = "";

			SQL = $@"SELECT [FeldAlias] FROM [_UDV:T_Sachdaten_Felder] WHERE TabellenId = '{SqlWert( TabIdEin )}' AND FeldName = '{SqlWert( FeldNameEin )}' ";

			if ( !m_DBSQLite.SQLAbfrage( SQL ) )
			{
				// gibt nichts zurück
				return "";
			}

			if ( m_DBSQLite.Reader.Read() )
			{
				// suchen nach Feldalias
				AliasUt = m_DBSQLite.Reader["FeldAlias"].ToString();
				m_DBSQLite.Reader.Close();
			}
			else
			{
				// Feldname aus UDV_SachDBtabellenfelder nicht gefunden
				return "";
			}

			// Alias oder sonst Feldname ausgeben
			if ( AliasUt != "" )
			{
				return AliasUt;
			}
			else
			{
				return FeldNameEin;
			}
		}

		// Wert für ein SQL-Textliteral aufbereiten
		private static string SqlWert( string WertEin )
		{
			// Null becomes "", and each single quote is doubled, for example a'b becomes a''b.
			return WertEin == null ? "" : WertEin.Replace( "'", "''" );
		}

		// Namen für einen SQL-Bezeichner in eckigen Klammern aufbereiten
		private static string SqlName( string NameEin )
		{
			// Null becomes "", and each closing bracket is doubled, for example x]y becomes x]]y.
			return NameEin == null ? "" : NameEin.Replace( "]", "]]" );
		}

		/// <summary>
		/// Returns the columns of the import table named like the UDV table, minus its Bezeichner
		/// column. It returns null when the import file is missing, the connection fails, the table
		/// does not exist, or the check query fails. AusStatus is set only in that last case.
		/// </summary>
		private List<DBFeldInfo> ExcelImportFelder( string UDVTabIdEin )
		{
			string SQL;
			string BezeichnerFeld;

			using ( var cxUDVTabInfo = new UDVEigenschaften() )
			{
				cxUDVTabInfo.EinSQLitePfad = EinSQLitePfad;
				BezeichnerFeld = cxUDVTabInfo.TabellenInfoLesen( UDVTabIdEin ).BezeichnerFeld;
			}

			List<DBFeldInfo> cxFelder = null;

			var DBSQLitePfad = Path.Combine( Path.GetDirectoryName( EinSQLitePfad ), "cvUDV_ExcelImport.db3" );

			if ( File.Exists( DBSQLitePfad ) )
			{
				var cxDB = new DBFactory();

				try
				{
					// Fehlermeldungen beim Verbinden OHNE Anzeige ausgeben
					cxDB.FehlerMeldungAusgeben = false;

					string State = $@"Data Source={DBSQLitePfad};Version=3;FailIfMissing=True;Read Only=True";

					// Zur Datenbank verbinden
					if ( cxDB.Verbinden( "System.Data.SQLite", State ) )
					{
						// sqlite_master lists the database's tables, so any row proves the import
						// table exists before its columns are read.
						SQL = $"SELECT 1 \nFROM sqlite_master \nWHERE type = 'table' AND name = '{SqlWert( UDVTabIdEin )}'";

						if ( !cxDB.SQLAbfrage( SQL ) )
						{
							AusStatus = cxDB.AusStatus;

							return null;
						}

						if ( cxDB.Reader.Read() )
						{
							cxDB.Reader.Close();

							cxFelder = cxDB.Felder( "[" + UDVTabIdEin + "]" );

							// die zum Excel-Import erzeugte Zeile löschen
							for ( var idx = cxFelder.Count - 1; idx >= 0; idx-- )
							{
								if ( cxFelder[idx].Name.ToLower() == BezeichnerFeld.ToLower() )
								{
									cxFelder.RemoveAt( idx );
								}
							}
						}
					}
				}
				finally
				{
					// The finally block also runs on the early null return, so the import
					// connection is released on every path.
					if ( cxDB != null )
					{
						cxDB.Dispose();
					}
				}
			}

			return cxFelder;
		}

		/// <summary>
		/// Returns the first import column whose name matches FeldNameEin, ignoring case. It
		/// returns null when there is no import table or no match. Each call opens the import
		/// database again through ExcelImportFelder.
		/// </summary>
		public DBFeldInfo ExcelImportFeldEigenschaft( string TabIdEin, string FeldNameEin )
		{
			var cxFelder = ExcelImportFelder( TabIdEin );
			if ( cxFelder == null ) return null;

			foreach ( var cxFeld in cxFelder )
			{
				if ( cxFeld.Name.ToLower() == FeldNameEin.ToLower() )
				{
					return cxFeld;
				}
			}

			return null;
		}

		/// <summary>
		/// Any exception from Dispose is swallowed, so Dispose and the finalizer do not throw.
		/// </summary>
		private void Schliessen()
		{
			// SQLite zurücksetzen
			try
			{
				if ( m_DBSQLite != null )
				{
					m_DBSQLite.Dispose();
				}
			}
			catch ( Exception )
			{
			}
		}

		/// <summary>
		/// Created with the instance and shared by all queries. WerteListeAusgeben replaces it with
		/// a new object after each run.
		/// </summary>
		private DBSQLite m_DBSQLite = new DBSQLite();

		/// <summary>
		/// Written as its own row directly above and below each table heading.
		/// </summary>
		private string m_Trenner = "------------------------------------------------------------------------------------------------------------------------";

		#region IDisposable Support
		/// <summary>
		/// Releases the shared connection through Schliessen.
		/// </summary>
		public void Dispose()
		{
			Schliessen();
		}

		~UDVFilter()
		{
			Dispose();
		}
		#endregion
	}
}
