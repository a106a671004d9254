using SYVELIO;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;

namespace syvaVio
{
	/// <summary>
	/// Funktionalität zum Erstellen von Liste und Werteauswahl für Felder und Operatoren. 
	/// Ebenso wird die Syntax für die Feld-Werteauswahl aufgebaut
	/// EinSQLitePfad - Pfad zur SQLite-Datenbank
	/// EinUDVTabIdMusterRecht - auf diese Tabellen darf der Nutzer Rechte ausüben
	/// 
	/// Methoden
	/// TabellenAusgeben() - gibt mögliche Tabellen in Liste von TabInfo aus
	/// FeldNamenAusgeben() - gibt mögliche Felder in Liste aus FeldInfo aus
	/// OperatorenAusgeben() - 
	/// WerteListeAusgeben() - Ausgabe der mögl. Felder als Liste von WertInfo Element
	/// FeldNamenGruppierbarAusgeben() - vor jedem Block wird ein Dummy-Element mit Name = "" ausgegeben. Titel ist immer leer "". Er wird für die Drp-Listbox benötigt (Separator)
	/// </summary>
	/// Diese Bibliothek wird für den UDV-Builder, die Tabellendatenabfrage und das Streckenbuch eingesetzt
	public class UDVFilter : IDisposable
    { 
		private List<string> m_FeldGruppenMusterAusblenden = new List<string>();
		private DBSQLite m_DBSQLite = new DBSQLite(); 
		private string m_RechteGruppe = ""; 
		/// <summary>
		/// Written as a FeldInfo entry above and below each table title in the field list.
		/// </summary>
		private string m_Trenner = "------------------------------------------------------------------------------------------------------------------------"; 
		/// <summary>
		/// Enables the Excel import columns in the field, operator and value lists.
		/// </summary>
		public bool EinExcelImportRecht = false;
		
		public string AusStatus {get; set; } 
		public string EinSQLitePfad { get; set; } 
		public string EinUDVTabIdMusterRecht { get; set; }

		/// <summary>
		/// Konstruktor setzt die Standard-treffermenge für die UDV-Tabellensuche, 
		/// auf '.' - jede Zeichenfolge ist erlaubt
		/// </summary>
		public UDVFilter()
		{
			// "." matches any non-empty table id, so by default every table is allowed.
			EinUDVTabIdMusterRecht = ".";
		}

		/// <summary>
		/// Gibt die Liste der möglichen Tabellen aus. 
		/// Die Rechte-Prüfung wird mit EinUDVTabIdMusterRecht durchgeführt. 
		/// Wird eine Tabelle ausgeschlossen, ist ihr Inhalt auch nicht im Filter-Ergebnis zu finden
		/// </summary>
		/// <returns>Liste mit der Datentypen List<TabInfo></returns>
		public List<TabInfo> TabellenAusgeben()
		{
			string SQL; 
			List<TabInfo> tiListe = new List<TabInfo>(); 
			string ConnString; 
			 
			// A null or empty pattern is reset to "." so that every table with a non-empty id
			// passes.
			if (string.IsNullOrEmpty(EinUDVTabIdMusterRecht))
			{
				EinUDVTabIdMusterRecht = ".";
			}
			 
			// The connection is kept open between calls and only opened when closed. Read Only
			// plus FailIfMissing makes a missing file fail instead of creating an empty database.
			if (m_DBSQLite.Verbindung.State == System.Data.ConnectionState.Closed)
			{
				ConnString = string.Format( "Data Source={0};FailIfMissing=true;Read Only=True", EinSQLitePfad);
				m_DBSQLite.FehlerMeldungAusgeben = false;
				if (m_DBSQLite.Verbinden(ConnString) == false)
				{
					AusStatus = m_DBSQLite.AusStatus;
					return null;
				}
			} 
			 
			// Only tables that have at least one field row, a non-empty DALSAREX_ENumFeld and
			// DALSAREX_Analysierbar = 1 are listed, sorted by title.
			SQL = string.Format("SELECT DISTINCT t.Id, t.Titel FROM [_UDV:T_Sachdaten_Felder] f, [_UDV:T_Sachdaten_Tabellen] t WHERE t.Id = f.TabellenId AND t.DALSAREX_ENumFeld <> '' AND t.DALSAREX_Analysierbar = 1 ORDER BY 2");
			if (m_DBSQLite.SQLAbfrage(SQL) == false)
			{
				AusStatus = m_DBSQLite.AusStatus;
				return null;
			} 
			 
			while (m_DBSQLite.Reader.Read())
			{
				TabInfo ti = new TabInfo();
				ti.Id = m_DBSQLite.Reader["Id"].ToString().Trim();
				ti.Titel = m_DBSQLite.Reader["Titel"].ToString().Trim();
				 
				// The pattern is not anchored. "." matches any id with at least one character, and
				// "03" would match any id containing "03" anywhere.
				if (Regex.IsMatch( ti.Id,EinUDVTabIdMusterRecht, RegexOptions.IgnoreCase))
				{
					tiListe.Add(ti);
				}
			} 
			 
			m_DBSQLite.Reader.Close();
			 
			return tiListe;
		}
		 

		/// <summary>
		/// Gibt alle relevanten Felder aus. Felder, Die über ar.xml als 'Ausblenden' gekennzeichnet sind, 
		/// befinden sich nicht im Ergebnis
		/// Die Liste wird nach Felder und Untertabellen separiert 
		/// </summary>
		/// <param name="TabellenIdEin">Tabelle, für die die Felder dargestellt werden sollen</param>
		/// <param name="RechteGruppeEin">gibt die RechteGruppeInformationen aus ar.xml wieder (Felder ausblenden)</param>
		/// <returns>Liste der Felder</returns>
		public List<FeldInfo> FeldNamenAusgeben(string TabellenIdEin, string RechteGruppeEin)
		{
			List<FeldInfo> fiListe = new List<FeldInfo>();
			FeldInfo fiFeld; 
			 
			m_RechteGruppe = RechteGruppeEin;
			 
			TabFelderErmitteln( TabellenIdEin, "", "", 1, ref fiListe );
			
			// Inserted at index 0 after the recursive fill, so "<alle>" is always the first entry,
			// ahead of separators and headers.
			fiFeld = new FeldInfo("<alle>");  //muss ganz am Schluß eingefügt werden
			fiFeld.Name = "<alle>";
			fiFeld.TabellenId = TabellenIdEin;
			fiFeld.IstFeld = true;
			fiListe.Insert(0,fiFeld);
			 
			return fiListe;
		}
		 
		/// <summary>
		/// Erstellt Liste der Operatoren und versucht, die Feldeigenschaft 'Typ' für den Filter zu ermitteln.
		/// </summary>
		/// <param name="TabellenIdEin">zu überprüfende Tabelle</param>
		/// <param name="FeldNameEin">Feld für den Filter (FeldName und FeldAlias z.B. wird anhand der Typinfo der Operator erstellt)</param>
		/// <returns>Operatorenliste</returns>
		public List<OperatorInfo> OperatorenAusgeben(string TabellenIdEin, string FeldNameEin)
		{
			string SQL;
			string ConnString;
			string Typ = ""; // "Int32", "Double", "String", "DateTime", "Boolean"
			List<OperatorInfo> oiListe = new List<OperatorInfo>();
			 
			// "<alle>" is the pseudo-entry for all fields. It has no type, so it gets no
			// operators.
			if (FeldNameEin == "<alle>")
			{
				return oiListe;
			}

			// When the field is an Excel import column, its type from the import database is used
			// and the field metadata is not queried.
			bool ImportTabTyp = false;
			if (EinExcelImportRecht)
			{
				DBFeldInfo dbfInfo = ExcelImportFeldEigenschaft(TabellenIdEin, FeldNameEin);
				if (dbfInfo != null)
				{
					Typ = dbfInfo.Typ;
					ImportTabTyp = true;
				}
			}

			if (ImportTabTyp == false)
            { 
				if (m_DBSQLite.Verbindung.State == System.Data.ConnectionState.Closed)
				{
					ConnString = string.Format("Data Source={0};FailIfMissing=true;Read Only=True", EinSQLitePfad);
					m_DBSQLite.FehlerMeldungAusgeben = false;
					if (m_DBSQLite.Verbinden(ConnString) == false)
					{
						AusStatus = m_DBSQLite.AusStatus;
						return null;
					}
				}

				SQL = string.Format("SELECT FeldTyp FROM  [_UDV:T_Sachdaten_Felder] f WHERE f.TabellenId = '{0}' AND f.FeldAlias = '{1}' ", SQLText(TabellenIdEin), SQLText(FeldNameEin));
				if (m_DBSQLite.SQLAbfrage(SQL) == false)
				{
					AusStatus = m_DBSQLite.AusStatus;
					return null;
				}
				if (m_DBSQLite.Reader.Read())
				{
					Typ = m_DBSQLite.Reader["FeldTyp"].ToString().Trim();
				}
				else
                {
					// An unknown field gives null, while "<alle>" gives an empty list.
					return null;
				}
			}

			// alte Werte:   Int32, Int16, Int64, Double, Single, Decimal, String, DateTime, Boolean
			// neue Werte:   Boolean, String, DateTime, Int16, Int32, Int64, Double, Decimal, Single 
			if (Typ == "Boolean")
			{
				oiListe.Add(new OperatorInfo("=", "gleich"));
				oiListe.Add(new OperatorInfo("", "ist leer"));
				oiListe.Add(new OperatorInfo("", "ist nicht leer"));
			}
			else if (Typ == "String")
			{
				oiListe.Add(new OperatorInfo("=", "beginnt mit"));
				oiListe.Add(new OperatorInfo("=", "beginnt nicht mit"));
				oiListe.Add(new OperatorInfo("", "endet mit"));
				oiListe.Add(new OperatorInfo("", "endet nicht mit"));
				oiListe.Add(new OperatorInfo("", "enthält"));
				oiListe.Add(new OperatorInfo("", "enthält nicht"));
				oiListe.Add(new OperatorInfo("", "enthalten in"));
				oiListe.Add(new OperatorInfo("", "nicht enthalten in"));
				oiListe.Add(new OperatorInfo("=", "gleich"));
				oiListe.Add(new OperatorInfo("<>", "ungleich"));
				oiListe.Add(new OperatorInfo("<", "kleiner"));
				oiListe.Add(new OperatorInfo(">", "größer"));
				oiListe.Add(new OperatorInfo("<=", "kleiner gleich"));
				oiListe.Add(new OperatorInfo(">=", "größer gleich"));
				oiListe.Add(new OperatorInfo("", "ist leer"));
				oiListe.Add(new OperatorInfo("", "ist nicht leer"));
				oiListe.Add(new OperatorInfo("", "wie reg. Ausdruck"));
				oiListe.Add(new OperatorInfo("", "nicht wie reg, Ausdruck"));
			}
			else if (Typ == "DateTime")
			{
				oiListe.Add(new OperatorInfo("", "enthalten in"));
				oiListe.Add(new OperatorInfo("", "nicht enthalten in"));
				oiListe.Add(new OperatorInfo("=", "gleich"));
				oiListe.Add(new OperatorInfo("<>", "ungleich"));
				oiListe.Add(new OperatorInfo("<", "kleiner"));
				oiListe.Add(new OperatorInfo(">", "größer"));
				oiListe.Add(new OperatorInfo("<=", "kleiner gleich"));
				oiListe.Add(new OperatorInfo(">=", "größer gleich"));
				oiListe.Add(new OperatorInfo("", "ist leer"));
				oiListe.Add(new OperatorInfo("", "ist nicht leer"));
			}
			else if (Typ == "Int16" || Typ == "Int32" || Typ == "Int64" || Typ == "Double" || Typ == "Decimal" || Typ == "Single" )
			{
				oiListe.Add(new OperatorInfo("", "enthalten in"));
				oiListe.Add(new OperatorInfo("", "nicht enthalten in"));
				oiListe.Add(new OperatorInfo("=", "gleich"));
				oiListe.Add(new OperatorInfo("<>", "ungleich"));
				oiListe.Add(new OperatorInfo("<", "kleiner"));
				oiListe.Add(new OperatorInfo(">", "größer"));
				oiListe.Add(new OperatorInfo("<=", "kleiner gleich"));
				oiListe.Add(new OperatorInfo(">=", "größer gleich"));
				oiListe.Add(new OperatorInfo("", "ist leer"));
				oiListe.Add(new OperatorInfo("", "ist nicht leer"));
			}
			else
			{
				oiListe.Add(new OperatorInfo("", "enthalten in"));
				oiListe.Add(new OperatorInfo("", "nicht enthalten in"));
				oiListe.Add(new OperatorInfo("=", "gleich"));
				oiListe.Add(new OperatorInfo("<>", "ungleich"));
				oiListe.Add(new OperatorInfo("<", "kleiner"));
				oiListe.Add(new OperatorInfo(">", "größer"));
				oiListe.Add(new OperatorInfo("<=", "kleiner gleich"));
				oiListe.Add(new OperatorInfo(">=", "größer gleich"));
				oiListe.Add(new OperatorInfo("", "ist leer"));
				oiListe.Add(new OperatorInfo("", "ist nicht leer"));
			}

			return oiListe;
		}
		
		/// <summary>
		/// Erstellt aus der Tabelle/Feldern die Werteliste für den Anwender. 
		/// </summary>
		/// <param name="TabIdAnalyseEin">Tabelle für die Analyse</param>
		/// <param name="TabIdWerteEin">Tabelle für die Werte, können hierarchisch sein</param>
		/// <param name="FeldNameEin">Feldname</param>
		/// <param name="FilterBedingungenEin">Filterbedingungen</param>
		/// <returns>null oder WertInfo-Liste</returns> 
		public List<WertInfo> WerteListeAusgeben(string TabIdAnalyseEin, string TabIdWerteEin, string FeldNameEin, List<FilterBedingung> FilterBedingungenEin)
		{
			List<WertInfo> wiListe = new List<WertInfo>(); 
			string ConnString;
			string Typ = ""; 
			string SQL = "";
			String PfadSQLiteImport = EinSQLitePfad;

			if (FeldNameEin == "<alle>")
			{
				return wiListe;
			}
			
			// The default " 1 = 1 " keeps "WHERE {2}" valid when there is no filter list or it is
			// empty. GibSQL is only called for a non-empty list.
			string Where = " 1 = 1 ";  //warum sollte Where auch mal leer kommen... 
			if (FilterBedingungenEin != null)
			{
				FilterDefinition fd = new FilterDefinition();
				fd.EinSQLitePfad = EinSQLitePfad;
				fd.EinTabellenId = TabIdAnalyseEin;
				fd.EinFilterBedingungen = FilterBedingungenEin;
				if (fd.EinFilterBedingungen.Count > 0)
                {
					Where = fd.GibSQL();
				}
			}

			DBFeldInfo dbfInfoImportTab = null;
			if (EinExcelImportRecht)
			{
				dbfInfoImportTab = ExcelImportFeldEigenschaft(TabIdAnalyseEin, FeldNameEin);
				if (dbfInfoImportTab != null)
				{
					// Excel import columns live in a separate database file in the same folder as
					// the main database. The open connection is replaced so that the check below
					// opens this file.
					PfadSQLiteImport = Path.Combine(Path.GetDirectoryName(EinSQLitePfad), "syneVo_ExcelImport.db3");
					m_DBSQLite.Schliessen();
					m_DBSQLite = new DBSQLite();
				}
			}

			if (m_DBSQLite == null || m_DBSQLite.Verbindung.State == System.Data.ConnectionState.Closed)
			{
				ConnString = string.Format( "Data Source={0};FailIfMissing=true;Read Only=True", PfadSQLiteImport);
				m_DBSQLite.FehlerMeldungAusgeben = false;
				if (m_DBSQLite.Verbinden(ConnString) == false)
				{
					AusStatus = m_DBSQLite.AusStatus;
					return null;
				}
			}

			Typ = ""; 
			if (dbfInfoImportTab != null)
			{
				Typ = dbfInfoImportTab.Typ;
			}
			else
			{
				SQL = string.Format("SELECT FeldTyp FROM  [_UDV:T_Sachdaten_Felder] f WHERE f.TabellenId = '{0}' AND f.FeldAlias = '{1}' ", SQLText(TabIdWerteEin), SQLText(FeldNameEin)); 
				if (m_DBSQLite.SQLAbfrage(SQL) == false) 
				{ 
					AusStatus = m_DBSQLite.AusStatus; 
					return null; 
				} 
				if (m_DBSQLite.Reader.Read()) 
				{ 
					Typ = m_DBSQLite.Reader["FeldTyp"].ToString().Trim(); 
					m_DBSQLite.Reader.Close(); 
				} 
				else 
				{ 
					return null; 
				}
			}
			 
			 
			if (TabIdAnalyseEin == TabIdWerteEin) 
			{ 
				SQL = string.Format(@"SELECT [{0}] as Wert, count(*) as Anzahl 
FROM 
[{1}] udv 
WHERE {2} 
GROUP BY [{0}] 
ORDER BY 1", SQLName(FeldNameEin), SQLName(TabIdAnalyseEin), Where);
				 
				// Only the displayed value is formatted as dd.mm.yyyy. Grouping stays on the raw
				// column value.
				if (Typ == "DateTime")
				{
					SQL = string.Format(@"SELECT strftime( '%d.%m.%Y', [{0}] ) as Wert, count(*) as Anzahl 
FROM 
[{1}] udv 
WHERE {2} 
GROUP BY [{0}] 
ORDER BY 1", SQLName(FeldNameEin), SQLName(TabIdAnalyseEin), Where);
				}
			} 
			else 
			{ //hierachischer Tabellenzugriff - Feldinhalt für FeldName in TabIdWerte wird angezeigt
			  //ist Filter definiert, wird der Wert auch im FilterBedingungenEin enthalten sein

				string UTabToUTab = ""; 
				string WhereTabWerte = "1 = 1"; 
				List<FilterBedingung> FilterBedingungenWerte = new List<FilterBedingung>();
				 
				// MutterIdFeld names the column in the value table that points at its mother
				// table. It is turned into the alias, because the value tables are queried by
				// alias names.
				SQL = string.Format(@"SELECT MutterIdFeld
                                       FROM 
                                        [_UDV:T_Sachdaten_Tabellen] t
                                       WHERE 
                                         Id = '{0}'", SQLText(TabIdWerteEin) );
				if (m_DBSQLite.SQLAbfrage(SQL) == false)
				{
					AusStatus = m_DBSQLite.AusStatus;
					return null;
				}
				if (m_DBSQLite.Reader.Read())
				{
					UTabToUTab = m_DBSQLite.Reader[0].ToString();
					m_DBSQLite.Reader.Close();
				}
				 
				UTabToUTab = FeldAlias(TabIdWerteEin, UTabToUTab);
				 
				if (FilterBedingungenEin != null)
                { //prüfen, ob Filter für gegebene Tabelle vorliegt
					foreach (FilterBedingung fb in FilterBedingungenEin)
					{
						// Only conditions on exactly this table and this field narrow the value
						// list. All others act through the analysis filter Where.
						if (fb.TabellenId == TabIdWerteEin && fb.FeldName == FeldNameEin)
                        {
							FilterBedingungenWerte.Add(fb);
						}
					}
					if (FilterBedingungenWerte.Count > 0)
					{ //Die Abfrage müßte dann in [23_93] gesetzt werden (Mutterfeld in den Feldern ...)
						FilterDefinition fd = new FilterDefinition();
						fd.EinSQLitePfad = EinSQLitePfad;
						fd.EinTabellenId = TabIdWerteEin;
						fd.EinFilterBedingungen = FilterBedingungenWerte;
						// Prefixed with "1 = 1\nAND " so the generated condition can stand after
						// the fixed "AND {6}" of the query.
						WhereTabWerte = "1 = 1\nAND " + fd.GibSQL();
					}
				}
				 
				// MutterId is the id of the mother table, and its SchlüsselFeld (translated to the
				// alias below) is the column the link column is matched against. A sub-table
				// referenced under the analysis table takes the analysis table as its mother.
				string TabWerteMutterId = ""; 
				SQL = string.Format(@"SELECT MutterId, 2
                                       FROM 
                                        [_UDV:T_Sachdaten_Tabellen] t
                                       WHERE 
                                         Id = '{0}'
                                      UNION
                                      SELECT Id_Muttertabelle, 1
                                       FROM 
                                        [_UDV:T_Untertabellen_Referenzen]
                                       WHERE 
                                         Id_Untertabelle = '{0}' AND Id_Muttertabelle = '{1}'
                                      ORDER BY 2", SQLText(TabIdWerteEin), SQLText(TabIdAnalyseEin) );
				if (m_DBSQLite.SQLAbfrage(SQL) == false)
				{
					AusStatus = m_DBSQLite.AusStatus;
					return null;
				}
				 
				if (m_DBSQLite.Reader.Read())
				{
					TabWerteMutterId = m_DBSQLite.Reader[0].ToString(); //Lauf_Id
					m_DBSQLite.Reader.Close();
				}
				 
				string TabWerteMutterSchl = ""; 
				SQL = string.Format(@"SELECT SchlüsselFeld
                                       FROM 
                                        [_UDV:T_Sachdaten_Tabellen] t
                                       WHERE 
                                         Id = '{0}'", SQLText(TabWerteMutterId));
				if (m_DBSQLite.SQLAbfrage(SQL) == false)
				{
					AusStatus = m_DBSQLite.AusStatus;
					return null;
				}
				 
				if (m_DBSQLite.Reader.Read())
				{
					TabWerteMutterSchl = m_DBSQLite.Reader[0].ToString();  //Lauf_Richtung
					m_DBSQLite.Reader.Close();
				}

				TabWerteMutterSchl = FeldAlias(TabWerteMutterId, TabWerteMutterSchl);

				// The analysis filter Where holds fields of the analysis table. Below a mother that is
				// not the analysis table, it is reached through the mothers up to the analysis table.
				string KetteTabId = TabWerteMutterId;
				string KetteAnfang = "";
				string KetteEnde = "";
				while (KetteTabId != "" && KetteTabId != TabIdAnalyseEin)
				{
					SQL = string.Format(@"SELECT m.Id, t.MutterIdFeld, m.SchlüsselFeld
                                       FROM 
                                        [_UDV:T_Sachdaten_Tabellen] t
                                         JOIN [_UDV:T_Sachdaten_Tabellen] m
                                          ON m.Id = t.MutterId
                                           OR m.Id IN ( SELECT Id_Muttertabelle FROM [_UDV:T_Untertabellen_Referenzen] WHERE Id_Untertabelle = t.Id AND Id_Muttertabelle = '{1}' )
                                       WHERE 
                                         t.Id = '{0}'
                                       ORDER BY m.Id = '{1}' DESC", SQLText(KetteTabId), SQLText(TabIdAnalyseEin));
					if (m_DBSQLite.SQLAbfrage(SQL) == false)
					{
						AusStatus = m_DBSQLite.AusStatus;
						return null;
					}
					string KetteMutterId = "";
					string KetteMutterIdFeld = "";
					string KetteMutterSchl = "";
					if (m_DBSQLite.Reader.Read())
					{
						KetteMutterId = m_DBSQLite.Reader[0].ToString();
						KetteMutterIdFeld = m_DBSQLite.Reader[1].ToString();
						KetteMutterSchl = m_DBSQLite.Reader[2].ToString();
						m_DBSQLite.Reader.Close();
					}
					KetteAnfang += string.Format("[{0}] in ( SELECT [{1}] FROM [{2}] udv WHERE ", SQLName(FeldAlias(KetteTabId, KetteMutterIdFeld)), SQLName(FeldAlias(KetteMutterId, KetteMutterSchl)), SQLName(KetteMutterId));
					KetteEnde += " )";
					KetteTabId = KetteMutterId;
				}
				Where = KetteAnfang + Where + KetteEnde;
				 
				// Keeps value-table rows whose link column is among the key values of the mother
				// table that pass the analysis filter, then applies the value-field filter. Each
				// distinct value is counted.
				SQL = string.Format(@"SELECT [{0}] as Wert, count(*) as Anzahl 
FROM 
[{1}] udv 
WHERE [{2}] in ( SELECT [{4}] FROM [{3}] udv WHERE {5} ) 
AND {6} 
GROUP BY [{0}] 
ORDER BY 1", SQLName(FeldNameEin), SQLName(TabIdWerteEin), SQLName(UTabToUTab), SQLName(TabWerteMutterId), SQLName(TabWerteMutterSchl), Where, WhereTabWerte);

				if (Typ == "DateTime")
				{
					SQL = string.Format(@"SELECT strftime( '%d.%m.%Y', [{0}] ) as Wert, count(*) as Anzahl 
FROM 
[{1}] udv 
WHERE [{2}] in ( SELECT [{4}] FROM [{3}] udv WHERE {5} ) 
AND {6} 
GROUP BY [{0}] 
ORDER BY 1", SQLName(FeldNameEin), SQLName(TabIdWerteEin), SQLName(UTabToUTab), SQLName(TabWerteMutterId), SQLName(TabWerteMutterSchl), Where, WhereTabWerte);
				}
			}
			 
			if (m_DBSQLite.SQLAbfrage(SQL) == false)  
			{ 
				AusStatus = m_DBSQLite.AusStatus; 
				return null; 
			} 
			 
			while (m_DBSQLite.Reader.Read()) 
			{ 
				WertInfo wi = new WertInfo(); 
				wi.Wert = m_DBSQLite.Reader["Wert"].ToString().Trim(); 
				// SQLite returns count(*) as a 64-bit integer. Convert.ToInt32 throws
				// OverflowException above Int32.MaxValue.
				wi.Anzahl = Convert.ToInt32(m_DBSQLite.Reader["Anzahl"]);
				
				wiListe.Add(wi);
				 
				// The row that pushes the list past 1000 is still added, so the list holds at most
				// 1001 entries. The 1001st entry together with AusStatus tells the caller that
				// more values exist.
				if (wiListe.Count == 1001) 
				{ 
					AusStatus = "mehr als 1000 Treffer gefunden!"; 
					break; 
				}
			}
			
			// The connection is closed and replaced after every value query, so the next call on
			// this instance connects to EinSQLitePfad again even if this call switched to the
			// import database.
			m_DBSQLite.Reader.Close();
			m_DBSQLite.Schliessen();
			m_DBSQLite = new DBSQLite();
			 
			return wiListe;
		}
		 
		/// <summary>
		/// Ermittelung der Feldnamen, die innerhalb der vorgegebenen Gruppe verwendet werden soll. 
		/// Werden nach Gruppen getrennt ausgewertet. Am Ende jeder Gruppe wird ein 
		/// leeres auszuwertendes Feld ausgegeben, das als Separator in dem Resultat benutzt wird. 
		/// </summary>
		/// <param name="TabellenIdEin">Tabelle</param>
		/// <param name="RechteGruppeEin">Rechte für diese Rechtegruppe holen</param>
		/// <returns>Gruppierungsfelder </returns>
		public List<FeldNamenInfo> FeldNamenGruppierbarAusgeben(string TabellenIdEin, string RechteGruppeEin)
		{
			Dictionary<string, bool> d = new Dictionary<string, bool>();
			List<FeldNamenInfo> fiAnzeigeListe = new List<FeldNamenInfo>(); 
			bool TmpOk = true; 
			 
			foreach (FeldInfo fi in FeldNamenAusgeben(TabellenIdEin, RechteGruppeEin))
			{	
				if (fi.gruppierbar && fi.TabellenId == TabellenIdEin)
                {
					// Only the first field of a group gets the stripped group name in
					// TabFelderErmitteln, so the "NN-" prefix is stripped again here to give all
					// fields of one group the same key. "03-Lage" becomes "  Lage".
					fi.Gruppe = Regex.Replace(fi.Gruppe, @"^\d\d-", "  ");

					if (d.ContainsKey(fi.Gruppe) == false)
                    {
						d[fi.Gruppe] = TmpOk;
						if (d.Count != 1)
						{
							fiAnzeigeListe.Add(new FeldNamenInfo()); //leerer Eintrag
						}
						fiAnzeigeListe.Add(new FeldNamenInfo("", fi.Gruppe));
					}

					fiAnzeigeListe.Add(new FeldNamenInfo(fi.Name, fi.Titel));
				}
			}
			 
			return fiAnzeigeListe;
		}
		 
		 /// <summary>
		 /// Gibt den am besten zu verwendenden Filter aus, der besagt, dass z.Bsp. keine vorhandenen Netze verwendet werden sollen
		 /// </summary>
		 /// <param name="TabellenIdEin">Tabelle</param>
		 /// <param name="fbAus">bool, Filterbedingung</param>
		 /// <returns>true oder false</returns>
		public bool StartFilterAusgeben(string TabellenIdEin, out FilterBedingung fbAus)
		{
			fbAus = null; 
			string SQL; 
			string ConnString; 
			 
			//neu verbinden
			 
			if (m_DBSQLite.Verbindung.State == System.Data.ConnectionState.Closed)
			{
				ConnString =String.Format("Data Source={0};FailIfMissing=true;Read Only=True", EinSQLitePfad);
				m_DBSQLite.FehlerMeldungAusgeben = false;
				if (m_DBSQLite.Verbinden(ConnString) == false)
				{
					AusStatus = m_DBSQLite.AusStatus;
					return false;
				}
			}
			 
			SQL = string.Format(@"SELECT [StartFilter] FROM [_UDV:T_Sachdaten_Tabellen] WHERE Id = '{0}'", SQLText(TabellenIdEin));
			 
			if (m_DBSQLite.SQLAbfrage(SQL) == false)
			{
				AusStatus = m_DBSQLite.AusStatus;
				return false;
			}
			 
			if (m_DBSQLite.Reader.Read())
			{
				// StartFilter is stored as pipe-separated text. "Feld|Op" gets an empty third
				// part, and parts after the third are ignored. An empty value splits into one part
				// and is rejected.
				string[] strParams = Regex.Split(m_DBSQLite.Reader[0].ToString(), "\\|");
				List<string> liParams = new List<string>();
				liParams.AddRange(strParams);
				 
				if (liParams.Count < 2)
                {
					AusStatus = "kann Startfilter nicht auswerten!";
					return false; 
				}

				if (liParams.Count == 2)
				{ //mehr als 2 ist ok also der Default-Filter bereitet ggfs. Ärger
					liParams.Add("");
				}
				fbAus = new FilterBedingung(TabellenIdEin, liParams[0], liParams[1], liParams[2]);
				m_DBSQLite.Reader.Close();


			}

			// Also true when the table id has no row. fbAus then stays null.
			return true;
		}

		/// <summary>
		/// Wird für SQL benötigt. Damit wird das DB-Feld aus dem Alias-Feld ermittelt. Andernfalls kann SQL nicht 
		/// ausgeführt werden.
		/// </summary>
		/// <param name="TabIdEin">Tabellen-Id</param>
		/// <param name="FeldNameEin">Feldname</param>
		/// <returns>FeldAlias</returns>
		private string FeldAlias(string TabIdEin, string FeldNameEin)
		{
			string SQL;
			string FeldAlias = "";

			// The alias is looked up by the real column name. The result is "" on a query error or
			// a missing row, the alias if one is set, and otherwise the name passed in.
			SQL = string.Format(@"SELECT [FeldAlias] FROM [_UDV:T_Sachdaten_Felder] WHERE TabellenId = '{0}' AND FeldName = '{1}' ", SQLText(TabIdEin), SQLText(FeldNameEin));
			if (m_DBSQLite.SQLAbfrage(SQL) == false)
			{
				return "";
			}

			if (m_DBSQLite.Reader.Read())
			{
				FeldAlias = m_DBSQLite.Reader["FeldAlias"].ToString();
				m_DBSQLite.Reader.Close();

			}
			else
			{
				return "";
			}

			if (FeldAlias != "")
			{
				return FeldAlias;
			}
			else
			{
				return FeldNameEin; //Das FeldAlias-Feld enthält keinen Wert, d.h. der FeldName muss zweifelsfrei anwendbar sein. 
				                    //Kommt dann aber auch die KmInfoX von der Unterwerte-Tabelle und dort ist der Wert null, wär das Feld unbrauchbar ...
			}
		}

		/// <summary>
		/// prüft, ob im gegebenen SQLite-Datenbank eine Importtabelle angehängt wurde und die Felder in der DB-Tabelle
		/// zur Verfügung hat.
		/// </summary>
		/// <param name="UDVTabIdEin">Tabellenname ist mit der UDV-TabId identisch, z.B. 03_02</param>
		/// <returns></returns>
		private List<DBFeldInfo> ExcelImportFelder(string UDVTabIdEin)
		{
			string SQL;
			string BezeichnerFeld;
			using (UDVEigenschaften udvEigen = new UDVEigenschaften())
			{
				udvEigen.EinSQLitePfad = EinSQLitePfad;
				BezeichnerFeld = udvEigen.TabellenInfoLesen( UDVTabIdEin ).BezeichnerFeld;
			}
			

			List<DBFeldInfo> importfelderDBFeldInfo = null;
			string sqlitepfad = Path.Combine(Path.GetDirectoryName(EinSQLitePfad), "syneVo_ExcelImport.db3");
			if (File.Exists(sqlitepfad))
            {
				DBFactory dbFactoryLocal = new DBFactory();
				try
				{
					dbFactoryLocal.FehlerMeldungAusgeben = false;
					// A separate connection is used so the shared m_DBSQLite connection is left
					// untouched. It is disposed in finally on every path.
					if (dbFactoryLocal.Verbinden("System.Data.SQLite", string.Format("Data Source={0};Version=3;FailIfMissing=True;Read Only=True", sqlitepfad)) == true)
					{
						// In the import database the table is named exactly like the UDV table id,
						// for example 03_02.
						SQL = string.Format(@"SELECT 1 
FROM sqlite_master 
WHERE type = 'table' AND name = '{0}'", SQLText(UDVTabIdEin));
						if (dbFactoryLocal.SQLAbfrage(SQL) == false)
						{
							AusStatus = dbFactoryLocal.AusStatus;
							return null;
						}
						if (dbFactoryLocal.Reader.Read())
						{
							dbFactoryLocal.Reader.Close();
							importfelderDBFeldInfo = dbFactoryLocal.Felder("[" + SQLName(UDVTabIdEin) + "]");
							// Runs backwards so RemoveAt does not skip the element after a removed
							// one. The designator column is dropped case-insensitively.
							for (int i = importfelderDBFeldInfo.Count - 1 ; i >= 0  ; i--)
                            {
								if (importfelderDBFeldInfo[i].Name.ToLower() == BezeichnerFeld.ToLower())
                                {
									importfelderDBFeldInfo.RemoveAt(i);
								}
							}
						}
					}
				}
				finally
                {
					dbFactoryLocal?.Dispose();
				}
			}
			// Null when the file is missing, the connection fails or the table does not exist. The
			// list can also be empty.
			return importfelderDBFeldInfo;
		}

		public DBFeldInfo ExcelImportFeldEigenschaft(string TabIdEin, string FeldNameEin)
		{
			List<DBFeldInfo> importfelderDBFeldInfo = this.ExcelImportFelder(TabIdEin);
			if (importfelderDBFeldInfo == null)
				return null;
			foreach (DBFeldInfo importfeldDBFeldInfo in importfelderDBFeldInfo)
			{
				// Names are matched case-insensitively, as in ExcelImportFelder.
				if (importfeldDBFeldInfo.Name.ToLower() == FeldNameEin.ToLower())
                {
					return importfeldDBFeldInfo;
				}
			}
			return null;
		}

		/// <summary>
		/// Felder ermitteln, die bei der übergebenen 
		/// TabId verwendet werden können. Stufe 1 gibt Untertabelle nach der übergebenen TabId aus. 
		/// Dann wird die jeweilige TabId als Bestandteil der weiteren Felder zusätlich in die Liste aufgenommen. 
		/// </summary>
		/// <param name="TabIdEin"></param>
		/// <param name="TabBezMutter"></param>
		/// <param name="BezEin"></param>
		/// <param name="Stufe"></param>
		/// <param name="FeldInfoFeld"></param>
		private void TabFelderErmitteln(string TabIdEin, string TabBezMutter, string BezEin, int Stufe, ref List<FeldInfo> FeldInfoFeld)
		{//TabIdEin   die ZielTab. 
		 //TabBezMutter   beinhaltet Titel der Tabellen, über die man dorthin kommt 
		 //BezEin        beinhaltet den ursprünglichen Titel der Zieltabelle
		 //Stufe         Rekursionsebene
		 //FeldListe     Information zurückgegeben 

			bool Ok;
			// The table header block (separator, title, separator) is written once, before the
			// first visible field. A table whose fields are all hidden produces no header.
			bool SchreibTrenner = false;
			string SQL;
			List<string> UTabIdListe = new List<string>();
			List<string> UTabTitelListe = new List<string>();
			FeldInfo fi = new FeldInfo("");
			string TmpMTitel = "";
			Dictionary<string, bool> d = new Dictionary<string, bool>();

			string ConnString;
			if (m_DBSQLite.Verbindung.State == System.Data.ConnectionState.Closed)
			{
				ConnString = string.Format("Data Source={0};FailIfMissing=true;Read Only=True", EinSQLitePfad);
				m_DBSQLite.FehlerMeldungAusgeben = false;
				Ok = m_DBSQLite.Verbinden(ConnString);
				if (Ok == false)
				{
					AusStatus = m_DBSQLite.AusStatus;
					return;
				}
			}
			 
			//auszublendende Felder           
			SQL = string.Format(@"SELECT 
                                 fga.FeldGruppenMuster

                                FROM
                                 [_UDV:T_Vwg_AKS_Rechte_Gruppen] rg,
                                 [_UDV:T_Vwg_AKS_Feldgruppen_Ausblenden] fga

                                WHERE
                                 rg.id = fga.id_Rechtegruppe
                                 AND rg.GruppenName = '{0}'
                                 AND fga.TabellenId = '{1}'", SQLText(m_RechteGruppe), SQLText(TabIdEin));

			m_FeldGruppenMusterAusblenden.Clear();
			Ok = m_DBSQLite.SQLAbfrage(SQL);
			if (Ok)
			{
				while (m_DBSQLite.Reader.Read())
				{
					string TmpFeldGruppenMuster = m_DBSQLite.Reader[0].ToString();
					m_FeldGruppenMusterAusblenden.Add(TmpFeldGruppenMuster);
				}
				m_DBSQLite.Reader.Close();
			}
			 
			SQL = string.Format("SELECT t.id as TabId, t.Bezeichner, f.id, f.FeldGruppe, f.FeldAlias, f.FeldName, f.FeldTyp, f.gruppierbar FROM [_UDV:T_Sachdaten_Felder] f, [_UDV:T_Sachdaten_Tabellen] t WHERE t.Id = f.TabellenId AND f.TabellenId = '{0}' AND f.sichtbar = 1 AND t.DALSAREX_SQLiteExport = 1 ORDER BY f.FeldGruppe, f.FeldIndex", SQLText(TabIdEin));
			Ok = m_DBSQLite.SQLAbfrage(SQL);
			if (Ok == false)
			{
				return;
			}
			while (m_DBSQLite.Reader.Read())
			{
				//Parameter setzen
				string TabIdLocal = m_DBSQLite.Reader["TabId"].ToString().Trim(); 
				string TabBezLocal = m_DBSQLite.Reader["Bezeichner"].ToString().Trim(); 
				string FeldAliasLocal = m_DBSQLite.Reader["FeldAlias"].ToString().Trim(); 
				string FeldNameLocal = m_DBSQLite.Reader["FeldName"].ToString().Trim(); 
				string FeldGruppeLocal = m_DBSQLite.Reader["FeldGruppe"].ToString().Trim(); 
				string FeldTypLocal = m_DBSQLite.Reader["FeldTyp"].ToString().Trim(); 
				string FeldId = m_DBSQLite.Reader["Id"].ToString();
				string Gruppierbar = m_DBSQLite.Reader["gruppierbar"].ToString();


				bool TabAusgabe = false;
				foreach (String FeldGruppenMuster in m_FeldGruppenMusterAusblenden)
				{
					// Group patterns are unanchored and case-insensitive. A match anywhere in
					// FeldGruppe hides the field.
					if (Regex.IsMatch(FeldGruppeLocal, FeldGruppenMuster, RegexOptions.IgnoreCase)) 
					{
						TabAusgabe = true;//Das ist das Ausblenden
						break;
					}
				}

				if (TabAusgabe == false)
				{
					if (SchreibTrenner == false)
					{ 
						// Sub-tables get a blank line before their header. The top level starts
						// directly with the separator.
						if (Stufe != 1)
						{
							fi = new FeldInfo("");
							fi.IstFeld = false;
							FeldInfoFeld.Add(fi);
						}
						fi = new FeldInfo(m_Trenner);
						FeldInfoFeld.Add(fi);

						//Untertabellenbezeichnung ausgeben
						if (TabBezMutter == "")
						{
							// Sub-table titles carry the path of mother titles. With top table "A"
							// and sub-table "B", the sub-table header is "  A > B", because
							// TmpMTitel already starts with a space.
							TmpMTitel = " " + TabBezLocal;
						}
						else
						{
							TmpMTitel = " " + TabBezMutter + " > " + TabBezLocal;
						}
						fi = new FeldInfo(TmpMTitel);
						FeldInfoFeld.Add(fi);

						fi = new FeldInfo(m_Trenner);
						FeldInfoFeld.Add(fi);
						SchreibTrenner = true;
					}

					// The dictionary only records which groups have been seen. A blank entry
					// separates a new group from the previous one.
					if (d.ContainsKey(FeldGruppeLocal) == false)
					{
						d[FeldGruppeLocal] = Ok;
						if (d.Count != 1)
						{
							fi = new FeldInfo("");
							FeldInfoFeld.Add(fi);
						}

						FeldGruppeLocal = Regex.Replace(FeldGruppeLocal, @"^\d\d-", "  ");
						fi = new FeldInfo(FeldGruppeLocal);
						FeldInfoFeld.Add(fi);
					}

					string ag = BezEin + " > " + FeldAliasLocal;
					if (FeldAliasLocal == "")
					{
						ag = BezEin + " > " + FeldNameLocal;
					}
					string TmpPfeildPfeil = ""; 
					for (int i = 1; i < Stufe; i++) 
					{
						TmpPfeildPfeil += ">";
					}
					ag = ag.Replace(" > ", " " + TmpPfeildPfeil + " ");

					if (BezEin == "")
					{
						ag = FeldAliasLocal;
						if (ag == "")
						{
							ag = FeldNameLocal;
						}
					}
					fi = new FeldInfo("");
					fi.IstFeld = true;
					fi.TabellenId = TabIdLocal;
					fi.TabellenBezeichner = TabBezLocal;
					fi.Gruppe = FeldGruppeLocal;
					fi.Name = FeldAliasLocal;
					if (fi.Name == "")
					{
						fi.Name = FeldNameLocal;
					}
					fi.Titel = "    - " + fi.Name;
					fi.Typ = FeldTypLocal;
					// Only "1", "ja" or "true", in any case and with nothing else around them,
					// count as groupable.
					if (Regex.IsMatch(Gruppierbar, "^1$|^ja$|^true$", RegexOptions.IgnoreCase))
					{
						fi.gruppierbar = true;
					}
					else
					{
						fi.gruppierbar = false;
					}
					FeldInfoFeld.Add(fi);
				}
			}
			m_DBSQLite.Reader.Close();

			// Import columns are only added for the top-level table, under their own "
			// Excel-Import" group, and they are always groupable.
			if (EinExcelImportRecht && Stufe == 1)
            {
				List<DBFeldInfo> importfelderDBFeldInfo = this.ExcelImportFelder(TabIdEin);
				if (importfelderDBFeldInfo != null)
				{
					if (importfelderDBFeldInfo.Count>0)
                    {
						fi = new FeldInfo("");
						FeldInfoFeld.Add(fi);
						fi = new FeldInfo("  Excel-Import");
						FeldInfoFeld.Add(fi);
					}
					foreach (DBFeldInfo importfeldDBFeldInfo in importfelderDBFeldInfo)
                    {
						fi = new FeldInfo("");
						fi.IstFeld = true;
						fi.TabellenId = TabIdEin;
						fi.TabellenBezeichner = "";
						fi.Gruppe = "  Excel-Import";
						fi.Name = importfeldDBFeldInfo.Name;
						fi.Titel = "    - " + fi.Name;
						fi.Typ = importfeldDBFeldInfo.Typ;
						fi.gruppierbar = true;
						FeldInfoFeld.Add(fi);
					}
				}
            }

			//SQL, um anzuhängende Untertabellen aufzulösen
			SQL = string.Format(
@"
WITH V_UTab as
(
    SELECT
     Id, Titel, Bezeichner, UTab_SortierIndex
    FROM
     [_UDV:T_Sachdaten_Tabellen]
    WHERE
     MutterId = '{0}'

    UNION

    SELECT
     ur.Id_Untertabelle, st.Titel, st.Bezeichner, ur.UTab_SortierIndex
    FROM
     [_UDV:T_Untertabellen_Referenzen] ur
       JOIN[_UDV:T_Sachdaten_Tabellen] st
        ON st.Id = ur.Id_Untertabelle
    WHERE ur.Id_Muttertabelle = '{0}'
)

SELECT
 *
FROM
 V_UTab 

ORDER BY 
 UTab_SortierIndex,
 Titel", SQLText(TabIdEin));

			Ok = m_DBSQLite.SQLAbfrage(SQL);
			if (Ok == false)
			{
				return;
			}
			while (m_DBSQLite.Reader.Read())
			{
				string UTabIdLcl = m_DBSQLite.Reader["Id"].ToString();
				string UTabBezLcl = m_DBSQLite.Reader["Bezeichner"].ToString();

				// Sub-tables pass the same rights pattern as TabellenAusgeben. A sub-table that is
				// left out also hides its own sub-tables.
				if (Regex.IsMatch(UTabIdLcl, EinUDVTabIdMusterRecht, RegexOptions.IgnoreCase))
				{
					UTabIdListe.Add(UTabIdLcl);
					UTabTitelListe.Add(UTabBezLcl);
				}
			}
			m_DBSQLite.Reader.Close();

			// Sub-table ids are collected and the reader is closed before recursing, because each
			// recursive call reuses the same m_DBSQLite connection and reader for its own queries.
			for (int i = 0; i < UTabIdListe.Count; i++)
			{
				string UTmpTabId = UTabIdListe[i];
				string UTmpBeze = UTabTitelListe[i];
				// TmpMTitel stays "" when this table wrote no header, so its sub-tables then show
				// only their own designator.
				TabFelderErmitteln(UTmpTabId, TmpMTitel, UTmpBeze, Stufe + 1, ref FeldInfoFeld);
			}
		}

		/// <summary>
		/// Maskiert einen Wert für die Verwendung in einem SQL-Textliteral ('...')
		/// </summary>
		private static string SQLText(string TextEin)
		{
			// Doubles single quotes for use inside '...'. "O'Neil" becomes "O''Neil".
			return TextEin == null ? null : TextEin.Replace("'", "''");
		}

		/// <summary>
		/// Maskiert einen Namen für die Verwendung als SQL-Bezeichner ([...])
		/// </summary>
		private static string SQLName(string NameEin)
		{
			// Doubles closing brackets for use inside [...]. "a]b" becomes "a]]b".
			return NameEin == null ? null : NameEin.Replace("]", "]]");
		}

		//Methoden zur Freigabe
		private void Schliessen()
		{
			// Exceptions while disposing are swallowed so that Dispose and the finalizer do not
			// throw.
			try
            {
				if (m_DBSQLite != null)
				{
					m_DBSQLite.Dispose();
				}
			}
			catch (Exception)
            {
			}
		}
		public void Dispose()
		{
			Schliessen();
		}

		/// <summary>
		/// The finalizer also releases the database object when Dispose was not called.
		/// </summary>
		~UDVFilter()
		{
			Dispose();
		}

	}
}
