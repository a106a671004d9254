namespace syneVo
{
    /// <summary>
    /// Aktion auf einem Datensatz (Spalte Aktion in T_Sachdaten_Pruefungen)
    /// </summary>
    public enum DBAktion
    {
        Insert,
        Update
    }
}
