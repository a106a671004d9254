/*
 * Builds an Excel project phase plan for house connection offers in one pass. It loads the civil
 * works and pipe/power company lists from Oracle into the filter dialog and checks each selection.
 * It then reads the project and trade data for the chosen year and narrows it with six filters in
 * turn. The filtered list, the column parameters from T_ANGEBOTE_HA_PARA_SPALTEN and one shared
 * Planzeichenparameter object feed three stages in fixed order: sheet setup, info area writing and
 * Gantt drawing. Every exit resets the mouse cursor, and once the Excel object exists, each
 * failure quits Excel before returning false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace TelbeNia
{
    public class Angebote_HA_Projektphasenplan
    {
        /// <summary>
        /// Returns true only when the workbook was built and shown. False covers a cancelled
        /// dialog, an empty selection, no matching projects, and any Excel or parameter error.
        /// </summary>
        public bool Projektphasenplan()
        {
            //Mauszeiger: warten
            Cursor.Current = Cursors.AppStarting;

            #region ____OBJEKTE FÜR DATENBANKZUGRIFFE UND PARAMETERIERUNGSABFRAGEN____
            //Verbindung zur Datenbank der Anwendung 'cvUDV' herstellen; Anbindungsdateiname entspricht dem aktuellen Schnittstellentyp ('LORBEVEL')
            var mdb = new SYVELIO.Datenbankfunktionen.mdb("LORBEVEL");

            //Treiber für Verbindung zur Oracle-Datenbank der aktuellen Schnittstelle erstellen
            var orcl = new SYVELIO.Datenbankfunktionen.Orcl(mdb.HoleVerbindungsstring("LORBEVEL_SACHINFO"));

            //Tabellenklassen instanziieren
            var tbFirmenUVR = new SYVELIO.Datenbankfunktionen.Tabellenklasse("T_ANGEBOTE_HA_ADRESSEN");
            // Both wrappers name the same address table and differ only in the query result
            // assigned to them below.
            var tbFirmenVRBereich = new SYVELIO.Datenbankfunktionen.Tabellenklasse("T_ANGEBOTE_HA_ADRESSEN");
            #endregion

            #region Filter: Firmen, BBs
            //Tiefbau-Firmenliste aus der Datenbank holen
            orcl.Abfrage("TBFirmen", "SELECT DISTINCT FIRMA1 AS FIRMA, KURZZEICHEN AS FIRMA_KURZZEICHEN FROM T_ANGEBOTE_HA_ADRESSEN WHERE ANGEB_FIRMA_TIEFBAU = 1 AND ID <> 18 ORDER BY 1", "FIRMA");
            //Rohrbau-/Strom-Firmenliste aus der Datenbank holen
            orcl.Abfrage("RBKBFirmen", "SELECT DISTINCT FIRMA1 AS FIRMA, KURZZEICHEN AS FIRMA_KURZZEICHEN FROM T_ANGEBOTE_HA_ADRESSEN WHERE (ANGEB_FIRMA_ROHRBAU = 1 OR ANGEB_FIRMA_STROM = 1) AND ID <> 18 ORDER BY 1", "FIRMA");

            // Abfrage stores each result under the name it was given, so these lookups must use
            // the same keys as the two calls above.
            tbFirmenUVR.Tabelle = orcl.Abfragen["TBFirmen"];
            tbFirmenVRBereich.Tabelle = orcl.Abfragen["RBKBFirmen"];
            #endregion

            #region DIALOG FÜR FILTERERWAHL AUFRUFEN
            //Dialog für Filtererwahl aufrufen
            var dlgFlt = new TelbeNiaAngebPPPlan();
            // The two fixed entries are added first, so they head the dialog's list ahead of the
            // company names, which the query returns ordered by name.
            dlgFlt.tbfirmen.Add("Alle");
            dlgFlt.tbfirmen.Add("unbekannt");

            //Umwandlung der Datentabelle in einen String-Array
            foreach (System.Data.DataRow dr in tbFirmenUVR.Tabelle.Rows)
            {
                dlgFlt.tbfirmen.Add(dr["FIRMA"].ToString());
            }
            dlgFlt.rbkbfirmen = new List<string> { "Alle", "unbekannt" };
            foreach (System.Data.DataRow dr in tbFirmenVRBereich.Tabelle.Rows)
            {
                dlgFlt.rbkbfirmen.Add(dr["FIRMA"].ToString());
            }
            // ShowDialog blocks until the user closes the dialog, and the selections are then read
            // from its fields below.
            dlgFlt.ShowDialog();
            dlgFlt.Dispose();

            //Mauszeiger zurück auf 'busy'
            Cursor.Current = Cursors.WaitCursor;
            #endregion

            #region VERARBEITUNG DER ERGEBNISSE AUS DEM FILTERDIALOG
            // Cancel ends quietly with no message, while each check after it shows a message; all
            // of them return false, so the caller cannot tell these cases apart by the return
            // value.
            if (dlgFlt.Abbruch == true)
            {
                Cursor.Current = Cursors.Default;
                return false;
            }

            //Jahr 0 abgefragt?
            if (dlgFlt.ausgewaehltes_jahr == 0)
            {
                // A year of 0 means none was picked. The plan is laid out for exactly one year,
                // which is passed to data reading, sheet setup and Gantt drawing.
                SYVELIO.MeldungsFenster.Zeigen("Sie haben kein Jahr ausgewählt\r\nDie Erstellung des Projektphasenplans wird abgebrochen.");
                Cursor.Current = Cursors.Default;
                return false;
            }
            //Gewerke abgefragt?
            if (dlgFlt.ausgewaehlte_gewerke.Count() == 0)
            {
                SYVELIO.MeldungsFenster.Zeigen("Sie haben kein Gewerk ausgewählt\r\nDie Erstellung des Projektphasenplans wird abgebrochen.");
                Cursor.Current = Cursors.Default;
                return false;
            }
            //Gebiete abgefragt?
            if (dlgFlt.ausgewaehlte_gebiete.Count() == 0)
            {
                SYVELIO.MeldungsFenster.Zeigen("Sie haben keine Gemarkung ausgewählt\r\nDie Erstellung des Projektphasenplans wird abgebrochen.");
                Cursor.Current = Cursors.Default;
                return false;
            }
            //Statüsse abgefragt?
            if (dlgFlt.ausgewaehlte_statüsse.Count() == 0)
            {
                SYVELIO.MeldungsFenster.Zeigen("Sie haben keinen Projektstatus ausgewählt\r\nDie Erstellung des Projektphasenplans wird abgebrochen.");
                Cursor.Current = Cursors.Default;
                return false;
            }
            //TBFirmen abgefragt?
            if (dlgFlt.ausgewaehlte_tbfirmen.Count() == 0)
            {
                SYVELIO.MeldungsFenster.Zeigen("Sie haben keinen Tiefbaufirma ausgewählt\r\nDie Erstellung des Projektphasenplans wird abgebrochen.");
                Cursor.Current = Cursors.Default;
                return false;
            }
            //RBFirmen abgefragt?
            if (dlgFlt.ausgewaehlte_rbfirmen.Count() == 0)
            {
                SYVELIO.MeldungsFenster.Zeigen("Sie haben keinen Tiefbaufirma ausgewählt\r\nDie Erstellung des Projektphasenplans wird abgebrochen.");
                Cursor.Current = Cursors.Default;
                return false;
            }
            //BBs abgefragt?
            if (dlgFlt.ausgewaehlte_bbs.Count() == 0)
            {
                // As with each check above, a message is shown, the cursor is reset and false is
                // returned before any data is read or a progress window exists.
                SYVELIO.MeldungsFenster.Zeigen("Sie haben keinen Tiefbaufirma ausgewählt\r\nDie Erstellung des Projektphasenplans wird abgebrochen.");
                Cursor.Current = Cursors.Default;
                return false;
            }
            #endregion

            #region PROGRESSBAR ERZEUGEN
            //Unbestimmtes Progressbar erzeugen und starten
            var progress = new Progressbar_PPhPlan();

            progress.UseWaitCursor = true;
            // ProgressBar_naechsterSchritt takes event-handler style arguments, so placeholder
            // sender and EventArgs objects are made once and reused for all four progress steps.
            object sender = new object();
            EventArgs e = new EventArgs();
            progress.Visible = true;

            // Each stage first stores its text in fortschritts_info and then passes the same text
            // on when advancing the bar.
            progress.fortschritts_info = "Daten werden eingelesen ...";
            progress.ProgressBar_naechsterSchritt(sender, e, 1, progress.fortschritts_info);


            #endregion

            #region __EINLESEN DER GEWERKSDATEN UND FILTERUNG; DANACH GIBT ES DIE GEWERKSLISTE__
            //Datenklasse ProjekteUndGewerke instanzieren für "Projektphasenplan"
            var prjundgwrk = new Koordinierung_Projektphasenplan.EinDaten.ProjekteUndGewerke("Projektphasenplan");

            //Datenabfrage zur Füllung der Datenklasse 'ProjekteUndGewerke'
            var erg = prjundgwrk.dbLeseGewerksdaten(dlgFlt.ausgewaehltes_jahr, "", "", "LetztesBlatt", mdb, orcl, "ExcelExport_HA > Angebot > Projektphasenplan");

            //Gewerksdaten filtern nach Disziplinen
            erg = prjundgwrk.FiltereGewerksliste_nach_Gewerk(dlgFlt.ausgewaehlte_gewerke, "Projektphasenplan");

            //Gewerksdaten filtern nach Gebieten
            erg = prjundgwrk.FiltereGewerksliste_nach_Gebiet(dlgFlt.ausgewaehlte_gebiete);

            //Gewerksdaten filtern nach Status
            erg = prjundgwrk.FiltereGewerksliste_nach_Status(dlgFlt.ausgewaehlte_statüsse, "Projektphasenplan");

            //Gewerksdaten filtern nach Tiefbaufirmen
            erg = prjundgwrk.FiltereGewerksliste_nach_TBFirma(dlgFlt.ausgewaehlte_tbfirmen);

            //Gewerksdaten filtern nach Rohrbau-/Strom-Firmen
            erg = prjundgwrk.FiltereGewerksliste_nach_RBFirma(dlgFlt.ausgewaehlte_rbfirmen);

            //Gewerksdaten filtern nach BBs
            erg = prjundgwrk.FiltereGewerksliste_nach_BB(dlgFlt.ausgewaehlte_bbs);
            #endregion
            //PRÜFEN, OB LISTE LEER IST
            if (prjundgwrk.Gewerksliste.Count() == 0)
            {
                // This check follows all six filters, so no data for the year, or an empty result
                // from any one filter, ends the run here. The progress window is closed because it
                // was opened before reading.
                SYVELIO.MeldungsFenster.Zeigen("Es gibt keine Projekte, die den gewählten Filterkriterien entsprechen.\r\nDie Erstellung des Projektphasenplans wird abgebrochen.");
                Cursor.Current = Cursors.Default;
                progress.Close();
                return false;
            }
            #region EXCEL-DATEI-OBJEKT ANLEGEN UND BESCHREIBEN
            //EXCEL-Datei erstellen unter dem Namen der aufgerufenden Routine
            var xAppPPP = new SYVELIO.ExcelDatei(new System.IO.FileInfo(System.IO.Path.GetTempPath().ToString() + "Hausanschlussprojekte_Bauzeitenplan.xlsx"));
            // The workbook path is fixed in the user's temp folder, so every run targets the same
            // file name. Status is read right after to learn whether the call succeeded.
            xAppPPP.xlsNeueExcelDateiAnlegenAlteLoeschen();
            //konnte die Datei angelegt werden?
            if (!xAppPPP.Status) { xAppPPP.Applikation.Quit();  Cursor.Current = Cursors.Default; progress.Close(); return false; }

            //INFOSPALTEN LESEN UND PRÜFEN
            List<Koordinierung_Projektphasenplan.AusDatenExcel.ArbeitsblattVorbereiten.Infobereichsspalte> infospalten;
            // Reads one Infobereichsspalte per configured info column; erg is tested together with
            // the column count just below.
            erg = prjundgwrk.dbLeseInfospaltenparametrierung(orcl, "T_ANGEBOTE_HA_PARA_SPALTEN", out infospalten);

            //Anzahl der Gewerkedatenfelder mit der Anzahl der Parametrierungsspalten vergleichen; sind sie ungleich, Abbruch
            if (prjundgwrk.Gewerksliste.First().Felder.Count() != infospalten.Count() || !erg)
            {
                // First() cannot fail here, because an empty list has already returned above. Each
                // project carries one field per info column, so the counts must match: with 14
                // fields and 13 parameter rows, the message lists both numbers and the run stops.
                SYVELIO.MeldungsFenster.Zeigen
                    (
                    "Fehler! Die Parametrierung der Spalten für den Projektphasenplan (Hausanschlüsse) ist nicht korrekt!" +
                    "\r\nAnzahl Spalten Gewerksdaten: " + prjundgwrk.Gewerksliste.First().Felder.Count().ToString() +
                    "\r\nAnzahl Spalten Parametrierung: " + infospalten.Count().ToString()
                    );
                Cursor.Current = Cursors.Default;
                xAppPPP.Applikation.Quit();
                progress.Close();
                return false;
            }
            #endregion

            #region AUSGABEBEREICH ERSTELLEN
            progress.fortschritts_info = "... Excel-Vorlage wird eingerichtet ...";
            progress.ProgressBar_naechsterSchritt(sender, e, 1, progress.fortschritts_info);
            var erzeugungsAA = new Koordinierung_Projektphasenplan.AusDatenExcel.ArbeitsblattVorbereiten.ExcelEinrichten(prjundgwrk.Plantyp);
            // The info columns are set before sheet setup, so setup, the info area writer and the
            // Gantt drawing all see the same Planzeichenparameter object.
            erzeugungsAA.Planzeichenparameter.Infobereichsspalten = infospalten;
            // The sheet name Tabelle1 has to match the one the info area writer uses below.
            if (!erzeugungsAA.Richte_ExcelSheetProjektphasenplanEin(dlgFlt.ausgewaehltes_jahr, "Tabelle1", prjundgwrk.Gewerksliste, xAppPPP, false))
            {
                xAppPPP.Applikation.Quit();
                Cursor.Current = Cursors.Default;
                progress.Close();
                return false;
            }
            #endregion
            #region AUSGABEBEREICH BESCHREIBEN
            //Daten schreiben
            progress.fortschritts_info = "... Projektdaten werden geschrieben ...";
            progress.ProgressBar_naechsterSchritt(sender, e, 1, progress.fortschritts_info);
            var infobereich_schreiben = new Koordinierung_Projektphasenplan.AusDatenExcel.InfoBereichSchreiben();
            // Writes the project data into the same sheet, using the full project object and the
            // parameters that came out of setup.
            if (!infobereich_schreiben.Schreibe_ExcelSheetInfobereich("Tabelle1", prjundgwrk, erzeugungsAA.Planzeichenparameter, xAppPPP))
            {
                xAppPPP.Applikation.Quit();
                Cursor.Current = Cursors.Default;
                progress.Close();
                return false;
            }
            #endregion
            #region PROJEKTPHASEN EINTRAGEN
            //Projektphasen eintragen
            progress.fortschritts_info = "... Projektphasen werden eingetragen ...";
            progress.ProgressBar_naechsterSchritt(sender, e, 1, progress.fortschritts_info);


            var gantt = new Koordinierung_Projektphasenplan.AusDatenExcel.GanttDiagramm();
            // Draws the phases for the selected year from the same filtered list and
            // Planzeichenparameter that the two stages above used.
            gantt.Zeichne_ExcelSheetProjektphasenplan("Hausanschlussprojekte", dlgFlt.ausgewaehltes_jahr, null, null, prjundgwrk.Gewerksliste, erzeugungsAA.Planzeichenparameter, xAppPPP, null);

            //EXCEL-DATEI ÖFFNEN
            xAppPPP.Applikation.Visible = true;
            #endregion

            // On success, Excel is left running and visible with the new workbook for the user;
            // only the cursor and the progress window are reset.
            Cursor.Current = Cursors.Default;
            progress.Close();
            return true;
        }
    }
}
