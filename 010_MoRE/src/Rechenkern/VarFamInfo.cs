/*
 * Plain data holder with four public string fields and no logic.
 */
namespace MoRE.Rechenkern
{
    public class VarFamInfo
    {
        /// <summary>
        /// Each field stays null until assigned, since no constructor sets them.
        /// </summary>
        public string Familie;
        public string VarName;
        public string Stoff;
        public string VarSuffix;
    }
}
