/*
 * Moves view records ("Sichten") between tables of the Access database reached through
 * m_FormHaupt.m_DB, and links view lists from a user-chosen external .mdb. For the migration,
 * HoleAlteSichten loads the distinct view names and their paths into m_SichtenErstellen.
 * MigriereBenutzerSichten then collects ALTER, CREATE INDEX and UPDATE statements in m_SQLs, using
 * ids resolved by HoleProjektBenutzer and HoleRechte, logs them and runs them together. The grid
 * actions read the selected row's key into m_ProjektId, create or drop a per-project view
 * V_Sichten_{ID} over the external T_Sicht, record it in T_ViewPfade and rebuild a stored
 * procedure as a UNION of all such views; HoleSichten reads that procedure to fill or empty
 * T_Sicht. Each query here reads through the single m_DB.Reader, and each path closes it before
 * the next query is issued.
 */
using SYVELIO;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace syneVo
{

    /// <summary>
    /// Klasse zur Verwaltung der Benutzerrechte in der Anwendung cvUDV
    /// </summary>
    public partial class RechteVwg
    {
        /// <summary>
        /// Holt die aus cvUDV Versionen vor v.1.1.? verwendeten Sichten
        /// </summary>
        private bool HoleAlteSichten()
        {
            // The existing list is cleared rather than replaced, so MigriereBenutzerSichten, which
            // reads m_SichtenErstellen, sees only the rows loaded by this call.
            if (m_SichtenErstellen != null)
            {
                m_SichtenErstellen.Clear();
            }
            else
            {
                m_SichtenErstellen = new List<Sicht>();
            }

            // Alle Sichten holen, die noch verwendet werden
            string strSQL = string.Format("SELECT DISTINCT ProjektId, SichtName FROM T_Sichten ORDER BY ProjektId, SichtName");
            // On a failed query the reader is still closed before returning false, because every
            // later query also reads through m_DB.Reader.
            if (!m_FormHaupt.m_DB.SQLAbfrage(strSQL))
            {
                m_FormHaupt.m_DB.Reader.Close();
                return false;
            }
            // An empty T_Sichten counts as success and leaves the list empty;
            // MigriereBenutzerSichten then stops for any project user that still carries a view
            // name.
            if (!m_FormHaupt.m_DB.Reader.HasRows)
            {
                m_FormHaupt.m_DB.Reader.Close();
                return true;
            }
            // DISTINCT with ORDER BY yields one Sicht per (ProjektId, SichtName) pair, sorted by
            // project and then by name; the Sicht constructor receives the name first and the
            // project id second.
            while (m_FormHaupt.m_DB.Reader.Read())
            {
                string strProjektId = m_FormHaupt.m_DB.Reader["ProjektId"].ToString();
                Sicht sicht = new Sicht(m_FormHaupt.m_DB.Reader["SichtName"].ToString(), strProjektId);
                m_SichtenErstellen.Add(sicht);
            }
            // The first result set is read completely and its reader closed before the loop below,
            // since the path queries in that loop also read through m_DB.Reader.
            m_FormHaupt.m_DB.Reader.Close();

            //Themenpfade einlesen
            foreach (Sicht sicht in m_SichtenErstellen)
            {
                // One query per view fetches its paths; SQLText escapes single quotes in the
                // project id and the name, so each value stays a single string literal.
                string strSQL2 = string.Format("SELECT Pfad FROM T_Sichten WHERE ProjektId = '{0}' AND SichtName = '{1}' ORDER BY Pfad", SQLText(sicht.m_ProjektId), SQLText(sicht.m_SichtName));
                if (!m_FormHaupt.m_DB.SQLAbfrage(strSQL2))
                {
                    m_FormHaupt.m_DB.Reader.Close();
                    return false;
                }
                // A view without paths keeps an empty m_Pfade list and the loop moves on; only a
                // failed query aborts the whole load with false.
                if (!m_FormHaupt.m_DB.Reader.HasRows)
                {
                    m_FormHaupt.m_DB.Reader.Close();
                    continue;
                }
                while (m_FormHaupt.m_DB.Reader.Read())
                {
                    // Paths are trimmed before they are stored, and each Themenpfad is tied to its
                    // view through m_SichtId, the same id the migration later writes to project
                    // users.
                    string strPfad = m_FormHaupt.m_DB.Reader["Pfad"].ToString().Trim();
                    Themenpfad themenpfad = new Themenpfad(sicht.m_SichtId, strPfad);
                    sicht.m_Pfade.Add(themenpfad);
                }
                m_FormHaupt.m_DB.Reader.Close();
            }
            return true;
        }

        /// <summary>
        /// Migration der Sichten von cvUDV vor v.1.1.? auf cvUDV v.1.1.?
        /// </summary>
        private bool MigriereBenutzerSichten()
        {
            // Requires a preceding HoleAlteSichten call; without it the list is null and the
            // migration returns false before any statement is built.
            if (m_SichtenErstellen == null) { return false; }
            // ---------- Migrationscode -----------

            #region T_Projekte_Benutzer um SichtId erweitern

            // T_Projekte_Benutzer um SichtId erweitern
            m_SQLs = new List<string>();
            // Statements are only collected here, and nothing runs until SQLsAusfuehren at the
            // end. The new column and its index come first in the list because the UPDATEs
            // generated below write into SichtId.
            m_SQLs.Add("ALTER TABLE T_Projekte_Benutzer ADD COLUMN `SichtId` GUID");
            // Indizes auf SichtId
            m_SQLs.Add("CREATE INDEX `SichtId` ON `T_Projekte_Benutzer` (`SichtId`)");

            // HoleProjektBenutzer refills m_ProjektBenutzer from T_Projekte_Benutzer; if that read
            // fails, the migration ends with nothing executed.
            if (!HoleProjektBenutzer())
            {
                return false;
            }

            foreach (ProjektBenutzer projektbenutzer in m_ProjektBenutzer)
            {
                // DBNull view names were read as empty strings, so users without a view are
                // skipped here and get no UPDATE.
                if (!string.IsNullOrWhiteSpace(projektbenutzer.m_SichtName))
                {
                    bool bNeueSichtIdErmittelt = false;
                    foreach (Sicht sicht in m_SichtenErstellen)
                    {
                        // A match needs both the name and the project id to be exactly equal
                        // strings, including case; the first matching view supplies the id.
                        if (projektbenutzer.m_SichtName == sicht.m_SichtName && projektbenutzer.m_ProjektId == sicht.m_ProjektId)
                        {
                            projektbenutzer.m_SichtId = sicht.m_SichtId;
                            bNeueSichtIdErmittelt = true;
                            break;
                        }
                    }
                    // One user whose view name has no match aborts the whole migration. Because
                    // the statements have only been collected, neither the ALTER TABLE nor any
                    // UPDATE has been executed at this point.
                    if (!bNeueSichtIdErmittelt)
                    {
                        return false;
                    }
                }
            }
            foreach (ProjektBenutzer projektbenutzer in m_ProjektBenutzer)
            {
                if (!string.IsNullOrWhiteSpace(projektbenutzer.m_SichtName))
                {
                    // The user id is brought into braced form by stripping braces and re-adding
                    // them, so "1A2B" and "{1A2B}" both become "{1A2B}" in the WHERE literal.
                    string strSQL = string.Format("UPDATE T_Projekte_Benutzer SET SichtId = '{0}' WHERE ProjektBenutzerId = '{1}'", projektbenutzer.m_SichtId, "{" + projektbenutzer.m_ProjektBenutzerId.Replace("{", "").Replace("}", "") + "}");
                    m_SQLs.Add(strSQL);
                }
            }
            #endregion

            #region T_Rechte_Gruppen_Rechte
            // HoleRechte loads every right of type 'Sichten' and resolves its stored view name to
            // a SichtId, which it places in m_RechteId.
            if (!HoleRechte())
            {
                return false;
            }
            foreach (RechtegruppenRecht rechtegruppenrecht in m_Rechte)
            {
                // Rights whose view name found no T_Sichten row, or whose lookup query failed,
                // have no m_RechteId and keep their old value in the table.
                if (string.IsNullOrWhiteSpace(rechtegruppenrecht.m_RechteId))
                {
                    continue;
                }
                // This rewrites RechteId from the old view name (m_Recht, escaped) to the braced
                // view id, limited to the right's group, whose id is brace-normalised like the
                // user id above. For example, name "Basis" in group "G1" with SichtId "X" gives
                // SET RechteId = '{X}' WHERE RechteId = 'Basis' AND GruppenId = '{G1}'.
                string strSQL = string.Format("UPDATE T_Rechte_Gruppen_Rechte SET RechteId = '{0}' WHERE RechteId = '{1}' AND GruppenId = '{2}'", "{" + rechtegruppenrecht.m_RechteId.Replace("{", "").Replace("}", "") + "}", SQLText(rechtegruppenrecht.m_Recht), "{" + rechtegruppenrecht.m_GruppenId.Replace("{", "").Replace("}", "") + "}");
                m_SQLs.Add(strSQL);
            }
            #endregion

            // The whole statement list is written to the log before execution, so the complete
            // migration script is recorded even if execution fails partway.
            SchreibeSQLs();
            if (!SQLsAusfuehren())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Replaces the contents of m_ProjektBenutzer with every row of T_Projekte_Benutzer,
        /// reading each column through ToString so that DBNull values become empty strings. It
        /// returns false only when the query itself fails, and true for an empty table.
        /// </summary>
        private bool HoleProjektBenutzer()
        {
            if (m_ProjektBenutzer != null)
            {
                m_ProjektBenutzer.Clear();
            }
            else
            {
                m_ProjektBenutzer = new List<ProjektBenutzer>();
            }

            string strSQL = string.Format("SELECT ProjektBenutzerId, ProjektId, BenutzerId, GruppenId, SichtName FROM T_Projekte_Benutzer");
            if (!m_FormHaupt.m_DB.SQLAbfrage(strSQL))
            {
                m_FormHaupt.m_DB.Reader.Close();
                return false;
            }

            if (!m_FormHaupt.m_DB.Reader.HasRows)
            {
                m_FormHaupt.m_DB.Reader.Close();
                return true;
            }

            while (m_FormHaupt.m_DB.Reader.Read())
            {
                ProjektBenutzer projektBenutzer = new ProjektBenutzer();
                projektBenutzer.m_ProjektBenutzerId = m_FormHaupt.m_DB.Reader["ProjektBenutzerId"].ToString();
                projektBenutzer.m_ProjektId = m_FormHaupt.m_DB.Reader["ProjektId"].ToString();
                projektBenutzer.m_BenutzerId = m_FormHaupt.m_DB.Reader["BenutzerId"].ToString();
                projektBenutzer.m_GruppenId = m_FormHaupt.m_DB.Reader["GruppenId"].ToString();
                projektBenutzer.m_SichtName = m_FormHaupt.m_DB.Reader["SichtName"].ToString();
                m_ProjektBenutzer.Add(projektBenutzer);
            }
            m_FormHaupt.m_DB.Reader.Close();
            return true;
        }
        /// <summary>
        /// Builds m_Rechte in two passes. The first pass reads all group rights of type 'Sichten'
        /// together with the group's project. The second runs one T_Sichten lookup per right to
        /// turn its stored view name into a SichtId. Lookup problems are logged and skipped, so the
        /// method returns false only when the first query fails.
        /// </summary>
        private bool HoleRechte()
        {
            m_Rechte = new List<RechtegruppenRecht>();

            // The LEFT JOIN keeps rights whose group has no T_Rechte_Gruppen row; their ProjektId
            // reads as an empty string, and their lookup below searches T_Sichten for an empty
            // project id. ORDER BY 1, 2, 3 sorts by column position: project, then group, then
            // right.
            string strSQL = $@"
SELECT
rg.ProjektId,
rgr.GruppenId,
rgr.RechteId
FROM
T_Rechte_Gruppen_Rechte rgr
LEFT JOIN T_Rechte_Gruppen rg ON rg.GruppenId = rgr.GruppenId
WHERE
rgr.RechteArt = 'Sichten'
ORDER BY
1, 2, 3
";
            if (!m_FormHaupt.m_DB.SQLAbfrage(strSQL))
            {
                m_FormHaupt.m_DB.Reader.Close();
                return false;
            }

            if (!m_FormHaupt.m_DB.Reader.HasRows)
            {
                m_FormHaupt.m_DB.Reader.Close();
                return true;
            }

            while (m_FormHaupt.m_DB.Reader.Read())
            {
                RechtegruppenRecht rechtegruppenrecht = new RechtegruppenRecht();
                rechtegruppenrecht.m_ProjektId = m_FormHaupt.m_DB.Reader["ProjektId"].ToString();
                rechtegruppenrecht.m_GruppenId = m_FormHaupt.m_DB.Reader["GruppenId"].ToString();
                rechtegruppenrecht.m_Recht = m_FormHaupt.m_DB.Reader["RechteId"].ToString(); // noch der Name, wird unten geaendert
                m_Rechte.Add(rechtegruppenrecht);
            }
            // The first reader is closed before the lookup loop because every lookup reads through
            // the same m_DB.Reader.
            m_FormHaupt.m_DB.Reader.Close();

            foreach (RechtegruppenRecht rechtegruppenrecht in m_Rechte)
            {
                strSQL = $@"
SELECT
s.SichtId
FROM
T_Sichten s
WHERE
s.ProjektId = '{SQLText(rechtegruppenrecht.m_ProjektId)}'
AND s.SichtName = '{SQLText(rechtegruppenrecht.m_Recht)}'
";
                // A failed lookup is logged at error level together with its SQL and then skipped
                // instead of ending the method; when m_Log is null nothing is logged.
                if (!m_FormHaupt.m_DB.SQLAbfrage(strSQL))
                {
                    m_FormHaupt.m_DB.Reader.Close();
                    m_Log?.Eintrag(Log.Wichtigkeit.Fehler, $"        \t  Fehler bei SQL:\r\n\r\n{strSQL}\r\n");
                    continue;
                }

                // A view name with no row in T_Sichten for its project leaves m_RechteId unset, so
                // the migration skips the UPDATE for that right.
                if (!m_FormHaupt.m_DB.Reader.HasRows)
                {
                    m_FormHaupt.m_DB.Reader.Close();
                    m_Log?.Eintrag(Log.Wichtigkeit.Fehler, $"        \t  SQL liefert keine Werte:\r\n\r\n{strSQL}\r\n");
                    continue;
                }

                // T_Sichten can hold one row per path for the same project and name (see the path
                // query in HoleAlteSichten), and only the first row's SichtId is taken.
                if (m_FormHaupt.m_DB.Reader.Read())
                {
                    rechtegruppenrecht.m_RechteId = m_FormHaupt.m_DB.Reader["SichtId"].ToString();
                }
                m_FormHaupt.m_DB.Reader.Close();
            }

            return true;
        }

        /// <summary>
        /// Writes each entry of m_SQLs to the log at information level, one entry per statement,
        /// without executing anything; nothing is written when m_Log is null.
        /// </summary>
        private void SchreibeSQLs()
        {
            foreach (string strSQL in m_SQLs)
            {
                m_Log?.Eintrag(Log.Wichtigkeit.Information, $"      \t  {strSQL}");
            }
        }

        /// <summary>
        /// Loescht die ausgewaehlte Sicht
        /// </summary>
        public bool SichtLoeschen()
        {
            // Outside write mode the method shows a notice and returns true without touching the
            // data, whereas the other refusals in this method return false.
            if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
            {
                MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return true;
            }
            DataGridViewSelectedRowCollection selectedRecords = m_FormHaupt.m_DataGrid.SelectedRows;
            // At least one selected row is required; each selected row produces its own DELETE
            // statement.
            if (selectedRecords.Count < 1)
            {
                MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Datensatz!");
                return false;
            }

            // The key column is found by header text: the table's key field is looked up in
            // m_MapFeldInfo, and the first grid column whose header equals either its name or its
            // alias supplies the cell index used for every selected row.
            FeldInfo feldInfo = (FeldInfo)m_FormHaupt.m_MapFeldInfo[m_FormHaupt.m_TabellenInfo.SchluesselFeld];
            int iIdSpalte = -1;
            foreach (DataGridViewColumn column in m_FormHaupt.m_DataGrid.Columns)
            {
                if (column.HeaderText == feldInfo.Name || column.HeaderText == feldInfo.FeldAlias)
                {
                    iIdSpalte = column.Index;
                    break;
                }
            }
            if (iIdSpalte == -1)
            {
                MeldungsFenster.Zeigen($"kann Id Spalte nicht finden!");
                return false;
            }

            m_SQLs = new List<string>();
            foreach (DataGridViewRow selectedRecord in selectedRecords)
            {
                // In Access SQL, & concatenates strings, so a row is deleted when its SichtName
                // directly followed by its ProjektId equals the grid key. For example, name
                // "Basis" with id "{P1}" matches the key "Basis{P1}".
                m_SQLs.Add(string.Format("DELETE FROM T_Sichten WHERE SichtName & ProjektId = '{0}'", SQLText(selectedRecord.Cells[iIdSpalte].Value.ToString())));
            }
            if (!SQLsAusfuehren())
            {
                string strTextMehrzahl = "";
                // The message is singular for zero or one statements and plural otherwise;
                // m_SQLs.Count equals the number of selected rows.
                if (m_SQLs.Count <= 1)
                {
                    strTextMehrzahl = "Sicht konnte";
                }
                else
                {
                    strTextMehrzahl = "Sichten konnten";
                }
                MeldungsFenster.Zeigen($"{strTextMehrzahl} nicht gelöscht werden!");
                return false;
            }

            // Tabelle neu holen
            m_FormHaupt.cmTabelleNeuLaden(null, null);

            return true;
        }

        /// <summary>
        /// Bindet die Sichten aus cvMapGuideAdmin.mdb über eine View ein
        /// </summary>
        public bool SichtenSichtAnlegen()
        {
            // Exactly one row is required because its key value becomes m_ProjektId, which names
            // the view created below.
            DataGridViewSelectedRowCollection selectedRecords = m_FormHaupt.m_DataGrid.SelectedRows;
            if (selectedRecords.Count != 1)
            {
                MeldungsFenster.Zeigen("Bitte wählen Sie genau einen Datensatz!");
                return false;
            }

            FeldInfo feldInfo = (FeldInfo)m_FormHaupt.m_MapFeldInfo[m_FormHaupt.m_TabellenInfo.SchluesselFeld];
            int iIdSpalte = -1;
            foreach (DataGridViewColumn column in m_FormHaupt.m_DataGrid.Columns)
            {
                if (column.HeaderText == feldInfo.Name || column.HeaderText == feldInfo.FeldAlias)
                {
                    iIdSpalte = column.Index;
                    break;
                }
            }
            if (iIdSpalte == -1)
            {
                MeldungsFenster.Zeigen($"kann Id Spalte nicht finden!");
                return false;
            }

            // The key is kept in m_ProjektId, where SichtenViewErstellen reads it; HoleProjektName
            // is called without arguments once it has been set.
            m_ProjektId = selectedRecords[0].Cells[iIdSpalte].Value.ToString();

            // Projektnamen zur übergebenen ProjektId holen
            if (!HoleProjektName())
            {
                MeldungsFenster.Zeigen($"Fehler beim Holen des Projektnamens!");
                return false;
            }

            //## cvMapGuideAdmin.mdb holen

            // Pfad zur cvMapGuideAdmin.mdb holen
            string strMapGuideAdminPfad = "";
            OpenFileDialog openFileDialog = new OpenFileDialog();

            openFileDialog.InitialDirectory = Program.ProgPfad;
            openFileDialog.CheckFileExists = true;
            openFileDialog.Multiselect = false;
            openFileDialog.Title = "Wählen Sie die allgemeine cvMapGuideAdmin.mdb! ([MapGuideServer]" + @"\" + @"_www" + @"\" + @"_anwendungsdateien" + @"\" + @"App_Data" + @"\" + @"cvMapGuideAdmin.mdb)";
            openFileDialog.Filter = "cvMapGuideAdmin (cvMapGuideAdmin.mdb)|cvMapGuideAdmin.mdb";

            // Cancelling the dialog ends the method with false and no message; nothing has been
            // changed up to this point.
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                strMapGuideAdminPfad = openFileDialog.FileName;
            }
            else
            {
                return false;
            }

            // Mit cvMapGuideAdmin verbinden
            bool bAdoNetXP = false;
            // MDBVerbinden fills the connection field passed by reference, and that connection is
            // used next to list the tables of the external file.
            if (!MDBVerbinden(strMapGuideAdminPfad, ref m_DBMapGuideAdmin, ref bAdoNetXP))
            {
                MeldungsFenster.Zeigen($"Keine Verbindung zu cvMapGuideAdmin.mdb möglich!");
                return false;
            }

            // Tabellen holen aus cvMapGuideAdmin.mdb
            if (m_DBMapGuideAdminTabellen == null)
            {
                m_DBMapGuideAdminTabellen = new System.Data.DataTable();
            }
            // GetSchema("Tables") on the open connection returns a DataTable describing the
            // external file's tables, replacing whatever the field held before.
            m_DBMapGuideAdminTabellen = m_DBMapGuideAdmin.Verbindung.GetSchema("Tables");

            // ProjektId holen aus cvMapGuideAdmin.mdb
            int iIdMapGuideAdmin = ProjektIdMapGuideAdmin();
            // A negative id means the project could not be found in the external file; a valid
            // integer id is needed for the WHERE clause of the view.
            if (iIdMapGuideAdmin < 0)
            {
                MeldungsFenster.Zeigen($"Projekt Id aus der cvMapGuideAdmin.mdb konnte nicht ermittelt werden! Stimmen die Projektnamen überein?");
                return false;
            }

            //## View in cvUDV.mdb erstellen mit Fremddaten der cvMapGuideAdmin

            // View erstellen
            if (!SichtenViewErstellen(strMapGuideAdminPfad, iIdMapGuideAdmin))
            {
                MeldungsFenster.Zeigen($"Fehler beim Erstellen der Sicht!");
                return false;
            }

            // Sicht-Prozedur neu erstellen auf Basis der View
            if (!SichtenProzedurNeuErstellen())
            {
                // The old procedure is dropped before the new one is created, so when this rebuild
                // fails the view created above remains and the procedure may be absent.
                MeldungsFenster.Zeigen($"Fehler beim Erstellen der Prozedur!");
                return false;
            }

            // The grid is reloaded only after both the view and the procedure have been built
            // successfully.
            m_FormHaupt.cmTabelleNeuLaden(null, null);
            MeldungsFenster.Zeigen($"cvMapGuideAdmin.mdb erfolgreich eingebunden!");

            return true;
        }

        /// <summary>
        /// Entfernt die Verknüpfung zu cvMapGuideAdmin.mdb (die View)
        /// </summary>
        public bool SichtenSichtLoeschen()
        {
            // The same single-row rule and key-column search as in SichtenSichtAnlegen apply; no
            // file dialog is needed because removal depends only on the project id.
            DataGridViewSelectedRowCollection selectedRecords = m_FormHaupt.m_DataGrid.SelectedRows;
            if (selectedRecords.Count != 1)
            {
                MeldungsFenster.Zeigen("Bitte wählen Sie genau einen Datensatz!");
                return false;
            }

            FeldInfo feldInfo = (FeldInfo)m_FormHaupt.m_MapFeldInfo[m_FormHaupt.m_TabellenInfo.SchluesselFeld];
            int iIdSpalte = -1;
            foreach (DataGridViewColumn column in m_FormHaupt.m_DataGrid.Columns)
            {
                if (column.HeaderText == feldInfo.Name || column.HeaderText == feldInfo.FeldAlias)
                {
                    iIdSpalte = column.Index;
                    break;
                }
            }
            if (iIdSpalte == -1)
            {
                MeldungsFenster.Zeigen($"kann Id Spalte nicht finden!");
                return false;
            }

            m_ProjektId = selectedRecords[0].Cells[iIdSpalte].Value.ToString();

            //## View in cvUDV.mdb löschen

            // View löschen
            if (!SichtenViewLoeschen())
            {
                MeldungsFenster.Zeigen($"Fehler beim Loeschen der Sicht!");
                return false;
            }

            // Sicht-Prozedur neu erstellen auf Basis der View
            if (!SichtenProzedurNeuErstellen())
            {
                // The procedure is rebuilt after the drop so that its UNION no longer lists this
                // project's view; if that view was the last one, the dummy view takes its place.
                MeldungsFenster.Zeigen($"Fehler beim Erstellen der Prozedur!");
                return false;
            }

            m_FormHaupt.cmTabelleNeuLaden(null, null);
            MeldungsFenster.Zeigen($"Verknüpfung zu cvMapGuideAdmin.mdb erfolgreich entfernt!");

            return true;
        }

        /// <summary>
        /// ViewName = 'V_Sichten_{' + ProjektId + '}'
        /// </summary>
        private bool SichtenViewErstellen(string cvMapGuideAdminPfad, int IdMapGuideAdmin)
        {
            // Without a project id no view name can be formed, so nothing is dropped or created.
            if (string.IsNullOrWhiteSpace(m_ProjektId))
            {
                return false;
            }

            // Alte View löschen
            SQLAusfuehren($"DROP VIEW `V_Sichten_{"{" + m_ProjektId.ToUpper() + "}"}`", false);

            // The view name uses the upper-cased project id in braces, so id "ab12" gives
            // `V_Sichten_{AB12}`; any old view of that name was dropped just before with its
            // result ignored. The IN clause makes Access read T_Sicht from the external file at
            // the given path, returning distinct names as SichtName and the project id as a
            // constant column, filtered by the external integer id.
            string strSQLView = $@"
CREATE VIEW `V_Sichten_{"{" + m_ProjektId.ToUpper() + "}"}` AS
SELECT DISTINCT Name as SichtName, '{"{" + m_ProjektId.ToUpper() + "}"}' as ProjektId
FROM T_Sicht IN '{SQLText(cvMapGuideAdminPfad)}'
WHERE ProjektId = {IdMapGuideAdmin}";

            // Only the CREATE VIEW result decides success. The T_ViewPfade delete and insert that
            // follow ignore their results, so the method returns true even if recording the path
            // fails.
            if (!SQLAusfuehren(strSQLView))
            {
                return false;
            }

            // Alte Pfade für die View löschen
            SQLAusfuehren($"DELETE FROM `T_ViewPfade` WHERE ViewName = 'V_Sichten_{"{" + m_ProjektId.ToUpper() + "}"}'", false);

            // Neuen Pfad für die View in die Viewverwaltung einfügen
            SQLAusfuehren($"INSERT INTO `T_ViewPfade` (ViewName, Pfad, ProjektId) VALUES ('V_Sichten_{"{" + m_ProjektId.ToUpper() + "}"}', '{SQLText(cvMapGuideAdminPfad)}', '{"{" + m_ProjektId.ToUpper() + "}"}')", false);

            return true;
        }

        /// <summary>
        /// Drops the project's view and its T_ViewPfade row, ignoring both results; it returns
        /// false only for a blank m_ProjektId, so a view that never existed still counts as
        /// removed.
        /// </summary>
        private bool SichtenViewLoeschen()
        {
            if (string.IsNullOrWhiteSpace(m_ProjektId))
            {
                return false;
            }

            // View löschen
            SQLAusfuehren($"DROP VIEW `V_Sichten_{"{" + m_ProjektId.ToUpper() + "}"}`", false);

            // Pfade für die View löschen
            SQLAusfuehren($"DELETE FROM `T_ViewPfade` WHERE ViewName = 'V_Sichten_{"{" + m_ProjektId.ToUpper() + "}"}'", false);

            return true;
        }

        /// <summary>
        /// Rebuilds the stored procedure as a UNION over all current per-project views, after
        /// SichtenBereinigen has run on the main database. Callers reload the grid only when this
        /// returns true.
        /// </summary>
        private bool SichtenProzedurNeuErstellen()
        {
            //## Unbehandelte Sichten bereinigen!

            SichtenBereinigen(m_FormHaupt.m_DB);

            //## Prozedur neu erstellen!

            List<string> views = new List<string>();
            // Views für Sichten holen!
            foreach (string strTabelle in m_FormHaupt.m_DB.Tabellen)
            {
                // The dummy view is left out and is used only when no project view exists, so the
                // procedure always has at least one SELECT. Contains matches "V_Sichten_" anywhere
                // in a table name.
                if (strTabelle != "V_Sichten_Dummy")
                {
                    if (strTabelle.Contains("V_Sichten_"))
                    {
                        views.Add(strTabelle);
                    }
                }
            }
            if (views.Count < 1)
            {
                views.Add("V_Sichten_Dummy");
            }

            // The procedure is dropped with its result ignored, so the CREATE below works whether
            // or not it already existed.
            SQLAusfuehren($"DROP PROCEDURE `cvMapGuideAdmin_T_Sicht`", false);

            string strSQLProzedur = "CREATE PROCEDURE `cvMapGuideAdmin_T_Sicht` AS ";
            // Every view except the last is followed by UNION, and ORDER BY is appended once at
            // the end to sort the combined rows. With views A and B the text becomes SELECT * FROM
            // `A` UNION SELECT * FROM `B` ORDER BY `ProjektId`, `SichtName`. SELECT * requires
            // every view to expose the SichtName and ProjektId columns that SichtenViewErstellen
            // creates.
            for (int i = 0; i < views.Count; i++)
            {
                if (i < views.Count - 1)
                {
                    strSQLProzedur += $"SELECT * FROM `{views[i]}` UNION ";
                }
                else
                {
                    strSQLProzedur += $"SELECT * FROM `{views[i]}` ORDER BY `ProjektId`, `SichtName`";
                }
            }

            if (!SQLAusfuehren(strSQLProzedur))
            {
                // On failure the generated SQL text itself is shown to the user.
                MeldungsFenster.Zeigen(strSQLProzedur);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Copies the rows delivered by the union procedure into T_Sicht. HoleSichten fills
        /// m_SichtenErstellen, then one INSERT per view is collected in m_SQLs, and all of them run
        /// in a single SQLsAusfuehren call.
        /// </summary>
        private bool SichtenTabelleErstellen()
        {
            if (m_SichtenErstellen != null)
            {
                m_SichtenErstellen.Clear();
            }
            else
            {
                m_SichtenErstellen = new List<Sicht>();
            }
            if (!HoleSichten(m_SichtenErstellen))
            {
                return false;
            }
            if (m_SichtenErstellen == null) { return false; }

            // Erstelle Sichten SQLs
            if (m_SQLs != null)
            {
                m_SQLs.Clear();
            }
            else
            {
                m_SQLs = new List<string>();
            }

            // Füge in T_Sicht ein
            foreach (Sicht sicht in m_SichtenErstellen)
            {
                // The comparison uses the trimmed string from HoleSichten, so only the exact text
                // "-1" is skipped.
                if (sicht.m_ProjektId != "-1") // keine Sichten ohne Projektzugriff
                {
                    m_SQLs.Add(string.Format("INSERT INTO T_Sicht (SichtName, ProjektId) VALUES('{0}', '{1}')", SQLText(sicht.m_SichtName), SQLText(sicht.m_ProjektId)));
                }
            }

            // SQLs ausführen
            if (!SQLsAusfuehren())
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Removes rows from T_Sicht. When m_AlleSichtenLoeschen is set, a single DELETE empties
        /// the table; otherwise one DELETE is issued per name and project pair delivered by the
        /// union procedure. The list is loaded even in the delete-all case, so a failed read of the
        /// procedure still stops the method.
        /// </summary>
        private bool SichtenTabelleLoeschen()
        {
            if (m_SichtenLoeschen != null)
            {
                m_SichtenLoeschen.Clear();
            }
            else
            {
                m_SichtenLoeschen = new List<Sicht>();
            }
            if (!HoleSichten(m_SichtenLoeschen))
            {
                return false;
            }
            if (m_SichtenLoeschen == null) { return false; }

            // Erstelle Sichten SQLs
            if (m_SQLs != null)
            {
                m_SQLs.Clear();
            }
            else
            {
                m_SQLs = new List<string>();
            }

            // Alle Sichten löschen
            if (m_AlleSichtenLoeschen)
            {
                m_SQLs.Add(string.Format("DELETE FROM T_Sicht"));
            }
            else // einzelne Sichten löschen
            {
                foreach (Sicht sicht in m_SichtenLoeschen)
                {
                    m_SQLs.Add(string.Format("DELETE FROM T_Sicht WHERE SichtName = '{0}' AND ProjektId = '{1}'", SQLText(sicht.m_SichtName), SQLText(sicht.m_ProjektId)));
                }
            }

            // SQLs ausführen
            if (!SQLsAusfuehren())
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Clears the given list and fills it with trimmed SichtName and ProjektId pairs read from
        /// the union procedure, sorted by project and then name (ORDER BY 2, 1 refers to column
        /// positions). An empty result counts as success and leaves the list empty. Both callers
        /// pass a non-null list and read it afterwards.
        /// </summary>
        private bool HoleSichten(List<Sicht> Sichten)
        {
            if (Sichten != null)
            {
                Sichten.Clear();
            }
            else
            {
                Sichten = new List<Sicht>();
            }

            // Sichten aus MapGuide holen...
            string strSQL = string.Format("SELECT SichtName, ProjektId FROM cvMapGuideAdmin_T_Sicht ORDER BY 2, 1");

            if (!m_FormHaupt.m_DB.SQLAbfrage(strSQL))
            {
                m_FormHaupt.m_DB.Reader.Close();
                return false;
            }
            if (!m_FormHaupt.m_DB.Reader.HasRows)
            {
                m_FormHaupt.m_DB.Reader.Close();
                return true;
            }
            while (m_FormHaupt.m_DB.Reader.Read())
            {
                string strSichtName = m_FormHaupt.m_DB.Reader["SichtName"].ToString().Trim();
                string strProjektId = m_FormHaupt.m_DB.Reader["ProjektId"].ToString().Trim();
                Sichten.Add(new Sicht(strSichtName, strProjektId));
            }
            m_FormHaupt.m_DB.Reader.Close();

            return true;
        }

        /// <summary>
        /// Imports project parameters from a project-specific external .mdb into
        /// T_Projekte_Parameter for the selected project. The user decides how to treat existing
        /// parameters before the file is chosen, and old rows are deleted only after the new
        /// statements have been generated.
        /// </summary>
        public bool ProjektParameterEinkopieren()
        {
            // Stays false unless the user agrees to overwrite; it is passed to
            // ErzeugeParameterSQLs and also controls the DELETE further down.
            bool bParameterLoeschen = false;

            DataGridViewSelectedRowCollection selectedRecords = m_FormHaupt.m_DataGrid.SelectedRows;
            if (selectedRecords.Count != 1)
            {
                MeldungsFenster.Zeigen("Bitte wählen Sie genau einen Datensatz!");
                return false;
            }
            FeldInfo feldInfo = (FeldInfo)m_FormHaupt.m_MapFeldInfo[m_FormHaupt.m_TabellenInfo.SchluesselFeld];
            int iIdSpalte = -1;
            foreach (DataGridViewColumn column in m_FormHaupt.m_DataGrid.Columns)
            {
                if (column.HeaderText == feldInfo.Name || column.HeaderText == feldInfo.FeldAlias)
                {
                    iIdSpalte = column.Index;
                    break;
                }
            }
            if (iIdSpalte == -1)
            {
                MeldungsFenster.Zeigen($"kann Id Spalte nicht finden!");
                return false;
            }
            m_ProjektId = selectedRecords[0].Cells[iIdSpalte].Value.ToString();

            // Prüfen, ob die Zieltabelle leer ist
            string strPruefung = PruefeObProjektParameterLeer();
            // "FEHLER" asks whether to continue anyway, and Yes proceeds without deleting. "NEIN"
            // offers Yes to delete the existing rows, No to keep them and load them via
            // HoleVorhandeneParameter(true), and Cancel to abort. "JA", meaning an empty table,
            // goes straight on.
            if (strPruefung == "FEHLER")
            {
                if (MessageBox.Show($"Beim Ermitteln der aktuellen Parameter ist ein Fehler aufgetreten, möchten Sie dennoch fortfahren?" + "\r\nHinweis: Wenn Sie fortfahren werden eventuell vorhandene Parameter überschrieben!", "Projektparameter einlesen", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                {
                    return false;
                }
            }
            else if (strPruefung == "NEIN")
            {
                DialogResult dr = MessageBox.Show($"Es sind schon Parameter vorhanden, möchten Sie, dass diese überschrieben bzw. gelöscht werden?", "Projektparameter einlesen", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (dr == DialogResult.Yes)
                {
                    bParameterLoeschen = true;
                }
                else if (dr == DialogResult.Cancel)
                {
                    return false;
                }
                else if (dr == DialogResult.No)
                {
                    // Vorhandene Parameter ermitteln
                    if (!HoleVorhandeneParameter(true))
                    {
                        MeldungsFenster.Zeigen($"Die vorhandenen Parameter konnten nicht ermittelt werden!");
                        return false;
                    }
                }
            }

            // Pfad zur cvMapGuideAdmin.mdb holen
            string strMapGuideAdminPfad = "";
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.InitialDirectory = Program.ProgPfad;
            openFileDialog.CheckFileExists = true;
            openFileDialog.Multiselect = false;
            openFileDialog.Title = "Wählen Sie die cvMapGuideAdmin.mdb des Projektes! ([MapGuideServer]" + @"\" + @"Projekte" + @"\" + @"[ProjektName]" + @"\" + @"mdb" + @"\" + @"cvMapGuideAdmin.mdb)";
            openFileDialog.Filter = "cvMapGuideAdmin (cvMapGuideAdmin.mdb)|cvMapGuideAdmin.mdb";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                strMapGuideAdminPfad = openFileDialog.FileName;
            }
            else
            {
                return false;
            }

            // Mit cvMapGuideAdmin verbinden
            bool bAdoNetXP = false;
            if (!MDBVerbinden(strMapGuideAdminPfad, ref m_DBMapGuideAdmin, ref bAdoNetXP))
            {
                MeldungsFenster.Zeigen($"Fehler beim Verbinden mit cvMapGuideAdmin! Pfad: {strMapGuideAdminPfad}");
                return false;
            }

            // Tabellen holen aus cvMapGuideAdmin.mdb
            if (m_DBMapGuideAdminTabellen == null)
            {
                m_DBMapGuideAdminTabellen = new DataTable();
            }
            m_DBMapGuideAdminTabellen = m_DBMapGuideAdmin.Verbindung.GetSchema("Tables");

            // Projektparameter holen
            if (!HoleParameter())
            {
                MeldungsFenster.Zeigen($"Projektparameter konnten nicht geholt werden!");
                return false;
            }

            // SQLs erstellen
            if (!ErzeugeParameterSQLs(true, bParameterLoeschen))
            {
                MeldungsFenster.Zeigen($"Insert-SQLs konnten nicht erstellt werden!");
                return false;
            }

            // Tabelle T_Projekte_Parameter leeren
            if (bParameterLoeschen)
            {
                // This DELETE runs only after HoleParameter and ErzeugeParameterSQLs have
                // succeeded, so a failure while reading or generating leaves the existing
                // parameters in place; it removes only this project's rows.
                if (!SQLAusfuehren($"DELETE FROM T_Projekte_Parameter WHERE ProjektId = '{SQLText(m_ProjektId)}'"))
                {
                    MeldungsFenster.Zeigen($"Die Tabelle der Projektparameter konnte nicht geleert werden!");
                    return false;
                }
            }

            // Projektparameter in T_Projekte_Parameter einlesen
            if (!SQLsAusfuehren())
            {
                // If writing fails at this point after a DELETE, the project's old parameters have
                // already been removed.
                MeldungsFenster.Zeigen($"Fehler beim Schreiben der neuen Projektparameter!");
                return false;
            }

            m_FormHaupt.cmTabelleNeuLaden(null, null);
            MeldungsFenster.Zeigen($"Projektparameter erfolgreich übernommen!");

            return true;
        }

        /// <summary>
        /// Liefert "JA", wenn T_Projekte_Parameter leer ist, 
        /// "NEIN" wenn es Einträge in T_Projekte_Parameter 
        /// gibt und "FEHLER" wenn eine Fehler aufgetreten ist.
        /// </summary>
        private string PruefeObProjektParameterLeer()
        {
            // ProjektId aus dem Formular holen (geschieht in aufrufenden Methode (hier z.B.: ProjektParameterEinkopieren()))

            if (string.IsNullOrWhiteSpace(m_ProjektId))
            {
                // A blank m_ProjektId is reported as "FEHLER", so the caller's error branch also
                // covers a missing project id; the caller compares the result against these exact
                // strings.
                return "FEHLER";
            }

            string strSQL = $"SELECT * FROM T_Projekte_Parameter WHERE ProjektId = '{SQLText(m_ProjektId)}'";
            if (!m_FormHaupt.m_DB.SQLAbfrage(strSQL))
            {
                m_FormHaupt.m_DB.Reader.Close();
                return "FEHLER";
            }
            // HasRows alone decides the answer and no rows are read, so "NEIN" means that at least
            // one row exists for the project.
            if (!m_FormHaupt.m_DB.Reader.HasRows)
            {
                m_FormHaupt.m_DB.Reader.Close();
                return "JA";
            }

            m_FormHaupt.m_DB.Reader.Close();
            return "NEIN";
        }

        /// <summary>
        /// Maskiert Hochkommas für die Verwendung in SQL-Textliteralen
        /// </summary>
    }
}
