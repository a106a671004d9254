/*
 * Manages per-project Access views that link an external database's tables into the main database,
 * and combines every readable per-project view of one kind into a single procedure. Each pair of
 * public entry points (SachdatenSichtenLoeschen, ThemenSichtAnlegen, ThemenSichtLoeschen) reads
 * the project id of the one selected grid row into the shared field m_ProjektId, creates or drops
 * that project's views, and then rebuilds the matching union procedure from all views still
 * present. The view and procedure helpers read m_ProjektId rather than taking it as a parameter,
 * so it must be set first. For themes, ThemenAbgleichen then refills T_Themen from the rebuilt
 * procedure and collects theme rights into shared lists that later steps turn into INSERT batches.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;
using SYVELIO;
using Ionic.Zip;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace syneVo
{
    public partial class RechteVwg
    {
        #region Sachdaten Sichten
        /// <summary>
        /// Removes both Sachdaten views of the selected project, then rebuilds the two union
        /// procedures from the views that remain. It returns false at the first failing step, which
        /// leaves any later steps undone. Each drop runs before its rebuild so that the removed
        /// project no longer appears in the combined procedure.
        /// </summary>
        public bool SachdatenSichtenLoeschen()
        {
            #region Checks
            // The project id is read from a single row, so zero or several selected rows stop here
            // with a message.
            DataGridViewSelectedRowCollection rows = m_FormHaupt.m_DataGrid.SelectedRows;
            if (rows.Count != 1)
            {
                SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie genau einen Datensatz!");
                return false;
            }

            // The key field's metadata supplies both the column name and its alias, because the
            // grid header may show either one.
            FeldInfo feldInfoProjekt = (FeldInfo)m_FormHaupt.m_MapFeldInfo[m_FormHaupt.m_TabellenInfo.SchluesselFeld];
            int indexId = -1;
            // Takes the first column whose header equals the name or the alias. If no header
            // matches, indexId stays -1 and the method aborts below.
            foreach (DataGridViewColumn dc in m_FormHaupt.m_DataGrid.Columns)
            {
                if (
                    dc.HeaderText == feldInfoProjekt.Name
                    ||
                    dc.HeaderText == feldInfoProjekt.FeldAlias
                    )
                {
                    indexId = dc.Index;
                    break;
                }
            }
            if (indexId == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen(String.Format("kann Id Spalte nicht finden!"));
                return false;
            }
            // Sets the shared m_ProjektId that every view helper below reads.
            m_ProjektId = rows[0].Cells[indexId].Value.ToString();
            #endregion


            #region View: V_SachdatenTabellen_*
            // SachdatenTabellenViewLoeschen returns false only when m_ProjektId is blank. Its
            // individual DROP and DELETE results are not checked.
            if (!SachdatenTabellenViewLoeschen(m_FormHaupt.m_DB))
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Loeschen der Sicht!");
                return false;
            }
            // The rebuild enumerates the database objects again, so the view dropped just above is
            // left out of the new union.
            if (!SachdatenTabellenProzedurNeuErstellen(m_FormHaupt.m_DB))
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Erstellen der Prozedur!");
                return false;
            }
            #endregion


            #region View V_SachdatenFeldgruppen_*
            // Same drop-then-rebuild order as above, here for the field-group views and their
            // procedure.
            if (!SachdatenFeldgruppenViewLoeschen(m_FormHaupt.m_DB))
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Loeschen der Sicht!");
                return false;
            }
            if (!SachdatenFeldgruppenProzedurNeuErstellen(m_FormHaupt.m_DB))
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Erstellen der Prozedur!");
                return false;
            }
            #endregion

            // Reloads the main grid so that the changed data shows before the success message
            // appears.
            m_FormHaupt.cmTabelleNeuLaden(null, null);
            SYVELIO.MeldungsFenster.Zeigen("Verknüpfung zu cvUDV.mdb erfolgreich entfernt!");
            return true;
        }




        /// <summary>
        /// V_SachdatenTabellen_* erstellen
        /// </summary>
        private bool SachdatenTabellenViewErstellen(string cvUDVPfad, DBFactory DB, bool fgVerschluesselt)
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.detailliert, "  START:\t  SACHDATENTABELLEN: View erstellen");
            }

            #region Checks
            // Without a project id the view name would lack a project part, so the method stops
            // before touching the database.
            if (String.IsNullOrWhiteSpace(m_ProjektId))
            {
                return false;
            }
            #endregion


            #region Prozedur & View loeschen
            // The name is dropped as a procedure and also as a view, so whichever kind exists goes
            // away. The return values are ignored, so a name that does not exist does not stop
            // creation. The id is upper-cased inside braces: an id of "a1" gives
            // `V_SachdatenTabellen_{A1}`, and the same id in any letter case gives the same name.
            SQLAusfuehren(DB, String.Format("DROP PROCEDURE `V_SachdatenTabellen_{0}`", "{" + m_ProjektId.ToUpper() + "}"), false);
            SQLAusfuehren(DB, String.Format("DROP VIEW `V_SachdatenTabellen_{0}`", "{" + m_ProjektId.ToUpper() + "}"), false);
            #endregion


            #region Sichtdefinition aufsetzen
            #region View, wenn syneVo.mdb
            // The Access form IN 'path' reads the table straight from the external file. Rows
            // whose Id starts with ALB are excluded, and ProjektId is a constant column so that
            // rows stay distinguishable once the views are combined by UNION.
            string sql = String.Format(@"
CREATE VIEW `V_SachdatenTabellen_{0}` AS
SELECT Id, Titel, MutterId, DALSAREX_ENumFeld, DALSAREX_SDFName, DALSAREX_RechtswertFeld, DALSAREX_HochwertFeld, DALSAREX_SQLiteExport, DALSAREX_Navigierbar, DALSAREX_Analysierbar, DokuAnhaengen, '{0}' AS ProjektId
FROM T_Sachdaten_Tabellen IN '{1}'
WHERE Id NOT LIKE 'ALB%'", "{" + m_ProjektId.ToUpper() + "}", cvUDVPfad);


            #region Verschluesselt
            // Keeps the password-free text of the statement. On failure only this text is written
            // to the log, so m_Pw never appears there.
            string sqlOhnePwdUndDb = sql;
            if (fgVerschluesselt)
            {
                // For a password-protected file the source is given as an Access connect string
                // with PWD and DATABASE in place of the plain path. The selected columns and the
                // filter are the same as above.
                sql = String.Format(@"
CREATE VIEW `V_SachdatenTabellen_{0}` AS
SELECT Id, Titel, MutterId, DALSAREX_ENumFeld, DALSAREX_SDFName, DALSAREX_RechtswertFeld, DALSAREX_HochwertFeld, DALSAREX_SQLiteExport, DALSAREX_Navigierbar, DALSAREX_Analysierbar, DokuAnhaengen, '{0}' AS ProjektId
FROM T_Sachdaten_Tabellen IN '' [MS Access;PWD={1};DATABASE={2}]
WHERE Id NOT LIKE 'ALB%'", "{" + m_ProjektId.ToUpper() + "}", m_Pw, cvUDVPfad);

                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.detailliert, String.Format("        \t  Verschluesselt: {0}", fgVerschluesselt.ToString()));
                }
            }
            #endregion
            #endregion
            #endregion

            #region View ausfuehren und Pfade neu erstellen
            // If the view cannot be created, T_ViewPfade stays untouched and the caller receives
            // false.
            if (!SQLAusfuehren(DB, sql))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.kompakt, String.Format("SQL:\r\n{0}\r\n", sqlOhnePwdUndDb));
                }

                return false;
            }
            // Deleting before inserting keeps at most one T_ViewPfade row per view name when a
            // view is created again.
            SQLAusfuehren(DB, String.Format("DELETE FROM `T_ViewPfade` WHERE ViewName = 'V_SachdatenTabellen_{0}'", "{" + SqlText(m_ProjektId.ToUpper()) + "}"), false);
            // Quotes in the path are doubled by SqlText, so a path such as it's becomes it''s
            // inside the literal. ProjektId receives the braced id, the same text that is used in
            // the view name.
            SQLAusfuehren(DB, String.Format("INSERT INTO `T_ViewPfade` (ViewName, Pfad, ProjektId) VALUES ('V_SachdatenTabellen_{0}', '{1}', '{0}')", "{" + SqlText(m_ProjektId.ToUpper()) + "}", SqlText(cvUDVPfad)), false);
            #endregion


            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.detailliert, "  ENDE: \t  SACHDATENTABELLEN: View erstellen");
            }
            return true;
        }
        /// <summary>
        /// V_SachdatenTabellen_* loeschen
        /// </summary>
        private bool SachdatenTabellenViewLoeschen(DBFactory DB)
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.detailliert, "  START:\t  SACHDATENTABELLEN: View loeschen");
            }

            #region Checks
            if (String.IsNullOrWhiteSpace(m_ProjektId))
            {
                return false;
            }
            #endregion


            #region View & Pfade loeschen
            // The results are ignored, so deleting a project that has no view still counts as
            // success.
            SQLAusfuehren(DB, String.Format("DROP VIEW `V_SachdatenTabellen_{0}`", "{" + m_ProjektId.ToUpper() + "}"), false);
            SQLAusfuehren(DB, String.Format("DROP PROCEDURE `V_SachdatenTabellen_{0}`", "{" + m_ProjektId.ToUpper() + "}"), false);
            SQLAusfuehren(DB, String.Format("DELETE FROM `T_ViewPfade` WHERE ViewName = 'V_SachdatenTabellen_{0}'", "{" + SqlText(m_ProjektId.ToUpper()) + "}"), false);
            #endregion


            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.detailliert, "  ENDE: \t  SACHDATENTABELLEN: View loeschen");
            }
            return true;
        }
        /// <summary>
        /// cvUDV_T_Sachdaten_Tabellen neu erstellen
        /// </summary>
        private bool SachdatenTabellenProzedurNeuErstellen(DBFactory DB)
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.detailliert, "  START:\t  SACHDATENTABELLEN: Prozedur neu erstellen");
            }


            #region alle V_SachdatenTabellen_* Sichten holen, die auch lesbar sind, da verschluesselt oder ReadMDBValues ausgefuehrt
            // SichtenBereinigen runs before DBObjekte is enumerated, so the list below reflects
            // its result.
            SichtenBereinigen(DB);
            List<string> slViewsGeprueft = new List<string>();
            // Substring matching selects every object whose name contains V_SachdatenTabellen_.
            // The dummy view is skipped here and is added back only when no project view passes
            // the check.
            foreach (string view in DBObjekte())
            {
                if (view == "V_SachdatenTabellen_Dummy")
                { continue; }
                if (!view.Contains("V_SachdatenTabellen_"))
                { continue; }

                // WHERE 1 = 2 returns no rows, but the query still fails when the view's linked
                // source cannot be opened, for example an encrypted file without a usable
                // password. Such views are logged and left out.
                string sql = String.Format("SELECT * FROM `{0}` WHERE 1 = 2", view);
                if (DB.SQLAbfrage(sql))
                {
                    slViewsGeprueft.Add(view);
                }
                else
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.wichtig, String.Format("        \t  {0}: View nicht lesbar!", view));
                    }
                }
                // The reader is closed after every probe, whether the probe succeeded or failed,
                // before the next view is queried on the same connection.
                if (DB.Reader != null)
                {
                    DB.Reader.Close();
                }
            }
            #endregion
            #region Wenn keine View, Dummyview verwenden >> syneVo.mdb noch nicht fertiggestellt
            // The list never stays empty, so the CREATE PROCEDURE below always has at least one
            // SELECT.
            if (slViewsGeprueft.Count < 1)
            {
                slViewsGeprueft.Add("V_SachdatenTabellen_Dummy");
            }
            #endregion



            #region alte Prozedur loeschen
            // The combined name is removed under both object kinds, with the results ignored,
            // before it is recreated.
            SQLAusfuehren(DB, String.Format("DROP PROCEDURE `cvUDV_T_Sachdaten_Tabellen`"), false);
            SQLAusfuehren(DB, String.Format("DROP VIEW `cvUDV_T_Sachdaten_Tabellen`"), false);
            #endregion

            #region neue Prozedur anlegen
            // Every element except the last is followed by UNION, and only the last one receives
            // ORDER BY. With views A and B the result is: SELECT * FROM `A` UNION SELECT * FROM
            // `B` ORDER BY `ProjektId`, `Id`. The ORDER BY sorts the whole union, and UNION also
            // drops duplicate rows.
            string sql2 = "CREATE PROCEDURE `cvUDV_T_Sachdaten_Tabellen` AS ";
            for (int i = 0; i < slViewsGeprueft.Count; i++)
            {
                // With a single view this branch never runs, and the statement is one SELECT
                // followed by ORDER BY.
                if (i < slViewsGeprueft.Count - 1)
                {
                    sql2 += string.Format("SELECT * FROM `{0}` UNION ", slViewsGeprueft[i]);
                }
                else
                {
                    sql2 += string.Format("SELECT * FROM `{0}` ORDER BY `ProjektId`, `Id`", slViewsGeprueft[i]);
                }
            }
            if (!SQLAusfuehren(DB, sql2))
            {
                SYVELIO.MeldungsFenster.Zeigen(sql2);
                return false;
            }
            #endregion


            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.detailliert, "  ENDE: \t  SACHDATENTABELLEN: Prozedur neu erstellen");
            }
            return true;
        }


        /// <summary>
        /// V_SachdatenFeldgruppen_* erstellen
        /// </summary>
        private bool SachdatenFeldgruppenViewErstellen(string cvUDVPfad, DBFactory DB, bool fgVerschluesselt)
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.detailliert, "  START:\t  SACHDATENFELDGRUPPEN: View erstellen");
            }

            #region Checks
            if (String.IsNullOrWhiteSpace(m_ProjektId))
            {
                return false;
            }
            #endregion


            #region Prozedur & View loeschen
            SQLAusfuehren(DB, String.Format("DROP PROCEDURE `V_SachdatenFeldgruppen_{0}`", "{" + m_ProjektId.ToUpper() + "}"), false);
            SQLAusfuehren(DB, String.Format("DROP VIEW `V_SachdatenFeldgruppen_{0}`", "{" + m_ProjektId.ToUpper() + "}"), false);
            #endregion


            #region Sichtdefinition aufsetzen
            #region View, wenn syneVo.mdb
            // DISTINCT reduces T_Sachdaten_Felder to one row per pair of TabellenId and
            // FeldGruppe, tagged with the braced project id.
            string sql = String.Format(@"
CREATE VIEW `V_SachdatenFeldgruppen_{0}` AS
SELECT DISTINCT TabellenId, FeldGruppe, '{0}' AS ProjektId
FROM T_Sachdaten_Felder IN '{1}'", "{" + m_ProjektId.ToUpper() + "}", cvUDVPfad);


            #region Verschluesselt
            // As in the table view, only the password-free statement text is logged on failure.
            string sqlOhnePwdUndDb = sql;
            if (fgVerschluesselt)
            {
                sql = String.Format(@"
CREATE VIEW `V_SachdatenFeldgruppen_{0}` AS
SELECT DISTINCT TabellenId, FeldGruppe, '{0}' AS ProjektId
FROM T_Sachdaten_Felder IN '' [MS Access;PWD={1};DATABASE={2}]", "{" + m_ProjektId.ToUpper() + "}", m_Pw, cvUDVPfad);


                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.detailliert, String.Format("        \t  Verschluesselt: {0}", fgVerschluesselt.ToString()));
                }
            }
            #endregion
            #endregion
            #endregion


            #region View ausfuehren und neu erstellen
            if (!SQLAusfuehren(DB, sql))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.kompakt, String.Format("SQL:\r\n{0}\r\n", sqlOhnePwdUndDb));
                }

                return false;
            }
            // Keeps a single T_ViewPfade row for this view name, holding the external file path.
            SQLAusfuehren(DB, String.Format("DELETE FROM `T_ViewPfade` WHERE ViewName = 'V_SachdatenFeldgruppen_{0}'", "{" + SqlText(m_ProjektId.ToUpper()) + "}"), false);
            SQLAusfuehren(DB, String.Format("INSERT INTO `T_ViewPfade` (ViewName, Pfad, ProjektId) VALUES ('V_SachdatenFeldgruppen_{0}', '{1}', '{0}')", "{" + SqlText(m_ProjektId.ToUpper()) + "}", SqlText(cvUDVPfad)), false);
            #endregion



            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.detailliert, "  ENDE: \t  SACHDATENFELDGRUPPEN: View erstellen");
            }
            return true;
        }
        /// <summary>
        /// V_SachdatenFeldgruppen_* loeschen
        /// </summary>
        private bool SachdatenFeldgruppenViewLoeschen(DBFactory DB)
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.detailliert, "  START:\t  SACHDATENFELDGRUPPEN: View loeschen");
            }


            #region Checks
            if (String.IsNullOrWhiteSpace(m_ProjektId))
            {
                return false;
            }
            #endregion


            #region Prozedur & View loeschen
            SQLAusfuehren(DB, String.Format("DROP VIEW `V_SachdatenFeldgruppen_{0}`", "{" + m_ProjektId.ToUpper() + "}"), false);
            SQLAusfuehren(DB, String.Format("DROP PROCEDURE `V_SachdatenFeldgruppen_{0}`", "{" + m_ProjektId.ToUpper() + "}"), false);
            SQLAusfuehren(DB, String.Format("DELETE FROM `T_ViewPfade` WHERE ViewName = 'V_SachdatenFeldgruppen_{0}'", "{" + SqlText(m_ProjektId.ToUpper()) + "}"), false);
            #endregion



            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.detailliert, "  ENDE: \t  SACHDATENFELDGRUPPEN: View loeschen");
            }
            return true;
        }
        /// <summary>
        /// cvUDV_T_Sachdaten_Feldgrupen neu erstellen
        /// </summary>
        private bool SachdatenFeldgruppenProzedurNeuErstellen(DBFactory DB)
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.detailliert, "  START:\t  SACHDATENFELDGRUPPEN: Prozedur neu erstellen");
            }


            #region alle V_SachdatenFeldgruppen_* Sichten holen, die auch lesbar sind, da verschluesselt oder ReadMDBValues ausgefuehrt
            SichtenBereinigen(DB);
            List<string> slViewsGeprueft = new List<string>();
            foreach (string view in DBObjekte())
            {
                if (view == "V_SachdatenFeldgruppen_Dummy")
                { continue; }
                if (!view.Contains("V_SachdatenFeldgruppen_"))
                { continue; }

                string sql = String.Format("SELECT * FROM `{0}` WHERE 1 = 2", view);
                if (DB.SQLAbfrage(sql))
                {
                    slViewsGeprueft.Add(view);
                }
                else
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.wichtig, String.Format("        \t  {0}: View nicht lesbar!", view));
                    }
                }
                if (DB.Reader != null)
                {
                    DB.Reader.Close();
                }
            }
            #endregion
            #region Wenn keine View, Dummyview verwenden >> syneVo.mdb noch nicht fertiggestellt
            // The dummy field-group view keeps the combined procedure defined while no project
            // view is readable.
            if (slViewsGeprueft.Count < 1)
            {
                slViewsGeprueft.Add("V_SachdatenFeldgruppen_Dummy");
            }
            #endregion


            #region alte Prozedur loeschen
            SQLAusfuehren(DB, String.Format("DROP PROCEDURE `cvUDV_T_Sachdaten_Feldgruppen`"), false);
            SQLAusfuehren(DB, String.Format("DROP VIEW `cvUDV_T_Sachdaten_Feldgruppen`"), false);
            #endregion

            #region neue Prozedur anlegen
            string sql2 = "CREATE PROCEDURE `cvUDV_T_Sachdaten_Feldgruppen` AS ";
            for (int i = 0; i < slViewsGeprueft.Count; i++)
            {
                if (i < slViewsGeprueft.Count - 1)
                {
                    sql2 += string.Format("SELECT * FROM `{0}` UNION ", slViewsGeprueft[i]);
                }
                else
                {
                    // Sorting by ProjektId, TabellenId and FeldGruppe matches the three columns
                    // every field-group view exposes.
                    sql2 += string.Format("SELECT * FROM `{0}` ORDER BY `ProjektId`, `TabellenId`, `FeldGruppe`", slViewsGeprueft[i]);
                }
            }
            if (!SQLAusfuehren(DB, sql2))
            {
                SYVELIO.MeldungsFenster.Zeigen(sql2);
                return false;
            }
            #endregion


            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.detailliert, "  ENDE: \t  SACHDATENFELDGRUPPEN: Prozedur neu erstellen");
            }
            return true;
        }
        #endregion


        #region Themen
        /// <summary>
        /// Thema einbinden
        /// </summary>
        public bool ThemenSichtAnlegen()
        {
            #region Checks
            DataGridViewSelectedRowCollection rows = m_FormHaupt.m_DataGrid.SelectedRows;
            if (rows.Count != 1)
            {
                SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie genau einen Datensatz!");
                return false;
            }

            FeldInfo feldInfoProjekt = (FeldInfo)m_FormHaupt.m_MapFeldInfo[m_FormHaupt.m_TabellenInfo.SchluesselFeld];
            int indexId = -1;
            foreach (DataGridViewColumn dc in m_FormHaupt.m_DataGrid.Columns)
            {
                if (
                    dc.HeaderText == feldInfoProjekt.Name
                    ||
                    dc.HeaderText == feldInfoProjekt.FeldAlias
                    )
                {
                    indexId = dc.Index;
                    break;
                }
            }
            if (indexId == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen(String.Format("kann Id Spalte nicht finden!"));
                return false;
            }
            m_ProjektId = rows[0].Cells[indexId].Value.ToString();
            #endregion


            #region Datenbank öffnen
            // The filter only accepts a file named cvMapGuide.mdb, and CheckFileExists rejects
            // paths that do not exist.
            string cvMapGuidePfad = "";
            OpenFileDialog of1 = new OpenFileDialog();
            of1.InitialDirectory = Program.ProgPfad;
            of1.CheckFileExists = true;
            of1.Multiselect = false;
            of1.Title = "Wählen Sie die cvMapGuide.mdb des Projekts! ([MapGuideServer]\\Projekte\\[ProjektName]\\mdb\\cvMapGuide.mdb)";
            of1.Filter = "cvMapGuide (cvMapGuide.mdb)|cvMapGuide.mdb";
            if (of1.ShowDialog() == DialogResult.OK)
            {
                cvMapGuidePfad = of1.FileName;
            }
            else
            {
                return false;
            }

            // The connection is opened only to test access and to fill passwortGesetzt. That flag
            // decides whether the view uses the connect-string form, and the connection is closed
            // straight after.
            bool passwortGesetzt = false;
            SYVELIO.DB dbCvMapGuide = new SYVELIO.DB();
            if (!MDBVerbinden(cvMapGuidePfad, ref dbCvMapGuide, ref passwortGesetzt))
            {
                SYVELIO.MeldungsFenster.Zeigen("Verbindung zur Datenbank nicht möglich!");
                return false;
            }
            dbCvMapGuide.Schliessen();
            #endregion


            #region View erstellen
            // This creation uses m_DB, while the removal path below uses m_FormHaupt.m_DB.
            if (!ThemenViewErstellen(cvMapGuidePfad, m_DB, passwortGesetzt))
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Erstellen der Sicht!");
                return false;
            }
            #endregion


            #region Prozedur neu Erstellen
            if (!ThemenProzedurNeuErstellen(m_DB))
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Erstellen der Prozedur!");
                return false;
            }
            #endregion


            #region ThemenStrukturen mit Themenrechte Abgleichen
            // Runs after the procedure rebuild because ThemenAbgleichen reads
            // cvMapGuide_T_Vwg_DALSAREX_ThemenStruktur.
            if (!ThemenAbgleichen())
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Abgleichen der Tabelle und der Rechte!");
                return false;
            }
            #endregion



            // Reached only when the view, the procedure and the alignment have all succeeded. An
            // earlier failure leaves the grid unreloaded.
            m_FormHaupt.cmTabelleNeuLaden(null, null);
            SYVELIO.MeldungsFenster.Zeigen("cvMapGuide.mdb erfolgreich eingebunden!");
            return true;
        }
        /// <summary>
        /// Thema entfernen
        /// </summary>
        public bool ThemenSichtLoeschen()
        {
            #region Checks
            DataGridViewSelectedRowCollection rows = m_FormHaupt.m_DataGrid.SelectedRows;
            if (rows.Count != 1)
            {
                SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie genau einen Datensatz!");
                return false;
            }

            FeldInfo feldInfoProjekt = (FeldInfo)m_FormHaupt.m_MapFeldInfo[m_FormHaupt.m_TabellenInfo.SchluesselFeld];
            int indexId = -1;
            foreach (DataGridViewColumn dc in m_FormHaupt.m_DataGrid.Columns)
            {
                if (
                    dc.HeaderText == feldInfoProjekt.Name
                    ||
                    dc.HeaderText == feldInfoProjekt.FeldAlias
                    )
                {
                    indexId = dc.Index;
                    break;
                }
            }
            if (indexId == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen(String.Format("kann Id Spalte nicht finden!"));
                return false;
            }
            m_ProjektId = rows[0].Cells[indexId].Value.ToString();
            #endregion


            #region View Loeschen
            if (!ThemenViewLoeschen(m_FormHaupt.m_DB))
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Loeschen der Sicht!");
                return false;
            }
            #endregion


            #region Prozedur neu erstellen
            // Rebuilding after the drop leaves the removed project out of
            // cvMapGuide_T_Vwg_DALSAREX_ThemenStruktur before ThemenAbgleichen reads it.
            if (!ThemenProzedurNeuErstellen(m_FormHaupt.m_DB))
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Erstellen der Prozedur!");
                return false;
            }
            #endregion


            #region ThemenStrukturen mit Themenrechte Abgleichen
            if (!ThemenAbgleichen())
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Abgleichen der Tabelle und der Rechte!");
                return false;
            }
            #endregion


            m_FormHaupt.cmTabelleNeuLaden(null, null);
            SYVELIO.MeldungsFenster.Zeigen("Verknüpfung zu cvMapGuide.mdb erfolgreich entfernt!");
            return true;
        }


        /// <summary>
        /// Themen-View erstellen
        /// </summary>
        private bool ThemenViewErstellen(string cvMapGuidePfad, DBFactory DB, bool fgVerschluesselt)
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.detailliert, "  START:\t  THEMEN: View erstellen");
            }


            #region Checks
            if (String.IsNullOrWhiteSpace(m_ProjektId))
            {
                return false;
            }
            #endregion


            #region View & Prozedur loeschen
            SQLAusfuehren(DB, String.Format("DROP PROCEDURE `V_Themen_{0}`", "{" + m_ProjektId.ToUpper() + "}"), false);
            SQLAusfuehren(DB, String.Format("DROP VIEW `V_Themen_{0}`", "{" + m_ProjektId.ToUpper() + "}"), false);
            #endregion


            #region Sichtdefinition aufsetzen
            #region View, wenn cvMapGuide.mdb
            // The constant ProjektId column is the one HoleThemenstruktur later filters on and
            // copies into T_Themen.
            string sql = String.Format(@"
CREATE VIEW `V_Themen_{0}` AS
SELECT Struktur, Pfad, Name, IstOrdner, IstSichtbar, '{0}' as ProjektId
FROM T_Vwg_DALSAREX_ThemenStruktur IN '{1}'", "{" + m_ProjektId.ToUpper() + "}", cvMapGuidePfad);


            #region Verschluesselt
            string sqlOhnePwdUndDb = sql;
            if (fgVerschluesselt)
            {
                // Encrypted form: the same columns read through an Access connect string that
                // carries m_Pw and the file path.
                sql = String.Format(@"
CREATE VIEW `V_Themen_{0}` AS
SELECT Struktur, Pfad, Name, IstOrdner, IstSichtbar, '{0}' as ProjektId
FROM T_Vwg_DALSAREX_ThemenStruktur IN '' [MS Access;PWD={1};DATABASE={2}]", "{" + m_ProjektId.ToUpper() + "}", m_Pw, cvMapGuidePfad);


                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.detailliert, String.Format("        \t  Verschluesselt: {0}", fgVerschluesselt.ToString()));
                }
            }
            #endregion
            #endregion
            #endregion


            #region View ausfuehren und neu erstellen
            if (!SQLAusfuehren(DB, sql))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.kompakt, String.Format("SQL:\r\n{0}\r\n", sqlOhnePwdUndDb));
                }

                return false;
            }
            // Replaces any earlier path record for this theme view, so only the most recently
            // linked file is kept.
            SQLAusfuehren(DB, String.Format("DELETE FROM `T_ViewPfade` WHERE ViewName = 'V_Themen_{0}'", "{" + SqlText(m_ProjektId.ToUpper()) + "}"), false);
            SQLAusfuehren(DB, String.Format("INSERT INTO `T_ViewPfade` (ViewName, Pfad, ProjektId) VALUES ('V_Themen_{0}', '{1}', '{0}')", "{" + SqlText(m_ProjektId.ToUpper()) + "}", SqlText(cvMapGuidePfad)), false);
            #endregion




            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.detailliert, "  ENDE: \t  THEMEN: View erstellen");
            }
            return true;
        }
        /// <summary>
        /// Themen-View loeschen
        /// </summary>
        private bool ThemenViewLoeschen(DBFactory DB)
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.detailliert, "  START:\t  THEMEN: View loeschen");
            }


            #region Checks
            if (String.IsNullOrWhiteSpace(m_ProjektId))
            {
                return false;
            }
            #endregion


            #region View & Prozedur & ViewPfade loeschen
            SQLAusfuehren(DB, String.Format("DROP VIEW `V_Themen_{0}`", "{" + m_ProjektId.ToUpper() + "}"), false);
            SQLAusfuehren(DB, String.Format("DROP PROCEDURE `V_Themen_{0}`", "{" + m_ProjektId.ToUpper() + "}"), false);
            SQLAusfuehren(DB, String.Format("DELETE FROM `T_ViewPfade` WHERE ViewName = 'V_Themen_{0}'", "{" + SqlText(m_ProjektId.ToUpper()) + "}"), false);
            #endregion



            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.detailliert, "  ENDE: \t  THEMEN: View loeschen");
            }
            return true;
        }
        /// <summary>
        /// cvMapGuide_T_Vwg_DALSAREX_ThemenStruktur erstellen
        /// </summary>
        private bool ThemenProzedurNeuErstellen(DBFactory DB)
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.detailliert, "  START:\t  THEMEN: Prozedur neu erstellen");
            }


            #region alle V_Themen_* Sichten holen, die auch lesbar sind, da verschluesselt oder ReadMDBValues ausgefuehrt
            SichtenBereinigen(DB);
            List<string> slViewsGeprueft = new List<string>();
            // Any object whose name contains V_Themen_ is a candidate. Each candidate is probed
            // with a query that returns no rows, and a view that cannot be read is logged and
            // excluded.
            foreach (string view in DBObjekte())
            {
                if (view == "V_Themen_Dummy")
                { continue; }
                if (!view.Contains("V_Themen_"))
                { continue; }

                string sql = String.Format("SELECT * FROM `{0}` WHERE 1 = 2", view);
                if (DB.SQLAbfrage(sql))
                {
                    slViewsGeprueft.Add(view);
                }
                else
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.wichtig, String.Format("        \t  {0}: View nicht lesbar!", view));
                    }
                }
                if (DB.Reader != null)
                {
                    DB.Reader.Close();
                }
            }
            #endregion
            #region Wenn keine View, Dummyview verwenden >> cvMapGuide.mdb noch nicht eingebunden
            // With no readable theme view the dummy keeps cvMapGuide_T_Vwg_DALSAREX_ThemenStruktur
            // defined.
            if (slViewsGeprueft.Count < 1)
            {
                slViewsGeprueft.Add("V_Themen_Dummy");
            }
            #endregion


            #region alte Prozedur loeschen
            // Both object kinds are dropped, with the results ignored, so the CREATE PROCEDURE
            // below does not collide with an existing object of that name.
            SQLAusfuehren(DB, String.Format("DROP PROCEDURE `cvMapGuide_T_Vwg_DALSAREX_ThemenStruktur`"), false);
            SQLAusfuehren(DB, String.Format("DROP VIEW `cvMapGuide_T_Vwg_DALSAREX_ThemenStruktur`"), false);
            #endregion

            #region neue Prozedur anlegen
            string sql2 = "CREATE PROCEDURE `cvMapGuide_T_Vwg_DALSAREX_ThemenStruktur` AS ";
            for (int i = 0; i < slViewsGeprueft.Count; i++)
            {
                if (i < slViewsGeprueft.Count - 1)
                {
                    sql2 += string.Format("SELECT * FROM `{0}` UNION ", slViewsGeprueft[i]);
                }
                else
                {
                    // Sorts the combined theme rows by project and then by the Struktur column.
                    sql2 += string.Format("SELECT * FROM `{0}` ORDER BY `ProjektId`, `Struktur`", slViewsGeprueft[i]);
                }
            }
            if (!SQLAusfuehren(DB, sql2))
            {
                SYVELIO.MeldungsFenster.Zeigen(sql2);
                return false;
            }
            #endregion


            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.detailliert, "  ENDE: \t  THEMEN: Prozedur neu erstellen");
            }
            return true;
        }
        /// <summary>
        /// vorhandene Themen abgleichen mit Rechtestruktur
        /// </summary>
        public bool ThemenAbgleichen()
        {
            #region ThemenStruktur holen
            if (!HoleThemenstruktur())
            {
                return false;
            }
            // Fills m_SQLs with one INSERT per structure row. SQLsAusfuehren is then called with
            // this batch.
            if (!ErzeugeThemenstrukturInsertSQLs())
            {
                return false;
            }
            // Each refresh starts from an empty T_Themen, so projects that were removed do not
            // leave rows behind.
            if (!SQLAusfuehren("DELETE FROM T_Themen"))
            {
                return false;
            }
            if (!SQLsAusfuehren())
            {
                return false;
            }
            #endregion

            #region ThemenRechte
            // Reads the theme rights already assigned to groups into m_ThemenrechteVorhanden. The
            // two following generators and SQLsAusfuehren come after it.
            if (!HoleThemenrechteVorhanden())
            {
                return false;
            }
            if (!HoleThemenrechteGesamt())
            {
                return false;
            }
            if (!ErzeugeThemenrechteInsertSQLs())
            {
                return false;
            }
            if (!SQLsAusfuehren())
            {
                return false;
            }
            #endregion

            return true;
        }
        /// <summary>
        /// Themenstrukturen holen
        /// </summary>
        private bool HoleThemenstruktur()
        {
            #region Default-Einträge löschen
            // The list is reused between calls, so it is cleared instead of appended to.
            if (m_Themenstruktur != null)
            {
                m_Themenstruktur.Clear();
            }
            else
            {
                m_Themenstruktur = new List<Themenstuktur>();
            }
            #endregion

            #region SQL erzeugen und eintragen
            // Rows whose ProjektId equals '-1' are excluded. DISTINCT removes identical rows that
            // several views may have contributed.
            string sql = String.Format(
                "SELECT DISTINCT Struktur, Pfad, Name, IstOrdner, IstSichtbar, ProjektId FROM cvMapGuide_T_Vwg_DALSAREX_ThemenStruktur WHERE ProjektId <> '-1'");
            if (!m_FormHaupt.m_DB.SQLAbfrage(sql))
            {
                return false;
            }
            // On an empty result the reader is closed before returning.
            if (m_FormHaupt.m_DB.Reader.HasRows)
            {
                while (m_FormHaupt.m_DB.Reader.Read())
                {
                    // A database null converts to an empty string through ToString, so no column
                    // value becomes null here.
                    string struktur = m_FormHaupt.m_DB.Reader["Struktur"].ToString().Trim();
                    string pfad = m_FormHaupt.m_DB.Reader["Pfad"].ToString().Trim();
                    string name = m_FormHaupt.m_DB.Reader["Name"].ToString().Trim();
                    string istOrdner = m_FormHaupt.m_DB.Reader["IstOrdner"].ToString().Trim();
                    string istSichtbar = m_FormHaupt.m_DB.Reader["IstSichtbar"].ToString().Trim();
                    string projektId = m_FormHaupt.m_DB.Reader["ProjektId"].ToString().Trim();
                    m_Themenstruktur.Add(new Themenstuktur(struktur, pfad, name, istOrdner, istSichtbar, projektId));
                }
            }
            else
            {
                m_FormHaupt.m_DB.Reader.Close();
                return true;
            }
            m_FormHaupt.m_DB.Reader.Close();
            #endregion


            return true;
        }
        /// <summary>
        /// Insert-SQls zum Aufbau der Themenstruktur erzeugen
        /// </summary>
        private bool ErzeugeThemenstrukturInsertSQLs()
        {
            #region Default-Einträge löschen
            // m_SQLs is shared with the rights step, so it is cleared first and any earlier batch
            // is discarded.
            if (m_SQLs != null)
            {
                m_SQLs.Clear();
            }
            else
            {
                m_SQLs = new List<string>();
            }
            #endregion

            #region Nichts zum Eintragen erzeugen
            if (m_Themenstruktur == null)
            {
                return false;
            }
            // An empty structure still returns true, leaving m_SQLs empty, so ThemenAbgleichen
            // goes on with an emptied T_Themen.
            if (m_Themenstruktur.Count < 1)
            {
                return true;
            }
            #endregion


            foreach (Themenstuktur ts in m_Themenstruktur)
            {
                // The text columns pass through SqlText inside quotes. IstOrdner and IstSichtbar
                // are inserted unquoted, exactly as read, and an empty value becomes 0.
                string insertCommand = String.Format(
                    "INSERT INTO T_Themen (ProjektId, Struktur, Pfad, Name, IstOrdner, IstSichtbar) VALUES('{0}', '{1}', '{2}', '{3}', {4}, {5})",
                    SqlText(ts.m_ProjektId),
                    SqlText(ts.m_Struktur),
                    SqlText(ts.m_Pfad),
                    SqlText(ts.m_Name),
                    String.IsNullOrEmpty(ts.m_IstOrdner) ? "0" : ts.m_IstOrdner,
                    String.IsNullOrEmpty(ts.m_IstSichtbar) ? "0" : ts.m_IstSichtbar);
                m_SQLs.Add(insertCommand);
            }

            return true;
        }
        /// <summary>
        /// Themenrechte holen
        /// </summary>
        private bool HoleThemenrechteVorhanden()
        {
            #region Default-Einträge löschen
            if (m_ThemenrechteVorhanden != null)
            {
                m_ThemenrechteVorhanden.Clear();
            }
            else
            {
                m_ThemenrechteVorhanden = new List<Themenrecht>();
            }
            #endregion

            #region SQL erzeugen und eintragen
            // The LEFT JOIN keeps rights whose GruppenId has no row in T_Rechte_Gruppen, so their
            // ProjektId reads as an empty string. ORDER BY 1, 2, 3 sorts by column position:
            // project, group, right.
            string sql = String.Format(@"
SELECT
  g.ProjektId,
  r.GruppenId,
  r.RechteId
FROM
  T_Rechte_Gruppen_Rechte r
  LEFT JOIN T_Rechte_Gruppen g ON g.GruppenId = r.GruppenId
WHERE
  r.RechteArt = 'Themen'
ORDER BY
  1, 2, 3");
            if (!m_FormHaupt.m_DB.SQLAbfrage(sql))
            {
                return false;
            }
            if (m_FormHaupt.m_DB.Reader.HasRows)
            {
                while (m_FormHaupt.m_DB.Reader.Read())
                {
                    string projektId = m_FormHaupt.m_DB.Reader["ProjektId"].ToString().Trim();
                    string gruppenId = m_FormHaupt.m_DB.Reader["GruppenId"].ToString().Trim();
                    string rechteId = m_FormHaupt.m_DB.Reader["RechteId"].ToString().Trim();
                    m_ThemenrechteVorhanden.Add(new Themenrecht(projektId, gruppenId, rechteId));
                }
            }
            else
            {
                // As above, the reader is closed when there are no rows.
                m_FormHaupt.m_DB.Reader.Close();
                return true;
            }
            m_FormHaupt.m_DB.Reader.Close();
            #endregion


            return true;
        }

        /// <summary>
        /// Hochkommas fuer SQL-Textwerte verdoppeln
        /// </summary>
        private static string SqlText(string wert)
        {
            // Doubles every single quote so that the value can sit inside a SQL string literal,
            // for example it's becomes it''s. Null stays null, and String.Format then renders it
            // as empty text.
            return wert == null ? null : wert.Replace("'", "''");
        }

        #endregion


    }



}
