/*
 * Loads a care-assignment workbook through Excel COM interop into the class's in-memory lists. It
 * reads, in order, the legend colours, one editor entry per column and name, one Datensatz per
 * data row, and the version history, and then flags each registered person for the roles and tasks
 * found. Every name parsed anywhere goes through GibIdPerson, which keeps a shared person registry
 * in m_Personen and returns the existing ID for a repeated first/last name pair. ErmittleBetreuer
 * turns a role cell into Betreuer objects and also appends them to m_AlleBetreuer, which the final
 * flagging pass reads. The legend must therefore be read before the rows, and the flags can be set
 * only after all lists are filled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using syvaVio;
using System.Data.SQLite;

namespace PrjObviro
{
    public partial class Betreuungsliste
    {
        /// <summary>
        /// Returns true once the whole workbook has been read and Excel has been closed; no path in
        /// the method returns false. The file comes from m_ExcelDateiPfad, the sheets from
        /// m_SheetDaten, m_SheetLegende and m_SheetVersion, and the layout from m_Spalten and
        /// m_ZeileDaten, so these fields must be set before the call. m_Gebaeude must also be
        /// filled, because it is used to resolve buildings.
        /// </summary>
        private bool ExcelDatenHolen()
        {
            // Every log call is guarded by a null check, so m_Log is optional and reading works
            // without a logger.
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "START:\t-- DATEN AUS EXCEL LESEN --");
            // Excel (COM-Interop) initialisieren
            Microsoft.Office.Interop.Excel.Application app = new Microsoft.Office.Interop.Excel.Application();
            // With alerts switched off, Excel shows no modal dialogs during the automated run,
            // where nobody is present to answer them.
            app.DisplayAlerts = false;
            // QuellMappe öffnen
            string excelDateiPfad = m_ExcelDateiPfad;
            // The workbook is opened with UpdateLinks 0, so external links are not refreshed, and
            // with ReadOnly false. It is closed again at the end of the method.
            Microsoft.Office.Interop.Excel.Workbook dbBuch = app.Workbooks.Open(excelDateiPfad, 0, false, 5, "", "", false, Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, "", true, false, 0, true, false, false);

            // Sheets[] accepts either an index or a sheet name, so the three sheet fields may hold
            // either. excelTmp is the version-history sheet, which is read near the end.
            Microsoft.Office.Interop.Excel.Worksheet excelDaten = (Microsoft.Office.Interop.Excel.Worksheet)dbBuch.Sheets[m_SheetDaten];
            Microsoft.Office.Interop.Excel.Worksheet excelLegende = (Microsoft.Office.Interop.Excel.Worksheet)dbBuch.Sheets[m_SheetLegende];
            Microsoft.Office.Interop.Excel.Worksheet excelTmp = (Microsoft.Office.Interop.Excel.Worksheet)dbBuch.Sheets[m_SheetVersion];
            // The three lists are reused when present and emptied, so a repeated call starts from
            // scratch instead of appending. Because m_Personen is emptied, every person is
            // registered again during this run and its flags are built afresh.
            if (m_Datensaetze != null)
                m_Datensaetze.Clear();
            else
                m_Datensaetze = new List<Datensatz>();
            if (m_Personen != null)
                m_Personen.Clear();
            else
                m_Personen = new List<Person>();
            if (m_AlleBetreuer != null)
                m_AlleBetreuer.Clear();
            else
                m_AlleBetreuer = new List<Betreuer>();

            // ZellenName is called as (row, column) throughout, and a Range with the same address
            // at both ends is a single cell. excelZelle and excelLegendeZelle are reassigned
            // before they are used.
            Microsoft.Office.Interop.Excel.Range excelZelle = excelDaten.Range[SYVELIO.Excel.ZellenName(1, 1), SYVELIO.Excel.ZellenName(1, 1)];
            Microsoft.Office.Interop.Excel.Range excelLegendeZelle = excelLegende.Range[SYVELIO.Excel.ZellenName(1, 1), SYVELIO.Excel.ZellenName(1, 1)];
            Microsoft.Office.Interop.Excel.Range excelVersionZelle = excelTmp.Range[SYVELIO.Excel.ZellenName(1, 1), SYVELIO.Excel.ZellenName(1, 1)];

            // Legend rows 3 to 9 in column 3 hold seven care focuses. The cell text is the focus
            // name, and the fill colour is the key that column 1 of each data row is matched
            // against.
            m_Betreuungsschwerpunkte = new List<Betreuungsschwerpunkt>();
            for (int i = 3; i <= 9; i++)
            {
                Betreuungsschwerpunkt tmp = new Betreuungsschwerpunkt();
                excelLegendeZelle = excelLegende.Range[SYVELIO.Excel.ZellenName(i, 3), SYVELIO.Excel.ZellenName(i, 3)];
                // Zellentext reads the text of the same legend cell whose Range supplies the
                // colour on the next line.
                tmp.m_Schwerpunkt = Zellentext(excelLegende, i, 3);
                // Excel returns Interior.Color as a number in OLE byte order 0x00BBGGRR, and
                // FromOle turns it into a Color, so 255 becomes pure red. Every colour compared in
                // this method is converted the same way, which is why plain == comparisons on the
                // results work.
                tmp.m_Farbe = System.Drawing.ColorTranslator.FromOle(Convert.ToInt32(((Microsoft.Office.Interop.Excel.Range)excelLegendeZelle).Interior.Color));
                m_Betreuungsschwerpunkte.Add(tmp);
            }
            // Legend rows 18 to 20 in column 3 hold three affiliations, again keyed by fill
            // colour. Only column 4 of the data rows uses them.
            m_Zugehoerigkeiten = new List<Zugehoerigkeit>();
            
            for (int i = 18; i <= 20; i++)
            {
                Zugehoerigkeit tmp = new Zugehoerigkeit();
                excelLegendeZelle = excelLegende.Range[SYVELIO.Excel.ZellenName(i, 3), SYVELIO.Excel.ZellenName(i, 3)];
                tmp.m_Zugehoerigkeit = Zellentext(excelLegende, i, 3);
                tmp.m_Farbe = System.Drawing.ColorTranslator.FromOle(Convert.ToInt32(((Microsoft.Office.Interop.Excel.Range)excelLegendeZelle).Interior.Color));
                m_Zugehoerigkeiten.Add(tmp);
            }
            // The font colour (not the fill) of legend row 27, column 2 defines the red-text
            // marker. A data row whose building cell has this font colour gets the status "In
            // Bearbeitung".
            excelLegendeZelle = excelLegende.Range[SYVELIO.Excel.ZellenName(27, 2), SYVELIO.Excel.ZellenName(27, 2)];
            RoteSchrift = System.Drawing.ColorTranslator.FromOle(Convert.ToInt32(((Microsoft.Office.Interop.Excel.Range)excelLegendeZelle).Font.Color));
            // The fill colour of legend row 15, column 3 marks operator cells. A column-2 data
            // cell with this fill gets GEBAEUDE_BETREIBER set to FM.
            excelLegendeZelle = excelLegende.Range[SYVELIO.Excel.ZellenName(15, 3), SYVELIO.Excel.ZellenName(15, 3)];
            BetreiberFarbe = System.Drawing.ColorTranslator.FromOle(Convert.ToInt32(((Microsoft.Office.Interop.Excel.Range)excelLegendeZelle).Interior.Color));

            // Editor entries come from the header area: row 5 holds the sheet's column caption,
            // row 2 the names of whoever edited that column, and row 3 the date. One Bearbeitung
            // is created per column and per name.
            m_Bearbeitungen = new List<Bearbeitung>();
            for (int j = 1; j <= m_Spalten.Count; j++)
            {
                // m_Spalten is indexed j - 1 because Excel columns start at 1. \r\n is replaced
                // before \n because the other order would leave a stray \r from each Windows line
                // break; for example "Aa\r\nBb" becomes "Aa Bb".
                m_Spalten[j - 1].m_ExcelSpaltenName = Zellentext(excelDaten, 5, j).Replace("\r\n", " ").Replace("\n", " ").Trim();
                string str = Zellentext(excelDaten, 2, j).Trim();
                string datum = Zellentext(excelDaten, 3, j).Trim();
                List<string> l = new List<string>();
                // An empty name cell still yields one entry, with the placeholder "-" as its name.
                // That entry reaches GibIdPerson as last name "-" and is registered as a person
                // like any other name.
                if (string.IsNullOrWhiteSpace(str))
                    l.Add("-");
                else if (str.Contains("K. Berger") && str.Contains("Thomas Brandt"))
                {
                    // Known fixed groups of names are tested by substring before the generic comma
                    // rule. For those cells exactly the listed names are taken, and any other
                    // separators or text in the cell are ignored.
                    l.Add("K. Berger");
                    l.Add("Thomas Brandt");
                }
                else if (str.Contains("L.Vogt") && str.Contains("H.Brandt") && str.Contains("F.Hartmann") && str.Contains("E.Lindner"))
                {
                    l.Add("L.Vogt");
                    l.Add("H.Brandt");
                    l.Add("F.Hartmann");
                    l.Add("E.Lindner");
                }
                else if (str.Contains("G.Krause") && str.Contains("Seidel") && str.Contains("Pohl"))
                {
                    l.Add("G.Krause");
                    l.Add("Seidel");
                    l.Add("Pohl");
                }
                else if (str.Contains(","))
                {
                    // Generic rule: split at commas, then split each piece at '/'. For example
                    // "A.Aa, B.Bb/C.Cc" gives "A.Aa", " B.Bb" and "C.Cc", and the leading space is
                    // removed by the Trim calls in the name parsing below. A cell with '/' but no
                    // comma falls to the last branch and is kept whole.
                    foreach (string strTmp2 in str.Split(',').ToList())
                    {
                        if (strTmp2.Contains("/"))
                            l.AddRange(strTmp2.Split('/').ToList());
                        else
                            l.Add(strTmp2);
                    }
                }
                else
                    l.Add(str);

                foreach (string strTmp in l)
                {
                    string anrede = "";
                    string Titel = "";
                    string Vorname = "";
                    string Nachname = "";
                    string ID_PERSON = "";
                    // A name containing a dot is read as "X.Name": the text before the first dot
                    // plus "." becomes the first name, and the text after it becomes the last
                    // name. So "A.Aa" gives "A." and "Aa"; only the first two pieces are used.
                    if (strTmp.Trim().Contains("."))
                    {
                        string[] namensTeile = strTmp.Split('.');
                        Vorname = namensTeile[0].Trim()+".";
                        Nachname = namensTeile[1].Trim();
                    }
                    else if (strTmp.Trim().Contains(" "))
                    {
                        // "First Last" is split at the spaces and only the first two pieces are
                        // kept; "Aa Bb Cc" gives first name "Aa" and last name "Bb".
                        string[] namensTeile = strTmp.Split(' ');
                        Vorname = namensTeile[0].Trim();
                        Nachname = namensTeile[1].Trim();
                    }
                    else
                        Nachname = strTmp;
                    // Anrede and title are always empty for editors, so a person first met here is
                    // registered without them. A single word arrives as the last name with an
                    // empty first name.
                    ID_PERSON =GibIdPerson(anrede, Titel, Vorname, Nachname);
                    Bearbeitung bea = new Bearbeitung();
                    bea.ID_PERSON = ID_PERSON;                    
                    bea.DATUM = datum;
                    // The database column name depends only on the position j, so this chain must
                    // stay in step with the column order of the sheet and of m_Spalten. Column 25
                    // maps to an empty name.
                    if (j == 1)
                        bea.SPALTE = "ID_GEBAEUDE";
                    else if (j == 2)
                        bea.SPALTE = "BETRIEB_BEZ";
                    else if (j == 3)
                        bea.SPALTE = "BETRIEB_LEITER";
                    else if (j == 4)
                        bea.SPALTE = "BETRIEB_ING";
                    else if (j == 5)
                        bea.SPALTE = "SORTIER";
                    else if (j == 6)
                        bea.SPALTE = "BETRIEB_PLANGRUPPE_IH";
                    else if (j == 7)
                        bea.SPALTE = "T3_MELDUNG_ANLEGEN";
                    else if (j == 8)
                        bea.SPALTE = "STATUS";
                    else if (j == 9)
                        bea.SPALTE = "SM_ETE";
                    else if (j == 10)
                        bea.SPALTE = "SM_EAP";
                    else if (j == 11)
                        bea.SPALTE = "SM_EAP_VERTR";
                    else if (j == 12)
                        bea.SPALTE = "SM_EAA";
                    else if (j == 13)
                        bea.SPALTE = "SM_EAA_VERTR";
                    else if (j == 14)
                        bea.SPALTE = "EMR_WERK";
                    else if (j == 15)
                        bea.SPALTE = "EMSR_FLK";
                    else if (j == 16)
                        bea.SPALTE = "SAP_GEW";
                    else if (j == 17)
                        bea.SPALTE = "SM_EA";
                    else if (j == 18)
                        bea.SPALTE = "ELEKTR_ANLAG_VERANTW";
                    else if (j == 19)
                        bea.SPALTE = "EBS";
                    else if (j == 20)
                        bea.SPALTE = "EBH";
                    else if (j == 21)
                        bea.SPALTE = "EBA_E";
                    else if (j == 22)
                        bea.SPALTE = "ENERGIERAUM_PATEN";
                    else if (j == 23)
                        bea.SPALTE = "EUB_W";
                    else if (j == 24)
                        bea.SPALTE = "ELT_ENG";
                    else if (j == 25)
                        bea.SPALTE = "";
                    else if (j == 26)
                        bea.SPALTE = "KST";
                    else if (j == 27)
                        bea.SPALTE = "PORTFOLIO_MANAGER";
                    else if (j == 28)
                        bea.SPALTE = "OBJECT_MANAGER";
                    else if (j == 29)
                        bea.SPALTE = "SM_SPB";
                    else if (j == 30)
                        bea.SPALTE = "SAP_KNOTEN";
                    else if (j == 31)
                        bea.SPALTE = "CLUSTER";
                    else if (j == 32)
                        bea.SPALTE = "GEBAEUDEART";
                    else if (j == 33)
                        bea.SPALTE = "KOMMENTAR1";
                    else if (j == 34)
                        bea.SPALTE = "APP_MAN";
                    else if (j == 35)
                        bea.SPALTE = "KOMMENTAR2";
                    else if (j == 36)
                        bea.SPALTE = "BRANDSCHUTZ_ING";
                    else if (j == 37)
                        bea.SPALTE = "EINTEILUNG_WERK";
                    else if (j == 38)
                        bea.SPALTE = "T1_RELEVANT";
                    else if (j == 39)
                        bea.SPALTE = "DOKU_VT_APA";
                    else if (j == 40)
                        bea.SPALTE = "DOKU_VT_VERTR";
                    else if (j == 41)
                        bea.SPALTE = "DOKU_VT_ANLAG";
                    else if (j == 42)
                        bea.SPALTE = "DOKU_ELEKTRO_APA";
                    else if (j == 43)
                        bea.SPALTE = "DOKU_TGA_APA";
                    else if (j == 44)
                        bea.SPALTE = "MRE_KOORD";
                    else if (j == 45)
                        bea.SPALTE = "VIP_RAEUME";
                    // Only entries with a column name are kept, which drops every editor entry of
                    // column 25.
                    if(!string.IsNullOrWhiteSpace(bea.SPALTE))
                        m_Bearbeitungen.Add(bea);

                }
            }

            // Data rows run from m_ZeileDaten up to the row count of the sheet's UsedRange. Every
            // row in that span becomes one Datensatz, even when all its cells are empty.
            for (int i = m_ZeileDaten; i <= excelDaten.UsedRange.Rows.Count; i++)
            {
                Datensatz tmp = new Datensatz();
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "\t----------------------------------------------------------------------");
                for (int j = 1; j <= m_Spalten.Count; j++)
                {
                    // Each cell is read twice: Zellentext supplies the text, and the Range object
                    // supplies the colours that the text alone does not carry.
                    excelZelle = excelDaten.Range[SYVELIO.Excel.ZellenName(i, j), SYVELIO.Excel.ZellenName(i, j)];
                    string ZellenText = Zellentext(excelDaten, i, j);
                    // The fill colour is taken for every cell, but only columns 1, 2 and 4 compare
                    // it with the legend colours.
                    System.Drawing.Color farbeAktuelleZelle = System.Drawing.ColorTranslator.FromOle(Convert.ToInt32(((Microsoft.Office.Interop.Excel.Range)excelZelle).Interior.Color));
                    if (j == 1)
                    {
                        // Column 1 is the building cell; it sets the building link, the red-text
                        // status and the care focus of the row.
                        ZellenText = ZellenText.Trim();
                        tmp.GEBAEUDE = ZellenText;
                        #region GEBAEUDE_BETREUUNGSSCHWERPUNKT ermitteln
                        // Each known building in m_Gebaeude is tested with three rules in order.
                        // An exact case-insensitive match on the building number, or a match on
                        // the first word, stops the search. A mere substring match does not stop
                        // it, so a later building that also appears in the text overwrites the
                        // earlier one. For example, "B12 Nord" with number "B12" matches on the
                        // first word and gives GEBAEUDETEIL "Nord".
                        foreach (Gebaeude g in m_Gebaeude)
                        {
                            if (ZellenText.ToUpper().Trim()==g.GEBAEUDENR.ToUpper().Trim())
                            {
                                tmp.ID_GEBAEUDE = g.ID;
                                tmp.GEBAEUDETEIL = "";
                                // LIEGENSCHAFT is set to one fixed site name for every matched
                                // building, and rows without a match leave it unset.
                                tmp.LIEGENSCHAFT = "Darmstadt";
                                break;
                            }
                            else if (ZellenText.Contains(" ") && ZellenText.Split(' ')[0].ToUpper().Trim() == g.GEBAEUDENR.ToUpper().Trim())
                            {
                                if (ZellenText.Split(' ')[0].ToUpper().Trim() == g.GEBAEUDENR.ToUpper().Trim())
                                {
                                    tmp.ID_GEBAEUDE = g.ID;
                                    tmp.GEBAEUDETEIL= ZellenText.Replace(g.GEBAEUDENR, "").Trim();
                                    tmp.LIEGENSCHAFT = "Darmstadt";
                                    break;
                                }
                            }
                            else if (ZellenText.ToUpper().Contains(g.GEBAEUDENR.ToUpper()))
                            {
                                tmp.ID_GEBAEUDE = g.ID;
                                // The part is what remains after removing the building number
                                // (also with a following comma) and every '/'. For example,
                                // "B12/B13" matched on "B12" leaves "B13". If "B13" also appears
                                // later in the list, its substring match replaces the ID and
                                // leaves "B12" as the part.
                                tmp.GEBAEUDETEIL = ZellenText.Replace(g.GEBAEUDENR + ",", "").Replace(g.GEBAEUDENR, "").Replace("/", "").Trim();
                                tmp.LIEGENSCHAFT = "Darmstadt";
                        }
    }
                        // When no building matched and no part was set, the whole cell text is
                        // kept as GEBAEUDETEIL, so the row still carries its location.
                        if (string.IsNullOrWhiteSpace(tmp.ID_GEBAEUDE) && string.IsNullOrWhiteSpace(tmp.GEBAEUDETEIL))
                            tmp.GEBAEUDETEIL = tmp.GEBAEUDE;
                        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "\t" + m_Spalten[j - 1].m_DBSpaltenName + ":\t" + ZellenText);
                        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "\tID_GEBAEUDE:\t" + tmp.ID_GEBAEUDE);
                        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "\tGEBAEUDETEIL:\t" + tmp.GEBAEUDETEIL);
                        #endregion
                        #region ROTE SCHRIFT = IN BEARBEITUNG
                        // This status is set while reading column 1, before column 8 is reached.
                        // Column 8 then appends its own text instead of overwriting this value.
                        if (System.Drawing.ColorTranslator.FromOle(Convert.ToInt32(((Microsoft.Office.Interop.Excel.Range)excelZelle).Font.Color)) == RoteSchrift)
                            tmp.STATUS = "In Bearbeitung";
                        #endregion                       
                        #region GEBAEUDE_BETREUUNGSSCHWERPUNKT
                        // The first legend focus whose fill colour equals the cell's fill wins; a
                        // fill with no legend match leaves the focus unset.
                        foreach (Betreuungsschwerpunkt s in m_Betreuungsschwerpunkte)
                        {
                            if (s.m_Farbe== farbeAktuelleZelle)
                            {
                                tmp.GEBAEUDE_BETREUUNGSSCHWERPUNKT = s.m_Schwerpunkt;
                                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "\tGEBAEUDE_BETREUUNGSSCHWERPUNKT:\t" + s.m_Schwerpunkt);
                                break;
                            }
                        }
                        #endregion
                    }
                    #region Spalte 2
                    else if (j == 2)
                    {
                        // Column 2 holds the operation name. For a list of known texts, a
                        // bracketed room or area note is moved into BETRIEB_BEZ_BEMERKUNG and cut
                        // out of the name. Remark and operator flag are reset first, and the first
                        // matching branch wins. Text that is not in the list keeps its full
                        // content as the name; for example "Halle (TAR)" gives name "Halle" and
                        // remark "TAR".
                        tmp.BETRIEB_BEZ = ZellenText;
                        tmp.BETRIEB_BEZ_BEMERKUNG = "";
                        tmp.GEBAEUDE_BETREIBER = "";
                        
                        // Some notes are matched in pieces with separate Contains calls. Whatever
                        // stands between the pieces in the cell is not checked, and it stays in
                        // the name after the pieces are removed; only outer whitespace is trimmed.
                        if (ZellenText.Contains("(OLED, nur Räume 1253, 1255,") && ZellenText.Contains("1256, 1257, 1258, 1259, 1260, 1263,") && ZellenText.Contains("1264, 1265, 1266, 1270)"))
                        {
                            tmp.BETRIEB_BEZ_BEMERKUNG = "OLED, nur Räume 1253, 1255,1256, 1257, 1258, 1259, 1260, 1263,1264, 1265, 1266, 1270";
                            tmp.BETRIEB_BEZ = ZellenText.Replace("(OLED, nur Räume 1253, 1255,", "").Replace("1256, 1257, 1258, 1259, 1260, 1263,", "").Replace("1264, 1265, 1266, 1270)", "").Trim();
                        }
                        else if (ZellenText.Contains("(nur Räume 1230, 1233, 1240, 1243") && ZellenText.Contains("LC-Single-Filling)"))
                        {
                            tmp.BETRIEB_BEZ_BEMERKUNG = "nur Räume 1230, 1233, 1240, 1243 LC-Single-Filling";
                            tmp.BETRIEB_BEZ = ZellenText.Replace("(nur Räume 1230, 1233, 1240, 1243", "").Replace("LC-Single-Filling)", "").Trim();
                        }
                        else if (ZellenText.Contains("(Laborräume 6310, 7310)"))
                        {
                            tmp.BETRIEB_BEZ_BEMERKUNG = "Laborräume 6310, 7310";
                            tmp.BETRIEB_BEZ = ZellenText.Replace("(Laborräume 6310, 7310)", "").Trim();
                        }
                        else if (ZellenText.Contains("(Raum 205a, 207, 209, 211, 213)"))
                        {
                            tmp.BETRIEB_BEZ_BEMERKUNG = "Raum 205a, 207, 209, 211, 213";
                            tmp.BETRIEB_BEZ = ZellenText.Replace("(Raum 205a, 207, 209, 211, 213)", "").Trim();
                        }
                        else if (ZellenText.Contains("(Raum 212, 214, 215, 219, 220, 221)"))
                        {
                            tmp.BETRIEB_BEZ_BEMERKUNG = "Raum 212, 214, 215, 219, 220, 221";
                            tmp.BETRIEB_BEZ = ZellenText.Replace("(Raum 212, 214, 215, 219, 220, 221)", "").Trim();
                        }
                        else if (ZellenText.Contains("(Raum 101/106)"))
                        {
                            tmp.BETRIEB_BEZ_BEMERKUNG = "Raum 101/106";
                            tmp.BETRIEB_BEZ = ZellenText.Replace("(Raum 101/106)", "").Trim();
                        }
                        else if (ZellenText.Contains("(Lagerräume 3. OG)"))
                        {
                            tmp.BETRIEB_BEZ_BEMERKUNG = "Lagerräume 3. OG";
                            tmp.BETRIEB_BEZ = ZellenText.Replace("(Lagerräume 3. OG)", "").Trim();
                        }
                        else if (ZellenText.Contains("(Räume 105, 105a, 105b,") && ZellenText.Contains("108, 108a, 204, 208, 209)"))
                        {
                            tmp.BETRIEB_BEZ_BEMERKUNG = "Räume 105, 105a, 105b, 108, 108a, 204, 208, 209";
                            tmp.BETRIEB_BEZ = ZellenText.Replace("(Räume 105, 105a, 105b,", "").Replace("108, 108a, 204, 208, 209)", "").Trim();
                        }
                        else if (ZellenText.Contains("(109, 104, 103, 102, 101, 114)"))
                        {
                            tmp.BETRIEB_BEZ_BEMERKUNG = "109, 104, 103, 102, 101, 114";
                            tmp.BETRIEB_BEZ = ZellenText.Replace("(109, 104, 103, 102, 101, 114)", "").Trim();
                        }
                        else if (ZellenText.Contains("(Werkstatt 104, 104a, 104b)"))
                        {
                            tmp.BETRIEB_BEZ_BEMERKUNG = "Werkstatt 104, 104a, 104b";
                            tmp.BETRIEB_BEZ = ZellenText.Replace("(Werkstatt 104, 104a, 104b)", "").Trim();
                        }
                        else if (ZellenText.Contains("106/107/108/208/309/306/308"))
                        {
                            // This note and the next are matched and removed without brackets, so
                            // only the room-number sequence itself is cut from the name.
                            tmp.BETRIEB_BEZ_BEMERKUNG = "106/107/108/208/309/306/308";
                            tmp.BETRIEB_BEZ = ZellenText.Replace("106/107/108/208/309/306/308", "").Trim();
                        }
                        else if (ZellenText.Contains("120/121/125/130/131"))
                        {
                            tmp.BETRIEB_BEZ_BEMERKUNG = "120/121/125/130/131";
                            tmp.BETRIEB_BEZ = ZellenText.Replace("120/121/125/130/131", "").Trim();
                        }
                        else if (ZellenText.Contains("(E-Raum Tanklager N24)"))
                        {
                            tmp.BETRIEB_BEZ_BEMERKUNG = "E-Raum Tanklager N24";
                            tmp.BETRIEB_BEZ = ZellenText.Replace("(E-Raum Tanklager N24)", "").Trim();
                        }
                        else if (ZellenText.Contains("(Öl-/K3-Wäscher Raum 999S)"))
                        {
                            tmp.BETRIEB_BEZ_BEMERKUNG = "Öl-/K3-Wäscher Raum 999S";
                            tmp.BETRIEB_BEZ = ZellenText.Replace("(Öl-/K3-Wäscher Raum 999S)", "").Trim();
                        }
                        else if (ZellenText.Contains("(Wasserstoffbündel/Lagercontainer)"))
                        {
                            tmp.BETRIEB_BEZ_BEMERKUNG = "Wasserstoffbündel/Lagercontainer";
                            tmp.BETRIEB_BEZ = ZellenText.Replace("(Wasserstoffbündel/Lagercontainer)", "").Trim();
                        }
                        else if (ZellenText.Contains("(Labore)") && ZellenText.Contains("319/321/323/419/519/525"))
                        {
                            // Unlike the other branches, this remark keeps the bracketed word as
                            // part of its text.
                            tmp.BETRIEB_BEZ_BEMERKUNG = "(Labore) 319/321/323/419/519/525";
                            tmp.BETRIEB_BEZ = ZellenText.Replace("(Labore)", "").Replace("319/321/323/419/519/525", "").Trim();
                        }
                        else if (ZellenText.Contains("(TAR)"))
                        {
                            tmp.BETRIEB_BEZ_BEMERKUNG = "TAR";
                            tmp.BETRIEB_BEZ = ZellenText.Replace("(TAR)", "").Trim();
                        }
                        else if (ZellenText.Contains("(Contiflex)"))
                        {
                            tmp.BETRIEB_BEZ_BEMERKUNG = "Contiflex";
                            tmp.BETRIEB_BEZ = ZellenText.Replace("(Contiflex)", "").Trim();
                        }
                        else if (ZellenText.Contains("(OLED)"))
                        {
                            tmp.BETRIEB_BEZ_BEMERKUNG = "OLED";
                            tmp.BETRIEB_BEZ = ZellenText.Replace("(OLED)", "").Trim();
                        }
                        else if (ZellenText.Contains("(Bereitstellungscontainer)"))
                        {
                            tmp.BETRIEB_BEZ_BEMERKUNG = "Bereitstellungscontainer";
                            tmp.BETRIEB_BEZ = ZellenText.Replace("(Bereitstellungscontainer)", "").Trim();
                        }
                        else if (ZellenText.Contains("(Raum 102)"))
                        {
                            tmp.BETRIEB_BEZ_BEMERKUNG = "Raum 102";
                            tmp.BETRIEB_BEZ = ZellenText.Replace("(Raum 102)", "").Trim();
                        }
                        else if (ZellenText.Contains("(Wärme- und Kühlcontainer)"))
                        {
                            tmp.BETRIEB_BEZ_BEMERKUNG = "Wärme- und Kühlcontainer";
                            tmp.BETRIEB_BEZ = ZellenText.Replace("(Wärme- und Kühlcontainer)", "").Trim();
                        }
                        // The operator flag depends only on the fill colour and is independent of
                        // the remark handling above.
                        if(farbeAktuelleZelle== BetreiberFarbe)
                            tmp.GEBAEUDE_BETREIBER = "FM";
                    }
                    #endregion
                    #region Betriebsleiter/Betreuer
                    else if (j == 3)
                    {
                        // Role columns keep the raw cell text on the row and also add one Betreuer
                        // per name found, tagged with the database column name as its
                        // qualification.
                        tmp.BETRIEB_LEITER = ZellenText;
                        tmp.m_Betreuer.AddRange(ErmittleBetreuer(j, ZellenText, "BETRIEB_LEITER"));
                    }
                    #endregion
                    #region BETRIEB_ING anhand der Bedeutung ermitteln, da im Sheet Farbe hinterlegt                    
                    else if (j == 4)
                    {
                        // Column 4 is the only column whose fill colour selects an affiliation.
                        // The first legend affiliation with the same fill is passed on to each
                        // Betreuer of the cell, or an empty string when none matches.
                        string Zugehoerigkeit = "";
                        foreach (var z in m_Zugehoerigkeiten)
                        {
                            if (z.m_Farbe == farbeAktuelleZelle)
                            {
                                Zugehoerigkeit = z.m_Zugehoerigkeit;
                                break;
                            }
                        }
                        tmp.BETRIEB_ING = ZellenText;
                        tmp.m_Betreuer.AddRange(ErmittleBetreuer(j, ZellenText, "BETRIEB_ING",Zugehoerigkeit));
                    }
                    #endregion
                    else if (j == 5) tmp.SORTIER = ZellenText;
                    else if (j == 6) tmp.BETRIEB_PLANGRUPPE_IH = ZellenText;
                    else if (j == 7) tmp.T3_MELDUNG_ANLEGEN = ZellenText;
                    else if (j == 8)
                    {
                        // Combines the red-text status from column 1 with this column's text. For
                        // example, status "In Bearbeitung" and cell "offen" give "In Bearbeitung;
                        // offen", and an empty cell leaves "In Bearbeitung" unchanged. Without a
                        // red-text status, the cell text is taken as it is.
                        if(!string.IsNullOrWhiteSpace(tmp.STATUS))
                        {
                            string Status = tmp.STATUS;
                            if (!string.IsNullOrWhiteSpace(ZellenText))
                                Status += "; " + ZellenText;
                            tmp.STATUS = Status;
                            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "\t" + m_Spalten[j - 1].m_DBSpaltenName + ":\t" + tmp.STATUS);
                        }
                        else
                        {
                            tmp.STATUS = ZellenText;
                            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "\t" + m_Spalten[j - 1].m_DBSpaltenName + ":\t" + ZellenText);
                        }
                    }
                    else if (j == 9)
                    {
                        tmp.SM_ETE = ZellenText;
                        tmp.m_Betreuer.AddRange(ErmittleBetreuer(j, ZellenText, "SM_ETE"));
                    }
                    else if (j == 10)
                    {
                        tmp.SM_EAP = ZellenText;
                        tmp.m_Betreuer.AddRange(ErmittleBetreuer(j, ZellenText, "SM_EAP"));
                    }
                    else if (j == 11)
                    {
                        tmp.SM_EAP_VERTR = ZellenText;
                        tmp.m_Betreuer.AddRange(ErmittleBetreuer(j, ZellenText, "SM_EAP_VERTR"));
                    }
                    else if (j == 12)
                    {
                        tmp.SM_EAA = ZellenText;
                        tmp.m_Betreuer.AddRange(ErmittleBetreuer(j, ZellenText, "SM_EAA"));
                    }
                    else if (j == 13)
                    {
                        tmp.SM_EAA_VERTR = ZellenText;
                        tmp.m_Betreuer.AddRange(ErmittleBetreuer(j, ZellenText, "SM_EAA_VERTR"));
                    }
                    else if (j == 14)
                    {
                        // EMR_WERK is stored as text only. No Betreuer are built from it, so names
                        // in this column never set person flags.
                        tmp.EMR_WERK = ZellenText;
                    }
                    else if (j == 15)
                    {
                        tmp.EMSR_FLK = ZellenText;
                        tmp.m_Betreuer.AddRange(ErmittleBetreuer(j, ZellenText, "EMSR_FLK"));
                    }
                    else if (j == 16) tmp.SAP_GEW = ZellenText;
                    else if (j == 17)
                    {
                        tmp.SM_EA = ZellenText;
                        tmp.m_Betreuer.AddRange(ErmittleBetreuer(j, ZellenText, "SM_EA"));
                    }
                    else if (j == 18)
                    {
                        tmp.ELEKTR_ANLAG_VERANTW = ZellenText;
                        tmp.m_Betreuer.AddRange(ErmittleBetreuer(j, ZellenText, "ELEKTR_ANLAG_VERANTW"));
                    }
                    else if (j == 19)
                    {
                        tmp.EBS = ZellenText;
                        tmp.m_Betreuer.AddRange(ErmittleBetreuer(j, ZellenText, "EBS"));
                    }
                    else if (j == 20)
                    {
                        tmp.EBH = ZellenText;
                        tmp.m_Betreuer.AddRange(ErmittleBetreuer(j, ZellenText, "EBH"));
                    }
                    else if (j == 21)
                    {
                        tmp.EBA_E = ZellenText;
                        tmp.m_Betreuer.AddRange(ErmittleBetreuer(j, ZellenText, "EBA_E"));
                    }
                    else if (j == 22)
                    {
                        // ENERGIERAUM_PATEN and EUB_W are text-only as well, so no persons are
                        // registered from these cells.
                        tmp.ENERGIERAUM_PATEN = ZellenText;
                    }
                    else if (j == 23)
                    {
                        tmp.EUB_W = ZellenText;
                    }
                    else if (j == 24)
                    {
                        tmp.ELT_ENG = ZellenText;
                        tmp.m_Betreuer.AddRange(ErmittleBetreuer(j, ZellenText, "ELT_ENG"));
                    }
                    else if (j == 25)
                    {
                        //WICHTIG: Keine Daten in DB eintragen, Platzhalter-Spalte aus Datenstand Betreuungsliste
                    }
                    else if (j == 26) tmp.KST = ZellenText;
                    else if (j == 27)
                    {
                        // The remaining role columns follow the same pattern. Each qualification
                        // string passed to ErmittleBetreuer needs a matching branch in the final
                        // flagging loop, or its holders get no flag.
                        tmp.PORTFOLIO_MANAGER = ZellenText;
                        tmp.m_Betreuer.AddRange(ErmittleBetreuer(j, ZellenText, "PORTFOLIO_MANAGER"));
                    }
                    else if (j == 28)
                    {
                        tmp.OBJECT_MANAGER = ZellenText;
                        tmp.m_Betreuer.AddRange(ErmittleBetreuer(j, ZellenText, "OBJECT_MANAGER"));
                    }
                    else if (j == 29)
                    {
                        tmp.SM_SPB = ZellenText;
                        tmp.m_Betreuer.AddRange(ErmittleBetreuer(j, ZellenText, "SM_SPB"));
                    }
                    else if (j == 30) tmp.SAP_KNOTEN = ZellenText;
                    else if (j == 31) tmp.CLUSTER = ZellenText;
                    else if (j == 32) tmp.GEBAEUDEART = ZellenText;
                    else if (j == 33) tmp.KOMMENTAR1 = ZellenText;
                    else if (j == 34)
                    {
                        tmp.APP_MAN = ZellenText;
                        tmp.m_Betreuer.AddRange(ErmittleBetreuer(j, ZellenText, "APP_MAN"));
                    }
                    else if (j == 35) tmp.KOMMENTAR2 = ZellenText;
                    else if (j == 36)
                    {
                        tmp.BRANDSCHUTZ_ING = ZellenText;
                        tmp.m_Betreuer.AddRange(ErmittleBetreuer(j, ZellenText, "BRANDSCHUTZ_ING"));
                    }
                    else if (j == 37) tmp.EINTEILUNG_WERK = ZellenText;
                    else if (j == 38) tmp.T1_RELEVANT = ZellenText;
                    else if (j == 39)
                    {
                        tmp.DOKU_VT_APA = ZellenText;
                        tmp.m_Betreuer.AddRange(ErmittleBetreuer(j, ZellenText, "DOKU_VT_APA"));
                    }
                    else if (j == 40)
                    {
                        tmp.DOKU_VT_VERTR = ZellenText;
                        tmp.m_Betreuer.AddRange(ErmittleBetreuer(j, ZellenText, "DOKU_VT_VERTR"));
                    }
                    else if (j == 41) tmp.DOKU_VT_ANLAG = ZellenText;
                    else if (j == 42)
                    {
                        tmp.DOKU_ELEKTRO_APA = ZellenText;
                        tmp.m_Betreuer.AddRange(ErmittleBetreuer(j, ZellenText, "DOKU_ELEKTRO_APA"));
                    }
                    else if (j == 43)
                    {
                        tmp.DOKU_TGA_APA = ZellenText;
                        tmp.m_Betreuer.AddRange(ErmittleBetreuer(j, ZellenText, "DOKU_TGA_APA"));
                    }
                    else if (j == 44)
                    {
                        tmp.MRE_KOORD = ZellenText;
                        tmp.m_Betreuer.AddRange(ErmittleBetreuer(j, ZellenText, "MRE_KOORD"));
                    }
                    else if (j == 45) tmp.VIP_RAEUME = ZellenText;

                    // Columns 1 and 8 already logged their processed values above; every other
                    // column logs its raw cell text here.
                    if (j != 1 && j != 8)
                        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "\t" + m_Spalten[j - 1].m_DBSpaltenName + ":\t" + ZellenText);
                }
                // The row is added even when no building matched; ID_GEBAEUDE then stays unset and
                // GEBAEUDETEIL carries the cell text.
                m_Datensaetze.Add(tmp);
            }

            #region VERSIONEN
            {
                // The version sheet has a header in row 1. From row 2 on, columns 1 to 5 hold the
                // version, date, author, change text and the people the change was agreed with,
                // and one sheet row can yield several Version entries.
                m_Versionen = new List<Version>();
                // nr numbers the Version entries across all rows from 1 upward. It is incremented
                // after each entry, so NUMMER stays unique and without gaps even when one sheet
                // row yields several entries.
                int nr = 1;
                for (int i = 2; i <= excelTmp.UsedRange.Rows.Count; i++)
                {
                    // Each field is trimmed, so the special-row checks below compare values
                    // without surrounding spaces.
                    string version = Zellentext(excelTmp, i, 1).Trim();
                    string datum = Zellentext(excelTmp, i, 2).Trim();
                    string autoer = Zellentext(excelTmp, i, 3).Trim();
                    string aenderung = Zellentext(excelTmp, i, 4).Trim();
                    string Absprache = Zellentext(excelTmp, i, 5).Trim();
                    // The author cell is passed whole as the last name with an empty first name.
                    // It therefore only matches persons registered with an empty first name;
                    // otherwise a new person is created.
                    string ID_AUTOR = GibIdPerson("", "", "", autoer);
                    string ID_ABSPRACHE = "";

                    List<string> lAenderung = new List<string>();
                    List<string> lAbsprache = new List<string>();

                    // Three sheet rows are recognised by row number together with their version,
                    // date and author text. For them, the change and agreement cells are ignored
                    // and two or three fixed entries are written instead. If any of the four
                    // checks fails, for example because rows were inserted above, the row falls
                    // through to the generic parsing below.
                    if (i == 90 && version == "18" && datum == "24.07.2017" && autoer == "Winterberg")
                    {
                        aenderung = "Anpassung Weitere Infos anhand Liste von Jonas Falkner (per Mail)";
                        ID_ABSPRACHE = GibIdPerson("", "", "Jonas", "Falke");
                        Version v = new Version();
                        v.NUMMER = nr;
                        v.VERSION = version;
                        v.DATUM = datum;
                        v.ID_PERSON_AENDERUNG = ID_AUTOR;
                        v.AENDERUNGEN = aenderung;
                        v.ID_PERSON_ABSPRACHE = ID_ABSPRACHE;
                        nr++;
                        m_Versionen.Add(v);
                        aenderung = "Elektrozuständigkeit aktualisiert LS-OII-1 bis 8";
                        ID_ABSPRACHE = GibIdPerson("", "", "Dominik", "Rausch");
                        Version v2 = new Version();
                        v2.NUMMER = nr;
                        v2.VERSION = version;
                        v2.DATUM = datum;
                        v2.ID_PERSON_AENDERUNG = ID_AUTOR;
                        v2.AENDERUNGEN = aenderung;
                        v2.ID_PERSON_ABSPRACHE = ID_ABSPRACHE;
                        nr++;
                        m_Versionen.Add(v2);
                    }
                    else if (i == 106 && version == "20" && datum == "09.04.2018" && autoer == "Winterberg")
                    {
                        aenderung = "T24-T27 Baubetreuer Oliver Stahl.";
                        ID_ABSPRACHE = GibIdPerson("", "", "N.", "Petrow");
                        Version v = new Version();
                        v.NUMMER = nr;
                        v.VERSION = version;
                        v.DATUM = datum;
                        v.ID_PERSON_AENDERUNG = ID_AUTOR;
                        v.AENDERUNGEN = aenderung;
                        v.ID_PERSON_ABSPRACHE = ID_ABSPRACHE;
                        nr++;
                        m_Versionen.Add(v);
                        aenderung = "FM- Manager angepasst nach Liste von Herr Kessler nach Email von Frau Moretti";
                        ID_ABSPRACHE = GibIdPerson("", "", "T.", "Kessler");
                        Version v2 = new Version();
                        v2.NUMMER = nr;
                        v2.VERSION = version;
                        v2.DATUM = datum;
                        v2.ID_PERSON_AENDERUNG = ID_AUTOR;
                        v2.AENDERUNGEN = aenderung;
                        v2.ID_PERSON_ABSPRACHE = ID_ABSPRACHE;
                        nr++;
                        m_Versionen.Add(v2);
                        aenderung = "Betriebsleiterin Frau Ulbrich für V60-V63,V65 und V70 eingetragen nach Email von Hr. Nowak";
                        ID_ABSPRACHE = GibIdPerson("", "Dr.", "", "Nowak");
                        Version v3 = new Version();
                        v3.NUMMER = nr;
                        v3.VERSION = version;
                        v3.DATUM = datum;
                        v3.ID_PERSON_AENDERUNG = ID_AUTOR;
                        v3.AENDERUNGEN = aenderung;
                        v3.ID_PERSON_ABSPRACHE = ID_ABSPRACHE;
                        nr++;
                        m_Versionen.Add(v3);
                    }
                    else if (i == 107 && version == "20" && datum == "16.04.2018" && autoer == "Winterberg")
                    {
                        aenderung = "Aktualisierung der Betreuungsliste in Bezug auf Tiefbau/CFD - Benennung von Repräsentanten des Tiefbaus für Gebäude/Flächen";
                        ID_ABSPRACHE = GibIdPerson("", "", "N.", "Petrow");
                        Version v = new Version();
                        v.NUMMER = nr;
                        v.VERSION = version;
                        v.DATUM = datum;
                        v.ID_PERSON_AENDERUNG = ID_AUTOR;
                        v.AENDERUNGEN = aenderung;
                        v.ID_PERSON_ABSPRACHE = ID_ABSPRACHE;
                        nr++;
                        m_Versionen.Add(v);
                        aenderung = "Änderungen Spalte Q Gebäudeausrüstung/TGA Ingeneure";
                        ID_ABSPRACHE = GibIdPerson("", "", "Paul", "Ferreira");
                        Version v2 = new Version();
                        v2.NUMMER = nr;
                        v2.VERSION = version;
                        v2.DATUM = datum;
                        v2.ID_PERSON_AENDERUNG = ID_AUTOR;
                        v2.AENDERUNGEN = aenderung;
                        v2.ID_PERSON_ABSPRACHE = ID_ABSPRACHE;
                        nr++;
                        m_Versionen.Add(v2);
                        aenderung = "Änderung Objektbetreuer A20+A31";
                        ID_ABSPRACHE = GibIdPerson("", "", "", "Heuer");
                        Version v3 = new Version();
                        v3.NUMMER = nr;
                        v3.VERSION = version;
                        v3.DATUM = datum;
                        v3.ID_PERSON_AENDERUNG = ID_AUTOR;
                        v3.AENDERUNGEN = aenderung;
                        v3.ID_PERSON_ABSPRACHE = ID_ABSPRACHE;
                        nr++;
                        m_Versionen.Add(v3);
                    }
                    else
                    {
                        // Generic case: the agreement cell is split by the first separator kind
                        // found, checked in the order line break, '+', '/', and only one kind is
                        // used per cell; "A.Aa + B.Bb" gives "A.Aa" and "B.Bb". An empty cell
                        // gives one empty entry, which still produces one Version with an empty
                        // agreement ID. A cell of only blank lines gives no entries, so that row
                        // adds no Version.
                        if (Absprache.Contains('\n'))
                        {
                            foreach (string strTmp in Absprache.Split('\n'))
                            {
                                if (!string.IsNullOrWhiteSpace(strTmp))
                                {
                                    // One specific line holding two names joined by " / " is split
                                    // into both names; every other line is kept whole, even when
                                    // it contains '/'.
                                    if (strTmp.Trim() == "W.Engel / S.Mohr")
                                    {
                                        lAbsprache.Add("W.Engel");
                                        lAbsprache.Add("S.Mohr");
                                    }
                                    else
                                        lAbsprache.Add(strTmp.Trim());
                                }
                            }
                        }
                        else if (Absprache.Contains('+'))
                        {
                            foreach (string strTmp in Absprache.Split('+'))
                            {
                                if (!string.IsNullOrWhiteSpace(strTmp))
                                {
                                    lAbsprache.Add(strTmp.Trim());
                                }
                            }
                        }
                        else if (Absprache.Contains('/'))
                        {
                            foreach (string strTmp in Absprache.Split('/'))
                            {
                                if (!string.IsNullOrWhiteSpace(strTmp))
                                {
                                    lAbsprache.Add(strTmp.Trim());
                                }
                            }
                        }
                        else
                            lAbsprache.Add(Absprache.Trim());


                        // A multi-line change text yields one entry per line; otherwise the whole
                        // text is one entry, even when it is empty. lAenderung therefore always
                        // has at least one element, and index 0 is always valid.
                        if (aenderung.Contains('\n'))
                            lAenderung.AddRange(aenderung.Split('\n').ToList());
                        else
                            lAenderung.Add(aenderung);

                        int zaehlerAenderung = 0;
                        foreach (string strTmp in lAbsprache)
                        {
                            string anrede = "";
                            string Titel = "";
                            string Vorname = "";
                            string Nachname = "";
                            ID_ABSPRACHE="";
                            // Four exact "Surname X." strings are mapped first because the dot
                            // rule below would split them differently: "Aa B." would give first
                            // name "Aa B." and an empty last name.
                            if (strTmp.Trim() == "Rausch D.")
                            {
                                Nachname = "Rausch";
                                Vorname = "D.";
                            }
                            else if (strTmp.Trim() == "Kessler T.")
                            {
                                Nachname = "Kessler";
                                Vorname = "T.";
                            }
                            else if (strTmp.Trim() == "Schubert V.")
                            {
                                Nachname = "Schubert";
                                Vorname = "V.";
                            }
                            else if (strTmp.Trim() == "Wolf I.")
                            {
                                Nachname = "Wolf";
                                Vorname = "I.";
                            }
                            else if (strTmp.Trim().Contains(","))
                            {
                                // "Last, First" is split at the comma. This test comes before the
                                // dot rule, so "Aa, B." gives last name "Aa" and first name "B.".
                                string[] namensTeile = strTmp.Split(',');
                                Nachname = namensTeile[0].Trim();
                                Vorname = namensTeile[1].Trim();
                            }
                            else if (strTmp.Trim().Contains("."))
                            {
                                string[] namensTeile = strTmp.Split('.');
                                Vorname = namensTeile[0].Trim()+".";
                                Nachname = namensTeile[1].Trim();
                            }
                            else if (strTmp.Trim().Contains(" "))
                            {
                                string[] namensTeile = strTmp.Split(' ');
                                Vorname = namensTeile[0].Trim();
                                Nachname = namensTeile[1].Trim();
                            }
                            else
                                Nachname = strTmp.Trim();
                            // A "Dr." left in the last name is moved to the title. The title only
                            // takes effect when GibIdPerson creates a new person.
                            if (Nachname.Contains("Dr."))
                            {
                                Titel = "Dr.";
                                Nachname = Nachname.Replace(Titel,"").Trim();
                            }
                            // A blank entry creates no person and leaves the agreement ID empty.
                            if (!string.IsNullOrWhiteSpace(strTmp))
                            {
                                ID_ABSPRACHE = GibIdPerson(anrede, Titel, Vorname, Nachname);
                            }
                            Version v2 = new Version();
                            v2.NUMMER = nr;
                            v2.VERSION = version;
                            v2.DATUM = datum;
                            v2.ID_PERSON_AENDERUNG = ID_AUTOR;
                            v2.AENDERUNGEN = lAenderung[zaehlerAenderung];

                            v2.ID_PERSON_ABSPRACHE = ID_ABSPRACHE;
                            nr++;
                            zaehlerAenderung++;
                            if (zaehlerAenderung > lAenderung.Count - 1)
                                zaehlerAenderung = lAenderung.Count - 1;

                            m_Versionen.Add(v2);
                        }
                    }
                }

                // Final pass: with all lists filled, every registered person is flagged "1" for
                // being a column editor, a version author, or the holder of any role found in the
                // rows. Flags are only ever set and never cleared, which works because m_Personen
                // was emptied at the start. Matching is by ID_GUID, so all lists must have taken
                // their IDs from GibIdPerson in this run.
                foreach (Person p in m_Personen)
                {
                    foreach (Bearbeitung b in m_Bearbeitungen)
                    {
                        if (p.ID_GUID == b.ID_PERSON)
                            p.BEARBEITER = "1";
                    }

                    // Only authors are flagged here; the people in ID_PERSON_ABSPRACHE get no flag
                    // from this loop.
                    foreach (Version v in m_Versionen)
                    {
                        if (p.ID_GUID == v.ID_PERSON_AENDERUNG)
                            p.VERSIONIERUNG = "1";
                    }
                    // Each of the 24 qualification strings passed to ErmittleBetreuer has its own
                    // branch below, and a qualification without a branch sets nothing.
                    foreach (Betreuer b in m_AlleBetreuer)
                    {
                        if (p.ID_GUID == b.ID_PERSON)
                        {
                            if (b.QUALIFIKATION == "BETRIEB_LEITER")
                                p.BETRIEB_LEITER = "1";
                            else if(b.QUALIFIKATION == "BETRIEB_ING")
                                p.BETRIEB_ING = "1";
                            else if(b.QUALIFIKATION == "SM_ETE")
                                p.SM_ETE = "1";
                            else if(b.QUALIFIKATION == "SM_EAP")
                                p.SM_EAP = "1";
                            else if(b.QUALIFIKATION == "SM_EAP_VERTR")
                                p.SM_EAP_VERTR = "1";
                            else if(b.QUALIFIKATION == "SM_EAA")
                                p.SM_EAA = "1";
                            else if(b.QUALIFIKATION == "SM_EAA_VERTR")
                                p.SM_EAA_VERTR = "1";
                            else if(b.QUALIFIKATION == "EMSR_FLK")
                                p.EMSR_FLK = "1";
                            else if(b.QUALIFIKATION == "SM_EA")
                                p.SM_EA = "1";
                            else if(b.QUALIFIKATION == "ELEKTR_ANLAG_VERANTW")
                                p.ELEKTR_ANLAG_VERANTW = "1";
                            else if(b.QUALIFIKATION == "EBS")
                                p.EBS = "1";
                            else if(b.QUALIFIKATION == "EBH")
                                p.EBH = "1";
                            else if(b.QUALIFIKATION == "EBA_E")
                                p.EBA_E = "1";
                            else if(b.QUALIFIKATION == "ELT_ENG")
                                p.ELT_ENG = "1";
                            else if(b.QUALIFIKATION == "PORTFOLIO_MANAGER")
                                p.PORTFOLIO_MANAGER = "1";
                            else if(b.QUALIFIKATION == "OBJECT_MANAGER")
                                p.OBJECT_MANAGER = "1";
                            else if(b.QUALIFIKATION == "SM_SPB")
                                p.SM_SPB = "1";
                            else if(b.QUALIFIKATION == "APP_MAN")
                                p.APP_MAN = "1";
                            else if(b.QUALIFIKATION == "BRANDSCHUTZ_ING")
                                p.BRANDSCHUTZ_ING = "1";
                            else if(b.QUALIFIKATION == "DOKU_VT_APA")
                                p.DOKU_VT_APA = "1";
                            else if(b.QUALIFIKATION == "DOKU_VT_VERTR")
                                p.DOKU_VT_VERTR = "1";
                            else if(b.QUALIFIKATION == "DOKU_ELEKTRO_APA")
                                p.DOKU_ELEKTRO_APA = "1";
                            else if(b.QUALIFIKATION == "DOKU_TGA_APA")
                                p.DOKU_TGA_APA = "1";
                            else if(b.QUALIFIKATION == "MRE_KOORD")
                                p.MRE_KOORD = "1";
                        }
                    }
                }
            }
            #endregion
            #region Excel-Freigangabe
            // ReleaseComObject is called until the reference count reaches zero, so the runtime
            // wrappers of the data and legend sheets let go of Excel. The forced collection then
            // finalizes the remaining wrappers. Errors during release are ignored so that closing
            // still runs.
            try
            {
                while (System.Runtime.InteropServices.Marshal.ReleaseComObject(excelDaten) != 0) { }
                excelDaten = null;
                while (System.Runtime.InteropServices.Marshal.ReleaseComObject(excelLegende) != 0) { }
                excelLegende = null;
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            catch { }
            #endregion
            // Type.Missing leaves SaveChanges, file name and routing to Excel's defaults.
            dbBuch.Close(Type.Missing, Type.Missing, Type.Missing);
            // Quit ends the Excel instance started at the top. The extra collection lets leftover
            // wrappers be finalized so the Excel process can exit.
            app.Quit();
            GC.Collect();
            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, "ENDE:\t-- DATEN AUS EXCEL LESEN --");

            return true;
        }

        /// <summary>
        /// Gibt die ID der Person mit diesem Vor- und Nachnamen aus m_Personen. Eine noch nicht
        /// bekannte Person wird mit Anrede und Titel angelegt und in m_Personen aufgenommen.
        /// </summary>
        private string GibIdPerson(string Anrede, string Titel, string Vorname, string Nachname)
        {
            // Null names count as empty and surrounding spaces are removed, so " Aa " and "Aa" are
            // the same key.
            Vorname = (Vorname ?? "").Trim();
            Nachname = (Nachname ?? "").Trim();
            // Lookup is a linear search on first and last name, compared ordinally and
            // case-insensitively; Anrede and title are not part of the key. For example, asking
            // for "a." and "AA" returns the ID of an existing "A." "Aa".
            foreach (Person p in m_Personen)
            {
                if (string.Equals(p.NACHNAME, Nachname, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(p.VORNAME ?? "", Vorname, StringComparison.OrdinalIgnoreCase))
                    return p.ID_GUID;
            }

            // An unknown name is added with the given Anrede and title, so those values come only
            // from the call that first registers the person. The returned ID_GUID is whatever the
            // new Person carries, because this method does not set it.
            Person neu = new Person();
            neu.ANREDE = Anrede;
            neu.TITEL = Titel;
            neu.VORNAME = Vorname;
            neu.NACHNAME = Nachname;
            m_Personen.Add(neu);
            return neu.ID_GUID;
        }

        /// <summary>
        /// Ermittelt die Betreuer einer Rollen-Zelle: die Namen sind durch Zeilenumbruch, Komma,
        /// Semikolon oder '/' getrennt; Text in Klammern vor bzw. nach dem Namen ist Zusatzinfo.
        /// Jeder Betreuer wird auch in m_AlleBetreuer aufgenommen. BETREUER ist "Rolle;ID der Person".
        /// </summary>
        private List<Betreuer> ErmittleBetreuer(int Spalte, string ZellenText, string Qualifikation, string Zugehoerigkeit = "")
        {
            // The returned list holds only the Betreuer of this cell, while each of them is also
            // appended to m_AlleBetreuer for the flagging pass. An empty or blank cell returns an
            // empty list and registers nobody.
            List<Betreuer> ret = new List<Betreuer>();
            if (string.IsNullOrWhiteSpace(ZellenText))
                return ret;

            // Names are separated by line breaks, commas, semicolons or '/', and empty pieces are
            // dropped. Splitting happens before the bracket handling, so a bracketed note that
            // itself contains one of these separators is cut into separate pieces.
            foreach (string strTmp in ZellenText.Split(new char[] { '\r', '\n', ',', ';', '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string name = strTmp.Trim();
                string prae = "";
                string post = "";
                // The pattern takes an optional bracketed note at the start, the name in between,
                // and an optional bracketed note at the end. For example, "B.Bb (Vertr.)" gives
                // name "B.Bb" and post note "Vertr."; the note is removed before its dot could
                // disturb the name parsing. Without a match, the trimmed piece is used unchanged
                // as the name.
                System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(name, @"^(\([^)]*\))?\s*([^(]*?)\s*(\([^)]*\))?$");
                if (m.Success)
                {
                    prae = m.Groups[1].Value.Trim('(', ')').Trim();
                    name = m.Groups[2].Value.Trim();
                    post = m.Groups[3].Value.Trim('(', ')').Trim();
                }
                // A piece that was only a bracketed note has no name left and is skipped.
                if (string.IsNullOrWhiteSpace(name))
                    continue;

                // Namensform wie bei den Bearbeitern: "X.Name", "Vorname Nachname" oder nur der Nachname
                string titel = "";
                string vorname = "";
                string nachname = name;
                // The title is removed before the dot rule, which would otherwise split at the dot
                // of "Dr.". So "Dr. Aa" becomes title "Dr." and last name "Aa".
                if (nachname.Contains("Dr."))
                {
                    titel = "Dr.";
                    nachname = nachname.Replace(titel, "").Trim();
                }
                // The name forms are the same as for editors: "A.Aa" gives "A." and "Aa", "Aa Bb"
                // gives "Aa" and "Bb", and a single word is the last name.
                if (nachname.Contains("."))
                {
                    string[] namensTeile = nachname.Split('.');
                    vorname = namensTeile[0].Trim() + ".";
                    nachname = namensTeile[1].Trim();
                }
                else if (nachname.Contains(" "))
                {
                    string[] namensTeile = nachname.Split(' ');
                    vorname = namensTeile[0].Trim();
                    nachname = namensTeile[1].Trim();
                }

                Betreuer b = new Betreuer();
                b.ID_PERSON = GibIdPerson("", titel, vorname, nachname);
                // BETREUER combines the role and the person ID, for example "SM_ETE;" followed by
                // the ID, so one person in two roles yields two distinct keys.
                b.BETREUER = Qualifikation + ";" + b.ID_PERSON;
                // NAME keeps the name as written, including any title but without the bracketed
                // notes.
                b.NAME = name;
                b.QUALIFIKATION = Qualifikation;
                b.ZUGEHOERIGKEIT = Zugehoerigkeit;
                b.ZUSATZINFO_PRAE = prae;
                b.ZUSATZINFO_POST = post;
                ret.Add(b);
                m_AlleBetreuer.Add(b);
            }
            return ret;
        }
    }
}
