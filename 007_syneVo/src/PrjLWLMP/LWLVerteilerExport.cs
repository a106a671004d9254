/*
 * Builds one formatted Excel report per record key and can also file it, with a PDF copy, into a
 * document database. Ausfuehren reads the shared settings into fields and collects keys from the
 * selected grid rows unless m_Ids was filled beforehand. It then calls Export for each key in
 * order and stops at the first false result. Export runs the parameterised SQL into a temporary
 * workbook, reshapes it through Excel interop into column blocks, title rows and a clip grid
 * chosen by Norm, then saves it. With document import on, DokuDBVerbindungHerstellen must open
 * m_DBDoku first, because InDokuVwgUebertragen and HoleDateinamen query it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Configuration;
using SYVELIO;
using syneVo;
using Microsoft.Office.Interop.Excel;
using System.Windows.Forms;

namespace PrjLWLMP
{
    /// <summary>
    /// One instance serves one run. The constructor fixes the log file name and the Excel file
    /// type. The public m_Ids list decides in Ausfuehren whether keys come from an external caller
    /// or from the grid selection.
    /// </summary>
    public class LWLVerteilerExport
    {
        #region privVar
        /// <summary>
        /// Referenz des zentralen Protokolls
        /// </summary>
        private SYVELIO.Log m_Log;

        /// <summary>
        /// Pfad zur Log-Datei
        /// </summary>
        private string m_LogDatei;

        /// <summary>
        /// Flag, ob LogDatei angezeigt werden soll --> am Ende der Verarbeitung
        /// </summary>
        private bool m_fgZeigeLog;

        /// <summary>
        /// Flag, ob Log-Datei angezeigt wurde --> nicht doppelt anzeigen
        /// </summary>
        private bool m_fgLogAngezeigt;

        /// <summary>
        /// Zeitpunkt der Konstruktion
        /// </summary>
        private string m_Zeitpunkt;

        /// <summary>
        /// DB-Zugriff
        /// </summary>
        private SYVELIO.DB m_DBDoku;

        /// <summary>
        /// Jet-Provider: wird abhängig von System automatisch ermittelt
        /// </summary>
        private string m_JetProvider = "Provider=Microsoft.Jet.OLEDB.4.0";

        /// <summary>
        /// Pfad zur Parameter-Datenbank
        /// </summary>
        private string m_MDBParaPfad;

        /// <summary>
        /// Dokumenten-Ordner
        /// </summary>
        private string m_DokuVwgOrdner;

        /// <summary>
        /// Pfad zur Dokumenten-Datenbank
        /// </summary>
        private string m_DokuVwgMdb;

        /// <summary>
        /// Pfad des Programmes
        /// </summary>
        private string m_ProgPfad;

        /// <summary>
        /// gesetzt falls ein Fehler aufgetreten ist
        /// </summary>
        private bool m_fgFehlerVorhanden;

        /// <summary>
        /// Referenz auf FormHaupt
        /// </summary>
        private FormHaupt m_FormHaupt;

        /// <summary>
        /// der SQL-String
        /// </summary>
        private string m_SQL;

        /// <summary>
        /// type of excel file
        /// </summary>
        private string m_ExcelType;

        /// <summary>
        /// Target folder for the saved report copy, set once per run by Ausfuehren from
        /// GibExportPfad. An empty or nonexistent folder means Export writes no copy there and only
        /// files the document copies, if any.
        /// </summary>
        private string m_ExcelPfadNeu;

        /// <summary>
        /// Customer name that Export writes into the merged first title row of every report.
        /// </summary>
        private string m_Kunde;

        /// <summary>
        /// First shading color for alternating Verband groups. White is also the fallback of
        /// GibSchattierung1, and shading only runs when this or m_Farbe2 differs from white.
        /// </summary>
        private System.Drawing.Color m_Farbe1;

        /// <summary>
        /// Second shading color. Export swaps it with m_Farbe1 each time the Verband value changes
        /// from one data row to the next.
        /// </summary>
        private System.Drawing.Color m_Farbe2;

        /// <summary>
        /// Fill color for the column header row. White, the fallback for a missing or bad
        /// parameter, leaves the header unfilled.
        /// </summary>
        private System.Drawing.Color m_FarbeUeberschrift;

        /// <summary>
        /// Raw text of the UNI4 version parameter. For Norm "UNI 4", empty, whitespace or "1"
        /// selects the fixed clip grid, and "2" selects the alternate layout with eight extra title
        /// rows.
        /// </summary>
        private string m_Uni4Version;

        /// <summary>
        /// Width applied to every used column, clamped to 3..20 by GibSpaltenbreite. Values below 5
        /// switch several header labels to short forms, values below 4 shorten more of them, and
        /// both thresholds can force a two-line header.
        /// </summary>
        private int m_Spaltenbreite;

        /// <summary>
        /// Recomputed at the start of each Export call. It is true when the width is below 4, or
        /// below 5 while the Mantelfarbe block exists. In that case the header becomes a group row
        /// plus a detail row.
        /// </summary>
        private bool m_UeberschriftZweizeilig;

        /// <summary>
        /// True when reports are also saved into the document folder and registered in T_Dokumente.
        /// Ausfuehren sets it, and Export, GibExportPfad and the key collection all branch on it.
        /// </summary>
        private bool m_fgDokuImport;

        /// <summary>
        /// Stays true until Ausfuehren finds m_Ids empty. While true, no selection is read, no
        /// final message is shown and the grid is not refreshed, so the keys must already be in
        /// m_Ids.
        /// </summary>
        private bool m_fgExtern;

        /// <summary>
        /// When false, InDokuVwgUebertragen deletes the earlier generated T_Dokumente rows and
        /// their files for the same key before adding the new ones.
        /// </summary>
        private bool m_fgDateienBehalten;

        /// <summary>
        /// Whether an Excel copy is saved into the document folder and registered. The Formate
        /// parameter "1" turns it off, and it is only read in document-import paths.
        /// </summary>
        private bool m_fgExcel;

        /// <summary>
        /// Whether a PDF copy is exported into the document folder and registered. The Formate
        /// parameter "0" turns it off, and it is only read in document-import paths.
        /// </summary>
        private bool m_fgPDF;

        /// <summary>
        /// Keys to export, one ExportObjekt each. A caller may fill it before Ausfuehren; otherwise
        /// Ausfuehren appends one entry per selected grid row.
        /// </summary>
        public List<ExportObjekt> m_Ids;
        #endregion

        #region Konstruktors
        /// <summary>
        /// Konstruktor - Parameterübergabe
        /// </summary>
        /// <param name="FormHaupt">Referenz auf FormHaupt</param>
        public LWLVerteilerExport(FormHaupt FormHaupt)
        {
            // Infos aus FormHaupt,UDVLib
            m_FormHaupt = FormHaupt;

            // Zeitpunkt bestimmen
            m_Zeitpunkt = String.Format("{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);

            // Log-Datei
            m_LogDatei = Path.Combine(Path.GetTempPath(), String.Format("LWLMP_VerteilerExcelExport_LOG_{0}.log", m_Zeitpunkt));
            // The log file lives in the temp folder. Its name carries m_Zeitpunkt, formatted as
            // year-month-day_hour-minute-second with two-digit parts, so runs started in different
            // seconds write separate logs. The log is opened at level Info.
            m_Log = new Log(m_LogDatei, Log.Stufe.Info);

            // Fehler-Flag setzen
            m_fgZeigeLog = false;
            // m_fgLogAngezeigt lets OeffneLog open the log in Notepad at most once per instance.
            m_fgLogAngezeigt = false;

            // Jet-Provider
            OleDbDienste.GibJetOleDbProvider(out m_JetProvider);

            // Pfad zur parameter-DB bestimmen:
            // Nach mdb-Datei suchen
            string AktuellerOrdner = Directory.GetCurrentDirectory();
            m_ProgPfad = Assembly.GetExecutingAssembly().Location;
            // A current directory whose path contains "cvUDV" anywhere (case-sensitive substring)
            // is taken as the parameter folder itself. Otherwise the database is expected in a
            // cvUDV subfolder. Example: current directory X\cvUDV\bin gives X\cvUDV\bin\cvUDV.mdb,
            // while X\bin gives X\bin\cvUDV\cvUDV.mdb.
            if (AktuellerOrdner.Contains("cvUDV"))
            {
                m_MDBParaPfad = Path.Combine(Directory.GetCurrentDirectory(), "cvUDV.mdb");
            }
            else
            {
                m_MDBParaPfad = Path.Combine(Directory.GetCurrentDirectory(), "cvUDV", "cvUDV.mdb");
            }

            // ggf. loggen
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Info, "        \t  MDB Pfad: " + m_MDBParaPfad);
            }

            // Cleared here. Later it is set by any failed export, save or registration step, and
            // Ausfuehren returns its negation.
            m_fgFehlerVorhanden = false;

            // excel type
            m_ExcelType = "";
            // ExcelVersionBestimmen sets m_ExcelType to xls or xlsx from the registry. When it
            // reports failure, xls is used, so Export takes the older save format.
            if (!ExcelVersionBestimmen())
            {
                m_ExcelType = "xls";
            }

            // Defaults until Ausfuehren reads the parameters: no document import, old documents
            // replaced, and both Excel and PDF copies filed.
            m_UeberschriftZweizeilig = false;
            m_fgDokuImport = false;
            m_fgDateienBehalten = false;
            m_fgExcel = true;
            m_fgPDF = true;

            m_Ids = new List<ExportObjekt>();
            // Assumes an external caller until Ausfuehren sees an empty m_Ids.
            m_fgExtern = true;
        }
        #endregion

        #region privFunk

        /// <summary>
        /// returns SQL-String from parameter
        /// </summary>
        private string SQL(string MutterId)
        {
            string Para = "";
            // A failed parameter lookup returns an empty string. Export treats that as an invalid
            // SQL and shows a message instead of exporting.
            if (!m_FormHaupt.GibParAllg("LWL Verteiler > Excel-Export > SQL", ref Para, false))
            {
                // SQL aus Parametertabelle ist leer
                return "";
            }

            // Every "^MutterId" in the parameter text is replaced by the key with single quotes
            // doubled, e.g. key A'7 becomes A''7. Any quotes around the placeholder must come from
            // the parameter text, since none are added here.
            return Para.Replace("^MutterId", SQLText(MutterId));
        }

        /// <summary>
        /// maskiert Hochkommas für SQL-Textwerte
        /// </summary>
        private string SQLText(string Wert)
        {
            // A null value becomes an empty string so callers can still format their statement.
            if (Wert == null)
            {
                return "";
            }

            // Doubling each quote keeps the value inside a single-quoted SQL literal, e.g. d'Ort
            // becomes d''Ort.
            return Wert.Replace("'", "''");
        }

        /// <summary>
        /// Reads the first shading color either as "R,G,B" or as a color name. Every missing,
        /// blank, unparsable or out-of-range value yields white, which Export reads as "no shading"
        /// for this color.
        /// </summary>
        private System.Drawing.Color GibSchattierung1()
        {
            string ParaKey = "LWL Verteiler > Excel-Export > Schattierung 1";
            string Para = "";
            System.Drawing.Color Farbe = System.Drawing.Color.White;

            if (!m_FormHaupt.GibParAllg(ParaKey, ref Para, false))
            {
                // für Para wurde kein Wert gefunden
                return System.Drawing.Color.White;
            }

            if (string.IsNullOrEmpty(Para.Trim()))
            {
                // Leerer Wert
                return System.Drawing.Color.White;
            }

            // A comma selects the numeric form, and only the first three parts are read.
            // int.TryParse accepts surrounding spaces, so "200, 230, 255" gives
            // Color.FromArgb(200, 230, 255).
            if (Para.Contains(","))
            {
                // wort+wort aufteilen
                string[] WortTeile = Para.Split(new Char[] { ',' });
                int T1 = 0;
                int T2 = 0;
                int T3 = 0;

                if (!int.TryParse(WortTeile[0], out T1))
                {
                    return System.Drawing.Color.White;
                }
                if (!int.TryParse(WortTeile[1], out T2))
                {
                    return System.Drawing.Color.White;
                }
                if (!int.TryParse(WortTeile[2], out T3))
                {
                    return System.Drawing.Color.White;
                }

                // Each component must lie in 0..255. A value such as 256 returns white here
                // instead of reaching FromArgb, which throws for components outside that range.
                if (T1 > 255 || T1 < 0)
                {
                    return System.Drawing.Color.White;
                }
                if (T2 > 255 || T2 < 0)
                {
                    return System.Drawing.Color.White;
                }
                if (T3 > 255 || T3 < 0)
                {
                    return System.Drawing.Color.White;
                }

                return System.Drawing.Color.FromArgb(T1, T2, T3);
            }
            else
            {
                // Without a comma, the text is passed to Color.FromName, e.g. "LightGray". An
                // exception there also falls back to white.
                try
                {
                    Farbe = System.Drawing.Color.FromName(Para);
                }
                catch (Exception)
                {
                    return System.Drawing.Color.White;
                }
            }

            return Farbe;
        }

        /// <summary>
        /// Same parsing and white fallback as GibSchattierung1, for the second shading color that
        /// alternates with the first per Verband group.
        /// </summary>
        private System.Drawing.Color GibSchattierung2()
        {
            string ParaKey = "LWL Verteiler > Excel-Export > Schattierung 2";
            string Para = "";
            System.Drawing.Color Farbe = System.Drawing.Color.White;

            if (!m_FormHaupt.GibParAllg(ParaKey, ref Para, false))
            {
                // für Para wurde kein Wert gefunden
                return System.Drawing.Color.White;
            }

            if (string.IsNullOrEmpty(Para.Trim()))
            {
                // Leerer Wert
                return System.Drawing.Color.White;
            }

            if (Para.Contains(","))
            {
                // wort+wort aufteilen
                string[] WortTeile = Para.Split(new Char[] { ',' });
                int T1 = 0;
                int T2 = 0;
                int T3 = 0;

                if (!int.TryParse(WortTeile[0], out T1))
                {
                    return System.Drawing.Color.White;
                }
                if (!int.TryParse(WortTeile[1], out T2))
                {
                    return System.Drawing.Color.White;
                }
                if (!int.TryParse(WortTeile[2], out T3))
                {
                    return System.Drawing.Color.White;
                }

                if (T1 > 255 || T1 < 0)
                {
                    return System.Drawing.Color.White;
                }
                if (T2 > 255 || T2 < 0)
                {
                    return System.Drawing.Color.White;
                }
                if (T3 > 255 || T3 < 0)
                {
                    return System.Drawing.Color.White;
                }

                return System.Drawing.Color.FromArgb(T1, T2, T3);
            }
            else
            {
                try
                {
                    Farbe = System.Drawing.Color.FromName(Para);
                }
                catch (Exception)
                {
                    return System.Drawing.Color.White;
                }
            }

            return Farbe;
        }

        /// <summary>
        /// Same parsing and white fallback as GibSchattierung1, for the header row fill. White
        /// means the header row keeps no fill.
        /// </summary>
        private System.Drawing.Color GibUeberschriftFarbe()
        {
            string ParaKey = "LWL Verteiler > Excel-Export > Überschriftenfarbe";
            string Para = "";
            System.Drawing.Color Farbe = System.Drawing.Color.White;

            if (!m_FormHaupt.GibParAllg(ParaKey, ref Para, false))
            {
                // für Para wurde kein Wert gefunden
                return System.Drawing.Color.White;
            }

            if (string.IsNullOrEmpty(Para.Trim()))
            {
                // Leerer Wert
                return System.Drawing.Color.White;
            }

            if (Para.Contains(","))
            {
                // wort+wort aufteilen
                string[] WortTeile = Para.Split(new Char[] { ',' });
                int T1 = 0;
                int T2 = 0;
                int T3 = 0;

                if (!int.TryParse(WortTeile[0], out T1))
                {
                    return System.Drawing.Color.White;
                }
                if (!int.TryParse(WortTeile[1], out T2))
                {
                    return System.Drawing.Color.White;
                }
                if (!int.TryParse(WortTeile[2], out T3))
                {
                    return System.Drawing.Color.White;
                }

                if (T1 > 255 || T1 < 0)
                {
                    return System.Drawing.Color.White;
                }
                if (T2 > 255 || T2 < 0)
                {
                    return System.Drawing.Color.White;
                }
                if (T3 > 255 || T3 < 0)
                {
                    return System.Drawing.Color.White;
                }

                return System.Drawing.Color.FromArgb(T1, T2, T3);
            }
            else
            {
                try
                {
                    Farbe = System.Drawing.Color.FromName(Para);
                }
                catch (Exception)
                {
                    return System.Drawing.Color.White;
                }
            }

            return Farbe;
        }

        private string GibKunde()
        {
            string ParaKey = "Kunde > Name";
            string Para = "";

            // The result of GibParAllg is ignored. Whatever Para holds afterwards, starting from
            // an empty string, becomes the customer title.
            m_FormHaupt.GibParAllg(ParaKey, ref Para, false);

            return Para;
        }

        private string GibUNI4Version()
        {
            string ParaKey = "LWL Verteiler > Excel-Export > UNI4 Version";
            string Para = "";

            // Returned untrimmed. Export trims it before comparing with "1" and "2".
            m_FormHaupt.GibParAllg(ParaKey, ref Para, false);
            return Para;
        }

        /// <summary>
        /// Returns the column width: 5 when the parameter is missing, blank or not an integer,
        /// otherwise the value clamped to 3..20. Examples: "25" gives 20, "2" gives 3, "abc" gives
        /// 5, "8" gives 8.
        /// </summary>
        private int GibSpaltenbreite()
        {
            string ParaKey = "LWL Verteiler > Excel-Export > Spaltenbreite";
            string Para = "";
            int Spaltenbreite = 3;

            if (!m_FormHaupt.GibParAllg(ParaKey, ref Para, false))
            {
                // für Para wurde kein Wert gefunden
                return 5;
            }
            if (string.IsNullOrEmpty(Para.Trim()))
            {
                // Leerer Wert
                return 5;
            }

            if (!int.TryParse(Para, out Spaltenbreite))
            {
                return 5;
            }

            if (Spaltenbreite > 20)
            {
                return 20;
            }

            if (Spaltenbreite < 3)
            {
                return 3;
            }

            return Spaltenbreite;
        }

        /// <summary>
        /// Treats exactly "1", "ja" or "true" in any letter case as true. Any other text, including
        /// values with surrounding spaces, gives false. Para starts as "0", so an untouched value
        /// is false.
        /// </summary>
        private bool GibParaMRVTyp()
        {
            string ParaKey = "LWL Verteiler > Excel-Export > MRV Typ anzeigen";
            string Para = "0";

            m_FormHaupt.GibParAllg(ParaKey, ref Para, false);

            if (Para == "1" || Para.ToUpper() == "JA" || Para.ToUpper() == "TRUE")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same yes/no reading as GibParaMRVTyp, for the Mantelfarbe display parameter.
        /// </summary>
        private bool GibParaMRVMantelfarbe()
        {
            string ParaKey = "LWL Verteiler > Excel-Export > MRV Mantelfarbe anzeigen";
            string Para = "0";

            m_FormHaupt.GibParAllg(ParaKey, ref Para, false);

            if (Para == "1" || Para.ToUpper() == "JA" || Para.ToUpper() == "TRUE")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Chooses the folder for the report copy. Without document import, a missing, blank or
        /// nonexistent folder falls back to the temp folder, so a copy is always attempted. With
        /// document import, those cases give an empty string, and Export then saves only the
        /// document copies.
        /// </summary>
        private string GibExportPfad()
        {
            string Pfad = "";

            if (!m_fgDokuImport)
            {
                if (!m_FormHaupt.GibParAllg("LWL Verteiler > Excel-Export > Pfad", ref Pfad, false))
                {
                    // Pfad ist nicht gesetzt --> temp-Ordner
                    return Path.GetTempPath();
                }

                if (string.IsNullOrEmpty(Pfad.Trim()))
                {
                    // Pfad ist nicht gesetzt --> temp-Ordner
                    return Path.GetTempPath();
                }

                // A relative value is resolved against the folder of the main form's parameter
                // database. Path.Combine returns the value unchanged when it is already rooted, so
                // an absolute path also passes the relative check.
                string RelPfad = Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), Pfad);

                if (string.IsNullOrEmpty(Pfad))
                {
                    // Ordner ist leer
                    return "";
                }

                if (Directory.Exists(RelPfad))
                {
                    // Ordner ist relativ vorhanden
                    return RelPfad;
                }

                if (Directory.Exists(Pfad))
                {
                    // Ordner ist absolut vorhanden
                    return Pfad;
                }

                // Ordner ist nicht vorhanden --> temp-Ordner
                return Path.GetTempPath();
            }
            else // dokuimport --> extern
            {
                // In document-import mode a missing parameter gives an empty path instead of the
                // temp folder. That empty path is what stops Export from writing a separate copy.
                if (!m_FormHaupt.GibParAllg("LWL Verteiler > Excel-Export > Pfad", ref Pfad, false))
                {
                    // Pfad ist nicht gesetzt --> Leerstring
                    return "";
                }

                string RelPfad = Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), Pfad);

                if (string.IsNullOrEmpty(Pfad))
                {
                    // Ordner ist leer
                    return "";
                }

                if (Directory.Exists(RelPfad))
                {
                    // Ordner ist relativ vorhanden
                    return RelPfad;
                }

                if (Directory.Exists(Pfad))
                {
                    // Ordner ist absolut vorhanden
                    return Pfad;
                }

                // Ordner ist nicht vorhanden --> Leerstring
                return "";
            }
        }

        /// <summary>
        /// Returns the raw parameter text. Ausfuehren turns it into m_fgDokuImport by accepting
        /// "1", "ja" or "true" after trimming, in any case.
        /// </summary>
        private string GibfgDokuImport()
        {
            string Para = "";
            m_FormHaupt.GibParAllg("LWL Verteiler > Excel-Export > Import in DokuVwg", ref Para, false);
            return Para;
        }

        /// <summary>
        /// Returns the raw parameter text. Ausfuehren sets m_fgDateienBehalten for trimmed "1",
        /// "ja" or "true" in any case, which keeps earlier documents instead of replacing them.
        /// </summary>
        private string GibfgDateienBehalten()
        {
            string Para = "";
            m_FormHaupt.GibParAllg("LWL Verteiler > Excel-Export > Alte Exporte behalten", ref Para, false);
            return Para;
        }

        /// <summary>
        /// Returns the raw Formate text. Ausfuehren maps trimmed "0" to Excel only, "1" to PDF
        /// only, and anything else, including empty, to both.
        /// </summary>
        private string GibfgFormate()
        {
            string Para = "";
            m_FormHaupt.GibParAllg("LWL Verteiler > Excel-Export > Formate", ref Para, false);
            return Para;
        }

        /// <summary>
        /// Finds the index of the first column in the main form's grid whose header matches
        /// SpaltenName, or the value m_Dol.Ueb returns for it, ignoring case. The match is a
        /// regular-expression search, so the header only needs to contain the name: "ENUM" also
        /// matches "ENUM_ALT". Returns -1 when the name is empty or nothing matches, and shows a
        /// message first when fgFlrMdg is set.
        /// </summary>
        private int SpaltenIndex(DataGridView dgv, string SpaltenName, bool fgFlrMdg)
        {
            {
                if (string.IsNullOrEmpty(SpaltenName))
                {
                    return -1;
                }

                int SpaltenIndex = -1;

                foreach (DataGridViewColumn Zeile in m_FormHaupt.m_DataGrid.Columns)
                {
                    if (Regex.IsMatch(Zeile.HeaderText, SpaltenName + "|" + m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName), RegexOptions.IgnoreCase))
                    {
                        SpaltenIndex = Zeile.Index;
                        break;
                    }
                }

                if (SpaltenIndex == -1)
                {
                    // wir haben die Spalte nicht gefunden --> MessageBox()
                    if (fgFlrMdg)
                    {
                        MeldungsFenster.Zeigen(String.Format(m_FormHaupt.m_Dol.Ueb("UDV", "kann Spalte '{0}' nicht finden!"), m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName)));
                    }

                    return -1;
                }
                else
                {
                    return SpaltenIndex;
                }
            }
        }

        /// <summary>
        /// Returns the text of the cell at row i, column j, as addressed through Excel.ZellenName.
        /// An empty cell has a null Value2 whose ToString throws, so empty cells and read errors
        /// both give an empty string, which the header probes in Export rely on.
        /// </summary>
        private string Zellentext(Worksheet ws, int i, int j)
        {
            try
            {
                Range WBZelle = (Range)ws.Range[Excel.ZellenName(i, j), Missing.Value];

                return WBZelle.Value2.ToString();
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Excel version bestimmen
        /// </summary>
        private bool ExcelVersionBestimmen()
        {
            // Reads the default value of HKEY_CLASSES_ROOT\Excel.Application\CurVer, e.g.
            // "Excel.Application.16", and strips the prefix to get the version number. Returns
            // false without setting a type when the key is missing or reading throws.
            try
            {
                Microsoft.Win32.RegistryKey ExcelKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("Excel.Application\\CurVer");
                if (ExcelKey == null)
                {
                    return false;
                }

                int ExcelVModel = IntAusString(ExcelKey.GetValue("").ToString().Replace("Excel.Application.", "").Trim());
                if (ExcelVModel == int.MinValue)
                {
                    return false;
                }

                // Version 12 and above save as xlsx, lower versions as xls. Example: 11 gives xls,
                // 16 gives xlsx.
                if (ExcelVModel < 12)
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
        /// Parses s as a decimal integer, e.g. "16" gives 16.
        /// </summary>
        private int IntAusString(string s)
        {
            int ret = int.MinValue;
            int.TryParse(s, out ret);

            return ret;
        }
        #endregion

        #region pubFunk

        /// <summary>
        /// Runs the whole export. It reads the parameters once into fields, resolves the key list,
        /// and calls Export per key with a progress bar. It finally closes connections, shows the
        /// log on errors and returns true only when no step set m_fgFehlerVorhanden.
        /// </summary>
        public bool Ausfuehren()
        {
            bool fgEinerAusgewaehlt = false;

            // parameter
            m_Kunde = GibKunde();
            // The color, width and version fields are shared with Export, which reads them for
            // every key instead of querying the parameters again.
            m_Farbe1 = GibSchattierung1();
            m_Farbe2 = GibSchattierung2();
            m_FarbeUeberschrift = GibUeberschriftFarbe();
            m_Uni4Version = GibUNI4Version();
            m_Spaltenbreite = GibSpaltenbreite();
            string fgDateienBehalten = GibfgDateienBehalten();
            string fgFormate = GibfgFormate();

            // dokuvwg paras
            string fgDokuImport = GibfgDokuImport();
            // Trimmed "1", "ja" or "true" in any case enables document import. Any other value
            // leaves the flag as before, which is false after construction.
            if (fgDokuImport.Trim() == "1" || fgDokuImport.Trim().ToUpper() == "JA" || fgDokuImport.Trim().ToUpper() == "TRUE")
            {
                m_fgDokuImport = true;
            }
            if (fgDateienBehalten.Trim() == "1" || fgDateienBehalten.Trim().ToUpper() == "JA" || fgDateienBehalten.Trim().ToUpper() == "TRUE")
            {
                m_fgDateienBehalten = true;
            }

            // Formate only matters when filing into the document folder, because m_fgExcel and
            // m_fgPDF are read only in the document-import branches of Export and in
            // InDokuVwgUebertragen.
            if (fgFormate.Trim() == "0")
            {
                m_fgExcel = true;
                m_fgPDF = false;
            }
            else if (fgFormate.Trim() == "1")
            {
                m_fgExcel = false;
                m_fgPDF = true;
            }
            else
            {
                m_fgExcel = true;
                m_fgPDF = true;
            }

            // An empty m_Ids means an interactive start. Keys then come from the selected grid
            // rows, and this run shows messages and refreshes the grid at the end.
            if (m_Ids.Count < 1)
            {
                // nicht extern gestartet

                // ggf. betroffene DS bestimmen
                m_fgExtern = false;
                DataGridViewSelectedRowCollection dsrcDataRows = m_FormHaupt.m_DataGrid.SelectedRows;

                // With nothing selected, the user is asked to choose at least one record and
                // nothing is exported.
                if (dsrcDataRows.Count < 1)
                {
                    MeldungsFenster.Zeigen("Bitte wählen Sie mindestens einen Datensatz!");
                    return false;
                }

                // sonstige Vorbereitungen
                string SchluesselFeldname = "ENUM";
                // The key of each selected row is read from the first grid column whose header
                // matches ENUM. Without such a column the run ends before any file is created.
                int SchluesselSpalte = SpaltenIndex(m_FormHaupt.m_DataGrid, SchluesselFeldname, true);
                if (SchluesselSpalte == -1)
                {
                    MeldungsFenster.Zeigen(String.Format("kann Spalte '{0}' nicht finden!", SchluesselFeldname));
                    return false;
                }
                // Only a single selected record is opened in Excel after export. With several,
                // each hidden workbook is closed and Excel quits after saving.
                if (dsrcDataRows.Count == 1)
                {
                    fgEinerAusgewaehlt = true;
                }

                // hiden
                int BezeichnerPfadSpalte = -1;
                // Document import needs each row's Bezeichnerpfad for its T_Dokumente entry and a
                // working document database connection. Both are checked before any report is
                // produced, so a setup problem stops the run early.
                if (m_fgDokuImport)
                {
                    if (String.IsNullOrWhiteSpace(m_FormHaupt.m_TabellenInfo.BezeichnerPfadFeld))
                    {
                        MeldungsFenster.Zeigen(String.Format("Bezeichnerpfad nicht gesetzt!", SchluesselFeldname));
                        return false;
                    }

                    // wir werden Dokumente im dokuvwg ein- oder aktualisieren und brauchen deshalb ggf. auch Bezeichnerpfad, verbindung usw.
                    BezeichnerPfadSpalte = SpaltenIndex(m_FormHaupt.m_DataGrid, m_FormHaupt.m_TabellenInfo.BezeichnerPfadFeld, true);
                    // The Bezeichnerpfad column is located by the field name from the table info,
                    // with the same partial, case-insensitive header match as the key column.
                    if (BezeichnerPfadSpalte == -1)
                    {
                        MeldungsFenster.Zeigen(String.Format("kann Spalte '{0}' nicht finden!", m_FormHaupt.m_TabellenInfo.BezeichnerPfadFeld));
                        return false;
                    }

                    // verbindung aufbauen
                    if (!DokuDBVerbindungHerstellen())
                    {
                        // A failed connection means no report is produced. The reason is only in
                        // the log that DokuDBVerbindungHerstellen writes.
                        MeldungsFenster.Zeigen(String.Format("Verbindung zur Dokumentendatenbank fehlgeschlagen!"));
                        return false;
                    }
                }

                // IDs für Bericht zusammen bauen falls DS gewählt wurde
                for (int DataRow = 0; DataRow < dsrcDataRows.Count; DataRow++)
                {
                    ExportObjekt expTemp = new ExportObjekt();
                    // Each selected row becomes one ExportObjekt whose key is the ENUM cell's
                    // text. The Bezeichnerpfad is filled only when document import is on.
                    expTemp.m_Id = dsrcDataRows[DataRow].Cells[SchluesselSpalte].Value.ToString();
                    if (m_fgDokuImport)
                    {
                        expTemp.m_BezeichnerPfad = dsrcDataRows[DataRow].Cells[BezeichnerPfadSpalte].Value.ToString();
                    }

                    m_Ids.Add(expTemp);
                }
            }
            else if (m_fgDokuImport)
            {
                // verbindung aufbauen
                if (!DokuDBVerbindungHerstellen())
                {
                    // External start with document import: the connection is opened without a
                    // message box, and a failure ends the run with false before any export.
                    return false;
                }
            }

            // Pfad
            m_ExcelPfadNeu = GibExportPfad();

            // ProgressBar aktivieren
            ToolStripProgressBar myProgressBar = m_FormHaupt.pbSQLite;
            // GibExportPfad has just resolved the export folder once for all keys. The progress
            // bar counts finished keys, so Maximum equals the number of entries in m_Ids.
            myProgressBar.Visible = true;
            myProgressBar.Minimum = 0;
            myProgressBar.Maximum = m_Ids.Count;
            myProgressBar.Value = 0;
            ToolStripLabel myLabel = m_FormHaupt.lbProgressBar;
            myLabel.Text = "LWL-Masterplan Verteilerübersichten erstellen";
            myLabel.Visible = true;

            // Keys are exported in list order. The first Export returning false sets the error
            // flag and skips the remaining keys, leaving the progress bar short of its maximum.
            for (int i = 0; i < m_Ids.Count; i++)
            {
                string ThisId = m_Ids[i].m_Id;
                string ThisBezeichnerpfad = "";
                if (m_fgDokuImport)
                {
                    ThisBezeichnerpfad = m_Ids[i].m_BezeichnerPfad;
                }

                if (!Export(ThisId, ThisBezeichnerpfad, fgEinerAusgewaehlt))
                {
                    m_fgFehlerVorhanden = true;
                    break;
                }

                // progressbar im mainform
                myProgressBar.Value++;
                // DoEvents lets the main form repaint the progress bar between the long-running
                // Excel operations.
                System.Windows.Forms.Application.DoEvents();
            }

            myProgressBar.Visible = false;
            myLabel.Visible = false;

            // Any error, including save failures that Export reports only through
            // m_fgFehlerVorhanden, makes OeffneLog open the log afterwards.
            if (m_fgFehlerVorhanden)
            {
                m_fgZeigeLog = true;
            }

            if (!m_fgExtern)
            {
                // Only interactive runs refresh the grid and show the final message.
                m_FormHaupt.DataGridFuellen("", true);
            }

            // Ende
            VerbindungenSchliessen();
            // VerbindungenSchliessen has already closed the log. OeffneLog only decides whether to
            // open it in Notepad.
            OeffneLog();

            if (!m_fgExtern)
            {
                MeldungsFenster.Zeigen("LWL-Masterplan Verteilerübersichten erstellt.");
            }

            // True only when no export step set the error flag.
            return !m_fgFehlerVorhanden;
        }

        /// <summary>
        /// Produces one report for key Id. It runs the SQL into a temporary workbook, reshapes it
        /// in an Excel instance, saves the copies and optionally registers them. Returns false only
        /// when the SQL is empty or the temporary export fails; save and registration errors set
        /// m_fgFehlerVorhanden and still return true.
        /// </summary>
        private bool Export(string Id, string Bezeichnerpfad, bool fgDateiOeffnen)
        {
            // sql bestimmen
            m_SQL = SQL(Id);
            // An empty result from SQL, whether the parameter is missing or blank, stops this key
            // with a message, and Ausfuehren then stops the run.
            if (string.IsNullOrEmpty(m_SQL.Trim()))
            {
                // sql nicht gesetzt
                MeldungsFenster.Zeigen("Ungültiger SQL! Bitte prüfen Sie den entsprechenden Parameter!");
                return false;
            }

            // filename
            string NameVorlage = "(UDV_Export)_(LWL_Verteiler)_{0}.xls";
            // ToShortDateString follows the current culture, so the temporary name carries the
            // local date format.
            string fileNameNeu = string.Format(NameVorlage, System.DateTime.Now.ToShortDateString());

            // temp. export
            ExcelXMLSchreiben exExportieren = new ExcelXMLSchreiben();
            // The exporter gets the main database, this key's SQL, a sheet named Export and the
            // temporary file name. Metadata output, Excel start and the save dialog are switched
            // off. The written file's path is later read from AusExcelPfad.
            exExportieren.EinDBFactory = m_FormHaupt.m_DB;
            exExportieren.EinSQL = m_SQL;
            exExportieren.EinExcelStarten = false;
            exExportieren.EinDialogSpeichernUnter = false;
            exExportieren.EinTabellenBlattName = "Export";
            exExportieren.EinDateiName = fileNameNeu;
            exExportieren.EinMetadatenAusgeben = false;
            if (!exExportieren.ErzeugeExcelXml())
            {
                return false;
            }

            // gc collect
            System.GC.Collect();

            // excel-typ-object
            Microsoft.Office.Interop.Excel.Application excelApp = new Microsoft.Office.Interop.Excel.Application();
            // DisplayAlerts off keeps Excel from showing prompts during the column deletes,
            // merges, SaveAs and Close calls that follow.
            excelApp.DisplayAlerts = false;
            string excelPfad = exExportieren.AusExcelPfad;

            // open excel file
            Microsoft.Office.Interop.Excel.Workbook wb = excelApp.Workbooks.Open(excelPfad, 0, false, 5, "", "", false, Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, "", true, false, 0, true, false, false);

            // aktives Tabellenblatt
            Worksheet ws = excelApp.ActiveSheet as Worksheet;

            // row/col-numbers
            int id_cols = 2;
            // Each logical field occupies a fixed block of sheet columns: Clip 2, Verband 4,
            // optional MRV Querschnitt 3 and Mantelfarbe 3, Mikrorohr number 4, color code 4,
            // cross-section 5, Abnehmer number 3, Ort 2, Straße 6, Faserbedarf 3 and optional
            // realisiert 3. The code expects the query's columns in this layout, because every
            // later position is computed from these widths.
            int vid_cols = 4;
            int mrv_querschnitt_cols = 3;
            int mrv_mantelfarbe_cols = 3;
            int mr_id_cols = 4;
            int mrb_cols = 4;
            int mr_qs_cols = 5;
            int a_id_cols = 3;
            int a_ort_cols = 2;
            int a_str_cols = 6;
            int f_cols = 3;
            int mr_real_cols = 3;

            // Header probe columns for the optional blocks. 2+4+1 = 7 is the first column after
            // Clip and Verband. 2+4+4+4+5+3+2+6+3+1 = 34 is the column after all fixed blocks,
            // where MR_REALISIERT would start.
            int vid_start_line = id_cols + vid_cols + 1; // one line without description
            int mrv_querschnitt_start_line = id_cols + vid_cols + 1;
            int mrv_mantelfarbe_start_line = id_cols + vid_cols + 1;
            int testvid_start_line = id_cols + vid_cols + mr_id_cols + mrb_cols + mr_qs_cols + a_id_cols + a_ort_cols + a_str_cols + f_cols + 1;

            // prüfen ob mr querschnitt gesetzt ist
            string MRVTypExists = Zellentext(ws, 1, vid_start_line);
            // A header MRV_QUERSCHNITT in row 1, column 7 marks the optional cross-section block.
            // It shifts the Mantelfarbe probe to column 10 and the realisiert probe to column 37.
            bool fgMRVTypExists = false;
            if (MRVTypExists.ToUpper() == "MRV_QUERSCHNITT")
            {
                mrv_mantelfarbe_start_line = mrv_mantelfarbe_start_line + mrv_querschnitt_cols;
                testvid_start_line = testvid_start_line + mrv_querschnitt_cols;

                fgMRVTypExists = true;
            }

            // prüfen ob mantelfarbe
            string MRVMantelTypExists = Zellentext(ws, 1, mrv_mantelfarbe_start_line);
            // The Mantelfarbe probe uses column 7 or 10, depending on the previous check. Finding
            // it moves the realisiert probe another 3 columns, e.g. to 40 when both optional
            // blocks exist.
            bool fgMRMantelTypExists = false;
            if (MRVMantelTypExists.ToUpper() == "MRV_MANTELFARBE")
            {
                testvid_start_line = testvid_start_line + mrv_mantelfarbe_cols;

                fgMRMantelTypExists = true;
            }

            // prüfen realisiert
            string RealisiertExists = Zellentext(ws, 1, testvid_start_line);
            // MR_REALISIERT at the final probe column adds the trailing realisiert block to the
            // table.
            bool fgRealisiert = false;
            if (RealisiertExists.ToUpper() == "MR_REALISIERT")
            {
                fgRealisiert = true;
            }

            m_UeberschriftZweizeilig = false;
            // Two-line headers are used when even the short labels do not fit: width 4 with the
            // Mantelfarbe block, or any width of 3. Width 4 without Mantelfarbe keeps a single
            // header line.
            if (m_Spaltenbreite < 5 & fgMRMantelTypExists)
            {
                m_UeberschriftZweizeilig = true;
            }
            if(m_Spaltenbreite < 4)
            {
                m_UeberschriftZweizeilig = true;
            }

            // lines
            int vid_line = 1;
            // Start columns follow from the block widths, and mr_start, column 3, is where the
            // Verband block begins. Without optional blocks, Mikrorohr starts at 7, color code at
            // 11, cross-section at 15, Abnehmer at 20, Ort at 23, Straße at 25, Faserbedarf at 31
            // and realisiert at 34. The table ends at column 33, or 36 with realisiert.
            int mr_start = vid_line + id_cols;
            int mrv_querschnitt_start = mrv_querschnitt_start_line;
            if (!fgMRVTypExists)
            {
                // Negative values mark absent optional blocks. Every later use of these starts is
                // guarded by the matching flag, so they never address a cell.
                mrv_querschnitt_start = -3;
            }
            int mrv_mantelfarbe_start = mrv_mantelfarbe_start_line;
            if (fgMRMantelTypExists)
            {
                if (fgMRVTypExists)
                {
                    // With both optional blocks, Mantelfarbe starts at 7 + 3 = 10 and Mikrorohr at
                    // 10 + 3 = 13. With only Mantelfarbe, it starts at 3 + 4 = 7 and Mikrorohr at
                    // 10.
                    mrv_mantelfarbe_start = mrv_querschnitt_start + mrv_querschnitt_cols;
                }
                else
                {
                    mrv_mantelfarbe_start = mr_start + vid_cols;
                }
            }
            else
            {
                mrv_mantelfarbe_start = -2;
            }
            int mr_id_start;
            if (fgMRMantelTypExists)
            {
                mr_id_start = mrv_mantelfarbe_start + mrv_mantelfarbe_cols;
            }
            else
            {
                if (fgMRVTypExists)
                {
                    mr_id_start = mrv_querschnitt_start + mrv_querschnitt_cols;
                }
                else
                {
                    mr_id_start = mr_start + vid_cols;
                }
            }
            // Each start adds the width of the block before it. The Mikrorohr number block and the
            // color-code block are both 4 wide.
            int mrb_start = mr_id_start + mrb_cols;
            int qs_start = mrb_start + mrb_cols;
            int a_id_start = qs_start + mr_qs_cols;
            int a_ort_start = a_id_start + a_id_cols;
            int a_str_start = a_ort_start + a_ort_cols;
            int f_start = a_str_start + a_str_cols;
            int mr_real_start = -1;
            int tab_end_line;
            if (fgRealisiert)
            {
                mr_real_start = f_start + f_cols;
                tab_end_line = mr_real_start + mr_real_cols - 1;
            }
            else
            {
                tab_end_line = f_start + f_cols - 1;
            }
            // The customer info columns follow directly after the table. Without optional blocks
            // they start at column 34, or at 37 with realisiert.
            int info_start_line = tab_end_line + 1;

            // fill first lines with id-names for sorting
            int vid_line_id = 1;
            // Header labels shorten for narrow columns. Below 5 the Mikrorohr and Abnehmer labels
            // switch to abbreviations; below 4 Clip, Abnehmer, Faserbedarf and realisiert shorten
            // further. The exact strings matter because the number-format switch below matches on
            // them.
            string vid = "Clip Nr.";
            if(m_Spaltenbreite < 4)
            {
                vid = "Clip";
            }
            string mrv_nr = "Verband Nr.";
            string mrv_querschnitt = "MRV Querschnitt";
            string mrv_mantelfarbe = "Mantelfarbe";
            string mr_nr = "Mikrorohr Nr.";
            if(m_Spaltenbreite < 5)
            {
                mr_nr = "MR Nr.";
            }
            string mrb_code = "Mikrorohr Farbcode";
            if(m_Spaltenbreite < 5)
            {
                mrb_code = "MR Farbcode";
            }
            string mr_querschnitt = "Mikrorohr Querschnitt";
            if(m_Spaltenbreite < 5)
            {
                mr_querschnitt = "MR Querschnitt";
            }
            string a_nr = "Abnehmer Nr.";
            if(m_Spaltenbreite < 5)
            {
                a_nr = "Abnehmer";
            }
            if(m_Spaltenbreite < 4)
            {
                a_nr = "Abn.";
            }
            string a_ort = "Abnehmer Ort";
            string a_strasse = "Abnehmer Straße";
            string f_bedarf = "Faserbedarf";
            if(m_Spaltenbreite < 4)
            {
                f_bedarf = "Faserbed.";
            }
            string mr_real = "MikroR realisiert";
            if(m_Spaltenbreite < 4)
            {
                mr_real = "MR real.";
            }

            // range typ
            Range range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(1, 1), Excel.ZellenName(1, 1)];

            // hintergrund einfärben
            List<MRVFarbe> Farben = new List<MRVFarbe>();
            // Shading runs only if at least one color differs from white. Starting with m_Farbe1
            // in row 2, the color flips whenever the Verband value in column 3 differs from the
            // next row, e.g. Verband 1, 1, 2, 2, 3 gives colors 1, 1, 2, 2, 1. Each row's clip
            // text and color are kept in Farben for the clip grid.
            if (m_Farbe1 != System.Drawing.Color.White || m_Farbe2 != System.Drawing.Color.White)
            {
                System.Drawing.Color aktFarbe = m_Farbe1;
                for (int row = (vid_line_id + 1); row <= ws.UsedRange.Rows.Count; row++)
                {
                    // Only the table columns, 1 to tab_end_line, are filled; the info columns
                    // deleted next stay unshaded.
                    range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(row, vid_line), Excel.ZellenName(row, tab_end_line)];
                    range.Interior.Color = System.Drawing.ColorTranslator.ToOle(aktFarbe);

                    // The clip text comes from column 1 of the same row. The grid later colors the
                    // cell whose number equals this text.
                    Farben.Add(new MRVFarbe(Zellentext(ws, row, vid_line), aktFarbe));

                    // The last used row has no successor to compare with, so the color stays as it
                    // is.
                    if (row < ws.UsedRange.Rows.Count)
                    {
                        if (Zellentext(ws, row, mr_start) != Zellentext(ws, row + 1, mr_start))
                        {
                            // color wechseln
                            if (aktFarbe == m_Farbe1)
                            {
                                aktFarbe = m_Farbe2;
                            }
                            else
                            {
                                aktFarbe = m_Farbe1;
                            }
                        }
                    }
                }
            }

            // überschriften einfärben
            if (m_FarbeUeberschrift != System.Drawing.Color.White)
            {
                // The header fill covers row 1 from column 1 to the end of the table only.
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id, vid_line), Excel.ZellenName(vid_line_id, tab_end_line)];
                range.Interior.Color = System.Drawing.ColorTranslator.ToOle(m_FarbeUeberschrift);
            }

            // Kundeninformationen NACH save with columns
            string VID = Zellentext(ws, 2, info_start_line);
            // The eight customer info columns are read from the first data row only, in the order
            // VID, Ort, Strasse, VT, Bundesland, Norm, Ortsteil and PLZ. Norm later selects the
            // extra title rows and the clip grid, and VID, VT and Norm also go into the file
            // names.
            string Ort = Zellentext(ws, 2, info_start_line + 1);
            string Strasse = Zellentext(ws, 2, info_start_line + 2);
            string VT = Zellentext(ws, 2, info_start_line + 3);
            string Bundesland = Zellentext(ws, 2, info_start_line + 4);
            string Norm = Zellentext(ws, 2, info_start_line + 5);
            string Ortsteil = Zellentext(ws, 2, info_start_line + 6);
            string PLZ = Zellentext(ws, 2, info_start_line + 7);

            // delete last 8 columns
            range = (Range)ws.Range[Excel.ZellenName(3, info_start_line + 7), Type.Missing];
            // The info columns are deleted from the rightmost one leftwards, so each deletion
            // leaves the indices of the columns still to delete unchanged. Row 3 only serves to
            // address the column.
            range.EntireColumn.Delete(Type.Missing);
            // Each Range wrapper is released at once with ReleaseComObject instead of waiting for
            // garbage collection.
            System.Runtime.InteropServices.Marshal.ReleaseComObject(range);
            range = (Range)ws.Range[Excel.ZellenName(3, info_start_line + 6), Type.Missing];
            range.EntireColumn.Delete(Type.Missing);
            System.Runtime.InteropServices.Marshal.ReleaseComObject(range);
            range = (Range)ws.Range[Excel.ZellenName(3, info_start_line + 5), Type.Missing];
            range.EntireColumn.Delete(Type.Missing);
            System.Runtime.InteropServices.Marshal.ReleaseComObject(range);
            range = (Range)ws.Range[Excel.ZellenName(3, info_start_line + 4), Type.Missing];
            range.EntireColumn.Delete(Type.Missing);
            System.Runtime.InteropServices.Marshal.ReleaseComObject(range);
            range = (Range)ws.Range[Excel.ZellenName(3, info_start_line + 3), Type.Missing];
            range.EntireColumn.Delete(Type.Missing);
            System.Runtime.InteropServices.Marshal.ReleaseComObject(range);
            range = (Range)ws.Range[Excel.ZellenName(3, info_start_line + 2), Type.Missing];
            range.EntireColumn.Delete(Type.Missing);
            System.Runtime.InteropServices.Marshal.ReleaseComObject(range);
            range = (Range)ws.Range[Excel.ZellenName(3, info_start_line + 1), Type.Missing];
            range.EntireColumn.Delete(Type.Missing);
            System.Runtime.InteropServices.Marshal.ReleaseComObject(range);
            range = (Range)ws.Range[Excel.ZellenName(3, info_start_line), Type.Missing];
            range.EntireColumn.Delete(Type.Missing);
            System.Runtime.InteropServices.Marshal.ReleaseComObject(range);

            // fix freeze pane
            excelApp.ActiveWindow.FreezePanes = false;
            // The split taken over from the temporary file is cleared before rows are inserted
            // above the table. The final freeze is set near the end from vid_line_id.
            excelApp.ActiveWindow.SplitRow = 0;

            // spaltenbreite
            for (int ia = 1; ia <= ws.UsedRange.Columns.Count; ia++)
            {
                // Every used column gets the same width, including those that later form merged
                // blocks. A 4-column block is therefore four columns of m_Spaltenbreite each.
                range = (Range)ws.Columns[ia];
                range.ColumnWidth = m_Spaltenbreite;
            }

            // sorting
            List<string> sortCols = new List<string>();
            // sortCols holds one header label per sheet column. The label goes in the first column
            // of each block and empty strings fill the rest, e.g. Clip Nr., "", Verband Nr., "",
            // "", "". Its length therefore equals tab_end_line, 33 without optional blocks.
            sortCols.Add(vid);
            for (int i = 1; i < id_cols; i++)
            {
                sortCols.Add("");
            }
            sortCols.Add(mrv_nr);
            for (int i = 1; i < vid_cols; i++)
            {
                sortCols.Add("");
            }
            if (fgMRVTypExists)
            {
                sortCols.Add(mrv_querschnitt);
                for (int i = 1; i < mrv_querschnitt_cols; i++)
                {
                    sortCols.Add("");
                }
            }
            if (fgMRMantelTypExists)
            {
                sortCols.Add(mrv_mantelfarbe);
                for (int i = 1; i < mrv_mantelfarbe_cols; i++)
                {
                    sortCols.Add("");
                }
            }
            sortCols.Add(mr_nr);
            for (int i = 1; i < mr_id_cols; i++)
            {
                sortCols.Add("");
            }
            sortCols.Add(mrb_code);
            for (int i = 1; i < mrb_cols; i++)
            {
                sortCols.Add("");
            }
            sortCols.Add(mr_querschnitt);
            for (int i = 1; i < mr_qs_cols; i++)
            {
                sortCols.Add("");
            }
            sortCols.Add(a_nr);
            for (int i = 1; i < a_id_cols; i++)
            {
                sortCols.Add("");
            }
            sortCols.Add(a_ort);
            for (int i = 1; i < a_ort_cols; i++)
            {
                sortCols.Add("");
            }
            sortCols.Add(a_strasse);
            for (int i = 1; i < a_str_cols; i++)
            {
                sortCols.Add("");
            }
            sortCols.Add(f_bedarf);
            for (int i = 1; i < f_cols; i++)
            {
                sortCols.Add("");
            }
            if (fgRealisiert)
            {
                sortCols.Add(mr_real);
                for (int i = 1; i < mr_real_cols; i++)
                {
                    sortCols.Add("");
                }
            }

            // Writes the labels into row 1, replacing the query's header names. A failure ends the
            // loop without reporting an error.
            for (int i = 1; i <= sortCols.Count; i++)
            {
                try
                {
                    range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(1, i), Excel.ZellenName(1, i)];
                    if (range == null)
                    {
                        break;
                    }
                    range.Value2 = sortCols[i - 1];
                }
                catch (Exception)
                {
                    break;
                }
            }

            // spalten lesen
            List<string> ColNames = new List<string>();
            // Collects the row-1 labels up to column 99 and stops at the first empty cell or read
            // error. An empty cell ends the loop through the caught exception from
            // Value2.ToString.
            for (int i = 1; i < 100; i++)
            {
                try
                {
                    range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(1, i), Excel.ZellenName(1, i)];
                    if (range == null)
                    {
                        break;
                    }
                    string SpaltenName = range.Value2.ToString();
                    if (SpaltenName == "")
                    {
                        break;
                    }
                    ColNames.Add(SpaltenName);
                }
                catch (Exception)
                {
                    break;
                }
            }

            int ActCol = -1;
            // For each label, the sheet column is its position in ColNames; labels that were not
            // collected are skipped. The switch gives numeric columns the format "0" and text
            // columns "@", Excel's text format.
            foreach (string Titel in sortCols)
            {
                // aktive spalte bestimmen
                ActCol = -1;
                for (int i = 0; i < ColNames.Count; i++)
                {
                    if (ColNames[i] == Titel)
                    {
                        ActCol = i;
                        break;
                    }
                }

                if (ActCol == -1)
                {
                    continue;
                }
                // ColNames is 0-based while sheet columns start at 1.
                ActCol++;

                // richtiges zahlenformat
                switch (Titel)
                {
                    case "Clip Nr.":
                        range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(2, ActCol), Excel.ZellenName(ws.UsedRange.Rows.Count, ActCol)];
                        range.NumberFormat = "0";
                        break;
                    case "Clip":
                        range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(2, ActCol), Excel.ZellenName(ws.UsedRange.Rows.Count, ActCol)];
                        range.NumberFormat = "0";
                        break;
                    case "Verband Nr.":
                        range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(2, ActCol), Excel.ZellenName(ws.UsedRange.Rows.Count, ActCol)];
                        range.NumberFormat = "@";
                        break;
                    case "Querschnitt":
                        range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(2, ActCol), Excel.ZellenName(ws.UsedRange.Rows.Count, ActCol)];
                        range.NumberFormat = "@";
                        break;
                    case "Mantelfarbe":
                        range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(2, ActCol), Excel.ZellenName(ws.UsedRange.Rows.Count, ActCol)];
                        range.NumberFormat = "@";
                        break;
                    case "MR Farbcode":
                        range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(2, ActCol), Excel.ZellenName(ws.UsedRange.Rows.Count, ActCol)];
                        range.NumberFormat = "@";
                        break;
                    case "MRV Querschnitt":
                        range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(2, ActCol), Excel.ZellenName(ws.UsedRange.Rows.Count, ActCol)];
                        range.NumberFormat = "@";
                        break;
                    case "Abnehmer Straße":
                        range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(2, ActCol), Excel.ZellenName(ws.UsedRange.Rows.Count, ActCol)];
                        range.NumberFormat = "@";
                        break;
                    case "Mikrorohr Nr.":
                        range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(2, ActCol), Excel.ZellenName(ws.UsedRange.Rows.Count, ActCol)];
                        range.NumberFormat = "@";
                        break;
                    case "MR Nr.":
                        range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(2, ActCol), Excel.ZellenName(ws.UsedRange.Rows.Count, ActCol)];
                        range.NumberFormat = "@";
                        break;
                    case "Mikrorohr Farbcode":
                        range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(2, ActCol), Excel.ZellenName(ws.UsedRange.Rows.Count, ActCol)];
                        range.NumberFormat = "@";
                        break;
                    case "Mikrorohr Querschnitt":
                        range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(2, ActCol), Excel.ZellenName(ws.UsedRange.Rows.Count, ActCol)];
                        range.NumberFormat = "@";
                        break;
                    case "MR Querschnitt":
                        range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(2, ActCol), Excel.ZellenName(ws.UsedRange.Rows.Count, ActCol)];
                        range.NumberFormat = "@";
                        break;
                    case "Abnehmer Nr.":
                        range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(2, ActCol), Excel.ZellenName(ws.UsedRange.Rows.Count, ActCol)];
                        range.NumberFormat = "0";
                        break;
                    case "Abnehmer":
                        range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(2, ActCol), Excel.ZellenName(ws.UsedRange.Rows.Count, ActCol)];
                        range.NumberFormat = "0";
                        break;
                    case "Abn.":
                        range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(2, ActCol), Excel.ZellenName(ws.UsedRange.Rows.Count, ActCol)];
                        range.NumberFormat = "0";
                        break;
                    case "Abnehmer Hausnummer":
                        range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(2, ActCol), Excel.ZellenName(ws.UsedRange.Rows.Count, ActCol)];
                        range.NumberFormat = "@";
                        break;
                    case "Faserbedarf":
                        range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(2, ActCol), Excel.ZellenName(ws.UsedRange.Rows.Count, ActCol)];
                        range.NumberFormat = "0";
                        break;
                    case "Faserbed.":
                        range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(2, ActCol), Excel.ZellenName(ws.UsedRange.Rows.Count, ActCol)];
                        range.NumberFormat = "0";
                        break;
                    case "MR real.":
                        range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(2, ActCol), Excel.ZellenName(ws.UsedRange.Rows.Count, ActCol)];
                        range.NumberFormat = "@";
                        break;
                    case "MikroR realisiert":
                        range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(2, ActCol), Excel.ZellenName(ws.UsedRange.Rows.Count, ActCol)];
                        range.NumberFormat = "@";
                        break;
                    case "Abnehmer Ort":
                        range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(2, ActCol), Excel.ZellenName(ws.UsedRange.Rows.Count, ActCol)];
                        range.NumberFormat = "@";
                        break;
                    default:
                        break;
                }
            }

            // Independently of the label lookup, the Clip column is set to centered numbers, and
            // the first columns of the Abnehmer and Faserbedarf blocks to numbers. Every data cell
            // is then right-aligned; the Straße block and realisiert block override this later.
            range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id + 1, vid_line), Excel.ZellenName(ws.UsedRange.Rows.Count, vid_line)];
            range.NumberFormat = "0";
            range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;
            range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id + 1, a_id_start), Excel.ZellenName(ws.UsedRange.Rows.Count, a_id_start)];
            range.NumberFormat = "0";
            range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id + 1, f_start), Excel.ZellenName(ws.UsedRange.Rows.Count, f_start)];
            range.NumberFormat = "0";
            range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id + 1, 1), Excel.ZellenName(ws.UsedRange.Rows.Count, ws.UsedRange.Columns.Count)];
            range.HorizontalAlignment = XlHAlign.xlHAlignRight;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;

            // more rows
            int add_row = 3;
            // Inserts blank rows above the table for the title area and the clip grid. vid_line_id
            // follows the header row down, and add_row marks the first grid row. The four rows
            // always inserted give header row 5 and add_row 7.
            range = (Microsoft.Office.Interop.Excel.Range)ws.Rows[1];
            range.Insert(XlInsertShiftDirection.xlShiftDown);
            vid_line_id = vid_line_id + 1;
            add_row = add_row + 1;
            range.Insert(XlInsertShiftDirection.xlShiftDown);
            vid_line_id = vid_line_id + 1;
            add_row = add_row + 1;
            range.Insert(XlInsertShiftDirection.xlShiftDown);
            vid_line_id = vid_line_id + 1;
            add_row = add_row + 1;
            range.Insert(XlInsertShiftDirection.xlShiftDown);
            vid_line_id = vid_line_id + 1;
            add_row = add_row + 1;
            // UNI 4, UNI 8 and UNI 11 get seven more rows for the grid, putting the header at row
            // 12. UNI 4 with version 2 adds eight more (header row 20). UNI 8 and UNI 11 add two
            // more through the two checks below (header row 14). add_row stays 7 in all cases.
            if (Norm.ToUpper() == "UNI 4" || Norm.ToUpper() == "UNI 8" || Norm.ToUpper() == "UNI 11")
            {
                range.Insert(XlInsertShiftDirection.xlShiftDown);
                vid_line_id = vid_line_id + 1;
                range.Insert(XlInsertShiftDirection.xlShiftDown);
                vid_line_id = vid_line_id + 1;
                range.Insert(XlInsertShiftDirection.xlShiftDown);
                vid_line_id = vid_line_id + 1;
                range.Insert(XlInsertShiftDirection.xlShiftDown);
                vid_line_id = vid_line_id + 1;
                range.Insert(XlInsertShiftDirection.xlShiftDown);
                vid_line_id = vid_line_id + 1;
                range.Insert(XlInsertShiftDirection.xlShiftDown);
                vid_line_id = vid_line_id + 1;
                range.Insert(XlInsertShiftDirection.xlShiftDown);
                vid_line_id = vid_line_id + 1;
                if (Norm.ToUpper() == "UNI 4" && m_Uni4Version.Trim() == "2")
                {
                    range.Insert(XlInsertShiftDirection.xlShiftDown);
                    vid_line_id = vid_line_id + 1;
                    range.Insert(XlInsertShiftDirection.xlShiftDown);
                    vid_line_id = vid_line_id + 1;
                    range.Insert(XlInsertShiftDirection.xlShiftDown);
                    vid_line_id = vid_line_id + 1;
                    range.Insert(XlInsertShiftDirection.xlShiftDown);
                    vid_line_id = vid_line_id + 1;
                    range.Insert(XlInsertShiftDirection.xlShiftDown);
                    vid_line_id = vid_line_id + 1;
                    range.Insert(XlInsertShiftDirection.xlShiftDown);
                    vid_line_id = vid_line_id + 1;
                    range.Insert(XlInsertShiftDirection.xlShiftDown);
                    vid_line_id = vid_line_id + 1;
                    range.Insert(XlInsertShiftDirection.xlShiftDown);
                    vid_line_id = vid_line_id + 1;
                }
            }
            if (Norm.ToUpper() == "UNI 8" || Norm.ToUpper() == "UNI 11")
            {
                range.Insert(XlInsertShiftDirection.xlShiftDown);
                vid_line_id = vid_line_id + 1;
            }
            if (Norm.ToUpper() == "UNI 8" || Norm.ToUpper() == "UNI 11")
            {
                range.Insert(XlInsertShiftDirection.xlShiftDown);
                vid_line_id = vid_line_id + 1;
            }

            // union + text
            range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(1, 1), Excel.ZellenName(1, ws.UsedRange.Columns.Count)];
            // Row 1 merges across all used columns and shows the customer name in large bold type.
            // Rows 2 to 4 each pair a label merged over columns 1 to 7 with a value merged from
            // column 8 to the last used column: VID, Norm and today's date.
            range.Merge(Type.Missing);
            range.Value2 = m_Kunde;
            range.Cells.Font.Name = "Arial";
            range.Cells.Font.Size = 30;
            range.Cells.Font.Bold = true;
            range.NumberFormat = "@";
            range.HorizontalAlignment = XlHAlign.xlHAlignLeft;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;
            range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(2, 1), Excel.ZellenName(2, 7)];
            range.Merge(Type.Missing);
            range.Value2 = " Verteiler Nummer";
            range.Cells.Font.Name = "Arial";
            range.Cells.Font.Size = 14;
            range.Cells.Font.Bold = true;
            range.NumberFormat = "@";
            range.HorizontalAlignment = XlHAlign.xlHAlignLeft;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;
            range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(2, 8), Excel.ZellenName(2, ws.UsedRange.Columns.Count)];
            range.Merge(Type.Missing);
            range.Value2 = VID;
            range.Cells.Font.Size = 14;
            range.Cells.Font.Bold = true;
            range.HorizontalAlignment = XlHAlign.xlHAlignLeft;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;
            range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(3, 1), Excel.ZellenName(3, 7)];
            range.Merge(Type.Missing);
            range.Value2 = " Verteiler Typ";
            range.Cells.Font.Name = "Arial";
            range.Cells.Font.Size = 14;
            range.Cells.Font.Bold = true;
            range.NumberFormat = "@";
            range.HorizontalAlignment = XlHAlign.xlHAlignLeft;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;
            range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(3, 8), Excel.ZellenName(3, ws.UsedRange.Columns.Count)];
            range.Merge(Type.Missing);
            range.Value2 = Norm;
            range.Cells.Font.Size = 14;
            range.Cells.Font.Bold = true;
            range.HorizontalAlignment = XlHAlign.xlHAlignLeft;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;
            range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(4, 1), Excel.ZellenName(4, 7)];
            range.Merge(Type.Missing);
            range.Value2 = " Datum";
            range.Cells.Font.Name = "Arial";
            range.Cells.Font.Size = 11;
            range.Cells.Font.Bold = false;
            range.NumberFormat = "@";
            range.HorizontalAlignment = XlHAlign.xlHAlignLeft;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;
            range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(4, 8), Excel.ZellenName(4, ws.UsedRange.Columns.Count)];
            range.Merge(Type.Missing);
            // The date is written as text in day.month.year form with four-digit year.
            range.Value2 = System.DateTime.Now.ToString("dd.MM.yyyy");
            range.Cells.Font.Size = 11;
            range.Cells.Font.Bold = false;
            range.HorizontalAlignment = XlHAlign.xlHAlignLeft;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;

            // rahmen
            range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(1, 1), Excel.ZellenName(4, ws.UsedRange.Columns.Count)];
            // A medium frame surrounds the four title rows.
            range.BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlMedium, XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

            // loop rows
            for (int Zeile = vid_line_id; Zeile <= ws.UsedRange.Rows.Count; Zeile++)
            {
                // merges
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(Zeile, vid_line), Excel.ZellenName(Zeile, vid_line + id_cols - 1)];
                // From the header row down, each block's columns are merged per row so every field
                // shows as one cell. Optional blocks are merged only when present.
                range.Merge(Type.Missing);
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(Zeile, mr_start), Excel.ZellenName(Zeile, mr_start + vid_cols - 1)];
                range.Merge(Type.Missing);
                if (fgMRVTypExists)
                {
                    range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(Zeile, mrv_querschnitt_start), Excel.ZellenName(Zeile, mrv_querschnitt_start + mrv_querschnitt_cols - 1)];
                    range.Merge(Type.Missing);
                }
                if (fgMRMantelTypExists)
                {
                    range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(Zeile, mrv_mantelfarbe_start), Excel.ZellenName(Zeile, mrv_mantelfarbe_start + mrv_mantelfarbe_cols - 1)];
                    range.Merge(Type.Missing);
                }
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(Zeile, mr_id_start), Excel.ZellenName(Zeile, mr_id_start + mr_id_cols - 1)];
                range.Merge(Type.Missing);
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(Zeile, mrb_start), Excel.ZellenName(Zeile, mrb_start + mrb_cols - 1)];
                range.Merge(Type.Missing);
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(Zeile, qs_start), Excel.ZellenName(Zeile, qs_start + mr_qs_cols - 1)];
                range.Merge(Type.Missing);
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(Zeile, a_id_start), Excel.ZellenName(Zeile, a_id_start + a_id_cols - 1)];
                range.Merge(Type.Missing);
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(Zeile, a_ort_start), Excel.ZellenName(Zeile, a_ort_start + a_ort_cols - 1)];
                range.Merge(Type.Missing);
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(Zeile, a_str_start), Excel.ZellenName(Zeile, a_str_start + a_str_cols - 1)];
                range.Merge(Type.Missing);
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(Zeile, f_start), Excel.ZellenName(Zeile, f_start + f_cols - 1)];
                range.Merge(Type.Missing);
                if (fgRealisiert)
                {
                    range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(Zeile, mr_real_start), Excel.ZellenName(Zeile, mr_real_start + mr_real_cols - 1)];
                    range.Merge(Type.Missing);
                }
            }

            // Ort und Straße als gemeinsame Überschrift
            range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id, a_ort_start), Excel.ZellenName(vid_line_id, a_ort_start + a_ort_cols - 1)];
            // The Ort and Straße header cells are cleared and merged into one header, "Abnehmer
            // Adresse", spanning both blocks: columns 23 to 30 without optional blocks. The data
            // rows keep separate Ort and Straße cells, and the Straße cells are left-aligned.
            range.Value2 = "";
            range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id, a_str_start), Excel.ZellenName(vid_line_id, a_str_start + a_str_cols - 1)];
            range.Value2 = "";
            range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id, a_ort_start), Excel.ZellenName(vid_line_id, a_str_start + a_str_cols - 1)];
            range.Merge(Type.Missing);
            range.Value2 = "Abnehmer Adresse";
            range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id + 1, a_str_start), Excel.ZellenName(ws.UsedRange.Rows.Count, a_str_start + a_str_cols - 1)];
            range.HorizontalAlignment = XlHAlign.xlHAlignLeft;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;

            // Belegungsbild abhängig von der Norm
            if (Norm.ToUpper() == "UNI 4")
            {
                // fixed or "frei definierbar"
                if (string.IsNullOrWhiteSpace(m_Uni4Version) || m_Uni4Version.Trim() == "1")
                {
                    // fixed
                    int TVline = 10; // line
                    // UNI 4 fixed grid: 12 columns from column 10 to 21 and 4 rows from add_row 7
                    // to 10, numbered column by column. Column 10 holds 1 to 4, column 11 holds 5
                    // to 8 and column 21 holds 45 to 48. Each cell takes the shading of the table
                    // row whose clip text equals its number; with several matches the last one
                    // wins.
                    int TVx = 12; // sum of cells per x-line (3 or 4)
                    int TVy = 4; // sum of x-lines
                    int colcounter = 1;
                    for (int hol = TVline; hol <= TVline + TVx - 1; hol++)
                    {
                        for (int zei = add_row; zei <= add_row + TVy - 1; zei++)
                        {
                            range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(zei, hol), Excel.ZellenName(zei, hol)];
                            range.Value2 = colcounter.ToString();
                            foreach (MRVFarbe f in Farben)
                            {
                                if (f.m_Clip.Trim() == colcounter.ToString())
                                {
                                    range.Interior.Color = System.Drawing.ColorTranslator.ToOle(f.m_Farbe);
                                }
                            }
                            colcounter += 1;
                        }
                    }
                    // Thin inner lines and a medium outline frame the whole grid.
                    range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(add_row, TVline), Excel.ZellenName(add_row + TVy - 1, TVline + TVx - 1)];
                    range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    range.VerticalAlignment = XlVAlign.xlVAlignCenter;
                    range.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                    range.Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    range.Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    range.Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    range.Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = XlLineStyle.xlContinuous;
                    range.Borders[XlBordersIndex.xlInsideVertical].LineStyle = XlLineStyle.xlContinuous;
                    range.BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlMedium, XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

                    // Column numbers 1 to 12 go in row 6 above the grid. Row numbers 1 to 4 go in
                    // merged column pairs on both sides, columns 8–9 on the left and 22–23 on the
                    // right.
                    colcounter = 1;
                    for (int inV = TVline; inV <= TVline + TVx - 1; inV++)
                    {
                        range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(add_row - 1, inV), Excel.ZellenName(add_row - 1, inV)];
                        range.Value2 = colcounter.ToString();
                        range.Font.Bold = true;
                        range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                        range.VerticalAlignment = XlVAlign.xlVAlignCenter;
                        colcounter += 1;
                    }
                    colcounter = 1;
                    for (int hol = add_row; hol <= add_row + TVy - 1; hol++)
                    {
                        range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(hol, TVline - 2), Excel.ZellenName(hol, TVline - 1)];
                        range.Merge(Type.Missing);
                        range.Value2 = colcounter.ToString();
                        range.Font.Bold = true;
                        range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                        range.VerticalAlignment = XlVAlign.xlVAlignCenter;
                        colcounter += 1;
                    }
                    colcounter = 1;
                    for (int hol = add_row; hol <= add_row + TVy - 1; hol++)
                    {
                        range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(hol, TVline + TVx), Excel.ZellenName(hol, TVline + TVx + 1)];
                        range.Merge(Type.Missing);
                        range.Value2 = colcounter.ToString();
                        range.Font.Bold = true;
                        range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                        range.VerticalAlignment = XlVAlign.xlVAlignCenter;
                        colcounter += 1;
                    }

                    // headers
                    range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(add_row - 1, TVline - 2), Excel.ZellenName(add_row - 1, TVline - 1)];
                    // Side captions above the row numbers: hinten over the left pair, vorne over
                    // the right pair.
                    range.Merge(Type.Missing);
                    range.Value2 = "hinten";
                    range.Font.Bold = true;
                    range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    range.VerticalAlignment = XlVAlign.xlVAlignCenter;
                    range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(add_row - 1, TVline + TVx), Excel.ZellenName(add_row - 1, TVline + TVx + 1)];
                    range.Merge(Type.Missing);
                    range.Value2 = "vorne";
                    range.Font.Bold = true;
                    range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    range.VerticalAlignment = XlVAlign.xlVAlignCenter;
                }
                else if (m_Uni4Version.Trim() == "2")
                {
                    // frei definierbar
                    int TVline = 18; // line zwischen vorne/hinten
                    // UNI 4 version 2: numbered columns step by 2 from 18 down to 12 (18, 16, 14,
                    // 12), and rows run from 7 to 18. Column 18 holds 1 to 12, column 16 holds 13
                    // to 24 and column 12 holds 37 to 48, each shaded like the table row with the
                    // same clip text.
                    int TVy = 7; // sum of cells per x-line (2 bis 10)
                    int TVx = 12; // sum of x-lines (1 bis 20)
                    int colcounter = 1;
                    for (int zei = TVline; zei >= TVline - TVy + 1; zei = zei - 2)
                    {
                        for (int hol = add_row; hol <= add_row + TVx - 1; hol++)
                        {
                            range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(hol, zei), Excel.ZellenName(hol, zei)];
                            range.Value2 = colcounter.ToString();
                            foreach (MRVFarbe f in Farben)
                            {
                                if (f.m_Clip.Trim() == colcounter.ToString())
                                {
                                    range.Interior.Color = System.Drawing.ColorTranslator.ToOle(f.m_Farbe);
                                }
                            }
                            colcounter += 1;
                        }
                    }
                    // The columns between the numbered ones, 17, 15 and 13, are merged top to
                    // bottom as spacers inside the grid frame of columns 12 to 18.
                    for (int zei = TVline - 1; zei >= TVline - TVy + 1; zei = zei - 2)
                    {
                        range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(add_row, zei), Excel.ZellenName(add_row + TVx - 1, zei)];
                        range.Merge(Type.Missing);
                    }
                    range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(add_row, TVline - TVy + 1), Excel.ZellenName(add_row + TVx - 1, TVline)];
                    range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    range.VerticalAlignment = XlVAlign.xlVAlignCenter;
                    range.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                    range.Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    range.Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    range.Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    range.Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = XlLineStyle.xlContinuous;
                    range.Borders[XlBordersIndex.xlInsideVertical].LineStyle = XlLineStyle.xlContinuous;
                    range.BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlMedium, XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

                    // Column numbers 1 to 4 sit above columns 18, 16, 14 and 12. Row numbers 1 to
                    // 12 go in merged pairs at columns 10–11 and 19–20.
                    colcounter = 1;
                    for (int zei = TVline; zei >= TVline - TVy + 1; zei = zei - 2)
                    {
                        range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(add_row - 1, zei), Excel.ZellenName(add_row - 1, zei)];
                        range.Value2 = colcounter.ToString();
                        range.Font.Bold = true;
                        range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                        range.VerticalAlignment = XlVAlign.xlVAlignCenter;
                        colcounter += 1;
                    }
                    colcounter = 1;
                    for (int hol = add_row; hol <= add_row + TVx - 1; hol++)
                    {
                        range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(hol, TVline - TVy - 1), Excel.ZellenName(hol, TVline - TVy)];
                        range.Merge(Type.Missing);
                        range.Value2 = colcounter.ToString();
                        range.Font.Bold = true;
                        range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                        range.VerticalAlignment = XlVAlign.xlVAlignCenter;
                        colcounter += 1;
                    }
                    colcounter = 1;
                    for (int hol = add_row; hol <= add_row + TVx - 1; hol++)
                    {
                        range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(hol, TVline + 1), Excel.ZellenName(hol, TVline + 2)];
                        range.Merge(Type.Missing);
                        range.Value2 = colcounter.ToString();
                        range.Font.Bold = true;
                        range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                        range.VerticalAlignment = XlVAlign.xlVAlignCenter;
                        colcounter += 1;
                    }
                    // headers
                    range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(add_row - 1, TVline - TVy - 1), Excel.ZellenName(add_row - 1, TVline - TVy)];
                    // The caption cells above the row numbers are merged and bolded but get no
                    // text in this layout.
                    range.Merge(Type.Missing);
                    range.Font.Bold = true;
                    range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    range.VerticalAlignment = XlVAlign.xlVAlignCenter;
                    range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(add_row - 1, TVline + 1), Excel.ZellenName(add_row - 1, TVline + 2)];
                    range.Merge(Type.Missing);
                    range.Font.Bold = true;
                    range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    range.VerticalAlignment = XlVAlign.xlVAlignCenter;
                }
            }
            else if (Norm.ToUpper() == "UNI 8")
            {
                // fixed
                int TVline = 23; // line
                // UNI 8: 16 columns from 23 down to 8 and 6 rows from 7 to 12, numbered column by
                // column from the right. Column 23 holds 1 to 6, column 22 holds 7 to 12 and
                // column 8 holds 91 to 96.
                int TVx = 16; // sum of cells per x-line (2)
                int TVy = 6; // sum of x-lines (6)
                int colcounter = 1;
                for (int zei = TVline; zei >= TVline - TVx + 1; zei--)
                {
                    for (int hol = add_row; hol <= add_row + TVy - 1; hol++)
                    {
                        range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(hol, zei), Excel.ZellenName(hol, zei)];
                        range.Value2 = colcounter.ToString();
                        foreach (MRVFarbe f in Farben)
                        {
                            if (f.m_Clip.Trim() == colcounter.ToString())
                            {
                                range.Interior.Color = System.Drawing.ColorTranslator.ToOle(f.m_Farbe);
                            }
                        }
                        colcounter += 1;
                    }
                }
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(add_row, TVline - TVx + 1), Excel.ZellenName(add_row + TVy - 1, TVline)];
                range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                range.VerticalAlignment = XlVAlign.xlVAlignCenter;
                range.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                range.Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                range.Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                range.Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                range.Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = XlLineStyle.xlContinuous;
                range.Borders[XlBordersIndex.xlInsideVertical].LineStyle = XlLineStyle.xlContinuous;
                range.BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlMedium, XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

                // Column numbers 1 to 16 run right to left in row 6 above the grid. Row numbers 1
                // to 6 sit in column 24, right of the grid.
                colcounter = 1;
                for (int zei = TVline; zei >= TVline - TVx + 1; zei--)
                {
                    range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(add_row - 1, zei), Excel.ZellenName(add_row - 1, zei)];
                    range.Value2 = colcounter.ToString();
                    range.Font.Bold = true;
                    range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    range.VerticalAlignment = XlVAlign.xlVAlignCenter;
                    colcounter += 1;
                }
                colcounter = 1;
                for (int hol = add_row; hol <= add_row + TVy - 1; hol++)
                {
                    range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(hol, TVline + 1), Excel.ZellenName(hol, TVline + 1)];
                    range.Value2 = colcounter.ToString();
                    range.Font.Bold = true;
                    range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    range.VerticalAlignment = XlVAlign.xlVAlignCenter;
                    colcounter += 1;
                }
            }
            else if (Norm.ToUpper() == "UNI 11")
            {
                // fixed
                add_row = add_row + 1; // row shift for that
                // UNI 11 uses one extra caption row, so the grid starts at row 8, column numbers
                // sit in row 7 and captions in row 6. The left block spans columns 1 to 16 and
                // rows 8 to 12, numbered column by column from the left: column 1 holds 1 to 5 and
                // column 16 holds 76 to 80.
                int TVline = 16; // line
                int TVx = 16; // sum of x-lines (16)
                int TVy = 5; // sum of cells per x-line (5)

                // vorne
                int colcounter = 1;
                for (int zei = TVline - TVx + 1; zei <= TVline; zei++)
                {
                    for (int hol = add_row; hol <= add_row + TVy - 1; hol++)
                    {
                        range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(hol, zei), Excel.ZellenName(hol, zei)];
                        range.Value2 = colcounter.ToString();
                        foreach (MRVFarbe f in Farben)
                        {
                            if (f.m_Clip.Trim() == colcounter.ToString())
                            {
                                range.Interior.Color = System.Drawing.ColorTranslator.ToOle(f.m_Farbe);
                            }
                        }
                        colcounter += 1;
                    }
                }
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(add_row, TVline - TVx + 1), Excel.ZellenName(add_row + TVy - 1, TVline)];
                range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                range.VerticalAlignment = XlVAlign.xlVAlignCenter;
                range.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                range.Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                range.Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                range.Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                range.Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = XlLineStyle.xlContinuous;
                range.Borders[XlBordersIndex.xlInsideVertical].LineStyle = XlLineStyle.xlContinuous;
                range.BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlMedium, XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

                colcounter = 1;
                for (int zei = TVline - TVx + 1; zei <= TVline; zei++)
                {
                    range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(add_row - 1, zei), Excel.ZellenName(add_row - 1, zei)];
                    range.Value2 = colcounter.ToString();
                    range.Font.Bold = true;
                    range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    range.VerticalAlignment = XlVAlign.xlVAlignCenter;
                    colcounter += 1;
                }
                colcounter = 1;
                // Row numbers 1 to 5 go in column 17, between the left and right blocks.
                for (int hol = add_row; hol <= add_row + TVy - 1; hol++)
                {
                    range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(hol, TVline + 1), Excel.ZellenName(hol, TVline + 1)];
                    range.Value2 = colcounter.ToString();
                    range.Font.Bold = true;
                    range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    range.VerticalAlignment = XlVAlign.xlVAlignCenter;
                    colcounter += 1;
                }

                // vorne hinten
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(add_row - 2, TVline - TVx + 1), Excel.ZellenName(add_row - 2, TVline - TVx + 2)];
                // Captions in row 6: vorne over columns 1–2 and hinten over columns 16–18.
                range.Merge(Type.Missing);
                range.Value2 = "vorne";
                range.Font.Bold = true;
                range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                range.VerticalAlignment = XlVAlign.xlVAlignCenter;
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(add_row - 2, TVline), Excel.ZellenName(add_row - 2, TVline + 2)];
                range.Merge(Type.Missing);
                range.Value2 = "hinten";
                range.Font.Bold = true;
                range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                range.VerticalAlignment = XlVAlign.xlVAlignCenter;

                // linke/rechte Reihe
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(add_row - 2, TVline - 1), Excel.ZellenName(add_row - 2, TVline - TVx + 3)];
                // linke Reihe spans columns 3 to 15; Excel accepts the two corners in either
                // order.
                range.Merge(Type.Missing);
                range.Value2 = "linke Reihe";
                range.Font.Bold = true;
                range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                range.VerticalAlignment = XlVAlign.xlVAlignCenter;

                // The right block starts at column 18, after the shared row-number column 17, and
                // continues the numbering at 81. Columns 18 to 33 therefore hold 81 to 160, five
                // per column.
                TVline = TVline + 2;
                colcounter = 81;
                for (int zei = TVline; zei <= TVline + TVx - 1; zei++)
                {
                    for (int hol = add_row; hol <= add_row + TVy - 1; hol++)
                    {
                        range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(hol, zei), Excel.ZellenName(hol, zei)];
                        range.Value2 = colcounter.ToString();
                        foreach (MRVFarbe f in Farben)
                        {
                            if (f.m_Clip.Trim() == colcounter.ToString())
                            {
                                range.Interior.Color = System.Drawing.ColorTranslator.ToOle(f.m_Farbe);
                            }
                        }
                        colcounter += 1;
                    }
                }
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(add_row, TVline), Excel.ZellenName(add_row + TVy - 1, TVline + TVx - 1)];
                range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                range.VerticalAlignment = XlVAlign.xlVAlignCenter;
                range.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                range.Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                range.Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                range.Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                range.Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = XlLineStyle.xlContinuous;
                range.Borders[XlBordersIndex.xlInsideVertical].LineStyle = XlLineStyle.xlContinuous;
                range.BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlMedium, XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

                // The right block's column numbers restart at 1 for columns 18 to 33.
                colcounter = 1;
                for (int zei = TVline; zei <= TVline + TVx - 1; zei++)
                {
                    range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(add_row - 1, zei), Excel.ZellenName(add_row - 1, zei)];
                    range.Value2 = colcounter.ToString();
                    range.Font.Bold = true;
                    range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    range.VerticalAlignment = XlVAlign.xlVAlignCenter;
                    colcounter += 1;
                }
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(add_row - 2, TVline + TVx - 2), Excel.ZellenName(add_row - 2, TVline + TVx - 1)];
                // Row 6 captions for the right block: vorne over columns 32–33 and rechte Reihe
                // over columns 19 to 31.
                range.Merge(Type.Missing);
                range.Value2 = "vorne";
                range.Font.Bold = true;
                range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                range.VerticalAlignment = XlVAlign.xlVAlignCenter;
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(add_row - 2, TVline + 1), Excel.ZellenName(add_row - 2, TVline + TVx - 3)];
                range.Merge(Type.Missing);
                range.Value2 = "rechte Reihe";
                range.Font.Bold = true;
                range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                range.VerticalAlignment = XlVAlign.xlVAlignCenter;
            }

            // fill
            int vid_end_line = mr_start + vid_cols - 1;
            // vid_end_line is the last column of the Verband group including its optional blocks.
            // It is 6 without them, 9 with one of them and 12 with both.
            if (fgMRVTypExists)
            {
                vid_end_line = mrv_querschnitt_start + mrv_querschnitt_cols - 1;
            }
            if (fgMRMantelTypExists)
            {
                vid_end_line = mrv_mantelfarbe_start + mrv_mantelfarbe_cols - 1;
            }
            // Two-line header: a new row is inserted above the header row, which moves down by
            // one. The new row gets merged group captions over the block groups. The original row
            // is relabelled with short detail texts such as Nr., Nummer and bedarf.
            if (m_UeberschriftZweizeilig)
            {
                range = (Microsoft.Office.Interop.Excel.Range)ws.Rows[vid_line_id];
                range.Insert(XlInsertShiftDirection.xlShiftDown);
                vid_line_id = vid_line_id + 1;

                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id, vid_line), Excel.ZellenName(vid_line_id, vid_line)];
                // The style is read after the insert, from the first cell of the original header,
                // which now sits at vid_line_id. It is copied onto the new group row so both
                // header rows look alike.
                double cellInteriorColor = range.Interior.Color;
                double cellFontSize = range.Font.Size;
                string cellFontName = range.Font.Name;
                bool cellFontBold = range.Font.Bold;
                double cellFontColor = range.Font.Color;

                // The whole new row, across the table width, takes the header fill color.
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id - 1, vid_line), Excel.ZellenName(vid_line_id - 1, tab_end_line)];
                range.Interior.Color = cellInteriorColor;

                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id - 1, vid_line), Excel.ZellenName(vid_line_id - 1, vid_line + id_cols - 1)];
                range.Merge(Type.Missing);
                range.Value2 = "Clip";
                range.Font.Name = cellFontName;
                range.Font.Size = cellFontSize;
                range.Font.Bold = cellFontBold;
                range.Font.Color = cellFontColor;
                range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                range.VerticalAlignment = XlVAlign.xlVAlignCenter;
                // Verband spans from mr_start to vid_end_line, so it also covers the optional
                // Querschnitt and Mantelfarbe blocks. For example, it covers columns 3 to 12 when
                // both exist.
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id - 1, mr_start), Excel.ZellenName(vid_line_id - 1, vid_end_line)];
                range.Merge(Type.Missing);
                range.Value2 = "Verband";
                range.Font.Name = cellFontName;
                range.Font.Size = cellFontSize;
                range.Font.Bold = cellFontBold;
                range.Font.Color = cellFontColor;
                range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                range.VerticalAlignment = XlVAlign.xlVAlignCenter;
                // Mikrorohr spans the number, color-code and cross-section blocks, e.g. columns 7
                // to 19 without optional blocks.
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id - 1, mr_id_start), Excel.ZellenName(vid_line_id - 1, qs_start + mr_qs_cols - 1)];
                range.Merge(Type.Missing);
                range.Value2 = "Mikrorohr";
                range.Font.Name = cellFontName;
                range.Font.Size = cellFontSize;
                range.Font.Bold = cellFontBold;
                range.Font.Color = cellFontColor;
                range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                range.VerticalAlignment = XlVAlign.xlVAlignCenter;
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id - 1, a_id_start), Excel.ZellenName(vid_line_id - 1, a_str_start + a_str_cols - 1)];
                range.Merge(Type.Missing);
                range.Value2 = "Abnehmer";
                range.Font.Name = cellFontName;
                range.Font.Size = cellFontSize;
                range.Font.Bold = cellFontBold;
                range.Font.Color = cellFontColor;
                range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                range.VerticalAlignment = XlVAlign.xlVAlignCenter;
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id - 1, f_start), Excel.ZellenName(vid_line_id - 1, f_start + f_cols - 1)];
                range.Merge(Type.Missing);
                // Faserbedarf is split across the two rows: Faser- above and bedarf below.
                range.Value2 = "Faser-";
                range.Font.Name = cellFontName;
                range.Font.Size = cellFontSize;
                range.Font.Bold = cellFontBold;
                range.Font.Color = cellFontColor;
                range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                range.VerticalAlignment = XlVAlign.xlVAlignCenter;
                if (fgRealisiert)
                {
                    range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id - 1, mr_real_start), Excel.ZellenName(vid_line_id - 1, mr_real_start + mr_real_cols - 1)];
                    range.Merge(Type.Missing);
                    range.Value2 = "MikroR";
                    range.Font.Name = cellFontName;
                    range.Font.Size = cellFontSize;
                    range.Font.Bold = cellFontBold;
                    range.Font.Color = cellFontColor;
                    range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    range.VerticalAlignment = XlVAlign.xlVAlignCenter;
                }

                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id, vid_line), Excel.ZellenName(vid_line_id, vid_line + id_cols - 1)];
                range.Value2 = "Nr.";
                // The lower row's labels overwrite the single-line labels. The address header
                // keeps its merged cell and now reads Adresse.
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id, mr_start), Excel.ZellenName(vid_line_id, mr_start + vid_cols - 1)];
                range.Value2 = "Nummer";
                if (fgMRVTypExists)
                {
                    range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id, mrv_querschnitt_start), Excel.ZellenName(vid_line_id, mrv_querschnitt_start + mrv_querschnitt_cols - 1)];
                    range.Value2 = "Querschnitt";
                }
                if (fgMRMantelTypExists)
                {
                    range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id, mrv_mantelfarbe_start), Excel.ZellenName(vid_line_id, mrv_mantelfarbe_start + mrv_mantelfarbe_cols - 1)];
                    range.Value2 = "Mantelfarbe";
                }
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id, mr_id_start), Excel.ZellenName(vid_line_id, mr_id_start + mr_id_cols - 1)];
                range.Value2 = "Nummer";
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id, mrb_start), Excel.ZellenName(vid_line_id, mrb_start + mrb_cols - 1)];
                range.Value2 = "Farbcode";
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id, qs_start), Excel.ZellenName(vid_line_id, qs_start + mr_qs_cols - 1)];
                range.Value2 = "Querschnitt";
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id, a_id_start), Excel.ZellenName(vid_line_id, a_id_start + a_id_cols - 1)];
                range.Value2 = "Nummer";
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id, a_ort_start), Excel.ZellenName(vid_line_id, a_str_start + a_str_cols - 1)];
                range.Value2 = "Adresse";
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id, f_start), Excel.ZellenName(vid_line_id, f_start + f_cols - 1)];
                range.Value2 = "bedarf";
                if (fgRealisiert)
                {
                    range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id, mr_real_start), Excel.ZellenName(vid_line_id, mr_real_start + mr_real_cols - 1)];
                    range.Value2 = "realisiert";
                }

                // set special border for table rows
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id - 1, vid_line), Excel.ZellenName(vid_line_id, tab_end_line)];
                // Thin lines on every cell of both header rows.
                range.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                range.Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                range.Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                range.Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                range.Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = XlLineStyle.xlContinuous;
                range.Borders[XlBordersIndex.xlInsideVertical].LineStyle = XlLineStyle.xlContinuous;
                range.BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlThin, XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
            }

            // set special border for table rows
            range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id + 1, vid_line), Excel.ZellenName(ws.UsedRange.Rows.Count, tab_end_line)];
            // Thin lines on every cell of the data rows, from below the header to the last used
            // row.
            range.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            range.Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            range.Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            range.Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            range.Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = XlLineStyle.xlContinuous;
            range.Borders[XlBordersIndex.xlInsideVertical].LineStyle = XlLineStyle.xlContinuous;
            range.BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlThin, XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

            // Single-line header: one medium frame around the header row and another around the
            // whole data area.
            if (!m_UeberschriftZweizeilig)
            {
                // set border for th/tr row
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id, vid_line), Excel.ZellenName(vid_line_id, tab_end_line)];
                range.BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlMedium, XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);

                // set border for tr row
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id + 1, vid_line), Excel.ZellenName(ws.UsedRange.Rows.Count, tab_end_line)];
                range.BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlMedium, XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
            }

            // set special border for tr rows
            if (m_UeberschriftZweizeilig)
            {
                // top
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id - 1, vid_line), Excel.ZellenName(vid_line_id, vid_line + id_cols - 1)];
                // Two-line header: medium frames around each column group, drawn separately for
                // the two header rows together and for the data rows, so group boundaries stand
                // out.
                range.BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlMedium, XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id - 1, mr_start), Excel.ZellenName(vid_line_id, vid_end_line)];
                range.BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlMedium, XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id - 1, mr_id_start), Excel.ZellenName(vid_line_id, qs_start + mr_qs_cols - 1)];
                range.BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlMedium, XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id - 1, a_id_start), Excel.ZellenName(vid_line_id, a_str_start + a_str_cols - 1)];
                range.BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlMedium, XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id - 1, f_start), Excel.ZellenName(vid_line_id, f_start + f_cols - 1)];
                range.BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlMedium, XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
                if (fgRealisiert)
                {
                    range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id - 1, mr_real_start), Excel.ZellenName(vid_line_id, mr_real_start + mr_real_cols - 1)];
                    range.BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlMedium, XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
                }

                // tr rows
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id + 1, vid_line), Excel.ZellenName(ws.UsedRange.Rows.Count, vid_line + id_cols - 1)];
                range.BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlMedium, XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id + 1, mr_start), Excel.ZellenName(ws.UsedRange.Rows.Count, vid_end_line)];
                range.BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlMedium, XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id + 1, mr_id_start), Excel.ZellenName(ws.UsedRange.Rows.Count, qs_start + mr_qs_cols - 1)];
                range.BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlMedium, XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id + 1, a_id_start), Excel.ZellenName(ws.UsedRange.Rows.Count, a_str_start + a_str_cols - 1)];
                range.BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlMedium, XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id + 1, f_start), Excel.ZellenName(ws.UsedRange.Rows.Count, f_start + f_cols - 1)];
                range.BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlMedium, XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
                if (fgRealisiert)
                {
                    range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id + 1, mr_real_start), Excel.ZellenName(ws.UsedRange.Rows.Count, mr_real_start + mr_real_cols - 1)];
                    range.BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlMedium, XlColorIndex.xlColorIndexAutomatic, Type.Missing, Type.Missing);
                }
            }

            // formatierungen
            if (fgRealisiert)
            {
                // The realisiert values are centered, overriding the right alignment set earlier.
                range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(vid_line_id + 1, mr_real_start), Excel.ZellenName(ws.UsedRange.Rows.Count, mr_real_start + mr_real_cols - 1)];
                range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                range.VerticalAlignment = XlVAlign.xlVAlignCenter;
            }

            // page setup
            ws.PageSetup.CenterHeader = "";
            // &P and &N are Excel's page-number and page-count codes. Zoom off, FitToPagesWide 1
            // and FitToPagesTall false scale the sheet to one page wide with as many pages down as
            // needed.
            ws.PageSetup.CenterFooter = "Seite &P von &N";
            ws.PageSetup.Zoom = false;
            ws.PageSetup.FitToPagesWide = 1;
            ws.PageSetup.FitToPagesTall = false;

            // orientierung
            string fgOrientierung = "";
            // The LWL-specific orientation parameter wins; if it is blank, the general
            // Excel-Export one is used.
            m_FormHaupt.GibParAllg("LWL Verteiler > Excel-Export > Orientierung", ref fgOrientierung, false);
            if (string.IsNullOrEmpty(fgOrientierung.Trim()))
            {
                // orientierung ist nicht gesetzt --> allgemeiner parameter
                m_FormHaupt.GibParAllg("Excel-Export > Orientierung", ref fgOrientierung, false);
            }
            // Only "1" selects portrait. Any other value, including an empty one, gives landscape.
            if (fgOrientierung.ToUpper().Trim() == "1")
            {
                // portrait
                ws.PageSetup.Orientation = XlPageOrientation.xlPortrait;
            }
            else
            {
                // landscape
                ws.PageSetup.Orientation = XlPageOrientation.xlLandscape;
            }

            // papier
            string fgPapier = "";
            // Paper size is looked up the same way, LWL-specific first, then the general
            // parameter.
            m_FormHaupt.GibParAllg("LWL Verteiler > Excel-Export > Papiergröße", ref fgPapier, false);
            if (string.IsNullOrEmpty(fgPapier.Trim()))
            {
                // Papiergröße ist nicht gesetzt --> allgemeiner parameter
                m_FormHaupt.GibParAllg("Excel-Export > Papiergröße", ref fgPapier, false);
            }
            // A3, A4, A5, B4 and B5 are recognised after trimming, in any case. Everything else,
            // including empty, gives A4.
            if (fgPapier.ToUpper().Trim() == "A3")
            {
                // A3
                ws.PageSetup.PaperSize = XlPaperSize.xlPaperA3;
            }
            else if (fgPapier.ToUpper().Trim() == "A4")
            {
                // A4
                ws.PageSetup.PaperSize = XlPaperSize.xlPaperA4;
            }
            else if (fgPapier.ToUpper().Trim() == "A5")
            {
                // A5
                ws.PageSetup.PaperSize = XlPaperSize.xlPaperA5;
            }
            else if (fgPapier.ToUpper().Trim() == "B4")
            {
                // B4
                ws.PageSetup.PaperSize = XlPaperSize.xlPaperB4;
            }
            else if (fgPapier.ToUpper().Trim() == "B5")
            {
                // B5
                ws.PageSetup.PaperSize = XlPaperSize.xlPaperB5;
            }
            else
            {
                // A4
                ws.PageSetup.PaperSize = XlPaperSize.xlPaperA4;
            }

            // scroll to A1
            range = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(1, 1), Excel.ZellenName(1, 1)];
            // Scrolling to A1 first makes the frozen area start at the top of the sheet.
            range.Activate();

            // fix freeze pane
            excelApp.ActiveWindow.SplitRow = vid_line_id;
            // Freezing at SplitRow vid_line_id keeps the title area, the clip grid and the header
            // rows visible while the data scrolls.
            excelApp.ActiveWindow.FreezePanes = true;

            // datei oeffnen
            if (fgDateiOeffnen && !m_fgDokuImport)
            {
                // Only a single interactive selection without document import is shown to the
                // user. The minimize-then-maximize sequence leaves its window maximized. All other
                // cases keep Excel hidden and quit it at the end of this method.
                excelApp.Visible = true;
                excelApp.ActiveWindow.WindowState = XlWindowState.xlMinimized;
                excelApp.ActiveWindow.WindowState = XlWindowState.xlMaximized;
            }
            else
            {
                excelApp.Visible = false;
            }

            // datei erst löschen falls die gleiche als xls existiert
            string NoExelFile = Path.ChangeExtension(exExportieren.AusExcelPfad, "xls");
            try
            {
                // Removes a file at the temporary path with extension xls. File.Delete does
                // nothing for a missing file, and any other error is ignored.
                File.Delete(NoExelFile);
            }
            catch (Exception)
            {
            }

            // new file info
            FileInfo fInfo = new FileInfo(exExportieren.AusExcelPfad);

            // temp. export-pfad vorhanden?
            bool fgPfadVorhanden = false;
            // A copy is saved to the export folder only when the path is non-blank and exists. In
            // document-import mode GibExportPfad returns an empty string for missing folders, and
            // then only the document copies are written.
            if (!String.IsNullOrWhiteSpace(m_ExcelPfadNeu) && System.IO.Directory.Exists(m_ExcelPfadNeu))
            {
                fgPfadVorhanden = true;
            }

            // variablen
            string ThisFullPath = "";
            string AddDateiname = "";
            string PdfDateiname = "";
            // Set to false by a failed save; it then blocks registration in T_Dokumente for this
            // key.
            bool fgSpeichernOK = true;

            // filename
            string NameNeuVorlage = "{3}-{4:00}-{5:00}_{6:00}-{7:00}-{8:00}_(UDV_Export)_(LWL_Verteiler)_({0})_({1})_({2}))";
            // Export file name pattern:
            // YYYY-MM-DD_hh-mm-ss_(UDV_Export)_(LWL_Verteiler)_(VID)_(VT)_(Norm)), built from the
            // current time and the customer info values. The suffix and extension are added below.
            string fileNameMitPfad = string.Format(NameNeuVorlage, VID, VT, Norm, DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);

            // Document file names start with a new GUID, so every filing gets its own name. VID,
            // VT and Norm are lowercased, spaces are removed and ß, ä, ü and ö are spelled out,
            // e.g. Norm "UNI 4" becomes uni4 and "Süd" becomes sued.
            string DokuDateiname = String.Format("{0}_spleissuebersicht_{1}_{2}_{3}", Guid.NewGuid().ToString(), VID.ToLower().Replace(" ", "").Replace("ß", "ss").Replace("ä", "ae").Replace("ü", "ue").Replace("ö", "oe"), VT.ToLower().Replace(" ", "").Replace("ß", "ss").Replace("ä", "ae").Replace("ü", "ue").Replace("ö", "oe"), Norm.ToLower().Replace(" ", "").Replace("ß", "ss").Replace("ä", "ae").Replace("ü", "ue").Replace("ö", "oe"));

            // hier punkt in dateiname einbauen falls dopplungen vorhanden sind
            string ExtraStr = "";
            string ExcelType = "";

            if (m_fgDokuImport)
            {
                // The PDF goes into the document folder resolved by DokuDBVerbindungHerstellen,
                // under the same GUID-based name as the Excel copy.
                PdfDateiname = Path.Combine(m_DokuVwgOrdner, DokuDateiname + ".pdf");
            }

            // xlsx when the registry showed version 12 or later. Both branches build the same
            // paths and differ only in extension and save format.
            if (m_ExcelType == "xlsx")
            {
                ExcelType = ".xlsx";

                // new file for Export-Pfad
                if (fgPfadVorhanden)
                {
                    ThisFullPath = Path.Combine(m_ExcelPfadNeu, fileNameMitPfad + ExtraStr + ExcelType);
                }

                // new file for DokuVwg
                if (m_fgDokuImport)
                {
                    // The Excel copy for the document folder shares its base name with the PDF.
                    AddDateiname = Path.Combine(m_DokuVwgOrdner, DokuDateiname + ExcelType);
                }

                // sonstige pfade
                if (!m_fgDokuImport)
                {
                    // punkt einbauen falls dopplungen.....
                    if (fgPfadVorhanden)
                    {
                        // Outside document import, an existing file gets a numbered suffix. With
                        // X.xlsx and X_01.xlsx present, the copy is saved as X_02.xlsx.
                        int iSuffix = 1;
                        while (File.Exists(ThisFullPath))
                        {
                            ExtraStr = string.Format("_{0}", iSuffix.ToString("00"));
                            ThisFullPath = Path.Combine(m_ExcelPfadNeu, fileNameMitPfad + ExtraStr + ExcelType);
                            iSuffix++;
                        }
                    }
                }

                // xlsx - files
                try
                {
                    if (fgPfadVorhanden)
                    {
                        // Saving goes in order: export folder, document Excel copy, then PDF. Each
                        // SaveAs makes the workbook refer to the newly saved file, and the PDF is
                        // exported from that same workbook.
                        wb.SaveAs(ThisFullPath, XlFileFormat.xlOpenXMLWorkbook, Type.Missing, Type.Missing, false, false, XlSaveAsAccessMode.xlNoChange, XlSaveConflictResolution.xlUserResolution, true, Type.Missing, Type.Missing, Type.Missing);
                    }

                    if (m_fgDokuImport)
                    {
                        if (m_fgExcel)
                        {
                            wb.SaveAs(AddDateiname, XlFileFormat.xlOpenXMLWorkbook, Type.Missing, Type.Missing, false, false, XlSaveAsAccessMode.xlNoChange, XlSaveConflictResolution.xlUserResolution, true, Type.Missing, Type.Missing, Type.Missing);
                        }
                        if (m_fgPDF)
                        {
                            // The PDF is written even when m_fgExcel is off, so PDF-only filing
                            // still needs this workbook state.
                            wb.ExportAsFixedFormat(XlFixedFormatType.xlTypePDF, PdfDateiname, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                        }
                    }
                }
                catch (Exception)
                {
                    // A failed save is logged and flagged but does not end Export. Registration is
                    // skipped afterwards because fgSpeichernOK is false.
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Warnung, String.Format("      \t  Datei konnte nicht temporär gespeichert werden. Dies könnte daran liegen, dass eine Datei mit gleichem Namen existiert, die nicht überschrieben werden kann!"));
                    }
                    m_fgFehlerVorhanden = true;
                    fgSpeichernOK = false;
                }
            }
            else
            {
                // Same steps as the xlsx branch, saved with XlFileFormat.xlExcel5.
                ExcelType = ".xls";

                // new file for Export-Pfad
                if (fgPfadVorhanden)
                {
                    ThisFullPath = Path.Combine(m_ExcelPfadNeu, fileNameMitPfad + ExtraStr + ExcelType);
                }

                // new file for DokuVwg
                if (m_fgDokuImport)
                {
                    AddDateiname = Path.Combine(m_DokuVwgOrdner, DokuDateiname + ExcelType);
                }

                // sonstige pfade
                if (!m_fgDokuImport)
                {
                    // punkt einbauen falls dopplungen.....
                    if (fgPfadVorhanden)
                    {
                        // Same numbered-suffix search as in the xlsx branch, e.g. X.xls and
                        // X_01.xls present give X_02.xls.
                        int iSuffix = 1;
                        while (File.Exists(ThisFullPath))
                        {
                            ExtraStr = string.Format("_{0}", iSuffix.ToString("00"));
                            ThisFullPath = Path.Combine(m_ExcelPfadNeu, fileNameMitPfad + ExtraStr + ExcelType);
                            iSuffix++;
                        }
                    }
                }

                // xls - files
                try
                {
                    if (fgPfadVorhanden)
                    {
                        wb.SaveAs(ThisFullPath, XlFileFormat.xlExcel5, Type.Missing, Type.Missing, Type.Missing, Type.Missing, XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    }

                    if (m_fgDokuImport)
                    {
                        if (m_fgExcel)
                        {
                            wb.SaveAs(AddDateiname, XlFileFormat.xlExcel5, Type.Missing, Type.Missing, Type.Missing, Type.Missing, XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                        }
                        if (m_fgPDF)
                        {
                            wb.ExportAsFixedFormat(XlFixedFormatType.xlTypePDF, PdfDateiname, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                        }
                    }
                }
                catch (Exception)
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Warnung, String.Format("      \t  Datei konnte nicht temporär gespeichert werden. Dies könnte daran liegen, dass eine Datei mit gleichem Namen existiert, die nicht überschrieben werden kann!"));
                    }
                    m_fgFehlerVorhanden = true;
                    fgSpeichernOK = false;
                }
            }

            // delete xml
            try
            {
                // The temporary file from ExcelXMLSchreiben is removed; a failure is only logged
                // at level Wichtig.
                File.Delete(exExportieren.AusExcelPfad);
            }
            catch (Exception)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Wichtig, String.Format("        \t  XML konnte nicht geloescht werden werden! Pfad: {0}", exExportieren.AusExcelPfad));
                }
            }

            // dokuvwg mdb
            if (fgSpeichernOK && m_fgDokuImport)
            {
                // Registration runs only when every save succeeded. If it fails, the Excel copy in
                // the document folder is deleted and the error flag set.
                if (!InDokuVwgUebertragen(DokuDateiname + ExcelType, DokuDateiname + ".pdf", Id, Bezeichnerpfad))
                {
                    m_fgFehlerVorhanden = true;

                    // datei loeschen
                    try
                    {
                        // Deleting AddDateiname keeps the document folder from holding an Excel
                        // file that no T_Dokumente row names.
                        File.Delete(AddDateiname);
                    }
                    catch (Exception)
                    {
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(Log.Wichtigkeit.Warnung, String.Format("      \t  Datei konnte nicht geloescht werden werden! Pfad: {0}", AddDateiname));
                        }
                    }
                }
            }

            // kill excel
            if (!fgDateiOeffnen || m_fgDokuImport)
            {
                // kompletten Speicher freigeben
                try
                {
                    // Freigabe
                    while (System.Runtime.InteropServices.Marshal.ReleaseComObject(ws) != 0) ;
                    // The loop above released the worksheet wrapper until its count reached 0. The
                    // reference is dropped and collected, then the workbook closes and the hidden
                    // Excel instance quits. A report shown to the user keeps its Excel instance
                    // open.
                    ws = null;
                    System.GC.Collect();
                    System.GC.WaitForPendingFinalizers();
                }
                catch
                {
                }
                wb.Close(Type.Missing, Type.Missing, Type.Missing);
                excelApp.Quit();
                System.GC.Collect();
            }

            // Returns true even when saving or registration failed; those outcomes travel through
            // m_fgFehlerVorhanden.
            return true;
        }

        /// <summary>
        /// Registers the new files in T_Dokumente for key Id and the main form's table id. Every
        /// row is written with the same fixed Bemerkung, and that remark is how earlier generated
        /// entries are found again for replacement.
        /// </summary>
        private bool InDokuVwgUebertragen(string Dateiname, string DateinamePDF, string Id, string Bezeichnerpfad)
        {
            string TabId = m_FormHaupt.m_TabellenInfo.Id;
            string Bezeichnung = String.Format("LWL-Masterplan Verteilerübersicht vom {0}", DateTime.Now.ToString("dd.MM.yyyy"));
            string Bemerkung = "Automatisch erzeugte LWL-Masterplan Verteilerübersicht";
            List<string> SQLs = new List<string>();
            List<string> AltDateinamen = null;

            if (!m_fgDateienBehalten)
            {
                // Old file names are read before the DELETE runs, because the rows naming them are
                // gone afterwards. Only rows with this key, table and fixed remark are removed;
                // rows with other remarks stay.
                AltDateinamen = HoleDateinamen(Id, TabId, Bemerkung);
                SQLs.Add(String.Format("DELETE FROM T_Dokumente WHERE UDVSchluesselWert = '{0}' AND UDVTabId = '{1}' AND Bemerkung = '{2}'", SQLText(Id), SQLText(TabId), SQLText(Bemerkung)));
            }

            // excel
            if (m_fgExcel)
            {
                // UDVSchluesselFeld is always stored as ID_GUID. ErstelltAm gets only the date
                // from AccessSQLAusDateTime, and every text value passes through SQLText.
                SQLs.Add(String.Format("INSERT INTO T_Dokumente (Bezeichnung,DateiName,UDVSchluesselFeld,UDVSchluesselWert,UDVTabId,UDVBezeichnerPfad,Bemerkung,ErstelltAm) VALUES ('{0}','{1}','ID_GUID', '{2}','{3}','{4}','{5}',{6})", SQLText(Bezeichnung), SQLText(Dateiname), SQLText(Id), SQLText(TabId), SQLText(Bezeichnerpfad), SQLText(Bemerkung), this.AccessSQLAusDateTime(System.DateTime.Now)));
            }

            // pdf
            if (m_fgPDF)
            {
                // The PDF entry carries the same data as the Excel entry except for the file name.
                SQLs.Add(String.Format("INSERT INTO T_Dokumente (Bezeichnung,DateiName,UDVSchluesselFeld,UDVSchluesselWert,UDVTabId,UDVBezeichnerPfad,Bemerkung,ErstelltAm) VALUES ('{0}','{1}','ID_GUID', '{2}','{3}','{4}','{5}',{6})", SQLText(Bezeichnung), SQLText(DateinamePDF), SQLText(Id), SQLText(TabId), SQLText(Bezeichnerpfad), SQLText(Bemerkung), this.AccessSQLAusDateTime(System.DateTime.Now)));
            }

            // DELETE and INSERTs run in one transaction. A failure leaves the table as before, and
            // the caller then removes the new Excel copy.
            if (!this.DokuDBSQLsAusfuehren(SQLs))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Warnung, String.Format("      \t  Bericht konnte nicht in DokuVwg eingetragen werden!"));
                }
                return false;
            }

            // Old files are deleted only after the commit, so the files and the rows still match
            // if the transaction fails. A null list from a failed lookup skips this step, and each
            // failed deletion logs a warning but continues.
            if (AltDateinamen != null)
            {
                foreach (string Datei in AltDateinamen)
                {
                    try
                    {
                        // datei loeschen
                        File.Delete(Path.Combine(m_DokuVwgOrdner, Datei));
                    }
                    catch (Exception)
                    {
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(Log.Wichtigkeit.Warnung, String.Format("      \t  Alte Dateien konnten nicht vollständig gelöscht werden!"));
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the file names of earlier generated documents for the key. It returns null when
        /// the query fails, an empty list when no rows match, and otherwise the trimmed DateiName
        /// values.
        /// </summary>
        private List<string> HoleDateinamen(string Id, string TabId, string Bemerkung)
        {
            List<string> Dateinamen = new List<string>();

            string SQL = string.Format("SELECT DateiName FROM T_Dokumente WHERE UDVSchluesselWert = '{0}' AND UDVTabId = '{1}' AND Bemerkung = '{2}'", SQLText(Id), SQLText(TabId), SQLText(Bemerkung));
            // The reader of m_DBDoku is closed on every path below before the next statement runs
            // on that connection.
            if (!m_DBDoku.SQLAbfrage(SQL))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Warnung, String.Format("      \t  Daten einlesen fehlgeschlagen! SQL: " + SQL));
                }
                if (m_DBDoku.Reader != null)
                {
                    m_DBDoku.Reader.Close();
                }
                return null;
            }

            if (!m_DBDoku.Reader.HasRows)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Info, String.Format("        \t  Keine Dateien zum Löschen vorhanden."));
                }
                if (m_DBDoku.Reader != null)
                {
                    m_DBDoku.Reader.Close();
                }
                return Dateinamen;
            }
            // Names are read in the order the query returns them; duplicates are kept.
            while (m_DBDoku.Reader.Read())
            {
                Dateinamen.Add(m_DBDoku.Reader["DateiName"].ToString().Trim());
            }

            if (m_DBDoku.Reader != null)
            {
                m_DBDoku.Reader.Close();
            }

            return Dateinamen;
        }

        /// <summary>
        /// Runs the statements in order inside one transaction on m_DBDoku. The first failing
        /// statement is logged, the transaction is rolled back and false is returned; otherwise
        /// everything is committed. An empty list simply commits an empty transaction.
        /// </summary>
        private bool DokuDBSQLsAusfuehren(List<string> SQLs)
        {
            m_DBDoku.TransaktionBeginnen();

            foreach (string SQL in SQLs)
            {
                if (!m_DBDoku.SQLAktion(SQL))
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Warnung, "      \t  Bericht konnte nicht in die DokuVwg geschrieben werden! SQL:\r\n\r\n" + SQL + "\r\n");
                    }
                    m_DBDoku.TransaktionAbbrechen();
                    return false;
                }
            }

            m_DBDoku.TransaktionBeenden();
            return true;
        }

        /// <summary>
        /// Turns a date into an Access SQL literal. DateTime.MinValue becomes NULL; anything else
        /// becomes CDATE('yyyy-MM-dd') with the time dropped, so a value on the fifth of March
        /// gives CDATE('YYYY-03-05') with its own year.
        /// </summary>
        private string AccessSQLAusDateTime(DateTime dt)
        {
            if (dt == DateTime.MinValue)
            {
                return "NULL";
            }
            else
            {
                return "CDATE('" + dt.ToString("yyyy-MM-dd") + "')";
            }
        }

        /// <summary>
        /// Resolves the document database path and document folder from parameters, then opens
        /// m_DBDoku. It must succeed before any InDokuVwgUebertragen call. A failed lookup or an
        /// empty database path returns false after a log entry.
        /// </summary>
        private bool DokuDBVerbindungHerstellen()
        {
            // db ordner/pfad bestimmen
            if (!m_FormHaupt.GibParAllg("DokuVwg > MdbPfad", ref m_DokuVwgMdb, false))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Warnung, String.Format("      \t  Parameter ermitteln fehlgeschlagen! Parameter: {0}", "DokuVwg > MdbPfad"));
                }
                return false;
            }

            // The document folder is read into m_DokuVwgOrdner, which Export and
            // InDokuVwgUebertragen use for every filed file.
            if (!m_FormHaupt.GibParAllg("DokuVwg > OrdnerDokumente", ref m_DokuVwgOrdner, false))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Warnung, String.Format("      \t  Parameter ermitteln fehlgeschlagen! Parameter: {0}", "DokuVwg > OrdnerDokumente"));
                }
                return false;
            }

            // -ggf. relativen Pfad auflösen
            if (m_DokuVwgMdb != "")
            {
                // A path counts as absolute when it starts with a backslash or contains a colon
                // anywhere, as UNC and drive paths do. Anything else is combined with the folder
                // of this instance's m_MDBParaPfad and normalised, so ..\Doku\doku.mdb next to
                // X\cvUDV\cvUDV.mdb becomes X\Doku\doku.mdb.
                if (!Regex.IsMatch(m_DokuVwgMdb, "^\\\\|:"))
                {
                    m_DokuVwgMdb = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), m_DokuVwgMdb));
                }
                // The document folder is resolved the same way, but only when a database path is
                // set.
                if (!Regex.IsMatch(m_DokuVwgOrdner, "^\\\\|:"))
                {
                    m_DokuVwgOrdner = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), m_DokuVwgOrdner));
                }
            }
            else
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Warnung, String.Format("      \t  Pfad zur Dokumenten-DB ermitteln fehlgeschlagen!"));
                }
                return false;
            }

            // verbindung
            m_DBDoku = new SYVELIO.DB();
            // Error messages from the DB object are turned off, so connection failures show up
            // only in the log.
            m_DBDoku.FehlerMeldungAusgeben = false;

            // Ohne Passwort
            string sVerbindung = string.Format("{0};Data Source={1};Persist Security Info=False", m_JetProvider, m_DokuVwgMdb);
            // A connection without password is tried first. Only if that fails is the password
            // from GibMdbPasswort added.
            if (!m_DBDoku.Verbinden(sVerbindung))
            {
                // Mit Passwort
                string sPW = GibMdbPasswort();
                // The second attempt uses the same Jet provider and data source with the Jet
                // OLEDB:Database Password property.
                sVerbindung = string.Format("{0};Data Source={1};Jet OLEDB:Database Password={2}", m_JetProvider, m_DokuVwgMdb, sPW);
                if (!m_DBDoku.Verbinden(sVerbindung))
                {
                    // ohne erfolg
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Warnung, String.Format("      \t  Verbindung zur Dokumenten-DB fehlgeschlagen! Pfad: {0}", m_DokuVwgMdb));
                    }

                    return false;
                }
            }

            return true;
        }

        private string GibMdbPasswort()
        {
            Configuration cAssembly;
            cAssembly = ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location);
            KeyValueConfigurationElement myCE = cAssembly.AppSettings.Settings["PasswortParameterMdb"];

            // Reads the appSettings entry PasswortParameterMdb from the executing assembly's
            // configuration file and returns its value after
            // StringVerschluesselung.TripleDes.Decrypt.
            return StringVerschluesselung.TripleDes.Decrypt(myCE.Value);
        }

        /// <summary>
        /// Closes the document database if it was opened, then the log. Ausfuehren calls it once,
        /// after all keys are exported.
        /// </summary>
        private void VerbindungenSchliessen()
        {
            if (m_DBDoku != null)
            {
                m_DBDoku.Schliessen();
            }
            if (m_Log != null)
            {
                m_Log.Schliessen();
            }
        }

        /// <summary>
        /// Closes the log again so its file is complete. It then opens the log in Notepad when an
        /// error occurred and this instance has not shown it yet.
        /// </summary>
        private void OeffneLog()
        {
            if (m_Log != null)
            {
                // Datei ansehen
                m_Log.Schliessen();

                if (m_fgZeigeLog && !m_fgLogAngezeigt)
                {
                    m_fgLogAngezeigt = true;
                    System.Diagnostics.Process.Start("notepad.exe", m_Log.m_LogDateiPfad);
                }
            }
        }
        #endregion

        #region ExportObjekt

        /// <summary>
        /// One key to export. m_Id is the record key substituted into the SQL and stored in
        /// T_Dokumente; m_BezeichnerPfad is only read when document import is on.
        /// </summary>
        public class ExportObjekt
        {
            public string m_Id;
            public string m_BezeichnerPfad;
        }

        #endregion

        #region MRVFarbe

        /// <summary>
        /// Pairs the clip text of a table row with the shading color that row received, so the clip
        /// grid can color the cell with the same number.
        /// </summary>
        private class MRVFarbe
        {
            public string m_Clip;
            public System.Drawing.Color m_Farbe;

            public MRVFarbe(string Clip, System.Drawing.Color Farbe)
            {
                m_Clip = Clip;
                m_Farbe = Farbe;
            }
        }

        #endregion
    }
}
