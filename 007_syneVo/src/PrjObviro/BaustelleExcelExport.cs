/*
 * Builds a formatted Excel notice for one record selected in the main form's grid. Ausfuehren
 * takes the id from the single selected row, and Export runs a configured SQL query with that id
 * and has SYVELIO.ExcelXMLSchreiben write a raw sheet. Export then reopens that file through Excel
 * automation and rearranges it into a bilingual block with logos, a traffic-light picture and page
 * setup. Settings are general parameters read through m_FormHaupt.GibParAllg under keys starting
 * with "Baustelle > Export >", and image paths are resolved against the folder of
 * m_FormHaupt.m_MDBParaPfad. The result is saved under a timestamped name and the raw file is
 * deleted, while Excel stays visible with the workbook open.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Microsoft.Office.Interop.Excel;
using Excel = Microsoft.Office.Interop.Excel;
using syneVo;

namespace PrjObviro
{
    /// <summary>
    /// Each instance is bound to one FormHaupt. The Excel format and the three header/footer flags
    /// are read once in the constructor and kept for every later export. Export reads every other
    /// parameter again on each call, so changes to those reach the next export without a new
    /// instance.
    /// </summary>
    public class BaustelleExcelExport
    {
        /// <summary>
        /// Supplies GibParAllg, m_MDBParaPfad, m_DataGrid and m_DB, which this class uses for all
        /// settings, for the row selection and for the database query.
        /// </summary>
        private syneVo.FormHaupt m_FormHaupt;
        /// <summary>
        /// Holds the query of the most recent Export call after ^Id substitution. Each call
        /// overwrites it.
        /// </summary>
        private string m_SQL;
        /// <summary>
        /// Is "xls" or "xlsx" once the constructor has finished. Export treats any value other than
        /// "xlsx" as a request to save in the Excel 5 format.
        /// </summary>
        private string m_ExcelType;

        /// <summary>
        /// These three flags are filled in the constructor. When true, Export writes the date code
        /// into the right header, the page counter into the centre footer, or the logo picture into
        /// the right footer.
        /// </summary>
        private bool fgKopfzeileDatum;
        private bool fgFusszeileSeiten;
        private bool fgFusszeileObviroLogo;

        /// <summary>
        /// The order matters only for m_ExcelType: it is cleared first so that
        /// ExcelVersionBestimmen can fill it, and the xls fallback is applied only when detection
        /// reports failure.
        /// </summary>
        public BaustelleExcelExport(syneVo.FormHaupt FormHaupt)
        {
            m_FormHaupt = FormHaupt;

            m_ExcelType = "";
            // ExcelVersionBestimmen sets m_ExcelType itself and returns true on success. It
            // returns false without touching the field, so the fallback here is the only way the
            // field gets filled in that case.
            if (!ExcelVersionBestimmen())
            {
                m_ExcelType = "xls";
            }

            fgKopfzeileDatum = false;
            string sKopfzeileDatum = GibParameterKopfzeileDatum();
            // The value is trimmed and upper-cased before the comparison, so " ja ", "True" and
            // "1" all switch the flag on. An empty string or any other text leaves it false.
            if (sKopfzeileDatum.Trim().ToUpper() == "1" || sKopfzeileDatum.Trim().ToUpper() == "JA" || sKopfzeileDatum.Trim().ToUpper() == "TRUE")
            {
                fgKopfzeileDatum = true;
            }

            fgFusszeileSeiten = false;
            string sFusszeileSeiten = GibParameterFusszeileSeiten();
            if (sFusszeileSeiten.Trim().ToUpper() == "1" || sFusszeileSeiten.Trim().ToUpper() == "JA" || sFusszeileSeiten.Trim().ToUpper() == "TRUE")
            {
                fgFusszeileSeiten = true;
            }

            fgFusszeileObviroLogo = false;
            string sFusszeileObviroLogo = GibParameterFusszeileObviroLogo();
            if (sFusszeileObviroLogo.Trim().ToUpper() == "1" || sFusszeileObviroLogo.Trim().ToUpper() == "JA" || sFusszeileObviroLogo.Trim().ToUpper() == "TRUE")
            {
                fgFusszeileObviroLogo = true;
            }
        }

        /// <summary>
        /// Returns "" when GibParAllg reports that the parameter could not be read. Ausfuehren
        /// treats an empty or blank result as an invalid column name and stops before any export.
        /// </summary>
        private string GibIDSpaltenName()
        {
            string sIDSpaltenName = "";
            if (!m_FormHaupt.GibParAllg("Baustelle > Export > Spalte ID", ref sIDSpaltenName, false))
            {
                return "";
            }

            return sIDSpaltenName;
        }

        /// <summary>
        /// Returns the query template unchanged. Export replaces its ^Id placeholder and returns
        /// false when this is empty or whitespace only.
        /// </summary>
        private string SQL()
        {
            string sSQL = "";
            if (!m_FormHaupt.GibParAllg("Baustelle > Export > SQL", ref sSQL, false))
            {
                return "";
            }

            return sSQL;
        }

        /// <summary>
        /// A relative parameter value is resolved against the folder of m_MDBParaPfad. Path.Combine
        /// returns the second argument unchanged when it is rooted, so an absolute value is used as
        /// it stands. An empty value yields the folder itself, for which File.Exists is false, so
        /// Export then keeps its default logo size and places no picture.
        /// </summary>
        private string GibBaustellenLogoPfad()
        {
            string sBaustelleLogoPfad = "";
            if (!m_FormHaupt.GibParAllg("Baustelle > Export > BaustelleLogo Pfad", ref sBaustelleLogoPfad, false))
            {
                return "";
            }

            // Path.GetDirectoryName of m_MDBParaPfad is the base for every image path in this
            // class, so moving the parameter database moves the expected location of relative
            // images with it.
            return Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), sBaustelleLogoPfad);
        }

        /// <summary>
        /// Resolved the same way as GibBaustellenLogoPfad. Export uses this file only as the right
        /// footer picture, and only when fgFusszeileObviroLogo is true and the file exists.
        /// </summary>
        private string GibObviroLogoPfad()
        {
            string sObviroLogoPfad = "";
            if (!m_FormHaupt.GibParAllg("Baustelle > Export > ObviroLogo Pfad", ref sObviroLogoPfad, false))
            {
                return "";
            }

            return Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), sObviroLogoPfad);
        }

        /// <summary>
        /// This path and the Teil2 path feed the two-part logo branch in Export. Their pixel sizes
        /// always replace the default sizes when the files exist, whichever branch is taken.
        /// </summary>
        private string GibBaustellenLogoTeil1Pfad()
        {
            string sBaustelleLogoTeil1Pfad = "";
            if (!m_FormHaupt.GibParAllg("Baustelle > Export > BaustellenLogo Teil1 Pfad", ref sBaustelleLogoTeil1Pfad, false))
            {
                return "";
            }

            return Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), sBaustelleLogoTeil1Pfad);
        }

        private string GibBaustellenLogoTeil2Pfad()
        {
            string sBaustelleLogoTeil2Pfad = "";
            if (!m_FormHaupt.GibParAllg("Baustelle > Export > BaustellenLogo Teil2 Pfad", ref sBaustelleLogoTeil2Pfad, false))
            {
                return "";
            }

            return Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), sBaustelleLogoTeil2Pfad);
        }

        /// <summary>
        /// Export uses this picture and the two below only when the code cell of the finished sheet
        /// reads "1", "2" or "3" respectively, and only when the resolved file exists.
        /// </summary>
        private string GibAmpelRotSymbolPfad()
        {
            string sAmpelRotSymbolPfad = "";
            if (!m_FormHaupt.GibParAllg("Baustelle > Export > AmpelRotSymbol Pfad", ref sAmpelRotSymbolPfad, false))
            {
                return "";
            }

            return Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), sAmpelRotSymbolPfad);
        }

        private string GibAmpelGelbSymbolPfad()
        {
            string sAmpelGelbSymbolPfad = "";
            if (!m_FormHaupt.GibParAllg("Baustelle > Export > AmpelGelbSymbol Pfad", ref sAmpelGelbSymbolPfad, false))
            {
                return "";
            }

            return Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), sAmpelGelbSymbolPfad);
        }

        private string GibAmpelGruenSymbolPfad()
        {
            string sAmpelGruenSymbolPfad = "";
            if (!m_FormHaupt.GibParAllg("Baustelle > Export > AmpelGrünSymbol Pfad", ref sAmpelGruenSymbolPfad, false))
            {
                return "";
            }

            return Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), sAmpelGruenSymbolPfad);
        }

        /// <summary>
        /// Unlike the path getters, these three ignore GibParAllg's return value and hand back
        /// whatever the ref string holds. The constructor interprets that string as a yes/no flag.
        /// </summary>
        private string GibParameterKopfzeileDatum()
        {
            string sKopfzeileDatum = "";
            m_FormHaupt.GibParAllg("Baustelle > Export > Kopfzeile Datum", ref sKopfzeileDatum, false);
            return sKopfzeileDatum;
        }

        private string GibParameterFusszeileSeiten()
        {
            string sFusszeileSeiten = "";
            m_FormHaupt.GibParAllg("Baustelle > Export > Fusszeile Seiten", ref sFusszeileSeiten, false);
            return sFusszeileSeiten;
        }

        private string GibParameterFusszeileObviroLogo()
        {
            string sFusszeileObviroLogo = "";
            m_FormHaupt.GibParAllg("Baustelle > Export > Fusszeile Obviro Logo", ref sFusszeileObviroLogo, false);
            return sFusszeileObviroLogo;
        }

        /// <summary>
        /// Export puts this text into the centre page header only when it is non-empty. Whitespace
        /// alone still counts as text here.
        /// </summary>
        private string GibKopfzeileText()
        {
            string sKopfzeileText = "";
            m_FormHaupt.GibParAllg("Baustelle > Export > Kopfzeile Text", ref sKopfzeileText, false);
            return sKopfzeileText;
        }

        /// <summary>
        /// Produces one of three results. It returns "" when the parameter is unreadable or empty,
        /// and Export then saves next to the raw file. It returns an existing folder, trying the
        /// path relative to the parameter database first and then as given. Otherwise it shows a
        /// message and returns the desktop.
        /// </summary>
        private string GibExportPfad()
        {
            string sPfad = "";
            if (!m_FormHaupt.GibParAllg("Baustelle > Export > Pfad", ref sPfad, false))
            {
                return "";
            }

            // The combined path is computed before the empty check. For an empty sPfad it would be
            // the database folder, which is why the empty case must return before the existence
            // tests.
            string sRelativerExportPfad = Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), sPfad);

            if (string.IsNullOrEmpty(sPfad))
            {
                return "";
            }

            // For an absolute sPfad the combined path equals sPfad, so both tests check the same
            // folder. Only a relative value can differ between the two.
            if (System.IO.Directory.Exists(sRelativerExportPfad))
            {                
                return sRelativerExportPfad;
            }
            else if (System.IO.Directory.Exists(sPfad))
            {
                return sPfad;
            }
            else
            {
                SYVELIO.MeldungsFenster.Zeigen(String.Format("Der angegebene Exportpfad existiert nicht, der Export wird auf dem Desktop gespeichert!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}", "Baustelle > Export > Pfad"));
                // The desktop fallback means Export still saves when a configured folder is
                // missing, but not where the parameter asked.
                return Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }
            
        }

        /// <summary>
        /// Week numbers follow the current culture's CalendarWeekRule and FirstDayOfWeek, so the
        /// same date can get a different number on machines with other regional settings, and the
        /// result need not match ISO 8601 weeks.
        /// </summary>
        private int Kalenderwoche(DateTime Datum)
        {
            System.Globalization.CultureInfo CI = System.Globalization.CultureInfo.CurrentCulture;
            int weekNum = CI.Calendar.GetWeekOfYear(Datum, CI.DateTimeFormat.CalendarWeekRule, CI.DateTimeFormat.FirstDayOfWeek);
            return weekNum;
        }

        /// <summary>
        /// Any failure yields "". This includes an empty cell, whose Value2 is null so that
        /// ToString throws. Callers comparing the result against "1", "2" or "3" therefore match
        /// nothing for blank or unreadable cells.
        /// </summary>
        private string Zellentext(Worksheet ws, int i, int j)
        {
            try
            {
                // i and j are passed to SYVELIO.Excel.ZellenName in the same row, column order that
                // Export uses throughout.
                Range r = (Range)ws.Range[SYVELIO.Excel.ZellenName(i, j), System.Reflection.Missing.Value];

                return r.Value2.ToString();
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Reads the default value of HKEY_CLASSES_ROOT\Excel.Application\CurVer, removes the
        /// "Excel.Application." prefix and parses the rest. For example, "Excel.Application.11"
        /// gives 11, which is below 12, so the type is xls, while 12 or more gives xlsx. It returns
        /// false without setting m_ExcelType when the key is absent or anything throws.
        /// </summary>
        private bool ExcelVersionBestimmen()
        {
            try
            {
                RegistryKey rKey = Registry.ClassesRoot.OpenSubKey("Excel.Application\\CurVer");
                if (rKey == null)
                {
                    return false;
                }
                // GetValue("") reads the key's default value. If that value is missing, ToString
                // on null throws, and the catch below turns this into a false result.
                int iVersion = IntAusString((rKey.GetValue("").ToString().Replace("Excel.Application.", "")).Trim());
                if (iVersion == int.MinValue)
                {
                    return false;
                }
                else if (iVersion < 12)
                {
                    m_ExcelType = "xls";
                }
                else
                {
                    m_ExcelType = "xlsx";
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// int.TryParse always overwrites its out argument, so unparsable text comes back as 0
        /// rather than int.MinValue. In ExcelVersionBestimmen a 0 then falls into the below-12 case
        /// and selects xls.
        /// </summary>
        private int IntAusString(string s)
        {
            int i = int.MinValue;
            int.TryParse(s, out i);
            return i;
        }

        /// <summary>
        /// Searches m_FormHaupt.m_DataGrid's columns in index order and returns the index of the
        /// first header that matches, or -1. An empty name returns -1 at once, without any message.
        /// </summary>
        private int SpaltenIndex(DataGridView dgv, string SpaltenName, bool fgFlrMdg)
        {

            if (string.IsNullOrEmpty(SpaltenName))
            {
                return -1;
            }

            int reVal = -1;
            foreach (DataGridViewColumn c in m_FormHaupt.m_DataGrid.Columns)
            {
                // The pattern is the name OR its translation, matched case-insensitively anywhere
                // in the header text. A name of "ID" therefore also matches "Baustellen-ID" or any
                // header containing "id", and characters with regex meaning in the name act as
                // pattern syntax.
                if (System.Text.RegularExpressions.Regex.IsMatch(c.HeaderText, SpaltenName + "|" + m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName), System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                {
                    reVal = c.Index;
                    break;
                }
            }

            if (reVal == -1)
            {
                // The message shows the translated name. Ausfuehren passes true and then shows its
                // own untranslated message on -1, so a missing column produces two message boxes
                // in a row.
                if (fgFlrMdg)
                {
                    SYVELIO.MeldungsFenster.Zeigen(String.Format(m_FormHaupt.m_Dol.Ueb("UDV", "kann Spalte '{0}' nicht finden!"), m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName)));
                }
                return -1;
            }

            return reVal;
        }

        /// <summary>
        /// Runs the configured query for one Id, lets SYVELIO.ExcelXMLSchreiben write a raw sheet, and
        /// then reshapes that sheet in Excel into the notice. Returns false only if the SQL is
        /// empty or the raw sheet cannot be created. Problems after that point are reported in
        /// message boxes, and true is still returned.
        /// </summary>
        private bool Export(string Id)
        {
            // The template is read again on every call, so a changed SQL parameter applies to the
            // next export without recreating the object.
            m_SQL = SQL();
            if (string.IsNullOrEmpty(m_SQL.Trim()))
            {
                return false;
            }

            // Every occurrence of ^Id is replaced, with single quotes in the id doubled for SQL
            // string literals. For example, the id 12'3 becomes 12''3, so the template is expected
            // to place ^Id inside quotes where it needs a string.
            m_SQL = m_SQL.Replace("^Id", Id.Replace("'", "''"));

            // These are 1-based sheet columns of the query result. Some names share a column:
            // iSpColCodeBegriff and iSpColCode are both 2, and iSpColZeit and iSpColZeit1 are both
            // 12. Changing one of a pair therefore moves only part of what lands in that column.
            int iSpColPaare = 1;
            int iSpColCodeBegriff = 2;
            int iSpColCode = 2;
            int iSpColOrt = 3;
            int iSpColKurzBeschreibungBauDeutsch = 4;
            int iSpColKurzBeschreibungBauEnglisch = 5;
            int iSpColKurzBeschreibungVkBehDeutsch = 6;
            int iSpColKurzBeschreibungVkBehEnglisch = 7;
            int iSpColAnsprechpartner = 8;
            int iSpColPhone = 9;
            int iSpColVerkBehAktuell = 10;
            int iSpColStrasseAusbeschreibung = 11;
            int iSpColZeit = 12;
            int iSpColZeit1 = 12;
            int iSpColDauer = 13;
            int iSpColStrassenname = 14;

            // sFuelltext receives the footer logo path and is used only by the footer block near
            // the end of this method.
            string sFuelltext = GibObviroLogoPfad();
            string sBLPfad = GibBaustellenLogoPfad();
            string sBLPfadTeil1 = GibBaustellenLogoTeil1Pfad();
            string sBLPfadTeil2 = GibBaustellenLogoTeil2Pfad();

            string sAmpelRotPfad = GibAmpelRotSymbolPfad();
            string sAmpelGelbPfad = GibAmpelGelbSymbolPfad();
            string sAmpelGruenPfad = GibAmpelGruenSymbolPfad();

            string sParStext = GibKopfzeileText();
            string sPfad = GibExportPfad();

            // These are default pixel sizes for the three logos. They matter only through the
            // aspect ratios derived below, and each pair is replaced by the real image size when
            // that file exists.
            float fBLHeightO = 627f;
            float fBLWidthO = 1548f;

            float fBLHeightQ = 487f;
            float fBLWidthQ = 981f;

            float fBLHeightU = 704f;
            float fBLWidthU = 576f;

            // iMstart chooses between the single-logo layout (1) and the two-part logo layout (2).
            // It is also the offset used to locate the first data row after the header row is
            // inserted at the top.
            int iMstart = 1;

            if (File.Exists(sBLPfad))
            {
                // Only the pixel Height and Width of each image are used. The picture itself is
                // placed later by Excel from the same path.
                System.Drawing.Image imageBL = System.Drawing.Image.FromFile(sBLPfad);
                fBLHeightO = imageBL.Height;
                fBLWidthO = imageBL.Width;
            }
            if (File.Exists(sBLPfadTeil1))
            {
                System.Drawing.Image imageBL = System.Drawing.Image.FromFile(sBLPfadTeil1);
                fBLHeightQ = imageBL.Height;
                fBLWidthQ = imageBL.Width;
            }
            if (File.Exists(sBLPfadTeil2))
            {
                System.Drawing.Image imageBL = System.Drawing.Image.FromFile(sBLPfadTeil2);
                fBLHeightU = imageBL.Height;
                fBLWidthU = imageBL.Width;
            }

            // All four values are pure ratios. For example, with the default main logo,
            // fSeitenverho = 627 / 1548 ≈ 0.405, so a logo drawn 600 points wide gets about 243
            // points of height further down.
            float fSeitenverhq = (fBLWidthU / fBLWidthQ);
            float fSeitenverho = (fBLHeightO / fBLWidthO);
            float fSeitenverRaendr = (fBLHeightQ / fBLWidthQ);
            float fSeitenverhu = (fBLHeightU / fBLWidthU);

            // This is the name for the raw file only. The final file gets the id-and-timestamp
            // name built near the end, and ToShortDateString makes this raw name depend on the
            // regional date format.
            string sFileName = "(UDV_Export)_(Baustelle)_" + DateTime.Now.ToShortDateString() + ".xls";

            //Excel Rohfassung erstellen
            SYVELIO.ExcelXMLSchreiben xlsWksht = new SYVELIO.ExcelXMLSchreiben();
            // The raw sheet is written from the query with one sheet named "Export", without
            // opening Excel, without a save dialog and without metadata. Its location is read back
            // later from AusExcelPfad.
            xlsWksht.EinDBFactory = (SYVELIO.DBFactory)m_FormHaupt.m_DB;
            xlsWksht.EinSQL = m_SQL;
            xlsWksht.EinExcelStarten = false;
            xlsWksht.EinDialogSpeichernUnter = false;
            xlsWksht.EinTabellenBlattName = "Export";
            xlsWksht.EinDateiName = sFileName;
            xlsWksht.EinMetadatenAusgeben = false;

            // Returns false, the only failure result apart from an empty SQL, when the raw file
            // cannot be produced. Excel has not been started at that point.
            if (!xlsWksht.ErzeugeExcelXml())
            {
                return false;
            }

            GC.Collect();

            // Creates the COM object for this CLSID and casts it to the Excel Application
            // interface. Every later step works on this instance, which the method never closes or
            // quits.
            Microsoft.Office.Interop.Excel.Application oXL = (Microsoft.Office.Interop.Excel.Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));
            // Switching alerts off stops Excel from showing confirmation prompts, such as a
            // save-format warning, while the sheet is reworked and saved.
            oXL.DisplayAlerts = false;

            String strPath = xlsWksht.AusExcelPfad;
            // The raw file is opened writable (ReadOnly false) in the new Excel instance, and its
            // first sheet is expected to be the active one.
            Workbook wb = oXL.Workbooks.Open(strPath, 0, false, 5, "", "", false, XlPlatform.xlWindows, "", true, false, 0, true, false, false);

            Worksheet ws;
            ws = oXL.ActiveSheet as Worksheet;
            // Any frozen panes or split from the raw sheet are removed so that the rows inserted
            // later are not held in a frozen area.
            oXL.ActiveWindow.FreezePanes = false;
            oXL.ActiveWindow.SplitRow = 0;

            Range r;
            r = (Range)ws.Rows[1];

            // After inserting one row at the top, the first row below the raw sheet's top row sits
            // at row 3. That is why the reads below use iMstart + 2 with iMstart at 1.
            r.Insert(Excel.XlInsertShiftDirection.xlShiftDown, Type.Missing);

            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(1, 1), SYVELIO.Excel.ZellenName(1, 1)]);
            r.Interior.Color = ColorTranslator.ToOle(Color.RoyalBlue);

            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(3, 1), SYVELIO.Excel.ZellenName(3, 1)]);
            r.Activate();

            // All values needed for the notice are read now, before the sheet is cleared and
            // column 14 is deleted. Reading them after those steps would return empty cells.
            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(iMstart + 2, iSpColOrt), SYVELIO.Excel.ZellenName(iMstart + 2, iSpColOrt)]);
            // Value2.ToString() throws on an empty cell, so the id (column 3) and the street
            // (column 14) must be present in that row. The other reads go through Convert.ToString
            // and give "" for empty cells.
            string sID = r.Value2.ToString();

            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(iMstart + 2, iSpColKurzBeschreibungBauEnglisch), SYVELIO.Excel.ZellenName(iMstart + 2, iSpColKurzBeschreibungBauEnglisch)]);
            int iVollsperrung = 0;
            // The text in column 5 serves both as the code shown on the notice and as the number
            // that selects the closure text and the traffic-light picture. A non-numeric value
            // makes Convert.ToInt32 throw, and nothing in Export catches that.
            string sCode = r.Value2.ToString();
            if (!string.IsNullOrEmpty(sCode.Trim()))
            {
                iVollsperrung = Convert.ToInt32(sCode);
            }

            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(iMstart + 2, iSpColAnsprechpartner), SYVELIO.Excel.ZellenName(iMstart + 2, iSpColAnsprechpartner)]);
            // Convert.ToString of a null object returns an empty string, so an empty contact or
            // phone cell becomes "" instead of throwing.
            string sAnsprechpartner = Convert.ToString((object)r.Value2);

            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(iMstart + 2, iSpColPhone), SYVELIO.Excel.ZellenName(iMstart + 2, iSpColPhone)]);
            string sTelefon = Convert.ToString((object)r.Value2);

            // Removes these four spellings of the same prefix wherever they occur in the text. For
            // example, "+49 6151 123" becomes " 123", leaving the space that followed the prefix.
            sTelefon = sTelefon.Replace("+49 6151", "");
            sTelefon = sTelefon.Replace("+496151", "");
            sTelefon = sTelefon.Replace("0049 6151", "");
            sTelefon = sTelefon.Replace("00496151", "");

            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(iMstart + 2, iSpColVerkBehAktuell), SYVELIO.Excel.ZellenName(iMstart + 2, iSpColVerkBehAktuell)]);
            string sVerkehrsbehinderungBis = "";
            // The emptiness test uses Value2, but the date is taken from Value, which returns a
            // DateTime for date-formatted cells. The result is shown as a short date in the
            // current culture's format.
            if (!string.IsNullOrEmpty(Convert.ToString((object)r.Value2).Trim()))
            {
                sVerkehrsbehinderungBis = Convert.ToDateTime(r.Value).ToShortDateString();
            }

            // The date shown as the end of the period in the "Dauer" cells comes from column 11,
            // while the start date above comes from column 10.
            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(iMstart + 2, iSpColStrasseAusbeschreibung), SYVELIO.Excel.ZellenName(iMstart + 2, iSpColStrasseAusbeschreibung)]);
            string sZeit = "";
            if (!string.IsNullOrEmpty(Convert.ToString((object)r.Value2).Trim()))
            {
                sZeit = Convert.ToDateTime(r.Value).ToShortDateString();
            }

            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(iMstart + 2, iSpColStrassenname), SYVELIO.Excel.ZellenName(iMstart + 2, iSpColStrassenname)]);
            string sStrasse = r.Value2.ToString();

            // Resets the whole used range to one base format: no borders, left and centred
            // alignment, no fill, black Verdana at 9 points. Every styled cell below starts from
            // this base.
            r = ((Range)ws.UsedRange);
            r.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlLineStyleNone;
            r.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlLineStyleNone;
            r.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeLeft].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlLineStyleNone;
            r.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeRight].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlLineStyleNone;
            r.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlInsideHorizontal].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlLineStyleNone;
            r.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlInsideVertical].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlLineStyleNone;
            r.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
            r.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
            r.Interior.ColorIndex = 0;
            r.Font.Color = ColorTranslator.ToOle(Color.Black);
            r.Font.Bold = false;
            r.Cells.Font.Name = "Verdana";
            r.Cells.Font.Size = 9;


            // The range runs from row 3 (the first data row) to the last used row, across columns
            // 2 to 12.
            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(iMstart + 2, iSpColCode), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, iSpColZeit)]);
            r.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);



            // Column widths are in Excel character units, not points. The picture sizes computed
            // later read the resulting point widths back from Excel, so changing these widths
            // changes the logo and traffic-light geometry.
            r = ((Range)ws.Columns[(iSpColPaare)]);
            r.ColumnWidth = 10;
            r = ((Range)ws.Columns[(iSpColDauer)]);
            r.ColumnWidth = 10;
            r = ((Range)ws.Columns[(iSpColCodeBegriff)]);
            r.ColumnWidth = 10;
            r = ((Range)ws.Columns[(iSpColZeit1)]);
            r.ColumnWidth = 10;
            r = ((Range)ws.Columns[(iSpColKurzBeschreibungBauDeutsch)]);
            r.ColumnWidth = 10;
            r = ((Range)ws.Columns[(iSpColKurzBeschreibungVkBehEnglisch)]);
            r.ColumnWidth = 10;
            r = ((Range)ws.Columns[(iSpColVerkBehAktuell)]);
            r.ColumnWidth = 10;
            r = ((Range)ws.Columns[(iSpColOrt)]);
            r.ColumnWidth = 15;
            r = ((Range)ws.Columns[(iSpColKurzBeschreibungBauEnglisch)]);
            r.ColumnWidth = 15;
            r = ((Range)ws.Columns[(iSpColKurzBeschreibungVkBehDeutsch)]);
            r.ColumnWidth = 30;
            r = ((Range)ws.Columns[(iSpColAnsprechpartner)]);
            r.ColumnWidth = 30;
            r = ((Range)ws.Columns[(iSpColPhone)]);
            r.ColumnWidth = 30;
            r = ((Range)ws.Columns[(iSpColStrasseAusbeschreibung)]);
            r.ColumnWidth = 20;

            // Whitens rows 1 to the last used row in columns 1 to 13 (iSpColDauer), which also
            // overrides the blue fill given to cell A1 above.
            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(1, iSpColPaare), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, iSpColDauer)]);
            r.Interior.Color = ColorTranslator.ToOle(Color.White);

            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(1, 1), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, ws.UsedRange.Columns.Count)]);
            // Clears every value in the used range. The raw data is no longer needed because all
            // required values were copied into local strings above, and the sheet is now a blank
            // grid with the formatting applied so far.
            r.Value2 = "";


            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(1, iSpColStrassenname), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, iSpColStrassenname)]);
            // Deletes the whole column 14 after its value has been saved in sStrasse. Any columns
            // to its right move one place left, so the layout below only addresses columns 1 to
            // 13.
            r.EntireColumn.Delete(System.Reflection.Missing.Value);
            System.Runtime.InteropServices.Marshal.ReleaseComObject(r);

            // Seven rows are inserted above the former row 2, whether or not r follows the shifted
            // cells. The rows below move down by seven, leaving rows 2 to 8 free for the
            // information block.
            r = (Range)ws.Rows[2];
            r.Insert(Excel.XlInsertShiftDirection.xlShiftDown, Type.Missing);
            r.Insert(Excel.XlInsertShiftDirection.xlShiftDown, Type.Missing);
            r.Insert(Excel.XlInsertShiftDirection.xlShiftDown, Type.Missing);
            r.Insert(Excel.XlInsertShiftDirection.xlShiftDown, Type.Missing);
            r.Insert(Excel.XlInsertShiftDirection.xlShiftDown, Type.Missing);
            r.Insert(Excel.XlInsertShiftDirection.xlShiftDown, Type.Missing);
            r.Insert(Excel.XlInsertShiftDirection.xlShiftDown, Type.Missing);

            // The information block is laid out relative to iStart = 4: a title in row 2, German
            // labels in row 4, English labels in row 5 and values from row 7.
            int iStart = 4;

            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(iStart - 2, iSpColOrt), System.Reflection.Missing.Value]);
            r.NumberFormat = "@";
            r.Value2 = "Information";
            r.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            r.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
            r.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            r.Font.Bold = true;
            r.Cells.Font.Name = "Verdana";
            r.Cells.Font.Size = 22;

            // The title cell's row is merged across columns 3 to 11 (iSpColCode + 1 to iSpColZeit
            // − 1) and centred over that span.
            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(iStart - 2, iSpColCode + 1), SYVELIO.Excel.ZellenName(iStart - 2, iSpColZeit - 1)]);
            r.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            r.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
            r.Merge(Type.Missing);



            // ID
            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(iStart, iSpColOrt), System.Reflection.Missing.Value]);
            r.NumberFormat = "@";
            r.Value2 = "ID-Nr.";
            r.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            r.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
            r.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            r.Font.Bold = false;
            r.Cells.Font.Name = "Verdana";
            r.Cells.Font.Size = 14;

            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(iStart + 1, iSpColOrt), System.Reflection.Missing.Value]);
            r.NumberFormat = "@";
            r.Value2 = "ID-No.";
            r.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            r.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
            r.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            r.Font.Bold = false;
            r.Cells.Font.Name = "Verdana";
            r.Cells.Font.Size = 14;

            // The id goes two rows below the English label, at row 7, with number format "0". A
            // numeric id is therefore shown without decimals.
            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(iStart + 3, iSpColOrt), System.Reflection.Missing.Value]);
            r.NumberFormat = "0";
            r.Value2 = sID;
            r.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            r.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
            r.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            r.Font.Bold = false;
            r.Cells.Font.Name = "Verdana";
            r.Cells.Font.Size = 12;

            // Code
            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(iStart, iSpColKurzBeschreibungBauEnglisch), System.Reflection.Missing.Value]);
            r.NumberFormat = "@";
            r.Value2 = "Code";
            r.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            r.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
            r.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            r.Font.Bold = false;
            r.Cells.Font.Name = "Verdana";
            r.Cells.Font.Size = 14;

            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(iStart + 1, iSpColKurzBeschreibungBauEnglisch), System.Reflection.Missing.Value]);
            r.NumberFormat = "@";
            r.Value2 = "Code";
            r.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            r.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
            r.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            r.Font.Bold = false;
            r.Cells.Font.Name = "Verdana";
            r.Cells.Font.Size = 14;

            // The code is written at row 7, column 5. After the eight rows inserted further down
            // it sits at row 15, where the traffic-light logic reads it back.
            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(iStart + 3, iSpColKurzBeschreibungBauEnglisch), System.Reflection.Missing.Value]);
            r.NumberFormat = "0";
            r.Value2 = sCode;
            r.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            r.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
            r.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            r.Font.Bold = false;
            r.Cells.Font.Name = "Verdana";
            r.Cells.Font.Size = 12;

            // Code Name
            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(iStart, iSpColKurzBeschreibungVkBehDeutsch), System.Reflection.Missing.Value]);
            r.NumberFormat = "@";
            r.Value2 = "Code Name";
            r.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            r.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
            r.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            r.Font.Bold = false;
            r.Cells.Font.Name = "Verdana";
            r.Cells.Font.Size = 14;

            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(iStart + 1, iSpColKurzBeschreibungVkBehDeutsch), System.Reflection.Missing.Value]);
            r.NumberFormat = "@";
            r.Value2 = "Codename";
            r.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            r.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
            r.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            r.Font.Bold = false;
            r.Cells.Font.Name = "Verdana";
            r.Cells.Font.Size = 14;

            // Codes 1, 2 and 3 each select a German text in row 7 and the matching English text in
            // row 8. Any other number, including 0 for an empty code, leaves both cells empty.
            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(iStart + 3, iSpColKurzBeschreibungVkBehDeutsch), System.Reflection.Missing.Value]);
            r.NumberFormat = "@";
            if (iVollsperrung == 1)
            {
                r.Value2 = "Vollsperrung";
            }
            else if (iVollsperrung == 2)
            {
                r.Value2 = "mit Verkehrsbehinderung";
            }
            else if (iVollsperrung == 3)
            {
                r.Value2 = "ohne Verkehrsbehinderung";
            }

            r.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            r.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
            r.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            r.Font.Bold = false;
            r.Cells.Font.Name = "Verdana";
            r.Cells.Font.Size = 12;

            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(iStart + 4, iSpColKurzBeschreibungVkBehDeutsch), System.Reflection.Missing.Value]);
            r.NumberFormat = "@";
            if (iVollsperrung == 1)
            {
                r.Value2 = "full closure";
            }
            else if (iVollsperrung == 2)
            {
                r.Value2 = "with traffic obstruction";
            }
            else if (iVollsperrung == 3)
            {
                r.Value2 = "without traffic obstruction";
            }

            r.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            r.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
            r.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            r.Font.Bold = false;
            r.Cells.Font.Name = "Verdana";
            r.Cells.Font.Size = 12;

            // Ansprechpartner

            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(iStart, iSpColAnsprechpartner), System.Reflection.Missing.Value]);
            r.NumberFormat = "@";
            r.Value2 = "Ansprechpartner";
            r.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            r.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
            r.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            r.Font.Bold = false;
            r.Cells.Font.Name = "Verdana";
            r.Cells.Font.Size = 14;

            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(iStart + 1, iSpColAnsprechpartner), System.Reflection.Missing.Value]);
            r.NumberFormat = "@";
            r.Value2 = "Contactname";
            r.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            r.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
            r.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            r.Font.Bold = false;
            r.Cells.Font.Name = "Verdana";
            r.Cells.Font.Size = 14;

            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(iStart + 3, iSpColAnsprechpartner), System.Reflection.Missing.Value]);
            r.NumberFormat = "@";
            r.Value2 = sAnsprechpartner;
            r.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            r.VerticalAlignment = Excel.XlVAlign.xlVAlignTop;
            r.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            r.Font.Bold = false;
            r.Cells.Font.Name = "Verdana";
            r.Cells.Font.Size = 12;

            // Merges rows 7 to 9 of the contact column so that a longer name can wrap over three
            // rows. The value is top-aligned within the merged area.
            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(iStart + 3, iSpColAnsprechpartner), SYVELIO.Excel.ZellenName(iStart + 3 + 2, iSpColAnsprechpartner)]);
            r.NumberFormat = "@";
            r.Merge(Type.Missing);

            // Telefon

            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(iStart, iSpColPhone), System.Reflection.Missing.Value]);
            r.NumberFormat = "@";
            r.Value2 = "Telefon";
            r.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            r.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
            r.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            r.Font.Bold = false;
            r.Cells.Font.Name = "Verdana";
            r.Cells.Font.Size = 14;

            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(iStart + 1, iSpColPhone), System.Reflection.Missing.Value]);
            r.NumberFormat = "@";
            r.Value2 = "Phone";
            r.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            r.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
            r.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            r.Font.Bold = false;
            r.Cells.Font.Name = "Verdana";
            r.Cells.Font.Size = 14;

            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(iStart + 3, iSpColPhone), System.Reflection.Missing.Value]);
            r.NumberFormat = "@";
            r.Value2 = sTelefon;
            r.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            r.VerticalAlignment = Excel.XlVAlign.xlVAlignTop;
            r.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            r.Font.Bold = false;
            r.Cells.Font.Name = "Verdana";
            r.Cells.Font.Size = 12;

            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(iStart + 3, iSpColPhone), SYVELIO.Excel.ZellenName(iStart + 3 + 2, iSpColPhone)]);
            r.NumberFormat = "@";
            r.Merge(Type.Missing);

            // Zeit

            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(iStart, iSpColStrasseAusbeschreibung), System.Reflection.Missing.Value]);
            r.NumberFormat = "@";
            r.Value2 = "Dauer";
            r.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            r.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
            r.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            r.Font.Bold = false;
            r.Cells.Font.Name = "Verdana";
            r.Cells.Font.Size = 14;

            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(iStart + 1, iSpColStrasseAusbeschreibung), System.Reflection.Missing.Value]);
            r.NumberFormat = "@";
            r.Value2 = "Duration";
            r.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            r.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
            r.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            r.Font.Bold = false;
            r.Cells.Font.Name = "Verdana";
            r.Cells.Font.Size = 14;

            // The duration reads as three stacked cells: the date from column 10 in row 7, a dash
            // in row 8 and the date from column 11 in row 9. Either date cell stays empty when its
            // source was empty.
            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(iStart + 3, iSpColStrasseAusbeschreibung), System.Reflection.Missing.Value]);
            r.NumberFormat = "@";
            r.Value2 = sVerkehrsbehinderungBis;
            r.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            r.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
            r.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            r.Font.Bold = false;
            r.Cells.Font.Name = "Verdana";
            r.Cells.Font.Size = 12;
            r.Merge(Type.Missing);


            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(iStart + 4, iSpColStrasseAusbeschreibung), System.Reflection.Missing.Value]);
            r.NumberFormat = "@";
            r.Value2 = "-";
            r.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            r.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
            r.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            r.Font.Bold = false;
            r.Cells.Font.Name = "Verdana";
            r.Cells.Font.Size = 14;
            r.Merge(Type.Missing);


            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(iStart + 5, iSpColStrasseAusbeschreibung), System.Reflection.Missing.Value]);
            r.NumberFormat = "@";
            r.Value2 = sZeit;
            r.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            r.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
            r.Font.Color = ColorTranslator.ToOle(Color.RoyalBlue);
            r.Font.Bold = false;
            r.Cells.Font.Name = "Verdana";
            r.Cells.Font.Size = 12;


            // Draws a medium blue frame around rows 1 to 10 and columns 2 to 12, enclosing the
            // title, labels and values of the information block.
            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(iStart - 3, iSpColCode), SYVELIO.Excel.ZellenName(iStart + 6, iSpColZeit)]);
            r.BorderAround2(Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous,
                Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium,
                Microsoft.Office.Interop.Excel.XlColorIndex.xlColorIndexAutomatic,
                Type.Missing,
                Type.Missing);
            r.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;
            r.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeRight].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;
            r.Interior.Color = ColorTranslator.ToOle(Color.Transparent);
            r.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].Color = System.Drawing.Color.Blue;
            r.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeLeft].Color = System.Drawing.Color.Blue;
            r.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeRight].Color = System.Drawing.Color.Blue;
            r.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].Color = System.Drawing.Color.Blue;

            // Four more rows are inserted at the top, moving the framed block down by four. Rows 1
            // to 7 in columns 1 to 13 are whitened, and row 1 is merged across columns 1 to 13.
            r = (Range)ws.Rows[1];
            r.Insert(Excel.XlInsertShiftDirection.xlShiftDown, Type.Missing);
            r.Insert(Excel.XlInsertShiftDirection.xlShiftDown, Type.Missing);
            r.Insert(Excel.XlInsertShiftDirection.xlShiftDown, Type.Missing);
            r.Insert(Excel.XlInsertShiftDirection.xlShiftDown, Type.Missing);
            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(1, iSpColPaare), SYVELIO.Excel.ZellenName(7, iSpColDauer)]);
            r.Interior.Color = ColorTranslator.ToOle(Color.White);
            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(1, iSpColPaare), SYVELIO.Excel.ZellenName(1, iSpColDauer)]);
            r.Merge(Type.Missing);

            // Four further rows at the top give the final offsets: the frame now spans rows 9 to
            // 18 and the code cell is at row 15. The rows inserted in the previous step now sit at
            // rows 5 to 8, where the logo and street lines go.
            r = ((Range)ws.Rows[1]);
            r.Insert(Excel.XlInsertShiftDirection.xlShiftDown, Type.Missing);
            r.Insert(Excel.XlInsertShiftDirection.xlShiftDown, Type.Missing);
            r.Insert(Excel.XlInsertShiftDirection.xlShiftDown, Type.Missing);
            r.Insert(Excel.XlInsertShiftDirection.xlShiftDown, Type.Missing);
            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(1, 1), SYVELIO.Excel.ZellenName(4, iSpColDauer)]);
            r.Interior.Color = ColorTranslator.ToOle(Color.White);
            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(2, 2), SYVELIO.Excel.ZellenName(2, 2)]);
            r.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
            r.VerticalAlignment = Excel.XlVAlign.xlVAlignBottom;
            r.Value2 = "WIR BAUEN FUER SIE!";
            r.Font.Color = ColorTranslator.ToOle(Color.DarkTurquoise);
            r.Font.Bold = true;
            r.Cells.Font.Name = "Verdana";
            // Only the second font name stays in effect. Verdana is overwritten by the next
            // assignment.
            r.Cells.Font.Name = "Obviro";

            // With iHoeheText at 28, both branches give 28 points, and any smaller value would
            // also be raised to 28.
            int iHoeheText = 28;
            if (iHoeheText < 28)
            {              
                r.Cells.Font.Size = 28;
            }
            else
            {
                r.Cells.Font.Size = iHoeheText;
            }
            // With iMstart at 1, the slogan row is merged from column 2 to column 12, one column
            // short of iSpColDauer. The two-part layout would extend it to column 13.
            if (iMstart == 2)
            {
                r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(2, 2), SYVELIO.Excel.ZellenName(2, iSpColDauer)]);
            }
            else
            {
                r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(2, 2), SYVELIO.Excel.ZellenName(2, iSpColDauer - 1)]);
            }
            r.Merge(Type.Missing);

            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(3, 2), SYVELIO.Excel.ZellenName(3, 2)]);
            r.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
            r.VerticalAlignment = Excel.XlVAlign.xlVAlignBottom;
            r.Value2 = "WE ARE BUILDING FOR YOU!";
            r.Font.Color = ColorTranslator.ToOle(Color.FromArgb(0, 176, 240));
            r.Font.Bold = true;
            r.Cells.Font.Name = "Verdana";
            r.Cells.Font.Name = "Obviro";
            if (iHoeheText < 28)
            {
                r.Cells.Font.Size = 28;
            }
            else
            {
                r.Cells.Font.Size = iHoeheText;
            }
            if (iMstart == 2)
            {
                r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(3, 2), SYVELIO.Excel.ZellenName(3, iSpColDauer)]);
            }
            else
            {
                r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(3, 2), SYVELIO.Excel.ZellenName(3, iSpColDauer - 1)]);
            }
            r.Merge(Type.Missing);

            r = ((Range)ws.UsedRange);
            float fBreite = 0;
            float fHoehe = 0;


            // The block from A1 to row 14, column 4 gives the point offset of the top-left corner
            // of the code cell at row 15, column 5. That is iStart + 3 for the value row plus the
            // 8 rows inserted since.
            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(1, 1), SYVELIO.Excel.ZellenName(iStart + 3 + 8 - 1, iSpColKurzBeschreibungBauEnglisch - 1)]);
            fBreite = (float)Convert.ToDouble(r.Width);
            fHoehe = (float)Convert.ToDouble(r.Height);

            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(iStart + 3 + 8, iSpColKurzBeschreibungBauEnglisch), System.Reflection.Missing.Value]);
            // Adding half the code cell's width and subtracting its height centres a square of
            // side twice the cell height on the cell. For example, with a cell 60 points wide and
            // 15 high, the left edge moves 30 − 15 = 15 points into the cell, and the 29-point
            // square is centred.
            fBreite = fBreite + ((float)Convert.ToDouble(r.Width) / 2f - (float)Convert.ToDouble(r.Height));

            string sAmpelWert1 = "1";
            string sAmpelWert2 = "2";
            string sAmpelWert3 = "3";

            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(iStart + 3 + 8, iSpColKurzBeschreibungBauEnglisch), System.Reflection.Missing.Value]);
            // The picture is chosen from the code cell's text, the same code that chose the
            // closure text. Zellentext returns "" for an empty cell, so nothing is placed, and a
            // missing image file is skipped without a message.
            if (Zellentext(ws, iStart + 3 + 8, iSpColKurzBeschreibungBauEnglisch) == sAmpelWert1)
            {
                if (File.Exists(sAmpelRotPfad))
                {
                    ws.Shapes.AddPicture(sAmpelRotPfad, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, fBreite + 1, fHoehe + 1, (float)Convert.ToDouble(r.Height) * 2 - 1, (float)Convert.ToDouble(r.Height) * 2 - 1);
                }
            }
            else if (Zellentext(ws, iStart + 3 + 8, iSpColKurzBeschreibungBauEnglisch) == sAmpelWert2)
            {
                if (File.Exists(sAmpelGelbPfad))
                {
                    ws.Shapes.AddPicture(sAmpelGelbPfad, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, fBreite + 1, fHoehe + 1, (float)Convert.ToDouble(r.Height) * 2 - 1, (float)Convert.ToDouble(r.Height) * 2 - 1);
                }
            }
            else if (Zellentext(ws, iStart + 3 + 8, iSpColKurzBeschreibungBauEnglisch) == sAmpelWert3)
            {
                if (File.Exists(sAmpelGruenPfad))
                {
                    ws.Shapes.AddPicture(sAmpelGruenPfad, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, fBreite + 1, fHoehe + 1, (float)Convert.ToDouble(r.Height) * 2 - 1, (float)Convert.ToDouble(r.Height) * 2 - 1);
                }
            }
            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(iStart + 3 + 8, iSpColKurzBeschreibungBauEnglisch), System.Reflection.Missing.Value]);
            // Clears the code cell after the choice is made, so the printed notice shows the
            // picture in place of the number.
            r.Value2 = "";


            // The width of column 1 and the height of rows 1 to 4 give the left and top position
            // of the logo. That places it at row 5, column 2.
            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(1, iSpColPaare), SYVELIO.Excel.ZellenName(4, iSpColPaare)]);
            float fBreiteRaenderU = (float)Convert.ToDouble(r.Width);
            float fHoeheRaenderU = (float)Convert.ToDouble(r.Height);

            // The logo area is row 5 merged over columns 2 to 13. Its point width, minus fBreiteQ,
            // becomes the drawn logo width.
            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(5, iSpColPaare + 1), SYVELIO.Excel.ZellenName(5, iSpColDauer)]);
            r.Merge(Type.Missing);

            float fBreiteQ = 0;
            if (iMstart == 2)
            {
                // In the two-part layout, the width reduction depends on the width ratio of the
                // two logo parts. In the single-logo layout a fixed 1 point is subtracted.
                fBreiteQ = (float)(1.5 / (1 + fSeitenverhq));
            }
            else
            {
                fBreiteQ = 1;
            }

            float fBreiteRaender = (float)Convert.ToDouble(r.Width) - fBreiteQ;
            float fBreiteRaenderQ = 0;

            if (iMstart == 2)
            {
                fBreiteRaenderQ = (float)(fSeitenverRaendr * fBreiteRaender);
            }
            else
            {
                // The logo height follows from the chosen aspect ratio and the drawn width. For
                // example, with the default main logo ratio 0.405 and a width of 600 points,
                // fBreiteRaenderQ is about 243 points.
                fBreiteRaenderQ = (float)(fSeitenverho * fBreiteRaender);
            }
            // These two sizes are used only by the two-part logo placement below.
            float fBreiteRaenderQU = (float)(fSeitenverhq * fBreiteRaender);
            float fBreiteRaenderQUges = (float)(fSeitenverhu * fBreiteRaenderQU);

            int ifpxW = 0;
            // Counts the extra rows needed so that each logo row stays at most 400 points, below
            // Excel's 409-point row height limit. For example, 243 points gives 0 extra rows, 800
            // gives 1 and 900 gives 2, which is one less than the number of 400-point blocks
            // rounded up.
            for (float fW = fBreiteRaenderQ - 400f; fW > 0; fW -= 400f)
            {
                ifpxW++;
            }

            if (ifpxW > 0)
            {
                // The extra rows are inserted directly below row 5, so rows 5 to 5 + ifpxW hold
                // the logo. Everything below moves down by ifpxW, which is why the street rows
                // later use 6 + ifpxW and 7 + ifpxW.
                for (int i = 5; i <= 4 + ifpxW; i++)
                {
                    r = ((Range)ws.Rows[i]);
                    r.Insert(Excel.XlInsertShiftDirection.xlShiftDown, Type.Missing);
                }
            }

            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(5, iSpColPaare + 1), SYVELIO.Excel.ZellenName(5 + ifpxW, iSpColDauer)]);
            // The logo height is split evenly over the logo rows. For example, 900 points over 3
            // rows gives 300 points per row.
            r.RowHeight = fBreiteRaenderQ / (ifpxW + 1);
            r.Interior.Color = ColorTranslator.ToOle(Color.White);

            // In the two-part layout, part 1 is drawn at the logo position and part 2 directly to
            // its right. Otherwise the single logo is drawn at that position with the computed
            // width and height, and each picture is skipped if its file is missing.
            if (iMstart == 2)
            {
                if (File.Exists(sBLPfadTeil1))
                {
                    Shapes shapes = ws.Shapes;
                    shapes.AddPicture(sBLPfadTeil1, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, fBreiteRaenderU, fHoeheRaenderU, fBreiteRaender, fBreiteRaenderQ);
                }
                if (File.Exists(sBLPfadTeil2))
                {
                    Shapes shapes = ws.Shapes;
                    shapes.AddPicture(sBLPfadTeil2, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, fBreiteRaenderU + fBreiteRaender, fHoeheRaenderU, fBreiteRaenderQU, fBreiteRaenderQUges);
                }
            }
            else
            {
                if (File.Exists(sBLPfad))
                {
                    Shapes shapes = ws.Shapes;
                    shapes.AddPicture(sBLPfad, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, fBreiteRaenderU, fHoeheRaenderU, fBreiteRaender, fBreiteRaenderQ);
                }
            }

            float fgbB = 0;
            // The combined point width of columns 18 and 19, taken over the last two used rows,
            // becomes the width of the footer logo.
            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count - 1, iSpColDauer + 5), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, iSpColDauer + 6)]);
            fgbB = (float)Convert.ToDouble(r.Width);

            // Adds up character-unit column widths, over columns 1 to 13 in the two-part layout or
            // columns 1 to 10 otherwise. The resulting column width for column 14 is applied only
            // in the two-part layout.
            float fgbBreite = 0;
            if (iMstart == 2)
            {
                for (int i = 1; i <= iSpColDauer; i++)
                {
                    r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(1, i), SYVELIO.Excel.ZellenName(1, i)]);
                    fgbBreite = fgbBreite + (float)Convert.ToDouble(r.ColumnWidth);
                }
            }
            else
            {
                for (int i = 1; i <= iSpColDauer - 3; i++)
                {
                    r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(1, i), SYVELIO.Excel.ZellenName(1, i)]);
                    fgbBreite = fgbBreite + (float)Convert.ToDouble(r.ColumnWidth);
                }
            }

            float fgbBreiteU = 0;
            fgbBreiteU = (float)(fSeitenverhq * fgbBreite);

            if (iMstart == 2)
            {
                r = ((Range)ws.Columns[(iSpColDauer + 1)]);
                r.ColumnWidth = fgbBreiteU;
            }

            //Obviro Logo
            if (fgFusszeileObviroLogo)
            {
                // The footer picture is shown only when the flag is set and the file exists. The
                // code "&G" in RightFooter is what makes Excel print the assigned picture, and the
                // locked aspect ratio lets the height follow from the width fgbB.
                if (File.Exists(sFuelltext))
                {
                    ws.PageSetup.RightFooterPicture.Filename = sFuelltext;
                    ws.PageSetup.RightFooterPicture.LockAspectRatio = Microsoft.Office.Core.MsoTriState.msoTrue;
                    ws.PageSetup.RightFooterPicture.Width = fgbB;
                    ws.PageSetup.RightFooter = "&G";
                }
            }

            // Whitens column 13 over all used rows and the row just below the used range. A thick
            // dark turquoise frame is then drawn around columns 1 to 13 of every used row as the
            // outer border of the notice.
            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(1, iSpColDauer), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, iSpColDauer)]);
            r.Interior.Color = ColorTranslator.ToOle(Color.White);
            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count + 1, 1), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count + 1, iSpColDauer)]);
            r.Interior.Color = ColorTranslator.ToOle(Color.White);
            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(1, 1), SYVELIO.Excel.ZellenName(ws.UsedRange.Rows.Count, iSpColDauer)]);
            r.BorderAround2(Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous,
                Microsoft.Office.Interop.Excel.XlBorderWeight.xlThick,
                Microsoft.Office.Interop.Excel.XlColorIndex.xlColorIndexAutomatic,
                Type.Missing,
                Type.Missing);
            r.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].Color = System.Drawing.Color.DarkTurquoise;
            r.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeLeft].Color = System.Drawing.Color.DarkTurquoise;
            r.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeRight].Color = System.Drawing.Color.DarkTurquoise;
            r.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].Color = System.Drawing.Color.DarkTurquoise;

            // The street line goes in the first row below the logo rows, in large bold turquoise
            // text merged across columns 2 to 12. It stays empty when the street value is blank.
            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(6 + ifpxW, iSpColCodeBegriff), SYVELIO.Excel.ZellenName(6 + ifpxW, iSpColCodeBegriff)]);
            r.NumberFormat = "@";
            r.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
            r.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
            r.Font.Color = ColorTranslator.ToOle(Color.DarkTurquoise);
            r.Font.Bold = true;
            r.Cells.Font.Name = "Verdana";
            r.Cells.Font.Size = 24;
            if (!string.IsNullOrEmpty(sStrasse.Trim()))
            {
                r.Value2 = sStrasse;
            }

            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(6 + ifpxW, iSpColCodeBegriff), SYVELIO.Excel.ZellenName(6 + ifpxW, iSpColZeit1)]);
            r.NumberFormat = "@";
            r.Merge(Type.Missing);


            // The row below the street line gets the lighter blue styling and the same merge
            // across columns 2 to 12.
            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(7 + ifpxW, iSpColCodeBegriff), SYVELIO.Excel.ZellenName(7 + ifpxW, iSpColCodeBegriff)]);
            r.NumberFormat = "@";
            r.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
            r.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
            r.Font.Color = ColorTranslator.ToOle(Color.FromArgb(0, 176, 240));
            r.Font.Bold = true;
            r.Cells.Font.Name = "Verdana";
            r.Cells.Font.Size = 24;
            if (!string.IsNullOrEmpty(sStrasse.Trim()))
            {
                r.Value2 = sStrasse;
            }
            r.Value2 = "";

            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(7 + ifpxW, iSpColCodeBegriff), SYVELIO.Excel.ZellenName(7 + ifpxW, iSpColZeit1)]);
            r.NumberFormat = "@";
            r.Merge(Type.Missing);

            // Selects B8 so that Excel opens with that cell active.
            r = ((Range)ws.Range[SYVELIO.Excel.ZellenName(8, 2), SYVELIO.Excel.ZellenName(8, 2)]);
            r.Activate();

            if (!string.IsNullOrEmpty(sParStext))
            {
                ws.PageSetup.CenterHeader = sParStext;
            }

            //fusszeile Seiten
            if (fgFusszeileSeiten)
            {
                // "&P" and "&N" are Excel header/footer codes for the current page number and the
                // total page count, and "&D" below prints the current date.
                ws.PageSetup.CenterFooter = "Seite &P von &N";
            }

            // Kopfzeile Datum
            if (fgKopfzeileDatum)
            {
                ws.PageSetup.RightHeader = "&D";
            }

            //Orientierung
            ws.PageSetup.Zoom = false;
            ws.PageSetup.FitToPagesWide = 1;
            string sOrientierung = "";
            m_FormHaupt.GibParAllg("Baustelle > Export > Orientierung", ref sOrientierung, false);
            // Only "1" selects portrait. Any other value, including an empty or unreadable
            // parameter, gives landscape.
            if (sOrientierung.ToUpper().Trim() == "1")
            {
                ws.PageSetup.Orientation = XlPageOrientation.xlPortrait;
            }
            else
            {
                ws.PageSetup.Orientation = XlPageOrientation.xlLandscape;
            }
            //Papiergröße
            string sPapiergroesse = "";
            m_FormHaupt.GibParAllg("Baustelle > Export > Papiergröße", ref sPapiergroesse, false);
            try
            {
                // Values other than A3, A4, A5, B4 and B5 fall back to A4. If Excel rejects the
                // size, for example because the printer does not support it, a message is shown
                // and A4 is set instead.
                if (sPapiergroesse.ToUpper().Trim() == "A3")
                {
                    ws.PageSetup.PaperSize = XlPaperSize.xlPaperA3;
                }
                else if (sPapiergroesse.ToUpper().Trim() == "A4")
                {
                    ws.PageSetup.PaperSize = XlPaperSize.xlPaperA4;
                }
                else if (sPapiergroesse.ToUpper().Trim() == "A5")
                {
                    ws.PageSetup.PaperSize = XlPaperSize.xlPaperA5;
                }
                else if (sPapiergroesse.ToUpper().Trim() == "B4")
                {
                    ws.PageSetup.PaperSize = XlPaperSize.xlPaperB4;
                }
                else if (sPapiergroesse.ToUpper().Trim() == "B5")
                {
                    ws.PageSetup.PaperSize = XlPaperSize.xlPaperB5;
                }
                else
                {
                    ws.PageSetup.PaperSize = XlPaperSize.xlPaperA4;
                }
            }
            catch (Exception)
            {
                SYVELIO.MeldungsFenster.Zeigen(String.Format("Es war nicht möglich die Papiergröße auf {0} zu setzen!", sPapiergroesse));
                ws.PageSetup.PaperSize = XlPaperSize.xlPaperA4;
            }


            // Excel is made visible with its window ending maximized. The workbook stays open
            // there after the method returns.
            oXL.Visible = true;
            oXL.ActiveWindow.WindowState = Microsoft.Office.Interop.Excel.XlWindowState.xlMinimized;
            oXL.ActiveWindow.WindowState = Microsoft.Office.Interop.Excel.XlWindowState.xlMaximized;

            // Tries to delete a file with the raw file's name and an .xls extension. Any error,
            // including a missing file, is ignored.
            String sDateiPfadAlt = Path.ChangeExtension(xlsWksht.AusExcelPfad, "xls");
            try
            {
                File.Delete(sDateiPfadAlt);
            }
            catch (Exception)
            {
            }

            FileInfo pfadInfo = new FileInfo(xlsWksht.AusExcelPfad);

            String sDateiPfad = "";
            String sPath = sPfad;
            // An empty result from GibExportPfad means the final file is saved in the folder of
            // the raw file.
            if (string.IsNullOrEmpty(sPath.Trim()))
            {
                sPath = pfadInfo.DirectoryName;
            }
            // The name holds the id and the current time, with two-digit month, day, hour, minute
            // and second, for example "(UDV_Export)_(Baustelle)_(ID_4711)_…". The id is inserted
            // as read from the sheet.
            String sFileName1 = string.Format("(UDV_Export)_(Baustelle)_(ID_{0})_{1}-{2:00}-{3:00}_{4:00}-{5:00}-{6:00}", sID, DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
            String sFileName2 = "";

            if (m_ExcelType == "xlsx")
            {
                String sFileDatei = ".xlsx";
                sDateiPfad = Path.Combine(sPath, sFileName1 + sFileName2 + sFileDatei);
                int i = 1;
                // If the name is taken, suffixes _01, _02 and so on are tried until no file with
                // that name exists, so an earlier export is never overwritten by name.
                while (File.Exists(sDateiPfad))
                {
                    sFileName2 = string.Format("_{0}", i.ToString("00"));
                    sDateiPfad = Path.Combine(sPath, sFileName1 + sFileName2 + sFileDatei);
                    i++;
                }
                try
                {
                    // Saves in the Open XML format to the unique path. A failure only shows a
                    // message, and the method still deletes the raw file and returns true.
                    wb.SaveAs(sDateiPfad, Microsoft.Office.Interop.Excel.XlFileFormat.xlOpenXMLWorkbook, Type.Missing,
                        Type.Missing, false, false, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange,
                        Microsoft.Office.Interop.Excel.XlSaveConflictResolution.xlUserResolution, true, Type.Missing, Type.Missing, Type.Missing);
                }
                catch (Exception)
                {
                    SYVELIO.MeldungsFenster.Zeigen("Datei konnte nicht temporär gespeichert werden. Dies könnte daran liegen, dass eine Datei mit gleichem Namen existiert, die nicht überschrieben werden kann.");
                }
            }
            else
            {
                String sFileDatei = ".xls";
                sDateiPfad = Path.Combine(sPath, sFileName1 + sFileName2 + sFileDatei);
                int i = 1;
                while (File.Exists(sDateiPfad))
                {
                    sFileName2 = string.Format("_{0}", i.ToString("00"));
                    sDateiPfad = Path.Combine(sPath, sFileName1 + sFileName2 + sFileDatei);
                    i++;
                }
                try
                {
                    // This branch covers every m_ExcelType other than "xlsx" and saves in the
                    // Excel 5 format with the .xls extension.
                    wb.SaveAs(sDateiPfad, Microsoft.Office.Interop.Excel.XlFileFormat.xlExcel5, Type.Missing,
                        Type.Missing, Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                }
                catch (Exception)
                {
                    SYVELIO.MeldungsFenster.Zeigen("Datei konnte nicht temporär gespeichert werden. Dies könnte daran liegen, dass eine Datei mit gleichem Namen existiert, die nicht überschrieben werden kann.");
                }
            }

            try
            {
                // The raw file is deleted after SaveAs, which moves the open workbook to the new
                // path. Any deletion error is ignored.
                File.Delete(xlsWksht.AusExcelPfad);
            }
            catch (Exception)
            {
            }

            // Reaching this point always returns true, even when saving failed above.
            return true;
        }

        /// <summary>
        /// Checks the selection, resolves the configured id column and reads the id from the
        /// selected row before calling Export. Each failed check shows a message and returns false
        /// without starting Excel.
        /// </summary>
        public bool Ausfuehren()
        {
            System.Windows.Forms.DataGridViewSelectedRowCollection sRows = m_FormHaupt.m_DataGrid.SelectedRows;
            // Exactly one selected row is required. Zero rows and a multi-selection are both
            // rejected.
            if (sRows.Count != 1)
            {
                SYVELIO.MeldungsFenster.Zeigen("Bitte wählen Sie genau einen Datensatz!");
                return false;
            }            

            string sIDSpaltenName = GibIDSpaltenName();

            if (string.IsNullOrEmpty(sIDSpaltenName.Trim()))
            {
                SYVELIO.MeldungsFenster.Zeigen(String.Format("Ungültiger Spaltenname!"));
                return false;
            }

            // Passing true makes SpaltenIndex show its own translated message on failure, in
            // addition to the message shown below.
            int spIndex = SpaltenIndex(m_FormHaupt.m_DataGrid, sIDSpaltenName, true);

            if (spIndex == -1)
            {
                SYVELIO.MeldungsFenster.Zeigen(String.Format("kann Spalte '{0}' nicht finden!", sIDSpaltenName));
                return false;
            }

            // The id is the selected row's cell in the matched column, as text. A blank id is
            // rejected below before any query runs.
            string sId = sRows[0].Cells[spIndex].Value.ToString();

            if (string.IsNullOrEmpty(sId.Trim()))
            {
                SYVELIO.MeldungsFenster.Zeigen(String.Format("Ungültige Id!"));
                return false;
            }

            // Export's result is passed on unchanged, so false here can also mean an empty SQL
            // parameter or a raw sheet that could not be created.
            return Export(sId);
        }
    }
}
