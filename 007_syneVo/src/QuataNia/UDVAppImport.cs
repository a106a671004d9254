/*
 * Runs an app import into the parameter database of the main form, using the row 'UDV Apps >
 * Import > Aktiv' as a shared busy marker. Ausfuehren checks write mode, refuses when the marker
 * already reads "1" (unless m_fgSYVELIO is set), writes "1", calls Import, then writes "0" and
 * reloads the table. Import may first apply database rights. It then asks a configured external
 * executable for its build and four DB version parts through process exit codes, and runs that
 * executable's import only when its build is newer than the built-in one; otherwise the built-in
 * AppImport runs. SetzeImportParameter writes the marker inside a transaction.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;

namespace QuataNia
{
    public class UDVAppImport
    {
        string m_DBVersionExtern = "";
        string m_DBVersionUDV = "";

        syneVo.FormHaupt m_FormHaupt;
        /// <summary>
        /// Exit code of the external executable's /VERSION call, compared with m_BuildVersionUDV to
        /// pick the import path.
        /// </summary>
        int m_BuildVersionExtern;
        int m_BuildVersionUDV;
        /// <summary>
        /// True when either marker file existed at construction; Ausfuehren then skips the busy
        /// check but still writes the marker.
        /// </summary>
        bool m_fgSYVELIO;

        /// <summary>
        /// The marker files are checked once here, so files that appear later do not change this
        /// instance.
        /// </summary>
        public UDVAppImport(syneVo.FormHaupt FormHauptEin)
        {
            m_fgSYVELIO = false;
            if (File.Exists(@"X:\CyraRia\_Verwaltung\[-CyraRia Identifikation SYVELIO-].txt") || File.Exists(@"X:\SYVELIO Systemhaus\CyraRia\Verwaltung\[-CyraRia Identifikation SYVELIO-].txt"))
            {
                m_fgSYVELIO = true;
            }

            m_FormHaupt = FormHauptEin;
        }

        /// <summary>
        /// Returns true when nothing ran because the form is not in write mode, and false when the
        /// marker could not be read or written or the import failed.
        /// </summary>
        public bool Ausfuehren()
        {
            if (m_FormHaupt.m_ModusAktuell != syneVo.Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return true;
            }

            if (!m_fgSYVELIO)
            {
                string eImportAktiv = "0";
                // "0" is the default passed by ref; a false return means the parameter could not
                // be read, and the import stops before touching the marker.
                if (!(m_FormHaupt.GibParAllg("UDV Apps > Import > Aktiv", ref eImportAktiv, false)))
                {
                    SYVELIO.MeldungsFenster.Zeigen("Importparameter 'UDV Apps > Import > Aktiv' fehlerhaft!");
                    return false;
                }

                // Trim lets a padded " 1" still count as busy.
                if (eImportAktiv.Trim() == "1")
                {
                    SYVELIO.MeldungsFenster.Zeigen("Es wird momentan schon ein Import ausgeführt!\r\nProbieren Sie es in ein paar Minuten nochmal.");
                    return false;
                }
            }

            // The marker is set before the import starts, so a second run that checks it sees "1";
            // if this write fails, nothing is imported.
            if (!(SetzeImportParameter("1")))
            {
                SYVELIO.MeldungsFenster.Zeigen("Importparameter 'UDV Apps > Import > Aktiv' konnte nicht geschrieben werden!");
                return false;
            }

            bool fgDBVersion = false;
            // On an exception the marker is reset to "0" and the exception is rethrown, so it is
            // not left at "1". On a false return, Import has already reset the marker and reported
            // the error.
            try
            {
                if (!Import(ref fgDBVersion, null))
                {
                    return false;
                }
            }
            catch
            {
                SetzeImportParameter("0");
                throw;
            }

            // The import has already finished here; a failed reset still returns false after
            // reloading the table.
            if (!(SetzeImportParameter("0")))
            {
                m_FormHaupt.cmTabelleNeuLaden(null, null);
                SYVELIO.MeldungsFenster.Zeigen("Importparameter 'UDV Apps > Import > Aktiv' konnte nicht geschrieben werden!");
                m_FormHaupt.cmTabelleNeuLaden(null, null);
                return false;
            }

            m_FormHaupt.cmTabelleNeuLaden(null, null);

            // fgDBVersion comes back true only when Import chose the external executable, so the
            // message shows the external versions.
            if (fgDBVersion)
            {
                SYVELIO.MeldungsFenster.Zeigen("Externen Import durchgeführt.\r\nBuild: " + m_BuildVersionExtern + ", DB Version: " + m_DBVersionExtern);
            }
            else
            {
                SYVELIO.MeldungsFenster.Zeigen("Import durchgeführt. Build: " + m_BuildVersionUDV + ", DB: " + m_DBVersionUDV);
            }

            m_FormHaupt.cmTabelleNeuLaden(null, null);
            return true;
        }

        /// <summary>
        /// Status null means interactive use: errors go to a message box, the table is reloaded and
        /// the log is opened. A TextBox instead collects the error text. fgExternAusfuehren is only
        /// ever set to true here, so the caller's starting value stands when the external build is
        /// not newer.
        /// </summary>
        public bool Import(ref bool fgExternAusfuehren, TextBox Status)
        {
            // The rights step runs unless the parameter, trimmed and upper-cased, is "0", "NEIN"
            // or "FALSE"; for example, " nein" becomes "NEIN" and skips it. The return value of
            // GibParAllg is ignored, so the default "1" applies when the read fails.
            bool fgMitUpdate = true;
            string eLandPoly = "1";
            m_FormHaupt.GibParAllg("UDV Apps > Import > Rechte setzen", ref eLandPoly, false);
            if (eLandPoly.Trim().ToUpper() == "0" || eLandPoly.Trim().ToUpper() == "NEIN" || eLandPoly.Trim().ToUpper() == "FALSE")
            {
                fgMitUpdate = false;
            }

            // The label's prior visibility is restored after each step that forces it visible.
            var fgShowProgressBar = m_FormHaupt.lbProgressBar.Visible;
            if (fgMitUpdate)
            {
                // Exceptions from setting rights are swallowed and the import continues.
                try
                {
                    m_FormHaupt.lbProgressBar.Visible = true;
                    DBRechteAlleSetzen SetzeRecht = new DBRechteAlleSetzen(m_FormHaupt.m_MDBParaPfad);
                    SetzeRecht.EinToolStripProgressBar = m_FormHaupt.pbSQLite;
                    SetzeRecht.EinToolStripLabel = m_FormHaupt.lbProgressBar;
                    SetzeRecht.Ausfuehren();
                    m_FormHaupt.lbProgressBar.Visible = fgShowProgressBar;
               }
                catch (Exception)
                {
                    m_FormHaupt.lbProgressBar.Visible = fgShowProgressBar;
                }
            }

            // The working directory for the external process is the parent of the database's
            // folder; for example, C:\A\B\Para.mdb gives C:\A.
            FileInfo fiDB = new FileInfo(m_FormHaupt.m_MDBParaPfad);
            string ePfad = fiDB.Directory.Parent.FullName;
            FileInfo fiProg = new FileInfo(syneVo.Program.ProgPfad);
            string eProgPfad = fiProg.DirectoryName;
            string eAppImportExe = "";
            m_FormHaupt.GibParAllg("UDV Apps > Funktionen > Externe Datei", ref eAppImportExe, false);

            string ePfadExe = "";

            m_BuildVersionUDV = syneVo.UDVAppFunktionenVersion.GibVersion();
            m_DBVersionUDV = syneVo.UDVAppFunktionenVersion.GibDBVersion();

            if (!string.IsNullOrWhiteSpace(eAppImportExe))
            {
                // The configured name is resolved against the program directory; Path.Combine
                // returns a rooted name unchanged.
                ePfadExe = Path.Combine(eProgPfad, eAppImportExe);

                // A configured but missing executable falls back silently to the built-in import.
                if (File.Exists(ePfadExe))
                {
                    // The build is reported as the process exit code. WaitForExit blocks the
                    // calling thread until the probe ends.
                    ProcessStartInfo ProccessInfoThisApp = new ProcessStartInfo(ePfadExe);
                    ProccessInfoThisApp.Arguments = string.Format("/VERSION");

                    ProccessInfoThisApp.WorkingDirectory = ePfad;
                    ProccessInfoThisApp.WindowStyle = ProcessWindowStyle.Hidden;
                    Process ThisProcess = new Process();
                    ThisProcess.StartInfo = ProccessInfoThisApp;
                    ThisProcess.Start();
                    ThisProcess.WaitForExit();
                    m_BuildVersionExtern = ThisProcess.ExitCode;
                    // The comparison is strict, so an equal build uses the built-in import; for
                    // example, external 120 against built-in 118 selects the external path.
                    if (m_BuildVersionExtern > m_BuildVersionUDV)
                    {
                        fgExternAusfuehren = true;
                    }

                    // The four DB version probes run even when the external build is not newer,
                    // only to fill m_DBVersionExtern for display.
                    ProccessInfoThisApp = new ProcessStartInfo(ePfadExe);
                    ProccessInfoThisApp.Arguments = string.Format("/DB_1");
                    ProccessInfoThisApp.WorkingDirectory = ePfad;
                    ProccessInfoThisApp.WindowStyle = ProcessWindowStyle.Hidden;
                    ThisProcess = new Process();
                    ThisProcess.StartInfo = ProccessInfoThisApp;
                    ThisProcess.Start();
                    ThisProcess.WaitForExit();
                    m_DBVersionExtern += ThisProcess.ExitCode + ".";

                    ProccessInfoThisApp = new ProcessStartInfo(ePfadExe);
                    ProccessInfoThisApp.Arguments = string.Format("/DB_2");
                    ProccessInfoThisApp.WorkingDirectory = ePfad;
                    ProccessInfoThisApp.WindowStyle = ProcessWindowStyle.Hidden;
                    ThisProcess = new Process();
                    ThisProcess.StartInfo = ProccessInfoThisApp;
                    ThisProcess.Start();
                    ThisProcess.WaitForExit();
                    m_DBVersionExtern += ThisProcess.ExitCode + ".";

                    ProccessInfoThisApp = new ProcessStartInfo(ePfadExe);
                    ProccessInfoThisApp.Arguments = string.Format("/DB_3");
                    ProccessInfoThisApp.WorkingDirectory = ePfad;
                    ProccessInfoThisApp.WindowStyle = ProcessWindowStyle.Hidden;
                    ThisProcess = new Process();
                    ThisProcess.StartInfo = ProccessInfoThisApp;
                    ThisProcess.Start();
                    ThisProcess.WaitForExit();
                    m_DBVersionExtern += ThisProcess.ExitCode + ".";

                    ProccessInfoThisApp = new ProcessStartInfo(ePfadExe);
                    ProccessInfoThisApp.Arguments = string.Format("/DB_4");
                    ProccessInfoThisApp.WorkingDirectory = ePfad;
                    ProccessInfoThisApp.WindowStyle = ProcessWindowStyle.Hidden;
                    ThisProcess = new Process();
                    ThisProcess.StartInfo = ProccessInfoThisApp;
                    ThisProcess.Start();
                    ThisProcess.WaitForExit();
                    // The last part is appended without a trailing dot.
                    m_DBVersionExtern += ThisProcess.ExitCode;
                }
            }

            bool fgAusgefuehrt = true;
            // The log goes to the temp folder with a zero-padded name of the form
            // AppImportLog_yyyy-MM-dd_HH-mm-ss.log; two imports started in the same second share
            // one file name.
            string eLogPfad = Path.Combine(Path.GetTempPath(), string.Format("AppImportLog_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));

            if (fgExternAusfuehren)
            {
                fgShowProgressBar = m_FormHaupt.lbProgressBar.Visible;
                m_FormHaupt.lbProgressBar.Visible = true;
                m_FormHaupt.lbProgressBar.Text = string.Format("App Import: Buildversion: {0}, DB Version: {1}. Import über externe Datei '{2}'...", m_BuildVersionExtern.ToString(), m_DBVersionExtern, eAppImportExe);
                ProcessStartInfo ProccessInfo = new ProcessStartInfo(ePfadExe);
                // Both paths are quoted so paths with spaces reach the executable as single
                // arguments.
                ProccessInfo.Arguments = string.Format("/IMPORT \"{0}\" \"{1}\"", m_FormHaupt.m_MDBParaPfad, eLogPfad);

                ProccessInfo.WorkingDirectory = ePfad;
                ProccessInfo.WindowStyle = ProcessWindowStyle.Hidden;
                Process ExternProcess = new Process();
                ExternProcess.StartInfo = ProccessInfo;
                ExternProcess.Start();
                ExternProcess.WaitForExit();
                // Only negative exit codes count as failure; zero and positive codes are treated
                // as success.
                if (ExternProcess.ExitCode < 0)
                {
                    fgAusgefuehrt = false;
                }
                m_FormHaupt.lbProgressBar.Visible = fgShowProgressBar;
            }
            else
            {
                fgShowProgressBar = m_FormHaupt.lbProgressBar.Visible;
                m_FormHaupt.lbProgressBar.Visible = true;
                // The built-in import writes to the same log path and reports progress through the
                // main form's progress bar and label.
                syneVo.AppImport Import = new syneVo.AppImport(m_FormHaupt.m_MDBParaPfad, eLogPfad);
                Import.m_fgImportEintragen = true;
                Import.EinToolStripProgressBar = m_FormHaupt.pbSQLite;
                Import.EinToolStripLabel = m_FormHaupt.lbProgressBar;

                if (!Import.Ausfuehren(Status))
                {
                    fgAusgefuehrt = false;
                }
                m_FormHaupt.lbProgressBar.Visible = fgShowProgressBar;
            }

            if (!fgAusgefuehrt)
            {
                string eFehlerText = "";
                if (fgExternAusfuehren)
                {
                    eFehlerText = "Fehler beim externen Import aufgetreten!";
                }
                else
                {
                    eFehlerText = "Fehler beim Import aufgetreten!";
                }

                // The failure path resets the marker itself, so Ausfuehren only has to return
                // false.
                if (!(SetzeImportParameter("0")))
                {
                    eFehlerText += "\r\n\r\nImportparameter 'UDV Apps > Import > Aktiv' konnte nicht geschrieben werden!";
                }
                if (Status == null)
                {
                    m_FormHaupt.cmTabelleNeuLaden(null, null);
                }
                if (Status == null)
                {
                    SYVELIO.MeldungsFenster.Zeigen(eFehlerText);
                }
                else
                {
                    Status.AppendText(eFehlerText + "\r\n\r\n");
                }

                // Notepad opens the log only in interactive use and only if the importer actually
                // created the file.
                if (!string.IsNullOrWhiteSpace(eLogPfad) && Status == null && File.Exists(eLogPfad))
                {
                    Process.Start("notepad.exe", eLogPfad);
                }
                if (Status == null)
                {
                    m_FormHaupt.cmTabelleNeuLaden(null, null);
                }
                return false;
            }

            return true; 
        }

        /// <summary>
        /// Single quotes are doubled so the value cannot end the SQL literal; for example, a'b
        /// becomes 'a''b', and null is written as an empty string. A failed update is rolled back
        /// and returns false.
        /// </summary>
        public bool SetzeImportParameter (string Wert)
        {
            string eSQL = string.Format("UPDATE T_Allgemeine_Parameter SET Wert = '{0}' WHERE Name = 'UDV Apps > Import > Aktiv'", (Wert ?? "").Replace("'", "''"));
            m_FormHaupt.m_DBPara.TransaktionBeginnen();
            if (!(m_FormHaupt.m_DBPara.SQLAktion(eSQL)))
            {
                m_FormHaupt.m_DBPara.TransaktionAbbrechen();
                return false;
            }
            m_FormHaupt.m_DBPara.TransaktionBeenden();
            return true;
        }

    }
}
