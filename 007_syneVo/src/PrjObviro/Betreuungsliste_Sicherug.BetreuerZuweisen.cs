/*
 * Provides grid-driven editing actions for the care list: search and replace within one column,
 * applying replacements, deleting every care assignment of selected persons, copying one person's
 * assignments, and a dialog for assigning caretakers by qualification. Each public action first
 * checks write mode and, where required, the m_fgAlleRechte flag. It then collects ID_GUID values
 * from the main grid's selection into fields such as m_Ids, m_Id or a quoted list, and calls
 * loader methods that fill shared fields. Finally it either runs SQL or builds m_FormBearbeiten
 * and shows it modally. For the caretaker dialog, HoleAlleBetreuer fills m_BearbeitungsSpalten,
 * the combo box picks one group, DataGridViewBetreuerZuweisenFuellen lists its persons, and
 * checkbox clicks unlock the apply button. Failures are reported through MeldungsFenster and a
 * false return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Linq;
using System.Security.AccessControl;
using ClosedXML.Excel;
using DevExpress.Drawing.Printing;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraPrinting;
using System.Linq.Expressions;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraEditors.Controls;
using SYVELIO;
using syneVo;

namespace PrjObviro
{
   public partial class Betreuungsliste_Sicherug
   {
      /// <summary>
      /// Opens the search and replace dialog for cells selected in a single main-grid column.
      /// Checks run in a fixed order: column membership, qualification key, permission, then the
      /// loaders, which all receive the same column and ID list. The method returns false at the
      /// first failed check, but returns true once the dialog stage is reached, even if building
      /// the form failed.
      /// </summary>
      public bool SuchenErsetzen()
      {
         if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
         {
            MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
            return false;
         }

         // The ID column index is kept in the m_iSpalteId field; -1 means the grid has no ID_GUID
         // column.
         m_iSpalteId = SpaltenIndex(m_FormHaupt.m_DataGrid, "ID_GUID", true);
         if (m_iSpalteId == -1)
         {
            MeldungsFenster.Zeigen($"kann Spalte '{"ID_GUID"}' nicht finden!");
            return false;
         }

         // Builds a comma-separated, single-quoted ID list with embedded quotes doubled. For
         // example, cells in rows with IDs A and O'B yield 'A','O''B'. All cells must share one
         // column, so each cell comes from a different row and no ID repeats.
         string ids = "";
         // Reset here so that the first selected cell defines the column that every later cell
         // must match.
         m_AktuelleSpalte = "";

         foreach (DataGridViewCell cell in m_FormHaupt.m_DataGrid.SelectedCells)
         {
            if (String.IsNullOrWhiteSpace(ids))
            {
               ids = "'" + m_FormHaupt.m_DataGrid.Rows[cell.RowIndex].Cells[m_iSpalteId].Value.ToString().Trim().Replace("'", "''") + "'";
            }
            else
            {
               ids += ",'" + m_FormHaupt.m_DataGrid.Rows[cell.RowIndex].Cells[m_iSpalteId].Value.ToString().Trim().Replace("'", "''") + "'";
            }

            if (String.IsNullOrWhiteSpace(m_AktuelleSpalte))
            {
               // The bound DataPropertyName is compared, not the header text, and it is matched
               // against qualification keys further down.
               m_AktuelleSpalte = m_FormHaupt.m_DataGrid.Columns[cell.ColumnIndex].DataPropertyName;
            }
            else
            {
               if (m_FormHaupt.m_DataGrid.Columns[cell.ColumnIndex].DataPropertyName != m_AktuelleSpalte)
               {
                  MeldungsFenster.Zeigen($"Markieren Sie bitte nur Zellen aus einer Spalte!");
                  return false;
               }
            }
         }

         // m_Qualifikationen is read immediately after this call, so the call must come first.
         if(!HoleQualifikationen())
         {
            MeldungsFenster.Zeigen($"Qualifikationen konnten nicht ermittelt werden!");
            return false;
         }

         bool fgBearbeitungErlaubt = false;
         // Only a column that appears as an m_Schluessel in m_Qualifikationen can be edited; the
         // first match ends the search.
         foreach (Referenz referenz in m_Qualifikationen)
         {
            if (referenz.m_Schluessel == m_AktuelleSpalte)
            {
               fgBearbeitungErlaubt = true;
               break;
            }
         }

         if (!fgBearbeitungErlaubt)
         {
            MeldungsFenster.Zeigen($"Funktion kann auf dieser Spalte nicht ausgeführt werden!");
            return false;
         }

         bool fgErlaubt = false;
         // Success of the check is reported by the return value, and the permission itself through
         // the ref flag; both must be true to continue.
         if(!PruefeErsetzenBerechtigung(ref fgErlaubt))
         {
            MeldungsFenster.Zeigen($"Fehler beim Ermitteln der Spaltenberechtigung!");
            return false;
         }

         if(!fgErlaubt)
         {
            MeldungsFenster.Zeigen($"Sie haben keine Berechtigung diese Spalte zu bearbeiten!");
            return false;
         }

         // With no selected cells, the loop above never ran, so ids and m_AktuelleSpalte are still
         // empty when this point is reached.
         if (m_FormHaupt.m_DataGrid.SelectedCells.Count < 1)
         {
            MeldungsFenster.Zeigen($"Markieren Sie mindestens eine Zelle!");
            return false;
         }

         if (!HoleKonfiguration())
         {
            MeldungsFenster.Zeigen($"Ermitteln der Konfiguration fehlgeschlagen!");
            return false;
         }

         if (!HoleSuchenQuelle(m_AktuelleSpalte, ids))
         {
            MeldungsFenster.Zeigen($"Ermitteln der Quelldaten fehlgeschlagen!");
            return false;
         }

         if (!HoleErsetzenZiel(m_AktuelleSpalte, ids))
         {
            MeldungsFenster.Zeigen($"Ermitteln der Zieldaten fehlgeschlagen!");
            return false;
         }

         if (!FormSuchenErsetzenAufbauen())
         {
            MeldungsFenster.Zeigen($"Beim Aufbauen der Form ist ein Fehler aufgetreten!");
         }
         else
         {
            // ShowDialog refuses a form that is already visible, as a form built with Show() would
            // be, so the form is hidden before being shown modally.
            m_FormBearbeiten.Visible = false;
            m_FormBearbeiten.ShowDialog();
         }

         return true;
      }

      /// <summary>
      /// Applies stored replacements, either to the selected rows or, with no row selected, by
      /// calling HoleErsetzungen(true). The write step runs only when m_Personen has entries.
      /// Success is reported and the main table reloaded even when nothing was written.
      /// </summary>
      public bool ErsetzungenUebernehmen()
      {
         if (!m_fgAlleRechte)
         {
            MeldungsFenster.Zeigen($"Fehlende Berechtigung!");
            return false;
         }

         if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
         {
            MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
            return false;
         }

         // A new list on each call, so IDs from an earlier action never carry over.
         m_Ids = new List<string>();
         DataGridViewSelectedRowCollection selectedRows = m_FormHaupt.m_DataGrid.SelectedRows;

         if (selectedRows.Count > 0)
         {
            string iDspalte = "ID_GUID";
            int idIndex = SpaltenIndex(m_FormHaupt.m_DataGrid, iDspalte, true);
            if (idIndex == -1)
            {
               MeldungsFenster.Zeigen($"kann Spalte '{iDspalte}' nicht finden!");
               return false;
            }

            foreach (DataGridViewRow row in selectedRows)
            {
               m_Ids.Add(row.Cells[idIndex].Value.ToString().Trim());
            }
            // The false argument is the selected-rows case; the true call below is used when no
            // row is selected.
            if (!HoleErsetzungen(false))
            {
               MeldungsFenster.Zeigen($"Personen einlesen fehlgeschlagen!");
               return false;
            }
         }
         else
         {
            if (!HoleErsetzungen(true))
            {
               MeldungsFenster.Zeigen($"Personen einlesen fehlgeschlagen!");
               return false;
            }
         }

         // An empty m_Personen skips ErsetzungenDurchfuehren, but the success message and reload
         // below still happen.
         if (m_Personen.Count > 0)
         {
            if (!ErsetzungenDurchfuehren(false))
            {
               MeldungsFenster.Zeigen($"Beim Übernehmen der Ersetzungen ist ein Fehler aufgetreten!");
               return false;
            }
         }

         MessageBox.Show("Ersetzungen erfolgreich übernommen.", "Ersetzungen übernehmen", MessageBoxButtons.OK, MessageBoxIcon.Information);

         // Reloads the main table so the grid shows the written changes.
         m_FormHaupt.cmTabelleNeuLaden(null, null);

         return true;
      }

      /// <summary>
      /// Deletes every care assignment that references the selected persons, after a Yes/No
      /// confirmation. Answering No runs nothing and still returns true.
      /// </summary>
      public bool BetreuungenLoeschen()
      {
         if (!m_fgAlleRechte)
         {
            MeldungsFenster.Zeigen($"Fehlende Berechtigung!");
            return false;
         }

         if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
         {
            MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
            return false;
         }

         m_Ids = new List<string>();
         DataGridViewSelectedRowCollection selectedRows = m_FormHaupt.m_DataGrid.SelectedRows;

         // A single row is always accepted; several rows at once are accepted only when m_fgSYVELIO is
         // set. Zero selected rows falls through to the prompt to choose a record.
         if (selectedRows.Count == 1 || (m_fgSYVELIO && selectedRows.Count > 1))
         {
            string iDspalte = "ID_GUID";
            int idIndex = SpaltenIndex(m_FormHaupt.m_DataGrid, iDspalte, true);
            if (idIndex == -1)
            {
               MeldungsFenster.Zeigen($"kann Spalte '{iDspalte}' nicht finden!");
               return false;
            }

            foreach (DataGridViewRow row in selectedRows)
            {
               m_Ids.Add(row.Cells[idIndex].Value.ToString().Trim());
            }
         }
         else
         {
            MeldungsFenster.Zeigen($"Wählen Sie einen Datensatz!");
            return false;
         }

         // One DELETE per ID. LIKE '%;id' matches BETREUER values that end with a semicolon
         // followed by the ID, so ID 42 matches X;42 but not X;420. Quotes inside the ID are
         // doubled.
         m_SQLs = new List<string>();

         foreach (string id in m_Ids)
         {
            m_SQLs.Add($"DELETE FROM T_GEBAEUDE_BETREUUNG_BETREUER WHERE BETREUER LIKE '%;{id.Replace("'", "''")}'");
         }

         // The statements are prepared before the question is asked; "en" makes the wording plural
         // when more than one ID was collected.
         if (MessageBox.Show($"Sind Sie sicher, dass alle Betreuungen der gewählten Person{(m_Ids.Count > 1 ? "en" : "")} gelöscht werden sollen?", "Betreuungen löschen", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
         {
            // SQLsAusfuehren is run only after Yes and works on the m_SQLs list built above.
            if (!SQLsAusfuehren())
            {
               MeldungsFenster.Zeigen($"Beim Löschen der Betreuungen ist ein Fehler aufgetreten!");
               return false;
            }

            MessageBox.Show("Betreuungen erfolgreich gelöscht.", "Betreuungen löschen", MessageBoxButtons.OK, MessageBoxIcon.Information);

            m_FormHaupt.cmTabelleNeuLaden(null, null);
         }

         return true;
      }

      /// <summary>
      /// Starts copying the care assignments of exactly one selected person, whose ID is stored in
      /// m_Id for the loaders. If m_BearbeitungsBetreuer is empty after both loaders, the user is
      /// informed and true is returned without building a form.
      /// </summary>
      public bool BetreuungenKopieren()
      {
         if (!m_fgAlleRechte)
         {
            MeldungsFenster.Zeigen($"Fehlende Berechtigung!");
            return false;
         }

         if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
         {
            MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
            return false;
         }

         DataGridViewSelectedRowCollection selectedRows = m_FormHaupt.m_DataGrid.SelectedRows;

         if (selectedRows.Count != 1)
         {
            MeldungsFenster.Zeigen("Bitte wählen Sie genau einen Datensatz!");
            return false;
         }

         string iDspalte = "ID_GUID";
         int idIndex = SpaltenIndex(m_FormHaupt.m_DataGrid, iDspalte, true);
         if (idIndex == -1)
         {
            MeldungsFenster.Zeigen($"kann Spalte '{iDspalte}' nicht finden!");
            return false;
         }

         // m_Id is the single-ID field used by HoleBetreuungenKopieren and HolePersonen below.
         m_Id = selectedRows[0].Cells[idIndex].Value.ToString().Trim();

         if (!HoleBetreuungenKopieren())
         {
            MeldungsFenster.Zeigen($"Betreuungen konnten nicht ermittelt werden!");
            return false;
         }

         if (!HolePersonen())
         {
            MeldungsFenster.Zeigen($"Personen konnten nicht ermittelt werden!");
            return false;
         }

         // Checked only after both loaders have succeeded, because either one may set the list
         // this count is read from.
         if (m_BearbeitungsBetreuer.Count < 1)
         {
            MessageBox.Show("Keine Betreuungen zum Kopieren vorhanden.", "Betreuungen kopieren", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return true;
         }

         if (!FormBetreuungenKopierenAufbauen())
         {
            MeldungsFenster.Zeigen($"Beim Aufbauen der Form ist ein Fehler aufgetreten!");
         }
         else
         {
            m_FormBearbeiten.Visible = false;
            m_FormBearbeiten.ShowDialog();
         }

         return true;
      }

      /// <summary>
      /// Rebuilds m_BearbeitungsSpalten, one entry per editable column together with its persons.
      /// With m_fgKeineRechte set, no query runs and the list stays empty, yet true is returned.
      /// </summary>
      private bool HoleAlleBetreuer()
      {
         m_BearbeitungsSpalten = new List<BearbeitungsSpalte>();

         string sql = "";
         string alleSpalten = "";

         if (!m_fgKeineRechte)
         {
            // The LEFT JOIN returns one row per edit entry of the current Windows user. A person
            // with no entries gives one row whose SPALTE is DBNull; ToString turns that into an
            // empty string, so the filter becomes SPALTE IN ('').
            string sqlBearbeitungen = $@"
SELECT
  p.ID_GUID,
  b.SPALTE
FROM
  T_GEBAEUDE_PERSONEN p
  LEFT JOIN T_GEBAEUDE_BEARBEITUNG b ON b.ID_PERSON = p.ID_GUID
WHERE
  p.BENUTZERKENNUNG = '{Environment.UserName.Replace("'", "''")}'
";
            if (!m_FormHaupt.m_DB.SQLAbfrage(sqlBearbeitungen))
            {
               if ((m_Log is object))
               {
                  m_Log.Eintrag(Log.Wichtigkeit.Klein, $"      \t  Betreuer einlesen fehlgeschlagen! SQL: " + sqlBearbeitungen);
               }
               if (m_FormHaupt.m_DB.Reader != null)
                  m_FormHaupt.m_DB.Reader.Close();
               return false;
            }

            // Columns are restricted only when the user's person row exists and m_fgAlleRechte is
            // false. A user without a matching person row, or one with all rights, takes the else
            // branch and loads every column.
            if (m_FormHaupt.m_DB.Reader.HasRows && !m_fgAlleRechte)
            {
               while (m_FormHaupt.m_DB.Reader.Read())
               {
                  // Each column name is quoted with embedded quotes doubled and then comma-joined,
                  // so columns A and B yield 'A','B'.
                  string spalte = "'" + m_FormHaupt.m_DB.Reader["SPALTE"].ToString().Trim().Replace("'", "''") + "'";
                  if (String.IsNullOrWhiteSpace(alleSpalten))
                  {
                     alleSpalten = spalte;
                  }
                  else
                  {
                     alleSpalten += "," + spalte;
                  }
               }

               // SQLAbfrage is called again on the same m_DB, so the reader from the first query
               // is closed before the next query runs.
               if (m_FormHaupt.m_DB.Reader != null)
                  m_FormHaupt.m_DB.Reader.Close();

               // The SELECT is appended to the m_SQLPersonen text, and the rows are ordered by
               // SORTIERUNG, then name parts.
               sql = m_SQLPersonen + $@"
SELECT
  SPALTE,
  ID_PERSON,
  QUALIFIKATION,
  BETREUER,
  NAME,
  SORTIERUNG,
  NACHNAME,
  VORNAME,
  ZUSATZKENNUNG
FROM
  V_PERSONEN
WHERE
  SPALTE IN ({alleSpalten})
ORDER BY
  SORTIERUNG,
  NACHNAME,
  VORNAME,
  ZUSATZKENNUNG
";
            }
            else
            {
               if (m_FormHaupt.m_DB.Reader != null)
                  m_FormHaupt.m_DB.Reader.Close();
               sql = m_SQLPersonen + $@"
SELECT
  SPALTE,
  ID_PERSON,
  QUALIFIKATION,
  BETREUER,
  NAME,
  SORTIERUNG,
  NACHNAME,
  VORNAME,
  ZUSATZKENNUNG
FROM
  V_PERSONEN
ORDER BY
  SORTIERUNG,
  NACHNAME,
  VORNAME,
  ZUSATZKENNUNG
";
            }

            if (!m_FormHaupt.m_DB.SQLAbfrage(sql))
            {
               if ((m_Log is object))
               {
                  m_Log.Eintrag(Log.Wichtigkeit.Klein, $"      \t  Betreuer einlesen fehlgeschlagen! SQL: " + sql);
               }
               if (m_FormHaupt.m_DB.Reader != null)
                  m_FormHaupt.m_DB.Reader.Close();
               return false;
            }

            // Groups consecutive rows with equal SPALTE into one BearbeitungsSpalte. A SPALTE that
            // reappears after a different one starts a further entry; for example, rows A, A, B, A
            // produce three entries.
            if (m_FormHaupt.m_DB.Reader.HasRows)
            {
               string spalte = "";
               BearbeitungsSpalte bearbeitungsspalte = new BearbeitungsSpalte();

               while (m_FormHaupt.m_DB.Reader.Read())
               {
                  string szAktSpalte = m_FormHaupt.m_DB.Reader["SPALTE"].ToString().Trim();
                  if (szAktSpalte != spalte)
                  {
                     spalte = szAktSpalte;
                     bearbeitungsspalte = new BearbeitungsSpalte();
                     bearbeitungsspalte.SPALTE = spalte;
                     // A group's QUALIFIKATION comes from its first row and later fills the combo
                     // box, so its order matches m_BearbeitungsSpalten.
                     bearbeitungsspalte.QUALIFIKATION = m_FormHaupt.m_DB.Reader["QUALIFIKATION"].ToString().Trim();
                     m_BearbeitungsSpalten.Add(bearbeitungsspalte);
                  }

                  Betreuer betreuer = new Betreuer();
                  betreuer.ID_PERSON = m_FormHaupt.m_DB.Reader["ID_PERSON"].ToString().Trim();
                  betreuer.BETREUER = m_FormHaupt.m_DB.Reader["BETREUER"].ToString().Trim();
                  betreuer.NAME = m_FormHaupt.m_DB.Reader["NAME"].ToString().Trim();
                  bearbeitungsspalte.m_Betreuer.Add(betreuer);
               }

               if (m_FormHaupt.m_DB.Reader != null)
                  m_FormHaupt.m_DB.Reader.Close();
            }
         }

         return true;
      }

      /// <summary>
      /// Builds the caretaker assignment dialog from m_BearbeitungsSpalten. The label, combo box,
      /// logo and two buttons sit in a left column, with the grid on the right. Any exception
      /// during the build returns false. The form is shown non-modally during the build, so callers
      /// must hide it before calling ShowDialog.
      /// </summary>
      private bool FormBetreuerZuweisenAufbauen()
      {
         try
         {
            // The using block disposes this object when the build ends, including when an
            // exception occurs.
            using (new WarteMausZeiger(m_FormHaupt))
            {
               m_lblQualifikation = new Label();
               m_cbQualifikation = new ComboBox();
               m_Logo = new PictureBox();
               m_btnOK = new Button();
               m_btnAbbrechen = new Button();
               m_BearbeitenDgv = new DataGridView();

               // The grid columns must exist before DataGridViewBetreuerZuweisenFuellen adds rows
               // with six values.
               DataGridViewBetreuerZuweisenAufbauen();

               int iFormWidth = 600;
               int iFormHeight = 190;
               int iOffXFG = 10; // Offset x für Gruppenfeld
               int iOffYFG = 10; // Offset y für Gruppenfeld
               int iOffX = 10;
               int iOffY = 10;
               int iBHoehe = 30; // Buttonhöhe
               int iTextBoxH = 20; // Höhe einer Textbox
               int iTextBoxW = 250; // Breite einer Textbox

               m_FormBearbeiten = new Form()
               {
                  ControlBox = false
               };
               // Closing stores the window position through m_DBParaKunde; FormPositionLesen reads
               // it back after layout.
               m_FormBearbeiten.FormClosing += (sa, a) => { DiensteAllgemein.FormPositionSchreiben(m_FormBearbeiten, m_FormHaupt.m_DBParaKunde); };
               // Cancel is the default result unless the OK button sets another value.
               m_FormBearbeiten.DialogResult = DialogResult.Cancel;
               m_FormBearbeiten.Name = "FormBetreuungslisteUebernehmen";
               m_FormBearbeiten.ShowIcon = false;
               m_FormBearbeiten.MinimizeBox = false;
               m_FormBearbeiten.MaximizeBox = false;
               m_FormBearbeiten.MinimumSize = new Size(500, 190);
               m_FormBearbeiten.MaximumSize = new Size(1400, 800);
               m_FormBearbeiten.StartPosition = FormStartPosition.CenterScreen;
               m_FormBearbeiten.FormBorderStyle = FormBorderStyle.Sizable;
               m_FormBearbeiten.SizeGripStyle = SizeGripStyle.Show;
               m_FormBearbeiten.Text = "Betreuer hinzufügen";
               m_FormBearbeiten.Icon = syneVo.Properties.Resources.Home;
               // The form is shown before ClientSize and the controls are set.
               m_FormBearbeiten.Show();

               // Worked layout: with a 600 by 190 client area, the grid is 600 - 250 - 10 - 30 =
               // 310 wide and 190 - 30 = 160 high.
               m_FormBearbeiten.ClientSize = new Size(iFormWidth, iFormHeight);

               // Qualifikation
               m_lblQualifikation.Height = iTextBoxH;
               m_lblQualifikation.Width = iTextBoxW;
               m_lblQualifikation.Location = new Point(iOffXFG, (iOffYFG));
               m_lblQualifikation.Text = "Qualifikation";
               m_FormBearbeiten.Controls.Add(m_lblQualifikation);
               m_cbQualifikation.DropDownStyle = ComboBoxStyle.DropDownList;
               m_cbQualifikation.Height = iTextBoxH;
               m_cbQualifikation.Width = iTextBoxW;
               m_cbQualifikation.Location = new Point(m_lblQualifikation.Location.X, m_lblQualifikation.Location.Y + m_lblQualifikation.Height);
               // Fires on every selection change, including the programmatic SelectedIndex = 0 at
               // the end of the build.
               m_cbQualifikation.SelectedIndexChanged += (sa, a) => { DataGridViewBetreuerZuweisenFuellen(); };
               // The combo items follow the m_BearbeitungsSpalten order, one QUALIFIKATION per
               // group.
               foreach (BearbeitungsSpalte bearbeitungsSpalte in m_BearbeitungsSpalten)
               {
                  m_cbQualifikation.Items.Add(bearbeitungsSpalte.QUALIFIKATION);
               }
               m_FormBearbeiten.Controls.Add(m_cbQualifikation);

               // Logo
               m_Logo.Image = (Image)syneVo.Properties.Resources.Cosl_Sys3;
               m_Logo.Name = "pictureBox";
               // The logo is a square of 2 * 30 + 10 = 70 pixels, so the buttons beside it get 250
               // - 70 - 10 = 170 pixels of width.
               m_Logo.Size = new Size(2 * iBHoehe + iOffY, 2 * iBHoehe + iOffY);
               m_Logo.Location = new Point(m_cbQualifikation.Location.X, m_cbQualifikation.Location.Y + m_cbQualifikation.Height + iOffY);
               m_Logo.SizeMode = PictureBoxSizeMode.CenterImage;
               m_Logo.TabStop = false;
               // This second SizeMode assignment replaces CenterImage, so the image is stretched.
               m_Logo.SizeMode = PictureBoxSizeMode.StretchImage;
               m_FormBearbeiten.Controls.Add(m_Logo);

               // Übernehmen
               m_btnOK.Enabled = false;
               m_btnOK.Text = "Übernehmen";
               m_btnOK.Click += delegate
               {
                  if (!BetreuerUebernehmen())
                  {
                     MessageBox.Show("Änderungen konnten nicht übernommen werden!", "Übernehmen", MessageBoxButtons.OK, MessageBoxIcon.Error);
                     // Setting DialogResult on a modally shown form closes it, so a failed apply
                     // ends the dialog with Abort.
                     m_FormBearbeiten.DialogResult = DialogResult.Abort;
                     return;
                  }
                  else
                  {
                     MessageBox.Show("Änderungen erfolgreich übernommen.", "Übernehmen", MessageBoxButtons.OK, MessageBoxIcon.Information);
                     // After success, the main table is reloaded, the combo is unlocked and OK is
                     // disabled again. A dialog with only one group closes with OK; otherwise the
                     // grid is refilled, which clears all ticks.
                     m_FormHaupt.cmTabelleNeuLaden(null, null);
                     m_cbQualifikation.Enabled = true;
                     m_btnOK.Enabled = false;
                     if (m_BearbeitungsSpalten.Count == 1)
                     {
                        m_FormBearbeiten.DialogResult = DialogResult.OK;
                        m_FormBearbeiten.Close();
                     }
                     else
                     {
                        DataGridViewBetreuerZuweisenFuellen();
                     }
                  }
               };
               m_btnOK.Location = new Point(m_Logo.Location.X + m_Logo.Width + iOffX, m_Logo.Location.Y);
               m_btnOK.Height = iBHoehe;
               m_btnOK.Width = (m_cbQualifikation.Width - m_Logo.Width - iOffX);
               m_FormBearbeiten.Controls.Add(m_btnOK);

               // Abbrechen
               m_btnAbbrechen.Text = "Schließen";
               m_btnAbbrechen.Click += delegate
               {
                  // Any row whose first cell reads TRUE or 1 after upper-casing counts as unsaved;
                  // confirmation defaults to No.
                  bool fgAenderung = false;
                  foreach (DataGridViewRow row in m_BearbeitenDgv.Rows)
                  {
                     // Rows are always added with a false value in column 0, so the Value read
                     // here is set.
                     string wert = row.Cells[0].Value.ToString().ToUpper().Trim();
                     if (wert == "TRUE" || wert == "1")
                     {
                        fgAenderung = true;
                        break;
                     }
                  }
                  if (fgAenderung)
                  {
                     if (MessageBox.Show("Es gibt ungespeicherte Änderungen, wollen Sie die Bearbeitung dennoch beenden?", "Schließen", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                     {
                        m_FormBearbeiten.Close();
                     }
                  }
                  else
                  {
                     m_FormBearbeiten.Close();
                  }
               };
               m_btnAbbrechen.Location = new Point(m_btnOK.Location.X, m_btnOK.Location.Y + m_btnOK.Height + iOffY);
               m_btnAbbrechen.Height = iBHoehe;
               m_btnAbbrechen.Width = m_btnOK.Width;
               m_FormBearbeiten.Controls.Add(m_btnAbbrechen);

               // Datagridview
               m_BearbeitenDgv.AllowUserToAddRows = false;
               m_BearbeitenDgv.AllowUserToDeleteRows = false;
               m_BearbeitenDgv.Location = new Point(m_cbQualifikation.Location.X + m_cbQualifikation.Width + iOffX, m_lblQualifikation.Location.Y);
               // The width subtracts the combo width plus gaps so the grid fits to the right of
               // the left column; see the worked numbers above.
               m_BearbeitenDgv.Width = m_FormBearbeiten.ClientSize.Width - m_cbQualifikation.Width - iOffX - 3 * iOffXFG;
               m_BearbeitenDgv.Height = m_FormBearbeiten.ClientSize.Height - 3 * iOffY;
               m_BearbeitenDgv.CellContentClick += new DataGridViewCellEventHandler(this.UebernehmenDg_CellContentClick);
               m_BearbeitenDgv.RowHeadersVisible = false;
               m_FormBearbeiten.Controls.Add(m_BearbeitenDgv);

               m_lblQualifikation.Anchor = AnchorStyles.Top | AnchorStyles.Left;
               m_cbQualifikation.Anchor = AnchorStyles.Top | AnchorStyles.Left;
               m_Logo.Anchor = AnchorStyles.Top | AnchorStyles.Left;
               m_btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Left;
               m_btnAbbrechen.Anchor = AnchorStyles.Top | AnchorStyles.Left;
               // Only the grid is anchored on all sides, so resizing the window changes only the
               // grid's size.
               m_BearbeitenDgv.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

               // Restoring the saved position after layout lets a stored size override the initial
               // ClientSize, with the anchors adjusting the grid.
               DiensteAllgemein.FormPositionLesen(m_FormBearbeiten, m_FormHaupt.m_DBParaKunde);

               // A single group is preselected, which fills the grid through the
               // SelectedIndexChanged handler.
               if (m_BearbeitungsSpalten.Count == 1)
               {
                  m_cbQualifikation.SelectedIndex = 0;
               }
            }
         }
         catch (Exception)
         {
            return false;
         }

         return true;
      }

      /// <summary>
      /// Adds six columns in a fixed order that DataGridViewBetreuerZuweisenFuellen mirrors: a
      /// checkbox, then five text columns. Other methods read column 0 as the tick state. Always
      /// returns true.
      /// </summary>
      private bool DataGridViewBetreuerZuweisenAufbauen()
      {
         DataGridViewCheckBoxColumn colEinfuegen = new DataGridViewCheckBoxColumn();
         // System.Type.GetType("System.Boolean") resolves to typeof(bool).
         colEinfuegen.ValueType = System.Type.GetType("System.Boolean");
         colEinfuegen.HeaderText = "Einfügen";
         colEinfuegen.ToolTipText = "";
         colEinfuegen.DataPropertyName = "EINFUEGEN";
         colEinfuegen.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
         colEinfuegen.SortMode = DataGridViewColumnSortMode.Automatic;
         colEinfuegen.DefaultCellStyle.ForeColor = Color.Black;
         // The first two columns are frozen, so the checkbox and the name stay visible during
         // horizontal scrolling.
         colEinfuegen.Frozen = true;
         m_BearbeitenDgv.Columns.Add(colEinfuegen);

         DataGridViewTextBoxColumn colBetreuer = new DataGridViewTextBoxColumn();
         colBetreuer.ValueType = System.Type.GetType("System.String");
         colBetreuer.HeaderText = "Betreuer";
         colBetreuer.ToolTipText = "";
         colBetreuer.DataPropertyName = "BETREUER";
         colBetreuer.ReadOnly = true;
         colBetreuer.DefaultCellStyle.ForeColor = Color.DimGray;
         colBetreuer.Frozen = true;
         colBetreuer.Width = 150;
         m_BearbeitenDgv.Columns.Add(colBetreuer);

         DataGridViewTextBoxColumn colZugehoerigkeit = new DataGridViewTextBoxColumn();
         colZugehoerigkeit.ValueType = System.Type.GetType("System.String");
         colZugehoerigkeit.HeaderText = "Zugehörigkeit";
         colZugehoerigkeit.ToolTipText = "";
         colZugehoerigkeit.DataPropertyName = "ZUGEHOERIGKEIT";
         colZugehoerigkeit.DefaultCellStyle.ForeColor = Color.Black;
         m_BearbeitenDgv.Columns.Add(colZugehoerigkeit);

         DataGridViewTextBoxColumn colZusatzinfoP = new DataGridViewTextBoxColumn();
         colZusatzinfoP.ValueType = System.Type.GetType("System.String");
         colZusatzinfoP.HeaderText = "Zusatzinfo vorangestellt";
         colZusatzinfoP.ToolTipText = "";
         colZusatzinfoP.DataPropertyName = "ZUSATZINFO_PRAE";
         colZusatzinfoP.DefaultCellStyle.ForeColor = Color.Black;
         colZusatzinfoP.Width = 150;
         m_BearbeitenDgv.Columns.Add(colZusatzinfoP);

         DataGridViewTextBoxColumn colZusatzinfoN = new DataGridViewTextBoxColumn();
         colZusatzinfoN.ValueType = System.Type.GetType("System.String");
         colZusatzinfoN.HeaderText = "Zusatzinfo nachgestellt";
         colZusatzinfoN.ToolTipText = "";
         colZusatzinfoN.DataPropertyName = "ZUSATZINFO_POST";
         colZusatzinfoN.DefaultCellStyle.ForeColor = Color.Black;
         colZusatzinfoN.Width = 150;
         m_BearbeitenDgv.Columns.Add(colZusatzinfoN);

         DataGridViewTextBoxColumn colBemerkungen = new DataGridViewTextBoxColumn();
         colBemerkungen.ValueType = System.Type.GetType("System.String");
         colBemerkungen.HeaderText = "Bemerkungen";
         colBemerkungen.ToolTipText = "";
         colBemerkungen.DataPropertyName = "BEMERKUNGEN";
         colBemerkungen.DefaultCellStyle.ForeColor = Color.Black;
         colBemerkungen.Width = 150;
         m_BearbeitenDgv.Columns.Add(colBemerkungen);

         return true;
      }

      /// <summary>
      /// Clears the grid and lists the persons of the first group whose QUALIFIKATION equals the
      /// selected combo text, one row per Betreuer using its NAME. Because the loop breaks after
      /// that group, a second group with the same text is never listed.
      /// </summary>
      private void DataGridViewBetreuerZuweisenFuellen()
      {
         m_BearbeitenDgv.Rows.Clear();

         string szQualifikation = m_cbQualifikation.Items[m_cbQualifikation.SelectedIndex].ToString();

         foreach (BearbeitungsSpalte bearbeitungsspalte in m_BearbeitungsSpalten)
         {
            if (bearbeitungsspalte.QUALIFIKATION == szQualifikation)
            {
               foreach (Betreuer betreuer in bearbeitungsspalte.m_Betreuer)
               {
                  // Every row starts unticked as false, and the three text columns after the name
                  // start empty for the user to fill in.
                  m_BearbeitenDgv.Rows.Add(new object[] { false, betreuer.NAME, "", "", "", "" });
               }
               break;
            }
         }
      }

      /// <summary>
      /// Handles clicks in the checkbox column only. EndEdit commits the pending checkbox value
      /// before the rows are read, because the clicked cell's new value is not yet committed when
      /// this event fires.
      /// </summary>
      private void UebernehmenDg_CellContentClick(System.Object sender, DataGridViewCellEventArgs e)
      {
         int spalte = e.ColumnIndex;

         if (spalte == 0)
         {
            m_BearbeitenDgv.EndEdit();
            // The flags are reset and then recomputed over every row. If any row is ticked, OK is
            // enabled and the combo locked; unticking the last row disables OK and unlocks the
            // combo. Ticked rows turn light green, all others white.
            m_btnOK.Enabled = false;
            m_cbQualifikation.Enabled = true;
            foreach (DataGridViewRow row in m_BearbeitenDgv.Rows)
            {
               string wert = row.Cells[0].Value.ToString().ToUpper().Trim();
               if (wert == "TRUE" || wert == "1")
               {
                  m_btnOK.Enabled = true;
                  m_cbQualifikation.Enabled = false;
                  row.DefaultCellStyle.BackColor = Color.LightGreen;
               }
               else
               {
                  row.DefaultCellStyle.BackColor = Color.White;
               }
            }
         }
      }
   }
}
