/*
 * Wraps one Excel file through Excel's COM interop, with an OLE DB connection as a second way to
 * read the same file. The constructor starts an Excel instance. Callers then either create the
 * file with xlsNeueExcelDateiAnlegenAlteLoeschen or open it with
 * OeffneXlDateiFormelnDeaktiviertKommaAlsDezimaltrennzeichen, work on Arbeitsbuch and
 * AktuellesArbeitsblatt, and finish with SchliessenOhneSpeichern, which quits Excel. Outcomes are
 * reported through _status and through events added to _ereignisliste or Meldungsliste, which are
 * used here but not declared.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.IO;
using ExcelInterop = Microsoft.Office.Interop.Excel;

namespace SYVELIO
{
    public class ExcelDatei : Protokollierung
    {
        private FileInfo _exceldateiinfo;

        /// <summary>
        /// Started in the constructor; the create and open methods start a new instance when a
        /// GetType probe on it throws, as it does when the field is null.
        /// </summary>
        private ExcelInterop.Application _applikation;
        private ExcelInterop.Workbook _arbeitsbuch;
        private ExcelInterop.Worksheet _aktuellesarbeitsblatt;

        public FileInfo DateiInfo
        {
            get{return _exceldateiinfo;}
        }

        public ExcelDatei(FileInfo ExceldateiInfo)
        {
            //Konstruktor ohne Aktuellem Arbeitsblatt
            _exceldateiinfo = ExceldateiInfo;
            // _status is set before the attempt and stays true even if Excel cannot be started;
            // the failure only shows a message and leaves _applikation null for the later GetType
            // probes to catch.
            _status = true;
            try
            {
                _applikation = new ExcelInterop.Application();
            }
            catch (Exception ex)
            {
                MeldungsFenster.Zeigen("Excel-Application konnte nicht erstellt werden!\r\n" + ex);
            }


        }

        public ExcelInterop.Application Applikation
        {
            get { return _applikation; }
            set { _applikation = value; }
        }

        public ExcelInterop.Workbook Arbeitsbuch
        {
            get { return _arbeitsbuch; }
            set { _arbeitsbuch = value; }
        }

        public ExcelInterop.Worksheet AktuellesArbeitsblatt
        {
            get { return _aktuellesarbeitsblatt; }
            set { _aktuellesarbeitsblatt = value; }
        }

        /// <summary>
        /// Needs AktuellesArbeitsblatt to be set. Each key is looked up as "^" + key in every cell
        /// and replaced by its value, so key "Name" turns "^Name" into the value. Replacements run
        /// in dictionary order, so a value that contains "^" plus a key handled later is replaced
        /// again.
        /// </summary>
        public void ErsetzePlatzhalterArbeitsblatt(Dictionary<string, string> dictionary)
        {
            _aktuellesarbeitsblatt.Select();

            foreach (KeyValuePair<string, string> searcher in dictionary)
            {
                _aktuellesarbeitsblatt.Cells.Replace("^" + searcher.Key, searcher.Value);
            }
        }

        public List<string> ArbeitsblätterNamen
        {
            get
            {
                List<string> Namen = new List<string>();
                foreach (ExcelInterop.Worksheet x in Arbeitsbuch.Worksheets) { Namen.Add(x.Name); }
                return Namen;
            }
        }

        /// <summary>
        /// Opens a Jet 4.0 OLE DB connection; HDRprop becomes the HDR value, where YES treats the
        /// first row as column names and NO treats it as data, and IMEX=1 reads mixed-type columns
        /// as text. The caller owns the returned open connection; on failure a message is shown,
        /// _status becomes false and null is returned.
        /// </summary>
        public OleDbConnection VerbExcelDS(string HDRprop)
        {
            _status = true;

            OleDbConnection conOleExcelDB = new OleDbConnection();
            conOleExcelDB.ConnectionString = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + _exceldateiinfo.FullName +
            ";Extended Properties= \"Excel 8.0;HDR=" + HDRprop + ";IMEX=1\";";

            try
            {
                conOleExcelDB.Open(); return conOleExcelDB;
            }
            catch (Exception err)
            {
                MeldungsFenster.Zeigen("\nFehler beim Verbinden mit der Excel-Datei \n" + _exceldateiinfo.Name + " !!\n" + err);
                _status = false; return null;
            }// fängt den Fehler ab, wenn die DB nicht geöffnet werden kann, gibt meldung aus
        }

        public void xlsNeueExcelDateiAnlegenAlteLoeschen()
        {
            _status = true;
            try
            {
                // Probe for a usable instance: if the constructor could not create Excel,
                // _applikation is null, GetType throws and the catch starts a new instance.
                Type typValueType = _applikation.GetType();
            }
            catch(Exception)
            {
                _applikation = new ExcelInterop.Application();

            }
            try
            {
                // An existing file is deleted first; if it is locked, for instance because it is
                // still open in Excel, Delete throws and the catch reports it.
                if (DateiInfo.Exists) { DateiInfo.Delete(); }
                Arbeitsbuch = _applikation.Workbooks.Add(1);

                _applikation.DisplayAlerts = false; //Suppresses alert messages
                // Saved in the XML Spreadsheet format under the target path with DisplayAlerts
                // already off, so no dialog blocks the call.
                Arbeitsbuch.SaveAs(DateiInfo.FullName,
                    ExcelInterop.XlFileFormat.xlXMLSpreadsheet,
                    Type.Missing, Type.Missing, false, false,
                    ExcelInterop.XlSaveAsAccessMode.xlNoChange,
                    Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing);
            }
            catch (Exception ex)
            {
                MeldungsFenster.Zeigen("Excel-Datei konnte nicht neu angelegt werden\nDatei ist evtl. noch geöffnet.\n\nBitte Datei schliessen und \nSonderfunktion nochmals neu starten!\n\n" + ex);
                // On failure Excel is quit and _status is false, so callers check _status before
                // using Arbeitsbuch.
                _applikation.Quit();
                _status = false;
            }
        }

        /// <summary>
        /// Opens the existing file and returns the final _status. First it ensures an Excel
        /// instance, allowing one recreation. Then it opens the workbook normally and, if that
        /// throws, tries once more with xlRepairFile. Finally it switches the instance to manual
        /// calculation with "." as thousands separator and "," as decimal separator.
        /// </summary>
        public bool OeffneXlDateiFormelnDeaktiviertKommaAlsDezimaltrennzeichen()
        {
            try
            {
                _status = true;
                _ereignisliste.Add(new Ereignis(false, "SYVELIO.ExcelDatei: _status = true; ausgeführt\n\n", false, true, 1));

            }
            catch(Exception err)
            {
                _ereignisliste.Add(new Ereignis(true, "SYVELIO.ExcelDatei: _status = true; gescheitert\n\n" + err, false, true, 1));
            }
            

            try
            {
                Type typValueType = _applikation.GetType();
                _ereignisliste.Add(new Ereignis(false, "SYVELIO.ExcelDatei: _applikation.GetType() ausgeführt\n\n", false, true, 1));
            }
            catch(Exception err)
            {
                _ereignisliste.Add(new Ereignis(true, "SYVELIO.ExcelDatei: _applikation.GetType() gescheitert\n\n" + err, false, true, 1));
                // Second and last attempt: a new instance is started and probed; if this fails
                // too, a message is shown and false is returned.
                try
                {
                    _applikation = new ExcelInterop.Application();
                    _ereignisliste.Add(new Ereignis(false, "SYVELIO.ExcelDatei: _applikation = new Xcl.Application() ausgeführt\n\n", false, true, 1));

                    Type typValueType = _applikation.GetType();

                    _ereignisliste.Add(new Ereignis(false, "SYVELIO.ExcelDatei: _applikation.GetType() ausgeführt\n\n", false, true, 1));

                }
                catch(Exception ex)
                {
                    MeldungsFenster.Zeigen("Excel-Datei: es konnte keine neue Applikation angelegt werden\n\n"+ex);
                    _ereignisliste.Add(new Ereignis(true, "Excel-Datei: es konnte keine neue Applikation angelegt werden\n\n" + ex, false, true, 1));

                    _status = false;
                    return _status;
                }
            }

            try
            {
                try { _ereignisliste.Add(new Ereignis(false, "SYVELIO.ExcelDatei: _applikation.DisplayAlerts = false; gestartet", false, true, 1)); _applikation.DisplayAlerts = false; _ereignisliste.Add(new Ereignis(false, "SYVELIO.ExcelDatei: _applikation.DisplayAlerts = false; ausgeführt", false, true, 1)); } catch (Exception err) { _ereignisliste.Add(new Ereignis(true, "SYVELIO.ExcelDatei: _applikation.DisplayAlerts = false; gescheitert!" + err, false, true, 1)); }

                try
                {
                    _ereignisliste.Add(new Ereignis(false, "SYVELIO.ExcelDatei: Arbeitsbuch = _applikation.Workbooks.Open(...); gestartet", false, true, 1));
                    // Workbooks.Open with positional arguments: no link update, writable, empty
                    // passwords, the read-only recommendation ignored, editable, no notification,
                    // added to the recent list, and no repair on this first attempt.
                    _arbeitsbuch = (ExcelInterop.Workbook)_applikation.Workbooks.Open(DateiInfo.FullName, 0, false, 5, "", "", true, ExcelInterop.XlPlatform.xlWindows, "", true, false, 0, true, false, false);
                    _ereignisliste.Add(new Ereignis(false, "SYVELIO.ExcelDatei: Arbeitsbuch = _applikation.Workbooks.Open(...); ausgeführt", false, true, 1));
                }
                catch (Exception err)
                {
                    _ereignisliste.Add(new Ereignis(true, "Arbeitsblätter der Excel-Datei " + DateiInfo.FullName + "\r\n konnten nicht geladen werden (1. Versuch)\r\n \n\n" + err, false, true, 1));
                    try
                    {
                        _arbeitsbuch = (ExcelInterop.Workbook)_applikation.Workbooks.Open(DateiInfo.FullName, 0, false, 5, "", "", true, ExcelInterop.XlPlatform.xlWindows, "", true, false, 0, true, false, ExcelInterop.XlCorruptLoad.xlRepairFile);
                    }
                    catch (Exception)
                    {
                        // The shown and logged text carries the exception from the first attempt;
                        // the exception from the repair attempt is not kept.
                        MeldungsFenster.Zeigen("Arbeitsblätter der Excel-Datei " + DateiInfo.FullName + "\r\n konnten nicht geladen werden\r\n \n\n" + err);
                        _ereignisliste.Add(new Ereignis(true, "Arbeitsblätter der Excel-Datei " + DateiInfo.FullName + "\r\n konnten nicht geladen werden\r\n \n\n" + err, false, true, 1));
                        _status = false;
                        return _status;
                    }
                }
                try
                {
                    // Manual calculation stops Excel from recalculating formulas when cells
                    // change; like the separators below, it applies to the whole Excel instance,
                    // not only to this workbook.
                    _arbeitsbuch.Application.Calculation = ExcelInterop.XlCalculation.xlCalculationManual;

                    // System separators are turned off so the two settings below take effect
                    // whatever the Windows regional settings are; under a grouping format, 1234.5
                    // is then displayed as 1.234,5.
                    _arbeitsbuch.Application.UseSystemSeparators = false;
                    _arbeitsbuch.Application.ThousandsSeparator = ".";
                    _arbeitsbuch.Application.DecimalSeparator = ",";
                }
                catch (Exception eex)
                {
                    // A failure here is reported but does not change _status, so the method still
                    // returns true.
                    MeldungsFenster.Zeigen("Einstellungen der Arbeitsblätter der Excel-Datei " + DateiInfo.FullName + "\r\n konnten nicht geändert werden\r\n \n\n" + eex);
                    _ereignisliste.Add(new Ereignis(true, "Einstellungen der Arbeitsblätter der Excel-Datei " + DateiInfo.FullName + "\r\n konnten nicht geändert werden\r\n \n\n" + eex, true, true, 1));
                }

                return _status;
            }
            catch (Exception exc)
            {
                _ereignisliste.Add(new Ereignis(true, "Excel-Anwendung konnte nicht gestartet werden.\nProgramm wird beendet.", true, true, 1));
                _ereignisliste.Add(new Ereignis(true, exc.Message, false, true, 1));
                _status = false; return _status;
            }

        }

        /// <summary>
        /// Exports the whole open workbook as a PDF in standard quality, without document
        /// properties and ignoring print areas. The missing From and To arguments export every
        /// page, and PdfAnzeigen opens the PDF afterwards. Errors are added to Meldungsliste
        /// together with both paths, and false is returned.
        /// </summary>
        public bool ExportiereAlsPdf(FileInfo pdfdatei, bool PdfAnzeigen)
        {
            try
            {
                _arbeitsbuch.ExportAsFixedFormat(ExcelInterop.XlFixedFormatType.xlTypePDF, pdfdatei.FullName, ExcelInterop.XlFixedFormatQuality.xlQualityStandard, false, true, Type.Missing, Type.Missing, PdfAnzeigen, Type.Missing);
                return true;
            }
            catch (Exception err)
            {
                Meldungsliste.Add(new Ereignis(true, "Dokument konnte nicht im pdf-Format gespeichert werden.\n Bitte von Hand nachholen\n\n--------- Zusatzinfo ---------------\n\nHerkunftsdatei: \n" + _exceldateiinfo.FullName + "\n\nZieldatei: \n" + pdfdatei.FullName + "\n\nFehlermeldung: \n" + err, false, true, 1));
                return false;
            }
        }

        /// <summary>
        /// Discards changes, quits Excel and then waits for the runtime to release the COM wrappers
        /// so that the Excel process can end. Needs an open workbook; otherwise Close throws before
        /// Quit runs.
        /// </summary>
        public void SchliessenOhneSpeichern()
        {
            _arbeitsbuch.Close(false);
            _applikation.Quit();

            int i = 0;

            do
            {
                GC.WaitForFullGCComplete();
                GC.WaitForPendingFinalizers();
                Console.WriteLine("Excel wird beendet....");

                i++;

                // Stops once no COM objects are waiting for cleanup, or after the eleventh pass
                // when i reaches 11, so the loop is bounded.
                if (!System.Runtime.InteropServices.Marshal.AreComObjectsAvailableForCleanup()
                    || i > 10)
                {
                    break;
                }
            } while (true);

            // Dropping the references before GC.Collect makes the wrappers unreachable for that
            // final collection.
            _arbeitsbuch = null;
            _applikation = null;
            GC.Collect();
        }

    }
}
