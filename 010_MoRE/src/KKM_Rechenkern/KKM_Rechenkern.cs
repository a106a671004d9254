using System;
using System.Collections.Generic;
using System.Windows.Forms;

using SYVELIO;

namespace MoRE.KKM_Rechenkern
{
    /// <summary>
    /// KKM-Rechenkern (in Arbeit)
    /// </summary>
    public partial class KKM_Rechenkern : IDisposable
    {
        public class ObjektInfo
        {
            public ObjektTyp typ;
            public long id;

            public ObjektInfo(ObjektTyp Typ, long Id)
            {
                typ = Typ;
                id = Id;
            }
        }

        public DBMS m_DBMS;
        public string EinRechenstapel { get; set; }
        public List<ObjektInfo> EinObjektFeld { get; set; }
        public DBFactory EinDB { get; set; }
        public Dolmetscher EinDol { get; set; }
        public bool EinProtokollAusfuehrlich { get; set; }
        public Dictionary<string, bool> EinStoffFilter { get; set; } = new Dictionary<string, bool>();
        public ProgressBar EinProgressBar { get; set; }
        public int EinZeitVon { get; set; }
        public int EinZeitBis { get; set; }
        public int EinEintraegeErgebnisSatz { get; set; }
        public int EinEintraegeRechenlauf { get; set; }
        public int EinSzenarioArt { get; set; }
        public string EinSzenarioName { get; set; }
        public string AusStatus { get; set; }
        public long AusWarnungen { get; set; }
        public long AusFehler { get; set; }
        public AbbruchKlasse AusAbbruch { get; set; } = new AbbruchKlasse();
        public List<string> AusStoffGruppen { get; set; } = new List<string>();
        public List<string> AusStoffe { get; set; } = new List<string>();

        public bool InitRechenstapel(string RechenstapelName, string RechenstapelId, int Stufe = 1)
        {
            throw new NotImplementedException();
        }

        public bool Rechnen()
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
        }
    }
}
