/*
 * Turns a logical data source name into an open database connection and loads per-field metadata
 * for a table, reading the parameter tables through m_DBPara. DatenQuelleVerbinden first maps the
 * name through its SYVELIO and .NET variants. It then looks up the provider, the connection-string
 * template and the DBMS in T_Daten_Provider and T_Daten_Quellen, fills in the placeholders and
 * connects, but skips all of this when the resolved name is the one already connected. Before it
 * leaves an open Oracle connection, it clears temporary tables through OraTempTabellenEntfernen on
 * m_DB. MDBVerbinden opens a Jet MDB with or without the configured password, and the
 * FeldInfoLesen overloads build FeldInfo objects from T_Sachdaten_Felder joined with its hierarchy
 * table, adjusting visibility and editability.
 */
namespace syneVo
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.Configuration;
	using System.Data;
	using System.Data.Common;
	using System.Data.OleDb;
	using System.Data.Odbc;
	using System.Text.RegularExpressions;
	using System.IO;
	using System.Reflection;
	using SYVELIO;
	using LanlaNix;
	using DevExpress.Utils;
    using DevExpress.XtraEditors; 
	using DevExpress.XtraGrid;
	using DevExpress.XtraGrid.Columns;
    using DevExpress.Data;
    using ClosedXML;
    using System.Linq;

    public partial class FormHaupt : System.Windows.Forms.Form
	{
	    /// <summary>
	    /// Resolves DatenQuellenName to its final table entry and reconnects einDB only when that
	    /// name differs from einDatenquelle, the name the caller last connected. On success einDB,
	    /// einDBMS and einDatenquelle describe the new connection, and m_SubSQLAlias holds the
	    /// subquery alias text for that DBMS. On any failure it returns false and einDatenquelle
	    /// stays empty.
	    /// </summary>
	    public bool DatenQuelleVerbinden (string DatenQuellenName, ref DBFactory einDB, ref DBMS einDBMS, ref string einDatenquelle)
		{
			string SQL;
            if (m_fgSYVELIO)
            {
                // In SYVELIO mode a source with a "_SYVELIO" variant in T_Daten_Quellen is used in that
                // variant's place, e.g. "Projektkatalog" becomes "Projektkatalog_SYVELIO" if that row
                // exists.
                SQL = string.Format("SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'", SQLText(DatenQuellenName + "_SYVELIO"));
                // Only whether a row exists matters here; none of its columns are read.
                if (this.m_DBPara.SQLAbfrage(SQL) && m_DBPara.Reader.Read())
                {
                    DatenQuellenName += "_SYVELIO"; // Bei z.B. Projektkatalog
                    m_DBPara.Reader.Close();
                }
            }
            // With a Fachschale set, ".NET" names map onto their plain entries, e.g. "Kanal.NET"
            // becomes "Kanal" and "Kanal.NET_SYVELIO" becomes "Kanal_SYVELIO".
            if (m_cvFachschale != "")
            {
                // The dot in the pattern matches any character and the test ignores case, so
                // "Kanal.net" and "KanalXNET" both lose their last four characters.
                if (Regex.IsMatch(DatenQuellenName, ".NET$", RegexOptions.IgnoreCase))
                {
                    DatenQuellenName = DatenQuellenName.Substring(0, DatenQuellenName.Length - 4); // Cut NET in Quelle
                }
                else if (System.Text.RegularExpressions.Regex.IsMatch(DatenQuellenName, ".NET_SYVELIO$", RegexOptions.IgnoreCase))
                {
                    // Keeps the "_SYVELIO" form only if T_Daten_Quellen has that row. Otherwise line
                    // 66 falls back to the plain name, e.g. "Kanal_SYVELIO" becomes "Kanal".
                    DatenQuellenName = DatenQuellenName.Substring(0, DatenQuellenName.Length - 12) + "_SYVELIO"; // Cut NET in Quelle
                    SQL = String.Format("SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'", SQLText(DatenQuellenName));
                    if (this.m_DBPara.SQLAbfrage(SQL) && m_DBPara.Reader.Read())
                    {
                        m_DBPara.Reader.Close(); // gefunden, alles ok!
                    }
                    else
                    {
                        DatenQuellenName = DatenQuellenName.Substring(0, DatenQuellenName.Length - 8); // ansonsten SYVELIO abschneiden    
                    }
                }
            }
            // The comparison ignores case, so a request for "kanal" counts as already connected to
            // "Kanal", and the existing connection is kept untouched.
            if (String.Compare(einDatenquelle, DatenQuellenName, true) == 0) // schnelle Prüfung, ob schon verbunden
				return true;
            
            // bei Oracle die gemachten temporären Tabellen löschen
            if ((einDB.Verbindung != null) && (einDB.Verbindung.State == System.Data.ConnectionState.Open) && (einDBMS == DBMS.Oracle))
            {
				string OraTempRohrDatenTabelle = "";
                // Runs only when an open Oracle connection is about to be dropped; the cleanup
                // works through m_DB, and the next free table name it returns is not used here.
                OraTempTabellenEntfernen(ref OraTempRohrDatenTabelle);
			}

			// The old connection is closed before the lookup, so every later return of false
			// leaves the caller without the previous connection.
			einDB.Schliessen();
			string Provider = "", VerbindungsString = "", DBMSName, Datenquelle, Anmeldename, Kennwort, SQLNachVerbindung;
			Provider = "";
			VerbindungsString = "";
			DBMSName = "";
			Datenquelle = "";
			Anmeldename = "";
			Kennwort = "";
			SQLNachVerbindung = "";
			try
			{
				// Joins source and provider by provider name. Only the first matching row is read;
				// if none matches, every value stays empty.
				SQL = String.Format ("SELECT p.Provider, p.VerbindungsString, p.DBMS, q.Datenquelle, q.Anmeldename, q.Kennwort, q.SQLNachVerbindung FROM T_Daten_Provider p, T_Daten_Quellen q WHERE p.Name = q.Provider AND q.Name = '{0}'", SQLText(DatenQuellenName));
				if (m_DBPara.SQLAbfrage(SQL) == false)
				{
					return false;
				}
				var rdr = m_DBPara.Reader;
				if (rdr.Read())
				{
					Provider = rdr["Provider"].ToString();
					VerbindungsString = rdr["VerbindungsString"].ToString();
					DBMSName = rdr["DBMS"].ToString();
					Datenquelle = rdr["DatenQuelle"].ToString();
					Anmeldename = rdr["Anmeldename"].ToString();
					Kennwort = rdr["Kennwort"].ToString();
					SQLNachVerbindung = rdr["SQLNachVerbindung"].ToString();
					// Only OleDb providers get the ^JetProvider placeholder replaced, using the
					// m_JetProvider text.
					if(Regex.IsMatch(Provider, "^System\\.Data\\.OleDb", RegexOptions.IgnoreCase))
					{
						VerbindungsString = VerbindungsString.Replace("^JetProvider", m_JetProvider);
					}
				}
				rdr.Close();
	
				// The source counts as current for the early return only once the connection is complete.
				einDatenquelle = "";
                m_SubSQLAlias = "";
				// DBMS names must match exactly, including case. Jet and SQLite leave the alias
				// empty. Any other name, including the empty one left when no row matched, is
				// treated as Oracle, whose alias has no "as".
				if (DBMSName == "Jet")
				{
					einDBMS = DBMS.Jet;
					// Path.GetDirectoryName yields "" for a bare file name, which is then placed
					// beside the parameter MDB; for example, m_MDBParaPfad "C:\Para\p.mdb" and
					// Datenquelle "x.mdb" give "C:\Para\x.mdb".
					if (Path.GetDirectoryName(Datenquelle) == "") // must be an alternate mdb
					{
						Datenquelle = Path.GetDirectoryName(m_MDBParaPfad) + "\\" + Datenquelle;
                    }
                    // For the RECHTE source the resolved MDB path is also kept in m_Datenquelle.
                    if (DatenQuellenName.ToUpper() == "RECHTE") m_Datenquelle = Datenquelle;
				}
				else if (DBMSName == "Postgres")
				{
					einDBMS = DBMS.Postgres;
					m_SubSQLAlias = " as SubSQLAlias "; 
				}
                else if (DBMSName == "SQLite")
                {
                    einDBMS = DBMS.SQLite;
                }
                else if (DBMSName == "SQL Server")
                {
                    einDBMS = DBMS.SQLServer;
                    m_SubSQLAlias = " as SubSQLAlias ";
                }
                else
				{
					einDBMS = DBMS.Oracle;
					m_SubSQLAlias = " SubSQLAlias ";
                }
				// An empty password becomes "Admin" before it is put into the ^Kennwort
				// placeholder.
				if (Kennwort == "")
				{
					Kennwort = "Admin";
				}
				// Placeholders are replaced as plain, case-sensitive text; for example, "Data
				// Source=^Datenquelle" with Datenquelle "db1" becomes "Data Source=db1".
				VerbindungsString = VerbindungsString.Replace("^Datenquelle", Datenquelle);
				VerbindungsString = VerbindungsString.Replace("^Anmeldename", Anmeldename);
				VerbindungsString = VerbindungsString.Replace("^Kennwort", Kennwort);
                // These checks use the name as resolved above. CVUDV takes m_DBPara's own
                // connection string and ignores the one built from the table.
                if (DatenQuellenName.ToUpper() == "CVUDV")
                {
                    VerbindungsString = this.m_DBPara.VerbindungsString; // Wegen SYVELIO-Umbenennung im Updatekap
                }
                else if (DatenQuellenName.ToUpper() == "CVUDV_KUNDE" || DatenQuellenName.ToUpper() == "RECHTE" || DatenQuellenName.ToUpper().Contains("CYRARIA_PARAMETER"))
                {
                    // A Datenquelle that exists as given is used directly; otherwise it is taken
                    // relative to the folder of the parameter MDB.
                    if (System.IO.File.Exists(Datenquelle))
                    {
                        VerbindungsString = Program.GibVerbindungsStringParameterMdb(Program.ProgPfad, Datenquelle);
                    }
                    else
                    {
                        VerbindungsString = Program.GibVerbindungsStringParameterMdb(Program.ProgPfad, Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), Datenquelle));
                    }
                }
                // The new factory replaces the caller's through the ref parameter even if the
                // connect below fails.
                einDB = new DBFactory(m_fgUdvMobil);
				if (einDB.Verbinden(Provider, VerbindungsString) == false)
				{
					return false;
				}
				if (! String.IsNullOrEmpty (SQLNachVerbindung.Trim()))
				{
					// Statements are separated by lines that hold only '#' and whitespace, so "SET
					// A\n#\nSET B" runs "SET A\n" and then "\nSET B". The first failing statement
					// ends the method with false.
					string[] arSQLAktion = Regex.Split (SQLNachVerbindung, "^\\s*#\\s*$", RegexOptions.Multiline);
					foreach (string strSQLAktion in arSQLAktion)
					{
						if (! einDB.SQLAktion (strSQLAktion))
							return false;
					}
				}
			}
			catch (Exception ex)
			{
				// Exceptions, such as a missing column, are shown to the user and reported as
				// false.
				MeldungsFenster.Zeigen (ex);
				return false;
			}
			// Set only here, after the connect and every follow-up statement have succeeded; this
			// is what the early return compares against.
			einDatenquelle = DatenQuellenName;
			return true;
		}

        /// <summary>
        /// Same flow as the four-argument overload, except that the alias goes to SubSQLAlias and
        /// the Fachschale comes from cvFachschale. It does not set m_Datenquelle for RECHTE, and it
        /// builds its DBFactory without arguments.
        /// </summary>
        public bool DatenQuelleVerbinden(string DatenQuellenName, ref DBFactory einDB, ref DBMS einDBMS, ref string einDatenquelle, ref string SubSQLAlias, ref string cvFachschale)
        {
            string SQL;
            if (m_fgSYVELIO)
            {
                SQL = string.Format("SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'", SQLText(DatenQuellenName + "_SYVELIO"));
                if (this.m_DBPara.SQLAbfrage(SQL) && m_DBPara.Reader.Read())
                {
                    DatenQuellenName += "_SYVELIO"; // Bei z.B. Projektkatalog
                    m_DBPara.Reader.Close();
                }
            }
            // The ".NET" test comes first, because a name ending in ".NET_SYVELIO" does not end in
            // ".NET".
            if (!String.IsNullOrWhiteSpace(cvFachschale) && System.Text.RegularExpressions.Regex.IsMatch(DatenQuellenName, ".NET$", RegexOptions.IgnoreCase))
            {
                DatenQuellenName = DatenQuellenName.Substring(0, DatenQuellenName.Length - 4); // Cut NET in Quelle
            }
            else if (!String.IsNullOrWhiteSpace(cvFachschale) && System.Text.RegularExpressions.Regex.IsMatch(DatenQuellenName, ".NET_SYVELIO$", RegexOptions.IgnoreCase))
            {
                DatenQuellenName = DatenQuellenName.Substring(0, DatenQuellenName.Length - 12) + "_SYVELIO"; // Cut NET in Quelle
                SQL = String.Format("SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'", SQLText(DatenQuellenName));
                if (this.m_DBPara.SQLAbfrage(SQL) && m_DBPara.Reader.Read())
                {
                    m_DBPara.Reader.Close(); // gefunden, alles ok!
                }
                else
                {
                    DatenQuellenName = DatenQuellenName.Substring(0, DatenQuellenName.Length - 8); // ansonsten SYVELIO abschneiden    
                }
            }
            if (String.Compare(einDatenquelle, DatenQuellenName, true) == 0) // schnelle Prüfung, ob schon verbunden
                return true;

            // bei Oracle die gemachten temporären Tabellen löschen
            if ((einDB.Verbindung != null) && (einDB.Verbindung.State == System.Data.ConnectionState.Open) && (einDBMS == DBMS.Oracle))
            {
                string OraTempRohrDatenTabelle = "";
                OraTempTabellenEntfernen(ref OraTempRohrDatenTabelle);
            }

            einDB.Schliessen();
            string Provider = "", VerbindungsString = "", DBMSName, Datenquelle, Anmeldename, Kennwort, SQLNachVerbindung;
            Provider = "";
            VerbindungsString = "";
            DBMSName = "";
            Datenquelle = "";
            Anmeldename = "";
            Kennwort = "";
            SQLNachVerbindung = "";
            try
            {
                SQL = String.Format("SELECT p.Provider, p.VerbindungsString, p.DBMS, q.Datenquelle, q.Anmeldename, q.Kennwort, q.SQLNachVerbindung FROM T_Daten_Provider p, T_Daten_Quellen q WHERE p.Name = q.Provider AND q.Name = '{0}'", SQLText(DatenQuellenName));
                if (m_DBPara.SQLAbfrage(SQL) == false)
                {
                    return false;
                }
                var rdr = m_DBPara.Reader;
                if (rdr.Read())
                {
                    Provider = rdr["Provider"].ToString();
                    VerbindungsString = rdr["VerbindungsString"].ToString();
                    DBMSName = rdr["DBMS"].ToString();
                    Datenquelle = rdr["DatenQuelle"].ToString();
                    Anmeldename = rdr["Anmeldename"].ToString();
                    Kennwort = rdr["Kennwort"].ToString();
                    SQLNachVerbindung = rdr["SQLNachVerbindung"].ToString();
                    if (Regex.IsMatch(Provider, "^System\\.Data\\.OleDb", RegexOptions.IgnoreCase))
                    {
                        VerbindungsString = VerbindungsString.Replace("^JetProvider", m_JetProvider);
                    }
                }
                rdr.Close();

                // Clearing einDatenquelle makes any failure below force a full reconnect on the
                // next call.
                einDatenquelle = "";
                // SubSQLAlias is not reset here, so for Jet and SQLite it keeps whatever value the
                // caller passed in.
                if (DBMSName == "Jet")
                {
                    einDBMS = DBMS.Jet;
                    if (Path.GetDirectoryName(Datenquelle) == "") // must be an alternate mdb
                    {
                        Datenquelle = Path.GetDirectoryName(m_MDBParaPfad) + "\\" + Datenquelle;
                    }
                }
                else if (DBMSName == "Postgres")
                {
                    einDBMS = DBMS.Postgres;
                    SubSQLAlias = " as SubSQLAlias ";
                }
                else if (DBMSName == "SQLite")
                {
                    einDBMS = DBMS.SQLite;
                }
                else if (DBMSName == "SQL Server")
                {
                    einDBMS = DBMS.SQLServer;
                    SubSQLAlias = " as SubSQLAlias ";
                }
                else
                {
                    einDBMS = DBMS.Oracle;
                    SubSQLAlias = " SubSQLAlias ";
                }
                if (Kennwort == "")
                {
                    Kennwort = "Admin";
                }
                VerbindungsString = VerbindungsString.Replace("^Datenquelle", Datenquelle);
                VerbindungsString = VerbindungsString.Replace("^Anmeldename", Anmeldename);
                VerbindungsString = VerbindungsString.Replace("^Kennwort", Kennwort);
                if (DatenQuellenName.ToUpper() == "CVUDV")
                {
                    VerbindungsString = this.m_DBPara.VerbindungsString; // Wegen SYVELIO-Umbenennung im Updatekap
                }
                else if (DatenQuellenName.ToUpper() == "CVUDV_KUNDE" || DatenQuellenName.ToUpper() == "RECHTE" || DatenQuellenName.ToUpper().Contains("CYRARIA_PARAMETER"))
                {
                    if (System.IO.File.Exists(Datenquelle))
                    {
                        VerbindungsString = Program.GibVerbindungsStringParameterMdb(Program.ProgPfad, Datenquelle);
                    }
                    else
                    {
                        VerbindungsString = Program.GibVerbindungsStringParameterMdb(Program.ProgPfad, Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), Datenquelle));
                    }
                }
                // Unlike the other overload, the factory is created without the m_fgUdvMobil
                // argument.
                einDB = new DBFactory();
                if (einDB.Verbinden(Provider, VerbindungsString) == false)
                {
                    return false;
                }
                if (!String.IsNullOrEmpty(SQLNachVerbindung.Trim()))
                {
                    string[] arSQLAktion = Regex.Split(SQLNachVerbindung, "^\\s*#\\s*$", RegexOptions.Multiline);
                    foreach (string strSQLAktion in arSQLAktion)
                    {
                        if (!einDB.SQLAktion(strSQLAktion))
                            return false;
                    }
                }
            }
            catch (Exception ex)
            {
                MeldungsFenster.Zeigen(ex);
                return false;
            }
            einDatenquelle = DatenQuellenName;
            return true;
        }

        /// <summary>
        /// Opens the MDB at Pfad with the Jet OLE DB provider, first without a password and then
        /// with the configured one, and reports through fgVerschluesselt which attempt worked. Any
        /// db passed in is closed if not already closed and is then replaced by a new object.
        /// </summary>
        public bool MDBVerbinden(string Pfad, ref SYVELIO.DB db, ref bool fgVerschluesselt)
		{
			if (db != null)
			{
				if (db.Verbindung.State != ConnectionState.Closed)
					db.Schliessen();
				db = null;
			}
			db = new SYVELIO.DB();
			// Messages stay off during the attempts, so a failed first try without a password
			// shows nothing. They are switched back on only after success; if both attempts fail,
			// the new object stays silent and fgVerschluesselt keeps its earlier value.
			db.FehlerMeldungAusgeben = false;
			string Provider = "";
			SYVELIO.OleDbDienste.GibJetOleDbProvider(out Provider);
			string VerbindungsString;
			VerbindungsString = string.Format("{0};Data Source={1};Persist Security Info=False", Provider, Pfad);
			if (db.Verbinden(VerbindungsString) == false)
			{
				// The second attempt uses the decrypted password from GibMdbPasswort.
				VerbindungsString = string.Format("{0};Data Source={1};Jet OLEDB:Database Password={2}", Provider, Pfad, GibMdbPasswort());
				if (db.Verbinden(VerbindungsString) == false)
				{
					return false;
				}
				else
				{
					fgVerschluesselt = true;
				}
			}
			else
			{
				fgVerschluesselt = false;
			}
			db.FehlerMeldungAusgeben = true;
			return true;
		}

		private string GibMdbPasswort()
		{
			// Opens the .config belonging to the assembly file that runs this code and reads the
			// PasswortParameterMdb app setting.
			Configuration config = ConfigurationManager.OpenExeConfiguration(System.Reflection.Assembly.GetExecutingAssembly().Location);
			return StringVerschluesselung.TripleDes.Decrypt(config.AppSettings.Settings["PasswortParameterMdb"].Value);
		}

		private static string SQLText(string Wert)
		{
			// Doubles single quotes so the value can sit inside a SQL string literal; "O'Brien"
			// becomes "O''Brien", and null gives "".
			return Wert == null ? "" : Wert.Replace("'", "''");
		}

		/// <summary>
		/// Truncates and drops the current Oracle user's tables whose names match the T_TEMP_UDV
		/// pattern, working through m_DB, then returns the next free name in OraTmpTabelleAus.
		/// Returns false only when one of the two queries fails.
		/// </summary>
		public bool OraTempTabellenEntfernen(ref string OraTmpTabelleAus)
		{
			OraTmpTabelleAus = "";
			string letzte = "";
			string SQL = "";
			int NrNext = 1;
			List<string> tmpTabellen = new List<string>();
			// Each '_' in LIKE matches one character, so the pattern selects 14-character names
			// such as T_TEMP_UDV_001. The names are collected first so the reader is closed before
			// any drop runs.
			SQL = "select table_name from user_tables where table_name like 'T_TEMP_UDV____' order by 1";
			if (! m_DB.SQLAbfrage(SQL))
			{
				return false;
			}
			while (m_DB.Reader.Read())
			{
				string TabName = m_DB.Reader["table_name"].ToString().Trim();
				tmpTabellen.Add(TabName);
			}
			m_DB.Reader.Close();
			// Error messages are suppressed during the loop. A table whose TRUNCATE fails is
			// skipped without a drop, and one whose DROP fails is remembered in letzte, which ends
			// up as the last such name in sorted order.
			m_DB.FehlerMeldungAusgeben = false;
			foreach (string TabName in tmpTabellen)
			{
				SQL = string.Format ("TRUNCATE  TABLE {0}", TabName);
                if (m_DB.SQLAktion (SQL))
                {
                    SQL = string.Format("DROP TABLE {0}", TabName);
                    if (!m_DB.SQLAktion(SQL))
                        letzte = TabName;
                }
            }
			m_DB.FehlerMeldungAusgeben = true;
			if (letzte == "")
			{
				OraTmpTabelleAus = "T_TEMP_UDV_001";
			}
			else
			{
				// Example: if T_TEMP_UDV_007 could not be dropped, NrNext becomes 8 and the name
				// T_TEMP_UDV_008. Convert.ToInt16 throws if the last three characters are not
				// digits.
				NrNext = Convert.ToInt16(letzte.Substring(letzte.Length - 3)) + 1;
				OraTmpTabelleAus = Format.sprintf("T_TEMP_UDV_%03d", NrNext);
			}
			// This result replaces the guess above. Characters 12 to 14 (1-based) of each
			// remaining name are its number, and the query returns the maximum plus 1, or 1 when
			// no table is left; with T_TEMP_UDV_007 remaining it also gives 8.
			SQL = "select coalesce(max(to_number(substr(table_name,12,3)))+1,1) as NrNext from user_tables where table_name like 'T_TEMP_UDV____' ";
            if (! m_DB.SQLAbfrage(SQL))
			{
				return false;
			}
			if (m_DB.Reader.Read())
			{
				NrNext = Convert.ToInt16(m_DB.Reader["NrNext"]);
				OraTmpTabelleAus = Format.sprintf("T_TEMP_UDV_%03d", NrNext);
				m_DB.Reader.Close();
			}
			return true;
		}

		/// <summary>
		/// Loads the field metadata for table TabId into m_MapFeldInfo, applies the base-version
		/// rule and the matching table rights, and sets m_TabellenInfo.MutterIdFeld_Typ, so
		/// m_TabellenInfo must already describe this table. On failure it returns false, and
		/// m_MapFeldInfo keeps whatever fields were read before the failure.
		/// </summary>
		public bool FeldInfoLesen (string TabId)
		{
			string SQL;
			Dictionary<string,string> dictHierarchie = new Dictionary<string,string>();
			
			// HoleTabellenRechte fills m_TabellenRechte, and the first entry with a matching id
			// becomes m_TabellenRecht. Without a match, m_TabellenRecht keeps its earlier value,
			// which the id check further down then ignores.
			HoleTabellenRechte();
			foreach (TabellenRecht tr in m_TabellenRechte)
			{
				if (tr.m_TabellenId == TabId)
				{
					this.m_TabellenRecht = tr;
					break;
				}
			}
			m_MapFeldInfo.Clear();
			try
			{
				// The LEFT JOIN keeps fields that have no hierarchy row; their Hier columns are
				// DBNull, whose ToString gives "". Placeholder {1} selects the _Alternativ SQL
				// columns when m_fgDBMSAlternativ is set, matching the column names read below.
				SQL = string.Format(@"
SELECT 
  T_Sachdaten_Felder.*, 
  T_Sachdaten_Felder_Hierarchie.Name AS HierName, 
  T_Sachdaten_Felder_Hierarchie.Stufe AS HierStufe, 
  T_Sachdaten_Felder_Hierarchie.SQL_Auswahl{1} AS HierSQL, 
  T_Sachdaten_Felder_Hierarchie.SQL_Referenz{1} AS HierSQLRef 
FROM 
  T_Sachdaten_Felder LEFT JOIN T_Sachdaten_Felder_Hierarchie 
                     ON        (T_Sachdaten_Felder.TabellenId = T_Sachdaten_Felder_Hierarchie.TabellenId 
                                AND  T_Sachdaten_Felder.FeldName = T_Sachdaten_Felder_Hierarchie.FeldName) 
WHERE 
  T_Sachdaten_Felder.TabellenId = '{0}' ", SQLText(TabId), m_fgDBMSAlternativ ? "_Alternativ" : "");
                if (!m_DBPara.SQLAbfrage(SQL))
					return false;
				var rdr = m_DBPara.Reader;
				while (rdr.Read())
				{
					FeldInfo fi = new FeldInfo();
				
					fi.Auswahl_SQL = rdr[string.Format("Auswahl_SQL{0}", m_fgDBMSAlternativ ? "_Alternativ" : "")].ToString().Trim();
					fi.IdKlausel = rdr[string.Format("IdKlausel{0}", m_fgDBMSAlternativ ? "_Alternativ" : "")].ToString().Trim();
					fi.Referenz_SQL = rdr[string.Format("Referenz_SQL{0}", m_fgDBMSAlternativ ? "_Alternativ" : "")].ToString().Trim();
					fi.Auswahl_MutterIdKlausel = rdr[string.Format("Auswahl_MutterIdKlausel{0}", m_fgDBMSAlternativ ? "_Alternativ" : "")].ToString().Trim();
					fi.Referenz_MutterIdKlausel = rdr[string.Format("Referenz_MutterIdKlausel{0}", m_fgDBMSAlternativ ? "_Alternativ" : "")].ToString().Trim();
					fi.Format = rdr["Format"].ToString().Trim();
					// Convert.ToBoolean throws InvalidCastException on DBNull, which stops reading
					// through the catch.
					fi.fixiert = Convert.ToBoolean(rdr["fixiert"]);
					fi.editierbar = Convert.ToBoolean(rdr["editierbar"]);
					fi.sichtbar = Convert.ToBoolean(rdr["sichtbar"]);
					fi.UnsichtbarBasisversion = Convert.ToBoolean(rdr["UnsichtbarBasisversion"]);
					fi.nichtLeer = Convert.ToBoolean(rdr["NichtLeer"]);
					fi.AutoRefresh = Convert.ToBoolean(rdr["AutoRefresh"]);
					fi.gruppierbar = Convert.ToBoolean(rdr["gruppierbar"]);
					fi.AggregatFunktion = rdr["AggregatFunktion"].ToString().Trim();
					fi.FeldBeschreibung = rdr["FeldBeschreibung"].ToString().Trim();
					fi.FeldAlias = rdr["FeldAlias"].ToString().Trim();
					fi.FeldGruppe = rdr["FeldGruppe"].ToString().Trim();
					fi.FeldIndex = Convert.ToInt16(rdr["FeldIndex"].ToString().Trim());
					fi.FeldName = rdr["FeldName"].ToString().Trim();
					fi.FeldTyp = rdr["FeldTyp"].ToString().Trim();
					fi.Id = Convert.ToInt32(rdr["Id"].ToString().Trim());
					fi.Steuerelement = rdr["Steuerelement"].ToString().Trim();
					fi.TabellenId = rdr["TabellenId"].ToString().Trim();
					fi.Update_SQL = rdr[string.Format("Update_SQL{0}", m_fgDBMSAlternativ ? "_Alternativ" : "")].ToString().Trim();
					fi.UpdateMehrereSQLs = Convert.ToBoolean(rdr["UpdateMehrereSQLs"]);
					fi.AbweichendeDatenquelle = rdr["AbweichendeDatenquelle"].ToString().Trim();
					fi.Valid_SQL = rdr[string.Format("Valid_SQL{0}", m_fgDBMSAlternativ ? "_Alternativ" : "")].ToString().Trim();
					fi.Referenz_SQL = rdr[string.Format("Referenz_SQL{0}", m_fgDBMSAlternativ ? "_Alternativ" : "")].ToString().Trim();
					fi.Valid_Meldung = rdr["Valid_Meldung"].ToString().Trim();
					fi.HierName = rdr["HierName"].ToString().Trim();
					
					// Only fields in a hierarchy get a stage and hierarchy SQL. Stage-1 fields
					// with a nonempty reference SQL are recorded per hierarchy name, and a later
					// stage-1 row with the same name overwrites the earlier one.
					if (fi.HierName != "")
					{
						fi.HierStufe = Convert.ToInt16(rdr["HierStufe"]);
						fi.HierSQL = rdr["HierSQL"].ToString().Trim();
						//ExterneMDB in SQLs ersetzen
						SQLExterneMDB (ref fi.HierSQL);
						fi.HierSQLRef = rdr["HierSQLRef"].ToString().Trim();
						SQLExterneMDB (ref fi.HierSQLRef);
						if (fi.HierStufe == 1 && fi.HierSQLRef != "")
						{
							dictHierarchie[fi.HierName] = fi.HierSQLRef;
						}
					}
					// When the mother-id field appears, its type is recorded in m_TabellenInfo.
					if (fi.FeldName == m_TabellenInfo.MutterIdFeld)
					{
						m_TabellenInfo.MutterIdFeld_Typ = fi.FeldTyp;
					}
					// In the base version, fields flagged UnsichtbarBasisversion are hidden unless
					// nichtLeer is set. The rights code below cannot show such a field again,
					// because it acts only on fields that are still visible.
					if ((m_fgBasisVersion) && (Convert.ToBoolean(rdr["UnsichtbarBasisversion"])) && (!fi.nichtLeer))
					{
						fi.sichtbar = false;
					}
					// Rights apply only when the entry found above belongs to this table.
					if (this.m_TabellenRecht != null && this.m_TabellenRecht.m_TabellenId == TabId)
					{
						// With no restriction at all (create and delete allowed, both field lists
						// empty), editierbar stays as the metadata set it.
						if (this.m_TabellenRecht.m_fgDatensatzAnlegen == false || this.m_TabellenRecht.m_fgDatensatzLoeschen == false ||
							this.m_TabellenRecht.m_FelderEditierbar.Count != 0 || this.m_TabellenRecht.m_FelderNichtEditierbar.Count != 0)
						{
							// When neither create nor delete is allowed and both field lists are
							// empty, every field becomes read-only.
							if (this.m_TabellenRecht.m_fgDatensatzAnlegen == false && this.m_TabellenRecht.m_fgDatensatzLoeschen == false &&
								this.m_TabellenRecht.m_FelderEditierbar.Count == 0 && this.m_TabellenRecht.m_FelderNichtEditierbar.Count == 0)
							{
								fi.editierbar = false;
							}
							else if (fi.editierbar)
							{
								// With only an allow list, a field stays editable only if it is
								// listed; for example, FelderEditierbar {"A"} keeps A editable and
								// makes B read-only. With both lists, only the deny list counts.
								// Rights never make a field editable that the metadata marks
								// read-only.
								if (m_TabellenRecht.m_FelderEditierbar.Count > 0)
								{
									if (m_TabellenRecht.m_FelderNichtEditierbar.Count == 0)
									{
										fi.editierbar = false;
										foreach (string p in m_TabellenRecht.m_FelderEditierbar)
										{
											if (p == fi.FeldName)
											{
												fi.editierbar = true;
												break;
											}
										}
									}
									else 
									{
										foreach (string p in m_TabellenRecht.m_FelderNichtEditierbar)
										{
											if (p == fi.FeldName)
											{
												fi.editierbar = false;
												break;
											}
										}
									}
								}
								else if (m_TabellenRecht.m_FelderNichtEditierbar.Count > 0)
								{
									foreach (string p in m_TabellenRecht.m_FelderNichtEditierbar)
									{
										if (p == fi.FeldName)
										{
											fi.editierbar = false;
											break;
										}
									}
								}
							}
						}
						// Visibility follows the same allow/deny rules, independent of the create
						// and delete flags, and only narrows fields that are visible so far.
						if (fi.sichtbar)
						{
							if (m_TabellenRecht.m_FelderSichtbar.Count > 0)
							{
								if (m_TabellenRecht.m_FelderNichtSichtbar.Count == 0)
								{
									fi.sichtbar = false;
									foreach (string p in m_TabellenRecht.m_FelderSichtbar)
									{
										if (p == fi.FeldName)
										{
											fi.sichtbar = true;
											break;
										}
									}
								}
								else 
								{
									foreach (string p in m_TabellenRecht.m_FelderNichtSichtbar)
									{
										if (p == fi.FeldName)
										{
											fi.sichtbar = false;
											break;
										}
									}
								}
							}
							else if (m_TabellenRecht.m_FelderNichtSichtbar.Count > 0)
							{
								foreach (string p in m_TabellenRecht.m_FelderNichtSichtbar)
								{
									if (p == fi.FeldName)
									{
										fi.sichtbar = false;
										break;
									}
								}
							}
						}
					}
			
					m_MapFeldInfo.Add(fi.FeldName, fi);
				}
				rdr.Close();
			}
			catch (Exception ex)
			{
				MeldungsFenster.Zeigen (ex);
				return false;
			}
			// After reading, fields on stages other than 1 take the reference SQL of their
			// hierarchy's stage-1 field, replacing their own. For example, if hierarchy "Ort" has
			// stage-1 HierSQLRef "S", its stage-2 and stage-3 fields get "S". Doing this after the
			// reader loop makes the row order irrelevant.
			foreach (var hierNameUndSql in dictHierarchie)
            {
                string hierName = hierNameUndSql.Key;
                foreach (FeldInfo fi in this.m_MapFeldInfo.Values)
                {
                    if (fi.HierName == hierName && fi.HierStufe != 1)
                    {
                        fi.HierSQLRef = hierNameUndSql.Value;
                    }
                }
            }
            return true;
		}



		
		
		/// <summary>
		/// Same reading for TabellenInfo TI into the caller's MapFeldInfo, with MutterIdFeld_Typ
		/// set on TI. Unlike the TabId overload, it applies no table rights and no SQLExterneMDB
		/// replacement, but it keeps the base-version hiding.
		/// </summary>
		public bool FeldInfoLesen (TabellenInfo TI, ref Hashtable MapFeldInfo)
		{
			string SQL;
            // dictHierarchie: nimmt  von der Wurzelstufe (Stufe == 1) den hierarchischen SQL
            Dictionary<string, string> dictHierarchie = new Dictionary<string, string>();

            MapFeldInfo.Clear();
			try
			{
                SQL = string.Format(@"
SELECT 
  T_Sachdaten_Felder.*, 
  T_Sachdaten_Felder_Hierarchie.Name AS HierName, 
  T_Sachdaten_Felder_Hierarchie.Stufe AS HierStufe, 
  T_Sachdaten_Felder_Hierarchie.SQL_Auswahl{1} AS HierSQL, 
  T_Sachdaten_Felder_Hierarchie.SQL_Referenz{1} AS HierSQLRef 
FROM 
  T_Sachdaten_Felder LEFT JOIN T_Sachdaten_Felder_Hierarchie 
                     ON        (T_Sachdaten_Felder.TabellenId = T_Sachdaten_Felder_Hierarchie.TabellenId 
                                AND  T_Sachdaten_Felder.FeldName = T_Sachdaten_Felder_Hierarchie.FeldName) 
WHERE 
  T_Sachdaten_Felder.TabellenId = '{0}' ", SQLText(Convert.ToString(TI.Id)), m_fgDBMSAlternativ ? "_Alternativ" : "");
                if (!m_DBPara.SQLAbfrage(SQL))
					return false;
				var rdr = m_DBPara.Reader;
				while (rdr.Read())
				{
					FeldInfo fi = new FeldInfo();
				
					fi.Auswahl_SQL = rdr[string.Format("Auswahl_SQL{0}", m_fgDBMSAlternativ ? "_Alternativ" : "")].ToString().Trim();
					fi.IdKlausel = rdr[string.Format("IdKlausel{0}", m_fgDBMSAlternativ ? "_Alternativ" : "")].ToString().Trim();
					fi.Referenz_SQL = rdr[string.Format("Referenz_SQL{0}", m_fgDBMSAlternativ ? "_Alternativ" : "")].ToString().Trim();
					fi.Auswahl_MutterIdKlausel = rdr[string.Format("Auswahl_MutterIdKlausel{0}", m_fgDBMSAlternativ ? "_Alternativ" : "")].ToString().Trim();
					fi.Referenz_MutterIdKlausel = rdr[string.Format("Referenz_MutterIdKlausel{0}", m_fgDBMSAlternativ ? "_Alternativ" : "")].ToString().Trim();
					fi.Format = rdr["Format"].ToString().Trim();
					fi.fixiert = Convert.ToBoolean(rdr["fixiert"]);
					fi.editierbar = Convert.ToBoolean(rdr["editierbar"]);
					fi.sichtbar = Convert.ToBoolean(rdr["sichtbar"]);
					fi.UnsichtbarBasisversion = Convert.ToBoolean(rdr["UnsichtbarBasisversion"]);
					fi.nichtLeer = Convert.ToBoolean(rdr["NichtLeer"]);
					fi.AutoRefresh = Convert.ToBoolean(rdr["AutoRefresh"]);
					fi.gruppierbar = Convert.ToBoolean(rdr["gruppierbar"]);
					fi.AggregatFunktion = rdr["AggregatFunktion"].ToString().Trim();
					fi.FeldBeschreibung = rdr["FeldBeschreibung"].ToString().Trim();
					fi.FeldAlias = rdr["FeldAlias"].ToString().Trim();
					fi.FeldGruppe = rdr["FeldGruppe"].ToString().Trim();
					fi.FeldIndex = Convert.ToInt16(rdr["FeldIndex"].ToString().Trim());
					fi.FeldName = rdr["FeldName"].ToString().Trim();
					fi.FeldTyp = rdr["FeldTyp"].ToString().Trim();
					fi.Id = Convert.ToInt32(rdr["Id"].ToString().Trim());
					fi.Steuerelement = rdr["Steuerelement"].ToString().Trim();
					fi.TabellenId = rdr["TabellenId"].ToString().Trim();
					fi.Update_SQL = rdr[string.Format("Update_SQL{0}", m_fgDBMSAlternativ ? "_Alternativ" : "")].ToString().Trim();
					fi.UpdateMehrereSQLs = Convert.ToBoolean(rdr["UpdateMehrereSQLs"]);
					fi.AbweichendeDatenquelle = rdr["AbweichendeDatenquelle"].ToString().Trim();
					fi.Valid_SQL = rdr[string.Format("Valid_SQL{0}", m_fgDBMSAlternativ ? "_Alternativ" : "")].ToString().Trim();
					fi.Referenz_SQL = rdr[string.Format("Referenz_SQL{0}", m_fgDBMSAlternativ ? "_Alternativ" : "")].ToString().Trim();
					fi.Valid_Meldung = rdr["Valid_Meldung"].ToString().Trim();
					fi.HierName = rdr["HierName"].ToString().Trim();
					
					if (fi.HierName != "")
					{
						fi.HierStufe = Convert.ToInt16(rdr["HierStufe"]);
						fi.HierSQL = rdr["HierSQL"].ToString().Trim();
						fi.HierSQLRef = rdr["HierSQLRef"].ToString().Trim();
						if (fi.HierStufe == 1 && fi.HierSQLRef != "")
						{
							dictHierarchie[fi.HierName] = fi.HierSQLRef;
						}
					}
					if (fi.FeldName == TI.MutterIdFeld)
					{
						TI.MutterIdFeld_Typ = fi.FeldTyp;
					}
					if ((m_fgBasisVersion) && (Convert.ToBoolean(rdr["UnsichtbarBasisversion"])) && (!fi.nichtLeer))
					{
						fi.sichtbar = false;
					}
					// Hashtable.Add throws ArgumentException on a duplicate FeldName, such as a
					// field with two hierarchy rows. The catch then shows the error and returns
					// false with the map partly filled.
					MapFeldInfo.Add(fi.FeldName, fi);
				}
				rdr.Close();
			}
			catch (Exception ex)
			{
				MeldungsFenster.Zeigen (ex);
				return false;
			}
            // Same stage-1 propagation of the reference SQL as in the TabId overload.
            foreach (var hierNameUndSql in dictHierarchie)
            {
                string hierName = hierNameUndSql.Key;
                foreach (FeldInfo fi in MapFeldInfo.Values)
                {
                    if (fi.HierName == hierName && fi.HierStufe != 1)
                    {
                        fi.HierSQLRef = hierNameUndSql.Value;
                    }
                }
            }
            return true;
		}



        /// <summary>
        /// Passes true for both trailing flags of the four-argument DataGridFuellen.
        /// </summary>
        public bool DataGridFuellen(string SchluesselWerteEin, bool fgNeuaufImmer)
        {
            return this.DataGridFuellen(SchluesselWerteEin, fgNeuaufImmer, true, true);
        }

    }
}
