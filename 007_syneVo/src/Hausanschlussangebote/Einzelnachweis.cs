/*
 * Writes a cost breakdown into an Excel worksheet, with one block each for gas, fw, water, strom,
 * lwl and msp. The blocks always come in that order, and each is written only when its own
 * condition holds. A single xlsNavi, schreibzelle, is the shared cursor: each helper call writes
 * at its position and moves it, so the order of calls inside a section decides the row layout. For
 * each written block, the start and end rows are appended to the caller's Umbruchblöcke list. The
 * cursor is returned at the end, or null after an exception, which is reported together with the
 * progress marker fehlmeld.
 */
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using SYVELIO;
using Ionic.Zip;

namespace Hausanschlussangebote
{
    /// <summary>
    /// Holds no state; its one method works only through its arguments and the static helpers of
    /// xlsEinzelkosten, AllgMethoden and SYVELIO.
    /// </summary>
    public class Einzelnachweis
    {


        /// <summary>
        /// Schreibe den Einzelnachwies
        /// </summary>
        /// <param name="xlws"></param>
        /// <param name="xlsdat"></param>
        public xlsNavi SchreibeEinzelnachweis(xlsNavi schreibzelle, Worksheet xlws, SYVELIO.ExcelDatei xlsdat, List<Umbruchblock> Umbruchblöcke, Projekt projekt, int omTB, Gewerk gas, Gewerk wasser, Gewerk strom, Gewerk lwl, Gewerk fw, Gewerk msp)
        {
            // Progress marker included in the error message. It is raised step by step through the
            // gas section so a failure there can be narrowed down; the later sections do not
            // change it.
            int fehlmeld = 1;
            try
            {

                // Selects this worksheet in Excel, replacing any other selected sheets, before
                // anything is written.
                xlws.Select(true);

            fehlmeld = 2;

            // Gap placed before each section header. A section first copies the cursor as its
            // start, then advances by this count, so each recorded block includes the gap above
            // it.
            int Spartenabstandslos = 2; // soviele Zeilen zwischen den Sparten aufs nächste Sparten-Beginn
            
            // --- Gas ---
            schreibzelle.spalte_spartenkasten_links = "E";
            // The box columns E to V are set once here and are not changed later in this method,
            // so every section's box uses them.
            schreibzelle.spalte_spartenkasten_rechts = "V";
            // The gas block is written when gas has an id or when abtren_janein is filled. Without
            // an auftragsart, the detail rows are skipped. The block then holds the header, the
            // Abtrennung, discount and surcharge blocks, the sum, the tax line and the total.
            if (gas.id != null || SYVELIO.Allgemein.NVL_Extrascharf(gas.abtren_janein) != "")
            {
                // A separate xlsNavi built from the current cell keeps the section's start row
                // while schreibzelle moves on. It is read only when the Umbruchblock is added at
                // the end of the section.
                xlsNavi startgas = new xlsNavi(schreibzelle.Zelle);
                schreibzelle.gehexZeilenweiter(Spartenabstandslos);
     // The header is written for every gas block, even when the detail rows below are skipped.
     xlsEinzelkosten.SchreibeSpartenKopf(xlws, gas, schreibzelle, "Gasversorgung");

                fehlmeld = 3;
                if (SYVELIO.Allgemein.NVL_Extrascharf(gas.auftragsart) != "")
                {
                    xlsEinzelkosten.xlsSchreibeAuftragsart_MaleSpartenkasten(xlws, gas, schreibzelle);

                    fehlmeld = 4;
                        // Writes four parameter labels. The first value row below carries power
                        // and nominal width; the second carries zaehlergroesse and the plot
                        // length.
                        xlsEinzelkosten.SchreibeTechnParameterInKasten(xlws, gas, schreibzelle, "Leistung (lt. Angabe)", "DN", "Leitungslänge im Grundstück","Bemessung");
                        // Called with -1, so the value rows start relative to where the label call
                        // left the cursor, not one step further on.
                        schreibzelle.gehexZeilenweiter(-1);

                        // Every "DN" is removed from the nominal width, so "DN 40" becomes " 40"
                        // with its leading space. The last argument is "ja" here and "nein" on the
                        // second value row.
                        xlsEinzelkosten.xlsSchreibeKastenzeileFett_SU(gas.leistung + " kW", System.Text.RegularExpressions.Regex.Replace(gas.nennweite.ToString(), "DN", ""), schreibzelle, xlws, "ja");

                        fehlmeld = 5;                        
                        // ",.+$" cuts zaehlergroesse at its first comma, dropping the comma and
                        // everything after it, so "X,Y" becomes "X". A value without a comma stays
                        // unchanged.
                        xlsEinzelkosten.xlsSchreibeKastenzeileFett_SU(System.Text.RegularExpressions.Regex.Replace(gas.zaehlergroesse.ToString(), ",.+$", ""), gas.ll_gs + " m", schreibzelle, xlws, "nein");

                    fehlmeld = 6;
                    // Advances by 3 past the box before the info line that precedes the cost rows.
                    schreibzelle.gehexZeilenweiter(3);
                    // The same info-line call is made in every section, right before its first
                    // cost row.
                    AllgMethoden.xlsSchreibeInfoZeileMitOhneTB_NORMAL(schreibzelle, xlws);
                    schreibzelle.gehexZeilenweiter(1);
                    // A BKZ of exactly "0" changes only the label to the "entfällt" wording;
                    // gas.bkz is still passed as the amount in both columns.
                    if(gas.bkz == "0") { xlsEinzelkosten.SchreibeKostenZeileBKZ(xlws, gas, schreibzelle, "Baukostenzuschuss nach § 11 NDAV entfällt", gas.bkz, gas.bkz); }
                    else { xlsEinzelkosten.SchreibeKostenZeileBKZ(xlws, gas, schreibzelle, "Baukostenzuschuss nach § 11 NDAV", gas.bkz, gas.bkz); }

                    // This row takes separate otb and mtb amounts, while many later rows pass one
                    // value to both columns.
                    xlsEinzelkosten.SchreibeKostenZeile(xlws, gas, schreibzelle, "Pauschaler Grundbetrag", gas.kosten_pauschal_otb, gas.kosten_pauschal_mtb);

                    fehlmeld = 7;
                    // Besides the two amounts, the street row receives the metre price and the
                    // length to bill next to the label fragment. Every section calls it with the
                    // same parameter pattern.
                    xlsEinzelkosten.SchreibeMehrKostenStrZeile(xlws, gas, schreibzelle, " m Mehrlänge auf Straße à ", gas.kosten_ltg_strasse, gas.kosten_ltg_strasse, gas.mpreis_strasse, gas.zu_ber_ll_strasse);
                    // Of the row writers used here, only this one also receives omTB, together
                    // with separate otb/mtb costs and surcharges.
                    xlsEinzelkosten.SchreibeMehrKostenGrundstZeile(xlws, gas, omTB, schreibzelle, " m auf Grundstück à ", gas.kosten_ll_gs_otb, gas.kosten_ll_gs_mtb, gas.zuschlag_gs_otb, gas.zuschlag_gs_mtb, gas.zu_ber_ll_gs);

                    xlsEinzelkosten.SchreibeKostenZeile(xlws, gas, schreibzelle, "Kosten Vorverlegung", gas.kosten_vorverleg, gas.kosten_vorverleg);

                    fehlmeld = 8;
                    // Kosten Übergabevorrichtung sind seit V7 eine Objektvariable
                    xlsEinzelkosten.SchreibeKostenZeile(xlws, gas, schreibzelle, "Gas-Übergabeschrank", gas.kosten_uebergabevorrichtung.ges_otb_omwst, gas.kosten_uebergabevorrichtung.ges_mtb_omwst);
                    
                    //Kosten Leerrohr(Bohrung unter Hx oder Asphalt)
                    if (gas.kosten_leerrohr != "" && gas.laenge_leerrohr != "")
                    {
                        double kosten_l = (Convert.ToDouble(gas.kosten_leerrohr) / Convert.ToDouble(gas.laenge_leerrohr));
                        // The billed amount is the whole kosten_leerrohr in both columns. kosten_l
                        // appears only in the label, formatted by double.ToString without
                        // rounding.
                        xlsEinzelkosten.SchreibeKostenZeile(xlws, gas, schreibzelle, "Kosten Leerrohr-" + gas.art_leerrohr + " (" + gas.laenge_leerrohr + "m à " + kosten_l.ToString() + "€)", gas.kosten_leerrohr, gas.kosten_leerrohr);
                    }
                }
                // The Abtrennung, discount and surcharge blocks are written in this order before
                // the sum, whether or not the detail rows ran.
                xlsEinzelkosten.SchreibeBlockKostenAbtrennung(xlws, gas, schreibzelle);
                xlsEinzelkosten.SchreibeBlockKostenNachlaesse(xlws, gas, schreibzelle);
                xlsEinzelkosten.SchreibeBlockKostenAufschlaege(xlws, gas, schreibzelle);
                // Last progress-marker value set in this method.
                fehlmeld = 9;
                // The sum row shows the totals already held by the gas object; the rows written
                // above are not added up here.
                xlsEinzelkosten.SchreibeKostensummenZeile(xlws, gas, schreibzelle, "Summe Gas", gas.ges_otb_omwst, gas.ges_mtb_omwst);

                // The string from HoleMehrwersteuerberechnungsfälle decides which tax rows appear.
                // A value matching none of the four cases writes no tax row at all.
                switch(gas.HoleMehrwersteuerberechnungsfälle())
                {
                    case "Auftragsart ohne Abtrennung":
                        xlsEinzelkosten.SchreibeKostenZeile(xlws, gas, schreibzelle, gas.MWSt_xProzentMehrwertsteuer(), gas.mwst_otb, gas.mwst_mtb);
                        break;

                    case "Auftragsart mit Abtrennung, gleicher MWSt-Satz":
                        xlsEinzelkosten.SchreibeKostenZeile(xlws, gas, schreibzelle, gas.MWSt_xProzentMehrwertsteuer(), (Convert.ToDouble(gas.mwst_otb) + Convert.ToDouble(gas.kosten_abtrennung.mwst_otb)).ToString(), (Convert.ToDouble(gas.mwst_mtb) + Convert.ToDouble(gas.kosten_abtrennung.mwst_mtb)).ToString());
                        break;

                    case "Auftragsart mit Abtrennung, unterschiedlicher MWSt-Satz":
                        // With differing rates, two rows are written, each labelled with its own
                        // rate. The second label gets " (Abtrennung)" appended.
                        xlsEinzelkosten.SchreibeKostenZeile(xlws, gas, schreibzelle, gas.MWSt_xProzentMehrwertsteuer(), gas.mwst_otb, gas.mwst_mtb);
                        xlsEinzelkosten.SchreibeKostenZeile(xlws, gas, schreibzelle, gas.kosten_abtrennung.MWSt_xProzentMehrwertsteuer() + " (Abtrennung)", gas.kosten_abtrennung.mwst_otb, gas.kosten_abtrennung.mwst_mtb);
                        break;

                    case "nur Abtrennung":
                        // Writes only the Abtrennung tax row, labelled with the Abtrennung's own
                        // rate.
                        xlsEinzelkosten.SchreibeKostenZeile(xlws, gas, schreibzelle, gas.kosten_abtrennung.MWSt_xProzentMehrwertsteuer() + " (Abtrennung)", gas.kosten_abtrennung.mwst_otb, gas.kosten_abtrennung.mwst_mtb);
                        break;
                }
                // The total box closes the section. The following advance moves the cursor past
                // it, so the recorded end row lies after the box.
                xlsEinzelkosten.SchreibeGesamtkostenInKasten(xlws, gas, schreibzelle, "Gesamtkosten Gashausanschluss");
                schreibzelle.gehexZeilenweiter(1);
                // The recorded span runs from the start copy, taken before the gap, to the current
                // cursor row. It is labelled "Einzelkosten Gas"; the later sections use
                // "Einzelnachweis" labels and msp uses "Erläuterungen".
                Umbruchblöcke.Add(new Umbruchblock("Einzelkosten Gas", startgas.Zeile, schreibzelle.Zeile, xlws));
            }

            // --- Fernwärme ---
            if (fw.id != null)
            {
                // The start row is captured before either gap variant, so a title line, when
                // written, belongs to this block's span.
                xlsNavi startfw = new xlsNavi(schreibzelle.Zelle);
                // reines_fw_angebot changes the block in three places: a title line before the
                // header, the "(BKZ)" label, and an extra fixed row near the end.
                if (fw.reines_fw_angebot)
                {
                    schreibzelle.gehexZeilenweiter(1);
                    xlsEinzelkosten.SchreibeFWEinzel_TitelEinzelnachweis(xlws, fw, schreibzelle, "Aufschlüsselung der Gesamtkostenübersicht:");
                    // The explicit moves in this branch add up to 1 + (2 - 1) = 2, the same as the
                    // else branch.
                    schreibzelle.gehexZeilenweiter(Spartenabstandslos - 1);
                }
                else
                {
                    schreibzelle.gehexZeilenweiter(Spartenabstandslos);
                }
     xlsEinzelkosten.SchreibeSpartenKopf(xlws, fw, schreibzelle, "Fernwärmeversorgung");
                // Unlike gas, water and strom, the box and detail rows here are written
                // unconditionally, without an auftragsart check.
                xlsEinzelkosten.xlsSchreibeAuftragsart_MaleSpartenkasten(xlws, fw, schreibzelle);
                // Only three labels are passed. The second value row below leaves its first cell
                // empty.
                xlsEinzelkosten.SchreibeTechnParameterInKasten(xlws, fw, schreibzelle, "Leistung (lt. Angabe)", "DN", "Leitungslänge im Grundstück");
                schreibzelle.gehexZeilenweiter(-1);

                // "DN" is stripped from nennweite only when it is non-empty; an empty value is
                // passed through as "".
                xlsEinzelkosten.xlsSchreibeKastenzeileFett_SU(fw.fw_leist.ToString() + " kW", (fw.nennweite != "") ? System.Text.RegularExpressions.Regex.Replace(fw.nennweite.ToString(), "DN", "") : fw.nennweite, schreibzelle, xlws, "ja");
                xlsEinzelkosten.xlsSchreibeKastenzeileFett_SU("", fw.ll_gs + " m", schreibzelle, xlws, "nein");

                schreibzelle.gehexZeilenweiter(3);
                AllgMethoden.xlsSchreibeInfoZeileMitOhneTB_NORMAL(schreibzelle, xlws);
                // Like the other sections, this one moves one row down before the BKZ line.
                schreibzelle.gehexZeilenweiter(1);
                // The BKZ label has three variants: "entfällt" for "0", "(BKZ)" for a pure offer,
                // and a plain label otherwise. The amount is fw.bkz in every case.
                if (fw.bkz == "0") { xlsEinzelkosten.SchreibeKostenZeileBKZ(xlws, fw, schreibzelle, "Baukostenzuschuss entfällt", fw.bkz, fw.bkz); }
                else if (fw.reines_fw_angebot) { xlsEinzelkosten.SchreibeKostenZeileBKZ(xlws, fw, schreibzelle, "Baukostenzuschuss (BKZ)", fw.bkz, fw.bkz); }
                else { xlsEinzelkosten.SchreibeKostenZeileBKZ(xlws, fw, schreibzelle, "Baukostenzuschuss", fw.bkz, fw.bkz); }

                // Both "Nein" gives the plain label, and exactly one "Ja" gives the 50 % label.
                // Every other combination, including both "Ja" or any other value, falls to the 75
                // % label. All four variants bill kosten_pauschal_mtb in both columns.
                if (fw.umsteller == "Nein" && fw.mitversorgt == "Nein") { xlsEinzelkosten.SchreibeKostenZeile(xlws, fw, schreibzelle, "Pauschaler Grundbetrag", fw.kosten_pauschal_mtb, fw.kosten_pauschal_mtb); }
                else if (fw.umsteller == "Ja" && fw.mitversorgt == "Nein") { xlsEinzelkosten.SchreibeKostenZeile(xlws, fw, schreibzelle, "Pauschaler Grundbetrag incl. 50% Ermässig.", fw.kosten_pauschal_mtb, fw.kosten_pauschal_mtb); }
                else if (fw.umsteller == "Nein" && fw.mitversorgt == "Ja") { xlsEinzelkosten.SchreibeKostenZeile(xlws, fw, schreibzelle, "Pauschaler Grundbetrag incl. 50% Ermässig.", fw.kosten_pauschal_mtb, fw.kosten_pauschal_mtb); }
                else { xlsEinzelkosten.SchreibeKostenZeile(xlws, fw, schreibzelle, "Pauschaler Grundbetrag incl. 75% Ermässig.", fw.kosten_pauschal_mtb, fw.kosten_pauschal_mtb); }

                xlsEinzelkosten.SchreibeMehrKostenStrZeile(xlws, fw, schreibzelle, " m Mehrlänge auf Straße à ", fw.kosten_ltg_strasse, fw.kosten_ltg_strasse, fw.mpreis_strasse, fw.zu_ber_ll_strasse);
                xlsEinzelkosten.SchreibeMehrKostenGrundstZeile(xlws, fw, omTB, schreibzelle, " m auf Grundstück à ", fw.kosten_ll_gs_otb, fw.kosten_ll_gs_mtb, fw.zuschlag_gs_otb, fw.zuschlag_gs_mtb, fw.zu_ber_ll_gs);

                xlsEinzelkosten.SchreibeKostenZeile(xlws, fw, schreibzelle, "Kosten Vorverlegung", fw.kosten_vorverleg, fw.kosten_vorverleg);
                // The cellar-line row reuses the street-row helper, passing kosten_ll_kl,
                // zuschlag_kl and zu_ber_ll_kl in the price and length positions.
                xlsEinzelkosten.SchreibeMehrKostenStrZeile(xlws, fw, schreibzelle, " m Kellerleitung à ", fw.kosten_ll_kl, fw.kosten_ll_kl, fw.zuschlag_kl, fw.zu_ber_ll_kl);


                // A bauseits amount of exactly "0" bills the station at kosten_uebstation. Any
                // other value bills kosten_uebstation_abzgl_bauseits and shows both figures inside
                // the label.
                if (fw.kostennlass_station_bauseits == "0") { xlsEinzelkosten.SchreibeKostenZeile(xlws, fw, schreibzelle, "FW Mess-/Regelstrecke EVU", fw.kosten_uebstation, fw.kosten_uebstation); }
                else { xlsEinzelkosten.SchreibeKostenZeile(xlws, fw, schreibzelle, "Kompaktstation bauseits (" + fw.kosten_uebstation + " € " + fw.kostennlass_station_bauseits + " € )", fw.kosten_uebstation_abzgl_bauseits, fw.kosten_uebstation_abzgl_bauseits); }
                // Called for every block of this section, whatever kosten_pauschal_kl holds.
                xlsEinzelkosten.SchreibeKostenZeile(xlws, fw, schreibzelle, "Kellerleitung 2-10 m, pauschal", fw.kosten_pauschal_kl, fw.kosten_pauschal_kl);
                // Same metre-price calculation and skip rule as in the gas section.
                if (fw.kosten_leerrohr != "" && fw.laenge_leerrohr != "")
                {
                    double kosten_l = (Convert.ToDouble(fw.kosten_leerrohr) / Convert.ToDouble(fw.laenge_leerrohr));
                    xlsEinzelkosten.SchreibeKostenZeile(xlws, fw, schreibzelle, "Kosten Leerrohr-" + fw.art_leerrohr + " (" + fw.laenge_leerrohr + "m à " + kosten_l.ToString() + "€)", fw.kosten_leerrohr, fw.kosten_leerrohr);
                }
                if (fw.reines_fw_angebot)
                {
                    // The fixed amount "800" goes into both columns; it is not taken from fw.
                    xlsEinzelkosten.SchreibeKostenZeile(xlws, fw, schreibzelle, "Zusätzliche Anschlusskosten (2. Anfahrt)", "800", "800");
                }

                // No Abtrennung block is written here, only the discount and surcharge blocks.
                xlsEinzelkosten.SchreibeBlockKostenNachlaesse(xlws, fw, schreibzelle);
                xlsEinzelkosten.SchreibeBlockKostenAufschlaege(xlws, fw, schreibzelle);

                xlsEinzelkosten.SchreibeKostensummenZeile(xlws, fw, schreibzelle, "Summe Fernwärme", fw.ges_otb_omwst, fw.ges_mtb_omwst);

                // A single tax row; there is no tax-case selection as in gas.
                xlsEinzelkosten.SchreibeKostenZeile(xlws, fw, schreibzelle, fw.MWSt_xProzentMehrwertsteuer(), fw.mwst_otb, fw.mwst_mtb);

                xlsEinzelkosten.SchreibeGesamtkostenInKasten(xlws, fw, schreibzelle, "Gesamtkosten Fernwärmehausanschluss");

                // Sets the otb cost column to "P" after the block. The water, strom, lwl and msp
                // sections do the same after theirs.
                schreibzelle.spalte_kosten_oTB = "P";
                schreibzelle.gehexZeilenweiter(1);
                Umbruchblöcke.Add(new Umbruchblock("Einzelnachweis Fernmwärme", startfw.Zeile, schreibzelle.Zeile, xlws));
            }

            // --- Wasser ---
            if (wasser.id != null)
            {
                xlsNavi startwasser = new xlsNavi(schreibzelle.Zelle);
                // Selects the cursor cell in Excel before the water block; the same call is made
                // again at its end.
                xlws.Range[schreibzelle.Zelle].Select();
                schreibzelle.gehexZeilenweiter(Spartenabstandslos);
     xlsEinzelkosten.SchreibeSpartenKopf(xlws, wasser, schreibzelle, "Trinkwasserversorgung");
                // Water detail rows depend on auftragsart being non-empty after NVL. strom and lwl
                // use the same check.
                if (SYVELIO.Allgemein.NVL(wasser.auftragsart) != "")
                {
                    xlsEinzelkosten.xlsSchreibeAuftragsart_MaleSpartenkasten(xlws, wasser, schreibzelle);

                        xlsEinzelkosten.SchreibeTechnParameterInKasten(xlws, wasser, schreibzelle, "Leistung (lt. Angabe)", "DN", "Leitungslänge im Grundstück");
                        schreibzelle.gehexZeilenweiter(-1);

                        // "^.*\|\s" greedily removes everything through the last "|" followed by
                        // whitespace, so "A | B | C" becomes "C". A value without such a pipe is
                        // kept whole. The width loses "DN" as in gas.
                        xlsEinzelkosten.xlsSchreibeKastenzeileFett_SU(System.Text.RegularExpressions.Regex.Replace(wasser.zaehlergroesse.ToString(), @"^.*\|\s", ""), System.Text.RegularExpressions.Regex.Replace(wasser.nennweite.ToString(), "DN", ""), schreibzelle, xlws, "ja");
                        xlsEinzelkosten.xlsSchreibeKastenzeileFett_SU("", wasser.ll_gs + " m", schreibzelle, xlws, "nein");

                    schreibzelle.gehexZeilenweiter(3);
                    AllgMethoden.xlsSchreibeInfoZeileMitOhneTB_NORMAL(schreibzelle, xlws);
                    schreibzelle.gehexZeilenweiter(1);
                    // A BKZ of "0" gives the "entfällt" wording, while wasser.bkz is still passed
                    // as the amount.
                    if (wasser.bkz == "0") { xlsEinzelkosten.SchreibeKostenZeileBKZ(xlws, wasser, schreibzelle, "Baukostenzuschuss nach § 9 AVB entfällt", wasser.bkz, wasser.bkz); }
                    else { xlsEinzelkosten.SchreibeKostenZeileBKZ(xlws, wasser, schreibzelle, "Baukostenzuschuss nach § 9 AVB", wasser.bkz, wasser.bkz); }

                    xlsEinzelkosten.SchreibeKostenZeile(xlws, wasser, schreibzelle, "Pauschaler Grundbetrag", wasser.kosten_pauschal_otb, wasser.kosten_pauschal_mtb);

                    xlsEinzelkosten.SchreibeMehrKostenStrZeile(xlws, wasser, schreibzelle, " m Mehrlänge auf Straße à ", wasser.kosten_ltg_strasse, wasser.kosten_ltg_strasse, wasser.mpreis_strasse, wasser.zu_ber_ll_strasse);

                    xlsEinzelkosten.SchreibeMehrKostenGrundstZeile(xlws, wasser, omTB, schreibzelle, " m auf Grundstück à ", wasser.kosten_ll_gs_otb, wasser.kosten_ll_gs_mtb, wasser.zuschlag_gs_otb, wasser.zuschlag_gs_mtb, wasser.zu_ber_ll_gs);
                    xlsEinzelkosten.SchreibeKostenZeile(xlws, wasser, schreibzelle, "Kosten Vorverlegung", wasser.kosten_vorverleg, wasser.kosten_vorverleg);
                    // Uses the field kosten_baustromwasser, which the strom section also bills,
                    // there labelled as Baustrom.
                    xlsEinzelkosten.SchreibeKostenZeile(xlws, wasser, schreibzelle, "Kosten Bauwasser", wasser.kosten_baustromwasser, wasser.kosten_baustromwasser);
                    // Kosten Übergabevorrichtung sind seit V7 eine Objektvariable
                    xlsEinzelkosten.SchreibeKostenZeile(xlws, wasser, schreibzelle, "Wasser-Übergabeschacht", wasser.kosten_uebergabevorrichtung.ges_otb_omwst, wasser.kosten_uebergabevorrichtung.ges_mtb_omwst);
                    // The border row takes its amounts from a second object,
                    // kosten_uebergabevorrichtung_umrandung.
                    xlsEinzelkosten.SchreibeKostenZeile(xlws, wasser, schreibzelle, "Schachtumrandung", wasser.kosten_uebergabevorrichtung_umrandung.ges_otb_omwst, wasser.kosten_uebergabevorrichtung_umrandung.ges_mtb_omwst);

                    if (wasser.kosten_leerrohr != "" && wasser.laenge_leerrohr != "")
                    {
                        double kosten_l = (Convert.ToDouble(wasser.kosten_leerrohr) / Convert.ToDouble(wasser.laenge_leerrohr));
                        xlsEinzelkosten.SchreibeKostenZeile(xlws, wasser, schreibzelle, "Kosten Leerrohr-" + wasser.art_leerrohr + " (" + wasser.laenge_leerrohr + "m à " + kosten_l.ToString() + "€)", wasser.kosten_leerrohr, wasser.kosten_leerrohr);
                    }
                }
                // As in gas, these blocks and the totals are written even when auftragsart is
                // empty. A water block can then consist of the header, these blocks and the
                // totals.
                xlsEinzelkosten.SchreibeBlockKostenAbtrennung(xlws, wasser, schreibzelle);
                xlsEinzelkosten.SchreibeBlockKostenNachlaesse(xlws, wasser, schreibzelle);
                xlsEinzelkosten.SchreibeBlockKostenAufschlaege(xlws, wasser, schreibzelle);
                xlsEinzelkosten.SchreibeKostensummenZeile(xlws, wasser, schreibzelle, "Summe Wasser", wasser.ges_otb_omwst, wasser.ges_mtb_omwst);
                // One tax row only, without the four-way choice used for gas.
                xlsEinzelkosten.SchreibeKostenZeile(xlws, wasser, schreibzelle, wasser.MWSt_xProzentMehrwertsteuer(), wasser.mwst_otb, wasser.mwst_mtb);
                xlsEinzelkosten.SchreibeGesamtkostenInKasten(xlws, wasser, schreibzelle, "Gesamtkosten Wasserhausanschluss");

                schreibzelle.spalte_kosten_oTB = "P";
                schreibzelle.gehexZeilenweiter(1);
                Umbruchblöcke.Add(new Umbruchblock("Einzelnachweis Wasser", startwasser.Zeile, schreibzelle.Zeile, xlws));
                // Leaves Excel's selection on the cursor cell after the block.
                xlws.Range[schreibzelle.Zelle].Select();
            }

            // --- Strom ---
            if (strom.id != null)
            {
                xlsNavi startstrom = new xlsNavi(schreibzelle.Zelle);
                schreibzelle.gehexZeilenweiter(Spartenabstandslos);
     xlsEinzelkosten.SchreibeSpartenKopf(xlws, strom, schreibzelle, "Stromversorgung");
                if (SYVELIO.Allgemein.NVL(strom.auftragsart) != "")
                {
                    xlsEinzelkosten.xlsSchreibeAuftragsart_MaleSpartenkasten(xlws, strom, schreibzelle);

                        // An empty second label leaves the box without a DN heading;
                        // Leitungsquerschnitt is the fourth label.
                        xlsEinzelkosten.SchreibeTechnParameterInKasten(xlws, strom, schreibzelle, "Leistung (lt. Angabe)", "", "Leitungslänge im Grundstück", "Leitungsquerschnitt");
                        schreibzelle.gehexZeilenweiter(-1);

                    // Zu Zaehlergroesse gehoert auch die Absicherung, im Falle von Verstärkungen aber aus verstärkungsbezüglichen Feldern entnehmen:
                    if (Convert.ToDouble(strom.kosten_absicherung) > 0)
                        strom.absicherung = strom.abs_absi + " A, " + strom.abs_leist +" kW";

                    // When kosten_absicherung is above 0, the lines above overwrite
                    // strom.absicherung on the passed object itself. For example, abs_absi 63 and
                    // abs_leist 43 give "63 A, 43 kW". The pattern then removes everything through
                    // the last "A, ", leaving "43 kW", and a value without "A, " is shown whole.
                    // kosten_absicherung must parse as a number, or the conversion throws into the
                    // catch.
                    string Absicherung = System.Text.RegularExpressions.Regex.Replace(strom.absicherung.ToString(), @"^.*A\,\s", "");

                    // The first value row shows only the stripped Absicherung; the second shows
                    // kabeltyp and the plot length.
                    xlsEinzelkosten.xlsSchreibeKastenzeileFett_SU(Absicherung, "", schreibzelle, xlws, "nein");
                        xlsEinzelkosten.xlsSchreibeKastenzeileFett_SU(strom.kabeltyp, strom.ll_gs + " m", schreibzelle, xlws, "nein");

                    schreibzelle.gehexZeilenweiter(3);
                    AllgMethoden.xlsSchreibeInfoZeileMitOhneTB_NORMAL(schreibzelle, xlws);
                    schreibzelle.gehexZeilenweiter(1);
                    // Same "0" rule as the other sections, here with the § 11 NAV wording.
                    if (strom.bkz == "0") { xlsEinzelkosten.SchreibeKostenZeileBKZ(xlws, strom, schreibzelle, "Baukostenzuschuss nach § 11 NAV entfällt", strom.bkz, strom.bkz); }
                    else { xlsEinzelkosten.SchreibeKostenZeileBKZ(xlws, strom, schreibzelle, "Baukostenzuschuss nach § 11 NAV", strom.bkz, strom.bkz); }

                    xlsEinzelkosten.SchreibeKostenZeile(xlws, strom, schreibzelle, "Pauschaler Grundbetrag", strom.kosten_pauschal_otb, strom.kosten_pauschal_mtb);

                    xlsEinzelkosten.SchreibeMehrKostenStrZeile(xlws, strom, schreibzelle, " m Mehrlänge auf Straße à ", strom.kosten_ltg_strasse, strom.kosten_ltg_strasse, strom.mpreis_strasse, strom.zu_ber_ll_strasse);
                    xlsEinzelkosten.SchreibeMehrKostenGrundstZeile(xlws, strom, omTB, schreibzelle, " m auf Grundstück à ", strom.kosten_ll_gs_otb, strom.kosten_ll_gs_mtb, strom.zuschlag_gs_otb, strom.zuschlag_gs_mtb, strom.zu_ber_ll_gs);

                    xlsEinzelkosten.SchreibeKostenZeile(xlws, strom, schreibzelle, "Kosten Vorverlegung", strom.kosten_vorverleg, strom.kosten_vorverleg);
                    xlsEinzelkosten.SchreibeKostenZeile(xlws, strom, schreibzelle, "Kosten Baustrom", strom.kosten_baustromwasser, strom.kosten_baustromwasser);

                    // Bills kosten_absicherung, the same value that decided the absicherung
                    // overwrite above, in both columns under a fixed label.
                    xlsEinzelkosten.SchreibeKostenZeile(xlws, strom, schreibzelle, "Kosten erhöhte Leistung (ab 62 kW 90 €/kW)", strom.kosten_absicherung, strom.kosten_absicherung);

                    xlsEinzelkosten.SchreibeKostenZeile(xlws, strom, schreibzelle, "Kosten verstärkter Hausanschluss", strom.verst_stromanschluss, strom.verst_stromanschluss);
                    // The amounts come from the totals of the kosten_hakasten object.
                    xlsEinzelkosten.SchreibeKostenZeile(xlws, strom, schreibzelle, "Kosten Hausanschlusskasten", strom.kosten_hakasten.ges_otb_omwst, strom.kosten_hakasten.ges_mtb_omwst);
                    // Kosten Zaehleranschlusssaeule sind seit V7 eine Objektvariable als Uebergabevorrichtung aufgefuehrt.
                    xlsEinzelkosten.SchreibeKostenZeile(xlws, strom, schreibzelle, "Kosten Zähleranschlusssäule", strom.kosten_uebergabevorrichtung.ges_otb_omwst, strom.kosten_uebergabevorrichtung.ges_mtb_omwst);

                    xlsEinzelkosten.SchreibeKostenZeile(xlws, strom, schreibzelle, "Kosten Durchbruch", strom.kosten_durchbruch, strom.kosten_durchbruch);


                    if (strom.kosten_leerrohr != "" && strom.laenge_leerrohr != "")
                    {
                        double kosten_l = (Convert.ToDouble(strom.kosten_leerrohr) / Convert.ToDouble(strom.laenge_leerrohr));
                        xlsEinzelkosten.SchreibeKostenZeile(xlws, strom, schreibzelle, "Kosten Leerrohr-" + strom.art_leerrohr + " (" + strom.laenge_leerrohr + "m à " + kosten_l.ToString() + "€)", strom.kosten_leerrohr, strom.kosten_leerrohr);
                    }
                }
                // As in gas and water, these blocks run regardless of auftragsart.
                xlsEinzelkosten.SchreibeBlockKostenAbtrennung(xlws, strom, schreibzelle);
                xlsEinzelkosten.SchreibeBlockKostenNachlaesse(xlws, strom, schreibzelle);
                xlsEinzelkosten.SchreibeBlockKostenAufschlaege(xlws, strom, schreibzelle);
                xlsEinzelkosten.SchreibeKostensummenZeile(xlws, strom, schreibzelle, "Summe Strom", strom.ges_otb_omwst, strom.ges_mtb_omwst);
                xlsEinzelkosten.SchreibeKostenZeile(xlws, strom, schreibzelle, strom.MWSt_xProzentMehrwertsteuer(), strom.mwst_otb, strom.mwst_mtb);
                xlsEinzelkosten.SchreibeGesamtkostenInKasten(xlws, strom, schreibzelle, "Gesamtkosten Stromhausanschluss");
                schreibzelle.gehexZeilenweiter(1);
                schreibzelle.spalte_kosten_oTB = "P";
                Umbruchblöcke.Add(new Umbruchblock("Einzelnachweis Strom", startstrom.Zeile, schreibzelle.Zeile, xlws));
            }

            // --- LWL-Hausanschluss ------------------------------------------------------------------

            if (lwl.id != null && lwl.weiterberechnung == "Ja" && SYVELIO.Allgemein.NVL(lwl.auftragsart) != "Leerrohrverlegung") // bei Leerrohrverlegung keine Weiterverrechnung
            {
                // Entered only when lwl has an id, weiterberechnung is exactly "Ja" and
                // auftragsart is not "Leerrohrverlegung".
                xlsNavi startlwl = new xlsNavi(schreibzelle.Zelle);
      schreibzelle.gehexZeilenweiter(Spartenabstandslos);
                xlsEinzelkosten.SchreibeSpartenKopf(xlws, lwl, schreibzelle, "LWL-Hausanschluss");
                // lwl gets no box and no parameter rows. Its auftragsart_text goes into the
                // current cell through FormulaR1C1, with the standard bold-left format, and the
                // cursor then moves by 2.
                SYVELIO.ExcelText.FormatZelle_StandardFettLinks(xlws, schreibzelle).FormulaR1C1 = lwl.auftragsart_text;
                schreibzelle.gehexZeilenweiter(2);

                AllgMethoden.xlsSchreibeInfoZeileMitOhneTB_NORMAL(schreibzelle, xlws);
                schreibzelle.gehexZeilenweiter(1);

                // Unlike the other sections, a BKZ of "0" writes no row at all here.
                if (lwl.bkz != "0") { xlsEinzelkosten.SchreibeKostenZeileBKZ(xlws, lwl, schreibzelle, "Baukostenzuschuss", lwl.bkz, lwl.bkz); }


                // Only base amount, street and plot rows follow; no Vorverlegung, Abtrennung,
                // discount or surcharge rows are written for lwl.
                xlsEinzelkosten.SchreibeKostenZeile(xlws, lwl, schreibzelle, "Pauschaler Grundbetrag", lwl.kosten_pauschal_otb, lwl.kosten_pauschal_mtb);
                xlsEinzelkosten.SchreibeMehrKostenStrZeile(xlws, lwl, schreibzelle, " m Mehrlänge auf Straße à ", lwl.kosten_ltg_strasse, lwl.kosten_ltg_strasse, lwl.mpreis_strasse, lwl.zu_ber_ll_strasse);
                xlsEinzelkosten.SchreibeMehrKostenGrundstZeile(xlws, lwl, omTB, schreibzelle, " m auf Grundstück à ", lwl.kosten_ll_gs_otb, lwl.kosten_ll_gs_mtb, lwl.zuschlag_gs_otb, lwl.zuschlag_gs_mtb, lwl.zu_ber_ll_gs);

                //Summe LWL
                xlsEinzelkosten.SchreibeKostensummenZeile(xlws, lwl, schreibzelle, "Summe LWL", lwl.ges_otb_omwst, lwl.ges_mtb_omwst);
                // Single tax row, followed by the total box.
                xlsEinzelkosten.SchreibeKostenZeile(xlws, lwl, schreibzelle, lwl.MWSt_xProzentMehrwertsteuer(), lwl.mwst_otb, lwl.mwst_mtb);
                xlsEinzelkosten.SchreibeGesamtkostenInKasten(xlws, lwl, schreibzelle, "Gesamtkosten LWL-Hausanschluss");
                schreibzelle.gehexZeilenweiter(1);

                schreibzelle.spalte_kosten_oTB = "P";
                Umbruchblöcke.Add(new Umbruchblock("Einzelnachweis LWL", startlwl.Zeile, schreibzelle.Zeile, xlws));
            }


            // --- Mehrsparten-Hauseinführung ---
            if (msp.ges_otb_omwst != null && msp.ges_otb_omwst != "0")
            {
                // Entered when msp.ges_otb_omwst is neither null nor the exact string "0". An
                // empty string or "0.00" still enters.
                xlsNavi startmsp = new xlsNavi(schreibzelle.Zelle);
                schreibzelle.gehexZeilenweiter(Spartenabstandslos);
                // Overwrites msp.auftragsart on the passed object before SchreibeSpartenKopf
                // receives it. The value stays on the object after this method returns.
                msp.auftragsart = "Arbeits- und Materialkosten";
        xlsEinzelkosten.SchreibeSpartenKopf(xlws, msp, schreibzelle, "Mehrsparten-Hauseinführung");

                // Advances only 1 before the info line; msp has no box or parameter rows.
                schreibzelle.gehexZeilenweiter(1);

                AllgMethoden.xlsSchreibeInfoZeileMitOhneTB_NORMAL(schreibzelle, xlws);
                schreibzelle.gehexZeilenweiter(1);

                // Two cost rows, msp and msp_bohrung, each passed to both columns.
                xlsEinzelkosten.SchreibeKostenZeile(xlws, msp, schreibzelle, "Mehrsparten-Hauseinführung", msp.msp, msp.msp);
                xlsEinzelkosten.SchreibeKostenZeile(xlws, msp, schreibzelle, "Kosten Bohrung", msp.msp_bohrung, msp.msp_bohrung);

                //Summe

                xlsEinzelkosten.SchreibeKostensummenZeile(xlws, msp, schreibzelle, "Summe Mehrsparten-Hauseinführung", msp.ges_otb_omwst, msp.ges_mtb_omwst);
                xlsEinzelkosten.SchreibeKostenZeile(xlws, msp, schreibzelle, msp.MWSt_xProzentMehrwertsteuer(), msp.mwst_otb, msp.mwst_mtb);
                xlsEinzelkosten.SchreibeGesamtkostenInKasten(xlws, msp, schreibzelle, "Gesamtkosten Mehrsparten-Hauseinf.");
                schreibzelle.spalte_kosten_oTB = "P";
                schreibzelle.gehexZeilenweiter(1);


                // The block is recorded under the label "Erläuterungen".
                Umbruchblöcke.Add(new Umbruchblock("Erläuterungen", startmsp.Zeile, schreibzelle.Zeile, xlws));
            }

                // Returns the same cursor object that was passed in, now positioned after the last
                // written block, so the caller continues writing from there.
                return schreibzelle;
            }
            catch (Exception fehler)
            {
                // Shows the marker and the full exception text, joined by CR LF line breaks.
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Schreiben des Einzelnachweises\r\nFehlermarke " + fehlmeld + "\r\n" + fehler);
                // A null return is the only failure signal. Rows written before the exception
                // remain in the sheet, and blocks already added stay in Umbruchblöcke.
                return null;
            }

        }
    }
}
