// Ersatz für Microsoft Office Word (Microsoft.Office.Interop.Word): die Schnittstellen, wie die Aufrufer sie sehen.
// Sie tragen wie im Original [ComImport], damit die Aufrufe ohne "ref" und ohne alle Argumente übersetzen;
// "new Application()" erzeugt über [CoClass] die Klasse ApplicationClass. Ausgeführt wird alles in
// den Klassen in Dokument.cs (über DocumentFormat.OpenXml); es gibt hier weder COM noch Word.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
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
}
