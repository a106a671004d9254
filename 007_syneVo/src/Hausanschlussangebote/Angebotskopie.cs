/*
 * Turns the open workbook's "Angebot" worksheet into a copy named "Kopie Angebot" and reshapes it
 * into an order form (Beauftragung) that the customer signs and sends back. The one method works
 * on the copy from top to bottom. It clears the outline and some header rows, fills the title
 * placeholders, writes the subject and salutation, copies template blocks from the Beauftragung
 * sheets, deletes the cost overview pages, adds page numbering and the order clause, and clears
 * parts of the signature area. Most steps branch on rdat.fernw.reines_fw_angebot, which selects a
 * separate layout. The copied sheet stays available through xlws_beauftragung.
 */
using System;
using System.Collections.Generic;
using Excel = Microsoft.Office.Interop.Excel;
using System.Reflection;
using System.Text.RegularExpressions;
using SYVELIO;
using xl = Microsoft.Office.Interop.Excel;
using System.Linq;

namespace Hausanschlussangebote
{
    public class Angebotskopie
    {
        /// <summary>
        /// Backing field for the copied sheet; it stays null until the copy in
        /// Erstelle_Angebotskopie succeeds.
        /// </summary>
        Excel.Worksheet _xlws_beauftragung = null;
        /// <summary>
        /// The method assigns the copy through this setter, so callers can keep working on the same
        /// sheet afterwards.
        /// </summary>
        public Excel.Worksheet xlws_beauftragung
        {
            get { return _xlws_beauftragung; }
            set { _xlws_beauftragung = value; }
        }
        /// <summary>
        /// Angebot wird für die Vergabe vorbereitet.
        /// </summary>
        /// <param name="xlsdat"></param>
        /// <param name="Gewerke"></param>
        /// <param name="rdat"></param>
        /// <param name="omTB"></param>
        /// <param name="kontakte"></param>
        /// <param name="omTiefbau"></param>
        /// <param name="EndZeileGesamtkostenLetzterBlock"></param>
        public bool Erstelle_Angebotskopie(ExcelDatei xlsdat, string Gewerke, rueckwerte_daten rdat,
            int omTB, Kontakte kontakte, int omTiefbau, int EndZeileGesamtkostenLetzterBlock)
        {
            // Used only to date the second page header ("KV vom").
            Datumsfunktionen datfunk = new Datumsfunktionen();
            Excel.Range xlr;

            // Result flag; it turns false only when writing the second page header throws, and
            // that path returns at once.
            bool IstFehlerfrei = true;
            Excel.Worksheet xlws = xlsdat.Applikation.Worksheets["Angebot"];
            try
            {
                // Passing Missing as Before and xlws as After puts the new sheet directly behind
                // "Angebot"; the next line finds it only under Excel's default copy name "Angebot
                // (2)".
                xlws.Copy(System.Reflection.Missing.Value, xlws);
                xlws_beauftragung = xlsdat.Applikation.Worksheets["Angebot (2)"];
                xlws_beauftragung.Select(true);
                // Later steps look the sheet up by this name, so the rename must happen before the
                // placeholder replacement.
                xlws_beauftragung.Name = "Kopie Angebot";
            }
            catch (Exception ex)
            {
                MeldungsFenster.Zeigen("Angebotskopie konnte nicht erstellt werden.\n" +
                    "Gibt es das Arbeitsblatt \"Angebot (2)\"?\n" + ex);
                return false;
            }
            xlws_beauftragung.Application.ActiveWindow.View = Excel.XlWindowView.xlNormalView;

            xlr = xlws_beauftragung.Range["A1", "A300"];
            xlr.Select();
            // Removes the outline grouping from the range so the copy has no collapsible row
            // groups before rows are deleted.
            xlr.Columns.ClearOutline();
            // Pure district heating offer: Q1:T14 is replaced by one order reference line, then
            // two row blocks are deleted. The second delete counts rows after the first has
            // shifted them up by four, so A25:A26 are the rows that were 29 and 30 before.
            if (rdat.fernw.reines_fw_angebot)
            {
                xlr = xlws_beauftragung.Range["Q1", "T14"];
                xlr.ClearContents();
                xlr = xlws_beauftragung.Range["Q1"];
                xlr.FormulaR1C1 = "Beauftragung: Angebot Nr. " + rdat.projekt.Angebotsnummer;

                xlr = xlws_beauftragung.Range["A14", "A17"];
                xlr.Select();
                xlr.EntireRow.Delete();
                xlr = xlws_beauftragung.Range["A25", "A26"];
                xlr.Select();
                xlr.EntireRow.Delete();
            }
            else
            {
                // For all other offers only Q3 in the header block is cleared.
                xlr = xlws_beauftragung.Range["Q3"];
                xlr.ClearContents();
                xlr = xlws_beauftragung.Range["Q5"];
            }

            // First formatting pass after the structural deletes; a second pass at the end covers
            // the blocks inserted later.
            xlsEinzelkosten.FormatiereArbeitsblatt(xlws_beauftragung, xlsdat, rdat);

            #region: Weitere Infos im Titel der Kopie

            Dictionary<string, string> DictPlatzh = new Dictionary<string, string>();
            DictPlatzh.Add("PH_TITELBL_ABSENDER", kontakte.Schriftverkehr.NameAdrIn1Zeile().Replace(",", " *"));
            DictPlatzh.Add("PH_TITELBL_KUNDENANSCHRIFT_1", "Beispielversorger AG");
            DictPlatzh.Add("PH_TITELBL_KUNDENANSCHRIFT_2", "Musterallee 1");
            DictPlatzh.Add("PH_TITELBL_KUNDENANSCHRIFT_3", "12345 Musterstadt");
            DictPlatzh.Add("PH_TITELBL_KUNDENANSCHRIFT_4", "");
            DictPlatzh.Add("PH_TITELBL_KUNDENANSCHRIFT_5", "");
            DictPlatzh.Add("PH_TITELBL_KUNDENANSCHRIFT_6", "");
            DictPlatzh.Add("PH_TITELBL_KUNDENANSCHRIFT_7", "");
            // ErsetzePlatzhalterArbeitsblatt receives only the map, so the target sheet has to be
            // set as the current sheet first.
            xlsdat.AktuellesArbeitsblatt = xlsdat.Applikation.Worksheets["Kopie Angebot"];
            xlsdat.ErsetzePlatzhalterArbeitsblatt(DictPlatzh);
            #endregion

            #region: Text kurz vor Titel
            xlr = xlws_beauftragung.Range["A1"];
            xlr.Font.Size = 10;
            xlr.Font.Italic = true;
            xlr.Font.Bold = true;
            xlr.VerticalAlignment = xl.XlVAlign.xlVAlignCenter;
            xlr.FormulaR1C1 = "Bitte zurücksenden";
            #endregion

            #region: Texte in der Kopie, die von den Anfragedaten abhängen: Absender, Empfänger, Betreffzeile
            if (rdat.fernw.reines_fw_angebot)
            {
                xlr = xlws_beauftragung.Range["A14"];
                xlr.FormulaR1C1 = "Beauftragung für die Herstellung von Hausanschlussleitungen " +
                                    "sowie Netzanschlussvertrag für";
            }
            else
            {
                xlr = xlws_beauftragung.Range["A15"];
                string Auftragsart_Beauftragung = "";
                // Subject choice: any "Vorverlegung" order wins whatever the trade count;
                // otherwise exactly one trade gives the singular wording and more than one the
                // plural. With a count of zero or less and no Vorverlegung, the subject is only
                // the trade combination text.
                if (!rdat.Auftragsart_Angebot_für.Contains("Vorverlegung") && rdat.AnzahlGewerke == 1)
                    Auftragsart_Beauftragung = "Beauftragung für die Herstellung einer Hausanschlussleitung für ";
                else if (!rdat.Auftragsart_Angebot_für.Contains("Vorverlegung") && rdat.AnzahlGewerke > 1)
                    Auftragsart_Beauftragung = "Beauftragung für die Herstellung von Hausanschlussleitungen für ";
                else if (rdat.Auftragsart_Angebot_für.Contains("Vorverlegung"))
                    Auftragsart_Beauftragung = "Beauftragung für die Herstellung einer Vorverlegung für "
                        + Auftragsart_Beauftragung;

                Auftragsart_Beauftragung += xlsEinzelkosten.FormeSpartenkombiFuerBetreffTitelblattUm(
                    rdat.projekt, rdat.fernw, rdat.lwl);

                // Long subjects of 85 or more characters are shortened: every " und" becomes ","
                // and every " für die" becomes " zur". For example, "Beauftragung für die
                // Herstellung ..." turns into "Beauftragung zur Herstellung ...". The patterns
                // have no regex special characters, so they act as plain text.
                if (Auftragsart_Beauftragung.Length >= 85)
                    xlr.FormulaR1C1 =
                        Regex.Replace(
                            Regex.Replace(Auftragsart_Beauftragung, " und", ","),
                            " für die", " zur");
                else
                    xlr.FormulaR1C1 = Auftragsart_Beauftragung;
            }
            if (rdat.fernw.reines_fw_angebot)
            {
                xlr = xlws_beauftragung.Range["A20"];
            }
            else
            {
                xlr = xlws_beauftragung.Range["A20"];
            }
            // Both branches write the salutation into A20.
            xlr.FormulaR1C1 = "Sehr geehrte Damen und Herren,";
            #endregion

            #region: Angebotstitelblatt in das neue Arbeitsblatt laden
            // The title block is copied into row 22 from one template sheet, using source
            // arguments 4 and 6. The sheet is chosen in this order: district heating only, then
            // Vorverlegung, then the default Beauftragung sheet.
            xlsNavi xlna = new xlsNavi("A22");
            if (rdat.fernw.reines_fw_angebot)
                xlsEinzelkosten.KopiereBlock(xlsdat.Applikation.Worksheets["FW_Ang_Beauftragung"],
                                             4, 6, xlws_beauftragung, xlna.Zeile, xlsdat, false);
            else
            {
                xlna = new xlsNavi("A22");
                if (rdat.Auftragsart_Angebot_für.Contains("Vorverlegung"))
                {
                    xlsEinzelkosten.KopiereBlock(xlsdat.Applikation.Worksheets["Ang_VV_Beauftragung"],
                                                 4, 6, xlws_beauftragung, xlna.Zeile, xlsdat, false);
                }
                else
                {
                    xlsEinzelkosten.KopiereBlock(xlsdat.Applikation.Worksheets["Ang_Beauftragung"],
                                                 4, 6, xlws_beauftragung, xlna.Zeile, xlsdat, false);
                }
            }
            #endregion

            #region: Gesamtkosten löschen, wie immer Kostenübersicht Seite 1 von andere Seiten
            #region: Untere und obere Zelle im Angebot, von der aus die Kostenübersichtszeilen Seite1..x gelöscht werden sollen
            // The delete range runs from the first "Seite 1 von" cell, moved to column A, down to
            // 50 rows below the last used cell in column Z.
            xlsNavi xlnUnten, xlnOben;
            xlnUnten = new xlsNavi("Z" + xlws_beauftragung.Cells.SpecialCells(
                                                    Excel.XlCellType.xlCellTypeLastCell, Type.Missing).Row.ToString());
            xlnOben = new xlsNavi("A1");
            xlnUnten.gehexZeilenweiter(50);

            //finde "Seite 1 von " ab A1
            xlr = xlws_beauftragung.Range[xlnOben.Zelle];
            xlr = xlws_beauftragung.Cells.Find("Seite 1 von", Type.Missing,
                        Type.Missing, Type.Missing, Excel.XlSearchOrder.xlByRows,
                        Excel.XlSearchDirection.xlNext,
                        Type.Missing, Type.Missing, Type.Missing);
            // The found cell's A1 address becomes the upper bound of the delete range.
            xlnOben.Zelle = xlr.get_Address(Type.Missing, Type.Missing, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing);
            xlnOben.geheZuSpaltex("A");

            // die nächste Zeile ist, falls man gleich eine Seite 1 von 2 createn will.
            // achte darauf, dass zelloben auf jeden Fall auch die letzte Zeile des
            // Angebotskopfzeileninfoblocks überschreibt!
            if (xlnOben.Zeile < EndZeileGesamtkostenLetzterBlock)
                xlnOben.geheZuZeilex(EndZeileGesamtkostenLetzterBlock);

            xlr = xlws_beauftragung.Range[xlnOben.Zelle, xlnUnten.Zelle];
            xlr.Select();
            // Deleting whole rows removes the cost overview pages and everything below them, so
            // the copy ends before the cost block.
            xlr.EntireRow.Delete();
            #endregion
            #endregion

            #region: Rest (Kostenblock) nach unten löschen bzw. im Findfall Seitenzahlen einbauen.
            xlr = xlws_beauftragung.Range["A1"];
            xlr.Select();
            // Page breaks are reset before AlleSeiten reads the page layout of the shortened
            // sheet.
            xlws_beauftragung.ResetAllPageBreaks();
            xlsNavi nanz = new xlsNavi("A1");
            Seiten.AlleSeiten seitKomplett = new Seiten.AlleSeiten(xlws_beauftragung);
            // Only the non district heating form gets two pages. The cell returned for the first
            // page's number becomes the start for the second page header; on the other path nanz
            // stays at A1.
            if (!rdat.fernw.reines_fw_angebot)
            {
                seitKomplett.LegeSeitenAn(2);
                nanz.Zelle = AllgMethoden.SchreibeSeitenzahlErstesBlatt(
                    xlws_beauftragung, seitKomplett, "Beauftragung Seite 1 von 2", "", 9);
            }
            try
            {
                // The second page header is written at 9 pt as three lines (page label, date,
                // project header line), and nanz ends one row below the last line.
                nanz.gehexZeilenweiter(2);      // 2 freie Zeilen nach Fußzeile vom ersten Blatt bzw. nach Titelblatt.
                nanz.geheZuSpaltex("A");
                xlr = xlws_beauftragung.Range[nanz.Zelle];
                if (rdat.fernw.reines_fw_angebot)
                    xlws_beauftragung.PageSetup.LeftHeader = "        ";
                else
                {
                    xlr.FormulaR1C1 = "Beauftragung Seite 2 von 2";
                    xlr.Font.Bold = true;
                    xlr.Font.Size = 9;
                    nanz.gehexZeilenweiter(1);
                    xlr = xlws_beauftragung.Range[nanz.Zelle];
                    xlr.FormulaR1C1 = "KV vom: " + datfunk.HoleHeutigesDatum();
                    xlr.Font.Size = 9;
                    nanz.gehexZeilenweiter(1);
                    xlr = xlws_beauftragung.Range[nanz.Zelle];
                    xlr.FormulaR1C1 = rdat.projekt.Kopfzeile;
                    xlr.Font.Size = 9;
                    nanz.gehexZeilenweiter(1);
                }
            }
            catch
            {
                IstFehlerfrei = false;
                return IstFehlerfrei;
            }
            #endregion

            #region: Holeblock ab Angebotskopfzeile aus Angebotsvorlage (nach k.o.) holen
            xlsNavi xlna2 = null;
            if (rdat.fernw.reines_fw_angebot)
            {
                // District heating: the order block from rows 13 to 45 of the template goes in at
                // the fixed row 43. The returned navigator is kept in xlna2.
                xlnUnten.Zelle = "A43";
                xlna2 = xlsEinzelkosten.KopiereBlock(xlsdat.Applikation.Worksheets["FW_Ang_Beauftragung"],
                                                      13, 45, xlws_beauftragung, xlnUnten.Zeile, xlsdat, true);
            }
            else
            {
                xlnUnten.Zelle = nanz.Zelle;
                xlnUnten.geheZuSpaltex("A");
                xlr = xlws_beauftragung.Range[xlnUnten.Zelle];
                // An apostrophe alone stores an empty text entry in this cell.
                xlr.FormulaR1C1 = "'";

                // lege seitenumbruch nach blatt 1 an: j.
                seitKomplett.FrischeSeitenumbruecheAuf(200, "Bestellklausel in Beauftragung einfügen");
                xlnUnten.Zelle = "A" + seitKomplett.seite[1].anfzeile.ToString();
                xlws_beauftragung.ResetAllPageBreaks();

                #region: Bestellklausel in Beauftragung einfügen
                // Example: with a page start of row 60 the clause goes to row 67; if
                // EndZeileGesamtkostenLetzterBlock is 70, it goes to row 70.
                xlnUnten.gehexZeilenweiter(7);
                if (xlnUnten.Zeile < EndZeileGesamtkostenLetzterBlock)
                    xlnUnten.geheZuZeilex(EndZeileGesamtkostenLetzterBlock);

                // Vorverlegung uses rows 11 to 27 of its own template; other orders use rows 13 to
                // 45 of the default one.
                if (rdat.Auftragsart_Angebot_für.Contains("Vorverlegung"))
                    xlna2 = xlsEinzelkosten.KopiereBlock(xlsdat.Applikation.Worksheets["Ang_VV_Beauftragung"],
                                                    11, 27, xlws_beauftragung, xlnUnten.Zeile, xlsdat, true);
                else
                    xlna2 = xlsEinzelkosten.KopiereBlock(xlsdat.Applikation.Worksheets["Ang_Beauftragung"],
                                                    13, 45, xlws_beauftragung, xlnUnten.Zeile, xlsdat, true);
                #endregion
            }
            #endregion
            #region: Unterschriftfeld ggf. löschen
            if (!rdat.fernw.reines_fw_angebot)
            {
                xlr = xlws_beauftragung.Range[xlna2.Zelle];
                // Searches backwards for the last "Unterschrift Bauherr" label on the sheet.
                xlr = xlws_beauftragung.Cells.Find("Unterschrift Bauherr",
                                         Type.Missing, Type.Missing, Type.Missing,
                                         Excel.XlSearchOrder.xlByRows, Excel.XlSearchDirection.xlPrevious,
                                         Type.Missing, Type.Missing, Type.Missing);
                // When omTB is 0 or 1 and the order is not a Vorverlegung, the guarantor texts are
                // cleared from columns S and T, four and two rows above the label. Example: a
                // label in row 120 clears S116, T116, S118 and T118, contents and formats alike.
                if ((omTB == 0 || omTB == 1) && !rdat.Auftragsart_Angebot_für.Contains("Vorverlegung"))
                {
                    xlna2.Zelle = xlr.get_Address(Type.Missing, Type.Missing, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing);
                    xlna2.gehexZeilenweiter(-4);
                    xlna2.geheZuSpaltex("S");
                    xlr = xlws_beauftragung.Range[xlna2.Zelle];
                    xlr.Clear();    // " der/des Bürger/Bürgerin";
                    xlna2.geheZuSpaltex("T");
                    xlr = xlws_beauftragung.Range[xlna2.Zelle];
                    xlr.Clear();    // "zur Sicherstellung der Gewährleistung für" 
                    xlna2.geheZuSpaltex("S");
                    xlna2.gehexZeilenweiter(2);
                    xlr = xlws_beauftragung.Range[xlna2.Zelle];
                    xlr.Clear();    // "dessen Hauseigentum einschl. des Garagengrundstücks";
                    xlna2.geheZuSpaltex("T");
                    xlr = xlws_beauftragung.Range[xlna2.Zelle];
                    xlr.Clear();
                }
            }
            #endregion

            xlr = xlws_beauftragung.Range["A1"];
            xlr.Select();
            // Final formatting pass after every block is in place; the result is true on every
            // path that reaches this line.
            xlsEinzelkosten.FormatiereArbeitsblatt(xlws_beauftragung, xlsdat, rdat);
            return IstFehlerfrei;
        }
    }
}
