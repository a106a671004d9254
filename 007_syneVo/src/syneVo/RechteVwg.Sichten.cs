/*
 * Copies map views for the project selected in the grid from a user-chosen cvMapGuideAdmin.mdb
 * into the local T_Sichten tables, migrates T_Sichten into a view table plus a separate path
 * table, and builds group rights for topic paths. Every copy or migration follows the same
 * pattern: fill in-memory lists (m_SichtenVorhanden for existing views, m_SichtenErstellen for
 * views to create), turn them into INSERT statements in the shared m_SQLs list, then run that list
 * with SQLsAusfuehren. Each method reports failure through its Boolean result, and the public
 * entry points show a message box at the first failure. All local queries share the single
 * m_FormHaupt.m_DB.Reader, and all source queries share m_DBMapGuideAdmin.Reader, so each result
 * set is read to the end and closed before the next query runs.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.IO;
using Microsoft.Win32;

namespace syneVo
{
    public partial class RechteVwg
    { 
        #region Private Methoden
        /// <summary>
        /// Loads one Themenrecht per project, group and topic path into m_ThemenrechteGesamt,
        /// sorted by project, group and path, with the path stored as the RechteId. The list is
        /// cleared or created first, so it holds only this query's rows. It returns false only if
        /// the query fails, and true with an empty list if there are no rows.
        /// </summary>
        private Boolean HoleThemenrechteGesamt()
        {
            if (m_ThemenrechteGesamt != null) { m_ThemenrechteGesamt.Clear(); } else { m_ThemenrechteGesamt = new List<Themenrecht>(); }
            // The WHERE clause tests a column of the joined group table, so topics without a
            // matching group row are filtered out. Each remaining row pairs a topic path with a
            // non-Administrator group of the same project.
            String SQL = String.Format(@"
SELECT
  t.ProjektId,
  g.GruppenId,
  t.Pfad
FROM
  T_Themen t
  LEFT JOIN T_Rechte_Gruppen g ON g.ProjektId = t.ProjektId
WHERE
  g.GruppenName <> 'Administrator'
ORDER BY
  1, 2, 3");
            if (!m_FormHaupt.m_DB.SQLAbfrage(SQL)) { return false; }
            if (!m_FormHaupt.m_DB.Reader.HasRows) { return true; }
            while (m_FormHaupt.m_DB.Reader.Read())
            {
                String ProjektId = m_FormHaupt.m_DB.Reader["ProjektId"].ToString().Trim();
                String GruppenId = m_FormHaupt.m_DB.Reader["GruppenId"].ToString().Trim();
                String RechteId = m_FormHaupt.m_DB.Reader["Pfad"].ToString().Trim();
                m_ThemenrechteGesamt.Add(new Themenrecht(ProjektId, GruppenId, RechteId));
            }
            m_FormHaupt.m_DB.Reader.Close();
            return true;
        }

        /// <summary>
        /// Fills m_SQLs with one INSERT into T_Rechte_Gruppen_Rechte for each entry of
        /// m_ThemenrechteGesamt that has no match in m_ThemenrechteVorhanden. Both lists must
        /// already exist, or the method returns false. An empty total list gives an empty batch and
        /// true.
        /// </summary>
        private Boolean ErzeugeThemenrechteInsertSQLs()
        {
            if (m_SQLs != null) { m_SQLs.Clear(); } else { m_SQLs = new List<String>(); }
            if (m_ThemenrechteVorhanden == null) { return false; }
            if (m_ThemenrechteGesamt == null) { return false; }
            if (m_ThemenrechteGesamt.Count < 1) { return true; }
            foreach (Themenrecht ThemenrechtGesamt in m_ThemenrechteGesamt)
            {
                Boolean fgVorhanden = false;
                foreach (Themenrecht ThemenrechtVorhanden in m_ThemenrechteVorhanden)
                {
                    // A group id must match exactly, but the path is compared without regard to
                    // case. For example, group "5" with path "Abc" counts as present when group
                    // "5" already has "ABC", so no INSERT is made for it.
                    if(ThemenrechtGesamt.m_GruppenId == ThemenrechtVorhanden.m_GruppenId && ThemenrechtGesamt.m_RechteId.ToUpper() == ThemenrechtVorhanden.m_RechteId.ToUpper())
                    {
                        fgVorhanden = true;
                        break;
                    }
                }
                if(!fgVorhanden) { 
                    // Every generated right gets the fixed RechteArt "Themen". Group id and path
                    // pass through SQLText so that quotes in them stay valid inside the SQL
                    // literals.
                    m_SQLs.Add(String.Format("INSERT INTO T_Rechte_Gruppen_Rechte (GruppenId, RechteArt, RechteId) VALUES('{0}', '{1}', '{2}')", SQLText(ThemenrechtGesamt.m_GruppenId), "Themen", SQLText(ThemenrechtGesamt.m_RechteId)));                    
                }                
            }
            return true;
        }    

        /// <summary>
        /// Copies views of the selected project from cvMapGuideAdmin.mdb into the older T_Sichten
        /// layout, where each row holds a view name and, in full mode (fgKomplett), also one path.
        /// All checks, the user's choices, the source file and the source project id come before
        /// any change. Existing rows are deleted only after the source views have been read, so a
        /// failed read leaves T_Sichten untouched. On success the grid is reloaded.
        /// </summary>
        public Boolean SichtenEinkopieren(Boolean fgKomplett)
        {
            // Set only when the user answers Yes to overwriting. It then selects both the DELETE
            // below and the insert-everything branch of ErstelleSichtenSQL.
            Boolean fgVorhandeneSichtenLoeschen = false;

            // prüfen ob nur eine Zeile markiert wurde
            DataGridViewSelectedRowCollection RowCol = m_FormHaupt.m_DataGrid.SelectedRows;
            // Exactly one selected row is required, because that row supplies the project id for
            // every query that follows.
            if (RowCol.Count != 1)
            {
                SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie genau einen Datensatz!");
                return false;
            }
            // prüfen ob Projekt ausgewählt wurde
            FeldInfo IdInfo = (FeldInfo)m_FormHaupt.m_MapFeldInfo[m_FormHaupt.m_TabellenInfo.SchluesselFeld];
            Int32 IndexId = -1;
            foreach (DataGridViewColumn col in m_FormHaupt.m_DataGrid.Columns)
            {
                if (col.HeaderText == IdInfo.Name || col.HeaderText == IdInfo.FeldAlias)
                {
                    IndexId = col.Index;
                    break;
                }
            }
            if (IndexId == -1) { SYVELIO.MeldungsFenster.Zeigen(String.Format("kann Id Spalte nicht finden!")); return false; }
            // Stored as text and used unquoted inside the SQL strings and as the ProjektId of
            // every Sicht built later, so views read from the source file carry the local project
            // id rather than the numeric id of the source.
            m_ProjektId = RowCol[0].Cells[IndexId].Value.ToString();
            // Only the results "FEHLER" and "NEIN" change the flow here. Any other result
            // continues with nothing loaded and nothing marked for deletion.
            String fgVorhandeneSichten = PruefeObTabelleLeer("T_Sichten", true);
            if (fgVorhandeneSichten == "FEHLER")
            {
                if (System.Windows.Forms.MessageBox.Show(String.Format("Beim Ermitteln der aktuellen Sichten ist ein Fehler aufgetreten, möchten Sie dennoch fortfahren?\r\nHinweis: Wenn Sie fortfahren werden eventuell vorhandene Sichten überschrieben!"), "Sichten einkopieren", MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.No) { return false; }
            }
            else if (fgVorhandeneSichten == "NEIN")
            {
                // Yes marks existing views for deletion. No loads them so that only missing views
                // are inserted. Cancel stops without changes.
                System.Windows.Forms.DialogResult Ergebnis = System.Windows.Forms.MessageBox.Show(String.Format("Es sind schon Sichten vorhanden, möchten Sie, dass diese überschrieben bzw. gelöscht werden?"), "Sichten einkopieren", MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (Ergebnis == DialogResult.Yes)
                {
                    fgVorhandeneSichtenLoeschen = true;
                }
                else if (Ergebnis == DialogResult.No)
                {
                    // Loads the existing views in the same mode (names only, or name and path), so
                    // ErstelleSichtenSQL compares like with like.
                    if (!HoleVorhandeneSichten(fgKomplett))
                    {
                        SYVELIO.MeldungsFenster.Zeigen(String.Format("Die vorhandenen Sichten konnten nicht ermittelt werden!"));
                        return false;
                    }
                }
                else if (Ergebnis == DialogResult.Cancel)
                {
                    return false;
                }
            }
            if (!HoleProjektName())
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Holen des Projektnamens!");
                return false;
            }
            // Verbindung zu MapGuideAdmin herstellen
            String strDateiName = "";
            // The user must pick a file named exactly cvMapGuideAdmin.mdb. Closing the dialog ends
            // the method with false before any database change.
            OpenFileDialog OpenFD = new OpenFileDialog();
            OpenFD.InitialDirectory = Program.ProgPfad;
            OpenFD.CheckFileExists = true;
            OpenFD.Multiselect = false;
            OpenFD.Title = @"Wählen Sie die allgemeine cvMapGuideAdmin.mdb! ([MapGuideServer]\_www\_anwendungsdateien\App_Data\cvMapGuideAdmin.mdb)";
            OpenFD.Filter = "cvMapGuideAdmin (cvMapGuideAdmin.mdb)|cvMapGuideAdmin.mdb";
            if (OpenFD.ShowDialog() == DialogResult.OK) { strDateiName = OpenFD.FileName; } else { return false; }
            Boolean fgNeu = false;
            if (!MDBVerbinden(strDateiName, ref m_DBMapGuideAdmin, ref fgNeu))
            {
                SYVELIO.MeldungsFenster.Zeigen("Keine Verbindung zu cvMapGuideAdmin.mdb möglich!");
                return false;
            }
            // The table list of the source database is stored before ProjektIdMapGuideAdmin runs.
            // A negative result from that method means the project was not found in the source.
            if (m_DBMapGuideAdminTabellen == null) { m_DBMapGuideAdminTabellen = new System.Data.DataTable(); }
            m_DBMapGuideAdminTabellen = m_DBMapGuideAdmin.Verbindung.GetSchema("Tables");
            Int32 MapGuideAdminProjektId = ProjektIdMapGuideAdmin();
            if (MapGuideAdminProjektId < 0)
            {
                SYVELIO.MeldungsFenster.Zeigen("Projekt Id aus der cvMapGuideAdmin.mdb konnte nicht ermittelt werden! Stimmen die Projektnamen überein?");
                return false;
            }
            // hole Projekt Sichten
            if (!HoleSichten(MapGuideAdminProjektId, fgKomplett))
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Holen der Sichten!");
                return false;
            }
            // Deletes every T_Sichten row of the project at once. This comes after HoleSichten so
            // that the old rows disappear only once the replacements are in memory.
            if (fgVorhandeneSichtenLoeschen)
            {
                if (!SQLAusfuehren(String.Format("DELETE FROM T_Sichten WHERE ProjektId = '{0}'", m_ProjektId)))
                {
                    SYVELIO.MeldungsFenster.Zeigen("Fehler beim Loeschen von T_Sichten!");
                    return false;
                }
            }
            // The same two flags decide how the INSERTs are built: full rows or names only, and
            // insert all or only missing ones.
            if (!ErstelleSichtenSQL(fgKomplett, fgVorhandeneSichtenLoeschen))
            {
                SYVELIO.MeldungsFenster.Zeigen("Insert SQLs konnten nicht erstellt werden!");
                return false;
            }
            if (!SQLsAusfuehren())
            {
                SYVELIO.MeldungsFenster.Zeigen("Tabelle T_Sichten konnte nicht erstellt werden!");
                return false;
            }
            // Reloads the main table so the grid shows the new views before the success message
            // appears.
            m_FormHaupt.cmTabelleNeuLaden(null, null);
            SYVELIO.MeldungsFenster.Zeigen("Sichten erfolgreich einkopiert!");
            return true;
        }

        /// <summary>
        /// Fills m_SichtenVorhanden with the project's current T_Sichten rows. Without fgKomplett
        /// it holds distinct names only; with it there is one Sicht per row, holding name and path.
        /// An empty result is not an error.
        /// </summary>
        private Boolean HoleVorhandeneSichten(Boolean fgKomplett)
        {
            if (m_SichtenVorhanden != null) { m_SichtenVorhanden.Clear(); } else { m_SichtenVorhanden = new List<Sicht>(); }
            String SQL = String.Format("SELECT DISTINCT SichtName FROM T_Sichten WHERE ProjektId = '{0}'", m_ProjektId);
            // Full mode drops DISTINCT, so a name stored with three paths gives three entries.
            if (fgKomplett) { SQL = String.Format("SELECT SichtName, Pfad FROM T_Sichten WHERE ProjektId = '{0}'", m_ProjektId); }
            if (!m_FormHaupt.m_DB.SQLAbfrage(SQL)) { m_FormHaupt.m_DB.Reader.Close(); return false; }
            if (!m_FormHaupt.m_DB.Reader.HasRows) { m_FormHaupt.m_DB.Reader.Close(); return true; }
            while (m_FormHaupt.m_DB.Reader.Read())
            {
                if (fgKomplett) {
                    String Name = m_FormHaupt.m_DB.Reader["SichtName"].ToString().Trim();
                    String Pfad = m_FormHaupt.m_DB.Reader["Pfad"].ToString().Trim();
                    m_SichtenVorhanden.Add(new Sicht(Name, m_ProjektId, Pfad));
                }
                else {
                    String Name = m_FormHaupt.m_DB.Reader["SichtName"].ToString().Trim();
                    m_SichtenVorhanden.Add(new Sicht(Name, m_ProjektId));                    
                }
            }
            m_FormHaupt.m_DB.Reader.Close();
            return true;
        }

        /// <summary>
        /// Reads the views of the source project from T_Sicht in cvMapGuideAdmin.mdb into
        /// m_SichtenErstellen, in the same two modes as HoleVorhandeneSichten. ProjektId filters
        /// the source, while each Sicht gets the local m_ProjektId so that later comparisons with
        /// existing views match on project.
        /// </summary>
        private Boolean HoleSichten(Int32 ProjektId, Boolean fgKomplett)
        {
            if (m_SichtenErstellen != null) { m_SichtenErstellen.Clear(); } else { m_SichtenErstellen = new List<Sicht>(); }
            // The source project id is numeric, so it is not quoted in the SQL.
            String SQL = String.Format("SELECT DISTINCT Name FROM T_Sicht WHERE ProjektId = {0}", ProjektId);
            if (fgKomplett) { SQL = String.Format("SELECT * FROM T_Sicht WHERE ProjektId = {0}", ProjektId); }
            if (!m_DBMapGuideAdmin.SQLAbfrage(SQL)) { m_DBMapGuideAdmin.Reader.Close(); return false; }
            if (!m_DBMapGuideAdmin.Reader.HasRows) { m_DBMapGuideAdmin.Reader.Close(); return true; }
            while (m_DBMapGuideAdmin.Reader.Read())
            {
                if (fgKomplett) {
                    String Name = m_DBMapGuideAdmin.Reader["Name"].ToString().Trim();
                    String Pfad = m_DBMapGuideAdmin.Reader["Pfad"].ToString().Trim();
                    m_SichtenErstellen.Add(new Sicht(Name, m_ProjektId, Pfad));
                }  
                else
                {
                    String Name = m_DBMapGuideAdmin.Reader["Name"].ToString().Trim();
                    m_SichtenErstellen.Add(new Sicht(Name, m_ProjektId));
                }
            }
            m_DBMapGuideAdmin.Reader.Close();
            return true;
        }

        /// <summary>
        /// Builds the INSERTs for the older T_Sichten layout from m_SichtenErstellen. It returns
        /// false only if that list was never created. With fgLoeschen set, or when no existing list
        /// was loaded, every view is inserted. Otherwise only views with no match in
        /// m_SichtenVorhanden are inserted.
        /// </summary>
        private Boolean ErstelleSichtenSQL(Boolean fgKomplett, Boolean fgLoeschen)
        {
            if (m_SichtenErstellen == null) { return false; }
            if (m_SQLs != null) { m_SQLs.Clear(); } else { m_SQLs = new List<String>(); }

            foreach (Sicht SichtErstellen in m_SichtenErstellen)
            {
                String SQL = String.Format("INSERT INTO T_Sichten (SichtName, ProjektId) VALUES('{0}', '{1}')", SQLText(SichtErstellen.m_SichtName), SichtErstellen.m_ProjektId);
                // In full mode the SichtId is the escaped name followed by the braced, upper-case
                // project id. For example, name "Karte" with project id "{a1b2}" gives SichtId
                // "Karte{A1B2}".
                if (fgKomplett) { SQL = String.Format("INSERT INTO T_Sichten (SichtId, SichtName, ProjektId, Pfad) VALUES('{0}{1}', '{2}', '{3}', '{4}')", SQLText(SichtErstellen.m_SichtName), "{" + SichtErstellen.m_ProjektId.Replace("{", "").Replace("}", "").ToUpper() + "}", SQLText(SichtErstellen.m_SichtName), SichtErstellen.m_ProjektId, SQLText(SichtErstellen.m_Pfad)); }

                if (m_SichtenVorhanden == null || fgLoeschen)
                {
                    m_SQLs.Add(SQL);
                }
                else
                {
                    Boolean fgVorhanden = false;
                    foreach(Sicht SichtVorhanden in m_SichtenVorhanden)
                    {
                        if (fgKomplett) {
                            // In full mode a row matches only if trimmed name, trimmed path and
                            // project id are all the same, so a new path for an existing name is
                            // still inserted.
                            if (SichtVorhanden.m_SichtName.Trim() == SichtErstellen.m_SichtName.Trim() && SichtVorhanden.m_Pfad.Trim() == SichtErstellen.m_Pfad.Trim() && SichtVorhanden.m_ProjektId == SichtErstellen.m_ProjektId)
                            {
                                fgVorhanden = true;
                                break;
                            }
                        }
                       else
                        {
                            // Names-only mode treats a view as present as soon as its trimmed name
                            // exists for the same project.
                            if (SichtVorhanden.m_SichtName.Trim() == SichtErstellen.m_SichtName.Trim() && SichtVorhanden.m_ProjektId == SichtErstellen.m_ProjektId)
                            {
                                fgVorhanden = true;
                                break;
                            }
                        }
                    }
                    if (!fgVorhanden) { m_SQLs.Add(SQL); }
                }             
            }
            return true;
        }

        /// <summary>
        /// Copies views of the selected project from cvMapGuideAdmin.mdb into the newer layout,
        /// where T_Sichten holds one row per view and T_Sichten_Themenpfade holds its paths. Unlike
        /// SichtenEinkopieren, it always loads the existing views, because overwriting deletes them
        /// by their SichtId and merging compares their paths. Deletion again waits until the source
        /// views have been read.
        /// </summary>
        public Boolean SichtenUebernehmen()
        {
            Boolean fgVorhandeneSichtenLoeschen = false;

            // prüfen ob nur eine Zeile markiert wurde
            DataGridViewSelectedRowCollection RowCol = m_FormHaupt.m_DataGrid.SelectedRows;
            if (RowCol.Count != 1)
            {
                SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie genau einen Datensatz!");
                return false;
            }
            // prüfen ob Projekt ausgewählt wurde
            FeldInfo IdInfo = (FeldInfo)m_FormHaupt.m_MapFeldInfo[m_FormHaupt.m_TabellenInfo.SchluesselFeld];
            Int32 IndexId = -1;
            foreach (DataGridViewColumn col in m_FormHaupt.m_DataGrid.Columns)
            {
                if (col.HeaderText == IdInfo.Name || col.HeaderText == IdInfo.FeldAlias)
                {
                    IndexId = col.Index;
                    break;
                }
            }
            if (IndexId == -1) { SYVELIO.MeldungsFenster.Zeigen(String.Format("kann Id Spalte nicht finden!")); return false; }
            m_ProjektId = RowCol[0].Cells[IndexId].Value.ToString();
            String fgVorhandeneSichten = PruefeObTabelleLeer("T_Sichten", true);
            if (fgVorhandeneSichten == "FEHLER")
            {
                if (System.Windows.Forms.MessageBox.Show(String.Format("Beim Ermitteln der aktuellen Sichten ist ein Fehler aufgetreten, möchten Sie dennoch fortfahren?\r\nHinweis: Wenn Sie fortfahren werden eventuell vorhandene Sichten überschrieben!"), "Sichten einkopieren", MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.No) { return false; }
            }
            else if (fgVorhandeneSichten == "NEIN")
            {
                System.Windows.Forms.DialogResult Ergebnis = System.Windows.Forms.MessageBox.Show(String.Format("Es sind schon Sichten vorhanden, möchten Sie, dass diese überschrieben bzw. gelöscht werden?"), "Sichten einkopieren", MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (Ergebnis == DialogResult.Yes) { fgVorhandeneSichtenLoeschen = true; }
                else if (Ergebnis == DialogResult.No)
                {
                    fgVorhandeneSichtenLoeschen = false;
                }
                else if (Ergebnis == DialogResult.Cancel) { return false; }
            }
            // Runs whatever the user answered, including after "FEHLER", so m_SichtenVorhanden
            // always reflects the current project before deleting or merging.
            if (!HoleVorhandeneSichten())
            {
                SYVELIO.MeldungsFenster.Zeigen(String.Format("Die vorhandenen Sichten konnten nicht ermittelt werden!"));
                return false;
            }
            if (!HoleProjektName())
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Holen des Projektnamens!");
                return false;
            }
            // Verbindung zu MapGuideAdmin herstellen
            String strDateiName = "";
            OpenFileDialog OpenFD = new OpenFileDialog();
            OpenFD.InitialDirectory = Program.ProgPfad;
            OpenFD.CheckFileExists = true;
            OpenFD.Multiselect = false;
            OpenFD.Title = @"Wählen Sie die allgemeine cvMapGuideAdmin.mdb! ([MapGuideServer]\_www\_anwendungsdateien\App_Data\cvMapGuideAdmin.mdb)";
            OpenFD.Filter = "cvMapGuideAdmin (cvMapGuideAdmin.mdb)|cvMapGuideAdmin.mdb";
            if (OpenFD.ShowDialog() == DialogResult.OK) { strDateiName = OpenFD.FileName; } else { return false; }
            Boolean fgNeu = false;
            if (!MDBVerbinden(strDateiName, ref m_DBMapGuideAdmin, ref fgNeu))
            {                
                SYVELIO.MeldungsFenster.Zeigen("Keine Verbindung zu cvMapGuideAdmin.mdb möglich!");
                return false;
            }
            if (m_DBMapGuideAdminTabellen == null) { m_DBMapGuideAdminTabellen = new System.Data.DataTable(); }
            m_DBMapGuideAdminTabellen = m_DBMapGuideAdmin.Verbindung.GetSchema("Tables");
            Int32 MapGuideAdminProjektId = ProjektIdMapGuideAdmin();
            if (MapGuideAdminProjektId < 0)
            {                
                SYVELIO.MeldungsFenster.Zeigen("Projekt Id aus der cvMapGuideAdmin.mdb konnte nicht ermittelt werden! Stimmen die Projektnamen überein?");
                return false;
            }
            // hole Projekt Sichten
            if (!HoleSichten(MapGuideAdminProjektId))
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Holen der Sichten!");
                return false;
            }
            // Removes each existing view together with its paths one by one. If one DELETE fails,
            // the views processed before it are already gone.
            if (fgVorhandeneSichtenLoeschen)
            {
                if (!SichtenLoeschen())
                {
                    SYVELIO.MeldungsFenster.Zeigen("Fehler beim Loeschen der Sichten!");
                    return false;
                }
            }
            // Called only with the delete flag. A deleted set is fully reinserted, and a kept set
            // gets only the missing views and paths.
            if (!ErstelleSichtenSQL(fgVorhandeneSichtenLoeschen))
            {
                SYVELIO.MeldungsFenster.Zeigen("Insert SQLs konnten nicht erstellt werden!");
                return false;
            }
            if (!SQLsAusfuehren())
            {
                SYVELIO.MeldungsFenster.Zeigen("Tabelle T_Sichten konnte nicht erstellt werden!");
                return false;
            }     
            m_FormHaupt.cmTabelleNeuLaden(null, null);
            SYVELIO.MeldungsFenster.Zeigen("Sichten erfolgreich einkopiert!");
            return true;
        }

        /// <summary>
        /// Fills m_SichtenVorhanden with the project's views, sorted by name, each holding its id,
        /// its name and its paths. It works in two passes: first all views, then one path query per
        /// view.
        /// </summary>
        private Boolean HoleVorhandeneSichten()
        {
            if (m_SichtenVorhanden != null) { m_SichtenVorhanden.Clear(); } else { m_SichtenVorhanden = new List<Sicht>(); }
            String SQL = String.Format("SELECT SichtId, SichtName FROM T_Sichten WHERE ProjektId = '{0}' ORDER BY SichtName", m_ProjektId);
            if (!m_FormHaupt.m_DB.SQLAbfrage(SQL)) { m_FormHaupt.m_DB.Reader.Close(); return false; }
            if (!m_FormHaupt.m_DB.Reader.HasRows) { m_FormHaupt.m_DB.Reader.Close(); return true; }           
            while (m_FormHaupt.m_DB.Reader.Read())
            {
                Sicht SichtHolen = new Sicht();
                SichtHolen.m_ProjektId = m_ProjektId;
                SichtHolen.m_SichtId = m_FormHaupt.m_DB.Reader["SichtId"].ToString().Trim();
                SichtHolen.m_SichtName = m_FormHaupt.m_DB.Reader["SichtName"].ToString().Trim();
                m_SichtenVorhanden.Add(SichtHolen);
            }
            // The view reader must be closed before the path queries, because every query reuses
            // the single m_DB.Reader.
            m_FormHaupt.m_DB.Reader.Close();
            // Themenpfade holen
            foreach(Sicht SichtVorhanden in m_SichtenVorhanden)
            {
                // SichtId is normalised to an upper-case id in braces. For example, "ab12" and
                // "{Ab12}" both become "{AB12}", so the lookup does not depend on how the id was
                // stored.
                String SQLPfad = String.Format("SELECT PfadId, Pfad FROM T_Sichten_Themenpfade WHERE SichtId = '{0}' ORDER BY Pfad", "{" + SichtVorhanden.m_SichtId.Replace("{", "").Replace("}", "").ToUpper() + "}");
                if (!m_FormHaupt.m_DB.SQLAbfrage(SQLPfad)) { m_FormHaupt.m_DB.Reader.Close(); return false; }
                if (m_FormHaupt.m_DB.Reader.HasRows)
                {
                    while (m_FormHaupt.m_DB.Reader.Read())
                    {
                        Themenpfad ThemenpfadHolen = new Themenpfad();
                        // Each path keeps the normalised id of its view, which the delete and
                        // insert statements later use unchanged.
                        ThemenpfadHolen.m_SichtId = "{" + SichtVorhanden.m_SichtId.Replace("{", "").Replace("}", "").ToUpper() + "}";
                        ThemenpfadHolen.m_PfadId = m_FormHaupt.m_DB.Reader["PfadId"].ToString().Trim();
                        ThemenpfadHolen.m_Pfad = m_FormHaupt.m_DB.Reader["Pfad"].ToString().Trim();
                        SichtVorhanden.m_Pfade.Add(ThemenpfadHolen);
                    }
                }
                m_FormHaupt.m_DB.Reader.Close();
            }
            return true;
        }

        /// <summary>
        /// Builds m_SichtenErstellen from the source T_Sicht, where each row pairs a view name with
        /// one path. Rows are grouped by name into one Sicht each. For example, rows (A,p1),
        /// (A,p2), (B,p3) give view A with [p1,p2] and view B with [p3].
        /// </summary>
        private Boolean HoleSichten(Int32 ProjektId)
        {
            if (m_SichtenErstellen != null) { m_SichtenErstellen.Clear(); } else { m_SichtenErstellen = new List<Sicht>(); }

            String SQL = String.Format("SELECT DISTINCT Name FROM T_Sicht WHERE ProjektId = {0} ORDER BY Name", ProjektId);            
            if (!m_DBMapGuideAdmin.SQLAbfrage(SQL)) { m_DBMapGuideAdmin.Reader.Close(); return false; }
            if (!m_DBMapGuideAdmin.Reader.HasRows) { m_DBMapGuideAdmin.Reader.Close(); return true; }           
            // Names are collected into a list and the reader is closed first, because the per-name
            // path queries reuse the same m_DBMapGuideAdmin.Reader.
            List<String> Sichten = new List<String>();
            while (m_DBMapGuideAdmin.Reader.Read()) { Sichten.Add(m_DBMapGuideAdmin.Reader["Name"].ToString()); }
            m_DBMapGuideAdmin.Reader.Close();
            foreach(String Sicht in Sichten)
            {
                // The name is not trimmed, so it matches the stored value exactly. SQLText keeps
                // quotes in the name from ending the literal.
                String SQL2 = String.Format("SELECT Pfad FROM T_Sicht WHERE ProjektId = {0} AND Name = '{1}' ORDER BY Pfad", ProjektId, SQLText(Sicht));
                if (!m_DBMapGuideAdmin.SQLAbfrage(SQL2)) { m_DBMapGuideAdmin.Reader.Close(); return false; }
                // The view is added even if no path row comes back, so a name without paths still
                // yields a view.
                Sicht SichtErstellen = new Sicht(Sicht, m_ProjektId);
                if (m_DBMapGuideAdmin.Reader.HasRows)
                {
                    while (m_DBMapGuideAdmin.Reader.Read())
                    {
                        String Pfad = m_DBMapGuideAdmin.Reader["Pfad"].ToString().Trim();
                        // Each path takes the SichtId that the Sicht constructor gave the new
                        // view, which ties its path INSERT to the view INSERT.
                        SichtErstellen.m_Pfade.Add(new Themenpfad(SichtErstellen.m_SichtId, Pfad));
                    }
                }
                m_SichtenErstellen.Add(SichtErstellen);
                m_DBMapGuideAdmin.Reader.Close();
            }
            return true;
        }

        /// <summary>
        /// Deletes the paths of every loaded existing view before the view row itself, so no path
        /// is left pointing at a removed view. It stops at the first failed statement.
        /// </summary>
        private Boolean SichtenLoeschen()
        {
            foreach(Sicht SichtVorhanden in m_SichtenVorhanden)
            {
                if (!SQLAusfuehren(String.Format("DELETE FROM T_Sichten_Themenpfade WHERE SichtId = '{0}'", "{" + SichtVorhanden.m_SichtId.Replace("{", "").Replace("}", "").ToUpper() + "}"))) { return false; }
                if (!SQLAusfuehren(String.Format("DELETE FROM T_Sichten WHERE SichtId = '{0}'", "{" + SichtVorhanden.m_SichtId.Replace("{", "").Replace("}", "").ToUpper() + "}"))) { return false; }
            }
            return true;
        }

        /// <summary>
        /// Builds the INSERTs for the newer layout. For each source view there is one T_Sichten
        /// row, followed by one T_Sichten_Themenpfade row per path. It returns false only if
        /// m_SichtenErstellen was never created. Without fgLoeschen and with an existing list, it
        /// merges: a view with the same trimmed name and the same normalised project id gets only
        /// its missing paths, and any other view is inserted whole.
        /// </summary>
        private Boolean ErstelleSichtenSQL(Boolean fgLoeschen)
        {
            if (m_SichtenErstellen == null) { return false; }
            if (m_SQLs != null) { m_SQLs.Clear(); } else { m_SQLs = new List<String>(); }
            foreach (Sicht SichtErstellen in m_SichtenErstellen)
            {
                // Ids are normalised to an upper-case id in braces, for example "ab12" becomes
                // "{AB12}", the same form that HoleVorhandeneSichten and SichtenLoeschen use.
                String SQLSicht = String.Format("INSERT INTO T_Sichten (SichtId, SichtName, ProjektId) VALUES('{0}', '{1}', '{2}')", "{" + SichtErstellen.m_SichtId.Replace("{", "").Replace("}", "").ToUpper() + "}", SQLText(SichtErstellen.m_SichtName), "{" + SichtErstellen.m_ProjektId.Replace("{", "").Replace("}", "").ToUpper() + "}");
                List<String> SQLPfade = new List<String>();
                // A view without paths only triggers a message. Its view row is still built and
                // inserted.
                if (SichtErstellen.m_Pfade.Count < 1) { SYVELIO.MeldungsFenster.Zeigen("Keine Themenpfade"); }
                foreach (Themenpfad ThemenpfadErstellen in SichtErstellen.m_Pfade)
                {
                    SQLPfade.Add(String.Format("INSERT INTO T_Sichten_Themenpfade (PfadId, Pfad, SichtId) VALUES('{0}', '{1}', '{2}')", "{" + ThemenpfadErstellen.m_PfadId.Replace("{", "").Replace("}", "").ToUpper() + "}", SQLText(ThemenpfadErstellen.m_Pfad), "{" + ThemenpfadErstellen.m_SichtId.Replace("{", "").Replace("}", "").ToUpper() + "}"));
                }
                // The view row is added before its paths, so the path rows are inserted after the
                // view they reference.
                if (m_SichtenVorhanden == null || fgLoeschen) {
                    m_SQLs.Add(SQLSicht);
                    m_SQLs.AddRange(SQLPfade);
                }
                else
                {
                    Boolean fgVorhanden = false;
                    foreach (Sicht SichtVorhanden in m_SichtenVorhanden)
                    {
                        // Project ids are compared after the same brace and case normalisation, so
                        // "{ab}" and "AB" count as equal.
                        if (SichtVorhanden.m_SichtName.Trim() == SichtErstellen.m_SichtName.Trim() && "{" + SichtVorhanden.m_ProjektId.Replace("{", "").Replace("}", "").ToUpper().Trim() + "}" == "{" + SichtErstellen.m_ProjektId.Replace("{", "").Replace("}", "").ToUpper().Trim() + "}")
                        {
                            fgVorhanden = true;
                            // New paths are compared by trimmed text with the paths already loaded
                            // for the matched view. Only the missing ones are inserted.
                            foreach (Themenpfad ThemenpfadErstellen in SichtErstellen.m_Pfade)
                            {
                                Boolean fgThemenpfadVorhanden = false;
                                foreach(Themenpfad ThemenpfadVorhanden in SichtVorhanden.m_Pfade)
                                {
                                    if(ThemenpfadErstellen.m_Pfad.Trim() == ThemenpfadVorhanden.m_Pfad.Trim())
                                    {
                                        fgThemenpfadVorhanden = true;
                                        break;
                                    }
                                }
                                if (!fgThemenpfadVorhanden) {
                                    // A missing path is attached to the SichtId of the existing
                                    // view, not the id of the new Sicht, so it joins the view that
                                    // is already stored.
                                    m_SQLs.Add(String.Format("INSERT INTO T_Sichten_Themenpfade (PfadId, Pfad, SichtId) VALUES('{0}', '{1}', '{2}')", "{" + ThemenpfadErstellen.m_PfadId.Replace("{", "").Replace("}", "").ToUpper() + "}", SQLText(ThemenpfadErstellen.m_Pfad), "{" + SichtVorhanden.m_SichtId.Replace("{", "").Replace("}", "").ToUpper() + "}"));
                                }
                            }
                            break;
                        }
                    }
                    // The view and all its paths are added only when no existing view of the same
                    // name and project was found.
                    if (!fgVorhanden)
                    {
                        m_SQLs.Add(SQLSicht);
                        m_SQLs.AddRange(SQLPfade);
                    }
                }
            }
            return true;            
        }

        /// <summary>
        /// Writes one tab-separated line of project id, view name and path for each path of each
        /// existing view, to a new file in the temp folder named with the current date and time.
        /// Views without paths produce no line.
        /// </summary>
        private void SchreibeSichtenVorhanden()
        {
            // The timestamp goes down to the second, so two calls within the same second use the
            // same file name, and the second call overwrites the first because append is false.
            String strDateiName = String.Format("SichtenVorhanden{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, System.DateTime.Now.Hour, System.DateTime.Now.Minute, System.DateTime.Now.Second);
            System.IO.StreamWriter writer = new System.IO.StreamWriter(System.IO.Path.Combine(System.IO.Path.GetTempPath(), strDateiName), false, System.Text.Encoding.Default);
            foreach (Sicht SichtVorhanden in m_SichtenVorhanden)
            {
                foreach (Themenpfad Pfad in SichtVorhanden.m_Pfade)
                {
                    writer.WriteLine(String.Format("{0}\t{1}\t{2}", SichtVorhanden.m_ProjektId, SichtVorhanden.m_SichtName, Pfad.m_Pfad));
                    writer.Flush();
                }
            }
            writer.Close();
        }
        /// <summary>
        /// Writes the same tab-separated dump as SchreibeSichtenVorhanden, but for the views in
        /// m_SichtenErstellen, to its own timestamped file in the temp folder.
        /// </summary>
        private void SchreibeSichtenErstellen()
        {
            String strDateiName = String.Format("SichtenErstellen{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, System.DateTime.Now.Hour, System.DateTime.Now.Minute, System.DateTime.Now.Second);
            System.IO.StreamWriter writer = new System.IO.StreamWriter(System.IO.Path.Combine(System.IO.Path.GetTempPath(), strDateiName), false, System.Text.Encoding.Default);
            foreach (Sicht SichtErstellen in m_SichtenErstellen)
            {
                foreach (Themenpfad Pfad in SichtErstellen.m_Pfade)
                {
                    writer.WriteLine(String.Format("{0}\t{1}\t{2}", SichtErstellen.m_ProjektId, SichtErstellen.m_SichtName, Pfad.m_Pfad));
                    writer.Flush();
                }
            }
            writer.Close();
        }

        /// <summary>
        /// Doubles every single quote so a value can sit inside a quoted SQL literal, for example
        /// "it's" becomes "it''s". A null value stays null, which String.Format writes as empty
        /// text.
        /// </summary>
        private static String SQLText(String Wert)
        {
            return Wert == null ? null : Wert.Replace("'", "''");
        }
        #endregion

        /// <summary>
        /// Moves the project views into the newer two-table layout in a fixed order: check whether
        /// migration is needed, load the old views, rename and recreate the tables, insert all
        /// views and paths, migrate the user views, then drop the backup table. The first four
        /// failures return true after their message, and the later ones return false.
        /// </summary>
        public Boolean SichtenMigrieren()
        {
            // Prüfen, ob es die T_Sichten_Themenpfade gibt
            if (!PruefeMigration())
            {
                // PruefeMigration returns false when T_Sichten_Themenpfade already exists, so a
                // second run changes nothing.
                SYVELIO.MeldungsFenster.Zeigen("Migration wurde schon durchgeführt!");
                return true;
            }
            // Sichten holen
            if (!HoleAlteSichten())
            {
                SYVELIO.MeldungsFenster.Zeigen("Die alten Sichten konnten nicht ermittelt werden!");
                return true;
            }
            // Sichten erstellen
            if (!NeueTabellenAnlegen())
            {
                SYVELIO.MeldungsFenster.Zeigen("Neue Tabellen konnten nicht angelegt werden!");
                return true;
            }
            // The delete flag is set so that every loaded view and path is inserted without
            // comparing against m_SichtenVorhanden.
            if (!ErstelleSichtenSQL(true))
            {
                SYVELIO.MeldungsFenster.Zeigen("Die SQLs konnten nicht erstellt werden!");
                return true;
            }
            if (!SQLsAusfuehren())
            {
                SYVELIO.MeldungsFenster.Zeigen("Tabelle T_Sichten konnte nicht erstellt werden!");
                return false;
            }
            // The user views are migrated while T_Sichten_Alt still exists, since that table is
            // dropped only in the last step.
            if (!MigriereBenutzerSichten())
            {
                SYVELIO.MeldungsFenster.Zeigen("Die Benutzersichten konnten nicht migriert werden!");
                return false;
            }
            if (!AlteTabelleLoeschen())
            {
                SYVELIO.MeldungsFenster.Zeigen("Alte Tabelle konnte nicht gelöscht werden!");
                return false;
            }
            SYVELIO.MeldungsFenster.Zeigen("Sichten erfolgreich migriert!");
            return true;
        }
        /// <summary>
        /// Checks whether T_Sichten_Themenpfade exists by querying it with a condition that is
        /// never true, so no rows are read. A failing query means the table is missing and
        /// migration is needed (true).
        /// </summary>
        private Boolean PruefeMigration()
        {
            String SQL = String.Format("SELECT * FROM T_Sichten_Themenpfade WHERE 1 = 2");
            // Error messages are switched off only during this probe and switched back on in both
            // branches, so an expected failure does not show a database error.
            m_FormHaupt.m_DB.FehlerMeldungAusgeben = false;
            if (!m_FormHaupt.m_DB.SQLAbfrage(SQL))
            {
                m_FormHaupt.m_DB.FehlerMeldungAusgeben = true;
                m_FormHaupt.m_DB.Reader.Close();
                return true;
            }
            m_FormHaupt.m_DB.FehlerMeldungAusgeben = true;
            m_FormHaupt.m_DB.Reader.Close();
            return false;
        }
        /// <summary>
        /// Replaces T_Sichten with the new layout by running six DDL statements as one batch
        /// through m_SQLs, which also overwrites any earlier batch.
        /// </summary>
        private Boolean NeueTabellenAnlegen()
        {
            m_SQLs = new List<String>();
            // The old rows are copied to T_Sichten_Alt before the DROP, so they can still be read
            // after T_Sichten is recreated.
            m_SQLs.Add(String.Format("SELECT * INTO T_Sichten_Alt FROM T_Sichten"));
            m_SQLs.Add(String.Format("DROP TABLE T_Sichten"));
            // The new T_Sichten gets a GUID key generated by default, and name and project id are
            // required.
            m_SQLs.Add(String.Format(@"
CREATE TABLE `T_Sichten` (
	`SichtId` GUID DEFAULT GenGUID() PRIMARY KEY, 
	`ProjektId` GUID NOT NULL, 
	`SichtName` VarChar(255) WITH COMP NOT NULL
)
"));
            // Allows each view name only once per project, so duplicate names make the inserts
            // fail.
            m_SQLs.Add(String.Format(@"
CREATE UNIQUE INDEX `Sicht`
	ON `T_Sichten` (`ProjektId`, `SichtName`)
"));
            // Paths are kept in their own table and linked by a SichtId stored as text, which the
            // code writes as an upper-case id in braces.
            m_SQLs.Add(String.Format(@"
CREATE TABLE `T_Sichten_Themenpfade` (
	`PfadId` GUID DEFAULT GenGUID() PRIMARY KEY, 
	`SichtId` VarChar(255), 
	`Pfad` VarChar(255) WITH COMP
)
"));
            // Allows each path only once per view.
            m_SQLs.Add(String.Format(@"
CREATE UNIQUE INDEX `Pfad`
	ON `T_Sichten_Themenpfade` (`Pfad`, `SichtId`)
"));
            if (!SQLsAusfuehren()) { return false; }
            return true;
        }        
        /// <summary>
        /// Drops the backup table made by NeueTabellenAnlegen. This is the last step of the
        /// migration, after all inserts have succeeded.
        /// </summary>
        private Boolean AlteTabelleLoeschen()
        {
            if (!SQLAusfuehren(String.Format("DROP TABLE T_Sichten_Alt"))) { return false; }
            return true;
        }
    }
}
