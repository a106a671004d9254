/*
 * Builds an offer workbook in Excel from database data, saves it as a shared workbook and as a
 * PDF, and files both into document management. Exportiere runs the whole chain in a fixed order:
 * it connects to the Access project database and to Oracle, and reads the offer data into a Daten
 * object. It then copies the Excel template, writes the title page, cost details and remarks, and
 * shifts the registered row blocks so that none runs over a page end. After that it sets headers,
 * page counts and placeholders, fills or deletes each trade's order sheet, and removes sheets that
 * are only needed while building. Every step adds events to one Protokollierung log, which is
 * written to a file on each exit. The workbook lives in _xlsAngebot, which the ExcelAngebot
 * property exposes, and Ersetzeplatzhalter swaps ^-prefixed keys in a sheet for values from the
 * placeholder dictionary.
 */
using System;
using System.IO;
using System.Collections.Generic;
using SYVELIO;
using Seiten;
using Hausanschlussangebote;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xcl = Microsoft.Office.Interop.Excel;
using DevExpress.XtraEditors;
using PRJ_MoRE_Vorverarbeitung;
using System.Diagnostics;
using System.Data;
using DevExpress.Utils;
using MathNet.Numerics;
using Ereignis = SYVELIO.Protokollierung.Ereignis;


namespace Hausanschlussangebote
{
    public partial class OrNEx_AngeboteHA
    {
        /// <summary>
        /// Working copy of the offer workbook, assigned once in Exportiere from the template copy.
        /// ExcelAngebot reads and writes this same field, so both names refer to the same object
        /// throughout the method.
        /// </summary>
        private ExcelDatei _xlsAngebot;

        #region Properties
        /// <summary>
        /// Excelangebot
        /// </summary>
        public ExcelDatei ExcelAngebot
        {
            set { _xlsAngebot = value; }
            get { return _xlsAngebot; }
        }
        #endregion
        #region Methoden

        #region Öffentliche Methoden

        /// <summary>
        /// Standardaufruf für die Anbserstellung
        /// </summary>
        /// <param name="angi">Angebotsnummer</param>
        /// <param name="omTB">"0:Angebot ohne Tiefbau;1:Angebot für ManTB;2:Angebot für AutoTB" = omTB</param>
        /// <returns>true=Angebotserstellung erfolgreich</returns>
        public bool Exportiere(string oracle_Datenbank, int angi, int omTB)
        {
            // Holds the message logged when deleting one leftover file fails. It is set before
            // each delete attempt and emptied afterwards, so it is only non-empty while a delete
            // is in progress.
            string internerFehlermeldungstext = "";

            // The wait cursor stays on until an exit path sets Cursors.Default again. The finally
            // block at the end restores it for every exit from the last try block.
            Cursor.Current = Cursors.WaitCursor;
            Console.WriteLine("\n------------\n01-Daten einlesen");

            // This name of the Access project database is used for the connection-string lookup,
            // for the document-management info and for the later move of the files into document
            // management.
            string access_Datenbank = "LORBEVEL";


            SYVELIO.Protokollierung protokoll = new Protokollierung();
            // One log file per offer number under the working directory. For example, angi 4711
            // gives "<cwd>\Protokolle\LORBEVEL_Angebote\Protokoll_Angebot_4711.txt", so a rerun
            // for the same offer targets the same file.
            string protFile = Directory.GetCurrentDirectory() + "\\Protokolle\\LORBEVEL_Angebote\\Protokoll_Angebot_" + angi.ToString() + ".txt";

            protokoll.Protokolldatei = new FileInfo(protFile);


            // Collects named row ranges of the main sheet. The title page, the cost details and
            // the remarks or district-heating notes add to it; later it is shifted for page breaks
            // and searched for the end row of the total costs.
            List<Umbruchblock> umbruchbloecke = new List<Umbruchblock>();
            // Moves the finished PDF and Excel file into document management near the end; its
            // Status and Meldungsliste are checked after each move.
            VerwalteDokumente dv = new VerwalteDokumente();

            // Objekt, das die aktuelle Zeile, Spalte, Seite, Zelle übergeben soll und alle zugehörigen 
            // Navigationsmethoden (Spalte weiter, Seite weiter, ...) enthält....
            xlsNavi xlsnav = new xlsNavi("B32");

            long memoryweg = GC.GetTotalMemory(true);

            AllgMethoden am = new AllgMethoden();

            Zusatzvereinbarung zusatzvereinbarungFernwärme = new Zusatzvereinbarung();
            Zusatzvereinbarung zusatzvereinbarung = new Zusatzvereinbarung();


            // Verbindungstring zur Projektdatenbank holen
            Datenbankfunktionen.mdb mdb = new Datenbankfunktionen.mdb(access_Datenbank);
            // Each helper (mdb, orcl, dv_info) follows the same pattern. On a false Status its
            // messages go into the log, the log is written, a summary window is shown and the
            // method returns false. On success its messages are copied and its own list is
            // cleared, so they are not copied twice.
            if (!mdb.Status)
            {
                protokoll.Meldungsliste.AddRange(mdb.Meldungsliste);
                protokoll.Schreibe();

                MeldungsFenster.Zeigen(protokoll.AbschlussmeldungenBeiAbbruch());
                return false;
            } // gescheitert
            // An empty string means no connection string was found for the given Oracle database
            // name, which is handled like a failed connection.
            string oraConString = mdb.HoleVerbindungsstring(oracle_Datenbank);
            if (oraConString == "")
            {
                protokoll.Meldungsliste.AddRange(mdb.Meldungsliste);
                protokoll.Schreibe();

                MeldungsFenster.Zeigen(protokoll.AbschlussmeldungenBeiAbbruch());
                return false;
            } // gescheitert
            // Copied only after both mdb checks have passed, so these messages are not added twice
            // on a failure path.
            protokoll.Meldungsliste.AddRange(mdb.Meldungsliste);
            mdb.Meldungsliste.Clear();



            // Verbindung zu Oracle herstellen
            Datenbankfunktionen.Orcl orcl = new Datenbankfunktionen.Orcl(oraConString);
            if (!orcl.Status)
            {
                protokoll.Meldungsliste.AddRange(orcl.Meldungsliste);
                protokoll.Schreibe();

                MeldungsFenster.Zeigen(protokoll.AbschlussmeldungenBeiAbbruch());
                return false;
            } // gescheitert

            protokoll.Meldungsliste.AddRange(orcl.Meldungsliste);
            orcl.Meldungsliste.Clear();


            // Supplies Dokumentenordner, the folder into which the saved workbook and the PDF are
            // later written before they are moved.
            Datenbankfunktionen.DokuVerwg dv_info = new Datenbankfunktionen.DokuVerwg(access_Datenbank, "");
            if (!dv_info.Status)
            {
                protokoll.Meldungsliste.AddRange(dv_info.Meldungsliste);
                protokoll.Schreibe();

                MeldungsFenster.Zeigen(protokoll.AbschlussmeldungenBeiAbbruch());
                return false;
            } // gescheitert
            protokoll.Meldungsliste.AddRange(dv_info.Meldungsliste);
            dv_info.Meldungsliste.Clear();


            // Daten einlesen
            Daten d = new Daten(orcl, mdb);
            // Reads all parameters and data for offer angi and for the chosen civil-works mode
            // into d.Gelesen. Its messages are logged before Status is tested, so they appear in
            // the log even on failure.
            d.LeseParasUndDaten(angi, omTB, "Angebotserstellung");
            protokoll.Meldungsliste.AddRange(d.Meldungsliste);
            // The mode is stored as text: "0" means without civil works, "1" manual and "2"
            // automatic, matching the omTB parameter.
            d.Gelesen.projekt.TiefbauAuftrag = omTB.ToString();
            if (!d.Status)
            {
                protokoll.Meldungsliste.Add(new Ereignis(false, "\r\nFehler bei LeseParasUndDaten!\r\n", false, true, 1));
                protokoll.Schreibe();

                MeldungsFenster.Zeigen(protokoll.AbschlussmeldungenBeiAbbruch());
                orcl.VerbSchliessen();
                return false;
            } // gescheitert
            protokoll.Meldungsliste.Add(new Ereignis(false, "\r\nLeseParasUndDaten erfolgreich beendet\r\n", false, true, 1));

            // All Oracle reads are done at this point, so the connection is closed before the long
            // Excel work begins.
            orcl.VerbSchliessen();

            bool gstzus = false;
            bool strstzus = false;
            // A length value above 15 turns on the additional agreement for water; 16 sets the
            // flag and 15 leaves it false. Both flags add the "Zusatzvereinbarung" attachment line
            // and are passed to ErstelleZusatzvereinbarungen.
            if (Convert.ToDouble(d.Gelesen.wasser.ll_gs) > 15)
            {
                gstzus = true;
            }
            if (Convert.ToDouble(d.Gelesen.strom.ll_gs) > 15)
            {
                strstzus = true;
            }

            // Declared outside the try block because the sheet and the application are used by all
            // the later steps and exit paths.
            Xcl.Worksheet xlws = null;
            Xcl.Application xcl_application;

            try
            {
                // zielpfad und Zieldateinamen holen...
                string heute = Datumsfunktionen.HoleHeutigesDatum2stellig();

                // The folder for leftover offer files is the "cvUDV" subfolder of the user's temp
                // path.
                string pfadAllgemeinerTeil = System.IO.Path.GetTempPath().ToString() + "cvUDV\\";


                // Cleanup of earlier runs: a file matching Angebot*.xlsx is deleted only if its
                // full path contains "Temp", and that match is case-sensitive. Matches for
                // "Dokumentenverwaltung" or "Vorlagen" are only logged and do not stop the delete
                // when the path also contains "Temp".
                List<FileInfo> fileList = new List<FileInfo>();
                //das Temp-Verzeichnis leeren...
                if (!System.IO.Directory.Exists(pfadAllgemeinerTeil))
                {
                    protokoll.Meldungsliste.Add(new Ereignis("Der Ordner " + pfadAllgemeinerTeil + " existiert nicht"));
                }
                else
                {
                    foreach (var item in System.IO.Directory.GetFiles(pfadAllgemeinerTeil, "Angebot*.xlsx"))
                    {
                        Console.WriteLine(item.ToString());
                        fileList.Add(new FileInfo(item.ToString()));
                    };

                    foreach (var item in fileList)
                    {
                        if (item.FullName.Contains("Dokumentenverwaltung"))
                        {
                            Console.WriteLine("NICHT GELÖSCHT wird: " + item);
                            protokoll.Meldungsliste.Add(new Ereignis("NICHT GELÖSCHT wird: " + item));
                        }
                        if (item.FullName.Contains("Vorlagen"))
                        {
                            Console.WriteLine("NICHT GELÖSCHT wird: " + item);
                        }
                        if (item.FullName.Contains("Temp"))
                        {
                            Console.WriteLine("gelöscht wird: " + item);
                            protokoll.Meldungsliste.Add(new Ereignis(false, "Es wird versucht, den Temp-Ordner zu leeren (löschen von " + item.FullName + ") ...", false, true, 1));
                            internerFehlermeldungstext = "Es wurde versucht, den Temp-Ordner zu leeren (löschen von " + item.FullName + "); die Datei ist aber noch geöffnet!\r\nDatei bitte schliessen und Angebotserstellung neu starten.";
                            // A delete fails, for example, when the file is still open in Excel.
                            // The failure is logged and the log is written, but the run goes on.
                            try
                            {
                                item.Delete();
                                protokoll.Meldungsliste.Add(new Ereignis(false, "    " + item.FullName + " erfolgreich gelöscht!", false, true, 1));
                            }
                            catch (Exception)
                            {
                                protokoll.Meldungsliste.Add(new Ereignis(true, internerFehlermeldungstext));
                                protokoll.Schreibe();
                            }
                            internerFehlermeldungstext = "";
                        }
                    }
                }

                protokoll.Meldungsliste.Add(new Ereignis("3a - I Erstelle Kopie des Excel-Dokuments, Öffne Kopie, nehme Einstellungen vor"));


                Vorlagenverwaltung vl = new Vorlagenverwaltung();

                // A pure district-heating offer uses its own template name; all other offers use
                // xlsName. Both templates live in xlsPfad_ziel.
                if (d.reines_fw_angebot)
                {
                    vl.Datei = new FileInfo(d.Gelesen.xlsPfad_ziel + d.Gelesen.xlsName_fw);
                }
                else
                {
                    vl.Datei = new FileInfo(d.Gelesen.xlsPfad_ziel + d.Gelesen.xlsName);
                }
                protokoll.Meldungsliste.Add(new Ereignis(false, "Vorlage: " + vl.Datei?.ToString()));

                // Slashes in the offer number would act as path separators, so they become
                // hyphens. For example, "123/45" gives "Angebot_123-45_vom_<today>". An older copy
                // with the same name is overwritten.
                _xlsAngebot = vl.datErstelleKopieUeberschreibeAlteDatei("Angebot_" + Regex.Replace(d.Gelesen.projekt.Angebotsnummer, "/", "-") + "_vom_" + heute);

                protokoll.Meldungsliste.AddRange(vl.Meldungsliste);

                if (!vl.Status)
                {
                    protokoll.Schreibe();

                    MeldungsFenster.Zeigen(protokoll.AbschlussmeldungenBeiAbbruch());
                    orcl.VerbSchliessen();
                    return false;
                } // gescheitert
                // Calls ExcelDatei's own opening method on the copy. Its result decides whether
                // the run continues, and its messages are logged either way.
                bool test_dat = _xlsAngebot.OeffneXlDateiFormelnDeaktiviertKommaAlsDezimaltrennzeichen();
                xcl_application = _xlsAngebot.Applikation;
                try
                {
                    protokoll.Meldungsliste.AddRange(_xlsAngebot.Meldungsliste);
                }
                catch (Exception)
                {
                    protokoll.Meldungsliste.Add(new Ereignis(true, "Fehlermeldungen aus OeffneXlDateiFormelnDeaktiviertKommaAlsDezimaltrennzeichen() konnten nicht abgefragt werden!", true, true, 1));
                }
                // A failed open ends the run here. Only the log is written; Quit is not called on
                // this path.
                if (!test_dat)
                {
                    protokoll.Meldungsliste.Add(new Ereignis(true, "Exceldatei konnte nicht geöffnet werden!", true, true, 1));
                    Cursor.Current = Cursors.Default;
                    protokoll.Schreibe();
                    return false;
                }
                else
                {
                    protokoll.Meldungsliste.Add(new Ereignis(false, "Xlsx-Datei wurde geöffnet mit OeffneXlDateiFormelnDeaktiviertKommaAlsDezimaltrennzeichen()", false, true, 1));
                }
            }
            catch (Exception ex)
            {
                // Any exception while copying or opening the template lands here. Excel is asked
                // to quit, and the method returns false whether or not Quit succeeds.
                protokoll.Meldungsliste.Add(new Ereignis(true, "Kopieren der Excel-Vorlage " + d.Gelesen.xlsPfad_ziel + d.Gelesen.xlsName +
                                                               " fehlgeschlagen\r\n" + ex, true, true, 1));
                try
                {
                    protokoll.Meldungsliste.Add(new Ereignis(false, "versuche die Applikation zu verlassen...", false, true, 1));
                    this.ExcelAngebot.Applikation.Quit();
                }
                catch (Exception exx)
                {
                    protokoll.Meldungsliste.Add(new Ereignis(true, "Excel-Applikation kann nicht beendet werden mit Quit()\r\n" + exx, true, true, 1));
                    Cursor.Current = Cursors.Default;
                    protokoll.Schreibe();
                    return false;
                }
                Cursor.Current = Cursors.Default;
                protokoll.Schreibe();
                return false;
            }


            // das Arbeitsblatt...
            xlws = null;
            try
            {
                protokoll.Meldungsliste.Add(new Ereignis(false, "Arbeitsblätter:"));
                // Lists all sheet names in the log before the lookup, so the log shows which
                // sheets exist when "Angebot" is missing. The indexer throws in that case, and the
                // catch below handles it.
                foreach (Xcl.Worksheet item in this.ExcelAngebot.Applikation.Worksheets)
                {
                    protokoll.Meldungsliste.Add(new Ereignis(false, item.Name));
                }
                xlws = (Xcl.Worksheet)this.ExcelAngebot.Applikation.Worksheets["Angebot"];
                protokoll.Meldungsliste.Add(new Ereignis(false, "Befehl xlws = (Xcl.Worksheet)_xlsAngebot.Applikation.Worksheets[\"Angebot\"] erfolgreich ausgeführt", false, true, 1));
            }
            catch (Exception ex)
            {
                protokoll.Meldungsliste.Add(new Ereignis(true, "Befehl xlws = (Xcl.Worksheet)_xlsAngebot.Applikation.Worksheets[\"Angebot\"] kann nicht ausgeführt werden\r\n" + ex, true, true, 1));
                Cursor.Current = Cursors.Default;
                protokoll.Schreibe();
                return false;
            }
            try
            {
                // The user name is logged because the visibility decision below depends on it; in
                // every other case Excel stays hidden.
                protokoll.Meldungsliste.Add(new Ereignis(false, "Angemeldeter User: " + Environment.UserName, false, true, 1));
                // && binds tighter than ||, so an admin account is shown Excel only if its name
                // also contains the second part. Remote-maintenance accounts and the SYVELIO
                // environment always see it.
                if (Allgemein.SindWirBeiSYVELIO() ||
                    Environment.UserName.ToUpper().Contains("FERNWARTUNG") ||
                    Environment.UserName.ToUpper().Contains("ADMIN") && Environment.UserName.ToUpper().Contains("MUSTERMANN"))
                {
                    protokoll.Meldungsliste.Add(new Ereignis(false, "Excel-Applikation wird sichtbar gemacht mit\r\n_xlsAngebot.Applikation.Visible = true", false, true, 1));
                    this.ExcelAngebot.Applikation.Visible = true;
                }
                else
                {
                    protokoll.Meldungsliste.Add(new Ereignis(false, "Excel-Applikation bleibt unsichtbar", false, true, 1));
                }
            }
            catch (Exception ex)
            {
                protokoll.Meldungsliste.Add(new Ereignis(true, "Excel-Applikation kann nicht sichtbar gemacht werden\r\n" + ex, true, true, 1));
                Cursor.Current = Cursors.Default;
                protokoll.Schreibe();
                return false;
            }

            protokoll.Meldungsliste.Add(new Ereignis(false, "der folgende Testbereich ist deaktiviert...", false, true, 1));

            protokoll.Meldungsliste.Add(new Ereignis(false, "...Ende Testbereich", false, true, 1));

            protokoll.Meldungsliste.Add(new Ereignis(false, "Seiten.AlleSeiten seitenpar = new Seiten.AlleSeiten(xlws);", false, true, 1));
            // The page layout object is built on the main sheet before anything is written. It is
            // reused later to detect and move blocks that run over a page end, and to refresh the
            // page breaks.
            AlleSeiten seitenpar = new AlleSeiten(xlws);
            protokoll.Meldungsliste.Add(new Ereignis(false, "seitenpar.LegeSeitenAn();", false, true, 1));
            seitenpar.LegeSeitenAn();


            protokoll.Meldungsliste.Add(new Ereignis(false, "Platzhalter 'Gültigkeitsdauer Angebot' füllen", false, true, 1));
            // An offer with a district-heating id and a negative value in that cost field gets the
            // shorter fallback validity text of three months. Every other offer uses six months.
            // Dictionary.Add throws if the key was already added, so this key must not be set
            // earlier.
            if (Allgemein.NVL_Extrascharf(d.Gelesen.fernw.id) != "" && Allgemein.NVL_Double(d.Gelesen.fernw.kostenn_bkz_entfaellt_2018) < 0)
            {
                d.Gelesen.Platzhalter.Add("PH_GUELTIGKEITSDAUER", "Die Preise sind verbindlich " + Allgemein.NVL(d.Gelesen.projekt.Gueltigkeit_Angebot, "3 Monate") + " ab Ausfertigungsdatum dieses Angebotes.");
            }
            else
            {
                d.Gelesen.Platzhalter.Add("PH_GUELTIGKEITSDAUER", "Die Preise sind verbindlich " + Allgemein.NVL(d.Gelesen.projekt.Gueltigkeit_Angebot, "6 Monate") + " ab Ausfertigungsdatum dieses Angebotes.");
            }

            protokoll.Meldungsliste.Add(new Ereignis(false, "d.Gelesen.Platzhalter.Add(\"PH_HAPLANER_NAME\"...", false, true, 1));
            // The name or company of the project's responsible contact fills PH_HAPLANER_NAME.
            d.Gelesen.Platzhalter.Add("PH_HAPLANER_NAME", d.Gelesen.kontakte.Projektverantwortlicher.BildeNamenOderFirma());

            protokoll.Meldungsliste.Add(new Ereignis(false, "..gehe Anlagen durch...", false, true, 1));
            // Builds the attachment list line by line. There are eight fixed entries, the header
            // included, plus "Zusatzvereinbarung" when a flag from above is set and "Merkblatt"
            // unless omTB is 1, so at most 10 entries.
            List<string> anlagen = new List<string>();
            anlagen.Add("Anlage(n):");
            if (gstzus | strstzus)
            {
                anlagen.Add("'- Zusatzvereinbarung");
            }
            anlagen.Add("'- Annahmeerklärung");
            anlagen.Add("'  (Beauftragung)");
            anlagen.Add("'- Info i.S.d. § 13 BGB ");
            anlagen.Add("'- Widerrufsbelehrung/");
            anlagen.Add("'  Muster Widerrufsformular");
            anlagen.Add("'- Skizze");
            anlagen.Add("'- Datenschutzerklärung");
            if (omTB != 1) // ManTB 17.03.2017: Das Merkblatt zur Leit- und Tiefbaukostenerhebung (Im Angebot) wird nicht ausgegeben, da wir die Bruttokosten ausrechnen und keine Hinweise mehr zur Kategorie
            {
                anlagen.Add("'- Merkblatt");
            }
            // Keys are zero-padded, PH_ANLAGEN01, PH_ANLAGEN02 and so on. Padding keeps any key
            // from being the start of another key, such as PH_ANLAGEN1 inside PH_ANLAGEN10, during
            // cell replacement.
            int aecount = 1;
            foreach (string result in anlagen)
            {
                d.Gelesen.Platzhalter.Add("PH_ANLAGEN" + aecount.ToString().PadLeft(2, '0'), result);
                aecount++;
            }
            // Pads the keys up to PH_ANLAGEN11 with empty text, so every attachment placeholder in
            // the sheet is cleared. With 8 entries, aecount is 9 and keys 09 to 11 become blank;
            // with 10 entries, only key 11 is blank.
            for (int aecount2 = aecount; aecount2 <= 11; aecount2++)
            {
                d.Gelesen.Platzhalter.Add("PH_ANLAGEN" + aecount2.ToString().PadLeft(2, '0'), "");
            }


            // Text describing the combination of trades in the project, used for PH_GEWERKE.
            d.Gelesen.Platzhalter.Add("PH_GEWERKE", d.Gelesen.projekt.SpartenkombiFuerAngebotstext);

            // Column for costs without civil works. The with-civil-works column depends on the
            // mode: 0 uses Z, 1 reuses P, and any other value, 2 included, uses S.
            xlsnav.spalte_kosten_oTB = "P";
            if (omTB == 0) // kein Tiefbau
            {
                xlsnav.spalte_kosten_mTB = "Z";
            }
            else if (omTB == 1) // ManTB
            {
                xlsnav.spalte_kosten_mTB = xlsnav.spalte_kosten_oTB;
            }
            else // AutoTB
            {
                xlsnav.spalte_kosten_mTB = "S";
            }

            protokoll.Meldungsliste.Add(new Ereignis(false, "4a) Schreibe Titelblatt...", false, true, 1));
            // The title page writer returns the navigator position where the next content starts,
            // and SpartenKombi, which is later passed to Angebotskopie.
            Titelblatt titelbl = new Titelblatt();
            rueckwerte_titelblatt backparm = new rueckwerte_titelblatt();
            xlsNavi positionNachTitelblatt;
            try
            {
                // Selects the main sheet and clears its print area before writing, so no print
                // range from the template limits the output.
                protokoll.Meldungsliste.Add(new Ereignis(false, "Arbeitsblatt " + xlws.Name + " wird selektiert...", false, true, 1));
                ((Xcl._Worksheet)xlws).Select(true);
                protokoll.Meldungsliste.Add(new Ereignis(false, "xlws.PageSetup.PrintArea = \"\";", false, true, 1));
                xlws.PageSetup.PrintArea = "";
                protokoll.Meldungsliste.Add(new Ereignis(false, "titelbl.SchreibeTitelblatt(schreibzelle, xlws, Umbruchblöcke, d.Gelesen);", false, true, 1));
                backparm = titelbl.SchreibeTitelblatt(xlsnav, xlws, umbruchbloecke, d.Gelesen);
                protokoll.Meldungsliste.Add(new Ereignis(false, "PositionNachTitelblatt = " + backparm.xlsnav.Zelle, false, true, 1));
                positionNachTitelblatt = backparm.xlsnav;
            }
            catch (Exception ex)
            {
                // On a title-page error, all workbooks are closed and Excel quits before the
                // method returns false.
                string MsgDet = "Fehler beim Schreiben des Titelblatts in Angebot.\nProgramm wird abgebrochen.\n\n" + ex.ToString();
                MeldungsFenster.Zeigen(MsgDet);

                // Cursor wiederherstellen
                Cursor.Current = Cursors.Default;

                // Excel-App beenden
                xlws.Application.Workbooks.Close();

                //... und das Programm abbrechen
                xlws.Application.Quit();
                return false;
            }

            // Writes the cost details of each trade, starting right after the title page. It adds
            // blocks to umbruchbloecke and returns the position after the last row written.
            Einzelnachweis einzelNachweis = new Einzelnachweis();
            xlsNavi einzelnachw;
            try
            {
                einzelnachw = einzelNachweis.SchreibeEinzelnachweis(positionNachTitelblatt, xlws, this.ExcelAngebot, umbruchbloecke, d.Gelesen.projekt, omTB, d.Gelesen.gas, d.Gelesen.wasser, d.Gelesen.strom, d.Gelesen.lwl, d.Gelesen.fernw, d.Gelesen.mehrsp);
            }
            catch (Exception ex)
            {
                // Here the close and quit calls are wrapped in an empty catch, so a failing Excel
                // shutdown does not hide the original error already shown.
                string MsgDet = "Fehler beim Schreiben des Einzelnachweises (Kosten der einzelnen Gewerke) in Angebot.\nProgramm wird abgebrochen.\n\n" + ex.ToString();
                MeldungsFenster.Zeigen(MsgDet);

                // Cursor wiederherstellen
                Cursor.Current = Cursors.Default;

                // Excel-App beenden
                try
                {
                    xlws.Application.Workbooks.Close();

                    //... und das Programm abbrechen
                    xlws.Application.Quit();
                }
                catch
                {

                }
                return false;
            }
            Dictionary<string, string> dict;


            // Bemerkungen beim reinen Fernwärme-Angebot aus den Fernwärme-Hinweisen übernehmen
            if (d.reines_fw_angebot)
            {
                // For a pure district-heating offer, three row ranges of the notes sheet (3–47,
                // 56–67, 71–111) are copied below the cost details. Each starts one row after the
                // row KopiereBlock returned for the previous range, and each is registered as a
                // block so page breaks can move it as a whole.
                xlsnav.Zelle = "A" + einzelnachw.Zeile;
                Xcl.Worksheet xlwsHinweise = (Xcl.Worksheet)xlws.Application.Worksheets["FW_Angebot_Hinweise"];
                int zeilei = xlsnav.Zeile;

                xlsNavi kopierterBlock = xlsEinzelkosten.KopiereBlock(xlwsHinweise, 3, 47, xlws, xlsnav.Zeile, this.ExcelAngebot, true);
                umbruchbloecke.Add(new Umbruchblock("Bemerkungen_FWEinzel_1", zeilei, kopierterBlock.Zeile, xlws));

                xlsnav.geheZuZeilex(kopierterBlock.Zeile);
                xlsnav.gehexZeilenweiter(1);
                zeilei = xlsnav.Zeile;
                kopierterBlock = xlsEinzelkosten.KopiereBlock(xlwsHinweise, 56, 67, xlws, xlsnav.Zeile, this.ExcelAngebot, true);
                umbruchbloecke.Add(new Umbruchblock("Bemerkungen_FWEinzel_2", zeilei, kopierterBlock.Zeile, xlws));
                xlsnav.geheZuZeilex(kopierterBlock.Zeile);
                xlsnav.gehexZeilenweiter(1);
                zeilei = xlsnav.Zeile;
                kopierterBlock = xlsEinzelkosten.KopiereBlock(xlwsHinweise, 71, 111, xlws, xlsnav.Zeile, this.ExcelAngebot, true);
                umbruchbloecke.Add(new Umbruchblock("Bemerkungen_FWEinzel_3", zeilei, kopierterBlock.Zeile, xlws));

                // The navigator is reset to the end of the last copied range, so later steps
                // continue below the notes.
                einzelnachw = new xlsNavi(kopierterBlock.Zelle);
            }
            else
            {
                // Bemerkungen
                einzelnachw = new Bemerkungen().SchreibeBemerkungen(oracle_Datenbank, einzelnachw, angi, xlws, this.ExcelAngebot, umbruchbloecke, d.Gelesen, d.Gelesen.mehrsp.ges_otb, _xlsAngebot.DateiInfo);
            }
            // Diverse Hintergrundfunktionen (Formatierung etc.)...
            xlsEinzelkosten.FormatiereArbeitsblatt(xlws, this.ExcelAngebot, d.Gelesen);

            int AnzSeiten;
            // Selecting the last used cell is the first call after formatting. If it throws, the
            // workbooks are closed, both database helpers close their connections and the method
            // stops.
            Xcl.Range rangesLast = (Xcl.Range)xlws.Cells.SpecialCells(Xcl.XlCellType.xlCellTypeLastCell);
            try
            {
                rangesLast.Select();
            }
            catch
            {
                xcl_application.Workbooks.Close();
                mdb.VerbSchliessen();

                orcl.VerbSchliessen();
                protokoll.Schreibe();

                return false;
            }

            // verschzeilen adds up how far earlier blocks were pushed down. Every later block
            // starts out shifted by that total, because moving one block moves all rows below it.
            int verschzeilen = 0;
            int anfZeileBlockAlt = 0;

            foreach (Umbruchblock item in umbruchbloecke)
            {
                // Example: block A spans rows 40–60 and is pushed so that it starts at 50, so
                // verschzeilen becomes 10. Block B, originally at rows 70–80, is then tested as
                // 80–90.
                item.vonZeile = item.vonZeile + verschzeilen;
                item.bisZeile = item.bisZeile + verschzeilen;

                anfZeileBlockAlt = item.vonZeile;

                // mit dynamischer Titelspaltenbreite über 2 Seiten hinweg muss hier noch eine Zeile dazu addiert werden
                int bemerkunskorrek = 0;
                // Correction value passed to SchiebeBlockAufNächsteSeite: 1 for the
                // district-heating notes blocks and 3 for every other block.
                if (item.Seitenthema.Contains("Bemerkungen_FWEinzel"))
                    bemerkunskorrek = 1;
                else
                    bemerkunskorrek = 3;
                // Keeps moving the block to the next page while it still runs over a page end. A
                // result of -1 from the move ends the whole run after closing the workbooks and
                // the connections.
                while (item.WirdSeitenEndeUeberschrieben(this.ExcelAngebot, seitenpar))
                {
                    Console.WriteLine("Block " + item.Seitenthema + " wird auf Seite " + item.BisSeite + "verschoben!!");
                    if (item.SchiebeBlockAufNächsteSeite(d.Gelesen.projekt.Kopfzeile, bemerkunskorrek, seitenpar) == -1)
                    {
                        // Excel-Datei schließen...
                        xcl_application.Workbooks.Close();

                        // evtl DB-Verbindungen schliessen
                        mdb.VerbSchliessen();
                        orcl.VerbSchliessen();
                        protokoll.Schreibe();
                        //...und die Funktion verlassen
                        return false;
                    }
                }
                // A start page of -1 marks a block whose page could not be found, and it aborts
                // the run just like a failed move.
                if (item.VonSeite == -1)
                {
                    // Excel-Datei schließen...
                    xcl_application.Workbooks.Close();

                    // evtl DB-Verbindungen schliessen
                    mdb.VerbSchliessen();
                    orcl.VerbSchliessen();
                    protokoll.Schreibe();
                    //...und die Funktion verlassen
                    return false;
                }

                // Adds only this block's own move: its start row after the loop minus its start
                // row before the loop.
                verschzeilen = verschzeilen + (item.vonZeile - anfZeileBlockAlt);


                Console.WriteLine("Verschiebung, die bei DIESEM Block passiert ist: block.vonZeile: (" + item.vonZeile + ") - anfZeileBlockAlt (" +
                                  anfZeileBlockAlt + " = " + (item.vonZeile - anfZeileBlockAlt));
                Console.WriteLine("Block " + item.Seitenthema + " > die nachfolgende Blöcke haben eine Verschiebung um " + verschzeilen + " Zeilen");

            }
            // Blöcke fertig....  


            // ...und Puztspalte löschen
            AllgMethoden.PutzeSpalteZ(xlws);

            // Page breaks are refreshed up to the last used row after all blocks have been moved
            // and the cleanup column has been cleared. The page count below reads these breaks, so
            // this call must come first.
            seitenpar.FrischeSeitenumbruecheAuf(xlws.Cells.SpecialCells(Xcl.XlCellType.xlCellTypeLastCell).Row, "00_Haupt | 386 > Angebots - Arbeitsblatt: Kopfzeile > Seite, Datum, Projekt");

            Console.WriteLine("letzte beschriebene Zelle" + xlws.Cells.SpecialCells(Xcl.XlCellType.xlCellTypeLastCell));

            // Pages equal the horizontal page breaks plus one; for example, 4 breaks mean 5 pages.
            AnzSeiten = xlws.HPageBreaks.Count + 1;

            // Ganz oben einsteigen...
            ((Xcl._Worksheet)xlws).Select();

            // Header for the pages after the first. The character 13 starts a new line in the
            // header, &9 sets a font size of 9 and &P is replaced by Excel with the current page
            // number. With 5 pages, a line reads "Angebot: Seite &P von 5".
            if (d.reines_fw_angebot)
            {
                xlws.PageSetup.LeftHeader = "&\"Tahoma,Standard\"" + Convert.ToChar(13) + Convert.ToChar(13) + "&\"Tahoma,Fett\"&9Angebot: Seite &P von " + AnzSeiten.ToString() + Convert.ToChar(13) +
                    "&\"Tahoma,Standard\"&9" + "Angebot Nr. " + d.Gelesen.projekt.Angebotsnummer + "_" + Datumsfunktionen.HoleHeutigesDatum2stellig() + Convert.ToChar(13) +
                    "&9" + d.Gelesen.projekt.Kopfzeile;
            }
            else
            {
                xlws.PageSetup.LeftHeader = "&\"Tahoma,Standard\"" + Convert.ToChar(13) + Convert.ToChar(13) + "&\"Tahoma,Fett\"&9Angebot: Seite &P von " + AnzSeiten.ToString() + Convert.ToChar(13) +
                    "&\"Tahoma,Standard\"&9" + "Angebot Nr. " + d.Gelesen.projekt.Angebotsnummer + "_" + Datumsfunktionen.HoleHeutigesDatum2stellig() + Convert.ToChar(13) +
                    "&9" + d.Gelesen.projekt.Kopfzeile;
            }


            // The first page gets its own header and footer: no left header text, plus header and
            // footer images loaded from the template folder below the working directory.
            xlws.PageSetup.DifferentFirstPageHeaderFooter = true;
            xlws.PageSetup.FirstPage.LeftHeader.Text = "";
            xlws.PageSetup.FirstPage.RightHeader.Text = "&I";
            xlws.PageSetup.FirstPage.RightHeader.Picture.Filename = Directory.GetCurrentDirectory() + "\\" + d.Gelesen.xlsPfad_ziel + "Kopfzeile_2016_11.jpg";
            xlws.PageSetup.FirstPage.LeftFooter.Picture.Filename = Directory.GetCurrentDirectory() + "\\" + d.Gelesen.xlsPfad_ziel + "Fusszeile_2016_10.jpg";

            // diese Zeile muss ganz am Ende angefügt werden!!
            if (d.reines_fw_angebot)
            {
                // The first page has no page-number header, so its page text is written
                // separately. The branches differ only in the last argument passed to
                // SchreibeSeitenzahlErstesBlatt.
                AllgMethoden.SchreibeSeitenzahlErstesBlatt(xlws, seitenpar, "Angebot: Seite 1 von " + AnzSeiten.ToString(),
                                             Directory.GetCurrentDirectory() + "\\" + d.Gelesen.xlsPfad_ziel + "Fusszeile_2016_10.jpg",
                                             9);

            }
            else
            {
                AllgMethoden.SchreibeSeitenzahlErstesBlatt(xlws, seitenpar, "Angebot: Seite 1 von " + AnzSeiten.ToString(),
                                                Directory.GetCurrentDirectory() + "\\" + d.Gelesen.xlsPfad_ziel + "Fusszeile_2016_10.jpg",
                                                10);
            }
            // The default of row 45 is used when no block named "EndZeileGesamtkostenLetzterBlock"
            // exists. If several blocks have that name, the last one wins, and its row already
            // includes the page-break shifts.
            int endeGesamtkostenLetzterBlock = 45;

            foreach (Umbruchblock item in umbruchbloecke)
            {
                if (item.Seitenthema == "EndZeileGesamtkostenLetzterBlock")
                {
                    endeGesamtkostenLetzterBlock = item.bisZeile;
                }
            }

            Angebotskopie erstelAngebotskopie = new Angebotskopie();
            // A copy of the offer is built with the title page's trade combination and the end row
            // of the last total-costs block. If this fails, the method returns false at once.
            if (!erstelAngebotskopie.Erstelle_Angebotskopie(this.ExcelAngebot, backparm.SpartenKombi, d.Gelesen, omTB, d.Gelesen.kontakte, omTB, endeGesamtkostenLetzterBlock))
            {
                return false;
            }

            // Platzhalter sparten und kontakte


            xlsnav.Zelle = einzelnachw.Zelle;

            // Placeholders are replaced on the main sheet and then on the "Kopie Angebot" sheet
            // with the same dictionary. This comes after the copy is built, so the copy's own
            // placeholders are replaced too.
            Ersetzeplatzhalter(d.Gelesen.Platzhalter, xlws);


            dict = d.Gelesen.Platzhalter;

            Ersetzeplatzhalter(dict, (Xcl.Worksheet)this.ExcelAngebot.Applikation.Worksheets["Kopie Angebot"]);

            //Zusatzvereinbarungen

            if (!d.reines_fw_angebot)
            {
                // Additional agreements are written only for offers that are not pure
                // district-heating offers, using the two flags set from the length values.
                if (!new Zusatzvereinbarung().ErstelleZusatzvereinbarungen(this.ExcelAngebot, xlws, xlsnav, d.Gelesen.projekt, d.Gelesen.kontakte,
                                                                      gstzus, strstzus, d.Gelesen.mehrsp))
                {
                    // If the additional agreements fail, Excel is closed and the Excel process
                    // of this offer is ended.
                    int excelFenster = this.ExcelAngebot.Applikation.Hwnd;
                    this.ExcelAngebot.Applikation.Workbooks.Close();
                    this.ExcelAngebot.Applikation.Quit();

                    SYVELIO.Allgemein.TryKillProcessByMainWindowHwnd(excelFenster);

                    return false;
                }
            }
            //Die nächsten bedingten Anweisungen dienen nur der Löschung nicht benötigter Vorlagen
            FileInfo meinFileInfo = null;

            // Worksheets[...] throws when a sheet name is missing. Any such error, or an error in
            // the writers, goes to the catch at the end, which shuts Excel down and returns false.
            try
            {
                if (!d.reines_fw_angebot)
                {
                    // Auftrag Gas
                    Xcl.Worksheet Wxlws = (Xcl.Worksheet)_xlsAngebot.Applikation.Worksheets["G-Montage"];
                    // An empty id means the trade is not part of the offer, so its order sheet is
                    // deleted; otherwise it is filled. The same rule applies to district heating,
                    // water and power below.
                    if (Allgemein.NVL_Extrascharf(d.Gelesen.gas.id) == "")
                    {
                        Wxlws.Delete();
                    }
                    else
                    {
                        Auftrag_Gas.SchreibeAuftrag_Gas(Wxlws, d.Gelesen.Platzhalter, this.ExcelAngebot, omTB, d.Gelesen.gas);
                    }
                }
                // Auftrag Fernwärme
                Xcl.Worksheet Wxlws2 = (Xcl.Worksheet)_xlsAngebot.Applikation.Worksheets["FW-Montage"];
                if (Allgemein.NVL_Extrascharf(d.Gelesen.fernw.id) == "")
                {
                    Wxlws2.Delete();
                }
                else
                {
                    Auftrag_Fernwaerme.SchreibeAuftrag_Fernwaerme(Wxlws2, d.Gelesen.Platzhalter, this.ExcelAngebot, omTB, d.Gelesen.fernw);
                }
                if (!d.reines_fw_angebot)
                {
                    // Auftrag Wasser
                    Xcl.Worksheet Wxlws3 = (Xcl.Worksheet)_xlsAngebot.Applikation.Worksheets["W-Montage"];
                    if (Allgemein.NVL_Extrascharf(d.Gelesen.wasser.id) == "")
                    {
                        Wxlws3.Delete();
                    }
                    else
                    {
                        Auftrag_Wasser.SchreibeAuftrag_Wasser(Wxlws3, d.Gelesen.Platzhalter, this.ExcelAngebot, omTB, d.Gelesen.wasser);
                    }

                    // Auftrag Strom, ergänzen
                    Xcl.Worksheet Wxlws4 = (Xcl.Worksheet)_xlsAngebot.Applikation.Worksheets["S-Montage"];
                    if (Allgemein.NVL_Extrascharf(d.Gelesen.strom.id) == "")
                    {
                        Wxlws4.Delete();
                    }
                    else
                    {
                        Auftrag_Strom.SchreibeAuftrag_Strom(Wxlws4, this.ExcelAngebot, omTB, d.Gelesen.strom, d.Gelesen.Platzhalter, d.Gelesen.projekt, d.Gelesen.kontakte, angi);
                    }
                }

                // LWL-Leerrohr
                Xcl.Worksheet Wxlws5 = (Xcl.Worksheet)_xlsAngebot.Applikation.Worksheets["LWL-Leerrohr"];
                // "Leerrohrverlegung und Fertigstellung" keeps both fibre sheets.
                // "Leerrohrverlegung" keeps only the conduit sheet and "Fertigstellung" only the
                // fitting sheet. Any other value deletes both.
                if (d.Gelesen.lwl.auftragsart == "Leerrohrverlegung" || d.Gelesen.lwl.auftragsart == "Leerrohrverlegung und Fertigstellung")
                {
                    Auftrag_LWL_Leerrohr.SchreibeAuftrag_LWL_Leerrohr(Wxlws5, d.Gelesen.Platzhalter, this.ExcelAngebot, omTB, d.Gelesen.lwl);
                }
                else
                {
                    Wxlws5.Delete();
                }

                //LWL
                Xcl.Worksheet Wxlws6 = (Xcl.Worksheet)_xlsAngebot.Applikation.Worksheets["LWL-Montage"];
                if (d.Gelesen.lwl.auftragsart == "Fertigstellung" || d.Gelesen.lwl.auftragsart == "Leerrohrverlegung und Fertigstellung")
                {
                    Auftrag_LWL.SchreibeAuftrag_LWL(Wxlws6, d.Gelesen.Platzhalter, this.ExcelAngebot, omTB, d.Gelesen.lwl);
                }
                else
                {
                    Wxlws6.Delete();
                }

                // Auftrag Mehrsparten, ergänzen
                if (!d.reines_fw_angebot)
                {
                    Xcl.Worksheet Wxlws7 = (Xcl.Worksheet)_xlsAngebot.Applikation.Worksheets["M-Montage"];
                    // The multi-trade order sheet is kept only when the total without civil works
                    // is not empty.
                    if (Allgemein.NVL_Extrascharf(d.Gelesen.mehrsp.ges_otb) == "")
                    {
                        Wxlws7.Delete();
                    }
                    else
                    {
                        Auftrag_Mehrsparten.SchreibeAuftrag_Mehrsp(Wxlws7, d.Gelesen.Platzhalter, this.ExcelAngebot, omTB, d.Gelesen.mehrsp);
                    }
                }


                // Checkliste BB nach Tiefbau, ergänzen
                Xcl.Worksheet wxlws8 = (Xcl.Worksheet)_xlsAngebot.Applikation.Worksheets["Checkliste BB"];
                ((Xcl._Worksheet)wxlws8).Select(true);
                // The checklist sheet is written for every offer, whatever the mode or trade.
                Checkliste_BB cbb = new Checkliste_BB();
                cbb.SchreibeCheckliste_BB(d.Gelesen.Platzhalter, xlsnav, this.ExcelAngebot, wxlws8, omTB, d.Gelesen.projekt, d.Gelesen.kontakte);

                if (!d.reines_fw_angebot)
                {
                    // Gartenanschluss
                    Xcl.Worksheet Wxlws8 = (Xcl.Worksheet)_xlsAngebot.Applikation.Worksheets["Gartenanschluss"];


                    ((Xcl._Worksheet)Wxlws8).Select(true);

                    // The garden-connection sheet is filled only when the project flag is the text
                    // "1"; otherwise it is deleted.
                    if (d.Gelesen.projekt.Gartengrundstück == "1")
                    {
                        Gartenanschluss ga_gartenanschl = new Gartenanschluss();

                        ga_gartenanschl.SchreibeGartenanschluss(xlsnav, Wxlws8, this.ExcelAngebot, omTB, d.Gelesen.projekt, d.Gelesen.kontakte, Datumsfunktionen.HoleHeutigesDatum2stellig());
                    }
                    else
                    {
                        Wxlws8.Delete();
                    }
                }


                // Zielverzeichnis erstellen
                meinFileInfo = new FileInfo(dv_info.Dokumentenordner + "\\{" + Guid.NewGuid().ToString() + "}" + _xlsAngebot.DateiInfo.Extension);


                // Sheets used only while building are deleted. FW_Angebot_Hinweise was the source
                // of the copied notes, so it can only go after that copy.
                if (d.reines_fw_angebot)
                {
                    Xcl.Worksheet Wxlws9 = (Xcl.Worksheet)_xlsAngebot.Applikation.Worksheets["FW_Ang_Beauftragung"];
                    Wxlws9.Delete();
                }
                else
                {
                    Xcl.Worksheet Wxlws9 = (Xcl.Worksheet)_xlsAngebot.Applikation.Worksheets["Bemerkungen"];
                    Wxlws9.Delete();
                }
 

                if (d.reines_fw_angebot)
                {
                    Xcl.Worksheet Wxlws0 = (Xcl.Worksheet)_xlsAngebot.Applikation.Worksheets["FW_Angebot_Hinweise"];
                    Wxlws0.Delete();
                }


                else
                {
                    Xcl.Worksheet Wxlws10 = (Xcl.Worksheet)_xlsAngebot.Applikation.Worksheets["Angebot_Abschlussklauseln"];
                    Wxlws10.Delete();
                }

                if (!d.reines_fw_angebot)
                {
                Xcl.Worksheet Wxlws11 = (Xcl.Worksheet)_xlsAngebot.Applikation.Worksheets["Ang_Beauftragung"];
                Wxlws11.Delete();
                }

                if (!d.reines_fw_angebot)
                {
                    Xcl.Worksheet Wxlws12 = (Xcl.Worksheet)_xlsAngebot.Applikation.Worksheets["Ang_VV_Beauftragung"];
                    Wxlws12.Delete();
                }

                // In manual civil-works mode, the TB_Bauseits sheet is removed.
                if (omTB == 1) // ManTB
                {
                    Xcl.Worksheet Wxlws13 = (Xcl.Worksheet)_xlsAngebot.Applikation.Worksheets["TB_Bauseits"];
                    Wxlws13.Delete();
                }


                // Formatting runs again on every sheet left after the deletions, the filled order
                // sheets included.
                foreach (Xcl.Worksheet item in _xlsAngebot.Applikation.Worksheets)
                {
                    xlsEinzelkosten.FormatiereArbeitsblatt(item, this.ExcelAngebot, d.Gelesen);
                }

                //unterdrückt eventuelle Nachfragen von DeleteWorksheet()
                //wechselt mit dem nächsten Befehl wieder auf das Hauptarbeitsblatt
                this.ExcelAngebot.Applikation.DisplayAlerts = false;
                ((Xcl._Worksheet)xlws).Select(true);


                // Leaves the selection at A20 of the main sheet in the saved file.
                rangesLast = xlws.Range["A20"];
                rangesLast.Select();
                var currentWorkbook = _xlsAngebot.Arbeitsbuch;

                // Saves as a shared workbook under the GUID name, with no passwords, no read-only
                // recommendation and no backup.
                currentWorkbook.SaveAs(meinFileInfo.FullName.ToString(), Type.Missing, "", "", false, false, Xcl.XlSaveAsAccessMode.xlShared);


                // ----------------------------------
                // Hier wird (zusätzlich) eine PDF erstellt, anschliessend im Dokumentenverzeichnis in die Unterordner verteilt
                // ----------------------------------

                // den Dateinamen des PDFs herleiten
                Random rnd = new Random();
                // The extension in the working copy's name is replaced with "_Gesamtangebot", four
                // random digits and ".pdf". Random.Next(1000, 9999) gives 1000 to 9998. Only the
                // file name is kept and placed in the document-management folder.
                string pdfDateiname = dv_info.Dokumentenordner + "\\"
                                     + new System.IO.FileInfo(Regex.Replace(_xlsAngebot.DateiInfo.FullName, _xlsAngebot.DateiInfo.Extension,
                                         "_Gesamtangebot" + rnd.Next(1000, 9999) +
                                         ".pdf")).Name;

                FileInfo pdfDateiInfo = new FileInfo(pdfDateiname);

                // bevor es gedruckt wird, alle Druckbereiche löschen
                foreach (Xcl.Worksheet currentWorksheet in _xlsAngebot.Applikation.Worksheets)
                    currentWorksheet.PageSetup.PrintArea = "";

                // jetzt das PDF erstellen...
                ExportiereAngebotAlsPdf(_xlsAngebot, pdfDateiInfo);

                // dann in die DV verteilen
                dv.schiebeAngebotInDokumentenverwaltung(angi, access_Datenbank, omTB, dv_info, pdfDateiInfo, "Angebot als pdf");

                protokoll.Meldungsliste.AddRange(dv.Meldungsliste);
                if (!dv.Status)
                {
                    MeldungsFenster.Zeigen("Angebot konnte nicht im pdf-Format in Dokumentenverwaltung verschoben werden.");
                }
                dv.Meldungsliste.Clear();

                dv.schiebeAngebotInDokumentenverwaltung(angi, access_Datenbank, omTB, dv_info, meinFileInfo, "Angebote");
                protokoll.Meldungsliste.AddRange(dv.Meldungsliste);
                if (!dv.Status)
                {
                    protokoll.Meldungsliste.AddRange(dv.Meldungsliste);
                    MeldungsFenster.Zeigen("Angebot konnte nicht im Excel-Format in Dokumentenverwaltung verschoben werden.");
                }


                protokoll.Meldungsliste.Add(new Ereignis(false, "811: Angebot wurde erstellt und in der Dokumentenverwaltung abgelegt!\r\n", false, true, 1));

                Console.WriteLine("ORCL-Status 3" + orcl.connOra.State);
                // Today's date is written to Oracle as the offer date for the project id.
                DBVorgaenge_Angebote.dbSchreibeAngebotsDatumNachOracle(d.Gelesen.projekt.Id, Datumsfunktionen.HoleHeutigesDatum2stellig(), orcl.connOra);

                // Zeitmesser...
                Stopwatch stopUhr = new Stopwatch();
                stopUhr.Start();


                // The working copy is closed without saving, because the saved version already
                // exists under the GUID name. A failure here is only logged.
                try
                {
                    // temporäres Excel-File des Angebots geschlossen...
                    _xlsAngebot.SchliessenOhneSpeichern();
                    protokoll.Meldungsliste.Add(new Ereignis(false, "817: _xlsAngebot.SchliessenOhneSpeichern(); wurde erfolgreich ausgeführt\r\n", false, true, 1));
                }
                catch (Exception ex)
                {
                    protokoll.Meldungsliste.Add(new Ereignis(true, "Fehler 817: _xlsAngebot.SchliessenOhneSpeichern(); konnte nicht ausgeführt werden\r\n" + ex, true, true, 1));
                }

                // Zeitmesser... ... ... ...
                stopUhr.Stop();
                TimeSpan ts = stopUhr.Elapsed;
                Console.WriteLine("Time: {0}h {1}m {2}s {3}ms", ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds);
                // A short pause between closing the workbook and deleting its file.
                System.Threading.Thread.Sleep(30);

                // Deletes the file that DateiInfo points to, the copy made from the template. A
                // failure is logged and does not change the result.
                try
                {
                    _xlsAngebot.DateiInfo.Delete();
                    protokoll.Meldungsliste.Add(new Ereignis(false, "828: temporäre Datei \r\n " + _xlsAngebot.DateiInfo.FullName + "\r\nwurde erfolgreich gelöscht\r\n", false, true, 1));
                }
                catch (Exception ex)
                {
                    protokoll.Meldungsliste.Add(new Ereignis(true, "Fehler 826: _xlsAngebot.DateiInfo.Delete(); konnte nicht ausgeführt werden\r\n" + ex, true, true, 1));
                }
                protokoll.Schreibe();




                // Closes all workbooks of the Excel application before the successful return.
                xcl_application.Workbooks.Close();

                return true;
            }
            catch (Exception ex)
            {                    
                // Error exit for the whole saving stage: the window handle is read first, Excel is
                // closed and quit, and the process is ended by that handle. The message shows both
                // the working copy's path and the planned target path.
                try
                {
                    int excelFensterEnde = _xlsAngebot.Applikation.Hwnd;
                    _xlsAngebot.Applikation.Workbooks.Close();
                    _xlsAngebot.Applikation.Quit();
                    MeldungsFenster.Zeigen("Fehler 856: \n" + ex +
                                            "\r\nSpeichere " + _xlsAngebot.DateiInfo.FullName +
                                            "\r\nunter\r\n" + meinFileInfo?.FullName);
                    Cursor.Current = Cursors.Default;

                    SYVELIO.Allgemein.TryKillProcessByMainWindowHwnd(excelFensterEnde);


                    protokoll.Schreibe();

                    return false;
                }
                catch (Exception ex2)
                {
                    protokoll.Meldungsliste.Add(new Ereignis(true, "Excel-Arbeitsmappe konnte am Ende nicht geschlossen werden\r\n" + ex2, true, true, 1));
                    Cursor.Current = Cursors.Default;
                    protokoll.Schreibe();
                    MeldungsFenster.Zeigen("Fehler 874: Excel-Arbeitsmappe konnte am Ende nicht geschlossen werden\r\n" + ex2);
                    return false;
                }
            }
            finally
            {
                // Runs for every exit from the try block above, including the early return after
                // the additional agreements fail.
                Cursor.Current = Cursors.Default;
            }

        }



        /// <summary>
        /// Öffnet ExcelDatei(eine Kopie von de Original-Vorlage?) und stellt Grundeinstellungen für Formeln und Tauschen Dezimal-/Punkt um
        /// </summary>
        /// <param name="xlsAngebot">Excel-Angebotsdatei</param>
        /// <param name="_status">true= Datei erfolgreich geöffnet</param>
        /// <param name="_ereignisliste">Protokoll der Aktionen</param>
        /// <return>Das geöffnete Excelangebot</return>
        private ExcelDatei OeffneXlDateiFormelnDeaktiviertKommaAlsDezimaltrennzeichen(ExcelDatei xlsAngebot, 
            out bool _status, out List<Ereignis> _ereignisliste)
        {
            // A fresh event list is created for every call. The caller gets it through the out
            // parameter together with the status.
            _ereignisliste = new List<Ereignis>();
            try
            {
                _status = true;
                _ereignisliste.Add(new Ereignis(false, "SYVELIO.ExcelDatei: _status = true; ausgeführt" + "\n\n", false, true, 1));
            }
            catch (Exception ex2)
            {
                _ereignisliste.Add(new Ereignis(true, "SYVELIO.ExcelDatei: _status = true; gescheitert" + "\n\n" + ex2, false, true, 1));
            }

            try
            {
                // Calling GetType throws when Applikation is null. In that case a new Excel
                // application is created and checked the same way, and if that also fails the
                // method ends with _status false.
                xlsAngebot.Applikation.GetType();
                _ereignisliste.Add(new Ereignis(false, "SYVELIO.ExcelDatei: _applikation.GetType() ausgeführt"+ "\n\n", false, true, 1));
            }
            catch (Exception ex2)
            {
                _ereignisliste.Add(new Ereignis(true, "SYVELIO.ExcelDatei: _applikation.GetType() gescheitert" + "\n\n" + ex2, false, true, 1));
                try
                {
                    xlsAngebot.Applikation = new Xcl.Application();

                    _ereignisliste.Add(new Ereignis(false, "SYVELIO.ExcelDatei: _applikation = new Xcl.Application() ausgeführt" + "\n\n", false, true, 1));
                    xlsAngebot.Applikation.GetType();
                    _ereignisliste.Add(new Ereignis(false, "SYVELIO.ExcelDatei: _applikation.GetType() ausgeführt" + "\n\n", false, true, 1));
                }
                catch (Exception ex)
                {
                    MeldungsFenster.Zeigen("Excel-Datei: es konnte keine neue Applikation angelegt werden" + "\n\n" + ex);
                    _ereignisliste.Add(new Ereignis(true, "Excel-Datei: es konnte keine neue Applikation angelegt werden" + "\n\n" + ex, false, true, 1));
                    _status = false;
                    return xlsAngebot;
                }
            }
            try
            {
                try
                {
                    // Turning off Excel alerts is only attempted; a failure is logged and opening
                    // goes on.
                    _ereignisliste.Add(new Ereignis(false, "SYVELIO.ExcelDatei: _applikation.DisplayAlerts = false; gestartet", false, true, 1)); 
                    xlsAngebot.Applikation.DisplayAlerts = false;
                    _ereignisliste.Add(new Ereignis(false, "SYVELIO.ExcelDatei: _applikation.DisplayAlerts = false; ausgeführt", false, true, 1));
                }
                catch (Exception ex)
                {
                    _ereignisliste.Add(new Ereignis(true, "SYVELIO.ExcelDatei: _applikation.DisplayAlerts = false; gescheitert!" + ex, false, true, 1));
                }

                try
                {
                    _ereignisliste.Add(new Ereignis(false, "SYVELIO.ExcelDatei: Arbeitsbuch = _applikation.Workbooks.Open(...); gestartet", false, true, 1));
                    // Opens the file for editing with links not updated and the read-only
                    // recommendation ignored. If this fails, a second attempt differs only in the
                    // last argument, which asks Excel to repair the file.
                    xlsAngebot.Arbeitsbuch = xlsAngebot.Applikation.Workbooks.Open(xlsAngebot.DateiInfo.FullName, 0, false, 5, 
                        "", "", true, Xcl.XlPlatform.xlWindows, "",
                        true, false, 0, true, false, false);
                    _ereignisliste.Add(new Ereignis(false, "SYVELIO.ExcelDatei: Arbeitsbuch = _applikation.Workbooks.Open(...); ausgeführt", false, true, 1));
                }
                catch (Exception ex)
                {
                    _ereignisliste.Add(new Ereignis(true, "Arbeitsblätter der Excel-Datei " + xlsAngebot.DateiInfo.FullName +
                        "\r\n konnten nicht geladen werden (1. Versuch)\r\n " + "\n\n" + ex, false, true, 1));
                    try
                    {
                        xlsAngebot.Arbeitsbuch = xlsAngebot.Applikation.Workbooks.Open(xlsAngebot.DateiInfo.FullName, 0, false, 5, 
                            "", "", true, Xcl.XlPlatform.xlWindows, "",
                         true, false, 0, true, false, Xcl.XlCorruptLoad.xlRepairFile);
                    }
                    catch (Exception)
                    {
                        // Only when the repair attempt also fails is the method ended with _status
                        // false. The message shows the exception from the first attempt.
                        MeldungsFenster.Zeigen("Arbeitsblätter der Excel-Datei " + xlsAngebot.DateiInfo.FullName +
                        "\r\n konnten nicht geladen werden\r\n " + "\n\n" + ex);
                        _ereignisliste.Add(new Ereignis(true, "Arbeitsblätter der Excel-Datei " + xlsAngebot.DateiInfo.FullName +
                        "\r\n konnten nicht geladen werden\r\n " + "\n\n" + ex, false, true, 1));
                        _status = false;
                        return xlsAngebot;
                    }
                }
                try
                {
                    // Sets manual calculation and fixed separators, so 1234.5 is shown as
                    // "1.234,5" whatever the system settings are. A failure here is shown and
                    // logged, but the method still returns _status true.
                    xlsAngebot.Arbeitsbuch.Application.Calculation = Xcl.XlCalculation.xlCalculationManual;
                    xlsAngebot.Arbeitsbuch.Application.UseSystemSeparators = false;
                    xlsAngebot.Arbeitsbuch.Application.ThousandsSeparator = ".";
                    xlsAngebot.Arbeitsbuch.Application.DecimalSeparator = ",";

                }
                catch (Exception ex)
                {
                    MeldungsFenster.Zeigen("Einstellungen der Arbeitsblätter der Excel-Datei " + xlsAngebot.DateiInfo.FullName +
                        "\r\n konnten nicht geändert werden\r\n " + "\n\n" + ex);
                    _ereignisliste.Add(new Ereignis(true, "Einstellungen der Arbeitsblätter der Excel-Datei " + xlsAngebot.DateiInfo.FullName +
                        "\r\n konnten nicht geändert werden\r\n " + "\n\n" + ex, true, true, 1));
                    
                }

                _status = true;
                return xlsAngebot;
            }
            catch (Exception ex)
            {
                // Catches anything the inner blocks let through; the status is set to false and
                // the exception message is logged.
                _ereignisliste.Add(new Ereignis( true, "Excel-Anwendung konnte nicht gestartet werden.\n" +
                                               "Programm wird beendet.", true, true, 1));
                _ereignisliste.Add(new Ereignis(true, ex.Message, false, true, 1));

                _status = false;
                return xlsAngebot;
            }
        }
        /// <summary>
        /// Erzeugt aus einer Excelformat-Datei ein pdf-Datei
        /// </summary>
        /// <param name="xlsdat">Excelformat-Datei</param>
        /// <param name="pdfDateiname">geplanter Name der pdf-Datei</param>
        /// <returns>true = PDF wurde erfolgreich erstellt</returns>
        public bool ExportiereAngebotAlsPdf(ExcelDatei xlsdat, System.IO.FileInfo pdfDateiname)
        {
            // The only difference is the flag passed to ExportiereAlsPdf, which is true in the SYVELIO
            // environment. The PDF is always written from _xlsAngebot, not from the xlsdat
            // argument.
            if(Allgemein.SindWirBeiSYVELIO())
                return _xlsAngebot.ExportiereAlsPdf(pdfDateiname, true);
            else
                return _xlsAngebot.ExportiereAlsPdf(pdfDateiname, false);
        }

        #endregion

        #region Private Methoden
        /// <summary>
        /// Sucht in einem Excel-Blatt nach Platzhaltertexten aus dem Platzhaltendictionary und tauscht diese gegen die gefundenen Werte aus
        /// </summary>
        /// <param name="dictionary">Dictionary von Platzhaltern und zugehörigen Ersetzungswerten</param> 
        /// <param name="xlws">Excelarbeitsblatt, das die Platzhalter und ihre Ersetzungswerte enthält</param>
        private void Ersetzeplatzhalter(Dictionary<string, string> dictionary, Xcl.Worksheet xlws)
        {
            ((Xcl._Worksheet)xlws).Select();
            // Each key is searched in the sheet with a leading "^". For example, a cell text of
            // "^PH_GEWERKE" becomes the value stored for PH_GEWERKE. Keys not present in the sheet
            // change nothing.
            foreach (KeyValuePair<string, string> item in dictionary)
            {
                xlws.Cells.Replace("^" + item.Key, item.Value);
            }
        }
        #endregion

        #endregion

    }
}
