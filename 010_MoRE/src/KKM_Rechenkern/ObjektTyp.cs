namespace MoRE.KKM_Rechenkern
{
    /// <summary>
    /// Protokollier Objekttyp
    /// </summary>
    public enum ObjektTyp
    {
        /// <summary>
        /// Knoten
        /// </summary>
        Knoten = 1,
        /// <summary>
        /// Kante
        /// </summary>
        Kante = 2
    }
}
