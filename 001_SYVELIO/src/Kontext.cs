using System;

namespace SYVELIO
{
    /// <summary>
    /// Kapselt ein beliebiges Objekt zusammen mit einer eindeutigen Kontext-ID.
    /// </summary>
    public class Kontext : IDisposable
    {
        #region private

        /// <summary>
        /// Guards Dispose against running twice.
        /// </summary>
        private bool disposedValue;

        #endregion

        #region Properties

        /// <summary>
        /// True from construction until Dispose is called; it never returns to true.
        /// </summary>
        private bool _istGueltig;

        /// <summary>
        /// Gibt den Status des Kontextobjekts an.
        /// </summary>
        public bool IstGueltig
        {
            get 
            { 
                return _istGueltig; 
            }
        }

        /// <summary>
        /// Die Kontext-ID des Kontentobjekts.
        /// </summary>
        public Guid Id { get; }

        /// <summary>
        /// Ein beliebiger Wert, der vom Kontextobjekt gekapselt wird.
        /// </summary>
        public object Wert { get; set; }
        
        #endregion

        #region Konstruktoren / Destruktoren

        /// <summary>
        /// Erstellt eine neue Instanz von SYVELIO.Kontext. Vergibt automatisch eine Kontext-ID.
        /// Der zu kapselnde Objekt-Wert ist <see langword="null"/> und muss separat zugewiesen werden.
        /// </summary>
        /// <example>
        /// Erstelle eine Kontext.
        /// <code>
        /// Kontext kontext = new();
        /// </code>
        /// Weise dem Kontext ein Objekt zu, das gekapselt werden soll.
        /// <code>
        /// kontext.Wert = benutzer;
        /// kontext.Wert = ClientSession;
        /// kontext.Wert = myLayer;
        /// </code>
        /// </example>
        public Kontext()
        {
            // A new GUID per instance, fixed for the object's lifetime because Id has no setter.
            Id = Guid.NewGuid();
            _istGueltig = true;
        }

        /// <summary>
        /// Wert is not disposed here; it stays owned by whoever assigned it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Only an explicit Dispose call marks the context invalid.
                    _istGueltig = false;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
        }

        #endregion
    }
}
