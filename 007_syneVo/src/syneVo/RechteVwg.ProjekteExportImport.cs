/*
 * Exports the projects selected in the main form's grid into a timestamped copy of the working
 * Access file, and imports projects from a chosen Access file back into the working database.
 * Export copies the whole source file, deletes every project that was not selected from the copy,
 * then removes user and annotation-group rows that no remaining project refers to. Import runs in
 * two phases. It first reads users, annotation groups and general rights from the import file and
 * writes them. Then, for each project, it reads all of that project's data before deleting any
 * existing copy and writing the new one. Both paths locate the key column in the grid by header
 * text and resolve the physical file path through HoleMDBPfad.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace syneVo
{
    public partial class RechteVwg
    {
        #region Import / Export

        /// <summary>
        /// exportiert alle selektierten Projekte in eine neue MS Access MDB-Datei
        /// </summary>
        public bool ProjekteExportieren()
        {
            // wurden welche Projekte selekiert?
            DataGridViewSelectedRowCollection rows = m_FormHaupt.m_DataGrid.SelectedRows;

            // Export needs at least one selected grid row, because the selected rows supply the
            // project ids that are kept. Without a selection the method shows a message and
            // returns false before any file is touched.
            if (rows.Count < 1)
            {
                SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Datensatz!");
                return false;
            }

            // ID Spalte herausfinden
            FeldInfo fi_id = (FeldInfo)m_FormHaupt.m_MapFeldInfo[m_FormHaupt.m_TabellenInfo.SchluesselFeld];
            // The key column is found by comparing each column header with either the field's name
            // or its alias, and the first match wins. The value -1 marks "not found", so a renamed
            // header that matches neither stops the export here.
            int spalte_id_index = -1;
            foreach (DataGridViewColumn col in m_FormHaupt.m_DataGrid.Columns)
            {
                if (col.HeaderText == fi_id.Name || col.HeaderText == fi_id.FeldAlias)
                {
                    spalte_id_index = col.Index;
                    break;
                }
            }

            // Fehler?
            if (spalte_id_index == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Id Spalte nicht finden!"));
                return false;
            }

            // Bezeichner Spalte herausfinden
            FeldInfo fi_bez = (FeldInfo)m_FormHaupt.m_MapFeldInfo[m_FormHaupt.m_TabellenInfo.BezeichnerFeld];
            // The label column is looked up the same way, and the export aborts if the grid does
            // not show it, even though only the key column's values go into the query below.
            int spalte_bez_index = -1;
            foreach (DataGridViewColumn col in m_FormHaupt.m_DataGrid.Columns)
            {
                if (col.HeaderText == fi_bez.Name || col.HeaderText == fi_bez.FeldAlias)
                {
                    spalte_bez_index = col.Index;
                    break;
                }
            }

            // Fehler?
            if (spalte_bez_index == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Bezeichner Spalte nicht finden!"));
                return false;
            }

            // Quell-MDB herausfinden (gibt es die auch?)
            string mdb_quelle = HoleMDBPfad(m_Datenquelle);
            // The target name is built from the source file's folder, its name without extension,
            // an "_Export_" infix, year, then month, day, hour, minute and second padded to two
            // digits, and the original extension. A source "rechte.mdb" therefore yields something
            // like "rechte_Export_YYYY-MM-DD_hh-mm-ss.mdb" in the same directory.
            string mdb_datei = "";
            if (File.Exists(mdb_quelle))
            {
                FileInfo fi = new FileInfo(mdb_quelle);
                string p = fi.DirectoryName;
                string d = fi.Name.Replace(fi.Extension, "");
                mdb_datei = Path.Combine(p, d +
                    string.Format("_Export_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}",
                        DateTime.Now.Year,
                        DateTime.Now.Month,
                        DateTime.Now.Day,
                        DateTime.Now.Hour,
                        DateTime.Now.Minute,
                        DateTime.Now.Second) +
                    fi.Extension);
                // Quell-MDB erstmal in eine neue Datei kopieren, da nicht ganze Datenbank exportiert wird!
                try
                {
                    // File.Copy without the overwrite flag throws when the target already exists,
                    // for example when two exports start within the same second. The catch turns
                    // that, and any other copy error, into a message and a false result.
                    File.Copy(mdb_quelle, mdb_datei);
                }
                catch (System.Exception)
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Datei '{0}' konnte nicht kopiert werden!", mdb_quelle));
                    return false;
                }
            }
            else
            {
                // HoleMDBPfad returns null when its query fails and an empty string when no data
                // source row matches. File.Exists is false for both, so either case ends up here.
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Datenquelle '{0}' nicht vorhanden!", m_Datenquelle));
                return false;
            }

            // ist neue Datei da?
            if (!File.Exists(mdb_datei))
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Datei '{0}' nicht vorhanden!", mdb_datei));
                return false;
            }

            // Verbindung zur neuen Datenbank herstellen
            DBFactory DBMapGuideRechteExport = new DBFactory();
            // Once the copy exists, every fatal error path closes the connection and deletes the
            // copy, so a failed export leaves no half-pruned file behind.
            if (!ExportMDBVerbinden(ref DBMapGuideRechteExport, m_Datenquelle, mdb_datei))
            {
                DBMapGuideRechteExport.Schliessen();
                if (File.Exists(mdb_datei))
                {
                    File.Delete(mdb_datei);
                }
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Verbindung zur Datenbank nicht möglich!"));
                }
                SYVELIO.MeldungsFenster.Zeigen("Verbindung zur Datenbank nicht möglich!");
                return false;
            }

            // WHERE-Klause für Projekte-Export erstellen
            string ExportProjektIds = string.Empty;
            foreach (DataGridViewRow row in rows)
            {
                if (string.IsNullOrWhiteSpace(ExportProjektIds))
                {
                    // Each id has its braces and single quotes handled, is uppercased and wrapped
                    // in quoted braces. For example, "{1a2b}" becomes '{1A2B}', and a second row
                    // "3c4d" appends ,'{3C4D}'. A quote inside an id is doubled so it stays inside
                    // the SQL literal. A null cell value would throw at ToString.
                    ExportProjektIds = "'{" + row.Cells[spalte_id_index].Value.ToString().Replace("{", "").Replace("}", "").Replace("'", "''").ToUpper() + "}'";
                }
                else
                {
                    ExportProjektIds += ",'{" + row.Cells[spalte_id_index].Value.ToString().Replace("{", "").Replace("}", "").Replace("'", "''").ToUpper() + "}'";
                }
            }

            // ExportOK only tracks the cleanup statements below. Failures in the steps before them
            // return early instead of setting this flag.
            bool ExportOK = true;

            // gab es überhaupt einen Treffer auf die Abfrage?
            if (!string.IsNullOrWhiteSpace(ExportProjektIds))
            {
                // Ermittle nicht zu exportierende Projekte
                List<string> ExportNichtProjektIds = ErmittleZuLoeschendeProjekte(ref DBMapGuideRechteExport, ExportProjektIds);
                // A null list means the query on the export copy failed. An empty list is valid
                // and means every project in the file was selected, so nothing is deleted.
                if (ExportNichtProjektIds == null)
                {
                    DBMapGuideRechteExport.Schliessen();
                    if (File.Exists(mdb_datei))
                    {
                        File.Delete(mdb_datei);
                    }
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Export der Projekte!"));
                    }
                    SYVELIO.MeldungsFenster.Zeigen("Fehler beim Export der Projekte!");
                    return false;
                }

                // lösche die nicht verlangten Projekte aus neuer Datenbank
                foreach (string s in ExportNichtProjektIds)
                {
                    // Each project not in the selection is removed from the export copy. The first
                    // failure aborts the whole export and deletes the copy.
                    if (!ProjektLoeschen(s, ref DBMapGuideRechteExport, true))
                    {
                        DBMapGuideRechteExport.Schliessen();
                        if (File.Exists(mdb_datei))
                        {
                            File.Delete(mdb_datei);
                        }
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Export der Projekte!"));
                        }
                        SYVELIO.MeldungsFenster.Zeigen("Fehler beim Export der Projekte!");
                        return false;
                    }
                }

                // bereinige Benutzerdaten
                string SQL = "DELETE FROM T_Anmerkung_Gruppen_Zuweisung "
                    + "WHERE Ebene = 'Benutzer' "
                    + "AND ObjektId NOT IN (SELECT DISTINCT BenutzerId FROM T_Projekte_Benutzer)";
                // The three deletes run in dependency order. User-level group assignments go first
                // for users who no longer belong to any remaining project. Then come groups that
                // have no assignment left, and finally those users themselves. Deleting users
                // before their assignments would hide which assignment rows are orphaned only if
                // the subquery used T_Benutzer, so the order keeps each step's subquery based on
                // T_Projekte_Benutzer.
                if (!SQLAusfuehren(DBMapGuideRechteExport, SQL))
                {
                    ExportOK = false;
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler bei SQL: {0}", SQL));
                    }
                }

                // This runs after the assignment cleanup, so groups whose only assignments were
                // just removed are dropped too.
                SQL = "DELETE FROM T_Anmerkung_Gruppen "
                    + "WHERE GruppenId NOT IN (SELECT DISTINCT GruppenId FROM T_Anmerkung_Gruppen_Zuweisung)";
                if (!SQLAusfuehren(DBMapGuideRechteExport, SQL))
                {
                    ExportOK = false;
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler bei SQL: {0}", SQL));
                    }
                }

                // Users are kept only if at least one remaining project still references them in
                // T_Projekte_Benutzer.
                SQL = "DELETE FROM T_Benutzer "
                    + "WHERE BenutzerId NOT IN (SELECT DISTINCT BenutzerId FROM T_Projekte_Benutzer)";
                if (!SQLAusfuehren(DBMapGuideRechteExport, SQL))
                {
                    ExportOK = false;
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler bei SQL: {0}", SQL));
                    }
                }

                // bereinige alle Fehler bei Verknüpfungen
                if (!SichtenFehlerBereinigen(DBMapGuideRechteExport))
                {
                    // A failed cleanup step is logged and remembered but does not abort. The
                    // remaining steps still run and the copy is kept.
                    ExportOK = false;
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Bereinigen der Verknuepfungen!"));
                    }
                }
            }

            // The connection is closed before the final message on both the success path and the
            // partial-failure path.
            DBMapGuideRechteExport.Schliessen();

            if (ExportOK)
            {
                // Export war erfolgreich
                SYVELIO.MeldungsFenster.Zeigen("Export durchgeführt.");
            }
            else
            {
                SYVELIO.MeldungsFenster.Zeigen("Beim Exportieren der Projekte ist ein Fehler aufgetreten!");
            }

            // True is returned whenever an export file was produced. ExportOK only chooses between
            // the success message and the error message.
            return true;
        }

        /// <summary>
        /// ermittelt alle zu löschenden Projekte
        /// </summary>
        /// <param name="db"></param>
        /// <param name="ExportProjektIds"></param>
        /// <returns></returns>
        private List<string> ErmittleZuLoeschendeProjekte(ref DBFactory db, string ExportProjektIds)
        {
            // The result holds the ids of projects in the export copy that are not in the given
            // comma-separated, quoted list. The caller deletes exactly these.
            List<string> ProjektIds = new List<string>();

            // The stored id is uppercased with Access's UCase before comparison, matching the
            // uppercased list built by the caller, so case differences between the grid and the
            // table do not cause a selected project to be deleted.
            string SQL = string.Format("SELECT ProjektId FROM T_Projekte WHERE UCase(ProjektId) NOT IN ({0})", ExportProjektIds);
            // Null signals a failed query and is distinct from an empty list, which means there is
            // nothing to delete.
            if (!db.SQLAbfrage(SQL)) { return null; }
            while (db.Reader.Read())
            {
                // Ids are trimmed before being handed to the deletion routine.
                ProjektIds.Add(db.Reader["ProjektId"].ToString().Trim());
            }
            db.Reader.Close();

            // alles OK, liefere Liste
            return ProjektIds;
        }

        /// <summary>
        /// holt den MDB Pfad aus der Konfigurationsdatenbank
        /// </summary>
        /// <param name="DatenQuellenName"></param>
        /// <returns></returns>
        private string HoleMDBPfad(string DatenQuellenName)
        {
            // hole die Zugriffsinfo
            string mdb = "";

            // The data source name is looked up in the configuration database, joined to its
            // provider by provider name. Quotes in the name are doubled, and a null name becomes
            // an empty string before it is formatted into the query.
            string SQL = string.Format(
  @"
SELECT
  p.Provider,
  p.VerbindungsString,
  p.DBMS,
  q.Datenquelle,
  q.Anmeldename,
  q.Kennwort,
  q.SQLNachVerbindung
FROM
  T_Daten_Provider p,
  T_Daten_Quellen q
WHERE
  p.Name = q.Provider
  AND q.Name = '{0}'", (DatenQuellenName ?? "").Replace("'", "''"));
            // A failed query returns null, which callers treat like a missing file because
            // File.Exists(null) is false.
            if (!m_FormHaupt.m_DBPara.SQLAbfrage(SQL))
            {
                return null;
            }
            // Only the first matching row is read. When no row matches, mdb keeps its initial
            // empty string.
            if (m_FormHaupt.m_DBPara.Reader.Read())
            {
                string provider = m_FormHaupt.m_DBPara.Reader["Provider"].ToString();
                string verbindungsstring = m_FormHaupt.m_DBPara.Reader["VerbindungsString"].ToString();
                string dbms = m_FormHaupt.m_DBPara.Reader["DBMS"].ToString();
                // The DatenQuelle column is taken as the path of the Access file and is returned
                // unchanged.
                mdb = m_FormHaupt.m_DBPara.Reader["DatenQuelle"].ToString();
                string benutzer = m_FormHaupt.m_DBPara.Reader["Anmeldename"].ToString();
                string kennwort = m_FormHaupt.m_DBPara.Reader["Kennwort"].ToString();
                string sqlNachVerbindung = m_FormHaupt.m_DBPara.Reader["SQLNachVerbindung"].ToString();
            }
            m_FormHaupt.m_DBPara.Reader.Close();

            return mdb;
        }

        /// <summary>
        /// importiert selektierte Projekte von einer MDB Datei
        /// </summary>
        public bool ProjekteImportieren()
        {
            #region -> nur im Schreibmodus
            // Import writes into the working database, so it only runs in write mode. In any other
            // mode it shows a message and returns true, not false.
            if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return true;
            }
            #endregion

            // frage die mdb ab, die ausgelesen werden soll
            string mdbdatei = "";
            // The user chooses exactly one existing .mdb file, starting in the program directory.
            // Cancelling the dialog returns false without further action.
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.InitialDirectory = Program.ProgPfad;
            dialog.CheckFileExists = true;
            dialog.Multiselect = false;
            dialog.Title = "Wählen Sie die cvMapGuideRechte.mdb aus der Sie die Projekte importieren wollen!";
            dialog.Filter = "(*.mdb)|*.mdb";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                mdbdatei = dialog.FileName;
            }
            else
            {
                return false;
            }

            // baue Verbindung zu der quell-mdb auf
            SYVELIO.DB dbMapGuideRechteImport = new SYVELIO.DB();
            dbMapGuideRechteImport.FehlerMeldungAusgeben = false;
            bool istWiederhergestellt = false;
            // The connection to the chosen import file must succeed before the grid is inspected.
            // istWiederhergestellt is passed by reference for MDBVerbinden to set.
            if (!MDBVerbinden(mdbdatei, ref dbMapGuideRechteImport, ref istWiederhergestellt))
            {
                SYVELIO.MeldungsFenster.Zeigen("Keine Verbindung zu cvMapGuideAdmin.mdb möglich!");
                return false;
            }

            // welche Projekte möchte der Benutzer importieren? (alle oder ausgewählte?)
            List<string> ProjektIds = new List<string>();
            DataGridViewSelectedRowCollection rows = m_FormHaupt.m_DataGrid.SelectedRows;
            // Selected rows determine ProjektIds. Without a selection the list stays empty and is
            // passed that way to HoleImportProjekte.
            if (rows.Count > 0)
            {
                // ID Spalte herausfinden
                FeldInfo fi_id = (FeldInfo)m_FormHaupt.m_MapFeldInfo[m_FormHaupt.m_TabellenInfo.SchluesselFeld];
                int spalte_id_index = -1;
                foreach (DataGridViewColumn col in m_FormHaupt.m_DataGrid.Columns)
                {
                    if (col.HeaderText == fi_id.Name || col.HeaderText == fi_id.FeldAlias)
                    {
                        spalte_id_index = col.Index;
                        break;
                    }
                }

                // Fehler?
                if (spalte_id_index == -1)
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Id Spalte nicht finden!"));
                    return false;
                }

                // Bezeichner Spalte herausfinden
                FeldInfo fi_bez = (FeldInfo)m_FormHaupt.m_MapFeldInfo[m_FormHaupt.m_TabellenInfo.BezeichnerFeld];
                int spalte_bez_index = -1;
                foreach (DataGridViewColumn col in m_FormHaupt.m_DataGrid.Columns)
                {
                    if (col.HeaderText == fi_bez.Name || col.HeaderText == fi_bez.FeldAlias)
                    {
                        spalte_bez_index = col.Index;
                        break;
                    }
                }

                // Fehler?
                if (spalte_bez_index == -1)
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Bezeichner Spalte nicht finden!"));
                    return false;
                }

                foreach (DataGridViewRow row in rows)
                {
                    // Unlike the export, ids are taken from the cells exactly as shown, without
                    // removing braces or uppercasing.
                    ProjektIds.Add(row.Cells[spalte_id_index].Value.ToString());
                }
            }

            // Doppeln Quell-MDB erstmal in eine neue Datei, da während des Imports und anderen Änderungen
            // die Datei eventuell nicht mehr ausgelesen werden kann (gelocked)!
            string mdb_quelle = HoleMDBPfad(m_Datenquelle);
            // The working file is duplicated next to itself with an "_Import_" infix and the same
            // second-precision timestamp scheme as the export. If the copy fails, the import stops
            // before any data is read or written.
            string mdb_datei = "";
            if (File.Exists(mdb_quelle))
            {
                FileInfo fi = new FileInfo(mdb_quelle);
                string p = fi.DirectoryName;
                string d = fi.Name.Replace(fi.Extension, "");
                mdb_datei = Path.Combine(p, d +
                    string.Format("_Import_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}",
                        DateTime.Now.Year,
                        DateTime.Now.Month,
                        DateTime.Now.Day,
                        DateTime.Now.Hour,
                        DateTime.Now.Minute,
                        DateTime.Now.Second) +
                    fi.Extension);
                try
                {
                    File.Copy(mdb_quelle, mdb_datei);
                }
                catch (System.Exception)
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Datei '{0}' konnte nicht kopiert werden!", mdb_quelle));
                    return false;
                }
            }
            else
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Datenquelle '{0}' nicht vorhanden!", m_Datenquelle));
                return false;
            }

            // ist neue Datei da?
            if (!File.Exists(mdb_datei))
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Kopierte Datei '{0}' nicht vorhanden!", mdb_datei));
                return false;
            }

            // hole Benutzerdaten aus dbMapGuideRechteImport
            List<Benutzer> BenutzerImport = HoleImportBenutzer(ref dbMapGuideRechteImport);
            if (BenutzerImport == null)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Ermitteln der Benutzer!"));
                return false;
            }

            // lese die Anmerkungsgruppen-Daten aus
            List<Anmerkungsgruppe> AnmerkungsgruppenImport = HoleImportAnmerkungsgruppen(ref dbMapGuideRechteImport);
            if (AnmerkungsgruppenImport == null)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Ermitteln der Anmerkungsgruppen!"));
                return false;
            }

            // hole die allgemeinen Rechte aus der Import-Datenbank
            List<AllgemeinesRecht> AllgemeineRechteImport = HoleImportAllgemeineRechte(ref dbMapGuideRechteImport);
            if (AllgemeineRechteImport == null)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Ermitteln der allgemeinen Rechte!"));
                return false;
            }

            // übernehme die Benutzerdaten
            if (!ImportBenutzerAbgleichen(ref BenutzerImport))
            {
                // Writing starts here. From this point on, a later failure returns false but
                // leaves the users, groups or rights already written in place.
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Schreiben der Benutzer!"));
                return false;
            }

            // übernehme Anmerkungsgruppen
            if (!ImportAnmerkungsgruppenAbgleichen(ref AnmerkungsgruppenImport))
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Schreiben der Anmerkungsgruppen!"));
                return false;
            }

            // übernehme allgemeine Rechte
            if (!ImportAllgemeineRechteAbgleichen(ref AllgemeineRechteImport))
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Schreiben der allgemeinen Rechte!"));
                return false;
            }

            // hole die bereits vorhandene Projekttabelle aus der Arbeitsdatenbank
            List<string> VorhandeneProjektIds = new List<string>();
            // Existing project ids are read from the working database once, before the loop. They
            // decide per project whether it is treated as new or as a replacement.
            if (!HoleVorhandeneProjekte(ref VorhandeneProjektIds))
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Holen der vorhandenen Projekte!"));
                return false;
            }

            // hole die zu importierenden Projekte
            if (!HoleImportProjekte(ref ProjektIds, ref dbMapGuideRechteImport))
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Ermitteln der Projekte!"));
                return false;
            }

            // The loop iterates the field m_Projekte, not the local ProjektIds list. A failure in
            // one project returns immediately, and projects written in earlier iterations remain
            // in the working database.
            foreach (Projekt p in m_Projekte)
            {
                // projekt vorhanden?
                bool projektVorhanden = false;
                // List.Contains compares ids exactly, so the existence check is case-sensitive and
                // relies on both sides being trimmed strings.
                if (VorhandeneProjektIds.Contains(p.m_ProjektId)) { projektVorhanden = true; }

                // lege für diese Projekt die folgenden DatenObjekte an
                List<Rechtegruppe> m_Rechtegruppen = new List<Rechtegruppe>();
                // Fresh lists are created for every project, so data read for one project is never
                // written for the next.
                List<RechtegruppenRecht> m_RechtegruppenRechte = new List<RechtegruppenRecht>();
                List<AnmerkungsgruppenZuweisung> m_AnmerkungsgruppenZuweisungen = new List<AnmerkungsgruppenZuweisung>();
                List<ViewPfad> m_ViewPfade = new List<ViewPfad>();
                List<Themenstuktur> m_Themen = new List<Themenstuktur>();
                List<Sicht> m_Sichten = new List<Sicht>();
                List<Themenpfad> m_Themenpfade = new List<Themenpfad>();
                List<ProjektParameter> m_ProjektParameter = new List<ProjektParameter>();
                List<ProjektBenutzer> m_ProjektBenutzer = new List<ProjektBenutzer>();
                List<ExpressEbene> m_ExpressEbenen = new List<ExpressEbene>();

                // hole die weiteren Projektdaten
                if (!HoleImportRechtegruppen(p.m_ProjektId, ref m_Rechtegruppen, ref dbMapGuideRechteImport))
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Ermitteln der Rechtegruppen des Projektes '{0}'!", p.m_ProjektName));
                    return false;
                }

                // baue die Projektspezifischen Rechte aus der Import-Datei auf
                if (!HoleImportRechtegruppenRechte(p.m_ProjektId, ref m_RechtegruppenRechte, ref dbMapGuideRechteImport))
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Ermitteln der Rechtegruppen Rechte des Projektes '{0}'!", p.m_ProjektName));
                    return false;
                }

                // baue die Anmerkungsrechte des Projektes aus der Import-Datei auf
                if (!HoleImportAnmerkungsgruppenZuweisung(p.m_ProjektId, ref m_AnmerkungsgruppenZuweisungen, ref dbMapGuideRechteImport))
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Ermitteln der Anmerkungsgruppen des Projektes '{0}'!", p.m_ProjektName));
                    return false;
                }

                // baue die Viewpfade auf (nur wenn Projekt neu!)
                if (!projektVorhanden)
                {
                    // View paths are read and written only for projects that do not exist yet. A
                    // replaced project gets its other data re-imported but no view paths from the
                    // import file.
                    if (!HoleImportViewPfade(p.m_ProjektId, ref m_ViewPfade, ref dbMapGuideRechteImport))
                    {
                        SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Ermitteln der View Pfade des Projektes '{0}'!", p.m_ProjektName));
                        return false;
                    }
                }

                // baue die Themenstruktur des Projektes aus der Import-Datei auf
                if (!HoleImportThemen(p.m_ProjektId, ref m_Themen, ref dbMapGuideRechteImport))
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Ermitteln der Themen des Projektes '{0}'!", p.m_ProjektName));
                    return false;
                }

                // baue die Sichten des Projektes aus der Import-Datei auf
                if (!HoleImportSichten(p.m_ProjektId, ref m_Sichten, ref dbMapGuideRechteImport))
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Ermitteln der Sichten des Projektes '{0}'!", p.m_ProjektName));
                    return false;
                }

                // baue die Themenpfade axu der zuvor ermittelten Themenstruktur und der Sichtenstruktur aus der Import-Datei auf
                if (!HoleImportSichtenThemenpfade(p.m_ProjektId, ref m_Themenpfade, ref dbMapGuideRechteImport))
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Ermitteln der Themenpfade des Projektes '{0}'!", p.m_ProjektName));
                    return false;
                }

                // baue die Projektparameter axu der Import-Datei auf
                if (!HoleImportProjektParameter(p.m_ProjektId, ref m_ProjektParameter, ref dbMapGuideRechteImport))
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Ermitteln der Parameter des Projektes '{0}'!", p.m_ProjektName));
                    return false;
                }

                // baue die Projektbenutzertabelle auf
                if (!HoleImportProjektBenutzer(p.m_ProjektId, ref m_ProjektBenutzer, ref dbMapGuideRechteImport))
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Ermitteln der Benutzer des Projektes '{0}'!", p.m_ProjektName));
                    return false;
                }

                // baue die Express Ebenen auf
                if (!HoleImportExpressEbenen(p.m_ProjektId, ref m_ExpressEbenen, ref dbMapGuideRechteImport))
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Ermitteln der Express Ebenen des Projektes '{0}'!", p.m_ProjektName));
                    return false;
                }

                // Projekt schon vorhanden, dann lösche es erstmal in der Arbeitsdatenbank
                if (projektVorhanden)
                {
                    // The existing project is deleted only after every read for it has succeeded.
                    // A read error therefore leaves the old project untouched, while an error
                    // after this point can leave it deleted.
                    if (!ProjektLoeschen(p.m_ProjektId, ref m_DB, false))
                    {
                        SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Löschen des Projektes '{0}'!", p.m_ProjektName));
                        return false;
                    }
                }

                // schreib das Projekt in die Haupttabelle des Projektes
                if (!ImportProjektEinfuegen(p))
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Import des Projektes '{0}'!", p.m_ProjektName));
                    return false;
                }

                // The project row is inserted before its groups, rights, assignments, themes,
                // views, theme paths, parameters, users and express layers, and each step must
                // succeed before the next one runs.
                if (!ImportRechtegruppenAbgleichen(ref m_Rechtegruppen))
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Import der Rechtegruppen des Projektes '{0}'!", p.m_ProjektName));
                    return false;
                }

                if (!ImportRechtegruppenRechteAbgleichen(ref m_RechtegruppenRechte))
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Import der Rechtegruppenrechten des Projektes '{0}'!", p.m_ProjektName));
                    return false;
                }

                // übernehme Anmerkungsrechte
                if (!ImportAnmerkungsgruppenZuweisungAbgleichen(ref m_AnmerkungsgruppenZuweisungen))
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Import der Anmerkungsgruppen des Projektes '{0}'!", p.m_ProjektName));
                    return false;
                }

                // annlegen der Viewpfade (nur wenn Projekt neu!)
                if (!projektVorhanden)
                {
                    // This matches the read step above: view paths exist in the list only for new
                    // projects, so only those are written.
                    if (!ImportViewPfadeAbgleichen(ref m_ViewPfade))
                    {
                        SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Import der View Pfade des Projektes '{0}'!", p.m_ProjektName));
                        return false;
                    }
                }

                // Themen anlegen
                if (!ImportThemenAbgleichen(ref m_Themen))
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Import der Themen des Projektes '{0}'!", p.m_ProjektName));
                    return false;
                }

                // Sichten anlegen
                if (!ImportSichtenAbgleichen(ref m_Sichten))
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Import der Sichten des Projektes '{0}'!", p.m_ProjektName));
                    return false;
                }

                // Themenpfade anlegen
                if (!ImportSichtenThemenpfadeAbgleichen(ref m_Themenpfade))
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Import der Themenpfade des Projektes '{0}'!", p.m_ProjektName));
                    return false;
                }

                // Projektparameter anlegen
                if (!ImportProjektParameterAbgleichen(ref m_ProjektParameter))
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Import der Parameter des Projektes '{0}'!", p.m_ProjektName));
                    return false;
                }

                // Projektbenutzer anlegen
                if (!ImportProjektBenutzerAbgleichen(ref m_ProjektBenutzer))
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Import der Benutzer des Projektes '{0}'!", p.m_ProjektName));
                    return false;
                }

                // Express Ebenen anlegen
                if (!ImportExpressEbenenAbgleichen(ref m_ExpressEbenen))
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Import der Express Ebenen des Projektes '{0}'!", p.m_ProjektName));
                    return false;
                }
            }

            // Import-DB schließen
            dbMapGuideRechteImport.Schliessen();

            // Formular neu laden
            m_FormHaupt.cmTabelleNeuLaden(null, null);

            // Import war erfolgreich
            SYVELIO.MeldungsFenster.Zeigen(string.Format("Import durchgeführt."));

            // On success the import connection has been closed and the grid reloaded before true
            // is returned.
            return true;
        }

        /// <summary>
        /// holt die Benutzer aus der Import-Datenbank
        /// </summary>
        /// <param name="DBMapGuideRechteImport"></param>
        /// <returns></returns>
        private List<Benutzer> HoleImportBenutzer(ref SYVELIO.DB DBMapGuideRechteImport)
        {
            // Every row of the import file's user table becomes a Benutzer object. Null columns
            // turn into empty strings through ToString, and all text is trimmed.
            List<Benutzer> lBenutzer = new List<Benutzer>();

            string SQL = string.Format("SELECT * FROM T_Benutzer");
            if (!DBMapGuideRechteImport.SQLAbfrage(SQL))
            {
                // On a failed query, any reader left open is closed, and null tells the caller
                // that reading failed, as opposed to an empty table.
                if (DBMapGuideRechteImport.Reader != null) { DBMapGuideRechteImport.Reader.Close(); }
                return null;
            }
            while (DBMapGuideRechteImport.Reader.Read())
            {
                Benutzer bi = new Benutzer();
                bi.m_BenutzerId = DBMapGuideRechteImport.Reader["BenutzerId"].ToString().Trim();
                bi.m_BenutzerName = DBMapGuideRechteImport.Reader["BenutzerName"].ToString().Trim();
                bi.m_PasswortTemp = DBMapGuideRechteImport.Reader["PasswortTemp"].ToString().Trim();
                bi.m_Passwort = DBMapGuideRechteImport.Reader["Passwort"].ToString().Trim();
                bi.m_Nachname = DBMapGuideRechteImport.Reader["Nachname"].ToString().Trim();
                bi.m_Vorname = DBMapGuideRechteImport.Reader["Vorname"].ToString().Trim();
                // An empty or whitespace date becomes DateTime.MinValue. Any other value is parsed
                // by Convert.ToDateTime using the current culture, and text it cannot parse
                // throws.
                bi.m_Geburtsdatum = string.IsNullOrWhiteSpace(DBMapGuideRechteImport.Reader["Geburtsdatum"].ToString()) ? DateTime.MinValue : Convert.ToDateTime(DBMapGuideRechteImport.Reader["Geburtsdatum"].ToString().Trim());
                bi.m_Firma = DBMapGuideRechteImport.Reader["Firma"].ToString().Trim();
                // Sachbearbeiter, RechtegruppenId and Sicht are not read from the file and start
                // as empty strings.
                bi.m_Sachbearbeiter = "";
                bi.m_Abteilung = DBMapGuideRechteImport.Reader["Abteilung"].ToString().Trim();
                bi.m_RechtegruppenId = "";
                bi.m_Sicht = "";
                bi.m_EMail = DBMapGuideRechteImport.Reader["EMail"].ToString().Trim();
                bi.m_AngelegtAm = string.IsNullOrWhiteSpace(DBMapGuideRechteImport.Reader["AngelegtAm"].ToString()) ? DateTime.MinValue : Convert.ToDateTime(DBMapGuideRechteImport.Reader["AngelegtAm"].ToString().Trim());

                lBenutzer.Add(bi);
            }
            if (DBMapGuideRechteImport.Reader != null) { DBMapGuideRechteImport.Reader.Close(); }

            return lBenutzer;
        }

        /// <summary>
        /// holt die Anmerkungsgruppen aus der Import-Datenbank
        /// </summary>
        /// <param name="DBMapGuideRechteImport"></param>
        /// <returns></returns>
        private List<Anmerkungsgruppe> HoleImportAnmerkungsgruppen(ref SYVELIO.DB DBMapGuideRechteImport)
        {
            // Each annotation group row is copied with trimmed id, name and description. Null is
            // returned only when the query fails.
            List<Anmerkungsgruppe> lAnmGruppen = new List<Anmerkungsgruppe>();

            string SQL = string.Format("SELECT * FROM T_Anmerkung_Gruppen");
            if (!DBMapGuideRechteImport.SQLAbfrage(SQL))
            {
                if (DBMapGuideRechteImport.Reader != null) { DBMapGuideRechteImport.Reader.Close(); }
                return null;
            }
            while (DBMapGuideRechteImport.Reader.Read())
            {
                Anmerkungsgruppe agi = new Anmerkungsgruppe();
                agi.m_GruppenId = DBMapGuideRechteImport.Reader["GruppenId"].ToString().Trim();
                agi.m_GruppenName = DBMapGuideRechteImport.Reader["GruppenName"].ToString().Trim();
                agi.m_Beschreibung = DBMapGuideRechteImport.Reader["Beschreibung"].ToString().Trim();

                lAnmGruppen.Add(agi);
            }
            if (DBMapGuideRechteImport.Reader != null) { DBMapGuideRechteImport.Reader.Close(); }

            return lAnmGruppen;
        }

        /// <summary>
        /// holt die allgemeinen Rechte aus der Import-Datenbank
        /// </summary>
        private List<AllgemeinesRecht> HoleImportAllgemeineRechte(ref SYVELIO.DB DBMapGuideRechteImport)
        {
            // Each general right row is copied with trimmed id, name, remark and group name. An
            // empty table gives an empty list, not null.
            List<AllgemeinesRecht> lAllgRechte = new List<AllgemeinesRecht>();

            string SQL = string.Format("SELECT * FROM T_Rechte");
            if (!DBMapGuideRechteImport.SQLAbfrage(SQL))
            {
                if (DBMapGuideRechteImport.Reader != null) { DBMapGuideRechteImport.Reader.Close(); }
                return null;
            }
            while (DBMapGuideRechteImport.Reader.Read())
            {
                AllgemeinesRecht arei = new AllgemeinesRecht();
                arei.m_RechteId = DBMapGuideRechteImport.Reader["RechteId"].ToString().Trim();
                arei.m_RechteName = DBMapGuideRechteImport.Reader["RechteName"].ToString().Trim();
                arei.m_Bemerkung = DBMapGuideRechteImport.Reader["Bemerkung"].ToString().Trim();
                arei.m_GruppenName = DBMapGuideRechteImport.Reader["GruppenName"].ToString().Trim();

                lAllgRechte.Add(arei);
            }
            if (DBMapGuideRechteImport.Reader != null) { DBMapGuideRechteImport.Reader.Close(); }

            return lAllgRechte;
        }

        /// <summary>
        /// holt die vorhandenen ProjektIds aus der Arbeitsdatenbank
        /// </summary>
        private bool HoleVorhandeneProjekte(ref List<string> ProjektIds)
        {
            // Projekttabelle abfragen
            string SQL = string.Format("SELECT ProjektId FROM T_Projekte ORDER BY ProjektName");

            // This queries the working database through the main form's connection. On failure the
            // reader is closed and false is returned, leaving the passed list as it was.
            if (!m_FormHaupt.m_DB.SQLAbfrage(SQL)) { m_FormHaupt.m_DB.Reader.Close(); return false; }
            while (m_FormHaupt.m_DB.Reader.Read())
            {
                // Ids are trimmed and appended to the caller's list. The ORDER BY has no effect on
                // the later Contains checks.
                string id = m_FormHaupt.m_DB.Reader["ProjektId"].ToString().Trim();
                ProjektIds.Add(id);
            }
            m_FormHaupt.m_DB.Reader.Close();

            return true;
        }

        #endregion
    }
}
