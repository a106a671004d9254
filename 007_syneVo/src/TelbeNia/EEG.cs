/*
 * Stores the main form passed to its constructor and offers an export method that always returns
 * true.
 */
namespace TelbeNia
{
    public class EEG
    {
        private syneVo.FormHaupt m_FormHaupt;

        public EEG(syneVo.FormHaupt FormHauptEin)
        {
            m_FormHaupt = FormHauptEin;
        }


        public bool Anlagenstammdaten_exportieren()
        {
            return true;

        }

    }
}
