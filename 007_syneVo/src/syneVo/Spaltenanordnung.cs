/*
 * Named column layout of one table, held as a list of Feldkonfig entries plus a flag that marks
 * the start layout.
 */
namespace syneVo
{
    using System.Collections.Generic;

    /// <summary>
    /// Trägt die Informationen der Gridview-Spalten 
    /// </summary>
    public class Spaltenanordnung
    {
        public string m_TabellenId;

        public string m_Name;

        public bool m_fgIstStartAnordnung;

        /// <summary>
        /// Starts as an empty list; the constructors that take a list store the caller's list
        /// itself, not a copy, so later changes made by either side are shared.
        /// </summary>
        public List<Feldkonfig> m_Felder = new List<Feldkonfig>();

        public Spaltenanordnung()
        {
            m_TabellenId = "";
            m_Name = "";
            m_fgIstStartAnordnung = false;
        }

        /// <summary>
        /// Leaves m_fgIstStartAnordnung at false, the same as the parameterless constructor.
        /// </summary>
        public Spaltenanordnung(string TabellenId, string Name, List<Feldkonfig> Felder)
        {
            m_TabellenId = TabellenId;
            m_Name = Name;
            m_Felder = Felder;
        }
        public Spaltenanordnung(string TabellenId, string Name, List<Feldkonfig> Felder, bool fgIstStartAnordnung)
        {
            m_TabellenId = TabellenId;
            m_Name = Name;
            m_fgIstStartAnordnung = fgIstStartAnordnung;
            m_Felder = Felder;
        }
    }
}
