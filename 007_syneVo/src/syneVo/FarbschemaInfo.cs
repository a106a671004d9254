/*
 * Plain data holder of nine public string fields with no behaviour or validation; every field is
 * null until assigned.
 */
namespace syneVo
{
    public class FarbschemaInfo
    {
        
        public string m_SchemaId;
        public string m_Pfad;
        public string m_Art;
        public string m_Beschreibung;
        public string m_FeldName;
        public string m_FeldAlias;
        public string m_FeldGruppe;
        public string m_TabellenId;
        public string m_TabellenTitel;

    }
}
