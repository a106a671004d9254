namespace PrjDALRARIX
{
    // wie oft soll ein Schriftstuück ausgedruckt werden
    public class SchriftstueckVorlagennameUndAnzahlkopien
    {
        /// <summary>
        /// Number of copies to print for the document.
        /// </summary>
        public int Anzahlkopien { get; set; }

    }
}
