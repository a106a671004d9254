/*
 * Runs a batch job that builds PDFs from database rows. Ausfuehren first calls the general Init,
 * then works through each PDFDatensaetze entry. For each entry it reads the table information,
 * fills a hidden DataGridView and reads the parameters and field conditions. It then handles each
 * grid row in a fixed order: gather the information, create the regular PDF, transfer it to the
 * document management and stamp who created it and when. When a field holds personal data, a
 * second data-protection PDF follows. The three constructors differ only in how the log is
 * provided and set the same defaults. Failures are logged and skip only the affected row or
 * dataset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using MoRE;
using PRJ_MoRE_UebersetzungDaten;
using PRJ_MoRE_Vorverarbeitung;
using SYVELIO;

using DevExpress.XtraEditors;

using log4net;

using Microsoft.Office.Interop.Word;

namespace syneVo
{
	public partial class PDFErzeugung
	{
		private string m_DatenQuellenName = "";
		private string m_SubSQLAlias = "";

		public string m_DokuVwgDatenquelle = "";

		private SYVELIO.Log m_Log;
		private string m_LogDatei;
		private bool m_fgLogAngezeigt;
		private bool m_fgZeigeLog;

		/// <summary>
		/// Set in each constructor, where it becomes true when either of two marker files on drive
		/// X exists; one present file is enough because the checks are joined with OR.
		/// </summary>
		private bool m_fgSYVELIO;	// Gibt es Funktion, die nur auf Systemen des Herstellers laufen soll.

		private Form m_Form;
		private DataGridView m_Grid;

		private SYVELIO.DB m_DBPara;					// Verbindung auf Datenbank MDBPara
		private SYVELIO.DB m_DBParaHerkunft;    //Verbindung auf Herkunftsdatenbank MDBPara

		private SYVELIO.DBFactory m_DB;					// Verbindung auf Datenbank MDB
		private SYVELIO.DBFactory m_DBHerkunft; //Verbindung auf Herkunftsdatenbank

		private SYVELIO.DBFactory m_DBObjekte;         // Verbindung auf Datenbank MDBObjekte
		private SYVELIO.DB m_DBDoku;                    // Verbindung auf Dokuverwaltung

		/// <summary>
		/// Held as object because Word interop methods take ref object arguments; the value is
		/// Word's built-in bookmark for the end of the document.
		/// </summary>
		private object m_EndOfDoc = "\\endofdoc";

		//Optionale Argumente fuer Methoden
		private object m_objMissing = System.Reflection.Missing.Value;
		/// <summary>
		/// Boxed true and false values for Word interop parameters that must be passed by ref as
		/// object.
		/// </summary>
		private object m_objTrue = true;
		private object m_objFalse = false;

		private string m_MDBParaPfad;						// DB MDBPara
		private string m_MDBParaHerkunftPfad;			// DB MDBPara-Herkunft

		private string m_DokuVwgOrdner;						// DokuverwaltungOrdner
		private string m_DokuVwgMdb;						// Dokuverwaltung

		private string m_DokuVwgHerkunftOrdner;				// DokuverwaltungOrdner aus der Herkunftsdatenbank.
		private string m_DokuVwgHerkunftMdb;				// Dokuverwaltung aus der Herkunftsdatenbank.

		private string m_JetProvider;
		#region neuer DBMS-Provider: Oracle 
		//neuer DBMS-Provider: Oracle 
		private DBMS m_DBMS;

		public DBFactory m_DBDokuAlternativ;
		public DBMS m_DBMSDoku;
		public bool m_fgDokuAlternativ;



		#endregion



		private AppTabellenInfo m_TabellenInfo;				// Tabellendefinition aus der AppTabellenInfo.
		private AppTabellenInfo m_TabellenInfoHerkunft;		// Tabellendefinition der Herkunftsdatenbank aus der AppTabellenInfo.

		/// <summary>
		/// Both maps are created with a case-insensitive current-culture comparer, so field-name
		/// lookups ignore case.
		/// </summary>
		private Hashtable m_MapFeldInfo;					// Feldinfo der t_ZielTabelle.
		private Hashtable m_MapFeldInfoHerkunft;			// Feldinfo der t_HerkunftsTabelle.

		private List<AppFeldInfo> m_FeldInfoListe;			// Liste aller Felder aus beiden Datenbanken.

		private string m_Vorlagendatei;
		#region UDVgK2023: WordInterop
		//WordInterop
		private Microsoft.Office.Interop.Word.Application m_WordApplikation;
		private Document m_WordDokument;
		private Range m_WordRange;
		private Range m_WordRangePara;
		private Table m_WordTabelle;
		private Paragraph m_WordParagraph;

		/// <summary>
		/// Typed as object so they can be handed by ref to Word interop calls.
		/// </summary>
		private object m_objSaveAsFile;
		private object m_objFileFormat;
		private object m_objTemplateFile;
		#endregion


		private List<AppExport.UDVFeldbedingung> m_Feldbedingungen;

		private string m_Schriftart = "";
		private float m_SchriftGroesse;
		private float m_SchriftGroesseGruppen;
		private float m_SchriftGroesseFormularname;

		private float m_SchriftGroesseKopfdaten;
		private string m_FormatKopfdaten;
		private float m_Zellenabstaende;

		private float m_MaxBildWeite;
		private float m_MaxBildHoehe;

		private float m_MaxUnterschriftenWeite;
		private float m_MaxUnterschriftenHoehe;

		private float m_MinBildHoehe;
		private float m_MinUnterschriftenHoehe;

		private string m_FormatGruppen;
		private string m_FormatFormularname;

		private string m_FarbeKopfdaten;
		private string m_FarbeGruppen;
		private string m_FarbeFormularname;

		private string m_Datumsfeld = "";

		private UDVObjekt m_UDVObjekt;

		private List<PDFDatensaetze> m_Datensaetze;
		private string m_PDFName = "";

		private string m_Ordner = "";

		private bool m_fgDatenschutz = true;
		private string m_ErweiterungPersonenbezogen;

		private string m_PDFTempPfad;
		private string m_PDFDokuPfad;

		private DateTime m_ErfasstAm = DateTime.MinValue;

		/// <summary>
		/// Symbol pairs that Ausfuehren copies into m_BoolFalse and m_BoolTrue according to
		/// App_PDFBoolDarstellung; the unticked and the uncrossed box use the same character.
		/// </summary>
		private string m_KaestchenLeer = "◻";
		private string m_KaestchenGefuellt = "◼";

		private string m_KaestchenOhneHaekchen = "☐";
		private string m_KaestchenMitHaekchen = "☑";

		private string m_KaestchenOhneKreuz = "☐";
		private string m_KaestchenMitKreuz = "☒";

		/// <summary>
		/// Text used for boolean values until a dataset's App_PDFBoolDarstellung names one of the
		/// symbol styles.
		/// </summary>
		private string m_BoolFalse = "Nein";
		private string m_BoolTrue = "Ja";

		private int m_AnzahlKopfdaten;

		private bool m_fgExternesLog;

		private string m_DatenschutzText = "*DATENSCHUTZ*";

		private bool m_fgDebug;

		/// <summary>
		/// Konstruktor fuer PDFErzeugung.
		/// Das Log wird innerhalb der Klasse erzeugt.
		/// </summary>
		/// <param name="MDBParaPfad">MDBParaPfad: Pfad auf die Initialisierungsdatenbank.</param>
		/// <param name="Datensaetze">Datensaetze: Liste der zu erstellenden Datensaetze</param>
		/// <param name="LogDatei">LogDatei: Name der Logdatei.</param>
		public PDFErzeugung(string MDBParaPfad, List<PDFDatensaetze> Datensaetze, string LogDatei)
		{
			m_fgSYVELIO = false;
			if (File.Exists(@"X:\CyraRia\_Verwaltung\[-CyraRia Identifikation Nordlicht-].txt") ||
				File.Exists(@"X:\Nordlicht Software\CyraRia\Verwaltung\[-CyraRia Identifikation Nordlicht-].txt"))
			{
				m_fgSYVELIO = true;
			}

			// All three constructors fetch the Jet OLE DB provider name into m_JetProvider through
			// an out parameter.
			SYVELIO.OleDbDienste.GibJetOleDbProvider(out m_JetProvider);

			// This constructor creates the log itself from the given file name at normal level and
			// leaves m_fgExternesLog false, so Ausfuehren writes its own separator lines.
			m_LogDatei = LogDatei;
			m_Log = new Log(m_LogDatei, Log.Stufe.normal);

			m_MDBParaPfad = MDBParaPfad;

			m_fgLogAngezeigt = false;
			m_fgZeigeLog = false;

			m_DBPara = new DB();
			m_DBParaHerkunft = new DB();

			m_DB = new DBFactory();
			m_DBHerkunft = new DBFactory();

			m_DBObjekte = new DBFactory();

			m_DBDoku = new DB();

			m_Datensaetze = Datensaetze;

			m_Feldbedingungen = new List<AppExport.UDVFeldbedingung>();

			m_TabellenInfo = new AppTabellenInfo();
			m_TabellenInfoHerkunft = new AppTabellenInfo();

			// Case-insensitive maps, so a field name written in different case still finds the
			// same entry.
			m_MapFeldInfo = new Hashtable(StringComparer.CurrentCultureIgnoreCase);
			m_MapFeldInfoHerkunft = new Hashtable(StringComparer.CurrentCultureIgnoreCase);

			m_FeldInfoListe = new List<AppFeldInfo>();

			m_Vorlagendatei = "";

			// These defaults are assigned identically in all three constructors, so a change made
			// in one must be repeated in the other two to keep behaviour consistent.
			m_SchriftGroesse = 12f;
			m_SchriftGroesseGruppen = 15f;
			m_SchriftGroesseFormularname = 20f;

			m_SchriftGroesseKopfdaten = 12f;
			m_FormatKopfdaten = "";
			m_Zellenabstaende = 3f;

			m_MaxBildWeite = 175f;
			m_MaxUnterschriftenWeite = 175f;

			m_MaxBildHoehe = 0f;
			m_MaxUnterschriftenHoehe = 0f;

			m_PDFTempPfad = "";
			m_PDFDokuPfad = "";

			m_fgExternesLog = false;

			#region UDVgK2023 Neuer DBMS-Provider Oracle.
			// Every constructor selects Oracle as the DBMS.
			m_DBMS = DBMS.Oracle;
			#endregion

		}

		/// <summary>
		/// Konstruktor fuer PDFErzeugung.
		/// Uebergabe des Logs.
		/// </summary>
		/// <param name="MDBParaPfad">MDBParaPfad: Pfad auf die Initialisierungsdatenbank.</param>
		/// <param name="Datensaetze">Datensaetze: Liste der zu erstellenden Datensaetze</param>
		/// <param name="log">log: Log das benutzt wird, und innerhalb der Klasse verwendet werden soll.</param>
		public PDFErzeugung(string MDBParaPfad, List<PDFDatensaetze> Datensaetze, ref SYVELIO.Log log)
		{
			m_fgSYVELIO = false;
			if (File.Exists(@"X:\CyraRia\_Verwaltung\[-CyraRia Identifikation Nordlicht-].txt") ||
				File.Exists(@"X:\Nordlicht Software\CyraRia\Verwaltung\[-CyraRia Identifikation Nordlicht-].txt"))
			{
				m_fgSYVELIO = true;
			}

			SYVELIO.OleDbDienste.GibJetOleDbProvider(out m_JetProvider);

			// The caller's log object is used directly, and m_LogDatei is not assigned in this
			// constructor.
			m_Log = log;

			m_MDBParaPfad = MDBParaPfad;

			m_fgLogAngezeigt = false;
			m_fgZeigeLog = false;

			m_DBPara = new DB();
			m_DBParaHerkunft = new DB();

			m_DB = new DBFactory();
			m_DBHerkunft = new DBFactory();

			m_DBObjekte = new DBFactory();

			m_DBDoku = new DB();

			m_Datensaetze = Datensaetze;

			m_Feldbedingungen = new List<AppExport.UDVFeldbedingung>();

			m_TabellenInfo = new AppTabellenInfo();
			m_TabellenInfoHerkunft = new AppTabellenInfo();

			m_MapFeldInfo = new Hashtable(StringComparer.CurrentCultureIgnoreCase);
			m_MapFeldInfoHerkunft = new Hashtable(StringComparer.CurrentCultureIgnoreCase);

			m_FeldInfoListe = new List<AppFeldInfo>();

			m_Vorlagendatei = "";

			m_SchriftGroesse = 12f;
			m_SchriftGroesseGruppen = 15f;
			m_SchriftGroesseFormularname = 20f;

			m_SchriftGroesseKopfdaten = 12f;
			m_FormatKopfdaten = "";
			m_Zellenabstaende = 3f;

			m_MaxBildWeite = 175f;
			m_MaxUnterschriftenWeite = 175f;

			m_MaxBildHoehe = 0f;
			m_MaxUnterschriftenHoehe = 0f;

			m_PDFTempPfad = "";
			m_PDFDokuPfad = "";

			// Marks the log as external, so Ausfuehren leaves out the separator lines at start and
			// end and writes only the START and END entries into the caller's log.
			m_fgExternesLog = true;

			#region UDVgK2023 Neuer DBMS-Provider Oracle.
			m_DBMS = DBMS.Oracle;
			#endregion

		}

		/// <summary>
		/// Konstruktor fuer PDFErzeugung.
		/// Kein Log wird uebergeben.
		/// Fuer Einzelerstellungen und/oder Debug Zwecken.
		/// </summary>
		/// <param name="MDBParaPfad">MDBParaPfad: Pfad auf die Initialisierungsdatenbank.</param>
		/// <param name="Datensaetze">Datensaetze: Liste der zu erstellenden Datensaetze</param>
		public PDFErzeugung(string MDBParaPfad, List<PDFDatensaetze> Datensaetze)
		{
			m_fgSYVELIO = false;
			if (File.Exists(@"X:\CyraRia\_Verwaltung\[-CyraRia Identifikation Nordlicht-].txt") ||
				File.Exists(@"X:\Nordlicht Software\CyraRia\Verwaltung\[-CyraRia Identifikation Nordlicht-].txt"))
			{
				m_fgSYVELIO = true;
			}

			SYVELIO.OleDbDienste.GibJetOleDbProvider(out m_JetProvider);

			// Builds a timestamped log name in the temp folder from the current year and the
			// two-digit month, day, hour, minute and second.
			m_LogDatei = System.IO.Path.Combine(Path.GetTempPath(), string.Format("PDFErzeugen_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log",
																																									DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day,
																																									DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
			m_Log = new SYVELIO.Log(m_LogDatei, Log.Stufe.normal);

			m_MDBParaPfad = MDBParaPfad;

			m_fgLogAngezeigt = false;
			m_fgZeigeLog = false;

			m_DBPara = new DB();
			m_DBParaHerkunft = new DB();

			m_DB = new DBFactory();
			m_DBHerkunft = new DBFactory();

			m_DBObjekte = new DBFactory();

			m_DBDoku = new DB();

			m_Datensaetze = Datensaetze;

			m_Feldbedingungen = new List<AppExport.UDVFeldbedingung>();

			m_TabellenInfo = new AppTabellenInfo();
			m_TabellenInfoHerkunft = new AppTabellenInfo();

			m_MapFeldInfo = new Hashtable(StringComparer.CurrentCultureIgnoreCase);
			m_MapFeldInfoHerkunft = new Hashtable(StringComparer.CurrentCultureIgnoreCase);

			m_FeldInfoListe = new List<AppFeldInfo>();

			m_Vorlagendatei = "";

			m_SchriftGroesse = 12f;
			m_SchriftGroesseGruppen = 15f;
			m_SchriftGroesseFormularname = 20f;

			m_SchriftGroesseKopfdaten = 12f;
			m_FormatKopfdaten = "";
			m_Zellenabstaende = 3f;

			m_MaxBildWeite = 175f;
			m_MaxUnterschriftenWeite = 175f;

			m_MaxBildHoehe = 0f;
			m_MaxUnterschriftenHoehe = 0f;

			m_PDFTempPfad = "";
			m_PDFDokuPfad = "";

			m_fgExternesLog = false;

			#region UDVgK2023 Neuer DBMS-Provider Oracle.
			m_DBMS = DBMS.Oracle;
			#endregion

		}

		/// <summary>
		/// Ausfuehren: Die tatsaechliche Ausfuehrung des Codes.
		/// </summary>
		/// <returns>True, wenn keine Fehler aufgetreten sind.</returns>
		public bool Ausfuehren(ref bool fgWarnungenAufgetreten, ref bool fgFehlerAufgetreten)
		{
			// Records whether any dataset or row failed; the method returns its negation, so true
			// means no failure was recorded.
			bool fgRueckgabe = false;

			// Separator lines are written only when the log belongs to this instance.
			if (!m_fgExternesLog && m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.normal, "  ------\t-----------------");
			if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.normal, "  START:\t- PDFS ERZEUGEN -");

			//Alle Initialisierungen.
			if (!Init())
			{
				// If the general Init fails, no dataset is processed. Connections are closed and
				// the log is opened before returning false, and the END entry is never written.
				m_fgZeigeLog = true;
				VerbindungenSchliessen();
				OeffneLog();
				return false;
			}

			foreach (PDFDatensaetze d in m_Datensaetze)
			{
				if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.normal, string.Format("        \t --- {0} ---", d.m_TabellenId));

				//Holen der Tabelleninformationen.
				TabellenInfoLesen(d.m_TabellenId, ref m_TabellenInfo, null);

				// A null or empty Id list is only logged; it sets no error flag and does not
				// change the return value.
				if (d.m_Ids == null)
				{
					if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.normal, string.Format("        \t  Ids nicht initialisiert."));
				}
				else if (d.m_Ids.Count < 1)
				{
					if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.normal, string.Format("        \t  Keine Ids vorhanden."));
				}
				else
				{
					//Initialisierungen fuer den durchzufuehrenden Datensatz.
					if (!Init(d.m_Herkunft))
					{
						// A failed per-dataset Init skips this whole dataset but lets later
						// datasets run.
						if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.fehler, string.Format("      \t  Initialisierung konnte nicht durchgefuehrt werden!"));

						fgFehlerAufgetreten = true;
						fgRueckgabe = true;

						m_fgZeigeLog = true;
						continue;
					}

					//Holen der Tabelleninformationen fuer die Datenbank mit den Herkunftsdaten.
					TabellenInfoLesen(d.m_TabellenId, ref m_TabellenInfoHerkunft, d.m_Herkunft);

					//Das Grid dient nur fuer bestimmte Automatismen.
					m_Form = new Form();
					// A new form and grid are created for each dataset and replace the previous
					// ones; the grid sits on the form, is filled by DataGridFuellen, and its rows
					// drive the PDF loop below.
					m_Grid = new DataGridView();
					m_Grid.AllowUserToAddRows = false;
					m_Grid.AllowUserToDeleteRows = false;

					m_Form.Controls.Add(m_Grid);

					DataGridFuellen(d);

					//Parameter holen.
					ParameterHolen(d.m_Herkunft);

					//Die BoolDarstellung ermitteln
					if (!string.IsNullOrWhiteSpace(m_TabellenInfo.App_PDFBoolDarstellung))
					{
						// Only these three exact strings change the symbols. The fields are not
						// reset per dataset, so an empty or unknown setting keeps the choice of an
						// earlier dataset, or Ja and Nein if none was made.
						if (m_TabellenInfo.App_PDFBoolDarstellung == "Füllung")
						{
							m_BoolFalse = m_KaestchenLeer;
							m_BoolTrue = m_KaestchenGefuellt;
						}
						else if (m_TabellenInfo.App_PDFBoolDarstellung == "Häkchen")
						{
							m_BoolFalse = m_KaestchenOhneHaekchen;
							m_BoolTrue = m_KaestchenMitHaekchen;
						}
						else if (m_TabellenInfo.App_PDFBoolDarstellung == "Kreuz")
						{
							m_BoolFalse = m_KaestchenOhneKreuz;
							m_BoolTrue = m_KaestchenMitKreuz;
						}
					}

					//Holen der Feldbedingungen.
					UDVFeldbedingungenLesen(d.m_TabellenId);

					//Fuer jeden Datensatz in d.m_Ids wird ein PDF erstellt.
					foreach (DataGridViewRow gRow in m_Grid.Rows)
					{
						string Id = "";

						// The Id column index is looked up again for every row. A result of -1
						// means the column is missing, so every row of the dataset fails the same
						// way and is logged each time.
						int iIndex = SpaltenIndex(m_Grid, m_TabellenInfo.App_IdFeld);
						if (iIndex == -1)
						{
							if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.fehler, string.Format("      \t  Spalte '{0}' konnte nicht gefunden werden!", m_TabellenInfo.App_IdFeld));

							fgFehlerAufgetreten = true;
							fgRueckgabe = true;

							m_fgZeigeLog = true;
							continue;
						}
						else
						{
							// The cell value is turned into text and used as the key for every
							// later step of this row.
							Id = gRow.Cells[iIndex].Value.ToString();
						}

						if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.normal, string.Format("        \t  Id: {0}", Id));

						//Alle Informationen ermitteln, die fürs Erstellung des PDF benötigt werden.
						if (!ErmittleInformationen(Id, gRow, d.m_Herkunft))
						{
							if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.fehler, string.Format("      \t  Informationen zum Erzeugen des PDF konnten nicht ermittelt werden!"));

							fgFehlerAufgetreten = true;
							fgRueckgabe = true;

							m_fgZeigeLog = true;
							continue;
						}

						//Datenschutzkennzeichen ja/nein.
						bool fgDatenschutz = false;

						// A single field flagged as personal data is enough to request the second
						// PDF; the scan stops at the first such field.
						foreach (UDVFeld f in m_UDVObjekt.m_Felder)
						{
							if (f.m_PersonenbezogeneDaten == true)
							{
								fgDatenschutz = true;
								break;
							}
						}

						//Erstellung der PDF erfolgt ueber Wordbefehle.

						//Erstellung der Normalen PDF.
						if (!ErzeugePDF(Id, false))
						{
							if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.fehler, string.Format("      \t  PDF konnte nicht erzeugt werden!"));

							fgFehlerAufgetreten = true;
							fgRueckgabe = true;

							m_fgZeigeLog = true;
							continue;
						}

						if (!PDFUebertragen(Id, gRow, d.m_Herkunft, false))
						{
							if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.fehler, string.Format("      \t  PDF konnte nicht in die Dokumentenverwaltung uebertragen werden!"));

							fgFehlerAufgetreten = true;
							fgRueckgabe = true;

							m_fgZeigeLog = true;
							continue;
						}

						//Erstellt am / Erstellt von auf der Datenbankebene eintragen.
						if (!PDFErstelltFuellen(Id, d.m_Herkunft))
						{
							if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.fehler, string.Format("      \t  PDF erstellt am und erstellt von konnte nicht eingetragen werden!"));

							fgFehlerAufgetreten = true;
							fgRueckgabe = true;

							m_fgZeigeLog = true;
							continue;
						}

						//Erstellung der Datenschutz PDF.
						if (fgDatenschutz)
						{
							// The true argument selects the data-protection variant; the continue
							// statements in this block only end the current row early.
							if (!ErzeugePDF(Id, true))
							{
								if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.fehler, string.Format("      \t  PDF konnte nicht erzeugt werden!"));

								fgFehlerAufgetreten = true;
								fgRueckgabe = true;

								m_fgZeigeLog = true;
								continue;
							}

							if (!PDFUebertragen(Id, gRow, d.m_Herkunft, true))
							{
								if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.fehler, string.Format("      \t  PDF konnte nicht in die Dokumentenverwaltung uebertragen werden!"));

								fgFehlerAufgetreten = true;
								fgRueckgabe = true;

								m_fgZeigeLog = true;
								continue;
							}
						}
					}
				}
			}
			
			// Written only when the loop has finished over all datasets, regardless of how many
			// rows failed.
			if(m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.normal, "  ENDE: \t- PDFS ERZEUGEN -");
			if (!m_fgExternesLog && m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.normal, "  ------\t-----------------");

			// Connections are closed and OeffneLog is called once at the end. By then m_fgZeigeLog
			// has been set to true by any failure that occurred.
			VerbindungenSchliessen();

			OeffneLog();

			// Negated so that callers receive true only when no row or dataset recorded a failure.
			return !fgRueckgabe;
		}
	}
}
