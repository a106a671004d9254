/*
 * Rebuilds the main data grid for the table described by m_TabellenInfo and brings the toolbars,
 * menus and status bar in line with it. DataGridFuellen first records the grid's scroll position,
 * current cell and selection and resets color-scheme and button state. Then, inside a wait cursor,
 * it runs optional pre-load SQL, sets up the start filter, counts filters, special functions and
 * reports, and decides whether the data must be reloaded at all. A reload composes the table SQL
 * with filter and placeholder substitutions, fills _dataSetDataGridView, builds one typed grid
 * column per known field and applies the user's saved widths and order. Afterwards it sets the
 * mode, selects records, applies color schemes, jumps to a requested record and restores position
 * and column arrangement when the same table is shown again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SYVELIO;
using syneVo;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using PropertyGridEx;
using cvBRIDETEC;

namespace syneVo
{
    public partial class FormHaupt
	{
		#region DataGrid-Methoden

		
		/// <summary>
		/// Fuehrt komplettes Neufuellen des Grids durch
		/// </summary>
		public bool DataGridFuellen(string SchluesselWerteEin, bool fgNeuaufImmer, bool GridPositionWiederherstellen, bool fgSpaltenanordnungAnwenden)
		{
			// fgNeuaufImmer forces a data reload even when table, filter and mother id are
			// unchanged, and it is passed on to DataGridSelektieren together with
			// SchluesselWerteEin. GridPositionWiederherstellen allows the old scroll position and
			// selection to come back, and fgSpaltenanordnungAnwenden enables the column
			// arrangement step at the end.
			if (_logger.IsDebugEnabled)
			{
				_logger.Debug("In DataGridFuellen()");
			}
			//  die Option Datensätze verknüpfen auf false setzen
			bnKonfigurationsmanagerVerknuepfteUdvInstanzen.Enabled = false;

			// m_Standardsicht is recreated empty only when column management is on. It is filled
			// further down after the grid columns are built, so it records the default layout.
			m_Standardsicht   = null;
			if (m_fgSpaltenVwgAktivieren)
			{
				m_Standardsicht       = new Spaltenanordnung();
				HoleSpaltenanordnungen();
				SpaltenanordnungenMenuLaden();
			}
			else
			{
				// With column management off, no arrangement stays current and the arrangements
				// menu is hidden.
				m_AktuelleSpaltenanordnung = null;
				spaltenanordnungenToolStripMenuItem.Visible = false;
			}

			comboBoxEigenschaftsfensterSuche.Properties.Items.Clear();
			comboBoxEigenschaftsfensterSuche.Text         = string.Empty;

			// Set only when an active, standard or start color scheme is picked below. At the end
			// it decides whether a scheme is applied or all scheme state is cleared.
			bool   fgFarbschemaGesetzt    = false;
			// Copy of the table shown before this call. m_AktuelleTabelle is overwritten with the
			// new id near the end, and comparing it with this copy decides whether position and
			// column arrangement are restored.
			string AktuelleTabelle        = m_AktuelleTabelle;
			int    pDisplayedColumnIndex  = -1;                                         //  erste Spalte im View
			int    pDisplayedRowIndex     = -1;                                         //  erste Zeile im View
			int    pCurrentColumnIndex    = -1;
			int    pCurrentRowIndex       = -1;
			List<int>  pEingefaerbteZeilen = new List<int>();                           //  Liste der eingefärbten Zeilen
			// Row count before the reload. Position restore only runs when the count afterwards is
			// the same, which keeps the saved row indices in range; e.g. 120 rows before and 118
			// after skips the restore.
			int        Anzahl              = dataGridView1.Rows.Count;                  //  für Prüfung, ob Anzahl sich geändert hat

			if (dataGridView1 != null)
			{
				// Snapshot of the first visible cell and the current cell; -1 remains where the
				// grid was empty or had no such cell.
				if (dataGridView1.Rows.Count            > 0      &&  dataGridView1.FirstDisplayedCell != null)   pDisplayedRowIndex      = dataGridView1.FirstDisplayedCell.RowIndex;
				if (dataGridView1.Columns.Count         > 0      &&  dataGridView1.FirstDisplayedCell != null)   pDisplayedColumnIndex   = dataGridView1.FirstDisplayedCell.ColumnIndex;
				if (dataGridView1.CurrentCell           != null)                                                 pCurrentColumnIndex    = dataGridView1.CurrentCell.ColumnIndex;
				if (dataGridView1.CurrentCell           != null)                                                 pCurrentRowIndex       = dataGridView1.CurrentCell.RowIndex;
				if (dataGridView1.SelectedRows != null)
				{
					// The indices of all selected rows are kept so the selection can be marked
					// again after the reload.
					foreach (DataGridViewRow pRow in dataGridView1.SelectedRows)
					{
						if (pRow.Cells[0] != null)
						{
							pEingefaerbteZeilen.Add(pRow.Cells[0].RowIndex);
						}
					}
				}
			}

			// All color scheme controls start disabled; they are enabled again further down only
			// when FarbschemaVorhanden reports schemes for the new table.
			toolStripFarbschema.Enabled   = false;
			bnFarbschema.Enabled          = false;
			bnFarbschemataLoeschen.Enabled = false;
			bnFarbschemaLegende.Enabled   = false;
			// Scheme state of the previous table is dropped so nothing from it is applied to the
			// new grid. The same fields are cleared again at the end when no scheme gets chosen.
			if (m_AngewandteSchemata      != null)
			{
				m_AngewandteSchemata      = null;
				m_AlleSchemata            = null;
				m_Schema                  = null;
				m_SchemaIndices           = null;
				m_fgZeilenSchemaVorhanden = false;
			}

			geheZuDatensatzToolStripMenuItem.Visible = false;

			// The sort state restarts with every fill.
			m_sortOrder                   = SortOrder.None;

			// A table remark is shown as the tooltip of the info button. For example, a remark of
			// 300 characters becomes its first 255 characters plus " ...", 259 in all.
			if (!string.IsNullOrEmpty(m_TabellenInfo.Bemerkung))
			{
				bnTabInfo.Visible               = true;
				bnTabInfo.Enabled               = true;
				bnTabInfo.ToolTipText           = m_TabellenInfo.Bemerkung;
				toolStripSeparatorInfo.Visible  = true;
				if (bnTabInfo.ToolTipText.Length >255)
				{
					bnTabInfo.ToolTipText       =  bnTabInfo.ToolTipText.Substring(0, 255)+ " ...";
				}
			}
			else
			{
				// Without a remark the button is hidden but still gets a fallback tooltip with the
				// table title, which is what shows when the admin branch below makes it visible
				// again.
				bnTabInfo.Visible               = false;
				bnTabInfo.ToolTipText           = string.Format("keine Infos zu \"{0}\"", m_TabellenInfo.Titel);
				toolStripSeparatorInfo.Visible  = false;
			}
			// Administrators see the info button and get the export, check and Access buttons
			// enabled, whether or not a remark exists.
			if (m_fgAdmin)
			{
				bnTabInfo.Visible               = true;
				bnTabInfo.Enabled               = true;
				toolStripSeparatorInfo.Visible  = true;
				bnSQLiteExport.Enabled          = true;
				bnPruefen.Enabled               = true;
				bnAccessOeffnen.Enabled         = true;
			}

			if (!(string.IsNullOrEmpty(m_cvFachschale)))                                                                                                //    für alle außer Berichtsansichtenadmin
			{
				// Fachschale is only touched when m_cvFachschale is set; it is enabled exactly
				// when the table defines a descriptor field.
				if (!(string.IsNullOrEmpty(m_TabellenInfo.DeskriptorFeld)))
				{
					Fachschale.Enabled          = true;
				}
				else
				{
					Fachschale.Enabled          = false;
				}
			}

			// Filter WHERE text for this fill; it stays empty when no active filter exists. Its
			// emptiness decides the subquery wrapping, the filter status and the " (gefiltert)"
			// suffix in the status bar.
			string ErzeugteFilterSql            = "";
			// Set when any field uses the Eingabefeld_Farbe control, so that SetzeFarbenAufPicker
			// runs after the grid is built.
			bool fgFarbeAusDatenbank            = false;
			// The wait cursor object is disposed when the block is left, including on each of the
			// early return false paths inside it.
			using (new WarteMausZeiger(this))
			{
				{
					m_DataGridWirdGefuellt = true;

					// Field metadata for the table id is read first. The method stops with false
					// when that fails, before any data is queried.
					bool fgErfolg = FeldInfoLesen(m_TabellenInfo.Id);

					if (!fgErfolg)
						return false;

					string pSQL     = string.Empty;
					string pLabel;

					if (!string.IsNullOrEmpty(m_TabellenInfo.SQLVorLadenDerTabelle))
					{
						// Pre-load SQL is split at lines that hold only a '#', optionally
						// surrounded by whitespace. For example, "DELETE ...", a line "#", then
						// "INSERT ..." yields two statements.
						string[] pSQLs           = Regex.Split(m_TabellenInfo.SQLVorLadenDerTabelle, @"^\s*#\s*$", RegexOptions.Multiline);
						// The statements run against the table's own data source, so that source
						// is connected first if a different one is active.
						if (m_DatenQuellenName   != m_TabellenInfo.DatenQuelle)
						{
							DatenQuelleVerbinden(m_TabellenInfo.DatenQuelle);
						}

						// All pre-load statements share one transaction. The loop stops at the
						// first failing statement, and the transaction is committed only if every
						// statement succeeded; otherwise it is aborted. A failure here does not
						// end the fill; the table is still loaded.
						m_DB.TransaktionBeginnen();
						fgErfolg                 = true;
						try
						{
							if (!SplashScreenManager.IsSplashFormVisible)
							{
								SplashScreenManager.ShowWaitForm();
							}	

							SplashScreenManager.SetWaitFormCaption(m_Dol.Ueb("UDV", "Tabelle wird geladen..."));               //Es werden SQLs ausgeführt, um die Tabelle zu laden

							int i = 0;
							foreach (string SQL in pSQLs)
							{
								// The description shows the running number of the statement,
								// counted from 1, and the total number of statements.
								SplashScreenManager.SetWaitFormDescription(m_Dol.Ueb("UDV", "SQLs vor Laden der Tabelle werden ausgeführt (") + string.Format("{0}", ++i) + m_Dol.Ueb("UDV", " von ") + string.Format("{0})", pSQLs.Length));

								// The current mother id value is substituted into each statement,
								// according to its field type, before execution.
								pSQL     = ErsetzeMutterId(SQL, m_TabellenInfo.MutterIdWert, m_TabellenInfo.MutterIdFeld_Typ);
								fgErfolg = m_DB.SQLAktion(pSQL);
								if (fgErfolg == false)
									break;
							}

						}
						finally
						{
							// The wait form is closed even when a statement throws; the exception
							// itself is not caught here.
							if (SplashScreenManager.IsSplashFormVisible)
							{
								SplashScreenManager.CloseWaitForm();
							}
						}
						if (fgErfolg)
							m_DB.TransaktionBeenden();
						else
							m_DB.TransaktionAbbrechen();
					}
					// A start filter from the table definition is only turned into a filter
					// definition when the table has none yet, so an existing filter definition for
					// the table is not replaced here.
					if ( (!m_MapFilterDefinitionen.ContainsKey(m_TabellenInfo.Id)) && m_TabellenInfo.StartFilter != "")
					{
						//  Der neuen Tabelle wird der vom User definierte Startfilter übergeben
						FilterDefinition Filterdefinition     = new FilterDefinition();
						Filterdefinition.m_aktiv              = true;
						Filterdefinition.m_TabellenId         = m_TabellenInfo.Id;
						// Each line of StartFilter has the form "field|operator|value". For
						// example, "Status | = | offen" gives FeldName "Status", Operator "=" and
						// Wert "offen". Lines with a different number of parts are ignored,
						// including the empty pieces produced by splitting "\r\n".
						foreach (string FilterBe in m_TabellenInfo.StartFilter.Split(new char[] { '\r', '\n' }))
						{
							string[]         Para       = System.Text.RegularExpressions.Regex.Split(FilterBe, @"\|");
							if (Para.Length == 3)
							{
								FilterBedingung Bedingung = new FilterBedingung();
								Bedingung.FeldName        = Para[0].Trim();
								Bedingung.Operator        = Para[1].Trim();
								Bedingung.Wert            = Para[2].Trim();
								Filterdefinition.m_FilterBedingungen.Add(Bedingung);
							}
						}
						// The definition is stored only if at least one line was valid, so a start
						// filter made only of malformed lines leaves the table unfiltered.
						if (Filterdefinition.m_FilterBedingungen.Count > 0)
						{
							m_MapFilterDefinitionen[m_TabellenInfo.Id] = Filterdefinition;
						}
					}
					// Filter SQL is only built when GibFilterText returns a label, a definition
					// exists for the table and that definition is active. Otherwise
					// ErzeugteFilterSql stays empty and the table loads unfiltered.
					pLabel = GibFilterText();
					if (!string.IsNullOrEmpty(pLabel) &&   m_MapFilterDefinitionen.ContainsKey(m_TabellenInfo.Id))
					{
						FilterDefinition filterdefinition = (FilterDefinition)m_MapFilterDefinitionen[m_TabellenInfo.Id];
						if (filterdefinition              != null             && filterdefinition.m_aktiv == true)
						{
							//  FilterBedingungen werden erstellt.
							string pFilter = filterdefinition.GibSQL(this);
							ErzeugteFilterSql = pFilter;
						}
					}

					//  prüfen, ob Filter vordefiniert ist
					pSQL = string.Format("SELECT count(*) as Anzahl FROM T_Vwg_Filter WHERE TabellenId = '{0}'", m_TabellenInfo.Id.AlsTextFuerSql());
					// Unlike the following count queries, this one keeps error messages on and
					// ends the fill with false when it fails.
					fgErfolg = m_DBPara.SQLAbfrage(pSQL);
					if (fgErfolg == false)
					{
						return false;
					}
					// The count drives the filter library button: 0 disables it, and 1 or more
					// enables it with a matching tooltip. If no row is read, the button keeps its
					// previous state.
					if (m_DBPara.Reader.Read())
					{
						int pIntAnzahl = Convert.ToInt32(m_DBPara.Reader["Anzahl"]);
						m_DBPara.Reader.Close();
						switch (pIntAnzahl)
						{
							case 0:
								bnFilterBibliothek.Enabled          = false;
								bnFilterBibliothek.ToolTipText      = m_Dol.Ueb("UDV", "keine vordefinierte Filter");
								break;
							case 1:
								bnFilterBibliothek.Enabled          = true;
								bnFilterBibliothek.ToolTipText      = m_Dol.Ueb("UDV", "1 vordefinierter Filter");
								break;
							default:
								bnFilterBibliothek.Enabled          = true;
								bnFilterBibliothek.ToolTipText      = string.Format("{0} {1}", pIntAnzahl, m_Dol.Ueb("UDV", "vordefinierte Filter"));
								break;
						}
					}

					//  prüfen, ob Sonderfunktionen vorhanden sind
					pSQL = string.Format("SELECT count(*) as Anzahl FROM T_Vwg_Sonderfunktionen WHERE TabellenId = '{0}'", m_TabellenInfo.Id.AlsTextFuerSql());
					// Error output is switched off for this query only. A failed lookup then
					// disables the context menu entry and the button instead of showing a message.
					m_DBPara.FehlerMeldungAusgeben  = false;
					fgErfolg = m_DBPara.SQLAbfrage(pSQL);
					m_DBPara.FehlerMeldungAusgeben  = true;
					if (fgErfolg == true)
					{
						if (m_DBPara.Reader.Read())
						{
							// A count of 0 hides the context menu entry and disables the button;
							// any higher count shows and enables both.
							long pIntAnzahl = Convert.ToInt32(m_DBPara.Reader["Anzahl"]);
							m_DBPara.Reader.Close();

							switch (pIntAnzahl)
							{
								case 0:
									contextMenuDataGrid.Items["SonderfunktionentoolStripMenuItem"].Visible = false;
									bnSonderfunktionen.Enabled = false;
									bnSonderfunktionen.ToolTipText = m_Dol.Ueb("UDV", "keine Sonderfunktionen");
									break;
								case 1:
									contextMenuDataGrid.Items["SonderfunktionentoolStripMenuItem"].Visible = true;
									bnSonderfunktionen.Enabled = true;
									bnSonderfunktionen.ToolTipText = m_Dol.Ueb("UDV", "1 Sonderfunktion");
									break;
								default:
									contextMenuDataGrid.Items["SonderfunktionentoolStripMenuItem"].Visible = true;
									bnSonderfunktionen.Enabled = true;
									bnSonderfunktionen.ToolTipText = string.Format("{0} {1}", pIntAnzahl, m_Dol.Ueb("UDV", "Sonderfunktionen"));
									break;
							}
						}
					}
					else
					{
						contextMenuDataGrid.Items["SonderfunktionentoolStripMenuItem"].Visible = false;
						bnSonderfunktionen.Enabled = false;
						bnSonderfunktionen.ToolTipText = m_Dol.Ueb("UDV", "keine Sonderfunktionen");
					}

					//  prüfen, ob Berichte vorhanden sind
					pSQL                            = string.Format("SELECT count(*) as Anzahl FROM T_Vwg_Berichte WHERE TabellenId = '{0}'", m_TabellenInfo.Id.AlsTextFuerSql());
					// Reports follow the same pattern: a failed query is treated like zero
					// reports.
					m_DBPara.FehlerMeldungAusgeben  = false;
					fgErfolg = m_DBPara.SQLAbfrage(pSQL);
					m_DBPara.FehlerMeldungAusgeben  = true;
					if (fgErfolg == true)
					{
						if (m_DBPara.Reader.Read())
						{
							long pIntAnzahl = Convert.ToInt32(m_DBPara.Reader["Anzahl"]);
							m_DBPara.Reader.Close();

							switch (pIntAnzahl)
							{
								case 0:
									bnBerichte.Enabled         = false;
									bnBerichte.ToolTipText  = m_Dol.Ueb("UDV", "keine Berichte definiert");
									break;
								case 1:
									bnBerichte.Enabled      = true;
									bnBerichte.ToolTipText  = "1 " + m_Dol.Ueb("UDV", "Bericht");
									break;
								default:
									bnBerichte.Enabled      = true;
									bnBerichte.ToolTipText  = string.Format("{0} {1}", pIntAnzahl, m_Dol.Ueb("UDV", "Berichte"));
									break;
							}
						}
					}
					else
					{
						bnBerichte.Enabled      = false;
						bnBerichte.ToolTipText  = m_Dol.Ueb("UDV", "keine Berichte definiert");
					}

					// With the marker feature on, the take-over button is enabled only if at least
					// one table referenced by this one in t_filter_referenzen has markers in
					// _tagManager. The scan stops at the first hit.
					if (_tagManager.Aktiviert)
					{
						btnTagsUebernehmen.Enabled = false;

						pSQL = $@"
SELECT
  id_referenztabelle
FROM
  t_filter_referenzen 
WHERE
  id_tabelle = '{m_TabellenInfo.Id.AlsTextFuerSql()}' ";

						m_DBPara.FehlerMeldungAusgeben = false;
						fgErfolg                       = m_DBPara.SQLAbfrage(pSQL);
						m_DBPara.FehlerMeldungAusgeben = true;

						if (fgErfolg)
						{
							// The using block disposes the reader after the scan, also when the
							// scan stops early.
							using (var reader = m_DBPara.Reader)
							{
								while (reader.Read())
								{
									var idReferenztabelle = reader.GetString(0);

									if (_tagManager.HatTabelleMarker(idReferenztabelle))
									{
										btnTagsUebernehmen.Enabled = true;
										break;
									}
								}
							}
						}
					}

					// Statistics need at least one groupable field. For example, field A
					// (groupable) and field B (not groupable) give a count of 1, which enables the
					// button.
					int pAnzahlGruppierbareFelder = 0;
					foreach (DictionaryEntry pEntry in m_MapFeldInfo)
					{
						if (((FeldInfo)pEntry.Value).gruppierbar == true)
						{
							pAnzahlGruppierbareFelder++;
						}
					}
					if (pAnzahlGruppierbareFelder > 0)
					{
						bnStatistik.Enabled = true;
					}
					else
					{
						bnStatistik.Enabled = false;
					}

					// The data is reloaded unless table id, filter SQL and mother id all equal
					// those of the last load and fgNeuaufImmer is false. When any of the three
					// differs, the new values become the reference for the next call; e.g.
					// switching only the filter from empty to "Status = 'offen'" forces a reload.
					bool fgGridSourceNeuFuellen = true;
					if (m_TabellenInfo.Id            == m_DataGridTabId
						&& ErzeugteFilterSql == m_DataGridFilterSQL
						&& m_TabellenInfo.MutterIdWert == m_DataGridMutterId)
					{
						if (fgNeuaufImmer == false)
						{
							fgGridSourceNeuFuellen = false;
						}
					}
					else
					{
						m_DataGridMutterId = m_TabellenInfo.MutterIdWert;
						m_DataGridTabId    = m_TabellenInfo.Id;
						m_DataGridFilterSQL = ErzeugteFilterSql;
					}

					if (fgGridSourceNeuFuellen)
					{
						if (_logger.IsDebugEnabled)
						{
							_logger.Debug("DataGrid einstellen");
						}
						// den CellLeave-Handler temporär deaktivieren, da sonst bei der Zuweisung von null auf DataSource Validatingbesonders in Verbindung mit PropertyGridEx sehr ineffeizient ist
						dataGridView1.CellLeave      -= dataGridView1_CellLeave;

						dataGridView1.DataSource      = null;
						dataGridView1.CellLeave       += dataGridView1_CellLeave;

						// Without a filter the table SQL is used as it is.
						pSQL = m_TabellenInfo.SQL;
						try
						{
							if (ErzeugteFilterSql != "")
							{
								// With a filter the table SQL becomes a subquery under
								// m_SubSQLAlias. For example, SQL "SELECT * FROM T", alias "s" and
								// filter "Nr > 5" give SELECT * FROM ( SELECT * FROM T ) s WHERE
								// Nr > 5, followed by FilterOrderBy.
								pSQL = string.Format("\r\nSELECT \r\n  * \r\nFROM \r\n  ( \r\n{0} \r\n  ) {1} \r\nWHERE \r\n  {2} \r\n{3} ",
													 m_TabellenInfo.SQL, m_SubSQLAlias, ErzeugteFilterSql, m_TabellenInfo.FilterOrderBy);

								const string patternDataset = "^\\s*TYPES\\s+\\[.*\\]\\s*;\\s*$";

								// For SQLite, a line of the form TYPES [ ... ]; from the table SQL
								// would end up inside the parentheses after wrapping. The first
								// matching line is therefore put in front of the statement, and
								// matching lines are removed from the rest.
								if (m_DBMS == DBMS.SQLite && Regex.IsMatch(pSQL, patternDataset, RegexOptions.IgnoreCase | RegexOptions.Multiline))
								{
									pSQL = $"{Regex.Match(pSQL, patternDataset, RegexOptions.IgnoreCase | RegexOptions.Multiline).Value}{Environment.NewLine}{Regex.Replace(pSQL, patternDataset, string.Empty, RegexOptions.IgnoreCase | RegexOptions.Multiline)}";
								}
							}

							// The ^MutterIdKlausel placeholder is replaced by the table's mother
							// id clause, with the mother id value substituted into that clause.
							if (m_TabellenInfo.MutterId != "")
							{
								string pInsert = m_TabellenInfo.SQL_MutterIdKlausel;
								if (!string.IsNullOrEmpty(m_TabellenInfo.MutterId))
								{
									pInsert = ErsetzeMutterId(pInsert, m_TabellenInfo.MutterIdWert, m_TabellenInfo.MutterIdFeld_Typ);
								}
								pSQL = pSQL.Replace("^MutterIdKlausel", pInsert);
							}

							// General placeholders are replaced next, and SQLExterneMDB receives
							// the statement by reference. The final text is kept in m_SQLDataGrid.
							pSQL = PlatzhalterErsetzen(pSQL);

							SQLExterneMDB(ref pSQL);
							m_SQLDataGrid = pSQL;
							// The table's own data source is connected if another one is active,
							// since the adapter uses m_DB's current connection.
							if (m_DatenQuellenName != m_TabellenInfo.DatenQuelle)
							{
								DatenQuelleVerbinden(m_TabellenInfo.DatenQuelle);
							}

							// Adapter and command come from m_DB's provider factory, so the same
							// code works with whichever provider that factory belongs to. For the
							// Oracle managed client, recognised by the command's full type name, a
							// fetch size is set before filling.
							DbDataAdapter adapt = m_DB.m_DbFactory.CreateDataAdapter();

							adapt.SelectCommand = m_DB.m_DbFactory.CreateCommand();
							adapt.SelectCommand.CommandText = pSQL;
							adapt.SelectCommand.Connection = m_DB.Verbindung;
							if (adapt.SelectCommand.GetType().FullName == "Oracle.ManagedDataAccess.Client.OracleCommand")
							{
								SYVELIO.DBFactory.SetzeOracleFetchSize(adapt.SelectCommand, 100000000);
							}

							// The data set is created once and reused by later fills. Both the
							// grid table and the reference lists are looked up in it by table
							// name.
							if (_dataSetDataGridView == null)
							{
								_dataSetDataGridView = new DataSet();
							}

							try
							{
								if (!SplashScreenManager.IsSplashFormVisible)
								{
									SplashScreenManager.ShowWaitForm();
								}

								SplashScreenManager.SetWaitFormCaption(m_Dol.Ueb("UDV", "Lade Tabelle..."));       //Lade Tabelle
								SplashScreenManager.SetWaitFormDescription(string.Empty);
								if (_logger.IsDebugEnabled)
								{
									_logger.Debug("Fülle DataAdapter des DataGridView");
								}
								// FuelleDataSetAusCacheWennAktiviert fills through the adapter and
								// is given the table id and the final SQL. The grid is then bound
								// to the DefaultView of the table named by that id in
								// _dataSetDataGridView.
								FuelleDataSetAusCacheWennAktiviert(
									adapt,
									m_TabellenInfo.Id,
									null,
									pSQL);
								if (_logger.IsDebugEnabled)
								{
									_logger.Debug("Daten geladen");
								}

								// den CellLeave-Handler temporär deaktivieren, da sonst bei der Zuweisung von null auf DataSource Validating besonders in Verbindung mit PropertyGridEx sehr ineffeizient ist
								dataGridView1.CellLeave  -= dataGridView1_CellLeave;

								dataGridView1.DataSource  = _dataSetDataGridView.Tables[m_TabellenInfo.Id].DefaultView;
								dataGridView1.CellLeave  += dataGridView1_CellLeave;

							}
							catch (System.Exception ex)
							{
								// A load error closes the wait form, shows the exception and then
								// the failing SQL, and ends the fill with false. The finally block
								// then finds the form already closed.
								if (SplashScreenManager.IsSplashFormVisible)
								{
									SplashScreenManager.CloseWaitForm();
								}

								MeldungsFenster.Zeigen(ex);
								MeldungsFenster.Zeigen(pSQL);
								return false;
							}
							finally
							{
								if (SplashScreenManager.IsSplashFormVisible)
								{
									SplashScreenManager.CloseWaitForm();
								}
							}

							labelDataGrid.Text = m_TabellenInfo.Titel;

							// Columns are built by hand from the field metadata. Automatic
							// generation is therefore switched off, and any columns created by
							// binding the DataSource above are cleared.
							dataGridView1.AutoGenerateColumns = false;
							// den CellLeave-Handler temporär deaktivieren, ansonsten wird beim Löschen einer (alle) Spalte der zum CellLeave-Event gehoerende Event ausgelöst. Dieser hat dann einen ungültigen Spaltenindex und der Zugriff abgefragt wird auf eine ungültige Position abgefragt
							dataGridView1.CellLeave -= dataGridView1_CellLeave;
							dataGridView1.Columns.Clear();
							dataGridView1.CellLeave += dataGridView1_CellLeave;

							string pDataName = "";
							// Layout is suspended while the column list is built, and the columns
							// are then added in a single AddRange call.
							dataGridView1.SuspendLayout();

							List<DataGridViewColumn> newColumns = new List<DataGridViewColumn>();

							if (_logger.IsDebugEnabled)
							{
								_logger.Debug("Erzeuge Spalten des Datagrids");
							}

							// Only data columns that have an entry in m_MapFeldInfo get a grid
							// column; other result columns stay in the data but are not shown.
							foreach (DataColumn pDataColumn in _dataSetDataGridView.Tables[m_TabellenInfo.Id].Columns)
							{
								pDataName = pDataColumn.ColumnName;

								if (m_MapFeldInfo.ContainsKey(pDataName))
								{
									if (_logger.IsDebugEnabled)
									{
										_logger.DebugFormat("Erzeuge Spalte {0}", pDataName);
									}

									FeldInfo pFeldInfo = (FeldInfo)m_MapFeldInfo[pDataName];

									// The marker column is inserted once, just before the first
									// field column, so it gets display index 0 and is frozen. It
									// binds by name to a data column called
									// _tagManager.SpaltenName and starts visible only while
									// btnTagsAktivieren is checked.
									if (_tagManager.Aktiviert && Enumerable.Any(newColumns, c => c.Name == _tagManager.SpaltenName) == false)
									{
										if (_logger.IsDebugEnabled)
										{
											_logger.Debug("Erzeuge Markerspalte");
										}

										newColumns.Add(new DataGridViewCheckBoxColumn());
										newColumns.Last().Name                                = _tagManager.SpaltenName;
										newColumns.Last().ValueType                           = typeof(bool);
										newColumns.Last().HeaderText                          = _tagManager.SpaltenName;
										newColumns.Last().HeaderCell.Style.Alignment          = DataGridViewContentAlignment.MiddleCenter;
										newColumns.Last().ToolTipText                         = "Marker-Spalte, wird nicht in die Datenbank geschrieben";
										newColumns.Last().DataPropertyName                    = _tagManager.SpaltenName;
										newColumns.Last().DefaultCellStyle.Alignment          = DataGridViewContentAlignment.MiddleCenter;
										newColumns.Last().SortMode                            = DataGridViewColumnSortMode.Automatic;
										newColumns.Last().Frozen                              = true;
										newColumns.Last().Visible                             = btnTagsAktivieren.Checked;
										newColumns.Last().DisplayIndex                        = newColumns.Count - 1;
									}

									//  Spaltentyp bestimmen
									if (pFeldInfo.Steuerelement == "Eingabefeld_Farbe")
									{
										fgFarbeAusDatenbank = true;
									}

									// Column type: a field with reference SQL becomes a combo box,
									// a Boolean becomes a check box, and everything else becomes a
									// text box.
									if (!(string.IsNullOrEmpty(pFeldInfo.Referenz_SQL)))
									{
										newColumns.Add(new DataGridViewComboBoxColumn());
									}
									else if (pFeldInfo.FeldTyp == "Boolean")
									{
										DataGridViewCheckBoxColumn column = new DataGridViewCheckBoxColumn();
										// For databases other than Jet and Postgres, the check box
										// maps checked to 1 and unchecked to 0 in the bound data.
										if (!(m_DBMS == DBMS.Jet || m_DBMS == DBMS.Postgres))
										{
											column.TrueValue = 1;
											column.FalseValue = 0;
										}
										newColumns.Add(column);
									}
									else
									{
										newColumns.Add(new DataGridViewTextBoxColumn());
									}

									//  basiert auf
									newColumns.Last().ValueType = System.Type.GetType("System." + pFeldInfo.FeldTyp);
									newColumns.Last().HeaderText = pFeldInfo.Name;
									newColumns.Last().ToolTipText = pFeldInfo.FeldBeschreibung;
									newColumns.Last().DataPropertyName = pFeldInfo.FeldName;
									newColumns.Last().ReadOnly = !pFeldInfo.editierbar;
									newColumns.Last().Frozen = pFeldInfo.fixiert;
									newColumns.Last().Visible = pFeldInfo.sichtbar;
									newColumns.Last().SortMode = DataGridViewColumnSortMode.Automatic;
									// Numbers are right-aligned, String and Object left-aligned,
									// and all other types centred; reference columns are set back
									// to left further down.
									if (Allgemein.IstTypZahl(pFeldInfo.FeldTyp))
									{
										newColumns.Last().DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
									}
									else if (pFeldInfo.FeldTyp.In("String", "Object"))
									{
										newColumns.Last().DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
									}
									else
									{
										newColumns.Last().DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
									}

									if (!string.IsNullOrEmpty(pFeldInfo.Format))
									{
										newColumns.Last().DefaultCellStyle.Format = pFeldInfo.Format;
									}

									if (pFeldInfo.editierbar == false
										&& m_ModusAktuell == Modus.Schreiben)
									{
										//d.h. kann in Schreibmodus nicht zu einem Datensatz selektiert werden, aber wird bei 
										// Filter über Sonderfunktion gezeigt. Sie soll grau erscheinen
										newColumns.Last().DefaultCellStyle.ForeColor = Color.DimGray;
									}

									// Reference columns load their choice list separately. The
									// placeholders in Referenz_SQL are resolved: ^MutterIdKlausel
									// with the resolved mother id clause or an empty string, and
									// ^IdKlausel with an empty string.
									if (pFeldInfo.Referenz_SQL != "")
									{
										if (_logger.IsDebugEnabled)
										{
											_logger.Debug("Feld ist ein Referenzfeld");
										}

										string sql = pFeldInfo.Referenz_SQL;
										// A field may read its list from a different data source.
										// The table's source name is saved before switching.
										string DatenQuelleSave = m_TabellenInfo.DatenQuelle;
										if (!string.IsNullOrWhiteSpace(pFeldInfo.AbweichendeDatenquelle))
										{
											DatenQuelleVerbinden(pFeldInfo.AbweichendeDatenquelle);
										}

										adapt = m_DB.m_DbFactory.CreateDataAdapter();
										adapt.SelectCommand = m_DB.m_DbFactory.CreateCommand();

										string pMutterId = "";
										if (!string.IsNullOrEmpty(pFeldInfo.Referenz_MutterIdKlausel))
										{
											pMutterId = ErsetzeMutterId(pFeldInfo.Referenz_MutterIdKlausel, m_TabellenInfo.MutterIdWert, m_TabellenInfo.MutterIdFeld_Typ);
										}
										sql = sql.Replace("^MutterIdKlausel", pMutterId).Replace("^IdKlausel", string.Empty);

										adapt.SelectCommand.CommandText = sql;
										adapt.SelectCommand.Connection = m_DB.Verbindung;

										if (_logger.IsDebugEnabled)
										{
											_logger.DebugFormat("Fülle Adapter des Referenzfeldes {0}", pDataName);
										}
										// hier DisplayMember, ValueMember befüllen 
										FuelleDataSetAusCacheWennAktiviert(
											adapt,
											pFeldInfo.TabellenId,
											pFeldInfo.FeldName,
											sql);
										if (_logger.IsDebugEnabled)
										{
											_logger.Debug("Adapter befüllt");
										}

										// After the list is loaded, the table's source is
										// reconnected so the following columns and queries use it
										// again. The combo then binds to the data set table named
										// TabellenId + "_" + FeldName, e.g. "T_Auftrag_Status".
										// The reference SQL must return the columns Schluessel
										// (stored value) and Wert (shown text).
										if (!string.IsNullOrWhiteSpace(pFeldInfo.AbweichendeDatenquelle))
										{
											DatenQuelleVerbinden(DatenQuelleSave);
										}

										((DataGridViewComboBoxColumn)newColumns.Last()).ValueMember             = "Schluessel";
										((DataGridViewComboBoxColumn)newColumns.Last()).DisplayMember           = "Wert";
										((DataGridViewComboBoxColumn)newColumns.Last()).DataSource              = _dataSetDataGridView.Tables[pFeldInfo.TabellenId + "_" + pFeldInfo.FeldName];
										((DataGridViewComboBoxColumn)newColumns.Last()).DisplayStyle            = DataGridViewComboBoxDisplayStyle.Nothing;
										((DataGridViewComboBoxColumn)newColumns.Last()).DisplayStyleForCurrentCellOnly = true;
										newColumns.Last().DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
									}
									else if (Regex.IsMatch(pFeldInfo.FeldTyp, "Guid", RegexOptions.IgnoreCase))
									{
										// Guid columns stay bound but are hidden and read-only.
										newColumns.Last().ReadOnly = true;
										newColumns.Last().Visible = false;
									}
									else if (Allgemein.IstTypZahl(pFeldInfo.FeldTyp))
									{
										//wir bieten  für Zahlformatierung folgende Standardformate an
										//N n?      Tausenderpunkte und n (0..15) Nachkommastellen
										//P n?      Prozentformat
										if (!string.IsNullOrEmpty(pFeldInfo.Format) && pFeldInfo.Format.StartsWith("P"))
										{
											//Prozentzahlen mit Tausendertrennzeichen ausgeben
											System.Globalization.NumberFormatInfo nfi = new System.Globalization.NumberFormatInfo();
											// P formats get a fresh NumberFormatInfo with a space
											// as percent group separator and a point as decimal
											// separator; the format string itself stays as set
											// above. For example, "P1" shows 123.456 as "12 345.6
											// %".
											nfi.PercentGroupSeparator = " ";
											nfi.PercentDecimalSeparator = ".";

											// The cast assumes FormatProvider is a CultureInfo.
											// Setting NumberFormat changes a copy of that object.
											System.Globalization.CultureInfo currentCultureInfo = (System.Globalization.CultureInfo)((System.Globalization.CultureInfo)newColumns.Last().DefaultCellStyle.FormatProvider).Clone();
											currentCultureInfo.NumberFormat = nfi;
											newColumns.Last().DefaultCellStyle.FormatProvider = currentCultureInfo;
										}
										else if (!string.IsNullOrEmpty(pFeldInfo.Format) && pFeldInfo.Format.StartsWith("N"))
										{
											// N formats become a custom pattern: the digits after
											// N give the number of decimal places, and any
											// non-digit rest is appended. For example, "N2" gives
											// "#,0.00" and "N3 kg" gives "#,0.000 kg", which with
											// a space as group separator shows 1234.5 as "1
											// 234.500 kg". A bare "N" does not match; it keeps the
											// format set above, now with the new separators.
											System.Text.RegularExpressions.Match match = Regex.Match(pFeldInfo.Format, "N(\\d+)(\\D*)");
											System.Globalization.NumberFormatInfo numberFormatInfo = (System.Globalization.NumberFormatInfo)System.Globalization.CultureInfo.InvariantCulture.NumberFormat.Clone();
											numberFormatInfo.NumberGroupSeparator = " ";

											System.Globalization.CultureInfo currentCultureInfo = (System.Globalization.CultureInfo)((System.Globalization.CultureInfo)newColumns.Last().DefaultCellStyle.FormatProvider).Clone();
											currentCultureInfo.NumberFormat = numberFormatInfo;
											newColumns.Last().DefaultCellStyle.FormatProvider = currentCultureInfo;
											if (match.Success)
											{
												newColumns.Last().DefaultCellStyle.Format = "#,0." + new string('0', short.Parse(match.Groups[1].Value)) + match.Groups[2].Value;
											}
										}
									}
									else if (pFeldInfo.FeldTyp == "Byte[]")
									{
										// The handler is removed before it is added, so it is
										// attached exactly once no matter how many Byte[] columns
										// or fills there are.
										dataGridView1.CellFormatting -= dataGridView1_CellFormatting;
										dataGridView1.CellFormatting += dataGridView1_CellFormatting;
									}

									// A field type that is not numeric and not among these names
									// only triggers a message; the column is still created.
									if (!Regex.IsMatch(pFeldInfo.FeldTyp, "String|Object|Guid|Boolean|DateTime|TimeSpan|Byte\\[]|Uri")
										&& !Allgemein.IstTypZahl(pFeldInfo.FeldTyp))
									{
										MeldungsFenster.Zeigen(string.Format(m_Dol.Ueb("UDV", "Feldtyp: {0} nicht definiert"), pFeldInfo.FeldTyp));
									}
								}
								// Display order follows creation order; e.g. the third created
								// column gets display index 2.
								if (newColumns.Count > 0)
								{
									newColumns.Last().DisplayIndex = newColumns.Count - 1;
								}
							}
							if (_logger.IsDebugEnabled)
							{
								_logger.Debug("Alle Spalten angelegt, werden nun dem DataGridView hinzugefügt");
							}

							dataGridView1.CellLeave -= dataGridView1_CellLeave;
							dataGridView1.Columns.AddRange(newColumns.ToArray());
							dataGridView1.CellLeave += dataGridView1_CellLeave;

							dataGridView1.ResumeLayout();

							if (_logger.IsDebugEnabled)
							{
								_logger.Debug("Alle Spalten angelegt und dem DataGridView hinzugefügt");
							}

							//  Standard-Spaltenkopfausrichtungen setzen, falls nicht vorhanden
							if (!m_Spaltenkopfausrichtungen.ContainsKey(m_TabellenInfo.Id))
							{
								// The header alignment is read from the form parameters under
								// "Spaltenkopfausrichtung <table id>" only once per table and then
								// kept in m_Spaltenkopfausrichtungen. A stored text that does not
								// parse yields the enum's default value, which is cached and
								// applied all the same.
								string pAusrichtungCache = DiensteAllgemein.FormParaLesen(this, m_DBParaKunde, string.Format("Spaltenkopfausrichtung {0}", m_TabellenInfo.Id), null);
								if (!string.IsNullOrEmpty(pAusrichtungCache))
								{
									Spaltenkopfausrichtung pAusrichtung;
									Enum.TryParse<Spaltenkopfausrichtung>(pAusrichtungCache, out pAusrichtung);
									m_Spaltenkopfausrichtungen[m_TabellenInfo.Id] = pAusrichtung;

									if (_logger.IsDebugEnabled)
									{
										_logger.Debug("Stelle Spaltenkopfeinrichtung ein");
									}

									SpaltenkopfausrichtungEinstellen(pAusrichtung);
								}
							}

							// The default layout is captured right after the columns are added and
							// before the saved widths and order are applied below, so
							// m_Standardsicht holds the unaltered layout. Group name and group
							// index are copied from the m_Tabellenfelder entry with the same
							// alias.
							if (m_fgSpaltenVwgAktivieren)
							{
								if (_logger.IsDebugEnabled)
								{
									_logger.Debug("Spaltenanordnung/eigenschaften einstellen");
								}

								//  Standardanordnung speichern
								foreach (DataGridViewColumn theDataGridViewColumn in dataGridView1.Columns)
								{
									Feldkonfig pFeldkonfig = new Feldkonfig();
									pFeldkonfig.m_FeldAlias = theDataGridViewColumn.HeaderText;
									pFeldkonfig.m_Width = theDataGridViewColumn.Width;
									pFeldkonfig.m_DisplayIndex = theDataGridViewColumn.DisplayIndex;
									pFeldkonfig.m_Visible = theDataGridViewColumn.Visible;
									foreach (Feldkonfig theFeldkonfig in m_Tabellenfelder)
									{
										if (theFeldkonfig.m_FeldAlias == pFeldkonfig.m_FeldAlias)
										{
											pFeldkonfig.m_FeldGruppe = theFeldkonfig.m_FeldGruppe;
											pFeldkonfig.m_GruppenIndex = theFeldkonfig.m_GruppenIndex;
											break;
										}
									}
									m_Standardsicht.m_Felder.Add(pFeldkonfig);
								}
							}

							// Saved widths, positions and visibility are stored per login name and
							// table and read in display index order. A failing query ends the fill
							// with false.
							pSQL = $@"
SELECT
  feldalias, 
  width, 
  displayindex, 
  visible
FROM
  t_vwg_datagrid_spalten
WHERE
  anmeldename = '{Environment.UserName.AlsTextFuerSql()}'
  AND tabellenid = '{m_TabellenInfo.Id.AlsTextFuerSql()}'
ORDER BY
  displayindex ";
							//  Gespeicherte Spaltenanordnung anwenden
							fgErfolg = m_DBParaKunde.SQLAbfrage(pSQL);
							if (fgErfolg == false)
							{
								return false;
							}
							{
								string pFeldAlias = "";
								// Positions are handed out in the order of the saved rows,
								// starting at 0, or at 1 when markers are on so the marker column
								// keeps position 0. For example, with markers on, saved rows B, A,
								// C become display indices 1, 2, 3.
								int pDisplayIndexNeuGezaehlt = 0;
								if (_tagManager.Aktiviert)
								{
									pDisplayIndexNeuGezaehlt = 1;
								}
								var reader = m_DBParaKunde.Reader;
								while (reader.Read())
								{
									pFeldAlias = reader["FeldAlias"].ToString().Trim();
									// The saved alias is mapped back to a field name, written into
									// pDataName by reference, to look up the field's FeldInfo for
									// the base-version rule below.
									FeldNameAusAlias(pFeldAlias, ref pDataName);
									FeldInfo pFeldInfo = m_MapFeldInfo[pDataName] as FeldInfo;

									//  Width, Index u. Visible der jeweiligen Spalte zuweisen
									var columns = new DataGridViewColumn[dataGridView1.ColumnCount];
									dataGridView1.Columns.CopyTo(columns, 0);
									// The columns are visited frozen first, then by index. Only
									// the first column whose header equals the alias is changed,
									// and the marker column is skipped.
									foreach (DataGridViewColumn theDataGridViewColumn in columns.OrderByDescending(c => c.Frozen).ThenBy(c => c.Index))
									{
										if (theDataGridViewColumn.HeaderText == pFeldAlias
											&& theDataGridViewColumn.HeaderText != _tagManager.SpaltenName)
										{
											// An error while applying a saved row is ignored, and
											// the loop goes on with the remaining columns. A width
											// outside the Int16 range is one such error.
											try
											{
												theDataGridViewColumn.Width = Convert.ToInt16(reader["Width"]);
												theDataGridViewColumn.DisplayIndex = pDisplayIndexNeuGezaehlt++;
												theDataGridViewColumn.Visible = Convert.ToBoolean(reader["Visible"]);
												// wir erben vom Vorgänger
												if (m_fgBasisVersion && pFeldInfo != null && pFeldInfo.UnsichtbarBasisversion)
												// zusätzlich zur Basisversion auf jeden Fall unsichtbar
												{
													theDataGridViewColumn.Visible = false;
												}
												break;
											}
											catch
											{
											}
										}
									}
								}
								reader.Close();
							}
							if (_logger.IsDebugEnabled)
							{
								_logger.Debug("Setze Filterstatus");
							}
							// The filter indicator is switched on exactly when filter SQL was
							// built, and it gets the filter label.
							SetzeFilterStatus(ErzeugteFilterSql != string.Empty, pLabel);

							var alignment = Spaltenkopfausrichtung.Undefiniert;

							// When no alignment is stored, or one below VertikalLinks, the header height
							// is set to auto-size.
							if (!m_Spaltenkopfausrichtungen.TryGetValue(m_TabellenInfo.Id, out alignment) || alignment < Spaltenkopfausrichtung.VertikalLinks)
							{
								m_DataGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
							}
						}
						catch (System.Exception ex)
						{
							MeldungsFenster.Zeigen(ex);
							return false;
						}
					}

					//  Lese- bzw. Schreibmodus setzen
					if (_logger.IsDebugEnabled)
					{
						_logger.Debug("Setze Lese/Schreibmodus");
					}
					// A table without an entry in m_MapTabSchreiben gets
					// SetzeModus(Modus.NurLesen); otherwise the last used mode is restored. This
					// also runs when the data was not reloaded.
					if (!m_MapTabSchreiben.ContainsKey(m_TabellenInfo.Id))
					{
						SetzeModus(Modus.NurLesen);
					}
					else
					{
						SetzeModus(m_ModusLetzter);
					}
					if (_logger.IsDebugEnabled)
					{
						_logger.Debug("Vor DataGridSelektieren()");
					}
					// Selection runs after mode and columns are settled, and it receives the
					// requested key values and the reload flag.
					DataGridSelektieren(SchluesselWerteEin, fgNeuaufImmer);
					if (_logger.IsDebugEnabled)
					{
						_logger.Debug("DataGridSelektieren() beendet");
					}

					// Excel export is only offered when the grid has rows.
					if (dataGridView1.Rows.Count > 0)
					{
						bnExcel.Enabled = true;
					}
					else
					{
						bnExcel.Enabled = false;
					}

					//  Farbschemataverwaltung aktivieren
					if (FarbschemaVorhanden(m_TabellenInfo.Id))
					{
						if (_logger.IsDebugEnabled)
						{
							_logger.Debug("Prüfe auf Farbschemata");
						}
						// Schemes are chosen from the active schemes remembered for this table.
						// Failing that, they come from the node named "Standard" when
						// StandardFarbschema is set, plus the paths in StartFarbschema. Nothing is
						// added twice to m_AngewandteSchemata, and any hit sets
						// fgFarbschemaGesetzt.
						HoleSchemata();
						toolStripFarbschema.Enabled = true;
						bnFarbschema.Enabled = true;
						//  Standardschema anzeigen, wenn für den entsprechenden Knoten ein Schema ausgewählt wurde,
						//  diesen Knoten aber noch nie geöffnet wurde
						bool pSchematavorhanden = false;
						// Only the first remembered entry for the table is used; its schemes are
						// merged into m_AngewandteSchemata.
						foreach (AktiveFarbschemata Schema in m_AktiveFarbschemata)
						{
							if (Schema.m_TabellenId == m_TabellenInfo.Id)
							{
								pSchematavorhanden = true;
								foreach (FarbschemaBaumInfo aktivSchema in Schema.m_AktiveSchemata)
								{
									if (m_AngewandteSchemata == null)
									{
										m_AngewandteSchemata = new List<FarbschemaBaumInfo>();
									}
									if (!m_AngewandteSchemata.Contains(aktivSchema))
									{
										m_AngewandteSchemata.Add(aktivSchema);
									}
								}
								fgFarbschemaGesetzt = true;
								break;
							}
						}
						if (pSchematavorhanden == false)
						{
							List<FarbschemaBaumInfo> FarbschemaBaum = new List<FarbschemaBaumInfo>();
							BestimmeEintraege(FarbschemaBaum);
							//  Standardfarbschema anwenden
							if (m_TabellenInfo.StandardFarbschema)
							{
								foreach (FarbschemaBaumInfo oldTreeNode in FarbschemaBaum)
								{
									if (oldTreeNode.m_Pfad.Trim() == "Standard")
									{
										if (m_AngewandteSchemata == null)
										{
											m_AngewandteSchemata = new List<FarbschemaBaumInfo>();
										}
										if (!m_AngewandteSchemata.Contains(oldTreeNode))
										{
											m_AngewandteSchemata.Add(oldTreeNode);
										}
										fgFarbschemaGesetzt = true;
										break;
									}
								}
							}
							//  von User Tabellendefinitionen vorgesehenes Schema anwenden
							if (!string.IsNullOrWhiteSpace(m_TabellenInfo.StartFarbschema.Trim()))
							{
								// StartFarbschema lists tree paths separated by '|', compared
								// after trimming. For example, " Standard | Ampel " selects the
								// nodes with paths "Standard" and "Ampel" if both exist.
								foreach (string Pfad in m_TabellenInfo.StartFarbschema.Trim().Split(new char[] { '|' }))
								{
									foreach (FarbschemaBaumInfo oldTreeNode in FarbschemaBaum)
									{
										if (Pfad.Trim() == oldTreeNode.m_Pfad.Trim())
										{
											if (m_AngewandteSchemata == null)
											{
												m_AngewandteSchemata = new List<FarbschemaBaumInfo>();
											}
											if (!m_AngewandteSchemata.Contains(oldTreeNode))
											{
												m_AngewandteSchemata.Add(oldTreeNode);
											}
											fgFarbschemaGesetzt = true;
											break;
										}
									}
								}
							}
						}
					}

					//'Удаление элемента по имени
					toolStripDataGrid.Items.RemoveByKey("bnKonfigurationsmanagerVerknuepfteUdvInstanzen");
					toolStripDataGrid.Items.RemoveByKey("toolStripSeparator2");

					//   Archivtoolstrip aktivieren
					if (m_TabellenInfo.Historisierung_aktiv && m_TabellenInfo.Historisierung_Menue_anzeigen)
					{
						// Archive items are only enabled in this method. The toolstrip and the
						// total view need a history or an archive table, deleted records need the
						// archive table, changes need the history table, and snapshots need
						// SchnappschuesseVorhanden.
						if (!(string.IsNullOrEmpty(m_TabellenInfo.Tabelle_Historisierung)) || !(string.IsNullOrEmpty(m_TabellenInfo.Tabelle_Archivierung)))
						{
							toolStripArchiv.Enabled = true;
						}
						if (!(string.IsNullOrEmpty(m_TabellenInfo.Tabelle_Archivierung)))
						{
							bnArchivGeloescht.Enabled = true;
						}
						if (!(string.IsNullOrEmpty(m_TabellenInfo.Tabelle_Historisierung)))
						{
							bnArchivAenderungen.Enabled = true;
						}
						if (!(string.IsNullOrEmpty(m_TabellenInfo.Tabelle_Historisierung)) || !(string.IsNullOrEmpty(m_TabellenInfo.Tabelle_Archivierung)))
						{
							bnArchivGesamt.Enabled = true;
						}
						if (SchnappschuesseVorhanden())
						{
							bnArchivSchnappschuesse.Enabled = true;
						}
					}
					SetzeButtonTooltips();
				}
			}
			//  mögliche Sonderfunktionen vor Laden der Tabelle ausführen (ReadOnly)
			if (_logger.IsDebugEnabled)
			{
				_logger.Debug("Führe mögliche Sonderfunktionen vor Laden der Tabelle aus");
			}
			// These special functions run after the data has been loaded and the mode set, outside
			// the wait cursor block.
			if (!string.IsNullOrEmpty(m_TabellenInfo.SonderfunktionenVorLadenDerTabelle))
			{
				SonderfunktionenAusfuehren(m_TabellenInfo.SonderfunktionenVorLadenDerTabelle);
			}

            //  anzeigen, dass Daten geladen
            if (dataGridView1.RowCount == 1)
            {
                // A single row uses the singular text; any other count, including 0, uses the
                // plural.
                StatusZeilenAnzahl.Text = string.Format(m_Dol.Ueb("UDV", "{0} Datensatz"), dataGridView1.RowCount);
            }
            else
            {
                StatusZeilenAnzahl.Text = string.Format(m_Dol.Ueb("UDV", "{0} Datensätze"), dataGridView1.RowCount);
            }

            // " (gefiltert)" is appended whenever filter SQL was built, even if that filter
            // matches every row.
            if (ErzeugteFilterSql != "")
            {
                StatusZeilenAnzahl.Text += m_Dol.Ueb("UDV", " (gefiltert)");
            }

            // The selection counter is hidden when nothing is selected; otherwise it shows the
            // singular or plural text.
            if (dataGridView1.SelectedRows.Count == 0)
            {
                StatusZeilenSelektiert.Visible = false;
            }
            else if (dataGridView1.SelectedRows.Count == 1)
            {
                StatusZeilenSelektiert.Text = string.Format(m_Dol.Ueb("UDV", "{0} Datensatz selektiert"), dataGridView1.SelectedRows.Count);
                StatusZeilenSelektiert.Visible = true;
            }
            else
            {
                StatusZeilenSelektiert.Text = string.Format(m_Dol.Ueb("UDV", "{0} Datensätze selektiert"), dataGridView1.SelectedRows.Count);
                StatusZeilenSelektiert.Visible = true;
            }

            // The status of materialized views is only shown for tables that list dependencies in
            // MvAbhaengigkeiten.
            if (!string.IsNullOrEmpty(m_TabellenInfo.MvAbhaengigkeiten))
            {
                if (_logger.IsDebugEnabled)
                {
                    _logger.Debug("Setze eventuell Status verwendeter materialisierter Sichten");
                }
                SetzeStatusMaterialisierteSichten(m_TabellenInfo.MvAbhaengigkeiten);
                StatusMvAktuell.Visible = true;
            }
            else
            {
                StatusMvAktuell.Visible = false;
            }
            //  wurde das Farbschema aus den aktiven Farbschemata gesetzt?
            if (fgFarbschemaGesetzt == true)
            {
                //  jetzt auch gleich Start-Farbschema anwenden
                if (_logger.IsDebugEnabled)
                {
                    _logger.Debug("Start-Farbschema anwenden");
                }

                try
                {
                    if (!SplashScreenManager.IsSplashFormVisible)
                    {
                        SplashScreenManager.ShowWaitForm();
                    }

                    SplashScreenManager.SetWaitFormCaption("Lade Tabelle...");
                    SplashScreenManager.SetWaitFormDescription("Wende Farbschema an");

                    if (_logger.IsDebugEnabled)
                    {
                        _logger.Debug("Wende Farbschemata an");
                    }

                    // Up to m_FarbschemaZeilenGrenzwert rows, the schemes are applied with
                    // SchemaAnwendenGesamt, and above that with SchemaAnwenden. For example, with
                    // a limit of 5000, a grid of 4000 rows takes the SchemaAnwendenGesamt path.
                    if (m_DataGrid.RowCount <= m_FarbschemaZeilenGrenzwert)
                    {
                        SchemaAnwendenGesamt();
                    }
                    else
                    {
                        SchemaAnwenden();
                    }
                }
                finally
                {
                    if (SplashScreenManager.IsSplashFormVisible)
                    {
                        SplashScreenManager.CloseWaitForm();
                    }
                }
            }
            else
            {
                // Without a chosen scheme, all scheme state is reset, matching the reset at the
                // start.
                m_AngewandteSchemata = null;
                m_AlleSchemata = null;
                m_Schema = null;
                m_SchemaIndices = null;
                m_fgZeilenSchemaVorhanden = false;
            }
            //  Farben auf den Picker setzen, falls Farbe aus Datenbank (Eingabefeld_Farbe) verwendet wird
            if (fgFarbeAusDatenbank)
            {
                SetzeFarbenAufPicker();
            }
            //  Wenn beim Aufruf ein Datensatz angegeben wurde, diesen über das Schlüsselfeld suchen
            if (!string.IsNullOrWhiteSpace(m_AufrufDatensatz))
            {
                // A record requested at start-up is found through the key field. The column whose
                // header equals the key field's Name or FeldAlias is located, and rows are
                // compared by trimmed formatted cell text, so " 42" matches "42 ".
                FeldInfo schluesselFeldInfo = (FeldInfo)m_MapFeldInfo[m_TabellenInfo.SchluesselFeld];
                int columnIndex = -1;
                foreach (DataGridViewColumn column in m_DataGrid.Columns)
                {
                    if (column.HeaderText == schluesselFeldInfo.Name || column.HeaderText == schluesselFeldInfo.FeldAlias)
                    {
                        columnIndex = column.Index;
                        break;
                    }
                }
                if (columnIndex != -1)
                {
                    bool fgTreffer = false;
                    for (int i = 0; i < m_DataGrid.Rows.Count; i++)
                    {
                        if (m_DataGrid.Rows[i].Cells[columnIndex].FormattedValue.ToString().Trim() == m_AufrufDatensatz.Trim())
                        {
                            // nun die erste sichtbare Spalte der aktuellen View suchen
                            for (int j = 0; j < m_DataGrid.Columns.Count; j++)
                            {
                                if (m_DataGrid.Rows[i].Cells[j].Visible)
                                {
                                    // The current cell moves to the first visible cell of the
                                    // matching row, since a hidden cell cannot be made current.
                                    // The row is then selected, and the search stops at the first
                                    // match.
                                    m_DataGrid.CurrentCell = m_DataGrid.Rows[i].Cells[j];
                                    break;
                                }
                            }
                            m_DataGrid.Rows[i].Selected = true;
                            fgTreffer = true;
                            break;

                        }
                    }
                    // A record that is not found is reported; if the key column is not found, the
                    // search ends without a message.
                    if (fgTreffer == false)
                    {
                        MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "Datensatz nicht gefunden! ID: ") + m_AufrufDatensatz + "\r\n" + m_Dol.Ueb("UDV", "Prüfen Sie gegebenenfalls den Startfilter!"));
                    }
                }
                // The request is cleared so that only this fill applies it.
                m_AufrufDatensatz = "";
            }


            //  Wenn vorhanden Datensatzhandler Text anzeigen
            if (string.IsNullOrWhiteSpace(m_TabellenInfo.GeheZuTabelleFeld))
            {
                // The go-to menu item appears only when the table names a target field. Its text
                // comes from GeheZuKontextmenuEintrag or falls back to "Gehe zu...".
                geheZuDatensatzToolStripMenuItem.Visible = false;
            }
            else
            {
                geheZuDatensatzToolStripMenuItem.Visible = true;
                //  wenn definiert andere Bezeichnung für Datensatzhandler
                if (!string.IsNullOrWhiteSpace(m_TabellenInfo.GeheZuKontextmenuEintrag.Trim()))
                {
                    geheZuDatensatzToolStripMenuItem.Text = m_Dol.Ueb("UDV", m_TabellenInfo.GeheZuKontextmenuEintrag.Trim());
                }
                else
                {
                    geheZuDatensatzToolStripMenuItem.Text = m_Dol.Ueb("UDV", @"Gehe zu...");
                }
            }

            //  prüfen, ob Dokumente für die einzelnen Datensätze hinterlegt werden können.
            TabellenDoksVorhanden();
            // An open document window is refreshed for the new table.
            if (m_FormReferenzDoku != null && m_FormReferenzDoku.m_fgFormGeoeffnet)
            {
                m_FormReferenzDoku.DokumenteAnzeigen();
            }
            // From here on m_AktuelleTabelle names the new table, while AktuelleTabelle still
            // holds the old one for the comparisons below.
            m_AktuelleTabelle = m_TabellenInfo.Id;

            // The old position is restored only when the option is on, the caller asks for it, the
            // row count is unchanged and the same table is shown again. In all other cases the
            // position set by DataGridSelektieren and the start record search stays.
            if (m_fgTabellenPositionMerken
                && GridPositionWiederherstellen
                && Anzahl          == dataGridView1.Rows.Count)             //nur wenn sich die Anzahl nicht geändert hat
            {
                string AktuelleTabelleNeu = m_AktuelleTabelle;
                if (!string.IsNullOrWhiteSpace(AktuelleTabelle) && AktuelleTabelleNeu == AktuelleTabelle)
                {

                    if (dataGridView1.RowCount > 0)
                    {
                        // Rows that were selected before are selected again if they are still
                        // visible. The old current cell is then restored if it lies inside the
                        // grid and is visible; e.g. a saved cell in column 3 is skipped when the
                        // grid now has only 3 columns.
                        for (int i = pEingefaerbteZeilen.Count - 1; i >= 0; i--)
                        {
                            if (dataGridView1.Rows[pEingefaerbteZeilen[i]] != null &&
                                dataGridView1.Rows[pEingefaerbteZeilen[i]].Visible)
                                dataGridView1.Rows[pEingefaerbteZeilen[i]].Selected = true;
                        }

                        if (pCurrentColumnIndex >= 0 && pCurrentColumnIndex < dataGridView1.ColumnCount &&
                            pCurrentRowIndex >= 0 && pCurrentRowIndex < dataGridView1.RowCount &&
                            dataGridView1.Rows[pCurrentRowIndex].Cells[pCurrentColumnIndex].Visible)
                        {
                            dataGridView1.CurrentCell =
                                dataGridView1.Rows[pCurrentRowIndex].Cells[pCurrentColumnIndex];
                        }
                    }
                    // Scroll positions are restored separately, each only when its saved index
                    // lies within the current rows or columns.
                    if (pDisplayedRowIndex >= 0 && pDisplayedRowIndex < dataGridView1.Rows.Count)
                    {
                        dataGridView1.FirstDisplayedScrollingRowIndex = pDisplayedRowIndex;
                    }
                    if (pDisplayedColumnIndex >= 0 && pDisplayedColumnIndex < dataGridView1.Columns.Count)
                    {
                        dataGridView1.FirstDisplayedScrollingColumnIndex = pDisplayedColumnIndex;
                    }
                }
            }

            // The column arrangement is picked in this order: the arrangement named at start-up
            // (compared case-insensitively). Next comes the current arrangement, if the table is
            // unchanged and the menu still lists it as active. Last comes the first arrangement
            // flagged as start arrangement.
            if (m_fgSpaltenVwgAktivieren & fgSpaltenanordnungAnwenden)
            {
                string AktuelleTabelleNeu               = m_AktuelleTabelle;
                bool   fgNoetigeSpaltenanordnungGefunden = false;

                //  Falls beim Aufruf die zu verwendende Spaltenanordnung ewähnt wurde
                //  -> setzen
                if (!string.IsNullOrWhiteSpace(m_AufrufSpaltenkonfig))
                {
                    foreach (Spaltenanordnung existingSpaltenanordnung in m_Spaltenanordnungen)
                    {
                        if (existingSpaltenanordnung.m_Name.ToUpper() == m_AufrufSpaltenkonfig.ToUpper())
                        {
                            AktuelleSpaltenanordnungSetzen(existingSpaltenanordnung);
                            fgNoetigeSpaltenanordnungGefunden = true;
                            break;
                        }
                    }
                }

                //  wenn nicht, Anordnung aktual halten oder bei Tabellenwechsel anwenden
                if (m_AktuelleSpaltenanordnung != null)
                {
                    // The current arrangement is only applied again when its menu entry shows the
                    // name with m_SpaltenanordnungAktivIndikator appended.
                    if (AktuelleTabelleNeu == AktuelleTabelle)
                    {
                        foreach (ToolStripItem ToolStripDropDownItem in spaltenanordnungenToolStripMenuItem.DropDownItems)
                        {
                            if (ToolStripDropDownItem.Name              != "verwaltenToolStripMenuItem"
                                && ToolStripDropDownItem.Name           != "toolStripSeparatorSpalten"
                                && ToolStripDropDownItem.GetType()      == typeof(ToolStripMenuItem)
                                && ToolStripDropDownItem.Text           == m_AktuelleSpaltenanordnung.m_Name + m_SpaltenanordnungAktivIndikator)
                            {
                                AktuelleSpaltenanordnungSetzen(m_AktuelleSpaltenanordnung);
                                fgNoetigeSpaltenanordnungGefunden = true;
                                break;
                            }
                        }
                    }
                }
                if (!fgNoetigeSpaltenanordnungGefunden)
                {
                    // Otherwise no arrangement stays current, and the menu is rebuilt before a
                    // start arrangement is searched for.
                    m_AktuelleSpaltenanordnung = null;
                    SpaltenanordnungenMenuLaden();
                    // gibt es für die Tabelle und den User eine vorgesehene Startanordnung?
                    foreach (Spaltenanordnung theSpaltenanordnung in m_Spaltenanordnungen)
                    {
                        // Only the first arrangement flagged as start arrangement is considered.
                        // It is applied through its menu item, matched by plain name, and nothing
                        // is applied if no item matches.
                        if (theSpaltenanordnung.m_fgIstStartAnordnung)
                        {
                            foreach (ToolStripItem ToolStripDropDownItem in spaltenanordnungenToolStripMenuItem.DropDownItems)
                            {
                                if (ToolStripDropDownItem.Name              != "verwaltenToolStripMenuItem"
                                    && ToolStripDropDownItem.Name           != "toolStripSeparatorSpalten"
                                    && ToolStripDropDownItem.GetType()      == typeof(ToolStripMenuItem)
                                    && ToolStripDropDownItem.Text           == theSpaltenanordnung.m_Name)
                                {
                                    AktuelleSpaltenanordnungSetzen((ToolStripMenuItem)ToolStripDropDownItem, theSpaltenanordnung);
                                    break;
                                }
                            }
                            break;
                        }
                    }
                }

            }

            // When a subscriber socket exists, an empty file named after the process id is created
            // in the temp folder, e.g. Prozess_4711_gestartet for process 4711. The existence
            // check keeps later fills from creating it again.
            if (_subscriberSocket != null)
            {
                var proc = System.Diagnostics.Process.GetCurrentProcess();

                string path = Path.Combine(Path.GetTempPath(), $"Prozess_{proc.Id}_gestartet");

                //File.Create erstellt die Datei.
                //FileOptions.Delete löscht die Datei, wenn sie nicht mehr verwendet wird, also auch, wenn FormHaupt nicht mehr existiert.
                if (!File.Exists(path))
                    File.Create(path, 1024, FileOptions.DeleteOnClose);
            }
            return true;
        }

        #endregion
    }
}
