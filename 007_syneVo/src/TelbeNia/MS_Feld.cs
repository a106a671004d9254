/*
 * Plain record whose constructor copies an ID, a number string and a count into public, writable
 * fields.
 */
namespace TelbeNia
{
    public class MS_Feld
    {

        public string m_ID;
        public string m_Nummer;
        public int m_AnzahlSchalter;
        public MS_Feld (string ID, string Nummer, int AnzahlSchalter) 
        {
            m_ID = ID;
            m_Nummer = Nummer;
            m_AnzahlSchalter = AnzahlSchalter;

        }
    }
}
