namespace ruevBericht
{
    /// <summary>
    /// Anlage "Risikoeinschätzung": der ausführliche Text der Risikoeinschätzung, aufgebaut wie der Befund
    /// (Kopf mit Anlage, Lage und Inspektion, darunter der Text).
    /// </summary>
    public class RUEV_Risikobericht : RUEV_Befund
    {
        public RUEV_Risikobericht(string[] lageBezeichner, string inspektionsDatum, string inspektionsArt, string art, string inhalt)
            : base(lageBezeichner, inspektionsDatum, inspektionsArt, art, inhalt)
        {
        }
    }
}
