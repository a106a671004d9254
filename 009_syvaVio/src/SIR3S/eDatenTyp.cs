/*
 * Holds the same three data kinds as the PowerFactory enum, separately under SIR3S.
 */
namespace syvaVio.SIR3S
{
    public enum eDatenTyp
    {
        Integer,
        Double,
        String
    }
}
