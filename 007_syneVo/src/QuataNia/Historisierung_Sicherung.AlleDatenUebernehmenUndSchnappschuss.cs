/*
 * Moves data between the live database (m_FormHaupt.m_DB) and the history database (m_DBHist) in
 * three ways: it writes stored field values back into a live record, restores an archived record
 * together with optional related structure records, and records a snapshot of selected grid rows.
 * Each path builds its SQL strings, runs them inside paired transactions on both databases, rolls
 * both back at the first failed statement and commits both at the end. The main form's
 * m_SchluesselFeldWertHist holds the record id while history SQL and its special functions run.
 * Restoration sets m_IdTransaktionHist and m_NrTransaktionHist for its run. Snapshot either
 * borrows connections and metadata from the main form or, when given a parameter path, opens its
 * own and closes them afterwards.
 */
using syneVo;
using SYVELIO;
using System;
using System.Collections;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using cvUDV.Controls;
using Oracle.ManagedDataAccess.Client;
using Oracle.ManagedDataAccess.Types;
using System.Collections.Generic;
using Microsoft.VisualBasic.FileIO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace QuataNia
{
	public partial class Historisierung_Sicherung
	{
		/// <summary>
		/// Writes stored values back into the live record of d and logs each write as an
		/// "Aktualisierung" entry in the history database. Returns false at the first failure and
		/// shows a message; the entries of a selection hierarchy are rolled back together.
		/// </summary>
		private bool AlleDatenWertUebernehmen(FormHaupt.DatensatzHist d)
		{
			// There are three cases. A selection hierarchy writes every entry of
			// m_HierarchieEintraege. A reference hierarchy and the plain case both write the
			// single field d.m_Feld with d.m_Schluessel as its value, and those two branches run
			// the same steps.
			if (d.m_fgAuswahlHierarchie || d.m_fgReferenzHierarchie)
			{
				if (d.m_fgAuswahlHierarchie)
				{
					// All hierarchy entries share one transaction pair, so a failure at entry k
					// rolls back entries 0..k-1 in both databases as well.
					m_FormHaupt.m_DB.TransaktionBeginnen();
					m_DBHist.TransaktionBeginnen();
					// Each entry brings its own field name and value, but all entries target the
					// same record d.m_DatensatzId. An empty list skips the loop, so both
					// transactions commit with no writes and the method returns true.
					for (int i = 0; i < d.m_HierarchieEintraege.Count; i++)
					{
						var w = d.m_HierarchieEintraege[i];

						string sFeldName = w.m_FeldName;
						string sWert = w.m_FeldWert;

						// Hashtable lookup by field name; a name missing from the map yields null,
						// and the cast or the later fi.FeldName access then throws instead of
						// returning false.
						FeldInfo fi = (FeldInfo)m_FormHaupt.m_MapFeldInfo[sFeldName];

						// Shows the field name for each entry as it is processed.
						MeldungsFenster.Zeigen(sFeldName);

						// Both statements are built before either runs. The history statement
						// records the change kind "Aktualisierung" and the source "manuell (per
						// Sonderfunktion)" together with the value being written.
						string s = GibUpdateSQL( fi, sWert, d.m_DatensatzId );
						string sHist = m_FormHaupt.GibHistorisierungsSQL( d.m_Datenquelle, d.m_Tabelle, d.m_UDVTabId,
							fi.FeldName, fi.FeldAlias, sWert, fi.FeldTyp, d.m_DatensatzId, d.m_Bezeichner, "Aktualisierung", "manuell (per Sonderfunktion)" );

						if (string.IsNullOrWhiteSpace( s )) {
							m_FormHaupt.m_DB.TransaktionAbbrechen();
							m_DBHist.TransaktionAbbrechen();
							MeldungsFenster.Zeigen( string.Format( "Fehler beim Erstellen des Update SQLs!" ) );
							return false;
						}

						// The record id is published on the main form while the statements and the
						// post-history special functions run. It is cleared after the entry
						// completes or when the history statement fails.
						m_FormHaupt.m_SchluesselFeldWertHist = d.m_DatensatzId;
						if (string.IsNullOrWhiteSpace( s ))
						{
							m_FormHaupt.m_DB.TransaktionAbbrechen();
							m_DBHist.TransaktionAbbrechen();
							MeldungsFenster.Zeigen( string.Format( "Fehler beim Erstellen des Historisierungs SQLs!" ) );
							return false;
						}

						// The live update runs first and the history insert second. Both
						// transactions are still open, so a failing history insert also undoes the
						// live update.
						if (!m_FormHaupt.m_DB.SQLAktion( s ))
						{
							m_FormHaupt.m_DB.TransaktionAbbrechen();
							m_DBHist.TransaktionAbbrechen();
							MeldungsFenster.Zeigen( string.Format( "Fehler beim Ausführen des Update SQLs!" ) );
							return false;
						}

						if (!m_DBHist.SQLAktion( sHist ))
						{
							m_FormHaupt.m_SchluesselFeldWertHist = "";
							m_FormHaupt.m_DB.TransaktionAbbrechen();
							m_DBHist.TransaktionAbbrechen();
							MeldungsFenster.Zeigen( string.Format( "Fehler beim Ausführen des Historisierungs SQLs!" ) );
							return false;
						}

						// Table-level special functions run after each successful history write,
						// once per hierarchy entry, while both transactions are still open.
						if (!string.IsNullOrWhiteSpace( m_FormHaupt.m_TabellenInfo.SonderfunktionenNachHistorisierung ))
						{
							m_FormHaupt.SonderfunktionenAusfuehren( m_FormHaupt.m_TabellenInfo.SonderfunktionenNachHistorisierung );
						}

						m_FormHaupt.m_SchluesselFeldWertHist = "";
					}
					// Commits only after every entry has succeeded, the main database first, then
					// the history database.
					m_FormHaupt.m_DB.TransaktionBeenden();
					m_DBHist.TransaktionBeenden();
				}
				else if (d.m_fgReferenzHierarchie)
				{
					string sFeldName = d.m_Feld;
					string sWert = d.m_Schluessel;

					FeldInfo fi = (FeldInfo)m_FormHaupt.m_MapFeldInfo[sFeldName];

					string s = GibUpdateSQL( fi, sWert, d.m_DatensatzId );
					string sHist = m_FormHaupt.GibHistorisierungsSQL( d.m_Datenquelle, d.m_Tabelle, d.m_UDVTabId,
						fi.FeldName, fi.FeldAlias, sWert, fi.FeldTyp, d.m_DatensatzId, d.m_Bezeichner, "Aktualisierung", "manuell (per Sonderfunktion)" );

					if (string.IsNullOrWhiteSpace( s ))
					{
						MeldungsFenster.Zeigen( string.Format( "Fehler beim Erstellen des Update SQLs!" ) );
						return false;
					}

					m_FormHaupt.m_SchluesselFeldWertHist = d.m_DatensatzId;
					if (string.IsNullOrWhiteSpace( s ))
					{
						MeldungsFenster.Zeigen( string.Format( "Fehler beim Erstellen des Historisierungs SQLs!" ) );
						return false;
					}

					// Here the transactions open only after both SQL strings exist, so an empty
					// update SQL returns without touching either database.
					m_FormHaupt.m_DB.TransaktionBeginnen();
					m_DBHist.TransaktionBeginnen();

					if (!m_FormHaupt.m_DB.SQLAktion( s ))
					{
						m_FormHaupt.m_DB.TransaktionAbbrechen();
						m_DBHist.TransaktionAbbrechen();
						MeldungsFenster.Zeigen( string.Format( "Fehler beim Ausführen des Update SQLs!" ) );
						return false;
					}

					if (!m_DBHist.SQLAktion( sHist ))
					{
						m_FormHaupt.m_SchluesselFeldWertHist = "";
						m_FormHaupt.m_DB.TransaktionAbbrechen();
						m_DBHist.TransaktionAbbrechen();
						MeldungsFenster.Zeigen( string.Format( "Fehler beim Ausführen des Historisierungs SQLs!" ) );
						return false;
					}

					if (!string.IsNullOrWhiteSpace( m_FormHaupt.m_TabellenInfo.SonderfunktionenNachHistorisierung ))
					{
						m_FormHaupt.SonderfunktionenAusfuehren( m_FormHaupt.m_TabellenInfo.SonderfunktionenNachHistorisierung );
					}

					m_FormHaupt.m_SchluesselFeldWertHist = "";
					m_FormHaupt.m_DB.TransaktionBeenden();
					m_DBHist.TransaktionBeenden();
				}
			}
			else
			{
				// The plain case runs the same steps as the reference-hierarchy branch above.
				string sFeldName = d.m_Feld;
				string sWert = d.m_Schluessel;

				FeldInfo fi = (FeldInfo)m_FormHaupt.m_MapFeldInfo[sFeldName];

				string s = GibUpdateSQL( fi, sWert, d.m_DatensatzId );
				string sHist = m_FormHaupt.GibHistorisierungsSQL( d.m_Datenquelle, d.m_Tabelle, d.m_UDVTabId,
					fi.FeldName, fi.FeldAlias, sWert, fi.FeldTyp, d.m_DatensatzId, d.m_Bezeichner, "Aktualisierung", "manuell (per Sonderfunktion)" );

				if (string.IsNullOrWhiteSpace( s ))
				{
					MeldungsFenster.Zeigen( string.Format( "Fehler beim Erstellen des Update SQLs!" ) );
					return false;
				}

				m_FormHaupt.m_SchluesselFeldWertHist = d.m_DatensatzId;
				if (string.IsNullOrWhiteSpace( s ))
				{
					MeldungsFenster.Zeigen( string.Format( "Fehler beim Erstellen des Historisierungs SQLs!" ) );
					return false;
				}

				m_FormHaupt.m_DB.TransaktionBeginnen();
				m_DBHist.TransaktionBeginnen();

				if (!m_FormHaupt.m_DB.SQLAktion( s ))
				{
					m_FormHaupt.m_DB.TransaktionAbbrechen();
					m_DBHist.TransaktionAbbrechen();
					MeldungsFenster.Zeigen( string.Format( "Fehler beim Ausführen des Update SQLs!" ) );
					return false;
				}

				if (!m_DBHist.SQLAktion( sHist ))
				{
					m_FormHaupt.m_SchluesselFeldWertHist = "";
					m_FormHaupt.m_DB.TransaktionAbbrechen();
					m_DBHist.TransaktionAbbrechen();

					MeldungsFenster.Zeigen( string.Format( "Fehler beim Ausführen des Historisierungs SQLs!" ) );
					return false;
				}

				if (!string.IsNullOrWhiteSpace( m_FormHaupt.m_TabellenInfo.SonderfunktionenNachHistorisierung ))
				{
					m_FormHaupt.SonderfunktionenAusfuehren( m_FormHaupt.m_TabellenInfo.SonderfunktionenNachHistorisierung );
				}

				m_FormHaupt.m_SchluesselFeldWertHist = "";
				m_FormHaupt.m_DB.TransaktionBeenden();
				m_DBHist.TransaktionBeenden();
			}

			return true;
		}   // AlleDatenWertUebernehmen

		private bool AlleDatenDatensatzWiederherstellen(FormHaupt.DatensatzHist d)
		{
			// A fresh GUID in its default format, uppercased with hyphens removed, gives 32 hex
			// characters that identify this restore run.
			m_FormHaupt.m_IdTransaktionHist = Guid.NewGuid().ToString().ToUpper().Replace( "{", "" ).Replace( "}", "" ).Replace( "-", "" );

			// The wait cursor stays up for the whole block and is disposed on every return inside
			// it.
			using (WarteMausZeiger z = new WarteMausZeiger( m_FormHaupt ))
			{
				// Neue Transaktion beginnen!
				m_FormHaupt.m_NrTransaktionHist++;

				// The five lists collect per-statement-kind SQL for related structure records.
				// They are later executed grouped by kind, not record by record.
				List<string> WiederherstellungsSQLs = new List<string>();
				List<string> VerschiebungsSQLs = new List<string>();
				List<string> HistSQLs = new List<string>();
				List<string> UpdateSQLs = new List<string>();
				List<string> LoeschSQLs = new List<string>();

				string sSchluessel = d.m_DatensatzId;
				string sBezeichner = d.m_Bezeichner;

				// Die Informationen zur Datenquellen.
				TabellenInfo ti = new TabellenInfo();
				// The table metadata supplies the key field passed to GibHistSQL below.
				if (!m_FormHaupt.TabellenInfoLesen( d.m_UDVTabId, ref ti ))
					return false;

				// Called before every GibWiederherstellungsSQL, which is given only the table
				// name. The same pairing is repeated for each related record below.
				if (!HoleAktuelleDaten( sSchluessel, d.m_Datenquelle, d.m_Tabelle, d.m_UDVTabId ))
					return false;

				// Der SQL für die Wiederherstellung der Datensätze!
				string s = GibWiederherstellungsSQL( d.m_Tabelle );

				// All five statements for the main record must be non-empty. Any empty one returns
				// false before a transaction is opened.
				if (string.IsNullOrWhiteSpace( s ))
					return false;

				// Der SQL für die Archivierung der 
				string sVersch = GibVerschiebungsSQL( sSchluessel, d.m_Datenquelle, d.m_Tabelle );

				if (string.IsNullOrWhiteSpace( sVersch ))
					return false;

				string sHist = GibHistSQL( sSchluessel, sBezeichner, d.m_Datenquelle, d.m_UDVTabId, ti.SchluesselFeld );

				if (string.IsNullOrWhiteSpace( sHist ))
					return false;

				string sUpdat = GibUpdateSQL( sSchluessel, d.m_Datenquelle, d.m_Tabelle );

				if (string.IsNullOrWhiteSpace( sUpdat ))
					return false;

				string sLoesch = GibLoeschSQL( sSchluessel, d.m_Datenquelle, d.m_Tabelle );

				if (string.IsNullOrWhiteSpace( sLoesch ))
					return false;

				// Alle Strukturdaten!
				List<string> ares = new List<string>();
				// Turns the data source name into an SQL string literal for the history DBMS;
				// subSQL is replaced through ref.
				string subSQL = d.m_Datenquelle;
				if (!m_FormHaupt.GibSQLFeldwert( ref subSQL, m_DBMSHist, "String" ))
					return false;
				// Lists the distinct table ids present in the archive table for the same data
				// source, ascending. Backticks are the default identifier quotes.
				string sqlArch = string.Format( @"
SELECT DISTINCT
  `ID_UDV_TABELLE`
FROM
  {0}
WHERE
  `DATENQUELLE` = {1}
ORDER BY
  1", m_FormHaupt.m_TabellenInfo.Tabelle_Archivierung, subSQL );

				// Anpassung des SQLs auf die Datenbank!
				if (m_DBMSHist == DBMS.MSAccess)
				{
					// MS Access, Postgres and SQLite all get double-quoted identifiers; any other
					// DBMS keeps the backticks.
					sqlArch = sqlArch.Replace( "`", "\"" );
				}
				else if (m_DBMSHist == DBMS.Postgres || m_DBMSHist == DBMS.SQLite)
				{
					sqlArch = sqlArch.Replace( "`", "\"" );
				}

				// The reader is closed on each exit from this query so the history connection can
				// run the later statements.
				if (!m_DBHist.SQLAbfrage( sqlArch ))
				{
					if (m_DBHist.Reader != null && !m_DBHist.Reader.IsClosed)
						m_DBHist.Reader.Close();

					return false;
				}

				// An archive with no rows for this data source aborts the whole restore, including
				// the main record.
				if (!m_DBHist.Reader.HasRows)
				{
					if (m_DBHist.Reader != null && !m_DBHist.Reader.IsClosed)
						m_DBHist.Reader.Close();

					return false;
				}


				while (m_DBHist.Reader.Read())
				{
					string s1 = m_DBHist.Reader[0].ToString().Trim();

					// The record's own table is left out, so ares holds only the other table ids.
					if (s1 != d.m_UDVTabId)
					{
						ares.Add( s1 );
					}
				}

				if (m_DBHist.Reader != null && !m_DBHist.Reader.IsClosed)
					m_DBHist.Reader.Close();

				List<ArchivStrukturdaten> lStrukt = new List<ArchivStrukturdaten>();

				foreach (string s1 in ares)
				{
					if (s1 == d.m_UDVTabId)
						continue;

					// Each other table id is passed with the whole list ares.
					// HoleStrukturdatenArchiv appends to lStrukt through ref, and a false result
					// aborts before any transaction.
					if (!HoleStrukturdatenArchiv( sSchluessel, s1, d.m_UDVTabId, ares, ref lStrukt ))
					{
						return false;
					}
				}

				// For each related record, the same five statements are built in the same order as
				// for the main record. An empty one aborts before any transaction opens.
				foreach (ArchivStrukturdaten ast in lStrukt)
				{
					if (!HoleAktuelleDaten( ast.m_Id, ast.m_Datenquelle, ast.m_DBTabelle, ast.m_UDVTabelle ))
					{
						return false;
					}

					// Der SQL für die Wiederherstellung der Datensätze!
					string s1 = GibWiederherstellungsSQL( ast.m_DBTabelle );

					if (string.IsNullOrWhiteSpace( s1 ))
					{
						return false;
					}

					WiederherstellungsSQLs.Add( s1 );

					// Der SQL für die Archivierung der 
					string sVers1 = GibVerschiebungsSQL( ast.m_Id, ast.m_Datenquelle, ast.m_DBTabelle );

					if (string.IsNullOrWhiteSpace( sVers1 ))
					{
						return false;
					}

					VerschiebungsSQLs.Add( sVers1 );

					string sHist1 = GibHistSQL( ast.m_Id, ast.m_Bezeichner, ast.m_Datenquelle, ast.m_UDVTabelle, ast.m_SchluesselFeld );

					if (string.IsNullOrWhiteSpace( sHist1 ))
					{
						return false;
					}

					HistSQLs.Add( sHist1 );


					string sUpdat1 = GibUpdateSQL( ast.m_Id, ast.m_Datenquelle, ast.m_DBTabelle );

					if (string.IsNullOrWhiteSpace( sUpdat1 ))
					{
						return false;
					}

					UpdateSQLs.Add( sUpdat1 );

					string sLoesch1 = GibLoeschSQL( ast.m_Id, ast.m_Datenquelle, ast.m_DBTabelle );

					if (string.IsNullOrWhiteSpace( sLoesch1 ))
					{
						return false;
					}

					LoeschSQLs.Add( sLoesch1 );
				}

				//und dann diese SQLs ausführen
				m_FormHaupt.m_DB.TransaktionBeginnen();
				m_DBHist.TransaktionBeginnen();

				if (m_fgDebug && m_Log != null)
					m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Information, string.Format( "        \t  WiederherstellungsSQL: {0}", s ) );

				// Only the restore statements go to the live database; every other statement in
				// this method runs on m_DBHist.
				if (!m_FormHaupt.m_DB.SQLAktion( s ))
				{
					m_FormHaupt.m_DB.TransaktionAbbrechen();
					m_DBHist.TransaktionAbbrechen();
					return false;
				}

				if (m_fgDebug && m_Log != null)
					m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Information, string.Format( "        \t  VerschiebungsSQL: {0}", sVersch ) );

				if (!m_DBHist.SQLAktion( sVersch ))
				{
					m_FormHaupt.m_DB.TransaktionAbbrechen();
					m_DBHist.TransaktionAbbrechen();
					return false;
				}

				if (m_fgDebug && m_Log != null)
					m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Information, string.Format( "        \t  HistSQL: {0}", sHist ) );

				if (!m_DBHist.SQLAktion( sHist ))
				{
					m_FormHaupt.m_DB.TransaktionAbbrechen();
					m_DBHist.TransaktionAbbrechen();
					return false;
				}

				if (m_fgDebug && m_Log != null)
					m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Information, string.Format( "        \t  UpdateSQL: {0}", sUpdat ) );

				if (!m_DBHist.SQLAktion( sUpdat ))
				{
					m_FormHaupt.m_DB.TransaktionAbbrechen();
					m_DBHist.TransaktionAbbrechen();
					return false;
				}

				if (m_fgDebug && m_Log != null)
					m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Information, string.Format( "        \t  LoeschSQL: {0}", sLoesch ) );

				if (!m_DBHist.SQLAktion( sLoesch ))
				{
					m_FormHaupt.m_DB.TransaktionAbbrechen();
					m_DBHist.TransaktionAbbrechen();
					return false;
				}

				// Wenn die Liste nicht leer ist!
				if (lStrukt.Count > 0)
				{
					// The user is asked only when related records exist, and the main record's
					// statements have already run inside the open transactions. Yes runs the
					// related statements kind by kind: all restores, then all moves, histories,
					// updates and deletes.
					DialogResult dlgRes = MessageBox.Show( string.Format( "Soll die gesamet Struktur wiederhergestellt werden?" ),
					(!string.IsNullOrWhiteSpace( sBezeichner ) ? sBezeichner : "Datensatz") + " wiederherstellen",
					MessageBoxButtons.YesNoCancel,
					MessageBoxIcon.Question,
					MessageBoxDefaultButton.Button1 );

					// With two related records A and B, the order is restore A, restore B, move A,
					// move B, and so on. A failure anywhere rolls back the main record as well.
					if (dlgRes == DialogResult.Yes)
					{
						// Dann bei JA jetzt alle Aktionen durchführen!
						foreach (string s1 in WiederherstellungsSQLs)
						{
							if (m_fgDebug && m_Log != null)
								m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Information, string.Format( "        \t  WiederherstellungsSQL: {0}", s1 ) );

							if (!m_FormHaupt.m_DB.SQLAktion( s1 ))
							{
								m_FormHaupt.m_DB.TransaktionAbbrechen();
								m_DBHist.TransaktionAbbrechen();
								return false;
							}
						}

						foreach (string s1 in VerschiebungsSQLs)
						{
							if (m_fgDebug && m_Log != null)
								m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Information, string.Format( "        \t  VerschiebungsSQL: {0}", s1 ) );

							if (!m_DBHist.SQLAktion( s1 ))
							{
								m_FormHaupt.m_DB.TransaktionAbbrechen();
								m_DBHist.TransaktionAbbrechen();
								return false;
							}
						}

						foreach (string s1 in HistSQLs)
						{
							if (m_fgDebug && m_Log != null)
								m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Information, string.Format( "        \t  HistSQL: {0}", s1 ) );

							if (!m_DBHist.SQLAktion( s1 ))
							{
								m_FormHaupt.m_DB.TransaktionAbbrechen();
								m_DBHist.TransaktionAbbrechen();
								return false;
							}
						}

						foreach (string s1 in UpdateSQLs)
						{
							if (m_fgDebug && m_Log != null)
								m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Information, string.Format( "        \t  UpdateSQL: {0}", s1 ) );

							if (!m_DBHist.SQLAktion( s1 ))
							{
								m_FormHaupt.m_DB.TransaktionAbbrechen();
								m_DBHist.TransaktionAbbrechen();
								return false;
							}
						}

						foreach (string s1 in LoeschSQLs)
						{
							if (m_fgDebug && m_Log != null)
								m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Information, string.Format( "        \t  LoeschSQL: {0}", s1 ) );

							if (!m_DBHist.SQLAktion( s1 ))
							{
								m_FormHaupt.m_DB.TransaktionAbbrechen();
								m_DBHist.TransaktionAbbrechen();
								return false;
							}
						}
					}
					else if (dlgRes == DialogResult.Cancel)
					{
						// Cancel rolls back the main record too, and nothing is restored.
						m_FormHaupt.m_DB.TransaktionAbbrechen();
						m_DBHist.TransaktionAbbrechen();
						return false;
					}
				}

				// Reached on Yes, on No, or with no related records. With No, only the main
				// record's statements are committed.
				m_FormHaupt.m_DB.TransaktionBeenden();
				m_DBHist.TransaktionBeenden();
			}

			// The run id and counter are cleared only on this success path.
			m_FormHaupt.m_IdTransaktionHist = "";
			m_FormHaupt.m_NrTransaktionHist = 0;

			return true;
		}
		//------------------------------------------------------------------------------
		/// <summary>
		///  Erstellt einen Schnappschuss aller gefundenen Datensätze der Objektart UDVTabId
		/// </summary>
		/// <param name="UDVTabId">Objektart Id</param>
		/// <param name="Werte">Liste der Werte, die Datensätze identifizieren.</param>
		/// <param name="Art">Woran identifiziert man die Datnesätze: Schlüssel / Bezeichner / ENum</param>
		/// <param name="MDBParaPfad">Pfad zur Parameter-MDB; gefüllt beim Aufruf von außerhalb</param>
		/// <returns>true wenn erfolgreich</returns>
		private bool Schnappschuss( string UDVTabId, List<string> Werte, WertArt Art, string MDBParaPfad )
		{
			// A non-empty parameter path means an outside caller. This method then builds its own
			// metadata, connections and grid instead of borrowing them from the main form.
			bool fgAufrufVonAussen = false;

			// Ist die MDBDatei gefüllt, dann kommt der Aufruf der Sonderfunktion von außerhalb!
			if (!string.IsNullOrWhiteSpace( MDBParaPfad ))
				fgAufrufVonAussen = true;

			// Die SF-DB erstellen!
			if (fgAufrufVonAussen) {
				// Fresh table info and a field map whose keys match case-insensitively under the
				// current culture. The history DBMS is set to Oracle before the history source is
				// connected.
				m_TI = new TabellenInfo();
				m_MapFeldInfo = new System.Collections.Hashtable( StringComparer.CurrentCultureIgnoreCase );
				m_MDBParaPfad = MDBParaPfad;
				m_DBMSHist = DBMS.Oracle;
				m_DBHist = new DBFactory();

				// Parameter-DB
				if (!ParaDBVerbinden()) {
					if (m_Log != null)
						m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Fehler, string.Format( "Verbindung zur cvUDV MDB fehlgeschlagen!" ) );

					if (m_Log != null)
						m_Log.Schliessen();

					VerbindungenSchliessen();
					return false;
				}

				// Alle Infos holen
				TabellenInfoLesen( UDVTabId, ref m_TI );

				// Datenquelle verbinden
				if (!DatenQuelleVerbinden( m_TI.DatenQuelle )) {
					// Each setup failure logs the error, closes the log, closes the connections
					// opened so far and returns false.
					if (m_Log != null)
						m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Fehler, string.Format( "Verbinden mit Datenquelle '{0}' fehlgeschlagen!", m_TI.DatenQuelle ) );

					if (m_Log != null)
						m_Log.Schliessen();

					VerbindungenSchliessen();
					return false;
				}

				// Historisierungs-Datenquelle verbinden
				if (!DatenQuelleHistVerbinden( m_TI.Datenquelle_Historisierung )) {
					if (m_Log != null)
						m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Fehler, string.Format( "Verbinden mit Datenquelle '{0}' fehlgeschlagen!", m_TI.Datenquelle_Historisierung ) );

					if (m_Log != null)
						m_Log.Schliessen();

					VerbindungenSchliessen();
					return false;
				}

				// Das Datagrid füllen
				m_Form = new Form();
				m_Grid = new DataGridView();
				m_Grid.AllowUserToAddRows = false;
				m_Grid.AllowUserToDeleteRows = false;
				m_Form.Controls.Add( m_Grid );

				// Das Feld ermitteln, das die Daten identifiziert!
				FeldInfo fiSchl = new FeldInfo();
				if (Art == WertArt.Schluessel)
					fiSchl = (FeldInfo)m_MapFeldInfo[m_TI.SchluesselFeld];
				else if (Art == WertArt.Bezeichner)
					fiSchl = (FeldInfo)m_MapFeldInfo[m_TI.BezeichnerFeld];
				else if (Art == WertArt.ENum)
					fiSchl = (FeldInfo)m_MapFeldInfo[m_TI.DALSAREX_ENumFeld];

				if (!DataGridFuellen( Werte, Art ))
				{
					if (m_Log != null)
						m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Fehler, string.Format( "Beim Laden des Datagrid ist ein Fehler aufgetreten!" ) );

					if (m_Log != null)
						m_Log.Schliessen();

					VerbindungenSchliessen();
					return false;
				}

				// Markiere die Zeilen mit den identifizieren Feldern
				foreach (DataGridViewRow row in m_Grid.Rows)
				{
					string sSchluessel = "";
					string sBezeichner = "";
					string sENum = "";

					// Den Schlussel ermitteln
					for (int j = 0; j < row.Cells.Count; j++)
					{
						string sFeldName = m_Grid.Columns[j].DataPropertyName;

						if (sFeldName == m_TI.SchluesselFeld)
							sSchluessel = row.Cells[j].Value.ToString();

						if (sFeldName == m_TI.BezeichnerFeld)
							sBezeichner = row.Cells[j].Value.ToString();

						if (sFeldName == m_TI.DALSAREX_ENumFeld)
							sENum = row.Cells[j].Value.ToString();

						if ((Art == WertArt.Schluessel && !string.IsNullOrWhiteSpace( sSchluessel ))
							|| (Art == WertArt.Bezeichner && !string.IsNullOrWhiteSpace( sBezeichner ))
							|| (Art == WertArt.ENum && !string.IsNullOrWhiteSpace( sENum )))
							break;
					}

					if (Art == WertArt.Schluessel && !string.IsNullOrWhiteSpace( sSchluessel ))
					{
						if (Werte.Contains( sSchluessel ))
						{
							row.Selected = true;
						}
					}
					else if (Art == WertArt.Bezeichner && !string.IsNullOrWhiteSpace( sBezeichner ))
					{
						if (Werte.Contains( sBezeichner ))
						{
							row.Selected = true;
						}
					}
					else if (Art == WertArt.ENum && !string.IsNullOrWhiteSpace( sENum ))
					{
						if (Werte.Contains( sENum ))
						{
							row.Selected = true;
						}
					}
				}


				// Logs requested values, loaded rows and selected rows. Example: 5 values, 40
				// rows, 3 selected means 2 values matched no row.
				if (m_Log != null)
					m_Log.Eintrag( Log.Wichtigkeit.Information, string.Format( "Anzahl Werte: " + Werte.Count.ToString() ) );

				if (m_Log != null)
					m_Log.Eintrag( Log.Wichtigkeit.Information, string.Format( "Anzahl Datensätze: " + m_Grid.Rows.Count.ToString() ) );

				if (m_Log != null)
					m_Log.Eintrag( Log.Wichtigkeit.Information, string.Format( "Anzahl Werte gefunden: " + m_Grid.SelectedRows.Count.ToString() ) );
			}
			else {
				// An internal call borrows every object from the main form, so the snapshot covers
				// whatever rows are currently selected in the main grid.
				m_TI = m_FormHaupt.m_TabellenInfo;
				m_MapFeldInfo = m_FormHaupt.m_MapFeldInfo;
				m_SubSQLAlias = m_FormHaupt.m_SubSQLAlias;
				m_MDBParaPfad = m_FormHaupt.m_MDBParaPfad;
				m_DBPara = m_FormHaupt.m_DBPara;
				m_DB = m_FormHaupt.m_DB;
				m_Grid = m_FormHaupt.m_DataGrid;
				m_fgDBMSAlternativ = m_FormHaupt.m_fgDBMSAlternativ;
				m_DBMSHist = m_FormHaupt.m_DBMSHist;
				m_DBHist = m_FormHaupt.m_DBHist;
			}

			// Die SQLs erstellen und ausführen!
			string s_Datenquelle;
			string s_Tabelle = "";
			string s_UDVTabId = "";
			string s_ArtDerAenderung;
			string s_AlterWert;
			string s_TransaktionId;
			int i_TransAktNr = 0;

			s_Datenquelle = m_TI.DatenQuelle;
			s_Tabelle = m_TI.Tabelle;
			s_UDVTabId = m_TI.Id;
			s_ArtDerAenderung = "Schnappschuss";
			// Marks the snapshot's origin: automatic for outside calls, manual otherwise.
			s_AlterWert = fgAufrufVonAussen ? "automatisch (per Sonderfunktion)" : "manuell (per Sonderfunktion)";
			// One transaction id covers the whole snapshot. i_TransAktNr numbers the rows, so
			// every field of the first selected row gets 1, of the second 2, and so on.
			s_TransaktionId = Guid.NewGuid().ToString().ToUpper().Replace( "{", "" ).Replace( "}", "" ).Replace( "-", "" );

			i_TransAktNr = 0;

			// SQLs - Liste leeren!
			if (m_SQLs != null)
			{
				m_SQLs.Clear();
			}
			else
			{
				m_SQLs = new List<string>();
			}

			// Alle selektierten Zeilen
			foreach (DataGridViewRow row in m_Grid.SelectedRows)
			{
				string sEnum = "";
				string sSchluessel = "";
				string sBezeichnerTabelle = "";
				string sBezeichner = "";

				string s_Feld = "";
				string s_FeldAlias = "";
				string s_FeldWert = "";
				string s_FeldGruppe = "";
				int i_FeldIndex = 0;

				// Date and time are taken per row, so rows of one snapshot can carry different
				// times. With milliseconds enabled, the time looks like 14:03:07.1234.
				string s_Datum = DateTime.Now.ToString( "dd.MM.yyyy" );
				string s_Uhrzeit = m_fgHistMitMillisec ? DateTime.Now.ToString( "HH:mm:ss.ffff" ) : DateTime.Now.ToString( "HH:mm:ss" );

				// Den Schlussel ermitteln
				for (int j = 0; j < row.Cells.Count; j++)
				{
					if (m_Grid.Columns[j].DataPropertyName == m_TI.SchluesselFeld)
						sSchluessel = row.Cells[j].Value.ToString();

					if (m_Grid.Columns[j].DataPropertyName == m_TI.BezeichnerFeld)
						sBezeichner = row.Cells[j].Value.ToString();
					if (m_Grid.Columns[j].DataPropertyName == m_TI.DALSAREX_ENumFeld)
						sEnum = row.Cells[j].Value.ToString();
					if (!string.IsNullOrWhiteSpace(sSchluessel) && !string.IsNullOrWhiteSpace(sBezeichner))
						break;
				}

				if (m_Log != null) {
					m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Information, string.Format( "ID_DATENSATZ: " + sSchluessel ) );
					m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Information, string.Format( "BEZEICHNER_WERT: " + sBezeichner ) );
					m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Information, string.Format( "ENum: " + sEnum ) );
				}
				// und jedes Feld aus der Zeile
				i_TransAktNr = i_TransAktNr + 1;

				// One statement per visible column; columns whose field info has sichtbar false
				// are skipped. A column with no map entry makes the cast or the fi access throw.
				for (int j = 0; j < row.Cells.Count; j++)
				{
					FeldInfo fi = new FeldInfo();
					fi = (FeldInfo)m_MapFeldInfo[m_Grid.Columns[j].DataPropertyName];

					// Nur die sichtbaren Felder!
					if (fi.sichtbar == true)
					{
						s_Feld = fi.FeldName;
						s_FeldAlias = fi.FeldAlias;
						s_FeldGruppe = fi.FeldGruppe;
						i_FeldIndex = fi.FeldIndex;
						s_FeldWert = row.Cells[j].Value.ToString();

						if (m_Log != null)
							m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Information, string.Format( "FELD: " + s_Feld + "; FELD_ALIAS: " + s_FeldAlias + "; FELD_GRUPPE: " + s_FeldGruppe + "; FELD_INDEX: " + i_FeldIndex.ToString() + "; WERT: " + s_FeldWert ) );

						// Builds the table label plus value; for example, Bezeichner "Objekt" and
						// value "A-17" give "Objekt: A-17". The label stays empty for rows without
						// a Bezeichner.
						if (!string.IsNullOrWhiteSpace(sBezeichner))
						{
							sBezeichnerTabelle = m_TI.Bezeichner + ": " + sBezeichner;
						}

						string s = GibSchnappschussSQL( s_Datenquelle, s_Tabelle, s_UDVTabId, s_Feld, s_FeldAlias, s_FeldGruppe, 
							i_FeldIndex, s_FeldWert, "String", sSchluessel, sBezeichnerTabelle, sBezeichner, s_ArtDerAenderung, 
							s_AlterWert, s_Datum, s_Uhrzeit, s_TransaktionId, i_TransAktNr );

						// An empty statement returns false before SQLsHistAusfuehren, so none of
						// the collected statements run.
						if (string.IsNullOrWhiteSpace( s ))
						{
							if (m_Log != null)
								m_Log.Eintrag( Log.Wichtigkeit.Fehler, string.Format( "Schnappschuss SQL leer!" ) );

							return false;
						}

						// und der SQL in die SQL-Liste!
						m_SQLs.Add( s );
					}
				}
			}

			// Every collected statement runs together here, only after all rows have produced
			// their SQL.
			if (!SQLsHistAusfuehren())
			{
				if (m_Log != null)
					m_Log.Eintrag( Log.Wichtigkeit.Fehler, string.Format( "Fehler beim Ausfuehren der SQLs!" ) );

				return false;
			}

			// Log schließen!
			if (m_Log != null)
				m_Log.Schliessen();

			// Only connections opened by this method are closed; borrowed ones belong to the main
			// form.
			if (fgAufrufVonAussen)
			{
				// SF_Konstruktion - DBs schließen!
				VerbindungenSchliessen();
			}

			return true;
		}   // Schnappschuss
	}
}
