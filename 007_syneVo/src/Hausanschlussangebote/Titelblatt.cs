/*
 * Writes the cost summary of an offer's title page into an Excel worksheet through Office Interop,
 * moving a shared cell cursor (schreibzelle) down the sheet. After preparing the sheet, it picks a
 * start row depending on whether the offer is a pure district-heating offer. It then writes up to
 * three optional cost boxes: construction cost subsidy, connection costs and disconnection costs.
 * In each box the per-utility lines come from xlsEinzelkosten, and a subtotal row is added when
 * several utilities contribute. A net total, one VAT line per utility and a framed gross total
 * follow, and page-break blocks are appended to the caller's list. Because every step moves the
 * same cursor, the order of the gehexZeilenweiter calls defines the layout, and any exception ends
 * in a message and Excel quitting.
 */
using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.Excel;
using MeldungsFenster_ = SYVELIO.MeldungsFenster;
using static SYVELIO.Protokollierung;
using ExcelText_ = SYVELIO.ExcelText;
using System.Data;
using Word = Microsoft.Office.Interop.Word;
using SYVELIO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Reflection;
using ClosedXML.Excel;

namespace Hausanschlussangebote
{
    /// <summary>
    /// Holds one entry point that writes the title page; the only state kept between calls is the
    /// message list, which each call replaces.
    /// </summary>
    public class Titelblatt
    {
        #region Listen

        /// <summary>
        /// Replaced with a fresh empty list at the start of every SchreibeTitelblatt call, so
        /// messages never carry over from an earlier title page.
        /// </summary>
        internal List<Ereignis> Meldungsliste
        { get; set; }

        #endregion

        #region Methoden

        public rueckwerte_titelblatt SchreibeTitelblatt(xlsNavi schreibzelle, Worksheet xlws, List<Umbruchblock> Umbruchblöcke, rueckwerte_daten daten )
        {
            // Reset before anything is written, so a failed call still leaves an empty, non-null
            // list.
            Meldungsliste = new List<Ereignis>();
            Console.WriteLine("\n------------\n02-Titelblatt");
            // The incoming cell is remembered so the cursor can be put back on it once the column
            // layout has been fixed below.
            String strStart = schreibzelle.Zelle;
            int Kostenkasteneeingaben = 0;

            // Column layout of the title page: headings and the frame start in column A, cost
            // texts sit in column B, and column V is the frame's right edge used when the border
            // is drawn at the end.
            schreibzelle.spalte_spartenkopf = "A";
            schreibzelle.spalte_ueberschrift_kostenblock = "A";
            schreibzelle.spalte_kostentext = "B";
            schreibzelle.spalte_titelkostenkasten_links = "A";
            schreibzelle.spalte_titelkostenkasten_rechts = "V";

            try
            {
                schreibzelle.Zelle = strStart;
                // The sheet is selected and shown at 100 percent zoom in normal view before any
                // writing, so Select calls and the frame drawing act on this sheet's window.
                xlws.Select(true);
                ExcelText.FormatSeite_Zoome(xlws, 100);

                xlws.Application.ActiveWindow.View = XlWindowView.xlNormalView;
                Range rg = xlws.get_Range("A1", "A300");
                rg.Select();
                // Removes any row grouping left in rows 1 to 300, so the page layout written below
                // is not hidden by collapsed outline levels.
                rg.Columns.ClearOutline();

                int Spartenanzahl = 0;

                // A separate cursor fixed at D4 is used for the price-area info cell, so the main
                // cursor is not moved by it.
                xlsNavi aktuelleZelle = new xlsNavi("D4");

                //            kontrolle                            up hier
                // ***********************************************************************
                rg = xlws.get_Range(aktuelleZelle.Zelle, Missing.Value);
                // The area code from the project data is written as text into D4 and formatted
                // bold and centred, and the same code is repeated in a cell comment.
                rg.FormulaR1C1 = "Info: Preisgebiet " + daten.projekt.Gebietskennziffer;
                ExcelText_.FormatZelle_StandardFettCenter(xlws, aktuelleZelle);
                rg.Select();
                rg.AddComment("Preisgebiet: " + daten.projekt.Gebietskennziffer + " (1:Stadt,3:Tiergarten,4:Wacholder,5:Binne,6:Heimerwegwiesen)");
                //            kontrolle                            down hier
                // ***********************************************************************

                if (daten.fernw.reines_fw_angebot)
                {
                    // A pure district-heating offer starts its cost boxes at row 32, and all other
                    // offers start at row 26, always in column A.
                    schreibzelle.Zelle = "A32";
                }
                else
                {
                    schreibzelle.Zelle = "A26";
                }
                Console.WriteLine("02/88: -Titelblatt");

                #region //Baukosten

                // The construction-cost box is written only when at least one of the four
                // utilities has a non-empty bkz after NVL_Extrascharf. For example, if only gas
                // has "1200", the box gets one gas line and no sum row.
                if (Allgemein.NVL_Extrascharf(daten.gas.bkz) != "" || Allgemein.NVL_Extrascharf(daten.fernw.bkz) != "" || Allgemein.NVL_Extrascharf(daten.strom.bkz) != "" || Allgemein.NVL_Extrascharf(daten.wasser.bkz) != "") //--------------------------   Baukosten
                {
                    Kostenkasteneeingaben = Kostenkasteneeingaben + 1;
                    schreibzelle.geheZuSpaltex(schreibzelle.spalte_spartenkopf);

                    // Fett wegen Auswertung bei Stichworten im Testmode             up hier
                    // ***********************************************************************
                    rg = xlws.get_Range(schreibzelle.Zelle, Missing.Value);
                    // This heading is set bold at size 10 so that later keyword checks can find
                    // it, as the existing marker says.
                    rg.FormulaR1C1 = "Baukostenzuschuss (vom Anschlussnehmer zu tragender Netzerschließungskostenanteil)";
                    rg.Font.Bold = true;
                    rg.Font.Size = 10;
                    // ***********************************************************************
                    // Fett wegen Auswertung bei Stichworten im Testmode             down hier

                    schreibzelle.gehexZeilenweiter(1);
                    // Each heading is followed by a row shrunk to 5 points as a visual gap; the
                    // cursor then moves to the first line row.
                    AllgMethoden.xlsSetzeZeilenhoehe(xlws, schreibzelle.Zelle, 5.0);
                    schreibzelle.gehexZeilenweiter(1);

                    Spartenanzahl = 0;
                    if (Allgemein.NVL_Extrascharf(daten.gas.bkz) != "")
                    {
                        xlsEinzelkosten.xlsSchreibeBKZ("Gas", daten.gas, schreibzelle, xlws);
                        Spartenanzahl = Spartenanzahl + 1;
                    }

                    if (Allgemein.NVL_Extrascharf(daten.fernw.bkz) != "")
                    {
                        // 06.12.2024, wg WD0829    Keine Kosten für Fernwärme weil bereits beauftragt..
                        if (daten.fernw.bkz_entfaellt == "Ja" || Allgemein.NVL_Double(daten.fernw.kostenn_bkz_entfaellt_2018) < 0)
                        {
                            // The row height is reset to the normal 14.25 points before the
                            // "entfällt" line, since the row may have been shrunk to a gap
                            // earlier.
                            AllgMethoden.xlsSetzeZeilenhoehe(xlws, schreibzelle.Zelle, 14.25);
                            xlsEinzelkosten.xlsSchreibeBKZentfällt("Fernwärme", daten.fernw, schreibzelle, xlws);
                        }
                        else
                        {
                            xlsEinzelkosten.xlsSchreibeBKZ("Fernwärme", daten.fernw, schreibzelle, xlws);
                        }
                        Spartenanzahl = Spartenanzahl + 1;
                    }

                    if (Allgemein.NVL_Extrascharf(daten.wasser.bkz) != "")
                    {
                        xlsEinzelkosten.xlsSchreibeBKZ("Wasser", daten.wasser, schreibzelle, xlws);
                        Spartenanzahl = Spartenanzahl + 1;
                    }

                    if (Allgemein.NVL_Extrascharf(daten.strom.bkz) != "")
                    {
                        xlsEinzelkosten.xlsSchreibeBKZ("Strom", daten.strom, schreibzelle, xlws);
                        Spartenanzahl = Spartenanzahl + 1;
                    }

                    // A sum row appears only when two or more utilities wrote a line, so a single
                    // line is never repeated as its own total.
                    if (Spartenanzahl >= 2)      // ---------------SUMME
                    {
                        // Both sums start from gas, power and water only; district heating is
                        // added separately by the rule below. A null bkz counts as 0 here.
                        Double summe_bkz_maxtarif = Convert.ToDouble(daten.gas.bkz) + Convert.ToDouble(daten.strom.bkz) + Convert.ToDouble(daten.wasser.bkz);           // 13.08.24, Änderung Festlegung
                        Double summe_bkz_mintarif = Convert.ToDouble(daten.gas.bkz) + Convert.ToDouble(daten.strom.bkz) + Convert.ToDouble(daten.wasser.bkz);
                        // District heating is added to both sums only when bkz_entfaellt is "Nein"
                        // (a null value counts as "Nein") and the 2018 amount is not negative.
                        // Example: gas 1000, water 500, district heating 800 not dropped gives
                        // 2300 in both columns.
                        if (Allgemein.NVL(daten.fernw.bkz_entfaellt, "Nein") == "Nein" && Allgemein.NVL_Double(daten.fernw.kostenn_bkz_entfaellt_2018) >= 0)         // 24.10.24 wg WD0403: bei Nein greift aber nicht der Min. aus BKZ_nicht_entfällt optional addiert werden
                        {
                            summe_bkz_maxtarif += Convert.ToDouble(daten.fernw.bkz);
                            summe_bkz_mintarif += Convert.ToDouble(daten.fernw.bkz);
                        }
                        xlsEinzelkosten.xlsSchreibeKostenzeileNormal_LinieOben_SU("", summe_bkz_maxtarif, summe_bkz_mintarif, schreibzelle, xlws);
                        Console.WriteLine("Anzahl aus bkz-Werte " + Spartenanzahl.ToString());
                        schreibzelle.gehexZeilenweiter(1);
                    }
                    else
                    {
                        // Both branches move one row down so the box closes the same way whether
                        // or not a sum row was written.
                        schreibzelle.gehexZeilenweiter(1);      // wg. weiterer Zeile unten
                    }
                    // The minus-one step cancels the plus-one step above, so the row the cursor
                    // stood on after the box's last line is shrunk to a 5-point gap, and the next
                    // box starts right below it.
                    schreibzelle.gehexZeilenweiter(-1);
                    AllgMethoden.xlsSetzeZeilenhoehe(xlws, schreibzelle.Zelle, 5.0);
                    schreibzelle.gehexZeilenweiter(1);
                }
                #endregion

                #region // Kosten für NeuanschlVeraend 
                // The bold info row is written through the shared helper on every run, before the
                // connection-cost box and whether or not that box follows.
                AllgMethoden.xlsSchreibeInfoZeileMitOhneTB_FETT(schreibzelle, xlws);

                // These two totals collect element 0 and element 1 of each connection-cost
                // writer's result. They are compared later with the net totals to decide whether
                // the box's last rows are reused.
                Double Gesamtkosten_ges_o_mwst = 0;
                Double Gesamtkosten_ges_m_mwst = 0;

                // The connection-cost box opens when any utility appears in the project's utility
                // combination, when district heating is set to anything other than "0", when the
                // fibre order is a new build to be charged on, or when the multi-utility amount is
                // not "0".
                if (
                    daten.projekt.Spartenkombi.Contains("Gas")
                    || Allgemein.NVL(daten.projekt.Sparte_Fernwärme, "0") != "0"
                    || daten.projekt.Spartenkombi.Contains("Strom")
                    || daten.projekt.Spartenkombi.Contains("Wasser")
                    || daten.lwl.weiterberechnung == "Ja" && daten.lwl.auftragsart == "Neuerstellung"
                    || (daten.lwl.weiterberechnung == "Ja" && daten.lwl.auftragsart == "Neuerstellung nach Vorverlegung"
                        || daten.mehrsp.ges_otb != "0"))          //--------------------------   Kosten für NeuanschlVeraend ...
                {
                    Kostenkasteneeingaben = Kostenkasteneeingaben + 1;
                    schreibzelle.geheZuSpaltex(schreibzelle.spalte_spartenkopf);

                    // Fett wegen Auswertung bei Stichworten im Testmode             up hier
                    // ***********************************************************************
                    rg = xlws.get_Range(schreibzelle.Zelle, Missing.Value);
                    // The heading combines "Kosten für" with the order-type text; an empty order
                    // type leaves the cell blank but still bold, so the row keeps its place.
                    if (daten.Auftragsart_Kosten_für != "")
                    {
                        rg.FormulaR1C1 = "Kosten für " + daten.Auftragsart_Kosten_für;
                    }
                    else
                    {
                        rg.FormulaR1C1 = "";
                    }
                    rg.Font.Bold = true;
                    // ***********************************************************************
                    // Fett wegen Auswertung bei Stichworten im Testmode             down hier

                    schreibzelle.gehexZeilenweiter(1);
                    AllgMethoden.xlsSetzeZeilenhoehe(xlws, schreibzelle.Zelle, 5.0);
                    schreibzelle.gehexZeilenweiter(1);

                    Spartenanzahl = 0;
                    if (daten.projekt.Spartenkombi.Contains("Gas"))
                    {
                        // Each utility writer returns two amounts, and both are added to the
                        // running totals. The range rg and the shared cursor are passed along so
                        // the writer can place its line at the cursor.
                        double[] Gesamtkosten_ges_omwst = new double[2];
                        Gesamtkosten_ges_omwst = xlsEinzelkosten.xlsSchreibeNeuanschlVeraend("Gas", daten.gas, rg, schreibzelle, xlws);
                        Gesamtkosten_ges_o_mwst = Gesamtkosten_ges_o_mwst + Gesamtkosten_ges_omwst[0];
                        Gesamtkosten_ges_m_mwst = Gesamtkosten_ges_m_mwst + Gesamtkosten_ges_omwst[1];
                        Spartenanzahl = Spartenanzahl + 1;
                    }
                    if (Allgemein.NVL(daten.projekt.Sparte_Fernwärme, "0") != "0")
                    {
                        double[] Gesamtkosten_ges_omwst = new double[2];
                        // A pure district-heating offer labels its line "Fernwärmehausanschluss";
                        // a combined offer uses the shorter "Fernwärme".
                        if (daten.fernw.reines_fw_angebot)
                        {
                            Gesamtkosten_ges_omwst = xlsEinzelkosten.xlsSchreibeNeuanschlVeraend("Fernwärmehausanschluss", daten.fernw, rg, schreibzelle, xlws);
                        }
                        else
                        {
                            Gesamtkosten_ges_omwst = xlsEinzelkosten.xlsSchreibeNeuanschlVeraend("Fernwärme", daten.fernw, rg, schreibzelle, xlws);
                        }
                        Gesamtkosten_ges_o_mwst = Gesamtkosten_ges_o_mwst + Gesamtkosten_ges_omwst[0];
                        Gesamtkosten_ges_m_mwst = Gesamtkosten_ges_m_mwst + Gesamtkosten_ges_omwst[1];
                        Spartenanzahl = Spartenanzahl + 1;
                    }
                    if (daten.projekt.Spartenkombi.Contains("Wasser"))
                    {
                        double[] Gesamtkosten_ges_omwst = new double[2];
                        Gesamtkosten_ges_omwst = xlsEinzelkosten.xlsSchreibeNeuanschlVeraend("Wasser", daten.wasser, rg, schreibzelle, xlws);
                        Gesamtkosten_ges_o_mwst = Gesamtkosten_ges_o_mwst + Gesamtkosten_ges_omwst[0];
                        Gesamtkosten_ges_m_mwst = Gesamtkosten_ges_m_mwst + Gesamtkosten_ges_omwst[1];
                        Spartenanzahl = Spartenanzahl + 1;
                    }
                    if (daten.projekt.Spartenkombi.Contains("Strom"))
                    {
                        double[] Gesamtkosten_ges_omwst = new double[2];
                        Gesamtkosten_ges_omwst = xlsEinzelkosten.xlsSchreibeNeuanschlVeraend("Strom", daten.strom, rg, schreibzelle, xlws);
                        Gesamtkosten_ges_o_mwst = Gesamtkosten_ges_o_mwst + Gesamtkosten_ges_omwst[0];
                        Gesamtkosten_ges_m_mwst = Gesamtkosten_ges_m_mwst + Gesamtkosten_ges_omwst[1];
                        Spartenanzahl = Spartenanzahl + 1;
                    }
                    // A fibre line is written only for the order types "Leerrohrverlegung und
                    // Fertigstellung" or "Fertigstellung", and only when it is to be charged on
                    // ("Ja").
                    if (daten.lwl.auftragsart == "Leerrohrverlegung und Fertigstellung" || daten.lwl.auftragsart == "Fertigstellung")
                    {
                        if (daten.lwl.weiterberechnung == "Ja")
                        {
                            double[] Gesamtkosten_ges_omwst = new double[2];
                            Gesamtkosten_ges_omwst = xlsEinzelkosten.xlsSchreibeNeuanschlVeraend("LWL", daten.lwl, rg, schreibzelle, xlws);
                            Gesamtkosten_ges_o_mwst = Gesamtkosten_ges_o_mwst + Gesamtkosten_ges_omwst[0];
                            Gesamtkosten_ges_m_mwst = Gesamtkosten_ges_m_mwst + Gesamtkosten_ges_omwst[1];
                            Spartenanzahl = Spartenanzahl + 1;
                        }
                    }
                    // The multi-utility line needs ges_otb_omwst to be non-null and not the text
                    // "0". Any other text, including an empty string, writes the line.
                    if (daten.mehrsp.ges_otb_omwst != null && daten.mehrsp.ges_otb_omwst != "0")
                    {
                        double[] Gesamtkosten_ges_omwst = new double[2];
                        Gesamtkosten_ges_omwst = xlsEinzelkosten.xlsSchreibeNeuanschlVeraend("Mehrsparten-Hauseinführung", daten.mehrsp, rg, schreibzelle, xlws);

                        Gesamtkosten_ges_o_mwst = Gesamtkosten_ges_o_mwst + Gesamtkosten_ges_omwst[0];
                        Gesamtkosten_ges_m_mwst = Gesamtkosten_ges_m_mwst + Gesamtkosten_ges_omwst[1];
                        Spartenanzahl = Spartenanzahl + 1;
                    }

                    // The subtotal row needs more than one contributing line and at least one
                    // positive total. Example: gas 2000/2500 plus water 1500/1800 writes 3500 and
                    // 4300 in column B's cost row.
                    if (Spartenanzahl > 1 && (Gesamtkosten_ges_o_mwst > 0 || Gesamtkosten_ges_m_mwst > 0))
                    {
                        schreibzelle.geheZuSpaltex(schreibzelle.spalte_kostentext);
                        //                                                            text,                                  otb_omwst,               mtb_omwst,       sz, xlws
                        xlsEinzelkosten.xlsSchreibeKostenzeileNormal_LinieOben_SU("", Gesamtkosten_ges_o_mwst, Gesamtkosten_ges_m_mwst, schreibzelle, xlws);

                        schreibzelle.gehexZeilenweiter(1);
                    }
                    else
                    {
                        // Both branches skip two rows, leaving the space where a subtotal row
                        // would have been.
                        if (daten.fernw.reines_fw_angebot)
                        {
                            schreibzelle.gehexZeilenweiter(2);           // wg. weiterer Zeile unten
                        }
                        else
                        {
                            schreibzelle.gehexZeilenweiter(2);           // wg. weiterer Zeile unten
                        }
                    }
                    // The same cancel-and-shrink step as in the construction-cost box turns the
                    // current row into a 5-point gap before the next block.
                    schreibzelle.gehexZeilenweiter(-1);
                    AllgMethoden.xlsSetzeZeilenhoehe(xlws, schreibzelle.Zelle, 5.0);
                    schreibzelle.gehexZeilenweiter(1);
                }
                #endregion                      

                // ------------------------------------------------------------------Zeilenumbruch
                xlsNavi merkerzelleStartGesamtKosten = new xlsNavi(schreibzelle.Zelle);
                // The first page-break block is built from an empty label, row 1 and the cursor's
                // current row, that is, everything written so far on this page.
                Umbruchblöcke.Add(new Umbruchblock("", 1, schreibzelle.Zeile, xlws));
                    // Gesamtkosten netto, aus Gesamtkosten durch Addieren aller einzelnen Kostenblöcke                            ---down hier

                Double Gesamt_Kosten_NETTO_Abschlagskosten_omwst = 0;       // o. MWST
                // Totals of the disconnection lines, element 0 and element 1 of each writer's
                // result, used only for this box's own subtotal row.
                Double Gesamt_Kosten_NETTO_Abschlagskosten_mwst = 0;   // m. MWST

                #region // Kosten für Abtrennung(en) 
                // The disconnection box checks gas, power and water only; district heating has no
                // disconnection entry here.
                if (Allgemein.NVL_Extrascharf(daten.gas.abtren_janein) != "" || Allgemein.NVL_Extrascharf(daten.strom.abtren_janein) != "" || Allgemein.NVL_Extrascharf(daten.wasser.abtren_janein) != "") //--------------------------    Kosten für Abtrennung(en) 
                {
                    Kostenkasteneeingaben = Kostenkasteneeingaben + 1;
                    schreibzelle.geheZuSpaltex(schreibzelle.spalte_spartenkopf);

                    // Fett wegen Auswertung bei Stichworten im Testmode             up hier
                    // ***********************************************************************
                    rg = xlws.get_Range(schreibzelle.Zelle, Missing.Value);

                    // ab 18.09.24 wg WD0526
                    if (Allgemein.NVL(daten.strom.abtrennungsart_text, "").Contains("ndgültig") || Allgemein.NVL(daten.gas.abtrennungsart_text, "").Contains("ndgültig") || Allgemein.NVL(daten.wasser.abtrennungsart_text, "").Contains("ndgültig"))
                    {
                        // The test for "ndgültig" leaves out the first letter, so it matches both
                        // "Endgültig" and "endgültig" in any of the three disconnection-type
                        // texts.
                        rg.FormulaR1C1 = "Kosten für Abtrennung(en) (engültige Abtrennungen immer mit Tiefbau)";
                    }
                    else
                    {
                        rg.FormulaR1C1 = "Kosten für Abtrennung(en)";
                    }
                    rg.Font.Bold = true;
                    // ***********************************************************************
                    // Fett wegen Auswertung bei Stichworten im Testmode             down hier

                    schreibzelle.gehexZeilenweiter(1);
                    AllgMethoden.xlsSetzeZeilenhoehe(xlws, schreibzelle.Zelle, 5.0);
                    schreibzelle.gehexZeilenweiter(1);
                    // Unlike the other boxes, the disconnection lines start one column to the
                    // right of the heading column.
                    schreibzelle.gehexSpaltenweiter(1);

                    Spartenanzahl = 0;

                    if (Allgemein.NVL_Extrascharf(daten.gas.abtren_janein) != "")
                    {
                        double[] Gesamt_Kosten_NETTO_Abschlagskosten = new double[2];
                        Gesamt_Kosten_NETTO_Abschlagskosten = xlsEinzelkosten.xlsSchreibeAbtrenn("Gas", daten.gas, rg, schreibzelle, xlws);                       // TB xls-Zeile beachten
                        Gesamt_Kosten_NETTO_Abschlagskosten_omwst = Gesamt_Kosten_NETTO_Abschlagskosten_omwst + Gesamt_Kosten_NETTO_Abschlagskosten[0];
                        Gesamt_Kosten_NETTO_Abschlagskosten_mwst = Gesamt_Kosten_NETTO_Abschlagskosten_mwst + Gesamt_Kosten_NETTO_Abschlagskosten[1];
                        Spartenanzahl = Spartenanzahl + 1;
                    }
                    if (Allgemein.NVL_Extrascharf(daten.wasser.abtren_janein) != "")
                    {
                        double[] Gesamt_Kosten_NETTO_Abschlagskosten = new double[2];
                        Gesamt_Kosten_NETTO_Abschlagskosten = xlsEinzelkosten.xlsSchreibeAbtrenn("Wasser", daten.wasser, rg, schreibzelle, xlws);                 // TB xls-Zeile beachten
                        Gesamt_Kosten_NETTO_Abschlagskosten_omwst = Gesamt_Kosten_NETTO_Abschlagskosten_omwst + Gesamt_Kosten_NETTO_Abschlagskosten[0];
                        Gesamt_Kosten_NETTO_Abschlagskosten_mwst = Gesamt_Kosten_NETTO_Abschlagskosten_mwst + Gesamt_Kosten_NETTO_Abschlagskosten[1];
                        Spartenanzahl = Spartenanzahl + 1;
                    }
                    if (Allgemein.NVL_Extrascharf(daten.strom.abtren_janein) != "")
                    {
                        double[] Gesamt_Kosten_NETTO_Abschlagskosten = new double[2];
                        Gesamt_Kosten_NETTO_Abschlagskosten = xlsEinzelkosten.xlsSchreibeAbtrenn("Strom", daten.strom, rg, schreibzelle, xlws);                       // TB xls-Zeile beachten
                        Gesamt_Kosten_NETTO_Abschlagskosten_omwst = Gesamt_Kosten_NETTO_Abschlagskosten_omwst + Gesamt_Kosten_NETTO_Abschlagskosten[0];
                        Gesamt_Kosten_NETTO_Abschlagskosten_mwst = Gesamt_Kosten_NETTO_Abschlagskosten_mwst + Gesamt_Kosten_NETTO_Abschlagskosten[1];
                        Spartenanzahl = Spartenanzahl + 1;
                    }

                    // The disconnection subtotal is placed from column D and only when more than
                    // one utility has a disconnection line.
                    if (Spartenanzahl > 1)
                    {
                        schreibzelle.geheZuSpaltex("D");
                        rg = xlws.get_Range(schreibzelle.Zelle, Missing.Value);
                        xlsEinzelkosten.xlsSchreibeKostenzeileNormal_LinieOben_SU("", Gesamt_Kosten_NETTO_Abschlagskosten_omwst, Gesamt_Kosten_NETTO_Abschlagskosten_mwst, schreibzelle, xlws);               // TB xls-Zeile beachten

                        schreibzelle.gehexZeilenweiter(1);
                    }
                    else
                    {
                        schreibzelle.gehexZeilenweiter(1);      // wg. weiterer Zeile unten
                    }
                    schreibzelle.gehexZeilenweiter(-1);
                    AllgMethoden.xlsSetzeZeilenhoehe(xlws, schreibzelle.Zelle, 5.0);
                    schreibzelle.gehexZeilenweiter(1);
                }
                #endregion

                #region // Summe für MWST-Berechnung            
                Double Gesamt_Kosten_NETTO_omwst = 0;
                Double Gesamt_Kosten_NETTO_mwst = 0;

                // The net totals are read again from the data's ges_otb_omwst and ges_mtb_omwst
                // fields, not from the sums of written lines. A null field adds 0.
                Gesamt_Kosten_NETTO_omwst = Convert.ToDouble(daten.gas.ges_otb_omwst) + Convert.ToDouble(daten.wasser.ges_otb_omwst) + Convert.ToDouble(daten.strom.ges_otb_omwst) + Convert.ToDouble(daten.fernw.ges_otb_omwst) + Convert.ToDouble(daten.mehrsp.ges_otb_omwst);
                Gesamt_Kosten_NETTO_mwst = Convert.ToDouble(daten.gas.ges_mtb_omwst) + Convert.ToDouble(daten.wasser.ges_mtb_omwst) + Convert.ToDouble(daten.strom.ges_mtb_omwst) + Convert.ToDouble(daten.fernw.ges_mtb_omwst) + Convert.ToDouble(daten.mehrsp.ges_mtb_omwst);
                if (daten.lwl.auftragsart == "Leerrohrverlegung und Fertigstellung" || daten.lwl.auftragsart == "Fertigstellung")
                {
                    if (daten.lwl.weiterberechnung == "Ja")
                    {
                        // Fibre amounts count toward the net totals only under the same order-type
                        // and charge-on rule used for the fibre cost line above.
                        Gesamt_Kosten_NETTO_omwst = Gesamt_Kosten_NETTO_omwst + Convert.ToDouble(daten.lwl.ges_otb_omwst);
                        Gesamt_Kosten_NETTO_mwst = Gesamt_Kosten_NETTO_mwst + Convert.ToDouble(daten.lwl.ges_mtb_omwst);
                    }
                }
                // nur bei gleicher Kosten wird der Block unten wieder zurück genommen, BKZ zwar anders, dann unten wieder herein
                // sonst ändert schreibzelle.gehexZeilenweiter(2) zu lange den Zeilenstart !!!
                if (Gesamt_Kosten_NETTO_omwst == Gesamtkosten_ges_o_mwst && Gesamt_Kosten_NETTO_mwst == Gesamtkosten_ges_m_mwst)
                {
                    // When both net totals match the connection-box totals, the cursor moves back
                    // two rows, and that row's column B cell is cleared of content and formatting.
                    // "Gesamt netto" then takes that place. Example: only gas at 2000/2500 makes
                    // both pairs equal.
                    schreibzelle.gehexZeilenweiter(-2);
                    schreibzelle.geheZuSpaltex("B");
                    rg = xlws.get_Range(schreibzelle.Zelle, Missing.Value);
                    rg.Clear();
                }
                schreibzelle.geheZuSpaltex("A");


                rg.Select();
                // The bold left-aligned label "Gesamt netto" goes into column A, and the cell is
                // then set to Tahoma 10.
                ExcelText_.FormatZelle_StandardFettLinks(xlws, schreibzelle).FormulaR1C1 = "Gesamt netto";
                rg = xlws.get_Range(schreibzelle.Zelle, Missing.Value);
                rg.Font.Size = 10;
                rg.Font.Name = "Tahoma";

                // A cost column equal to "Z" means that column is not written, so each of the two
                // amount cells appears only when its column is set to something else.
                if (schreibzelle.spalte_kosten_oTB != "Z")
                {
                    schreibzelle.geheZuSpaltex(schreibzelle.spalte_kosten_oTB);
                    ExcelText_.FormatZelle_EuroFettRechtsObenstrich(xlws, schreibzelle).FormulaR1C1 = ExcelText_.WandleZahlZuExcelEuro(Gesamt_Kosten_NETTO_omwst);
                }
                if (schreibzelle.spalte_kosten_mTB != "Z")
                {
                    schreibzelle.geheZuSpaltex(schreibzelle.spalte_kosten_mTB);
                    ExcelText_.FormatZelle_EuroFettRechtsObenstrich(xlws, schreibzelle).FormulaR1C1 = ExcelText_.WandleZahlZuExcelEuro(Gesamt_Kosten_NETTO_mwst);
                }
                #endregion




                #region        //// //// Gesamtkosten //// brutto, Summe aller einzelnen Kostenblöcke inkl. MWSTSteuerberechnung  up hier

                // Two rows below the net total, the VAT lines begin.
                schreibzelle.gehexZeilenweiter(2);


                #region // Steuerberechnung 
                Double SummeMWST_omwst = 0;
                Double SummeMWST_mwst = 0;

                // Each VAT result starts as {0, 0}, so a utility that writes no VAT line adds
                // nothing to the sums.
                double[] Steuerberechnung_gas = new double[] { 0, 0 };
                double[] Steuerberechnung_gasabtren = new double[] { 0, 0 };
                double[] Steuerberechnung_fernw = new double[] { 0, 0 };
                double[] Steuerberechnung_wasser = new double[] { 0, 0 };
                double[] Steuerberechnung_strom = new double[] { 0, 0 };
                double[] Steuerberechnung_lwl = new double[] { 0, 0 };
                double[] Steuerberechnung_mehrsp = new double[] { 0, 0 };

                rg = xlws.get_Range(schreibzelle.Zelle, Missing.Value);
                // Gas VAT is worked out when gas has a VAT amount other than "0" or has any
                // disconnection entry. The case text from HoleMehrwersteuerberechnungsfälle then
                // decides whether zero, one or two lines are written.
                if (Allgemein.NVL(daten.gas.mwst_otb, "0") != "0" || Allgemein.NVL(daten.gas.abtren_janein) != "")       // ---Steuerberechnung für Gas
                {
                    switch (daten.gas.HoleMehrwersteuerberechnungsfälle())
                    {
                        case "Auftragsart ohne Abtrennung":
                            Steuerberechnung_gas = xlsEinzelkosten.xlsSchreibeMWSt_Titelblatt(daten.gas.MWSt_xProzentMWSt() + " (Gas)", daten.gas.mwst_otb, daten.gas.mwst_mtb, rg, schreibzelle, xlws);
                            break;
                        case "Auftragsart mit Abtrennung, gleicher MWSt-Satz":
                            // With the same rate, the connection and disconnection VAT amounts are
                            // added and written as one line. For example, "190" and "38" become
                            // the text "228" for that line.
                            Steuerberechnung_gas = xlsEinzelkosten.xlsSchreibeMWSt_Titelblatt(daten.gas.MWSt_xProzentMWSt() + " (Gas)", "" + (Convert.ToDouble(daten.gas.mwst_otb) + Convert.ToDouble(daten.gas.kosten_abtrennung.mwst_otb)), "" + (Convert.ToDouble(daten.gas.mwst_mtb) + Convert.ToDouble(daten.gas.kosten_abtrennung.mwst_mtb)), rg, schreibzelle, xlws);
                            break;
                        case "Auftragsart mit Abtrennung, unterschiedlicher MWSt-Satz":
                            // With different rates, the connection and disconnection amounts are
                            // written as separate lines, each labelled with its own rate, and both
                            // results are counted.
                            Steuerberechnung_gas = xlsEinzelkosten.xlsSchreibeMWSt_Titelblatt(daten.gas.MWSt_xProzentMWSt() + " (Gas)", daten.gas.mwst_otb, daten.gas.mwst_mtb, rg, schreibzelle, xlws);
                            Steuerberechnung_gasabtren = xlsEinzelkosten.xlsSchreibeMWSt_Titelblatt(daten.gas.kosten_abtrennung.MWSt_xProzentMWSt() + " (Gas-Abtrennung)", daten.gas.kosten_abtrennung.mwst_otb, daten.gas.kosten_abtrennung.mwst_mtb, rg, schreibzelle, xlws);
                            break;
                        case "nur Abtrennung":
                            Steuerberechnung_gasabtren = xlsEinzelkosten.xlsSchreibeMWSt_Titelblatt(daten.gas.kosten_abtrennung.MWSt_xProzentMWSt() + " (Gas-Abtrennung)", daten.gas.kosten_abtrennung.mwst_otb, daten.gas.kosten_abtrennung.mwst_mtb, rg, schreibzelle, xlws);
                            break;
                        default:
                            // Kosten für Gas entfallen
                            break;
                    }
                }
                if (Allgemein.NVL(daten.fernw.mwst_otb, "0") != "0")           // ---Steuerberechnung für Fernwärme
                {
                    Steuerberechnung_fernw = xlsEinzelkosten.xlsSchreibeMWSt_Titelblatt(daten.fernw.MWSt_xProzentMWSt() + " (Fernwärme)", daten.fernw.mwst_otb, daten.fernw.mwst_mtb, rg, schreibzelle, xlws);
                }
                if (Allgemein.NVL(daten.wasser.mwst_otb, "0") != "0")           // ---Steuerberechnung für Wasser
                {
                    Steuerberechnung_wasser = xlsEinzelkosten.xlsSchreibeMWSt_Titelblatt(daten.wasser.MWSt_xProzentMWSt() + " (Wasser)", daten.wasser.mwst_otb, daten.wasser.mwst_mtb, rg, schreibzelle, xlws);
                }
                if (Allgemein.NVL(daten.strom.mwst_otb, "0") != "0")           // ---Steuerberechnung für Strom
                {
                    Steuerberechnung_strom = xlsEinzelkosten.xlsSchreibeMWSt_Titelblatt(daten.strom.MWSt_xProzentMWSt() + " (Strom)", daten.strom.mwst_otb, daten.strom.mwst_mtb, rg, schreibzelle, xlws);
                }
                // Fibre VAT is written only when its amount is non-null and not "0", the fibre
                // work is charged on, and the order type is one of the two completion types.
                if (daten.lwl.mwst_otb != null && daten.lwl.mwst_otb != "0" && daten.lwl.weiterberechnung == "Ja")           // ---Steuerberechnung für LWL
                {
                    if (daten.lwl.auftragsart == "Fertigstellung" || daten.lwl.auftragsart == "Leerrohrverlegung und Fertigstellung")
                    {
                        Steuerberechnung_lwl = xlsEinzelkosten.xlsSchreibeMWSt_Titelblatt(daten.lwl.MWSt_xProzentMWSt() + " (LWL)", daten.lwl.mwst_otb, daten.lwl.mwst_mtb, rg, schreibzelle, xlws);
                    }
                }
                if (Allgemein.NVL(daten.mehrsp.mwst_otb, "0") != "0")           // ---Steuerberechnung für Mehrspartenkasten
                {
                    Steuerberechnung_mehrsp = xlsEinzelkosten.xlsSchreibeMWSt_Titelblatt(daten.mehrsp.MWSt_xProzentMWSt() + " (Mehrsparten-Hauseinf.)", daten.mehrsp.mwst_otb, daten.mehrsp.mwst_mtb, rg, schreibzelle, xlws);
                }
                // The VAT sums add element 0 and element 1 of all seven results, including the
                // separate gas-disconnection line.
                SummeMWST_omwst = Steuerberechnung_fernw[0] + Steuerberechnung_gas[0] + Steuerberechnung_gasabtren[0] + Steuerberechnung_strom[0] + Steuerberechnung_lwl[0] + Steuerberechnung_wasser[0] + Steuerberechnung_mehrsp[0];
                SummeMWST_mwst = Steuerberechnung_fernw[1] + Steuerberechnung_gas[1] + Steuerberechnung_gasabtren[1] + Steuerberechnung_strom[1] + Steuerberechnung_lwl[1] + Steuerberechnung_wasser[1] + Steuerberechnung_mehrsp[1];
                #endregion

                // After the VAT lines, the cursor skips two rows, repeats the bold info row and
                // moves one more row to the gross-total row.
                schreibzelle.gehexZeilenweiter(2);
                AllgMethoden.xlsSchreibeInfoZeileMitOhneTB_FETT(schreibzelle, xlws);
                schreibzelle.gehexZeilenweiter(1);

                if (schreibzelle.spalte_kosten_oTB != "Z")
                {
                    schreibzelle.geheZuSpaltex(schreibzelle.spalte_kosten_oTB);
                    rg = xlws.get_Range(schreibzelle.Zelle, Missing.Value);
                    ExcelText_.FormatZelle_EuroFettRechts(xlws, schreibzelle);
                    // Gross equals net plus summed VAT for each column. For example, net 3500 plus
                    // VAT 665 writes 4165.
                    rg.FormulaR1C1 = ExcelText_.WandleZahlZuExcelEuro(Gesamt_Kosten_NETTO_omwst + SummeMWST_omwst);
                }
                if (schreibzelle.spalte_kosten_mTB != "Z")
                {
                    schreibzelle.geheZuSpaltex(schreibzelle.spalte_kosten_mTB);
                    rg = xlws.get_Range(schreibzelle.Zelle, Missing.Value);
                    ExcelText_.FormatZelle_EuroFettRechts(xlws, schreibzelle);
                    rg.FormulaR1C1 = ExcelText_.WandleZahlZuExcelEuro(Gesamt_Kosten_NETTO_mwst + SummeMWST_mwst);
                }

                // Rahmen
                schreibzelle.gehexZeilenweiter(-2);
                // The frame starts two rows above the gross-total row in column A, and that top
                // row is shrunk to a 5-point margin.
                schreibzelle.geheZuSpaltex(schreibzelle.spalte_titelkostenkasten_links);
                
                string Zelle1 = schreibzelle.Zelle;
                AllgMethoden.xlsSetzeZeilenhoehe(xlws, Zelle1, 5.0);

                schreibzelle.geheZuSpaltex(schreibzelle.spalte_titelkostenkasten_rechts);
                // Three rows below the frame's top, in column V, is the bottom-right corner; that
                // row is also shrunk. The frame therefore covers four rows from A to V.
                schreibzelle.gehexZeilenweiter(3);
                string Zelle2 = schreibzelle.Zelle;
                AllgMethoden.xlsSetzeZeilenhoehe(xlws, Zelle2, 5.0);


                rg = xlws.get_Range(Zelle1, Zelle2);
                // A medium continuous border in automatic colour is drawn around the whole range,
                // with no inner lines.
                rg.BorderAround(XlLineStyle.xlContinuous, XlBorderWeight.xlMedium, XlColorIndex.xlColorIndexAutomatic, XlColorIndex.xlColorIndexAutomatic);
                schreibzelle.geheZuSpaltex("C");
                // From the bottom corner, the cursor moves two rows up in column C to the row just
                // below the shrunk top row, where the two bold label lines begin.
                schreibzelle.gehexZeilenweiter(-2);

                rg = xlws.get_Range(schreibzelle.Zelle, Missing.Value);
                rg.Font.Bold = true;
                rg.FormulaR1C1 = "Voranschlägige Gesamtkosten";
                schreibzelle.gehexZeilenweiter(1);
                rg.Font.Bold = true;


                rg = xlws.get_Range(schreibzelle.Zelle, Missing.Value);
                rg.FormulaR1C1 = "einschließlich Mehrwertsteuer";
                rg.Font.Bold = true;
                // The cursor moves three rows from the second label row, past the frame's bottom
                // margin, so the returned position lies below the framed total.
                schreibzelle.gehexZeilenweiter(3);

                #endregion        //// //// Gesamtkosten //// brutto, Summe aller einzelnen Kostenblöcke inkl. MWST             down hier


                // Column Z is handed to the shared helper only after all cells of the page are
                // written.
                AllgMethoden.PutzeSpalteZ(xlws);

                // Umbruchstelle bereits über dem Block 04-Gesamtkosten
                Umbruchblöcke.Add(new Umbruchblock("EndZeileGesamtkostenLetzterBlock", merkerzelleStartGesamtKosten.Zeile, schreibzelle.Zeile, xlws));

                // The same cursor object passed in is returned, now positioned below the title
                // page.
                return new rueckwerte_titelblatt { xlsnav = schreibzelle };
            }
            catch (Exception e)
            {
                // Any Interop or conversion exception ends here, and the message shows the full
                // exception text to the user.
                MeldungsFenster_.Zeigen("Herausschreiben des Angebots-Titelblattes fehlgeschlagen\n\n" + e);

                // The whole Excel application is closed, not just this sheet, so the worksheet
                // passed in can no longer be used by the caller.
                xlws.Application.Quit();
                // The caller gets a navigator built from an empty cell name and must not continue
                // writing with it as if the page had been completed.
                return new rueckwerte_titelblatt { xlsnav = new xlsNavi(""), };
            }
        }

        #endregion
    }
}
