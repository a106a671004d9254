/*
 * Fills the district-heating (Fernwärme) order worksheet from one Gewerk object. A cell position
 * is set up from D6 and omTB, moved to the placeholder PH_D_A_T_U_M1, and then handed to each
 * xlsEinzelkosten writer in turn. Those writers emit the subsidy line, the base-fee line, the
 * length and station surcharges, the optional conduit line and the discounts, followed by net sum,
 * VAT and gross total. Finally every placeholder on the sheet is replaced from the Platzhalter
 * dictionary.
 */
using SYVELIO;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using Microsoft.Office.Interop.Excel;


namespace Hausanschlussangebote
{
    public static class Auftrag_Fernwaerme
    {

        public static void SchreibeAuftrag_Fernwaerme(Worksheet xlws, Dictionary<string, string> Platzhalter, SYVELIO.ExcelDatei xlsdat, int omTB, Gewerk fw)
        {
            Console.WriteLine("\n------------\n05-Auftrag_Fernwaerme");

            // The position starts at D6 and is adjusted by SetzeOMTBSpaltenDMPZ for omTB. The same
            // xlsposit object is then passed to every write call below, so the order of the calls
            // is the order of the cost lines.
            xlsNavi xlsposit = new xlsNavi("D6");
            xlsposit = xlsArbeitsauftraege.SetzeOMTBSpaltenDMPZ(xlsposit, omTB);
            xlws.Select(true);


            //-----------------------

            //Einzelkosten schreiben

            xlsposit = xlsArbeitsauftraege.StarteKostenblockBeiFundDesPlatzhalters(xlws, xlsposit, "PH_D_A_T_U_M1");

            //BKZ
            if (fw.bkz == "0" || Allgemein.NVL_Double(fw.kostenn_bkz_entfaellt_2018) < 0)//Baukostenzuschuss Wärme
            {
                // This branch is taken when bkz is the exact string "0" or when
                // kostenn_bkz_entfaellt_2018 reads as a negative number through NVL_Double. For
                // example, bkz "1200" with that field "-1" still gives this line with amounts "0".
                xlsEinzelkosten.SchreibeKostenZeileBKZ(xlws, fw, xlsposit, "Baukostenzuschuss entfällt", "0","0");
            }
            else  //BKZ kann durch einen externen Wärmezuschuss entfallen
            {
                if (fw.bkz_entfaellt == "Ja")
                {
                    // When the subsidy is waived externally, the label keeps the waived amount,
                    // e.g. "Baukostenzuschuss (1200 €) entfällt", but both amount columns are
                    // written as "0".
                    xlsEinzelkosten.SchreibeKostenZeileBKZ(xlws, fw, xlsposit, "Baukostenzuschuss (" + fw.bkz + " €) entfällt", "0", "0");
                }
                else
                {
                    xlsEinzelkosten.SchreibeKostenZeileBKZ(xlws, fw, xlsposit, "Baukostenzuschuss", fw.bkz, fw.bkz);
                }
            }

            // Four label variants are chosen from umsteller and mitversorgt. Every variant passes
            // kosten_pauschal_mtb for both columns, so only the label text changes.
            if (fw.umsteller == "Nein" && fw.mitversorgt == "Nein")
            {
                xlsEinzelkosten.SchreibeKostenZeile(xlws, fw, xlsposit, "Pauschaler Grundbetrag",
                fw.kosten_pauschal_mtb, fw.kosten_pauschal_mtb);
            }
            else
            {
                if (fw.umsteller == "Ja" && fw.mitversorgt == "Nein")
                {
                    xlsEinzelkosten.SchreibeKostenZeile(xlws, fw, xlsposit, "Grundpauschale,50% ermässigt (Umsteller)",
                    fw.kosten_pauschal_mtb, fw.kosten_pauschal_mtb);
                }
                else
                {
                    if (fw.umsteller == "Nein" && fw.mitversorgt == "Ja")
                    {
                        xlsEinzelkosten.SchreibeKostenZeile(xlws, fw, xlsposit, "Grundpauschale,50% ermässigtg (Mitversorgung)",
                        fw.kosten_pauschal_mtb, fw.kosten_pauschal_mtb);
                    }
                    else
                    {


                        // This else is reached by any combination not matched above: both fields
                        // "Ja", but also empty or other values.
                        xlsEinzelkosten.SchreibeKostenZeile(xlws, fw, xlsposit, "Grundpauschale,75% ermässigt (Mitversorgung,Umsteller)",
                        fw.kosten_pauschal_mtb, fw.kosten_pauschal_mtb);

                    }
                }
            }


            // The street line receives the length price mpreis_strasse and the chargeable length
            // zu_ber_ll_strasse, besides the cost kosten_ltg_strasse for both columns.
            xlsEinzelkosten.SchreibeMehrKostenStrZeile(xlws, fw, xlsposit, " m Mehrlänge auf Straße à ", fw.kosten_ltg_strasse, fw.kosten_ltg_strasse, fw.mpreis_strasse, fw.zu_ber_ll_strasse);
            // This is the only writer given omTB and separate otb/mtb cost and surcharge fields.
            xlsEinzelkosten.SchreibeMehrKostenGrundstZeile(xlws, fw, omTB, xlsposit, " m auf Grundstück à ", fw.kosten_ll_gs_otb, fw.kosten_ll_gs_mtb, fw.zuschlag_gs_otb, fw.zuschlag_gs_mtb, fw.zu_ber_ll_gs);

            xlsEinzelkosten.SchreibeKostenZeile(xlws, fw, xlsposit, "Kosten Vorverlegung", fw.kosten_vorverleg, fw.kosten_vorverleg);

            // The basement-line length reuses the street-line writer, with zuschlag_kl as its unit
            // price and zu_ber_ll_kl as its length.
            xlsEinzelkosten.SchreibeMehrKostenStrZeile(xlws, fw, xlsposit, " m Kellerleitung à ", fw.kosten_ll_kl, fw.kosten_ll_kl, fw.zuschlag_kl, fw.zu_ber_ll_kl);

            //Abzug bauseitige Kompaktstation
            if (fw.kostennlass_station_bauseits == "0")
            {
                // Only the exact string "0" in kostennlass_station_bauseits selects the full
                // station cost; any other text takes the else branch.
                xlsEinzelkosten.SchreibeKostenZeile(xlws, fw, xlsposit, "FW Mess-/Regelstrecke EVU", fw.kosten_uebstation, fw.kosten_uebstation);
            }
            else
            {
                string text_fw = "Kompaktstation bauseits (" + fw.kosten_uebstation + " € " + fw.kostennlass_station_bauseits + " € )";
                // The label shows the full station cost and the on-site amount side by side, while
                // the amount written is kosten_uebstation_abzgl_bauseits.
                xlsEinzelkosten.SchreibeKostenZeile(xlws, fw, xlsposit, text_fw, fw.kosten_uebstation_abzgl_bauseits, fw.kosten_uebstation_abzgl_bauseits);
            }

            xlsEinzelkosten.SchreibeKostenZeile(xlws, fw, xlsposit, "Kellerleitung 2-10 m, pauschal", fw.kosten_pauschal_kl, fw.kosten_pauschal_kl);

            if (fw.kosten_leerrohr != "" && fw.laenge_leerrohr != "")
            {
                // The unit price is cost divided by length, e.g. "150" / "10" gives 15, so the
                // label reads "(10m à 15€)".
                double einzelkostenleerrohr = Convert.ToDouble(fw.kosten_leerrohr) / Convert.ToDouble(fw.laenge_leerrohr);
                xlsEinzelkosten.SchreibeKostenZeile(xlws, fw, xlsposit, "Kosten Leerrohr-" + fw.art_leerrohr + " (" + fw.laenge_leerrohr + "m à " + einzelkostenleerrohr.ToString() + "€)", fw.kosten_leerrohr, fw.kosten_leerrohr);
            }



            xlsEinzelkosten.SchreibeKostenZeile(xlws, fw, xlsposit, "Pauschkosten-Nachlass", fw.pauschkostennlass, fw.pauschkostennlass);
            // Here the label itself comes from data: kostennlass_grund is written as the text of
            // the discount line.
            xlsEinzelkosten.SchreibeKostenZeile(xlws, fw, xlsposit, fw.kostennlass_grund, fw.kostennlass_betrag, fw.kostennlass_betrag);

            // Summary lines follow: net sum, the VAT line labelled by
            // MWSt_xProzentMehrwertsteuer(), and the gross total, each with otb and mtb values.
            xlsEinzelkosten.SchreibeKostensummenZeile(xlws, fw, xlsposit, "Summe Fernwaerme", fw.ges_otb_omwst, fw.ges_mtb_omwst);
            xlsEinzelkosten.SchreibeKostenZeile(xlws, fw, xlsposit, fw.MWSt_xProzentMehrwertsteuer(), fw.mwst_otb, fw.mwst_mtb);
            xlsEinzelkosten.SchreibeKostensummenZeile(xlws, fw, xlsposit, "Gesamtkosten einschl. MWSt.", fw.ges_otb, fw.ges_mtb);

            //Ersetze alle Platzhalter auf diesem Arbeitsblatt
            xlsdat.AktuellesArbeitsblatt = (Microsoft.Office.Interop.Excel.Worksheet)xlsdat.Applikation.Worksheets[xlws.Name];
            // The workbook helper's current sheet is pointed at the sheet named like xlws before
            // the placeholders are replaced, so the replacement acts on this sheet.
            xlsdat.ErsetzePlatzhalterArbeitsblatt(Platzhalter);
        }



    }
}
