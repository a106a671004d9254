/*
 * Merges, fills and converts Word documents and swaps images in them, by two routes: Word
 * automation through Interop, which starts a Word process, and direct package editing with the
 * Open XML SDK. Both merge methods use the first listed file as the base, append the others in
 * list order and write the result to a target path. Bookmark filling works on a copy of a
 * template, while footer and image replacement edit the given file in place. Most errors are
 * passed to MeldungsFenster.Zeigen instead of being thrown, so callers check return values or the
 * written file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Office.Interop.Word;


namespace SYVELIO
{
	public class WordText
	{

        /// <summary>
        /// Merges by automating Word: the first file is opened as the active document, and the
        /// others are inserted at the selection with a page break between each pair, then the
        /// result is saved under speichernunter. The list passed in is changed, because its first
        /// entry is removed during the merge.
        /// </summary>
        public static void FuegeWordDocszusammen_MitInterop(List<FileInfo> dateinamen, FileInfo DateiMitSeitenumbruch, FileInfo speichernunter)
        {
            object missing = System.Type.Missing;
            object objWdPageBreak = WdBreakType.wdPageBreak;

            // Each call starts its own Word application, which is quit after saving.
            var wordApplication = new Microsoft.Office.Interop.Word.Application();
            object fileToAttach = dateinamen.First().FullName;
            try
            {
                wordApplication.Documents.Open(ref fileToAttach, ref missing, ref missing,
                                    ref missing, ref missing, ref missing,
                                    ref missing, ref missing, ref missing,
                                    ref missing, ref missing, ref missing,
                                    ref missing, ref missing, ref missing).Activate();
                // With a single file, the insert steps are skipped and the document is simply
                // saved under the new name.
                if (dateinamen.Count() > 1)
                {
                    object unit = WdUnits.wdScreen;
                    wordApplication.Selection.MoveDown(ref unit, 8, ref missing);
                    wordApplication.Selection.InsertBreak(ref objWdPageBreak);
                    dateinamen.RemoveAt(0);
                    object enddokObject = true;
                    for (int i = 1; i < dateinamen.Count; i++) //ab dem zweiten Dokument eingeben
                    {
                        wordApplication.Selection.InsertFile(dateinamen.ElementAt(i - 1).FullName, ref missing, ref enddokObject, ref missing, ref missing);
                        wordApplication.Selection.InsertBreak(ref objWdPageBreak);
                    }
                    wordApplication.Selection.InsertFile(dateinamen.Last().FullName, ref missing, ref enddokObject, ref missing, ref missing);
                }
               
                wordApplication.ActiveDocument.SaveAs(speichernunter.FullName, ref missing, ref missing,
                                                    ref missing, ref missing, ref missing,
                                                    ref missing, ref missing, ref missing,
                                                    ref missing, ref missing, ref missing,
                                                    ref missing, ref missing, ref missing);
                ((_Document)wordApplication.ActiveDocument).Close(ref missing, ref missing, ref missing);
                wordApplication.Quit(ref missing, ref missing, ref missing);
            }
            catch (Exception ex)
            {
                // Any failure is rethrown to the caller, and Word is not quit on this path.
                throw ex;
            }

        }

        /// <summary>
        /// Merges the files with the Open XML SDK. The bytes of each file are collected, with the
        /// separator file's bytes after every file except the last. The body XML of every later
        /// entry is then appended into the body of the first entry in memory, and the result is
        /// written to speichernunter.
        /// </summary>
        public static void FuegeWordDocszusammen(List<FileInfo> dateinamen, FileInfo DateiMitSeitenumbruch, FileInfo speichernunter)
        {
            byte[] DateiMitSeitenumbruchListe = null;
            using (FileStream fs = File.OpenRead(DateiMitSeitenumbruch.FullName))
            {
                DateiMitSeitenumbruchListe  = new byte[fs.Length];
                fs.Read(DateiMitSeitenumbruchListe, 0, DateiMitSeitenumbruchListe.Length);
                fs.Close();
            };

            List<byte[]> CheckWorddateiStreamListe = new List<byte[]>();
            byte[] bytes = null;
            int Zaehler = 0;
            // Anzahl is used to leave out the separator after the last file. With three files, the
            // list becomes file, separator, file, separator, file, five entries in all.
            int Anzahl = dateinamen.Count();

            foreach (FileInfo file in dateinamen)
            {
                using (FileStream fs = file.OpenRead())
                {
                    if (!fs.CanRead)
                    {
                        MeldungsFenster.Zeigen("Word/202\nDatei \n" + file.FullName +" \nkann nicht gelesen werden!\n");
                    }
                    bytes = new byte[fs.Length];
                    fs.Read(bytes, 0, bytes.Length);
                    
                    CheckWorddateiStreamListe.Add(bytes);

                    if (Zaehler < Anzahl - 1)
                    {
                        fs.Read(DateiMitSeitenumbruchListe, 0, DateiMitSeitenumbruchListe.Length);
                        CheckWorddateiStreamListe.Add(DateiMitSeitenumbruchListe);
                    }
                    fs.Close();

                }
                Zaehler++;
            }


            // Only the first entry is loaded into the stream that is edited, so it supplies the
            // styles, headers and other parts of the result.
            MemoryStream stream = new MemoryStream();
            stream.Write(CheckWorddateiStreamListe[0], 0, CheckWorddateiStreamListe[0].Length);
            stream.Position = 0;
            int i = 1;
            try
            {
                using (WordprocessingDocument myDoc = WordprocessingDocument.Open(stream, true))
                {
                    // The base body is kept as an XElement, so the later bodies can be added as
                    // child elements before it is turned back into a Body.
                    XElement myXElement = XElement.Parse(myDoc.MainDocumentPart.Document.Body!.OuterXml);
                    i = 1;
                    // The loop starts at 1 because entry 0 is the base. The index i counts
                    // separator entries too, so in an error message it refers to the combined
                    // list, not to the input files.
                    for (; i < (CheckWorddateiStreamListe.Count); i++)
                    {
                        using (WordprocessingDocument myDoc2 = WordprocessingDocument.Open(new MemoryStream(CheckWorddateiStreamListe[i]), true))
                        {
                            XElement docPart = XElement.Parse(myDoc2.MainDocumentPart.Document.Body!.OuterXml);
                            // remove section properties
                            docPart = XElement.Parse(System.Text.RegularExpressions.Regex.Replace(docPart.ToString(), @"<w:sectPr(.+\r\n\s*)+</w:sectPr>\r\n", ""));
                            myXElement.Add(docPart);
                        }

                    }
                    // The whole body is replaced from the merged XML. The package is then saved
                    // and flushed, so the MemoryStream holds the complete document before the
                    // finally block reads it.
                    myDoc.MainDocumentPart.Document.Body = new Body(myXElement.ToString());
                    myDoc.MainDocumentPart.Document.Save();
                    myDoc.Package.Flush();
                    return;
                }

            }
            catch (OpenXmlPackageException e)
            {
                MeldungsFenster.Zeigen("Error while merging files. Document index " + i + "\n\n" + e);
                return;
            }
            catch (Exception e)
            {
                MeldungsFenster.Zeigen("Error while merging files. Document index " + i + "\n\n" + e);
                return;
            }
            finally
            {
                // This block runs after success and after both catch blocks, so the target file is
                // written from the stream in every case. After an error it holds whatever the
                // stream contained at that point.
                try
                {
                    File.WriteAllBytes(speichernunter.FullName, stream.ToArray());
                    Console.WriteLine("Stream geschlossen");
                } catch (Exception e)
                {
                    MeldungsFenster.Zeigen("Fehler beim Speichern des zusammengefügten Word-Dokumkents\n\n" + e); ;
                }
            }

        }

        /// <summary>
        /// Replaces every footer of the document at filepathTo with one new footer part. That
        /// part's content is copied from the first footer of filepathFrom, and it gets a PNG image
        /// part filled from bild.Bildpfad. Both files are opened for writing.
        /// </summary>
        public static void FuegeFusszeileMitBildAnWorddokumentAn(string filepathFrom, string filepathTo, WordBild bild)
        {
            using (var wordDocObj = WordprocessingDocument.Open(filepathTo, true))
            {
                var mainPart = wordDocObj.MainDocumentPart;

                // erste alle vorhandenen Footer aus dem Dokument entfernen
                mainPart.DeleteParts(mainPart.FooterParts);
                // The image part belongs to the new footer, so it is reachable from the footer's
                // own relationships.
                var footerPart = mainPart.AddNewPart<FooterPart>();
                var imagePart = footerPart.AddImagePart(ImagePartType.Png);
                var footerPartId = mainPart.GetIdOfPart(footerPart);
                var imagePartId = footerPart.GetIdOfPart(imagePart);

                using (var fileStream = new FileStream(bild.Bildpfad.FullName, FileMode.Open))
                {
                    imagePart.FeedData(fileStream);
                }

                using (var flyerDoc = WordprocessingDocument.Open(filepathFrom, true))
                {
                    var headerOrFooterPart = flyerDoc.MainDocumentPart.FooterParts.FirstOrDefault();

                    flyerDoc.MainDocumentPart.FooterParts.FirstOrDefault();
                    // If the source has no footer, the new footer part stays without content, but
                    // it is still referenced by every section below.
                    if (headerOrFooterPart is not null)
                    {
                        footerPart.FeedData(headerOrFooterPart!.GetStream()); // Copy footer to document
                    }
                }
                // Elements only returns the section properties that are direct children of the
                // body. Section breaks stored inside paragraphs keep no footer reference once the
                // old footer parts are deleted.
                var sectionProperties = mainPart.Document!.Body!.Elements<SectionProperties>();
                foreach (var section in sectionProperties)
                {
                    section.RemoveAllChildren<FooterReference>();
                    FooterReference footerReference = new FooterReference { Id = footerPartId };
                    // Removing the old references first leaves exactly one footer reference in
                    // each of these sections, and it points to the new part.
                    section.PrependChild(footerReference);
                }
            };
        }




        /// <summary>
        /// Maps bookmark names to the text that Wd_ErsetzeTextmarken writes in their place. Names
        /// not in the map are left unchanged.
        /// </summary>
        public Dictionary<string, string> Platzhalter
        {
            get { return _platzhalter; }
            set { _platzhalter = value; }
        }
        private Dictionary<string,string> _platzhalter = new();

        /// <summary>
        /// Schreibt die Word-Vorlage (.docx) nach ziel und ersetzt darin (Text, Kopf- und Fußzeilen) den Inhalt jeder
        /// Textmarke, deren Name ein Schlüssel von Platzhalter ist, durch den Wert; Zeilenumbrüche im Wert werden
        /// Zeilenumbrüche in Word. Die Schrift des ersten ersetzten Laufs bleibt. False nach einem Fehler.
        /// </summary>
        public bool Wd_ErsetzeTextmarken(FileInfo vorlage, FileInfo ziel)
        {
            try
            {
                // The target is overwritten if it exists, and only the copy is edited.
                File.Copy(vorlage.FullName, ziel.FullName, true);
                using (var dokument = WordprocessingDocument.Open(ziel.FullName, true))
                {
                    var teile = new List<OpenXmlPartRootElement> { dokument.MainDocumentPart.Document };
                    teile.AddRange(dokument.MainDocumentPart.HeaderParts.Select(h => (OpenXmlPartRootElement)h.Header));
                    teile.AddRange(dokument.MainDocumentPart.FooterParts.Select(f => (OpenXmlPartRootElement)f.Footer));
                    foreach (var teil in teile)
                    {
                        // A flat list of all elements in document order, so the content between a
                        // bookmark's start and end can be found by position.
                        var elemente = teil.Descendants().ToList();
                        foreach (var marke in teil.Descendants<BookmarkStart>().ToList())
                        {
                            if (marke.Name == null || !_platzhalter.TryGetValue(marke.Name.Value, out string wert))
                            {
                                continue;
                            }
                            // The end is matched by Id within the same part. If there is no end,
                            // bis equals von, and Take(0) removes nothing, so the new run is only
                            // inserted after the start.
                            var ende = teil.Descendants<BookmarkEnd>().FirstOrDefault(e => e.Id?.Value == marke.Id?.Value);
                            int von = elemente.IndexOf(marke);
                            int bis = ende == null ? von : elemente.IndexOf(ende);
                            // For a start at index 10 and an end at index 15, Skip(11) and Take(4)
                            // select indices 11 to 14. Only the runs among them are removed,
                            // including runs nested deeper in those elements.
                            var alteLaeufe = elemente.Skip(von + 1).Take(Math.Max(0, bis - von - 1)).OfType<DocumentFormat.OpenXml.Wordprocessing.Run>().ToList();
                            var lauf = new DocumentFormat.OpenXml.Wordprocessing.Run();
                            var schrift = alteLaeufe.Select(l => l.RunProperties).FirstOrDefault(r => r != null);
                            if (schrift != null)
                            {
                                lauf.Append(schrift.CloneNode(true));
                            }
                            // Null values become empty text. A value of "a\r\nb" is split into "a"
                            // and "b", which produce a text, a break and a second text in one run.
                            string[] zeilen = (wert ?? "").Replace("\r\n", "\n").Split('\n');
                            for (int i = 0; i < zeilen.Length; i++)
                            {
                                if (i > 0)
                                {
                                    lauf.Append(new DocumentFormat.OpenXml.Wordprocessing.Break());
                                }
                                // Preserve keeps leading and trailing spaces, which Word would
                                // otherwise drop.
                                lauf.Append(new DocumentFormat.OpenXml.Wordprocessing.Text(zeilen[i]) { Space = SpaceProcessingModeValues.Preserve });
                            }
                            foreach (var alt in alteLaeufe)
                            {
                                alt.Remove();
                            }
                            marke.InsertAfterSelf(lauf);
                            // Removing and inserting elements shifts the positions, so the list is
                            // rebuilt before the next bookmark is handled.
                            elemente = teil.Descendants().ToList();
                        }
                        // Each root (document, header or footer) is saved to its own part before
                        // the package is closed.
                        teil.Save();
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                MeldungsFenster.Zeigen("Fehler beim Ersetzen der Textmarken in\r\n" + vorlage.FullName + "\r\n" + ex.Message);
                return false;
            }
        }


        /// <summary>
        /// Converts a Word file to PDF through Word automation and returns the path of the PDF.
        /// That path is the input path with its extension text replaced by ".pdf", for example
        /// brief.docx becomes brief.pdf. Returns an empty string after a failure.
        /// </summary>
        public static string SpeichereDocAlsPdf(FileInfo WordDatei)
        {
            Object isVisible = false;

            Microsoft.Office.Interop.Word.Document wordDoc = null;

            Microsoft.Office.Interop.Word.Application wordApplication = null;
            object missing = System.Type.Missing;
            try
            {
                wordApplication = new Microsoft.Office.Interop.Word.Application();

                object file = WordDatei.FullName;

                wordDoc = wordApplication.Documents.Open(ref file,missing, missing, missing, missing,missing, 
                    missing, missing, missing,missing, missing, missing,missing, missing, missing, missing);

                wordDoc.Activate();

                // Replace works on the whole path string, so every occurrence of the extension
                // text in the path is changed.
                object pdffilename = WordDatei.FullName.Replace(WordDatei.Extension, ".pdf");

                object wdformatPDF = WdSaveFormat.wdFormatPDF;
                wordDoc.SaveAs(ref pdffilename, ref wdformatPDF, ref missing, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref missing, ref missing, ref missing,ref missing,ref missing,
                    ref missing, ref missing, ref missing);

                object wddonotsave = WdSaveOptions.wdDoNotSaveChanges;
                // The source document is closed without saving, since only the PDF output is
                // wanted.
                wordDoc.Close(ref wddonotsave, ref missing, ref missing);
                wordDoc = null;
                // The false value is passed as the SaveChanges argument of Quit, so Word exits
                // without saving.
                wordApplication.Quit(ref isVisible, ref missing, ref missing);
                return (string)pdffilename;
            }
            catch (Exception ex)
            {
                MeldungsFenster.Zeigen("Fehler beim Speichern der Datei\r\n"+WordDatei.FullName+ "\r\nunter dem Namen\r\n"+WordDatei.FullName.Replace(WordDatei.Extension, ".pdf") +"\r\nIst die Datei noch geöffnet?\r\n"+ex);

                object wddonotsave = WdSaveOptions.wdDoNotSaveChanges;
                // Word and the document may not have been created before the failure, so each is
                // closed only if it exists.
                if (wordDoc != null)
                {
                    wordDoc.Close(ref wddonotsave, ref missing, ref missing);
                }
                wordDoc = null;
                if (wordApplication != null)
                {
                    wordApplication.Quit(ref isVisible, ref missing, ref missing);
                }
                return "";
            }
        }

    }


    /// <summary>
    /// Holds the path of an image file, plus optional insert coordinates and dimensions as integer
    /// arrays. The path is the one that WdErsetzeBildDurchBild and the footer method use.
    /// </summary>
    public class WordBild
    {

        public WordBild(FileInfo BildPfad)
        {
            _bildpfad = BildPfad;
        }

        private int[] _einfügekoos { get; set; }
        private int[] _dimensionen { get; set; }
        private FileInfo _bildpfad { get; set; }

        public int[] Einfügekoos
        {
            get { return _einfügekoos; }
            set { _einfügekoos = value; }
        }
        public int[] Dimensionen
        {
            get { return _dimensionen; }
            set { _dimensionen = value; }
        }
        public FileInfo Bildpfad
        {
            get { return _bildpfad; }
            set { _bildpfad = value; }
        }

        /// <summary>
        /// Replaces the binary data of the n-th image (counted from 1) with the file at Bildpfad,
        /// and leaves the document's layout references unchanged. Returns true whenever it returns,
        /// because replacement errors are only shown as a message. Errors from opening the file
        /// propagate.
        /// </summary>
        public bool WdErsetzeBildDurchBild(FileInfo WordDatei, string WordNameImage, int NummerAuszutauschendesBildAb1)
        {
            using (WordprocessingDocument wordDoc = WordprocessingDocument.Open(WordDatei.FullName, true))
            {

                MainDocumentPart mainPart = wordDoc.MainDocumentPart;

                List<String> imagepathlist = new List<string>();
                //find all images
                List<IdPartPair> AlleTeileausWord = wordDoc.Parts.ToList();
                int Zaehler = 1;
                // Images are counted across the child parts of each top-level package part, in
                // enumeration order. Images of headers and footers are children of their own
                // parts, so they are not counted.
                foreach (IdPartPair idpartpair in wordDoc.Parts)
                {
                    foreach (IdPartPair teileimTeil in idpartpair.OpenXmlPart.Parts)
                    {
                        if (teileimTeil.OpenXmlPart.ContentType.ToUpper().Contains("IMAGE"))
                        {
                            // With NummerAuszutauschendesBildAb1 = 2, the relationship ID of the
                            // second image part found is recorded, and the counter keeps running.
                            if (Zaehler == NummerAuszutauschendesBildAb1)
                            {
                                Console.WriteLine("IMAGE gefunden!");
                                Console.WriteLine(teileimTeil.RelationshipId);
                                Console.WriteLine(teileimTeil.OpenXmlPart);

                                imagepathlist.Add(teileimTeil.RelationshipId);
                            }
                            Zaehler++;
                        }
                    }
                }
                try
                {
                    foreach (var embededimage in imagepathlist)
                    {

                        // The recorded ID is looked up only among the main document part's direct
                        // parts, so an image counted under another top-level part is not replaced.
                        var pa = wordDoc.MainDocumentPart.Parts.Where(pa => pa.RelationshipId == embededimage).FirstOrDefault();
                        if (pa != null)
                        {
                            var imgPart = (ImagePart)pa.OpenXmlPart;
                            using (System.IO.FileStream fileStream =
                                  System.IO.File.Open(_bildpfad.FullName, System.IO.FileMode.Open))
                            {
                                // FeedData overwrites the image part's content. The content type
                                // stays as it was, whatever the format of the new file.
                                imgPart.FeedData(fileStream);
                            }
                            Console.WriteLine(_bildpfad.FullName);
                            Console.WriteLine("done");
                        }
                    }
                }
                catch (Exception ex)
                {
                    MeldungsFenster.Zeigen("Fehler > Bild " + _bildpfad.FullName + " kann das Element nicht ersetzen" + ex);
                }
            }

            return true;
        }
    }

}
