/*
 * Transfers raw installer-portal registrations into the master data for the explicitly selected
 * grid rows, with one DatenTransferInStammdaten call per row using its Id Gridregistration cell.
 * Processing stops at the first row whose status is not "ok" or that throws, showing a message and
 * returning false; rows handled before it stay transferred. After all rows, the wait form is
 * closed and the number of transferred rows is shown.
 */
using System;
using System.Collections.Generic;
using SYVELIO;
using syneVo;
using syvaVio.LORBEVEL.InstallateurPortal;
using Oracle.ManagedDataAccess.Client;

namespace TelbeNia.Installateurportal
{
    public class NetzanmeldungenNachmigrieren
    {
        private FormHaupt _formHaupt;

        public NetzanmeldungenNachmigrieren(FormHaupt formHaupt)
        {
            _formHaupt = formHaupt;
        }

        public bool Ausfuehren()
        {
            // This action needs an explicit selection; without one, it only shows a hint and
            // returns true.
            if (_formHaupt.m_DataGrid.SelectedRows.Count == 0)
            {
                MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Datensatz.");
                return true;
            }
            var aktuelleZeilen = new List<System.Windows.Forms.DataGridViewRow>();
            foreach (System.Windows.Forms.DataGridViewRow zeile in _formHaupt.m_DataGrid.SelectedRows)
            {
                aktuelleZeilen.Add(zeile);
            }
            var idxIdGridregistration =
                Sonderfunktionen.SpaltenIndex(_formHaupt, "Id Gridregistration", true);
            if (idxIdGridregistration == -1)
            {
                MeldungsFenster.Zeigen("Kann Spalte 'Id Gridregistration' nicht finden!");
                return false;
            }
            try
            {
                if (_formHaupt.SplashScreenManager.IsSplashFormVisible)
                {
                    _formHaupt.SplashScreenManager.CloseWaitForm();
                }
                _formHaupt.SplashScreenManager.ShowWaitForm();
                _formHaupt.SplashScreenManager.SetWaitFormCaption("Nachmigration von Netzanmeldungen");
                var anlagenzaehler = 0;
                foreach (System.Windows.Forms.DataGridViewRow zeile in aktuelleZeilen)
                {
                    if (zeile.Index != -1)
                    {
                        // The progress text shows successful transfers plus one against all
                        // selected rows, e.g. "Übernehme 2 von 5 Netzanmeldungen" after one
                        // success.
                        _formHaupt.SplashScreenManager
                            .SetWaitFormDescription($"Übernehme {anlagenzaehler + 1} von {aktuelleZeilen.Count} Netzanmeldungen");
                        var id = zeile.Cells[idxIdGridregistration].Value.ToString();
                        // This value stays 0 in the error messages if the transfer throws before
                        // the portal id is read.
                        int idAusInstallateurPortal = 0;
                        using (var dtRohdaten = new DatenTransferInStammdaten())
                        {
                            try
                            {
                                // Host and service name come from the main form's current
                                // connection, which is cast to OracleConnection.
                                dtRohdaten.OracleHost = (_formHaupt.m_DB.Verbindung as OracleConnection).HostName;
                                dtRohdaten.OracleServiceName = (_formHaupt.m_DB.Verbindung as OracleConnection).ServiceName;
                                dtRohdaten.UebertrageRohdatenInStammdaten(id);
                                idAusInstallateurPortal = dtRohdaten.IdAusInstallateurportal;
                                // Any status other than the exact text "ok" stops the whole run.
                                if (dtRohdaten.AusStatus != "ok")
                                {
                                    MeldungsFenster.Zeigen(dtRohdaten.AusStatus + $"\r\nId aus Installateursportal :{idAusInstallateurPortal}");
                                    return false;
                                }
                                anlagenzaehler++;
                            }
                            catch (Exception ex)
                            {
                                if (_formHaupt.SplashScreenManager.IsSplashFormVisible)
                                {
                                    _formHaupt.SplashScreenManager.CloseWaitForm();
                                }
                                MeldungsFenster.Zeigen(dtRohdaten.AusStatus + "\n" +
                                                       ex.Message + $"\r\nId aus Installateursportal :{idAusInstallateurPortal}");
                                return false;
                            }
                        }
                    }
                }
                if (_formHaupt.SplashScreenManager.IsSplashFormVisible)
                {
                    _formHaupt.SplashScreenManager.CloseWaitForm();
                }
                // Example: 1 gives "1 Anlage nachmigriert."; 0 or 3 give "Anlagen".
                var pluralZusatz = anlagenzaehler == 1 ? "Anlage" : "Anlagen";
                MeldungsFenster.Zeigen($"{anlagenzaehler} {pluralZusatz} nachmigriert.");
                return true;
            }
            finally
            {
                if (_formHaupt.SplashScreenManager.IsSplashFormVisible)
                {
                    _formHaupt.SplashScreenManager.CloseWaitForm();
                }
            }
        }
    }
}
