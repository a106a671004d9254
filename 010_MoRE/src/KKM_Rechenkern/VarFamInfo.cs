namespace MoRE.KKM_Rechenkern
{
    /// <summary>
    /// Informationen zu den in der Familieverweise-Tabelle (variablenfamilien) gefunden Variablennamen.
    /// 
    /// Bsp:
    /// Eine Familie enthaelt mehrer Varaiblen. Innerhalb der Familie gibt es unterstruktierungen nach Stoff.
    /// Eine Form der Familienvariablen hat ein Suffixe
    /// 
    /// Eine Familie könnte Beispielsweise Emissionsschluessel-Typ (N,P) und das mögliche Suffix Erwartungswert (erw) sein. 
    /// </summary>
    public class VarFamInfo
    {
        /// <summary>
        /// variablenfamilien.id_variable : Beispiel für Familiennamen 'Schlüssel-Typ' für N und P
        /// </summary>
        public string Familie;

        /// <summary>
        /// gefundene Variable (incldusive Suffix, für Familien-unterscheidung)
        /// Beispiel variable_name: e_ew_ka_typ_norg.
        /// Für Beispiel o.a. Beispiel hier zb. Schluessel-Typ 'norg'  
        /// </summary>
        public string VarName;

        /// <summary>
        /// variablenstoffe.stoff_id : Beispiel für Form des Familiennamen 'Organische Stickstoffverbindungen'
        /// </summary>
        public string Stoff;

        /// <summary>
        /// Suffix der Variable (hier zb 'norg') deren ('e') Emissionsschluessel-Typ diese Variable beinhaltet
        /// Bsp: e_ew_ka_typ_norg
        /// </summary>
        public string VarSuffix;
    }
}
