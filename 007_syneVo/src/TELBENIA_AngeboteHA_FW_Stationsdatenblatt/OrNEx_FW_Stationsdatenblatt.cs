/*
 * Produces the district-heating station data sheet for one station id. It reads parameters and the
 * station SQL through the mdb object and runs the query on Oracle. It then fills a Station_FW with
 * the raw values, resolves the reference fields and calls the post-processing. A template copy is
 * written into the FW-Station and Einbauzählerschein sheets, a check box is ticked and a sketch
 * chosen by nominal diameter is inserted. The workbook is saved to the document folder and
 * registered in the document management. Every failure branch logs, shows the messages, closes the
 * Oracle connection and returns false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SYVELIO;
using static SYVELIO.Datenbankfunktionen;
using static SYVELIO.Protokollierung;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using Microsoft.VisualBasic;
using Ionic.Zip;
using MessageBox = System.Windows.Forms.MessageBox;
using Button = System.Windows.Forms.Button;






namespace TELBENIA_AngeboteHA_FW_Stationsdatenblatt
{
    public class OrNEx_FW_Stationsdatenblatt
    {
        /// <summary>
        /// angi serves twice: as the id in the SQL IN clause and, as a string, as the row key of
        /// the query result, so the station's ID column must print exactly as angi.ToString().
        /// </summary>
        public bool Exportiere(string oracle_Datenbank, int angi)
        {
            bool status = true;
            string mansel = "LORBEVEL";
            string FW_Station_udvId = "Angebote HA > Hausanschlüsse > Fernwärme > Objekte";

            Protokollierung ProtokollVorgang = new Protokollierung();
            // The log path depends on the current working directory, not on the program's
            // location.
            ProtokollVorgang.Protokolldatei = new FileInfo(Directory.GetCurrentDirectory() + @"\Protokolle\Protokoll_Stationsdatenblatt.txt");

            mdb Datenbank = new mdb(mansel);
            // The Oracle connection string is looked up through the mdb object under the passed
            // database name.
            Orcl BMSO = new Orcl(Datenbank.HoleVerbindungsstring(oracle_Datenbank));

            // Holen der Vorlagen-Angaben
            // ----------
            Datenbank.Abfrage("Vorlagen", "SELECT NAME, WERT FROM T_Allgemeine_Parameter WHERE NAME = 'ExcelExport_HA > Angebot > Vorlagenpfad'", "NAME");

            // Holen SQL-Skript für Adressen
            // ----------
            Datenbank.Abfrage("Script_fuer_Adressen", "SELECT NAME, WERT FROM T_Allgemeine_Parameter WHERE NAME LIKE 'ExcelExport_HA > Angebot >%' ", "NAME");

            // Holen der SQL-Skripte für Station FW in Tabelle T_Sachdaten_Tabellen
            Datenbank.Abfrage("Script_fuer_StationFW", "SELECT * FROM T_Sachdaten_Tabellen WHERE Id ='" + FW_Station_udvId + "'", "ID");

            // Instanziierung des Stationsobjekts "FW-Station"
            // ------------
            Station_FW _Station_FW = new Station_FW();

            // Belegung der Attribute
            // ------
            _Station_FW.Name = "FW-Station";
            _Station_FW.UDVTabellenId = FW_Station_udvId;
            // The SQL text comes from the T_Sachdaten_Tabellen row whose ID equals
            // FW_Station_udvId, column "SQL"; it is overwritten two lines down.
            _Station_FW.SQLbefehl = Datenbank.AbfragenDict["Script_fuer_StationFW"][FW_Station_udvId]["SQL"];

            // Suchausdruck (Anfang "AND...")
            string suchausdruck = "AND FWSTATION.ID IN (" + angi.ToString() + ")";

            // The placeholder is replaced by the filter, so angi 4711 gives "AND FWSTATION.ID IN
            // (4711)". A template without "^MutterIdKlausel" keeps its text unchanged and is not
            // filtered by this station.
            _Station_FW.SQLbefehl = Datenbank.AbfragenDict["Script_fuer_StationFW"][_Station_FW.UDVTabellenId.ToString()]["SQL"].Replace("^MutterIdKlausel", suchausdruck);

            // Results are stored under "FW-Station" and keyed by the ID column, which the loops
            // below index with angi.ToString().
            BMSO.Abfrage("FW-Station", _Station_FW.SQLbefehl, "ID");

            // Spaltennamen der Oracle-Abfrage in Objekt FW-Station - mit jeweiligem Excelpos.
            _Station_FW.StationsdatenFW.InstanziiereListe();

            // Belegen der Attribute mit Eigenschaften.
            foreach (Feld_FWStat oFW in _Station_FW.StationsdatenFW.Gewerksdatenliste.Values)
            {

                // falls das Feld auf Oracle definiert ist
                if (SYVELIO.Allgemein.NVL(oFW.OracleFeldname, "") != "")
                {
                    // The dictionary indexers throw if no row has this ID or the result lacks the
                    // column; nothing in this method catches that.
                    oFW.Wert_original = BMSO.AbfragenDict["FW-Station"][angi.ToString()][oFW.OracleFeldname];
                }

            }

            // Holen der Oracle-Referenzen für die Fernwärmestation-Unterobjekte
            Datenbank.UDVFeldAbfrage("Stationsfelder", " TabellenId = '" + FW_Station_udvId + "'");

            // Runs after the raw values are loaded, because each reference lookup receives the raw
            // Wert_original as its input.
            foreach (Feld_FWStat oFW in _Station_FW.StationsdatenFW.Gewerksdatenliste.Values)
            {

                if (oFW.ReferenzFeldJaNein)
                {
                    // The field metadata loaded as "Stationsfelder" supplies the reference SQL and
                    // the MutterIdKlausel per Oracle column. A reference field without metadata
                    // makes the indexer throw.
                    oFW.Wert_original = BMSO.dbLöseReferenzFeldAuf("Stationsfelder", Datenbank.FeldAbfragen["Stationsfelder"][oFW.OracleFeldname].Referenz.SQL, oFW.OracleFeldname, oFW.Wert_original, BMSO, Datenbank.FeldAbfragen["Stationsfelder"][oFW.OracleFeldname].MutterIdKlausel, angi.ToString());
                }

            }

            // Nachbearbeitung Fernwärmestationsdaten für Ausgabe neu belgeben
            _Station_FW.NachbearbeitungStationsdaten();

            // Messages of both connections are collected before any Excel work, so they appear in
            // the log on every later path.
            ProtokollVorgang.Meldungsliste.AddRange(Datenbank.Meldungsliste);
            ProtokollVorgang.Meldungsliste.AddRange(BMSO.Meldungsliste);

            // The folder value is concatenated directly with file names, so it must end with a
            // path separator.
            string dbpfadezielordner_Vorlage = Datenbank.AbfragenDict["Vorlagen"]["ExcelExport_HA > Angebot > Vorlagenpfad"]["WERT"];

            Vorlagenverwaltung vlageStationsdaten = new Vorlagenverwaltung();
            vlageStationsdaten.Datei = new FileInfo(dbpfadezielordner_Vorlage + @"Vorlage_Fernwaerme_Stationsdatenblatt.xlsx");
            // angi plus a fresh GUID keeps the name of the temporary copy distinct between
            // exports.
            ExcelDatei StationsdatenExcel =
                 vlageStationsdaten.datErstelleKopieInTempMitHochgezaehlterNummer("FWStationsblatt_" + angi.ToString() + "_" + Guid.NewGuid().ToString());


            // Meldung, Abschluss Vorlagendatei prüfen
            if (!(vlageStationsdaten.Status))
            {
                // The template check comes after the copy call, so a missing template is only
                // reported here.
                ProtokollVorgang.Meldungsliste.AddRange(vlageStationsdaten.Meldungsliste);
                ProtokollVorgang.Schreibe();
                MeldungsFenster.Zeigen(ProtokollVorgang.AbschlussmeldungenBeiAbbruch());
                BMSO.VerbSchliessen();

                return false;
            }

            // Excel-Datei Stationsdatenblatt öffnen
            if (!(StationsdatenExcel.OeffneXlDateiFormelnDeaktiviertKommaAlsDezimaltrennzeichen()))
            {
                ProtokollVorgang.Meldungsliste.AddRange(StationsdatenExcel.Meldungsliste);
                ProtokollVorgang.Schreibe();
                MeldungsFenster.Zeigen(ProtokollVorgang.AbschlussmeldungenBeiAbbruch());
                BMSO.VerbSchliessen();
                Datenbank.VerbSchliessen();

                // Prozess beenden
                return false;
            }

            // Eintragung der Daten in Excel-Datei
            //

            // 1.Arbeitsblatt "FW-Station"
            string FW_Tabelle_Name = "FW-Station";
            // Worksheets are looked up by name and must match the sheet names used in
            // InstanziiereListe.
            Worksheet oTabelle = StationsdatenExcel.Applikation.Worksheets[FW_Tabelle_Name];

            // Excel becomes visible before any cell is written, so the user watches the sheet
            // fill.
            StationsdatenExcel.Applikation.Visible = true;

            ProtokollVorgang.Meldungsliste.Add(new Ereignis(false, "Stationsdatenblatt: ", false, true, (int)Textebene.Ebene1));

            foreach (Feld_FWStat oFW in _Station_FW.StationsdatenFW.Gewerksdatenliste.Values)
            {

                // Every field is logged, including those on the other sheet or without a cell.
                ProtokollVorgang.Meldungsliste.Add(new Ereignis(false, "Schreibe " + oFW.OracleFeldname + "  in Zelle  " + oFW.ZellennameInExcel + ": " + oFW.Wert_original, false, true, (int)Textebene.Ebene2));

                // nur falls das Feld im angeforderten Arbeitsblatt liegt und ein Feld und ein Eintrag existiert
                if (oFW.ArbeitsblattnameInExcel == FW_Tabelle_Name && SYVELIO.Allgemein.NVL(oFW.ZellennameInExcel, "") != "" && SYVELIO.Allgemein.NVL(oFW.Wert_original, "") != "")
                {
                    // Only FW-Station fields with a cell and a non-empty value get here;
                    // FormulaR1C1 makes Excel read a leading "=" as a formula.
                    try
                    {
                        if (oFW.OracleFeldname == "HAUSANSCHLUSSPLANER")
                        {
                            // The greedy pattern keeps everything before the last comma: "A, B, C"
                            // becomes "A, B"; a value without a comma is written unchanged.
                            oTabelle.Range[oFW.ZellennameInExcel].FormulaR1C1 = System.Text.RegularExpressions.Regex.Replace(oFW.Wert_original, @"^(.+),.+", @"$1");
                        }
                        else
                        {
                            oTabelle.Range[oFW.ZellennameInExcel].FormulaR1C1 = SYVELIO.Allgemein.NVL(oFW.Wert_original, "");
                        }
                    }
                    catch (Exception e)
                    {
                        // The first cell that fails ends the whole export; values already written
                        // stay in the open workbook.
                        ProtokollVorgang.Meldungsliste.Add(new Ereignis(false, "Stationsdatenblatt: Attribut \n " + oFW.Wert_original + "\n konnte nicht in Zelle " + oFW.ZellennameInExcel + "\ngeschrieben werden", true, true, (int)Textebene.Ebene1));
                        ProtokollVorgang.Meldungsliste.Add(new Ereignis(false, e.Message, false, true, (int)Textebene.Ebene2));
                        ProtokollVorgang.Schreibe();
                        MeldungsFenster.Zeigen(ProtokollVorgang.AbschlussmeldungenBeiAbbruch());
                        BMSO.VerbSchliessen();
                        Datenbank.VerbSchliessen();

                        // Prozess beenden
                        return false;

                    }
                }
            } // foreach oFW in _Station_FW.StationsdatenFW.Gewerksdatenliste.Values

            // 2.Arbeitsblatt "Einbauzählerschein"
            string FW_Tabelle_Zaehlerschein_Name = "Einbauzählerschein";
            Worksheet _Sheet = StationsdatenExcel.Applikation.Worksheets[FW_Tabelle_Zaehlerschein_Name];

            StationsdatenExcel.Applikation.Visible = true;

            ProtokollVorgang.Meldungsliste.Add(new Ereignis(false, "Einbauzählerschein: ", false, true, (int)Textebene.Ebene1));

            foreach (Feld_FWStat oFW in _Station_FW.StationsdatenFW.Gewerksdatenliste.Values)
            {

                ProtokollVorgang.Meldungsliste.Add(new Ereignis(false, "Schreibe " + oFW.OracleFeldname + "  in Zelle  " + oFW.ZellennameInExcel + ": " + oFW.Wert_original, false, true, (int)Textebene.Ebene2));

                // nur falls das Feld im angeforderten Arbeitsblatt liegt und ein Feld existiert
                if (oFW.ArbeitsblattnameInExcel == FW_Tabelle_Zaehlerschein_Name && SYVELIO.Allgemein.NVL(oFW.ZellennameInExcel, "") != "" && SYVELIO.Allgemein.NVL(oFW.Wert_original, "") != null)
                {
                    // Same filter as the FW-Station loop but for Einbauzählerschein fields, which
                    // include the KT_Zeile rows from H14 down.
                    try
                    {
                        _Sheet.Range[oFW.ZellennameInExcel].FormulaR1C1 = SYVELIO.Allgemein.NVL(oFW.Wert_original, "");
                    }
                    catch (Exception e)
                    {
                        ProtokollVorgang.Meldungsliste.Add(new Ereignis(false, "Einbauzählerschein: Attribut \n " + oFW.Wert_original + "\n konnte nicht in Zelle " + oFW.ZellennameInExcel + "\ngeschrieben werden", true, true, (int)Textebene.Ebene1));
                        ProtokollVorgang.Meldungsliste.Add(new Ereignis(false, e.Message, false, true, (int)Textebene.Ebene2));
                        ProtokollVorgang.Schreibe();
                        MeldungsFenster.Zeigen(ProtokollVorgang.AbschlussmeldungenBeiAbbruch());
                        BMSO.VerbSchliessen();
                        Datenbank.VerbSchliessen();

                        // Prozess beenden
                        return false;

                    }
                }
            } // foreach oFW in _Station_FW.StationsdatenFW.Gewerksdatenliste.Values

            // Setzen der Kontrollbox im Einbauzählerschein
            Microsoft.Office.Interop.Excel.CheckBox oCheck2 = _Sheet.Shapes.Item("Check Box 1").OLEFormat.Object as Microsoft.Office.Interop.Excel.CheckBox;
            // The shape must be named "Check Box 1" and be a form check box; otherwise the "as"
            // cast yields null and this assignment throws.
            oCheck2.Value = "1";

            // Skizze FernwärmeHA im Arbeitsblatt "FW-Station"
            ProtokollVorgang.Meldungsliste.Add(new Ereignis(false, "**************\r\nSkizze\r\n*********", false, true, (int)Textebene.Ebene1));

            // Skizzen für Kompaktstation oder Übergabestation
            string skizze = @"FW_Hausanschlussdatenblaetter_Skizzen\FW_Skizze_Kompaktstation_DN_XXXX.jpg";

            // Auslesen der Nennweite
            string nennweite = System.Text.RegularExpressions.Regex.Replace(_Station_FW.StationsdatenFW.Gewerksdatenliste["DN_Übergabestation"].Wert_original,"DN ","");

            // Falls Skizze möglich anhand DN - 25, 32, 40, 50, 65
            if (nennweite == "25" || nennweite == "32" || nennweite =="40" || nennweite == "50" || nennweite == "65")
            {
                // ersetze XXXX durch aggeforderte Nennweite
                skizze = skizze.Replace("XXXX",nennweite);

                // Stripping "DN " turns "DN 40" into "40" and the path into
                // "...FW_Skizze_Kompaktstation_DN_40.jpg" under the template folder; whether the
                // file exists is not checked.
                FileInfo skizze_vorhanden = new FileInfo(dbpfadezielordner_Vorlage + skizze);
                
                // Skizze einfügen
                unchecked {

                    // The picture is linked and saved with the workbook, placed at left 1, top 150
                    // with size 670 by 320 points.
                    oTabelle.Shapes.AddPicture(skizze_vorhanden.FullName, Microsoft.Office.Core.MsoTriState.msoTrue, Microsoft.Office.Core.MsoTriState.msoTrue, 1, 150, 670, 320);
         
                }

            }
            else
            {
                // Diameters other than 25, 32, 40, 50 and 65 produce no sketch and no failure,
                // only this log entry.
                ProtokollVorgang.Meldungsliste.Add(new Ereignis(false, "Keine Skizze vorhanden für Nennweite " + nennweite, false, true, (int)Textebene.Ebene2));
            }

            // DokuVerwg supplies the target folder for SaveAs and moves the saved file into the
            // document management.
            DokuVerwg dokoVerwg = new DokuVerwg("LORBEVEL", "");

            string dokuOrdnerVerfuegbarkeitsblatt = dokoVerwg.Dokumentenordner;

            // sicherer Speicherort definieren, da das Dokument nach Export zukünftig im Hintergrund bearbeitet werden soll
            StationsdatenExcel.Arbeitsbuch.SaveAs(dokoVerwg.Dokumentenordner + StationsdatenExcel.DateiInfo.Name.ToString(), Type.Missing, "", "", false, false, XlSaveAsAccessMode.xlShared);

            // Parameter rund um das einzufügende Dokument in der UDV die Dokumentenverwaltung
            dokoVerwg.SetzeParameter(StationsdatenExcel.DateiInfo.Name.ToString(), "Stationsdatenblatt", _Station_FW.StationsdatenFW.Gewerksdatenliste["UDVBezeichnerpfad"].Wert_original, FW_Station_udvId, null, "", "ID", angi.ToString(), _Station_FW.StationsdatenFW.Gewerksdatenliste["Bezeichner"].Wert_original);
            // Uses the file name, the type "Stationsdatenblatt", the resolved UDVBezeichnerpfad
            // and Bezeichner, and the table id with ID column and angi as the link to the station.
            dokoVerwg.schiebeDokumentInDokumentenverwaltung();

            // Protokoll bei Problemen beim Einfügen in UDV-Dokumentenverwaltung
            if (!(dokoVerwg.Status))
            {
                // This branch logs its own message rather than the messages held in dokoVerwg.
                ProtokollVorgang.Meldungsliste.Add(new Ereignis(true, "Stationsdatenblatt konnte nicht in Dokumentenverwaltung eingefügt werden!", true, true, (int)Textebene.Ebene1));
                ProtokollVorgang.Schreibe();
                MeldungsFenster.Zeigen(ProtokollVorgang.AbschlussmeldungenBeiAbbruch());
                BMSO.VerbSchliessen();
                Datenbank.VerbSchliessen();
                return false;
            }

            // On success the document-management messages are added to the log only here.
            ProtokollVorgang.Meldungsliste.AddRange(dokoVerwg.Meldungsliste);

            ProtokollVorgang.Schreibe();
            // Deletes the file that DateiInfo points to after the log is written.
            StationsdatenExcel.DateiInfo.Delete();

            // status is never changed after its initialisation, so reaching this line returns
            // true.
            return status;
        }
    }
}
