/*
 * Writes the gas house-connection order into an Excel worksheet as cost rows. A navigator starts
 * at D4 and is set up for the omTB variant. It is then moved to the PH_D_A_T_U_M1 placeholder, and
 * that same WsN value goes to every row writer until the next block start reassigns it. The main
 * block always has the BKZ, flat base, street and plot extra length, Vorverlegung, both discounts,
 * the net sum, VAT and the gross sum, with the conduit row only when its data is present. The
 * disconnection and transfer-cabinet blocks follow only when their checks pass. Pressure-level and
 * area-type crosses are then drawn, and LoescheSeite1oder2oder3oder4 is called with the spans
 * 1–83, 84–167 and 168–253. The placeholder replacement runs last, after every placeholder search.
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
using System.Windows.Forms;

namespace Hausanschlussangebote
{
    /// <summary>
    /// Holds only the static writer below and keeps no state of its own.
    /// </summary>
    public class Auftrag_Gas
    {
        /// <summary>
        /// The sheet receives every row. The placeholder map is applied only at the end, and xlsdat
        /// has its current sheet reset. omTB picks the cost columns and is also passed to the
        /// plot-length row. The gas object supplies every label and amount. Amounts travel as
        /// strings, with the _otb and _mtb values side by side in each call.
        /// </summary>
        public static void SchreibeAuftrag_Gas(Excel.Worksheet _xlws_gmontage, Dictionary<string, string> Platzhalter, SYVELIO.ExcelDatei xlsdat, int omTB, Gewerk gas)
        {

            // Prints a section marker so the gas step can be found in the console output.
            Console.WriteLine("\n------------\n05-Auftrag_Gas");

            //Headline
            xlsNavi WsN = new xlsNavi("D4");
            // The navigator returned here replaces WsN, and every row writer below receives
            // whatever WsN holds at the moment of its call.
            WsN = xlsArbeitsauftraege.SetzeOMTBSpaltenDMPZ(WsN, omTB);
            // Select(true) replaces any current selection with this sheet alone before the
            // placeholder search starts.
            _xlws_gmontage.Select(true);
            // Positions WsN at the first cost block, found by its placeholder text. The two later
            // blocks use the same call with the ...2 and ...3 placeholders.
            WsN = xlsArbeitsauftraege.StarteKostenblockBeiFundDesPlatzhalters(_xlws_gmontage, WsN, "PH_D_A_T_U_M1");

            /// <summary>
            /// Kosten 10 Baukostenzuschuss nach § 11 NDAV
            /// </summary>

            if (gas.bkz == "0")
            {
                // The checks run in this order, so a BKZ of exactly "0" wins over any order type.
                // For example, an "Umlegung" with bkz "0" still gets the "entfällt" label. The
                // comparison is an exact string match, so "0,00" or an empty value does not take
                // this branch.
                xlsEinzelkosten.SchreibeKostenZeileBKZ(_xlws_gmontage, gas, WsN, "Baukostenzuschuss nach § 11 NDAV entfällt", gas.bkz, gas.bkz);
            }
            else if (gas.auftragsart == "Neuerstellung nach Abtrennung")
            {
                // Reached only for a BKZ other than "0" on an order re-created after a
                // disconnection.
                xlsEinzelkosten.SchreibeKostenZeileBKZ(_xlws_gmontage, gas, WsN, "BKZ: Leistungserhöhung nach erf. Abtrennung", gas.bkz, gas.bkz);
            }
            else if (gas.auftragsart == "Verlängerung" || gas.auftragsart == "Umlegung" || gas.auftragsart == "Verlängerung mit GW im gemeins. Graben" || gas.auftragsart == "Umlegung mit GW im gemeins. Graben" || gas.auftragsart == "Änderung" || gas.auftragsart == "Änderung mit GW im gemeins. Graben")
            {
                // The six order types listed share one label, and the matching is exact and
                // case-sensitive.
                xlsEinzelkosten.SchreibeKostenZeileBKZ(_xlws_gmontage, gas, WsN, "BKZ: Leistungserhöhung", gas.bkz, gas.bkz);
            }
            else
            {
                // Any other order type falls through to the standard label, including an empty one
                // or one spelled differently.
                xlsEinzelkosten.SchreibeKostenZeileBKZ(_xlws_gmontage, gas, WsN, "Baukostenzuschuss nach § 11 NDAV", gas.bkz, gas.bkz);
            }

            /// <summary>
            /// Kosten 30 Pauschaler Grundbetrag
            /// </summary>


            xlsEinzelkosten.SchreibeKostenZeile(_xlws_gmontage, gas, WsN, "Pauschaler Grundbetrag", gas.kosten_pauschal_otb, gas.kosten_pauschal_mtb);

            /// <summary>
            /// Kosten 40 Mehrkosten weil andere Trassenführung Strasse (Geradeauskosten)
            /// </summary>

            xlsEinzelkosten.SchreibeMehrKostenStrZeile(_xlws_gmontage, gas, WsN, " m Mehrlänge auf Straße à ", gas.kosten_ltg_strasse, gas.kosten_ltg_strasse, gas.mpreis_strasse, gas.zu_ber_ll_strasse);


            /// <summary>
            /// Kosten 50 Mehrkosten weil andere Trassenführung Grundstück (Geradeauskosten + Grundstueckszuschlag)
            /// </summary>

            xlsEinzelkosten.SchreibeMehrKostenGrundstZeile(_xlws_gmontage, gas, omTB, WsN, " m auf Grundstück à ", gas.kosten_ll_gs_otb, gas.kosten_ll_gs_mtb, gas.zuschlag_gs_otb, gas.zuschlag_gs_mtb, gas.zu_ber_ll_gs);



            /// <summary>
            /// Kosten 60 Vorverlegung
            /// </summary>

            xlsEinzelkosten.SchreibeKostenZeile(_xlws_gmontage, gas, WsN, "Kosten Vorverlegung", gas.kosten_vorverleg, gas.kosten_vorverleg);

            // The conduit row is written only when both length and cost are non-empty strings.
            // Otherwise this row is left out entirely.
            if (gas.laenge_leerrohr != "" && gas.kosten_leerrohr != "")
            {
                double leerrohr_preis = Convert.ToDouble(gas.kosten_leerrohr) / Convert.ToDouble(gas.laenge_leerrohr);
                // The label embeds the raw length string and the unformatted double. Both amount
                // columns get the original cost string.
                xlsEinzelkosten.SchreibeKostenZeile(_xlws_gmontage, gas, WsN, "Kosten Leerrohr-" + gas.art_leerrohr + " (" + gas.laenge_leerrohr + "m à " + leerrohr_preis + "€)", gas.kosten_leerrohr, gas.kosten_leerrohr);
            }

            /// <summary>
            /// Pauschkosten-Nachlass
            /// </summary>

            xlsEinzelkosten.SchreibeKostenZeile(_xlws_gmontage, gas, WsN, "Pauschkosten-Nachlass", gas.pauschkostennlass, gas.pauschkostennlass);

            /// <summary>
            /// Kostennachlass
            /// </summary>

            xlsEinzelkosten.SchreibeKostenZeile(_xlws_gmontage, gas, WsN, gas.kostennlass_grund, gas.kostennlass_betrag, gas.kostennlass_betrag);

            /// <summary>
            /// Summe OHNE separater Arbeitsblaetter ohne MWSt
            /// </summary>
            xlsEinzelkosten.SchreibeKostensummenZeile(_xlws_gmontage, gas, WsN, "Summe Gas", gas.kosten_abzuegl_separateArbeitsblaetter.ges_otb_omwst, gas.kosten_abzuegl_separateArbeitsblaetter.ges_mtb_omwst);

            /// <summary>
            /// Kosten NN Mehrwertsteuer
            /// </summary>
            xlsEinzelkosten.SchreibeKostenZeile(_xlws_gmontage, gas, WsN, gas.MWSt_xProzentMehrwertsteuer(), gas.kosten_abzuegl_separateArbeitsblaetter.mwst_otb, gas.kosten_abzuegl_separateArbeitsblaetter.mwst_mtb);

            /// <summary>
            /// Summe OHNE separater Arbeitsblaetter m MWSt
            /// </summary>
            xlsEinzelkosten.SchreibeKostensummenZeile(_xlws_gmontage, gas, WsN, "Gesamtkosten einschl. MWSt.", gas.kosten_abzuegl_separateArbeitsblaetter.ges_otb, gas.kosten_abzuegl_separateArbeitsblaetter.ges_mtb);


            /// <summary>
            /// Abtrennung Kreuzlein setzen bzw Tabelle ausfuellen
            /// </summary>

            if (SYVELIO.Allgemein.NVL_Extrascharf(gas.abtren_janein) != "")
            {
                // Reached only when NVL_Extrascharf returns a non-empty value for abtren_janein.
                // When this is skipped, WsN keeps its position from the main block and
                // PH_D_A_T_U_M2 is never searched.
                WsN = xlsArbeitsauftraege.StarteKostenblockBeiFundDesPlatzhalters(_xlws_gmontage, WsN, "PH_D_A_T_U_M2");

                // Net, VAT and gross rows of the disconnection, all taken from kosten_abtrennung,
                // including its own VAT label.
                xlsEinzelkosten.SchreibeKostenZeile(_xlws_gmontage, gas, WsN, gas.abtrennungsart_text, gas.kosten_abtrennung.ges_otb_omwst, gas.kosten_abtrennung.ges_mtb_omwst);
                xlsEinzelkosten.SchreibeKostenZeile(_xlws_gmontage, gas, WsN, gas.kosten_abtrennung.MWSt_xProzentMehrwertsteuer(), gas.kosten_abtrennung.mwst_otb, gas.kosten_abtrennung.mwst_mtb);
                xlsEinzelkosten.SchreibeKostensummenZeile(_xlws_gmontage, gas, WsN, "Gesamtkosten einschl. MWSt.", gas.kosten_abtrennung.ges_otb, gas.kosten_abtrennung.ges_mtb);

            }

            /// <summary>
            /// Übergabeschrank Kreuzlein setzen bzw Tabelle ausfuellen
            /// </summary>

            if (SYVELIO.Allgemein.NVL(gas.kosten_uebergabevorrichtung.ges_otb_omwst, "0") != "0")
            {
                // The transfer-cabinet block runs only when the net value, passed through NVL with
                // "0" as fallback, is not the string "0".
                WsN = xlsArbeitsauftraege.StarteKostenblockBeiFundDesPlatzhalters(_xlws_gmontage, WsN, "PH_D_A_T_U_M3");

                // The amounts come from kosten_uebergabevorrichtung, but the VAT label on the next
                // line comes from the gas object itself.
                xlsEinzelkosten.SchreibeKostenZeile(_xlws_gmontage, gas, WsN, gas.ueschraenke_text, gas.kosten_uebergabevorrichtung.ges_otb_omwst, gas.kosten_uebergabevorrichtung.ges_mtb_omwst);
                xlsEinzelkosten.SchreibeKostenZeile(_xlws_gmontage, gas, WsN, gas.MWSt_xProzentMehrwertsteuer(), gas.kosten_uebergabevorrichtung.mwst_otb, gas.kosten_uebergabevorrichtung.mwst_mtb);
                xlsEinzelkosten.SchreibeKostensummenZeile(_xlws_gmontage, gas, WsN, "Gesamtkosten einschl. MWSt.", gas.kosten_uebergabevorrichtung.ges_otb, gas.kosten_uebergabevorrichtung.ges_mtb);
            }

            /// <summary>
            /// Anlagenart Kreuzlein setzen
            /// </summary>

            switch (gas.druckstufe)
            {
                // Each pressure level marks two cells, one inside rows 1–83 and one inside 84–167,
                // the first two spans passed to LoescheSeite1oder2oder3oder4 below. Any value
                // other than the five listed marks nothing.
                case "ND":
                    xlsArbeitsauftraege.MaleMehrereKreuzle(_xlws_gmontage, new List<string>() { "C51", "C133" });
                    break;
                case "eND":
                    xlsArbeitsauftraege.MaleMehrereKreuzle(_xlws_gmontage, new List<string>() { "C53", "C135" });
                    break;
                case "MD":
                    xlsArbeitsauftraege.MaleMehrereKreuzle(_xlws_gmontage, new List<string>() { "F51", "F133" });
                    break;
                case "HD":
                    xlsArbeitsauftraege.MaleMehrereKreuzle(_xlws_gmontage, new List<string>() { "F53", "F135" });
                    break;
                case "Flüssiggas":
                    xlsArbeitsauftraege.MaleMehrereKreuzle(_xlws_gmontage, new List<string>() { "C55", "C137" });
                    break;
            }


            /// <summary>
            /// Art des Gebietstypes Kreuzlein setzen
            /// </summary>

            switch (gas.gebietstyp)
            {
                // The area type marks a single cell in row 55. Values other than these two leave
                // both boxes unmarked.
                case "Neubaugebiet":
                    xlsArbeitsauftraege.MaleKreuzle(_xlws_gmontage, "K55");
                    break;
                case "Verdichtungsgebiet":
                    xlsArbeitsauftraege.MaleKreuzle(_xlws_gmontage, "N55");
                    break;
            }

            /// <summary>
            /// Kopfseiten Loeschung
            /// </summary>

            xlsArbeitsauftraege.LoescheSeite1oder2oder3oder4(_xlws_gmontage, gas, 1, 83, 84, 167, 168, 253, 0, 0);

            //Arbeitsblätter sind oben ein paarmal neu hinzugekommen, dadurch immer wieder neue Arbeitsblattnummern
            xlsdat.AktuellesArbeitsblatt = xlsdat.Applikation.Worksheets[_xlws_gmontage.Name];

            //nach erfolgreichem Schreiben Platzhalter den Platzhalterhashtabelle loeschen
            xlsdat.ErsetzePlatzhalterArbeitsblatt(Platzhalter);

        }
    }
}
