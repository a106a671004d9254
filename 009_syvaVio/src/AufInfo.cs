/*
 * Carries one Auffälligkeit row that RÜVAufSuchen fills, and its ToString chains Art, Baustoff,
 * Detail and Lage with " > " between them.
 */
namespace syvaVio {
    public class AufInfo {
        public int Nummer;
        public string Ort = "";
        public string LageInfo = "";
        public string Art = "";
        public string Baustoff = "";
        public string Detail = "";
        public string Lage = "";
        public override string ToString() {
            return (Art + " > " + Baustoff + " > " + Detail + " > " + Lage);
        }
    }
}
