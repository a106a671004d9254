/*
 * Fills the multi-utility house-entry order sheet. Starting below placeholder PH_D_A_T_U_M1, it
 * writes a fixed five-line block: entry cost, drilling cost, net sum, VAT and gross total. It then
 * replaces the sheet's placeholders.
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
    public static class Auftrag_Mehrsparten
    {

        public static void SchreibeAuftrag_Mehrsp(Worksheet xlws, Dictionary<string, string> Platzhalter, SYVELIO.ExcelDatei xlsdat, int omTB, Gewerk mehrsp)
        {
            Console.WriteLine("\n------------\n05-Auftrag_Mehrsparten");

            xlsNavi xlsposit = new xlsNavi("D6");
            xlsposit = xlsArbeitsauftraege.SetzeOMTBSpaltenDMPZ(xlsposit,omTB);
            xlws.Select(true);


            //-----------------------

            //Einzelkosten schreiben

            xlsposit = xlsArbeitsauftraege.StarteKostenblockBeiFundDesPlatzhalters(xlws, xlsposit, "PH_D_A_T_U_M1");
            //BKZ (Nein)
            xlsEinzelkosten.SchreibeKostenZeile(xlws, mehrsp, xlsposit, "Mehrsparten-Hauseinführung", mehrsp.msp, mehrsp.msp);
            // Both lines are written unconditionally with the same value for both columns. No
            // branch depends on the Gewerk data.
            xlsEinzelkosten.SchreibeKostenZeile(xlws, mehrsp, xlsposit, "Kosten Bohrung", mehrsp.msp_bohrung, mehrsp.msp_bohrung);

            // The gross total is labelled "Gesamtkosten" here, without the "einschl. MWSt." used
            // on the other sheets.
            xlsEinzelkosten.SchreibeKostensummenZeile(xlws, mehrsp, xlsposit, "Summe Mehrsparten-Hauseinführung", mehrsp.ges_otb_omwst, mehrsp.ges_mtb_omwst);
            xlsEinzelkosten.SchreibeKostenZeile(xlws, mehrsp, xlsposit, mehrsp.MWSt_xProzentMehrwertsteuer(), mehrsp.mwst_otb, mehrsp.mwst_mtb);
            xlsEinzelkosten.SchreibeKostensummenZeile(xlws, mehrsp, xlsposit, "Gesamtkosten", mehrsp.ges_otb, mehrsp.ges_mtb);

            //Ersetze alle Platzhalter auf diesem Arbeitsblatt
            xlsdat.AktuellesArbeitsblatt = (Microsoft.Office.Interop.Excel.Worksheet)xlsdat.Applikation.Worksheets[xlws.Name];
            xlsdat.ErsetzePlatzhalterArbeitsblatt(Platzhalter);
        }
    }
}
