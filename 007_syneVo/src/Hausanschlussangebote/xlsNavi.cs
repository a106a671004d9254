/*
 * Extends the base cell navigator by keeping the start cell reference passed to the constructor.
 * It also adds settable string properties for the columns of sheet blocks, which stay null until a
 * caller assigns them.
 */
namespace Hausanschlussangebote
{
    public class xlsNavi : SYVELIO.xlsZellnavi
    {
        private string _zelle;

        public xlsNavi(string Zelle_zB_B4)
            : base(Zelle_zB_B4)
        {
            // The reference is stored exactly as given, for example "B4", alongside passing it to
            // the base class.
            _zelle = Zelle_zB_B4;
        }
        public string spalte_spartenkopf { get; set; }
        public string spalte_ueberschrift_kostenblock { get; set; }

        public string spalte_kostentext { get; set; }
        public string spalte_kosten_oTB { get; set; }
        public string spalte_kosten_mTB { get; set; }

        public string spalte_titelkostenkasten_links { get; set; }
        public string spalte_titelkostenkasten_rechts { get; set; }

        public string spalte_spartenkasten_links { get; set; }
        public string spalte_spartenkasten_rechts { get; set; }

    }
}
