namespace MoRE.KKM_Rechenkern
{
    /// <summary>
    /// Rechenschritt bezogene Eigenschaften (Tabelle rechenschritt), incl. Inhalt der referenzierten Formel (Tabelle formel)
    /// </summary>
    public class RechenschrittInfo
    {
        /// <summary>
        /// rechenschritt.id_rechenweg
        /// </summary>
        public string Id_Rechenweg;

        /// <summary>
        /// rechenschritt.id_formel
        /// </summary>
        public long Id_Formel;

        /// <summary>
        /// rechenschritt.schritt
        /// </summary>
        public string Schritt;
    }
}
