using Microsoft.Win32;
using System.Windows.Forms;

namespace syvaVio {
    /// <summary>
    /// Ein Begriff für die Suche im UDV-Sinne.
    /// 
    /// Auch wichtig für das Hauptformular.
    /// </summary>
    public class SuchBegriffInfo {
        #region Oeffentlich #####################################################

        /// <summary>
        /// Wenn nicht true ist, egal in welcher Form angegeben, wird der Typ als Zeichenkette behandelt.
        /// </summary>
        public bool IstZahl {
            get {
                decimal deTemp;
                // decimal.TryParse uses the current culture, so separators are judged by it. When
                // this is true, the raw Wert text, not the parsed value, goes into the SQL.
                if (decimal.TryParse(Wert,
                                        out deTemp)) {
                    return true;
                }
                long loTemp;
                if (long.TryParse(Wert,
                                        out loTemp)) {
                    return true;
                }

                return false;
            }
        }

        public string Wert = "";
        #endregion ########################################################################

        #region Intern ##########################################################
        #endregion ########################################################################
    }
}
