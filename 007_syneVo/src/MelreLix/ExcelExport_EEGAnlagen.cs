/*
 * Reads EEG plant master data from an Oracle database and writes it as one block into a copy of an
 * Excel template. The constructor loads configuration rows from a local Access file. These rows
 * name the template, the log file, the plant table and SQL text used later. LeseAnlagedaten must
 * run before ExportiereAnlagedaten, because it fills Anlagen and the two export-parameter query
 * results that the export reads. The export builds a two-dimensional array from Anlagen, assigns
 * it to the sheet in one step and saves the workbook into the temp folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using SYVELIO;
using static SYVELIO.Datenbankfunktionen;
using System.Linq;

namespace MelreLix
{
    public partial class ExcelExport_EEGAnlagen
    {
        #region Deklarationen

        mdb MDB;
        Orcl ORCL;

        /// <summary>
        /// Recomputed on each access from the temp folder plus the template's file name. The
        /// open-workbook check in LeseAnlagedaten therefore looks for the same name the export is
        /// later saved under.
        /// </summary>
        FileInfo Ausgabedatei
        {
            get
            {
                return new FileInfo(Path.GetTempPath() + Vorlage.Datei.Name);
            }
        }

        Protokollierung prot = new Protokollierung();
        Vorlagenverwaltung Vorlage = new Vorlagenverwaltung();
        xlsZellnavi _schreibzelle = new xlsZellnavi();

        /// <summary>
        /// Plant records keyed by the ID_GUID column of the Oracle result; each inner dictionary
        /// maps column names to values, plus six derived coordinate keys.
        /// </summary>
        Dictionary<string, Dictionary<string, string>> Anlagen = new Dictionary<string, Dictionary<string, string>>();

        private Range _xlra;
        private SYVELIO.ExcelDatei vorlagenkopie_temp;

        #endregion

        public ExcelExport_EEGAnlagen()
        {
            // The Access file must lie in the current working directory; its results are read
            // later as AbfragenDict[query name][key column value][column name].
            MDB = new mdb(new FileInfo(Directory.GetCurrentDirectory() + "\\cvUDV.mdb"));
            ORCL = new Orcl(MDB.HoleVerbindungsstring("MIVOTRA_SACHINFO"));

            // Must run first: the next two queries and the template and log paths read values from
            // its rows, keyed by parameter name.
            MDB.Abfrage("AllgParameter", "SELECT * FROM T_Allgemeine_Parameter WHERE Name LIKE 'EEG_Stammdatenexport%'", "Name");
            MDB.Abfrage("Anlagentabelle", "SELECT * FROM T_Sachdaten_Tabellen WHERE Id = '" + (MDB.AbfragenDict["AllgParameter"]["EEG_Stammdatenexport > Anlagentabelle"]["Wert"]) + "'", "Id");
            MDB.Abfrage("FelderAnlagentabelle", "SELECT * FROM T_Sachdaten_Felder WHERE TabellenId = '" + (MDB.AbfragenDict["AllgParameter"]["EEG_Stammdatenexport > Anlagentabelle"]["Wert"]) + "'", "Id");

            Vorlage.Datei = new FileInfo(Directory.GetCurrentDirectory() + "\\Vorlagen\\" + MDB.AbfragenDict["AllgParameter"]["EEG_Stammdatenexport > Vorlage"]["Wert"]);
            prot.Protokolldatei = new FileInfo(Directory.GetCurrentDirectory() + "\\Protokolle\\" + MDB.AbfragenDict["AllgParameter"]["EEG_Stammdatenexport > Protokoll"]["Wert"]);
            prot.Meldungsliste.Add(new Protokollierung.Ereignis(false, "Excel-Export der Stammdaten wird gestartet", false, true, 1));
        }

        /// <summary><para>Erstellt aus allen Feldern der Anlagentabelle der UDV eine collection der jeweiligen Felder.</para>
        /// <para>Werte sind den Sachdaten-Datensätzen der Anlage entnommen. Hinweis auf Excel-Datei, die vor dem Export ggf. schon geöffnet ist.</para></summary>
        public bool LeseAnlagedaten()
        {
            // The wait cursor is reset on the early return below and at the end of
            // ExportiereAnlagedaten, not on the success path here.
            Cursor.Current = Cursors.WaitCursor;
            Process[] processes = Process.GetProcesses();

            // A running Excel whose window title contains the export file name stops the read
            // before any database work is done.
            for(int i = 0; i < processes.Length; i++)
                if(processes[i].ProcessName.Equals("EXCEL") == true
                        && processes[i].MainWindowTitle.Trim().Contains(this.Ausgabedatei.Name) == true)
                {
                    Console.WriteLine(processes[i].ProcessName);
                    Console.WriteLine(processes[i].MainWindowTitle.Trim());
                    MeldungsFenster.Zeigen("Achtung, eine Datei mit dem Namen der Exportdatei (" + this.Ausgabedatei.Name + ") ist bereits ge\u00f6ffnet!" +
                                            "\r\nBitte schliessen Sie diese Datei und starten Sie den Export erneut.");
                    Cursor.Current = Cursors.Default;
                    return false;
                }

            string Abfrage = MDB.AbfragenDict["Anlagentabelle"]["Strom > EEG > Anlagen"]["SQL"];
            Regex r = new Regex(@"(?<Klausel>/\*\s+OrderByKlausel\s+\*/)(.|\n)+(\k<Klausel>)", RegexOptions.Multiline);
            Abfrage = string.Format("SELECT * FROM ( {0} )", r.Replace(Abfrage, MDB.AbfragenDict["AllgParameter"]["EEG_Stammdatenexport > AnlagentabellenersatzOrderBy"]["Wert"]));
            
            ORCL.Abfrage("Anlagendaten", Abfrage, "ID_GUID");

            this.prot.Schreibe();

            ORCL.Abfrage("Export-Parameter Startzelle", MDB.AbfragenDict["AllgParameter"]["EEG_Stammdatenexport > SQL Exportparameter StartZelle"]["Wert"], "ZELLE");
            ORCL.Abfrage("Export-Parameter Spalten", MDB.AbfragenDict["AllgParameter"]["EEG_Stammdatenexport > SQL Exportparameter Spalten"]["Wert"], "SPALTE");

            // Splits text such as 12° 34' 56.78'' into degrees, minutes and seconds via groups 1
            // to 3. If the whole string does not match, Regex.Replace returns it unchanged, so all
            // three parts get the full original text.
            string breiteLaenge = "^(\\d+)° (\\d+)' (\\d+\\.\\d+)''$";

            string laenge_grad = "";
            string laenge_minuten = "";
            string laenge_sekunden = "";
            string breite_grad = "";
            string breite_minuten = "";
            string breite_sekunden = "";
            Dictionary<string, string> anlage = new Dictionary<string, string>();

            foreach (var a in ORCL.AbfragenDict["Anlagendaten"])
            {
                anlage = new Dictionary<string, string>();
                foreach (var felder in a.Value)
                {
                    anlage.Add(felder.Key, felder.Value);
                }

                // A missing coordinate column throws here; the exception is swallowed and the six
                // keys below are still added.
                try
                {
                    laenge_grad = Regex.Replace(a.Value["WGS84_LAENGE_DMS"], breiteLaenge, @"$1");
                    laenge_minuten = Regex.Replace(a.Value["WGS84_LAENGE_DMS"], breiteLaenge, @"$2");
                    laenge_sekunden = Regex.Replace(a.Value["WGS84_LAENGE_DMS"], breiteLaenge, @"$3");
                    breite_grad = Regex.Replace(a.Value["WGS84_BREITE_DMS"], breiteLaenge, @"$1");
                    breite_minuten = Regex.Replace(a.Value["WGS84_BREITE_DMS"], breiteLaenge, @"$2");
                    breite_sekunden = Regex.Replace(a.Value["WGS84_BREITE_DMS"], breiteLaenge, @"$3");
                }
                catch (Exception) { }

                anlage.Add("WGS84_LAENGE_GRAD", laenge_grad);
                anlage.Add("WGS84_LAENGE_MINUTEN", laenge_minuten);
                anlage.Add("WGS84_LAENGE_SEKUNDEN", laenge_sekunden);
                anlage.Add("WGS84_BREITE_GRAD", breite_grad);
                anlage.Add("WGS84_BREITE_MINUTEN", breite_minuten);
                anlage.Add("WGS84_BREITE_SEKUNDEN", breite_sekunden);

                // Throws on a duplicate key, so a second call on the same instance fails at the
                // first plant already present.
                this.Anlagen.Add(a.Key, anlage);
            }

            return true;
        }
        /// <summary> Hier erfolgt der eigentliche Export in die Vorlage im angegebenen Quellpfad in der allg. Parameter Tabelle (falls vorhanden)</summary>
        /// <returns>true oder false</returns>
        public bool ExportiereAnlagedaten()
        {
            SYVELIO.ExcelDatei vorlagenkopie = this.Vorlage.datErstelleKopieUeberschreibeAlteDatei("Excelexport_EEG_Anlagen");
            if(vorlagenkopie.Status == false)
            {
                MeldungsFenster.Zeigen("Fehler beim Erstellen der Vorlagenkopie\n");
                vorlagenkopie.Arbeitsbuch.Close(Type.Missing, Type.Missing, Type.Missing);
                return false;
            }
            vorlagenkopie_temp = new SYVELIO.ExcelDatei(vorlagenkopie.DateiInfo);
            if(vorlagenkopie_temp.OeffneXlDateiFormelnDeaktiviertKommaAlsDezimaltrennzeichen() == false)
            {
                MeldungsFenster.Zeigen(@"Öffnen von " + vorlagenkopie_temp.DateiInfo.FullName + "nicht erfolgreich" + "\nProgrammabbruch");
                return false;
            }
            vorlagenkopie_temp.Applikation.Calculation = XlCalculation.xlCalculationAutomatic;
            vorlagenkopie_temp.Applikation.Visible = true;


            Worksheet arbeitsblatt = (Worksheet)vorlagenkopie_temp.Applikation.Worksheets["Anlagenstammdaten"];
            arbeitsblatt.Select(true);

            // First throws if the start-cell query returned no row, so that parameter query must
            // yield at least one row.
            xlsZellnavi startzelle = new xlsZellnavi(this.ORCL.AbfragenDict["Export-Parameter Startzelle"].First().Value["ZELLE"]);
            _schreibzelle.Zelle = startzelle.Zelle;
            _xlra = arbeitsblatt.Range[_schreibzelle.Zelle];

            Dictionary<string, Dictionary<string, string>> Exportspalten = this.ORCL.AbfragenDict["Export-Parameter Spalten"];
            int SpaltenCount = Exportspalten.Count();
            int ZeilenCount = this.Anlagen.Count;
            // One array row per plant and one column per configured export column; assigning the
            // whole array to a range of the same size writes every cell in a single call.
            object[,] arrExp = new object[ZeilenCount, SpaltenCount];

            int zeile = 0;
            int spalte = 0;

            foreach (var a in this.Anlagen.Values)
            {
                spalte = 0;
                foreach (var e in Exportspalten)
                {
                    // e.Value["NAME"] names the plant field for this column; if the plant record
                    // lacks it, the lookup throws and the cell is left empty.
                    try { arrExp[zeile, spalte] = a[e.Value["NAME"]]; }
                    catch { arrExp[zeile, spalte] = ""; }

                    spalte++;
                }
                zeile++;
            }

            xlsZellnavi zieladresse = new xlsZellnavi();
            zieladresse.Zelle = startzelle.Zelle;
            // Counts minus one because the start cell already holds the first row and column; for
            // 4 columns and 10 rows the corner is moved 3 columns and 9 rows.
            zieladresse.gehexSpaltenweiter(SpaltenCount - 1);
            zieladresse.gehexZeilenweiter(ZeilenCount - 1);
            _xlra = arbeitsblatt.Range[this._schreibzelle.Zelle, zieladresse.Zelle];
            _xlra.Value = arrExp;

            zieladresse.geheZuSpaltex("A");
            _xlra = arbeitsblatt.Range[zieladresse.Zelle];
            _xlra.Select();

            MDB.VerbSchliessen();
            ORCL.VerbSchliessen();

            Cursor.Current = Cursors.Default;

            try
            {
                // Removes an earlier export of the same name before SaveAs; a failure here, such
                // as a locked file, is ignored.
                File.Delete(this.Ausgabedatei.FullName);
            }
            catch { }

            try
            {
                // After saving under the temp-folder name, the template copy is deleted. If SaveAs
                // throws, the copy stays and only a message is shown. The method returns true in
                // both cases, so false comes only from the template steps at the start.
                arbeitsblatt.Application.ActiveWorkbook.SaveAs(this.Ausgabedatei.FullName, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                File.Delete(this.vorlagenkopie_temp.DateiInfo.FullName);
            }
            catch (Exception) 
            {
                MeldungsFenster.Zeigen("Datei kann nicht gespeichert werden.\r\nIst eine vorherige Exportdatei noch geöffnet?\r\nBitte ggf. schliessen und Export neu starten.");
            }
            return true;
        }
    }
}
