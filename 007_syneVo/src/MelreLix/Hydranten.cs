/*
 * Exports the hydrants selected in the main form's grid to an Excel workbook prepared for entering
 * inspections, and imports the filled-in workbook back as maintenance records. Export stores the
 * selected numbers in T_TEMP_ID, has ExcelXMLSchreiben write a file from SQL kept in a general
 * parameter, then opens that file in Excel to add formats, highlighting and validation before
 * saving it as .xlsx. Import reads an .xls directly, or first resaves an .xlsx as .xls through
 * Excel, and queries the sheet MIVOTRA-Hydranten$ over OleDb. It writes the rows into
 * T_WAS_HYDRANTEN_WARTUNGEN in one transaction that the user confirms or rolls back. Both methods
 * use the database connection, grid and parameters of the FormHaupt passed to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;
using SYVELIO;

namespace MelreLix {
    internal class Hydranten {

        /// <summary>
        /// Main form supplying the database connection (m_DB), the data grid, the parameter lookup
        /// and the provider string used for the Excel connection.
        /// </summary>
        private syneVo.FormHaupt m_FormHaupt;

        /// <summary>
        /// Only stores the form; no database or Excel work happens until one of the public methods
        /// is called.
        /// </summary>
        public Hydranten( syneVo.FormHaupt FormHauptEin ) {
            m_FormHaupt = FormHauptEin;
        }

        /// <summary>
        /// Returns false on any failed step, including a missing parameter, an empty selection or a
        /// missing 'Nummer' column, and true once the workbook has been saved as .xlsx and left
        /// open in a visible Excel window.
        /// </summary>
        public bool Liste_exportieren() {
            string SQL;

            // Receives SQL text rather than a table name; it is handed to the writer unchanged as
            // EinSQL.
            string Tabelle = "";
            if ( !m_FormHaupt.GibParAllg( "Wasser > Hydranten > SQL Liste Feuerwehr", ref Tabelle, true ) ) {
                return false;
            }

            DataGridViewSelectedRowCollection coll = m_FormHaupt.m_DataGrid.SelectedRows;
            // Kept for later, because the validated cell ranges are sized by this count: three
            // selected rows give data rows 2 to 4 under the header row.
            int AnzahlZeilen = coll.Count;
            if ( AnzahlZeilen == 0 ) {
                SYVELIO.MeldungsFenster.Zeigen( "Bitte wählen Sie die zu exportierenden Hydranten aus!" );
                return false;
            }

            int MembIndex = -1;
            // SpaltenIndex gives the grid column holding the hydrant number, or -1 when there is
            // none, which the next check turns into a message.
            MembIndex = syneVo.Sonderfunktionen.SpaltenIndex( m_FormHaupt, "Nummer", true );
            if ( MembIndex == -1 ) {
                SYVELIO.MeldungsFenster.Zeigen( "kann Spalte 'Nummer' nicht finden!" );
                return false;
            }

            // Empties the table before the transaction starts, so numbers from an earlier export
            // do not mix with the current selection.
            if ( !m_FormHaupt.m_DB.SQLAktion( "DELETE FROM T_TEMP_ID" ) ) {
                return false;
            }
            m_FormHaupt.m_DB.TransaktionBeginnen();
            // nur angezeigte aber ausgewählte Datensätze !!
            foreach ( DataGridViewRow Zeile in coll ) {
                string Wert = Zeile.Cells[MembIndex].Value.ToString();
                // Single quotes are doubled so the value stays one SQL literal; for example, O'x
                // becomes 'O''x'.
                SQL = string.Format( "INSERT INTO T_TEMP_ID VALUES( '{0}' )", Wert.Replace( "'", "''" ) );
                if ( !m_FormHaupt.m_DB.SQLAktion( SQL ) ) {
                    return false;
                }
            }
            m_FormHaupt.m_DB.TransaktionBeenden();

            // Xml-Datei schreiben ########
            bool freigeschaltet = false;
            string XmlFile = "";
            string Ext = "xlsx";
            // Looks for a file name that is either unused or whose old file can be deleted in the
            // cvUdv folder under the temp path. Try 0 uses no suffix, and try 3 gives
            // MIVOTRA-Hydranten_<date>-3.xlsx.
            for ( int i = 0; i < 100; i++ ) {
                freigeschaltet = false;
                XmlFile = string.Format( "MIVOTRA-Hydranten_{0}.{1}", DateTime.Now.ToShortDateString(), Ext );
                if ( i > 0 ) {
                    XmlFile = string.Format( "MIVOTRA-Hydranten_{0}-{1}.{2}", DateTime.Now.ToShortDateString(), i, Ext );
                }
                // GetTempPath ends with a separator, so concatenating "cvUdv" yields a subfolder
                // of the temp directory rather than a sibling name.
                string freigeschaltetDatei = Path.Combine( Path.GetTempPath() + "cvUdv", XmlFile );
                if ( File.Exists( freigeschaltetDatei ) ) {
                    try {
                        File.Delete( freigeschaltetDatei );
                        freigeschaltet = true;
                    }
                    catch ( Exception ) {
                        freigeschaltet = false;
                    }
                }
                else {
                    freigeschaltet = true;
                }
                if ( freigeschaltet ) {
                    break;
                }
            }

            // The writer runs its SQL and writes the sheet named here; Excel is not started and no
            // save dialog is shown, so the path it actually wrote is read back through
            // AusExcelPfad.
            ExcelXMLSchreiben ExcelXmlDatei = new ExcelXMLSchreiben();
            ExcelXmlDatei.EinDBFactory = m_FormHaupt.m_DB;
            ExcelXmlDatei.EinExcelStarten = false;
            ExcelXmlDatei.EinDialogSpeichernUnter = false;
            ExcelXmlDatei.EinTabellenBlattName = "MIVOTRA-Hydranten";
            ExcelXmlDatei.EinSQL = Tabelle;
            ExcelXmlDatei.EinDateiName = XmlFile;
            if ( !ExcelXmlDatei.ErzeugeExcelXml() ) {
                return false;
            }
            GC.Collect();

            // in Excel öffnen
            Excel.Application ExcelApp = (Excel.Application)Activator.CreateInstance(
                Marshal.GetTypeFromCLSID( new Guid( "00024500-0000-0000-C000-000000000046" ) ) );
            ExcelApp.Visible = true;

            string ExcelFile = ExcelXmlDatei.AusExcelPfad;

            Excel.Workbook ExcelWork = ExcelApp.Workbooks.Open( ExcelFile,
                                    0, false, 5, "", "", false, Excel.XlPlatform.xlWindows, "", true, false, 0, true, false, false );

            //  Window.State : xlNormal, xlMaximized, xlMinimized
            ExcelApp.ActiveWindow.WindowState = Excel.XlWindowState.xlMaximized;

            Excel.Worksheet ExcelBlatt = ExcelApp.ActiveSheet as Excel.Worksheet;
            Excel.Range ExcelRange = ExcelBlatt.UsedRange;
            ExcelRange.Columns.AutoFit();

            // Spaltenüberschriften in Liste
            List<string> lSpalten = new List<string>();
            // Reads header texts from row 1, columns 1 to 99, and stops at the first empty cell.
            // An empty cell has a null Value2, so ToString throws and the catch ends the loop.
            for ( int i = 1; i < 100; i++ ) {
                try {
                    ExcelRange = ExcelBlatt.Range[SYVELIO.Excel.ZellenName( 1, i ), SYVELIO.Excel.ZellenName( 1, i )];
                    if ( ExcelRange == null ) {
                        break;
                    }
                    string Wert = ExcelRange.Value2.ToString();
                    if ( Wert == "" )
                        break;
                    lSpalten.Add( Wert );
                }
                catch ( Exception ) {
                    break;
                }
            }

            // Spalten - Validations
            int Index = -1;
            List<string> lValidationSpalten = new List<string>() {
                                    "Nummer","Nennweite","Datum","Funktionsprüfung","Beschilderung","Lagekorrektur","Bemerkungen" } ;
            foreach ( string wert in lValidationSpalten ) {
                Index = -1;
                // Finds the 0-based position of the header; it is incremented below because Excel
                // columns start at 1. For example, a header at list position 2 lands in column 3.
                for ( int i = 0; i < lSpalten.Count; i++ ) {
                    if ( lSpalten[i] == wert ) {
                        Index = i;
                        break;
                    }
                }
                if ( Index != -1 ) {
                    Index++;
                    // Covers only the data rows under the header, from row 2 to AnzahlZeilen + 1,
                    // which assumes one sheet row per selected grid row.
                    ExcelRange = ExcelBlatt.Range[SYVELIO.Excel.ZellenName( 2, Index ), SYVELIO.Excel.ZellenName( AnzahlZeilen + 1, Index )];
                    // Nummer and Nennweite are left unhighlighted; every other found column gets a
                    // solid fill and thin black borders.
                    if ( !Regex.IsMatch( wert, "^Nummer$|^Nennweite$", RegexOptions.IgnoreCase ) ) {
                        ExcelRange.Interior.Pattern = Excel.XlPattern.xlPatternSolid;
                        ExcelRange.Interior.PatternColorIndex = Excel.XlColorIndex.xlColorIndexAutomatic;
                        // In Excel's Color encoding of red + green*256 + blue*65536, this sets red
                        // and green to 255 and blue to 189, which equals 12451839.
                        ExcelRange.Interior.Color = 255 + 255 * 256 + 256 * 256 * 189;
                        // Excel : Rahmen fein + schwarz
                        ExcelRange.Borders[Excel.XlBordersIndex.xlEdgeLeft].LineStyle = Excel.XlLineStyle.xlContinuous;
                        ExcelRange.Borders[Excel.XlBordersIndex.xlEdgeLeft].ColorIndex = 0;
                        ExcelRange.Borders[Excel.XlBordersIndex.xlEdgeLeft].Weight = Excel.XlBorderWeight.xlHairline;
                        ExcelRange.Borders[Excel.XlBordersIndex.xlEdgeRight].LineStyle = Excel.XlLineStyle.xlContinuous;
                        ExcelRange.Borders[Excel.XlBordersIndex.xlEdgeRight].ColorIndex = 0;
                        ExcelRange.Borders[Excel.XlBordersIndex.xlEdgeRight].Weight = Excel.XlBorderWeight.xlHairline;
                        ExcelRange.Borders[Excel.XlBordersIndex.xlEdgeTop].LineStyle = Excel.XlLineStyle.xlContinuous;
                        ExcelRange.Borders[Excel.XlBordersIndex.xlEdgeTop].ColorIndex = 0;
                        ExcelRange.Borders[Excel.XlBordersIndex.xlEdgeTop].Weight = Excel.XlBorderWeight.xlHairline;
                        ExcelRange.Borders[Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Excel.XlLineStyle.xlContinuous;
                        ExcelRange.Borders[Excel.XlBordersIndex.xlEdgeBottom].ColorIndex = 0;
                        ExcelRange.Borders[Excel.XlBordersIndex.xlEdgeBottom].Weight = Excel.XlBorderWeight.xlHairline;
                        ExcelRange.Borders[Excel.XlBordersIndex.xlInsideHorizontal].LineStyle = Excel.XlLineStyle.xlContinuous;
                        ExcelRange.Borders[Excel.XlBordersIndex.xlInsideHorizontal].ColorIndex = 0;
                        ExcelRange.Borders[Excel.XlBordersIndex.xlInsideHorizontal].Weight = Excel.XlBorderWeight.xlHairline;
                        ExcelRange.Borders[Excel.XlBordersIndex.xlInsideVertical].LineStyle = Excel.XlLineStyle.xlContinuous;
                        ExcelRange.Borders[Excel.XlBordersIndex.xlInsideVertical].ColorIndex = 0;
                        ExcelRange.Borders[Excel.XlBordersIndex.xlInsideVertical].Weight = Excel.XlBorderWeight.xlHairline;
                    }
                    // Only four of the seven listed columns get a format or validation;
                    // Lagekorrektur and Bemerkungen are only highlighted.
                    switch ( wert ) {
                        case "Nummer":
                        case "Nennweite":
                            ExcelRange.NumberFormat = "0";
                            break;
                        case "Datum":
                            // The minimum date is today, given as m/d/yyyy; how Excel reads this
                            // string depends on the locale of the Excel instance.
                            string MaxDatum = string.Format( "{0}/{1}/{2}", DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Year );
                            ExcelRange.NumberFormat = "m/d/yyyy";
                            // Validation.Add fails on a range that already carries validation, so
                            // any existing rule is removed first.
                            ExcelRange.Validation.Delete();
                            ExcelRange.Validation.Add( Type: Excel.XlDVType.xlValidateDate, Operator: Excel.XlFormatConditionOperator.xlGreaterEqual,
                                Formula1: MaxDatum, AlertStyle: Excel.XlDVAlertStyle.xlValidAlertStop );
                            ExcelRange.Validation.IgnoreBlank = true;
                            ExcelRange.Validation.InCellDropdown = true;
                            ExcelRange.Validation.ShowInput = true;
                            ExcelRange.Validation.ShowError = true;
                            // Unlike the formula above, the message text uses the .NET short date
                            // format of the current culture.
                            ExcelRange.Validation.ErrorMessage = string.Format( "Geben Sie ein Datum größer gleich {0} ein!", DateTime.Now.ToShortDateString() );
                            ExcelRange.Validation.ErrorTitle = "unzulässige Eingabe";
                            break;
                        case "Funktionsprüfung":
                            ExcelRange.Validation.Delete();
                            // Accepted entries are limited to the three given texts; the import
                            // later copies whatever text stands in the cell.
                            ExcelRange.Validation.Add( Type: Excel.XlDVType.xlValidateList,
                                    Formula1: "in Ordnung;nicht in Ordnung;nicht prüfbar" );
                            ExcelRange.Validation.InCellDropdown = true;
                            break;
                        case "Beschilderung":
                            ExcelRange.Validation.Delete();
                            ExcelRange.Validation.Add( Type: Excel.XlDVType.xlValidateList,
                                    Formula1: "nicht vorhanden;vorhanden und korrekt;vorhanden und nicht korrekt" );
                            ExcelRange.Validation.InCellDropdown = true;
                            break;
                    }
                }
            }

            // Refits the columns after the number formats, which can change the cell widths.
            ExcelRange = ExcelBlatt.UsedRange;
            ExcelRange.Columns.AutoFit();

            // als .xlsx sichern, falls vorhanden löschen
            ExcelFile = Path.ChangeExtension( ExcelXmlDatei.AusExcelPfad, Ext );
            try {
                File.Delete( ExcelFile );
            }
            catch ( Exception ) {
            }
            // Saves the open workbook in the xlsx format, after which the file from the writer is
            // no longer needed and is deleted. Excel stays open for the user.
            ExcelWork.SaveAs( Filename: ExcelFile, FileFormat: Excel.XlFileFormat.xlOpenXMLWorkbook );

            // xml löschen
            try {
                File.Delete( ExcelXmlDatei.AusExcelPfad );
            }
            catch ( Exception ) {
            }

            return true;
        }

        /// <summary>
        /// Rolls back the main transaction, closes the OleDb reader if it is open, and then the
        /// Excel connection. It always returns false, so callers can end with return
        /// ImportAbbrechen( DB_XLS ).
        /// </summary>
        private bool ImportAbbrechen( DBFactory DB_XLS ) {
            m_FormHaupt.m_DB.TransaktionAbbrechen();
            if ( DB_XLS.Reader != null && !DB_XLS.Reader.IsClosed ) {
                DB_XLS.Reader.Close();
            }
            DB_XLS.Schliessen();
            return false;
        }

        /// <summary>
        /// Returns false if the dialog is cancelled, the file cannot be converted or opened, the
        /// sheet layout does not match, or incomplete rows are found. Otherwise it returns true,
        /// whether the user confirmed or rolled back the changes.
        /// </summary>
        public bool Liste_importieren() {
            string SQL = "";

            // Datei holen (xls oder xlsx)
            OpenFileDialog ofd1 = new OpenFileDialog();
            ofd1.AddExtension = true;
            ofd1.CheckFileExists = true;
            ofd1.DefaultExt = "xls";
            ofd1.Filter = "Excel-Dateien (*.xls,*.xlsx)|*.xls;*.xlsx";
            ofd1.Multiselect = false;
            ofd1.FileName = "MIVOTRA_Hydranten";
            ofd1.RestoreDirectory = true;
            string UmspeicherPfad = "";
            if ( ofd1.ShowDialog() == DialogResult.OK ) {
                UmspeicherPfad = ofd1.FileName;
            }
            else {
                return false;
            }

            string DB_ConnectString;
            // Only used for .xlsx input; for example, Liste.xlsx becomes Liste.xls in the same
            // folder, the file the OleDb connection then reads.
            string TempPfad = UmspeicherPfad.Replace( ".xlsx", ".xls" );
            // Extensions are compared case-sensitively, so ".XLSX" ends up in the final else
            // branch with its error message.
            if ( Path.GetExtension( UmspeicherPfad ) == ".xls" ) {
                // An .xls file is read in place by the provider named in m_JetProvider, with no
                // Excel instance involved.
                DB_ConnectString = string.Format( "{0};Extended Properties=Excel 8.0;Persist Security Info=False;" +
                                        "Data Source={1};User Id=admin",
                                        m_FormHaupt.m_JetProvider, UmspeicherPfad );
            }
            else if ( Path.GetExtension( UmspeicherPfad ) == ".xlsx" ) {
                // Records the ids of Excel processes running before ExcelDatei opens the file, so
                // the cleanup below can tell them apart.
                HashSet<int> VorhandeneExcel = new HashSet<int>( Process.GetProcessesByName( "Excel" ).Select( p => p.Id ) );
                SYVELIO.ExcelDatei ExcelDatei = new SYVELIO.ExcelDatei( new FileInfo( UmspeicherPfad ) );
                ExcelDatei.OeffneXlDateiFormelnDeaktiviertKommaAlsDezimaltrennzeichen();
                // datei zum einlesen temporär nach xls umspeichern
                try {
                    System.IO.File.Delete( TempPfad );
                }
                catch {
                }
                try {
                    // Turns off Excel prompts so SaveAs cannot wait for a user answer, and the
                    // file is resaved in the older format that the Excel 8.0 connection string
                    // reads.
                    ExcelDatei.Applikation.DisplayAlerts = false;
                    ExcelDatei.Applikation.Workbooks[1].SaveAs( TempPfad,
                               Microsoft.Office.Interop.Excel.XlFileFormat.xlExcel5,
                               System.Reflection.Missing.Value, System.Reflection.Missing.Value,
                               System.Reflection.Missing.Value, System.Reflection.Missing.Value,
                               Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange,
                              System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value,
                             System.Reflection.Missing.Value, System.Reflection.Missing.Value );
                }
                catch ( Exception Ex ) {
                    SYVELIO.MeldungsFenster.Zeigen( "Fehler - kann Importdatei (" + UmspeicherPfad + ") nicht umspeichern\r\n\r\n" + Ex.ToString() );
                    return false;
                }
                // Points the connection at the resaved temporary .xls and not at the chosen .xlsx.
                DB_ConnectString = string.Format( "{0};Extended Properties=Excel 8.0;Persist Security Info=False;" +
                                        "Data Source={1};User Id=admin",
                                        m_FormHaupt.m_JetProvider, TempPfad );
                ExcelDatei.SchliessenOhneSpeichern();
                // versehentlich im Zweifelsfall Excel´s löschen
                if ( ExcelDatei.Applikation != null ) {
                    // Kills Excel processes without a main window title that were started after
                    // the file was opened here; instances running before are left alone.
                    Process[] Prozesse = Process.GetProcessesByName( "Excel" );
                    for ( int i = Prozesse.Count() - 1; i >= 0; i-- ) {
                        if ( Prozesse[i].MainWindowTitle == "" && !VorhandeneExcel.Contains( Prozesse[i].Id ) ) {
                            Prozesse[i].Kill();
                        }
                    }
                }
            }
            else {
                string sMeld = string.Format( "kann Dateien mit Erweiterung '{0}' nicht importieren", Path.GetExtension( UmspeicherPfad ) );
                SYVELIO.MeldungsFenster.Zeigen( sMeld );
                return false;
            }

            DBFactory DB_XLS = new DBFactory();
            if ( !DB_XLS.Verbinden( "System.Data.OleDb", DB_ConnectString ) ) {
                string sMeld = string.Format( "kann '{0}' nicht öffnen", UmspeicherPfad );
                SYVELIO.MeldungsFenster.Zeigen( sMeld );
                return false;
            }

            // WHERE 1 = 2 returns no rows; the query only fails if the sheet "MIVOTRA-Hydranten$"
            // or one of the named columns is missing, which catches wrong or edited files early.
            SQL = string.Format(
                @"SELECT `Nummer`,`Datum`,`Funktionsprüfung`,`Beschilderung`,`Bemerkungen` 
FROM `MIVOTRA-Hydranten$` WHERE 1 = 2" );
            if ( !( DB_XLS.SQLAbfrage( SQL ) ) ) {
                SYVELIO.MeldungsFenster.Zeigen( DB_XLS.AusStatus );
                return false;
            }

            // Counts rows that have a Funktionsprüfung or Beschilderung entry but lack Nummer or
            // Datum. Any such row aborts the import before the database is touched; Lagekorrektur
            // is not part of this check.
            int MembCount = 0;
            SQL = string.Format(
                @"SELECT count(*) as Anzahl 
FROM `MIVOTRA-Hydranten$` WHERE 
( 
 ( `Funktionsprüfung` is not null AND trim(`Funktionsprüfung`) <> '' ) 
 OR 
 ( `Beschilderung` is not null AND trim(`Beschilderung`) <> '' ) 
)
AND 
( 
 (`Nummer` is null OR trim(`Nummer`) = '' ) 
 OR 
 (`Datum` is null OR trim(`Datum`) = '' ) 
)" );
            if ( !( DB_XLS.SQLAbfrage( SQL ) ) ) {
                SYVELIO.MeldungsFenster.Zeigen( DB_XLS.AusStatus );
                return false;
            }
            DB_XLS.Reader.Read();
            MembCount = Convert.ToInt32( DB_XLS.Reader[0] );
            DB_XLS.Reader.Close();
            if ( MembCount > 0 ) {
                string sMeld = string.Format(
                    "In der Excel-Liste gibt es {0} Zeilen ohne Nummer bzw. Datum\naber mit Einträgen in den Spalten: `Funktionsprüfung` oder `Beschilderung`",
                     MembCount );
                SYVELIO.MeldungsFenster.Zeigen( sMeld );
                return false;
            }

            int MembId = 1;
            // Starts from the highest existing id, which is incremented before each insert. With a
            // maximum of 57 the first new row gets 58; with an empty table coalesce gives 1, so
            // the first id is 2.
            SQL =
                @"SELECT coalesce( max(id), 1 ) as IdNext 
FROM T_WAS_HYDRANTEN_WARTUNGEN";
            if ( !m_FormHaupt.m_DB.SQLAbfrage( SQL ) ) {
                SYVELIO.MeldungsFenster.Zeigen( m_FormHaupt.m_DB.AusStatus );
                return false;
            }
            m_FormHaupt.m_DB.Reader.Read();
            MembId = Convert.ToInt32( m_FormHaupt.m_DB.Reader[0] );
            m_FormHaupt.m_DB.Reader.Close();

            int AnzUeberschrieben = 0;
            int AnzNeu = 0;
            // Every delete, insert and update below runs inside this one transaction, which stays
            // open until the user answers the confirmation.
            m_FormHaupt.m_DB.TransaktionBeginnen();

            // Every early return false inside this block rolls back the transaction and closes
            // DB_XLS.
            using ( new WarteMausZeiger( m_FormHaupt ) ) {
                // Reads only rows with at least one of Funktionsprüfung, Beschilderung or
                // Lagekorrektur filled; rows with only Bemerkungen are not imported.
                SQL = string.Format(
                    @"SELECT `Nummer`,`Datum`,`Funktionsprüfung`,`Beschilderung`,`Lagekorrektur`, `Bemerkungen` 
FROM `MIVOTRA-Hydranten$` WHERE 
( 
 trim(`Funktionsprüfung`) <> '' 
 OR 
 trim(`Beschilderung`) <> '' 
 OR 
 trim(`Lagekorrektur`) <> '' 
) " );
                if ( !( DB_XLS.SQLAbfrage( SQL ) ) ) {
                    SYVELIO.MeldungsFenster.Zeigen( DB_XLS.AusStatus );
                    return ImportAbbrechen( DB_XLS );
                }
                while ( DB_XLS.Reader.Read() ) {
                    string Nr = DB_XLS.Reader[ "Nummer"].ToString();
                    string Datum = DB_XLS.Reader[ "Datum"].ToString();
                    DateTime DatumWert;
                    // Parsing uses the current culture. A date that cannot be read shows a message
                    // and skips only that row, and the import goes on.
                    if ( DateTime.TryParse( Datum, out DatumWert ) ) {
                        Datum = DatumWert.ToShortDateString();
                    }
                    else {
                        SYVELIO.MeldungsFenster.Zeigen( string.Format( "Hydrant: {0} kann Datum: {1} nicht interpretieren", Nr, Datum ) );
                        continue;
                    }

                    Nr = Nr.Trim();
                    // Accepting digits only keeps the unquoted number in the next SQL statement a
                    // plain integer.
                    if ( !Regex.IsMatch( Nr, @"^\d+$" ) ) {
                        SYVELIO.MeldungsFenster.Zeigen( string.Format( "Hydrant: {0} ist keine gültige Nummer", Nr ) );
                        continue;
                    }

                    SQL = string.Format( "SELECT ID FROM T_WAS_HYDRANTEN WHERE Nummer = {0}", Nr );
                    if ( !m_FormHaupt.m_DB.SQLAbfrage( SQL ) ) {
                        SYVELIO.MeldungsFenster.Zeigen( m_FormHaupt.m_DB.AusStatus );
                        return ImportAbbrechen( DB_XLS );
                    }
                    // A number with no hydrant in T_WAS_HYDRANTEN adds nothing and is counted
                    // neither as new nor as overwritten.
                    if ( m_FormHaupt.m_DB.Reader.Read() ) {
                        string IdHyd = m_FormHaupt.m_DB.Reader[ 0].ToString();
                        m_FormHaupt.m_DB.Reader.Close();

                        // vorhandene Zeile für dieses Datum löschen
                        // for Oracle
                        SQL = string.Format( @"DELETE FROM T_WAS_HYDRANTEN_WARTUNGEN 
WHERE Datum = to_date( '{0}', 'DD.MM.YYYY') 
AND ID_HYDRANT = {1}", Datum, IdHyd );
                        if ( !m_FormHaupt.m_DB.SQLAktion( SQL ) ) {
                            SYVELIO.MeldungsFenster.Zeigen( m_FormHaupt.m_DB.AusStatus );
                            return ImportAbbrechen( DB_XLS );
                        }
                        // An existing record for the same hydrant and date counts as overwritten,
                        // even if several were deleted; otherwise the row counts as new.
                        if ( m_FormHaupt.m_DB.DatensaetzeBetroffen > 0 ) {
                            AnzUeberschrieben++;
                        }
                        else {
                            AnzNeu++;
                        }

                        // for Oracle
                        SQL = string.Format( @"INSERT INTO T_WAS_HYDRANTEN_WARTUNGEN 
( Id, ID_HYDRANT, DATUM ) 
VALUES( {0}, {1}, to_date( '{2}', 'DD.MM.YYYY' ) )", ++MembId, IdHyd, Datum );
                        // The id is incremented inside the format call, so the insert and the
                        // updates that follow both use the same new MembId.
                        if ( !m_FormHaupt.m_DB.SQLAktion( SQL ) ) {
                            SYVELIO.MeldungsFenster.Zeigen( m_FormHaupt.m_DB.AusStatus );
                            return ImportAbbrechen( DB_XLS );
                        }

                        // The two arrays are matched by position: an Excel column at index i is
                        // written to the database column at the same index in the second array.
                        string[] ValuesColumns = new string[] { "Funktionsprüfung", "Beschilderung", "Lagekorrektur", "Bemerkungen" };
                        string[] TabellenSpalte = new string[] { "FUNKPRUEF", "BESCHILDERUNG", "Lagekorrektur", "Bemerkungen" };
                        for ( int i = 0; i < ValuesColumns.Length; i++ ) {
                            string SpaltenName = ValuesColumns[i];
                            string SpaltenDB = TabellenSpalte[i];
                            string Wert = DB_XLS.Reader[SpaltenName].ToString().Trim();
                            // Empty cells are skipped, so those columns keep whatever the insert
                            // left, as only the id, hydrant and date are set there.
                            if ( Wert != "" ) {
                                SQL = string.Format( @"UPDATE T_WAS_HYDRANTEN_WARTUNGEN 
SET {0} = '{1}' 
WHERE Id = {2}", SpaltenDB, Wert.Replace( "'", "''" ), MembId );
                                if ( !m_FormHaupt.m_DB.SQLAktion( SQL ) ) {
                                    SYVELIO.MeldungsFenster.Zeigen( m_FormHaupt.m_DB.AusStatus );
                                    return ImportAbbrechen( DB_XLS );
                                }
                            }
                        }
                    }
                }
                DB_XLS.Reader.Close();
            }

            // Only non-zero counts are listed; if nothing was imported, the question shows just
            // the heading and the prompt.
            string text = "Sie beabsichtigen folgende Änderungen in der Datenbank: ";
            if ( AnzUeberschrieben != 0 ) {
                text = text + string.Format( "\n\n       {0} Wartungen zu überschreiben", AnzUeberschrieben );
            }
            if ( AnzNeu != 0 ) {
                text = text + string.Format( "\n\n       {0} Wartungen hinzuzufügen", AnzNeu );
            }
            text = text + "\n\nMöchten Sie dies wirklich tun?";
            if ( MessageBox.Show( text, "Hydranten importieren", MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question ) != DialogResult.Yes ) {
                // Choosing No rolls back every change made in the loop; Yes commits them all
                // together.
                m_FormHaupt.m_DB.TransaktionAbbrechen();
            }
            else {
                m_FormHaupt.m_DB.TransaktionBeenden();
            }

            // Closing the connection comes before deleting the temporary .xls. A failure here is
            // only shown and does not change the returned true.
            try {
                DB_XLS.Schliessen();
                // löschen
                if ( Path.GetExtension( UmspeicherPfad ) == ".xlsx" ) {
                    System.IO.File.Delete( TempPfad );
                }
            }
            catch ( Exception Ex ) {
                SYVELIO.MeldungsFenster.Zeigen( Ex.ToString () );
            }

            return true;
        }
    }
}
