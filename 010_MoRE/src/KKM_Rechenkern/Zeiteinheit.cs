namespace MoRE.KKM_Rechenkern
{
    /// <summary>
    /// Zeiteinheit aus Rechenprotokoll
    /// </summary>
    public enum Zeiteinheit
    {
        /// <summary>
        /// int 0
        /// </summary>
        Tageswert,
        /// <summary>
        /// int 1
        /// </summary>
        Monatswert,
        /// <summary>
        /// int 2
        /// </summary>
        Jahreswert,
        /// <summary>
        /// int 3
        /// </summary>
        OhneZeitbezug
    }
}
