/*
 * Copies one acquisition project from Oracle into the offer management through a parameterised SQL
 * insert, and builds work-order sheets from an Excel template that are stored as xlsx and pdf in
 * the document management. The constructor opens the mdb, Oracle and document-management
 * connections and loads the SQL templates whose parameter names start with Akquise. Both public
 * entry points normalise the ID, call LeseDaten to fill the project, person list and selection
 * dictionaries from Oracle, and then either fill the insert template from a dialog's choices or
 * fill the Excel placeholders built by ZuweisungPlatzhalter. Each end helper closes both
 * connections.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Office.Interop.Excel;
using SYVELIO;
using static SYVELIO.Datenbankfunktionen;
using Hausanschlussangebote;
using System.Text.RegularExpressions;

/*
Änderungshistorie ...
Wann        Was
19.06.2024  Neu: Übernahme von 13 Spalten des Akquisedatensatzes in die Angebotsverwaltung
            ---> Gebiet, Projektname, alle Bauherrendaten (Name, Vorname, Straße, Haus-Nr., PLZ, Ort, Tel, EMail)
*/
namespace TelbeNia
{
    /// <summary>
    /// Klasse zur Verarbeitung von Akquisedatensätzen.
    ///
    /// Ablauf
    /// 1.  Eine Instanz dieser Klasse Akquise_HA anlegen.
    ///     Damit werden im Konstruktor die Datenbankverbindungen (mdb, Oracle, Dokumentenverwaltung) hergestellt
    ///     und die Parameter "Akquise%" aus der Tabelle "T_Allgemeine_Parameter" gelesen.
    /// 2.  ÜbertragungInDieAngebotsverwaltung(Id) überträgt ein Akquiseprojekt in die Angebotsverwaltung.
    /// 3.  ExportArbeitsaufträge(Id) erstellt die Arbeitsaufträge aus einer Excel-Vorlage als xlsx und pdf
    ///     und legt sie in der Dokumentenverwaltung ab.
    /// </summary>
    public class Akquise_HA : Protokollierung
    {
        // Variablen
        private SYVELIO.Datenbankfunktionen.mdb _mdb;
        /// <summary>
        /// Oracle access; query results are read back through AbfragenDict by query name, then
        /// key-column value, then column name.
        /// </summary>
        private SYVELIO.Datenbankfunktionen.Orcl _orcl;
        /// <summary>
        /// Document-management handle, configured with SetzeParameter before each document is
        /// pushed.
        /// </summary>
        private SYVELIO.Datenbankfunktionen.DokuVerwg _dokverwg;
        /// <summary>
        /// Own logger instance; ExportArbeitsaufträge points its log file at a per-project file.
        /// </summary>
        private SYVELIO.Protokollierung Proto;

        // Eigenschaften mehrerer Klassen
        private String akquise_id = "";

        // Eigenschaften dieser Klasse
        private String ParaThema = "";
        /// <summary>
        /// Customer key passed to every connection; the Oracle connection string is looked up under
        /// this key plus "_SACHINFO".
        /// </summary>
        private String Kunde = "LORBEVEL";
        
        // Listen
        private Akquiseprojekt _akquiseprojekt = new Akquiseprojekt();
        private Dictionary<string, double> _preise = new Dictionary<string, double>();
        /// <summary>
        /// One entry per row of the Akquiseprojekt query, filled by LeseDaten; used to map dialog
        /// selections back to row IDs and to pick the person for the work orders.
        /// </summary>
        private List<Akquiseperson> _eigentümerliste = new List<Akquiseperson>();
        /// <summary>
        /// Row ID to display name of that person or firm; only the first name per ID is kept.
        /// </summary>
        private Dictionary<int, string> _auswahlliste_ets = new Dictionary<int, string>();
        /// <summary>
        /// Area key to text, taken from the SCHLUESSEL and WERT columns of the Gebiete query.
        /// </summary>
        private Dictionary<int, string> _auswahlliste_gebiete = new Dictionary<int, string>();
        /// <summary>
        /// Trade key to text, taken from the SCHLUESSEL and WERT columns of the Gewerke query.
        /// </summary>
        private Dictionary<int, string> _auswahlliste_gewerke = new Dictionary<int, string>();
        internal List<Akquiseperson> Eigentümerliste
        {
            get => _eigentümerliste;
            set => _eigentümerliste = value;
        }

        private Akquiseperson _bauherr = new Akquiseperson();
        internal Akquiseperson Bauherr 
        {
            get => _bauherr;
            set => _bauherr = value;
        }
        
        private Akquiseperson _kostenträger = new Akquiseperson();        
        internal Akquiseperson Kostenträger
        {
            get => _kostenträger;
            set => _kostenträger = value;
        }
        
        private Akquiseperson _schriftverkehr = new Akquiseperson();        
        internal Akquiseperson Schriftverkehr
        {
            get => _schriftverkehr;
            set => _schriftverkehr = value;
        }
        // Eigenschaften
        private string _gewerksangabeltakquisedatensatz = "";
        /// <summary>
        /// Trade combination code from column SPARTENKOMBI; ExportArbeitsaufträge refuses to run
        /// when it is empty and keeps or deletes template sheets by comparing it with "46", "3" and
        /// "16".
        /// </summary>
        internal string GewerksangabeLtAkquiseDatensatz
        {
            get => _gewerksangabeltakquisedatensatz;
            set => _gewerksangabeltakquisedatensatz = value;
        }
        
        /// <summary>
        /// Order date from column DATUM_AUFTRAG of the chosen owner row, or empty if that row or
        /// column is missing.
        /// </summary>
        private string _auftragsdatumltakquisedatensatz = "";
        internal string AuftragsdatumLtAkquiseDatensatz
        {
            get => _auftragsdatumltakquisedatensatz;
            set => _auftragsdatumltakquisedatensatz = value;
        }
        
        /// <summary>
        /// Placeholder name to replacement text; ZuweisungPlatzhalter builds a new dictionary
        /// before each export.
        /// </summary>
        private Dictionary<string, string> _platzhalter = new Dictionary<string, string>();

        public Akquiseprojekt Gebäude { get => _akquiseprojekt; set => _akquiseprojekt = value; }


        internal Dictionary<int, string> Auswahlliste_ETs
        {
            get { return _auswahlliste_ets; }
            set { _auswahlliste_ets = value; }
        }

        internal Dictionary<int, string> Auswahlliste_Gebiete
        {
            get { return _auswahlliste_gebiete; }
            set { _auswahlliste_gebiete = value; }
        }     
        
        internal Dictionary<int, string> Auswahlliste_Gewerke
        {
            get { return _auswahlliste_gewerke; }
            set { _auswahlliste_gewerke = value; }
        }


        /// <summary>
        /// Adds the IST_SONST_EIGENTUEMER flag to a person; ZuweisungPlatzhalter uses the first
        /// person whose flag is empty.
        /// </summary>
        internal class Akquiseperson : Adresse_Angebote_neu
        {
            public string _ist_sonst_eigentümer {get;   internal set;}
        }

        /// <summary>
        /// Project location plus parcel data and the two connection flat rates, kept as text
        /// because they are written into Excel as-is.
        /// </summary>
        public class Akquiseprojekt : Adresse
        {
            public string Gemarkung {get;   internal set;}
            public string Flurstücksnummer {get;   internal set;}
            public string Anschlusspauschale_Gas {get;   internal set;}
            public string Anschlusspauschale_LWL {get;   internal set;}
        }

        public Akquise_HA()
            : base()
        {
            Proto = new Protokollierung();
            string ProtDatei =  System.IO.Directory.GetCurrentDirectory() + "\\Protokolle\\Protokoll_AkquiseArbeitsblätter.txt";
            Proto.Protokolldatei = new System.IO.FileInfo(ProtDatei);

            Kunde = "LORBEVEL";
            _mdb = new SYVELIO.Datenbankfunktionen.mdb(Kunde);
            _dokverwg = new SYVELIO.Datenbankfunktionen.DokuVerwg(Kunde,"");
            // The mdb connection must exist first, because it supplies the Oracle connection
            // string.
            _orcl = new SYVELIO.Datenbankfunktionen.Orcl(_mdb.HoleVerbindungsstring(Kunde + "_SACHINFO"));

            // Busy cursor; beendenmitFehler, beendenohneFehlermeldung and the normal end of
            // ExportArbeitsaufträge set it back to the default.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.AppStarting;
            
            ParaThema = "Projektübertragung von Akquise nach Angebotserstellung";
            // Loads every parameter whose name starts with Akquise into
            // AbfragenDict["ScripteAkquise"], keyed by Name. Later lookups read the Wert column
            // under full names such as "Akquise > Gewerke", and a missing entry throws there.
            _mdb.Abfrage("ScripteAkquise", "SELECT * FROM T_Allgemeine_Parameter  WHERE Name LIKE 'Akquise%'", "Name");

            
            Proto.Meldungsliste.Add(
                new Protokollierung.Ereignis(false, "Datenbankverbindungen (mdb, Oracle, dokuvwg) herstellen beendet", false,true,1)
                );
        }
        /// <summary>
        /// !!! Übernahme der Akquisedaten in die Angebotsverwaltung
        ///     Funktion wights: Übertragung der 13 Datensatzfelder: Gemeinde, Strasse, HNr, PLZ, Gemarkung, Ets, BH_Anrede, BH_Vorname, BH_Nachname, TEL1, TEL2, EMail1, EMail2
        /// </summary>
        public bool ÜbertragungInDieAngebotsverwaltung(string Akquise_Id)
        {
            int akquiseIdZahl;
            // TryParse accepts surrounding spaces and leading zeros, so " 0042" becomes "42"
            // before it is written into SQL. Text that is not a number ends with an error dialog.
            if (!int.TryParse(Akquise_Id, out akquiseIdZahl))
            {
                return beendenmitFehler("Ungültige Akquise-Id: " + Akquise_Id);
            }
            akquise_id = akquiseIdZahl.ToString();
            // Reads project, persons, areas and trades before the dialog is opened with this
            // instance.
            LeseDaten();
            FormPRJSWPHAAkquiseTransferAngebote FormAkquise2Angebot = new FormPRJSWPHAAkquiseTransferAngebote(this);
            FormAkquise2Angebot.ShowDialog();
            // Abbruch marks a cancelled dialog; nothing is written to Oracle then.
            if (FormAkquise2Angebot.Abbruch)
            {
                FormAkquise2Angebot.Dispose();
                return beendenmitFehler("Übertragung wird abgebrochen");
            }
            FormAkquise2Angebot.Dispose();
            
            // Projektdaten
            String sqlInsertProjekt = _mdb.AbfragenDict["ScripteAkquise"]["Akquise > Projektübertragung von Akquise nach Angebotserstellung > InsertProjekt"]["Wert"];
            // Fills the ID and the dialog choices into the template. NVL turns null into empty
            // text, and doubling single quotes keeps a value like O'Neil as O''Neil inside a SQL
            // string literal.
            sqlInsertProjekt = sqlInsertProjekt.Replace("PH_ID_AKQUISE", akquise_id);
            sqlInsertProjekt = sqlInsertProjekt.Replace("PH_ANGEBOT_JANEIN", SYVELIO.Allgemein.NVL(FormAkquise2Angebot.ausgewählt_AngebotJaNein, "").Replace("'", "''"));
            sqlInsertProjekt = sqlInsertProjekt.Replace("PH_AUSWAHL_GEBIET", SYVELIO.Allgemein.NVL(FormAkquise2Angebot.ausgewähltes_Gebiet, "").Replace("'", "''"));
            sqlInsertProjekt = sqlInsertProjekt.Replace("PH_AUSWAHL_GEWERK", SYVELIO.Allgemein.NVL(FormAkquise2Angebot.ausgewähltes_Gewerk, "").Replace("'", "''"));
            
            // Bauherr, Kostensträger, Schriftverkehr: nehme nur die erste verfügbare Akquisezeile
            // Bauherr
            var bhSel = _eigentümerliste.Where(el => FormAkquise2Angebot.ausgewählter_Bauherr.Contains(el.Vorname1) && FormAkquise2Angebot.ausgewählter_Bauherr.Contains(el.Nachname1)).Select(el => new { bh_id = el.Id });
            // A person matches when the selected text contains both first and last name; First
            // takes the first match and throws if none matches. Its ID, as text, is the key of its
            // row in the Akquiseprojekt query.
            Dictionary<String, String> bhDict = _orcl.AbfragenDict["Akquiseprojekt"][bhSel.First().bh_id.ToString()];
            
            // Kostenträger
            var ktSel = _eigentümerliste.Where(el => FormAkquise2Angebot.ausgewählter_Kostenträger.Contains(el.Vorname1) && FormAkquise2Angebot.ausgewählter_Kostenträger.Contains(el.Nachname1)).Select(el => new { kt_id = el.Id });
            // Cost bearer row, found the same way from its own dialog selection.
            Dictionary<String, String> ktDict = _orcl.AbfragenDict["Akquiseprojekt"][ktSel.First().kt_id.ToString()];

            // Schriftverkehr
            var svSel = _eigentümerliste.Where(el => FormAkquise2Angebot.ausgewählter_Schriftverkehr.Contains(el.Vorname1) && FormAkquise2Angebot.ausgewählter_Schriftverkehr.Contains(el.Nachname1)).Select(el => new { sv_id = el.Id });
            // Correspondence row, found the same way from its own dialog selection.
            Dictionary<String, String> svDict = _orcl.AbfragenDict["Akquiseprojekt"][svSel.First().sv_id.ToString()];

            // Bauherr
            System.Console.WriteLine("----------- Platzhalter Bauherr");
            // Only non-empty columns whose name contains BAUHERR are used, each filling the
            // placeholder PH_ plus the column name, e.g. BAUHERR_VORNAME fills PH_BAUHERR_VORNAME.
            // Empty columns leave their placeholder for the final cleanup.
            foreach (var pair in bhDict)
            {
                if (SYVELIO.Allgemein.NVL(pair.Value, "") != "" && pair.Key.Contains("BAUHERR"))
                {
                    // Console trace only; it does not affect the SQL.
                    System.Console.WriteLine("ersetze PH_BAUHERR_" + Regex.Replace(pair.Key,"BAUHERR_","") + " mit " + pair.Value);
                    sqlInsertProjekt = sqlInsertProjekt.Replace("PH_" + pair.Key, pair.Value.Replace("'", "''"));
                }               
            }

            // Kostenträger
            System.Console.WriteLine("----------- Platzhalter Kostenträger");
            foreach (var pair in ktDict)
            {
                if (SYVELIO.Allgemein.NVL(pair.Value, "") != "" && pair.Key.Contains("BAUHERR"))
                {
                    System.Console.WriteLine("ersetze PH_KOSTENTRAEGER_" + Regex.Replace(pair.Key,"BAUHERR_","") + " mit " + pair.Value);
                    // The same owner columns are renamed for the cost bearer: BAUHERR_PLZ fills
                    // PH_KOSTENTRAEGER_PLZ, and BAUHERR2_EMAIL fills PH_KOSTENTRAEGER2_EMAIL.
                    sqlInsertProjekt = sqlInsertProjekt.Replace("PH_" + pair.Key.Replace("BAUHERR","KOSTENTRAEGER"), pair.Value.Replace("'", "''"));
                }               
            }

            // Sctriftverkehr
            System.Console.WriteLine("----------- Platzhalter Schriftverkehr");
            foreach (var pair in svDict)
            {
                if (SYVELIO.Allgemein.NVL(pair.Value, "") != "" && pair.Key.Contains("BAUHERR"))
                {
                    System.Console.WriteLine("ersetze PH_SCHRIFTWECHSEL_" + Regex.Replace(pair.Key,"BAUHERR_","") + " mit " + pair.Value);
                    // For correspondence BAUHERR becomes SCHRIFTWECHSEL, e.g. BAUHERR_ORT fills
                    // PH_SCHRIFTWECHSEL_ORT.
                    sqlInsertProjekt = sqlInsertProjekt.Replace("PH_" + pair.Key.Replace("BAUHERR","SCHRIFTWECHSEL"), pair.Value.Replace("'", "''"));
                }               
            }
            
            // alle Placeholder entfernen
            sqlInsertProjekt = Regex.Replace(sqlInsertProjekt,@"'PH_(.+)' ",@"'' ");

            // The regex above replaces a quoted literal that starts with PH_ and is followed by a
            // space with '', so placeholders left unfilled insert empty text. The statement then
            // runs once, and the result decides between the success and the error end.
            if (_orcl.ScriptAusführen(sqlInsertProjekt))
            {
                return beendenmitErfolgsmeldung( "Projekt wurde erfolgreicht übertragen!");
            }
            else
            {
                return beendenmitFehler("Fehler!\r\nProjekt wurde NICHT übertragen!");
            }
        }


        /// <summary>
        /// Builds the work orders for one project: reads its data, fills and trims a copy of the
        /// Excel template, exports a PDF, copies the workbook to the document folder and registers
        /// both files.
        /// </summary>
        public bool ExportArbeitsaufträge(string Akquise_Id)
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.AppStarting;

            int akquiseIdZahl;
            if (!int.TryParse(Akquise_Id, out akquiseIdZahl))
            {
                // An invalid ID is only logged; no dialog is shown.
                return beendenohneFehlermeldung("Ungültige Akquise-Id: " + Akquise_Id);
            }
            Akquise_Id = akquiseIdZahl.ToString();

            // Switches the log to a per-project file, named after the normalised ID, in a
            // subfolder of the current log directory.
            Proto.Protokolldatei = new FileInfo(Proto.Protokolldatei.DirectoryName + "\\Vertrieb\\ZendeVan\\Arbeitsblatt_ProjektId_" + Akquise_Id + ".txt");
            akquise_id = Akquise_Id;

            // LeseDaten returns false when the location fields of the owner row cannot be read.
            if (!LeseDaten()) return beendenohneFehlermeldung("Arbeitsaufträge konnten nicht erstellt werden.");
            // Stops here because the choice of sheets below depends on the trade code.
            if (_gewerksangabeltakquisedatensatz == "") return beendenohneFehlermeldung ("Beim Akquiseprojekt " + _akquiseprojekt.Strasse + " " + _akquiseprojekt.HNr + " fehlt die Angabe der beauftragten Sparten!\r\nBitte nachtragen und Funktion erneut starten");
            // Must follow LeseDaten, because the placeholders come from the person list and the
            // project read there.
            ZuweisungPlatzhalter();

            Datumsfunktionen dat = new Datumsfunktionen();
            Proto.Meldungsliste.Add(new Protokollierung.Ereignis(false, "Excel-Vorlage wird kopiert", false, true, 1));
            SYVELIO.Vorlagenverwaltung v = new Vorlagenverwaltung();
            v.Datei = new FileInfo(Directory.GetCurrentDirectory() + @"\Vorlagen\Akquise_ZendeVan\ArbeitsaufträgeGLWL.xlsx"); 
            // Copies the template to a fixed temporary name and overwrites any earlier copy;
            // v.Status reports whether that worked.
            SYVELIO.ExcelDatei exceldat = v.datErstelleKopieUeberschreibeAlteDatei("ArbeitsaufträgeZendeVan_temp");

            if (!v.Status)
            {
                Proto.Meldungsliste.AddRange(v.Meldungsliste);
                return beendenmitFehler(Proto.AbschlussmeldungenBeiAbbruch());
            }
            // Opens the copy with formulas turned off and a comma as decimal separator.
            exceldat.OeffneXlDateiFormelnDeaktiviertKommaAlsDezimaltrennzeichen();

            // jede temporäre Arbeitsblatt aufmachen
            Proto.Meldungsliste.Add(new Protokollierung.Ereignis(false, "Platzhalter in Excel-Datei ersetzen wird gestartet", false, true, 1));
            Microsoft.Office.Interop.Excel.Worksheet aktblatt;

            // Excel sheet indices start at 1.
            for (int base1 = 1; base1 < exceldat.Arbeitsbuch.Worksheets.Count; base1++)
            {
                aktblatt = (Microsoft.Office.Interop.Excel.Worksheet)exceldat.Arbeitsbuch.Worksheets[base1];
                aktblatt.Select();

                foreach (var pair in _platzhalter)
                {
                    // Searches each cell for "^" plus the placeholder key and puts in the mapped
                    // text.
                    aktblatt.Cells.Replace("^" + pair.Key, pair.Value);
                }
            }
            
            Proto.Meldungsliste.Add(new Protokollierung.Ereignis(false, "Löschen überschüssige Arbeitsblätter, schliessen Excel wird gestartet", false, true, 1));
            // ggf. nicht benötigte Arbeitsblätter löschen
            List<int> delArbeitsblaetter = new List<int>();

            aktblatt = (Microsoft.Office.Interop.Excel.Worksheet)exceldat.Arbeitsbuch.Worksheets[1];
            for (int base1 = 1; base1 <= exceldat.Arbeitsbuch.Worksheets.Count; base1++)
            {
                aktblatt = (Microsoft.Office.Interop.Excel.Worksheet)exceldat.Arbeitsbuch.Worksheets[base1];
                // G- sheets stay only for code "46" or "3", LWL-Montage sheets only for "46" or
                // "16". Example: code "16" deletes the G- sheets and keeps LWL-Montage, "3" does
                // the reverse, "46" keeps both, and any other code deletes both kinds.
                if ((Regex.IsMatch(aktblatt.Name, "^G-") == true) && (_gewerksangabeltakquisedatensatz != "46") && (_gewerksangabeltakquisedatensatz != "3")) delArbeitsblaetter.Add(base1);
                if ((Regex.IsMatch(aktblatt.Name, "^LWL-Montage") == true) && (_gewerksangabeltakquisedatensatz != "46") && (_gewerksangabeltakquisedatensatz != "16")) delArbeitsblaetter.Add(base1);
            }

            // die zu löschen Blätter löschen
            delArbeitsblaetter.Reverse();
            // The indices were reversed, so later sheets are deleted first. Deleting sheet 2
            // before sheet 5 would move sheet 5 to index 4, and the wrong sheet would be deleted.
            foreach (int blId in delArbeitsblaetter)
            {
                aktblatt = (Microsoft.Office.Interop.Excel.Worksheet)exceldat.Arbeitsbuch.Worksheets[blId];
                aktblatt.Delete();
            }

            Proto.Meldungsliste.Add(new Protokollierung.Ereignis(false, "pdf-Datei wird erstellt und auf Server gespeichert", false, true, 1));
            // Target workbook in Dokumentenverwaltung\Dokumente, one level above the mdb file's
            // folder, named with the ID, the date and the time of day; e.g. ID 42 gives
            // Arbeitsaufträge_42_vom_<date>_<time>.xlsx.
            FileInfo dfeKopieNachUploadDestination = new FileInfo(_mdb.udvmdbDatei.Directory + @"//..//Dokumentenverwaltung//Dokumente//" +
                "Arbeitsaufträge_" + Akquise_Id + "_vom_" + dat.HoleHeutigesDatum_YYYY_MM_DD() + "_" + dat.HoleAktuelleUhrzeit_HHMM() + ".xlsx");
            FileInfo dfePdfVonExceldatei;
            try
            {
                // Saving first puts the replacements and deleted sheets into the temporary file
                // that is copied below.
                exceldat.Arbeitsbuch.Save();
                // Same name with the extension starting at ".x" swapped, so "…_1530.xlsx" becomes
                // "…_1530.pdf".
                dfePdfVonExceldatei = new FileInfo(_mdb.udvmdbDatei.Directory + "\\..\\Dokumentenverwaltung\\Dokumente\\" + Regex.Replace(dfeKopieNachUploadDestination.Name, "\\.x(.+)$", ".pdf"));
                
                // Stops with false when the PDF export reports failure.
                if (!exceldat.ExportiereAlsPdf(dfePdfVonExceldatei, false)) return false;
                
                // The workbook is closed before File.Copy reads the temporary file.
                exceldat.SchliessenOhneSpeichern();
                
                // File.Copy does not overwrite, so an existing target file throws and ends up in
                // the catch below; the name only has minute resolution.
                Proto.Meldungsliste.Add(new Protokollierung.Ereignis(false, "Temporäre lokale Exceldatei wird auf Server kopiert", false, true, 1));
                // exceldatei kopieren
                System.IO.File.Copy(exceldat.DateiInfo.FullName, dfeKopieNachUploadDestination.FullName);
            }
            catch (Exception ex)
            {
                // Any exception from saving, exporting, closing or copying ends with an error
                // dialog that includes the exception text.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                return beendenmitFehler("Datei " + exceldat.DateiInfo.Name + " konnten nicht in die Dokumentenverwaltung kopiert werden.\r\nAbbruch!\r\n" + ex);
            }
            Proto.Meldungsliste.Add(new Protokollierung.Ereignis(false, "ExcelDatei und pdf werden in der Dokumentenverwaltung abgelegt: gestartet", false, true, 1));
            // Registers the workbook and the PDF under the folder name Arbeitsaufträge, both
            // linked to the project ID.
            schiebeDokumentInDokumentenverwaltung(_akquiseprojekt, _dokverwg, dfeKopieNachUploadDestination, "Arbeitsaufträge");
            schiebeDokumentInDokumentenverwaltung(_akquiseprojekt, _dokverwg, dfePdfVonExceldatei, "Arbeitsaufträge");

        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            return true;
        }

        /// <summary>
        /// Runs the three Oracle queries for the current ID and builds the project, the person list
        /// and the area and trade selection lists from them; returns false only when the location
        /// fields cannot be read.
        /// </summary>
        private bool LeseDaten()
        {
            // Each template gets the normalised integer ID in place of PH_AKQUISE_ID.
            string sqlAkquiseprojekt = _mdb.AbfragenDict["ScripteAkquise"]["Akquise > Akquiseprojekt"]["Wert"].Replace("PH_AKQUISE_ID", akquise_id);
            string sqlGewerke = _mdb.AbfragenDict["ScripteAkquise"]["Akquise > Gewerke"]["Wert"].Replace("PH_AKQUISE_ID", akquise_id);
            string sqlGebiete = _mdb.AbfragenDict["ScripteAkquise"]["Akquise > Gebiete"]["Wert"].Replace("PH_AKQUISE_ID", akquise_id);

            // Project rows are keyed by ID, area and trade rows by SCHLUESSEL.
            _orcl.Abfrage("Akquiseprojekt", sqlAkquiseprojekt, "ID");
            _orcl.Abfrage("Gewerke", sqlGewerke, "SCHLUESSEL");
            _orcl.Abfrage("Gebiete", sqlGebiete, "SCHLUESSEL");
            
            Proto.Meldungsliste.Add(new Protokollierung.Ereignis(false, "Daten einlesen aus Oracle beendet", false,true,1));

            int recordnr = 0;
            string recordnr_bauherr = "0";
            // Picks the last row whose IST_SONST_EIGENTUEMER is not "1". For rows 11 "1", 12 ""
            // and 13 "0" the result is "13"; if every row is "1" the key stays "0".
            foreach (Dictionary<string, string> dic in _orcl.AbfragenDict["Akquiseprojekt"].Values)
            {
                if (dic["IST_SONST_EIGENTUEMER"] != "1") recordnr_bauherr = dic["ID"].ToString();
                recordnr++;
            }

            // A missing row or column is ignored, and the field keeps its previous value.
            try { _gewerksangabeltakquisedatensatz = SYVELIO.Allgemein.NVL(_orcl.AbfragenDict["Akquiseprojekt"][recordnr_bauherr]["SPARTENKOMBI"],""); } catch { }
            try { _auftragsdatumltakquisedatensatz = SYVELIO.Allgemein.NVL(_orcl.AbfragenDict["Akquiseprojekt"][recordnr_bauherr]["DATUM_AUFTRAG"],""); } catch { }

            Proto.Meldungsliste.Add(new Protokollierung.Ereignis(false, "Akquiseprojekt erfassen gestartet", false, true, 1));
            string Debmeldungstext1 = "";
            // The message text records each step, so the error message shows which field was
            // reached.
            try
            {
                Debmeldungstext1 += " akquise_id ...";
                _akquiseprojekt.Id            = Convert.ToInt32(akquise_id);
                Debmeldungstext1 += " " + _akquiseprojekt.Id.ToString() + "\r\nPROJEKT_GEMEINDE ... ";
                _akquiseprojekt.Gemeinde      = SYVELIO.Allgemein.NVL(_orcl.AbfragenDict["Akquiseprojekt"][recordnr_bauherr]["PROJEKT_GEMEINDE"], "");
                Debmeldungstext1 += " " + _akquiseprojekt.Gemeinde + "\r\n PROJEKT_STRASSE ... ";
                _akquiseprojekt.Strasse       = SYVELIO.Allgemein.NVL(_orcl.AbfragenDict["Akquiseprojekt"][recordnr_bauherr]["PROJEKT_STRASSE"], "");
                Debmeldungstext1 += " " + _akquiseprojekt.Strasse + "\r\n PROJEKT_HAUSNR ... ";
                _akquiseprojekt.HNr           = SYVELIO.Allgemein.NVL(_orcl.AbfragenDict["Akquiseprojekt"][recordnr_bauherr]["PROJEKT_HAUSNR"], "");
                Debmeldungstext1 += " " + _akquiseprojekt.HNr + "\r\n ANSCHLUSSPAUSCHALE_GAS ... ";
                // A missing flat rate becomes "0,00", which later shows as "0,00 €".
                _akquiseprojekt.Anschlusspauschale_Gas   = SYVELIO.Allgemein.NVL(_orcl.AbfragenDict["Akquiseprojekt"][recordnr_bauherr]["ANSCHLUSSPAUSCHALE_GAS"], "0,00");
                Debmeldungstext1 += " " + _akquiseprojekt.Anschlusspauschale_Gas + "\r\n ANSCHLUSSPAUSCHALE_LWL ... ";
                _akquiseprojekt.Anschlusspauschale_LWL   = SYVELIO.Allgemein.NVL(_orcl.AbfragenDict["Akquiseprojekt"][recordnr_bauherr]["ANSCHLUSSPAUSCHALE_LWL"], "0,00");
                Debmeldungstext1 += " " + _akquiseprojekt.Anschlusspauschale_LWL + "\r\n ENDE";
            }
            catch (Exception ex)
            {
                // Row or column lookup failures end here; the message goes to the log only,
                // without a dialog.
                return beendenohneFehlermeldung("Die Lageangabe zum Gebäude ist nicht vollständig!\r\n" +
                                                "Bitte tragen Sie Ort, Straße und Hausnummer ein und starten Sie den Vorgang erneut.\r\n" +
                                                Debmeldungstext1 + "\r\n\r\nSystemmeldung:\r\n\r\n" + ex);
            }

            try
            {
                // Gemarkung is optional and stays unset if the column is missing.
                _akquiseprojekt.Gemarkung     = SYVELIO.Allgemein.NVL(_orcl.AbfragenDict["Akquiseprojekt"][recordnr_bauherr]["PROJEKT_GEMARKUNG"], "");
            }
            catch { }

            try
            {
                // The postcode is optional in the same way.
                _akquiseprojekt.PLZ           = SYVELIO.Allgemein.NVL(_orcl.AbfragenDict["Akquiseprojekt"][recordnr_bauherr]["PROJEKT_PLZ"], "");
            }
            catch { }

            Proto.Meldungsliste.Add(new Protokollierung.Ereignis(false, Debmeldungstext1, false, true, 1));
            Proto.Meldungsliste.Add(new Protokollierung.Ereignis(false, "Akquiseprojekt erfassen beendet", false, true, 1));

            // Every row becomes a person, including the row chosen above.
            foreach (Dictionary<string, string> dic in _orcl.AbfragenDict["Akquiseprojekt"].Values)
            {
                Akquiseperson el = new Akquiseperson();
                // A null ID becomes -999.
                el.Id                           = Convert.ToInt32(SYVELIO.Allgemein.NVL(dic["ID"],"-999"));
                el.Firma1                       = SYVELIO.Allgemein.NVL(dic["BAUHERR_FIRMA1"], "");
                el.Anrede1                      = SYVELIO.Allgemein.NVL(dic["BAUHERR_ANREDE"], "");
                el.Vorname1                     = SYVELIO.Allgemein.NVL(dic["BAUHERR_VORNAME"], "");
                el.Nachname1                    = SYVELIO.Allgemein.NVL(dic["BAUHERR_NACHNAME"], "");
                el.Gemeinde                     = SYVELIO.Allgemein.NVL(dic["BAUHERR_GEMEINDE"], "");
                el.Strasse                      = SYVELIO.Allgemein.NVL(dic["BAUHERR_STRASSE"], "");
                el.HNr                          = SYVELIO.Allgemein.NVL(dic["BAUHERR_HAUSNUMMER"], "");
                el.PLZ                          = SYVELIO.Allgemein.NVL(dic["BAUHERR_PLZ"], "");
                el.Tel1                         = SYVELIO.Allgemein.NVL(dic["BAUHERR_TEL"], "");
                el.Handy1                       = SYVELIO.Allgemein.NVL(dic["BAUHERR_HANDY"], "");
                el.EMail1                       = SYVELIO.Allgemein.NVL(dic["BAUHERR1_EMAIL"], "");
                el.EMail2                       = SYVELIO.Allgemein.NVL(dic["BAUHERR2_EMAIL"], "");
                el.HNr                          = SYVELIO.Allgemein.NVL(dic["BAUHERR_HAUSNUMMER"], "");
                el.Anrede2                      = SYVELIO.Allgemein.NVL(dic["BAUHERR2_ANREDE"], "");
                el.Vorname2                     = SYVELIO.Allgemein.NVL(dic["BAUHERR2_VORNAME"], "");
                el.Nachname2                    = SYVELIO.Allgemein.NVL(dic["BAUHERR2_NACHNAME"], "");               
                el.Vorname1                     = SYVELIO.Allgemein.NVL(dic["BAUHERR_VORNAME"], ""); 
                // The flag is kept as text, and a null becomes empty text.
                el._ist_sonst_eigentümer                = SYVELIO.Allgemein.NVL(dic["IST_SONST_EIGENTUEMER"], "");
                _eigentümerliste.Add(el);

                try
                {
                    // Dictionary.Add throws on a duplicate key; the catch keeps the first name for
                    // that ID.
                    _auswahlliste_ets.Add(el.Id, el.BildeNamenOderFirma());
                }
                catch { } // duplicate key
            }

            foreach (Dictionary<string, string> dic in _orcl.AbfragenDict["Gebiete"].Values)
            {
                // A null key becomes -99. A key that is not a number, or a repeated key, throws
                // and is not caught in this method.
                _auswahlliste_gebiete.Add(Convert.ToInt32(SYVELIO.Allgemein.NVL(dic["SCHLUESSEL"],"-99")), SYVELIO.Allgemein.NVL(dic["WERT"],""));
            }     
            
            foreach (Dictionary<string, string> dic in _orcl.AbfragenDict["Gewerke"].Values)
            {
                _auswahlliste_gewerke.Add(Convert.ToInt32(SYVELIO.Allgemein.NVL(dic["SCHLUESSEL"],"-99")), SYVELIO.Allgemein.NVL(dic["WERT"],""));
            }


            return true;
        }

        /// <summary>
        /// Builds the placeholder texts for the Excel template from the person and project read by
        /// LeseDaten.
        /// </summary>
        private bool ZuweisungPlatzhalter()
        {
            Proto.Meldungsliste.Add(new Protokollierung.Ereignis(false, "ZuweisungPlatzhalter gestartet", false, true, 1));

            // Takes the first person whose flag is empty and throws if there is none; that person
            // fills both owner and correspondence lines.
            Akquiseperson AP = _eigentümerliste.Where(x => x._ist_sonst_eigentümer == "").First();

            _platzhalter = new Dictionary<string, string>();
   
            _platzhalter.Add("PH_GAS_ARBAUFTRNR"            , "Arbeitsauftrag");
            _platzhalter.Add("PH_LWL_ARBAUFTRNR"            , "Arbeitsauftrag");            
            _platzhalter.Add("PH_BAUHERR1ZEILE"             , AP.NameAdrIn1Zeile());
            // The leading apostrophe is Excel's text marker for the cell. The mobile number is
            // passed, with the landline as the NVL fallback.
            _platzhalter.Add("PH_BAUHERRTEL"                , "'" + SYVELIO.Allgemein.NVL(AP.Handy1, AP.Tel1));
            _platzhalter.Add("PH_SCHRIFTWECHSEL1ZEILE"      , AP.NameAdrIn1Zeile());        
            _platzhalter.Add("PH_PROJEKT_STRASSEHNR"        , _akquiseprojekt.Strasse + " " + _akquiseprojekt.HNr);


            // A parcel number "123/4" with Gemarkung "Nord" gives "Flst-Nr. 123/4 Nord"; otherwise
            // the placeholder becomes empty text.
            if (SYVELIO.Allgemein.NVL(_akquiseprojekt.Flurstücksnummer, "") != "")
            {
                _platzhalter.Add("PH_PROJEKT_FLST", "Flst-Nr. " + _akquiseprojekt.Flurstücksnummer + " " + _akquiseprojekt.Gemarkung);
            }
            else
            {
                _platzhalter.Add("PH_PROJEKT_FLST", "");
            }
            
            // Amounts keep their stored text and get " €" added, e.g. "1.250,00" becomes "1.250,00
            // €".
            _platzhalter.Add("PH_ANSCHLUSSPAUSCHALE_GAS",_akquiseprojekt.Anschlusspauschale_Gas + " €");
            _platzhalter.Add("PH_ANSCHLUSSPAUSCHALE_LWL",_akquiseprojekt.Anschlusspauschale_LWL + " €");
            return true;
        }
  

        /// <summary>
        /// Sets title, reference, category, folder, key column ID with the project ID, and a
        /// description from street, house number and town, then pushes the file; it returns true
        /// whatever the push does.
        /// </summary>
        private bool schiebeDokumentInDokumentenverwaltung(Akquiseprojekt ak, SYVELIO.Datenbankfunktionen.DokuVerwg dokuVWG, System.IO.FileInfo DateiInfo, string Doku_OrdnerBezeichnung)
        {
            Proto.Meldungsliste.Add(new Protokollierung.Ereignis(false, "schiebeDokumentInDokumentenverwaltung gestartet", false, true, 1));
            Datumsfunktionen dat = new Datumsfunktionen();
            dokuVWG.SetzeParameter(DateiInfo.Name, "Arbeitsaufträge (" + DateiInfo.Extension.Replace(".","") + ") vom " + dat.HoleHeutigesDatum() + ", " + dat.HoleAktuelleUhrzeit_HHMM_h() + "", "[Akquiseprojekt: Id " + ak.Id.ToString() + "]", "Angebote HA > Akquise", Doku_OrdnerBezeichnung, "", "ID", ak.Id.ToString(), "Akquiseprojekt: " + ak.Strasse + " " + ak.HNr + " " + ak.Gemeinde);
            dokuVWG.schiebeDokumentInDokumentenverwaltung();
            return true;
        }


        /// <summary>
        /// Logs the message as an error, writes the log, closes both connections, shows a dialog
        /// with the log path unless the message is empty, resets the cursor and returns false so
        /// callers can return its result directly.
        /// </summary>
        private bool beendenmitFehler(string Fehlermeldung)
        {
            Proto.Meldungsliste.Add(new Protokollierung.Ereignis(true,Fehlermeldung, true,true,1));
            Proto.Schreibe();
            _mdb.VerbSchliessen();
            _orcl.VerbSchliessen();

            if (Fehlermeldung != "")
            {
                SYVELIO.MeldungsFenster.Zeigen(Fehlermeldung + "\r\n\r\nProtokoll unter\n" + Proto.Protokolldatei.FullName, "Fehler");
            }
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            return false;
        }

        /// <summary>
        /// Same as beendenmitFehler but shows no dialog, so the message is only in the log.
        /// </summary>
        private bool beendenohneFehlermeldung(string Fehlermeldung)
        {
            Proto.Meldungsliste.Add(new Protokollierung.Ereignis(true,Fehlermeldung, true,true,1));
            Proto.Schreibe();
            _mdb.VerbSchliessen();
            _orcl.VerbSchliessen();
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            return false;
        }
        /// <summary>
        /// Closes both connections and shows the message if it is not empty; unlike the error ends
        /// it writes no log and does not reset the cursor.
        /// </summary>
        private bool beendenmitErfolgsmeldung(String Fehlermeldung)
        {
            _mdb.VerbSchliessen();
            _orcl.VerbSchliessen();
            if (Fehlermeldung != "")
            {
                SYVELIO.MeldungsFenster.Zeigen(Fehlermeldung);
            }
            return true;
        }
    }
}
