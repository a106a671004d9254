/*
 * Builds and runs the SQL for an Excel import into a target schema and table. SQLErzeugen turns
 * one Excel row into an UPDATE or INSERT and queues it in m_SQLs. DeleteSQLErzeugen queues a
 * DELETE after it, and ZielDBDatenSchreiben then runs the queue in list order. Document-import and
 * history statements are built into their own lists, m_DokuSQLs/m_DokuLoeschenSQLs and
 * m_HistorisierungsSQLs. Problems are written to the optional m_Log and to
 * FehlerUndWarnmeldungAusgeben. The counters m_AnzInserts, m_AnzUpdates and m_AnzDeletes are
 * shared state, and DeleteSQLErzeugen only acts once m_AnzUpdates is at least 1.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ClosedXML.Excel;
using SYVELIO;
using DevExpress.XtraEditors;

namespace MelreLix
{
    public partial class ExcelImport
	{
        /// <summary>
        /// Runs each check's query on the target database and appends the trimmed "Ergebnisse"
        /// value of every returned row to that check's m_SQLErgebnisse. A null list gives false; an
        /// empty list gives true without any logging. Results are appended and never cleared, so
        /// calling this twice doubles each list.
        /// </summary>
        bool PruefungenLaden()
        {
            if (m_Pruefungen == null)
            {
                return false;
            }
            if (m_Pruefungen.Count == 0)
            {
                return true;
            }

            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFORMATION, "  ------\t----------------------");
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFORMATION, "  START:\t-- PRUEFUNGEN LADEN --");

            foreach (Pruefung pruefung in m_Pruefungen)
            {
                string sql = pruefung.m_SQL;
                // The first failing query ends the loop with false, and checks handled before it
                // keep the results they already loaded.
                if (!m_ZielDB.SQLAbfrage(sql))
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, "      \t   Pruefungen laden fehlgeschlagen!");
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, "      \t   Pruefungsname: " + pruefung.m_Name);
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, "      \t   SQL:\r\n\r\n"+ pruefung.m_SQL + "\r\n");
                    FehlerUndWarnmeldungAusgeben(string.Format("Excel-Datei: {0}. Pruefungen laden fehlgeschlagen! Pruefungsname: {1}", m_AktuelleExcelDatei, pruefung.m_Name));
                    m_ZielDB.Reader.Close();
                    return false;
                }
                if (m_ZielDB.Reader.HasRows)
                {
                    while (m_ZielDB.Reader.Read())
                    {
                        // Every check's SQL must return a column named "Ergebnisse"; each row adds
                        // one string, so three rows add three entries.
                        string ergebnis = m_ZielDB.Reader["Ergebnisse"].ToString().Trim();
                        pruefung.m_SQLErgebnisse.Add(ergebnis);
                    }
                }
                // The shared reader of m_ZielDB is closed after each check, before the next query
                // uses it.
                m_ZielDB.Reader.Close();                
            }

            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFORMATION, "  ENDE: \t-- PRUEFUNGEN LADEN --");
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFORMATION, "  ------\t----------------------");

            return true;
        }

        /// <summary>
        /// Builds the statement for one Excel row. m_Zeilenwerte[i] is the value for m_Spalten[i],
        /// matched by position and not by name. ID is used only by an INSERT with a numeric ID
        /// column, and Bezeichnung only by the WHERE clause of an UPDATE. Returns false only when a
        /// guard fails, and true even when no statement is queued.
        /// </summary>
        bool SQLErzeugen(bool fgIstUpdate, double ID, int ExcelZeile, string Bezeichnung)
		{
			// Any null list or name, or an empty column or value list, aborts before a counter is
			// touched.
			if (m_SQLs == null)
			{
				return false;
			}
			if (m_ZielBenutzer == null)
			{
				return false;
			}
			if (m_ZielTabelle == null)
			{
				return false;
			}
			if (m_Spalten == null)
			{
				return false;
			}
			if (m_Zeilenwerte == null)
			{
				return false;
			}
			if (m_Spalten.Count == 0)
			{
				return false;
			}
			if (m_Zeilenwerte.Count == 0)
			{
				return false;
			}

			string sql = "";
			// With no column flagged for update, sql stays empty and nothing is added to m_SQLs
			// below.
			if (fgIstUpdate)
			{
				//Gibt es Updatefelder???
				//Nur wenn es Update- Felder gibt, wird auch ein Update-Statement erzeugt!!!
				bool fgUpdateFelderGefunden = false;
				// Scans every column; one column with m_fgUpdate is enough to build an UPDATE.
				foreach (ImportSpalte spalte in m_Spalten)
				{
					if (spalte.m_fgUpdate)
					{
						fgUpdateFelderGefunden = true;
					}
				}

				if (fgUpdateFelderGefunden)
				{
					// Counted once per row that gets an UPDATE; DeleteSQLErzeugen refuses to run
					// while this is still 0.
					m_AnzUpdates++;

					//Beginn des SQL-String
					sql = string.Format("UPDATE \"{0}\".\"{1}\" SET ", m_ZielBenutzer, m_ZielTabelle);

					//Update-Wert Datum/Zeit
					if (!string.IsNullOrEmpty(m_DatumSpalte.Trim()))
					{
						// A configured timestamp column is set to the current time ahead of the
						// imported columns; a blank or whitespace-only m_DatumSpalte skips it.
						sql += "\"" + m_DatumSpalte + "\" = " + OracleSQLAusDate(DateTime.Now) + ", ";
					}

					// Only flagged columns are assigned. Unflagged columns keep their database
					// value, but their positions are still skipped so j stays aligned with
					// m_Zeilenwerte.
					for (int j = 0; j < m_Spalten.Count; j++)
					{
						if (m_Spalten[j].m_fgUpdate)
						{
							sql += "\"" + m_Spalten[j].m_DBSpaltenName + "\" = ";

							string hlpwert = "";

							if (m_Spalten[j].m_DBSpaltenTyp == ImportSpaltenTyp.String)
							{
								string wert = "";
								if (!string.IsNullOrEmpty(m_Zeilenwerte[j]))
								{
									// Example: with m_DBSpaltenLaenge 10, a 15-character value
									// keeps its first 10 characters. m_fgWerteGekuerzt is set, and
									// the full original value is logged together with the Excel
									// row number.
									if (m_Zeilenwerte[j].Length > m_Spalten[j].m_DBSpaltenLaenge)
									{
										m_fgWerteGekuerzt = true;
										if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.HINWEIS, "        \t   Wert zu lang für Datenbankfeld! Wert wird gekürzt. Excel Zeile: " + ExcelZeile + ", Feldwert: " + m_Zeilenwerte[j]);
										FehlerUndWarnmeldungAusgeben(String.Format("Excel-Datei: {0}, Excel-Zeile {1}: Wert zu lang für Datenbankfeld! Wert wird gekürzt. Feldwert: {2}", m_AktuelleExcelDatei, ExcelZeile, m_Zeilenwerte[j]));
									}
									wert = SQLStringAusString(m_Zeilenwerte[j].Length > m_Spalten[j].m_DBSpaltenLaenge ? m_Zeilenwerte[j].Substring(0, m_Spalten[j].m_DBSpaltenLaenge) : m_Zeilenwerte[j]);
								}
								else
								{
									wert = SQLStringAusString(m_Zeilenwerte[j]);
								}

								hlpwert = SQLAusString(wert);

							}
							else if (m_Spalten[j].m_DBSpaltenTyp == ImportSpaltenTyp.Number)
							{
								double wert = DoubleAusString(m_Zeilenwerte[j]);

								hlpwert = SQLAusDouble(wert);
							}
							else if (m_Spalten[j].m_DBSpaltenTyp == ImportSpaltenTyp.Date)
							{
								DateTime wert = DateTimeAusString(m_Zeilenwerte[j]);

								hlpwert = OracleSQLAusDate(wert);
							}
							else if (m_Spalten[j].m_DBSpaltenTyp == ImportSpaltenTyp.Datetime)
							{
								DateTime wert = DateTimeAusString(m_Zeilenwerte[j]);

								hlpwert = OracleSQLAusDateTime(wert);
							}

							// Every assignment ends with ", "; the last separator is stripped
							// below.
							sql += hlpwert + ", ";
						}
					}

					// Trimming leaves the final character as the comma. For example `"A" = x, `
					// becomes `"A" = x,` and then `"A" = x`. After that the WHERE clause compares
					// m_BezeichnungSpalte with Bezeichnung, with single quotes doubled and null
					// taken as an empty string.
					sql = sql.Trim();

					//Eventuell ein Komma zu viel am Ende (bei einem Update ist es wahrscheinlich)
					if (sql.Length > 0 && sql[sql.Length - 1] == ',')
					{
						sql = sql.Substring(0, sql.Length - 1);
					}

					//Abschluss des SQL-String
					sql += " WHERE \"" + m_BezeichnungSpalte + "\" = '" + (Bezeichnung ?? "").Replace("'", "''") + "'";

				}

			}
			else
			{
				// Counted once per row that gets an INSERT.
				m_AnzInserts++;

				// The column list is the optional ID, then the optional date column, then every
				// m_Spalten entry in order. The VALUES list must follow exactly the same order, so
				// the conditions at the ID and date steps must stay identical in both halves.
				sql = string.Format("INSERT INTO \"{0}\".\"{1}\" (", m_ZielBenutzer, m_ZielTabelle);

				if (m_fgIDerzeugen && !string.IsNullOrEmpty(m_IDSpalte.Trim()))
				{
					sql += "\"" + m_IDSpalte + "\", ";
				}

				if (!string.IsNullOrEmpty(m_DatumSpalte.Trim()))
				{
					sql += "\"" + m_DatumSpalte + "\", ";
				}

				// Unlike the UPDATE, every column is inserted whatever its m_fgUpdate flag. The
				// last one closes the list with ")", so no trailing comma has to be trimmed.
				for (int i = 0; i < m_Spalten.Count; i++)
				{
					if (i < m_Spalten.Count - 1)
					{
						sql += "\"" + m_Spalten[i].m_DBSpaltenName + "\", ";
					}
					else
					{
						sql += "\"" + m_Spalten[i].m_DBSpaltenName + "\")";
					}
				}
				sql += " VALUES(";

				if (m_fgIDerzeugen && !string.IsNullOrEmpty(m_IDSpalte.Trim()))
				{
					// A numeric ID kind uses the ID argument. Any other kind gets a fresh GUID
					// string for each row, and the ID argument is ignored.
					if (m_IDArt == IDSpaltenTyp.Number)
					{
						sql += SQLAusDouble(ID) + ", ";
					}
					else
					{
						sql += SQLAusString(Guid.NewGuid().ToString()) + ", ";
					}
				}
				if (!string.IsNullOrEmpty(m_DatumSpalte.Trim()))
				{
					// The timestamp value is taken from DateTime.Now here, just as in the UPDATE
					// branch.
					sql += OracleSQLAusDate(DateTime.Now) + ", ";
				}

				for (int i = 0; i < m_Spalten.Count; i++)
				{
					// The same type dispatch and truncation as in the UPDATE branch, but indexed
					// by i over all columns.
					string hlpwert = "";

					if (m_Spalten[i].m_DBSpaltenTyp == ImportSpaltenTyp.String)
					{
						string wert = "";
						if (!string.IsNullOrEmpty(m_Zeilenwerte[i]))
						{
							if (m_Zeilenwerte[i].Length > m_Spalten[i].m_DBSpaltenLaenge)
							{
								m_fgWerteGekuerzt = true;
								if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.HINWEIS, "        \t   Wert zu lang für Datenbankfeld! Wert wird gekürzt. Excel Zeile: " + ExcelZeile + ", Feldwert: " + m_Zeilenwerte[i]);
								FehlerUndWarnmeldungAusgeben(String.Format("Excel-Datei: {0}, Excel-Zeile {1}: Wert zu lang für Datenbankfeld! Wert wird gekürzt. Feldwert: {2}", m_AktuelleExcelDatei, ExcelZeile, m_Zeilenwerte[i]));
							}
							wert = SQLStringAusString(m_Zeilenwerte[i].Length > m_Spalten[i].m_DBSpaltenLaenge ? m_Zeilenwerte[i].Substring(0, m_Spalten[i].m_DBSpaltenLaenge) : m_Zeilenwerte[i]);
						}
						else
						{
							wert = SQLStringAusString(m_Zeilenwerte[i]);
						}

						hlpwert = SQLAusString(wert);

					}
					else if (m_Spalten[i].m_DBSpaltenTyp == ImportSpaltenTyp.Number)
					{
						double wert = DoubleAusString(m_Zeilenwerte[i]);

						hlpwert = SQLAusDouble(wert);
					}
					else if (m_Spalten[i].m_DBSpaltenTyp == ImportSpaltenTyp.Date)
					{
						DateTime wert = DateTimeAusString(m_Zeilenwerte[i]);

						hlpwert = OracleSQLAusDate(wert);
					}
					else if (m_Spalten[i].m_DBSpaltenTyp == ImportSpaltenTyp.Datetime)
					{
						DateTime wert = DateTimeAusString(m_Zeilenwerte[i]);

						hlpwert = OracleSQLAusDateTime(wert);
					}

					// The final value closes the VALUES parenthesis; all others are followed by ",
					// ".
					if (i < m_Spalten.Count - 1)
					{
						sql += hlpwert + ", ";
					}
					else
					{
						sql += hlpwert + ")";
					}
				}
			}

			// The INSERT branch always produces text, so only an UPDATE without flagged columns
			// reaches this point with an empty string.
			if (sql.Length > 0)
			{
				m_SQLs.Add(sql);
			}
			return true;
		}

		/// <summary>
		/// Fills the two templates m_DokuImportInsertSQL and m_DokuImportLoeschenSQL by replacing
		/// caret placeholders with formatted fields of dds. Text fields go through SQLAusString,
		/// and date fields through DateTimeAusString and then AccessSQLAusDateTime. Always returns
		/// true.
		/// </summary>
		bool SQLErzeugenDokuimport(DokuDatensatz dds)
        {
			string insertsql = m_DokuImportInsertSQL;
			// String.Replace substitutes every occurrence, so a placeholder used twice in a
			// template is filled twice, and placeholders missing from the template are simply not
			// used.
			insertsql = insertsql.Replace("^Ordner", SQLAusString(dds.m_Ordner));
			insertsql = insertsql.Replace("^Bezeichnung", SQLAusString(dds.m_Bezeichnung));
			insertsql = insertsql.Replace("^DateiName", SQLAusString(dds.m_DateiName));
			insertsql = insertsql.Replace("^ErstelltAm", AccessSQLAusDateTime(DateTimeAusString(dds.m_ErstelltAm)));
			insertsql = insertsql.Replace("^ErfasstAm", AccessSQLAusDateTime(DateTimeAusString(dds.m_ErfasstAm)));
			insertsql = insertsql.Replace("^ErfasstVon", SQLAusString(dds.m_ErfasstVon));
			insertsql = insertsql.Replace("^Bemerkung", SQLAusString(dds.m_Bemerkung));
			insertsql = insertsql.Replace("^DateiPfadOri", SQLAusString(dds.m_DateiPfadOri));
			insertsql = insertsql.Replace("^UDVVerweis", SQLAusString(dds.m_UDVVerweis));
			insertsql = insertsql.Replace("^UDVSchluesselFeld", SQLAusString(dds.m_UDVSchluesselFeld));
			insertsql = insertsql.Replace("^UDVSchluesselWert", SQLAusString(dds.m_UDVSchluesselWert));
			insertsql = insertsql.Replace("^ObjektBezeichner", SQLAusString(dds.m_ObjektBezeichner));
			insertsql = insertsql.Replace("^UDVTabId", SQLAusString(dds.m_UDVTabId));
			insertsql = insertsql.Replace("^UDVBezeichnerPfad", SQLAusString(dds.m_UDVBezeichnerPfad));
			insertsql = insertsql.Replace("^Aufnahmedatum", AccessSQLAusDateTime(DateTimeAusString(dds.m_Aufnahmedatum)));

			// The delete template receives exactly the same substitutions, so both statements
			// describe the same record.
			string loeschensql = m_DokuImportLoeschenSQL;
			loeschensql = loeschensql.Replace("^Ordner", SQLAusString(dds.m_Ordner));
			loeschensql = loeschensql.Replace("^Bezeichnung", SQLAusString(dds.m_Bezeichnung));
			loeschensql = loeschensql.Replace("^DateiName", SQLAusString(dds.m_DateiName));
			loeschensql = loeschensql.Replace("^ErstelltAm", AccessSQLAusDateTime(DateTimeAusString(dds.m_ErstelltAm)));
			loeschensql = loeschensql.Replace("^ErfasstAm", AccessSQLAusDateTime(DateTimeAusString(dds.m_ErfasstAm)));
			loeschensql = loeschensql.Replace("^ErfasstVon", SQLAusString(dds.m_ErfasstVon));
			loeschensql = loeschensql.Replace("^Bemerkung", SQLAusString(dds.m_Bemerkung));
			loeschensql = loeschensql.Replace("^DateiPfadOri", SQLAusString(dds.m_DateiPfadOri));
			loeschensql = loeschensql.Replace("^UDVVerweis", SQLAusString(dds.m_UDVVerweis));
			loeschensql = loeschensql.Replace("^UDVSchluesselFeld", SQLAusString(dds.m_UDVSchluesselFeld));
			loeschensql = loeschensql.Replace("^UDVSchluesselWert", SQLAusString(dds.m_UDVSchluesselWert));
			loeschensql = loeschensql.Replace("^ObjektBezeichner", SQLAusString(dds.m_ObjektBezeichner));
			loeschensql = loeschensql.Replace("^UDVTabId", SQLAusString(dds.m_UDVTabId));
			loeschensql = loeschensql.Replace("^UDVBezeichnerPfad", SQLAusString(dds.m_UDVBezeichnerPfad));
			loeschensql = loeschensql.Replace("^Aufnahmedatum", AccessSQLAusDateTime(DateTimeAusString(dds.m_Aufnahmedatum)));

			// Both lists grow together, so index k of m_DokuSQLs and index k of m_DokuLoeschenSQLs
			// belong to the same record.
			m_DokuSQLs.Add(insertsql);
			m_DokuLoeschenSQLs.Add(loeschensql);

			return true;
        }

		/// <summary>
		/// Adds one history INSERT to m_HistorisierungsSQLs. Each m_Hist* descriptor supplies a
		/// column name and its current m_DBSpaltenWert. The column order here must match the order
		/// in which values are appended below. When m_HistId is set, a new GUID string fills the ID
		/// column.
		/// </summary>
		bool SQLErzeugenHistorisierung()
		{
			string sql = string.Format("INSERT INTO \"{0}\".\"{1}\" (", m_HistorieBenutzer, m_HistorieTabelle);

			if (m_HistId != null)
			{
				sql += "\"" + m_HistId.m_DBSpaltenName + "\", ";
			}

			sql += "\"" + m_HistImport.m_DBSpaltenName + "\", ";
			sql += "\"" + m_HistDatei.m_DBSpaltenName + "\", ";
			sql += "\"" + m_HistBenutzer.m_DBSpaltenName + "\", ";
			sql += "\"" + m_HistTabelle.m_DBSpaltenName + "\", ";
			sql += "\"" + m_HistDatum.m_DBSpaltenName + "\", ";
			sql += "\"" + m_HistDurchgefuehrt.m_DBSpaltenName + "\", ";
			sql += "\"" + m_HistStatus.m_DBSpaltenName + "\", ";
			sql += "\"" + m_HistProtokoll.m_DBSpaltenName + "\")";
			
			sql += " VALUES(";

			if (m_HistId != null)
			{
				sql += SQLAusString(Guid.NewGuid().ToString()) + ", ";
			}

			//Werte anhängen
			sql += SpaltenwertZuSQL(m_HistImport, false);
			sql += SpaltenwertZuSQL(m_HistDatei, false);
			sql += SpaltenwertZuSQL(m_HistBenutzer, false);
			sql += SpaltenwertZuSQL(m_HistTabelle, false);
			sql += SpaltenwertZuSQL(m_HistDatum, false);
			sql += SpaltenwertZuSQL(m_HistDurchgefuehrt, false);
			// Trims in place, so the shared status field itself changes, not just the SQL.
			m_HistStatus.m_DBSpaltenWert = m_HistStatus.m_DBSpaltenWert.Trim();
			sql += SpaltenwertZuSQL(m_HistStatus, false);
			// The protocol text built by GibVorhandeneDSaus ends each entry with "\r\n"; trimming
			// removes the final line break before it is stored.
			m_HistProtokoll.m_DBSpaltenWert = m_HistProtokoll.m_DBSpaltenWert.Trim();
			// The protocol must stay last, because only the call with true closes the VALUES list.
			sql += SpaltenwertZuSQL(m_HistProtokoll , true);

			m_HistorisierungsSQLs.Add(sql);
			return true;
		}

		/// <summary>
		/// Formats one column's m_DBSpaltenWert by its m_DBSpaltenTyp and appends ", ", or ")" when
		/// LetzteSpalte is true. Over-long strings are cut here without any log or warning. For
		/// example, length 5 and "Fehler" give "Fehle". A type matching no branch yields only the
		/// separator.
		/// </summary>
		string SpaltenwertZuSQL(ImportSpalte Spalte, bool LetzteSpalte)
		{
			string sql = "";

			if (Spalte.m_DBSpaltenTyp == ImportSpaltenTyp.String)
			{
				string wert = "";
				if (!string.IsNullOrEmpty(Spalte.m_DBSpaltenWert))
				{
					wert = SQLStringAusString(Spalte.m_DBSpaltenWert.Length > Spalte.m_DBSpaltenLaenge ? Spalte.m_DBSpaltenWert.Substring(0, Spalte.m_DBSpaltenLaenge) : Spalte.m_DBSpaltenWert);
				}
				else
				{
					wert = SQLStringAusString(Spalte.m_DBSpaltenWert);
				}
				sql = SQLAusString(wert);
			}
			else if (Spalte.m_DBSpaltenTyp == ImportSpaltenTyp.Number)
			{
				double wert = DoubleAusString(Spalte.m_DBSpaltenWert);
				sql = SQLAusDouble(wert);
			}
			else if (Spalte.m_DBSpaltenTyp == ImportSpaltenTyp.Date)
			{
				DateTime wert = DateTimeAusString(Spalte.m_DBSpaltenWert);
				sql = OracleSQLAusDate(wert);
			}
			else if (Spalte.m_DBSpaltenTyp == ImportSpaltenTyp.Datetime)
			{
				DateTime wert = DateTimeAusString(Spalte.m_DBSpaltenWert);
				sql = OracleSQLAusDateTime(wert);
			}

			if (!LetzteSpalte)
			{
				sql += ", ";
			}
			else
			{
				sql += ")";
			}

			return sql;
		}

		/// <summary>
		/// Reports each already-existing record in m_BezeichnungenAusgeben to the log and the
		/// warning output. When history is on, it also appends one line per record to
		/// m_HistProtokoll, which later goes into the history row. Null gives false; an empty list
		/// gives true.
		/// </summary>
		bool GibVorhandeneDSaus()
        {
			if (m_BezeichnungenAusgeben == null)
			{
				return false;
			}
			if (m_BezeichnungenAusgeben.Count < 1)
			{
				return true;
			}

			foreach (VorhandenerDS vds in m_BezeichnungenAusgeben)
			{
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.HINWEIS, "        \t   Folgender Datensatz ist schon vorhanden: " + vds.m_Bezeichnung);
				FehlerUndWarnmeldungAusgeben(String.Format("Excel-Datei {0}, Excel-Zeile {1}: Folgender Datensatz ist schon vorhanden: {2}", m_AktuelleExcelDatei, vds.m_ExcelZeile, vds.m_Bezeichnung));
				if (m_fgHistorisierung) m_HistProtokoll.m_DBSpaltenWert += String.Format("Excel-Zeile {0}: Folgender Datensatz ist schon vorhanden: {1}.\r\n", vds.m_ExcelZeile, vds.m_Bezeichnung);
			}

			return true;
        }

		/// <summary>
		/// Queues a DELETE for target rows whose m_BezeichnungSpalte value is not in
		/// m_BezeichnungenNichtLoeschen. First it runs a COUNT(*) with the same NOT IN list to fill
		/// m_AnzDeletes. With an empty keep-list or no queued UPDATE it returns false and queues
		/// nothing.
		/// </summary>
		bool DeleteSQLErzeugen()
		{
			if (m_SQLs == null)
			{
				return false;
			}
			if (m_ZielBenutzer == null)
			{
				return false;
			}
			if (m_ZielTabelle == null)
			{
				return false;
			}
			if (m_BezeichnungenNichtLoeschen == null)
			{
				return false;
			}
			if (m_BezeichnungenNichtLoeschen.Count == 0)
			{
				return false;
			}
			if (m_AnzUpdates < 1)
			{
				return false;
			}

			// The key column is qualified as schema.table.column in both the count and the delete.
			string querysql = string.Format("SELECT COUNT(*) AS ANZAHL FROM \"{0}\".\"{1}\" WHERE \"{0}\".\"{1}\".\"{2}\" NOT IN (", m_ZielBenutzer, m_ZielTabelle, m_BezeichnungSpalte);

			// Each kept value is formatted by m_BezeichnungTyp and followed by ", ", except the
			// last, which closes with ")". Two entries give "NOT IN (a, b)".
			for (int i = 0; i < m_BezeichnungenNichtLoeschen.Count; i++)
			{
				if (i < m_BezeichnungenNichtLoeschen.Count - 1)
				{
					if (m_BezeichnungTyp == ImportSpaltenTyp.String)
					{
						querysql += SQLAusString(m_BezeichnungenNichtLoeschen[i]) + ", ";
					}
					else if (m_BezeichnungTyp == ImportSpaltenTyp.Number)
					{
						double wert = DoubleAusString(m_BezeichnungenNichtLoeschen[i]);

						querysql += SQLAusDouble(wert) + ", ";
					}
					else if (m_BezeichnungTyp == ImportSpaltenTyp.Date)
					{
						DateTime wert = DateTimeAusString(m_BezeichnungenNichtLoeschen[i]);

						querysql += OracleSQLAusDate(wert) + ", ";
					}
					else if (m_BezeichnungTyp == ImportSpaltenTyp.Datetime)
					{
						DateTime wert = DateTimeAusString(m_BezeichnungenNichtLoeschen[i]);

						querysql += OracleSQLAusDateTime(wert) + ", ";
					}
				}
				else
				{
					if (m_BezeichnungTyp == ImportSpaltenTyp.String)
					{
						querysql += SQLAusString(m_BezeichnungenNichtLoeschen[i]) + ")";
					}
					else if (m_BezeichnungTyp == ImportSpaltenTyp.Number)
					{
						double wert = DoubleAusString(m_BezeichnungenNichtLoeschen[i]);

						querysql += SQLAusDouble(wert) + ")";
					}
					else if (m_BezeichnungTyp == ImportSpaltenTyp.Date)
					{
						DateTime wert = DateTimeAusString(m_BezeichnungenNichtLoeschen[i]);

						querysql += OracleSQLAusDate(wert) + ")";
					}
					else if (m_BezeichnungTyp == ImportSpaltenTyp.Datetime)
					{
						DateTime wert = DateTimeAusString(m_BezeichnungenNichtLoeschen[i]);

						querysql += OracleSQLAusDateTime(wert) + ")";
					}
				}
			}

			// A failed count does not stop the method: m_AnzDeletes becomes -1 and the DELETE is
			// still queued.
			if (!m_ZielDB.SQLAbfrage(querysql))
			{
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, "      \t   Anzahl zu loeschender Datensaetze ermitteln fehlgeschlagen! SQL:\r\n\r\n" + querysql + "\r\n");
				FehlerUndWarnmeldungAusgeben(string.Format("Excel-Datei: {0}. Anzahl zu loeschender Datensaetze ermitteln fehlgeschlagen!", m_AktuelleExcelDatei));
				m_AnzDeletes = -1;
			}
			else
			{
				// If no row comes back, m_AnzDeletes keeps whatever value it had before.
				if (m_ZielDB.Reader.HasRows)
				{
					m_ZielDB.Reader.Read();
					m_AnzDeletes = IntAusString( m_ZielDB.Reader["ANZAHL"].ToString());
					// An int.MinValue result from IntAusString is mapped to -1, the same marker
					// used for a failed query.
					if (m_AnzDeletes == int.MinValue)
                    {
						m_AnzDeletes = -1;
                    }
					if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFORMATION, "        \t   Anzahl zu loeschender Datensaetze: " + m_AnzDeletes);
				}
			}

			// Built with the same loop as the count, so both statements cover the same rows, and
			// any change must be made to both. It is added after the row statements already in
			// m_SQLs, so it runs last.
			string sql = string.Format("DELETE FROM \"{0}\".\"{1}\" WHERE \"{0}\".\"{1}\".\"{2}\" NOT IN (", m_ZielBenutzer, m_ZielTabelle, m_BezeichnungSpalte);

			for (int i = 0; i < m_BezeichnungenNichtLoeschen.Count; i++)
			{
				if (i < m_BezeichnungenNichtLoeschen.Count - 1)
				{
					if (m_BezeichnungTyp == ImportSpaltenTyp.String)
					{
						sql += SQLAusString(m_BezeichnungenNichtLoeschen[i]) + ", ";
					}
					else if (m_BezeichnungTyp == ImportSpaltenTyp.Number)
					{
						double wert = DoubleAusString(m_BezeichnungenNichtLoeschen[i]);

						sql += SQLAusDouble(wert) + ", ";
					}
					else if (m_BezeichnungTyp == ImportSpaltenTyp.Date)
					{
						DateTime wert = DateTimeAusString(m_BezeichnungenNichtLoeschen[i]);

						sql += OracleSQLAusDate(wert) + ", ";
					}
					else if (m_BezeichnungTyp == ImportSpaltenTyp.Datetime)
					{
						DateTime wert = DateTimeAusString(m_BezeichnungenNichtLoeschen[i]);

						sql += OracleSQLAusDateTime(wert) + ", ";
					}
				}
				else
				{
					if (m_BezeichnungTyp == ImportSpaltenTyp.String)
					{
						sql += SQLAusString(m_BezeichnungenNichtLoeschen[i]) + ")";
					}
					else if (m_BezeichnungTyp == ImportSpaltenTyp.Number)
					{
						double wert = DoubleAusString(m_BezeichnungenNichtLoeschen[i]);

						sql += SQLAusDouble(wert) + ")";
					}
					else if (m_BezeichnungTyp == ImportSpaltenTyp.Date)
					{
						DateTime wert = DateTimeAusString(m_BezeichnungenNichtLoeschen[i]);

						sql += OracleSQLAusDate(wert) + ")";
					}
					else if (m_BezeichnungTyp == ImportSpaltenTyp.Datetime)
					{
						DateTime wert = DateTimeAusString(m_BezeichnungenNichtLoeschen[i]);

						sql += OracleSQLAusDateTime(wert) + ")";
					}
				}
			}

			m_SQLs.Add(sql);
			return true;
		}

		/// <summary>
		/// Empties the given table with an unconditional DELETE that runs at once through SQLAktion
		/// instead of being queued. Returns false if it fails.
		/// </summary>
		bool ZielDBDatenLoeschen(string Benutzer, string Tabelle)
		{
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFORMATION, "  ------\t------------------------------------");
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFORMATION, "  START:\t-- DATEN AUS ZIELTABELLE LOESCHEN --");

			string sql = string.Format("DELETE FROM \"{0}\".\"{1}\"", Benutzer, Tabelle);

			if (!m_ZielDB.SQLAktion(sql))
			{
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, "      \t   Loeschen fehlgeschlagen! SQL:\r\n\r\n" + sql + "\r\n");
				FehlerUndWarnmeldungAusgeben(string.Format("Excel-Datei: {0}. Loeschen fehlgeschlagen!", m_AktuelleExcelDatei));
				return false;
			}

			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFORMATION, "  ENDE: \t-- DATEN AUS ZIELTABELLE LOESCHEN --");
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFORMATION, "  ------\t------------------------------------");

			return true;
		}

		/// <summary>
		/// Runs every statement in m_SQLs in list order and stops at the first failure with false.
		/// Statements that ran before the failure are not undone here. A null list returns false
		/// without logging.
		/// </summary>
		bool ZielDBDatenSchreiben()
		{
			if (m_SQLs != null)
			{
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFORMATION, "  ------\t------------------------------------");
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFORMATION, "  START:\t-- DATEN IN ZIELTABELLE SCHREIBEN --");

				foreach (string sql in m_SQLs)
				{
					if (!m_ZielDB.SQLAktion(sql))
					{
						if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, "      \t   Daten konnten nicht geschrieben werden! SQL:\r\n\r\n" + sql + "\r\n");
						FehlerUndWarnmeldungAusgeben(string.Format("Excel-Datei: {0}. Daten konnten nicht geschrieben werden!", m_AktuelleExcelDatei));
						return false;
					}
				}

				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFORMATION, "  ENDE: \t-- DATEN IN ZIELTABELLE SCHREIBEN --");
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFORMATION, "  ------\t------------------------------------");

				return true;
			}
			return false;
		}

		/// <summary>
		/// Runs the queued history INSERTs with the same stop-at-first-failure rule. The error
		/// message here does not name the Excel file.
		/// </summary>
		bool HistorisierungDatenSchreiben()
		{
			if (m_HistorisierungsSQLs != null)
			{
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFORMATION, "  ------\t---------------------------------------");
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFORMATION, "  START:\t-- DATEN IN HISTORISIERUNG SCHREIBEN --");

				foreach (string sql in m_HistorisierungsSQLs)
				{
					if (!m_ZielDB.SQLAktion(sql))
					{
						if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.FEHLER, "      \t   Historisierungsdaten konnten nicht geschrieben werden! SQL:\r\n\r\n" + sql + "\r\n");
						FehlerUndWarnmeldungAusgeben(string.Format("Historisierungsdaten konnten nicht geschrieben werden!"));
						return false;
					}
				}

				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFORMATION, "  ENDE: \t-- DATEN IN HISTORISIERUNG SCHREIBEN --");
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.INFORMATION, "  ------\t---------------------------------------");

				return true;
			}
			return false;
		}


	}
}
