// Ersatz für Microsoft Office Word (Microsoft.Office.Interop.Word): die Aufzählungen mit ihren Zahlenwerten aus Word.
namespace Microsoft.Office.Interop.Word
{
    public enum WdSaveFormat
    {
        wdFormatDocument = 0, wdFormatDocument97 = 0, wdFormatTemplate = 1, wdFormatTemplate97 = 1, wdFormatText = 2,
        wdFormatTextLineBreaks = 3, wdFormatDOSText = 4, wdFormatDOSTextLineBreaks = 5, wdFormatRTF = 6,
        wdFormatUnicodeText = 7, wdFormatEncodedText = 7, wdFormatHTML = 8, wdFormatWebArchive = 9,
        wdFormatFilteredHTML = 10, wdFormatXML = 11, wdFormatXMLDocument = 12, wdFormatXMLDocumentMacroEnabled = 13,
        wdFormatXMLTemplate = 14, wdFormatXMLTemplateMacroEnabled = 15, wdFormatDocumentDefault = 16, wdFormatPDF = 17,
        wdFormatXPS = 18, wdFormatFlatXML = 19, wdFormatFlatXMLMacroEnabled = 20, wdFormatFlatXMLTemplate = 21,
        wdFormatFlatXMLTemplateMacroEnabled = 22, wdFormatOpenDocumentText = 23, wdFormatStrictOpenXMLDocument = 24
    }

    public enum WdSaveOptions { wdDoNotSaveChanges = 0, wdSaveChanges = -1, wdPromptToSaveChanges = -2 }

    public enum WdAlertLevel { wdAlertsNone = 0, wdAlertsMessageBox = -2, wdAlertsAll = -1 }

    public enum WdUnits
    {
        wdCharacter = 1, wdWord = 2, wdSentence = 3, wdParagraph = 4, wdLine = 5, wdStory = 6, wdScreen = 7,
        wdSection = 8, wdColumn = 9, wdRow = 10, wdWindow = 11, wdCell = 12, wdCharacterFormatting = 13,
        wdParagraphFormatting = 14, wdTable = 15, wdItem = 16
    }

    public enum WdBreakType
    {
        wdSectionBreakNextPage = 2, wdSectionBreakContinuous = 3, wdSectionBreakEvenPage = 4, wdSectionBreakOddPage = 5,
        wdLineBreak = 6, wdPageBreak = 7, wdColumnBreak = 8, wdLineBreakClearLeft = 9, wdLineBreakClearRight = 10,
        wdTextWrappingBreak = 11
    }

    public enum WdLineWidth
    {
        wdLineWidth025pt = 2, wdLineWidth050pt = 4, wdLineWidth075pt = 6, wdLineWidth100pt = 8, wdLineWidth150pt = 12,
        wdLineWidth225pt = 18, wdLineWidth300pt = 24, wdLineWidth450pt = 36, wdLineWidth600pt = 48
    }

    public enum WdLineStyle
    {
        wdLineStyleNone = 0, wdLineStyleSingle = 1, wdLineStyleDot = 2, wdLineStyleDashSmallGap = 3,
        wdLineStyleDashLargeGap = 4, wdLineStyleDashDot = 5, wdLineStyleDashDotDot = 6, wdLineStyleDouble = 7,
        wdLineStyleTriple = 8
    }

    /// <summary>
    /// Word's WdColor has many more named colours than these. Any other BGR value still works as a
    /// cast int, as WortFarbe shows.
    /// </summary>
    public enum WdColor
    {
        wdColorAutomatic = -16777216, wdColorBlack = 0, wdColorWhite = 16777215, wdColorRed = 255, wdColorGreen = 32768,
        wdColorBrightGreen = 65280, wdColorBlue = 16711680, wdColorYellow = 65535, wdColorGray15 = 14277081,
        wdColorGray25 = 12632256, wdColorGray50 = 8421504, wdColorGray70 = 5000268, wdColorLightYellow = 10092543,
        wdColorLightOrange = 39423, wdColorLightBlue = 16737843, wdColorLavender = 16751052
    }

    public enum WdCellVerticalAlignment { wdCellAlignVerticalTop = 0, wdCellAlignVerticalCenter = 1, wdCellAlignVerticalBottom = 3 }

    public enum WdParagraphAlignment
    {
        wdAlignParagraphLeft = 0, wdAlignParagraphCenter = 1, wdAlignParagraphRight = 2, wdAlignParagraphJustify = 3,
        wdAlignParagraphDistribute = 4, wdAlignParagraphJustifyMed = 5, wdAlignParagraphJustifyHi = 7,
        wdAlignParagraphJustifyLow = 8, wdAlignParagraphThaiJustify = 9
    }

    public enum WdHeaderFooterIndex { wdHeaderFooterPrimary = 1, wdHeaderFooterFirstPage = 2, wdHeaderFooterEvenPages = 3 }

    public enum WdUnderline { wdUnderlineNone = 0, wdUnderlineSingle = 1, wdUnderlineWords = 2, wdUnderlineDouble = 3, wdUnderlineDotted = 4 }
}
