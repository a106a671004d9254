/*
 * Loads the colour schemes defined for the current table from the database and colours
 * dataGridView1's rows and cells with them. HoleSchemata rebuilds m_AlleSchemata: it first calls
 * HoleStandardSchema, which reads the default schema ids through HoleStandardIds and tags fields
 * with path "Standard", then it appends the table's explicitly assigned schemes. BestimmeEintraege
 * folds m_AlleSchemata into one entry per path. SchemaAnwendenGesamt walks m_AngewandteSchemata,
 * loads each matching scheme into m_Schema via HoleFarbschema and paints the grid. All queries
 * share m_DBPara's single reader, so each method closes it before the next query runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace syneVo
{
  public partial class FormHaupt : Form
   {
		/// <summary>
		/// Doubles every single quote so the value can sit inside a quoted SQL literal built with
		/// string.Format, e.g. a'b becomes a''b; null yields an empty string.
		/// </summary>
		private static string SqlText(object wert)
		{
			return wert == null ? "" : wert.ToString().Replace("'", "''");
		}

		/// <summary>
		/// Returns false only when one of the two lists is null; any exception thrown later is
		/// swallowed by the outer catch and still returns true.
		/// </summary>
		public bool SchemaAnwendenGesamt()
		{
			try
			{
				if(m_AngewandteSchemata == null) { return false; }
				if(m_AlleSchemata == null) { return false; }

				// The buttons are enabled before any field is matched, so they stay enabled even
				// when no column gets coloured.
				bnFarbschemataLoeschen.Enabled = true;
				bnFarbschemaLegende.Enabled = true;

				// Collects the grid column indexes that received a scheme during this run, without
				// duplicates.
				if(m_SchemaIndices != null) { m_SchemaIndices.Clear(); }
				else { m_SchemaIndices = new List<int>(); }

				// Becomes true only when a "Zeile" scheme paints a whole row; reset here so a
				// previous run's result does not persist.
				m_fgZeilenSchemaVorhanden = false;
				foreach(FarbschemaBaumInfo eintrag in m_AngewandteSchemata)
				{
					//Alle passenden Felder holen
					IEnumerable<FarbschemaInfo> FeldTreffer = m_AlleSchemata.Where(fi => fi.m_Pfad == eintrag.m_Pfad);

					//Die Feldinfos durchgehen
					foreach(FarbschemaInfo feldinfo in FeldTreffer)
					{
						int nSpalte = -1;
						// m_Schema is read only after HoleFarbschema has returned true for this
						// field; on false the field is skipped.
						if(!HoleFarbschema(feldinfo)) { continue; }

						for(int j = 0; j < dataGridView1.Columns.Count; j++)
						{
							// Header text and field alias are compared trimmed and upper-cased,
							// and the first matching column wins; an index already in
							// m_SchemaIndices still sets nSpalte, so colouring proceeds.
							if(dataGridView1.Columns[j].HeaderText.Trim().ToUpper() == feldinfo.m_FeldAlias.Trim().ToUpper())
							{
								nSpalte = j;
								if(m_SchemaIndices.Contains(nSpalte)) { break; }

								m_SchemaIndices.Add(nSpalte);
								break;
							}
						}

						if(nSpalte == -1) { continue; }
						if(m_Schema == null || m_Schema.Count < 1) { continue; }

						// Bands whole rows: the colour index advances each time the column value
						// differs from the previous row and wraps at the end of m_Schema. With 3
						// colours, values A,A,B,C,D get indexes 0,0,1,2,0.
						if(feldinfo.m_Art == "Schattierung")
						{
							int nW = 0;
							string vorWert = string.Empty;
							for(int j = 0; j < dataGridView1.Rows.Count; j++)
							{
								try
								{
									string wert;
									DataGridViewRow zeile = dataGridView1.Rows[j];
									// Uses the raw Value; a null cell throws here, the row is
									// skipped, and vorWert keeps the last readable value for the
									// next comparison.
									wert = zeile.Cells[nSpalte].Value.ToString();
									if(j == 0)
									{
										if(nW < m_Schema.Count) { zeile.DefaultCellStyle.BackColor = m_Schema[nW].m_Farbe; }
									}
									else
									{
										if(wert != vorWert)
										{
											nW++;
											if(nW >= m_Schema.Count) { nW = 0; }
										}
										if(nW < m_Schema.Count) { zeile.DefaultCellStyle.BackColor = m_Schema[nW].m_Farbe; }
									}
									vorWert = wert;
								}
								catch(Exception) { continue; }
							}
						}
						else if(feldinfo.m_Art == "Spaltenschattierung")
						{
							int nW = 0;
							for(int j = 0; j < dataGridView1.Rows.Count; j++)
							{
								try
								{
									string wert;
									wert = dataGridView1.Rows[j].Cells[nSpalte].FormattedValue.ToString().Trim();
									if(j == 0)
									{
										if(nW < m_Schema.Count) { dataGridView1.Rows[j].Cells[nSpalte].Style.BackColor = m_Schema[nW].m_Farbe; }
									}
									else
									{
										string vorWert = dataGridView1.Rows[j - 1].Cells[nSpalte].FormattedValue.ToString().Trim();
										if(wert != vorWert)
										{
											nW++;
											if(nW >= m_Schema.Count) { nW = 0; }
										}
										if(nW < m_Schema.Count) { dataGridView1.Rows[j].Cells[nSpalte].Style.BackColor = m_Schema[nW].m_Farbe; }
									}
								}
								catch(Exception) { continue; }
							}
						}
						else
						{
							// Range and category schemes: each row is tested against the entries
							// in m_Schema order, and the first match wins because of the break.
							// "Zeile" paints the whole row; any other type paints only the cell.
							for(int j = 0; j < dataGridView1.Rows.Count; j++)
							{
								foreach(FarbschemaEintrag fe in m_Schema)
								{
									if(fe.m_WertArt == "Datum")
									{
										try
										{
											DateTime wert, Obenwert, Unterwert;
											wert = DateTimeAusString(dataGridView1.Rows[j].Cells[nSpalte].FormattedValue.ToString().Trim());
											// A cell that converts to DateTime.MinValue is treated
											// as having no date, and this entry is skipped for the
											// row.
											if(wert == DateTime.MinValue) { continue; }

											string sObenwert = fe.m_WertOben.Trim();
											// A blank bound is open: the upper bound becomes
											// MaxValue and the lower bound MinValue, and the same
											// values are passed as fallbacks to the conversion.
											Obenwert = !string.IsNullOrWhiteSpace(sObenwert) ? DateTimeAusString(sObenwert, DateTime.MaxValue) : DateTime.MaxValue;
											string sUnterwert = fe.m_WertUnten.Trim();
											Unterwert = !string.IsNullOrWhiteSpace(sUnterwert) ? DateTimeAusString(sUnterwert, DateTime.MinValue) : DateTime.MinValue;

											if((fe.m_WertObenEinschliessen && wert == Obenwert) || (fe.m_WertUntenEinschliessen && wert == Unterwert) || (wert < Obenwert && wert > Unterwert))
											{
												if(feldinfo.m_Art == "Zeile")
												{
													dataGridView1.Rows[j].DefaultCellStyle.BackColor = fe.m_Farbe;
													m_fgZeilenSchemaVorhanden = true;
												}
												else { dataGridView1.Rows[j].Cells[nSpalte].Style.BackColor = fe.m_Farbe; }
												break;
											}
										}
										catch(Exception) { continue; }
									}
									else if(fe.m_WertArt == "Zahl")
									{
										try
										{
											double wert, Obenwert, Unterwert;
											wert = DoubleAusString(dataGridView1.Rows[j].Cells[nSpalte].FormattedValue.ToString().Trim());
											// double.MinValue from the conversion is treated as no
											// number, and this entry is skipped.
											if(wert == double.MinValue) { continue; }
											string sObenwert = fe.m_WertOben.Trim();
											Obenwert = !string.IsNullOrWhiteSpace(sObenwert) ? DoubleAusString(sObenwert, double.MaxValue) : double.MaxValue;
											string sUnterwert = fe.m_WertUnten.Trim();
											Unterwert = !string.IsNullOrWhiteSpace(sUnterwert) ? DoubleAusString(sUnterwert, double.MinValue) : double.MinValue;
											// Matches a value strictly between the bounds, or
											// equal to a bound whose include flag is set. With
											// lower 10 excluded and upper 20 included, 10 fails
											// while 15 and 20 match.
											if((fe.m_WertObenEinschliessen && wert == Obenwert) || (fe.m_WertUntenEinschliessen && wert == Unterwert) || (wert < Obenwert && wert > Unterwert))
											{
												if(feldinfo.m_Art == "Zeile")
												{
													dataGridView1.Rows[j].DefaultCellStyle.BackColor = fe.m_Farbe;
													m_fgZeilenSchemaVorhanden = true;
												}
												else { dataGridView1.Rows[j].Cells[nSpalte].Style.BackColor = fe.m_Farbe; }
												break;
											}
										}
										catch(Exception) { continue; }
									}
									else //Kategorie
									{
										try
										{
											string wert = dataGridView1.Rows[j].Cells[nSpalte].FormattedValue.ToString().Trim();
	
											// Category text comes from the lower value, or from
											// the upper value with its own include flag when the
											// lower one is blank.
											string beginn = fe.m_WertUnten.Trim();
											bool einschliessen = fe.m_WertUntenEinschliessen;
											if(string.IsNullOrWhiteSpace(beginn))
											{
												beginn = fe.m_WertOben.Trim();
												einschliessen = fe.m_WertObenEinschliessen;
											}
											// With the include flag the test is a case-insensitive
											// substring match, so "nord" matches "Nordost";
											// without it, only case-insensitive equality counts.
											// When both values are blank, beginn is empty and
											// Contains matches every cell.
											if(einschliessen)
											{
												if(!wert.ToUpper().Contains(beginn.ToUpper())) { continue; }
												if(feldinfo.m_Art == "Zeile")
												{
													dataGridView1.Rows[j].DefaultCellStyle.BackColor = fe.m_Farbe;
													m_fgZeilenSchemaVorhanden = true;
												}
												else { dataGridView1.Rows[j].Cells[nSpalte].Style.BackColor = fe.m_Farbe; }
												break;
											}
											else
											{
												if(wert.ToUpper() == beginn.ToUpper())
												{
													if(feldinfo.m_Art == "Zeile")
													{
														dataGridView1.Rows[j].DefaultCellStyle.BackColor = fe.m_Farbe;
														m_fgZeilenSchemaVorhanden = true;
													}
													else { dataGridView1.Rows[j].Cells[nSpalte].Style.BackColor = fe.m_Farbe; }
													break;
												}
											}
										}
										catch(Exception) { continue; }
									}
								}
							}
						}
					}
				}
				// Runs only when no exception reached the outer catch.
				SetzeButtonTooltips();
			}
			catch (Exception) {}
			return true;
		}
		
		/// <summary>
		/// Resets m_AlleSchemata and puts the standard entries first. A failed query or an empty
		/// result returns false, but the standard entries already added stay in the list.
		/// </summary>
		public bool HoleSchemata()
		{
			if(m_AlleSchemata != null) { m_AlleSchemata.Clear(); }
			else { m_AlleSchemata = new List<FarbschemaInfo>(); }
			
			HoleStandardSchema();

			// The WHERE clause on f.TabellenId keeps only mappings whose field belongs to this
			// table. The result is ordered by SchemaId, FeldGruppe and FeldIndex through column
			// positions.
			string sqlAbfrage = string.Format(@"
SELECT DISTINCT
    z.SchemaId,
    z.Pfad,
    z.Art,
    z.Beschreibung,
    f.TabellenId,
    f.FeldName,
    f.FeldAlias,
    f.FeldGruppe,
    f.FeldIndex,
    t.Titel
FROM
    (T_Vwg_Farbschemata_Zuordnung z
    LEFT JOIN T_Sachdaten_Felder f ON f.Id = z.FeldId)
    LEFT JOIN T_Sachdaten_Tabellen t ON t.Id = f.TabellenId
WHERE f.TabellenId = '{0}'
    AND z.SchemaId IS NOT NULL
    AND z.Pfad IS NOT NULL
ORDER BY 1, 8, 9
    ", SqlText(m_TabellenInfo.Id));
			if(!m_DBPara.SQLAbfrage(sqlAbfrage))
			{
				// m_DBPara holds one shared reader, so it is closed on every exit path before
				// another query can run.
				if(m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed) { m_DBPara.Reader.Close(); }
				return false;
			}
			if(!m_DBPara.Reader.HasRows)
			{
				if(m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed) { m_DBPara.Reader.Close(); }
				return false;
			}

			while(m_DBPara.Reader.Read())
			{
				FarbschemaInfo Eintrag = new FarbschemaInfo();
				Eintrag.m_SchemaId = m_DBPara.Reader["SchemaId"].ToString().Trim();
				Eintrag.m_Pfad = m_DBPara.Reader["Pfad"].ToString().Trim();
				Eintrag.m_Art = m_DBPara.Reader["Art"].ToString().Trim();
				Eintrag.m_Beschreibung = m_DBPara.Reader["Beschreibung"].ToString().Trim();

				Eintrag.m_FeldName = m_DBPara.Reader["FeldName"].ToString().Trim();
				Eintrag.m_FeldAlias = m_DBPara.Reader["FeldAlias"].ToString().Trim();
				Eintrag.m_FeldGruppe = m_DBPara.Reader["FeldGruppe"].ToString().Trim();
				Eintrag.m_TabellenId = m_DBPara.Reader["TabellenId"].ToString().Trim();
				Eintrag.m_TabellenTitel = m_DBPara.Reader["Titel"].ToString().Trim();

				// Falls back to the field name so the header match in SchemaAnwendenGesamt always
				// has a non-empty alias to compare.
				if(string.IsNullOrWhiteSpace(Eintrag.m_FeldAlias)) { Eintrag.m_FeldAlias = Eintrag.m_FeldName; }
				
				m_AlleSchemata.Add(Eintrag);
			}
			if(m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed) { m_DBPara.Reader.Close(); }
			return true;
		}

		/// <summary>
		/// Works in one of two modes, depending on whether any default row carries a field group.
		/// Returns false when no defaults exist.
		/// </summary>
		public bool HoleStandardSchema()
		{
			bool fgFeldGruppen = false;
			List<FarbschemaInfo> StandardIds = new List<FarbschemaInfo>();
			if(!HoleStandardIds(ref StandardIds, ref fgFeldGruppen)) { return false; }
			if(StandardIds.Count < 1) //keine Standards definiert
			{
				return false;
			}

			//SchemaIds vorhanden
			if(fgFeldGruppen)
			{
				List<FarbschemaInfo> ListeStandard = new List<FarbschemaInfo>();
				List<FarbschemaInfo> Teilliste = new List<FarbschemaInfo>();
				List<FarbschemaInfo> rest = new List<FarbschemaInfo>();

				// Builds a quoted, comma-separated list of the groups that have their own default,
				// e.g. 'A','B', for the NOT IN clause below.
				string fgListe = "";
				foreach(FarbschemaInfo eintrag in StandardIds)
				{
					if(!string.IsNullOrWhiteSpace(eintrag.m_FeldGruppe))
					{
						Teilliste.Add(eintrag);
						if(string.IsNullOrWhiteSpace(fgListe)) { fgListe = "'" + SqlText(eintrag.m_FeldGruppe) + "'"; }
						else { fgListe = fgListe + ",'" + SqlText(eintrag.m_FeldGruppe) + "'"; }
					}
					else
					{
						rest.Add(eintrag);
					}
				}

				string sqlAbfrage;
				// Defaults without a group are handed out to the fields of all other groups. Under
				// SQL rules, NOT IN does not return fields whose FeldGruppe is NULL.
				if(rest.Count > 0)
				{
					sqlAbfrage = string.Format(@"
SELECT DISTINCT
    f.Id,
    f.FeldGruppe,
    f.FeldIndex,
    f.TabellenId,
    f.FeldName,
    f.FeldAlias,
    t.Titel
FROM
    T_Sachdaten_Felder f
    LEFT JOIN T_Sachdaten_Tabellen t ON t.Id = f.TabellenId
WHERE f.TabellenId = '{0}'
    AND f.FeldGruppe NOT IN ({1})
ORDER BY 2, 3
    ", SqlText(m_TabellenInfo.Id), fgListe);
					if(!m_DBPara.SQLAbfrage(sqlAbfrage))
					{
						if(m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed) { m_DBPara.Reader.Close(); }
						return false;
					}
					if(m_DBPara.Reader.HasRows)
					{
						int nW = -1;
						string vorFgruppe = "";
						while(m_DBPara.Reader.Read())
						{
							string fGruppe = m_DBPara.Reader["FeldGruppe"].ToString().Trim();
							if(vorFgruppe != fGruppe)
							{
								nW++;
								vorFgruppe = fGruppe;
							}
							if(nW < 0) { nW = 0; }
							if(nW > rest.Count - 1) { nW = 0; }

							FarbschemaInfo Eintrag = new FarbschemaInfo();
							Eintrag.m_SchemaId = rest[nW].m_SchemaId;
							Eintrag.m_FeldGruppe = fGruppe;
							Eintrag.m_Pfad = "Standard";
							Eintrag.m_Art = "Spalte";
							Eintrag.m_Beschreibung = "";

							Eintrag.m_FeldName = m_DBPara.Reader["FeldName"].ToString().Trim();
							Eintrag.m_FeldAlias = m_DBPara.Reader["FeldAlias"].ToString().Trim();
							Eintrag.m_TabellenId = m_DBPara.Reader["TabellenId"].ToString().Trim();
							Eintrag.m_TabellenTitel = m_DBPara.Reader["Titel"].ToString().Trim();
							if(string.IsNullOrWhiteSpace(Eintrag.m_FeldAlias)) { Eintrag.m_FeldAlias = Eintrag.m_FeldName; }
							ListeStandard.Add(Eintrag);
						}
						if(m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed) { m_DBPara.Reader.Close(); }
					}
				}

				// Each grouped default claims the fields of its own group. A group with no fields
				// returns false, and everything in ListeStandard is dropped before it reaches
				// m_AlleSchemata.
				foreach(FarbschemaInfo eintrag in Teilliste)
				{
					sqlAbfrage = string.Format(@"
SELECT DISTINCT
    f.Id,
    f.FeldGruppe,
    f.FeldIndex,
    f.TabellenId,
    f.FeldName,
    f.FeldAlias,
    t.Titel
FROM
    T_Sachdaten_Felder f
    LEFT JOIN T_Sachdaten_Tabellen t ON t.Id = f.TabellenId
WHERE f.TabellenId = '{0}'
    AND f.FeldGruppe IN ({1})
ORDER BY 2, 3
    ", SqlText(m_TabellenInfo.Id), "'" + SqlText(eintrag.m_FeldGruppe) + "'");
					if(!m_DBPara.SQLAbfrage(sqlAbfrage))
					{
						if(m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed) { m_DBPara.Reader.Close(); }
						return false;
					}
					if(!m_DBPara.Reader.HasRows)
					{
						if(m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed) { m_DBPara.Reader.Close(); }
						return false;
					}

					while(m_DBPara.Reader.Read())
					{
						FarbschemaInfo Eintrag = new FarbschemaInfo();
						Eintrag.m_SchemaId = eintrag.m_SchemaId;
						Eintrag.m_FeldGruppe = eintrag.m_FeldGruppe;
						Eintrag.m_Pfad = "Standard";
						Eintrag.m_Art = "Spalte";
						Eintrag.m_Beschreibung = "";

						Eintrag.m_FeldName = m_DBPara.Reader["FeldName"].ToString().Trim();
						Eintrag.m_FeldAlias = m_DBPara.Reader["FeldAlias"].ToString().Trim();
						Eintrag.m_TabellenId = m_DBPara.Reader["TabellenId"].ToString().Trim();
						Eintrag.m_TabellenTitel = m_DBPara.Reader["Titel"].ToString().Trim();
						if(string.IsNullOrWhiteSpace(Eintrag.m_FeldAlias)) { Eintrag.m_FeldAlias = Eintrag.m_FeldName; }
						ListeStandard.Add(Eintrag);
					}
					if(m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed) { m_DBPara.Reader.Close(); }
				}

				// Reorders the collected entries into runs of the same SchemaId, sorted by group
				// name, before they are appended.
				ListeStandard = SortierteListe(ListeStandard);
				m_AlleSchemata.AddRange(ListeStandard);
			}
			else //Standards ohne Feldgruppen
			{
				// No defaults carry a group: every field of the table is included, and the
				// defaults are assigned round-robin, one per field group, in the same way as
				// above.
				string sqlAbfrage = string.Format(@"
SELECT DISTINCT
    f.Id,
    f.FeldGruppe,
    f.FeldIndex,
    f.TabellenId,
    f.FeldName,
    f.FeldAlias,
    t.Titel
FROM
    T_Sachdaten_Felder f
    LEFT JOIN T_Sachdaten_Tabellen t ON t.Id = f.TabellenId
WHERE f.TabellenId = '{0}'
ORDER BY 2, 3
    ", SqlText(m_TabellenInfo.Id));
				if(!m_DBPara.SQLAbfrage(sqlAbfrage))
				{
					if(m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed) { m_DBPara.Reader.Close(); }
					return false;
				}
				if(!m_DBPara.Reader.HasRows)
				{
					if(m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed) { m_DBPara.Reader.Close(); }
					return false;
				}

				int nW = -1;
				string vorFgruppe = "";
				while(m_DBPara.Reader.Read())
				{
					string fGruppe = m_DBPara.Reader["FeldGruppe"].ToString().Trim();
					if(vorFgruppe != fGruppe)
					{
						nW++;
						vorFgruppe = fGruppe;
					}
					if(nW < 0) { nW = 0; }
					if(nW > StandardIds.Count - 1) { nW = 0; }

					FarbschemaInfo Eintrag = new FarbschemaInfo();
					Eintrag.m_SchemaId = StandardIds[nW].m_SchemaId;
					Eintrag.m_FeldGruppe = fGruppe;
					Eintrag.m_Pfad = "Standard";
					Eintrag.m_Art = "Spalte";
					Eintrag.m_Beschreibung = "";

					Eintrag.m_FeldName = m_DBPara.Reader["FeldName"].ToString().Trim();
					Eintrag.m_FeldAlias = m_DBPara.Reader["FeldAlias"].ToString().Trim();
					Eintrag.m_TabellenId = m_DBPara.Reader["TabellenId"].ToString().Trim();
					Eintrag.m_TabellenTitel = m_DBPara.Reader["Titel"].ToString().Trim();
					if(string.IsNullOrWhiteSpace(Eintrag.m_FeldAlias)) { Eintrag.m_FeldAlias = Eintrag.m_FeldName; }
					m_AlleSchemata.Add(Eintrag);
				}
				if(m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed) { m_DBPara.Reader.Close(); }
			}
			return true;
		}

		/// <summary>
		/// Appends to the caller's list and only ever sets fgFeldGruppe to true, never back to
		/// false. Table-specific defaults are ordered by SortierIndex, then by Id descending.
		/// </summary>
		public bool HoleStandardIds(ref List<FarbschemaInfo> StandardIds, ref bool fgFeldGruppe)
		{
			string sqlAbfrage = string.Format(@"
SELECT DISTINCT
    s.SchemaId,
    s.FeldGruppe,
    s.SortierIndex,
    s.Id
FROM
    T_Vwg_Farbschema_Standard s
WHERE s.TabellenId = '{0}'
ORDER BY 3, 4 DESC
    ", SqlText(m_TabellenInfo.Id));
			if(!m_DBPara.SQLAbfrage(sqlAbfrage))
			{
				if(m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed) { m_DBPara.Reader.Close(); }
				return false;
			}
			if(!m_DBPara.Reader.HasRows)
			{
				if(m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed) { m_DBPara.Reader.Close(); }

				// Falls back to the global defaults (TabellenId NULL). FeldGruppe is forced to
				// empty, so the caller takes the ungrouped path.
				sqlAbfrage = string.Format(@"
SELECT DISTINCT
    s.SchemaId,
    '' AS FeldGruppe,
    s.SortierIndex,
    s.Id
FROM
    T_Vwg_Farbschema_Standard s
WHERE s.TabellenId IS NULL
ORDER BY 3, 4 DESC
    ");
				if(!m_DBPara.SQLAbfrage(sqlAbfrage))
				{
					if(m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed) { m_DBPara.Reader.Close(); }
					return false;
				}
				if(!m_DBPara.Reader.HasRows)
				{
					if(m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed) { m_DBPara.Reader.Close(); }
					return false;
				}
			}
			// The reader belongs to whichever of the two queries produced rows.
			while(m_DBPara.Reader.Read())
			{
				FarbschemaInfo Standard = new FarbschemaInfo();
				Standard.m_SchemaId = m_DBPara.Reader["SchemaId"].ToString().Trim();
				Standard.m_FeldGruppe = m_DBPara.Reader["FeldGruppe"].ToString().Trim();
				if(!string.IsNullOrWhiteSpace(Standard.m_FeldGruppe)) { fgFeldGruppe = true; }
				StandardIds.Add(Standard);
			}
			if(m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed) { m_DBPara.Reader.Close(); }
			return true;
		}

		/// <summary>
		/// Splits Liste into consecutive runs of equal SchemaId and labels each run with its first
		/// entry's FeldGruppe. The runs are ordered by label, then flattened into fresh copies.
		/// Liste must hold at least one entry, because Teilliste[0] is read after the loop;
		/// HoleStandardSchema only calls it after rows were read.
		/// </summary>
		public List<FarbschemaInfo> SortierteListe(List<FarbschemaInfo> Liste)
		{
			string aktGruppe = "";
			List<FarbschemaInfoListe> Listen = new List<FarbschemaInfoListe>();
			List<FarbschemaInfo> Teilliste = new List<FarbschemaInfo>();
			for(int j = 0; j < Liste.Count; j++)
			{
				if(j > 0)
				{
					if(Liste[j].m_SchemaId == Liste[j - 1].m_SchemaId)
					{
						Teilliste.Add(Liste[j]);
					}
					else
					{
						aktGruppe = Teilliste[0].m_FeldGruppe;
						FarbschemaInfoListe sListe = new FarbschemaInfoListe();
						sListe.m_Bezeichnung = aktGruppe;
						sListe.m_Liste = new List<FarbschemaInfo>();
						foreach(FarbschemaInfo FSEintrag in Teilliste)
						{
							FarbschemaInfo SchemaEintrag = new FarbschemaInfo();
							SchemaEintrag.m_Art = FSEintrag.m_Art;
							SchemaEintrag.m_Beschreibung = FSEintrag.m_Beschreibung;
							SchemaEintrag.m_FeldAlias = FSEintrag.m_FeldAlias;
							SchemaEintrag.m_FeldName = FSEintrag.m_FeldName;
							SchemaEintrag.m_Pfad = FSEintrag.m_Pfad;
							SchemaEintrag.m_SchemaId = FSEintrag.m_SchemaId;
							SchemaEintrag.m_TabellenId = FSEintrag.m_TabellenId;
							SchemaEintrag.m_TabellenTitel = FSEintrag.m_TabellenTitel;
							SchemaEintrag.m_FeldGruppe = FSEintrag.m_FeldGruppe;

							sListe.m_Liste.Add(SchemaEintrag);
						}
						Listen.Add(sListe);
						Teilliste.Clear();
						Teilliste.Add(Liste[j]);
					}
				}
				else
				{
					Teilliste.Add(Liste[j]);
				}
			}

			//Letzter Eintrag
			aktGruppe = Teilliste[0].m_FeldGruppe;
			FarbschemaInfoListe letztesListe = new FarbschemaInfoListe();
			letztesListe.m_Bezeichnung = aktGruppe;
			letztesListe.m_Liste = new List<FarbschemaInfo>();
			foreach(FarbschemaInfo FSEintrag in Teilliste)
			{
				FarbschemaInfo SchemaEintrag = new FarbschemaInfo();
				SchemaEintrag.m_Art = FSEintrag.m_Art;
				SchemaEintrag.m_Beschreibung = FSEintrag.m_Beschreibung;
				SchemaEintrag.m_FeldAlias = FSEintrag.m_FeldAlias;
				SchemaEintrag.m_FeldName = FSEintrag.m_FeldName;
				SchemaEintrag.m_Pfad = FSEintrag.m_Pfad;
				SchemaEintrag.m_SchemaId = FSEintrag.m_SchemaId;
				SchemaEintrag.m_TabellenId = FSEintrag.m_TabellenId;
				SchemaEintrag.m_TabellenTitel = FSEintrag.m_TabellenTitel;
				SchemaEintrag.m_FeldGruppe = FSEintrag.m_FeldGruppe;

				letztesListe.m_Liste.Add(SchemaEintrag);
			}
			Listen.Add(letztesListe);

			// OrderBy is stable, so runs with equal labels keep their original order. Runs
			// labelled B, A, B come out as A, B, B.
			List<FarbschemaInfoListe> SchemaListen = Listen.OrderBy(o => o.m_Bezeichnung).ToList();

			List<FarbschemaInfo> Ergebnisliste = new List<FarbschemaInfo>();
			foreach(FarbschemaInfoListe schemaListe in SchemaListen)
			{
				foreach(FarbschemaInfo eintrag in schemaListe.m_Liste)
				{
					FarbschemaInfo SchemaEintrag = new FarbschemaInfo();
					SchemaEintrag.m_Art = eintrag.m_Art;
					SchemaEintrag.m_Beschreibung = eintrag.m_Beschreibung;
					SchemaEintrag.m_FeldAlias = eintrag.m_FeldAlias;
					SchemaEintrag.m_FeldName = eintrag.m_FeldName;
					SchemaEintrag.m_Pfad = eintrag.m_Pfad;
					SchemaEintrag.m_SchemaId = eintrag.m_SchemaId;
					SchemaEintrag.m_TabellenId = eintrag.m_TabellenId;
					SchemaEintrag.m_TabellenTitel = eintrag.m_TabellenTitel;
					SchemaEintrag.m_FeldGruppe = eintrag.m_FeldGruppe;

					Ergebnisliste.Add(SchemaEintrag);
				}

			}
			return Ergebnisliste;
		}

		/// <summary>
		/// For each column whose header maps to a FeldInfo with Steuerelement "Eingabefeld_Farbe",
		/// every cell's text becomes that cell's background colour.
		/// </summary>
		public bool SetzeFarbenAufPicker()
		{ //Farben auf eine Farbpicker-Spalte setzen
			for(int j = 0; j < dataGridView1.Columns.Count; j++)
			{
				string sp = dataGridView1.Columns[j].HeaderText;
				if(m_MapFeldInfo.ContainsKey(sp))
				{
					if(((FeldInfo)m_MapFeldInfo[sp]).Steuerelement == "Eingabefeld_Farbe")
					{
						for(int i = 0; i < dataGridView1.Rows.Count; i++)
						{ //Alle Zeilen für dieses Feld holen
							string fWert = dataGridView1.Rows[i].Cells[j].FormattedValue.ToString().Trim();
							if(fWert.Contains(","))
							{
								string[] farbparameter = fWert.Split(',');
								// The comma form needs at least three parts; shorter values are
								// skipped.
								if(farbparameter.Length < 3) { continue; }
								// Only the first three parts are used, so "10,20,30,40" gives RGB
								// 10,20,30. Any component outside 0..255 leaves the cell
								// unchanged.
								int r = IntAusString(farbparameter[0]);
								int g = IntAusString(farbparameter[1]);
								int b = IntAusString(farbparameter[2]);
								if(r >= 0 && r <= 255 && g >= 0 && g <= 255 && b >= 0 && b <= 255)
								{
									dataGridView1.Rows[i].Cells[j].Style.BackColor = Color.FromArgb(r, g, b);
								}
							}
							else
							{
								try
								{
									double d;
									// Purely numeric text is not passed to FromHtml. Other text,
									// such as "#FF0000" or a colour name, is converted, and
									// conversion errors are ignored.
									if(!double.TryParse(fWert, out d))
									{
										dataGridView1.Rows[i].Cells[j].Style.BackColor = System.Drawing.ColorTranslator.FromHtml(fWert);
									}
								}
								catch(Exception) { } //nichts
							}
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Refills the caller's list with one entry per distinct Pfad, in first-seen order, joining
		/// the descriptions with "; ". Paths P/"a", P/"b", Q/"", P/"a" give P "a; b" and Q "".
		/// </summary>
		public bool BestimmeEintraege(List<FarbschemaBaumInfo> Eintraege)
		{
			if(Eintraege != null) { Eintraege.Clear(); }
			else { Eintraege = new List<FarbschemaBaumInfo>(); }

			for(int j = 0; j < m_AlleSchemata.Count; j++)
			{
				bool fgVorhanden = false;
				foreach(FarbschemaBaumInfo eintrag in Eintraege)
				{
					if(m_AlleSchemata[j].m_Pfad == eintrag.m_Pfad)
					{ //Pfad wird schon benutzt - Beschreibung ggf. ergänzen
						fgVorhanden = true;
						// Uses a substring check, so a description already contained in the joined
						// text is not appended again.
						if(!string.IsNullOrWhiteSpace(m_AlleSchemata[j].m_Beschreibung) && !eintrag.m_Beschreibung.Contains(m_AlleSchemata[j].m_Beschreibung))
						{
							if(!string.IsNullOrWhiteSpace(m_AlleSchemata[j].m_Beschreibung)) { eintrag.m_Beschreibung = eintrag.m_Beschreibung + "; " + m_AlleSchemata[j].m_Beschreibung; }
							else { eintrag.m_Beschreibung = m_AlleSchemata[j].m_Beschreibung; }
						}
					}
				}
				if(!fgVorhanden) { Eintraege.Add(new FarbschemaBaumInfo(m_AlleSchemata[j].m_Pfad, m_AlleSchemata[j].m_Beschreibung)); }
			}
			return true;
		}

		/// <summary>
		/// Merges only consecutive entries with the same Pfad, so a path that reappears later
		/// yields a second entry. An empty m_AlleSchemata still adds one entry with an empty path
		/// and description.
		/// </summary>
		public bool BestimmeEintraegeAlt(List<FarbschemaBaumInfo> Eintraege)
		{
			if(Eintraege != null) { Eintraege.Clear(); }
			else { Eintraege = new List<FarbschemaBaumInfo>(); }

			string pfad = "";
			string beschreibung = "";
			for(int j = 0; j < m_AlleSchemata.Count; j++)
			{
				if(j == 0)
				{
					pfad = m_AlleSchemata[j].m_Pfad; 
					beschreibung = m_AlleSchemata[j].m_Beschreibung; 
				}
				else if(pfad != m_AlleSchemata[j].m_Pfad)
				{
					Eintraege.Add(new FarbschemaBaumInfo(pfad, beschreibung));
					pfad = m_AlleSchemata[j].m_Pfad;
					beschreibung = m_AlleSchemata[j].m_Beschreibung;
				}
				else
				{
					if(!string.IsNullOrWhiteSpace(m_AlleSchemata[j].m_Beschreibung) && !beschreibung.Contains(m_AlleSchemata[j].m_Beschreibung))
					{
						if(!string.IsNullOrWhiteSpace(beschreibung)) { beschreibung = beschreibung + "; " + m_AlleSchemata[j].m_Beschreibung; }
						else { beschreibung = m_AlleSchemata[j].m_Beschreibung; }
					}
				}
			}
			Eintraege.Add(new FarbschemaBaumInfo(pfad, beschreibung));
			return true;
		}

		public bool SetzeButtonTooltips()
		{
			// Base texts go through m_Dol.Ueb. With zero distinct paths the "none defined" text
			// stays.
			bnFarbschema.ToolTipText = m_Dol.Ueb("UDV", "keine Farbschemata definiert");
			bnFarbschemataLoeschen.ToolTipText = m_Dol.Ueb("UDV", "Farbschemata löschen");
			if(m_AlleSchemata == null) { return false; }

			List<string> Pfade = new List<string>();
			foreach(FarbschemaInfo eintrag in m_AlleSchemata)
			{
				if(!Pfade.Contains(eintrag.m_Pfad)) { Pfade.Add(eintrag.m_Pfad); }
			}
			if(Pfade.Count == 1) { bnFarbschema.ToolTipText = "1 " + m_Dol.Ueb("UDV", "Farbschema definiert"); }
			if(Pfade.Count > 1) { bnFarbschema.ToolTipText = Pfade.Count.ToString() + " " + m_Dol.Ueb("UDV", "Farbschemata definiert"); }

			// Lists each applied scheme path on its own line in both tooltips.
			if(m_AngewandteSchemata != null && m_AngewandteSchemata.Count > 0)
			{
				bnFarbschema.ToolTipText += "\r\n\r\n" + m_Dol.Ueb("UDV", "Aktiv:") + "\r\n";
				bnFarbschemataLoeschen.ToolTipText += "\r\n\r\n" + m_Dol.Ueb("UDV", "Aktiv:") + "\r\n";
				foreach(FarbschemaBaumInfo Farbschema in m_AngewandteSchemata)
				{
					bnFarbschema.ToolTipText += Farbschema.m_Pfad + "\r\n";
					bnFarbschemataLoeschen.ToolTipText += Farbschema.m_Pfad + "\r\n";
				}
			}
			return true;
		}
	}
}
