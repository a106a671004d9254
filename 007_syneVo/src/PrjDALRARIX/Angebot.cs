/*
 * Fills a set of Word templates with values from addresses, gas work data, commissioning and
 * billing fields. It then merges the filled copies into one document with page breaks and a
 * footer, and hands the result to document management. SchreibeDokument drives the run:
 * ErstelleAllgemeinePlatzhalter builds one placeholder map shared by all templates,
 * PasseDiePlatzhalterAnsSchriftstückAn extends a per-template copy of it, and AngebotNachDokuVwg
 * files the merged file. Progress and errors go to the Meldungsliste log, which SchreibeDokument
 * resets at its start. The integer AngebotOderArbeitsauftrag selects the signature offsets, the
 * filing folder and the label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Text.RegularExpressions;
using SYVELIO;

using Hausanschlussangebote;
using Ionic.Zip;
using LanlaNix;
using MoRE;
using System.Xml.Linq;
using System.ServiceModel.Description;
using Microsoft.Office;

namespace PrjDALRARIX
{
    /// <summary>
    /// Hier werden die Formulare erzeugt, abgespeichert und an die Dokumentenverwaltung übergeben
    /// </summary>
    public class Angebot : Protokollierung
    {
        /// <summary>
        /// Hier werden die Formulare erzeugt, abgespeichert und an die Dokumentenverwaltung übergeben
        /// </summary>
        /// <param name="Adressen"></param>
        /// <param name="gewgas_neu"></param>
        /// <param name="schriftstuecke"></param>
        /// <param name="inbetriebnahme"></param>
        /// <param name="abrechnung"></param>
        /// <param name="sbBems"></param>
        /// <param name="projekt"></param>
        public bool SchreibeDokument(Dictionary<string, Hausanschlussangebote.Adresse_Angebote_neu> Adressen, GewerkGas gewgas_neu, Schriftstuecke schriftstuecke,
            Dictionary<string, Feld_DALRARIX> inbetriebnahme, Dictionary<string, Feld_DALRARIX> abrechnung, StringBuilder[] sbBems, Projekt projekt, int angi, int AngebotOderArbeitsauftrag, string Kunde)
        {
            // The whole run sits in one try block, so any exception from placeholder building,
            // Word processing, merging or filing ends in the error window and false. The filled
            // single files are deleted only after filing succeeded, so on every failure path they
            // stay on disk.
            try
            {
                // A fresh log per call, so messages from an earlier run are not carried into this
                // one.
                Meldungsliste = new List<SYVELIO.Protokollierung.Ereignis>();
                Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "SchreibeDokument"));
                string ohnemitTiefbau;
                // Three-way wording from the project's earthworks flag: "nein" and "ja" map to a
                // fixed text, and any other value, null included, maps to the combined "ohne und
                // mit Tiefbau". ErstelleAllgemeinePlatzhalter compares against these exact texts.
                switch (projekt.TiefbauJaNein)
                {
                    case "nein": ohnemitTiefbau = "ohne Tiefbau"; break;
                    case "ja": ohnemitTiefbau = "mit Tiefbau"; break;
                    default: ohnemitTiefbau = "ohne und mit Tiefbau"; break;
                }
                Dictionary<string, string> platzhalter_allgemein = ErstelleAllgemeinePlatzhalter(
                    Adressen, projekt, gewgas_neu, schriftstuecke, inbetriebnahme,
                    abrechnung, sbBems, AngebotOderArbeitsauftrag, ohnemitTiefbau);
                // Schriftstücke mit Werten füllen
                foreach (FileInfo[] Schriftstueck in schriftstuecke.VorlagenVonNach)
                {
                    // Word-Platzhalter-Objekt für jedes Schriftstück aufmachen
                    SYVELIO.WordText wt = new SYVELIO.WordText();
                    // Werte für die Textmarken kommen von "ErstelleAllgemeinePlatzhalter"
                    foreach (var ph in platzhalter_allgemein)
                    {
                        // Copying entry by entry into this template's own WordText keeps
                        // per-template additions out of platzhalter_allgemein, so every template
                        // starts from the same general set. Add throws if the key already exists
                        // in wt.Platzhalter.
                        wt.Platzhalter.Add(ph.Key, ph.Value);
                    }
                    // Hier wird noch ergänzt, was außer der Reihe ersetzt werden muss - kommt drauf an welches Schriftstück es ist
                    wt.Platzhalter = PasseDiePlatzhalterAnsSchriftstückAn(Schriftstueck, wt.Platzhalter, gewgas_neu, abrechnung);
                    // Schriftstueck[0] is the template and Schriftstueck[1] the file the filled
                    // copy is written to. If replacing the bookmarks fails, the run stops at once
                    // with false and the cursor reset, leaving the files filled so far in place.
                    if (!wt.Wd_ErsetzeTextmarken(Schriftstueck[0], Schriftstueck[1]))
                    {
                        System.Windows.Forms.Cursor.Current = Cursors.Default;
                        return false;
                    }
                    // The signature file name is the planner's name or company with every space
                    // removed, with NVL supplying the fixed fallback name. Example: "A B" becomes
                    // "AB", so "AB.tif" is looked for in the Unterschriften folder one level above
                    // the first template's directory.
                    string Angebotname = Regex.Replace(SYVELIO.Allgemein.NVL(Adressen["Hausanschlussplaner"].BildeNamenOderFirma(), "ErikaBeispiel"), " ", "");
                    WordBild wb = new WordBild(new FileInfo(schriftstuecke.VorlagenVonNach.First()[0].DirectoryName + "\\..\\Unterschriften\\" + Angebotname + ".tif"));

                    // Auftragsnummer einsetzen,
                    // je nachdem, welches Dokument gerade ausgefüllt wird (Angebot, Auftragsbestätigung,...)
                    int offset_ani = 0;
                    // Mode 2 inserts no signature. For every other mode, offset_ani starts at 0
                    // and is raised by file-name checks before it is passed to
                    // WdErsetzeBildDurchBild with the image name "unterschrift".
                    if (AngebotOderArbeitsauftrag != 2)
                    {
                        Console.WriteLine("Schriftstueck " + Schriftstueck[0].Name + " " + Schriftstueck[1].Name);
                        if (AngebotOderArbeitsauftrag == 1)
                        {
                            // In mode 1, a template whose name contains
                            // "Komplettanschluss_und_FertigstVV_Auftrag" gets 2, one containing
                            // "Anschreiben" gets 1, and all others keep 0. The Komplettanschluss
                            // check runs first, so a name containing both texts gets 2.
                            if (Schriftstueck[0].Name.Contains("Komplettanschluss_und_FertigstVV_Auftrag"))
                            {
                                offset_ani = 2;
                            }
                            else if (Schriftstueck[0].Name.Contains("Anschreiben"))
                            {
                                offset_ani = 1;
                            }
                        }
                        else if (AngebotOderArbeitsauftrag == 0)
                        {
                            // Mode 0 raises the offset only for letters, to 1.
                            if (Schriftstueck[0].Name.Contains("Anschreiben"))
                            {
                                offset_ani = 1;
                            }
                        }
                        else if (AngebotOderArbeitsauftrag == 3 || (AngebotOderArbeitsauftrag == 4 && Schriftstueck[0].Name.Contains("sbestätigung")))
                        {
                            // Mode 3 uses 1 for every template. Mode 4 uses 1 only for names
                            // containing "sbestätigung" (this matches both "Auftragsbestätigung"
                            // and "auftragsbestätigung"); other mode-4 templates keep 0.
                            offset_ani = 1;
                        }
                        // A failed signature insert is only logged as an error with the file name;
                        // the template stays filled and the loop goes on.
                        try
                        {
                            wb.WdErsetzeBildDurchBild(Schriftstueck[1], "unterschrift", offset_ani);
                        }
                        catch (Exception ex)
                        {
                            Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, Schriftstueck[1].Name + "\r\nFehler beim Einsetzen der Unterschrift:" + ex.ToString(), true, true, 1));
                        }
                    }
                }

                // The merge target is a relative path, so it resolves against the process's
                // current directory; only the file name of AngebotSpeichernAls is used.
                FileInfo GesamtAngebotSpeichernInTemp = new FileInfo("..\\Dokumentenverwaltung\\Dokumente\\" + schriftstuecke.AngebotSpeichernAls.Name);

                List<FileInfo> NurDieNeuenDateien = new List<FileInfo>();
                // The filled files are collected in the order of VorlagenVonNach, which sets the
                // page order of the merged document.
                foreach (FileInfo[] Schriftstueck in schriftstuecke.VorlagenVonNach)
                {
                    NurDieNeuenDateien.Add(Schriftstueck[1]);
                    Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "NurDieNeuenDateienInTemp.Add(" + Schriftstueck[1].FullName + ")"));
                }
                Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "SYVELIO.WordText.FuegeWordDocszusammen_MitInterop\r\nmit\r\nSeitenumbruch: "
                    + schriftstuecke.VorlagenVonNach.First()[0].DirectoryName + "\\Seitenumbruch.docx\r\n und \r\n GesamtAngebotSpeichernInTemp: "
                    + GesamtAngebotSpeichernInTemp));
                // Page break, footer and logo files are all taken from the first template's
                // directory. An empty VorlagenVonNach therefore makes First() throw, and the outer
                // catch returns false.
                WordText.FuegeWordDocszusammen_MitInterop(NurDieNeuenDateien, new FileInfo(schriftstuecke.VorlagenVonNach.First()[0].DirectoryName + "\\Seitenumbruch.docx"),
                    GesamtAngebotSpeichernInTemp);
                // -----------Fußzeilen anfügen
                Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Fusszeile anfügen aus " + schriftstuecke.VorlagenVonNach.First()[0].DirectoryName + "\\FusszeilenLogo.png"));
                // The footer logo's Dimensionen and Einfügekoos are set to fixed values before it
                // is handed to the footer step.
                WordBild logo = new WordBild(new FileInfo(schriftstuecke.VorlagenVonNach.First()[0].DirectoryName + "\\FusszeilenLogo.png"));
                logo.Dimensionen = new int[] { 1, 1 };
                logo.Einfügekoos = new int[] { 1, 1 };
                Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Fußzeile anfügen:\r\n" + schriftstuecke.VorlagenVonNach.First()[0].DirectoryName + "\\Fusszeile.docx"));

                Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "GesamtAngebotSpeichernInTemp.FullName: " + GesamtAngebotSpeichernInTemp.FullName));

                // Fusszeile.docx and the logo are applied to the merged file by its full path,
                // after merging and before filing.
                WordText.FuegeFusszeileMitBildAnWorddokumentAn(schriftstuecke.VorlagenVonNach.First()[0].DirectoryName + "\\Fusszeile.docx",
                    GesamtAngebotSpeichernInTemp.FullName, logo);
                Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false,
                    "Dokument -> Dokumentenverwaltung mit GesamtAngebotSpeichernInTemp: " + GesamtAngebotSpeichernInTemp +
                    "\r\nAngebotOderArbeitsauftrag: " + AngebotOderArbeitsauftrag + "\r\nangi" + angi +
                    "\r\nKunde: " + Kunde));

                // Filing is the last step that can fail; on failure the single filled files are
                // kept and false is returned with the cursor reset.
                if (!AngebotNachDokuVwg(GesamtAngebotSpeichernInTemp, AngebotOderArbeitsauftrag, projekt, gewgas_neu, angi, Kunde))
                {
                    Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Fehler beiAngebotNachDokuVwg"));
                    System.Windows.Forms.Cursor.Current = Cursors.Default;
                    return false;
                }

                // Only the per-template filled copies are removed; the merged document is left to
                // document management.
                foreach (var item in NurDieNeuenDateien)
                {
                    item.Delete();
                }
            }
            catch (Exception ex)
            {
                // After any exception the error is shown and false is returned.
                SYVELIO.MeldungsFenster.ZeigeFehler("Fehler bei SchreibeDokument", ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Es werden die Platzhalter gemacht, die für alle Schriftstücke gleich sind. Die anderen werden dann schon hier gesetzt und in der Rückkehr mit Wert bestückt
        /// </summary>
        /// <param name="projekt"></param>
        private Dictionary<string, string> ErstelleAllgemeinePlatzhalter(Dictionary<string, Hausanschlussangebote.Adresse_Angebote_neu> Adressen,
            Projekt projekt, GewerkGas gewgas_neu, Schriftstuecke schriftstuecke, Dictionary<string, Feld_DALRARIX> inbetriebnahme,
             Dictionary<string, Feld_DALRARIX> abrechnung, StringBuilder[] sbBems, int AngebotOderArbeitsauftrag, string ohnemitTiefbau)
        {
            // Every entry below uses Add, so a repeated key throws. The catch then shows and logs
            // the error, and the method still returns the map filled up to that point, so
            // SchreibeDokument continues with a partial set.
            Dictionary<string, string> platzhalter_allgemein = new Dictionary<string, string>();
            try
            {
                platzhalter_allgemein.Add("StraßeOderGemarkungText", schriftstuecke.Ang_StraßeOderGemarkungText);
                platzhalter_allgemein.Add("StraßeOderGemarkung", schriftstuecke.Ang_StraßeOderGemarkung);
                platzhalter_allgemein.Add("OhneOderMitTiefbau", ohnemitTiefbau);
                // Only the two definite earthworks cases set a cross mark. With the combined
                // wording, neither XoTB nor XmTB exists in the map.
                switch (ohnemitTiefbau)
                {
                    case "ohne Tiefbau": platzhalter_allgemein.Add("XoTB", "X"); break;
                    case "mit Tiefbau": platzhalter_allgemein.Add("XmTB", "X"); break;
                }
                StringBuilder VertragspartnerAnschreiben = new StringBuilder();
                // Every line from AdrErstelleAnschrift gets a line break from AppendLine, the last
                // one included.
                foreach (string VPZeile in Adressen["Vertragspartner"].AdrErstelleAnschrift()) // Erzeugt je Zeile Anrede und Name, Straße, PLZ und Ort
                {
                    VertragspartnerAnschreiben.AppendLine(VPZeile);
                }
                platzhalter_allgemein.Add("VP_AnschreibenAdressfeld", VertragspartnerAnschreiben.ToString());

                StringBuilder SchriftverkehrAnschreiben = new StringBuilder();
                foreach (string SchriftverkehrZeile in Adressen["Schriftverkehr"].AdrErstelleAnschrift()) // Erzeugt je Zeile Anrede und Name, Straße, PLZ und Ort
                {
                    SchriftverkehrAnschreiben.AppendLine(SchriftverkehrZeile);
                }
                platzhalter_allgemein.Add("SV_AnschreibenAdressfeld", SchriftverkehrAnschreiben.ToString());

                platzhalter_allgemein.Add("SachbUnsereZeichen", "DALRARIX-EB");
                platzhalter_allgemein.Add("SachbBearbeiterIn", Adressen["Hausanschlussplaner"].BildeNamenOderFirma());
                platzhalter_allgemein.Add("SachbBearbeiterIn2", Adressen["Hausanschlussplaner"].BildeNamenOderFirma());
                platzhalter_allgemein.Add("SachbTelefon", Adressen["Hausanschlussplaner"].Tel1);
                platzhalter_allgemein.Add("SachbTelefax", Adressen["Hausanschlussplaner"].Fax1);
                platzhalter_allgemein.Add("SachbEMail", "hausanschluss@versorger.example");
                // The current culture's short date format is used here, as it is for AngebotDatum
                // and the filing label.
                platzhalter_allgemein.Add("AnschrDatum", DateTime.Now.ToShortDateString());
                // The project's validity text is used unless NVL substitutes "6 Monate".
                platzhalter_allgemein.Add("PH_GUELTIGKEITSDAUER", SYVELIO.Allgemein.NVL(projekt.Gueltigkeit_Angebot, "6 Monate"));

                // Die Projekt-Kopfzeile für das Dokument
                string AnschreibenAdresseKundenanlage = projekt.ProjektKopfzeile(gewgas_neu.GewerksdatenGas.Gewerksdatenliste["Gebietsname"].Wert_dereferenziert);
                // NameDerSanierStraße exists only for the area type "Verdichtungsgebiet". A name
                // matching "raße", such as "Hauptstraße", becomes "die Hauptstraße"; any other
                // name is used as it is.
                if (gewgas_neu.GewerksdatenGas.Gewerksdatenliste["Gebietstyp"].Wert_dereferenziert == "Verdichtungsgebiet")
                {
                    if (Regex.IsMatch(gewgas_neu.GewerksdatenGas.Gewerksdatenliste["Gebietsname"].Wert_dereferenziert,"raße"))
                    {
                        // Gebietsname = Straße
                        platzhalter_allgemein.Add("NameDerSanierStraße", "die " + gewgas_neu.GewerksdatenGas.Gewerksdatenliste["Gebietsname"].Wert_dereferenziert);
                    }
                    else
                    {
                        // Gebietsname != Straße
                        platzhalter_allgemein.Add("NameDerSanierStraße", gewgas_neu.GewerksdatenGas.Gewerksdatenliste["Gebietsname"].Wert_dereferenziert);
                    }
                }

                // The same project header line feeds AnschreibenAdresseKundenanlage,
                // AnschreibenAdresseKundenanlage2 and, further down, Abnahmestelle.
                platzhalter_allgemein.Add("AnschreibenAdresseKundenanlage", AnschreibenAdresseKundenanlage);
                platzhalter_allgemein.Add("AnschreibenAdresseKundenanlage2", AnschreibenAdresseKundenanlage);
                platzhalter_allgemein.Add("VP_AnschreibenAnrede", Adressen["Vertragspartner"].BildeAnredeFuerAnschreiben());
                platzhalter_allgemein.Add("SV_AnschreibenAnrede", Adressen["Schriftverkehr"].BildeAnredeFuerAnschreiben());
                // Tip - hier kann auch eine Umbenennung vorgenommen werden 
                platzhalter_allgemein.Add("Sondertexte", SYVELIO.Allgemein.NVL(sbBems[0].ToString().TrimEnd(), ""));

                // The waiting-time sentence is written only with earthworks and for any area type
                // other than "Erweiterungsgebiet"; otherwise the key holds empty text. Example:
                // WartezeitInWochen 12 gives "... etwa 12 Wochen beträgt." enclosed in line
                // breaks.
                if (ohnemitTiefbau=="mit Tiefbau" && gewgas_neu.GewerksdatenGas.Gewerksdatenliste["Gebietstyp"].Wert_dereferenziert != "Erweiterungsgebiet")
                {
                    platzhalter_allgemein.Add("WarteZeitSatz", "\r\nBitte beachten Sie, dass die aktuelle Wartezeit zurzeit etwa " + projekt.WartezeitInWochen + " Wochen beträgt.\r\n");
                }
                else
                {
                    platzhalter_allgemein.Add("WarteZeitSatz", "");
                }

                platzhalter_allgemein.Add("VPAnschreiben1Zeile", Adressen["Vertragspartner"].NameAdrIn1Zeile());
                platzhalter_allgemein.Add("SVAnschreiben1Zeile", Adressen["Schriftverkehr"].NameAdrIn1Zeile());
                platzhalter_allgemein.Add("VPNachnameUndVorname", SYVELIO.Allgemein.NVL(Adressen["Vertragspartner"].BildeNamenOderFirma(), ""));
                platzhalter_allgemein.Add("VPStrasseUndHausnummer", SYVELIO.Allgemein.NVL(Adressen["Vertragspartner"].Strasse + " " + Adressen["Vertragspartner"].HNr, ""));
                platzhalter_allgemein.Add("VPPLZUndOrt", SYVELIO.Allgemein.NVL(Adressen["Vertragspartner"].PLZ + " " + Adressen["Vertragspartner"].Gemeinde, ""));
                platzhalter_allgemein.Add("VPTel1", SYVELIO.Allgemein.NVL(Adressen["Vertragspartner"].Tel1, ""));
                // The second phone prefers the mobile number. Tel2 is used only when Handy1 equals
                // the empty string.
                if (Adressen["Vertragspartner"].Handy1 != "")
                {
                    platzhalter_allgemein.Add("VPTel2", SYVELIO.Allgemein.NVL(Adressen["Vertragspartner"].Handy1, ""));
                }
                else
                {
                    platzhalter_allgemein.Add("VPTel2", SYVELIO.Allgemein.NVL(Adressen["Vertragspartner"].Tel2, ""));
                }
                platzhalter_allgemein.Add("VPFax", SYVELIO.Allgemein.NVL(Adressen["Vertragspartner"].Fax1, ""));
                platzhalter_allgemein.Add("VPEMail", SYVELIO.Allgemein.NVL(Adressen["Vertragspartner"].EMail1, ""));
                platzhalter_allgemein.Add("LageInfoName", "Lageinfo - Platzhalter ist noch nicht belegt!");
                platzhalter_allgemein.Add("Landkreis", gewgas_neu.GewerksdatenGas.Gewerksdatenliste["Landkreis"].Wert_dereferenziert);
                // "keine Besonderheit" is rewritten to "-" in the field itself, not just in the
                // map. The change stays in gewgas_neu after the call and also reaches that field's
                // own bookmark in the Gewerksdatenliste loop below.
                if (gewgas_neu.GewerksdatenGas.Gewerksdatenliste["Strassenklassifizierung"].Wert_dereferenziert == "keine Besonderheit")
                { gewgas_neu.GewerksdatenGas.Gewerksdatenliste["Strassenklassifizierung"].Wert_dereferenziert = "-"; }
                platzhalter_allgemein.Add("Strassenklass", gewgas_neu.GewerksdatenGas.Gewerksdatenliste["Strassenklassifizierung"].Wert_dereferenziert);
                // The building street falls back to the area name when NVL returns its "leer"
                // fallback for the project's street.
                if (SYVELIO.Allgemein.NVL(projekt.Strasse, "leer") == "leer")
                {
                    platzhalter_allgemein.Add("GebStrasse", gewgas_neu.GewerksdatenGas.Gewerksdatenliste["Gebietsname"].Wert_dereferenziert);
                }
                else
                {
                    platzhalter_allgemein.Add("GebStrasse", projekt.Strasse);
                }
                platzhalter_allgemein.Add("GebHausnummer", projekt.HNr);
                platzhalter_allgemein.Add("GebPLZ", projekt.PLZ);
                platzhalter_allgemein.Add("GebFlstNr", projekt.Flurstücke_kommagetrennt);
                platzhalter_allgemein.Add("GebGemeinde", projekt.Gemeinde);
                platzhalter_allgemein.Add("FlstGemarkung", projekt.Gemarkung_Flst);
                platzhalter_allgemein.Add("Abnahmestelle", AnschreibenAdresseKundenanlage);
                platzhalter_allgemein.Add("GebGemeinde2", projekt.Gemeinde);

                // Textmarken, aber mit anderem Namen (liest sich wegen verschachtelter Texte sonst nur schwer)
                foreach (Feld_DALRARIX Textmarke in inbetriebnahme.Values)
                {
                    // Commissioning and billing fields enter under their Word bookmark names, not
                    // their dictionary keys. These adds have no try of their own, so a name clash
                    // ends the method through the outer catch.
                    platzhalter_allgemein.Add(Textmarke.TextmarkennameInWord, Textmarke.Wert_dereferenziert);
                }
                foreach (Feld_DALRARIX Textmarke in abrechnung.Values)
                {
                    platzhalter_allgemein.Add(Textmarke.TextmarkennameInWord, Textmarke.Wert_dereferenziert);
                }
                // Textmarken mit ihrem Namen
                foreach (Feld_DALRARIX Gewerksdatenfeld in gewgas_neu.GewerksdatenGas.Gewerksdatenliste.Values)
                {
                    // Each gas work field has its own try, so a duplicate bookmark name or a
                    // failing frequency conversion skips only that field or its extra copies, and
                    // the loop goes on.
                    try
                    {
                        platzhalter_allgemein.Add(Gewerksdatenfeld.TextmarkennameInWord, Gewerksdatenfeld.Wert_dereferenziert);
                        // A frequency n above 1 adds n-1 numbered copies with the same value.
                        // Example: bookmark "Kreuz" with frequency 3 gives "Kreuz", "Kreuz1" and
                        // "Kreuz2"; frequency 1 adds only "Kreuz". A value beyond the Int16 range
                        // throws and is swallowed here.
                        if (Convert.ToInt16(
                            SYVELIO.Allgemein.NVL(Gewerksdatenfeld.TextmarkenhäufigkeitInWord.ToString(), "1")
                                ) > 1)
                        {
                            // Für jedes Kreuz3 in der Textmarke die Textmarke noch einmal erstellen - dann braucht die Feldinhaltstabelle nur einen Wert
                            for (int i = 1; i <= Gewerksdatenfeld.TextmarkenhäufigkeitInWord - 1; i++)
                            {
                                platzhalter_allgemein.Add(Gewerksdatenfeld.TextmarkennameInWord + i.ToString(), Gewerksdatenfeld.Wert_dereferenziert);
                            }
                        }

                    }
                    catch
                    {
                    }
                }
                // The space is appended to the caller's StringBuilder, so sbBems[1] stays changed
                // after the call.
                if (sbBems[1].Length == 0) { sbBems[1].Append(" "); } // die Textmarke braucht in jedem Fall einen Wert
                platzhalter_allgemein.Add("BemerkungenTexte", sbBems[1].ToString().TrimEnd());
                platzhalter_allgemein.Add("AngebotDatum", DateTime.Now.ToShortDateString());

                // The earthworks leaflet line is added only for "ohne Tiefbau"; in the other cases
                // the key is absent.
                if (ohnemitTiefbau == "ohne Tiefbau")
                {
                    platzhalter_allgemein.Add("AnlageTiefbauHinweis", "3. Merkblatt Tiefbau"); // wird nur gefüllt, wenn kein Tiefbau ist
                }
                platzhalter_allgemein.Add("Leitungsart", schriftstuecke.AB_AnschrLeitungsart);
                string Ansprechpartnersatz = "";
                // With a contact surname, the sentence is built from salutation, name, the company
                // (unless it contains "DALRARIX") and a phone number, preferring Handy1 over Tel1.
                // Without either phone, the phone clause is left out. The e-mail keys get a
                // lead-in and the address followed by a full stop.
                if (SYVELIO.Allgemein.NVL(Adressen["Ansprechpartner für Kunde"].Nachname1, "") != "")
                {
                    Ansprechpartnersatz = "Bei Rückfragen zur Terminierung steht Ihnen " + Adressen["Ansprechpartner für Kunde"].Anrede1 +
                        " " + Adressen["Ansprechpartner für Kunde"].BildeNamenOderFirma() + " ";
                    // The company is named only when it does not contain "DALRARIX".
                    if (!Adressen["Ansprechpartner für Kunde"].Firma1.Contains("DALRARIX"))
                    {
                        Ansprechpartnersatz += "von der Firma " + Adressen["Ansprechpartner für Kunde"].Firma1 + " ";
                    }
                    if (SYVELIO.Allgemein.NVL(Adressen["Ansprechpartner für Kunde"].Handy1, "") != "")
                    {
                        Ansprechpartnersatz += "unter der Telefonnummer " + Adressen["Ansprechpartner für Kunde"].Handy1 + " ";
                    }
                    else if (SYVELIO.Allgemein.NVL(Adressen["Ansprechpartner für Kunde"].Tel1, "") != "")
                    {
                        Ansprechpartnersatz += "unter der Telefonnummer " + Adressen["Ansprechpartner für Kunde"].Tel1 + " ";
                    }
                    Ansprechpartnersatz += "gerne zur Verfügung.";

                    platzhalter_allgemein.Add("AnspRueckfrageSatz", Ansprechpartnersatz);
                    platzhalter_allgemein.Add("AnspEMailSatz", "Die E-Mail-Adresse lautet: ");
                    platzhalter_allgemein.Add("AnspEMail", Adressen["Ansprechpartner für Kunde"].EMail1+".");
                }
                else
                {
                    // Without a contact person, the text depends on the area type. Outside
                    // "Erweiterungsgebiet" it names the current year plus one as the earliest
                    // build year, and the e-mail keys are set to empty text.
                    if (gewgas_neu.GewerksdatenGas.Gewerksdatenliste["Gebietstyp"].Wert_dereferenziert == "Erweiterungsgebiet")
                    {
                        Ansprechpartnersatz = "Sobald ein konkretes Baufenster für die Ausführung der Baumaßnahme feststeht, werden wir Sie kontaktieren.";
                    }
                    else
                    {
                        Ansprechpartnersatz = "Der Hausanschluss wird frühestens " + (DateTime.Now.Year + 1).ToString() +
                            " gebaut. Sobald ein konkretes Baufenster für die Ausführung der Baumaßnahme feststeht, werden wir Sie kontaktieren. ";
                    }
                    platzhalter_allgemein.Add("AnspRueckfrageSatz", Ansprechpartnersatz);
                    platzhalter_allgemein.Add("AnspEMailSatz", "");
                    platzhalter_allgemein.Add("AnspEMail", "");
                }


            }
            catch (Exception ex)
            {
                // Picks the last non-empty key the enumeration yields, so the message shows how
                // far filling got before the exception.
                string zuletztDrin = "";
                foreach (string s in platzhalter_allgemein.Keys)
                {
                    if (s != "") { zuletztDrin = s; }
                }
                // The cursor is reset before the error window opens.
                Cursor.Current = Cursors.Default;
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Ersetzen der Platzhalter in Datei " +
                    "\n\n(letzter übernommener Platzhalter: " + zuletztDrin + ")\n------------------------\n" + ex.ToString());
                Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Fehler beim Ersetzen der Platzhalter in Datei " +
                    "\n\n(letzter übernommener Platzhalter: " + zuletztDrin + ")\n------------------------\n" + ex.ToString(), true, true, 1));
            }
            finally {
                // Runs on success and on error alike, so this entry also follows an error entry in
                // the log.
                Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Ersetzen der Platzhalter erledigt",true,true,1));
            }
            return platzhalter_allgemein;
        }

        /// <summary>
        /// Ergänzt die Platzhalter, die vom jeweiligen Schriftstück abhängen (Kopie für, Unterschrift, Kostenblöcke)
        /// </summary>
        private Dictionary<string, string> PasseDiePlatzhalterAnsSchriftstückAn(FileInfo[] Schriftstueck, Dictionary<string, string> platzhalter_allgemein,
            GewerkGas gewgas_neu, Dictionary<string, Feld_DALRARIX> abrechnung)
        {
            // Works on the per-template copy handed in by SchreibeDokument, so the leading space
            // is added once per template and never piles up across templates. An absent or empty
            // value is left alone.
            if (platzhalter_allgemein.ContainsKey("AnschreibenGebietName") && platzhalter_allgemein["AnschreibenGebietName"] != "")
            {
                platzhalter_allgemein["AnschreibenGebietName"] = " " + platzhalter_allgemein["AnschreibenGebietName"];
            }
            // Order matters: a name containing both "Anschreiben" and "DALRARIX" is treated as a
            // letter. "irma" matches "Firma" and "firma".
            if (Schriftstueck[1].Name.Contains("Anschreiben"))
            {
                // Letters get only the signature key, with no KopieFuer or Unterschriftx.
                platzhalter_allgemein.Add("UnterschriftAnschreiben", "UnterschriftAnschreiben");
            }
            else if (Schriftstueck[1].Name.Contains("DALRARIX"))
            {
                // The checks run in order, so a name with both "Anschreiben" and "DALRARIX" is
                // handled as a letter, and "EBT" is tested only when "DALRARIX" is absent.
                platzhalter_allgemein.Add("KopieFuer", "DALRARIX");
                platzhalter_allgemein.Add("Unterschriftx", "UnterschriftDALRARIX");
            }
            else if (Schriftstueck[1].Name.Contains("EBT"))
            {
                platzhalter_allgemein.Add("KopieFuer", "DALRARIX-EB");
                platzhalter_allgemein.Add("Unterschriftx", "UnterschriftEB");
            }
            else if (Schriftstueck[1].Name.Contains("irma"))
            {
                // The company copy names the firm from the Firma_Rohrbau field, or "Fremdfirma"
                // when NVL yields empty text.
                string FirmaRohrbau = gewgas_neu.GewerksdatenGas.Gewerksdatenliste["Firma_Rohrbau"].Wert_dereferenziert;
                if (SYVELIO.Allgemein.NVL(FirmaRohrbau, "") != "")
                {
                    platzhalter_allgemein.Add("KopieFuer", FirmaRohrbau);
                }
                else
                {
                    platzhalter_allgemein.Add("KopieFuer", "Fremdfirma");
                }
                platzhalter_allgemein.Add("Unterschriftx", "UnterschriftFirma");
            }
            else
            {
                // Any template not matched above is treated as the customer's copy.
                platzhalter_allgemein.Add("KopieFuer", "den Kunden");
                platzhalter_allgemein.Add("Unterschriftx", "UnterschriftKunde");
            }
            // Für die Firma werden die Kosten nicht angezeigt
            if (Schriftstueck[1].Name.Contains("irma"))
            {
                // Company copies blank AKEuroBlock, every gas work field whose group contains
                // "osten", and every billing field. The indexer overwrites or adds the key, so
                // unlike Add it never throws on an existing key.
                platzhalter_allgemein["AKEuroBlock"] = "";
                foreach (Feld_DALRARIX Gewerksdatenfeld in gewgas_neu.GewerksdatenGas.Gewerksdatenliste.Values)
                {
                    if (Gewerksdatenfeld.Gruppe.Contains("osten"))
                    {
                        platzhalter_allgemein[Gewerksdatenfeld.TextmarkennameInWord] = "";
                    }
                    // The billing loop sits inside the field loop, so billing fields are blanked
                    // once per gas work field. The outcome equals blanking them once, but with an
                    // empty Gewerksdatenliste they are not blanked at all.
                    foreach (Feld_DALRARIX Abrechnungsfeld in abrechnung.Values)
                    {
                        platzhalter_allgemein[Abrechnungsfeld.TextmarkennameInWord] = "";
                    }
                }
            }
            // Returns the same dictionary object it received, now extended.
            return platzhalter_allgemein;
        }

        /// <summary>
        /// Angebot oder Arbeitsaufträge mit den erstellten Links in die Dokumentenverwaltung geben
        /// </summary>
        public bool AngebotNachDokuVwg(FileInfo DokuFuerDokuVwg, int AngebotOderArbeitsauftrag, Projekt projekt, GewerkGas gewgas, int angi, string Kunde)
        {
            SYVELIO.Datenbankfunktionen.DokuVerwg enDokuVwg = new SYVELIO.Datenbankfunktionen.DokuVerwg(Kunde, "");
            string AngBezeichner = " ";
            string DV_Ordner = " ";
            // Only the exact extension ".pdf" adds " (pdf) ", since the comparison is
            // case-sensitive. The mode then puts a fixed word in front and picks the folder.
            // Example: mode 1 with a .docx gives "Angebot vom <short date> (Projekt <number>)" in
            // folder "Angebot", and mode 2 files into "Arbeitsaufträge".
            if (DokuFuerDokuVwg.Extension == ".pdf") { AngBezeichner = " (pdf) "; }
            switch (AngebotOderArbeitsauftrag)
            {
                case 1:
                    AngBezeichner = "Angebot" + AngBezeichner;
                    DV_Ordner = "Angebot";
                    break;
                case 2:
                    AngBezeichner = "Aufträge" + AngBezeichner;
                    DV_Ordner = "Arbeitsaufträge";
                    break;
                case 3:
                    AngBezeichner = "Auftragsbestätigung" + AngBezeichner;
                    DV_Ordner = "Angebot";
                    break;
                case 4:
                    AngBezeichner = "Auftragsbestätigung und Arbeitsaufträge " + AngBezeichner;
                    DV_Ordner = "Angebot";
                    break;
                // Any other mode, 0 included, replaces the label with projekt.Bezeichner, drops
                // the pdf marker and leaves the folder as a single space.
                default:
                    AngBezeichner = projekt.Bezeichner;
                    break;
            }
            // The project number comes from Wert_original, while the other gas work values here
            // use Wert_dereferenziert.
            AngBezeichner += "vom " + DateTime.Now.Date.ToShortDateString() +" (Projekt "+ gewgas.GewerksdatenGas.Gewerksdatenliste["Projektnummer"].Wert_original+")";
            Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false,"Dokument für die Dokumentenverwaltung: " + AngBezeichner +
                "\r\nDokuVwgOrdner: " + DV_Ordner));
            // Passes, in this order: the file name, the label, the project path, the project ID
            // with every single quote stripped, the folder, an empty string, the text "ID_PROJEKT"
            // with angi, and a description naming angi, the area type and the order type.
            enDokuVwg.SetzeParameter(DokuFuerDokuVwg.Name.ToString(),
               AngBezeichner,
               projekt.Bezeichnerpfad,
               Regex.Replace(projekt.ID_Projekttabelle_in_UDV, "'", ""),
             DV_Ordner,
                 "",
               "ID_PROJEKT",
               angi.ToString(),
              "Projekt " + angi.ToString() + ", " + gewgas.GewerksdatenGas.Gewerksdatenliste["Gebietstyp"].Wert_dereferenziert +
              ", Auftragsart: " + gewgas.GewerksdatenGas.Gewerksdatenliste["Auftragsart"].Wert_dereferenziert
               );
            // Status is read only after the move. Both branches first copy the document
            // management's own messages into this log, so its details come before the summary
            // entry.
            enDokuVwg.schiebeDokumentInDokumentenverwaltung();
            if (!enDokuVwg.Status)
            {
                Meldungsliste.AddRange(enDokuVwg.Meldungsliste);
                Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(true, "Fehler beim Verschieben des Dokuments " + DokuFuerDokuVwg.Name.ToString() + " in die Dokumentenverwaltung"));
                // Status is false in this branch, so the caller stops and keeps the single filled
                // files.
                return enDokuVwg.Status;
            }
            else
            {
                Meldungsliste.AddRange(enDokuVwg.Meldungsliste);
                Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(false, "Verschieben des Dokuments " + DokuFuerDokuVwg.Name.ToString() + " in die Dokumentenverwaltung erfolgreich"));
                return true;
            }
        }
    }
}
