/*
 * Plain data holder for one hierarchy level of a field: its names, value, level, two SQL texts and
 * a property-grid entry created with each instance.
 */
namespace syneVo
{
    public class FeldHierInfo
    {
        public string Name;
        public string FeldName;
        public string FeldWert;
        public string FeldAlias;
        public string FeldBeschreibung;
        public int Stufe;
        public string SQL;
        public string ReferenzSQL;
        public PropertyGridEx.CustomProperty EigFenItem = new PropertyGridEx.CustomProperty();
    }
}
