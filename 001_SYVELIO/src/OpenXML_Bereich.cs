namespace SYVELIO
{
    /// <summary>
    /// Zellbereich einer Zeile für OpenXML_ExcelDatei: Zeile und Spalten von/bis als Buchstaben ("A" bis "Z").
    /// </summary>
    public class OpenXML_Bereich
    {
        public OpenXML_Bereich(uint zeile, string spalte_von, string spalte_bis)
        {
            Zeile = zeile;
            Spalte_von = spalte_von;
            Spalte_bis = spalte_bis;
        }

        public uint Zeile { get; set; }
        public string Spalte_von { get; set; }
        public string Spalte_bis { get; set; }
    }

    /// <summary>
    /// Eine Formatangabe (Farbe als Hex-Text) für einen Bereich.
    /// </summary>
    public class OpenXML_Eigenschaftsdefinition
    {
        public OpenXML_Eigenschaftsdefinition(string farbwert_Hex, OpenXML_Bereich bereich)
        {
            Farbwert_Hex = farbwert_Hex;
            Bereich = bereich;
        }

        public string Farbwert_Hex { get; set; }
        public OpenXML_Bereich Bereich { get; set; }
    }
}
