/*
 * Pairs a label string with a list of FarbschemaInfo entries; the list starts null.
 */
using System.Collections.Generic;

namespace syneVo
{
    public class FarbschemaInfoListe
    {

        public string m_Bezeichnung;
        public List<FarbschemaInfo> m_Liste;

    }
}
