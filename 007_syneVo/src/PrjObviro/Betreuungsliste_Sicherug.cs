/*
 * Holds the state of the Betreuungsliste_Sicherug class and has no logic of its own. Nested
 * structs each bundle the fields of one kind of record, mostly as strings. Instance fields keep
 * database handles, paths, bool flags, SQL text, lists of those records, two colours and Windows
 * Forms controls such as buttons, combo boxes and a DataGridView. All members are private apart
 * from m_Spaltennamen, so any method of the class can read or change them between calls.
 */
using SYVELIO ;
using syneVo ;
using SYVELIOAuswertungen.Formulare ;
using SYVELIOAuswertungen.Reporting ;
using DevExpress.XtraEditors ;
using DevExpress.XtraEditors.Repository ;
using DevExpress.XtraGrid ;
using DevExpress.XtraGrid.Columns ;
using Ionic.Zip ;
using PropertyGridEx ;
using System ;
using System.Collections.Generic ;
using System.Data.OleDb ;
using System.Drawing ;
using System.IO ;
using System.Windows.Forms ;

namespace PrjObviro
{
	public partial class Betreuungsliste_Sicherug
	{
		/// <summary>
		/// Each nested struct is a value type whose fields default to null strings, false or zero.
		/// An element read from one of the List&lt;T&gt; fields below is a copy, so changing one of
		/// its fields alters the list only after the copy is written back to the same index.
		/// </summary>
		struct Referenz
		{
			public string Id ;
			public string NormName_LUT_Ref ;
			public string USystem_Ref ;
			public string Umweltkompartiment ;
		}

		struct Person
		{
			public string Id ;
			public string Nachname_LIT_Person ;
			public string Vorname_LIT_Person ;
			public string Telefon ;
			public string Telefax ;
			public string EMail_LIT_Person ;
		}

		struct Betreuer
		{
			public string Id ;
			public string Organisationseinheit ;
			public string OrganisationseinheitANDKuerzel ;
			public string Person ;
		}

		struct Gebaeude
		{
			public string Id ;
			public string OrgEinheitsKuerzel_AND_Geb ;
			public string Betreuer_Person_OEK_AND_Geb ;
			public string Strasse ;
			public string Hausnummer ;
			public string PLZ ;
			public string Ort ;
			public string OrgEinheitsKuerzel ;
			public string Betreuungsschwerpunkt ;
		}

		struct Betreuungsschwerpunkt
		{
			public string Id ;
			public string Schlagwort ;
		}

		struct Zugehoerigkeit
		{
			public string Id ;
			public string Person ;
			public string Organisationseinheit_LIT_OrgTyp ;
			public string Funktion___Rang ;
		}

		/// <summary>
		/// Unlike the string-only records above, Bearbeitung also carries two bool flags, which
		/// stay false when an instance is created with new Bearbeitung() and not set.
		/// </summary>
		struct Bearbeitung
		{
			public string Id ;
			public string Betreuer ;
			public string Betreuung ;
			public bool Bearbeiten ;
			public bool Bemerkungen ;
		}

		struct Version
		{
			public string ExportVersion ;
			public string MinImportVersion ;
		}

		struct ImportSpalte
		{
			public string Name ;
			public int Laenge ;
		}

		/// <summary>
		/// Pairs an SQL text with an integer FehlerNr, so each statement kept in m_Datensaetze
		/// carries its own number alongside it.
		/// </summary>
		struct Datensatz
		{
			public string SQL ;
			public int FehlerNr ;
		}

		struct BearbeitungsSpalte
		{
			public string SpalteOriginal ;
			public string SpalteNeu ;
		}

		struct BearbeitungsBetreuer
		{
			public string Organisationseinheit ;
			public string Betreuerkennung ;
			public string Person ;
		}

		FormHaupt m_FormHaupt ;
		Log m_Log ;
		string m_LogDatei ;
		bool m_fgZeigeLog ;
		bool m_fgLogAngezeigt ;
		DBFactory m_DB ;
		DB m_DBPara ;
		DB m_DBDoku ;
		string m_JetProvider ;
		string m_MDBParaPfad ;
		string m_DokuVwgOrdner ;
		string m_DokuVwgMdb ;
		string m_ProgPfad ;
		bool m_fgFehlerVorhanden ;
		bool m_fgSYVELIO ;
		bool m_fgUnterstruktur ;
		string m_SQL ;
		string m_SQLBearbeitung ;
		string m_SQLVersion ;
		string m_ExcelType ;
		string m_ExcelPfadNeu ;
		bool m_fgDokuImport ;
		bool m_fgExtern ;
		bool m_fgPDF ;
		bool m_fgDateienBehalten ;
		string m_ExcelDBVerbStr ;
		string m_ExcelDateiPfad ;
		DBFactory m_ExcelDB ;
		DBFactory m_ZielDB ;
		/// <summary>
		/// These list fields start as null like every unassigned reference field, so each must be
		/// created before Add or a loop over it, or a NullReferenceException follows.
		/// </summary>
		List<Referenz> m_Qualifikationen ;
		List<Person> m_Personen ;
		List<Betreuer> m_AlleBetreuer ;
		List<Gebaeude> m_Gebaeude ;
		List<Betreuungsschwerpunkt> m_Betreuungsschwerpunkte ;
		List<Zugehoerigkeit> m_Zugehoerigkeiten ;
		List<Bearbeitung> m_Bearbeitungen ;
		List<Version> m_Versionen ;
		List<ImportSpalte> m_Spalten ;
		/// <summary>
		/// The only public field here, so code outside the class can read, change or replace this
		/// list of names.
		/// </summary>
		public List<string> m_Spaltennamen ;
		List<Datensatz> m_Datensaetze ;
		List<string> m_SQLs ;
		/// <summary>
		/// Color is a struct, so until they are assigned these two fields hold Color.Empty rather
		/// than a visible colour.
		/// </summary>
		Color RoteSchrift ;
		Color BetreiberFarbe ;
		bool m_fgWerteGekuerzt ;
		bool m_fgExcelDB ;
		/// <summary>
		/// StreamWriter buffers its output, so text written through this field reaches the file
		/// only after Flush, Close or Dispose.
		/// </summary>
		StreamWriter m_SQLSchreiben ;
		bool m_fgNurBetreuer ;
		bool m_fgDatensaetzeAnlegen ;
		bool m_fgKeineRechte ;
		bool m_fgAlleRechte ;
		List<BearbeitungsSpalte> m_BearbeitungsSpalten ;
		List<BearbeitungsBetreuer> m_BearbeitungsBetreuer ;
		List<Betreuer> m_Betreuer ;
		List<string> m_Ids ;
		string m_Id ;
		List<Gebaeude> m_Betreuungen ;
		DataGridView m_BearbeitenDgv ;
		Label m_lblQualifikation ;
		ComboBox m_cbQualifikation ;
		Form m_FormBearbeiten ;
		Button m_btnOK ;
		Button m_btnZuruecksetzen ;
		Button m_btnAbbrechen;
		PictureBox m_Logo ;
		Button m_btnAlles ;
		Button m_btnNichts ;
		Button m_btnUebernehmen ;
		CheckBox m_chkAuswahl ;
		CheckBox m_chkSuchen ;
		ComboBox m_cbSuchen ;
		Label m_lblErsetzen ;
		ComboBox m_cbErsetzen ;
		string m_SQLSuchenErsetzenDaten ;
		string m_SQLSuchenErsetzenQuelle ;
		string m_SQLSuchenErsetzenZiel ;
		string m_SQLSuchenErsetzenQuelleWert ;
		string m_SQLSuchenErsetzenZielWert ;
		string m_SQLPruefeZielWert ;
		string m_SQLDelete ;
		string m_SQLUpdate ;
		string m_SuchenWert ;
		string m_ErsetzenWert ;

		List<string> m_Suchen ;
		List<string> m_Ersetzen ;

		int m_iSpalteId ;
		string m_AktuelleSpalte ;
		bool m_fgAktualisieren ;

		#region Variablen

		List<string> m_BetreuerSpalten ;
		#endregion
	}
}
