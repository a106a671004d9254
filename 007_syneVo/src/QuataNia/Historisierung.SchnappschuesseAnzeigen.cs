/*
 * Builds and shows a non-modal window for browsing snapshots. It has a search bar, a grid filled
 * from m_Schnappschuesse, a group box that shows the field values of the selected snapshot, and
 * two document buttons. Selecting a grid row loads that snapshot's field data on first use and
 * lays out group headers and label/value pairs in the scrolling panel. It then counts documents
 * stored exactly under the record's path (DokumenteErmitteln) and under that path as a prefix
 * (DokumenteStrukturErmitteln). Each grid row maps by index to m_SchnappschuesseAktuell. Both
 * counts read the database picked by m_FormHaupt.m_fgDokuAlternativ, and the second count reuses
 * m_UDVBezeichnerPfad as set by the first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using syneVo;

namespace QuataNia
{
  public partial class Historisierung
  {
    /// <summary>
    ///  Schnappschuesse zeigen: Form aufbauen
    /// -------------------------
    /// </summary>
    private bool FormSchnappschuesseZeigenAufbauen()
    {
      // m_SchnappschuesseAktuell lists the snapshots shown in the grid, in row order. The
      // selection handler uses a row's index to look up its snapshot here, so every place that
      // adds or clears grid rows does the same to this list in the same order.
      m_SchnappschuesseAktuell = new List<SchnappschussDaten>();

      // Layout values in pixels. yForm is the final client height. xForm is computed once the
      // widths of the grid and the group box are known.
      const int yForm = 500;
      int xForm;
      const int xDgLinks = 20;
      // Half of the left margin: 20 / 2 = 10.
      const int xLinkerGrenzabstand = xDgLinks / 2;
      const int yDgOben = 20;
      const int yFormUnten = 10;
      const int xAbstand = 5;
      const int yAbstand = 5;

      const int xWidthSchnappschussName = 400;
      const int xWidthSchnappschussArt = 150;
      const int xWidthSchnappschussDatum = 100;
      const int xWidthSchnappschussZeit = 100;
      const int xWidthSchnappschussBenutzer = 100;
      const int xWidthSchnappschussDsId = 220;

      const int yButton = 30;
      const int xWidthButton = 100;

      const int xDgSuche = 300;
      const int xWidthGbWerte = 400;

      // Sums the six column widths as they are added: 400 + 150 + 100 + 100 + 100 + 220 = 1070.
      int xWidthDg = 0;

      // Uerberschrift des Feldwerts
      const int xWidthFeldUeberschrift = 150;

      m_frmSchnappschuesse = new Form();
      m_frmSchnappschuesse.FormClosing += (sCB, eFC) =>
      {
        // Stores the window position when the window closes. FormPositionLesen at the end of the
        // method restores it from the same customer parameters.
        DiensteAllgemein.FormPositionSchreiben(m_frmSchnappschuesse, m_FormHaupt.m_DBParaKunde);
      };

      // FormProperties: festlegen
      m_frmSchnappschuesse.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      m_frmSchnappschuesse.Name = "FormSchnappschuesseZeigen";
      m_frmSchnappschuesse.ShowIcon = false;
      m_frmSchnappschuesse.MinimizeBox = false;
      m_frmSchnappschuesse.MaximizeBox = false;
      m_frmSchnappschuesse.StartPosition = FormStartPosition.CenterScreen;
      m_frmSchnappschuesse.FormBorderStyle = FormBorderStyle.Sizable;
      m_frmSchnappschuesse.SizeGripStyle = SizeGripStyle.Show;
      m_frmSchnappschuesse.Text = string.Format("Schnappschüsse");

      // Prozess: starten
      m_frmSchnappschuesse.MinimumSize = new System.Drawing.Size(5, 5);
      m_frmSchnappschuesse.ClientSize = new System.Drawing.Size(5, 5);
      // The form is shown at 5x5 before any controls are added. The real MinimumSize and
      // ClientSize are set further down, after the controls have been sized and placed.
      m_frmSchnappschuesse.Show();
      
      // Label+Textbox: Suche erzeugen
      m_lblSuchen = new System.Windows.Forms.Label();
      m_lblSuchen.Text = "Suche";
      // The label is half a button wide, so 50 pixels.
      m_lblSuchen.Width = xWidthButton / 2;
      m_lblSuchen.Location = new System.Drawing.Point(xDgLinks, yDgOben);

      m_tbSuchen = new System.Windows.Forms.TextBox();
      m_tbSuchen.Text = "";
      m_tbSuchen.Width = xDgSuche;
      // The search row is laid out left to right. The label is at X = 20, the textbox at 20 + 50 =
      // 70, and the button at 70 + 300 + 5 = 375.
      m_tbSuchen.Location = new System.Drawing.Point(m_lblSuchen.Location.X + m_lblSuchen.Width, yDgOben);
      m_bnSuchen = new System.Windows.Forms.Button();
      m_bnSuchen.Text = "starten";
      m_bnSuchen.Width = xWidthButton;
      m_bnSuchen.Location = new System.Drawing.Point(m_tbSuchen.Location.X + m_tbSuchen.Width + xAbstand, yDgOben);
      // The label and the button take the textbox's height so all three line up in one row.
      m_lblSuchen.Height = m_tbSuchen.Height;
      m_bnSuchen.Height = m_tbSuchen.Height;
      m_lblSuchen.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      m_bnSuchen.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      m_frmSchnappschuesse.Controls.Add(m_lblSuchen);
      m_frmSchnappschuesse.Controls.Add(m_tbSuchen);
      m_frmSchnappschuesse.Controls.Add(m_bnSuchen);

      // Datagridview mit den Schnappschuessen
      m_dgSchnappschuesse = new System.Windows.Forms.DataGridView();
      m_dgSchnappschuesse.AllowUserToAddRows = false;
      m_dgSchnappschuesse.AllowUserToDeleteRows = false;
      m_dgSchnappschuesse.RowHeadersVisible = true;
      m_dgSchnappschuesse.AllowUserToResizeColumns = true;
      m_dgSchnappschuesse.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
      // Bezeichner
      {
        DataGridViewTextBoxColumn tbCol = new DataGridViewTextBoxColumn();
        // Only the first column (DATENSATZ) and the last column (ID) get a Name. The other columns
        // can be reached only by index.
        tbCol.Name = "DATENSATZ";
        tbCol.ReadOnly = true;
        tbCol.ValueType = System.Type.GetType("System.String");
        tbCol.HeaderText = "Datensatz";
        tbCol.ToolTipText = "";
        tbCol.SortMode = DataGridViewColumnSortMode.NotSortable;
        tbCol.Width = xWidthSchnappschussName;
        m_dgSchnappschuesse.Columns.Add(tbCol);
        xWidthDg += xWidthSchnappschussName;
      }
      // Art
      {
        DataGridViewTextBoxColumn tbCol = new DataGridViewTextBoxColumn();
        tbCol.ReadOnly = true;
        tbCol.ValueType = System.Type.GetType("System.String");
        tbCol.HeaderText = "Art";
        tbCol.ToolTipText = "";
        tbCol.SortMode = DataGridViewColumnSortMode.NotSortable;
        tbCol.Width = xWidthSchnappschussArt;
        m_dgSchnappschuesse.Columns.Add(tbCol);
        xWidthDg += xWidthSchnappschussArt;
      }
      // Datum
      {
        DataGridViewTextBoxColumn tbCol = new DataGridViewTextBoxColumn();
        tbCol.ReadOnly = true;
        tbCol.ValueType = System.Type.GetType("System.String");
        tbCol.HeaderText = "Datum";
        tbCol.ToolTipText = "";
        tbCol.SortMode = DataGridViewColumnSortMode.NotSortable;
        tbCol.Width = xWidthSchnappschussDatum;
        m_dgSchnappschuesse.Columns.Add(tbCol);
        xWidthDg += xWidthSchnappschussDatum;
      }
      // Zeit
      {
        DataGridViewTextBoxColumn tbCol = new DataGridViewTextBoxColumn();
        tbCol.ReadOnly = true;
        tbCol.ValueType = System.Type.GetType("System.String");
        tbCol.HeaderText = "Uhrzeit";
        tbCol.ToolTipText = "";
        tbCol.SortMode = DataGridViewColumnSortMode.NotSortable;
        tbCol.Width = xWidthSchnappschussZeit;
        m_dgSchnappschuesse.Columns.Add(tbCol);
        xWidthDg += xWidthSchnappschussZeit;
      }
      // Benutzer
      {
        DataGridViewTextBoxColumn tbCol = new DataGridViewTextBoxColumn();
        tbCol.ReadOnly = true;
        tbCol.ValueType = System.Type.GetType("System.String");
        tbCol.HeaderText = "Benutzer";
        tbCol.ToolTipText = "";
        tbCol.SortMode = DataGridViewColumnSortMode.NotSortable;
        tbCol.Width = xWidthSchnappschussBenutzer;
        m_dgSchnappschuesse.Columns.Add(tbCol);
        xWidthDg += xWidthSchnappschussBenutzer;
      }
      // Id
      {
        DataGridViewTextBoxColumn tbCol = new DataGridViewTextBoxColumn();
        tbCol.Name = "ID";
        tbCol.ReadOnly = true;
        tbCol.ValueType = System.Type.GetType("System.String");
        tbCol.HeaderText = "Id";
        tbCol.ToolTipText = "";
        tbCol.SortMode = DataGridViewColumnSortMode.NotSortable;
        tbCol.Width = xWidthSchnappschussDsId;
        m_dgSchnappschuesse.Columns.Add(tbCol);
        xWidthDg += xWidthSchnappschussDsId;
      }

      // ggf. Liste laden
      foreach (SchnappschussDaten sda in m_Schnappschuesse)
      {
        m_SchnappschuesseAktuell.Add(sda);
        // The cell values are passed in the same order as the six columns were added.
        m_dgSchnappschuesse.Rows.Add(new object[] { sda.m_Bezeichner, sda.m_Art, sda.m_Datum, sda.m_Uhrzeit, sda.m_Benutzer, sda.m_DatensatzId });
      }

      // Position+Groesse
      m_dgSchnappschuesse.Location = new System.Drawing.Point(xDgLinks, m_tbSuchen.Location.Y + m_tbSuchen.Height + 2 * yAbstand);
      // Grid width is the column total plus the row header width plus 20. With the six columns
      // this is 1070 + RowHeadersWidth + 20.
      m_dgSchnappschuesse.Width = xWidthDg + m_dgSchnappschuesse.RowHeadersWidth + xDgLinks;
      // Grid height is 500 - 40 - 10 - textbox height, so the grid fills the client height left
      // below the search row.
      m_dgSchnappschuesse.Height = yForm - 2 * yDgOben - 2 * yAbstand - m_tbSuchen.Height;
      m_frmSchnappschuesse.Controls.Add(m_dgSchnappschuesse);

      // Groupbox Werte gruppiert als Container: erzeugen
      m_gbSchnappschuesse = new System.Windows.Forms.GroupBox();
      m_gbSchnappschuesse.Text = "Daten";
      m_gbSchnappschuesse.Width = xWidthGbWerte;
      // The group box is 35 pixels (yButton + yAbstand) shorter than the grid. This leaves room
      // for the button row under it while staying inside the grid's vertical span.
      m_gbSchnappschuesse.Height = m_dgSchnappschuesse.Height - yButton - yAbstand;
      // The group box sits to the right of the grid with a 10-pixel gap and starts at the grid's
      // top.
      m_gbSchnappschuesse.Location = new System.Drawing.Point(m_dgSchnappschuesse.Location.X + m_dgSchnappschuesse.Width + 2 * xAbstand, m_dgSchnappschuesse.Location.Y);
      m_frmSchnappschuesse.Controls.Add(m_gbSchnappschuesse);

      // Total client width: grid width + 400 + 5 + 40 + 10.
      xForm = m_dgSchnappschuesse.Width + m_gbSchnappschuesse.Width + xAbstand + 2 * xDgLinks + xLinkerGrenzabstand;

      // uns damit wir mit der Maus auf den Boden der Groupbox ein akkurates Event fangen ergänzen wir um das Formzusätzliche Panel als Abstandsfunktion
      // gleiches machen an der oberkante
      m_pnlSchnappschuesse = new System.Windows.Forms.Panel();
      // AutoScroll lets the panel scroll when a snapshot has more fields than fit in it.
      m_pnlSchnappschuesse.AutoScroll = true;
      // The panel is placed at (20, 20) inside the group box. It is 400 - 40 = 360 pixels wide and
      // group box height - 30 pixels high.
      m_pnlSchnappschuesse.Width = m_gbSchnappschuesse.Width - 2 * xDgLinks;
      m_pnlSchnappschuesse.Height = m_gbSchnappschuesse.Height - yDgOben - yFormUnten;
      m_pnlSchnappschuesse.Location = new System.Drawing.Point(xDgLinks, yDgOben);
      m_gbSchnappschuesse.Controls.Add(m_pnlSchnappschuesse);

      // Buttons am Boden anzeigen

      // Button Dokumente dieses Datensatzes
      m_ttBnDokuVwg = new ToolTip();
      m_bnDokuVwg = new System.Windows.Forms.Button();
      // Square 30x30 icon button, placed 5 pixels below the left edge of the group box.
      m_bnDokuVwg.Size = new System.Drawing.Size(yButton, yButton);
      m_bnDokuVwg.BackgroundImage = syneVo.Properties.Resources.DokusKeine16x16;
      m_bnDokuVwg.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
      m_bnDokuVwg.Location = new System.Drawing.Point(m_gbSchnappschuesse.Location.X, m_gbSchnappschuesse.Location.Y + m_gbSchnappschuesse.Height + yAbstand); ;
      m_bnDokuVwg.Click += (sB, eC) =>
      {
        // Any document window opened earlier is closed first, so this form keeps at most one
        // FormDokuVwg open.
        if (m_FormDoku != null)
        {
          m_FormDoku.Close();
          m_FormDoku = null;
        }

        // m_UDVBezeichnerPfad is set only when DokumenteErmitteln found at least one document, and
        // it is cleared on every selection change. Clicking with no documents therefore opens
        // nothing.
        if (!string.IsNullOrWhiteSpace(m_UDVBezeichnerPfad))
        {
          m_FormDoku = new syneVo.FormDokuVwg(m_FormHaupt, DokumentenEbene.Historisierung);
          m_FormDoku.m_UDVBezeichnerPfad = m_UDVBezeichnerPfad;
          m_FormDoku.m_UDVBezeichner = m_UDVBezeichner;
          m_FormDoku.Show();
        }
      };
      m_frmSchnappschuesse.Controls.Add(m_bnDokuVwg);

      // Button Dokumente-Struktur-Speichern
      m_ttBnDokuStruktur = new ToolTip();
      m_bnDokuStruktur = new System.Windows.Forms.Button();
      // Stays hidden until DokumenteStrukturErmitteln counts at least one document under the
      // structure prefix.
      m_bnDokuStruktur.Visible = false;
      m_bnDokuStruktur.Size = new System.Drawing.Size(yButton, yButton);
      m_bnDokuStruktur.BackgroundImage = syneVo.Properties.Resources.Speichern16x16;
      m_bnDokuStruktur.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
      m_bnDokuStruktur.Location = new System.Drawing.Point(m_bnDokuVwg.Location.X + m_bnDokuVwg.Width + 2 * xAbstand, m_bnDokuVwg.Location.Y); ;
      m_bnDokuStruktur.Click += (sB, eC) =>
      {
        DokumenteStrukturSpeichern();
      };
      m_frmSchnappschuesse.Controls.Add(m_bnDokuStruktur);

      // Logo in der unteren rechten Ecke
      m_Logo = new System.Windows.Forms.PictureBox();
      m_Logo.Image = syneVo.Properties.Resources.Cosl_Sys3;
      m_Logo.Name = "pictureBox";
      m_Logo.Size = new System.Drawing.Size(yButton, yButton);
      // The logo is flush with the right edge of the group box, on the same row as the document
      // button.
      m_Logo.Location = new System.Drawing.Point(m_gbSchnappschuesse.Location.X + m_gbSchnappschuesse.Width - yButton, m_bnDokuVwg.Location.Y);
      m_Logo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
      m_Logo.TabStop = false;
      m_Logo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      m_frmSchnappschuesse.Controls.Add(m_Logo);

      // Form Size
      m_frmSchnappschuesse.MinimumSize = new System.Drawing.Size(m_dgSchnappschuesse.Width + 2 * xDgLinks + xAbstand + 200, 200);
      m_frmSchnappschuesse.ClientSize = new System.Drawing.Size(xForm, yForm);

      // Anchors are set after the final ClientSize, so the edge distances they keep are those of
      // the finished layout. The grid stretches only vertically, the group box and the panel
      // stretch both ways, and the buttons and the logo stay on the bottom edge.
      m_dgSchnappschuesse.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
      m_gbSchnappschuesse.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      m_pnlSchnappschuesse.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      m_bnDokuVwg.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
      m_bnDokuStruktur.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
      m_Logo.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

      // Every selection change first resets all state for the previous selection: tooltips, the
      // structure button, the panel contents, the three path fields, the document icon and any
      // open document window. Clearing the selection therefore leaves an empty panel.
      m_dgSchnappschuesse.SelectionChanged += (sC, eC) =>
      {
        // Inhalte loeschen
        m_ttBnDokuVwg.SetToolTip(m_bnDokuVwg, "");
        m_ttBnDokuStruktur.SetToolTip(m_bnDokuStruktur, "");
        m_bnDokuStruktur.Visible = false;
        m_pnlSchnappschuesse.Controls.Clear();
        m_UDVBezeichnerPfad = "";
        m_UDVBezeichner = "";
        m_SQLBezeichnerPfad = "";
        m_bnDokuVwg.Image = syneVo.Properties.Resources.DokusKeine16x16;
        if (m_FormDoku != null)
        {
          m_FormDoku.Close();
          m_FormDoku = null;
        }
        
        // Field data is shown only when exactly one row is selected. FullRowSelect allows several
        // rows to be selected, and in that case the panel stays empty.
        if (m_dgSchnappschuesse.SelectedRows != null &&
            m_dgSchnappschuesse.SelectedRows.Count == 1)
        {
          // Finds the selected row's index by comparing row objects. That index is valid for
          // m_SchnappschuesseAktuell only because both are filled in the same order.
          for (int iZa = 0; iZa < m_dgSchnappschuesse.Rows.Count; iZa++)
          {
            if (m_dgSchnappschuesse.Rows[iZa] == m_dgSchnappschuesse.SelectedRows[0])
            {
              // Field data is loaded once, on first selection. If loading fails, a message is
              // shown and the loop below goes on with whatever m_Felddaten holds.
              if (m_SchnappschuesseAktuell[iZa].m_Felddaten.Count < 1)
              {
                if (!HoleDatenSchnappschuss(m_SchnappschuesseAktuell[iZa]))
                {
                  SYVELIO.MeldungsFenster.Zeigen("Fehler beim Ermitteln der Daten!");
                }
              }

              // yPos is the running vertical offset inside the panel. Each width is computed on
              // first use and reused for every later field.
              int yPos = 0;
              int xWidthUeberschrift2 = 0;
              int xWidthFeldUeberschrift2 = 0;
              int xWidthFeldWert2 = 0;
              string sFeldGruppeAktuell = "";
              foreach (SchnappschussFelddaten szp in m_SchnappschuesseAktuell[iZa].m_Felddaten)
              {
                // Felduerberschrift inkl. Feldgruppe
                if (szp.m_FeldGruppe != sFeldGruppeAktuell)
                {
                  yPos += 2 * yAbstand;

                  sFeldGruppeAktuell = szp.m_FeldGruppe;

                  System.Windows.Forms.Label lblUeberschriftGruppe = new System.Windows.Forms.Label();
                  lblUeberschriftGruppe.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                  lblUeberschriftGruppe.Text = sFeldGruppeAktuell;
                  lblUeberschriftGruppe.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                  lblUeberschriftGruppe.AutoSize = false;
                  if (xWidthUeberschrift2 == 0)
                  {
                    // Example: 400 - 10 = 390 pixels, which spans both the label column and the
                    // value column.
                    xWidthUeberschrift2 = m_gbSchnappschuesse.Width - xLinkerGrenzabstand;  //breite über beide vertikale Spalten also hier die gesamte Breite minus Grenzabstand
                  }
                  lblUeberschriftGruppe.Width = xWidthUeberschrift2;
                  lblUeberschriftGruppe.Location = new System.Drawing.Point(0, yPos);
                  lblUeberschriftGruppe.BackColor = System.Drawing.Color.LightBlue;
                  m_pnlSchnappschuesse.Controls.Add(lblUeberschriftGruppe);

                  yPos += lblUeberschriftGruppe.Height + yAbstand;
                }

                // Feldname
                System.Windows.Forms.Label lblUeberschrift = new System.Windows.Forms.Label();
                lblUeberschrift.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                // A non-blank alias is shown instead of the raw field name.
                lblUeberschrift.Text = !string.IsNullOrWhiteSpace(szp.m_FeldAlias) ? szp.m_FeldAlias : szp.m_Feld;
                if (xWidthFeldUeberschrift2 == 0)
                {
                  // Half the group box width, 400 / 2 = 200, raised to at least 150 by the check
                  // below.
                  xWidthFeldUeberschrift2 = m_gbSchnappschuesse.Width / 2;
                }
                if (xWidthFeldUeberschrift2 < xWidthFeldUeberschrift)
                {
                  xWidthFeldUeberschrift2 = xWidthFeldUeberschrift;
                }
                lblUeberschrift.Width = xWidthFeldUeberschrift2;
                lblUeberschrift.Location = new System.Drawing.Point(0, yPos);
                m_pnlSchnappschuesse.Controls.Add(lblUeberschrift);

                // Feldwert
                System.Windows.Forms.TextBox tbFeldwert = new System.Windows.Forms.TextBox();
                tbFeldwert.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                tbFeldwert.ReadOnly = true;
                tbFeldwert.Text = szp.m_Wert;
                if (xWidthFeldWert2 == 0)
                {
                  // Example: 400 - 10 - 200 = 190 pixels for the value boxes.
                  xWidthFeldWert2 = m_gbSchnappschuesse.Width - xLinkerGrenzabstand - xWidthFeldUeberschrift2;
                }
                tbFeldwert.Width = xWidthFeldWert2;
                tbFeldwert.Location = new System.Drawing.Point(lblUeberschrift.Location.X + lblUeberschrift.Width, yPos);
                tbFeldwert.BackColor = System.Drawing.Color.White;
                m_pnlSchnappschuesse.Controls.Add(tbFeldwert);

                // The row advances by the taller of the label and the textbox.
                yPos += tbFeldwert.Height > lblUeberschrift.Height ? tbFeldwert.Height : lblUeberschrift.Height;
              }

              // Dokumente zum Datensatz ermitteln
              if (DokumenteErmitteln("[" + m_SchnappschuesseAktuell[iZa].m_DatensatzBezeichner + "]") > 0)
              {
                m_UDVBezeichner = m_SchnappschuesseAktuell[iZa].m_DatensatzBezeichner;

                DokumenteStrukturErmitteln();
              }
            }
          }
        }
      };

      m_bnSuchen.Click += (sB, eC) =>
      {
        // Non-blank text filters the grid. Blank text restores the full list.
        if (!string.IsNullOrWhiteSpace(m_tbSuchen.Text))
        {
          // The check is case-insensitive against the last search, so clicking again with the same
          // term leaves the grid and its selection as they are.
          if (m_tbSuchen.Text.ToUpper() != m_letzteSuche.ToUpper())
          {
            m_letzteSuche = m_tbSuchen.Text;

            List<string> lsSuchbegriffe = new List<string>();

            if (m_tbSuchen.Text.Contains(' '))
            {
              // Splits on single spaces. Consecutive spaces give empty terms, and Contains("") is
              // true, so empty terms match every entry.
              lsSuchbegriffe = m_tbSuchen.Text.Split(' ').ToList();
            }
            else
            {
              lsSuchbegriffe.Add(m_tbSuchen.Text);
            }

            // bisherige Anzeigen löschen
            m_SchnappschuesseAktuell.Clear();
            m_dgSchnappschuesse.Rows.Clear();

            // Treffer ermitteln
            foreach (SchnappschussDaten szd in m_Schnappschuesse)
            {
              bool fgTreffer = true;

              // A snapshot matches only if every term occurs in m_Bezeichner, ignoring case
              // through ToUpper. No other column is searched.
              foreach (string s in lsSuchbegriffe)
              {
                if (!szd.m_Bezeichner.ToUpper().Contains(s.ToUpper()))
                {
                  fgTreffer = false;
                  break;
                }
              }

              if (fgTreffer)
              {
                m_SchnappschuesseAktuell.Add(szd);
                m_dgSchnappschuesse.Rows.Add(new object[] { szd.m_Bezeichner, szd.m_Art, szd.m_Datum, szd.m_Uhrzeit, szd.m_Benutzer, szd.m_DatensatzId });
              }
            }
          }
        }
        else
        {
          // Clearing m_letzteSuche means the next non-blank search runs even if it repeats the
          // earlier term.
          m_letzteSuche = "";

          m_SchnappschuesseAktuell.Clear();
          m_dgSchnappschuesse.Rows.Clear();
          foreach (SchnappschussDaten sda in m_Schnappschuesse)
          {
            m_SchnappschuesseAktuell.Add(sda);
            m_dgSchnappschuesse.Rows.Add(new object[] { sda.m_Bezeichner, sda.m_Art, sda.m_Datum, sda.m_Uhrzeit, sda.m_Benutzer, sda.m_DatensatzId });
          }
        }
      };

      DiensteAllgemein.FormPositionLesen(m_frmSchnappschuesse, m_FormHaupt.m_DBParaKunde);

      return true;
    }

    /// <summary>
    ///  Doku zu Bezeichner aus Doku-VWG ermitteln
    /// -------------------------
    /// </summary>
    private long DokumenteErmitteln(string BezeichnerPfad)
    {
      // Counts the T_Dokumente rows whose UDVBezeichnerPfad equals the given path. Returns 0 when
      // no document source is configured and -1 when the query fails. A positive count sets the
      // icon and the tooltip and stores the path in m_UDVBezeichnerPfad.
      long lAnzahlDocs = 0;

      // Runs only if a document database path is set or the alternative source is switched on.
      if (m_FormHaupt.m_DokuVwgMdb != "" ||
          m_FormHaupt.m_fgDokuAlternativ)
      {
        string moeSQL = "SELECT count(*) as Anzahl " +
                        "FROM   T_Dokumente " +
                        "WHERE  UDVBezeichnerPfad = '{0}'";

        // Single quotes are doubled so the path stays inside the SQL string literal.
        moeSQL = string.Format(moeSQL, System.Text.RegularExpressions.Regex.Replace(BezeichnerPfad, "'", "''"));

        // m_fgDokuAlternativ picks the connection, and the same test is repeated for the query,
        // the read and the close, so they all use one connection. On failure the method returns
        // before closing any reader or touching the icon.
        if ((!m_FormHaupt.m_fgDokuAlternativ && !m_FormHaupt.m_DBDoku.SQLAbfrage(moeSQL)) ||
            (m_FormHaupt.m_fgDokuAlternativ && !m_FormHaupt.m_DBDokuAlternativ.SQLAbfrage(moeSQL)))
        {
          return -1;
        }

        if ((!m_FormHaupt.m_fgDokuAlternativ && m_FormHaupt.m_DBDoku.Reader.Read()) ||
            ( m_FormHaupt.m_fgDokuAlternativ && m_FormHaupt.m_DBDokuAlternativ.Reader.Read()))
        {
          lAnzahlDocs += Convert.ToInt32(!m_FormHaupt.m_fgDokuAlternativ ? 
                                          m_FormHaupt.m_DBDoku.Reader["Anzahl"] : 
                                          m_FormHaupt.m_DBDokuAlternativ.Reader["Anzahl"]);
        }

        // The reader is closed so the next query on this connection can run.
        if (!m_FormHaupt.m_fgDokuAlternativ)
        {
          m_FormHaupt.m_DBDoku.Reader.Close();
        }
        else
        {
          m_FormHaupt.m_DBDokuAlternativ.Reader.Close();
        }

        // With zero documents, m_UDVBezeichnerPfad keeps its value, which the selection handler
        // has just cleared.
        if (lAnzahlDocs == 0)
        {
          m_bnDokuVwg.Image = syneVo.Properties.Resources.DokusKeine16x16;
        }
        else
        {
          m_bnDokuVwg.Image = syneVo.Properties.Resources.DokusVorhanden16x16;
          m_UDVBezeichnerPfad = BezeichnerPfad;

          // Tooltip wording is singular for one document and plural for any other count.
          if (lAnzahlDocs == 1)
          {
            m_ttBnDokuVwg.SetToolTip(m_bnDokuVwg, "1 Dokument");
          }
          else
          {
            m_ttBnDokuVwg.SetToolTip(m_bnDokuVwg, lAnzahlDocs.ToString() + " Dokumente");
          }
        }
      }

      return lAnzahlDocs;
    }

    /// <summary>
    ///  Doku zu Struktur-Bezeichner aus Doku-VWG ermitteln
    /// -------------------------
    /// </summary>
    private long DokumenteStrukturErmitteln()
    {
      // Builds a LIKE prefix from m_UDVBezeichnerPfad, so call this after DokumenteErmitteln has
      // returned a positive count. The path is split at '>', and each part loses its square
      // brackets and surrounding spaces.
      long lAnzahlDocs = 0;

      if (m_FormHaupt.m_DokuVwgMdb != "" ||
          m_FormHaupt.m_fgDokuAlternativ)
      {
        string[] szBestandteile = m_UDVBezeichnerPfad.Split('>');
        for (int e = 0; e < szBestandteile.Length; e++)
        {
          szBestandteile[e] = szBestandteile[e].Replace("[", "").Replace("]", "").Trim();
        }

        if (!m_FormHaupt.m_fgDokuAlternativ)
        {
          // Parts are rebuilt in a different form for each source. "[A] > [B]" becomes "[[]A[]] >
          // [[]B[]]" for the default source and stays "[A] > [B]" for the alternative source. Only
          // the default source gets the brackets escaped for LIKE.
          m_SQLBezeichnerPfad = "[[]" + szBestandteile[0] + "[]]";
        }
        else
        {
          m_SQLBezeichnerPfad = "[" + szBestandteile[0] + "]";
        }
          
        if (szBestandteile.Length > 1)
        {
          for (int f = 1; f < szBestandteile.Length; f++)
          {
            if (!m_FormHaupt.m_fgDokuAlternativ)
            {
              m_SQLBezeichnerPfad += " > [[]" + szBestandteile[f] + "[]]";
            }
            else
            {
              m_SQLBezeichnerPfad += " > [" + szBestandteile[f] + "]";
            }
          }
        }

        // The trailing % counts every document whose path starts with the rebuilt path, that is,
        // the record itself and everything stored beneath it.
        string moeSQL = "SELECT count(*) as Anzahl " +
                        "FROM   T_Dokumente " +
                        "WHERE  UDVBezeichnerPfad LIKE '{0}%'";

        // Single quotes are doubled so the pattern stays inside the SQL string literal.
        moeSQL = string.Format(moeSQL, m_SQLBezeichnerPfad.Replace("'", "''"));

        // The generated SQL is logged only when debugging is on and a logger exists.
        if (m_fgDebug && m_Log != null)
        {
          m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("        \t  Struktur Bezeichner SQL: {0}", moeSQL));
        }

        if ((!m_FormHaupt.m_fgDokuAlternativ && !m_FormHaupt.m_DBDoku.SQLAbfrage(moeSQL)) ||
            (m_FormHaupt.m_fgDokuAlternativ && !m_FormHaupt.m_DBDokuAlternativ.SQLAbfrage(moeSQL)))
        {
          return -1;
        }

        if ((!m_FormHaupt.m_fgDokuAlternativ && m_FormHaupt.m_DBDoku.Reader.Read()) ||
             (m_FormHaupt.m_fgDokuAlternativ && m_FormHaupt.m_DBDokuAlternativ.Reader.Read()))
        {
          lAnzahlDocs += Convert.ToInt32(!m_FormHaupt.m_fgDokuAlternativ ? 
                                          m_FormHaupt.m_DBDoku.Reader["Anzahl"] : 
                                          m_FormHaupt.m_DBDokuAlternativ.Reader["Anzahl"]);
        }

        if (!m_FormHaupt.m_fgDokuAlternativ)
        {
          m_FormHaupt.m_DBDoku.Reader.Close();
        }
        else
        {
          m_FormHaupt.m_DBDokuAlternativ.Reader.Close();
        }
          
        // The save button is shown only for a positive count. On -1 the method has already
        // returned, leaving the button hidden as the selection handler set it.
        if (lAnzahlDocs == 0)
        {
          m_bnDokuStruktur.Visible = false;
        }
        else
        {
          m_bnDokuStruktur.Visible = true;

          if (lAnzahlDocs == 1)
          {
            m_ttBnDokuStruktur.SetToolTip(m_bnDokuStruktur, "1 Dokument in Struktur zum Speichern");
          }
          else
          {
            m_ttBnDokuStruktur.SetToolTip(m_bnDokuStruktur, lAnzahlDocs.ToString() + " Dokumente in Struktur zum Speichern");
          }
        }
      }

      return lAnzahlDocs;
    }

  }
}
