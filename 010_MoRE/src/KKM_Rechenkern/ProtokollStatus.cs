namespace MoRE.KKM_Rechenkern
{
    /// <summary>
    /// Statuswert aus Rechenprotokoll.<para/>
    /// In der Protokolldatenbank wird nur aufgezeichnet, wenn Fehler oder Warnungen vorlagen
    /// </summary>
    public enum ProtokollStatus
    {
        /// <summary>
        /// kein fehler oder warnung
        /// </summary>
        ok,
        /// <summary>
        /// Warnungen, z.B. Variablen nicht gefunden.
        /// </summary>
        Warnungen,
        /// <summary>
        /// Fehler bei Schritt in Rechenweg.
        /// </summary>
        Fehler
    }
}
