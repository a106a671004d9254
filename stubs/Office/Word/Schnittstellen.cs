// Ersatz für Microsoft Office Word (Microsoft.Office.Interop.Word): die Schnittstellen, wie die Aufrufer sie sehen.
// Sie tragen wie im Original [ComImport], damit die Aufrufe ohne "ref" und ohne alle Argumente übersetzen;
// "new Application()" erzeugt über [CoClass] die Klasse ApplicationClass. Ausgeführt wird alles in
// den Klassen in Dokument.cs (über DocumentFormat.OpenXml); es gibt hier weder COM noch Word.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// Word's own Application interface also derives from the event interface
    /// ApplicationEvents4_Event, so callers can attach handlers such as DocumentBeforeSave or Quit.
    /// This stub derives only from _Application, so it has no Word application events to subscribe
    /// to.
    /// </summary>
    [ComImport, Guid("2F2B7B0E-4C1A-4E61-9A0B-0A1D00000001"), CoClass(typeof(ApplicationClass))]
    public interface Application : _Application { }

    [ComImport, Guid("2F2B7B0E-4C1A-4E61-9A0B-0A1D00000002")]
    public interface _Application
    {
        Documents Documents { get; }
        Document ActiveDocument { get; }
        Selection Selection { get; }
        bool Visible { get; set; }
        WdAlertLevel DisplayAlerts { get; set; }
        bool ScreenUpdating { get; set; }
        void Quit([Optional] ref object SaveChanges, [Optional] ref object OriginalFormat, [Optional] ref object RouteDocument);
    }

    [ComImport, Guid("2F2B7B0E-4C1A-4E61-9A0B-0A1D00000003")]
    public interface Documents : System.Collections.IEnumerable
    {
        int Count { get; }
        Document Open(ref object FileName, [Optional] ref object ConfirmConversions, [Optional] ref object ReadOnly,
            [Optional] ref object AddToRecentFiles, [Optional] ref object PasswordDocument, [Optional] ref object PasswordTemplate,
            [Optional] ref object Revert, [Optional] ref object WritePasswordDocument, [Optional] ref object WritePasswordTemplate,
            [Optional] ref object Format, [Optional] ref object Encoding, [Optional] ref object Visible,
            [Optional] ref object OpenAndRepair, [Optional] ref object DocumentDirection, [Optional] ref object NoEncodingDialog,
            [Optional] ref object XMLTransform);
        Document Add([Optional] ref object Template, [Optional] ref object NewTemplate, [Optional] ref object DocumentType, [Optional] ref object Visible);
    }

    [ComImport, Guid("2F2B7B0E-4C1A-4E61-9A0B-0A1D00000004")]
    public interface _Document
    {
        Application Application { get; }
        string FullName { get; }
        string Name { get; }
        bool Saved { get; set; }
        Paragraphs Paragraphs { get; }
        Tables Tables { get; }
        Sections Sections { get; }
        Bookmarks Bookmarks { get; }
        Range Content { get; }
        Range Range([Optional] ref object Start, [Optional] ref object End);
        void Activate();
        void Save();
        void SaveAs([Optional] ref object FileName, [Optional] ref object FileFormat, [Optional] ref object LockComments,
            [Optional] ref object Password, [Optional] ref object AddToRecentFiles, [Optional] ref object WritePassword,
            [Optional] ref object ReadOnlyRecommended, [Optional] ref object EmbedTrueTypeFonts, [Optional] ref object SaveNativePictureFormat,
            [Optional] ref object SaveFormsData, [Optional] ref object SaveAsAOCELetter, [Optional] ref object Encoding,
            [Optional] ref object InsertLineBreaks, [Optional] ref object AllowSubstitutions, [Optional] ref object LineEnding,
            [Optional] ref object AddBiDiMarks);
        void SaveAs2([Optional] ref object FileName, [Optional] ref object FileFormat, [Optional] ref object LockComments,
            [Optional] ref object Password, [Optional] ref object AddToRecentFiles, [Optional] ref object WritePassword,
            [Optional] ref object ReadOnlyRecommended, [Optional] ref object EmbedTrueTypeFonts, [Optional] ref object SaveNativePictureFormat,
            [Optional] ref object SaveFormsData, [Optional] ref object SaveAsAOCELetter, [Optional] ref object Encoding,
            [Optional] ref object InsertLineBreaks, [Optional] ref object AllowSubstitutions, [Optional] ref object LineEnding,
            [Optional] ref object AddBiDiMarks, [Optional] ref object CompatibilityMode);
        void Close([Optional] ref object SaveChanges, [Optional] ref object OriginalFormat, [Optional] ref object RouteDocument);
    }

    /// <summary>
    /// In Word, Document also derives from DocumentEvents2_Event, which carries the document's
    /// Open, Close and New events. This stub leaves out that interface, so a Document here has no
    /// events.
    /// </summary>
    [ComImport, Guid("2F2B7B0E-4C1A-4E61-9A0B-0A1D00000005")]
    public interface Document : _Document { }

    [ComImport, Guid("2F2B7B0E-4C1A-4E61-9A0B-0A1D00000006")]
    public interface Selection
    {
        int MoveDown([Optional] ref object Unit, [Optional] ref object Count, [Optional] ref object Extend);
        int MoveUp([Optional] ref object Unit, [Optional] ref object Count, [Optional] ref object Extend);
        int EndKey([Optional] ref object Unit, [Optional] ref object Extend);
        int HomeKey([Optional] ref object Unit, [Optional] ref object Extend);
        void InsertBreak([Optional] ref object Type);
        void InsertFile(string FileName, [Optional] ref object Range, [Optional] ref object ConfirmConversions, [Optional] ref object Link, [Optional] ref object Attachment);
        void TypeText(string Text);
        void TypeParagraph();
    }

    [ComImport, Guid("2F2B7B0E-4C1A-4E61-9A0B-0A1D00000007")]
    public interface Range
    {
        string Text { get; set; }
        Font Font { get; }
        ParagraphFormat ParagraphFormat { get; }
        Shading Shading { get; }
        Tables Tables { get; }
        Paragraphs Paragraphs { get; }
        InlineShapes InlineShapes { get; }
        Document Document { get; }
        void InsertAfter(string Text);
        void InsertBefore(string Text);
        void InsertParagraphAfter();
        /// <summary>
        /// This stub declares Delete as void. Word's Range.Delete returns an int giving the number
        /// of units deleted, so caller code that reads that value will not compile against this
        /// stub.
        /// </summary>
        void Delete([Optional] ref object Unit, [Optional] ref object Count);
    }

    [ComImport, Guid("2F2B7B0E-4C1A-4E61-9A0B-0A1D00000008")]
    public interface Font
    {
        int Bold { get; set; }
        int Italic { get; set; }
        WdUnderline Underline { get; set; }
        float Size { get; set; }
        string Name { get; set; }
        WdColor Color { get; set; }
    }

    [ComImport, Guid("2F2B7B0E-4C1A-4E61-9A0B-0A1D00000009")]
    public interface ParagraphFormat
    {
        float SpaceBefore { get; set; }
        float SpaceAfter { get; set; }
        WdParagraphAlignment Alignment { get; set; }
    }

    [ComImport, Guid("2F2B7B0E-4C1A-4E61-9A0B-0A1D0000000A")]
    public interface Shading
    {
        WdColor BackgroundPatternColor { get; set; }
    }

    [ComImport, Guid("2F2B7B0E-4C1A-4E61-9A0B-0A1D0000000B")]
    public interface Paragraphs : System.Collections.IEnumerable
    {
        int Count { get; }
        Paragraph this[int Index] { get; }
        Paragraph Add([Optional] ref object Range);
        Paragraph First { get; }
        Paragraph Last { get; }
    }

    [ComImport, Guid("2F2B7B0E-4C1A-4E61-9A0B-0A1D0000000C")]
    public interface Paragraph
    {
        Range Range { get; }
        WdParagraphAlignment Alignment { get; set; }
        float SpaceBefore { get; set; }
        float SpaceAfter { get; set; }
    }

    [ComImport, Guid("2F2B7B0E-4C1A-4E61-9A0B-0A1D0000000D")]
    public interface Tables : System.Collections.IEnumerable
    {
        int Count { get; }
        Table this[int Index] { get; }
        Table Add(Range Range, int NumRows, int NumColumns, [Optional] ref object DefaultTableBehavior, [Optional] ref object AutoFitBehavior);
    }

    [ComImport, Guid("2F2B7B0E-4C1A-4E61-9A0B-0A1D0000000E")]
    public interface Table
    {
        Rows Rows { get; }
        Columns Columns { get; }
        Borders Borders { get; }
        Range Range { get; }
        Cell Cell(int Row, int Column);
        void Delete();
    }

    [ComImport, Guid("2F2B7B0E-4C1A-4E61-9A0B-0A1D0000000F")]
    public interface Rows : System.Collections.IEnumerable
    {
        int Count { get; }
        Row this[int Index] { get; }
        float Height { get; set; }
        Row Add([Optional] ref object BeforeRow);
    }

    [ComImport, Guid("2F2B7B0E-4C1A-4E61-9A0B-0A1D00000010")]
    public interface Row
    {
        Cells Cells { get; }
        Range Range { get; }
        float Height { get; set; }
        int Index { get; }
    }

    [ComImport, Guid("2F2B7B0E-4C1A-4E61-9A0B-0A1D00000011")]
    public interface Columns
    {
        int Count { get; }
    }

    [ComImport, Guid("2F2B7B0E-4C1A-4E61-9A0B-0A1D00000012")]
    public interface Cells : System.Collections.IEnumerable
    {
        int Count { get; }
        Cell this[int Index] { get; }
    }

    [ComImport, Guid("2F2B7B0E-4C1A-4E61-9A0B-0A1D00000013")]
    public interface Cell
    {
        Range Range { get; }
        WdCellVerticalAlignment VerticalAlignment { get; set; }
        Shading Shading { get; }
        int RowIndex { get; }
        int ColumnIndex { get; }
    }

    [ComImport, Guid("2F2B7B0E-4C1A-4E61-9A0B-0A1D00000014")]
    public interface Borders
    {
        WdLineStyle InsideLineStyle { get; set; }
        WdLineWidth InsideLineWidth { get; set; }
        WdLineStyle OutsideLineStyle { get; set; }
        WdLineWidth OutsideLineWidth { get; set; }
        int Enable { get; set; }
    }

    [ComImport, Guid("2F2B7B0E-4C1A-4E61-9A0B-0A1D00000015")]
    public interface Sections : System.Collections.IEnumerable
    {
        int Count { get; }
        Section this[int Index] { get; }
        Section First { get; }
    }

    [ComImport, Guid("2F2B7B0E-4C1A-4E61-9A0B-0A1D00000016")]
    public interface Section
    {
        HeadersFooters Headers { get; }
        HeadersFooters Footers { get; }
        Range Range { get; }
    }

    [ComImport, Guid("2F2B7B0E-4C1A-4E61-9A0B-0A1D00000017")]
    public interface HeadersFooters
    {
        int Count { get; }
        HeaderFooter this[WdHeaderFooterIndex Index] { get; }
    }

    [ComImport, Guid("2F2B7B0E-4C1A-4E61-9A0B-0A1D00000018")]
    public interface HeaderFooter
    {
        Range Range { get; }
        bool Exists { get; set; }
    }

    [ComImport, Guid("2F2B7B0E-4C1A-4E61-9A0B-0A1D00000019")]
    public interface Bookmarks : System.Collections.IEnumerable
    {
        int Count { get; }
        [System.Runtime.CompilerServices.IndexerName("_Default")]
        Bookmark this[object Index] { get; }
        Bookmark Item(ref object Index);
        bool Exists(string Name);
    }

    [ComImport, Guid("2F2B7B0E-4C1A-4E61-9A0B-0A1D0000001A")]
    public interface Bookmark
    {
        string Name { get; }
        Range Range { get; }
        void Delete();
    }

    [ComImport, Guid("2F2B7B0E-4C1A-4E61-9A0B-0A1D0000001B")]
    public interface InlineShapes : System.Collections.IEnumerable
    {
        int Count { get; }
        InlineShape AddPicture(string FileName, [Optional] ref object LinkToFile, [Optional] ref object SaveWithDocument, [Optional] ref object Range);
    }

    [ComImport, Guid("2F2B7B0E-4C1A-4E61-9A0B-0A1D0000001C")]
    public interface InlineShape
    {
        float Width { get; set; }
        float Height { get; set; }
    }
}
