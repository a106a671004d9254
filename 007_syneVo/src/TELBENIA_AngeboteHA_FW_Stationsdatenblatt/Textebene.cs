namespace TELBENIA_AngeboteHA_FW_Stationsdatenblatt
{
    /// <summary>
    /// Einrückungsebene der Protokolleinträge (Ereignis), als Zahl übergeben.
    /// </summary>
    public enum Textebene
    {
        Ebene1 = 1,
        Ebene2 = 2
    }
}
