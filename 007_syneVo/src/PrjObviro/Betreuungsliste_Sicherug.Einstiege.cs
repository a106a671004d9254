/*
 * Runs the Excel import, the import of coordinator names into person and assignment rows, and the
 * dialogs for assigning and editing carers, copying data and editing care records.
 * ImportAusfuehren picks a file, can open an OleDb connection, loads lookups, reads the rows,
 * builds SQL text in m_SQLs and hands it to SQLsSchreiben. ImportKooHKS fills m_Personen, then
 * m_BearbeitungsBetreuer, turns both into statements in m_SQLs and writes them. The remaining
 * public methods check for write mode and take IDs from the grid's ID_GUID column or from the
 * parent record into m_Ids or m_Id. They then load data and show m_FormBearbeiten modally. Every
 * query method here closes the shared m_FormHaupt.m_DB.Reader on each exit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ionic.Zip;

namespace PrjObviro
{
    public partial class Betreuungsliste_Sicherug
    {
        /// <summary>
        /// Returns false when the dialog is cancelled, when any step fails or when the user
        /// declines after a truncation warning. Returns true after writing, or when no statements
        /// came out. Steps run strictly in sequence, and each one is reached only if the one before
        /// succeeded.
        /// </summary>
        public bool ImportAusfuehren()
        {
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "START:\t-- IMPORT --");

            // Only a single existing .xls or .xlsx file can be chosen; RestoreDirectory puts the
            // process's current directory back after the dialog closes.
            OpenFileDialog fdlg = new OpenFileDialog();
            fdlg.AddExtension = true;
            fdlg.CheckFileExists = true;
            fdlg.DefaultExt = "xls";
            fdlg.Filter = "Excel-Dateien (*.xls,*.xlsx)|*.xls;*.xlsx";
            fdlg.Multiselect = false;
            fdlg.RestoreDirectory = true;
            if (fdlg.ShowDialog() == DialogResult.OK)
                m_ExcelDateiPfad = fdlg.FileName;
            else
                return false;

            // With m_fgExcelDB set, the file is read through an OleDb connection whose connection
            // string is built from the file path. An empty string from VerbindungsStringHolen
            // means the extension is not supported, and the import stops before any connection is
            // attempted.
            if (m_fgExcelDB)
            {
                m_ExcelDBVerbStr = VerbindungsStringHolen(m_ExcelDateiPfad);
                if (string.IsNullOrEmpty(m_ExcelDBVerbStr))
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("\tKann Dateien mit Erweiterung '{0}' nicht importieren", Path.GetExtension(m_ExcelDateiPfad)));

                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Kann Dateien mit Erweiterung '{0}' nicht importieren", Path.GetExtension(m_ExcelDateiPfad)));

                    if (m_Log != null)
                        m_Log.Schliessen();

                    return false;
                }

                // The provider name "System.Data.OleDb" is passed with the connection string; a
                // failed connect shows the path and aborts.
                if (!m_ExcelDB.Verbinden("System.Data.OleDb", m_ExcelDBVerbStr))
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("kann '{0}' nicht öffnen", m_ExcelDateiPfad));

                    if (m_Log != null)
                        m_Log.Schliessen();

                    return false;
                }
            }

            // The wait cursor stays for the whole block and is disposed on every return inside it,
            // including the early ones.
            using (new SYVELIO.WarteMausZeiger(m_FormHaupt))
            {
                // Buildings, column names and qualifications are loaded in this order before any
                // Excel row is read; each failure shows its own message, closes the log and
                // returns false.
                if (!HoleGebaeude())
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Gebäude konnten nicht ermittelt werden!"));

                    if (m_Log != null)
                        m_Log.Schliessen();

                    return false;
                }

                if (!HoleSpaltennamen())
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Splatennamen konnten nicht ermittelt werden!"));

                    if (m_Log != null)
                        m_Log.Schliessen();

                    return false;
                }

                if (!HoleQualifikationen())
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Qualifikationen konnten nicht ermittelt werden!"));

                    if (m_Log != null)
                        m_Log.Schliessen();

                    return false;
                }

                // The flag chosen at the top also decides the reader: ExcelDatenHolenNoHDR uses
                // the OleDb connection opened above, and ExcelDatenHolen is used otherwise.
                if (!(m_fgExcelDB ? ExcelDatenHolenNoHDR() : ExcelDatenHolen()))
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "\tBeim Lesen der Quelldaten aus Excel ist ein Fehler aufgetreten!");

                    if (m_Log != null)
                        m_Log.Schliessen();

                    // When a log exists, answering Yes hands the log file path to Process.Start,
                    // so the shell opens it with its associated program. Without a log, only the
                    // plain message is shown.
                    if (m_Log != null)
                    {
                        if (MessageBox.Show(string.Format("Beim Lesen der Quelldaten aus Excel ist ein Fehler aufgetreten! Der Import wurde abgebrochen. Es wurden keine Daten verändert.\r\n\r\nMöchten Sie die Log-Datei anzeigen?"), "Excel einlesen", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                            System.Diagnostics.Process.Start(m_Log.m_LogDateiPfad);
                    }
                    else
                    {
                        SYVELIO.MeldungsFenster.Zeigen(string.Format("Beim Lesen der Quelldaten aus Excel ist ein Fehler aufgetreten! Der Import wurde abgebrochen. Es wurden keine Daten verändert."));
                    }

                    return false;
                }

                // The statements checked and written below are taken from m_SQLs once this call
                // succeeds.
                if (!SQLsErzeugen())
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Erzeugen der SQLs!"));

                    return false;
                }

                // A non-null but empty statement list counts as success: a warning is logged and
                // shown, and true is returned without writing anything.
                if (m_SQLs != null && m_SQLs.Count < 1)
                {
                    if (m_Log != null)
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "\tEs wurden keine Daten zum Importieren gefunden!");

                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Keine Daten zum Importieren gefunden!"));

                    return true;
                }

                // When the truncation flag is set, the user must confirm. Answering No logs the
                // cancellation and returns false before SQLsSchreiben runs.
                if (m_fgWerteGekuerzt)
                {
                    if (MessageBox.Show(string.Format("Bei einigen Feldern mussten die Werte abgeschnitten werden, da die Länge des entsprechenden Datenbankfeldes zu kurz ist!\r\n\r\nMöchten Sie dennoch importieren?", m_SQLs.Count), "Excel einlesen", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.No)
                    {
                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, "\tAbbruch durch Benutzer!");

                        SYVELIO.MeldungsFenster.Zeigen(string.Format("Die Änderungen wurden zurückgesetzt."));

                        return false;
                    }
                }

                // Writing happens only after every check above has passed; the log is closed
                // afterwards.
                SQLsSchreiben();

                if (m_Log != null)
                    m_Log.Schliessen();

                return true;
            }
        }

        /// <summary>
        /// HoleKooHKSPersonen must run first, because HoleKooHKS matches each building's names
        /// against the m_Personen list it builds. A failure in either step returns false before
        /// m_SQLs is replaced or anything is written.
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

            // A new list replaces whatever m_SQLs held, for example statements left over from an
            // earlier Excel import.
            m_SQLs = new List<string>();

            // One INSERT per distinct person with KOO_HKS = 1. Single quotes in names are doubled
            // for the SQL literal, so O'Neil becomes 'O''Neil', and a null name becomes ''.
            foreach (Person p in m_Personen)
            {
                m_SQLs.Add(string.Format("INSERT INTO T_GEBAEUDE_PERSONEN (ID_GUID,VORNAME,NACHNAME,KOO_HKS) VALUES({0},{1},{2},{3})"
                    , "'" + p.ID_GUID + "'"
                    , "'" + (p.VORNAME ?? "").Replace("'", "''") + "'"
                    , "'" + (p.NACHNAME ?? "").Replace("'", "''") + "'"
                    , 1));
            }

            //Ergänzen mit 0, um Felder zu initialisieren

            m_SQLs.Add(string.Format("UPDATE T_GEBAEUDE_PERSONEN SET KOO_HKS = 0 WHERE KOO_HKS IS NULL"));
            // These UPDATEs come after the INSERTs and have no filter other than IS NULL. They
            // therefore set every NULL flag column to 0 in all rows of T_GEBAEUDE_PERSONEN,
            // including the new rows, which set only KOO_HKS.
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

            // Assignment rows are appended after the person rows, so the statements that write a
            // person ID come before those that reference it in BETREUER.
            foreach (BearbeitungsBetreuer v in m_BearbeitungsBetreuer)
            {
                m_SQLs.Add(string.Format("INSERT INTO T_GEBAEUDE_BETREUUNG_BETREUER (ID_GUID,ID_BETREUUNG,BETREUER) VALUES({0},{1},{2})"
                    , "'" + v.ID_GUID + "'"
                    , "'" + v.ID_BETREUUNG + "'"
                    , "'" + v.BETREUER + "'"));
            }

            // Returns true once the statements have been handed to SQLsSchreiben.
            SQLsSchreiben();

            return true;
        }

        private static string KooHKSName(string sKooHKS)
        {
            // Splits one name the same way as HoleKooHKSPersonen and returns first name plus
            // last name joined without the space.
            string sVORNAME = "";
            string sNACHNAME = sKooHKS;
            // Only the first two parts are used. For example, "A. Beispiel" gives "A." and "
            // Beispiel" and returns "A.Beispiel"; "A.B.C" gives "A.B"; and a value without a dot
            // returns only the trimmed whole value.
            string[] sKooHKS2 = sKooHKS.Split('.');
            if (sKooHKS2.Length > 1)
            {
                sVORNAME = sKooHKS2[0] + ".";
                sNACHNAME = sKooHKS2[1];
            }
            return sVORNAME.Trim() + sNACHNAME.Trim();
        }

        /// <summary>
        /// Fills m_Personen from the KOO_HKS values of T_GEBAEUDE rows that have no S_ABBRUCH_JAHR.
        /// Returns false only when the query fails; no rows leaves an empty list and returns true.
        /// </summary>
        private bool HoleKooHKSPersonen()
        {
            // The same name in several building values yields one Person entry only.
            m_Personen = new List<Person>();

            string sSQL = @"
SELECT DISTINCT
  KOO_HKS
FROM
  T_GEBAEUDE
WHERE
  S_ABBRUCH_JAHR IS NULL
  AND KOO_HKS IS NOT NULL
ORDER BY
  1";

            // On failure the SQL text is logged, and the reader is closed when it exists so the
            // shared connection can run the next query.
            if (!m_FormHaupt.m_DB.SQLAbfrage(sSQL))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  HKS Koordinatoren einlesen fehlgeschlagen! SQL: " + sSQL));

                if (m_FormHaupt.m_DB.Reader != null)
                    m_FormHaupt.m_DB.Reader.Close();

                return false;
            }

            // With no rows the list stays empty, so HoleKooHKS later finds no matches and
            // ImportKooHKS writes only the UPDATE statements.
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
                // A value may list several names separated by '/'. For example, "A. Beispiel/B.
                // Muster" yields two names, and blank parts such as the one after a trailing '/'
                // are skipped.
                foreach (string sKooHKS in m_FormHaupt.m_DB.Reader["KOO_HKS"].ToString().Trim().Split('/'))
                {
                    if (string.IsNullOrWhiteSpace(sKooHKS))
                        continue;

                    string sVORNAME = "";
                    string sNACHNAME = sKooHKS;

                    // The split rule is the same as in KooHKSName, so the two stay comparable. If
                    // one changes without the other, HoleKooHKS no longer finds these persons.
                    if (sKooHKS.Contains('.'))
                    {
                        string[] sKooHKS2 = sKooHKS.Split('.');
                        if (sKooHKS2.Length > 1)
                        {
                            sVORNAME = sKooHKS2[0] + ".";
                            sNACHNAME = sKooHKS2[1];
                        }
                    }

                    Person p = new Person();
                    p.NACHNAME = sNACHNAME.Trim();
                    p.VORNAME = sVORNAME.Trim();
                    // Each person read here is flagged as a coordinator, matching the constant 1
                    // written by the INSERT in ImportKooHKS.
                    p.KOO_HKS = "1";
                    // The check is an exact, case-sensitive match on both trimmed parts, so "a.
                    // Beispiel" and "A. Beispiel" become two persons. It scans the list for every
                    // name, so the cost grows with the square of the number of names.
                    if (!m_Personen.Any(x => x.VORNAME == p.VORNAME && x.NACHNAME == p.NACHNAME))
                        m_Personen.Add(p);
                }
            }

            if (m_FormHaupt.m_DB.Reader != null)
                m_FormHaupt.m_DB.Reader.Close();

            return true;
        }

        /// <summary>
        /// Creates one BearbeitungsBetreuer for each pair of building and matching person. Returns
        /// false only when the query fails.
        /// </summary>
        private bool HoleKooHKS()
        {
            m_BearbeitungsBetreuer = new List<BearbeitungsBetreuer>();

            // The CTE numbers the care records of each building. Rows with higher
            // HAUPTGEBAEUDETEIL come first, then those with a null GEBAEUDETEIL, then 'REST' in
            // any case, then the others by name. The outer LEFT JOIN keeps only the record with RN
            // = 1, so each building yields at most one row. Its building filter and its ordering
            // by letter prefix and then by numeric part match the person query.
            string sSQL = @"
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

            if (!m_FormHaupt.m_DB.SQLAbfrage(sSQL))
            {
                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  HKS Koordinatoren Betreuungen einlesen fehlgeschlagen! SQL: " + sSQL));

                if (m_FormHaupt.m_DB.Reader != null)
                    m_FormHaupt.m_DB.Reader.Close();

                return false;
            }

            // No rows means no assignments; this counts as success and leaves the list empty.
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
                // For a building without a care record, the LEFT JOIN gives a DBNull ID_BETREUUNG,
                // and its ToString is an empty string.
                string sKOO_HKS = m_FormHaupt.m_DB.Reader["KOO_HKS"].ToString().Trim();

                // Every person is tested against the same building row. A value naming two known
                // persons therefore produces two entries with the same ID_BETREUUNG, each with its
                // own new ID.
                foreach (Person p in m_Personen)
                {
                    // With '/' present, the value is split at '/'. Each name is read the same way
                    // as in HoleKooHKSPersonen and must equal VORNAME + NACHNAME joined without
                    // the space, e.g. "M. Muster" matches "M." + "Muster".
                    if (sKOO_HKS.Contains('/'))
                    {
                        if (sKOO_HKS.Split('/').Any(s => KooHKSName(s) == p.VORNAME + p.NACHNAME))
                        {
                            BearbeitungsBetreuer b = new BearbeitungsBetreuer();
                            // The GUID's default text form has dashes but no braces; after
                            // removing them and converting to upper case, the ID is 32 hex
                            // characters.
                            b.ID_GUID = Guid.NewGuid().ToString().ToUpper().Replace("{", "").Replace("}", "").Replace("-", "");
                            b.ID_BETREUUNG = m_FormHaupt.m_DB.Reader["ID_BETREUUNG"].ToString().Trim();
                            // The carer reference combines the constant prefix "KOO_HKS;" with the
                            // person's ID_GUID, which is also the ID that ImportKooHKS inserts for
                            // that person.
                            b.BETREUER = "KOO_HKS;" + p.ID_GUID;
                            m_BearbeitungsBetreuer.Add(b);
                        }
                    }
                    else
                    {
                        if (KooHKSName(sKOO_HKS) == p.VORNAME + p.NACHNAME)
                        {
                            BearbeitungsBetreuer b = new BearbeitungsBetreuer();
                            b.ID_GUID = Guid.NewGuid().ToString().ToUpper().Replace("{", "").Replace("}", "").Replace("-", "");
                            b.ID_BETREUUNG = m_FormHaupt.m_DB.Reader["ID_BETREUUNG"].ToString().Trim();
                            b.BETREUER = "KOO_HKS;" + p.ID_GUID;
                            m_BearbeitungsBetreuer.Add(b);
                        }
                    }
                }
            }

            if (m_FormHaupt.m_DB.Reader != null)
                m_FormHaupt.m_DB.Reader.Close();

            return true;
        }

        /// <summary>
        /// Available only in write mode. Gathers one or more IDs into m_Ids and shows the
        /// assignment dialog. A failure while building the form shows a message but still returns
        /// true; false comes only from the checks before the dialog.
        /// </summary>
        public bool BetreuerZuweisen(bool fgUnterstuktur)
        {
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return false;
            }

            m_Ids = new List<string>();

            if (!fgUnterstuktur)
            {
                DataGridViewSelectedRowCollection rows = m_FormHaupt.m_DataGrid.SelectedRows;
                if (rows.Count < 1)
                {
                    SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Datensatz!");
                    return false;
                }

                string sSpaltenName = "ID_GUID";
                // SpaltenIndex returns -1 when the grid has no ID_GUID column, and the method
                // stops before any ID is read.
                int iSpaltenIndex = SpaltenIndex(m_FormHaupt.m_DataGrid, sSpaltenName, true);
                if (iSpaltenIndex == -1)
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht finden!", sSpaltenName));
                    return false;
                }

                foreach (DataGridViewRow r in rows)
                {
                    // The IDs are trimmed cell texts, in the order of the SelectedRows collection.
                    m_Ids.Add(r.Cells[iSpaltenIndex].Value.ToString().Trim());
                }
            }
            else
            {
                // In the substructure case the single ID is the parent record's value from
                // m_TabellenInfo, and the grid selection is ignored.
                m_Ids.Add(m_FormHaupt.m_TabellenInfo.MutterIdWert);
            }

            if (!HoleAlleBetreuer())
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Betreuer konnten nicht ermittelt werden!"));
                return false;
            }

            if (!FormBetreuerZuweisenAufbauen())
            {
                SYVELIO.MeldungsFenster.Zeigen("Beim Aufbauen der Form ist ein Fehler aufgetreten!");
            }
            else
            {
                // ShowDialog throws when the form is already visible, so the form is hidden first.
                m_FormBearbeiten.Visible = false;
                m_FormBearbeiten.ShowDialog();
            }

            return true;
        }

        /// <summary>
        /// Needs exactly one record, whose ID goes to m_Id. After the dialog, OK and Abort each
        /// show a message and reload the main table; any other result, such as Cancel, leaves the
        /// table as it is.
        /// </summary>
        public bool BetreuerBearbeiten(bool fgUnterstuktur)
        {
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return false;
            }

            if (!fgUnterstuktur)
            {
                DataGridViewSelectedRowCollection rows = m_FormHaupt.m_DataGrid.SelectedRows;
                if (rows.Count != 1)
                {
                    SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie genau einen Datensatz!");
                    return false;
                }

                string sSpaltenName = "ID_GUID";
                int iSpaltenIndex = SpaltenIndex(m_FormHaupt.m_DataGrid, sSpaltenName, true);
                if (iSpaltenIndex == -1)
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht finden!", sSpaltenName));
                    return false;
                }

                m_Id = rows[0].Cells[iSpaltenIndex].Value.ToString().Trim();
            }
            else
            {
                m_Id = m_FormHaupt.m_TabellenInfo.MutterIdWert;
            }

            if (!HoleBetreuer())
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Betreuer konnten nicht ermittelt werden!"));
                return false;
            }

            if (!FormBetreuerBearbeitenAufbauen())
            {
                SYVELIO.MeldungsFenster.Zeigen("Beim Aufbauen der Form ist ein Fehler aufgetreten!");
            }
            else
            {
                m_FormBearbeiten.Visible = false;
                DialogResult dlgResult = m_FormBearbeiten.ShowDialog();
                
                if (dlgResult == DialogResult.OK)
                {
                    MessageBox.Show("Änderungen wurden erfolgreich übernommen.", "Übernehmen"
                        , MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    m_FormHaupt.cmTabelleNeuLaden(null, null);
                }
                else if(dlgResult == DialogResult.Abort)
                {
                    MessageBox.Show("Änderungen konnten nicht übernommen werden!", "Übernehmen"
                        , MessageBoxButtons.OK, MessageBoxIcon.Error);
                    m_FormHaupt.cmTabelleNeuLaden(null, null);
                }
            }

            return true;
        }

        /// <summary>
        /// m_fgNurBetreuer is stored before the write-mode check, so it keeps the new value even
        /// when the method returns early. It accepts one or more selected records.
        /// </summary>
        public bool DatenKopieren(bool fgNurBetreuer)
        {
            m_fgNurBetreuer = fgNurBetreuer;

            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return false;
            }

            DataGridViewSelectedRowCollection rows = m_FormHaupt.m_DataGrid.SelectedRows;
            if (rows.Count < 1)
            {
                SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Datensatz!");
                return false;
            }

            string sSpaltenName = "ID_GUID";
            int iSpaltenIndex = SpaltenIndex(m_FormHaupt.m_DataGrid, sSpaltenName, true);
            if (iSpaltenIndex == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht finden!", sSpaltenName));
                return false;
            }

            m_Ids = new List<string>();
            foreach (DataGridViewRow r in rows)
            {
                m_Ids.Add(r.Cells[iSpaltenIndex].Value.ToString().Trim());
            }


            if (!HoleDaten())
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Daten konnten nicht ermittelt werden!"));
                return false;
            }

            if (!FormDatenKopierenAufbauen())
            {
                SYVELIO.MeldungsFenster.Zeigen("Beim Aufbauen der Form ist ein Fehler aufgetreten!");
            }
            else
            {
                m_FormBearbeiten.Visible = false;
                DialogResult dlgResult = m_FormBearbeiten.ShowDialog();

                // OK reloads the main table; Abort only reports the error, without reloading.
                if (dlgResult == DialogResult.OK)
                {
                    SYVELIO.MeldungsFenster.Zeigen("Kopieren der Daten erfolgreich.");
                    m_FormHaupt.cmTabelleNeuLaden(null, null);
                }
                else if (dlgResult == DialogResult.Abort)
                {
                    SYVELIO.MeldungsFenster.Zeigen("Beim Kopieren der Daten ist ein Fehler aufgetreten!");
                }
            }

            return true;
        }

        /// <summary>
        /// The permission to create records is checked first, before write mode and before the
        /// selection. Exactly one record is required, and HoleBerechtigungen must succeed before
        /// any copy starts.
        /// </summary>
        public bool DatensatzKopieren(bool fgNurBetreuer)
        {
            if (!m_fgDatensaetzeAnlegen)
            {
                SYVELIO.MeldungsFenster.Zeigen("Sie haben keine Berechtigung neue Datensätze anzulegen!");
                return false;
            }

            m_fgNurBetreuer = fgNurBetreuer;

            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return false;
            }

            DataGridViewSelectedRowCollection rows = m_FormHaupt.m_DataGrid.SelectedRows;
            if (rows.Count != 1)
            {
                SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie genau einen Datensatz!");
                return false;
            }

            string sSpaltenName = "ID_GUID";
            int iSpaltenIndex = SpaltenIndex(m_FormHaupt.m_DataGrid, sSpaltenName, true);
            if (iSpaltenIndex == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht finden!", sSpaltenName));
                return false;
            }

            m_Ids = new List<string>();
            foreach (DataGridViewRow r in rows)
            {
                m_Ids.Add(r.Cells[iSpaltenIndex].Value.ToString().Trim());
            }

            if (!HoleBerechtigungen())
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Berechtigungen konnten nicht ermittelt werden!"));
                return false;
            }

            bool fgFehler = false;

            // A failed copy does not stop the loop; it only sets fgFehler, so the remaining IDs
            // are still processed.
            foreach (string sId in m_Ids)
            {
                if (!KopiereDatensatz(sId))
                    fgFehler = true;
            }

            if (fgFehler)
            {
                // With the single ID allowed above, a failure shows the one-record message and
                // returns false without reloading. A success reloads the table.
                if (m_Ids.Count <= 1)
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Beim Kopieren des Datensatzes ist ein Fehler aufgetreten!"));
                else
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Beim Kopieren der Datensätze ist ein Fehler aufgetreten!\r\nEs konnten nicht alle Datensätze kopiert werden."));
                    m_FormHaupt.cmTabelleNeuLaden(null, null);
                }

                return false;
            }

            SYVELIO.MeldungsFenster.Zeigen(string.Format("Kopieren erfolgreich."));
            m_FormHaupt.cmTabelleNeuLaden(null, null);

            return true;
        }

        /// <summary>
        /// Needs exactly one record, or the parent ID in the substructure case. The substructure
        /// flag is kept in m_fgUnterstruktur after the write-mode check. The dialog result is not
        /// evaluated, so the main table is not reloaded here.
        /// </summary>
        public bool BetreuungenBearbeiten(bool fgUnterstuktur)
        {
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return false;
            }

            m_fgUnterstruktur = fgUnterstuktur;

            if (!m_fgUnterstruktur)
            {
                DataGridViewSelectedRowCollection rows = m_FormHaupt.m_DataGrid.SelectedRows;
                if (rows.Count != 1)
                {
                    SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie genau einen Datensatz!");
                    return false;
                }

                string sSpaltenName = "ID_GUID";
                int iSpaltenIndex = SpaltenIndex(m_FormHaupt.m_DataGrid, sSpaltenName, true);
                if (iSpaltenIndex == -1)
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht finden!", sSpaltenName));
                    return false;
                }

                m_Id = rows[0].Cells[iSpaltenIndex].Value.ToString().Trim();
            }
            else
            {
                m_Id = m_FormHaupt.m_TabellenInfo.MutterIdWert;
            }

            if (!HoleBetreuungen())
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Betreuungen konnten nicht ermittelt werden!"));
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
    }
}
