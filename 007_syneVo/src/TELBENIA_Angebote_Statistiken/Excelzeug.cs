/*
 * Drives an Excel instance through COM interop to build a statistics workbook. xlsNeueExcelDatei
 * must run first: it starts Excel, creates and saves the workbook and stores both in _xldat, which
 * every later method reads. ExcelStatVorlage then adds a sheet named from the Gewerk and Statistik
 * names and writes the title, the date and the column headings at the cells the Statistik defines.
 * ExcelStatWerteSchreiben finds that sheet by the same composed name and writes the groups, values
 * and filter text below the headings. ExcelStatTortendiagramm builds a pie chart over the
 * heading-plus-value block.
 */
using SYVELIO;
using static SYVELIO.Datenbankfunktionen;
using Microsoft.Office.Interop.Excel;
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;

namespace TELBENIA_Angebote_Statistiken
{
    /// <summary>
    /// Ausschliesslich für das Steuern der Excel-Instanz zuständig, um die Excel-Tabellen mit Statistiken zu erstellen
    /// </summary>
    public class Excelzeug
    {
        /// <summary>
        /// Klasse zur Aufname des Excel-Applikationsobjektes und des Arbeitsbuch-Objektes
        /// </summary>
        private ExcelDat _xldat;
        /// <summary>
        /// Zeichenparameter für die Datenlinien in den Säulendiagrammen
        /// </summary>
        DiagrammZeichenParas _zparas;

        /// <summary>
        /// Ersetzt den Konstruktor um sämtliche Elemente von Excel für das Erstellen der Statistik-Tabelle in die nötige Ausgangslage zu versetzen
        /// Ausserdem werden einige formale Steuerungen hier vorbelegt.
        /// </summary>
        /// <param name="x_Ziel"></param>
        public Excel.Application xlsNeueExcelDatei(string x_Ziel)
        {
            // Each call replaces _xldat and starts a new Excel process, so the other methods
            // always work on the instance from the most recent call.
            _xldat = new ExcelDat();
            _xldat.Applikation = new Excel.Application();

            try
            {
                // Deleting first means SaveAs below writes a fresh file; if the file is locked,
                // Delete throws and the catch block reports it.
                if (System.IO.File.Exists(x_Ziel)) //falls Fehler mit Datei-im-Zugriff kommt, dann führt das bereits hier zur Exception
                {
                    Console.WriteLine(x_Ziel);
                    System.IO.File.Delete(x_Ziel);
                }
                Excel.Workbook wb = _xldat.Applikation.Workbooks.Add(1);
                // Adds two more worksheets (the Count argument is 2) of type worksheet to the new
                // workbook.
                wb.Worksheets.Add(Type.Missing, Type.Missing, 2, XlSheetType.xlWorksheet);

                // Alerts are switched off before SaveAs so Excel does not stop the run with a
                // dialog box.
                _xldat.Applikation.DisplayAlerts = false;

                // Saves immediately in the XML spreadsheet format, so the target file exists on
                // disk before any sheet is filled.
                wb.SaveAs(x_Ziel, Excel.XlFileFormat.xlXMLSpreadsheet, Type.Missing, Type.Missing, false, false, Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                // The workbook is stored only after a successful save; on the failure path
                // Arbeitsbuch stays unset.
                _xldat.Arbeitsbuch = wb;

                return _xldat.Applikation;

            }
            catch (Exception ex)
            {
                SYVELIO.MeldungsFenster.Zeigen("Excel-Datei konnte nicht neu angelegt werden\n" +
                    "Ist die Datei evtl. noch geöffnet?\n\nFalls ja, bitte schliessen und Sonderfunktion Statistiken nochmal neu starten!\n\n" + ex);
                // On failure Excel is closed and null is returned, so the caller
                // can tell failure from the return value.
                _xldat.Applikation.Quit();
                Cursor.Current = Cursors.Default;
                return null;
            }
        }
        /// <summary>
        /// Excel-Grundvorlage für eine Statistik mit Gruppierungssummenwerte
        /// </summary>
        /// <param name="gewerk"></param>
        /// <param name="statistik"></param>
        /// <param name="Monattext"></param>
        public void ExcelStatVorlage(Gewerk gewerk, Statistik statistik, string Monattext)
        {
            // With neither Before nor After given, Excel inserts the new sheet in front of the
            // active sheet of the active workbook.
            Microsoft.Office.Interop.Excel.Worksheet new_sheet = (Microsoft.Office.Interop.Excel.Worksheet)_xldat.Applikation.Worksheets.Add(Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            // If naming fails, for example because the name is already taken, the error is only
            // shown and the method carries on with Excel's default sheet name. The other two
            // methods look the sheet up by the composed name.
            try
            {
                new_sheet.Name = gewerk.Name + "_" + statistik.Arbl_Name;
            }
            catch (Exception ex)
            {
                SYVELIO.MeldungsFenster.Zeigen("Arbeitsblatt mit dem Namen " + gewerk.Name + "_" + statistik.Arbl_Name + " konnte nicht erstellt werden\n\n" + ex);
                Cursor.Current = Cursors.Default;
            }

            // Passing true replaces the current selection, so the new sheet becomes the active
            // one.
            new_sheet.Select(true);
            new_sheet.ResetAllPageBreaks();
            new_sheet.PageSetup.PrintArea = "";
            new_sheet.PageSetup.Zoom = 85;

            // Rebuilds _zparas from scratch on each template call.
            Initialisiere();

            xlsZellnavi zpos = new xlsZellnavi();
            Microsoft.Office.Interop.Excel.Range cell;

            // The text goes into A1 alone, and then the wider range A1:G1 is formatted. The range
            // that FormatZellen_Flexibel returns is kept in cell.
            cell = (Microsoft.Office.Interop.Excel.Range)new_sheet.Range["A1", Missing.Value];
            cell.FormulaR1C1 = statistik.Titel;
            cell = (Microsoft.Office.Interop.Excel.Range)new_sheet.Range["A1", "G1"];
            cell = ExcelText.FormatZellen_Flexibel(true, 41, 30, 24, 1, true, XlHAlign.xlHAlignLeft, XlVAlign.xlVAlignCenter, new_sheet, cell);

            cell = (Microsoft.Office.Interop.Excel.Range)new_sheet.Range["A2", Missing.Value];
            cell.FormulaR1C1 = statistik.Untertitel + " " + gewerk.Name + " " + Monattext + " " + statistik.Jahr;
            cell = (Microsoft.Office.Interop.Excel.Range)new_sheet.Range["A2", "G2"];
            cell = ExcelText.FormatZellen_Flexibel(true, 41, 18, 14, 0, true, XlHAlign.xlHAlignLeft, XlVAlign.xlVAlignCenter, new_sheet, cell);

            cell = (Microsoft.Office.Interop.Excel.Range)new_sheet.Range["A3", "A3"];
            cell = ExcelText.FormatZellen_Flexibel(false, 0, 15, 11, 1, false, XlHAlign.xlHAlignLeft, XlVAlign.xlVAlignTop, new_sheet, cell);
            // Written after formatting, with no zero padding and a space instead of a dot before
            // the year, so day 5 of month 3 becomes "5.3 " followed by the year.
            cell.FormulaR1C1 = DateTime.Now.Day.ToString() + "." + DateTime.Now.Month.ToString() + " " + DateTime.Now.Year.ToString();

            //Gruppierung

            cell = (Microsoft.Office.Interop.Excel.Range)new_sheet.Range[statistik.Spaltenüberschrift_Gruppierung_Zelle.Zelle, Missing.Value];
            // Each heading cell comes from the Statistik's xlsZellnavi, so its position is set
            // when the Statistik is initialised, not here.
            cell = ExcelText.FormatZellen_Flexibel(false, 41, 18, 14, 0, true, XlHAlign.xlHAlignLeft, XlVAlign.xlVAlignTop, new_sheet, cell);
            cell.FormulaR1C1 = statistik.Spaltenüberschrift_Gruppierung;

            cell = (Microsoft.Office.Interop.Excel.Range)new_sheet.Range[statistik.Spaltenüberschrift_Werte_Zelle.Zelle, Missing.Value];
            cell = ExcelText.FormatZellen_Flexibel(false, 41, 18, 14, 0, true, XlHAlign.xlHAlignLeft, XlVAlign.xlVAlignTop, new_sheet, cell);
            cell.FormulaR1C1 = statistik.Spaltenüberschrift_Werte;

            // zpos is moved by gehexSpaltenweiter(1) from the filter heading cell. The range from
            // that heading cell to zpos is formatted, and the heading is written into the range
            // that comes back.
            zpos = new xlsZellnavi();
            zpos.Zelle = statistik.Spaltenüberschrift_Filterbedingungen_Zelle.Zelle;
            zpos.gehexSpaltenweiter(1);

            cell = (Microsoft.Office.Interop.Excel.Range)new_sheet.Range[statistik.Spaltenüberschrift_Filterbedingungen_Zelle.Zelle, zpos.Zelle];
            cell = ExcelText.FormatZellen_Flexibel(false, 41, 18, 14, 0, true, XlHAlign.xlHAlignLeft, XlVAlign.xlVAlignTop, new_sheet, cell);
            cell.FormulaR1C1 = statistik.Spaltenüberschrift_Filterbedingungen;
        }
        /// <summary>
        /// Statistikwerte in die Tabelle schreiben
        /// </summary>
        /// <param name="gewerk"></param>
        /// <param name="statistik"></param>
        /// <param name="von"></param>
        /// <param name="bis"></param>
        public void ExcelStatWerteSchreiben(Gewerk gewerk, Statistik statistik, string von, string bis)
        {
            // Must match the name built in ExcelStatVorlage, which therefore has to run first for
            // this Gewerk and Statistik; otherwise the Worksheets lookup raises a COM error.
            string Arblname = gewerk.Name + "_" + statistik.Arbl_Name;
            Worksheet sheet = (Worksheet)_xldat.Applikation.Worksheets[Arblname];
            sheet.Select(true);

            // Starting one step below each heading, the code writes one entry and then advances
            // one step. The n-th group and the n-th value therefore land on the same step, and
            // Gruppen and Werte must be in matching order.
            xlsZellnavi zpos = new xlsZellnavi();
            zpos.Zelle = statistik.Spaltenüberschrift_Gruppierung_Zelle.Zelle;
            zpos.gehexZeilenweiter(1);
            foreach (var gruppe in statistik.Gruppen)
            {
                ((Excel.Range)(sheet.Range[zpos.Zelle, Missing.Value])).FormulaR1C1 = gruppe;
                zpos.gehexZeilenweiter(1);
            }

            zpos.Zelle = statistik.Spaltenüberschrift_Werte_Zelle.Zelle;
            zpos.gehexZeilenweiter(1);
            foreach (var wert in statistik.Werte)
            {
                ((Excel.Range)(sheet.Range[zpos.Zelle, Missing.Value])).FormulaR1C1 = wert;
                zpos.gehexZeilenweiter(1);
            }

            // The filter block is two entries below its heading: the date label, then the range
            // text.
            zpos.Zelle = statistik.Spaltenüberschrift_Filterbedingungen_Zelle.Zelle;
            zpos.gehexZeilenweiter(1);

            ((Excel.Range)(sheet.Range[zpos.Zelle, Missing.Value])).FormulaR1C1 = "Datum " + statistik.Untertitel;
            zpos.gehexZeilenweiter(1);
            ((Excel.Range)(sheet.Range[zpos.Zelle, Missing.Value])).FormulaR1C1 = "'zwischen " + von + " und " + bis;

        }
        /// <summary>
        /// Tortendiagramm zu den Statistikwerten im Arbeitsblatt erstellen
        /// </summary>
        /// <param name="gewerk"></param>
        /// <param name="statistik"></param>
        public void ExcelStatTortendiagramm(Gewerk gewerk, Statistik statistik)
        {
            // The range runs from the group heading to the value heading advanced Werte.Count
            // times, which is where ExcelStatWerteSchreiben wrote the last value. With headings in
            // A5 and B5, three values and one row per step, the range is A5:B8, headings included.
            xlsZellnavi zposVon = new xlsZellnavi();
            xlsZellnavi zposBis = new xlsZellnavi();
            zposVon.Zelle = statistik.Spaltenüberschrift_Gruppierung_Zelle.Zelle;
            zposBis.Zelle = statistik.Spaltenüberschrift_Werte_Zelle.Zelle;
            zposBis.gehexZeilenweiter(statistik.Werte.Count);

            string Arblname = gewerk.Name + "_" + statistik.Arbl_Name;
            Worksheet sheet = (Worksheet)_xldat.Applikation.Worksheets[Arblname];
            sheet.Select(true);

            Excel.Range source = (Excel.Range)sheet.Range[zposVon.Zelle, zposBis.Zelle];

            // Left, top, width and height are fixed numbers, so every statistic's chart sits at
            // the same place on its sheet.
            Excel.Chart chartPage = ((Excel.ChartObjects)sheet.ChartObjects(Type.Missing)).Add(120, 220, 300, 200).Chart;
            // The series are read by column: the first column holds the group names and the second
            // holds the values.
            chartPage.SetSourceData(source, XlRowCol.xlColumns);
            chartPage.ChartType = Excel.XlChartType.xlPie;
        }
        /// <summary>
        /// _zparas erhält ihre Werte für die Diagramm-Zeitbereichformatierung
        /// </summary>
        private void Initialisiere()
        {
            // A new object on every call; the fields not set here keep their defaults of 0 or
            // null.
            _zparas = new DiagrammZeichenParas();
            _zparas.StartZelleLinksObenDiagramm = "A1";
            _zparas.SchriftfarbeUeberschrift1 = 3;
            _zparas.xlzZellenUeberschrift1 = new string[] { "A1", "G1" };
            _zparas.xlsZellenfarbeUeberschrift1 = 9;
            _zparas.ZeilenhöheUeberschrift1 = 30;
            _zparas.xlzZellenUeberschrift2 = new string[] { "B1", "G2" };
            _zparas.xlsZellenfarbeUeberschrift2 = 4;
            _zparas.ZeilenhöheUeberschrift2 = 18;
        }
    }
}
