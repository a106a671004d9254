// Klasse für Variablen, die von der API und der UDV gelesen/geschrieben werden müssen.

namespace syvaVio
{
    // Gruppenanzeige: Wert der Eigenschaft enthalten (z.B. Objektart) und Anzahl im Datengitter
    public class GruppenInfo
    {
        /// <summary>
        /// Empty by default so the value is never null; Anzahl and FarbNr start at 0.
        /// </summary>
        public string GruppenWert = "";
        public int Anzahl;
        public int FarbNr;
    }
}
