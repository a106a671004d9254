using System.Collections.Generic;
using muWrapper;


namespace MoRE.KKM_Rechenkern
{
    /// <summary>
    /// Informationen aus Tabelle formel plus handling der Formelvariablen (Parser etc)
    /// </summary>
    public class FormelInfo
    {
        /// <summary>
        /// formel.name
        /// </summary>
        public string Name;

        /// <summary>
        /// formel.variante
        /// </summary>
        public string Variante;

        /// <summary>
        /// formel.formel_inhalt
        /// </summary>
        public string FormelInhalt;

        /// <summary>
        /// Formatierter Formeltext(RechenschrittInfo.Schritt)
        /// HTML-Code (&lt;sub&gt; bzw &lt;sup&gt;) wird dabei gesetzt.
        /// </summary>
        public string FormelInhaltFormatiert;

        /// <summary>
        /// formel.ergebnis_variable_name
        /// </summary>
        public string ErgebnisVariable_Name;

        /// <summary>
        /// formel.ergebnis_variable_art
        /// </summary>
        public VariablenArt ErgebnisVariable_Art;

        /// <summary>
        /// formel.ergebnis_variable_zeiteinheit
        /// </summary>
        public Zeiteinheit ErgebnisVariable_Zeiteinheit;

        /// <summary>
        /// Kennzeichen, ob die Formel Variablenfamilien enthält.
        /// </summary>
        public bool fgVariablenFamilien;

        /// <summary>
        /// Kennzeichen, ob der Ausdruck im Parserobjekt gesetzt wurde.
        /// </summary>
        public bool ParserAusdruckGesetzt;

        /// <summary>
        /// Liste der Informationen zu den (ggf.) in formel.formel_inhalt enthaltenen Variablen.
        /// </summary>
        public List<VariablenInfo> VarInfoFeld = new List<VariablenInfo>();

        /// <summary>
        /// ggf. Parserobjekt
        /// </summary>
        public object oParser {
            // The parser is exposed as object, so callers need the muWrapper type to use it; it is
            // created once per FormelInfo with double as its base type.
            get { return m_Parser; }
        }

        /// <summary>
        /// Im Parserobjekt wird für jede Variable im Feld VarInfoFeld eine Definition (Variablennamen und zugehöriges Parservariable-Objekt) erzeugt.
        /// Zusätzlich wird das Parservariable-Objekt auch in Dictionary ParVarMap gespeichert.
        /// </summary>
        public void ParserVariablenDefinieren()
        {
            // Each entry's own ParserVariable is bound, so a value set later through ParVarMap
            // reaches the parser without redefining anything. Call this after VarInfoFeld is
            // complete; entries added afterwards are not defined.
            foreach (VariablenInfo v in VarInfoFeld) {
                m_Parser.DefineVar(v.Name, v.oParVar as ParserVariable);
                // Indexer assignment lets a duplicate name overwrite the earlier entry instead of
                // throwing, so only the last VariablenInfo of that name receives values.
                ParVarMap[v.Name] = (v.oParVar as ParserVariable);
            }
        }

        /// <summary>
        /// Zum Variablennamen Variable wird das Paservariable-Objekt Wert übergeben.
        /// </summary>
        /// <param name="Variable"></param>
        /// <param name="Wert"></param>
        /// <returns>true, wenn Variablenname im Dictionary ParVarMap gefunden wurde.</returns>
        public bool ParserVariablenWertSetzen(string Variable, double Wert)
        {
            // Unknown names are reported by return value rather than exception, so a caller can
            // log a warning and keep calculating.
            if (!ParVarMap.ContainsKey(Variable)) {
                return false;
            }
            // Writes into the object bound to the parser, so the next evaluation sees this value
            // with no further call.
            ParVarMap[Variable].Value = Wert;
            return true;
        }

        /// <summary>
        /// Each formula owns its parser and variable map, so values set for one formula never
        /// affect another.
        /// </summary>
        private Parser m_Parser = new Parser(Parser.EBaseType.tpDOUBLE);
        private Dictionary<string, ParserVariable> ParVarMap = new Dictionary<string, ParserVariable>();
    }
}
