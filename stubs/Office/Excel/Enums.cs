// Ersatz für Microsoft Office Excel (Microsoft.Office.Interop.Excel): die Aufzählungen mit ihren Zahlenwerten aus Excel.
namespace Microsoft.Office.Interop.Excel
{
    public enum XlPlatform { xlMacintosh = 1, xlWindows = 2, xlMSDOS = 3 }

    public enum XlCorruptLoad { xlNormalLoad = 0, xlRepairFile = 1, xlExtractData = 2 }

    public enum XlSaveAsAccessMode { xlNoChange = 1, xlShared = 2, xlExclusive = 3 }

    public enum XlSaveConflictResolution { xlUserResolution = 1, xlLocalSessionChanges = 2, xlOtherSessionChanges = 3 }

    public enum XlCalculation { xlCalculationAutomatic = -4105, xlCalculationManual = -4135, xlCalculationSemiautomatic = 2 }

    public enum XlFixedFormatType { xlTypePDF = 0, xlTypeXPS = 1 }

    public enum XlFixedFormatQuality { xlQualityStandard = 0, xlQualityMinimum = 1 }

    public enum XlPageOrientation { xlPortrait = 1, xlLandscape = 2 }

    public enum XlWBATemplate { xlWBATChart = -4109, xlWBATExcel4IntlMacroSheet = 4, xlWBATExcel4MacroSheet = 3, xlWBATWorksheet = -4167 }

    public enum XlFileFormat
    {
        xlAddIn = 18, xlCSV = 6, xlCSVMac = 22, xlCSVMSDOS = 24, xlCSVWindows = 23, xlDBF2 = 7, xlDBF3 = 8, xlDBF4 = 11,
        xlDIF = 9, xlExcel2 = 16, xlExcel2FarEast = 27, xlExcel3 = 29, xlExcel4 = 33, xlExcel5 = 39, xlExcel7 = 39,
        xlExcel9795 = 43, xlExcel4Workbook = 35, xlIntlAddIn = 26, xlIntlMacro = 25, xlWorkbookNormal = -4143,
        xlSYLK = 2, xlTemplate = 17, xlCurrentPlatformText = -4158, xlTextMac = 19, xlTextMSDOS = 21,
        xlTextPrinter = 36, xlTextWindows = 20, xlWJ2WD1 = 14, xlWK1 = 5, xlWK1ALL = 31, xlWK1FMT = 30, xlWK3 = 15,
        xlWK4 = 38, xlWK3FM3 = 32, xlWKS = 4, xlWorks2FarEast = 28, xlWQ1 = 34, xlWJ3 = 40, xlWJ3FJ3 = 41,
        xlUnicodeText = 42, xlHtml = 44, xlWebArchive = 45, xlXMLSpreadsheet = 46, xlExcel12 = 50,
        xlOpenXMLWorkbook = 51, xlOpenXMLWorkbookMacroEnabled = 52, xlOpenXMLTemplateMacroEnabled = 53,
        xlTemplate8 = 17, xlOpenXMLTemplate = 54, xlAddIn8 = 18, xlOpenXMLAddIn = 55, xlExcel8 = 56,
        xlOpenDocumentSpreadsheet = 60, xlWorkbookDefault = 51, xlCSVUTF8 = 62
    }

    public enum XlPaperSize
    {
        xlPaperLetter = 1, xlPaperLetterSmall = 2, xlPaperTabloid = 3, xlPaperLedger = 4, xlPaperLegal = 5,
        xlPaperStatement = 6, xlPaperExecutive = 7, xlPaperA3 = 8, xlPaperA4 = 9, xlPaperA4Small = 10, xlPaperA5 = 11,
        xlPaperB4 = 12, xlPaperB5 = 13, xlPaperFolio = 14, xlPaperQuarto = 15, xlPaper10x14 = 16, xlPaper11x17 = 17,
        xlPaperNote = 18, xlPaperEnvelope9 = 19, xlPaperEnvelope10 = 20, xlPaperEnvelope11 = 21,
        xlPaperEnvelope12 = 22, xlPaperEnvelope14 = 23, xlPaperCsheet = 24, xlPaperDsheet = 25, xlPaperEsheet = 26,
        xlPaperEnvelopeDL = 27, xlPaperEnvelopeC5 = 28, xlPaperEnvelopeC3 = 29, xlPaperEnvelopeC4 = 30,
        xlPaperEnvelopeC6 = 31, xlPaperEnvelopeC65 = 32, xlPaperEnvelopeB4 = 33, xlPaperEnvelopeB5 = 34,
        xlPaperEnvelopeB6 = 35, xlPaperEnvelopeItaly = 36, xlPaperEnvelopeMonarch = 37, xlPaperEnvelopePersonal = 38,
        xlPaperFanfoldUS = 39, xlPaperFanfoldStdGerman = 40, xlPaperFanfoldLegalGerman = 41, xlPaperUser = 256
    }

    public enum XlHAlign
    {
        xlHAlignCenter = -4108, xlHAlignCenterAcrossSelection = 7, xlHAlignDistributed = -4117, xlHAlignFill = 5,
        xlHAlignGeneral = 1, xlHAlignJustify = -4130, xlHAlignLeft = -4131, xlHAlignRight = -4152
    }

    public enum XlVAlign { xlVAlignBottom = -4107, xlVAlignCenter = -4108, xlVAlignDistributed = -4117, xlVAlignJustify = -4130, xlVAlignTop = -4160 }

    public enum XlLineStyle
    {
        xlContinuous = 1, xlDash = -4115, xlDashDot = 4, xlDashDotDot = 5, xlDot = -4118, xlDouble = -4119,
        xlSlantDashDot = 13, xlLineStyleNone = -4142
    }

    public enum XlBorderWeight { xlHairline = 1, xlMedium = -4138, xlThick = 4, xlThin = 2 }

    public enum XlBordersIndex
    {
        xlInsideHorizontal = 12, xlInsideVertical = 11, xlDiagonalDown = 5, xlDiagonalUp = 6, xlEdgeBottom = 9,
        xlEdgeLeft = 7, xlEdgeRight = 10, xlEdgeTop = 8
    }

    public enum XlColorIndex { xlColorIndexAutomatic = -4105, xlColorIndexNone = -4142 }

    public enum XlUnderlineStyle { xlUnderlineStyleDouble = -4119, xlUnderlineStyleDoubleAccounting = 5, xlUnderlineStyleNone = -4142, xlUnderlineStyleSingle = 2, xlUnderlineStyleSingleAccounting = 4 }

    public enum XlPattern
    {
        xlPatternAutomatic = -4105, xlPatternChecker = 9, xlPatternCrissCross = 16, xlPatternDown = -4121,
        xlPatternGray16 = 17, xlPatternGray25 = -4124, xlPatternGray50 = -4125, xlPatternGray75 = -4126,
        xlPatternGray8 = 18, xlPatternGrid = 15, xlPatternHorizontal = -4128, xlPatternLightDown = 13,
        xlPatternLightHorizontal = 11, xlPatternLightUp = 14, xlPatternLightVertical = 12, xlPatternNone = -4142,
        xlPatternSemiGray75 = 10, xlPatternSolid = 1, xlPatternUp = -4162, xlPatternVertical = -4166,
        xlPatternLinearGradient = 4000, xlPatternRectangularGradient = 4001
    }

    public enum XlDirection { xlDown = -4121, xlToLeft = -4159, xlToRight = -4161, xlUp = -4162 }

    public enum XlDeleteShiftDirection { xlShiftToLeft = -4159, xlShiftUp = -4162 }

    public enum XlInsertShiftDirection { xlShiftDown = -4121, xlShiftToRight = -4161 }

    public enum XlSheetVisibility { xlSheetHidden = 0, xlSheetVeryHidden = 2, xlSheetVisible = -1 }

    public enum XlLookAt { xlPart = 2, xlWhole = 1 }

    public enum XlSearchOrder { xlByColumns = 2, xlByRows = 1 }

    public enum XlSearchDirection { xlNext = 1, xlPrevious = 2 }

    public enum XlFindLookIn { xlComments = -4144, xlFormulas = -4123, xlValues = -4163 }

    public enum XlCellType
    {
        xlCellTypeAllFormatConditions = -4172, xlCellTypeAllValidation = -4174, xlCellTypeBlanks = 4,
        xlCellTypeComments = -4144, xlCellTypeConstants = 2, xlCellTypeFormulas = -4123, xlCellTypeLastCell = 11,
        xlCellTypeSameFormatConditions = -4173, xlCellTypeSameValidation = -4175, xlCellTypeVisible = 12
    }

    public enum XlWindowState { xlMaximized = -4137, xlMinimized = -4140, xlNormal = -4143 }

    public enum XlPasteType
    {
        xlPasteAll = -4104, xlPasteAllExceptBorders = 7, xlPasteFormats = -4122, xlPasteFormulas = -4123,
        xlPasteComments = -4144, xlPasteValues = -4163, xlPasteColumnWidths = 8, xlPasteValidation = 6,
        xlPasteFormulasAndNumberFormats = 11, xlPasteValuesAndNumberFormats = 12, xlPasteAllUsingSourceTheme = 13,
        xlPasteAllMergingConditionalFormats = 14
    }

    public enum XlPasteSpecialOperation { xlPasteSpecialOperationAdd = 2, xlPasteSpecialOperationDivide = 5, xlPasteSpecialOperationMultiply = 4, xlPasteSpecialOperationNone = -4142, xlPasteSpecialOperationSubtract = 3 }

    public enum XlOrientation { xlDownward = -4170, xlHorizontal = -4128, xlUpward = -4171, xlVertical = -4166 }

    public enum XlYesNoGuess { xlGuess = 0, xlNo = 2, xlYes = 1 }

    public enum XlSortOrder { xlAscending = 1, xlDescending = 2 }

    public enum XlReferenceStyle { xlA1 = 1, xlR1C1 = -4150 }

    /// <summary>
    /// Excel's Constants enumeration has many more members than the ones listed here, so code that
    /// uses any other member will not compile against this stub.
    /// </summary>
    public enum Constants
    {
        xlAutomatic = -4105, xlBoth = 1, xlBottom = -4107, xlCenter = -4108, xlDistributed = -4117, xlGeneral = 1,
        xlJustify = -4130, xlLeft = -4131, xlNone = -4142, xlRight = -4152, xlSolid = 1, xlTop = -4160,
        xlThin = 2, xlMedium = -4138, xlThick = 4, xlHairline = 1, xlContinuous = 1
    }

    /// <summary>
    /// Only twelve named colors are listed, while Excel's XlRgbColor names many more. The values
    /// are OLE colors (red + green*256 + blue*65536), as in Excel.
    /// </summary>
    public enum XlRgbColor
    {
        rgbBlack = 0, rgbWhite = 16777215, rgbRed = 255, rgbGreen = 32768, rgbBlue = 16711680, rgbYellow = 65535,
        rgbGray = 8421504, rgbLightGray = 13882323, rgbLightYellow = 14745599, rgbLightGreen = 9498256,
        rgbLightBlue = 15128749, rgbOrange = 42495
    }

    public enum XlSheetType { xlChart = -4109, xlDialogSheet = -4116, xlExcel4IntlMacroSheet = 4, xlExcel4MacroSheet = 3, xlWorksheet = -4167 }

    public enum XlWindowView { xlNormalView = 1, xlPageBreakPreview = 2, xlPageLayoutView = 3 }

    /// <summary>
    /// Only eight chart types are listed, while Excel's XlChartType has many more, so other chart
    /// types cannot be named against this stub.
    /// </summary>
    public enum XlChartType
    {
        xlArea = 1, xlLine = 4, xlPie = 5, xlColumnClustered = 51, xlColumnStacked = 52, xlBarClustered = 57,
        xlLineMarkers = 65, xlXYScatter = -4169
    }

    public enum XlDVType
    {
        xlValidateInputOnly = 0, xlValidateWholeNumber = 1, xlValidateDecimal = 2, xlValidateList = 3, xlValidateDate = 4,
        xlValidateTime = 5, xlValidateTextLength = 6, xlValidateCustom = 7
    }

    public enum XlFormatConditionOperator
    {
        xlBetween = 1, xlNotBetween = 2, xlEqual = 3, xlNotEqual = 4, xlGreater = 5, xlLess = 6, xlGreaterEqual = 7, xlLessEqual = 8
    }

    public enum XlDVAlertStyle { xlValidAlertStop = 1, xlValidAlertWarning = 2, xlValidAlertInformation = 3 }

    public enum XlSummaryRow { xlSummaryAbove = 0, xlSummaryBelow = 1 }

    public enum XlSummaryColumn { xlSummaryOnLeft = -4131, xlSummaryOnRight = -4152 }

    public enum XlAutoFilterOperator
    {
        xlAnd = 1, xlOr = 2, xlTop10Items = 3, xlBottom10Items = 4, xlTop10Percent = 5, xlBottom10Percent = 6, xlFilterValues = 7
    }

    public enum XlAxisType { xlCategory = 1, xlValue = 2, xlSeriesAxis = 3 }

    public enum XlAxisGroup { xlPrimary = 1, xlSecondary = 2 }

    public enum XlRowCol { xlRows = 1, xlColumns = 2 }

    public enum XlChartLocation { xlLocationAsNewSheet = 1, xlLocationAsObject = 2, xlLocationAutomatic = 3 }

    public enum XlMeasurementUnits { xlInches = 0, xlCentimeters = 1, xlMillimeters = 2 }
}
