/*
 * Runs SQL statements that set database rights on a set of data sources whose connection data and
 * SQL texts are stored in a Jet parameter database. Ausfuehren runs four steps in order and stops
 * at the first one that returns false. Init builds the parameter connection and reads the general
 * parameters. HoleDatenquellen lists sources with their logins, PruefeDatenquellen warns about
 * users without a source, and RechteSetzen reads each source's tables and runs the enabled rights
 * routines on them. All steps share m_DBPara for parameter lookups, m_DB for the currently
 * connected source, and the m_fgFehler, m_fgWarnung and m_fgZeigeLog flags. Each run writes a text
 * log to the temp folder, which at the end is stored in T_Vwg_DBRechteLog or opened in Notepad.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SYVELIO;

using StringVerschluesselung;

namespace QuataNia
{
	/// <summary>
	/// Use a new instance per run: Ausfuehren closes the connections and log created in the
	/// constructor and sets those fields to null.
	/// </summary>
	public class DBRechteAutomatisch
	{
		/// <summary>
		/// One row of the data-source query. m_Name and m_Anmeldename are set by HoleDatenquellen.
		/// m_Tabellen is filled by RechteSetzen and stays null for a source whose table query fails
		/// or returns no rows.
		/// </summary>
		public class Datenquelle
		{
			public string m_Name;
			public string m_Anmeldename;
			public List<string> m_Tabellen;

			public Datenquelle()
			{
			}
		}

		private SYVELIO.Log m_Log;
		private string m_LogDatei;
		/// <summary>
		/// Set by every error or warning; OeffneLog opens the log file only when this is true.
		/// </summary>
		private bool m_fgZeigeLog;
		/// <summary>
		/// Makes sure Notepad is started at most once per instance.
		/// </summary>
		private bool m_fgLogAngezeigt;
		/// <summary>
		/// m_fgFehler and m_fgWarnung choose the status that LogSchreiben stores; an error outranks
		/// a warning.
		/// </summary>
		private bool m_fgFehler;
		private bool m_fgWarnung;
		string m_MDBParaPfad;
		/// <summary>
		/// Filled by OleDbDienste.GibJetOleDbProvider in the constructor. Used as the provider part
		/// of the parameter connection string and substituted for ^JetProvider in OleDb source
		/// connection strings.
		/// </summary>
		string m_JetProvider = "";

		/// <summary>
		/// Connection to the source that UDVDatenQuelleVerbinden last connected; it is closed and
		/// replaced by a new DBFactory whenever the source changes.
		/// </summary>
		DBFactory m_DB;
		/// <summary>
		/// Connection to the parameter database, used by GibParAllg and by the data-source query.
		/// </summary>
		DB m_DBPara;
		/// <summary>
		/// Kept after the connections are closed, so LogSchreiben and UDVDatenQuelleVerbinden can
		/// open their own connections to the parameter database.
		/// </summary>
		private string m_VerbStr;
		/// <summary>
		/// Name, including any _SYVELIO suffix, of the source m_DB was last connected for. It stays
		/// empty until the first connect and is compared case-insensitively to decide whether to
		/// reconnect.
		/// </summary>
		private string m_DatenQuellenName = "";
		/// <summary>
		/// Reset on every reconnect: " as SubSQLAlias " for Postgres and SQL Server, empty for all
		/// other DBMS values.
		/// </summary>
		private string m_SubSQLAlias = "";
		/// <summary>
		/// Substituted for ^Kundenkuerzel in every SQL template.
		/// </summary>
		private string m_Kundenkuerzel = "";
		/// <summary>
		/// When true, GibParAllg first looks for the parameter name with a _SYVELIO suffix.
		/// </summary>
		private bool m_fgSYVELIO;

		private List<Datenquelle> m_Datenquellen;

		/// <summary>
		/// The three rights switches are read by HoleParameter and decide which routines
		/// RechteSetzen calls for each source.
		/// </summary>
		private bool m_fgLeserechteRolleSetzen;
		private bool m_fgLeserechteBenutzerSetzen;
		private bool m_fgSchreibrechteDeskriptorSetzen;
		/// <summary>
		/// When set, each rights statement is written to the log before it runs.
		/// </summary>
		private bool m_fgDebug;
		/// <summary>
		/// True stores the log in T_Vwg_DBRechteLog at the end; false opens it in Notepad instead.
		/// </summary>
		private bool m_fgLogSchreiben;
		/// <summary>
		/// Passed to UDVDatenQuelleVerbinden; when false, Oracle connection strings without their
		/// own Pooling setting get Pooling=False.
		/// </summary>
		private bool m_fgOraPooling;
		/// <summary>
		/// Set only by the finalizer, so that VerbindungenSchliessen skips the forced garbage
		/// collection.
		/// </summary>
		private bool m_fgFinalisierung;

		/// <summary>
		/// Opens no connection yet. The log file name holds the year and then two-digit month, day,
		/// hour, minute and second, so runs in different seconds write separate files.
		/// </summary>
		public DBRechteAutomatisch(string MDBParaPfad)
		{
			m_MDBParaPfad = MDBParaPfad;

			OleDbDienste.GibJetOleDbProvider(out m_JetProvider);

			m_LogDatei = Path.Combine(Path.GetTempPath(), string.Format("DBRechteAutomatisch_LOG_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
			m_Log = new SYVELIO.Log(m_LogDatei, SYVELIO.Log.Stufe.DebugPlus);

			m_DB = new DBFactory();
			m_DBPara = new DB();
		}

		/// <summary>
		/// VerbindungenSchliessen sets each closed object to null, so calling this after Ausfuehren
		/// closes nothing twice.
		/// </summary>
		public void Dispose()
		{
			VerbindungenSchliessen();
		}

		/// <summary>
		/// The flag is set first because VerbindungenSchliessen would otherwise call
		/// GC.WaitForPendingFinalizers from the finalizer thread, which would then wait on itself.
		/// </summary>
		~DBRechteAutomatisch()
		{
			m_fgFinalisierung = true;
			Dispose();
		}

		/// <summary>
		/// Returns true only when all four steps succeed. Warnings, and per-source errors inside
		/// RechteSetzen, still give true and are recorded only in the flags and the log.
		/// </summary>
		public bool Ausfuehren()
		{
			Stopwatch sw = new Stopwatch();
			sw.Start();

			// Every exit path closes the connections before handling the log.
			// VerbindungenSchliessen also closes the log file, which LogSchreiben then reads and
			// OeffneLog hands to Notepad.
			if (!Init())
			{
				VerbindungenSchliessen();
				if (m_fgLogSchreiben)
					LogSchreiben();
				else
					OeffneLog();
				return false;
			}
			if (!HoleDatenquellen())
			{
				VerbindungenSchliessen();
				if (m_fgLogSchreiben)
					LogSchreiben();
				else
					OeffneLog();
				return false;
			}
			if (!PruefeDatenquellen())
			{
				VerbindungenSchliessen();
				if (m_fgLogSchreiben)
					LogSchreiben();
				else
					OeffneLog();
				return false;
			}
			if (!RechteSetzen())
			{
				VerbindungenSchliessen();
				if (m_fgLogSchreiben)
					LogSchreiben();
				else
					OeffneLog();
				return false;
			}

			// The duration is logged only on the success path, and before the log is closed.
			sw.Stop();
			if (m_Log != null)
				m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  Dauer: {0:0.0} Sekunden", sw.ElapsedMilliseconds / 1000d));

			VerbindungenSchliessen();
			if (m_fgLogSchreiben)
				LogSchreiben();
			else
				OeffneLog();

			return true;
		}

		/// <summary>
		/// The order is required: the connection string must exist before m_DBPara can connect, and
		/// HoleParameter reads through that connection.
		/// </summary>
		private bool Init()
		{
			if (m_Log != null)
				m_Log.Eintrag(Log.Wichtigkeit.Info, "  ------\t--------");
			if (m_Log != null)
				m_Log.Eintrag(Log.Wichtigkeit.Info, "  START:\t- INIT -");

			m_VerbStr = string.Empty;
			try
			{
				m_VerbStr = GibVerbindungsString();
			}
			catch (Exception e)
			{
				if (m_Log != null)
					m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Verbindungsstring konnte nicht ermittelt werden! Ausnahme:\r\n\r\n{0}\r\n", e.Message.ToString()));
				m_fgZeigeLog = true;
				m_fgFehler = true;

				return false;
			}

			if (!m_DBPara.Verbinden(m_VerbStr))
			{
				if (m_Log != null)
					m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Verbindung mit cvUDV.mdb fehlgeschlagen!"));
				m_fgZeigeLog = true;
				m_fgFehler = true;
				return false;
			}
			if (!HoleParameter())
			{
				if (m_Log != null)
					m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Parameter holen fehlgeschlagen!"));
				m_fgZeigeLog = true;
				m_fgFehler = true;
				return false;
			}


			if (m_Log != null)
				m_Log.Eintrag(Log.Wichtigkeit.Info, "  ENDE: \t- INIT -");
			if (m_Log != null)
				m_Log.Eintrag(Log.Wichtigkeit.Info, "  ------\t--------");

			return true;
		}

		/// <summary>
		/// The customer abbreviation must exist and not be blank. The three rights switches and the
		/// log switch must exist, while the Debug parameter is optional. Every value is reduced to
		/// a bool.
		/// </summary>
		private bool HoleParameter()
		{

			if (!this.GibParAllg("Kunde > Kürzel", ref m_Kundenkuerzel, false))
			{
				if (m_Log != null)
					m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Kundenkuerzel konnte nicht ermittelt werden! Pruefen Sie den allgemeinen Parameter 'Kunde > Kürzel'"));
				return false;
			}
			if (string.IsNullOrWhiteSpace(m_Kundenkuerzel))
			{
				if (m_Log != null)
					m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Kundenkuerzel fehlerhaft! Pruefen Sie den allgemeinen Parameter 'Kunde > Kürzel'"));
				return false;
			}


			string WertStr = "0";
			if (!this.GibParAllg("DB Rechte > Leserechte auf Rolle > Ausführen", ref WertStr, false))
			{
				if (m_Log != null)
					m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Parameter fuer Leserechte auf Rolle konnte nicht ermittelt werden! Pruefen Sie den allgemeinen Parameter 'DB Rechte > Leserechte auf Rolle > Ausführen'"));
				return false;
			}
			// A value counts as on only when, trimmed and upper-cased, it is "1", "JA" or "TRUE".
			// For example " ja " becomes "JA" and is on, while "yes" or "2" stay off.
			if (WertStr.Trim().ToUpper() == "1" || WertStr.Trim().ToUpper() == "JA" || WertStr.Trim().ToUpper() == "TRUE")
				m_fgLeserechteRolleSetzen = true;
			else
				m_fgLeserechteRolleSetzen = false;

			WertStr = "0";
			if (!this.GibParAllg("DB Rechte > Leserechte auf Benutzer > Ausführen", ref WertStr, false))
			{
				if (m_Log != null)
					m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Parameter fuer Leserechte auf Benutzer konnte nicht ermittelt werden! Pruefen Sie den allgemeinen Parameter 'DB Rechte > Leserechte auf Benutzer > Ausführen'"));
				return false;
			}
			if (WertStr.Trim().ToUpper() == "1" || WertStr.Trim().ToUpper() == "JA" || WertStr.Trim().ToUpper() == "TRUE")
				m_fgLeserechteBenutzerSetzen = true;
			else
				m_fgLeserechteBenutzerSetzen = false;

			WertStr = "0";
			if (!this.GibParAllg("DB Rechte > Schreibrechte auf T_Deskriptor > Ausführen", ref WertStr, false))
			{
				if (m_Log != null)
					m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Parameter fuer Schreibrechte auf T_Deskriptor konnte nicht ermittelt werden! Pruefen Sie den allgemeinen Parameter 'DB Rechte > Schreibrechte auf T_Deskriptor > Ausführen'"));
				return false;
			}
			if (WertStr.Trim().ToUpper() == "1" || WertStr.Trim().ToUpper() == "JA" || WertStr.Trim().ToUpper() == "TRUE")
				m_fgSchreibrechteDeskriptorSetzen = true;
			else
				m_fgSchreibrechteDeskriptorSetzen = false;

			WertStr = "0";
			// If the parameter is missing, GibParAllg leaves WertStr at "0", so debug stays off
			// and only an info line is written.
			if (!this.GibParAllg("DB Rechte > Debug", ref WertStr, false))
			{
				if (m_Log != null)
					m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("      \t  Parameter fuer Debug ('DB Rechte > Debug') nicht vorhanden"));
			}
			if (WertStr.Trim().ToUpper() == "1" || WertStr.Trim().ToUpper() == "JA" || WertStr.Trim().ToUpper() == "TRUE")
				m_fgDebug = true;
			else
				m_fgDebug = false;

			WertStr = "0";
			if (!this.GibParAllg("DB Rechte > Log schreiben", ref WertStr, false))
			{
				if (m_Log != null)
					m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Parameter fuer Logfile in Tabelle schreiben konnte nicht ermittelt werden! Pruefen Sie den allgemeinen Parameter 'DB Rechte > Log schreiben'"));
				return false;
			}
			if (WertStr.Trim().ToUpper() == "1" || WertStr.Trim().ToUpper() == "JA" || WertStr.Trim().ToUpper() == "TRUE")
				m_fgLogSchreiben = true;
			else
				m_fgLogSchreiben = false;

			return true;
		}

		/// <summary>
		/// Reads the PasswortParameterMdb app setting from the executing assembly's configuration,
		/// decrypts it, and builds a Jet connection string from m_JetProvider and the parameter
		/// database path. A missing setting makes the indexer return null, so .Value throws the
		/// NullReferenceException handled below.
		/// </summary>
		string GibVerbindungsString()
		{

			try
			{
				Configuration config = ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location);

				string test = config.AppSettings.Settings["PasswortParameterMdb"].Value;

				string Votestring = StringVerschluesselung.TripleDes.Decrypt(test);

				return $"{m_JetProvider};Data Source=" + m_MDBParaPfad + ";Persist Security Info=False;Jet OLEDB:Database Password=" + Votestring;
			}
			catch (NullReferenceException)
			{
				if (m_Log != null)
					m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  DB Rechtesetzen wird beendet. \r\nGibt es in der app.config einen Eintrag \"PasswortParameterMdb\"?"));
				m_fgZeigeLog = true;
				m_fgFehler = true;
				throw;
			}
		}

		/// <summary>
		/// Closes the log, the source connection and the parameter connection, and sets each to
		/// null so repeated calls skip them. Collecting twice around WaitForPendingFinalizers also
		/// frees objects released by finalizers. It always returns true.
		/// </summary>
		bool VerbindungenSchliessen()
		{
			if (m_Log != null)
			{
				m_Log.Schliessen();
				m_Log = null;
			}
			if (m_DB != null)
			{
				m_DB.Schliessen();
				m_DB = null;
			}
			if (m_DBPara != null)
			{
				m_DBPara.Schliessen();
				m_DBPara = null;
			}

			if (!m_fgFinalisierung)
			{
				System.GC.Collect();
				System.GC.WaitForPendingFinalizers();
				System.GC.Collect();
			}

			return true;
		}

		/// <summary>
		/// Lookups use a local connection to the parameter database that is closed on every return
		/// path, so m_DBPara and its reader are left untouched. Returns true without reconnecting
		/// when m_DB is already open for this source.
		/// </summary>
		bool UDVDatenQuelleVerbinden(string DatenQuellenName, bool fgOraPooling)
		{
			SYVELIO.DB m_DB2 = new SYVELIO.DB();
			if (!m_DB2.Verbinden(m_VerbStr))
			{
				if (m_Log != null)
					m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Verbindung mit cvUDV.mdb fehlgeschlagen!"));
				return false;
			}

			string SQLStr;

			// When either marker file exists, the source named with a "_SYVELIO" suffix is used if
			// T_Daten_Quellen has a row for it. The suffixed name is also the one compared and
			// cached below.
			if (File.Exists(@"X:\Nordlicht\_Verwaltung\[-Nordlicht Identifikation NL-].txt") || File.Exists(@"X:\Nordlicht Systeme\Nordlicht\Verwaltung\[-Nordlicht Identifikation NL-].txt"))
			{
				SQLStr = string.Format("SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'", (DatenQuellenName + "_SYVELIO").Replace("'", "''"));
				if (m_DB2.SQLAbfrage(SQLStr))
				{
					if (m_DB2.Reader.Read())
					{
						DatenQuellenName += "_SYVELIO";
					}
				}
			}


			// Reconnecting is skipped when the requested source, after any _SYVELIO suffix, matches
			// the one m_DB is already open on (case-insensitive). PruefeDatenquellen and the loop
			// in RechteSetzen rely on this to reuse the connection.
			if (string.Compare(m_DatenQuellenName, DatenQuellenName, true) == 0)
			{
				if (m_DB2 != null)
					m_DB2.Schliessen();
				return true;
			}

			// The old source connection is closed before the new one is looked up, so at most one
			// source connection is open.
			m_DB.Schliessen();

			string ProviderName = "";
			string VerbindungsString = "";
			string DBMS = "";
			string DatenQuelle = "";
			string Anmeldename = "";
			string Kennwort = "";
			try
			{
				// Joins the provider row with the source row by provider name. Single quotes in
				// the source name are doubled so the name stays one SQL literal.
				SQLStr = string.Format("SELECT p.Provider, p.VerbindungsString, p.DBMS, q.Datenquelle, q.Anmeldename, q.Kennwort FROM T_Daten_Provider p, T_Daten_Quellen q WHERE p.Name = q.Provider AND q.Name = '{0}'", DatenQuellenName.Replace("'", "''"));
				if (!m_DB2.SQLAbfrage(SQLStr))
				{
					if (m_DB2 != null)
						m_DB2.Schliessen();
					return false;
				}

				OleDbDataReader Reader2 = m_DB2.Reader;
				// If no row matches, all values stay empty and the connect below is still
				// attempted with them.
				if (Reader2.Read())
				{
					ProviderName = Reader2["Provider"].ToString();
					VerbindungsString = Reader2["VerbindungsString"].ToString();
					DBMS = Reader2["DBMS"].ToString();
					DatenQuelle = Reader2["DatenQuelle"].ToString();
					Anmeldename = Reader2["Anmeldename"].ToString();
					Kennwort = Reader2["Kennwort"].ToString();
					// ^JetProvider is replaced only for providers whose name starts with
					// System.Data.OleDb, ignoring case.
					if (Regex.IsMatch(ProviderName, "^System\\.Data\\.OleDb", RegexOptions.IgnoreCase))
					{
						VerbindungsString = VerbindungsString.Replace("^JetProvider", m_JetProvider);
					}
				}
				Reader2.Close();

				m_DatenQuellenName = DatenQuellenName;
				m_SubSQLAlias = "";

				// Relative Jet paths are resolved against the parameter database's folder.
				// "daten.mdb" becomes that folder plus "\daten.mdb", and "sub\daten.mdb" is
				// combined and normalized. A path that starts with a backslash or contains a colon
				// is kept as is.
				if (DBMS == "Jet")
				{
					if (Path.GetDirectoryName(DatenQuelle) == "")
					{
						DatenQuelle = Path.GetDirectoryName(m_MDBParaPfad) + "\\" + DatenQuelle;
					}
					else if (!Regex.IsMatch(DatenQuelle, @"^\\|:"))
					{
						DatenQuelle = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), DatenQuelle));
					}
				}
				else if (DBMS == "Postgres")
				{
					m_SubSQLAlias = " as SubSQLAlias ";
				}
				else if (DBMS == "SQL Server")
				{
					m_SubSQLAlias = " as SubSQLAlias ";
				}
				else if (DBMS == "Oracle")
				{
					// Example: "Data Source=x;" becomes "Data Source=x;Pooling=False", and "Data
					// Source=x" becomes "Data Source=x;Pooling=False". Any existing "pooling=" in
					// any case is left alone.
					if (!fgOraPooling)
					{
						if (!VerbindungsString.ToUpper().Contains("POOLING="))
						{
							VerbindungsString = VerbindungsString.Trim();
							if (VerbindungsString[VerbindungsString.Length - 1] == ';')
								VerbindungsString += "Pooling=False";
							else
								VerbindungsString += ";Pooling=False";
						}
					}
				}

				// An empty stored password is replaced by "Admin" before substitution.
				if (Kennwort == "")
				{
					Kennwort = "Admin";
				}
				// The string is logged before the placeholders are replaced, so the log shows
				// ^Datenquelle, ^Anmeldename and ^Kennwort rather than the real values.
				if (m_Log != null)
					m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("      \t  Verbindungsstring: {0}", VerbindungsString));
				VerbindungsString = VerbindungsString.Replace("^Datenquelle", DatenQuelle);
				VerbindungsString = VerbindungsString.Replace("^Anmeldename", Anmeldename);
				VerbindungsString = VerbindungsString.Replace("^Kennwort", Kennwort);

				m_DB = new DBFactory();
				m_DB.FehlerMeldungAusgeben = false;
				if (!m_DB.Verbinden(ProviderName, VerbindungsString))
				{
					if (m_Log != null)
						m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("        \t  Verbinden fehlgeschlagen!"));
					if (m_DB2 != null)
						m_DB2.Schliessen();
					return false;
				}
			}
			catch (Exception e)
			{
				if (m_Log != null)
					m_Log.Eintrag(Log.Wichtigkeit.Fehler, "        \t  Ausgeloeste Ausnahme:\r\n\r\n" + e.Message + "\r\n");
				if (m_DB2 != null)
					m_DB2.Schliessen();
				return false;
			}

			if (m_DB2 != null)
				m_DB2.Schliessen();
			return true;
		}

		/// <summary>
		/// Runs the SQL from 'DB Rechte &gt; Datenquellen &gt; SQL' on the parameter database. The
		/// result must have Name and Anmeldename columns, whose values are trimmed. An empty result
		/// is only a warning and returns true with an empty list, which makes PruefeDatenquellen
		/// fail next.
		/// </summary>
		private bool HoleDatenquellen()
		{
			if (m_Log != null)
				m_Log.Eintrag(Log.Wichtigkeit.Info, "  ------\t---------------------");
			if (m_Log != null)
				m_Log.Eintrag(Log.Wichtigkeit.Info, "  START:\t- HOLE DATENQUELLEN -");

			// The list is cleared rather than appended to, so calling this again does not
			// duplicate sources.
			if (m_Datenquellen == null)
				m_Datenquellen = new List<Datenquelle>();
			else
				m_Datenquellen.Clear();

			string SQLStr = "";
			if (!this.GibParAllg("DB Rechte > Datenquellen > SQL", ref SQLStr, false))
			{
				if (m_Log != null)
					m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  SQL konnte nicht ermittelt werden! Pruefen Sie den allgemeinen Parameter 'DB Rechte > Datenquellen > SQL'"));
				m_fgFehler = true;
				m_fgZeigeLog = true;
				return false;
			}
			if (string.IsNullOrWhiteSpace(SQLStr))
			{
				if (m_Log != null)
					m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlerhaft! Pruefen Sie den allgemeinen Parameter 'DB Rechte > Datenquellen > SQL'"));
				m_fgFehler = true;
				m_fgZeigeLog = true;
				return false;
			}

			if (!m_DBPara.SQLAbfrage(SQLStr))
			{
				if (m_Log != null)
					m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  SQL Abfrage fehlgeschlagen:\r\n\r\n{0}\r\n", SQLStr));
				if (m_DBPara.Reader != null)
					m_DBPara.Reader.Close();
				m_fgFehler = true;
				m_fgZeigeLog = true;
				return false;
			}

			if (!m_DBPara.Reader.HasRows)
			{
				if (m_Log != null)
					m_Log.Eintrag(Log.Wichtigkeit.Warnung, string.Format("      \t  SQL Abfrage liefert keine Zeilen:\r\n\r\n{0}\r\n", SQLStr));
				if (m_DBPara.Reader != null)
					m_DBPara.Reader.Close();
				m_fgWarnung = true;
				m_fgZeigeLog = true;
				return true;
			}

			while (m_DBPara.Reader.Read())
			{
				Datenquelle zeile = new Datenquelle();

				zeile.m_Name = m_DBPara.Reader["Name"].ToString().Trim();
				zeile.m_Anmeldename = m_DBPara.Reader["Anmeldename"].ToString().Trim();

				m_Datenquellen.Add(zeile);
			}

			if (m_DBPara.Reader != null)
				m_DBPara.Reader.Close();


			if (m_Log != null)
				m_Log.Eintrag(Log.Wichtigkeit.Info, "  ENDE: \t- HOLE DATENQUELLEN -");
			if (m_Log != null)
				m_Log.Eintrag(Log.Wichtigkeit.Info, "  ------\t---------------------");

			return true;
		}

		/// <summary>
		/// ParaWert is written only when a row is found. On a failed query or a missing row, the
		/// caller's preset value stays and false is returned. The found value is trimmed and the
		/// reader is closed. With fgFlrMdg a message window also reports a missing parameter.
		/// </summary>
		private bool GibParAllg(string ParaName, ref string ParaWert, bool fgFlrMdg)
		{
			string SQLStr;

			// With m_fgSYVELIO, a parameter named with a "_SYVELIO" suffix takes precedence over the plain
			// name.
			if (m_fgSYVELIO)
			{
				SQLStr = string.Format("SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = '{0}'", ParaName + "_SYVELIO");
				if (m_DBPara.SQLAbfrage(SQLStr))
				{
					if (m_DBPara.Reader.Read())
					{
						ParaWert = m_DBPara.Reader["Wert"].ToString().Trim();
						m_DBPara.Reader.Close();
						return true;
					}
				}
			}

			// The plain name is used when the suffixed lookup is off, fails or finds no row.
			SQLStr = string.Format("SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = '{0}'", ParaName);
			if (m_DBPara.SQLAbfrage(SQLStr) == false)
				return false;

			if (m_DBPara.Reader.Read())
			{
				ParaWert = m_DBPara.Reader["Wert"].ToString().Trim();
				m_DBPara.Reader.Close();
				return true;
			}

			if (fgFlrMdg == true)
				MeldungsFenster.Zeigen(string.Format("UDV", "kann Parameter '{0}' nicht in T_Allgemeine_Parameter finden!", ParaName));
			return false;
		}

		/// <summary>
		/// Picks a reference source whose login equals the customer abbreviation plus _SACHINFO,
		/// ignoring case; for "abc" this is "ABC_SACHINFO". Otherwise the first source is used. It
		/// runs the 'Alle Benutzer' SQL there and warns for each returned login that has no source.
		/// The connection stays open, so RechteSetzen reuses it when its first source is the same
		/// one.
		/// </summary>
		bool PruefeDatenquellen()
		{
			if (m_Log != null)
				m_Log.Eintrag(Log.Wichtigkeit.Info, "  ------\t-----------------------");
			if (m_Log != null)
				m_Log.Eintrag(Log.Wichtigkeit.Info, "  START:\t- PRUEFE DATENQUELLEN -");

			string SQLStr = "";
			if (!this.GibParAllg("DB Rechte > Alle Benutzer > SQL", ref SQLStr, false))
			{
				if (m_Log != null)
					m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  SQL konnte nicht ermittelt werden! Pruefen Sie den allgemeinen Parameter 'DB Rechte > Alle Benutzer > SQL'"));
				m_fgFehler = true;
				m_fgZeigeLog = true;
				return false;
			}
			if (string.IsNullOrWhiteSpace(SQLStr))
			{
				if (m_Log != null)
					m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlerhaft! Pruefen Sie den allgemeinen Parameter 'DB Rechte > Alle Benutzer > SQL'"));
				m_fgFehler = true;
				m_fgZeigeLog = true;
				return false;
			}
			SQLStr = SQLStr.Replace("^Kundenkuerzel", m_Kundenkuerzel);

			string Datenquellename = "";
			bool gefunden = false;
			foreach (Datenquelle zeile in m_Datenquellen)
			{
				if (zeile.m_Anmeldename.ToUpper() == string.Format("{0}_SACHINFO", m_Kundenkuerzel.ToUpper()))
				{
					Datenquellename = zeile.m_Name;
					gefunden = true;
					break;
				}
			}

			if (!gefunden)//es wird die erste datenquelle bentutzt
			{
				if (m_Datenquellen.Count > 0)
				{
					Datenquellename = m_Datenquellen[0].m_Name;
				}
				else
				{
					if (m_Log != null)
						m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Keine Datenquellen vorhanden!"));
					m_fgFehler = true;
					m_fgZeigeLog = true;
					return false;
				}
			}

			if (!UDVDatenQuelleVerbinden(Datenquellename, m_fgOraPooling))
			{
				if (m_Log != null)
					m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Verbindung mit Datenquelle fehlgeschlagen! Datenquelle: {0}", Datenquellename));
				m_fgFehler = true;
				m_fgZeigeLog = true;
				return false;
			}
			if (!m_DB.SQLAbfrage(SQLStr))
			{
				if (m_Log != null)
					m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  SQL Abfrage fehlgeschlagen:\r\n\r\n{0}\r\n", SQLStr));
				m_fgFehler = true;
				m_fgZeigeLog = true;
				return false;
			}

			if (!m_DB.Reader.HasRows)
			{
				if (m_Log != null)
					m_Log.Eintrag(Log.Wichtigkeit.Warnung, string.Format("      \t  SQL Abfrage liefert keine Zeilen:\r\n\r\n{0}\r\n", SQLStr));
				m_fgWarnung = true;
				m_fgZeigeLog = true;
				return true;
			}

			while (m_DB.Reader.Read())
			{
				string Anmeldename = m_DB.Reader["Anmeldename"].ToString().Trim();
				bool gefunden2 = false;
				// Logins are compared trimmed and upper-cased. A user without a source is a
				// warning only and does not stop the run.
				foreach (Datenquelle zeile in m_Datenquellen)
				{
					if (zeile.m_Anmeldename.Trim().ToUpper() == Anmeldename.Trim().ToUpper())
					{
						gefunden2 = true;
						break;
					}
				}
				if (!gefunden2)
				{
					if (m_Log != null)
						m_Log.Eintrag(Log.Wichtigkeit.Warnung, string.Format("      \t  Fuer den folgenden Benutzer ist keine Datenquelle hinterlegt: {0}", Anmeldename));
					m_fgWarnung = true;
					m_fgZeigeLog = true;
				}

			}


			if (m_Log != null)
				m_Log.Eintrag(Log.Wichtigkeit.Info, "  ENDE: \t- PRUEFE DATENQUELLEN -");
			if (m_Log != null)
				m_Log.Eintrag(Log.Wichtigkeit.Info, "  ------\t-----------------------");

			return true;
		}

		/// <summary>
		/// For each source it puts that source's login into the table-list SQL, connects (reusing
		/// m_DB for the same source), and reads the Tabelle column into m_Tabellen. It then runs
		/// the enabled routines in a fixed order: role read rights, user read rights, then
		/// T_Deskriptor write rights. A failing source is logged and skipped, and the method still
		/// returns true after the loop.
		/// </summary>
		public bool RechteSetzen()
		{
			if (m_Log != null)
				m_Log.Eintrag(Log.Wichtigkeit.Info, "  ------\t-----------------");
			if (m_Log != null)
				m_Log.Eintrag(Log.Wichtigkeit.Info, "  START:\t- RECHTE SETZEN -");

			string SQLStr = "";
			if (!this.GibParAllg("DB Rechte > Benutzertabellen > SQL", ref SQLStr, false))
			{
				if (m_Log != null)
					m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  SQL konnte nicht ermittelt werden! Pruefen Sie den allgemeinen Parameter 'DB Rechte > Benutzertabellen > SQL'"));
				m_fgZeigeLog = true;
				return false;
			}
			if (string.IsNullOrWhiteSpace(SQLStr))
			{
				if (m_Log != null)
					m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlerhaft! Pruefen Sie den allgemeinen Parameter 'DB Rechte > Benutzertabellen > SQL'"));
				m_fgZeigeLog = true;
				return false;
			}

			SQLStr = SQLStr.Replace("^Kundenkuerzel", m_Kundenkuerzel);


			foreach (Datenquelle d in m_Datenquellen)
			{
				if (m_Log != null)
					m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("  QUELLE:\t  {0}", d.m_Name));

				// The template keeps its placeholder, so each source gets a fresh copy with its
				// own login.
				string SQLStr2 = SQLStr.Replace("^Anmeldename", d.m_Anmeldename);

				if (!UDVDatenQuelleVerbinden(d.m_Name, m_fgOraPooling))
				{
					if (m_Log != null)
						m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Verbindung mit Datenquelle fehlgeschlagen! Datenquelle: {0}", d.m_Name));
					m_fgFehler = true;
					m_fgZeigeLog = true;
					continue;
				}

				if (!m_DB.SQLAbfrage(SQLStr2))
				{
					if (m_Log != null)
						m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  SQL Abfrage fehlgeschlagen:\r\n\r\n{0}\r\n", SQLStr2));
					if (m_DB.Reader != null)
						m_DB.Reader.Close();
					m_fgFehler = true;
					m_fgZeigeLog = true;
					continue;
				}

				if (!m_DB.Reader.HasRows)
				{
					if (m_Log != null)
						m_Log.Eintrag(Log.Wichtigkeit.Warnung, string.Format("      \t  SQL Abfrage liefert keine Zeilen:\r\n\r\n{0}\r\n", SQLStr2));
					if (m_DB.Reader != null)
						m_DB.Reader.Close();
					m_fgWarnung = true;
					m_fgZeigeLog = true;
					continue;
				}

				// A new list per source; the rights routines below read it and expect it to be
				// set.
				d.m_Tabellen = new List<string>();
				while (m_DB.Reader.Read())
				{
					d.m_Tabellen.Add(m_DB.Reader["Tabelle"].ToString().Trim());
				}
				if (m_DB.Reader != null)
					m_DB.Reader.Close();

				// A failing routine only sets the flags; the other routines and sources still run.
				if (m_fgLeserechteRolleSetzen)
				{
					if (!LeserechteRolleSetzen(d))
					{
						if (m_Log != null)
							m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Leserechte auf Rollenebene konnten nicht gesetzt werden! Datenquelle: {0}", d.m_Name));
						m_fgFehler = true;
						m_fgZeigeLog = true;
					}
				}
				if (m_fgLeserechteBenutzerSetzen)
				{
					if (!LeserechteBenutzerSetzen(d))
					{
						if (m_Log != null)
							m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Leserechte auf Benutzerebene konnten nicht gesetzt werden! Datenquelle: {0}", d.m_Name));
						m_fgFehler = true;
						m_fgZeigeLog = true;
					}
				}
				if (m_fgSchreibrechteDeskriptorSetzen)
				{
					if (!SchreibrechteDeskriptorSetzen(d))
					{
						if (m_Log != null)
							m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Schreibrechte auf Deskriptortabelle konnten nicht gesetzt werden! Datenquelle: {0}", d.m_Name));
						m_fgFehler = true;
						m_fgZeigeLog = true;
					}
				}

			}

			if (m_Log != null)
				m_Log.Eintrag(Log.Wichtigkeit.Info, "  ENDE: \t- RECHTE SETZEN -");
			if (m_Log != null)
				m_Log.Eintrag(Log.Wichtigkeit.Info, "  ------\t-----------------");

			return true;
		}

		/// <summary>
		/// For each table of the source, runs the parameter SQL with ^Kundenkuerzel, ^Anmeldename
		/// (the source's login) and ^Tabelle replaced. Each statement runs in its own transaction.
		/// It returns false only when the SQL parameter is missing or blank.
		/// </summary>
		public bool LeserechteRolleSetzen(Datenquelle d)
		{
			if (m_Log != null)
				m_Log.Eintrag(Log.Wichtigkeit.Info, "  ------\t----------------------------");
			if (m_Log != null)
				m_Log.Eintrag(Log.Wichtigkeit.Info, "  START:\t- ROLLEN LESERECHTE SETZEN -");

			string SQLStr = "";
			if (!this.GibParAllg("DB Rechte > Leserechte auf Rolle > SQL", ref SQLStr, false))
			{
				if (m_Log != null)
					m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  SQL konnte nicht ermittelt werden! Pruefen Sie den allgemeinen Parameter 'DB Rechte > Leserechte auf Rolle > SQL'"));
				m_fgFehler = true;
				m_fgZeigeLog = true;
				return false;
			}
			if (string.IsNullOrWhiteSpace(SQLStr))
			{
				if (m_Log != null)
					m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlerhaft! Pruefen Sie den allgemeinen Parameter 'DB Rechte > Leserechte auf Rolle > SQL'"));
				m_fgFehler = true;
				m_fgZeigeLog = true;
				return false;
			}


			SQLStr = SQLStr.Replace("^Kundenkuerzel", m_Kundenkuerzel);
			SQLStr = SQLStr.Replace("^Anmeldename", d.m_Anmeldename);

			foreach (string t in d.m_Tabellen)
			{
				string SQLStr2 = SQLStr.Replace("^Tabelle", t);
				if (m_fgDebug && m_Log != null)
					m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("      \t  SQL: {0}", SQLStr2));

				m_DB.TransaktionBeginnen();
				if (!m_DB.SQLAktion(SQLStr2))
				{
					m_DB.TransaktionAbbrechen();
					if (m_Log != null)
						m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler bei SQL:\r\n\r\n{0}\r\n", SQLStr2));
					m_fgFehler = true;
					m_fgZeigeLog = true;
					// An error status containing ORA-01917 skips the remaining tables of this
					// source; other failures move on to the next table.
					if (m_DB.AusStatus.Contains("ORA-01917"))//Benutzer nicht vorhanden
						break;
				}
				m_DB.TransaktionBeenden();
			}

			if (m_Log != null)
				m_Log.Eintrag(Log.Wichtigkeit.Info, "  ENDE: \t- ROLLEN LESERECHTE SETZEN -");
			if (m_Log != null)
				m_Log.Eintrag(Log.Wichtigkeit.Info, "  ------\t----------------------------");

			return true;
		}

		/// <summary>
		/// Gives every other source's login (^BenutzerAnmeldename) one statement per table of
		/// source d. Example: with sources A, B and C, and A having two tables, A gets 2 × 2 = 4
		/// statements.
		/// </summary>
		public bool LeserechteBenutzerSetzen(Datenquelle d)
		{
			if (m_Log != null)
				m_Log.Eintrag(Log.Wichtigkeit.Info, "  ------\t------------------------------");
			if (m_Log != null)
				m_Log.Eintrag(Log.Wichtigkeit.Info, "  START:\t- BENUTZER LESERECHTE SETZEN -");

			string SQLStr = "";
			if (!this.GibParAllg("DB Rechte > Leserechte auf Benutzer > SQL", ref SQLStr, false))
			{
				if (m_Log != null)
					m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  SQL konnte nicht ermittelt werden! Pruefen Sie den allgemeinen Parameter 'DB Rechte > Leserechte auf Benutzer > SQL'"));
				m_fgFehler = true;
				m_fgZeigeLog = true;
				return false;
			}
			if (string.IsNullOrWhiteSpace(SQLStr))
			{
				if (m_Log != null)
					m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlerhaft! Pruefen Sie den allgemeinen Parameter 'DB Rechte > Leserechte auf Benutzer > SQL'"));
				m_fgFehler = true;
				m_fgZeigeLog = true;
				return false;
			}

			SQLStr = SQLStr.Replace("^Kundenkuerzel", m_Kundenkuerzel);
			SQLStr = SQLStr.Replace("^Anmeldename", d.m_Anmeldename);

			foreach (Datenquelle d2 in m_Datenquellen)
			{
				// Sources are matched by exact, case-sensitive name, so only d itself is skipped.
				if (d.m_Name == d2.m_Name)
					continue;
				string SQLStr2 = SQLStr.Replace("^BenutzerAnmeldename", d2.m_Anmeldename);
				foreach (string t in d.m_Tabellen)
				{
					string SQLStr3 = SQLStr2.Replace("^Tabelle", t);
					if (m_fgDebug && m_Log != null)
						m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("      \t  SQL: {0}", SQLStr3));

					m_DB.TransaktionBeginnen();
					if (!m_DB.SQLAktion(SQLStr3))
					{
						m_DB.TransaktionAbbrechen();
						if (m_Log != null)
							m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler bei SQL:\r\n\r\n{0}\r\n", SQLStr3));
						m_fgFehler = true;
						m_fgZeigeLog = true;
						// The break leaves only the table loop for this d2; the next source in the
						// outer loop still runs.
						if (m_DB.AusStatus.Contains("ORA-01917"))//Benutzer nicht vorhanden
							break;
					}
					m_DB.TransaktionBeenden();
				}
			}
			if (m_Log != null)
				m_Log.Eintrag(Log.Wichtigkeit.Info, "  ENDE: \t- BENUTZER LESERECHTE SETZEN -");
			if (m_Log != null)
				m_Log.Eintrag(Log.Wichtigkeit.Info, "  ------\t------------------------------");

			return true;
		}

		/// <summary>
		/// Acts only on tables named T_DESKRIPTOR after trimming and ignoring case, for example "
		/// t_deskriptor". A source without such a table runs nothing and returns true.
		/// </summary>
		public bool SchreibrechteDeskriptorSetzen(Datenquelle d)
		{
			if (m_Log != null)
				m_Log.Eintrag(Log.Wichtigkeit.Info, "  ------\t-----------------------------------");
			if (m_Log != null)
				m_Log.Eintrag(Log.Wichtigkeit.Info, "  START:\t- DESKRIPTOR SCHREIBRECHTE SETZEN -");

			string SQLStr = "";
			if (!this.GibParAllg("DB Rechte > Schreibrechte auf T_Deskriptor > SQL", ref SQLStr, false))
			{
				if (m_Log != null)
					m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  SQL konnte nicht ermittelt werden! Pruefen Sie den allgemeinen Parameter 'DB Rechte > Schreibrechte auf T_Deskriptor > SQL'"));
				m_fgFehler = true;
				m_fgZeigeLog = true;
				return false;
			}
			if (string.IsNullOrWhiteSpace(SQLStr))
			{
				if (m_Log != null)
					m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlerhaft! Pruefen Sie den allgemeinen Parameter 'DB Rechte > Schreibrechte auf T_Deskriptor > SQL'"));
				m_fgFehler = true;
				m_fgZeigeLog = true;
				return false;
			}

			SQLStr = SQLStr.Replace("^Kundenkuerzel", m_Kundenkuerzel);
			SQLStr = SQLStr.Replace("^Anmeldename", d.m_Anmeldename);

			foreach (string t in d.m_Tabellen)
			{
				if (t.Trim().ToUpper() == "T_DESKRIPTOR")
				{
					string SQLStr2 = SQLStr.Replace("^Tabelle", t);
					if (m_fgDebug && m_Log != null)
						m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("      \t  SQL: {0}", SQLStr2));

					m_DB.TransaktionBeginnen();
					if (!m_DB.SQLAktion(SQLStr2))
					{
						m_DB.TransaktionAbbrechen();
						if (m_Log != null)
							m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler bei SQL:\r\n\r\n{0}\r\n", SQLStr2));
						m_fgFehler = true;
						m_fgZeigeLog = true;
						if (m_DB.AusStatus.Contains("ORA-01917"))//Benutzer nicht vorhanden
							break;
					}
					m_DB.TransaktionBeenden();
				}
			}

			if (m_Log != null)
				m_Log.Eintrag(Log.Wichtigkeit.Info, "  ENDE: \t- DESKRIPTOR SCHREIBRECHTE SETZEN -");
			if (m_Log != null)
				m_Log.Eintrag(Log.Wichtigkeit.Info, "  ------\t-----------------------------------");

			return true;
		}

		/// <summary>
		/// Closes the log file so its full text can be read, then opens its own connection through
		/// m_VerbStr, because m_DBPara is already closed when Ausfuehren calls this. The status is
		/// Fehler if any error occurred, else Warnung if any warning occurred, else OK. Any
		/// exception gives false.
		/// </summary>
		private bool LogSchreiben()
		{
			if (m_Log != null)
				m_Log.Schliessen();

			SYVELIO.DB m_DB2 = new SYVELIO.DB();
			if (!m_DB2.Verbinden(m_VerbStr))
			{
				if (m_Log != null)
					m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Verbindung mit cvUDV.mdb fehlgeschlagen!"));
				m_fgZeigeLog = true;
				return false;
			}
			try
			{
				StreamReader sr3 = new StreamReader(m_LogDatei);
				string sourceString = sr3.ReadToEnd();
				sr3.Close();

				string Status = "OK";
				if (m_fgWarnung)
					Status = "Warnung";
				if (m_fgFehler)
					Status = "Fehler";

				// The date goes through CDATE on the short date string. The whole log text is
				// trimmed and its single quotes are doubled so it stays one SQL literal.
				string SQLStr = string.Format("INSERT INTO T_Vwg_DBRechteLog (Datum, Status, Log) VALUES({0}, {1}, {2})", "CDATE('" + DateTime.Now.ToShortDateString() + "')", "'" + Status + "'", "'" + sourceString.Trim().Replace("'", "''") + "'");
				m_DB2.TransaktionBeginnen();
				if (!m_DB2.SQLAktion(SQLStr))
				{
					m_DB2.TransaktionAbbrechen();
					m_DB2.Schliessen();
					return false;
				}
				m_DB2.TransaktionBeenden();

				m_DB2.Schliessen();
				return true;
			}
			catch (Exception)
			{
				m_DB2.Schliessen();
				return false;
			}
		}

		/// <summary>
		/// Opens the log in Notepad only after an error or warning, and only once per instance.
		/// </summary>
		void OeffneLog()
		{
			if (m_Log != null)
				m_Log.Schliessen();
			if (m_fgZeigeLog == true && m_fgLogAngezeigt == false)
			{
				m_fgLogAngezeigt = true;
				System.Diagnostics.Process.Start("notepad.exe", m_LogDatei);
			}
		}
	}
}
