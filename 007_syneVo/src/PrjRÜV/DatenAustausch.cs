/*
 * Imports RÜV data from a zip archive holding RÜV.mdb, cvDokuVwg.mdb and document files.
 * Ausfuehren extracts both databases to the temp folder, lets the user pick buildings and trims
 * the extracted copy to them. Within one transaction on the main database it then deletes matching
 * buildings, records the check-in in central mode, and copies new rows table by table through
 * DatensaetzeEinfuegen, which also collects counts for a final confirmation. Only after commit are
 * new document files extracted and new T_Dokumente rows copied; in central mode
 * DokumenteKennzeichnen then marks which documents exist in the document folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Syvelio=SYVELIO.Allgemein;
using SYVELIO;
using System.Data;
using System.Data.OleDb;
using System.Text.RegularExpressions;
using Ionic.Zip;
using System.Threading;

namespace PrjRÜV
{
	/// <summary>
	/// Holds the logger and the main-form reference; DokumenteKennzeichnen uses neither the form
	/// nor instance state beyond the logger.
	/// </summary>
	public class DatenAustausch
	{
        #region Referenzen auf Log4Net besorgen

        protected static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(DatenAustausch));

        #endregion


        /// <summary>
        /// Stays null when created through the parameterless constructor; DatenImport sets it in
        /// its own constructor.
        /// </summary>
        protected syneVo.FormHaupt m_FormHaupt;					//Referenz auf Hauptfenster

		public DatenAustausch()
		{}

        /// <summary>
        /// Dokumente als serverseitig vorhanden kennzeichnen, deren Datei im Dokumentenordner liegt
        /// </summary>
        /// <param name="dokuVwgOrdner">Basispfad für die Dokumentenablage</param>
        /// <param name="connectionString">Connectionstring zur Datenbank der Dokumentenverwaltung</param>
        /// <returns>true wenn erfolgreich ansonsten false</returns>
        public bool DokumenteKennzeichnen(string connectionString, string dokuVwgOrdner)
        {
            if (_logger.IsDebugEnabled)
            {
                _logger.DebugFormat("connectionString: {0} dokuVwgOrdner: {1}", connectionString, dokuVwgOrdner);
            }

            // Declared outside the try so the catch block can roll back a transaction that was
            // started before the failure.
            OleDbTransaction oleDBTransaction = null;
            try
            {
                DirectoryInfo dokuVwgOrdnerInfo = new DirectoryInfo(dokuVwgOrdner);
                
                using (OleDbConnection connAccess = new OleDbConnection(connectionString))
                {
                    using (OleDbCommand cmdAccess = connAccess.CreateCommand())
                    {
                        connAccess.Open();

                        if (_logger.IsDebugEnabled)
                        {
                            _logger.Debug("Beginne Transaktion");
                        }
                        oleDBTransaction = connAccess.BeginTransaction();
                        cmdAccess.Transaction = oleDBTransaction;

                        // First clears the flag on every document, so a document whose file has
                        // left the folder ends up false after the second step.
                        cmdAccess.CommandText = @"
UPDATE 
  t_dokumente 
SET 
  serverseitig_vorhanden = false 
WHERE 
  serverseitig_vorhanden = true ";
                        int rowsAffected = cmdAccess.ExecuteNonQuery();
                        if (_logger.IsDebugEnabled)
                        {
                            _logger.DebugFormat("Bei {0} Datensätzen \"serverseitig_vorhanden\" auf false gesetzt", rowsAffected);
                        }

                        // One positional parameter is added once and reused for every file; only
                        // its value changes per iteration.
                        cmdAccess.Parameters.Add(new OleDbParameter());
                        cmdAccess.CommandText = @"
UPDATE 
  t_dokumente 
SET 
  serverseitig_vorhanden = true 
WHERE 
  dateiname = ? ";

                        rowsAffected = 0;
                        // Only files directly in the folder are listed, and each is matched by its
                        // bare name against dateiname; several rows sharing one name are all set
                        // and all counted.
                        foreach (FileInfo zipEntry in dokuVwgOrdnerInfo.GetFiles())
                        {
                            cmdAccess.Parameters[0].Value = zipEntry.Name;
                            rowsAffected += cmdAccess.ExecuteNonQuery();
                        }

                        if (_logger.IsDebugEnabled)
                        {
                            _logger.DebugFormat("Bei {0} Datensätzen \"serverseitig_vorhanden\" auf true gesetzt, weil Datei vorhanden", rowsAffected);
                        }

                        // The commit follows the last file; an exception anywhere earlier leaves
                        // both updates uncommitted.
                        oleDBTransaction.Commit();

                        if (_logger.IsDebugEnabled)
                        {
                            _logger.Debug("Transaktion erfolgreich abgeschlossen");
                        }

                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
                // Rolls back only if the transaction was started and its connection is still open;
                // an exception before BeginTransaction leaves it null. The error is then shown and
                // false returned.
                if (oleDBTransaction != null && oleDBTransaction.Connection != null && oleDBTransaction.Connection.State == System.Data.ConnectionState.Open)
                {
                    oleDBTransaction.Rollback();
                }
                MeldungsFenster.Zeigen(ex);
                return false;
            }
        }

    }


    public class DatenImport : DatenAustausch
	{
        //Klassendeklaration
		public class Statistik
		{
			/// <summary>
			/// TabId is the T_Sachdaten_Tabellen id passed to DatensaetzeEinfuegen;
			/// nDatensaetzeEingefuegt is the row count that call inserted.
			/// </summary>
			public string TabId;
			public long nDatensaetzeEingefuegt;
		}

		//Private Klassenvariable
		private SYVELIO.DB m_DBQuelle = new SYVELIO.DB();			//Datenbankquelle
		/// <summary>
		/// Temp path of the extracted RÜV.mdb; set by Ausfuehren and read by DatensaetzeEinfuegen
		/// as the source of its INSERT … IN clause, so it must be set before the table loop.
		/// </summary>
		private string m_QuellMdbPfad;						//MDB Pfad der Quelle
		/// <summary>
		/// Processed in list order by Ausfuehren; that order also fixes the order of lines in the
		/// confirmation message.
		/// </summary>
		private List<String> m_TabIdFeld = new List<string>();	//Tabellen die importiert werden sollen
		/// <summary>
		/// DatensaetzeEinfuegen adds an entry only for tables that received rows.
		/// </summary>
		private List<Statistik> m_StatistikFeld = new List<Statistik>();	//Statistik der zu importierenden Datensätze
		/// <summary>
		/// True when a marker file lies next to the target database; enables the check-in
		/// bookkeeping and the document marking.
		/// </summary>
		private bool m_fgZentraleDatenbank;

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="FormHauptEin">Referenz auf das Hauptformular</param>
		public DatenImport(syneVo.FormHaupt FormHauptEin)
		{
			m_FormHaupt = FormHauptEin;

			// Each path comes before the longer paths that extend it, for example "RÜV >
			// Liegenschaften" before "RÜV > Liegenschaften > Gebäude".
			m_TabIdFeld.Add("RÜV > Verwaltung > Auffälligkeiten");
			m_TabIdFeld.Add("RÜV > Verwaltung > Auswahlfelder");
			m_TabIdFeld.Add("RÜV > Liegenschaften");
			m_TabIdFeld.Add("RÜV > Liegenschaften > Gebäude");
			m_TabIdFeld.Add("RÜV > Liegenschaften > Gebäude > Gebäudeteil");
			m_TabIdFeld.Add("RÜV > Liegenschaften > Gebäude > Gebäudeteil > Inspektionen");
			m_TabIdFeld.Add("RÜV > Liegenschaften > Gebäude > Gebäudeteil > Inspektionen > Untersuchungen");
			m_TabIdFeld.Add("RÜV > Liegenschaften > Gebäude > Gebäudeteil > Auffälligkeiten");
			m_TabIdFeld.Add("RÜV > Liegenschaften > Gebäude > Gebäudeteil > Auffälligkeiten > Bewertungen");
			m_TabIdFeld.Add("RÜV > Liegenschaften > Gebäude > Gebäudeteil > Auffälligkeiten > Maßnahmen");
		}

		/// <summary>
		/// Wert für ein SQL-Textliteral aufbereiten
		/// </summary>
		/// <param name="wert">Wert der eingefügt werden soll</param>
		/// <returns>Text mit verdoppelten Hochkommas</returns>
		private static string SQLText(object wert)
		{
			// Convert.ToString turns null into an empty string; each single quote is doubled, so
			// Haus 'A' becomes Haus ''A'' inside a quoted literal.
			return Convert.ToString(wert).Replace("'", "''");
		}

		/// <summary>
		/// Prüft, ob ein Archiveintrag innerhalb des angegebenen Ordners abgelegt würde
		/// </summary>
		/// <param name="ordner">Zielordner</param>
		/// <param name="dateiName">Name des Archiveintrags</param>
		/// <returns>true wenn der Eintrag im Ordner liegt ansonsten false</returns>
		private static bool LiegtImOrdner(string ordner, string dateiName)
		{
			// An empty folder falls back to the current directory; the trailing separator stops a
			// sibling such as C:\Doku2 from counting as inside C:\Doku.
			string basis = Path.GetFullPath(String.IsNullOrEmpty(ordner) ? "." : ordner);
			if (!basis.EndsWith(Path.DirectorySeparatorChar.ToString()))
				basis += Path.DirectorySeparatorChar;

			// GetFullPath collapses ".." segments, so with basis C:\Doku\ the entry "..\x.pdf"
			// resolves to C:\x.pdf and fails the prefix test; a rooted entry name replaces the
			// basis in Combine and fails likewise.
			string ziel = Path.GetFullPath(Path.Combine(basis, dateiName));
			return ziel.StartsWith(basis, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Überprüft ob der ausgewählte Projektpartnerin beim "Check-In" einen oder mehrere einem anderen Partner zugewiesenen Gebäuden enhalten ist.
		/// </summary>
		/// <param name="guidListe">Komma-separierte Liste der zu übergebenden Gebäude, SQL konform vorverarbeitet.</param>
		/// <param name="projektPartner">Projektpartner der bei "Check-In" importiert werden soll.</param>
		/// <returns>Bei Erfolg true, bei Mißerfolg false</returns>
		private bool UeberpruefeProjektpartner(string guidListe, string projektPartner)
		{
			// Stays false on query failure, on an empty result and when the user declines.
			bool fgArbeitFortsetzen = false;
			// Counts hand-over rows not yet checked in for the chosen buildings that belong to
			// another partner; guidListe is inserted unchanged and must already be a valid SQL
			// list.
			string strMySql = String.Format(@"
                                    SELECT 
                                      COUNT(*)
                                    FROM 
                                      t_verwaltung_datenaustausch 
                                    WHERE 
                                          eingecheckt_am IS NULL
                                      AND id_gebaeude IN ({0}) 
                                      AND NOT projektpartner = '{1}' ", guidListe, SQLText(projektPartner));


			if (!m_FormHaupt.m_DB.SQLAbfrage(strMySql))
				return fgArbeitFortsetzen;

			int nGebaeudeNichtVerfuegbar = 0;
			if (m_FormHaupt.m_DB.Reader.Read())
			{
				// A count of zero returns true at once, without a dialog.
				nGebaeudeNichtVerfuegbar = m_FormHaupt.m_DB.Reader.GetInt32(0);
				if (nGebaeudeNichtVerfuegbar == 0)
					return true;

				m_FormHaupt.m_DB.Reader.Close();
			}

			if (nGebaeudeNichtVerfuegbar > 0)
			{
				// Example: a count of 3 gives "… 3 Gebäude zu importieren, die nicht für 'X'
				// bereitgestellt wurden."; a count of 1 switches to "das" and drops the final "n".
				string strMeldung = String.Format("Sie beabsichtigen, {0} Gebäude zu importieren, {1} nicht für '{2}' bereitgestellt wurde{3}.{4}", nGebaeudeNichtVerfuegbar, nGebaeudeNichtVerfuegbar == 1 ? "das" : "die", projektPartner, nGebaeudeNichtVerfuegbar == 1 ? "" : "n", System.Environment.NewLine) +
				                    "Möchten Sie dies wirklich tun?";

				// Only Yes lets the import continue.
				if (MessageBox.Show(strMeldung, "RÜV-DIG Import", MessageBoxButtons.YesNo, MessageBoxIcon.Stop) == DialogResult.Yes)
					fgArbeitFortsetzen = true;
			}

			return fgArbeitFortsetzen;
		}

		/// <summary>
		/// Daten und Dokumente aus einem Zip-Archiv importieren
		/// </summary>
		public void Ausfuehren()
		{
			bool fgOk;
			string strMySql = "";
			string strDokuVwgMdbPfad = "";

			#region Quelldatei auswählen
			OpenFileDialog dlDateiAuswahl = new OpenFileDialog();
			dlDateiAuswahl.Title = "Wählen Sie das Zip-Archiv, aus dem die Daten zu importieren sind";
			dlDateiAuswahl.Filter = "Zip-Archive(*.zip)|*.zip|Alle Dateien (*.*)|*.*";
			string strZipArchivPfad;
			if (dlDateiAuswahl.ShowDialog() == DialogResult.OK)
				strZipArchivPfad = dlDateiAuswahl.FileName;
			else
				return;
			#endregion

			// Both databases go to the system temp folder under fixed names, overwriting earlier
			// copies.
			string strTempPath = System.IO.Path.GetTempPath();
			using (var QuelleZip = Ionic.Zip.ZipFile.Read(strZipArchivPfad))
			{
				try
				{
					// Any failure while reading or extracting these two entries shows the
					// exception and ends the import before any database is touched.
					ZipEntry RüV_MdbPfad = QuelleZip["RÜV.mdb"];
					m_QuellMdbPfad = System.IO.Path.Combine(strTempPath, @"RÜV.mdb");
					RüV_MdbPfad.Extract(strTempPath, ExtractExistingFileAction.OverwriteSilently);

					ZipEntry scr_DokuVwgMdbPfad = QuelleZip["cvDokuVwg.mdb"];
					strDokuVwgMdbPfad = System.IO.Path.Combine(strTempPath, @"cvDokuVwg.mdb");
					scr_DokuVwgMdbPfad.Extract(strTempPath, ExtractExistingFileAction.OverwriteSilently);
				}
				catch (Exception ex)
				{
					MeldungsFenster.Zeigen(ex);
					return;
				}
			}

			#region Verbindung herstellen
			// Connects to the extracted copy, which is trimmed below; the archive itself stays
			// unchanged.
			string strAccessCS = String.Format("{0};Data Source={1};Persist Security Info=False", m_FormHaupt.m_JetProvider, m_QuellMdbPfad);
			fgOk = m_DBQuelle.Verbinden(strAccessCS);
			if (!fgOk)
				return;
			#endregion

			//Prüfen ob die Quelle eine zentrale Version ist
			string strDatenbankZielMdbPfad = "";
			// Takes the text after "Data Source=" up to the next semicolon, e.g. "…;Data
			// Source=D:\db\ziel.mdb;…" gives D:\db\ziel.mdb; without a following semicolon nothing
			// matches and the import stops.
			Match tmpDatenbankMatch = Regex.Match(m_FormHaupt.m_DB.VerbindungsString, "(?<=Data Source\\w*=\\w*).+?(?=;)", RegexOptions.IgnoreCase);
			if (tmpDatenbankMatch.Success)
			{
				strDatenbankZielMdbPfad = tmpDatenbankMatch.Value;
			}
			else
			{
				MeldungsFenster.Zeigen("kann ZielMdbPfad nicht ermitteln!");
				return;
			}

			// The marker file's presence in the target database's directory switches central mode
			// on.
			if (System.IO.File.Exists(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(strDatenbankZielMdbPfad), "[-RÜVDIG Identifikation Server-].txt")))
			{
				m_fgZentraleDatenbank = true;
			}
			else
			{
				m_fgZentraleDatenbank = false;
			}

			//Auswahldialog anzeigen
			var importAuswahl = new syneVo.FormPrjRÜVImport();
			importAuswahl.m_FormHaupt = m_FormHaupt;
			importAuswahl.m_DBQuelle = m_DBQuelle;
			importAuswahl.m_Modus = syneVo.FormPrjRÜVImport.Modus.Import;
			importAuswahl.m_fgZentraleDatenbank = m_fgZentraleDatenbank;
			// Cancelling or choosing no building closes the source connection and stops.
			if ((importAuswahl.ShowDialog() != DialogResult.OK) || (importAuswahl.AusGebaeudeIdFeld.Count == 0))
			{
				m_DBQuelle.Schliessen();
				return;
			}

			// Joins the building ids with commas and passes the result through SQLGuidListe; the
			// same string feeds the partner check and both source deletes.
			string ausGebaeudeIdComKommaSeparierteListe = "";
			foreach (GebaeudeInfo Info in importAuswahl.AusGebaeudeIdFeld)
			{
				if (ausGebaeudeIdComKommaSeparierteListe != "")
					ausGebaeudeIdComKommaSeparierteListe += ",";
				ausGebaeudeIdComKommaSeparierteListe += Info.GebaeudeId;
			}
			ausGebaeudeIdComKommaSeparierteListe = SYVELIO.Allgemein.SQLGuidListe(ausGebaeudeIdComKommaSeparierteListe);

			//Prüfung ob Datenbestand gemäß Checkout angekommen ist
			if (!UeberpruefeProjektpartner(ausGebaeudeIdComKommaSeparierteListe, importAuswahl.AusProjektPartner))
			{
				m_DBQuelle.Schliessen();
				return;
			}

			//Gewählte Gebäude in Quelldatenbank löschen, die nicht ausgewählt wurden
			strMySql = String.Format(
                @"DELETE FROM T_Liegenschaften 
WHERE id_guid not in (
    SELECT 
    l.id_guid
    FROM 
    T_Liegenschaften l, 
    T_Gebaeude g
    WHERE 
    l.id_guid = g.id_liegenschaft
    AND g.id_guid in ( {0} ))", ausGebaeudeIdComKommaSeparierteListe);

			// The Liegenschaften delete keeps only properties owning a chosen building, the
			// Gebaeude delete removes every other building, so only the selection remains in the
			// temp copy for the later INSERT … SELECT.
			fgOk = m_DBQuelle.SQLAktion(strMySql);
			if (!fgOk)
				return;

			strMySql = string.Format("DELETE FROM T_Gebaeude WHERE id_guid not in ( {0} )", ausGebaeudeIdComKommaSeparierteListe);
			fgOk = m_DBQuelle.SQLAktion(strMySql);
			// Later reads of the source go through the IN clause of DatensaetzeEinfuegen, not
			// through this connection.
			m_DBQuelle.Schliessen();
			if (!fgOk)
				return;


			//Versuchen in Zieldatenbank vorhandene Gebäude zu löschen
			m_FormHaupt.m_DB.TransaktionBeginnen();

			foreach (GebaeudeInfo Info in importAuswahl.AusGebaeudeIdFeld)
			{
				// Target buildings are matched by property Pin and SAP_Nummer, not by GUID, so an
				// existing building with a different GUID is removed and the imported row takes
				// its place.
				strMySql = String.Format(@"DELETE FROM T_Gebaeude WHERE id_guid in (   SELECT   g.id_guid   FROM   T_Liegenschaften l,   T_Gebaeude g   WHERE   g.id_liegenschaft = l.id_guid   AND   l.Pin = '{0}'   AND   g.SAP_Nummer = '{1}' ) ", SQLText(Info.LiegenschaftNr), SQLText(Info.GebaeudeNr));
				fgOk = m_FormHaupt.m_DB.SQLAktion(strMySql);
				// Rolls back the transaction and returns.
				if (!fgOk)
				{
					// Any failed statement rolls back everything done in this transaction so far.
					m_FormHaupt.m_DB.TransaktionAbbrechen();
					return;
				}
			}

			if (m_fgZentraleDatenbank)
			{
				foreach (GebaeudeInfo Info in importAuswahl.AusGebaeudeIdFeld)
				{
					// Marks an open hand-over row for this building as checked in by the chosen
					// partner, using today's date in the current culture's short format for CDATE
					// to parse.
					strMySql = String.Format(@"UPDATE `T_VERWALTUNG_DATENAUSTAUSCH` 
SET ProjektPartner = '{0}', 
eingecheckt_am =  CDATE( '{1}' ) 
WHERE id_gebaeude = {2} AND eingecheckt_am IS NULL", SQLText(importAuswahl.AusProjektPartner), DateTime.Now.ToShortDateString(), SYVELIO.Allgemein.SQLGuidListe(Info.GebaeudeId));
					fgOk = m_FormHaupt.m_DB.SQLAktion(strMySql);
					if (!fgOk)
					{
						m_FormHaupt.m_DB.TransaktionAbbrechen();
						return;
					}

					// When no open row existed, a new, already checked-in row is inserted instead,
					// so every imported building has a check-in row.
					if (m_FormHaupt.m_DB.DatensaetzeBetroffen == 0)
					{
						strMySql = String.Format(
@"
                                            INSERT INTO t_verwaltung_datenaustausch (id_gebaeude, projektpartner, eingecheckt_am) 
                                            VALUES ({0}, '{1}', CDATE('{2}'))
                                            ", SYVELIO.Allgemein.SQLGuidListe(Info.GebaeudeId), SQLText(importAuswahl.AusProjektPartner), DateTime.Now.ToShortDateString());
						fgOk = m_FormHaupt.m_DB.SQLAktion(strMySql);
						if (!fgOk)
						{
							m_FormHaupt.m_DB.TransaktionAbbrechen();
							return;
						}
					}

				}
			}

			//Kurz warten bis die Zieldatenbank alle Sperren wieder aufgehoben hat
			Thread.Sleep(1000);

			//Daten aus den ausgewählten Tabellen einfügen, vorhandene nicht überschreiben
			foreach (string tabId in m_TabIdFeld)
			{
				// Stops at the first failing table; the transaction is rolled back below.
				fgOk = DatensaetzeEinfuegen(tabId);
				if (!fgOk)
					break;
			}

			//Im Fehlerfall abbrechen
			if (!fgOk)
			{
				// Covers a failed table insert; the earlier target deletes and check-in rows are
				// rolled back with it.
				m_FormHaupt.m_DB.TransaktionAbbrechen();
				return;
			}

			//Fragen, ob neue Datensätze wirklich akzeptiert werden sollen
			string strMeldung = "Sie beabsichtigen folgende Datensätze zu importieren:\n\n";
			// Only tables with inserted rows appear; the dialog defaults to No, and any answer but
			// Yes rolls back.
			foreach (Statistik Stat in m_StatistikFeld)
			{
				strMeldung += String.Format("{0} Datensätze aus '{1}'\n", Stat.nDatensaetzeEingefuegt, Stat.TabId);
			}
			strMeldung += "\n\nMöchten Sie dies wirklich tun?";

			if (MessageBox.Show(strMeldung, "Daten importieren", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
			{
				m_FormHaupt.m_DB.TransaktionAbbrechen();
				return;
			}

			// From here the data import is committed; failures in the document steps below do not
			// undo it.
			m_FormHaupt.m_DB.TransaktionBeenden();

			#region  Neue Dokumente extrahieren
			using (var QuelleZip = Ionic.Zip.ZipFile.Read(strZipArchivPfad))
			{
				using (new WarteMausZeiger(m_FormHaupt))
				{
					try
					{
						foreach (ZipEntry zEntry in QuelleZip)
						{
							// Skips the two database entries; every other entry is treated as a
							// document file.
							if (!Regex.IsMatch(zEntry.FileName, "^Rüv.mdb$|^cvDokuVwg.mdb$", RegexOptions.IgnoreCase))
							{
								// Entries that would land outside the document folder are logged
								// and skipped.
								if (!LiegtImOrdner(m_FormHaupt.m_DokuVwgOrdner, zEntry.FileName))
								{
									_logger.WarnFormat("Eintrag '{0}' liegt außerhalb des Dokumentenordners und wird übersprungen", zEntry.FileName);
									continue;
								}

								// Files already present in the document folder are left untouched;
								// only missing ones are extracted.
								if (!System.IO.File.Exists(System.IO.Path.Combine(m_FormHaupt.m_DokuVwgOrdner, zEntry.FileName)))
								{
									zEntry.Extract(m_FormHaupt.m_DokuVwgOrdner, ExtractExistingFileAction.OverwriteSilently);
								}
							}
						}
					}
					catch (Exception ex)
					{
						MeldungsFenster.Zeigen(ex);
						return;
					}
				}
			}
			#endregion

			#region Verbindung herstellen
			// Verbindung herstellen
			SYVELIO.DB DBDokuVwg = new SYVELIO.DB();
			strAccessCS = String.Format("{0};Data Source={1};Persist Security Info=False", m_FormHaupt.m_JetProvider, m_FormHaupt.m_DokuVwgMdb);
			fgOk = DBDokuVwg.Verbinden(strAccessCS);
			if(!fgOk)
				return;
			#endregion


			#region T_Dokumente aktualisieren
			// Copies document rows from the extracted cvDokuVwg.mdb, read through Jet's IN clause,
			// whose dateiname is not yet in the target table; existing rows keep their values.
			strMySql = string.Format(@"
                      INSERT INTO T_Dokumente 
                            (`Bemerkung`, `Bezeichnung`, `DateiName`, `DateiPfadOri`, `ErfasstAm`, `ErfasstVon`, `ErstelltAm`, `Ordner`, `UDVBezeichnerPfad`, `UDVSchluesselFeld`, `UDVSchluesselWert`, `UDVTabId`, `UDVVerweis`) 
                      SELECT `Bemerkung`, `Bezeichnung`, `DateiName`, `DateiPfadOri`, `ErfasstAm`, `ErfasstVon`, `ErstelltAm`, `Ordner`, `UDVBezeichnerPfad`, `UDVSchluesselFeld`, `UDVSchluesselWert`, `UDVTabId`, `UDVVerweis` 
                      FROM T_Dokumente AS neu IN '{0}' 
                      WHERE NOT EXISTS
                        (
                          SELECT 
                            1
                          FROM 
                            t_dokumente ori
                          WHERE 
                            ori.dateiname = neu.dateiname
                        )", strDokuVwgMdbPfad);
			fgOk = DBDokuVwg.SQLAktion(strMySql);
			if(!fgOk)
				return;

			if (m_fgZentraleDatenbank)
			{
				// In central mode the server-side flag of every document is recomputed from the
				// folder contents.
				fgOk = DokumenteKennzeichnen(DBDokuVwg.Verbindung.ConnectionString, m_FormHaupt.m_DokuVwgOrdner);
			}
			#endregion

		}

		/// <summary>
		/// Neue Datensätze einer Tabelle aus der Quelldatenbank einfügen
		/// </summary>
		/// <param name="UTabId">Id der Tabelle in T_Sachdaten_Tabellen</param>
		/// <returns>true wenn erfolgreich ansonsten false</returns>
		private bool DatensaetzeEinfuegen(string UTabId)
		{
			string strMySql;

			syneVo.DBFactory ZielDB = m_FormHaupt.m_DB;
			SYVELIO.DB DBPara = m_FormHaupt.m_DBPara;

			#region Namen der zu erweiternden Tabelle ermitteln
			// Looks up the physical table name by id in the parameter database; an unknown id
			// returns true, so that entry is skipped without a statistic.
			strMySql = String.Format("SELECT Tabelle FROM T_Sachdaten_Tabellen WHERE Id = '{0}'", UTabId);
			if (!DBPara.SQLAbfrage(strMySql))
				return false;

			string strTabName;
			if (DBPara.Reader.Read())
			{
				strTabName = DBPara.Reader["Tabelle"].ToString();
				DBPara.Reader.Close();
			}
			else
				return true;
			#endregion

			#region Spaltennamen der Tabelle zusammenstellen
			string strSpaltenFolge = "";

			// WHERE 1=2 combined with SchemaOnly yields the column layout of the target table
			// without reading rows.
			strMySql = String.Format("SELECT * FROM ( {0} ) WHERE 1=2", strTabName);
			try
			{
				if (!ZielDB.SQLAbfrage(strMySql, System.Data.CommandBehavior.SchemaOnly))
					return false;

				using (DataTable dtbSchema = ZielDB.Reader.GetSchemaTable())
				{
					foreach (DataRow Zeile in dtbSchema.Rows)
					{
						string strSpaltenName = Zeile[System.Data.Common.SchemaTableColumn.ColumnName].ToString();
						if (strSpaltenFolge != "")
							strSpaltenFolge += ", ";

						// Names are wrapped in backticks and comma-joined, e.g. ID_GUID and NAME
						// give "`ID_GUID`, `NAME`"; the source table must offer the same columns.
						strSpaltenFolge += "`" + strSpaltenName + "`";
					}
				}

				ZielDB.Reader.Close();
			}
			catch( Exception ex )
			{
				MeldungsFenster.Zeigen(ex);
				return false;
			}
			#endregion

			#region Datensätze einfügen
			// Inserts only rows whose id_guid does not yet exist in the target; existing target
			// rows are kept, not updated, and the table must have the same name in both databases.
			strMySql = String.Format(@"
                                    INSERT INTO `{0}` ( {1} ) 
                                    SELECT {1} 
                                    FROM `{0}` quelle IN '{2}' 
                                    WHERE NOT EXISTS 
                                    (
                                      SELECT 1 
                                      FROM `{0}` ziel 
                                      WHERE quelle.id_guid = ziel.id_guid 
                                    )", strTabName, strSpaltenFolge, m_QuellMdbPfad);

			if (!ZielDB.SQLAktion(strMySql))
				return false;
			#endregion

			// A table with zero inserted rows adds no statistic entry.
			if (ZielDB.DatensaetzeBetroffen > 0)
			{
				#region Statistik
				Statistik Info = new Statistik();
				Info.TabId = UTabId;
				Info.nDatensaetzeEingefuegt = ZielDB.DatensaetzeBetroffen;
				m_StatistikFeld.Add(Info);
				#endregion
			}

			return true;
        }
    }
}
