namespace MoRE.Rechenkern
{
    /// <summary>
    /// Verschiedene Typen an Punktquellen
    /// </summary>
    public enum PunktquellenTyp
    {
        /// <summary>
        /// Members have no explicit values, so KeinePunktQuelle is 0 and the default; reordering
        /// changes stored numbers.
        /// </summary>
        KeinePunktQuelle,
        Kläranlage,
        IndustriellerDirekteinleiter,
        Altbergbau
    }
}
