/*
 * Builds and runs a history window for one field of the record `m_DatensatzId`, and writes a
 * chosen historic value back into the main table. `FormHistorieZeigenAufbauen` fills a read-only
 * grid from `m_Daten` and wires a button whose handler calls `WertUebernehmen`. After a successful
 * write the handler reloads the main table, refetches the history through `HoleDatenHistorie` and
 * refills the grid. `WertUebernehmen` has three paths (hierarchy without reference, hierarchy with
 * reference, plain field), and each pairs an UPDATE from `GibUpdateSQL` with a history insert
 * inside transactions on `m_FormHaupt.m_DB` and `m_DBHist`.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using syneVo;
using syneVo.Properties;
using SYVELIO;

namespace QuataNia
{
  public partial class Historisierung_Sicherung
  {
    /// <summary>
    /// Creates and shows the non-modal history form with its grid, button and logo, then derives
    /// the window size from the grid size; always returns true.
    /// </summary>
    private bool FormHistorieZeigenAufbauen()
    {
      //Formular
      int Y_FrmHist = 500;
      int X_FrmHist = 1620;
      //Tabelle
      int X_TabPos = 20;
      int Y_TabPos = 20;
      int Y_Zwischenraum = 5;
      //Spaltenbreiten
      int X_Wert = 400;
      int X_Aktion = 100;
      int X_Art = 150;
      int X_Datum = 100;
      int X_Uhrzeit = 100;
      int X_Benutzer = 100;
      int X_Schluessel = 220;

      int B_Button = 30;

      // Running sum of the column widths, used below for the grid width; with the values above it
      // ends at 400+100+150+100+100+100+220 = 1170.
      int X_Tabelle = 0;

      //Formular erstellen
      m_frmHistorisierung = new System.Windows.Forms.Form();
      // Saves the window position when the form closes, for `FormPositionLesen` to restore at the
      // end of this method.
      m_frmHistorisierung.FormClosing += new FormClosingEventHandler((sender, e) => { syneVo.DiensteAllgemein.FormPositionSchreiben(m_frmHistorisierung, m_FormHaupt.m_DBParaKunde); });
      // Cancel is the result unless the button handler later sets Abort because writing a value
      // failed.
      m_frmHistorisierung.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      m_frmHistorisierung.Name = "FormHistorieZeigen";
      m_frmHistorisierung.ShowIcon = false;
      m_frmHistorisierung.MinimizeBox = false;
      m_frmHistorisierung.MaximizeBox = false;
      m_frmHistorisierung.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      m_frmHistorisierung.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
      m_frmHistorisierung.SizeGripStyle = SizeGripStyle.Show;

      // For hierarchy fields the title uses the alias being displayed instead of the field's own
      // alias.
      if (m_fgHierarchie)
      {
        m_frmHistorisierung.Text = string.Format("Historie von {0}", m_AngezeigterFeldAlias);
      }
      else
      {
        m_frmHistorisierung.Text = string.Format("Historie von {0}", m_FeldAlias);
      }
      // Shown at a tiny size before any controls exist; the real client size is set once the
      // controls are placed.
      m_frmHistorisierung.MinimumSize = new System.Drawing.Size(5, 5);
      m_frmHistorisierung.ClientSize = new System.Drawing.Size(5, 5);
      m_frmHistorisierung.Show();

      //Anzeige
      m_dgHist = new DataGridView();
      m_dgHist.AllowUserToAddRows = false;
      m_dgHist.AllowUserToDeleteRows = false;
      m_dgHist.RowHeadersVisible = true;
      m_dgHist.AllowUserToResizeColumns = true;
      //---
      DataGridViewTextBoxColumn c0C1 = new DataGridViewTextBoxColumn();
      // Only this column and the Id column get names.
      c0C1.Name = "WERT";
      c0C1.ReadOnly = true;
      c0C1.ValueType = Type.GetType("System.String");
      c0C1.HeaderText = "Werte";
      c0C1.ToolTipText = "";
      c0C1.SortMode = DataGridViewColumnSortMode.NotSortable;
      c0C1.Width = X_Wert;
      m_dgHist.Columns.Add(c0C1);
      X_Tabelle += X_Wert;
      //---
      DataGridViewTextBoxColumn c0C4 = new DataGridViewTextBoxColumn();
      c0C4.ReadOnly = true;
      c0C4.ValueType = Type.GetType("System.String");
      c0C4.HeaderText = "Aktion";
      c0C4.ToolTipText = "";
      c0C4.SortMode = DataGridViewColumnSortMode.NotSortable;
      c0C4.Width = X_Aktion;
      m_dgHist.Columns.Add(c0C4);
      X_Tabelle += X_Aktion;
      //---
      DataGridViewTextBoxColumn c0C6 = new DataGridViewTextBoxColumn();
      c0C6.ReadOnly = true;
      c0C6.ValueType = Type.GetType("System.String");
      c0C6.HeaderText = "Art";
      c0C6.ToolTipText = "";
      c0C6.SortMode = DataGridViewColumnSortMode.NotSortable;
      c0C6.Width = X_Art;
      m_dgHist.Columns.Add(c0C6);
      X_Tabelle += X_Art;
      //---
      DataGridViewTextBoxColumn c0C7 = new DataGridViewTextBoxColumn();
      c0C7.ReadOnly = true;
      c0C7.ValueType = Type.GetType("System.String");
      c0C7.HeaderText = "Datum";
      c0C7.ToolTipText = "";
      c0C7.SortMode = DataGridViewColumnSortMode.NotSortable;
      c0C7.Width = X_Datum;
      m_dgHist.Columns.Add(c0C7);
      X_Tabelle += X_Datum;
      //---
      DataGridViewTextBoxColumn c0C5 = new DataGridViewTextBoxColumn();
      c0C5.ReadOnly = true;
      c0C5.ValueType = Type.GetType("System.String");
      c0C5.HeaderText = "Uhrzeit";
      c0C5.ToolTipText = "";
      c0C5.SortMode = DataGridViewColumnSortMode.NotSortable;
      c0C5.Width = X_Uhrzeit;
      m_dgHist.Columns.Add(c0C5);
      X_Tabelle += X_Uhrzeit;
      //---
      DataGridViewTextBoxColumn c0C9 = new DataGridViewTextBoxColumn();
      c0C9.ReadOnly = true;
      c0C9.ValueType = Type.GetType("System.String");
      c0C9.HeaderText = "Benutzer";
      c0C9.ToolTipText = "";
      c0C9.SortMode = DataGridViewColumnSortMode.NotSortable;
      c0C9.Width = X_Benutzer;
      m_dgHist.Columns.Add(c0C9);
      X_Tabelle += X_Benutzer;
      //---
      DataGridViewTextBoxColumn c0C3 = new DataGridViewTextBoxColumn();
      c0C3.Name = "ID";
      c0C3.ReadOnly = true;
      c0C3.ValueType = Type.GetType("System.String");
      c0C3.HeaderText = "Id";
      c0C3.ToolTipText = "";
      c0C3.SortMode = DataGridViewColumnSortMode.NotSortable;
      c0C3.Width = X_Schluessel;
      m_dgHist.Columns.Add(c0C3);
      X_Tabelle += X_Schluessel;
      //---
      foreach (FormHaupt.DatensatzHist d in m_Daten)
      {
        // Rows are added in `m_Daten` order, so grid row i corresponds to `m_Daten[i]`; the
        // hierarchy path in `WertUebernehmen` relies on this.
        m_dgHist.Rows.Add(new Object[] { d.m_Wert, d.m_Aktion, d.m_Art, d.m_Datum, d.m_Uhrzeit, d.m_Benutzer, d.m_DatensatzId });
      }
      foreach (DataGridViewRow c0R in m_dgHist.Rows)
      {
        // Every history row is drawn with the same background colour `m_FarbeGelb`.
        c0R.DefaultCellStyle.BackColor = m_FarbeGelb;
      }
      //---
      m_dgHist.Location = new System.Drawing.Point(X_TabPos, Y_TabPos);
      // Grid width is the column sum plus the row header width plus one margin, e.g. 1170 + header
      // + 20.
      m_dgHist.Width = X_Tabelle + m_dgHist.RowHeadersWidth + X_TabPos;
      // With a form height of 500 this gives 500 - 60 - 30 - 10 = 400, leaving room below for the
      // 30-pixel button row.
      m_dgHist.Height = Y_FrmHist - (3 * Y_TabPos) - B_Button - (2 * Y_Zwischenraum);
      m_frmHistorisierung.Controls.Add(m_dgHist);

      //Button zum Übernehmen  
      m_btnHistorieWertUebernehmen = new Button();
      m_btnHistorieWertUebernehmen.Size = new System.Drawing.Size(B_Button, B_Button);
      m_btnHistorieWertUebernehmen.BackgroundImage = Resources.DatensatzOK16x16; //"wähle ausgwähltem Wert in Historie"
      m_btnHistorieWertUebernehmen.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
      // Button sits at the grid's left edge, one gap below it: y = 20 + 400 + 5 = 425.
      m_btnHistorieWertUebernehmen.Location = new System.Drawing.Point(m_dgHist.Location.X, m_dgHist.Location.Y + m_dgHist.Height + Y_Zwischenraum);
      m_btnHistorieWertUebernehmen.Click += new EventHandler((sender, e) =>
      {
        // `WertUebernehmen` reads `SelectedRows[0]`, so exactly one selected row is a
        // precondition; zero or several only show a message.
        if (m_dgHist.SelectedRows.Count != 1)
        {
          SYVELIO.MeldungsFenster.Zeigen(string.Format("Bitte wählen Sie genau einen Datensatz!"));
          return;
        }
        // A failed write closes the window with Abort; the error message has already been shown
        // inside `WertUebernehmen`.
        if (!WertUebernehmen())
        {
          m_frmHistorisierung.DialogResult = System.Windows.Forms.DialogResult.Abort;
          m_frmHistorisierung.Close();
          return;
        }

        //Aktualisieren der aktuell angezeigten Daten 
        m_FormHaupt.cmTabelleNeuLaden(null, null);

        //Historisierung aktualisieren
        if (!HoleDatenHistorie())
        {
          // After a successful write the history has changed, so the grid is rebuilt from the
          // refetched `m_Daten`; if the fetch fails the window closes with Cancel.
          SYVELIO.MeldungsFenster.Zeigen(string.Format("Historisierungsdaten holen fehlgeschlagen!"));
          m_frmHistorisierung.DialogResult = System.Windows.Forms.DialogResult.Cancel;
          m_frmHistorisierung.Close();
          return;
        }

        // Clears and refills in the same column order and colour as the initial fill.
        m_dgHist.Rows.Clear();
        foreach (FormHaupt.DatensatzHist d in m_Daten)
        {
          m_dgHist.Rows.Add(new Object[] { d.m_Wert, d.m_Aktion, d.m_Art, d.m_Datum, d.m_Uhrzeit, d.m_Benutzer, d.m_DatensatzId });
        }
        foreach (DataGridViewRow item in m_dgHist.Rows)
        {
          item.DefaultCellStyle.BackColor = m_FarbeGelb;
        }
      });
      //kein Schreibzugriff = gesperrt
      if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
      {
        // Without write mode the button stays visible but cannot be clicked, so no value can be
        // written back.
        m_btnHistorieWertUebernehmen.Enabled = false;
      }
      m_frmHistorisierung.Controls.Add(m_btnHistorieWertUebernehmen);

      //Kommentar zu Button
      ToolTip t = new ToolTip();
      t.SetToolTip(m_btnHistorieWertUebernehmen, "Wert übernehmen");

      //Logo
      m_Logo = new PictureBox();
      m_Logo.Image = (System.Drawing.Image)Resources.Cosl_Sys3;
      m_Logo.Name = "pictureBox";
      m_Logo.Size = new Size(B_Button, B_Button);
      // Logo sits at the grid's right edge on the same row as the button.
      m_Logo.Location = new System.Drawing.Point(m_dgHist.Location.X + m_dgHist.Width - B_Button, m_dgHist.Location.Y + m_dgHist.Height + Y_Zwischenraum);
      m_Logo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
      m_Logo.TabStop = false;
      m_Logo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      m_frmHistorisierung.Controls.Add(m_Logo);
      // Final client width is the grid plus a margin on each side: 20 + grid width + 20.
      X_FrmHist = m_dgHist.Location.X + m_dgHist.Width + X_TabPos;
      // Final client height is the bottom of the logo plus a margin: 425 + 30 + 20 = 475.
      Y_FrmHist = m_Logo.Location.Y + m_Logo.Height + Y_TabPos;
      //Mindestgröße
      m_frmHistorisierung.MinimumSize = new System.Drawing.Size(200, 200);
      //Fenster Hintergrund
      m_frmHistorisierung.ClientSize = new System.Drawing.Size(X_FrmHist, Y_FrmHist);

      //Vergrößern des Fensters
      m_dgHist.Anchor = (System.Windows.Forms.AnchorStyles.Top
                    | System.Windows.Forms.AnchorStyles.Bottom
                    | System.Windows.Forms.AnchorStyles.Left
                    | System.Windows.Forms.AnchorStyles.Right);
      // Anchors are set after the final client size, so later resizing stretches the grid with the
      // form while the button stays bottom-left and the logo bottom-right.
      m_btnHistorieWertUebernehmen.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
      m_Logo.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));

      //gespeicherte Formularposition lesen
      syneVo.DiensteAllgemein.FormPositionLesen(m_frmHistorisierung, m_FormHaupt.m_DBParaKunde);
      // Restoring the saved position comes last, after layout and anchors, so a restored size
      // moves the anchored controls with the form.
      return true;
    }

    /// <summary>
    /// Writes the value of the selected history row into the current record and logs the change in
    /// the history database; returns false after showing a message if any step fails.
    /// </summary>
    private bool WertUebernehmen()
    {
      // Hierarchy fields store several linked fields, so they take their own paths; otherwise only
      // `m_FI` is updated.
      if (m_fgHierarchie)
      {
        // Without a reference field, each hierarchy level's field is written with the value stored
        // for that level in the chosen history entry.
        if (!m_fgReferenz) // Fall kontur_flaeche
        {
          // Finds the index of the selected row by comparing row objects; if no row matches,
          // nothing is written and the method still returns true.
          for (int i = 0; i < m_dgHist.Rows.Count; i++)
          {
            if ((m_dgHist.Rows[i]) == m_dgHist.SelectedRows[0])
            {
              // Each hierarchy level gets its own update and history entry inside one shared
              // transaction pair. A failure at level j returns false and rolls back all levels.
              m_FormHaupt.m_DB.TransaktionBeginnen();
              m_DBHist.TransaktionBeginnen();
              // Stops at whichever is shorter, the configured levels or the entries stored in this
              // history entry, e.g. 3 levels and 2 entries write only levels 0 and 1.
              for (int j = 0; j < m_Hierarchien.Count && j < m_Daten[i].m_HierarchieEintraege.Count; j++)
              {
                string fname = m_Hierarchien[j].m_FeldName;
                string value = m_Daten[i].m_HierarchieEintraege[j].m_FeldWert;
                // Field metadata for the level's field name, used for value formatting, the
                // history record and the update.
                syneVo.FeldInfo FIH = (syneVo.FeldInfo)m_FormHaupt.m_MapFeldInfo[fname];
                string sqlU = GibUpdateSQL(FIH, value, m_DatensatzId);
                string sqlH = m_FormHaupt.GibHistorisierungsSQL(m_FormHaupt.m_TabellenInfo.DatenQuelle,
                  m_FormHaupt.m_TabellenInfo.Tabelle, m_FormHaupt.m_TabellenInfo.Id,
                  FIH.FeldName, FIH.FeldAlias, value, FIH.FeldTyp, m_DatensatzId,
                  m_FormHaupt.m_TabellenInfo.Bezeichner + ": " + m_FormHaupt.m_TabellenInfo.BezeichnerWert,
                  "Aktualisierung", "manuell (per Sonderfunktion)");
                if (String.IsNullOrWhiteSpace(sqlU))
                {
                  m_FormHaupt.m_DB.TransaktionAbbrechen();
                  m_DBHist.TransaktionAbbrechen();
                  SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Erstellen des Update SQLs!"));
                  return false;
                }
                // Record id is published on the main form while the history SQL runs and is
                // cleared again at the end of each level.
                m_FormHaupt.m_SchluesselFeldWertHist = m_DatensatzId;
                if (String.IsNullOrWhiteSpace(sqlH))
                {
                  m_FormHaupt.m_DB.TransaktionAbbrechen();
                  m_DBHist.TransaktionAbbrechen();
                  SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Erstellen des Historisierungs SQLs!"));
                  return false;
                }

                if (!m_FormHaupt.m_DB.SQLAktion(sqlU))
                {
                  m_FormHaupt.m_DB.TransaktionAbbrechen();
                  m_DBHist.TransaktionAbbrechen();
                  SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Ausführen des Update SQLs!"));
                  return false;
                }
                if (!m_DBHist.SQLAktion(sqlH))
                {
                  m_FormHaupt.m_SchluesselFeldWertHist = "";
                  m_FormHaupt.m_DB.TransaktionAbbrechen();
                  m_DBHist.TransaktionAbbrechen();
                  SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Ausführen des Historisierungs SQLs!"));
                  return false;
                }

                //Nachdem das Historisieren des Attributs in einer Sonderfunktion fertig ist, wird dieser Schritt ausgeführt
                if (!String.IsNullOrWhiteSpace(m_FormHaupt.m_TabellenInfo.SonderfunktionenNachHistorisierung))
                {
                  //führt die Sonderfunktionen aus
                  m_FormHaupt.SonderfunktionenAusfuehren(m_FormHaupt.m_TabellenInfo.SonderfunktionenNachHistorisierung);
                }

                // Reset per level so the next level sets it afresh.
                m_FormHaupt.m_SchluesselFeldWertHist = "";
              }
              // Both transactions are committed only after every level has succeeded; then the row
              // search stops.
              m_FormHaupt.m_DB.TransaktionBeenden();
              m_DBHist.TransaktionBeenden();
              break;
            }
          }
        }
        else // Stratigrafie
        {
          // With a reference field only level 0's reference field is written, using the key of a
          // hierarchy value instead of a stored field value.
          for (int i = 0; i < m_dgHist.Rows.Count; i++)
          {
            if ((m_dgHist.Rows[i]) == m_dgHist.SelectedRows[0])
            {
              string refFld = m_Hierarchien[0].m_ReferenzFeld;
              // Grid rows are in reverse order to `m_HierarchieWerte`: with 5 values, row 0 takes
              // index 4 and row 4 takes index 0.
              string value = m_Hierarchien[0].m_HierarchieWerte[(m_Hierarchien[0].m_HierarchieWerte.Count - 1) - i].m_Schluessel;
              syneVo.FeldInfo FIH = (syneVo.FeldInfo)m_FormHaupt.m_MapFeldInfo[refFld];
              string sqlU = GibUpdateSQL(FIH, value, m_DatensatzId);
              string sqlH = m_FormHaupt.GibHistorisierungsSQL(m_FormHaupt.m_TabellenInfo.DatenQuelle,
                m_FormHaupt.m_TabellenInfo.Tabelle, m_FormHaupt.m_TabellenInfo.Id,
                FIH.FeldName, FIH.FeldAlias, value, FIH.FeldTyp, m_DatensatzId,
                m_FormHaupt.m_TabellenInfo.Bezeichner + ": " + m_FormHaupt.m_TabellenInfo.BezeichnerWert,
                "Aktualisierung", "manuell (per Sonderfunktion)");
              // SQL is built before the transactions start, so a build failure here needs no
              // rollback.
              if (String.IsNullOrWhiteSpace(sqlU))
              {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Erstellen des Update SQLs!"));
                return false;
              }
              m_FormHaupt.m_SchluesselFeldWertHist = m_DatensatzId;
              if (String.IsNullOrWhiteSpace(sqlH))
              {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Erstellen des Historisierungs SQLs!"));
                return false;
              }

              // Main and history transactions are opened together and are both rolled back or both
              // committed below.
              m_FormHaupt.m_DB.TransaktionBeginnen();
              m_DBHist.TransaktionBeginnen();
              if (!m_FormHaupt.m_DB.SQLAktion(sqlU))
              {
                m_FormHaupt.m_DB.TransaktionAbbrechen();
                m_DBHist.TransaktionAbbrechen();
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Ausführen des Update SQLs!"));
                return false;
              }
              if (!m_DBHist.SQLAktion(sqlH))
              {
                m_FormHaupt.m_SchluesselFeldWertHist = "";
                m_FormHaupt.m_DB.TransaktionAbbrechen();
                m_DBHist.TransaktionAbbrechen();
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Ausführen des Historisierungs SQLs!"));
                return false;
              }

              //Nachdem das Historisieren des Attributs in einer Sonderfunktion fertig ist, wird dieser Schritt ausgeführt
              if (!String.IsNullOrWhiteSpace(m_FormHaupt.m_TabellenInfo.SonderfunktionenNachHistorisierung))
              {
                //führt die Sonderfunktionen aus
                m_FormHaupt.SonderfunktionenAusfuehren(m_FormHaupt.m_TabellenInfo.SonderfunktionenNachHistorisierung);
              }

              m_FormHaupt.m_SchluesselFeldWertHist = "";
              m_FormHaupt.m_DB.TransaktionBeenden();
              m_DBHist.TransaktionBeenden();
              break;
            }
          }
        }
      }
      else // kein Hierarchiefeld
      {
        // Reads the displayed value from the first ("WERT") column, trimmed.
        string dshSchluessel = m_dgHist.SelectedRows[0].Cells[0].Value.ToString().Trim();
        foreach (FormHaupt.DatensatzHist dshL in m_Daten)
        {
          // Maps the displayed text to the stored key; there is no break, and once replaced the
          // current key is compared against later entries, so a later match can replace it again.
          if (dshL.m_Wert == dshSchluessel)
          {
            // If no entry matches, the displayed text itself is written as the new value.
            dshSchluessel = dshL.m_Schluessel;
          }
        }
        // The plain-field path writes `m_FI`, the field this window shows history for.
        string sqlU = GibUpdateSQL(m_FI, dshSchluessel, m_DatensatzId);
        string sqlH = m_FormHaupt.GibHistorisierungsSQL(m_FormHaupt.m_TabellenInfo.DatenQuelle,
          m_FormHaupt.m_TabellenInfo.Tabelle, m_FormHaupt.m_TabellenInfo.Id,
          m_FI.FeldName, m_FI.FeldAlias, dshSchluessel, m_FI.FeldTyp, m_DatensatzId,
          m_FormHaupt.m_TabellenInfo.Bezeichner + ": " + m_FormHaupt.m_TabellenInfo.BezeichnerWert,
          "Aktualisierung", "manuell (per Sonderfunktion)");
        if (String.IsNullOrWhiteSpace(sqlU))
        {
          SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Erstellen des Update SQLs!"));
          return false;
        }
        // As in the other paths, the record id is visible on the main form only from here until
        // the end of the write.
        m_FormHaupt.m_SchluesselFeldWertHist = m_DatensatzId;
        if (String.IsNullOrWhiteSpace(sqlH))
        {
          SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Erstellen des Historisierungs SQLs!"));
          return false;
        }
        // Transactions begin only after both SQL strings were built successfully.
        m_FormHaupt.m_DB.TransaktionBeginnen();
        m_DBHist.TransaktionBeginnen();
        if (!m_FormHaupt.m_DB.SQLAktion(sqlU))
        {
          m_FormHaupt.m_DB.TransaktionAbbrechen();
          m_DBHist.TransaktionAbbrechen();
          SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Ausführen des Update SQLs!"));
          return false;
        }
        if (!m_DBHist.SQLAktion(sqlH))
        {
          m_FormHaupt.m_SchluesselFeldWertHist = "";
          m_FormHaupt.m_DB.TransaktionAbbrechen();
          m_DBHist.TransaktionAbbrechen();
          SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Ausführen des Historisierungs SQLs!"));
          return false;
        }

        //Nachdem das Historisieren des Attributs in einer Sonderfunktion fertig ist, wird dieser Schritt ausgeführt
        if (!String.IsNullOrWhiteSpace(m_FormHaupt.m_TabellenInfo.SonderfunktionenNachHistorisierung))
        {
          //führt die Sonderfunktionen aus
          m_FormHaupt.SonderfunktionenAusfuehren(m_FormHaupt.m_TabellenInfo.SonderfunktionenNachHistorisierung);
        }

        // The after-history special functions above run inside the still-open transactions, before
        // the commit.
        m_FormHaupt.m_SchluesselFeldWertHist = "";
        m_FormHaupt.m_DB.TransaktionBeenden();
        m_DBHist.TransaktionBeenden();
      }
      // Reached after a successful write, or when a hierarchy path found no selected row.
      return true;
    }

    /// <summary>
    /// Builds the UPDATE that sets one field of the record whose key field equals `DatensatzId`;
    /// returns null if either value cannot be converted, which callers catch with
    /// `IsNullOrWhiteSpace`.
    /// </summary>
    private string GibUpdateSQL(FeldInfo FI, string Wert, string DatensatzId)
    {
      string schluesselfeld = m_FormHaupt.m_TabellenInfo.SchluesselFeld;
      FeldInfo FISF = (syneVo.FeldInfo)m_FormHaupt.m_MapFeldInfo[schluesselfeld];

      // `GibSQLFeldwert` rewrites the value in place into its SQL form for the DBMS and field
      // type; the record id is converted in a copy using the key field's type.
      if (!m_FormHaupt.GibSQLFeldwert(ref Wert, m_FormHaupt.m_DBMS, FI.FeldTyp))
      {
        return null;
      }
      string datId = DatensatzId;
      if (!m_FormHaupt.GibSQLFeldwert(ref datId, m_FormHaupt.m_DBMS, FISF.FeldTyp))
      {
        return null;
      }

      // E.g. if the converted values are 'abc' and 42: UPDATE T SET `F` = 'abc' WHERE `ID` = 42;
      // only the column names are quoted, not the table name.
      string sql = string.Format("UPDATE {0} SET `{1}` = {2} WHERE `{3}` = {4}", m_FormHaupt.m_TabellenInfo.Tabelle, FI.FeldName, Wert, m_FormHaupt.m_TabellenInfo.SchluesselFeld, datId);
      // Backticks remain only for other DBMS; for Oracle, Postgres and SQLite every backtick in
      // the finished statement becomes a double quote.
      if (m_FormHaupt.m_DBMS == DBMS.Oracle)
      {
        sql = sql.Replace("`", "\"");
      }
      else if (m_FormHaupt.m_DBMS == DBMS.Postgres || m_FormHaupt.m_DBMS == DBMS.SQLite)
      {
        sql = sql.Replace("`", "\"");
      }
      return sql;
    }

  }
}
