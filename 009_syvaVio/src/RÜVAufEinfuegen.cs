/*
 * Inserts a symbol at a point into an SDF file through FdoDienste. Einfuegen opens the connection
 * via Init, writes EinPunkt with EinFdoProp into the "Symbol" class, and closes the connection
 * again whether the write succeeds or fails. The FdoDienste object is created once in the
 * constructor and shared by Init, Einfuegen and Schliessen. Dispose and the finalizer close the
 * connection once more and swallow any error.
 */
using System;
using SYVELIO;
using SYVELIO.FdoDienste;

namespace syvaVio
{
    /// <summary>
	/// Fügt ein Symbol in die SIGNAL-Karte ein
	/// </summary>
	public class RÜVAufEinfuegen : IDisposable
    {
        #region Variablen

        private SYVELIO.FdoDienste.FdoDienste m_FdoDienste;

        #endregion


        #region Eingabe Properties

        public string EinSdfPfad { get; set; }

        public Punkt EinPunkt { get; set; }

        public FdoProp EinFdoProp { get; set; }

        public string EinLiegenschaft { get; set; }

        #endregion


        #region Ausgabe Properties

        public string AusStatus { get; set; }

        #endregion


        #region Funktionen

        /// <summary>
        /// AusStatus is reset to "ok" first, so a status from an earlier call does not survive a
        /// successful run; on a failed connect it takes the FdoDienste status instead.
        /// </summary>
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


        /// <summary>
        /// Swallows any exception, since it runs from Dispose and the finalizer, possibly after
        /// Einfuegen has already closed the connection.
        /// </summary>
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

		~RÜVAufEinfuegen()
        {
            Dispose();
        }
        #endregion
        

        #region Konstruktoren und Destruktor

		public RÜVAufEinfuegen(SYVELIO.FdoDienste.FdoDienste.FdoProvider FdoProviderEin
            = SYVELIO.FdoDienste.FdoDienste.FdoProvider.Undefiniert)
        {
            // These defaults keep EinFdoProp and EinPunkt non-null, so Einfuegen works without the
            // caller setting them; the URL defaults to a single blank.
            EinFdoProp = new FdoProp { URL = " " };

            EinPunkt = new Punkt();

            m_FdoDienste = new FdoDienste(FdoProviderEin);
        }
        #endregion

    
        #region
		public bool Einfuegen()
        {
            //
            // Verbindung zur SDF-Datei aufnehmen
            //
            if(!Init()) { return false; }

            //
            // Schreibe Einfügung
            //
            if (!m_FdoDienste.SchreibeText("Symbol", EinPunkt, EinFdoProp))
            {
                AusStatus = m_FdoDienste.AusStatus;
                m_FdoDienste.VerbindungSchliessen();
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
