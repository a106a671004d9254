using System.Collections.Generic;

namespace TELBENIA_Angebote_Statistiken
{
    /// <summary>
    /// Klasse, die eine einzelne Statistik enthält, die zu einem Gewerk gehört
    /// </summary>
    public class Statistik
    {
        #region "Membervariablen"
        /// <summary>
        /// Zellpositionierer für die Überschrift der Gruppierung
        /// </summary>
        private SYVELIO.xlsZellnavi _spaltenüberschrift_gruppierung_zelle;
        /// <summary>
        /// Zellpositionierer für die Überschrift der Werte
        /// </summary>
        private SYVELIO.xlsZellnavi _spaltenüberschrift_werte_zelle;
        /// <summary>
        /// Zellpositionierer für die Überschrift der Filterbedingungen
        /// </summary>
        private SYVELIO.xlsZellnavi _spaltenüberschrift_filterbed_zelle;
        /// <summary>
        /// Gruppierung der Daten; also nach Ort/Gebiet, irgendeinem SChlüsselwert, der in der MDB noch definierbar ist
        /// </summary>
        private string _spaltenüberschrift_gruppierung;
        /// <summary>
        /// Beinhaltet die Namen der Gruppen
        /// </summary>
        private List<string> _gruppen = new List<string>() { };
        /// <summary>
        /// Beinhaltet die Summen der Gruppenmitglieder
        /// </summary>
        private List<string> _werte = new List<string>() { };
        #endregion
        #region "Konstruktor"
        /// <summary>
        /// Neue Statistik anlegen
        /// </summary>
        /// <param name="gruppierung">Name der Gruppierung für die Statistik: Ort/Gebiet</param>
        public Statistik(string gruppierung)
        {
            // Only the grouping heading is set here. Everything else for the sheet comes from
            // Initalisiere, which must be called before ExcelStatVorlage.
            Spaltenüberschrift_Gruppierung = gruppierung;
        }
        #endregion
        #region "Eigenschaften"
        /// <summary>
        /// der Titel über allen Statistiken
        /// </summary>
        public string Titel { get; set; }
        /// <summary>
        /// der heutige Tag und der Monat sind in Text verpackt mehrfach verwendete Merkmale hier zusammengefasst
        /// </summary>
        public string Untertitel { get; set; }
        /// <summary>
        /// Jahr der Statistik
        /// </summary>
        public string Jahr { get; set; }
        /// <summary>
        /// Überschrift der Gruppierung
        /// </summary>
        public string Spaltenüberschrift_Gruppierung
        {
            get { return _spaltenüberschrift_gruppierung; }
            set { _spaltenüberschrift_gruppierung = value; }
        }
        /// <summary>
        /// Überschrift der Filterbedingungen
        /// </summary>
        public string Spaltenüberschrift_Filterbedingungen { get; set; }
        /// <summary>
        /// Position der Überschrift der Gruppierung
        /// </summary>
        public SYVELIO.xlsZellnavi Spaltenüberschrift_Gruppierung_Zelle
        {
            get { return _spaltenüberschrift_gruppierung_zelle; }
            set { _spaltenüberschrift_gruppierung_zelle = value; }
        }
        /// <summary>
        /// Überschrift der Werte
        /// </summary>
        public string Spaltenüberschrift_Werte { get; set; }
        /// <summary>
        /// Position der Überschrift der Werte
        /// </summary>
        public SYVELIO.xlsZellnavi Spaltenüberschrift_Werte_Zelle
        {
            get { return _spaltenüberschrift_werte_zelle; }
            set { _spaltenüberschrift_werte_zelle = value; }
        }
        /// <summary>
        /// Position der Überschrift der Filterbedingungen
        /// </summary>
        public SYVELIO.xlsZellnavi Spaltenüberschrift_Filterbedingungen_Zelle
        {
            get { return _spaltenüberschrift_filterbed_zelle; }
            set { _spaltenüberschrift_filterbed_zelle = value; }
        }
        /// <summary>
        /// Name des Arbeitsblattes in der Excel-Tabelle
        /// </summary>
        public string Arbl_Name { get; set; }
        /// <summary>
        /// Gruppennamen
        /// </summary>
        public List<string> Gruppen
        {
            // Gruppen and Werte are parallel lists. The same index gives one row, with the group
            // name below the grouping heading and its value below the value heading.
            get { return _gruppen; }
            set { _gruppen = value; }
        }
        /// <summary>
        /// Summe der Gruppenmitglieder
        /// </summary>
        public List<string> Werte
        {
            // Values are text because they are written through FormulaR1C1. The pie chart takes
            // its row count from Werte.Count, so both lists must have the same length.
            get { return _werte; }
            set { _werte = value; }
        }
        #endregion
        #region "Funktionen"
        /// <summary>
        /// Ersetzt den Konstruktor: Liefert eine Statistik-Paramterdefinition, die für die Erstellung der Excel-Datei dient.
        /// </summary>
        /// <param name="arbl_name"></param>
        /// <param name="Titel_alle_Statistiken"></param>
        /// <param name="untertitel"></param>
        /// <param name="spaltenüberschrift_gruppierung_zelle"></param>
        /// <param name="spaltenüberschrift_werte_zelle"></param>
        /// <param name="spaltenüberschrift_filterbedingungen_zelle"></param>
        /// <param name="spaltenüberschrift_werte"></param>
        /// <param name="spaltenüberschrift_filterbedingungen"></param>
        /// <param name="statistikjahr"></param>
        public void Initalisiere(string arbl_name, string Titel_alle_Statistiken, string untertitel,
            SYVELIO.xlsZellnavi spaltenüberschrift_gruppierung_zelle,
            SYVELIO.xlsZellnavi spaltenüberschrift_werte_zelle, SYVELIO.xlsZellnavi spaltenüberschrift_filterbedingungen_zelle,
            string spaltenüberschrift_werte, string spaltenüberschrift_filterbedingungen, int statistikjahr)
        {
            // The worksheet name becomes Gewerk.Name + "_" + Arbl_Name. Excel requires sheet names
            // to be unique and at most 31 characters long.
            Arbl_Name = arbl_name;
            Titel = Titel_alle_Statistiken;
            Untertitel = untertitel;
            // The three cells anchor the layout. Groups, values and filter notes are written in
            // the rows below them.
            _spaltenüberschrift_gruppierung_zelle = spaltenüberschrift_gruppierung_zelle;
            _spaltenüberschrift_werte_zelle = spaltenüberschrift_werte_zelle;
            _spaltenüberschrift_filterbed_zelle = spaltenüberschrift_filterbedingungen_zelle;
            Spaltenüberschrift_Werte = spaltenüberschrift_werte;
            Spaltenüberschrift_Filterbedingungen = spaltenüberschrift_filterbedingungen;
            // The year is stored as text because it is only used in the subtitle.
            Jahr = statistikjahr.ToString();
        }
        #endregion
    }
}
