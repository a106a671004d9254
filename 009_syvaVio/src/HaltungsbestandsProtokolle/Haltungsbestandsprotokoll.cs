/*
 * Reads a named parameter set, its column and header definitions and the inspection conditions
 * from an SQLite database, and writes one PDF per inspection. Each PDF has a framed header block
 * on the first page, a MigraDoc table of the shown conditions split over as many pages as needed,
 * position symbols drawn with PDFsharp, and a footer. SQLite.Protokollerstellen loads the
 * Parametersatz once and shares it with a fresh Haltungsbestandsprotokoll per inspection.
 * Schreiben first lays the whole table out on a throwaway page to measure it, then fills real
 * pages from that template through TabelleEinfügen and the InOutRest cursor.
 * PdfsConcattenUndAnzeigen merges PDFs with equal TrennerKennung.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Data.SQLite;
using System.Reflection;
using System.Text;
using System.Diagnostics;

using MigraDoc.DocumentObjectModel;
using MigraDoc.DocumentObjectModel.Tables;
using MigraDoc.Rendering;

using PdfSharp;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using PdfSharp.Drawing;


using SYVELIO;
using syvaVio.HaltungsbestandsProtokolle;

namespace syvaVio.HaltungsbestandsProtokolle
{
    /// <summary>
    /// One instance renders one inspection. It owns one Ausgabedokument, which Schreiben
    /// reinitialises through Anlegen, and one Parametersatz, which Protokollerstellen replaces with
    /// the run's shared set before Schreiben is called. _status and Meldungsliste come from the
    /// Protokollierung base.
    /// </summary>
    public class Haltungsbestandsprotokoll:SYVELIO.Protokollierung
    {
        private Ausgabedokument _dokument;      //Externe Felder
        private Parametersatz _parametersatz = new Parametersatz(); //Für diese Instanz von Haltungsbestandsprotokoll ist immer nur ein Parametersatz gültig, der dann auf alle vorhandenen Dokumente angewendet wird

        /// <summary>
        /// The Ausgabedokument gets a back-reference to this report so that its nested pages can
        /// reach ParameterSatz and Ausgabe_Dokument. It has no file, margins or PdfDocument until
        /// Schreiben calls Anlegen and PdfAnlegen.
        /// </summary>
        public Haltungsbestandsprotokoll()
        {
            _status = true; //Wird auf false gesetzt, wenn Check oder Schreiben fehlschlagen
            _dokument = new Ausgabedokument(this);
            
        }
        public Parametersatz ParameterSatz { get => _parametersatz; set => _parametersatz = value; }
        public Ausgabedokument Ausgabe_Dokument { get => _dokument; set => _dokument = value; }

        //zustandsdaten und renderer gehen im aufruf mit rein, spalten und para können intern rein gegeben werden
        //rückgabe _dokument
        public Ausgabedokument Schreiben(HaltungUndInspektion haltung, string PfadGrafiken, int grafzahl)
        {
            

            // Schreiben works in two passes. The measuring pass renders the full table on a page
            // that is then dropped. The writing pass spreads the measured rows over real pages.
            // The same _dokument object is returned on every path, so callers tell success from
            // Status_Extern, which is false whenever the method returns before saving.
            Meldungsliste.Add(new Ereignis(false, "Haltung " + haltung.NUMMER, false, true, 1));



            // Year, month and day are joined with underscores without zero padding, so a
            // single-digit month or day gives a single digit in the file name.
            string DatumTag = System.DateTime.Now.Year.ToString() + "_" + System.DateTime.Now.Month.ToString() + "_" + System.DateTime.Now.Day.ToString();

            // The measuring pass gets its own name from the date, grafzahl and a new Guid. Anlegen
            // at the writing pass replaces PdfDatei before the only Save in this method, so
            // nothing is written under this name here.
            _dokument.Anlegen(PfadGrafiken + DatumTag + "_X" + grafzahl.ToString() + "X" + "_Bestandsgrafik_" + System.Guid.NewGuid().ToString() + ".pdf",ParameterSatz);  //Varianten mit und ohne Guid
            // The line number becomes the grouping key. PdfsConcattenUndAnzeigen sorts by it and
            // merges consecutive documents with the same key into one PDF.
            _dokument.TrennerKennung = haltung.NUMMER;

            // Grafik.ÄußererZeichenbereich moves the drawing area this far out on both sides. With
            // a left margin of 50 and a right margin of 40 on a 595-wide page, the area starts at
            // 44 and is 595 - 50 - 40 + 12 = 517 wide.
            _dokument.Kopf_Puffer = 6;

            Meldungsliste.Add(new Ereignis(false, "Stationen vor dem Entfernen der nicht anzuzeigenden Stationen:\r\n" + haltung.Zustände.Count.ToString(), false, true, 1));

            //Nur anzuzeigende Zustände übernehmen
            List<HaltungUndInspektion.Zustand> SubSetDarzustellenderZustände = (from x in haltung.Zustände.Values
                                                                                where x.DARSTELLUNG_ZUSTAND_ANZEIGEN == "0"
                                                                                select x).ToList();
            // The subset is materialised with ToList before anything is removed, because removing
            // from haltung.Zustände while the query still enumerates its Values would throw.
            // Conditions with DARSTELLUNG_ZUSTAND_ANZEIGEN "0" are removed from the caller's
            // dictionary itself, so every later step and the caller see only the displayed rows.
            foreach (HaltungUndInspektion.Zustand z in SubSetDarzustellenderZustände)
                haltung.Zustände.Remove(z.ID_GUID);
            // Copied so that the spare row added later by TabelleEinfügen comes last and does not
            // take the place of a removed condition.
            haltung.Zustände = haltung.Zustände.ToDictionary(x => x.Key, x => x.Value);

            Meldungsliste.Add(new Ereignis(false, "Stationen nach dem Entfernen der nicht anzuzeigenden Stationen:\r\n" + haltung.Zustände.Count.ToString(), false, true, 1));


            // With nothing left to show, the document goes back with Status_Extern false and no
            // PDF. PdfsConcattenUndAnzeigen filters such documents out before merging.
            if (haltung.Zustände.Count == 0)
            {
                Meldungsliste.Add(new Ereignis(true, "Es gibt keine darzustellenen Stationen zu Haltung " +
                    haltung.NUMMER + "," +
                    "\r\nInspektion " + haltung.ID_GUID_INSPEKTION, true, true, 1));
                _dokument.Status_Extern = false;
                return _dokument;
            }



            // Check der Zustände der Haltung, sortieren, ermitteln Symbolfarben.
            if (!haltung.ZuständeVorbereiten(ParameterSatz))
            {
                // Same early exit as for an empty list. PdfDatei still holds the measuring-pass
                // name, and no PDF exists for this inspection.
                _dokument.Status_Extern = false;
                return _dokument;
            }


            // This is the PdfDocument of the measuring pass. A page must exist in it before a
            // Seite is built, because the Seite constructor looks up its PdfPage by index.
            _dokument.PdfAnlegen(1000);  //anlegen der eigentlichen PDF


            // The header flag is set, but SchreibeKopp is not called on this page. The header
            // position therefore stays at Y 0, and the drawing area starts at the top margin,
            // which gives the measured table the full page height.
            _dokument.SeiteHinzufügen_pdf_und_SYVELIO(0, true, haltung.Attribute_Kopf);


            // The whole table is built and rendered once here. This sets the column widths in
            // SpaltenDict, the header and shaft row heights, the symbol column position and each
            // condition's MigraZeilenHöhe, all of which the writing pass reuses.
            if (!_dokument.DokSeiten[0].TabellenFormatierungMigraErmitteln(haltung, this, ParameterSatz.SpaltenDict))  //Die statische Tabelle anlegen, lässt noch Platz auf einer Seite für den Kopp
            {
                _dokument.Status_Extern = false;
                return _dokument;
            }


            // TempTabelle is the layout template for every real page. It holds the fully built
            // MigraTable, the two fixed row heights and PosSpaltenPosition/PosSpaltenBreite.
            // TabelleEinfügen clones its table for each page and never changes the template rows.
            Ausgabedokument.Seite.LayoutTabelle TempTabelle = _dokument.DokSeiten[0].Tabelle_Layout;  //Da temporäre Tabellen angelegt werden, müssen die linke Position und lage der Spalten zu id Grafiksymbolen gemerkt werden
            


            // seitenIndex indexes DokSeiten and the PDF pages together. lfdSeite counts
            // TabelleEinfügen calls on the current page. minZeile holds the first condition index
            // of the current page.
            int seitenIndex = 0;
            int lfdSeite = 1;
            int minZeile = 0;


          
            // The measuring Seite is dropped from the list. Its PdfDocument is replaced by
            // PdfAnlegen just below and is never saved, so the writing pass starts again at page
            // index 0.
            _dokument.DokSeiten.RemoveAt(0);
            
            int i = 1;
            // Every character other than an ASCII letter, a digit or a vertical bar becomes "_".
            // For example, a line number "R 12.3" yields "R_12_3", followed by "__" and the
            // inspection date with any " 00:00:00" time part removed.
            string Zellenwert = System.Text.RegularExpressions.Regex.Replace(haltung.HALTUNGSNUMMER + "__" + haltung.HI104_INSPEKTIONSDATUM.Replace(" 00:00:00", ""), "[^a-zA-Z|\\d]", "_");
            string ausgabepfadUndName = PfadGrafiken + "Bestandsgrafik_" + Zellenwert + "_v" + i.ToString() + ".pdf";
            // The loop tries _v1, _v2 and so on until a name is free, so a report of the same line
            // and date written earlier is kept. With _v1 and _v2 present, it stops at i = 3.
            while (File.Exists(ausgabepfadUndName)){
                i++;
                ausgabepfadUndName = PfadGrafiken + "Bestandsgrafik_" + Zellenwert + "_v" + i.ToString() + ".pdf";
            }

            // Anlegen sets the final file name and resets the page list, margins, _status and
            // Status_Extern to true for the writing pass.
            _dokument.Anlegen(PfadGrafiken + "Bestandsgrafik_" + Zellenwert + "_v" + i.ToString() + ".pdf", ParameterSatz);
            _dokument.PdfAnlegen(1000);  //anlegen der eigentlichen PDF


            _dokument.SeiteHinzufügen_pdf_und_SYVELIO(0, true, haltung.Attribute_Kopf);

            // Only the first page gets the framed header. The position SchreibeKopp returns moves
            // the drawing area below the header, so the table starts under the frame.
            _dokument.DokSeiten[0].SchreibeKopp(ParameterSatz, haltung, true);
            lfdSeite++;
           


            
            // In_Out_Rest is created with the Ausgabedokument, and Anlegen does not reset it, so
            // the start row has to be set to 0 explicitly before the first page.
            _dokument.In_Out_Rest.VON_Z = minZeile;
            _dokument.DokSeiten[seitenIndex].MaxAnzahlZeilen = haltung.Zustände.Count;
            // The returned InOutRest replaces the old one. VON_Z is the first condition index for
            // the next page, NochEineSeiteNötig tells whether rows remain, and Rest is the same
            // dictionary, which now also holds the spare row with key "99999".
            _dokument.In_Out_Rest = _dokument.DokSeiten[seitenIndex].TabelleEinfügen(lfdSeite, _dokument.In_Out_Rest.VON_Z, haltung.Zustände, this, ParameterSatz.SpaltenDict, TempTabelle);

          

          

            //TEXTLÄNGEN WURDEN VORHER ERMITTELT!!!

            while (_dokument.In_Out_Rest.NochEineSeiteNötig) {
                // Each further page is added without a header. lfdSeite restarts at 1, and the new
                // Seite's index equals the PDF page that SeiteHinzufügen has just appended.
                seitenIndex++;
                lfdSeite = 1;
                //Seite einfügen
                _dokument.SeiteHinzufügen_pdf_und_SYVELIO(seitenIndex, false, haltung.Attribute_Kopf);
                // The first row of this page is kept so that a second TabelleEinfügen call on the
                // same page can start from it again.
                minZeile = _dokument.In_Out_Rest.VON_Z;

                // With the header flag false, the header position is taken from the drawing area's
                // left and top edges, and the area itself starts at the top margin.
                _dokument.DokSeiten[seitenIndex].SchreibeKopp(ParameterSatz, haltung, false);
                _dokument.DokSeiten[seitenIndex].MaxAnzahlZeilen = haltung.Zustände.Count;
                // The page continues at VON_Z from the previous result and works on Rest, the same
                // dictionary as haltung.Zustände including the spare row.
                _dokument.In_Out_Rest = _dokument.DokSeiten[seitenIndex].TabelleEinfügen(lfdSeite, _dokument.In_Out_Rest.VON_Z, _dokument.In_Out_Rest.Rest, this, ParameterSatz.SpaltenDict, TempTabelle); //Der Rest der Zustände wird auf der nächsten Seite fortgesetzt
                

                // If rows still remain, TabelleEinfügen runs once more on the same page, starting
                // at minZeile. Its result replaces In_Out_Rest before the while condition is
                // checked again.
                if (_dokument.In_Out_Rest.NochEineSeiteNötig)
                {
                    lfdSeite++;

                    _dokument.DokSeiten[seitenIndex].MaxAnzahlZeilen = haltung.Zustände.Count;
                    _dokument.In_Out_Rest = _dokument.DokSeiten[seitenIndex].TabelleEinfügen(lfdSeite, minZeile, _dokument.In_Out_Rest.Rest, this, ParameterSatz.SpaltenDict, TempTabelle);
                }
            }

            // The footer is built only after the last page exists, so the "Seite x von n" text
            // that SchreibeFußzeile writes on every page gets the final page count.
            _dokument.Fußzeile = new Ausgabedokument.Fusszeile(this);
            
            foreach (Ausgabedokument.Seite s in _dokument.DokSeiten)
            {
                s.SchreibeFußzeile(_dokument.Fußzeile, this);
            }


            try
            {
                // Any file already at the target name is deleted first. If the delete throws, the
                // document is returned with Status_Extern false and nothing is saved.
                _dokument.PdfDatei.Delete();
            }
            catch (Exception e) {
                Meldungsliste.Add(new Ereignis(true, "Fehler\r\n" + e, true, true, 1));
                _dokument.Status_Extern = false;
                return _dokument;
            }

            // The whole PDF is written here in a single Save, after every page has its table,
            // symbols and footer.
            _dokument.PdfDokument.Save(_dokument.PdfDatei.FullName);

            return _dokument;


        }

        /// <summary>
        /// Groups the successful documents by TrennerKennung and merges each group's PDFs into the
        /// group's first file. The method returns one FileInfo per group, and the out list carries
        /// the progress messages.
        /// </summary>
        public static List<FileInfo> PdfsConcattenUndAnzeigen(List<Ausgabedokument> ausgabedokumente, bool pdfsAnzeigen, out List<Ereignis> MeldungslistePdfIntern) {
            //Liste der vollen Pdf-Namen zurückgeben fürs spätere Löschen
            List<FileInfo> pdfPfadUndNamesUndNamesListe = new List<FileInfo>();
            // The out list is assigned before the early return, so callers always get a list, even
            // when nothing is merged.
            MeldungslistePdfIntern = new List<Ereignis>();

            // Documents for which Schreiben wrote no PDF (Status_Extern = false) are not merged.
            ausgabedokumente = ausgabedokumente.Where(x => x.Status_Extern).ToList();

            //Prüfe ob ein Eintrag vorhanden ist
            if (ausgabedokumente.Count == 0 || !File.Exists(ausgabedokumente.First().PdfDatei.FullName)) {
                // With no successful document, or when the first one's PDF is missing, the method
                // returns the empty list and touches no file.
                return pdfPfadUndNamesUndNamesListe;
            }


            // LINQ OrderBy is a stable sort, so documents with the same TrennerKennung keep their
            // input order and the first one written becomes the merge target.
            IOrderedEnumerable<Ausgabedokument> alleausgabedokumenteOrdered = from x in ausgabedokumente
                                 orderby x.TrennerKennung
                                 select x;


            MeldungslistePdfIntern.Add(new Ereignis(false, "\r\n-----------------------------------\r\n Protokolle (pdfs) werden ggf. pro Haltung/Leitung gruppiert und zusammengefügt\r\n-----------------------------------\r\n", false, true, 1));
            int lfd = 0;
            string trennerAlt = "leer";
            // PfadNameLetztesPdf2 is the target file of the group that is open, and
            // PfadNameLetztesPdf is the file of the document being looped over.
            string PfadNameLetztesPdf = alleausgabedokumenteOrdered.First().PdfDatei.FullName;
            string PfadNameLetztesPdf2 = PfadNameLetztesPdf;
            PdfDocument pdfdok = PdfReader.Open(PfadNameLetztesPdf, PdfDocumentOpenMode.Modify);
            // PDFsharp only copies pages into another document from a document opened in Import
            // mode. The same first file is therefore opened twice: once as the writable target and
            // once as the page source.
            PdfDocument pdfdoktemp = PdfReader.Open(PfadNameLetztesPdf, PdfDocumentOpenMode.Import);
            List<string> PdfListeZuLöschen = new List<string>();
            PdfPage eineSeite;
            foreach (Ausgabedokument a in alleausgabedokumenteOrdered)
            {
                //(Pdfs brauchen zwangsläufig mind eine Seite -> sonst wird die erstellung eines pdfs abgebrochen, wenn ein 
                //wichtiger Fehler auftritt)
                PfadNameLetztesPdf = a.PdfDatei.FullName;

                

                // First iteration: every page is removed from the writable copy, and the same
                // pages are added back from the import copy, so the target holds imported pages
                // before later files are appended.
                if (trennerAlt == "leer")
                {
                    pdfPfadUndNamesUndNamesListe.Add(new FileInfo(PfadNameLetztesPdf));
                    MeldungslistePdfIntern.Add(new Ereignis(false, "Starte mit Protokoll " + PfadNameLetztesPdf, false, true, 1));
                    trennerAlt = a.TrennerKennung;
                    
                    //Zuerst alte Seiten entfernen
                    int maxAnzPages = pdfdok.PageCount;
                    // The count is captured before the loop because PageCount shrinks with each
                    // RemoveAt(0). Removing index 0 that many times empties the document.
                    for (int z = 0; z < maxAnzPages; z++)
                    {
                        pdfdok.Pages.RemoveAt(0);
                    }

                    maxAnzPages = pdfdoktemp.PageCount;
                    for (int z = 0; z < maxAnzPages; z++)
                    {
                        eineSeite = pdfdoktemp.Pages[z];
                        pdfdok.AddPage(eineSeite);
                    }

                }
                else
                {
                    // Same key as the previous document: its pages are appended to the open
                    // target, and its own file is queued for deletion after the loop.
                    if (a.TrennerKennung == trennerAlt)
                    {
                        MeldungslistePdfIntern.Add(new Ereignis(false, "Weiteres Protokoll wird angefügt: " + PfadNameLetztesPdf, false, true, 1));
                        pdfdoktemp = PdfReader.Open(a.PdfDatei.FullName, PdfDocumentOpenMode.Import);

                        PdfListeZuLöschen.Add(a.PdfDatei.FullName);

                        //Seiten auf dem vorhandenen Objekt hinzufügen
                        int maxAnzPages = pdfdoktemp.PageCount;
                        
                        for (int z = 0; z < maxAnzPages; z++)
                        {
                            eineSeite = pdfdoktemp.Pages[z];
                            pdfdok.AddPage(eineSeite);
                        }

                    }
                    else
                    {
                        // A new key closes the previous group by saving its target. The new
                        // document's own file, opened in Modify mode with its pages as they are,
                        // becomes the next target and the next entry of the returned list.
                        pdfdok.Save(PfadNameLetztesPdf2);
                        MeldungslistePdfIntern.Add(new Ereignis(false, "Neues Protokoll wird begonnen: " + PfadNameLetztesPdf, false, true, 1));

                        //Neues Pdf anlegen, welches die nächsten Seiten zugwiesen bekommt
                        pdfdok = PdfReader.Open(PfadNameLetztesPdf, PdfDocumentOpenMode.Modify);
                        pdfPfadUndNamesUndNamesListe.Add(new FileInfo(PfadNameLetztesPdf));
                        
                        PfadNameLetztesPdf2 = PfadNameLetztesPdf;
                    }
                }

                // The last document saves the target it ends in. For example, with documents A1,
                // A2, B1, A2 is appended to A1's file and queued for deletion, B1 triggers the
                // save of A1's file, and the last step saves B1's file; the result lists A1 and
                // B1.
                if (lfd == ausgabedokumente.Count() - 1)
                {
                    pdfdok.Save(PfadNameLetztesPdf2);
                }
                // The key is updated after every document, so grouping only joins documents that
                // are adjacent after sorting.
                trennerAlt = a.TrennerKennung;
                lfd++;
            }



            //Temp-Pdfs löschen
            foreach (string p in PdfListeZuLöschen) {
                
                try
                {
                    // Deletion errors are ignored. Such a file stays on disk, while its pages are
                    // already in the group's merged PDF.
                    File.Delete(p);
                }
                catch { 
                }
            }

            //Anzeige der Pdfs
            if (pdfsAnzeigen)
            {
                foreach (FileInfo f in pdfPfadUndNamesUndNamesListe)
                {
                    try
                    {
                        // Each merged file's path goes to Process.Start, and any exception is
                        // ignored, so a file that cannot be opened does not stop the rest.
                        System.Diagnostics.Process.Start(f.FullName);
                    }
                    catch { }
                }
            }

            return pdfPfadUndNamesUndNamesListe;
        }

        /// <summary>
        /// Holds the settings shared by all inspections of a run. Three SQLite methods fill it from
        /// query results, and each sets _status to true first and to false if an exception occurs.
        /// </summary>
        public class Parametersatz : SYVELIO.Protokollierung
        {
            /// <summary>
            /// The Spalte objects in this dictionary are the same instances that LayoutTabelle
            /// measures and resizes through SpaltenDict. Widths and lengths set while rendering one
            /// inspection therefore stay on these objects when the next inspection uses the shared
            /// set.
            /// </summary>
            private Dictionary<string, HaltungUndInspektion.Spalte> _spalten = new Dictionary<string, HaltungUndInspektion.Spalte>(); //Parameter, der mehrfach verwendet wird
            
            public Dictionary<string, HaltungUndInspektion.Spalte> SpaltenDict { get => _spalten;  set => _spalten = value; }          //Spalten an dieser Stelle sortiert (Hilft beim Array-Durchlaufen)

            /// <summary>
            /// Keyed by the ID_GUID of each header attribute row, as filled by
            /// SQLite_Übergebe_Kopfattribute_an_Parametersatz.
            /// </summary>
            private Dictionary<string, Ausgabedokument.Seite.Kopf.KopfAttribut> _kopfattribute = new Dictionary<string, Ausgabedokument.Seite.Kopf.KopfAttribut>();
            public Dictionary<string, Ausgabedokument.Seite.Kopf.KopfAttribut> KopfattributeDict { get => _kopfattribute; set => _kopfattribute = value; }


            public string NAME { get; set; }
            public string ID_GUID { get; set; }
            public int KOPF_ABSTAND_DAVOR_PX { get; set; }
            public double KOPF_TEXTHOEHE { get; set; }
            public string GRAFIK_PFEILE_BEREICHSBREITE { get; set; }
            public string LTG_DARSTELLEN { get; set; }
            public string SEITE_TEXT_STIL { get; set; }
            public string BEMERKUNGEN { get; set; }
            public int STATION_NACHKOMMASTELLEN { get; set; }
            public double GRAFIK_TEXT_EINRUECKEN { get; set; }
            public double GRAFIK_TEXTHOEHE { get; set; }
            public double GRAFIK_ZEILENABSTAND { get; set; }
            public string GRAFIK_TEXT_INHALT { get; set; }
            public string GRAFIK_TEXT_UEBERSCHRIFTEN { get; set; }
            public string FUSSZEILE_TEXT_INHALT { get; set; }

            /// <summary>
            /// The four margins are used directly as XGraphics coordinates on the PDF pages and are
            /// passed to Seitenrand by Ausgabedokument.Anlegen.
            /// </summary>
            public int SEITENRAND_LINKS_PX { get; set; }
            public int SEITENRAND_RECHTS_PX { get; set; }
            public int SEITENRAND_OBEN_PX { get; set; }
            public int SEITENRAND_UNTEN_PX { get; set; }


            /// <summary>
            /// Every row of the result overwrites the same properties, so with several rows the
            /// last one wins. The query selects by NAME and is keyed by Name, so one row is
            /// expected.
            /// </summary>
            internal void SQLite_Übergebe_Protokolleigenschaften_an_Parametersatz(Dictionary<string, Dictionary<string, string>> ParaSatzDictionary)
            {
                _status = true;
                Parametersatz zwischenparasatz = new Parametersatz();
                try
                {
                    foreach (KeyValuePair<string, Dictionary<string, string>> kp in ParaSatzDictionary)
                    {
                        BEMERKUNGEN = kp.Value["Bemerkungen"];
                        GRAFIK_PFEILE_BEREICHSBREITE = kp.Value["Bereichsbreite"];
                        // Convert.ToInt16 accepts only whole numbers from -32768 to 32767. A value
                        // such as "12.5" or a missing column throws, which is caught below and
                        // sets _status to false, leaving properties set before the failing one in
                        // place.
                        KOPF_ABSTAND_DAVOR_PX = Convert.ToInt16(kp.Value["Kopf Zeilenabstand (px)"]);
                        NAME = kp.Value["Name"];
                        SEITENRAND_LINKS_PX = Convert.ToInt16(kp.Value["Seitenrand links (px)"]);
                        SEITENRAND_OBEN_PX = Convert.ToInt16(kp.Value["Seitenrand oben (px)"]);
                        SEITENRAND_RECHTS_PX = Convert.ToInt16(kp.Value["Seitenrand rechts (px)"]);
                        SEITENRAND_UNTEN_PX = Convert.ToInt16(kp.Value["Seitenrand unten (px)"]);
                        STATION_NACHKOMMASTELLEN = Convert.ToInt16(kp.Value["Station: Anzahl Dezimalstellen"]);
                        try
                        {
                            // An unreadable indent falls back to 0 instead of failing the whole
                            // parameter set.
                            GRAFIK_TEXT_EINRUECKEN = Convert.ToDouble(kp.Value["Text einrücken"]);
                        }
                        catch {
                            GRAFIK_TEXT_EINRUECKEN = 0;
                        }
                        FUSSZEILE_TEXT_INHALT = kp.Value["Text Fußzeile"];
                        GRAFIK_TEXT_INHALT = kp.Value["Text Inhalt"];
                        SEITE_TEXT_STIL = kp.Value["Text Stil"];
                        GRAFIK_TEXTHOEHE = Convert.ToDouble(kp.Value["Texthöhe (px)"]);
                        KOPF_TEXTHOEHE = Convert.ToDouble(kp.Value["Texthöhe Kopf (px)"]);
                        GRAFIK_TEXT_UEBERSCHRIFTEN = kp.Value["Überschriften"];
                    }    
                }
                catch (Exception e)
                {
                    Meldungsliste.Add(new Ereignis(true, "Fehler beim Einlesen des Parametersatzes!\r\n" + e, false, true, 1));
                    _status = false;
                }
                
            }



            /// <summary>
            /// Builds one Spalte per row of the "Spalten" query and stores it under its heading,
            /// then rebuilds the dictionary in REIHENFOLGE order.
            /// </summary>
            internal void SQLite_Übergebe_Spalten_an_Parametersatz(SYVELIO.Datenbankfunktionen.SQLeicht sqleicht)
            {
                _status = true;
                HaltungUndInspektion.Spalte SpaltenZwischenSpeicher = new HaltungUndInspektion.Spalte();
                try
                {
                    foreach (KeyValuePair<string, Dictionary<string, string>> kp in sqleicht.AbfragenDict["Spalten"])
                    {
                        // Two rows with the same SPALTE_UEBERSCHRIFT make Dictionary.Add throw,
                        // which ends the loop through the catch below with _status false.
                        SpaltenZwischenSpeicher = new HaltungUndInspektion.Spalte();
                        SpaltenZwischenSpeicher.SPALTE_UEBERSCHRIFT = kp.Value["SPALTE_UEBERSCHRIFT"];  //Schlüssel zur Referenzierung
                        SpaltenZwischenSpeicher.REIHENFOLGE = Convert.ToInt16(kp.Value["REIHENFOLGE"]);
                        SpaltenZwischenSpeicher.SPALTE_INHALT1 = kp.Value["SPALTE_INHALT1"];
                        SpaltenZwischenSpeicher.SPALTE_INHALT2 = kp.Value["SPALTE_INHALT2"];
                        SpaltenZwischenSpeicher.SPALTE_INHALT3 = kp.Value["SPALTE_INHALT3"];
                        SpaltenZwischenSpeicher.SPALTE_INHALT4 = kp.Value["SPALTE_INHALT4"];
                        SpaltenZwischenSpeicher.SPALTE_INHALT5 = kp.Value["SPALTE_INHALT5"];
                        SpaltenZwischenSpeicher.SPALTE_INHALT6 = kp.Value["SPALTE_INHALT6"];

                        //Rückgabeliste
                        _spalten.Add(SpaltenZwischenSpeicher.SPALTE_UEBERSCHRIFT, SpaltenZwischenSpeicher);
                    }

                    // The new dictionary is filled in ascending REIHENFOLGE. Its enumeration order
                    // is what the column-index loops in TabellenFormatierungMigraErmitteln and
                    // TabelleEinfügen follow.
                    Dictionary<string, HaltungUndInspektion.Spalte> spaltenOrdered = new Dictionary<string, HaltungUndInspektion.Spalte>();

                    foreach (KeyValuePair<string,HaltungUndInspektion.Spalte> pair in _spalten.OrderBy(pair => pair.Value.REIHENFOLGE))
                    {
                        spaltenOrdered.Add(pair.Key, pair.Value);
                    }
                    _spalten.Clear();
                    _spalten = spaltenOrdered;
                }
                catch (Exception e)
                {
                    Meldungsliste.Add(new Ereignis(true, "Fehler beim Übergeben der Spalten an den Parametersatz!\r\n" + e, false, true, 1));
                    _status = false;
                }
            }



            /// <summary>
            /// Fills KopfattributeDict from the "Kopfattribute" query. Each entry only describes a
            /// field; its WERT is not set here.
            /// </summary>
            internal void SQLite_Übergebe_Kopfattribute_an_Parametersatz(SYVELIO.Datenbankfunktionen.SQLeicht sqleicht)
            {
                _status = true;
                try
                {
                    Ausgabedokument.Seite.Kopf.KopfAttribut pa;
                    foreach (KeyValuePair<string, Dictionary<string, string>> kp in sqleicht.AbfragenDict["Kopfattribute"])
                    {
                        pa = new Ausgabedokument.Seite.Kopf.KopfAttribut();
                        pa.FELDALIAS = kp.Value["Bezeichnung in HBG"];
                        pa.FELDNAME = kp.Value["FeldName Oracle"].ToString();
                        pa.ID_GUID = kp.Value["ID_GUID"].ToString();
                        pa.ID_PARA = kp.Value["ID_PARA"].ToString();
                        // The comparison ignores case, so "ja", "Ja" and "JA" all set the flag to
                        // 1, and any other text sets it to 0.
                        if (kp.Value["Anzeige in HBG"].ToString().ToUpper() == "JA")
                            pa.AUSGABE_IN_HBP_JANEIN = 1;
                        else
                            pa.AUSGABE_IN_HBP_JANEIN = 0;
                        // An empty order text gives null, and anything else goes through
                        // Convert.ToInt16, which throws for non-numeric text.
                        pa.REIHENFOLGE = kp.Value["Reihenfolge"].ToString() == "" ? null: (short?)Convert.ToInt16(kp.Value["Reihenfolge"]);
                        // The result key is used as the dictionary key, so a duplicate key throws
                        // and sets _status to false, while the entries added before it stay.
                        _kopfattribute.Add(kp.Key, pa);
                    }
                }
                catch (Exception e)
                {
                    Meldungsliste.Add(new Ereignis(true, "Fehler beim Übergeben der Kopfattribute an den Parametersatz!\r\n" + e, false, true, 1));
                    _status = false;
                }

            }
        }
        /// <summary>
        /// Holds everything for one output file: the PdfDocument, the MigraDoc document used for
        /// layout and rendering, the list of Seite objects in page order, the margins, the footer
        /// and the paging cursor.
        /// </summary>
        public class Ausgabedokument : SYVELIO.Protokollierung
        {   
            private PdfDocument _pdfdokument;
            private MigraDoc.DocumentObjectModel.Document _migradokument;         //Haltungsbestandsprotokoll mit einer Haltung
            private List<Seite> _seiten;
            private FileInfo _pdfDatei;
            private Fusszeile _fusszeile;
            private Seitenrand _seitenrand;
            /// <summary>
            /// This is the paging cursor between TabelleEinfügen calls. It is created once per
            /// Ausgabedokument, and Anlegen does not reset it.
            /// </summary>
            public InOutRest In_Out_Rest = new InOutRest();            

            public Ausgabedokument(Haltungsbestandsprotokoll hbg)
            {
                _haltungsbestandsgrafik = hbg;
            }
            /// <summary>
            /// Status_Extern is what callers check: Anlegen sets it to true, and Schreiben sets it
            /// to false on every path that returns without saving the PDF.
            /// </summary>
            public bool Status_Extern { get; set; }


            /// <summary>
            /// Set by Schreiben to the line number. It is the sort and group key of
            /// PdfsConcattenUndAnzeigen.
            /// </summary>
            public string TrennerKennung { get; set; }

            /// <summary>
            /// A fresh document each time means sections and tables from an earlier measuring or
            /// page pass do not pile up in MigraDokument.
            /// </summary>
            private static MigraDoc.DocumentObjectModel.Document CreateMigraDocument()
            {
                // Create a new MigraDoc document
                MigraDoc.DocumentObjectModel.Document DokFürUnterTabelle = new MigraDoc.DocumentObjectModel.Document(); //Migradokument ist das Dokument der eigentliche Inhalt, der  Bestandsgrafik
                
                return DokFürUnterTabelle;
            }


            public MigraDoc.DocumentObjectModel.Document MigraDokument { get => _migradokument; set => _migradokument = value; }
            public PdfDocument PdfDokument { get => _pdfdokument; set => _pdfdokument = value; } //Dokument für das das pdf
            public List<Seite> DokSeiten  { get => _seiten; set => _seiten = value; }
            public FileInfo PdfDatei { get => _pdfDatei; set => _pdfDatei = value; }
            public int Kopf_Puffer { get; set; }
            public Seitenrand SeitenRand { get => _seitenrand; set => _seitenrand = value; }
            public Fusszeile Fußzeile { get => _fusszeile; set => _fusszeile = value; }



            /// <summary>
            /// Back-reference to the report that created this document. It is only set in the
            /// constructor.
            /// </summary>
            public Haltungsbestandsprotokoll _haltungsbestandsgrafik { get; private set; }



            /// <summary>
            /// Must run before PdfAnlegen and SeiteHinzufügen_pdf_und_SYVELIO, because those use
            /// _seiten and _seitenrand. Calling it again starts a new file with an empty page list.
            /// </summary>
            public void Anlegen(string PfadUndNameMitDateiendung, Parametersatz grafik_paras)
            {
                _pdfDatei = new FileInfo(PfadUndNameMitDateiendung);

                this._seitenrand = new Seitenrand(grafik_paras.SEITENRAND_LINKS_PX, grafik_paras.SEITENRAND_RECHTS_PX, grafik_paras.SEITENRAND_OBEN_PX, grafik_paras.SEITENRAND_UNTEN_PX);
                this._seiten = new List<Seite>();
                this._status = true;  //Wird auf false gesetzt, wenn Check der Eingabedaten zu Inspektionen und Zuständen oder Schreiben fehlschlagen
                this.Status_Extern = true; //wenn das Haltungsbestandsprotokoll - Objekt der Instanz von Haltungsbestandsprotokoll Probleme macht und nicht geliefert werden kann, dann wird dieser Wert auf false gesetzt.
            }

            public void PdfAnlegen(int ZulAnzahlZustandszeilen)
            {
                this._pdfdokument = new PdfDocument();
            }
            

            /// <summary>
            /// The PDF page is appended before the Seite is built, because the Seite constructor
            /// reads Pages[SeitenIndexAb0]. The index passed must therefore be that of the page
            /// just added.
            /// </summary>
            public void SeiteHinzufügen_pdf_und_SYVELIO(int SeitenIndexAb0, bool KopfJaNein, Dictionary<string, Seite.Kopf.KopfAttribut> Attribute_Kopf)
            {
                //PdfSharp... eigenes Objekt Seite
                _pdfdokument.AddPage();

                _seiten.Add(new Seite(_seitenrand, this, SeitenIndexAb0, Attribute_Kopf, KopfJaNein));
            }

            /// <summary>
            /// One PDF page with its XGraphics, its drawing area, its optional header and the slice
            /// of the condition table shown on it.
            /// </summary>
            public class Seite
            {
                private PdfSharp.Drawing.XGraphics _xgraphic;
                private Grafik _grafik;
                private PdfSharp.Pdf.PdfPage _pdfpage;
                private Kopf _kopf;
                private Seitenrand _seitenrand;
                private double _startpixelzeichenbereich;
                private Ausgabedokument _ausdok;
                private int _seitenIndexAb0;
                private int _maxAnzahlZeilen = 0;
                /// <summary>
                /// The header position starts at (0, 0). SchreibeKopp replaces it, and
                /// Grafik.ÄußererZeichenbereich adds its Y to the top margin when the header is
                /// used.
                /// </summary>
                private SYVELIO.Komplex _positionnachkopf = new Komplex(0,0);

                public Seite(Seitenrand seitenrand, Ausgabedokument ausdok, int seitenzahlAb0, Dictionary<string, Kopf.KopfAttribut> Attribute_Kopf, bool KopfJaNein)
                {
                    this._seitenIndexAb0 = seitenzahlAb0;
                    // The page and its XGraphics are bound once here, and every later drawing on
                    // this Seite goes through _xgraphic.
                    this._pdfpage = ausdok.PdfDokument.Pages[_seitenIndexAb0];
                    this._xgraphic = PdfSharp.Drawing.XGraphics.FromPdfPage(this._pdfpage);
                    this._grafik = new Grafik(seitenzahlAb0, this);
                    this._kopf = new Kopf(KopfJaNein);
                    this._seitenrand = seitenrand;
                    this._startpixelzeichenbereich = 0; //Pixelbreite für Spalte X im Gessamtbereich
                    this._ausdok = ausdok;
                    this._kopf.Attribute_Kopf = Attribute_Kopf;
                }

                public PdfSharp.Drawing.XGraphics XGraphic { get => _xgraphic; }

                public Grafik grafik { get => _grafik; set => _grafik = value; }
                public Kopf Kopp { get => _kopf; set => _kopf = value; }
                public Seitenrand SeitenRand { get => _seitenrand; set => _seitenrand = value; }
                public double lfd_StartpixelZeichenbereich { get => _startpixelzeichenbereich; set => _startpixelzeichenbereich = value; }
                public int IndexAb0 { get => _seitenIndexAb0; set => _seitenIndexAb0 = value; }
                /// <summary>
                /// A Y of 0 means no header has been written, and then the top margin is returned
                /// as the Y position instead.
                /// </summary>
                public Komplex PositionNachKopf
                {
                    get
                    {
                        if (_positionnachkopf.Y == 0)
                            return new Komplex(_positionnachkopf.X, _seitenrand.RandObenPx);
                        else
                            return _positionnachkopf; 

                    }
                }

                public double Pos1TemporärSpeichern { get; set; }



                public Ausgabedokument.Seite.LayoutTabelle Tabelle_Layout { get; set; }
                /// <summary>
                /// On the measuring page this holds a copy of the shown conditions. TabelleEinfügen
                /// points it at the caller's dictionary, spare row included.
                /// </summary>
                public Dictionary<string, HaltungUndInspektion.Zustand> SubsetZustände { get; private set; }
                /// <summary>
                /// TabelleEinfügen overwrites this with the number of rows that fit on the page,
                /// less one.
                /// </summary>
                public int MaxAnzahlZeilen
                {
                    get
                    {
                        return _maxAnzahlZeilen;
                    }
                    set
                    {
                        _maxAnzahlZeilen = value;
                    }
                }


                /// <summary>
                /// Decides where the table area begins. With the header, this is the lower edge of
                /// the frame that Kopf.Schreiben returns; without it, this is the drawing area's
                /// top-left corner.
                /// </summary>
                public void SchreibeKopp(Parametersatz parameterSatz, HaltungUndInspektion haltung, bool KopfJaNein)
                {
                    
                    if (KopfJaNein)
                        _positionnachkopf = _kopf.Schreiben(this, parameterSatz, haltung);
                    else
                        _positionnachkopf = new Komplex(_grafik.ÄußererZeichenbereich.Left, _grafik.ÄußererZeichenbereich.Top);
                }

                public void SchreibeFußzeile(Fusszeile fz, Haltungsbestandsprotokoll hBG) {

                    //Höhe der Schrift + (XRect.height) darf die untere Seitenbegrenzung nicht übersteigen
                    double YBase = this._pdfpage.Height - SeitenRand.RandUntenPx/2 - (hBG.ParameterSatz.GRAFIK_TEXTHOEHE/2);
                    // YBase puts the footer between the page bottom and the bottom margin. For a
                    // page 842 high, a bottom margin of 40 and a text height of 8, it is 842 - 20
                    // - 4 = 818. XBase is the width between the side margins.
                    double XBase = this._pdfpage.Width - _seitenrand.RandLinksPx - _seitenrand.RandRechtsPx;

                    // For the second of five pages this gives "Seite 2 von 5", which replaces
                    // every occurrence of "Seite" in the three footer texts.
                    string DisplayVarText = "Seite " + (this._seitenIndexAb0 + 1).ToString() + " von " + _ausdok.DokSeiten.Count().ToString();

                    //Die immer vorhandenen 3 Spalten der Fusszeile
                    _xgraphic.DrawString(fz.AttributeFusszeile[0].Replace("Seite", DisplayVarText), new XFont(hBG.ParameterSatz.SEITE_TEXT_STIL, hBG.ParameterSatz.GRAFIK_TEXTHOEHE, XFontStyleEx.Regular), XBrushes.Gray, new XRect(_seitenrand.RandLinksPx, YBase, 1, 1), XStringFormats.TopLeft);
                    // The 1×1 rectangles act as anchor points. TopLeft, TopCenter and TopRight
                    // place the three texts at the left margin, at the centre of the width between
                    // the margins and at the right margin.
                    _xgraphic.DrawString(fz.AttributeFusszeile[1].Replace("Seite", DisplayVarText), new XFont(hBG.ParameterSatz.SEITE_TEXT_STIL, hBG.ParameterSatz.GRAFIK_TEXTHOEHE, XFontStyleEx.Regular), XBrushes.Gray, new XRect(_seitenrand.RandLinksPx + XBase/2, YBase, 1, 1), XStringFormats.TopCenter);
                    _xgraphic.DrawString(fz.AttributeFusszeile[2].Replace("Seite", DisplayVarText), new XFont(hBG.ParameterSatz.SEITE_TEXT_STIL, hBG.ParameterSatz.GRAFIK_TEXTHOEHE, XFontStyleEx.Regular), XBrushes.Gray, new XRect(_seitenrand.RandLinksPx + XBase, YBase, 1, 1), XStringFormats.TopRight);
                }


                /// <summary>
                /// Builds the complete table for all shown conditions: headings, a shaft row above
                /// and below, and one row per condition. It sizes the columns, renders the table
                /// once to read back row heights and the symbol column position, and stores them
                /// for TabelleEinfügen.
                /// </summary>
                public bool TabellenFormatierungMigraErmitteln(HaltungUndInspektion ha, Haltungsbestandsprotokoll HBG, Dictionary<string, HaltungUndInspektion.Spalte> Spaltendefinitionen)
                {
                        int zzaehler;
                        zzaehler = 0;
                        //Subset der darstellbaren (anzuzeigenden) Zustände extrahieren
                        SubsetZustände = new Dictionary<string, HaltungUndInspektion.Zustand>();
                        // The conditions are copied into a new dictionary here, so this page's
                        // subset is a separate dictionary from haltung.Zustände.
                        foreach (KeyValuePair<string, HaltungUndInspektion.Zustand> kp in ha.Zustände)
                            SubsetZustände.Add(kp.Key, kp.Value);


                        //MigraDokument
                        HBG.Ausgabe_Dokument.MigraDokument = CreateMigraDocument();
                        // The table must live in a section of MigraDokument, because
                        // DocumentRenderer only formats objects that belong to the document.
                        var section = HBG.Ausgabe_Dokument.MigraDokument.AddSection();
   
                        

                        Tabelle_Layout = new Ausgabedokument.Seite.LayoutTabelle(this);
                        // One MigraDoc column per column definition, tagged "Zustandstabelle" so
                        // that Migra_Ermittle_TableFormatInfo can find it again after rendering.
                        section = Tabelle_Layout.TabelleAnlegen(section, Spaltendefinitionen.Count(), "Zustandstabelle");
                        // LastTable is the table that TabelleAnlegen has just added, so MigraTable
                        // and the rendered table are the same object.
                        Tabelle_Layout.MigraTable = section.LastTable; //ist Referenz auf < Tag="Zustandstabelle" >

                        HBG.Ausgabe_Dokument.MigraDokument.Comment = "Haltungsbestandsprotokoll";



                        //Schreibe die Attribute ins Dokument
                        int lfdCol = 0;

                        //Spaltenausrichtung
                        foreach (HaltungUndInspektion.Spalte spalte in SubsetZustände.First().Value.Spalten.Values)
                        {
                            // Alignment is taken from the first condition's Spalten in their
                            // enumeration order, with index lfdCol. "right" and "center" are
                            // matched exactly, and any other value gives left alignment.
                            if (spalte.Ausrichtung == "right")
                                Tabelle_Layout.MigraTable.Columns[lfdCol].Format.Alignment = ParagraphAlignment.Right;
                            else if (spalte.Ausrichtung == "center")
                                Tabelle_Layout.MigraTable.Columns[lfdCol].Format.Alignment = ParagraphAlignment.Center;
                            else
                                Tabelle_Layout.MigraTable.Columns[lfdCol].Format.Alignment = ParagraphAlignment.Left;
                            lfdCol++;
                        }

                        // Migra_Erstelle_Spaltenüberschriften clears all rows first, so the
                        // headings become row 0, and every later index into Rows counts from
                        // there.
                        Tabelle_Layout.Migra_Erstelle_Spaltenüberschriften(HBG.Ausgabe_Dokument,
                            12,
                            HBG.ParameterSatz.SEITE_TEXT_STIL,
                            Spaltendefinitionen);

                        string SchachtZuText = "";
                        string SchachtZuNr = "";
                        string SchachtVonText = "";
                        string SchachtVonNr = "";
                        // The inspection direction sets which shaft is named above and below the
                        // rows. For "in Fließrichtung", the upper shaft row reads "Schacht unten:
                        // " plus SU_NUMMER, and the lower one reads "Schacht oben: " plus
                        // SO_NUMMER. An unmatched direction leaves all four strings empty, so both
                        // rows read ": ".
                        if (ha.HI101_INSPEKTIONSRICHTUNG == "in Fließrichtung")
                        {
                            SchachtVonText = "Schacht oben";
                            SchachtVonNr = ha.SO_NUMMER;
                            SchachtZuText = "Schacht unten";
                            SchachtZuNr = ha.SU_NUMMER;
                        }
                        else if (ha.HI101_INSPEKTIONSRICHTUNG.Contains("gegen") && ha.HI101_INSPEKTIONSRICHTUNG.Contains("Fließrichtung"))
                        {
                            SchachtVonText = "Schacht unten";
                            SchachtVonNr = ha.SU_NUMMER;
                            SchachtZuText = "Schacht oben";
                            SchachtZuNr = ha.SO_NUMMER;
                        }
                        else if (ha.HI101_INSPEKTIONSRICHTUNG == "beidseitig")
                        {
                            //Zwischenschritt: Prüfung auf den Richtungscode bzw Ausrichtung von Haltung zu Inspektion, damit die Beschriftung genauer stimmt: 
                            //  (prüfe 1. Station)
                            if (ha.Zustände.Values.First().HZ908_INSPEKTIONSRICHTUNG == "I")
                            {
                                // For "beidseitig", the direction code of the first remaining
                                // condition decides. "I" gives the same labels as the against-flow
                                // case, and anything else gives the in-flow labels.
                                SchachtVonText = "Schacht unten";
                                SchachtVonNr = ha.SU_NUMMER;
                                SchachtZuText = "Schacht oben";
                                SchachtZuNr = ha.SO_NUMMER;                               

                            }
                            else
                            {
                                SchachtVonText = "Schacht oben";
                                SchachtVonNr = ha.SO_NUMMER;
                                SchachtZuText = "Schacht unten";
                                SchachtZuNr = ha.SU_NUMMER;
                                
                            }
                        }

       
                        // This becomes row 1, directly under the headings, and names the Zu shaft.
                        // The matching Von row is added after the condition rows.
                        Tabelle_Layout.Migra_Erstelle_Schachtzeile(HBG.Ausgabe_Dokument, 12, HBG.ParameterSatz.SEITE_TEXT_STIL, SchachtZuText, SchachtZuNr, Spaltendefinitionen);


                        //Tabelle füllen

                        foreach (HaltungUndInspektion.Zustand zustand in SubsetZustände.Values)
                        {
                            // Condition rows start at index 2. The row-height loop further down
                            // depends on that offset.
                            Row row = Tabelle_Layout.MigraTable.AddRow();

                            //Farben, Schrifttyp
                            row.Format.Font.Color = zustand.get_MTextFarbeAnschrieb;
                            row.Format.Font.Size = HBG.ParameterSatz.GRAFIK_TEXTHOEHE;
                            row.Format.Font.Bold = false;
                            row.Format.Font.Name = HBG.ParameterSatz.SEITE_TEXT_STIL;



                            // In a two-sided inspection, rows with direction code "G" are shown in
                            // italics.
                            if (zustand.HZ908_INSPEKTIONSRICHTUNG == "G" && ha.HI101_INSPEKTIONSRICHTUNG == "beidseitig")
                                row.Format.Font.Italic = true;

                            zzaehler = 0;

                            foreach (KeyValuePair<string, HaltungUndInspektion.Spalte> kp in zustand.Spalten)
                            {
                                // Cells are filled by position in zustand.Spalten order, so every
                                // condition's Spalten must enumerate in the same order as the
                                // column definitions.
                                Cell cell = row[zzaehler];
                                cell.AddParagraph(kp.Value.Inhalt_Gesamt);
                                cell.Borders.Top.Width = Tabelle_Layout.MigraTable.Borders.Width; //Als Ausgangspunkt für die Breitenberechnung, Höhenberechnung... und zum Löschen, falls später Teile abgeschnitten werden müssen
                                cell.Borders.Bottom.Width = Tabelle_Layout.MigraTable.Borders.Width;

                                zzaehler++;


                            }
                        }

                        //ENDE EINTRÄGE!!! Beschriftung untere Bereichgrenze

                        Tabelle_Layout.Migra_Erstelle_Schachtzeile(HBG.Ausgabe_Dokument, 12, HBG.ParameterSatz.SEITE_TEXT_STIL, SchachtVonText, SchachtVonNr, Spaltendefinitionen);


                        //Textbreiten ermittelt, bzw wenn schon ermittelt, dann wird sie angewandt, bzw Daten auf den re-Ranking-Objekten respektive den Parameter-Objekten
                        Spaltendefinitionen = Tabelle_Layout.Textbreiten_Get(
                            HBG.ParameterSatz.SEITE_TEXT_STIL,
                            HBG.ParameterSatz.GRAFIK_TEXTHOEHE,
                            Spaltendefinitionen);


                        //Textbreiten korrigiert auf Zeilenbreite der zur verfügung stehenden Seite, bzw wenn schon ermittelt, dann wird sie angewandt...
                        Spaltendefinitionen = Tabelle_Layout.Textbreiten_Fit(Spaltendefinitionen);

                        // Widths are assigned by position in Spaltendefinitionen order, which is
                        // the REIHENFOLGE order set when the columns were loaded.
                        lfdCol = 0;
                        foreach (HaltungUndInspektion.Spalte spal in Spaltendefinitionen.Values)
                        {
                            Tabelle_Layout.MigraTable.Columns[lfdCol].Width = spal.Spaltenbreite;
                            lfdCol++;
                        }
      
                        // PrepareDocument lays out the whole MigraDokument. Only after that do
                        // FormattedDocument and the render infos that
                        // Migra_Ermittle_TableFormatInfo reads exist.
                        MigraDoc.Rendering.DocumentRenderer ggg = new MigraDoc.Rendering.DocumentRenderer(HBG.Ausgabe_Dokument.MigraDokument);
                        ggg.PrepareDocument();



                        // The table is drawn at (0, 0) on this measuring page, with the drawing
                        // area width plus twice the header buffer. The page is dropped later, so
                        // this drawing only serves to measure.
                        ggg.RenderObject(this.XGraphic, XUnit.FromPoint(0), XUnit.FromPoint(0), XUnit.FromPoint(this.grafik.ÄußererZeichenbereich.Width + 2 * this.Kopp.Puffer), Tabelle_Layout.MigraTable);
                        
                        //Tabellenstatik an sich ermittelt
                        Tabelle_Layout.TableFormatInfo = Tabelle_Layout.Migra_Ermittle_TableFormatInfo(ggg);
                        
                        //Höhen und Breiten ermittelt
                        Tabelle_Layout.ZeilenhöheÜberschrift = Tabelle_Layout.Migra_Zeilenhöhe_ermitteln(Tabelle_Layout.MigraTable.Rows[0], Tabelle_Layout.TableFormatInfo);
                        // Row 0 holds the headings and row 1 the upper shaft row, whose height is
                        // also used for the spare row that TabelleEinfügen appends.
                        Tabelle_Layout.ZeilenhöheSchachtzeile = Tabelle_Layout.Migra_Zeilenhöhe_ermitteln(Tabelle_Layout.MigraTable.Rows[1], Tabelle_Layout.TableFormatInfo);

                        // The first condition row sits at index 2 when the page has the upper
                        // shaft row and at index 1 otherwise. Schreiben calls this on page index
                        // 0, so it starts at 2.
                        if (_seitenIndexAb0 > 0)
                        {
                            zzaehler = 1;
                        }
                        else
                        {
                            zzaehler = 2;
                        }
                        foreach (HaltungUndInspektion.Zustand zustand in SubsetZustände.Values)
                        {
                            // Each condition keeps its rendered height. TabelleEinfügen sums these
                            // heights to decide how many rows fit on a page.
                            zustand.MigraZeilenHöhe = Tabelle_Layout.Migra_Zeilenhöhe_ermitteln(Tabelle_Layout.MigraTable.Rows[zzaehler], Tabelle_Layout.TableFormatInfo);
                            zzaehler++;
                        }


                        //Determine width of data (measure) to create arrows
                        zzaehler = 0;
                        // The running X starts at the drawing area's left edge plus one border
                        // width and grows by each column's rendered width until the symbol column
                        // is reached.
                        double GesamtBreiteTabellebis = this._grafik.ÄußererZeichenbereich.Left + Tabelle_Layout.MigraTable.Borders.Width.Point;
                        try
                        {
                            HaltungUndInspektion.Spalte spalte = Spaltendefinitionen.ElementAt(zzaehler).Value;
                            spalte.Spaltenbreite = Tabelle_Layout.Migra_Spaltenbreite_ermitteln(Tabelle_Layout.MigraTable[0, zzaehler], Tabelle_Layout.TableFormatInfo); //Erste Breite ist der Rand (auf Phys.Ebene nicht, logisch aber wegen Ausrichtung ja)
                            spalte.KürzbarJaNein = false;
                            zzaehler++;

                            GesamtBreiteTabellebis = GesamtBreiteTabellebis + spalte.Spaltenbreite - Tabelle_Layout.MigraTable.Borders.Width.Point + Tabelle_Layout.MigraTable.Borders.Width.Point;

                            // Columns are walked from index 0 up to and including the first column
                            // with IstGrafikspalte_LageAmUmfang. Without such a column, ElementAt
                            // runs past the end and the outer catch leaves PosSpaltenPosition and
                            // PosSpaltenBreite unchanged.
                            while (!spalte.IstGrafikspalte_LageAmUmfang)
                            {
                                spalte = Spaltendefinitionen.ElementAt(zzaehler).Value;
                                Console.WriteLine(zzaehler.ToString() + " " + spalte.SPALTE_UEBERSCHRIFT);
                                spalte.Spaltenbreite = Tabelle_Layout.Migra_Spaltenbreite_ermitteln(Tabelle_Layout.MigraTable[0, zzaehler], Tabelle_Layout.TableFormatInfo);
                                spalte.KürzbarJaNein = false;
                                zzaehler++;

                                GesamtBreiteTabellebis = GesamtBreiteTabellebis + spalte.Spaltenbreite - Tabelle_Layout.MigraTable.Borders.Width.Point + Tabelle_Layout.MigraTable.Borders.Width.Point;
                            }

                            try{
                                // Example with area left 44, border 0.5 and rendered widths 60, 40
                                // and 25, the third being the symbol column: the running X reaches
                                // 44.5, 104.5, 144.5 and 169.5, and PosSpaltenBreite is 24.5.
                                Tabelle_Layout.PosSpaltenBreite = spalte.Spaltenbreite - Tabelle_Layout.MigraTable.Borders.Width.Point;
                            }
                            catch
                            {
                            }
                            // Continuing the example, 169.5 - 24.5 - 0.5 = 144.5, the left edge of
                            // the symbol column, from which ZeichnePositionsSymbole centres its
                            // symbols.
                            Tabelle_Layout.PosSpaltenPosition = GesamtBreiteTabellebis - Tabelle_Layout.PosSpaltenBreite - Tabelle_Layout.MigraTable.Borders.Width.Point;
                        }
                        catch
                        {
                        }

                    // The only return is true. Errors show up as exceptions, except in the
                    // symbol-column block, whose exceptions are caught.
                    return true;
                }


                /// <summary>
                /// Fills one page with the rows from vonZ that fit. It clones the template table,
                /// trims it to those rows, renders it at the drawing area, draws the position
                /// symbols, and returns the cursor for the next page. DurchgangNo is not read.
                /// </summary>
                public InOutRest TabelleEinfügen(int DurchgangNo, int vonZ, Dictionary<string, HaltungUndInspektion.Zustand> Zustände, Haltungsbestandsprotokoll HBG, Dictionary<string, HaltungUndInspektion.Spalte> Zustandsspalten, Ausgabedokument.Seite.LayoutTabelle LayoutVorlage)
                {
                    // Rows are removed from the clone only, so the template in LayoutVorlage keeps
                    // every row for the next page.
                    Table hilfstabelle = (Table) LayoutVorlage.MigraTable.Clone();
                    Tabelle_Layout = LayoutVorlage;
                    // A new MigraDoc document for each call keeps tables from earlier pages out of
                    // this page's rendering.
                    HBG.Ausgabe_Dokument.MigraDokument = CreateMigraDocument();
                    HBG.Ausgabe_Dokument.MigraDokument.AddSection();
                    int zzaehler = 0;
                    //Subset anlegen
                    SubsetZustände = new Dictionary<string, HaltungUndInspektion.Zustand>();

                    // The spare condition stands for the lower shaft row. It has the shaft row
                    // height and sits one such height below the last condition, so the bottom
                    // label must also fit before the last page is reached.
                    HaltungUndInspektion.Zustand hilfszustand = new HaltungUndInspektion.Zustand();
                    hilfszustand.MigraZeilenHöhe = Tabelle_Layout.ZeilenhöheSchachtzeile;
                    

                    hilfszustand.LaufendeStationsPosition_Y = Zustände.Values.Last().LaufendeStationsPosition_Y + hilfszustand.MigraZeilenHöhe; // bevor eine neue seite (nochEine) erstellt wird, sollte noch eine Zeile für Schacht frei gehalten werden


                    try
                    {
                        // On the first call the spare row is added under "99999", at the end of
                        // the dictionary. Later calls get the same dictionary back as Rest, Add
                        // throws for the existing key, and the catch ignores it, so the spare row
                        // exists once.
                        Zustände.Add("99999", hilfszustand);
                    }
                    catch
                    {
                    }



                    

                        // No copy is made: SubsetZustände, Zustände, haltung.Zustände and the
                        // returned Rest are the same dictionary, so the Y positions set below are
                        // stored on the shared condition objects.
                        SubsetZustände = Zustände; // incl. des Hilfszustands

                        // The height used starts with the heading row, plus the upper shaft row on
                        // the first page, which is the only page that keeps that row.
                        double AbstandKumuliert = Tabelle_Layout.ZeilenhöheÜberschrift;
                        
                        if (_seitenIndexAb0 <= 0)
                            AbstandKumuliert += Tabelle_Layout.ZeilenhöheSchachtzeile;


                    // The limit is the height of the drawing area, which already excludes the
                    // header on the first page and starts at the top margin on later pages.
                    double MaxBereichHöheBeiFehlenDesKopfes = this.grafik.ÄußererZeichenbereich.Height;
                        zzaehler = vonZ;
                        Console.WriteLine("Seite " + _seitenIndexAb0.ToString() + "erlaubtehöhe " + MaxBereichHöheBeiFehlenDesKopfes.ToString());
                    // Example with a limit of 700, heading 20, shaft 15, rows 30 high and vonZ 0:
                    // the sum starts at 35, is 695 after index 21 and 725 after index 22, and the
                    // loop ends with zzaehler 23. Each row's lower edge from the table top is
                    // stored in LaufendeStationsPosition_Y.
                    while (AbstandKumuliert < MaxBereichHöheBeiFehlenDesKopfes && zzaehler <= Zustände.Count() - 1)
                    {


                        AbstandKumuliert += SubsetZustände.ElementAt(zzaehler).Value.MigraZeilenHöhe;
                        SubsetZustände.ElementAt(zzaehler).Value.LaufendeStationsPosition_Y = AbstandKumuliert;


                    
                        Console.WriteLine("Seite " + _seitenIndexAb0.ToString() + ": Zeilenhöhe bei Index " + zzaehler + ": " + SubsetZustände.ElementAt(zzaehler).Value.MigraZeilenHöhe + " / Summe bis hierher: " + AbstandKumuliert);

                        zzaehler++;
                    }




                        Console.WriteLine("Seite " + _seitenIndexAb0.ToString() + ": Ist überschritten bei Index " + zzaehler + " / erreichte Summe " + AbstandKumuliert + " bei max. zulässiger Höhe von " + MaxBereichHöheBeiFehlenDesKopfes);
                        // In the example, 23 - 0 - 1 = 22, so BIS_Z becomes 22 and rows 0 to 22
                        // are kept on this page.
                        _maxAnzahlZeilen = zzaehler - vonZ - 1;//-1, da zzaehler Ende hinter letztem Eintrag im SubsetZustände.count ist
                        Console.WriteLine("maxAnzZeilen Seite " + IndexAb0 + ": " + _maxAnzahlZeilen);

                        //Tabelle kürzen
                        int ind = 2;
                        // Later pages drop the upper shaft row, so condition rows start at index 1
                        // there instead of 2.
                        if (this._seitenIndexAb0 > 0) { 
                            hilfstabelle.Rows.RemoveObjectAt(1); 
                            ind = 1; 
                        }

                        int AnzZeilenGekuerzt = 0;
                        // Rows are removed from the end while their index is above vonZ +
                        // _maxAnzahlZeilen + ind. In the example this is 24, so the heading, the
                        // shaft row and conditions 0 to 22 remain. The lower shaft row remains
                        // only when the spare row's index is within range.
                        zzaehler = hilfstabelle.Rows.Count - 1;
                        //Von hinten bis max_zulässige Anz
                        while (zzaehler > vonZ + _maxAnzahlZeilen + ind && zzaehler < hilfstabelle.Rows.Count)
                        {
                            hilfstabelle.Rows.RemoveObjectAt(zzaehler);  //"Schacht" Eintrag wird beim letzten Durchlauf entfernt
                            zzaehler = zzaehler - 1;
                            AnzZeilenGekuerzt++;
                        }
                        //Tabelle vom Anfang her kürzen
                        AnzZeilenGekuerzt = 0;


                        zzaehler = 0;
                        // Then the vonZ rows of earlier pages are removed one by one at index ind,
                        // so the first remaining condition row is condition vonZ.
                        while (zzaehler < vonZ)
                        {

                            hilfstabelle.Rows.RemoveObjectAt(ind);
                            zzaehler++;
                        }


                        Console.WriteLine("Seite " + _seitenIndexAb0.ToString() + ": Anfang gekürzt um " + AnzZeilenGekuerzt.ToString() + " Werte auf " + (hilfstabelle.Rows.Count - ind).ToString() + " plus " + ind.ToString() + " Titelzeilen");
                       
                        // A clone goes into the document so that PrepareDocument can format it.
                        // hilfstabelle itself is the object passed to RenderObject below.
                        HBG.Ausgabe_Dokument.MigraDokument.LastSection.Add(hilfstabelle.Clone()); //Diese Tabelle dem Dokument einfügen und rendern


                    
                        //Rendering vorbereiten
                        MigraDoc.Rendering.DocumentRenderer docRend = new MigraDoc.Rendering.DocumentRenderer(HBG.Ausgabe_Dokument.MigraDokument);
                        docRend.PrepareDocument();

                        //in.out..rest auslagern
                        InOutRest in_out_rest = new InOutRest();
                        in_out_rest.VON_Z = vonZ;
                        in_out_rest.BIS_Z = vonZ + _maxAnzahlZeilen;
                        // The page is the last one when BIS_Z reaches the spare row's index. With
                        // 10 conditions plus the spare row (Count 11) that all fit, BIS_Z is 10
                        // and no further page is needed. In the earlier example, BIS_Z 22 with
                        // Count 41 asks for another page.
                        if (in_out_rest.BIS_Z + 1 != Zustände.Count)
                            in_out_rest.NochEineSeiteNötig = true;
                        else
                            in_out_rest.NochEineSeiteNötig = false;
                        // The next page starts right after the last row kept here.
                        in_out_rest.VON_Z = in_out_rest.BIS_Z + 1;
                        in_out_rest.BIS_Z = in_out_rest.BIS_Z + 1000;
                        // Rest is the shared dictionary itself, spare row included, and the next
                        // TabelleEinfügen call reads from it.
                        in_out_rest.Rest = SubsetZustände;

                    

                    // The trimmed table is drawn at the top-left corner of this page's drawing
                    // area, which matches the Y origin ZeichnePositionsSymbole uses.
                    docRend.RenderObject(_xgraphic, XUnit.FromPoint(HBG.Ausgabe_Dokument.DokSeiten[this._seitenIndexAb0].grafik.ÄußererZeichenbereich.TopLeft.X), XUnit.FromPoint(HBG.Ausgabe_Dokument.DokSeiten[this._seitenIndexAb0].grafik.ÄußererZeichenbereich.TopLeft.Y), XUnit.FromPoint(0), hilfstabelle);

                    Console.WriteLine("Seite " + _seitenIndexAb0.ToString() + "Startwert Subset-Größe: " + SubsetZustände.Count.ToString() + "\r\n(= von Index " + vonZ + " bis " + (vonZ + hilfstabelle.Rows.Count - 1) + " aus " + Zustände.Count + " Zuständen)");

                    if (SubsetZustände.Select(x => x.Value.Spalten.Where(y => y.Value.IstGrafikspalte_LageAmUmfang == true)).First().Count() > 0) //prüft, ob eine Symbolspalte vorhanden ist (wenn mehrere Seiten vorhanden sind, dann kann es passieren, dass in einem Subset keine Symbolspalte vorhanden ist.)
                    {
                        // Symbols are drawn only for the dictionary positions from vonZ to vonZ +
                        // _maxAnzahlZeilen, the rows kept on this page.
                        ZeichnePositionsSymbole(LayoutVorlage,vonZ, vonZ + _maxAnzahlZeilen);
                    }
                    return in_out_rest;
     
                }


                /// <summary>
                /// Draws a circle with a filled sector in the symbol column for each condition
                /// whose dictionary position lies between von and bis. Each symbol sits at the top
                /// edge of its row and is centred in the column.
                /// </summary>
                private void ZeichnePositionsSymbole(LayoutTabelle LayoutVorlage, int von, int bis)
                {
                        Double ZustandsPosY = 0;
                        XPen linePen = new XPen(XColors.Black, 0.3); //Außenlinie im Symbol
                        XPen kreisPen = new XPen(XColors.LightGray, 0.7); //hellgraue Innenlinie im Symbol
                        
                        XBrush TextRot = XBrushes.Red;
                        XBrush TextGrün = XBrushes.Green;
                        XBrush TextGrau = XBrushes.SaddleBrown;
                        XBrush Kreisfarbe = XBrushes.LightGray;
                        XBrush TextSchwarz = XBrushes.Red;
                        int zz = 0;
                        int AnzahlZeilenGeschrieben = 0;
                        double PosY = 0;
                        PosY = grafik.ÄußererZeichenbereich.Top + LayoutVorlage.ZeilenhöheÜberschrift + Tabelle_Layout.MigraTable.Borders.Width.Point;
                        if (this._seitenIndexAb0 == 0)
                            PosY += LayoutVorlage.ZeilenhöheSchachtzeile;

                        

                    Console.WriteLine("Seite " + this.IndexAb0 + " / Startwert: " + PosY);

                    IEnumerable<KeyValuePair<string, HaltungUndInspektion.Spalte>> spax = SubsetZustände.Select(x => x.Value.Spalten.Where(y => y.Value.IstGrafikspalte_LageAmUmfang == true)).First();

                    // The symbol size is 0.7 times the symbol column width, capped at 14. With a
                    // width of 25 this gives 17.5, which is capped to 14.
                    double symbol_symbolhöhe = 0.7 * spax.First().Value.Spaltenbreite;




                        if (symbol_symbolhöhe > 14)
                            symbol_symbolhöhe = 14;


                        double symbol_zeilenhöhe = 0.8*Convert.ToDouble(SubsetZustände.Values.Min(x => x.MigraZeilenHöhe));
                        double symbol_position_differenz_x = spax.First().Value.Spaltenbreite - symbol_symbolhöhe;


                        // One border width is subtracted from each row height when the Y position
                        // moves forward after a drawn row.
                        double firstrowhöhe = Tabelle_Layout.MigraTable.Borders.Width.Point;


                        // Every condition, spare row included, is visited so that
                        // AnzahlZeilenGeschrieben equals the dictionary position that von and bis
                        // refer to.
                        foreach (HaltungUndInspektion.Zustand zustand in SubsetZustände.Values)
                        {
                            zz = 0;
                            // LaufendeStationsPosition_Y is the lower edge of the row, measured from the
                            // top of the table, which is drawn at the top of the drawing area.
                            ZustandsPosY = grafik.ÄußererZeichenbereich.Top + zustand.LaufendeStationsPosition_Y - zustand.MigraZeilenHöhe;
                            XPen pen = new XPen(XColors.Red, 1.1);


                            foreach (KeyValuePair<string, HaltungUndInspektion.Spalte> kp in zustand.Spalten)
                            {
                                      // Only the rows of this page (von..bis) get a symbol.
                                      if (kp.Value.IstGrafikspalte_LageAmUmfang == true && AnzahlZeilenGeschrieben >= von && AnzahlZeilenGeschrieben <= bis) //Grafikspalte gefunden
                                {
                                    // With PosSpaltenPosition 144.5, PosSpaltenBreite 24.5, size
                                    // 14 and border 0.5, x is 144.5 + 12.25 - 7 + 0.5 = 150.25,
                                    // which centres the symbol in the column.
                                    double symbol_position_x = Tabelle_Layout.PosSpaltenPosition + Tabelle_Layout.PosSpaltenBreite / 2 - symbol_symbolhöhe / 2 + Tabelle_Layout.MigraTable.Borders.Width.Point;

                                //Außenlinie und Pfeile bzw bogenkreis
                                XRect r = new XRect(symbol_position_x, ZustandsPosY, symbol_symbolhöhe, symbol_symbolhöhe); //Symbolrand

                                //Diskonti immer grau
                                if (zustand.LageQuer_Nach != -9999 && zustand.LageQuer_Von != -9999 && zustand.LageQuer_Von != -99)
                                {
                                        // The full light-grey circle is drawn first, and the
                                        // coloured sector is painted over it.
                                        this._xgraphic.DrawArc(kreisPen, r, 0, 360);

                                        // Angles are in degrees. For code "G" the sector is
                                        // mirrored about the vertical axis: LageQuer_Von 30 with
                                        // LageQuer_Winkel 60 covers 30 to 90 otherwise, and 150
                                        // back to 90 here.
                                        if (zustand.HZ908_INSPEKTIONSRICHTUNG == "G")
                                    {
                                            this._xgraphic.DrawPie(zustand.get_XBrushFarbePosSymbol, r, (180 - zustand.LageQuer_Von), -zustand.LageQuer_Winkel);
                                    }
                                        else
                                    {
                                            this._xgraphic.DrawPie(zustand.get_XBrushFarbePosSymbol, r, zustand.LageQuer_Von, zustand.LageQuer_Winkel);
                                    }
                                }  
                                }
                                zz++;
                            }


                            if (AnzahlZeilenGeschrieben >= von && AnzahlZeilenGeschrieben <= bis)
                                ZustandsPosY +=  zustand.MigraZeilenHöhe - firstrowhöhe; //Datenzeile mit Höhe füllen

                            // The counter advances for every condition, drawn or not, so it stays
                            // equal to the dictionary position.
                            AnzahlZeilenGeschrieben++;
                        }
                }


                /// <summary>
                /// Computes the drawing area of its Seite from the page margins, the document's
                /// Kopf_Puffer and the header position.
                /// </summary>
                public class Grafik
                {
                    private Seite _seite;
                    private int _seitenindexab0;

                    public Grafik(int SeitenIndexAb0, Seite seite)
                    {
                        this._seitenindexab0 = SeitenIndexAb0;
                        this._seite = seite;
                    }


                    /// <summary>
                    /// Page size is read from PDF page 0 for every Seite. With a header, the top is
                    /// the top margin plus the header's Y: top margin 30 and a header end of 150
                    /// give a top of 180 and a height of the page height minus the bottom margin
                    /// minus 180.
                    /// </summary>
                    public XRect ÄußererZeichenbereich
                    {
                        get
                        {
                            if (_seite._kopf.Verwenden)
                                return new XRect(_seite._seitenrand.RandLinksPx - _seite._ausdok.Kopf_Puffer, _seite._seitenrand.RandObenPx + _seite._positionnachkopf.Y,
                                        _seite._ausdok.PdfDokument.Pages[0].Width - _seite._seitenrand.RandLinksPx - _seite._seitenrand.RandRechtsPx + 2*_seite._ausdok.Kopf_Puffer,
                                        _seite._ausdok.PdfDokument.Pages[0].Height - _seite._seitenrand.RandUntenPx - _seite._seitenrand.RandObenPx - _seite._positionnachkopf.Y);
                            else
                                return new XRect(_seite._seitenrand.RandLinksPx - _seite._ausdok.Kopf_Puffer, _seite._seitenrand.RandObenPx,
                                                 _seite._ausdok.PdfDokument.Pages[0].Width - _seite._seitenrand.RandLinksPx - _seite._seitenrand.RandRechtsPx + 2 * _seite._ausdok.Kopf_Puffer,
                                                 _seite._ausdok.PdfDokument.Pages[0].Height - _seite._seitenrand.RandUntenPx - _seite._seitenrand.RandObenPx);
                        }
                    }
                }



                /// <summary>
                /// Draws the title line and the flagged header attributes in two columns inside a
                /// grey frame, on page index 0 only.
                /// </summary>
                public class Kopf : SYVELIO.Protokollierung
                {
                    private Dictionary<string, Kopf.KopfAttribut> _kopfattribute = new Dictionary<string, KopfAttribut>();

                    public Kopf(bool KopfSchreibenJaNein)
                    {
                        this.Verwenden = KopfSchreibenJaNein;
                    }
                    
                    public Dictionary<string,KopfAttribut> Attribute_Kopf { 
                        get => _kopfattribute;
                        set => _kopfattribute = value; } 
                    public double AbstandNachKopf { get => 40; }

                    /// <summary>
                    /// This buffer sets the frame's distance from the header text and is added
                    /// twice to the measuring render width.
                    /// </summary>
                    public double Puffer { get => 6; }
                    public bool Verwenden { get; internal set; }



                    //stets Links oben definiert
                    public Komplex Schreiben(Seite seite, Parametersatz ps, HaltungUndInspektion haltung)
                    {


                        // Without attributes, nothing is drawn, the error is logged and null is
                        // returned, which SchreibeKopp stores as the header position.
                        if (_kopfattribute.Count() == 0) {
                            this._status = false;
                            this._ereignisliste.Add(new Ereignis(true, "Es gibt keine zu schreibenden Attribute im Dokumentenkopf", true, true, 1));
                            return null;
                        }

                        // Only the first page has a header. For later pages, the top-left corner
                        // within the margins is returned.
                        if (seite.IndexAb0 == 0)
                        {
                            Dictionary<string, Kopfzeile> kopfzeilen = new Dictionary<string, Kopfzeile>();

                            SYVELIO.Komplex start = new SYVELIO.Komplex(seite.SeitenRand.RandLinksPx, seite.SeitenRand.RandObenPx);
                            double kopfzeilenabstand = 15;
                            double abstand_kopf_zu_haltungpuffer = 10;
                            double MaxKopfHoehe = 0;




                            string Titelzeile = "Bestandsprotokoll ";
                            // A layer name containing "LEITUNG" gives a "Leitung" title, and every
                            // other layer name gives "Haltung". Trim removes the trailing space
                            // when OptionalTestInfoText is empty.
                            if (haltung.LAYERNAME.Contains("LEITUNG"))
                                Titelzeile = (Titelzeile + "Leitung " + haltung.NUMMER + " " + haltung.OptionalTestInfoText).Trim();
                            else 
                                Titelzeile = (Titelzeile + "Haltung " + haltung.NUMMER + " " + haltung.OptionalTestInfoText).Trim();



                            //zeichne Titelzeile
                            seite._xgraphic.DrawString(Titelzeile,
                                                       new XFont(ps.SEITE_TEXT_STIL, ps.KOPF_TEXTHOEHE, XFontStyleEx.Bold),
                                                       XBrushes.Black,
                                                       new XRect(start.X, start.Y, seite._pdfpage.Width, seite._pdfpage.Height),
                                                       XStringFormats.TopLeft);

                            foreach (KopfAttribut kopfattribut in _kopfattribute.Values)
                            {
                                // Only attributes with AUSGABE_IN_HBP_JANEIN 1 become header
                                // lines, in the enumeration order of Attribute_Kopf.
                                if (kopfattribut.AUSGABE_IN_HBP_JANEIN == 1)
                                {
                                    // The displayed text "alias: value" is the dictionary key, so
                                    // two attributes with identical text make Add throw.
                                    kopfzeilen.Add(kopfattribut.FELDALIAS + ": " + kopfattribut.WERT, 
                                        new Kopfzeile(new XFont(ps.SEITE_TEXT_STIL, ps.KOPF_TEXTHOEHE, XFontStyleEx.Regular), ps.KOPF_ABSTAND_DAVOR_PX));
                                }
                            }
                            int laenge2 = Convert.ToInt16((from x in kopfzeilen
                                                           select x).Count() / 2);
                            int minAbstand_2spalten = -25;
                            
                            // The first line sits 25 below the top margin: 15 for the title line
                            // plus a 10 gap.
                            double y_kopf = kopfzeilenabstand + start.Y + abstand_kopf_zu_haltungpuffer;
                            Komplex pos = new Komplex(start.X, y_kopf);

                            int zpos = 1;    



                            foreach (KeyValuePair<string, Kopfzeile> kp in kopfzeilen)
                            {
                                pos += new Komplex(0, kp.Value.abstand_davor);
                                // When the right column starts (zpos == laenge2 + 2), Y goes back
                                // to y_kopf, dropping the spacing just added. The right column's
                                // first line thus sits at y_kopf, while the left column's first
                                // line sits one spacing lower.
                                pos = zpos == laenge2 + 2 ? new Komplex(pos.X, y_kopf) : pos;
                                // The right column starts 25 left of the page centre: on a page
                                // 595 wide this is X 272.5.
                                pos = zpos >= laenge2 + 2 ? new Komplex(seite._pdfpage.Width/2 + minAbstand_2spalten, pos.Y): pos;   //Position des Texts der 2. Spalte

                                seite._xgraphic.DrawString(kp.Key,
                                               kp.Value.x_font,
                                               XBrushes.Black,
                                               new XRect(pos.X, pos.Y, seite._pdfpage.Width, seite._pdfpage.Height),
                                               XStringFormats.TopLeft);
                                
                                //eine Zeile weiter
                                pos += new Komplex(0, kp.Value.x_font.GetHeight());
                                
                                zpos++;

                                // MaxKopfHoehe ends as the lowest line bottom of either column,
                                // which closes the frame and is returned as the header end.
                                if (pos.Y > MaxKopfHoehe)
                                    MaxKopfHoehe = pos.Y;

                            }

                            XPen linePen = new XPen(XColors.Gray, 0.5);
                            // The frame reaches from the top-left start minus the buffer to the
                            // right margin plus the buffer, and down to MaxKopfHoehe plus the
                            // buffer.
                            seite._xgraphic.DrawRectangle(linePen, new XRect(new XPoint(start.X - Puffer, start.Y - Puffer), new XPoint(seite._pdfpage.Width - ps.SEITENRAND_RECHTS_PX + Puffer, MaxKopfHoehe + Puffer)));

                            
                            // The returned Y is an absolute page coordinate, and
                            // Grafik.ÄußererZeichenbereich adds it to the top margin to place the
                            // table area.
                            return new Komplex(seite.SeitenRand.RandLinksPx, MaxKopfHoehe);
                        }

                        else
                        {
                            return new Komplex(seite.SeitenRand.RandLinksPx, seite.SeitenRand.RandObenPx);
                        }


                    }

                    public class KopfAttribut
                    {
                        public string FELDNAME;
                        public string FELDALIAS;
                        public string ID_GUID;
                        public string ID_PARA;
                        /// <summary>
                        /// 1 means the attribute is printed in the header and 0 means it is
                        /// skipped, as set from the "Anzeige in HBG" column.
                        /// </summary>
                        public short AUSGABE_IN_HBP_JANEIN;
                        public short? REIHENFOLGE;
                        public string WERT;

                        public KopfAttribut()
                        {
                        }
                        public KopfAttribut(string feldname, string feldalias, string id_guid, string id_para, short ausgabeinhbpjanein, short? reihenfolge, string wert)
                        {
                            FELDALIAS = feldalias;
                            FELDNAME = feldname;
                            ID_GUID = id_guid;
                            ID_PARA = id_para;
                            AUSGABE_IN_HBP_JANEIN = ausgabeinhbpjanein;
                            REIHENFOLGE = reihenfolge;
                            WERT = wert;


                        }
                    }

                    /// <summary>
                    /// One header line's font and the spacing added above it before it is drawn.
                    /// </summary>
                    public class Kopfzeile
                    {
                        private PdfSharp.Drawing.XFont _x_font;
                        private double _abstand_davor;

                        public Kopfzeile(XFont XFont, int AbstandDavor)
                        {
                            _x_font = XFont;
                            _abstand_davor = AbstandDavor;
                        }

                        public PdfSharp.Drawing.XFont x_font { get => _x_font; set => _x_font = value; }
                        public double abstand_davor { get => _abstand_davor; set => _abstand_davor = value; }


                    }
                }

                /// <summary>
                /// Holds the MigraDoc template table and the measures taken from its rendering:
                /// heading and shaft row heights, symbol column position and width, and the running
                /// width sum used to fit columns.
                /// </summary>
                public class LayoutTabelle
                {
                    internal double ZeilenhöheÜberschrift; //überschrift

                    private double _gesamtBreiteAllerSpalten; 

                    private int _seitenindexmittabelle;
                    private int _objektindexmittabelle;

                    private Table _migratemptabelle;

                    private Seite _seite;

                    public LayoutTabelle(Seite p)
                    {
                        _seite = p;
                    }


                    public MigraDoc.DocumentObjectModel.Tables.Table MigraTable { get => _migratemptabelle; set => _migratemptabelle = value; }
                    internal int SeitenIndexMitTabelle { get => _seitenindexmittabelle; }
                    internal int ObjektIndexMitTabelle { get => _objektindexmittabelle; }
                    internal double ZeilenhöheSchachtzeile { get; set; }
                    /// <summary>
                    /// PosSpaltenPosition and PosSpaltenBreite are the left edge and inner width of
                    /// the symbol column in page coordinates, set by
                    /// TabellenFormatierungMigraErmitteln and read by ZeichnePositionsSymbole.
                    /// </summary>
                    public double PosSpaltenPosition { get; internal set; }
                    public double PosSpaltenBreite { get; internal set; }
                    public MigraDoc.Rendering.TableFormatInfo TableFormatInfo { get; internal set; }
                    public double GesamtBreiteAllerSpalten { get => _gesamtBreiteAllerSpalten; set => _gesamtBreiteAllerSpalten = value; }



                    /// <summary>
                    /// Adds the table to the given section so DocumentRenderer can format it, sets
                    /// one column per definition and tags it for lookup after rendering.
                    /// </summary>
                    internal MigraDoc.DocumentObjectModel.Section TabelleAnlegen(MigraDoc.DocumentObjectModel.Section section, int spaltenanzahl, string TabellenTag)
                    {
                        this._migratemptabelle = new MigraDoc.DocumentObjectModel.Tables.Table();
                        this._migratemptabelle = section.AddTable();
                        this._migratemptabelle.Style = "Table";

                        for (int i = 0; i < spaltenanzahl; i++)
                        {
                            this._migratemptabelle.AddColumn();
                        }

                        this._migratemptabelle.Tag = TabellenTag;
                        // The 0.5 border width is reused as the cell border and as the offset in
                        // the row height and symbol position sums.
                        this._migratemptabelle.Borders.Width = 0.5;
                        this._migratemptabelle.Borders.Color = MigraDoc.DocumentObjectModel.Colors.LightGray;

                        return section;
                    }


                    //Sucht die gerenderte Tabelle mit dem Tag der MigraTable und liefert deren Formatinformationen
                    internal MigraDoc.Rendering.TableFormatInfo Migra_Ermittle_TableFormatInfo(MigraDoc.Rendering.DocumentRenderer migradocrenderer)
                    {
                        List<int> SeitenMitTabelle = new List<int>();
                        List<int> ObjekteMitTabelle = new List<int>();
                        DocumentObject[] objekte;
                        int anzahlSeiten = migradocrenderer.FormattedDocument.PageCount;
                        _seitenindexmittabelle = 0;
                        // Formatted pages are numbered from 1. Every table with the same Tag is
                        // recorded with its page and object index.
                        for (int seitenNr = 1; seitenNr <= anzahlSeiten; seitenNr++)
                        {
                            objekte = migradocrenderer.GetDocumentObjectsFromPage(seitenNr);
                            for (int i = 0; i < objekte.Length; i++)
                            {
                                if (objekte[i].GetType() == typeof(MigraDoc.DocumentObjectModel.Tables.Table) && objekte[i].Tag.ToString() == MigraTable.Tag.ToString())
                                {
                                    SeitenMitTabelle.Add(seitenNr);
                                    ObjekteMitTabelle.Add(i);
                                }
                            }
                        }
                        // The smallest page number and the smallest object index are taken
                        // separately. If no table is found, Min throws on the empty list.
                        _seitenindexmittabelle = SeitenMitTabelle.Min();
                        _objektindexmittabelle = ObjekteMitTabelle.Min();
                        // The render info at that page and index holds the TableFormatInfo, whose
                        // FormattedCells give each cell's laid-out size.
                        return migradocrenderer.FormattedDocument.GetRenderInfos(Convert.ToInt16(_seitenindexmittabelle))[_objektindexmittabelle].FormatInfo as MigraDoc.Rendering.TableFormatInfo;
                    }

                    internal void Migra_Erstelle_Spaltenüberschriften(Ausgabedokument ausdok, int Textgröße, string Textstil, Dictionary<string, HaltungUndInspektion.Spalte> Spaltendefinitionen)
                    {
                        int lfdCol = 0;
                        // Clearing first makes the heading row index 0, whatever rows the table
                        // had before.
                        MigraTable.Rows.Clear();
                        Row ueberschriftZeile = MigraTable.AddRow();
                        Cell zelle;
                        foreach (HaltungUndInspektion.Spalte spalte in Spaltendefinitionen.Values)
                        {
                            zelle = ueberschriftZeile[lfdCol];
                            zelle.AddParagraph(spalte.SPALTE_UEBERSCHRIFT);
                            zelle.Format.Font.Name = Textstil;
                            zelle.Format.Font.Size = Textgröße;
                            zelle.Format.Font.Bold = true;
                            zelle.Borders.Top.Width = MigraTable.Borders.Width;
                            zelle.Borders.Bottom.Width = MigraTable.Borders.Width;
                            zelle.Borders.Width = MigraTable.Borders.Width;
                            zelle.Borders.Color = MigraTable.Borders.Color;
                            // Left-aligned headings are pulled 3 to the left.
                            if (spalte.Ausrichtung == "left")
                                zelle.Format.LeftIndent = -3;
                            lfdCol++;
                        }
                    }

                    internal void Migra_Erstelle_Schachtzeile(Ausgabedokument ausdok, int Textgröße, string Textstil, string SchachtObenOderUnten, string Schachtnummer, Dictionary<string, HaltungUndInspektion.Spalte> Spaltendefinitionen)
                    {
                        Cell zelle = MigraTable.AddRow()[0];
                        // The single cell spans every column: with 5 column definitions,
                        // MergeRight is 4.
                        zelle.MergeRight = Spaltendefinitionen.Count() - 1;
                        zelle.Borders.Right.Width = MigraTable.Borders.Width;
                        zelle.Borders.Bottom.Width = MigraTable.Borders.Width;
                        zelle.Borders.Color = MigraTable.Borders.Color;
                        zelle.AddParagraph(SchachtObenOderUnten + ": " + Schachtnummer);
                        zelle.Format.Alignment = ParagraphAlignment.Center;
                        zelle.Format.KeepTogether = true;
                        zelle.Format.Font.Name = Textstil;
                        zelle.Format.Font.Size = Textgröße;
                        zelle.Format.Font.Bold = true;
                        zelle.Format.Font.Color = MigraDoc.DocumentObjectModel.Colors.Blue;
                    }

                    //Höchste gerenderte Zellenhöhe der Zeile inkl. oberem und unterem Rand
                    internal double Migra_Zeilenhöhe_ermitteln(Row row, MigraDoc.Rendering.TableFormatInfo tfi)
                    {
                        // InnerHeight is a non-public FormattedCell property, so it is read
                        // through reflection. The row height is the largest inner height plus top
                        // and bottom border: 12.4 with borders of 0.5 gives 13.4.
                        PropertyInfo innerHeight = typeof(MigraDoc.Rendering.FormattedCell).GetProperties(BindingFlags.Instance | BindingFlags.NonPublic).ToArray().FirstOrDefault(p => p.Name == "InnerHeight");
                        XUnit zeilenhöhe = 0;
                        foreach (Cell zelle in row.Cells)
                        {
                            try
                            {
                                MigraDoc.Rendering.FormattedCell formatierteZelle = tfi.FormattedCells[zelle];
                                zeilenhöhe = Math.Max((XUnit)innerHeight.GetValue(formatierteZelle) + XUnit.FromPoint(zelle.Borders.Top.Width.Point) + XUnit.FromPoint(zelle.Borders.Bottom.Width.Point), zeilenhöhe);
                            }
                            catch
                            {
                                // Cells without their own formatted entry, such as those covered
                                // by MergeRight in a shaft row, fall back to the first cell's
                                // inner height with their own borders.
                                MigraDoc.Rendering.FormattedCell ersteZelle = tfi.FormattedCells[row.Cells[0]];
                                zeilenhöhe = Math.Max((XUnit)innerHeight.GetValue(ersteZelle) + XUnit.FromPoint(zelle.Borders.Top.Width.Point) + XUnit.FromPoint(zelle.Borders.Bottom.Width.Point), zeilenhöhe);
                            }
                        }
                        return Convert.ToDouble((float)Unit.FromPoint(zeilenhöhe.Point));
                    }

                    //Gerenderte Zellenbreite inkl. oberem und unterem Rand
                    internal double Migra_Spaltenbreite_ermitteln(Cell cell, MigraDoc.Rendering.TableFormatInfo tfi)
                    {
                        // The width is read through reflection in the same way, from the
                        // non-public InnerWidth, plus the cell's top and bottom border widths.
                        PropertyInfo innerWidth = typeof(MigraDoc.Rendering.FormattedCell).GetProperties(BindingFlags.Instance | BindingFlags.NonPublic).ToArray().FirstOrDefault(p => p.Name == "InnerWidth");
                        XUnit spaltenbreite = 0;
                        MigraDoc.Rendering.FormattedCell formatierteZelle = tfi.FormattedCells[cell];
                        spaltenbreite = Math.Max((XUnit)innerWidth.GetValue(formatierteZelle) + XUnit.FromPoint(cell.Borders.Top.Width.Point) + XUnit.FromPoint(cell.Borders.Bottom.Width.Point), spaltenbreite);
                        return Convert.ToDouble((float)Unit.FromPoint(spaltenbreite.Point));
                    }

                    /// <summary>
                    /// A negative result means the columns are wider than the drawing area, and a
                    /// positive one is the width still free.
                    /// </summary>
                    internal double BerechneRestBreite(double SummeBreiteAllerSpalten)
                    {
                        return _seite.grafik.ÄußererZeichenbereich.Width - SummeBreiteAllerSpalten;
                    }

                    //Ermittelt Mindest-, Median- und Maximalbreiten der Spalten aus Überschriften und Zelleninhalten
                    internal Dictionary<string, HaltungUndInspektion.Spalte> Textbreiten_Get(string FontName, double FontHeight, Dictionary<string, HaltungUndInspektion.Spalte> Spaltenvorlage)
                    {
                        double textbreite = 0;
                        XFont fettSchrift = new XFont(FontName, FontHeight, XFontStyleEx.Bold);
                        foreach (HaltungUndInspektion.Spalte spalte in Spaltenvorlage.Values)
                        {
                            // Each heading word plus "x" is measured in bold. For "Lage-Umfang"
                            // the words "Lagex" and "Umfangx" are measured, and the wider one
                            // raises Länge_Min.
                            foreach (string wort in spalte.SPALTE_UEBERSCHRIFT.Split('-', '/', ' '))
                            {
                                textbreite = _seite.XGraphic.MeasureString(wort + "x", fettSchrift).Width;
                                if (textbreite > spalte.Länge_Min)
                                    spalte.Länge_Min = textbreite;
                            }
                        }

                        XFont normalSchrift = new XFont(FontName, FontHeight, XFontStyleEx.Regular);
                        double zellTextbreite = 0;
                        List<double> zellTextbreiten = new List<double>();
                        double maxTextbreite = 0;
                        // zuschlag both sets the number of "W" characters added to each word and
                        // is added to Länge_Max. With 1, one "W" is appended.
                        double zuschlag = 1;
                        StringBuilder zuschlagText = new StringBuilder("");
                        for (int i = 0; i < zuschlag; i++)
                        {
                            zuschlagText.Append("W");
                        }
                        int reihenfolge = 0;
                        Dictionary<string, HaltungUndInspektion.Spalte> rückgabe = Spaltenvorlage;
                        textbreite = 0;
                        foreach (HaltungUndInspektion.Spalte spalte in Spaltenvorlage.Values)
                        {
                            maxTextbreite = spalte.Länge_Min;
                            zellTextbreiten = new List<double>();
                            foreach (HaltungUndInspektion.Zustand zustand in _seite.SubsetZustände.Values)
                            {
                                // The longest full cell text over the page's conditions sets the
                                // maximum width, and each cell width also goes into the median
                                // list.
                                zellTextbreite = _seite.XGraphic.MeasureString(zustand.Spalten[spalte.SPALTE_UEBERSCHRIFT].Inhalt_Gesamt, normalSchrift).Width;
                                zellTextbreiten.Add(zellTextbreite);
                                if (zellTextbreite > maxTextbreite)
                                {
                                    Console.WriteLine("maxTextWidth x: " + maxTextbreite.ToString());
                                    Console.WriteLine("CellTextWidth x: " + zellTextbreite.ToString());
                                    maxTextbreite = zellTextbreite;
                                }
                                // The widest single word of any cell, plus the added "W", raises
                                // Länge_Min, so a column is not narrowed below its longest word.
                                foreach (string wort in zustand.Spalten[spalte.SPALTE_UEBERSCHRIFT].Inhalt_Gesamt.Split(' '))
                                {
                                    textbreite = _seite.XGraphic.MeasureString(wort + zuschlagText.ToString(), normalSchrift).Width;
                                    if (textbreite > spalte.Länge_Min)
                                        spalte.Länge_Min = textbreite;
                                }
                            }
                            spalte.SetMedian(zellTextbreiten.ToArray());
                            // Länge_Max is added to, not reset, so a value already on the shared
                            // Spalte object carries into the sum.
                            spalte.Länge_Max = spalte.Länge_Max + maxTextbreite + zuschlag;
                            spalte.REIHENFOLGE = reihenfolge;
                            // Example: median 40 and Länge_Max 120 give |40 - 60| / 120 / 2 ≈
                            // 0.083, below 0.4, and 120 > 100, so the column is marked
                            // shortenable.
                            if (Math.Abs(spalte.Länge_Median - spalte.Länge_Max / 2) / spalte.Länge_Max / 2 < 0.4 && spalte.Länge_Max > 100)
                                spalte.KürzbarJaNein = true;
                            else
                                spalte.KürzbarJaNein = false;

                            //Symbolspalte hat feste Maße
                            if (spalte.IstGrafikspalte_LageAmUmfang)
                            {
                                // The symbol column is fixed at a maximum of 25, a minimum of at
                                // least 21 and a median of 12, and it is not shortenable, whatever
                                // its content measured.
                                spalte.Länge_Max = 25;
                                if (spalte.Länge_Min < 21)
                                    spalte.Länge_Min = 21;
                                spalte.SetMedian(12d);
                                spalte.REIHENFOLGE = reihenfolge;
                                spalte.KürzbarJaNein = false;
                            }
                            // A column with almost no measured text falls back to its heading
                            // width in the regular font.
                            if (spalte.Länge_Max <= 4)
                                spalte.Länge_Max = _seite.XGraphic.MeasureString(spalte.SPALTE_UEBERSCHRIFT, normalSchrift).Width;
                            if (spalte.Länge_Max < spalte.Länge_Min)
                                spalte.Länge_Max = spalte.Länge_Min;
                            spalte.Spaltenbreite = spalte.Länge_Max;
                            // The sum of all starting widths drives the fitting loop in
                            // Textbreiten_Fit.
                            _gesamtBreiteAllerSpalten += spalte.Länge_Max;
                            reihenfolge++;
                        }
                        return rückgabe;
                    }

                    //Kürzt oder verbreitert die Spalten auf die verfügbare Breite der Seite
                    public Dictionary<string, HaltungUndInspektion.Spalte> Textbreiten_Fit(Dictionary<string, HaltungUndInspektion.Spalte> spaltenvorlage)
                    {
                        // Every column is marked shortenable here, which replaces the flags set in
                        // Textbreiten_Get.
                        foreach (KeyValuePair<string, HaltungUndInspektion.Spalte> kp in spaltenvorlage)
                            kp.Value.KürzbarJaNein = true;

                        // The enumerable is lazy and ordered by Länge_Max, so each pass reads the
                        // columns from narrowest to widest maximum.
                        IEnumerable<KeyValuePair<string, HaltungUndInspektion.Spalte>> kürzbareSpalten = spaltenvorlage.OrderBy(x => x.Value.Länge_Max).Where(y => y.Value.KürzbarJaNein);
                        if (kürzbareSpalten.Count() == 0)
                            kürzbareSpalten = spaltenvorlage.OrderBy(x => x.Value.Länge_Max);

                        double restbreite = BerechneRestBreite(_gesamtBreiteAllerSpalten);
                        int durchgang = 0;
                        double kürzungsfaktor = 0.95;
                        if (restbreite < 0)
                        {
                            Console.WriteLine("Spalten müssen gekürzt werden um " + restbreite.ToString() + "! Anzahl kürzbarer Spalten: " + kürzbareSpalten.ToList().Count.ToString());
                            string ueberschrift;
                            double breite;
                            // Each pass shrinks every column by 5 %. Example: area 500, widths
                            // 200, 200 and 140 with a sum of 540 give 513 after pass 1 and 487.35
                            // after pass 2, and the loop stops.
                            while (BerechneRestBreite(_gesamtBreiteAllerSpalten) < 0)
                            {
                                durchgang++;
                                foreach (KeyValuePair<string, HaltungUndInspektion.Spalte> kp in kürzbareSpalten)
                                {
                                    ueberschrift = kp.Value.SPALTE_UEBERSCHRIFT;
                                    breite = spaltenvorlage[ueberschrift].Spaltenbreite;
                                    // A column whose next step would reach its Länge_Min is
                                    // skipped. From pass 100 on this check no longer applies, so
                                    // the loop keeps shrinking until the sum fits.
                                    if (kürzungsfaktor * breite <= kp.Value.Länge_Min && durchgang < 100)
                                    {
                                        Console.WriteLine("Durchgang " + durchgang.ToString() + ", Spalte " + ueberschrift + " wurde NICHT!!! gekürzt von " + breite.ToString() + ") auf " + (kürzungsfaktor * breite).ToString() + ")! ");
                                        Console.WriteLine("(Mindestlänge ist  " + kp.Value.Länge_Min.ToString() + " ) ");
                                    }
                                    else
                                    {
                                        spaltenvorlage[ueberschrift].Spaltenbreite = kürzungsfaktor * breite;
                                        _gesamtBreiteAllerSpalten -= (1 - kürzungsfaktor) * breite;
                                        Console.WriteLine("Durchgang " + durchgang.ToString() + ", Spalte " + ueberschrift + " wurde gekürzt von " + breite.ToString() + ") auf " + (kürzungsfaktor * breite).ToString() + ")! ");
                                    }
                                }
                            }
                        }

                        restbreite = BerechneRestBreite(_gesamtBreiteAllerSpalten);
                        if (restbreite > 0)
                        {
                            // Leftover width is shared equally: 12.65 free over 3 columns adds
                            // about 4.22 to each.
                            double verbreiterung = restbreite / spaltenvorlage.Count();
                            foreach (string schlüssel in spaltenvorlage.Keys)
                            {
                                spaltenvorlage[schlüssel].Spaltenbreite = spaltenvorlage[schlüssel].Spaltenbreite + verbreiterung;
                                Console.WriteLine("Spalte " + spaltenvorlage[schlüssel].SPALTE_UEBERSCHRIFT + " wurde VERBREITERT um " + verbreiterung.ToString() + " auf " + spaltenvorlage[schlüssel].Spaltenbreite.ToString() + verbreiterung.ToString() + ")! ");
                            }
                        }

                        //Breiten an die Spalten der Zustände weitergeben
                        foreach (HaltungUndInspektion.Zustand zustand in _seite.SubsetZustände.Values)
                        {
                            // Each condition's own Spalte entry gets the final width as well, so
                            // the per-row column objects match the definitions.
                            foreach (KeyValuePair<string, HaltungUndInspektion.Spalte> kp in spaltenvorlage)
                            {
                                zustand.Spalten[kp.Value.SPALTE_UEBERSCHRIFT].Spaltenbreite = spaltenvorlage[kp.Value.SPALTE_UEBERSCHRIFT].Spaltenbreite;
                            }
                        }
                        return spaltenvorlage;
                    }
                }

            }

            /// <summary>
            /// Holds the four page margins that Anlegen copies from the Parametersatz.
            /// </summary>
            public class Seitenrand
            {
                double _randLinksPx;
                double _randRechtsPx;
                double _randObenPx;
                double _randUntenPx;

                public Seitenrand(double randLinksPx, double randRechtsPx, double RandObenPx, double RandUntenPx)
                {
                    this._randLinksPx = randLinksPx;
                    this._randRechtsPx = randRechtsPx;
                    this._randObenPx = RandObenPx;
                    this._randUntenPx = RandUntenPx;
                }

                public double RandLinksPx { get => _randLinksPx; set => _randLinksPx = value; }
                public double RandRechtsPx { get => _randRechtsPx; set => _randRechtsPx = value; }
                public double RandObenPx { get => _randObenPx; set => _randObenPx = value; }
                public double RandUntenPx { get => _randUntenPx; set => _randUntenPx = value; }
            }

            public class Fusszeile : SYVELIO.Protokollierung
            {
                public Fusszeile(Haltungsbestandsprotokoll hBG)
                {
                    // Example: "{Erstellt_Am} {Seite} {Erstellt_Von}" becomes
                    // "Erstellt_Am|Seite|Erstellt_Von|" after the brace and space replacements.
                    // Spaces are removed before the date and creator texts are put in, so those
                    // keep their own spaces.
                    string test = hBG.ParameterSatz.FUSSZEILE_TEXT_INHALT.Replace("{", "");
                    test = test.Replace("}", "|");
                    test = test.Replace(" ", "");

                    test = test.Replace("Erstellt_Am", System.DateTime.Now.ToShortDateString());
                    test = test.Replace("Erstellt_Von", "SYVELIO Geoinformatik");

                    // Splitting at "|" leaves an empty last entry when the text ends with "}".
                    // SchreibeFußzeile reads entries 0 to 2, so the text needs at least three
                    // segments.
                    _attribute_fusszeile = test.Split('|');
                }
                private string[] _attribute_fusszeile = new string[4];
                public string[] AttributeFusszeile { get => _attribute_fusszeile; set => _attribute_fusszeile = value; }


            }


            /// <summary>
            /// The cursor between TabelleEinfügen calls: VON_Z is the next condition index,
            /// NochEineSeiteNötig asks for another page, and Rest is the dictionary to continue
            /// from.
            /// </summary>
            public class InOutRest
            {
                //VON indizierung
                public int VON_Z { get; set; }
                public int BIS_Z{ get; set; }
                public bool NochEineSeiteNötig { get; set; }

                public Dictionary<string, HaltungUndInspektion.Zustand> Rest { get; set; }
            }
        }

        //Klasse für die Anbindung an eine SQLite-Umgebung
        public class SQLite:SYVELIO.Protokollierung
        {
            /// <summary>
            /// Holds the file names, without folders, of the merged PDFs from the last
            /// Protokollerstellen run.
            /// </summary>
            private List<string> _dateiliste_protokolle = new List<string>();
            public List<string> pdfDateiListe { get => _dateiliste_protokolle; internal set => _dateiliste_protokolle = value; }

            /// <summary>
            /// Runs a whole job in order: check the inputs, open SQLite, map the ENUMs to
            /// inspection GUIDs, load the inspections and the parameter set, then render one PDF
            /// per inspection and merge them. Any step that fails writes the log through
            /// Abbruchprüfung and returns false.
            /// </summary>
            public bool Protokollerstellen(string EinSqlitePfad, string Protokollpfad, string pdfPfad, List<string> ENums, string ParametersatzName)
            {

                // The switch is fixed to "HL" here, so the switch check in PrüfeEingangsdaten
                // passes.
                string schalter_HL_oder_I = "HL";

                //Objekte der Klassen
                Haltungsbestandsprotokoll haltungsbestandsprotokoll = new Haltungsbestandsprotokoll();
                SYVELIO.Protokollierung gesamtprotokoll = new SYVELIO.Protokollierung();

                gesamtprotokoll.Protokolldatei = new System.IO.FileInfo(Protokollpfad);


                // PrüfeEingangsdaten reports through _status and Meldungsliste, and its return
                // value is not used.
                PrüfeEingangsdaten(EinSqlitePfad ,Protokollpfad, pdfPfad, schalter_HL_oder_I, ENums);
                try { 
                    // Abbruchprüfung copies the input-check messages into the run log and writes
                    // the log if the check failed. An exception while doing so ends the run.
                    Abbruchprüfung(gesamtprotokoll, this.Meldungsliste, this._status); 
                }
                catch { 
                    return false; 
                }
                if (!this.Status)
                {
                    haltungsbestandsprotokoll.ParameterSatz.Meldungsliste.Add(new Ereignis(true, "SQLite-Verbindung kann nicht hergestellt werden",false, true, 1));
                    return false;
                }


                // Opening the database is checked separately from the input checks, through the
                // SQLeicht object's own Status.
                SYVELIO.Datenbankfunktionen.SQLeicht EinSqlite = new SYVELIO.Datenbankfunktionen.SQLeicht(new FileInfo(EinSqlitePfad));
                if (!EinSqlite.Status)
                {
                    haltungsbestandsprotokoll.ParameterSatz.Meldungsliste.Add(new Ereignis(true, "SQLite-Verbindung konnte nicht hergestellt werden",false, true, 1));
                    return false;
                }

                //Überschreibe ENums mit Inspektions-Guids
                List<string> InspektionsGuids = new List<string>();


                //InspektionsGuids, Reine SQlite-Version (mit Haltungs bzw Leitungs-Nummer anstelle Inspektions-IDs
                haltungsbestandsprotokoll.ParameterSatz.Meldungsliste.Add(new Ereignis(false, "Lese ID_GUIDs der aktuellen Inspektionen (Umweg zu den Inspektions-IDs über Haltung oder Leitungs-Nummer)", true, true, 1));

                // Every ENUM is quoted with SqlText and joined into an IN list. For ENUMs a and b
                // the clause reads ENUM IN ('a','b'), and the result is keyed by ID_GUID.
                EinSqlite.Abfrage("Haltungen", 
                    "SELECT * FROM \"RennoLix > Verwaltung > Haltungsbestandsprotokolle > SoFu > aktuelleInspektionen\" WHERE ENUM IN ('" + String.Join("','", ENums.Select(e => SqlText(e))) + "')", 
                    "ID_GUID");
                // The result is checked by whether the "Haltungen" entry exists in AbfragenDict.
                // Without it, the run ends with a logged message and no PDF.
                if (!EinSqlite.AbfragenDict.ContainsKey("Haltungen"))
                {
                    haltungsbestandsprotokoll.ParameterSatz.Meldungsliste.Add(new Ereignis(true, "Fehlende aktuelle Inspektion(en) zu Haltung(en) / Leitung(en) mit den ENums " +
                    String.Join("','", ENums) +
                    "\r\n\r\nEs wird kein Protokoll zu dieser Haltung / Leitung erstellt.", true, true, 1));
                    Abbruchprüfung(gesamtprotokoll, haltungsbestandsprotokoll.ParameterSatz.Meldungsliste, false);
                    return false;
                }


                // Every result row's ID_GUID is collected, so a line with several current
                // inspections yields several GUIDs.
                foreach (Dictionary<string, string> kp in EinSqlite.AbfragenDict["Haltungen"].Values)
                {
                    foreach (string feldname in kp.Keys)
                    {
                        if (feldname == "ID_GUID")
                        {
                            InspektionsGuids.Add(kp["ID_GUID"]);
                        }
                    }
                }
                // The caller's list is cleared, because List is a reference type and Clear changes
                // the caller's object too.
                ENums.Clear(); //Ab hier wird keine Enum mehr verwendet



                haltungsbestandsprotokoll.ParameterSatz.Meldungsliste.Add(new Ereignis(false, "DATEN > Inspektion(en) werden einlesen", true, true, 1));

                // All inspection rows are loaded in one query and later looked up by GUID in
                // AbfragenDict["Inspektionen"].
                EinSqlite.Abfrage("Inspektionen", 
                    "SELECT * FROM \"RennoLix > Verwaltung > Haltungsbestandsprotokolle > SoFu > InspektionenHaltungenLeitungen > SQLite\" WHERE ID_GUID IN ('" + String.Join("','", InspektionsGuids.Select(g => SqlText(g))) + "')", 
                    "ID_GUID");
                if (!EinSqlite.Status)
                {
                    gesamtprotokoll.Meldungsliste.AddRange(EinSqlite.Meldungsliste);
                    return false;
                }


                haltungsbestandsprotokoll.ParameterSatz.Meldungsliste.Add(new Ereignis(false, "PARAMETRIERUNG > Parametersatz, Kopfattribute, Hz-Codes, Spalten werden einlesen", true, true, 1));

                // The result is keyed by Name, so the lookup below uses ParametersatzName as the
                // row key and needs an exact match of the stored name.
                EinSqlite.Abfrage("ParaSatz",
                    "SELECT * FROM \"RennoLix > Verwaltung > Haltungsbestandsprotokolle\" WHERE NAME = '" + SqlText(ParametersatzName) + "'",
                    "Name");
                if (!EinSqlite.AbfragenDict.ContainsKey("ParaSatz"))
                {
                    haltungsbestandsprotokoll.ParameterSatz.Meldungsliste.Add(new Ereignis(true, "Parametersatz '" + ParametersatzName + "' nicht gefunden", true, true, 1));
                    Abbruchprüfung(gesamtprotokoll, haltungsbestandsprotokoll.ParameterSatz.Meldungsliste, false);
                    return false;
                }

                // The parameter set's ID_GUID links the header attribute and column queries to
                // this set.
                string ID_GUID_PARASATZ = EinSqlite.AbfragenDict["ParaSatz"][ParametersatzName]["ID_GUID"];
                EinSqlite.Abfrage("Kopfattribute",
                    "SELECT * FROM \"RennoLix > Verwaltung > Haltungsbestandsprotokolle > Kopfattribute\" WHERE ID_PARA = '" + SqlText(ID_GUID_PARASATZ) + "'",
                    "ID_GUID");

                EinSqlite.Abfrage("Spalten",
                    "SELECT * FROM \"RennoLix > Verwaltung > Haltungsbestandsprotokolle > SoFu > Spalten\" WHERE ID_PARA = '" + SqlText(ID_GUID_PARASATZ) + "'",
                    "ID_GUID");


                haltungsbestandsprotokoll.ParameterSatz.Meldungsliste.Add(new Ereignis(false, "PARAMETRIERUNG > Rohdaten werden als Vorlage für ALLE Inspektionen in neue Instanz von Haltungsbestandsprotokoll umgespeichert", true,true, 1));
                // The three transfer steps run in this order. After each, its messages go into the
                // run log, the message list is cleared so they are not copied twice, and a failed
                // step ends the run.
                haltungsbestandsprotokoll.ParameterSatz.SQLite_Übergebe_Protokolleigenschaften_an_Parametersatz(EinSqlite.AbfragenDict["ParaSatz"]);
                Abbruchprüfung(gesamtprotokoll, haltungsbestandsprotokoll.ParameterSatz.Meldungsliste, haltungsbestandsprotokoll.ParameterSatz.Status);
                haltungsbestandsprotokoll.ParameterSatz.Meldungsliste.Clear();
                if (!haltungsbestandsprotokoll.ParameterSatz.Status)
                    return false;

                haltungsbestandsprotokoll.ParameterSatz.SQLite_Übergebe_Spalten_an_Parametersatz(EinSqlite);
                Abbruchprüfung(gesamtprotokoll, haltungsbestandsprotokoll.ParameterSatz.Meldungsliste, haltungsbestandsprotokoll.ParameterSatz.Status);
                haltungsbestandsprotokoll.ParameterSatz.Meldungsliste.Clear();
                if (!haltungsbestandsprotokoll.ParameterSatz.Status)
                    return false;

                haltungsbestandsprotokoll.ParameterSatz.SQLite_Übergebe_Kopfattribute_an_Parametersatz(EinSqlite);
                Abbruchprüfung(gesamtprotokoll, haltungsbestandsprotokoll.ParameterSatz.Meldungsliste, haltungsbestandsprotokoll.ParameterSatz.Status);
                haltungsbestandsprotokoll.ParameterSatz.Meldungsliste.Clear();
                if (!haltungsbestandsprotokoll.ParameterSatz.Status)
                    return false;


                string AbfrageMitBefehl = "";



                string AbfrageStatement = "SELECT * FROM \"_UDV:T_Allgemeine_Parameter\" WHERE Name = '" + "RennoLix > Haltungsbestandsprotokolle > Zustände SQLite" + "'";
                // The per-inspection condition query is stored as text in a parameter row and is
                // read once here.
                EinSqlite.Abfrage("ZustScript", AbfrageStatement, "Name");

                int lfdnr = 1;
                Haltungsbestandsprotokoll.Ausgabedokument  alleausgabedokumente = null;
                

                List<Haltungsbestandsprotokoll.Ausgabedokument> alleausgabedokumenteListe = new List<Ausgabedokument>();


                foreach (string id_guid_inspektion in InspektionsGuids)
                {

                    haltungsbestandsprotokoll.ParameterSatz.Meldungsliste.Clear();
                    Haltungsbestandsprotokoll einzelprotokoll = new Haltungsbestandsprotokoll();
                    // Each inspection gets a new report object but shares this Parametersatz, so
                    // column widths set while rendering one inspection stay on the shared Spalte
                    // objects.
                    einzelprotokoll.ParameterSatz = haltungsbestandsprotokoll.ParameterSatz; //Für jede Inspektion ein neues Objekt, aber immer der gleiche Parametersatz

                    //erzeuge ein neues haltungsobjekt für jede guid.
                    HaltungUndInspektion ha = new HaltungUndInspektion(id_guid_inspektion);

                                        einzelprotokoll.Meldungsliste.Add(
                                            new Ereignis(
                                            false,
                                            "\r\n-----------------------------------\r\n" +
                                            "Inspektion " + id_guid_inspektion + " \r\n" +
                                            "-----------------------------------\r\n",
                                            true, true, 1));

                    // Fills the line and inspection fields from this GUID's row of the combined
                    // inspection query.
                    ha.Datenzuweisen_HaltUndInsp(EinSqlite.AbfragenDict["Inspektionen"][id_guid_inspektion], id_guid_inspektion);


                    einzelprotokoll.Meldungsliste.Add(
                    new Ereignis(
                    false,
                    "PARAMETRIERUNG > Kopfbereich > Parameter werden mit Inspektion " + id_guid_inspektion + " verknüpft",
                    true, true, 1));
                    // Header values are linked to this inspection. A failure sets ha.Status to
                    // false, and the check below then ends the whole run.
                    ha.ParasZuweisen_KopfAttribute(einzelprotokoll.ParameterSatz);

                    einzelprotokoll.Meldungsliste.AddRange(ha.Meldungsliste);
                    Abbruchprüfung(gesamtprotokoll, einzelprotokoll.Meldungsliste, ha.Status);

                    if (!ha.Status)
                        return false;


                    AbfrageMitBefehl = EinSqlite.AbfragenDict["ZustScript"]["RennoLix > Haltungsbestandsprotokolle > Zustände SQLite"]["Wert"].ToString();
                    // The placeholder "^MutterIdKlausel" in the stored query is replaced by a
                    // filter on this inspection's GUID, quoted with SqlText.
                    AbfrageMitBefehl = AbfrageMitBefehl.Replace("^MutterIdKlausel", " AND hz.ID_HALTUNGSINSPEKTION = '" + SqlText(id_guid_inspektion) + "'");

                    // Each inspection's result is stored under its own key, so earlier results
                    // stay in AbfragenDict.
                    EinSqlite.Abfrage("Zustände_Insp_" + id_guid_inspektion, AbfrageMitBefehl, "ID_GUID");

                    try
                    {
                        // A failed condition assignment is logged with the query text and the
                        // exception, and the inspection still goes on to Schreiben.
                        ha.SQLite_Zuweisung_Zustände(EinSqlite.AbfragenDict["Zustände_Insp_" + id_guid_inspektion]);
                    }
                    catch (Exception e) {
                        einzelprotokoll.Meldungsliste.Add(new Ereignis(true, AbfrageMitBefehl, false, true, 1));
                        einzelprotokoll.Meldungsliste.Add(new Ereignis(true, e.ToString(), false, true, 1));
                    }


                    einzelprotokoll.Meldungsliste.Add(
                    new Ereignis(
                    false,
                    "Protokoll zu Inspektion " + id_guid_inspektion + " wird geschrieben/pdf wird erstellt",
                    true, true, 1));
                    // lfdnr goes in as grafzahl and only affects the name of the measuring pass.
                    alleausgabedokumente = einzelprotokoll.Schreiben(ha, pdfPfad, lfdnr);
                    alleausgabedokumenteListe.Add(alleausgabedokumente);

                    Abbruchprüfung(gesamtprotokoll, einzelprotokoll.Meldungsliste, alleausgabedokumente.Status_Extern);
                    // Passing null as the message list makes AddRange throw, which Abbruchprüfung
                    // catches. The call then only writes the log when the document's _status is
                    // false.
                    Abbruchprüfung(gesamtprotokoll, null, alleausgabedokumente.Status);
                    lfdnr++;
                }


                List<SYVELIO.Protokollierung.Ereignis> MeldungslistePdfIntern;
                // Documents with Status_Extern false are left out of the merge, and false keeps
                // the merged files from being opened.
                List<FileInfo> neuePdfPfadUndNameListe = Haltungsbestandsprotokoll.PdfsConcattenUndAnzeigen(alleausgabedokumenteListe, false, out MeldungslistePdfIntern);

                foreach (FileInfo fi in neuePdfPfadUndNameListe)
                {
                    // Only the file name is kept, not the full path.
                    pdfDateiListe.Add(fi.Name);
                }
                gesamtprotokoll.Meldungsliste.AddRange(MeldungslistePdfIntern);

                gesamtprotokoll.Schreibe();


                try
                {
                    // Closing and disposing the connection can fail without affecting the result,
                    // so errors here are ignored.
                    EinSqlite.connSQLite.Close();
                    EinSqlite.connSQLite.Dispose();
                }
                catch { }
                return true;
            }

            //Verdoppelt einfache Anführungszeichen, damit ein Wert sicher als SQL-Textliteral eingesetzt werden kann
            private static string SqlText(string wert)
            {
                // Single quotes are doubled for use inside a single-quoted SQL literal, so "a'b"
                // becomes "a''b". Null gives null.
                return wert?.Replace("'", "''");
            }

            /// <summary>
            /// Methode prüft die Eingangswerte nach Plaußibilität. Nur bei vorhandenen Ergebnissobjekten für die gesamte Abfrage wird mit der Verarbeitung weitergemacht.
            /// </summary>
            private string PrüfeEingangsdaten(string einSqlitePfad, string protokollpfad, string pdfPfad, string schalter_HL_oder_I, List<string> h_oder_I_dhHaltungLeitung_oder_Inspektion)
            {
                // Each failed check sets _status to false, adds a message and returns at once. The
                // return value is null on every path.
                _status = true;

                // Only "HL" is accepted as the switch value.
                if (schalter_HL_oder_I != "HL")
                {
                    this._status = false;
                    this.Meldungsliste.Add(new Ereignis(true, "Der Schalter HL oder I (Haltung(en)/Leitung(en) bzw Inspektion(en) war nicht korrekt gesetzt (Schalterwert war '" + schalter_HL_oder_I + "').",false,true, 1));
                    return null;
                }

                if (!File.Exists(einSqlitePfad))
                {
                    _status = false;
                    Meldungsliste.Add(new Ereignis(true, "Die Sqlite-Datei " + einSqlitePfad + " wurde nicht gefunden",false,true, 1));
                    return null;
                }
                base.Meldungsliste.Add(new Ereignis(false, "Die Sqlite-Datei " + einSqlitePfad + " wurde gefunden",false,true, 1));


                FileInfo fileInfo = null;
                try
                {
                    // A protokollpfad the FileInfo constructor rejects leaves fileInfo null, so
                    // the message shows an empty folder name.
                    fileInfo = new FileInfo(protokollpfad);
                }
                catch (Exception) { 
                    _status = false; 
                    this.Meldungsliste.Add(new Ereignis(true, "Den Ordner " + fileInfo?.Directory?.ToString() + " zum Abspeichern der Logdatei gibt es nicht", false, true, 1)); 
                    return null; 
                }
                if (!fileInfo.Directory.Exists)
                {
                    _status = false;
                    this.Meldungsliste.Add(new Ereignis(true, "Den Ordner " + fileInfo.Directory?.ToString() + " zum Abspeichern der Logdatei gibt es nicht", false, true, 1));
                    return null;
                }
                this.Meldungsliste.Add(new Ereignis(false, "Die Logdatei wird im Ordner " + fileInfo.Directory?.ToString() + " gespeichert", false, true, 1));
                try
                {
                    // If pdfPfad is rejected, fileInfo keeps the log file's FileInfo, and the
                    // check below tests the log folder again. Since Schreiben uses pdfPfad as a
                    // prefix, "out/pdf/" checks the folder out/pdf, while "out/pdf" checks out and
                    // puts "pdf" in front of every file name.
                    fileInfo = new FileInfo(pdfPfad);
                }
                catch (Exception) { } //Pdfverzeichnis kann leergelassen sein bzw ist dann immer gleich dem Verzeichnis des Logs
                if (!fileInfo.Directory.Exists)
                {
                    _status = false;
                    this.Meldungsliste.Add(new Ereignis(true, "Den Ordner " + fileInfo.Directory?.ToString() + " zum Abspeichern der Haltungsbestandsprotokolle gibt es nicht", false, true, 1));
                    return null;
                }
                this.Meldungsliste.Add(new Ereignis(false, "Das Haltungsbestandsprotokoll wird im Ordner " + fileInfo.Directory?.ToString() + " gespeichert", false, true, 1));


                // An empty ENUM list sets _status to false, which the caller checks before opening
                // the database.
                PrüfeAnzahlEingelesenerObjekte(h_oder_I_dhHaltungLeitung_oder_Inspektion.Count(), "Haltungs-/Leitungsenums");



                return null;
            }

            /// <summary>
            /// The messages are copied into the run log, and the log file is written whenever
            /// status is false. A null list is ignored through the catch.
            /// </summary>
            private static void Abbruchprüfung(SYVELIO.Protokollierung gesamtprotokoll, List<SYVELIO.Protokollierung.Ereignis> meldungsliste, bool status)
            {
                    try
                    {
                        gesamtprotokoll.Meldungsliste.AddRange(meldungsliste);
                    }
                    catch { }


                if (!status)
                {
                    gesamtprotokoll.Schreibe();
                }
            }


            /// <summary>
            /// Methode prüft die Anzahl eingelesener Datensätze des jeweiligen Typs und ergänzt den _status um die jeweils
            /// pro Typ ermittelten Werte. Auch wird der _status auf "false" gesetzt, falls Beträge bei den geprüften Typen gleich
            /// Null sind.
            /// ist statutsbehaftet
            /// </summary>
            private bool PrüfeAnzahlEingelesenerObjekte(int z, string Objektart)
            {
                // _status is set from the count alone: any positive count sets it to true, and 0
                // sets it to false with an error message.
                if (z > 0)
                {
                    _status = true;
                    _ereignisliste.Add(new Ereignis(false, z.ToString() + " " + Objektart + " vorhanden \r\n",false,true, 1));
                }
                else
                {
                    _status = false;
                    _ereignisliste.Add(new Ereignis(true, "0 " + Objektart + " vorhanden!!",false,true, 1));
                }

                
                return _status;
            }

        }
    } //Ende Klasse Haltungsbestandsprotokoll
} // Ende Namespace
