/*
 * Copies rights, users and general parameters from a separately chosen cvMapGuideAdmin.mdb into
 * the application's own database, and opens a dialog for assigning users to projects or editing
 * their properties. Each import resolves the .mdb path (from a file dialog or an ini parameter),
 * connects it into m_DBMapGuideAdmin through MDBVerbinden, caches its table list, and then runs
 * reader methods (Hole…) that fill list fields. Builder methods (Erzeuge…) then compare those
 * lists and write INSERT, UPDATE or DELETE text into m_SQLs. SQLsAusfuehren runs that text, and
 * most entry points then reload the main form's table. A builder works only with what the readers
 * stored just before it, so the call order inside each public method matters. Most text values are
 * put into SQL literals through AlsSqlText, which doubles single quotes.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Data;
using System.Collections.Generic;
using syneVo.Properties;
using SYVELIO;
//
namespace syneVo
{
    public partial class RechteVwg
    {
        //------------------------------------------------------------------------------------------------------------------------
        public bool AllgemeineParameterEinkopieren()
        {
            // Becomes true only when the user chooses to overwrite existing parameters; it is
            // passed to ErzeugeParameterSQLs and makes the method empty T_Vwg_AllgemeinePara
            // before writing.
            bool fgNeu = false;

            // General parameters belong to no project, so the project id field is cleared before
            // any statements are built; BenutzerAnpassen later sets it again from the main form.
            m_ProjektId = "";
            //
            string  pruefung = PruefeObAllgemeineParameterLeer();
            // PruefeObAllgemeineParameterLeer returns one of three strings: "FEHLER" when the
            // query failed, "NEIN" when rows already exist, "JA" when the table is empty. On "JA"
            // neither branch runs and the import goes straight to the file dialog with fgNeu still
            // false.
            if (pruefung == "FEHLER")
            {
                // After a failed check the user may still continue; No ends the method with
                // nothing changed.
                if (MessageBox.Show("Beim Ermitteln der allgemeinen Parameter ist ein Fehler aufgetreten, möchten Sie dennoch fortfahren?\r\n" +
                                    "Hinweis: Wenn Sie fortfahren werden eventuell vorhandene Parameter überschrieben!",
                                    "Allgemeine Parameter einlesen", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                {
                    return false;
                }
            }
            else if (pruefung == "NEIN")
            {
                // Yes means delete everything and reinsert, Cancel aborts, and No keeps the
                // existing rows, which are then loaded so the builder can compare against them.
                DialogResult result = MessageBox.Show("Es sind schon allgemeine Parameter vorhanden, möchten Sie, dass diese überschrieben bzw. gelöscht werden?",
                                                       "Allgemeine Parameter einlesen", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (result == DialogResult.Yes)
                {
                    fgNeu = true;
                }
                else if (result == DialogResult.Cancel)
                {
                    return false;
                }
                else
                {
                    // With No the existing parameters must be known before SQL generation; if they
                    // can't be read, the method stops before anything is written.
                    if (!HoleVorhandeneParameter(false))
                    {
                        SYVELIO.MeldungsFenster.Zeigen("Die vorhandenen Parameter konnten nicht ermittelt werden!");
                        return false;
                    }
                }
            }
            //
            string  mapGuideAdminMdbDatei = "";
            // The dialog opens in the program folder and accepts a single existing file whose name
            // is exactly cvMapGuideAdmin.mdb, because of the filter.
            OpenFileDialog  dl = new OpenFileDialog();
            dl.InitialDirectory = Program.ProgPfad;
            dl.CheckFileExists = true;
            dl.Multiselect = false;
            dl.Title = @"Wählen Sie die allgemeine cvMapGuideAdmin.mdb! ([MapGuideServer]\_www\_anwendungsdateien\App_Data\cvMapGuideAdmin.mdb)";
            dl.Filter = "cvMapGuideAdmin (cvMapGuideAdmin.mdb)|cvMapGuideAdmin.mdb";
            if (dl.ShowDialog() == DialogResult.OK)
            {
                mapGuideAdminMdbDatei = dl.FileName;
            }
            else
            {
                // A cancelled dialog ends the import with no database change.
                return false;
            }
            //
            bool fgVorhandenAufgebaut = false;
            // MDBVerbinden stores the connection in m_DBMapGuideAdmin through ref, so every later
            // Hole… call that reads the source uses this file; fgVorhandenAufgebaut is not checked
            // here.
            if (!MDBVerbinden(mapGuideAdminMdbDatei, ref m_DBMapGuideAdmin, ref fgVorhandenAufgebaut))
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Verbinden mit cvMapGuideAdmin! Pfad: " + mapGuideAdminMdbDatei);
                return false;
            }
            if (m_DBMapGuideAdminTabellen == null)
            {
                m_DBMapGuideAdminTabellen = new System.Data.DataTable();
            }
            // Caches the list of tables in the chosen file as a DataTable; BenutzerImportieren
            // relies on the same caching step before it calls PruefeTabelleVorhanden.
            m_DBMapGuideAdminTabellen = m_DBMapGuideAdmin.Verbindung.GetSchema("Tables");
            // PruefeObRichtigeDatei only reports whether a SELECT on T_Projekte_Parameter
            // succeeds; a false result stops the import before any parameter is read.
            if (!PruefeObRichtigeDatei())
            {
                SYVELIO.MeldungsFenster.Zeigen("Sie haben die falsche Datei ausgewählt!");
                return false;
            }
            // HoleParameter, ErzeugeParameterSQLs and SQLsAusfuehren must run in this order: read,
            // build statements into m_SQLs, then execute them.
            if (!HoleParameter())
            {
                SYVELIO.MeldungsFenster.Zeigen("Allgemeine Parameter konnten nicht geholt werden!");
                return false;
            }
            if (!ErzeugeParameterSQLs(false, fgNeu))
            {
                SYVELIO.MeldungsFenster.Zeigen("Insert-SQLs konnten nicht erstellt werden!");
                return false;
            }

            // The DELETE runs only after the statements were built successfully, so a failure
            // while reading or building leaves the existing parameters in place; it is also
            // skipped unless the user chose overwrite.
            if (fgNeu && !SQLAusfuehren("DELETE FROM T_Vwg_AllgemeinePara"))
            {
                SYVELIO.MeldungsFenster.Zeigen("Die Tabelle der allgemeinen Parameter konnte nicht geleert werden!");
                return false;
            }

            // Executes the statements collected in m_SQLs; if this fails after the DELETE above,
            // the table may already be empty.
            if (!SQLsAusfuehren())
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Schreiben der allgemeinen Parameter!");
                return false;
            }
            // aktualisieren der Hauptform
            m_FormHaupt.cmTabelleNeuLaden(null,null);
            SYVELIO.MeldungsFenster.Zeigen("Allgemeine Parameter erfolgreich übernommen!");
            return true;
        }
        //
        private string PruefeObAllgemeineParameterLeer()
        {
            // Only the presence of rows matters here; no column is read.
            string sql = "SELECT * FROM T_Vwg_AllgemeinePara";
            if (m_FormHaupt.m_DB.SQLAbfrage(sql) == false)
            {
                // The shared Reader of the main connection is closed on every return path so the
                // next query on m_FormHaupt.m_DB can open a new one.
                m_FormHaupt.m_DB.Reader.Close();
                return "FEHLER";
            }
            //
            if (m_FormHaupt.m_DB.Reader.HasRows)
            {
                m_FormHaupt.m_DB.Reader.Close();
                return "NEIN";
            }
            m_FormHaupt.m_DB.Reader.Close();
            return "JA";
        }
        //------------------------------------------------------------------------------------------------------------------------
        private bool PruefeObRichtigeDatei()
        {
            // Returns true when the query runs, whether or not it returns rows; the rows are never
            // read.
            string sql = "SELECT * FROM T_Projekte_Parameter";
            if (m_FormHaupt.m_DB.SQLAbfrage(sql) == false)
            {
                m_FormHaupt.m_DB.Reader.Close();
                return false;
            }
            return true;
        }
        //------------------------------------------------------------------------------------------------------------------------
        /* Möchte man globale Rechte, so reicht es nicht das diese importiert werden, man muss diese auch abgleichen! Daher:
         * Prüfung subsequent auf true des ini-Parameters RechteVwg > globale Rechte > abgleichen!
         */
        //------------------------------------------------------------------------------------------------------------------------
        public bool GlobaleRechteAbgleichen()
        {
            // "0" is the default when the parameter is absent. Only the exact texts "1", "JA" or
            // "TRUE" enable the sync; any other value skips it and still counts as success.
            string  abgleichen = "0";
            m_FormHaupt.GibParAllg("RechteVwg > globale Rechte > abgleichen", ref abgleichen, true);
            if ((abgleichen != "1") && (abgleichen != "JA") && (abgleichen != "TRUE"))
            {
                // A disabled sync returns true so callers treat it as nothing to do rather than as
                // an error.
                return true;
            }
            //
            string  mapGuideAdminMdbDatei = abgleichen;
            // The path parameter is read into the same variable; if GibParAllg fails, the method
            // returns false without showing its own message.
            if (!m_FormHaupt.GibParAllg("RechteVwg > cvMapGuideAdmin > Pfad", ref mapGuideAdminMdbDatei, true))
            {
                return false;
            }
            //
            if (String.IsNullOrWhiteSpace(mapGuideAdminMdbDatei))
            {
                SYVELIO.MeldungsFenster.Zeigen("Die globalen Rechte müssen noch einkopiert werden!");
                return false;
            }
            //
            if (!System.IO.File.Exists(mapGuideAdminMdbDatei))
            {
                SYVELIO.MeldungsFenster.Zeigen("Pfad zur allgemeinen cvMapGuideAdmin.mdb ungültig!"   + "\r\n\r\n" +
                                           "Bitte prüfen Sie den allgemienen Parameter"          + " "          +
                                           "'RechteVwg > cvMapGuideAdmin > Pfad'");
                return false;
            }
            // Besides existing, the file's name must match cvMapGuideAdmin.mdb exactly, case
            // included, so a renamed copy is rejected with the same message as a missing file.
            if (new System.IO.FileInfo(mapGuideAdminMdbDatei).Name != "cvMapGuideAdmin.mdb")
            {
                SYVELIO.MeldungsFenster.Zeigen("Pfad zur allgemeinen cvMapGuideAdmin.mdb ungültig!"   + "\r\n\r\n" +
                                           "Bitte prüfen Sie den allgemienen Parameter"          + " "          +
                                           "'RechteVwg > cvMapGuideAdmin > Pfad'");
                return false;
            }
            //
            bool    fgVorhandenAufgebaut = false;
            // Unlike the dialog-based imports, a connection failure here returns false silently;
            // the caller decides whether to report it.
            if (!MDBVerbinden(mapGuideAdminMdbDatei, ref m_DBMapGuideAdmin, ref fgVorhandenAufgebaut))
            {
                return false;
            }
            if (m_DBMapGuideAdminTabellen == null)
            {
                m_DBMapGuideAdminTabellen = new System.Data.DataTable();
            }
            m_DBMapGuideAdminTabellen = m_DBMapGuideAdmin.Verbindung.GetSchema("Tables");
            //
            if (!HoleVorhandeneRechte())
            {
                return false;
            }
            if (!HoleGlobaleRechte())
            {
                return false;
            }
            // The protected list must be loaded before the builder runs, or rights still assigned
            // with a nonzero value could be deleted.
            if (!HoleNichtLoeschbareRechte())
            {
                return false;
            }
            if (!ErzeugeGlobaleRechteSQLs())
            {
                return false;
            }
            if (!SQLsAusfuehren())
            {
                return false;
            }
            // No main-form reload and no success message on this path, unlike
            // GlobaleRechteEinkopieren.
            return true;
        }
        //------------------------------------------------------------------------------------------------------------------------
        public bool GlobaleRechteEinkopieren()
        {
            // Besides checking, this call fills m_VorhandeneRechte through HoleVorhandeneRechte;
            // ErzeugeGlobaleRechteSQLs later uses that list, so this call must come before the
            // builder.
            string  pruefung = PruefeObGlobaleRechteLeer();
            if (pruefung == "FEHLER")
            {
                SYVELIO.MeldungsFenster.Zeigen("Beim Ermitteln der allgemeinen Rechte ist ein Fehler aufgetreten, es kann nicht fortgefahren werden!");
                return false;
            }
            else if (pruefung == "NEIN")
            {
                // Existing rights do not stop the import; they are merged: missing ones are added,
                // and rights absent from the source are deleted unless protected.
                SYVELIO.MeldungsFenster.Zeigen("Es sind schon allgemeine Rechte vorhanden, diese werden mit den neuen Rechten abgeglichen.");
            }
            //
            string  mapGuideAdminMdbDatei = "";
            OpenFileDialog  dl = new OpenFileDialog();
            dl.InitialDirectory = Program.ProgPfad;
            dl.CheckFileExists = true;
            dl.Multiselect = false;
            dl.Title = @"Wählen Sie die allgemeine cvMapGuideAdmin.mdb! ([MapGuideServer]\_www\_anwendungsdateien\App_Data\cvMapGuideAdmin.mdb)";
            dl.Filter = "cvMapGuideAdmin (cvMapGuideAdmin.mdb)|cvMapGuideAdmin.mdb";
            if (dl.ShowDialog() == DialogResult.OK)
            {
                mapGuideAdminMdbDatei = dl.FileName;
            }
            else
            {
                return false;
            }
            //
            bool    fgVorhandenAufgebaut = false;
            if (!MDBVerbinden(mapGuideAdminMdbDatei, ref m_DBMapGuideAdmin, ref fgVorhandenAufgebaut))
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Verbinden mit cvMapGuideAdmin! Pfad: " + mapGuideAdminMdbDatei);
                return false;
            }
            if (m_DBMapGuideAdminTabellen == null)
            {
                m_DBMapGuideAdminTabellen = new System.Data.DataTable();
            }
            m_DBMapGuideAdminTabellen = m_DBMapGuideAdmin.Verbindung.GetSchema("Tables");
            //
            if (!HoleGlobaleRechte())
            {
                SYVELIO.MeldungsFenster.Zeigen("Allgemeine Rechte konnten nicht geholt werden!");
                return false;
            }
            // Loads rights with nonzero 'global' assignments from the target database so the
            // builder skips deleting them.
            if (!HoleNichtLoeschbareRechte())
            {
                SYVELIO.MeldungsFenster.Zeigen("Allgemeine Rechte konnten nicht geholt werden!");
                return false;
            }
            if (!ErzeugeGlobaleRechteSQLs())
            {
                SYVELIO.MeldungsFenster.Zeigen("Insert-SQLs konnten nicht erstellt werden!");
                return false;
            }
            if (!SQLsAusfuehren())
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Schreiben der allgemeinen Rechte!");
                return false;
            }
            // Storing the chosen path after a successful write lets GlobaleRechteAbgleichen later
            // reopen the same file without a dialog.
            if (!SetzeParameterWert("RechteVwg > cvMapGuideAdmin > Pfad", mapGuideAdminMdbDatei))
            {
                SYVELIO.MeldungsFenster.Zeigen("Allgemeiner Parameter \"Allgemein > cvMapGuideAdmin > Pfad\" konnte nicht gesetzt werden!");
                return false;
            }
            // aktualisieren der Hauptform
            m_FormHaupt.cmTabelleNeuLaden(null, null);
            SYVELIO.MeldungsFenster.Zeigen("Allgemeine Rechte erfolgreich übernommen!");
            return true;
        }
        //
        private string PruefeObGlobaleRechteLeer()
        {
            // A query failure maps to "FEHLER"; otherwise the filled m_VorhandeneRechte decides
            // between "NEIN" (rights exist) and "JA" (none).
            if (HoleVorhandeneRechte() == false)
            {
                return "FEHLER";
            }
            if (m_VorhandeneRechte.Count > 0)
            {
                return "NEIN";
            }
            return "JA";
        }
        //------------------------------------------------------------------------------------------------------------------------
        private bool HoleVorhandeneRechte()
        {
            // The list object is reused between runs and emptied first, so stale names from an
            // earlier call can't affect the comparison.
            if (m_VorhandeneRechte != null)
            {
                m_VorhandeneRechte.Clear();
            }
            else
            {
                m_VorhandeneRechte = new List<string>();
            }
            string sql = "SELECT RechteName FROM T_Rechte";
            if (m_FormHaupt.m_DB.SQLAbfrage(sql) == false)
            {
                m_FormHaupt.m_DB.Reader.Close();
                return false;
            }
            // An empty target table is success with an empty list, so a first import adds every
            // source right and deletes none.
            if (m_FormHaupt.m_DB.Reader.HasRows == false)
            {
                m_FormHaupt.m_DB.Reader.Close();
                return true;
            }
            while (m_FormHaupt.m_DB.Reader.Read())
            {
                // Names are trimmed when stored, and the builder compares them trimmed and
                // upper-cased.
                m_VorhandeneRechte.Add(m_FormHaupt.m_DB.Reader["RechteName"].ToString().Trim());
            }
            m_FormHaupt.m_DB.Reader.Close();
            return true;
        }
        //
        private bool HoleNichtLoeschbareRechte()
        {
            if (m_NichtLoeschbareRechte != null)
            {
                m_NichtLoeschbareRechte.Clear();
            }
            else
            {
                m_NichtLoeschbareRechte = new List<string>();
            }
            // Selects each right name that has at least one T_Rechte_Gruppen_Rechte row of kind
            // 'global' with Wert not 0. For example, a right assigned to one group with Wert 1 is
            // listed; one assigned only with Wert 0 is not.
            string sql = @"
SELECT
  r.RechteName
FROM
  T_Rechte r
WHERE
  (SELECT COUNT(rgr.RechteId) FROM T_Rechte_Gruppen_Rechte rgr WHERE rgr.RechteArt = 'global' AND rgr.Wert <> 0 AND rgr.RechteId = r.RechteId) > 0
ORDER BY
  1
";
            if (m_FormHaupt.m_DB.SQLAbfrage(sql) == false)
            {
                m_FormHaupt.m_DB.Reader.Close();
                return false;
            }
            // No assigned rights yields an empty list and true, which leaves every right absent
            // from the source eligible for deletion.
            if (m_FormHaupt.m_DB.Reader.HasRows == false)
            {
                m_FormHaupt.m_DB.Reader.Close();
                return true;
            }
            while (m_FormHaupt.m_DB.Reader.Read())
            {
                m_NichtLoeschbareRechte.Add(m_FormHaupt.m_DB.Reader["RechteName"].ToString().Trim());
            }
            m_FormHaupt.m_DB.Reader.Close();
            return true;
        }
        //
        private bool HoleGlobaleRechte()
        {
            if (m_AllgemeineRechte != null)
            {
                m_AllgemeineRechte.Clear();
            }
            else
            {
                m_AllgemeineRechte = new List<AllgemeinesRecht>();
            }
            // Reads every column from the source file's T_Rechte, but only RechteName and
            // Bemerkung are used below.
            string  sql = "SELECT * FROM T_Rechte";

            if (m_DBMapGuideAdmin.SQLAbfrage(sql) == false)
            {
                m_DBMapGuideAdmin.Reader.Close();
                return false;
            }
            // Unlike the target-side readers, an empty source table returns false, which aborts
            // both rights imports.
            if (m_DBMapGuideAdmin.Reader.HasRows == false)
            {
                m_DBMapGuideAdmin.Reader.Close();
                return false;
            }
            while (m_DBMapGuideAdmin.Reader.Read())
            {
                // Trimmed values are stored in AllgemeinesRecht objects; the builder later quotes
                // them with AlsSqlText.
                string  rechteName = m_DBMapGuideAdmin.Reader["RechteName"].ToString().Trim();
                string  bemerkung  = m_DBMapGuideAdmin.Reader["Bemerkung"].ToString().Trim();
                //
                m_AllgemeineRechte.Add(new AllgemeinesRecht(rechteName, bemerkung));
            }
            m_DBMapGuideAdmin.Reader.Close();
            //
            return true;
        }
        //
        private bool ErzeugeGlobaleRechteSQLs()
        {
            // A null list means HoleGlobaleRechte has never run, which is an error; an empty list
            // returns true before m_SQLs is touched.
            if (m_AllgemeineRechte == null)
            {
                return false;
            }
            if (m_AllgemeineRechte.Count < 1)
            {
                return true;
            }
            // m_SQLs is shared with the other builders, so it is emptied here before this run's
            // statements are added.
            if (m_SQLs != null)
            {
                m_SQLs.Clear();
            }
            else
            {
                m_SQLs = new List<string>();
            }
            //
            // Prüfen ob Rechte nicht mehr in cvMapGuideAdmin.mdb vorhanden sind
            if ((m_VorhandeneRechte != null) && (m_VorhandeneRechte.Count > 0))
            {
                foreach (string vwgRechteName in m_VorhandeneRechte)
                {
                    bool    fgLoeschen = true;
                    //
                    foreach (AllgemeinesRecht mgaRecht in m_AllgemeineRechte)
                    {
                        if (vwgRechteName.Trim().ToUpper() == mgaRecht.m_RechteName.Trim().ToUpper())
                        {
                            fgLoeschen = false;
                            break;
                        }
                    }
                    // wenn nicht aufgefunden
                    // u. nicht in der Liste aller Rechte ist, die zugewiesen sind, dann
                    // erstellen eines Loeschsqls fuer dieses Recht
                    if (fgLoeschen && (m_NichtLoeschbareRechte != null) && (m_NichtLoeschbareRechte.Count > 0))
                    {
                        foreach (string lb in m_NichtLoeschbareRechte)
                        {
                            if (vwgRechteName.Trim().ToUpper() == lb.Trim().ToUpper())
                            {
                                fgLoeschen = false;
                                break;
                            }
                        }
                    }
                    //
                    // erstellen eines Loeschsqls fuer dieses Recht
                    if (fgLoeschen)
                    {
                        // AlsSqlText doubles quotes, so a name like Karte'A becomes 'Karte''A'
                        // inside the literal; each deleted right produces two statements, this one
                        // and the assignment cleanup below.
                        m_SQLs.Add(String.Format("DELETE FROM T_Rechte WHERE RechteName = '{0}'", AlsSqlText(vwgRechteName)));

						// loeschen aller zugewiesenen rechte mit wert = 0, alle rechte mit wert <> 0 wurden ja schon abgenfangen!
						m_SQLs.Add(String.Format("\r\n" +
						                         "DELETE FROM T_Rechte_Gruppen_Rechte WHERE RechteId IN\r\n"              +
						                         "(\r\n"                                                                   +
						                         " SELECT\r\n"                                                             +
						                         "  rgr.RechteId\r\n"                                                      +
						                         " FROM\r\n"                                                               +
						                         "  T_Rechte_Gruppen_Rechte rgr\r\n"                                       +
						                         "  LEFT JOIN T_Rechte r ON r.RechteId = rgr.RechteId\r\n"                 +
						                         " WHERE\r\n"                                                              +
						                         "  rgr.RechteArt = 'global'\r\n"                                          +
						                         "  AND rgr.Wert = 0\r\n"                                                  +
						                         "  AND r.RechteName = '{0}'\r\n"                                          +
						                         ")\r\n", AlsSqlText(vwgRechteName)));

                    }
                }
            }
            // Prüfen ob neue Rechte aus cvMapGuideAdmin.mdb hinzugekommen sind
            foreach (AllgemeinesRecht mgaRecht in m_AllgemeineRechte)
            {
                // Builds an INSERT for every source right with a new upper-case Guid wrapped in
                // braces as RechteId; whether it is actually added is decided below.
                string  sql = String.Format("INSERT INTO T_Rechte (RechteId, RechteName, Bemerkung) VALUES('{0}', '{1}', '{2}')",
                                            "{" + System.Guid.NewGuid().ToString().ToUpper().Replace("{","").Replace("}","") + "}",
                                            AlsSqlText(mgaRecht.m_RechteName), AlsSqlText(mgaRecht.m_Bemerkung));
                // bei Neuanlage von Rechten
                if (m_VorhandeneRechte == null)
                {
                    m_SQLs.Add(sql);
                }
                // bei Vergleich mit vorhandenen Rechten
                else
                {
                    bool    fgVorhanden = false;
                    // A source right already present by trimmed, upper-cased name gets no
                    // statement, so its Bemerkung in the target is not changed.
                    foreach (string vorhRecht in m_VorhandeneRechte)
                    {
                        if (vorhRecht.Trim().ToUpper() == mgaRecht.m_RechteName.Trim().ToUpper())
                        {
                            fgVorhanden = true;
                            break;
                        }
                    }
                    if (!fgVorhanden)
                    {
                        m_SQLs.Add(sql);
                    }
                }
            }
            //
            return true;
        }
        //------------------------------------------------------------------------------------------------------------------------
        public bool BenutzerImportieren()
        {
            string  mapGuideAdminMdbDatei = "";
            // Same file dialog as the other imports; cancelling returns false with nothing
            // written.
            OpenFileDialog  dl = new OpenFileDialog();
            dl.InitialDirectory = Program.ProgPfad;
            dl.CheckFileExists = true;
            dl.Multiselect = false;
            dl.Title = @"Wählen Sie die allgemeine cvMapGuideAdmin.mdb! ([MapGuideServer]\_www\_anwendungsdateien\App_Data\cvMapGuideAdmin.mdb)";
            dl.Filter = "cvMapGuideAdmin (cvMapGuideAdmin.mdb)|cvMapGuideAdmin.mdb";
            if (dl.ShowDialog() == DialogResult.OK)
            {
                mapGuideAdminMdbDatei = dl.FileName;
            }
            else
            {
                return false;
            }
            //
            bool    fgVorhandenAufgebaut = false;
            if (!MDBVerbinden(mapGuideAdminMdbDatei, ref m_DBMapGuideAdmin, ref fgVorhandenAufgebaut))
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Verbinden mit cvMapGuideAdmin! Pfad: " + mapGuideAdminMdbDatei);
                return false;
            }
            if (m_DBMapGuideAdminTabellen == null)
            {
                m_DBMapGuideAdminTabellen = new System.Data.DataTable();
            }
            // The cached table list must be set before PruefeTabelleVorhanden is called, which is
            // why this step precedes the T_Benutzer check.
            m_DBMapGuideAdminTabellen = m_DBMapGuideAdmin.Verbindung.GetSchema("Tables");
            //
            // prüfen ob die Tabelle T_Benutzer vorhanden ist
            if (!PruefeTabelleVorhanden("T_Benutzer"))
            {
                SYVELIO.MeldungsFenster.Zeigen("Die Tabelle T_Benutzer wurde nicht gefunden!");
                return false;
            }
            //
            // Holen der schon vorhandenen Benutzer in der cvMapGuideVwg.mdb
            if (!HoleVorhandeneBenutzer())
            {
                SYVELIO.MeldungsFenster.Zeigen("Vorhandene Benutzer konnten nicht ermittelt werden!");
                return false;
            }
            //
            // Holen der neuen Benutzer aus der cvMapGuideAdmin.mdb
            if (!HoleNeueBenutzer())
            {
                SYVELIO.MeldungsFenster.Zeigen("Neue Benutzer konnten nicht ermittelt werden!");
                return false;
            }
            //
            if (!ErzeugeBenutzerSQLs())
            {
                SYVELIO.MeldungsFenster.Zeigen("Insert-SQLs konnten nicht erstellt werden!");
                return false;
            }
            //
            if (!SQLsAusfuehren())
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Schreiben der allgemeinen Rechte!");
                return false;
            }
            // aktualisieren der Hauptform
            m_FormHaupt.cmTabelleNeuLaden(null, null);
            SYVELIO.MeldungsFenster.Zeigen("Neue Benutzer erfolgreich übernommen!");
            return true;
        }
        //
        private bool HoleVorhandeneBenutzer()
        {
            if (m_VorhandeneBenutzer != null)
            {
                m_VorhandeneBenutzer.Clear();
            }
            else
            {
                m_VorhandeneBenutzer = new List<string>();
            }
            // Only names are needed from the target; they are the key for matching users.
            string sql = "SELECT BenutzerName FROM T_Benutzer";
            if (m_FormHaupt.m_DB.SQLAbfrage(sql) == false)
            {
                m_FormHaupt.m_DB.Reader.Close();
                return false;
            }
            if (m_FormHaupt.m_DB.Reader.HasRows == false)
            {
                m_FormHaupt.m_DB.Reader.Close();
                // An empty target user table is success with an empty list, so every source user
                // is inserted.
                return true;
            }
            while (m_FormHaupt.m_DB.Reader.Read())
            {
                m_VorhandeneBenutzer.Add(m_FormHaupt.m_DB.Reader["BenutzerName"].ToString().Trim());
            }
            m_FormHaupt.m_DB.Reader.Close();
            return true;
        }
        //
        private bool HoleNeueBenutzer()
        {
            if (m_NeueBenutzer != null)
            {
                m_NeueBenutzer.Clear();
            }
            else
            {
                m_NeueBenutzer = new List<Benutzer>();
            }
            //
            string  sql = "SELECT * FROM T_Benutzer";
            // aus der ini eingetragene SQL-Abfrage holen
            m_FormHaupt.GibParAllg("RechteVwg > Benutzerimport > SQL", ref sql, true);
            //
            // aus der ini eingetragenen Ersetzung der Leerzeichen in der E-Mail Addy  > dies ist nur bei sehr alten System im Spiel ...
            string  bmyEmailLeerErsetz = "";
            // The replacement text starts empty; with an empty value, spaces in e-mail addresses
            // are removed rather than replaced.
            m_FormHaupt.GibParAllg("RechteVwg > Benutzerimport > E-Mail Leerzeichen Ersetzung", ref bmyEmailLeerErsetz, true);
            //
            // wenn ein SQL vorhanden ist, dass diesen verwenden, andernfalls den Standardwert aufsetzen
            m_DBMapGuideAdmin.FehlerMeldungAusgeben = false;
            if (m_DBMapGuideAdmin.SQLAbfrage(sql) == false)
            {
                SYVELIO.MeldungsFenster.Zeigen("Parameter 'RechteVwg > Benutzerimport > SQL' fehlerhaft! Es wird ein Standard-SQL verwendet!");
                //
                // Standardwert hart gesetzt
                sql = "SELECT * FROM T_Benutzer";
                // If the default query also fails, the Reader is closed when one exists and the
                // import reports failure.
                if (!m_DBMapGuideAdmin.SQLAbfrage(sql))
                {
                    if (m_DBMapGuideAdmin.Reader != null)
                    {
                        m_DBMapGuideAdmin.Reader.Close();
                    }
                    return false;
                }
            }
            //
            m_DBMapGuideAdmin.FehlerMeldungAusgeben = true;
            // A query with no rows is failure here, so BenutzerImportieren stops with its own
            // message.
            if (m_DBMapGuideAdmin.Reader.HasRows == false)
            {
                if (m_DBMapGuideAdmin.Reader != null)
                {
                    m_DBMapGuideAdmin.Reader.Close();
                }
                return false;
            }
            //
            bool    fgAttributBenutzerNameVorhanden  = false;
            bool    fgAttributPasswortVorhanden      = false;
            bool    fgAttributNachnameVorhanden      = false;
            bool    fgAttributVornameVorhanden       = false;
            bool    fgAttributSachbearbeiterVorhanden   = false;
            bool    fgAttributAbteilungVorhanden     = false;
            bool    fgAttributSichtVorhanden         = false;
            bool    fgAttributEMailVorhanden         = false;
            //
            for (int i = 0; i < m_DBMapGuideAdmin.Reader.FieldCount; i++)
            {
                // Column names are compared upper-cased, so a column returned as "benutzername"
                // still sets the flag.
                if (m_DBMapGuideAdmin.Reader.GetName(i).ToUpper() == "BENUTZERNAME")
                {
                    fgAttributBenutzerNameVorhanden = true;
                }
                if (m_DBMapGuideAdmin.Reader.GetName(i).ToUpper() == "PASSWORT")
                {
                    fgAttributPasswortVorhanden = true;
                }
                if (m_DBMapGuideAdmin.Reader.GetName(i).ToUpper() == "NACHNAME")
                {
                    fgAttributNachnameVorhanden = true;
                }
                if (m_DBMapGuideAdmin.Reader.GetName(i).ToUpper() == "VORNAME")
                {
                    fgAttributVornameVorhanden = true;
                }
                if (m_DBMapGuideAdmin.Reader.GetName(i).ToUpper() == "SACHBEARBEITER")
                {
                    fgAttributSachbearbeiterVorhanden = true;
                }
                if (m_DBMapGuideAdmin.Reader.GetName(i).ToUpper() == "ABTEILUNG")
                {
                    fgAttributAbteilungVorhanden = true;
                }
                if (m_DBMapGuideAdmin.Reader.GetName(i).ToUpper() == "SICHT")
                {
                    fgAttributSichtVorhanden = true;
                }
                if (m_DBMapGuideAdmin.Reader.GetName(i).ToUpper() == "EMAIL")
                {
                    fgAttributEMailVorhanden = true;
                }
            }
            //
            //
            while (m_DBMapGuideAdmin.Reader.Read())
            {
                // Fields whose column is absent keep whatever value the Benutzer constructor gives
                // them.
                Benutzer  benutzer = new Benutzer();
                //
                if (fgAttributBenutzerNameVorhanden)
                {
                    benutzer.m_BenutzerName = m_DBMapGuideAdmin.Reader["BenutzerName"].ToString().Trim();
                }
                //
                if (fgAttributPasswortVorhanden)
                {
                    benutzer.m_Passwort = m_DBMapGuideAdmin.Reader["Passwort"].ToString().Trim();
                }
                //
                if (fgAttributNachnameVorhanden)
                {
                    benutzer.m_Nachname = m_DBMapGuideAdmin.Reader["Nachname"].ToString().Trim();
                }
                //
                if (fgAttributVornameVorhanden)
                {
                    benutzer.m_Vorname = m_DBMapGuideAdmin.Reader["Vorname"].ToString().Trim();
                }
                //
                if (fgAttributSachbearbeiterVorhanden)
                {
                    benutzer.m_Sachbearbeiter = m_DBMapGuideAdmin.Reader["Sachbearbeiter"].ToString().Trim();
                }
                //
                if (fgAttributAbteilungVorhanden)
                {
                    benutzer.m_Abteilung = m_DBMapGuideAdmin.Reader["Abteilung"].ToString().Trim();
                }
                //
                if (fgAttributSichtVorhanden)
                {
                    benutzer.m_Sicht = m_DBMapGuideAdmin.Reader["Sicht"].ToString().Trim();
                }
                //
                if (fgAttributEMailVorhanden)
                {
                    // Lower-casing runs before the umlaut replacements, so upper-case umlauts are
                    // caught too. For example, "Ä B" becomes "ä b", then "ae b", then "aeb" with
                    // an empty replacement text.
                    benutzer.m_EMail = m_DBMapGuideAdmin.Reader["EMail"].ToString().Trim()
                                        .ToLower()
                                        .Replace("ä", "ae")
                                        .Replace("ö", "oe")
                                        .Replace("ü", "ue")
                                        .Replace("ß", "ss")
                                        .Replace(" ", bmyEmailLeerErsetz);
                }
                //
                // Das Passwort-Format der Admin ist anders als in der Vwg., daher hier umgerechnet
                byte[] hashBytes = new SYVELIO.PasswortHash(benutzer.m_Passwort).ToArray();
                // The bytes from SYVELIO.PasswortHash are stored as Base64 text, and this text is
                // what the INSERT or UPDATE writes.
                benutzer.m_Passwort = Convert.ToBase64String(hashBytes);
                //
                //
                m_NeueBenutzer.Add(benutzer);
            }
            // The Reader is closed after the last row so the source connection can run its next
            // query.
            if (m_DBMapGuideAdmin.Reader != null)
            {
                m_DBMapGuideAdmin.Reader.Close();
            }
            return true;
        }
        //
        private bool ErzeugeBenutzerSQLs()
        {
            // Null means HoleNeueBenutzer never ran and is an error; an empty list returns true
            // before m_SQLs is touched.
            if (m_NeueBenutzer == null)
            {
                return false;
            }
            if (m_NeueBenutzer.Count < 1)
            {
                return true;
            }
            //
            if (m_SQLs != null)
            {
                m_SQLs.Clear();
            }
            else
            {
                m_SQLs = new List<string>();
            }

            //
            foreach (Benutzer neuerBenutzer in m_NeueBenutzer)
            {
                // Firma is always written as an empty string, and AngelegtAm gets today's date
                // with the time part removed by formatting NOW as a short date and converting it
                // back. The password is quoted with SYVELIO.Erweiterungen.AlsTextFuerSql rather
                // than AlsSqlText.
                string  sql = String.Format("INSERT INTO T_Benutzer (BenutzerId, BenutzerName, Passwort, Nachname, Vorname, Firma, Abteilung, EMail, AngelegtAm) VALUES('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', CDATE(FORMAT(NOW, 'Short Date')))",
                                            "{" + System.Guid.NewGuid().ToString().ToUpper().Replace("{","").Replace("}","") + "}", AlsSqlText(neuerBenutzer.m_BenutzerName), SYVELIO.Erweiterungen.AlsTextFuerSql(neuerBenutzer.m_Passwort),
                                            AlsSqlText(neuerBenutzer.m_Nachname), AlsSqlText(neuerBenutzer.m_Vorname), "", AlsSqlText(neuerBenutzer.m_Abteilung), AlsSqlText(neuerBenutzer.m_EMail));
                // Neuanlage (es gibt keine vorhandenen Benutzer/der neue Benutzer existiert noch nicht in der cvMapGuideVwg.mdb)
                if (m_VorhandeneBenutzer == null)
                {
                    m_SQLs.Add(sql);
                }
                // Vergleich mit vorhandenen Benutzern
                else
                {
                    bool    fgVorhanden = false;
                    foreach (string vorhandenerBenutzerName in m_VorhandeneBenutzer)
                    {
                        // Matching is by trimmed, upper-cased name, so a source user "MAYER"
                        // matches an existing "Mayer" and gets the UPDATE instead of a second row.
                        if (vorhandenerBenutzerName.Trim().ToUpper() == neuerBenutzer.m_BenutzerName.Trim().ToUpper())
                        {
                            fgVorhanden = true;
                            break;
                        }
                    }
                    // Neuanlage des Benutzers in der cvMapGuideVwg.mdb
                    if (!fgVorhanden)
                    {
                        m_SQLs.Add(sql);
                    }
                    // Aktualisieren der allgemeinen Benutzereigenschaften in der cvMapGuideVwg.mdb (BenutzerPasswort, Nachname, Vorname, Firma, Abteilung, EMail)
                    else
                    {
                        // die entsprechenden allg. Eigenschaften des Benutzers soll aktualisiert werden
                        string  abmkSQL = String.Format("\r\n" +
                                                          "UPDATE\r\n"  +
                                                          "  T_Benutzer\r\n" +
                                                          "SET\r\n" +
                                                          "  Passwort = '{0}',\r\n" +
                                                          "  Nachname = '{1}',\r\n" +
                                                          "  Vorname = '{2}',\r\n" +
                                                          "  Firma = '{3}',\r\n" +
                                                          "  Abteilung = '{4}',\r\n" +
                                                          "  EMail = '{5}'\r\n" +
                                                          "WHERE\r\n" +
                                                          "  BenutzerName = '{6}'", neuerBenutzer.m_Passwort, AlsSqlText(neuerBenutzer.m_Nachname), AlsSqlText(neuerBenutzer.m_Vorname), "", AlsSqlText(neuerBenutzer.m_Abteilung), AlsSqlText(neuerBenutzer.m_EMail), AlsSqlText(neuerBenutzer.m_BenutzerName));
                        m_SQLs.Add(abmkSQL);
                    }
                }
            }
            return true;
        }
        //------------------------------------------------------------------------------------------------------------------------
        public bool BenutzerAnpassen(bool fgProjekt, bool fgEinzeln, bool fgUpdate)
        {
            // Outside write mode the method shows a notice and returns true, so callers don't
            // treat it as a failure.
            if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return true;
            }
            //
            // Anpassen der Benutzer des Projekts
            if (fgProjekt)
            {
                DataGridViewSelectedRowCollection zeilen = m_FormHaupt.m_DataGrid.SelectedRows;
                if (zeilen.Count < 1)
                {
                    SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Datensatz!");
                    return false;
                }
                //
                int     indexSpalteRechteId = Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Id", true);
                if (indexSpalteRechteId == (-1))
                {
                    SYVELIO.MeldungsFenster.Zeigen("kann Spalte 'Id' nicht finden!");
                    return false;
                }
                m_BenutzerIds = new List<string>();
                foreach (DataGridViewRow r in zeilen)
                {
                    m_BenutzerIds.Add(r.Cells[indexSpalteRechteId].Value.ToString().Trim());
                }
                //
                if (!HoleProjekte())
                {
                    SYVELIO.MeldungsFenster.Zeigen("Fehler beim Holen der Projekte!");
                    return false;
                }
            }
            // Anpassen der Benutzereigenschaften
            else
            {
                // Holen der ProjektId
                m_ProjektId = m_FormHaupt.m_TabellenInfo.MutterIdWert;
                // Without fgUpdate the dialog adds users, so it needs both all users and the users
                // not yet in the project.
                if (!fgUpdate)
                {
                    // Holen der allgemeinen Benutzer, die noch nicht dem Projekt zugewiesen sind
                    if (!HoleNichtZugewieseneBenutzer())
                    {
                        SYVELIO.MeldungsFenster.Zeigen("Fehler beim Holen des Projektnamens!");
                        return false;
                    }
                    //
                    if (m_AlleBenutzer.Count < 1)
                    {
                        SYVELIO.MeldungsFenster.Zeigen("Keine Benutzer vorhanden!");
    				    return true;
                    }
                    if (m_NichtZugewieseneBenutzer.Count < 1)
                    {
                        SYVELIO.MeldungsFenster.Zeigen("Es können diesem Projekt keine weiteren Benutzer zugewiesen werden.");
    				    return true;
                    }
                }
                else
                {
                    // Holen der Id des zu aktualisierenden Benutzereigenschaften
                    DataGridViewSelectedRowCollection   zeilen = m_FormHaupt.m_DataGrid.SelectedRows;
                    // Editing properties works on exactly one selected row; zero or several rows
                    // return false.
                    if (zeilen.Count != 1)
                    {
                        SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie genau einen Datensatz!");
                        return false;
                    }
                    //
                    int     indexSpalteId = Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Id", true);
                    if (indexSpalteId == (-1))
                    {
                        SYVELIO.MeldungsFenster.Zeigen("kann Spalte 'Id' nicht finden!");
                        return false;
                    }
                    // The selected row's Id is stored in m_ProjektBenutzerId, and
                    // HoleBenutzereigenschaften reads the properties with it.
                    m_ProjektBenutzerId = zeilen[0].Cells[indexSpalteId].Value.ToString().Trim();
                    //
                    if (!HoleBenutzereigenschaften())
                    {
                        SYVELIO.MeldungsFenster.Zeigen("Fehler beim Holen der Benutzereigenschaften!");
                        return false;
                    }
                }
                // Holen der Rechtegruppen
                if (!HoleRechtegruppen(m_ProjektId, ref m_RechteGruppen))
                {
                    SYVELIO.MeldungsFenster.Zeigen("Fehler beim Holen der Rechtegruppen!");
                    return false;
                }
            }
            //
            // Baut die allgemeine Form auf
            if (!FormBenutzerAnpassenAufbauen(fgProjekt, fgEinzeln, fgUpdate))
            {
                SYVELIO.MeldungsFenster.Zeigen("Beim Aufbauen der Form ist ein Fehler aufgetreten!");
            }
            else
            {
                // ausblenden der Form
                m_frmBenutzerAnpassen.Visible = false;
                // Mono sperrt beim ShowDialog alle offenen Fenster, auch dieses schon einmal gezeigte: beim Anzeigen freigeben
                m_frmBenutzerAnpassen.VisibleChanged += (s, e) => { if (m_frmBenutzerAnpassen.Visible) m_frmBenutzerAnpassen.Enabled = true; };
                //
                // anzeigen der Form
                DialogResult fDr = m_frmBenutzerAnpassen.ShowDialog();
                // OK in user mode reloads the main table to show the change; in project mode the
                // main table is not reloaded and a confirmation is shown instead.
                if (fDr == DialogResult.OK)
                {
                    if (!fgProjekt)
                    {
                        // aktualisieren der Hauptform
                        m_FormHaupt.cmTabelleNeuLaden(null, null);
                    }
                    else
                    {
                        SYVELIO.MeldungsFenster.Zeigen("Benutzer wurden erfolgreich in das Projekt übernommen.");
                    }
                }
                else if (fDr == DialogResult.Abort)
                {
                    if (!fgUpdate)
                    {
                        SYVELIO.MeldungsFenster.Zeigen("Beim Übernehmen der Benutzer ist ein Fehler aufgetreten!");
                    }
                    else
                    {
                        SYVELIO.MeldungsFenster.Zeigen("Beim aktualisieren der Benutzereigenschaften ist ein Fehler aufgetreten!");
                    }
                }
            }
            // True is returned on every path that passed the checks and loading steps, whatever
            // the dialog's result.
            return true;
        }
        //------------------------------------------------------------------------------------------------------------------------
        // maskiert Hochkommas fuer die Verwendung innerhalb eines SQL-Textliterals
        private static string AlsSqlText(string wert)
        {
            // Null becomes an empty string, so String.Format produces '' instead of failing on a
            // missing value.
            if (wert == null)
            {
                return "";
            }
            // For example, Karte'A becomes Karte''A, which the SQL parser reads back as a single
            // quote inside the literal.
            return wert.Replace("'", "''");
        }
        //------------------------------------------------------------------------------------------------------------------------
    }
}
