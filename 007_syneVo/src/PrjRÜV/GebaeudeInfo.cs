/*
 * Holds the ids and numbers of one Gebaeude and its Liegenschaft, plus the IstAusgecheckt flag.
 */
namespace PrjRÜV
{
    public class GebaeudeInfo
    {
        public string LiegenschaftId;
        public string LiegenschaftNr;
        public string GebaeudeId;
        public string GebaeudeNr;
        public bool IstAusgecheckt;

        public GebaeudeInfo()
        {

        }
    }
}
