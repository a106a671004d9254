/*
 * Copies three tables of an SQLite database into new tables whose names end in _UV, turning their
 * text columns from StringCipher ciphertext back into plain text. Ausfuehren is the only public
 * entry point. It opens the connection, reads one stored parameter to set m_fgVerschluesseln, and
 * then runs the form value, parameter and user steps in that order. Each step drops and recreates
 * its target table, reads every source row into an in-memory list while decrypting, closes the
 * reader, and then inserts the list row by row. All steps share one connection, its single Reader,
 * the log and the error flag that decides Ausfuehren's result.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;

namespace syneVo
{
	public class DBEntschluesseln
	{
		/// <summary>
		/// One row of the form values table as strings. m_Id is kept as read, and the other four
		/// fields are decrypted only while m_fgVerschluesseln is true.
		/// </summary>
		public class FeldWert
		{
			public string m_Id;
			public string m_TabellenId;
			public string m_ObjektId;
			public string m_FeldName;
			public string m_FeldWert;
		}

		/// <summary>
		/// One parameter row. TabelleUDVParameterLesen decrypts all three fields whatever
		/// encryption state was detected.
		/// </summary>
		public class UDVParameter
		{
			public string m_ParameterName;
			public string m_ParameterWert;
			public string m_ParameterBeschreibung;
		}

		/// <summary>
		/// One user row. m_Benutzer is filled from the BenutzerName column and written back to a
		/// column of that name, while m_Id is never passed through the cipher.
		/// </summary>
		public class UDVBenutzer
		{
			public string m_Id;
			public string m_Benutzer;
			public string m_Passwort;
			public string m_Textzusatz;
		}

		/// <summary>
		/// Path given to the constructor. It is only read when the connection string is built.
		/// </summary>
		private string m_SQLiteDBPfad;
		/// <summary>
		/// Replaced by a new instance on each connect. Its single Reader serves every query, so
		/// each reading method closes it before the next statement runs.
		/// </summary>
		private SYVELIO.DBSQLite m_SQLiteDB;

		private SYVELIO.Log m_Log;
		/// <summary>
		/// Set by any failing step, including a failed query in Verschluesselt. Nothing in this
		/// class resets it, so once set, every later return of Ausfuehren on this instance is
		/// false.
		/// </summary>
		private bool m_fgFehlerAufgetreten = false;
		private bool m_fgWarnungenAufgetreten = false;

		/// <summary>
		/// Empty by default. When it is not blank, the connection string adds it as Password and
		/// also switches to Read Only=True.
		/// </summary>
		private string m_Password = "";
		/// <summary>
		/// Decides whether Verschluesseln and Entschluesseln call the cipher. It starts as true,
		/// Ausfuehren sets it from Verschluesselt, and TabelleUDVParameterLesen forces it to true
		/// while it reads.
		/// </summary>
		private bool m_fgVerschluesseln = true;

		/// <summary>
		/// Target table names. The SELECT statements read the same names without the _UV suffix,
		/// which are written directly into the SQL.
		/// </summary>
		private string m_TabellenNameWerte = "UDVFormularWerte_UV";
		private string m_TabellenNameParameter = "UDVParameter_UV";
		private string m_TabellenNameBenutzer = "UDVBenutzer_UV";

		/// <summary>
		/// Buffers filled by the Lesen methods and consumed by the matching Schreiben methods. Each
		/// read clears its list rather than replacing it.
		/// </summary>
		private List<FeldWert> m_FeldWerte;
		private List<UDVParameter> m_UDVParameter;
		private List<UDVBenutzer> m_UDVBenutzer;

		/// <summary>
		/// Field initialisers run before the constructor body, so the log opened there uses this
		/// name. The name is built from the local time with zero-padded month, day, hour, minute
		/// and second, and sits in the system temp folder. Reassigning this field later does not
		/// change the path already handed to the Log.
		/// </summary>
		public string m_LogDatei = Path.Combine(Path.GetTempPath(), String.Format("DBEntschluesseln_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));

		//........................................................................
		public DBEntschluesseln(string SQLiteDBPfad)
		{
			m_Log = new SYVELIO.Log(m_LogDatei, (SYVELIO.Log.Stufe)SYVELIO.Log.Wichtigkeit.Information);
			m_SQLiteDBPfad = SQLiteDBPfad;
		}

		#region Tabelle UDVFormularWerte

		/// <summary>
		/// Name: TabelleUDVFormularWerteErzeugen
		/// 
		/// Zweck: Erzeugt die Tabelle Formularwerte neu; eine vorhandene Tabelle wird vorher gelöscht.
		/// 
		///   Id           INT32   Id
		///   TabellenId   TEXT    TabellenID
		///   ObjektId     TEXT    ObjektID
		///   FeldName     TEXT    Feldbezeichnung
		///   FeldWert     TEXT    Feldwert
		///   
		/// Parameter: -
		/// 
		/// Rückgabewert: TRUE - wenn OK,
		///               FALSE - wenn Fehler aufgetreten ist.
		/// </summary>
		//........................................................................
		private bool TabelleUDVFormularWerteErzeugen()
		{
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ------	---------------------------------");
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  START:	- FORMULARWERTE TABELLE ANLEGEN -");

			// Dropping first lets a rerun start from an empty target; CREATE TABLE on an existing
			// name would fail.
			string sql = String.Format("DROP TABLE IF EXISTS [{0}] ", m_TabellenNameWerte);
			if (!SQLAusfuehren(sql))
			{
				return false;
			}

			// SQLite gives the declared type INT32 integer affinity because the name contains INT;
			// the other columns are plain TEXT.
			sql = String.Format(@"
CREATE TABLE [{0}]
(
[Id]  INT32 ,
[TabellenId]  TEXT ,
[ObjektId]  TEXT ,
[FeldName]  TEXT ,
[FeldWert]  TEXT
)", m_TabellenNameWerte);

			if (!SQLAusfuehren(sql))
			{
				return false;
			}

			// The index name is bracket-quoted because it contains parentheses, giving
			// [(UDVFormularWerte_UV)(Id)].
			sql = String.Format("CREATE INDEX [({0})(Id)] ON [{0}] ( [Id] )", m_TabellenNameWerte);

			if (!SQLAusfuehren(sql))
			{
				return false;
			}

			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ENDE: 	- FORMULARWERTE TABELLE ANLEGEN -");
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ------	---------------------------------");

			return true;
		}

		//........................................................................
		private bool TabelleUDVFormularWerteLesen()
		{
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ------	-----------------------");
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  START:	- FORMULARWERTE LESEN -");

			// Clearing keeps rows from an earlier read out of the next insert run.
			if (m_FeldWerte != null)
			{
				m_FeldWerte.Clear();
			}
			else
			{
				m_FeldWerte = new List<FeldWert>();
			}

			// Reads the source table without the _UV suffix. Sorting by TabellenId and then
			// ObjektId makes rows of the same pair get inserted next to each other.
			string sql = String.Format(@"
                    SELECT
                      Id,
                      TabellenId,
                      ObjektId,
                      FeldName,
                      FeldWert
                    FROM
                      UDVFormularWerte w
                    ORDER BY
                      TabellenId,
                      ObjektId");

			// On failure the reader is closed if one exists, and the empty or partial list stays
			// as it is.
			if (!m_SQLiteDB.SQLAbfrage(sql))
			{
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      	  Abfrage fehlgeschlagen! SQL:\r\n\r\n{0}\r\n", sql));
				if (m_SQLiteDB.Reader != null) m_SQLiteDB.Reader.Close();

				return false;
			}

			// With no rows the list stays empty, and TabelleUDVFormularWerteSchreiben then returns
			// true without inserting anything.
			if (m_SQLiteDB.Reader.HasRows)
			{
				while (m_SQLiteDB.Reader.Read())
				{
					// A NULL column comes back as DBNull, whose ToString gives an empty string.
					// Every column except FeldWert is trimmed, so leading and trailing spaces in a
					// value are kept.
					string id = m_SQLiteDB.Reader["Id"].ToString().Trim();
					string tabellenid = m_SQLiteDB.Reader["TabellenId"].ToString().Trim();
					string objektid = m_SQLiteDB.Reader["ObjektId"].ToString().Trim();
					string feldname = m_SQLiteDB.Reader["FeldName"].ToString().Trim();
					string feldwert = m_SQLiteDB.Reader["FeldWert"].ToString();

					// Always true when reached from WerteEntschluesseln, which returns early
					// otherwise. Id is the one column that is never decrypted.
					if (m_fgVerschluesseln)
					{
						tabellenid = Entschluesseln(tabellenid);
						objektid = Entschluesseln(objektid);
						feldname = Entschluesseln(feldname);
						feldwert = Entschluesseln(feldwert);
					}

					FeldWert wert = new FeldWert();

					wert.m_Id = id;
					wert.m_TabellenId = tabellenid;
					wert.m_ObjektId = objektid;
					wert.m_FeldName = feldname;
					wert.m_FeldWert = feldwert;

					m_FeldWerte.Add(wert);
				}
			}

			// The reader is closed after the whole table has been buffered, before any INSERT runs
			// on the same connection.
			if (m_SQLiteDB.Reader != null) m_SQLiteDB.Reader.Close();

			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ENDE: 	- FORMULARWERTE LESEN -");
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ------	-----------------------");

			return true;
		}

		//........................................................................
		private bool TabelleUDVFormularWerteSchreiben()
		{
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ------	---------------------------");
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  START:	- FORMULARWERTE SCHREIBEN -");

			// A null list means no read has happened, which counts as failure. An empty list
			// counts as success and leaves the new table empty.
			if (m_FeldWerte == null)
			{
				return false;
			}

			if (m_FeldWerte.Count < 1)
			{
				return true;
			}

			foreach (FeldWert wert in m_FeldWerte)
			{
				// Text values are quoted, and apostrophes are doubled so that O'Neil is sent as
				// 'O''Neil' and stored unchanged. Id goes in unquoted, so the statement is only
				// valid while Id holds numeric text.
				string sql = String.Format("INSERT INTO [{0}] (Id, TabellenId, ObjektId, FeldName, FeldWert) VALUES({1}, {2}, {3}, {4}, {5})", m_TabellenNameWerte, wert.m_Id, "'" + wert.m_TabellenId.Replace("'", "''") + "'", "'" + wert.m_ObjektId.Replace("'", "''") + "'", "'" + wert.m_FeldName.Replace("'", "''") + "'", "'" + wert.m_FeldWert.Replace("'", "''") + "'");
				// Each INSERT commits in its own transaction. A failing row stops the loop, but
				// rows already inserted stay in the table.
				if (!SQLAusfuehren(sql))
				{
					if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      	  Fehler beim Ausfuehren des SQL:\r\n\r\n{0}\r\n", sql));

					return false;
				}

			}

			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ENDE: 	- FORMULARWERTE SCHREIBEN -");
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ------	---------------------------");

			return true;
		}

		#endregion

		#region Tabelle UDVParameter

		//........................................................................
		private bool TabelleUDVParameterErzeugen()
		{
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ------	-----------------------------");
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  START:	- PARAMETER TABELLE ANLEGEN -");

			// Same drop-then-create order as for the form values table.
			string sql = String.Format("DROP TABLE IF EXISTS [{0}] ", m_TabellenNameParameter);
			if (!SQLAusfuehren(sql))
			{
				return false;
			}

			sql = String.Format(@"
CREATE TABLE [{0}]
(
[ParameterName] TEXT ,
[ParameterWert]  TEXT ,
[ParameterBeschreibung]  TEXT
)", m_TabellenNameParameter);

			if (!SQLAusfuehren(sql))
			{
				return false;
			}

			// The resulting index name is [(UDVParameter_UV)(ParameterName)].
			sql = String.Format("CREATE INDEX [({0})(ParameterName)] ON [{0}] ( [ParameterName] )", m_TabellenNameParameter);

			if (!SQLAusfuehren(sql))
			{
				return false;
			}

			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ENDE: 	- PARAMETER TABELLE ANLEGEN -");
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ------	-----------------------------");

			return true;
		}

		//........................................................................
		private bool TabelleUDVParameterLesen()
		{
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ------	-------------------");
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  START:	- PARAMETER LESEN -");

			if (m_UDVParameter != null)
			{
				m_UDVParameter.Clear();
			}
			else
			{
				m_UDVParameter = new List<UDVParameter>();
			}

			// ORDER BY 1 sorts by the stored ParameterName. When that column holds ciphertext, the
			// resulting order need not be alphabetical in plain text.
			string sql = String.Format(@"
                    SELECT
                      ParameterName,
                      ParameterWert,
                      ParameterBeschreibung
                    FROM
                      UDVParameter p
                    ORDER BY
                      1");

			if (!m_SQLiteDB.SQLAbfrage(sql))
			{
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      	  Abfrage fehlgeschlagen! SQL:\r\n\r\n{0}\r\n", sql));
				if (m_SQLiteDB.Reader != null) m_SQLiteDB.Reader.Close();

				return false;
			}

			// The current flag is saved and the cipher forced on, so parameters are decrypted
			// whatever Verschluesselt found. The flag is restored after the loop.
			bool fgSchonEntschluesselt = m_fgVerschluesseln;
			m_fgVerschluesseln = true;
			if (m_SQLiteDB.Reader.HasRows)
			{
				while (m_SQLiteDB.Reader.Read())
				{
					string parametername = m_SQLiteDB.Reader["ParameterName"].ToString().Trim();
					string parameterwert = m_SQLiteDB.Reader["ParameterWert"].ToString().Trim();
					string parameterbeschreibung = m_SQLiteDB.Reader["ParameterBeschreibung"].ToString().Trim();

					parametername = Entschluesseln(parametername);
					parameterwert = Entschluesseln(parameterwert);
					parameterbeschreibung = Entschluesseln(parameterbeschreibung);

					UDVParameter wert = new UDVParameter();

					wert.m_ParameterName = parametername;
					wert.m_ParameterWert = parameterwert;
					wert.m_ParameterBeschreibung = parameterbeschreibung;

					// The entry whose decrypted name equals this text is left out of the copy, and
					// every other parameter is kept.
					if (parametername != "UDV Apps > Allgemein > Benutzerlogin")
					{
						m_UDVParameter.Add(wert);
					}
				}
			}
			m_fgVerschluesseln = fgSchonEntschluesselt;

			if (m_SQLiteDB.Reader != null) m_SQLiteDB.Reader.Close();

			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ENDE: 	- PARAMETER LESEN -");
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ------	-------------------");

			return true;
		}

		//........................................................................
		private bool TabelleUDVParameterSchreiben()
		{
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ------	-----------------------");
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  START:	- PARAMETER SCHREIBEN -");

			if (m_UDVParameter == null)
			{
				return false;
			}

			if (m_UDVParameter.Count < 1)
			{
				return true;
			}

			foreach (UDVParameter wert in m_UDVParameter)
			{
				// Unlike the form values, apostrophes here are removed rather than doubled, so
				// it's is stored as its.
				string sql = String.Format("INSERT INTO [{0}] (ParameterName, ParameterWert, ParameterBeschreibung) VALUES({1}, {2}, {3})", m_TabellenNameParameter, "'" + wert.m_ParameterName.Replace("'", "") + "'", "'" + wert.m_ParameterWert.Replace("'", "") + "'", "'" + wert.m_ParameterBeschreibung.Replace("'", "") + "'");
				if (!SQLAusfuehren(sql))
				{
					if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      	  Fehler beim Ausfuehren des SQL:\r\n\r\n{0}\r\n", sql));

					return false;
				}

			}

			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ENDE: 	- PARAMETER SCHREIBEN -");
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ------	-----------------------");

			return true;
		}

		#endregion

		#region Tabelle UDVBenutzer

		//........................................................................
		private bool TabelleUDVBenutzerErzeugen()
		{
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ------	----------------------------");
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  START:	- BENUTZER TABELLE ANLEGEN -");

			string sql = String.Format("DROP TABLE IF EXISTS [{0}] ", m_TabellenNameBenutzer);
			if (!SQLAusfuehren(sql))
			{
				return false;
			}

			// The source column BenutzerName keeps that name in the target table as well.
			sql = String.Format(@"
CREATE TABLE [{0}]
( [Id]  INT32 ,
[BenutzerName]  TEXT ,
[Passwort]  TEXT ,
[Textzusatz]  TEXT)
", m_TabellenNameBenutzer);

			if (!SQLAusfuehren(sql))
			{
				return false;
			}

			// The resulting index name is [(UDVBenutzer_UV)(Id)].
			sql = String.Format("CREATE INDEX [({0})(Id)] ON [{0}] ( [Id] )", m_TabellenNameBenutzer);

			if (!SQLAusfuehren(sql))
			{
				return false;
			}

			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ENDE: 	- BENUTZER TABELLE ANLEGEN -");
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ------	----------------------------");

			return true;
		}

		//........................................................................
		private bool TabelleUDVBenutzerLesen()
		{
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ------	------------------");
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  START:	- BENUTZER LESEN -");

			if (m_UDVBenutzer != null)
			{
				m_UDVBenutzer.Clear();
			}
			else
			{
				m_UDVBenutzer = new List<UDVBenutzer>();
			}

			// ORDER BY 1 sorts the rows by the Id column.
			string sql = String.Format(@"
                    SELECT
                      Id,
                      BenutzerName,
                      Passwort,
                      Textzusatz
                    FROM
                      UDVBenutzer b
                    ORDER BY
                      1");

			if (!m_SQLiteDB.SQLAbfrage(sql))
			{
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      	  Abfrage fehlgeschlagen! SQL:\r\n\r\n{0}\r\n", sql));
				if (m_SQLiteDB.Reader != null) m_SQLiteDB.Reader.Close();

				return false;
			}

			if (m_SQLiteDB.Reader.HasRows)
			{
				while (m_SQLiteDB.Reader.Read())
				{
					string id = m_SQLiteDB.Reader["Id"].ToString().Trim();
					string benutzer = m_SQLiteDB.Reader["BenutzerName"].ToString().Trim();
					string passwort = m_SQLiteDB.Reader["Passwort"].ToString().Trim();
					string textzusatz = m_SQLiteDB.Reader["Textzusatz"].ToString().Trim();

					// Unlike the parameter read, this depends on the current flag. For a database
					// detected as unencrypted, non-blank values pass through unchanged and blank
					// ones become an empty string.
					benutzer = Entschluesseln(benutzer);
					passwort = Entschluesseln(passwort);
					textzusatz = Entschluesseln(textzusatz);

					UDVBenutzer wert = new UDVBenutzer();

					wert.m_Id = id;
					wert.m_Benutzer = benutzer;
					wert.m_Passwort = passwort;
					wert.m_Textzusatz = textzusatz;

					m_UDVBenutzer.Add(wert);
				}
			}

			if (m_SQLiteDB.Reader != null) m_SQLiteDB.Reader.Close();

			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ENDE: 	- BENUTZER LESEN -");
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ------	------------------");

			return true;
		}

		//........................................................................
		private bool TabelleUDVBenutzerSchreiben()
		{
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ------	----------------------");
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  START:	- BENUTZER SCHREIBEN -");

			if (m_UDVBenutzer == null)
			{
				return false;
			}

			if (m_UDVBenutzer.Count < 1)
			{
				return true;
			}

			foreach (UDVBenutzer wert in m_UDVBenutzer)
			{
				// Here Id is quoted as well, so an empty Id becomes '' instead of a missing value.
				// Apostrophes are stripped from all four fields.
				string sql = String.Format("INSERT INTO [{0}] (Id, BenutzerName, Passwort, Textzusatz) VALUES({1}, {2}, {3}, {4})", m_TabellenNameBenutzer, "'" + wert.m_Id.Replace("'", "") + "'", "'" + wert.m_Benutzer.Replace("'", "") + "'", "'" + wert.m_Passwort.Replace("'", "") + "'", "'" + wert.m_Textzusatz.Replace("'", "") + "'");
				if (!SQLAusfuehren(sql))
				{
					if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      	  Fehler beim Ausfuehren des SQL:\r\n\r\n{0}\r\n", sql));

					return false;
				}

			}

			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ENDE: 	- BENUTZER SCHREIBEN -");
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ------	----------------------");

			return true;
		}

		#endregion

		//........................................................................
		private bool SQLiteDBVerbindungHerstellen()
		{
			// Ausfuehren closes any earlier connection before this replaces the object.
			m_SQLiteDB = new SYVELIO.DBSQLite();

			// FailIfMissing=true makes a missing file an error instead of creating a new empty
			// database at that path.
			string connString = String.Format("Data Source={0};FailIfMissing=true;Read Only=False",
														m_SQLiteDBPfad);
			if (!String.IsNullOrWhiteSpace(m_Password))
			{
				connString = String.Format("Data Source={0};FailIfMissing=true;Read Only=True;Password={1};",
														m_SQLiteDBPfad, m_Password);
			}

			if (!m_SQLiteDB.Verbinden(connString))
			{
				// Every occurrence of the password text in the string is replaced, so Password=abc
				// is logged as Password=****.
				string logConnString = String.IsNullOrEmpty(m_Password) ? connString : connString.Replace(m_Password, "****");
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("        	  Verbindungsstring: {0}", logConnString));
				return false;
			}
			return true;
		}

		//........................................................................
		private bool SQLAusfuehren(string sql)
		{
			// Each statement runs in its own transaction, which is rolled back if the statement
			// fails and committed otherwise.
			m_SQLiteDB.TransaktionBeginnen();

			if (!m_SQLiteDB.SQLAktion(sql))
			{
				m_SQLiteDB.TransaktionAbbrechen();

				return false;
			}

			m_SQLiteDB.TransaktionBeenden();

			return true;
		}

		//........................................................................
		public bool Ausfuehren()
		{
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ------	---------------------");
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  START:	- DB ENTSCHLUESSELN -");

			// Closes a connection left open by an earlier call before a new one is made.
			if (m_SQLiteDB != null)
				m_SQLiteDB.Schliessen();

			if (SQLiteDBVerbindungHerstellen())
			{
				// Test ob DB schon verschlüsselt ist...
				m_fgVerschluesseln = Verschluesselt();
				if (m_fgVerschluesseln)
				{
					if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "        	  Datenbank ist verschlüsselt.");
				}
				else
				{
					if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "        	  Datenbank ist nicht verschlüsselt.");
				}

				// The three steps run one after another and do not depend on each other's success.
				// A failure is logged and recorded, and the next step still runs.
				if (!WerteEntschluesseln())
				{
					m_fgFehlerAufgetreten = true;
					if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      	  Beim Entschluesseln der Werte Tabelle ist ein Fehler aufgetreten!");
				}
				if (!ParameterEntschluesseln())
				{
					m_fgFehlerAufgetreten = true;
					if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      	  Beim Entschluesseln der Parameter Tabelle ist ein Fehler aufgetreten!");
				}
				if (!BenutzerEntschluesseln())
				{
					m_fgFehlerAufgetreten = true;
					if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      	  Beim Entschluesseln der Benutzer Tabelle ist ein Fehler aufgetreten!");
				}
			}
			else
			{
				m_fgFehlerAufgetreten = true;
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      	  Verbindung zur Quelldatenbank fehlgeschlagen!");
			}

			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ENDE: 	- DB ENTSCHLUESSELN -");
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ------	---------------------");
			// The log is closed at the end of every run, whether it succeeded or failed.
			if (m_Log != null) m_Log.Schliessen();

			// The result also reflects an error set inside Verschluesselt, even though the run
			// itself went on.
			if (m_fgFehlerAufgetreten)
				return false;
			else
				return true;
		}

		//........................................................................
		private bool WerteEntschluesseln()
		{
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ------	--------------------------------");
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  START:	- FORMULARWERTE ENTSCHLUESSELN -");

			// For an unencrypted database the form values step does nothing, so no
			// UDVFormularWerte_UV table is created. The parameter and user steps still run.
			if (!m_fgVerschluesseln)
			{
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "        	  Tabelle FormularWerte ist schon entschlüsselt.");

				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ENDE: 	- FORMULARWERTE ENTSCHLUESSELN -");
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ------	--------------------------------");

				return true;
			}

			// The order is create, then read, then write. The target is dropped and recreated
			// before the source is read, which works because source and target are different
			// tables.
			if (!TabelleUDVFormularWerteErzeugen())
			{
				m_fgFehlerAufgetreten = true;
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      	  Tabelle FormularWerte erzeugen fehlgeschlagen!");

				return false;
			}

			if (!TabelleUDVFormularWerteLesen())
			{
				m_fgFehlerAufgetreten = true;
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      	  Tabelle FormularWerte lesen fehlgeschlagen!");

				return false;
			}

			if (!TabelleUDVFormularWerteSchreiben())
			{
				m_fgFehlerAufgetreten = true;
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      	  Tabelle FormularWerte schreiben fehlgeschlagen!");

				return false;
			}

			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ENDE: 	- FORMULARWERTE ENTSCHLUESSELN -");
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ------	--------------------------------");

			return true;
		}

		//........................................................................
		private bool ParameterEntschluesseln()
		{
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ------	----------------------------");
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  START:	- PARAMETER ENTSCHLUESSELN -");

			// Runs whatever encryption state was detected, since the parameter read forces
			// decryption.
			if (!TabelleUDVParameterErzeugen())
			{
				m_fgFehlerAufgetreten = true;
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      	  Tabelle UDVParameter erzeugen fehlgeschlagen!");

				return false;
			}

			if (!TabelleUDVParameterLesen())
			{
				m_fgFehlerAufgetreten = true;
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      	  Tabelle UDVParameter lesen fehlgeschlagen!");

				return false;
			}

			if (!TabelleUDVParameterSchreiben())
			{
				m_fgFehlerAufgetreten = true;
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      	  Tabelle UDVParameter schreiben fehlgeschlagen!");

				return false;
			}

			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ENDE: 	- PARAMETER ENTSCHLUESSELN -");
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ------	----------------------------");

			return true;
		}

		//........................................................................
		private bool BenutzerEntschluesseln()
		{
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ------	---------------------------");
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  START:	- BENUTZER ENTSCHLUESSELN -");

			// Always recreates and fills the user table. Whether values are decrypted depends on
			// the detected flag.
			if (!TabelleUDVBenutzerErzeugen())
			{
				m_fgFehlerAufgetreten = true;
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      	  Tabelle UDVBenutzer erzeugen fehlgeschlagen!");

				return false;
			}

			if (!TabelleUDVBenutzerLesen())
			{
				m_fgFehlerAufgetreten = true;
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      	  Tabelle UDVBenutzer lesen fehlgeschlagen!");

				return false;
			}

			if (!TabelleUDVBenutzerSchreiben())
			{
				m_fgFehlerAufgetreten = true;
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      	  Tabelle UDVBenutzer schreiben fehlgeschlagen!");

				return false;
			}

			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ENDE: 	- BENUTZER ENTSCHLUESSELN -");
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.DebugEbene1, "  ------	---------------------------");

			return true;
		}

		//........................................................................
		private bool Verschluesselt()
		{
			// Defaults to true, so a failed query or a missing parameter row counts as an
			// encrypted database.
			bool fgVerschluesselt = true;

			// The parameter name is encrypted with m_fgVerschluesseln set to true, so the lookup
			// matches the stored ciphertext of the name. The flag is set here because Ausfuehren
			// overwrites it after this call.
			m_fgVerschluesseln = true;
			// The lookup only matches if encrypting this name gives exactly the text stored in the
			// ParameterName column.
			string ausdruck = Verschluesseln("UDV Apps > Allgemein > DB verschlüsseln");
			string sql = String.Format(@"
                    SELECT
                      ParameterWert
                    FROM
                      UDVParameter
                    WHERE
                      ParameterName = '{0}'", ausdruck);
			if (!m_SQLiteDB.SQLAbfrage(sql))
			{
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("      	  Abfrage fehlgeschlagen! SQL:\r\n\r\n{0}\r\n", sql));
				if (m_SQLiteDB.Reader != null) m_SQLiteDB.Reader.Close();
				// A failed query marks the run as failed, but the method still returns true and
				// processing continues.
				m_fgFehlerAufgetreten = true;

				return fgVerschluesselt;
			}

			// If no row matches the encrypted name, the result stays true.
			if (!m_SQLiteDB.Reader.HasRows)
				return fgVerschluesselt;

			if (m_SQLiteDB.Reader.Read())
			{
				// The cipher is still on at this point, so the value is decrypted. Only a result
				// of exactly "0" marks the database as unencrypted, while "1", an empty value or
				// anything else keeps it marked as encrypted.
				string wert = Entschluesseln(m_SQLiteDB.Reader["ParameterWert"].ToString().Trim());
				if (wert == "0")
				{
					fgVerschluesselt = false;
				}
			}
			m_SQLiteDB.Reader.Close();

			return fgVerschluesselt;
		}

		//........................................................................
		private string Verschluesseln(string s)
		{
			// Blank input, including null, becomes an empty string before the optional encryption.
			if (String.IsNullOrWhiteSpace(s))
			{
				s = "";
			}

			if (m_fgVerschluesseln)
			{
				s = StringCipher.Encrypt(s);
			}

			return s;
		}

		//........................................................................
		private string Entschluesseln(string s)
		{
			// Blank input never reaches Decrypt and always returns an empty string. Non-blank
			// input is returned unchanged while the flag is false.
			if (String.IsNullOrWhiteSpace(s))
			{
				s = "";
			}
			else
			{
				if (m_fgVerschluesseln)
				{
					s = StringCipher.Decrypt(s);
				}
			}

			return s;
		}

	}
}
