/*
 * Writes a real two-page PDF and a text file with an upper-case .PDF extension into a temp folder.
 * It then runs KomprimiereAllePdfsInOrdner over the folder and checks that it reports success and
 * that the real PDF still opens with both pages.
 */
using System;
using System.IO;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using SYVELIO;
using Xunit;

namespace Tests.Basis
{
    /// <summary>
    /// SYVELIO.PdfDokumente: alle PDF eines Ordners neu komprimiert schreiben (wie vor dem Mailversand).
    /// </summary>
    public class PdfTests
    {
        [Fact]
        public void PdfsImOrdnerKomprimieren()
        {
            string ordner = Path.Combine(Path.GetTempPath(), "pdf_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(ordner);
            try
            {
                string pdf = Path.Combine(ordner, "Anlage.pdf");
                using (var dokument = new PdfDocument())
                {
                    dokument.AddPage();
                    dokument.AddPage();
                    dokument.Save(pdf);
                }
                // This file has an upper-case extension and is not a PDF. The call must still
                // return true with it in the folder.
                File.WriteAllText(Path.Combine(ordner, "Notiz.PDF"), "kein PDF");

                Assert.True(PdfDokumente.KomprimiereAllePdfsInOrdner(ordner));

                // Import mode is enough to read the page count of the rewritten file.
                using (var gelesen = PdfReader.Open(pdf, PdfDocumentOpenMode.Import))
                    Assert.Equal(2, gelesen.PageCount);
            }
            finally
            {
                Directory.Delete(ordner, true);
            }
        }
    }
}
