namespace MoRE.KKM_Rechenkern
{
    /// <summary>
    /// Rechenweg-Eigenschaft (Tabelle rechenweg)
    /// </summary>
    public class RechenwegInfo
    {
        /// <summary>
        /// Name des übergeordneten Wirkungsnetzes in Tabelle rechenstapel
        /// </summary>
        public string RechenstapelName;
        /// <summary>
        /// rechenweg.id_rechenweg
        /// </summary>
        public string Id_Rechenweg;
        /// <summary>
        /// rechenweg.id_rechenstapel_als_schritt
        /// </summary>
        public string Id_RechenstapelAlsSchritt;
        /// <summary>
        /// rechenweg.thema
        /// </summary>
        public string Thema;
        /// <summary>
        /// rechenweg.variante
        /// </summary>
        public string Variante;
        /// <summary>
        /// rechenweg.stoffgruppe
        /// </summary>
        public string Stoffgruppe;
    }
}
