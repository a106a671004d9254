/*
 * Builds ZIP archives whose definitions are stored in tables of a password-protected Access
 * parameter database, writing progress to a log file. Ausfuehren drives the run: Init opens the
 * parameter and customer databases, and the export IDs are then chosen by name (HoleId), taken
 * from a caller-supplied list, or read as all rows (HoleAlleIds). HoleAlleExporte reads each
 * definition and its file rows into Export objects, and ErstelleAlleZIP writes one archive per
 * Export. Every query goes through the single m_DBPara connection and its shared Reader, so each
 * step reads it and closes it before the next step runs. An error in one export sets
 * m_fgFehlerAufgetreten and lets the others continue, while warnings are only logged.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using Ionic.Zip;

namespace QuataNia
{
	public class ZIPExport
	{
		#region Deklaration

		public ToolStripProgressBar EinToolStripProgressBar { get; set; }
		public ToolStripLabel EinToolStripLabel { get; set; }
		public ProgressBar EinProgressBar { get; set; }
		public Label EinTabellenLabel { get; set; }

		private string m_MDBParaPfad;
		private string m_MDBParaKundePfad;

		/// <summary>
		/// Both connection objects exist from construction on, but they are opened only in Init.
		/// </summary>
		private SYVELIO.DB m_DBPara = new SYVELIO.DB();
		private SYVELIO.DB m_DBParaKunde = new SYVELIO.DB();

		private SYVELIO.Log m_Log;
		public string m_LogDatei;

		private bool m_fgFehlerAufgetreten;
		private bool m_fgWarnungenAufgetreten;

		private string m_JetProvider;
		/// <summary>
		/// Set in each constructor from the marker files; when true, the folder columns with the
		/// SYVELIO suffix are used wherever they are filled.
		/// </summary>
		private bool m_fgSYVELIO;

		private string m_Bezeichnung;
		/// <summary>
		/// The export definitions to build; null means all of them, and Ausfuehren then loads every
		/// ID.
		/// </summary>
		private List<string> m_Ids;
		private List<Export> m_Exporte;

		/// <summary>
		/// One row of T_Vwg_ZIPExporte plus its file rows. m_Verzeichnis is the resolved output
		/// folder and m_DateiName is the archive's file name inside it.
		/// </summary>
		private class Export
		{
			public string m_Id;
			public string m_Bezeichnung;
			public string m_DateiName;
			public string m_Verzeichnis;
			public string m_Bemerkung;

			public List<ExportDateien> m_Dateien;

			public Export()
			{
				m_Id = "";
				m_Bezeichnung = "";
				m_DateiName = "";
				m_Verzeichnis = "";
				m_Bemerkung = "";

				m_Dateien = new List<ExportDateien>();
			}
		}

		/// <summary>
		/// One row of T_Vwg_ZIPExporte_Dateien. m_Dateien holds one or more file patterns separated
		/// by '|', which are searched in m_Quellverzeichnis and stored in the archive under
		/// m_Zielverzeichnis.
		/// </summary>
		private class ExportDateien
		{
			public string m_Id;
			public string m_IdExport;
			public string m_Quellverzeichnis;
			public string m_Dateien;
			public string m_Zielverzeichnis;
			public string m_Bemerkung;

			public ExportDateien()
			{
				m_Id = "";
				m_IdExport = "";
				m_Quellverzeichnis = "";
				m_Dateien = "";
				m_Zielverzeichnis = "";
				m_Bemerkung = "";
			}
		}

		private class ExportDatei
		{
			public FileInfo m_Quelldatei;
			public string m_Zielpfad;
			public ExportDatei(string Quellpfad, string Zielpfad)
			{
				m_Quelldatei = new FileInfo(Quellpfad);
			}
		}

		#endregion

		/// <summary>
		/// Every constructor checks for the marker file to choose between the SYVELIO and the normal
		/// folder columns. The customer database path is derived from the parameter path, e.g.
		/// C:\P\cvUDV_Para.mdb gives C:\P\cvUDV_Para_Kunde.mdb.
		/// </summary>
		public ZIPExport(string MDBParaPfad)
		{
			m_fgSYVELIO = false;
			// Either marker file being present is enough to set the flag.
			if (File.Exists(@"X:\Beispielfirma\_Verwaltung\[-Beispielfirma Kennung-].txt") || File.Exists(@"X:\Beispielfirma Zentrale\Beispielfirma\Verwaltung\[-Beispielfirma Kennung-].txt"))
			{
				m_fgSYVELIO = true;
			}

			EinToolStripProgressBar = null;
			EinToolStripLabel = null;
			EinProgressBar = null;
			EinTabellenLabel = null;

			// The provider string fetched here becomes the first part of every connection string
			// built by GibVerbindungsString.
			SYVELIO.OleDbDienste.GibJetOleDbProvider(out m_JetProvider);

			// The temp-folder log name carries the start time as year-month-day_hour-minute-second
			// with two-digit fields, in the form ZipExportLog_YYYY-MM-DD_hh-mm-ss.log, so runs
			// started in different seconds get separate files.
			m_LogDatei = Path.Combine(
				Path.GetTempPath(),
				string.Format(@"ZipExportLog_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log",
					DateTime.Now.Year,
					DateTime.Now.Month,
					DateTime.Now.Day,
					DateTime.Now.Hour,
					DateTime.Now.Minute,
					DateTime.Now.Second
				)
			);

			m_Log = new SYVELIO.Log(m_LogDatei, SYVELIO.Log.Stufe.Fehler);

			m_fgFehlerAufgetreten = false;
			m_fgWarnungenAufgetreten = false;

			m_MDBParaPfad = MDBParaPfad;
			m_MDBParaKundePfad = Path.Combine(
				Path.GetDirectoryName(m_MDBParaPfad),
				Path.GetFileNameWithoutExtension(m_MDBParaPfad) + "_Kunde" + Path.GetExtension(m_MDBParaPfad)
			);
		}

		/// <summary>
		/// Looks up the export IDs by the given name at run time; m_Ids starts empty because HoleId
		/// appends to it.
		/// </summary>
		public ZIPExport(string MDBParaPfad, string Bezeichnung)
		{
			m_fgSYVELIO = false;
			if (File.Exists(@"X:\Beispielfirma\_Verwaltung\[-Beispielfirma Kennung-].txt") || File.Exists(@"X:\Beispielfirma Zentrale\Beispielfirma\Verwaltung\[-Beispielfirma Kennung-].txt"))
			{
				m_fgSYVELIO = true;
			}

			EinToolStripProgressBar = null;
			EinToolStripLabel = null;
			EinProgressBar = null;
			EinTabellenLabel = null;

			SYVELIO.OleDbDienste.GibJetOleDbProvider(out m_JetProvider);

			m_LogDatei = Path.Combine(
				Path.GetTempPath(),
				string.Format(@"ZipExportLog_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log",
					DateTime.Now.Year,
					DateTime.Now.Month,
					DateTime.Now.Day,
					DateTime.Now.Hour,
					DateTime.Now.Minute,
					DateTime.Now.Second
				)
			);

			m_Log = new SYVELIO.Log(m_LogDatei, SYVELIO.Log.Stufe.Fehler);

			m_fgFehlerAufgetreten = false;
			m_fgWarnungenAufgetreten = false;

			m_MDBParaPfad = MDBParaPfad;
			m_MDBParaKundePfad = Path.Combine(
				Path.GetDirectoryName(m_MDBParaPfad),
				Path.GetFileNameWithoutExtension(m_MDBParaPfad) + "_Kunde" + Path.GetExtension(m_MDBParaPfad)
			);

			m_Bezeichnung = Bezeichnung;
			m_Ids = new List<string>();
		}

		/// <summary>
		/// Builds only the given IDs. Passing null makes Ausfuehren load all IDs instead, and an
		/// empty list builds nothing.
		/// </summary>
		public ZIPExport(string MDBParaPfad, List<string> Ids)
		{
			m_fgSYVELIO = false;
			if (File.Exists(@"X:\Beispielfirma\_Verwaltung\[-Beispielfirma Kennung-].txt") || File.Exists(@"X:\Beispielfirma Zentrale\Beispielfirma\Verwaltung\[-Beispielfirma Kennung-].txt"))
			{
				m_fgSYVELIO = true;
			}

			EinToolStripProgressBar = null;
			EinToolStripLabel = null;
			EinProgressBar = null;
			EinTabellenLabel = null;

			SYVELIO.OleDbDienste.GibJetOleDbProvider(out m_JetProvider);

			m_LogDatei = Path.Combine(
				Path.GetTempPath(),
				string.Format(@"ZipExportLog_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log",
					DateTime.Now.Year,
					DateTime.Now.Month,
					DateTime.Now.Day,
					DateTime.Now.Hour,
					DateTime.Now.Minute,
					DateTime.Now.Second
				)
			);

			m_Log = new SYVELIO.Log(m_LogDatei, SYVELIO.Log.Stufe.Fehler);

			m_fgFehlerAufgetreten = false;
			m_fgWarnungenAufgetreten = false;

			m_MDBParaPfad = MDBParaPfad;
			m_MDBParaKundePfad = Path.Combine(
				Path.GetDirectoryName(m_MDBParaPfad),
				Path.GetFileNameWithoutExtension(m_MDBParaPfad) + "_Kunde" + Path.GetExtension(m_MDBParaPfad)
			);

			m_Ids = Ids;
		}

		/// <summary>
		/// Behaves like the ID-list constructor but logs to the given file instead of creating a
		/// new temp file.
		/// </summary>
		public ZIPExport(string MDBParaPfad, List<string> Ids, string LogDatei)
		{
			m_fgSYVELIO = false;
			if (File.Exists(@"X:\Beispielfirma\_Verwaltung\[-Beispielfirma Kennung-].txt") || File.Exists(@"X:\Beispielfirma Zentrale\Beispielfirma\Verwaltung\[-Beispielfirma Kennung-].txt"))
			{
				m_fgSYVELIO = true;
			}

			EinToolStripProgressBar = null;
			EinToolStripLabel = null;
			EinProgressBar = null;
			EinTabellenLabel = null;

			SYVELIO.OleDbDienste.GibJetOleDbProvider(out m_JetProvider);

			m_LogDatei = LogDatei;

			m_Log = new SYVELIO.Log(m_LogDatei, SYVELIO.Log.Stufe.Fehler);

			m_fgFehlerAufgetreten = false;
			m_fgWarnungenAufgetreten = false;

			m_MDBParaPfad = MDBParaPfad;
			m_MDBParaKundePfad = Path.Combine(
				Path.GetDirectoryName(m_MDBParaPfad),
				Path.GetFileNameWithoutExtension(m_MDBParaPfad) + "_Kunde" + Path.GetExtension(m_MDBParaPfad)
			);

			m_Ids = Ids;
		}

		/// <summary>
		/// Runs the whole export and returns true only when no step failed and no error flag was
		/// set; warnings such as missing source folders do not change the result. A non-blank name
		/// takes precedence over any ID list.
		/// </summary>
		public bool Ausfuehren()
		{
			if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t--------------"); }
			if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  START:\t- ZIP EXPORT -"); }

			// Connections and the log are closed on every path out of this method.
			if (!Init()) {
				// Init has already closed the log on its own failure paths, so only the
				// connections are closed here.
				VerbindungenSchliessen();
				return false;
			}

			if (!string.IsNullOrWhiteSpace(m_Bezeichnung))
			{
				if (!HoleId()) {
					if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Fehler beim Ermitteln der Id!"); }
					VerbindungenSchliessen();
					if (m_Log != null) { m_Log.Schliessen(); }
					return false;
				}
			}
			else
			{
				// A non-null m_Ids, set by a constructor, is used as given without a query.
				if (m_Ids == null)
				{
					if (!HoleAlleIds()) {
						if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Fehler beim Ermitteln der Ids!"); }
						VerbindungenSchliessen();
						if (m_Log != null) { m_Log.Schliessen(); }
						return false;
					}
				}
			}

			if (!HoleAlleExporte()) {
				if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Fehler beim Ermitteln der Exporte!"); }
				VerbindungenSchliessen();
				if (m_Log != null) { m_Log.Schliessen(); }
				return false;
			}

			if (!ErstelleAlleZIP()) {
				if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Fehler beim Erstellen der ZIP-Archive!"); }
				VerbindungenSchliessen();
				if (m_Log != null) { m_Log.Schliessen(); }
				return false;
			}

			if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ENDE: \t- ZIP EXPORT -"); }
			if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t--------------"); }

			VerbindungenSchliessen();
			if (m_Log != null) { m_Log.Schliessen(); }

			// HoleAlleExporte and ErstelleAlleZIP return true even when single exports fail, so
			// those failures surface only through this flag.
			if (m_fgFehlerAufgetreten) { return false; }
			return true;
		}

		/// <summary>
		/// Initialisierungen für die ZIPExport-Klasse
		/// </summary>
		/// <returns>true muss zurückgeliefert werden, sonst wird die Ausführung abgebrochen</returns>
		private bool Init()
		{
			if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t--------"); }
			if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  START:\t- INIT -"); }

			#region CvUDV_Para.mdb

			string VerbindungCvUDVPara = string.Empty;
			string VerbindungCvUDVParaKunde = string.Empty;

			try
			{
				VerbindungCvUDVPara = GibVerbindungsString(m_MDBParaPfad);
			}
			catch (Exception ex)
			{
				if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Verbindungsstring konnte nicht ermittelt werden! Ausnahme:\r\n\r\n{0}\r\n", ex.Message.ToString())); }
				if (m_Log != null) { m_Log.Schliessen(); }
				return false;
			}

			// A failed connection to the parameter database ends the run, because every query in
			// this class uses it.
			if (!m_DBPara.Verbinden(VerbindungCvUDVPara))
			{
				if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Verbindung mit cvUDV.mdb fehlgeschlagen!"); }
				if (m_Log != null) { m_Log.Schliessen(); }
				return false;
			}

			try
			{
				// A failure while building the customer connection string also ends the run,
				// whereas a failed connection to that database below only counts as a warning.
				VerbindungCvUDVParaKunde = GibVerbindungsString(m_MDBParaKundePfad);
			}
			catch (Exception ex)
			{
				if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("        \t  Verbindungsstring zur Kunden MDB konnte nicht ermittelt werden! Ausnahme:\r\n\r\n{0}\r\n", ex.Message.ToString())); }
				if (m_Log != null) { m_Log.Schliessen(); }
				return false;
			}

			if (!m_DBParaKunde.Verbinden(VerbindungCvUDVParaKunde))
			{
				if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "        \t  Verbindung mit cvUDV_Kunde.mdb fehlgeschlagen!"); }
				m_fgWarnungenAufgetreten = true;
			}

			#endregion

			if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ENDE: \t- INIT -"); }
			if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t--------"); }

			return true;
		}

		private bool HoleId()
		{
			if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t-----------"); }
			if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  START:\t- HOLE ID -"); }

			// Quotes in the name are doubled for the SQL literal, so A'B becomes 'A''B'.
			string SQL = string.Format(@"
SELECT
  ID_GUID,
  Bezeichnung
FROM
  T_Vwg_ZIPExporte
WHERE
  Bezeichnung = '{0}'", m_Bezeichnung.Replace("'", "''"));
			if (!m_DBPara.SQLAbfrage(SQL))
			{
				if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", SQL)); }
				// Every exit closes the shared reader, so each step leaves m_DBPara ready for the
				// next query.
				if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed) { m_DBPara.Reader.Close(); }
				return false;
			}
			// A name with no match is a warning, not an error: m_Ids stays empty, no archive is
			// built, and Ausfuehren can still return true.
			if (!m_DBPara.Reader.HasRows)
			{
				if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed) { m_DBPara.Reader.Close(); }
				if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("        \t  Keine Id zu Bezeichnung gefunden! Bezeichnung: {0}", m_Bezeichnung)); }
				m_fgWarnungenAufgetreten = true;

				return true;
			}
			// If several rows carry the same name, each adds its ID, so all of them are built.
			while (m_DBPara.Reader.Read())
			{
				m_Ids.Add(m_DBPara.Reader["ID_GUID"].ToString().Trim());
			}
			if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed) { m_DBPara.Reader.Close(); }

			if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ENDE: \t- HOLE ID -"); }
			if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t-----------"); }

			return true;
		}

		private bool HoleAlleIds()
		{
			if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t------------"); }
			if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  START:\t- HOLE IDS -"); }

			// Replaces any earlier list, so every definition in the table is included, ordered by
			// name.
			m_Ids = new List<string>();

			string SQL = string.Format(@"
SELECT
  ID_GUID,
  Bezeichnung
FROM
  T_Vwg_ZIPExporte
ORDER BY
  Bezeichnung
");
			if (!m_DBPara.SQLAbfrage(SQL))
			{
				if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", SQL)); }
				if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed) { m_DBPara.Reader.Close(); }
				return false;
			}
			// An empty table gives an empty list and a successful run that builds nothing.
			if (!m_DBPara.Reader.HasRows)
			{
				if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed) { m_DBPara.Reader.Close(); }
				return true;
			}
			while (m_DBPara.Reader.Read())
			{
				m_Ids.Add(m_DBPara.Reader["ID_GUID"].ToString().Trim());
			}
			if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed) { m_DBPara.Reader.Close(); }

			if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ENDE: \t- HOLE IDS -"); }
			if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, "  ------\t------------"); }

			return true;
		}

		/// <summary>
		/// Loads each ID in turn into m_Exporte. A failing ID is logged and flagged and the loop
		/// goes on, so this method always returns true.
		/// </summary>
		private bool HoleAlleExporte()
		{
			m_Exporte = new List<Export>();

			foreach (string Id in m_Ids)
			{
				if (!HoleExport(Id)) {
					if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Export konnte nicht ermittelt werden!"); }
					m_fgFehlerAufgetreten = true;
				}
			}

			return true;
		}

		/// <summary>
		/// Reads one definition row, resolves its output folder, then reads its file rows ordered
		/// by source folder. An ID with no definition row returns true without adding anything.
		/// </summary>
		private bool HoleExport(string Id)
		{
			if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("  START:\t- Hole Export '{0}' -", Id)); }

			string SQL = string.Format(@"
SELECT
  Bezeichnung,
  DateiName,
  Verzeichnis,
  VerzeichnisSYVELIO
FROM
  T_Vwg_ZIPExporte
WHERE
  ID_GUID = '{0}'", Id?.Replace("'", "''"));
			if (!m_DBPara.SQLAbfrage(SQL))
			{
				if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", SQL)); }
				if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed) { m_DBPara.Reader.Close(); }
				return false;
			}
			if (!m_DBPara.Reader.HasRows) {
				if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed) { m_DBPara.Reader.Close(); }
				return true;
			}
			Export tmpExport = new Export();
			string Verzeichnis;
			string VerzeichnisSYVELIO;
			// Only the first row is used if the ID appears more than once.
			if (m_DBPara.Reader.Read())
			{
				tmpExport.m_Id = Id;
				tmpExport.m_Bezeichnung = m_DBPara.Reader["Bezeichnung"].ToString().Trim();
				tmpExport.m_DateiName = m_DBPara.Reader["DateiName"].ToString().Trim();
				Verzeichnis = m_DBPara.Reader["Verzeichnis"].ToString().Trim();
				VerzeichnisSYVELIO = m_DBPara.Reader["VerzeichnisSYVELIO"].ToString().Trim();
				// A value that is not an existing folder is treated as relative to the parameter
				// database's folder, so "Export" with the database at C:\P\x.mdb becomes
				// C:\P\Export. An absolute value stays as it is, because Path.Combine keeps a
				// rooted second argument.
				if(!Directory.Exists(Verzeichnis)) {
					Verzeichnis = Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), Verzeichnis);
				}
				if(!Directory.Exists(VerzeichnisSYVELIO)) {
					VerzeichnisSYVELIO = Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), VerzeichnisSYVELIO);
				}
				// FullName normalises the path, so C:\P\..\Out becomes C:\Out, and the later
				// existence check and archive path work with a full path.
				Verzeichnis = new DirectoryInfo(Verzeichnis).FullName;
				VerzeichnisSYVELIO = new DirectoryInfo(VerzeichnisSYVELIO).FullName;
				// The whitespace check looks at the raw column value, so an empty SYVELIO column
				// falls back to Verzeichnis.
				if (m_fgSYVELIO)
				{
					if (!string.IsNullOrWhiteSpace(m_DBPara.Reader["VerzeichnisSYVELIO"].ToString()))
					{
						tmpExport.m_Verzeichnis = VerzeichnisSYVELIO;
					}
					else
					{
						tmpExport.m_Verzeichnis = Verzeichnis;
					}
				}
				else
				{
					tmpExport.m_Verzeichnis = Verzeichnis;
				}
			}
			if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed) { m_DBPara.Reader.Close(); }

			SQL = string.Format(@"
SELECT
  ID_GUID,
  Dateien,
  Quellverzeichnis,
  QuellverzeichnisSYVELIO,
  Zielverzeichnis
FROM
  T_Vwg_ZIPExporte_Dateien
WHERE
  ID_EXPORT = '{0}'
ORDER BY
  Quellverzeichnis", Id?.Replace("'", "''"));
			if (!m_DBPara.SQLAbfrage(SQL))
			{
				if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", SQL)); }
				if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed) { m_DBPara.Reader.Close(); }
				return false;
			}
			if (!m_DBPara.Reader.HasRows)
			{
				if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed) { m_DBPara.Reader.Close(); }
				return true;
			}
			string Quellverzeichnis;
			string QuellverzeichnisSYVELIO;
			while (m_DBPara.Reader.Read())
			{
				ExportDateien tmpExportDatei = new ExportDateien();
				tmpExportDatei.m_Id = m_DBPara.Reader["ID_GUID"].ToString().Trim();
				tmpExportDatei.m_Dateien = m_DBPara.Reader["Dateien"].ToString().Trim();
				tmpExportDatei.m_Zielverzeichnis = m_DBPara.Reader["Zielverzeichnis"].ToString().Trim();
				Quellverzeichnis = m_DBPara.Reader["Quellverzeichnis"].ToString().Trim();
				QuellverzeichnisSYVELIO = m_DBPara.Reader["QuellverzeichnisSYVELIO"].ToString().Trim();
				// Source folders are resolved the same way as the output folder: relative to the
				// parameter database's folder unless the value already names an existing folder.
				if (!Directory.Exists(Quellverzeichnis))
				{
					Quellverzeichnis = Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), Quellverzeichnis);
				}
				if (!Directory.Exists(QuellverzeichnisSYVELIO))
				{
					QuellverzeichnisSYVELIO = Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), QuellverzeichnisSYVELIO);
				}
				Quellverzeichnis = new DirectoryInfo(Quellverzeichnis).FullName;
				QuellverzeichnisSYVELIO = new DirectoryInfo(QuellverzeichnisSYVELIO).FullName;
				if (m_fgSYVELIO)
				{
					// As with the output folder, the raw column decides, so an empty
					// QuellverzeichnisSYVELIO keeps the plain source folder.
					if (!string.IsNullOrWhiteSpace(m_DBPara.Reader["QuellverzeichnisSYVELIO"].ToString()))
					{
						tmpExportDatei.m_Quellverzeichnis = QuellverzeichnisSYVELIO;
					}
					else
					{
						tmpExportDatei.m_Quellverzeichnis = Quellverzeichnis;
					}
				}
				else
				{
					tmpExportDatei.m_Quellverzeichnis = Quellverzeichnis;
				}
				tmpExport.m_Dateien.Add(tmpExportDatei);
			}
			if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed) { m_DBPara.Reader.Close(); }

			// The export is added only after both queries have succeeded and its file rows have
			// been read.
			m_Exporte.Add(tmpExport);

			if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("  ENDE: \t- Hole Export '{0}' -", Id)); }

			return true;
		}

		/// <summary>
		/// Each archive is built on its own. A failed one sets the error flag and the loop
		/// continues, so this method always returns true.
		/// </summary>
		private bool ErstelleAlleZIP()
		{
			foreach (Export zip in m_Exporte)
			{
				if(!ErstelleZIP(zip)) {
					if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  ZIP konnte nicht erstellt werden!"); }
					m_fgFehlerAufgetreten = true;
				}
			}

			return true;
		}

		/// <summary>
		/// Collects the matching files from every file row into one in-memory archive and saves it
		/// only if at least one file matched. Returns false when the output folder is missing or
		/// any exception occurs, which the caller records as an error.
		/// </summary>
		private bool ErstelleZIP(Export export)
		{
			if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("  START:\t- Erstelle ZIP '{0}' -", export.m_Id)); }

			if (!Directory.Exists(export.m_Verzeichnis))
			{
				if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  Zielverzeichnis des ZIP-Archives existiert nicht!"); }
				if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Verzeichnis: {0}", export.m_Verzeichnis)); }
				return false;
			}

			string ZIPDatei = Path.Combine(export.m_Verzeichnis, export.m_DateiName);

			int summeDateien = 0;

			try
			{
				using (ZipFile zip = new ZipFile())
				{
					foreach (ExportDateien tmpDatei in export.m_Dateien)
					{
						// A missing source folder skips only that file row, with a warning; the
						// other rows still feed the archive.
						if (!Directory.Exists(tmpDatei.m_Quellverzeichnis))
						{
							if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "        \t  Quellverzeichnis existiert nicht!"); }
							if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("        \t  Verzeichnis: '{0}'", tmpDatei.m_Quellverzeichnis)); }
							m_fgWarnungenAufgetreten = true;

							continue;
						}

						string[] arrDateien;
						// The Dateien value is split on '|', so "*.txt|*.csv" gives two patterns,
						// and blank segments such as the empty one after a trailing '|' are
						// skipped.
						if (tmpDatei.m_Dateien.Contains('|'))
						{
							arrDateien = tmpDatei.m_Dateien.Split('|');
						}
						else
						{
							arrDateien = new string[] { tmpDatei.m_Dateien };
						}

						foreach (string dateiSuche in arrDateien)
						{
							if (string.IsNullOrWhiteSpace(dateiSuche)) { continue; }

							if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("        \t  Quelldatei(en):     '{0}'", Path.Combine(tmpDatei.m_Quellverzeichnis, dateiSuche))); }

							// Patterns match only files in the source folder itself, not in its
							// subfolders.
							string[] arrQuellDateien = Directory.GetFiles(
								tmpDatei.m_Quellverzeichnis,
								dateiSuche,
								System.IO.SearchOption.TopDirectoryOnly
							);

							// A pattern without matches is passed over silently; only a total of
							// zero files across all rows produces a warning.
							if (arrQuellDateien.Length <= 0) { continue; }

							if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("        \t  Zielverzeichnis: '{0}'", tmpDatei.m_Zielverzeichnis)); }

							summeDateien += arrQuellDateien.Length;
							foreach (string quellDatei in arrQuellDateien)
							{
								if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("        \t  Datei:     '{0}'", quellDatei)); }

								// The second argument is the folder inside the archive, so every
								// file from one row lands under that row's Zielverzeichnis.
								zip.AddFile(quellDatei, tmpDatei.m_Zielverzeichnis);
							}
						}
					}

					// When nothing matched, no file is written, and any archive already at
					// ZIPDatei is left untouched.
					if (summeDateien > 0)
					{
						// An existing archive is deleted first, so the saved file replaces it.
						if(File.Exists(ZIPDatei)) {
							File.Delete(ZIPDatei);
						}
						zip.Save(ZIPDatei);
					}
					else
					{
						if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "        \t  Keine Dateien zum Zippen gefunden!"); }
						if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("        \t  Zip-Datei: '{0}'", ZIPDatei)); }
						m_fgWarnungenAufgetreten = true;
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception while adding or saving ends only this archive; the caller then
				// moves on to the next one.
				if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Dateien konnten nicht gezippt werden! Ausnahme:\r\n\r\n{0}\r\n", ex.Message.ToString())); }
				if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Zip-Datei:       '{0}'", ZIPDatei)); }
				return false;
			}

			if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("  ENDE: \t- Erstelle ZIP '{0}' -", export.m_Id)); }

			return true;
		}

		/// <summary>
		/// Reads the encrypted password from the PasswortParameterMdb setting in the executing
		/// assembly's .config file and decrypts it with TripleDes. It then builds the Jet
		/// connection string from the provider, the database path and the password.
		/// </summary>
		private string GibVerbindungsString(string MDBPfad)
		{
			try
			{
				string Passwort = StringVerschluesselung.TripleDes.Decrypt(ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location).AppSettings.Settings["PasswortParameterMdb"].Value);
				return string.Format("{0};Data Source={1};Persist Security Info=False;Jet OLEDB:Database Password={2}", m_JetProvider, MDBPfad, Passwort);
			}
			catch (NullReferenceException)
			{
				// A missing setting makes Settings[...] return null and .Value throw. The hint is
				// logged and the exception is rethrown for Init to catch, which ends the run.
				if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t  App-Export wird beendet. Gibt es in der app.config einen Eintrag \"PasswortParameterMdb\"?"); }
				throw;
			}
		}

		/// <summary>
		/// Closes both connections whether or not they were opened, and always returns true.
		/// </summary>
		private bool VerbindungenSchliessen()
		{
			if (m_DBPara != null) { m_DBPara.Schliessen(); }
			if (m_DBParaKunde != null) { m_DBParaKunde.Schliessen(); }

			return true;
		}
	}
}
