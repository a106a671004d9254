/*
 * Builds the formatted care-list workbook. It runs the query from SQL() through ExcelXMLSchreiben
 * into an Excel-XML file, opens that file in a COM-driven Excel instance and reshapes the first
 * sheet. It then adds a version sheet and a legend sheet and saves the result. Row 1 of the data
 * sheet holds the query column names; it is scanned once to record each known column's position
 * and the first and last position of each colour group, and every later header, colour, merge and
 * filter step uses those numbers and skips itself when its column was not found. Saving writes
 * either a timestamped, read-only .xlsx into m_ExcelPfadNeu, or, in document-import mode, a
 * GUID-named .xlsx and/or PDF into m_DokuVwgOrdner that is handed to InDokuVwgUebertragen. If the
 * first save throws, it falls back to the older .xls format.
 */
using System;
using System.Linq;
using System.IO;
using System.Drawing;
using System.Runtime.InteropServices;
using ExcelWorksheet = Microsoft.Office.Interop.Excel.Worksheet;
using SYVELIO;
using Ionic.Zip;

namespace PrjObviro
{
    public partial class Betreuungsliste_Sicherug
    {
        /// <summary>
        /// Returns false only when the query text is blank or ErzeugeExcelXml fails; both happen
        /// before Excel is started, so nothing needs closing on those paths. Past that point it
        /// returns true even when saving or the transfer fails, which is reported through
        /// m_fgFehlerVorhanden and the log. fgDateiOeffnen leaves the finished workbook visible and
        /// Excel running, except when m_fgDokuImport is set, in which case Excel is always hidden
        /// and closed at the end.
        /// </summary>
        private bool Export(bool fgDateiOeffnen)
        {
            //###################################################################################################################
            //SQL-Anweisung aufbereiten
            //-------------------------
            m_SQL = SQL();
            //###################################################################################################################
            //Abbruch, falls SQL leer
            //-----------------------
            if (String.IsNullOrEmpty(m_SQL.Trim()))
            {
                //################################################################################
                if (m_fgExtern == false)
                {
                    // In an interactive run (m_fgExtern false) a message box reports the blank
                    // query. In an external run the message goes to the log only when m_Log
                    // exists, so an external run without a log gives no sign beyond the false
                    // return.
                    SYVELIO.MeldungsFenster.Zeigen("Ung" + '\xFC' + "ltiger SQL! Bitte pr" + '\xFC' + "fen Sie den Parameter: \"Betreuungsliste > Excel-Export > SQL\"");
                }
                else if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, "      \t" + "  Ung" + '\xFC' + "ltiger SQL! Bitte pr" + '\xFC' + "fen Sie den Parameter: \"Betreuungsliste > Excel-Export > SQL\"");
                }
                //################################################################################
                return false;
                //################################################################################
            }
            //###################################################################################################################
            //Beginn
            //------
            if (m_Log != null)
            {
                // Every progress entry in this method is written only when m_Log is set. The
                // leading spaces and tab give all of these entries the same fixed indent.
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "        \t" + "  Beginn Export.");
            }
            //###################################################################################################################
            //Excel erzeugen und schreiben
            //----------------------------
            //## Objekt erzeugen ##
            string ExcelName = "(UDV_Export)_(Betreuungsliste)_" + DateTime.Now.ToShortDateString() + ".xls";
            // ExcelXMLSchreiben runs m_SQL against m_DB and writes the rows as an Excel-XML file.
            // Its AusExcelPfad is opened below, used to derive the .xls path that gets removed,
            // and deleted once the real workbook has been saved. ExcelName embeds
            // DateTime.Now.ToShortDateString(), whose format follows the current culture.
            SYVELIO.ExcelXMLSchreiben ExcelXMLSchreiben = new SYVELIO.ExcelXMLSchreiben();
            //## Parameter belegen ##
            ExcelXMLSchreiben.EinDBFactory = m_DB;
            // The whole data sheet comes from this query's result columns. The column names it
            // returns decide which of the lookups in the scan loop below succeed, and therefore
            // which header, colour and merge steps run at all.
            ExcelXMLSchreiben.EinSQL = m_SQL;
            // The writer neither starts Excel nor shows a save dialog, because this method opens
            // the written file itself through COM and decides where the final file goes.
            ExcelXMLSchreiben.EinExcelStarten = false;
            ExcelXMLSchreiben.EinDialogSpeichernUnter = false;
            ExcelXMLSchreiben.EinTabellenBlattName = "Betreuungsliste";
            ExcelXMLSchreiben.EinDateiName = ExcelName;
            // The column lookup below reads the query column names from row 1 of the generated
            // sheet, so nothing may be written above them in that file.
            ExcelXMLSchreiben.EinMetadatenAusgeben = false;
            //## Excel-XML erzeugen ##
            if (!ExcelXMLSchreiben.ErzeugeExcelXml()) { return false; }
            //###################################################################################################################
            //Excel konvertieren
            //------------------
            //## Garbage Collection aufrufen ##
            GC.Collect();
            //## COM-Objekt erzeugen ##
            Microsoft.Office.Interop.Excel.Application ExcelApp = (Microsoft.Office.Interop.Excel.Application)System.Activator.CreateInstance(System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));
            // With DisplayAlerts off, Excel prompts do not stop the COM calls to wait for input.
            // Such prompts include the one raised when merging cells that hold several values, and
            // the one raised when a save would overwrite a file.
            ExcelApp.DisplayAlerts = false;
            //## Excel-XML-Datei ##
            string ExcelXmlDatei = ExcelXMLSchreiben.AusExcelPfad;
            // Opens the generated XML file writable (ReadOnly false) and adds it to the
            // recently-used list (AddToMru true). The returned workbook is the object that is
            // later saved as .xlsx or .xls, exported to PDF and closed.
            var ExcelMappe = ExcelApp.Workbooks.Open(ExcelXmlDatei,
                                                             0, false, 5, "", "", false, Microsoft.Office.Interop.Excel.XlPlatform.xlWindows,
                                                                         "", true, false, 0, true, false, false);
            //## Blaetter kopieren ##
            ExcelMappe.Worksheets.Add(Type.Missing, ExcelMappe.Worksheets[ExcelMappe.Worksheets.Count], 1);
            // Each Add call appends one blank sheet after the current last sheet. The code later
            // treats Worksheets[2] and Worksheets[3] as the version and legend sheets, which
            // presumes that the generated file brings exactly one sheet.
            ExcelMappe.Worksheets.Add(Type.Missing, ExcelMappe.Worksheets[ExcelMappe.Worksheets.Count], 1);
            //## erste Tabelle AKTIV ##
            Microsoft.Office.Interop.Excel.Worksheet ExcelTabelle = ExcelApp.Worksheets[1] as Microsoft.Office.Interop.Excel.Worksheet;
            // ExcelApp.Worksheets refers to the active workbook, here the one just opened.
            // Activating sheet 1 makes ExcelApp.ActiveWindow, which is used for the split and
            // freeze settings, act on the data sheet.
            ExcelTabelle.Activate();
            //###################################################################################################################
            //###################################################################################################################
            //Umwandeln
            //---------
            //## Variablen ##
            Int32 SpalteLiegenschaft = 0;
            // Each Spalte variable holds the 1-based column in which its query column name was
            // found in row 1, or 0 when the name is absent. Every later block tests the variable
            // with > 0, so a missing column silently skips its label, colour and merge work
            // instead of failing.
            Int32 SpalteGebaeude = 0;
            // Filled from GEBAEUDEID, which is a different column from ID_GEBAEUDE (stored in
            // SpalteGebaeude). Both count among the identity columns that set the width of the
            // frozen left pane.
            Int32 SpalteGebaeudeId = 0;
            // Filled from GEBAEUDETEIL. It is one of the five columns counted for the frozen left
            // pane, together with LIEGENSCHAFT, ID_GEBAEUDE, GEBAEUDEID and HAUPTGEBAEUDETEIL.
            Int32 SpalteGebaeudeteil = 0;
            Int32 SpalteHauptgebaeudeteil = 0;
            // Filled from GEBAEUDE_BETREUUNGSSCHWERPUNKT. Its text selects each data row's team
            // colour, and the column is deleted before saving, so it never appears in the output
            // file.
            Int32 SpalteGebaeudeschwerpunkt = 0;
            // Filled from BETRIEB_BEZ. It anchors the building-info title in row 1 and is the
            // preferred start of the FM colour range on each data row.
            Int32 SpalteBetriebsbezeichnung = 0;
            // Filled from BETRIEB_BEZ_BEMERKUNG. It is the start of the FM colour range only when
            // BETRIEB_BEZ was not found.
            Int32 SpalteBetriebsbezeichnungBemerkung = 0;
            // Filled from GEBAEUDE_BETREIBER. When a row's trimmed value here is exactly FM, that
            // row's operator range is coloured.
            Int32 SpalteGebaeudeBetreiber = 0;
            Int32 SpalteTyp = 0;
            Int32 SpalteBetriebsleiter = 0;
            // Filled from BETRIEB_ING. Per data row, a unit marker in its text selects a fill and
            // is then removed from the cell.
            Int32 SpalteBetriebsingenieur = 0;
            Int32 SpalteSortierfeld = 0;
            // Filled from BETRIEB_PLANGRUPPE_IH. It gets the label about the maintenance planner
            // group in the label row.
            Int32 SpalteIHPlanergruppeDesBetriebs = 0;
            Int32 SpalteT3MeldungAnlegen = 0;
            // Filled from SPARTEN, although its label in the label row is Businessektor.
            Int32 SpalteSparten = 0;
            Int32 SpalteKoordinatorenHKLS = 0;
            // Filled from STATUS. This column belongs to no colour group: it gets a red row-1
            // title and an emptied label cell, and nothing else.
            Int32 SpalteStatus = 0;
            // Filled from SM_ETE. It is a member of the ST span only, so it is styled separately
            // from the U span in the label row and in the data fill.
            Int32 SpalteSmEte = 0;
            Int32 SpalteSmEap = 0;
            Int32 SpalteSmEapVertr = 0;
            Int32 SpalteSmEaa = 0;
            // Filled from SM_EAA_VERTR. The Technik section title is written into this column in
            // row 1.
            Int32 SpalteSmEaaVertr = 0;
            // Filled from EMR_WERK.
            Int32 SpalteEmrwPw = 0;
            Int32 SpalteEmsrFlk = 0;
            Int32 SpalteSapGewerk = 0;
            Int32 SpalteSmEa = 0;
            Int32 SpalteElektroanlagenVerantwortlicher = 0;
            // Filled from EBS. It anchors the row-2 label that the BS span fill and merge cover.
            Int32 SpalteEbs = 0;
            Int32 SpalteEbh = 0;
            Int32 SpalteEbaE = 0;
            Int32 SpalteEnergieraumPaten = 0;
            // Filled from EUB_W. Its row-2 label uses font size 8 instead of 11.
            Int32 SpalteEubW = 0;
            Int32 SpalteEltEng = 0;
            Int32 SpalteKst = 0;
            // SpaltePM and SpalteOM are filled from PORTFOLIO_MANAGER and OBJECT_MANAGER.
            Int32 SpaltePM = 0;
            Int32 SpalteOM = 0;
            Int32 SpalteSMSPB = 0;
            Int32 SpalteAPPMAN = 0;
            Int32 SpalteSAPKnoten = 0;
            // Filled from CLUSTER. The Bau section title is written into this column in row 1, and
            // its label lists the cluster abbreviations on separate lines.
            Int32 SpalteCluster = 0;
            // Filled from BETREIBERMODELL, which has no _INTERN suffix. BETREIBERMODELL_EXTERN
            // fills the next variable.
            Int32 SpalteBetreibermodellIntern = 0;
            Int32 SpalteBetreibermodellExtern = 0;
            Int32 SpalteGebaeudeart = 0;
            Int32 SpalteKommentar1 = 0;
            Int32 SpalteKommentar2 = 0;
            Int32 SpalteBrandschutzIng = 0;
            Int32 SpalteEinteilungWerk = 0;
            Int32 SpalteT1Relevant = 0;
            // Filled from DOKU_VT_APA, and anchors the Anlagen-Doku title. SpalteAPADoku below
            // differs only in letter case and holds DOKU_ELEKTRO_APA; C# treats the two as
            // separate names.
            Int32 SpalteApaDoku = 0;
            Int32 SpalteVertrDoku = 0;
            // Filled from DOKU_VT_ANLAG. It anchors the row-2 documentation label.
            Int32 SpalteAnlageDoku = 0;
            Int32 SpalteAPADoku = 0;
            Int32 SpalteTGADoku = 0;
            // Filled from MRE_KOORD. It forms the single-column Reinigung section, with its own
            // title, label and data fill.
            Int32 SpalteMREKoord = 0;
            // Filled from VIP_RAEUME. It forms the single-column VIP section.
            Int32 SpalteVIP = 0;
            //###################################################################################################################
            //Status
            //------
            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "        \t" + "  Setze Indices.");
            }
            //###################################################################################################################
            //Spalten-Indices ermitteln
            //# Farbskalen - Anfang und Ende #
            Int32 AnfangFGSK_Liegenschaft = 0;
            // Each Anfang/Ende pair marks, for one colour group, the leftmost and rightmost column
            // where any member name was found; 0 means no member was found. The scan runs left to
            // right, so the first hit sets Anfang and every hit moves Ende. This keeps Anfang ≤
            // Ende, and the span also covers any unrelated columns lying between two members.
            // Example: LIEGENSCHAFT in column 1 and KOO_HKS in column 16 give the span 1–16.
            Int32 AnfangFGSK_Bauwerk = 0;
            // The _Betrieb group runs from BETRIEB_BEZ to KOO_HKS, a subset of the _Liegenschaft
            // names. Its span in row m_ZeileUeberschrift1 is the one merged later.
            Int32 AnfangFGSK_Betrieb = 0;
            Int32 EndeFGSK_Liegenschaft = 0;
            // The _Bauwerk group runs from KST to KOMMENTAR2. It gets the Bau fill in row 1, the
            // BauFM style in the label row and the BauFM fill on the data rows.
            Int32 EndeFGSK_Bauwerk = 0;
            Int32 EndeFGSK_Betrieb = 0;
            // The ST group covers every technical column from SM_ETE to ELT_ENG. It is only used
            // for the Technik title fill in row 1.
            Int32 AnfangFGSKST = 0;
            Int32 EndeFGSKST = 0;
            // The V group holds SM_EAP, SM_EAP_VERTR, SM_EAA, SM_EAA_VERTR, EMR_WERK and EMSR_FLK.
            // Its span in row m_ZeileUeberschrift2 is filled and merged.
            Int32 AnfangFGSKV = 0;
            Int32 EndeFGSKV = 0;
            // The U group holds the V members plus the next three technical columns in the lookup.
            // It styles the label row and fills the data cells for the plant-care block.
            Int32 AnfangFGSKU = 0;
            Int32 EndeFGSKU = 0;
            // The BS group holds only EBS, EBH and EBA_E. Its row-2 span is filled and merged.
            Int32 AnfangFGSKBS = 0;
            Int32 EndeFGSKBS = 0;
            // The FS group holds the BS members plus ENERGIERAUM_PATEN, EUB_W and ELT_ENG. It
            // styles the label row and fills the data cells.
            Int32 AnfangFGSKFS = 0;
            Int32 EndeFGSKFS = 0;
            // ADOKU and RE are fed by the same five DOKU_* names, so the two pairs always end up
            // equal. ADOKU drives the row-1 fill, the label-row style and the data fill, while RE
            // drives only the row-2 fill.
            Int32 AnfangFGSKADOKU = 0;
            Int32 EndeFGSKADOKU = 0;
            Int32 AnfangFGSKRE = 0;
            Int32 EndeFGSKRE = 0;
            // The loop bound is re-read from UsedRange on each pass. The else-if chain compares
            // the Zellentext result for row 1 with plain ==, which is exact and case-sensitive,
            // and a name matching no branch leaves its column unformatted. If a name appeared
            // twice, the later column would win for its Spalte variable, while the group span
            // would stretch over both columns.
            for (Int32 SpalteF = 1; SpalteF <= ExcelTabelle.UsedRange.Columns.Count; SpalteF++)
            {
                if (Zellentext(ExcelTabelle, 1, SpalteF) == "LIEGENSCHAFT")
                {
                    // LIEGENSCHAFT is a member of the _Liegenschaft span only.
                    SpalteLiegenschaft = SpalteF;
                    if (AnfangFGSK_Liegenschaft == 0) { AnfangFGSK_Liegenschaft = SpalteF; }
                    EndeFGSK_Liegenschaft = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "ID_GEBAEUDE")
                {
                    SpalteGebaeude = SpalteF;
                    if (AnfangFGSK_Liegenschaft == 0) { AnfangFGSK_Liegenschaft = SpalteF; }
                    EndeFGSK_Liegenschaft = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "GEBAEUDEID")
                {
                    SpalteGebaeudeId = SpalteF;
                    if (AnfangFGSK_Liegenschaft == 0) { AnfangFGSK_Liegenschaft = SpalteF; }
                    EndeFGSK_Liegenschaft = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "GEBAEUDETEIL")
                {
                    SpalteGebaeudeteil = SpalteF;
                    if (AnfangFGSK_Liegenschaft == 0) { AnfangFGSK_Liegenschaft = SpalteF; }
                    EndeFGSK_Liegenschaft = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "HAUPTGEBAEUDETEIL")
                {
                    SpalteHauptgebaeudeteil = SpalteF;
                    if (AnfangFGSK_Liegenschaft == 0) { AnfangFGSK_Liegenschaft = SpalteF; }
                    EndeFGSK_Liegenschaft = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "GEBAEUDE_BETREUUNGSSCHWERPUNKT")
                {
                    // The care-focus column is part of the _Liegenschaft span. This matters
                    // because the per-row team colour starts at that span's first column.
                    SpalteGebaeudeschwerpunkt = SpalteF;
                    if (AnfangFGSK_Liegenschaft == 0) { AnfangFGSK_Liegenschaft = SpalteF; }
                    EndeFGSK_Liegenschaft = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "BETRIEB_BEZ")
                {
                    // From BETRIEB_BEZ to KOO_HKS, each branch widens both the _Liegenschaft span
                    // and the _Betrieb span.
                    SpalteBetriebsbezeichnung = SpalteF;
                    if (AnfangFGSK_Liegenschaft == 0) { AnfangFGSK_Liegenschaft = SpalteF; }
                    EndeFGSK_Liegenschaft = SpalteF;
                    if (AnfangFGSK_Betrieb == 0) { AnfangFGSK_Betrieb = SpalteF; }
                    EndeFGSK_Betrieb = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "BETRIEB_BEZ_BEMERKUNG")
                {
                    SpalteBetriebsbezeichnungBemerkung = SpalteF;
                    if (AnfangFGSK_Liegenschaft == 0) { AnfangFGSK_Liegenschaft = SpalteF; }
                    EndeFGSK_Liegenschaft = SpalteF;
                    if (AnfangFGSK_Betrieb == 0) { AnfangFGSK_Betrieb = SpalteF; }
                    EndeFGSK_Betrieb = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "GEBAEUDE_BETREIBER")
                {
                    SpalteGebaeudeBetreiber = SpalteF;
                    if (AnfangFGSK_Liegenschaft == 0) { AnfangFGSK_Liegenschaft = SpalteF; }
                    EndeFGSK_Liegenschaft = SpalteF;
                    if (AnfangFGSK_Betrieb == 0) { AnfangFGSK_Betrieb = SpalteF; }
                    EndeFGSK_Betrieb = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "TYP")
                {
                    SpalteTyp = SpalteF;
                    if (AnfangFGSK_Liegenschaft == 0) { AnfangFGSK_Liegenschaft = SpalteF; }
                    EndeFGSK_Liegenschaft = SpalteF;
                    if (AnfangFGSK_Betrieb == 0) { AnfangFGSK_Betrieb = SpalteF; }
                    EndeFGSK_Betrieb = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "BETRIEB_LEITER")
                {
                    SpalteBetriebsleiter = SpalteF;
                    if (AnfangFGSK_Liegenschaft == 0) { AnfangFGSK_Liegenschaft = SpalteF; }
                    EndeFGSK_Liegenschaft = SpalteF;
                    if (AnfangFGSK_Betrieb == 0) { AnfangFGSK_Betrieb = SpalteF; }
                    EndeFGSK_Betrieb = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "BETRIEB_ING")
                {
                    SpalteBetriebsingenieur = SpalteF;
                    if (AnfangFGSK_Liegenschaft == 0) { AnfangFGSK_Liegenschaft = SpalteF; }
                    EndeFGSK_Liegenschaft = SpalteF;
                    if (AnfangFGSK_Betrieb == 0) { AnfangFGSK_Betrieb = SpalteF; }
                    EndeFGSK_Betrieb = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "SORTIER")
                {
                    SpalteSortierfeld = SpalteF;
                    if (AnfangFGSK_Liegenschaft == 0) { AnfangFGSK_Liegenschaft = SpalteF; }
                    EndeFGSK_Liegenschaft = SpalteF;
                    if (AnfangFGSK_Betrieb == 0) { AnfangFGSK_Betrieb = SpalteF; }
                    EndeFGSK_Betrieb = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "BETRIEB_PLANGRUPPE_IH")
                {
                    SpalteIHPlanergruppeDesBetriebs = SpalteF;
                    if (AnfangFGSK_Liegenschaft == 0) { AnfangFGSK_Liegenschaft = SpalteF; }
                    EndeFGSK_Liegenschaft = SpalteF;
                    if (AnfangFGSK_Betrieb == 0) { AnfangFGSK_Betrieb = SpalteF; }
                    EndeFGSK_Betrieb = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "T3_MELDUNG_ANLEGEN")
                {
                    SpalteT3MeldungAnlegen = SpalteF;
                    if (AnfangFGSK_Liegenschaft == 0) { AnfangFGSK_Liegenschaft = SpalteF; }
                    EndeFGSK_Liegenschaft = SpalteF;
                    if (AnfangFGSK_Betrieb == 0) { AnfangFGSK_Betrieb = SpalteF; }
                    EndeFGSK_Betrieb = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "SPARTEN")
                {
                    SpalteSparten = SpalteF;
                    if (AnfangFGSK_Liegenschaft == 0) { AnfangFGSK_Liegenschaft = SpalteF; }
                    EndeFGSK_Liegenschaft = SpalteF;
                    if (AnfangFGSK_Betrieb == 0) { AnfangFGSK_Betrieb = SpalteF; }
                    EndeFGSK_Betrieb = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "KOO_HKS")
                {
                    SpalteKoordinatorenHKLS = SpalteF;
                    if (AnfangFGSK_Liegenschaft == 0) { AnfangFGSK_Liegenschaft = SpalteF; }
                    EndeFGSK_Liegenschaft = SpalteF;
                    if (AnfangFGSK_Betrieb == 0) { AnfangFGSK_Betrieb = SpalteF; }
                    EndeFGSK_Betrieb = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "STATUS")
                {
                    // STATUS extends no span, so its title and label are set on its own cell only.
                    SpalteStatus = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "SM_ETE")
                {
                    // SM_ETE extends ST but neither V nor U. It therefore gets its own colours in
                    // rows 2 and 3 and in the data cells.
                    SpalteSmEte = SpalteF;
                    if (AnfangFGSKST == 0) { AnfangFGSKST = SpalteF; }
                    EndeFGSKST = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "SM_EAP")
                {
                    // This branch and the five that follow, up to EMSR_FLK, each extend ST, V and
                    // U together.
                    SpalteSmEap = SpalteF;
                    if (AnfangFGSKST == 0) { AnfangFGSKST = SpalteF; }
                    EndeFGSKST = SpalteF;
                    if (AnfangFGSKV == 0) { AnfangFGSKV = SpalteF; }
                    EndeFGSKV = SpalteF;
                    if (AnfangFGSKU == 0) { AnfangFGSKU = SpalteF; }
                    EndeFGSKU = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "SM_EAP_VERTR")
                {
                    SpalteSmEapVertr = SpalteF;
                    if (AnfangFGSKST == 0) { AnfangFGSKST = SpalteF; }
                    EndeFGSKST = SpalteF;
                    if (AnfangFGSKV == 0) { AnfangFGSKV = SpalteF; }
                    EndeFGSKV = SpalteF;
                    if (AnfangFGSKU == 0) { AnfangFGSKU = SpalteF; }
                    EndeFGSKU = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "SM_EAA")
                {
                    SpalteSmEaa = SpalteF;
                    if (AnfangFGSKST == 0) { AnfangFGSKST = SpalteF; }
                    EndeFGSKST = SpalteF;
                    if (AnfangFGSKV == 0) { AnfangFGSKV = SpalteF; }
                    EndeFGSKV = SpalteF;
                    if (AnfangFGSKU == 0) { AnfangFGSKU = SpalteF; }
                    EndeFGSKU = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "SM_EAA_VERTR")
                {
                    SpalteSmEaaVertr = SpalteF;
                    if (AnfangFGSKST == 0) { AnfangFGSKST = SpalteF; }
                    EndeFGSKST = SpalteF;
                    if (AnfangFGSKV == 0) { AnfangFGSKV = SpalteF; }
                    EndeFGSKV = SpalteF;
                    if (AnfangFGSKU == 0) { AnfangFGSKU = SpalteF; }
                    EndeFGSKU = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "EMR_WERK")
                {
                    SpalteEmrwPw = SpalteF;
                    if (AnfangFGSKST == 0) { AnfangFGSKST = SpalteF; }
                    EndeFGSKST = SpalteF;
                    if (AnfangFGSKV == 0) { AnfangFGSKV = SpalteF; }
                    EndeFGSKV = SpalteF;
                    if (AnfangFGSKU == 0) { AnfangFGSKU = SpalteF; }
                    EndeFGSKU = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "EMSR_FLK")
                {
                    SpalteEmsrFlk = SpalteF;
                    if (AnfangFGSKST == 0) { AnfangFGSKST = SpalteF; }
                    EndeFGSKST = SpalteF;
                    if (AnfangFGSKV == 0) { AnfangFGSKV = SpalteF; }
                    EndeFGSKV = SpalteF;
                    if (AnfangFGSKU == 0) { AnfangFGSKU = SpalteF; }
                    EndeFGSKU = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "SAP_GEW")
                {
                    // From here to ELEKTR_ANLAG_VERANTW, the branches extend ST and U but not V,
                    // so these columns lie outside the merged row-2 span.
                    SpalteSapGewerk = SpalteF;
                    if (AnfangFGSKST == 0) { AnfangFGSKST = SpalteF; }
                    EndeFGSKST = SpalteF;
                    if (AnfangFGSKU == 0) { AnfangFGSKU = SpalteF; }
                    EndeFGSKU = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "SM_EA")
                {
                    SpalteSmEa = SpalteF;
                    if (AnfangFGSKST == 0) { AnfangFGSKST = SpalteF; }
                    EndeFGSKST = SpalteF;
                    if (AnfangFGSKU == 0) { AnfangFGSKU = SpalteF; }
                    EndeFGSKU = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "ELEKTR_ANLAG_VERANTW")
                {
                    SpalteElektroanlagenVerantwortlicher = SpalteF;
                    if (AnfangFGSKST == 0) { AnfangFGSKST = SpalteF; }
                    EndeFGSKST = SpalteF;
                    if (AnfangFGSKU == 0) { AnfangFGSKU = SpalteF; }
                    EndeFGSKU = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "EBS")
                {
                    // EBS, EBH and EBA_E extend ST, BS and FS. The three names after them extend
                    // only ST and FS.
                    SpalteEbs = SpalteF;
                    if (AnfangFGSKST == 0) { AnfangFGSKST = SpalteF; }
                    EndeFGSKST = SpalteF;
                    if (AnfangFGSKBS == 0) { AnfangFGSKBS = SpalteF; }
                    EndeFGSKBS = SpalteF;
                    if (AnfangFGSKFS == 0) { AnfangFGSKFS = SpalteF; }
                    EndeFGSKFS = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "EBH")
                {
                    SpalteEbh = SpalteF;
                    if (AnfangFGSKST == 0) { AnfangFGSKST = SpalteF; }
                    EndeFGSKST = SpalteF;
                    if (AnfangFGSKBS == 0) { AnfangFGSKBS = SpalteF; }
                    EndeFGSKBS = SpalteF;
                    if (AnfangFGSKFS == 0) { AnfangFGSKFS = SpalteF; }
                    EndeFGSKFS = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "EBA_E")
                {
                    SpalteEbaE = SpalteF;
                    if (AnfangFGSKST == 0) { AnfangFGSKST = SpalteF; }
                    EndeFGSKST = SpalteF;
                    if (AnfangFGSKBS == 0) { AnfangFGSKBS = SpalteF; }
                    EndeFGSKBS = SpalteF;
                    if (AnfangFGSKFS == 0) { AnfangFGSKFS = SpalteF; }
                    EndeFGSKFS = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "ENERGIERAUM_PATEN")
                {
                    // ENERGIERAUM_PATEN, EUB_W and ELT_ENG each get an individual label and fill
                    // in row 2, because they are outside the BS span.
                    SpalteEnergieraumPaten = SpalteF;
                    if (AnfangFGSKST == 0) { AnfangFGSKST = SpalteF; }
                    EndeFGSKST = SpalteF;
                    if (AnfangFGSKFS == 0) { AnfangFGSKFS = SpalteF; }
                    EndeFGSKFS = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "EUB_W")
                {
                    SpalteEubW = SpalteF;
                    if (AnfangFGSKST == 0) { AnfangFGSKST = SpalteF; }
                    EndeFGSKST = SpalteF;
                    if (AnfangFGSKFS == 0) { AnfangFGSKFS = SpalteF; }
                    EndeFGSKFS = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "ELT_ENG")
                {
                    SpalteEltEng = SpalteF;
                    if (AnfangFGSKST == 0) { AnfangFGSKST = SpalteF; }
                    EndeFGSKST = SpalteF;
                    if (AnfangFGSKFS == 0) { AnfangFGSKFS = SpalteF; }
                    EndeFGSKFS = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "KST")
                {
                    // KST starts the block of names that only extend the _Bauwerk span. None of
                    // these names touch the technical groups.
                    SpalteKst = SpalteF;
                    if (AnfangFGSK_Bauwerk == 0) { AnfangFGSK_Bauwerk = SpalteF; }
                    EndeFGSK_Bauwerk = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "PORTFOLIO_MANAGER")
                {
                    SpaltePM = SpalteF;
                    if (AnfangFGSK_Bauwerk == 0) { AnfangFGSK_Bauwerk = SpalteF; }
                    EndeFGSK_Bauwerk = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "OBJECT_MANAGER")
                {
                    SpalteOM = SpalteF;
                    if (AnfangFGSK_Bauwerk == 0) { AnfangFGSK_Bauwerk = SpalteF; }
                    EndeFGSK_Bauwerk = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "SM_SPB")
                {
                    SpalteSMSPB = SpalteF;
                    if (AnfangFGSK_Bauwerk == 0) { AnfangFGSK_Bauwerk = SpalteF; }
                    EndeFGSK_Bauwerk = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "APP_MAN")
                {
                    SpalteAPPMAN = SpalteF;
                    if (AnfangFGSK_Bauwerk == 0) { AnfangFGSK_Bauwerk = SpalteF; }
                    EndeFGSK_Bauwerk = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "SAP_KNOTEN")
                {
                    SpalteSAPKnoten = SpalteF;
                    if (AnfangFGSK_Bauwerk == 0) { AnfangFGSK_Bauwerk = SpalteF; }
                    EndeFGSK_Bauwerk = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "CLUSTER")
                {
                    SpalteCluster = SpalteF;
                    if (AnfangFGSK_Bauwerk == 0) { AnfangFGSK_Bauwerk = SpalteF; }
                    EndeFGSK_Bauwerk = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "BETREIBERMODELL")
                {
                    SpalteBetreibermodellIntern = SpalteF;
                    if (AnfangFGSK_Bauwerk == 0) { AnfangFGSK_Bauwerk = SpalteF; }
                    EndeFGSK_Bauwerk = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "BETREIBERMODELL_EXTERN")
                {
                    SpalteBetreibermodellExtern = SpalteF;
                    if (AnfangFGSK_Bauwerk == 0) { AnfangFGSK_Bauwerk = SpalteF; }
                    EndeFGSK_Bauwerk = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "GEBAEUDEART")
                {
                    SpalteGebaeudeart = SpalteF;
                    if (AnfangFGSK_Bauwerk == 0) { AnfangFGSK_Bauwerk = SpalteF; }
                    EndeFGSK_Bauwerk = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "KOMMENTAR1")
                {
                    SpalteKommentar1 = SpalteF;
                    if (AnfangFGSK_Bauwerk == 0) { AnfangFGSK_Bauwerk = SpalteF; }
                    EndeFGSK_Bauwerk = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "KOMMENTAR2")
                {
                    SpalteKommentar2 = SpalteF;
                    if (AnfangFGSK_Bauwerk == 0) { AnfangFGSK_Bauwerk = SpalteF; }
                    EndeFGSK_Bauwerk = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "BRANDSCHUTZ_ING")
                {
                    // BRANDSCHUTZ_ING, EINTEILUNG_WERK and T1_RELEVANT are single-column sections
                    // without span variables. Their header cells are formatted directly from the
                    // Spalte value.
                    SpalteBrandschutzIng = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "EINTEILUNG_WERK")
                {
                    SpalteEinteilungWerk = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "T1_RELEVANT")
                {
                    SpalteT1Relevant = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "DOKU_VT_APA")
                {
                    // Each DOKU_* branch extends ADOKU and RE by the same amount.
                    SpalteApaDoku = SpalteF;
                    if (AnfangFGSKADOKU == 0) { AnfangFGSKADOKU = SpalteF; }
                    EndeFGSKADOKU = SpalteF;
                    if (AnfangFGSKRE == 0) { AnfangFGSKRE = SpalteF; }
                    EndeFGSKRE = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "DOKU_VT_VERTR")
                {
                    SpalteVertrDoku = SpalteF;
                    if (AnfangFGSKADOKU == 0) { AnfangFGSKADOKU = SpalteF; }
                    EndeFGSKADOKU = SpalteF;
                    if (AnfangFGSKRE == 0) { AnfangFGSKRE = SpalteF; }
                    EndeFGSKRE = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "DOKU_VT_ANLAG")
                {
                    SpalteAnlageDoku = SpalteF;
                    if (AnfangFGSKADOKU == 0) { AnfangFGSKADOKU = SpalteF; }
                    EndeFGSKADOKU = SpalteF;
                    if (AnfangFGSKRE == 0) { AnfangFGSKRE = SpalteF; }
                    EndeFGSKRE = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "DOKU_ELEKTRO_APA")
                {
                    SpalteAPADoku = SpalteF;
                    if (AnfangFGSKADOKU == 0) { AnfangFGSKADOKU = SpalteF; }
                    EndeFGSKADOKU = SpalteF;
                    if (AnfangFGSKRE == 0) { AnfangFGSKRE = SpalteF; }
                    EndeFGSKRE = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "DOKU_TGA_APA")
                {
                    SpalteTGADoku = SpalteF;
                    if (AnfangFGSKADOKU == 0) { AnfangFGSKADOKU = SpalteF; }
                    EndeFGSKADOKU = SpalteF;
                    if (AnfangFGSKRE == 0) { AnfangFGSKRE = SpalteF; }
                    EndeFGSKRE = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "MRE_KOORD")
                {
                    // MRE_KOORD and VIP_RAEUME are single-column sections, like the Brandschutz
                    // column.
                    SpalteMREKoord = SpalteF;
                }
                else if (Zellentext(ExcelTabelle, 1, SpalteF) == "VIP_RAEUME")
                {
                    SpalteVIP = SpalteF;
                }
            }
            //###################################################################################################################
            //###################################################################################################################
            //Freezen der Ueberschriften
            /////////////////////////////
            ExcelApp.ActiveWindow.FreezePanes = false;
            // Clearing any freeze and split before rows are inserted gives a known window state.
            // The real split is set near the end, once SplitColumn has been counted.
            ExcelApp.ActiveWindow.SplitRow = 0;
            //###################################################################################################################
            Microsoft.Office.Interop.Excel.Range ExcelZellenF;
            //###################################################################################################################
            //# Gebaeudeinfo und Status und Technik und Bau #
            //-----------------------------------------------
            //##ueberschriften##
            ExcelZellenF = ExcelTabelle.Rows[1] as Microsoft.Office.Interop.Excel.Range;
            // Each Insert pushes the query header row down by one, so after the four calls it sits
            // in row 5. This is why the editor lookup reads row 5 and SplitRow is set to 5. The
            // stored column numbers stay valid because only rows move.
            ExcelZellenF.Insert(Microsoft.Office.Interop.Excel.XlInsertShiftDirection.xlShiftDown);
            ExcelZellenF.Insert(Microsoft.Office.Interop.Excel.XlInsertShiftDirection.xlShiftDown);
            ExcelZellenF.Insert(Microsoft.Office.Interop.Excel.XlInsertShiftDirection.xlShiftDown);
            ExcelZellenF.Insert(Microsoft.Office.Interop.Excel.XlInsertShiftDirection.xlShiftDown);
            //##rahmen##
            ExcelZellenF = ExcelTabelle.UsedRange;
            // Gives the used range a common base style (fill index, black regular Calibri 11), so
            // later steps only override fill, font colour and size where a section needs them.
            ExcelZellenF.Interior.ColorIndex = 0;
            ExcelZellenF.Font.Color = ColorTranslator.ToOle(Color.Black);
            ExcelZellenF.Font.Bold = false;
            ExcelZellenF.Cells.Font.Name = "Calibri";
            ExcelZellenF.Cells.Font.Size = 11;
            //###################################################################################################################
            //# Ueberschriften
            ///////////////////
            //#########################
            //# Status
            //#########################
            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "        \t" + "  Ueberschriften.");
            }
            //###################################################################################################################
            if (SpalteBetriebsbezeichnung > 0)
            {
                // Row-1 section titles go into one anchor column per section, while the fill
                // covers the group's whole span. A later merge of that row keeps only the
                // upper-left value, so a title survives a merge only when it sits in the merged
                // span's leftmost cell.
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(1, SpalteBetriebsbezeichnung), SYVELIO.Excel.ZellenName(1, SpalteBetriebsbezeichnung)];
                ExcelZellenF.Value2 = m_UeberschriftGebaeudeInfo;
                ExcelZellenF.Cells.Font.Size = 16;
                ExcelZellenF.Cells.Font.Color = Color.White;
                ExcelZellenF.Cells.Font.Bold = true;
            }
            // The span fill is independent of the title check above, so the span is coloured even
            // when BETRIEB_BEZ is missing and no title is written.
            if (AnfangFGSK_Liegenschaft > 0 && EndeFGSK_Liegenschaft > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(1, AnfangFGSK_Liegenschaft), SYVELIO.Excel.ZellenName(1, EndeFGSK_Liegenschaft)];
                ExcelZellenF.Interior.Color = m_FarbeUeberschriftGebaeudeInfo;
            }
            //###################################################################################################################
            if (SpalteStatus > 0)
            {
                // The Status title gets red text and no fill, so it sits on the base style set
                // above.
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(1, SpalteStatus), SYVELIO.Excel.ZellenName(1, SpalteStatus)];
                ExcelZellenF.Value2 = m_UeberschriftStatus;
                ExcelZellenF.Cells.Font.Size = 16;
                ExcelZellenF.Cells.Font.Color = Color.Red;
                ExcelZellenF.Cells.Font.Bold = true;
            }
            //###################################################################################################################
            //#########################
            //# Technik
            //#########################
            if (SpalteSmEaaVertr > 0)
            {
                // The Technik title sits in the SM_EAA_VERTR column, not at the start of the ST
                // span. No merge covers the ST span in row 1, so the text stays where it is
                // written.
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(1, SpalteSmEaaVertr), SYVELIO.Excel.ZellenName(1, SpalteSmEaaVertr)];
                ExcelZellenF.Value2 = m_UeberschriftTechnik;
                ExcelZellenF.Cells.Font.Size = 16;
                ExcelZellenF.Cells.Font.Color = Color.White;
                ExcelZellenF.Cells.Font.Bold = true;
            }
            if (AnfangFGSKST > 0 && EndeFGSKST > 0)
            {
                // The ST fill covers every column from the first to the last technical column
                // found, including any column between them.
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(1, AnfangFGSKST), SYVELIO.Excel.ZellenName(1, EndeFGSKST)];
                ExcelZellenF.Interior.Color = m_FarbeUeberschriftTechnik;
            }
            //###################################################################################################################
            if (SpalteCluster > 0)
            {
                // The Bau title is anchored at CLUSTER inside the _Bauwerk span, again without a
                // merge.
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(1, SpalteCluster), SYVELIO.Excel.ZellenName(1, SpalteCluster)];
                ExcelZellenF.Value2 = m_UeberschriftBau;
                ExcelZellenF.Cells.Font.Size = 16;
                ExcelZellenF.Cells.Font.Color = Color.White;
                ExcelZellenF.Cells.Font.Bold = true;
            }
            if (AnfangFGSK_Bauwerk > 0 && EndeFGSK_Bauwerk > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(1, AnfangFGSK_Bauwerk), SYVELIO.Excel.ZellenName(1, EndeFGSK_Bauwerk)];
                ExcelZellenF.Interior.Color = m_FarbeUeberschriftBau;
            }
            //###################################################################################################################
            //#########################
            //# Fire Safety
            //#########################
            if (SpalteBrandschutzIng > 0)
            {
                // Single-column sections set title, style and fill on the same cell, since they
                // have no span to fill separately.
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(1, SpalteBrandschutzIng), SYVELIO.Excel.ZellenName(1, SpalteBrandschutzIng)];
                ExcelZellenF.Value2 = m_UeberschriftFS;
                ExcelZellenF.Cells.Font.Size = 16;
                ExcelZellenF.Cells.Font.Color = Color.White;
                ExcelZellenF.Cells.Font.Bold = true;
                ExcelZellenF.Interior.Color = m_FarbeUeberschriftFS;
            }
            //###################################################################################################################
            //#########################
            //# TGA
            //#########################
            if (SpalteEinteilungWerk > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(1, SpalteEinteilungWerk), SYVELIO.Excel.ZellenName(1, SpalteEinteilungWerk)];
                ExcelZellenF.Value2 = m_UeberschriftTGA;
                ExcelZellenF.Cells.Font.Size = 16;
                ExcelZellenF.Cells.Font.Color = Color.White;
                ExcelZellenF.Cells.Font.Bold = true;
                ExcelZellenF.Interior.Color = m_FarbeUeberschriftTGA;
            }
            //###################################################################################################################
            //#########################
            //# T1
            //#########################
            if (SpalteT1Relevant > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(1, SpalteT1Relevant), SYVELIO.Excel.ZellenName(1, SpalteT1Relevant)];
                ExcelZellenF.Value2 = m_UeberschriftT1;
                ExcelZellenF.Cells.Font.Size = 16;
                ExcelZellenF.Cells.Font.Color = Color.White;
                ExcelZellenF.Cells.Font.Bold = true;
                ExcelZellenF.Interior.Color = m_FarbeUeberschriftT1;
            }
            //###################################################################################################################
            //#########################
            //# Anlagen-Doku
            //#########################
            if (SpalteApaDoku > 0)
            {
                // The Anlagen-Doku title is anchored at DOKU_VT_APA, with the fill applied over
                // the ADOKU span in the next block.
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(1, SpalteApaDoku), SYVELIO.Excel.ZellenName(1, SpalteApaDoku)];
                ExcelZellenF.Value2 = m_UeberschriftAnlagenDoku;
                ExcelZellenF.Cells.Font.Size = 16;
                ExcelZellenF.Cells.Font.Color = Color.White;
                ExcelZellenF.Cells.Font.Bold = true;
            }
            if (AnfangFGSKADOKU > 0 && EndeFGSKADOKU > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(1, AnfangFGSKADOKU), SYVELIO.Excel.ZellenName(1, EndeFGSKADOKU)];
                ExcelZellenF.Interior.Color = m_FarbeUeberschriftAnlagenDoku;
            }
            //###################################################################################################################
            //#########################
            //# Reinigung
            //#########################
            if (SpalteMREKoord > 0)
            {
                // The Reinigung and VIP sections follow the single-cell pattern used for
                // Brandschutz, TGA and T1.
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(1, SpalteMREKoord), SYVELIO.Excel.ZellenName(1, SpalteMREKoord)];
                ExcelZellenF.Value2 = m_UeberschriftReinigung;
                ExcelZellenF.Cells.Font.Size = 16;
                ExcelZellenF.Cells.Font.Color = Color.White;
                ExcelZellenF.Cells.Font.Bold = true;
                ExcelZellenF.Interior.Color = m_FarbeUeberschriftReinigung;
            }
            //###################################################################################################################
            //#########################
            //# VIP
            //#########################
            if (SpalteVIP > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(1, SpalteVIP), SYVELIO.Excel.ZellenName(1, SpalteVIP)];
                ExcelZellenF.Value2 = m_UeberschriftVIP;
                ExcelZellenF.Cells.Font.Size = 16;
                ExcelZellenF.Cells.Font.Color = Color.White;
                ExcelZellenF.Cells.Font.Bold = true;
                ExcelZellenF.Interior.Color = m_FarbeUeberschriftVIP;
            }
            //###################################################################################################################
            //# Ueberschrift-2
            //----------------
            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "        \t" + "  Ueberschrift2.");
            }
            //###################################################################################################################
            if (SpalteSmEte > 0)
            {
                // The second header row, m_ZeileUeberschrift2, carries sub-section titles with
                // white bold text. Some titles set their own fill; others take their fill from a
                // span fill that follows them.
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift2, SpalteSmEte), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift2, SpalteSmEte)];
                ExcelZellenF.Value2 = m_Ueberschrift2Elektrosicherheit;
                ExcelZellenF.Cells.Font.Size = 11;
                ExcelZellenF.Cells.Font.Color = Color.White;
                ExcelZellenF.Cells.Font.Bold = true;
                ExcelZellenF.Interior.Color = m_FarbeUeberschrift2Elektrosicherheit;
            }
            if (SpalteSmEap > 0)
            {
                // The plant-care label goes into SM_EAP without its own fill. The V span fill and
                // the later merge of this row cover it, and the merge keeps the label only if
                // SM_EAP is the span's leftmost column.
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift2, SpalteSmEap), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift2, SpalteSmEap)];
                ExcelZellenF.Value2 = m_Ueberschrift2Anlagenbetreuung;
                ExcelZellenF.Cells.Font.Size = 11;
                ExcelZellenF.Cells.Font.Color = Color.White;
                ExcelZellenF.Cells.Font.Bold = true;
            }
            if (AnfangFGSKV > 0 && EndeFGSKV > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift2, AnfangFGSKV), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift2, EndeFGSKV)];
                ExcelZellenF.Interior.Color = m_FarbeUeberschrift2Anlagenbetreuung;
            }
            // The columns between the V span and the BS span get individual labels and fills in
            // this row, since no span covers them here.
            if (SpalteSapGewerk > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift2, SpalteSapGewerk), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift2, SpalteSapGewerk)];
                ExcelZellenF.Value2 = m_Ueberschrift2SAPGewerk;
                ExcelZellenF.Cells.Font.Size = 11;
                ExcelZellenF.Cells.Font.Color = Color.White;
                ExcelZellenF.Cells.Font.Bold = true;
                ExcelZellenF.Interior.Color = m_FarbeUeberschrift2SAPGewerk;
            }
            if (SpalteSmEa > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift2, SpalteSmEa), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift2, SpalteSmEa)];
                ExcelZellenF.Value2 = m_Ueberschrift2Elektrobetreuer;
                ExcelZellenF.Cells.Font.Size = 11;
                ExcelZellenF.Cells.Font.Color = Color.White;
                ExcelZellenF.Cells.Font.Bold = true;
                ExcelZellenF.Interior.Color = m_FarbeUeberschrift2Elektrobetreuer;
            }
            if (SpalteElektroanlagenVerantwortlicher > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift2, SpalteElektroanlagenVerantwortlicher), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift2, SpalteElektroanlagenVerantwortlicher)];
                ExcelZellenF.Value2 = m_Ueberschrift2ElektroanlagenVerantwortlicher;
                ExcelZellenF.Cells.Font.Size = 11;
                ExcelZellenF.Cells.Font.Color = Color.White;
                ExcelZellenF.Cells.Font.Bold = true;
                ExcelZellenF.Interior.Color = m_FarbeUeberschrift2ElektroanlagenVerantwortlicher;
            }
            if (SpalteEbs > 0)
            {
                // This follows the same pattern as SM_EAP: the label is at EBS, and the fill and
                // merge run across the BS span.
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift2, SpalteEbs), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift2, SpalteEbs)];
                ExcelZellenF.Value2 = m_Ueberschrift2BuildingTechnologies;
                ExcelZellenF.Cells.Font.Size = 11;
                ExcelZellenF.Cells.Font.Color = Color.White;
                ExcelZellenF.Cells.Font.Bold = true;
            }
            if (AnfangFGSKBS > 0 && EndeFGSKBS > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift2, AnfangFGSKBS), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift2, EndeFGSKBS)];
                ExcelZellenF.Interior.Color = m_FarbeUeberschrift2BuildingTechnologies;
            }
            if (SpalteEnergieraumPaten > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift2, SpalteEnergieraumPaten), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift2, SpalteEnergieraumPaten)];
                ExcelZellenF.Value2 = m_Ueberschrift2EnergieraumPaten;
                ExcelZellenF.Cells.Font.Size = 11;
                ExcelZellenF.Cells.Font.Color = Color.White;
                ExcelZellenF.Cells.Font.Bold = true;
                ExcelZellenF.Interior.Color = m_FarbeUeberschrift2EnergieraumPaten;
            }
            if (SpalteEubW > 0)
            {
                // The EUB_W and ELT_ENG labels use font size 8, smaller than the other row-2
                // labels, and each sets its own fill.
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift2, SpalteEubW), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift2, SpalteEubW)];
                ExcelZellenF.Value2 = m_Ueberschrift2Versorgungstechnik;
                ExcelZellenF.Cells.Font.Size = 8;
                ExcelZellenF.Cells.Font.Color = Color.White;
                ExcelZellenF.Cells.Font.Bold = true;
                ExcelZellenF.Interior.Color = m_FarbeUeberschrift2Versorgungstechnik;
            }
            if (SpalteEltEng > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift2, SpalteEltEng), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift2, SpalteEltEng)];
                ExcelZellenF.Value2 = m_Ueberschrift2Gebaeudeautomation;
                ExcelZellenF.Cells.Font.Size = 8;
                ExcelZellenF.Cells.Font.Color = Color.White;
                ExcelZellenF.Cells.Font.Bold = true;
                ExcelZellenF.Interior.Color = m_FarbeUeberschrift2Gebaeudeautomation;
            }
            if (SpalteAnlageDoku > 0)
            {
                // The documentation label is anchored at DOKU_VT_ANLAG, and the fill uses the RE
                // span. That span is never merged, so the text stays in that column.
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift2, SpalteAnlageDoku), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift2, SpalteAnlageDoku)];
                ExcelZellenF.Value2 = m_Ueberschrift2Anlagendokumentation;
                ExcelZellenF.Cells.Font.Size = 11;
                ExcelZellenF.Cells.Font.Color = Color.White;
                ExcelZellenF.Cells.Font.Bold = true;
            }
            if (AnfangFGSKRE > 0 && EndeFGSKRE > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift2, AnfangFGSKRE), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift2, EndeFGSKRE)];
                ExcelZellenF.Interior.Color = m_FarbeUeberschrift2Anlagendokumentation;
            }
            if (SpalteMREKoord > 0)
            {
                // The Reinigung and VIP cells in this row each take their own fill field, because
                // single-column sections have no span fill.
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift2, SpalteMREKoord), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift2, SpalteMREKoord)];
                ExcelZellenF.Value2 = m_Ueberschrift2Reinigung;
                ExcelZellenF.Cells.Font.Size = 11;
                ExcelZellenF.Cells.Font.Color = Color.White;
                ExcelZellenF.Cells.Font.Bold = true;
                ExcelZellenF.Interior.Color = m_FarbeUeberschrift2Reinigung;
            }
            if (SpalteVIP > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift2, SpalteVIP), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift2, SpalteVIP)];
                ExcelZellenF.Value2 = m_Ueberschrift2VIP;
                ExcelZellenF.Cells.Font.Size = 11;
                ExcelZellenF.Cells.Font.Color = Color.White;
                ExcelZellenF.Cells.Font.Bold = true;
                ExcelZellenF.Interior.Color = m_FarbeUeberschrift2VIP;
            }
            //###################################################################################################################
            //## Farb-Kodierung auf die Bearbeiter setzen ##
            //----------------------------------------------
            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "        \t" + "  Bearbeitung.");
            }
            //###################################################################################################################
            for (Int32 SpalteF = 1; SpalteF <= ExcelTabelle.UsedRange.Columns.Count; SpalteF++)
            {
                // Rows 2 and 3 of every column get the editor style first, whether or not an edit
                // entry matches. The range variable is then reused for the single cells written
                // below.
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(2, SpalteF), SYVELIO.Excel.ZellenName(3, SpalteF)];
                ExcelZellenF.Cells.Font.Size = 9;
                ExcelZellenF.Cells.Font.Color = m_FarbeSchriftBearbeitung;

                // m_Bearbeitungen is scanned in list order, and the first entry whose SPALTE
                // equals the trimmed query column name wins. Later entries for the same column are
                // never used, and columns without an entry keep empty rows 2 and 3.
                foreach (Bearbeitung BlBearbeitung in m_Bearbeitungen)
                {
                    // Row 5 still holds the query column names at this point, because the field
                    // labels are written only later, at m_ZeileUeberschrift3. If that row is row
                    // 5, moving this loop after the label step would compare SPALTE against
                    // display labels instead.
                    if ((Zellentext(ExcelTabelle, 5, SpalteF)).Trim() == BlBearbeitung.SPALTE)
                    {
                        ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(2, SpalteF), SYVELIO.Excel.ZellenName(2, SpalteF)];
                        // Several editors separated by " / " are split onto separate lines in the
                        // cell. For example, "A / B" becomes A and B on two lines.
                        ExcelZellenF.Value2 = BlBearbeitung.ID_PERSON.Replace(" / ", "\n");
                        ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(3, SpalteF), SYVELIO.Excel.ZellenName(3, SpalteF)];
                        ExcelZellenF.Value2 = BlBearbeitung.DATUM;
                        break;
                    }
                }
            }
            //###################################################################################################################
            //## Feld-Ueberschriften ##
            //-------------------------
            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "        \t" + "  Feldueberschriften.");
            }
            //###################################################################################################################
            //# Gebaeudeinfo und Status und Technik und Bau #
            //-----------------------------------------------
            if (AnfangFGSK_Liegenschaft > 0 && EndeFGSK_Liegenschaft > 0)
            {
                // The third header row, m_ZeileUeberschrift3, holds the readable field labels.
                // Each span-wide style is applied first, and then each column that was found gets
                // its label text.
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, AnfangFGSK_Liegenschaft), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, EndeFGSK_Liegenschaft)];
                ExcelZellenF.Cells.Font.Size = 11;
                ExcelZellenF.Cells.Font.Color = Color.White;
                ExcelZellenF.Cells.Font.Bold = true;
                ExcelZellenF.Interior.Color = m_FarbeUeberschriftGebaeudeBetriebe;
            }
            //-------------------------------------------------
            if (SpalteLiegenschaft > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteLiegenschaft), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteLiegenschaft)];
                ExcelZellenF.Value2 = "Liegenschaft";
            }
            if (SpalteGebaeude > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteGebaeude), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteGebaeude)];
                ExcelZellenF.Value2 = "Geb" + '\xE4' + "ude";
            }
            if (SpalteGebaeudeId > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteGebaeudeId), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteGebaeudeId)];
                ExcelZellenF.Value2 = "Geb" + '\xE4' + "ude Id";
            }
            if (SpalteGebaeudeteil > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteGebaeudeteil), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteGebaeudeteil)];
                ExcelZellenF.Value2 = "Geb" + '\xE4' + "udeteil";
            }
            if (SpalteHauptgebaeudeteil > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteHauptgebaeudeteil), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteHauptgebaeudeteil)];
                ExcelZellenF.Value2 = "Hauptgeb" + '\xE4' + "udeteil";
            }
            if (SpalteGebaeudeschwerpunkt > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteGebaeudeschwerpunkt), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteGebaeudeschwerpunkt)];
                ExcelZellenF.Value2 = "Betreuungsschwerpunkt";
            }

            if (SpalteBetriebsbezeichnung > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteBetriebsbezeichnung), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteBetriebsbezeichnung)];
                ExcelZellenF.Value2 = "Betriebsbezeichnung";
            }
            if (SpalteBetriebsbezeichnungBemerkung > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteBetriebsbezeichnungBemerkung), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteBetriebsbezeichnungBemerkung)];
                ExcelZellenF.Value2 = "Bemerkungen Betriebsbezeichnung";
            }
            if (SpalteGebaeudeBetreiber > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteGebaeudeBetreiber), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteGebaeudeBetreiber)];
                ExcelZellenF.Value2 = "Geb" + '\xE4' + "ude - Betreiber";
            }
            if (SpalteTyp > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteTyp), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteTyp)];
                ExcelZellenF.Value2 = "Typ";
            }
            if (SpalteBetriebsleiter > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteBetriebsleiter), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteBetriebsleiter)];
                ExcelZellenF.Value2 = "Betriebsleiter";
            }
            if (SpalteBetriebsingenieur > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteBetriebsingenieur), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteBetriebsingenieur)];
                ExcelZellenF.Value2 = "Betriebsingenieur";
            }
            if (SpalteSortierfeld > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteSortierfeld), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteSortierfeld)];
                ExcelZellenF.Value2 = "Sortierfeld";
            }
            if (SpalteIHPlanergruppeDesBetriebs > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteIHPlanergruppeDesBetriebs), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteIHPlanergruppeDesBetriebs)];
                ExcelZellenF.Value2 = "IH-Planergruppe des Betriebes";
            }
            if (SpalteT3MeldungAnlegen > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteT3MeldungAnlegen), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteT3MeldungAnlegen)];
                ExcelZellenF.Value2 = "Fachgewerkbeauftragung SM-ER für Laborbereiche: T3-Meldung anlegen";
            }
            if (SpalteSparten > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteSparten), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteSparten)];
                ExcelZellenF.Value2 = "Businessektor";
            }
            if (SpalteKoordinatorenHKLS > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteKoordinatorenHKLS), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteKoordinatorenHKLS)];
                ExcelZellenF.Value2 = "Koordinatoren HKLS";
            }

            if (SpalteStatus > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteStatus), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteStatus)];
                // The Status label cell is emptied explicitly, which clears whatever the cell held
                // before, such as the query column name if this row is row 5.
                ExcelZellenF.Value2 = "";
            }
            //###################################################################################################################
            //#########################
            //# Technik
            //#########################
            if (SpalteSmEte > 0)
            {
                // SM_ETE gets its own style and label here, since it lies outside the U span
                // styled next.
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteSmEte), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteSmEte)];
                ExcelZellenF.Cells.Font.Size = 11;
                ExcelZellenF.Cells.Font.Color = Color.White;
                ExcelZellenF.Cells.Font.Bold = true;
                ExcelZellenF.Interior.Color = m_FarbeUeberschrift2Elektrosicherheit;
                ExcelZellenF.Value2 = "Betriebl. Ansprechpartner für die Elektrosicherheit";
            }
            if (AnfangFGSKU > 0 && EndeFGSKU > 0)
            {
                // The U span is styled as a whole, so the individual labels that follow only set
                // text.
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, AnfangFGSKU), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, EndeFGSKU)];
                ExcelZellenF.Cells.Font.Size = 11;
                ExcelZellenF.Cells.Font.Color = Color.White;
                ExcelZellenF.Cells.Font.Bold = true;
                ExcelZellenF.Interior.Color = m_FarbeUeberschrift2Anlagenbetreuung;
            }
            if (SpalteSmEap > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteSmEap), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteSmEap)];
                ExcelZellenF.Value2 = "Chemie";
            }
            if (SpalteSmEapVertr > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteSmEapVertr), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteSmEapVertr)];
                ExcelZellenF.Value2 = "SM-EAP-Vertreter";
            }
            if (SpalteSmEaa > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteSmEaa), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteSmEaa)];
                // Embedded \r\n sequences break the label into several lines inside the cell. The
                // WrapText setting applied near the end makes those breaks show.
                ExcelZellenF.Value2 = "Pharma/Dist/\r\nTechnika";
            }
            if (SpalteSmEaaVertr > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteSmEaaVertr), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteSmEaaVertr)];
                ExcelZellenF.Value2 = "SM-EAA-Vertreter";
            }
            if (SpalteEmrwPw > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteEmrwPw), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteEmrwPw)];
                ExcelZellenF.Value2 = "EMR\r\nWerkstatt";
            }
            if (SpalteEmsrFlk > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteEmsrFlk), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteEmsrFlk)];
                ExcelZellenF.Value2 = "EMSR-\r\nFremd-\r\nLeistungs-\r\nKoordinator";
            }
            if (SpalteSapGewerk > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteSapGewerk), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteSapGewerk)];
                ExcelZellenF.Value2 = "SAP-Gewerk";
            }
            if (SpalteSmEa > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteSmEa), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteSmEa)];
                ExcelZellenF.Value2 = "Elektrobetreuer\r\nIngenieure";
            }
            if (SpalteElektroanlagenVerantwortlicher > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteElektroanlagenVerantwortlicher), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteElektroanlagenVerantwortlicher)];
                ExcelZellenF.Value2 = "Elektro-Anlagenverantwortliche";
            }
            if (AnfangFGSKFS > 0 && EndeFGSKFS > 0)
            {
                // The FS span in this row uses m_FarbeUeberschriftBuildingTechnologies, which is a
                // different field from the row-2 BS fill m_FarbeUeberschrift2BuildingTechnologies.
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, AnfangFGSKFS), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, EndeFGSKFS)];
                ExcelZellenF.Cells.Font.Size = 11;
                ExcelZellenF.Cells.Font.Color = Color.White;
                ExcelZellenF.Cells.Font.Bold = true;
                ExcelZellenF.Interior.Color = m_FarbeUeberschriftBuildingTechnologies;
            }
            if (SpalteEbs > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteEbs), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteEbs)];
                ExcelZellenF.Value2 = "Sicherheitstechnik / Kommunikationstechnik\r\nIngenieure";
            }
            if (SpalteEbh > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteEbh), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteEbh)];
                ExcelZellenF.Value2 = "HKLS - Ingenieure";
            }
            if (SpalteEbaE > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteEbaE), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteEbaE)];
                ExcelZellenF.Value2 = "Objektbetreuer";
            }
            if (SpalteEnergieraumPaten > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteEnergieraumPaten), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteEnergieraumPaten)];
                ExcelZellenF.Value2 = "Energieraum Paten";
            }
            if (SpalteEubW > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteEubW), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteEubW)];
                ExcelZellenF.Value2 = "Fremdleistung über TVBFL";
            }
            if (SpalteEltEng > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteEltEng), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteEltEng)];
                ExcelZellenF.Value2 = "Geb" + '\xE4' + "udeautomation\r\n(ELT-Engineering durch Max Mustermann und Erika Musterfrau, rotes Gebiet)";
            }
            //###################################################################################################################
            //#########################
            //# Bau
            //#########################
            if (AnfangFGSK_Bauwerk > 0 && EndeFGSK_Bauwerk > 0)
            {
                // The _Bauwerk span is styled with m_FarbeUeberschriftBauFM before its individual
                // labels are written.
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, AnfangFGSK_Bauwerk), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, EndeFGSK_Bauwerk)];
                ExcelZellenF.Cells.Font.Size = 11;
                ExcelZellenF.Cells.Font.Color = Color.White;
                ExcelZellenF.Cells.Font.Bold = true;
                ExcelZellenF.Interior.Color = m_FarbeUeberschriftBauFM;
            }
            if (SpalteKst > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteKst), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteKst)];
                ExcelZellenF.Value2 = "Kostenstelle";
            }
            if (SpaltePM > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpaltePM), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpaltePM)];
                ExcelZellenF.Value2 = "Portfolio Manager";
            }
            if (SpalteOM > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteOM), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteOM)];
                ExcelZellenF.Value2 = "Object Manager";
            }
            if (SpalteSMSPB > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteSMSPB), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteSMSPB)];
                ExcelZellenF.Value2 = "Baubetreuer";
            }
            if (SpalteAPPMAN > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteAPPMAN), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteAPPMAN)];
                ExcelZellenF.Value2 = "Approval Management";
            }
            if (SpalteSAPKnoten > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteSAPKnoten), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteSAPKnoten)];
                ExcelZellenF.Value2 = "SAP Knoten";
            }
            if (SpalteCluster > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteCluster), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteCluster)];
                // The cluster label lists its abbreviations on separate lines through embedded
                // line breaks.
                ExcelZellenF.Value2 = "Cluster\r\nFS=Full Service\r\nSC=Shell & Core\r\nLH=Leashold";
            }
            if (SpalteBetreibermodellIntern > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteBetreibermodellIntern), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteBetreibermodellIntern)];
                ExcelZellenF.Value2 = "Betreibermodell intern";
            }
            if (SpalteBetreibermodellExtern > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteBetreibermodellExtern), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteBetreibermodellExtern)];
                ExcelZellenF.Value2 = "Betreibermodell extern";
            }
            if (SpalteGebaeudeart > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteGebaeudeart), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteGebaeudeart)];
                ExcelZellenF.Value2 = "Geb" + '\xE4' + "udeart";
            }
            if (SpalteKommentar1 > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteKommentar1), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteKommentar1)];
                ExcelZellenF.Value2 = "Kommentar";
            }
            if (SpalteKommentar2 > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteKommentar2), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteKommentar2)];
                ExcelZellenF.Value2 = "weitere Kommentare";
            }
            //###################################################################################################################
            //#########################
            //# Fire Safety
            //#########################
            if (SpalteBrandschutzIng > 0)
            {
                // The Brandschutz, TGA and T1 labels each set style, fill and text on their single
                // cell in one block.
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteBrandschutzIng), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteBrandschutzIng)];
                ExcelZellenF.Cells.Font.Size = 11;
                ExcelZellenF.Cells.Font.Color = Color.White;
                ExcelZellenF.Cells.Font.Bold = true;
                ExcelZellenF.Interior.Color = m_FarbeUeberschriftBrandschutzing;
                ExcelZellenF.Value2 = "Brandschutzing.";
            }
            //###################################################################################################################
            //#########################
            //# TGA
            //#########################
            if (SpalteEinteilungWerk > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteEinteilungWerk), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteEinteilungWerk)];
                ExcelZellenF.Cells.Font.Size = 11;
                ExcelZellenF.Cells.Font.Color = Color.White;
                ExcelZellenF.Cells.Font.Bold = true;
                ExcelZellenF.Interior.Color = m_FarbeUeberschriftTGA;
                ExcelZellenF.Value2 = "Einteilung des Werkes in \"1\", \"2\" oder Infra";
            }
            //###################################################################################################################
            //#########################
            //# T1
            //#########################
            if (SpalteT1Relevant > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteT1Relevant), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteT1Relevant)];
                ExcelZellenF.Cells.Font.Size = 11;
                ExcelZellenF.Cells.Font.Color = Color.White;
                ExcelZellenF.Cells.Font.Bold = true;
                ExcelZellenF.Interior.Color = m_FarbeUeberschriftT1;
                ExcelZellenF.Value2 = "T1 Relevant";
            }
            //###################################################################################################################
            //#########################
            //# Anlagen-Doku
            //#########################
            if (AnfangFGSKADOKU > 0 && EndeFGSKADOKU > 0)
            {
                // The ADOKU span is styled as a whole, and each DOKU_* column then receives a
                // three-line label.
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, AnfangFGSKADOKU), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, EndeFGSKADOKU)];
                ExcelZellenF.Cells.Font.Size = 11;
                ExcelZellenF.Cells.Font.Color = Color.White;
                ExcelZellenF.Cells.Font.Bold = true;
                ExcelZellenF.Interior.Color = m_FarbeUeberschriftAnlagenDoku;
            }
            if (SpalteApaDoku > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteApaDoku), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteApaDoku)];
                ExcelZellenF.Value2 = "Ansprechpartner\r\nDokumentation\r\nVerfahrenstechnik";
            }
            if (SpalteVertrDoku > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteVertrDoku), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteVertrDoku)];
                ExcelZellenF.Value2 = "Vertreter\r\nDokumentation\r\nVerfahrenstechnik";
            }
            if (SpalteAnlageDoku > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteAnlageDoku), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteAnlageDoku)];
                ExcelZellenF.Value2 = "Anlage(n)\r\nDokumentaion\r\nVerfahrenstechnik";
            }
            if (SpalteAPADoku > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteAPADoku), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteAPADoku)];
                ExcelZellenF.Value2 = "Ansprechpartner\r\nDokumentation\r\nElektro";
            }
            if (SpalteTGADoku > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteTGADoku), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteTGADoku)];
                ExcelZellenF.Value2 = "Ansprechpartner\r\nDokumentation\r\nTGA";
            }
            //###################################################################################################################
            //#########################
            //# Reinigung
            //#########################
            if (SpalteMREKoord > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteMREKoord), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteMREKoord)];
                ExcelZellenF.Cells.Font.Size = 11;
                ExcelZellenF.Cells.Font.Color = Color.White;
                ExcelZellenF.Cells.Font.Bold = true;
                // The Reinigung and VIP labels reuse the row-2 fill fields
                // (m_FarbeUeberschrift2...), so rows 2 and 3 share their colour in these columns.
                ExcelZellenF.Interior.Color = m_FarbeUeberschrift2Reinigung;
                ExcelZellenF.Value2 = " MRE Koordinator /\r\nFirma";
            }
            //###################################################################################################################
            //#########################
            //# VIP
            //#########################
            if (SpalteVIP > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteVIP), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, SpalteVIP)];
                ExcelZellenF.Cells.Font.Size = 11;
                ExcelZellenF.Cells.Font.Color = Color.White;
                ExcelZellenF.Cells.Font.Bold = true;
                ExcelZellenF.Interior.Color = m_FarbeUeberschrift2VIP;
                ExcelZellenF.Value2 = "R" + '\xE4' + "ume mit VIP-Status";
            }
            //###################################################################################################################
            //Rahmen setzen
            ////////////////
            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "        \t" + "  Rahmen.");
            }
            // Borders and centred alignment are applied to every used cell, including the header
            // rows. The column widths and wrap setting are added on top later.
            ExcelZellenF = ExcelTabelle.UsedRange;
            ExcelZellenF.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            ExcelZellenF.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            ExcelZellenF.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeLeft].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            ExcelZellenF.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeRight].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            ExcelZellenF.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlInsideHorizontal].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            ExcelZellenF.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlInsideVertical].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            ExcelZellenF.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
            ExcelZellenF.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;
            //###################################################################################################################
            //Team-Farb-Kodierungen
            //---------------------
            for (Int32 ZeileF = m_ZeileUeberschrift3 + 1; ZeileF <= ExcelTabelle.UsedRange.Rows.Count; ZeileF++)
            {
                // Data rows start right after the label row, and the loop bound is re-read from
                // UsedRange on each pass. Each row gets up to three independent colourings: the
                // team colour, the FM operator colour and the engineer unit colour.
                if (SpalteGebaeudeschwerpunkt > 0)
                {
                    Int32 SpalteVon = SpalteGebaeudeschwerpunkt;
                    // The team colour runs from the start of the _Liegenschaft span to the
                    // care-focus column when that start lies to its left. Example: a span starting
                    // at column 1 with the care focus in column 6 colours columns 1–6 of the row.
                    // With no earlier span start, only the care-focus cell is coloured.
                    if (AnfangFGSK_Liegenschaft > 0 && AnfangFGSK_Liegenschaft < SpalteGebaeudeschwerpunkt) { SpalteVon = AnfangFGSK_Liegenschaft; }
                    ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(ZeileF, SpalteVon), SYVELIO.Excel.ZellenName(ZeileF, SpalteGebaeudeschwerpunkt)];
                    // Matching is by substring and in order, so the first marker found decides the
                    // colour. A value containing none of the markers leaves the row with the base
                    // fill.
                    String blBetreuungsschwerpunkt = (Zellentext(ExcelTabelle, ZeileF, SpalteGebaeudeschwerpunkt)).Trim();
                    //###########################################################
                    //## pruefen und coloren falls noetig
                    if (blBetreuungsschwerpunkt.Contains("(SO-EUG / TVGWE)") == true)
                    //FM = Team-Rot
                    {
                        ExcelZellenF.Interior.Color = m_FarbeTeamRot;
                    }
                    else if (blBetreuungsschwerpunkt.Contains("(SO-EIP / TAPW)") == true)
                    //Pharma = Team-Gruen
                    {
                        ExcelZellenF.Interior.Color = m_FarbeTeamGruen;
                    }
                    else if (blBetreuungsschwerpunkt.Contains("(SO-EZA / T2F101)") == true)
                    //Chemie = Team-Blau
                    {
                        ExcelZellenF.Interior.Color = m_FarbeTeamBlau;
                    }
                    else if (blBetreuungsschwerpunkt.Contains("(LS-OII / OITE1-8)") == true)
                    //Betriebsbetreuung = Team-Gelb
                    {
                        ExcelZellenF.Interior.Color = m_FarbeTeamGelb;
                    }
                    else if (blBetreuungsschwerpunkt.Contains("InfraServ") == true)
                    //externer Dienstleister
                    {
                        ExcelZellenF.Interior.Color = m_FarbeTeamIntraServ;
                    }
                    else if (blBetreuungsschwerpunkt.Contains("zu kl" + '\xE4' + "ren") == true)
                    //wurde nicht zugeordnet
                    {
                        // The "zu klären" check comes last, so a value that contains both a team
                        // marker and this text gets the team colour.
                        ExcelZellenF.Interior.Color = m_FarbeTeamZuKlaeren;
                    }
                }
                //###################################################################################################################
                //# Farb-Kodierung FM #
                //---------------------
                if (SpalteGebaeudeBetreiber > 0)
                {
                    // The FM range starts at BETRIEB_BEZ when found, otherwise at
                    // BETRIEB_BEZ_BEMERKUNG, otherwise at the operator column itself, and ends at
                    // the operator column. Example: BETRIEB_BEZ in column 7 and GEBAEUDE_BETREIBER
                    // in column 9 colour columns 7–9 when the trimmed operator text is exactly FM.
                    Int32 SpalteBis = SpalteGebaeudeBetreiber;
                    if (SpalteBetriebsbezeichnung > 0)
                    {
                        SpalteBis = SpalteBetriebsbezeichnung;
                    }
                    else if (SpalteBetriebsbezeichnungBemerkung > 0)
                    {
                        SpalteBis = SpalteBetriebsbezeichnungBemerkung;
                    }
                    ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(ZeileF, SpalteBis), SYVELIO.Excel.ZellenName(ZeileF, SpalteGebaeudeBetreiber)];
                    if ((Zellentext(ExcelTabelle, ZeileF, SpalteGebaeudeBetreiber)).Trim() == "FM")
                    {
                        ExcelZellenF.Interior.Color = m_FarbeFelderGebaeudebetreiberFM;
                    }
                }
                //------------------------------------------------------------
                if (SpalteBetriebsingenieur > 0)
                {
                    ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(ZeileF, SpalteBetriebsingenieur), SYVELIO.Excel.ZellenName(ZeileF, SpalteBetriebsingenieur)];
                    String blEmp = (Zellentext(ExcelTabelle, ZeileF, SpalteBetriebsingenieur)).Trim();
                    // Engineer names tagged with a unit marker get that unit's fill, and the
                    // marker is removed from the cell text. The replacement is taken from the
                    // trimmed text, so "X (SO-EUB)" becomes "X " with the space before the tag
                    // kept. Untagged names keep their original cell value.
                    if (blEmp.Contains("(SO-EUB)") == true)
                    {
                        ExcelZellenF.Interior.Color = m_FarbeFelderSO_EUB;
                        ExcelZellenF.Value2 = blEmp.Replace("(SO-EUB)", "");
                    }
                    else if (blEmp.Contains("(SO-EIP)") == true)
                    {
                        ExcelZellenF.Interior.Color = m_FarbeFelderSO_EIP;
                        ExcelZellenF.Value2 = blEmp.Replace("(SO-EIP)", "");
                    }
                }
            }
            //###################################################################################################################
            //# Technik Farb-Kodierung #
            //--------------------------
            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "        \t" + "  Feldfarben.");
            }
            if (SpalteSmEte > 0)
            {
                // The data fills run from the first row after the label row down to
                // UsedRange.Rows.Count, and each covers a whole column or span at once. Where
                // spans overlap, the fill assigned later replaces the earlier one.
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3 + 1, SpalteSmEte), SYVELIO.Excel.ZellenName(ExcelTabelle.UsedRange.Rows.Count, SpalteSmEte)];
                ExcelZellenF.Interior.Color = m_FarbeFelderElektrosicherheit;
            }
            if (AnfangFGSKU > 0 && EndeFGSKU > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3 + 1, AnfangFGSKU), SYVELIO.Excel.ZellenName(ExcelTabelle.UsedRange.Rows.Count, EndeFGSKU)];
                // The plant-care fill covers the U span, so it includes the columns beyond the
                // merged V span.
                ExcelZellenF.Interior.Color = m_FarbeFelderAnlagenbetreuung;
            }
            if (AnfangFGSKFS > 0 && EndeFGSKFS > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3 + 1, AnfangFGSKFS), SYVELIO.Excel.ZellenName(ExcelTabelle.UsedRange.Rows.Count, EndeFGSKFS)];
                // The FS span, which is wider than BS, receives the building-technology data fill.
                ExcelZellenF.Interior.Color = m_FarbeFelderBuildingTechnologies;
            }
            if (AnfangFGSK_Bauwerk > 0 && EndeFGSK_Bauwerk > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3 + 1, AnfangFGSK_Bauwerk), SYVELIO.Excel.ZellenName(ExcelTabelle.UsedRange.Rows.Count, EndeFGSK_Bauwerk)];
                // The _Bauwerk data cells get m_FarbeFelderBauFM, a separate field from the BauFM
                // label colour.
                ExcelZellenF.Interior.Color = m_FarbeFelderBauFM;
            }
            //###################################################################################################################
            //# Anlagen-Doku Farb-Kodierung #
            //-------------------------------
            if (AnfangFGSKADOKU > 0 && EndeFGSKADOKU > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3 + 1, AnfangFGSKADOKU), SYVELIO.Excel.ZellenName(ExcelTabelle.UsedRange.Rows.Count, EndeFGSKADOKU)];
                // The documentation data fill uses the ADOKU span, which is identical to the RE
                // span.
                ExcelZellenF.Interior.Color = m_FarbeFelderAnlagendokumentation;
            }
            //###################################################################################################################
            //# Reinigung Farb-Kodierung #
            //----------------------------
            if (SpalteMREKoord > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3 + 1, SpalteMREKoord), SYVELIO.Excel.ZellenName(ExcelTabelle.UsedRange.Rows.Count, SpalteMREKoord)];
                ExcelZellenF.Interior.Color = m_FarbeFelderReinigung;
            }
            //###################################################################################################################
            //# VIP Farb-Kodierung #
            //----------------------
            if (SpalteVIP > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3 + 1, SpalteVIP), SYVELIO.Excel.ZellenName(ExcelTabelle.UsedRange.Rows.Count, SpalteVIP)];
                ExcelZellenF.Interior.Color = m_FarbeFelderVIP;
            }
            //###################################################################################################################
            //# Ueberschriften mergen #
            //-------------------------
            if (m_Log != null)
            {
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "        \t" + "  Ueberschriften mergen.");
            }
            if (AnfangFGSK_Betrieb > 0 && EndeFGSK_Betrieb > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift1, AnfangFGSK_Betrieb), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift1, EndeFGSK_Betrieb)];
                // The merges run after all header text is in place. Excel keeps only the
                // upper-left value of each merged range, and the warning about the discarded
                // values is suppressed by DisplayAlerts.
                ExcelZellenF.Merge();
            }
            if (AnfangFGSKV > 0 && EndeFGSKV > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift2, AnfangFGSKV), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift2, EndeFGSKV)];
                // This merges the plant-care sub-header across the V span in row
                // m_ZeileUeberschrift2.
                ExcelZellenF.Merge();
            }
            if (AnfangFGSKBS > 0 && EndeFGSKBS > 0)
            {
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift2, AnfangFGSKBS), SYVELIO.Excel.ZellenName(m_ZeileUeberschrift2, EndeFGSKBS)];
                // This merges the building-technology sub-header across the BS span.
                ExcelZellenF.Merge();
            }
            //###################################################################################################################
            //# Spalte des Betreuungsschwerpunkts IMMER loeschen #
            //----------------------------------------------------
            if (SpalteGebaeudeschwerpunkt > 0)
            {
                // The care-focus column is removed only after its text has been used for the team
                // colours. Deleting it shifts every column to its right one place left, so from
                // here on any Spalte or span value above SpalteGebaeudeschwerpunkt no longer
                // matches the sheet.
                ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(1, SpalteGebaeudeschwerpunkt), Type.Missing];
                ExcelZellenF.EntireColumn.Delete();
            }
            //###################################################################################################################
            //# AutoFilter #
            //--------------
            ExcelZellenF = ExcelTabelle[SYVELIO.Excel.ZellenName(m_ZeileUeberschrift3, 1), SYVELIO.Excel.ZellenName(ExcelTabelle.UsedRange.Rows.Count, ExcelTabelle.UsedRange.Columns.Count)];
            // The filter range runs from the label row, m_ZeileUeberschrift3, to the last used row
            // and column. Field 1 without criteria only switches the filter buttons on and hides
            // no rows.
            ExcelZellenF.AutoFilter(1, Type.Missing, Microsoft.Office.Interop.Excel.XlAutoFilterOperator.xlAnd, Type.Missing, Type.Missing);
            //###################################################################################################################
            //## Freezen der Ueberschriften ##
            //--------------------------------
            Int32 SplitColumn = 0;
            // SplitColumn counts how many of the five identity columns exist and freezes that many
            // columns from the left. Example: LIEGENSCHAFT, ID_GEBAEUDE and GEBAEUDETEIL present
            // give 3, which freezes columns A to C.
            if (SpalteLiegenschaft > 0) { SplitColumn = SplitColumn + 1; }
            if (SpalteGebaeude > 0) { SplitColumn = SplitColumn + 1; }
            if (SpalteGebaeudeId > 0) { SplitColumn = SplitColumn + 1; }
            if (SpalteGebaeudeteil > 0) { SplitColumn = SplitColumn + 1; }
            if (SpalteHauptgebaeudeteil > 0) { SplitColumn = SplitColumn + 1; }
            if (SplitColumn > 0)
            {
                // This is set only when at least one identity column exists. Otherwise the split
                // column keeps the 0 left by the reset near the start, and only rows are frozen.
                ExcelApp.ActiveWindow.SplitColumn = SplitColumn;
            }
            // Rows 1–5 stay visible while scrolling: the four added header rows plus the former
            // query header row. Setting FreezePanes turns the split into a freeze.
            ExcelApp.ActiveWindow.SplitRow = 5;
            ExcelApp.ActiveWindow.FreezePanes = true;
            //###################################################################################################################
            //# Spaltenbreite
            //----------------
            ExcelZellenF = ExcelTabelle.UsedRange;
            // AutoFit runs first, and the two clamps then adjust the fitted widths. A limit of 0
            // or less disables its clamp.
            ExcelZellenF.Columns.AutoFit();
            //maximal
            if (MaximaleSpaltenbreite > 0)
            {
                for (Int32 SpalteF = 1; SpalteF <= ExcelTabelle.UsedRange.Columns.Count; SpalteF++)
                {
                    ExcelZellenF = ExcelTabelle.Columns[SpalteF] as Microsoft.Office.Interop.Excel.Range;
                    if (ExcelZellenF.ColumnWidth != null)
                    {
                        // Widths are compared after Convert.ToInt32 rounds them. For example, with
                        // a maximum of 50, a width of 50.4 rounds to 50 and is left alone, while
                        // 50.6 rounds to 51 and is set to 50.
                        if (Convert.ToInt32(ExcelZellenF.ColumnWidth) > MaximaleSpaltenbreite)
                        {
                            ExcelZellenF.ColumnWidth = MaximaleSpaltenbreite;
                        }
                    }
                }
            }
            //minimal
            if (MinimaleSpaltenbreite > 0)
            {
                for (Int32 SpalteF = 1; SpalteF <= ExcelTabelle.UsedRange.Columns.Count; SpalteF++)
                {
                    ExcelZellenF = ExcelTabelle.Columns[SpalteF] as Microsoft.Office.Interop.Excel.Range;
                    if (ExcelZellenF.ColumnWidth != null)
                    {
                        // The minimum clamp runs after the maximum clamp, so the minimum wins if
                        // MinimaleSpaltenbreite is set higher than MaximaleSpaltenbreite.
                        if (Convert.ToInt32(ExcelZellenF.ColumnWidth) < MinimaleSpaltenbreite)
                        {
                            ExcelZellenF.ColumnWidth = MinimaleSpaltenbreite;
                        }
                    }
                }
            }
            //###################################################################################################################
            //# Textumbruch
            //--------------
            ExcelZellenF = ExcelTabelle.UsedRange;
            // Wrapping is switched on after the widths are fixed, so AutoFit above sized the
            // columns to the unwrapped text.
            ExcelZellenF.WrapText = true;
            //###################################################################################################################
            //         Versionsnummerblatt anfuegen          #
            //###################################################################################################################
            Int32 ZeileVersionsblatt = 1;
            // The version sheet is the first of the two added sheets. Its header goes in row 1,
            // whose whole row gets the grey bold style, and one row per m_Versionen entry follows
            // in list order.
            Microsoft.Office.Interop.Excel.Worksheet blVersionsblatt = ExcelApp.Worksheets[2] as Microsoft.Office.Interop.Excel.Worksheet;
            blVersionsblatt.Name = "Versions" + '\xFC' + "bersicht";
            Microsoft.Office.Interop.Excel.Range ExcelZelle = (blVersionsblatt.Rows[ZeileVersionsblatt] as Microsoft.Office.Interop.Excel.Range);
            ExcelZelle.Cells.Font.Size = 11;
            ExcelZelle.Cells.Font.Color = Color.Black;
            ExcelZelle.Cells.Font.Bold = true;
            ExcelZelle.Interior.Color = Color.FromArgb(191, 191, 191);

            blVersionsblatt[Excel.ZellenName(ZeileVersionsblatt, 1), Excel.ZellenName(ZeileVersionsblatt, 1)].Value2 = "Version";
            (blVersionsblatt.Columns[1] as Microsoft.Office.Interop.Excel.Range).ColumnWidth = 10;

            blVersionsblatt[Excel.ZellenName(ZeileVersionsblatt, 2), Excel.ZellenName(ZeileVersionsblatt, 2)].Value2 = "Datum";
            (blVersionsblatt.Columns[2] as Microsoft.Office.Interop.Excel.Range).ColumnWidth = 10;

            blVersionsblatt[Excel.ZellenName(ZeileVersionsblatt, 3), Excel.ZellenName(ZeileVersionsblatt, 3)].Value2 = "wer hat ge" + '\xE4' + "ndert";
            (blVersionsblatt.Columns[3] as Microsoft.Office.Interop.Excel.Range).ColumnWidth = 20;

            blVersionsblatt[Excel.ZellenName(ZeileVersionsblatt, 4), Excel.ZellenName(ZeileVersionsblatt, 4)].Value2 = "was wurde ge" + '\xE4' + "ndert/mit wem wurde die " + '\xC4' + "nderung besprochen";
            (blVersionsblatt.Columns[4] as Microsoft.Office.Interop.Excel.Range).ColumnWidth = 90;

            blVersionsblatt[Excel.ZellenName(ZeileVersionsblatt, 5), Excel.ZellenName(ZeileVersionsblatt, 5)].Value2 = "in Absprache mit";
            (blVersionsblatt.Columns[5] as Microsoft.Office.Interop.Excel.Range).ColumnWidth = 25;

            // The border range covers the header plus one row per version. With 3 versions it
            // spans rows 1–4 and columns 1–5; an empty list frames only the header row.
            ExcelZelle = blVersionsblatt[Excel.ZellenName(ZeileVersionsblatt, 1), Excel.ZellenName(ZeileVersionsblatt + m_Versionen.Count, 5)];
            ExcelZelle.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            ExcelZelle.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            ExcelZelle.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeLeft].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            ExcelZelle.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeRight].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            ExcelZelle.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlInsideHorizontal].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            ExcelZelle.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlInsideVertical].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;

            // Only the version and date columns are centred; the text columns keep the default
            // alignment.
            ExcelZelle = blVersionsblatt[Excel.ZellenName(ZeileVersionsblatt, 1), Excel.ZellenName(ZeileVersionsblatt + m_Versionen.Count, 2)];
            ExcelZelle.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
            ExcelZelle.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;

            // ZeileVersionsblatt is advanced before each write, so item i lands in row i + 2.
            for (int i = 0; i < m_Versionen.Count; i++)
            {
                ZeileVersionsblatt = ZeileVersionsblatt + 1;

                blVersionsblatt[Excel.ZellenName(ZeileVersionsblatt, 1), Excel.ZellenName(ZeileVersionsblatt, 1)].Value2 = m_Versionen[i].VERSION;
                blVersionsblatt[Excel.ZellenName(ZeileVersionsblatt, 2), Excel.ZellenName(ZeileVersionsblatt, 2)].Value2 = m_Versionen[i].DATUM;
                blVersionsblatt[Excel.ZellenName(ZeileVersionsblatt, 3), Excel.ZellenName(ZeileVersionsblatt, 3)].Value2 = m_Versionen[i].ID_PERSON_AENDERUNG;
                blVersionsblatt[Excel.ZellenName(ZeileVersionsblatt, 4), Excel.ZellenName(ZeileVersionsblatt, 4)].Value2 = m_Versionen[i].AENDERUNGEN;
                blVersionsblatt[Excel.ZellenName(ZeileVersionsblatt, 5), Excel.ZellenName(ZeileVersionsblatt, 5)].Value2 = m_Versionen[i].ID_PERSON_ABSPRACHE;
            }
            //# Legendenblatt anfuegen #
            Microsoft.Office.Interop.Excel.Worksheet blLegende = ExcelApp.Worksheets[3] as Microsoft.Office.Interop.Excel.Worksheet;
            // The legend sheet is Worksheets[3], the second added sheet. ZeileLegende is passed as
            // the second, column argument of ZellenName, with the row as the first argument. It
            // selects the column: 1 for the captions, then 2 for swatches and texts, then 3 for
            // the long descriptions.
            blLegende.Name = "Legende";
            Int32 ZeileLegende = 1;
            (blLegende.Columns[1] as Microsoft.Office.Interop.Excel.Range).ColumnWidth = 30;

            ExcelZelle = blLegende[Excel.ZellenName(1, ZeileLegende), Excel.ZellenName(1, ZeileLegende)];
            ExcelZelle.Cells.Font.Bold = true;
            ExcelZelle.Value2 = "Legende:";

            // The captions in column 1 sit at fixed rows that line up with the column-2 entries
            // they introduce, such as row 15 for the operator swatches and row 18 for the engineer
            // swatches. Moving an entry in one column requires the same row change in the other.
            blLegende[Excel.ZellenName(2, ZeileLegende), Excel.ZellenName(2, ZeileLegende)].Value2 = "Spalte A";
            blLegende[Excel.ZellenName(15, ZeileLegende), Excel.ZellenName(15, ZeileLegende)].Value2 = "Spalte B";
            blLegende[Excel.ZellenName(18, ZeileLegende), Excel.ZellenName(18, ZeileLegende)].Value2 = "Spalte D";
            blLegende[Excel.ZellenName(22, ZeileLegende), Excel.ZellenName(22, ZeileLegende)].Value2 = "Spalte G";
            blLegende[Excel.ZellenName(24, ZeileLegende), Excel.ZellenName(24, ZeileLegende)].Value2 = "Spalte I bis W";
            blLegende[Excel.ZellenName(27, ZeileLegende), Excel.ZellenName(27, ZeileLegende)].Value2 = "alle Spalten";

            ExcelZelle = blLegende[Excel.ZellenName(29, ZeileLegende), Excel.ZellenName(29, ZeileLegende)];
            ExcelZelle.Cells.Font.Bold = true;
            ExcelZelle.Value2 = "weitere Informationen:";

            ExcelZelle = blLegende[Excel.ZellenName(31, ZeileLegende), Excel.ZellenName(31, ZeileLegende)];
            ExcelZelle.Cells.Font.Bold = true;
            ExcelZelle.Value2 = "Regeln im Umgang mit der Liste:";

            blLegende[Excel.ZellenName(32, ZeileLegende), Excel.ZellenName(32, ZeileLegende)].Value2 = "Masterdatei:";
            blLegende[Excel.ZellenName(34, ZeileLegende), Excel.ZellenName(34, ZeileLegende)].Value2 = "" + '\xC4' + "nderungen:";
            blLegende[Excel.ZellenName(41, ZeileLegende), Excel.ZellenName(41, ZeileLegende)].Value2 = "Senden an:";
            blLegende[Excel.ZellenName(42, ZeileLegende), Excel.ZellenName(42, ZeileLegende)].Value2 = "Cc:";
            blLegende[Excel.ZellenName(43, ZeileLegende), Excel.ZellenName(43, ZeileLegende)].Value2 = "Betreff:";
            blLegende[Excel.ZellenName(44, ZeileLegende), Excel.ZellenName(44, ZeileLegende)].Value2 = "Text:";
            blLegende[Excel.ZellenName(47, ZeileLegende), Excel.ZellenName(47, ZeileLegende)].Value2 = "Ablage der St" + '\xE4' + "nde :";
            blLegende[Excel.ZellenName(49, ZeileLegende), Excel.ZellenName(49, ZeileLegende)].Value2 = "Verwendung:";

            // From here on, ZeileLegende is 2, so every write goes to column 2, which is 25 wide.
            ZeileLegende = 2;
            (blLegende.Columns[ZeileLegende] as Microsoft.Office.Interop.Excel.Range).ColumnWidth = 25;

            blLegende[Excel.ZellenName(2, ZeileLegende), Excel.ZellenName(2, ZeileLegende)].Value2 = "Betreuungsschwerpunkte:";

            // The swatches in rows 3–7 and 9 use the same team colour fields, in the same order,
            // as the per-row team colouring. Row 8 has no swatch and carries only a text in column
            // 3.
            ExcelZelle = blLegende[Excel.ZellenName(3, ZeileLegende), Excel.ZellenName(3, ZeileLegende)];
            ExcelZelle.Value2 = "";
            ExcelZelle.Interior.Color = m_FarbeTeamRot;

            ExcelZelle = blLegende[Excel.ZellenName(4, ZeileLegende), Excel.ZellenName(4, ZeileLegende)];
            ExcelZelle.Value2 = "";
            ExcelZelle.Interior.Color = m_FarbeTeamGruen;

            ExcelZelle = blLegende[Excel.ZellenName(5, ZeileLegende), Excel.ZellenName(5, ZeileLegende)];
            ExcelZelle.Value2 = "";
            ExcelZelle.Interior.Color = m_FarbeTeamBlau;

            ExcelZelle = blLegende[Excel.ZellenName(6, ZeileLegende), Excel.ZellenName(6, ZeileLegende)];
            ExcelZelle.Value2 = "";
            ExcelZelle.Interior.Color = m_FarbeTeamGelb;

            ExcelZelle = blLegende[Excel.ZellenName(7, ZeileLegende), Excel.ZellenName(7, ZeileLegende)];
            ExcelZelle.Value2 = "";
            ExcelZelle.Interior.Color = m_FarbeTeamIntraServ;

            ExcelZelle = blLegende[Excel.ZellenName(9, ZeileLegende), Excel.ZellenName(9, ZeileLegende)];
            ExcelZelle.Value2 = "";
            ExcelZelle.Interior.Color = m_FarbeTeamZuKlaeren;

            blLegende[Excel.ZellenName(10, ZeileLegende), Excel.ZellenName(10, ZeileLegende)].Value2 = "mit  Kommentar";

            // Frames rows 3–10 of column 2 as one block with centred contents.
            ExcelZelle = blLegende[Excel.ZellenName(3, ZeileLegende), Excel.ZellenName(10, ZeileLegende)];
            ExcelZelle.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            ExcelZelle.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            ExcelZelle.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeLeft].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            ExcelZelle.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeRight].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            ExcelZelle.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlInsideHorizontal].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            ExcelZelle.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlInsideVertical].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            ExcelZelle.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
            ExcelZelle.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;

            ExcelZelle = blLegende[Excel.ZellenName(12, ZeileLegende), Excel.ZellenName(12, ZeileLegende)];
            // Rows 12 and 13 reuse the red and green team colours with their own captions.
            ExcelZelle.Value2 = "D33 Rest";
            ExcelZelle.Interior.Color = m_FarbeTeamRot;

            ExcelZelle = blLegende[Excel.ZellenName(13, ZeileLegende), Excel.ZellenName(13, ZeileLegende)];
            ExcelZelle.Value2 = "D33 Lager";
            ExcelZelle.Interior.Color = m_FarbeTeamGruen;

            ExcelZelle = blLegende[Excel.ZellenName(12, ZeileLegende), Excel.ZellenName(13, ZeileLegende)];
            ExcelZelle.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            ExcelZelle.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            ExcelZelle.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeLeft].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            ExcelZelle.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeRight].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            ExcelZelle.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlInsideHorizontal].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            ExcelZelle.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlInsideVertical].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            ExcelZelle.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
            ExcelZelle.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;

            // The operator swatches use m_FarbeBetreiberFM, not the
            // m_FarbeFelderGebaeudebetreiberFM field used on the data rows, so they match the
            // sheet only while both fields hold the same colour.
            ExcelZelle = blLegende[Excel.ZellenName(15, ZeileLegende), Excel.ZellenName(15, ZeileLegende)];
            ExcelZelle.Value2 = "PM-ODE-D";
            ExcelZelle.Interior.Color = m_FarbeBetreiberFM;

            ExcelZelle = blLegende[Excel.ZellenName(16, ZeileLegende), Excel.ZellenName(16, ZeileLegende)];
            ExcelZelle.Value2 = "";
            ExcelZelle.Interior.Color = m_FarbeBetreiberFM;

            ExcelZelle = blLegende[Excel.ZellenName(15, ZeileLegende), Excel.ZellenName(16, ZeileLegende)];
            ExcelZelle.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            ExcelZelle.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            ExcelZelle.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeLeft].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            ExcelZelle.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeRight].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            ExcelZelle.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlInsideHorizontal].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            ExcelZelle.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlInsideVertical].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            ExcelZelle.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
            ExcelZelle.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;

            // The engineer swatches likewise use m_FarbeSO_EUB and m_FarbeSO_EIP rather than the
            // m_FarbeFelder fields used in the data. Row 20 is an unfilled example.
            ExcelZelle = blLegende[Excel.ZellenName(18, ZeileLegende), Excel.ZellenName(18, ZeileLegende)];
            ExcelZelle.Value2 = "Beispiel, Jonas";
            ExcelZelle.Interior.Color = m_FarbeSO_EUB;

            ExcelZelle = blLegende[Excel.ZellenName(19, ZeileLegende), Excel.ZellenName(19, ZeileLegende)];
            ExcelZelle.Value2 = "Probe, Lena";
            ExcelZelle.Interior.Color = m_FarbeSO_EIP;

            ExcelZelle = blLegende[Excel.ZellenName(20, ZeileLegende), Excel.ZellenName(20, ZeileLegende)];
            ExcelZelle.Value2 = "Test, Paul";

            ExcelZelle = blLegende[Excel.ZellenName(22, ZeileLegende), Excel.ZellenName(22, ZeileLegende)];
            ExcelZelle.Value2 = "neues Geb" + '\xE4' + "ude";
            // The new-building and demolition examples set a fixed RGB colour directly instead of
            // using a colour field.
            ExcelZelle.Interior.Color = Color.FromArgb(255, 153, 255);
            ExcelZelle = blLegende[Excel.ZellenName(23, ZeileLegende), Excel.ZellenName(23, ZeileLegende)];
            ExcelZelle.Value2 = "wird/wurde abgerissen";
            ExcelZelle.Interior.Color = Color.FromArgb(255, 153, 255);

            // This frame spans rows 18–24 of column 2, which takes in the two fixed-colour rows
            // and row 24.
            ExcelZelle = blLegende[Excel.ZellenName(18, ZeileLegende), Excel.ZellenName(24, ZeileLegende)];
            ExcelZelle.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            ExcelZelle.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            ExcelZelle.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeLeft].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            ExcelZelle.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeRight].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            ExcelZelle.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlInsideHorizontal].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            ExcelZelle.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlInsideVertical].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            ExcelZelle.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
            ExcelZelle.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;

            blLegende[Excel.ZellenName(27, ZeileLegende), Excel.ZellenName(27, ZeileLegende)].Value2 = "rote Schrift";

            // Rows 32 to 49 of column 2 hold fixed instruction and contact text, aligned with the
            // column-1 captions at rows 32, 34, 41–44, 47 and 49.
            blLegende[Excel.ZellenName(32, ZeileLegende), Excel.ZellenName(32, ZeileLegende)].Value2 = "Die Masterdatei ist abgelegt im TSC-Sharepoint, verantwortlich f" + '\xFC' + "r die Liste : Karl Listenwart";
            blLegende[Excel.ZellenName(33, ZeileLegende), Excel.ZellenName(33, ZeileLegende)].Value2 = "Ablageort: " + "https://sharepoint.example/sites/fm/Betreuungsliste.xlsx";
            blLegende[Excel.ZellenName(34, ZeileLegende), Excel.ZellenName(34, ZeileLegende)].Value2 = "" + '\xC4' + "nderungen werden nur nach Angabe der eingetragenen verantwortlichen Personen eingetragen. ";
            blLegende[Excel.ZellenName(35, ZeileLegende), Excel.ZellenName(35, ZeileLegende)].Value2 = "" + '\xC4' + "nderung per Mail an \"karl.listenwart@firma.example\" schicken";
            blLegende[Excel.ZellenName(36, ZeileLegende), Excel.ZellenName(36, ZeileLegende)].Value2 = "Die Aktualisierung  ist jederzeit m" + '\xF6' + "glich. Die verantwortlichen Pesonen werden 2 x pro Jahr an die Aktualisierung erinnert.";
            blLegende[Excel.ZellenName(37, ZeileLegende), Excel.ZellenName(37, ZeileLegende)].Value2 = "Das Datum der letzten " + '\xC4' + "nderung ist in der entsprechenden Spalte und in der Versionsübersicht sichtbar. ";
            blLegende[Excel.ZellenName(38, ZeileLegende), Excel.ZellenName(38, ZeileLegende)].Value2 = "Dateiname: Betreuungsliste.xlsx";
            blLegende[Excel.ZellenName(39, ZeileLegende), Excel.ZellenName(39, ZeileLegende)].Value2 = "Wird die Masterdatei aktualisiert folgt eine Mail an alle Gruppenleiter der Technik mit dem Link der Datei.";

            blLegende[Excel.ZellenName(41, ZeileLegende), Excel.ZellenName(41, ZeileLegende)].Value2 = "Anna Eins <anna.eins@firma.example>; Ben Zwei <ben.zwei@firma.example>; Clara Drei <clara.drei@firma.example>; David Vier <david.vier@firma.example>; Eva Fuenf";
            blLegende[Excel.ZellenName(42, ZeileLegende), Excel.ZellenName(42, ZeileLegende)].Value2 = "Felix Sechs <felix.sechs@firma.example>";
            blLegende[Excel.ZellenName(43, ZeileLegende), Excel.ZellenName(43, ZeileLegende)].Value2 = "Aktualisierte Betreuungsliste";
            blLegende[Excel.ZellenName(44, ZeileLegende), Excel.ZellenName(44, ZeileLegende)].Value2 = "Hallo Kollegen/innen,";
            blLegende[Excel.ZellenName(45, ZeileLegende), Excel.ZellenName(45, ZeileLegende)].Value2 = "die Betreuungsliste wurde aktualisiert.";

            ExcelZelle = blLegende[Excel.ZellenName(46, ZeileLegende), Excel.ZellenName(46, ZeileLegende)];
            ExcelZelle.Cells.Font.Size = 8;
            ExcelZelle.Value2 = "https://sharepoint.example/sites/fm/Betreuungsliste.xlsx";

            blLegende[Excel.ZellenName(47, ZeileLegende), Excel.ZellenName(47, ZeileLegende)].Value2 = "1. Eine Kopie der aktualisierten Liste mit fortlaufender Versionsnummer ablegen unter: https://teams.example/betreuungsliste/alte-staende";
            blLegende[Excel.ZellenName(48, ZeileLegende), Excel.ZellenName(48, ZeileLegende)].Value2 = "2. Bei " + '\xC4' + "nderungen gr" + '\xF6' + '\xDF' + "eren Ausma" + '\xDF' + "es oder halbj" + '\xE4' + "hrlich info an Gregor Sieben zwecks Import in TSC-Infotool. Er informiert Hr. Acht";
            blLegende[Excel.ZellenName(49, ZeileLegende), Excel.ZellenName(49, ZeileLegende)].Value2 = "Technik bzw Bau/FM intern. Die Liste ist nicht f" + '\xFC' + "r die Weiterleitung au" + '\xDF' + "erhalb des Nutzerkreises gedacht.";

            // Column 3, 168 wide, holds the long explanations. Each of its rows matches the swatch
            // or caption in the same row of column 2.
            ZeileLegende = 3;
            (blLegende.Columns[ZeileLegende] as Microsoft.Office.Interop.Excel.Range).ColumnWidth = 168;

            blLegende[Excel.ZellenName(3, ZeileLegende), Excel.ZellenName(3, ZeileLegende)].Value2 = "Es handelt sich um ein Gebäude, das idR von Team Rot = FM betreut wird (SO-EUG / TVGWE)";
            blLegende[Excel.ZellenName(4, ZeileLegende), Excel.ZellenName(4, ZeileLegende)].Value2 = "Es handelt sich um ein Gebäude, das idR von Team Grün = Pharma betreut wird (SO-EIP / TAPW)";
            blLegende[Excel.ZellenName(5, ZeileLegende), Excel.ZellenName(5, ZeileLegende)].Value2 = "Es handelt sich um ein Gebäude, das idR von Team Blau = Chemie  betreut wird (SO-EZA / T2F101)";
            blLegende[Excel.ZellenName(6, ZeileLegende), Excel.ZellenName(6, ZeileLegende)].Value2 = "Es handelt sich um ein Gebäude, das idR von Team Gelb = Betriebsbetreuung  betreut wird (LS-OII / OITE1-8)";
            blLegende[Excel.ZellenName(7, ZeileLegende), Excel.ZellenName(7, ZeileLegende)].Value2 = "Es handelt sich um ein Gebäude, das idR vom Dienstleister InfraServ  betreut wird";
            blLegende[Excel.ZellenName(8, ZeileLegende), Excel.ZellenName(8, ZeileLegende)].Value2 = "Keine Zuordnung zu einem Team/Farbe möglich/nötig oder bisher noch nicht erfolgt.";
            blLegende[Excel.ZellenName(9, ZeileLegende), Excel.ZellenName(9, ZeileLegende)].Value2 = "ist ein Bearbeitungsstand, muß noch geklärt werden";
            blLegende[Excel.ZellenName(10, ZeileLegende), Excel.ZellenName(10, ZeileLegende)].Value2 = "Das Kommentar gibt weitere Hinweise auf den \"Zustand\" , zB  auf NEUE Gebäude, deren Zuständigkeiten noch nicht festgelegt sind, bzw alte Gebäude, die (in Kürze) abgerissen werden.";

            blLegende[Excel.ZellenName(12, ZeileLegende), Excel.ZellenName(12, ZeileLegende)].Value2 = "Diese Gebäude wird innerhalb der Einheiten an mindestens einer Stelle von unterschiedlichen Mitarbeitern  betreut, meist bedingt durch die Anlagentechnik.";

            blLegende[Excel.ZellenName(15, ZeileLegende), Excel.ZellenName(15, ZeileLegende)].Value2 = "Betreiber des Gebäudes ist FM (siehe Tabelle ab Spalte U). Nutzer ist der eingetragene Betrieb.";

            blLegende[Excel.ZellenName(16, ZeileLegende), Excel.ZellenName(16, ZeileLegende)].Value2 = "Betreiber des Gebäudes ist FM (siehe Tabelle ab Spalte U). Nutzer sind im Forschungs- und Verwaltungsbereich vielfältig und daher nicht näher aufgeführt.";

            blLegende[Excel.ZellenName(18, ZeileLegende), Excel.ZellenName(18, ZeileLegende)].Value2 = "Die farblich markierten Betriebsingenieure gehören zu SO-EUB";
            blLegende[Excel.ZellenName(19, ZeileLegende), Excel.ZellenName(19, ZeileLegende)].Value2 = "Die farblich markierten Betriebsingenieure gehören zu SO-EIP";
            blLegende[Excel.ZellenName(20, ZeileLegende), Excel.ZellenName(20, ZeileLegende)].Value2 = "Die nicht farblich markierten Betriebsingenieure gehören zu TS Einheiten.";
            blLegende[Excel.ZellenName(21, ZeileLegende), Excel.ZellenName(21, ZeileLegende)].Value2 = "In einem Gebäude ohne benannten Betriebsingenieur ist der jeweilige FM Betreuer  Ansprechpartner (Spalte  U)";

            blLegende[Excel.ZellenName(22, ZeileLegende), Excel.ZellenName(22, ZeileLegende)].Value2 = "Zuständigkeiten sind bei der nächsten Aktualisierung zu bennenen. (Das Gebäude ist neu)";
            blLegende[Excel.ZellenName(23, ZeileLegende), Excel.ZellenName(23, ZeileLegende)].Value2 = "Das Gebäude wird gelöscht, sobald die Kostenstelle gelöscht wird. (Das Gebäude ist leer/in Kürze leer/abgerissen/ wird in Kürze abgerissen. Kein Normalbetrieb mehr.)";

            blLegende[Excel.ZellenName(24, ZeileLegende), Excel.ZellenName(24, ZeileLegende)].Value2 = "Ein leeres Feld bedeutet, dass das betreffende Gebäude NICHT von dieser Einheit betreut wird.";

            blLegende[Excel.ZellenName(27, ZeileLegende), Excel.ZellenName(27, ZeileLegende)].Value2 = "ist im Bearbeitungsstand, noch zu klären oder zu bestätigen";


            String ExcelPropertyWert_Orientation = "";
            // The orientation is read from the module-specific parameter first, and from the
            // general Excel-export parameter when that is blank. Only the value "1" selects
            // portrait; anything else, including an empty result, gives landscape.
            GibParAllg("Excel-Export > Spleißmodule > Orientierung", ref ExcelPropertyWert_Orientation, false);
            if (String.IsNullOrEmpty(ExcelPropertyWert_Orientation.Trim())) { GibParAllg("Excel-Export > Orientierung", ref ExcelPropertyWert_Orientation, false); }
            if (ExcelPropertyWert_Orientation.ToUpper().Trim() == "1")
            {
                ExcelTabelle.PageSetup.Orientation = Microsoft.Office.Interop.Excel.XlPageOrientation.xlPortrait;
            }
            else
            {
                ExcelTabelle.PageSetup.Orientation = Microsoft.Office.Interop.Excel.XlPageOrientation.xlLandscape;
            }

            String ExcelPropertyWert_Papiergroesse = "";
            // The paper size uses the same two-step lookup. A3, A4, A5, B4 and B5 are recognised
            // case-insensitively after trimming, and any other value falls back to A4.
            GibParAllg("Excel-Export > Spleißmodule > Papiergröße", ref ExcelPropertyWert_Papiergroesse, false);
            if (String.IsNullOrEmpty(ExcelPropertyWert_Papiergroesse.Trim())) { GibParAllg("Excel-Export > Papiergröße", ref ExcelPropertyWert_Papiergroesse, false); }
            if (ExcelPropertyWert_Papiergroesse.ToUpper().Trim() == "A3")
            {
                ExcelTabelle.PageSetup.PaperSize = Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperA3;
            }
            else if (ExcelPropertyWert_Papiergroesse.ToUpper().Trim() == "A4")
            {
                ExcelTabelle.PageSetup.PaperSize = Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperA4;
            }
            else if (ExcelPropertyWert_Papiergroesse.ToUpper().Trim() == "A5")
            {
                ExcelTabelle.PageSetup.PaperSize = Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperA5;
            }
            else if (ExcelPropertyWert_Papiergroesse.ToUpper().Trim() == "B4")
            {
                ExcelTabelle.PageSetup.PaperSize = Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperB4;
            }
            else if (ExcelPropertyWert_Papiergroesse.ToUpper().Trim() == "B5")
            {
                ExcelTabelle.PageSetup.PaperSize = Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperB5;
            }
            else
            {
                ExcelTabelle.PageSetup.PaperSize = Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperA4;
            }

            // &P, &N and &D are Excel header and footer codes for the page number, the page count
            // and the current date.
            ExcelTabelle.PageSetup.CenterHeader = "Betreuungsliste";
            ExcelTabelle.PageSetup.CenterFooter = "Seite &P von &N";
            ExcelTabelle.PageSetup.RightHeader = "&D";
            // Turning Zoom off makes the FitToPages settings apply: the sheet is scaled to one
            // page wide, and FitToPagesTall false lets it run over as many pages tall as needed.
            ExcelTabelle.PageSetup.Zoom = false;
            ExcelTabelle.PageSetup.FitToPagesTall = false;
            ExcelTabelle.PageSetup.FitToPagesWide = 1;



            // The workbook is shown only for an interactive export that is not a document import.
            // Minimising and then maximising the active window leaves it maximised. Otherwise
            // Excel stays hidden and is closed further down.
            if (fgDateiOeffnen == true && m_fgDokuImport == false)
            {
                ExcelApp.Visible = true;
                ExcelApp.ActiveWindow.WindowState = Microsoft.Office.Interop.Excel.XlWindowState.xlMinimized;
                ExcelApp.ActiveWindow.WindowState = Microsoft.Office.Interop.Excel.XlWindowState.xlMaximized;
            }
            else
            {
                ExcelApp.Visible = false;
            }

            // Removes any file at the XML output path with the extension xls. Errors are
            // swallowed, so a missing or locked file does not stop the export.
            string xlsPath = Path.ChangeExtension(ExcelXMLSchreiben.AusExcelPfad, "xls");

            try
            {
                File.Delete(xlsPath);
            }
            catch (Exception)
            {
            }


            //###################################################################################################################
            //Excel-XML-Datei speichern
            //-------------------------
            //## Eingabe-/Ausgabe-Dateiordner und -dateiname neu ##
            FileInfo ExcelXmlFileInfo = new FileInfo(ExcelXMLSchreiben.AusExcelPfad);

            // fgFehlerName0 is true only when a target folder is configured and exists. Without it
            // the normal export saves no file at all, and only the XML cleanup and close steps
            // run.
            Boolean fgFehlerName0 = false;
            if (!String.IsNullOrWhiteSpace(m_ExcelPfadNeu) && Directory.Exists(m_ExcelPfadNeu))
            {
                fgFehlerName0 = true;
            }

            // Datei2Di is the workbook target, Datei3Di the collision suffix (empty until needed),
            // and Datei4Di the PDF target, which is used only in import mode.
            String Datei2Di = "";
            String Datei3Di = "";
            String Datei4Di = "";
            // fgExportBisher turns false only when both save attempts fail, and it gates the
            // transfer into the document store.
            Boolean fgExportBisher = true;

            // This is the timestamped base name. Month, day, hour, minute and second are each
            // padded to two digits ({1:00} turns 3 into "03") and joined as
            // year-month-day_hour-minute-second, followed by the fixed suffix.
            String ExcelNeuDateiName = String.Format("{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}_" + "(UDV_Export)" + "_(Betreuungsliste)",
                                              DateTime.Now.Year,
                                              DateTime.Now.Month,
                                              DateTime.Now.Day,
                                              DateTime.Now.Hour,
                                              DateTime.Now.Minute,
                                              DateTime.Now.Second);

            // Import mode uses a GUID-based stem, so no collision check runs for it. The same stem
            // with .pdf and with the chosen extension is later passed to InDokuVwgUebertragen.
            String DiNeueExcelDatei_Zufällig = String.Format("{0}_Betreuungsliste", Guid.NewGuid().ToString());
            String endung = "";

            if (m_fgDokuImport == true)
            {
                Datei4Di = Path.Combine(m_DokuVwgOrdner, DiNeueExcelDatei_Zufällig + ".pdf");
            }

            // dateiendung xlsx
            endung = ".xlsx";

            if (fgFehlerName0 == true)
            {
                // When m_fgDokuImport is also set, the next block overwrites Datei2Di, so the
                // import folder takes precedence over the target folder.
                Datei2Di = Path.Combine(m_ExcelPfadNeu, ExcelNeuDateiName + Datei3Di + endung);
            }

            if (m_fgDokuImport == true)
            {
                Datei2Di = Path.Combine(m_DokuVwgOrdner, DiNeueExcelDatei_Zufällig + endung);
            }

            if (m_fgDokuImport == false)
            {
                if (fgFehlerName0 == true)
                {
                    // solange probieren, bis kein Namenskonflikt besteht mit dieser Dateiendung
                    int d2eObviro_summe = 1;
                    // Im normalen Excel-Export-Modus soll bei Namengleichheit die Datei mit "_01" erweitert werden
                    // Dabei wird die Zahl hochgezaehlt
                    while (File.Exists(Datei2Di))
                    {
                        // The suffix counts up from _01 until a free name is found. Example: if
                        // base.xlsx and base_01.xlsx exist, the loop tries _01, then _02, and
                        // stops with base_02.xlsx.
                        Datei3Di = string.Format("_{0}", d2eObviro_summe.ToString("00"));
                        Datei2Di = Path.Combine(m_ExcelPfadNeu, ExcelNeuDateiName + Datei3Di + endung);
                        d2eObviro_summe++;
                    }
                }
            }

            // normal
            try
            {
                if (fgFehlerName0 == true && m_fgDokuImport == false)
                {
                    // Saves as .xlsx (xlOpenXMLWorkbook). An exception here, or from the PDF
                    // export below, sends control to the .xls fallback.
                    ExcelMappe.SaveAs(Datei2Di,
                                      Microsoft.Office.Interop.Excel.XlFileFormat.xlOpenXMLWorkbook,
                                      Type.Missing, Type.Missing, false, false,
                                      Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange,
                                      Microsoft.Office.Interop.Excel.XlSaveConflictResolution.xlUserResolution, true,
                                      Type.Missing, Type.Missing, Type.Missing);

                    // The saved file is marked read-only. The collision loop never picks an
                    // existing name, so later runs do not overwrite it.
                    File.SetAttributes(Datei2Di, FileAttributes.ReadOnly);
                }

                if (m_fgDokuImport == true)
                {
                    // Import mode writes the workbook only when m_fgExcel is set and the PDF only
                    // when m_fgPDF is set. The transfer below runs whenever saving did not throw
                    // twice.
                    if (m_fgExcel == true)
                    {
                        ExcelMappe.SaveAs(Datei2Di,
                                          Microsoft.Office.Interop.Excel.XlFileFormat.xlOpenXMLWorkbook,
                                          Type.Missing, Type.Missing, false, false,
                                          Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange,
                                          Microsoft.Office.Interop.Excel.XlSaveConflictResolution.xlUserResolution, true,
                                          Type.Missing, Type.Missing, Type.Missing);
                    }
                    if (m_fgPDF == true)
                    {
                        // ExportAsFixedFormat writes a PDF of the workbook to Datei4Di, with every
                        // optional setting left at its default.
                        ExcelMappe.ExportAsFixedFormat(Microsoft.Office.Interop.Excel.XlFixedFormatType.xlTypePDF, Datei4Di, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    }
                }
            }
            catch (Exception)
            {
                // In the fallback, the extension switches to .xls and the targets are rebuilt. In
                // normal mode, Datei3Di still holds the suffix chosen for .xlsx; the loop runs
                // only if that .xls name is taken, and then restarts at _01.
                endung = ".xls";

                if (fgFehlerName0 == true)
                {
                    Datei2Di = Path.Combine(m_ExcelPfadNeu, ExcelNeuDateiName + Datei3Di + endung);
                }

                if (m_fgDokuImport == true)
                {
                    Datei2Di = Path.Combine(m_DokuVwgOrdner, DiNeueExcelDatei_Zufällig + endung);
                }

                if (m_fgDokuImport == false)
                {
                    if (fgFehlerName0 == true)
                    {
                        // solange probieren, bis kein Namenskonflikt besteht mit dieser Dateiendung
                        int d2eObviro_summe = 1;
                        // Im normalen Excel-Export-Modus soll bei Namengleichheit die Datei mit "_01" erweitert werden
                        // Dabei wird die Zahl hochgezaehlt
                        while (File.Exists(Datei2Di))
                        {
                            Datei3Di = string.Format("_{0}", d2eObviro_summe.ToString("00"));
                            Datei2Di = Path.Combine(m_ExcelPfadNeu, ExcelNeuDateiName + Datei3Di + endung);
                            d2eObviro_summe++;
                        }
                    }
                }

                try
                {
                    if (fgFehlerName0 == true && m_fgDokuImport == false)
                    {
                        // xlExcel5 is an older binary format. The remaining options are left at
                        // their defaults here, unlike in the first attempt.
                        ExcelMappe.SaveAs(Datei2Di,
                                          Microsoft.Office.Interop.Excel.XlFileFormat.xlExcel5,
                                          Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                          Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange,
                                          Type.Missing, Type.Missing,
                                          Type.Missing, Type.Missing, Type.Missing);

                        File.SetAttributes(Datei2Di, FileAttributes.ReadOnly);
                    }

                    if (m_fgDokuImport == true)
                    {
                        if (m_fgExcel == true)
                        {
                            ExcelMappe.SaveAs(Datei2Di,
                                              Microsoft.Office.Interop.Excel.XlFileFormat.xlExcel5,
                                              Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                              Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange,
                                              Type.Missing, Type.Missing,
                                              Type.Missing, Type.Missing, Type.Missing);
                        }
                        if (m_fgPDF == true)
                        {
                            ExcelMappe.ExportAsFixedFormat(Microsoft.Office.Interop.Excel.XlFixedFormatType.xlTypePDF, Datei4Di, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                        }
                    }
                }
                catch (Exception)
                {
                    if (m_Log != null)
                    {
                        // If the fallback also fails, the run is marked failed and the transfer is
                        // skipped. The method still continues to clean up and returns true.
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler,
                               "      \t" + "  Datei konnte nicht tempor" + '\xE4' + "r gespeichert werden. Dies k" + '\xF6' + "nnte daran liegen, dass eine Datei mit gleichem Namen existiert, die nicht " +
                               '\xFC' + "berschrieben werden kann!");
                    }
                    m_fgFehlerVorhanden = true;
                    fgExportBisher = false;
                }
            }

            try
            {
                // The intermediate XML file is deleted whatever the outcome of the save; a failure
                // here only logs a warning.
                File.Delete(ExcelXMLSchreiben.AusExcelPfad);
            }
            catch (Exception)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Warnung,
                    "        \t" + "  XML konnte nicht geloescht werden werden! Pfad: " + ExcelXMLSchreiben.AusExcelPfad);
                }
            }


            if (fgExportBisher == true)
            {
                if (m_fgDokuImport == true)
                {
                    // The transfer receives file names only, not full paths, together with an
                    // empty third argument and m_BezeichnerPfad. A false result marks the run
                    // failed and removes the local workbook copy at Datei2Di.
                    if (InDokuVwgUebertragen(DiNeueExcelDatei_Zufällig + endung, DiNeueExcelDatei_Zufällig + ".pdf", "", m_BezeichnerPfad) == false)
                    {
                        m_fgFehlerVorhanden = true;

                        try
                        {
                            File.Delete(Datei2Di);
                        }
                        catch (Exception)
                        {
                            if (m_Log != null)
                            {
                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler,
                                       "      \t" + "  Datei konnte nicht geloescht werden werden! Pfad: " + Datei2Di);
                            }
                        }

                    }
                }
            }



            //###################################################################################################################
            //# Excel-Tabelle #
            //-----------------
            if (fgDateiOeffnen == false || m_fgDokuImport == true)
            {
                try
                {
                    // ReleaseComObject returns the remaining reference count, so looping until 0
                    // drops every runtime reference to the data sheet. The collection and the
                    // finalizer wait then let the released wrappers go before the workbook is
                    // closed.
                    while (Marshal.ReleaseComObject(ExcelTabelle) != 0)
                    {
                    }
                    ExcelTabelle = null;
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
                catch { }
                //################################################################################
                ExcelMappe.Close(Type.Missing, Type.Missing, Type.Missing);
                // Quit ends the Excel instance created at the start. When the workbook stays open
                // for the user, this block is skipped and Excel keeps running.
                ExcelApp.Quit();
                GC.Collect();
            }

            //###################################################################################################################
            //Ende
            //----
            if (m_Log != null)
            {
                // This is logged after failed saves as well, since only the two early checks
                // return false.
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "        \t" + "  Ende Export.");
            }
            //###################################################################################################################
            return true;
            //###################################################################################################################
        }
    }
}
