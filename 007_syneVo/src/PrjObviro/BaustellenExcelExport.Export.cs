/*
 * Builds a formatted weekly overview of construction measures as an Excel workbook and saves it
 * under a unique name. The query text from SQL() is handed to SYVELIO.ExcelXMLSchreiben, which
 * writes a raw data file. That file is then opened through Excel interop and reshaped in place:
 * current-week rows are highlighted, status codes get traffic-light pictures, and bilingual table
 * and title headers, logos, a legend and page setup are added before the workbook is saved as
 * .xlsx or .xls. Every row insertion shifts all later row positions, so the order of the steps
 * matters. Absolute row numbers used further down (8, 9, 17) assume exactly the insertions made
 * before them. Flags (fg…), m_ErstesDatum, m_LetztesDatum, FalscherStatus, m_Sprache, m_ExcelType,
 * m_FormHaupt and m_FormKW are class state read here.
 */
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
namespace PrjObviro
{

    public partial class BaustellenExcelExport
    {
        /// <summary>
        /// Runs the whole export for one calendar week. Jahr and KW are compared with the hidden
        /// year and week columns of the query result to find the current week's rows, and Datum
        /// supplies the month name and the shortened year in the title area. Returns false only
        /// when the query text is blank or the raw file cannot be created. After that it returns
        /// true even if saving fails, because SaveAs errors are reported in a message window rather
        /// than passed back. Excel is left open and visible, and m_FormKW is closed at the end.
        /// </summary>
        private bool Export(int Jahr, int KW, System.DateTime Datum)
        {
            // The query is stored in m_SQL before the check, so other members of the class see the
            // same text. A blank or whitespace-only query ends the export with false before any
            // file is written or Excel is started.
            m_SQL = SQL();
            if (string.IsNullOrEmpty(m_SQL.Trim())) return false;

            // Spalten
            int spalteRandLinks = 1;
            // The table frame runs from column 2 (spalteTabelleVon) to column 9
            // (spalteTabelleBis). Column 1 and column 10 are narrow white margins. Columns 11 and
            // 12 hold the year and calendar week from the query, which are only used for
            // highlighting and are deleted later, so after the deletion column 11 is the first
            // column right of the right margin.
            int spalteTabelleVon = 2;
            int spalteIDNr = 2;
            int spalteCode = 3;
            int spalteBaumassnahme = 4;
            int spalteOrtsbezeichnung = 5;
            int spalteAnsprechpartner = 6;
            int spalteAnsprechpartnerTelefon = 7;
            int spalteDauerVon = 8;
            int spalteDauerBis = 9;
            int spalteTabelleBis = 9;
            int spalteRandRechts = 10;
            int spalteJahr = 11;
            int spalteKW = 12;
            // These names are written into row 2 in this order and then looked up again by text
            // when number formats are assigned. The switch further down matches the same literal
            // strings, so a change here must be mirrored there.
            string spalteRandLinksName = "";
            string spalteIDNrName = "ID-Nr.";
            string spalteCodeName = "Code";
            string spalteBaumassnahmeName = "Baumaßnahme";
            string spalteOrtsbezeichnungName = "Ortsbezeichnung";
            string spalteAnsprechpartnerName = "Ansprechpartner";
            string spalteAnsprechpartnerTelefonName = "Ansprechpartner Telefon";
            string spalteDauerVonName = "Dauer von";
            string spalteDauerBisName = "Dauer bis";
            string spalteRandRechtsName = "";

            // Pfade für Logos und Symbole zusammenstellen
            string ObviroLogoPfad = GibObviroLogoPfad();
            string BaustellenLogoPfad = GibBaustellenLogoPfad();
            string BaustellenLogoTeil1Pfad = GibBaustellenLogoTeil1Pfad();
            string BaustellenLogoTeil2Pfad = GibBaustellenLogoTeil2Pfad();
            string BaustellenSymbolPfad = GibBaustellenSymbolPfad();
            // The returned path is not stored in a variable here.
            GibDatenexportSymbolPfad();
            string AmpelRotSymbolPfad = GibAmpelRotSymbolPfad();
            string AmpelGelbSymbolPfad = GibAmpelGelbSymbolPfad();
            string AmpelGruenSymbolPfad = GibAmpelGruenSymbolPfad();
            string AmpelRotSchattiertSymbolPfad = GibAmpelRotSchattiertSymbolPfad();
            string AmpelGelbSchattiertSymbolPfad = GibAmpelGelbSchattiertSymbolPfad();
            string AmpelGruenSchattiertSymbolPfad = GibAmpelGruenSchattiertSymbolPfad();
            string KopfZeileText = GibKopfzeileText();
            string LegendePfad = GibLegendePfad();
            string ExportPfad = GibExportPfad();

            // These fallback pixel sizes are used whenever the matching image file does not exist.
            // They feed only the aspect-ratio factors below, so their absolute size matters less
            // than the ratio of height to width.
            float BaustellenLogoHoehe = 627;
            float BaustellenLogoBreite = 1548;
            float LegendeHoehe = 156;
            float LegendeBreite = 191;
            float LogoHoehe = 487;
            float LogoBreite = 981;
            float LogoTeil2Hoehe = 704;
            float LogoTeil2Breite = 576;

            // Selects the logo layout. The value 2 places a two-part logo and widens column 11,
            // and any other value uses the single logo. The title merges and the column sum for
            // the footer logo depend on it too.
            int BreiteHoeheVerhaeltnisGewaehlt = 1;
            // Each existing image file is loaded with System.Drawing only to read its pixel width
            // and height, which then replace the fallback sizes.
            if (System.IO.File.Exists(LegendePfad))
            {
                System.Drawing.Image img1 = System.Drawing.Image.FromFile(LegendePfad);
                LegendeHoehe = img1.Height;
                LegendeBreite = img1.Width;
            }

            if (System.IO.File.Exists(BaustellenLogoPfad))
            {
                System.Drawing.Image img1 = System.Drawing.Image.FromFile(BaustellenLogoPfad);
                BaustellenLogoHoehe = img1.Height;
                BaustellenLogoBreite = img1.Width;
            }

            if (System.IO.File.Exists(BaustellenLogoTeil1Pfad))
            {
                System.Drawing.Image img2 = System.Drawing.Image.FromFile(BaustellenLogoTeil1Pfad);
                LogoHoehe = img2.Height;
                LogoBreite = img2.Width;
            }

            if (System.IO.File.Exists(BaustellenLogoTeil2Pfad))
            {
                System.Drawing.Image img3 = System.Drawing.Image.FromFile(BaustellenLogoTeil2Pfad);
                LogoTeil2Hoehe = img3.Height;
                LogoTeil2Breite = img3.Width;
            }

            // The factors keep the placed pictures undistorted. LegendeFaktor is width over
            // height, used to get a width from a row height. LogoFaktor, LogoTeil1Faktor and
            // LogoTeil2Faktor are height over width, used to get a height from a column width.
            // BaustellenLogoFaktor is the second logo part's width relative to the first part's
            // width. With the fallback sizes it is 576 / 981 ≈ 0.587, and LogoFaktor is 627 / 1548
            // ≈ 0.405.
            float BaustellenLogoFaktor = (float)LogoTeil2Breite / (float)LogoBreite;
            float LegendeFaktor = (float)LegendeBreite / (float)LegendeHoehe;
            float LogoFaktor = (float)BaustellenLogoHoehe / (float)BaustellenLogoBreite;
            float LogoTeil1Faktor = (float)LogoHoehe / (float)LogoBreite;
            float LogoTeil2Faktor = (float)LogoTeil2Hoehe / (float)LogoTeil2Breite;

            // Day and month of the first and last date of the week, each zero-padded to two digits
            // and followed by a dot. They are combined later into the week range shown in the
            // title area.
            string erstertag = m_ErstesDatum.Day.ToString("00") + "." + m_ErstesDatum.Month.ToString("00") + ".";
            string lettertag = m_LetztesDatum.Day.ToString("00") + "." + m_LetztesDatum.Month.ToString("00") + ".";

            // SYVELIO.ExcelXMLSchreiben erzeugt die Ausgangsdatei mit den Daten der Abfrage
            string excelDateiName = "(UDV_Export)_(Baustellen)_{0}.xls";
            // ToShortDateString uses the current culture's short date pattern, so the characters
            // in this temporary file name depend on the user's regional settings.
            excelDateiName = string.Format(excelDateiName, DateTime.Now.ToShortDateString());

            // The writer is configured to produce the file silently, without starting Excel or
            // showing a save dialog. The data goes into a single sheet named Export without
            // metadata, and the database connection comes from the main form.
            SYVELIO.ExcelXMLSchreiben ExcelXML = new SYVELIO.ExcelXMLSchreiben();
            ExcelXML.EinDBFactory = m_FormHaupt.m_DB;
            ExcelXML.EinSQL = m_SQL;
            ExcelXML.EinExcelStarten = false;
            ExcelXML.EinDialogSpeichernUnter = false;
            ExcelXML.EinTabellenBlattName = "Export";
            ExcelXML.EinDateiName = excelDateiName;
            ExcelXML.EinMetadatenAusgeben = false;
            // If the raw file could not be written there is nothing to open, so the export stops
            // with false. From here on the method only reports failures through message windows.
            if (!ExcelXML.ErzeugeExcelXml()) return false;

            GC.Collect();

            // Die Datei in Excel öffnen
            Microsoft.Office.Interop.Excel.Application excelApp = new Microsoft.Office.Interop.Excel.Application();
            // Turning off alerts keeps Excel from asking for confirmation during the later merges,
            // column deletions and SaveAs calls, which would otherwise block the automation.
            excelApp.DisplayAlerts = false;
            // The generated file is opened writable. The path is read from AusExcelPfad, the
            // property the writer fills after creating the file.
            Microsoft.Office.Interop.Excel._Workbook excelWorkbook = excelApp.Workbooks.Open(ExcelXML.AusExcelPfad, 0, false, 5, "", "", false, Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, "", true, false, 0, true, false, false);
            // The active sheet after opening is taken as the data sheet, and every later range
            // call goes through this one worksheet object.
            Worksheet worksheet = excelApp.ActiveSheet as Worksheet;

            // Removes any frozen panes and window split so that the many rows inserted later don't
            // end up inside a fixed pane.
            excelApp.ActiveWindow.FreezePanes = false;
            excelApp.ActiveWindow.SplitRow = 0;

            // Inserting one row at the top moves the query's header row to row 2 and the data to
            // row 3 onward. All later loops start their data scan at row 3 because of this.
            Range range = worksheet.Rows[1];
            range.Insert(XlInsertShiftDirection.xlShiftDown);

            // Row 1 column 1 gets a blue fill, and the selection is moved to the first data cell.
            range = worksheet.Range[SYVELIO.Excel.ZellenName(1, 1), SYVELIO.Excel.ZellenName(1, 1)];
            range.Interior.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            range = worksheet.Range[SYVELIO.Excel.ZellenName(3, 1), SYVELIO.Excel.ZellenName(3, 1)];
            range.Activate();

            // Border entfernen
            range = worksheet.UsedRange;
            range.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlLineStyleNone;
            range.Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlLineStyleNone;
            range.Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlLineStyleNone;
            range.Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlLineStyleNone;
            range.Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = XlLineStyle.xlLineStyleNone;
            range.Borders[XlBordersIndex.xlInsideVertical].LineStyle = XlLineStyle.xlLineStyleNone;
            // The whole used range is left-aligned and vertically centred here. The ID and code
            // columns are re-centred further down.
            range.HorizontalAlignment = XlHAlign.xlHAlignLeft;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;

            // Hintergrund und Schrift zurücksetzen
            range.Interior.ColorIndex = 0;
            // Resets font color, weight, face and size for the whole used area to one base style
            // before the table-specific colors are applied.
            range.Font.Color = ColorTranslator.ToOle(Color.Black);
            range.Font.Bold = false;
            range.Cells.Font.Name = "Verdana";
            range.Cells.Font.Size = 9;

            // Tabelle blau färben
            range = worksheet.Range[SYVELIO.Excel.ZellenName(3, spalteTabelleVon), SYVELIO.Excel.ZellenName(worksheet.UsedRange.Rows.Count, spalteTabelleBis)];
            // Only the data rows of the framed columns 2 to 9 get the blue font. The rows above
            // stay black, and the margin and hidden columns are unaffected.
            range.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);

            // Baustellen-Tabelle
            List<string> spaltenUeberschriften = new List<string>();
            // Ten entries, matching columns 1 to 10. The empty first and last names belong to the
            // two margin columns.
            spaltenUeberschriften.Add(spalteRandLinksName);
            spaltenUeberschriften.Add(spalteIDNrName);
            spaltenUeberschriften.Add(spalteCodeName);
            spaltenUeberschriften.Add(spalteBaumassnahmeName);
            spaltenUeberschriften.Add(spalteOrtsbezeichnungName);
            spaltenUeberschriften.Add(spalteAnsprechpartnerName);
            spaltenUeberschriften.Add(spalteAnsprechpartnerTelefonName);
            spaltenUeberschriften.Add(spalteDauerVonName);
            spaltenUeberschriften.Add(spalteDauerBisName);
            spaltenUeberschriften.Add(spalteRandRechtsName);

            // Randspalten schmal machen
            range = worksheet.Columns[spalteRandLinks];
            // Column widths are in Excel's character units, so 5 keeps both margins narrow
            // regardless of their content.
            range.ColumnWidth = 5;
            range = worksheet.Columns[spalteRandRechts];
            range.ColumnWidth = 5;

            // Die Spalten Überschriften einfügen 
            for (var i = 1; i <= spaltenUeberschriften.Count; i++)
            {
                try
                {
                    // Writes the header texts into row 2, columns 1 to 10, replacing whatever the
                    // query's header row held there. Any failure to get or write a cell ends the
                    // loop early instead of aborting the export.
                    range = worksheet.Range[SYVELIO.Excel.ZellenName(2, i), SYVELIO.Excel.ZellenName(2, i)];
                    if (range == null) break;
                    range.Value2 = spaltenUeberschriften[i - 1];
                }
                catch (Exception) { break; }
            }

            // Die Spalten Überschriften in eine string list
            List<string> spalteSelection = new List<string>();

            // Reads row 2 back from column 1 until the first empty cell, for at most 99 columns.
            // An empty cell yields a null Value2, so ToString throws and the catch also ends the
            // loop. The list therefore contains only the headers before the first gap.
            for (var i = 1; i < 100; i++)
            {
                try
                {
                    range = worksheet.Range[SYVELIO.Excel.ZellenName(2, i), SYVELIO.Excel.ZellenName(2, i)];
                    if (range == null) break;
                    string headname = range.Value2.ToString();

                    if (headname == "") break;

                    spalteSelection.Add(headname);
                }
                catch (Exception) { break; }
            }

            // Zahlenformate der Spalten setzen
            int spalteNr = -1;
            // For each expected header, the position of its text in the read-back list gives the
            // column. Index 0 is column 1, hence the increment. Example: if "Code" is found at
            // index 2, its data range is column 3 from row 3 down. Headers that were not read back
            // are skipped.
            foreach (string ueberschrift in spaltenUeberschriften)
            {
                spalteNr = -1;

                for (var i = 0; i < spalteSelection.Count; i++)
                {
                    if (spalteSelection[i] == ueberschrift) { spalteNr = i; break; }
                }
                if (spalteNr != -1)
                {
                    spalteNr++;

                    // find wanted spalte
                    range = worksheet.Range[SYVELIO.Excel.ZellenName(3, spalteNr), SYVELIO.Excel.ZellenName(worksheet.UsedRange.Rows.Count, spalteNr)];
                    // ID and code columns get the integer format "0", and the text columns get "@"
                    // (text), so Excel doesn't reinterpret phone numbers or dates. Any other
                    // header text is left unformatted.
                    switch (ueberschrift)
                    {
                        case "ID-Nr.":
                        case "Code":
                            range.NumberFormat = "0";
                            break;
                        case "":
                        case "Baumaßnahme":
                        case "Ortsbezeichnung":
                        case "Ansprechpartner":
                        case "Ansprechpartner Telefon":
                        case "Dauer von":
                        case "Dauer bis":
                            range.NumberFormat = "@";
                            break;
                        default:
                            break;
                    }
                }
            }

            // Independently of the header lookup, columns 2 and 3 of every data row get the
            // integer format and are centred.
            for (int i = 3; i <= worksheet.UsedRange.Rows.Count; i++)
            {
                range = worksheet.Range[SYVELIO.Excel.ZellenName(i, spalteIDNr), SYVELIO.Excel.ZellenName(i, spalteCode)];
                range.NumberFormat = "0";
                range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                range.VerticalAlignment = XlVAlign.xlVAlignCenter;
            }

            // Jahr und KW als Text
            range = worksheet.Range[SYVELIO.Excel.ZellenName(1, spalteJahr), SYVELIO.Excel.ZellenName(worksheet.UsedRange.Rows.Count, spalteJahr)];
            // The year and week columns are switched to text so their cell text can be compared
            // with Jahr.ToString() and KW.ToString() in the highlighting loop.
            range.NumberFormat = "@";
            range = worksheet.Range[SYVELIO.Excel.ZellenName(1, spalteKW), SYVELIO.Excel.ZellenName(worksheet.UsedRange.Rows.Count, spalteKW)];
            range.NumberFormat = "@";

            // Weiße Hintergrundfarbe auf ganzem Blatt
            range = worksheet.Range[SYVELIO.Excel.ZellenName(1, spalteRandLinks), SYVELIO.Excel.ZellenName(worksheet.UsedRange.Rows.Count, (spalteRandRechts + 1))];
            // Clears the grid look by filling columns 1 to 11 white down to the last used row. The
            // later light-blue fill is applied on top of this.
            range.Interior.Color = ColorTranslator.ToOle(Color.White);

            // Point positions for the pictures at both ends of a current-week block. They are
            // recomputed each time a block is closed.
            float symbolHoehe = 0;
            float symbolLinks = 0;
            float symbolOben = 0;
            float symbolRechts = 0;

            // kwBlockStart remembers the first row of a run of consecutive current-week rows, and
            // kwBlockGestartet tells whether such a run is currently open.
            bool kwBlockGestartet = false;
            int kwBlockStart = 3;

            // Neue Baustellen der aktuellen KW hervorheben
            if (fgNeueBaustellen)
            {
                for (int i = 3; i <= worksheet.UsedRange.Rows.Count; i++)
                {
                    // A row belongs to the current week only when both the week and the year cell
                    // text match the requested values. Other rows are skipped, and they don't end
                    // an open block by themselves.
                    if (Zellentext(worksheet, i, spalteKW) != KW.ToString()) continue;
                    if (Zellentext(worksheet, i, spalteJahr) != Jahr.ToString()) continue;

                    if (!kwBlockGestartet)
                    {
                        kwBlockStart = i;
                        kwBlockGestartet = true;
                    }

                    // Every current-week row gets a bold ID cell, even inside a longer block.
                    range = worksheet.Range[SYVELIO.Excel.ZellenName(i, spalteIDNr), SYVELIO.Excel.ZellenName(i, spalteIDNr)];
                    range.Cells.Font.Bold = 1;

                    // A block is closed when the row below no longer carries the requested week
                    // number. Only the week column is compared here. A run of rows 5 to 7 is
                    // therefore shaded and framed as one rectangle when row 8 is reached, not row
                    // by row.
                    if (Zellentext(worksheet, (i + 1), spalteKW) != KW.ToString())
                    {
                        // The light steel blue fill set here is also the marker the traffic-light
                        // loop later uses to choose the shaded picture variants, so the two colors
                        // must stay identical.
                        range = worksheet.Range[SYVELIO.Excel.ZellenName(kwBlockStart, spalteTabelleVon), SYVELIO.Excel.ZellenName(i, spalteTabelleBis)];
                        range.Interior.Color = ColorTranslator.ToOle(Color.LightSteelBlue);
                        range.BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlThin, XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

                        range = worksheet.Range[SYVELIO.Excel.ZellenName(kwBlockStart, spalteRandLinks), SYVELIO.Excel.ZellenName(i, spalteRandLinks)];
                        // The picture height is the total height of the block's rows. Example:
                        // three rows of 12 points give 36 points.
                        symbolHoehe = (float)Convert.ToDouble(range.Height);

                        // With the left margin in column 1 nothing lies to its left, so the
                        // picture starts at 0. For a wider margin layout the widths of the columns
                        // before it would be summed.
                        if (spalteRandLinks > 1)
                        {
                            range = worksheet.Range[SYVELIO.Excel.ZellenName(1, 1), SYVELIO.Excel.ZellenName(1, spalteRandLinks - 1)];
                            symbolLinks = (float)Convert.ToDouble(range.Width);
                        }
                        else
                        {
                            symbolLinks = 0;
                        }

                        range = worksheet.Range[SYVELIO.Excel.ZellenName(1, spalteRandLinks), SYVELIO.Excel.ZellenName(i, spalteRandLinks)];
                        // Top of the block equals the height from row 1 to the block's last row
                        // minus the block height. Example: rows 1 to 7 at 12 points each give 84,
                        // minus 36 leaves 48, which is the top edge of row 5.
                        symbolOben = (float)Convert.ToDouble(range.Height) - symbolHoehe;
                        if (fgNeueBaustellenSymbol && System.IO.File.Exists(BaustellenSymbolPfad))
                        {
                            // The symbol fills the left margin column next to the block, made 1
                            // point narrower than the column so it doesn't touch the neighbouring
                            // cell. It is only placed when the option is on and the image file
                            // exists.
                            worksheet.Shapes.AddPicture(BaustellenSymbolPfad, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, symbolLinks, symbolOben, (float)Convert.ToDouble(range.Width) - 1f, symbolHoehe);
                        }

                        range = worksheet.Range[SYVELIO.Excel.ZellenName(1, 1), SYVELIO.Excel.ZellenName(1, spalteRandRechts - 1)];
                        // Width of columns 1 to 9 equals the left edge of the right margin column,
                        // where the second copy of the symbol goes, shifted 1 point to the right.
                        symbolRechts = (float)Convert.ToDouble(range.Width);

                        range = worksheet.Range[SYVELIO.Excel.ZellenName(1, spalteRandRechts), SYVELIO.Excel.ZellenName(i, spalteRandRechts)];
                        if (fgNeueBaustellenSymbol && System.IO.File.Exists(BaustellenSymbolPfad))
                        {
                            worksheet.Shapes.AddPicture(BaustellenSymbolPfad, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, symbolRechts + 1f, symbolOben, (float)Convert.ToDouble(range.Width) - 1f, symbolHoehe);
                        }
                        // Resetting the flag lets a later run of matching rows, separated by other
                        // rows, start a new block with its own frame and symbols.
                        kwBlockGestartet = false;
                    }
                }
            }

            // Falschen Status rot markieren
            if (fgFalscherStatus)
            {
                // FalscherStatus holds ID values. Each entry is trimmed and compared with the ID
                // cell text of every data row, so the cost grows with entries times rows.
                // Duplicate entries just recolor the same rows again.
                if (FalscherStatus != null && FalscherStatus.Count > 0)
                {
                    foreach (string fStat in FalscherStatus)
                    {
                        for (var i = 3; i <= worksheet.UsedRange.Rows.Count; i++)
                        {
                            string AboutPerson = Zellentext(worksheet, i, spalteIDNr);
                            if (AboutPerson == fStat.Trim())
                            {
                                // The whole framed row, columns 2 to 9, turns red. This overrides
                                // the blue font but not the light-blue fill of current-week rows.
                                range = worksheet.Range[SYVELIO.Excel.ZellenName(i, spalteTabelleVon), SYVELIO.Excel.ZellenName(i, spalteTabelleBis)];
                                range.Font.Color = ColorTranslator.ToOle(Color.Red);
                            }
                        }
                    }
                }
            }

            // Telefonnummern kürzen: Vorwahlen entfernen
            for (var i = 3; i <= worksheet.UsedRange.Rows.Count; i++)
            {
                // A cell whose value cannot be read leaves tel empty and is skipped, so only
                // non-empty phone cells are rewritten.
                range = worksheet.Range[SYVELIO.Excel.ZellenName(i, spalteAnsprechpartnerTelefon), SYVELIO.Excel.ZellenName(i, spalteAnsprechpartnerTelefon)];
                string tel = "";

                try
                {
                    tel = Convert.ToString(range.Value2);
                }
                catch (Exception) { }

                if (!string.IsNullOrEmpty(tel))
                {
                    // The same prefix is removed in four spellings: with a leading + or with 00,
                    // each with and without a space. Replace removes every occurrence in the text,
                    // not only a leading one.
                    tel = tel.Replace("+49 6151", "");
                    tel = tel.Replace("+496151", "");
                    tel = tel.Replace("0049 6151", "");
                    tel = tel.Replace("00496151", "");
                    range.Value2 = tel;
                }
            }

            // Jahr- und KW-Spalten leeren und löschen
            range = worksheet.Range[SYVELIO.Excel.ZellenName(1, spalteJahr), SYVELIO.Excel.ZellenName(worksheet.UsedRange.Rows.Count, spalteJahr)];
            // The helper columns are emptied first and then deleted as whole columns. After the
            // deletion, the columns that were to their right move two places left.
            range.Value2 = "";
            range = worksheet.Range[SYVELIO.Excel.ZellenName(1, spalteKW), SYVELIO.Excel.ZellenName(worksheet.UsedRange.Rows.Count, spalteKW)];
            range.Value2 = "";

            range = worksheet.Range[SYVELIO.Excel.ZellenName(1, spalteJahr), SYVELIO.Excel.ZellenName(worksheet.UsedRange.Rows.Count, spalteKW)];
            range.EntireColumn.Delete(Type.Missing);
            // Releases the COM reference of the deleted range before the variable is reused.
            Marshal.ReleaseComObject(range);
            // Clears the header texts in row 2. The bilingual header block built below replaces
            // them.
            range = worksheet.Range[SYVELIO.Excel.ZellenName(2, 1), SYVELIO.Excel.ZellenName(2, worksheet.UsedRange.Columns.Count)];
            range.Value2 = "";

            // Zeilen für den Tabellenkopf einfügen
            range = worksheet.Rows[2];
            // Three blank rows are inserted above row 2. Together with row 1 they form the four
            // header rows, and the emptied row 2 moves down to row 5 as a spacer above the data.
            range.Insert(XlInsertShiftDirection.xlShiftDown);
            range.Insert(XlInsertShiftDirection.xlShiftDown);
            range.Insert(XlInsertShiftDirection.xlShiftDown);

            // Set values and style in sheet

            range = worksheet.Range[SYVELIO.Excel.ZellenName(1, spalteIDNr), Type.Missing];
            // The header block uses rows 1 to 4 of each column: German title in row 1 and English
            // title in row 2. For the split contact and duration columns, rows 3 and 4 carry the
            // German and English sub-labels.
            range.Value2 = "ID-Nr.";
            range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;
            range.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            range.Font.Bold = false;
            range.Cells.Font.Name = "Verdana";
            range.Cells.Font.Size = 11;

            range = worksheet.Range[SYVELIO.Excel.ZellenName(2, spalteIDNr), Type.Missing];
            range.Value2 = "ID-No.";
            range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;
            range.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            range.Font.Bold = false;
            range.Cells.Font.Name = "Verdana";
            range.Cells.Font.Size = 11;

            // A thin frame around rows 1 to 4 of the column groups each header cell.
            range = worksheet.Range[SYVELIO.Excel.ZellenName(1, spalteIDNr), SYVELIO.Excel.ZellenName(4, spalteIDNr)];
            range.BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlThin, XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
            range.Borders[XlBordersIndex.xlEdgeTop].Weight = XlBorderWeight.xlThin;
            range.Borders[XlBordersIndex.xlEdgeRight].Weight = XlBorderWeight.xlThin;

            // set columns for code name
            range = worksheet.Range[SYVELIO.Excel.ZellenName(1, spalteCode), Type.Missing];
            range.Value2 = "Code";
            range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;
            range.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            range.Font.Bold = false;
            range.Cells.Font.Name = "Verdana";
            range.Cells.Font.Size = 11;

            range = worksheet.Range[SYVELIO.Excel.ZellenName(2, spalteCode), Type.Missing];
            range.Value2 = "Code";
            range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;
            range.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            range.Font.Bold = false;
            range.Cells.Font.Name = "Verdana";
            range.Cells.Font.Size = 11;

            range = worksheet.Range[SYVELIO.Excel.ZellenName(1, spalteCode), SYVELIO.Excel.ZellenName(4, spalteCode)];
            range.BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlThin, XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
            range.Borders[XlBordersIndex.xlEdgeTop].Weight = XlBorderWeight.xlThin;
            range.Borders[XlBordersIndex.xlEdgeRight].Weight = XlBorderWeight.xlThin;

            // set columns for baumassnahme
            range = worksheet.Range[SYVELIO.Excel.ZellenName(1, spalteBaumassnahme), Type.Missing];
            range.Value2 = "Baumaßnahme";
            range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;
            range.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            range.Font.Bold = false;
            range.Cells.Font.Name = "Verdana";
            range.Cells.Font.Size = 11;

            range = worksheet.Range[SYVELIO.Excel.ZellenName(2, spalteBaumassnahme), Type.Missing];
            range.Value2 = "Project";
            range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;
            range.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            range.Font.Bold = false;
            range.Cells.Font.Name = "Verdana";
            range.Cells.Font.Size = 11;

            range = worksheet.Range[SYVELIO.Excel.ZellenName(1, spalteBaumassnahme), SYVELIO.Excel.ZellenName(4, spalteBaumassnahme)];
            range.BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlThin, XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
            range.Borders[XlBordersIndex.xlEdgeTop].Weight = XlBorderWeight.xlThin;
            range.Borders[XlBordersIndex.xlEdgeRight].Weight = XlBorderWeight.xlThin;

            // set columns for ortsbezeichnung 
            range = worksheet.Range[SYVELIO.Excel.ZellenName(1, spalteOrtsbezeichnung), Type.Missing];
            range.Value2 = "Ortsbezeichnung";
            range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;
            range.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            range.Font.Bold = false;
            range.Cells.Font.Name = "Verdana";
            range.Cells.Font.Size = 11;

            range = worksheet.Range[SYVELIO.Excel.ZellenName(2, spalteOrtsbezeichnung), Type.Missing];
            range.Value2 = "Location";
            range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;
            range.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            range.Font.Bold = false;
            range.Cells.Font.Name = "Verdana";
            range.Cells.Font.Size = 11;

            range = worksheet.Range[SYVELIO.Excel.ZellenName(1, spalteOrtsbezeichnung), SYVELIO.Excel.ZellenName(4, spalteOrtsbezeichnung)];
            range.BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlThin, XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
            range.Borders[XlBordersIndex.xlEdgeTop].Weight = XlBorderWeight.xlThin;
            range.Borders[XlBordersIndex.xlEdgeRight].Weight = XlBorderWeight.xlThin;

            // set columns for ansprechpartner
            range = worksheet.Range[SYVELIO.Excel.ZellenName(1, spalteAnsprechpartner), SYVELIO.Excel.ZellenName(1, spalteAnsprechpartnerTelefon)];
            // The contact title spans the name and phone columns, so the two header cells are
            // merged after the text is set. The merged cell keeps the top-left value.
            range.Value2 = "Ansprechpartner";
            range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;
            range.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            range.Font.Bold = false;
            range.Cells.Font.Name = "Verdana";
            range.Cells.Font.Size = 11;
            range.Merge(Type.Missing);

            range = worksheet.Range[SYVELIO.Excel.ZellenName(2, spalteAnsprechpartner), SYVELIO.Excel.ZellenName(2, spalteAnsprechpartnerTelefon)];
            range.Value2 = "Contact";
            range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;
            range.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            range.Font.Bold = false;
            range.Cells.Font.Name = "Verdana";
            range.Cells.Font.Size = 11;
            range.Merge(Type.Missing);

            // Rows 3 and 4 of the two contact columns carry the sub-labels for name and phone.
            range = worksheet.Range[SYVELIO.Excel.ZellenName(3, spalteAnsprechpartner), Type.Missing];
            range.Value2 = "Name";
            range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;
            range.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            range.Font.Bold = false;
            range.Cells.Font.Name = "Verdana";
            range.Cells.Font.Size = 11;

            range = worksheet.Range[SYVELIO.Excel.ZellenName(4, spalteAnsprechpartner), Type.Missing];
            range.Value2 = "Name";
            range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;
            range.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            range.Font.Bold = false;
            range.Cells.Font.Name = "Verdana";
            range.Cells.Font.Size = 11;

            range = worksheet.Range[SYVELIO.Excel.ZellenName(3, spalteAnsprechpartnerTelefon), Type.Missing];
            range.Value2 = "Telefon";
            range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;
            range.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            range.Font.Bold = false;
            range.Cells.Font.Name = "Verdana";
            range.Cells.Font.Size = 11;

            range = worksheet.Range[SYVELIO.Excel.ZellenName(4, spalteAnsprechpartnerTelefon), Type.Missing];
            range.Value2 = "Phone";
            range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;
            range.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            range.Font.Bold = false;
            range.Cells.Font.Name = "Verdana";
            range.Cells.Font.Size = 11;

            // One thin frame around the whole four-row block of both contact columns, so they read
            // as one group.
            range = worksheet.Range[SYVELIO.Excel.ZellenName(1, spalteAnsprechpartner), SYVELIO.Excel.ZellenName(4, spalteAnsprechpartnerTelefon)];
            range.BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlThin, XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
            range.Borders[XlBordersIndex.xlEdgeTop].Weight = XlBorderWeight.xlThin;
            range.Borders[XlBordersIndex.xlEdgeRight].Weight = XlBorderWeight.xlThin;

            // set columns for start and end
            range = worksheet.Range[SYVELIO.Excel.ZellenName(1, spalteDauerVon), SYVELIO.Excel.ZellenName(1, spalteDauerBis)];
            // Same pattern as the contact group: the title is merged over the start and end
            // columns, with sub-labels below.
            range.Value2 = "Dauer";
            range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;
            range.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            range.Font.Bold = false;
            range.Cells.Font.Name = "Verdana";
            range.Cells.Font.Size = 11;
            range.Merge(Type.Missing);

            range = worksheet.Range[SYVELIO.Excel.ZellenName(2, spalteDauerVon), SYVELIO.Excel.ZellenName(2, spalteDauerBis)];
            range.Value2 = "Duration";
            range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;
            range.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            range.Font.Bold = false;
            range.Cells.Font.Name = "Verdana";
            range.Cells.Font.Size = 11;
            range.Merge(Type.Missing);

            range = worksheet.Range[SYVELIO.Excel.ZellenName(3, spalteDauerVon), Type.Missing];
            range.Value2 = "von";
            range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;
            range.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            range.Font.Bold = false;
            range.Cells.Font.Name = "Verdana";
            range.Cells.Font.Size = 11;

            range = worksheet.Range[SYVELIO.Excel.ZellenName(4, spalteDauerVon), Type.Missing];
            range.Value2 = "from";
            range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;
            range.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            range.Font.Bold = false;
            range.Cells.Font.Name = "Verdana";
            range.Cells.Font.Size = 11;

            range = worksheet.Range[SYVELIO.Excel.ZellenName(3, spalteDauerBis), Type.Missing];
            range.Value2 = "bis";
            range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;
            range.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            range.Font.Bold = false;
            range.Cells.Font.Name = "Verdana";
            range.Cells.Font.Size = 11;

            range = worksheet.Range[SYVELIO.Excel.ZellenName(4, spalteDauerBis), Type.Missing];
            range.Value2 = "to";
            range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;
            range.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            range.Font.Bold = false;
            range.Cells.Font.Name = "Verdana";
            range.Cells.Font.Size = 11;

            range = worksheet.Range[SYVELIO.Excel.ZellenName(1, spalteDauerVon), SYVELIO.Excel.ZellenName(4, spalteDauerBis)];
            range.BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlThin, XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
            range.Borders[XlBordersIndex.xlEdgeTop].Weight = XlBorderWeight.xlThin;
            range.Borders[XlBordersIndex.xlEdgeRight].Weight = XlBorderWeight.xlThin;

            // Rahmen um den gesamten Tabellenkopf
            range = worksheet.Range[SYVELIO.Excel.ZellenName(1, spalteTabelleVon), SYVELIO.Excel.ZellenName(4, spalteTabelleBis)];
            // A medium frame around the full header rows 1 to 4 of columns 2 to 9 sets the header
            // apart from the thin inner frames.
            range.BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlMedium, XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
            range.Borders[XlBordersIndex.xlEdgeTop].Weight = XlBorderWeight.xlMedium;
            range.Borders[XlBordersIndex.xlEdgeRight].Weight = XlBorderWeight.xlMedium;
            // ColorTranslator.ToOle turns Color.Transparent into a plain color value, so this sets
            // an actual fill color on the header block.
            range.Interior.Color = ColorTranslator.ToOle(Color.Transparent);

            // Zeilen für den Titelbereich einfügen
            range = worksheet.Rows[1];
            // Seven rows are inserted at the top for the title area. The header block moves to
            // rows 8 to 11, the spacer to row 12, and the data starts at row 13.
            range.Insert(XlInsertShiftDirection.xlShiftDown);
            range.Insert(XlInsertShiftDirection.xlShiftDown);
            range.Insert(XlInsertShiftDirection.xlShiftDown);
            range.Insert(XlInsertShiftDirection.xlShiftDown);
            range.Insert(XlInsertShiftDirection.xlShiftDown);
            range.Insert(XlInsertShiftDirection.xlShiftDown);
            range.Insert(XlInsertShiftDirection.xlShiftDown);

            // The new title rows 1 to 7 are filled white across columns 1 to 11.
            range = worksheet.Range[SYVELIO.Excel.ZellenName(1, spalteRandLinks), SYVELIO.Excel.ZellenName(7, spalteRandRechts + 1)];
            range.Interior.Color = ColorTranslator.ToOle(Color.White);

            // Title text in row 2 (German) and row 3 (English), merged across the ID, code and
            // measure columns, in 18-point font.
            range = worksheet.Range[SYVELIO.Excel.ZellenName(2, spalteIDNr), SYVELIO.Excel.ZellenName(2, spalteBaumassnahme)];
            range.NumberFormat = "@";
            range.Merge(Type.Missing);
            range.Value2 = "Maßnahmen";
            range.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            range.Font.Bold = false;
            range.Cells.Font.Name = "Verdana";
            range.Cells.Font.Size = 18;
            range.HorizontalAlignment = XlHAlign.xlHAlignLeft;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;

            range = worksheet.Range[SYVELIO.Excel.ZellenName(3, spalteIDNr), SYVELIO.Excel.ZellenName(3, spalteBaumassnahme)];
            range.NumberFormat = "@";
            range.Merge(Type.Missing);
            range.Value2 = "Projects";
            range.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            range.Font.Bold = false;
            range.Cells.Font.Name = "Verdana";
            range.Cells.Font.Size = 18;
            range.HorizontalAlignment = XlHAlign.xlHAlignLeft;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;

            // Rows 5 and 6 hold the week label in German and English in the ID column. The week
            // text itself goes into the measure column of the same rows.
            range = worksheet.Range[SYVELIO.Excel.ZellenName(5, spalteIDNr), SYVELIO.Excel.ZellenName(5, spalteIDNr)];
            range.NumberFormat = "@";
            range.Merge(Type.Missing);
            range.Value2 = "KW:";
            range.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            range.Font.Bold = false;
            range.Cells.Font.Name = "Verdana";
            range.Cells.Font.Size = 12;
            range.HorizontalAlignment = XlHAlign.xlHAlignLeft;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;

            range = worksheet.Range[SYVELIO.Excel.ZellenName(5, spalteBaumassnahme), SYVELIO.Excel.ZellenName(5, spalteBaumassnahme)];
            range.NumberFormat = "@";

            // Week number, a slash, the year minus 2000, then the first and last day in
            // parentheses. The year part is a plain integer, so years before 2010 give a single
            // digit.
            string KWJahr = KW + "/" + (Datum.Year - 2000) + " (" + erstertag + "-" + lettertag + ")";

            range.Value2 = KWJahr;
            range.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            range.Font.Bold = false;
            range.Cells.Font.Name = "Verdana";
            range.Cells.Font.Size = 12;
            range.HorizontalAlignment = XlHAlign.xlHAlignLeft;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;

            range = worksheet.Range[SYVELIO.Excel.ZellenName(6, spalteIDNr), SYVELIO.Excel.ZellenName(6, spalteIDNr)];
            range.NumberFormat = "@";
            range.Merge(Type.Missing);
            range.Value2 = "CW:";
            range.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            range.Font.Bold = false;
            range.Cells.Font.Name = "Verdana";
            range.Cells.Font.Size = 12;
            range.HorizontalAlignment = XlHAlign.xlHAlignLeft;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;

            range = worksheet.Range[SYVELIO.Excel.ZellenName(6, spalteBaumassnahme), SYVELIO.Excel.ZellenName(6, spalteBaumassnahme)];
            range.NumberFormat = "@";
            range.Value2 = KWJahr;
            range.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            range.Font.Bold = false;
            range.Cells.Font.Name = "Verdana";
            range.Cells.Font.Size = 12;
            range.HorizontalAlignment = XlHAlign.xlHAlignLeft;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;

            // The month name is written into the merged start and end columns of row 5 in German
            // and of row 6 in English. For the German names, Datum.Month selects the text.
            range = worksheet.Range[SYVELIO.Excel.ZellenName(5, spalteDauerVon), SYVELIO.Excel.ZellenName(5, spalteTabelleBis)];
            range.Merge(Type.Missing);
            range.NumberFormat = "@";

            if (Datum.Month == 1)
            {
                range.Value2 = "Monat: Januar";
            }
            else if (Datum.Month == 2)
            {
                range.Value2 = "Monat: Februar";

            }
            else if (Datum.Month == 3)
            {
                range.Value2 = "Monat: März";
            }
            else if (Datum.Month == 4)
            {
                range.Value2 = "Monat: April";

            }
            else if (Datum.Month == 5)
            {
                range.Value2 = "Monat: Mai";


            }
            else if (Datum.Month == 6)
            {
                range.Value2 = "Monat: Juni";

            }
            else if (Datum.Month == 7)
            {
                range.Value2 = "Monat: Juli";

            }
            else if (Datum.Month == 8)
            {
                range.Value2 = "Monat: August";

            }
            else if (Datum.Month == 9)
            {
                range.Value2 = "Monat: September";

            }
            else if (Datum.Month == 10)
            {
                range.Value2 = "Monat: Oktober";
            }
            else if (Datum.Month == 11)
            {
                range.Value2 = "Monat: November";
            }
            else if (Datum.Month == 12)
            {
                range.Value2 = "Monat: Dezember";
            }
            else
            {
                range.Value2 = Datum.Month.ToString();
            }
            range.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            range.Font.Bold = false;
            range.Cells.Font.Name = "Verdana";
            range.Cells.Font.Size = 12;
            range.HorizontalAlignment = XlHAlign.xlHAlignLeft;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;

            // Same month lookup as above, with English names for row 6.
            range = worksheet.Range[SYVELIO.Excel.ZellenName(6, spalteDauerVon), SYVELIO.Excel.ZellenName(6, spalteTabelleBis)];
            range.Merge(Type.Missing);
            range.NumberFormat = "@";

            if (Datum.Month == 1)
            {
                range.Value2 = "Month: January";
            }
            else if (Datum.Month == 2)
            {
                range.Value2 = "Month: February";

            }
            else if (Datum.Month == 3)
            {
                range.Value2 = "Month: March";
            }
            else if (Datum.Month == 4)
            {
                range.Value2 = "Month: April";

            }
            else if (Datum.Month == 5)
            {
                range.Value2 = "Month: May";


            }
            else if (Datum.Month == 6)
            {
                range.Value2 = "Month: June";

            }
            else if (Datum.Month == 7)
            {
                range.Value2 = "Month: July";

            }
            else if (Datum.Month == 8)
            {
                range.Value2 = "Month: August";

            }
            else if (Datum.Month == 9)
            {
                range.Value2 = "Month: September";

            }
            else if (Datum.Month == 10)
            {
                range.Value2 = "Month: October";
            }
            else if (Datum.Month == 11)
            {
                range.Value2 = "Month: November";
            }
            else if (Datum.Month == 12)
            {
                range.Value2 = "Month: December";

            }
            else
            {
                range.Value2 = Datum.Month.ToString();
            }

            range.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            range.Font.Bold = false;
            range.Cells.Font.Name = "Verdana";
            range.Cells.Font.Size = 12;
            range.HorizontalAlignment = XlHAlign.xlHAlignLeft;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;

            // Merges the whole first title row from the left to the right margin.
            range = worksheet.Range[SYVELIO.Excel.ZellenName(1, spalteRandLinks), SYVELIO.Excel.ZellenName(1, spalteRandRechts)];
            range.Merge(Type.Missing);

            range = worksheet.UsedRange;
            // AutoFit runs after all texts are placed, so the widths follow the longest cell
            // content. The minimum widths below then correct columns that came out too narrow.
            range.Columns.AutoFit();

            // Mindestbreiten der Spalten
            range = worksheet.Range[SYVELIO.Excel.ZellenName(17, spalteDauerVon), SYVELIO.Excel.ZellenName(worksheet.UsedRange.Rows.Count, spalteDauerVon)];
            // Column widths apply to whole columns, so the start row of the range doesn't matter
            // here. Start and end columns are raised to 10 characters if narrower.
            if (Convert.ToDouble(range.ColumnWidth) < 10)
            {
                range.ColumnWidth = 10;
            }
            range = worksheet.Range[SYVELIO.Excel.ZellenName(17, spalteDauerBis), SYVELIO.Excel.ZellenName(worksheet.UsedRange.Rows.Count, spalteDauerBis)];
            if (Convert.ToDouble(range.ColumnWidth) < 10)
            {
                range.ColumnWidth = 10;
            }
            range = worksheet.Range[SYVELIO.Excel.ZellenName(17, spalteAnsprechpartner), SYVELIO.Excel.ZellenName(worksheet.UsedRange.Rows.Count, spalteAnsprechpartner)];
            // The contact columns are also tested against 10 characters, but the name column is
            // then set to 20 and the phone column to 15.
            if (Convert.ToDouble(range.ColumnWidth) < 10)
            {
                range.ColumnWidth = 20;
            }
            range = worksheet.Range[SYVELIO.Excel.ZellenName(17, spalteAnsprechpartnerTelefon), SYVELIO.Excel.ZellenName(worksheet.UsedRange.Rows.Count, spalteAnsprechpartnerTelefon)];
            if (Convert.ToDouble(range.ColumnWidth) < 10)
            {
                range.ColumnWidth = 15;
            }

            // Ampelsymbole in der Code-Spalte
            float ampelLinks = 0f;
            float ampelOben = 0f;
            // Left edge and top of the first picture slot: widths of columns 1 and 2 give the left
            // edge of the code column, and the heights of rows 1 to 8 give the top of row 9.
            range = worksheet.Range[SYVELIO.Excel.ZellenName(1, 1), SYVELIO.Excel.ZellenName(8, spalteCode - 1)];
            ampelLinks = (float)Convert.ToDouble(range.Width);
            ampelOben = (float)Convert.ToDouble(range.Height);
            range = worksheet.Range[SYVELIO.Excel.ZellenName(9, spalteCode), SYVELIO.Excel.ZellenName(9, spalteCode)];
            // Centres a square as high as the row inside the code column. Example: columns 1 and 2
            // are 80 points wide, the code cell is 40 wide and 12 high, so 80 + 20 − 6 gives a
            // left edge of 94.
            ampelLinks = ampelLinks + ((float)Convert.ToDouble(range.Width) / 2f - (float)Convert.ToDouble(range.Height) / 2f);

            // The code cell text is compared with these strings: "1" selects the red picture, "2"
            // the yellow one and "3" the green one. Other values get no picture.
            string statusRot = "1";
            string statusGelb = "2";
            string statusGruen = "3";

            // The scan starts at row 9, inside the header block. Header cells hold text such as
            // "Code", which matches no status, so those rows only advance the running top
            // position.
            for (int i = 9; i <= worksheet.UsedRange.Rows.Count; i++)
            {
                range = worksheet.Range[SYVELIO.Excel.ZellenName(i, spalteCode), SYVELIO.Excel.ZellenName(i, spalteCode)];
                if (Zellentext(worksheet, i, spalteCode) == statusRot)
                {
                    // Rows that still carry the light steel blue fill from the current-week
                    // highlighting get the shaded picture variant. Interior.Color comes back as a
                    // number and is compared with the OLE value of that color.
                    if (Convert.ToInt32(range.Interior.Color) == Convert.ToInt32(ColorTranslator.ToOle(Color.LightSteelBlue)))
                    {
                        if (System.IO.File.Exists(AmpelRotSchattiertSymbolPfad))
                        {
                            // Pictures are squares 2 points smaller than the row height, placed 1
                            // point below the row's top edge, so they fit inside the cell border.
                            worksheet.Shapes.AddPicture(AmpelRotSchattiertSymbolPfad, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, ampelLinks, ampelOben + 1f, (float)Convert.ToDouble(range.Height) - 2f, (float)Convert.ToDouble(range.Height) - 2f);
                        }
                    }
                    else if (System.IO.File.Exists(AmpelRotSymbolPfad))
                    {
                        worksheet.Shapes.AddPicture(AmpelRotSymbolPfad, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, ampelLinks, ampelOben + 1f, (float)Convert.ToDouble(range.Height) - 2f, (float)Convert.ToDouble(range.Height) - 2f);
                    }
                }
                else if (Zellentext(worksheet, i, spalteCode) == statusGelb)
                {
                    if (Convert.ToInt32(range.Interior.Color) == Convert.ToInt32(ColorTranslator.ToOle(Color.LightSteelBlue)))
                    {
                        if (System.IO.File.Exists(AmpelGelbSchattiertSymbolPfad))
                        {
                            worksheet.Shapes.AddPicture(AmpelGelbSchattiertSymbolPfad, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, ampelLinks, ampelOben + 1f, (float)Convert.ToDouble(range.Height) - 2f, (float)Convert.ToDouble(range.Height) - 2f);
                        }
                    }
                    else if (System.IO.File.Exists(AmpelGelbSymbolPfad))
                    {
                        worksheet.Shapes.AddPicture(AmpelGelbSymbolPfad, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, ampelLinks, ampelOben + 1f, (float)Convert.ToDouble(range.Height) - 2f, (float)Convert.ToDouble(range.Height) - 2f);
                    }
                }
                else if (Zellentext(worksheet, i, spalteCode) == statusGruen)
                {
                    if (Convert.ToInt32(range.Interior.Color) == Convert.ToInt32(ColorTranslator.ToOle(Color.LightSteelBlue)))
                    {
                        if (System.IO.File.Exists(AmpelGruenSchattiertSymbolPfad))
                        {
                            worksheet.Shapes.AddPicture(AmpelGruenSchattiertSymbolPfad, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, ampelLinks, ampelOben + 1f, (float)Convert.ToDouble(range.Height) - 2f, (float)Convert.ToDouble(range.Height) - 2f);
                        }
                    }
                    else if (System.IO.File.Exists(AmpelGruenSymbolPfad))
                    {
                        worksheet.Shapes.AddPicture(AmpelGruenSymbolPfad, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, ampelLinks, ampelOben + 1f, (float)Convert.ToDouble(range.Height) - 2f, (float)Convert.ToDouble(range.Height) - 2f);
                    }
                }
                // The row height is added on every pass, also for rows without a picture, so
                // ampelOben always equals the top edge of the next row.
                ampelOben = ampelOben + (float)Convert.ToDouble(range.Height);
            }

            // Legende im Kopfbereich
            range = worksheet.Range[SYVELIO.Excel.ZellenName(1, 1), SYVELIO.Excel.ZellenName(1, spalteBaumassnahme)];
            // The legend starts at the right edge of the measure column and at the bottom of row
            // 1.
            float legendeLinks = (float)Convert.ToDouble(range.Width);
            float legendeOben = (float)Convert.ToDouble(range.Height);

            range = worksheet.Range[SYVELIO.Excel.ZellenName(1, spalteOrtsbezeichnung), SYVELIO.Excel.ZellenName(1, spalteOrtsbezeichnung)];
            // Half the width of the location column, used as an extra offset to the right when the
            // measure column is narrow.
            float legendeVersatz = (float)Convert.ToDouble(range.Width) / 2f;

            range = worksheet.Range[SYVELIO.Excel.ZellenName(2, spalteOrtsbezeichnung), SYVELIO.Excel.ZellenName(6, spalteOrtsbezeichnung)];
            // The legend height equals rows 2 to 6 of the title area. Its width follows from the
            // image's width-to-height ratio. Example: with the fallback ratio 191 / 156 ≈ 1.224
            // and 75 points of height, the width is about 91.8 points.
            float legendeBildHoehe = (float)Convert.ToDouble(range.Height);
            float legendeBildBreite = LegendeFaktor * legendeBildHoehe;

            range = worksheet.Range[SYVELIO.Excel.ZellenName(1, spalteRandLinks), SYVELIO.Excel.ZellenName(1, spalteRandLinks)];
            float logoLinks = (float)Convert.ToDouble(range.Width);
            float logoOben = 0f;

            // Row 1 is merged from column 2 to column 11 as the area for the logo.
            range = worksheet.Range[SYVELIO.Excel.ZellenName(1, spalteRandLinks + 1), SYVELIO.Excel.ZellenName(1, spalteRandRechts + 1)];
            range.Merge(Type.Missing);

            range = worksheet.Range[SYVELIO.Excel.ZellenName(1, spalteBaumassnahme), SYVELIO.Excel.ZellenName(1, spalteBaumassnahme)];
            // When the measure column is narrower than 70 characters, the legend is moved right by
            // half the location column, so it doesn't sit directly against the title text.
            if (Convert.ToDouble(range.ColumnWidth) < 70)
            {
                legendeLinks += legendeVersatz;
            }

            if (System.IO.File.Exists(LegendePfad))
            {
                worksheet.Shapes.AddPicture(LegendePfad, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, legendeLinks, legendeOben, legendeBildBreite, legendeBildHoehe);
            }

            // Logo im Kopfbereich
            range = worksheet.Range[SYVELIO.Excel.ZellenName(1, spalteRandLinks + 1), SYVELIO.Excel.ZellenName(1, spalteRandRechts + 1)];
            // In single-logo mode 1 point is kept free at the right. In the two-part mode the
            // margin shrinks as the second part gets relatively wider.
            float logoRand = 0f;

            if (BreiteHoeheVerhaeltnisGewaehlt == 2)
            {
                logoRand = (float)(1.5 / (1f + BaustellenLogoFaktor));
            }
            else
            {
                logoRand = 1f;
            }
            // The logo is scaled to the width of the merged first row. Its height follows from the
            // image ratio. Example: 600 points of width at the fallback ratio 0.405 gives about
            // 243 points of height.
            float logoBreiteGesamt = (float)Convert.ToDouble(range.Width) - logoRand;
            float logoHoeheGesamt = 0f;

            if (BreiteHoeheVerhaeltnisGewaehlt == 2)
            {
                logoHoeheGesamt = LogoTeil1Faktor * logoBreiteGesamt;
            }
            else
            {
                logoHoeheGesamt = LogoFaktor * logoBreiteGesamt;
            }

            // Size of the second logo part, derived from the first part's width and then from its
            // own height-to-width ratio.
            float logoTeil2BreiteGesamt = BaustellenLogoFaktor * logoBreiteGesamt;
            float logoTeil2HoeheGesamt = LogoTeil2Faktor * logoTeil2BreiteGesamt;
            int SpaltenAnfang = 0;

            // Counts how many extra rows are needed so that no row has to be taller than 400
            // points, which stays under Excel's row-height limit of 409 points. Example: a height
            // of 243 needs no extra row, and 900 runs the loop at 500 and 100, so it needs 2.
            for (float h = logoHoeheGesamt - 400f; h > 0f; h -= 400f)
            {
                SpaltenAnfang++;
            }

            if (SpaltenAnfang > 0)
            {
                // Each pass inserts one blank row at the top area, so the title area moves down by
                // SpaltenAnfang rows.
                for (int i = 1; i <= SpaltenAnfang; i++)
                {
                    range = worksheet.Rows[i];
                    range.Insert(XlInsertShiftDirection.xlShiftDown);
                }
            }
            // The logo height is spread evenly over row 1 and the extra rows. Example: 900 points
            // over 3 rows gives 300 points per row.
            range = worksheet.Range[SYVELIO.Excel.ZellenName(1, spalteRandLinks + 1), SYVELIO.Excel.ZellenName(1 + SpaltenAnfang, spalteRandRechts)];
            range.RowHeight = (logoHoeheGesamt / (SpaltenAnfang + 1));
            range.Interior.Color = ColorTranslator.ToOle(Color.White);

            // The picture is anchored at the top-left corner of column 2 in row 1. In the two-part
            // layout, the second part is placed directly to the right of the first.
            if (BreiteHoeheVerhaeltnisGewaehlt == 2)
            {
                if (System.IO.File.Exists(BaustellenLogoTeil1Pfad))
                {
                    worksheet.Shapes.AddPicture(BaustellenLogoTeil1Pfad, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, logoLinks, logoOben, logoBreiteGesamt, logoHoeheGesamt);
                }
                if (System.IO.File.Exists(BaustellenLogoTeil2Pfad))
                {
                    worksheet.Shapes.AddPicture(BaustellenLogoTeil2Pfad, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, logoLinks + logoBreiteGesamt, logoOben, logoTeil2BreiteGesamt, logoTeil2HoeheGesamt);
                }
            }
            else if (System.IO.File.Exists(BaustellenLogoPfad))
            {
                worksheet.Shapes.AddPicture(BaustellenLogoPfad, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, logoLinks, logoOben, logoBreiteGesamt, logoHoeheGesamt);
            }

            // Breite für das Logo in der Fußzeile
            float fussLogoBreite = 0f;
            // The footer logo gets the combined width of columns 15 and 16. Only the columns
            // matter, since all rows share the same column widths.
            range = worksheet.Range[SYVELIO.Excel.ZellenName(worksheet.UsedRange.Rows.Count - 1, spalteRandRechts + 5), SYVELIO.Excel.ZellenName(worksheet.UsedRange.Rows.Count, spalteRandRechts + 6)];
            fussLogoBreite = (float)Convert.ToDouble(range.Width);

            float overHoeheGesamt = 0f;

            // Sums the column widths of row 1, in Excel's character units: columns 1 to 10 in the
            // two-part layout, otherwise columns 1 to 7.
            if (BreiteHoeheVerhaeltnisGewaehlt == 2)
            {
                for (int i = 1; i <= spalteRandRechts; i++)
                {
                    range = worksheet.Range[SYVELIO.Excel.ZellenName(1, i), SYVELIO.Excel.ZellenName(1, i)];
                    float hoeheAll = overHoeheGesamt;
                    overHoeheGesamt = hoeheAll + (float)Convert.ToDouble(range.ColumnWidth);
                }
            }
            else
            {
                for (int i = 1; i <= (spalteRandRechts - 3); i++)
                {
                    range = worksheet.Range[SYVELIO.Excel.ZellenName(1, i), SYVELIO.Excel.ZellenName(1, i)];
                    float hoeheAll = overHoeheGesamt;
                    overHoeheGesamt = hoeheAll + (float)Convert.ToDouble(range.ColumnWidth);
                }
            }

            // Scales that width sum by the second logo part's relative width. In the two-part
            // layout the result becomes the width of column 11, which holds the second part. Since
            // both values are character units, no conversion to points is needed.
            float breiteGesamt1 = BaustellenLogoFaktor * overHoeheGesamt;

            if (BreiteHoeheVerhaeltnisGewaehlt == 2)
            {
                range = worksheet.Columns[(spalteRandRechts + 1)];
                range.ColumnWidth = breiteGesamt1;
            }

            // Logo in der Fußzeile
            if (fgFusszeileObviroLogo && System.IO.File.Exists(ObviroLogoPfad))
            {
                // Excel prints the image set as RightFooterPicture only where the footer text
                // contains the &G code, which is set right after. The aspect ratio is locked, so
                // setting the width also fixes the height.
                worksheet.PageSetup.RightFooterPicture.Filename = ObviroLogoPfad;
                worksheet.PageSetup.RightFooterPicture.LockAspectRatio = Microsoft.Office.Core.MsoTriState.msoTrue;
                worksheet.PageSetup.RightFooterPicture.Width = fussLogoBreite;
                worksheet.PageSetup.RightFooter = "&G";
            }

            // Four more rows are inserted at the very top for the headline. Everything built so
            // far moves down by four rows.
            range = worksheet.Rows[1];
            range.Insert(XlInsertShiftDirection.xlShiftDown);
            range.Insert(XlInsertShiftDirection.xlShiftDown);
            range.Insert(XlInsertShiftDirection.xlShiftDown);
            range.Insert(XlInsertShiftDirection.xlShiftDown);

            // Titelbereich weiß
            range = worksheet.Range[SYVELIO.Excel.ZellenName(1, 1), SYVELIO.Excel.ZellenName(4, spalteRandRechts + 1)];
            // The new headline rows 1 to 4 are filled white across columns 1 to 11.
            range.Interior.Color = ColorTranslator.ToOle(Color.White);

            // Ueberschrift
            range = worksheet.Range[SYVELIO.Excel.ZellenName(2, 2), SYVELIO.Excel.ZellenName(2, 2)];
            range.HorizontalAlignment = XlHAlign.xlHAlignLeft;
            range.VerticalAlignment = XlVAlign.xlVAlignBottom;

            // German headline in row 2 and its English counterpart in row 3, both in column 2, in
            // bold and aligned to the bottom of the row.
            range.Value2 = "WIR BAUEN FUER SIE!";
            range.Font.Color = ColorTranslator.ToOle(Color.DarkTurquoise);
            range.Font.Bold = true;
            range.Cells.Font.Name = "Verdana";
            range.Cells.Font.Name = "Obviro";

            // The font size comes from this variable, with 22 points as the smallest size the
            // check allows.
            int ueberSchriftGroesse = 22;

            if (ueberSchriftGroesse < 22)
            {
                range.Cells.Font.Size = 22;
            }
            else
            {
                range.Cells.Font.Size = ueberSchriftGroesse;
            }

            // Ueberschrift
            if (BreiteHoeheVerhaeltnisGewaehlt == 2)
            {
                // The headline is merged to the right: up to column 10 in the two-part layout,
                // otherwise up to column 6, which leaves columns 7 to 11 for the right-hand
                // subtitle.
                range = worksheet.Range[SYVELIO.Excel.ZellenName(2, 2), SYVELIO.Excel.ZellenName(2, spalteRandRechts)];
            }
            else
            {
                range = worksheet.Range[SYVELIO.Excel.ZellenName(2, 2), SYVELIO.Excel.ZellenName(2, spalteRandRechts - 4)];
            }
            range.Merge(Type.Missing);

            range = worksheet.Range[SYVELIO.Excel.ZellenName(3, 2), SYVELIO.Excel.ZellenName(3, 2)];
            range.HorizontalAlignment = XlHAlign.xlHAlignLeft;
            range.VerticalAlignment = XlVAlign.xlVAlignBottom;

            range.Value2 = "WE ARE BUILDING FOR YOU!";
            range.Font.Color = ColorTranslator.ToOle(Color.FromArgb(0, 176, 240));
            range.Font.Bold = true;
            range.Cells.Font.Name = "Verdana";
            range.Cells.Font.Name = "Obviro";
            if (ueberSchriftGroesse < 22)
            {
                range.Cells.Font.Size = 22;
            }
            else
            {
                range.Cells.Font.Size = ueberSchriftGroesse;
            }

            // Ueberschrift
            if (BreiteHoeheVerhaeltnisGewaehlt == 2)
            {
                range = worksheet.Range[SYVELIO.Excel.ZellenName(3, 2), SYVELIO.Excel.ZellenName(3, spalteRandRechts)];
            }
            else
            {
                range = worksheet.Range[SYVELIO.Excel.ZellenName(3, 2), SYVELIO.Excel.ZellenName(3, spalteRandRechts - 4)];
            }

            range.Merge(Type.Missing);

            // The German subtitle is right-aligned in column 11. The trailing spaces keep it away
            // from the thick outer frame.
            range = worksheet.Range[SYVELIO.Excel.ZellenName(2, spalteRandRechts + 1), SYVELIO.Excel.ZellenName(2, spalteRandRechts + 1)];
            range.HorizontalAlignment = XlHAlign.xlHAlignRight;
            range.VerticalAlignment = XlVAlign.xlVAlignBottom;

            range.Value2 = "Uebersicht der Maßnahmen   ";
            range.Font.Color = ColorTranslator.ToOle(Color.DarkTurquoise);
            range.Font.Bold = false;
            range.Cells.Font.Name = "Verdana";
            range.Cells.Font.Name = "Obviro";

            int kurzScriptGroesse = 14;

            if (kurzScriptGroesse < 14)
            {
                range.Cells.Font.Size = 14;
            }
            else
            {
                range.Cells.Font.Size = kurzScriptGroesse;
            }

            // Kurzversion
            if (BreiteHoeheVerhaeltnisGewaehlt != 2)
            {
                // Outside the two-part layout, the subtitle cell is merged over columns 7 to 11
                // next to the headline, so the right-aligned text has room to extend leftwards.
                range = worksheet.Range[SYVELIO.Excel.ZellenName(2, (spalteRandRechts - 3)), SYVELIO.Excel.ZellenName(2, (spalteRandRechts + 1))];
                range.Merge(Type.Missing);
            }

            range = worksheet.Range[SYVELIO.Excel.ZellenName(3, spalteRandRechts + 1), SYVELIO.Excel.ZellenName(3, spalteRandRechts + 1)];
            range.HorizontalAlignment = XlHAlign.xlHAlignRight;
            range.VerticalAlignment = XlVAlign.xlVAlignBottom;

            range.Value2 = "Overview of projects   ";
            range.Font.Color = ColorTranslator.ToOle(Color.FromArgb(0, 176, 240));
            range.Font.Bold = false;
            range.Cells.Font.Name = "Verdana";
            range.Cells.Font.Name = "Obviro";

            if (kurzScriptGroesse < 14)
            {
                range.Cells.Font.Size = 14;
            }
            else
            {
                range.Cells.Font.Size = kurzScriptGroesse;
            }

            // Setzen
            if (BreiteHoeheVerhaeltnisGewaehlt != 2)
            {
                range = worksheet.Range[SYVELIO.Excel.ZellenName(3, (spalteRandRechts - 3)), SYVELIO.Excel.ZellenName(3, (spalteRandRechts + 1))];
                range.Merge(Type.Missing);
            }

            // Column 11 and the first row below the used area are filled white, so the thick outer
            // frame encloses an evenly white area.
            range = worksheet.Range[SYVELIO.Excel.ZellenName(1, (spalteRandRechts + 1)), SYVELIO.Excel.ZellenName(worksheet.UsedRange.Rows.Count, (spalteRandRechts + 1))];
            range.Interior.Color = ColorTranslator.ToOle(Color.White);
            range = worksheet.Range[SYVELIO.Excel.ZellenName((worksheet.UsedRange.Rows.Count + 1), 1), SYVELIO.Excel.ZellenName((worksheet.UsedRange.Rows.Count + 1), (spalteRandRechts + 1))];
            range.Interior.Color = ColorTranslator.ToOle(Color.White);

            // A thick frame around columns 1 to 11 from row 1 to the last used row, recolored on
            // all four edges after BorderAround2 has set the line style.
            range = worksheet.Range[SYVELIO.Excel.ZellenName(1, 1), SYVELIO.Excel.ZellenName(worksheet.UsedRange.Rows.Count, (spalteRandRechts + 1))];
            range.BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlThick, XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
            range.Borders[XlBordersIndex.xlEdgeBottom].Color = ColorTranslator.ToOle(Color.DarkTurquoise);
            range.Borders[XlBordersIndex.xlEdgeLeft].Color = ColorTranslator.ToOle(Color.DarkTurquoise);
            range.Borders[XlBordersIndex.xlEdgeRight].Color = ColorTranslator.ToOle(Color.DarkTurquoise);
            range.Borders[XlBordersIndex.xlEdgeTop].Color = ColorTranslator.ToOle(Color.DarkTurquoise);

            // Row 17 is the first data row when the logo needed no extra rows: the data started at
            // row 3 and 3 + 7 + 4 rows were inserted above it. Each extra logo row moves the data
            // one further down, so those first rows of data would be skipped here.
            range = worksheet.Range[SYVELIO.Excel.ZellenName(17, spalteDauerVon), SYVELIO.Excel.ZellenName(worksheet.UsedRange.Rows.Count, spalteDauerBis)];
            range.NumberFormat = "DD.MM.YY";
            range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;

            // Selecting the top-left cell leaves the sheet scrolled to the title when it is shown.
            range = worksheet.Range[SYVELIO.Excel.ZellenName(1, 1), SYVELIO.Excel.ZellenName(1, 1)];
            range.Activate();

            // Kopfzeile und Seitenzahl unten definieren
            if (!string.IsNullOrEmpty(KopfZeileText))
            {
                // The page header text is only set when GibKopfzeileText returned something, so an
                // empty value leaves the existing header untouched.
                worksheet.PageSetup.CenterHeader = KopfZeileText;
            }

            // &P and &N are Excel's codes for the current page and the page count. The language
            // value DEU or DE selects the German wording, and any other value the English one.
            if (fgFusszeileSeiten)
            {
                if (m_Sprache == "DEU" || m_Sprache == "DE")
                    worksheet.PageSetup.CenterFooter = "Seite &P von &N";
                else
                    worksheet.PageSetup.CenterFooter = "Page &P of &N";
            }

            // &D prints the current date in the right part of the page header.
            if (fgKopfzeileDatum)
            {
                worksheet.PageSetup.RightHeader = "&D";
            }

            // Turning off the fixed zoom lets FitToPagesWide take effect, scaling the printout to
            // one page width while the number of pages in height stays open.
            worksheet.PageSetup.Zoom = false;
            worksheet.PageSetup.FitToPagesWide = 1;

            //Orientation
            string orientation = "";
            // Orientation comes from a general setting. The value "1" selects portrait, and
            // anything else, including an empty value, selects landscape.
            m_FormHaupt.GibParAllg("Baustellen > Export > Orientierung", ref orientation, false);

            if (orientation.ToUpper().Trim() == "1")
            {
                worksheet.PageSetup.Orientation = XlPageOrientation.xlPortrait;
            }
            else
            {
                worksheet.PageSetup.Orientation = XlPageOrientation.xlLandscape;
            }
            string papergroesse = "";
            // Paper size also comes from a general setting, matched case-insensitively against A3,
            // A4, A5, B4 and B5. Any other value falls back to A4.
            m_FormHaupt.GibParAllg("Baustellen > Export > Papiergröße", ref papergroesse, false);

            try
            {

                if (papergroesse.ToUpper().Trim() == "A3")
                {
                    worksheet.PageSetup.PaperSize = XlPaperSize.xlPaperA3;
                }
                else if (papergroesse.ToUpper().Trim() == "A4")
                {
                    worksheet.PageSetup.PaperSize = XlPaperSize.xlPaperA4;
                }
                else if (papergroesse.ToUpper().Trim() == "A5")
                {
                    worksheet.PageSetup.PaperSize = XlPaperSize.xlPaperA5;
                }
                else if (papergroesse.ToUpper().Trim() == "B4")
                {
                    worksheet.PageSetup.PaperSize = XlPaperSize.xlPaperB4;
                }
                else if (papergroesse.ToUpper().Trim() == "B5")
                {
                    worksheet.PageSetup.PaperSize = XlPaperSize.xlPaperB5;
                }
                else
                {
                    // Setting the paper size can fail, for example when the printer driver doesn't
                    // offer the size. The error is shown in a message window and the export
                    // continues.
                    worksheet.PageSetup.PaperSize = XlPaperSize.xlPaperA4;
                }
            }
            catch (Exception) { SYVELIO.MeldungsFenster.Zeigen(string.Format("Es war nicht möglich die Papiergröße auf {0} zu setzen!", papergroesse)); }


            // The finished workbook is shown to the user. Minimizing and then maximizing the
            // active window brings it to full size in front.
            excelApp.Visible = true;
            excelApp.ActiveWindow.WindowState = Microsoft.Office.Interop.Excel.XlWindowState.xlMinimized;
            excelApp.ActiveWindow.WindowState = Microsoft.Office.Interop.Excel.XlWindowState.xlMaximized;

            // Deletes a file with the generated file's name and the .xls extension. Any failure,
            // such as a missing or locked file, is ignored.
            string filename1 = Path.ChangeExtension(ExcelXML.AusExcelPfad, "xls");
            try
            {
                File.Delete(filename1);
            }
            catch (Exception) { }

            // Without a configured export folder, the file is saved next to the generated raw
            // file.
            FileInfo xmlinfo = new FileInfo(ExcelXML.AusExcelPfad);
            string filename = "";
            string ExportPfad1 = ExportPfad;
            if (string.IsNullOrEmpty(ExportPfad1.Trim()))
            {
                ExportPfad1 = xmlinfo.DirectoryName;
            }
            string filename2 = "(UDV_Export)_(Baustellen)_(KW{0}-{1})_{2}-{3:00}-{4:00}_{5:00}-{6:00}-{7:00}";
            // The final name carries week and year followed by the current timestamp as
            // year-month-day_hour-minute-second. All parts after the year are zero-padded to two
            // digits.
            filename2 = string.Format(filename2, KW, Jahr, DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);

            string nummer = "";
            string filename3 = "";

            // m_ExcelType "xlsx" selects the Open XML format, and any other value selects the
            // older .xls format. Both branches use the same naming and collision rule.
            if (m_ExcelType == "xlsx")
            {
                filename3 = ".xlsx";
                filename = System.IO.Path.Combine(ExportPfad1, filename2 + nummer + filename3);
                int i = 1;
                // If the name exists, a counter suffix is added: _01, then _02, and so on, until a
                // free name is found. The timestamp makes collisions rare, but two exports within
                // the same second get distinct files.
                while (System.IO.File.Exists(filename))
                {
                    nummer = "_" + string.Format("{0}", i.ToString("00"));
                    filename = System.IO.Path.Combine(ExportPfad1, filename2 + nummer + filename3);
                    i++;
                }

                try
                {
                    // SaveAs moves the open workbook to the new path and format. A failure is only
                    // reported in a message window, and the method still returns true.
                    excelWorkbook.SaveAs(filename, FileFormat: Microsoft.Office.Interop.Excel.XlFileFormat.xlOpenXMLWorkbook, ReadOnlyRecommended: false, CreateBackup: false, AccessMode: Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, ConflictResolution: Microsoft.Office.Interop.Excel.XlSaveConflictResolution.xlUserResolution, AddToMru: true);
                }
                catch (Exception)
                {
                    SYVELIO.MeldungsFenster.Zeigen("Datei konnte nicht temporär gespeichert werden. Dies könnte daran liegen, dass eine Datei mit gleichem Namen existiert, die nicht überschrieben werden kann.");
                }
            }
            else
            {
                filename3 = ".xls";
                filename = System.IO.Path.Combine(ExportPfad1, filename2 + nummer + filename3);
                int i = 1;
                while (System.IO.File.Exists(filename))
                {
                    nummer = "_" + string.Format("{0}", i.ToString("00"));
                    filename = System.IO.Path.Combine(ExportPfad1, filename2 + nummer + filename3);
                    i++;
                }
                try
                {
                    // Saved in the xlExcel5 file format under the .xls name. Errors are handled
                    // the same way as in the .xlsx branch.
                    excelWorkbook.SaveAs(filename, FileFormat: Microsoft.Office.Interop.Excel.XlFileFormat.xlExcel5, AccessMode: Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange);
                }
                catch (Exception)
                {
                    SYVELIO.MeldungsFenster.Zeigen("Datei konnte nicht temporär gespeichert werden. Dies könnte daran liegen, dass eine Datei mit gleichem Namen existiert, die nicht überschrieben werden kann.");
                }
            }

            try
            {
                // Deletes the generated raw file once the workbook lives under its new name. If
                // SaveAs failed, Excel may still hold this file open, and the failed delete is
                // ignored.
                File.Delete(ExcelXML.AusExcelPfad);
            }
            catch (Exception) { }

            // Closes the week-selection form held in m_FormKW before reporting success. Excel
            // keeps running with the saved workbook.
            m_FormKW.Close();
            return true;
        }
    }
}
