/*
 * Opens an existing spreadsheet file with the Open XML SDK and edits one worksheet at a time: it
 * inserts a merged title row, sets borders, fill colours, font properties and text rotation on
 * cells, sizes columns to their content and deletes columns. The constructor opens the package for
 * writing, and GoTo_Worksheet must run before any editing method, because they all work on the
 * sheet it selects. Styling never changes an existing cell format in place. It clones the cell's
 * current CellFormat, changes the clone, appends it to the stylesheet's cellXfs list and points
 * the cell's StyleIndex at that new last entry. Stylesheet lists are reached through properties
 * that create the styles part or a missing list when first read.
 */
namespace SYVELIO
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Packaging;
    using DocumentFormat.OpenXml.Spreadsheet;
    using System.Text.RegularExpressions;
    using PdfSharp;
    using System.Data;


    /// <summary>
    /// Messages from this class go to the separate Proto instance, not to the inherited
    /// Protokollierung members.
    /// </summary>
    public class OpenXML_ExcelDatei : Protokollierung, IDisposable
    {
        /// <summary>
        /// GoTo_Worksheet and the public Set_ methods add their error and success events to this
        /// instance's Meldungsliste.
        /// </summary>
        public Protokollierung Proto = new Protokollierung();

        readonly FileInfo _exceldateiinfo;

        public FileInfo DateiInfo
        {
            get
            {
                return _exceldateiinfo;
            }
        }

        /// <summary>
        /// Stays null if opening failed in the constructor; every method that reaches _workbookPart
        /// needs a successful open.
        /// </summary>
        SpreadsheetDocument _spreadsheetdocument;

        WorkbookPart _workbookPart { get; set; }

        /// <summary>
        /// Backing field for _workbookstylespart, set again on every read of that property.
        /// </summary>
        WorkbookStylesPart __workbookstylespart;

        /// <summary>
        /// Set only by GoTo_Worksheet and null until then, so _sheetData and the stylesheet edits
        /// that depend on it need a selected sheet.
        /// </summary>
        Worksheet _aktuellesarbeitsblatt;

        WorksheetPart _worksheetPart { get; set; }

        /// <summary>
        /// Each read calls get_workbookstylespart, which adds an empty styles part to the workbook
        /// if it has none.
        /// </summary>
        private WorkbookStylesPart _workbookstylespart
        {
            get
            {
                return get_workbookstylespart();
            }
        }

        /// <summary>
        /// Like the other stylesheet properties below, each read goes through a getter that creates
        /// the list when it is absent, so callers can append to the result without a null check.
        /// </summary>
        private Fills _stylesheetfills
        {
            get
            {
                return get_fills();
            }
        }

        private Fonts _stylesheetfonts
        {
            get
            {
                return get_fonts();
            }
        }

        private Borders _borders
        {
            get
            {
                return get_borders();
            }
        }

        private CellFormats _cellformats
        {
            get
            {
                return get_cellformats();
            }
        }

        /// <summary>
        /// Always the sheetData of the sheet chosen by the last successful GoTo_Worksheet call.
        /// </summary>
        private SheetData _sheetData
        {
            get
            {
                return _aktuellesarbeitsblatt.GetFirstChild<SheetData>();
            }
        }

        private Columns _columns
        {
            get
            {
                return get_columns();
            }
        }

        public OpenXML_ExcelDatei(FileInfo ExceldateiInfo)
        {
            _exceldateiinfo = ExceldateiInfo;
            _status = true;

            try
            {
                // The document is opened for writing and stays open, with the file locked, until
                // Dispose writes the changes into the file and closes it.
                _spreadsheetdocument = SpreadsheetDocument.Open(ExceldateiInfo.FullName, true);
                _workbookPart = _spreadsheetdocument.WorkbookPart;
            }
            catch(Exception ex)
            {
                // A failure is only shown in a message window; the object is still created with
                // _spreadsheetdocument and _workbookPart left null.
                MeldungsFenster.Zeigen("Excel-Application konnte nicht erstellt werden!\r\n" + ex);
            }
        }

        public void Dispose()
        {
            // The null check lets Dispose run even when the constructor could not open the file.
            _spreadsheetdocument?.Dispose();
        }

        /// <summary>
        /// Selects the sheet by exact, case-sensitive name, taking the first match. If none is
        /// found, it logs an error, returns false and keeps the previous selection.
        /// </summary>
        public bool GoTo_Worksheet(string Arbeitsblattname)
        {
            var ermittelterSheet = _workbookPart.Workbook.Descendants<Sheet>().FirstOrDefault(s => s.Name == Arbeitsblattname);

            if (ermittelterSheet == null)
            {
                Proto.Meldungsliste.Add(new Protokollierung.Ereignis(true, "Das Arbeitsblatt mit dem Namen '" + Arbeitsblattname + "' wurde nicht gefunden."));
                return false;
            }
            // The Sheet entry's Id is the relationship id that links the workbook part to the
            // worksheet part holding the cells.
            _worksheetPart = (WorksheetPart)_workbookPart.GetPartById(ermittelterSheet.Id);
            _aktuellesarbeitsblatt = _worksheetPart.Worksheet;
            return true;
        }

        /// <summary>
        /// Keeps the leading non-digit characters, which are the column letters, and appends the
        /// new row number; for example "AB7" with 8 gives "AB8".
        /// </summary>
        static string UpdateCellReference(string cellReference, uint newRowIndex)
        {
            return new string(cellReference.TakeWhile(c => !char.IsDigit(c)).ToArray()) + newRowIndex;
        }


        /// <summary>
        /// Moves every existing row down by one, writes Kopfzeile into a new cell A1 and merges
        /// A1:C1. Returns false on any exception.
        /// </summary>
        public bool Insert_Header(string Kopfzeile)
        {
            try
            {
                // Each row index and each of its cell references goes up by one. For example, row
                // 3 with cells A3 and B3 becomes row 4 with A4 and B4, which frees row 1.
                foreach (Row row in _sheetData.Elements<Row>().Reverse())
                {
                    uint newRowIndex = row.RowIndex + 1;
                    row.RowIndex = newRowIndex;

                    foreach (Cell cell in row.Elements<Cell>())
                    {
                        cell.CellReference = new StringValue(UpdateCellReference(cell.CellReference.Value, newRowIndex));
                    }
                }

                // Inserting at position 0 keeps the rows of sheetData in ascending index order.
                Row scoutRow = new Row() { RowIndex = 1 };
                _sheetData.InsertAt(scoutRow, 0);

                // DataType String stores the text in the cell itself instead of in the shared
                // string table.
                Cell scoutCell = new Cell()
                {
                    CellReference = "A1",
                    DataType = CellValues.String
                };
                scoutCell.CellValue = new CellValue(Kopfzeile);
                scoutRow.AppendChild(scoutCell);

                MergeCells scoutMergeCells;
                // An existing mergeCells element is reused, because a worksheet holds at most one.
                if (_aktuellesarbeitsblatt.Elements<MergeCells>().Count() > 0)
                {
                    scoutMergeCells = _aktuellesarbeitsblatt.Elements<MergeCells>().First();
                }
                else
                {
                    scoutMergeCells = new MergeCells();

                    // The schema fixes the order of worksheet children, and mergeCells has to come
                    // after sheetData and any elements that follow it up to customSheetViews,
                    // otherwise the file may fail to open.
                    if (_aktuellesarbeitsblatt.Elements<CustomSheetViews>().Count() > 0)
                        _aktuellesarbeitsblatt.InsertAfter(scoutMergeCells, _aktuellesarbeitsblatt.Elements<CustomSheetViews>().First());
                    else
                        _aktuellesarbeitsblatt.InsertAfter(scoutMergeCells,
                            (OpenXmlElement)_aktuellesarbeitsblatt.Elements<DataConsolidate>().FirstOrDefault()
                            ?? (OpenXmlElement)_aktuellesarbeitsblatt.Elements<SortState>().FirstOrDefault()
                            ?? (OpenXmlElement)_aktuellesarbeitsblatt.Elements<AutoFilter>().FirstOrDefault()
                            ?? (OpenXmlElement)_aktuellesarbeitsblatt.Elements<Scenarios>().FirstOrDefault()
                            ?? (OpenXmlElement)_aktuellesarbeitsblatt.Elements<ProtectedRanges>().FirstOrDefault()
                            ?? (OpenXmlElement)_aktuellesarbeitsblatt.Elements<SheetProtection>().FirstOrDefault()
                            ?? (OpenXmlElement)_aktuellesarbeitsblatt.Elements<SheetCalculationProperties>().FirstOrDefault()
                            ?? (OpenXmlElement)_aktuellesarbeitsblatt.Elements<SheetData>().First());
                }

                // The merge always spans columns A to C, whatever the length of the title.
                MergeCell scoutMergeCell = new MergeCell() { Reference = new StringValue("A1:C1") };
                scoutMergeCells.Append(scoutMergeCell);

                _aktuellesarbeitsblatt.Save();
            }
            catch(Exception ex)
            {
                // The exception is not logged, and any changes made before it stay in the
                // in-memory document.
                return false;
            }

            Proto.Meldungsliste.Add(new Protokollierung.Ereignis("Eine neue erste Zeile mit der Überschrift " + Kopfzeile + " wurde erfolgreich eingefügt und die ersten drei Zellen wurden verbunden."));

            return true;
        }


        /// <summary>
        /// Flags are read in the order top, bottom, left, right, and the array needs at least four
        /// entries. The two-argument overload applies them to every row from column A to the widest
        /// last column in the sheet.
        /// </summary>
        public bool Set_CellBorders(bool[] Rahmen_oben_unten_links_rechts)
        {
            if (set_CellAllgemein(Rahmen_oben_unten_links_rechts, "Rahmen") == false)
            {
                Proto.Meldungsliste.Add(new Protokollierung.Ereignis(true, "Rahmen konnten nicht gezeichnet werden!"));
                return false;
            }
            return true;
        }


        
        /// <summary>
        /// Hexfarbe is the six-digit RGB part; the overload adds the alpha byte. A null or empty
        /// colour creates no fill and points the cells at fill 0.
        /// </summary>
        public bool Set_CellFillColor(OpenXML_Bereich Bereich, string Hexfarbe)
        {
            if (set_CellAllgemein(Bereich, Hexfarbe, "Füllfarbe") == false)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Sets each column's width to the estimate from get_MaxColumnWidths, then saves the
        /// worksheet.
        /// </summary>
        public bool Set_Columnwidth_AutoFit()
        {
            // Keys are the zero-based position of a cell within its row, and values are estimated
            // widths in characters.
            var maxWidths = get_MaxColumnWidths();

            var cols = _columns;

            int i = 0;
            // An existing column entry that covers a measured column gets the new width and keeps
            // its other settings; a range over several columns is split around it. New entries
            // are kept in ascending order.
            foreach(var item in maxWidths)
            {
                // Position 0 becomes column number 1, which is column A. This assumes each row
                // stores its cells without gaps.
                uint spalte = (uint)(item.Key + 1);
                Column alt = cols.Elements<Column>().FirstOrDefault(x => x.Min.Value <= spalte && x.Max.Value >= spalte);
                if (alt != null)
                {
                    // Example: for an entry with Min 2 and Max 5 and measured column 3, the copies
                    // become 2–2 and 4–5, and the original shrinks to 3–3 with the new width.
                    if (alt.Min.Value < spalte) { Column vor = (Column)alt.CloneNode(true); vor.Max = spalte - 1; alt.InsertBeforeSelf(vor); }
                    if (alt.Max.Value > spalte) { Column nach = (Column)alt.CloneNode(true); nach.Min = spalte + 1; alt.InsertAfterSelf(nach); }
                    alt.Min = spalte;
                    alt.Max = spalte;
                    alt.Width = item.Value;
                    alt.CustomWidth = true;
                }
                else
                {
                    // Inserted before the first entry that starts after this column; when there is
                    // none, InsertBefore with a null reference appends at the end.
                    cols.InsertBefore(
                    new Column
                    {
                        Min = (uint)(item.Key + 1),
                        Max = (uint)(item.Key + 1),
                        Width = item.Value,
                        CustomWidth = true
                    }, cols.Elements<Column>().FirstOrDefault(x => x.Min.Value > spalte));
                }
                i++;
            }
            
            _aktuellesarbeitsblatt.Save();
            return true;
        }


        /// <summary>
        /// Removes the cells whose column letters equal one of the given names exactly, so "B"
        /// removes B1 and B2 but not AB5. The remaining cells keep their references, so column C
        /// stays C.
        /// </summary>
        public bool Delete_Columns(List<string> Löschespalten)
        {
            foreach (Row r in _sheetData.Elements<Row>())
            {
                foreach (string s in Löschespalten)
                {
                    string excelspalte = s;

                    foreach (Cell c in r.Elements<Cell>().Where(
                        x => new string(x.CellReference.Value.Where(char.IsLetter).ToArray()) == excelspalte))
                    {
                        c.Remove();
                    }
                }

            }

            // Reading _workbookstylespart here can add a styles part, which is then saved along
            // with the sheet.
            _workbookstylespart.Stylesheet.Save();
            _aktuellesarbeitsblatt.Save();
            return true;
        }


        
        /// <summary>
        /// Passes the flag to set_FontAllgemein. False removes any Bold element from the cells'
        /// font copies, and true adds one.
        /// </summary>
        public bool Set_FontBold(OpenXML_Bereich Bereich, bool isBold)
        {
            if (set_FontAllgemein(Bereich, isBold, "FontBold") == false)
            {
                Proto.Meldungsliste.Add(new Protokollierung.Ereignis(true, "Schrift konnte nicht auf FETT = " + isBold + " gesetzt werden!"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// The colour string becomes the font's Rgb value unchanged; unlike Set_CellFillColor, no
        /// alpha prefix is added.
        /// </summary>
        public bool Set_FontColor(OpenXML_Bereich Bereich, string hexfarbe)
        {
            if (set_FontAllgemein(Bereich, hexfarbe, "FontColor") == false)
            {
                Proto.Meldungsliste.Add(new Protokollierung.Ereignis(true, "Schriftfarbe " + hexfarbe + " konnte nicht gesetzt werden!"));
                return false;
            }
            return true;
        }

        public bool Set_FontName (OpenXML_Bereich Bereich, string FontName)
        {
            if (set_FontAllgemein(Bereich, FontName, "FontName") == false)
            {
                Proto.Meldungsliste.Add(new Protokollierung.Ereignis(true, "Font " + FontName + " konnte nicht gesetzt werden!"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets the text rotation of each stored cell in the 1-based row zeile, with the value
        /// interpreted as in SpreadsheetML: 0–90 rotates up and 91–180 rotates down. If no row
        /// matches, nothing changes, but the method still saves and returns true.
        /// </summary>
        public bool Set_FontOrientation(int zeile, uint drehwinkel)
        {
            Row r = _sheetData.Elements<Row>().FirstOrDefault(x => (int)x.RowIndex.Value == zeile);

            if (r != null)
            {
                foreach (var c in r.Elements<Cell>())
                {
                    var styleindex = c.StyleIndex != null ? (int)c.StyleIndex.Value : 0;
                    // A cell without StyleIndex uses format 0. The clone keeps all of the cell's
                    // other formatting.
                    var cellFormat = (CellFormat)(_cellformats.ElementAt(styleindex).CloneNode(true));

                    if (cellFormat.Alignment == null)
                    {
                        cellFormat.Alignment = new Alignment();
                    }
                    cellFormat.Alignment.TextRotation = (UInt32)drehwinkel;

                    _cellformats.AppendChild(cellFormat);
                    // The count attribute is kept equal to the number of child formats, so the new
                    // format's index is count minus one.
                    _cellformats.Count = (uint)(_cellformats.ChildElements.Count);

                    uint cellFormatId = _cellformats.Count - 1;
                    c.StyleIndex = cellFormatId;
                }
            }

            _workbookstylespart.Stylesheet.Save();
            _aktuellesarbeitsblatt.Save();
            return true;
        }


        /// <summary>
        /// Three-argument overload, which styles the cells of one row from Bereich.Spalte_von to
        /// Bereich.Spalte_bis. typ "Rahmen" takes a bool array and "Füllfarbe" takes a hex colour
        /// string.
        /// </summary>
        private bool set_CellAllgemein(OpenXML_Bereich Bereich, object Parawert, string typ)
        {
            uint fillId = 0;
            uint borderId = 0;

            if (typ == "Rahmen")
            {
                // Index 0 is top, 1 bottom, 2 left and 3 right. False gives no line and true gives
                // a thin line.
                bool[] rr = (Parawert as IEnumerable<bool>).ToArray();

                // Children are created in the order left, right, top, bottom, which is the order
                // the border element's schema requires.
                Border _border = new Border(
                    new LeftBorder() { Style = rr[2] == false ? BorderStyleValues.None : BorderStyleValues.Thin },
                    new RightBorder() { Style = rr[3] == false ? BorderStyleValues.None : BorderStyleValues.Thin },
                    new TopBorder() { Style = rr[0] == false ? BorderStyleValues.None : BorderStyleValues.Thin },
                    new BottomBorder() { Style = rr[1] == false ? BorderStyleValues.None : BorderStyleValues.Thin }
                    );

                // One new border entry per call is shared by all cells of the range.
                _borders.AppendChild(_border);
                _borders.Count = (uint)_borders.ChildElements.Count;

                borderId = _borders.Count - 1;
            }



            if (typ == "Füllfarbe")
            {
                string hexfarbe = Parawert.ToString().ToUpper();

                // An empty or null colour skips the fill, so fillId stays 0.
                if(Allgemein.NVL(hexfarbe, "") != "")
                { 
                    Fill _fill = new Fill(
                                        new PatternFill(
                                            new ForegroundColor() { Rgb = new HexBinaryValue("FF" + hexfarbe) })
                                        { PatternType = PatternValues.Solid }
                                        );

                    _stylesheetfills.AppendChild(_fill);

                    // Count() here is LINQ's count of child elements. With the two default fills
                    // present, the new fill gets index 2.
                    fillId = (uint)(_stylesheetfills.Count() - 1);
                }
            }


            foreach (Row r in _sheetData.Elements<Row>())
            {
                // Only the row whose RowIndex equals Bereich.Zeile is styled.
                if (r != null && Bereich.Zeile == Convert.ToInt16(r.RowIndex.ToString()))
                {                    
                    // Steps through single characters from the first letter of Spalte_von to the
                    // first letter of Spalte_bis, so "A" to "D" covers A, B, C and D, and "AA"
                    // counts as "A".
                    for (char col = Bereich.Spalte_von.ToCharArray()[0]; col <= Bereich.Spalte_bis.ToCharArray()[0]; col++)
                    {
                        // get_Cell creates a cell that is missing, so every column in the range
                        // gets the style even where the row had no value.
                        Cell c = get_Cell(r, col.ToString());

                        var styleindex = c.StyleIndex != null ? (int)c.StyleIndex.Value : 0;
                        var cellFormat = (CellFormat)(_cellformats.ElementAt(styleindex).CloneNode(true));
                        
                            if (typ == "Rahmen")
                            {
                                cellFormat.BorderId = borderId;
                                cellFormat.ApplyBorder = true;
                            }

                            if (typ == "Füllfarbe")
                            {
                                // ApplyFill is set only when the format had no fill before; in
                                // both cases the new fill replaces the old one.
                                if (cellFormat.FillId == null || cellFormat.FillId == 0)
                                {
                                    cellFormat.FillId = fillId;
                                    cellFormat.ApplyFill = true;
                                }
                                else
                                {
                                    cellFormat.FillId = fillId;
                                }
                            }



                        // Every styled cell gets its own new cellXfs entry, even when it is
                        // identical to one added for a neighbouring cell.
                        _cellformats.AppendChild(cellFormat);
                        _cellformats.Count = (uint)(_cellformats.ChildElements.Count);

                        uint cellFormatId = _cellformats.Count - 1;
                        c.StyleIndex = cellFormatId;

                        _workbookstylespart.Stylesheet.Save();
                    }
                }
            }

            _aktuellesarbeitsblatt.Save();

            return true;
        }


        /// <summary>
        /// Formatiert alle Zellen in der im Arbeitsblatt befindlichen Tabelle
        /// </summary>
        private bool set_CellAllgemein(object Parawert, string typ)
        {
            // The range always starts at column A.
            string von = "A";
            string _max;
            string max = "A";

            foreach (Row r in _sheetData.Elements<Row>())
            {
                // Strips the digits from the last cell of each row, and string comparison keeps
                // the largest letters. For example, rows ending at C3 and E4 give "E". The
                // comparison is alphabetical, so "B" ranks above "AA".
                _max = Regex.Replace(r.Descendants<Cell>().LastOrDefault().CellReference, @"\d", "");
                max = string.Compare(max, _max) > 0 ? max : _max;
            }

            // Each call of the overload appends its own border, so a sheet with ten rows gains ten
            // border entries.
            foreach (Row r in _sheetData.Elements<Row>())
            {
                OpenXML_Bereich ownbereich = new OpenXML_Bereich((uint)r.RowIndex, von, max);

                if (set_CellAllgemein(ownbereich, Parawert, typ) == false)
                {
                    return false;
                }

            }

            return true;
        }

        

        /// <summary>
        /// Applies one font change, chosen by typ ("FontName", "FontBold" or "FontColor"), to each
        /// cell of the row Bereich.Zeile from Spalte_von to Spalte_bis. Any other typ returns false
        /// before that cell is changed.
        /// </summary>
        private bool set_FontAllgemein (OpenXML_Bereich Bereich, object entscheidespäter, string typ)
        {
            foreach (Row r in _sheetData.Elements<Row>())
            {
                if (r != null && Bereich.Zeile == Convert.ToInt16(r.RowIndex.ToString()))
                {

                    for (char col = Bereich.Spalte_von.ToCharArray()[0]; col <= Bereich.Spalte_bis.ToCharArray()[0]; col++)
                    {
                        Cell c = get_Cell(r, col.ToString());

                        uint styleindex = (uint)(c.StyleIndex != null ? (int)c.StyleIndex.Value : 0);
                        CellFormat cellFormat = (CellFormat)(_cellformats.ElementAt((int)styleindex).CloneNode(true));



                        // Copies the font the cell's format uses, or font 0 if the format has
                        // none, so size and the other font settings carry over.
                        Font f = (Font)_stylesheetfonts.ElementAt((int)(cellFormat.FontId != null ? cellFormat.FontId.Value : 0)).CloneNode(true);
       
                        
                        switch (typ)
                        {
                            case "FontName":
                                f.FontName = new FontName() { Val = entscheidespäter.ToString() };
                                break;
                            case "FontBold":
                                if(Convert.ToBoolean(entscheidespäter))
                                { 
                                    f.Bold = new Bold();
                                }
                                else
                                {  
                                    f.RemoveAllChildren<Bold>();
                                }
                                break;
                            case "FontColor":
                                f.Color = new Color() { Rgb = new HexBinaryValue(entscheidespäter.ToString()) };
                                break;
                            default:
                                return false;
                        }

                        // Starts with the index the copy will have if it is appended.
                        uint fonttoapply = (uint)_stylesheetfonts.ChildElements.Count;

                        bool exists = false;
                        // Fonts are compared by their full XML. For example, bolding several cells
                        // that share one font adds a single new font entry, and later cells reuse
                        // it.
                        for (int i = 0; i < _stylesheetfonts.ChildElements.Count; i++)
                        {
                            if (_stylesheetfonts.ElementAt(i).OuterXml == f.OuterXml)
                            {
                                fonttoapply = (uint)i;
                                exists = true;
                                break;
                            }                                
                        }

                        if (!exists)
                        {
                            _stylesheetfonts.AppendChild(f);
                            _stylesheetfonts.Count = (uint)(_stylesheetfonts.ChildElements.Count);
                        }
            
                        // ApplyFont is set only when the format used font 0 or none.
                        if (cellFormat.FontId == null || cellFormat.FontId == 0)
                        {
                            cellFormat.FontId = fonttoapply;
                            cellFormat.ApplyFont = true;
                        }
                        else
                        {
                            cellFormat.FontId = fonttoapply;
                        }

                        _cellformats.AppendChild(cellFormat);
                        _cellformats.Count = (uint)(_cellformats.ChildElements.Count);

                        uint cellFormatId = _cellformats.Count - 1;
                        c.StyleIndex = cellFormatId;

                        _workbookstylespart.Stylesheet.Save();
                    }

                    _workbookstylespart.Stylesheet.Save();
                }

                // The worksheet is saved once for every row scanned, whether or not it matched.
                _aktuellesarbeitsblatt.Save();
            }
            return true;
        }


        /// <summary>
        /// A new cols element is placed directly before sheetData, where the worksheet schema
        /// requires it.
        /// </summary>
        private Columns get_columns()
        {
            Columns _columns = _aktuellesarbeitsblatt.Elements<Columns>().FirstOrDefault();

            if (_columns == null)
            {
                _columns = new Columns();
                _aktuellesarbeitsblatt.InsertBefore(_columns, _aktuellesarbeitsblatt.GetFirstChild<SheetData>());
            }

            return _columns;
        }

        /// <summary>
        /// A new cellXfs list gets a default format at index 0, so cells without StyleIndex still
        /// have a format to clone.
        /// </summary>
        private CellFormats get_cellformats()
        {
            if (_workbookstylespart.Stylesheet.CellFormats == null)
            {
                _workbookstylespart.Stylesheet.CellFormats = new CellFormats();
                _workbookstylespart.Stylesheet.CellFormats.AppendChild(new CellFormat());
            }
            return _workbookstylespart.Stylesheet.CellFormats;
        }

        private Borders get_borders()
        {
            if (_workbookstylespart.Stylesheet.Borders == null)
            {
                _workbookstylespart.Stylesheet.Borders = new Borders();
            }
            return _workbookstylespart.Stylesheet.Borders;
        }

        /// <summary>
        /// A new font list starts with Arial 12 at index 0, which cells without a font setting fall
        /// back to.
        /// </summary>
        private Fonts get_fonts()
        {
            if (_workbookstylespart.Stylesheet.Fonts == null)
            {
                _workbookstylespart.Stylesheet.Fonts = new Fonts(
                        new Font(
                            new FontSize() { Val = 12.0 },
                            new FontName() { Val = "Arial" })
                        );

            }
            return _workbookstylespart.Stylesheet.Fonts;
        }

        /// <summary>
        /// Spreadsheet applications reserve fill indices 0 and 1 for the none and gray125 patterns,
        /// so custom fills begin at 2.
        /// </summary>
        private Fills get_fills()
        {
            if (_workbookstylespart.Stylesheet.Fills == null)
            {
                _workbookstylespart.Stylesheet.Fills = new Fills(
                                        new Fill(
                                            new PatternFill()
                                            {
                                                PatternType = PatternValues.None
                                            }),
                                        new Fill(
                                            new PatternFill()
                                            { PatternType = PatternValues.Gray125 }
                                            )
                                        );
            }
            return _workbookstylespart.Stylesheet.Fills;
        }

        /// <summary>
        /// Adds a styles part with an empty Stylesheet if the workbook has none; the lists are then
        /// filled by the getters above.
        /// </summary>
        private WorkbookStylesPart get_workbookstylespart()
        {
           
            __workbookstylespart = _workbookPart.WorkbookStylesPart;

            if (__workbookstylespart == null)
            {
                __workbookstylespart = _workbookPart.AddNewPart<WorkbookStylesPart>();
                __workbookstylespart.Stylesheet = new Stylesheet();
            }

            return __workbookstylespart;
        }

        /// <summary>
        /// Records the widest estimated text for each cell position across all rows of the current
        /// sheet.
        /// </summary>
        private Dictionary<int, double> get_MaxColumnWidths()
        {
            var maxColumnWidths = new Dictionary<int, double>();
            // Null when the workbook has no shared string part, and only read for shared-string
            // cells.
            var sharedStringTablePart = _workbookPart.GetPartsOfType<SharedStringTablePart>().FirstOrDefault();

            foreach (var row in _sheetData.Elements<Row>())
            {
                int colIndex = 0;
                foreach (var cell in row.Elements<Cell>())
                {
                    var cellText = get_CellValue(cell, sharedStringTablePart);
                    double textWidth = get_WidthOfText(cellText);

                    if (maxColumnWidths.ContainsKey(colIndex))
                    {
                        if (textWidth > maxColumnWidths[colIndex])
                            maxColumnWidths[colIndex] = textWidth;
                    }
                    else
                    {
                        maxColumnWidths[colIndex] = textWidth;
                    }

                    colIndex++;
                }
            }

            return maxColumnWidths;
        }

        /// <summary>
        /// Returns the cell's displayed text for width estimation. Shared strings are looked up by
        /// index, booleans become "TRUE" or "FALSE", and errors become "ERROR".
        /// </summary>
        private static String get_CellValue(Cell cell, SharedStringTablePart sharedStringTablePart)
        {
            if (cell == null || cell.CellValue == null)
                return string.Empty;

            String value = cell.CellValue.Text;

            if (cell.DataType != null)
            {
                switch (cell.DataType.Value)
                {
                    case CellValues.SharedString:
                        // For a shared string, the stored value is the zero-based index of the
                        // string's entry in the table.
                        return sharedStringTablePart.SharedStringTable.ElementAt(int.Parse(value)).InnerText;

                    case CellValues.Boolean:
                        return value == "0" ? "FALSE" : "TRUE";

                    case CellValues.Number:
                    case CellValues.Date:
                        return value;

                    case CellValues.InlineString:
                        return cell.InlineString?.Text?.InnerText ?? string.Empty;

                    case CellValues.Error:
                        return "ERROR";

                    default:
                        return value;
                }
            }

            return value;
        }

        /// <summary>
        /// Estimates width as the character count, multiplied by 1.2 when any capital A–Z appears.
        /// "Hello" gives 6.0 and "hello" gives 5.
        /// </summary>
        private static double get_WidthOfText(string text)
        {
            if (string.IsNullOrEmpty(text))
                return 0;

            double width = text.Length;

            if (Regex.IsMatch(text, @"[A-Z]"))
                width *= 1.2;

            return width;
        }

        /// <summary>
        /// Matches the reference case-insensitively against the column plus row number, so "c" in
        /// row 4 finds "C4". A missing cell is created.
        /// </summary>
        private static Cell get_Cell(Row row, string columnName)
        {
            var cell = row.Elements<Cell>().FirstOrDefault(c => 
            string.Compare(c.CellReference.Value, columnName + (uint)row.RowIndex, true) == 0);
            return cell ?? create_Cell(row, columnName);
        }

        private static Cell create_Cell(Row row, string columnName)
        {
            Cell refCell = null;
            foreach (var cell in row.Elements<Cell>())
            {
                // The new cell goes before the first cell whose reference compares greater, which
                // keeps the letter order within a row.
                if (string.Compare(cell.CellReference.Value, columnName + (uint)row.RowIndex, true) > 0)
                {
                    refCell = cell;
                    break;
                }
            }
            Cell newCell = new Cell() { CellReference = columnName + (uint)row.RowIndex };
            // With no greater cell, refCell is null and InsertBefore appends the new cell at the
            // end of the row.
            row.InsertBefore(newCell, refCell);
            return newCell;
        }
    }
}
