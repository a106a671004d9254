/*
 * Turns the result of the care-list query into a formatted Excel workbook with several sheets and
 * stores it. Export sends the SQL from SQL() through ExcelXMLSchreiben to get a raw file, opens
 * that file with Excel automation and finds each known column by the code name in its first row,
 * recording both single columns and the first and last column of each heading group. Those column
 * numbers then drive a fixed order of steps: insert four heading rows, write titles, group
 * headings, edit info and field labels, colour the data rows, merge, delete the focus column,
 * filter, freeze and size. A version sheet and a legend sheet follow, then page setup, a save as
 * .xlsx with an .xls fallback into the configured folder, the document store or both, and finally
 * Excel is either left open for the user or closed. Colours, heading texts, heading rows, the log,
 * the edit and version lists, the target folders and the error flag come from m_ fields shared
 * with the rest of the partial class.
 */
using SYVELIO;
using Microsoft.Office.Interop.Excel;
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace PrjObviro
{
    public partial class Betreuungsliste
    {
        /// <summary>
        /// Returns false only when the SQL is blank or the exporter cannot produce its file; Excel
        /// has not been started at either point, so nothing needs closing. Once Excel is running
        /// the method returns true even if every save failed; such failures show up in
        /// m_fgFehlerVorhanden and the log instead. fgDateiOeffnen asks to leave the workbook open
        /// for the user, but that request is ignored while m_fgDokuImport is set.
        /// </summary>
        private bool Export(bool fgDateiOeffnen)
        {
            // The query is kept in m_SQL because the exporter receives it below; it is checked for
            // being blank before anything else happens.
            m_SQL = SQL();

            // Trim makes a query made only of spaces count as empty, so it is rejected the same
            // way as an empty one.
            if (string.IsNullOrEmpty(m_SQL.Trim()))
            {
                // In an interactive run the problem is shown in a message box; when m_fgExtern is
                // set no dialog appears and the text goes only to the log, and only if a log
                // exists.
                if (!m_fgExtern)
                {
                    MeldungsFenster.Zeigen("Ungültiger SQL! Bitte prüfen Sie den Parameter: \"Betreuungsliste > Excel-Export > SQL\"");
                }
                else
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Hoch, $"      \t  Ungültiger SQL! Bitte prüfen Sie den Parameter: \"Betreuungsliste > Excel-Export > SQL\"");
                    }
                }
                // Leaving here happens before the exporter or Excel is created, so no files or
                // automation objects are left behind.
                return false;
            }

            // m_Log may be null; every log call in this method sits behind the same null test, so
            // logging is optional throughout the export.
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Gering, $"        \t  Beginn Export.");
            }

            // The raw data sheet comes from ExcelXMLSchreiben, which is given the database factory
            // and the SQL; the path of the file it writes is read from AusExcelPfad once
            // ErzeugeExcelXml has succeeded.
            ExcelXMLSchreiben objExport = new ExcelXMLSchreiben();
            objExport.EinDBFactory = m_DB;
            objExport.EinSQL = m_SQL;
            // The exporter neither starts Excel nor asks for a save location: this method opens
            // the file with its own Excel instance and builds the final target names further down.
            objExport.EinExcelStarten = false;
            objExport.EinDialogSpeichernUnter = false;
            objExport.EinTabellenBlattName = "Betreuungsliste";
            // The working file name contains the current date as ToShortDateString formats it in
            // the machine's culture; the names of the saved results are built separately later and
            // do not reuse this one.
            objExport.EinDateiName = $"(UDV_Export)_(Betreuungsliste)_{DateTime.Now.ToShortDateString()}.xls";
            objExport.EinMetadatenAusgeben = false;

            // When no file could be produced the method stops with false; nothing is logged or
            // shown at this point, so any message has to come from the exporter.
            if (!objExport.ErzeugeExcelXml())
            {
                return false;
            }

            System.GC.Collect();

            // A dedicated Excel instance is started for this export. It is quit at the end only
            // when the workbook is not left open for the user; otherwise the user takes over this
            // instance.
            Microsoft.Office.Interop.Excel.Application exApp = new Microsoft.Office.Interop.Excel.Application();
            // With alerts off Excel does not stop on prompts, for example when merging cells that
            // hold several values or when SaveAs meets an existing file.
            exApp.DisplayAlerts = false;

            // The path of the raw file is needed twice more: to open it here and to delete it
            // after the results have been saved.
            string strPath = objExport.AusExcelPfad;

            // Excel-Datei öffnen
            Microsoft.Office.Interop.Excel.Workbook ExcelWorkbook = exApp.Workbooks.Open(strPath, 0, false, 5, "", "", false,
                Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, "", true, false, 0, true, false, false);

            // Two empty sheets are appended after the current last sheet. Later steps fetch sheets
            // 2 and 3 by position for the version overview and the legend, which lands on these
            // new sheets when the opened file has a single sheet.
            ExcelWorkbook.Worksheets.Add(Missing.Value, ExcelWorkbook.Worksheets[ExcelWorkbook.Worksheets.Count], 1, Missing.Value);
            ExcelWorkbook.Worksheets.Add(Missing.Value, ExcelWorkbook.Worksheets[ExcelWorkbook.Worksheets.Count], 1, Missing.Value);

            // Sheet 1 is the data sheet from the exporter. exApp.Worksheets refers to the active
            // workbook, which at this point is the file that was just opened.
            Microsoft.Office.Interop.Excel.Worksheet ws = exApp.Worksheets[1] as Microsoft.Office.Interop.Excel.Worksheet;

            // Activation matters because FreezePanes, SplitRow and SplitColumn are set on the
            // active window and therefore act on whichever sheet is active.
            ws.Activate();

            // Column numbers of single known fields, counted from 1. A value of 0 means the code
            // name was not found, and every later step that uses one of them is skipped while it
            // stays 0. The variable names do not always match the code they are taken from
            // (intTechnologieSpalteEMSR_PL, for example, holds the column headed EBH), so check
            // the scan loop before you reuse one.
            var intGebaeudeInfoSpalteLiegenschaft = 0;
            var intGebaeudeInfoSpalteGebaeudeId = 0;
            var intGebaeudeInfoSpalteGebaeudeNummer = 0;
            var intGebaeudeInfoSpalteGebaeudeTeil = 0;
            var intGebaeudeInfoSpalteHauptGebaeude = 0;
            var intGebaeudeInfoSpalteGebSchwerpunkt = 0;
            var intGebaeudeInfoSpalteBetriebBez = 0;
            var intGebaeudeInfoSpalteBetriebBezBem = 0;
            var intGebaeudeInfoSpalteGebaeudeBetreiber = 0;
            var intGebaeudeInfoSpalteGebaeudeTyp = 0;
            var intGebaeudeInfoSpalteBetriebsleiter = 0;
            var intGebaeudeInfoSpalteTechnischerKoordinator = 0;
            var intGebaeudeInfoSpalteBetriebsingenieur = 0;
            var intGebaeudeInfoSpalteBetriebsingenieursAssistent = 0;
            // intGebaeudeAngenommenVonTeam holds the SORTIER column, which later gets the label
            // Sortierfeld.
            var intGebaeudeAngenommenVonTeam = 0;
            var intGebaeudeInfoSpalteBetriebGruppe = 0;
            var intGebaeudeInfoT3MeldungRelevant = 0;
            var intGebaeudeInfoSpalteBusinessektor = 0;
            var intGebaeudeInfoSpalteStatus = 0;
            // The Technologie variables are filled from the codes SM_ETE to ENERGIERAUM_PATEN. The
            // field labels written later follow the code in the header, not the variable name.
            var intTechnologieSpalteSM_ETE = 0;
            var intTechnologieSpalteElektroAnlagenVerantw = 0;
            var intTechnologieSpalteA = 0;
            var intTechnologieSpalteEMR = 0;
            var intTechnologieSpalteEUB_W = 0;
            var intTechnologieSpalteETGZelle = 0;
            var intTechnologieSpalteGFH_0 = 0;
            var intTechnologieSpalte26kVEAA = 0;
            var intTechnologieSpalteEAA_EAA = 0;
            var intTechnologieSpalteEA_EA = 0;
            var intTechnologieSpalteEMSR_PL = 0;
            var intTechnologieSpalteBusSm = 0;
            var intTechnologieSpalteEBH = 0;
            var intTechnologieSpalteELT_ENG = 0;
            var intTechnologieSpalteGA_PL = 0;
            var intTechnologieSpalteHB_PL = 0;
            var intTechnologieSpalteER_Paten = 0;
            // The only field of the IntelligentBuilding group, taken from the EBS column.
            var intIntelligentBuildingSpalteClusterEBS = 0;
            // The BauFM variables hold the twelve codes KST to KOMMENTAR2, which together also
            // form the BauFM heading group.
            var intBauFMSpalteKST = 0;
            var intBauFMSpaltePortfolioManager = 0;
            var intBauFMSpalteObjectManager = 0;
            var intBauFMSpalteSMSPB = 0;
            var intBauFMSpalteAPPMANAGEMENT = 0;
            var intBauFMSpalteSAPKnoten = 0;
            var intBauFMSpalteCluster = 0;
            var intBauFMSpalteBetreibermodell = 0;
            var intBauFMSpalteBetreibermodell_extern = 0;
            var intBauFMSpalteGebaeudeart = 0;
            var intBauFMSpalteKommentar1 = 0;
            var intBauFMSpalteKommentar2 = 0;
            // Stand-alone columns (BRANDSCHUTZ_ING, EINTEILUNG_WERK and T1_RELEVANT here,
            // MRE_KOORD and VIP_RAEUME below) have only a Start variable. Each names exactly one
            // column, which serves as both ends of every range built for it.
            var intBrandschutzIngStart = 0;
            var intTGAStart = 0;
            var intT1Start = 0;
            // The five documentation columns, each also a member of the DokuVerf and Anlagendoku
            // groups.
            var intDokuVerfSpalteDokuAPA = 0;
            var intDokuVerfSpalteDokuVertreter = 0;
            var intDokuVerfSpalteDokuAnlagen = 0;
            var intDokuVerfSpalteDokuElektro = 0;
            var intDokuVerfSpalteDokuTGA = 0;
            var intReinigungStart = 0;
            var intVIPStart = 0;

            if (m_Log != null)
            {
                // Progress messages at low importance mark each formatting phase, so the log shows
                // which phase was reached if the export stops partway.
                m_Log.Eintrag(Log.Wichtigkeit.Gering, $"        \t  Setze Indices.");
            }

            // Start/Ende pairs describe heading groups. Start keeps the first column where a
            // member code appears and Ende the last, so the pair spans from the leftmost member to
            // the rightmost one, including any unrelated column that sits between them. Both stay
            // 0 when no member is found, which the later tests use to skip the group. One code can
            // widen several groups at once.
            var intGebaeudeInfoStart = 0;
            var intGebaeudeInfoEnde = 0;
            var intGebaeudeBetriebeStart = 0;
            var intGebaeudeBetriebeEnde = 0;
            var intElektrosicherheitStart = 0;
            var intElektrosicherheitEnde = 0;
            var intTechnologieStart = 0;
            var intTechnologieEnde = 0;
            var intBauFMStart = 0;
            var intBauFMEnde = 0;
            var intDokuVerfStart = 0;
            var intDokuVerfEnde = 0;
            var intAnlagenbetreuungStart = 0;
            var intAnlagenbetreuungEnde = 0;
            var intAnlagenbetreuungFelderStart = 0;
            var intAnlagenbetreuungFelderEnde = 0;
            var intBuildingTechnologiesStart = 0;
            var intBuildingTechnologiesEnde = 0;
            var intIntelligentBuildingStart = 0;
            var intIntelligentBuildingEnde = 0;
            var intAnlagendokuStart = 0;
            var intAnlagendokuEnde = 0;
            // intGebaeudeStart/Ende cover only BETRIEB_BEZ to KOO_HKS and are used for nothing but
            // merging that span in the m_ZeileUeberschrift1 row.
            var intGebaeudeStart = 0;
            var intGebaeudeEnde = 0;

            // Reads the code name of every used column in row 1, before the heading rows are
            // inserted. Columns are visited from left to right, so the first hit of a group sets
            // Start and each hit moves Ende. Example: LIEGENSCHAFT in column 1, BETRIEB_BEZ in 7
            // and KOO_HKS in 12 give intGebaeudeInfoStart 1 and Ende 12, and intGebaeudeStart 7
            // and Ende 12. A code that appears twice keeps its last column. == compares the text
            // from Zellentext exactly and is case-sensitive, and headers that are not known are
            // ignored.
            for (int i = 1; i <= ws.UsedRange.Columns.Count; i++)
            {
                // LIEGENSCHAFT and the building codes that follow it, up to
                // GEBAEUDE_BETREUUNGSSCHWERPUNKT, widen two groups: GebaeudeInfo, filled in row 1,
                // and GebaeudeBetriebe, filled in the field-label row.
                if (Zellentext(ws, 1, i) == "LIEGENSCHAFT")
                {
                    intGebaeudeInfoSpalteLiegenschaft = i;

                    if (intGebaeudeInfoStart == 0)
                    {
                        intGebaeudeInfoStart = i;
                    }
                    intGebaeudeInfoEnde = i;

                    if (intGebaeudeBetriebeStart == 0)
                    {
                        intGebaeudeBetriebeStart = i;
                    }
                    intGebaeudeBetriebeEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "ID_GEBAEUDE")
                {
                    // ID_GEBAEUDE and GEBAEUDEID are separate fields; later they get the labels
                    // Gebäude and Gebäude Id.
                    intGebaeudeInfoSpalteGebaeudeId = i;

                    if (intGebaeudeInfoStart == 0)
                    {
                        intGebaeudeInfoStart = i;
                    }
                    intGebaeudeInfoEnde = i;

                    if (intGebaeudeBetriebeStart == 0)
                    {
                        intGebaeudeBetriebeStart = i;
                    }
                    intGebaeudeBetriebeEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "GEBAEUDEID")
                {
                    intGebaeudeInfoSpalteGebaeudeNummer = i;

                    if (intGebaeudeInfoStart == 0)
                    {
                        intGebaeudeInfoStart = i;
                    }
                    intGebaeudeInfoEnde = i;

                    if (intGebaeudeBetriebeStart == 0)
                    {
                        intGebaeudeBetriebeStart = i;
                    }
                    intGebaeudeBetriebeEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "GEBAEUDETEIL")
                {
                    // GEBAEUDETEIL and HAUPTGEBAEUDETEIL, together with the three codes before
                    // them, are the five columns counted later to decide how many columns stay
                    // frozen on the left.
                    intGebaeudeInfoSpalteGebaeudeTeil = i;

                    if (intGebaeudeInfoStart == 0)
                    {
                        intGebaeudeInfoStart = i;
                    }
                    intGebaeudeInfoEnde = i;

                    if (intGebaeudeBetriebeStart == 0)
                    {
                        intGebaeudeBetriebeStart = i;
                    }
                    intGebaeudeBetriebeEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "HAUPTGEBAEUDETEIL")
                {
                    intGebaeudeInfoSpalteHauptGebaeude = i;

                    if (intGebaeudeInfoStart == 0)
                    {
                        intGebaeudeInfoStart = i;
                    }
                    intGebaeudeInfoEnde = i;

                    if (intGebaeudeBetriebeStart == 0)
                    {
                        intGebaeudeBetriebeStart = i;
                    }
                    intGebaeudeBetriebeEnde = i;
                }
               else if (Zellentext(ws, 1, i) == "GEBAEUDE_BETREUUNGSSCHWERPUNKT")
               {
                    // This column drives the row colouring by care focus and is deleted near the
                    // end, so it is part of the groups only while formatting is applied.
                    intGebaeudeInfoSpalteGebSchwerpunkt = i;

                    if (intGebaeudeInfoStart == 0)
                    {
                        intGebaeudeInfoStart = i;
                    }
                    intGebaeudeInfoEnde = i;

                    if (intGebaeudeBetriebeStart == 0)
                    {
                        intGebaeudeBetriebeStart = i;
                    }
                    intGebaeudeBetriebeEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "BETRIEB_BEZ")
                {
                    // From BETRIEB_BEZ to KOO_HKS a third range, intGebaeudeStart/Ende, is widened
                    // as well. That range is merged in the top heading row, and BETRIEB_BEZ also
                    // holds the building title.
                    intGebaeudeInfoSpalteBetriebBez = i;

                    if (intGebaeudeInfoStart == 0)
                    {
                        intGebaeudeInfoStart = i;
                    }
                    intGebaeudeInfoEnde = i;

                    if (intGebaeudeBetriebeStart == 0)
                    {
                        intGebaeudeBetriebeStart = i;
                    }
                    intGebaeudeBetriebeEnde = i;

                    if (intGebaeudeStart == 0)
                    {
                        intGebaeudeStart = i;
                    }
                    intGebaeudeEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "BETRIEB_BEZ_BEMERKUNG")
                {
                    // BETRIEB_BEZ_BEMERKUNG also serves as the left end of the FM colouring when
                    // BETRIEB_BEZ is missing.
                    intGebaeudeInfoSpalteBetriebBezBem = i;

                    if (intGebaeudeInfoStart == 0)
                    {
                        intGebaeudeInfoStart = i;
                    }
                    intGebaeudeInfoEnde = i;

                    if (intGebaeudeBetriebeStart == 0)
                    {
                        intGebaeudeBetriebeStart = i;
                    }
                    intGebaeudeBetriebeEnde = i;

                    if (intGebaeudeStart == 0)
                    {
                        intGebaeudeStart = i;
                    }
                    intGebaeudeEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "GEBAEUDE_BETREIBER")
                {
                    // GEBAEUDE_BETREIBER is the column whose value FM marks a row for the FM
                    // colour later on.
                    intGebaeudeInfoSpalteGebaeudeBetreiber = i;

                    if (intGebaeudeInfoStart == 0)
                    {
                        intGebaeudeInfoStart = i;
                    }
                    intGebaeudeInfoEnde = i;

                    if (intGebaeudeBetriebeStart == 0)
                    {
                        intGebaeudeBetriebeStart = i;
                    }
                    intGebaeudeBetriebeEnde = i;

                    if (intGebaeudeStart == 0)
                    {
                        intGebaeudeStart = i;
                    }
                    intGebaeudeEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "TYP")
                {
                    intGebaeudeInfoSpalteGebaeudeTyp = i;

                    if (intGebaeudeInfoStart == 0)
                    {
                        intGebaeudeInfoStart = i;
                    }
                    intGebaeudeInfoEnde = i;

                    if (intGebaeudeBetriebeStart == 0)
                    {
                        intGebaeudeBetriebeStart = i;
                    }
                    intGebaeudeBetriebeEnde = i;

                    if (intGebaeudeStart == 0)
                    {
                        intGebaeudeStart = i;
                    }
                    intGebaeudeEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "BETRIEB_LEITER")
                {
                    // BETRIEB_LEITER and KOO_HKS are the last codes that count towards
                    // GebaeudeInfo and the merged top-row range.
                    intGebaeudeInfoSpalteBetriebsleiter = i;

                    if (intGebaeudeInfoStart == 0)
                    {
                        intGebaeudeInfoStart = i;
                    }
                    intGebaeudeInfoEnde = i;

                    if (intGebaeudeBetriebeStart == 0)
                    {
                        intGebaeudeBetriebeStart = i;
                    }
                    intGebaeudeBetriebeEnde = i;

                    if (intGebaeudeStart == 0)
                    {
                        intGebaeudeStart = i;
                    }
                    intGebaeudeEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "KOO_HKS")
                {
                    intGebaeudeInfoSpalteTechnischerKoordinator = i;

                    if (intGebaeudeInfoStart == 0)
                    {
                        intGebaeudeInfoStart = i;
                    }
                    intGebaeudeInfoEnde = i;

                    if (intGebaeudeBetriebeStart == 0)
                    {
                        intGebaeudeBetriebeStart = i;
                    }
                    intGebaeudeBetriebeEnde = i;

                    if (intGebaeudeStart == 0)
                    {
                        intGebaeudeStart = i;
                    }
                    intGebaeudeEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "BETRIEB_ING")
                {
                    // BETRIEB_ING up to SPARTEN no longer count towards GebaeudeInfo. They widen
                    // the Technologie group, which is filled in row 1, while still counting
                    // towards GebaeudeBetriebe.
                    intGebaeudeInfoSpalteBetriebsingenieur = i;

                    if (intTechnologieStart == 0)
                    {
                        intTechnologieStart = i;
                    }
                    intTechnologieEnde = i;

                    if (intGebaeudeBetriebeStart == 0)
                    {
                        intGebaeudeBetriebeStart = i;
                    }
                    intGebaeudeBetriebeEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "SM_EAP")
                {
                    // SM_EAP is kept in intGebaeudeInfoSpalteBetriebsingenieursAssistent and later
                    // gets a label split over three lines.
                    intGebaeudeInfoSpalteBetriebsingenieursAssistent = i;

                    if (intTechnologieStart == 0)
                    {
                        intTechnologieStart = i;
                    }
                    intTechnologieEnde = i;

                    if (intGebaeudeBetriebeStart == 0)
                    {
                        intGebaeudeBetriebeStart = i;
                    }
                    intGebaeudeBetriebeEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "SORTIER")
                {
                    intGebaeudeAngenommenVonTeam = i;

                    if (intTechnologieStart == 0)
                    {
                        intTechnologieStart = i;
                    }
                    intTechnologieEnde = i;

                    if (intGebaeudeBetriebeStart == 0)
                    {
                        intGebaeudeBetriebeStart = i;
                    }
                    intGebaeudeBetriebeEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "BETRIEB_PLANGRUPPE_IH")
                {
                    intGebaeudeInfoSpalteBetriebGruppe = i;

                    if (intTechnologieStart == 0)
                    {
                        intTechnologieStart = i;
                    }
                    intTechnologieEnde = i;

                    if (intGebaeudeBetriebeStart == 0)
                    {
                        intGebaeudeBetriebeStart = i;
                    }
                    intGebaeudeBetriebeEnde = i;
                }
               else if (Zellentext(ws, 1, i) == "T3_MELDUNG_ANLEGEN")
               {
                    // T3_MELDUNG_ANLEGEN gets the longest field label; with WrapText on it is
                    // spread over several lines in its column.
                    intGebaeudeInfoT3MeldungRelevant = i;

                    if (intTechnologieStart == 0)
                    {
                        intTechnologieStart = i;
                    }
                    intTechnologieEnde = i;

                    if (intGebaeudeBetriebeStart == 0)
                    {
                        intGebaeudeBetriebeStart = i;
                    }
                    intGebaeudeBetriebeEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "SPARTEN")
                {
                    intGebaeudeInfoSpalteBusinessektor = i;

                    if (intTechnologieStart == 0)
                    {
                        intTechnologieStart = i;
                    }
                    intTechnologieEnde = i;

                    if (intGebaeudeBetriebeStart == 0)
                    {
                        intGebaeudeBetriebeStart = i;
                    }
                    intGebaeudeBetriebeEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "STATUS")
                {
                    // STATUS belongs to no group: it gets only its own red title in row 1 and an
                    // empty field label.
                    intGebaeudeInfoSpalteStatus = i;
                }
                else if (Zellentext(ws, 1, i) == "SM_ETE")
                {
                    // SM_ETE starts the Elektrosicherheit and Technologie groups but is not part
                    // of the Anlagenbetreuung field range; it gets a data fill of its own later.
                    intTechnologieSpalteSM_ETE = i;

                    if (intElektrosicherheitStart == 0)
                    {
                        intElektrosicherheitStart = i;
                    }
                    intElektrosicherheitEnde = i;

                    if (intTechnologieStart == 0)
                    {
                        intTechnologieStart = i;
                    }
                    intTechnologieEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "ELEKTR_ANLAG_VERANTW")
                {
                    // ELEKTR_ANLAG_VERANTW counts towards Elektrosicherheit, Technologie and the
                    // Anlagenbetreuung field range, but not towards intAnlagenbetreuungStart/Ende.
                    // The second-row Anlagenbetreuung heading therefore does not reach over it,
                    // while the field-label fill and the data fill of that group do.
                    intTechnologieSpalteElektroAnlagenVerantw = i;

                    if (intElektrosicherheitStart == 0)
                    {
                        intElektrosicherheitStart = i;
                    }
                    intElektrosicherheitEnde = i;

                    if (intTechnologieStart == 0)
                    {
                        intTechnologieStart = i;
                    }
                    intTechnologieEnde = i;

                    if (intAnlagenbetreuungFelderStart == 0)
                    {
                        intAnlagenbetreuungFelderStart = i;
                    }
                    intAnlagenbetreuungFelderEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "SM_EAP_VERTR")
                {
                    // From SM_EAP_VERTR to ENERGIERAUM_PATEN each code widens three groups:
                    // Technologie, Anlagenbetreuung (second heading row, later merged) and
                    // AnlagenbetreuungFelder (field-label fill and data fill). SM_EAP_VERTR itself
                    // is stored in intTechnologieSpalteA, where the Anlagenbetreuung heading and
                    // the label Betriebsbetreuer go.
                    intTechnologieSpalteA = i;

                    if (intTechnologieStart == 0)
                    {
                        intTechnologieStart = i;
                    }
                    intTechnologieEnde = i;

                    if (intAnlagenbetreuungStart == 0)
                    {
                        intAnlagenbetreuungStart = i;
                    }
                    intAnlagenbetreuungEnde = i;

                    if (intAnlagenbetreuungFelderStart == 0)
                    {
                        intAnlagenbetreuungFelderStart = i;
                    }
                    intAnlagenbetreuungFelderEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "EMR_WERK")
                {
                    // EMR_WERK is labelled later as EMR and Werkstatt on two lines.
                    intTechnologieSpalteEMR = i;

                    if (intTechnologieStart == 0)
                    {
                        intTechnologieStart = i;
                    }
                    intTechnologieEnde = i;

                    if (intAnlagenbetreuungStart == 0)
                    {
                        intAnlagenbetreuungStart = i;
                    }
                    intAnlagenbetreuungEnde = i;

                    if (intAnlagenbetreuungFelderStart == 0)
                    {
                        intAnlagenbetreuungFelderStart = i;
                    }
                    intAnlagenbetreuungFelderEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "EUB_W")
                {
                    // EUB_W is labelled TGA-Werkstatt later.
                    intTechnologieSpalteEUB_W = i;

                    if (intTechnologieStart == 0)
                    {
                        intTechnologieStart = i;
                    }
                    intTechnologieEnde = i;

                    if (intAnlagenbetreuungStart == 0)
                    {
                        intAnlagenbetreuungStart = i;
                    }
                    intAnlagenbetreuungEnde = i;

                    if (intAnlagenbetreuungFelderStart == 0)
                    {
                        intAnlagenbetreuungFelderStart = i;
                    }
                    intAnlagenbetreuungFelderEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "EMSR_FLK")
                {
                    // EMSR_FLK is stored in intTechnologieSpalteETGZelle, which later gets the
                    // label EMSR-Koordinator.
                    intTechnologieSpalteETGZelle = i;

                    if (intTechnologieStart == 0)
                    {
                        intTechnologieStart = i;
                    }
                    intTechnologieEnde = i;

                    if (intAnlagenbetreuungStart == 0)
                    {
                        intAnlagenbetreuungStart = i;
                    }
                    intAnlagenbetreuungEnde = i;

                    if (intAnlagenbetreuungFelderStart == 0)
                    {
                        intAnlagenbetreuungFelderStart = i;
                    }
                    intAnlagenbetreuungFelderEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "SM_EAA_VERTR")
                {
                    // SM_EAA_VERTR is stored in intTechnologieSpalteGFH_0. That column carries the
                    // Technik title in row 1 and the label TGA-Koordinator.
                    intTechnologieSpalteGFH_0 = i;

                    if (intTechnologieStart == 0)
                    {
                        intTechnologieStart = i;
                    }
                    intTechnologieEnde = i;

                    if (intAnlagenbetreuungStart == 0)
                    {
                        intAnlagenbetreuungStart = i;
                    }
                    intAnlagenbetreuungEnde = i;

                    if (intAnlagenbetreuungFelderStart == 0)
                    {
                        intAnlagenbetreuungFelderStart = i;
                    }
                    intAnlagenbetreuungFelderEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "SM_EAA")
                {
                    // SM_EAA is stored in intTechnologieSpalte26kVEAA, which is labelled
                    // Indu-Koordinator.
                    intTechnologieSpalte26kVEAA = i;

                    if (intTechnologieStart == 0)
                    {
                        intTechnologieStart = i;
                    }
                    intTechnologieEnde = i;

                    if (intAnlagenbetreuungStart == 0)
                    {
                        intAnlagenbetreuungStart = i;
                    }
                    intAnlagenbetreuungEnde = i;

                    if (intAnlagenbetreuungFelderStart == 0)
                    {
                        intAnlagenbetreuungFelderStart = i;
                    }
                    intAnlagenbetreuungFelderEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "SM_EA")
                {
                    // SM_EA is stored in intTechnologieSpalteEAA_EAA, which is labelled
                    // IH-Betreuer.
                    intTechnologieSpalteEAA_EAA = i;

                    if (intTechnologieStart == 0)
                    {
                        intTechnologieStart = i;
                    }
                    intTechnologieEnde = i;

                    if (intAnlagenbetreuungStart == 0)
                    {
                        intAnlagenbetreuungStart = i;
                    }
                    intAnlagenbetreuungEnde = i;

                    if (intAnlagenbetreuungFelderStart == 0)
                    {
                        intAnlagenbetreuungFelderStart = i;
                    }
                    intAnlagenbetreuungFelderEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "EMSR_PL")
                {
                    // EMSR_PL is stored in intTechnologieSpalteEA_EA, which is labelled
                    // EMSR-Planer.
                    intTechnologieSpalteEA_EA = i;

                    if (intTechnologieStart == 0)
                    {
                        intTechnologieStart = i;
                    }
                    intTechnologieEnde = i;

                    if (intAnlagenbetreuungStart == 0)
                    {
                        intAnlagenbetreuungStart = i;
                    }
                    intAnlagenbetreuungEnde = i;

                    if (intAnlagenbetreuungFelderStart == 0)
                    {
                        intAnlagenbetreuungFelderStart = i;
                    }
                    intAnlagenbetreuungFelderEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "EBH")
                {
                    // EBH is stored in intTechnologieSpalteEMSR_PL. That column receives the
                    // second-row BuildingTechnologies heading and the label HKLS-Planer.
                    intTechnologieSpalteEMSR_PL = i;

                    if (intTechnologieStart == 0)
                    {
                        intTechnologieStart = i;
                    }
                    intTechnologieEnde = i;

                    if (intAnlagenbetreuungStart == 0)
                    {
                        intAnlagenbetreuungStart = i;
                    }
                    intAnlagenbetreuungEnde = i;

                    if (intAnlagenbetreuungFelderStart == 0)
                    {
                        intAnlagenbetreuungFelderStart = i;
                    }
                    intAnlagenbetreuungFelderEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "ELT_ENG")
                {
                    // ELT_ENG is stored in intTechnologieSpalteBusSm, which is labelled
                    // ELT-Planer.
                    intTechnologieSpalteBusSm = i;

                    if (intTechnologieStart == 0)
                    {
                        intTechnologieStart = i;
                    }
                    intTechnologieEnde = i;

                    if (intAnlagenbetreuungStart == 0)
                    {
                        intAnlagenbetreuungStart = i;
                    }
                    intAnlagenbetreuungEnde = i;

                    if (intAnlagenbetreuungFelderStart == 0)
                    {
                        intAnlagenbetreuungFelderStart = i;
                    }
                    intAnlagenbetreuungFelderEnde = i;
                }
               else if (Zellentext(ws, 1, i) == "GA_PL")
               {
                    // GA_PL is stored in intTechnologieSpalteEBH, which is labelled GA-Planer.
                    intTechnologieSpalteEBH = i;

                    if (intTechnologieStart == 0)
                    {
                        intTechnologieStart = i;
                    }
                    intTechnologieEnde = i;

                    if (intAnlagenbetreuungStart == 0)
                    {
                        intAnlagenbetreuungStart = i;
                    }
                    intAnlagenbetreuungEnde = i;

                    if (intAnlagenbetreuungFelderStart == 0)
                    {
                        intAnlagenbetreuungFelderStart = i;
                    }
                    intAnlagenbetreuungFelderEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "HB_PL")
                {
                    // HB_PL is stored in intTechnologieSpalteELT_ENG, which is labelled
                    // Hochbau-Planer.
                    intTechnologieSpalteELT_ENG = i;

                    if (intTechnologieStart == 0)
                    {
                        intTechnologieStart = i;
                    }
                    intTechnologieEnde = i;

                    if (intAnlagenbetreuungStart == 0)
                    {
                        intAnlagenbetreuungStart = i;
                    }
                    intAnlagenbetreuungEnde = i;

                    if (intAnlagenbetreuungFelderStart == 0)
                    {
                        intAnlagenbetreuungFelderStart = i;
                    }
                    intAnlagenbetreuungFelderEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "EBA_E")
                {
                    // EBA_E is stored in intTechnologieSpalteGA_PL, whose label is the text
                    // starting with three asterisks.
                    intTechnologieSpalteGA_PL = i;

                    if (intTechnologieStart == 0)
                    {
                        intTechnologieStart = i;
                    }
                    intTechnologieEnde = i;

                    if (intAnlagenbetreuungStart == 0)
                    {
                        intAnlagenbetreuungStart = i;
                    }
                    intAnlagenbetreuungEnde = i;

                    if (intAnlagenbetreuungFelderStart == 0)
                    {
                        intAnlagenbetreuungFelderStart = i;
                    }
                    intAnlagenbetreuungFelderEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "SAP_GEW")
                {
                    // SAP_GEW is stored in intTechnologieSpalteHB_PL, which is labelled
                    // SAP-Gewerk.
                    intTechnologieSpalteHB_PL = i;

                    if (intTechnologieStart == 0)
                    {
                        intTechnologieStart = i;
                    }
                    intTechnologieEnde = i;

                    if (intAnlagenbetreuungStart == 0)
                    {
                        intAnlagenbetreuungStart = i;
                    }
                    intAnlagenbetreuungEnde = i;

                    if (intAnlagenbetreuungFelderStart == 0)
                    {
                        intAnlagenbetreuungFelderStart = i;
                    }
                    intAnlagenbetreuungFelderEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "ENERGIERAUM_PATEN")
                {
                    // ENERGIERAUM_PATEN is the last member of the three Technologie-related
                    // groups.
                    intTechnologieSpalteER_Paten = i;

                    if (intTechnologieStart == 0)
                    {
                        intTechnologieStart = i;
                    }
                    intTechnologieEnde = i;

                    if (intAnlagenbetreuungStart == 0)
                    {
                        intAnlagenbetreuungStart = i;
                    }
                    intAnlagenbetreuungEnde = i;

                    if (intAnlagenbetreuungFelderStart == 0)
                    {
                        intAnlagenbetreuungFelderStart = i;
                    }
                    intAnlagenbetreuungFelderEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "EBS")
                {
                    // EBS forms a group with a single member, so Start and Ende end up equal, yet
                    // the range-based steps still apply to it.
                    intIntelligentBuildingSpalteClusterEBS = i;

                    if (intIntelligentBuildingStart == 0)
                    {
                        intIntelligentBuildingStart = i;
                    }
                    intIntelligentBuildingEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "KST")
                {
                    // The twelve BauFM codes widen only their own group. That group gets a title
                    // at CLUSTER, fills in row 1 and in the label row, and a data fill.
                    intBauFMSpalteKST = i;

                    if (intBauFMStart == 0)
                    {
                        intBauFMStart = i;
                    }
                    intBauFMEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "PORTFOLIO_MANAGER")
                {
                    intBauFMSpaltePortfolioManager = i;

                    if (intBauFMStart == 0)
                    {
                        intBauFMStart = i;
                    }
                    intBauFMEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "OBJECT_MANAGER")
                {
                    intBauFMSpalteObjectManager = i;

                    if (intBauFMStart == 0)
                    {
                        intBauFMStart = i;
                    }
                    intBauFMEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "SM_SPB")
                {
                    intBauFMSpalteSMSPB = i;

                    if (intBauFMStart == 0)
                    {
                        intBauFMStart = i;
                    }
                    intBauFMEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "APP_MAN")
                {
                    intBauFMSpalteAPPMANAGEMENT = i;

                    if (intBauFMStart == 0)
                    {
                        intBauFMStart = i;
                    }
                    intBauFMEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "SAP_KNOTEN")
                {
                    intBauFMSpalteSAPKnoten = i;

                    if (intBauFMStart == 0)
                    {
                        intBauFMStart = i;
                    }
                    intBauFMEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "CLUSTER")
                {
                    // CLUSTER carries the Bau title in row 1 and a label that spells out the
                    // cluster abbreviations.
                    intBauFMSpalteCluster = i;

                    if (intBauFMStart == 0)
                    {
                        intBauFMStart = i;
                    }
                    intBauFMEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "BETREIBERMODELL")
                {
                    intBauFMSpalteBetreibermodell = i;

                    if (intBauFMStart == 0)
                    {
                        intBauFMStart = i;
                    }
                    intBauFMEnde = i;
                }
               else if (Zellentext(ws, 1, i) == "BETREIBERMODELL_EXTERN")
               {
                    intBauFMSpalteBetreibermodell_extern = i;

                    if (intBauFMStart == 0)
                    {
                        intBauFMStart = i;
                    }
                    intBauFMEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "GEBAEUDEART")
                {
                    intBauFMSpalteGebaeudeart = i;

                    if (intBauFMStart == 0)
                    {
                        intBauFMStart = i;
                    }
                    intBauFMEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "KOMMENTAR1")
                {
                    intBauFMSpalteKommentar1 = i;

                    if (intBauFMStart == 0)
                    {
                        intBauFMStart = i;
                    }
                    intBauFMEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "KOMMENTAR2")
                {
                    intBauFMSpalteKommentar2 = i;

                    if (intBauFMStart == 0)
                    {
                        intBauFMStart = i;
                    }
                    intBauFMEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "BRANDSCHUTZ_ING")
                {
                    // These three are single columns: title, label and fill are each set on that
                    // column alone, without any Ende variable.
                    intBrandschutzIngStart = i;
                }
               else if (Zellentext(ws, 1, i) == "EINTEILUNG_WERK")
               {
                    intTGAStart = i;
                }
                else if (Zellentext(ws, 1, i) == "T1_RELEVANT")
                {
                    intT1Start = i;
                }
                else if (Zellentext(ws, 1, i) == "DOKU_VT_APA")
                {
                    // DokuVerf and Anlagendoku grow from the same five codes, so the two pairs
                    // always span the same columns; one is used for the row-1 and label fills, the
                    // other for the second-row fill.
                    intDokuVerfSpalteDokuAPA = i;

                    if (intDokuVerfStart == 0) 
                    {
                        intDokuVerfStart = i;
                    }
                    intDokuVerfEnde = i;

                    if (intAnlagendokuStart == 0)
                    {
                        intAnlagendokuStart = i;
                    }
                    intAnlagendokuEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "DOKU_VT_VERTR")
                {
                    intDokuVerfSpalteDokuVertreter = i;

                    if (intDokuVerfStart == 0)
                    {
                        intDokuVerfStart = i;
                    }
                    intDokuVerfEnde = i;

                    if (intAnlagendokuStart == 0)
                    {
                        intAnlagendokuStart = i;
                    }
                    intAnlagendokuEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "DOKU_VT_ANLAG")
                {
                    intDokuVerfSpalteDokuAnlagen = i;

                    if (intDokuVerfStart == 0)
                    {
                        intDokuVerfStart = i;
                    }
                    intDokuVerfEnde = i;

                    if (intAnlagendokuStart == 0)
                    {
                        intAnlagendokuStart = i;
                    }
                    intAnlagendokuEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "DOKU_ELEKTRO_APA")
                {
                    intDokuVerfSpalteDokuElektro = i;

                    if (intDokuVerfStart == 0)
                    {
                        intDokuVerfStart = i;
                    }
                    intDokuVerfEnde = i;

                    if (intAnlagendokuStart == 0)
                    {
                        intAnlagendokuStart = i;
                    }
                    intAnlagendokuEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "DOKU_TGA_APA")
                {
                    intDokuVerfSpalteDokuTGA = i;

                    if (intDokuVerfStart == 0)
                    {
                        intDokuVerfStart = i;
                    }
                    intDokuVerfEnde = i;

                    if (intAnlagendokuStart == 0)
                    {
                        intAnlagendokuStart = i;
                    }
                    intAnlagendokuEnde = i;
                }
                else if (Zellentext(ws, 1, i) == "MRE_KOORD")
                {
                    // MRE_KOORD and VIP_RAEUME are single columns handled like the three above.
                    intReinigungStart = i;
                }
                else if (Zellentext(ws, 1, i) == "VIP_RAEUME")
                {
                    intVIPStart = i;
                }
            }

            // Frozen panes carried over from the opened file are released before rows are
            // inserted; they are frozen again near the end at the new header position.
            exApp.ActiveWindow.FreezePanes = false;
            // SplitRow 0 also removes the horizontal split itself, not only the freeze.
            exApp.ActiveWindow.SplitRow = 0;




            // Four empty rows are inserted above the original header row, each insert shifting the
            // cells down. Afterwards the code-name row sits in row 5, which is why the edit-info
            // loop reads row 5 and the panes are split at row 5. The column numbers found above
            // stay valid because only rows move.
            Microsoft.Office.Interop.Excel.Range myrange = (Microsoft.Office.Interop.Excel.Range)ws.Rows[1];

            myrange.Insert(XlInsertShiftDirection.xlShiftDown);
            myrange.Insert(XlInsertShiftDirection.xlShiftDown);
            myrange.Insert(XlInsertShiftDirection.xlShiftDown);
            myrange.Insert(XlInsertShiftDirection.xlShiftDown);

            // UsedRange now includes the four new rows. Fill, font colour, weight, face and size
            // are reset across all of it, so the heading styles that follow build on one common
            // base.
            myrange = ws.UsedRange;

            myrange.Interior.ColorIndex = 0;
            myrange.Font.Color = ColorTranslator.ToOle(Color.Black);

            myrange.Font.Bold = false;
            myrange.Cells.Font.Name = "Calibri";
            myrange.Cells.Font.Size = 11;

            //---Text Titel---
            if (m_Log != null)
            {
                // Row 1 receives the section titles. Each title cell is written first and its
                // group fill is applied after it; the fill changes only the cell interior, so the
                // title text and its white 16 pt bold font stay.
                m_Log.Eintrag(Log.Wichtigkeit.Gering, $"        \t  Ueberschriften.");
            }

            if (intGebaeudeInfoSpalteBetriebBez > 0)
            {
                // Excel.ZellenName builds the address for both corners of the range; with the same
                // row and column on both sides the range is a single cell.
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(1, intGebaeudeInfoSpalteBetriebBez), 
                                                                         Excel.ZellenName(1, intGebaeudeInfoSpalteBetriebBez)];

                // The building title goes into the BETRIEB_BEZ column, not into the first column
                // of the GebaeudeInfo group.
                myrange.Value2 = m_UeberschriftGebaeudeInfo;
                myrange.Cells.Font.Size = 16;
                myrange.Cells.Font.Color = Color.White;
                myrange.Cells.Font.Bold = true;
            }

            // Both ends are tested because a Range built with column 0 on either side would fail.
            if (intGebaeudeInfoStart > 0 && intGebaeudeInfoEnde > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(1, intGebaeudeInfoStart),
                                                                          Excel.ZellenName(1, intGebaeudeInfoEnde)];

                myrange.Interior.Color = m_FarbeUeberschriftGebaeudeInfo;
            }

            if (intGebaeudeInfoSpalteStatus > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(1, intGebaeudeInfoSpalteStatus), 
                                                                         Excel.ZellenName(1, intGebaeudeInfoSpalteStatus)];

                // The status title is the only row-1 title in red; it has no fill of its own.
                myrange.Value2 = m_UeberschriftStatus;
                myrange.Cells.Font.Size = 16;
                myrange.Cells.Font.Color = Color.Red;
                myrange.Cells.Font.Bold = true;
            }

            // The Technik title sits in the SM_EAA_VERTR column (intTechnologieSpalteGFH_0),
            // inside the Technologie fill that follows.
            if (intTechnologieSpalteGFH_0 > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(1, intTechnologieSpalteGFH_0), 
                                                                         Excel.ZellenName(1, intTechnologieSpalteGFH_0)];

                myrange.Value2 = m_UeberschriftTechnik;
                myrange.Cells.Font.Size = 16;
                myrange.Cells.Font.Color = Color.White;
                myrange.Cells.Font.Bold = true;
            }

            // The Technologie fill runs from the leftmost to the rightmost column found among
            // BETRIEB_ING to ENERGIERAUM_PATEN, including SM_ETE and ELEKTR_ANLAG_VERANTW.
            if (intTechnologieStart > 0 && intTechnologieEnde > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(1, intTechnologieStart),
                                                                          Excel.ZellenName(1, intTechnologieEnde)];
                myrange.Interior.Color = m_FarbeUeberschriftTechnik;
            }

            // The EBS cell in row 1 gets no title, only a fill, and that fill is the field colour
            // m_FarbeFelderBuildingTechnologies rather than a heading colour.
            if (intIntelligentBuildingSpalteClusterEBS > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(1, intIntelligentBuildingSpalteClusterEBS), 
                                                                         Excel.ZellenName(1, intIntelligentBuildingSpalteClusterEBS)];
                myrange.Interior.Color = m_FarbeFelderBuildingTechnologies;
            }

            if (intBauFMSpalteCluster > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(1, intBauFMSpalteCluster), 
                                                                         Excel.ZellenName(1, intBauFMSpalteCluster)];

                // The Bau title is placed in the CLUSTER column; the BauFM fill follows over the
                // whole group.
                myrange.Value2 = m_UeberschriftBau;
                myrange.Cells.Font.Size = 16;
                myrange.Cells.Font.Color = Color.White;
                myrange.Cells.Font.Bold = true;
            }
            
            if (intBauFMStart > 0 && intBauFMEnde > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(1, intBauFMStart), 
                                                                         Excel.ZellenName(1, intBauFMEnde)];

                myrange.Interior.Color = m_FarbeUeberschriftBau;
            }

            // For the single columns, text, style and fill are set together, because no group
            // range exists to fill afterwards.
            if (intBrandschutzIngStart > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(1, intBrandschutzIngStart), 
                                                                         Excel.ZellenName(1, intBrandschutzIngStart)];

                myrange.Value2 = m_UeberschriftFS;
                myrange.Cells.Font.Size = 16;
                myrange.Cells.Font.Color = Color.White;
                myrange.Cells.Font.Bold = true;
                myrange.Interior.Color = m_FarbeUeberschriftFS;
            }

            if (intTGAStart > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(1, intTGAStart), 
                                                                         Excel.ZellenName(1, intTGAStart)];

                myrange.Value2 = m_UeberschriftTGA;
                myrange.Cells.Font.Size = 16;
                myrange.Cells.Font.Color = Color.White;
                myrange.Cells.Font.Bold = true;
                myrange.Interior.Color = m_FarbeUeberschriftTGA;
            }

            if (intT1Start > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(1, intT1Start), 
                                                                         Excel.ZellenName(1, intT1Start)];

                myrange.Value2 = m_UeberschriftT1;
                myrange.Cells.Font.Size = 16;
                myrange.Cells.Font.Color = Color.White;
                myrange.Cells.Font.Bold = true;
                myrange.Interior.Color = m_FarbeUeberschriftT1;
            }

            if (intDokuVerfSpalteDokuAPA > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(1, intDokuVerfSpalteDokuAPA), 
                                                                         Excel.ZellenName(1, intDokuVerfSpalteDokuAPA)];

                // The documentation title sits in the DOKU_VT_APA column, while the second-row
                // documentation heading goes to DOKU_VT_ANLAG.
                myrange.Value2 = m_UeberschriftAnlagenDoku;
                myrange.Cells.Font.Size = 16;
                myrange.Cells.Font.Color = Color.White;
                myrange.Cells.Font.Bold = true;
            }
            
            if (intDokuVerfStart > 0 && intDokuVerfEnde > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(1, intDokuVerfStart), 
                                                                         Excel.ZellenName(1, intDokuVerfEnde)];

                myrange.Interior.Color = m_FarbeUeberschriftAnlagenDoku;
            }
            
            if (intReinigungStart > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(1, intReinigungStart), 
                                                                         Excel.ZellenName(1, intReinigungStart)];

                myrange.Value2 = m_UeberschriftReinigung;
                myrange.Cells.Font.Size = 16;
                myrange.Cells.Font.Color = Color.White;
                myrange.Cells.Font.Bold = true;
                myrange.Interior.Color = m_FarbeUeberschriftReinigung;
            }
            
            if (intVIPStart > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(1, intVIPStart), 
                                                                         Excel.ZellenName(1, intVIPStart)];

                myrange.Value2 = m_UeberschriftVIP;
                myrange.Cells.Font.Size = 16;
                myrange.Cells.Font.Color = Color.White;
                myrange.Cells.Font.Bold = true;
                myrange.Interior.Color = m_FarbeUeberschriftVIP;
            }

            //---Text Zeile 2---
            if (m_Log != null)
            {
                // The second heading row is m_ZeileUeberschrift2. Its texts use 11 pt, and only
                // some of them have a group fill, which is applied after the text is written.
                m_Log.Eintrag(Log.Wichtigkeit.Gering, $"        \t  Ueberschrift2.");
            }

            // The Elektrosicherheit heading is written at SM_ETE with its own fill; the range from
            // SM_ETE to ELEKTR_ANLAG_VERANTW in this row is merged later.
            if (intTechnologieSpalteSM_ETE > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift2, intTechnologieSpalteSM_ETE), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift2, intTechnologieSpalteSM_ETE)];
                myrange.Value2 = m_Ueberschrift2Elektrosicherheit;
                myrange.Cells.Font.Size = 11;
                myrange.Cells.Font.Color = Color.White;
                myrange.Cells.Font.Bold = true;
                myrange.Interior.Color = m_FarbeUeberschrift2Elektrosicherheit;
            }
            
            // The Anlagenbetreuung heading is written at SM_EAP_VERTR; the fill over
            // intAnlagenbetreuungStart..Ende follows, and that range is merged later.
            if (intTechnologieSpalteA > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift2, intTechnologieSpalteA), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift2, intTechnologieSpalteA)];

                myrange.Value2 = m_Ueberschrift2Anlagenbetreuung;
                myrange.Cells.Font.Size = 11;
                myrange.Cells.Font.Color = Color.White;
                myrange.Cells.Font.Bold = true;
            }
            
            if (intAnlagenbetreuungStart > 0 && intAnlagenbetreuungEnde > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift2, intAnlagenbetreuungStart), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift2, intAnlagenbetreuungEnde)];

                myrange.Interior.Color = m_FarbeUeberschrift2Anlagenbetreuung;
            }

            // The ELEKTR_ANLAG_VERANTW cell in this row gets its own text and fill; it is not part
            // of the Anlagenbetreuung range filled just above.
            if (intTechnologieSpalteElektroAnlagenVerantw > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift2, intTechnologieSpalteElektroAnlagenVerantw), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift2, intTechnologieSpalteElektroAnlagenVerantw)];

                myrange.Value2 = m_Ueberschrift2ElektroanlagenVerantwortlicher;
                myrange.Cells.Font.Size = 11;
                myrange.Cells.Font.Color = Color.White;
                myrange.Cells.Font.Bold = true;
                myrange.Interior.Color = m_FarbeUeberschrift2ElektroanlagenVerantwortlicher;
            }
            
            // The BuildingTechnologies heading lands in the EBH column
            // (intTechnologieSpalteEMSR_PL); it takes its fill from the Anlagenbetreuung range
            // above, which contains that column.
            if (intTechnologieSpalteEMSR_PL > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift2, intTechnologieSpalteEMSR_PL),
                                                                         Excel.ZellenName(m_ZeileUeberschrift2, intTechnologieSpalteEMSR_PL)];

                myrange.Value2 = m_Ueberschrift2BuildingTechnologies;
                myrange.Cells.Font.Size = 11;
                myrange.Cells.Font.Color = Color.White;
                myrange.Cells.Font.Bold = true;
            }

           if (intBuildingTechnologiesStart > 0 && intBuildingTechnologiesEnde > 0)
           {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift2, intBuildingTechnologiesStart),
                                                                         Excel.ZellenName(m_ZeileUeberschrift2, intBuildingTechnologiesEnde)];

                myrange.Interior.Color = m_FarbeUeberschrift2BuildingTechnologies;
            }

            if (intIntelligentBuildingSpalteClusterEBS > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift2, intIntelligentBuildingSpalteClusterEBS),
                                                                         Excel.ZellenName(m_ZeileUeberschrift2, intIntelligentBuildingSpalteClusterEBS)];

                myrange.Value2 = m_Ueberschrift2Gebaeudeautomation;
                // The EBS heading uses 8 pt, smaller than the other second-row texts.
                myrange.Cells.Font.Size = 8;
                myrange.Cells.Font.Color = Color.White;
                myrange.Cells.Font.Bold = true;
                myrange.Interior.Color = m_FarbeUeberschrift2Gebaeudeautomation;
            }
                                    
            // The documentation heading for this row goes to DOKU_VT_ANLAG; the Anlagendoku fill
            // over all five documentation columns follows.
            if (intDokuVerfSpalteDokuAnlagen > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift2, intDokuVerfSpalteDokuAnlagen),
                                                                         Excel.ZellenName(m_ZeileUeberschrift2, intDokuVerfSpalteDokuAnlagen)];

                myrange.Value2 = m_Ueberschrift2Anlagendokumentation;
                myrange.Cells.Font.Size = 11;
                myrange.Cells.Font.Color = Color.White;
                myrange.Cells.Font.Bold = true;
            }
            
            if (intAnlagendokuStart > 0 && intAnlagendokuEnde > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift2, intAnlagendokuStart), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift2, intAnlagendokuEnde)];
                myrange.Interior.Color = m_FarbeUeberschrift2Anlagendokumentation;
            }
            
            if (intReinigungStart > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift2, intReinigungStart), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift2, intReinigungStart)];

                myrange.Value2 = m_Ueberschrift2Reinigung;
                myrange.Cells.Font.Size = 11;
                myrange.Cells.Font.Color = Color.White;
                myrange.Cells.Font.Bold = true;
                myrange.Interior.Color = m_FarbeUeberschrift2Reinigung;
            }

            if (intVIPStart > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift2, intVIPStart), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift2, intVIPStart)];

                myrange.Value2 = m_Ueberschrift2VIP;
                myrange.Cells.Font.Size = 11;
                myrange.Cells.Font.Color = Color.White;
                myrange.Cells.Font.Bold = true;
                myrange.Interior.Color = m_FarbeUeberschrift2VIP;
            }

            //---Zelle Inhalt---
            if (m_Log != null)
            {
                // Rows 2 and 3 are fixed here, not taken from the m_ZeileUeberschrift fields: row
                // 2 receives who edited a column and row 3 when.
                m_Log.Eintrag(Log.Wichtigkeit.Gering, $"        \t  Bearbeitung.");
            }

            // Visits every used column once; the loop bound is read again on each pass, after the
            // rows were inserted.
            for (int i = 1; i <= ws.UsedRange.Columns.Count; i++)
            {
                // Rows 2 and 3 get the small font and m_FarbeSchriftBearbeitung in every column,
                // including columns that have no edit entry.
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(2, i), 
                                                                         Excel.ZellenName(3, i)];
                myrange.Cells.Font.Size = 9;
                myrange.Cells.Font.Color = m_FarbeSchriftBearbeitung;

                // m_Bearbeitungen is searched from the start for an entry whose SPALTE equals the
                // code name in row 5. The first match wins and the break stops the search, so
                // later entries for the same column are ignored. A column without a match keeps
                // rows 2 and 3 as they are.
                foreach (Bearbeitung item in m_Bearbeitungen)
                {
                    // Only the cell text is trimmed; SPALTE is compared as stored, and the
                    // comparison is case-sensitive.
                    if (Zellentext(ws, 5, i).Trim() == item.SPALTE)
                    {
                        myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(2, i), 
                                                                                 Excel.ZellenName(2, i)];
                        // Several persons joined by " / " are put on separate lines: "A / B"
                        // becomes A and B on two lines in one cell, which WrapText later makes
                        // visible.
                        myrange.Value2 = item.ID_PERSON.Replace(" / ", "\n");

                        myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(3, i), 
                                                                                 Excel.ZellenName(3, i)];
                        myrange.Value2 = item.DATUM;

                        break;
                    }
                }
            }

            //---Ueberschriften Farbe---
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Gering, $"        \t  Feldueberschriften.");
            }

            // The field-label row is m_ZeileUeberschrift3. The GebaeudeBetriebe fill spans
            // LIEGENSCHAFT to SPARTEN as found, in white bold 11 pt; the labels written below into
            // those cells keep that style.
            if (intGebaeudeBetriebeStart > 0 && intGebaeudeBetriebeEnde > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeBetriebeStart),
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeBetriebeEnde)];
                myrange.Cells.Font.Size = 11;
                myrange.Cells.Font.Color = Color.White;
                myrange.Cells.Font.Bold = true;
                myrange.Interior.Color = m_FarbeUeberschriftGebaeudeBetriebe;
            }

            if (intGebaeudeInfoSpalteLiegenschaft > 0)
            {
                // Each label is written only when its column was found, and the text is fixed here
                // instead of coming from the database header.
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeInfoSpalteLiegenschaft), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeInfoSpalteLiegenschaft)];
                myrange.Value2 = "Liegenschaft";
            }

            if (intGebaeudeInfoSpalteGebaeudeId > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeInfoSpalteGebaeudeId),
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeInfoSpalteGebaeudeId)];
                myrange.Value2 = "Gebäude";
            }

            if (intGebaeudeInfoSpalteGebaeudeNummer > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeInfoSpalteGebaeudeNummer), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeInfoSpalteGebaeudeNummer)];

                myrange.Value2 = "Gebäude Id";
            }

            if (intGebaeudeInfoSpalteGebaeudeTeil > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeInfoSpalteGebaeudeTeil), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeInfoSpalteGebaeudeTeil)];
                myrange.Value2 = "Gebäudeteil";
            }

            if (intGebaeudeInfoSpalteHauptGebaeude > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeInfoSpalteHauptGebaeude), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeInfoSpalteHauptGebaeude)];
                myrange.Value2 = "Hauptgebäudeteil";
            }

            if (intGebaeudeInfoSpalteGebSchwerpunkt > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeInfoSpalteGebSchwerpunkt), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeInfoSpalteGebSchwerpunkt)];
                myrange.Value2 = "Betreuungsschwerpunkt";
            }

            if (intGebaeudeInfoSpalteBetriebBez > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeInfoSpalteBetriebBez), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeInfoSpalteBetriebBez)];
                myrange.Value2 = "Betriebsbezeichnung";
            }

            if (intGebaeudeInfoSpalteBetriebBezBem > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeInfoSpalteBetriebBezBem), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeInfoSpalteBetriebBezBem)];
                myrange.Value2 = "Bemerkungen Betriebsbezeichnung";
            }

            if (intGebaeudeInfoSpalteGebaeudeBetreiber > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeInfoSpalteGebaeudeBetreiber), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeInfoSpalteGebaeudeBetreiber)];
                myrange.Value2 = "Gebäude - Betreiber";
            }

            if (intGebaeudeInfoSpalteGebaeudeTyp > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeInfoSpalteGebaeudeTyp), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeInfoSpalteGebaeudeTyp)];
                myrange.Value2 = "Typ";
            }

            if (intGebaeudeInfoSpalteBetriebsleiter > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeInfoSpalteBetriebsleiter), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeInfoSpalteBetriebsleiter)];
                myrange.Value2 = "Betriebsleiter";
            }

            if (intGebaeudeInfoSpalteTechnischerKoordinator > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeInfoSpalteTechnischerKoordinator), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeInfoSpalteTechnischerKoordinator)];
                // The \r\n inside the label splits it over several lines once WrapText is switched
                // on.
                myrange.Value2 = "Technischer \r\nKoordinator\r\ndes\r\nBetriebes";
            }

            if (intGebaeudeInfoSpalteBetriebsingenieur > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeInfoSpalteBetriebsingenieur),
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeInfoSpalteBetriebsingenieur)];
                myrange.Value2 = "Betriebsingenieur";
            }

            if (intGebaeudeInfoSpalteBetriebsingenieursAssistent > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeInfoSpalteBetriebsingenieursAssistent), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeInfoSpalteBetriebsingenieursAssistent)];
                myrange.Value2 = "Betriebs-\r\ningenieurs-\r\nassistenten";
            }

            if (intGebaeudeAngenommenVonTeam > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeAngenommenVonTeam), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeAngenommenVonTeam)];
                myrange.Value2 = "Sortierfeld";
            }

            if (intGebaeudeInfoSpalteBetriebGruppe > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeInfoSpalteBetriebGruppe), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeInfoSpalteBetriebGruppe)];
                myrange.Value2 = "IH-Planergruppe des Betriebes";
            }

            if (intGebaeudeInfoT3MeldungRelevant > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeInfoT3MeldungRelevant), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeInfoT3MeldungRelevant)];
                myrange.Value2 = "Fachgewerkbeauftragung SM-ER für Laborbereiche: T3-Meldung anlegen";
            }

            if (intGebaeudeInfoSpalteBusinessektor > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeInfoSpalteBusinessektor), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeInfoSpalteBusinessektor)];

                myrange.Value2 = "Businessektor";
            }

            if (intGebaeudeInfoSpalteStatus > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeInfoSpalteStatus), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intGebaeudeInfoSpalteStatus)];

                // STATUS gets an empty label, so its cell in this row stays blank.
                myrange.Value2 = "";
            }

            // SM_ETE is outside every label fill, so its label cell gets the full style itself,
            // using the second-row Elektrosicherheit colour.
            if (intTechnologieSpalteSM_ETE > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3,intTechnologieSpalteSM_ETE), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intTechnologieSpalteSM_ETE)];

                myrange.Cells.Font.Size = 11;
                myrange.Cells.Font.Color = Color.White;
                myrange.Cells.Font.Bold = true;
                myrange.Interior.Color = m_FarbeUeberschrift2Elektrosicherheit;
                myrange.Value2 = "Betriebl. Ansprechpartner für die Elektrosicherheit";
            }
            
            // This styles the label cells from ELEKTR_ANLAG_VERANTW through the Anlagenbetreuung
            // codes at once; the labels for these columns follow.
            if (intAnlagenbetreuungFelderStart > 0 && intAnlagenbetreuungFelderEnde > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intAnlagenbetreuungFelderStart), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intAnlagenbetreuungFelderEnde)];

                myrange.Cells.Font.Size = 11;
                myrange.Cells.Font.Color = Color.White;
                myrange.Cells.Font.Bold = true;
                myrange.Interior.Color = m_FarbeUeberschrift2Anlagenbetreuung;
            }

            if (intTechnologieSpalteA > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intTechnologieSpalteA), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intTechnologieSpalteA)];
                // SM_EAP_VERTR column.
                myrange.Value2 = "Betriebsbetreuer";
            }
           
            // The labels below follow the header codes; each variable's code is listed at its
            // assignment in the scan loop.
            if (intTechnologieSpalte26kVEAA > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intTechnologieSpalte26kVEAA), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intTechnologieSpalte26kVEAA)];

                myrange.Value2 = "Indu-Koordinator";
            }
            
            if (intTechnologieSpalteGFH_0 > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intTechnologieSpalteGFH_0), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intTechnologieSpalteGFH_0)];
                myrange.Value2 = "TGA-Koordinator";
            }

            if (intTechnologieSpalteEMR > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intTechnologieSpalteEMR), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intTechnologieSpalteEMR)];
                myrange.Value2 = "EMR\r\nWerkstatt";
            }
            
            if (intTechnologieSpalteETGZelle > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intTechnologieSpalteETGZelle), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intTechnologieSpalteETGZelle)];
                myrange.Value2 = "EMSR-Koordinator";
            }
            
            if (intTechnologieSpalteHB_PL > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intTechnologieSpalteHB_PL), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intTechnologieSpalteHB_PL)];
                myrange.Value2 = "SAP-Gewerk";
            }
            
            if (intTechnologieSpalteEAA_EAA > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intTechnologieSpalteEAA_EAA), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intTechnologieSpalteEAA_EAA)];
                myrange.Value2 = "IH-Betreuer";
            }
            
            if (intTechnologieSpalteEA_EA > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intTechnologieSpalteEA_EA), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intTechnologieSpalteEA_EA)];
                myrange.Value2 = "EMSR-Planer";
            }
            
            if (intTechnologieSpalteElektroAnlagenVerantw > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intTechnologieSpalteElektroAnlagenVerantw), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intTechnologieSpalteElektroAnlagenVerantw)];

                myrange.Value2 = "Elektro-Anlagenverantwortliche";
            }

            // The EBS label cell takes the heading colour m_FarbeUeberschriftBuildingTechnologies,
            // unlike its row-1 cell, which took the field colour.
            if (intIntelligentBuildingStart > 0 && intIntelligentBuildingEnde > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intIntelligentBuildingStart), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intIntelligentBuildingEnde)];

                myrange.Cells.Font.Size = 11;
                myrange.Cells.Font.Color = Color.White;
                myrange.Cells.Font.Bold = true;
                myrange.Interior.Color = m_FarbeUeberschriftBuildingTechnologies;
            }
            
            if (intIntelligentBuildingSpalteClusterEBS > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intIntelligentBuildingSpalteClusterEBS),
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intIntelligentBuildingSpalteClusterEBS)];

                myrange.Value2 = "Sicherheitstechnik / Kommunikationstechnik\r\nIngenieure";
            }
            
            // The EBH column gets HKLS-Planer.
            if (intTechnologieSpalteEMSR_PL > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intTechnologieSpalteEMSR_PL), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intTechnologieSpalteEMSR_PL)];

                myrange.Value2 = "HKLS-Planer";
            }
            
            if (intTechnologieSpalteGA_PL > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intTechnologieSpalteGA_PL), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intTechnologieSpalteGA_PL)];

                myrange.Value2 = "***PLS-Betreuer";
            }
            
            if (intTechnologieSpalteER_Paten > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intTechnologieSpalteER_Paten), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intTechnologieSpalteER_Paten)];

                myrange.Value2 = "Energieraum Paten";
            }
           
            if (intTechnologieSpalteEUB_W > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intTechnologieSpalteEUB_W), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intTechnologieSpalteEUB_W)];
                myrange.Value2 = "TGA-Werkstatt";
            }
            
            if (intTechnologieSpalteBusSm > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intTechnologieSpalteBusSm), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intTechnologieSpalteBusSm)];
                myrange.Value2 = "ELT-Planer";
            }
            
            if(intTechnologieSpalteEBH > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intTechnologieSpalteEBH), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intTechnologieSpalteEBH)];
                myrange.Value2 = "GA-Planer";
            }
            
            if (intTechnologieSpalteELT_ENG > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intTechnologieSpalteELT_ENG), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intTechnologieSpalteELT_ENG)];
                myrange.Value2 = "Hochbau-Planer";
            }
            
            // The BauFM label cells share one style; the twelve label texts follow.
            if (intBauFMStart > 0 && intBauFMEnde > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intBauFMStart), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intBauFMEnde)];

                myrange.Cells.Font.Size = 11;
                myrange.Cells.Font.Color = Color.White;
                myrange.Cells.Font.Bold = true;
                myrange.Interior.Color = m_FarbeUeberschriftBauFM;
            }
           
            if (intBauFMSpalteKST > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intBauFMSpalteKST), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intBauFMSpalteKST)];
                myrange.Value2 = "Kostenstelle";
            }
            
            if (intBauFMSpaltePortfolioManager > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3,intBauFMSpaltePortfolioManager),
                                                                         Excel.ZellenName(m_ZeileUeberschrift3,intBauFMSpaltePortfolioManager)];
                myrange.Value2 = "Portfolio Manager";
            }
            
            if (intBauFMSpalteObjectManager > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intBauFMSpalteObjectManager),
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intBauFMSpalteObjectManager)];
                myrange.Value2 = "Object Manager";
            }
            
            if (intBauFMSpalteSMSPB > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intBauFMSpalteSMSPB), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intBauFMSpalteSMSPB)];
                myrange.Value2 = "Baubetreuer";
            }
           
            if (intBauFMSpalteAPPMANAGEMENT > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intBauFMSpalteAPPMANAGEMENT),
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intBauFMSpalteAPPMANAGEMENT)];
                myrange.Value2 = "Approval Management";
            }
            
            if (intBauFMSpalteSAPKnoten > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intBauFMSpalteSAPKnoten), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intBauFMSpalteSAPKnoten)];
                myrange.Value2 = "SAP Knoten";
            }
            
            if (intBauFMSpalteCluster > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intBauFMSpalteCluster), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intBauFMSpalteCluster)];
                // The cluster label lists the abbreviations used in this column, one per line.
                myrange.Value2 = "Cluster\r\nFS=Full Service\r\nSC=Shell & Core\r\nLH=Leashold";
            }

            if (intBauFMSpalteBetreibermodell > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intBauFMSpalteBetreibermodell), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intBauFMSpalteBetreibermodell)];
                myrange.Value2 = "Betreibermodell intern";
            }
            
            if (intBauFMSpalteBetreibermodell_extern > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intBauFMSpalteBetreibermodell_extern), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intBauFMSpalteBetreibermodell_extern)];
                myrange.Value2 = "Betreibermodell extern";
            }
          
            if (intBauFMSpalteGebaeudeart > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intBauFMSpalteGebaeudeart), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intBauFMSpalteGebaeudeart)];
                myrange.Value2 = "Gebäudeart";
            }
            
            if (intBauFMSpalteKommentar1 > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intBauFMSpalteKommentar1), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intBauFMSpalteKommentar1)];
                myrange.Value2 = "Kommentar";
            }
            
            if (intBauFMSpalteKommentar2 > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intBauFMSpalteKommentar2), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intBauFMSpalteKommentar2)];
                myrange.Value2 = "weitere Kommentare";
            }
            
            // Single columns are styled and labelled in one step because they belong to no label
            // fill range.
            if (intBrandschutzIngStart > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intBrandschutzIngStart), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intBrandschutzIngStart)];

                myrange.Cells.Font.Size = 11;
                myrange.Cells.Font.Color = Color.White;
                myrange.Cells.Font.Bold = true;
                myrange.Interior.Color = m_FarbeUeberschriftBrandschutzing;
                myrange.Value2 = "Brandschutzing.";
            }
            
            if (intTGAStart > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intTGAStart), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intTGAStart)];

                myrange.Cells.Font.Size = 11;
                myrange.Cells.Font.Color = Color.White;
                myrange.Cells.Font.Bold = true;
                myrange.Interior.Color = m_FarbeUeberschriftTGA;
                myrange.Value2 = "Einteilung des Werkes in \"1\", \"2\" oder Infra";
            }
            
            if (intT1Start > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intT1Start), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intT1Start)];

                myrange.Cells.Font.Size = 11;
                myrange.Cells.Font.Color = Color.White;
                myrange.Cells.Font.Bold = true;
                myrange.Interior.Color = m_FarbeUeberschriftT1;
                myrange.Value2 = "T1 Relevant";
            }
            
            // Both documentation pairs span the same columns, so this fill covers all five
            // documentation labels that follow.
            if (intDokuVerfStart > 0 && intDokuVerfEnde > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intDokuVerfStart), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intDokuVerfEnde)];

                myrange.Cells.Font.Size = 11;
                myrange.Cells.Font.Color = Color.White;
                myrange.Cells.Font.Bold = true;
                myrange.Interior.Color = m_FarbeUeberschriftAnlagenDoku;
            }

            if (intDokuVerfSpalteDokuAPA > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intDokuVerfSpalteDokuAPA), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intDokuVerfSpalteDokuAPA)];

                myrange.Value2 = "Ansprechpartner\r\nDokumentation\r\nVerfahrenstechnik";
            }

            if (intDokuVerfSpalteDokuVertreter > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intDokuVerfSpalteDokuVertreter), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intDokuVerfSpalteDokuVertreter)];

                myrange.Value2 = "Vertreter\r\nDokumentation\r\nVerfahrenstechnik";
            }
            
            if (intDokuVerfSpalteDokuAnlagen > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intDokuVerfSpalteDokuAnlagen), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intDokuVerfSpalteDokuAnlagen)];

                myrange.Value2 = "Anlage(n)\r\nDokumentaion\r\nVerfahrenstechnik";
            }
            
            if (intDokuVerfSpalteDokuElektro > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intDokuVerfSpalteDokuElektro), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intDokuVerfSpalteDokuElektro)];

                myrange.Value2 = "Ansprechpartner\r\nDokumentation\r\nElektro";
            }
            
            if (intDokuVerfSpalteDokuTGA > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intDokuVerfSpalteDokuTGA), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intDokuVerfSpalteDokuTGA)];
                myrange.Value2 = "Ansprechpartner\r\nDokumentation\r\nTGA";
            }
            
            if (intReinigungStart > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intReinigungStart),
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intReinigungStart)];

                myrange.Cells.Font.Size = 11;
                myrange.Cells.Font.Color = Color.White;
                myrange.Cells.Font.Bold = true;
                myrange.Interior.Color = m_FarbeUeberschrift2Reinigung;
                // The label starts with a space; the text is written exactly as given.
                myrange.Value2 = " MRE Koordinator /\r\nFirma";
            }
            
            if (intVIPStart > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, intVIPStart), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift3, intVIPStart)];

                myrange.Cells.Font.Size = 11;
                myrange.Cells.Font.Color = Color.White;
                myrange.Cells.Font.Bold = true;
                myrange.Interior.Color = m_FarbeUeberschrift2VIP;
                myrange.Value2 = "Räume mit VIP-Status";
            }

            //---Rand um Tabelle und Schriften---
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Gering, $"        \t  Rahmen.");

            }

            // Grid lines on every edge and inner border, plus centring, are applied to the whole
            // used range, headings and data alike.
            myrange = ws.UsedRange;

            myrange.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            myrange.Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            myrange.Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            myrange.Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            myrange.Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = XlLineStyle.xlContinuous;
            myrange.Borders[XlBordersIndex.xlInsideVertical].LineStyle = XlLineStyle.xlContinuous;

            myrange.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            myrange.VerticalAlignment = XlVAlign.xlVAlignCenter;

            //---Bereich für Betreuungsschwerpunkt einfärben---
            for (int i = m_ZeileUeberschrift3 + 1; i <= ws.UsedRange.Rows.Count; i++)
            {
                // Data rows run from the row after m_ZeileUeberschrift3 to the last used row; the
                // column test is repeated on each row, so the loop does nothing when the focus
                // column is missing.
                if (intGebaeudeInfoSpalteGebSchwerpunkt > 0)
                {
                    int intSpalte = intGebaeudeInfoSpalteGebSchwerpunkt;

                    // The coloured span reaches from the start of GebaeudeBetriebe to the focus
                    // column. Example: GebaeudeBetriebe starting at 1 and focus in column 6 colour
                    // columns 1 to 6 of that row. Because the focus code itself widens
                    // GebaeudeBetriebe, the start is never to its right; when they are equal only
                    // the focus cell is coloured.
                    if (intGebaeudeBetriebeStart > 0 && intGebaeudeBetriebeStart < intGebaeudeInfoSpalteGebSchwerpunkt)
                    {
                        intSpalte = intGebaeudeBetriebeStart;
                    }

                    myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(i, intSpalte), 
                                                                             Excel.ZellenName(i, intGebaeudeInfoSpalteGebSchwerpunkt)];

                    // The focus text is tested by substring in a fixed order, and the first marker
                    // found decides the colour. Example: text containing "(SO-EIP / TAPW)" gets
                    // m_FarbeTeamGruen. Text with none of the markers keeps the plain fill from
                    // the reset.
                    string strTemp = Zellentext(ws, i, intGebaeudeInfoSpalteGebSchwerpunkt).Trim();

                    if (strTemp.Contains("(SO-EUG / TVGWE)"))
                    {
                        myrange.Interior.Color = m_FarbeTeamRot;
                    }
                    else if (strTemp.Contains("(SO-EIP / TAPW)"))
                    {
                        myrange.Interior.Color = m_FarbeTeamGruen;
                    }
                    else if (strTemp.Contains("(SO-EZA / T2F101)"))
                    {
                        myrange.Interior.Color = m_FarbeTeamBlau;
                    }
                    else if (strTemp.Contains("(LS-OII / OITE1-8)"))
                    {
                        myrange.Interior.Color = m_FarbeTeamGelb;
                    }
                    else if (strTemp.Contains("InfraServ"))
                    {
                        myrange.Interior.Color = m_FarbeTeamIntraServ;
                    }
                    else if (strTemp.Contains("zu klären"))
                    {
                        myrange.Interior.Color = m_FarbeTeamZuKlaeren;
                    }
                }
            }

            //---Bereich für Betreiber FM einfärben---
            for (int i = m_ZeileUeberschrift3 + 1; i <= ws.UsedRange.Rows.Count; i++)
            {
                // Rows whose operator cell reads FM get a coloured span that ends at the operator
                // column.
                if (intGebaeudeInfoSpalteGebaeudeBetreiber > 0)
                {
                    int intSpalte = intGebaeudeInfoSpalteGebaeudeBetreiber;

                    // The span starts at BETRIEB_BEZ, or at BETRIEB_BEZ_BEMERKUNG when only that
                    // one exists, and otherwise covers just the operator cell. Example:
                    // BETRIEB_BEZ in 7 and GEBAEUDE_BETREIBER in 9 colour columns 7 to 9.
                    if (intGebaeudeInfoSpalteBetriebBez > 0)
                    {
                        intSpalte = intGebaeudeInfoSpalteBetriebBez;
                    }
                    else if (intGebaeudeInfoSpalteBetriebBezBem > 0)
                    {
                        intSpalte = intGebaeudeInfoSpalteBetriebBezBem;
                    }

                    myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(i, intSpalte), 
                                                                             Excel.ZellenName(i, intGebaeudeInfoSpalteGebaeudeBetreiber)];

                    // The match is exact after trimming, so "FM extern" or "fm" do not colour the
                    // row.
                    if (Zellentext(ws, i, intGebaeudeInfoSpalteGebaeudeBetreiber).Trim() == "FM")
                    {
                        myrange.Interior.Color = m_FarbeFelderGebaeudebetreiberFM;
                    }
                }
            }

            //---Bereich für Betriebsingenieur einfärben---
            for (int i = m_ZeileUeberschrift3 + 1; i <= ws.UsedRange.Rows.Count; i++)
            {
                // Only the engineer cell itself is coloured, and the team marker is removed from
                // the text shown.
                if (intGebaeudeInfoSpalteBetriebsingenieur > 0)
                {
                    myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(i, intGebaeudeInfoSpalteBetriebsingenieur), 
                                                                             Excel.ZellenName(i, intGebaeudeInfoSpalteBetriebsingenieur)];

                    // After trimming, the marker is replaced with nothing, and spaces around it
                    // remain: "Name (SO-EUB)" becomes "Name " with a trailing space. When the
                    // first marker is present the second is not looked at.
                    string strTemp = Zellentext(ws, i, intGebaeudeInfoSpalteBetriebsingenieur).Trim();

                    if (strTemp.Contains("(SO-EUB)"))
                    {
                        myrange.Interior.Color = m_FarbeFelderSO_EUB;
                        myrange.Value2 = strTemp.Replace("(SO-EUB)", "");
                    }
                    else if (strTemp.Contains("(SO-EIP)"))
                    {
                        myrange.Interior.Color = m_FarbeFelderSO_EIP;
                        myrange.Value2 = strTemp.Replace("(SO-EIP)", "");
                    }
                }
            }

            //---Bereich für Inhalte der übergeordenten Felder einfärben---
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Gering, $"        \t  Feldfarben.");
            }

            // Field colours cover the data rows from the row after m_ZeileUeberschrift3 to the
            // last used row. They are applied after the row-based colouring and reach other
            // columns than it does.
            if (intTechnologieSpalteSM_ETE > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3 + 1, intTechnologieSpalteSM_ETE), 
                                                                         Excel.ZellenName(ws.UsedRange.Rows.Count, intTechnologieSpalteSM_ETE)];
                
                myrange.Interior.Color = m_FarbeFelderElektrosicherheit;
            }
            
            if (intAnlagenbetreuungFelderStart > 0 && intAnlagenbetreuungFelderEnde > 0)
            {
                // The range runs from ELEKTR_ANLAG_VERANTW or the first Anlagenbetreuung code to
                // the last one, covering any column that lies in between.
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3 + 1, intAnlagenbetreuungFelderStart), 
                                                                         Excel.ZellenName(ws.UsedRange.Rows.Count, intAnlagenbetreuungFelderEnde)];

                myrange.Interior.Color = m_FarbeFelderAnlagenbetreuung;
            }
            
            if (intIntelligentBuildingStart > 0 && intIntelligentBuildingEnde > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3 + 1, intIntelligentBuildingStart),
                                                                         Excel.ZellenName(ws.UsedRange.Rows.Count, intIntelligentBuildingEnde)];

                myrange.Interior.Color = m_FarbeFelderBuildingTechnologies;
            }
            
            if (intBauFMStart > 0 && intBauFMEnde > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3 + 1, intBauFMStart),
                                                                         Excel.ZellenName(ws.UsedRange.Rows.Count, intBauFMEnde)];

                myrange.Interior.Color = m_FarbeFelderBauFM;
            }
            
            if (intDokuVerfStart > 0 && intDokuVerfEnde > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3 + 1, intDokuVerfStart),
                                                                         Excel.ZellenName(ws.UsedRange.Rows.Count, intDokuVerfEnde)];

                myrange.Interior.Color = m_FarbeFelderAnlagendokumentation;
            }
            
            if (intReinigungStart > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3 + 1, intReinigungStart),
                                                                         Excel.ZellenName(ws.UsedRange.Rows.Count, intReinigungStart)];

                myrange.Interior.Color = m_FarbeFelderReinigung;
            }
            
            if (intVIPStart > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3 + 1, intVIPStart),
                                                                         Excel.ZellenName(ws.UsedRange.Rows.Count, intVIPStart)];

                myrange.Interior.Color = m_FarbeFelderVIP;
            }

            //Überschriften mergen
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Gering, $"        \t  Ueberschriften mergen.");
            }

            // Merging keeps only the value of the upper-left cell (with alerts off Excel does not
            // ask), so each merged heading shows whatever was written in the leftmost column of
            // its range.
            if (intGebaeudeStart > 0 && intGebaeudeEnde > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift1, intGebaeudeStart), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift1, intGebaeudeEnde)];
                myrange.Merge(Type.Missing);
            }
           
            if (intAnlagenbetreuungStart > 0 && intAnlagenbetreuungEnde > 0)
            {
                // The Anlagenbetreuung heading stays visible after merging when SM_EAP_VERTR is
                // the leftmost column of its group.
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift2, intAnlagenbetreuungStart), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift2, intAnlagenbetreuungEnde)];
                myrange.Merge(Type.Missing);
            }
            
            if (intElektrosicherheitStart > 0 && intElektrosicherheitEnde > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift2, intElektrosicherheitStart), 
                                                                         Excel.ZellenName(m_ZeileUeberschrift2, intElektrosicherheitEnde)];
                myrange.Merge(Type.Missing);
            }
            
            if (intBuildingTechnologiesStart > 0 && intBuildingTechnologiesEnde > 0)
            {
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift2, intBuildingTechnologiesStart),
                                                                         Excel.ZellenName(m_ZeileUeberschrift2, intBuildingTechnologiesEnde)];

                myrange.Merge(Type.Missing);
            }

            //---Spalten löschen---
            if (intGebaeudeInfoSpalteGebSchwerpunkt > 0)
            {
                // The focus column is deleted after all colouring, because that colouring read its
                // text. From here on, stored column numbers to the right of it would point one
                // column too far. The later steps use only UsedRange and the >0 tests of the
                // freeze count, so the shift does not affect them.
                myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(1, intGebaeudeInfoSpalteGebSchwerpunkt), Missing.Value];

                myrange.EntireColumn.Delete(Missing.Value);
            }

            //---Autofilter einstellen---
            myrange = (Microsoft.Office.Interop.Excel.Range)ws.Range[Excel.ZellenName(m_ZeileUeberschrift3, 1),
                                                                     Excel.ZellenName(ws.UsedRange.Rows.Count, ws.UsedRange.Columns.Count)];

            // The filter range starts in column 1 of the m_ZeileUeberschrift3 row and reaches the
            // last used row and column, so that row carries the dropdown buttons. Field 1 without
            // criteria shows every row.
            myrange.AutoFilter(1, Type.Missing, Microsoft.Office.Interop.Excel.XlAutoFilterOperator.xlAnd, Type.Missing, Type.Missing);

            //---Fixierung der Spalten und Zeilen---
            var intSpaltenAnzahl = 0;

            // Counts how many of the five building key columns exist and freezes that many columns
            // from the left, which keeps those columns visible when they are the first ones in the
            // sheet. Example: all five present freezes columns A to E; with none, only rows are
            // frozen.
            if (intGebaeudeInfoSpalteLiegenschaft > 0)
            {
                intSpaltenAnzahl++;
            }

            if (intGebaeudeInfoSpalteGebaeudeId > 0)
            {
                intSpaltenAnzahl++;
            }

            if (intGebaeudeInfoSpalteGebaeudeNummer > 0)
            {
                intSpaltenAnzahl++;
            }

            if (intGebaeudeInfoSpalteGebaeudeTeil > 0)
            {
                intSpaltenAnzahl++;
            }

            if (intGebaeudeInfoSpalteHauptGebaeude > 0)
            {
                intSpaltenAnzahl++;
            }

            if (intSpaltenAnzahl > 0)
            {
                exApp.ActiveWindow.SplitColumn = intSpaltenAnzahl;
            }

            // Rows 1 to 5 (the four inserted heading rows and the code-name row) stay visible;
            // FreezePanes is set last so it locks the split chosen by SplitRow and SplitColumn.
            exApp.ActiveWindow.SplitRow = 5;
            exApp.ActiveWindow.FreezePanes = true;

            myrange = ws.UsedRange;
            // AutoFit runs before the width limits, so the limits below apply to the fitted
            // widths.
            myrange.Columns.AutoFit();

            //---Maximale Breite der Spalten---
            if (MaximaleSpaltenbreite > 0)
            {
                // Caps columns that autofit made wider than MaximaleSpaltenbreite. Example: a
                // limit of 50 and a fitted width of 62.3 give 62 > 50, so the column is set to 50.
                // A limit of 0 or less turns the cap off.
                for (int i = 1; i <= ws.UsedRange.Columns.Count; i++)
                {
                    myrange = (Microsoft.Office.Interop.Excel.Range)ws.Columns[i, Type.Missing];

                    if (myrange.ColumnWidth != null)
                    {
                        // ColumnWidth comes back as an object, hence the null test and the
                        // conversion. Convert.ToInt32 rounds to the nearest whole number, with
                        // halves going to the even one: 50.5 becomes 50 and is therefore not above
                        // a limit of 50.
                        if ((int)Convert.ToInt32(myrange.ColumnWidth) > MaximaleSpaltenbreite)
                        {
                            myrange.ColumnWidth = MaximaleSpaltenbreite;
                        }
                    }
                }
            }

            //---Minimale Breite der Spalten---
            if (MinimaleSpaltenbreite > 0)
            {
                // Widens narrow columns to MinimaleSpaltenbreite. Example: a limit of 10 and a
                // fitted width of 8.4 give 8 < 10, so the column is set to 10. A limit of 0 or
                // less turns this off.
                for (int i = 1; i <= ws.UsedRange.Columns.Count; i++)
                {
                    myrange = (Microsoft.Office.Interop.Excel.Range)ws.Columns[i, Type.Missing];

                    if (myrange.ColumnWidth != null)
                    {
                        if ((int)Convert.ToInt32(myrange.ColumnWidth) < MinimaleSpaltenbreite)
                        {
                            myrange.ColumnWidth = MinimaleSpaltenbreite;
                        }
                    }
                }
            }

            //---Zellenumbruch aktivieren---
            myrange = ws.UsedRange;

            // Wrapping is switched on after the widths are fixed, so the line breaks in labels and
            // edit info show and long texts wrap inside the capped columns.
            myrange.WrapText = true;


            //---Worksheet Versionsuebersicht---
            var intZeileVers = 1;

            // Sheet 2, appended earlier, becomes the version overview: a grey bold header in row 1
            // followed by one row per entry of m_Versionen.
            Microsoft.Office.Interop.Excel.Worksheet wsVersUeb = exApp.Worksheets[2] as Microsoft.Office.Interop.Excel.Worksheet;

            wsVersUeb.Name = "Versionsübersicht";


            Microsoft.Office.Interop.Excel.Range myrangeVersUeb = (Microsoft.Office.Interop.Excel.Range)wsVersUeb.Rows[intZeileVers];

            myrangeVersUeb.Cells.Font.Size = 11;
            myrangeVersUeb.Cells.Font.Color = Color.Black;
            myrangeVersUeb.Cells.Font.Bold = true;
            // The header row is formatted across the whole row, not just the five used columns.
            myrangeVersUeb.Interior.Color = Color.FromArgb(191, 191, 191);

            myrangeVersUeb = (Microsoft.Office.Interop.Excel.Range)wsVersUeb.Range[Excel.ZellenName(intZeileVers, 1), 
                                                                                   Excel.ZellenName(intZeileVers, 1)];
            myrangeVersUeb.Value2 = "Version";

            myrangeVersUeb = (Microsoft.Office.Interop.Excel.Range)wsVersUeb.Columns[1, Missing.Value];

            // The fixed widths are 10, 10, 20, 90 and 25 for version, date, changed-by, change
            // description and agreed-with.
            myrangeVersUeb.ColumnWidth = 10;

            myrangeVersUeb = (Microsoft.Office.Interop.Excel.Range)wsVersUeb.Range[Excel.ZellenName(intZeileVers, 2), 
                                                                                   Excel.ZellenName(intZeileVers, 2)];
            myrangeVersUeb.Value2 = "Datum";

            myrangeVersUeb = (Microsoft.Office.Interop.Excel.Range)wsVersUeb.Columns[2, Missing.Value];

            myrangeVersUeb.ColumnWidth = 10;

            myrangeVersUeb = (Microsoft.Office.Interop.Excel.Range)wsVersUeb.Range[Excel.ZellenName(intZeileVers, 3),
                                                                                   Excel.ZellenName(intZeileVers, 3)];
            myrangeVersUeb.Value2 = "wer hat geändert";

            myrangeVersUeb = (Microsoft.Office.Interop.Excel.Range)wsVersUeb.Columns[3, Missing.Value];

            myrangeVersUeb.ColumnWidth = 20;

            myrangeVersUeb = (Microsoft.Office.Interop.Excel.Range)wsVersUeb.Range[Excel.ZellenName(intZeileVers, 4), 
                                                                                   Excel.ZellenName(intZeileVers, 4)];
            myrangeVersUeb.Value2 = "was wurde geändert/mit wem wurde die Änderung besprochen";

            myrangeVersUeb = (Microsoft.Office.Interop.Excel.Range)wsVersUeb.Columns[4, Missing.Value];

            myrangeVersUeb.ColumnWidth = 90;

            myrangeVersUeb = (Microsoft.Office.Interop.Excel.Range)wsVersUeb.Range[Excel.ZellenName(intZeileVers, 5), 
                                                                                   Excel.ZellenName(intZeileVers, 5)];
            myrangeVersUeb.Value2 = "in Absprache mit";

            myrangeVersUeb = (Microsoft.Office.Interop.Excel.Range)wsVersUeb.Columns[5, Missing.Value];

            myrangeVersUeb.ColumnWidth = 25;

            // The grid covers the header plus one row per version. Example: three versions give a
            // grid over A1:E4; an empty list gives a grid on the header row alone.
            myrangeVersUeb = (Microsoft.Office.Interop.Excel.Range)wsVersUeb.Range[Excel.ZellenName(intZeileVers, 1), 
                                                                                   Excel.ZellenName(intZeileVers + m_Versionen.Count, 5)];
            myrangeVersUeb.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            myrangeVersUeb.Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            myrangeVersUeb.Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            myrangeVersUeb.Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            myrangeVersUeb.Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = XlLineStyle.xlContinuous;
            myrangeVersUeb.Borders[XlBordersIndex.xlInsideVertical].LineStyle = XlLineStyle.xlContinuous;

            // Only the version and date columns are centred; the text columns keep the default
            // alignment.
            myrangeVersUeb = (Microsoft.Office.Interop.Excel.Range)wsVersUeb.Range[Excel.ZellenName(intZeileVers, 1), 
                                                                                   Excel.ZellenName(intZeileVers + m_Versionen.Count, 2)];
            myrangeVersUeb.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            myrangeVersUeb.VerticalAlignment = XlVAlign.xlVAlignCenter;

            // intZeileVers is advanced before writing, so the first entry lands in row 2 directly
            // under the header and the list keeps its order.
            for (int i = 0; i < m_Versionen.Count; i++)
            {
                intZeileVers++;

                myrangeVersUeb = (Microsoft.Office.Interop.Excel.Range)wsVersUeb.Range[Excel.ZellenName(intZeileVers, 1), 
                                                                                       Excel.ZellenName(intZeileVers, 1)];
                myrangeVersUeb.Value2 = m_Versionen[i].VERSION;

                myrangeVersUeb = (Microsoft.Office.Interop.Excel.Range)wsVersUeb.Range[Excel.ZellenName(intZeileVers, 2),
                                                                                       Excel.ZellenName(intZeileVers, 2)];
                myrangeVersUeb.Value2 = m_Versionen[i].DATUM;

                myrangeVersUeb = (Microsoft.Office.Interop.Excel.Range)wsVersUeb.Range[Excel.ZellenName(intZeileVers, 3),
                                                                                       Excel.ZellenName(intZeileVers, 3)];
                myrangeVersUeb.Value2 = m_Versionen[i].ID_PERSON_AENDERUNG;

                myrangeVersUeb = (Microsoft.Office.Interop.Excel.Range)wsVersUeb.Range[Excel.ZellenName(intZeileVers, 4), 
                                                                                       Excel.ZellenName(intZeileVers, 4)];
                myrangeVersUeb.Value2 = m_Versionen[i].AENDERUNGEN;

                myrangeVersUeb = (Microsoft.Office.Interop.Excel.Range)wsVersUeb.Range[Excel.ZellenName(intZeileVers, 5), 
                                                                                       Excel.ZellenName(intZeileVers, 5)];
                myrangeVersUeb.Value2 = m_Versionen[i].ID_PERSON_ABSPRACHE;
            }


            //---Worksheet Legende---
            Microsoft.Office.Interop.Excel.Worksheet wsLegende = exApp.Worksheets[3] as Microsoft.Office.Interop.Excel.Worksheet;

            // Sheet 3 becomes the legend. It is fixed text at fixed rows: column 1 holds captions,
            // column 2 sample cells and column 3 explanations. The column letters named in it are
            // literal text and do not follow the columns found above.
            wsLegende.Name = "Legende";

            // This first Rows[1] reference is replaced before it is used.
            Microsoft.Office.Interop.Excel.Range myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Rows[1];

            var intSpalteLeg = 1;

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Columns[intSpalteLeg, Missing.Value];

            myrangeLegende.ColumnWidth = 30;

            // Bold captions head the legend and the information block below it.
            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(1, intSpalteLeg), 
                                                                                   Excel.ZellenName(1, intSpalteLeg)];
            myrangeLegende.Cells.Font.Bold = true;
            myrangeLegende.Value2 = "Legende:";


            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(2, intSpalteLeg), 
                                                                                   Excel.ZellenName(2, intSpalteLeg)];
            myrangeLegende.Value2 = "Spalte A";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(15, intSpalteLeg), 
                                                                                   Excel.ZellenName(15, intSpalteLeg)];
            myrangeLegende.Value2 = "Spalte B";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(18, intSpalteLeg), 
                                                                                   Excel.ZellenName(18, intSpalteLeg)];
            myrangeLegende.Value2 = "Spalte D";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(22, intSpalteLeg), 
                                                                                   Excel.ZellenName(22, intSpalteLeg)];
            myrangeLegende.Value2 = "Spalte G";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(24, intSpalteLeg), 
                                                                                   Excel.ZellenName(24, intSpalteLeg)];
            myrangeLegende.Value2 = "Spalte I bis W";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(27, intSpalteLeg),
                                                                                   Excel.ZellenName(27, intSpalteLeg)];
            myrangeLegende.Value2 = "alle Spalten";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(29, intSpalteLeg), 
                                                                                   Excel.ZellenName(29, intSpalteLeg)];
            myrangeLegende.Cells.Font.Bold = true;
            myrangeLegende.Value2 = "weitere Informationen:";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(31, intSpalteLeg), 
                                                                                   Excel.ZellenName(31, intSpalteLeg)];
            myrangeLegende.Cells.Font.Bold = true;
            myrangeLegende.Value2 = "Regeln im Umgang mit der Liste:";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(32, intSpalteLeg), 
                                                                                   Excel.ZellenName(32, intSpalteLeg)];
            myrangeLegende.Value2 = "Masterdatei:";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(34, intSpalteLeg), 
                                                                                   Excel.ZellenName(34, intSpalteLeg)];
            myrangeLegende.Value2 = "Änderungen:";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(41, intSpalteLeg), 
                                                                                   Excel.ZellenName(41, intSpalteLeg)];
            myrangeLegende.Value2 = "Senden an:";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(42, intSpalteLeg), 
                                                                                   Excel.ZellenName(42, intSpalteLeg)];
            myrangeLegende.Value2 = "Cc:";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(43, intSpalteLeg), 
                                                                                   Excel.ZellenName(43, intSpalteLeg)];
            myrangeLegende.Value2 = "Betreff:";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(44, intSpalteLeg), 
                                                                                   Excel.ZellenName(44, intSpalteLeg)];
            myrangeLegende.Value2 = "Text:";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(47, intSpalteLeg), 
                                                                                   Excel.ZellenName(47, intSpalteLeg)];
            myrangeLegende.Value2 = "Ablage der Stände :";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(49, intSpalteLeg), 
                                                                                   Excel.ZellenName(49, intSpalteLeg)];
            myrangeLegende.Value2 = "Verwendung:";


            // Column 2 holds the colour samples; rows 3 to 7 and 9 use the same m_FarbeTeam fields
            // as the focus colouring of the data rows.
            intSpalteLeg = 2;

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Columns[intSpalteLeg, Missing.Value];

            myrangeLegende.ColumnWidth = 25;

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(2, intSpalteLeg), 
                                                                                   Excel.ZellenName(2, intSpalteLeg)];
            myrangeLegende.Value2 = "Betreuungsschwerpunkte:";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(3, intSpalteLeg), 
                                                                                   Excel.ZellenName(3, intSpalteLeg)];
            myrangeLegende.Value2 = "";
            myrangeLegende.Interior.Color = m_FarbeTeamRot;

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(4, intSpalteLeg),
                                                                                   Excel.ZellenName(4, intSpalteLeg)];
            myrangeLegende.Value2 = "";
            myrangeLegende.Interior.Color = m_FarbeTeamGruen;

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(5, intSpalteLeg),
                                                                                   Excel.ZellenName(5, intSpalteLeg)];
            myrangeLegende.Value2 = "";
            myrangeLegende.Interior.Color = m_FarbeTeamBlau;

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(6, intSpalteLeg),
                                                                                   Excel.ZellenName(6, intSpalteLeg)];
            myrangeLegende.Value2 = "";
            myrangeLegende.Interior.Color = m_FarbeTeamGelb;

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(7, intSpalteLeg),
                                                                                   Excel.ZellenName(7, intSpalteLeg)];
            myrangeLegende.Value2 = "";
            myrangeLegende.Interior.Color = m_FarbeTeamIntraServ;

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(9, intSpalteLeg),
                                                                                   Excel.ZellenName(9, intSpalteLeg)];
            myrangeLegende.Value2 = "";
            myrangeLegende.Interior.Color = m_FarbeTeamZuKlaeren;

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(10, intSpalteLeg), 
                                                                                   Excel.ZellenName(10, intSpalteLeg)];
            myrangeLegende.Value2 = "mit  Kommentar";

            // Grid and centring for the sample block in rows 3 to 10.
            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(3, intSpalteLeg), 
                                                                                   Excel.ZellenName(10, intSpalteLeg)];
            myrangeLegende.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            myrangeLegende.Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            myrangeLegende.Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            myrangeLegende.Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            myrangeLegende.Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = XlLineStyle.xlContinuous;
            myrangeLegende.Borders[XlBordersIndex.xlInsideVertical].LineStyle = XlLineStyle.xlContinuous;

            myrangeLegende.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            myrangeLegende.VerticalAlignment = XlVAlign.xlVAlignCenter;


            // Rows 12 and 13 show two further samples in the red and green team colours.
            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(12, intSpalteLeg), 
                                                                                   Excel.ZellenName(12, intSpalteLeg)];
            myrangeLegende.Value2 = "D33 Rest";
            myrangeLegende.Interior.Color = m_FarbeTeamRot;

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(13, intSpalteLeg), 
                                                                                   Excel.ZellenName(13, intSpalteLeg)];
            myrangeLegende.Value2 = "D33 Lager";
            myrangeLegende.Interior.Color = m_FarbeTeamGruen;

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(12, intSpalteLeg), 
                                                                                   Excel.ZellenName(13, intSpalteLeg)];
            myrangeLegende.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            myrangeLegende.Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            myrangeLegende.Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            myrangeLegende.Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            myrangeLegende.Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = XlLineStyle.xlContinuous;
            myrangeLegende.Borders[XlBordersIndex.xlInsideVertical].LineStyle = XlLineStyle.xlContinuous;

            myrangeLegende.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            myrangeLegende.VerticalAlignment = XlVAlign.xlVAlignCenter;


            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(15, intSpalteLeg), 
                                                                                   Excel.ZellenName(15, intSpalteLeg)];
            myrangeLegende.Value2 = "PM-ODE-D";
            // The FM samples in rows 15 and 16 are filled from m_FarbeBetreiberFM.
            myrangeLegende.Interior.Color = m_FarbeBetreiberFM;

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(16, intSpalteLeg), 
                                                                                   Excel.ZellenName(16, intSpalteLeg)];
            myrangeLegende.Value2 = "";
            myrangeLegende.Interior.Color = m_FarbeBetreiberFM;

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(15, intSpalteLeg), 
                                                                                   Excel.ZellenName(16, intSpalteLeg)];
            myrangeLegende.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            myrangeLegende.Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            myrangeLegende.Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            myrangeLegende.Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            myrangeLegende.Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = XlLineStyle.xlContinuous;
            myrangeLegende.Borders[XlBordersIndex.xlInsideVertical].LineStyle = XlLineStyle.xlContinuous;

            myrangeLegende.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            myrangeLegende.VerticalAlignment = XlVAlign.xlVAlignCenter;


            // Rows 18 and 19 show sample names in m_FarbeSO_EUB and m_FarbeSO_EIP; row 20 has a
            // sample name without any fill.
            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(18, intSpalteLeg), 
                                                                                   Excel.ZellenName(18, intSpalteLeg)];
            myrangeLegende.Value2 = "Muster, Anna";
            myrangeLegende.Interior.Color = m_FarbeSO_EUB;

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(19, intSpalteLeg),
                                                                                   Excel.ZellenName(19, intSpalteLeg)];
            myrangeLegende.Value2 = "Beispiel, Bernd";
            myrangeLegende.Interior.Color = m_FarbeSO_EIP;

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(20, intSpalteLeg),
                                                                                   Excel.ZellenName(20, intSpalteLeg)];
            myrangeLegende.Value2 = "Probe, Carla";


            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(22, intSpalteLeg), 
                                                                                   Excel.ZellenName(22, intSpalteLeg)];
            myrangeLegende.Value2 = "neues Gebäude";
            // Rows 22 and 23 use a fixed colour from FromArgb rather than one of the configurable
            // colour fields.
            myrangeLegende.Interior.Color = Color.FromArgb(255, 153, 255);

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(23, intSpalteLeg),
                                                                                   Excel.ZellenName(23, intSpalteLeg)];
            myrangeLegende.Value2 = "wird/wurde abgerissen";
            myrangeLegende.Interior.Color = Color.FromArgb(255, 153, 255);


            // Grid and centring for rows 18 to 24 of the sample column.
            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(18, intSpalteLeg),
                                                                                   Excel.ZellenName(24, intSpalteLeg)];
            myrangeLegende.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            myrangeLegende.Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            myrangeLegende.Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            myrangeLegende.Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            myrangeLegende.Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = XlLineStyle.xlContinuous;
            myrangeLegende.Borders[XlBordersIndex.xlInsideVertical].LineStyle = XlLineStyle.xlContinuous;

            myrangeLegende.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            myrangeLegende.VerticalAlignment = XlVAlign.xlVAlignCenter;


            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(27, intSpalteLeg), 
                                                                                   Excel.ZellenName(27, intSpalteLeg)];
            // The red-text note in row 27 matches the red font of the status title in row 1.
            myrangeLegende.Value2 = "rote Schrift";


            // Rows 32 to 49 hold fixed text about where the list is kept, how changes are reported
            // and who receives it; these are constants in code, not read from configuration.
            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(32, intSpalteLeg), 
                                                                                   Excel.ZellenName(32, intSpalteLeg)];
            myrangeLegende.Value2 = "Die Masterdatei ist abgelegt im TSC-Sharepoint, verantwortlich für die Liste : Max Mustermann";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(33, intSpalteLeg), 
                                                                                   Excel.ZellenName(33, intSpalteLeg)];
            myrangeLegende.Value2 = "Ablageort: https://sharepoint.firma.example/sites/TSC-FM/02_TSC/02_20_Arbeitslisten/02_20_01_Betreuungsliste/02_20_01_01_In_Bearbeitung/Betreuungsliste.xlsx";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(34, intSpalteLeg),
                                                                                   Excel.ZellenName(34, intSpalteLeg)];
            myrangeLegende.Value2 = "Änderungen werden nur nach Angabe der eingetragenen verantwortlichen Personen eingetragen. ";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(35, intSpalteLeg),
                                                                                   Excel.ZellenName(35, intSpalteLeg)];
            myrangeLegende.Value2 = "Änderung per Mail an \"Max.Mustermann@firma.example\" schicken";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(36, intSpalteLeg), 
                                                                                   Excel.ZellenName(36, intSpalteLeg)];
            myrangeLegende.Value2 = "Die Aktualisierung  ist jederzeit möglich. Die verantwortlichen Pesonen werden 2 x pro Jahr an die Aktualisierung erinnert.";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(37, intSpalteLeg), 
                                                                                   Excel.ZellenName(37, intSpalteLeg)];
            myrangeLegende.Value2 = "Das Datum der letzten Änderung ist in der entsprechenden Spalte und in der Versionsübersicht sichtbar. ";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(38, intSpalteLeg), 
                                                                                   Excel.ZellenName(38, intSpalteLeg)];
            myrangeLegende.Value2 = "Dateiname: Betreuungsliste.xlsx";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(39, intSpalteLeg), 
                                                                                   Excel.ZellenName(39, intSpalteLeg)];
            myrangeLegende.Value2 = "Wird die Masterdatei aktualisiert folgt eine Mail an alle Gruppenleiter der Technik mit dem Link der Datei.";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(41, intSpalteLeg), 
                                                                                   Excel.ZellenName(41, intSpalteLeg)];
            myrangeLegende.Value2 = "Erika Musterfrau <Erika.Musterfrau@firma.example>; Hans Beispiel <Hans.Beispiel@firma.example>; Jana Probe <jana.probe@firma.example>; Otto Normal <Otto.Normal@firma.example>; Lena Test";


            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(42, intSpalteLeg),
                                                                                   Excel.ZellenName(42, intSpalteLeg)];
            myrangeLegende.Value2 = "Paul Muster <Paul.Muster@firma.example>";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(43, intSpalteLeg), 
                                                                                   Excel.ZellenName(43, intSpalteLeg)];
            myrangeLegende.Value2 = "Aktualisierte Betreuungsliste";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(44, intSpalteLeg), 
                                                                                   Excel.ZellenName(44, intSpalteLeg)];
            myrangeLegende.Value2 = "Hallo Kollegen/innen,";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(45, intSpalteLeg), 
                                                                                   Excel.ZellenName(45, intSpalteLeg)];
            myrangeLegende.Value2 = "die Betreuungsliste wurde aktualisiert.";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(46, intSpalteLeg), 
                                                                                   Excel.ZellenName(46, intSpalteLeg)];
            myrangeLegende.Cells.Font.Size = 8;
            myrangeLegende.Value2 = "https://sharepoint.firma.example/sites/TSC-FM/02_TSC/02_20_Arbeitslisten/02_20_01_Betreuungsliste/02_20_01_01_In_Bearbeitung/Betreuungsliste.xlsx";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(47, intSpalteLeg), 
                                                                                   Excel.ZellenName(47, intSpalteLeg)];
            myrangeLegende.Value2 = "1. Eine Kopie der aktualisierten Liste mit fortlaufender Versionsnummer ablegen unter: https://teams.microsoft.com/_#/tab%3A%3A56f901dd-ae48-4f1e-9c3e-3cfd471f64c5/Allgemein?threadId=19%3A771cb696f84948f2bfb730f8cf4192d0%40thread.skype&ctx=channel&context=02_20_Arbeitslisten%252F02_20_01_Betreuungsliste%252F02_20_01_03_Alte_St%25C3%25A4nde";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(48, intSpalteLeg), 
                                                                                   Excel.ZellenName(48, intSpalteLeg)];
            myrangeLegende.Value2 = "2. Bei Änderungen größeren Ausmaßes oder halbjährlich info an Karl Beispiel zwecks Import in TSC-Infotool. Er informiert Hr. Testmann";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(49, intSpalteLeg), 
                                                                                   Excel.ZellenName(49, intSpalteLeg)];
            myrangeLegende.Value2 = "Technik bzw Bau/FM intern. Die Liste ist nicht für die Weiterleitung außerhalb des Nutzerkreises gedacht.";


            // Column 3 holds the explanations, made 168 wide so that the long sentences fit on a
            // line.
            intSpalteLeg = 3;

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Columns[intSpalteLeg, Missing.Value];

            myrangeLegende.ColumnWidth = 168;

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(3, intSpalteLeg), 
                                                                                   Excel.ZellenName(3, intSpalteLeg)];
            myrangeLegende.Value2 = "Es handelt sich um ein Gebäude, das idR von Team Rot = FM betreut wird (SO-EUG / TVGWE)";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(4, intSpalteLeg),
                                                                                   Excel.ZellenName(4, intSpalteLeg)];
            myrangeLegende.Value2 = "Es handelt sich um ein Gebäude, das idR von Team Grün = Pharma betreut wird (SO-EIP / TAPW)";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(5, intSpalteLeg),
                                                                                   Excel.ZellenName(5, intSpalteLeg)];
            myrangeLegende.Value2 = "Es handelt sich um ein Gebäude, das idR von Team Blau = Chemie  betreut wird (SO-EZA / T2F101)";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(6, intSpalteLeg), 
                                                                                   Excel.ZellenName(6, intSpalteLeg)];
            myrangeLegende.Value2 = "Es handelt sich um ein Gebäude, das idR von Team Gelb = Betriebsbetreuung  betreut wird (LS-OII / OITE1-8)";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(7, intSpalteLeg),
                                                                                   Excel.ZellenName(7, intSpalteLeg)];
            myrangeLegende.Value2 = "Es handelt sich um ein Gebäude, das idR vom Dienstleister InfraServ  betreut wird";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(8, intSpalteLeg),
                                                                                   Excel.ZellenName(8, intSpalteLeg)];
            myrangeLegende.Value2 = "Keine Zuordnung zu einem Team/Farbe möglich/nötig oder bisher noch nicht erfolgt.";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(9, intSpalteLeg), 
                                                                                   Excel.ZellenName(9, intSpalteLeg)];
            myrangeLegende.Value2 = "ist ein Bearbeitungsstand, muß noch geklärt werden";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(10, intSpalteLeg),
                                                                                   Excel.ZellenName(10, intSpalteLeg)];
            myrangeLegende.Value2 = "Das Kommentar gibt weitere Hinweise auf den \"Zustand\" , zB  auf NEUE Gebäude, deren Zuständigkeiten noch nicht festgelegt sind, bzw alte Gebäude, die (in Kürze) abgerissen werden.";


            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(12, intSpalteLeg), 
                                                                                   Excel.ZellenName(12, intSpalteLeg)];
            myrangeLegende.Value2 = "Diese Gebäude wird innerhalb der Einheiten an mindestens einer Stelle von unterschiedlichen Mitarbeitern  betreut, meist bedingt durch die Anlagentechnik.";


            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(15, intSpalteLeg), 
                                                                                   Excel.ZellenName(15, intSpalteLeg)];
            myrangeLegende.Value2 = "Betreiber des Gebäudes ist FM (siehe Tabelle ab Spalte U). Nutzer ist der eingetragene Betrieb.";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(16, intSpalteLeg), 
                                                                                   Excel.ZellenName(16, intSpalteLeg)];
            myrangeLegende.Value2 = "Betreiber des Gebäudes ist FM (siehe Tabelle ab Spalte U). Nutzer sind im Forschungs- und Verwaltungsbereich vielfältig und daher nicht näher aufgeführt.";


            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(18, intSpalteLeg),
                                                                                   Excel.ZellenName(18, intSpalteLeg)];
            myrangeLegende.Value2 = "Die farblich markierten Betriebsingenieure gehören zu SO-EUB";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(19, intSpalteLeg),
                                                                                   Excel.ZellenName(19, intSpalteLeg)];
            myrangeLegende.Value2 = "Die farblich markierten Betriebsingenieure gehören zu SO-EIP";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(20, intSpalteLeg), 
                                                                                   Excel.ZellenName(20, intSpalteLeg)];
            myrangeLegende.Value2 = "Die nicht farblich markierten Betriebsingenieure gehören zu TS Einheiten.";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(21, intSpalteLeg), 
                                                                                   Excel.ZellenName(21, intSpalteLeg)];
            myrangeLegende.Value2 = "In einem Gebäude ohne benannten Betriebsingenieur ist der jeweilige FM Betreuer  Ansprechpartner (Spalte  U)";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(22, intSpalteLeg), 
                                                                                   Excel.ZellenName(22, intSpalteLeg)];
            myrangeLegende.Value2 = "Zuständigkeiten sind bei der nächsten Aktualisierung zu bennenen. (Das Gebäude ist neu)";

            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(23, intSpalteLeg), 
                                                                                   Excel.ZellenName(23, intSpalteLeg)];
            myrangeLegende.Value2 = "Das Gebäude wird gelöscht, sobald die Kostenstelle gelöscht wird. (Das Gebäude ist leer/in Kürze leer/abgerissen/ wird in Kürze abgerissen. Kein Normalbetrieb mehr.)";



            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(24, intSpalteLeg),
                                                                                   Excel.ZellenName(24, intSpalteLeg)];
            myrangeLegende.Value2 = "Ein leeres Feld bedeutet, dass das betreffende Gebäude NICHT von dieser Einheit betreut wird.";


            myrangeLegende = (Microsoft.Office.Interop.Excel.Range)wsLegende.Range[Excel.ZellenName(27, intSpalteLeg), 
                                                                                   Excel.ZellenName(27, intSpalteLeg)];
            myrangeLegende.Value2 = "ist im Bearbeitungsstand, noch zu klären oder zu bestätigen";

            // Orientation and paper size are read as parameters; GibParAllg fills the string
            // through ref.
            string strOrientierung = "";

            // The key specific to this module is tried first; only when it yields blank text does
            // the general Excel export key apply.
            GibParAllg("Excel-Export > Spleißmodule > Orientierung", ref strOrientierung, false);

            if (string.IsNullOrEmpty(strOrientierung.Trim()))
            {
                GibParAllg("Excel-Export > Orientierung", ref strOrientierung, false);
            }

            // Only the value 1, after trimming, selects portrait; any other value, including a
            // blank one, gives landscape.
            if (strOrientierung.ToUpper().Trim() == "1")
            {
                ws.PageSetup.Orientation = XlPageOrientation.xlPortrait;
            }
            else
            {
                ws.PageSetup.Orientation = XlPageOrientation.xlLandscape;
            }

            string strPapiergroesse = "";

            GibParAllg("Excel-Export > Spleißmodule > Papiergröße", ref strPapiergroesse, false);

            if (string.IsNullOrEmpty(strPapiergroesse.Trim()))
            {
                GibParAllg("Excel-Export > Papiergröße", ref strPapiergroesse, false);
            }

            // A3, A4, A5, B4 and B5 are recognised in any letter case; anything else falls back to
            // A4.
            if (strPapiergroesse.ToUpper().Trim() == "A3")
            {
                ws.PageSetup.PaperSize = XlPaperSize.xlPaperA3;
            }
            else if (strPapiergroesse.ToUpper().Trim() == "A4")
            {
                ws.PageSetup.PaperSize = XlPaperSize.xlPaperA4;
            }
            else if (strPapiergroesse.ToUpper().Trim() == "A5")
            {
                ws.PageSetup.PaperSize = XlPaperSize.xlPaperA5;
            }
            else if (strPapiergroesse.ToUpper().Trim() == "B4")
            {
                ws.PageSetup.PaperSize = XlPaperSize.xlPaperB4;
            }
            else if (strPapiergroesse.ToUpper().Trim() == "B5")
            {
                ws.PageSetup.PaperSize = XlPaperSize.xlPaperB5;
            }
            else
            {
                ws.PageSetup.PaperSize = XlPaperSize.xlPaperA4;
            }

            // The print header and footer use the Excel codes &P (page), &N (page count) and &D
            // (current date). Page setup applies to the data sheet only.
            ws.PageSetup.CenterHeader = "Betreuungsliste";
            ws.PageSetup.CenterFooter = "Seite &P von &N";
            ws.PageSetup.RightHeader = "&D";
            // Zoom must be off for the FitToPages settings to apply: the sheet prints one page
            // wide and as many pages tall as needed.
            ws.PageSetup.Zoom = false;
            ws.PageSetup.FitToPagesTall = false;
            ws.PageSetup.FitToPagesWide = 1;

            // The workbook is shown to the user only when that was requested and no document
            // transfer is running; the window is minimised and then maximised, so it ends up
            // maximised.
            if (fgDateiOeffnen && !m_fgDokuImport)
            {
                exApp.Visible = true;
                exApp.ActiveWindow.WindowState = XlWindowState.xlMinimized;
                exApp.ActiveWindow.WindowState = XlWindowState.xlMaximized;
            }
            else
            {
                exApp.Visible = false;
            }

            // Deletes a file with the raw file's path but an .xls extension; any failure is
            // swallowed, so a missing or locked file does not stop the export.
            string strMSExceltemp = Path.ChangeExtension(objExport.AusExcelPfad, "xls");

            try
            {
                System.IO.File.Delete(strMSExceltemp);
            }
            catch (Exception)
            {
            }

            FileInfo objFileInfo = new FileInfo(objExport.AusExcelPfad);

            // Saving to m_ExcelPfadNeu happens only when the path is set and the folder exists;
            // the folder is not created here.
            bool fgSave = false;

            if (!string.IsNullOrWhiteSpace(m_ExcelPfadNeu))
            {
                if (Directory.Exists(m_ExcelPfadNeu))
                {
                    fgSave = true;
                }
            }

            string strFile = "";
            string strFileExcel = "";
            string strDokuVwgFile = "";

            bool fgExportErfolgreich = true;

            // The saved name is the current year, then month, day, hour, minute and second padded
            // to two digits, followed by the export tags. Each part is read from DateTime.Now
            // separately.
            string strDateiname = $"{DateTime.Now.Year}-{DateTime.Now.Month:00}-{DateTime.Now.Day:00}_{DateTime.Now.Hour:00}-{DateTime.Now.Minute:00}-{DateTime.Now.Second:00}_(UDV_Export)_(Betreuungsliste)";

            // A new GUID makes the name of the document-store files unique for each call; the
            // Excel copy, the PDF and the transfer call all share this token.
            string strToken = $"{Guid.NewGuid().ToString()}_Betreuungsliste";
            // strTokenEnd stays empty unless a file with the same name already exists in the
            // target folder.
            string strTokenEnd = "";
            string strExtension = "";

            if (m_fgDokuImport)
            {
                // The PDF path is set up whenever m_fgDokuImport is on, even if m_fgPDF later
                // turns out to be off.
                strDokuVwgFile = Path.Combine(m_DokuVwgOrdner, strToken + ".pdf");
            }

            strExtension = ".xlsx";
            
            if (fgSave)
            {
                strFile = Path.Combine(m_ExcelPfadNeu, strDateiname + strTokenEnd + strExtension);
            }

            if (m_fgDokuImport)
            {
                strFileExcel = Path.Combine(m_DokuVwgOrdner, strToken + strExtension);
            }

            // Name clashes are resolved only for the folder save, by adding a counter. Example: if
            // the plain name and _01 both exist, the loop tries _01 and then _02 and stops at _02,
            // the first free name. GUID-based document-store names are not checked.
            if (!m_fgDokuImport)
            {
                if (fgSave)
                {
                    int intCounter = 1;

                    while (System.IO.File.Exists(strFile))
                    {
                        strTokenEnd = $"_{intCounter.ToString("00")}";
                        strFile = Path.Combine(m_ExcelPfadNeu, strDateiname + strTokenEnd + strExtension);
                        intCounter++;
                    }
                }
            }

            // First attempt in the .xlsx format; any exception from any of the saves below moves
            // to the .xls fallback.
            try
            {
                //---speichert im Excel Format .xlsx---
                if (fgSave)
                {
                    ExcelWorkbook.SaveAs(strFile, XlFileFormat.xlOpenXMLWorkbook, Type.Missing, Type.Missing, false, false, XlSaveAsAccessMode.xlNoChange, XlSaveConflictResolution.xlUserResolution, true, Type.Missing, Type.Missing, Type.Missing);
                    // The saved copy is marked read-only once it is written.
                    System.IO.File.SetAttributes(strFile, FileAttributes.ReadOnly);
                }

                // For document transfer, the Excel copy is written only when m_fgExcel is set and
                // the PDF only when m_fgPDF is set; with neither set, no file is written there.
                if (m_fgDokuImport)
                {
                    if (m_fgExcel)
                    {
                        ExcelWorkbook.SaveAs(strFileExcel, XlFileFormat.xlOpenXMLWorkbook, Type.Missing, Type.Missing, false, false, XlSaveAsAccessMode.xlNoChange, XlSaveConflictResolution.xlUserResolution, true, Type.Missing, Type.Missing, Type.Missing);
                    }

                    if (m_fgPDF)
                    {
                        ExcelWorkbook.ExportAsFixedFormat(XlFixedFormatType.xlTypePDF, strDokuVwgFile, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    }
                }
            }
            catch (Exception)
            {
                //---speichert im Excel Format .xls---
                strExtension = ".xls";
                
                // The extension switches to .xls and all enabled saves are repeated in the older
                // format, including any that already succeeded in the first attempt.
                if (fgSave)
                {
                    // The name is rebuilt with the current strTokenEnd. If that name exists as
                    // well, the counter starts again at _01 and goes up to the first free name.
                    strFile = Path.Combine(m_ExcelPfadNeu, strDateiname + strTokenEnd + strExtension);
                }

                if (m_fgDokuImport)
                {
                    strFileExcel = Path.Combine(m_DokuVwgOrdner, strToken + strExtension);
                }

                if (!m_fgDokuImport)
                {
                    if (fgSave)
                    {
                        int intCounter = 1;

                        while (System.IO.File.Exists(strFile))
                        {
                            strTokenEnd = $"_{intCounter.ToString("00")}";
                            strFile = Path.Combine(m_ExcelPfadNeu, strDateiname + strTokenEnd + strExtension);
                            intCounter++;
                        }
                    }
                }

                try
                {
                    if (fgSave)
                    {
                        // The fallback uses xlExcel5; the file gets the read-only mark here as
                        // well.
                        ExcelWorkbook.SaveAs(strFile, XlFileFormat.xlExcel5, Type.Missing, Type.Missing, Type.Missing, Type.Missing, XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                        System.IO.File.SetAttributes(strFile, FileAttributes.ReadOnly);
                    }

                    if (m_fgDokuImport)
                    {
                        if (m_fgExcel)
                        {
                            ExcelWorkbook.SaveAs(strFileExcel, XlFileFormat.xlExcel5, Type.Missing, Type.Missing, Type.Missing, Type.Missing, XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                        }

                        if (m_fgPDF)
                        {
                            ExcelWorkbook.ExportAsFixedFormat(XlFixedFormatType.xlTypePDF, strDokuVwgFile, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                        }
                    }
                }
                catch (Exception)
                {
                    // When both formats fail, the problem is logged as high, the shared error flag
                    // is set and the success flag below stops the transfer to the document store.
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Hoch, $"      \t  Datei konnte nicht temporär gespeichert werden. Dies könnte daran liegen, dass eine Datei mit gleichem Namen existiert, die nicht überschrieben werden kann!");
                    }

                    m_fgFehlerVorhanden = true;
                    fgExportErfolgreich = false;
                }
            }

            try
            {
                // The raw exporter file is removed whether or not saving succeeded; a failure here
                // is only logged as medium and does not change the result.
                System.IO.File.Delete(objExport.AusExcelPfad);
            }
            catch (Exception)
            {
                if(m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Mittel, $"        \t  XML konnte nicht geloescht werden werden! Pfad: {objExport.AusExcelPfad}");
                }
            }

            // Only a successful save with m_fgDokuImport set leads to the transfer.
            if (fgExportErfolgreich)
            {
                if (m_fgDokuImport)
                {
                    // Only file names are passed: the token with strExtension, which reflects the
                    // format actually saved, so an .xls fallback is transferred as .xls. When the
                    // transfer fails, the error flag is set and the Excel copy is deleted; the PDF
                    // is left in place.
                    if (!this.InDokuVwgUebertragen(strToken + strExtension, strToken + ".pdf", "", m_BezeichnerPfad))
                    {
                        m_fgFehlerVorhanden = true;
                        try
                        {
                            System.IO.File.Delete(strFileExcel);
                        }
                        catch (Exception)
                        {
                            if (m_Log != null)
                            {
                                m_Log.Eintrag(Log.Wichtigkeit.Hoch, $"      \t  Datei konnte nicht geloescht werden werden! Pfad: {strFileExcel}");
                            }
                        }
                    }
                }
            }

            // Excel is closed when the workbook is not meant to stay open for the user, which also
            // covers every document-transfer run.
            if (!fgDateiOeffnen || m_fgDokuImport)
            {
                try
                {
                    // ReleaseComObject returns the number of references still held, so looping
                    // until 0 drops every runtime reference to the sheet. Errors in this cleanup
                    // are ignored so that the workbook is still closed afterwards.
                    while (Marshal.ReleaseComObject(ws) != 0)
                    {

                    }
                    ws = null;
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
                catch
                {
                }

                // Close runs without arguments while alerts are off, and Quit ends the instance
                // started by this method.
                ExcelWorkbook.Close(Type.Missing, Type.Missing, Type.Missing);
                exApp.Quit();
                GC.Collect();
            }

            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Gering, $"        \t  Ende Export.");
            }

            // Reached on every path once Excel was started, whether saving worked or not; callers
            // check m_fgFehlerVorhanden for save and transfer problems.
            return true;
        }
    }
}
