using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;


namespace WelteVio
{
    public partial class StromStationenUpdate
    {
        private syneVo.FormHaupt m_FormHaupt;            // Formular Hauptmaske

        private SYVELIO.Log m_Log;                          // Logdatei
        private string m_LogDatei;
        private bool m_fgZeigeLog;                      // Log auf jeden Fall zeigen
        private bool m_fgLogAngezeigt;                  // Log wurde angezeigt
        private bool m_fgExternesLog;

        private syneVo.DBFactory m_DB;                   // Datenbas (DALNOREN_SACHINFO.NET)

        private SYVELIO.DB m_DBPara;                        // Parameterdatenbank (cvUDV.mdb)
        private string m_MDBParaPfad;                   // Pfad zur cvUDV.mdb
        private string m_DokuVwgOrdner;                 // Verzeichnispfad in dem die Dokumente gemäß der Dokuverwaltung abgelegt werden müssen
        private string m_DokuVwgMdb;                    // MDB der Dokumentenverwaltung
        private string m_ProgPfad;                      // Programmpfad
        private string m_JetProvider;
        private bool m_fgSYVELIO;

        private bool m_fgFehlerAufgetreten;             // ist beim Erzeugen ein Fehler aufgetretetn?
        private bool m_fgWarnungenAufgetreten;          // ist beim Erzeugen eine Warnung aufgetreten?

        private List<Stationsdaten> m_Stationen;          // die zusammengesuchten Daten

        /// <summary>
        /// Kept because, on SYVELIO.DB, the pending SQL is cleared once DatensaetzeAnzahl has been
        /// called, so statements needed again must be held here.
        /// </summary>
        private List<string> m_SQLs;                    // SQLs Speichern, da die Ausführung des SQLs bei SYVELIO.DB nach dem aufrufen der Methode DatensaetzeAnzahl gelöscht wird


        private string m_UDVTabId = "Strom > Mittelspannung > Stationen > Prüfungen";
        private string m_Bezeichnung = "Unterschrift";
        private string m_UDVSchluesselFeld = "ID_GUID";
        private string m_IdPruefung = "";

        public StromStationenUpdate(syneVo.FormHaupt FormHauptEin)
        {
            m_FormHaupt = FormHauptEin;

            m_fgSYVELIO = false;
            if (File.Exists("X:\\CyraRia\\_Verwaltung\\[-CyraRia Identifikation Hersteller-].txt") || File.Exists("X:\\Hersteller Systemhaus\\CyraRia\\Verwaltung\\[-CyraRia Identifikation Hersteller-].txt"))
            {
                m_fgSYVELIO = true;
            }

            m_JetProvider = "Provider=Microsoft.Jet.OLEDB.4.0";
            // The literal is only a fallback; GibJetOleDbProvider overwrites it through the out
            // parameter, so any value assigned before the call never reaches a connection string.
            SYVELIO.OleDbDienste.GibJetOleDbProvider(out m_JetProvider);

            // A log supplied by the main window takes precedence and no own file is created;
            // m_LogDatei then stays null.
            if (m_FormHaupt.m_LogExtern != null)
            {
                m_Log = m_FormHaupt.m_LogExtern;
                m_fgExternesLog = true;
                m_fgZeigeLog = false;
                m_fgLogAngezeigt = false;
            }
            else
            {
                // The timestamp in the name keeps runs apart, e.g. a run at 2:05:09 PM gives
                // "..._14-05-09.log"; two runs within the same second share one file.
                m_LogDatei = Path.Combine(Path.GetTempPath(), string.Format("StromStationenUpdate_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
                m_Log = new SYVELIO.Log(m_LogDatei, SYVELIO.Log.Stufe.Info);

                m_fgExternesLog = false;
                m_fgZeigeLog = false;
                m_fgLogAngezeigt = false;
            }

            // MDB des Parameters
            string aktPfad = Directory.GetCurrentDirectory();
            m_ProgPfad = Assembly.GetExecutingAssembly().Location;

            // MDB des Parameter
            m_MDBParaPfad = aktPfad.Contains("cvUDV") ? Path.Combine(Directory.GetCurrentDirectory(), "cvUDV.mdb") : Path.Combine(Directory.GetCurrentDirectory(), "cvUDV", "cvUDV.mdb");

            m_fgFehlerAufgetreten = false;
            m_fgWarnungenAufgetreten = false;
        }

        /// <summary>
        /// The log is always treated as external here, so OeffneLog and the log file logic rely on
        /// the caller's log; ref only passes the reference in and is not reassigned.
        /// </summary>
        public StromStationenUpdate(syneVo.FormHaupt FormHauptEin, ref SYVELIO.Log log)
        {
            m_FormHaupt = FormHauptEin;

            m_fgSYVELIO = false;
            if (File.Exists("X:\\CyraRia\\_Verwaltung\\[-CyraRia Identifikation Hersteller-].txt") || File.Exists("X:\\Hersteller Systemhaus\\CyraRia\\Verwaltung\\[-CyraRia Identifikation Hersteller-].txt"))
            {
                m_fgSYVELIO = true;
            }

            m_JetProvider = "Provider=Microsoft.Jet.OLEDB.4.0";
            SYVELIO.OleDbDienste.GibJetOleDbProvider(out m_JetProvider);

            m_Log = log;
            m_fgExternesLog = true;
            m_fgZeigeLog = false;
            m_fgLogAngezeigt = false;

            // MDB des Parameters
            string aktPfad = Directory.GetCurrentDirectory();
            m_ProgPfad = Assembly.GetExecutingAssembly().Location;

            // MDB des Parameters
            m_MDBParaPfad = aktPfad.Contains("cvUDV") ? Path.Combine(Directory.GetCurrentDirectory(), "cvUDV.mdb") : Path.Combine(Directory.GetCurrentDirectory(), "cvUDV", "cvUDV.mdb");

            m_fgFehlerAufgetreten = false;
            m_fgWarnungenAufgetreten = false;
        }

        /// <summary>
        /// Führt die Datenübernahme aus.
        ///  
        /// Falls ein Log nicht extern übergeben wurde werden die Schritte mit 
        /// Schreibaktionen in die LogDatei dokumentiert.
        /// </summary>
        /// <returns></returns>
        /// The method executes the data update.
        /// If a log has not been passed externally, the steps are documented with writing actions in the log file.
        public bool Ausfuehren()
        {
            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("  ------\t{0}", string.Concat(Enumerable.Repeat("--------------------------", 1)))); }
            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("  START:\t- STROM STATIONEN UPDATE -")); }

            // With no selected row m_IdPruefung stays empty; the run still proceeds, but the
            // closing message box is suppressed.
            if (m_FormHaupt != null && m_FormHaupt.m_DataGrid != null && m_FormHaupt.m_DataGrid.SelectedRows != null)
            {
                DataGridViewSelectedRowCollection rows = m_FormHaupt.m_DataGrid.SelectedRows;

                // Stops before Init, so no connection is opened and nothing needs closing.
                if (rows.Count > 1)
                {
                    SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie höchstens einen Datensatz!");
                    return false;
                }

                string sUDVSchluesselFeld = "ID_GUID";        // Id-Spalte in der OM-Ebene
                // Looks the column up by name so the cell index stays right even when the grid's
                // column order differs.
                int iUDVSchluesselFeld = SpaltenIndex(m_FormHaupt.m_DataGrid, sUDVSchluesselFeld, true);
                if ((iUDVSchluesselFeld == -1))
                    { SYVELIO.MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht finden!", sUDVSchluesselFeld)); return false; }

                if (rows.Count > 0)
                    m_IdPruefung = rows[0].Cells[iUDVSchluesselFeld].Value.ToString();
            }

            // Initialisierung
            if (!Init())
            {
                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Initialisierung fehlgeschlagen!")); }
                // Forces the log to be shown after any failed step, even if display was not
                // otherwise requested.
                m_fgZeigeLog = true;
                // Closing happens before the log is opened, so partial connections from a failed
                // Init are released too.
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }

            // Daten holen zu der oder den Pruefungen
            if (!HoleDatenPruefungen())
            {
                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Daten der Pruefungen holen fehlgeschlagen!")); }
                m_fgZeigeLog = true;
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }

            // Daten in die Datenbank übernehmen
            if (!DatenUebernehmen())
            {
                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Daten uebernehmen fehlgeschlagen!")); }
                m_fgZeigeLog = true;
                VerbindungenSchliessen();
                OeffneLog();
                return false;
            }


            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("  ENDE: \t- STROM STATIONEN UPDATE -")); }
            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("  ------\t{0}", string.Concat(Enumerable.Repeat("--------------------------", 1)))); }

            VerbindungenSchliessen();

            OeffneLog();

            // Only a run started for a selected inspection tells the user the result; otherwise
            // the caller has to check the return value.
            if (!string.IsNullOrWhiteSpace(m_IdPruefung))
            {
                if (m_fgFehlerAufgetreten)
                    SYVELIO.MeldungsFenster.Zeigen("Bei der Übernahme der Daten ist ein Fehler aufgetreten!");
                else
                    SYVELIO.MeldungsFenster.Zeigen("Daten übernommen.");
            }


            // A transfer can finish all steps yet still report false when m_fgFehlerAufgetreten
            // was set along the way.
            if (m_fgFehlerAufgetreten)
                return false;
            return true;
        }


        /// <summary>
        /// In dieser Methode werden die benötigten Datenquellen verbunden. Falls eine Verbindung nicht
        /// hergestellt werden kann, gibt es einen Eintrag ins Log (eine Fehlermeldung) und die Methode 
        /// gibt false zurück.
        /// </summary>
        /// <returns></returns>
        /// In this method, the required data sources are connected. If a connection can not
        /// be established, there is an entry in the log (an error message) and the method returns false.
        private bool Init()
        {
            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("  START:\t- INIT -")); }


            // Verbindung mit der cvUDV.mdb aufbauen
            m_DBPara = new SYVELIO.DB();
            m_DBPara.FehlerMeldungAusgeben = false;
            m_DBPara.VerbindungsString = GibVerbindungsStringParameterMdb(m_ProgPfad, m_MDBParaPfad);
            if (!m_DBPara.Verbinden(m_DBPara.VerbindungsString))
            {
                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Es konnte keine Verbindung mit der cvUDV.mdb hergestellt werden! Pfad: {0}", m_MDBParaPfad)); }
                return false;
            }


            // Verbindung mit der cvUDV.mdb aufbauen
            m_FormHaupt.m_DBPara = new SYVELIO.DB();
            m_FormHaupt.m_DBPara.FehlerMeldungAusgeben = false;
            m_FormHaupt.m_DBPara.VerbindungsString = GibVerbindungsStringParameterMdb(m_ProgPfad, m_MDBParaPfad);
            if (!m_FormHaupt.m_DBPara.Verbinden(m_FormHaupt.m_DBPara.VerbindungsString))
            {
                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Es konnte keine Verbindung mit der cvUDV.mdb hergestellt werden! Pfad: {0}", m_MDBParaPfad)); }
                return false;
            }


            // Verbindung mit der MDB der Dokuverwaltung aufbauen
            if (!DokuDBVerbindungHerstellen())
            {
                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Es konnte keine Verbindung mit der Dokumentenverwaltungs-MDB hergestellt werden! Pfad: {0}", m_DokuVwgMdb)); }
                return false;
            }


            // DB DALNOREN_SACHINFO.NET verbinden
            if (!DatenQuelleVerbinden("DALNOREN_SACHINFO.NET", ref m_DB))
            {
                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Es konnte keine Verbindung mit DALNOREN_SACHINFO.NET hergestellt werden!")); }
                return false;
            }
            // Error dialogs from the database layer are switched off so errors surface through
            // return values and the log instead.
            m_DB.FehlerMeldungAusgeben = false;


            // DB DALNOREN_SACHINFO.NET verbinden
            if (!DatenQuelleVerbinden("DALNOREN_SACHINFO.NET", ref m_FormHaupt.m_DB))
            {
                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("      \t  Es konnte keine Verbindung mit DALNOREN_SACHINFO.NET hergestellt werden!")); }
                return false;
            }
            m_FormHaupt.m_DB.FehlerMeldungAusgeben = false;


            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Info, string.Format("  ENDE: \t- INIT -")); }
            return true;
        }
    }
}
