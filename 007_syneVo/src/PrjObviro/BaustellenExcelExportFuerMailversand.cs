/*
 * Builds a monthly construction-site Excel workbook for mail dispatch from SQL statements and
 * formatting rules that are stored as named parameters in a local parameter table and run against
 * Oracle. The constructor opens both database connections, loads the parameters and fixes the
 * sheet title. ErstelleExcelListeFürMailversand then runs the steps in a fixed order: LeseDaten
 * collects colour ranges, header styling, columns to delete and the header text; _excelexport
 * writes the raw workbook; the file is moved next to the log file; and _nachformatierungExcelDatei
 * applies the collected formatting. Every step reports through the shared Proto message list,
 * which is written to the log file at the end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using SYVELIO;
using syneVo;
using DBFactory = SYVELIO.DBFactory;

namespace PrjObviro
{
    public class BaustellenExcelExportFuerMailversand : SYVELIO.Protokollierung
    {
        /// <summary>
        /// Name of the parameter row that holds the main export SQL; it is assigned in the
        /// constructor and used by _excelexport to select that SQL.
        /// </summary>
        readonly string ParaThema = "";
        /// <summary>
        /// Created anew by each ErstelleExcelListeFürMailversand call; its AusExcelPfad tells where
        /// ErzeugeXlsx put the file before it is moved.
        /// </summary>
        public SYVELIO.ExcelXMLSchreiben excelXmlSchreiber;
        private string _verbindungsstring_oracle;
        SYVELIO.Datenbankfunktionen.mdb _mdb;
        SYVELIO.Datenbankfunktionen.Orcl _orcl;
        string Kunde = "Obviro";
        TabellenInfo _tabelleninfo = new TabellenInfo();
        SYVELIO.Protokollierung Proto;
        /// <summary>
        /// Fill colours to apply: one entry per data cell range from the ZELLFARBE columns,
        /// followed by one entry for the column-header row.
        /// </summary>
        List<SYVELIO.OpenXML_Eigenschaftsdefinition> _hintergrund_farbparametrierungen;
        string _kopfzeile_text;
        SYVELIO.OpenXML_Bereich _bereich_spaltenueberschriften;
        List<SYVELIO.OpenXML_Eigenschaftsdefinition> _schrift_parametrierungen_spaltenueberschriften;
        /// <summary>
        /// Column letters removed after formatting; the list is only ever appended to, so entries
        /// accumulate if LeseDaten runs more than once on the same instance.
        /// </summary>
        List<String> _löschespalten = new List<String>();

        public BaustellenExcelExportFuerMailversand(string Zielverzeichnis)
        {
            Proto = new SYVELIO.Protokollierung();
            // The directory and the file name are joined by plain concatenation, so
            // Zielverzeichnis must end with a path separator. The directory of this log file later
            // also receives the finished workbook.
            _protokolldatei = new FileInfo(Zielverzeichnis + "BaustellenExcelExport_Mailversand.txt");
            Proto.Protokolldatei = _protokolldatei;
            _mdb = new SYVELIO.Datenbankfunktionen.mdb(Kunde);
            // The Oracle connection string is looked up under the customer name plus "_Sachinfo"
            // and is reused later by the DBFactory in _excelexport.
            _verbindungsstring_oracle = _mdb.HoleVerbindungsstring(Kunde + "_Sachinfo");
            _orcl = new SYVELIO.Datenbankfunktionen.Orcl(_verbindungsstring_oracle);
            ParaThema = "Baustellen > Export für EMailversand > SQL";
            // Loads every parameter whose name starts with the export prefix into AbfragenDict,
            // keyed by Name; later lookups index this by the full parameter name and read its
            // "Wert" column.
            _mdb.Abfrage("ScripteBaustellenExportFürEmailversand", "SELECT * FROM T_Allgemeine_Parameter  WHERE Name LIKE 'Baustellen > Export für EMailversand%'", "Name");
            // The title becomes the sheet name, the metadata topic and part of the file name, e.g.
            // "Baustellen_" + the current month name in the current culture + "_" + the four-digit
            // year.
            _tabelleninfo.Titel = "Baustellen_" + DateTime.Now.ToString("MMMM", CultureInfo.CurrentCulture) + "_" + DateTime.Now.Year;
            Proto.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Datenbankverbindungen (mdb) herstellen beendet", false, true, 1));
        }

        // ==============================================================================
        // Hilfsprozedur für Mailingliste
        // ==============================================================================
        private string _dateiname
        { get { return string.Format("UDV-Export_{0}.xlsx", _tabelleninfo.Titel); } }

        // ==============================================================================
        // Hilfsprozedur für Mailingliste
        // ==============================================================================
        private string _dateinameundpfad_final
        {
            // The final workbook is placed in the same directory as the log file and named through
            // _dateiname.
            get { return this.Proto.Protokolldatei.DirectoryName + "\\" + this._dateiname; }
        }
        // ==============================================================================
        // Erstellt Excelausgabe basierend auf den hinterlegten Parametern
        // ==============================================================================
        public bool ErstelleExcelListeFürMailversand()
        {
            // A fresh writer per run, so AusExcelPfad always refers to this run's output.
            excelXmlSchreiber = new SYVELIO.ExcelXMLSchreiben();
            // The return value is not checked; missing parameters or empty query results surface
            // as exceptions from the dictionary lookups or First() inside LeseDaten.
            this.LeseDaten();

            if (!this._excelexport())
            {
                Proto.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Fehler beim Export der Baustellen-Excelliste", false, true, 1));
                _mdb.VerbSchliessen();
                Proto.Schreibe();
                return false;

            }
            else
            {
                Proto.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Baustellen-Excelliste wurde erfolgreich geschrieben", false, true, 1));
            }
            try
            {
                System.IO.Directory.CreateDirectory(Proto.Protokolldatei.DirectoryName);
                // The file is copied with overwrite and then the temporary file is deleted, so a
                // workbook left by an earlier run with the same month title is replaced.
                System.IO.File.Copy(this.excelXmlSchreiber.AusExcelPfad, this._dateinameundpfad_final, true);
                System.IO.File.Delete(this.excelXmlSchreiber.AusExcelPfad);
            }
            catch (Exception ex)
            {
                // On this path the method returns without closing the parameter connection or
                // writing the log.
                Proto.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Fehler beim Kopieren der Exceldatei: \r\n\r\n " + ex.Message));
                return false;
            }

            // Formatting works on the copied file at _dateinameundpfad_final, so it must run after
            // the copy has succeeded.
            if (!_nachformatierungExcelDatei())
            {
                Proto.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Fehler beim Formatieren der Baustellen-Excelliste", false, true, 1));
                _mdb.VerbSchliessen();
                Proto.Schreibe();
                return false;

            }
            Proto.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Baustellen-Excelliste wurde erfolgreich formatiert", false, true, 1));
            _mdb.VerbSchliessen();
            Proto.Schreibe();
            return true;
        }
    
        /// <summary>
        /// Reads the export data and formatting configuration from Oracle into fields that
        /// _nachformatierungExcelDatei consumes. It must run before _excelexport and the formatting
        /// step. It throws if a parameter is missing or a query returns no rows.
        /// </summary>
        private bool LeseDaten()
        {
            // Lese die SQl aus der Parameter Tabelle
            string einSql = _mdb.AbfragenDict["ScripteBaustellenExportFürEmailversand"]["Baustellen > Export für EMailversand > SQL"]["Wert"];
            // Fülle das Dictionary für Oracle Abfragen
            _orcl.Abfrage("BaustellenFürEmailversand", einSql, "ID_GUID");
            _hintergrund_farbparametrierungen = new List<SYVELIO.OpenXML_Eigenschaftsdefinition>();
            _schrift_parametrierungen_spaltenueberschriften = new List<SYVELIO.OpenXML_Eigenschaftsdefinition>();

            // Lesen der Farbzellen aus der Abfrage und erstelle die hinterlegung der Hintergrundfarben
            Dictionary<string, Dictionary<string, string>>.ValueCollection valueColl = _orcl.AbfragenDict["BaustellenFürEmailversand"].Values;
            // The colour columns are taken from the first row's keys, so at least one row is
            // required. Every column whose name contains ZELLFARBE defines one coloured range.
            IEnumerable<string> farbendefs = _orcl.AbfragenDict["BaustellenFürEmailversand"].Values.First().Keys.Where(y => y.Contains("ZELLFARBE"));
            uint _reihe = 1;
            int i = 1;
            SYVELIO.OpenXML_Bereich _Buchstabenbereich = null;
            foreach (string ez in farbendefs)
            {
                // Data starts in row 2 because row 1 of the written sheet holds the column
                // headers. Rows are numbered in the order the query dictionary enumerates them,
                // which the colouring assumes matches the row order of the separately run export
                // query.
                _reihe = 2;
                foreach (Dictionary<string, string> dict in valueColl)
                {
                    // Column letters come from the column name. For example,
                    // "ZELLFARBE_3_VON_SPALTE_B_BIS_D" gives the range B to D in the current row.
                    // \D allows only a single non-digit letter, and a name that does not match the
                    // pattern is passed through unchanged.
                    _Buchstabenbereich = new OpenXML_Bereich(_reihe, Regex.Replace(ez, @"^ZELLFARBE_\d{1,2}_VON_SPALTE_(\D)_BIS_(\D)$", "$1"), Regex.Replace(ez, @"^ZELLFARBE_\d{1,2}_VON_SPALTE_(\D)_BIS_(\D)$", "$2"));
                    // The cell value of the colour column in this row is used as the fill colour.
                    _hintergrund_farbparametrierungen.Add(new SYVELIO.OpenXML_Eigenschaftsdefinition(dict[ez], _Buchstabenbereich));
                    _reihe++;
                }
                i++;
            }
            // i ends as the number of colour columns plus one.
            Console.WriteLine(i);

            // Lesen der Spaltentypen aus der Abfrage
            Dictionary<string, string> spaltentypen = new Dictionary<string, string>();
            foreach (DataColumn col in _orcl.Abfragen["BaustellenFürEmailversand"].Columns)
            {
                spaltentypen.Add(col.ColumnName, col.DataType.Name);
            }


            // Lesen der Formatierung der Spaltenüberschriften
            // Lese die SQL aus der Konfiguration
            string einSqlSpalten = _mdb.AbfragenDict["ScripteBaustellenExportFürEmailversand"]["Baustellen > Export für EMailversand > Formatierung Spaltenüberschriften"]["Wert"];
            // Header formatting is read from the first row of this query only (VON_SPALTE,
            // BIS_SPALTE, FUELLFARBE_HEX, SCHRIFTART, SCHRIFTFARBE_HEX, DREHWINKEL, FETT).
            _orcl.Abfrage("FormatierungSpaltenüberschriften", einSqlSpalten, "FUELLFARBE_HEX");
            // Row 1 is the header row; the range spans the configured first to last column
            // letters.
            _bereich_spaltenueberschriften = new SYVELIO.OpenXML_Bereich(1, _orcl.AbfragenDict["FormatierungSpaltenüberschriften"].First().Value["VON_SPALTE"], _orcl.AbfragenDict["FormatierungSpaltenüberschriften"].First().Value["BIS_SPALTE"]);

            // Lese die zu löschenden Spalten aus der Konfiguration
            string LöscheSpalten= _mdb.AbfragenDict["ScripteBaustellenExportFürEmailversand"]["Baustellen > Export für EMailversand > zu löschende Spalten"]["Wert"];
            // Each result row names one column to delete via LOESCHE_SPALTE.
            _orcl.Abfrage("ZuLöschendeSpalten", LöscheSpalten, "LOESCHE_SPALTE");

            foreach (Dictionary<string, string> dict in _orcl.AbfragenDict["ZuLöschendeSpalten"].Values)
            {
                _löschespalten.Add(dict["LOESCHE_SPALTE"]);
            }
            // Lese den Text der Kopfzeile aus der Konfiguration
            string KopfzeileText = _mdb.AbfragenDict["ScripteBaustellenExportFürEmailversand"]["Baustellen > Export für EMailversand > Text Kopfzeile"]["Wert"];
            // Stored in the Oracle object's dictionary under the same key name the parameter table
            // uses in _mdb; the two dictionaries are separate, so the parameters stay intact.
            _orcl.Abfrage("ScripteBaustellenExportFürEmailversand", KopfzeileText, "KOPFZEILE");
            // Only the KOPFZEILE value of the first returned row becomes the header text.
            this._kopfzeile_text = _orcl.AbfragenDict["ScripteBaustellenExportFürEmailversand"].First().Value["KOPFZEILE"];
            this._bereich_spaltenueberschriften = new OpenXML_Bereich(1, _orcl.AbfragenDict["FormatierungSpaltenüberschriften"].First().Value["VON_SPALTE"], _orcl.AbfragenDict["FormatierungSpaltenüberschriften"].First().Value["BIS_SPALTE"]);

            // Added after all data-cell colours, so the header fill is applied last.
            this._hintergrund_farbparametrierungen.Add(new SYVELIO.OpenXML_Eigenschaftsdefinition(_orcl.AbfragenDict["FormatierungSpaltenüberschriften"].First().Value["FUELLFARBE_HEX"], this._bereich_spaltenueberschriften));

            _reihe += 1;

            return true;
        }
        // ==============================================================================
        // Komplette Nachformatierung
        // ==============================================================================
        private bool _nachformatierungExcelDatei()
        {
            using SYVELIO.OpenXML_ExcelDatei excelDatei = new OpenXML_ExcelDatei(new FileInfo(_dateinameundpfad_final));

            // The sheet is found by the title that _excelexport passed as the sheet name, so both
            // must use the same _tabelleninfo.Titel.
            if (!excelDatei.GoTo_Worksheet(this._tabelleninfo.Titel))
            {
                Proto.Meldungsliste.AddRange(excelDatei.Proto.Meldungsliste);
                return false;
            }
            if (!excelDatei.Set_CellBorders(new bool[] { true, true, true, true }))
            {
                Proto.Meldungsliste.AddRange(excelDatei.Proto.Meldungsliste);
                return false;
            }
            Proto.Meldungsliste.Add(new Protokollierung.Ereignis(false, "Nachträgliche Formatierung: Überschriften-Rahmen wurden bezeichnet."));

            // Applied in list order, so the header-row fill added last in LeseDaten is set after
            // the data-cell colours.
            foreach (SYVELIO.OpenXML_Eigenschaftsdefinition farbdef in this._hintergrund_farbparametrierungen)
            {
                if (!excelDatei.Set_CellFillColor(farbdef.Bereich, farbdef.Farbwert_Hex))
                {
                    Proto.Meldungsliste.AddRange(excelDatei.Proto.Meldungsliste);
                    return false;
                }
            }
            if (!excelDatei.Set_Columnwidth_AutoFit())
            {
                Proto.Meldungsliste.AddRange(excelDatei.Proto.Meldungsliste);
                return false;
            }
            Proto.Meldungsliste.Add(new Protokollierung.Ereignis(false, "Nachträgliche Formatierung: Spaltenbreiten wurden angepasst."));
            // Setze Schriftart Spaltenüberschriften
            if (!excelDatei.Set_FontName(this._bereich_spaltenueberschriften, this._orcl.AbfragenDict["FormatierungSpaltenüberschriften"].First().Value["SCHRIFTART"]))
            {
                Proto.Meldungsliste.AddRange(excelDatei.Proto.Meldungsliste);
                return false;
            }
            Proto.Meldungsliste.Add(new Protokollierung.Ereignis(false, "Nachträgliche Formatierung: Überschriften-Schriftart wurde geändert."));
            // Setze Schriftfarbe Spaltenüberschriften
            if (!excelDatei.Set_FontColor(this._bereich_spaltenueberschriften, this._orcl.AbfragenDict["FormatierungSpaltenüberschriften"].First().Value["SCHRIFTFARBE_HEX"]))
            {
                Proto.Meldungsliste.AddRange(excelDatei.Proto.Meldungsliste);
                return false;
            }
            Proto.Meldungsliste.Add(new Protokollierung.Ereignis(false, "Nachträgliche Formatierung: Überschriften-Schriftfarbe jetzt schwarz"));

            // Drehe die Texte der Spaltenüberschrift um

            if (!excelDatei.Set_FontOrientation(1, Convert.ToUInt16(_orcl.AbfragenDict["FormatierungSpaltenüberschriften"].First().Value["DREHWINKEL"])))
            {
                Proto.Meldungsliste.AddRange(excelDatei.Proto.Meldungsliste);
                return false;
            }
            Proto.Meldungsliste.Add(new Protokollierung.Ereignis(false, "Nachträgliche Formatierung: Überschriften wurden gedreht."));

            // Mache den Inhalt der Spaltenüberschrift fett.
            if (!excelDatei.Set_FontBold(this._bereich_spaltenueberschriften, Convert.ToInt16(_orcl.AbfragenDict["FormatierungSpaltenüberschriften"].First().Value["FETT"]) == 1)) 
            {
                Proto.Meldungsliste.AddRange(excelDatei.Proto.Meldungsliste);
                return false;
            }
            Proto.Meldungsliste.Add(new Protokollierung.Ereignis(false, "Nachträgliche Formatierung: Überschriften sind jetzt FETT."));

            // Lösche nicht benötigte Spalten
            if (!excelDatei.Delete_Columns(_löschespalten))
            {
                Proto.Meldungsliste.AddRange(excelDatei.Proto.Meldungsliste);
                return false;
            }
            // With an empty deletion list, FirstOrDefault and LastOrDefault give null, which
            // concatenates as empty text.
            Proto.Meldungsliste.Add(new Protokollierung.Ereignis(false, "Nachträgliche Formatierung: Spalten von " + _löschespalten.FirstOrDefault() + " bis " + _löschespalten.LastOrDefault() + " wurden gelöscht."));

            // Füge der Tabelle eine Überschrift hinzu
            if (!excelDatei.Insert_Header(this._kopfzeile_text))
            {
                Proto.Meldungsliste.AddRange(excelDatei.Proto.Meldungsliste);
                return false;
            }
            Proto.Meldungsliste.Add(new Protokollierung.Ereignis(false, "Nachträgliche Formatierung: Überschrift wurde eingefügt."));

            Proto.Meldungsliste.Add(new Protokollierung.Ereignis(false, "Exceldatei wurde erfolgreich nachformatiert (Setzen der Spaltenbreiten, Header usw)"));
            return true;
        }
        /// <summary>
        /// Writes the raw workbook by running the main export SQL through a separate DBFactory
        /// connection to the same Oracle database. The factory is disposed when the using block
        /// ends. The file lands at the writer's AusExcelPfad, which
        /// ErstelleExcelListeFürMailversand then moves.
        /// </summary>
        private bool _excelexport()
        {
            using (SYVELIO.DBFactory _DBFactory_Zielmdb = new DBFactory())
            {
                // Suppresses the factory's own error output; a connection failure is reported only
                // through the Proto message below.
                _DBFactory_Zielmdb.FehlerMeldungAusgeben = false;
                if (!_DBFactory_Zielmdb.Verbinden("Oracle.ManagedDataAccess.Client", this._verbindungsstring_oracle))
                {
                    Proto.Meldungsliste.Add(new Protokollierung.Ereignis(true, string.Format(@"Verbindung mit Datenquelle Oracle-Datenbank konnte nicht hergestellt werden")));
                    return false;
                }
            
                // ParaThema names the same parameter LeseDaten reads, so the workbook rows and the
                // colour rows come from the same SQL run twice.
                excelXmlSchreiber.EinSQL = _mdb.AbfragenDict["ScripteBaustellenExportFürEmailversand"][ParaThema]["Wert"];
                excelXmlSchreiber.EinDBFactory = _DBFactory_Zielmdb;
                // The sheet name must equal the title used by GoTo_Worksheet during formatting.
                excelXmlSchreiber.EinTabellenBlattName = _tabelleninfo.Titel;
                excelXmlSchreiber.EinDateiName = _dateiname;
                excelXmlSchreiber.EinExcelStarten = false;
                excelXmlSchreiber.EinMetadatenAusgeben = false;
                excelXmlSchreiber.EinMetadatumKunde = Kunde;
                excelXmlSchreiber.EinMetadatumThema = _tabelleninfo.Titel;
                // A writer failure returns false without its own message; the caller logs the
                // generic export error.
                if (!excelXmlSchreiber.ErzeugeXlsx())
                {
                    return false;
                }
                System.GC.Collect();
            }
            return true;
        }
        //==============================================================================
    }
}
