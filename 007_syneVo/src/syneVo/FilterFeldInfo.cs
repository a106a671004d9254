/*
 * Holds a set of public values for one entry; the constructor resets them all to defaults via Init
 * and then sets FeldTitel.
 */
namespace syneVo
{
    class FilterFeldInfo
    {
        public void Init()
        {
            FeldTitel = "";
            FeldAlias = "";
            FeldBez = "";
            FeldId = 0;
            TabStufe = 1;
            TabId = "";
            IstOrdner = true;
        }

        public string FeldTitel = "";
        public string FeldBez = "";
        public string FeldAlias = "";
        public int FeldId = 0;
        public int TabStufe = 1;
        public string TabId = "";
        public bool IstOrdner = true;

        public FilterFeldInfo(string TitelEin)
        {
            // Init runs first so every field starts at its default, and the given title then
            // replaces the empty FeldTitel.
            Init();
            FeldTitel = TitelEin;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString()
        {
            // Any string conversion of an instance yields only FeldTitel, which is null if the
            // constructor was given null.
            return FeldTitel;
        }
    }
}
