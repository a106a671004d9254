/*
 * Two plain holders for query text. ObjektSQL carries a main SQL, an SQL for external files, a
 * data source, a hierarchy flag and lists of filter and data queries. Each DatenSQL carries a
 * type, one SQL and a data source.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace syneVo
{
    public class ObjektSQL
    {
        public string m_Typ;
        public string m_SQL;
        public string m_ExterneDateienSQL;
        public string m_Datenquelle;
        public bool m_ObjektHierarchie;
        public List<Appfilter> m_FilterSQLs;
        public List<DatenSQL> m_DatenSQLs;

        /// <summary>
        /// Both constructors set every string to empty and every list to a new empty list, and
        /// m_ObjektHierarchie starts false.
        /// </summary>
        public ObjektSQL()
        {
            m_Typ = "";
            m_SQL = "";
            m_ExterneDateienSQL = "";
            m_Datenquelle = "";
            m_ObjektHierarchie = false;
            m_FilterSQLs = new List<Appfilter>();
            m_DatenSQLs = new List<DatenSQL>();
        }
    }

    public class DatenSQL
    {
        public string m_Typ;
        public string m_SQL;
        public string m_Datenquelle;

        public DatenSQL()
        {
            m_Typ = "";
            m_SQL = "";
            m_Datenquelle = "";
        }
    }
}
