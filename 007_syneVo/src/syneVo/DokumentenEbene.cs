namespace syneVo
{
    /// <summary>
    /// Ebene, für die die Dokumentenverwaltung geöffnet wird
    /// </summary>
    public enum DokumentenEbene
    {
        Tabelle,
        Historisierung
    }
}
