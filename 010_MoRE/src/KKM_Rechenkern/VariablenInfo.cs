namespace MoRE.KKM_Rechenkern
{
    /// <summary>
    /// Informationen zu den in der Formel (Attribut formel.formel_inhalt) enthaltenen Variablen.
    /// </summary>
    public class VariablenInfo
    {
        /// <summary>
        /// Variablenname;
        /// mögliches Präfix '#' wird entfernt.
        /// </summary>
        public string Name;

        /// <summary>
        /// Position des Beginns des Variablenname in der Formel (formel.formel_inhalt);
        /// bzw. die Position des Präfix '#'.
        /// </summary>
        public int StartIndex;

        /// <summary>
        /// Position des Ende des Variablenname in der Formel (formel.formel_inhalt);
        /// bzw. die Position des letzten Zeichens des Variablennamens.
        /// </summary>
        public int EndIndex;

        /// <summary>
        /// Objekt der Klasse muWrapper.ParserVariable
        /// Wird benötigt zur Wertübergabe an den parser
        /// </summary>
        public object oParVar {
            // Returned as object, so callers must cast to muWrapper.ParserVariable; the instance
            // is fixed for the lifetime of this VariablenInfo.
            get { return ParVar; }
        }

        /// <summary>
        /// Created with the object so a parser can bind it by reference before any value is known.
        /// </summary>
        private muWrapper.ParserVariable ParVar = new muWrapper.ParserVariable();
    }
}
