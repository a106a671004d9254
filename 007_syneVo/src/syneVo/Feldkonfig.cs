/*
 * Column layout entry for a grid: alias, group, group index, width, display position and
 * visibility. They are set either to the parameterless constructor's defaults or all at once by
 * the six-argument constructor.
 */
namespace syneVo
{
    /// <summary>
    /// Trägt die Informationen der Gridview-Spalten 
    /// </summary>
    public class Feldkonfig
    {
        public string m_FeldAlias;

        public string m_FeldGruppe;

        public int m_GruppenIndex;

        public double m_Width;

        public int m_DisplayIndex;

        public bool m_Visible;

        /// <summary>
        /// Defaults are empty strings, zero index, width and position, and visible, so a new entry
        /// shows its column.
        /// </summary>
        public Feldkonfig()
        {
            m_FeldAlias = "";
            m_FeldGruppe = "";
            m_GruppenIndex = 0;
            m_Width = 0;
            m_DisplayIndex = 0;
            m_Visible = true;
        }

        public Feldkonfig(string FeldAlias, string FeldGruppe, int GruppenIndex, double Width, int DisplayIndex, bool Visible)
        {
            m_FeldAlias = FeldAlias;
            m_FeldGruppe = FeldGruppe;
            m_GruppenIndex = GruppenIndex;
            m_Width = Width;
            m_DisplayIndex = DisplayIndex;
            m_Visible = Visible;
        }
    }
}
