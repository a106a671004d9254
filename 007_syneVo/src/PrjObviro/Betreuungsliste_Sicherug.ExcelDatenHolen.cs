/*
 * Loads a care-assignment workbook through Excel automation into the class's lists and then
 * derives per-person role flags from them. The legend sheet is read first, because its cell
 * colours decide how data cells are classified by fill and font colour. The data sheet then yields
 * one edit record per person and column from its header rows, and one Datensatz with its carers
 * per data row. The version sheet yields Version records numbered across the whole sheet. The flag
 * pass runs only after all three reads, and the Excel objects are released, the workbook closed
 * and Excel quit last.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace PrjObviro
{
    public partial class Betreuungsliste_Sicherug
    {
        /// <summary>
        /// This reads the legend, data and version sheets into memory and then flags each person's
        /// roles. It returns true once the workbook is closed.
        /// </summary>
        private bool ExcelDatenHolen()
        {
            // Logging is optional. Every log call in this method is guarded by a null check on
            // m_Log, so the read behaves the same without a log.
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.mittel, "START:\t-- DATEN AUS EXCEL LESEN --");
            // A new Excel instance is started on each call, and it is ended only by the Quit call
            // at the end of the method.
            Microsoft.Office.Interop.Excel.Application XLApp = new Microsoft.Office.Interop.Excel.Application();
            // This suppresses Excel dialogs, which would otherwise block the automation, for
            // example on close.
            XLApp.DisplayAlerts = false;

            // The workbook path comes from the m_ExcelDateiPfad field, which must be set before
            // this method runs. The Open call below takes it as given.
            String strFileLocation = m_ExcelDateiPfad;
            // The workbook is opened by path. The sheets below are then looked up through the
            // application, which resolves them in the active workbook.
            Microsoft.Office.Interop.Excel.Workbook wb = XLApp.Workbooks.Open(strFileLocation, 0, false, 5, "", "", false, Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, "", true, false, 0, true, false, false);
            // The three sheet names come from fields. The Sheets indexer fails for an unknown
            // name. The as cast gives null for a sheet that is not a worksheet, and the first
            // Range access on that sheet then throws.
            Microsoft.Office.Interop.Excel.Worksheet WSDaten = XLApp.Sheets[m_SheetDaten] as Microsoft.Office.Interop.Excel.Worksheet;
            // The legend sheet supplies the colours and texts that every data cell is classified
            // against, so it is read in full before any data row.
            Microsoft.Office.Interop.Excel.Worksheet WSLegende = XLApp.Sheets[m_SheetLegende] as Microsoft.Office.Interop.Excel.Worksheet;
            // The version sheet is only touched by the version loop, which runs after all data
            // rows have been read.
            Microsoft.Office.Interop.Excel.Worksheet WSVersion = XLApp.Sheets[m_SheetVersion] as Microsoft.Office.Interop.Excel.Worksheet;

            // The lists are cleared, not replaced, when they already exist, so references held
            // elsewhere see the new content.
            if (m_Datensaetze != null)
                m_Datensaetze.Clear();
            else
                m_Datensaetze = new List<Datensatz>();

            // m_Personen is emptied here, yet the flag loop at the end walks it, so that loop sees
            // only entries that reach the list after this point.
            if (m_Personen != null)
                m_Personen.Clear();
            else
                m_Personen = new List<Person>();

            // m_AlleBetreuer is emptied before the rows are read. The role flags at the end depend
            // on it holding only this run's carers.
            if (m_AlleBetreuer != null)
                m_AlleBetreuer.Clear();
            else
                m_AlleBetreuer = new List<Betreuer>();

            // range is repointed to each data cell in the row loop, where that cell's fill and
            // font colours are read. This first value is only a starting cell.
            Microsoft.Office.Interop.Excel.Range range = WSDaten.Range[SYVELIO.Excel.ZellenName(1, 1), SYVELIO.Excel.ZellenName(1, 1)];
            // rangeLegende is likewise repointed to each legend cell before that cell's colour is
            // read.
            Microsoft.Office.Interop.Excel.Range rangeLegende = WSLegende.Range[SYVELIO.Excel.ZellenName(1, 1), SYVELIO.Excel.ZellenName(1, 1)];
            Microsoft.Office.Interop.Excel.Range rangeVersion = WSVersion.Range[SYVELIO.Excel.ZellenName(1, 1), SYVELIO.Excel.ZellenName(1, 1)];

            // Unlike the three lists above, the priority and affiliation lists are replaced by new
            // instances on each call. Any reference to an old list keeps the previous run's
            // entries.
            m_Betreuungsschwerpunkte = new List<Betreuungsschwerpunkt>();
            // Legend rows 3 to 9 of column C hold the care priorities. A building matches one by
            // the exact fill colour of its first cell, so these rows must keep the same colours as
            // the data sheet.
            for (int iZeile = 3; iZeile <= 9; iZeile++)
            {
                // One priority is made per legend row. The seven rows give seven entries,
                // including rows whose text is empty, because nothing here filters them.
                Betreuungsschwerpunkt bin = new Betreuungsschwerpunkt();
                // The range is set to the same column 3 cell whose text is read next, so the text
                // and the colour describe one cell.
                rangeLegende = WSLegende.Range[SYVELIO.Excel.ZellenName(iZeile, 3), SYVELIO.Excel.ZellenName(iZeile, 3)];
                // Zellentext reads the cell's text by sheet, row and column. The value is stored
                // as returned, with no Trim applied here.
                bin.m_Schwerpunkt = Zellentext(WSLegende, iZeile, 3);
                // Interior.Color comes back as an OLE colour value, so it is converted with
                // FromOle to compare against System.Drawing colours.
                bin.m_Farbe = (ColorTranslator.FromOle(Convert.ToInt32(rangeLegende.Interior.Color)));
                // The list keeps the legend order, and the data loop takes the first colour match.
                // If two legend rows share a fill, the upper row therefore wins.
                m_Betreuungsschwerpunkte.Add(bin);
            }

            m_Zugehoerigkeiten = new List<Zugehoerigkeit>();
            // Legend rows 18 to 20 hold the affiliations, also matched by fill colour, on the
            // column 4 cell.
            for (int iZeile = 18; iZeile <= 20; iZeile++)
            {
                // Three rows give three affiliation entries. They are added unconditionally, like
                // the priorities.
                Zugehoerigkeit bin = new Zugehoerigkeit();
                // Both the affiliation text and its fill colour are taken from column 3 of the
                // legend row.
                rangeLegende = WSLegende.Range[SYVELIO.Excel.ZellenName(iZeile, 3), SYVELIO.Excel.ZellenName(iZeile, 3)];
                bin.m_Zugehoerigkeit = Zellentext(WSLegende, iZeile, 3);
                // This colour is matched against the fill of data column 4 in the row loop, and
                // the first legend row with an equal colour wins.
                bin.m_Farbe = (ColorTranslator.FromOle(Convert.ToInt32(rangeLegende.Interior.Color)));
                m_Zugehoerigkeiten.Add(bin);
            }

            // The font colour of legend cell B27 marks buildings that are in progress. Column 1
            // cells with this exact font colour get the status "In Bearbeitung".
            rangeLegende = WSLegende.Range[SYVELIO.Excel.ZellenName(27, 2), SYVELIO.Excel.ZellenName(27, 2)];
            // RoteSchrift holds a font colour, not a fill. It is compared only with the font
            // colour of each column 1 data cell.
            RoteSchrift = (ColorTranslator.FromOle(Convert.ToInt32(rangeLegende.Font.Color)));
            // The fill colour of legend cell C15 marks buildings run by the operator. Column 2
            // cells with this fill get GEBAEUDE_BETREIBER "FM".
            rangeLegende = WSLegende.Range[SYVELIO.Excel.ZellenName(15, 3), SYVELIO.Excel.ZellenName(15, 3)];
            // BetreiberFarbe is compared only with the fill of column 2 cells. The priority and
            // affiliation colours are compared with columns 1 and 4, so one colour can carry a
            // different meaning in each column.
            BetreiberFarbe = (ColorTranslator.FromOle(Convert.ToInt32(rangeLegende.Interior.Color)));

            // m_Bearbeitungen is rebuilt from rows 2 and 3 of the data sheet before any data row
            // is read. In this method it feeds only the BEARBEITER flag at the end.
            m_Bearbeitungen = new List<Bearbeitung>();
            // The loop runs over as many sheet columns as m_Spalten has entries. m_Spalten is
            // indexed from zero, so sheet column iSpalte maps to m_Spalten[iSpalte - 1].
            for (int iSpalte = 1; iSpalte <= m_Spalten.Count; iSpalte++)
            {
                // The header text in row 5 may span several lines. It is flattened to one line so
                // it can be compared as a column name.
                m_Spalten[iSpalte - 1].m_ExcelSpaltenName = Zellentext(WSDaten, 5, iSpalte).Replace(System.Environment.NewLine, " ").Replace(System.Environment.NewLine, " ").Trim();

                // First name and title are never filled in this loop, so they reach GibIdPerson as
                // empty strings for every editor.
                string strPersonVorname = "";
                string strPersonTitel = "";
                string strPersonKuerzel = "";
                string strPersonNachname = "";
                string strPersonID = "";

                // Rows 2 and 3 of the data sheet hold the last editor and the edit date per
                // column. Row 5 holds the header.
                string strPersonen = Zellentext(WSDaten, 2, iSpalte).Trim();

                // The date is kept as the cell's trimmed text, without parsing. It is copied
                // unchanged to each edit record of the column.
                string strDatum = Zellentext(WSDaten, 3, iSpalte).Trim();
                // LPersonen holds the editor names of this column and is rebuilt per column. It
                // always holds at least one entry, because every branch below adds at least one.
                List<String> LPersonen = new List<string>();

                // An empty editor cell in row 2 is recorded as the placeholder person "-", so
                // every column still gets an edit record.
                if (string.IsNullOrWhiteSpace(strPersonen))
                {
                    // The placeholder has no dot or space, so the name split below turns it into
                    // the surname "-", which GibIdPerson resolves like any other name.
                    LPersonen.Add("-");
                }
                else if (strPersonen.Contains("K. Brandt") && strPersonen.Contains("Tobias Lindner"))
                {
                    // Known multi-person cells are recognised because they contain all of their
                    // names, whatever separators stand between them, and they expand to fixed name
                    // lists. These checks come before the comma rule, so such cells never reach
                    // the generic split.
                    LPersonen.Add("K. Brandt");
                    LPersonen.Add("Tobias Lindner");
                }
                else if (strPersonen.Contains("F.Roth") && strPersonen.Contains("H.Lindner") && strPersonen.Contains("E.Winkler") && strPersonen.Contains("G.Seidel"))
                {
                    // Each of these four names contains a dot, so the name split below gives an
                    // initial and a surname for each of them.
                    LPersonen.Add("F.Roth");
                    LPersonen.Add("H.Lindner");
                    LPersonen.Add("E.Winkler");
                    LPersonen.Add("G.Seidel");
                }
                else if (strPersonen.Contains("L.Vogt") && strPersonen.Contains("Hartung") && strPersonen.Contains("Kessler"))
                {
                    // Two of these three names have neither a dot nor a space, so they go to
                    // GibIdPerson as a surname only.
                    LPersonen.Add("L.Vogt");
                    LPersonen.Add("Hartung");
                    LPersonen.Add("Kessler");
                }
                else if (strPersonen.Contains(","))
                {
                    // A comma list is split first, and then each part is split again on '/'. Parts
                    // are not trimmed here. Example: 'X.Ab, Y.Cd/Z.Ef' gives 'X.Ab', ' Y.Cd' and
                    // 'Z.Ef'. The dot rule below trims both halves, so all three resolve to
                    // initial and surname.
                    foreach (string strP in strPersonen.Split(',').ToList())
                    {
                        if (strP.Contains("/"))
                        {
                            // '/' is only honoured inside a comma part. A cell with '/' but no
                            // comma goes whole to the single-name branch.
                            LPersonen.AddRange(strP.Split('/').ToList());
                        }
                        else
                        {
                            LPersonen.Add(strP);
                        }
                    }
                }
                else
                {
                    // A single name, or any other text without a comma that matched no known list,
                    // lands here whole.
                    LPersonen.Add(strPersonen);
                }

                // The name fields are reset for each person. Otherwise an initial from the
                // previous name would carry into a name that has none.
                foreach (string strPerson in LPersonen)
                {
                    strPersonVorname = "";
                    strPersonTitel = "";
                    strPersonKuerzel = "";
                    strPersonNachname = "";

                    // The dot test runs before the space test, so "X. Surname" splits at the dot
                    // and the initial keeps its dot. Only the parts before and after the first
                    // separator are used.
                    if (strPerson.Trim().Contains("."))
                    {
                        // Example: 'X. Ab' splits into 'X' and ' Ab', which gives the initial 'X.'
                        // and the surname 'Ab'. 'X.Y.Ab' gives the initial 'X.' and the surname
                        // 'Y'.
                        string[] strN = strPerson.Split('.');
                        strPersonKuerzel = strN[0].Trim() + ".";
                        strPersonNachname = strN[1].Trim();
                    }
                    else if (strPerson.Trim().Contains(" "))
                    {
                        // Example: 'X Ab' gives the initial 'X', without a dot, and the surname
                        // 'Ab'. In 'X Ab Cd' the third word is ignored.
                        string[] strN = strPerson.Split(' ');
                        strPersonKuerzel = strN[0].Trim();
                        strPersonNachname = strN[1].Trim();
                    }
                    else
                        strPersonNachname = strPerson;

                    // GibIdPerson turns the four name parts into the person ID that is stored on
                    // the edit record. The flag loop at the end compares this value with
                    // Person.ID_GUID.
                    strPersonID = GibIdPerson(strPersonVorname, strPersonTitel, strPersonKuerzel, strPersonNachname);

                    // One edit record is made per editor name and column. Example: a column whose
                    // row 2 lists four names yields four records that share the date and the
                    // column name.
                    Bearbeitung bin = new Bearbeitung();
                    // The ID is stored even for the "-" placeholder, so a column without an editor
                    // still links to that placeholder's ID.
                    bin.ID_PERSON = strPersonID;
                    bin.DATUM = strDatum;
                    // The column position maps to the database column name. Positions beyond 45
                    // get no name.
                    if (iSpalte == 1)
                        bin.SPALTE = "ID_GEBAEUDE";
                    else if (iSpalte == 2)
                        bin.SPALTE = "BETRIEB_BEZ";
                    else if (iSpalte == 3)
                        bin.SPALTE = "BETRIEB_LEITER";
                    else if (iSpalte == 4)
                        bin.SPALTE = "BETRIEB_ING";
                    else if (iSpalte == 5)
                        bin.SPALTE = "SORTIER";
                    else if (iSpalte == 6)
                        bin.SPALTE = "BETRIEB_PLANGRUPPE_IH";
                    else if (iSpalte == 7)
                        bin.SPALTE = "T3_MELDUNG_ANLEGEN";
                    else if (iSpalte == 8)
                        bin.SPALTE = "STATUS";
                    else if (iSpalte == 9)
                        bin.SPALTE = "SM_ETE";
                    else if (iSpalte == 10)
                        bin.SPALTE = "SM_EAP";
                    else if (iSpalte == 11)
                        bin.SPALTE = "SM_EAP_VERTR";
                    else if (iSpalte == 12)
                        bin.SPALTE = "SM_EAA";
                    else if (iSpalte == 13)
                        bin.SPALTE = "SM_EAA_VERTR";
                    else if (iSpalte == 14)
                        bin.SPALTE = "EMR_WERK";
                    else if (iSpalte == 15)
                        bin.SPALTE = "EMSR_FLK";
                    else if (iSpalte == 16)
                        bin.SPALTE = "SAP_GEW";
                    else if (iSpalte == 17)
                        bin.SPALTE = "SM_EA";
                    else if (iSpalte == 18)
                        bin.SPALTE = "ELEKTR_ANLAG_VERANTW";
                    else if (iSpalte == 19)
                        bin.SPALTE = "EBS";
                    else if (iSpalte == 20)
                        bin.SPALTE = "EBH";
                    else if (iSpalte == 21)
                        bin.SPALTE = "EBA_E";
                    else if (iSpalte == 22)
                        bin.SPALTE = "ENERGIERAUM_PATEN";
                    else if (iSpalte == 23)
                        bin.SPALTE = "EUB_W";
                    else if (iSpalte == 24)
                        bin.SPALTE = "ELT_ENG";
                    else if (iSpalte == 25)
                        bin.SPALTE = "";
                    else if (iSpalte == 26)
                        bin.SPALTE = "KST";
                    else if (iSpalte == 27)
                        bin.SPALTE = "PORTFOLIO_MANAGER";
                    else if (iSpalte == 28)
                        bin.SPALTE = "OBJECT_MANAGER";
                    else if (iSpalte == 29)
                        bin.SPALTE = "SM_SPB";
                    else if (iSpalte == 30)
                        bin.SPALTE = "SAP_KNOTEN";
                    else if (iSpalte == 31)
                        bin.SPALTE = "CLUSTER";
                    else if (iSpalte == 32)
                        bin.SPALTE = "GEBAEUDEART";
                    else if (iSpalte == 33)
                        bin.SPALTE = "KOMMENTAR1";
                    else if (iSpalte == 34)
                        bin.SPALTE = "APP_MAN";
                    else if (iSpalte == 35)
                        bin.SPALTE = "KOMMENTAR2";
                    else if (iSpalte == 36)
                        bin.SPALTE = "BRANDSCHUTZ_ING";
                    else if (iSpalte == 37)
                        bin.SPALTE = "EINTEILUNG_WERK";
                    else if (iSpalte == 38)
                        bin.SPALTE = "T1_RELEVANT";
                    else if (iSpalte == 39)
                        bin.SPALTE = "DOKU_VT_APA";
                    else if (iSpalte == 40)
                        bin.SPALTE = "DOKU_VT_VERTR";
                    else if (iSpalte == 41)
                        bin.SPALTE = "DOKU_VT_ANLAG";
                    else if (iSpalte == 42)
                        bin.SPALTE = "DOKU_ELEKTRO_APA";
                    else if (iSpalte == 43)
                        bin.SPALTE = "DOKU_TGA_APA";
                    else if (iSpalte == 44)
                        bin.SPALTE = "MRE_KOORD";
                    else if (iSpalte == 45)
                        bin.SPALTE = "VIP_RAEUME";

                    // Column 25 and any position without a name produce no edit record. The person
                    // ID was still resolved for them.
                    if (!string.IsNullOrWhiteSpace(bin.SPALTE))
                        m_Bearbeitungen.Add(bin);
                }
            }

            // Data rows start at m_ZeileDaten and run to the UsedRange row count. This counts from
            // row 1 only while the used range starts at row 1.
            for (int iZeile = m_ZeileDaten; iZeile <= WSDaten.UsedRange.Rows.Count; iZeile++)
            {
                // One Datensatz is made per sheet row. Its fields are filled column by column, and
                // the carers found in the row are appended to its m_Betreuer list.
                Datensatz atz = new Datensatz();

                if (m_Log != null)
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.mittel, "\t----------------------------------------------------------------------");
                // Only the first m_Spalten.Count columns are read, so the size of m_Spalten
                // decides which of the 45 handled positions are reached.
                for (int iSpalte = 1; iSpalte <= m_Spalten.Count; iSpalte++)
                {
                    // range is repointed to this cell so that its fill and font can be read below.
                    range = WSDaten.Range[SYVELIO.Excel.ZellenName(iZeile, iSpalte), SYVELIO.Excel.ZellenName(iZeile, iSpalte)];
                    // strZelle is the raw cell text. Only column 1 trims it, and every other
                    // column stores it as returned.
                    String strZelle = Zellentext(WSDaten, iZeile, iSpalte);
                    // The fill colour is read for every cell. It is only used for columns 1, 2 and
                    // 4.
                    System.Drawing.Color skColor = (ColorTranslator.FromOle(Convert.ToInt32(range.Interior.Color)));

                    if (iSpalte == 1)
                    {
                        // Trimming first makes the exact match and the first-word match below
                        // insensitive to surrounding spaces.
                        strZelle = strZelle.Trim();
                        // GEBAEUDE keeps the full trimmed cell text, whatever the building match
                        // finds.
                        atz.GEBAEUDE = strZelle;

                        // The first exact match ends the search. A match by the first word before
                        // a space also ends it. A plain substring match does not end the search,
                        // so a later building can still overwrite it.
                        foreach (Gebaeude atzGebaeude in m_Gebaeude)
                        {
                            // The comparison upper-cases and trims both sides. Example: the cell '
                            // b12 ' and the number 'B12' match exactly, which gives an empty
                            // building part.
                            if (strZelle.ToUpper().Trim() == atzGebaeude.GEBAEUDENR.ToUpper().Trim())
                            {
                                atz.ID_GEBAEUDE = atzGebaeude.ID;
                                atz.GEBAEUDETEIL = "";
                                // Every match branch sets the same fixed site name. A row with no
                                // matching building leaves LIEGENSCHAFT as the new Datensatz holds
                                // it.
                                atz.LIEGENSCHAFT = "Darmstadt";
                                break;
                            }
                            else if (strZelle.Contains(' ') && strZelle.Split(' ')[0].ToUpper().Trim() == atzGebaeude.GEBAEUDENR.ToUpper().Trim())
                            {
                                // "Number Part" cells are matched on the first word. The building
                                // number is then removed, and the rest becomes the building part.
                                if (strZelle.Split(' ')[0].ToUpper().Trim() == atzGebaeude.GEBAEUDENR.ToUpper().Trim())
                                {
                                    // Example: the cell 'B12 Nord' with the number 'B12' gives the
                                    // building part 'Nord'. The removal uses Replace, which is
                                    // case-sensitive, while the match is not.
                                    atz.ID_GEBAEUDE = atzGebaeude.ID;
                                    atz.GEBAEUDETEIL = strZelle.Replace(atzGebaeude.GEBAEUDENR, "").Trim();
                                    atz.LIEGENSCHAFT = "Darmstadt";
                                    break;
                                }
                            }
                            else if (strZelle.ToUpper().Contains(atzGebaeude.GEBAEUDENR.ToUpper()))
                            {
                                // A substring match does not break, so when several numbers are
                                // contained the last one in m_Gebaeude wins. Example: the cell
                                // 'B12, B13' first matches B12 with the part 'B13', and then B13
                                // overwrites it with the part 'B12,'.
                                atz.ID_GEBAEUDE = atzGebaeude.ID;
                                // A substring match strips the number, a trailing comma and any
                                // '/'. What remains is taken as the building part.
                                atz.GEBAEUDETEIL = strZelle.Replace(atzGebaeude.GEBAEUDENR + ",", "").Replace(atzGebaeude.GEBAEUDENR, "").Replace("/", "").Trim();
                                atz.LIEGENSCHAFT = "Darmstadt";
                            }
                        }
                        // When no building matched, the raw cell text is kept as the building part
                        // so it is not lost.
                        if (string.IsNullOrWhiteSpace(atz.ID_GEBAEUDE) && string.IsNullOrWhiteSpace(atz.GEBAEUDETEIL))
                            atz.GEBAEUDETEIL = atz.GEBAEUDE;

                        // These three lines log the trimmed cell text and the result of the
                        // building match for this row.
                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.mittel, "\t" + m_Spalten[iSpalte - 1].m_DBSpaltenName + ":\t" + strZelle);
                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.mittel, "\tID_GEBAEUDE:\t" + atz.ID_GEBAEUDE);
                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.mittel, "\tGEBAEUDETEIL:\t" + atz.GEBAEUDETEIL);
                        // The status set here is merged with column 8 later. For this to work,
                        // column 1 must be read before column 8.
                        if (ColorTranslator.FromOle(Convert.ToInt32(range.Font.Color)) == RoteSchrift)
                            atz.STATUS = "In Bearbeitung";

                        // The fill of the column 1 cell picks the care priority. The first legend
                        // entry with an equal colour wins, and a fill that matches none leaves the
                        // priority unset.
                        foreach (Betreuungsschwerpunkt bein in m_Betreuungsschwerpunkte)
                        {
                            if (bein.m_Farbe == skColor)
                            {
                                atz.GEBAEUDE_BETREUUNGSSCHWERPUNKT = bein.m_Schwerpunkt;
                                if (m_Log != null)
                                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.mittel, "\tGEBAEUDE_BETREUUNGSSCHWERPUNKT:\t" + bein.m_Schwerpunkt);
                                break;
                            }
                        }
                    }
                    else if (iSpalte == 2)
                    {
                        // BETRIEB_BEZ first takes the whole cell. A matching pattern below
                        // overwrites it with the remark removed.
                        atz.BETRIEB_BEZ = strZelle;

                        // Both remark fields are reset first, so a cell without a known pattern or
                        // colour leaves them empty rather than null.
                        atz.BETRIEB_BEZ_BEMERKUNG = "";
                        atz.GEBAEUDE_BETREIBER = "";

                        // Known parenthesised room notes are moved out of the operation name into
                        // BETRIEB_BEZ_BEMERKUNG. Some notes span line breaks in the cell, so they
                        // are matched as several fragments. Only the first matching pattern
                        // applies.
                        if (strZelle.Contains("(OLED, nur Räume 1253, 1255,") && strZelle.Contains("1256, 1257, 1258, 1259, 1260, 1263,") && strZelle.Contains("1264, 1265, 1266, 1270)"))
                        {
                            // The remark is a fixed text, not cut from the cell, so line breaks
                            // between the fragments never reach it.
                            atz.BETRIEB_BEZ_BEMERKUNG = "OLED, nur Räume 1253, 1255,1256, 1257, 1258, 1259, 1260, 1263,1264, 1265, 1266, 1270";
                            // Removing the fragments leaves any line breaks that stood between
                            // them, and Trim removes whitespace only at the ends. Example: if the
                            // name comes first and the three fragments follow on their own lines,
                            // only the name and trailing breaks remain, and Trim reduces this to
                            // the name.
                            atz.BETRIEB_BEZ = strZelle.Replace("(OLED, nur Räume 1253, 1255,", "").Replace("1256, 1257, 1258, 1259, 1260, 1263,", "").Replace("1264, 1265, 1266, 1270)", "").Trim();
                        }
                        else if (strZelle.Contains("(nur Räume 1230, 1233, 1240, 1243") && strZelle.Contains("LC-Single-Filling)"))
                        {
                            // Two fragments are matched separately here too. The remark joins them
                            // with a space.
                            atz.BETRIEB_BEZ_BEMERKUNG = "nur Räume 1230, 1233, 1240, 1243 LC-Single-Filling";
                            atz.BETRIEB_BEZ = strZelle.Replace("(nur Räume 1230, 1233, 1240, 1243", "").Replace("LC-Single-Filling)", "").Trim();
                        }
                        else if (strZelle.Contains("(Laborräume 6310, 7310)"))
                        {
                            // Single-fragment patterns are removed as one literal, parentheses
                            // included, and the text inside the parentheses becomes the remark.
                            atz.BETRIEB_BEZ_BEMERKUNG = "Laborräume 6310, 7310";
                            atz.BETRIEB_BEZ = strZelle.Replace("(Laborräume 6310, 7310)", "").Trim();
                        }
                        else if (strZelle.Contains("(Raum 205a, 207, 209, 211, 213)"))
                        {
                            atz.BETRIEB_BEZ_BEMERKUNG = "Raum 205a, 207, 209, 211, 213";
                            atz.BETRIEB_BEZ = strZelle.Replace("(Raum 205a, 207, 209, 211, 213)", "").Trim();
                        }
                        else if (strZelle.Contains("(Raum 212, 214, 215, 219, 220, 221)"))
                        {
                            atz.BETRIEB_BEZ_BEMERKUNG = "Raum 212, 214, 215, 219, 220, 221";
                            atz.BETRIEB_BEZ = strZelle.Replace("(Raum 212, 214, 215, 219, 220, 221)", "").Trim();
                        }
                        else if (strZelle.Contains("(Raum 101/106)"))
                        {
                            atz.BETRIEB_BEZ_BEMERKUNG = "Raum 101/106";
                            atz.BETRIEB_BEZ = strZelle.Replace("(Raum 101/106)", "").Trim();
                        }
                        else if (strZelle.Contains("(Lagerräume 3. OG)"))
                        {
                            atz.BETRIEB_BEZ_BEMERKUNG = "Lagerräume 3. OG";
                            atz.BETRIEB_BEZ = strZelle.Replace("(Lagerräume 3. OG)", "").Trim();
                        }
                        else if (strZelle.Contains("(Räume 105, 105a, 105b,") && strZelle.Contains("108, 108a, 204, 208, 209)"))
                        {
                            // This remark puts a space between the two joined fragments, while the
                            // first pattern's remark joins its fragments without one.
                            atz.BETRIEB_BEZ_BEMERKUNG = "Räume 105, 105a, 105b, 108, 108a, 204, 208, 209";
                            atz.BETRIEB_BEZ = strZelle.Replace("(Räume 105, 105a, 105b,", "").Replace("108, 108a, 204, 208, 209)", "").Trim();
                        }
                        else if (strZelle.Contains("(109, 104, 103, 102, 101, 114)"))
                        {
                            atz.BETRIEB_BEZ_BEMERKUNG = "109, 104, 103, 102, 101, 114";
                            atz.BETRIEB_BEZ = strZelle.Replace("(109, 104, 103, 102, 101, 114)", "").Trim();
                        }
                        else if (strZelle.Contains("(Werkstatt 104, 104a, 104b)"))
                        {
                            atz.BETRIEB_BEZ_BEMERKUNG = "Werkstatt 104, 104a, 104b";
                            atz.BETRIEB_BEZ = strZelle.Replace("(Werkstatt 104, 104a, 104b)", "").Trim();
                        }
                        else if (strZelle.Contains("106/107/108/208/309/306/308"))
                        {
                            // These slash-separated room lists have no parentheses in the pattern,
                            // so only the list itself is cut out and copied to the remark.
                            atz.BETRIEB_BEZ_BEMERKUNG = "106/107/108/208/309/306/308";
                            atz.BETRIEB_BEZ = strZelle.Replace("106/107/108/208/309/306/308", "").Trim();
                        }
                        else if (strZelle.Contains("120/121/125/130/131"))
                        {
                            atz.BETRIEB_BEZ_BEMERKUNG = "120/121/125/130/131";
                            atz.BETRIEB_BEZ = strZelle.Replace("120/121/125/130/131", "").Trim();
                        }
                        else if (strZelle.Contains("(E-Raum Tanklager N24)"))
                        {
                            atz.BETRIEB_BEZ_BEMERKUNG = "E-Raum Tanklager N24";
                            atz.BETRIEB_BEZ = strZelle.Replace("(E-Raum Tanklager N24)", "").Trim();
                        }
                        else if (strZelle.Contains("(Öl-/K3-Wäscher Raum 999S)"))
                        {
                            atz.BETRIEB_BEZ_BEMERKUNG = "Öl-/K3-Wäscher Raum 999S";
                            atz.BETRIEB_BEZ = strZelle.Replace("(Öl-/K3-Wäscher Raum 999S)", "").Trim();
                        }
                        else if (strZelle.Contains("(Wasserstoffbündel/Lagercontainer)"))
                        {
                            atz.BETRIEB_BEZ_BEMERKUNG = "Wasserstoffbündel/Lagercontainer";
                            atz.BETRIEB_BEZ = strZelle.Replace("(Wasserstoffbündel/Lagercontainer)", "").Trim();
                        }
                        else if (strZelle.Contains("(Labore)") && strZelle.Contains("319/321/323/419/519/525"))
                        {
                            // Unlike the other remarks, this one keeps the parentheses around its
                            // first part and joins both fragments with a space.
                            atz.BETRIEB_BEZ_BEMERKUNG = "(Labore) 319/321/323/419/519/525";
                            atz.BETRIEB_BEZ = strZelle.Replace("(Labore)", "").Replace("319/321/323/419/519/525", "").Trim();
                        }
                        else if (strZelle.Contains("(TAR)"))
                        {
                            // The chain is else-if throughout, so a cell that holds several known
                            // notes moves only the first one in this order into the remark.
                            atz.BETRIEB_BEZ_BEMERKUNG = "TAR";
                            atz.BETRIEB_BEZ = strZelle.Replace("(TAR)", "").Trim();
                        }
                        else if (strZelle.Contains("(Contiflex)"))
                        {
                            atz.BETRIEB_BEZ_BEMERKUNG = "Contiflex";
                            atz.BETRIEB_BEZ = strZelle.Replace("(Contiflex)", "").Trim();
                        }
                        else if (strZelle.Contains("(OLED)"))
                        {
                            atz.BETRIEB_BEZ_BEMERKUNG = "OLED";
                            atz.BETRIEB_BEZ = strZelle.Replace("(OLED)", "").Trim();
                        }
                        else if (strZelle.Contains("(Bereitstellungscontainer)"))
                        {
                            atz.BETRIEB_BEZ_BEMERKUNG = "Bereitstellungscontainer";
                            atz.BETRIEB_BEZ = strZelle.Replace("(Bereitstellungscontainer)", "").Trim();
                        }
                        else if (strZelle.Contains("(Raum 102)"))
                        {
                            atz.BETRIEB_BEZ_BEMERKUNG = "Raum 102";
                            atz.BETRIEB_BEZ = strZelle.Replace("(Raum 102)", "").Trim();
                        }
                        else if (strZelle.Contains("(Wärme- und Kühlcontainer)"))
                        {
                            atz.BETRIEB_BEZ_BEMERKUNG = "Wärme- und Kühlcontainer";
                            atz.BETRIEB_BEZ = strZelle.Replace("(Wärme- und Kühlcontainer)", "").Trim();
                        }

                        // The operator mark comes from the column 2 fill and does not depend on
                        // the text patterns. Without that colour, GEBAEUDE_BETREIBER stays the
                        // empty string set above.
                        if (skColor == BetreiberFarbe)
                        {
                            atz.GEBAEUDE_BETREIBER = "FM";
                        }
                    }
                    else if (iSpalte == 3)
                    {
                        // Columns that name people are passed to ErmittleBetreuer with the column
                        // position, the cell text and a role string. The returned carers are
                        // appended to the row's list.
                        atz.BETRIEB_LEITER = strZelle;
                        // Each role string used in this loop has a branch with the same text in
                        // the flag loop at the end. Keep the two in step when a role is renamed.
                        atz.m_Betreuer.AddRange(ErmittleBetreuer(iSpalte, strZelle, "BETRIEB_LEITER"));
                    }
                    else if (iSpalte == 4)
                    {
                        // The affiliation comes from the fill colour of the engineer cell. If no
                        // legend colour matches, an empty affiliation is passed on.
                        string strZugehoerigkeit = "";
                        // The search stops at the first legend colour that equals this cell's
                        // fill.
                        foreach (Zugehoerigkeit bein in m_Zugehoerigkeiten)
                        {
                            if (bein.m_Farbe == skColor)
                            {
                                strZugehoerigkeit = bein.m_Zugehoerigkeit;
                                break;
                            }
                        }
                        atz.BETRIEB_ING = strZelle;
                        // Column 4 is the only column that passes an affiliation to
                        // ErmittleBetreuer.
                        atz.m_Betreuer.AddRange(ErmittleBetreuer(iSpalte, strZelle, "BETRIEB_ING", strZugehoerigkeit));
                    }
                    else if (iSpalte == 5)
                    {
                        // SORTIER keeps the cell text unchanged, and no conversion to a number
                        // happens here.
                        atz.SORTIER = strZelle;
                    }
                    else if (iSpalte == 6)
                    {
                        atz.BETRIEB_PLANGRUPPE_IH = strZelle;
                    }
                    else if (iSpalte == 7)
                    {
                        atz.T3_MELDUNG_ANLEGEN = strZelle;
                    }
                    else if (iSpalte == 8)
                    {
                        // This appends the column 8 text to the in-progress status from column 1,
                        // separated by "; ". Example: "In Bearbeitung; offen".
                        if (!string.IsNullOrWhiteSpace(atz.STATUS))
                        {
                            // The existing status is taken first, so the column 8 text always
                            // follows the column 1 mark and never precedes it.
                            string strStatus = atz.STATUS;
                            // Example: with the mark from column 1 and an empty column 8 cell,
                            // STATUS stays "In Bearbeitung" and gets no separator.
                            if (!string.IsNullOrWhiteSpace(strZelle))
                                strStatus += "; " + strZelle;
                            atz.STATUS = strStatus;
                            if (m_Log != null)
                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.mittel, "\t" + m_Spalten[iSpalte - 1].m_DBSpaltenName + ":\t" + atz.STATUS);
                        }
                        else
                        {
                            // Without an in-progress mark from column 1, STATUS is the column 8
                            // text as it stands, which may be empty.
                            atz.STATUS = strZelle;
                            if (m_Log != null)
                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.mittel, "\t" + m_Spalten[iSpalte - 1].m_DBSpaltenName + ":\t" + strZelle);
                        }
                    }
                    else if (iSpalte == 9)
                    {
                        // Columns 9 to 13 each pass their own role string, so a name in several of
                        // them gets a separate carer lookup per column.
                        atz.SM_ETE = strZelle;
                        atz.m_Betreuer.AddRange(ErmittleBetreuer(iSpalte, strZelle, "SM_ETE"));
                    }
                    else if (iSpalte == 10)
                    {
                        atz.SM_EAP = strZelle;
                        atz.m_Betreuer.AddRange(ErmittleBetreuer(iSpalte, strZelle, "SM_EAP"));
                    }
                    else if (iSpalte == 11)
                    {
                        atz.SM_EAP_VERTR = strZelle;
                        atz.m_Betreuer.AddRange(ErmittleBetreuer(iSpalte, strZelle, "SM_EAP_VERTR"));
                    }
                    else if (iSpalte == 12)
                    {
                        atz.SM_EAA = strZelle;
                        atz.m_Betreuer.AddRange(ErmittleBetreuer(iSpalte, strZelle, "SM_EAA"));
                    }
                    else if (iSpalte == 13)
                    {
                        atz.SM_EAA_VERTR = strZelle;
                        atz.m_Betreuer.AddRange(ErmittleBetreuer(iSpalte, strZelle, "SM_EAA_VERTR"));
                    }
                    else if (iSpalte == 14)
                    {
                        // This column belongs to the store-only columns, together with 5 to 7, 16,
                        // 22, 23, 26, 30 to 33, 35, 37, 38, 41 and 45. These get no carer lookup,
                        // so they never set a person's role flag.
                        atz.EMR_WERK = strZelle;
                    }
                    else if (iSpalte == 15)
                    {
                        atz.EMSR_FLK = strZelle;
                        atz.m_Betreuer.AddRange(ErmittleBetreuer(iSpalte, strZelle, "EMSR_FLK"));
                    }
                    else if (iSpalte == 16)
                    {
                        atz.SAP_GEW = strZelle;
                    }
                    else if (iSpalte == 17)
                    {
                        atz.SM_EA = strZelle;
                        atz.m_Betreuer.AddRange(ErmittleBetreuer(iSpalte, strZelle, "SM_EA"));
                    }
                    else if (iSpalte == 18)
                    {
                        atz.ELEKTR_ANLAG_VERANTW = strZelle;
                        atz.m_Betreuer.AddRange(ErmittleBetreuer(iSpalte, strZelle, "ELEKTR_ANLAG_VERANTW"));
                    }
                    else if (iSpalte == 19)
                    {
                        atz.EBS = strZelle;
                        atz.m_Betreuer.AddRange(ErmittleBetreuer(iSpalte, strZelle, "EBS"));
                    }
                    else if (iSpalte == 20)
                    {
                        atz.EBH = strZelle;
                        atz.m_Betreuer.AddRange(ErmittleBetreuer(iSpalte, strZelle, "EBH"));
                    }
                    else if (iSpalte == 21)
                    {
                        atz.EBA_E = strZelle;
                        atz.m_Betreuer.AddRange(ErmittleBetreuer(iSpalte, strZelle, "EBA_E"));
                    }
                    else if (iSpalte == 22)
                    {
                        // Column 22 is stored only. No carer lookup and no role flag follow from
                        // it.
                        atz.ENERGIERAUM_PATEN = strZelle;
                    }
                    else if (iSpalte == 23)
                    {
                        atz.EUB_W = strZelle;
                    }
                    else if (iSpalte == 24)
                    {
                        atz.ELT_ENG = strZelle;
                        atz.m_Betreuer.AddRange(ErmittleBetreuer(iSpalte, strZelle, "ELT_ENG"));
                    }
                    else if (iSpalte == 25)
                    {
                    }
                    else if (iSpalte == 26)
                    {
                        atz.KST = strZelle;
                    }
                    else if (iSpalte == 27)
                    {
                        atz.PORTFOLIO_MANAGER = strZelle;
                        atz.m_Betreuer.AddRange(ErmittleBetreuer(iSpalte, strZelle, "PORTFOLIO_MANAGER"));
                    }
                    else if (iSpalte == 28)
                    {
                        atz.OBJECT_MANAGER = strZelle;
                        atz.m_Betreuer.AddRange(ErmittleBetreuer(iSpalte, strZelle, "OBJECT_MANAGER"));
                    }
                    else if (iSpalte == 29)
                    {
                        atz.SM_SPB = strZelle;
                        atz.m_Betreuer.AddRange(ErmittleBetreuer(iSpalte, strZelle, "SM_SPB"));
                    }
                    else if (iSpalte == 30)
                    {
                        atz.SAP_KNOTEN = strZelle;
                    }
                    else if (iSpalte == 31)
                    {
                        atz.CLUSTER = strZelle;
                    }
                    else if (iSpalte == 32)
                    {
                        atz.GEBAEUDEART = strZelle;
                    }
                    else if (iSpalte == 33)
                    {
                        atz.KOMMENTAR1 = strZelle;
                    }
                    else if (iSpalte == 34)
                    {
                        atz.APP_MAN = strZelle;
                        atz.m_Betreuer.AddRange(ErmittleBetreuer(iSpalte, strZelle, "APP_MAN"));
                    }
                    else if (iSpalte == 35)
                    {
                        atz.KOMMENTAR2 = strZelle;
                    }
                    else if (iSpalte == 36)
                    {
                        atz.BRANDSCHUTZ_ING = strZelle;
                        atz.m_Betreuer.AddRange(ErmittleBetreuer(iSpalte, strZelle, "BRANDSCHUTZ_ING"));
                    }
                    else if (iSpalte == 37)
                    {
                        atz.EINTEILUNG_WERK = strZelle;
                    }
                    else if (iSpalte == 38)
                    {
                        atz.T1_RELEVANT = strZelle;
                    }
                    else if (iSpalte == 39)
                    {
                        atz.DOKU_VT_APA = strZelle;
                        atz.m_Betreuer.AddRange(ErmittleBetreuer(iSpalte, strZelle, "DOKU_VT_APA"));
                    }
                    else if (iSpalte == 40)
                    {
                        atz.DOKU_VT_VERTR = strZelle;
                        atz.m_Betreuer.AddRange(ErmittleBetreuer(iSpalte, strZelle, "DOKU_VT_VERTR"));
                    }
                    else if (iSpalte == 41)
                    {
                        // DOKU_VT_ANLAG is the one documentation column read without a carer
                        // lookup. Its neighbours 39, 40, 42 and 43 each produce carers.
                        atz.DOKU_VT_ANLAG = strZelle;
                    }
                    else if (iSpalte == 42)
                    {
                        atz.DOKU_ELEKTRO_APA = strZelle;
                        atz.m_Betreuer.AddRange(ErmittleBetreuer(iSpalte, strZelle, "DOKU_ELEKTRO_APA"));
                    }
                    else if (iSpalte == 43)
                    {
                        atz.DOKU_TGA_APA = strZelle;
                        atz.m_Betreuer.AddRange(ErmittleBetreuer(iSpalte, strZelle, "DOKU_TGA_APA"));
                    }
                    else if (iSpalte == 44)
                    {
                        atz.MRE_KOORD = strZelle;
                        atz.m_Betreuer.AddRange(ErmittleBetreuer(iSpalte, strZelle, "MRE_KOORD"));
                    }
                    else if (iSpalte == 45)
                    {
                        // Column 45 is the last handled position. Any column beyond it is only
                        // logged.
                        atz.VIP_RAEUME = strZelle;
                    }

                    // Columns 1 and 8 write their own log lines above with the derived values, so
                    // they are skipped here to avoid logging them twice.
                    if (iSpalte != 1 && iSpalte != 8)
                    {
                        // Every column other than 1 and 8 logs its raw text here. This includes
                        // column 25 and positions past 45, whose text is stored nowhere.
                        if (m_Log != null)
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.mittel, "\t" + m_Spalten[iSpalte - 1].m_DBSpaltenName + ":\t" + strZelle);
                    }
                }
                // One record is added per sheet row, even when the row is blank.
                m_Datensaetze.Add(atz);
            }

            // m_Versionen is replaced by a new list on each call, like the legend lists.
            m_Versionen = new List<Version>();
            // NUMMER runs across all version records, not per sheet row. One row can yield several
            // records, so the numbers go past the row count.
            int nummer = 1;
            // Row 1 of the version sheet is taken as the header. UsedRange.Rows.Count gives the
            // last row only while the used range starts at row 1.
            for (int iZeile = 2; iZeile <= WSVersion.UsedRange.Rows.Count; iZeile++)
            {
                // Each version row is read as five trimmed text cells: version, date, editor,
                // change text and agreement persons.
                string strVersion = Zellentext(WSVersion, iZeile, 1).Trim();
                // The version date stays text. The fixed-row checks below compare it as an exact
                // string.
                string strDatum = Zellentext(WSVersion, iZeile, 2).Trim();
                string strPersonAenderung = Zellentext(WSVersion, iZeile, 3).Trim();
                // The change text may hold several lines. The generic branch splits it on line
                // breaks.
                string strAenderungen = Zellentext(WSVersion, iZeile, 4).Trim();
                // The agreement cell may name several persons, separated by line breaks, '+' or
                // '/'.
                string strPersonAbspracheMit = Zellentext(WSVersion, iZeile, 5).Trim();

                // The editor cell is passed whole as the surname, without splitting initial or
                // title.
                string strPersonAenderungID = GibIdPerson("", "", "", strPersonAenderung);
                // strPersonAbspracheID is reassigned for each record made below.
                string strPersonAbspracheID = "";
                // The change lines and the agreement persons are split into these two lists, which
                // are then paired by index.
                List<String> strAenderungenAufteilen = new List<string>();
                List<String> strPersonAbspracheAufteilen = new List<string>();

                // This version row matches on row number, version, date and editor all together.
                // If any of them changes in the workbook, the row falls through to the generic
                // split below. Its changes and agreement persons are then written here one record
                // per pair instead of being parsed.
                if (iZeile == 90 && strVersion == "18" && strDatum == "24.07.2017" && strPersonAenderung == "Mustermann")
                {
                    // For this row the cell's change text is ignored. Fixed texts are written
                    // instead, one per record, and each record gets its own agreement person
                    // resolved from fixed name parts.
                    strAenderungen = "Anpassung Weitere Infos anhand Liste von Jonas Kranz (per Mail)";
                    strPersonAbspracheID = GibIdPerson("", "", "Jonas", "Kranz");
                    Version bin = new Version();
                    // nummer is read and then incremented for every record, so the numbers stay
                    // consecutive across rows and across branches.
                    bin.NUMMER = nummer;
                    bin.VERSION = strVersion;
                    bin.DATUM = strDatum;
                    bin.ID_PERSON_AENDERUNG = strPersonAenderungID;
                    bin.AENDERUNGEN = strAenderungen;
                    bin.ID_PERSON_ABSPRACHE = strPersonAbspracheID;
                    nummer++;
                    m_Versionen.Add(bin);

                    // The second record reuses the version, date and editor ID of the row and
                    // differs only in text, agreement person and number.
                    strAenderungen = "Elektrozuständigkeit aktualisiert LS-OII-1 bis 8";
                    strPersonAbspracheID = GibIdPerson("", "", "Dieter", "Falk");
                    Version bin2 = new Version();
                    bin2.NUMMER = nummer;
                    bin2.VERSION = strVersion;
                    bin2.DATUM = strDatum;
                    bin2.ID_PERSON_AENDERUNG = strPersonAenderungID;
                    bin2.AENDERUNGEN = strAenderungen;
                    bin2.ID_PERSON_ABSPRACHE = strPersonAbspracheID;
                    nummer++;
                    m_Versionen.Add(bin2);
                }
                else if (iZeile == 106 && strVersion == "20" && strDatum == "09.04.2018" && strPersonAenderung == "Mustermann")
                {
                    // This row yields three records, each with its own fixed change text and
                    // agreement person.
                    strAenderungen = "T24-T27 Baubetreuer Oliver Ernst.";
                    strPersonAbspracheID = GibIdPerson("", "", "N.", "Sommer");
                    Version bin = new Version();
                    bin.NUMMER = nummer;
                    bin.VERSION = strVersion;
                    bin.DATUM = strDatum;
                    bin.ID_PERSON_AENDERUNG = strPersonAenderungID;
                    bin.AENDERUNGEN = strAenderungen;
                    bin.ID_PERSON_ABSPRACHE = strPersonAbspracheID;
                    nummer++;
                    m_Versionen.Add(bin);

                    strAenderungen = "FM- Manager angepasst nach Liste von Herr Keller nach Email von Frau Lorenz";
                    strPersonAbspracheID = GibIdPerson("", "", "P.", "Keller");
                    Version bin2 = new Version();
                    bin2.NUMMER = nummer;
                    bin2.VERSION = strVersion;
                    bin2.DATUM = strDatum;
                    bin2.ID_PERSON_AENDERUNG = strPersonAenderungID;
                    bin2.AENDERUNGEN = strAenderungen;
                    bin2.ID_PERSON_ABSPRACHE = strPersonAbspracheID;
                    nummer++;
                    m_Versionen.Add(bin2);

                    strAenderungen = "Betriebsleiterin Frau Wendt für V60-V63,V65 und V70 eingetragen nach Email von Hr. Albrecht";
                    // This agreement person is resolved from only a title and a surname, with no
                    // initial.
                    strPersonAbspracheID = GibIdPerson("", "Dr.", "", "Albrecht");
                    Version bin3 = new Version();
                    bin3.NUMMER = nummer;
                    bin3.VERSION = strVersion;
                    bin3.DATUM = strDatum;
                    bin3.ID_PERSON_AENDERUNG = strPersonAenderungID;
                    bin3.AENDERUNGEN = strAenderungen;
                    bin3.ID_PERSON_ABSPRACHE = strPersonAbspracheID;
                    nummer++;
                    m_Versionen.Add(bin3);
                }
                else if (iZeile == 107 && strVersion == "20" && strDatum == "16.04.2018" && strPersonAenderung == "Mustermann")
                {
                    // This row also yields three records, and their numbers continue from the
                    // current value of nummer.
                    strAenderungen = "Aktualisierung der Betreuungsliste in Bezug auf Tiefbau/CFD - Benennung von Repräsentanten des Tiefbaus für Gebäude/Flächen";
                    strPersonAbspracheID = GibIdPerson("", "", "N.", "Sommer");
                    Version bin = new Version();
                    bin.NUMMER = nummer;
                    bin.VERSION = strVersion;
                    bin.DATUM = strDatum;
                    bin.ID_PERSON_AENDERUNG = strPersonAenderungID;
                    bin.AENDERUNGEN = strAenderungen;
                    bin.ID_PERSON_ABSPRACHE = strPersonAbspracheID;
                    nummer++;
                    m_Versionen.Add(bin);

                    strAenderungen = "Änderungen Spalte Q Gebäudeausrüstung/TGA Ingeneure";
                    strPersonAbspracheID = GibIdPerson("", "", "Rainer", "Moser");
                    Version bin2 = new Version();
                    bin2.NUMMER = nummer;
                    bin2.VERSION = strVersion;
                    bin2.DATUM = strDatum;
                    bin2.ID_PERSON_AENDERUNG = strPersonAenderungID;
                    bin2.AENDERUNGEN = strAenderungen;
                    bin2.ID_PERSON_ABSPRACHE = strPersonAbspracheID;
                    nummer++;
                    m_Versionen.Add(bin2);

                    strAenderungen = "Änderung Objektbetreuer A20+A31";
                    // This agreement person is resolved from a surname alone.
                    strPersonAbspracheID = GibIdPerson("", "", "", "Pohl");
                    Version bin3 = new Version();
                    bin3.NUMMER = nummer;
                    bin3.VERSION = strVersion;
                    bin3.DATUM = strDatum;
                    bin3.ID_PERSON_AENDERUNG = strPersonAenderungID;
                    bin3.AENDERUNGEN = strAenderungen;
                    bin3.ID_PERSON_ABSPRACHE = strPersonAbspracheID;
                    nummer++;
                    m_Versionen.Add(bin3);
                }
                else
                {
                    // PERSON ABSPRACHE NEU
                    if (strPersonAbspracheMit.Contains((char)10))
                    {
                        // Line breaks inside an Excel cell are LF characters, so (char)10 is the
                        // separator here. Blank lines are skipped.
                        foreach (string strPersonAbspracheMitPunkt in strPersonAbspracheMit.Split((char)10))
                        {
                            if (!string.IsNullOrWhiteSpace(strPersonAbspracheMitPunkt))
                            {
                                // This single line holds two persons joined by " / ". It is split
                                // by hand because '/' splitting is only reached when the cell has
                                // no line break.
                                if (strPersonAbspracheMitPunkt.Trim() == "U.Haas / W.Berger")
                                {
                                    strPersonAbspracheAufteilen.Add("U.Haas");
                                    strPersonAbspracheAufteilen.Add("W.Berger");
                                }
                                else
                                    strPersonAbspracheAufteilen.Add(strPersonAbspracheMitPunkt.Trim());
                            }
                        }
                    }
                    else if (strPersonAbspracheMit.Contains('+'))
                    {
                        // Only the first separator kind found is used. A cell with a line break is
                        // not split on '+' or '/', and a '+' cell is not split on '/'.
                        foreach (string PersonAbspracheMitPunkt in strPersonAbspracheMit.Split('+'))
                        {
                            if (!string.IsNullOrWhiteSpace(PersonAbspracheMitPunkt))
                                strPersonAbspracheAufteilen.Add(PersonAbspracheMitPunkt.Trim());
                        }
                    }
                    else if (strPersonAbspracheMit.Contains('/'))
                    {
                        // Blank parts between separators are skipped, as in the branches above.
                        foreach (string strPersonAbspracheMitPunkt in strPersonAbspracheMit.Split('/'))
                        {
                            if (!string.IsNullOrWhiteSpace(strPersonAbspracheMitPunkt))
                                strPersonAbspracheAufteilen.Add(strPersonAbspracheMitPunkt.Trim());
                        }
                    }
                    else
                        strPersonAbspracheAufteilen.Add(strPersonAbspracheMit.Trim());

                    // AENDERUNGEN NEU
                    if (strAenderungen.Contains((char)10))
                        strAenderungenAufteilen.AddRange(strAenderungen.Split((char)10).ToList());
                    else
                        strAenderungenAufteilen.Add(strAenderungen);

                    // This is the index into the split change lines. It advances together with the
                    // agreement persons.
                    int iAenderungSchleife = 0;
                    // An empty agreement cell reaches this loop as one empty entry and still
                    // yields a record.
                    foreach (string strPersonAbspracheMitPunkt in strPersonAbspracheAufteilen)
                    {
                        // The first name is never filled in this loop, so it reaches GibIdPerson
                        // empty.
                        string strPersonAbspracheNeuVorname = "";
                        string strPersonAbspracheNeuTitel = "";
                        string strPersonAbspracheNeuKuerzel = "";
                        string strPersonAbspracheNeuNachname = "";

                        strPersonAbspracheID = "";

                        // These "Surname Initial." forms are matched before the generic dot rule
                        // below. The dot rule would otherwise take the surname as the initial.
                        if (strPersonAbspracheMitPunkt.Trim() == "Falk D.")
                        {
                            strPersonAbspracheNeuNachname = "Falk";
                            strPersonAbspracheNeuKuerzel = "D.";
                        }
                        else if (strPersonAbspracheMitPunkt.Trim() == "Keller P.")
                        {
                            strPersonAbspracheNeuNachname = "Keller";
                            strPersonAbspracheNeuKuerzel = "P.";
                        }
                        else if (strPersonAbspracheMitPunkt.Trim() == "Fuchs T.")
                        {
                            strPersonAbspracheNeuNachname = "Fuchs";
                            strPersonAbspracheNeuKuerzel = "T.";
                        }
                        else if (strPersonAbspracheMitPunkt.Trim() == "Horn R.")
                        {
                            strPersonAbspracheNeuNachname = "Horn";
                            strPersonAbspracheNeuKuerzel = "R.";
                        }
                        else if (strPersonAbspracheMitPunkt.Contains(","))
                        {
                            // The comma form is 'Surname, Initial'. Example: 'Ab, X.' gives the
                            // surname 'Ab' and the initial 'X.'. It is checked before the dot rule
                            // because such entries also contain a dot.
                            strPersonAbspracheNeuNachname = strPersonAbspracheMitPunkt.Split(',')[0].Trim();
                            strPersonAbspracheNeuKuerzel = strPersonAbspracheMitPunkt.Split(',')[1].Trim();
                        }
                        else if (strPersonAbspracheMitPunkt.Contains("."))
                        {
                            // Example: 'X. Ab' gives the initial 'X.' and the surname 'Ab', the
                            // same split that the data sheet's editor names get.
                            strPersonAbspracheNeuKuerzel = strPersonAbspracheMitPunkt.Split('.')[0].Trim() + ".";
                            strPersonAbspracheNeuNachname = strPersonAbspracheMitPunkt.Split('.')[1].Trim();
                        }
                        else if (strPersonAbspracheMitPunkt.Contains(" "))
                        {
                            // Example: 'X Ab' gives the initial 'X' and the surname 'Ab'. A third
                            // word is ignored.
                            strPersonAbspracheNeuKuerzel = strPersonAbspracheMitPunkt.Split(' ')[0].Trim();
                            strPersonAbspracheNeuNachname = strPersonAbspracheMitPunkt.Split(' ')[1].Trim();
                        }
                        else
                            strPersonAbspracheNeuNachname = strPersonAbspracheMitPunkt.Trim();

                        // A "Dr." still inside the surname is moved into the title, so the same
                        // person gets one ID whether or not the title was written.
                        if (strPersonAbspracheNeuNachname.Contains("Dr."))
                        {
                            // Example: 'Dr. Ab, X.' takes the comma rule, which gives the surname
                            // 'Dr. Ab'. This step then moves 'Dr.' into the title and leaves the
                            // surname 'Ab'.
                            strPersonAbspracheNeuTitel = "Dr.";
                            strPersonAbspracheNeuNachname = strPersonAbspracheNeuNachname.Replace(strPersonAbspracheNeuTitel, "").Trim();
                        }

                        // An empty entry still produces a version record, with an empty agreement
                        // person ID.
                        if (!string.IsNullOrWhiteSpace(strPersonAbspracheMitPunkt))
                            strPersonAbspracheID = GibIdPerson(strPersonAbspracheNeuVorname, strPersonAbspracheNeuTitel, strPersonAbspracheNeuKuerzel, strPersonAbspracheNeuNachname);

                        Version bin = new Version();
                        // Records of one row share the version, date and editor ID and differ in
                        // change text, agreement person and number.
                        bin.NUMMER = nummer;
                        bin.VERSION = strVersion;
                        bin.DATUM = strDatum;
                        bin.ID_PERSON_AENDERUNG = strPersonAenderungID;
                        // Each agreement person gets one version record. The change text at the
                        // same index is paired with it. Example: with 3 persons and 2 change
                        // lines, the records get change line 0, then line 1, then line 1 again.
                        bin.AENDERUNGEN = strAenderungenAufteilen[iAenderungSchleife];
                        bin.ID_PERSON_ABSPRACHE = strPersonAbspracheID;
                        nummer++;

                        iAenderungSchleife++;
                        // This keeps the index on the last change line once the lines run out, so
                        // the last text repeats for any extra persons. It also guards the indexer,
                        // since the list always holds at least one entry.
                        if (iAenderungSchleife > strAenderungenAufteilen.Count - 1)
                            iAenderungSchleife--;

                        m_Versionen.Add(bin);
                    }
                }
            }

            // These flags can only be set to "1", never cleared. They are set after all three
            // sheets are read, because they depend on the edit, version and carer lists being
            // complete.
            foreach (Person bes in m_Personen)
            {
                // Each person is compared against every edit record. There is no break, so
                // repeated matches simply set the same flag again.
                foreach (Bearbeitung bein in m_Bearbeitungen)
                {
                    // IDs are compared as strings with ==, which is ordinal and case-sensitive.
                    if (bes.ID_GUID == bein.ID_PERSON)
                    {
                        // Flags are the string "1". A person with no match keeps whatever value
                        // the field already had.
                        bes.BEARBEITER = "1";
                    }
                }

                // Only the editor of a version sets VERSIONIERUNG. Agreement persons do not.
                foreach (Version bein in m_Versionen)
                {
                    if (bes.ID_GUID == bein.ID_PERSON_AENDERUNG)
                    {
                        bes.VERSIONIERUNG = "1";
                    }
                }

                // The carer's qualification is the column name passed to ErmittleBetreuer, and
                // that sets the matching role flag. Roles without a branch here set nothing.
                foreach (Betreuer bein in m_AlleBetreuer)
                {
                    // A person listed as a carer in several roles gets each matching flag. One
                    // carer record sets at most one flag, because the branches are else-if.
                    if (bes.ID_GUID == bein.ID_PERSON)
                    {
                        // The 24 branches cover exactly the 24 role strings passed to
                        // ErmittleBetreuer in the row loop.
                        if (bein.QUALIFIKATION == "BETRIEB_LEITER")
                        {
                            bes.BETRIEB_LEITER = "1";
                        }
                        else if (bein.QUALIFIKATION == "BETRIEB_ING")
                        {
                            bes.BETRIEB_ING = "1";
                        }
                        else if (bein.QUALIFIKATION == "SM_ETE")
                        {
                            bes.SM_ETE = "1";
                        }
                        else if (bein.QUALIFIKATION == "SM_EAP")
                        {
                            bes.SM_EAP = "1";
                        }
                        else if (bein.QUALIFIKATION == "SM_EAP_VERTR")
                        {
                            bes.SM_EAP_VERTR = "1";
                        }
                        else if (bein.QUALIFIKATION == "SM_EAA")
                        {
                            bes.SM_EAA = "1";
                        }
                        else if (bein.QUALIFIKATION == "SM_EAA_VERTR")
                        {
                            bes.SM_EAA_VERTR = "1";
                        }
                        else if (bein.QUALIFIKATION == "EMSR_FLK")
                        {
                            bes.EMSR_FLK = "1";
                        }
                        else if (bein.QUALIFIKATION == "SM_EA")
                        {
                            bes.SM_EA = "1";
                        }
                        else if (bein.QUALIFIKATION == "ELEKTR_ANLAG_VERANTW")
                        {
                            bes.ELEKTR_ANLAG_VERANTW = "1";
                        }
                        else if (bein.QUALIFIKATION == "EBS")
                        {
                            bes.EBS = "1";
                        }
                        else if (bein.QUALIFIKATION == "EBH")
                        {
                            bes.EBH = "1";
                        }
                        else if (bein.QUALIFIKATION == "EBA_E")
                        {
                            bes.EBA_E = "1";
                        }
                        else if (bein.QUALIFIKATION == "ELT_ENG")
                        {
                            bes.ELT_ENG = "1";
                        }
                        else if (bein.QUALIFIKATION == "PORTFOLIO_MANAGER")
                        {
                            bes.PORTFOLIO_MANAGER = "1";
                        }
                        else if (bein.QUALIFIKATION == "OBJECT_MANAGER")
                        {
                            bes.OBJECT_MANAGER = "1";
                        }
                        else if (bein.QUALIFIKATION == "SM_SPB")
                        {
                            bes.SM_SPB = "1";
                        }
                        else if (bein.QUALIFIKATION == "APP_MAN")
                        {
                            bes.APP_MAN = "1";
                        }
                        else if (bein.QUALIFIKATION == "BRANDSCHUTZ_ING")
                        {
                            bes.BRANDSCHUTZ_ING = "1";
                        }
                        else if (bein.QUALIFIKATION == "DOKU_VT_APA")
                        {
                            bes.DOKU_VT_APA = "1";
                        }
                        else if (bein.QUALIFIKATION == "DOKU_VT_VERTR")
                        {
                            bes.DOKU_VT_VERTR = "1";
                        }
                        else if (bein.QUALIFIKATION == "DOKU_ELEKTRO_APA")
                        {
                            bes.DOKU_ELEKTRO_APA = "1";
                        }
                        else if (bein.QUALIFIKATION == "DOKU_TGA_APA")
                        {
                            bes.DOKU_TGA_APA = "1";
                        }
                        else if (bein.QUALIFIKATION == "MRE_KOORD")
                        {
                            bes.MRE_KOORD = "1";
                        }
                    }
                }
            }

            // The release steps sit in a try block with an empty catch, so a failure here does not
            // stop the workbook close and the Quit call below.
            try
            {
                // ReleaseComObject is repeated until the reference count reaches zero, so the
                // runtime wrapper drops every reference to the sheet.
                while (System.Runtime.InteropServices.Marshal.ReleaseComObject(WSDaten) != 0)
                {
                }
                // Setting the variable to null drops the local reference to the released wrapper.
                WSDaten = null;

                while (System.Runtime.InteropServices.Marshal.ReleaseComObject(WSLegende) != 0)
                {
                }
                WSLegende = null;

                // Collecting and waiting for finalizers releases the remaining COM wrappers, such
                // as ranges, before the workbook is closed.
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
            }
            catch
            {
            }
            // Closing with Type.Missing leaves the save decision to Excel. Because DisplayAlerts
            // is off, no prompt appears.
            wb.Close(Type.Missing, Type.Missing, Type.Missing);

            // Quit ends the Excel process started at the top.
            XLApp.Quit();

            // A second collection after Quit lets the runtime finalize any COM wrappers that
            // became unreachable after the first collection.
            System.GC.Collect();
            if (m_Log != null)
                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.mittel, "ENDE:\t-- DATEN AUS EXCEL LESEN --");
            // The method has no false return. Any failure before this point, such as an unknown
            // sheet name, surfaces as an exception instead.
            return true;
        }
    }
}
