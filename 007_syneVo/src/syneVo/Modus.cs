namespace syneVo
{
    /// <summary>
    /// Bearbeitungsmodus der Tabelle im Hauptfenster
    /// </summary>
    public enum Modus
    {
        NurLesen,
        Lesen,
        Schreiben
    }
}
