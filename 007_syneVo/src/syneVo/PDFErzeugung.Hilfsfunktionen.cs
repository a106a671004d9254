/*
 * Helper methods for the partial PDFErzeugung class, working on fields it shares with its other
 * parts: the grid and field map, the Word document objects, the database connections and the log.
 * They read identifier paths from a grid row, add a paragraph and a footer table to the Word
 * document, and turn colour strings into Word colour values. They also write SQL batches to one of
 * two documentation databases inside a transaction, format dates as SQL for that database, and
 * apply border, alignment, spacing and font settings to Word tables. The paragraph, footer,
 * connection and table-format helpers always return true; only the two path readers and the SQL
 * batch writer can return false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using SYVELIO;

namespace syneVo
{
    public partial class PDFErzeugung
    {
        /// <summary>
        /// Chooses the identifier path in ranked cases. A configured path field is read from the
        /// row's grid cell. Otherwise a set MutterId without such a field is an error. Otherwise a
        /// set BezeichnerWert yields '[Bezeichner: Wert]'; for example, Bezeichner 'Raum' with
        /// BezeichnerWert '12' gives '[Raum: 12]'. With none of these set, it returns false without
        /// logging.
        /// </summary>
        private bool BezeichnerPfadErmitteln(DataGridViewRow zeile, ref String BezeichnerPfad)
        {
            if (!string.IsNullOrWhiteSpace(m_TabellenInfo.BezeichnerPfadFeld))
            {
                AppFeldInfo fiBez = m_MapFeldInfo[m_TabellenInfo.BezeichnerPfadFeld] as AppFeldInfo;
                //Debug
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.Information, String.Format("        \t  {0}", "BezeichnerPfadFeld: " + m_TabellenInfo.BezeichnerPfadFeld));

                int SpaltenIndexBezeichnerPfad = SpaltenIndex(m_Grid, fiBez.Name);
                // SpaltenIndex signals a column absent from the grid with -1, which ends the
                // search with a logged failure.
                if (SpaltenIndexBezeichnerPfad == -1)
                {
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FehlerGering, String.Format("      \t  {0}", "Spalte '" + fiBez.Name + "' konnte nicht gefunden werden!"));
                    return false;
                }
                // The cell value is read straight from the row, and an empty cell holding no value
                // gives an empty path and returns false.
                BezeichnerPfad = Convert.ToString(zeile.Cells[SpaltenIndexBezeichnerPfad].Value);
                if (!string.IsNullOrWhiteSpace(BezeichnerPfad)) return true;
                else return false;
            }
            else if (!string.IsNullOrWhiteSpace(m_TabellenInfo.MutterId))
            {
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FehlerGering, String.Format("      \t  {0}", "BezeichnerPfad nicht gesetzt!"));
                return false;
            }
            else if (!string.IsNullOrWhiteSpace(m_TabellenInfo.BezeichnerWert))
            {
                BezeichnerPfad = String.Format("[{0}: {1}]", m_TabellenInfo.Bezeichner, m_TabellenInfo.BezeichnerWert);
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Collects every further identifier path from the row: each field whose name contains
        /// 'BEZEICHNERPFAD' but not 'ALT' and is not the main path field. Contains is
        /// case-sensitive, and any name containing 'ALT' anywhere is skipped. Non-blank cell values
        /// are appended in the map's enumeration order, and blank cells are skipped. A missing
        /// column returns false at once, leaving any paths already added in the caller's list.
        /// </summary>
        private bool ZusaetzlicheBezeichnerPfadErmitteln(DataGridViewRow zeile, ref List<String> ZusaetzlicheBezeichnerPfade)
        {
            foreach (DictionaryEntry de in m_MapFeldInfo)
            {
                AppFeldInfo fi = de.Value as AppFeldInfo;
                if (fi.Name.Contains("BEZEICHNERPFAD") && !fi.Name.Contains("ALT") && fi.Name != m_TabellenInfo.BezeichnerPfadFeld)
                {
                    int SpaltenIndexBezeichnerPfad = SpaltenIndex(m_Grid, fi.Name);
                    if (SpaltenIndexBezeichnerPfad == -1)
                    {
                        if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FehlerGering, String.Format("      \t  {0}", "Spalte '" + fi.Name + "' konnte nicht gefunden werden!"));
                        return false;
                    }
                    string BezeichnerPfad = Convert.ToString(zeile.Cells[SpaltenIndexBezeichnerPfad].Value);
                    if (!string.IsNullOrWhiteSpace(BezeichnerPfad)) ZusaetzlicheBezeichnerPfade.Add(BezeichnerPfad);
                }
            }
            return true;
        }

        /// <summary>
        /// Appends a paragraph at the end of the document and makes it the current paragraph and
        /// range. It has no spacing before or after and a 5-point font, so it adds very little
        /// height.
        /// </summary>
        private bool AbsatzEinfuegen()
        {
            object objMissing = Type.Missing;

            m_WordParagraph = m_WordDokument.Paragraphs.Add(ref objMissing);
            m_WordRange = m_WordParagraph.Range;
            m_WordRange.ParagraphFormat.SpaceBefore = 0;
            m_WordRange.ParagraphFormat.SpaceAfter = 0;
            m_WordRange.Font.Size = 5;

            return true;
        }

        /// <summary>
        /// Puts a one-cell table into the primary footer of the first section, since Word
        /// collections start at 1. The cell shows today's date in short format, in bold white text
        /// centred on black, at m_SchriftGroesseGruppen. A document without sections gets no footer
        /// but still returns true.
        /// </summary>
        private bool FusszeileTabelleEinfuegen()
        {
            if (m_WordDokument.Sections.Count > 0)
            {
                m_WordRange = m_WordDokument.Sections[1].Footers[Microsoft.Office.Interop.Word.WdHeaderFooterIndex.wdHeaderFooterPrimary].Range;
                m_WordTabelle = m_WordDokument.Tables.Add(m_WordRange, 1, 1, ref m_objMissing, ref m_objMissing);
                m_WordTabelle.Rows[1].Cells[1].Range.Shading.BackgroundPatternColor = Microsoft.Office.Interop.Word.WdColor.wdColorBlack;
                m_WordTabelle.Rows[1].Cells[1].Range.Text = DateTime.Now.ToShortDateString();
                m_WordTabelle.Rows[1].Cells[1].Range.Font.Size = m_SchriftGroesseGruppen;
                m_WordTabelle.Rows[1].Cells[1].Range.Font.Color = Microsoft.Office.Interop.Word.WdColor.wdColorWhite;
                m_WordTabelle.Rows[1].Cells[1].Range.Font.Bold = 1;
                m_WordTabelle.Rows[1].Cells[1].Range.ParagraphFormat.Alignment = Microsoft.Office.Interop.Word.WdParagraphAlignment.wdAlignParagraphCenter;
                m_WordTabelle.Rows[1].Cells[1].Range.ParagraphFormat.SpaceBefore = 6;
                m_WordTabelle.Rows[1].Cells[1].Range.ParagraphFormat.SpaceAfter = 6;
                m_WordTabelle.Rows[1].Cells[1].VerticalAlignment = Microsoft.Office.Interop.Word.WdCellVerticalAlignment.wdCellAlignVerticalCenter;
            }

            return true;
        }

        /// <summary>
        /// Turns a colour setting into a Word colour. It accepts either 'r,g,b' with each part a
        /// number from 0 to 255, or anything ColorTranslator.FromHtml reads. Blanks are removed
        /// first, so '255, 0, 0' works. Empty or unreadable input gives black rather than an
        /// exception.
        /// </summary>
        private Microsoft.Office.Interop.Word.WdColor FarbeAusString(String UeberschriftFarbe)
        {
            Microsoft.Office.Interop.Word.WdColor FarbeWord = Microsoft.Office.Interop.Word.WdColor.wdColorBlack;
            if (!string.IsNullOrWhiteSpace(UeberschriftFarbe))
            {
                string ColorTrimmed = UeberschriftFarbe.Trim().Replace(" ", "");
                if (ColorTrimmed.Contains(","))
                {
                    // Needs at least three parts. Two parts such as "1,2" fall back to black.
                    string[] Farbwerte = ColorTrimmed.Split(',');
                    int r = FarbwertAusString(Farbwerte[0]);
                    int g = FarbwertAusString(Farbwerte[1]);
                    // Parts beyond the third are ignored, so '10,20,30,40' is read as 10, 20, 30.
                    int b = Farbwerte.Length > 2 ? FarbwertAusString(Farbwerte[2]) : Int32.MinValue;
                    // FarbwertAusString returns Int32.MinValue for parts that are not numbers in
                    // 0..255, so such parts fall back to black.
                    if (r != Int32.MinValue && g != Int32.MinValue && b != Int32.MinValue)
                    {
                        System.Drawing.Color DrgColor = System.Drawing.Color.FromArgb(r, g, b);
                        // Word packs a colour as R + 256·G + 65536·B, with red in the low byte;
                        // for example, 255,128,0 gives 255 + 32768 + 0 = 33023.
                        FarbeWord = (Microsoft.Office.Interop.Word.WdColor)(DrgColor.R + (256 * DrgColor.G) + (65536 * DrgColor.B));
                    }
                    else FarbeWord = Microsoft.Office.Interop.Word.WdColor.wdColorBlack;
                }
                else
                {
                    try
                    {
                        // FromHtml reads forms such as '#FF8000' or a known colour name and can
                        // throw for text it cannot read, which the catch turns into black.
                        System.Drawing.Color DrgColor = System.Drawing.ColorTranslator.FromHtml(ColorTrimmed);
                        FarbeWord = (Microsoft.Office.Interop.Word.WdColor)(DrgColor.R + (256 * DrgColor.G) + (65536 * DrgColor.B));
                    }
                    catch (Exception)
                    {
                        FarbeWord = Microsoft.Office.Interop.Word.WdColor.wdColorBlack;
                    }
                }
            }
            return FarbeWord;
        }

        /// <summary>
        /// Closes each of the six connections that is not null; a null connection is skipped.
        /// </summary>
        private bool VerbindungenSchliessen()
        {
            if (m_DBPara != null) m_DBPara.Schliessen();
            if (m_DBParaHerkunft != null) m_DBParaHerkunft.Schliessen();
            if (m_DBHerkunft != null) m_DBHerkunft.Schliessen();
            if (m_DBObjekte != null) m_DBObjekte.Schliessen();
            if (m_DBDoku != null) m_DBDoku.Schliessen();
            if (m_DBDokuAlternativ != null) m_DBDokuAlternativ.Schliessen();
            return true;
        }

        /// <summary>
        /// Closes the log only when this class owns it, and leaves a log passed in from outside
        /// alone. If showing is requested, the file opens in Notepad only once, because
        /// m_fgLogAngezeigt is set before the start and later calls only close.
        /// </summary>
        private void OeffneLog()
        {
            if (!m_fgExternesLog)
            {
                if (m_Log != null)
                {
                    m_Log.Schliessen();
                    if (m_fgZeigeLog && !m_fgLogAngezeigt)
                    {
                        m_fgLogAngezeigt = true;
                        Process.Start("notepad.exe", m_Log.m_LogDateiPfad);
                    }
                }
            }
        }

        /// <summary>
        /// Lenient integer parse: blank or unparseable text gives 0. Surrounding blanks are
        /// accepted by TryParse, so ' 12 ' gives 12, while 'abc' or '1.5' gives 0.
        /// </summary>
        private int IntAusString(String s)
        {
            int i = 0;
            if (!String.IsNullOrEmpty(s.Trim()))
            {
                int.TryParse(s, out i);
            }
            return i;
        }

        /// <summary>
        /// Returns the number only for whole values from 0 to 255. For example, '255' gives 255,
        /// but '256' or 'x' gives Int32.MinValue, a marker that no valid colour part can equal.
        /// </summary>
        private int FarbwertAusString(String s)
        {
            int i;
            if (int.TryParse(s, out i) && i >= 0 && i <= 255) return i;
            return Int32.MinValue;
        }

        /// <summary>
        /// Runs all statements in one transaction on the documentation connection chosen by
        /// m_fgDokuAlternativ: m_DBDokuAlternativ when set, otherwise m_DBDoku. The same flag picks
        /// the connection at begin, for each statement and at end. The first failing statement is
        /// logged with its SQL, and the transaction is aborted before false is returned. An empty
        /// list just begins and ends a transaction and returns true.
        /// </summary>
        private bool DokuDBSQLsAusfuehren(List<String> SQLs)
        {
            if (!m_fgDokuAlternativ)
            {
                m_DBDoku.TransaktionBeginnen();
            }
            else
            {
                m_DBDokuAlternativ.TransaktionBeginnen();
            }

            foreach (string sql in SQLs)
            {
                if (!(!m_fgDokuAlternativ ? m_DBDoku.SQLAktion(sql) : m_DBDokuAlternativ.SQLAktion(sql)))
                {
                    if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.FehlerGering, string.Format("      \t  {0}", "Bericht konnte nicht in die DokuVwg geschrieben werden! SQL:\r\n\r\n" + sql + "\r\n"));
                    if (!m_fgDokuAlternativ)
                    {
                        m_DBDoku.TransaktionAbbrechen();
                    }
                    else
                    {
                        m_DBDokuAlternativ.TransaktionAbbrechen();
                    }
                    return false;
                }
            }

            if (!m_fgDokuAlternativ)
            {
                m_DBDoku.TransaktionBeenden();
            }
            else
            {
                m_DBDokuAlternativ.TransaktionBeenden();
            }

            return true;
        }

        /// <summary>
        /// Formats a date as an SQL literal for the active documentation database and drops the
        /// time of day. DateTime.MinValue stands for no date and becomes NULL. Otherwise the result
        /// is CDATE('yyyy-MM-dd') on the default connection, or TO_DATE('dd.MM.yyyy', 'DD.MM.YYYY')
        /// when m_fgDokuAlternativ is set.
        /// </summary>
        private string SQLAusDateTime(DateTime dt)
        {
            if (dt == DateTime.MinValue) return "NULL";
            if (!m_fgDokuAlternativ) return "CDATE('" + dt.ToString("yyyy-MM-dd") + "')";
            else return "TO_DATE('" + dt.ToString("dd.MM.yyyy") + "', 'DD.MM.YYYY')";
        }

        /// <summary>
        /// Inside lines are single at 0.75 pt and the outer frame single at 2.25 pt, so the frame
        /// stands out from the grid lines.
        /// </summary>
        private bool TblFormat_ISingle075pt_ASingle225pt(Microsoft.Office.Interop.Word.Table WordTabelle)
        {
            WordTabelle.Borders.InsideLineStyle = Microsoft.Office.Interop.Word.WdLineStyle.wdLineStyleSingle;
            WordTabelle.Borders.InsideLineWidth = Microsoft.Office.Interop.Word.WdLineWidth.wdLineWidth075pt;
            WordTabelle.Borders.OutsideLineStyle = Microsoft.Office.Interop.Word.WdLineStyle.wdLineStyleSingle;
            WordTabelle.Borders.OutsideLineWidth = Microsoft.Office.Interop.Word.WdLineWidth.wdLineWidth225pt;
            return true;
        }

        private bool TblFormat_ASingle225pt(Microsoft.Office.Interop.Word.Table WordTabelle)
        {
            WordTabelle.Borders.OutsideLineStyle = Microsoft.Office.Interop.Word.WdLineStyle.wdLineStyleSingle;
            WordTabelle.Borders.OutsideLineWidth = Microsoft.Office.Interop.Word.WdLineWidth.wdLineWidth225pt;
            return true;
        }

        private bool TblFormat_VCenter(Microsoft.Office.Interop.Word.Table WordTabelle)
        {
            // Visits every cell by 1-based row and column index, as Word collections start at 1.
            for (int i = 1; i <= WordTabelle.Rows.Count; i++)
            {
                for (int j = 1; j <= WordTabelle.Columns.Count; j++)
                {
                    WordTabelle.Rows[i].Cells[j].VerticalAlignment = Microsoft.Office.Interop.Word.WdCellVerticalAlignment.wdCellAlignVerticalCenter;
                }
            }
            return true;
        }

        private bool TblFormat_VTop(Microsoft.Office.Interop.Word.Table WordTabelle)
        {
            for (int i = 1; i <= WordTabelle.Rows.Count; i++)
            {
                for (int j = 1; j <= WordTabelle.Columns.Count; j++)
                {
                    WordTabelle.Rows[i].Cells[j].VerticalAlignment = Microsoft.Office.Interop.Word.WdCellVerticalAlignment.wdCellAlignVerticalTop;
                }
            }
            return true;
        }

        private bool TblFormat_Zellenabstaende0(Microsoft.Office.Interop.Word.Table WordTabelle)
        {
            for (int i = 1; i <= WordTabelle.Rows.Count; i++)
            {
                for (int j = 1; j <= WordTabelle.Columns.Count; j++)
                {
                    WordTabelle.Rows[i].Cells[j].Range.ParagraphFormat.SpaceBefore = 0;
                    WordTabelle.Rows[i].Cells[j].Range.ParagraphFormat.SpaceAfter = 0;
                }
            }
            return true;
        }

        private bool TblFormat_Zellenabstaende5(Microsoft.Office.Interop.Word.Table WordTabelle)
        {
            for (int i = 1; i <= WordTabelle.Rows.Count; i++)
            {
                for (int j = 1; j <= WordTabelle.Columns.Count; j++)
                {
                    WordTabelle.Rows[i].Cells[j].Range.ParagraphFormat.SpaceBefore = 5;
                    WordTabelle.Rows[i].Cells[j].Range.ParagraphFormat.SpaceAfter = 5;
                }
            }
            return true;
        }

        private bool TblFormat_ZeilenHoehe(Microsoft.Office.Interop.Word.Table WordTabelle, float Hoehe)
        {
            // Sets one height for all rows at once through the Rows collection instead of cell by
            // cell.
            WordTabelle.Rows.Height = Hoehe;
            return true;
        }

        private bool TblFormat_TextGroesse(Microsoft.Office.Interop.Word.Table WordTabelle, float Groesse)
        {
            // Font size is set per cell, so each cell's whole range takes the new size.
            for (int i = 1; i <= WordTabelle.Rows.Count; i++)
            {
                for (int j = 1; j <= WordTabelle.Columns.Count; j++)
                {
                    WordTabelle.Rows[i].Cells[j].Range.Font.Size = Groesse;
                }
            }
            return true;
        }
    }
}
