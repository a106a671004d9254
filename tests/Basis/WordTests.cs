/*
 * Builds a Word template with two bookmarks, runs Wd_ErsetzeTextmarken into a separate file, and
 * checks the output. The 'Adressfeld' bookmark wraps a bold "XXX" and has a placeholder; the
 * 'Unbekannt' bookmark has none.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using SYVELIO;
using Xunit;

namespace Tests.Basis
{
    /// <summary>
    /// SYVELIO.WordText: Textmarken einer Word-Vorlage durch die Platzhalter ersetzen (Anschreiben, Angebote).
    /// </summary>
    public class WordTests
    {
        [Fact]
        public void TextmarkenWerdenErsetzt()
        {
            string ordner = Path.Combine(Path.GetTempPath(), "word_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(ordner);
            try
            {
                var vorlage = new FileInfo(Path.Combine(ordner, "Vorlage.docx"));
                var ziel = new FileInfo(Path.Combine(ordner, "Brief.docx"));
                using (var dokument = WordprocessingDocument.Create(vorlage.FullName, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
                {
                    // Space Preserve keeps the trailing blank of "An: ", which shows up in the
                    // expected text.
                    dokument.AddMainDocumentPart().Document = new Document(new Body(
                        new Paragraph(new Run(new Text("An: ") { Space = DocumentFormat.OpenXml.SpaceProcessingModeValues.Preserve }),
                            new BookmarkStart { Id = "1", Name = "Adressfeld" }, new Run(new RunProperties(new Bold()), new Text("XXX")), new BookmarkEnd { Id = "1" }),
                        new Paragraph(new BookmarkStart { Id = "2", Name = "Unbekannt" }, new Run(new Text("bleibt")), new BookmarkEnd { Id = "2" })));
                }

                // The value holds a CRLF. The output is expected to have a line break there rather
                // than the characters themselves.
                var wt = new WordText { Platzhalter = new Dictionary<string, string> { { "Adressfeld", "Frau Muster\r\nHauptstr. 1" } } };
                Assert.True(wt.Wd_ErsetzeTextmarken(vorlage, ziel));

                using (var dokument = WordprocessingDocument.Open(ziel.FullName, false))
                {
                    var absaetze = dokument.MainDocumentPart.Document.Body.Elements<Paragraph>().ToList();
                    // The break element adds no text, so the two lines follow each other directly
                    // in InnerText.
                    Assert.Equal("An: Frau MusterHauptstr. 1", absaetze[0].InnerText);
                    // One CRLF gives exactly one Break.
                    Assert.Single(absaetze[0].Descendants<Break>());
                    // The new text takes over the bold formatting of the run it replaced.
                    Assert.NotNull(absaetze[0].Descendants<Run>().Last().RunProperties?.Bold);
                    // A bookmark with no entry in Platzhalter keeps its text.
                    Assert.Equal("bleibt", absaetze[1].InnerText);
                }
                // Die Vorlage bleibt unverändert.
                using (var dokument = WordprocessingDocument.Open(vorlage.FullName, false))
                    Assert.Contains("XXX", dokument.MainDocumentPart.Document.Body.InnerText);
            }
            finally
            {
                Directory.Delete(ordner, true);
            }
        }
    }
}
