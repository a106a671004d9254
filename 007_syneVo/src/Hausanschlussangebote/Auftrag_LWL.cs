/*
 * Fills the fibre-optic (LWL) order worksheet from one Gewerk object. Cost lines are written below
 * placeholder PH_D_A_T_U_M1 only when weiterberechnung is "Ja". In every case the sheet's
 * placeholders are then replaced from the Platzhalter dictionary.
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
    public static class Auftrag_LWL
    {

        public static void SchreibeAuftrag_LWL(Worksheet xlws, Dictionary<string, string> Platzhalter, SYVELIO.ExcelDatei xlsdat, int omTB, Gewerk lwl)
        {
            Console.WriteLine("\n------------\n05-Auftrag_LWL");

            // The position starts at D4 here (the Fernwärme sheet starts at D6) and is adjusted
            // for omTB.
            xlsNavi xlsposit = new xlsNavi("D4");
            xlsposit = xlsArbeitsauftraege.SetzeOMTBSpaltenDMPZ(xlsposit, omTB);
            xlws.Select(true);


            //-----------------------

            //Einzelkosten schreiben

            xlsposit = xlsArbeitsauftraege.StarteKostenblockBeiFundDesPlatzhalters(xlws, xlsposit, "PH_D_A_T_U_M1");

            // Only the exact string "Ja" writes the cost block; any other value leaves the block
            // empty and goes straight to placeholder replacement.
            if (lwl.weiterberechnung == "Ja")
            {
                // Unlike the Fernwärme sheet, a bkz of "0" writes no subsidy line at all here.
                if (lwl.bkz != "0") { xlsEinzelkosten.SchreibeKostenZeileBKZ(xlws, lwl, xlsposit, "Baukostenzuschuss", lwl.bkz, lwl.bkz); }
                // The base fee uses separate otb and mtb fields, while the street line passes
                // kosten_ltg_strasse for both columns.
                xlsEinzelkosten.SchreibeKostenZeile(xlws, lwl, xlsposit, "Pauschaler Grundbetrag", lwl.kosten_pauschal_otb, lwl.kosten_pauschal_mtb);
                xlsEinzelkosten.SchreibeMehrKostenStrZeile(xlws, lwl, xlsposit, " m Mehrlänge auf Straße à ", lwl.kosten_ltg_strasse, lwl.kosten_ltg_strasse, lwl.mpreis_strasse, lwl.zu_ber_ll_strasse);
                xlsEinzelkosten.SchreibeMehrKostenGrundstZeile(xlws, lwl, omTB, xlsposit, " m auf Grundstück à ", lwl.kosten_ll_gs_otb, lwl.kosten_ll_gs_mtb, lwl.zuschlag_gs_otb, lwl.zuschlag_gs_mtb, lwl.zu_ber_ll_gs);
                xlsEinzelkosten.SchreibeKostensummenZeile(xlws, lwl, xlsposit, "Summe lwl", lwl.ges_otb_omwst, lwl.ges_mtb_omwst);
                xlsEinzelkosten.SchreibeKostenZeile(xlws, lwl, xlsposit, lwl.MWSt_xProzentMehrwertsteuer(), lwl.mwst_otb, lwl.mwst_mtb);
                xlsEinzelkosten.SchreibeKostensummenZeile(xlws, lwl, xlsposit, "Gesamtkosten einschl. MWSt.", lwl.ges_otb, lwl.ges_mtb);
            }

            //Ersetze alle Platzhalter auf diesem Arbeitsblatt
            xlsdat.AktuellesArbeitsblatt = (Microsoft.Office.Interop.Excel.Worksheet)xlsdat.Applikation.Worksheets[xlws.Name];
            // Placeholders are replaced whether or not the cost block was written.
            xlsdat.ErsetzePlatzhalterArbeitsblatt(Platzhalter);
        }



    }
}
