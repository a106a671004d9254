/*
 * Carries one worksheet's name, column count, generated Jet SELECT and header texts keyed by cell
 * address, as Haupt fills them.
 */
using System.Collections.Generic;

namespace PRJ_MoRE_Uebersetzung_Developer
{
    class Datenblatt
    {
        public string Name { get; set; }
        public string SQL { get; set; }
        public int Spaltenzahl { get; set; }
        public Dictionary<string, string> Spalten { get; set; }
    }
}
