/*
 * Bundles a key, old and new values and a grid cell; the new key value starts as an empty string,
 * not null.
 */
using System.Windows.Forms;

namespace syneVo
{
    public class FeldErsetzen
    {
        public string SchluesselWert;
        public string WertNeu;
        public string WertAlt;
        public string WertSchluesselNeu;
        public DataGridViewCell dgvZelle;

        public FeldErsetzen()
        {
            WertSchluesselNeu = "";
        }
    }
}
