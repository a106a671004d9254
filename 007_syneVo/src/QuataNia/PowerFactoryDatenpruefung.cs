/*
 * Checks transformer master data for completeness and records the result. Ausfuehren drives one
 * run: it reads two check switches from general parameters and loads station and plant
 * transformers into lists through configurable SQL. It then checks each record's vector group,
 * switch flag and numeric ratings, and collects every finding as a text line in m_ProtokollZeilen.
 * The lines go to a log file in the temp folder, the run's status is written as an update or
 * insert keyed by the day, and the log is registered in the document database and copied into the
 * document folder before it is opened. Fault flags, the line list and the log path are instance
 * state shared by these steps, so they must run in the order Ausfuehren uses.
 */
using System;
using System.IO;
using SYVELIO;
using syneVo;
using DBFactory = syneVo.DBFactory;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;


namespace QuataNia
{
	public class PowerFactoryDatenpruefung
	{
        #region Membervariablen

        /// <summary>
        /// Optional output box; when null, the three screen listing methods return true without
        /// writing, so a run without a box still succeeds.
        /// </summary>
        public TextBox m_Ausgabe;
		private FormHaupt m_FormHaupt;
		public  DBFactory m_DB;
		private string    m_Status;
		private string    m_ProtokollPfad;
		/// <summary>
		/// Writer for the log file; stays null if the constructors could not create the file, and
		/// ProtokollSchreiben closes it, so one instance writes its log once.
		/// </summary>
		StreamWriter      m_Protokoll;
		private string    m_ProtokollDateiName;

		// Trafos
		private List<Stationstrafo> m_StationsTrafos;
		/// <summary>
		/// Filled by HoleWerksTrafoDaten, which clears the list on each load.
		/// </summary>
		private List<Werkstrafo>    m_WerksTrafos;

		// Ergebnisliste
		List<string> m_ProtokollZeilen;

        // Provider / Verbindung
		public string m_Provider = "System.Data.OleDb";
		/// <summary>
		/// Connection settings used only by the constructor that takes just a TextBox and builds
		/// its own DBFactory.
		/// </summary>
		public string m_VerbStr  = "Provider=OraOLEDB.Oracle.1;Data Source=oradb.example;User Id=<USER>;Password=<PASSWORD>";
		
		/// <summary>
		/// The run's day as dd.MM.yyyy text. It is fixed at construction and used for the file
		/// name, the stored check date and the document label.
		/// </summary>
		private string m_Datum;
		/// <summary>
		/// A fresh GUID per instance keeps log file names unique when several checks run on the
		/// same day.
		/// </summary>
		private string m_Guid;
		/// <summary>
		/// The winding symbols that PruefeSchaltgruppe combines in pairs; LadeSchaltungen must fill
		/// it before any check runs.
		/// </summary>
		private List<string> m_Schaltungen;
		/// <summary>
		/// Distinct dates of stored checks, newest first, filled by HolePruefungen and read by
		/// PruefungVorhanden.
		/// </summary>
		private List<DateTime> m_Pruefungen;

		/// <summary>
		/// When true, Ausfuehren also lists transformer numbers and log lines in m_Ausgabe.
		/// </summary>
		private bool m_fgDebug = false;
		/// <summary>
		/// These two fault flags are only set to true during checks, and SetzeStatus maps their
		/// four combinations to m_Status.
		/// </summary>
		private bool m_fgStationsTrafosFehlerhaft;
		private bool m_fgWerksTrafosFehlerhaft;

		/// <summary>
		/// Both switches default to true and are overwritten from general parameters at the start
		/// of each run.
		/// </summary>
		private bool m_fgPruefeKupferverlust = true;
		private bool m_fgPruefeEisenverlust  = true;

        #endregion

        #region Konstruktoren

        /// <summary>
        /// Builds and connects its own DBFactory from m_Provider and m_VerbStr. A failed connection
        /// only shows a message, and construction continues.
        /// </summary>
        public PowerFactoryDatenpruefung(TextBox Ausgabe)
		{
			m_Ausgabe = Ausgabe;

			m_fgDebug = true;

			m_DB     = new DBFactory();

			// Connection failure does not abort construction; later queries through m_DB then
			// report the failure themselves.
			if (!m_DB.Verbinden(m_Provider, m_VerbStr))
			{
				MeldungsFenster.Zeigen("Verbindung zur Datenbank fehlgeschlagen!");
			}

			m_fgStationsTrafosFehlerhaft = false;
			m_fgWerksTrafosFehlerhaft    = false;

			m_Datum             = DateTime.Now.ToString("dd.MM.yyyy");

			m_Guid              = System.Guid.NewGuid().ToString();

			// Name pattern: PowerFactoryPruefung_ followed by the day text, an underscore, the
			// GUID and .txt. DokumentenImport reuses this name for the copy in the document
			// folder.
			m_ProtokollDateiName = "PowerFactoryPruefung_" + m_Datum + "_" + m_Guid + ".txt";

			m_ProtokollPfad      = Path.Combine(Path.GetTempPath(), m_ProtokollDateiName);

			try
			{
				// Creating the writer here opens the temp file for the whole run; if this throws,
				// only a message is shown and m_Protokoll stays null.
				m_Protokoll = new StreamWriter(m_ProtokollPfad);
			}
			catch
			{
				MeldungsFenster.Zeigen("Datei " + m_ProtokollPfad + " konnte nicht erstellt werden!");
			}

		}


        /// <summary>
        /// Shares the main form's database object instead of opening a connection, and writes its
        /// listings to the given TextBox.
        /// </summary>
        public PowerFactoryDatenpruefung(FormHaupt     frmHaupt,
		                                 TextBox       Ausgabe)
		{

			m_Ausgabe = Ausgabe;

			m_fgDebug = true;

			m_FormHaupt  = frmHaupt;
			m_DB         = m_FormHaupt.m_DB;

			m_fgStationsTrafosFehlerhaft = false;
			m_fgWerksTrafosFehlerhaft    = false;

			m_Datum             = DateTime.Now.ToString("dd.MM.yyyy");

			m_Guid              = System.Guid.NewGuid().ToString();

			m_ProtokollDateiName = "PowerFactoryPruefung_" + m_Datum + "_" + m_Guid + ".txt";

			m_ProtokollPfad      = Path.Combine(Path.GetTempPath(), m_ProtokollDateiName);

			try
			{
				m_Protokoll = new StreamWriter(m_ProtokollPfad);
			}
			catch
			{
				MeldungsFenster.Zeigen("Datei " + m_ProtokollPfad + " konnte nicht erstellt werden!");
			}

		}


		/// <summary>
		/// Variant without an output box: debug listing is off and every screen output step is
		/// skipped.
		/// </summary>
		public PowerFactoryDatenpruefung(FormHaupt     frmHaupt)
		{

			m_Ausgabe = null;

			m_fgDebug = false;

			m_FormHaupt  = frmHaupt;
			m_DB         = m_FormHaupt.m_DB;

			m_fgStationsTrafosFehlerhaft = false;
			m_fgWerksTrafosFehlerhaft    = false;

			m_Datum             = DateTime.Now.ToString("dd.MM.yyyy");

			m_Guid              = System.Guid.NewGuid().ToString();

			m_ProtokollDateiName = "PowerFactoryPruefung_" + m_Datum + "_" + m_Guid + ".txt";

			m_ProtokollPfad      = Path.Combine(Path.GetTempPath(), m_ProtokollDateiName);

			try
			{
				m_Protokoll = new StreamWriter(m_ProtokollPfad);
			}
			catch
			{
				MeldungsFenster.Zeigen("Datei " + m_ProtokollPfad + " konnte nicht erstellt werden!");
			}

		}

		#endregion


		#region Ausführen


		/// <summary>
		/// Runs one complete check and returns false at the first failing step, after showing a
		/// message for it. The order matters: the log must be written and closed before
		/// DokumentenImport copies it, SetzeStatus and HolePruefungen must run before
		/// ErzeugePruefungSQL, and LadeSchaltungen must run before the checks. Fault flags are
		/// never reset here, so a second call on the same instance keeps earlier faults.
		/// </summary>
		public bool Ausfuehren()
		{
			if (m_Ausgabe != null)
			{
				m_Ausgabe.Text = "";
			}
			// A new list per run, so findings from an earlier call are not written again.
			m_ProtokollZeilen = new List<string>();
			
			// Must precede the checks, because PruefeSchaltgruppe compares against m_Schaltungen.
			LadeSchaltungen();
			
			// Both return values are ignored; these methods always return true.
			GibParameterKupferverlust();
			GibParameterEisenverlust();

            if (!HoleStationsTrafoDaten())
            {
				MeldungsFenster.Zeigen("Fehler beim Holen der Stationstrafodaten!");
				return false;
			}

			if (!HoleWerksTrafoDaten())
			{
				MeldungsFenster.Zeigen("Fehler beim Holen der Werkstrafodaten!");
				return false;
			}

			if (m_fgDebug)
			{
				if (!StationstrafoDatenAusgeben())
				{
					MeldungsFenster.Zeigen("Stationstrafodaten konnten nicht ausgegeben werden!");
					return false;
				}

				if (!WerkstrafoDatenAusgeben())
				{
					MeldungsFenster.Zeigen("Werkstrafodaten konnten nicht ausgegeben werden!");
					return false;
				}
			}

			if (!PruefeStationstrafos())
			{
				MeldungsFenster.Zeigen("Fehler beim Prüfen der Stationstrafodaten!");
				return false;
			}

			if (!PruefeWerkstrafos())
			{
				MeldungsFenster.Zeigen("Fehler beim Prüfen der Werkstrafodaten!");
				return false;
			}

			if (m_fgDebug)
			{
				if (!ProtokollAusgeben())
				{
					MeldungsFenster.Zeigen("Protokoll konnten nicht ausgegeben werden!");
					return false;
				}
			}

			// Writes and closes the temp log; after this, m_Protokoll cannot be written again.
			if (!ProtokollSchreiben())
			{
				MeldungsFenster.Zeigen("Protokoll konnte nicht in Datei geschrieben werden!");
				return false;
			}

			// Derives m_Status from the fault flags set by the two check passes.
			SetzeStatus();
			
			// Loads existing check dates so that ErzeugePruefungSQL can choose between update and
			// insert for today.
			if (!HolePruefungen())
			{
				MeldungsFenster.Zeigen("Daten der vorhandenen Prüfungen konnten nicht ermittelt werden!");
				return false;
			}

			string sql = ErzeugePruefungSQL();

			if (!SQLAusfuehren(sql))
			{
				MeldungsFenster.Zeigen("Prüfungsdatensatz konnte nicht geschrieben werden!");
				return false;
			}

			if (!this.DokumentenImport())
			{
				MeldungsFenster.Zeigen("Dokumentenimport fehlgeschlagen!");
				return false;
			}

			// Reloads the main form's table so that the new or updated check row is shown.
			m_FormHaupt.cmTabelleNeuLaden(null, null);	
			
			try
			{
				// By now DokumentenImport has pointed m_ProtokollPfad at the copy in the document
				// folder, so that copy is opened, not the temp file.
				Process.Start(m_ProtokollPfad);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
				return false;
			}

			return true;
		}


		

		/// <summary>
		/// Only the exact parameter value "0" turns the copper loss check off. The default "1", or
		/// any other text left in Wert, keeps it on. Always returns true.
		/// </summary>
		private bool GibParameterKupferverlust()
		{
			string Wert = "1";

			m_FormHaupt.GibParAllg("Strom > Power Factory Prüfung > Prüfe Kupferverlust", ref Wert, false);

			if (Wert == "0")
			{
				m_fgPruefeKupferverlust = false;
			}
			else
			{
				m_fgPruefeKupferverlust = true;
			}

			return true;
		}

		/// <summary>
		/// Same rule as for copper loss: only "0" disables the iron loss check, and the method
		/// always returns true.
		/// </summary>
		private bool GibParameterEisenverlust()
		{
			string Wert = "1";

			m_FormHaupt.GibParAllg("Strom > Power Factory Prüfung > Prüfe Eisenverlust", ref Wert, false);

			if (Wert == "0")
			{
				m_fgPruefeEisenverlust = false;
			}
			else
			{
				m_fgPruefeEisenverlust = true;
			}

			return true;
		}

		/// <summary>
		/// The literal is passed by ref as the starting value, and the returned text is whatever
		/// GibParAllg leaves in it. A false return only shows a message and does not stop the run.
		/// Column names read later in HoleStationsTrafoDaten must exist in whichever query is used.
		/// </summary>
		private string GibStationsTrafosSQL()
		{

			string sql = @"
SELECT
  t.TRAFONUMMER_LORBEVEL,
  t.BEZEICHNUNG,
  
  stat.nummer AS StatNr,
  stat.name AS StatName,
  lag.name AS Lager,
  
  t.SCHALTGRUPPE,
  t.UMSCHALTBAR,
  t.KURZSCHLUSSSPANNUNG,
  t.EISENVERLUST,
  t.KUPFERVERLUST,
  t.NENNLEISTUNG,
  t.NENNSPANNUNG_OBERSPANNUNG,
  t.NENNSPANNUNG_UNTERSPANNUNG,
  
  t.ID,
  stat.id AS ID_STATION
FROM
  T_STROM_STAT_TRAFOS t
  LEFT JOIN (SELECT
               s.id,
               s.nummer,
               s.name,
               st.id_trafo
             FROM
               T_STROM_STAT_STATIONEN s,
               T_STROM_STAT_STATIONEN_TRAFOS st
             WHERE
               s.id = st.id_station
            ) Stat ON t.Id = Stat.id_trafo
  LEFT JOIN T_STROM_STAT_TRAFO_LAGER Lag ON Lag.id = t.id_lager
WHERE
     Status IS NULL
  OR Status <> 'entsorgt'
ORDER BY
  t.TRAFONUMMER_LORBEVEL,
  t.BEZEICHNUNG
";
			// The parameter path is a fixed key; changing it here means the configured query is no
			// longer found.
			if (!m_FormHaupt.GibParAllg("Strom > Power Factory Prüfung > SQL Stationstrafos", ref sql, false))
			{
				MeldungsFenster.Zeigen("Parameter für den Stationstrafos SQL nicht gefunden!" +
				                       "\r\n" + 
				                       "Bitte prüfen Sie den allgemeinen Parameter:" +
				                       "\r\n\r\n" +
				                       "Strom > Power Factory Prüfung > SQL Stationstrafos"
				                      );
			}

			return sql;
		}

		/// <summary>
		/// Same ref pattern as the station query. HoleWerksTrafoDaten reads its columns by the
		/// names selected here.
		/// </summary>
		private string GibWerksTrafosSQL()
		{

			string sql = @"
SELECT
 t.ID_GUID,
 t.LORBEVEL_SV_NR,
 t.NAME,

 t.ID_ORT,
 uw.NAME AS WERK,
 
 t.BAUJAHR,
 t.HERSTELLER,
 t.SCHALTGRUP, 
 t.KVA_NENN, 
 t.UKN_VH,
 t.OSNV_STU14, 
 t.USNV, 
 t.UEBERSETST,
 t.PO_FE_,
 t.PK_CU_

FROM 
 T_STROM_WERK_TRAFOS t
 LEFT JOIN T_STROM_WERK_UMSPANNWERKE uw ON uw.ID_GUID = t.ID_ORT

ORDER BY 
 t.LORBEVEL_SV_NR
";
			if (!m_FormHaupt.GibParAllg("Strom > Power Factory Prüfung > SQL Werkstrafos", ref sql, false))
			{
				MeldungsFenster.Zeigen("Parameter für den Werkstrafos SQL nicht gefunden!" +
				                       "\r\n" + 
				                       "Bitte prüfen Sie den allgemeinen Parameter:" +
				                       "\r\n\r\n" +
				                       "Strom > Power Factory Prüfung > SQL Werkstrafos"
				                      );
			}
			return sql;
		}

		/// <summary>
		/// Placeholders start with ^. Quoted ones receive text escaped by SqlText; ErstelltAm,
		/// ErfasstAm and Aufnahmedatum are unquoted because DokumentenImport replaces them with a
		/// CDATE(...) expression.
		/// </summary>
		private string GibDokuInsertSQLVorlage()
		{
			string sql = @"
INSERT INTO `T_Dokumente`
		(`Ordner`
		,`Bezeichnung`
		,`DateiName`
		,`ErstelltAm`
		,`ErfasstAm`
		,`ErfasstVon`
		,`Bemerkung`
		,`DateiPfadOri`
		,`UDVVerweis`
		,`UDVSchluesselFeld`
		,`UDVSchluesselWert`
		,`ObjektBezeichner`
		,`UDVTabId`
		,`UDVBezeichnerPfad`
		,`Aufnahmedatum`)
	VALUES
		('^Ordner'
		,'^Bezeichnung'
		,'^DateiName'
		,^ErstelltAm
		,^ErfasstAm
		,'^ErfasstVon'
		,'^Bemerkung'
		,'^DateiPfadOri'
		,'^UDVVerweis'
		,'^UDVSchluesselFeld'
		,'^UDVSchluesselWert'
		,'^ObjektBezeichner'
		,'^UDVTabId'
		,'^UDVBezeichnerPfad'
		,^Aufnahmedatum
		)
";
			if (!m_FormHaupt.GibParAllg("Strom > Power Factory Prüfung > Dokumenten Insert SQL Vorlage", ref sql, false))
			{
				MeldungsFenster.Zeigen("Parameter für den Dokumenten Insert SQL nicht gefunden!" +
				                       "\r\n" + 
				                       "Bitte prüfen Sie den allgemeinen Parameter:" +
				                       "\r\n\r\n" +
				                       "Strom > Power Factory Prüfung > Dokumenten Insert SQL Vorlage"
				                      );
			}

			return sql;
		}

		/// <summary>
		/// Replaces the station list with the current query result. The reader is closed on every
		/// exit path. A result with no rows returns true and leaves the list empty, so the check
		/// pass just writes its header and footer.
		/// </summary>
		private bool HoleStationsTrafoDaten()
		{
			if (m_StationsTrafos != null)
			{
				m_StationsTrafos.Clear();
			}
			else
			{
				m_StationsTrafos = new List<Stationstrafo>();
			}

			string sql = GibStationsTrafosSQL();

			if (!m_DB.SQLAbfrage(sql))
			{
				if (m_DB.Reader != null)
				{
					if (!m_DB.Reader.IsClosed) m_DB.Reader.Close();
				}
				return false;
			}

			// HasRows is read only after a successful query, so Reader is expected to be set here.
			if (!m_DB.Reader.HasRows)
			{
				if (m_DB.Reader != null)
				{
					if (!m_DB.Reader.IsClosed) m_DB.Reader.Close();
				}
				return true;
			}

			while (m_DB.Reader.Read())
			{
				Stationstrafo trafo    = new Stationstrafo();

				// Every column is read through ToString().Trim(), so database nulls become empty
				// strings rather than null. This keeps Trim in the check methods from throwing.
				trafo.m_ID             = m_DB.Reader["ID"].ToString().Trim();
				trafo.m_NummerLORBEVEL      = m_DB.Reader["TRAFONUMMER_LORBEVEL"].ToString().Trim();
				trafo.m_Bezeichnung    = m_DB.Reader["BEZEICHNUNG"].ToString().Trim();
				trafo.m_ID_Station     = m_DB.Reader["ID_STATION"].ToString().Trim();
				trafo.m_Stationsnummer = m_DB.Reader["STATNR"].ToString().Trim();
				trafo.m_Stationsname   = m_DB.Reader["STATNAME"].ToString().Trim();
				trafo.m_Stationsart    = m_DB.Reader["STATART"].ToString().Trim();
				trafo.m_Lager          = m_DB.Reader["LAGER"].ToString().Trim();
				trafo.m_Schaltgruppe   = m_DB.Reader["SCHALTGRUPPE"].ToString().Trim();
				trafo.m_Umschaltbar    = m_DB.Reader["UMSCHALTBAR"].ToString().Trim();
				// DoubleAusString turns an empty value into Double.MinValue and unparseable text
				// into 0; both fail PruefeZahlenwert later.
				trafo.m_Kurzschlussspannung = DoubleAusString(m_DB.Reader["KURZSCHLUSSSPANNUNG"].ToString().Trim());
				trafo.m_Eisenverlust        = DoubleAusString(m_DB.Reader["EISENVERLUST"].ToString().Trim());
				trafo.m_Kupferverlust       = DoubleAusString(m_DB.Reader["KUPFERVERLUST"].ToString().Trim());
				trafo.m_Nennleistung     = DoubleAusString(m_DB.Reader["NENNLEISTUNG"].ToString().Trim());
				trafo.m_Nennspannung_OS  = DoubleAusString(m_DB.Reader["NENNSPANNUNG_OBERSPANNUNG"].ToString().Trim());
				trafo.m_Nennspannung_US  = DoubleAusString(m_DB.Reader["NENNSPANNUNG_UNTERSPANNUNG"].ToString().Trim());

				m_StationsTrafos.Add(trafo);
			}

			if (m_DB.Reader != null)
			{
				if (!m_DB.Reader.IsClosed) m_DB.Reader.Close();
			}

			return true;
		}

		
		/// <summary>
		/// Same load pattern as HoleStationsTrafoDaten, against the plant transformer query: clear
		/// or create the list, close the reader on every exit, and return true on no rows.
		/// </summary>
		private bool HoleWerksTrafoDaten()
		{
			if (m_WerksTrafos != null)
			{
				m_WerksTrafos.Clear();
			}
			else
			{
				m_WerksTrafos = new List<Werkstrafo>();
			}

			string sql = GibWerksTrafosSQL();

			if (!m_DB.SQLAbfrage(sql))
			{
				if (m_DB.Reader != null)
				{
					if (!m_DB.Reader.IsClosed) m_DB.Reader.Close();
				}
				return false;
			}

			if (!m_DB.Reader.HasRows)
			{
				if (m_DB.Reader != null)
				{
					if (!m_DB.Reader.IsClosed) m_DB.Reader.Close();
				}
				return true;
			}

			while (m_DB.Reader.Read())
			{
				Werkstrafo werk        = new Werkstrafo();

				werk.m_ID_GUID         = m_DB.Reader["ID_GUID"].ToString().Trim();
				werk.m_NummerLORBEVEL       = m_DB.Reader["LORBEVEL_SV_NR"].ToString().Trim();
				werk.m_Name            = m_DB.Reader["NAME"].ToString().Trim();
				werk.m_ID_Ort          = m_DB.Reader["ID_ORT"].ToString().Trim();
				werk.m_Werksname       = m_DB.Reader["WERK"].ToString().Trim();
				werk.m_Baujahr         = m_DB.Reader["BAUJAHR"].ToString().Trim();
				werk.m_Hersteller      = m_DB.Reader["HERSTELLER"].ToString().Trim();
				werk.m_Schaltgruppe    = m_DB.Reader["SCHALTGRUP"].ToString().Trim();
				werk.m_Nennleistung    = DoubleAusString(m_DB.Reader["KVA_NENN"].ToString().Trim());
				werk.m_Kurzschlussspannung = DoubleAusString(m_DB.Reader["UKN_VH"].ToString().Trim());
				werk.m_Nennspannung_OS_14  = DoubleAusString(m_DB.Reader["OSNV_STU14"].ToString().Trim());
				werk.m_Nennspannung_US = DoubleAusString(m_DB.Reader["USNV"].ToString().Trim());
				werk.m_UebersetzungStufe   = m_DB.Reader["UEBERSETST"].ToString().Trim();
				werk.m_Po_Fe             = DoubleAusString(m_DB.Reader["PO_FE_"].ToString().Trim());
				werk.m_Pk_Cu            = DoubleAusString(m_DB.Reader["PK_CU_"].ToString().Trim());
				
				m_WerksTrafos.Add(werk);

			}

			if (m_DB.Reader != null)
			{
				if (!m_DB.Reader.IsClosed) m_DB.Reader.Close();
			}

			return true;
		}


		/// <summary>
		/// Collects the distinct stored check dates, newest first. Each value is parsed by
		/// DateTimeAusString, so unreadable dates become DateTime.MinValue instead of failing the
		/// load.
		/// </summary>
		private bool HolePruefungen()
		{
			if (m_Pruefungen != null)
			{
				m_Pruefungen.Clear();
			}
			else
			{
				m_Pruefungen = new List<DateTime>();
			}

			string sql = "SELECT DISTINCT DATUM FROM T_STROM_POWERFACTORY_PRUEFUNG ORDER BY 1 DESC";

			if (!m_DB.SQLAbfrage(sql))
			{
				if (m_DB.Reader != null)
				{
					if (!m_DB.Reader.IsClosed) m_DB.Reader.Close();
				}
				return false;
			}

			if (!m_DB.Reader.HasRows)
			{
				if (m_DB.Reader != null)
				{
					if (!m_DB.Reader.IsClosed) m_DB.Reader.Close();
				}
				return true;
			}

			while (m_DB.Reader.Read())
			{
				m_Pruefungen.Add(DateTimeAusString(m_DB.Reader["DATUM"].ToString().Trim()));
			}

			if (m_DB.Reader != null)
			{
				if (!m_DB.Reader.IsClosed) m_DB.Reader.Close();
			}

			return true;
		}

		/// <summary>
		/// Matches stored check dates against m_Datum as dd.MM.yyyy text. m_Datum is fixed in
		/// the constructor, so a run that passes midnight still books the result under the start
		/// day. A stored date that could not be parsed is DateTime.MinValue and never matches a
		/// current day.
		/// </summary>
		private bool PruefungVorhanden()
		{
			foreach(DateTime pr in m_Pruefungen)
			{
				if (pr.ToString("dd.MM.yyyy") == m_Datum)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Keeps one status per day. If today's date is already stored, its STATUS is updated;
		/// otherwise a row is inserted. For example, a second run on the same day produces UPDATE
		/// ... WHERE DATUM = TO_DATE('dd.MM.yyyy text', 'DD.MM.YYYY') and overwrites the first
		/// status.
		/// </summary>
		private string ErzeugePruefungSQL()
		{
			if (PruefungVorhanden())
			{
				return "UPDATE T_STROM_POWERFACTORY_PRUEFUNG SET STATUS = '" + SqlText(m_Status) + "' WHERE DATUM = TO_DATE('" + SqlText(m_Datum) + "', 'DD.MM.YYYY')";
			}
			else
			{
				return "INSERT INTO T_STROM_POWERFACTORY_PRUEFUNG (DATUM, STATUS) VALUES(TO_DATE('" + SqlText(m_Datum) + "', 'DD.MM.YYYY'), '" + SqlText(m_Status) + "')";
			}
		}

		/// <summary>
		/// Writes one log line per failed attribute of each station transformer, followed by a
		/// separator line when the transformer had any fault. Each line is prefixed with station
		/// type, station number and transformer number. Always returns true.
		/// </summary>
		private bool PruefeStationstrafos()
		{
			m_ProtokollZeilen.Add(String.Format("----------------------------------------------------------------------------------------------------"));
			m_ProtokollZeilen.Add(String.Format("Beginn Analyse Stationstrafos"));
			m_ProtokollZeilen.Add(String.Format("----------------------------------------------------------------------------------------------------"));
			
			foreach(Stationstrafo trafo in m_StationsTrafos)
			{
				// auswerten
				bool fgSchaltgruppe = PruefeSchaltgruppe(trafo.m_Schaltgruppe);
				// All checks are evaluated before the switches are applied, so a disabled check
				// only suppresses its message and fault flag.
				bool fgUmschaltbar  = PruefeUmschaltbar(trafo.m_Umschaltbar);
				
				bool fgKurzschlussspannung = PruefeZahlenwert(trafo.m_Kurzschlussspannung);
				bool fgEisenverlust        = PruefeZahlenwert(trafo.m_Eisenverlust);
				bool fgKupferverlust       = PruefeZahlenwert(trafo.m_Kupferverlust);
				
				bool fgNennleistung        = PruefeZahlenwert(trafo.m_Nennleistung);
				bool fgNennspannung_OS  = PruefeZahlenwert(trafo.m_Nennspannung_OS);
				bool fgNennspannung_US  = PruefeZahlenwert(trafo.m_Nennspannung_US);


				// A switched-off check counts as passed, so it neither logs nor marks the station
				// transformers as faulty.
				if (!m_fgPruefeEisenverlust)
				{
					fgEisenverlust  = true;
				}

				if (!m_fgPruefeKupferverlust)
				{
					fgKupferverlust = true;
				}


				if (!fgSchaltgruppe)
				{
					m_ProtokollZeilen.Add(String.Format("{0} {1}: Trafo {2}: Attribut \"Schaltgruppe\" fehlerhaft!", trafo.m_Stationsart, trafo.m_Stationsnummer, trafo.m_NummerLORBEVEL));
				}

				if (!fgUmschaltbar)
				{
					m_ProtokollZeilen.Add(String.Format("{0} {1}: Trafo {2}: Attribut \"Umschaltbar\" nicht gesetzt!", trafo.m_Stationsart, trafo.m_Stationsnummer, trafo.m_NummerLORBEVEL));
				}
				
				if (!fgKurzschlussspannung)
				{
					m_ProtokollZeilen.Add(String.Format("{0} {1}: Trafo {2}: Attribut \"Kurzschlussspannung\" nicht gesetzt!", trafo.m_Stationsart, trafo.m_Stationsnummer, trafo.m_NummerLORBEVEL));
				}
				
				if (!fgEisenverlust)
				{
					m_ProtokollZeilen.Add(String.Format("{0} {1}: Trafo {2}: Attribut \"Eisenverlust\" nicht gesetzt!", trafo.m_Stationsart, trafo.m_Stationsnummer, trafo.m_NummerLORBEVEL));
				}
				
				if (!fgKupferverlust)
				{
					m_ProtokollZeilen.Add(String.Format("{0} {1}: Trafo {2}: Attribut \"Kupferverlust\" nicht gesetzt!", trafo.m_Stationsart, trafo.m_Stationsnummer, trafo.m_NummerLORBEVEL));
				}
				
				if (!fgNennleistung)
				{
					m_ProtokollZeilen.Add(String.Format("{0} {1}: Trafo {2}: Attribut \"Nennleistung\" nicht gesetzt!", trafo.m_Stationsart, trafo.m_Stationsnummer, trafo.m_NummerLORBEVEL));
				}
				
				if (!fgNennspannung_OS)
				{
					m_ProtokollZeilen.Add(String.Format("{0} {1}: Trafo {2}: Attribut \"Nennspannung oberspannungsseitig\" nicht gesetzt!", trafo.m_Stationsart, trafo.m_Stationsnummer, trafo.m_NummerLORBEVEL));
				}
				
				if (!fgNennspannung_US)
				{
					m_ProtokollZeilen.Add(String.Format("{0} {1}: Trafo {2}: Attribut \"Nennspannung unterspannungsseitig\" nicht gesetzt!", trafo.m_Stationsart, trafo.m_Stationsnummer, trafo.m_NummerLORBEVEL));
				}
				
				// The flag only ever goes from false to true, so one faulty transformer marks the
				// whole group.
				if (!fgSchaltgruppe || !fgUmschaltbar || !fgKurzschlussspannung || !fgEisenverlust || !fgKupferverlust || !fgNennleistung || !fgNennspannung_OS || !fgNennspannung_US)
				{
					m_fgStationsTrafosFehlerhaft = true;
					m_ProtokollZeilen.Add(String.Format("----------------------------------------------------------------------------------------------------", trafo.m_NummerLORBEVEL));
				}

			}

			m_ProtokollZeilen.Add(String.Format("Ende Analyse Stationstrafos"));
			m_ProtokollZeilen.Add(String.Format("----------------------------------------------------------------------------------------------------"));
			return true;
		}

		
		/// <summary>
		/// Plant transformers are checked on vector group, rated power and the two rated voltages;
		/// Po_Fe and Pk_Cu are loaded but not checked. Findings are prefixed only by the
		/// transformer number. Always returns true.
		/// </summary>
		private bool PruefeWerkstrafos()
		{
			m_ProtokollZeilen.Add(String.Format("----------------------------------------------------------------------------------------------------"));
			m_ProtokollZeilen.Add(String.Format("Beginn Analyse Werkstrafos"));
			m_ProtokollZeilen.Add(String.Format("----------------------------------------------------------------------------------------------------"));
			
			foreach(Werkstrafo trafo in m_WerksTrafos)
			{
				// auswerten
				bool fgSchaltgruppe = PruefeSchaltgruppe(trafo.m_Schaltgruppe);
				
				bool fgNennleistung        = PruefeZahlenwert(trafo.m_Nennleistung);
				bool fgNennspannung_OS_14  = PruefeZahlenwert(trafo.m_Nennspannung_OS_14);
				bool fgNennspannung_US  = PruefeZahlenwert(trafo.m_Nennspannung_US);

				bool fgKurzschlussspannung = true;

				if (!fgSchaltgruppe)
				{
					m_ProtokollZeilen.Add(String.Format("Trafo {0}: Attribut \"Schaltgruppe\" fehlerhaft!", trafo.m_NummerLORBEVEL));
				}
				
				if (!fgNennleistung)
				{
					m_ProtokollZeilen.Add(String.Format("Trafo {0}: Attribut \"Nennleistung\" nicht gesetzt!", trafo.m_NummerLORBEVEL));
				}
				
				if (!fgNennspannung_OS_14)
				{
					m_ProtokollZeilen.Add(String.Format("Trafo {0}: Attribut \"Stufe 14 - Nennoberspannung\" nicht gesetzt!", trafo.m_NummerLORBEVEL));
				}
				
				if (!fgNennspannung_US)
				{
					m_ProtokollZeilen.Add(String.Format("Trafo {0}: Attribut \"Nennspannung unterspannungsseitig\" nicht gesetzt!", trafo.m_NummerLORBEVEL));
				}
				
				if (!fgKurzschlussspannung)
				{
					m_ProtokollZeilen.Add(String.Format("Trafo {0}: Attribut \"Kurzschlussspannung\" nicht gesetzt!", trafo.m_NummerLORBEVEL));
				}
				
				if (!fgSchaltgruppe || !fgNennleistung || !fgNennspannung_OS_14 || !fgNennspannung_US || !fgKurzschlussspannung)
				{
					m_fgWerksTrafosFehlerhaft = true;
					m_ProtokollZeilen.Add(String.Format("----------------------------------------------------------------------------------------------------", trafo.m_NummerLORBEVEL));
				}

			}

			m_ProtokollZeilen.Add(String.Format("Ende Analyse Werkstrafos"));
			m_ProtokollZeilen.Add(String.Format("----------------------------------------------------------------------------------------------------"));
			return true;
		}

		private void LadeSchaltungen()
		{
			m_Schaltungen = new List<string>();

			m_Schaltungen.Add("Y");
			m_Schaltungen.Add("YN");
			m_Schaltungen.Add("Z");
			m_Schaltungen.Add("ZN");
			m_Schaltungen.Add("D");

		}

		/// <summary>
		/// Accepts a vector group when, after removing all digits and spaces, its uppercase text
		/// equals two entries of m_Schaltungen joined together (5 x 5 = 25 pairs). For example,
		/// "Dyn5" becomes "Dyn", then "DYN" = "D" + "YN", which passes; "Yy0" becomes "YY" and
		/// passes. An empty value fails, because no pair is empty.
		/// </summary>
		private bool PruefeSchaltgruppe(string Schaltgruppe)
		{
			// Ziffern raus
			
			string c = Schaltgruppe.Trim();

			c = c.Replace("0", "");
			c = c.Replace("1", "");

			c = c.Replace("2", "");
			c = c.Replace("3", "");
			c = c.Replace("4", "");
			c = c.Replace("5", "");
			c = c.Replace("6", "");
			c = c.Replace("7", "");
			c = c.Replace("8", "");
			c = c.Replace("9", "");
			c = c.Replace(" ", "");

			foreach(string sg1 in m_Schaltungen)
			{
				foreach(string sg2 in m_Schaltungen)
				{
					if (c.ToUpper() == (sg1 + sg2))
					{
						return true;
					}
				}
				
			}
			return false;
		}

		/// <summary>
		/// Only the exact trimmed text "0" or "1" passes; empty, "true" or "2" are logged as not
		/// set.
		/// </summary>
		private bool PruefeUmschaltbar(string Umschaltbar)
		{
			
			if (Umschaltbar.Trim() == "0") return true;
			if (Umschaltbar.Trim() == "1") return true;

			return false;
		}
		
		/// <summary>
		/// Treats zero and negatives as missing. This covers both Double.MinValue for empty fields
		/// and 0 for text that failed to parse.
		/// </summary>
		private bool PruefeZahlenwert(double Zahl)
		{
			if (Zahl <= 0) return false;
			return true;
		}
		
		/// <summary>
		/// Writes and flushes line by line, returning false at the first write error without
		/// closing the writer. On success it closes the writer, which releases the temp file so
		/// DokumentenImport can copy it.
		/// </summary>
		private bool ProtokollSchreiben()
		{
			if (m_ProtokollZeilen == null) return false;

			foreach(string p in m_ProtokollZeilen)
			{
				try
				{
					m_Protokoll.WriteLine(p);
					m_Protokoll.Flush();
				}
				catch
				{
					return false;
				}

			}

			m_Protokoll.Close();
			return true;
		}

		/// <summary>
		/// The four conditions are mutually exclusive and together cover every flag combination, so
		/// exactly one assignment runs.
		/// </summary>
		private void SetzeStatus()
		{
			if (m_fgStationsTrafosFehlerhaft && m_fgWerksTrafosFehlerhaft)
			{
				m_Status = "Fehler bei den Stations- und Werkstrafos!";
			}
			
			if (m_fgStationsTrafosFehlerhaft && !m_fgWerksTrafosFehlerhaft)
			{
				m_Status = "Fehler bei den Stationstrafos!";
			}

			if (!m_fgStationsTrafosFehlerhaft && m_fgWerksTrafosFehlerhaft)
			{
				m_Status = "Fehler bei den Werkstrafos!";
			}

			if (!m_fgStationsTrafosFehlerhaft && !m_fgWerksTrafosFehlerhaft)
			{
				m_Status = "Keine Fehler.";
			}
			
		}

		/// <summary>
		/// Fills the document insert template and runs it in a transaction on the document
		/// database. It then copies the log into m_DokuVwgOrdner under the same file name. If the
		/// copy throws, the insert is rolled back, so no document row points to a missing file. On
		/// success m_ProtokollPfad is redirected to the copy.
		/// </summary>
		private bool DokumentenImport()
		{

			string docSql    = GibDokuInsertSQLVorlage();

			string DateiPfad = m_ProtokollPfad;

			string DateiPfadZiel = Path.Combine(m_FormHaupt.m_DokuVwgOrdner, m_ProtokollDateiName);
			
			string bezeichner    = m_Datum;
			// The key value stays empty, so UDVSchluesselWert is written as an empty string.
			string SchluesselFeld = "";

			// Template fuellen
			docSql = docSql.Replace("^Ordner", String.Format(""));
			docSql = docSql.Replace("^Bezeichnung", String.Format("Prüfung"));
			docSql = docSql.Replace("^DateiName", String.Format("{0}", SqlText(m_ProtokollDateiName)));
			// The three date fields use the current local short date string inside CDATE('...'),
			// so their format follows the machine's culture.
			docSql = docSql.Replace("^ErstelltAm", String.Format("CDATE('{0}')", DateTime.Now.ToShortDateString()));
			docSql = docSql.Replace("^ErfasstAm", String.Format("CDATE('{0}')", DateTime.Now.ToShortDateString()));
			docSql = docSql.Replace("^ErfasstVon", String.Format(""));
			docSql = docSql.Replace("^Bemerkung", String.Format("per Sonderfunktion erstellt"));
			docSql = docSql.Replace("^DateiPfadOri", String.Format(""));
			docSql = docSql.Replace("^UDVVerweis", String.Format("({0})({1})", SqlText(m_FormHaupt.m_TabellenInfo.Id), SqlText(bezeichner)));
			docSql = docSql.Replace("^UDVSchluesselFeld", String.Format("{0}", SqlText(m_FormHaupt.m_TabellenInfo.SchluesselFeld)));
			docSql = docSql.Replace("^UDVSchluesselWert", String.Format("{0}", SqlText(SchluesselFeld)));
			docSql = docSql.Replace("^ObjektBezeichner", String.Format("{0}: {1}", SqlText(m_FormHaupt.m_TabellenInfo.Bezeichner), SqlText(bezeichner)));
			docSql = docSql.Replace("^UDVTabId", String.Format("{0}", SqlText(m_FormHaupt.m_TabellenInfo.Id)));
			docSql = docSql.Replace("^UDVBezeichnerPfad", String.Format("[{0}: {1}]", SqlText(m_FormHaupt.m_TabellenInfo.Bezeichner), SqlText(bezeichner)));
			docSql = docSql.Replace("^Aufnahmedatum", String.Format("CDATE('{0}')", DateTime.Now.ToShortDateString()));
			
			// Handles templates loaded from the parameter that use a ^Bezeichner placeholder;
			// ^ObjektBezeichner was already replaced above, so it is not hit here.
			docSql = docSql.Replace("^Bezeichner", SqlText(bezeichner));

			m_FormHaupt.m_DBDoku.TransaktionBeginnen();
			if (!m_FormHaupt.m_DBDoku.SQLAktion(docSql))
			{
				m_FormHaupt.m_DBDoku.TransaktionAbbrechen();
				return false;
			}
			
			
			try
			{
				// File.Copy without overwrite throws if the target exists; the GUID in the file
				// name makes that unlikely.
				System.IO.File.Copy(DateiPfad, DateiPfadZiel);
			}
			catch(Exception ex)
			{
				MeldungsFenster.Zeigen("Fehler beim Kopieren der Datei!\r\nAusnahme:\r\n" + ex.ToString());
				m_FormHaupt.m_DBDoku.TransaktionAbbrechen();
				return false;
			}
			
			m_ProtokollPfad = DateiPfadZiel;
			
			m_FormHaupt.m_DBDoku.TransaktionBeenden();

			return true;

		}

		#endregion

		#region Hilfsfunktionen

		/// <summary>
		/// Empty or blank text returns Double.MinValue. Otherwise TryParse with the current culture
		/// runs, and a failed parse leaves 0. So "" gives MinValue, "abc" gives 0 and "630" gives
		/// 630.
		/// </summary>
		private double DoubleAusString(string s)
		{
			double erg = Double.MinValue;

			if (!s.Trim().Equals(""))
			{
				Double.TryParse(s, out erg);
			}

			return erg;
		}

		/// <summary>
		/// On a failed parse TryParse leaves DateTime.MinValue, and no exception is raised.
		/// </summary>
		private DateTime DateTimeAusString(string s)
		{
			DateTime erg = DateTime.MinValue;

			DateTime.TryParse(s, out erg);

			return erg;
		}

		/// <summary>
		/// Converts any value to text and doubles single quotes for use inside SQL literals: a'b
		/// becomes a''b, and a null object becomes an empty string.
		/// </summary>
		private string SqlText(object wert)
		{
			return Convert.ToString(wert).Replace("'", "''");
		}

		/// <summary>
		/// Runs one statement in its own transaction on m_DB and rolls back if the statement fails.
		/// </summary>
		private bool SQLAusfuehren(string sql)
		{
			m_DB.TransaktionBeginnen();

			if (!m_DB.SQLAktion(sql))
			{
				m_DB.TransaktionAbbrechen();
				return false;
			}
			m_DB.TransaktionBeenden();
			
			return true;
		}

		/// <summary>
		/// Lists the loaded station transformer numbers, one per line. It returns true when there
		/// is no output box, and false only when the list was never loaded.
		/// </summary>
		private bool StationstrafoDatenAusgeben()
		{
			if (m_Ausgabe == null) return true;

			if (m_StationsTrafos == null) return false;

			foreach(Stationstrafo trafo in m_StationsTrafos)
			{
				m_Ausgabe.AppendText(trafo.m_NummerLORBEVEL + "\r\n");
			}

			return true;
		}

		private bool WerkstrafoDatenAusgeben()
		{
			if (m_Ausgabe == null) return true;
			
			if (m_WerksTrafos == null) return false;
			
			foreach(Werkstrafo werk in m_WerksTrafos)
			{
				m_Ausgabe.AppendText(werk.m_NummerLORBEVEL + "\r\n");
			}
			
			return true;
		}
		
		/// <summary>
		/// Copies the collected log lines to the output box, with the same null rules as the two
		/// listing methods above.
		/// </summary>
		private bool ProtokollAusgeben()
		{
			if (m_Ausgabe == null) return true;
			
			if (m_ProtokollZeilen == null) return false;
			
			foreach(string p in m_ProtokollZeilen)
			{
				m_Ausgabe.AppendText(p + "\r\n");
			}
			
			return true;
		}


		#endregion

		#region Klassen

		/// <summary>
		/// One row of the station query. Numeric fields start at Double.MinValue so that an unset
		/// value fails PruefeZahlenwert.
		/// </summary>
		class Stationstrafo
		{
			public string m_NummerLORBEVEL;
			public string m_Bezeichnung;
			public string m_Stationsnummer;
			public string m_Stationsname;
			public string m_Stationsart;
			public string m_Lager;
			public string m_Schaltgruppe;
			public string m_Umschaltbar;
			public double m_Kurzschlussspannung;
			public double m_Eisenverlust;
			public double m_Kupferverlust;
			public double m_Nennleistung;
			public double m_Nennspannung_OS;
			public double m_Nennspannung_US;

			public string m_ID;
			public string m_ID_Station;

			public Stationstrafo()
			{
				m_NummerLORBEVEL         = "";
				m_Bezeichnung       = "";
				m_Stationsnummer    = "";
				m_Stationsname      = "";
				m_Lager             = "";
				m_Schaltgruppe      = "";
				m_Umschaltbar       = "";
				m_Kurzschlussspannung = Double.MinValue;
				m_Eisenverlust        = Double.MinValue;
				m_Kupferverlust       = Double.MinValue;
				m_Nennleistung          = Double.MinValue;
				m_Nennspannung_OS    = Double.MinValue;
				m_Nennspannung_US    = Double.MinValue;
				m_ID                = "";
				m_ID_Station        = "";
			}

		}

		/// <summary>
		/// One row of the plant query. As with Stationstrafo, numeric fields start at
		/// Double.MinValue so that unset values fail PruefeZahlenwert.
		/// </summary>
		class Werkstrafo
		{
			public string m_NummerLORBEVEL;
			public string m_Name;
			public string m_Werksname;
			public string m_Baujahr;
			public string m_Hersteller;
			public string m_Schaltgruppe;
			public double m_Nennleistung;
			public double m_Kurzschlussspannung;
			public double m_Nennspannung_OS_14;
			public double m_Nennspannung_US;
			public string m_UebersetzungStufe;
			public double m_Po_Fe;
			public double m_Pk_Cu;
			
			public string m_ID_GUID;
			public string m_ID_Ort;
			
			public Werkstrafo()
			{
				m_NummerLORBEVEL    = "";
				m_Name         = "";
				m_Werksname    = "";
				m_Baujahr      = "";
				m_Hersteller   = "";
				m_Schaltgruppe = "";
				m_Nennleistung = Double.MinValue;
				m_Kurzschlussspannung = Double.MinValue;
				m_Nennspannung_OS_14  = Double.MinValue;
				m_Nennspannung_US    = Double.MinValue;
				m_UebersetzungStufe   = "";
				m_Po_Fe              = Double.MinValue;
				m_Pk_Cu             = Double.MinValue;
				
				m_ID_GUID       = "";
				m_ID_Ort        = "";
				
			}

		}

        #endregion
    }

}
