using System;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace syvaVio {
    /// <summary>
    /// Ein Suchfeld im UDV-Sinne.
    /// 
    /// Auch wichtig für das Hauptformular.
    /// </summary>
    public class SuchFeldInfo {
        #region Oeffentlich #####################################################
        /// <summary>
        /// Wenn nicht true ist, egal in welcher Form angegeben, wird der Typ als Zeichenkette behandelt.
        /// </summary>
        public bool IstZahl {
            get {
                // The match is unanchored and case-sensitive: "Int32" or "System.Int64" counts as
                // a number, "int" or "TEXT" does not. An empty FeldTyp means text.
                if (Regex.IsMatch(FeldTyp, "Decimal|Double|Int16|Int32|Int64|Byte")) {
                    return true;
                }

                return false;
            }
        }

        public string FeldAlias = "";

        public string FeldName = "";

        /// <summary>
        /// Mit welchem Typ wird das Feld in SQLite-DB gesehen?
        /// 
        /// Bisher (vorher-System):
        /// real und int trennen.
        /// jeglicher Text als string erkennen.
        /// Groß-Klein-Schreibung wurde nicht berücksichtigt. -> siehe auch bei SuchbegriffInfo
        /// </summary>
        public string FeldTyp = "";
        #endregion ########################################################################

        #region Intern ##########################################################
        #endregion ########################################################################
    }
}
