namespace MoRE.KKM_Rechenkern
{
    /// <summary>
    /// Variable zum Status-Update ob ein Zeitschritt fehlerhaft war.
    /// Hier direkt über Klassenvariable realisiert.
    /// </summary>
    public class AbbruchKlasse
    {
        /// <summary>
        /// A plain field with no locking; it stays set until a caller clears it.
        /// </summary>
        public bool fgAbbruch;
    }
}
