/*
 * Writes the water house-connection order into an Excel worksheet as cost rows, in the same order
 * as the gas writer. The navigator starts at D6, is set for the omTB variant and moved to
 * PH_D_A_T_U_M1, and every row writer receives the current WsN. The main block adds a Bauwasser
 * row before the optional conduit row. The disconnection and transfer blocks are always written,
 * and the transfer block adds a surround row whose costs are summed into its VAT and gross lines.
 * No cross marks are drawn. Page deletion uses the spans 1–84, 85–170 and 171–244, and placeholder
 * replacement runs last, after all three placeholder searches.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Excel = Microsoft.Office.Interop.Excel;
using _Excel = Microsoft.Office.Interop.Excel;
using SYVELIO;
using log4net;

using Hausanschlussangebote;

namespace Hausanschlussangebote
{
    /// <summary>
    /// Static holder for the water writer, with no state of its own.
    /// </summary>
    public static class Auftrag_Wasser
    {

        /// <summary>
        /// Takes the same parameters as the gas writer. The water object supplies all labels and
        /// amounts, including the surround cost object that gas does not use.
        /// </summary>
        public static void SchreibeAuftrag_Wasser(Excel.Worksheet xlws, Dictionary<string, string> Platzhalter, SYVELIO.ExcelDatei xlsdat, int omTB, Gewerk wasser)
        {
            // Prints a section marker so the water step can be found in the console output.
            Console.WriteLine("\n------------\n05-Auftrag_Wasser");


            //Headline
            xlsNavi WsN = new xlsNavi("D6");
            // The returned navigator replaces WsN, and the row writers use whatever WsN holds when
            // they are called.
            WsN = xlsArbeitsauftraege.SetzeOMTBSpaltenDMPZ(WsN, omTB);
            // Select(true) makes this sheet the sole selection before the placeholder search.
            xlws.Select(true);
            // Positions WsN at the first cost block by searching for its placeholder text.
            WsN = xlsArbeitsauftraege.StarteKostenblockBeiFundDesPlatzhalters(xlws, WsN, "PH_D_A_T_U_M1");

            /// <summary>
            /// Kosten 10 Baukostenzuschuss nach § 9 AVB
            /// </summary>

            if (wasser.bkz == "0")
            {
                // The BKZ check comes first, so an exact "0" gives the "entfällt" label whatever
                // the order type. Any other text, such as "0,00", goes on to the order-type
                // checks.
                xlsEinzelkosten.SchreibeKostenZeileBKZ(xlws, wasser, WsN, "Baukostenzuschuss nach § 9 AVB entfällt", wasser.bkz, wasser.bkz);
            }
            else if (wasser.auftragsart == "Neuerstellung nach Abtrennung")
            {
                // Reached only for a BKZ other than "0" on an order re-created after a
                // disconnection.
                xlsEinzelkosten.SchreibeKostenZeileBKZ(xlws, wasser, WsN, "BKZ: Leistungserhöhung nach erf. Abtrennung", wasser.bkz, wasser.bkz);
            }
            else if (wasser.auftragsart == "Verlängerung" || wasser.auftragsart == "Umlegung" || wasser.auftragsart == "Verlängerung mit GW im gemeins. Graben" || wasser.auftragsart == "Umlegung mit GW im gemeins. Graben" || wasser.auftragsart == "Änderung" || wasser.auftragsart == "Änderung mit GW im gemeins. Graben")
            {
                // These six order types share one label, matched exactly and case-sensitively.
                xlsEinzelkosten.SchreibeKostenZeileBKZ(xlws, wasser, WsN, "BKZ: Leistungserhöhung", wasser.bkz, wasser.bkz);
            }
            else
            {
                // Every unlisted or empty order type ends here with the standard label.
                xlsEinzelkosten.SchreibeKostenZeileBKZ(xlws, wasser, WsN, "Baukostenzuschuss nach § 9 AVB", wasser.bkz, wasser.bkz);
            }

            /// <summary>
            /// Kosten 30 Pauschaler Grundbetrag
            /// </summary>


            xlsEinzelkosten.SchreibeKostenZeile(xlws, wasser, WsN, "Pauschaler Grundbetrag", wasser.kosten_pauschal_otb, wasser.kosten_pauschal_mtb);

            /// <summary>
            /// Kosten 40 Mehrkosten weil andere Trassenführung Strasse (Geradeauskosten)
            /// </summary>

            xlsEinzelkosten.SchreibeMehrKostenStrZeile(xlws, wasser, WsN, " m Mehrlänge auf Straße à ", wasser.kosten_ltg_strasse, wasser.kosten_ltg_strasse, wasser.mpreis_strasse, wasser.zu_ber_ll_strasse);


            /// <summary>
            /// Kosten 50 Mehrkosten weil andere Trassenführung Grundstück (Geradeauskosten + Grundstueckszuschlag)
            /// </summary>

            xlsEinzelkosten.SchreibeMehrKostenGrundstZeile(xlws, wasser, omTB, WsN, " m auf Grundstück à ", wasser.kosten_ll_gs_otb, wasser.kosten_ll_gs_mtb, wasser.zuschlag_gs_otb, wasser.zuschlag_gs_mtb, wasser.zu_ber_ll_gs);



            /// <summary>
            /// Kosten 60 Vorverlegung
            /// </summary>

            xlsEinzelkosten.SchreibeKostenZeile(xlws, wasser, WsN, "Kosten Vorverlegung", wasser.kosten_vorverleg, wasser.kosten_vorverleg);


            /// <summary>
            /// Kosten 90 Baustromwasser
            /// </summary>
            xlsEinzelkosten.SchreibeKostenZeile(xlws, wasser, WsN, "Kosten Bauwasser", wasser.kosten_baustromwasser, wasser.kosten_baustromwasser);
            // Written only when both conduit strings are non-empty. Otherwise the row is omitted.
            if (wasser.laenge_leerrohr != "" && wasser.kosten_leerrohr != "")
            {
                double leerrohr_preis = Convert.ToDouble(wasser.kosten_leerrohr) / Convert.ToDouble(wasser.laenge_leerrohr);
                // Both amount columns carry the original cost string, and only the label shows the
                // computed price.
                xlsEinzelkosten.SchreibeKostenZeile(xlws, wasser, WsN, "Kosten Leerrohr-" + wasser.art_leerrohr + " (" + wasser.laenge_leerrohr + "m à " + leerrohr_preis + "€)", wasser.kosten_leerrohr, wasser.kosten_leerrohr);
            }


            /// <summary>
            /// Pauschkosten-Nachlass
            /// </summary>
            xlsEinzelkosten.SchreibeKostenZeile(xlws, wasser, WsN, "Pauschkosten-Nachlass", wasser.pauschkostennlass, wasser.pauschkostennlass);

            /// <summary>
            /// Kostennachlass
            /// </summary>

            xlsEinzelkosten.SchreibeKostenZeile(xlws, wasser, WsN, wasser.kostennlass_grund, wasser.kostennlass_betrag, wasser.kostennlass_betrag);

            /// <summary>
            /// Summe OHNE separater Arbeitsblaetter ohne MWSt
            /// </summary>
            xlsEinzelkosten.SchreibeKostensummenZeile(xlws, wasser, WsN, "Summe Wasser", wasser.kosten_abzuegl_separateArbeitsblaetter.ges_otb_omwst, wasser.kosten_abzuegl_separateArbeitsblaetter.ges_mtb_omwst);

            /// <summary>
            /// Kosten NN Mehrwertsteuer
            /// </summary>
            xlsEinzelkosten.SchreibeKostenZeile(xlws, wasser, WsN, wasser.MWSt_xProzentMehrwertsteuer(), wasser.kosten_abzuegl_separateArbeitsblaetter.mwst_otb, wasser.kosten_abzuegl_separateArbeitsblaetter.mwst_mtb);

            /// <summary>
            /// Summe OHNE separater Arbeitsblaetter m MWSt
            /// </summary>
            xlsEinzelkosten.SchreibeKostensummenZeile(xlws, wasser, WsN, "Gesamtkosten einschl. MWSt.", wasser.kosten_abzuegl_separateArbeitsblaetter.ges_otb, wasser.kosten_abzuegl_separateArbeitsblaetter.ges_mtb);

            /// <summary>
            /// Abtrennung Tabelle ausfuellen
            /// </summary>

            WsN = xlsArbeitsauftraege.StarteKostenblockBeiFundDesPlatzhalters(xlws, WsN, "PH_D_A_T_U_M2");

            // Unlike gas, the disconnection block has no condition, so PH_D_A_T_U_M2 is always
            // searched and these three rows are always written.
            xlsEinzelkosten.SchreibeKostenZeile(xlws, wasser, WsN, wasser.abtrennungsart_text, wasser.kosten_abtrennung.ges_otb_omwst, wasser.kosten_abtrennung.ges_mtb_omwst);
            // The VAT label comes from kosten_abtrennung, not from the water object.
            xlsEinzelkosten.SchreibeKostenZeile(xlws, wasser, WsN, wasser.kosten_abtrennung.MWSt_xProzentMehrwertsteuer(), wasser.kosten_abtrennung.mwst_otb, wasser.kosten_abtrennung.mwst_mtb);
            xlsEinzelkosten.SchreibeKostensummenZeile(xlws, wasser, WsN, "Gesamtkosten einschl. MWSt.", wasser.kosten_abtrennung.ges_otb, wasser.kosten_abtrennung.ges_mtb);

            /// <summary>
            /// Übergabeschrank Tabelle ausfuellen
            /// </summary>

            WsN = xlsArbeitsauftraege.StarteKostenblockBeiFundDesPlatzhalters(xlws, WsN, "PH_D_A_T_U_M3");

            // Also unconditional: one net row for the transfer cabinet and one for its surround,
            // labelled with Uebergabevorrichtung.Umrandung.
            xlsEinzelkosten.SchreibeKostenZeile(xlws, wasser, WsN, wasser.ueschraenke_text, wasser.kosten_uebergabevorrichtung.ges_otb_omwst, wasser.kosten_uebergabevorrichtung.ges_mtb_omwst);
            xlsEinzelkosten.SchreibeKostenZeile(xlws, wasser, WsN, wasser.Uebergabevorrichtung.Umrandung, wasser.kosten_uebergabevorrichtung_umrandung.ges_otb_omwst, wasser.kosten_uebergabevorrichtung_umrandung.ges_mtb_omwst);
            // VAT is summed from the double fields and turned back into a string with the current
            // culture. For example, 19.0 + 3.8 gives 22.8, which a German culture writes as
            // "22,8".
            xlsEinzelkosten.SchreibeKostenZeile(xlws, wasser, WsN, wasser.MWSt_xProzentMehrwertsteuer(), (wasser.kosten_uebergabevorrichtung.mwst_otb_double + wasser.kosten_uebergabevorrichtung_umrandung.mwst_otb_double).ToString(), (wasser.kosten_uebergabevorrichtung.mwst_mtb_double + wasser.kosten_uebergabevorrichtung_umrandung.mwst_mtb_double).ToString());
            // The gross row adds the cabinet and surround totals the same way, so it covers both
            // net rows above.
            xlsEinzelkosten.SchreibeKostensummenZeile(xlws, wasser, WsN, "Gesamtkosten einschl. MWSt.", (wasser.kosten_uebergabevorrichtung.ges_otb_double + wasser.kosten_uebergabevorrichtung_umrandung.ges_otb_double).ToString(), (wasser.kosten_uebergabevorrichtung.ges_mtb_double + wasser.kosten_uebergabevorrichtung_umrandung.ges_mtb_double).ToString());


            /// <summary>
            /// Kopfseiten Loeschung
            /// </summary>

            xlsArbeitsauftraege.LoescheSeite1oder2oder3oder4(xlws, wasser, 1, 84, 85, 170, 171, 244, 0, 0);

            //Arbeitsblätter sind oben ein paarmal neu hinzugekommen, dadurch immer wieder neue Arbeitsblattnummern
            xlsdat.AktuellesArbeitsblatt = xlsdat.Applikation.Worksheets[xlws.Name];

            //nach erfolgreichem Schreiben Platzhalter den Platzhalterhashtabelle loeschen
            xlsdat.ErsetzePlatzhalterArbeitsblatt(Platzhalter);
        }

    }
}
