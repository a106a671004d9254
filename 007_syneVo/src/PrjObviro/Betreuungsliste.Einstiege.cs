/*
 * Adds the entry points of Betreuungsliste that the main form's commands call: an import that
 * turns the KOO_HKS text of T_GEBAEUDE into person rows and assignment rows, and actions that work
 * on the rows or cells selected in m_FormHaupt.m_DataGrid. The import runs two readers in a fixed
 * order. HoleKooHKSPersonen fills m_Personen, HoleKooHKS matches that list against each building,
 * and the resulting SQL text is queued in m_SQLs for SQLsSchreiben. The grid actions share one
 * pattern: require write mode, read ID_GUID values into m_Id or m_Ids (or take MutterIdWert for a
 * sub-structure), load data, then build m_FormBearbeiten and show it modally. Fields such as
 * m_fgNurBetreuer, m_fgUnterstruktur and m_AktuelleSpalte are set before the form is built and
 * stay on the instance afterwards.
 */
#region Package
using syneVo;
using SYVELIO;
using Oracle.ManagedDataAccess.Client;
using Oracle.ManagedDataAccess.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
#endregion Package

namespace PrjObviro
{
	public partial class Betreuungsliste
	{
		#region Import
		/// <summary>
		/// Returns false with a message when either reader fails; otherwise it queues every
		/// statement and returns true after SQLsSchreiben, whose outcome is not checked here.
		/// </summary>
		public bool ImportKooHKS()
		{
			if (!HoleKooHKSPersonen())
			{
				SYVELIO.MeldungsFenster.Zeigen("Personen ermitteln fehlgeschlagen!");
				return false;
			}
			if (!HoleKooHKS())
			{
				SYVELIO.MeldungsFenster.Zeigen("Betreuungen ermitteln fehlgeschlagen!");
				return false;
			}

			// m_SQLs is replaced, so statements from an earlier run are dropped. Statements are
			// queued in this order: person inserts, flag defaults, assignment inserts.
			m_SQLs = new List<string>();
			foreach (Person objPerson in m_Personen)
			{
				// Each distinct person becomes one new row with KOO_HKS = 1; the other flag
				// columns are left out of this INSERT.
				m_SQLs.Add(
					string.Format(
						"INSERT INTO T_GEBAEUDE_PERSONEN (ID_GUID,VORNAME,NACHNAME,KOO_HKS) VALUES({0},{1},{2},{3})",
						SqlText(objPerson.ID_GUID),
						SqlText(objPerson.VORNAME),
						SqlText(objPerson.NACHNAME),
						1
					)
				);
			}
			// These run after the inserts, so the flag columns left out above are set to 0 on the
			// new rows. They also apply to every existing row of T_GEBAEUDE_PERSONEN that still
			// has NULL in that column; each statement handles one column.
			m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET KOO_HKS = 0 WHERE KOO_HKS IS NULL"));
			m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET BETRIEB_LEITER = 0 WHERE BETRIEB_LEITER IS NULL"));
			m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET BETRIEB_ING = 0 WHERE BETRIEB_ING IS NULL"));
			m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET SM_ETE = 0 WHERE SM_ETE IS NULL"));
			m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET SM_EAP = 0 WHERE SM_EAP IS NULL"));
			m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET SM_EAP_VERTR = 0 WHERE SM_EAP_VERTR IS NULL"));
			m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET SM_EAA = 0 WHERE SM_EAA IS NULL"));
			m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET SM_EAA_VERTR = 0 WHERE SM_EAA_VERTR IS NULL"));
			m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET EMSR_FLK = 0 WHERE EMSR_FLK IS NULL"));
			m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET SM_EA = 0 WHERE SM_EA IS NULL"));
			m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET ELEKTR_ANLAG_VERANTW = 0 WHERE ELEKTR_ANLAG_VERANTW IS NULL"));
			m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET EBS = 0 WHERE EBS IS NULL"));
			m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET EBH = 0 WHERE EBH IS NULL"));
			m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET EBA_E = 0 WHERE EBA_E IS NULL"));
			m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET ELT_ENG = 0 WHERE ELT_ENG IS NULL"));
			m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET PORTFOLIO_MANAGER = 0 WHERE PORTFOLIO_MANAGER IS NULL"));
			m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET OBJECT_MANAGER = 0 WHERE OBJECT_MANAGER IS NULL"));
			m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET SM_SPB = 0 WHERE SM_SPB IS NULL"));
			m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET BRANDSCHUTZ_ING = 0 WHERE BRANDSCHUTZ_ING IS NULL"));
			m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET DOKU_VT_APA = 0 WHERE DOKU_VT_APA IS NULL"));
			m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET DOKU_VT_VERTR = 0 WHERE DOKU_VT_VERTR IS NULL"));
			m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET DOKU_ELEKTRO_APA = 0 WHERE DOKU_ELEKTRO_APA IS NULL"));
			m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET DOKU_TGA_APA = 0 WHERE DOKU_TGA_APA IS NULL"));
			m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET MRE_KOORD = 0 WHERE MRE_KOORD IS NULL"));
			m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET BEARBEITER = 0 WHERE BEARBEITER IS NULL"));
			m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET VERSIONIERUNG = 0 WHERE VERSIONIERUNG IS NULL"));
			m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET KEINE_PERSON = 0 WHERE KEINE_PERSON IS NULL"));
			m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET APP_MAN = 0 WHERE APP_MAN IS NULL"));

			// Assignment rows are queued last, after the person rows whose ID_GUID they carry in
			// BETREUER.
			foreach (BearbeitungsBetreuer objBearbeitungsBetreuer in m_BearbeitungsBetreuer)
			{
				m_SQLs.Add(
					string.Format(
						"INSERT INTO T_GEBAEUDE_BETREUUNG_BETREUER (ID_GUID,ID_BETREUUNG,BETREUER) VALUES({0},{1},{2})",
						SqlText(objBearbeitungsBetreuer.ID_GUID),
						SqlText(objBearbeitungsBetreuer.ID_BETREUUNG),
						SqlText(objBearbeitungsBetreuer.BETREUER)
					)
				);
			}

			SQLsSchreiben();

			return true;
		}

		/// <summary>
		/// Turns a value into an SQL string literal by wrapping it in single quotes and doubling
		/// any quote inside, so O'Neill becomes 'O''Neill'; null gives the empty literal ''.
		/// </summary>
		private static string SqlText(string strWert)
		{
			return "'" + (strWert ?? "").Replace("'", "''") + "'";
		}

		/// <summary>
		/// Only the first two pieces around '.' are used: "A.B.Meier" splits into "A", "B", "Meier"
		/// and yields "A.B". A name without '.' is only trimmed, so " Meier " yields "Meier".
		/// </summary>
		private static string KooHKSName(string strPerson)
		{
			// Splits one name the same way as HoleKooHKSPersonen and returns first name plus
			// last name joined without the space.
			string strVorname = "";
			string strNachname = strPerson;
			string[] strPersonArray = strPerson.Split('.');
			if (strPersonArray.Length > 1)
			{
				strVorname = strPersonArray[0] + ".";
				strNachname = strPersonArray[1];
			}
			return strVorname.Trim() + strNachname.Trim();
		}

		/// <summary>
		/// Fills m_Personen with one Person per distinct first/last-name pair found in KOO_HKS.
		/// Returns false only when the query fails, and true with an empty list when no row
		/// matches.
		/// </summary>
		private bool HoleKooHKSPersonen()
		{
			m_Personen = new List<Person>();
			// DISTINCT works on the whole cell text, so the same person can appear in several
			// distinct cells; such a person is added to m_Personen only once.
			string strSql = @"
SELECT DISTINCT
  KOO_HKS
FROM
  T_GEBAEUDE
WHERE
  S_ABBRUCH_JAHR IS NULL
  AND KOO_HKS IS NOT NULL
ORDER BY
  1";
			// The query runs on the shared m_FormHaupt.m_DB, whose Reader is closed on each return
			// path of this method.
			if (!m_FormHaupt.m_DB.SQLAbfrage(strSql))
			{
				if (m_Log != null)
					m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwer, string.Format("      \t  HKS Koordinatoren einlesen fehlgeschlagen! SQL: " + strSql));
				if (m_FormHaupt.m_DB.Reader != null)
					m_FormHaupt.m_DB.Reader.Close();
				return false;
			}
			if (!m_FormHaupt.m_DB.Reader.HasRows)
			{
				if (m_Log != null)
					m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Keine Personen vorhanden."));
				if (m_FormHaupt.m_DB.Reader != null)
					m_FormHaupt.m_DB.Reader.Close();
				return true;
			}
			while (m_FormHaupt.m_DB.Reader.Read())
			{
				// The cell is trimmed and then split at '/', and blank pieces are skipped.
				// Example: "A. Meier / B. Schulz" gives "A. Meier " and " B. Schulz", which become
				// ("A.", "Meier") and ("B.", "Schulz") after trimming.
				foreach (string strPerson in m_FormHaupt.m_DB.Reader["KOO_HKS"].ToString().Trim().Split('/'))
				{
					if (!string.IsNullOrWhiteSpace(strPerson))
					{
						string strVorname = "";
						string strNachname = strPerson;
						// Same split as KooHKSName. HoleKooHKS compares a cell against VORNAME +
						// NACHNAME, so both places must produce the same pieces.
						if (strPerson.Contains('.'))
						{
							string[] strPersonArray = strPerson.Split('.');
							if (strPersonArray.Length > 1)
							{
								strVorname = strPersonArray[0] + ".";
								strNachname = strPersonArray[1];
							}
						}
						Person objPerson = new Person();

						objPerson.NACHNAME = strNachname.Trim();
						objPerson.VORNAME = strVorname.Trim();
						// The INSERT in ImportKooHKS writes the literal 1 and does not read this
						// field.
						objPerson.KOO_HKS = "1";

						// The duplicate check compares the trimmed values exactly, case included,
						// so "a. Meier" and "A. Meier" become two persons.
						if (!m_Personen.Any(p => p.VORNAME == objPerson.VORNAME && p.NACHNAME == objPerson.NACHNAME))
							m_Personen.Add(objPerson);
					}
				}
			}
			if (m_FormHaupt.m_DB.Reader != null)
				m_FormHaupt.m_DB.Reader.Close();
			return true;
		}

		/// <summary>
		/// Builds m_BearbeitungsBetreuer: for each building row with KOO_HKS set, one entry per
		/// person in m_Personen whose name appears in that cell. It loops over m_Personen, so it
		/// must run after HoleKooHKSPersonen. Returns false only when the query fails.
		/// </summary>
		private bool HoleKooHKS()
		{
			m_BearbeitungsBetreuer = new List<BearbeitungsBetreuer>();
			// The CTE numbers the T_GEBAEUDE_BETREUUNG rows of each building: HAUPTGEBAEUDETEIL
			// descending first, then rows with no GEBAEUDETEIL, then 'REST' in any case, then the
			// others by name. RN = 1 keeps one row per building, and the LEFT JOIN still returns
			// buildings without such a row, with ID_BETREUUNG NULL. The outer sort uses the letter
			// prefix and then the number of gebaeudenr, so B9 comes before B10.
			string strSql = @"
WITH V_BETREUUNGEN AS
(
SELECT
  b.ID_GUID AS ID_BETREUUNG,
  g.gebaeudenr,
  b.ID_GEBAEUDE,
  b.GEBAEUDETEIL,
  b.HAUPTGEBAEUDETEIL,
  ROW_NUMBER() OVER
  (
    PARTITION BY
      b.ID_GEBAEUDE
    ORDER BY
      b.HAUPTGEBAEUDETEIL DESC,
      CASE
        WHEN b.GEBAEUDETEIL IS NULL THEN 1
        WHEN UPPER(b.GEBAEUDETEIL) = 'REST' THEN 2
        ELSE 3
      END,
      b.GEBAEUDETEIL NULLS FIRST
  ) AS RN
FROM
  T_GEBAEUDE_BETREUUNG b
  LEFT JOIN T_GEBAEUDE g ON g.ID = b.ID_GEBAEUDE
ORDER BY
  regexp_substr(g.gebaeudenr,'[A-Z]+'),
  to_number(regexp_substr(g.gebaeudenr,'\d+') ),
  g.gebaeudenr,
  b.HAUPTGEBAEUDETEIL DESC,
  CASE
    WHEN b.GEBAEUDETEIL IS NULL THEN 1
    WHEN UPPER(b.GEBAEUDETEIL) = 'REST' THEN 2
    ELSE 3
  END,
  b.GEBAEUDETEIL NULLS FIRST
)


SELECT
  g.gebaeudenr,
  g.ID,
  g.KOO_HKS,
  b.ID_BETREUUNG
FROM
  T_GEBAEUDE g
  LEFT JOIN V_BETREUUNGEN b ON b.ID_GEBAEUDE = g.ID AND b.RN = 1
WHERE
  g.S_ABBRUCH_JAHR IS NULL
  AND g.KOO_HKS IS NOT NULL
ORDER BY
  regexp_substr(g.gebaeudenr,'[A-Z]+'),
  to_number(regexp_substr(g.gebaeudenr,'\d+') ),
  g.gebaeudenr";
			if (!m_FormHaupt.m_DB.SQLAbfrage(strSql))
			{
				if (m_Log != null)
					m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwer, string.Format("      \t  HKS Koordinatoren Betreuungen einlesen fehlgeschlagen! SQL: " + strSql));
				if (m_FormHaupt.m_DB.Reader != null)
					m_FormHaupt.m_DB.Reader.Close();
				return false;
			}
			if (!m_FormHaupt.m_DB.Reader.HasRows)
			{
				if (m_Log != null)
					m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Keine Betreuungen vorhanden."));
				if (m_FormHaupt.m_DB.Reader != null)
					m_FormHaupt.m_DB.Reader.Close();
				return true;
			}
			while (m_FormHaupt.m_DB.Reader.Read())
			{
				// Every building row is compared with every person, so the work grows with rows
				// times persons.
				string strKooHKS = m_FormHaupt.m_DB.Reader["KOO_HKS"].ToString().Trim();
				foreach (Person objPerson in m_Personen)
				{
					// Cells that name several people are split at '/'. Each name is read the same
					// way as in HoleKooHKSPersonen and must equal first name plus last name joined
					// without the space, so "A. Meier" matches "A." and "Meier".
					if (strKooHKS.Contains('/'))
					{
						// Any stops at the first matching piece, so a person named twice in one
						// cell still gets one entry for that building. Each entry gets a new GUID
						// in upper case without dashes, 32 hex digits. The default Guid format has
						// no braces, so the brace replacements change nothing.
						if (strKooHKS.Split('/').Any(s => KooHKSName(s) == objPerson.VORNAME + objPerson.NACHNAME))
						{
							BearbeitungsBetreuer objBearbeitungsBetreuer = new BearbeitungsBetreuer
							{
								ID_GUID = Guid.NewGuid().ToString().ToUpper().Replace("{", "").Replace("}", "").Replace("-", ""),
								ID_BETREUUNG = m_FormHaupt.m_DB.Reader["ID_BETREUUNG"].ToString().Trim(),
								BETREUER = "KOO_HKS" + ";" + objPerson.ID_GUID
							};
							m_BearbeitungsBetreuer.Add(objBearbeitungsBetreuer);
						}
					}
					else
					{
						// Without '/', the whole cell is read as one name. "A. Meier" matches the
						// person ("A.", "Meier") because both sides become "A.Meier".
						if (KooHKSName(strKooHKS) == objPerson.VORNAME + objPerson.NACHNAME)
						{
							BearbeitungsBetreuer objBearbeitungsBetreuer = new BearbeitungsBetreuer
							{
								ID_GUID = Guid.NewGuid().ToString().ToUpper().Replace("{", "").Replace("}", "").Replace("-", ""),
								ID_BETREUUNG = m_FormHaupt.m_DB.Reader["ID_BETREUUNG"].ToString().Trim(),
								BETREUER = "KOO_HKS" + ";" + objPerson.ID_GUID
							};
							m_BearbeitungsBetreuer.Add(objBearbeitungsBetreuer);
						}
					}
				}
			}
			if (m_FormHaupt.m_DB.Reader != null)
				m_FormHaupt.m_DB.Reader.Close();
			return true;
		}
		#endregion Import

		#region Objektbetreuer zusweisen
		/// <summary>
		/// Collects the ids of all selected rows into m_Ids, or MutterIdWert for a sub-structure,
		/// loads data with HoleAlleBetreuer and shows the assignment form. The dialog result is not
		/// evaluated, and true is returned even when the form cannot be built.
		/// </summary>
		public bool BetreuerZuweisen(bool fgUnterstuktur)
		{
			if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
			{
				SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
				return false;
			}
			m_Ids = new List<string>();
			if (!fgUnterstuktur)
			{
				DataGridViewSelectedRowCollection objRows = m_FormHaupt.m_DataGrid.SelectedRows;
				if (objRows.Count < 1)
				{
					SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Datensatz!");
					return false;
				}
				var strSpalteId = "ID_GUID";
				var iSpalteId = SpaltenIndex(m_FormHaupt.m_DataGrid, strSpalteId, true);
				if (iSpalteId == -1)
				{
					SYVELIO.MeldungsFenster.Zeigen(String.Format("kann Spalte '{0}' nicht finden!", strSpalteId));
					return false;
				}
				foreach (DataGridViewRow objRow in objRows)
				{
					// The ID_GUID cell value of each selected row is trimmed, in the order of
					// SelectedRows.
					m_Ids.Add(objRow.Cells[iSpalteId].Value.ToString().Trim());
				}
			}
			else
			{
				m_Ids.Add(m_FormHaupt.m_TabellenInfo.MutterIdWert);
			}
			if (!HoleAlleBetreuer())
			{
				SYVELIO.MeldungsFenster.Zeigen(String.Format("Betreuer konnten nicht ermittelt werden!"));
				return false;
			}
			if (!FormBetreuerZuweisenAufbauen())
			{
				SYVELIO.MeldungsFenster.Zeigen("Beim Aufbauen der Form ist ein Fehler aufgetreten!");
			}
			else
			{
				// ShowDialog throws InvalidOperationException for a form that is already visible,
				// so the form is hidden before it is shown modally.
				m_FormBearbeiten.Visible = false;
				m_FormBearbeiten.ShowDialog();
			}



			return true;
		}
		#endregion Objektbetreuer zusweisen

		#region Objektbetreuer bearbeiten
		/// <summary>
		/// Works on a single record in m_Id: either exactly one selected row, or MutterIdWert for a
		/// sub-structure.
		/// </summary>
		public bool BetreuerBearbeiten(bool fgUnterstuktur)
		{
			if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
			{
				SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
				return false;
			}
			if (!fgUnterstuktur)
			{
				DataGridViewSelectedRowCollection objRows = m_FormHaupt.m_DataGrid.SelectedRows;
				if (objRows.Count != 1)
				{
					SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie genau einen Datensatz!");
					return false;
				}
				var strSpalteId = "ID_GUID";
				var iSpalteId = SpaltenIndex(m_FormHaupt.m_DataGrid, strSpalteId, true);
				if (iSpalteId == -1)
				{
					SYVELIO.MeldungsFenster.Zeigen(String.Format("kann Spalte '{0}' nicht finden!", strSpalteId));
					return false;
				}
				m_Id = objRows[0].Cells[iSpalteId].Value.ToString().Trim();
			}
			else
			{
				m_Id = m_FormHaupt.m_TabellenInfo.MutterIdWert;
			}
			if (!HoleBetreuer())
			{
				SYVELIO.MeldungsFenster.Zeigen(String.Format("Betreuer konnten nicht ermittelt werden!"));
				return false;
			}
			if (!FormBetreuerBearbeitenAufbauen())
			{
				SYVELIO.MeldungsFenster.Zeigen("Beim Aufbauen der Form ist ein Fehler aufgetreten!");
			}
			else
			{
				m_FormBearbeiten.Visible = false;
				var blnFehler = m_FormBearbeiten.ShowDialog();
				// OK and Abort each show a message and reload the grid. Any other result, such as
				// closing the dialog, leaves the grid as it is.
				if (blnFehler == DialogResult.OK)
				{
					MessageBox.Show("Änderungen wurden erfolgreich übernommen.", "Übernehmen", MessageBoxButtons.OK, MessageBoxIcon.Information);
					m_FormHaupt.cmTabelleNeuLaden(null, null);
				}
				else if (blnFehler == DialogResult.Abort)
				{
					MessageBox.Show("Änderungen konnten nicht übernommen werden!", "Übernehmen", MessageBoxButtons.OK, MessageBoxIcon.Error);
					m_FormHaupt.cmTabelleNeuLaden(null, null);
				}

			}



			return true;
		}
		#endregion Objektbetreuer bearbeiten

		#region Daten kopieren
		/// <summary>
		/// m_fgNurBetreuer is stored before the mode check, so it changes even when the call stops
		/// there.
		/// </summary>
		public bool DatenKopieren(bool fgNurBetreuer)
		{
			m_fgNurBetreuer = fgNurBetreuer;
			if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
			{
				SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
				return false;
			}
			DataGridViewSelectedRowCollection objRows = m_FormHaupt.m_DataGrid.SelectedRows;
			if (objRows.Count < 1)
			{
				SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Datensatz!");
				return false;
			}
			var strSpalteId = "ID_GUID";
			var iSpalteId = SpaltenIndex(m_FormHaupt.m_DataGrid, strSpalteId, true);
			if (iSpalteId == -1)
			{
				SYVELIO.MeldungsFenster.Zeigen(String.Format("kann Spalte '{0}' nicht finden!", strSpalteId));
				return false;
			}
			m_Ids = new List<string>();
			foreach (DataGridViewRow objRow in objRows)
			{
				m_Ids.Add(objRow.Cells[iSpalteId].Value.ToString().Trim());
			}
			if (!HoleDaten())
			{
				SYVELIO.MeldungsFenster.Zeigen(String.Format("Daten konnten nicht ermittelt werden!"));
				return false;
			}
			if (!FormDatenKopierenAufbauen())
			{
				SYVELIO.MeldungsFenster.Zeigen("Beim Aufbauen der Form ist ein Fehler aufgetreten!");
			}
			else
			{
				m_FormBearbeiten.Visible = false;
				var blnFehler = m_FormBearbeiten.ShowDialog();
				// Only OK reloads the grid. Abort just reports the error, and other results show
				// nothing.
				if (blnFehler == DialogResult.OK)
				{
					SYVELIO.MeldungsFenster.Zeigen("Kopieren der Daten erfolgreich.");
					m_FormHaupt.cmTabelleNeuLaden(null, null);
				}
				else if (blnFehler == DialogResult.Abort)
				{
					SYVELIO.MeldungsFenster.Zeigen("Beim Kopieren der Daten ist ein Fehler aufgetreten!");
				}

			}



			return true;
		}
		#endregion Daten kopieren

		#region Datensatz kopieren
		/// <returns>fgOk(bool)</returns>
		public bool DatensatzKopieren(bool fgNurBetreuer)
		{
			// Permission is checked before mode and selection, so a user without
			// m_fgDatensaetzeAnlegen gets that message first.
			if (!m_fgDatensaetzeAnlegen)
			{
				SYVELIO.MeldungsFenster.Zeigen("Sie haben keine Berechtigung neue Datensätze anzulegen!");
				return false;
			}
			m_fgNurBetreuer = fgNurBetreuer;
			//Wenn im Schreibmodus kann gestartet werden
			if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
			{
				SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
				return false;
			}
			DataGridViewSelectedRowCollection objRows = m_FormHaupt.m_DataGrid.SelectedRows;
			if (objRows.Count != 1)
			{
				SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie genau einen Datensatz!");
				return false;
			}
			var strSpalteId = "ID_GUID";
			var iSpalteId = SpaltenIndex(m_FormHaupt.m_DataGrid, strSpalteId, true);
			if (iSpalteId == -1)
			{
				SYVELIO.MeldungsFenster.Zeigen(String.Format("kann Spalte '{0}' nicht finden!", strSpalteId));
				return false;
			}
			// Exactly one row is required, so m_Ids holds one id here. The loop below runs once,
			// and a failure shows the single-record message without reloading.
			m_Ids = new List<string>();
			foreach (DataGridViewRow objRow in objRows)
			{
				m_Ids.Add(objRow.Cells[iSpalteId].Value.ToString().Trim());
			}

			if (!HoleBerechtigungen())
			{
				SYVELIO.MeldungsFenster.Zeigen(String.Format("Berechtigungen konnten nicht ermittelt werden!"));
				return false;
			}
			var blnFehler = false;
			// A failing KopiereDatensatz does not stop the loop: the remaining ids are still tried
			// and the failure is reported afterwards.
			foreach (var strId in m_Ids)
			{
				if (!KopiereDatensatz(strId))
					blnFehler = true;
			}
			if (blnFehler)
			{
				if (m_Ids.Count <= 1)
				{
					SYVELIO.MeldungsFenster.Zeigen(String.Format("Beim Kopieren des Datensatzes ist ein Fehler aufgetreten!"));

				}
				else
				{
					SYVELIO.MeldungsFenster.Zeigen(String.Format("Beim Kopieren der Datensätze ist ein Fehler aufgetreten!\r\nEs konnten nicht alle Datensätze kopiert werden."));
					m_FormHaupt.cmTabelleNeuLaden(null, null);
				}
				return false;
			}
			else
			{
				SYVELIO.MeldungsFenster.Zeigen(String.Format("Kopieren erfolgreich."));
				m_FormHaupt.cmTabelleNeuLaden(null, null);
			}

			return true;
		}
		#endregion Datensatz kopieren

		#region Betreuungen bearbeiten
		public bool BetreuungenBearbeiten(bool fgUnterstuktur)
		{
			if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
			{
				SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
				return false;
			}
			// The flag stays on the instance after this call, together with m_Id.
			m_fgUnterstruktur = fgUnterstuktur;
			if (!m_fgUnterstruktur)
			{
				DataGridViewSelectedRowCollection objRows = m_FormHaupt.m_DataGrid.SelectedRows;
				if (objRows.Count != 1)
				{
					SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie genau einen Datensatz!");
					return false;
				}
				var strSpalteId = "ID_GUID";
				var iSpalteId = SpaltenIndex(m_FormHaupt.m_DataGrid, strSpalteId, true);
				if (iSpalteId == -1)
				{
					SYVELIO.MeldungsFenster.Zeigen(String.Format("kann Spalte '{0}' nicht finden!", strSpalteId));
					return false;
				}
				m_Id = objRows[0].Cells[iSpalteId].Value.ToString().Trim();
			}
			else
			{
				m_Id = m_FormHaupt.m_TabellenInfo.MutterIdWert;
			}
			if (!HoleBetreuungen())
			{
				SYVELIO.MeldungsFenster.Zeigen(String.Format("Betreuungen konnten nicht ermittelt werden!"));
				return false;
			}
			if (!FormBetreuungenBearbeitenAufbauen())
			{
				SYVELIO.MeldungsFenster.Zeigen("Beim Aufbauen der Form ist ein Fehler aufgetreten!");
			}
			else
			{
				m_FormBearbeiten.Visible = false;
				m_FormBearbeiten.ShowDialog();
			}



			return true;
		}
		#endregion Betreuungen bearbeiten

		#region SuchenErsetzen
		/// <summary>
		/// Durchsucht die in der DataGrid markierte(n) Zelle(n) nach eingegebenem Wert und ersetzt diesen durch wenn gewünscht durch eingegebenen Wert
		/// </summary>
		/// <returns>fgOk(bool)</returns>
		public bool SuchenErsetzen()
		{
			if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
			{
				SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
				return false;
			}

			// The index of the ID_GUID column is kept in m_iSpalteId and used to look up the row
			// id of each selected cell.
			m_iSpalteId = SpaltenIndex(m_FormHaupt.m_DataGrid, "ID_GUID", true);
			if (m_iSpalteId == -1)
			{
				SYVELIO.MeldungsFenster.Zeigen(String.Format("kann Spalte '{0}' nicht finden!", "ID_GUID"));
				return false;
			}
			var strIds = "";
			m_AktuelleSpalte = "";
			// Builds strIds as a comma-separated list of quoted literals, such as 'A1','B2', which
			// is passed to HoleSuchenQuelle and HoleErsetzenZiel. The first cell sets
			// m_AktuelleSpalte from its DataPropertyName, and a cell from any other column ends
			// the call. Because all cells share one column, each row adds one id.
			foreach (DataGridViewCell objCell in m_FormHaupt.m_DataGrid.SelectedCells)
			{
				if (string.IsNullOrWhiteSpace(strIds))
				{
					strIds = SqlText(m_FormHaupt.m_DataGrid.Rows[objCell.RowIndex].Cells[m_iSpalteId].Value.ToString().Trim());
				}
				else
				{
					strIds += "," + SqlText(m_FormHaupt.m_DataGrid.Rows[objCell.RowIndex].Cells[m_iSpalteId].Value.ToString().Trim());
				}

				if (string.IsNullOrWhiteSpace(m_AktuelleSpalte))
				{
					m_AktuelleSpalte = m_FormHaupt.m_DataGrid.Columns[objCell.ColumnIndex].DataPropertyName;
				}
				else
				{
					if (m_FormHaupt.m_DataGrid.Columns[objCell.ColumnIndex].DataPropertyName != m_AktuelleSpalte)
					{
						SYVELIO.MeldungsFenster.Zeigen(String.Format("Markieren Sie bitte nur Zellen aus einer Spalte!"));
						return false;
					}
				}
			}

			if (!HoleQualifikationen())
			{
				SYVELIO.MeldungsFenster.Zeigen("Qualifikationen konnten nicht ermittelt werden!");
				return false;
			}
			var fgQualifikation = false;
			// Only a column whose DataPropertyName equals the m_Schluessel of an entry in
			// m_Qualifikationen can be processed.
			foreach (Referenz objReferenz in m_Qualifikationen)
			{
				if (objReferenz.m_Schluessel == m_AktuelleSpalte)
				{
					fgQualifikation = true;
					break;
				}
			}
			if (!fgQualifikation)
			{
				SYVELIO.MeldungsFenster.Zeigen(String.Format("Funktion kann auf dieser Spalte nicht ausgeführt werden!"));
				return false;
			}

			var fgSpaltenBerechtigung = false;
			// The return value tells whether the check could run, and the ref flag carries the
			// permission itself, so both are tested.
			if (!PruefeErsetzenBerechtigung(ref fgSpaltenBerechtigung))
			{
				SYVELIO.MeldungsFenster.Zeigen(String.Format("Fehler beim Ermitteln der Spaltenberechtigung!"));
				return false;
			}
			if (!fgSpaltenBerechtigung)
			{
				SYVELIO.MeldungsFenster.Zeigen(String.Format("Sie haben keine Berechtigung diese Spalte zu bearbeiten!"));
				return false;
			}

			// With no cell selected, the loop above left strIds and m_AktuelleSpalte empty, and
			// the checks before this line ran on those empty values.
			if (m_FormHaupt.m_DataGrid.SelectedCells.Count < 1)
			{
				SYVELIO.MeldungsFenster.Zeigen("Markieren Sie mindestens eine Zelle!");
				return false;
			}
			// Configuration, source data and target data are loaded in this order; the last two
			// use the chosen column and the id list.
			if (!HoleKonfiguration())
			{
				SYVELIO.MeldungsFenster.Zeigen(String.Format("Ermitteln der Konfiguration fehlgeschlagen!"));
				return false;
			}
			if (!HoleSuchenQuelle(m_AktuelleSpalte, strIds))
			{
				SYVELIO.MeldungsFenster.Zeigen(String.Format("Ermitteln der Quelldaten fehlgeschlagen!"));
				return false;
			}
			if (!HoleErsetzenZiel(m_AktuelleSpalte, strIds))
			{
				SYVELIO.MeldungsFenster.Zeigen(String.Format("Ermitteln der Zieldaten fehlgeschlagen!"));
				return false;
			}
			if (!FormSuchenErsetzenAufbauen())
			{
				SYVELIO.MeldungsFenster.Zeigen("Beim Aufbauen der Form ist ein Fehler aufgetreten!");
			}
			else
			{
				m_FormBearbeiten.Visible = false;
				m_FormBearbeiten.ShowDialog();
			}



			return true;
		}
		#endregion SuchenErsetzen

		#region Ersetzungen übernehmen
		/// <summary>
		/// Needs m_fgAlleRechte as well as write mode. With rows selected, their ids go into m_Ids
		/// and HoleErsetzungen(false) is called; with no selection, HoleErsetzungen(true) is called
		/// and m_Ids stays empty.
		/// </summary>
		public bool ErsetzungenUebernehmen()
		{
			if (!m_fgAlleRechte)
			{
				SYVELIO.MeldungsFenster.Zeigen("Fehlende Berechtigung!");
				return false;
			}
			if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
			{
				SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
				return false;
			}
			m_Ids = new List<string>();
			DataGridViewSelectedRowCollection objRows = m_FormHaupt.m_DataGrid.SelectedRows;
			if (objRows.Count > 0)
			{
				var strSpalteId = "ID_GUID";
				var iSpalteId = SpaltenIndex(m_FormHaupt.m_DataGrid, strSpalteId, true);
				if (iSpalteId == -1)
				{
					SYVELIO.MeldungsFenster.Zeigen(String.Format("kann Spalte '{0}' nicht finden!", strSpalteId));
					return false;
				}
				foreach (DataGridViewRow objRow in objRows)
				{
					m_Ids.Add(objRow.Cells[iSpalteId].Value.ToString().Trim());
				}

				if (!HoleErsetzungen(false))
				{
					SYVELIO.MeldungsFenster.Zeigen(String.Format("Personen einlesen fehlgeschlagen!"));
					return false;
				}
			}
			else
			{
				if (!HoleErsetzungen(true))
				{
					SYVELIO.MeldungsFenster.Zeigen(String.Format("Personen einlesen fehlgeschlagen!"));
					return false;
				}
			}

			// The count of m_Ids decides nothing here; m_Personen decides whether
			// ErsetzungenDurchfuehren runs. When m_Personen is empty, the success message and grid
			// reload still follow.
			if (m_Personen.Count > 0)
			{
				if (!ErsetzungenDurchfuehren(false))
				{
					SYVELIO.MeldungsFenster.Zeigen(String.Format("Beim Übernehmen der Ersetzungen ist ein Fehler aufgetreten!"));
					return false;
				}
			}

			MessageBox.Show("Ersetzungen erfolgreich übernommen.", "Ersetzungen übernehmen", MessageBoxButtons.OK, MessageBoxIcon.Information);
			m_FormHaupt.cmTabelleNeuLaden(null, null);
			return true;

		}
		#endregion Ersetzungen übernehmen
	}
}
