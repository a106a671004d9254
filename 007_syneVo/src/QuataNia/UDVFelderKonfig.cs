/*
 * Sets up the fields of one user-defined table, which the user picks as the single selected row in
 * the main window's grid. Ausfuehren checks the mode and the selection, then shows a small modal
 * dialog whose checkboxes choose which updates to make. On OK, FelderKonfigurieren connects to the
 * table's own data source and reads only its column list. It groups the columns around marker
 * columns whose names contain UDVGRP_ and queues UPDATE statements against T_Sachdaten_Felder,
 * which run in one transaction on the main window's parameter database. Beenden closes the dialog,
 * saving its position, and closes the data source connection; it can run several times per
 * session. A debug log in the temp folder records each run and is opened in Notepad at the end.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace QuataNia
{
    /// <summary>
    /// Holds the state of one configuration run: the selected table id, the dialog controls, the
    /// option flags copied from the checkboxes, the queued SQL and the connection to the table's
    /// data source. The main window is passed to the constructor, and the work is driven through
    /// Ausfuehren.
    /// </summary>
    public class UDVFelderKonfig
    {
        // *****
        // globale Variablen
        // *****
        syneVo.FormHaupt                 m_FormHaupt;

        /// <summary>
        /// Debug-level log that writes to m_LogDatei; OeffneLog closes it.
        /// </summary>
        SYVELIO.Log                         m_Log;
        string                          m_LogDatei;
        /// <summary>
        /// Requests that the log be opened at the end; m_fgLogAngezeigt below makes sure Notepad
        /// starts at most once per instance.
        /// </summary>
        bool                            m_fgZeigeLog;
        bool                            m_fgLogAngezeigt;
        /// <summary>
        /// Set once m_DB has been closed; it only keeps the closing debug entry from being written
        /// again.
        /// </summary>
        bool                            m_fgVerbindungenGeschlossen;

        /// <summary>
        /// Connection to the data source named in the table info, opened by DatenQuelleVerbinden.
        /// It is used only to read columns (here and in HoleGruppenname), never for the updates.
        /// </summary>
        SYVELIO.DBFactory                   m_DB;
        /// <summary>
        /// UPDATE statements built by FelderKonfigurieren and run by SQLsAusfuehren. The list is
        /// replaced with a new one on each run, so a second OK click does not run the earlier
        /// statements again.
        /// </summary>
        List<string>                    m_SQLs;

        /// <summary>
        /// Trimmed value of the Id cell in the selected grid row. After quote doubling it is the
        /// key in every WHERE TabellenId clause.
        /// </summary>
        string                          m_TabId;
        /// <summary>
        /// Filled for m_TabId on each run. It supplies DatenQuelle and the SQL whose columns are
        /// inspected.
        /// </summary>
        syneVo.TabellenInfo              m_TabellenInfo;

        /// <summary>
        /// Created in FormUDVFelderKonfigAufbauen and set back to null by FormSchliessen; the null
        /// checks in the handlers and in the VisibleChanged lambda rely on that.
        /// </summary>
        Form                            m_FormUDVFelderKonfig;

        /// <summary>
        /// Dialog controls; FormUDVFelderKonfigAufbauen creates them anew each time it runs.
        /// </summary>
        GroupBox                        m_Tabelle;
        Label                           m_lblTabId;
        TextBox                         m_tbTabId;

        GroupBox                        m_Konfig;
        CheckBox                        m_cbGruppen;
        CheckBox                        m_cbNummern;
        CheckBox                        m_cbBemerkung;
        CheckBox                        m_cbUnsichtbar;
        CheckBox                        m_cbApps;

        Button                          m_btnOK;
        Button                          m_btnAbbrechen;
        PictureBox                      m_Logo;

        //*****
        // Flags
        //*****
        bool                            m_fgGruppen;
        /// <summary>
        /// Copies of the checkbox states, taken in btnOK_Click before the statements are built.
        /// </summary>
        bool                            m_fgNummern;
        bool                            m_fgBemerkung;
        bool                            m_fgUnsichtbar;
        bool                            m_fgApps;
        /// <summary>
        /// True when the first result column is a group marker, meaning each marker names the
        /// fields after it; false means a marker names the fields before it. It is set again on
        /// each run from column 0.
        /// </summary>
        bool                            m_fgGruppenNameVorne;

        //*************************************************************************
        // Konstruktor
        //*************************************************************************
        public UDVFelderKonfig(syneVo.FormHaupt FormHauptEin)
        {
            // *****
            // globale Variablen
            // *****
            m_LogDatei = Path.Combine(Path.GetTempPath(), string.Format("UDVFelderKonfig_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
            // The file name above carries the creation time with each part zero-padded to two
            // digits, so each instance gets its own file in the temp folder. Two instances created
            // in the same second get the same name.
            m_Log = new SYVELIO.Log(m_LogDatei, SYVELIO.Log.Stufe.Debug);
            m_fgZeigeLog = false;
            m_fgLogAngezeigt = false;
            m_fgVerbindungenGeschlossen = false;

            // Every access to the grid, the mode and the parameter databases goes through this
            // main window reference.
            m_FormHaupt = FormHauptEin;
            m_SQLs = new List<string>();
        }

        //*************************************************************************
        // Ausführen
        //*************************************************************************
        public bool Ausfuehren()
        {
            // Outside write mode only a message is shown and true is returned, so the caller sees
            // no error. Nothing has been opened yet, so no log entry or cleanup is needed.
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return true;
            }

            DataGridViewSelectedRowCollection rows = m_FormHaupt.m_DataGrid.SelectedRows;

            // Zero or several selected rows are rejected with false, because the Id of exactly one
            // row is needed.
            if (rows.Count != 1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Bitte wählen Sie genau einen Datensatz!"));
                return false;
            }

            // Looks up the grid column named Id; -1 means it is not there.
            int idxTabId = syneVo.Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Id", true);
            if (idxTabId == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte 'Id' nicht finden!"));
                return false;
            }

            // The Id is trimmed so blanks around the cell value don't end up in the WHERE clauses.
            m_TabId = rows[0].Cells[idxTabId].Value.ToString().Trim();

            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Debug, string.Format("  ------\t-------------------"));
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Debug, string.Format("  START:\t- UDVFELDERKONFIG -"));
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Debug, string.Format("        \t  Tabellen Id: {0}", m_TabId));

            // If building the dialog fails, the exception has already been logged inside
            // FormUDVFelderKonfigAufbauen; the dialog is then skipped and the log requested.
            if (!FormUDVFelderKonfigAufbauen())
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Die Form konnte nicht aufgebaut werden!"));
                m_fgZeigeLog = true;
            }
            else
            {
                // The form was already shown with Show() while it was built, and Windows Forms
                // throws when ShowDialog is called on a visible form, so it is hidden first.
                m_FormUDVFelderKonfig.Visible = false;
                // Mono sperrt beim ShowDialog alle offenen Fenster, auch dieses schon einmal gezeigte: beim Anzeigen freigeben
                m_FormUDVFelderKonfig.VisibleChanged += (s, e) => { if (m_FormUDVFelderKonfig != null && m_FormUDVFelderKonfig.Visible) m_FormUDVFelderKonfig.Enabled = true; };
                // ShowDialog blocks until the dialog closes; the real work happens in btnOK_Click
                // while the dialog is open.
                if (m_FormUDVFelderKonfig.ShowDialog() == DialogResult.Cancel)
                {
                    m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Debug, string.Format("        \t  Abbruch durch Benutzer."));
                }
            }

            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Debug, string.Format("  ENDE: \t- UDVFELDERKONFIG -"));
            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Debug, string.Format("  ------\t-------------------"));

            // Set after every run that gets this far, so the log is opened each time, not only
            // after errors.
            m_fgZeigeLog = true;

            // OeffneLog closes the log before showing it. Beenden then closes the dialog if it is
            // still open, and the data source connection.
            OeffneLog();
            Beenden();

            return true;
        }

        //*************************************************************************
        // FormUDVFelderKonfigAufbauen
        //*************************************************************************
        bool FormUDVFelderKonfigAufbauen()
        {
            // Builds all controls in code from fixed pixel constants. Any exception is logged and
            // reported as false, so Ausfuehren can skip the dialog.
            try
            {
                // *****
                // konstante Variablen
                // *****
                int CONST_FORM_HEIGHT = 330;
                int CONST_FORM_WEIGHT = 560;
                int CONST_HAND_RAND = 20;
                int CONST_LINE = 20;
                int CONST_VERT_RAND = 10;
                int CONST_VERT_SPACE = 10;
                int CONST_VERT_ZEILE = 50;
                int CONST_VERT_ZEILE_BREIT = 330;
                int CONST_HAND_ZEILE = 50;

                int CONST_GROUP_HEIGHT = 190;
                int CONST_BUTTON_HEIGHT = 30;
                // *****
                // Form
                // *****
                m_FormUDVFelderKonfig = new Form();
                m_FormUDVFelderKonfig.Name = "FormUDVFelderKonfig";
                m_FormUDVFelderKonfig.MaximizeBox = false;
                m_FormUDVFelderKonfig.MinimizeBox = false;
                // Equal minimum and maximum sizes, a hidden grip and no maximize or minimize box
                // keep the dialog at 560 by 330; CONST_FORM_WEIGHT supplies the width.
                m_FormUDVFelderKonfig.MaximumSize = new Size(CONST_FORM_WEIGHT, CONST_FORM_HEIGHT);
                m_FormUDVFelderKonfig.MinimumSize = new Size(CONST_FORM_WEIGHT, CONST_FORM_HEIGHT);
                m_FormUDVFelderKonfig.SizeGripStyle = SizeGripStyle.Hide;
                m_FormUDVFelderKonfig.Text = "UDV Felder konfigurieren";
                m_FormUDVFelderKonfig.Icon = syneVo.Properties.Resources.Home;
                m_FormUDVFelderKonfig.Show();                                                   // Das 'Show' ist ganz besonders wichtig, wenn das Programm im Debug-Modus gestartet wird.
                                                                                                // Wenn das Programm im Release gestartet wird und auch beim Debuggen,
                                                                                                // so muss das Show nicht unbedingt da sein, es sei denn, die OnXXX müssen laufen.
                                                                                                // Bsp. ist der Logo-Pic nicht zuweisbar!
                m_FormUDVFelderKonfig.Size = new Size(CONST_FORM_WEIGHT, CONST_FORM_HEIGHT);    // durch das zweite Size wird erst die endgültige Größe zugewiesen!
                // FormClosing is hooked so that closing by any route, including the title bar
                // button, runs Beenden.
                m_FormUDVFelderKonfig.FormClosing += new FormClosingEventHandler(FormUDVFelderKonfig_Close);

                // *****
                // Form: Tabelle
                // *****
                m_Tabelle = new GroupBox();
                m_Tabelle.Text = "Tabelle";
                m_Tabelle.Location = new Point(CONST_HAND_RAND, CONST_LINE);
                // Table group width is 50 + 330 + 20 = 400 pixels: room for the label column, the
                // 330-pixel text box and a right margin. The group sits at (20, 20) and is 50
                // pixels high.
                m_Tabelle.Width = CONST_VERT_ZEILE + CONST_VERT_ZEILE_BREIT + CONST_HAND_RAND;
                m_Tabelle.Height = CONST_HAND_ZEILE;
                m_FormUDVFelderKonfig.Controls.Add(m_Tabelle);

                m_lblTabId = new Label();
                m_lblTabId.Location = new Point(CONST_HAND_RAND, CONST_LINE);
                m_lblTabId.Text = "Id:";
                m_lblTabId.AutoSize = true;
                m_Tabelle.Controls.Add(m_lblTabId);

                m_tbTabId = new TextBox();
                // Read-only, because the Id comes from the grid selection and cannot be changed
                // here.
                m_tbTabId.ReadOnly = true;
                m_tbTabId.Location = new Point(CONST_VERT_ZEILE, m_lblTabId.Location.Y);
                m_tbTabId.Width = CONST_VERT_ZEILE_BREIT;
                m_tbTabId.Text = m_TabId;
                m_Tabelle.Controls.Add(m_tbTabId);

                // *****
                // Form: Konfiguration
                // *****
                m_Konfig = new GroupBox();
                m_Konfig.Text = "Automatische Feldkonfiguration";
                // Placed 10 pixels below the table group, at y = 20 + 50 + 10 = 80, with the same
                // 400-pixel width and a height of 190.
                m_Konfig.Location = new Point(CONST_HAND_RAND, m_Tabelle.Location.Y + m_Tabelle.Height + CONST_VERT_SPACE);
                m_Konfig.Width = m_Tabelle.Width;
                m_Konfig.Height = CONST_GROUP_HEIGHT;
                m_FormUDVFelderKonfig.Controls.Add(m_Konfig);

                m_cbGruppen = new CheckBox();
                // All five options start checked.
                m_cbGruppen.Checked = true;
                m_cbGruppen.Text = "Gruppennamen";
                // Each checkbox is 400 − 2 × 20 = 360 pixels wide, leaving a 20-pixel margin on
                // each side.
                m_cbGruppen.Width = m_Konfig.Width - 2 * CONST_HAND_RAND;
                m_cbGruppen.Location = new Point(CONST_HAND_RAND, CONST_LINE);
                m_Konfig.Controls.Add(m_cbGruppen);

                m_cbNummern = new CheckBox();
                m_cbNummern.Checked = true;
                m_cbNummern.Text = "Feldnummerierung";
                m_cbNummern.Width = m_Konfig.Width - 2 * CONST_HAND_RAND;
                // Each checkbox sits 10 pixels below the previous one, using that checkbox's
                // actual Height, so the stack follows the default control height.
                m_cbNummern.Location = new Point(CONST_HAND_RAND, m_cbGruppen.Location.Y + m_cbGruppen.Height + CONST_VERT_SPACE);
                m_Konfig.Controls.Add(m_cbNummern);

                m_cbBemerkung = new CheckBox();
                m_cbBemerkung.Checked = true;
                m_cbBemerkung.Text = "Bemerkungsfelder";
                m_cbBemerkung.Width = m_Konfig.Width - 2 * CONST_HAND_RAND;
                m_cbBemerkung.Location = new Point(CONST_HAND_RAND, m_cbNummern.Location.Y + m_cbNummern.Height + CONST_VERT_SPACE);
                m_Konfig.Controls.Add(m_cbBemerkung);

                m_cbUnsichtbar = new CheckBox();
                m_cbUnsichtbar.Checked = true;
                m_cbUnsichtbar.Text = "Unsichtbar";
                m_cbUnsichtbar.Width = m_Konfig.Width - 2 * CONST_HAND_RAND;
                m_cbUnsichtbar.Location = new Point(CONST_HAND_RAND, m_cbBemerkung.Location.Y + m_cbBemerkung.Height + CONST_VERT_SPACE);
                m_Konfig.Controls.Add(m_cbUnsichtbar);

                m_cbApps = new CheckBox();
                m_cbApps.Checked = true;
                m_cbApps.Text = "UDV Apps";
                m_cbApps.Width = m_Konfig.Width - 2 * CONST_HAND_RAND;
                m_cbApps.Location = new Point(CONST_HAND_RAND, m_cbUnsichtbar.Location.Y + m_cbUnsichtbar.Height + CONST_VERT_SPACE);
                m_Konfig.Controls.Add(m_cbApps);

                // *****
                // Form: Button 'OK'
                // *****
                m_btnOK = new Button();
                // The OK button sits to the right of the group boxes, at x = 20 + 400 + 10 = 430
                // and y = 20 + 10 / 2 = 25.
                m_btnOK.Location = new Point(m_Tabelle.Location.X + m_Tabelle.Width + CONST_VERT_RAND, CONST_LINE + CONST_VERT_SPACE / 2);
                m_btnOK.Click += new EventHandler(btnOK_Click);
                // The width is whatever client width remains after 430 pixels and a 20-pixel right
                // margin: ClientSize.Width − 400 − 40 − 10. ClientSize here reflects the second
                // Size assignment above.
                m_btnOK.Width = m_FormUDVFelderKonfig.ClientSize.Width - m_Tabelle.Width - 2 * CONST_HAND_RAND - CONST_VERT_RAND;
                m_btnOK.Height = CONST_BUTTON_HEIGHT;
                m_btnOK.Text = "OK";
                m_FormUDVFelderKonfig.Controls.Add(m_btnOK);

                // *****
                // Form: Button 'Abbrechen'
                // *****
                m_btnAbbrechen = new Button();
                // Abbrechen goes 10 pixels below OK, with the same width and the 30-pixel height.
                m_btnAbbrechen.Location = new Point(m_btnOK.Location.X, m_btnOK.Location.Y + m_btnOK.Height + CONST_VERT_SPACE);
                m_btnAbbrechen.Click += new EventHandler(btnAbbrechen_Click);
                m_btnAbbrechen.Width = m_btnOK.Width;
                m_btnAbbrechen.Height = CONST_BUTTON_HEIGHT;
                m_btnAbbrechen.Text = "Abbrechen";
                m_FormUDVFelderKonfig.Controls.Add(m_btnAbbrechen);

                // *****
                // m_Logo
                // *****
                m_Logo = new PictureBox();
                // The logo is a square whose side equals the OK button width. It is anchored
                // bottom-right and placed so its bottom edge is 20 pixels above the bottom of the
                // client area.
                m_Logo.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                m_Logo.Image = syneVo.Properties.Resources.Cosl_Sys3;
                m_Logo.Location = new Point(m_btnOK.Location.X, m_FormUDVFelderKonfig.ClientSize.Height - m_btnOK.Width - CONST_LINE);
                m_Logo.Name = "pictureBox";
                m_Logo.Size = new Size(m_btnOK.Width, m_btnOK.Width);
                m_Logo.SizeMode = PictureBoxSizeMode.CenterImage;
                m_Logo.TabIndex = 3;
                m_Logo.TabStop = false;
                // This later assignment overrides CenterImage above, so the image is stretched to
                // fill the square.
                m_Logo.SizeMode = PictureBoxSizeMode.StretchImage;
                m_FormUDVFelderKonfig.Controls.Add(m_Logo);

                // *****
                // Position Form lesen und Positionierung
                // *****
                syneVo.DiensteAllgemein.FormPositionLesen(m_FormUDVFelderKonfig, m_FormHaupt.m_DBParaKunde);
            }
            catch (Exception e)
            {
                // e.ToString() also puts the exception type and stack trace into the log.
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("Beim Erzeugen der Form ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n{0}\r\n", e.ToString()));
                return false;
            }

            return true;
        }

        //*************************************************************************
        // btnOK_Click
        //*************************************************************************
        void btnOK_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal form makes ShowDialog end once this handler returns,
            // so the configuration below still runs while the dialog is open.
            if (m_FormUDVFelderKonfig != null)
            {
                m_FormUDVFelderKonfig.DialogResult = DialogResult.OK;
            }

            // PflichtFelderGefuellt always returns true, so execution always continues past this
            // check.
            if (!PflichtFelderGefuellt())
            {
                SYVELIO.MeldungsFenster.Zeigen("Bitte füllen Sie die mit * gekennzeichneten Felder!");
                return;
            }

            // The checkbox states are copied into fields, so FelderKonfigurieren reads flags
            // rather than the controls.
            if (m_cbGruppen.Checked)
                m_fgGruppen = true;
            else
                m_fgGruppen = false;
            if (m_cbNummern.Checked)
                m_fgNummern = true;
            else
                m_fgNummern = false;
            if (m_cbBemerkung.Checked)
                m_fgBemerkung = true;
            else
                m_fgBemerkung = false;
            if (m_cbUnsichtbar.Checked)
                m_fgUnsichtbar = true;
            else
                m_fgUnsichtbar = false;
            if (m_cbApps.Checked)
                m_fgApps = true;
            else
                m_fgApps = false;

            // The using block disposes the WarteMausZeiger on every exit, including the early
            // return after a failure.
            using (new SYVELIO.WarteMausZeiger(m_FormHaupt))
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Debug, string.Format("  --- Beginne automatische Konfiguration ---"));
                // On failure the error is logged and the log requested. The dialog still closes,
                // because DialogResult was already set above.
                if (!FelderKonfigurieren())
                {
                    m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Beim Konfigurieren der Felder ist ein Fehler aufgetreten!"));
                    m_fgZeigeLog = true;
                    return;
                }
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Debug, string.Format("  --- Ende automatische Konfiguration ---"));
            }
        }

        //*************************************************************************
        // btnAbbrechen_Click
        //*************************************************************************
        void btnAbbrechen_Click(object sender, EventArgs e)
        {
            // Cancel is set before Beenden closes the form, so ShowDialog in Ausfuehren reports
            // the abort.
            if (m_FormUDVFelderKonfig != null)
            {
                m_FormUDVFelderKonfig.DialogResult = DialogResult.Cancel;
            }

            Beenden();
        }

        //*************************************************************************
        // FormUDVFelderKonfig_Close
        //*************************************************************************
        void FormUDVFelderKonfig_Close(object sender, FormClosingEventArgs e)
        {
            // Runs whenever the dialog closes. Calling Beenden here saves the position and closes
            // the connection when the user closes through the title bar, which bypasses both
            // buttons.
            if (m_FormUDVFelderKonfig != null)
            {
                m_FormUDVFelderKonfig.DialogResult = DialogResult.Cancel;
            }

            Beenden();
        }

        //*************************************************************************
        // PflichtFelderGefuellt
        //*************************************************************************
        bool PflichtFelderGefuellt()
        {
            // Accepts every state; none of the dialog's controls is treated as a required field.
            return true;
        }

        //*************************************************************************
        // SqlText
        //*************************************************************************
        static string SqlText(string wert)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. a'b
            // becomes a''b; null is returned as null.
            return wert == null ? null : wert.Replace("'", "''");
        }

        //*************************************************************************
        // FelderKonfigurieren
        //*************************************************************************
        bool FelderKonfigurieren()
        {
            // A fresh TabellenInfo is filled for the table id on each run, then used below for the
            // data source and the SQL.
            m_TabellenInfo = new syneVo.TabellenInfo();

            m_FormHaupt.TabellenInfoLesen(m_TabId, ref m_TabellenInfo);

            // Connects m_DB to the table's own data source, which can differ from the parameter
            // database that receives the updates.
            if (!DatenQuelleVerbinden(m_TabellenInfo.DatenQuelle))
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Verbindung zu Datenquelle fehlgeschlagen:  {0}", m_TabellenInfo.DatenQuelle));
                return false;
            }

            // WHERE 1 = 2 is never true, so the query returns the column list of the table's SQL
            // with no rows. Wrapping it in parentheses requires that SQL to be usable as a
            // subquery by the data source.
            string sql = string.Format("SELECT * FROM ({0}) WHERE 1 = 2",
                                       m_TabellenInfo.SQL);

            if (!m_DB.SQLAbfrage(sql))
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql));
                if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                    m_DB.Reader.Close();
                return false;
            }

            // The list is rebuilt here so that statements from a previous OK click are not run
            // again.
            m_SQLs = new List<string>();

            // Collects upper-cased, quote-escaped column names since the last group flush. The
            // batch is written out at each marker and once more after the loop.
            List<string> sichtbareFeldnamen = new List<string>();

            // Holds the original-case name of the marker whose group applies to the current batch.
            // It stays empty until a marker is seen, which leads to the group Allgemein.
            string gruppennameVorne = "";

            // The table id is escaped once and reused in every statement.
            string tabId = SqlText(m_TabId);

            for (int i = 0; i < m_DB.Reader.FieldCount; i++)
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Debug, string.Format("        \t  Feld: {0}", m_DB.Reader.GetName(i)));

                // 2022-11-02: prüfen, ob der Gruppenanme im View vor das Feld geschreiben worden ist
                if (i == 0)
                {
                    // kommt der Gruppenname im View vor den dazugehörigen Feldnamen, oder direkt dahinter?
                    if (m_DB.Reader.GetName(i).ToUpper().Contains("UDVGRP_"))
                        m_fgGruppenNameVorne = true;
                    else
                        m_fgGruppenNameVorne = false;

                    // Only column 0 decides the layout for the whole query. If it is a marker,
                    // markers come before their fields, and this first marker becomes the current
                    // group.
                    if (m_fgGruppenNameVorne)
                        gruppennameVorne = m_DB.Reader.GetName(i);
                }

                // The marker column itself is added to the batch before the check below, so it is
                // numbered with its batch and then hidden by the UDVGRP_ block in the same flush.
                sichtbareFeldnamen.Add(SqlText(m_DB.Reader.GetName(i).ToUpper()));

                // Markers are found regardless of case by upper-casing the name. Example with
                // markers after their fields, columns A, B, UDVGRP_Stamm, C: at UDVGRP_Stamm the
                // batch A, B, UDVGRP_STAMM gets group Stamm and indexes 10, 20, 30. C is left for
                // the final flush, which still uses Stamm.
                if (m_DB.Reader.GetName(i).ToUpper().Contains("UDVGRP_"))
                {
                    // When the name follows its fields, gruppennameVorne is replaced by the
                    // current group column before the batch is written. Otherwise it is replaced
                    // after the batch, so the following fields get this group.
                    if (!m_fgGruppenNameVorne)
                        gruppennameVorne = m_DB.Reader.GetName(i);

                    // Replace strips the prefix from the original-case name and is case-sensitive,
                    // e.g. UDVGRP_Stamm gives Stamm. A marker named only UDVGRP_ gives an empty
                    // name and falls back to Allgemein below.
                    string feldGruppe = SqlText(gruppennameVorne.Replace("UDVGRP_", ""));

                    if (string.IsNullOrWhiteSpace(feldGruppe))
                        feldGruppe = "Allgemein";

                    // Index numbering restarts for each group and steps by 10: 10, 20, 30.
                    int feldNr = 0;

                    // Statements are appended in a fixed order and run in that order, so later
                    // updates to the same field win. A field in an UNSICHTBAR group first gets its
                    // number and then FeldIndex 0; a marker first gets its batch's group and then
                    // 99-Unsichtbar.
                    foreach (string feldnameSichtbar in sichtbareFeldnamen)
                    {
                        feldNr += 10;

                        if (m_fgGruppen)
                            m_SQLs.Add(string.Format("UPDATE T_Sachdaten_Felder SET FeldGruppe = '{0}' WHERE TabellenId = '{1}' AND FeldName = '{2}'", feldGruppe, tabId, feldnameSichtbar));

                        if (m_fgNummern)
                            m_SQLs.Add(string.Format("UPDATE T_Sachdaten_Felder SET FeldIndex = {0} WHERE TabellenId = '{1}' AND FeldName = '{2}'", feldNr.ToString(), tabId, feldnameSichtbar));

                        // Any field whose name contains BEMERKUNG is switched to a multi-line
                        // input.
                        if (m_fgBemerkung && feldnameSichtbar.ToUpper().Contains("BEMERKUNG"))
                            m_SQLs.Add(string.Format("UPDATE T_Sachdaten_Felder SET Steuerelement = 'Eingabefeld_mehrzeilig' WHERE TabellenId = '{0}' AND FeldName = '{1}'", tabId, feldnameSichtbar));

                        // App visibility is set only for ordinary fields in a group whose name
                        // does not contain UNSICHTBAR; marker columns never get it.
                        if (m_fgApps && !feldGruppe.ToUpper().Contains("UNSICHTBAR") && !feldnameSichtbar.ToUpper().Contains("UDVGRP_"))
                            m_SQLs.Add(string.Format("UPDATE T_Sachdaten_Felder SET App_sichtbar = -1 WHERE TabellenId = '{0}' AND FeldName = '{1}'", tabId, feldnameSichtbar));

                        // A group whose name contains UNSICHTBAR in any case hides its fields,
                        // makes them non-editable and sets their index to 0.
                        if (feldGruppe.ToUpper().Contains("UNSICHTBAR"))
                        {
                            m_SQLs.Add(string.Format("UPDATE T_Sachdaten_Felder SET sichtbar = 0 WHERE TabellenId = '{0}' AND FeldName = '{1}'", tabId, feldnameSichtbar));
                            m_SQLs.Add(string.Format("UPDATE T_Sachdaten_Felder SET editierbar = 0 WHERE TabellenId = '{0}' AND FeldName = '{1}'", tabId, feldnameSichtbar));
                            m_SQLs.Add(string.Format("UPDATE T_Sachdaten_Felder SET FeldIndex = 0 WHERE TabellenId = '{0}' AND FeldName = '{1}'", tabId, feldnameSichtbar));
                        }

                        // den/die Gruppen-Feld(er) auf unsichtbar setzen
                        if (feldnameSichtbar.ToUpper().Contains("UDVGRP_"))
                        {
                            // Marker columns are moved to group 99-Unsichtbar, hidden, made
                            // non-editable and given index 0, whichever batch they end up in.
                            m_SQLs.Add(string.Format("UPDATE T_Sachdaten_Felder SET FeldGruppe = '99-Unsichtbar' WHERE TabellenId = '{0}' AND FeldName = '{1}'", tabId, feldnameSichtbar));
                            m_SQLs.Add(string.Format("UPDATE T_Sachdaten_Felder SET sichtbar = 0 WHERE TabellenId = '{0}' AND FeldName = '{1}'", tabId, feldnameSichtbar));
                            m_SQLs.Add(string.Format("UPDATE T_Sachdaten_Felder SET editierbar = 0 WHERE TabellenId = '{0}' AND FeldName = '{1}'", tabId, feldnameSichtbar));
                            m_SQLs.Add(string.Format("UPDATE T_Sachdaten_Felder SET FeldIndex = 0 WHERE TabellenId = '{0}' AND FeldName = '{1}'", tabId, feldnameSichtbar));
                        }
                    }

                    // The batch is emptied so the next group's numbering starts again at 10.
                    sichtbareFeldnamen.Clear();

                    // With markers before their fields, the current marker becomes the group for
                    // the fields that follow. Example UDVGRP_Stamm, A, B, UDVGRP_Extra, C: the
                    // first batch is just the leading marker; then A, B, UDVGRP_EXTRA go into
                    // group Stamm with 10, 20, 30; then C goes into group Extra with 10 in the
                    // final flush.
                    if (m_fgGruppenNameVorne)
                        gruppennameVorne = m_DB.Reader.GetName(i);
                }
            }

            // der Rest der Sichtbaren Felder
            if (sichtbareFeldnamen.Count > 0)
            {
                // Flushes the fields after the last marker with the same rules as inside the loop.
                // If the query has no marker at all, every column lands here with group Allgemein.
                string feldGruppe = SqlText(gruppennameVorne.Replace("UDVGRP_", ""));

                if (string.IsNullOrWhiteSpace(feldGruppe))
                    feldGruppe = "Allgemein";

                int feldNr = 0;

                foreach (string feldnameSichtbar in sichtbareFeldnamen)
                {
                    feldNr += 10;

                    if (m_fgGruppen)
                        m_SQLs.Add(string.Format("UPDATE T_Sachdaten_Felder SET FeldGruppe = '{0}' WHERE TabellenId = '{1}' AND FeldName = '{2}'", feldGruppe, tabId, feldnameSichtbar));

                    if (m_fgNummern)
                        m_SQLs.Add(string.Format("UPDATE T_Sachdaten_Felder SET FeldIndex = {0} WHERE TabellenId = '{1}' AND FeldName = '{2}'", feldNr.ToString(), tabId, feldnameSichtbar));

                    if (m_fgBemerkung && feldnameSichtbar.ToUpper().Contains("BEMERKUNG"))
                        m_SQLs.Add(string.Format("UPDATE T_Sachdaten_Felder SET Steuerelement = 'Eingabefeld_mehrzeilig' WHERE TabellenId = '{0}' AND FeldName = '{1}'", tabId, feldnameSichtbar));

                    if (m_fgApps && !feldGruppe.ToUpper().Contains("UNSICHTBAR") && !feldnameSichtbar.ToUpper().Contains("UDVGRP_"))
                        m_SQLs.Add(string.Format("UPDATE T_Sachdaten_Felder SET App_sichtbar = -1 WHERE TabellenId = '{0}' AND FeldName = '{1}'", tabId, feldnameSichtbar));

                    if (feldGruppe.ToUpper().Contains("UNSICHTBAR"))
                    {
                        m_SQLs.Add(string.Format("UPDATE T_Sachdaten_Felder SET sichtbar = 0 WHERE TabellenId = '{0}' AND FeldName = '{1}'", tabId, feldnameSichtbar));
                        m_SQLs.Add(string.Format("UPDATE T_Sachdaten_Felder SET editierbar = 0 WHERE TabellenId = '{0}' AND FeldName = '{1}'", tabId, feldnameSichtbar));
                        m_SQLs.Add(string.Format("UPDATE T_Sachdaten_Felder SET FeldIndex = 0 WHERE TabellenId = '{0}' AND FeldName = '{1}'", tabId, feldnameSichtbar));
                    }

                    // den/die Gruppen-Feld(er) auf unsichtbar setzen
                    if (feldnameSichtbar.ToUpper().Contains("UDVGRP_"))
                    {
                        m_SQLs.Add(string.Format("UPDATE T_Sachdaten_Felder SET FeldGruppe = '99-Unsichtbar' WHERE TabellenId = '{0}' AND FeldName = '{1}'", tabId, feldnameSichtbar));
                        m_SQLs.Add(string.Format("UPDATE T_Sachdaten_Felder SET sichtbar = 0 WHERE TabellenId = '{0}' AND FeldName = '{1}'", tabId, feldnameSichtbar));
                        m_SQLs.Add(string.Format("UPDATE T_Sachdaten_Felder SET editierbar = 0 WHERE TabellenId = '{0}' AND FeldName = '{1}'", tabId, feldnameSichtbar));
                        m_SQLs.Add(string.Format("UPDATE T_Sachdaten_Felder SET FeldIndex = 0 WHERE TabellenId = '{0}' AND FeldName = '{1}'", tabId, feldnameSichtbar));
                    }
                }

                sichtbareFeldnamen.Clear();
            }

            // The updates go to the parameter database through SQLsAusfuehren, not to m_DB; the
            // data source is only read.
            if (!SQLsAusfuehren())
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Beim Ausfuehren der SQLs ist ein Fehler aufgetreten!"));
                return false;
            }

            return true;
        }

        //*************************************************************************
        // HoleGruppenname
        //*************************************************************************
        string HoleGruppenname(string FeldGruppenname)
        {
            // Returns the first value of the given column from the table's SQL, trimmed. It needs
            // m_DB and m_TabellenInfo to be set by FelderKonfigurieren first. The column name is
            // inserted into the query as it stands, without quoting.
            string sql = string.Format("SELECT DISTINCT {0} FROM ({1})",
                                       FeldGruppenname, 
                                       m_TabellenInfo.SQL);

            if (!m_DB.SQLAbfrage(sql))
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql));
                if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                    m_DB.Reader.Close();
                return "";
            }

            // A failed query and an empty result both give an empty string with the reader closed,
            // so the return value does not show which one happened.
            if (!m_DB.Reader.HasRows)
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung, string.Format("        \t  SQL liefert keine Werte:\r\n\r\n{0}\r\n", sql));
                if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                    m_DB.Reader.Close();
                return "";
            }

            string gruppenname = "";

            // Only the first row is read, so when there are several distinct values, the one
            // returned depends on the row order the database delivers.
            if (m_DB.Reader.Read())
            {
                gruppenname = m_DB.Reader[FeldGruppenname].ToString().Trim();
            }

            if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                m_DB.Reader.Close();

            return gruppenname;
        }

        //*************************************************************************  
        // DatenQuelleVerbinden
        //*************************************************************************  
        bool DatenQuelleVerbinden(string DatenQuellenName)
        {
            // Resolves a data source name to a provider and connection string from
            // T_Daten_Provider and T_Daten_Quellen in the parameter database, fills in the
            // placeholders, opens m_DB and runs any statements configured to follow the
            // connection. It returns false on a failed query, connection or statement, and on any
            // exception.
            string sProvider;
            string sVerbindungsString;
            string sDBMS;
            string sDatenQuelle;
            string sAnmeldename;
            string sKennwort;
            string sSQLNachVerbindung;

            // All parts start empty. If the lookup below finds no row, they stay empty and are
            // passed to Verbinden that way.
            sProvider = "";
            sVerbindungsString = "";
            sDBMS = "";
            sDatenQuelle = "";
            sAnmeldename = "";
            sKennwort = "";
            sSQLNachVerbindung = "";

            try
            {
                string sql = "";

                // falls die DB-Connection zur SYVELIO-DB gehört, kann doch eine spezielle ODBC-Connection existieren (siehe auch 'Auftrag hinzufügen').
                // Ist eine solche Connection in der Konfiguration angelegt, muss nun bei SYVELIO-DBs mit SYVELIO-ODBC gearbeitet werden...
                if (m_FormHaupt.m_fgSYVELIO)
                {
                    // In SYVELIO mode, a variant with the suffix _SYVELIO is preferred when such a
                    // row exists, e.g. a source X becomes X_SYVELIO.
                    sql = string.Format("SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'",
                                        SqlText(DatenQuellenName + "_SYVELIO"));

                    if (m_FormHaupt.m_DBPara.SQLAbfrage(sql))
                    {
                        if (m_FormHaupt.m_DBPara.Reader.Read())
                        {
                            DatenQuellenName += "_SYVELIO";

                            m_FormHaupt.m_DBPara.Reader.Close();
                        }
                    }
                }

                // Joins provider and source on the provider name; only the first matching row is
                // read.
                sql = string.Format(
                    @"SELECT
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
                                        AND q.Name = '{0}'",
                        SqlText(DatenQuellenName));

                if (!m_FormHaupt.m_DBPara.SQLAbfrage(sql))
                {
                    return false;
                }

                if (m_FormHaupt.m_DBPara.Reader.Read())
                {
                    sProvider            = m_FormHaupt.m_DBPara.Reader["Provider"].ToString();
                    sVerbindungsString   = m_FormHaupt.m_DBPara.Reader["VerbindungsString"].ToString();
                    sDBMS                = m_FormHaupt.m_DBPara.Reader["DBMS"].ToString();
                    sDatenQuelle         = m_FormHaupt.m_DBPara.Reader["DatenQuelle"].ToString();
                    sAnmeldename         = m_FormHaupt.m_DBPara.Reader["Anmeldename"].ToString();
                    sKennwort            = m_FormHaupt.m_DBPara.Reader["Kennwort"].ToString();
                    sSQLNachVerbindung   = m_FormHaupt.m_DBPara.Reader["SQLNachVerbindung"].ToString();

                    // The ^JetProvider placeholder is filled only for OleDb providers, matched by
                    // name prefix regardless of case.
                    if (Regex.IsMatch(sProvider, @"^System\.Data\.OleDb", RegexOptions.IgnoreCase))
                    {
                        sVerbindungsString = sVerbindungsString.Replace("^JetProvider", m_FormHaupt.m_JetProvider);
                    }
                }

                m_FormHaupt.m_DBPara.Reader.Close();

                // A Jet database given as a bare file name is taken as relative to the folder of
                // m_MDBParaPfad, e.g. data.mdb becomes that folder followed by \data.mdb.
                if (sDBMS == "Jet" && Path.GetDirectoryName(sDatenQuelle) == "")
                {
                    sDatenQuelle = Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad) + "\\" + sDatenQuelle;
                }

                // An empty password is replaced with a fixed default before the placeholders are
                // filled in.
                if (sKennwort == "")
                {
                    sKennwort = "Admin";
                }

                // The placeholders ^Datenquelle, ^Anmeldename and ^Kennwort are plain text
                // replacements, each applied to every occurrence.
                sVerbindungsString = sVerbindungsString.Replace("^Datenquelle", sDatenQuelle);
                sVerbindungsString = sVerbindungsString.Replace("^Anmeldename", sAnmeldename);
                sVerbindungsString = sVerbindungsString.Replace("^Kennwort", sKennwort);

                // For the source named CVUDV, in any case, the built string is dropped and the
                // parameter database's own connection string is used, together with the provider
                // from the lookup.
                if (DatenQuellenName.ToUpper() == "CVUDV")
                {
                    sVerbindungsString = m_FormHaupt.m_DBPara.VerbindungsString;
                }

                // A new DBFactory is assigned to m_DB on each call; VerbindungenSchliessen later
                // closes whatever m_DB holds.
                m_DB = new SYVELIO.DBFactory();

                if (!m_DB.Verbinden(sProvider, sVerbindungsString))
                {
                    m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("Verbindung mit Datenquelle {0} konnte nicht hergestellt werden", DatenQuellenName));
                    return false;
                }

                // spezielle Befehle bei einem Verbindungsaufbau hier ausführen
                /* ************************************************** 
                 * ACHTUNG: Wenn sich der Pfad der Original-MDB ändert 
                 * dann muss das auch in der Verbindungstabelle 
                 * geschehen) 
                 * 
                 * siehe auch: 
                 * MoreFormWiederholaufforderungDrucken.BtnMDBName_Click
                 * ************************************************** */
                if (!string.IsNullOrEmpty(sSQLNachVerbindung.Trim()))
                {
                    // SQLNachVerbindung is split at lines holding only a # with optional blanks.
                    // For example, the text A, then a line #, then B gives the two statements A
                    // and B, each with the adjoining line break.
                    foreach (string Element in Regex.Split(sSQLNachVerbindung, "^\\s*#\\s*$", RegexOptions.Multiline))
                    {
                        // The first failing statement stops the loop and returns false; statements
                        // that already ran are not undone here.
                        if (!m_DB.SQLAktion(Element))
                        {
                            m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("Fehler beim Ausführen des SQLs! SQL:\r\n\r\n{0}\r\n", Element));
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "Beim Verbinden mit der Datenquelle " + DatenQuellenName + " ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n" + ex.ToString() + "\r\n");

                return false;
            }

            return true;
        }

        //*************************************************************************  
        // SQLsAusfuehren
        //*************************************************************************  
        bool SQLsAusfuehren()
        {
            // Runs the queued statements in one transaction on the parameter database. Blank
            // entries are skipped and each executed statement is logged. The first failure rolls
            // back the whole batch and returns false; an empty list still begins and ends a
            // transaction.
            m_FormHaupt.m_DBPara.TransaktionBeginnen();
            foreach (string sql in m_SQLs)
            {
                if (!string.IsNullOrWhiteSpace(sql))
                {
                    m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Debug, string.Format("        \t  SQL: {0}", sql));
                    if (!m_FormHaupt.m_DBPara.SQLAktion(sql))
                    {
                        m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql));
                        m_FormHaupt.m_DBPara.TransaktionAbbrechen();
                        return false;
                    }
                }
            }
            // The transaction is committed only after every statement has succeeded.
            m_FormHaupt.m_DBPara.TransaktionBeenden();

            return true;
        }

        //*************************************************************************  
        // SQLAusfuehren
        //*************************************************************************  
        bool SQLAusfuehren(string sql, SYVELIO.DB db)
        {
            // Runs a single statement on the given database: begin, run, roll back on failure,
            // otherwise commit.
            db.TransaktionBeginnen();
            if (!db.SQLAktion(sql))
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql));
                db.TransaktionAbbrechen();
                return false;
            }
            db.TransaktionBeenden();

            return true;
        }

        //*************************************************************************  
        // SQLsAusfuehren
        //*************************************************************************  
        bool SQLsAusfuehren(List<string> sqls, SYVELIO.DB db)
        {
            // Works like the parameterless SQLsAusfuehren but on any database, and it logs only
            // failing statements.
            db.TransaktionBeginnen();
            foreach (string sql in sqls)
            {
                if (!string.IsNullOrWhiteSpace(sql))
                {
                    if (!db.SQLAktion(sql))
                    {
                        m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sql));
                        db.TransaktionAbbrechen();
                        return false;
                    }
                }
            }
            db.TransaktionBeenden();

            return true;
        }

        //*************************************************************************  
        // OeffneLog 
        //************************************************************************* 
        void OeffneLog()
        {
            // *****
            // eventuell die Log-Datei öffnen
            // *****
            if ((m_Log != null))
            {
                // The log is closed first, then opened in Notepad at most once per instance, and
                // only when m_fgZeigeLog is set.
                m_Log.Schliessen();

                if (m_fgZeigeLog && !m_fgLogAngezeigt)
                {
                    m_fgLogAngezeigt = true;
                    // Starts notepad.exe with the log path as its argument, so this step needs
                    // Notepad to be present on the system.
                    System.Diagnostics.Process.Start("notepad.exe", m_Log.m_LogDateiPfad);
                }
            }
        }

        //*************************************************************************  
        // FormSchliessen
        //************************************************************************* 
        bool FormSchliessen()
        {
            try
            {
                // Saves the dialog position to the customer parameter database before closing,
                // then clears the field so later calls skip this block. Exceptions are logged and
                // reported as false.
                if (m_FormUDVFelderKonfig != null)
                {
                    // die neue Position schreiben
                    syneVo.DiensteAllgemein.FormPositionSchreiben(m_FormUDVFelderKonfig, m_FormHaupt.m_DBParaKunde);

                    m_FormUDVFelderKonfig.Close();
                    m_FormUDVFelderKonfig = null;
                }
            }
            catch (Exception e)
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("Beim Schliessen der Form ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n{0}\r\n", e.ToString()));
                return false;
            }

            return true;
        }

        //*************************************************************************  
        // Beenden
        //************************************************************************* 
        void Beenden()
        {
            // Can run more than once: from Abbrechen, from the closing event and from the end of
            // Ausfuehren. If the form fails to close, the log is only flagged; the connection is
            // closed in any case.
            if (!FormSchliessen())
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Beim Schliessen der Form ist ein Fehler aufgetreten!"));
                m_fgZeigeLog = true;
            }

            VerbindungenSchliessen();
        }

        //*************************************************************************  
        // VerbindungenSchliessen
        //************************************************************************* 
        void VerbindungenSchliessen()
        {
            // The flag only suppresses a repeated debug entry. m_DB.Schliessen is called again on
            // each later call while m_DB is set.
            if (!m_fgVerbindungenGeschlossen)
            {
                m_Log?.Eintrag(SYVELIO.Log.Wichtigkeit.Debug, string.Format("        \t  Verbindungen werden geschlossen."));
            }

            if (m_DB != null)
            {
                m_fgVerbindungenGeschlossen = true;
                m_DB.Schliessen();
            }
        }

    }
}
