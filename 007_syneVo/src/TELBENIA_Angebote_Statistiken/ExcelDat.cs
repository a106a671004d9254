/*
 * Two plain data holders. ExcelDat keeps an Excel application and its workbook together, so both
 * can be passed around as one object. DiagrammZeichenParas carries the cell ranges, colour
 * numbers, row heights and column widths used to format headings and chart areas. Neither has any
 * behaviour of its own.
 */
using Excel = Microsoft.Office.Interop.Excel;

namespace TELBENIA_Angebote_Statistiken
{
    /// <summary>
    /// Zur Übergabe von Excel-Applikation und Arbeitsbuch
    /// </summary>
    public class ExcelDat
    {
        /// <summary>
        /// Excel-Applikation
        /// </summary>
        public Excel.Application Applikation { get; set; }
        /// <summary>
        /// Arbeitsbuch
        /// </summary>
        public Excel.Workbook Arbeitsbuch { get; set; }

    }
    /// <summary>
    /// Zeichenparameter für die Datenlinien in den Säulendiagrammen
    /// </summary>
    public class DiagrammZeichenParas
    {
        public int SchriftfarbeUeberschrift1 { get; set; }
        /// <summary>
        /// Two cell addresses as strings naming the corners of the heading range;
        /// Excelzeug.Initialisiere sets { "A1", "G1" } here.
        /// </summary>
        public string[] xlzZellenUeberschrift1 { get; set; }
        public int xlsZellenfarbeUeberschrift1 { get; set; }
        public int ZeilenhöheUeberschrift1 { get; set; }
        public string[] xlzZellenUeberschrift2 { get; set; }
        public int xlsZellenfarbeUeberschrift2 { get; set; }
        public int ZeilenhöheUeberschrift2 { get; set; }
        public int PlanJahr { get; set; }
        public string Blattname_Diagramm { get; set; }
        public string StartZelleLinksObenDiagramm { get; set; }
        public int SpaltenbreiteWochenspalten { get; set; }
        public int SpaltenbreiteMonatsspalten { get; set; }
        public int FarbeWertebereich { get; set; }
        public int FarbeWertebereichLinien { get; set; }

    }
}
