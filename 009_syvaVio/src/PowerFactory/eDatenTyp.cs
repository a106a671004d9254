/*
 * Lists three data kinds; Integer, being first, is the enum's default value, zero.
 */
namespace syvaVio.PowerFactory
{
    public enum eDatenTyp
    {
        Integer,
        Double,
        String
    }
}
