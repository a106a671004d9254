/*
 * Prepares an export run and keeps a protocol row for each table export. Init connects the
 * parameter MDB (required) and the customer MDB (optional), checks which optional customer tables
 * exist and resolves the export folder. SQLiteTabellenAnlegen then creates a fresh temporary
 * SQLite database, and ExportBereicheErmitteln builds the export areas with their table IDs and
 * per-area parameters. The protocol methods insert a row for m_AktuellerTabellenExport and later
 * update it by its ID_GUID, so ProtokollAnlegen has to run before either ProtokollUpdate overload
 * for the same export. All queries share the single reader of m_DBPara, so each query's reader is
 * read and closed before the next query starts.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.DirectoryServices.AccountManagement;
using System.IO;
using System.Linq;

namespace syneVo
{
	public partial class AppExport : IDisposable
	{
        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL literal; for example
        /// O'Neil becomes O''Neil. A null input returns null, which string.Format and interpolation
        /// both render as an empty string, so a null field ends up as ''.
        /// </summary>
        private static string SQLWert(object Wert)
        {
            return Wert?.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Returns true without touching the database when protocolling is off, but false when it
        /// is on and the protocol source or table name is blank.
        /// </summary>
        private bool ProtokollAnlegen()
		{
			if(!m_fgProtokoll)
				return true;

			if (string.IsNullOrWhiteSpace(m_ProtokollDatenquelle) || string.IsNullOrWhiteSpace(m_ProtokollTabelle))
				return false;

			try
			{
                // The connection is requested again on every protocol write, so each write depends
                // on the protocol source still being reachable.
                if (!ProtokollDatenQuelleVerbinden(m_ProtokollDatenquelle))
                {
					if (m_Log != null)
						m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"        \t  Verbindung zu Protokoll-Datenquelle nicht moeglich: {m_ProtokollDatenquelle}");

					return false;
				}

                // The start time is formatted as day.month.year with a 24-hour clock, matching the
                // TO_DATE mask DD.MM.YYYY HH24:MI:SS, so an afternoon start keeps its hour, for
                // example 14 and not 02. Text values pass through SQLWert to keep their quotes
                // intact.
                string strSQL = string.Format("INSERT INTO {0} (ID_GUID,BEGINN,ART,BEREICH,STATUS) VALUES('{1}',TO_DATE('{2}', 'DD.MM.YYYY HH24:MI:SS'),'{3}','{4}','{5}')", m_ProtokollTabelle, SQLWert(m_AktuellerTabellenExport.m_IdGuid), m_AktuellerTabellenExport.m_Start.ToString("dd.MM.yyyy HH:mm:ss"), SQLWert(m_AktuellerTabellenExport.m_Art), SQLWert(m_AktuellerTabellenExport.m_Bereich), SQLWert(m_AktuellerTabellenExport.m_Status));

                if (!ProtokollSQLAusfuehren(strSQL))
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"        \t  Protokoll anlegen fehlgeschlagen: SQL: {strSQL}");
                    return false;
                }
            }
			catch(Exception ex)
			{
				if(m_Log != null)
					m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"        \t  Protokoll anlegen fehlgeschlagen! Ausnahme aufgetreten!\r\n\r\n{ex.ToString()}\r\n");
				
				return false;
			}
			// The status is set with SetzeStatus at Info level only on this success path; every
			// failure path above returns false and leaves the status as it was.
			m_AktuellerTabellenExport.SetzeStatus(SYVELIO.Log.Wichtigkeit.Info);
            return true;
		}

		/// <summary>
		/// Closes the protocol row by writing the end time, status and protocol text. It returns
		/// false on any failure, and the caller decides what to do with that.
		/// </summary>
		private bool ProtokollUpdate()
		{
			if(!m_fgProtokoll)
				return true;
			if (string.IsNullOrWhiteSpace(m_ProtokollDatenquelle) || string.IsNullOrWhiteSpace(m_ProtokollTabelle))
				return false;

			// The end time is stamped in memory before the connection attempt, so m_Ende is set
			// even when the write below fails.
			m_AktuellerTabellenExport.m_Ende = DateTime.Now;
			try
			{
                if (!ProtokollDatenQuelleVerbinden(m_ProtokollDatenquelle))
                {
					if (m_Log != null)
						m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"        \t  Verbindung zu Protokoll-Datenquelle nicht moeglich: {m_ProtokollDatenquelle}");

					return false;
				}

				// Matches the row by ID_GUID, so it changes only a row that carries this export's
				// GUID, which is the row ProtokollAnlegen inserts.
				string strSQL = string.Format("UPDATE {0} SET ENDE = TO_DATE('{1}', 'DD.MM.YYYY HH24:MI:SS'), STATUS = '{2}', PROTOKOLL = '{3}' WHERE ID_GUID = '{4}'", m_ProtokollTabelle, m_AktuellerTabellenExport.m_Ende.ToString("dd.MM.yyyy HH:mm:ss"), SQLWert(m_AktuellerTabellenExport.m_Status), SQLWert(m_AktuellerTabellenExport.m_Protokoll), SQLWert(m_AktuellerTabellenExport.m_IdGuid));
                
				if(!ProtokollSQLAusfuehren(strSQL))
				{
					if(m_Log != null)
						m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"        \t  Protokoll schreiben fehlgeschlagen: SQL: {strSQL}");
					return false;
				}
			}
			catch(Exception ex)
			{
				if(m_Log != null)
					m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"        \t  Protokoll schreiben fehlgeschlagen! Ausnahme aufgetreten!\r\n\r\n{ex.ToString()}\r\n");
				return false;
			}
			return true;
		}

        /// <summary>
        /// Variant that first stores level w and text s on the current export through SetzeStatus
        /// and then writes the row. It returns nothing, so a failure is reported only by logging
        /// and by setting m_fgWarnungenAufgetreten. A missing source or table counts as a warning
        /// here, while the parameterless overload just returns false in that case.
        /// </summary>
        private void ProtokollUpdate(SYVELIO.Log.Wichtigkeit w, string s)
        {
            if (!m_fgProtokoll)
                return;
            if (string.IsNullOrWhiteSpace(m_ProtokollDatenquelle) || string.IsNullOrWhiteSpace(m_ProtokollTabelle))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"        \t  Import Protokoll konnte nicht geschrieben werden!");
                m_fgWarnungenAufgetreten = true;
                return;
            }

            // End time and status are updated in memory before any database work, so they reflect
            // this call even if the write fails.
            m_AktuellerTabellenExport.m_Ende = DateTime.Now;
            m_AktuellerTabellenExport.SetzeStatus(w, s);

            try
            {
                if (!ProtokollDatenQuelleVerbinden(m_ProtokollDatenquelle))
                {
					if (m_Log != null)
						m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"        \t  Verbindung zu Protokoll-Datenquelle nicht moeglich: {m_ProtokollDatenquelle}");
					if (m_Log != null)
						m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"        \t  Import Protokoll konnte nicht geschrieben werden!");
					m_fgWarnungenAufgetreten = true;
					return;
				}

				string strSQL = string.Format("UPDATE {0} SET ENDE = TO_DATE('{1}', 'DD.MM.YYYY HH24:MI:SS'), STATUS = '{2}', PROTOKOLL = '{3}' WHERE ID_GUID = '{4}'", m_ProtokollTabelle, m_AktuellerTabellenExport.m_Ende.ToString("dd.MM.yyyy HH:mm:ss"), SQLWert(m_AktuellerTabellenExport.m_Status), SQLWert(m_AktuellerTabellenExport.m_Protokoll), SQLWert(m_AktuellerTabellenExport.m_IdGuid));

                // A failed write does not end the export; it only raises the warning flag so the
                // run can still finish.
                if (!ProtokollSQLAusfuehren(strSQL))
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"        \t  Protokoll schreiben fehlgeschlagen: SQL: {strSQL}");
					if (m_Log != null)
						m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"        \t  Import Protokoll konnte nicht geschrieben werden!");
					m_fgWarnungenAufgetreten = true;
				}
            }
            catch (Exception ex)
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"        \t  Protokoll schreiben fehlgeschlagen! Ausnahme aufgetreten!\r\n\r\n{ex.ToString()}\r\n");
				if (m_Log != null)
					m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"        \t  Import Protokoll konnte nicht geschrieben werden!");
				m_fgWarnungenAufgetreten = true;
			}
		}
		#region --------- Allgemeines -------------------

		/// <summary>
		/// Closes the log first, then opens the log file in notepad.exe. Nothing opens when m_Log
		/// is null or the file path is blank or missing.
		/// </summary>
		public void LogFileOeffnen()
		{
			if (m_Log != null)
			{
				m_Log.Schliessen();
				if (!string.IsNullOrWhiteSpace(m_LogDatei) && System.IO.File.Exists(m_LogDatei))
                    System.Diagnostics.Process.Start("notepad.exe", m_LogDatei);
            }
		}

		#endregion

		#region --------- IDisposable Support -------------------

		/// <summary>
		/// Releases only the SQLite connection; the MDB connections are not handled here.
		/// </summary>
		public void Dispose()
		{
			if(m_SQLite != null)
				m_SQLite.Dispose();
		}
		/// <summary>
		/// The finalizer calls Dispose, so an AppExport that was never disposed still releases its
		/// SQLite connection when it is collected.
		/// </summary>
		~AppExport()
		{
			Dispose();
		}
		#endregion

		/// <summary>
		/// Runs the setup steps in a fixed order: parameter MDB, customer MDB, optional customer
		/// tables, export folder. Each fatal failure closes the log and returns false, so a caller
		/// that gets false must not write further log entries expecting an open log.
		/// </summary>
		private bool Init()
		{
			if(m_Log != null)
				m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t--------");

			if(m_Log != null)
				m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  START:\t- INIT -");

			string strVerbindungsstring = string.Empty;
			
			try
			{
				// An exception while building the connection string is fatal; a false return from
				// Verbinden, checked below, is fatal too.
				strVerbindungsstring = GibVerbindungsString(m_MDBParaPfad);
			}
			catch(Exception ex)
			{
				if(m_Log != null)
					m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, $"      \t  Verbindungsstring konnte nicht ermittelt werden! Ausnahme:\r\n\r\n{ex.Message.ToString()}\r\n");

				if(m_Log != null)
					m_Log.Schliessen();
				return false;
			}

			if(!m_DBPara.Verbinden(strVerbindungsstring))
			{
				if(m_Log != null)
					m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, $"      \t  Verbindung mit cvUDV.mdb fehlgeschlagen!");

				if(m_Log != null)
					m_Log.Schliessen();
				return false;
			}

			try
			{
				// The string variable is reused for the customer MDB. Failing to build this string
				// is fatal, but failing to connect with it below is only a warning.
				strVerbindungsstring = GibVerbindungsString(m_MDBParaKundePfad);
			}
			catch(Exception ex)
			{
				if(m_Log != null)
					m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"        \t  Verbindungsstring zur Kunden MDB konnte nicht ermittelt werden! Ausnahme:\r\n\r\n{ex.Message.ToString()}\r\n");

				if(m_Log != null)
					m_Log.Schliessen();
				return false;
			}

			// Without a customer MDB connection, m_fgBenutzerKunde and m_fgImportExportKunde stay
			// at their existing values, and only the warning flag is raised.
			if(!m_DBParaKunde.Verbinden(strVerbindungsstring))
			{
				if(m_Log != null)
					m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"        \t  Verbindung mit cvUDV_Kunde.mdb fehlgeschlagen!");
				m_fgWarnungenAufgetreten = true;
			}
			else
			{
				m_fgBenutzerKunde = PruefeBenutzerKunde();
				m_fgImportExportKunde = PruefeImportExportKunde();
			}

			// The export folder is resolved last because HoleExportPfad can fall back to a table
			// in the parameter MDB, which must already be connected.
			if(!HoleExportPfad())
			{
				if(m_Log != null)
					m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, $"      \t  Exportverzeichnis konnte nicht ermittelt werden!");

				if(m_Log != null)
					m_Log.Schliessen();
				return false;
			}

			if(m_Log != null)
				m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ENDE: \t- INIT -");
			if(m_Log != null)
				m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t--------");
			return true;
		}

		//!!! Tabelle T_Vwg_AppBenutzer in der Kunden MDB vorhanden?
		private bool PruefeBenutzerKunde()
		{
			// WHERE 1 = 2 returns no rows, so the query succeeds only if the table exists; a
			// failed query is read as the table being absent.
			string strSQL = "SELECT * FROM T_Vwg_AppBenutzer WHERE 1 = 2";
			if(!m_DBParaKunde.SQLAbfrage(strSQL))
			{
				if(m_Log != null)
					m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"        \t  Benutzer Tabelle nicht in Kunden MDB vorhanden. Benutzer werden aus UDV MDB exportiert.");
				return false;
			}
			return true;
		}
		//!!! Tabelle T_Vwg_AppExporteImporte in der Kunden MDB vorhanden?
		private bool PruefeImportExportKunde()
		{
			// Same existence probe as for the user table, here for the import/export log table of
			// the customer MDB.
			string strSQL = "SELECT * FROM T_Vwg_AppExporteImporte WHERE 1 = 2";
            if(!m_DBParaKunde.SQLAbfrage(strSQL))
			{
				if(m_Log != null)
					m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, $"        \t  Import / Export Tabelle nicht in Kunden MDB vorhanden. Die Logeinträge werden in die UDV MDB geschrieben.");
				return false;
			}
			return true;
		}

		// SQLLITE Tabellen -------------------------------------------------
		// temporäre SQL LITE Datenbank anlegen, Tabellen anlegen
		// Verbindung speichern
		private bool SQLiteTabellenAnlegen()
		{
			if(m_Log != null)
				m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t---------------------");

			if(m_Log != null)
				m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  START:\t- SQL LITE TABELLEN -");

			// Any previous connection is closed and dropped, so each call starts with a new
			// database file.
			if(m_SQLite != null)
				m_SQLite.Close();
			m_SQLite = null;
			// GetTempFileName creates an empty .tmp file and returns its path. Appending .udv
			// gives a separate path that does not exist yet, for example tmpAB12.tmp becomes
			// tmpAB12.tmp.udv.
			m_TmpDB3Pfad = System.IO.Path.GetTempFileName() + ".udv";
			
			//  alte temp. Dateien löschen
			foreach(string strDatei in System.IO.Directory.GetFiles(System.IO.Path.GetDirectoryName(m_TmpDB3Pfad), "*.udv"))
			{
				// Deletes every .udv file in the temp folder, including files from earlier runs. A
				// file that cannot be deleted is logged and skipped without failing the setup. The
				// new database path is not affected because it has not been created yet.
				try
				{
					File.Delete(strDatei);
				}
				catch(Exception ex)
				{
					if(m_Log != null)
						m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"        \t  Dateien konnten nicht geloescht werden! Ausnahme:\r\n\r\n{ex.Message.ToString()}\r\n");
				}
			}
			// Keeps the rollback journal in memory and turns off syncing to disk. A positive cache
			// size is a page count, so 265000 pages of 4096 bytes allow about 1 GB of page cache.
			SQLiteConnectionStringBuilder sqliteBuilder = new SQLiteConnectionStringBuilder
			{
				JournalMode = SQLiteJournalModeEnum.Memory, 
				SyncMode = SynchronizationModes.Off, 
				PageSize = 4096, 
				CacheSize = 265000, 
				DataSource = m_TmpDB3Pfad
			};

			string strVerbindungsstring = sqliteBuilder.ToString();
			m_SQLite = new SQLiteConnection(strVerbindungsstring);

			// The password is applied before Open, so the new database is created with it; with a
			// blank password the database is left unprotected.
			if(!string.IsNullOrWhiteSpace(m_Password))
				m_SQLite.SetPassword(m_Password);
            try
			{
				// Only SQLiteException is caught here; any other exception from Open reaches the
				// caller.
				m_SQLite.Open();
			}
			catch(SQLiteException ex)
			{
				if(m_Log != null)
					m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, $"      \t  Verbindung mit SQLite DB fehlgeschlagen! Ausnahme:\r\n\r\n{ex.Message.ToString()}\r\n");

				if(m_Log != null)
					m_Log.Schliessen();
				return false;
			}

			// The table layout is created by TabellenAnlegen on the connection opened above, so
			// that connection must be open before this call.
			if(!TabellenAnlegen())
			{
				if(m_Log != null)
					m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, $"      \t  Tabellen anlegen fehlgeschlagen!");

				if(m_Log != null)
					m_Log.Schliessen();
				return false;
			}

			if(m_Log != null)
				m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ENDE: \t- SQL LITE TABELLEN -");
			if(m_Log != null)
				m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t---------------------");
			return true;
		}
		
		/// <summary>
		/// With SYVELIO active, "Pfad SYVELIO" is read first and "Pfad" is the fallback when the first is
		/// missing or blank. Without SYVELIO only "Pfad" is read. A configured folder that does not
		/// exist is replaced by the first existing folder from T_Vwg_AppVerzeichnisse_Download.
		/// </summary>
		private bool HoleExportPfad()
		{
			// Holds the value read by GibParAllg. The existing-folder checks below decide whether
			// it is used or replaced.
			string strParameter = "";
			string Ergebnis = "";
			if(m_fgSYVELIO)
			{
				strParameter = "UDV Apps > Export > Pfad SYVELIO";
				if(!GibParAllg(strParameter, ref Ergebnis, false))
				{
					strParameter = "UDV Apps > Export > Pfad";
					if(!GibParAllg(strParameter, ref Ergebnis, false))
					{
						if(m_Log != null)
							m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, $"      \t  Exportpfad konnte nicht ermittelt werden! Parameter: {strParameter}");
						return false;
					}
				}
				else
				{
					// A parameter that exists but is blank also falls back to the plain Pfad
					// parameter, just like a missing one.
					if(string.IsNullOrWhiteSpace(Ergebnis))
					{
						strParameter = "UDV Apps > Export > Pfad";
						if(!GibParAllg(strParameter, ref Ergebnis, false))
						{
							if(m_Log != null)
								m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, $"      \t  Exportpfad konnte nicht ermittelt werden! Parameter: {strParameter}");
							return false;
						}
					}
				}
			}
			else
			{
				strParameter = "UDV Apps > Export > Pfad";
				if(!GibParAllg(strParameter, ref Ergebnis, false))
				{
					if(m_Log != null)
						m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, $"      \t  Exportpfad konnte nicht ermittelt werden! Parameter: {strParameter}");
					return false;
				}
			}
			// Only a folder that does not exist triggers the table lookup; a valid configured
			// folder is used without querying the table.
			if(!Directory.Exists(Ergebnis))
			{
				if(!HoleExportPfadAusTabelle(ref Ergebnis))
				{
					if(m_Log != null)
						m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, $"      \t  Exportpfad konnte nicht aus Tabelle ermittelt werden!");
					return false;
				}
			}

			// Checked again because the table lookup returns true without changing the path when
			// the table is empty or lists no existing folder.
			if(!Directory.Exists(Ergebnis))
			{
				if(m_Log != null)
					m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, $"      \t  Exportpfad nicht vorhanden!");

				return false;
			}

			m_ExportPfad = Ergebnis;
			return true;
		}

		/// <summary>
		/// Returns false only when the query itself fails. With no rows, or with no listed folder
		/// present on disk, it returns true and leaves Exportpfad unchanged, so the caller must
		/// check the folder again.
		/// </summary>
		private bool HoleExportPfadAusTabelle(ref string Exportpfad)
		{
			string strSQL = string.Format("SELECT Verzeichnis FROM T_Vwg_AppVerzeichnisse_Download");

			if(!m_DBPara.SQLAbfrage(strSQL))
			{
				if(m_Log != null)
					m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"      \t  SQL kann nicht ausgefuehrt werden:\r\n\r\n{strSQL}\r\n");
				return false;
			}

			if(!m_DBPara.Reader.HasRows)
			{
				if(m_Log != null)
					m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"      \t  SQL liefert keine Werte:\r\n\r\n{strSQL}\r\n");
				return true;
			}

			// Rows are taken in the order the database returns them, since the query has no ORDER
			// BY; the first folder that exists wins.
			while(m_DBPara.Reader.Read())
			{
				// Values are trimmed before the check. A null column turns into an empty string,
				// which never passes Directory.Exists.
				string strWert = m_DBPara.Reader["Verzeichnis"].ToString().Trim();
				if(Directory.Exists(strWert))
				{
					Exportpfad = strWert;
					break;
				}
			}

			m_DBPara.Reader.Close();
			return true;
		}
        /// <summary>
        /// Resolves the serial-number folder with the same fallback order as HoleExportPfad, using
        /// the Seriennummern parameters and table. Every failure here is only a warning: it logs at
        /// Mittel level, sets m_fgWarnungenAufgetreten and returns false, and the result goes into
        /// m_SeriennummernPfad.
        /// </summary>
        private bool HoleSeriennummernPfad()
        {
            string strParameter = "";
            string Ergebnis = "";
            if (m_fgSYVELIO)
            {
                strParameter = "UDV Apps > Allgemein > Seriennummern > Pfad SYVELIO";
                if (!GibParAllg(strParameter, ref Ergebnis, false))
                {
                    strParameter = "UDV Apps > Allgemein > Seriennummern > Pfad";
                    if (!GibParAllg(strParameter, ref Ergebnis, false))
                    {
                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"        \t  Seriennummernpfad konnte nicht ermittelt werden! Parameter: {strParameter}");
                        m_fgWarnungenAufgetreten = true;
                        return false;
                    }
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(Ergebnis))
                    {
                        strParameter = "UDV Apps > Allgemein > Seriennummern > Pfad";
                        if (!GibParAllg(strParameter, ref Ergebnis, false))
                        {
                            if (m_Log != null)
                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"        \t  Seriennummernpfad konnte nicht ermittelt werden! Parameter: {strParameter}");
                            m_fgWarnungenAufgetreten = true;
                            return false;
                        }
                    }
                }
            }
            else
            {
                strParameter = "UDV Apps > Allgemein > Seriennummern > Pfad";
                if (!GibParAllg(strParameter, ref Ergebnis, false))
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"        \t  Seriennummernpfad konnte nicht ermittelt werden! Parameter: {strParameter}");
                    m_fgWarnungenAufgetreten = true;
                    return false;
                }
            }
            // As with the export folder, the table is consulted only for a folder that does not
            // exist, and the result is checked again afterwards.
            if (!Directory.Exists(Ergebnis))
            {
                if (!HoleSeriennummernPfadAusTabelle(ref Ergebnis))
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"        \t  Seriennummernpfad konnte nicht aus Tabelle ermittelt werden!");
                    m_fgWarnungenAufgetreten = true;
                    return false;
                }
            }

            if (!Directory.Exists(Ergebnis))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"        \t  Seriennummernpfad nicht vorhanden!");
                m_fgWarnungenAufgetreten = true;
                return false;
            }

            m_SeriennummernPfad = Ergebnis;
            return true;
        }

        /// <summary>
        /// Same behaviour as HoleExportPfadAusTabelle: false only on a failed query, true with the
        /// path unchanged when nothing matches.
        /// </summary>
        private bool HoleSeriennummernPfadAusTabelle(ref string Seriennummernpfad)
        {
            string strSQL = string.Format("SELECT Verzeichnis FROM T_Vwg_AppVerzeichnisse_Seriennummern");

            if (!m_DBPara.SQLAbfrage(strSQL))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"      \t  SQL kann nicht ausgefuehrt werden:\r\n\r\n{strSQL}\r\n");
                return false;
            }

            if (!m_DBPara.Reader.HasRows)
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"      \t  SQL liefert keine Werte:\r\n\r\n{strSQL}\r\n");
                return true;
            }

            while (m_DBPara.Reader.Read())
            {
                string strWert = m_DBPara.Reader["Verzeichnis"].ToString().Trim();
                if (Directory.Exists(strWert))
                {
                    Seriennummernpfad = strWert;
                    break;
                }
            }

            m_DBPara.Reader.Close();
            return true;
        }

        /// <summary>
        /// Exportbereiche anhand der Exportdefinitionen ermitteln.
        /// Jeder Bereich erhält die Namen der Tabellen, die exportiert werden sollen.
        /// Zusätzlich wird für den Bereich gecheckt, ob für den SYVELIO Server andere Serveradressen verwendet werden sollen.
        /// Wenn ja, dann werden diese Daten in die Exportbereichsdaten kopiert.
        /// </summary>
        private bool ExportBereicheErmitteln()
        {
			// The list is reused across calls, so the areas from a previous run are cleared first.
			if(m_ExportBereiche != null)
				m_ExportBereiche.Clear();
			else
				m_ExportBereiche = new List<ExportBereich>();

            List<string> liTmpBereiche = new List<string>();
            string strSQL = "";
			// A preset m_Bereich limits the export to that single area. In this case no areas are
			// registered in T_Vwg_AppBereiche, and its tables and parameters are still filled in
			// below.
			if(!string.IsNullOrWhiteSpace(m_Bereich))
			{
				m_fgBereichsexport = true;
				m_ExportBereiche.Add(new ExportBereich(m_Bereich));
			}
			else
			{
                strSQL = string.Format("SELECT DISTINCT App_ExportBereiche, App_Export FROM T_Sachdaten_Tabellen ORDER BY 1");

                if (!m_DBPara.SQLAbfrage(strSQL))
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, $"      \t  Fehler beim Ausfuehren des SQL:\r\n\r\n{strSQL}\r\n");
                    return false;
                }
                // With no rows this returns true with an empty area list, so the table assignment
                // and parameter steps are skipped.
                if (!m_DBPara.Reader.HasRows)
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"      \t  SQL liefert keine Werte:\r\n\r\n{strSQL}\r\n");
                    return true;
                }
                while (m_DBPara.Reader.Read())
                {
                    // Each row holds a list of area names in App_ExportBereiche. Only rows with
                    // App_Export true produce export areas, but all names are collected in
                    // liTmpBereiche.
                    bool fgExport = Convert.ToBoolean(m_DBPara.Reader["App_Export"]);
                    // If m_BereichsTrenner is ';', a value "A;B" yields A and B. These pieces are
                    // not trimmed, so " B" and "B" would count as two different areas here, while
                    // the table match below compares trimmed names.
                    foreach (string strTmp in m_DBPara.Reader["App_ExportBereiche"].ToString().Trim().Split(m_BereichsTrenner))
                    {
                        if (!liTmpBereiche.Contains(strTmp))
                            liTmpBereiche.Add(strTmp);

                        // Duplicate areas are avoided by a linear search on m_Name, so each name
                        // appears once in m_ExportBereiche.
                        if (fgExport)
                        {
                            bool fgBereichVorhanden = false;
                            foreach (ExportBereich Bereich in m_ExportBereiche)
                            {
                                if (Bereich.m_Name == strTmp)
                                {
                                    fgBereichVorhanden = true;
                                    break;
                                }
                            }
                            if (!fgBereichVorhanden)
                                m_ExportBereiche.Add(new ExportBereich(strTmp));
                        }
                    }
                }
                m_DBPara.Reader.Close();

                // Every non-blank area name is registered, including names that come only from
                // rows not marked for export.
                foreach (string strBereich in liTmpBereiche)
                {
                    if (!string.IsNullOrWhiteSpace(strBereich))
                        ExportBereichAnlegen(strBereich);
                }
            }

            // The same query runs once per area. A table whose area list names several areas gets
            // its Id added to each of them. If the query fails, an error is recorded and that area
            // keeps an empty table list.
            foreach (ExportBereich exportBereich in m_ExportBereiche)
			{
				strSQL = string.Format("SELECT Id, App_GruppenName, App_FormularName, App_ExportBereiche FROM T_Sachdaten_Tabellen WHERE App_Export = true ORDER BY App_FormularName, App_GruppenName");

				if(!m_DBPara.SQLAbfrage(strSQL))
				{
					if(m_Log != null)
						m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, $"      \t  Export-Tabellen ermitteln fehlgeschlagen!");
					m_fgFehlerAufgetreten = true;
					continue;
				}
				while(m_DBPara.Reader.Read())
				{
					string strTabId = m_DBPara.Reader["Id"].ToString();

					foreach(string strTmp in m_DBPara.Reader["App_ExportBereiche"].ToString().Trim().Split(m_BereichsTrenner))
					{
						// Both sides are trimmed, and the inner loop stops at the first match, so
						// one table is added to an area at most once per row.
						if(strTmp.Trim() == exportBereich.m_Name.Trim())
						{
							exportBereich.m_Tabellen.Add(strTabId);
							break;
						}
					}
				}
				m_DBPara.Reader.Close();
			}

			// Area flags and area parameters are read only from parameter version 50 on; below
			// that, m_Parameter and m_fgNichtAusspielen are left untouched.
			if(m_ParameterVersion >= 50)
			{
				foreach(ExportBereich exportBereich in m_ExportBereiche)
				{
					if(!string.IsNullOrWhiteSpace(exportBereich.m_Name))
					{
						// Only the first matching row is read; with no row, m_fgNichtAusspielen
						// keeps its current value.
						strSQL = $"SELECT AusspielungDeaktivieren FROM T_Vwg_AppBereiche WHERE Bereich = '{SQLWert(exportBereich.m_Name)}'";
						if(!m_DBPara.SQLAbfrage(strSQL))
						{
							if(m_Log != null)
								m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, $"      \t  Bereichsparameter holen fehlgeschlagen!");
							m_fgFehlerAufgetreten = true;
							// A failed flag query skips this area's parameters entirely, not only
							// the flag.
							continue;
						}
						if(m_DBPara.Reader.HasRows)
						{
							if(m_DBPara.Reader.Read())
							{
								exportBereich.m_fgNichtAusspielen = Convert.ToBoolean(m_DBPara.Reader["AusspielungDeaktivieren"]);
							}
						}

						strSQL = $"SELECT Name, Wert, Bemerkungen FROM T_Vwg_AppBereiche_Parameter WHERE Bereich = '{SQLWert(exportBereich.m_Name)}'";
						if(!m_DBPara.SQLAbfrage(strSQL))
						{
							if(m_Log != null)
								m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hoch, $"      \t  Bereichsparameter holen fehlgeschlagen!");
							m_fgFehlerAufgetreten = true;
							continue;
						}
						// These flags record whether each SYVELIO address row exists at all, even
						// with a blank value, because a blank value that exists has its own effect
						// below.
						string strServeradresseFormularSYVELIO = "";
						string strServeradresseDownloadSYVELIO = "";
						string strServeradresseUploadSYVELIO = "";
						bool fgFormularSYVELIOVorhanden = false;
						bool fgFormularDownloadVorhanden = false;
						bool fgFormularUploadVorhanden = false;
						bool fgSYVELIOParameter = false;
						// Default switch entry with no value. It is used only when no switch row
						// exists but a blank SYVELIO address forces it on.
						UDVParameter syvelioParameter = new UDVParameter();
                        syvelioParameter.m_ParameterName = "UDV Apps > Allgemein > SYVELIO Serverparameter benutzen";
                        syvelioParameter.m_ParameterBeschreibung = "Gibt an ob zum Up- und Download die Parameter für den SYVELIO Server benutzt werden sollen.";
						List<UDVParameter> liTmpParameter = new List<UDVParameter>();
						// Each row becomes a new UDVParameter carrying its name, value and remarks
						// as text.
						while(m_DBPara.Reader.Read())
						{
							UDVParameter parameterTmp = new UDVParameter();
							parameterTmp.m_ParameterName = m_DBPara.Reader["Name"].ToString();
							parameterTmp.m_ParameterWert = m_DBPara.Reader["Wert"].ToString();
							parameterTmp.m_ParameterBeschreibung = m_DBPara.Reader["Bemerkungen"].ToString();

							// A login value of "0" is replaced with a fixed literal before the
							// parameter is stored; any other value is kept as it is.
							if(parameterTmp.m_ParameterName == "UDV Apps > Allgemein > Benutzerlogin")
							{
								if(parameterTmp.m_ParameterWert == "0")
									parameterTmp.m_ParameterWert = "45924654786546788109";
							}
							else
							{
								// The nested checks capture the three SYVELIO addresses and the
								// SYVELIO switch row; every other name just falls through to the
								// filter below.
								if(parameterTmp.m_ParameterName == "UDV Apps > Serveradresse > Formularlisten SYVELIO")
								{
									strServeradresseFormularSYVELIO = parameterTmp.m_ParameterWert;
                                    fgFormularSYVELIOVorhanden = true;
								}
								else
								{
									if(parameterTmp.m_ParameterName == "UDV Apps > Serveradresse > Download SYVELIO")
									{
										strServeradresseDownloadSYVELIO = parameterTmp.m_ParameterWert;
                                        fgFormularDownloadVorhanden = true;
									}
									else
									{
										if(parameterTmp.m_ParameterName == "UDV Apps > Serveradresse > Upload SYVELIO")
										{
											strServeradresseUploadSYVELIO = parameterTmp.m_ParameterWert;
                                            fgFormularUploadVorhanden = true;
										}
										else
										{
											if(parameterTmp.m_ParameterName == "UDV Apps > Allgemein > SYVELIO Serverparameter benutzen")
											{
												// A switch row found in the table replaces the
												// default object, so its stored value is kept unless
												// a blank SYVELIO address later forces it to "1".
												syvelioParameter = parameterTmp;
												fgSYVELIOParameter = true;
											}
										}
									}
								}
							}
							
                            // The three SYVELIO addresses and both switch parameters never reach the
                            // area's list directly. The SYVELIO switch is added back at the end, and
                            // only when it was found or forced.
                            if(parameterTmp.m_ParameterName != "UDV Apps > Serveradresse > Formularlisten SYVELIO"
								&& parameterTmp.m_ParameterName != "UDV Apps > Serveradresse > Download SYVELIO"
								&& parameterTmp.m_ParameterName != "UDV Apps > Serveradresse > Upload SYVELIO"
								&& parameterTmp.m_ParameterName != "UDV Apps > Allgemein > SYVELIO Serverparameter benutzen"
								&& parameterTmp.m_ParameterName != "UDV Apps > Allgemein > Standard Serverparameter benutzen"
							) // diese Werte sind generell überflüssig
								liTmpParameter.Add(parameterTmp);
						}
						m_DBPara.Reader.Close();

						foreach(UDVParameter udvParameter in liTmpParameter)
						{
							// With SYVELIO active, a standard address is overwritten by its SYVELIO
							// counterpart when that one holds a value. A SYVELIO entry that exists but
							// is blank forces the SYVELIO switch to "1" instead. A SYVELIO address with no
							// standard address entry in the list has no effect.
							if(m_fgSYVELIO)
							{
								if(udvParameter.m_ParameterName == "UDV Apps > Serveradresse > Formularlisten")
								{
									if(fgFormularSYVELIOVorhanden)
									{
										if(!string.IsNullOrWhiteSpace(strServeradresseFormularSYVELIO))
											udvParameter.m_ParameterWert = strServeradresseFormularSYVELIO;
										else
										{
											syvelioParameter.m_ParameterWert = "1";
											fgSYVELIOParameter = true;
										}
									}
								}
								else if(udvParameter.m_ParameterName == "UDV Apps > Serveradresse > Download")
								{
									// Example with SYVELIO active: Download is x and Download
									// SYVELIO exists but is blank. Download stays x, and the
									// switch is set to "1" and appended.
									if(fgFormularDownloadVorhanden)
									{
										if(!string.IsNullOrWhiteSpace(strServeradresseDownloadSYVELIO))
											udvParameter.m_ParameterWert = strServeradresseDownloadSYVELIO;
										else
										{
											syvelioParameter.m_ParameterWert = "1";
											fgSYVELIOParameter = true;
										}
									}
								}
								else if(udvParameter.m_ParameterName == "UDV Apps > Serveradresse > Upload")
								{
									if(fgFormularUploadVorhanden)
									{
										if(!string.IsNullOrWhiteSpace(strServeradresseUploadSYVELIO))
											udvParameter.m_ParameterWert = strServeradresseUploadSYVELIO;
										else
										{
											syvelioParameter.m_ParameterWert = "1";
											fgSYVELIOParameter = true;
										}
									}
								}
								// Both branches add every remaining parameter; m_fgSYVELIO only
								// decides whether the address values are rewritten first.
								exportBereich.m_Parameter.Add(udvParameter);
							}
							else
							{
								exportBereich.m_Parameter.Add(udvParameter);
							}
						}
						// The switch is appended once, after all other parameters, even when
						// several blank SYVELIO addresses forced it.
						if(fgSYVELIOParameter)
							exportBereich.m_Parameter.Add(syvelioParameter);
					}
				}
			}
			return true;
		}
        /// <summary>
        /// Inserts the trimmed area name into T_Vwg_AppBereiche when no row with that name exists.
        /// A failed lookup does nothing, a failed insert is logged at Mittel level, and an
        /// exception is logged without its details; none of these stop the caller.
        /// </summary>
        private void ExportBereichAnlegen(string Bereich)
		{
			try
			{
				string strSQL = $"SELECT DISTINCT Bereich FROM T_Vwg_AppBereiche WHERE Bereich = '{SQLWert(Bereich.Trim())}'";
				if(m_DBPara.SQLAbfrage(strSQL))
				{
					if(!m_DBPara.Reader.HasRows)
					{
						// The lookup's reader is closed before the insert, so it is not held open
						// while SQLAusfuehrenPara writes through the parameter database.
						m_DBPara.Reader.Close();
						string strSQLAnlegen = $"INSERT INTO T_Vwg_AppBereiche (Bereich) VALUES('{SQLWert(Bereich.Trim())}')";
						if(!SQLAusfuehrenPara(strSQLAnlegen))
						{
							if(m_Log != null)
								m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"      \t  Bereich {Bereich} konnte nicht eingetragen werden!");
							if(m_Log != null)
								m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"      \t  SQL:\r\n\r\n{strSQLAnlegen}\r\n");
						}
					}
					else
						m_DBPara.Reader.Close();
				}
			}
			catch(Exception)
			{
				if(m_Log != null)
					m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Mittel, $"      \t  Bereich {Bereich} konnte nicht eingetragen werden!");
			}
		}
	}
}
