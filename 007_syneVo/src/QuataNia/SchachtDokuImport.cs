/*
 * Imports shaft documents from a folder the user picks into the document store and records each
 * attempt in T_SCHACHTDOKU_IMPORT. Ausfuehren runs the steps in a fixed order: read the folder,
 * load earlier import records, mark what still needs importing, load shaft numbers, match files to
 * shafts, build SQL, then import. Each step reads flags and values that the earlier steps wrote
 * into the shared m_SchachtDokumente list, so the order cannot be changed. Files with a known
 * shaft are copied under a GUID name into a Dokumente folder and moved into a timestamped backup
 * subfolder. A log file in the temp folder is opened in Notepad when a step fails or no files are
 * found.
 */
using SYVELIO;
using syneVo;
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using static syneVo.Sonderfunktionen;
using static System.Windows.Forms.DataFormats;

namespace QuataNia
{
	public class SchachtDokuImport
	{
		/// <summary>
		/// One document, built either from a file in the chosen folder or from an existing import
		/// record; a new entry is marked for import, with no shaft and no record found yet.
		/// </summary>
		public class Skizzendatei
		{
			public string m_Quellpfad = "";
			/// <summary>
			/// Path in the Dokumente folder that the file is copied to.
			/// </summary>
			public string m_Zielpfad = "";
			/// <summary>
			/// Backup path inside the timestamped subfolder of the source folder; the source file
			/// is moved here after a successful copy.
			/// </summary>
			public string m_Sicherungspfad = "";
			public string m_Dateiname = "";
			/// <summary>
			/// Target file name in the document store (stem + "_" + GUID + extension), or the name
			/// reused from an earlier record.
			/// </summary>
			public string m_DateinameDokuVwg = "";
			public string m_Schachtnummer = "";
			/// <summary>
			/// Cleaned file-name stem, used to match import records and shaft numbers.
			/// </summary>
			public string m_Deskriptor = "";
			/// <summary>
			/// Set only from an import record; when present it is used instead of m_Deskriptor for
			/// shaft matching and in the document-store path.
			/// </summary>
			public string m_DeskriptorAlternativ = "";
			/// <summary>
			/// Status of an import record; "OK" means the file was already imported and is skipped.
			/// </summary>
			public string m_Status = "";
			public string m_Bemerkung = "";

			public DateTime m_Aenderungsdatum;
			public DateTime m_Erstelldatum;

			public bool m_fgImportieren = true;
			public bool m_fgSchachtVorhanden = false;
			public bool m_fgDatensatzVorhanden = false;

			/// <summary>
			/// m_SQL runs on m_DB against the import table; m_SQLDokuDB runs on m_DBDoku and stays
			/// empty when no shaft was found.
			/// </summary>
			public string m_SQL = "";
			public string m_SQLDokuDB = "";
		}

		private syneVo.FormHaupt m_FormHaupt;

		private Log m_Log;
		private string m_LogDatei;
		private bool m_fgZeigeLog;
		private bool m_fgLogAngezeigt;

		List<Skizzendatei> m_SchachtDokumente;
		List<Skizzendatei> m_VorhandeneSchachtDokumente;
		List<String> m_Schaechte;

		/// <summary>
		/// Start time as "yyyy-MM-dd_HH-mm-ss", shared by the log file name and the backup folder
		/// name.
		/// </summary>
		string m_Zeitpunkt;
		string m_Ordner;

		/// <summary>
		/// When false, SchaechteAbgleich treats every file as having an existing shaft.
		/// </summary>
		private bool m_fgPruefeSchacht = true;

		/// <summary>
		/// Creates the log at construction, so a log file exists even when the user later cancels
		/// the folder dialog.
		/// </summary>
		public SchachtDokuImport(syneVo.FormHaupt FormHauptEin)
		{
			m_Zeitpunkt = "";
			m_Zeitpunkt += DateTime.Now.Year + "-";
			m_Zeitpunkt += DateTime.Now.Month.ToString("00") + "-";
			m_Zeitpunkt += DateTime.Now.Day.ToString("00") + "_";
			m_Zeitpunkt += DateTime.Now.Hour.ToString("00") + "-";
			m_Zeitpunkt += DateTime.Now.Minute.ToString("00") + "-";
			m_Zeitpunkt += DateTime.Now.Second.ToString("00");

			m_LogDatei = Path.Combine(Path.GetTempPath(), "SchachtDokuImport_LOG_" + m_Zeitpunkt + ".log");
			m_Log = new Log(m_LogDatei, Log.Stufe.Normal);
			m_fgZeigeLog = false;
			m_fgLogAngezeigt = false;
			m_FormHaupt = FormHauptEin;
		}

		/// <summary>
		/// Returns true when nothing was attempted (not in write mode) or when the folder holds no
		/// files, and false on cancel or when any step fails; each failure path opens the log
		/// first.
		/// </summary>
		public bool Ausfuehren()
		{
			if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
			{
				MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
				return true;
			}

			m_Log?.Eintrag(Log.Wichtigkeit.Info, String.Format("  ------\t-----------------------"));
			m_Log?.Eintrag(Log.Wichtigkeit.Info, String.Format("  START:\t- SCHACHT DOKU IMPORT -"));
			#region Ordner wählen
			FolderBrowserDialog l_dlgOrdner = new FolderBrowserDialog();

			// Starts the dialog in the folder of the parameter database when that folder exists.
			if (!String.IsNullOrWhiteSpace(m_FormHaupt.m_MDBParaPfad))
			{
				if (System.IO.Directory.Exists(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad)))
				{
					l_dlgOrdner.SelectedPath = Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad);
				}
			}

			if (l_dlgOrdner.ShowDialog() == DialogResult.OK)
			{
				m_Ordner = l_dlgOrdner.SelectedPath;
			}
			else
			{
				return false;
			}
			#endregion

			m_Log?.Eintrag(Log.Wichtigkeit.Info, String.Format("        \t  Dokumentenordner: '{0}'", m_Ordner));

			#region Dateien holen
			m_Log?.Eintrag(Log.Wichtigkeit.Info, String.Format("  START:\t- HOLE DATEIEN -"));
			
			if (!HoleImportDateien())
			{
				m_fgZeigeLog = true;
				OeffneLog();
				return false;
			}
			m_Log?.Eintrag(Log.Wichtigkeit.Info, String.Format("  ENDE: \t- HOLE DATEIEN -"));

			// An empty folder is not an error: the log is shown and true is returned.
			if (m_SchachtDokumente.Count < 1)
			{
				m_Log?.Eintrag(Log.Wichtigkeit.Warnung, String.Format("        \t  Keine Dokumente zum Importieren gefunden!"));
				m_Log?.Eintrag(Log.Wichtigkeit.Info, String.Format("  ENDE: \t- SCHACHT DOKU IMPORT -"));
				m_Log?.Eintrag(Log.Wichtigkeit.Info, String.Format("  ------\t-----------------------"));
				m_fgZeigeLog = true;
				OeffneLog();
				return true;
			}
			#endregion

			#region bereits geladene Dateien holen
			m_Log?.Eintrag(Log.Wichtigkeit.Info, String.Format("  START:\t- HOLE VORHANDENE DATEIEN -"));

			if (!HoleVorhandeneDateien())
			{
				m_fgZeigeLog = true;
				OeffneLog();
				return false;
			}
			// Must run after HoleVorhandeneDateien and before SchaechteAbgleich, because it sets
			// m_DeskriptorAlternativ, which the shaft match prefers.
			BestimmeImportDateien();
			m_Log?.Eintrag(Log.Wichtigkeit.Info, String.Format("  ENDE: \t- HOLE VORHANDENE DATEIEN -"));
			#endregion

			#region Schächte holen
			m_Log?.Eintrag(Log.Wichtigkeit.Info, String.Format("  START:\t- HOLE SCHAECHTE -"));
			if (!HoleSchaechte())
			{
				m_fgZeigeLog = true;
				OeffneLog();
				return false;
			}
			SchaechteAbgleich();

			m_Log?.Eintrag(Log.Wichtigkeit.Info, String.Format("  ENDE: \t- HOLE SCHAECHTE -"));
			#endregion

			#region SQLs erstellen
			m_Log?.Eintrag(Log.Wichtigkeit.Info, String.Format("  START:\t- ERSTELLE SQLS -"));
			if (!ErstelleImportSQLs())
			{
				m_fgZeigeLog = true;
				OeffneLog();
				return false;
			}
			m_Log?.Eintrag(Log.Wichtigkeit.Info, String.Format("  ENDE: \t- ERSTELLE SQLS -"));
			#endregion

			#region Importieren
			m_Log?.Eintrag(Log.Wichtigkeit.Info, String.Format("  START:\t- IMPORTIEREN -"));
			if (!Importieren())
			{
				m_fgZeigeLog = true;
				OeffneLog();
				return false;
			}
			m_Log?.Eintrag(Log.Wichtigkeit.Info, String.Format("  ENDE: \t- IMPORTIEREN -"));
			#endregion

			m_Log?.Eintrag(Log.Wichtigkeit.Info, String.Format("  ENDE: \t- SCHACHT DOKU IMPORT -"));
			m_Log?.Eintrag(Log.Wichtigkeit.Info, String.Format("  ------\t-----------------------"));

			// Reloads the main table so the new import records become visible.
			m_FormHaupt.cmTabelleNeuLaden(null, null);
			// Closes the log file; Notepad opens only if m_fgZeigeLog was set.
			OeffneLog();

			if (!m_fgZeigeLog)
			{
				MeldungsFenster.Zeigen("Dokumentenimport durchgeführt.");
			}

			return true;
		}

		/// <summary>
		/// Turns every top-level file into a Skizzendatei with a descriptor taken from its name.
		/// Example: "12-34_Ost Seite.pdf" has an underscore, so it splits there into descriptor
		/// "12-34" and remark "Ost Seite"; "12-34 neu.pdf" has no underscore and splits at the
		/// space instead. Directory errors are not caught here and propagate to the caller.
		/// </summary>
		private bool HoleImportDateien()
		{
			m_SchachtDokumente = new();
			string[] l_Dateien = System.IO.Directory.GetFiles(m_Ordner, "*.*", SearchOption.TopDirectoryOnly);
			foreach (string l_Datei in l_Dateien)
			{
				FileInfo l_Info = new FileInfo(l_Datei);

				string l_Name = l_Info.Name;
				string l_Quellpfad = l_Info.FullName;
				string l_Sicherungspfad = Path.Combine(m_Ordner, m_Zeitpunkt, l_Name);
				string l_Bemerkung = "";
				DateTime l_Aenderungsdatum = l_Info.LastWriteTime;
				DateTime l_Erstelldatum = l_Info.CreationTime;

				// Windows system datei sortieren
				if (l_Name.ToUpper() == "THUMBS.DB")
					continue;

				string l_NameOhneEndung = Path.GetFileNameWithoutExtension(l_Name);

				#region Suche Bemerkung im Dateinamen
				// Underscore wins over space: only the first separator type found is used, and
				// everything after the first part becomes the remark, joined with single spaces.
				if (l_NameOhneEndung.Contains('_'))
				{
					string[] l_Split = l_NameOhneEndung.Split('_');
					l_NameOhneEndung = l_Split[0];

					for (int i = 1; i < l_Split.Length; i++)
					{
						l_Bemerkung += l_Split[i] + " ";
					}
					l_Bemerkung = l_Bemerkung.Trim();
				}
				else if (l_NameOhneEndung.Contains(' '))
				{
					string[] l_Split = l_NameOhneEndung.Split(' ');
					l_NameOhneEndung = l_Split[0];

					for (int i = 1; i < l_Split.Length; i++)
					{
						l_Bemerkung += l_Split[i] + " ";
					}
					l_Bemerkung = l_Bemerkung.Trim();
				}
				#endregion

				// Besondere Dateien konvertieren
				l_NameOhneEndung = l_NameOhneEndung.Replace(" ", "");
				l_NameOhneEndung = l_NameOhneEndung.Replace("(1)", "");
				l_NameOhneEndung = l_NameOhneEndung.Replace("(2)", "");
				l_NameOhneEndung = l_NameOhneEndung.Replace("(3)", "");
				l_NameOhneEndung = l_NameOhneEndung.Replace("(4)", "");
				l_NameOhneEndung = l_NameOhneEndung.Replace("(5)", "");
				l_NameOhneEndung = l_NameOhneEndung.Replace("(6)", "");
				l_NameOhneEndung = l_NameOhneEndung.Replace("(7)", "");
				l_NameOhneEndung = l_NameOhneEndung.Replace("(8)", "");
				l_NameOhneEndung = l_NameOhneEndung.Replace("(9)", "");

				// Then removes each of these reserved characters from the descriptor.
				String l_Sonderzeichen = ":/?#[]@!$&'()*+,;=";
				for (int i = 0; i < l_Sonderzeichen.Length; i++)
				{
					l_NameOhneEndung = l_NameOhneEndung.Replace(l_Sonderzeichen[i].ToString(), "");
				}

				// Ziel Datei bestimmten
				string l_NameDokumentation = l_NameOhneEndung + "_" + Guid.NewGuid().ToString().ToUpper().Replace("{", "").Replace("}", "") + l_Info.Extension;
				// The Dokumente folder lies in the directory that contains m_DokuVwgOrdner.
				string l_Zielpfad = Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_DokuVwgOrdner), "Dokumente", l_NameDokumentation);

				Skizzendatei l_SkizzenDatei = new();
				l_SkizzenDatei.m_Quellpfad = l_Quellpfad;
				l_SkizzenDatei.m_Zielpfad = l_Zielpfad;
				l_SkizzenDatei.m_Sicherungspfad = l_Sicherungspfad;
				l_SkizzenDatei.m_Dateiname = l_Name;
				l_SkizzenDatei.m_DateinameDokuVwg = l_NameDokumentation;
				l_SkizzenDatei.m_Schachtnummer = l_NameOhneEndung;
				l_SkizzenDatei.m_Deskriptor = l_NameOhneEndung;
				l_SkizzenDatei.m_Bemerkung = l_Bemerkung;
				l_SkizzenDatei.m_Aenderungsdatum = l_Aenderungsdatum;
				l_SkizzenDatei.m_Erstelldatum = l_Erstelldatum;

				m_SchachtDokumente.Add(l_SkizzenDatei);
			}
			return true;
		}

		/// <summary>
		/// Loads all earlier import records into m_VorhandeneSchachtDokumente, keeping only the
		/// five columns the matching needs. The shared reader of m_DB is closed on every exit path
		/// so the next query can use the connection. Returns false only when the query fails; an
		/// empty table gives an empty list and true.
		/// </summary>
		private bool HoleVorhandeneDateien()
		{
			m_VorhandeneSchachtDokumente = new();
			string l_SQL = string.Format(@"
SELECT
  DATEI,
  DATEI_DOKUVWG,
  STATUS,
  DESKRIPTOR,
  DESKRIPTOR_ALTERNATIV,
  DATUM,
  BEMERKUNGEN,
  ID_GUID
FROM
  T_SCHACHTDOKU_IMPORT
ORDER BY
  DATEI");

			if (!m_FormHaupt.m_DB.SQLAbfrage(l_SQL))
			{
				m_Log?.Eintrag(Log.Wichtigkeit.Fehler, String.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", l_SQL));

				if (m_FormHaupt.m_DB.Reader != null)
					if (!m_FormHaupt.m_DB.Reader.IsClosed)
						m_FormHaupt.m_DB.Reader.Close();

				return false;
			}

			#region Datensätze holen
			// Keine Datensätze gefunden
			if (!m_FormHaupt.m_DB.Reader.HasRows)
			{
				if (m_FormHaupt.m_DB.Reader != null)
					if (!m_FormHaupt.m_DB.Reader.IsClosed)
						m_FormHaupt.m_DB.Reader.Close();

				return true;
			}

			// Datensätze abarbeiten
			while (m_FormHaupt.m_DB.Reader.Read())
			{
				Skizzendatei l_SkizzenDatei = new();
				l_SkizzenDatei.m_Dateiname = m_FormHaupt.m_DB.Reader["DATEI"].ToString().Trim();
				l_SkizzenDatei.m_DateinameDokuVwg = m_FormHaupt.m_DB.Reader["DATEI_DOKUVWG"].ToString().Trim();
				l_SkizzenDatei.m_Status = m_FormHaupt.m_DB.Reader["STATUS"].ToString().Trim();
				l_SkizzenDatei.m_Deskriptor = m_FormHaupt.m_DB.Reader["DESKRIPTOR"].ToString().Trim();
				l_SkizzenDatei.m_DeskriptorAlternativ = m_FormHaupt.m_DB.Reader["DESKRIPTOR_ALTERNATIV"].ToString().Trim();
				
				m_VorhandeneSchachtDokumente.Add(l_SkizzenDatei);
			};
			#endregion

			if (m_FormHaupt.m_DB.Reader != null)
				if (!m_FormHaupt.m_DB.Reader.IsClosed)
					m_FormHaupt.m_DB.Reader.Close();

			return true;
		}

		/// <summary>
		/// Compares every folder file with the import records on both descriptor and original file
		/// name; the first match sets m_fgDatensatzVorhanden, which later selects UPDATE instead of
		/// INSERT. A record with status "OK" stops the import of that file. Otherwise the stored
		/// alternative descriptor and the stored target name are taken over, so a repeated import
		/// writes to the same target file and the same record.
		/// </summary>
		private void BestimmeImportDateien()
		{
			foreach (Skizzendatei l_SkizzeImport in m_SchachtDokumente)
			{
				foreach (Skizzendatei l_SkizzeDB in m_VorhandeneSchachtDokumente)
				{
					if (l_SkizzeImport.m_Deskriptor == l_SkizzeDB.m_Deskriptor
						&& l_SkizzeImport.m_Dateiname == l_SkizzeDB.m_Dateiname)
					{
						l_SkizzeImport.m_fgDatensatzVorhanden = true;

						if (l_SkizzeDB.m_Status == "OK")
						{
							l_SkizzeImport.m_fgImportieren = false;
							break;
						}

						if (!String.IsNullOrWhiteSpace(l_SkizzeDB.m_DeskriptorAlternativ))
						{
							l_SkizzeImport.m_DeskriptorAlternativ = l_SkizzeDB.m_DeskriptorAlternativ;
						}

						// An empty stored target name keeps the freshly generated GUID name.
						if (String.IsNullOrWhiteSpace(l_SkizzeDB.m_DateinameDokuVwg))
							break;

						l_SkizzeImport.m_DateinameDokuVwg = l_SkizzeDB.m_DateinameDokuVwg;
						l_SkizzeImport.m_Zielpfad = Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_DokuVwgOrdner), "Dokumente", l_SkizzeDB.m_DateinameDokuVwg);

						break;
					}
				}
			}
		}

		/// <summary>
		/// Loads the distinct, trimmed shaft numbers from the graphics view into m_Schaechte. No
		/// rows is not an error: the list stays empty, and with shaft checking on every file is
		/// then marked as having no shaft.
		/// </summary>
		private bool HoleSchaechte()
		{
			m_Schaechte = new();
			string l_SQL = string.Format(@"
SELECT DISTINCT
  g.SchachtNummer AS SCHACHT
FROM
  FenteFen_RennoLix.MV_Grafik_Schaechte g
ORDER BY
  g.SchachtNummer
");

			if (!m_FormHaupt.m_DB.SQLAbfrage(l_SQL))
			{
				m_Log?.Eintrag(Log.Wichtigkeit.Fehler, String.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", l_SQL));

				if (m_FormHaupt.m_DB.Reader != null)
					if (!m_FormHaupt.m_DB.Reader.IsClosed)
						m_FormHaupt.m_DB.Reader.Close();

				return false;
			}

			#region Datensätze holen
			// Keine Schächte gefunden
			if (!m_FormHaupt.m_DB.Reader.HasRows)
			{
				if (m_FormHaupt.m_DB.Reader != null)
					if (!m_FormHaupt.m_DB.Reader.IsClosed)
						m_FormHaupt.m_DB.Reader.Close();

				return true;
			}

			// Schächte abarbeiten
			while (m_FormHaupt.m_DB.Reader.Read())
			{
				m_Schaechte.Add(m_FormHaupt.m_DB.Reader["SCHACHT"].ToString().Trim());
			};
			#endregion

			if (m_FormHaupt.m_DB.Reader != null)
				if (!m_FormHaupt.m_DB.Reader.IsClosed)
					m_FormHaupt.m_DB.Reader.Close();

			return true;
		}

		/// <summary>
		/// Sets m_fgSchachtVorhanden by exact, case-sensitive comparison. A file with an
		/// alternative descriptor is compared only by that value; otherwise its descriptor is used.
		/// </summary>
		void SchaechteAbgleich()
		{
			foreach (Skizzendatei l_Skizze in m_SchachtDokumente)
			{
				if (m_fgPruefeSchacht)
				{
					foreach (string l_Schacht in m_Schaechte)
					{
						if (!String.IsNullOrWhiteSpace(l_Skizze.m_DeskriptorAlternativ))
						{
							if (l_Skizze.m_DeskriptorAlternativ == l_Schacht)
							{
								l_Skizze.m_fgSchachtVorhanden = true;
								break;
							}
						}
						else if (l_Skizze.m_Deskriptor == l_Schacht)
						{
							l_Skizze.m_fgSchachtVorhanden = true;
							break;
						}
					}
				}
				else
				{
					l_Skizze.m_fgSchachtVorhanden = true;
				}
			}
		}

		/// <summary>
		/// Turns null into an empty string and doubles single quotes so the value fits inside a
		/// '...' SQL literal, e.g. a'b becomes a''b.
		/// </summary>
		private static string SQLText(string Wert)
		{
			return (Wert ?? "").Replace("'", "''");
		}

		/// <summary>
		/// Builds the statements for each file still marked for import, by two flags: an existing
		/// record gets an UPDATE and a new file an INSERT into the import table; status is "OK"
		/// when the shaft exists and "Fehler" with a remark otherwise. Only the "OK" cases get a
		/// document-store INSERT. Files not marked get no SQL. Always returns true.
		/// </summary>
		private bool ErstelleImportSQLs()
		{
			foreach (Skizzendatei l_Skizze in m_SchachtDokumente)
			{
				if (l_Skizze.m_fgImportieren)
				{
					if (l_Skizze.m_fgDatensatzVorhanden)
					{
						// Datensatz update
						if (l_Skizze.m_fgSchachtVorhanden)
						{
							l_Skizze.m_SQL = string.Format(@"UPDATE T_SCHACHTDOKU_IMPORT SET BEMERKUNGEN = '', STATUS = 'OK', DATUM = SYSDATE, DATEI_DOKUVWG = '{0}' WHERE DATEI = '{1}' AND DESKRIPTOR = '{2}'",
								SQLText(l_Skizze.m_DateinameDokuVwg),
								SQLText(l_Skizze.m_Dateiname),
								SQLText(l_Skizze.m_Deskriptor));

							// Runs on the m_DBDoku connection, hence date functions (CDATE,
							// FORMAT, NOW) that differ from the SYSDATE used for the import table.
							// The dates are written as text in the current culture's format, and
							// the shaft label prefers the alternative descriptor.
							l_Skizze.m_SQLDokuDB = string.Format(@"INSERT INTO T_Dokumente (Ordner, Bezeichnung, DateiName, ErstelltAm, ErfasstAm, ErfasstVon, DateiPfadOri, UDVTabId, UDVBezeichnerPfad, Aufnahmedatum, Bemerkung) VALUES({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10})",
								"'Schachtdatenblätter'",
								"''",
								"'" + SQLText(l_Skizze.m_DateinameDokuVwg) + "'",
								"CDATE('" + l_Skizze.m_Erstelldatum.ToShortDateString() + "')",
								"CDATE(FORMAT(NOW, 'Short Date'))",
								"'SYVELIO'",
								"'" + SQLText(l_Skizze.m_Quellpfad) + "'",
								"'RennoLix > Schächte'",
								"'[Schacht: " + SQLText(!String.IsNullOrWhiteSpace(l_Skizze.m_DeskriptorAlternativ) ? l_Skizze.m_DeskriptorAlternativ : l_Skizze.m_Deskriptor) + "]'",
								"CDATE('" + l_Skizze.m_Aenderungsdatum.ToString() + "')",
								"'" + SQLText(l_Skizze.m_Bemerkung) + "'");
						}
						// Datensatz schacht nicht vorhanden
						else
						{
							// A failed file keeps its target name in the record, although no file
							// is copied for it.
							l_Skizze.m_SQL = string.Format(@"UPDATE T_SCHACHTDOKU_IMPORT SET BEMERKUNGEN = 'Schacht nicht vorhanden!', STATUS = 'Fehler', DATUM = SYSDATE, DATEI_DOKUVWG = '{0}' WHERE DATEI = '{1}' AND DESKRIPTOR = '{2}'",
								SQLText(l_Skizze.m_DateinameDokuVwg),
								SQLText(l_Skizze.m_Dateiname),
								SQLText(l_Skizze.m_Deskriptor));
						}
					}
					else
					{
						// Datensatz insert
						if (l_Skizze.m_fgSchachtVorhanden)
						{
							l_Skizze.m_SQL = string.Format(@"INSERT INTO T_SCHACHTDOKU_IMPORT (DATEI,DATEI_DOKUVWG,STATUS,DESKRIPTOR,DESKRIPTOR_ALTERNATIV,DATUM,BEMERKUNGEN) VALUES({0},{1},{2},{3},{4},{5},{6})",
								"'" + SQLText(l_Skizze.m_Dateiname) + "'",
								"'" + SQLText(l_Skizze.m_DateinameDokuVwg) + "'",
								"'OK'",
								"'" + SQLText(l_Skizze.m_Deskriptor) + "'",
								"'" + SQLText(l_Skizze.m_DeskriptorAlternativ) + "'",
								"SYSDATE",
								"''");

							l_Skizze.m_SQLDokuDB = string.Format(@"INSERT INTO T_Dokumente (Ordner, Bezeichnung, DateiName, ErstelltAm, ErfasstAm, ErfasstVon, DateiPfadOri, UDVTabId, UDVBezeichnerPfad, Aufnahmedatum, Bemerkung) VALUES({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10})",
								"'Schachtdatenblätter'",
								"''",
								"'" + SQLText(l_Skizze.m_DateinameDokuVwg) + "'",
								"CDATE('" + l_Skizze.m_Erstelldatum.ToShortDateString() + "')",
								"CDATE(FORMAT(NOW, 'Short Date'))",
								"'SYVELIO'",
								"'" + SQLText(l_Skizze.m_Quellpfad) + "'",
								"'RennoLix > Schächte'",
								"'[Schacht: " + SQLText(!String.IsNullOrWhiteSpace(l_Skizze.m_DeskriptorAlternativ) ? l_Skizze.m_DeskriptorAlternativ : l_Skizze.m_Deskriptor) + "]'",
								"CDATE('" + l_Skizze.m_Aenderungsdatum.ToString() + "')",
								"'" + SQLText(l_Skizze.m_Bemerkung) + "'");
						}
						// Datensatz schacht nicht vorhanden
						else
						{
							l_Skizze.m_SQL = string.Format(@"INSERT INTO T_SCHACHTDOKU_IMPORT (DATEI,DATEI_DOKUVWG,STATUS,DESKRIPTOR,DESKRIPTOR_ALTERNATIV,DATUM,BEMERKUNGEN) VALUES({0},{1},{2},{3},{4},{5},{6})",
								"'" + SQLText(l_Skizze.m_Dateiname) + "'",
								"'" + SQLText(l_Skizze.m_DateinameDokuVwg) + "'",
								"'Fehler'",
								"'" + SQLText(l_Skizze.m_Deskriptor) + "'",
								"'" + SQLText(l_Skizze.m_DeskriptorAlternativ) + "'",
								"SYSDATE",
								"'Schacht nicht vorhanden!'");
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Imports each marked file in its own pair of transactions on m_DB and m_DBDoku. With a
		/// known shaft it inserts the document row, copies the file to the target and moves the
		/// source into the backup folder; then it runs the import-record SQL and commits both. Any
		/// failure rolls back both transactions, is logged and moves on to the next file; the
		/// return value is false if any file failed.
		/// </summary>
		private bool Importieren()
		{
			bool l_fgImportOK = true;

			// erstelle Sicherungsordner mit Zeitpunkt
			string l_Sicherungsordner = Path.Combine(m_Ordner, m_Zeitpunkt);

			// The backup folder is created even when no file ends up being imported.
			if (!System.IO.Directory.Exists(l_Sicherungsordner))
			{
				System.IO.Directory.CreateDirectory(l_Sicherungsordner);
			}

			// Turns off the connections' own error messages during the loop so failures only go to
			// the log; they are turned back on after the loop.
			m_FormHaupt.m_DB.FehlerMeldungAusgeben = false;
			m_FormHaupt.m_DBDoku.FehlerMeldungAusgeben = false;

			foreach (Skizzendatei l_Skizze in m_SchachtDokumente)
			{
				if (l_Skizze.m_fgImportieren)
				{
					m_Log?.Eintrag(Log.Wichtigkeit.Info, String.Format("        \t  {0}", l_Skizze.m_Deskriptor));

					m_FormHaupt.m_DBDoku.TransaktionBeginnen();
					m_FormHaupt.m_DB.TransaktionBeginnen();

					// Skizze als Datei umkopieren
					// Dokumentationsdokument hinzufügen
					if (l_Skizze.m_fgSchachtVorhanden)
					{
						// Dokumentationsdokument hinzufügen
						if (!m_FormHaupt.m_DBDoku.SQLAktion(l_Skizze.m_SQLDokuDB))
						{
							m_Log?.Eintrag(Log.Wichtigkeit.Fehler, String.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", l_Skizze.m_SQLDokuDB));
							l_fgImportOK = false;
							m_FormHaupt.m_DBDoku.TransaktionAbbrechen();
							m_FormHaupt.m_DB.TransaktionAbbrechen();
							continue;
						}

						try
						{
							// Skizze als Datei umkopieren 
							if (File.Exists(l_Skizze.m_Quellpfad))
							{
								// Overwrite is needed because the target name may be reused from
								// an earlier record.
								File.Copy(l_Skizze.m_Quellpfad, l_Skizze.m_Zielpfad, true);
								// File.Move fails when the destination exists, so an older backup
								// of the same name is deleted first.
								if (System.IO.File.Exists(l_Skizze.m_Sicherungspfad))
								{
									System.IO.File.Delete(l_Skizze.m_Sicherungspfad);
								}
								File.Move(l_Skizze.m_Quellpfad, l_Skizze.m_Sicherungspfad);
							}
						}
						catch (Exception)
						{
							m_Log?.Eintrag(Log.Wichtigkeit.Fehler, String.Format("      \t  Dateien kopieren fehlgeschlagen!"));
							l_fgImportOK = false;
							m_FormHaupt.m_DBDoku.TransaktionAbbrechen();
							m_FormHaupt.m_DB.TransaktionAbbrechen();
							continue;
						}
					}

					// Without a shaft only this statement runs and the file stays in the source
					// folder, so the next run finds it again and, as the record now exists, takes
					// the UPDATE path.
					if (!m_FormHaupt.m_DB.SQLAktion(l_Skizze.m_SQL))
					{
						m_Log?.Eintrag(Log.Wichtigkeit.Fehler, String.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", l_Skizze.m_SQL));
						l_fgImportOK = false;

						m_FormHaupt.m_DB.TransaktionAbbrechen();
						m_FormHaupt.m_DBDoku.TransaktionAbbrechen();
						continue;
					}

					m_FormHaupt.m_DB.TransaktionBeenden();
					m_FormHaupt.m_DBDoku.TransaktionBeenden();
				}
			}

			m_FormHaupt.m_DB.FehlerMeldungAusgeben = true;
			m_FormHaupt.m_DBDoku.FehlerMeldungAusgeben = true;

			return l_fgImportOK;
		}

		/// <summary>
		/// Closes the log on every call; Notepad opens only when m_fgZeigeLog is set, and at most
		/// once per instance because of m_fgLogAngezeigt.
		/// </summary>
		private void OeffneLog()
		{
			if (m_Log != null)
			{
				m_Log.Schliessen();

				if (m_fgZeigeLog && !m_fgLogAngezeigt)
				{
					m_fgLogAngezeigt = true;
					System.Diagnostics.Process.Start("notepad.exe", m_Log.m_LogDateiPfad);
				}
			}
		}
	}
}
