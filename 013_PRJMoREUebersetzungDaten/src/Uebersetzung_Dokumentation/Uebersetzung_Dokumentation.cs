/*
 * Supports a translation run on database records. It fills language placeholders in SQL scripts,
 * doubles apostrophes for SQL literals, and creates an empty text log in the temp directory. It
 * also builds an Excel list of records: xlsLegeExcelVorlageAn opens a visible Excel instance,
 * saves a new workbook in the working directory, writes a header row on "Tabelle1" and returns an
 * Excelkram. The caller must store that Excelkram in xlk before calling SchreibeListeNachExcel,
 * which reads the application and sheet from it. Every failure shows a message window and ends the
 * process with exit code 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Npgsql;
using NpgsqlTypes;
using System.Data;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.IO;
using SYVELIO;

using Excel = Microsoft.Office.Interop.Excel;
using PRJ_MoRE_UebersetzungDaten;

namespace Uebersetzung_Dokumentation
{
    class txtVorgaenge
    {
        public static string txtFuelleSprachLueckentext(string SQLScript, Uebersetzungseinstellungen uepar)
        {
                 
            try
            {
                // The patterns hold no regex metacharacters, so they match literally. With
                // sprache_von "de", "_spr1" becomes "de" and "sprache1" becomes "sprachede".
                SQLScript = Regex.Replace(SQLScript, "_spr1", uepar.sprache_von);
                SQLScript = Regex.Replace(SQLScript, "_spr2", uepar.sprache_nach);
                SQLScript = Regex.Replace(SQLScript, "sprache1", "sprache" + uepar.sprache_von);
                SQLScript = Regex.Replace(SQLScript, "sprache2", "sprache" + uepar.sprache_nach);
                return SQLScript;
            }
            catch (Exception ex)
            {
                // Environment.Exit ends the process, so the following return is never reached. It
                // is there only because every path must return a value.
                MeldungsFenster.Zeigen("Programm-Abbruch! \nFehler beim Ersetzen der Sprachen in SQL-Script \n\n" + SQLScript + "\n\n" + ex);
                Environment.Exit(1);
                return SQLScript;
            }
        }// public static string txtFuelleSprachLueckentext(string SQLScript)

        public static string txtErsetzeEinzelnesHochkommaMitDoppeltem(string Begriff)
        {
            try
            {
                // Each apostrophe is doubled so the term can sit inside an SQL string literal, for
                // example "Kind's" becomes "Kind''s".
                Begriff = Regex.Replace(Begriff, "'", "''");
                return Begriff;
            }
            catch (Exception ex)
            {
                MeldungsFenster.Zeigen("Programm-Abbruch! \nFehler beim Ersetzen eines einzelnen Hochkommas in \n\n" + Begriff + "\n\n" + ex);
                Environment.Exit(1);
                return Begriff;
            }
        }// public static string txtErsetzeEinzelnesHochkommaMitDoppeltem(string Begriff)
  
        /// <summary>
        /// txt-Datei im System-Temp-Verzeichnis anlegen
        /// </summary>
        public string  txtLegeTxtDokumentAn(string sprache_von, string sprache_nach)
        {
            //Datum in dieser Form  _2016_01_19 Jahr_Monat_Tag
            DateTime date = System.DateTime.Now;
            string heutstr = "_" + date.Year + "_" + date.Month.ToString().PadLeft(2, ('0')) + "_" + date.Day.ToString().PadLeft(2, ('0'));

            string path = System.IO.Directory.GetCurrentDirectory();

            try
            {
                // With languages "de" and "en" the name ends in
                // "_Uebersetzte_Datensaetze_vonde_nachen.txt". A second run on the same day with
                // the same languages reuses this name, and FileMode.Create empties the existing
                // file.
                string file = System.IO.Path.GetTempPath() + heutstr + "_Uebersetzte_Datensaetze_von" + sprache_von + "_nach" + sprache_nach + ".txt";
                MeldungsFenster.Zeigen("Script: \nProtokoll mit den ausgeführten SQLs wird gespeichtert unter\n\n" + file);
                // Datei neu anlegen bzw. eine vorhandene leeren
                using (File.Open(file, FileMode.Create))
                {
                }
                // The caller gets the full path, presumably so later steps can append the executed
                // SQL to this file.
                return file;
            }
            catch (Exception ex)
            {
                MeldungsFenster.Zeigen("Txt-Datei konnte nicht neu angelegt werden\nIst die Datei evtl. noch geöffnet?\n\nProgramm wird verlassen, Übersetzung wird NICHT ausgeführt!!\n\n" + ex);
                Environment.Exit(1);
                return "";
            }
        } //public string txtLegeTxtDokumentAn()

    } // in class txtVorgaenge

    /// <summary>
    /// Writes record lists to Excel. Its methods share the xlk and zeilennummer fields.
    /// </summary>
    class xlsVorgaenge
    {
        /// <summary>
        /// After SchreibeListeNachExcel this holds the address one row below the last written row,
        /// in column G. It is unchanged when the list is empty.
        /// </summary>
        public string Zelle;

        #region Excelkram
        /// <summary>
        /// Bundles the Excel application, the target worksheet and the file path so that one value
        /// can be handed back from xlsLegeExcelVorlageAn.
        /// </summary>
        public struct Excelkram
        {
            public Microsoft.Office.Interop.Excel.Application xla;
            public Excel.Worksheet xlws { get; set; }
            public string Exceldateiname { get; set; }
        }
        #endregion

        #region Excel-Befüllung

        /// <summary>
        /// This starts as a default struct with xla null. SchreibeListeNachExcel fails unless the
        /// caller first assigns the result of xlsLegeExcelVorlageAn here.
        /// </summary>
        public Excelkram xlk = new Excelkram();
        /// <summary>
        /// This is an instance field that is raised to 1 on the first template call. A second call
        /// on the same instance therefore writes the header one row lower, at row 11 instead of row
        /// 10.
        /// </summary>
        private Int32 zeilennummer = 0;
	    #endregion

        /// <summary>
        /// Excel-Datei im aktuellen Arbeitsverzeichnis anlegen
        /// </summary>
        public Excelkram xlsLegeExcelVorlageAn(Uebersetzungseinstellungen uepar, string FehlerOderWarnung)
        {
            Excel.Application xla = new Excel.Application();
            xla.Visible = true;

            string Exceldateiname = "";
            try
            {
                //Datum in dieser Form  _2016_01_19 Jahr_Monat_Tag
                DateTime date = System.DateTime.Now;
                string heutstr = "_" + date.Year + "_" + date.Month.ToString().PadLeft(2, ('0')) + "_" + date.Day.ToString().PadLeft(2, ('0'));

                string path = System.IO.Directory.GetCurrentDirectory();
                // With FehlerOderWarnung "Fehler" and languages de/en, the file name is
                // "<date>Fehlerliste_zu_Uebersetzung_vonde_nachen.xlsx" in the working directory.
                Exceldateiname = path + "\\" + heutstr + FehlerOderWarnung + "liste_zu_Uebersetzung_von" + uepar.sprache_von + "_nach" + uepar.sprache_nach + ".xlsx";

                #region alte Excel löschen
                // Any workbook left from an earlier run on the same day is removed before the new
                // one is saved under that name.
                if (System.IO.File.Exists(Exceldateiname))
                {
                    Console.WriteLine(Exceldateiname);
                    System.IO.File.Delete(Exceldateiname);
                }
                #endregion

                var xlwb = xla.Workbooks.Add(1);

                // The Count argument is 2, so two worksheets are added to the new workbook.
                xlwb.Worksheets.Add(Type.Missing, Type.Missing, 2, Excel.XlSheetType.xlWorksheet);

                xla.Calculation =  Excel.XlCalculation.xlCalculationManual;
                xla.DisplayAlerts = false; //sonst beschwert er sich wenn dei Datei schon existiert

                xlwb.SaveAs(Filename: Exceldateiname, FileFormat: Excel.XlFileFormat.xlXMLSpreadsheet, ReadOnlyRecommended: false, CreateBackup: false, AccessMode: Excel.XlSaveAsAccessMode.xlNoChange);
            }
            catch (Exception ex)
            {
                MeldungsFenster.Zeigen("Excel-Datei konnte nicht neu angelegt werden\nIst die Datei evtl. noch geöffnet?\n\n" + ex);
                // Excel is closed before exiting so that no visible Excel instance is left
                // running.
                xla.Quit();
                Environment.Exit(1);            
            }

            string xlsname_tabelle1 = "Tabelle1";
            // The sheet is looked up by name through the application, so it resolves against the
            // active workbook.
            Excel.Worksheet xlsws = ((Excel.Worksheet)xla.Worksheets[xlsname_tabelle1]);
            xlsws.Select(true);

            xlsZellnavi xlsnav = new xlsZellnavi();
            xlsnav.Zelle = "B10";
            // On the first call zeilennummer is 0, so the header stays at B10.
            xlsnav.gehexZeilenweiter(zeilennummer);

            // Six headers go across B10 to G10: Info, Tabelle, Spaltenname, Arbeitsspalte and one
            // backup column per language. Each header has its own column width.
            SchreibeSpaltenÜberschrift(xlsws, xlsnav, "Info", true, 55, "");
            xlsnav.gehexSpaltenweiter(1);
            SchreibeSpaltenÜberschrift(xlsws, xlsnav, "Tabelle", true, 28, "");
            xlsnav.gehexSpaltenweiter(1);
            SchreibeSpaltenÜberschrift(xlsws, xlsnav, "Spaltenname", true, 28, "");

            xlsnav.gehexSpaltenweiter(1);
            SchreibeSpaltenÜberschrift(xlsws, xlsnav, "Arbeitsspalte", true, 30, "");
            xlsnav.gehexSpaltenweiter(1);
            SchreibeSpaltenÜberschrift(xlsws, xlsnav, "Sicherungsspalte " + uepar.sprache_von, true, 50, "Left");
            xlsnav.gehexSpaltenweiter(1);
            SchreibeSpaltenÜberschrift(xlsws, xlsnav, "Sicherungsspalte " + uepar.sprache_nach, true, 50, "Left");

            xlsnav.geheZuSpaltex("B");
            xlsnav.gehexZeilenweiter(2);
            // This increment persists in the instance and shifts the header row of any later call.
            zeilennummer = zeilennummer + 1;
            xlsnav.gehexZeilenweiter(zeilennummer); //nicht in die Überschrift reinschreiben!

            return new Excelkram() { xla = xla, xlws = xlsws, Exceldateiname=Exceldateiname };
        }

        /// <summary>
        /// Writes one bold or plain header cell and sets its column width. Only "Left" and "Right"
        /// change the alignment; any other value, such as "", leaves Excel's default.
        /// </summary>
        private void SchreibeSpaltenÜberschrift(Excel.Worksheet xlwsh, xlsZellnavi xlsnav, string Inhalt, bool Fett, int Spaltenbreite, string AusrichtungLeftRightEgal)
        {
            Excel.Range xlr1 = xlwsh.Cells[xlsnav.Zelle];
            xlr1.FormulaR1C1Local = Inhalt;
            xlr1.Font.Bold = Fett;
            xlr1.ColumnWidth = Spaltenbreite;
            switch (AusrichtungLeftRightEgal)
            {
                case "Left":
                    xlr1.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
                    break;
                case "Right":
                    xlr1.HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
                    break;
            }
        }


        /// <summary>
        /// Datensätze zeilenweise in die Excel-Tabelle schreiben
        /// </summary>
        public void SchreibeListeNachExcel(Uebersetzungseinstellungen uepar, List<Datensatz> dsliste, int markierespalte, string Exceldateiname)
        {
            xlsZellnavi xlsnav = new xlsZellnavi();

            int Spalte = 0;
            Excel.Application xlsapp = xlk.xla;
            Excel.Worksheet xlsws = (Excel.Worksheet)xlsapp.Worksheets["Tabelle1"];
            // Each row is reset to column A and every written value first steps one column right.
            // The six values therefore land in B to G, under the headers, starting at row 11.
            xlsnav.Zelle = "A11";

            foreach (Datensatz ds in dsliste)
            {
                xlsnav.geheZuSpaltex("A");
                Spalte = 0;

                // Spalte counts 1 to 6 in this order, so markierespalte 4 colours the ars cell in
                // column E. A value outside 1 to 6 colours nothing.
                Spalte = SchreibeSpaltenInhalt(xlk.xlws, xlsnav, ds.Fehler_Warn_Fall, Spalte, markierespalte);
                Spalte = SchreibeSpaltenInhalt(xlk.xlws, xlsnav, ds.tabelle, Spalte, markierespalte);
                Spalte = SchreibeSpaltenInhalt(xlk.xlws, xlsnav, ds.spalte, Spalte, markierespalte);
                Spalte = SchreibeSpaltenInhalt(xlk.xlws, xlsnav, ds.ars, Spalte, markierespalte);
                Spalte = SchreibeSpaltenInhalt(xlk.xlws, xlsnav, ds.ss1, Spalte, markierespalte);
                Spalte = SchreibeSpaltenInhalt(xlk.xlws, xlsnav, ds.ss2, Spalte, markierespalte);

                // The navigator stands in column G here, so the next row starts from G and is
                // reset to A at the top of the loop.
                xlsnav.gehexZeilenweiter(1);

                this.Zelle = xlsnav.Zelle;
            }

        }//public void SchreibeListeNachExcel(List<Datensatz> dsliste)

        /// <summary>
        /// Advances the column counter and the cell position by one, writes the value, and returns
        /// the new counter for the next call.
        /// </summary>
        private int SchreibeSpaltenInhalt(Excel.Worksheet xlwsh, xlsZellnavi xlsnav, string Inhalt, int Spalte, int ZuMarkierendeSpalte)
       {
            Spalte = Spalte + 1;

            xlsnav.gehexSpaltenweiter(1);
            Excel.Range xlr1 = xlwsh.Cells[xlsnav.Zelle];
            xlr1.FormulaR1C1Local = Inhalt;

            if (Spalte == ZuMarkierendeSpalte)
            {
                xlr1.Interior.Color = 0xC0FF; //(C0FF) orangeGelb
            }

            return Spalte;
        }//private int SchreibeSpaltenInhalt(
    }//class xlsvorgaenge
}//namespace Uebersetzung_Dokumentation
