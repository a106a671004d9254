/*
 * Holds a record's id, provider, and its WGS84 and UTM coordinates as fields.
 */
namespace TelbeNia.Stadt
{
    public class ParksenorenInfo
    {
        public string Id;
        public string Anbieter;
        public double WGS84_Laenge;
        public double WGS84_Breite;
        public double UTM_Ost;
        public double UTM_Nord;
    }
}
