/*
 * Fills the electricity (Strom) order worksheet. Up to four cost blocks are written, each starting
 * at its own placeholder PH_D_A_T_U_M1 to PH_D_A_T_U_M4 and each guarded by its own data check.
 * Next, a page-removal helper is called with four row ranges. Placeholders are replaced, and every
 * cell containing "mm2" is then passed to a superscript formatter.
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
    public static class Auftrag_Strom
    {

        /// <summary>
        /// Fills the electricity work-order sheet: the connection cost block, then separate blocks
        /// for disconnection, transfer device and Hakasten, each only when it has data, then
        /// replaces placeholders and superscripts "mm2". If strom has no id the sheet is deleted
        /// and nothing more is done.
        /// </summary>
        public static void SchreibeAuftrag_Strom(Worksheet xlws, SYVELIO.ExcelDatei xlsdat, int omTB, Gewerk strom, Dictionary<string, string> Platzhalter, Projekt projekt, Kontakte konstrom, int angi)
        {
            Console.WriteLine("\n------------\n05-Auftrag_Strom");

            // The position starts at D4 and is adjusted for omTB. Each block below moves it to its
            // own placeholder before writing.
            xlsNavi xlsposit = new xlsNavi("D4");
            xlsposit = xlsArbeitsauftraege.SetzeOMTBSpaltenDMPZ(xlsposit, omTB);
            xlws.Select(true);
            // Vertical and horizontal page centring are switched off for the printed sheet.
            xlws.PageSetup.CenterVertically = false;
            xlws.PageSetup.CenterHorizontally = false;

            //-----------------------
            // S TROM AP
            if (Allgemein.NVL_Extrascharf(strom.id) == "") { xlws.Delete(); return; } else  //  Ist das Objekt leer? Dann Arbeitsblatt löschen
            {

                #region Strom
                // The main connection block is written only when auftragsart is non-empty after
                // NVL. The later blocks do not depend on this check.
                if (Allgemein.NVL(strom.auftragsart) != "")       // Ist eine Auftragsart gewählt?
                {
                    xlsposit = xlsArbeitsauftraege.StarteKostenblockBeiFundDesPlatzhalters(xlws, xlsposit, "PH_D_A_T_U_M1");

                    // When bkz is "0", strom.bkz itself ("0") is written as the amount next to the
                    // "entfällt" label.
                    if (strom.bkz == "0")//Baukostenzuschuss Strom
                    {
                        xlsEinzelkosten.SchreibeKostenZeileBKZ(xlws, strom, xlsposit, "Baukostenzuschuss nach §11 NAV entfällt", strom.bkz, strom.bkz);
                    }
                    else
                    {
                        // The label is chosen by exact match on auftragsart. "Neuerstellung nach
                        // Abtrennung" is checked first, then the three change types; any other
                        // type gets the §11 NAV label.
                        if (strom.auftragsart == "Neuerstellung nach Abtrennung")
                        {
                            xlsEinzelkosten.SchreibeKostenZeileBKZ(xlws, strom, xlsposit, "BKZ: Leistungserhöhung nach erf. Abtrennung", strom.bkz, strom.bkz);
                        }
                        else
                        {
                            if (strom.auftragsart == "Verlängerung" || strom.auftragsart == "Umlegung" || strom.auftragsart == "Änderung")
                            {
                                xlsEinzelkosten.SchreibeKostenZeileBKZ(xlws, strom, xlsposit, "BKZ: Leistungserhöhung", strom.bkz, strom.bkz);
                            }
                            else
                            {
                                xlsEinzelkosten.SchreibeKostenZeileBKZ(xlws, strom, xlsposit, "Baukostenzuschuss nach §11 NAV", strom.bkz, strom.bkz);
                            }
                        }
                    }

                    xlsEinzelkosten.SchreibeKostenZeile(xlws, strom, xlsposit, "Pauschaler Grundbetrag", strom.kosten_pauschal_otb, strom.kosten_pauschal_mtb);
                    xlsEinzelkosten.SchreibeMehrKostenStrZeile(xlws, strom, xlsposit, " m Mehrlänge auf Straße à ", strom.kosten_ltg_strasse, strom.kosten_ltg_strasse, strom.mpreis_strasse, strom.zu_ber_ll_strasse);
                    xlsEinzelkosten.SchreibeMehrKostenGrundstZeile(xlws, strom, omTB, xlsposit, " m auf Grundstück à ", strom.kosten_ll_gs_otb, strom.kosten_ll_gs_mtb, strom.zuschlag_gs_otb, strom.zuschlag_gs_mtb, strom.zu_ber_ll_gs);
                    xlsEinzelkosten.SchreibeKostenZeile(xlws, strom, xlsposit, "Kosten Vorverlegung", strom.kosten_vorverleg, strom.kosten_vorverleg);
                    xlsEinzelkosten.SchreibeKostenZeile(xlws, strom, xlsposit, "Kosten Baustrom", strom.kosten_baustromwasser, strom.kosten_baustromwasser);
                    xlsEinzelkosten.SchreibeKostenZeile(xlws, strom, xlsposit, "Kosten erhöhte Leistung (90 €/kw bei >62 kW)", strom.kosten_absicherung, strom.kosten_absicherung);
                    xlsEinzelkosten.SchreibeKostenZeile(xlws, strom, xlsposit, "Kosten verstärkter Hausanschluss", strom.verst_stromanschluss, strom.verst_stromanschluss);
                    xlsEinzelkosten.SchreibeKostenZeile(xlws, strom, xlsposit, "Kosten Durchbruch", strom.kosten_durchbruch, strom.kosten_durchbruch);
                    // The conduit line needs both length and cost non-empty. The unit price is
                    // cost divided by length, e.g. 200 / 8 = 25 gives "(8m à 25€)".
                    if (strom.laenge_leerrohr != "" && strom.kosten_leerrohr != "")
                    {
                        double einzelkostenleerrohr = Convert.ToDouble(strom.kosten_leerrohr) / Convert.ToDouble(strom.laenge_leerrohr);
                        xlsEinzelkosten.SchreibeKostenZeile(xlws, strom, xlsposit, "Kosten Leerrohr-" + strom.art_leerrohr + " (" + strom.laenge_leerrohr + "m à " + einzelkostenleerrohr.ToString() + "€)", strom.kosten_leerrohr, strom.kosten_leerrohr);
                    }
                    xlsEinzelkosten.SchreibeKostenZeile(xlws, strom, xlsposit, "Pauschkosten-Nachlass", strom.pauschkostennlass, strom.pauschkostennlass);
                    xlsEinzelkosten.SchreibeKostenZeile(xlws, strom, xlsposit, strom.kostennlass_grund, strom.kostennlass_betrag, strom.kostennlass_betrag);

                    // The VAT rate is copied into kosten_abzuegl_separateArbeitsblaetter before
                    // its totals are read for the three summary lines.
                    strom.kosten_abzuegl_separateArbeitsblaetter.mwst_satz = strom.Mehrwersteuersatz.ToString();
                    // The summary lines take their totals from
                    // kosten_abzuegl_separateArbeitsblaetter, not from strom's own ges_ and mwst_
                    // fields.
                    xlsEinzelkosten.SchreibeKostensummenZeile(xlws, strom, xlsposit, "Summe Strom", strom.kosten_abzuegl_separateArbeitsblaetter.ges_otb_omwst, strom.kosten_abzuegl_separateArbeitsblaetter.ges_mtb_omwst);
                    xlsEinzelkosten.SchreibeKostenZeile(xlws, strom, xlsposit, strom.MWSt_xProzentMehrwertsteuer(), strom.kosten_abzuegl_separateArbeitsblaetter.mwst_otb, strom.kosten_abzuegl_separateArbeitsblaetter.mwst_mtb);
                    xlsEinzelkosten.SchreibeKostensummenZeile(xlws, strom, xlsposit, "Gesamtkosten einschl. MWSt.", strom.kosten_abzuegl_separateArbeitsblaetter.ges_otb, strom.kosten_abzuegl_separateArbeitsblaetter.ges_mtb);

                }
                #endregion Strom

                #region Auftrag_ABTR
                // Any non-empty value of abtren_janein, after NVL_Extrascharf, writes the
                // disconnection block.
                if (Allgemein.NVL_Extrascharf(strom.abtren_janein) != "")      //Ist eine Abtrennung durchzuführen?
                {
                    xlsposit = xlsArbeitsauftraege.StarteKostenblockBeiFundDesPlatzhalters(xlws, xlsposit, "PH_D_A_T_U_M2");

                    // The disconnection block has one cost line labelled abtrennungsart_text, with
                    // the net amounts of kosten_abtrennung.
                    xlsEinzelkosten.SchreibeKostenZeile(xlws, strom, xlsposit, strom.abtrennungsart_text, strom.kosten_abtrennung.ges_otb_omwst, strom.kosten_abtrennung.ges_mtb_omwst);
                    // This VAT label comes from kosten_abtrennung, while the transfer-device and
                    // Hakasten blocks use strom's own MWSt_xProzentMehrwertsteuer().
                    xlsEinzelkosten.SchreibeKostenZeile(xlws, strom, xlsposit, strom.kosten_abtrennung.MWSt_xProzentMehrwertsteuer(), strom.kosten_abtrennung.mwst_otb, strom.kosten_abtrennung.mwst_mtb);
                    xlsEinzelkosten.SchreibeKostensummenZeile(xlws, strom, xlsposit, "Gesamtkosten einschl. MWSt.", strom.kosten_abtrennung.ges_otb, strom.kosten_abtrennung.ges_mtb);
                }
                #endregion Auftrag_ABTR

                #region Auftrag_UEV
                // The block is skipped when the net otb amount, defaulted to "0" by NVL, equals
                // the string "0". The test is a string comparison, so only the exact text "0"
                // counts as zero.
                if (SYVELIO.Allgemein.NVL(strom.kosten_uebergabevorrichtung.ges_otb_omwst, "0") != "0")      //Ist eine Übergabevorrichtung zu montieren?
                {
                    xlsposit = xlsArbeitsauftraege.StarteKostenblockBeiFundDesPlatzhalters(xlws, xlsposit, "PH_D_A_T_U_M3");

                    xlsEinzelkosten.SchreibeKostenZeile(xlws, strom, xlsposit, strom.ueschraenke_text, strom.kosten_uebergabevorrichtung.ges_otb_omwst, strom.kosten_uebergabevorrichtung.ges_mtb_omwst);
                    xlsEinzelkosten.SchreibeKostenZeile(xlws, strom, xlsposit, strom.MWSt_xProzentMehrwertsteuer(), strom.kosten_uebergabevorrichtung.mwst_otb, strom.kosten_uebergabevorrichtung.mwst_mtb);
                    xlsEinzelkosten.SchreibeKostensummenZeile(xlws, strom, xlsposit, "Gesamtkosten einschl. MWSt.", strom.kosten_uebergabevorrichtung.ges_otb, strom.kosten_uebergabevorrichtung.ges_mtb);
                }
                #endregion Auftrag_UEV

                #region Auftrag_Hakasten
                // The Hakasten block uses the same test on kosten_hakasten's net otb amount, with
                // name_hakasten as the line label.
                if (SYVELIO.Allgemein.NVL(strom.kosten_hakasten.ges_otb_omwst, "0") != "0")      //Ist ein Hakasten zu montieren?
                {
                    xlsposit = xlsArbeitsauftraege.StarteKostenblockBeiFundDesPlatzhalters(xlws, xlsposit, "PH_D_A_T_U_M4");

                    xlsEinzelkosten.SchreibeKostenZeile(xlws, strom, xlsposit, strom.name_hakasten, strom.kosten_hakasten.ges_otb_omwst, strom.kosten_hakasten.ges_mtb_omwst);
                    xlsEinzelkosten.SchreibeKostenZeile(xlws, strom, xlsposit, strom.MWSt_xProzentMehrwertsteuer(), strom.kosten_hakasten.mwst_otb, strom.kosten_hakasten.mwst_mtb);
                    xlsEinzelkosten.SchreibeKostensummenZeile(xlws, strom, xlsposit, "Gesamtkosten einschl. MWSt.", strom.kosten_hakasten.ges_otb, strom.kosten_hakasten.ges_mtb);
                }
                #endregion Auftrag_Hakasten

                // The helper receives strom and four start/end row pairs: 1–85, 86–172, 173–261
                // and 262–335. It runs only when strom has an id.
                xlsArbeitsauftraege.LoescheSeite1oder2oder3oder4(xlws, strom, 1, 85, 86, 172, 173, 261, 262, 335);         //Lösche Seite 1-3 oder 1-4 (4. Neue Seite)
            }


            #region PlatzhalterArbeitsblatt
            //Ersetze alle Platzhalter auf diesem Arbeitsblatt
            xlsdat.AktuellesArbeitsblatt = (Microsoft.Office.Interop.Excel.Worksheet)xlsdat.Applikation.Worksheets[xlws.Name];
            // Placeholders are replaced after the blocks are written and the helper has run, on
            // the sheet found by xlws.Name.
            xlsdat.ErsetzePlatzhalterArbeitsblatt(Platzhalter);
            #endregion PlatzhalterArbeitsblatt

            #region Hochstellen 2
            #region Vorbereitung
            // Any exception from the superscript step is caught and discarded. The cost lines and
            // placeholder replacements already made stay on the sheet.
            try
            {
                // The search runs on xlsdat.AktuellesArbeitsblatt, which was set just above to the
                // sheet named like xlws.
                List<Range> kwmos = xlsArbeitsauftraege.FindeAlle(xlsdat.AktuellesArbeitsblatt, "mm2");
                xlsZellnavi xlsposit2 = new xlsZellnavi();
                foreach (Range RAN in kwmos)
                {
                    // Each found Range is turned into a cell name, which is handed, with the
                    // cell's FormulaR1C1 text, to FormatZeichen_Hochgestellt on xlws.
                    string WoBinIch = AllgMethoden.xlsHoleZellennameAusExcelRange(RAN);

                    AllgMethoden.FormatZeichen_Hochgestellt(xlws, WoBinIch, RAN.FormulaR1C1.ToString());
                }
            }
            catch
            {

            }
            #endregion Vorbereitung
            #endregion Hochstellen 2
        }



    }
}
