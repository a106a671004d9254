/*
 * Installs a maintenance structure beneath the table record selected in the main form's grid, by
 * writing table and field definitions as metadata rows into the parameter database. The first
 * constructor sets up a timestamped log file and its own parameter connection.
 * InstandhaltungsgliederungInstallieren then validates mode and selection and reads the mother
 * table's info. It derives four child table ids and, for each one that PruefeTabelle accepts,
 * calls a creator method. Creator methods such as LegeIHGliederungenAn collect INSERT statements
 * in m_SQLs and run them through SQLsAufParaAusfuehren. They rely on m_MutterTabId and
 * m_MutterTabInfo having been filled first, and every exit path after the checks closes
 * connections and then opens the log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Ionic.Zip;
using SYVELIO;
using syneVo;
using DBFactory = SYVELIO.DBFactory;

namespace QuataNia
{
    /// <summary>
    /// ---------------------------------------------------------------------------------------
    /// -- Klasse: 	Instandhaltung
    /// -- 
    /// -- Zweck:		Installer für Modul Instandhaltung
    /// ---------------------------------------------------------------------------------------
    /// </summary>
    /// 
    public partial class Instandhaltung
	{
		#region Felder
		/// <summary>
		/// Supplies the current mode, the grid selection, the parameter connection string and path,
		/// table info reading and the final table reload.
		/// </summary>
		private FormHaupt	m_FormHaupt;

		private SYVELIO.Log		m_Log			 = null;
		/// <summary>
		/// Full path of the log in the user's temp folder; the constructor stamps it to the second
		/// so that each run gets its own file.
		/// </summary>
		private string		m_LogDatei		 = null;
		/// <summary>
		/// Set to true on every failure path of InstandhaltungsgliederungInstallieren before
		/// OeffneLog is called.
		/// </summary>
		private bool		m_fgZeigeLog	 = false;
		private bool		m_fgLogAngezeigt = false;
		private bool		m_fgVerbindungenGeschlossen = false;
		private bool		m_fgSYVELIO			 = false;

		private DBFactory	m_DB			 = null;
		/// <summary>
		/// Own connection opened by the first constructor from the main form's connection string;
		/// the other constructors leave it null.
		/// </summary>
		private DB			m_DBPara		 = null;
		private string 		m_MDBParaPfad	 = null;
		private DB			m_DBParameter	 = null;

		private DB			m_DBMapGuide	 = null;

		private string  	m_KundenKuerzel	 = "";

		private string      m_JetProvider	 = "";
		private string      m_VerbStrPara	 = "";
		private string      m_Datenquelle	 = "";
		private string      m_DBBenutzer	 = "";
		private string      m_DBBenutzerVirtuell = "";
		private string      m_DBTabellenPraefix = "";
		private string      m_UDVTabellenPraefix = "";
		private string 		m_StrukturCode	 = "";
		private string 		m_DBTablespace	 = "";
		private string 		m_DBTempTablespace	= "";
		/// <summary>
		/// Statement batch; LegeIHGliederungenAn replaces it with a fresh list on each call, so
		/// statements only accumulate within one creation step.
		/// </summary>
		private List <string> m_SQLs;

		/// <summary>
		/// Filled by TabellenInfoLesen after the Id check; LegeIHGliederungenAn reads its
		/// DatenQuelle, so it must be set before any creator runs.
		/// </summary>
		private TabellenInfo	m_MutterTabInfo   = null;		// Info über Mutter-Tabelle
		/// <summary>
		/// Trimmed Id cell of the single selected grid row; every derived table id starts with it.
		/// </summary>
		private string			m_MutterTabId	  = null;		// Id der Mutter-Tabelle

		private List <string>	m_TabIds;

		private List	<Arbeit>	m_Arbeiten;
		/// <summary>
		/// Oracle query over intervals left-joined to their executions; intervals without a
		/// matching execution row get NULL IH_OBJEKT and IH_ARBEIT. VON_TAG is the first digit run
		/// before the first dot of VON_DATUM, and VON_MONAT is the first digit run between the
		/// first and the last dot. With a single dot the length becomes -1, so SUBSTR and VON_MONAT
		/// give NULL; with no dot VON_TAG is NULL too. Rows are sorted by object, work, month, then
		/// day.
		/// </summary>
		private string  m_SQLArbeiten = @"
SELECT
  d.IH_OBJEKT,
  d.IH_ARBEIT,
  i.VON_DATUM,
  i.BIS_DATUM,
  i.ZEITRAHMEN,
  i.ZEITRAHMEN_MANUELL,
  TO_NUMBER(REGEXP_SUBSTR(SUBSTR(i.VON_DATUM, 1, INSTR(i.VON_DATUM, '.') - 1), '\d+')) AS VON_TAG, 
  TO_NUMBER(REGEXP_SUBSTR(SUBSTR(i.VON_DATUM, INSTR(i.VON_DATUM, '.') + 1, INSTR(i.VON_DATUM, '.' , -1) - INSTR(i.VON_DATUM, '.') - 1), '\d+')) AS VON_MONAT
FROM
  T_IH_ARBEITEN_INTERVALLE i
  LEFT JOIN T_IH_ARBEITEN_DURCHFUEHRUNG d ON d.ID_GUID = i.ID_DURCHFUEHRUNG
ORDER BY
  1,2,8,7
";


		#endregion
		#region GUI
		// Controls für Dialog
		private	System.Windows.Forms.Form			m_FormIHEinrichten;
		/// <summary>
		/// Dialog controls are declared here and are not touched by the code in this file.
		/// </summary>
		private System.Windows.Forms.GroupBox		m_Parameter;
		private System.Windows.Forms.Label			m_lblDBBenutzer;
		private System.Windows.Forms.TextBox		m_tbDBBenutzer;
		private System.Windows.Forms.Label			m_lblDBBenutzerVirtuell;
		private System.Windows.Forms.TextBox		m_tbDBBenutzerVirtuell;
		private System.Windows.Forms.Label			m_lblTabellenpraefix;
		private System.Windows.Forms.TextBox		m_tbTabellenpraefix;
		private System.Windows.Forms.Label			m_lblUDVTabellenpraefix;
		private System.Windows.Forms.TextBox		m_tbUDVTabellenpraefix;

		private System.Windows.Forms.Label			m_lblStrukturCode;
		private System.Windows.Forms.TextBox		m_tbStrukturCode;

		private System.Windows.Forms.GroupBox		m_Virtuell;
		private System.Windows.Forms.Panel			m_pnlVirtuell;
		private System.Windows.Forms.Label			m_lblTablespace;
		private System.Windows.Forms.TextBox		m_tbTablespace;
		private System.Windows.Forms.Label			m_lblTempTablespace;
		private System.Windows.Forms.TextBox		m_tbTempTablespace;
		private System.Windows.Forms.Label			m_lblBenutzerSkript;
		private System.Windows.Forms.Button			m_btnBenutzerSkript;
		private System.Windows.Forms.Label			m_lblTabellenSkript;
		private System.Windows.Forms.Button			m_btnTabellenSkript;
		private System.Windows.Forms.Label			m_lblRechteSkript;
		private System.Windows.Forms.Button			m_btnRechteSkript;

		private System.Windows.Forms.GroupBox		m_Einrichtung;
		private System.Windows.Forms.CheckBox		m_cbORATabellen;
		private System.Windows.Forms.CheckBox		m_cbORAViews;
		private System.Windows.Forms.CheckBox		m_cbUDVTabellen;
		private System.Windows.Forms.CheckBox		m_cbUDVFelder;
		private System.Windows.Forms.CheckBox		m_cbUDVFilter;
		private System.Windows.Forms.CheckBox		m_cbUDVPruefungen;
		private System.Windows.Forms.CheckBox		m_cbUDVFarbschemata;
		private System.Windows.Forms.CheckBox		m_cbUDVStruktur;
		private System.Windows.Forms.CheckBox		m_cbAuswahlfelder;

		private System.Windows.Forms.GroupBox		m_Auskunft;
		private System.Windows.Forms.Panel			m_pnlAuskunft;
		private System.Windows.Forms.Button			m_btnSparte;
		private System.Windows.Forms.Button			m_btnSymbolVirtuell;
		private System.Windows.Forms.Button			m_btnMapGuideSymbol;
		private System.Windows.Forms.Button			m_btnThemen;
		private System.Windows.Forms.Button			m_btnMapGuide;
		private System.Windows.Forms.Button			m_btnProjekt;
		private System.Windows.Forms.Button			m_btnSkripte;
		private System.Windows.Forms.Button			m_btnAusspielung;
		private System.Windows.Forms.TextBox		m_tbTodo;
		private System.Windows.Forms.Button			m_btnOK;
		private System.Windows.Forms.Button			m_btnAbbrechen;
		private System.Windows.Forms.PictureBox		m_Logo;
		#endregion
		#region Konstruktor
		/// <summary>
		/// Only this constructor creates the log, the parameter connection and m_SQLs;
		/// InstandhaltungsgliederungInstallieren dereferences m_FormHaupt, so it needs an instance
		/// built with a main form.
		/// </summary>
		public Instandhaltung(FormHaupt FormHauptEin)
		{
			// The {1:00} to {5:00} formats zero-pad month, day, hour, minute and second; for
			// example 9:05:07 in the morning ends the name in "_09-05-07.log".
			m_LogDatei  = Path.Combine( Path.GetTempPath( ), "Instandhaltung_" + string.Format( "{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second ) );
			m_Log       = new SYVELIO.Log( m_LogDatei, SYVELIO.Log.Stufe.Info );
			
			m_fgZeigeLog= false;
			m_fgLogAngezeigt = false;
			m_fgVerbindungenGeschlossen = false;

			m_FormHaupt = FormHauptEin;
			
			m_DBPara	= new DB ();
			// Copies only the connection string, so this instance opens a separate DB object
			// instead of sharing the main form's connection.
			m_DBPara.VerbindungsString = m_FormHaupt.m_DBPara.VerbindungsString;
			m_DBPara.Verbinden( m_DBPara.VerbindungsString );

			m_MDBParaPfad = m_FormHaupt.m_MDBParaPfad;

			m_SQLs		= new List <string>( );
		}

		/// <summary>
		/// Sets only the path; the log, connection, main form and m_SQLs stay null, which is why
		/// the logging calls below test m_Log for null.
		/// </summary>
		public Instandhaltung(string MDBParaPfad)
		{
			m_MDBParaPfad = MDBParaPfad;
		}

		/// <summary>
		/// Leaves m_Log, m_DBPara and m_SQLs null; LegeIHGliederungenAn creates its own m_SQLs
		/// list, so it does not depend on the constructor's list.
		/// </summary>
		public Instandhaltung(FormHaupt FormHauptEin, string MDBParaPfad)
		{
			m_FormHaupt = FormHauptEin;
			m_MDBParaPfad = MDBParaPfad;
		}
		#endregion
			
		#region Methoden
		/// <summary>
		/// Returns false when the selection, the Id column, the Id check or any creator fails. It
		/// returns true on success and also when the main form is not in write mode, after showing
		/// the message.
		/// </summary>
		public bool InstandhaltungsgliederungInstallieren( )
		{
			if( m_FormHaupt.m_ModusAktuell != Modus.Schreiben )
			{
				MeldungsFenster.Zeigen( "Funktion ist nur im Schreibmodus ausführbar!" );
				return true;
			}

			// Exactly one selected row is required; zero rows or several rows stop the method
			// before anything is logged.
			DataGridViewSelectedRowCollection RowSelected = m_FormHaupt.m_DataGrid.SelectedRows;
			if( RowSelected.Count != 1 )
			{
				MeldungsFenster.Zeigen( string.Format( "Bitte wählen Sie genau einen Datensatz!" ) );
				return false;
			}
			
			// A return value of -1 means the grid has no "Id" column; any other index is used to
			// read the selected row's cell.
			int Index = Sonderfunktionen.SpaltenIndex( m_FormHaupt, "Id", true );
			if( Index == -1 )
			{
				MeldungsFenster.Zeigen( string.Format( "kann Spalte 'Id' nicht finden!" ) );
				return false;
			}			
			
			// Trimming keeps stray blanks out of the derived table ids, which are built by string
			// concatenation.
			m_MutterTabId = RowSelected[0].Cells[Index].Value.ToString( ).Trim( );
			
			// The log exists only when the first constructor ran, so every entry is guarded by a
			// null check.
			if( m_Log != null )
			{
				m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Immer, string.Format( "  ------\t-----------------" ) );
			}

			if( m_Log != null )
			{
				m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Immer, string.Format( "  START:\t- IH-GLIEDERUNG -" ) );
			}

			// Each failure branch follows the same order: set the flag, close the connections,
			// then open the log, so the log is shown after the database work has ended.
			if( !PruefeTabId( ) )
			{
				m_fgZeigeLog = true;
				VerbindungenSchliessen( );
				OeffneLog( );
				return false;
			}

			// TabellenInfoLesen fills the object through ref; its DatenQuelle becomes the data
			// source of the new table.
			m_MutterTabInfo = new TabellenInfo( );
			m_FormHaupt.TabellenInfoLesen( m_MutterTabId, ref m_MutterTabInfo );

			// Gliederungs-Tabelle anlegen
			string TabId = m_MutterTabId.Trim( ) + " > " + "Instandhaltungsgliederungen";
			// For a mother Id "Kanal" this checks "Kanal > Instandhaltungsgliederungen". A false
			// result from PruefeTabelle only skips the creation; it is not treated as a failure.
			if( PruefeTabelle( TabId ) )
			{
				if( !LegeIHGliederungenAn( TabId ) )
				{
					m_fgZeigeLog = true;
					VerbindungenSchliessen( );
					OeffneLog( );
					return false;
				}
			}

			// Tabelle anstehende Arbeiten anlegen
			string TabIdAuswahl = TabId.Trim( ) + " > anstehende Arbeiten" ;
			// Nested one level under the outline table, for example "Kanal >
			// Instandhaltungsgliederungen > anstehende Arbeiten", and created with the outline id
			// as its parent.
			if( PruefeTabelle( TabIdAuswahl ) )
			{
				if( !LegeIHAnstehendeArbeitenAn( TabIdAuswahl , TabId) )
				{
					m_fgZeigeLog = true;
					VerbindungenSchliessen( );
					OeffneLog( );
					return false;
				}
			}

			// Tabelle durchgeführte Arbeiten anlegen
			string TabIdAuswahlDurchgefuehrte = TabId.Trim( ) + " > durchgeführte Arbeiten" ;
			// Same pattern as the table above, for example "Kanal > Instandhaltungsgliederungen >
			// durchgeführte Arbeiten".
			if( PruefeTabelle( TabIdAuswahlDurchgefuehrte ) )
			{
				if( !LegeIHDurchgefuehrteArbeitenAn( TabIdAuswahlDurchgefuehrte , TabId) )
				{
					m_fgZeigeLog = true;
					VerbindungenSchliessen( );
					OeffneLog( );
					return false;
				}
			}

			// Zeiten Tabelle ANLEGEN
			string TabIdZeiten = m_MutterTabId.Trim( ) + " > " + "Instandhaltungszeiten";
			// Built from the mother id, not from the outline id, so the result is "Kanal >
			// Instandhaltungszeiten", yet the outline id is still passed as the second argument.
			if( PruefeTabelle( TabIdZeiten ) )
			{
				if( !LegeIHZeitenAn( TabIdZeiten, TabId ) )
				{
					m_fgZeigeLog = true;
					VerbindungenSchliessen( );
					OeffneLog( );
					return false;
				}
			}

			if( m_Log != null )
			{
				m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Immer, string.Format( "  ENDE: \t- IH-GLIEDERUNG -" ) );
			}

			if( m_Log != null )
			{
				m_Log.Eintrag( SYVELIO.Log.Wichtigkeit.Immer, string.Format( "  ------\t-----------------" ) );
			}

			// The success path also closes connections before opening the log, then reloads the
			// main form's table with null sender and event arguments.
			VerbindungenSchliessen( );
			OeffneLog( );

			m_FormHaupt.cmTabelleNeuLaden( null, null );

			return true;
		}

		/// <summary>
		/// Doubles single quotes so that a value fits inside a SQL string literal; "Ab'c" becomes
		/// "Ab''c". Null stays null, and string.Format renders a null argument as an empty string,
		/// giving ''.
		/// </summary>
		private static string MaskiereSQLText(string Wert)
		{
			if( Wert == null )
			{
				return null;
			}
			return Wert.Replace( "'", "''" );
		}

		/// <summary>
		/// Writes one table definition and four field definitions for the outline table, then
		/// executes all five in one batch; it returns false only when that execution fails.
		/// </summary>
		private bool LegeIHGliederungenAn(string TabId)
		{
			m_SQLs = new List <string>();

			// {0} fills both Id and Titel, {1} the mother's data source and {2} the MutterId. The
			// stored row SQL is a UNION that yields three fixed rows per object: "Arbeiten",
			// "Übersichten" and "individuelle Zeiten", with GLIEDERUNGS_ID set to OBJEKT_ID plus
			// ";ARBEITEN", ";UEBERSICHTEN" or ";ZEITEN", ORDNUNG set to 1 to 3, and sorting by
			// ORDNUNG. The quotes inside are doubled because the whole SQL is itself a
			// single-quoted literal of this INSERT. GLIEDERUNGS_ID is declared as the key field
			// and BEZEICHNER as the label field.
			string SQLInsertTabelle = string.Format( @"
INSERT INTO `T_Sachdaten_Tabellen` (`Id`,`Titel`,`Bezeichner`,`Bezeichner_Mz`,`ObjektBezeichner`,`Datenquelle`,`Tabelle`,`SQL`,`SQL_Alternativ`,`SQL_Neu`,`SQL_Neu_Alternativ`,`SQL_Neu_Nachbereitung`,`MutterId`,`MutterIdFeld`,`SQL_MutterIdKlausel`,`SchlüsselFeld`,`BezeichnerFeld`,`BezeichnerLangFeld`,`BezeichnerPfadFeld`,`DeskriptorFeld`,`NurLesen`,`StartFilter`,`DALSAREX_ENumFeld`,`DALSAREX_FeatureClass`,`DALSAREX_SDFName`,`DALSAREX_RechtswertFeld`,`DALSAREX_HochwertFeld`,`DALSAREX_ToolTipFeld`,`DALSAREX_LabelFeld`,`DALSAREX_SQLiteExport`,`Datenquelle_Alternativ`,`SQL_Neu_Nachbereitung_Alternativ`,`Tabelle_Alternativ`,`UTab_SortierIndex`,`DALSAREX_ENum2Feld`,`Bemerkung`,`TempTabelleErzeugen`,`SQLiteTabellenName`,`alsUnterTabelleLoeschen`,`DALSAREX_LayernameFeld`,`DokuAnhaengen`,`DALSAREX_Navigierbar`,`DALSAREX_Analysierbar`,`SQLVorLadenDerTabelle`,`SQL_MutterIdKlausel_Alternativ`,`DeskriptorName`,`GeheZuTabelleFeld`,`GeheZuDatensatzFeld`,`GeheZuKontextmenuEintrag`,`StartFarbschema`,`FilterOrderBy`,`FunktionNachDatensatzNeu`,`App_Export`,`App_ExportBereiche`,`App_GruppenName`,`App_ObjektBezeichnung`,`App_FormularName`,`App_IdFeld`,`App_ObjektFeld`,`App_ObjektBezeichnungFeld`,`App_ObjektTyp`,`App_ObjektStruktur`,`App_ObjektTrenner`,`App_SQLnachImport`,`App_BezeichnerSQL`,`App_ImportIndex`,`StandardFarbschema`,`App_ObjekteNachEntfernung`) VALUES ('{0}','{0}','Instandhaltungsthema','Instandhaltungsthemen',NULL,'{1}','DUAL','SELECT
  ''Arbeiten'' AS BEZEICHNER,
  o.OBJEKT_ID || '';ARBEITEN'' AS GLIEDERUNGS_ID,
  1 AS ORDNUNG,
  o.OBJEKT_ID
FROM
  OBJEKTTABELLE o
WHERE
  1 = 1
  ^MutterIdKlausel

UNION

SELECT
  ''Übersichten'' AS BEZEICHNER,
  o.OBJEKT_ID || '';UEBERSICHTEN'' AS GLIEDERUNGS_ID,
  2 AS ORDNUNG,
  o.OBJEKT_ID
FROM
  OBJEKTTABELLE o
WHERE
  1 = 1
  ^MutterIdKlausel

UNION

SELECT
  ''individuelle Zeiten'' AS BEZEICHNER,
  o.OBJEKT_ID || '';ZEITEN'' AS GLIEDERUNGS_ID,
  3 AS ORDNUNG,
  o.OBJEKT_ID
FROM
  OBJEKTTABELLE o
WHERE
  1 = 1
  ^MutterIdKlausel

ORDER BY
  3',NULL,NULL,NULL,NULL,'{2}','OBJEKT_ID','AND o.OBJEKT_ID IN ( ^MutterId )','GLIEDERUNGS_ID','BEZEICHNER',NULL,NULL,NULL,1,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,NULL,NULL,NULL,99,NULL,NULL,0,NULL,1,NULL,0,0,0,'INSERT INTO T_IH_ZEITEN_INDIVIDUELL (UDV_OBJEKTTABELLE, IH_ARBEITART, UDV_OBJEKTID)

SELECT
''{2}'' AS UDV_OBJEKTTABELLE,
IH_ARBEIT AS IH_ARBEITART,
''^MutterId'' AS UDV_OBJEKTID
FROM
T_IH_ARBEITEN_DURCHFUEHRUNG
WHERE
IH_OBJEKT = ''Objektart''
AND IH_ARBEIT NOT IN (SELECT DISTINCT IH_ARBEITART FROM T_IH_ZEITEN_INDIVIDUELL WHERE UDV_OBJEKTID = ''^MutterId'' UNION SELECT ''NULL'' FROM DUAL)',NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0)

",
MaskiereSQLText( TabId ), MaskiereSQLText( m_MutterTabInfo.DatenQuelle ), MaskiereSQLText( m_MutterTabId ) );

			// Queued first, so the table row precedes its field rows within the batch.
			m_SQLs.Add( SQLInsertTabelle );

			// BEZEICHNER is the only visible and editable field, shown as "Gliederung" in group
			// 01-Allgemeines at index 10.
			m_SQLs.Add( string.Format (@"INSERT INTO `T_Sachdaten_Felder` (`TabellenId`,`FeldName`,`FeldTyp`,`FeldGruppe`,`FeldIndex`,`FeldAlias`,`feldbeschreibung`,`Format`,`fixiert`,`editierbar`,`sichtbar`,`NichtLeer`,`gruppierbar`,`AggregatFunktion`,`Steuerelement`,`Auswahl_SQL`,`Auswahl_MutterIdKlausel`,`Referenz_SQL`,`Referenz_MutterIdKlausel`,`Valid_SQL`,`Valid_Meldung`,`Update_SQL`,`SuchIndex`,`Auswahl_SQL_Alternativ`,`Referenz_SQL_Alternativ`,`Valid_SQL_Alternativ`,`Update_SQL_Alternativ`,`Auswahl_MutterIdKlausel_Alternativ`,`Referenz_MutterIdKlausel_Alternativ`,`AutoRefresh`,`UnsichtbarBasisversion`,`Bemerkung`,`IdKlausel`,`IdKlausel_Alternativ`,`UpdateMehrereSQLs`,`App_FeldAlias`,`App_FeldGruppe`,`App_FeldIndex`,`App_sichtbar`,`App_NichtLeer`,`App_PlatzhalterText`,`App_Standardwert`,`App_Steuerelement`,`App_Anordnung`,`App_AutomatischFuellen`,`App_Zuordnung`,`App_UeberschriftFormat`,`App_UeberschriftGroesse`,`App_ZeilenumbruchZeichen`,`App_Suchfeld`,`App_Barcodescanner`) VALUES ('{0}','BEZEICHNER','String','01-Allgemeines',10,'Gliederung',NULL,NULL,0,1,1,0,0,NULL,'Eingabefeld_einzeilig',NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0,NULL,NULL,NULL,0,NULL,NULL,NULL,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0)", MaskiereSQLText( TabId ) ) );
			
			// GLIEDERUNGS_ID is stored as a hidden, read-only field in group 99-Unsichtbar, typed
			// String to match the concatenated id in the row SQL.
			m_SQLs.Add( string.Format (@"INSERT INTO `T_Sachdaten_Felder` (`TabellenId`,`FeldName`,`FeldTyp`,`FeldGruppe`,`FeldIndex`,`FeldAlias`,`feldbeschreibung`,`Format`,`fixiert`,`editierbar`,`sichtbar`,`NichtLeer`,`gruppierbar`,`AggregatFunktion`,`Steuerelement`,`Auswahl_SQL`,`Auswahl_MutterIdKlausel`,`Referenz_SQL`,`Referenz_MutterIdKlausel`,`Valid_SQL`,`Valid_Meldung`,`Update_SQL`,`SuchIndex`,`Auswahl_SQL_Alternativ`,`Referenz_SQL_Alternativ`,`Valid_SQL_Alternativ`,`Update_SQL_Alternativ`,`Auswahl_MutterIdKlausel_Alternativ`,`Referenz_MutterIdKlausel_Alternativ`,`AutoRefresh`,`UnsichtbarBasisversion`,`Bemerkung`,`IdKlausel`,`IdKlausel_Alternativ`,`UpdateMehrereSQLs`,`App_FeldAlias`,`App_FeldGruppe`,`App_FeldIndex`,`App_sichtbar`,`App_NichtLeer`,`App_PlatzhalterText`,`App_Standardwert`,`App_Steuerelement`,`App_Anordnung`,`App_AutomatischFuellen`,`App_Zuordnung`,`App_UeberschriftFormat`,`App_UeberschriftGroesse`,`App_ZeilenumbruchZeichen`,`App_Suchfeld`,`App_Barcodescanner`) VALUES ('{0}','GLIEDERUNGS_ID','String','99-Unsichtbar',0,NULL,NULL,NULL,0,0,0,0,0,NULL,'Eingabefeld_einzeilig',NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0,NULL,NULL,NULL,0,NULL,NULL,NULL,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0)", MaskiereSQLText( TabId ) ) );

			// ORDNUNG is hidden and typed Decimal for the numeric literals 1 to 3 that drive the
			// ORDER BY of the row SQL.
			m_SQLs.Add( string.Format (@"INSERT INTO `T_Sachdaten_Felder` (`TabellenId`,`FeldName`,`FeldTyp`,`FeldGruppe`,`FeldIndex`,`FeldAlias`,`feldbeschreibung`,`Format`,`fixiert`,`editierbar`,`sichtbar`,`NichtLeer`,`gruppierbar`,`AggregatFunktion`,`Steuerelement`,`Auswahl_SQL`,`Auswahl_MutterIdKlausel`,`Referenz_SQL`,`Referenz_MutterIdKlausel`,`Valid_SQL`,`Valid_Meldung`,`Update_SQL`,`SuchIndex`,`Auswahl_SQL_Alternativ`,`Referenz_SQL_Alternativ`,`Valid_SQL_Alternativ`,`Update_SQL_Alternativ`,`Auswahl_MutterIdKlausel_Alternativ`,`Referenz_MutterIdKlausel_Alternativ`,`AutoRefresh`,`UnsichtbarBasisversion`,`Bemerkung`,`IdKlausel`,`IdKlausel_Alternativ`,`UpdateMehrereSQLs`,`App_FeldAlias`,`App_FeldGruppe`,`App_FeldIndex`,`App_sichtbar`,`App_NichtLeer`,`App_PlatzhalterText`,`App_Standardwert`,`App_Steuerelement`,`App_Anordnung`,`App_AutomatischFuellen`,`App_Zuordnung`,`App_UeberschriftFormat`,`App_UeberschriftGroesse`,`App_ZeilenumbruchZeichen`,`App_Suchfeld`,`App_Barcodescanner`) VALUES ('{0}','ORDNUNG','Decimal','99-Unsichtbar',0,NULL,NULL,NULL,0,0,0,0,0,NULL,'Eingabefeld_einzeilig',NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0,NULL,NULL,NULL,0,NULL,NULL,NULL,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0)", MaskiereSQLText( TabId ) ) );

			// OBJEKT_ID is hidden and typed Int64; it is the column named as MutterIdFeld in the
			// table row.
			m_SQLs.Add( string.Format (@"INSERT INTO `T_Sachdaten_Felder` (`TabellenId`,`FeldName`,`FeldTyp`,`FeldGruppe`,`FeldIndex`,`FeldAlias`,`feldbeschreibung`,`Format`,`fixiert`,`editierbar`,`sichtbar`,`NichtLeer`,`gruppierbar`,`AggregatFunktion`,`Steuerelement`,`Auswahl_SQL`,`Auswahl_MutterIdKlausel`,`Referenz_SQL`,`Referenz_MutterIdKlausel`,`Valid_SQL`,`Valid_Meldung`,`Update_SQL`,`SuchIndex`,`Auswahl_SQL_Alternativ`,`Referenz_SQL_Alternativ`,`Valid_SQL_Alternativ`,`Update_SQL_Alternativ`,`Auswahl_MutterIdKlausel_Alternativ`,`Referenz_MutterIdKlausel_Alternativ`,`AutoRefresh`,`UnsichtbarBasisversion`,`Bemerkung`,`IdKlausel`,`IdKlausel_Alternativ`,`UpdateMehrereSQLs`,`App_FeldAlias`,`App_FeldGruppe`,`App_FeldIndex`,`App_sichtbar`,`App_NichtLeer`,`App_PlatzhalterText`,`App_Standardwert`,`App_Steuerelement`,`App_Anordnung`,`App_AutomatischFuellen`,`App_Zuordnung`,`App_UeberschriftFormat`,`App_UeberschriftGroesse`,`App_ZeilenumbruchZeichen`,`App_Suchfeld`,`App_Barcodescanner`) VALUES ('{0}','OBJEKT_ID','Int64','99-Unsichtbar',0,NULL,NULL,NULL,0,0,0,0,0,NULL,'Eingabefeld_einzeilig',NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0,NULL,NULL,NULL,0,NULL,NULL,NULL,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0)", MaskiereSQLText( TabId ) ) );


			// Nothing is written before this point. A false result propagates to
			// InstandhaltungsgliederungInstallieren, which then shows the log and stops before the
			// later tables are created.
			if( !SQLsAufParaAusfuehren( ) )
			{
				return false;
			}
			return true;
		}
		#endregion
	}
}
