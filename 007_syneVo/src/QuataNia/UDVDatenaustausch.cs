/*
 * Shows a fixed-size modal dialog that lists the found exchange files by name and lets the user
 * run an import, an export or both. Ausfuehren builds the window through FormAufbauen and then
 * blocks in ShowDialog. The OK button runs btnOK_Click, which reads the interval and last-run
 * parameters and, once the interval has passed, locks, runs and unlocks the import and then the
 * export through their 'Aktiv' parameters. Progress and errors go to the status text box. Any
 * failure sets a flag that turns the close button's dialog result into Abort.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using syneVo;

namespace QuataNia
{
    /// <summary>
    /// One instance drives one dialog run: construct it with the main form and the file paths, then
    /// call Ausfuehren once. The form field is nulled on close, so the controls are not reused
    /// afterwards.
    /// </summary>
    public class UDVDatenaustausch
    {
        private syneVo.FormHaupt m_FormHaupt;
        /// <summary>
        /// Used only to fill the file name box; btnOK_Click does not pass this list on to the
        /// import.
        /// </summary>
        private List<string> m_Dateien;

        private Form m_frmAppDatenaustausch;
        private TextBox m_tbInfo;
        private GroupBox m_gbDateien;
        private TextBox m_tbDateien;
        private CheckBox m_cbImport;
        private CheckBox m_cbExport;
        private TextBox m_tbStatus;
        private Button m_btnOK;
        private Button m_btnSchliessen;

        /// <summary>
        /// Set by every failed parameter access, import or export step and never cleared, so one
        /// failure makes the close button return Abort even after a later successful run. The
        /// "already running" exits leave it unchanged.
        /// </summary>
        private bool m_fgFehlerAufgetreten;

        public UDVDatenaustausch(syneVo.FormHaupt FormHauptEin, List<string> Dateien)
        {
            m_FormHaupt = FormHauptEin;

            m_Dateien = Dateien;
        }

        /// <summary>
        /// Returns false when the window can't be built or when ShowDialog ends with Cancel, which
        /// closing through the title bar yields. The close button sets either OK or Abort, and both
        /// count as true here, so this return value does not tell an errored run apart.
        /// </summary>
        public bool Ausfuehren()
        {
            if (!FormAufbauen())
            {
                return false;
            }

            // FormAufbauen already called Show so that the size and the stored position could be
            // applied. The form is hidden again because ShowDialog throws on a form that is
            // already visible.
            m_frmAppDatenaustausch.Visible = false;
            // Mono sperrt beim ShowDialog alle offenen Fenster, auch dieses schon einmal gezeigte: beim Anzeigen freigeben
            m_frmAppDatenaustausch.VisibleChanged += (s, e) => { if (m_frmAppDatenaustausch != null && m_frmAppDatenaustausch.Visible) m_frmAppDatenaustausch.Enabled = true; };
            if (m_frmAppDatenaustausch.ShowDialog() == DialogResult.Cancel)
            {
                return false;
            }

            return true;
        }

        private bool FormAufbauen()
        {
            try
            {
                // Layout values in pixels. The window is fixed at 600 wide by 800 high, and the
                // controls are stacked top to bottom, each placed 10 below the bottom edge of the
                // one above.
                int iFormHoehe = 800;
                int iFormBreite = 600;
                int iAbstand = 20;
                int iAbstandKlein = 10;
                int iTextbox1Hoehe = 150;
                int iTextbox2Hoehe = 200;
                int iGruppebox1Hoehe = 250;
                int iButtonHoehe = 30;

                //Fenster
                m_frmAppDatenaustausch = new Form();
                m_frmAppDatenaustausch.Name = "FormAppDatenaustausch";
                m_frmAppDatenaustausch.MaximizeBox = false;
                m_frmAppDatenaustausch.MinimizeBox = false;
                // Equal minimum and maximum sizes, together with the hidden grip and the disabled
                // maximize box, keep the window from being resized.
                m_frmAppDatenaustausch.MaximumSize = new System.Drawing.Size(iFormBreite, iFormHoehe);
                m_frmAppDatenaustausch.MinimumSize = new System.Drawing.Size(iFormBreite, iFormHoehe);
                m_frmAppDatenaustausch.SizeGripStyle = SizeGripStyle.Hide;
                m_frmAppDatenaustausch.Text = "UDV Apps Datenaustausch";
                m_frmAppDatenaustausch.Icon = syneVo.Properties.Resources.Home;
                m_frmAppDatenaustausch.StartPosition = FormStartPosition.CenterScreen;
                m_frmAppDatenaustausch.Show();
                // All widths below are derived from the form's Width after this line, so changing
                // the size here moves every control.
                m_frmAppDatenaustausch.Size = new System.Drawing.Size(iFormBreite, iFormHoehe); //nochmal extra Grösse setzen wichtig!

                //Position Fenster
                syneVo.DiensteAllgemein.FormPositionLesen(m_frmAppDatenaustausch, m_FormHaupt.m_DBParaKunde);

                //Textbox 1
                m_tbInfo = new TextBox();
                m_tbInfo.Multiline = true;
                m_tbInfo.ReadOnly = true;
                m_tbInfo.Text = "Es wurden Dateien für den Datenaustausch der UDV Apps gefunden.\r\n\r\n" +
                                "Für den automatischen Import der aufgelisteten Dateien aktivieren Sie die Option \"Daten importieren\".\r\n" +
                                "Für den automatischen Export der aktuellen Formulare aktivieren Sie die Option \"Formulare exportieren\".\r\n\r\n" +
                                "Zum Starten des Import/Export klicken Sie auf die Schaltfläche \"Datenaustausch durchführen\".\r\n" +
                                "Zum Schliessen dieser Form klicken Sie auf die Schaltfläche \"Schliessen\".";
                m_tbInfo.Location = new System.Drawing.Point(iAbstand, iAbstand);
                // Form width minus three margins: with 600 and 20 this gives 540, which leaves 20
                // on the left and 40 on the right.
                m_tbInfo.Width = m_frmAppDatenaustausch.Width - 3 * iAbstand;
                m_tbInfo.Height = iTextbox1Hoehe;
                m_frmAppDatenaustausch.Controls.Add(m_tbInfo);

                //GruppeBox 1
                m_gbDateien = new GroupBox();
                m_gbDateien.Text = "Importdateien";
                m_gbDateien.Location = new System.Drawing.Point(iAbstand, m_tbInfo.Location.Y + m_tbInfo.Height + iAbstandKlein);
                m_gbDateien.Width = m_frmAppDatenaustausch.Width - 3 * iAbstand;
                m_gbDateien.Height = iGruppebox1Hoehe;
                m_frmAppDatenaustausch.Controls.Add(m_gbDateien);

                //Textbox 2 in GroupBox 1
                m_tbDateien = new TextBox();
                m_tbDateien.Multiline = true;
                m_tbDateien.Text = "";
                m_tbDateien.ReadOnly = true;
                m_tbDateien.ScrollBars = ScrollBars.Both;
                // The location is relative to the group box, so the inner box sits 20 in from its
                // edges and measures 500 by 210.
                m_tbDateien.Location = new System.Drawing.Point(iAbstand, iAbstand);
                m_tbDateien.Width = m_gbDateien.Width - 2 * iAbstand;
                m_tbDateien.Height = m_gbDateien.Height - 2 * iAbstand;
                // Only the file-name part of each path is shown, one per line; an empty list
                // leaves the box blank.
                foreach (var Datei in m_Dateien)
                {
                    FileInfo Info = new FileInfo(Datei);
                    m_tbDateien.Text += Info.Name + "\r\n";
                }
                m_gbDateien.Controls.Add(m_tbDateien);

                //Checkbox Import
                m_cbImport = new CheckBox();
                m_cbImport.AutoSize = true;
                // Both options start out checked, so a plain click on the OK button runs both
                // import and export.
                m_cbImport.Checked = true;
                m_cbImport.Text = "Daten importieren";
                m_cbImport.Location = new System.Drawing.Point(iAbstand, m_gbDateien.Location.Y + m_gbDateien.Height + iAbstandKlein);
                m_frmAppDatenaustausch.Controls.Add(m_cbImport);

                //Checkbox Export
                m_cbExport = new CheckBox();
                m_cbExport.AutoSize = true;
                m_cbExport.Checked = true;
                m_cbExport.Text = "Formulare exportieren";
                m_cbExport.Location = new System.Drawing.Point(iAbstand, m_cbImport.Location.Y + m_cbImport.Height + iAbstandKlein);
                m_frmAppDatenaustausch.Controls.Add(m_cbExport);

                //Textbox 3
                m_tbStatus = new TextBox();
                m_tbStatus.Multiline = true;
                m_tbStatus.Text = "";
                m_tbStatus.ReadOnly = true;
                m_tbStatus.ScrollBars = ScrollBars.Both;
                m_tbStatus.Location = new System.Drawing.Point(iAbstand, m_cbExport.Location.Y + m_cbExport.Height + iAbstandKlein);
                m_tbStatus.Width = m_frmAppDatenaustausch.Width - 3 * iAbstand;
                m_tbStatus.Height = iTextbox2Hoehe;
                m_frmAppDatenaustausch.Controls.Add(m_tbStatus);

                //Button OK
                m_btnOK = new Button();
                m_btnOK.Click += new System.EventHandler(this.btnOK_Click);
                m_btnOK.Text = "Datenaustausch durchführen";
                m_btnOK.Location = new System.Drawing.Point(iAbstand, m_tbStatus.Location.Y + m_tbStatus.Height + iAbstandKlein);
                // Two buttons share one row: (600 - 60 - 10) / 2 = 265 each, with the second one
                // starting at 20 + 265 + 10 = 295.
                m_btnOK.Width = (m_frmAppDatenaustausch.Width - 3 * iAbstand - iAbstandKlein) / 2;
                m_btnOK.Height = iButtonHoehe;
                m_frmAppDatenaustausch.Controls.Add(m_btnOK);

                //Button Schliessen
                m_btnSchliessen = new Button();
                m_btnSchliessen.Click += new System.EventHandler(this.btnSchliessen_Click);
                m_btnSchliessen.Text = "Schliessen";
                m_btnSchliessen.Location = new System.Drawing.Point(m_btnOK.Location.X + m_btnOK.Width + iAbstandKlein, m_btnOK.Location.Y);
                m_btnSchliessen.Width = m_btnOK.Width;
                m_btnSchliessen.Height = m_btnOK.Height;
                m_frmAppDatenaustausch.Controls.Add(m_btnSchliessen);

                // Attached only after both checkboxes and the button exist, because
                // cbChecked_Changed reads all three. Setting Checked earlier did not fire it.
                m_cbImport.CheckedChanged += new System.EventHandler(this.cbChecked_Changed);
                m_cbExport.CheckedChanged += new System.EventHandler(this.cbChecked_Changed);

                // Gives the OK button the initial focus.
                m_frmAppDatenaustausch.ActiveControl = m_btnOK;
            }
            catch (System.Exception)
            {
                // Any exception while building the window is swallowed and reported to Ausfuehren
                // as false.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Keeps the OK button enabled exactly while at least one of import or export is checked.
        /// </summary>
        private void cbChecked_Changed(object sender, System.EventArgs e)
        {
            if (!m_cbImport.Checked && !m_cbExport.Checked)
            {
                m_btnOK.Enabled = false;
                return;
            }

            m_btnOK.Enabled = true;
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // Default of one hour, also used when the stored value does not parse as a float.
            string acParaWert = "1";
            float fIntervall = 1.0f;
            m_FormHaupt.GibParAllg("UDV Apps > Automatischer Datenaustausch > Intervall", ref acParaWert, false);
            if (!float.TryParse(acParaWert, out fIntervall))
            {
                fIntervall = 1.0f;
            }
            // Clamps the interval, given in hours, to 0.1 through 168, i.e. 6 minutes up to one
            // week. For example, "0.05" becomes 0.1 and "200" becomes 168.
            if (fIntervall < 0.1f)
            {
                fIntervall = 0.1f;
            }
            if (fIntervall > 168.0f)
            {
                fIntervall = 168.0f;
            }
            acParaWert = "";
            m_FormHaupt.GibParAllg("UDV Apps > Automatischer Datenaustausch > Letzte Durchführung", ref acParaWert, false);
            DateTime dLetzteDurchfuehrung = DateTime.MinValue;
            // Expects exactly "dd.MM.yyyy HH:mm", the same format the SetzeParameter calls below
            // write. An empty or unparsable value becomes MinValue, so the exchange is due at
            // once.
            if (!DateTime.TryParseExact(acParaWert, "dd.MM.yyyy HH:mm", null, System.Globalization.DateTimeStyles.None, out dLetzteDurchfuehrung))
            {
                dLetzteDurchfuehrung = DateTime.MinValue;
            }
            // A stored last-run time later than the current clock counts as never run, so such a
            // value can't block the exchange.
            if (dLetzteDurchfuehrung > DateTime.Now)
            {
                dLetzteDurchfuehrung = DateTime.MinValue;
            }
            // Hours are converted to minutes, so 1.5 gives 90 minutes. With a last run at 08:00
            // and an interval of 2, a run is allowed again from 10:00 on.
            TimeSpan timeIntervall = TimeSpan.FromMinutes(fIntervall * 60.0f);
            DateTime dNaechsteDurchfuehrung = dLetzteDurchfuehrung + timeIntervall;
            // The comparison is <=, so a run is allowed exactly at the due time.
            if (dNaechsteDurchfuehrung <= DateTime.Now)
            {
                if (m_cbImport.Checked)
                {
                    //Import
                    UDVAppImport ImportUDVApp = new UDVAppImport(m_FormHaupt);

                    //Zugriff auf Import blockieren
                    acParaWert = "0";
                    // Reads the import lock. A failed read stops the whole handler, so the export
                    // is skipped as well.
                    if (!m_FormHaupt.GibParAllg("UDV Apps > Import > Aktiv", ref acParaWert, false))
                    {
                        m_tbStatus.AppendText("Importparameter 'UDV Apps > Import > Aktiv' fehlerhaft!" + "\r\n" + "\r\n");
                        m_fgFehlerAufgetreten = true;
                        return;
                    }
                    if (acParaWert.Trim() == "1")
                    {
                        m_tbStatus.AppendText("Es wird momentan schon ein Import ausgeführt!" + "\r\n" +
                                                    "Probieren Sie es in ein paar Minuten nochmal." + "\r\n" +
                                                    "Sollte das Problem dann immer noch auftreten setzen Sie gegebenenfalls den Importparameter 'UDV Apps > Import > Aktiv' zurück." + "\r\n" + "\r\n");
                        // Returning here also skips the export step, and the error flag stays
                        // unset.
                        return;
                    }
                    if (!ImportUDVApp.SetzeImportParameter("1"))
                    {
                        m_tbStatus.AppendText("Importparameter 'UDV Apps > Import > Aktiv' konnte nicht geschrieben werden!" + "\r\n" + "\r\n");
                        m_fgFehlerAufgetreten = true;
                        return;
                    }

                    // The last-run time is stored before the import starts, so a failed import
                    // still counts toward the interval and blocks another attempt until that
                    // interval has passed.
                    if (!SetzeParameter("UDV Apps > Automatischer Datenaustausch > Letzte Durchführung", DateTime.Now.ToString("dd.MM.yyyy HH:mm")))
                    {
                        m_tbStatus.AppendText("Parameter 'UDV Apps > Automatischer Datenaustausch > Letzte Durchführung' konnte nicht geschrieben werden!" + "\r\n" + "\r\n");
                        m_fgFehlerAufgetreten = true;
                        return;
                    }

                    bool fgCancelTrigger = false;
                    m_tbStatus.AppendText("Starte Import. Dies kann einige Minuten dauern..." + "\r\n" + "\r\n");
                    // On failure Import has already set the flag back to "0" itself, so the
                    // lock does not stay set; if it throws, the flag is set back here.
                    bool fgImportOK;
                    try
                    {
                        // Import writes its progress straight into the status box. The click
                        // handler runs on the UI thread, so the dialog does not respond until the
                        // call returns.
                        fgImportOK = ImportUDVApp.Import(ref fgCancelTrigger, m_tbStatus);
                    }
                    catch
                    {
                        ImportUDVApp.SetzeImportParameter("0");
                        throw;
                    }
                    if (!fgImportOK)
                    {
                        m_tbStatus.AppendText("Beim Import ist ein Fehler aufgetreten!" + "\r\n" + "\r\n");
                        m_fgFehlerAufgetreten = true;
                        return;
                    }
                    m_tbStatus.AppendText("Import durchgeführt." + "\r\n" + "\r\n");

                    //Zugriff auf Import freigeben
                    if (!ImportUDVApp.SetzeImportParameter("0"))
                    {
                        m_tbStatus.AppendText("Importparameter 'UDV Apps > Import > Aktiv' konnte nicht geschrieben werden!" + "\r\n" + "\r\n");
                        m_fgFehlerAufgetreten = true;
                        return;
                    }
                }
                // The export runs after the import in the same click, and only if the import was
                // unchecked or finished with its lock released; any earlier return skips it.
                if (m_cbExport.Checked)
                {
                    //Export
                    UDVAppExport ExportUDVApp = new UDVAppExport(m_FormHaupt);

                    //Zugriff auf Export blockieren
                    acParaWert = "0";
                    // Same lock pattern as the import, using its own 'Export > Aktiv' parameter.
                    if (!m_FormHaupt.GibParAllg("UDV Apps > Export > Aktiv", ref acParaWert, false))
                    {
                        m_tbStatus.AppendText("Importparameter 'UDV Apps > Export > Aktiv' fehlerhaft!" + "\r\n" + "\r\n");
                        m_fgFehlerAufgetreten = true;
                        return;
                    }
                    if (acParaWert.Trim() == "1")
                    {
                        m_tbStatus.AppendText("Es wird momentan schon ein Export ausgeführt!" + "\r\n" +
                                                    "Probieren Sie es in ein paar Minuten nochmal." + "\r\n" +
                                                    "Sollte das Problem dann immer noch auftreten setzen Sie gegebenenfalls den Importparameter 'UDV Apps > Export > Aktiv' zurück." + "\r\n" + "\r\n");
                        return;
                    }
                    if (!ExportUDVApp.SetzeExportParameter("1"))
                    {
                        m_tbStatus.AppendText("Importparameter 'UDV Apps > Export > Aktiv' konnte nicht geschrieben werden!" + "\r\n" + "\r\n");
                        m_fgFehlerAufgetreten = true;
                        return;
                    }

                    // The last-run time is written again, so when both options are checked it
                    // holds the start time of the export.
                    if (!SetzeParameter("UDV Apps > Automatischer Datenaustausch > Letzte Durchführung", DateTime.Now.ToString("dd.MM.yyyy HH:mm")))
                    {
                        m_tbStatus.AppendText("Parameter 'UDV Apps > Automatischer Datenaustausch > Letzte Durchführung' konnte nicht geschrieben werden!" + "\r\n" + "\r\n");
                        m_fgFehlerAufgetreten = true;
                        return;
                    }

                    bool fgCancelTrigger = false;
                    m_tbStatus.AppendText("Starte Export. Dies kann einige Minuten dauern..." + "\r\n" + "\r\n");
                    // As with the import, Export sets the export flag back to "0" itself on failure.
                    if (!ExportUDVApp.Export(ref fgCancelTrigger, m_tbStatus))
                    {
                        m_tbStatus.AppendText("Beim Export ist ein Fehler aufgetreten!" + "\r\n" + "\r\n");
                        m_fgFehlerAufgetreten = true;
                        return;
                    }
                    m_tbStatus.AppendText("Export durchgeführt." + "\r\n" + "\r\n");

                    //Zugriff auf Export freigeben
                    if (!ExportUDVApp.SetzeExportParameter("0"))
                    {
                        m_tbStatus.AppendText("Exportparameter 'UDV Apps > Export > Aktiv' konnte nicht geschrieben werden!" + "\r\n" + "\r\n");
                        m_fgFehlerAufgetreten = true;
                        return;
                    }
                }
            }
            else
            {
                // The remaining wait in hours, rounded to two decimals. For example, with a last
                // run at 08:00, an interval of 2 and the time now 09:30, it shows 0.5.
                TimeSpan Timespan = dNaechsteDurchfuehrung - DateTime.Now;
                double fStunden = Math.Round(Timespan.TotalHours, 2);
                m_tbStatus.AppendText(string.Format("Automatischer Datenabgleich wurde innerhalb des vorgegebenen Intervalles schon durchgeführt!" + "\r\n" +
                                                    "Durchführung erst wieder in {0} Stunden möglich!" + "\r\n" + "\r\n", fStunden.ToString()));
            }
        }

        /// <summary>
        /// Chooses the dialog result from the error flag before closing, so ShowDialog in
        /// Ausfuehren returns either Abort or OK. Cancel comes only from closing through the title
        /// bar, which also skips saving the window position.
        /// </summary>
        private void btnSchliessen_Click(object sender, System.EventArgs e)
        {
            if (m_fgFehlerAufgetreten)
            {
                m_frmAppDatenaustausch.DialogResult = DialogResult.Abort;
            }
            else
            {
                m_frmAppDatenaustausch.DialogResult = DialogResult.OK;
            }
            FormAnpassungenSchliessen();
        }

        /// <summary>
        /// Writes the window position back before closing. The field is then nulled, which the
        /// VisibleChanged handler attached in Ausfuehren checks for.
        /// </summary>
        private void FormAnpassungenSchliessen()
        {
            //Position Fenster schreiben
            syneVo.DiensteAllgemein.FormPositionSchreiben(m_frmAppDatenaustausch, m_FormHaupt.m_DBParaKunde);

            // Closing ends the ShowDialog call in Ausfuehren and keeps the DialogResult set by
            // btnSchliessen_Click.
            m_frmAppDatenaustausch.Close();
            m_frmAppDatenaustausch = null;
        }

        private bool SetzeParameter(string Name, string Wert)
        {
            // Single quotes in both the value and the name are doubled for the SQL string
            // literals, so a'b becomes a''b.
            string acSQL = string.Format("UPDATE T_Allgemeine_Parameter SET Wert = '{0}' WHERE Name = '{1}'", (Wert ?? "").Replace("'", "''"), (Name ?? "").Replace("'", "''"));

            // Each write runs in its own transaction on m_DBPara. A failed statement is rolled
            // back and reported as false, and every caller then stops the click handler.
            m_FormHaupt.m_DBPara.TransaktionBeginnen();
            if (!m_FormHaupt.m_DBPara.SQLAktion(acSQL))
            {
                m_FormHaupt.m_DBPara.TransaktionAbbrechen();

                return false;
            }
            m_FormHaupt.m_DBPara.TransaktionBeenden();
            return true;
        }
    }
}
