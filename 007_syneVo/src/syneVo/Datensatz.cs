/*
 * Plain data holder for one record: its four strings start empty and the m_Werte and
 * m_DokuDatensaetze lists start as new empty lists, so code can read the strings and add to the
 * lists without null checks.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace syneVo
{
    public class Datensatz
    {
        public string m_Id;
        public string m_Herkunft;
        public string m_Bezeichner;
        public string m_BezeichnerPfad;
        public List<AppImport.FeldWert> m_Werte;
        public List<DokuDatensatz> m_DokuDatensaetze;

        public Datensatz()
        {
            m_Id = "";
            m_Herkunft = "";
            m_Bezeichner = "";
            m_BezeichnerPfad = "";
            m_Werte = new List<AppImport.FeldWert>();
            m_DokuDatensaetze = new List<DokuDatensatz>();
        }
    }
}
