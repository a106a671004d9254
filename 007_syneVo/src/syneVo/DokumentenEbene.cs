namespace syneVo
{
    /// <summary>
    /// Ebene, für die die Dokumentenverwaltung geöffnet wird
    /// </summary>
    public enum DokumentenEbene
    {
        /// <summary>die Dokumente der Tabelle selbst ("[Tabelle: &lt;Id&gt;]")</summary>
        Tabelle,
        Historisierung,
        /// <summary>die Dokumente des aktuellen Datensatzes</summary>
        Datensatz
    }
}
