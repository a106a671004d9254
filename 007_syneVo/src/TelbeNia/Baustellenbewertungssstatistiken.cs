/*
 * Builds a yearly Excel report of construction-site rating statistics for firms and
 * Baubeauftragte. ExportiereStatistiken fills the selection dialog from database lookups and
 * refreshes the data base by script. It then reads firm statistics, single ratings and
 * Baubeauftragte counts into dictionaries, copies the workbook template and fills its placeholders
 * sheet by sheet. Selected values become quoted SQL lists that replace PH_ markers in stored query
 * texts. The Excel helpers share _xlws and _xlra as the current sheet and range, so each border
 * helper acts on whatever range was set just before it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;

namespace TelbeNia
{
    public partial class Baustellenbewertungssstatistiken : SYVELIO.Protokollierung
    {
        /// <summary>
        /// Selection dialog; its chosen years, firms, types, trades and Baubeauftragte drive every
        /// query and sheet written later.
        /// </summary>
        private Form_BSBStat_BBs Form_BSBStat;

        /// <summary>
        /// Year chosen in the dialog, as text; it replaces PH_JAHR in queries and sheets and
        /// filters rows by their JAHR column.
        /// </summary>
        private string _jahr_ausgewählt;
        /// <summary>
        /// Current Excel range; excelrandlinks, excelrandrechts and excelrandunten draw borders on
        /// whatever range this holds when they are called.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Range _xlra;
        /// <summary>
        /// Current worksheet, reassigned by each writing method before it touches cells.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Worksheet _xlws;
        private SYVELIO.Datenbankfunktionen.mdb _mdb;
        private SYVELIO.Datenbankfunktionen.Orcl _orcl;
        private SYVELIO.Protokollierung _proto;
        private SYVELIO.ExcelDatei Exceldatei_temp;
        private Dictionary<string,string> _statistikwerte = new Dictionary<string, string>();
        private Dictionary<string, Dictionary<string, string>> _platzhalter = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>
        /// Single ratings keyed by "firm;year", then by the row's ID_GUID, then by column name;
        /// filled by Lese_Firmen_Einzelbewertunge and read in the same firm order as _firmen_Dict.
        /// </summary>
        private Dictionary<string, Dictionary<string,Dictionary<string, string>>> _firmeneinzelbewertungen = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();

        /// <summary>
        /// Firm name to its per-trade statistic rows for the chosen year; an empty list means the
        /// firm was selected but has no rows.
        /// </summary>
        internal Dictionary<string, List<Datensatz>> _firmen_Dict = new Dictionary<string, List<Datensatz>>();
        /// <summary>
        /// Baubeauftragter name to a single row holding his rating count for the chosen year.
        /// </summary>
        internal Dictionary<string, Datensatz> _bbliste = new Dictionary<string, Datensatz>();

        /// <summary>
        /// One result row: firm rows set Firma, Jahr, Gewerk, AnzahlBewertungen, Note and
        /// Sortierung, Baubeauftragte rows set only Baubeauftragter, Jahr and AnzahlBewertungen.
        /// </summary>
        internal class Datensatz
        {
            // Felder
            internal string Jahr { get; set; }
            internal string Firma { get; set; }
            internal string Gewerk { get; set; }
            internal string AnzahlBewertungen { get; set; }
            internal string Note { get; set; }
            internal string Sortierung { get; set; }
            internal string Baubeauftragter { get; set; }
        }

        /// <summary>
        /// Border weight passed to Excel for all borders drawn by the excelrand helpers.
        /// </summary>
        private int _excelrahmenstärke = 3;
        private string Kunde = "LORBEVEL";

        /// <summary>
        /// Sets up logging and both database connections, then preloads the parameter tables that
        /// hold the query texts used by the export.
        /// </summary>
        public Baustellenbewertungssstatistiken()
        {
            _proto = new SYVELIO.Protokollierung();
            // The log file is placed under the working directory; ExportiereStatistiken later
            // moves it into the Koordinierung subfolder of the same directory.
            string Vorlage = Directory.GetCurrentDirectory() + @"\Protokolle\Protokoll_Baustellenbewertungen.txt";
            _proto.Protokolldatei = new FileInfo(Vorlage);
            Kunde = "LORBEVEL";

            _mdb = new SYVELIO.Datenbankfunktionen.mdb(Kunde);
            // The Orcl connection string is looked up through the mdb parameter store, so the mdb
            // object must exist first.
            _orcl = new SYVELIO.Datenbankfunktionen.Orcl(_mdb.HoleVerbindungsstring(Kunde + "_SACHINFO"));
            Cursor.Current = Cursors.AppStarting;

            // Query texts are stored by their Name column; later lookups use keys such as
            // "Baustellenbewertungen > Statistiken > Firmen zur Auswahl" with the "Wert" column.
            _mdb.Abfrage("ScripteBewertStat", "SELECT * FROM T_Allgemeine_Parameter WHERE Name LIKE 'Baustellenbewertungen%'", "Name");
            // Only one row is expected here; Lese_Baubeauftragte_Statistiken takes the SQL column
            // of the first row.
            _mdb.Abfrage("BBStatSQL", "SELECT Id,[SQL] FROM T_Sachdaten_Tabellen WHERE Id = 'Baustellenbewertungen > Baubeauftragtestatistiken'", "Id");
            _mdb.Abfrage("EinzelbewertungenFIRMA", "SELECT * FROM T_Allgemeine_Parameter WHERE Name LIKE 'Baustellenbewertungen%'", "Name");
            // Field definitions of the single-rating table, keyed by FELDNAME and ordered by field
            // group and index.
            _mdb.Abfrage("EinzelbewertungenSpaltenname", "SELECT FeldNAME, FeldALias, Auswahl_SQL, Referenz_SQL FROM T_Sachdaten_Felder WHERE TabellenId = 'Baustellenbewertungen > Firmenstatistiken > Baustellenbewertungen' ORDER BY FeldGruppe, FeldIndex", "FELDNAME");
        }

        /// <summary>
        /// Runs the whole export: dialog, data refresh, reading, writing, and showing the workbook.
        /// Returns false on cancel or on any reported failure, true otherwise, including when
        /// nothing was selected.
        /// </summary>
        public Boolean ExportiereStatistiken()
        {
            // Vorab Auswahl der Jahre, Gewerke, Vorkommnisarten

            System.Windows.Forms.Application.UseWaitCursor = false;
            _proto.Protokolldatei = new FileInfo(_proto.Protokolldatei.DirectoryName + @"\Koordinierung\Baustellen_Bewert_Statistiken.txt");

            Form_BSBStat = new Form_BSBStat_BBs();

            // Preload-Listen mit "Alle" vorbelegen
            Form_BSBStat.firmenliste = new List<string>() { "Alle" };
            // Every list starts with "Alle"; _ausgewählte_werte_ToString strips it again before
            // selections go into SQL.
            Form_BSBStat.bbliste = new List<string>() { "Alle" };
            Form_BSBStat.artenliste = new List<string>() { "Alle" };
            // The trade list is fixed here instead of being read from the database; its names must
            // match the PH_GEWERK_<name>_... markers in the template.
            Form_BSBStat.gewerkeliste = new List<string>() { "Alle", "Tiefbau", "Gas", "Wasser", "Strom/LWL", "Fernwärme" };

            // If a lookup fails the error is logged but the return value is ignored, so the dialog
            // still opens with only "Alle" in that list.
            if (!_orcl.Abfrage("FirmenlistenSQL", _mdb.AbfragenDict["ScripteBewertStat"]["Baustellenbewertungen > Statistiken > Firmen zur Auswahl"]["Wert"], "FIRMA"))
                beendenmitFehlermeldung("Fehler beim Lesen der Statistik-Daten (Firmen)");
            else
                foreach (Dictionary<string, string> item in _orcl.AbfragenDict["FirmenlistenSQL"].Values)
                    Form_BSBStat.firmenliste.Add(item["FIRMA"].ToString());

            if (!_orcl.Abfrage("ArtenlistenSQL", _mdb.AbfragenDict["ScripteBewertStat"]["Baustellenbewertungen > Statistiken > Arten zur Auswahl"]["Wert"], "ART"))
                beendenmitFehlermeldung("Fehler beim Lesen der Statistik-Daten (Arten)");
            else
                foreach (Dictionary<string, string> item in _orcl.AbfragenDict["ArtenlistenSQL"].Values)
                    Form_BSBStat.artenliste.Add(item["ART"].ToString());

            if (!_orcl.Abfrage("BaubeauftragenSQL", _mdb.AbfragenDict["ScripteBewertStat"]["Baustellenbewertungen > Statistiken > Baubeauftragte zur Auswahl"]["Wert"], "BAUBEAUFTRAGTER"))
                beendenmitFehlermeldung("Fehler beim Lesen der Statistik-Daten (Baubeauftragte)");
            else
                foreach (Dictionary<string, string> item in _orcl.AbfragenDict["BaubeauftragenSQL"].Values)
                    Form_BSBStat.bbliste.Add(item["BAUBEAUFTRAGTER"].ToString());


            System.Windows.Forms.Application.EnableVisualStyles();
            Form_BSBStat.ShowDialog();
            Form_BSBStat.Dispose();
            // Abbruch is set by the dialog when the user cancels; the run then ends with a logged
            // message.
            if (Form_BSBStat.Abbruch)
            {
                Form_BSBStat.Dispose();
                return beendenmitFehlermeldung("Die Erstellung der Firmenstatistiken wurde vom Benutzer abgebrochen.");
            }
            // Only one year is taken from the dialog; all later filters compare against this text.
            _jahr_ausgewählt = Form_BSBStat.ausgewaehltes_jahr.ToString();

            Cursor.Current = Cursors.WaitCursor;

            // The refresh script must run before any statistics are read, since the reads query
            // the refreshed data.
            if (!Aktualisiere_Datenbasis())
                return beendenohneFehlermeldung("Statistiken konnten nicht erstellt werden." + Environment.NewLine + "Datenbasis konnte nicht aktualisiert werden.");


            // Einlesen Firmen

            if (Form_BSBStat.ausgewaehlte_firmen.Count() > 0 && Form_BSBStat.ausgewaehlte_arten.Count() > 0 && Form_BSBStat.ausgewaehlte_gewerke.Count() > 0 || Form_BSBStat.ausgewaehlte_bbs.Count() > 0)
            {

                // The outer condition groups as (firms and types and trades) or Baubeauftragte,
                // because && binds tighter than ||; this check repeats the first group so firm
                // data is read only when all three are chosen.
                if (Form_BSBStat.ausgewaehlte_firmen.Count() > 0 && Form_BSBStat.ausgewaehlte_arten.Count() > 0 && Form_BSBStat.ausgewaehlte_gewerke.Count() > 0)
                {
                    if (!Lese_Firmen_Statistiken("Baustellenbewertungen > Firmenstatistiken > nach Jahr und Gewerk und Art"))
                        return beendenmitFehlermeldung("Statistikdaten Firmenstatistiken konnten nicht eingelesen werden.");

                    // The single-rating query uses the same PH_ markers as the firm statistics; by
                    // now "Alle" was already removed from the lists by Lese_Firmen_Statistiken.
                    string sqlEinzelbewertungen = _mdb.AbfragenDict["ScripteBewertStat"]["Baustellenbewertungen > Firmenstatistiken > Einzelbewertungen"]["Wert"];
                    sqlEinzelbewertungen = sqlEinzelbewertungen.Replace("PH_JAHR", _jahr_ausgewählt);
                    sqlEinzelbewertungen = sqlEinzelbewertungen.Replace("PH_ARTEN", _ausgewählte_werte_ToString(Form_BSBStat.ausgewaehlte_arten));
                    sqlEinzelbewertungen = sqlEinzelbewertungen.Replace("PH_FIRMEN", _ausgewählte_werte_ToString(Form_BSBStat.ausgewaehlte_firmen));
                    sqlEinzelbewertungen = sqlEinzelbewertungen.Replace("PH_GEWERKE", _ausgewählte_werte_ToString(Form_BSBStat.ausgewaehlte_gewerke));

                    if (!Lese_Firmen_Einzelbewertunge(sqlEinzelbewertungen))
                        return beendenmitFehlermeldung("Einzelbewertungen konnten nicht eingelesen werden.");
                }

                //Einlesen Baubeauftragter

                if (Form_BSBStat.ausgewaehlte_bbs.Count() > 0)
                    if (!Lese_Baubeauftragte_Statistiken("Baustellenbewertungen > Baubeauftragtestatistiken"))
                        return beendenmitFehlermeldung("Statistikdaten Baubeauftragte(r) konnten nicht eingelesen werden.");


                // Excel-Datei eröffnen
                if (!excelvorlageKopierenUndKopieÖffnen(out Exceldatei_temp))
                    return beendenmitFehlermeldung("Anlegen der Vorlagenkopie nicht erfolgreich");

                // Zeilen mit Firmenstatistiken schreiben
                if (!Schreibe_Firmen_Statistiken())
                    return beendenmitFehlermeldung("Statistikdaten Firmen konnten nicht geschrieben werden.");

                // Zeilen mit Bbeauftragen-Statistiken schreiben
                if (!Schreibe_Baubeauftragte_Statistiken())
                    return beendenmitFehlermeldung("Statistikdaten Baubeauftragte konnten nicht geschrieben werden.");

                // Short-circuit order: single ratings are written only when the dialog asked for
                // them and at least one firm key exists.
                if (Form_BSBStat.inclEinzelbewertungen && _firmeneinzelbewertungen.Count() > 0 && !Schreibe_Firmen_Einzelbewertungen())
                    return beendenmitFehlermeldung("Einzelbewertungen Firmen konnten nicht geschrieben werden.");

                // Both template sheets served only as copy sources for single ratings and are
                // removed before saving, even if none were written.
                _xlws = (Worksheet)Exceldatei_temp.Arbeitsbuch.Worksheets["Einzelb"];
                _xlws.Delete();

                _xlws = (Worksheet)Exceldatei_temp.Arbeitsbuch.Worksheets["Einzelb_ersetze"];
                _xlws.Delete();

                try
                {
                    // The copy is saved, then Excel is made visible and maximized so the user sees
                    // the result; errors here end the run with the exception text.
                    Exceldatei_temp.Arbeitsbuch.Save();
                    Exceldatei_temp.Applikation.Visible = true;
                    Exceldatei_temp.Applikation.WindowState = XlWindowState.xlMaximized;
                }
                catch (Exception ex)
                {
                    Cursor.Current = Cursors.Default;
                    return beendenmitFehlermeldung("Datei " + Exceldatei_temp.DateiInfo.Name + " konnten nicht geöffnet werden." + Environment.NewLine + "Abbruch!" + Environment.NewLine + ex);
                }
            }
            else
                SYVELIO.MeldungsFenster.Zeigen("Es wurden weder Abfragekriterien für Firmen- noch für Baubeauftragten-Statistiken angegeben!" + Environment.NewLine + "Programm wird beendet.");

            Cursor.Current = Cursors.Default;
            return true;
        }

        /// <summary>
        /// Fills the sheet "Firmen", renamed with the year, with one row per selected firm, then
        /// deletes unused template rows; if there is no firm data or no trade or type was chosen,
        /// the sheet is deleted instead.
        /// </summary>
        bool Schreibe_Firmen_Statistiken()
        {

            // Tabellenblatt 'Firmen' füllen

            _xlws = (Worksheet)Exceldatei_temp.Arbeitsbuch.Worksheets["Firmen"];
                _xlws.Select();
                if (_firmen_Dict.Count() > 0 && Form_BSBStat.ausgewaehlte_gewerke.Count() > 0 && Form_BSBStat.ausgewaehlte_arten.Count() > 0)
                {
                _proto.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "-------------" + Environment.NewLine +"Firmenstatistiken schreiben" + Environment.NewLine + "-------------", false, true, 1));
                _proto.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Platzhalter in Excel-Datei ersetzen wird gestartet", false, true, 1));

                // The sheet name becomes e.g. "Firmen" followed by the chosen year, so later
                // lookups by "Firmen" no longer find it.
                _xlws.Name = "Firmen" + _jahr_ausgewählt;
                SYVELIO.xlsZellnavi _xlws_Zeilennutzung = new SYVELIO.xlsZellnavi("A1");
                SYVELIO.xlsZellnavi _Spalte_Gewerk_ausgewählt = new SYVELIO.xlsZellnavi("A1");
                _ = _xlws.Application.Range["A1", Type.Missing];
                // Builds the heading from the quoted type list with quotes stripped and some
                // singular type names turned into plurals.
                _xlws.Cells.Replace("PH_JAHR_UND_ARTEN", "Bewertungen " + _jahr_ausgewählt + " für " + _ausgewählte_werte_ToString(Form_BSBStat.ausgewaehlte_arten).Replace("'", "").Replace("Hausanschluss","Hausanschlüsse").Replace("Störung","Störungen").Replace("Baustelle","Baustellen"));

                // Selected trades get their column headings first; the following loop then blanks
                // the heading markers of all remaining trades, so unselected trade columns stay
                // empty.
                foreach (var item in Form_BSBStat.ausgewaehlte_gewerke)
                    _xlws.Cells.Replace(@"PH_GEWERK_" + item + @"_UEBER", item);

                foreach (var item in Form_BSBStat.gewerkeliste)
                    _xlws.Cells.Replace(@"PH_GEWERK_" + item + @"_UEBER","");


                // The template holds up to 100 firm rows with markers numbered 01 to 100; firms
                // beyond 100 are not written. Example: counter 7 gives "07", counter 100 gives
                // "100".
                for (int _zähler = 1; _zähler <= 100; _zähler++)
                {
                    string zähler = _zähler.ToString().PadLeft(2, '0');

                    if (_zähler <= _firmen_Dict.Count())
                    {
                        // Firms are taken by position, so row nn shows the nn-th firm of
                        // _firmen_Dict.
                        var _item = _firmen_Dict.ElementAt(_zähler-1);
                        _xlra = _xlws.Cells.Find("PH_FIRMA_" + zähler, Type.Missing, Type.Missing, Type.Missing, Type.Missing, XlSearchDirection.xlNext, Type.Missing, Type.Missing, Type.Missing);
                        // Keeps the address of this firm's row with $ signs stripped, e.g. "$A$7"
                        // becomes "A7"; after the loop it points at the last firm row written.
                        _Spalte_Gewerk_ausgewählt = new SYVELIO.xlsZellnavi(_xlra.get_Address(Type.Missing, Type.Missing, XlReferenceStyle.xlA1,Type.Missing,Type.Missing).Replace("$",""));
                       
                       
                        _xlws.Cells.Replace("PH_FIRMA_" + zähler, _item.Key);
                        try
                        {
                            // Relies on _firmeneinzelbewertungen holding firms in the same order;
                            // if no entry exists at this position, ElementAt throws and the count
                            // is written as 0.
                            _xlws.Cells.Replace("PH_ANZ_BEWERTUNGEN_" + zähler, _firmeneinzelbewertungen.ElementAt(_zähler - 1).Value.Count().ToString());
                        }
                        catch
                        {
                            _xlws.Cells.Replace("PH_ANZ_BEWERTUNGEN_" + zähler, "0");
                        }
                        bool formelMittelwert = false;
                        if (_item.Value.Count() > 0)
                        {
                            foreach (var item in _item.Value)
                            {
                                 // Each trade row fills its own note cell, e.g. trade Gas for firm
                                 // 03 replaces PH_GEWERK_Gas_NOTE03.
                                 _xlws.Cells.Replace(@"PH_GEWERK_" + item.Gewerk + @"_NOTE" + zähler, item.Note);
                            
                                if (item.Note != "")
                                    formelMittelwert = true;
                            }
                                // The average formula is written only if at least one trade note
                                // is non-empty; for row 7 the range is "C7:G7".
                                if (formelMittelwert)
                                excel_firmen_FormelMittelwert(@"C" + _Spalte_Gewerk_ausgewählt.Zeile.ToString() + @":" + @"G" + _Spalte_Gewerk_ausgewählt.Zeile.ToString(), zähler);
                        }
                        else
                        {
                            Console.WriteLine(_item.Key);
                            Console.WriteLine(_zähler);
                        }
                        // Clears up to ten placeholders still left in the firm's row, e.g. notes
                        // of trades with no data; once none is found, Find yields null and the
                        // exception from using it is swallowed.
                        for (int i = 0; i < 10; i++)
                        {
                            _xlra = _xlra.EntireRow;
                            try
                            {
                                Range xlrax = (Range)_xlra.Find("PH_", Type.Missing, Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlSearchOrder.xlByRows, Microsoft.Office.Interop.Excel.XlSearchDirection.xlNext, Type.Missing, Type.Missing, Type.Missing);
                                xlrax.Select();
                                xlrax.FormulaR1C1 = "";
                            }
                            catch  { }
                        }
                    }
                }

                // Formatierung 
                _Spalte_Gewerk_ausgewählt.gehexZeilenweiter(1);
                // From the row below the last firm, 100 further rows are selected and deleted,
                // removing the unused template rows.
                _xlws_Zeilennutzung = new SYVELIO.xlsZellnavi(_Spalte_Gewerk_ausgewählt.Zelle);
                _xlws_Zeilennutzung.gehexZeilenweiter(100);

                Range r = ((Range)_xlws.Range[_Spalte_Gewerk_ausgewählt.Zelle, _xlws_Zeilennutzung.Zelle]);
                ((Range)r.EntireRow).Select();
                ((Range)r.EntireRow).Delete();

                // The bottom border is drawn on a range starting at the last firm row and reaching
                // seven columns further right.
                SYVELIO.xlsZellnavi _xlZellnavi_Ende = new SYVELIO.xlsZellnavi(_Spalte_Gewerk_ausgewählt.gehexZeilenweiter(-1));

                _xlra = (Range)_xlws.Range[_Spalte_Gewerk_ausgewählt.Zelle, _xlZellnavi_Ende.gehexSpaltenweiter(7)];
                excelrandunten();

                _xlra = (Range)_xlws.Range["A1", Type.Missing];
                _xlra.Select();
                _xlws.Application.WindowState = Microsoft.Office.Interop.Excel.XlWindowState.xlMaximized;
            }

                else
                    _xlws.Delete();

                return true;
        }

        /// <summary>
        /// Creates one sheet per firm with single ratings by copying "Einzelb", then fills one
        /// column per rating from the column template on "Einzelb_ersetze". Firms with no ratings
        /// get no sheet.
        /// </summary>
        bool Schreibe_Firmen_Einzelbewertungen()
        {
            // The warning counts all rows returned by the single-rating query, not the ratings per
            // firm.
            if (_orcl.AbfragenDict["EinzelbewertungenFIRMA"].Keys.Count() > 40)
                SYVELIO.MeldungsFenster.Zeigen("Achtung, es werden " + _orcl.AbfragenDict["EinzelbewertungenFIRMA"].Keys.Count().ToString() + " Einzelbewertungen geschrieben." + Environment.NewLine + "Der Vorgang kann einige Minuten dauern!");
            foreach (var item in _firmeneinzelbewertungen)
            {
                if (item.Value.Count() != 0)
                {
                    _xlws = (Worksheet)Exceldatei_temp.Arbeitsbuch.Worksheets["Einzelb"];
                    _xlws.Select();
                    // Kopiere die Worksheet "Einzelb"
                    ((Microsoft.Office.Interop.Excel.Worksheet)_xlws).Copy(Type.Missing, (Worksheet)Exceldatei_temp.Arbeitsbuch.Worksheets["Einzelb"]);
                    // Excel names a copied sheet by appending " (2)", which is how the new copy is
                    // found here.
                    _xlws = (Worksheet)Exceldatei_temp.Arbeitsbuch.Worksheets["Einzelb (2)"];
                    _xlws.Select();

                    // Excel allows sheet names of at most 31 characters; "EB_" plus at most 28
                    // characters of the firm name stays within that.
                    if (item.Value.First().Value["FIRMA"].ToString().Length > 28)
                        _xlws.Name = "EB_" + item.Value.First().Value["FIRMA"].ToString().Substring(0, 28);
                    else
                        _xlws.Name = "EB_" + item.Value.First().Value["FIRMA"].ToString();

                    // Bereich Spalten kopieren kopieren aus dem Ersetze-Blatt in das Zielblatt

                    
                    var sourceRange = ((Microsoft.Office.Interop.Excel.Range)((Microsoft.Office.Interop.Excel.Worksheet)Exceldatei_temp.Arbeitsbuch.Worksheets["Einzelb_ersetze"]).Range["B3", Type.Missing]).EntireColumn;
                    // Rating columns start at column B and move one column right per rating.
                    SYVELIO.xlsZellnavi _xlZNavi = new SYVELIO.xlsZellnavi("B3");
                    var destinationRange = ((Microsoft.Office.Interop.Excel.Range)_xlws.Range[_xlZNavi.Zelle, Type.Missing]).EntireColumn;

                    foreach (var e in item.Value)
                    {
                        // Each rating first gets a fresh copy of the template column, so its PH_
                        // markers can be replaced.
                        sourceRange.EntireColumn.Copy(destinationRange);

                        foreach (var f in e.Value)
                        {
                            destinationRange.NumberFormat = "0.0";
                            // Markers are matched as whole cells and case-sensitively, e.g.
                            // PH_FIRMA for column FIRMA; the leading apostrophe makes Excel keep
                            // the value as text.
                            destinationRange.Replace("PH_" + f.Key, "'" + f.Value, XlLookAt.xlWhole, XlSearchOrder.xlByColumns, true, true,true, Type.Missing);
                        }

                        // The next destination column is taken from the navigator after moving it
                        // one column to the right.
                        destinationRange = (Microsoft.Office.Interop.Excel.Range)_xlws.Range[_xlZNavi.gehexSpaltenweiter(1), Type.Missing].EntireColumn;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Writes a two-column list of Baubeauftragte and their rating counts starting at the
        /// PH_BBSTART cell, adds borders and a sum formula; the sheet is deleted when no
        /// Baubeauftragte row was read.
        /// </summary>
        bool Schreibe_Baubeauftragte_Statistiken()
        {
            SYVELIO.xlsZellnavi _xlws_Zeilennutzung = new SYVELIO.xlsZellnavi("A1");


                _proto.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "-------------" + Environment.NewLine +"BBStatistiken schreiben" + Environment.NewLine + "-------------", false, true, 1));

                _xlws = (Worksheet)Exceldatei_temp.Arbeitsbuch.Worksheets["Baubeauftragte"];
                        _xlws.Select();
                        if (_bbliste.Count() > 0)
                {
                    _xlws.Cells.Replace("PH_JAHR", _jahr_ausgewählt);

                    _xlra = (Range)_xlws.Cells.Find("PH_BBSTART", Type.Missing, Type.Missing, Type.Missing, Type.Missing, XlSearchDirection.xlNext, Type.Missing, Type.Missing, Type.Missing);
                    // Start cell of the list; one column to the right is the first count cell,
                    // which later starts the sum range.
                    SYVELIO.xlsZellnavi _Spalte_Gewerk_ausgewählt = new SYVELIO.xlsZellnavi(_xlra.get_Address(Type.Missing, Type.Missing, XlReferenceStyle.xlA1,Type.Missing,Type.Missing).Replace("$",""));
                    
                    _Spalte_Gewerk_ausgewählt.gehexSpaltenweiter(1);
                    Console.WriteLine(_xlra.Column + _xlra.Row);
                    // The navigator is moved to the PH_BBSTART cell, and that cell is overwritten
                    // by the first name.
                    _xlws_Zeilennutzung.geheZuSpaltex(_xlws_Zeilennutzung.GetExcelColumnName(_xlra.Column));
                    _xlws_Zeilennutzung.geheZuZeilex(_xlra.Row);

                    int _zähler = 0;
                    foreach (var _item in _bbliste)
                    {

                        // Each entry writes the name with a left border and the count one column
                        // right with a right border, then steps down a row and back left. Example:
                        // start A5 with two entries fills A5/B5 and A6/B6 and leaves the navigator
                        // at A7.
                        _xlra = (Range)_xlws.Range[_xlws_Zeilennutzung.Zelle,Type.Missing];
                        _xlra.FormulaR1C1 = _item.Key;
                        excelrandlinks();

                        _xlws_Zeilennutzung.gehexSpaltenweiter(1);
                        _xlra = (Range)_xlws.Range[_xlws_Zeilennutzung.Zelle, Type.Missing];
                        _xlra.FormulaR1C1 = _item.Value.AnzahlBewertungen;
                        excelrandrechts();

                        _xlws_Zeilennutzung.gehexZeilenweiter(1);
                        _xlws_Zeilennutzung.gehexSpaltenweiter(-1);
                        Console.WriteLine(_item.Key + " " + _item.Value.AnzahlBewertungen);
                        _zähler = _zähler + 1;
                        
                        _xlra = (Range)_xlws.Range[_xlws_Zeilennutzung.Zelle, Type.Missing];
                    }
                    // After the loop _xlra is the cell below the last name, which is cleared.
                    _xlra.FormulaR1C1 = "";
                    SYVELIO.xlsZellnavi _xlZellnavi_Ende = new SYVELIO.xlsZellnavi(_xlws_Zeilennutzung.gehexZeilenweiter(-1));

                    _xlra = (Range)_xlws.Range[_xlws_Zeilennutzung.Zelle, _xlZellnavi_Ende.gehexSpaltenweiter(1)];


                    excelrandrechts();
                    excelrandlinks();
                    excelrandunten();

                    _xlws_Zeilennutzung.gehexSpaltenweiter(1);
                    // The sum formula uses the German function name SUMME and spans from the first
                    // count cell to the navigator's cell.
                    _xlws.Cells.Replace("PH_SUMME_BEWERTUNGEN", @"=SUMME(" + _Spalte_Gewerk_ausgewählt.Zelle + @":" + _xlws_Zeilennutzung.Zelle + @")");

                }

                else
                    _xlws.Delete();


            return true;
        }

        /// <summary>
        /// Runs the stored refresh script on the Orcl connection before reading statistics.
        /// </summary>
        internal bool Aktualisiere_Datenbasis()
        {
            string _orclScript = _mdb.AbfragenDict["ScripteBewertStat"]["Baustellenbewertungen > Datenbasis refreshen"]["Wert"];
            _orcl.ScriptAusführen(_orclScript);
            // On a failed script the error is logged and the method returns false.
            if (!_orcl.Status)
            {
                _proto.Meldungsliste.AddRange(_orcl.Meldungsliste);
                return beendenmitFehlermeldung("Datenbasis konnte nicht aktualisiert werden - Fehler beim Ausführen der Oracle-Scripte");
            }
            return true;
        }

        /// <summary>
        /// Reads firm statistics for the chosen year through the stored query named by
        /// SQLBezeichner and groups the rows by selected firm into _firmen_Dict.
        /// </summary>
        internal bool Lese_Firmen_Statistiken(string SQLBezeichner)
        {
            string Abfragebezeichner = "StatistikdatenFIRMA";
            string sql = _mdb.AbfragenDict["ScripteBewertStat"][SQLBezeichner]["Wert"];
            sql = sql.Replace("PH_JAHR", _jahr_ausgewählt);
            // Each list call also removes "Alle" from the form's list, so later loops over these
            // lists see only real values.
            sql = sql.Replace("PH_ARTEN", _ausgewählte_werte_ToString(Form_BSBStat.ausgewaehlte_arten));
            sql = sql.Replace("PH_FIRMEN", _ausgewählte_werte_ToString(Form_BSBStat.ausgewaehlte_firmen));
            sql = sql.Replace("PH_GEWERKE", _ausgewählte_werte_ToString(Form_BSBStat.ausgewaehlte_gewerke));


            _proto.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("Ü1","Lese_Firmen_Statistiken"));
            _proto.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(sql));
            // A failed query is logged and the method returns false.
            if (!_orcl.Abfrage(Abfragebezeichner, sql, "ID"))
                return beendenmitFehlermeldung("Fehler beim Lesen der Statistik-Daten");
            _proto.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("Eingelesene Werte Firmendaten"));
            _proto.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("-------------------"));
            // Cleared first so a repeated call does not hit duplicate keys in Add.
            _firmen_Dict.Clear();
            foreach (var firma in Form_BSBStat.ausgewaehlte_firmen)
            {                
                // Rows are filtered in memory again by year and firm; a selected firm with no rows
                // still gets an empty list.
                var zeilenDerFirma = _orcl.AbfragenDict[Abfragebezeichner].Values.Where(x => x["JAHR"] == _jahr_ausgewählt && x["FIRMA"] == firma);
 
                List<Datensatz> lst = new List<Datensatz>();
                foreach (var item in zeilenDerFirma)
                    lst.Add(erzeuge_Firma_Datensatz(item));
                _firmen_Dict.Add(firma, lst);                    
            }
       
            return true;
        }

        /// <summary>
        /// Runs the given single-rating query and sorts its rows under "firm;year" keys, one entry
        /// per selected firm.
        /// </summary>
        internal bool Lese_Firmen_Einzelbewertunge(string Script)
        {
            string Abfragebezeichner = "EinzelbewertungenFIRMA";

            _proto.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(Script));
            if (!_orcl.Abfrage(Abfragebezeichner, Script, "IDFELDFIRMENEINZELBEWERTUNG"))
                return beendenmitFehlermeldung("Fehler beim Lesen der Statistik-Daten");
            _proto.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("Eingelesene Werte Firmendaten"));
            _proto.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("-------------------"));
            // Keys are built for all selected firms first, so firms without ratings still have an
            // empty entry; the dictionary is not cleared, so a second call adding the same key
            // would throw.
            foreach (string item in Form_BSBStat.ausgewaehlte_firmen)
                _firmeneinzelbewertungen.Add(item + ";" + _jahr_ausgewählt, new Dictionary<string, Dictionary<string, string>>() );

            foreach (var item in _orcl.AbfragenDict[Abfragebezeichner])
            {
                string schlüssel = item.Value["FIRMA"] + ";" + _jahr_ausgewählt;
                // Rows of firms not selected are skipped; a repeated ID_GUID within one firm makes
                // Add throw.
                if (Form_BSBStat.ausgewaehlte_firmen.Contains(item.Value["FIRMA"]))
                    _firmeneinzelbewertungen[schlüssel].Add(item.Value["ID_GUID"], item.Value);
            }

            return true;
        }

        /// <summary>
        /// Reads the Baubeauftragte statistics through the SQL stored in BBStatSQL and keeps one
        /// row per selected Baubeauftragter for the chosen year.
        /// </summary>
        internal bool Lese_Baubeauftragte_Statistiken(string SQLBezeichner)
        {
            string Abfragebezeichner = "StatistikdatenBAUBEAUFTRAGTE";
            string sql = _mdb.AbfragenDict["BBStatSQL"].First().Value["SQL"];

            _proto.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(sql));
            if (!_orcl.Abfrage(Abfragebezeichner, sql, "ID"))
                return beendenmitFehlermeldung("Fehler beim Lesen der Statistik-Daten (Baubeauftragte)");
            _proto.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("Eingelesene Werte Baubeauftragte"));
            _proto.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("-------------------"));
            _bbliste.Clear();
            foreach (string bb in Form_BSBStat.ausgewaehlte_bbs)
            {
                var zeilenDesBaubeauftragten = _orcl.AbfragenDict[Abfragebezeichner].Values.Where(x => x["JAHR"] == _jahr_ausgewählt && x["BAUBEAUFTRAGTER"] == bb);
                // Each Baubeauftragter may have only one matching row for the year; a second row
                // with the same name makes Add throw.
                foreach (var item in zeilenDesBaubeauftragten)
                    _bbliste.Add(bb, erzeuge_BB_Datensatz(item));
            }
            return true;
        }

        /// <summary>
        /// Maps an Orcl result row to a firm Datensatz; the row must contain all six columns or the
        /// indexer throws.
        /// </summary>
        private Datensatz erzeuge_Firma_Datensatz(Dictionary<string, string> item)
        {
            return new Datensatz()
            {
                // Felder
                Firma = item["FIRMA"],
                Jahr = item["JAHR"],
                Gewerk = item["GEWERK"],
                AnzahlBewertungen = item["ANZ_BEWERTUNGEN"],
                Note = item["DURCHSCHNITTSNOTE"],
                Sortierung = item["SORTGEWERK"]
            };
        }

        private Datensatz erzeuge_BB_Datensatz(Dictionary<string, string> item)
        {
            return new Datensatz()
            {
                // Felder
                Baubeauftragter = item["BAUBEAUFTRAGTER"],
                Jahr = item["JAHR"],
                AnzahlBewertungen = item["ANZAHL_BEWERTUNGEN"],
            };
        }


       
        /// <summary>
        /// Copies the workbook template to a file named BaustellenPrüfStat_temp, overwriting any
        /// earlier copy, and opens it; on failure the collected copy messages are logged.
        /// </summary>
        bool excelvorlageKopierenUndKopieÖffnen (out SYVELIO.ExcelDatei Exceldatei_temp)
        {
            _proto.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Excel-Vorlage wird kopiert", false, true, 1));
            SYVELIO.Vorlagenverwaltung _vorlage = new SYVELIO.Vorlagenverwaltung();
            _vorlage.Datei = new FileInfo(Directory.GetCurrentDirectory() + @"\Vorlagen\Koordinierungsmaßnahmen\Vorlage_BaustellenPrüfStat.xlsx");
            Exceldatei_temp = _vorlage.datErstelleKopieUeberschreibeAlteDatei("BaustellenPrüfStat_temp");

            if (!_vorlage.Status)
            {
                _proto.Meldungsliste.AddRange(_vorlage.Meldungsliste);
                return beendenmitFehlermeldung(_proto.AbschlussmeldungenBeiAbbruch());
            }

            Exceldatei_temp.OeffneXlDateiFormelnDeaktiviertKommaAlsDezimaltrennzeichen();
            return true;
        }

        /// <summary>
        /// Draws a continuous left edge on _xlra; the caller must set _xlra to the target range
        /// first.
        /// </summary>
        void excelrandlinks()
        {
            _xlra.Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            _xlra.Borders[XlBordersIndex.xlEdgeLeft].Weight = _excelrahmenstärke;
        }


        void excelrandrechts()
        {
            _xlra.Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            _xlra.Borders[XlBordersIndex.xlEdgeRight].Weight = _excelrahmenstärke;
        }

        void excelrandunten()
        {
            _xlra.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            _xlra.Borders[XlBordersIndex.xlEdgeBottom].Weight = _excelrahmenstärke;
        }

        /// <summary>
        /// Writes a rounded average formula into the firm's average cell; RUNDEN and MITTELWERT are
        /// the German names of ROUND and AVERAGE, rounding to one decimal.
        /// </summary>
        void excel_firmen_FormelMittelwert(string bereich, string zähler)
        {
            try
            {
                _xlws.Cells.Replace("PH_GEWERKE_SCHNITT_NOTE" + zähler, "=RUNDEN((MITTELWERT(" + bereich + "));1)");
            }
            catch (Exception)
            {
                _proto.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Fehler beim Eingeben der Formel"));
            }

        }

        /// <summary>
        /// Logs the message through the shared end routine and resets the cursor; it always returns
        /// false so callers can write return beendenmitFehlermeldung(...).
        /// </summary>
        private bool beendenmitFehlermeldung(string Fehlermeldung)
        {
            _proto.Meldungsliste.Add(Allgemeines.EndeMitFehlermeldungUndProtokollierung(Fehlermeldung, _proto, _orcl, _mdb));
            Cursor.Current = Cursors.Default;
            return false;
        }

        /// <summary>
        /// Same as beendenmitFehlermeldung but uses the end routine without an error message; also
        /// returns false.
        /// </summary>
        private bool beendenohneFehlermeldung(string Fehlermeldung)
        {
            _proto.Meldungsliste.Add(Allgemeines.EndeOhneFehlermeldungMitProtokollierung(Fehlermeldung, _proto, _orcl, _mdb));
            Cursor.Current = Cursors.Default;
            return false;
        }

        /// <summary>
        /// Closes both connections and shows the text only if it is not empty; returns true.
        /// </summary>
        private bool beendenmitErfolgsmeldung(string Fehlermeldung)
        {
            _mdb.VerbSchliessen();
            _orcl.VerbSchliessen();
            if (Fehlermeldung != "")
                SYVELIO.MeldungsFenster.Zeigen(Fehlermeldung);
            return true;
        }

        /// <summary>
        /// Turns a selection into a quoted SQL list and removes "Alle" from the passed list itself.
        /// Example: ["Alle", "Gas", "O'Neil"] gives 'Gas','O''Neil'; only "Alle" gives ''.
        /// </summary>
        private string _ausgewählte_werte_ToString(List<string> ausgewaehlte_werte)
        {
            ausgewaehlte_werte.Remove("Alle");
            // Single quotes inside values are doubled so each value stays one SQL string literal.
            string ausgewaehlte_werte_mit_komma = string.Join("','", ausgewaehlte_werte.Select(w => w == null ? null : w.Replace("'", "''")));
            ausgewaehlte_werte_mit_komma = @"'" + ausgewaehlte_werte_mit_komma + @"'";
            return ausgewaehlte_werte_mit_komma;
        }

    }
}
