/*
 * Moves symbol features in an SDF file to a new point. Every feature of class "CyraRia:Symbol"
 * whose ENum equals EinENum has its "Geometrie" property replaced by the geometry that FdoDienste
 * builds from EinPunkt. Verschieben must connect through Init first, because the update command is
 * created on the FdoDienste connection that Init opens. That connection is closed after a
 * successful update. Dispose and the finalizer close it again through Schliessen, ignoring errors.
 */
using System;
using SYVELIO;
using SYVELIO.FdoDienste;
using OSGeo.FDO.Commands.Feature;
using OSGeo.FDO.Expression;

namespace syvaVio
{
    /// <summary>
	/// Verschiebt ein Symbol in der SIGNAL-Karte
	/// </summary>
	public class RÜVAufVerschieben : IDisposable
    {
        #region Variablen

        private SYVELIO.FdoDienste.FdoDienste m_FdoDienste;

        #endregion


        #region Eingabe Properties

        public string EinSdfPfad { get; set; }

        public string EinENum { get; set; }
        
        public Punkt EinPunkt { get; set; }

        public string EinLiegenschaft { get; set; }

        #endregion


        #region Ausgabe Properties

        public string AusStatus { get; set; }

        #endregion


        #region Funktionen

        private bool Init()
        {
            AusStatus = "ok";

            //
            // Verbindung zur SDF-Datei aufnehmen
            //

            if (!m_FdoDienste.VerbindungHerstellen(EinSdfPfad, false))
            {
                AusStatus = m_FdoDienste.AusStatus;
                return false;
            }
            return true;
        }


        private void Schliessen()
        {
            try
            {
                m_FdoDienste.VerbindungSchliessen();
            }
            catch (Exception) { }
        }
        #endregion


        #region IDisposable-Implementierung

        public void Dispose()
        {
            Schliessen();
        }

		~RÜVAufVerschieben()
        {
            Dispose();
        }
        #endregion


        #region Konstruktoren und Destruktor

		public RÜVAufVerschieben(SYVELIO.FdoDienste.FdoDienste.FdoProvider FdoProviderEin
            = SYVELIO.FdoDienste.FdoDienste.FdoProvider.Undefiniert)
        {
            // Keeps EinPunkt non-null, so GeometrieAusPunkt always receives a point even if the
            // caller sets none.
            EinPunkt = new Punkt();

            m_FdoDienste = new FdoDienste(FdoProviderEin);
        }
        #endregion

    
        #region
		public bool Verschieben()
        {
            //
            // Verbindung zur SDF-Datei aufnehmen
            //
            if (!Init()) { return false; }

            //
            // Führe Verschiebung aus
            //

            try
            {
                var featProp = new OSGeo.FDO.Commands.PropertyValue();
                // m_Connection is the connection Init opened; if Init is skipped there is nothing
                // to create the command on.
                var featUpdCmd = (IUpdate)m_FdoDienste.m_Connection.CreateCommand(OSGeo.FDO.Commands.CommandType.CommandType_Update);
                featUpdCmd.SetFeatureClassName("CyraRia:Symbol");
                // Same quoting as the delete: quotes in EinENum are doubled, and a null EinENum
                // gives the filter ENum = ''.
                featUpdCmd.SetFilter($"ENum = '{EinENum?.Replace("'", "''")}'");
                var propValues = featUpdCmd.PropertyValues;
                featProp.SetName("Geometrie");
                // The geometry is cast to ValueExpression because PropertyValue.Value takes that
                // type; a failing cast throws and lands in the catch below.
                featProp.Value = (ValueExpression)m_FdoDienste.GeometrieAusPunkt(EinPunkt);
				propValues.Add(featProp);

                // Every feature matching the filter receives the same geometry; the number of
                // updated features is not checked.
                featUpdCmd.Execute();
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
            m_FdoDienste.VerbindungSchliessen();
            return true;
        }
        #endregion

    }
}
