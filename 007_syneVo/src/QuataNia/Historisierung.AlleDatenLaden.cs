/*
 * Loads the change history of the current table from the history and archive tables into m_Daten,
 * newest first, and prepares each entry for display. It first works out the hierarchy fields and,
 * if there are any, loads the hierarchy definitions. If a parent id is set, it limits the records
 * to those the table's own SQL returns for that parent. One UNION query gathers deletions,
 * archivings, restorations, insertions, field updates and the insert or initial values of fields
 * that were later updated. Each row is then classified by action: hierarchy fields get their chain
 * of level values looked up, plain fields with a reference SQL get their display value resolved,
 * and each chain is joined with a separator that occurs in none of its values or aliases.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using syneVo;
using SYVELIO;
using static syneVo.FormHaupt;

namespace QuataNia {
	public partial class Historisierung {
	
		/// <summary>
		/// Historisierung: Holt alle Historisierungsdaten der aktuellen Tabelle.
		/// </summary>
		private bool HoleAlleDaten() {
			// Logging is optional throughout: every log call first checks m_Log for null.
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("  ------\t-------------------"));
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("  START:\t- HOLE ALLE DATEN -"));
			// The existing list is reused if present, so a holder of m_Daten sees it emptied
			// rather than replaced; it stays empty whenever the method returns before the final
			// copy at the end.
			if (m_Daten != null) m_Daten.Clear();
			else m_Daten = new List<DatensatzHist>();
			List<string> sHierarchieZiel = new List<string>(); // Hierarchie, die auf dem Wert im jeweiligen Feld basiert. Das heisst, dass das jeweilige Feld auf das nächst höher hierarchische Feld verweist
			List<string> sHierarchieAusw = new List<string>();
			List<string> sAusschluss = new List<string>();
			// ErmittleHierarchieFelder fills the three lists through ref: reference hierarchy
			// target fields, selection hierarchy fields, and field names to exclude from the
			// field-level parts of the query.
			if (!ErmittleHierarchieFelder(ref sHierarchieZiel, ref sHierarchieAusw, ref sAusschluss)) {
				SYVELIO.MeldungsFenster.Zeigen(string.Format("Hierarchie prüfen fehlgeschlagen!"));
				return false;
			}
			// Hierarchy definitions are only loaded when at least one list is non-empty;
			// m_Hierarchien is read later only for rows whose field is in one of the first two
			// lists.
			if (sHierarchieZiel.Count > 0 || sHierarchieAusw.Count > 0 || sAusschluss.Count > 0) {
				if (!HoleAlleHierarchien()) {
					SYVELIO.MeldungsFenster.Zeigen(string.Format("Hierarchie holen fehlgeschlagen!"));
					return false;
				}
			} else {
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Keine Hierarchien vorhanden."));
			}
			// '1 = 1' keeps the query valid when nothing is excluded, because the {4} placeholder
			// is always followed by AND.
			string sAusschlFelder = "1 = 1";
			if (sAusschluss.Count > 0) {
				string sValues = "";
				foreach (string sAusschl in sAusschluss) {
					if (string.IsNullOrWhiteSpace(sValues)) {
						// Single quotes are doubled so each name becomes a SQL string literal; for
						// example, names a and b give FELD NOT IN ('a','b').
						sValues = "'" + sAusschl.Replace("'", "''") + "'";
					} else {
						sValues += ",'" + sAusschl.Replace("'", "''") + "'";
					}
				}
				sAusschlFelder = string.Format("FELD NOT IN ({0})", sValues);
			}
			// GibSQLFeldwert rewrites the value in place into the form that is inserted directly
			// after '=' in the queries, using the history DBMS; a false result aborts the load.
			string sDQ = m_FormHaupt.m_TabellenInfo.DatenQuelle;
			if (!m_FormHaupt.GibSQLFeldwert(ref sDQ, m_DBMSHist, "String")) return false;
			string sTab = m_FormHaupt.m_TabellenInfo.Tabelle;
			if (!m_FormHaupt.GibSQLFeldwert(ref sTab, m_DBMSHist, "String")) return false;
			string sBezFeld = m_FormHaupt.m_TabellenInfo.BezeichnerFeld;
			if (!m_FormHaupt.GibSQLFeldwert(ref sBezFeld, m_DBMSHist, "String")) return false;
			string sIdKlauselHist = "";
			// With a parent id set, the history is limited to the record keys that the table's own
			// SQL returns for that parent.
			if (!string.IsNullOrWhiteSpace(m_FormHaupt.m_TabellenInfo.MutterId)) {
				// Dekodieren der Mutter-Id, da es sich um eine komplexes Konstrukt handelt.
				// Hier wird die konkrete Klausel in der SQL-Abfrage eingetragen.
				string sMutterIdFeld = "";
				string sMutterIdWert = "";
				List<string> sMutterIds = new List<string>();
				// MutterIdFeld hierfür holen
				sMutterIdFeld = m_FormHaupt.m_TabellenInfo.MutterIdFeld;
				// These two converted values are only written to the debug log.
				if (!m_FormHaupt.GibSQLFeldwert(ref sMutterIdFeld, m_DBMSHist, "String")) return false;
				// MutterIdWert hierfür holen
				sMutterIdWert = m_FormHaupt.m_TabellenInfo.MutterIdWert;
				if (!m_FormHaupt.GibSQLFeldwert(ref sMutterIdWert, m_DBMSHist, "String")) return false;
				if (m_fgDebug) {
					if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  MutterIdFeld: {0}", sMutterIdFeld));
					if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  MutterIdWert: {0}", sMutterIdWert));
				}
				// SQL erzeugen
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  MutterId ersetzen"));
				string sSQL = m_FormHaupt.m_TabellenInfo.SQL;
				string sMutterIdKlausel = m_FormHaupt.m_TabellenInfo.SQL_MutterIdKlausel;
				// The raw MutterIdWert is substituted into the clause, not the converted value
				// from above.
				string sMutterId = m_FormHaupt.m_TabellenInfo.MutterIdWert.AlsTextFuerSql();
				if (!string.IsNullOrWhiteSpace(sMutterId)) {
					// For text types the regex also takes in quotes around the placeholder, so
					// both ^MutterId and '^MutterId' become one single-quoted value.
					if (System.Text.RegularExpressions.Regex.IsMatch(m_FormHaupt.m_TabellenInfo.MutterIdFeld_Typ, "String|Object", System.Text.RegularExpressions.RegexOptions.IgnoreCase)) { // Texte
						sMutterIdKlausel = System.Text.RegularExpressions.Regex.Replace(sMutterIdKlausel, "'?\\^MutterId'?", "'" + sMutterId + "'");
					} else if (m_FormHaupt.m_TabellenInfo.MutterIdFeld_Typ == "Guid") { // UID
						// Guid values are formatted by Allgemein.SQLGuidListe; any other type is
						// inserted unquoted as a number.
						sMutterIdKlausel = sMutterIdKlausel.Replace("^MutterId", Allgemein.SQLGuidListe(sMutterId));
					} else {
						sMutterIdKlausel = sMutterIdKlausel.Replace("^MutterId", sMutterId); // Zahlen
					}
				} else {
					// Without a parent value, the placeholder, quoted or not, becomes NULL.
					sMutterIdKlausel = System.Text.RegularExpressions.Regex.Replace(sMutterIdKlausel, "'?\\^MutterId'?", "NULL");
				}
				// Wraps the table SQL as a subquery and keeps only distinct key values; for key
				// field ID this gives SELECT DISTINCT ID FROM (table SQL with the clause filled
				// in).
				sSQL = string.Format("SELECT DISTINCT {0} FROM (", m_FormHaupt.m_TabellenInfo.SchluesselFeld) + sSQL.Replace("^MutterIdKlausel", sMutterIdKlausel) + ")";
				// This query runs on the main database connection of FormHaupt, not on the history
				// connection.
				if (!m_FormHaupt.m_DB.SQLAbfrage(sSQL)) {
					if ((m_FormHaupt.m_DB.Reader != null) && (!m_FormHaupt.m_DB.Reader.IsClosed)) m_FormHaupt.m_DB.Reader.Close();
					return false;
				}
				if (m_FormHaupt.m_DB.Reader.HasRows) {
					while (m_FormHaupt.m_DB.Reader.Read()) {
						// Only the first column, the key field, is read, as trimmed text.
						sMutterIds.Add(m_FormHaupt.m_DB.Reader[0].ToString().Trim());
					}
				}
				if ((m_FormHaupt.m_DB.Reader != null) && (!m_FormHaupt.m_DB.Reader.IsClosed)) m_FormHaupt.m_DB.Reader.Close();
				if (sMutterIds.Count > 0) {
					foreach (string sMid in sMutterIds) {
						if (string.IsNullOrWhiteSpace(sIdKlauselHist)) {
							sIdKlauselHist = "'" + sMid.Replace("'", "''") + "'";
						} else {
							sIdKlauselHist += ",'" + sMid.Replace("'", "''") + "'";
						}
					}
					// Builds, for example, AND ID_DATENSATZ IN ('7','9') for keys 7 and 9; this
					// text fills {5} in every part of the history query.
					sIdKlauselHist = "AND ID_DATENSATZ IN (" + sIdKlauselHist +
									 ")";
				} else {
					// No matching parent records is not treated as an error: the user is told,
					// m_Daten stays empty and true is returned.
					SYVELIO.MeldungsFenster.Zeigen(string.Format("Keine Daten vorhanden!"));
					return true;
				}
			}
			// {0} is the archive table and {1} the history table, {2} and {3} are the data source
			// and table literals, {4} is the field exclusion and {5} the optional key filter.
			// Row-level events come with NULL field data; insertions are recognised by their
			// ID_GUID row and take the earliest date and time of their transaction. Field rows are
			// updates plus the insert or initial values of fields that were later updated for the
			// same record, which gives each change history its starting value. UNION removes
			// duplicates across parts, and rows are sorted by date, then time.
			string sSQLHist = string.Format(@"
SELECT DISTINCT
  ID_UDV_TABELLE,
  ID_DATENSATZ,
  BEZEICHNER_DATENSATZ,
  NULL AS FELD,
  NULL AS FELD_ALIAS,
  NULL AS WERT,
  AKTION,
  ART,
  DATUM,
  UHRZEIT,
  BENUTZER,
  ID_TRANSAKTION
FROM
  {0}
WHERE
  DATENQUELLE = {2}
  AND TABELLE = {3}
  AND AKTION = 'Löschung'
  {5}

UNION

SELECT DISTINCT
  ID_UDV_TABELLE,
  ID_DATENSATZ,
  BEZEICHNER_DATENSATZ,
  NULL AS FELD,
  NULL AS FELD_ALIAS,
  NULL AS WERT,
  AKTION,
  ART,
  DATUM,
  UHRZEIT,
  BENUTZER,
  ID_TRANSAKTION
FROM
  {0}
WHERE
  DATENQUELLE = {2}
  AND TABELLE = {3}
  AND AKTION = 'Löschung (Archiv)'
  {5}

UNION

SELECT DISTINCT
  ID_UDV_TABELLE,
  ID_DATENSATZ,
  BEZEICHNER_DATENSATZ,
  NULL AS FELD,
  NULL AS FELD_ALIAS,
  NULL AS WERT,
  AKTION,
  ART,
  DATUM,
  UHRZEIT,
  BENUTZER,
  ID_TRANSAKTION
FROM
  {1}
WHERE
  DATENQUELLE = {2}
  AND TABELLE = {3}
  AND AKTION = 'Löschung (Archiv)'
  {5}

UNION

SELECT DISTINCT
  ID_UDV_TABELLE,
  ID_DATENSATZ,
  BEZEICHNER_DATENSATZ,
  NULL AS FELD,
  NULL AS FELD_ALIAS,
  NULL AS WERT,
  AKTION,
  ART,
  DATUM,
  UHRZEIT,
  BENUTZER,
  ID_TRANSAKTION
FROM
  {0}
WHERE
  DATENQUELLE = {2}
  AND TABELLE = {3}
  AND AKTION = 'Wiederherstellung'
  {5}

UNION

SELECT DISTINCT
  ID_UDV_TABELLE,
  ID_DATENSATZ,
  BEZEICHNER_DATENSATZ,
  NULL AS FELD,
  NULL AS FELD_ALIAS,
  NULL AS WERT,
  AKTION,
  ART,
  DATUM,
  UHRZEIT,
  BENUTZER,
  ID_TRANSAKTION
FROM
  {1}
WHERE
  DATENQUELLE = {2}
  AND TABELLE = {3}
  AND AKTION = 'Wiederherstellung'
  {5}

UNION

SELECT DISTINCT
  h1.ID_UDV_TABELLE,
  h1.ID_DATENSATZ,
  h1.BEZEICHNER_DATENSATZ,
  NULL AS FELD,
  NULL AS FELD_ALIAS,
  NULL AS WERT,
  h1.AKTION,
  h1.ART,
  (SELECT MIN(h2.DATUM) FROM {1} h2 WHERE h2.ID_TRANSAKTION = h1.ID_TRANSAKTION) AS DATUM,
  (SELECT MIN(h2.UHRZEIT) FROM {1} h2 WHERE h2.ID_TRANSAKTION = h1.ID_TRANSAKTION) AS UHRZEIT,
  h1.BENUTZER,
  h1.ID_TRANSAKTION
FROM
  {1} h1
WHERE
  h1.DATENQUELLE = {2}
  AND h1.TABELLE = {3}
  AND h1.FELD = 'ID_GUID'
  AND h1.AKTION = 'Einfügen'
  {5}

UNION

SELECT DISTINCT
  h1.ID_UDV_TABELLE,
  h1.ID_DATENSATZ,
  h1.BEZEICHNER_DATENSATZ,
  NULL AS FELD,
  NULL AS FELD_ALIAS,
  NULL AS WERT,
  h1.AKTION,
  h1.ART,
  (SELECT MIN(h2.DATUM) FROM {0} h2 WHERE h2.ID_TRANSAKTION = h1.ID_TRANSAKTION) AS DATUM,
  (SELECT MIN(h2.UHRZEIT) FROM {0} h2 WHERE h2.ID_TRANSAKTION = h1.ID_TRANSAKTION) AS UHRZEIT,
  h1.BENUTZER,
  h1.ID_TRANSAKTION
FROM
  {0} h1
WHERE
  h1.DATENQUELLE = {2}
  AND h1.TABELLE = {3}
  AND h1.FELD = 'ID_GUID'
  AND h1.AKTION = 'Einfügen'
  {5}

UNION

SELECT DISTINCT
  ID_UDV_TABELLE,
  ID_DATENSATZ,
  BEZEICHNER_DATENSATZ,
  FELD,
  FELD_ALIAS,
  WERT,
  AKTION,
  ART,
  DATUM,
  UHRZEIT,
  BENUTZER,
  ID_TRANSAKTION
FROM
  {1}
WHERE
  {4}
  AND DATENQUELLE = {2}
  AND TABELLE = {3}
  AND AKTION = 'Aktualisierung'
  {5}

UNION

SELECT DISTINCT
  h1.ID_UDV_TABELLE,
  h1.ID_DATENSATZ,
  h1.BEZEICHNER_DATENSATZ,
  h1.FELD,
  h1.FELD_ALIAS,
  h1.WERT,
  h1.AKTION,
  h1.ART,
  h1.DATUM,
  h1.UHRZEIT,
  h1.BENUTZER,
  h1.ID_TRANSAKTION
FROM
  {1} h1
WHERE
  {4}
  AND h1.DATENQUELLE = {2}
  AND h1.TABELLE = {3}
  AND h1.AKTION = 'Einfügen'
  AND h1.FELD IN
  (
  SELECT DISTINCT FELD FROM {1} WHERE DATENQUELLE = {2} AND TABELLE = {3} AND AKTION = 'Aktualisierung'
  )
  AND h1.ID_DATENSATZ IN
  (
  SELECT
    h2.ID_DATENSATZ
  FROM
    {1} h2
  WHERE
    h2.DATENQUELLE = {2}
    AND h2.TABELLE = {3}
    AND h2.FELD = h1.FELD
    AND h2.AKTION = 'Aktualisierung'
  )
  {5}

UNION

SELECT DISTINCT
  h1.ID_UDV_TABELLE,
  h1.ID_DATENSATZ,
  h1.BEZEICHNER_DATENSATZ,
  h1.FELD,
  h1.FELD_ALIAS,
  h1.WERT,
  h1.AKTION,
  h1.ART,
  h1.DATUM,
  h1.UHRZEIT,
  h1.BENUTZER,
  h1.ID_TRANSAKTION
FROM
  {1} h1
WHERE
  {4}
  AND h1.DATENQUELLE = {2}
  AND h1.TABELLE = {3}
  AND h1.AKTION = 'Initialisierung'
  AND h1.FELD IN
  (
  SELECT DISTINCT FELD FROM {1} WHERE DATENQUELLE = {2} AND TABELLE = {3} AND AKTION = 'Aktualisierung'
  )
  AND h1.ID_DATENSATZ IN
  (
  SELECT
    h2.ID_DATENSATZ
  FROM
    {1} h2
  WHERE
    h2.DATENQUELLE = {2}
    AND h2.TABELLE = {3}
    AND h2.FELD = h1.FELD
    AND h2.AKTION = 'Aktualisierung'
  )
  {5}

ORDER BY
  DATUM,
  UHRZEIT",
				m_FormHaupt.m_TabellenInfo.Tabelle_Archivierung, m_FormHaupt.m_TabellenInfo.Tabelle_Historisierung, sDQ, sTab, sAusschlFelder, sIdKlauselHist);
			// Backtick-quoted identifiers become double quotes for Oracle, Postgres and SQLite;
			// other systems keep the backticks.
			if (m_DBMSHist == DBMS.Oracle)
				sSQLHist = sSQLHist.Replace("`", "\"");
			else if (m_DBMSHist == DBMS.Postgres || m_DBMSHist == DBMS.SQLite)
				sSQLHist = sSQLHist.Replace("`", "\"");
			if (m_fgDebug) if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  SQL:\r\n\r\n{0}\r\n", sSQLHist));
			// The history query runs on the separate history connection m_DBHist.
			if (!m_DBHist.SQLAbfrage(sSQLHist)) {
				if ((m_DBHist.Reader != null) && (!m_DBHist.Reader.IsClosed)) m_DBHist.Reader.Close();
				return false;
			}
			List<DatensatzHist> sFilter1 = new List<DatensatzHist>();
			if (m_DBHist.Reader.HasRows) {
				while (m_DBHist.Reader.Read()) {
					// Each row becomes one DatensatzHist. m_Schluessel keeps the stored value,
					// while m_Wert starts equal to it and may later be replaced by a reference or
					// hierarchy display text.
					DatensatzHist sPruefung = new DatensatzHist();
					sPruefung.m_Datenquelle = m_FormHaupt.m_TabellenInfo.DatenQuelle;
					sPruefung.m_Tabelle = m_FormHaupt.m_TabellenInfo.Tabelle;
					sPruefung.m_UDVTabId = m_DBHist.Reader["ID_UDV_TABELLE"].ToString().Trim();
					sPruefung.m_DatensatzId = m_DBHist.Reader["ID_DATENSATZ"].ToString().Trim();
					sPruefung.m_DatensatzBezeichner = m_DBHist.Reader["BEZEICHNER_DATENSATZ"].ToString().Trim();
					// NULL columns read as empty strings, so row-level events end up with an empty
					// m_Feld.
					sPruefung.m_Feld = m_DBHist.Reader["FELD"].ToString().Trim();
					sPruefung.m_FeldAlias = m_DBHist.Reader["FELD_ALIAS"].ToString().Trim();
					sPruefung.m_Schluessel = m_DBHist.Reader["WERT"].ToString().Trim();
					sPruefung.m_Wert = sPruefung.m_Schluessel;
					sPruefung.m_Aktion = m_DBHist.Reader["AKTION"].ToString().Trim();
					sPruefung.m_Art = m_DBHist.Reader["ART"].ToString().Trim();
					// The date is parsed with Convert.ToDateTime under the current culture and
					// stored as dd.MM.yyyy text, the form the follow-up queries pass to TO_DATE
					// with 'DD.MM.YYYY'.
					DateTime sDt = Convert.ToDateTime(m_DBHist.Reader["DATUM"].ToString().Trim());
					sPruefung.m_Datum = sDt.ToString("dd.MM.yyyy");
					sPruefung.m_Uhrzeit = m_DBHist.Reader["UHRZEIT"].ToString().Trim();
					sPruefung.m_Benutzer = m_DBHist.Reader["BENUTZER"].ToString().Trim();
					sPruefung.m_IdTransaktion = m_DBHist.Reader["ID_TRANSAKTION"].ToString().Trim();
					sPruefung.m_Bezeichner = sPruefung.m_DatensatzBezeichner;
					sFilter1.Add(sPruefung);
				}
			}
			if ((m_DBHist.Reader != null) && (!m_DBHist.Reader.IsClosed)) m_DBHist.Reader.Close();
			// SelektierteHierarchie ermitteln
			List<DatensatzHist> sFilter2 = new List<DatensatzHist>();
			// Classifies every row by action and field. Only hierarchy rows go into sFilter2, but
			// all rows stay in sFilter1 and are changed in place.
			foreach (DatensatzHist sDS in sFilter1) {
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  {0} {1} {2} {3}", sDS.m_Aktion, sDS.m_Feld, sDS.m_Wert, sDS.m_DatensatzBezeichner));
				// For row-level events m_Feld is empty; the lookup result is only used where it is
				// checked for null.
				FeldInfo sFeldInfo = m_FormHaupt.m_MapFeldInfo[sDS.m_Feld] as FeldInfo;
				// An insert without a field is the row-level insertion event from the ID_GUID part
				// of the query.
				if (sDS.m_Aktion == "Einfügen" && string.IsNullOrWhiteSpace(sDS.m_Feld)) {
					sDS.m_fgEingefuegterDatensatz = true;
				} else if ((sDS.m_Aktion == "Einfügen" || sDS.m_Aktion == "Aktualisierung" || sDS.m_Aktion == "Initialisierung") && !string.IsNullOrWhiteSpace(sDS.m_Feld)) {
					// Reference hierarchy: the stored value is a key, and each level of the
					// hierarchy is looked up with that level's own SQL.
					if (sHierarchieZiel.Contains(sDS.m_Feld)) {
						sDS.m_fgReferenzHierarchie = true;
						sFilter2.Add(sDS);
						// Referenzhierarchie bestimmen
						int sRefHierStart = -1;
						int sRefHierEnde = -1;
						// 1) Start- und Endposition der Referenz-Hierarchie bestimmen
						if (m_Hierarchien.Count > 0) {
							for (int i = 0; i < m_Hierarchien.Count; i++) {
								if (sRefHierStart < 0 && m_Hierarchien[i].m_ReferenzFeld == sDS.m_Feld) sRefHierStart = i;
								if (sRefHierStart > -1 && i > sRefHierStart && m_Hierarchien[i].m_Name != m_Hierarchien[i - 1].m_Name) {
									sRefHierEnde = i - 1;
									break;
								}
							}
							// Example: with names A,A,B,B,B and the match at index 2, no name
							// change follows, so the end is the last index, 4; a match at index 0
							// stops at index 2 and ends at 1.
							if (sRefHierStart > -1 && sRefHierEnde == -1)
								sRefHierEnde = m_Hierarchien.Count - 1;
						}
						// 2) Hierarchie-Werte bestimmen
						if (sRefHierStart > -1 && sRefHierEnde > -1 && sRefHierEnde >= sRefHierStart) {
							for (int j = sRefHierStart; j <= sRefHierEnde; j++) {
								string sRefWert = sDS.m_Schluessel;
								// An empty key for a non-text field is substituted as NULL so the
								// level SQL gets a value; single quotes are doubled in every case.
								if (string.IsNullOrWhiteSpace(sRefWert) && sFeldInfo != null && sFeldInfo.FeldTyp != "String")
									sRefWert = "NULL";
								string sAbfrage = m_Hierarchien[j].m_SQL.Replace("^Referenzwert", sRefWert.Replace("'", "''"));
								// Level queries run on m_DB, and any failing one aborts the whole
								// load.
								if (!m_DB.SQLAbfrage(sAbfrage)) {
									if ((m_DB.Reader != null) && (!m_DB.Reader.IsClosed)) m_DB.Reader.Close();
									if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("      \t  Fehler im Auswahl SQL! SQL:\r\n\r\n{0}\r\n", sAbfrage));
									return false;
								}
								if (m_DB.Reader.HasRows) {
									// Only the first column of the first row is used. A level
									// without rows adds no entry, so the chain can be shorter than
									// the range.
									if (m_DB.Reader.Read()) {
										FeldInfo dummy = m_FormHaupt.m_MapFeldInfo[m_Hierarchien[j].m_FeldName] as FeldInfo;
										HierarchieEintrag sHE = new HierarchieEintrag();
										sHE.m_FeldWert = m_DB.Reader[0].ToString().Trim();
										if (dummy != null)
											sHE.m_FeldAlias = dummy.FeldAlias;
										sDS.m_HierarchieEintraege.Add(sHE);
									}
								}
								// The reader is closed after each level, whether or not a row came
								// back.
								if ((m_DB.Reader != null) && (!m_DB.Reader.IsClosed)) m_DB.Reader.Close();
							}
						} else {
							if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hinweis, string.Format("        \t  Hierarchiewerte bestimmen fehlerhaft!"));
						}
					} else if (sHierarchieAusw.Contains(sDS.m_Feld)) {
						sDS.m_fgAuswahlHierarchie = true;
						sFilter2.Add(sDS);
						// Auswahlhierarchie bestimmen
						int sAusHierStart = -1;
						int sAusHierEnde = -1;
						// 1) Start- und Endposition der Auswahl-Hierarchie bestimmen
						if (m_Hierarchien.Count > 0) {
							// Unlike the reference search, the start moves to each entry whose
							// m_FeldName matches, until the end of its block is found.
							for (int i = 0; i < m_Hierarchien.Count; i++) {
								if (m_Hierarchien[i].m_FeldName == sDS.m_Feld) sAusHierStart = i;
								if (sAusHierStart > -1 && i > sAusHierStart && m_Hierarchien[i].m_Name != m_Hierarchien[i - 1].m_Name) {
									sAusHierEnde = i - 1;
									break;
								}
							}
							if (sAusHierStart > -1 && sAusHierEnde == -1)
								sAusHierEnde = m_Hierarchien.Count - 1;
						}
						// 2) Hierarchie-Werte bestimmen
						if (sAusHierStart > -1 && sAusHierEnde > -1 && sAusHierEnde >= sAusHierStart) {
							// Auswahlhierarchie Ausgangsfeld
							HierarchieEintrag sHE = new HierarchieEintrag();
							// The first chain entry is the record's own value, with its field name
							// and alias.
							sHE.m_FeldWert = sDS.m_Wert;
							sHE.m_FeldName = sDS.m_Feld;
							if (sFeldInfo != null)
								sHE.m_FeldAlias = sFeldInfo.FeldAlias;
							sDS.m_HierarchieEintraege.Add(sHE);
							// Auswahlhierarchie der Hierarchieebenen
							for (int i = (sAusHierStart + 1); i <= sAusHierEnde; i++) {
								// For each level after the start, the history is searched for the
								// same record's change to that level's field, made by the same
								// user with the same action at or after this entry's date and
								// time, oldest first.
								string sFeldName = m_Hierarchien[i].m_FeldName;
								if (!m_FormHaupt.GibSQLFeldwert(ref sFeldName, m_DBMSHist, "String")) return false;
								string sAktion = sDS.m_Aktion;
								if (!m_FormHaupt.GibSQLFeldwert(ref sAktion, m_DBMSHist, "String")) return false;
								string sBenutzer = sDS.m_Benutzer;
								if (!m_FormHaupt.GibSQLFeldwert(ref sBenutzer, m_DBMSHist, "String")) return false;
								string sDatum = sDS.m_Datum;
								if (!m_FormHaupt.GibSQLFeldwert(ref sDatum, m_DBMSHist, "String")) return false;
								string sUhrzeit = sDS.m_Uhrzeit;
								if (!m_FormHaupt.GibSQLFeldwert(ref sUhrzeit, m_DBMSHist, "String")) return false;
								string sDsId = sDS.m_DatensatzId;
								if (!m_FormHaupt.GibSQLFeldwert(ref sDsId, m_DBMSHist, "String")) return false;
								// 2.1) Aktualisierung des Wertes der selektierten Hierarchie im Historisierungsdatensatz ermitteln
								sSQLHist = string.Format(@"
SELECT
  `WERT`,
  `AKTION`,
  `ART`,
  `DATUM`,
  `UHRZEIT`,
  `BENUTZER`,
  `BEMERKUNGEN`
FROM
  {0}
WHERE
  `DATENQUELLE` = {1}
  AND `TABELLE` = {2}
  AND `ID_DATENSATZ` = {3}
  AND `FELD` = {4}
  AND `AKTION` = {5}
  AND `BENUTZER` = {6}
  AND (`DATUM` > TO_DATE({7}, 'DD.MM.YYYY')
    OR (`DATUM` = TO_DATE({7}, 'DD.MM.YYYY') AND `UHRZEIT` >= {8}))
ORDER BY
  `DATUM`,
  `UHRZEIT`",
									m_FormHaupt.m_TabellenInfo.Tabelle_Historisierung, sDQ, sTab, sDsId, sFeldName, sAktion, sBenutzer, sDatum, sUhrzeit);
								if (m_DBMSHist == DBMS.Oracle)
									sSQLHist = sSQLHist.Replace("`", "\"");
								else if (m_DBMSHist == DBMS.Postgres || m_DBMSHist == DBMS.SQLite)
									sSQLHist = sSQLHist.Replace("`", "\"");
								if (!m_DBHist.SQLAbfrage(sSQLHist)) {
									if ((m_DBHist.Reader != null) && (!m_DBHist.Reader.IsClosed)) m_DBHist.Reader.Close();
									return false;
								}
								if (!m_DBHist.Reader.HasRows) {
									// Feldnamen mit Grossbuchstaben erneut versuchen
									if ((m_DBHist.Reader != null) && (!m_DBHist.Reader.IsClosed)) m_DBHist.Reader.Close();
									// Only {4} differs in the retry: the already converted field
									// literal is upper-cased.
									sSQLHist = string.Format(@"
SELECT
  `WERT`,
  `AKTION`,
  `ART`,
  `DATUM`,
  `UHRZEIT`,
  `BENUTZER`,
  `BEMERKUNGEN`
FROM
  {0}
WHERE
  `DATENQUELLE` = {1}
  AND `TABELLE` = {2}
  AND `ID_DATENSATZ` = {3}
  AND `FELD` = {4}
  AND `AKTION` = {5}
  AND `BENUTZER` = {6}
  AND (`DATUM` > TO_DATE({7}, 'DD.MM.YYYY')
    OR (`DATUM` = TO_DATE({7}, 'DD.MM.YYYY') AND `UHRZEIT` >= {8}))
ORDER BY
  `DATUM`,
  `UHRZEIT`",
										m_FormHaupt.m_TabellenInfo.Tabelle_Historisierung, sDQ, sTab, sDsId, sFeldName.ToUpper(), sAktion, sBenutzer, sDatum, sUhrzeit);
									if (m_DBMSHist == DBMS.Oracle)
										sSQLHist = sSQLHist.Replace("`", "\"");
									else if (m_DBMSHist == DBMS.Postgres || m_DBMSHist == DBMS.SQLite)
										sSQLHist = sSQLHist.Replace("`", "\"");
									if (m_fgDebug) if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  SQL: {0}", sSQLHist));
									if (!m_DBHist.SQLAbfrage(sSQLHist)) {
										if ((m_DBHist.Reader != null) && (!m_DBHist.Reader.IsClosed)) m_DBHist.Reader.Close();
										return false;
									}
								}
								if (m_DBHist.Reader.HasRows) {
									// The first row, the earliest change at or after this entry's
									// time, supplies the level value; if both attempts find
									// nothing, the level is left out of the chain.
									if (m_DBHist.Reader.Read()) {
										HierarchieEintrag sHE2 = new HierarchieEintrag();
										sHE2.m_FeldWert = m_DBHist.Reader[0].ToString().Trim();
										sHE2.m_FeldName = m_Hierarchien[i].m_FeldName;
										FeldInfo dummy = m_FormHaupt.m_MapFeldInfo[m_Hierarchien[i].m_FeldName] as FeldInfo;
										if (dummy != null)
											sHE2.m_FeldAlias = dummy.FeldAlias;
										sDS.m_HierarchieEintraege.Add(sHE2);
									}
								}
								if ((m_DBHist.Reader != null) && (!m_DBHist.Reader.IsClosed)) m_DBHist.Reader.Close();
							}
						} else {
							if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Hinweis, string.Format("        \t  Hierarchiewerte bestimmen fehlerhaft!"));
						}
					} else {
						// Any other field row is a plain value change.
						sDS.m_fgWertAenderung = true;
						// Fields with a Referenz_SQL get m_Schluessel and m_Wert passed by ref to
						// HoleReferenzWert; its failure shows a message and aborts the load.
						if (sFeldInfo != null && !string.IsNullOrWhiteSpace(sFeldInfo.Referenz_SQL)) {
							// Wert aus Referenztabelle holen
							if (!HoleReferenzWert(sFeldInfo, ref sDS.m_Schluessel, ref sDS.m_Wert)) {
								SYVELIO.MeldungsFenster.Zeigen(string.Format("Referenzwert konnte nicht ermittelt werden!"));
								return false;
							}
							if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Schluessel: {0}", sDS.m_Schluessel));
							if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Wert: {0}", sDS.m_Wert));
						}
					}
				}
				else if (sDS.m_Aktion == "Löschung") {
					sDS.m_fgGeloeschterDatensatz = true;
				} else if (sDS.m_Aktion == "Löschung (Archiv)" || sDS.m_Aktion == "Wiederherstellung") {
					// Archiving deletions and restorations are both marked as archive data.
					sDS.m_fgArchivierteDaten = true;
				} else {
					// Any other action text stops the whole load with a message.
					SYVELIO.MeldungsFenster.Zeigen(string.Format("Unbekannte Aktion!"));
					return false;
				}
			}
			//
			// Alle hierachischen Werte und Aliase zusammenfassen und mit dem ersten Trenner nach ^ einzelnen Werte und Aliase trennen
			//
			if (sFilter2.Count > 0) {
				if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Angezeigte Werte / Aliase mit Trenner ermitteln"));
				// Werte
				for (int i = 0; i < m_AlleTrenner.Length; i++) {
					// Picks the first entry of m_AlleTrenner that occurs in no chain value or
					// alias of any hierarchy row.
					bool sExists = false;
					foreach (DatensatzHist sDS in sFilter2) {
						foreach (HierarchieEintrag sHE in sDS.m_HierarchieEintraege) {
							if (sHE.m_FeldWert.Contains(m_AlleTrenner[i])) {
								sExists = true;
								break;
							}
						}
						if (!sExists) {
							foreach (HierarchieEintrag sHE in sDS.m_HierarchieEintraege) {
								if (sHE.m_FeldAlias.Contains(m_AlleTrenner[i])) {
									sExists = true;
									break;
								}
							}
						}
						// As soon as one record contains the candidate, the remaining records are
						// skipped and the next candidate is tried.
						if (sExists) break;
					}
					if (!sExists) {
						m_Trenner = m_AlleTrenner[i].ToString();
						break;
					}
				}
				// If every candidate occurs somewhere and m_Trenner is still empty, the load fails
				// with a warning.
				if (string.IsNullOrWhiteSpace(m_Trenner)) {
					if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("      \t  Es konnte kein Trenner fuer die Hierarchie ermittelt werden!"));
					return false;
				}
				foreach (DatensatzHist sDS in sFilter2) {
					// Example: chain values Europa and Deutschland with separator / give m_Wert
					// 'Europa / Deutschland', and the aliases are joined the same way. A row
					// without chain entries keeps its original value and alias.
					if (sDS.m_HierarchieEintraege.Count > 0) sDS.m_Wert = sDS.m_HierarchieEintraege[0].m_FeldWert;
					if (sDS.m_HierarchieEintraege.Count > 1) {
						for (int j = 1; j < sDS.m_HierarchieEintraege.Count; j++) {
							sDS.m_Wert += " " + m_Trenner + " " + sDS.m_HierarchieEintraege[j].m_FeldWert;
						}
					}
					// Aliase
					if (sDS.m_HierarchieEintraege.Count > 0) sDS.m_FeldAlias = sDS.m_HierarchieEintraege[0].m_FeldAlias;
					if (sDS.m_HierarchieEintraege.Count > 1) {
						for (int j = 1; j < sDS.m_HierarchieEintraege.Count; j++) {
							sDS.m_FeldAlias += " " + m_Trenner + " " + sDS.m_HierarchieEintraege[j].m_FeldAlias;
						}
					}
				}
			}
			// sFilter1 is in ascending date and time order from the query, so copying it backwards
			// leaves m_Daten newest first. Hierarchy rows carry their joined texts here because
			// sFilter2 holds the same objects.
			for (int i = (sFilter1.Count - 1); i >= 0; i--) {
				m_Daten.Add(sFilter1[i]);
			}
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("   ENDE:\t- HOLE ALLE DATEN -"));
			if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("  ------\t-------------------"));
			return true;
		}
	}
}
