// Ersatz für Microsoft Office Word (Microsoft.Office.Interop.Word): Anwendung, Dokumente und Markierung.
// Ein Dokument ist ein docx-Paket (DocumentFormat.OpenXml) im Speicher; Vorlagen (.dot/.dotx/.docx) werden
// als neues Dokument geöffnet. SaveAs schreibt docx-Inhalt unter dem gegebenen Namen, mit wdFormatPDF den
// Text des Dokuments als PDF (PDFsharp). Sichtbarkeit und Meldungen sind einfache Eigenschaften.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Microsoft.Office.Interop.Word
{
    public class ApplicationClass : Application
    {
        internal readonly DocumentsClass _dokumente;
        internal DocumentClass _aktiv;

        public ApplicationClass()
        {
            _dokumente = new DocumentsClass(this);
        }

        public Documents Documents => _dokumente;
        /// <summary>
        /// Falls back to the last opened document when the active one was closed, and throws
        /// InvalidOperationException when none is open, unlike Word, which raises a COM error.
        /// </summary>
        public Document ActiveDocument => _aktiv != null && _dokumente.Liste.Contains(_aktiv) ? _aktiv : _dokumente.Liste.LastOrDefault()
            ?? throw new InvalidOperationException("Es ist kein Dokument geöffnet.");
        public Selection Selection => ((DocumentClass)ActiveDocument).Markierung;
        public bool Visible { get; set; }
        public WdAlertLevel DisplayAlerts { get; set; } = WdAlertLevel.wdAlertsAll;
        public bool ScreenUpdating { get; set; } = true;

        /// <summary>Schließt alle Dokumente; gespeichert wird nur mit SaveChanges = wdSaveChanges/true.</summary>
        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            object keine = null;
            // OriginalFormat and RouteDocument are ignored, and with SaveChanges omitted unsaved
            // changes are dropped without a prompt, unlike Word, which asks by default.
            foreach (DocumentClass dok in _dokumente.Liste.ToList()) dok.Close(ref SaveChanges, ref keine, ref keine);
        }
    }

    public class DocumentsClass : Documents
    {
        private readonly ApplicationClass _app;
        internal readonly List<DocumentClass> Liste = new List<DocumentClass>();
        private int _nummer;

        internal DocumentsClass(ApplicationClass app) { _app = app; }

        public int Count => Liste.Count;

        public IEnumerator GetEnumerator() => Liste.ToList().GetEnumerator();

        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible, ref object OpenAndRepair,
            ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform)
        {
            // Only FileName is read; ReadOnly, passwords, Format and the other arguments are
            // ignored, so a document opened read-only can still be saved over its file.
            string pfad = Path.GetFullPath((string)FileName);
            var dok = new DocumentClass(_app, DocumentClass.Laden(pfad), pfad, null);
            Liste.Add(dok);
            _app._aktiv = dok;
            return dok;
        }

        /// <summary>Neues Dokument, leer oder als Kopie der Vorlage Template.</summary>
        public Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible)
        {
            _nummer++;
            string vorlage = Template as string;
            MemoryStream strom = !string.IsNullOrEmpty(vorlage) ? DocumentClass.Laden(Path.GetFullPath(vorlage)) : DocumentClass.Leer();
            var dok = new DocumentClass(_app, strom, null, "Dokument" + _nummer);
            Liste.Add(dok);
            _app._aktiv = dok;
            return dok;
        }
    }

    public class DocumentClass : Document
    {
        private readonly ApplicationClass _app;
        private MemoryStream _strom;
        internal WordprocessingDocument Paket;
        private string _pfad;
        private readonly string _name;
        internal readonly SelectionClass Markierung;

        internal DocumentClass(ApplicationClass app, MemoryStream strom, string pfad, string name)
        {
            _app = app;
            _strom = strom;
            _pfad = pfad;
            _name = name;
            Paket = WordprocessingDocument.Open(_strom, true);
            if (Paket.DocumentType != WordprocessingDocumentType.Document)
                Paket.ChangeDocumentType(WordprocessingDocumentType.Document);
            Markierung = new SelectionClass(this);
        }

        /// <summary>Liest die Datei in einen erweiterbaren Speicherstrom (die Datei bleibt frei).</summary>
        internal static MemoryStream Laden(string pfad)
        {
            if (!File.Exists(pfad)) throw new FileNotFoundException("Das Dokument '" + pfad + "' wurde nicht gefunden.", pfad);
            var strom = new MemoryStream();
            using (var datei = new FileStream(pfad, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) datei.CopyTo(strom);
            strom.Position = 0;
            byte[] kopf = new byte[4];
            // Word 97-2003 binary files are rejected here, unlike Word, which opens them.
            if (strom.Read(kopf, 0, 4) == 4 && kopf[0] == 0xD0 && kopf[1] == 0xCF && kopf[2] == 0x11 && kopf[3] == 0xE0)
                throw new NotSupportedException("'" + pfad + "' ist ein Word-97-2003-Dokument; ohne Word lassen sich nur Dateien mit docx-Inhalt öffnen.");
            strom.Position = 0;
            return strom;
        }

        internal static MemoryStream Leer()
        {
            var strom = new MemoryStream();
            using (WordprocessingDocument neu = WordprocessingDocument.Create(strom, WordprocessingDocumentType.Document))
            {
                MainDocumentPart teil = neu.AddMainDocumentPart();
                teil.Document = new W.Document(new W.Body(new W.Paragraph()));
                teil.Document.Save();
            }
            strom.Position = 0;
            return strom;
        }

        internal W.Body Koerper => Paket.MainDocumentPart.Document.Body;

        public Application Application => _app;
        public string FullName => _pfad ?? _name;
        public string Name => _pfad != null ? Path.GetFileName(_pfad) : _name;
        public bool Saved { get; set; } = true;

        public void Activate() { _app._aktiv = this; }

        public Paragraphs Paragraphs => new ParagraphsClass(this, Koerper);
        public Tables Tables => new TablesClass(this, Koerper);
        public Sections Sections => new SectionsClass(this);
        public Bookmarks Bookmarks => new BookmarksClass(this);
        public Range Content => new RangeClass(this, Koerper);

        /// <summary>Range() ist der ganze Dokumentkörper (Start/End werden nicht ausgewertet).</summary>
        public Range Range(ref object Start, ref object End) => Content;

        public void Save()
        {
            // A new document is saved as its name plus .docx in the current directory, unlike
            // Word, which asks for a file name.
            object name = _pfad ?? Path.Combine(Environment.CurrentDirectory, _name + ".docx"), fehlt = null;
            SaveAs(ref name, ref fehlt, ref fehlt, ref fehlt, ref fehlt, ref fehlt, ref fehlt, ref fehlt, ref fehlt, ref fehlt,
                ref fehlt, ref fehlt, ref fehlt, ref fehlt, ref fehlt, ref fehlt);
        }

        public void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password,
            ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts,
            ref object SaveNativePictureFormat, ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding,
            ref object InsertLineBreaks, ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks)
        {
            Speichern(FileName as string ?? FullName, FileFormat);
        }

        public void SaveAs2(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password,
            ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts,
            ref object SaveNativePictureFormat, ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding,
            ref object InsertLineBreaks, ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks,
            ref object CompatibilityMode)
        {
            Speichern(FileName as string ?? FullName, FileFormat);
        }

        private void Speichern(string dateiname, object format)
        {
            string pfad = Path.GetFullPath(dateiname);
            string ordner = Path.GetDirectoryName(pfad);
            if (!string.IsNullOrEmpty(ordner)) Directory.CreateDirectory(ordner);
            // Only FileName and FileFormat are used; any format other than PDF and the three text
            // formats is written as docx content, even under a .doc or .rtf name, unlike Word.
            int f = format == null || format is System.Reflection.Missing ? (int)WdSaveFormat.wdFormatDocumentDefault : Convert.ToInt32(format);
            switch ((WdSaveFormat)f)
            {
                case WdSaveFormat.wdFormatPDF:
                    // The PDF holds only body paragraph and table text plus images, in one font on
                    // A4 pages, without the document's layout, headers or footers, unlike Word's
                    // PDF export.
                    PdfText.Schreiben(pfad, TextZeilen(), bild: BildDaten);
                    return;
                case WdSaveFormat.wdFormatText:
                case WdSaveFormat.wdFormatDOSText:
                case WdSaveFormat.wdFormatUnicodeText:
                    File.WriteAllText(pfad, string.Join("\r\n", TextZeilen().Where(z => z != "\f" && !z.StartsWith(PdfText.BildMarke))),
                        f == (int)WdSaveFormat.wdFormatUnicodeText ? System.Text.Encoding.Unicode : System.Text.Encoding.Default);
                    return;
            }
            File.WriteAllBytes(pfad, Inhalt());
            _pfad = pfad;
            Saved = true;
        }

        /// <summary>Schließt das Paket (schreibt es in den Speicherstrom), liest die Bytes und öffnet es wieder.</summary>
        internal byte[] Inhalt()
        {
            int stelle = Markierung.Stelle;
            Paket.MainDocumentPart.Document.Save();
            Paket.Dispose();
            byte[] bytes = _strom.ToArray();
            _strom.Position = 0;
            Paket = WordprocessingDocument.Open(_strom, true);
            Markierung.Stelle = stelle;
            return bytes;
        }

        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            // With SaveChanges omitted the document is closed unsaved and without a prompt, unlike
            // Word, which asks while alerts are on.
            bool speichern = SaveChanges is bool b ? b : SaveChanges is WdSaveOptions o ? o == WdSaveOptions.wdSaveChanges
                : SaveChanges is int i && i == (int)WdSaveOptions.wdSaveChanges;
            if (speichern) Save();
            _app._dokumente.Liste.Remove(this);
            Paket.Dispose();
        }

        // ---------------- Text für PDF/Text-Export ----------------

        /// <summary>Absätze als Zeilen, Tabellenzeilen mit Tabulatoren zwischen den Zellen, "\f" für Seitenumbrüche.</summary>
        internal IEnumerable<string> TextZeilen()
        {
            foreach (OpenXmlElement element in Koerper.ChildElements)
            {
                if (element is W.Paragraph absatz)
                    foreach (string zeile in AbsatzZeilen(absatz)) yield return zeile;
                else if (element is W.Table tabelle)
                    foreach (W.TableRow zeile in tabelle.Elements<W.TableRow>())
                    {
                        yield return string.Join("\t", zeile.Elements<W.TableCell>().Select(z => string.Join(" ", z.Elements<W.Paragraph>().Select(AbsatzText))));
                        foreach (string bild in Bilder(zeile)) yield return bild;
                    }
                if (element is W.Paragraph)
                    foreach (string bild in Bilder(element)) yield return bild;
            }
        }

        /// <summary>Die Bilder (Zeichnungen) eines Elements als Bildmarken "Marke Beziehung|Breite|Höhe" (EMU).</summary>
        private static IEnumerable<string> Bilder(OpenXmlElement element)
        {
            foreach (W.Drawing z in element.Descendants<W.Drawing>())
            {
                var blip = z.Descendants<DocumentFormat.OpenXml.Drawing.Blip>().FirstOrDefault();
                var ausdehnung = z.Descendants<DocumentFormat.OpenXml.Drawing.Wordprocessing.Extent>().FirstOrDefault();
                if (blip?.Embed == null || ausdehnung == null) continue;
                yield return PdfText.BildMarke + blip.Embed.Value + "|" + ausdehnung.Cx.Value + "|" + ausdehnung.Cy.Value;
            }
        }

        private byte[] BildDaten(string beziehung)
        {
            using (var strom = Paket.MainDocumentPart.GetPartById(beziehung).GetStream())
            using (var kopie = new MemoryStream())
            {
                strom.CopyTo(kopie);
                return kopie.ToArray();
            }
        }

        private static IEnumerable<string> AbsatzZeilen(W.Paragraph absatz)
        {
            var sb = new StringBuilder();
            foreach (OpenXmlElement e in absatz.Descendants())
            {
                if (e is W.Break br && br.Type != null && br.Type.Value == W.BreakValues.Page)
                {
                    if (sb.Length > 0) { yield return sb.ToString(); sb.Clear(); }
                    yield return "\f";
                }
                else Zeichen(e, sb);
            }
            yield return sb.ToString();
        }

        internal static string AbsatzText(W.Paragraph absatz)
        {
            var sb = new StringBuilder();
            foreach (OpenXmlElement e in absatz.Descendants()) Zeichen(e, sb);
            return sb.ToString();
        }

        private static void Zeichen(OpenXmlElement e, StringBuilder sb)
        {
            if (e is W.Text t) sb.Append(t.Text);
            else if (e is W.TabChar) sb.Append('\t');
            else if (e is W.Break) sb.Append('\n');
        }

        // ---------------- Einfügen ----------------

        /// <summary>Fügt die Absätze und Tabellen eines anderen docx vor dem Element "vor" ein (Bilder und Links werden mitgenommen).</summary>
        internal void DateiEinfuegen(string dateiname, OpenXmlElement vor)
        {
            using (MemoryStream strom = Laden(Path.GetFullPath(dateiname)))
            using (WordprocessingDocument quelle = WordprocessingDocument.Open(strom, false))
            {
                MainDocumentPart quellTeil = quelle.MainDocumentPart;
                MainDocumentPart zielTeil = Paket.MainDocumentPart;
                foreach (OpenXmlElement element in quellTeil.Document.Body.ChildElements)
                {
                    if (element is W.SectionProperties) continue;
                    OpenXmlElement kopie = element.CloneNode(true);
                    foreach (OpenXmlElement e in kopie.Descendants().ToList())
                    {
                        foreach (OpenXmlAttribute a in e.GetAttributes().Where(a => a.NamespaceUri == "http://schemas.openxmlformats.org/officeDocument/2006/relationships").ToList())
                        {
                            string neueId = Beziehung(quellTeil, zielTeil, a.Value);
                            if (neueId != null) e.SetAttribute(new OpenXmlAttribute(a.Prefix, a.LocalName, a.NamespaceUri, neueId));
                        }
                    }
                    if (vor != null) Koerper.InsertBefore(kopie, vor);
                    else Koerper.AppendChild(kopie);
                }
            }
            Saved = false;
        }

        private static string Beziehung(MainDocumentPart quelle, MainDocumentPart ziel, string id)
        {
            try
            {
                OpenXmlPart teil = quelle.GetPartById(id);
                if (teil is ImagePart bild)
                {
                    ImagePart neu = ziel.AddImagePart(bild.ContentType);
                    using (Stream s = bild.GetStream()) neu.FeedData(s);
                    return ziel.GetIdOfPart(neu);
                }
            }
            catch (ArgumentOutOfRangeException) { }
            catch (KeyNotFoundException) { }
            HyperlinkRelationship link = quelle.HyperlinkRelationships.FirstOrDefault(h => h.Id == id);
            if (link != null) return ziel.AddHyperlinkRelationship(link.Uri, link.IsExternal).Id;
            return null;
        }

        /// <summary>Das Element, vor dem am Dokumentende eingefügt wird (die Abschnittseigenschaften).</summary>
        internal OpenXmlElement EndeMarke => Koerper.Elements<W.SectionProperties>().LastOrDefault();
    }

    /// <summary>Die Einfügemarke: vor welchem Element des Dokumentkörpers eingefügt wird (null = am Ende).</summary>
    public class SelectionClass : Selection
    {
        private readonly DocumentClass _dok;
        private OpenXmlElement _vor;
        private bool _amEnde;

        internal SelectionClass(DocumentClass dok)
        {
            _dok = dok;
            _vor = dok.Koerper.FirstChild;
        }

        private OpenXmlElement Vor => _amEnde ? _dok.EndeMarke : _vor;

        /// <summary>Die Stelle als Nummer des Elements im Dokumentkörper (-1 = am Ende), damit sie ein Neuladen übersteht.</summary>
        internal int Stelle
        {
            get => _amEnde || _vor == null ? -1 : _dok.Koerper.ChildElements.ToList().IndexOf(_vor);
            set
            {
                _amEnde = value < 0;
                _vor = value >= 0 && value < _dok.Koerper.ChildElements.Count ? _dok.Koerper.ChildElements[value] : null;
                if (_vor == null) _amEnde = true;
            }
        }

        private void Einfuegen(OpenXmlElement element)
        {
            OpenXmlElement vor = Vor;
            if (vor != null) _dok.Koerper.InsertBefore(element, vor);
            else _dok.Koerper.AppendChild(element);
            _dok.Saved = false;
        }

        private static int Einheit(object unit) => unit == null || unit is System.Reflection.Missing ? (int)WdUnits.wdLine : Convert.ToInt32(unit);
        private static int Anzahl(object count) => count == null || count is System.Reflection.Missing ? 1 : Convert.ToInt32(count);

        /// <summary>Bildschirm/Fenster/Textkörper: ans Ende; Zeilen/Absätze: so viele Absätze weiter.</summary>
        public int MoveDown(ref object Unit, ref object Count, ref object Extend)
        {
            // Lines and paragraphs both move by whole body elements, so a table is one step;
            // Extend is ignored and the result is always 1, unlike Word, which returns the number
            // of units moved.
            int einheit = Einheit(Unit);
            if (einheit == (int)WdUnits.wdScreen || einheit == (int)WdUnits.wdWindow || einheit == (int)WdUnits.wdStory) { _amEnde = true; return 1; }
            for (int i = 0; i < Anzahl(Count) && !_amEnde; i++)
            {
                _vor = _vor?.NextSibling();
                if (_vor == null || _vor is W.SectionProperties) _amEnde = true;
            }
            return 1;
        }

        public int MoveUp(ref object Unit, ref object Count, ref object Extend)
        {
            int einheit = Einheit(Unit);
            if (einheit == (int)WdUnits.wdScreen || einheit == (int)WdUnits.wdWindow || einheit == (int)WdUnits.wdStory) { _amEnde = false; _vor = _dok.Koerper.FirstChild; return 1; }
            for (int i = 0; i < Anzahl(Count); i++)
            {
                OpenXmlElement vorher = _amEnde ? (Vor?.PreviousSibling() ?? _dok.Koerper.LastChild) : _vor?.PreviousSibling();
                if (vorher == null) break;
                _vor = vorher; _amEnde = false;
            }
            return 1;
        }

        /// <summary>
        /// Unit is ignored, so EndKey and HomeKey always go to the end or start of the body, unlike
        /// Word, where the default wdLine keeps to the current line.
        /// </summary>
        public int EndKey(ref object Unit, ref object Extend) { _amEnde = true; return 1; }

        public int HomeKey(ref object Unit, ref object Extend) { _amEnde = false; _vor = _dok.Koerper.FirstChild; return 1; }

        public void InsertBreak(ref object Type)
        {
            // Each break becomes a paragraph of its own instead of splitting the current one, and
            // section break types fall back to a plain line break, unlike Word.
            int art = Type == null || Type is System.Reflection.Missing ? (int)WdBreakType.wdPageBreak : Convert.ToInt32(Type);
            W.Break umbruch = art == (int)WdBreakType.wdPageBreak ? new W.Break { Type = W.BreakValues.Page }
                : art == (int)WdBreakType.wdColumnBreak ? new W.Break { Type = W.BreakValues.Column } : new W.Break();
            Einfuegen(new W.Paragraph(new W.Run(umbruch)));
        }

        public void InsertFile(string FileName, ref object Range, ref object ConfirmConversions, ref object Link, ref object Attachment)
        {
            // Range, Link and Attachment are ignored; only image parts and hyperlinks of the
            // source get new relationship ids, and its section properties, headers and footers are
            // not taken over.
            _dok.DateiEinfuegen(FileName, Vor);
        }

        public void TypeText(string Text)
        {
            // Each call adds a whole new paragraph at the insertion point, unlike Word, which
            // types into the current paragraph, so TypeText then TypeParagraph gives a text
            // paragraph and an empty one.
            Einfuegen(new W.Paragraph(new W.Run(new W.Text(Text) { Space = SpaceProcessingModeValues.Preserve })));
        }

        public void TypeParagraph()
        {
            Einfuegen(new W.Paragraph());
        }
    }
}
