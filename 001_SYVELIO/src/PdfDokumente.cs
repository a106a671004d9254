using System;
using System.Collections.Generic;
using System.IO;
using MigraDoc.Rendering;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace SYVELIO
{
    /// <summary>
    /// Holds PDF files keyed by a string. Only the values are used, and they are merged in the
    /// dictionary's enumeration order.
    /// </summary>
    public class PdfDokumente
    {
        public PdfDokumente( Dictionary<string, FileInfo> pdfDateien)
        {
            _pdfdateien = pdfDateien;
        }
        private Dictionary<string, FileInfo> _pdfdateien = null;
        /// <summary>
        /// Appends every page of every file into ergebnisdatei, then opens the result with the
        /// shell's default program. Failures surface as exceptions, so the return value is always
        /// true.
        /// </summary>
        public bool pdfDateienZusammenfügen(FileInfo ergebnisdatei)
        {


            PdfDocument outputDocument = new PdfDocument();
            // Import mode is required because PdfSharp only lets pages of an imported document be
            // added to another document.
            foreach (FileInfo fi in _pdfdateien.Values) { 
            // Öffnen Sie die PDF-Datei im Modus "Import".
            PdfDocument inputDocument = PdfReader.Open(fi.FullName, PdfDocumentOpenMode.Import);

            // Schleifen Sie über alle Seiten und fügen Sie sie der Ausgabedatei hinzu.
            for (int i = 0; i < inputDocument.PageCount; i++)
                {
                PdfPage page = inputDocument.Pages[i];
                outputDocument.AddPage(page);
            }
            }

            // Speichern Sie die Ausgabedatei.
            outputDocument.Save(ergebnisdatei.FullName);
            // Ausgabedatei zur Kontrolle öffnen
            System.Diagnostics.Process.Start(ergebnisdatei.FullName);
           return true;
        }


        /// <summary>
        /// Rewrites each PDF in the folder in place, with best Flate compression. Subfolders are
        /// not searched.
        /// </summary>
        public static bool KomprimiereAllePdfsInOrdner(string automailTempKopienOrdner)
        {
            PdfDocumentRenderer _pdfRenderer = new PdfDocumentRenderer(true);

            FileInfo fo;

            String[] files = Directory.GetFiles(automailTempKopienOrdner);

            foreach (string filename in files)
            {
                // The check is case-sensitive, so a file ending in ".PDF" is skipped.
                if (filename.EndsWith(".pdf"))
                {
                    fo = new FileInfo(filename);
                    Console.WriteLine("vorher: " + filename + ": " + fo.Length);
                    // Öffnen Sie das PDF-Dokument
                    _pdfRenderer.PdfDocument = PdfReader.Open(filename, PdfDocumentOpenMode.Import);
                    // Erstellen Sie ein neues PDF-Dokument
                    PdfDocument newDocument = new PdfDocument();
                    // Komprimieren Sie das PDF-Dokument
                    newDocument.Options.FlateEncodeMode = PdfFlateEncodeMode.BestCompression;

                    PdfPages pages = _pdfRenderer.PdfDocument.Pages;
                    int pagescounter = pages.Count;
                    for (int i = 0; i < pagescounter; i++)
                    {
                        PdfPage page = _pdfRenderer.PdfDocument.Pages[i];
                        newDocument.AddPage(page);
                    }
                    // Ein im Modus Import geöffnetes Dokument lässt sich nicht speichern: gespeichert wird die neue Kopie.
                    _pdfRenderer.PdfDocument = newDocument;
                    _pdfRenderer.Save(filename);
                }
            }
            return true;
        }


    }
}
