/*
 * Builds a resizable window that lists earlier values of one field of one record in a read-only
 * grid, and lets the user write a chosen earlier value back to that record.
 * FormHistorieZeigenAufbauen creates the form, fills the grid from m_Daten, places an accept
 * button and a logo beneath it, and sizes the window from the summed column widths. The button's
 * click handler calls WertUebernehmen. That method builds an UPDATE through GibUpdateSQL and a
 * history statement through the main form. It runs both inside transactions on the main connection
 * and on m_DBHist. The handler then reloads the main table, fetches the history again and refills
 * the grid. The grid's row order must match m_Daten, because WertUebernehmen maps the selected row
 * index straight back into that list.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using SYVELIO;
using syneVo;

namespace QuataNia
{
    public partial class Historisierung
    {
        /// <summary>
        /// Builds and shows the history window non-modally and wires the accept button; every path
        /// through the shown code returns true. The form is shown at 5x5 first, and its real
        /// minimum and client size are set only after all controls have been placed.
        /// </summary>
        private bool FormHistorieZeigenAufbauen()
		{
			// The grid height is derived from this value: 500 - 3*20 - 30 - 2*5 = 400 pixels,
			// which leaves room below the grid for the button row and the margins.
			const int C_SCREEN_HEIGHT		= 500;	    // Bildschirmhöhe
			const int X_CLIENT				= 20;
			const int Y_CLIENT				= 20;
            const int C_ABSTAND             = 5;
            const int C_WERTWIDTH           = 400;
            const int C_AKTIONWIDTH         = 100;
            const int C_DATETIMEWIDTH       = 100;
            const int C_TYPWIDTH            = 150;
            const int C_BENUTZERWIDTH       = 100;
            const int C_IDWIDTH             = 220;
            const int C_KNOEPFESIZE         = 30;
            const int C_LOGOSIZE            = 30;
			// Accumulates the seven column widths: 400+100+150+100+100+100+220 = 1170. The grid
			// width is then computed from this sum.
			int iWidth						= 0;	    // initialisieren der Fensterbreite

            // erzeugen des Fensters
			m_frmHistorisierung				= new Form();
            // Saves the window position when it closes, using the same m_DBParaKunde that
            // FormPositionLesen receives at the end of this method.
            m_frmHistorisierung.FormClosing += (object sender, FormClosingEventArgs e) =>
            {
                syneVo.DiensteAllgemein.FormPositionSchreiben(m_frmHistorisierung, m_FormHaupt.m_DBParaKunde);
            };
            // Stays Cancel unless the click handler sets Abort after a failed write-back, or sets
            // Cancel again after a failed reload.
            m_frmHistorisierung.DialogResult = DialogResult.Cancel;
            m_frmHistorisierung.Name        = "FormHistorieZeigen";
			m_frmHistorisierung.ShowIcon	= false;
            m_frmHistorisierung.MinimizeBox = false;
            m_frmHistorisierung.MaximizeBox = false;
			m_frmHistorisierung.StartPosition = FormStartPosition.CenterScreen;
            m_frmHistorisierung.FormBorderStyle = FormBorderStyle.Sizable;
            m_frmHistorisierung.SizeGripStyle = SizeGripStyle.Show;
            // In hierarchy mode the title uses the displayed alias m_AngezeigterFeldAlias;
            // otherwise it uses the plain field alias.
            if (m_fgHierarchie)
				m_frmHistorisierung.Text			= String.Format("Historie von {0}", m_AngezeigterFeldAlias);
			else
                m_frmHistorisierung.Text = String.Format("Historie von {0}", m_FeldAlias);
			m_frmHistorisierung.MinimumSize		= new Size(5, 5);
			m_frmHistorisierung.ClientSize		= new Size(5, 5);
			m_frmHistorisierung.Show();

			// erzeugen des DataGridViews
			m_dgHist					    = new DataGridView();
			m_dgHist.AllowUserToAddRows			= false;
			m_dgHist.AllowUserToDeleteRows		= false;
			// Row headers stay visible because, under the grid's default RowHeaderSelect mode,
			// clicking a row header is how a whole row gets into SelectedRows. The accept button
			// needs exactly one row there.
			m_dgHist.RowHeadersVisible			= true;
			m_dgHist.AllowUserToResizeColumns	= true;
            // Column order must match the order of the object arrays added as rows below.
            // WertUebernehmen reads Cells[0], so this value column must stay first.
            DataGridViewTextBoxColumn column1       = new DataGridViewTextBoxColumn();
            column1.Name                            = "WERT";
            column1.ReadOnly                        = true;
            column1.ValueType                       = System.Type.GetType("System.String"); ;
            column1.HeaderText                      = "Werte";
            column1.ToolTipText                     = "";
            // Sorting is disabled on every column, and users cannot add rows. Together these keep
            // grid row i equal to m_Daten[i], which WertUebernehmen relies on.
            column1.SortMode                        = DataGridViewColumnSortMode.NotSortable;
            column1.Width                           = C_WERTWIDTH;
            m_dgHist.Columns.Add(column1);
            iWidth                                 += C_WERTWIDTH;

            DataGridViewTextBoxColumn column2 = new DataGridViewTextBoxColumn();
            column2.ReadOnly = true;
            column2.ValueType = System.Type.GetType("System.String"); ;
            column2.HeaderText = "Aktion";
            column2.ToolTipText = "";
            column2.SortMode = DataGridViewColumnSortMode.NotSortable;
            column2.Width = C_AKTIONWIDTH;
            m_dgHist.Columns.Add(column2);
            iWidth += C_AKTIONWIDTH;

            DataGridViewTextBoxColumn column3               = new DataGridViewTextBoxColumn();
            column3.ReadOnly                                = true;
            column3.ValueType                               = System.Type.GetType("System.String"); ;
            column3.HeaderText                              = "Art";
            column3.ToolTipText                             = "";
            column3.SortMode                                = DataGridViewColumnSortMode.NotSortable;
            column3.Width                                   = C_TYPWIDTH;
            m_dgHist.Columns.Add(column3);
            iWidth                                         += C_TYPWIDTH;

            DataGridViewTextBoxColumn column4               = new DataGridViewTextBoxColumn();
            column4.ReadOnly                                = true;
            column4.ValueType                               = System.Type.GetType("System.String"); ;
            column4.HeaderText                              = "Datum";
            column4.ToolTipText                             = "";
            column4.SortMode                                = DataGridViewColumnSortMode.NotSortable;
            column4.Width                                   = C_DATETIMEWIDTH;
            m_dgHist.Columns.Add(column4);
            iWidth                                         += C_DATETIMEWIDTH;

            DataGridViewTextBoxColumn column5               = new DataGridViewTextBoxColumn();
            column5.ReadOnly                                = true;
            column5.ValueType                               = System.Type.GetType("System.String"); ;
            column5.HeaderText                              = "Uhrzeit";
            column5.ToolTipText                             = "";
            column5.SortMode                                = DataGridViewColumnSortMode.NotSortable;
            column5.Width                                   = C_DATETIMEWIDTH;
            m_dgHist.Columns.Add(column5);
            iWidth                                         += C_DATETIMEWIDTH;

            DataGridViewTextBoxColumn column6               = new DataGridViewTextBoxColumn();
            column6.ReadOnly                                = true;
            column6.ValueType                               = System.Type.GetType("System.String"); ;
            column6.HeaderText                              = "Benutzer";
            column6.ToolTipText                             = "";
            column6.SortMode                                = DataGridViewColumnSortMode.NotSortable;
            column6.Width                                   = C_BENUTZERWIDTH;
            m_dgHist.Columns.Add(column6);
            iWidth                                         += C_BENUTZERWIDTH;

            DataGridViewTextBoxColumn column7               = new DataGridViewTextBoxColumn();
            // Only the value column and this record-id column get names; the others are addressed
            // by position.
            column7.Name                                    = "ID";
            column7.ReadOnly                                = true;
            column7.ValueType                               = System.Type.GetType("System.String"); ;
            column7.HeaderText                              = "Id";
            column7.ToolTipText                             = "";
            column7.SortMode                                = DataGridViewColumnSortMode.NotSortable;
            column7.Width                                   = C_IDWIDTH;
            m_dgHist.Columns.Add(column7);
            iWidth                                         += C_IDWIDTH;

            // Adds one row per history entry, in list order, with the cells in the same order as
            // the columns.
            foreach (FormHaupt.DatensatzHist item in m_Daten)
            {
                m_dgHist.Rows.Add(new object[] { 
                    item.m_Wert,
                    item.m_Aktion,
                    item.m_Art,
                    item.m_Datum,
                    item.m_Uhrzeit,
                    item.m_Benutzer,
                    item.m_DatensatzId
                });
            }
            // Colours every row; the click handler repeats this after refilling, because newly
            // added rows do not carry the colour.
            foreach (DataGridViewRow row in m_dgHist.Rows)
            {
                row.DefaultCellStyle.BackColor = m_FarbeGelb;
            }

            m_dgHist.Location                       = new Point(X_CLIENT, Y_CLIENT);
            // Grid width is the column sum plus the row header width plus a 20-pixel margin, e.g.
            // 1170 + header + 20.
            m_dgHist.Width                          = iWidth + m_dgHist.RowHeadersWidth + X_CLIENT;
            // 500 - 60 - 30 - 10 = 400 pixels of grid height.
            m_dgHist.Height                         = C_SCREEN_HEIGHT - 3 * Y_CLIENT - C_KNOEPFESIZE - 2 * C_ABSTAND;
            m_frmHistorisierung.Controls.Add(m_dgHist);

            m_btnHistorieWertUebernehmen = new Button();
            m_btnHistorieWertUebernehmen.Size = new Size(C_KNOEPFESIZE, C_KNOEPFESIZE);
            m_btnHistorieWertUebernehmen.BackgroundImage = syneVo.Properties.Resources.DatensatzOK16x16;
            m_btnHistorieWertUebernehmen.BackgroundImageLayout = ImageLayout.Stretch;
            // The button sits 5 pixels below the grid at its left edge, e.g. y = 20 + 400 + 5 =
            // 425.
            m_btnHistorieWertUebernehmen.Location = new System.Drawing.Point(m_dgHist.Location.X, m_dgHist.Location.Y + m_dgHist.Height + C_ABSTAND);
            m_btnHistorieWertUebernehmen.Click += (object sender, EventArgs e) =>
            {
                // WertUebernehmen reads SelectedRows[0], so zero or several selected rows are
                // rejected here before it runs.
                if (m_dgHist.SelectedRows.Count != 1)
                {
                    MeldungsFenster.Zeigen(String.Format("Bitte wählen Sie genau einen Datensatz!"));
                    return;
                }
                // WertUebernehmen has already shown its own error message. On failure the window
                // closes with Abort instead of refreshing.
                if (!WertUebernehmen())
                {
                    m_frmHistorisierung.DialogResult = DialogResult.Abort;
                    m_frmHistorisierung.Close();
                    return;
                }
                // After a successful write, the main table is reloaded so it shows the new value.
                // The history is then fetched again so that the grid shows the entry the write
                // just recorded.
                m_FormHaupt.cmTabelleNeuLaden(null, null);
                if (!HoleDatenHistorie())
                {
                    MeldungsFenster.Zeigen(String.Format("Historisierungsdaten holen fehlgeschlagen!"));
                    m_frmHistorisierung.DialogResult = DialogResult.Cancel;
                    m_frmHistorisierung.Close();
                    return;
                }
                // Clears the old rows so the refill does not append duplicates; the refill uses
                // the same cell order as the initial fill.
                m_dgHist.Rows.Clear();
                foreach (FormHaupt.DatensatzHist item in m_Daten)
                {
                    m_dgHist.Rows.Add(new object[] {
                    item.m_Wert,
                    item.m_Aktion,
                    item.m_Art,
                    item.m_Datum,
                    item.m_Uhrzeit,
                    item.m_Benutzer,
                    item.m_DatensatzId
                });
                }
                foreach (DataGridViewRow row in m_dgHist.Rows)
                {
                    row.DefaultCellStyle.BackColor = m_FarbeGelb;
                }
            };
            // The write-back button only works while the main form is in write mode; in any other
            // mode the grid is view-only.
            if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
                m_btnHistorieWertUebernehmen.Enabled = false;
            m_frmHistorisierung.Controls.Add(m_btnHistorieWertUebernehmen);
            ToolTip tipOK = new ToolTip();
            tipOK.SetToolTip(m_btnHistorieWertUebernehmen, "Wert übernehmen");


            // Erzeugen des Bilder
            m_Logo = new PictureBox();
            m_Logo.Image = syneVo.Properties.Resources.Pelleto_Sys3;
            m_Logo.Name = "pictureBox";
            m_Logo.Size = new Size(C_LOGOSIZE, C_LOGOSIZE);
            // The logo's right edge aligns with the grid's right edge, on the same line as the
            // button: x = 20 + gridWidth - 30.
            m_Logo.Location = new Point(m_dgHist.Location.X + m_dgHist.Width - C_LOGOSIZE, m_dgHist.Location.Y + m_dgHist.Height + C_ABSTAND);
            m_Logo.SizeMode = PictureBoxSizeMode.CenterImage;
            m_Logo.TabStop = false;
            // This later assignment overrides CenterImage, so the logo is stretched to 30x30.
            m_Logo.SizeMode = PictureBoxSizeMode.StretchImage;
            m_frmHistorisierung.Controls.Add(m_Logo);

            // Passe Breite des Fensters anhand des Inhalts an.
            iWidth = m_dgHist.Location.X + m_dgHist.Width + X_CLIENT;
			int iHeight = m_Logo.Location.Y + m_Logo.Height + Y_CLIENT;
            m_frmHistorisierung.MinimumSize = new Size(200, 200);
            m_frmHistorisierung.ClientSize = new Size(iWidth, iHeight);
            // Once the size is fixed, the grid grows with the window, the button stays bottom-left
            // and the logo stays bottom-right.
            m_dgHist.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_btnHistorieWertUebernehmen.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            m_Logo.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            // Runs after the computed size has been applied, so whatever this call sets comes
            // last.
            syneVo.DiensteAllgemein.FormPositionLesen(m_frmHistorisierung, m_FormHaupt.m_DBParaKunde);

            return true;
        }

        /// <summary>
        /// Writes the selected history value back to the record and logs that write in the history
        /// database. Each failure shows a message and returns false. There are three paths:
        /// per-level hierarchy values, a single reference-field key, or a plain field value. True
        /// is also returned when no grid row matches the selection, since nothing is written then.
        /// </summary>
        private bool WertUebernehmen()
        {
            if (m_fgHierarchie)
            {
                if (!m_fgReferenz)
                {
                    // Finds the index i of the selected row by comparing references. The index is
                    // needed because m_Daten[i] is read in parallel with the grid rows.
                    for (int i = 0; i < m_dgHist.Rows.Count; i++)
                    {
                        if (m_dgHist.Rows[i] == m_dgHist.SelectedRows[0])
                        {
                            // speichere alle Hierarchiewerte
                            // schreibe Update SQL und Historisierung in eine Transaktion!!
                            m_FormHaupt.m_DB.TransaktionBeginnen();
                            m_DBHist.TransaktionBeginnen();
                            // Stops at the shorter of the two lists; e.g. with 3 hierarchy levels
                            // and 2 stored entries, only levels 0 and 1 are written.
                            for (int j = 0; j < m_Hierarchien.Count && j < m_Daten[i].m_HierarchieEintraege.Count; j++)
                            {
                                string      Feldname         = m_Hierarchien[j].m_FeldName;
                                string      Wert             = m_Daten[i].m_HierarchieEintraege[j].m_FeldWert;
                                FeldInfo    FI               = (FeldInfo)m_FormHaupt.m_MapFeldInfo[Feldname];

                                // The selected level's value is paired with that level's field;
                                // both statements use the same converted value and record id.
                                string Update = GibUpdateSQL(FI, Wert, m_DatensatzId);
                                // The history statement records the data source, table, id, field
                                // name, alias, new value, type and record id. It also stores a
                                // "Bezeichner: BezeichnerWert" label and the fixed action and
                                // origin texts.
                                string History = m_FormHaupt.GibHistorisierungsSQL(m_FormHaupt.m_TabellenInfo.DatenQuelle, m_FormHaupt.m_TabellenInfo.Tabelle, m_FormHaupt.m_TabellenInfo.Id, FI.FeldName, FI.FeldAlias, Wert, FI.FeldTyp, m_DatensatzId, m_FormHaupt.m_TabellenInfo.Bezeichner + ": " + m_FormHaupt.m_TabellenInfo.BezeichnerWert, "Aktualisierung", "manuell (per Sonderfunktion)");
                                if (String.IsNullOrWhiteSpace(Update))
                                {
                                    m_FormHaupt.m_DB.TransaktionAbbrechen();
                                    m_DBHist.TransaktionAbbrechen();
                                    MeldungsFenster.Zeigen(String.Format("Fehler beim Erstellen des Update SQLs!"));
                                    return false;
                                } 

                                // The record id is published on the main form while the history
                                // write and any follow-up special functions run; it is reset to ""
                                // after each level.
                                m_FormHaupt.m_SchluesselFeldWertHist = m_DatensatzId;
                                if (String.IsNullOrWhiteSpace(History))
                                {
                                    m_FormHaupt.m_DB.TransaktionAbbrechen();
                                    m_DBHist.TransaktionAbbrechen();
                                    MeldungsFenster.Zeigen(String.Format("Fehler beim Erstellen des Historisierungs SQLs!"));
                                    return false;
                                }

                                // The main-table update runs before the history insert. If the
                                // history insert fails, both connections roll back, so the update
                                // does not stay on its own.
                                if (!m_FormHaupt.m_DB.SQLAktion(Update))
                                {
                                    m_FormHaupt.m_DB.TransaktionAbbrechen();
                                    m_DBHist.TransaktionAbbrechen();
                                    MeldungsFenster.Zeigen(String.Format("Fehler beim Ausführen des Update SQLs!"));
                                    return false;
                                }
                                if (!m_DBHist.SQLAktion(History))
                                {
                                    m_FormHaupt.m_SchluesselFeldWertHist = "";
                                    m_FormHaupt.m_DB.TransaktionAbbrechen();
                                    m_DBHist.TransaktionAbbrechen();
                                    MeldungsFenster.Zeigen(String.Format("Fehler beim Ausführen des Historisierungs SQLs!"));
                                    return false;
                                }
                                // Follow-up special functions run once per level, while both
                                // transactions are still open.
                                if (!String.IsNullOrWhiteSpace(m_FormHaupt.m_TabellenInfo.SonderfunktionenNachHistorisierung))
                                   m_FormHaupt.SonderfunktionenAusfuehren(m_FormHaupt.m_TabellenInfo.SonderfunktionenNachHistorisierung);
                                m_FormHaupt.m_SchluesselFeldWertHist = "";
                            }
                            // Commits only after every level has succeeded: the main connection
                            // first, then the history connection.
                            m_FormHaupt.m_DB.TransaktionBeenden();
                            m_DBHist.TransaktionBeenden();

                            break;
                        }
                    }
                }
                else
                {
                    // ist reines Dateifeld; ein Historisieer gibt es so natürlich nicht. Suche aber das Referenzfelddatum raus und ersetze
                    // den üblichen Hierarchie Datatable Eintrag für den letzten Wert im Hierarchie Array
                    for (int i = 0; i < m_dgHist.Rows.Count; i++)
                    {
                        // In reference mode, row i maps to the hierarchy values in reverse. For
                        // example, with 5 values, row 0 takes element 4 and row 4 takes element 0.
                        // The key of that entry is what gets written.
                        if (m_dgHist.Rows[i] == m_dgHist.SelectedRows[0])
                        {
                            // The target is the reference field of the first hierarchy, not a
                            // field named in the history entries.
                            string Feldname     = m_Hierarchien[0].m_ReferenzFeld;
                            string Wert         = m_Hierarchien[0].m_HierarchieWerte[m_Hierarchien[0].m_HierarchieWerte.Count - 1 - i].m_Schluessel;

                            FeldInfo FI = (FeldInfo)m_FormHaupt.m_MapFeldInfo[Feldname];
                            string Update       = GibUpdateSQL(FI, Wert, m_DatensatzId);
                            string History      = m_FormHaupt.GibHistorisierungsSQL(m_FormHaupt.m_TabellenInfo.DatenQuelle, m_FormHaupt.m_TabellenInfo.Tabelle, m_FormHaupt.m_TabellenInfo.Id, FI.FeldName, FI.FeldAlias, Wert, FI.FeldTyp, m_DatensatzId, m_FormHaupt.m_TabellenInfo.Bezeichner + ": " + m_FormHaupt.m_TabellenInfo.BezeichnerWert, "Aktualisierung", "manuell (per Sonderfunktion)");
                            // Here both statements are built before any transaction begins, so
                            // build failures return without a rollback.
                            if (String.IsNullOrWhiteSpace(Update))
                            {
                                MeldungsFenster.Zeigen(String.Format("Fehler beim Erstellen des Update SQLs!"));
                                return false;
                            }
                            m_FormHaupt.m_SchluesselFeldWertHist = m_DatensatzId;
                            if (String.IsNullOrWhiteSpace(History))
                            {
                                MeldungsFenster.Zeigen(String.Format("Fehler beim Erstellen des Historisierungs SQLs!"));
                                return false;
                            }

                            // schreibe Update SQL und Historisierung in eine Transaktion!!
                            m_FormHaupt.m_DB.TransaktionBeginnen();
                            m_DBHist.TransaktionBeginnen();
                            // Same update-then-history order and paired rollback as in the
                            // hierarchy path.
                            if (!m_FormHaupt.m_DB.SQLAktion(Update))
                            {
                                m_FormHaupt.m_DB.TransaktionAbbrechen();
                                m_DBHist.TransaktionAbbrechen();
                                MeldungsFenster.Zeigen(String.Format("Fehler beim Ausführen des Update SQLs!"));
                                return false;
                            }
                            if (!m_DBHist.SQLAktion(History))
                            {
                                m_FormHaupt.m_SchluesselFeldWertHist = "";
                                m_FormHaupt.m_DB.TransaktionAbbrechen();
                                m_DBHist.TransaktionAbbrechen();
                                MeldungsFenster.Zeigen(String.Format("Fehler beim Ausführen des Historisierungs SQLs!"));
                                return false;
                            }
                            // prüfe, ob ggf. eine Sonderfunktion für das Ereignis "nach der Historisierung"  ausgeführt werden soll.
                            if (!String.IsNullOrWhiteSpace(m_FormHaupt.m_TabellenInfo.SonderfunktionenNachHistorisierung))
                               m_FormHaupt.SonderfunktionenAusfuehren(m_FormHaupt.m_TabellenInfo.SonderfunktionenNachHistorisierung);
                            // Cleared only after the special functions have run, then both
                            // transactions commit.
                            m_FormHaupt.m_SchluesselFeldWertHist = "";
                            m_FormHaupt.m_DB.TransaktionBeenden();
                            m_DBHist.TransaktionBeenden();

                            break;
                        }
                    }

                }
            }
            else
            {
                // Takes the displayed text of the first column, which is the value column, from
                // the single selected row, with surrounding spaces trimmed.
                string S                    = m_dgHist.SelectedRows[0].Cells[0].Value.ToString().Trim();
                // suche passenden Wert für angezeigten Wert
                foreach (FormHaupt.DatensatzHist item in m_Daten)
                {
                    if (item.m_Wert == S)
                    {
                        S                   = item.m_Schluessel;
                    }
                }

                // Aktualisierung und Historisierung in eine Transaktion
                string Update               = GibUpdateSQL(m_FI, S, m_DatensatzId);
                string History              = m_FormHaupt.GibHistorisierungsSQL(m_FormHaupt.m_TabellenInfo.DatenQuelle, m_FormHaupt.m_TabellenInfo.Tabelle, m_FormHaupt.m_TabellenInfo.Id, m_FI.FeldName, m_FI.FeldAlias, S, m_FI.FeldTyp, m_DatensatzId, m_FormHaupt.m_TabellenInfo.Bezeichner + ": " + m_FormHaupt.m_TabellenInfo.BezeichnerWert, "Aktualisierung", "manuell (per Sonderfunktion)");
                if (String.IsNullOrWhiteSpace(Update))
                {
                    MeldungsFenster.Zeigen(String.Format("Fehler beim Erstellen des Update SQLs!"));
                    return false;
                }
                // Set before the history SQL is checked, and cleared after the special functions
                // or when the history write fails.
                m_FormHaupt.m_SchluesselFeldWertHist = m_DatensatzId;
                if (String.IsNullOrWhiteSpace(History))
                {
                    MeldungsFenster.Zeigen(String.Format("Fehler beim Erstellen des Historisierungs SQLs!"));
                    return false;
                }

                // schreibe Update SQL und Historisierung in eine Transaktion!!
                m_FormHaupt.m_DB.TransaktionBeginnen();
                m_DBHist.TransaktionBeginnen();
                // The update runs on the main connection, then the history on m_DBHist; if either
                // fails, both roll back.
                if (!m_FormHaupt.m_DB.SQLAktion(Update))
                {
                    m_FormHaupt.m_DB.TransaktionAbbrechen();
                    m_DBHist.TransaktionAbbrechen();
                    MeldungsFenster.Zeigen(String.Format("Fehler beim Ausführen des Update SQLs!"));
                    return false;
                }
                if (!m_DBHist.SQLAktion(History))
                {
                    m_FormHaupt.m_SchluesselFeldWertHist = "";
                    m_FormHaupt.m_DB.TransaktionAbbrechen();
                    m_DBHist.TransaktionAbbrechen();
                    MeldungsFenster.Zeigen(String.Format("Fehler beim Ausführen des Historisierungs SQLs!"));
                    return false;
                }
                if (!String.IsNullOrWhiteSpace(m_FormHaupt.m_TabellenInfo.SonderfunktionenNachHistorisierung))
                   m_FormHaupt.SonderfunktionenAusfuehren(m_FormHaupt.m_TabellenInfo.SonderfunktionenNachHistorisierung);
                m_FormHaupt.m_SchluesselFeldWertHist = "";
                m_FormHaupt.m_DB.TransaktionBeenden();
                m_DBHist.TransaktionBeenden();
            }

            return true;
        }

        /// <summary>
        /// erzeugt ein Update SQL
        /// </summary>
        private string GibUpdateSQL(FeldInfo FI, string Wert, string DatensatzId)
        {
            // Looks up the key field's metadata so that the record id can be formatted according
            // to the key's own type, not the edited field's type.
            FeldInfo FISchluessel = (FeldInfo)m_FormHaupt.m_MapFeldInfo[m_FormHaupt.m_TabellenInfo.SchluesselFeld];
            // GibSQLFeldwert rewrites Wert in place for the current DBMS and field type. A false
            // result yields null, which callers treat as a failure to build the statement.
            if (!m_FormHaupt.GibSQLFeldwert(ref Wert, m_FormHaupt.m_DBMS, FI.FeldTyp))
            {
                return null;
            }
            // The id is converted through a local copy in the same way, using the key field's
            // type.
            string Id = DatensatzId;
            if (!m_FormHaupt.GibSQLFeldwert(ref Id, m_FormHaupt.m_DBMS, FISchluessel.FeldTyp))
            {
                return null;
            }
            // Fills the template with backtick-quoted column names and an unquoted table name. For
            // example, table Kunde, field Name and key Id give UPDATE Kunde SET `Name` = <value>
            // WHERE `Id` = <id>.
            string SQL = string.Format("UPDATE {0} SET `{1}` = {2} WHERE `{3}` = {4}", m_FormHaupt.m_TabellenInfo.Tabelle, FI.FeldName, Wert, m_FormHaupt.m_TabellenInfo.SchluesselFeld, Id);
            // je nach DBMS muss der UPDATE String noch mal angepasst werden.
            switch (m_FormHaupt.m_DBMS)
            {
                // For Oracle, Postgres and SQLite every backtick in the finished string becomes a
                // double quote; any other DBMS keeps the backticks.
                case DBMS.Oracle:
                    SQL = SQL.Replace("`", "\"");
                    break;
                case DBMS.Postgres:
                case DBMS.SQLite:
                    SQL = SQL.Replace("`", "\"");
                    break;
            }
            return SQL;
        }
    }
}
