/*
 * Collects the properties of one record from a read-only SQLite database that holds both the data
 * tables and their metadata (tables, fields, rights groups), and optionally the tree of dependent
 * records below it. Ausgeben is the entry point: it finds the table id (given directly or looked
 * up from an element number) and checks it against a pattern. It then reads table and field
 * metadata through TabellenInfoLesen and FeldInfo, fills AusEigenschaften with one entry per
 * field, and may add columns from a separate Excel import database. Finally it can call
 * TabellenStrukturAufbauen to fill AusTabellenStruktur. All queries share the one connection in
 * m_DBSQLite and its single Reader, so each step closes its reader before the next query runs;
 * results and error texts are reported through the Aus* properties.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Globalization;
using System.IO;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.SQLite;
using SYVELIO;
using syvaVio;

namespace syvaVio
{
    /// <summary>
    /// Klasse zum Konsolidieren und Abrufen der UDV-Sachdaten
    /// </summary>
    public class UDVEigenschaften : IDisposable
    {
        /// <summary>
        /// Schlüsselwert means ObjId is the key value of a row in the table EinUDVTabId; ENum means
        /// ObjId is an element number from which Ausgeben looks up the table id itself.
        /// </summary>
        public enum ObjektIdentifizierer { Schlüsselwert, ENum }
		/// <summary>
		/// The single connection used by every query in this class; its Reader is shared, so a
		/// query's reader has to be closed before the next query is issued.
		/// </summary>
		private SYVELIO.DBSQLite m_DBSQLite = new SYVELIO.DBSQLite();
        /// <summary>
        /// Result list behind AusEigenschaften; cleared at the start of each Ausgeben call and
        /// filled with one entry per shown field.
        /// </summary>
        private List<UDVEigenschaft> m_EigFeld = new List<UDVEigenschaft>();
		/// <summary>
		/// Tree nodes keyed by dotted index strings of four-digit parts; the zero padding makes the
		/// sorted order list a parent before its children and siblings in number order, e.g. 0001,
		/// 0001.0001, 0001.0002.
		/// </summary>
		private SortedDictionary<String, TabellenStruktur> m_TabStrukt = new SortedDictionary<String, TabellenStruktur>();
        /// <summary>
        /// Last child number handed out per folder index, so records below the same folder get
        /// consecutive numbers.
        /// </summary>
        private Dictionary<String, int> m_TabStruktIndex = new Dictionary<String, int>();
		/// <summary>
		/// Regex patterns of field groups the current rights group may not see; refilled by each
		/// Ausgeben call.
		/// </summary>
		private List<String> m_FeldGruppenMusterAusblenden = new List<String>();
		/// <summary>
		/// Cache of table metadata by table id, so the tree build reads each sub-table's info only
		/// once.
		/// </summary>
		private Dictionary<String, TabellenInfo> m_TabInfoMap = new Dictionary<String, TabellenInfo>();
		/// <summary>
		/// Cache of permitted sub-table ids per parent table id, filled on the first visit of a
		/// table in TabellenStrukturAufbauen.
		/// </summary>
		private Dictionary<String, List<String>> m_TabUTabsMap = new Dictionary<String, List<String>>();
        /// <summary>
        /// Not reset by Ausgeben; its UDVBezeichnerPfad is set there from the path field or from a
        /// top-level fallback.
        /// </summary>
        private DokuInfo m_DokuInfo = new DokuInfo();

        // eingabe 
        public bool EinExcelImportRecht = false;
        /// <summary>
        /// Path of the SQLite database; its directory is also where the Excel import database
        /// cvUDV_ExcelImport.db3 is looked for.
        /// </summary>
        public String EinSQLitePfad { get; set; }
		public String EinUDVTabId { get; set; }
        public String EinSDFName  { get; set; }
        /// <summary>
        /// Table ids not matching this pattern, ignoring case, are refused; Ausgeben replaces an
        /// empty value with ".", which matches any non-empty id.
        /// </summary>
        public String EinUDVTabIdMusterRecht { get; set; } // Regex

        // ausgabe
        public String AusStatus { get; set; }
        /// <summary>
        /// Set to "kein Recht" when the table id fails EinUDVTabIdMusterRecht; Ausgeben then still
        /// returns true with an empty list.
        /// </summary>
        public String AusRechteStatus { get; set; }
        /// <summary>
        /// Value of the identifier field prefixed with the table's Bezeichner, e.g. "Schacht: S12".
        /// </summary>
        public String AusIdentWert { get; set; }
        public List<UDVEigenschaft> AusEigenschaften { get { return m_EigFeld; } }
        public SortedDictionary<String, TabellenStruktur> AusTabellenStruktur { get { return m_TabStrukt; } }
        public DokuInfo AusDokuInfo { get { return m_DokuInfo; } }

		/// <summary>
		/// Die Methode Ausgeben liefert die Eigenschaften (Sachdaten) zum im Parameter ObjId übergebenen Datensatz.
		/// Die Ergebnisliste kann mit <see cref="UDVEigenschaften.AusEigenschaften"/> abgefragt werden.
		/// </summary>
		public Boolean Ausgeben( ObjektIdentifizierer ObjIdent, String ObjId, Boolean fgTabellenStrukturAusgeben, String RechteGruppeEin )
        {
            // Returns false only on connection, query or metadata errors, with the reason in
            // AusStatus; no element, no right and no data row all return true, so callers must
            // also check AusRechteStatus and the list.
            if( String.IsNullOrEmpty( EinUDVTabIdMusterRecht ) )
            {
                EinUDVTabIdMusterRecht = ".";
            }
			AusStatus = "ok";
            AusRechteStatus = "ok";
			m_EigFeld.Clear();
			Boolean erg;
			String csStr, RW, HW;

			// FailIfMissing keeps a wrong path from creating a new empty database file, and Read
			// Only opens it without write access.
			String csStr1 = String.Format( "Data Source={0};FailIfMissing=true;Read Only=True", EinSQLitePfad );
			m_DBSQLite.FehlerMeldungAusgeben = false;
			erg = m_DBSQLite.Verbinden( csStr1 );
			if( !erg )
			{
				AusStatus = m_DBSQLite.AusStatus;
				return false;
			}
 			m_DBSQLite.FehlerMeldungAusgeben = false;
            // With ENum the table id is always looked up, so any EinUDVTabId set by the caller is
            // discarded.
            if( ObjIdent == ObjektIdentifizierer.ENum )
            {
                EinUDVTabId = ""; // Identifizierung vom Objekt über die ENum
                // Enum ohne .Sachdatenobjekt.. angehängt. Im MapGuide wird die ENum um die Objektinfo erweitert "<ENum>.Sachdaten<...ObjektIdent..>"
                ObjId = Regex.Split( ObjId, @"\." )[0];
                // Only the part before the first dot is kept, e.g. "4711.Sachdaten..." becomes
                // "4711", which must parse as a 64-bit integer; being a parsed integer is what
                // lets it go unquoted into the SQL below.
                Int64 desENum;
                if( !Int64.TryParse( ObjId, out desENum ) )
                {
                    AusStatus = String.Format( "ungültige ENum: {0}", ObjId );
                    return false;
                }
                // When several rows match, the one with the longest DALSAREXToolTip wins, then the
                // shortest TabId. Only the first row is read.
                csStr = String.Format(
                    "SELECT TabId FROM [_CyraRia:T_Elemente] WHERE UPPER(SDFName) = UPPER('{0}') AND ENum = {1} ORDER BY  length(DALSAREXToolTip) desc,  length( TabId ) ",
                    SqlText( EinSDFName ), ObjId );
                // SDFName is compared case-insensitively via UPPER on both sides.
                erg = m_DBSQLite.SQLAbfrage( csStr );
                if( !erg )
                {
                    AusStatus = m_DBSQLite.AusStatus;
                    return false;
                }
                if( m_DBSQLite.Reader.Read() )
                {
                    EinUDVTabId = m_DBSQLite.Reader["TabId"].ToString();
                }
                m_DBSQLite.Reader.Close();
				
                // No element row found means there is nothing to show, which is not treated as an
                // error.
                if( EinUDVTabId == "" )
                {
                    return true;
                }
            }

            // For Schlüsselwert calls the caller must have set EinUDVTabId beforehand; the pattern
            // is applied to the table id only, not to the record.
            if( !Regex.IsMatch( EinUDVTabId, EinUDVTabIdMusterRecht, RegexOptions.IgnoreCase ) )
            {
                AusRechteStatus = "kein Recht";
                return true;
            }
			// Collects the field-group patterns hidden for the given rights group on this table; a
			// group name without entries hides nothing.
			csStr = String.Format( @"SELECT 
                                 fga.FeldGruppenMuster

                                FROM
                                 [_UDV:T_Vwg_AKS_Rechte_Gruppen] rg,
                                 [_UDV:T_Vwg_AKS_Feldgruppen_Ausblenden] fga

                                WHERE
                                 rg.id = fga.id_Rechtegruppe
                                 AND rg.GruppenName = '{0}'
                                 AND fga.TabellenId = '{1}'", SqlText( RechteGruppeEin ), SqlText( EinUDVTabId ) );
			m_FeldGruppenMusterAusblenden.Clear();
			erg = m_DBSQLite.SQLAbfrage( csStr );
			// If this query fails, no field group is hidden and processing continues.
			if( erg )
			{
				while( m_DBSQLite.Reader.Read() )
				{
					String desMuster = m_DBSQLite.Reader[0].ToString();
					m_FeldGruppenMusterAusblenden.Add( desMuster );
				}
				m_DBSQLite.Reader.Close();
			}

			// Field names in TabInfo come back already replaced by their aliases, which is how the
			// data queries and reader lookups below address the columns.
			TabellenInfo TabInfo = TabellenInfoLesen( EinUDVTabId );
			if( TabInfo == null )
			{
				AusStatus = "kann TabellenInfo nicht ermitteln!";
				return false;
			}
			// String-Formatierung
			if ( Regex.IsMatch( TabInfo.SchluesselFeld_Typ, "String|Guid" ) && ObjIdent == ObjektIdentifizierer.Schlüsselwert )
			{
				// Text and Guid keys become quoted SQL literals with doubled quotes, e.g. A'1
				// becomes 'A''1'; the regex also matches any type name that merely contains String
				// or Guid.
				ObjId = "'" + SqlText( ObjId ) + "'";
			}
			else
			if( ObjIdent == ObjektIdentifizierer.Schlüsselwert )
			{
				// Other key types must be finite numbers in invariant notation, e.g. "12.5" passes
				// while "1,5" or "NaN" is rejected; the string itself, not the parsed value, goes
				// into the query. ENum calls skip both branches because the ENum was already
				// parsed as an integer.
				Double desSchluesselZahl;
				if( ObjId == null || !Double.TryParse( ObjId, NumberStyles.Float, CultureInfo.InvariantCulture, out desSchluesselZahl )
					|| Double.IsNaN( desSchluesselZahl ) || Double.IsInfinity( desSchluesselZahl ) )
				{
					AusStatus = String.Format( "ungültiger Schlüsselwert: {0}", ObjId );
					return false;
				}
			}

			// Eigenschaften der Sachdaten (T_Sachdaten_Felder) besorgen
            Dictionary<String, Boolean> UDVFelder = new Dictionary<String, Boolean>();
			// A blank alias falls back to the field name, so each entry's FeldName is the name
			// under which the data row's column is read below; ordering by group and FeldIndex
			// fixes the display order.
			csStr = String.Format(
				@"SELECT FeldGruppe, FeldName, CASE 
                WHEN FeldAlias is null OR trim(FeldAlias) = '' THEN FeldName 
                ELSE FeldAlias END FeldAlias, FeldBeschreibung, FeldTyp, Format, sichtbar FROM [_UDV:T_Sachdaten_Felder] WHERE TabellenId = '{0}' ORDER BY FeldGruppe, FeldIndex",
				SqlText( EinUDVTabId )
			);
			erg = m_DBSQLite.SQLAbfrage( csStr );
			if( !erg )
			{
				AusStatus = m_DBSQLite.AusStatus;
				return false;
			}
			while( m_DBSQLite.Reader.Read() )
			{
				UDVEigenschaft e = new UDVEigenschaft();
				e.FeldGruppe = m_DBSQLite.Reader["FeldGruppe"].ToString().Trim();
				String FeldName = m_DBSQLite.Reader["FeldName"].ToString().Trim(); // brauchen wir gar nicht
				e.FeldName = m_DBSQLite.Reader["FeldAlias"].ToString().Trim();
				e.FeldBeschreibung = m_DBSQLite.Reader["FeldBeschreibung"].ToString().Trim();
				e.FeldTyp = m_DBSQLite.Reader["FeldTyp"].ToString().Trim();
				e.Format = m_DBSQLite.Reader["Format"].ToString().Trim();
				// An integer 0/1 column converts to false/true here.
				e.sichtbar = Convert.ToBoolean( m_DBSQLite.Reader["sichtbar"] );
				Boolean fgAusblenden = false;
				// The first matching pattern hides the field, ignoring case; a pattern such as
				// "^Intern" would hide every group starting with Intern.
				foreach( String desMuster in m_FeldGruppenMusterAusblenden )
				{
					if( Regex.IsMatch( e.FeldGruppe, desMuster, RegexOptions.IgnoreCase ) )
					{
						fgAusblenden = true; // d.h. nicht anzeigen
						break;
					}
				}
				if( !fgAusblenden )
				{
					m_EigFeld.Add( e );
                    // Remembers the lower-cased names already listed so Excel import columns with
                    // the same name, in any case, are not added twice; the stored value itself is
                    // not read.
                    UDVFelder[e.FeldName.ToLower()] = erg; // wird für Excelimport verwendet
				}
			}
            m_DBSQLite.Reader.Close();

			// The ENum is matched against the main ENum field, or against either of two fields
			// when a second one is configured.
			if( ObjIdent == ObjektIdentifizierer.Schlüsselwert )
            {
                csStr = String.Format( "SELECT * FROM [{0}] WHERE [{1}] = {2}", EinUDVTabId, TabInfo.SchluesselFeld, ObjId );
            }
            else
            if( ObjIdent == ObjektIdentifizierer.ENum )
            {
                // ENum2Feld gefühlt immer "" außer bei Kataster-Sachdaten Objektbestand
                if( TabInfo.DALSAREX_ENum2Feld == "" )
                {
                    csStr = String.Format( "SELECT * FROM [{0}] WHERE [{1}] = {2}", EinUDVTabId, TabInfo.DALSAREX_ENumFeld, ObjId );
                }
                else
                {
                    csStr = String.Format( "SELECT * FROM [{0}] WHERE [{1}] = {3} OR [{2}] = {3}", EinUDVTabId, TabInfo.DALSAREX_ENumFeld, TabInfo.DALSAREX_ENum2Feld, ObjId );
                }
            }
            erg = m_DBSQLite.SQLAbfrage( csStr );
			if( !erg )
			{
				AusStatus = m_DBSQLite.AusStatus;
				return false;
            }
            // Coordinates stay empty unless both fields are found in the row; only then is a Punkt
            // built.
            RW = HW = "";

            /*
             * Atributabfrage und ggf. die Eigenschaften in eine Liste übernehmen (Liste wird im Auskunftcontainer aufbereitet)
             */  
 			if( m_DBSQLite.Reader.Read() )
			{
                // Only the first matching row is used, and each property value is read by its
                // column name.
                foreach( UDVEigenschaft UDVEIg in m_EigFeld ) // Zuordnung der Felder des Reader zu den Eigenschaften-Einträgen
                {
                    UDVEIg.FeldWert = m_DBSQLite.Reader[UDVEIg.FeldName].ToString().Trim();
                    // Checked apart from the chain below so a field can be both identifier and
                    // key; the key value becomes the parent value for sub-tables in the tree.
                    if( UDVEIg.FeldName == TabInfo.BezeichnerFeld ) {
						AusIdentWert =  TabInfo.Bezeichner + ": " + UDVEIg.FeldWert;
                        TabInfo.BezeichnerWert = UDVEIg.FeldWert;
                    }
                    if( UDVEIg.FeldName == TabInfo.SchluesselFeld ) {
                        TabInfo.SchluesselWert = UDVEIg.FeldWert;
                    }
                    else
                    if( UDVEIg.FeldName == TabInfo.DALSAREX_RechtswertFeld )
                    {
                        RW = UDVEIg.FeldWert;
                    }
                    else
                    if( UDVEIg.FeldName == TabInfo.DALSAREX_HochwertFeld )
                    {
                        HW = UDVEIg.FeldWert;
                    }
                    else
					if( UDVEIg.FeldName == TabInfo.BezeichnerPfadFeld )
                    {
                        this.m_DokuInfo.UDVBezeichnerPfad = UDVEIg.FeldWert;
                    }
                    // ggf. nach Format formatieren
                    Double num;
                    // Fixed-point formats such as F2 are applied to values that parse as numbers
                    // in the current culture, e.g. 3.14159 becomes 3.14. The pattern is first
                    // built with square brackets and then turned into braces, giving {0:F2}, since
                    // literal braces in the first String.Format would be read as placeholders.
                    if( Regex.IsMatch( UDVEIg.Format, "F[0-9]" ) && Double.TryParse( UDVEIg.FeldWert, out num ) ) {
						var desFormatStr = String.Format( @"[0:{0}]", UDVEIg.Format );
                        desFormatStr = desFormatStr.Replace( @"[", "{" ).Replace( @"]", "}" );
                        UDVEIg.FeldWert = String.Format( desFormatStr, Convert.ToDouble( UDVEIg.FeldWert ) );
                    }
				}
				m_DBSQLite.Reader.Close();

				// Both coordinates need a value; they are converted with the current culture.
				if( RW != "" && HW != "" )
				{
					TabInfo.Punkt = new Punkt( Convert.ToDouble( RW ), Convert.ToDouble( HW ) );
				}
			}
			else
            {
				// No data row: the field list is cleared so callers see an empty result, yet the
				// call counts as successful.
				m_EigFeld.Clear();
				return true;
			}

            /*
             * nicht anzuzeigende Eigenschaften aus der Liste entfernen
             */  
			for( int i = m_EigFeld.Count - 1; i >= 0; --i )
			{
				// Runs backwards so removals do not shift entries still to be visited. Invisible
				// fields are dropped only now, after the loop above, so hidden key, identifier and
				// coordinate fields still feed TabInfo.
				UDVEigenschaft desUDVEig = m_EigFeld[i];
				if( desUDVEig.sichtbar == false )
				{
					m_EigFeld.Remove( desUDVEig );
				}
			}

            // Only a top-level table without mother and without a value from its own path field
            // gets this fallback path, e.g. "[Haltung: H7]".
            if( m_DokuInfo.UDVBezeichnerPfad == "" && TabInfo.MutterId == "" )
            {
                m_DokuInfo.UDVBezeichnerPfad =
				    $"[{TabInfo.Bezeichner}: {TabInfo.BezeichnerWert}]";
            }

            /*
             * die Excel-Importoptionen
             * wenn Recht für Excelimport
             *  könnte verworfen werden, wenn die Excelimport-Datei == Original-Datei 
             *  d.h es wird immer nur die Importdatei gesucht und ist sie nicht vorhanden, dann wird auch nichts angezeigt  
             */
            String desExcelImportPfad = "";
            List <SYVELIO.DBFeldInfo> desExcelImportSpalten = new List<SYVELIO.DBFeldInfo>();
			// Import columns are offered only for ENum lookups when the caller grants the right;
			// the import file must sit next to the main database and contain a table named like
			// EinUDVTabId.
			if( EinExcelImportRecht && ObjIdent == ObjektIdentifizierer.ENum )
			{
				desExcelImportPfad = Path.Combine( Path.GetDirectoryName( EinSQLitePfad ), "cvUDV_ExcelImport.db3" );
				if( File.Exists( desExcelImportPfad ) )
				{
					// The import database is opened separately only to check for the table and
					// read its column list; it is closed before it is attached to the main
					// connection.
					using( SYVELIO.DBFactory desExcelImportDb = new SYVELIO.DBFactory() )
					{
                        desExcelImportDb.FehlerMeldungAusgeben = false;
                        erg = desExcelImportDb.Verbinden( "System.Data.SQLite", $"Data Source={desExcelImportPfad};Version=3;FailIfMissing=True;Read Only=True" );
						if( erg )
						{
							csStr = 
                                $@"SELECT 1 
                                 FROM sqlite_master 
                                 WHERE type = 'table' AND name = '{SqlText( EinUDVTabId )}'";
							erg = desExcelImportDb.SQLAbfrage( csStr );
							if( !erg )
							{
								AusStatus = desExcelImportDb.AusStatus;
								return false;
							}
							if( desExcelImportDb.Reader.Read() )
							{
                                desExcelImportDb.Reader.Close();

								// Spalten des Excelimportdb der Tabelle
								desExcelImportSpalten = desExcelImportDb.Felder("[" + EinUDVTabId + "]");

                                desExcelImportDb.Schliessen();

                                // The detach result is ignored: it drops an attachment left from
                                // an earlier call on the same connection and simply fails when
                                // none exists.
                                erg = m_DBSQLite.SQLAktion( "detach database ExcelImport" );
                                csStr = $"attach database \"{desExcelImportPfad}\" as ExcelImport";
                                erg = m_DBSQLite.SQLAktion( csStr );
                                if( !erg )
                                {
                                    AusStatus = m_DBSQLite.AusStatus;
                                    return false;
                                }
								// Attribute der Tabelle der Exceldatei
                                if( TabInfo.DALSAREX_ENum2Feld == "" )
                                {
                                    // The LEFT JOIN matches import rows by the identifier field;
                                    // without a match all ei columns are null and the added values
                                    // end up empty.
                                    csStr = 
                                        $@"SELECT ei.*
                                 FROM [{EinUDVTabId}] udv
                                 LEFT JOIN ExcelImport.[{EinUDVTabId}] ei ON udv.[{TabInfo.BezeichnerFeld}] = ei.[{TabInfo.BezeichnerFeld}] WHERE udv.[{TabInfo.DALSAREX_ENumFeld}] = {ObjId}";
                                }
                                else
                                {
                                    csStr =
                                        $@"SELECT ei.*
                                 FROM [{EinUDVTabId}] udv
                                 LEFT JOIN ExcelImport.[{EinUDVTabId}] ei ON udv.[{TabInfo.BezeichnerFeld}] = ei.[{TabInfo.BezeichnerFeld}] WHERE udv.[{TabInfo.DALSAREX_ENumFeld}] = {ObjId} OR udv.[{TabInfo.DALSAREX_ENum2Feld}] = {ObjId}";
                                }
                                erg = m_DBSQLite.SQLAbfrage( csStr );
                                if( !erg )
								{
									AusStatus = m_DBSQLite.AusStatus;
									return false;
								}
								if( m_DBSQLite.Reader.Read() )
								{
									// Eigenschaften in die m_EigFeld eintragen
                                    foreach( SYVELIO.DBFeldInfo desDbFeldInfo in desExcelImportSpalten )
                                    {
                                        // Every import column whose name, ignoring case, is not
                                        // already a shown UDV field is appended under the group
                                        // Excel-Import; these entries come after the visibility
                                        // filter and so are always shown.
                                        if( !UDVFelder.ContainsKey( desDbFeldInfo.Name.ToLower() ) )
                                        {
                                            UDVEigenschaft e = new UDVEigenschaft();
                                            e.FeldGruppe = "Excel-Import";
                                            e.FeldName = desDbFeldInfo.Name;
                                            e.FeldBeschreibung = "";
                                            e.FeldTyp = desDbFeldInfo.Typ;
                                            e.Format = "";
                                            e.sichtbar = true;
                                            e.FeldWert = m_DBSQLite.Reader[desDbFeldInfo.Name].ToString();
                                            m_EigFeld.Add( e );
                                        }
                                    }
									m_DBSQLite.Reader.Close();
								}
							}
						}
						else
						{
							// An import file that exists but cannot be opened is an error, while a
							// missing file or a missing table just adds nothing.
							AusStatus = String.Format( "kann nicht mit {0} verbinden\n{1}", desExcelImportPfad, desExcelImportDb.AusStatus );
							return false;
						}
					}
				}
			}
            /*
             * die Tabellenstruktur aufbauen
             * wenn angefordert 
             */  
			if( fgTabellenStrukturAusgeben )
			{
				// The record itself becomes root node "0001" at level 1; TabInfo carries its key,
				// identifier value and point set above. The result of the build is ignored.
				TabellenStrukturAufbauen( 1, "0001", TabInfo );
			}
			return true;
		}
        /// <summary>
		/// Die Methode liest die Informationen zu einer Tabelle eines UDV-Datenbestands (z.B. Sandbox) ein.
		/// Die Methode sucht von der Verbindung <see cref="EinSQLitePfad"/> ausgehend die Infos der Tabellenid TabId.
		/// Sie sucht auch die entsprechenden Infos aus der Tabelle [T_Sachdaten_Felder] und liefert ein TabellenInfo-Objekt.
		/// </summary>
		/// <param name="TabId"></param>
		/// <returns>Gibt die Tabelleninformationen zurück <see cref="TabellenInfo"/>.</returns>
		public TabellenInfo TabellenInfoLesen( String TabId )
        {
			// Reads one row of table metadata and replaces each configured field name by its alias
			// from FeldInfo. Returns null on a failed connection, a failed lookup of a required
			// field, or an exception, which is passed to MeldungsFenster.Zeigen; AusStatus is set
			// in some of these cases.
			TabellenInfo Ergebnis = new TabellenInfo();

			// Reconnects when needed, so the method also works when called without Ausgeben having
			// opened the connection.
			if( this.m_DBSQLite.Verbindung.State == System.Data.ConnectionState.Closed )
			{
				m_DBSQLite.FehlerMeldungAusgeben = false;
				m_DBSQLite.FehlerMeldungAusgeben = false;
				string csStr2 = String.Format( "Data Source={0};FailIfMissing=true;Read Only=True", this.EinSQLitePfad );
				if( !this.m_DBSQLite.Verbinden( csStr2 ) )
				{
					this.AusStatus = this.m_DBSQLite.AusStatus;
					return null;
				}
			}

			try
            {
				string csStr = string.Format( "SELECT * FROM [_UDV:T_Sachdaten_Tabellen] WHERE [Id] = '{0}'", SqlText( TabId ) );
				if( !m_DBSQLite.SQLAbfrage( csStr ) )
				{
					return null;
				}
				// If no row matches, the fields keep the defaults of a new TabellenInfo and the
				// key field lookup below decides the outcome.
				SQLiteDataReader dr = m_DBSQLite.Reader;
				if( dr.Read() )
				{
					Ergebnis.Id = dr["Id"].ToString().Trim();
					Ergebnis.DatenQuelle = dr["DatenQuelle"].ToString().Trim();
					Ergebnis.MutterId = dr["MutterId"].ToString().Trim();
					Ergebnis.MutterIdFeld = dr["MutterIdFeld"].ToString().Trim();
					Ergebnis.SchluesselFeld = dr["SchlüsselFeld"].ToString().Trim();
					Ergebnis.Tabelle = dr["Tabelle"].ToString().Trim();
					Ergebnis.SQL = dr["SQL"].ToString().Trim();
					Ergebnis.SQL_MutterIdKlausel = dr["SQL_MutterIdKlausel"].ToString().Trim();
					Ergebnis.SQL_Neu = dr["SQL_Neu"].ToString().Trim();
					Ergebnis.Titel = dr["Titel"].ToString().Trim();

					Ergebnis.Bezeichner = dr["Bezeichner"].ToString().Trim();
					Ergebnis.Bezeichner_Mz = dr["Bezeichner_Mz"].ToString().Trim();
					Ergebnis.BezeichnerFeld = dr["BezeichnerFeld"].ToString().Trim(); 
					String BezeichnerLangFeld = dr["BezeichnerLangFeld"].ToString().Trim(); 
					// A long identifier field, when configured, replaces the short one; the path
					// field is only overwritten when set.
					if( BezeichnerLangFeld != "" ) Ergebnis.BezeichnerFeld = BezeichnerLangFeld;
					String BezeichnerPfadFeld = dr["BezeichnerPfadFeld"].ToString().Trim(); 
					if( BezeichnerPfadFeld != "" ) Ergebnis.BezeichnerPfadFeld = BezeichnerPfadFeld;
					Ergebnis.DeskriptorFeld = dr["DeskriptorFeld"].ToString().Trim();

					Ergebnis.NurLesen = Convert.ToBoolean( dr["NurLesen"] );
					Ergebnis.StartFilter = dr["StartFilter"].ToString().Trim();

					Ergebnis.DALSAREX_ENumFeld = dr["DALSAREX_ENumFeld"].ToString().Trim();
					Ergebnis.DALSAREX_ENum2Feld = dr["DALSAREX_ENum2Feld"].ToString().Trim();
					Ergebnis.DALSAREX_RechtswertFeld = dr["DALSAREX_RechtswertFeld"].ToString().Trim();
					Ergebnis.DALSAREX_HochwertFeld = dr["DALSAREX_HochwertFeld"].ToString().Trim();
				}
				dr.Close();

				// SchluesselFeld - Alias und Typ anfordern
				String alias = "";
				String typ = "";
				// The key field is required; its type later decides whether key values are quoted.
				if( !FeldInfo( TabId, Ergebnis.SchluesselFeld, ref alias, ref typ) )
                {
					return null;
				}
				Ergebnis.SchluesselFeld = alias;
				Ergebnis.SchluesselFeld_Typ = typ;

				// DeskriptorFeld - Alias und Typ anfordern
				if( FeldInfo( TabId, Ergebnis.DeskriptorFeld, ref alias, ref typ ) )
				{
					// The descriptor field is optional: when its lookup fails, alias and type
					// still hold the key field's values but are not assigned.
					Ergebnis.DeskriptorFeld = alias;
					Ergebnis.DeskriptorFeld_Typ = typ;
				}

				// MutterIdFeld - Alias und Typ anfordern um ggf. bei der String-Bildung zu berücksichtigen
				if ( Ergebnis.MutterIdFeld != "" )
				{
					// The mother field type decides the quoting of the parent key in the tree
					// build's child queries.
					if( !FeldInfo( TabId, Ergebnis.MutterIdFeld, ref alias, ref typ ) )
					{
						return null;
					}
					Ergebnis.MutterIdFeld = alias;
					Ergebnis.MutterIdFeld_Typ = typ;
				}

				// BezeichnerFeld (bzw. BezeichnerLang)  - Alias
				if( !FeldInfo( TabId, Ergebnis.BezeichnerFeld, ref alias, ref typ ) )
                {
					// A missing identifier field is the only lookup failure here with its own
					// status text; its type is not used.
					AusStatus = String.Format( "Tabelle: '{0}' Bezeichnerfeld nicht definiert", TabId );
					return null;
				}
				Ergebnis.BezeichnerFeld = alias;

				// DALSAREX_ENumFeld - Alias
				if( Ergebnis.DALSAREX_ENumFeld != "" )
				{
					// The ENum and coordinate fields are optional, but once configured each must
					// exist in the field metadata or the whole read fails.
					if( !FeldInfo( TabId, Ergebnis.DALSAREX_ENumFeld, ref alias, ref typ ) )
					{
						return null;
					}
					Ergebnis.DALSAREX_ENumFeld = alias;
				}
				// DALSAREX_ENum2Feld - Alias
				if( Ergebnis.DALSAREX_ENum2Feld != "" )
				{
					if( !FeldInfo( TabId, Ergebnis.DALSAREX_ENum2Feld, ref alias, ref typ ) )
					{
						return null;
					}
					Ergebnis.DALSAREX_ENum2Feld = alias;
				}

				// DALSAREX_RechtswertFeld - Alias
				if( Ergebnis.DALSAREX_RechtswertFeld != "" )
				{
					if( !FeldInfo( TabId, Ergebnis.DALSAREX_RechtswertFeld, ref alias, ref typ ) )
					{
						return null;
					}
					Ergebnis.DALSAREX_RechtswertFeld = alias;
				}

				// DALSAREX_HochwertFeld - Alias
				if( Ergebnis.DALSAREX_HochwertFeld != "" )
				{
					if( !FeldInfo( TabId, Ergebnis.DALSAREX_HochwertFeld, ref alias, ref typ ) )
					{
						return null;
					}
					Ergebnis.DALSAREX_HochwertFeld = alias;
				}
			}
			catch( Exception ex)
            {
				MeldungsFenster.Zeigen( ex );
				return null;;
			}
			return Ergebnis;
		}
		/// <summary>
		/// Die Methode sucht in der Tabelle [T_Sachdaten_Felder] nach einem bestimmten FeldNamen
		/// und liefert dessen Alias (bzw. den Feldnamen, wenn kein Alias gesetzt ist) und Typ.
		/// </summary>
		/// <param name="TabId">Tabelle Id.</param>
		/// <param name="FeldName">FeldName der Datenquelle.</param>
		/// <param name="FeldAlias">Umbenannter Feldname (für den Wertebereich in den Tabellen).</param>
		/// <param name="FeldTyp">Typ der Feldes.</param>
		/// <returns>Ob die Feldinfo geholt werden konnte.</returns>
		private Boolean FeldInfo( string TabId, string FeldName, ref String FeldAlias, ref String FeldTyp)
        {
			// Returns the field's alias, or its own name when the alias is blank, plus its type
			// through the ref parameters. Returns false on a query error, with AusStatus set, or
			// when no row matches, leaving the ref values unchanged.
			string csStr3 = string.Format(
				@"SELECT CASE 
                WHEN FeldAlias is null OR trim(FeldAlias) = '' THEN FeldName 
                ELSE FeldAlias END FeldAlias, FeldTyp FROM [_UDV:T_Sachdaten_Felder] WHERE TabellenId = '{0}' AND FeldName = '{1}'", SqlText( TabId ), SqlText( FeldName )
			);
			Boolean erg = m_DBSQLite.SQLAbfrage( csStr3 );
			if( !erg )
			{
				AusStatus = m_DBSQLite.AusStatus;
				return false;
			}
			if( m_DBSQLite.Reader.Read() )
			{
				FeldAlias = m_DBSQLite.Reader["FeldAlias"].ToString().Trim();
				FeldTyp = m_DBSQLite.Reader["FeldTyp"].ToString().Trim();
				m_DBSQLite.Reader.Close();
				return true;
			}
			return false;
		}
		/// <summary>
		/// Maskiert Hochkommas für die Verwendung in SQL-Zeichenkettenliteralen
		/// </summary>
		private static String SqlText( String Wert )
		{
			// Doubles single quotes so a value can sit inside a '...' literal, e.g. it's becomes
			// it''s; null stays null. Only quoted values go through here, not bracketed table or
			// column names.
			return Wert?.Replace( "'", "''" );
		}
		/// <summary>
		/// Diese Methode baut die Tabellenstruktur (Untertabellen und deren Datensätze) rekursiv auf
		/// </summary>
		private Boolean TabellenStrukturAufbauen(int Stufe, String Index, TabellenInfo TIEin )
		{
            String desTabStrSqlStr;
			// Adds a node for the record in TIEin under Index, then for each permitted sub-table
			// with rows below that record a folder node and, recursively, one subtree per child
			// row. Returns false at the first metadata or query failure.
			TabellenInfo TI = new TabellenInfo( TIEin );
			// The record's key, kept because TI is reused below for the sub-tables.
			String SchluesselWert = TI.SchluesselWert;
			String csStr;
			String MutterIdWert = "";
			TabellenStruktur desTS = new TabellenStruktur();
			desTS.Index = Index;
			desTS.UDVTabId = TI.Id;
			desTS.UDVSchluesselWert = TI.SchluesselWert;
			desTS.Punkt = TI.Punkt;
			// An index already present keeps its first node.
			if( !m_TabStrukt.ContainsKey( Index ) )
			{
				m_TabStrukt.Add( Index, desTS );
			}

			List<string> desUTabs;
            // Sub-table ids come from the mother link and from the reference table; UNION drops
            // duplicates, and the id pattern filters out tables without right.
            if( m_TabUTabsMap.ContainsKey( TI.Id ) )
            {
                desUTabs = m_TabUTabsMap[TI.Id];
            }
            else
            {
                desUTabs = new List<String>();

				csStr =
					@"SELECT * FROM
					(
					SELECT
						Id, UTab_SortierIndex, Bezeichner
					FROM
						[_UDV:T_Sachdaten_Tabellen] 
					WHERE
						MutterId = '{0}'
						 
					UNION

					SELECT 
						utr.id_untertabelle, t.UTab_SortierIndex, t.Bezeichner
					FROM 
						[_UDV:T_Untertabellen_Referenzen] utr
						JOIN [_UDV:T_Sachdaten_Tabellen] t
						ON t.id = utr.id_Untertabelle
						  
					WHERE
						id_muttertabelle = '{0}'
					) 

					ORDER BY UTab_SortierIndex, Bezeichner";

				// The id is inserted into both subqueries.
				desTabStrSqlStr = csStr.Replace( "{0}", SqlText( TI.Id ) );
				if ( !m_DBSQLite.SQLAbfrage( desTabStrSqlStr ))
				{
					return false;
				}
				while( m_DBSQLite.Reader.Read() )
				{
					String UTabId = m_DBSQLite.Reader["Id"].ToString().Trim();
					if( Regex.IsMatch( UTabId, EinUDVTabIdMusterRecht, RegexOptions.IgnoreCase ) )
					{
						desUTabs.Add( UTabId );
					}
				}
				m_DBSQLite.Reader.Close();
				m_TabUTabsMap[TI.Id] = desUTabs;
			}
			// The root label shows the table's Bezeichner with the value, e.g. "Haltung: H7";
			// deeper nodes show just the value.
			if( Stufe == 1 )
			{
				desTS.Bezeichner = $"{TI.Bezeichner}: {TI.BezeichnerWert}";
			}
			else
			{
				desTS.Bezeichner = TI.BezeichnerWert;
			}
			
			desTS.IstOrdner = false;
			
			List<TabellenInfo> desTIs = new List<TabellenInfo>();
            // Counts sub-tables that produced a folder; the folder index takes this number, so
            // sub-tables without rows leave no gap.
            int desFolderIndex = 0;
			// Folder index per sub-table id, used by the recursion loop below.
			Dictionary<String, String> desTabFolderIndexMap = new Dictionary<String, string>();
			foreach( String desUtId in desUTabs )
			{
				desTIs.Clear();
				if( m_TabInfoMap.ContainsKey( desUtId ) )
				{
					TI = m_TabInfoMap[desUtId];
				}
				else
				{
					TI = TabellenInfoLesen( desUtId );
					if( TI != null )
					{
						m_TabInfoMap[desUtId] = TI;
					}
				}
				if( TI == null )
				{
					return false;
				}
				
				// Parent key as a literal per the mother field's type: quoted for String and Guid,
				// raw otherwise.
				TI.MutterIdWert = SchluesselWert;
                if( TI.MutterIdFeld_Typ == "String" )
                {
                    MutterIdWert = "'" + SqlText( SchluesselWert ) + "'";
                }
				else
				if( TI.MutterIdFeld_Typ == "Guid" )
				{
					MutterIdWert = "'" + SqlText( SchluesselWert ) + "'";
				}
				else
				{
                    MutterIdWert = SchluesselWert;
				}
				// Child rows need a [_UDVSortierIndex] column; it fixes their order and thus their
				// numbering.
				csStr = String.Format( @"SELECT * FROM [{0}] WHERE [{1}] = {2} ORDER BY [_UDVSortierIndex]", TI.Id, TI.MutterIdFeld, MutterIdWert );
				if( !m_DBSQLite.SQLAbfrage( csStr ) )
				{
					AusStatus = m_DBSQLite.AusStatus;
					return false;
				}
				try
				{
					// wichtig, da eine Datanreader solange gelockt ist. Es muss zwischendurch ein zweiter Datareader für die DB aufgemacht werden können
					List<String> desUntId = new List<String>();
					List<String> desUntBezeichner = new List<String>();
					List<Punkt> desUntPunkte = new List<Punkt>();
					// Rows are buffered in three parallel lists because Reader must be closed
					// before the recursion issues other queries on the same connection.
					while( m_DBSQLite.Reader.Read() )
					{
						String desUntSchluesselWert = m_DBSQLite.Reader[TI.SchluesselFeld].ToString().Trim();
						String desUntBezeichnerWert = m_DBSQLite.Reader[TI.BezeichnerFeld].ToString().Trim();
						desUntId.Add( desUntSchluesselWert );
						desUntBezeichner.Add( desUntBezeichnerWert );
						// A point is kept only when both coordinate fields are configured and
						// filled; otherwise null keeps this list aligned with the key list.
						if( TI.DALSAREX_RechtswertFeld != "" && TI.DALSAREX_HochwertFeld != "" &&
							m_DBSQLite.Reader[TI.DALSAREX_RechtswertFeld].ToString().Trim() != "" &&
							m_DBSQLite.Reader[TI.DALSAREX_HochwertFeld].ToString().Trim() != "" )
						{
							Punkt desUntPunkt = new Punkt();
							desUntPunkt.x = Convert.ToDouble( m_DBSQLite.Reader[TI.DALSAREX_RechtswertFeld] );
							desUntPunkt.y = Convert.ToDouble( m_DBSQLite.Reader[TI.DALSAREX_HochwertFeld] );
							desUntPunkte.Add( desUntPunkt );
						}
						else
						{
							desUntPunkte.Add( null );
						}
					}
					m_DBSQLite.Reader.Close();

					// wenn Daten da sind, dann jetzt TabellenStruktur-Ordnereintrag setzen
					if( desUntId.Count > 0 )
					{
						// Example: the second sub-table with rows below "0001" gets folder
						// "0001.0002". The folder node stores the parent's Index, not its own key.
						++desFolderIndex;
						String Index2 = Index + Format.sprintf( ".%04d", desFolderIndex );
						desTS = new TabellenStruktur();
						desTS.Index = Index;
						desTS.UDVTabId = TI.Id;
						desTS.MutterIdWert = TI.MutterIdWert;
						// Label with count and plural name, e.g. "< 3 Haltungen >", or the
						// singular name for one row.
						if( desUntId.Count != 1 )
						{
							desTS.Bezeichner = $"< {desUntId.Count} {TI.Bezeichner_Mz} >";
						}
						else
						{
							desTS.Bezeichner = $"< 1 {TI.Bezeichner}>";
						}
						desTS.IstOrdner = true;
						// Add throws on a duplicate key; the catch below turns that into AusStatus
						// and false.
						m_TabStrukt.Add( Index2, desTS );
						desTabFolderIndexMap[TI.Id] = Index2;
					}

					for( int x = 0; x < desUntId.Count; ++x )
					{
						String SW = desUntId[x];
						String DBW = desUntBezeichner[x];
						Punkt PkW = desUntPunkte[x];
						
							// desUtId was cached above, so this is normally a cache lookup.
							TabellenInfo desTI = new TabellenInfo();
							if( m_TabInfoMap.ContainsKey( desUtId ) )
							{
								desTI = m_TabInfoMap[desUtId];
							}
							else
							{
								desTI = TabellenInfoLesen( desUtId );
								if( desTI != null )
								{
									m_TabInfoMap[desUtId] = desTI;
								}
							}
							if( desTI == null )
							{
								return false;
							}

							// Each child gets its own copy carrying its key, label, point and the
							// parent key.
							TabellenInfo desTINeu = new TabellenInfo( desTI );
							desTINeu.MutterIdWert = SchluesselWert;
							desTINeu.SchluesselWert = SW;
							desTINeu.BezeichnerWert = DBW;
							desTINeu.Punkt = PkW;
							desTIs.Add( desTINeu );
						
					}
				}
				catch( Exception ex )
				{
					AusStatus = ex.Message;
					return false;
				}
				finally
				{
					// Closes the reader also when an exception left it open.
					m_DBSQLite.Reader.Close();
				}

				// munter weiter
				Int32 Zael = 1;
				// All entries belong to the current sub-table. Children below folder "0001.0002"
				// are numbered "0001.0002.0001", "0001.0002.0002" and so on via the counter in
				// m_TabStruktIndex; a folder index always exists here, since children exist only
				// when a folder was created.
				foreach( TabellenInfo ti in desTIs )
				{
                    var desUTabsFolderIndex = desTabFolderIndexMap[ti.Id];
					if( m_TabStruktIndex.ContainsKey( desUTabsFolderIndex ) )
					{
						Zael = m_TabStruktIndex[desUTabsFolderIndex] + 1;
						m_TabStruktIndex.Remove( desUTabsFolderIndex );
					}
					m_TabStruktIndex[desUTabsFolderIndex] = Zael;
					String rekIndex = Format.sprintf( "%s.%04d", desTabFolderIndexMap[ti.Id], Zael );
					// The child's key becomes the parent value for the next level; the return
					// value is ignored, so a failing subtree does not stop its siblings.
					TabellenStrukturAufbauen( Stufe + 1, rekIndex, ti );
				}
			}
			return true;
		}
        /// <summary>
        /// Errors while disposing the connection are swallowed.
        /// </summary>
        private void Schliessen()
        {
            try
            {
				m_DBSQLite?.Dispose();
            }
            catch( Exception )
            {
            }
        }
        public void Dispose()
		{
            Schliessen();
		}
		/// <summary>
		/// Also closes the connection through Dispose when the object is collected without Dispose
		/// having been called.
		/// </summary>
		~UDVEigenschaften()
		{
			Dispose();
		}

        /// <summary>
        /// Documentation data for the displayed record; AnzahlDoku is not set in this class.
        /// </summary>
        public class DokuInfo
        {
            public int AnzahlDoku = 0;
            public String UDVBezeichnerPfad = "";
        }
	}
}
