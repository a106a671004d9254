/*
 * Builds an Excel plan from project and trade data read from Oracle: either a week-based phase
 * chart (Gantt) or, for "Mittelabfluss", a plan that spreads estimated costs over the weeks of one
 * fiscal year and feeds two charts. Projektphasenplan drives the steps in a fixed order: it opens
 * both databases, shows the selection dialog for the plan type, loads and filters rows into
 * EinDaten.ProjekteUndGewerke, and rebuilds the info columns. Then ExcelEinrichten creates
 * "Tabelle1", InfoBereichSchreiben fills the left area, GanttDiagramm colours or costs the week
 * columns, and Mittelabflussdiagramme points the charts at the sums. PlanZeichenParas carries
 * layout and week range between these steps. MiAbfl carries the sum cells and sum lists from
 * GanttDiagramm to the charts.
 */
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using syneVo;
using SYVELIO;
using static SYVELIO.Datenbankfunktionen;
using System.IO;
using System.Windows.Forms;
using ADODB;
using Excel = Microsoft.Office.Interop.Excel;
using Word = Microsoft.Office.Interop.Word;

namespace TelbeNia
{
    /// <summary>
    /// Inherits Protokollierung but keeps its own log object in _proto; the nested types hold the
    /// row model (EinDaten), the worksheet steps (AusDatenExcel) and the cost distribution
    /// (MiAbfl), all driven from Projektphasenplan.
    /// </summary>
    public class Koordinierung_Projektphasenplan : SYVELIO.Protokollierung
    {
        /// <summary>
        /// Log object whose file is chosen in the constructor; on a failed Access connection
        /// Projektphasenplan copies the connection messages into it and writes them out.
        /// </summary>
        private SYVELIO.Protokollierung _proto;
        /// <summary>
        /// Created only for plan type "Mittelabfluss"; for other types it stays null and is passed
        /// on as null to GanttDiagramm, which only touches it in its Mittelabfluss branches.
        /// </summary>
        private MiAbfl _mifl;

        /// <summary>
        /// Plan type as chosen by the caller; the code branches on "Standard", "Vereinfacht" and
        /// "Mittelabfluss", and any other value takes the default paths of those branches.
        /// </summary>
        private string _plantyp { get; set; }

   
        /// <summary>
        /// Sets the plan type, picks the log file and, for "Mittelabfluss", creates the MiAbfl
        /// object that later receives the distribution settings from the dialog.
        /// </summary>
        public Koordinierung_Projektphasenplan(string Plantyp)
        {

            // Stored first because the log file name and the MiAbfl decision below both depend on
            // it.
            this._plantyp = Plantyp;
            // First choice of log file: a file in the "Koordinierung" subfolder of the working
            // directory whose name carries the plan type, e.g. "Projektphasenplan_Standard.txt".
            this._proto = new SYVELIO.Protokollierung();
            this._proto.Protokolldatei = new System.IO.FileInfo(System.IO.Directory.GetCurrentDirectory() +
                @"\Koordinierung\Projektphasenplan_" + this._plantyp + ".txt");
            //sonst
            if (!System.IO.File.Exists(this._protokolldatei.FullName))
            {
                // Fallback log file directly in the working directory, same name pattern, used
                // when the existence check above fails.
                this._proto.Protokolldatei = new System.IO.FileInfo(System.IO.Directory.GetCurrentDirectory() +
                @"\Projektphasenplan_" + this._plantyp + ".txt");
            }
            //Mifl
            if (this._plantyp == "Mittelabfluss")
            {
                //Mittelabfluss parametrieren
                this._mifl = new MiAbfl();
                //Ende Mittelabfluss parametrieren
            }
            //Ende Mifl

        }


        /// <summary>
        /// Runs the whole plan build and returns true only when Excel has been made visible with
        /// the finished sheet; every cancelled dialog, empty selection, empty result or Excel
        /// failure shows a message (where one is coded) and returns false.
        /// </summary>
        public Boolean Projektphasenplan()
        {

            // Fiscal year from the dialog; 0 means no year was chosen and aborts the build.
            int ausgewaehltesJahr;
            // Opens the Access parameter database; it also supplies the Oracle connection string
            // and the SQL script used for reading the rows.
            SYVELIO.Datenbankfunktionen.mdb MDBSWP = new SYVELIO.Datenbankfunktionen.mdb("LORBEVEL");
            // On a failed Access connection, all collected messages are joined into one text,
            // shown, and written to this class's log before returning.
            if (!MDBSWP.Status)
            {
                string M = "";
                // Each message is put on its own line by prefixing a line break, so the shown text
                // starts with an empty line.
                foreach (Protokollierung.Ereignis ereignis in MDBSWP.Meldungsliste) M += "\r\n" + ereignis.Meldung_Text;
                SYVELIO.MeldungsFenster.Zeigen(M);
                // The messages are appended to the log object's list so that Schreibe writes them
                // in the same order as shown.
                this._proto.Meldungsliste.AddRange(MDBSWP.Meldungsliste);
                this._proto.Schreibe();
                return false;
            }

            // Oracle connection built from a connection string stored in the Access database; its
            // Status is checked further down, after the plan type mapping.
            SYVELIO.Datenbankfunktionen.Orcl ORCLSWP = new SYVELIO.Datenbankfunktionen.Orcl(MDBSWP.HoleVerbindungsstring("LORBEVEL_SACHINFO"));

            //Parameter für Projekt 
            EinDaten.ProjekteUndGewerke ProjektUndGewerk = null;
            // Maps the dialog plan type to the plan type of ProjekteUndGewerke: "Mittelabfluss"
            // stays "Mittelabfluss", while "Standard", "Vereinfacht" and any other value become
            // "Projektphasenplan". That value later selects the column parameter rows (THEMA) and
            // which fields are read per row.
            switch (_plantyp)
            {
                case "Standard":
                    ProjektUndGewerk = new EinDaten.ProjekteUndGewerke("Projektphasenplan");
                    break;
                case "Vereinfacht":
                    ProjektUndGewerk = new EinDaten.ProjekteUndGewerke("Projektphasenplan");
                    break;
                case "Mittelabfluss":
                    ProjektUndGewerk = new EinDaten.ProjekteUndGewerke("Mittelabfluss");
                    break;
                
                default:
                    ProjektUndGewerk = new EinDaten.ProjekteUndGewerke("Projektphasenplan");
                    break;
            }

            //Ende Parameter für Projekt

            //Prüfen, ob Verbindung aufgebaut wurde
            if (!ORCLSWP.Status)
            {
                // Only the last message of the Oracle connection is shown, and nothing is written
                // to the log in this case.
                SYVELIO.MeldungsFenster.Zeigen(ORCLSWP.Meldungsliste.Last().Meldung_Text);
                return false;
            }
            // These lists are filled from the dialog for the chosen plan type; Gewerke and Gebiet
            // are later joined into the chart labels.
            ausgewaehltesJahr = 0;
            List<string> Gewerke = null;
            List<string> Status = null;
            List<string> Gebiet = null;
            List<string> ausgewaehlte_spalten_aufrisikca = null;

            // Switches off the wait cursor so the selection dialog is shown with a normal cursor.
            System.Windows.Forms.Application.UseWaitCursor = false;
            // Exactly one of the three forms is created, matching _plantyp; for any other plan
            // type none is created and all three selection branches below are skipped.
            Form_PPPlan_Auswahl AuswahlFormStandard = null;
            FormTelbeNiaKooPPPlanAuswahl_vereinfacht AuswahlFormVereinfacht = null;
            Form_PPPlan_Auswahl_Mittelabfluss AuswahlFormMittelabfluss = null;
            // Ordered list of selected column names; it decides which info columns are shown and
            // in which order, and it is reused to reduce the fields of every row.
            List<string> Ausspaltungen = new List<string>();
            if (_plantyp == "Standard")
            {
                AuswahlFormStandard = new Form_PPPlan_Auswahl();
            } else if (_plantyp == "Vereinfacht")
            {
                AuswahlFormVereinfacht = new FormTelbeNiaKooPPPlanAuswahl_vereinfacht();
            }
            else if (_plantyp == "Mittelabfluss")
            {
                AuswahlFormMittelabfluss = new Form_PPPlan_Auswahl_Mittelabfluss();
            }
            
            // ok is overwritten by the data read and filter calls below; its last value is checked
            // together with the column count after the workbook exists.
            bool ok = false;
            List<Koordinierung_Projektphasenplan.AusDatenExcel.ArbeitsblattVorbereiten.Infobereichsspalte> InfospaltenParameter = new List<AusDatenExcel.ArbeitsblattVorbereiten.Infobereichsspalte>();
            // Reads the column definitions for the mapped plan type from the Oracle parameter
            // table, in SPALTENNUMMER order.
            ok = ProjektUndGewerk.dbLeseInfospaltenparametrierung(ORCLSWP, "T_KOO_PARA_SPALTEN", out InfospaltenParameter);

            if (_plantyp == "Standard") {

                // The dialog offers "Alle" with value "0" first, then each parameter column under
                // its form name with its active flag; Dictionary.Add throws if two parameter rows
                // share one form name.
                AuswahlFormStandard.spaltenliste = new Dictionary<string, string>();
                AuswahlFormStandard.spaltenliste.Add("Alle", "0");
                foreach (Koordinierung_Projektphasenplan.AusDatenExcel.ArbeitsblattVorbereiten.Infobereichsspalte IBS in InfospaltenParameter)
                {
                    AuswahlFormStandard.spaltenliste.Add(IBS.SpaltennameFürAuswahlformular, IBS.SpalteAktivFürFormular);
                }


                // Starts the selection list empty so the dialog fills it; it is checked for
                // emptiness after the dialog closes.
                AuswahlFormStandard.ausgewaehlte_spalten = new List<string>();

                // Modal dialog; the results are read from the form object after it has been closed
                // and disposed.
                AuswahlFormStandard.ShowDialog();
                AuswahlFormStandard.Dispose();
                // A cancelled dialog ends the build without a message.
                if (AuswahlFormStandard.Abbruch) return false;


                // Each required choice is checked in turn: year (0 means none), trades, supply
                // areas, statuses and columns; the first empty one shows a message and ends the
                // build.
                if (AuswahlFormStandard.ausgewaehltes_jahr == 0)
                {
                    SYVELIO.MeldungsFenster.Zeigen("Sie haben kein Jahr ausgewählt\r\nDie Erstellung des Projektphasenplans wird abgebrochen.");
                    return false;
                }
                // Only stored after the 0 check, so ausgewaehltesJahr stays 0 on an abort.
                ausgewaehltesJahr = AuswahlFormStandard.ausgewaehltes_jahr;

                if (AuswahlFormStandard.ausgewaehlte_gewerke.Count() == 0)
                {
                    SYVELIO.MeldungsFenster.Zeigen("Sie haben kein Gewerk ausgewählt\r\nDie Erstellung des Projektphasenplans wird abgebrochen.");
                    return false;
                }
                Gewerke = AuswahlFormStandard.ausgewaehlte_gewerke;

                if (AuswahlFormStandard.ausgewaehlte_gebiete.Count() == 0)
                {
                    SYVELIO.MeldungsFenster.Zeigen("Sie haben kein Versorgungsgebiet ausgewählt\r\nDie Erstellung des Projektphasenplans wird abgebrochen.");
                    return false;
                }
                Gebiet = AuswahlFormStandard.ausgewaehlte_gebiete;

                if (AuswahlFormStandard.ausgewaehlte_statüsse.Count() == 0)
                {
                    SYVELIO.MeldungsFenster.Zeigen("Sie haben keinen Projektstatus ausgewählt\r\nDie Erstellung des Projektphasenplans wird abgebrochen.");
                    return false;
                }
                Status = AuswahlFormStandard.ausgewaehlte_statüsse;

                if (AuswahlFormStandard.ausgewaehlte_spalten.Count() == 0)
                {
                    SYVELIO.MeldungsFenster.Zeigen("Sie haben keinen Spalten ausgewählt\r\nDie Erstellung des Projektphasenplans wird abgebrochen.");
                    return false;
                }
                ausgewaehlte_spalten_aufrisikca = AuswahlFormStandard.ausgewaehlte_spalten;

                // The join keeps the order of the dialog's dictionary, not the click order: with
                // keys {Alle, A, B, C} and selected [C, A], Ausspaltungen becomes [A, C]. A name
                // selected twice would appear twice. "Alle" is kept here if selected.
                foreach (var Ausspalt in AuswahlFormStandard.spaltenliste.Join(AuswahlFormStandard.ausgewaehlte_spalten,
                    sortiert => sortiert.Key,
                    ausspalt => ausspalt,
                    (sortiert, ausspalt) => new { spalte = sortiert.Key }).ToList())
                {
                    Ausspaltungen.Add(Ausspalt.spalte);
                }
            }
            else if (_plantyp == "Vereinfacht")
            {

                // Fixed column titles that the simplified plan does not show; they are removed
                // from the parameter list, and every other parameter column becomes part of the
                // plan.
                List<string> ausgewaehlte_spalten_aufrisikca_Standard = new List<string>{
                        "Betreiber"
                        ,"Hinweis Betreiber"
                        ,"PSP Element"
                        ,"Von"
                        ,"Bis"
                        ,"Art der Maßnahme"
                        , "Planer 2"
                        ,"Baubeauftragter 2"
                        ,"Koordinierungsdatum"
                        , "Leitungslänge"
                        ,"Anzahl Hausanschlüsse Bestand"
                        ,"Anzahl Hausanschlüsse Neukunden"
                        ,"Schätzkosten Hausanschlüsse Bestand"
                        ,"Schätzkosten Hausanschlüsse Neukunden"
                        ,"Status"
                        ,"Schätzkosten"
            };
                // Titles missing from the parameters make First throw; the empty catch skips them,
                // so the list may name columns that are not configured.
                foreach (string titel in ausgewaehlte_spalten_aufrisikca_Standard)
                {
                    try
                    {
                        Koordinierung_Projektphasenplan.AusDatenExcel.ArbeitsblattVorbereiten.Infobereichsspalte InfoSpalte = InfospaltenParameter.Where(x => x.SpaltennameFürAuswahlformular == titel).First();
                        // Removes only the first parameter column with that form name.
                        InfospaltenParameter.Remove(InfoSpalte);
                    }
                    catch { }
                }

                //Spaltenliste - alle verbleibenden Spalten:
                Ausspaltungen.Clear();
                // The remaining columns are taken in parameter order, which is SPALTENNUMMER order
                // from the database query.
                foreach (var Ausspalt in InfospaltenParameter)
                {
                    Ausspaltungen.Add(Ausspalt.SpaltennameFürAuswahlformular);
                }

                // The simplified dialog has no column and status choice, so only year, trades and
                // areas are checked below.
                AuswahlFormVereinfacht.ShowDialog();
                AuswahlFormVereinfacht.Dispose();
                if (AuswahlFormVereinfacht.Abbruch) return false;

                // Same abort rules as the standard branch, with year checked first.
                if (AuswahlFormVereinfacht.ausgewaehltes_jahr == 0)
                {
                    SYVELIO.MeldungsFenster.Zeigen("Sie haben kein Jahr ausgewählt\r\nDie Erstellung des Projektphasenplans wird abgebrochen.");
                    return false;
                }

                if (AuswahlFormVereinfacht.ausgewaehlte_gewerke.Count() == 0)
                {
                    SYVELIO.MeldungsFenster.Zeigen("Sie haben kein Gewerk ausgewählt\r\nDie Erstellung des Projektphasenplans wird abgebrochen.");
                    return false;
                }

                if (AuswahlFormVereinfacht.ausgewaehlte_gebiete.Count() == 0)
                {
                    SYVELIO.MeldungsFenster.Zeigen("Sie haben kein Versorgungsgebiet ausgewählt\r\nDie Erstellung des Projektphasenplans wird abgebrochen.");
                    return false;
                }
                Gebiet = AuswahlFormVereinfacht.ausgewaehlte_gebiete;
                ausgewaehltesJahr = AuswahlFormVereinfacht.ausgewaehltes_jahr;
                Gewerke = AuswahlFormVereinfacht.ausgewaehlte_gewerke;
                // Fixed status list for the simplified plan; it contains "keine Angabe", which
                // dbLeseGewerksdaten assigns to rows without a planning status, so such rows are
                // kept.
                Status = new List<string>{
                "Koordinierung", "Planung", "Entwurfsplanung","Detailplanung",
                "Freigabe zur Ausführung","Projekt verschoben/abgesagt",
                "Bauvorbereitung","Bau","Baunachbereitung", "laufende Dokumentation"
                ,"Abgeschlossen","keine Angabe"};
            }
            else if (_plantyp == "Mittelabfluss")
            {
                //Aufgrund des hier vorhandenen Auswahlformulars ist diese Reihenfolge einzuhalten

                AuswahlFormMittelabfluss.spaltenliste = new Dictionary<string, string>();
                // Same dictionary setup as for "Standard"; the dialog for this plan type needs it
                // filled before ShowDialog.
                AuswahlFormMittelabfluss.spaltenliste.Add("Alle", "0");
                foreach (Koordinierung_Projektphasenplan.AusDatenExcel.ArbeitsblattVorbereiten.Infobereichsspalte IBS in InfospaltenParameter)
                {
                    AuswahlFormMittelabfluss.spaltenliste.Add(IBS.SpaltennameFürAuswahlformular, IBS.SpalteAktivFürFormular);
                }

                AuswahlFormMittelabfluss.ausgewaehlte_spalten = new List<string>();

                AuswahlFormMittelabfluss.ShowDialog();
                AuswahlFormMittelabfluss.Dispose();
                // The distribution type and number of weeks to skip are copied into MiAbfl before
                // the cancel check, so they are set even when the user cancels.
                _mifl.Verteilungstyp = AuswahlFormMittelabfluss.ausgewaehlt_verteilung_typ;
                _mifl.Verteilung_ignorieredieerstenKWs = AuswahlFormMittelabfluss.ausgewaehlt_Verteilung_KW;
                // Cancel check for the Mittelabfluss dialog, after its settings have been taken
                // over.
                if (AuswahlFormMittelabfluss.Abbruch) return false;

            if (AuswahlFormMittelabfluss.ausgewaehltes_jahr == 0)
                {
                    SYVELIO.MeldungsFenster.Zeigen("Sie haben kein Jahr ausgewählt\r\nDie Erstellung des Mittelabflussplans wird abgebrochen.");
                    return false;
                }
                ausgewaehltesJahr = AuswahlFormMittelabfluss.ausgewaehltes_jahr;

                if (AuswahlFormMittelabfluss.ausgewaehlte_gewerke.Count() == 0)
                {
                    SYVELIO.MeldungsFenster.Zeigen("Sie haben kein Gewerk ausgewählt\r\nDie Erstellung des Mittelabflussplans wird abgebrochen.");
                    return false;
                }
                Gewerke = AuswahlFormMittelabfluss.ausgewaehlte_gewerke;

                if (AuswahlFormMittelabfluss.ausgewaehlte_gebiete.Count() == 0)
                {
                    SYVELIO.MeldungsFenster.Zeigen("Sie haben kein Versorgungsgebiet ausgewählt\r\nDie Erstellung des Mittelabflussplans wird abgebrochen.");
                    return false;
                }
                Gebiet = AuswahlFormMittelabfluss.ausgewaehlte_gebiete;

                // FiltereGewerksliste_nach_Status returns without filtering for plan type
                // "Mittelabfluss", so this status list does not remove rows there.
                Status = new List<string> { "Bau" }; //Fest eingestellt

                if (AuswahlFormMittelabfluss.ausgewaehlte_spalten.Count() == 0)
                {
                    SYVELIO.MeldungsFenster.Zeigen("Sie haben keinen Spalten ausgewählt\r\nDie Erstellung des Mittelabflussplans wird abgebrochen.");
                    return false;
                }
                ausgewaehlte_spalten_aufrisikca = AuswahlFormMittelabfluss.ausgewaehlte_spalten;

                // Same ordered join as in the standard branch: selected names in dictionary order.
                foreach (var Ausspalt in AuswahlFormMittelabfluss.spaltenliste.Join(AuswahlFormMittelabfluss.ausgewaehlte_spalten,
                    sortiert => sortiert.Key,
                    ausspalt => ausspalt,
                    (sortiert, ausspalt) => new { spalte = sortiert.Key }).ToList())
                {
                    Ausspaltungen.Add(Ausspalt.spalte);
                }
            }



            // Progress window shown during the long Excel steps; it is closed on the later failure
            // paths and at the end.
            Progressbar_PPhPlan Progress = new Progressbar_PPhPlan();
            Progress.UseWaitCursor = true;
            // Placeholder sender and event arguments, passed only because the progress method
            // takes them.
            object sender = new object();
            EventArgs e = new EventArgs();
            Progress.Visible = true;
            Progress.fortschritts_info = "Daten werden eingelesen ...";
            Progress.ProgressBar_naechsterSchritt(sender, e, 1, Progress.fortschritts_info);
            //1 - alle Projektdaten holen


            ok = ProjektUndGewerk.dbLeseGewerksdaten(ausgewaehltesJahr, "", "", "LetztesBlatt", MDBSWP, ORCLSWP, "Koordinierungsmaßnahmen > Export > Projektphasenplan");
            // Each filter removes rows from Gewerksliste in place, in this order: trade, supply
            // area, status, then projects flagged for exclusion from the Mittelabfluss plan.
            ok = ProjektUndGewerk.FiltereGewerksliste_nach_Gewerk(Gewerke, _plantyp);
            ok = ProjektUndGewerk.FiltereGewerksliste_nach_Gebiet(Gebiet);
            ok = ProjektUndGewerk.FiltereGewerksliste_nach_Status(Status, _plantyp);
            ok = ProjektUndGewerk.FiltereGewerksliste_auf_zu_ignorierende_Projekte(_plantyp);
            // Stops when the filters leave no rows, which also keeps the later calls to
            // Gewerksliste.First from throwing.
            if (ProjektUndGewerk.Gewerksliste.Count() == 0)
            {
                SYVELIO.MeldungsFenster.Zeigen("Es gibt keine Projekte, die den gewählten Filterkriterien entsprechen.\r\nDie Erstellung des Projektphasenplans wird abgebrochen.");
                return false;
            }

            //2 - Excel-Arbeitsblatt vorbereiten:
            Koordinierung_Projektphasenplan.AusDatenExcel.ArbeitsblattVorbereiten.ExcelEinrichten ExcelImport = new AusDatenExcel.ArbeitsblattVorbereiten.ExcelEinrichten(ProjektUndGewerk.Plantyp);




            // The default info columns are dropped and rebuilt from the parameter list in the
            // order of Ausspaltungen; a name without a matching parameter column makes First
            // throw.
            ExcelImport.Planzeichenparameter.Infobereichsspalten.Clear();    /*alle InfoSpalten entfernen,*/

            foreach (string ausgewählteSpalte in Ausspaltungen)     /* dann Elemente aus InfospaltenParameter einfügen und zwar in der Reihenfolge der ausgewählten_spalten*/
            {
                ExcelImport.Planzeichenparameter.Infobereichsspalten.Add(
                    InfospaltenParameter.Where(x => x.SpaltennameFürAuswahlformular == ausgewählteSpalte).First()
                    );
            }

            //Die Spalten im ProjektUndGewerk auf die ausgewählten reduzieren, sonst werden alle mittransportiert.
            ProjektUndGewerk.FiltereSpalten_Datensätze(Ausspaltungen, InfospaltenParameter);



            Progress.fortschritts_info = "... Excel-Vorlage wird eingerichtet...";
            Progress.ProgressBar_naechsterSchritt(sender, e, 1, Progress.fortschritts_info);

            SYVELIO.ExcelDatei Xls = null;
            // "Vereinfacht" and "Standard" start from a new empty workbook in the temp folder,
            // replacing an older file of that name; "Mittelabfluss" starts from a copy of a
            // template.
            if (_plantyp == "Vereinfacht")
            {
                // Fixed file name per plan type, so a second run replaces the workbook of the
                // first run.
                Xls = new SYVELIO.ExcelDatei(new FileInfo(Path.GetTempPath() + @"Koordinierung_Projektphasenplan_vereinfacht.xlsx"));  /* wird überschrieben*/
                Xls.xlsNeueExcelDateiAnlegenAlteLoeschen();
                if (!Xls.Status)
                {
                    Xls.Applikation.Quit();
                    return false;
                }
            }
            else if (_plantyp == "Standard")
            {
                Xls = new SYVELIO.ExcelDatei(new FileInfo(Path.GetTempPath() + @"Koordinierung_Projektphasenplan.xlsx"));  /* wird überschrieben*/
                Xls.xlsNeueExcelDateiAnlegenAlteLoeschen();
                if (!Xls.Status)
                {
                    Xls.Applikation.Quit();
                    return false;
                }

            }else if (_plantyp == "Mittelabfluss")
            {
                // Template folder given relative to the working directory.
                string Vorlagenpfad = @"..\..\..\Projekte\LORBEVEL\cvUDV\Vorlagen\Koordinierungsmaßnahmen\"; 
                SYVELIO.Vorlagenverwaltung Vorl = new SYVELIO.Vorlagenverwaltung();
                Vorl.Datei = new System.IO.FileInfo(Vorlagenpfad + @"Vorlage_Mittelabflussplan.xlsx");
                // Copies the template to a new file, replacing an older copy, and returns an
                // ExcelDatei for it whose Status reports the result.
                Xls = Vorl.datErstelleKopieUeberschreibeAlteDatei("Koord_Mittelabflussplan");
                if (!Xls.Status)
                {
                    SYVELIO.MeldungsFenster.Zeigen("Fehler beim Erstellen der Vorlagenkopie für den Mittelabflussplan\n");
                    System.Windows.Forms.Application.UseWaitCursor = false;
                    return false;
                }
                // A fresh ExcelDatei is built on the copied file so that it can be opened below.
                Xls = new SYVELIO.ExcelDatei(Xls.DateiInfo);
                // The copy is opened with formulas switched off and comma as decimal separator,
                // which matches the German formula text and separators written later.
                if (!Xls.OeffneXlDateiFormelnDeaktiviertKommaAlsDezimaltrennzeichen())
                {
                    SYVELIO.MeldungsFenster.Zeigen("Öffnen von " + Xls.DateiInfo.FullName + "nicht erfolgreich" + "\n" + "Programmabbruch");
                    System.Windows.Forms.Application.UseWaitCursor = false;
                    return false;
                }
            }
            

            
            
            // After FiltereSpalten_Datensätze each row should have exactly one field per info
            // column; a different count, or a failed filter step (ok false), means the column
            // parameters do not fit the query and the build stops.
            if (ProjektUndGewerk.Gewerksliste.First().Felder.Count() != ExcelImport.Planzeichenparameter.Infobereichsspalten.Count()
                 || ok == false
                )
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler! Die Parametrierung der Spalten für den Projektphasenplan (Koordinierung) ist nicht korrekt!\r\n" +
                    "Anzahl Spalten Gewerksdaten: " + ProjektUndGewerk.Gewerksliste.First().Felder.Count().ToString() +
                    "\r\nAnzahl Spalten Parametrierung: " + ExcelImport.Planzeichenparameter.Infobereichsspalten.Count().ToString());
                Progress.Close();
                Xls.Applikation.Quit();
                return false;
            }

            
            // The Mittelabfluss sheet is built without legend; for the other types the legend flag
            // is true, and ExcelEinrichten draws it only when its plan type is
            // "Projektphasenplan".
            if (_plantyp == "Mittelabfluss")
            {
                if (!ExcelImport.Richte_ExcelSheetProjektphasenplanEin(ausgewaehltesJahr, "Tabelle1", ProjektUndGewerk.Gewerksliste, Xls, false /*ohne Legende*/))
                {
                    Progress.Close();
                    Xls.Applikation.Quit();
                    return false;
                }
            }
            else
            {
                if (!ExcelImport.Richte_ExcelSheetProjektphasenplanEin(ausgewaehltesJahr, "Tabelle1", ProjektUndGewerk.Gewerksliste, Xls, true /*mit Legende*/))
                {
                    Progress.Close();
                    Xls.Applikation.Quit();
                    return false;
                }
            }

            Progress.fortschritts_info = "... Projektdaten werden geschrieben ...";
            Progress.ProgressBar_naechsterSchritt(sender, e, 1, Progress.fortschritts_info);

            //3 - Infobereich schreiben
            Koordinierung_Projektphasenplan.AusDatenExcel.InfoBereichSchreiben InfoBS = new AusDatenExcel.InfoBereichSchreiben();
            // Writes the info columns of every row into "Tabelle1", which must already exist from
            // the setup step.
            if (!InfoBS.Schreibe_ExcelSheetInfobereich("Tabelle1", ProjektUndGewerk, ExcelImport.Planzeichenparameter, Xls))
            { Progress.Close(); Xls.Applikation.Quit(); return false; }

            Progress.fortschritts_info = "... Projektphasen werden eingetragen ...";
            Progress.ProgressBar_naechsterSchritt(sender, e, 1, Progress.fortschritts_info);

            //4 - Gantt-Diagramm im Infobereich zeichnen
            Koordinierung_Projektphasenplan.AusDatenExcel.GanttDiagramm GD = new AusDatenExcel.GanttDiagramm();
            // Colours the phase bars, or for Mittelabfluss writes the weekly costs and the sum
            // rows; _mifl is null for the other plan types.
            GD.Zeichne_ExcelSheetProjektphasenplan(_plantyp, ausgewaehltesJahr, String.Join(", ", Gewerke.ToArray()), String.Join(", ", Gebiet.ToArray()), ProjektUndGewerk.Gewerksliste, ExcelImport.Planzeichenparameter, Xls, this._mifl);
            //Mittelabflussdiagramme: Geschäftsjahr und Kalenderwochen
            if (_plantyp == "Mittelabfluss")
            {
                Progress.fortschritts_info = "... Diagramm Geschäftsjahr wird gezeichnet ...";
                Progress.ProgressBar_naechsterSchritt(sender, e, 1, Progress.fortschritts_info);

                // The charts read the sum cells and sum lists that GanttDiagramm stored in _mifl,
                // so this must come after the call above.
                Koordinierung_Projektphasenplan.AusDatenExcel.Mittelabflussdiagramme Diag = new AusDatenExcel.Mittelabflussdiagramme(this._mifl);
                Diag.ZeichneDiag1(ausgewaehltesJahr, String.Join(", ", Gewerke.ToArray()), String.Join(", ", Gebiet.ToArray()), ProjektUndGewerk.Gewerksliste, ExcelImport.Planzeichenparameter, Xls);

                Progress.fortschritts_info = "... Diagramm Kalenderwochen wird gezeichnet ...";
                Progress.ProgressBar_naechsterSchritt(sender, e, 1, Progress.fortschritts_info);
                // Copies the first chart sheet to a second one showing only the weekly series.
                Diag.ZeichneDiag2(Xls);
            }

            //Tabellenblätter des Mittelabflussplans benennen
            if (_plantyp == "Mittelabfluss")
            {
                ((Excel.Worksheet)Xls.Applikation.Worksheets["Tabelle2"]).Name = "Diagramm Jahr";
                ((Excel.Worksheet)Xls.Applikation.Worksheets["Tabelle3"]).Name = "Diagramm KW";
                // The result sheet is renamed and selected last, after the chart sheets whose
                // series refer to it by its old name.
                Excel.Worksheet wksMittelabfluss = (Excel.Worksheet)Xls.Applikation.Worksheets["Tabelle1"];
                wksMittelabfluss.Name = "Mittelabfluss";
                wksMittelabfluss.Select(Type.Missing);
            }

            // Hands the workbook to the user by showing Excel; it is not saved here.
            Xls.Applikation.Visible = true;
            Progress.Close();
            return true;
        }

        /// <summary>
        /// Container for the row model: one Gewerk per trade row and ProjekteUndGewerke holding and
        /// filtering the list.
        /// </summary>
        public class EinDaten
        {
            public EinDaten()
            {
            }
            /// <summary>
            /// One trade of one project as read from one query row: the generic fields SPALTE1,
            /// SPALTE2, ..., a few named fields used by the filters, and seven week spans for the
            /// planning and construction phases.
            /// </summary>
            public class Gewerk
            {
                private List<syneVo.FeldInfo> _felder = new List<FeldInfo>();
                private Koordinierung_Projektphasenplan.EinDaten.Gewerk.ExcelZeilenSonderformatierung _excelzeilensonderformatierung = new EinDaten.Gewerk.ExcelZeilenSonderformatierung();
                private System.Collections.Generic.Dictionary<string, SYVELIO.Datumsfunktionen.KWSpanne> _allekwbereichsthemen;
                /// <summary>
                /// Creates the seven phase spans with their bar colour indices; it has to run
                /// before BerechneZeitspannen and before AlleKWBereichsThemen is read, because both
                /// use these spans.
                /// </summary>
                public void InitialisiereZeitspannen()
                {
                    this._koordinierung = new SYVELIO.Datumsfunktionen.KWSpanne();
                    this._koordinierung.Balkenfarbe = 6; //Gelb
                    this._koordinierung.InitialisiereKWSpanne();

                    this._entwurfsplanung = new SYVELIO.Datumsfunktionen.KWSpanne();
                    this._entwurfsplanung.Balkenfarbe = 45; //Orange
                    this._entwurfsplanung.InitialisiereKWSpanne();

                    this._detailplanung = new SYVELIO.Datumsfunktionen.KWSpanne();
                    this._detailplanung.Balkenfarbe = 32; //Blau
                    this._detailplanung.InitialisiereKWSpanne();

                    this._bauvorbereitung = new SYVELIO.Datumsfunktionen.KWSpanne();
                    this._bauvorbereitung.Balkenfarbe = 4; // Hellgrün
                    this._bauvorbereitung.InitialisiereKWSpanne();

                    this._bau = new SYVELIO.Datumsfunktionen.KWSpanne();
                    this._bau.Balkenfarbe = 53; // Braun
                    this._bau.InitialisiereKWSpanne();

                    this._baunachbereitung = new SYVELIO.Datumsfunktionen.KWSpanne();
                    this._baunachbereitung.Balkenfarbe = 13; // Violett
                    this._baunachbereitung.InitialisiereKWSpanne();

                    this._dokumentation = new SYVELIO.Datumsfunktionen.KWSpanne();
                    this._dokumentation.Balkenfarbe = 3; // Rot
                    this._dokumentation.InitialisiereKWSpanne();
                }

                /// <summary>
                /// Builds a new dictionary on every read; the fixed order of keys here decides the
                /// drawing order of the bars and the order of the legend entries.
                /// </summary>
                public Dictionary<string, SYVELIO.Datumsfunktionen.KWSpanne> AlleKWBereichsThemen
                {
                    get
                    {
                        this._allekwbereichsthemen = new Dictionary<string, Datumsfunktionen.KWSpanne>();
                        this._allekwbereichsthemen.Add("Koordinierung", this._koordinierung);
                        this._allekwbereichsthemen.Add("Entwurfsplanung", this._entwurfsplanung);
                        this._allekwbereichsthemen.Add("Detailplanung", this._detailplanung);
                        this._allekwbereichsthemen.Add("Bauvorbereitung", this._bauvorbereitung);
                        this._allekwbereichsthemen.Add("Bau", this._bau);
                        this._allekwbereichsthemen.Add("Baunachbereitung", this._baunachbereitung);
                        this._allekwbereichsthemen.Add("Dokumentation", this._dokumentation);
                        return this._allekwbereichsthemen;
                    }
                }
                public string Name { get; set; }
                public string Projektnummer { get; set; }
                public string Versorgungsgebiet { get; set; }
                public string Betreiber { get; set; }
                public string Status { get; set; }
                public string FirmaTiefbau { get; set; }
                public string FirmaRohrbau { get; set; }
                public string Baubeauftragter1 { get; set; }
                public string Jahreszuweisung { get; set; }
                public List<syneVo.FeldInfo> Felder
                {
                    get { return this._felder; }
                    set { this._felder = value; }
                }

                internal string geplanteAusfBeginnJahr { get; set; }
                internal string geplanteAusfEndJahr { get; set; }



                //Mifl
                /// <summary>
                /// Für den Mittelabflussplan soll gelten
                /// -1 Projekt im Mittelabflussplan ignorieren
                ///  0 Projekt berücksichtigen (Default)
                /// </summary>
                public string ignoriereProjektimMittelabflussplan { get; set; }

                //Ende Mifl

                /// <summary>
                /// Diese beiden Properties werden für die Projektphasenpläne benötigt
                /// </summary>
                public List<Koordinierung_Projektphasenplan.Info> InfoWerte { get; set; }
                /// <summary>
                /// Row formatting read only for plan types "Wirtschaftsplan" and "Mittelfristplan";
                /// InfoBereichSchreiben maps its text values ("red", "bold", "ja", ...) to Excel
                /// formatting.
                /// </summary>
                public Koordinierung_Projektphasenplan.EinDaten.Gewerk.ExcelZeilenSonderformatierung ExcelZeilenFormatierung { get { return this._excelzeilensonderformatierung; } set { this._excelzeilensonderformatierung = value; } }
                public class ExcelZeilenSonderformatierung
                {
                    public string Textfarbe { get; set; }
                    public string Textfett { get; set; }
                    public string Zellfarbe { get; set; }
                    public string Randoben { get; set; }
                    public string Randunten { get; set; }
                    public ExcelZeilenSonderformatierung() { }
                }

                public SYVELIO.Datumsfunktionen.KWSpanne Koordinierung { get { return this._koordinierung; } set { this._koordinierung = value; } }
                public SYVELIO.Datumsfunktionen.KWSpanne Entwurfsplanung { get { return this._entwurfsplanung; } set { this._entwurfsplanung = value; } }
                public SYVELIO.Datumsfunktionen.KWSpanne Detailplanung { get { return this._detailplanung; } set { this._detailplanung = value; } }
                public SYVELIO.Datumsfunktionen.KWSpanne Bauvorbereitung { get { return this._bauvorbereitung; } set { this._bauvorbereitung = value; } }
                public SYVELIO.Datumsfunktionen.KWSpanne Bau { get { return this._bau; } set { this._bau = value; } }
                public SYVELIO.Datumsfunktionen.KWSpanne Baunachbereitung { get { return this._baunachbereitung; } set { this._baunachbereitung = value; } }
                public SYVELIO.Datumsfunktionen.KWSpanne Dokumentation { get { return this._dokumentation; } set { this._dokumentation = value; } }
                /// <summary>
                /// Derives all seven phase spans from one query row and returns false when one of
                /// the four start weeks is invalid. Each of the first four phases ends one week
                /// before the next phase starts; construction starts in the week of its planned
                /// date and the last three phases are chained by their durations. A year above 2000
                /// marks a week as set.
                /// </summary>
                public bool BerechneZeitspannen(Dictionary<string, string> WertearrayAusOracle)
                {

                    SYVELIO.Datumsfunktionen DSF = new SYVELIO.Datumsfunktionen();
                    // The four planning start weeks come as text and are converted into KW values
                    // whose DS_ok flag tells whether the text could be read; null becomes "".
                    this.Koordinierung.vonKW = SYVELIO.Datumsfunktionen.KWUmwandlung.WandleStringInKWUm(SYVELIO.Allgemein.NVL(WertearrayAusOracle["KOORDI_PLAN_START"].ToString(), ""));
                    this.Entwurfsplanung.vonKW = SYVELIO.Datumsfunktionen.KWUmwandlung.WandleStringInKWUm(SYVELIO.Allgemein.NVL(WertearrayAusOracle["ENTWURF_PLAN_START"].ToString(), ""));
                    this.Detailplanung.vonKW = SYVELIO.Datumsfunktionen.KWUmwandlung.WandleStringInKWUm(SYVELIO.Allgemein.NVL(WertearrayAusOracle["DETAIL_PLAN_START"].ToString(), ""));
                    this.Bauvorbereitung.vonKW = SYVELIO.Datumsfunktionen.KWUmwandlung.WandleStringInKWUm(SYVELIO.Allgemein.NVL(WertearrayAusOracle["BAUVORB_PLAN_START"].ToString(), ""));
                    // One unreadable start week stops the whole row; dbLeseGewerksdaten then
                    // closes both connections and ends the program.
                    if (!this.Koordinierung.vonKW.DS_ok || !this.Entwurfsplanung.vonKW.DS_ok
                        || !this.Detailplanung.vonKW.DS_ok || !this.Bauvorbereitung.vonKW.DS_ok
                        )
                    {
                        // The first field value is shown as the project identifier, which assumes
                        // the row has at least one SPALTE field.
                        SYVELIO.MeldungsFenster.Zeigen("Fehler bei Projekt " + this.Felder.First().FeldWert + ",\nGewerk " + this.Name + ":" +
                            "\nÜberprüfen Sie die Eingaben für die Termine!" +
                            "\nKalenderwochen müssen in der Schreibweise mm/yyyy eingegeben werden." +
                            "\nKoordinierungsbeginn (KW): " + this.Koordinierung.vonKW.KWocheUndJahr +
                            "\nBeginn Detailplanung (KW): " + this.Detailplanung.vonKW.KWocheUndJahr +
                            "\nBeginn Bauvorbereitung (KW): " + this.Bauvorbereitung.vonKW.KWocheUndJahr +
                            "\nProgramm wird beendet");
                        return false;
                    }
                    // The construction start comes as a date, not as a week text, and is turned
                    // into a week below.
                    this.Bau.vonDatum = Convert.ToDateTime(DSF.NVLDatum(WertearrayAusOracle["AUSF_GEPLANT_DATUM"].ToString()));
                    System.Globalization.DateTimeFormatInfo dfi = new System.Globalization.DateTimeFormatInfo();
                    // Uses the current culture's calendar with the rule that a week belongs to the
                    // year holding at least four of its days.
                    dfi = System.Globalization.DateTimeFormatInfo.CurrentInfo;
                    System.Globalization.Calendar cal = dfi.Calendar;
                    System.Globalization.CalendarWeekRule rule = System.Globalization.CalendarWeekRule.FirstFourDayWeek;
                    // Week of the planned construction date, e.g. a date in the second week of the
                    // year gives week 2 of that year.
                    this.Bau.vonKW = DSF.Hole_KW_zu_Datum(this.Bau.vonDatum, cal, rule, dfi);
                    // The end of each planning phase is the week before the next phase starts,
                    // e.g. detail planning from 10/2024 with preparation from 20/2024 gives detail
                    // planning 10/2024 to 19/2024; without a valid next start, the phase ends in
                    // its start week.
                    if (this.Entwurfsplanung.vonKW.Jahr > 2000)
                    {
                        this.Koordinierung.bisKW = DSF.AddiereWochenZuKW(this.Entwurfsplanung.vonKW, -1);       //jeweils eine Woche vorher
                    }
                    else
                    {
                        this.Koordinierung.bisKW = this.Koordinierung.vonKW;                                    //sonst gleich
                    }
                    if (this.Detailplanung.vonKW.Jahr > 2000)
                    {
                        this.Entwurfsplanung.bisKW = DSF.AddiereWochenZuKW(this.Detailplanung.vonKW, -1);       //jeweils eine Woche vorher
                    }
                    else
                    {
                        this.Entwurfsplanung.bisKW = this.Entwurfsplanung.vonKW;                                //sonst gleich
                    }
                    if (this.Bauvorbereitung.vonKW.Jahr > 2000)
                    {
                        this.Detailplanung.bisKW = DSF.AddiereWochenZuKW(this.Bauvorbereitung.vonKW, -1);       //jeweils eine Woche vorher
                    }
                    else
                    {
                        this.Detailplanung.bisKW = this.Detailplanung.vonKW;                                    //sonst gleich
                    }
                    if (this.Bau.vonKW.Jahr > 2000)
                    {
                        this.Bauvorbereitung.bisKW = DSF.AddiereWochenZuKW(this.Bau.vonKW, -1);       //jeweils eine Woche vorher
                    }
                    else
                    {
                        this.Bauvorbereitung.bisKW = this.Bauvorbereitung.vonKW;                                    //sonst gleich
                    }
                    if (this.Bau.DauerInWochen == 20)
                    {
                        Console.WriteLine("xxxxxxxx");
                    }
                    // Durations in weeks; empty becomes "0", and text that is not a number or
                    // exceeds the Int16 range throws, which dbLeseGewerksdaten catches as a read
                    // failure.
                    this.Bau.DauerInWochen = (int)Convert.ToInt16(SYVELIO.Allgemein.NVL(WertearrayAusOracle["AUSF_GEPLANT_DAUER_WOCHEN"].ToString(), "0"));
                    this.Baunachbereitung.DauerInWochen = (int)Convert.ToInt16(SYVELIO.Allgemein.NVL(WertearrayAusOracle["BAUNACHB_PLAN_DAUER_WOCHEN"].ToString(), "0"));
                    this.Dokumentation.DauerInWochen = (int)Convert.ToInt16(SYVELIO.Allgemein.NVL(WertearrayAusOracle["DOKU_PLAN_DAUER_WOCHEN"].ToString(), "0"));
                    // The chain of construction, follow-up and documentation is only built when
                    // construction has a valid start; otherwise these spans keep their initial
                    // values.
                    if (this.Bau.vonKW.Jahr > 2000) //dann haben wir alle Daten
                    {
                        if (this.Bau.DauerInWochen > 0)
                        {
                            // The end is start plus duration minus one, so the duration counts the
                            // start week: start 10/2024 with 4 weeks ends in 13/2024.
                            this.Bau.bisKW = DSF.AddiereWochenZuKW(this.Bau.vonKW, this.Bau.DauerInWochen - 1);
                            if (this.Baunachbereitung.DauerInWochen > 0)
                            {
                                // Follow-up starts the week after construction ends: with
                                // construction 10–13/2024 and 2 weeks follow-up it runs
                                // 14–15/2024, and 1 week of documentation gives 16/2024.
                                this.Baunachbereitung.vonKW = DSF.AddiereWochenZuKW(this.Bau.bisKW, 1);
                                this.Baunachbereitung.bisKW = DSF.AddiereWochenZuKW(this.Baunachbereitung.vonKW, this.Baunachbereitung.DauerInWochen - 1);
                                if (this.Dokumentation.DauerInWochen > 0)
                                {
                                    this.Dokumentation.vonKW = DSF.AddiereWochenZuKW(this.Baunachbereitung.bisKW, 1);
                                    this.Dokumentation.bisKW = DSF.AddiereWochenZuKW(this.Dokumentation.vonKW, this.Dokumentation.DauerInWochen - 1);
                                }
                                else
                                {
                                    // Without documentation weeks, its end is set to the end of
                                    // the follow-up phase.
                                    this.Dokumentation.bisKW = this.Baunachbereitung.bisKW;
                                }
                            }
                            else
                            {
                                this.Baunachbereitung.bisKW = this.Bau.bisKW;
                                // Week 0 of year 2000 marks an empty span; the drawing code skips
                                // spans whose start year is not above 2000.
                                this.Dokumentation.vonKW = new SYVELIO.Datumsfunktionen.KW(2000, 0);
                                this.Dokumentation.bisKW = new SYVELIO.Datumsfunktionen.KW(2000, 0);
                            }
                        }
                        else
                        {
                            // Without a construction duration, construction is one week long and
                            // the following two phases are marked empty.
                            this.Bau.bisKW = this.Bau.vonKW;
                            this.Baunachbereitung.vonKW = new SYVELIO.Datumsfunktionen.KW(2000, 0);
                            this.Baunachbereitung.bisKW = new SYVELIO.Datumsfunktionen.KW(2000, 0);
                            this.Dokumentation.vonKW = new SYVELIO.Datumsfunktionen.KW(2000, 0);
                            this.Dokumentation.bisKW = new SYVELIO.Datumsfunktionen.KW(2000, 0);
                        }
                    }
                    return true;
                }
                private SYVELIO.Datumsfunktionen.KWSpanne _koordinierung;
                private SYVELIO.Datumsfunktionen.KWSpanne _entwurfsplanung;
                private SYVELIO.Datumsfunktionen.KWSpanne _detailplanung;
                private SYVELIO.Datumsfunktionen.KWSpanne _bauvorbereitung;
                private SYVELIO.Datumsfunktionen.KWSpanne _bau;
                private SYVELIO.Datumsfunktionen.KWSpanne _baunachbereitung;
                private SYVELIO.Datumsfunktionen.KWSpanne _dokumentation;
                private string _sql_befehl;
                /// <summary>
                /// The setter rejects null or empty text with a message and keeps the previous
                /// value.
                /// </summary>
                public string SQLbefehl
                {
                    get
                    {
                        return this._sql_befehl;
                    }
                    set
                    {
                        if (value == null || value.Length == 0)
                        {
                            SYVELIO.MeldungsFenster.Zeigen("SQL-Befehl darf nicht leer sein!\n" + this.Name);
                            return;
                        }
                        this._sql_befehl = value;
                    }
                }
            }

            /// <summary>
            /// Holds the trade rows for one mapped plan type; the read method fills the list, and
            /// the filter methods remove rows from it in place.
            /// </summary>
            public class ProjekteUndGewerke
            {
                private List<Koordinierung_Projektphasenplan.EinDaten.Gewerk> _gewerksliste;
                private string _plantyp;

                public ProjekteUndGewerke(string Plantyp) { this._plantyp = Plantyp; }
                public List<EinDaten.Gewerk> Gewerksliste { get { return _gewerksliste; } internal set { this._gewerksliste = value; } }
                public string Plantyp { get { return _plantyp; } internal set { this._plantyp = value; } }


                /// <summary>
                /// Refreshes a materialized view, takes the SQL script from the Access parameter
                /// table, fills in the placeholders, runs it in Oracle and builds one Gewerk per
                /// result row. Returns false on a failed refresh or any exception while building
                /// rows; an invalid start week ends the program.
                /// </summary>
                public bool dbLeseGewerksdaten(int AUSGEWJAHR, string AUSGEWGEWERKE, string AUSGEWBETREIBER, String Blattposition, SYVELIO.Datenbankfunktionen.mdb MDB, SYVELIO.Datenbankfunktionen.Orcl ORCL, String T_Allg_Para_Name)
                {
                    // Each call starts a new list, so rows from an earlier call are dropped.
                    this._gewerksliste = new List<EinDaten.Gewerk>();
                    SYVELIO.Datumsfunktionen FKT_DATUM = new SYVELIO.Datumsfunktionen();
                    string a;
                    // The view must be refreshed before the script runs; on failure the text
                    // returned through the out parameter is shown.
                    if (!ORCL.MVs_aktualisieren("MV_KOO_GEWERKE_AGGREGIERT", "P_MVREFRESH", out a))
                    {
                        SYVELIO.MeldungsFenster.Zeigen("Fehler beim Aktualisieren der Materialisierten Sicht MV_KOO_GEWERKE_AGGREGIERT" + "\r\n" + a);
                        return false;
                    }
                    // The parameter name is put into the SQL text with single quotes doubled; the
                    // result is stored under a key that includes the year.
                    MDB.Abfrage("PPlanScript" + AUSGEWJAHR.ToString(), "SELECT Wert, Name FROM T_Allgemeine_Parameter WHERE  Name = '" + (T_Allg_Para_Name ?? "").Replace("'", "''") + "'", "Name");
                    // Takes the "Wert" column of the first matching parameter row; with no
                    // matching row First throws and the exception leaves this method.
                    String scriptf = MDB.AbfragenDict["PPlanScript" + AUSGEWJAHR.ToString()].Values.First()["Wert"];
                    // Puts the year into the script, e.g. "PH_PLANJAHR" becomes "2024".
                    scriptf = Regex.Replace(scriptf, "PH_PLANJAHR", AUSGEWJAHR.ToString());
                    // Operator and trade placeholders are only replaced for "Wirtschaftsplan" and
                    // "Mittelfristplan"; for the plan types used here they stay in the script.
                    if (_plantyp == "Wirtschaftsplan" || _plantyp == "Mittelfristplan")
                    {
                        scriptf = Regex.Replace(scriptf, "PH_BETREIBER", AUSGEWBETREIBER);
                        scriptf = Regex.Replace(scriptf, "PH_GEWERKE", AUSGEWGEWERKE);
                    }
                    // The result rows are stored under "PuG" plus the year and keyed by the column
                    // "PK".
                    ORCL.Abfrage("PuG" + AUSGEWJAHR.ToString(), scriptf.ToString(), "PK");
                    try
                    {
                        syneVo.FeldInfo Feld = new FeldInfo();
                        foreach (Dictionary<string, string> Z in ORCL.AbfragenDict["PuG" + AUSGEWJAHR.ToString()].Values)
                        {
                            EinDaten.Gewerk G = new EinDaten.Gewerk();
                            G.InitialisiereZeitspannen();

                            // Reads SPALTE1, SPALTE2, ... until the first missing column: the
                            // dictionary indexer throws and the catch ends the loop. With SPALTE1
                            // to SPALTE40 present a row gets 40 fields; if SPALTE5 were missing it
                            // would stop after 4.
                            int i = 1;
                            bool weiter = false;
                            while (!weiter)
                            {
                                try
                                {
                                    Feld = new syneVo.FeldInfo();
                                    Feld.FeldIndex = i;
                                    Feld.FeldName = "SPALTE" + Feld.FeldIndex.ToString();
                                    // The field takes the raw text of the query column; nothing is
                                    // converted here.
                                    Feld.FeldWert = Z[Feld.FeldName];
                                    G.Felder.Add(Feld);
                                    i++;
                                }
                                catch (Exception)
                                {
                                    // Ending on the first missing key means field numbers stay
                                    // consecutive and FeldIndex equals the number in FeldName.
                                    weiter = true;
                                }

                            }

                            // PROJEKT_NR and GEWERK must exist in every row; a missing key throws
                            // into the outer catch and the whole read returns false.
                            G.Projektnummer = Z["PROJEKT_NR"];
                            G.Name = Z["GEWERK"];
                            if (this._plantyp == "Projektphasenplan" || this._plantyp == "Mittelabfluss")
                            {
                                G.Versorgungsgebiet = Z["VERSORGUNGSGEBIET"];
                                // A null planning status becomes "keine Angabe" so that status
                                // filters can match it.
                                G.Status = SYVELIO.Allgemein.NVL(Z["STATUS_PLANUNG_BAU"], "keine Angabe");
                                G.FirmaRohrbau = Z["FIRMA_ROHRBAU"];
                                G.FirmaTiefbau = Z["FIRMA_TIEFBAU"];
                                G.Baubeauftragter1 = Z["BAUBEAUFTRAGTER1"];
                                if (_plantyp == "Mittelabfluss")
                                {
                                    // Default "0" keeps the project;
                                    // FiltereGewerksliste_auf_zu_ignorierende_Projekte removes
                                    // rows whose value is "-1".
                                    G.ignoriereProjektimMittelabflussplan = SYVELIO.Allgemein.NVL(Z["MITTELABFLUSSPLAN_NICHT_BERUECKS"], "0");
                                }
                                G.geplanteAusfBeginnJahr = Z["AUSF_GEPLANT_VON_JAHR"];
                                G.geplanteAusfEndJahr = Z["AUSF_GEPLANT_BIS_JAHR"];
                            }
                            else if (this._plantyp == "Wirtschaftsplan" || this._plantyp == "Mittelfristplan")
                            {
                                G.Betreiber = Z["BETREIBER"];
                                G.ExcelZeilenFormatierung.Textfarbe = Z["ZEILE_TEXTFARBE"];
                                G.ExcelZeilenFormatierung.Zellfarbe = Z["ZEILE_ZELLFARBE"];
                                G.ExcelZeilenFormatierung.Textfett = Z["ZEILE_FETT"];
                                G.ExcelZeilenFormatierung.Randoben = Z["ZEILE_RANDOBEN"];
                                G.ExcelZeilenFormatierung.Randunten = Z["ZEILE_RANDUNTEN"];
                            }
                            if (this._plantyp == "Projektphasenplan" || this._plantyp == "Mittelabfluss")
                            {

                                // Phase spans are only computed for these two plan types; a row
                                // with an unreadable start week closes both connections and ends
                                // the process.
                                if (!G.BerechneZeitspannen(Z))
                                {
                                    ORCL.VerbSchliessen();
                                    MDB.VerbSchliessen();
                                    System.Environment.Exit(0);
                                }
                            }
                            this.Gewerksliste.Add(G);
                        }
                    }
                    catch (Exception ex)
                    {
                        SYVELIO.MeldungsFenster.Zeigen("Fehler bei \n\n" + ex.ToString());
                        return false;
                    }

                    Console.WriteLine("Ende");
                    // Connections are only closed when the caller passes "LetztesBlatt", so other
                    // callers can keep using them.
                    if (Blattposition == "LetztesBlatt")
                    {
                        ORCL.VerbSchliessen();
                        MDB.VerbSchliessen();
                    }
                    return true;
                }

                /// <summary>
                /// Removes every row whose trade name is not in the keep list: names {Gas, Wasser,
                /// Strom} with keep list [Gas] leave only the Gas rows. For "Wirtschaftsplan" an
                /// empty name is added to the caller's list first, so rows with an empty name stay.
                /// Returns false if an exception occurs.
                /// </summary>
                public bool FiltereGewerksliste_nach_Gewerk(List<string> behalteGewerke, string Plantyp)
                {
                    if (Plantyp == "Wirtschaftsplan")
                    {
                        behalteGewerke.Add("");
                    }
                    try
                    {
                        // The distinct names are copied into a new list first, because RemoveAll
                        // changes the list that would otherwise be enumerated.
                        foreach (string gew in this._gewerksliste.Select(x => x.Name).Distinct().ToList<string>())
                        {
                            if (!behalteGewerke.Contains(gew)) this._gewerksliste.RemoveAll(x => x.Name == gew);
                        }
                        return true;
                    }
                    catch { return false; }
                }

                public bool FiltereGewerksliste_nach_Gebiet(List<string> behalteGebiete)
                {
                    try
                    {
                        // Same pattern for the supply area; a row whose area is null is removed
                        // unless the keep list contains null.
                        foreach (string geb in this._gewerksliste.Select(x => x.Versorgungsgebiet).Distinct().ToList<string>()) { if (!behalteGebiete.Contains(geb)) this._gewerksliste.RemoveAll(x => x.Versorgungsgebiet == geb); }
                        return true;
                    }
                    catch { return false; }
                }

                /// <summary>
                /// Same pattern for the planning status; for "Mittelabfluss" it returns true
                /// without removing anything.
                /// </summary>
                public bool FiltereGewerksliste_nach_Status(List<string> behalteStatüsse, string Plantyp)
                {
                    if (Plantyp != "Mittelabfluss")
                    {
                        try
                        {
                            foreach (string stat in this._gewerksliste.Select(x => x.Status).Distinct().ToList<string>()) { if (!behalteStatüsse.Contains(stat)) this._gewerksliste.RemoveAll(x => x.Status == stat); }
                            return true;
                        }
                        catch { return false; }
                    }
                    else
                        return true;
                }

                //Mifl
                // für Mittelabflussplan 

                public bool FiltereGewerksliste_auf_zu_ignorierende_Projekte(string Plantyp)
                {
                    // Only for "Mittelabfluss": drops every row whose exclusion flag is exactly
                    // "-1"; other plan types return true unchanged.
                    if (Plantyp == "Mittelabfluss")
                    {
                        try
                        {
                            this._gewerksliste.RemoveAll(x => x.ignoriereProjektimMittelabflussplan == "-1");

                            return true;
                        }
                        catch { return false; }
                    }
                    else
                        return true;
                }
                //Ende Mifl


                public bool FiltereGewerksliste_nach_TBFirma(List<string> behalteTBFirmen)
                {
                    // Same keep-list filter on the civil works company; rows whose company is not
                    // listed are removed.
                    try
                    {
                        foreach (string tbfirma in this._gewerksliste.Select(x => x.FirmaTiefbau).Distinct().ToList<string>()) { if (!behalteTBFirmen.Contains(tbfirma)) this._gewerksliste.RemoveAll(x => x.FirmaTiefbau == tbfirma); }
                        return true;
                    }
                    catch { return false; }
                }

                /// <summary>
                /// Same keep-list filter on the pipe works company.
                /// </summary>
                public bool FiltereGewerksliste_nach_RBFirma(List<string> behalteRBFirmen)
                {
                    try
                    {
                        foreach (string rbfirma in this._gewerksliste.Select(x => x.FirmaRohrbau).Distinct().ToList<string>()) { if (!behalteRBFirmen.Contains(rbfirma)) this._gewerksliste.RemoveAll(x => x.FirmaRohrbau == rbfirma); }
                        return true;
                    }
                    catch { return false; }
                }

                /// <summary>
                /// Same keep-list filter on the first site manager.
                /// </summary>
                public bool FiltereGewerksliste_nach_BB(List<string> behalteBBs)
                {
                    try
                    {
                        foreach (string bb in this._gewerksliste.Select(x => x.Baubeauftragter1).Distinct().ToList<string>()) { if (!behalteBBs.Contains(bb)) this._gewerksliste.RemoveAll(x => x.Baubeauftragter1 == bb); }
                        return true;
                    }
                    catch { return false; }
                }




                /// <summary>
                /// Reads the column definitions for this plan type, ordered by SPALTENNUMMER, and
                /// builds one Infobereichsspalte per row. Always returns true; a row for which even
                /// the shortest constructor fails throws out of the method.
                /// </summary>
                internal bool dbLeseInfospaltenparametrierung(SYVELIO.Datenbankfunktionen.Orcl ORCL, string Oracle_Tabellenname, out List<Koordinierung_Projektphasenplan.AusDatenExcel.ArbeitsblattVorbereiten.Infobereichsspalte> InfospaltenParameter)
                {
                    // The out list is created before the query so the caller gets an empty list
                    // when the query returns no rows.
                    InfospaltenParameter = new List<Koordinierung_Projektphasenplan.AusDatenExcel.ArbeitsblattVorbereiten.Infobereichsspalte>();
                    //Format entsprechend AnlagenProtokoll und MachbarkeitProtokoll
                    ORCL.Abfrage("Spaltenparametrierung", "SELECT * FROM " + Oracle_Tabellenname + " WHERE THEMA = '" + (this._plantyp ?? "").Replace("'", "''") + "' ORDER BY SPALTENNUMMER", "SPALTENNUMMER");
                    //Ab hier wird hart im Programm mit den Spaltenüberschriften des Ergebnissets der Oracle-Abfrage gearbeitet
                    XlHAlign Ausrichtung = XlHAlign.xlHAlignLeft;
                    // The alignment variable is declared outside this loop, so a row with a value
                    // other than "L", "R" or "M" takes the alignment of the previous row, or left
                    // for the first row.
                    foreach (var s in ORCL.AbfragenDict["Spaltenparametrierung"].Values)
                    {
                        switch (s["AUSRICHTUNG_HZ"])
                        {
                            case "L":
                                Ausrichtung = XlHAlign.xlHAlignLeft;
                                break;
                            case "R":
                                Ausrichtung = XlHAlign.xlHAlignRight;
                                break;
                            case "M":
                                Ausrichtung = XlHAlign.xlHAlignCenter;
                                break;
                        }
                        //Versionen, die an 3 Parameter gebunden sind, haben die unterste Priorität - deshalb in den try-Zweigen
                        try
                        {
                            // Tries the full definition with Excel number format first; if a
                            // column is missing or a number does not convert, it falls back to the
                            // definition without format.
                            InfospaltenParameter.Add(new AusDatenExcel.ArbeitsblattVorbereiten.Infobereichsspalte(new string[] { s["UEBERSCHRIFT_ZEILE1"], s["UEBERSCHRIFT_ZEILE2"] }
                            , Convert.ToInt32(s["SCHRIFTGROESSE"]), Convert.ToInt32(s["SPALTENBREITE"]), s["SPALTENNAME_FORMULAR"], s["SPALTE_AKTIV_FORMULAR"], Convert.ToInt32(s["SPALTENNUMMER"]), Ausrichtung, s["SPALTENFORMAT_EXCEL"]));
                        }
                        catch
                        {
                            // Second fallback level: form name, active flag and column number
                            // without Excel format.
                            try
                            {
                                InfospaltenParameter.Add(new AusDatenExcel.ArbeitsblattVorbereiten.Infobereichsspalte(new string[] { s["UEBERSCHRIFT_ZEILE1"], s["UEBERSCHRIFT_ZEILE2"] }
                            , Convert.ToInt32(s["SCHRIFTGROESSE"]), Convert.ToInt32(s["SPALTENBREITE"]), s["SPALTENNAME_FORMULAR"], s["SPALTE_AKTIV_FORMULAR"], Convert.ToInt32(s["SPALTENNUMMER"]), Ausrichtung));
                            }
                            catch
                            {
                                // Last level: title, font size, width and alignment only; the form
                                // name is "" and the column number 0, so such a column cannot be
                                // matched by name later.
                                InfospaltenParameter.Add(new AusDatenExcel.ArbeitsblattVorbereiten.Infobereichsspalte(new string[] { s["UEBERSCHRIFT_ZEILE1"], s["UEBERSCHRIFT_ZEILE2"] }
                            , Convert.ToInt32(s["SCHRIFTGROESSE"]), Convert.ToInt32(s["SPALTENBREITE"]), Ausrichtung));
                            }
                        }




                    }
                    return true;
                }

                /// <summary>
                /// Keeps in every row only the fields of the selected columns, in the selected
                /// order. Each selected form name is mapped to its SPALTENNUMMER, e.g. [Betreiber,
                /// Status] with numbers 3 and 15 turns every row's fields into [SPALTE3, SPALTE15].
                /// An unknown name or a missing field makes First throw.
                /// </summary>
                public void FiltereSpalten_Datensätze(List<string> ausgewaehlte_spalten_sortiert, List<Koordinierung_Projektphasenplan.AusDatenExcel.ArbeitsblattVorbereiten.Infobereichsspalte> infospaltenParameter)
                {
                    List<string> ausgew_Spaltennummern = new List<string>();

                    // Removes "Alle" from the caller's list itself, so the list passed in is
                    // changed for later use as well.
                    ausgewaehlte_spalten_sortiert.RemoveAll(x => x == "Alle");

                    foreach (var item in ausgewaehlte_spalten_sortiert)
                    {
                        // The first parameter column with that form name decides the number.
                        ausgew_Spaltennummern.Add(infospaltenParameter.Where(x => x.SpaltennameFürAuswahlformular == item).First().Spaltennummer.ToString());
                    }
                    // Each row's fields are copied to a side list before removal, so that the
                    // re-added fields are the same objects.
                    foreach (Koordinierung_Projektphasenplan.EinDaten.Gewerk G in this._gewerksliste)
                    {
                        List<syneVo.FeldInfo> Ges = new List<syneVo.FeldInfo>();
                        foreach (syneVo.FeldInfo item in G.Felder)
                        {
                            Ges.Add(item);
                        }
                        // Every field name built by dbLeseGewerksdaten contains "SPALTE", so this
                        // empties the list; a field without that text would stay in front.
                        G.Felder.RemoveAll(x => x.FeldName.Contains("SPALTE"));
                        foreach (string nummer in ausgew_Spaltennummern)
                        {
                            // Adding in the order of the numbers keeps the fields aligned with the
                            // info columns, whose count the caller checks against the field count.
                            G.Felder.Add(Ges.Where(x => x.FeldName == "SPALTE" + nummer).First());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// One value of the info area together with its alignment and optional number format;
        /// InfoBereichSchreiben builds these from the row fields and writes them cell by cell.
        /// </summary>
        public class Info
        {
            private string _wert;
            private Excel.XlHAlign _xlhalign { get; set; }
            public string Wert { get { return this._wert; } }
            public Excel.XlHAlign XlHAlign { get { return _xlhalign; } }
            /// <summary>
            /// A non-empty data type comes from the column's Excel format and makes
            /// InfoBereichSchreiben write the value as a number instead of as text.
            /// </summary>
            public string Datentyp { get { return _datentyp; } set { _datentyp = value; } }
            private string _datentyp = "";

            /// <summary>
            /// Constructor without data type, used for columns with no Excel format; Datentyp then
            /// stays "".
            /// </summary>
            public Info(string Wert, Excel.XlHAlign XlHAlign)
            {
                this._wert = Wert;
                this._xlhalign = XlHAlign;
            }

            public Info(string Wert, Excel.XlHAlign XlHAlign, string DatenTyp)
            {
                this._wert = Wert;
                this._xlhalign = XlHAlign;
                this._datentyp = DatenTyp;
            }
        }


        /// <summary>
        /// Groups the steps that write the workbook: sheet setup, info area, bars or costs, and the
        /// Mittelabfluss charts.
        /// </summary>
        public class AusDatenExcel
        {
            public AusDatenExcel() { }

            public class ArbeitsblattVorbereiten
            {
                public ArbeitsblattVorbereiten() { }
                /// <summary>
                /// Definition of one info column: one- or two-line title, font size, width, column
                /// number (matching the SPALTE field of the same number), alignment, the name
                /// offered in the selection dialog, its active flag and an optional Excel number
                /// format.
                /// </summary>
                public class Infobereichsspalte
                {
                    private string[] _titel;
                    private int _schriftgroesse;
                    private int _spaltenbreite;
                    private int _spaltennummer;
                    private string _spaltenformat;
                    private XlHAlign _ausrichtung_hz;
                    private string _spaltennameformular;
                    private string _spalteaktivimformular;
                    public string[] Titel { get { return this._titel; } set { this._titel = value; } }
                    public int Schriftgroesse { get { return this._schriftgroesse; } set { this._schriftgroesse = value; } }
                    public int Spaltenbreite { get { return this._spaltenbreite; } set { this._spaltenbreite = value; } }
                    public int Spaltennummer { get { return this._spaltennummer; } set { this._spaltennummer = value; } }
                    public string SpaltenFormat { get { return this._spaltenformat; } set { this._spaltenformat = value; } }
                    public XlHAlign Ausrichtung_Hz { get { return this._ausrichtung_hz; } set { this._ausrichtung_hz = value; } }

                    public string SpaltennameFürAuswahlformular { get { return this._spaltennameformular; } set { this._spaltennameformular = value; } }
                    public string SpalteAktivFürFormular { get { return this._spalteaktivimformular; } set { this._spalteaktivimformular = value; } }
                    /// <param name="Überschrift">Ein- oder zweizeilige Überschrift</param>
                    public Infobereichsspalte(string[] Überschrift, int Schriftgroesse, int Spaltenbreite, XlHAlign Ausrichtung_HZ)
                    {
                        this._titel = Überschrift;
                        this._spaltenbreite = Spaltenbreite;
                        this._schriftgroesse = Schriftgroesse;
                        this._spaltennameformular = "";
                        this._ausrichtung_hz = Ausrichtung_HZ;
                    }

                    /// <summary>
                    /// Used when the database row has no Excel number format; SpaltenFormat stays
                    /// null.
                    /// </summary>
                    public Infobereichsspalte(string[] Überschrift, int Schriftgroesse, int Spaltenbreite, string SpaltennameImFormular, string SpalteAktivImFormular, int SpaltenNummer, XlHAlign Ausrichtung_HZ)
                    {
                        this._titel = Überschrift;
                        this._spaltenbreite = Spaltenbreite;
                        this._schriftgroesse = Schriftgroesse;
                        this._spaltennameformular = SpaltennameImFormular;
                        this._spalteaktivimformular = SpalteAktivImFormular;
                        this._ausrichtung_hz = Ausrichtung_HZ;
                        this._spaltennummer = SpaltenNummer;
                    }
                    /// <summary>
                    /// Full definition; a non-empty format makes its values be written as numbers
                    /// in the info area.
                    /// </summary>
                    public Infobereichsspalte(string[] Überschrift, int Schriftgroesse, int Spaltenbreite, string SpaltennameImFormular, string SpalteAktivImFormular, int SpaltenNummer, XlHAlign Ausrichtung_HZ, string Excel_Spaltenformat)
                    {
                        this._titel = Überschrift;
                        this._spaltenbreite = Spaltenbreite;
                        this._schriftgroesse = Schriftgroesse;
                        this._spaltennameformular = SpaltennameImFormular;
                        this._spalteaktivimformular = SpalteAktivImFormular;
                        this._ausrichtung_hz = Ausrichtung_HZ;
                        this._spaltennummer = SpaltenNummer;
                        this._spaltenformat = Excel_Spaltenformat;
                    }


                }
                /// <summary>
                /// Sets up the result sheet and keeps the layout parameters that all later steps
                /// read.
                /// </summary>
                public class ExcelEinrichten
                {
                    /// <summary>
                    /// Replaced in the caller's info columns before setup; the same object is later
                    /// passed to InfoBereichSchreiben, GanttDiagramm and the charts.
                    /// </summary>
                    private PlanZeichenParas _pzp;
                    private string _plantyp;
                    public ExcelEinrichten(string Plantyp)
                    {
                        this._pzp = new PlanZeichenParas(); this._plantyp = Plantyp;
                    }
                    /// <summary>
                    /// The caller clears and refills Infobereichsspalten on this object before
                    /// calling the setup method.
                    /// </summary>
                    public PlanZeichenParas Planzeichenparameter { get { return this._pzp; } set { this._pzp = value; } }
                    /// <summary>
                    /// Diese Funktion legt das Tabellenblatt xlsBlatt im Excelfile an, richtet es ein und zeichnet die Überschriften des Infobereichs und die Kalenderwochenzeilen
                    /// </summary>
                    /// <param name="gewahltesJahr">gewähltes Geschäftsjahr</param>
                    /// <param name="xlsBlatt">Name des Tabellenblatts</param>
                    /// <param name="Gewerke">darzustellende Gewerke</param>
                    /// <param name="xlsDatei">Exceldatei</param>
                    /// <param name="LegendeJaNein">Legende zeichnen</param>
                    /// <returns></returns>
                    public bool Richte_ExcelSheetProjektphasenplanEin(int gewahltesJahr, string xlsBlatt, List<EinDaten.Gewerk> Gewerke, SYVELIO.ExcelDatei xlsDatei, bool LegendeJaNein)
                    {
                        // Works out the week range from all valid phase weeks, adds a new sheet
                        // named xlsBlatt, writes the info titles, the year/month/week header rows
                        // and the grid lines, and draws the legend if asked. Returns false after
                        // showing a message when a step fails; a legend failure only shows a
                        // message.
                        SYVELIO.Datumsfunktionen DSF = new SYVELIO.Datumsfunktionen();
                        //Parameter
                        this._pzp.Schriftartname = "Helvetica";
                        // Three header rows: year in row 1, month in row 2, week number in row 3;
                        // the info titles end in row 3 ("A3") and data rows start in row 4.
                        this._pzp.Schriftgröße = 10;
                        this._pzp.AnzahlKopfzeilen = 3;
                        this._pzp.StartZelleLinksObenYAchse = "A" + this._pzp.AnzahlKopfzeilen.ToString();
                        this._pzp.ZeilenhöheZwischenZeile = 6;
                        this._pzp.ZeilenhöheDatenZeile = 13;
                        this._pzp.SpaltenbreiteWochenspalten = 2;
                        this._pzp.SpaltenbreiteJahresspalten = this._pzp.SpaltenbreiteWochenspalten;
                        this._pzp.LinienbreiteMonatsZeile = 2;
                        this._pzp.LinienbreiteJahresZeile = this._pzp.LinienbreiteMonatsZeile;
                        // The diagram starts to the right of the info columns: with 5 info
                        // columns, A1 moved 5 columns gives F1.
                        SYVELIO.xlsZellnavi XlsNavi = new SYVELIO.xlsZellnavi();
                        XlsNavi.Zelle = "A1";
                        XlsNavi.gehexSpaltenweiter(this._pzp.Infobereichsspalten.Count());
                        this._pzp.StartZelleLinksObenDiagramm = XlsNavi.Zelle;

                        // One spare week before and after the data range, except for
                        // Mittelabfluss, where the range is fixed to the chosen year.
                        this._pzp.KWPufferVorne = (_plantyp == "Mittelabfluss") ? 0 : 1;
                        this._pzp.KWPufferHinten = (_plantyp == "Mittelabfluss") ? 0 : 1;
                        this._pzp.LegendeZeilenhöhe = 13;


                        //Kalenderwochenminimum und -maximum suchen
                        Dictionary<string, SYVELIO.Datumsfunktionen.KW> KWs = new Dictionary<string, Datumsfunktionen.KW>();
                        try
                        {
                            // Collects every valid start and end week of all phases under a key
                            // built from project, trade and phase, e.g. "KoordP1;Gas; Start Bau";
                            // two rows with the same project and trade name give the same key, Add
                            // throws and the method returns false.
                            foreach (EinDaten.Gewerk G in Gewerke)
                            {
                                foreach (KeyValuePair<string, SYVELIO.Datumsfunktionen.KWSpanne> KW in G.AlleKWBereichsThemen)
                                {
                                    // Only years from 2001 to 2098 count, which leaves out the
                                    // empty spans marked with year 2000.
                                    if (KW.Value.vonKW.Jahr > 2000 && KW.Value.vonKW.Jahr < 2099) KWs.Add("Koord" + G.Projektnummer + ";" + G.Name + "; Start " + KW.Key, KW.Value.vonKW);
                                    if (KW.Value.bisKW.Jahr > 2000 && KW.Value.vonKW.Jahr < 2099) KWs.Add("Koord" + G.Projektnummer + ";" + G.Name + "; Ende " + KW.Key, KW.Value.bisKW);
                                }
                            }
                            // Sorts by year × 100 + week, e.g. 12/2024 gives 202412 and 3/2025
                            // gives 202503, so First and Last below are the earliest and latest
                            // week.
                            KWs = KWs.OrderBy(x => (x.Value.Jahr * 100 + x.Value.KWoche)).ToDictionary(x => x.Key, x => x.Value);
                        }
                        catch (Exception ex)
                        {
                            string M = "Fehler beim Ermitteln der geplanten Bauzeiten der Gewerke" + "\r\n";
                            M += ex.ToString();
                            SYVELIO.MeldungsFenster.Zeigen(M);
                            return false;
                        }
                        int anzKW = 0;
                        try
                        {
                            if (KWs.Count() > 0)
                            {
                                // Column count for non-Mittelabfluss plans: week difference
                                // between earliest and latest week plus both buffers; if the
                                // difference from 10/2024 to 20/2024 is 10, anzKW becomes 12.
                                anzKW = DSF.BerechneKWDifferenz(KWs.Values.First(), KWs.Values.Last()) + this._pzp.KWPufferHinten + this._pzp.KWPufferVorne;
                                SYVELIO.Datumsfunktionen DSF2 = new Datumsfunktionen();
                                //Anfangswoche im gewählten Geschäftsjahr
                                if(_plantyp == "Mittelabfluss")
                                {
                                    // Mittelabfluss always shows weeks 1 to 52 of the chosen year;
                                    // with both buffers 0 these are also the first and last weeks.
                                    SYVELIO.Datumsfunktionen.KW KW = new Datumsfunktionen.KW(gewahltesJahr, 1);
                                    SYVELIO.Datumsfunktionen.KW KW2 = new Datumsfunktionen.KW(gewahltesJahr, 52);
                                    this._pzp.ErsteKW = DSF2.AddiereWochenZuKW(KW, -this._pzp.KWPufferVorne);
                                    this._pzp.LetzteKW = DSF2.AddiereWochenZuKW(KW2, this._pzp.KWPufferHinten);
                                }
                                else
                                {
                                    this._pzp.ErsteKW = DSF2.AddiereWochenZuKW(KWs.Values.First(), -this._pzp.KWPufferVorne);
                                    this._pzp.LetzteKW = DSF2.AddiereWochenZuKW(KWs.Values.Last(), this._pzp.KWPufferHinten);
                                }
                            }
                            else
                            {
                                // Without any valid week the plan shows a single week: week 1 of
                                // the current year.
                                anzKW = 1;
                                this._pzp.ErsteKW = new Datumsfunktionen.KW(DateTime.Now.Year, 1);
                                this._pzp.LetzteKW = new Datumsfunktionen.KW(DateTime.Now.Year, 1);
                            }
                        }
                        catch (Exception ex)
                        {
                            string M = "Fehler beim Ermitteln der geplanten Bauzeiten der Gewerke" + "\r\n";
                            M += ex.ToString();
                            SYVELIO.MeldungsFenster.Zeigen(M);
                            return false;
                        }

                        // For Mittelabfluss the count is recomputed from the fixed first and last
                        // week plus one, e.g. 51 + 1 = 52.
                        this._pzp.Anzahl_KWs = (_plantyp == "Mittelabfluss") ? DSF.BerechneKWDifferenz(this._pzp.ErsteKW, this._pzp.LetzteKW)+1 : anzKW;

                        // The week list for the x axis starts at ErsteKW; the catch further down
                        // removes key 0, so its keys are expected to start at 0.
                        this._pzp.KWVektorFuerXAchse = DSF.ErstelleKWVektor(this._pzp.ErsteKW, this._pzp.Anzahl_KWs);
                        //Dictionary für die Jahreszahlen


                        Dictionary<string, DateTime> kws_dates = new Dictionary<string, DateTime>();
                        // Builds a lookup from "week/year" text to the start date of that week for
                        // every year from the earliest to the latest data year, used to find the
                        // month of each column.
                        int i = 0;
                        try
                        {
                            if (KWs.Count() > 0)
                            {
                                // Years are taken from the sorted data weeks, not from the
                                // buffered range, so a buffer week in another year has no entry
                                // here.
                                i = KWs.First().Value.Jahr;
                                while (i <= KWs.Last().Value.Jahr)
                                {   //+ Startdatum der KWs jeweils drankleben
                                    Dictionary<string, DateTime> kws_date_tmp = DSF.Hole_KWs_und_jew_Startdatum_ganzesJahr(i);
                                    kws_dates = kws_dates.Concat(kws_date_tmp).ToDictionary(x => x.Key, x => x.Value);
                                    i++;
                                }
                            }
                            else
                            {
                                // Without data weeks only the current year is looked up, matching
                                // the single fallback week.
                                Dictionary<string, DateTime> kws_date_tmp = DSF.Hole_KWs_und_jew_Startdatum_ganzesJahr(DateTime.Now.Year);
                                kws_dates = kws_dates.Concat(kws_date_tmp).ToDictionary(x => x.Key, x => x.Value);
                            }


                        }
                        catch (Exception Ex)
                        {

                            string M = "Fehler beim Berechnen der KW-Startdaten der Gewerke" + "\r\n";
                            M += Ex.ToString();
                            SYVELIO.MeldungsFenster.Zeigen(M);
                            return false;
                        }
                        //Range einrichten
                        SYVELIO.xlsZellnavi xlsNavi = new SYVELIO.xlsZellnavi();
                        // The new sheet is added after the last existing sheet.
                        Excel.Worksheet wksExcelLeer = (Excel.Worksheet)xlsDatei.Applikation.Worksheets[xlsDatei.Applikation.Worksheets.Count];
                        // The new sheet gets the requested name below; if that fails it is deleted
                        // again.
                        Excel.Worksheet wksExcelErg = (Excel.Worksheet)xlsDatei.Applikation.Worksheets.Add(Type.Missing, wksExcelLeer, 1, Excel.XlSheetType.xlWorksheet);
                        try
                        {
                            // Naming fails when a sheet of that name already exists; the catch
                            // then deletes the new sheet and the code goes on with the existing
                            // one.
                            wksExcelErg.Name = xlsBlatt;
                        }
                        catch
                        {
                            wksExcelErg.Delete();
                        }
                        try
                        {
                            // Fetches the sheet by name, so both the new sheet and an already
                            // existing one of that name are set up the same way.
                            wksExcelErg = (Excel.Worksheet)xlsDatei.Applikation.Worksheets[xlsBlatt];
                            wksExcelErg.Select(true);
                            wksExcelErg.ResetAllPageBreaks();
                            wksExcelErg.PageSetup.PrintArea = "";
                            wksExcelErg.PageSetup.Zoom = 85;
                            wksExcelErg.PageSetup.Orientation = Excel.XlPageOrientation.xlLandscape;
                            wksExcelErg.Application.ErrorCheckingOptions.BackgroundChecking = false;
                            xlsNavi = new SYVELIO.xlsZellnavi();
                        }
                        catch (Exception Ex)
                        {
                            string M = "Fehler beim Einrichten von Tabellenblatt \"";
                            M += xlsBlatt;
                            M += "\"\r\n";
                            M += Ex.ToString();
                            SYVELIO.MeldungsFenster.Zeigen(M);
                            return false;
                        }



                        // When SindWirBeiSYVELIO returns true, Excel is shown while the sheet is
                        // being built.
                        if (SYVELIO.Allgemein.SindWirBeiSYVELIO()) xlsDatei.Applikation.Visible = true;
                        wksExcelErg.Cells.Font.Name = this._pzp.Schriftartname;
                        wksExcelErg.Cells.Font.Size = this._pzp.Schriftgröße;
                        // Marker added to the error message to show which part of the header step
                        // failed.
                        string fehlerpos = "m1";
                        Excel.Range wksExcelZelle = null;
                        try
                        {
                            //Überschriften des Infobereichs eintragen
                            xlsNavi.Zelle = this._pzp.StartZelleLinksObenYAchse;
                            // Both cursors start in the last header row of the info area ("A3"
                            // with three header rows).
                            wksExcelZelle = (Excel.Range)wksExcelErg.Range[xlsNavi.Zelle, Type.Missing];
                            SYVELIO.xlsZellnavi XlsNavi2 = new SYVELIO.xlsZellnavi();
                            // The second cursor moves one column to the right for each info
                            // column.
                            XlsNavi2.Zelle = this._pzp.StartZelleLinksObenYAchse;
                            foreach (Koordinierung_Projektphasenplan.AusDatenExcel.ArbeitsblattVorbereiten.Infobereichsspalte IBS in this._pzp.Infobereichsspalten)
                            {

                                if (IBS.Titel.Length == 2) //Zweizeilige Überschrift: erste Zeile darüber, zweite Zeile in die Startzeile; sonst nur eine Zeile in die Startzeile
                                {
                                    // A two-line title puts its first line one row up (row 2) and
                                    // returns to row 3 for the second line.
                                    XlsNavi2.gehexZeilenweiter(-1);
                                    wksExcelZelle = SYVELIO.ExcelText.FormatZelle_StandardFettLinks(wksExcelErg, XlsNavi2);
                                    wksExcelZelle.FormulaR1C1 = IBS.Titel[0];
                                    XlsNavi2.gehexZeilenweiter(+1);
                                    wksExcelZelle = SYVELIO.ExcelText.FormatZelle_StandardFettLinks(wksExcelErg, XlsNavi2);
                                    wksExcelZelle.FormulaR1C1 = IBS.Titel[1];
                                    XlsNavi2.gehexSpaltenweiter(+1);
                                }
                                else
                                {
                                    // One-line titles go only into the start row.
                                    wksExcelZelle = (Excel.Range)wksExcelErg.Range[XlsNavi2.Zelle, Type.Missing];
                                    fehlerpos = "m7";
                                    wksExcelZelle.FormulaR1C1 = IBS.Titel[0];
                                    XlsNavi2.gehexSpaltenweiter(+1);

                                }
                                // Fixed widths from the parameters are only set for Mittelabfluss;
                                // the other plans get their widths from AutoFit in
                                // InfoBereichSchreiben.
                                wksExcelZelle.EntireColumn.Select();
                                if (_plantyp == "Mittelabfluss")
                                {
                                    wksExcelZelle.ColumnWidth = IBS.Spaltenbreite;
                                }
                               
                                wksExcelZelle.Font.Bold = true;
                            }
                        }
                        catch (Exception Ex)
                        {
                            string M = "Fehler beim Beschriften der Y-Achse/Markierung";
                            M += fehlerpos;
                            M += "\r\n";
                            M += Ex.ToString();
                            SYVELIO.MeldungsFenster.Zeigen(M);
                            return false;
                        }

                        //Zeilenhöhe Datenzeilen
                        xlsNavi.Zelle = "A4";
                        // Data rows from row 4 down as many rows as there are trades plus one get
                        // the data row height.
                        SYVELIO.xlsZellnavi xlsNavi2 = new SYVELIO.xlsZellnavi(xlsNavi.Zelle);
                        xlsNavi2.gehexZeilenweiter(Gewerke.Count() + 1);
                        wksExcelZelle = (Excel.Range)wksExcelErg.Range[xlsNavi.Zelle, xlsNavi2.Zelle];
                        wksExcelZelle.Select();
                        wksExcelZelle.RowHeight = this._pzp.ZeilenhöheDatenZeile;

                        //Zeilenhöhe Kopfzeilen
                        xlsNavi.Zelle = "A1";
                        // The header rows 1 to AnzahlKopfzeilen get the same height as the data
                        // rows.
                        xlsNavi2.Zelle = xlsNavi.Zelle;
                        xlsNavi2.gehexZeilenweiter(this._pzp.AnzahlKopfzeilen - 1);
                        wksExcelZelle = (Excel.Range)wksExcelErg.Range[xlsNavi.Zelle, xlsNavi2.Zelle];
                        wksExcelZelle.EntireRow.Select();
                        wksExcelZelle.RowHeight = this._pzp.ZeilenhöheDatenZeile;

                        //Wochenspalten: Breite und gepunktete Trennlinien
                        xlsNavi.Zelle = this._pzp.StartZelleLinksObenDiagramm;
                        // The week area starts in header row 3 of the first diagram column and
                        // spans Anzahl_KWs + 1 columns and the trade rows below.
                        xlsNavi.geheZuZeilex(3);
                        xlsNavi2.Zelle = xlsNavi.Zelle;
                        xlsNavi2.gehexSpaltenweiter(this._pzp.Anzahl_KWs);
                        xlsNavi2.gehexZeilenweiter(Gewerke.Count() + 1);
                        wksExcelZelle = (Excel.Range)wksExcelErg.Range[xlsNavi.Zelle, xlsNavi2.Zelle];
                        wksExcelZelle.Select();
                        wksExcelZelle.ColumnWidth = this._pzp.SpaltenbreiteWochenspalten;
                        // Dotted vertical lines between the week columns, with the month line
                        // width.
                        wksExcelZelle.Borders.get_Item(Excel.XlBordersIndex.xlInsideVertical).LineStyle = Excel.XlLineStyle.xlDot;
                        wksExcelZelle.Borders.get_Item(Excel.XlBordersIndex.xlInsideVertical).ColorIndex = 1;
                        wksExcelZelle.Borders.get_Item(Excel.XlBordersIndex.xlInsideVertical).Weight = this._pzp.LinienbreiteMonatsZeile;

                        wksExcelZelle.Borders.get_Item(Excel.XlBordersIndex.xlEdgeRight).LineStyle = Excel.XlLineStyle.xlDot;
                        wksExcelZelle.Borders.get_Item(Excel.XlBordersIndex.xlEdgeRight).ColorIndex = 1;
                        wksExcelZelle.Borders.get_Item(Excel.XlBordersIndex.xlEdgeRight).Weight = this._pzp.LinienbreiteMonatsZeile;


                        xlsNavi.Zelle = this._pzp.StartZelleLinksObenDiagramm;

                        // Starts with the year before the first week so that the first column
                        // always gets a year label.
                        int letztesJahr = this._pzp.ErsteKW.Jahr - 1;
                        int monat_letzteKW = 0;
                        try
                        {
                            fehlerpos = "m77";
                            try
                            {
                                // Month of the first column minus one, so the first column always
                                // gets a month label; January gives 0 here.
                                monat_letzteKW = kws_dates[this._pzp.KWVektorFuerXAchse.First().Value.KWoche.ToString() + "/" + this._pzp.KWVektorFuerXAchse.First().Value.Jahr.ToString()].Month - 1;

                            }
                            catch (Exception)
                            {
                                // If the first week has no start date in the lookup, that week is
                                // dropped from the x axis and the next week gives the month.
                                this._pzp.KWVektorFuerXAchse.Remove(0);
                                monat_letzteKW = kws_dates[this._pzp.KWVektorFuerXAchse.First().Value.KWoche.ToString() + "/" + this._pzp.KWVektorFuerXAchse.First().Value.Jahr.ToString()].Month - 1;
                            }
                            fehlerpos = "m78";




                            //1. Überschriftenzeile: Jahr
                            fehlerpos = "1.Überschriftenzeile: Jahr: allgemeine Zellformatierungen:";
                            // Lines above and below the year row across all week columns.
                            xlsNavi.Zelle = this._pzp.StartZelleLinksObenDiagramm;
                            xlsNavi.geheZuZeilex(1);
                            xlsNavi2.Zelle = xlsNavi.Zelle;
                            xlsNavi2.gehexSpaltenweiter(this._pzp.KWVektorFuerXAchse.Count());
                            wksExcelZelle = (Excel.Range)wksExcelErg.Range[xlsNavi.Zelle, xlsNavi2.Zelle];
                            wksExcelZelle.Borders.get_Item(Excel.XlBordersIndex.xlEdgeTop).LineStyle = Excel.XlLineStyle.xlContinuous;
                            wksExcelZelle.Borders.get_Item(Excel.XlBordersIndex.xlEdgeTop).ColorIndex = 1;
                            wksExcelZelle.Borders.get_Item(Excel.XlBordersIndex.xlEdgeTop).Weight = this._pzp.LinienbreiteJahresZeile;
                            wksExcelZelle.Borders.get_Item(Excel.XlBordersIndex.xlEdgeBottom).LineStyle = Excel.XlLineStyle.xlContinuous;
                            wksExcelZelle.Borders.get_Item(Excel.XlBordersIndex.xlEdgeBottom).ColorIndex = 1;
                            wksExcelZelle.Borders.get_Item(Excel.XlBordersIndex.xlEdgeBottom).Weight = this._pzp.LinienbreiteJahresZeile;

                            //2. Überschriftenzeile: Monat
                            fehlerpos = "2.Überschriftenzeile: Monat: allgemeine Zellformatierungen:";
                            xlsNavi.Zelle = this._pzp.StartZelleLinksObenDiagramm;
                            xlsNavi.geheZuZeilex(2);
                            xlsNavi2.Zelle = xlsNavi.Zelle;
                            xlsNavi2.gehexSpaltenweiter(this._pzp.KWVektorFuerXAchse.Count());
                            wksExcelZelle = (Excel.Range)wksExcelErg.Range[xlsNavi.Zelle, xlsNavi2.Zelle];
                            wksExcelZelle.Borders.get_Item(Excel.XlBordersIndex.xlEdgeBottom).LineStyle = Excel.XlLineStyle.xlContinuous;
                            wksExcelZelle.Borders.get_Item(Excel.XlBordersIndex.xlEdgeBottom).ColorIndex = 1;
                            wksExcelZelle.Borders.get_Item(Excel.XlBordersIndex.xlEdgeBottom).Weight = this._pzp.LinienbreiteMonatsZeile;

                            //Linie am Ende
                            xlsNavi.Zelle = this._pzp.StartZelleLinksObenDiagramm;
                            xlsNavi.geheZuZeilex(3);
                            xlsNavi2.Zelle = xlsNavi.Zelle;
                            xlsNavi2.gehexSpaltenweiter(this._pzp.KWVektorFuerXAchse.Count());
                            xlsNavi2.gehexZeilenweiter(Gewerke.Count() + 1);
                            wksExcelZelle = (Excel.Range)wksExcelErg.Range[xlsNavi.Zelle, xlsNavi2.Zelle];
                            wksExcelZelle.Select();
                            wksExcelZelle.Borders.get_Item(Excel.XlBordersIndex.xlEdgeRight).LineStyle = Excel.XlLineStyle.xlDot;
                            wksExcelZelle.Borders.get_Item(Excel.XlBordersIndex.xlEdgeRight).ColorIndex = 1;
                            wksExcelZelle.Borders.get_Item(Excel.XlBordersIndex.xlEdgeRight).Weight = this._pzp.LinienbreiteMonatsZeile;

                            // The cursor returns to row 1 of the first diagram column before the
                            // columns are walked one by one.
                            xlsNavi.geheZuZeilex(1);
                            //Überschriftenzeilen je KW
                            foreach (KeyValuePair<int, SYVELIO.Datumsfunktionen.KW> KeyKw in this._pzp.KWVektorFuerXAchse)
                            {
                                //1. Überschriftenzeile: Jahr
                                fehlerpos = "1. Überschriftenzeile: Jahr: spezielle Zellformatierungen";
                                // Each week column is handled top-down: year in row 1, month in
                                // row 2, week number in row 3; afterwards the cursor goes back to
                                // row 1 of the next column.
                                int jahrJe_KW = KeyKw.Value.Jahr;

                                //Formatierungsfeld
                                wksExcelZelle = (Excel.Range)wksExcelErg.Range[xlsNavi.Zelle, Type.Missing];

                                // The year is written only in the first column of each year, as
                                // text through the leading apostrophe, with a left border as year
                                // separator.
                                if (jahrJe_KW != letztesJahr)
                                {
                                    wksExcelZelle = SYVELIO.ExcelText.FormatZelle_StandardFettLinks(wksExcelErg, xlsNavi);  //Formatierung auf die Spalte anwenden
                                                                                                                        //Befülllung

                                    wksExcelZelle.FormulaR1C1 = "'" + KeyKw.Value.Jahr;
                                    wksExcelZelle.Borders.get_Item(Excel.XlBordersIndex.xlEdgeLeft).LineStyle = Excel.XlLineStyle.xlContinuous;
                                    wksExcelZelle.Borders.get_Item(Excel.XlBordersIndex.xlEdgeLeft).ColorIndex = 1;
                                    wksExcelZelle.Borders.get_Item(Excel.XlBordersIndex.xlEdgeLeft).Weight = this._pzp.LinienbreiteJahresZeile;
                                }
                                //2. Überschriftenzeile: Monat
                                fehlerpos = "2. Überschriftenzeile: Monat";
                                // Month row of the same column.
                                xlsNavi.gehexZeilenweiter(1);
                                wksExcelZelle = SYVELIO.ExcelText.FormatZelle_StandardFettLinks(wksExcelErg, xlsNavi);  //Formatierung auf die Spalte anwenden

                                int monat_aktuelleKW = 1;
                                try
                                {
                                    // A week without a start date in the lookup stops the setup
                                    // with a message.
                                    monat_aktuelleKW = kws_dates[KeyKw.Value.KWoche.ToString() + "/" + KeyKw.Value.Jahr.ToString()].Month;
                                }
                                catch (Exception ex)
                                {
                                    string M = "Fehler beim Berechnen des Monats aus der KW " + KeyKw.Value.KWocheUndJahr + "\r\n";
                                    M += ex.ToString();
                                    SYVELIO.MeldungsFenster.Zeigen(M);
                                    return false;
                                }
                                try
                                {
                                    // The short month name of the current culture is written in
                                    // the first column of each month, e.g. "Jan", and a left
                                    // border is drawn from row 2 down past the last trade row.
                                    if (monat_aktuelleKW != monat_letzteKW)
                                    {
                                        wksExcelZelle.FormulaR1C1 = kws_dates[KeyKw.Value.KWocheUndJahr].ToString("MMM");

                                        //Trennleiste ab der 4. Überschriftenzeile
                                        xlsNavi2.Zelle = xlsNavi.Zelle;
                                        // Goes down trade count plus two rows from row 2, so the
                                        // month line ends one row below the last trade row.
                                        xlsNavi2.gehexZeilenweiter(Gewerke.Count() + 2);
                                        wksExcelZelle = (Excel.Range)wksExcelErg.Range[xlsNavi.Zelle, xlsNavi2.Zelle];
                                        wksExcelZelle.Borders.get_Item(Excel.XlBordersIndex.xlEdgeLeft).LineStyle = Excel.XlLineStyle.xlContinuous;
                                        wksExcelZelle.Borders.get_Item(Excel.XlBordersIndex.xlEdgeLeft).ColorIndex = 1;
                                        wksExcelZelle.Borders.get_Item(Excel.XlBordersIndex.xlEdgeLeft).Weight = this._pzp.LinienbreiteMonatsZeile;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    string M = "Fehler bei \n\n" + KeyKw.Value.KWocheUndJahr + " \n\n" + ex.ToString();
                                    SYVELIO.MeldungsFenster.Zeigen(M);
                                    return false;
                                }

                                //3. Überschriftenzeile: KW
                                fehlerpos = "3. Überschriftenzeile: KW";
                                // Week number row; the number is written without bold.
                                xlsNavi.gehexZeilenweiter(1);
                                wksExcelZelle = SYVELIO.ExcelText.FormatZelle_StandardFettLinks(wksExcelErg, xlsNavi);  //Formatierung auf die Spalte anwenden
                                wksExcelZelle.FormulaR1C1 = KeyKw.Value.KWoche;
                                wksExcelZelle.Font.Bold = false;
                                wksExcelZelle.EntireColumn.Select();

                                fehlerpos = "4. Trennlinie zeichnen dort, wo auch eine Jahreszahl steht";
                                // A thick left line is drawn from row 3 down where a new year
                                // starts, and also at the last week of the plan.
                                if (jahrJe_KW != letztesJahr || (KeyKw.Value.KWoche + "/" + jahrJe_KW) == this._pzp.LetzteKW.KWocheUndJahr)
                                {
                                    //Strich dort, wo ein neues Jahr anfängt
                                    xlsNavi2.Zelle = xlsNavi.Zelle;
                                    xlsNavi2.gehexZeilenweiter(Gewerke.Count() + 1);
                                    wksExcelZelle = (Excel.Range)wksExcelErg.Range[xlsNavi.Zelle, xlsNavi2.Zelle];
                                    wksExcelZelle.Borders.get_Item(Excel.XlBordersIndex.xlEdgeLeft).LineStyle = Excel.XlLineStyle.xlContinuous;
                                    wksExcelZelle.Borders.get_Item(Excel.XlBordersIndex.xlEdgeLeft).ColorIndex = 1;
                                    wksExcelZelle.Borders.get_Item(Excel.XlBordersIndex.xlEdgeLeft).Weight = this._pzp.LinienbreiteJahresZeile;
                                }

                                //Abschlusslinie rechts nach der letzten KW
                                if (KeyKw.Value.KWoche + "/" + jahrJe_KW == this._pzp.LetzteKW.KWocheUndJahr)
                                {
                                    // For the last week a thick right border closes the area from
                                    // row 1 down to one row below the last trade.
                                    xlsNavi2.Zelle = xlsNavi.Zelle;
                                    xlsNavi2.gehexZeilenweiter(Gewerke.Count() + 1);
                                    xlsNavi.geheZuZeilex(1);
                                    wksExcelZelle = (Excel.Range)wksExcelErg.Range[xlsNavi.Zelle, xlsNavi2.Zelle];
                                    wksExcelZelle.Borders.get_Item(Excel.XlBordersIndex.xlEdgeRight).LineStyle = Excel.XlLineStyle.xlContinuous;
                                    wksExcelZelle.Borders.get_Item(Excel.XlBordersIndex.xlEdgeRight).ColorIndex = 1;
                                    wksExcelZelle.Borders.get_Item(Excel.XlBordersIndex.xlEdgeRight).Weight = this._pzp.LinienbreiteJahresZeile;
                                }
                                // The year and month of this column become the comparison values
                                // for the next column.
                                letztesJahr = jahrJe_KW;
                                monat_letzteKW = monat_aktuelleKW;
                                // From row 3, moving up AnzahlKopfzeilen − 1 rows returns the
                                // cursor to row 1, and then one column to the right.
                                xlsNavi.gehexZeilenweiter(-this._pzp.AnzahlKopfzeilen + 1);
                                xlsNavi.gehexSpaltenweiter(1);
                            }


                        }
                        catch (Exception Ex)
                        {
                            string M = "Fehler beim Schreiben der Spaltenüberschriften " + "\r\n" + "Teil " + fehlerpos + "\r\n " + Ex.ToString();
                            SYVELIO.MeldungsFenster.Zeigen(M);
                            return false;
                        }

                        // The legend is only drawn for the mapped plan type "Projektphasenplan";
                        // it is placed below the info area.
                        if (LegendeJaNein && this._plantyp == "Projektphasenplan")
                        {
                            try
                            {
                                //Legende kommt links unten
                                xlsNavi.Zelle = this._pzp.StartZelleLinksObenYAchse;

                                // Starts two rows below A3 plus two rows per trade, e.g. with 10
                                // trades 22 rows below A3.
                                xlsNavi.gehexZeilenweiter(2 + Gewerke.Count() * 2);

                                xlsNavi2.Zelle = xlsNavi.Zelle;
                                xlsNavi2.gehexSpaltenweiter(1);
                                xlsNavi2.gehexZeilenweiter(8);
                                // Frames a block two columns wide and nine rows high, enough for
                                // the title, one empty row and the seven phases.
                                wksExcelZelle = SYVELIO.ExcelText.FormatZelle_StandardAussenrahmen(wksExcelErg, xlsNavi, xlsNavi2);
                                wksExcelZelle.EntireRow.RowHeight = this._pzp.LegendeZeilenhöhe;
                                wksExcelZelle.Font.Size = this._pzp.Schriftgröße;
                                wksExcelZelle.Select();
                                wksExcelZelle = SYVELIO.ExcelText.FormatZelle_StandardFettLinks(wksExcelErg, xlsNavi);
                                wksExcelZelle.FormulaR1C1 = "Legende";

                                xlsNavi.gehexZeilenweiter(2);
                                // A temporary Gewerk supplies the seven phase names and colours in
                                // the same order as the bars.
                                EinDaten.Gewerk g = new EinDaten.Gewerk();
                                g.InitialisiereZeitspannen();
                                foreach (KeyValuePair<string, SYVELIO.Datumsfunktionen.KWSpanne> ThemaUndZeitraum in g.AlleKWBereichsThemen)
                                {
                                    wksExcelZelle = (Excel.Range)wksExcelErg.Range[xlsNavi.Zelle, Type.Missing];
                                    wksExcelZelle.FormulaR1C1 = ThemaUndZeitraum.Key;
                                    xlsNavi.gehexSpaltenweiter(1);
                                    wksExcelZelle = (Excel.Range)wksExcelErg.Range[xlsNavi.Zelle, Type.Missing];
                                    // The colour cell to the right of each phase name uses the
                                    // same colour index as the bars.
                                    wksExcelZelle.Interior.ColorIndex = ThemaUndZeitraum.Value.Balkenfarbe;
                                    xlsNavi.gehexSpaltenweiter(-1);
                                    xlsNavi.gehexZeilenweiter(1);
                                }
                            }
                            catch (Exception ex)
                            {
                                // A legend failure is shown but the method still returns true, so
                                // the plan is built without the legend.
                                string M = "Fehler beim Erstellen der Legende Projektphasenplans" + "\r\n" + "Plan wird ohne Legende erstellt" + "\r\n";
                                M += ex.ToString();
                                SYVELIO.MeldungsFenster.Zeigen(M);

                                //wird ignoriert
                            }
                        }
                        return true;
                    }
                }

                /// <summary>
                /// Layout parameters filled by the setup step and read by the info area, the
                /// drawing step and the charts: fonts, header rows, start cells, row and column
                /// sizes, line widths and the week range.
                /// </summary>
                public class PlanZeichenParas
                {
                    public string Schriftartname { get; set; }
                    public SYVELIO.Datumsfunktionen.KW ErsteKW { get; set; }
                    public SYVELIO.Datumsfunktionen.KW LetzteKW { get; set; }
                    public int Anzahl_KWs { get; set; }
                    public int KWPufferVorne { get; set; }
                    public int KWPufferHinten { get; set; }
                    public string StartZelleLinksObenYAchse { get; set; }
                    public string StartZelleLinksObenDiagramm { get; set; }
                    public int AnzahlKopfzeilen { get; set; }
                    /// <summary>
                    /// Starts empty; the caller fills it with the chosen columns before setup, and
                    /// its count fixes the number of info columns.
                    /// </summary>
                    private List<Koordinierung_Projektphasenplan.AusDatenExcel.ArbeitsblattVorbereiten.Infobereichsspalte> _infobereichsspalten = new List<AusDatenExcel.ArbeitsblattVorbereiten.Infobereichsspalte>();
                    public List<Koordinierung_Projektphasenplan.AusDatenExcel.ArbeitsblattVorbereiten.Infobereichsspalte> Infobereichsspalten { get { return _infobereichsspalten; } set { this._infobereichsspalten = value; } }
                    public int ZeilenhöheZwischenZeile { get; set; }
                    public int ZeilenhöheDatenZeile { get; set; }
                    public double SpaltenbreiteWochenspalten { get; set; }
                    public double SpaltenbreiteJahresspalten { get; set; }
                    public int LinienbreiteJahresZeile { get; set; }
                    public int LinienbreiteMonatsZeile { get; set; }
                    public int LegendeZeilenhöhe { get; set; }
                    public int Schriftgröße { get; set; }
                    /// <summary>
                    /// Week for each x-axis column, keyed by column position, in the order of the
                    /// columns on the sheet.
                    /// </summary>
                    public Dictionary<int, SYVELIO.Datumsfunktionen.KW> KWVektorFuerXAchse { get; set; }


                }
            }

            /// <summary>
            /// Writes the info columns for every trade row, draws the row separators and applies
            /// row formatting for the plan types that carry it.
            /// </summary>
            public class InfoBereichSchreiben
            {
                /// <summary>
                /// Diese Funktion schreibt den Infobereich mit den relevanten Projektinformationen
                /// </summary>
                /// <returns></returns>
                public bool Schreibe_ExcelSheetInfobereich(string xlsBlatt, EinDaten.ProjekteUndGewerke projekteUndGewerke, AusDatenExcel.ArbeitsblattVorbereiten.PlanZeichenParas PZP, SYVELIO.ExcelDatei xlsDatei)
                {
                    // Writes one row per trade starting below the headers: each field becomes an
                    // Info with alignment and optional format, is written left to right from
                    // column A, and the row gets its border lines. Then rows and the info columns
                    // are auto-fitted. Always returns true.
                    SYVELIO.Datumsfunktionen DSF = new SYVELIO.Datumsfunktionen();
                    Excel.Worksheet wksExcelErg = (Excel.Worksheet)xlsDatei.Applikation.Worksheets[xlsBlatt];
                    wksExcelErg.Select(true);
                    SYVELIO.xlsZellnavi xlsNavi = new SYVELIO.xlsZellnavi();
                    SYVELIO.xlsZellnavi xlsNavi2 = new SYVELIO.xlsZellnavi();
                    // Start in column A, below the headers.
                    xlsNavi.Zelle = PZP.StartZelleLinksObenYAchse;
                    xlsNavi.geheZuSpaltex("A");     //der Infobereich beginnt ganz links....
                    xlsNavi.gehexZeilenweiter(PZP.AnzahlKopfzeilen + 1);
                    Excel.Range WSZelle = (Excel.Range)wksExcelErg.Range[xlsNavi.Zelle, Type.Missing];
                    WSZelle.Select();
                    // Row offset counter starting at minus the header count; it is increased
                    // before each row, so with three header rows the first trade lands in row 4
                    // and the second in row 5.
                    int AkZ = - PZP.AnzahlKopfzeilen;
                    // Starts with the first project number, so the first row counts as the same
                    // project and gets the dashed top line.
                    string Pr = projekteUndGewerke.Gewerksliste.First().Projektnummer;
                    int PK = 1;
                    foreach (EinDaten.Gewerk G in projekteUndGewerke.Gewerksliste)
                    {
                        
                        // One-based column position that pairs field n with info column n; the
                        // field count was checked against the column count before this step.
                        PK = 1;
                        AkZ++;
                        G.InfoWerte = new List<Info>();
                        foreach (syneVo.FeldInfo F in G.Felder)
                        {
                            // A column with an Excel format gives an Info with that format as data
                            // type; otherwise a value like "05/2024" (two digits, slash, four
                            // digits) is written as text with a leading apostrophe so Excel does
                            // not read it as a date.
                            if (SYVELIO.Allgemein.NVL(PZP.Infobereichsspalten[PK -1].SpaltenFormat) != "")
                            {
                                G.InfoWerte.Add(new Info(F.FeldWert, PZP.Infobereichsspalten[PK - 1].Ausrichtung_Hz,PZP.Infobereichsspalten[PK - 1].SpaltenFormat));
                            }
                            else if (Regex.IsMatch(F.FeldWert, @"^\d\d/\d\d\d\d$"))
                            {
                                G.InfoWerte.Add(new Info("'" + F.FeldWert.ToString().PadLeft(2, '0'), PZP.Infobereichsspalten[PK - 1].Ausrichtung_Hz));
                            }
                            else
                            {
                                G.InfoWerte.Add(new Info(F.FeldWert, PZP.Infobereichsspalten[PK - 1].Ausrichtung_Hz));
                            }
                            PK++;
                        }
                        // Each row is written from column A of its own row, whatever the cursor
                        // position after the previous row.
                        xlsNavi.Zelle = PZP.StartZelleLinksObenYAchse;
                        xlsNavi.geheZuSpaltex("A");     //der Infobereich beginnt ganz links....
                        xlsNavi.gehexZeilenweiter(PZP.AnzahlKopfzeilen + AkZ);
                        WSZelle = (Excel.Range)wksExcelErg.Range[xlsNavi.Zelle, Type.Missing];
                        foreach (Info I in G.InfoWerte)
                        {
                            WSZelle = (Excel.Range)wksExcelErg.Range[xlsNavi.Zelle, Type.Missing];
                            // Values with a data type are written as numbers where possible;
                            // values without one are written as formula text.
                            if (SYVELIO.Allgemein.NVL(I.Datentyp, "") != "")
                            {
                                try
                                {
                                    if (WSZelle.Application.DecimalSeparator == ",") //Deutsches Format der Exceldatei
                                    {
                                        // Only digits, e.g. "1250", is written unchanged as the
                                        // cell value.
                                        if (Regex.Replace(I.Wert, @"\d", "") == "")//Wenn der Wert nur aus Zahlen besteht , z.B. Leitungslänge
                                        {
                                            WSZelle.Value = I.Wert;
                                        }
                                        else if (Regex.Replace(Regex.Replace(I.Wert, ",", ""), @"\d", "") == "") //Wenn der Wert nach dem Entfernen sämtlicher Kommas nur aus Zahlen besteht, z.B. Schätzkosten 12345,00
                                        {
                                            // Digits with commas only, e.g. "12345,00", get the
                                            // comma replaced by a dot ("12345.00") before being
                                            // written; "12.345,00" contains a dot and goes to the
                                            // next branch.
                                            WSZelle.Value = Regex.Replace(I.Wert, ",", ".");
                                        }
                                        else //ansonsten
                                        {
                                            WSZelle.Value = I.Wert; //Setze I.Wert als WSZelle.Value
                                        }
                                    }
                                }
                                catch(Exception)
                                {
                                    // If setting the value throws, the text is written as formula
                                    // text instead.
                                    WSZelle.FormulaR1C1 = I.Wert;
                                }
                            }
                            else
                            {
                                WSZelle.FormulaR1C1 = I.Wert;
                            }
                            
                            // Alignment of the column's parameter is applied to every cell of that
                            // column.
                            WSZelle.HorizontalAlignment = I.XlHAlign;
                            xlsNavi.gehexSpaltenweiter(1);
                        }
                        // The bottom line spans the info columns and the week columns of the data
                        // range, without the buffer weeks.
                        xlsNavi2.Zelle = xlsNavi.Zelle;
                        xlsNavi2.gehexSpaltenweiter(1 + DSF.BerechneKWDifferenz(PZP.ErsteKW, PZP.LetzteKW) - PZP.KWPufferVorne - PZP.KWPufferHinten);
                        xlsNavi.geheZuSpaltex("A");     //der Infobereich beginnt ganz links....
                        WSZelle = (Excel.Range)wksExcelErg.Range[xlsNavi.Zelle, xlsNavi2.Zelle];
                        WSZelle.Borders.get_Item(Excel.XlBordersIndex.xlEdgeBottom).LineStyle = Excel.XlLineStyle.xlContinuous;
                        WSZelle.Select();

                        //Trennlinie oben: durchgezogen bei neuem Projekt, gestrichelt innerhalb eines Projekts
                        if (G.Projektnummer != Pr)
                        {
                            // A solid top line marks the first row of a new project; rows of the
                            // same project are separated by a dashed line.
                            WSZelle.Borders.get_Item(Excel.XlBordersIndex.xlEdgeTop).LineStyle = Excel.XlLineStyle.xlContinuous;
                        }
                        else
                        {
                            WSZelle.Borders.get_Item(Excel.XlBordersIndex.xlEdgeTop).LineStyle = Excel.XlLineStyle.xlDash;
                        }
                        
                        // Row formatting is only applied for "Wirtschaftsplan" and
                        // "Mittelfristplan"; text values outside the listed cases leave the
                        // formatting unchanged.
                        if (projekteUndGewerke.Plantyp == "Wirtschaftsplan" || projekteUndGewerke.Plantyp == "Mittelfristplan")
                        {
                            WSZelle = (Excel.Range)wksExcelErg.Range[xlsNavi.Zelle, xlsNavi2.Zelle];
                            try
                            {
                                // Text colour by name: "black", "red" or "green".
                                switch (G.ExcelZeilenFormatierung.Textfarbe)
                                {
                                    case "black":
                                        WSZelle.Font.Color = Word.WdColor.wdColorBlack;
                                        break;
                                    case "red":
                                        WSZelle.Font.Color = Word.WdColor.wdColorRed;
                                        break;
                                    case "green":
                                        WSZelle.Font.Color = Word.WdColor.wdColorGreen;
                                        break;
                                }
                                switch (G.ExcelZeilenFormatierung.Zellfarbe)
                                {
                                    case "yellow":
                                        WSZelle.Interior.Color = Word.WdColor.wdColorLightYellow;
                                        break;
                                    case "blue":
                                        WSZelle.Interior.Color = Word.WdColor.wdColorLightBlue;
                                        break;
                                    case "red":
                                        WSZelle.Interior.Color = Word.WdColor.wdColorLightOrange;
                                        break;
                                    case "green":
                                        WSZelle.Interior.Color = Word.WdColor.wdColorBrightGreen;
                                        break;
                                    case "orange":
                                        // "orange" is set through an RGB colour instead of a Word
                                        // colour constant.
                                        WSZelle.Interior.Color = System.Drawing.Color.FromArgb(255, 204, 102);
                                        break;
                                    case "gray":
                                        WSZelle.Interior.Color = Word.WdColor.wdColorGray70;
                                        break;
                                    case "pink":
                                        WSZelle.Interior.Color = Word.WdColor.wdColorLavender;
                                        break;
                                }
                                // Bold only for the exact value "bold".
                                if (G.ExcelZeilenFormatierung.Textfett == "bold")
                                {
                                    WSZelle.Font.Bold = 1;
                                }
                                // "ja" draws and "nein" removes the top and bottom lines,
                                // overriding the separator lines drawn above.
                                switch (G.ExcelZeilenFormatierung.Randoben)
                                {
                                    case "ja":
                                        WSZelle.Borders.get_Item(Excel.XlBordersIndex.xlEdgeTop).LineStyle = Excel.XlLineStyle.xlContinuous;
                                        break;
                                    case "nein":
                                        WSZelle.Borders.get_Item(Excel.XlBordersIndex.xlEdgeTop).LineStyle = Excel.XlLineStyle.xlLineStyleNone;
                                        break;
                                }
                                switch (G.ExcelZeilenFormatierung.Randunten)
                                {
                                    case "ja":
                                        WSZelle.Borders.get_Item(Excel.XlBordersIndex.xlEdgeBottom).LineStyle = Excel.XlLineStyle.xlContinuous;
                                        break;
                                    case "nein":
                                        WSZelle.Borders.get_Item(Excel.XlBordersIndex.xlEdgeBottom).LineStyle = Excel.XlLineStyle.xlLineStyleNone;
                                        break;
                                }
                            }
                            catch (Exception e) { SYVELIO.MeldungsFenster.Zeigen(e); }
                        }

                        // The project number of this row is compared with the next row for the
                        // separator style.
                        Pr = G.Projektnummer;

                    }
                    // Range from A1 over all info columns and one row per trade, used for
                    // auto-fitting rows and columns.
                    xlsNavi.Zelle = "A1";
                    xlsNavi2.Zelle = xlsNavi.Zelle;
                    //damit sind alle Infospalten abgegrast
                    xlsNavi2.gehexSpaltenweiter(PZP.Infobereichsspalten.Count() - 1);
                    xlsNavi2.gehexZeilenweiter(projekteUndGewerke.Gewerksliste.Count());

                    WSZelle = (Excel.Range)wksExcelErg.Range[xlsNavi.Zelle, xlsNavi2.Zelle];
                    WSZelle.Select();
                    // AutoFit works on entire rows and columns, so the week columns in these rows
                    // are also resized.
                    WSZelle.EntireRow.AutoFit();
                    WSZelle.EntireColumn.AutoFit();
                    WSZelle.EntireRow.VerticalAlignment = XlVAlign.xlVAlignTop;
                    //Formelleiste und Gitternetzlinien im Mittelabflussplan ausblenden
                    if (projekteUndGewerke.Plantyp == "Mittelabfluss")
                    {
                        // Mittelabfluss hides the formula bar and the grid lines of the active
                        // window.
                        wksExcelErg.Application.DisplayFormulaBar = false;
                        wksExcelErg.Application.ActiveWindow.DisplayGridlines = false;
                    }
                    return true;
                }
            }

            /// <summary>
            /// Draws the bars of the phase plan, or for Mittelabfluss writes the weekly costs and
            /// the week and year sum rows into "Tabelle1".
            /// </summary>
            public class GanttDiagramm


            {
                /// <summary>
                /// Diese Funktion zeichnet im Tabellenblatt "Tabelle1" die Balken des Projektphasendiagramms bzw. die Kosten des Mittelabflussplans
                /// </summary>
                /// <returns></returns>
                public bool Zeichne_ExcelSheetProjektphasenplan(string Plantyp, int gewaehltesJahr, string ausgewaehlte_Gewerke, string ausgewaehlte_Gebiete, List<EinDaten.Gewerk> Gewerke, AusDatenExcel.ArbeitsblattVorbereiten.PlanZeichenParas PZP, SYVELIO.ExcelDatei xlsDatei, MiAbfl mifl)
                {
                    // For non-Mittelabfluss plans, colours each phase's columns per trade row. For
                    // Mittelabfluss, passes each phase and the cost field to MiAbfl for weekly
                    // values, then writes a week sum row and a running fiscal-year sum row,
                    // filling the sum cells and lists in MiAbfl. Returns false only on a formula
                    // error in the year sum row.
                    if (SYVELIO.Allgemein.SindWirBeiSYVELIO()) xlsDatei.Applikation.Application.Visible = true;
                    SYVELIO.Datumsfunktionen DSF = new SYVELIO.Datumsfunktionen();
                    //Ggf. vorhandene Sekundärblätter löschen
                    if (Plantyp != "Mittelabfluss")
                    {
                        // Non-Mittelabfluss plans drop "Tabelle2" and "Tabelle3" if they exist; a
                        // missing sheet is ignored.
                        try
                        {
                            ((Excel.Worksheet)xlsDatei.Applikation.Worksheets["Tabelle2"]).Delete();
                            ((Excel.Worksheet)xlsDatei.Applikation.Worksheets["Tabelle3"]).Delete();
                        }
                        catch { }
                    }
                    string NamederVorgabe = "Tabelle1";
                    Excel.Worksheet wksExcelErg = (Excel.Worksheet)xlsDatei.Applikation.Worksheets[NamederVorgabe];
                    wksExcelErg.Select(true);
                    // Top left and right corner of the week area in row 1; MiAbfl compares cost
                    // positions against these to clip the phase range.
                    SYVELIO.xlsZellnavi xlsNaviLinksOben = new SYVELIO.xlsZellnavi(PZP.StartZelleLinksObenDiagramm);
                    SYVELIO.xlsZellnavi xlsNaviRechtsUnten = new SYVELIO.xlsZellnavi(PZP.StartZelleLinksObenDiagramm);
                    // The right corner lies Anzahl_KWs columns to the right of the first week
                    // column.
                    xlsNaviRechtsUnten.gehexSpaltenweiter(PZP.Anzahl_KWs);
                    SYVELIO.xlsZellnavi xlsNavi = new SYVELIO.xlsZellnavi(PZP.StartZelleLinksObenDiagramm);
                    //Zur x-Achse.
                    xlsNavi.gehexZeilenweiter(PZP.AnzahlKopfzeilen + 1);
                    SYVELIO.xlsZellnavi xlsNavi2 = new SYVELIO.xlsZellnavi();
                    Excel.Range WSZelle = (Excel.Range)wksExcelErg.Range[xlsNavi.Zelle, Type.Missing];
                    WSZelle.Select();
                    if (Plantyp == "Mittelabfluss")
                    {
                        // MiAbfl writes through this sheet reference, so it must be set before the
                        // first cost is written.
                        mifl.Xlws = wksExcelErg;
                    }
                    // Starts at −1 and is increased at the start of each trade, so trade i is
                    // written in row 1 + 3 + i (rows 4, 5, ...).
                    int i = -1;
                    Excel.Range zelle;
                    foreach (EinDaten.Gewerk G in Gewerke)
                    {
                        //Die einzelnen Zeilen der Balkendiagramme durchgehen und einfärben
                        i++;
                        xlsNavi.Zelle = PZP.StartZelleLinksObenDiagramm;
                        xlsNavi2.Zelle = PZP.StartZelleLinksObenDiagramm;
                        // Both cursors go to the trade's row in the first week column; only the
                        // column changes per phase.
                        xlsNavi.gehexZeilenweiter(PZP.AnzahlKopfzeilen + i);
                        xlsNavi2.gehexZeilenweiter(PZP.AnzahlKopfzeilen + i);
                        foreach (KeyValuePair<string, SYVELIO.Datumsfunktionen.KWSpanne> ThemaZeitraum in G.AlleKWBereichsThemen)
                        {
                            // Phases whose start year is not above 2000 are empty and are skipped.
                            if (ThemaZeitraum.Value.vonKW.Jahr > 2000)
                            {
                                if (Plantyp != "Mittelabfluss")
                                {
                                    // Column offsets from the first plan week to the phase start
                                    // and end: with ErsteKW 9/2024 and a phase 10–13/2024, the
                                    // offsets 1 and 4 colour four cells.
                                    xlsNavi.gehexSpaltenweiter(DSF.BerechneKWDifferenz(PZP.ErsteKW, ThemaZeitraum.Value.vonKW));
                                    xlsNavi2.gehexSpaltenweiter(DSF.BerechneKWDifferenz(PZP.ErsteKW, ThemaZeitraum.Value.bisKW));
                                    zelle = (Excel.Range)wksExcelErg.Range[xlsNavi.Zelle, xlsNavi2.Zelle];
                                    zelle.Interior.ColorIndex = ThemaZeitraum.Value.Balkenfarbe;
                                    // Cursors go back to the first week column so the next phase's
                                    // offsets are counted from there.
                                    xlsNavi.geheZuSpaltex(xlsNaviLinksOben.Spalte);
                                    xlsNavi2.geheZuSpaltex(xlsNaviLinksOben.Spalte);
                                }
                                else if (Plantyp == "Mittelabfluss")
                                {
                                    //Schätzkosten stehen in SPALTE36
                                    string K2 = G.Felder.Where(x => x.FeldName == "SPALTE36").First().FeldWert;

                                    // For every phase with a valid start, the estimated cost in
                                    // field SPALTE36 is passed with that phase's start and end
                                    // week; SchreibeEinzelkosten writes the weekly values into
                                    // this trade's row. A row without field SPALTE36 makes First
                                    // throw.
                                    mifl.SchreibeEinzelkosten(PZP.ErsteKW, PZP.Anzahl_KWs, xlsNaviLinksOben, xlsNaviRechtsUnten, ThemaZeitraum.Value.vonKW, ThemaZeitraum.Value.bisKW, xlsNavi, xlsNavi2, K2);
                                    xlsNavi.geheZuSpaltex(xlsNaviLinksOben.Spalte);
                                    xlsNavi2.geheZuSpaltex(xlsNaviLinksOben.Spalte);
                                }
                            }
                        }
                    }

                    //Mittelabfluss
                    //Summenzeilen je Kalenderwoche und Geschäftsjahr unter den Gewerken

                    string Fehlerbericht = "";
                    // The sum rows sit ZeilenZwPlanUndSummen rows below the last trade row.
                    if (Plantyp == "Mittelabfluss")
                    {
                        mifl.Xlws = wksExcelErg;
                        //Zwischenbereich beschriften
                        mifl.KWSummen_StartZelle = new SYVELIO.xlsZellnavi(PZP.StartZelleLinksObenDiagramm);
                        // Week sum row: 1 + i + 3 + 4; with 10 trades (i = 9) the trades fill rows
                        // 4–13 and the week sums go into row 17.
                        mifl.KWSummen_StartZelle.gehexZeilenweiter(i + PZP.AnzahlKopfzeilen + mifl.ZeilenZwPlanUndSummen);
                        mifl.KWSummen_EndZelle = new SYVELIO.xlsZellnavi(PZP.StartZelleLinksObenDiagramm);
                        mifl.KWSummen_EndZelle.gehexZeilenweiter(i + PZP.AnzahlKopfzeilen + mifl.ZeilenZwPlanUndSummen);
                        mifl.KWSummen_EndZelle.gehexSpaltenweiter(PZP.Anzahl_KWs);
                        // Walks the sum row column by column from its start cell; the sum lists
                        // are emptied first so a second run does not append.
                        SYVELIO.xlsZellnavi xlsNaviSumme = new SYVELIO.xlsZellnavi(mifl.KWSummen_StartZelle.Zelle);
                        mifl.KWSummen.Clear();

                        // One sum per week column, from row AnzahlKopfzeilen + 1 down to the last
                        // trade row (xlsNavi still stands on it), e.g. SUMME(F4:F13).
                        for (int q = 0; q < PZP.Anzahl_KWs; q++)
                        {
                            zelle = (Excel.Range)wksExcelErg.Range[xlsNaviSumme.Zelle, Type.Missing];
                            zelle.Select();

                            // The formula is built with the German function name and written first
                            // as text because of the prefix; the Replace call then removes the
                            // prefix.
                            Fehlerbericht = ErstelleFormel("SUMME(" + xlsNaviSumme.Spalte + (PZP.AnzahlKopfzeilen + 1) + ":" + xlsNaviSumme.Spalte + xlsNavi.Zeile + ")");
                            zelle.FormulaR1C1 = Fehlerbericht;

                            zelle.Replace("XXX", "", System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing);
                            zelle.NumberFormat = "0";
                            // The computed value is read back into KWSummen, which the weekly
                            // chart uses for its axis maximum; an empty cell gives 0.
                            mifl.KWSummen.Add(Convert.ToDouble(zelle.Value));  //Summe in eine Variable übertragen
                            xlsNaviSumme.gehexSpaltenweiter(1);
                        }
                        mifl.FormatiereSummenzeilen("Summe Kalenderwoche", wksExcelErg);



                        // Year sum row directly below the week sum row, same columns.
                        mifl.JahresSummen_StartZelle = new SYVELIO.xlsZellnavi(PZP.StartZelleLinksObenDiagramm);
                        mifl.JahresSummen_StartZelle.gehexZeilenweiter(i + PZP.AnzahlKopfzeilen + mifl.ZeilenZwPlanUndSummen+1);
                        mifl.JahresSummen_EndZelle = new SYVELIO.xlsZellnavi(mifl.JahresSummen_StartZelle.Zelle);
                        mifl.JahresSummen_EndZelle.gehexSpaltenweiter(PZP.Anzahl_KWs);
                        xlsNaviSumme = new SYVELIO.xlsZellnavi(mifl.JahresSummen_StartZelle.Zelle);
                        mifl.JahresSummen.Clear();
                        // Running total: the first cell takes the week sum above, every other cell
                        // the week sum above plus the year sum to its left; week sums 100, 200, 50
                        // give 100, 300, 350.
                        for (int xx = 0; xx < PZP.Anzahl_KWs; xx++)
                        {
                            zelle = (Excel.Range)wksExcelErg.Range[xlsNaviSumme.Zelle, Type.Missing];
                            zelle.Select();
                            //Nur in der 1. Jahreszelle wird nur die KW-Summe darüber übernommen
                            if (xx == 0)
                            {
                                // Written through FormulaLocal, so the German function name and
                                // separators are read in the local language.
                                Fehlerbericht = ErstelleFormel(xlsNaviSumme.Spalte + (xlsNaviSumme.Zeile - 1));
                                zelle.FormulaLocal = Fehlerbericht;
                                zelle.Replace("XXX", "", System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing);

                                zelle.NumberFormat = "0";
                            }
                            else
                            {
                                // Alle anderen Jahreszellen: KW-Summe darüber plus Jahressumme links
                                xlsNavi2 = new SYVELIO.xlsZellnavi(xlsNaviSumme.Zelle);
                                // Cursor on the year sum cell one column to the left, the second
                                // addend of the running total.
                                xlsNavi2.gehexSpaltenweiter(-1);
                                Fehlerbericht = ErstelleFormel("SUMME(" + xlsNaviSumme.Spalte + (xlsNaviSumme.Zeile - 1) + ";" + xlsNavi2.Spalte + xlsNavi2.Zeile + ")");
                                try
                                {
                                    zelle.FormulaLocal = Fehlerbericht;
                                    zelle.Replace("XXX", "", System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing);
                                    zelle.NumberFormat = "0";
                                }
                                catch (Exception fehler)
                                {
                                    // A formula error shows the formula text, quits Excel and
                                    // returns false.
                                    SYVELIO.MeldungsFenster.ZeigeFehler("Formelfehler bei " + "\r\n" + Fehlerbericht + "\r\n" + "\r\n", fehler);
                                    xlsDatei.Applikation.Quit();
                                    return false;
                                }
                            }
                            // Read back like the week sums; the largest value scales the
                            // fiscal-year chart.
                            mifl.JahresSummen.Add(Convert.ToDouble(zelle.Value));  //Summe in eine Variable übertragen
                            xlsNaviSumme.gehexSpaltenweiter(1);
                        }
                        mifl.FormatiereSummenzeilen("Summe Geschäftsjahr", wksExcelErg);
                        // Auto-fits the columns of the week sum row from its start cell over
                        // Anzahl_KWs columns.
                        mifl.SpaltenbreitenAnpassen(PZP.Anzahl_KWs, PZP.StartZelleLinksObenDiagramm);
                    }
                    //Mittelabfluss ende
                    return true;
                }

                //Das Präfix XXX verhindert die Auswertung beim Schreiben; es wird danach per Replace entfernt
                private string ErstelleFormel(string formelohnegleich) { return "XXX=" + formelohnegleich; }
            }

            /// <summary>
            /// Klasse für die Diagramme des Mittelabflussplans
            /// </summary>
            public class Mittelabflussdiagramme
            {
                /// <summary>
                /// Shared with GanttDiagramm, which has filled the sum cells and lists before the
                /// charts are drawn.
                /// </summary>
                private MiAbfl _mifl;
                public Mittelabflussdiagramme(MiAbfl Mifl)
                {
                    this._mifl = Mifl;
                }
                /// <summary>
                /// Points the first chart on "Tabelle2" to the sums in "Tabelle1": series 2 gets
                /// the week sums, series 1 the year sums. Scales the value axis, writes year, areas
                /// and trades into A1 to A3 and writes the distribution settings into every shape
                /// that has text. Always returns true.
                /// </summary>
                public bool ZeichneDiag1(int gewaehltesJahr, string ausgewaehlte_Gewerke, string ausgewaehlte_Gebiete, List<EinDaten.Gewerk> Gewerke, AusDatenExcel.ArbeitsblattVorbereiten.PlanZeichenParas PZP, SYVELIO.ExcelDatei xlsDatei)
                {
                    Excel.Worksheet wksExcelErg = (Excel.Worksheet)xlsDatei.Applikation.Worksheets["Tabelle2"];
                    wksExcelErg.Select();
                    Excel.Chart chartExcelErg = ((Excel.ChartObject)wksExcelErg.ChartObjects(1)).Chart;
                    // The chart and its two series come from the sheet; this method only sets
                    // their names and data ranges.
                    Excel.Series serExcelWertKW = (Excel.Series)chartExcelErg.FullSeriesCollection(2);
                    //KW-Summen
                    serExcelWertKW.Name = ("Mittelabfluss Kalenderwoche");
                    // Absolute address of the week sum row, e.g. "=Tabelle1!$F$17:$BF$17"; it
                    // names "Tabelle1", so the result sheet may only be renamed after this.
                    serExcelWertKW.Values = "=Tabelle1!$" + this._mifl.KWSummen_StartZelle.Spalte + "$" + this._mifl.KWSummen_StartZelle.Zeile + ":$" + this._mifl.KWSummen_EndZelle.Spalte + "$" + this._mifl.KWSummen_EndZelle.Zeile;
                    //Jahressummen
                    Excel.Series serExcelWertJahre = (Excel.Series)chartExcelErg.FullSeriesCollection(1);
                    serExcelWertJahre.Name = "Mittelabfluss Geschäftsjahr";
                    serExcelWertJahre.Values = "=Tabelle1!$" + this._mifl.JahresSummen_StartZelle.Spalte + "$" + this._mifl.JahresSummen_StartZelle.Zeile + ":$" + this._mifl.JahresSummen_EndZelle.Spalte + "$" + this._mifl.JahresSummen_EndZelle.Zeile;

                    // Value axis from 0 to the largest year sum rounded up to the next multiple of
                    // 500000: 1,230,000 gives 1,500,000. JahresSummen must not be empty, or Max
                    // throws.
                    Excel.Axis chartYAchse = (Excel.Axis)chartExcelErg.Axes(Excel.XlAxisType.xlValue, Excel.XlAxisGroup.xlPrimary);
                    double skalierung = 500000;
                    double obergrenze = Math.Ceiling(this._mifl.JahresSummen.Max() / skalierung) * skalierung;
                    chartYAchse.MaximumScale = obergrenze;
                    chartYAchse.MinimumScale = 0;
                    //Ecken beschriften
                    wksExcelErg.get_Range("A1", Type.Missing).FormulaR1C1 = "Mittelabfluss " + gewaehltesJahr.ToString();
                    wksExcelErg.get_Range("A2", Type.Missing).FormulaR1C1 = ausgewaehlte_Gebiete;
                    wksExcelErg.get_Range("A3", Type.Missing).FormulaR1C1 = ausgewaehlte_Gewerke;
                    // Every shape on the sheet gets the distribution text; shapes without a text
                    // frame throw and are skipped by the empty catch.
                    foreach (Excel.Shape s in wksExcelErg.Shapes)
                    {
                        s.Select();
                        // The week shown is one after the skipped weeks: skipping 3 weeks gives
                        // "Berechnung ab KW 4".
                        try { s.TextFrame2.TextRange.Characters[-1, -1].Text = "Verteilung:" + this._mifl.Verteilungstyp + "\r\n" + "Berechnung ab KW " + (this._mifl.Verteilung_ignorieredieerstenKWs + 1).ToString(); }
                        catch { }
                    }
                    return true;
                }

                /// <summary>
                /// Makes a copy of the fiscal-year chart sheet, renames it "Tabelle3", scales its
                /// axis to the week sums, and removes the title and the year series so only the
                /// weekly series is left. Always returns true.
                /// </summary>
                public bool ZeichneDiag2(SYVELIO.ExcelDatei xlsDatei)
                {

                    Excel.Worksheet wksExcelErg3 = (Excel.Worksheet)xlsDatei.Applikation.Worksheets["Tabelle2"];
                    // The copy is placed after "Tabelle2"; Excel names it "Tabelle2 (2)", which
                    // the next line relies on.
                    wksExcelErg3.Copy(Type.Missing, xlsDatei.Applikation.Worksheets["Tabelle2"]);

                    // The copy is renamed "Tabelle3"; Projektphasenplan later renames it again for
                    // display.
                    Excel.Worksheet wksExcelErg2 = (Excel.Worksheet)xlsDatei.Applikation.Worksheets["Tabelle2 (2)"];
                    wksExcelErg2.Select();
                    wksExcelErg2.Name = "Tabelle3";
                    Excel.Chart chartExcelErgZuRechts = ((Excel.ChartObject)wksExcelErg2.ChartObjects(1)).Chart;
                    Excel.Axis chartYAchse = (Excel.Axis)chartExcelErgZuRechts.Axes(Excel.XlAxisType.xlValue, Excel.XlAxisGroup.xlPrimary);
                    // Week sums are smaller than the running totals, so the axis is rounded up to
                    // multiples of 10000: a largest week sum of 23,400 gives 30,000.
                    double skalierung = 10000;
                    double obergrenze = Math.Ceiling(this._mifl.KWSummen.Max() / skalierung) * skalierung;
                    chartYAchse.MaximumScale = obergrenze;
                    chartYAchse.MinimumScale = 0;
                    try
                    {
                        // Deleting a title that does not exist throws, which the empty catch
                        // ignores.
                        chartExcelErgZuRechts.ChartTitle.Select();
                        chartExcelErgZuRechts.ChartTitle.Delete();
                    }
                    catch { }
                    //die Jahresserie löschen
                    Excel.Series serExcelWertJahre = (Excel.Series)chartExcelErgZuRechts.FullSeriesCollection(1);
                    // After the year series is deleted, the copied chart shows only the week sums.
                    serExcelWertJahre.Select();
                    serExcelWertJahre.Delete();
                    // Removes a title if one is still present.
                    if (chartExcelErgZuRechts.HasTitle) chartExcelErgZuRechts.ChartTitle.Delete();
                    return true;

                }
            }
        }
        //Klasse für den Mittelabfluss
        public class MiAbfl
        {
            /// <summary>
            /// Sheet into which weekly costs and sum formatting are written; GanttDiagramm sets it
            /// before calling SchreibeEinzelkosten and the formatting methods.
            /// </summary>
            public Excel.Worksheet Xlws { get; set; }


            /// <summary>
            /// Dies ist die Zahl der Leerzeilen/Summationszeilen zwischen den Gantt-Projektphasenplänen und den Kalenderwochensummationszeilen
            /// </summary>
            public int ZeilenZwPlanUndSummen { get { return 4; } }

            /// <summary>
            /// Sum row start and end cells default to A1 until GanttDiagramm sets them; the charts
            /// build their data ranges from them.
            /// </summary>
            private SYVELIO.xlsZellnavi _kwsummen_StartZelle = new SYVELIO.xlsZellnavi("A1");
            public SYVELIO.xlsZellnavi KWSummen_StartZelle { get { return _kwsummen_StartZelle; } set { this._kwsummen_StartZelle = value; } }

            private SYVELIO.xlsZellnavi _kwsummen_EndZelle = new SYVELIO.xlsZellnavi("A1");
            public SYVELIO.xlsZellnavi KWSummen_EndZelle { get { return _kwsummen_EndZelle; } set { this._kwsummen_EndZelle = value; } }


            private SYVELIO.xlsZellnavi _jahressummen_StartZelle = new SYVELIO.xlsZellnavi("A1");
            public SYVELIO.xlsZellnavi JahresSummen_StartZelle { get { return _jahressummen_StartZelle; } set { this._jahressummen_StartZelle = value; } }

            private SYVELIO.xlsZellnavi _jahressummen_EndZelle = new SYVELIO.xlsZellnavi("A1");
            public SYVELIO.xlsZellnavi JahresSummen_EndZelle { get { return _jahressummen_EndZelle; } set { this._jahressummen_EndZelle = value; } }

            /// <summary>
            /// Computed sums read back from the sheet; Mittelabflussdiagramme takes their maximum
            /// for the axis scale.
            /// </summary>
            internal List<double> KWSummen = new List<double>();
            internal List<double> JahresSummen = new List<double>();

            /// <summary>
            /// "Rechteck" spreads the cost evenly, "Linear" as a rising ramp; any other value gives
            /// 0 for every week.
            /// </summary>
            public string Verteilungstyp { get; set; }
            public int Verteilung_ignorieredieerstenKWs { get; set; }

            //Berechnung und Eintrag der Kosten pro Woche
            internal void SchreibeEinzelkosten(SYVELIO.Datumsfunktionen.KW erstePlanKW, int anzahlKWs, SYVELIO.xlsZellnavi PlanStartZelle, SYVELIO.xlsZellnavi PlanEndZelle, SYVELIO.Datumsfunktionen.KW BauVonKW, SYVELIO.Datumsfunktionen.KW BauBisKW, SYVELIO.xlsZellnavi ThemenStartzelle, SYVELIO.xlsZellnavi ThemenEndzelle, string schätzkosten)
            {
                // Writes the weekly share of one phase's estimated cost into the trade's row:
                // computes the column offsets of the phase, lets PrüfeLaufzeitFälle decide whether
                // the phase lies inside the plan, and writes one rounded value with a fill colour
                // per week inside the plan range.
                SYVELIO.Datumsfunktionen DSF = new SYVELIO.Datumsfunktionen();
                // Offsets counted from the first plan week: with a plan starting 1/2024 and a
                // phase 10–19/2024, verschiebung is 9 and bauDauer (the offset of the end week) is
                // 18.
                int verschiebung = DSF.BerechneKWDifferenz(erstePlanKW, BauVonKW);
                int bauDauer = DSF.BerechneKWDifferenz(erstePlanKW, BauBisKW);
                // The row cursors are moved to the phase's first and last column before the range
                // check.
                ThemenStartzelle.gehexSpaltenweiter(verschiebung);
                ThemenEndzelle.gehexSpaltenweiter(bauDauer);

                // The out parameters replace the cursors with copies, possibly moved to the plan
                // start or end; only the text is checked below.
                string spruch = PrüfeLaufzeitFälle(PlanStartZelle, PlanEndZelle, ThemenStartzelle, ThemenEndzelle, out ThemenStartzelle, out ThemenEndzelle);
                //Überprüfung der Eingabekosten - leer oder eine gültige Zahl 
                double Eingabekosten = SYVELIO.Allgemein.NVL_Double(schätzkosten);

                // Only classifications whose text contains "nicht zeichnen" skip the phase; the
                // fallback text for unclassified cases is drawn.
                if (!spruch.ToUpper().Contains("NICHT ZEICHNEN"))
                {
                    // Number of weeks of the phase including both ends, e.g. 10–19/2024 gives 10.
                    int laufzeit = DSF.BerechneKWDifferenz(BauVonKW, BauBisKW) + 1;
                    SYVELIO.xlsZellnavi xlsNavi = new SYVELIO.xlsZellnavi(PlanStartZelle.Spalte + ThemenStartzelle.Zeile);
                    // Position of the first week for the linear curve: 0.5 is its middle, and the
                    // value goes up by one per week.
                    double zähler = 0.5;
                    for (int i = verschiebung; i < verschiebung + laufzeit; i++)
                    {
                        // Only columns 0 to anzahlKWs are written; weeks before the plan start are
                        // skipped, but zähler still goes up, so the ramp continues where the plan
                        // begins.
                        if (i >= 0 && i <= anzahlKWs)
                        {
                            // The cell address is rebuilt from the plan start column and offset i
                            // in the trade's row for every week.
                            xlsNavi.Zelle = PlanStartZelle.Spalte + ThemenStartzelle.Zeile;
                            xlsNavi.gehexSpaltenweiter(i);
                            Excel.Range wksRange = (Excel.Range)this.Xlws.Range[xlsNavi.Zelle, Type.Missing];
                            KeyValuePair<double, Excel.XlRgbColor> SkKalkuliert = new KeyValuePair<double, Excel.XlRgbColor>();
                            // i + 1 is the 1-based week column in the plan, which decides whether
                            // the week falls into the skipped start weeks.
                            SkKalkuliert = BedingteWerteberechnung(this.Verteilungstyp, verschiebung, bauDauer, laufzeit, Eingabekosten, this.Verteilung_ignorieredieerstenKWs, i + 1, zähler);

                            // Rounded to whole units with Math.Round's default to-even rule: 62.5
                            // becomes 62 and 187.5 becomes 188.
                            wksRange.FormulaR1C1 = Math.Round(SkKalkuliert.Key, 0);
                            wksRange.Interior.Color = SkKalkuliert.Value;
                            xlsNavi.gehexSpaltenweiter(1);
                        }
                        zähler++;
                    }
                }
            }


            /// <summary>
            /// Value of the ramp at a position: position times slope.
            /// </summary>
            private double FunktionswertlineareSteigung(double Rechtswert, double Steigung) { return Rechtswert * Steigung; }



            /// <summary>
            /// Returns the value and fill colour for one week. "Rechteck" gives cost / weeks each
            /// week: 1000 over 4 weeks gives 250. "Linear" uses slope 2 × cost / weeks² at
            /// positions 0.5, 1.5, ...: 1000 over 4 weeks gives 125 × (0.5, 1.5, 2.5, 3.5) = 62.5,
            /// 187.5, 312.5, 437.5, which adds up to 1000. Weeks inside the skipped start range get
            /// 0 in grey.
            /// </summary>
            private KeyValuePair<double, Excel.XlRgbColor> BedingteWerteberechnung(string verteilungstyp, int differenz_startwoche, int differenz_endwoche, int wahreProjektdauer, double skgesamt, int verteilung_ignorieredieerstenKWs, int KWZähler, double stützpunkt_standard)
            {
                // Every case assigns a value, so this default is always replaced.
                KeyValuePair<double, Excel.XlRgbColor> ausgabewert = new KeyValuePair<double, Excel.XlRgbColor>();
                double skbingesamt = 0;
                double stützpunkt = stützpunkt_standard;
                double ignorierteKWs = 0;  //Arbeitsvariable für ignorierte KWs am Anfang des Plans. 



                // The case key joins distribution type and case, e.g. "Linear;Fall IIb".
                string spruch = Prüfe0Bereichsfälle(differenz_startwoche, differenz_endwoche, KWZähler);
                // Error and unknown combinations fall through to 0 with the normal fill colour.
                switch (verteilungstyp + ";" + spruch)
                {
                    // Phase not affected by skipped weeks: the whole cost is spread over the full
                    // duration.
                    case "Rechteck;Fall I":
                        skbingesamt = skgesamt / wahreProjektdauer;
                        ausgabewert = new KeyValuePair<double, Excel.XlRgbColor>(Math.Round(skbingesamt, 0), Excel.XlRgbColor.rgbLightYellow);
                        break;
                    // Ramp over the full duration; the week position is the running position from
                    // SchreibeEinzelkosten.
                    case "Linear;Fall I":
                        skbingesamt = 2 * skgesamt / wahreProjektdauer / wahreProjektdauer;
                        ausgabewert = new KeyValuePair<double, Excel.XlRgbColor>(FunktionswertlineareSteigung(stützpunkt, skbingesamt), Excel.XlRgbColor.rgbLightYellow);
                        break;

                    // Week inside the skipped start range: value 0 with grey fill.
                    case "Linear;Fall IIa":
                    case "Rechteck;Fall IIa":
                        ausgabewert = new KeyValuePair<double, Excel.XlRgbColor>(0, Excel.XlRgbColor.rgbLightGray);
                        break;
                    case "Rechteck;Fall IIb": //Anfang liegt vor dem zu ignorierenden Bereich --> Kosten werden auf die verbleibenden KWs verteilt
                        // Number of phase weeks inside the skipped range: skipping 4 weeks with a
                        // phase starting at offset 2 gives 2. With 6 weeks in total the cost goes
                        // over the remaining 4: 1000 / 4 = 250.
                        ignorierteKWs = Convert.ToDouble(Verteilung_ignorieredieerstenKWs) - differenz_startwoche;
                        skbingesamt = skgesamt / (wahreProjektdauer - ignorierteKWs);
                        ausgabewert = new KeyValuePair<double, Excel.XlRgbColor>(skbingesamt, Excel.XlRgbColor.rgbLightYellow);
                        break;
                    case "Linear;Fall IIb":
                        // The ramp is rebuilt over the remaining weeks only, so the full cost is
                        // still reached.
                        ignorierteKWs = Convert.ToDouble(Verteilung_ignorieredieerstenKWs) - differenz_startwoche;
                        skbingesamt = 2 * skgesamt / (wahreProjektdauer - ignorierteKWs) / (wahreProjektdauer - ignorierteKWs);
                        // The position is shifted back by the skipped weeks, so the first counted
                        // week is at 0.5 again: position 2.5 minus 2 gives 0.5.
                        stützpunkt = stützpunkt_standard - ignorierteKWs;
                        ausgabewert = new KeyValuePair<double, Excel.XlRgbColor>(FunktionswertlineareSteigung(stützpunkt, skbingesamt), Excel.XlRgbColor.rgbLightYellow);
                        break;

                    // Phase that starts and ends inside the skipped range: the cost is spread over
                    // the full duration as in case I.
                    case "Rechteck;Fall III":
                        skbingesamt = skgesamt / wahreProjektdauer;
                        ausgabewert = new KeyValuePair<double, Excel.XlRgbColor>(Math.Round(skbingesamt, 0), Excel.XlRgbColor.rgbLightYellow);
                        break;
                    case "Linear;Fall III":
                        skbingesamt = 2 * skgesamt / wahreProjektdauer / wahreProjektdauer;
                        ausgabewert = new KeyValuePair<double, Excel.XlRgbColor>(FunktionswertlineareSteigung(stützpunkt_standard, skbingesamt), Excel.XlRgbColor.rgbLightYellow);
                        break;
                    // Error classification gives 0 for the week.
                    case "Rechteck;Fehler":
                    case "Linear;Fehler":
                        ausgabewert = new KeyValuePair<double, Excel.XlRgbColor>(0, Excel.XlRgbColor.rgbLightYellow);
                        break;
                    default:
                        ausgabewert = new KeyValuePair<double, Excel.XlRgbColor>(0, Excel.XlRgbColor.rgbLightYellow);
                        break;

                }
                return ausgabewert;
            }

            //Methode zur Prüfung der Fälle bei einem Kalenderwochenanfang < Verteilung_ignorieredieerstenKWs
            public string Prüfe0Bereichsfälle(int differenz_startwoche, int differenz_endwoche, int KWZähler)
            {

                // Case I: the phase starts at or before the plan start, or at or after the end of
                // the skipped weeks. With 0 skipped weeks every phase is case I.
                if (differenz_startwoche <= 0 || differenz_startwoche >= this.Verteilung_ignorieredieerstenKWs)
                {
                    return "Fall I";
                }
                else
                {
                    // Phase starts inside the skipped range and ends at or after its end: weeks up
                    // to the skipped count are case IIa (zero), later weeks case IIb. With 4
                    // skipped weeks, start offset 2 and end offset 7, week columns 3 and 4 give
                    // IIa and 5 to 8 give IIb.
                    if (differenz_startwoche >= 0 && differenz_startwoche < this.Verteilung_ignorieredieerstenKWs && differenz_endwoche >= this.Verteilung_ignorieredieerstenKWs)
                    {
                        if (KWZähler <= this.Verteilung_ignorieredieerstenKWs)
                        {
                            return "Fall IIa";
                        }
                        else
                        {
                            return "Fall IIb";
                        }
                    }
                    else
                    {
                        // Phase starts and ends inside the skipped range, for a week column within
                        // that range: case III.
                        if (differenz_startwoche >= 0 && differenz_endwoche < this.Verteilung_ignorieredieerstenKWs && KWZähler <= this.Verteilung_ignorieredieerstenKWs)
                        {
                            return "Fall III";
                        }
                        else
                        {
                            // Any other combination returns "FEHLER".
                            return "FEHLER";
                        }
                    }
                }
            }

            //Methode zur Prüfung der Fälle der Bauvorhaben im Vergleich zum Plan bei der Zeichnung
            //5 mögliche Fälle der Zeichnung einer Bauverteilungskurve
            public string PrüfeLaufzeitFälle(SYVELIO.xlsZellnavi PlanStartZelle, SYVELIO.xlsZellnavi PlanEndZelle, SYVELIO.xlsZellnavi themenStartzelleALT, SYVELIO.xlsZellnavi themenEndzelleALT, out SYVELIO.xlsZellnavi themenStartzelleNEU, out SYVELIO.xlsZellnavi themenEndzelleNEU)
            {
                // The new cursors start as copies of the old ones, so the caller's objects are
                // replaced rather than changed.
                themenStartzelleNEU = new SYVELIO.xlsZellnavi(themenStartzelleALT.Zelle);
                themenEndzelleNEU = new SYVELIO.xlsZellnavi(themenEndzelleALT.Zelle);
                // Both ends before the plan start (neither lies behind it): the phase is not
                // drawn.
                if (!themenStartzelleALT.liegtsiehinterZelle(PlanStartZelle) && !themenEndzelleALT.liegtsiehinterZelle(PlanStartZelle))
                {
                    return "nicht zeichnen (Fall I: Anfang und Ende liegen VOR Plananfang)";
                }
                // Start before and end inside the plan: the start cursor is moved to the plan's
                // first column.
                if (!themenStartzelleALT.liegtsiehinterZelle(PlanStartZelle) && themenEndzelleALT.liegtsiehinterZelle(PlanStartZelle)
                    && !themenStartzelleALT.liegtsiehinterZelle(PlanEndZelle) && !themenEndzelleALT.liegtsiehinterZelle(PlanEndZelle))
                {
                    themenStartzelleNEU.geheZuSpaltex(PlanStartZelle.Spalte);
                    return "zeichnen (Fall II: Start auf Planstart verschoben)";
                }
                // Both ends inside the plan: cursors stay as they are.
                if (themenStartzelleALT.liegtsiehinterZelle(PlanStartZelle) && themenEndzelleALT.liegtsiehinterZelle(PlanStartZelle)
                    && !themenStartzelleALT.liegtsiehinterZelle(PlanEndZelle) && !themenEndzelleALT.liegtsiehinterZelle(PlanEndZelle))
                {
                    return "zeichnen (Fall III: unverändert)";
                }
                // Start inside and end after the plan end: the end cursor is moved to the plan's
                // last column.
                if (themenStartzelleALT.liegtsiehinterZelle(PlanStartZelle) && themenEndzelleALT.liegtsiehinterZelle(PlanStartZelle)
                    && !themenStartzelleALT.liegtsiehinterZelle(PlanEndZelle) && themenEndzelleALT.liegtsiehinterZelle(PlanEndZelle))
                {
                    themenEndzelleNEU.geheZuSpaltex(PlanEndZelle.Spalte);
                    return "zeichnen (Fall IV: Ende auf Planende vorgezogen)";
                }
                // Both ends after the plan end: not drawn.
                if (themenStartzelleALT.liegtsiehinterZelle(PlanEndZelle) && themenEndzelleALT.liegtsiehinterZelle(PlanEndZelle))
                {
                    return "nicht zeichnen (Fall V: Anfang und Ende liegen HINTER Planende)";
                }
                // This text does not contain "nicht zeichnen", so SchreibeEinzelkosten writes the
                // phase.
                return "Fehler! Keine Klassifizierung möglich!";
            }

            //Spaltenbreitenanpassung ganz zum Schluss
            internal void SpaltenbreitenAnpassen(int AnzahlKWs, string Startzelle)
            {
                // Resets the week sum end cell to the start cell plus AnzahlKWs columns and
                // auto-fits those columns; Xlws must be set.
                this._kwsummen_EndZelle = new SYVELIO.xlsZellnavi(this._kwsummen_StartZelle.Zelle);
                this._kwsummen_EndZelle.gehexSpaltenweiter(AnzahlKWs);
                Excel.Range WSZelle = (Excel.Range)this.Xlws.Range[this._kwsummen_StartZelle.Zelle, this._kwsummen_EndZelle.Zelle];
                // AutoFit works on entire columns, so all rows in these columns, including the
                // weekly costs above, decide the width.
                WSZelle.EntireColumn.AutoFit();


            }

            /// <summary>
            /// Formats one sum row: a grey bold label in the cell left of the first sum, then the
            /// row from column A to the last sum with number format "#,##0", size 11, grey fill and
            /// a top line. A theme containing "jahr" in any case picks the year sum row; any other
            /// theme picks the week sum row.
            /// </summary>
            internal void FormatiereSummenzeilen(string Summenthema, Excel.Worksheet xlws)
            {
                Excel.Range WSZelle;
                SYVELIO.xlsZellnavi rechtsOben;
                // "Summe Kalenderwoche" selects the week sum cells set by GanttDiagramm.
                if (!Summenthema.ToUpper().Contains("JAHR")) //Summe Kalenderwoche
                {
                    rechtsOben = new SYVELIO.xlsZellnavi(this._kwsummen_StartZelle.Zelle);
                    WSZelle = (Excel.Range)xlws.Range[rechtsOben.Zelle, this._kwsummen_EndZelle.Zelle];

                }// sonst Summe Geschäftsjahr
                else
                {
                    rechtsOben = new SYVELIO.xlsZellnavi(this._jahressummen_StartZelle.Zelle);
                    WSZelle = (Excel.Range)xlws.Range[rechtsOben.Zelle, this._jahressummen_EndZelle.Zelle];
                }


                WSZelle.Select();
                // The label goes one column left of the first sum cell; this also moves rechtsOben
                // there.
                WSZelle = (Excel.Range)xlws.Range[rechtsOben.gehexSpaltenweiter(-1), Type.Missing];
                WSZelle.FormulaR1C1 = Summenthema;
                WSZelle.HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
                WSZelle.Interior.Color = Word.WdColor.wdColorGray15;
                WSZelle.Font.Size = 11;
                WSZelle.Font.Bold = true;

                // From column A, so the label cell and the whole row up to the last sum get the
                // common formatting.
                rechtsOben.geheZuSpaltex("A");

                if (!Summenthema.ToUpper().Contains("JAHR"))
                {
                    WSZelle = (Excel.Range)xlws.Range[rechtsOben.Zelle, this._kwsummen_EndZelle.Zelle];
                }
                else
                {
                    WSZelle = (Excel.Range)xlws.Range[rechtsOben.Zelle, this._jahressummen_EndZelle.Zelle];
                }

                //Excel numberformat
                WSZelle.NumberFormat = "#,##0";
                // Same font size as the label, so the row reads as one block.
                WSZelle.Font.Size = 11;
                // Both sum rows get the same fill and top line.
                if (!Summenthema.ToUpper().Contains("JAHR"))
                {
                    WSZelle.Interior.Color = Word.WdColor.wdColorGray15;
                    WSZelle.Borders.get_Item(Excel.XlBordersIndex.xlEdgeTop).LineStyle = Excel.XlLineStyle.xlContinuous;
                }
                else
                {
                    WSZelle.Interior.Color = Word.WdColor.wdColorGray15;
                    WSZelle.Borders.get_Item(Excel.XlBordersIndex.xlEdgeTop).LineStyle = Excel.XlLineStyle.xlContinuous;
                }

            }
        }
    }
}
