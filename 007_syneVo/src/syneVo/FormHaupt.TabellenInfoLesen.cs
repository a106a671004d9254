/*
 * Loads the configuration of one data table from the structure database into a TabellenInfo
 * object, and handles events of the table tree and the data grid. TabellenInfoLesen reads the
 * table's row from T_Sachdaten_Tabellen. It then runs follow-up queries one after another through
 * the shared m_DBPara for table rights, sub-table counts, the DBMS, quoted names and key field
 * types. BaumTabellen_AfterSelect calls it for the selected node and stores the result in
 * m_TabellenInfo. It then connects the data sources if needed and refills the grid. The grid's
 * selection handler updates the status bar and, for a single numeric column, computes the sum and
 * other statistics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SYVELIO;
using cvBRIDETEC;

namespace syneVo
{

	public partial class FormHaupt : System.Windows.Forms.Form
	{
		/// <summary>
		/// Text für die Verwendung in einem SQL-Zeichenkettenliteral maskieren
		/// </summary>
		private static string SqlZeichenkette(string Wert)
		{
			// Doubling every single quote keeps the value inside the literal, e.g. a'b becomes
			// a''b; null yields an empty string.
			return Wert == null ? "" : Wert.Replace("'", "''");
		}

		/// <summary>
		/// Returns false when a query fails, when the id has no row, or when any exception occurs
		/// (the exception is shown first). TabInfo is replaced through ref by a new object once the
		/// row exists. Each query uses m_DBPara.Reader, so each result is consumed before the next
		/// query runs.
		/// </summary>
		public bool TabellenInfoLesen(string TabId, ref TabellenInfo TabInfo)
		{
			string SQL;

			try
			{
				// The whole row is selected and columns are read by name below; a missing
				// mandatory column throws and ends in the outer catch.
				SQL = "SELECT * FROM T_Sachdaten_Tabellen WHERE Id = '" + SqlZeichenkette(TabId) + "'";
				if (m_DBPara.SQLAbfrage(SQL) == false) return false;
				using (OleDbDataReader ODR = m_DBPara.Reader)
				{
					// TabInfo is left untouched here, because the new object is created only after
					// a row exists.
					if (ODR.HasRows == false)
					{
						MeldungsFenster.Zeigen("Die Tabelle \"" + TabId + "\" ist nicht " +
							" vorhanden. Möglicherweise ist der Name, der in der Strukturtabelle angegeben ist, falsch.");
						return false;
					}

					ODR.Read();

					TabInfo = new TabellenInfo();
					TabInfo.Id = ODR["Id"].ToString().Trim();
					// When m_fgDBMSAlternativ is set, the data source, table name and SQL texts
					// come from the columns with the suffix _Alternativ.
					TabInfo.DatenQuelle = ODR["DatenQuelle" + (m_fgDBMSAlternativ ? "_Alternativ" : "")].ToString().Trim();  // ! SACHDATEN-STRUKTUR beachten !
					TabInfo.Bemerkung = ODR["Bemerkung"].ToString().Trim();
					TabInfo.MutterId = ODR["MutterId"].ToString().Trim();
					TabInfo.MutterIdFeld = ODR["MutterIdFeld"].ToString().Trim();
					TabInfo.SchluesselFeld = ODR["SchlüsselFeld"].ToString().Trim();
					TabInfo.GeheZuTabelleFeld = ODR["GeheZuTabelleFeld"].ToString().Trim();
					TabInfo.GeheZuDatensatzFeld = ODR["GeheZuDatensatzFeld"].ToString().Trim();
					TabInfo.GeheZuKontextmenuEintrag = ODR["GeheZuKontextmenuEintrag"].ToString().Trim();
					TabInfo.Tabelle = ODR["Tabelle" + (m_fgDBMSAlternativ ? "_Alternativ" : "")].ToString().Trim();  // ! SACHDATEN-STRUKTUR beachten !
					TabInfo.SQL = ODR["SQL" + (m_fgDBMSAlternativ ? "_Alternativ" : "")].ToString().Trim();  // ! SACHDATEN-STRUKTUR beachten !
					TabInfo.SQL_MutterIdKlausel = ODR["SQL_MutterIdKlausel" + (m_fgDBMSAlternativ ? "_Alternativ" : "")].ToString().Trim();  // ! SACHDATEN-STRUKTUR beachten !
					TabInfo.SQL_Neu = ODR["SQL_Neu" + (m_fgDBMSAlternativ ? "_Alternativ" : "")].ToString().Trim();  // ! SACHDATEN-STRUKTUR beachten !
					TabInfo.SQL_Neu_Nachbereitung = ODR["SQL_Neu_Nachbereitung" + (m_fgDBMSAlternativ ? "_Alternativ" : "")].ToString().Trim();  // ! SACHDATEN-STRUKTUR beachten !
					TabInfo.Titel = ODR["Titel"].ToString().Trim();
					TabInfo.Bezeichner = ODR["Bezeichner"].ToString().Trim();
					TabInfo.BezeichnerMz = ODR["Bezeichner_Mz"].ToString().Trim();
					TabInfo.ObjBezeichner = ODR["ObjektBezeichner"].ToString().Trim();
					TabInfo.BezeichnerFeld = ODR["BezeichnerFeld"].ToString().Trim();
					TabInfo.BezeichnerLangFeld = ODR["BezeichnerLangFeld"].ToString().Trim();
					// An empty long label field falls back to the short label field.
					if (TabInfo.BezeichnerLangFeld == "") TabInfo.BezeichnerLangFeld = TabInfo.BezeichnerFeld;
					TabInfo.BezeichnerPfadFeld = ODR["BezeichnerPfadFeld"].ToString().Trim();
					TabInfo.DeskriptorFeld = ODR["DeskriptorFeld"].ToString().Trim();
					TabInfo.DeskriptorName = ODR["DeskriptorName"].ToString().Trim();
					TabInfo.NurLesen = System.Convert.ToBoolean(ODR["NurLesen"]);
					TabInfo.StartFilter = ODR["StartFilter"].ToString().Trim();
					TabInfo.StartFarbschema = ODR["StartFarbschema"].ToString().Trim();
					// Unlike the other flags, this one is converted from text; only True or False
					// (any case) converts, other text throws into the outer catch.
					TabInfo.StandardFarbschema = System.Convert.ToBoolean(ODR["StandardFarbschema"].ToString().Trim());
					TabInfo.DALSAREX_ENumFeld = ODR["DALSAREX_ENumFeld"].ToString().Trim();
					TabInfo.DALSAREX_SDFName = ODR["DALSAREX_SDFName"].ToString().Trim();
					TabInfo.DALSAREX_RechtswertFeld = ODR["DALSAREX_RechtswertFeld"].ToString().Trim();
					TabInfo.DALSAREX_HochwertFeld = ODR["DALSAREX_HochwertFeld"].ToString().Trim();
					TabInfo.SQLVorLadenDerTabelle = ODR["SQLVorLadenDerTabelle"].ToString().Trim();
					TabInfo.FilterOrderBy = ODR["FilterOrderBy"].ToString().Trim();
					TabInfo.FunktionNachDatensatzNeu = ODR["FunktionNachDatensatzNeu"].ToString().Trim();
					TabInfo.Standardsonderfunktion = ODR["Standardsonderfunktion"].ToString().Trim();
					TabInfo.SonderfunktionenVorLadenDerTabelle = ODR["SonderfunktionenVorLadenDerTabelle"].ToString().Trim();
					TabInfo.SonderfunktionenVorLadenDerTabelleIntervall = ODR["SonderfunktionenVorLadenDerTabelle_Intervall"].ToString().Trim();
					TabInfo.MvAbhaengigkeiten = ODR["mv_abhaengigkeiten"].ToString().Trim();
					TabInfo.WarnungBeiMvNichtAktuell = Convert.ToBoolean(ODR["mv_abhaengigkeiten_warnung"]);
					TabInfo.Historisierung_aktiv = Convert.ToBoolean(ODR["Historisierung_aktiv"]);
					TabInfo.Historisierung_Menue_anzeigen = Convert.ToBoolean(ODR["Historisierung_Menue_anzeigen"]);
					TabInfo.Datenquelle_Historisierung = ODR["Datenquelle_Historisierung"].ToString().Trim();
					TabInfo.Tabelle_Historisierung = ODR["Tabelle_Historisierung"].ToString().Trim();
					TabInfo.Tabelle_Archivierung = ODR["Tabelle_Archivierung"].ToString().Trim();
					TabInfo.Tabelle_Schnappschuss = ODR["Tabelle_Schnappschuss"].ToString().Trim();
					TabInfo.WertArt_Schnappschuss = ODR["WertArt_Schnappschuss"].ToString().Trim();
					TabInfo.Schnappschuesse_erstellen = Convert.ToBoolean(ODR["Schnappschuesse_erstellen"]);
					TabInfo.Schnappschuesse_aktuell_halten = Convert.ToBoolean(ODR["Schnappschuesse_aktuell_halten"]);
					TabInfo.DatensatzAnzeigeSQL = ODR["DatensatzAnzeigeSQL"].ToString().Trim();
					TabInfo.SonderfunktionenVorHistorisierung = ODR["SonderfunktionenVorHistorisierung"].ToString().Trim();
					TabInfo.SonderfunktionenNachHistorisierung = ODR["SonderfunktionenNachHistorisierung"].ToString().Trim();
					try
					{
						// These columns are optional; GetOrdinal throws IndexOutOfRangeException
						// when a column is absent, and the empty catch keeps the default value.
						int i = ODR.GetOrdinal("DALSAREX_LayernameFeld");  // Exception, wenn nicht vorhanden
						if (ODR.IsDBNull(i) == false) TabInfo.DALSAREX_LayernameFeld = ODR[i].ToString();
					}
					catch (System.IndexOutOfRangeException)
					{
					}

					try
					{
						int i = ODR.GetOrdinal("alsUnterTabelleLoeschen");  // Exception, wenn nicht vorhanden
						TabInfo.AlsUntertabelleLoeschen = Convert.ToBoolean(ODR[i]);
					}
					catch (System.IndexOutOfRangeException)
					{
					}
				}


				// Tabellenrechte nachlesen
				HoleTabellenRechte();
				// Reset first so that a table without an entry does not inherit the right of the
				// previously read table; the first matching entry wins.
				m_TabellenRecht = null;
				foreach (TabellenRecht TabRecht in m_TabellenRechte)
				{
					if (TabRecht.m_TabellenId == TabInfo.Id)
					{
						m_TabellenRecht = TabRecht;
						break;
					}
				}


				// Anzahl der Untertabellen ermitteln
				SQL = "SELECT count(*) as Anzahl FROM T_Sachdaten_Tabellen WHERE MutterId = '" + SqlZeichenkette(TabInfo.Id) + "'";
				// nUTab adds direct child tables to entries in T_Untertabellen_Referenzen, e.g. 2
				// children plus 1 reference gives 3.
				if (m_DBPara.SQLAbfrage(SQL) == false) return false;
				using (OleDbDataReader ODR = m_DBPara.Reader)
				{
					if (ODR.Read())
					{
						TabInfo.nUTab = Convert.ToInt32(ODR["Anzahl"]);
					}
				}

				SQL = "SELECT count(*) as Anzahl FROM T_Untertabellen_Referenzen WHERE Id_MutterTabelle = '" + SqlZeichenkette(TabInfo.Id) + "'";
				if (m_DBPara.SQLAbfrage(SQL) == false) return false;
				using (OleDbDataReader ODR = m_DBPara.Reader)
				{
					if (ODR.Read())
					{
						// Adds to the first count; if neither query returns a row, nUTab keeps its
						// previous value.
						TabInfo.nUTab += Convert.ToInt32(ODR["Anzahl"]);
					}
				}


				// DBMS der Datenquelle über den Provider ermitteln
				string DBMS_Text = "";
				// The DBMS is found by joining the data source named in TabInfo.DatenQuelle with
				// its provider; no row leaves DBMS_Text empty.
				SQL = "SELECT DBMS FROM T_Daten_Provider p, T_Daten_Quellen q WHERE p.Name = q.Provider AND q.Name = '" + SqlZeichenkette(TabInfo.DatenQuelle) + "'";
				if (m_DBPara.SQLAbfrage(SQL) == false) return false;
				using (OleDbDataReader ODR = m_DBPara.Reader)
				{
					if (ODR.Read())
					{
						DBMS_Text = ODR["DBMS"].ToString();
					}
				}

				// Matching is exact and case-sensitive; any other text, including empty, selects
				// Oracle.
				if (DBMS_Text == "Jet")
				{
					TabInfo.dbms = DBMS.Jet;
				}
				else if (DBMS_Text == "Postgres")
				{
					TabInfo.dbms = DBMS.Postgres;
				}
				else if (DBMS_Text == "SQLite")
				{
					TabInfo.dbms = DBMS.SQLite;
				}
				else if (DBMS_Text == "SQL Server")
				{
					TabInfo.dbms = DBMS.SQLServer;
				}
				else
				{
					TabInfo.dbms = DBMS.Oracle;
				}

				// Names are quoted with backticks for Jet and with double quotes otherwise.
				char cTrenner = '"';
				if (TabInfo.dbms == DBMS.Jet) cTrenner = '`';

				try
				{
					// Example with double quotes: [x] stays as it is, Tab becomes "Tab", and
					// schema.tab becomes "schema"."tab".
					if (Regex.IsMatch(TabInfo.Tabelle, "^\\[.+\\]$"))
					{
						// Tabelle ist bereits vollständig in []-Form angegeben --> unverändert übernehmen
						TabInfo.TabelleMitTrenner = TabInfo.Tabelle;
					}
					else if (TabInfo.Tabelle.Contains(".") == false)
					{
						// Wenn innerhalb des Tabellennamens selbst kein Punkt ist, den ganzen Tabellennamen in das Trennzeichen
						TabInfo.TabelleMitTrenner = cTrenner + TabInfo.Tabelle + cTrenner;
					}
					else
					{
						// Tabellenname mit Schemanamen enthält Punkt --> Schema und Tabelle jeweils in das Trennzeichen
						TabInfo.TabelleMitTrenner = cTrenner + TabInfo.Tabelle.Replace(".", cTrenner + "." + cTrenner) + cTrenner;
					}
				}
				catch
				{
				}

				// The key field is quoted as a whole, without splitting at dots.
				TabInfo.SchluesselFeldMitTrenner = cTrenner + TabInfo.SchluesselFeld + cTrenner;
				SQL = "SELECT FeldTyp FROM `T_Sachdaten_Felder` WHERE TabellenId = '" + SqlZeichenkette(TabInfo.Id) + "' AND FeldName = '" + SqlZeichenkette(TabInfo.SchluesselFeld) + "'";
				if (m_DBPara.SQLAbfrage(SQL) == false) return false;
				// From here the shared Reader is read directly and closed only when a row was
				// found.
				if (m_DBPara.Reader.Read())
				{
					TabInfo.SchluesselFeld_Typ = m_DBPara.Reader["FeldTyp"].ToString();
					m_DBPara.Reader.Close();
				}

				// The type of the parent id field is looked up only for sub-tables, i.e. those
				// with a non-empty MutterId.
				if (TabInfo.MutterId != "")
				{
					SQL = "SELECT FeldTyp FROM `T_Sachdaten_Felder` WHERE TabellenId = '" + SqlZeichenkette(TabInfo.Id) + "' AND FeldName = '" + SqlZeichenkette(TabInfo.MutterIdFeld) + "'";
					if (m_DBPara.SQLAbfrage(SQL) == false) return false;
					if (m_DBPara.Reader.Read())
					{
						TabInfo.MutterIdFeld_Typ = m_DBPara.Reader["FeldTyp"].ToString();
						m_DBPara.Reader.Close();
					}
				}


				// Anzahl der Kind-Untertabellen ermitteln
				SQL = "SELECT count(*) as Anzahl FROM `T_Sachdaten_Tabellen` WHERE MutterId = '" + SqlZeichenkette(TabInfo.Id) + "' ";
				// nUnterTabellen counts only direct children in T_Sachdaten_Tabellen, unlike
				// nUTab, which also includes references.
				if (m_DBPara.SQLAbfrage(SQL) == false) return false;
				if (m_DBPara.Reader.Read())
				{
					TabInfo.nUnterTabellen = Convert.ToInt32(m_DBPara.Reader["Anzahl"]);
					m_DBPara.Reader.Close();
				}
			}
			catch (Exception e)
			{
				// Any failure, including failed conversions of column values, is shown to the user
				// and reported as false.
				MeldungsFenster.Zeigen(e);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Knoten in der Tabellen-Baumansicht wurde ausgewählt
		/// </summary>
		private void BaumTabellen_AfterSelect(System.Object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// The cast throws if the node's Tag is not a BaumKnotenInfo; nodes with an empty
			// Tabelle are ignored.
			BaumKnotenInfo KnotenInfo = (BaumKnotenInfo)e.Node.Tag;

			if (String.IsNullOrEmpty(KnotenInfo.Tabelle))
			{
				return;
			}

			// Neue Infos über Tabelle von der Strukturdatenbank lesen
			m_TabellenInfo = new TabellenInfo();
			// If reading fails, m_TabellenInfo keeps the empty object created above, and the grid
			// is not refilled.
			if (TabellenInfoLesen(KnotenInfo.Tabelle, ref m_TabellenInfo) == false) return;

			// A reconnect happens only when the data source name differs from the currently open
			// one.
			if (m_DatenQuellenName != m_TabellenInfo.DatenQuelle) // Neue Datenquelle muss geöffnet werden
				if (DatenQuelleVerbinden(m_TabellenInfo.DatenQuelle) == false) return;



			if (m_TabellenInfo.Historisierung_aktiv) // historische Datenquelle muss auch noch verbunden werden
				if (DatenQuelleHistVerbinden(m_TabellenInfo.Datenquelle_Historisierung) == false) return;

			// Daten neu von Tabelle holen und Ansicht aktualisieren

			if (sender.GetType().FullName == "System.String")
			{
				// When the handler is called directly with a string as sender, that string is
				// passed on; a real tree event passes an empty string.
				DataGridFuellen((string)sender, false);
			}
			else
			{
				DataGridFuellen("", false);
			}
		}

		/// <summary>
		/// Tabellen-Knoten in der Tabellen-Baumansicht wurde zugeklappt
		/// </summary>
		private void BaumTabellen_AfterCollapse(System.Object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			BaumKnotenInfo KnotenInfo = e.Node.Tag as BaumKnotenInfo;
			// The collapsed icon index follows the level without wrapping: level 1 gives 1, level
			// 2 gives 3, level 3 gives 5.
			e.Node.ImageIndex = (KnotenInfo.Stufe - 1) * 2 + 1;
			e.Node.TreeView.Refresh();
		}

		/// <summary>
		/// Tabellen-Knoten in der Tabellen-Baumansicht wurde aufgeklappt
		/// </summary>
		private void BaumTabellen_AfterExpand(System.Object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			BaumKnotenInfo KnotenInfo = e.Node.Tag as BaumKnotenInfo;
			// The expanded icon cycles every six levels. Level 1 gives 2 and level 5 gives 10.
			// Level 6 gives (0-1)*2+2 = 0, which the next line raises to 12, and level 7 gives 2
			// again.
			int Index = ((KnotenInfo.Stufe % 6) - 1) * 2 + 2;
			if (Index == 0) Index += 12;
			e.Node.ImageIndex = Index;
			e.Node.TreeView.Refresh();
		}

		/// <summary>
		/// Shows the selected row count with singular or plural text and fills the property window
		/// from the first selected row. It shows statistics only when at least two cells in one
		/// numeric column are selected.
		/// </summary>
		private void dataGridView1_SelectionChanged(System.Object sender, System.EventArgs e)
		{
			if (dataGridView1.SelectedRows.Count == 0)
				StatusZeilenSelektiert.Visible = false;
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

			// Eigenschaftsfenster fuellen !
			DataGridViewSelectedRowCollection SelectedRows = dataGridView1.SelectedRows;
			// Only the first entry of SelectedRows is shown in the property window.
			if (SelectedRows.Count > 0) EigFen_Fuellen(SelectedRows[0], false);

			// Hidden first, so every early return below leaves the sum hidden.
			StatusSumme.Visible = false;
			DataGridViewSelectedCellCollection cells = dataGridView1.SelectedCells;

			if (cells.Count < 2) return;  // mindestens zwei Zellen müssen selektiert sein
										  // die Selektion darf nur eine Spalte breit sein und muss Zahlen enthalten
			int selSpalte = -1;
			List<double> vals = new List<double>();
			foreach (DataGridViewCell cell in cells)
			{
				// A single cell whose value type is not numeric ends the handler, as does a second
				// column in the next check.
				if (!Allgemein.IstTypZahl(cell.ValueType.ToString()))
				{
					return;
				}
				else
				{
					if (selSpalte == -1)
					{
						selSpalte = cell.ColumnIndex;
					}
					else
					{
						if (selSpalte != cell.ColumnIndex) return;
					}

					try
					{
						// Values that do not parse are skipped rather than counted; a null value
						// throws, and the catch ends the handler.
						if (double.TryParse(cell.Value.ToString(), out double myVal))
						{
							vals.Add(myVal);
						}
					}
					catch
					{
						return;  // wenn was nicht geht, dann wird nicht angezeigt
					}
				}
			}
			// For example, when every selected cell holds text that does not parse, no value
			// remains and nothing is shown.
			if (vals.Count == 0)
			{
				StatusSumme.Visible = false;
				return;
			}

			// The default format F1 shows one decimal place. It is replaced by the format of the
			// FeldInfo whose FeldAlias equals the column header, if that format is not empty.
			string myExtra = "F1";

			// stelle fest welches FeldInfo von der Spalte kam.
			foreach (FeldInfo thisFI in m_MapFeldInfo.Values)
			{
				if (thisFI.FeldAlias == dataGridView1.Columns[selSpalte].HeaderText)
				{
					if (!string.IsNullOrEmpty(thisFI.Format))
					{
						myExtra = thisFI.Format;
					}
					break;
				}
			}
			// With the values 1, 2 and 4 and F1, this yields the translated label followed by 7.0,
			// using the current culture's decimal separator.
			string smyVals = m_Dol.Ueb("UDV", "Summe") + ": {0:" + myExtra + "}";
			StatusSumme.Text = string.Format(smyVals, vals.Sum());
			// TrimStart removes the leading line break, so the text starts with the count line.
			string tmpTooltip = (System.Environment.NewLine + m_Dol.Ueb("UDV", "Anzahl") + ":  {0}" +
					System.Environment.NewLine + m_Dol.Ueb("UDV", "Summe") + ":   {1:" + myExtra + "}" +
					System.Environment.NewLine + m_Dol.Ueb("UDV", "Mittel") + ":  {2:" + myExtra + "}" +
					System.Environment.NewLine + m_Dol.Ueb("UDV", "Median") + ":  {3:" + myExtra + "}" +
					System.Environment.NewLine + m_Dol.Ueb("UDV", "Minimum") + ": {4:" + myExtra + "}" +
					System.Environment.NewLine + m_Dol.Ueb("UDV", "Maximum") + ": {5:" + myExtra + "}")
					.TrimStart();
			// For 1, 2 and 4 this stores count 3, sum 7.0, mean 2.3, median 2.0, minimum 1.0 and
			// maximum 4.0 as text in Tag.
			StatusSumme.Tag = string.Format(tmpTooltip, vals.Count, vals.Sum(),
					vals.Average(), MathNet.Numerics.Statistics.Statistics.Median(vals), 
					MathNet.Numerics.Statistics.Statistics.Minimum(vals), 
					MathNet.Numerics.Statistics.Statistics.Maximum(vals));
			StatusSumme.Visible = true;
		}
	}
}
