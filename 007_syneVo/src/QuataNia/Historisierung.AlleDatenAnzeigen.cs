/*
 * Reads hierarchy metadata for the current table from T_Sachdaten_Felder_Hierarchie and builds a
 * modeless window that lists the whole change history held in m_Daten. ErmittleHierarchieFelder
 * and HoleAlleHierarchien run their queries through the shared m_DBPara and close its shared
 * Reader on each path before returning; a failed query gives false and an empty result gives true.
 * FormAlleDatenZeigenAufbauen fills a grid so that row i shows m_Daten[i]. Its selection and click
 * handlers rely on that index match to choose between restoring a deleted record and taking over
 * an old value. After a successful restore the grid is refilled from a fresh HoleAlleDaten call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace QuataNia
{
    public partial class Historisierung 
    {
        /// <summary>
        /// Ermittelt die Referenzhierarchiefelder und die Auswahlhierarchiefelder.
        /// </summary>
        bool ErmittleHierarchieFelder(ref List<string> ReferenzFelder, ref List<string> AuswahlFelderStufe1, ref List<string> AuswahlFelderRest)
        {

            // The returned lists are filled in three steps. Step one collects reference fields of
            // level 1. Step two collects level-1 selection fields. Step three collects the deeper
            // levels of those same selection hierarchies. An empty result in step two or three returns
            // true at once and skips the later steps. The caller therefore gets a successful but
            // partial result. False is returned only when a query itself fails.
            if (m_Log != null)
            {
                // Logging is optional throughout: every log call is guarded by a null check on
                // m_Log, so the method also runs without a logger.
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Debug, String.Format("        \t  Pruefe Referenzhierarchiefelder vorhanden."));
            }

            // Referenzhierarchiefelder
            string SQLString = String.Format("SELECT DISTINCT `Historie_ReferenzFeld` " +
                                             "FROM `T_Sachdaten_Felder_Hierarchie` " +
                                             "WHERE `TabellenId` = '{0}' " +
                                             "      AND `Stufe` = 1 " +
                                             "      AND `Historie_ReferenzFeld` IS NOT NULL "+
                                             "ORDER BY 1", 
                                             SQLText(m_FormHaupt.m_TabellenInfo.Id));
            // The table id goes through SQLText, so a quote inside the id is doubled rather than
            // ending the literal. The three caller lists are appended to, never cleared, so they
            // must be non-null and the caller decides whether they start empty.
            if (m_DBPara.SQLAbfrage(SQLString) == false)
            {
                // On a failed query the reader may or may not exist, so both null and IsClosed are
                // checked before closing; the shared reader is left closed for whatever query runs
                // next.
                if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                {
                    m_DBPara.Reader.Close();
                }
                return false;
            }
            // If no table has a level-1 reference field, the reader is closed and the method goes
            // on with the selection fields.
            if (m_DBPara.Reader.HasRows == false)
            {
                // Closing the reader here, instead of returning, is what lets the method fall
                // through to the selection fields; the IsClosed test in the loop below then stops
                // it from reading a closed reader.
                if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                {
                    m_DBPara.Reader.Close();
                }
            }
            // The IsClosed guard is needed only for the empty case above: with rows, the reader is
            // still open and the loop reads until Read returns false.
            while (!m_DBPara.Reader.IsClosed && m_DBPara.Reader.Read())
            {
                string   FeldName;
                
                FeldName = m_DBPara.Reader[0].ToString().Trim();
                // A NULL column becomes an empty string through ToString, and whitespace-only
                // names are dropped as well. DISTINCT in the query already removes repeats, so no
                // Contains check is made here.
                if (String.IsNullOrWhiteSpace(FeldName) == false)
                {
                    ReferenzFelder.Add(FeldName);
                }
            }
            // Normal end of step one: the reader is closed before the next query reuses m_DBPara.
            if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
            {
                m_DBPara.Reader.Close();
            }


            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Debug, String.Format("        \t  Pruefe Auswahlhierarchiefelder vorhanden."));
            }

            // Auswahlhierarchifelder der Stufe 1
            SQLString = String.Format("SELECT DISTINCT `Name`, `FeldName` " +
                                      "FROM `T_Sachdaten_Felder_Hierarchie` " +
                                      "WHERE `TabellenId` = '{0}' " +
                                      "      AND `Stufe` = 1 " +
                                      "      AND `SQL_Referenz` IS NULL "+
                                      "ORDER BY 1",
                                      SQLText(m_FormHaupt.m_TabellenInfo.Id));
            // Level-1 rows with SQL_Referenz NULL count as selection hierarchies; both the
            // hierarchy name and its field name are read.
            if (m_DBPara.SQLAbfrage(SQLString) == false)
            {
                if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                {
                    m_DBPara.Reader.Close();
                }
                return false;
            }
            if (m_DBPara.Reader.HasRows == false)
            {
                if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                {
                    m_DBPara.Reader.Close();
                }
                return true;
            }
            // Collects the distinct hierarchy names found in step two; step three uses them to
            // find the deeper levels of exactly these hierarchies.
            List<string>   TempNamen = new List<string>();
            while (m_DBPara.Reader.Read())
            {
                string   Name;
                string   FeldName;

                Name = m_DBPara.Reader[0].ToString().Trim();
                FeldName = m_DBPara.Reader[1].ToString().Trim();

                // DISTINCT works on the (Name, FeldName) pair, so one name can come back with
                // several field names and one field name under several names. For example, rows
                // (Ort, PLZ) and (Ort, Strasse) give TempNamen = [Ort] and AuswahlFelderStufe1 =
                // [PLZ, Strasse].
                if (TempNamen.Contains(Name) == false)
                {
                    TempNamen.Add(Name);
                }
                // Same reason as above: a field shared by two hierarchies would otherwise be added
                // twice.
                if (AuswahlFelderStufe1.Contains(FeldName) == false)
                {
                    AuswahlFelderStufe1.Add(FeldName);
                }
            }
            // Step two's reader is closed before the IN-list query is built and run.
            if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
            {
                m_DBPara.Reader.Close();
            }

            // rest Auswahlhierarchifelder 
            if (TempNamen.Count > 0)
            {
                // Builds the comma-separated, quoted list for the IN clause, escaping each name
                // through SQLText.
                string Namen = "";

                foreach (string s in TempNamen)
                {
                    // Only the first name is written without a leading comma. For TempNamen
                    // [Kreis, Ort] the loop yields 'Kreis' and then 'Kreis','Ort'.
                    if (String.IsNullOrWhiteSpace(Namen) == true)
                    {
                        Namen = "'" + SQLText(s) + "'";
                    }
                    else
                    {
                        Namen = Namen + ",'" + SQLText(s) + "'";
                    }
                }

                // Stufe <> 1 selects every deeper level of the hierarchies named in Namen; Namen
                // is never empty here, because this block runs only when TempNamen has entries.
                SQLString = String.Format("SELECT DISTINCT `FeldName` " +
                                          "FROM `T_Sachdaten_Felder_Hierarchie` " +
                                          "WHERE `TabellenId` = '{0}' " +
                                          "      AND `Stufe` <> 1 " +
                                          "      AND `Name` IN ({1}) " +
                                          "ORDER BY 1",
                                          SQLText(m_FormHaupt.m_TabellenInfo.Id),
                                          Namen);
                // A failure here returns false even though the first two lists are already filled,
                // so the caller gets partial lists together with the failure result.
                if (m_DBPara.SQLAbfrage(SQLString) == false)
                {
                    if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                    {
                        m_DBPara.Reader.Close();
                    }
                    return false;
                }
                if (m_DBPara.Reader.HasRows == false)
                {
                    if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                    {
                        m_DBPara.Reader.Close();
                    }
                    return true;
                }
                while (m_DBPara.Reader.Read())
                {
                    string   FeldName;

                    FeldName = m_DBPara.Reader[0].ToString().Trim();
                    // Trim runs after DISTINCT, so values that differ only in surrounding spaces
                    // collapse to the same name; Contains keeps them from being added twice.
                    if (AuswahlFelderRest.Contains(FeldName) == false)
                    {
                        AuswahlFelderRest.Add(FeldName);
                    }
                }
                // Normal end of step three; the shared reader is closed before the success return.
                if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                {
                    m_DBPara.Reader.Close();
                }
            }

            // Reached when all three steps finished, or when step two found names but this block
            // was skipped because TempNamen was empty.
            return true;
        }

        /// <summary>
        /// Maskiert Hochkommas für die Verwendung in einem SQL-Textliteral.
        /// </summary>
        static string SQLText(object Wert)
        {
            // A null value gives an empty string, so the SQL becomes an empty literal '' rather
            // than the text null.
            if (Wert == null)
            {
                return "";
            }
            // Doubles each single quote as standard SQL escaping requires: the value it's becomes
            // it''s, which stays one literal inside '...'.
            return Wert.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Holt alle Hierarchiedaten.
        /// </summary>
        bool HoleAlleHierarchien()
        {
            // Loads every hierarchy row of the current table into m_Hierarchien; the log entry
            // marks the start in debug output.
            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Debug, String.Format("        \t  Hole alle Hierarchien."));
            }

            // The list is replaced before the query runs, so after a failure or an empty result
            // m_Hierarchien is an empty list, not the previous content.
            m_Hierarchien = new List<HierarchieDaten>();
            // Ordering by Name and then Stufe groups each hierarchy's rows together and puts them
            // in level order, starting at the lowest level.
            string SQLString = String.Format("SELECT `Name`, `Stufe`, `FeldName`, `Historie_SQL_Auswahl`, `Historie_ReferenzFeld` " +
                                             "FROM `T_Sachdaten_Felder_Hierarchie` " +
                                             "WHERE `TabellenId` = '{0}' "+
                                             "ORDER BY 1, 2",
                                             SQLText(m_FormHaupt.m_TabellenInfo.Id));
            // As in ErmittleHierarchieFelder, a failed query closes any open reader and gives
            // false.
            if (m_DBPara.SQLAbfrage(SQLString) == false)
            {
                if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                {
                    m_DBPara.Reader.Close();
                }
                return false;
            }
            // No hierarchy rows is a valid result: the method reports success with an empty
            // m_Hierarchien.
            if (m_DBPara.Reader.HasRows == false)
            {
                if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                {
                    m_DBPara.Reader.Close();
                }
                return true;
            }
            while (m_DBPara.Reader.Read())
            {
                HierarchieDaten   Daten = new HierarchieDaten();

                // Columns are read by name. A NULL column such as Historie_ReferenzFeld becomes an
                // empty string, because DBNull.ToString returns String.Empty.
                Daten.m_Name           = m_DBPara.Reader["Name"].ToString().Trim();
                Daten.m_FeldName       = m_DBPara.Reader["FeldName"].ToString().Trim();
                Daten.m_SQL            = m_DBPara.Reader["Historie_SQL_Auswahl"].ToString().Trim();
                Daten.m_ReferenzFeld   = m_DBPara.Reader["Historie_ReferenzFeld"].ToString().Trim();
                // The field name is looked up in the main form's field map to get its display
                // alias.
                syneVo.FeldInfo FelInfo = (syneVo.FeldInfo)m_FormHaupt.m_MapFeldInfo[Daten.m_FeldName];
                if (FelInfo != null)
                {
                    // When the lookup gives null, m_FeldAlias keeps whatever default
                    // HierarchieDaten sets.
                    Daten.m_FeldAlias = FelInfo.FeldAlias;
                }
                // Each database row becomes one entry, so a hierarchy with three levels adds three
                // entries in a row.
                m_Hierarchien.Add(Daten);
            }
            if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
            {
                m_DBPara.Reader.Close();
            }
            return true;
        }

        /// <summary>
        /// Formular mit allen Änderungen anzeigen und aufbauen.
        /// </summary>
        bool FormAlleDatenZeigenAufbauen()
        {
            // Planned height used for the first layout; it is replaced by the real client height
            // at the end of the method.
            int NochUebrigeVertikaleBreite = 500;
            // This start value is not used for layout: it is overwritten with the real width
            // before the form size is set.
            int NochUebrigeHorizontaleBreite = 1520 + 100;

            // Margins and the control size in pixels: 20 at the edges, 5 between the grid and the
            // bottom row of controls, and 30 for each square button.
            int BreiteFormRand = 20;
            int BreiteFormOben = 20;
            int BreiteZwischenSteuerElement = 5;
            int BreiteLeiste = 5;
            int BreiteDGAktion = 100;
            int BreiteDGArt = 150;
            int BreiteDGBezeichner = 200;
            int BreiteDGFeld = 300;
            int BreiteDGWerte = 300;
            int BreiteDGDatum = 100;
            int BreiteDGUhrzeit = 100;
            int BreiteDGBenutzer = 100;
            // Column widths add up to 1570 pixels: 100 + 150 + 200 + 300 + 300 + 100 + 100 + 100 +
            // 220.
            int BreiteDGId = 120 + 100;
            int BreiteButton = 30;
            // Running total of column widths; each column adds its width below, and the sum sizes
            // the grid.
            int BreiteDataGridView = 0;

            // A new window is created on each call and stored in m_frmAlleDaten, which the event
            // handlers below reach through the field.
            m_frmAlleDaten = new System.Windows.Forms.Form();
            // Saves the window position on closing; FormPositionLesen at the end of this method
            // reads it back when the window is built.
            m_frmAlleDaten.FormClosing += delegate (object sender, FormClosingEventArgs e)
            {
                syneVo.DiensteAllgemein.FormPositionSchreiben(m_frmAlleDaten, m_FormHaupt.m_DBParaKunde);
            };
            // Cancel is the default result. The restore handler sets Abort when a restore fails
            // and Cancel when reloading the history fails.
            m_frmAlleDaten.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_frmAlleDaten.Name = "FormAlleDatenZeigen";
            m_frmAlleDaten.ShowIcon = false;
            m_frmAlleDaten.MinimizeBox = false;
            m_frmAlleDaten.MaximizeBox = false;
            m_frmAlleDaten.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            m_frmAlleDaten.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            m_frmAlleDaten.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;

            m_frmAlleDaten.Text = String.Format("Gesamte Änderungshistorie");
            m_frmAlleDaten.MinimumSize = new System.Drawing.Size(5, 5);
            m_frmAlleDaten.ClientSize = new System.Drawing.Size(5, 5);
            // Show is modeless, so the window appears at 5 by 5 pixels and the method goes on
            // building its content. The real size is set further down once all controls are
            // placed.
            m_frmAlleDaten.Show();


            // Users cannot add or delete rows, so the row count and order stay the same as m_Daten
            // until the code itself rebuilds the rows.
            m_dgAlleDaten = new DataGridView();
            m_dgAlleDaten.AllowUserToAddRows = false;
            m_dgAlleDaten.AllowUserToDeleteRows = false;
            m_dgAlleDaten.RowHeadersVisible = true;
            m_dgAlleDaten.AllowUserToResizeColumns = true;

            // Only the Aktion, Feld, Werte and Id columns get a Name; the other columns can be
            // reached only by index. Aktion is added first, so it is Cells[0].
            DataGridViewTextBoxColumn DataGridViewColAktion = new DataGridViewTextBoxColumn();
            DataGridViewColAktion.Name = "AKTION";
            DataGridViewColAktion.ReadOnly = true;
            DataGridViewColAktion.ValueType = System.Type.GetType("System.String");
            DataGridViewColAktion.HeaderText = "Aktion";
            DataGridViewColAktion.ToolTipText = "";
            // No column can be sorted. This keeps grid row i matched to m_Daten[i], and the
            // handlers below find the entry for the selected row through that match.
            DataGridViewColAktion.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            DataGridViewColAktion.Width = BreiteDGAktion;
            m_dgAlleDaten.Columns.Add(DataGridViewColAktion);
            BreiteDataGridView += BreiteDGAktion;

            DataGridViewTextBoxColumn DataGridViewColArt = new DataGridViewTextBoxColumn();
            DataGridViewColArt.ReadOnly = true;
            DataGridViewColArt.ValueType = System.Type.GetType("System.String");
            DataGridViewColArt.HeaderText = "Art";
            DataGridViewColArt.ToolTipText = "";
            DataGridViewColArt.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            DataGridViewColArt.Width = BreiteDGArt;
            m_dgAlleDaten.Columns.Add(DataGridViewColArt);
            BreiteDataGridView += BreiteDGArt;

            DataGridViewTextBoxColumn DataGridViewColBezeichner = new DataGridViewTextBoxColumn();
            DataGridViewColBezeichner.ReadOnly = true;
            DataGridViewColBezeichner.ValueType = System.Type.GetType("System.String");
            DataGridViewColBezeichner.HeaderText = "Bezeichner";
            DataGridViewColBezeichner.ToolTipText = "";
            DataGridViewColBezeichner.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            DataGridViewColBezeichner.Width = BreiteDGBezeichner;
            m_dgAlleDaten.Columns.Add(DataGridViewColBezeichner);
            BreiteDataGridView += BreiteDGBezeichner;

            DataGridViewTextBoxColumn DataGridViewColFeld = new DataGridViewTextBoxColumn();
            DataGridViewColFeld.Name = "FELD";
            DataGridViewColFeld.ReadOnly = true;
            DataGridViewColFeld.ValueType = System.Type.GetType("System.String");
            DataGridViewColFeld.HeaderText = "Feld";
            DataGridViewColFeld.ToolTipText = "";
            DataGridViewColFeld.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            DataGridViewColFeld.Width = BreiteDGFeld;
            m_dgAlleDaten.Columns.Add(DataGridViewColFeld);
            BreiteDataGridView += BreiteDGFeld;

            DataGridViewTextBoxColumn DataGridViewColWert = new DataGridViewTextBoxColumn();
            DataGridViewColWert.Name = "WERT";
            DataGridViewColWert.ReadOnly = true;
            DataGridViewColWert.ValueType = System.Type.GetType("System.String");
            DataGridViewColWert.HeaderText = "Werte";
            DataGridViewColWert.ToolTipText = "";
            DataGridViewColWert.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            DataGridViewColWert.Width = BreiteDGWerte;
            m_dgAlleDaten.Columns.Add(DataGridViewColWert);
            BreiteDataGridView += BreiteDGWerte;

            DataGridViewTextBoxColumn DataGridViewColDatum = new DataGridViewTextBoxColumn();
            DataGridViewColDatum.ReadOnly = true;
            DataGridViewColDatum.ValueType = System.Type.GetType("System.String");
            DataGridViewColDatum.HeaderText = "Datum";
            DataGridViewColDatum.ToolTipText = "";
            DataGridViewColDatum.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            DataGridViewColDatum.Width = BreiteDGDatum;
            m_dgAlleDaten.Columns.Add(DataGridViewColDatum);
            BreiteDataGridView += BreiteDGDatum;

            DataGridViewTextBoxColumn DataGridViewColUhrzeit = new DataGridViewTextBoxColumn();
            DataGridViewColUhrzeit.ReadOnly = true;
            DataGridViewColUhrzeit.ValueType = System.Type.GetType("System.String");
            DataGridViewColUhrzeit.HeaderText = "Uhrzeit";
            DataGridViewColUhrzeit.ToolTipText = "";
            DataGridViewColUhrzeit.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            DataGridViewColUhrzeit.Width = BreiteDGUhrzeit;
            m_dgAlleDaten.Columns.Add(DataGridViewColUhrzeit);
            BreiteDataGridView += BreiteDGUhrzeit;

            DataGridViewTextBoxColumn DataGridViewColBenutzer = new DataGridViewTextBoxColumn();
            DataGridViewColBenutzer.ReadOnly = true;
            DataGridViewColBenutzer.ValueType = System.Type.GetType("System.String");
            DataGridViewColBenutzer.HeaderText = "Benutzer";
            DataGridViewColBenutzer.ToolTipText = "";
            DataGridViewColBenutzer.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            DataGridViewColBenutzer.Width = BreiteDGBenutzer;
            m_dgAlleDaten.Columns.Add(DataGridViewColBenutzer);
            BreiteDataGridView += BreiteDGBenutzer;

            DataGridViewTextBoxColumn DataGridViewColId = new DataGridViewTextBoxColumn();
            DataGridViewColId.Name = "ID";
            DataGridViewColId.ReadOnly = true;
            DataGridViewColId.ValueType = System.Type.GetType("System.String");
            DataGridViewColId.HeaderText = "Id";
            DataGridViewColId.ToolTipText = "";
            DataGridViewColId.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            DataGridViewColId.Width = BreiteDGId;
            m_dgAlleDaten.Columns.Add(DataGridViewColId);
            BreiteDataGridView += BreiteDGId;

            // Rows are added in m_Daten order, one per history entry, with an empty grid when
            // m_Daten is empty.
            foreach (syneVo.FormHaupt.DatensatzHist ds in m_Daten)
            {
                // The nine values follow the column order; the field alias goes into the Feld
                // column and the record id into the Id column.
                m_dgAlleDaten.Rows.Add(ds.m_Aktion, 
                                       ds.m_Art,
                                       ds.m_Bezeichner, 
                                       ds.m_FeldAlias,
                                       ds.m_Wert, 
                                       ds.m_Datum, 
                                       ds.m_Uhrzeit, 
                                       ds.m_Benutzer, 
                                       ds.m_DatensatzId);
            }

            // Colours each row by its action text in Cells[0]: green for insert and restore,
            // yellow for update and initialisation, red for both kinds of deletion, blue for any
            // other text.
            foreach (DataGridViewRow dr in m_dgAlleDaten.Rows)
            {
                if (dr.Cells[0].Value.ToString() == "Einfügen" || 
                    dr.Cells[0].Value.ToString() == "Wiederherstellung")
                {
                    dr.DefaultCellStyle.BackColor = m_FarbeGruen;
                }
                else if (dr.Cells[0].Value.ToString() == "Aktualisierung" || 
                         dr.Cells[0].Value.ToString() == "Initialisierung")
                {
                    dr.DefaultCellStyle.BackColor = m_FarbeGelb;
                }
                else if (dr.Cells[0].Value.ToString() == "Löschung (Archiv)" ||
                         dr.Cells[0].Value.ToString() == "Löschung")
                {
                    dr.DefaultCellStyle.BackColor = m_FarbeRot;
                }
                else
                {
                    // Any action text not listed above, including a text with a different
                    // spelling, falls through to blue.
                    dr.DefaultCellStyle.BackColor = m_FarbeBlau;
                }
            }

            // Grid top-left corner sits at the 20-pixel margin on both axes.
            m_dgAlleDaten.Location = new System.Drawing.Point(BreiteFormRand, BreiteFormOben);
            // Width is the column total plus the row header and one margin. With a row header of
            // 41 pixels this gives 1570 + 41 + 20 = 1631.
            m_dgAlleDaten.Width = BreiteDataGridView + m_dgAlleDaten.RowHeadersWidth + BreiteFormRand;
            // Height leaves room below the grid for the button row: 500 − 3·20 − 30 − 2·5 = 400
            // pixels.
            m_dgAlleDaten.Height = NochUebrigeVertikaleBreite - 3 * BreiteFormOben - BreiteButton - 2 * BreiteLeiste;
            m_frmAlleDaten.Controls.Add(m_dgAlleDaten);

            // One tooltip object serves this button; its text is set by the selection handler
            // according to the selected entry.
            m_ttBtnAlleDatenWiederherstellen = new ToolTip();
            m_btnAlleDatenWiederherstellen = new Button();
            // Hidden until the selection handler finds a selected entry that can be restored or
            // taken over.
            m_btnAlleDatenWiederherstellen.Visible = false;
            m_btnAlleDatenWiederherstellen.Size = new Size(BreiteButton, BreiteButton);
            m_btnAlleDatenWiederherstellen.BackgroundImage = syneVo.Properties.Resources.DatensatzOK16x16;
            m_btnAlleDatenWiederherstellen.BackgroundImageLayout = ImageLayout.Stretch;
            // Button sits below the grid at the left margin with a 5-pixel gap, so with the values
            // above y = 20 + 400 + 5 = 425.
            m_btnAlleDatenWiederherstellen.Location = new System.Drawing.Point(m_dgAlleDaten.Location.X,
                                                                               m_dgAlleDaten.Location.Y +
                                                                               m_dgAlleDaten.Height + 
                                                                               BreiteLeiste);
            // Handles a click on the restore button: finds the m_Daten entry of the selected row
            // and either restores a deleted record or takes over an old value.
            m_btnAlleDatenWiederherstellen.Click += delegate (object sender, EventArgs e)
            {
                try
                {
                    int i;

                    // Compares each row with the first selected row; the index of the match is
                    // also the m_Daten index.
                    for (i = 0; i < m_dgAlleDaten.Rows.Count; i++)
                    {
                        if (m_dgAlleDaten.Rows[i] == m_dgAlleDaten.SelectedRows[0])
                        {
                            // The entry flags decide the action, and the deleted-record flag is
                            // checked first, so it wins when several flags are set.
                            if (m_Daten[i].m_fgGeloeschterDatensatz == true)
                            {
                                // Datensatz wiederherstellen
                                if (AlleDatenDatensatzWiederherstellen(m_Daten[i]) == false)
                                {
                                    // A failed restore marks the result as Abort and closes the
                                    // history window.
                                    m_frmAlleDaten.DialogResult = DialogResult.Abort;
                                    m_frmAlleDaten.Close();
                                }
                                else
                                {
                                    // After a restore, the main table is reloaded and m_Daten is
                                    // fetched again, so both views show the new state.
                                    m_FormHaupt.cmTabelleNeuLaden(null, null);
                                    if (HoleAlleDaten() == false)
                                    {
                                        SYVELIO.MeldungsFenster.Zeigen(String.Format("Alle Änderungen holen fehlgeschlagen!"));
                                        m_frmAlleDaten.DialogResult = DialogResult.Cancel;
                                        m_frmAlleDaten.Close();
                                    }
                                    else
                                    {
                                        // The rows are rebuilt from the new m_Daten in the same
                                        // order, so the row-to-index match still holds.
                                        m_dgAlleDaten.Rows.Clear();
                                        foreach (syneVo.FormHaupt.DatensatzHist ds in m_Daten)
                                        {
                                            m_dgAlleDaten.Rows.Add(ds.m_Aktion,
                                                                   ds.m_Art,
                                                                   ds.m_Bezeichner,
                                                                   ds.m_FeldAlias,
                                                                   ds.m_Wert,
                                                                   ds.m_Datum,
                                                                   ds.m_Uhrzeit,
                                                                   ds.m_Benutzer,
                                                                   ds.m_DatensatzId);

                                        }
                                        // Same colour rule as on first build, applied to the
                                        // rebuilt rows.
                                        foreach (DataGridViewRow dr in m_dgAlleDaten.Rows)
                                        {
                                            if (dr.Cells[0].Value.ToString() == "Einfügen" ||
                                                dr.Cells[0].Value.ToString() == "Wiederherstellung")
                                            {
                                                dr.DefaultCellStyle.BackColor = m_FarbeGruen;
                                            }
                                            else if (dr.Cells[0].Value.ToString() == "Aktualisierung" ||
                                                     dr.Cells[0].Value.ToString() == "Initialisierung")
                                            {
                                                dr.DefaultCellStyle.BackColor = m_FarbeGelb;
                                            }
                                            else if (dr.Cells[0].Value.ToString() == "Löschung (Archiv)" ||
                                                     dr.Cells[0].Value.ToString() == "Löschung")
                                            {
                                                dr.DefaultCellStyle.BackColor = m_FarbeRot;
                                            }
                                            else
                                            {
                                                dr.DefaultCellStyle.BackColor = m_FarbeBlau;
                                            }
                                        }
                                    }
                                }
                            }
                            else if (m_Daten[i].m_fgAuswahlHierarchie == true ||
                                     m_Daten[i].m_fgReferenzHierarchie == true ||
                                     m_Daten[i].m_fgWertAenderung == true)
                            {
                                // Wert wiederherstellen
                                if (AlleDatenWertUebernehmen(m_Daten[i]) == false)
                                {
                                    // Value takeover failed: same Abort-and-close handling as a
                                    // failed record restore.
                                    m_frmAlleDaten.DialogResult = DialogResult.Abort;
                                    m_frmAlleDaten.Close();
                                }
                                else
                                {
                                    // Same refresh sequence as after a record restore: main table
                                    // first, then the history list and the grid.
                                    m_FormHaupt.cmTabelleNeuLaden(null, null);
                                    if (HoleAlleDaten() == false)
                                    {
                                        SYVELIO.MeldungsFenster.Zeigen(String.Format("Alle Änderungen holen fehlgeschlagen!"));
                                        m_frmAlleDaten.DialogResult = DialogResult.Cancel;
                                        m_frmAlleDaten.Close();
                                    }
                                    else
                                    {
                                        m_dgAlleDaten.Rows.Clear();
                                        foreach (syneVo.FormHaupt.DatensatzHist ds in m_Daten)
                                        {
                                            m_dgAlleDaten.Rows.Add(ds.m_Aktion,
                                                                   ds.m_Art,
                                                                   ds.m_Bezeichner,
                                                                   ds.m_FeldAlias,
                                                                   ds.m_Wert,
                                                                   ds.m_Datum,
                                                                   ds.m_Uhrzeit,
                                                                   ds.m_Benutzer,
                                                                   ds.m_DatensatzId);

                                        }
                                        foreach (DataGridViewRow dr in m_dgAlleDaten.Rows)
                                        {
                                            if (dr.Cells[0].Value.ToString() == "Einfügen" ||
                                                dr.Cells[0].Value.ToString() == "Wiederherstellung")
                                            {
                                                dr.DefaultCellStyle.BackColor = m_FarbeGruen;
                                            }
                                            else if (dr.Cells[0].Value.ToString() == "Aktualisierung" ||
                                                     dr.Cells[0].Value.ToString() == "Initialisierung")
                                            {
                                                dr.DefaultCellStyle.BackColor = m_FarbeGelb;
                                            }
                                            else if (dr.Cells[0].Value.ToString() == "Löschung (Archiv)" ||
                                                     dr.Cells[0].Value.ToString() == "Löschung")
                                            {
                                                dr.DefaultCellStyle.BackColor = m_FarbeRot;
                                            }
                                            else
                                            {
                                                dr.DefaultCellStyle.BackColor = m_FarbeBlau;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Reached when the selected entry has none of the four flags that
                                // the handler can act on.
                                SYVELIO.MeldungsFenster.Zeigen("Unbekannte Aktion!");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are logged only when debug mode is on and a logger exists;
                    // otherwise they are dropped without any message.
                    if (m_fgDebug == true && m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("        \t  Ausnahme:\r\n{0}\r\n", ex.ToString()));
                    }
                }
            };
            // Outside write mode the button stays disabled; the selection handler changes only its
            // visibility, so it can be seen but not clicked.
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                m_btnAlleDatenWiederherstellen.Enabled = false;
            }
            m_frmAlleDaten.Controls.Add(m_btnAlleDatenWiederherstellen);
            // Button for the document view of a deleted record; it too stays hidden until the
            // selection handler shows it.
            m_ttBnDokuVwg = new System.Windows.Forms.ToolTip();
            m_bnDokuVwg = new System.Windows.Forms.Button();
            m_bnDokuVwg.Visible = false;
            m_bnDokuVwg.Size = new System.Drawing.Size(BreiteButton, BreiteButton);
            m_bnDokuVwg.BackgroundImage = syneVo.Properties.Resources.DokusKeine16x16;
            m_bnDokuVwg.BackgroundImageLayout = ImageLayout.Stretch;
            // Placed right of the restore button with a 10-pixel gap: x = 20 + 30 + 2·5 = 60.
            m_bnDokuVwg.Location = new System.Drawing.Point(m_btnAlleDatenWiederherstellen.Location.X +
                                                            m_btnAlleDatenWiederherstellen.Width + 
                                                            2*BreiteZwischenSteuerElement, 
                                                            m_btnAlleDatenWiederherstellen.Location.Y);
            // Any open document window is closed first, so at most one is held in m_FormDoku.
            m_bnDokuVwg.Click += delegate (object sender, EventArgs e)
            {
                if (m_FormDoku != null)
                {
                    m_FormDoku.Close();
                    m_FormDoku = null;
                }
                // A new document window opens only when m_UDVBezeichnerPfad is set; the selection
                // handler clears it on each new selection.
                if (!String.IsNullOrWhiteSpace(m_UDVBezeichnerPfad))
                {
                    // Vorgangsdokumentation
                    m_FormDoku = new syneVo.FormDokuVwg(m_FormHaupt, syneVo.DokumentenEbene.Historisierung);
                    // The window gets the current path and identifier before Show, and no further
                    // setup follows.
                    m_FormDoku.m_UDVBezeichnerPfad = m_UDVBezeichnerPfad;
                    m_FormDoku.m_UDVBezeichner = m_UDVBezeichner;
                    m_FormDoku.Show();
                }
            };
            m_frmAlleDaten.Controls.Add(m_bnDokuVwg);

            // Button that saves the document structure; created hidden like the other two buttons.
            m_ttBnDokuStruktur = new System.Windows.Forms.ToolTip();
            m_bnDokuStruktur = new System.Windows.Forms.Button();
            m_bnDokuStruktur.Visible = false;
            m_bnDokuStruktur.Size = new System.Drawing.Size(BreiteButton, BreiteButton);
            m_bnDokuStruktur.BackgroundImage = syneVo.Properties.Resources.Speichern16x16;
            m_bnDokuStruktur.BackgroundImageLayout = ImageLayout.Stretch;
            // Another 10-pixel gap to the right: x = 60 + 30 + 10 = 100.
            m_bnDokuStruktur.Location = new System.Drawing.Point(m_bnDokuVwg.Location.X +
                                                                 m_bnDokuVwg.Width +
                                                                 2 * BreiteZwischenSteuerElement,
                                                                 m_bnDokuVwg.Location.Y);
            // The click only calls DokumenteStrukturSpeichern; it does not check the current
            // selection.
            m_bnDokuStruktur.Click += delegate (object sender, EventArgs e)
            {
                DokumenteStrukturSpeichern();
            };
            m_frmAlleDaten.Controls.Add(m_bnDokuStruktur);

            // Logo picture placed in the bottom row at the right edge of the grid.
            m_Logo = new System.Windows.Forms.PictureBox();
            m_Logo.Image = syneVo.Properties.Resources.Cosl_Sys3;
            m_Logo.Name = "pictureBox";
            m_Logo.Size = new System.Drawing.Size(BreiteButton,BreiteButton);
            // Its right edge lines up with the grid's right edge: x = 20 + gridWidth − 30, and its
            // y matches the buttons at 425.
            m_Logo.Location = new System.Drawing.Point(m_dgAlleDaten.Location.X + 
                                                       m_dgAlleDaten.Width - BreiteButton,
                                                       m_dgAlleDaten.Location.Y +
                                                       m_dgAlleDaten.Height + 
                                                       BreiteLeiste);
            m_Logo.SizeMode = PictureBoxSizeMode.CenterImage;
            m_Logo.TabStop = false;
            // This second SizeMode assignment replaces the one above, so the image is stretched to
            // 30 by 30.
            m_Logo.SizeMode = PictureBoxSizeMode.StretchImage;
            m_frmAlleDaten.Controls.Add(m_Logo);

            // Real client width: grid right edge plus one margin, e.g. 20 + 1631 + 20 = 1671.
            NochUebrigeHorizontaleBreite = m_dgAlleDaten.Location.X + m_dgAlleDaten.Width + BreiteFormRand;
            // Real client height: logo bottom plus one margin, 425 + 30 + 20 = 475.
            NochUebrigeVertikaleBreite = m_Logo.Location.Y + m_Logo.Height + BreiteFormOben;
            // The small first size is replaced by a 200 by 200 minimum now that the content
            // exists.
            m_frmAlleDaten.MinimumSize = new System.Drawing.Size(200, 200);
            m_frmAlleDaten.ClientSize = new System.Drawing.Size(NochUebrigeHorizontaleBreite,
                                                                NochUebrigeVertikaleBreite);

            // Anchors are set after the final size, so the grid grows with the window while
            // buttons stay bottom-left and the logo bottom-right.
            m_dgAlleDaten.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            m_btnAlleDatenWiederherstellen.Anchor = (AnchorStyles.Left | AnchorStyles.Bottom);
            m_bnDokuVwg.Anchor = (AnchorStyles.Left | AnchorStyles.Bottom);
            m_bnDokuStruktur.Anchor = (AnchorStyles.Left | AnchorStyles.Bottom);
            m_Logo.Anchor = (AnchorStyles.Right | AnchorStyles.Bottom);

            // Event DataGridView
            m_dgAlleDaten.SelectionChanged += delegate (object sender, System.EventArgs e)
            {
                // Each selection change starts from a clean state: buttons hidden, tooltips
                // emptied, document identifiers cleared and any document window closed.
                m_btnAlleDatenWiederherstellen.Visible = false;
                m_bnDokuVwg.Visible = false;
                m_bnDokuStruktur.Visible = false;
                m_ttBnDokuVwg.SetToolTip(m_bnDokuVwg, "");
                m_ttBnDokuStruktur.SetToolTip(m_bnDokuStruktur, "");
                // Clearing the path here means the document button opens nothing until a later
                // call sets it again.
                m_UDVBezeichnerPfad = "";
                m_UDVBezeichner = "";
                m_SQLBezeichnerPfad = "";
                m_bnDokuVwg.Image = syneVo.Properties.Resources.DokusKeine16x16;
                // An open document window belongs to the previous selection, so it is closed with
                // it.
                if (m_FormDoku != null)
                {
                    m_FormDoku.Close();
                    m_FormDoku = null;
                }

                // Buttons reappear only for exactly one selected row; no selection or several
                // selected rows leave everything hidden.
                if (m_dgAlleDaten.SelectedRows != null &&
                    m_dgAlleDaten.SelectedRows.Count == 1)
                {
                    int i;

                    // Same index search as in the click handler; it relies on the grid row order
                    // matching m_Daten.
                    for (i = 0; i < m_dgAlleDaten.Rows.Count; i++)
                    {
                        if (m_dgAlleDaten.Rows[i] == m_dgAlleDaten.SelectedRows[0])
                        {
                            // For a deleted record the restore button also shows the document
                            // button, whatever the document lookup finds.
                            if (m_Daten[i].m_fgGeloeschterDatensatz == true)
                            {
                                // RemoveAll clears any earlier tooltip text before the text for
                                // this entry is set.
                                m_ttBtnAlleDatenWiederherstellen.RemoveAll();
                                m_ttBtnAlleDatenWiederherstellen.SetToolTip(m_btnAlleDatenWiederherstellen,
                                                                            "Datensatz wiederherstellen");
                                m_btnAlleDatenWiederherstellen.Visible = true;

                                // Verweise auf UDV-Datensatz ermitteln
                                m_bnDokuVwg.Visible = true;
                                // The record identifier is passed in square brackets; only a count
                                // above zero stores the identifier and loads the document
                                // structure.
                                if (DokumenteErmitteln("[" + m_Daten[i].m_DatensatzBezeichner + "]") > 0)
                                {
                                    // m_UDVBezeichner stays empty when no documents were found,
                                    // matching the reset above.
                                    m_UDVBezeichner = m_Daten[i].m_DatensatzBezeichner;
                                    DokumenteStrukturErmitteln();
                                }
                            }
                            else if (m_Daten[i].m_fgAuswahlHierarchie == true)
                            {
                                // Hierarchy and value-change entries all get the same tooltip and
                                // the restore button, but no document buttons.
                                m_ttBtnAlleDatenWiederherstellen.RemoveAll();
                                m_ttBtnAlleDatenWiederherstellen.SetToolTip(m_btnAlleDatenWiederherstellen,
                                                                            "Wert übernehmen");
                                m_btnAlleDatenWiederherstellen.Visible = true;
                            }
                            else if (m_Daten[i].m_fgReferenzHierarchie == true)
                            {
                                m_ttBtnAlleDatenWiederherstellen.RemoveAll();
                                m_ttBtnAlleDatenWiederherstellen.SetToolTip(m_btnAlleDatenWiederherstellen,
                                                                            "Wert übernehmen");
                                m_btnAlleDatenWiederherstellen.Visible = true;
                            }
                            else if (m_Daten[i].m_fgWertAenderung == true)
                            {
                                m_ttBtnAlleDatenWiederherstellen.RemoveAll();
                                m_ttBtnAlleDatenWiederherstellen.SetToolTip(m_btnAlleDatenWiederherstellen,
                                                                            "Wert übernehmen");
                                m_btnAlleDatenWiederherstellen.Visible = true;
                            }
                        }
                    }
                }
            };

            // Formularposition wiederherstellen
            syneVo.DiensteAllgemein.FormPositionLesen(m_frmAlleDaten, m_FormHaupt.m_DBParaKunde);
            // Always returns true, since the only return is here; errors inside the handlers are
            // handled when they run, not reported by this method.
            return true;
        }
    }
}
