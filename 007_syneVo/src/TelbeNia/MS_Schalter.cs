/*
 * Plain record of an integer position and seven strings; the constructor sets each field once, and
 * all of them stay public and writable.
 */
using System.Reflection.Emit;

namespace TelbeNia
{
    public class MS_Schalter
    {
        public int m_Pos;
        public string m_ID;
        public string m_ID_Feld;
        public string m_Nummer;
        public string m_Status;
        public string m_Artikel;
        public string m_ArtZusatz;
        public string m_FabrikNr;
        /// <summary>
        /// No argument is checked, so null or empty strings are stored exactly as given.
        /// </summary>
        public MS_Schalter(int Pos, string ID, string ID_Feld, string Nummer, string Status, string Artikel, string ArtZusatz, string FabrikNr) 
        {
            m_Pos = Pos;
            m_ID = ID;
            m_ID_Feld = ID_Feld;
            m_Nummer = Nummer;
            m_Status = Status;
            m_Artikel = Artikel;
            m_ArtZusatz = ArtZusatz;
            m_FabrikNr = FabrikNr;
        }
    }
}
