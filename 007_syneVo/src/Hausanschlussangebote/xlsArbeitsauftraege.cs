/*
 * Fills and reshapes an Excel worksheet of work orders through the Excel interop API, writing to
 * cell addresses and row numbers that the caller passes in. Writer methods put work order numbers,
 * order types, architect data and "X" marks into those cells, and the Strom trade gets one extra
 * cell. LoescheSeite1oder2oder3oder4 removes pages whose cost or choice is empty by having
 * LoescheSeite paste the rows below a page over it. BerechneAufgeteilteKostenSummen splits a
 * trade's totals into the part on separate sheets and the remainder. FindeAlle locates placeholder
 * text, which StarteKostenblockBeiFundDesPlatzhalters replaces with today's date to start a cost
 * block.
 */
using System.Collections.Generic;
using Microsoft.Office.Interop.Excel;
using SYVELIO;

namespace Hausanschlussangebote
{
    public static class xlsArbeitsauftraege
    {
        // Kopiervorlage-Excel wird wie folgt geparst:
        /* - Hier werden die Parameter gesetzt, d.h., wo was reingeschrieben wird
        */

        public static void SchreibeArbeitsauftragsnummer(Worksheet xlwsh, Gewerk sparte,
            string angebotsnummer, string aanr, string aanr_abtr, string aanr_ueschraenke, string aanr_stromhakasten)
        {
            // Range[aanr, aanr] is the single cell aanr. The main and box orders get suffix /01
            // and the separation order /03, so offer 4711 gives "Arbeitsauftrag Nr. 4711/01".
            Range arbeitsauftragsnummer = xlwsh.Range[aanr, aanr];
            arbeitsauftragsnummer.Font.Bold = true;
            arbeitsauftragsnummer.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            arbeitsauftragsnummer.FormulaR1C1 = "Arbeitsauftrag Nr. " + angebotsnummer + "/01";
            Range abtrennungsauftragsnummer = xlwsh.Range[aanr_abtr];
            abtrennungsauftragsnummer.Font.Bold = true;
            abtrennungsauftragsnummer.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            abtrennungsauftragsnummer.FormulaR1C1 = "Arbeitsauftrag Nr. " + angebotsnummer + "/03";
            Range umschraenkeauftragsnummer = xlwsh.Range[aanr_ueschraenke];
            umschraenkeauftragsnummer.Font.Bold = true;
            umschraenkeauftragsnummer.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            umschraenkeauftragsnummer.FormulaR1C1 = "Arbeitsauftrag Nr. " + angebotsnummer + "/01";
            // Only the Strom trade has the connection box cell; for other trades
            // aanr_stromhakasten is not used.
            if (sparte.Name == "Strom")
            {
                Range hakastenauftragsnummer = xlwsh.Range[aanr_stromhakasten];
                hakastenauftragsnummer.Font.Bold = true;
                hakastenauftragsnummer.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                hakastenauftragsnummer.FormulaR1C1 = "Arbeitsauftrag Nr. " + angebotsnummer + "/01";
            }
        }



        public static void SchreibeAngebotsart(Worksheet xlwsh, Gewerk sparte,
            string aa_pos, string aa_abtr_pos, string aa_ueschraenke_pos, string aa_stromhakasten_pos)
        {
            string auftragsart = sparte.auftragsart_text;
	        
            Range r_aa = xlwsh.Range[aa_pos];
            r_aa.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            r_aa.Font.Bold = true;
            // Each text is the trade name followed by the matching text from the Gewerk, for
            // example "Strom: " plus auftragsart_text.
            r_aa.FormulaR1C1 = sparte.Name + ": " + auftragsart;

            Range r_aa_abtrennung = xlwsh.Range[aa_abtr_pos];
            r_aa_abtrennung.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            r_aa_abtrennung.Font.Bold = true;
            r_aa_abtrennung.FormulaR1C1 = sparte.Name + ": " + sparte.abtrennungsart_text;

            Range r_aa_ueschraenke = xlwsh.Range[aa_ueschraenke_pos];
            r_aa_ueschraenke.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            r_aa_ueschraenke.Font.Bold = true;
            r_aa_ueschraenke.FormulaR1C1 = sparte.Name + ": " + sparte.ueschraenke_text;

            if (sparte.Name == "Strom")
            {
                Range r_aa_sth = xlwsh.Range[aa_stromhakasten_pos];
                r_aa_sth.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                r_aa_sth.Font.Bold = true;
                r_aa_sth.FormulaR1C1 = sparte.Name + ": " + sparte.name_hakasten;
            }
        }


        /// <summary>
        /// Writes a bold, centered X in Tahoma into one cell; font size 14 is the middle of the
        /// three sizes noted below.
        /// </summary>
        public static void MaleKreuzle(Worksheet xlwsh, string zelle)
        {
            Range r = xlwsh.Range[zelle, zelle];
            r.Font.Name = "Tahoma";
            r.Font.Bold = true;
            r.VerticalAlignment = XlVAlign.xlVAlignCenter;
            r.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            // 7=klein  / 14=mittel / 28=gross
            r.Font.Size = 14;
            r.FormulaR1C1 = "X";
        }

        
        /// <summary>
        /// Applies the same formatting as MaleKreuzle to each address in the list; an empty list
        /// changes nothing.
        /// </summary>
        public static void MaleMehrereKreuzle(Worksheet xlwsh, List<string> zellen)
        {
            foreach (string zelle in zellen)
            {
                Range r = xlwsh.Range[zelle];
                r.Font.Name = "Tahoma";
                r.Font.Bold = true;
                r.VerticalAlignment = XlVAlign.xlVAlignCenter;
                r.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                // 7=klein  / 14=mittel / 28=gross
                r.Font.Size = 14;
                r.FormulaR1C1 = "X";
            }
        }



        public static void SchreibeArchitekt(Worksheet xlwsh, Kontakte konsparte, string pos_archi, string pos_architel, string pos_archifax)
        {
            // Writes the architect's company and address as one line, plus the phone and fax
            // numbers; a null Architekt throws NullReferenceException.
            xlwsh.Range[pos_archi, pos_archi].FormulaR1C1 = konsparte.Architekt.FirmaAdrIn1Zeile();
            xlwsh.Range[pos_architel, pos_architel].FormulaR1C1 = konsparte.Architekt.Tel1;
            xlwsh.Range[pos_archifax, pos_archifax].FormulaR1C1 = konsparte.Architekt.Fax1;
        }



        public static void LoescheSeite1oder2oder3oder4(Worksheet xlwsh, Gewerk sparte,
            int Seite1_von, int Seite1_bis, int Seite2_von, int Seite2_bis, int Seite3_von, int Seite3_bis, int Seite4_von, int Seite4_bis)
        {
            // Pages are checked from 4 down to 1. LoescheSeite moves rows upward, so removing the
            // lower page first leaves the rows above it in place, and the row numbers of the
            // earlier pages stay correct as long as the pages lie in ascending row order. Page 4
            // is removed only for Strom, when NVL of the connection box total gives "0".
            if (sparte.Name == "Strom" && SYVELIO.Allgemein.NVL(sparte.kosten_hakasten.ges_otb_omwst, "0") == "0")
            {
                xlsArbeitsauftraege.LoescheSeite(xlwsh, sparte, Seite4_von, Seite4_bis);
            }
            // Page 3 is removed when NVL of the transfer device total gives "0".
            if (SYVELIO.Allgemein.NVL(sparte.kosten_uebergabevorrichtung.ges_otb_omwst, "0") == "0")
            {
                xlsArbeitsauftraege.LoescheSeite(xlwsh, sparte, Seite3_von, Seite3_bis);
            }
            // Page 2 is removed when NVL_Extrascharf returns an empty separation choice, and page
            // 1 when NVL returns an empty order type.
            if (SYVELIO.Allgemein.NVL_Extrascharf(sparte.abtren_janein) == "")
            {
                xlsArbeitsauftraege.LoescheSeite(xlwsh, sparte, Seite2_von, Seite2_bis);
            }
            if (SYVELIO.Allgemein.NVL(sparte.auftragsart) == "")
            {
                xlsArbeitsauftraege.LoescheSeite(xlwsh, sparte, Seite1_von, Seite1_bis);
            }
        }


        public static void LoescheSeite(Worksheet xlwsh, Gewerk sparte, int vonZeile, int bisZeile)
        {
            // Removes rows vonZeile to bisZeile by pasting the 400 whole rows below the page at
            // vonZeile. For example, von 50 and bis 99 copy rows 100 to 499 to start at row 50,
            // while rows 450 to 499 keep their previous content.
            Range range = xlwsh.Range["A" + (bisZeile + 1).ToString(), "U" + (bisZeile + 400).ToString()];
            range.EntireRow.Select();
            // Copy goes through the clipboard, and PasteSpecial with xlPasteAll brings over
            // values, formulas and formats.
            range.EntireRow.Copy();
            Range range2 = xlwsh.Range["A" + vonZeile.ToString()];
            range2.Select();
            range2.PasteSpecial(XlPasteType.xlPasteAll, XlPasteSpecialOperation.xlPasteSpecialOperationNone, false, false);
        }


        
        /// <summary>
        /// Berechnung der Gesamtkosten aufgeteilt nach den Abschnitten Übergabestation/Abtrennung/Übergabevorrichtung....
        /// Sowohl OhneMwst als auch MitMwst, signifikant für Hauses bzw. Strom
        /// </summary>
        public static void BerechneAufgeteilteKostenSummen(Gewerk sparte, double MwstDezimal)
        {
            // Lesekontrolle is replaced by an empty dictionary on every call.
            sparte.Lesekontrolle = new Dictionary<string, string>();
            try
            {

                // Strom adds the connection box costs, while all other trades add the border costs
                // of the transfer device instead. Each sum is computed as a double and stored back
                // as text.
                if (sparte.Name == "Strom")
                {
                    sparte.kosten_nur_separateArbeitsblaetter.ges_otb_omwst = System.Convert.ToString(
                    sparte.kosten_abtrennung.ges_otb_omwst_double
                    + sparte.kosten_uebergabevorrichtung.ges_otb_omwst_double
                    + sparte.kosten_hakasten.ges_otb_omwst_double);
                    sparte.kosten_nur_separateArbeitsblaetter.ges_mtb_omwst = System.Convert.ToString(
                    sparte.kosten_abtrennung.ges_mtb_omwst_double
                    + sparte.kosten_uebergabevorrichtung.ges_mtb_omwst_double
                    + sparte.kosten_hakasten.ges_mtb_omwst_double);
                }
                else
                {
                    sparte.kosten_nur_separateArbeitsblaetter.ges_otb_omwst = System.Convert.ToString(
                   sparte.kosten_abtrennung.ges_otb_omwst_double
                   + sparte.kosten_uebergabevorrichtung.ges_otb_omwst_double
                   + sparte.kosten_uebergabevorrichtung_umrandung.ges_otb_omwst_double);
                    sparte.kosten_nur_separateArbeitsblaetter.ges_mtb_omwst = System.Convert.ToString(
                    sparte.kosten_abtrennung.ges_mtb_omwst_double
                    + sparte.kosten_uebergabevorrichtung.ges_mtb_omwst_double
                    + sparte.kosten_uebergabevorrichtung_umrandung.ges_mtb_omwst_double);
                }

                // The remainder is the trade total minus the separate-sheet part: a total of 1000
                // with parts 100, 200 and 50 gives 350 on separate sheets and 650 remaining.
                sparte.kosten_abzuegl_separateArbeitsblaetter.ges_otb_omwst = System.Convert.ToString(
                    System.Convert.ToDouble(sparte.ges_otb_omwst)
                    - sparte.kosten_nur_separateArbeitsblaetter.ges_otb_omwst_double);

                sparte.kosten_abzuegl_separateArbeitsblaetter.ges_mtb_omwst = System.Convert.ToString(
                    System.Convert.ToDouble(sparte.ges_mtb_omwst)
                    - sparte.kosten_nur_separateArbeitsblaetter.ges_mtb_omwst_double);
            }
            catch (System.Exception ex1)
            {
                MeldungsFenster.Zeigen("Fehler beim Aufteilen der Kosten (Übergabevorrichtungen)" + "\n\n" + ex1.ToString());
            }

        }


        public static xlsNavi SetzeOMTBSpaltenDMPZ(xlsNavi schreibzelle, int omTB)
        {
            // Text goes to column D and the costs without TB to M. For the costs with TB, omTB 2
            // picks P, 0 picks Z, and any other value reuses M.
            schreibzelle.spalte_kostentext = "D";
            schreibzelle.spalte_kosten_oTB = "M";
            if (omTB == 2) { schreibzelle.spalte_kosten_mTB = "P"; }
            else if (omTB == 0) { schreibzelle.spalte_kosten_mTB = "Z"; }
            else { schreibzelle.spalte_kosten_mTB = schreibzelle.spalte_kosten_oTB; }
            return schreibzelle;
        }



        public static List<Range> FindeAlle(Worksheet aktuellesArbeitsblatt, string suchedieses)
        {
            List<Range> Trefferliste = new List<Range>();
            Range searchresult = null;
            Range firstFound = null;
            // Searches only A1:Z600 by cell values, matching parts of a cell, row by row and
            // ignoring case, since the last argument is MatchCase.
            Range cells = aktuellesArbeitsblatt.Range["A1", "Z600"];
            searchresult = cells.Find(suchedieses, System.Type.Missing, XlFindLookIn.xlValues, XlLookAt.xlPart, XlSearchOrder.xlByRows, XlSearchDirection.xlNext, false);
            // FindNext wraps around to the start, so the loop ends once it returns to the first
            // hit's address; with no hit the list stays empty.
            while (searchresult != null)
            {
                if (firstFound == null)
                {
                    firstFound = searchresult;
                }
                else if (searchresult.get_Address(XlReferenceStyle.xlA1) == firstFound.get_Address(XlReferenceStyle.xlA1))
                {
                    break;
                }
                try
                {
                    Trefferliste.Add(searchresult);
                }
                catch (System.Exception ex)
                {
                    SYVELIO.MeldungsFenster.Zeigen("Suchbegriff " + suchedieses + " wurde nicht gefunden\r\n" + ex.ToString());
                }
                searchresult = cells.FindNext(searchresult);
            }
            return Trefferliste;
        }


        public static xlsNavi StarteKostenblockBeiFundDesPlatzhalters(Worksheet xlws, xlsNavi schreibzelle, string Platzhaltertextdatum)
        {
            SYVELIO.Datumsfunktionen datum = new SYVELIO.Datumsfunktionen();
            // The caret is passed as literal search text, since Range.Find does not use regular
            // expressions.
            List<Range> suchergebnisse = FindeAlle(xlws, "^" + Platzhaltertextdatum);
            // Takes the first hit in row order; with no hit the list is empty and indexing throws
            // ArgumentOutOfRangeException.
            Range suchtreffer = suchergebnisse[0];
            // The cell name is stored before the placeholder is overwritten with today's date, so
            // schreibzelle points at the date cell when the info line is written.
            schreibzelle.Zelle = AllgMethoden.xlsHoleZellennameAusExcelRange(suchtreffer);
            suchtreffer.FormulaR1C1 = datum.HoleHeutigesDatum();
            AllgMethoden.xlsSchreibeInfoZeileMitOhneTB_NORMAL(schreibzelle, xlws);
            return schreibzelle;
        }
    }
}
