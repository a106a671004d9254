using SYVELIO;
using log4net.Plugin;
using System;

namespace QuataNia
{
    /// <summary>
    /// Alle Funktionen zum Einrichten der Leerohrverwaltung.
    /// </summary>
    public partial class LeerrohrverwaltungEinrichten
    {
        #region PublicMethoden

        #endregion PublicMethoden

        #region PrivateMethoden

        /// <summary>
        /// Anlegen der erforderlichen Verlinkungen zur UDV-Untertabelle für die Leeringverwaltungsfunktionen
        /// von UDVanalyse
        /// </summary>
        /// <returns>False wenn der SQL nicht erfolgreich gelaufen ist. True im anderen Fall.</returns>
        private Boolean LegeUDVUntertabellenReferenzenAn()
        {
            // Logging is optional; every log call checks m_Log for null, so the steps also work
            // without a logger.
            if (this.m_Log != null)
            {
                this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.kKeine, $"- UDV-Untertabellen Referenzen anlegen -");
            }

            // The shared m_SQLs field holds the script batch that UDVSQLsAusfuehren runs, so it
            // must be assigned right before that call. Whatever batch was set earlier is replaced
            // here.
            this.m_SQLs = this.GibUDVUntertabellenReferenzen();

            if (!this.UDVSQLsAusfuehren())
            {
                if (this.m_Log != null)
                {
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.kError, $"Fehler beim Ausführen der SQLs!"
                    );
                }
                // On failure the success message is skipped and false tells the caller the
                // references were not created.
                return false;
            }

            if (this.m_Log != null)
            {
                this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.kKeine, $"- UDV-Untertabellen Referenzen erfolgreich angelegt.");
            }

            return true;
        }

        /// <summary>
        /// Anlegen der erforderlichen Untertabellenstruktur zum Speichern der Ergebnisse der Leerohrverarbeitung
        /// </summary>
        /// <returns>False wenn der SQL nicht erfolgreich gelaufen ist. True im anderen Fall.</returns>
        private Boolean LegeUDVStrukturAn()
        {
            if (this.m_Log != null)
            {
                this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.kKeine, $"- UDV-Struktur anlegen -");
            }

            // Overwrites m_SQLs with the structure scripts. Because both methods share this field,
            // each must set it immediately before executing, or the other batch would run.
            this.m_SQLs = this.GibUDVStruktur();

            if (!this.UDVSQLsAusfuehren())
            {
                if (this.m_Log != null)
                {
                    this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.kError, $"Fehler beim Ausführen der SQLs!"
                    );
                }
                return false;
            }

            if (this.m_Log != null)
            {
                this.m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.kKeine, $"- UDV-Struktur erfolgreich angelegt.");
            }

            return true;
        }

        #endregion PrivateMethoden
    }
}
