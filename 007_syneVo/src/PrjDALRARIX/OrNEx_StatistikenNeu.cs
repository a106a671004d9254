/*
 * Builds a monthly statistics workbook. It rejects a month in the future, then reads the table
 * definitions and the template path from a database opened through an ODBC name. It copies and
 * opens the Excel template and fills its sheets from Oracle queries. The _mdb and _orcl objects
 * hold every query result in AbfragenDict, indexed by query name, then key column value, then
 * column name. Cell positions come from parameter rows whose TYP names a position and whose ZELLE
 * holds the cell. The chart step reads the clerk results that the clerk report step loads, so the
 * steps must run in the order Exportiere uses.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

using Microsoft.Office.Interop.Excel;
using xl = Microsoft.Office.Interop.Excel;

using SYVELIO;
using static SYVELIO.Datenbankfunktionen;
using System.Windows.Forms;

namespace PrjDALRARIX
{
    public partial class OrNEx_Statistiken
    {
        #region deklarationen

        /// <summary>
        /// Supplies the German month names used in headings and in the month row key read by
        /// ErstelleBearbeiterGrafiken.
        /// </summary>
        Datumsfunktionen datfunc = new Datumsfunktionen();
        /// <summary>
        /// Write position shared with SchreibeInbetriebnahmestatistik, which moves it across the
        /// data rows and then replaces it with the year-info cell.
        /// </summary>
        xlsZellnavi _schreibzelle = new xlsZellnavi();
        /// <summary>
        /// Column order for a monthly record; every name must be a column of the clerk query
        /// results, because each value is looked up by name.
        /// </summary>
        List<string> _spaltenreihenfole_monatsberichte;
        /// <summary>
        /// Column order for one Neuinstallationen row; each entry must be a column returned by that
        /// year's Neuinstallationen query.
        /// </summary>
        List<string> _spaltenreihenfolge_neuistallationen;
        /// <summary>
        /// Created in Exportiere; its "Tabellen" result supplies the SQL text for every statistic
        /// and its "Vorlage" result supplies the template path.
        /// </summary>
        SYVELIO.Datenbankfunktionen.mdb _mdb;
        /// <summary>
        /// Created in Exportiere with a connection string read through _mdb; each step stores its
        /// parameter rows and data rows here under its own query name.
        /// </summary>
        SYVELIO.Datenbankfunktionen.Orcl _orcl;
        /// <summary>
        /// The opened template copy; every worksheet lookup goes through its Applikation.
        /// </summary>
        ExcelDatei x_Ziel;

        /// <summary>
        /// Set once in the constructor from the "month;year" argument.
        /// </summary>
        int _monat;
        int _jahr;
        /// <summary>
        /// Computed on each read; combined with _jahr it forms the MONAT key of the reporting
        /// month's row in the clerk results.
        /// </summary>
        string _monatsname { get { return datfunc.HoleMonatsNamenDeutsch(_monat); } }

        #endregion deklarationen

        public OrNEx_Statistiken(string monatjahr)
        {
            // Both lines keep one capture group of "month;year", so "3;2024" gives _jahr 2024 and
            // _monat 3. Input that doesn't match the pattern passes through unchanged, and
            // Convert.ToInt32 then throws a FormatException.
            _jahr = Convert.ToInt32(Regex.Replace(monatjahr, "^(\\d+);(\\d+)$", "$2"));
            _monat = Convert.ToInt32(Regex.Replace(monatjahr, "^(\\d+);(\\d+)$", "$1"));
            _spaltenreihenfole_monatsberichte = new List<string> { "MONAT", "VERDICHTUNGEN", "NEUBAUTEN", "ERWEITERUNGEN", "SUMME", "VERDICHTUNGEN_GJ", "NEUBAUTEN_GJ", "ERWEITERUNGEN_GJ", "SUMME_GJ" };
            _spaltenreihenfolge_neuistallationen = new List<string> { "MONAT", "NEUINSTALLATIONEN", "KW", "INAKTIVE", "KW_AUSINAKTIV", "VERTRAEGE" };
            // Each key identifies a clerk in query ids and parameter TYP names; its value is a
            // salutation that goes in front of the key in sheet names and headings.
            _bearbeiternamen = new Dictionary<string, string> { { "Mustermann", "Herr" }, { "Musterfrau", "Frau" }, { "DALRARIX-EB", "" } };
        }
        /// <summary>
        /// oracle_Datenbank is the name used to look up the Oracle connection string. The method
        /// returns false for a future month, a failed read, a failed template copy, a failed open,
        /// or any failed writing step.
        /// </summary>
        public bool Exportiere(string oracle_Datenbank)
        {
            Cursor.Current = Cursors.WaitCursor;
            System.DateTime heute = DateTime.Now;
            // falscher Monat
            if (_jahr > heute.Year || (_jahr == heute.Year && _monat > heute.Month))
            {
                // The year is checked first, then the month within the current year. For example,
                // in March 2024 the argument "4;2024" is rejected and "12;2023" is accepted.
                MeldungsFenster.Zeigen("Für einen Zeitraum in der Zukunft können keine Statistiken erstellt werden!");
                return false;
            }

            bool erfolg = true;

            // ODBC data source name for the database that holds the table definitions and
            // parameters.
            string odbc_Name = "LORBEVEL";
            _mdb = new mdb(odbc_Name);
            // The Oracle connection string is not given directly; it is read from _mdb under the
            // given database name.
            _orcl = new Orcl(_mdb.HoleVerbindungsstring(oracle_Datenbank));
            Hausanschlussangebote.Adresse_Angebote_neu hÜAngebote = new Hausanschlussangebote.Adresse_Angebote_neu(); ;

            try
            {
                // The LIKE pattern is a prefix match, so all statistic definitions are loaded,
                // keyed by Id. Later lookups need the exact Ids, including the year-specific
                // Neuinstallationen entry.
                _mdb.Abfrage("Tabellen", $"SELECT * FROM T_Sachdaten_Tabellen WHERE Id LIKE 'Gas > DALRARIX > Statistiken%'", "Id");
                // Keyed by NAME, so the template path is read below under the parameter name and
                // its "Wert" column.
                _mdb.Abfrage("Vorlage", $"SELECT * FROM T_Allgemeine_Parameter WHERE NAME = 'DALRARIX > Statistiken > Vorlagenpfad'", "NAME");
            }
            catch (Exception ex)
            {
                // The exception is appended whole, so the message shows its type, text and stack
                // trace; the database connection is closed before returning.
                string meldung = "Fehler beim Lesen der Statistikdaten oder beim Verbinden mit Oracle:\n\n" + ex;
                MeldungsFenster.Zeigen(meldung);
                _mdb.connUDV.Close();
                _mdb.connUDV.Dispose();
                return false;
            }
            // erstellt die Kopie unter dem richtigen Namen
            var vorlagenkopie = new Vorlagenverwaltung() { Datei = new FileInfo(_mdb.AbfragenDict["Vorlage"]["DALRARIX > Statistiken > Vorlagenpfad"]["Wert"]) };
            // The copy is named by year and zero-padded month, e.g. 2024 and 3 give
            // "DALRARIX_Statistiken_2024_03", so running the same month again replaces the earlier
            // file.
            var xle_Vorlage = vorlagenkopie.datErstelleKopieUeberschreibeAlteDatei($"DALRARIX_Statistiken_{_jahr}_{_monat.ToString().PadLeft(2, '0')}");

            // A false Status means the copy couldn't be created; the workbook is closed before
            // aborting.
            if (!xle_Vorlage.Status)
            {
                MeldungsFenster.Zeigen($"Fehler beim Erstellen der Vorlagenkopie\n");
                xle_Vorlage.Arbeitsbuch.Close();
                return false;
            }

            // The copy is reopened through ExcelDatei, which provides the Applikation that all
            // later steps use.
            x_Ziel = new ExcelDatei(xle_Vorlage.DateiInfo);

            // If the copy fails to open, the export stops before any sheet is written.
            if (!x_Ziel.OeffneXlDateiFormelnDeaktiviertKommaAlsDezimaltrennzeichen())
            {
                MeldungsFenster.Zeigen($"Öffnen von {x_Ziel.DateiInfo.FullName}nicht erfolgreich\nProgrammabbruch");
                return false;
            }
            // Automatic calculation lets the template's formulas update as cells are written; the
            // application is shown to the user while filling.
            x_Ziel.Applikation.Calculation = XlCalculation.xlCalculationAutomatic;
            x_Ziel.Applikation.Visible = true;

            // The order matters: SchreibeBearbeiterbericht loads the clerk query results that
            // ErstelleBearbeiterGrafiken reads. A step runs only if the previous one succeeded,
            // and Exportiere returns false when a step fails.
            erfolg = SchreibeInbetriebnahmestatistik()
                && SchreibeMonatsbericht()
                && SchreibeBearbeiterbericht()
                && ErstelleBearbeiterGrafiken();
            return erfolg;
        }

        /// <summary>
        /// Schreibt alle Zählerstatistiken zum gewölten Monat in das daführ vorgesehene Langzeitarbeitsblatt in der Vorlage
        /// </summary>
        private bool SchreibeInbetriebnahmestatistik()
        {
            // This one string is used as the parameter sheet name, the table definition suffix,
            // the query name and the worksheet name, so all four must be "Neuinstallationen".
            string statistikart = "Neuinstallationen";

            // holt die Parameter für diese Datentabelle
            _orcl.Abfrage($"Statistik-Parameter {statistikart}", $"SELECT * FROM T_DALRARIX_BASIS_STATISTIK_PARAS WHERE ARBEITSBLATT = '{statistikart}'", "TYP");

            // holt den SQL-Teil für diese Statistik-Art
            string abfrage = _mdb.AbfragenDict["Tabellen"][$"Gas > DALRARIX > Statistiken {_jahr} > {statistikart}"]["SQL"];

            // führt die Abfrage auf der Oracle-Datenbank aus
            if (!_orcl.Abfrage(statistikart, abfrage, "MONAT"))
            {
                // On a failed query both connections are closed, so no later step can run in this
                // export.
                MeldungsFenster.Zeigen($"Fehler bei der Abfrage der Daten für die Statistiken der {statistikart}\r\n\r\n{abfrage}");
                _mdb.VerbSchliessen();
                _orcl.VerbSchliessen();
                return false;
            }
            Worksheet xlw = (Worksheet)x_Ziel.Applikation.Worksheets[statistikart];
            xlw.Select(true);
            // zn keeps the data start cell so that each new row can return to its column, while
            // _schreibzelle moves across the row.
            xlsZellnavi zn = new xlsZellnavi(_orcl.AbfragenDict[$"Statistik-Parameter {statistikart}"]["Datenstart"]["ZELLE"]);
            _schreibzelle.Zelle = zn.Zelle;
            _xlra = xlw[_schreibzelle.Zelle];
            string s;

            // Schreibe Daten aud der Orcl-DB in Zellen eintragen
            foreach (Dictionary<string, string> sa in _orcl.AbfragenDict[statistikart].Values)
            {
                // Each record fills one row of six cells in list order; after the row, the cursor
                // returns to the start column one row lower. Records appear in the order of the
                // result keyed by MONAT.
                foreach (string spalte in _spaltenreihenfolge_neuistallationen)
                {
                    Console.WriteLine(sa[spalte]);
                    _xlra = xlw[_schreibzelle.Zelle];
                    // Values go in through the local formula property, so a value beginning with
                    // "=" is entered as a formula in Excel's local notation.
                    _xlra.FormulaR1C1Local = sa[spalte];
                    _schreibzelle.gehexSpaltenweiter(1);
                }
                // at the begining of the line
                _schreibzelle.geheZuSpaltex(zn.Spalte);
                _schreibzelle.gehexZeilenweiter(1);
            }
            // Jahresausweis mit Jahreswert füllen
            _schreibzelle = new xlsZellnavi(_orcl.AbfragenDict[$"Statistik-Parameter {statistikart}"]["Jahresinfo"]["ZELLE"]);
            _xlra = xlw[_schreibzelle.Zelle];
            // The cell must already hold text; every "JAHR" in it is replaced with the year, so
            // "Stand JAHR" becomes "Stand 2024".
            s = _xlra.Value.ToString();
            string jaInfo = System.Text.RegularExpressions.Regex.Replace(s, "JAHR", _jahr.ToString());
            _xlra.FormulaR1C1Local = jaInfo;
            return true;
        }
        /// <summary>
        /// Erstellt mit dem Tabellenblatt der Bearbeitergrafiken je Bearbeiter eine Kopie,
        /// Erstellt die richtige Tabelle in einem Diagrammblatt und fügt das auch die Datenblätter.
        /// </summary>
        private bool ErstelleBearbeiterGrafiken()
        {
            string statistikart = "Bearbeitergrafiken";

            // holt die Parameter für diese Datentabelle
            _orcl.Abfrage($"Statistik-Parameter {statistikart}", $"SELECT * FROM T_DALRARIX_BASIS_STATISTIK_PARAS WHERE ARBEITSBLATT = '{statistikart}'", "TYP");

            // holt den SQL-Teil für diese Statistik-Art
            string statement = _mdb.AbfragenDict["Tabellen"][$"Gas > DALRARIX > Statistiken > Bearbeiter > Monate"]["SQL"];
            System.Console.WriteLine(_mdb.AbfragenDict["Tabellen"][$"Gas > DALRARIX > Statistiken > Bearbeiter > Monate"]["SQL_MutterIdKlausel"]);
            string abfrage = "";
            // fordert die Datentabellen für alle Bearbeiter im Ursprungs-Datenquell-Diagrammblatt
            foreach (string x in _bearbeiternamen.Keys)
            {
                // string.Replace is literal, so the caret is part of the placeholder. Each clerk's
                // query is filtered on MUTTERID "key;year" and stored as
                // "Bearbeitergrafiken_{key}", keyed by MONAT.
                abfrage = statement.Replace("^MutterIdKlausel", $"AND MONATJAHR.MUTTERID IN ('{x};{_jahr}') ");
                if (!_orcl.Abfrage($"{statistikart}_{x}", abfrage, "MONAT"))
                {
                    MeldungsFenster.Zeigen($"Fehler bei der Abfrage der Daten für die {statistikart}\r\n\r\n{abfrage}");
                    _mdb.VerbSchliessen();
                    _orcl.VerbSchliessen();
                    return false;
                }
            }

            // This template chart sheet is copied once per clerk and then deleted at the end.
            Worksheet xlw = (Worksheet)x_Ziel.Applikation.Worksheets[statistikart];
            xlw.Select(true);

            // 1. kopiert je Bearbeiter das Diagrammblatt ans Ende des Arbeitsmappe
            // 2. änder den Copy-Wert um bei Veränderungen bei der Kopie zu bleiben
            // 3. verändert den Namen mit dem Bearbeiternamen aus der Tabelle
            // 4. ändert die Überschriften des Diagrammes
            // 5. fügt die Daten ein
            foreach (KeyValuePair<string, string> bearb in _bearbeiternamen)
            {
                // kopiert as Arbeitsblatt anhängen
                xlw = (Worksheet)x_Ziel.Applikation.Worksheets[statistikart];
                Worksheet worksheet = xlw;
                // Worksheet.Copy with one sheet argument inserts the copy before "Übersicht
                // Verträge", and Excel names it "Bearbeitergrafiken (2)". The rename below must
                // happen before the next copy, or the next lookup by that name would find the
                // earlier copy.
                worksheet.Copy((Worksheet)x_Ziel.Applikation.Worksheets["Übersicht Verträge"]);
                // kpopiertes Blatt auswählen und Quell-Datenblatt ändern
                xlw = (Worksheet)x_Ziel.Applikation.Worksheets[statistikart + " (2)"];
                xlw.Select(Type.Missing);
                // For "DALRARIX-EB" the salutation is empty, so Trim removes the leading space and
                // the sheet is named just "DALRARIX-EB".
                xlw.Name = string.Concat(bearb.Value, " ", bearb.Key).Trim();

                // Überschrift ändern im Ardenblatt
                xlsZellnavi zn = new xlsZellnavi(_orcl.AbfragenDict[$"Statistik-Parameter {statistikart}"]["Überschrift1"]["ZELLE"]);
                _xlra = xlw[zn.Zelle];
                _xlra.FormulaR1C1 = String.Concat(bearb.Value, " ", bearb.Key).Trim();
                // Textinfos im Grafikblatt ändern
                zn = new xlsZellnavi(_orcl.AbfragenDict[$"Statistik-Parameter {statistikart}"]["Grafiktitel_Berichtsmonat"]["ZELLE"]);
                _xlra = xlw[zn.Zelle];
                // The chart title cells receive the reporting month name and "Jahresüberblick
                // {year}".
                _xlra.FormulaR1C1 = datfunc.HoleMonatsNamenDeutsch(_monat);
                zn = new xlsZellnavi(_orcl.AbfragenDict[$"Statistik-Parameter {statistikart}"]["Grafiktitel_Jahr"]["ZELLE"]);
                _xlra = xlw[zn.Zelle];
                _xlra.FormulaR1C1 = $"Jahresüberblick {_jahr}";

                // The cursor is set one row above the data start, so the move back to the start
                // column and down one row below puts the first write on the data start cell
                // itself.
                xlsZellnavi schreibzelle = new xlsZellnavi(_orcl.AbfragenDict[$"Statistik-Parameter {statistikart}"]["Datenstart_Berichtsmonat"]["ZELLE"]);
                zn.Zelle = schreibzelle.Zelle;
                zn.gehexZeilenweiter(-1);
                _xlra = xlw[zn.Zelle];

                // Daten schreiben
                Dictionary<string, string> ds = _orcl.AbfragenDict[$"Bearbeiterberichte_{bearb.Key}"][$"{_monatsname} {_jahr}"];

                // at the begining of the line
                zn.geheZuSpaltex(schreibzelle.Spalte);
                zn.gehexZeilenweiter(1);
                // ds is the row of the Bearbeiterberichte_{key} results whose MONAT value is
                // "<month name> <year>", loaded by SchreibeBearbeiterbericht. Here values run down
                // a column, one cell per listed name, not across a row.
                foreach (string spalte in _spaltenreihenfole_monatsberichte)
                {
                    try
                    {
                        _xlra = xlw[zn.Zelle];
                        // A missing column makes the indexer throw; the catch shows a message and
                        // stops the export with false.
                        _xlra.FormulaR1C1 = ds[spalte];
                        zn.gehexZeilenweiter(1);
                    }
                    catch
                    {
                        MeldungsFenster.Zeigen($"Öffnen von {x_Ziel.DateiInfo.FullName}nicht erfolgreich\nProgrammabbruch");
                        return false;
                    }
                }
            }
            // After all copies exist, the template sheet is removed, so only the per-clerk chart
            // sheets remain.
            xlw = (Worksheet)x_Ziel.Applikation.Worksheets[statistikart];
            // das ursprüngliche Diagrammblatt löschen
            xlw.Delete();
            return true;
        }
        /// <summary>
        /// Schreibt die Daten für alle Bearbeiter in die vorgesehenen Blätter in die Vorlagenkopie
        /// Der Teil für den Monatsbericht wird nicht behandelt, da nur bei diesem der Berichtsmonat besonders hervorgehoben werden soll
        /// </summary>
        private bool SchreibeBearbeiterbericht()
        {
            // holt die Parameter für diese Datentabelle
            _orcl.Abfrage($"Statistik-Parameter Bearbeiterberichte", $"SELECT * FROM T_DALRARIX_BASIS_STATISTIK_PARAS WHERE ARBEITSBLATT = 'Bearbeiterberichte'", "TYP");

            // holt den SQL-Teil für diese Statistik-Art
            string statement = _mdb.AbfragenDict["Tabellen"]["Gas > DALRARIX > Statistiken > Bearbeiter > Monate"]["SQL"];
            Console.WriteLine();
            string abfrage = "";
            // fordert die Datentabellen für alle Bearbeiter an
            foreach (string x in _bearbeiternamen.Keys)
            {
                // Two substitutions are made in order. "^MutterIdKlausel" becomes the
                // SQL_MutterIdKlausel text, then "^MutterId" inside it becomes the quoted id, for
                // example 'DALRARIX-EB;2024'. Reversing the order would also hit the longer
                // placeholder, because it starts with the same text.
                abfrage = statement.Replace("^MutterIdKlausel", _mdb.AbfragenDict["Tabellen"]["Gas > DALRARIX > Statistiken > Bearbeiter > Monate"]["SQL_MutterIdKlausel"]);
                abfrage = abfrage.Replace("^MutterId", $"'{x};{_jahr}'");
                // Results are kept per clerk under "Bearbeiterberichte_{key}", keyed by MONAT;
                // ErstelleBearbeiterGrafiken later reads the reporting month's row from here.
                if (!_orcl.Abfrage($"Bearbeiterberichte_{x}", abfrage, "MONAT"))
                {
                    MeldungsFenster.Zeigen($"Fehler bei der Abfrage der Daten für die Bearbeiterstatistiken\r\n\r\n{abfrage}");
                    _mdb.VerbSchliessen();
                    _orcl.VerbSchliessen();
                    return false;
                }
            }

            // All clerks are written into this one sheet, each block starting at its own
            // "{key}_Datenstart" cell.
            string blattMit_Vollabfrage = "Bearbeiterberichte";
            Worksheet xw = (Worksheet)x_Ziel.Applikation.Worksheets[blattMit_Vollabfrage];
            xw.Select(true);
            foreach (string bearb in _bearbeiternamen.Keys)
            {
                // Überschrift ändern
                xlsZellnavi zn = new xlsZellnavi(_orcl.AbfragenDict[$"Statistik-Parameter {blattMit_Vollabfrage}"][$"{bearb}_Überschrift1"]["ZELLE"]);
                // The heading cell given by "{key}_Überschrift1" is cleared to an empty string.
                _xlra = xw[zn.Zelle];
                _xlra.FormulaR1C1 = $"";
                // hole den Startpunkt für eine der Recordirieen
                Console.WriteLine(_orcl.AbfragenDict[$"Statistik-Parameter {blattMit_Vollabfrage}"][$"{bearb}_Datenstart"]["ZELLE"]);
                xlsZellnavi schreibzelle = new xlsZellnavi(_orcl.AbfragenDict[$"Statistik-Parameter {blattMit_Vollabfrage}"][$"{bearb}_Datenstart"]["ZELLE"]);
                zn = new xlsZellnavi(_orcl.AbfragenDict[$"Statistik-Parameter {blattMit_Vollabfrage}"][$"{bearb}_Datenstart"]["ZELLE"]);
                // As in the chart step, the cursor starts one row above the data start, and each
                // record moves down first.
                zn.gehexZeilenweiter(-1);
                _xlra = xw[zn.Zelle];

                // Daten schreiben
                foreach (Dictionary<string, string> monatSatz in _orcl.AbfragenDict[$"Bearbeiterberichte_{bearb}"].Values)
                {
                    // at the begining of the line
                    zn.geheZuSpaltex(schreibzelle.Spalte);
                    zn.gehexZeilenweiter(1);
                    // Each month record fills one row across the listed columns; a missing column
                    // stops the export through the catch below.
                    foreach (string spalte in _spaltenreihenfole_monatsberichte)
                    {
                        try
                        {
                            _xlra = xw[zn.Zelle];
                            _xlra.FormulaR1C1 = monatSatz[spalte];
                            zn.gehexSpaltenweiter(1);
                        }
                        catch
                        {
                            MeldungsFenster.Zeigen($"Öffnen von {x_Ziel.DateiInfo.FullName}nicht erfolgreich\nProgrammabbruch");
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Schreibt den Monatbericht-Datensatz
        /// </summary>
        private bool SchreibeMonatsbericht()
        {
            // holt die Parameter für diese Datentabelle
            _orcl.Abfrage($"Statistik-Parameter Monatsbericht", $"SELECT * FROM T_DALRARIX_BASIS_STATISTIK_PARAS WHERE ARBEITSBLATT = 'Monatsbericht'", "TYP");

            // holt den SQL-Teil für diese Statistik-Art
            string statement = _mdb.AbfragenDict["Tabellen"]["Gas > DALRARIX > Statistiken Rücklauf > Orte"]["SQL"];

            // restlichen Abfrageteile vervollstänidgenBetreibslagekennung
            statement = statement.Replace("^MutterIdKlausel", $"AND MUTTERID IN ('{_monat};{_jahr}') ");

            // holt die notwendigen Daten
            if (!_orcl.Abfrage("Gebietsstatistiken", statement, "ORT"))
            {
                // This query is filtered on MUTTERID "month;year", for example '3;2024', rather
                // than a clerk id. Its results are keyed by ORT, one record per place or summary
                // line.
                MeldungsFenster.Zeigen($"Fehler bei der Abfrage der Daten für die Gebietsstatistiken\r\n");
                _mdb.VerbSchliessen();
                _orcl.VerbSchliessen();
                return false;
            }

            // The month report sheet shows only the reporting month, which is written into its
            // heading.
            string blattMit_Monatsausweis = "Monatsbericht";
            Worksheet xw = (Worksheet)x_Ziel.Applikation.Worksheets[blattMit_Monatsausweis];
            xw.Select(true);
            // Überschrift ändern
            xlsZellnavi zn = new xlsZellnavi(_orcl.AbfragenDict[$"Statistik-Parameter {blattMit_Monatsausweis}"]["Überschrift1"]["ZELLE"]);
            _xlra = xw[zn.Zelle];
            _xlra.FormulaR1C1 = $"{_monatsname}";

            // hole den Startpunkt für eine der Recordirieen
            Console.WriteLine(_orcl.AbfragenDict[$"Statistik-Parameter {blattMit_Monatsausweis}"][$"Datenstart"]["ZELLE"]);
            xlsZellnavi schreibzelle = new xlsZellnavi(_orcl.AbfragenDict[$"Statistik-Parameter {blattMit_Monatsausweis}"][$"Datenstart"]["ZELLE"]);
            zn = new xlsZellnavi(_orcl.AbfragenDict[$"Statistik-Parameter {blattMit_Monatsausweis}"][$"Datenstart"]["ZELLE"]);
            // Same one-row-above start as the other sheets, so the first record lands on the
            // Datenstart row.
            zn.gehexZeilenweiter(-1);
            _xlra = xw[zn.Zelle];
            // Daten schreiben
            foreach (Dictionary<string, string> monatSatz in _orcl.AbfragenDict["Gebietsstatistiken"].Values)
            {
                // at the begining of the line
                zn.geheZuSpaltex(schreibzelle.Spalte);
                // Each ORT record fills one row: the place, four counts, then the return rate in
                // the sixth cell.
                zn.gehexZeilenweiter(1);
                _xlra = xw[zn.Zelle];
                _xlra.FormulaR1C1 = monatSatz["ORT"];
                zn.gehexSpaltenweiter(1);
                _xlra = xw[zn.Zelle];
                _xlra.FormulaR1C1 = monatSatz["ANZ_ANGEBOTE"];
                zn.gehexSpaltenweiter(1);
                _xlra = xw[zn.Zelle];
                _xlra.FormulaR1C1 = monatSatz["ANZ_AUFTRAEGE"];
                zn.gehexSpaltenweiter(1);
                _xlra = xw[zn.Zelle];
                _xlra.FormulaR1C1 = monatSatz["GJ_ANZ_ANGEBOTE"];
                zn.gehexSpaltenweiter(1);
                _xlra = xw[zn.Zelle];
                _xlra.FormulaR1C1 = monatSatz["GJ_ANZ_AUFTRAEGE"];
                zn.gehexSpaltenweiter(1);
                _xlra = xw[zn.Zelle];
                // The test is case-insensitive because of ToUpper, and SUMME or VORJAHRES is
                // checked before DIFFERENZ. Summary rows get the rate divided by 100 with a
                // percent format, so "85" is shown as 85%.
                if (monatSatz["ORT"].ToUpper().Contains("SUMME") || monatSatz["ORT"].ToUpper().Contains("VORJAHRES"))
                {
                    _xlra.FormulaR1C1 = (Convert.ToDouble(monatSatz["RUECKLAUFQUOTE"])) / 100;
                    _xlra.NumberFormat = "0%";
                }
                else if (monatSatz["ORT"].ToUpper().Contains("DIFFERENZ"))
                {
                    // Rows containing DIFFERENZ leave the rate cell empty; all other rows get the
                    // rate text unchanged.
                    _xlra.FormulaR1C1 = "";
                }
                else
                {
                    _xlra.FormulaR1C1 = monatSatz["RUECKLAUFQUOTE"];
                }
            }
            return true;
        }

        /// <summary>
        /// Filled in the constructor; the steps go through its keys to run one query and write one
        /// block or sheet per clerk.
        /// </summary>
        Dictionary<string, string> _bearbeiternamen;
        /// <summary>
        /// Shared range reference that is reassigned before every cell write in all steps.
        /// </summary>
        Range _xlra;
    }
}
