/*
 * Copies the contact persons of one offer project onto other projects in an Oracle database, using
 * SQL scripts stored in an Access parameter table. Kopieren collects project ids from the selected
 * grid rows and loads each project's data. It lets the user choose a source and targets in a
 * dialog, warns when targets already hold contacts, fills placeholders in the scripts and runs
 * them. Events go to a log file that is written on success or failure but not on cancellation.
 */
using Hausanschlussangebote;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Hausanschlussangebote
{
    public class LORBEVELAngebote_SoFu_KontakteKopierenZwischenProjekten
    {
        /// <summary>
        /// Returns false only when the copy scripts cannot be read or executed; every cancellation
        /// by the user returns true, so callers cannot tell a cancel from a completed copy by the
        /// result alone. iSpalteId is the index of the grid column holding the numeric project id.
        /// </summary>
        public bool Kopieren(string oracle_Datenbank, DataGridViewSelectedRowCollection zeilen, int iSpalteId)
        {
            //Liste der zu ersetzenden Projekte aufbauen
            List<int> VorgreiferListe = new List<int>();
            // Each selected row's id cell is converted to int; the ids must be distinct, because
            // they later become keys added to a Dictionary, whose Add throws on a duplicate key.
            foreach (DataGridViewRow zeile in zeilen)
            {
                //Id
                VorgreiferListe.Add(Convert.ToInt32(zeile.Cells[iSpalteId].Value.ToString()));
            }

            //Protokollierung
            SYVELIO.Protokollierung protokolldatei = new SYVELIO.Protokollierung();
            SYVELIO.Datumsfunktionen dfn = new SYVELIO.Datumsfunktionen();
            // The log file name combines today's date and the current hour and minute, so two runs
            // in the same minute target the same file name.
            string strWohinMP = Directory.GetCurrentDirectory() + @"\Protokolle\LORBEVEL_Angebote\Protokoll_KopierePersonen_" + dfn.HoleHeutigesDatum_YYYY_MM_DD() + "_" + dfn.HoleAktuelleUhrzeit_HHMM() + ".txt";
            protokolldatei.Protokolldatei = new FileInfo(strWohinMP);
            // The wait cursor stays set through the data loading and is reset to the default
            // before the selection dialog appears.
            Cursor.Current = Cursors.WaitCursor;

            //SCHRITT 1: Daten auslesen (Alle Projekte gleichzeitig - wird an die Form übergeben in der endgültige Projektauswahl getroffen wird)
            SYVELIO.Datenbankfunktionen.mdb mdbf = new SYVELIO.Datenbankfunktionen.mdb("LORBEVEL");
            protokolldatei.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("Lese Daten aller ausgewählter Projekte aus Oracle und Access"));

            //Lese Kopier-Anweisungen aus Parametern
            string sSQL = "SELECT NAME, WERT FROM T_ALLGEMEINE_PARAMETER WHERE NAME LIKE 'ExcelExport_HA > Angebot > Kontaktkopien%'";
            bool bOK = mdbf.Abfrage("KopierSQLs", sSQL, "Name");
            if (bOK == false)
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler!\r\nKopier-SQL konnte nicht eingelesen werden!\r\nFehlt der Eintrag in den Parametern?");
                protokolldatei.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("Fehler!\r\nKopier-SQL konnte nicht eingelesen werden!\r\nFehlt der Eintrag in den Parameter?\r\n" + sSQL));
                protokolldatei.Schreibe();
                mdbf.VerbSchliessen();
                Cursor.Current = Cursors.Default;
                return false;
            }
            // Scripts are separated by lines containing only "#" and optional whitespace.
            // Multiline mode makes ^ and $ match at each line break, so the text "A\n#\nB" yields
            // the two scripts "A\n" and "\nB".
            string[] aQueries = Regex.Split(mdbf.AbfragenDict["KopierSQLs"]["ExcelExport_HA > Angebot > Kontaktkopien"]["WERT"], @"^\s*#\s*$", RegexOptions.Multiline);
            SYVELIO.Datenbankfunktionen.Orcl db = null;
            Dictionary<int, Daten> alle_projekte_dict = new Dictionary<int, Daten>();
            foreach (int i in VorgreiferListe)
            {
                // A fresh Access and Oracle connection pair is created for every project; after
                // the loop, mdbf and db hold the last pair, and that pair is the one the later
                // steps close and use to run the scripts.
                mdbf = new SYVELIO.Datenbankfunktionen.mdb("LORBEVEL");
                db = new SYVELIO.Datenbankfunktionen.Orcl(mdbf.HoleVerbindungsstring(oracle_Datenbank));
                Daten dat = new Daten(db, mdbf);
                // Daten loads the project, its contacts and the values in TemporäreDatenablage
                // that the warning step below reads.
                dat.LeseParasUndDaten(i, 1, "KontakteKopierenZwischenProjekten");
                if (dat.Gelesen.kontakte.Schriftverkehr.Vorname1 != "")
                {
                    // Shortens a non-empty first name to its initial plus a period, e.g. "Anna"
                    // becomes "A.", before the projects are shown in the dialog. The same is done
                    // for the client and the cost bearer.
                    dat.Gelesen.kontakte.Schriftverkehr.Vorname1 = dat.Gelesen.kontakte.Schriftverkehr.Vorname1.Substring(0, 1) + ".";
                }
                if (dat.Gelesen.kontakte.Bauherr.Vorname1 != "")
                {
                    dat.Gelesen.kontakte.Bauherr.Vorname1 = dat.Gelesen.kontakte.Bauherr.Vorname1.Substring(0, 1) + ".";
                }
                if (dat.Gelesen.kontakte.Kostentraeger.Vorname1 != "")
                {
                    dat.Gelesen.kontakte.Kostentraeger.Vorname1 = dat.Gelesen.kontakte.Kostentraeger.Vorname1.Substring(0, 1) + ".";
                }

                alle_projekte_dict.Add(i, dat);
            }
            alle_projekte_dict.OrderBy(x => x.Value.Gelesen.projekt.Strasse);

            Cursor.Current = Cursors.Default;
            //SCHRITT 2: Auswahlform mit zu überschreibendem Projekt zeigen
            Application.EnableVisualStyles();
            // The dialog receives every loaded project and reports back through Abbruch, Kopieren,
            // ausgewaehltes_quellprojekt and ausgewaehlte_zielprojekte.
            TelbeNia.Form_Angeb_KontakteKopierenZwischenProjekten form = new TelbeNia.Form_Angeb_KontakteKopierenZwischenProjekten(alle_projekte_dict);
            form.ShowDialog();
            if (form.Abbruch || form.Kopieren == false)
            {
                mdbf.VerbSchliessen();
                db.VerbSchliessen();
                SYVELIO.MeldungsFenster.Zeigen("Abbruch durch Anwender");
                return true;
            }

            //Protokollierung
            try
            {
                Console.WriteLine("gewähltes Quellprojekt\r\n------------------------\r\n\t" + form.ausgewaehltes_quellprojekt.Gelesen.projekt.NameAdrIn1Zeile().Replace(", ", "") + "\r\n\t(Id: " + form.ausgewaehltes_quellprojekt.Gelesen.projekt.Id + ")");
                // Any exception while building these log lines is swallowed by the empty catch, so
                // a missing value never stops the copy itself.
                protokolldatei.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("gewähltes Quellprojekt\r\n------------------------\r\n\t" + form.ausgewaehltes_quellprojekt.Gelesen.projekt.Angebotsnummer + "\t" + form.ausgewaehltes_quellprojekt.Gelesen.projekt.NameAdrIn1Zeile().Replace(", ", "") + "\tId: " + form.ausgewaehltes_quellprojekt.Gelesen.projekt.Id + ")\r\n"));
                protokolldatei.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("gewählte Zielprojekte\r\n------------------------\r\n"));
                foreach (Daten projekt in form.ausgewaehlte_zielprojekte)
                {
                    protokolldatei.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("\t" + projekt.Gelesen.projekt.Angebotsnummer + "\t" + projekt.Gelesen.projekt.NameAdrIn1Zeile().Replace(", ", "") + "\tId: " + projekt.Gelesen.projekt.Id));
                }
            }
            catch { }

            string Warnhinweise = "";
            protokolldatei.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("\r\nWarnhinweise\r\n-------------"));
            foreach (Daten projekt in form.ausgewaehlte_zielprojekte)
            {
                //Warnhinweis, wenn etwas nicht leer ist
                string Warnhinweis;
                // A target that is also the source is skipped here, so overwriting the source with
                // its own contacts never triggers a warning.
                if (projekt.Gelesen.projekt.Id != form.ausgewaehltes_quellprojekt.Gelesen.projekt.Id)
                {
                    Warnhinweis = "";
                    //WarnhinweisKontakteNichtLeer
                    if(projekt.TemporäreDatenablage.TryGetValue("WarnhinweisKontakteNichtLeer", out Warnhinweis))
                    {
                        if(Warnhinweis != "")
                        {
                            // Regex.Replace with "^, " removes only a leading comma and space from
                            // the one-line name and address. The details text is read with the
                            // indexer, so the details key must exist whenever the warning key
                            // holds a non-empty value.
                            Warnhinweis = projekt.Gelesen.projekt.Angebotsnummer + " " + Regex.Replace(projekt.Gelesen.projekt.NameAdrIn1Zeile(), "^, ", "") 
                                        + ":\r\n   enthält die Kontakt(e) \r\n    " + projekt.TemporäreDatenablage["WarnhinweisKontakteNichtLeer_Details"]+"\r\n";
                            Warnhinweise = Warnhinweise + Warnhinweis + "\r\n";
                        }
                    }
                }
            }
            Cursor.Current = Cursors.Default;

            if (Warnhinweise.Length > 0)
            {
                // The question lists the source's correspondence contact (S), client (B) and cost
                // bearer (K) that would replace the existing contacts.
                String Warnhinweis = Warnhinweise + "\r\n\r\nSollen die Kontakte überschrieben werden mit\r\n\r\n" +
                    "  S: " + form.ausgewaehltes_quellprojekt.Gelesen.kontakte.Schriftverkehr.NameAdrIn1Zeile() + "\r\n" +
                    "  B: " + form.ausgewaehltes_quellprojekt.Gelesen.kontakte.Bauherr.NameAdrIn1Zeile() + "\r\n"+
                    "  K: " + form.ausgewaehltes_quellprojekt.Gelesen.kontakte.Kostentraeger.NameAdrIn1Zeile();

                protokolldatei.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(Warnhinweis));
                // The default button is No, so pressing Enter cancels. Yes only restores the wait
                // cursor and falls through to the script step.
                switch (MessageBox.Show(Warnhinweis, "Warnung: Kontakte sind nicht leer!", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2))
                {
                    case DialogResult.Yes:
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            break;
                        }
                    case DialogResult.No:
                        {
                            mdbf.VerbSchliessen();
                            db.VerbSchliessen();
                            SYVELIO.MeldungsFenster.Zeigen("Abbruch durch Anwender");
                            return true;
                        }
                }
            }

            //Ersetzungen in SQLs durchführen
            //Ids zu ersetzender Projekte
            StringBuilder zExportierendeProjekte = new StringBuilder();
            foreach (Daten projekt in form.ausgewaehlte_zielprojekte)
            {
                // Builds a comma-separated id list with a trailing comma that the next line
                // removes; targets 12 and 40 give "12," then "12,40," and finally "12,40".
                zExportierendeProjekte.Append(projekt.Gelesen.projekt.Id.ToString()+",");
            }
            zExportierendeProjekte.Remove(zExportierendeProjekte.Length - 1, 1);

            List<string> aInsertQueries = new List<string>();
            string Insert = "";
            protokolldatei.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("Liste der auszuführenden Scripte:\r\n------------------------------------"));
            foreach (String s in aQueries)
            {
                // PH_ID_QUELLPERSON is replaced with the source project's id and
                // PH_IDS_ZIELPROJEKTE with the id list, so the scripts can use the list directly,
                // for example inside an IN clause.
                Insert = s.Replace("PH_ID_QUELLPERSON", form.ausgewaehltes_quellprojekt.Gelesen.projekt.Id.ToString())
                    .Replace("PH_IDS_ZIELPROJEKTE", zExportierendeProjekte.ToString());

                aInsertQueries.Add(Insert);
                // Each script is logged followed by "#", mirroring the separator used in the
                // parameter text.
                protokolldatei.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(Insert +"\r\n#"));
            }


            //SCHRITT 3: SQLs in Zielprojekt ausführen.
            if (db.ScripteAusführen(aInsertQueries) == false)
            {
                // On failure, the Oracle layer's own messages are added to the log before it is
                // written, and the function reports false.
                SYVELIO.MeldungsFenster.Zeigen("Fehler!\r\nKopier-SQLs konnten nicht ausgeführt werden!");
                protokolldatei.Meldungsliste.AddRange(db.Meldungsliste);
                protokolldatei.Schreibe();
                mdbf.VerbSchliessen();
                Cursor.Current = Cursors.Default;
                return false;
            }
            protokolldatei.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("SQLs wurden erfolgreich ausgeführt"));
            mdbf.VerbSchliessen();
            db.VerbSchliessen();
            Cursor.Current = Cursors.Default;

            //SCHRITT 4: Protokoll schreiben und Erfolg melden
            protokolldatei.Schreibe();
            SYVELIO.MeldungsFenster.Zeigen("Kontakte wurden erfolgreich kopiert!");
            return true;

        }
    }
}
