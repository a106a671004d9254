/*
 * Handles several buttons and context-menu actions of the main form. The largest of them builds a
 * grouped statistics query over the SQL the grid currently shows. It then writes the result to a
 * new Excel workbook with a customer and title header, the active filter and a chart. The other
 * handlers open dialogs, resolve reference values to keys, export to SQLite, run special functions
 * and reports, reload the current table, delete personal column settings and search the grid. Two
 * helpers read keyboard shortcuts from parameters and search rows in the EigFen property grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using QuataNia;
using SYVELIO;
using cvBRIDETEC;
using Excel = Microsoft.Office.Interop.Excel;

namespace syneVo
{
	public partial class FormHaupt : Form
	{
		/// <summary>
		/// The fields picked in FormStatistik become the grouped columns. Each aggregate function
		/// listed in a field's AggregatFunktion adds one more column, and count(*) comes last.
		/// Every SQL column alias is shortened and numbered so it stays short and unique, and
		/// KurzNameToFeldalias translates it back into a readable header when the rows are written
		/// to Excel.
		/// </summary>
		private void bnStatistik_Click(object sender, EventArgs e)
		{
			FormStatistik Form = new FormStatistik(this);
			if (Form.ShowDialog() != DialogResult.OK)
				return;
			// Filled through ref by FeldNameMitTrennerAusAlias on every pass and reused for the
			// next field.
			string FeldName = "";
			string SpaltenWhereKlausel = "";
			string AusWahlKlausel = "";
			List<string> FeldNamenAusBerechnung = new List<string>();
			List<string> FeldNamenTyp = new List<string>();

			// Turns SQL aggregate names into the German words used in column headers; a function
			// not listed here keeps its upper-cased name.
			Dictionary<string, string> AggregatAbkMap = new Dictionary<string, string>(4);
			AggregatAbkMap.Add("AVG", "Mittelwert");
			AggregatAbkMap.Add("MAX", "Maximum");
			AggregatAbkMap.Add("MIN", "Minimum");
			AggregatAbkMap.Add("SUM", "Summe");
			AggregatAbkMap.Add("STDDEV", "Standardabweichung");

			// Its Count doubles as the running counter passed to GibGekuerztenSpaltenNamen, so the
			// first alias ends in ~00, the second in ~01, and so on.
			Dictionary<string, string> KurzNameToFeldalias = new Dictionary<string, string>();
			foreach (string FeldAlias in Form.m_AusFeldAliase)
			{
				//Ggf. Referenz Sql und IdKlausel der Feldinfo bestimmen
				string sqlRef = "";
				// m_MapFeldInfo is a non-generic map, so each entry is cast from DictionaryEntry.
				// The first FeldInfo with the same alias and a non-empty Referenz_SQL supplies the
				// lookup SQL.
				foreach (object Eintrag in m_MapFeldInfo)
				{

					DictionaryEntry MapEintrag = ((DictionaryEntry)Eintrag);
					FeldInfo FI = ((FeldInfo)MapEintrag.Value);
					if (FI.FeldAlias == FeldAlias && FI.Referenz_SQL != "")
					{
						// The id placeholders are removed so the reference SQL returns all
						// key/value pairs when used as a subquery.
						sqlRef = FI.Referenz_SQL.Replace("^MutterIdKlausel", "").Replace("^IdKlausel", "");
						break;
					}
				}
				//Feldname ohne Alias für Sql ausgeben
				FeldNameMitTrennerAusAlias(FeldAlias, ref FeldName);
				//Feldnamen(-alias) fuer SQL verkuerzen
				string FeldKurzNameFuerSql = GibGekuerztenSpaltenNamen(KurzNameToFeldalias.Count, FeldAlias);
				//Klammern für JetSql ersetzen
				if (m_DBMS == DBMS.Jet) //Für Jet können die eckigen Klammernicht mehr aliase einbauen
					FeldKurzNameFuerSql = FeldKurzNameFuerSql.Replace("[", "(").Replace("]", ")");
				//HashTable zur rückübersetzung in FeldAlias
				KurzNameToFeldalias[FeldKurzNameFuerSql] = FeldAlias;
				// A plain field is selected under its short alias. A reference field is replaced
				// by a subquery that returns the Wert whose SCHLUESSEL equals the stored field
				// value, so grouping uses the raw key but the sheet shows the resolved value.
				if (AusWahlKlausel != "")
					AusWahlKlausel += ", ";
				//Ggf. Refernezfeld auflösen (Sql)
				if (sqlRef == "")
					AusWahlKlausel += string.Format("{0} as \"{1}\"", FeldName, FeldKurzNameFuerSql);
				else
					AusWahlKlausel += string.Format("( SELECT Wert FROM ( {0} ) {3} WHERE SCHLUESSEL = {1} ) as \"{2}\"", sqlRef, FeldName, FeldKurzNameFuerSql, m_SubSQLAlias);
				// The raw field names gathered here serve as both the GROUP BY and the ORDER BY
				// list.
				if (SpaltenWhereKlausel != "")
					SpaltenWhereKlausel += ", ";
				SpaltenWhereKlausel += FeldName;
			}
			AusWahlKlausel = "SELECT " + AusWahlKlausel;

			//Aggregatfunktionen
			foreach (object Eintrag in m_MapFeldInfo)
			{
				DictionaryEntry MapEintrag = ((DictionaryEntry)Eintrag);
				FeldInfo FI = ((FeldInfo)MapEintrag.Value);

				if (FI.AggregatFunktion != "")
				{
					// Splits on each comma or whitespace character, so "AVG, MAX" gives "AVG", ""
					// and "MAX"; the empty piece is skipped below.
					string[] Funktionen = Regex.Split(FI.AggregatFunktion, ",|\\s");

                   foreach (string Funktion in Funktionen)
					{
                        if (Funktion == string.Empty)
                        	continue;
						// Aggregates use FI.Name, not the alias, as the field name.
						FeldNameMitTrennerAusAlias(FI.Name, ref FeldName);

                        string funktionsnameFuerFeldalias = FI.Name;
                        string funktionsAbk = string.Empty;
                        AggregatAbkMap.TryGetValue(Funktion.ToUpper(),out funktionsAbk);
                        // Example: field "Preis" with "avg" gives "Preis (Mittelwert)", while an
                        // unlisted "count" gives "Preis (COUNT)". TryGetValue leaves null when the
                        // name is missing, which IsNullOrEmpty covers.
                        funktionsnameFuerFeldalias += string.Format(" ({0})", string.IsNullOrEmpty(funktionsAbk)?Funktion.ToUpper():funktionsAbk);
						
                        //Feldnamen(-alias) fuer SQL verkuerzen
                        string AliasSql = GibGekuerztenSpaltenNamen(KurzNameToFeldalias.Count, funktionsnameFuerFeldalias);
						
  						//Klammern für JetSql ersetzen
						if (m_DBMS == DBMS.Jet) //Für Jet können die eckigen Klammernicht mehr aliase einbauen
							AliasSql = AliasSql.Replace("[", "(").Replace("]", ")");                        
                        
                        //HashTable zur rückübersetzung in FeldAlias
						KurzNameToFeldalias[AliasSql] = funktionsnameFuerFeldalias;
					
						//Mittelwerte standardmäßig 9 Nachkommastellen angeben
						string rundeFunktion = null;
						// Only on Oracle, and the regex is case-sensitive, so only AVG or STDDEV
						// written in upper case get ROUND(...,9).
						if (m_DBMS == DBMS.Oracle && Regex.IsMatch(Funktion, "(AVG|STDDEV)"))
							rundeFunktion = string.Format("ROUND({0}({1}), 9)",Funktion, FeldName);
						
						string funktionsklausel = string.IsNullOrEmpty(rundeFunktion)?
															string.Format("{0}({1}) as \"{2}\"", Funktion, FeldName, AliasSql):
                                                            string.Format("{0} as \"{1}\"", rundeFunktion, AliasSql);

                        // Aggregate columns follow the grouped fields, so the result column order
                        // is grouped fields, aggregates, count.
                        AusWahlKlausel += ", " + funktionsklausel;
					}
				}
			}

			// The count column gets the last counter value and the header "Anzahl".
			string AnzahlFeldnameFuerSql = GibGekuerztenSpaltenNamen(KurzNameToFeldalias.Count, "Anzahl");
			KurzNameToFeldalias[AnzahlFeldnameFuerSql] ="Anzahl";
			AusWahlKlausel += string.Format(", count(*) as \"{0}\"", AnzahlFeldnameFuerSql);

			// The grid's SQL becomes a derived table, so the statistics cover exactly the rows the
			// grid query returns. Resulting shape: SELECT a, b, AVG(c) ..., count(*) FROM ( grid
			// SQL ) alias GROUP BY a, b ORDER BY a, b.
			string SQL = string.Format("{0} FROM ( {1} ) {3} GROUP BY {2} ORDER BY {2}", AusWahlKlausel, m_SQLDataGrid, SpaltenWhereKlausel, m_SubSQLAlias);
			SQL = PlatzhalterErsetzen(SQL);
			// If the query fails, the method ends before Excel is started.
			if (m_DB.SQLAbfrage(SQL) == false)
				return;

			//Spaltendefinitionsliste
			using (DataTable schemaTable = m_DB.Reader.GetSchemaTable())
			{
				foreach (DataRow myField in schemaTable.Rows)
				{
					string fn = myField[SchemaTableColumn.ColumnName].ToString();
					string ft = myField[SchemaTableColumn.DataType].ToString();
					ft = ft.Replace("System.", "");
					FeldNamenAusBerechnung.Add(fn);
					FeldNamenTyp.Add(ft);
				}
			}

			// Rows 1 to 3 take the customer, title and date, so the table starts with its header
			// row at row 6.
			int RowStart = 6;  //Zeilennummer in Excel (Ergebnistabelle Anfang)
			int Row = RowStart;
			int Col = 1;

			try
			{
				Excel.Application App;
				Excel.Workbook WBook;
				Excel.Worksheet WSheet;

				//Eine neue Excel-Application starten
				App = new Excel.Application();

				//Eine Tabelle öffnen, die Vorlage für die Ergebnisse enthält
				WBook = App.Workbooks.Add(Excel.XlSheetType.xlWorksheet);

				// The sheet is renamed after the table title, passed through TabNameZulaessig
				// first.
				WSheet = App.ActiveSheet;
				WSheet.Name = SYVELIO.Excel.TabNameZulaessig(m_TabellenInfo.Titel);

				//Spaltenüberschriften ausgeben


				foreach (string FNFORMEL in FeldNamenAusBerechnung)
				{
					// Quotes are stripped and the short alias is translated back; names not in the
					// map are shown as returned.
					string fn = FNFORMEL.Replace("\"", "");
					if (KurzNameToFeldalias.ContainsKey(fn))
						fn = KurzNameToFeldalias[fn];  
					WSheet.Cells[Row, Col++] = fn;
				}

				Excel.Range FormRange;
				// Col has moved one past the last header, so Col - 1 is the last header column.
				FormRange = WSheet.Range[WSheet.Cells[Row, 1], WSheet.Cells[Row, Col - 1]];

				FormRange.HorizontalAlignment = Excel.Constants.xlLeft;
				FormRange.Interior.ColorIndex = 41;
				FormRange.Interior.Pattern = Excel.XlPattern.xlPatternSolid;
				FormRange.Font.ColorIndex = 2;
				FormRange.Font.Name = "Arial";
				FormRange.Font.Size = 14;
				FormRange.Font.Bold = true;

				//Daten in die Zelle übertragen
				Int64 RowCount = 0;
				// Each reader row goes to the next sheet row; RowCount later chooses the chart
				// type.
				while (m_DB.Reader.Read())
				{
					Row++;
					RowCount++;
					for (int I = 0; I < FeldNamenAusBerechnung.Count; I++)
					{
						string FeldTyp = FeldNamenTyp[I];
						// Values are handled as trimmed strings; a database null becomes "" and
						// leaves numeric cells blank.
						string R = m_DB.Reader[I].ToString().Trim();

						// The first column is written as text whatever its type, so keys keep
						// their form.
						if (I == 0) //erste Spalte immer als Text (enthält Id, Schluessel,...)
							FeldTyp = "String";
						switch (FeldTyp)
						{
							case "Int16":
							case "Int32":
							case "Int64":
							case "UInt16":
							case "UInt32":
							case "UInt64":
								// Integers are parsed back to Int64 so Excel gets numbers; text
								// that does not parse is shown as "#-#".
								if (R != "")
								{
									Int64 tmp;
									if (Int64.TryParse(R, out tmp))
										WSheet.Cells[Row, I + 1] = tmp;
									else
										WSheet.Cells[Row, I + 1]="#-#";
								}
								break;
							case "Double":
							case "Decimal":
								// The string came from ToString under the current culture and is
								// parsed back with the same culture.
								if (R != "")
								{
									Double tmp;
									if (Double.TryParse(R, out tmp))
										WSheet.Cells[Row, I + 1] = tmp;
									else
										WSheet.Cells[Row, I + 1]="#-#";
								}
								break;
							// Strings, dates and any other type are written as text; an empty
							// value becomes "<keine Angabe>", so a group with no value still has a
							// visible label.
							default:
								string tmp2 = R;
								if (tmp2 == "")
									tmp2 = "<keine Angabe>";
								WSheet.Cells[Row, I + 1] = tmp2;
								break;
						}
					}
				}
				m_DB.Reader.Close();


				// Autofit covers the header row and every data row.
				FormRange = WSheet.Range[WSheet.Cells[RowStart, 1], WSheet.Cells[Row, FeldNamenAusBerechnung.Count]];
				FormRange.Columns.AutoFit();
				FormRange.Rows.AutoFit();

				//aktiven Filter ausgeben
				if (m_MapFilterDefinitionen.ContainsKey(m_TabellenInfo.Id))
				{
					// The active filter for the current table is listed starting at column Count +
					// 3, leaving one empty column between it and the result table; each condition
					// takes one row of field, operator and value.
					FilterDefinition ActFD = (FilterDefinition) m_MapFilterDefinitionen[m_TabellenInfo.Id];
					if (ActFD.m_aktiv)
					{
						int RowC = RowStart;
						Col = FeldNamenAusBerechnung.Count + 3;
						WSheet.Cells[RowC, Col] = "Filterbedingung";
						FormRange = WSheet.Range[WSheet.Cells[RowC, Col], WSheet.Cells[RowC, Col]];
						FormRange.HorizontalAlignment = Excel.Constants.xlLeft;
						FormRange.Interior.ColorIndex = 41;
						FormRange.Interior.Pattern = Excel.XlPattern.xlPatternSolid;
						FormRange.Font.ColorIndex = 2;
						FormRange.Font.Name = "Arial";
						FormRange.Font.Size = 14;
						FormRange.Font.Bold = true;
						// The "Filterbedingung" caption is merged across the three filter columns.
						WSheet.Range[WSheet.Cells[RowC, Col], WSheet.Cells[RowC, Col + 2]].Merge(Type.Missing);

						foreach (FilterBedingung Bed in ActFD.m_FilterBedingungen)
						{
							RowC++;
							WSheet.Cells[RowC, Col] = Bed.FeldName;
							WSheet.Cells[RowC, Col + 1] = Bed.Operator;
							WSheet.Cells[RowC, Col + 2] = Bed.Wert;
						}
						// Tabellenblatt formatieren
						FormRange = WSheet.Range[WSheet.Cells[RowStart, Col], WSheet.Cells[RowC, Col + 2]];
						FormRange.Columns.AutoFit();
						FormRange.Rows.AutoFit();
					}
				}

				//10.01.2012 den aktuell angemeldeten Kunden in die Überschrift aufnehmen
				{
					// With three result columns and no filter, Col is still 4 from the header
					// loop, so merge is 6. With a filter, Col is 6 and merge is 8, the last filter
					// column. The title rows therefore span everything written to the right.
					int merge = Col + 2;

					//Wenn möglich, Kunden-Name lesen und ausgeben
					string Kunde = "Kunde unbekannt";
					// Turns off error messages of the parameter database so a missing customer
					// parameter raises no dialog; Kunde is preset before the lookup.
					m_DBPara.FehlerMeldungAusgeben = false;
					GibParAllg("Kunde > Name", ref Kunde, false);

                    WSheet.Cells[1, 1] = Kunde;
					FormRange = WSheet.Range[WSheet.Cells[1, 1], WSheet.Cells[1, 1]];
					FormRange.HorizontalAlignment = Excel.Constants.xlCenter;
					FormRange.Interior.ColorIndex = 41;
					FormRange.Interior.Pattern = Excel.XlPattern.xlPatternSolid;
					FormRange.Font.ColorIndex = 2;
					FormRange.Font.Name = "Arial";
					FormRange.Font.Size = 24;
					FormRange.Font.Bold = true;
					WSheet.Range[WSheet.Cells[1, 1], WSheet.Cells[1, merge]].Merge(Type.Missing);

					//Überschrift einfügen
					WSheet.Cells[2, 1] = m_TabellenInfo.Titel;
					FormRange = WSheet.Range[WSheet.Cells[2, 1], WSheet.Cells[2, 1]];
					FormRange.HorizontalAlignment = Excel.Constants.xlCenter;
					FormRange.Interior.ColorIndex = 41;
					FormRange.Interior.Pattern = Excel.XlPattern.xlPatternSolid;
					FormRange.Font.ColorIndex = 2;
					FormRange.Font.Name = "Arial";
					FormRange.Font.Size = 14;
					FormRange.Font.Bold = true;
					WSheet.Range[WSheet.Cells[2, 1], WSheet.Cells[2, merge]].Merge(Type.Missing);

					//Stand
					WSheet.Cells[3, 1] = DateTime.Now.ToString("dd.MM.yyyy");
					WSheet.Range[WSheet.Cells[3, 1], WSheet.Cells[3, 1]].HorizontalAlignment = Excel.Constants.xlLeft;
				}

				//Grafische Ausgabe der Ergebnistabelle
				try
				{
					string csvStr = string.Empty;
					foreach (string FeldAlias in Form.m_AusFeldAliase)
					{
						if (csvStr != "")
							csvStr += ", ";
						csvStr += FeldAlias;
					}

					Excel.Chart ch;
					// Any chart failure is caught and ignored, so the filled workbook is still
					// shown. A pie chart is used for up to 10 data rows and clustered columns for
					// more.
					ch = WBook.Charts.Add(Type.Missing, Type.Missing, Type.Missing, Type.Missing);
					ch.ChartType = Excel.XlChartType.xlPie;
					if (RowCount > 10)
						ch.ChartType = Excel.XlChartType.xlColumnClustered;
					// The source range runs from the header row to the last data row. It covers
					// the grouped fields plus one more column, which is the first aggregate or,
					// when there is none, the count.
					ch.SetSourceData(WSheet.Range[WSheet.Cells[RowStart, 1], WSheet.Cells[Row, Form.m_AusFeldAliase.Count + 1]], Excel.XlRowCol.xlColumns);
					// Places the chart as an embedded object on the result sheet.
					ch.Location(Excel.XlChartLocation.xlLocationAsObject, WSheet.Name);
				}
				catch (Exception)
				{
				}

				// Excel is shown only after all content has been written; exceptions raised before
				// this point go to MeldungsFenster.
				App.Visible = true;
			}
			catch (Exception ex)
			{
				SYVELIO.MeldungsFenster.Zeigen(ex);
			}
		}

        /// <summary>
        /// Cuts the alias to 27 characters and appends "~" plus the counter padded to two digits.
        /// ("Anzahl", 3) gives "Anzahl~03", so the result is at most 30 characters while the
        /// counter stays below 100.
        /// </summary>
        string GibGekuerztenSpaltenNamen(int zaehler, string FeldAlias)
		{
			const int MaxStrLen = 27; //27 da noch der Zaehler angehängt wird
			string kurzAlias = FeldAlias.Substring(0, Math.Min(FeldAlias.Length, MaxStrLen));
			return string.Format("{0}~{1,2:00.}", kurzAlias, zaehler);
		}

		private void bnDokuVwg_Click(object sender, EventArgs e)
		{
            // Opens a new documentation window only if none exists or the last one was closed.
            if (m_FormDoku == null || !m_FormDoku.m_fgFormGeoeffnet)
			{
				m_FormDoku = new FormDokuVwg(this);
				m_FormDoku.Show();
			}
		}

		private void bnFilterBibliothek_Click(object sender, EventArgs e)
		{
			FormFilterBib Form = new FormFilterBib(this);
			if (Form.ShowDialog() != DialogResult.OK )
				return;
			// After a filter is chosen, the grid is reloaded with no key to select.
			DataGridFuellen("", false);
		}

		private void bnAdmin_Click(object sender, EventArgs e)
		{
			// Stops right away when the user already has admin rights.
			if (m_fgAdmin)
			{
				MessageBox.Show(m_Dol.Ueb("UDV", "Sie sind bereits als Systemverwalter angemeldet!"), m_Dol.Ueb("UDV", "Hinweis"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			
			FormAdmin Form = new FormAdmin();
			Form.m_FormHaupt = this;
			if (Form.ShowDialog() != DialogResult.OK)
				return;
			
			m_fgAdmin = true;


			//Jetzt die für die Administration aktuell anzuzeigende Tabellen ermitteln (m_AufrufTabelle)
			if (string.IsNullOrWhiteSpace(m_TabellenInfo.MutterId))
			{
				//aktuell die Quellendatei anzeigen
                m_AufrufTabelle = m_TabellenInfo.Id;
				// Finds the grid column whose header equals the key field's name or alias. The key
				// of the first selected row becomes m_AufrufDatensatz; without such a column or a
				// selection, it stays unchanged.
				FeldInfo SchluesselFI = (FeldInfo) m_MapFeldInfo[m_TabellenInfo.SchluesselFeld];
				int I = -1;
				foreach (DataGridViewColumn Col in m_DataGrid.Columns)
				{
					if (Col.HeaderText == SchluesselFI.Name || Col.HeaderText == SchluesselFI.FeldAlias)
					{
						I = Col.Index;
						break;
					}
				}
				if (I != -1 && m_DataGrid.SelectedRows.Count > 0)
				{
                    m_AufrufDatensatz = m_DataGrid.SelectedRows[0].Cells[I].FormattedValue.ToString().Trim();
				}
			}
			else
			{
				//es wird der oberste erreichbare Datensatz angezeigt
				string Id = m_TabellenInfo.MutterId;
				// Follows MutterId up to the top table. For C with parent B and B with parent A, B
				// is read first, then A; A has no MutterId, so A becomes m_AufrufTabelle. The loop
				// ends only when a table without MutterId is reached.
				TabellenInfo TI = new TabellenInfo();
				TabellenInfoLesen(Id, ref TI);
				Id = TI.MutterId;
				while (!string.IsNullOrWhiteSpace(Id))
				{
					TabellenInfoLesen(Id, ref TI);
					Id = TI.MutterId;
				}
                m_AufrufTabelle = TI.Id;
			}
			// Rebuilds the tree for the chosen admin table.
			BaumTabellenAufbauen("");
		}     

		private void BaumTabellen_Enter(object sender, EventArgs e)
		{
			// When the tree gets focus, the highlighted node gets back its saved colors.
			if (m_BaumStrukturKnotenFarbig != null)
			{
				m_BaumStrukturKnotenFarbig.ForeColor = m_BaumStrukturKnotenForeColor;
				m_BaumStrukturKnotenFarbig.BackColor = m_BaumStrukturKnotenBackColor;
			}
		}

		private void bnSQLiteExport_Click(object sender, EventArgs e)
		{
			//Export nach SQLite
            
            //Testen, ob DB Rechte gesetzt werden sollen
            string sqlite_berechtigungen = "0";
			GibParAllg(@"DB Rechte > Ausführen > Bei SQLite Ausspielung", ref sqlite_berechtigungen, false);
            // Rights are set only when the parameter trims to "1", "JA" or "TRUE", in any case;
            // every other value skips this step.
            if (sqlite_berechtigungen.ToUpper().Trim() == "1" || sqlite_berechtigungen.ToUpper().Trim() == "JA" || sqlite_berechtigungen.ToUpper().Trim() == "TRUE")
            {
            	DBRechteAlleSetzen db_rechte = new DBRechteAlleSetzen(m_MDBParaPfad);
            	db_rechte.Ausfuehren();   
            }
			
            //Export nach SQLite
			using (SQLiteExport SQLiteExport = new SQLiteExport())
			{
				SQLiteExport.EinParaPfad = m_MDBParaPfad;
				SQLiteExport.EinDB3Pfad = Path.Combine(Path.GetDirectoryName(SQLiteExport.EinParaPfad), Path.GetFileNameWithoutExtension(SQLiteExport.EinParaPfad) + ".db3");
				SQLiteExport.EinDB3Pfad = Path.Combine(Path.GetDirectoryName(SQLiteExport.EinParaPfad), "MoRE.db3");
				// The export reports its progress through the shared status-bar progress bar and
				// label.
				SQLiteExport.EinToolStripProgressBar = pbSQLite;
				SQLiteExport.EinToolStripLabel = lbProgressBar;
				// If Init returns false, nothing is exported; the using block disposes the
				// exporter either way.
				if (SQLiteExport.Init() == false)
					return;
				SQLiteExport.Exportieren();
			}
		}

        private void btnUeber_Click(object sender, EventArgs e)
        {
            var frm = new MoRE.FormÜberMoRE();
            frm.ShowDialog();
		}

		//Finde alle Datensätze in der referenzierten Tabelle, die mit dem aktuellen Wert der Referenz übereinstimmt
		//Gebe den Wert aus, auf den der gefundene Datensatz im Schlüsselfeld verweisst.
		private string ReferenzFeldAufloesen(FeldInfo FI, string FeldWert)
		{
			// Returns the key whose Wert equals FeldWert, using the first row if several match. It
			// returns an empty string when nothing matches or an error is shown.
			string Schluessel = string.Empty;

            DbDataReader Reader = null;
			// Saved before the try so the catch can reconnect to the original source after a
			// failure.
			string ursprDatenquelle = m_TabellenInfo.DatenQuelle;
			try
			{
				//Globale SQL-Definition IDKlausel und MutterIdKlausel ersetzen
				string SQL = AuswahlSqlErsetzeId(FI.Referenz_SQL, FI.IdKlausel, FI.Referenz_MutterIdKlausel);

                //Den zum FeldWert gehörenden Datensatz nachschlagen (in der referenzierten Tabelle)
                SQL = string.Format("SELECT Schluessel FROM ( {0} ) {2} WHERE Wert = '{1}'", SQL, SYVELIO.Erweiterungen.AlsTextFuerSql(FeldWert), m_SubSQLAlias);

                //Bei abweichender Datenquelle, diese zunächst aktivieren
                string aktDatenquelle = m_TabellenInfo.DatenQuelle;            
                // A reference stored in another data source is read there. The code switches back
                // after reading, and again in the catch.
                if (!string.IsNullOrWhiteSpace(FI.AbweichendeDatenquelle))
                	DatenQuelleVerbinden (FI.AbweichendeDatenquelle);       

                SQL = PlatzhalterErsetzen(SQL);
				if (m_DB.SQLAbfrage(SQL) == false)
					throw new Exception("konnte Schlüssel zu Referenzfeld nicht bestimmen");

				Reader = m_DB.Reader;
				// Only the first matching row is read.
				if (Reader.Read())
					Schluessel = Reader["Schluessel"].ToString().Trim(); 
                
                Reader.Close();
                
                //Bei Verwendung abweichender DB, auf akt. Datenquelle zurückschalten. 
                if (!string.IsNullOrWhiteSpace(FI.AbweichendeDatenquelle))
                	DatenQuelleVerbinden (aktDatenquelle); 
			}
			catch (Exception Ex)
			{
                if (Reader != null && !Reader.IsClosed)
                    Reader.Close();

                if (!string.IsNullOrWhiteSpace(FI.AbweichendeDatenquelle))
                	DatenQuelleVerbinden (ursprDatenquelle);
                            
				SYVELIO.MeldungsFenster.Zeigen(Ex);
			}
			return Schluessel;
		}

		private void bnSonderfunktionen_Click(object sender, EventArgs e)
		{
			FormSonderfunktion Form = new FormSonderfunktion();
			Form.m_FormHaupt = this;
			
			if (Form.ShowDialog() != DialogResult.OK)
				return;

			// The chosen special function runs with the same progress controls as the SQLite
			// export.
			Sonderfunktionen Funktion = new Sonderfunktionen(this, Form.AusSonderfunktionId, pbSQLite, lbProgressBar);
			Funktion.Ausfuehren();
		}   

		private void bnBerichte_Click(object sender, EventArgs e)
		{
			FormBerichte Form = new FormBerichte(this);

			if (Form.ShowDialog() != DialogResult.OK)
				return;

			// Berichte werden wie die Sonderfunktionen über ihre Kennung ausgeführt
			Sonderfunktionen Funktion = new Sonderfunktionen(this, Form.AusBerichtId, pbSQLite, lbProgressBar);
			Funktion.Ausfuehren();
		}

		/// <summary>
		/// Stops when no node is selected or the node has no table id. The cache is dropped only
		/// when e is non-null, so calls that pass null for e may reuse the cached table.
		/// </summary>
		public void cmTabelleNeuLaden(object sender, EventArgs e)
		{
			//akt. Knoten neu laden
			TreeNode Node = BaumStruktur.SelectedNode;
			if (Node == null)
				return;
			
			if (((BaumStrukturKnotenInfo)Node.Tag).TabId == "")
				return;
			
			// The selected key values are read before the grid is refilled and are passed to
			// DataGridFuellen.
			string SchluesselWert = DataGridSchluesselWerteSelektiert();
			
            //den Cache löschen, damit die Tabelle aus der Datenbank geladen wird (Vorgabe DataGridFuellen erzwingt den Cache-Ladevorgang nicht.)
			if (e!=null && m_tabellenCache.ContainsKey(m_TabellenInfo.Id))   
				m_tabellenCache.Remove(m_TabellenInfo.Id); 	
			
			DataGridFuellen(SchluesselWert, true);
		}
		
		/// <summary>
		/// Unlike the two-argument version, this one leaves the cache alone and passes on whether
		/// the saved column order should be applied.
		/// </summary>
		public void cmTabelleNeuLaden(object sender, EventArgs e, bool fgSpaltenanordnungAnwenden)
		{
			//akt. Knoten neu laden
			TreeNode Node = BaumStruktur.SelectedNode;
			if (Node == null)
				return;
			
			if (((BaumStrukturKnotenInfo)Node.Tag).TabId == "")
				return;

			string SchluesselWert = DataGridSchluesselWerteSelektiert();
									            
			DataGridFuellen(SchluesselWert, true, true, fgSpaltenanordnungAnwenden);
		}
		
        private void cmPersEinSpeichern_Click(object sender, EventArgs e)
        {
            DataGridSpaltenSpeichern();
		}

        private void cmPersEinLoeschen_Click(object sender, EventArgs e)
        {
			//Sicherheitsprüfung
			if (m_TabellenInfo.Id == "")
				return;

			m_DBParaKunde.TransaktionBeginnen();

			// The current user's column settings for this table are deleted inside a transaction.
			// Confirmation is asked only when rows were actually deleted, and answering No rolls
			// the delete back. On Yes the table reloads without applying a column order.
			string SQL = string.Format("DELETE FROM T_Vwg_DataGrid_Spalten WHERE AnmeldeName = '{0}' AND TabellenId = '{1}' ", SYVELIO.Erweiterungen.AlsTextFuerSql(Environment.UserName), m_TabellenInfo.Id);
			if (m_DBParaKunde.SQLAktion(SQL) == false)
			{
				m_DBParaKunde.TransaktionAbbrechen();
				return;
			}

			// When nothing was deleted, the transaction is simply ended.
			if (m_DBParaKunde.DatensaetzeBetroffen != 0)
			{
				if (MessageBox.Show(m_Dol.Ueb("UDV", "Möchten Sie Ihre persönlichen Einstellungen wirklich löschen?"), m_Dol.Ueb("UDV", "Darstellung der Spalten in der Tabelle"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
				{
					m_DBParaKunde.TransaktionAbbrechen();
					return;
				}
				m_DBParaKunde.TransaktionBeenden();
				cmTabelleNeuLaden(null, null, false);
			}
			else
				m_DBParaKunde.TransaktionBeenden();
		}

        private void cmSuchen_Click(object sender, EventArgs e)
        {
			using(FormSuchen Form = new FormSuchen(sender))
			{
				Form.m_FormHaupt = this;
				Form.m_DataGrid = m_DataGrid;
				
				//Aktuelle Selektierung nicht löschen, wenn Form.ShowDialog aufgerufen wird
				dataGridView1.SelectionChanged -= dataGridView1_SelectionChanged;
	
				if (Form.ShowDialog() != DialogResult.OK)
				{
					dataGridView1.SelectionChanged += dataGridView1_SelectionChanged;
					return;
				}
	
				// With more than one hit, the user may turn the hit key list into a filter on the
				// key field.
				if (Form.AusTreffer > 1 && MessageBox.Show(string.Format(m_Dol.Ueb("UDV", "{0} Treffer!\n\nMöchten Sie einen Filter anlegen?"), Form.AusTreffer), m_Dol.Ueb("UDV", "Suchergebnis"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
				{
					DatensatzSelektierenFiltern(m_TabellenInfo.Id, m_TabellenInfo.SchluesselFeld, Form.AusSchluesselListe, true);
				}
			}
	
			dataGridView1.SelectionChanged += dataGridView1_SelectionChanged;
		}
        
        /// <summary>
        /// Reads a shortcut text such as "Strg+Shift+F5" and returns (F5, Control|Shift), with the
        /// key first and the modifiers second. It returns (None, None) when the parameter is
        /// missing or no F key is found. "F30" matches the pattern but is not a Keys name, so
        /// TryParse fails and the default is returned.
        /// </summary>
        private Tuple<Keys, Keys> GibTastaturKuerzelAusParameter(string funktion)
        {
            //Standardwerte (None, None)
            var rückgabe = new Tuple<Keys, Keys>(Keys.None, Keys.None);        
            
            string e = string.Empty;
            if (GibParAllg(funktion, ref e, false))
            {
                bool hatStrg = Regex.IsMatch(e,@"\bSTRG\b|\bCTRL\b",RegexOptions.IgnoreCase);
                bool hatShift = Regex.IsMatch(e,@"\bSHIFT\b|\bUMSCHALT\b", RegexOptions.IgnoreCase);
                bool hatAlt = Regex.IsMatch(e,@"\bALT\b", RegexOptions.IgnoreCase); 

                var modifier = Keys.None | (hatStrg?Keys.Control:Keys.None) |
                               (hatShift?Keys.Shift:Keys.None) |
                               (hatAlt?Keys.Alt:Keys.None);               

                var keyMatch = Regex.Match(e,@"\bF\d\d?\b",RegexOptions.IgnoreCase);
                Keys keys;
                if (!keyMatch.Success || !Enum.TryParse(keyMatch.Value, true, out keys))
                    return rückgabe;

                return new Tuple<Keys, Keys>(keys,modifier);
            }
            
            return rückgabe;
        }

        void comboBoxEigenschaftsfensterSuche_Enter(object sender, EventArgs e)
        {
			   // Entering the box fills its list the same way a click does.
			   comboBoxEigenschaftsfensterSuche_Click(null, null);
        }
		void comboBoxEigenschaftsfensterSuche_KeyUp(object sender, KeyEventArgs e)
        {
			// Return searches for the typed property name.
			if (e.KeyCode == Keys.Return)
            SucheEigenschaftszeile(this.comboBoxEigenschaftsfensterSuche.Text);
        }
        void comboBoxEigenschaftsfensterSuche_Click(object sender, EventArgs e)
        {
            // The list is filled only once, on the first Enter or click, with the property names
            // sorted by name. BeginUpdate is paired with EndUpdate in finally, even if enumeration
            // throws.
            DevExpress.XtraEditors.Controls.ComboBoxItemCollection items = comboBoxEigenschaftsfensterSuche.Properties.Items;

            if (items == null) return;
            if (items.Count > 0) return;

            items.BeginUpdate();
            try
            {
                var selectedItems = EigFen.EnumerateAllItems()
                    .Where(i => i.PropertyDescriptor != null)
                    .OrderBy(i => i.PropertyDescriptor.Name)
                    .Select(i => i.PropertyDescriptor.Name);

                items.AddRange(selectedItems.ToList());
            }
            finally
            {
                items.EndUpdate();
            }
        }
        void SucheEigenschaftszeile(string eigenschaft)
        {
            // The first row whose property name matches exactly, including case, is focused and
            // selected; without a match nothing happens.
            var item = EigFen.EnumerateAllItems()
                .FirstOrDefault(i => i.PropertyDescriptor?.Name == eigenschaft);
            if (item != null)
            {
                EigFen.Focus();
                item.Select();
                return;
            }	
        }  
	}
}
