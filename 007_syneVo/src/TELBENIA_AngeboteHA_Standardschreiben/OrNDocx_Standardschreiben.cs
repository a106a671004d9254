/*
 * Builds a standard Word letter for one house-connection offer, files it in the document
 * management and opens it in Word. Exportiere connects to the LORBEVEL parameter database and,
 * through a connection string taken from it, to Oracle; it reads SQL texts from the parameter
 * table, extends them with the offer ID and loads the project, the site manager, the planner and
 * the correspondence address. Those values fill a placeholder dictionary whose entries replace the
 * bookmarks of a .docx template in a new file. Every failed step returns false after showing a
 * message, and the protocol file is written on the database abort paths but never on success.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

using SYVELIO;
using static SYVELIO.Datenbankfunktionen;
using Microsoft.Office.Interop.Word;
using Hausanschlussangebote;


namespace TELBENIA_AngeboteHA_Standardschreiben
{
    public class OrNDocx_Standardschreiben
    {
        /// <summary>
        /// Set again on each Exportiere call from the Oracle connection it opens, so afterwards
        /// they hold the data of the last offer exported.
        /// </summary>
        Projekt                 projekt;
        Adresse_Angebote_neu    BB;
        Adresse_Angebote_neu    HAPlaner;
        Adresse_Angebote_neu    Schriftverkehr;

        //++++++++++++++++++++++++++++++++++++++++++++

        public bool Exportiere(String oracle_Datenbank, int angebotsid, string Typ, string NameInDokuVwg, string VorlagendateinameDocx)
        {
            string dbAnmeldung = "LORBEVEL";

            // Protokolldatei erstellen
            //-------------------------
            Protokollierung uProtokoll = new Protokollierung();
            // The protocol goes to the Protokolle folder under the working directory and is named
            // after NameInDokuVwg and the offer ID.
            string prototxt = System.IO.Directory.GetCurrentDirectory() + @"\Protokolle\Protokoll_" + NameInDokuVwg + "_" + angebotsid.ToString() + ".txt";

            try
            {
                // Deletes a protocol of the same name from the temp folder, not the file at
                // prototxt; any failure is ignored.
                File.Delete(Path.GetTempPath() + @"\Protokoll_" + NameInDokuVwg + "_" + angebotsid.ToString() + ".txt");
            }
            catch { }
            uProtokoll.Protokolldatei = new FileInfo(prototxt);

            // Datenbank registrieren
            //-----------------------
            // Verbindung öffnen 
            SYVELIO.Datenbankfunktionen.mdb LORBEVEL = new SYVELIO.Datenbankfunktionen.mdb(dbAnmeldung);
            // Each status check copies the source's messages into the protocol, writes it and
            // shows the abort summary before returning false.
            if (LORBEVEL.Status == false)
            {
                uProtokoll.Meldungsliste.AddRange(LORBEVEL.Meldungsliste);
                uProtokoll.Schreibe();
                SYVELIO.MeldungsFenster.Zeigen(uProtokoll.AbschlussmeldungenBeiAbbruch());
                return false;
            }
            String verbindungsstring = LORBEVEL.HoleVerbindungsstring(oracle_Datenbank);
            // An empty string means no connection string was found for oracle_Datenbank.
            if (verbindungsstring == "")
            {
                uProtokoll.Meldungsliste.AddRange(LORBEVEL.Meldungsliste);
                uProtokoll.Schreibe();
                SYVELIO.MeldungsFenster.Zeigen(uProtokoll.AbschlussmeldungenBeiAbbruch());
                return false;
            }
            uProtokoll.Meldungsliste.AddRange(LORBEVEL.Meldungsliste);

            Orcl oOrcl = new Orcl(verbindungsstring);
            if (oOrcl.Status == false)
            {
                uProtokoll.Meldungsliste.AddRange(oOrcl.Meldungsliste);
                uProtokoll.Schreibe();
                SYVELIO.MeldungsFenster.Zeigen(uProtokoll.AbschlussmeldungenBeiAbbruch());
                return false;
            }


            // Datenschemata aufbauen
            //-----------------------------
            BB = new Adresse_Angebote_neu(oOrcl);
            HAPlaner = new Adresse_Angebote_neu(oOrcl);
            Schriftverkehr = new Adresse_Angebote_neu(oOrcl);
            projekt = new Projekt(oOrcl);

            oOrcl.Abfrage("Angebotsnummer", "SELECT ANGEBOTSNUMMER, ID FROM LORBEVEL_SACHINFO.T_ANGEBOTE_HA_GRUNDDATEN WHERE ID = " + angebotsid.ToString(), "ID");
            // Sql-Befehle aus der LORBEVEL-Datenbank ziehen
            //-----------------------------------------
            LORBEVEL.Abfrage("Projekt", "SELECT NAME, WERT FROM T_Allgemeine_Parameter WHERE NAME = 'ExcelExport_HA > Angebot > SQL Projektinfos'", "Name");
            // Results are read back as AbfragenDict[query name][value of the key column][column],
            // so the parameter NAME works as the second key; the LIKE prefix loads all scripts
            // under that prefix at once, and the three address scripts below are picked from them
            // by full name.
            LORBEVEL.Abfrage("Script_fuer_Adressen", "SELECT NAME, WERT FROM T_Allgemeine_Parameter WHERE NAME LIKE 'ExcelExport_HA > Angebot >%' ", "Name");

            // The project script gets a WHERE clause appended while the address scripts get AND,
            // so the stored address scripts must already contain a WHERE clause and the project
            // script must not.
            projekt.SQLbefehl = LORBEVEL.AbfragenDict["Projekt"]["ExcelExport_HA > Angebot > SQL Projektinfos"]["WERT"] + 
                " WHERE kon.ID = " + angebotsid.ToString();

            // projekt
            //---------
            oOrcl.Abfrage(
                "Projekt",
                projekt.SQLbefehl,
                "ID");
            projekt.dbVerschiebeProjektdaten();


            // besondere Adressen
            //----------------------
            BB.Name = "Baubeauftragter";
            BB.SQLbefehl = LORBEVEL.AbfragenDict["Script_fuer_Adressen"]["ExcelExport_HA > Angebot > SQL Kontakt Baubeauftragte"]["WERT"];
            BB.SQLbefehl += " AND kon.ID = " + angebotsid.ToString();
            // Each address is queried under its own Name, which is set just before, and
            // dbVerschiebePerson is then called on the same object.
            oOrcl.Abfrage(BB.Name, BB.SQLbefehl, "Id");
            BB.dbVerschiebePerson();
            // A database error always aborts, but a failed site manager status aborts only for Typ
            // "BB"; other letter types carry on without it.
            if (!oOrcl.Status)
            {
                uProtokoll.Meldungsliste.AddRange(oOrcl.Meldungsliste);
                uProtokoll.Meldungsliste.AddRange(BB.Meldungsliste);
                uProtokoll.Schreibe();
                SYVELIO.MeldungsFenster.Zeigen(uProtokoll.AbschlussmeldungenBeiAbbruch());
                return false;
            }
            if (!BB.Status && Typ == "BB")
            {
                uProtokoll.Meldungsliste.AddRange(oOrcl.Meldungsliste);
                uProtokoll.Meldungsliste.AddRange(BB.Meldungsliste);
                uProtokoll.Schreibe();
                SYVELIO.MeldungsFenster.Zeigen(uProtokoll.AbschlussmeldungenBeiAbbruch());
                return false;
            }


            HAPlaner.Name = "Hausanschlussplaner";
            HAPlaner.SQLbefehl = LORBEVEL.AbfragenDict["Script_fuer_Adressen"]["ExcelExport_HA > Angebot > SQL Kontakt Projektverantwortlicher"]["WERT"];
            HAPlaner.SQLbefehl += " AND kon.ID = " + angebotsid.ToString();
            oOrcl.Abfrage(HAPlaner.Name, HAPlaner.SQLbefehl, "Id");
            HAPlaner.dbVerschiebePerson();
            // Planner and correspondence address are required for every letter type.
            if (!oOrcl.Status || !HAPlaner.Status)
            {
                uProtokoll.Meldungsliste.AddRange(oOrcl.Meldungsliste);
                uProtokoll.Meldungsliste.AddRange(HAPlaner.Meldungsliste);
                uProtokoll.Schreibe();
                SYVELIO.MeldungsFenster.Zeigen(uProtokoll.AbschlussmeldungenBeiAbbruch());
                return false;
            }


            Schriftverkehr.Name = "Schriftverkehr"; ;
            Schriftverkehr.SQLbefehl = LORBEVEL.AbfragenDict["Script_fuer_Adressen"]["ExcelExport_HA > Angebot > SQL Adresse Schriftwechsel"]["WERT"];
            Schriftverkehr.SQLbefehl += " AND kon.ID = " + angebotsid.ToString();
            oOrcl.Abfrage(Schriftverkehr.Name, Schriftverkehr.SQLbefehl, "Id");
            Schriftverkehr.dbVerschiebePerson();
            if (!oOrcl.Status || !Schriftverkehr.Status)
            {
                uProtokoll.Meldungsliste.AddRange(oOrcl.Meldungsliste);
                uProtokoll.Meldungsliste.AddRange(Schriftverkehr.Meldungsliste);
                uProtokoll.Schreibe();
                SYVELIO.MeldungsFenster.Zeigen(uProtokoll.AbschlussmeldungenBeiAbbruch());
                return false;
            }



            // Vorlage finden
            //------------------------
            LORBEVEL.Abfrage("Vorlagen", "SELECT NAME, WERT FROM T_Allgemeine_Parameter WHERE NAME = 'ExcelExport_HA > Angebot > Vorlagenpfad' ", "Name");

            // The parameter value and the file name are joined directly, so the stored template
            // path must end with a path separator.
            FileInfo vorlage_file = new FileInfo(
                LORBEVEL.AbfragenDict["Vorlagen"]["ExcelExport_HA > Angebot > Vorlagenpfad"]["WERT"]
                + VorlagendateinameDocx
                );

            // Neues Docx-Dokument anlegen
            //----------------------------
            string Dokuguid = System.Guid.NewGuid().ToString();
            // Pfad zum Dokumentenordner
            string DokuPfad = new SYVELIO.Datenbankfunktionen.DokuVerwg(dbAnmeldung, "").Dokumentenordner;
            // A new GUID in braces makes each export name unique, giving {guid}InfoblattBB.docx
            // for Typ "BB".
            FileInfo export_file = new FileInfo(DokuPfad + @"\{" + Dokuguid + @"}Infoblatt" + Typ + ".docx");


            // zu verwendende Adresse
            //-----------------------
            Adresse_Angebote_neu Adresse_fuer_Anschreiben = new Adresse_Angebote_neu();
            // For "BB" letters the signer is the site manager only when that person belongs to
            // "LORBEVEL"; otherwise, and for all other types, the planner signs.
            if (Typ == "BB")
            {
                if (BB.Firma1 != "LORBEVEL")
                {
                    Adresse_fuer_Anschreiben = HAPlaner;
                }
                else
                {
                    Adresse_fuer_Anschreiben = BB;
                }
            }
            else
            {
                Adresse_fuer_Anschreiben = HAPlaner;
            }

            // Dokument anlegen
            //-----------------
            WordText myWordText = new WordText();
            {
                StringBuilder _sb = new StringBuilder();
                // AppendLine puts a line break after every address line, including the last.
                foreach (string s in Schriftverkehr.AdrErstelleAnschrift())
                {
                    _sb.AppendLine(s);
                }
                myWordText.Platzhalter.Add("VP_AnschreibenAdressfeld", _sb.ToString());

                myWordText.Platzhalter.Add("SachbBearbeiterIn", Adresse_fuer_Anschreiben.Vorname1 + " " + Adresse_fuer_Anschreiben.Nachname1);
                myWordText.Platzhalter.Add("SachbTelefon", Adresse_fuer_Anschreiben.Tel1);
                try
                {
                    myWordText.Platzhalter.Add("SachbEMail1", Regex.Replace(Adresse_fuer_Anschreiben.EMail1, "@.*$", ""));
                    myWordText.Platzhalter.Add("SachbEMail2", Regex.Replace(Adresse_fuer_Anschreiben.EMail1, "^.+@", "@"));
                }
                catch (Exception dbex)
                {
                    SYVELIO.MeldungsFenster.ZeigeIgnorierbarenFehler("Baubeauftragter fehlt", dbex);
                }
                myWordText.Platzhalter.Add("AnschrDatum", Datumsfunktionen.HoleHeutigesDatum2stellig());

                // Adresszeile
                {
                    string _addr = "";
                    // Without a header line the Bauvorhaben placeholder is not added at all.
                    if (Allgemein.NVL(projekt.Kopfzeile) != "")
                    {
                        // Removes a leading " , " and then every "Flst. , ", so " , Flst. ,
                        // Hauptstr. 1" becomes "Bauvorhaben: Hauptstr. 1".
                        _addr = Regex.Replace(projekt.Kopfzeile, @"^ , ", "");
                        myWordText.Platzhalter.Add("AnschreibenAdresseKundenanlage", "Bauvorhaben: " + Regex.Replace(_addr, "Flst. , ", ""));
                    }
                }
                myWordText.Platzhalter.Add("SV_AnschreibenAnrede", Schriftverkehr.BildeAnredeFuerAnschreiben());

                string kontaktTitel = "";
                string kontakdatenStr = "";
                string bbsatz = "";
                if (BB.Firma1 == "LORBEVEL")
                {
                    // Anrede1 "0" selects Frau and "1" selects Herr; any other value uses the
                    // neutral wording with the first name.
                    switch (BB.Anrede1)
                    {
                        case "0":
                            // The replacement that follows each sentence turns any " oder )" into
                            // ")" and only has an effect when the name contains that text.
                            bbsatz = "unsere Baubeauftragte Frau " + BB.Nachname1;
                            // KORREKTUR
                            bbsatz = Regex.Replace(bbsatz, @" oder \)", ")");
                            break;
                        case "1":
                            bbsatz = "unser Baubeauftragter Herr " + BB.Nachname1;
                            // KORREKTUR
                            bbsatz = Regex.Replace(bbsatz, @" oder \)", ")");
                            break;
                        default:
                            bbsatz = "unser(e) Baubeauftragte(r) " + BB.Vorname1 + " " + BB.Nachname1;
                            // KORREKTUR
                            bbsatz = Regex.Replace(bbsatz, @" oder \)", ")");
                            break;
                    }
                    myWordText.Platzhalter.Add("BBimText", bbsatz);

                    // Titles and values are joined by CRLF in the same order, so each title lines
                    // up with its value; in-house staff get no e-mail line, while a service
                    // partner does.
                    kontaktTitel = "Telefon" + "\r\n" + "Mobil";
                    kontakdatenStr = BB.Tel1 + "\r\n" + BB.Handy1;
                }
                else
                {
                    string _anrede = "";
                    // For a service partner the name in brackets appears only for Anrede1 "0" or
                    // "1"; otherwise only the firm is named.
                    switch (BB.Anrede1)
                    {
                        case "0":
                            _anrede = " (Frau " + BB.Nachname1 + ")";
                            break;
                        case "1":
                            _anrede = " (Herr " + BB.Nachname1 + ")";
                            break;
                    }
                    myWordText.Platzhalter.Add("BBimText", "unser Servicepartner Firma " + BB.Firma1 + _anrede);

                    kontaktTitel = "Telefon" + "\r\n" + "Mobil" + "\r\n" + "E-Mail";
                    kontakdatenStr = BB.Tel1 + "\r\n" + BB.Handy1 + "\r\n" + BB.EMail1;

                }
                myWordText.Platzhalter.Add("Kontaktart", kontaktTitel);
                myWordText.Platzhalter.Add("Kontakt", kontakdatenStr);

                // NVL maps a missing value to "0", so "0", "2" and missing values get the 8-week
                // lead-time sentence, pointing to the employee or to the service partner; any
                // other value gets the network-expansion sentence.
                if (Allgemein.NVL(projekt.Rohrleitungsbauprojekt, "0") == "0" ||
                    Allgemein.NVL(projekt.Rohrleitungsbauprojekt, "0") == "2")
                {
                    if (BB.Firma1 == "LORBEVEL")
                    {
                        myWordText.Platzhalter.Add("SatzAusführungstermin_oder_Netzausbau", "Um Ihren Ausführungstermin und einen reibungslosen Ablauf zu planen, ist ein zeitlicher Vorlauf von ca. 8 Wochen notwendig. Bitte nehmen Sie rechtzeitig Kontakt mit unserem Mitarbeiter auf.");
                    }
                    else
                    {
                        myWordText.Platzhalter.Add("SatzAusführungstermin_oder_Netzausbau", "Um Ihren Ausführungstermin und einen reibungslosen Ablauf zu planen, ist ein zeitlicher Vorlauf von ca. 8 Wochen notwendig. Bitte nehmen Sie rechtzeitig Kontakt mit unserem Servicepartner auf.");
                    }
                }
                else
                {
                    myWordText.Platzhalter.Add("SatzAusführungstermin_oder_Netzausbau", "Bitte beachten Sie, dass die Anschlusserstellung nur im Zusammenhang des weiteren Netzausbaues stattfinden kann. Über den genauen Ausführungstermin werden wir Sie selbstverständlich rechtzeitig informieren.");
                }
            }

            // Ausgabe im Direktfenster zum Debugging
            foreach (var _dict in myWordText.Platzhalter)
            {
                Console.WriteLine(_dict.Key + " >>> " + _dict.Value);
            }

            // Fills the template's placeholders into export_file; on failure only a message is
            // shown and no protocol is written.
            if (!myWordText.Wd_ErsetzeTextmarken(vorlage_file, export_file))
            {
                SYVELIO.MeldungsFenster.Zeigen("Platzhalter nicht ersetzt!");
                return false;
            }
            // Dokuverwaltung
            DokuVerwg dokuverw = new DokuVerwg(dbAnmeldung, "");
            // The title is NameInDokuVwg followed by day, month and year without leading zeros,
            // separated by dots; the document is linked to the offer through the ID column.
            dokuverw.SetzeParameter(export_file.FullName,
                NameInDokuVwg + "_" + DateTime.Now.Day + "." + DateTime.Now.Month + "." + DateTime.Now.Year,
                "[Angebot: Id " + angebotsid.ToString() + "]",
                "Angebote HA > Kontakte", "Projekt", "", "ID", angebotsid.ToString(), "");
            dokuverw.schiebeDokumentInDokumentenverwaltung();

            // Word öffnen
            //-------------
            object missingValue = System.Type.Missing;
            var wdApp = new Microsoft.Office.Interop.Word.ApplicationClass();
            Microsoft.Office.Interop.Word.Documents wdDocs = wdApp.Documents;
            {
                object filename = export_file.FullName;
                // Documents.Add uses the export file as the template of a new, unsaved document,
                // so Word shows a copy rather than the filed file itself.
                Microsoft.Office.Interop.Word.Document wdDoc = wdDocs.Add(ref filename, ref missingValue, ref missingValue, ref missingValue);
                if (Allgemein.SindWirBeiSYVELIO()) wdApp.Visible = true;
                // Word is made visible in every case before true is returned.
                wdDoc.Application.Visible = true;
            }
            return true;
        }
    }
}
