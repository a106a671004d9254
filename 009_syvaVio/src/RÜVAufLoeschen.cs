/*
 * Deletes from an SDF file every feature of class "CyraRia:Symbol" whose ENum equals EinENum.
 * Unlike the insert and move classes, it builds its own FDO connection through the FDO connection
 * manager and keeps it in m_FdoVerb; FdoDienste only supplies the provider name. Loeschen calls
 * Init, runs the delete and closes the connection. Dispose and the finalizer close it again
 * through Schliessen, which skips a null connection and ignores errors.
 */
using System;
using SYVELIO;
using SYVELIO.FdoDienste;
using OSGeo.FDO.Commands.Feature;

namespace syvaVio
{
    /// <summary>
	/// Löscht ein Symbol aus der SIGNAL-Karte
	/// </summary>
	public class RÜVAufLoeschen : IDisposable
    {
        #region Properties

        public string EinSdfPfad { get; set; }

        public string EinENum { get; set; }

        public string EinLiegenschaft { get; set; }

        #endregion


        #region Ausgabe Properties
        public string AusStatus { get; set; }
        #endregion


        #region Variablen

        /// <summary>
        /// Stored by the constructor and used only when Init creates the connection.
        /// </summary>
        private SYVELIO.FdoDienste.FdoDienste.FdoProvider m_FdoProvider;

        private OSGeo.FDO.Connections.IConnection m_FdoVerb;

        #endregion


        #region Funktionen

        private bool Init()
        {
            AusStatus = "ok";

            try
            {
                string fdoConnectionString;
                var fdoDienste = new FdoDienste(m_FdoProvider);
                var connectionManager = OSGeo.FDO.ClientServices.FeatureAccessManager.GetConnectionManager();
                m_FdoVerb = connectionManager.CreateConnection(fdoDienste.GibProviderName());
                // The file is opened writable because the delete changes it; EinSdfPfad "a.sdf"
                // gives "File=a.sdf;ReadOnly=FALSE".
                fdoConnectionString = $"File={EinSdfPfad};ReadOnly=FALSE";
                m_FdoVerb.ConnectionString = fdoConnectionString;
                m_FdoVerb.Open();
            }
            catch (Exception e)
            {
                // Any failure while creating, configuring or opening the connection ends here,
                // with the path and the message in AusStatus.
                AusStatus = $"kann '{EinSdfPfad}' nicht öffnen:\n\n{e.Message}";
                return false;
            }
            return true;
        }


        private void Schliessen()
        {
            try
            {
                if (m_FdoVerb != null) m_FdoVerb.Close();
            }
            catch (Exception) { }
        }
        #endregion


        #region IDisposable-Implementierung

        public void Dispose()
        {
            Schliessen();
        }

		~RÜVAufLoeschen()
        {
            Dispose();
        }

        #endregion


        #region Konstruktoren und Destruktor

		public RÜVAufLoeschen(SYVELIO.FdoDienste.FdoDienste.FdoProvider FdoProviderEin = SYVELIO.FdoDienste.FdoDienste.FdoProvider.Undefiniert)
        {
            m_FdoProvider = FdoProviderEin;
        }

        #endregion


        #region Ausführen

		public bool Loeschen()
        {
            //
            // Verbindung zur SDF-Datei aufnehmen
            //

            if (!Init()) return false;

            //
            // Objekt löschen
            //

            try
            {
                var cmd = (IDelete)m_FdoVerb.CreateCommand(OSGeo.FDO.Commands.CommandType.CommandType_Delete);
                cmd.SetFeatureClassName("CyraRia:Symbol");
                // Single quotes in EinENum are doubled so the value stays one string literal: O'x
                // becomes ENum = 'O''x', and a null EinENum yields ENum = ''.
                cmd.SetFilter($"ENum = '{EinENum?.Replace("'", "''")}'");
                // The result of Execute is not used, so a filter that matches nothing still
                // returns true.
                cmd.Execute();
            }
            catch (Exception ex)
            {
                // On this path the connection stays open; Dispose closes it through Schliessen.
                AusStatus = $"FdoException: {ex.Message + "\n" + ex.StackTrace}";
                return false;
            }


            //
            // Verbindung abbauen
            //
            m_FdoVerb?.Close();
            return true;
        }
        #endregion

    }
}
