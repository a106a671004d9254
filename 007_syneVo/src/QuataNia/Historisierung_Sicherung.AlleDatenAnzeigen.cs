/*
 * Reads the hierarchy configuration of the current table from T_Sachdaten_Felder_Hierarchie, and
 * builds the window that lists the whole change history in a grid. ErmittleHierarchieFelder fills
 * caller-supplied lists with reference fields and selection fields. HoleAlleHierarchien reloads
 * every hierarchy row into m_Hierarchien and adds field aliases from m_FormHaupt.m_MapFeldInfo.
 * All queries share m_DBPara and its single Reader, so each step closes the reader before the next
 * query runs. In the history window, grid row i stands for m_Daten[i], and both the selection
 * handler and the restore button handler depend on that.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace QuataNia
{
    public partial class Historisierung_Sicherung
    {
        #region Deklarationen

        /// <summary>
        /// Holds one row of T_Sachdaten_Felder_Hierarchie as HoleAlleHierarchien loads it; the
        /// query also selects Stufe, but it is not kept. Because this is a struct, changing a copy
        /// taken from m_Hierarchien leaves the list element unchanged.
        /// </summary>
        private struct HierarchieDaten
        {
            /// <summary>
            /// Hierarchy name from column Name. All levels of one hierarchy share it, and
            /// HoleAlleHierarchien orders rows by it first.
            /// </summary>
            public string m_Name;
            /// <summary>
            /// Field name from column FeldName, trimmed. It is also the key used to look up the
            /// FeldInfo that supplies m_FeldAlias.
            /// </summary>
            public string m_FeldName;
            /// <summary>
            /// Set only when the FeldInfo lookup for m_FeldName returns an object, and otherwise
            /// left null.
            /// </summary>
            public string m_FeldAlias;
            /// <summary>
            /// Trimmed text of Historie_SQL_Auswahl. A NULL column yields an empty string, because
            /// DBNull.ToString returns "".
            /// </summary>
            public string m_SQL;
            /// <summary>
            /// Trimmed text of Historie_ReferenzFeld, and empty for a NULL column in the same way.
            /// </summary>
            public string m_ReferenzFeld;
        }

        #endregion


        #region Funktionen
        /// <summary>
        /// Ermittlung der Hierarchiefelder, die historisierungsrelevant sind
        /// --> diese Felder werden separat angezeigt
        /// Felder der Stufe 1: Referenzfelder, Auswahlfelder
        /// Alle Stufen: Auswahlfelder
        /// </summary>
        /// <returns></returns>
        private bool ErmittleHierarchieFelder(ref List<string> ReferenzFelder,
                                              ref List<string> AuswahlFelderStufe1, ref List<string> AuswahlFelderRest)
        {
            // Ermittlung der Referenzfelder der Stufe 1
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Pruefe Referenzhierarchiefelder vorhanden."));

            // First query, distinct non-null reference field names of level 1 for this table. The
            // table id goes into the statement as a quoted literal.
            string SQL = string.Format("SELECT DISTINCT `Historie_ReferenzFeld` FROM `T_Sachdaten_Felder_Hierarchie` WHERE `TabellenId` = '{0}' AND `Stufe` = 1 AND `Historie_ReferenzFeld` IS NOT NULL ORDER BY 1",
                                        m_FormHaupt.m_TabellenInfo.Id);
            // If the query fails, any open reader is closed before returning false, so the shared
            // m_DBPara can run the next statement. At this point none of the three lists has been
            // changed.
            if (!m_DBPara.SQLAbfrage(SQL))
            {
                if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                    m_DBPara.Reader.Close();

                return false;
            }

            // No rows is not an error: the reader is closed, no reference fields are added and the
            // later queries for selection fields still run.
            if (!m_DBPara.Reader.HasRows)
            {
                if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                    m_DBPara.Reader.Close();
            }
            // The IsClosed check skips the loop when the empty-result branch above has already
            // closed the reader. The lists are only appended to and never cleared, so entries the
            // caller passed in are kept.
            while (!m_DBPara.Reader.IsClosed && m_DBPara.Reader.Read())
            {
                // Values that are blank after trimming are dropped. DISTINCT only removes
                // duplicates within this query, and there is no check against entries already in
                // ReferenzFelder.
                string feld = m_DBPara.Reader[0].ToString().Trim();

                if (!string.IsNullOrWhiteSpace(feld))
                    ReferenzFelder.Add(feld);
            }
            if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                m_DBPara.Reader.Close();

            // Ermittelung der Auswahlfelder in Stufe 1
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Pruefe Auswahlhierarchiefelder vorhanden."));

            // Second query, level-1 rows with no SQL_Referenz, returning hierarchy name and field
            // name pairs. Column 0 is Name and column 1 is FeldName.
            SQL = string.Format("SELECT DISTINCT `Name`, `FeldName` FROM `T_Sachdaten_Felder_Hierarchie` WHERE `TabellenId` = '{0}' AND `Stufe` = 1 AND `SQL_Referenz` IS NULL ORDER BY 1",
                                        m_FormHaupt.m_TabellenInfo.Id);
            // A failing query returns false, and ReferenzFelder keeps whatever the first query
            // added.
            if (!m_DBPara.SQLAbfrage(SQL))
            {
                if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                    m_DBPara.Reader.Close();

                return false;
            }

            // An empty result here ends the method with true and leaves AuswahlFelderRest
            // untouched.
            if (!m_DBPara.Reader.HasRows)
            {
                if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                    m_DBPara.Reader.Close();

                return true; // Fehler --> ok, einfach nichts machen
            }
            // Collects the distinct hierarchy names found on level 1, so the third query can fetch
            // the higher levels of exactly those hierarchies.
            List<string> Namen = new List<string>();
            while (m_DBPara.Reader.Read())
            {
                string name = m_DBPara.Reader[0].ToString().Trim();
                string feld = m_DBPara.Reader[1].ToString().Trim();

                // Example: rows (A, f1) and (A, f2) give Namen = [A] and add f1 and f2 to
                // AuswahlFelderStufe1. The Contains checks also skip fields the caller already put
                // in the list.
                if (!Namen.Contains(name))
                    Namen.Add(name);
                if (!AuswahlFelderStufe1.Contains(feld))
                    AuswahlFelderStufe1.Add(feld);
            }
            if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                m_DBPara.Reader.Close();

            // Ermittelung der Auswahlfelder in allen höheren Stufen
            if (Namen.Count > 0)
            {
                // Builds the IN list, with single quotes doubled so that names stay valid SQL
                // literals. Example: Namen [A, O'B] gives 'A','O''B'.
                string gruppen = "";
                foreach (string s in Namen)
                {
                    if (string.IsNullOrWhiteSpace(gruppen))
                        gruppen = "'" + s.Replace("'", "''") + "'";
                    else
                        gruppen = gruppen + ",'" + s.Replace("'", "''") + "'";
                }

                // Third query, field names on every level other than 1 that belong to the
                // collected hierarchy names, for the same table id.
                SQL = string.Format("SELECT DISTINCT `FeldName` FROM `T_Sachdaten_Felder_Hierarchie` WHERE `TabellenId` = '{0}' AND `Stufe` <> 1 AND `Name` IN ({1}) ORDER BY 1",
                                            m_FormHaupt.m_TabellenInfo.Id, gruppen);
                if (!m_DBPara.SQLAbfrage(SQL))
                {
                    if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                        m_DBPara.Reader.Close();

                    return false;
                }

                // No higher-level fields is not an error: the reader is closed, true is returned
                // and AuswahlFelderRest is left as it was.
                if (!m_DBPara.Reader.HasRows)
                {
                    if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                        m_DBPara.Reader.Close();

                    return true; // Fehler --> ok, einfach nichts machen
                }
                while (m_DBPara.Reader.Read())
                {
                    string feld = m_DBPara.Reader[0].ToString().Trim();

                    // Adds a field only once, including against entries the caller supplied.
                    if (!AuswahlFelderRest.Contains(feld))
                        AuswahlFelderRest.Add(feld);
                }
                if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                    m_DBPara.Reader.Close();
            }
            return true;
        }


        /// <summary>
        /// Holt die Hierarchiefelder, die historisierungsrelevant sind
        /// --> diese Felder werden separat angezeigt
        /// </summary>
        /// <returns></returns>
        private bool HoleAlleHierarchien()
        {
            // Logging only happens when a log object exists. The same null check guards every log
            // call in this class part.
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("        \t  Hole alle Hierarchien."));

            // Replaced on every call, so an early return leaves an empty list, not the rows of a
            // previous call.
            m_Hierarchien = new List<HierarchieDaten>();

            // Reads every hierarchy row of the table, ordered by name and then level. Each
            // hierarchy's levels therefore sit next to each other in ascending order.
            string SQL = string.Format("SELECT `Name`, `Stufe`, `FeldName`, `Historie_SQL_Auswahl`, `Historie_ReferenzFeld` FROM `T_Sachdaten_Felder_Hierarchie` WHERE `TabellenId` = '{0}' ORDER BY 1, 2",
                                        m_FormHaupt.m_TabellenInfo.Id);
            if (!m_DBPara.SQLAbfrage(SQL))
            {
                if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                    m_DBPara.Reader.Close();

                return false;
            }

            // A table without hierarchy rows returns true, with m_Hierarchien empty.
            if (!m_DBPara.Reader.HasRows)
            {
                if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                    m_DBPara.Reader.Close();

                return true; // Fehler --> ok, einfach nichts machen
            }
            while (m_DBPara.Reader.Read())
            {
                HierarchieDaten hd = new HierarchieDaten();

                // Columns are read by name, so their order in the SELECT does not matter. NULL
                // values become empty strings.
                hd.m_Name = m_DBPara.Reader["Name"].ToString().Trim();
                hd.m_FeldName = m_DBPara.Reader["FeldName"].ToString().Trim();
                hd.m_SQL = m_DBPara.Reader["Historie_SQL_Auswahl"].ToString().Trim();
                hd.m_ReferenzFeld = m_DBPara.Reader["Historie_ReferenzFeld"].ToString().Trim();

                // The result of the map lookup is cast to FeldInfo. When it is null, m_FeldAlias
                // stays null, and the row is still added.
                syneVo.FeldInfo fi = (syneVo.FeldInfo) m_FormHaupt.m_MapFeldInfo[hd.m_FeldName];
                if (fi != null)
                    hd.m_FeldAlias = fi.FeldAlias;

                m_Hierarchien.Add(hd);
            }
            if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                m_DBPara.Reader.Close();


            return true;
        }
        #endregion

        #region FormAlleDaten
        /// <summary>
        /// Builds and shows the non-modal history window. The grid is filled from m_Daten, and
        /// three buttons and a logo sit below it; their behaviour is wired through anonymous
        /// handlers that run after this method has returned. The method always returns true.
        /// </summary>
        private bool FormAlleDatenZeigenAufbauen()
        {
            // Bereich für das Formular
            int YInter = 500;  // für das Gesamtformular
            // The starting value of XInter is not read. The starting YInter of 500 only feeds the
            // grid height, and both are set again from the final control positions at the end.
            int XInter = 1620;  // für das Gesamtformular

            // Offset of the grid from the top-left corner of the client area. The same value is
            // the margin to the right and below when the final client size is computed.
            int YDG = 20;   // für das DataGrid
            int XDG = 20;   // für das DataGrid

            // The gap between the grid and the button row is RandY. Twice RandX separates
            // neighbouring buttons.
            int RandY = 5;  // Mindestabstand oben/unten
            int RandX = 5;  // Mindestabstand je Seite

            // Column widths in pixels. Their sum, 1570, ends up in BreiteDWdh and sets the grid
            // width.
            int BreiteAktion = 100;
            int BreiteArt = 150;
            int BreiteBezeichner = 200;
            int BreiteFeld = 300;
            int BreiteWerte = 300;
            int BreiteDatum = 100;
            int BreiteUhrzeit = 100;
            int BreiteBenutzer = 100;
            int BreiteId = 220;

            // Side length of the square buttons and the logo. It is also the height reserved for
            // the button row under the grid.
            int BreiteWdh = 30;
            // Running total of the column widths. Each column adds its own width right after it is
            // added to the grid.
            int BreiteDWdh = 0; // für Datagridview

            m_frmAlleDaten = new Form();
            // Stores the window position when the window closes. FormPositionLesen at the end of
            // this method reads it back.
            m_frmAlleDaten.FormClosing += delegate (Object obj, FormClosingEventArgs eg)
            {
                syneVo.DiensteAllgemein.FormPositionSchreiben(m_frmAlleDaten, m_FormHaupt.m_DBParaKunde);
            };
            // Cancel is the default result. The restore button sets Abort when restoring a record
            // or taking over a value fails.
            m_frmAlleDaten.DialogResult = DialogResult.Cancel;
            m_frmAlleDaten.Name = "FormAlleDatenZeigen";
            m_frmAlleDaten.ShowIcon = false;
            m_frmAlleDaten.MinimizeBox = false;
            m_frmAlleDaten.MaximizeBox = false;
            m_frmAlleDaten.StartPosition = FormStartPosition.CenterScreen;
            m_frmAlleDaten.FormBorderStyle = FormBorderStyle.Sizable;
            m_frmAlleDaten.SizeGripStyle = SizeGripStyle.Show;

            m_frmAlleDaten.Text = string.Format("Gesamte Änderungshistorie");
            m_frmAlleDaten.MinimumSize = new Size(5, 5);
            m_frmAlleDaten.ClientSize = new Size(5, 5);
            // The window is shown at 5x5 before any control exists. The final client size is set
            // once the layout is known, further down.
            m_frmAlleDaten.Show();

            // DataGridView zum Anzeigen der Daten erstellen
            m_dgAlleDaten = new DataGridView();
            // Users can neither add nor delete rows, so the grid always holds exactly one row per
            // m_Daten entry.
            m_dgAlleDaten.AllowUserToAddRows = false;
            m_dgAlleDaten.AllowUserToDeleteRows = false;
            m_dgAlleDaten.RowHeadersVisible = true;
            m_dgAlleDaten.AllowUserToResizeColumns = true;

            // The column order must match the order of the values in every Rows.Add array below:
            // action, kind, identifier, field alias, value, date, time, user and record id.
            DataGridViewTextBoxColumn colAktion = new DataGridViewTextBoxColumn();
            colAktion.Name = "AKTION"; // wichtig für die Auswahl
            colAktion.ReadOnly = true;
            colAktion.ValueType = Type.GetType("System.String");
            colAktion.HeaderText = "Aktion";
            colAktion.ToolTipText = "";
            // Every column is not sortable. This keeps the row order that the handlers below map
            // onto m_Daten by index.
            colAktion.SortMode = DataGridViewColumnSortMode.NotSortable;
            colAktion.Width = BreiteAktion;
            m_dgAlleDaten.Columns.Add(colAktion);
            BreiteDWdh += BreiteAktion;

            DataGridViewTextBoxColumn colArt = new DataGridViewTextBoxColumn();
            colArt.ReadOnly = true;
            colArt.ValueType = Type.GetType("System.String");
            colArt.HeaderText = "Art";
            colArt.ToolTipText = "";
            colArt.SortMode = DataGridViewColumnSortMode.NotSortable;
            colArt.Width = BreiteArt;
            m_dgAlleDaten.Columns.Add(colArt);
            BreiteDWdh += BreiteArt;

            DataGridViewTextBoxColumn colBezeichner = new DataGridViewTextBoxColumn();
            colBezeichner.ReadOnly = true;
            colBezeichner.ValueType = Type.GetType("System.String");
            colBezeichner.HeaderText = "Bezeichner";
            colBezeichner.ToolTipText = "";
            colBezeichner.SortMode = DataGridViewColumnSortMode.NotSortable;
            colBezeichner.Width = BreiteBezeichner;
            m_dgAlleDaten.Columns.Add(colBezeichner);
            BreiteDWdh += BreiteBezeichner;

            DataGridViewTextBoxColumn colFeld = new DataGridViewTextBoxColumn();
            colFeld.Name = "FELD"; // wichtig für die Auswahl
            colFeld.ReadOnly = true;
            colFeld.ValueType = Type.GetType("System.String");
            colFeld.HeaderText = "Feld";
            colFeld.ToolTipText = "";
            colFeld.SortMode = DataGridViewColumnSortMode.NotSortable;
            colFeld.Width = BreiteFeld;
            m_dgAlleDaten.Columns.Add(colFeld);
            BreiteDWdh += BreiteFeld;

            DataGridViewTextBoxColumn colWert = new DataGridViewTextBoxColumn();
            colWert.Name = "WERT"; // wichtig für die Auswahl
            colWert.ReadOnly = true;
            colWert.ValueType = Type.GetType("System.String");
            colWert.HeaderText = "Werte";
            colWert.ToolTipText = "";
            colWert.SortMode = DataGridViewColumnSortMode.NotSortable;
            colWert.Width = BreiteWerte;
            m_dgAlleDaten.Columns.Add(colWert);
            BreiteDWdh += BreiteWerte;

            DataGridViewTextBoxColumn colDatum = new DataGridViewTextBoxColumn();
            colDatum.ReadOnly = true;
            colDatum.ValueType = Type.GetType("System.String");
            colDatum.HeaderText = "Datum";
            colDatum.ToolTipText = "";
            colDatum.SortMode = DataGridViewColumnSortMode.NotSortable;
            colDatum.Width = BreiteDatum;
            m_dgAlleDaten.Columns.Add(colDatum);
            BreiteDWdh += BreiteDatum;

            DataGridViewTextBoxColumn colUhrzeit = new DataGridViewTextBoxColumn();
            colUhrzeit.ReadOnly = true;
            colUhrzeit.ValueType = Type.GetType("System.String");
            colUhrzeit.HeaderText = "Uhrzeit";
            colUhrzeit.ToolTipText = "";
            colUhrzeit.SortMode = DataGridViewColumnSortMode.NotSortable;
            colUhrzeit.Width = BreiteUhrzeit;
            m_dgAlleDaten.Columns.Add(colUhrzeit);
            BreiteDWdh += BreiteUhrzeit;

            DataGridViewTextBoxColumn colBenutzer = new DataGridViewTextBoxColumn();
            colBenutzer.ReadOnly = true;
            colBenutzer.ValueType = Type.GetType("System.String");
            colBenutzer.HeaderText = "Benutzer";
            colBenutzer.ToolTipText = "";
            colBenutzer.SortMode = DataGridViewColumnSortMode.NotSortable;
            colBenutzer.Width = BreiteBenutzer;
            m_dgAlleDaten.Columns.Add(colBenutzer);
            BreiteDWdh += BreiteBenutzer;

            DataGridViewTextBoxColumn colId = new DataGridViewTextBoxColumn();
            colId.Name = "ID"; // wichtig für die Wiederherstellung eines Datensatzes
            colId.ReadOnly = true;
            colId.ValueType = Type.GetType("System.String");
            colId.HeaderText = "Id";
            colId.ToolTipText = "";
            colId.SortMode = DataGridViewColumnSortMode.NotSortable;
            colId.Width = BreiteId;
            m_dgAlleDaten.Columns.Add(colId);
            BreiteDWdh += BreiteId;

            // Adds one row per history entry in list order, so grid row i always describes
            // m_Daten[i].
            foreach (syneVo.FormHaupt.DatensatzHist ds in m_Daten)
            {
                m_dgAlleDaten.Rows.Add(new object[] {
                                                        ds.m_Aktion,
                                                        ds.m_Art,
                                                        ds.m_Bezeichner,
                                                        ds.m_FeldAlias,
                                                        ds.m_Wert,
                                                        ds.m_Datum,
                                                        ds.m_Uhrzeit,
                                                        ds.m_Benutzer,
                                                        ds.m_DatensatzId
                                                    });
            }

            // Farbe einstellen
            foreach (DataGridViewRow dr in m_dgAlleDaten.Rows)
            {
                // Colours each row by the exact text in its action cell. "Einfügen" and
                // "Wiederherstellung" give green, "Aktualisierung" and "Initialisierung" give
                // yellow, and "Löschung" and "Löschung (Archiv)" give red. Any other text, such as
                // "Wertänderung", gives blue.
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
                else // Auswahlhierarchie, Referenzhierarchie, Wertänderung
                {
                    dr.DefaultCellStyle.BackColor = m_FarbeBlau;
                }
            }

            m_dgAlleDaten.Location = new Point(XDG, YDG);
            // Width is the column total plus the row-header width plus XDG. With a 41-pixel row
            // header it would be 1570 + 41 + 20 = 1631.
            m_dgAlleDaten.Width = (BreiteDWdh) + m_dgAlleDaten.RowHeadersWidth + XDG;
            // Height = 500 - 3*20 - 30 - 2*5 = 400, which leaves room for the button row.
            m_dgAlleDaten.Height = YInter - 3 * YDG - BreiteWdh - 2 * RandY;

            m_frmAlleDaten.Controls.Add(m_dgAlleDaten);

            // Button zum Wiederherstellen/Wert übernehmen
            m_ttBtnAlleDatenWiederherstellen = new ToolTip();
            // The button stays hidden until the selection handler finds a row it can act on.
            m_btnAlleDatenWiederherstellen = new Button();
            m_btnAlleDatenWiederherstellen.Visible = false;
            m_btnAlleDatenWiederherstellen.Size = new System.Drawing.Size(BreiteWdh, BreiteWdh);
            m_btnAlleDatenWiederherstellen.BackgroundImage = syneVo.Properties.Resources.DatensatzOK16x16;
            m_btnAlleDatenWiederherstellen.BackgroundImageLayout = ImageLayout.Stretch;
            // Placed at the left edge of the grid, RandY below it. With the sizes above that is y
            // = 20 + 400 + 5 = 425.
            m_btnAlleDatenWiederherstellen.Location = new Point(m_dgAlleDaten.Location.X, m_dgAlleDaten.Location.Y + m_dgAlleDaten.Height + RandY);
            m_btnAlleDatenWiederherstellen.Click += delegate (Object obj, EventArgs eg)
            {
                // Aktualisierung (vorher), Aktualisierung (nachher), Einfügung, Wiederherstellung, Löschung (Archiv), Löschung, Auswahlhierarchie, Referenzhierarchie, Wertänderung
                try
                {
                    // Finds the index of the selected row, which is also the m_Daten index. With
                    // no selection, SelectedRows[0] throws, and the catch below takes the
                    // exception.
                    for (int i = 0; i < m_dgAlleDaten.Rows.Count; i++)
                    {
                        if (m_dgAlleDaten.Rows[i] == m_dgAlleDaten.SelectedRows[0])
                        {
                            // A deleted record is restored as a whole record. Hierarchy rows and
                            // value-change rows go to AlleDatenWertUebernehmen instead.
                            if (m_Daten[i].m_fgGeloeschterDatensatz == true)
                            {
                                // zum wiederherstellenden Datensatz macht im Datagridview nur Sinn, die restlichen können einfach mit mit wert übernehmen wiederhergestellt werden!
                                if (!AlleDatenDatensatzWiederherstellen(m_Daten[i]))
                                {
                                    // If restoring fails, the window closes with Abort and the
                                    // grid is not refreshed.
                                    m_frmAlleDaten.DialogResult = DialogResult.Abort;
                                    m_frmAlleDaten.Close();
                                }
                                else
                                {
                                    // Formular aktualisieren
                                    m_FormHaupt.cmTabelleNeuLaden(null, null);

                                    // neue Daten holen
                                    if (!HoleAlleDaten())
                                    {
                                        // If reloading the history fails after a successful
                                        // restore, a message is shown and the window closes with
                                        // Cancel.
                                        SYVELIO.MeldungsFenster.Zeigen(string.Format("Alle Änderungen holen fehlgeschlagen!"));
                                        m_frmAlleDaten.DialogResult = DialogResult.Cancel;
                                        m_frmAlleDaten.Close();
                                    }
                                    else
                                    {
                                        // alle Daten in das Datagridview schreiben
                                        m_dgAlleDaten.Rows.Clear();
                                        // The grid is cleared and refilled from the reloaded
                                        // m_Daten with the same colour rules as at build time, so
                                        // the row-to-index mapping holds again.
                                        foreach (syneVo.FormHaupt.DatensatzHist ds in m_Daten)
                                            m_dgAlleDaten.Rows.Add(new object[] {
                                                                                    ds.m_Aktion,
                                                                                    ds.m_Art,
                                                                                    ds.m_Bezeichner,
                                                                                    ds.m_FeldAlias,
                                                                                    ds.m_Wert,
                                                                                    ds.m_Datum,
                                                                                    ds.m_Uhrzeit,
                                                                                    ds.m_Benutzer,
                                                                                    ds.m_DatensatzId
                                                                                });

                                        // Farbe einstellen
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
                                            else // Auswahlhierarchie, Referenzhierarchie, Wertänderung
                                            {
                                                dr.DefaultCellStyle.BackColor = m_FarbeBlau;
                                            }
                                        }
                                    }
                                }
                            }
                            else if ((m_Daten[i].m_fgAuswahlHierarchie == true) ||
                                     (m_Daten[i].m_fgReferenzHierarchie == true) ||
                                     (m_Daten[i].m_fgWertAenderung == true))
                            {
                                // Hierarchien --> Werte übernehmen

                                if (!AlleDatenWertUebernehmen(m_Daten[i]))
                                {
                                    // If taking over a value fails, the window closes with Abort,
                                    // the same as a failed restore.
                                    m_frmAlleDaten.DialogResult = DialogResult.Abort;
                                    m_frmAlleDaten.Close();
                                }
                                else
                                {
                                    // Formular aktualisieren
                                    m_FormHaupt.cmTabelleNeuLaden(null, null);

                                    // neue Daten holen
                                    if (!HoleAlleDaten())
                                    {
                                        // The main table has already been reloaded at this point.
                                        // Only the history list failed, so the window closes with
                                        // Cancel.
                                        SYVELIO.MeldungsFenster.Zeigen(string.Format("Alle Änderungen holen fehlgeschlagen!"));
                                        m_frmAlleDaten.DialogResult = DialogResult.Cancel;
                                        m_frmAlleDaten.Close();
                                    }
                                    else
                                    {
                                        // alle Daten in das Datagridview schreiben
                                        m_dgAlleDaten.Rows.Clear();
                                        // Rebuilds the rows and colours exactly as in the restore
                                        // branch above, from the freshly loaded m_Daten.
                                        foreach (syneVo.FormHaupt.DatensatzHist ds in m_Daten)
                                            m_dgAlleDaten.Rows.Add(new object[] {
                                                                                    ds.m_Aktion,
                                                                                    ds.m_Art,
                                                                                    ds.m_Bezeichner,
                                                                                    ds.m_FeldAlias,
                                                                                    ds.m_Wert,
                                                                                    ds.m_Datum,
                                                                                    ds.m_Uhrzeit,
                                                                                    ds.m_Benutzer,
                                                                                    ds.m_DatensatzId
                                                                                });

                                        // Farbe einstellen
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
                                            else // Auswahlhierarchie, Referenzhierarchie, Wertänderung
                                            {
                                                dr.DefaultCellStyle.BackColor = m_FarbeBlau;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Shown for a selected row that is neither a deleted record nor a
                                // hierarchy or value-change entry.
                                SYVELIO.MeldungsFenster.Zeigen("Unbekannte Aktion!");
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Exceptions from the handler are written to the log only in debug mode when a
                    // log exists. Otherwise the click just ends with no message.
                    if (m_fgDebug)
                    {
                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("        \t  Ausnahme:\r\n{0}\r\n", e.ToString()));
                    }
                }
            };
            // The button still appears on selection outside write mode, but it is disabled.
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
                m_btnAlleDatenWiederherstellen.Enabled = false;

            m_frmAlleDaten.Controls.Add(m_btnAlleDatenWiederherstellen);

            // Button zum Dokutenmappe öffnen
            m_ttBnDokuVwg = new ToolTip();
            m_bnDokuVwg = new Button();
            m_bnDokuVwg.Visible = false;
            m_bnDokuVwg.Size = new System.Drawing.Size(BreiteWdh, BreiteWdh);
            m_bnDokuVwg.BackgroundImage = syneVo.Properties.Resources.DokusKeine16x16;
            m_bnDokuVwg.BackgroundImageLayout = ImageLayout.Stretch;
            // Placed right of the restore button with a gap of 2*RandX. With the sizes above that
            // is x = 20 + 30 + 10 = 60.
            m_bnDokuVwg.Location = new Point(m_btnAlleDatenWiederherstellen.Location.X + m_btnAlleDatenWiederherstellen.Width + 2 * RandX, m_btnAlleDatenWiederherstellen.Location.Y);
            m_bnDokuVwg.Click += delegate (Object obj, EventArgs eg)
            {
                // Closes any document window already open, so at most one is open from this
                // history window.
                if (m_FormDoku != null)
                {
                    m_FormDoku.Close();
                    m_FormDoku = null;
                }

                // m_UDVBezeichnerPfad is cleared on every selection change. While it is blank, a
                // click only closes an open document window.
                if (!string.IsNullOrWhiteSpace(m_UDVBezeichnerPfad))
                {
                    // The new document window receives the path and the identifier that the
                    // selection handler stored for the selected deleted record.
                    m_FormDoku = new syneVo.FormDokuVwg(m_FormHaupt, syneVo.DokumentenEbene.Historisierung);
                    m_FormDoku.m_UDVBezeichnerPfad = m_UDVBezeichnerPfad;
                    m_FormDoku.m_UDVBezeichner = m_UDVBezeichner;

                    m_FormDoku.Show();
                }
            };

            m_frmAlleDaten.Controls.Add(m_bnDokuVwg);

            // Button zum Dokumentenstruktur für Vorgang speichern
            m_ttBnDokuStruktur = new ToolTip();
            m_bnDokuStruktur = new Button();
            m_bnDokuStruktur.Visible = false;
            m_bnDokuStruktur.Size = new System.Drawing.Size(BreiteWdh, BreiteWdh);
            m_bnDokuStruktur.BackgroundImage = syneVo.Properties.Resources.Speichern16x16;
            m_bnDokuStruktur.BackgroundImageLayout = ImageLayout.Stretch;
            // Placed next to the document button: x = 60 + 30 + 10 = 100 with the sizes above.
            m_bnDokuStruktur.Location = new Point(m_bnDokuVwg.Location.X + m_bnDokuVwg.Width + 2 * RandX, m_bnDokuVwg.Location.Y);
            m_bnDokuStruktur.Click += delegate (Object obj, EventArgs eg)
            {
                DokumenteStrukturSpeichern();
            };

            m_frmAlleDaten.Controls.Add(m_bnDokuStruktur);

            // Logo
            m_Logo = new PictureBox();
            m_Logo.Image = syneVo.Properties.Resources.Cosl_Sys3;
            m_Logo.Name = "pictureBox";
            m_Logo.Size = new System.Drawing.Size(BreiteWdh, BreiteWdh);
            // Right-aligned with the grid's right edge, on the same row as the buttons.
            m_Logo.Location = new Point(m_dgAlleDaten.Location.X + m_dgAlleDaten.Width - BreiteWdh,
                m_dgAlleDaten.Location.Y + m_dgAlleDaten.Height + RandY);
            m_Logo.SizeMode = PictureBoxSizeMode.CenterImage;
            m_Logo.TabStop = false;
            m_Logo.SizeMode = PictureBoxSizeMode.StretchImage;

            m_frmAlleDaten.Controls.Add(m_Logo);

            // Anzeigebereich festlegen
            XInter = (m_dgAlleDaten.Location.X + m_dgAlleDaten.Width + XDG);
            // Final client height = logo bottom + YDG. With the sizes above that is 425 + 30 + 20
            // = 475, and the width is the grid's right edge plus 20.
            YInter = m_Logo.Location.Y + m_Logo.Height + YDG;
            // Replaces the 5x5 starting minimum so the window can no longer be shrunk below
            // 200x200.
            m_frmAlleDaten.MinimumSize = new Size(200, 200);
            m_frmAlleDaten.ClientSize = new Size(XInter, YInter);

            // Ankerpunkte setzen
            m_dgAlleDaten.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            // When the window is resized, the grid grows in both directions, the buttons stay at
            // the bottom left and the logo stays at the bottom right.
            m_btnAlleDatenWiederherstellen.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            m_bnDokuVwg.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            m_bnDokuStruktur.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            m_Logo.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            // Every selection change first hides all buttons and clears the tooltips, the document
            // variables and any open document window. Only then does it show what fits the
            // selected row, so no state from an earlier selection carries over.
            m_dgAlleDaten.SelectionChanged += delegate (Object obj, EventArgs eg)
            {
                // Button wird nur eingeblendet, wenn gültig
                m_btnAlleDatenWiederherstellen.Visible = false;
                m_bnDokuVwg.Visible = false;
                m_bnDokuStruktur.Visible = false;
                // ToolTip am Button
                m_ttBnDokuVwg.SetToolTip(m_bnDokuVwg, "");
                m_ttBnDokuStruktur.SetToolTip(m_bnDokuStruktur, "");
                // Variablen Pfad, Bezeichner und SQL-String für Vorgang zum Historisieren
                m_UDVBezeichnerPfad = "";
                m_UDVBezeichner = "";
                m_SQLBezeichnerPfad = "";
                // Button zum Doku ist standardmäßig ausgegraut
                m_bnDokuVwg.Image = syneVo.Properties.Resources.DokusKeine16x16;

                // Closes a document window that belongs to the previous selection.
                if (m_FormDoku != null)
                {
                    m_FormDoku.Close();
                    m_FormDoku = null;
                }

                // wurde etwas selektiert?
                if (m_dgAlleDaten.SelectedRows != null && m_dgAlleDaten.SelectedRows.Count == 1)
                {
                    // Position in der Tabelle entspricht der Position in der Liste
                    for (int i = 0; i < m_dgAlleDaten.Rows.Count; i++)
                    {
                        // Same index lookup as in the click handler. It relies on grid row i
                        // matching m_Daten[i].
                        if (m_dgAlleDaten.Rows[i] == m_dgAlleDaten.SelectedRows[0])
                        {
                            // Only deleted records get the document button. It becomes visible
                            // even when no documents are found, and then keeps the DokusKeine
                            // image with an empty path.
                            if (m_Daten[i].m_fgGeloeschterDatensatz == true)
                            {
                                // Button kann zum Wiederherstellen des Datensatzes genutzt werden
                                m_ttBtnAlleDatenWiederherstellen.RemoveAll();
                                // RemoveAll clears the previous tooltip text before the
                                // action-specific one is set.
                                m_ttBtnAlleDatenWiederherstellen.SetToolTip(m_btnAlleDatenWiederherstellen, "Datensatz wiederherstellen");
                                m_btnAlleDatenWiederherstellen.Visible = true;

                                // DokumenteErmitteln receives the record identifier wrapped in
                                // square brackets. Only a count above zero stores the identifier
                                // and runs DokumenteStrukturErmitteln.
                                m_bnDokuVwg.Visible = true;

                                // Sind Dokumente vorhanden?
                                // --> bezeichner ist von der Klasse DiensteAllgemein und der Funktion DatensatzBezeichnerAnzeige
                                if (DokumenteErmitteln("[" + m_Daten[i].m_DatensatzBezeichner + "]") > 0)
                                {
                                    // Hier wird der Datensatzbezeichner übergeben, da die UDV-Bezeichner korrekt aufgebaut sein muessen
                                    // Auf den alten Bezeichner muessen wir zugreifen um die Tabellendoku anzuzeigen
                                    m_UDVBezeichner = m_Daten[i].m_DatensatzBezeichner;

                                    // Methode um den Fullpath für die Dokumente im Bezeichnerpfad zu erstellen.
                                    // Gesetzt ist CVAnzeigeart auf Datensatz!
                                    // Bezeichner kommt aus der Tabelle und ist nicht der UDVBezeichner!
                                    DokumenteStrukturErmitteln();
                                }
                            }
                            else if (m_Daten[i].m_fgAuswahlHierarchie == true)
                            {
                                // Selection-hierarchy, reference-hierarchy and value-change rows
                                // all get the same "Wert übernehmen" tooltip. The document button
                                // stays hidden for them.
                                m_ttBtnAlleDatenWiederherstellen.RemoveAll();
                                m_ttBtnAlleDatenWiederherstellen.SetToolTip(m_btnAlleDatenWiederherstellen, "Wert übernehmen");
                                m_btnAlleDatenWiederherstellen.Visible = true;
                            }
                            else if (m_Daten[i].m_fgReferenzHierarchie == true)
                            {
                                m_ttBtnAlleDatenWiederherstellen.RemoveAll();
                                m_ttBtnAlleDatenWiederherstellen.SetToolTip(m_btnAlleDatenWiederherstellen, "Wert übernehmen");
                                m_btnAlleDatenWiederherstellen.Visible = true;
                            }
                            else if (m_Daten[i].m_fgWertAenderung == true)
                            {
                                m_ttBtnAlleDatenWiederherstellen.RemoveAll();
                                m_ttBtnAlleDatenWiederherstellen.SetToolTip(m_btnAlleDatenWiederherstellen, "Wert übernehmen");
                                m_btnAlleDatenWiederherstellen.Visible = true;
                            }
                        }
                    }
                }
            };

            // Runs after the final size is set, and reads the position that FormPositionSchreiben
            // stored in the FormClosing handler.
            syneVo.DiensteAllgemein.FormPositionLesen(m_frmAlleDaten, m_FormHaupt.m_DBParaKunde);

            // Always true, even though the window keeps running on its own handlers after this
            // returns.
            return true;
        }
        #endregion
    }
}
