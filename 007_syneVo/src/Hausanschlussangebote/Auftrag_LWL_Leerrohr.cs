/*
 * Fills the LWL conduit order sheet without any cost lines. It ticks at most one house-entry box
 * chosen by lwl.hauseinfuehrungstyp and then replaces the sheet's placeholders.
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
    public static class Auftrag_LWL_Leerrohr
    {

        public static void SchreibeAuftrag_LWL_Leerrohr(Worksheet xlws, Dictionary<string, string> Platzhalter, SYVELIO.ExcelDatei xlsdat, int omTB, Gewerk lwl)
        {
            // The log header is the same text as in SchreibeAuftrag_LWL.
            Console.WriteLine("\n------------\n05-Auftrag_LWL");

            // The position is computed here, but no call below reads it.
            xlsNavi xlsposit = new xlsNavi("D4");
            xlsposit = xlsArbeitsauftraege.SetzeOMTBSpaltenDMPZ(xlsposit, omTB);

            xlws.Select(true);


            //-----------------------
            //Kreuze setzen
            string HEinzel = "F25";
            string HKombi = "N25";
            string HBoden= "F27";
            string HMehr = "N27";
            // The values are compared as exact strings, each selecting one of F25, N25, F27 or
            // N27. A value matching none of the four, including empty, ticks no box.
            if (lwl.hauseinfuehrungstyp == "Einzel") { xlsArbeitsauftraege.MaleKreuzle(xlws, HEinzel); }
            else if (lwl.hauseinfuehrungstyp == "Kombi-Hauseinführung Strom/LWL") { xlsArbeitsauftraege.MaleKreuzle(xlws, HKombi); }
            else if (lwl.hauseinfuehrungstyp == "Bodenplatte") { xlsArbeitsauftraege.MaleKreuzle(xlws, HBoden); }
            else if (lwl.hauseinfuehrungstyp == "Mehrspartenhauseinführung") { xlsArbeitsauftraege.MaleKreuzle(xlws, HMehr); }



            //Ersetze alle Platzhalter auf diesem Arbeitsblatt
            xlsdat.AktuellesArbeitsblatt = (Microsoft.Office.Interop.Excel.Worksheet)xlsdat.Applikation.Worksheets[xlws.Name];
            xlsdat.ErsetzePlatzhalterArbeitsblatt(Platzhalter);
        }
    }
}
