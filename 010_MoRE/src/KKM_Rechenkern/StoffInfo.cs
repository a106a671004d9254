namespace MoRE.KKM_Rechenkern
{
    /// <summary>
    /// Informationen zu Stoffgruppe- bzw. Stoff-bezogene Tabellenwerte 
    /// </summary>
    public class StoffInfo
    {
        /// <summary>
        /// Kept under this spelling; renaming it breaks every use by name.
        /// </summary>
        public string Stoffgrupe;
        public string Stoff;
    }
}
