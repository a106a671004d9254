/*
 * Prepares the additional-agreement sheets of the offer workbook. If the water connection, the
 * power connection or both are longer than 15 m, exactly one of the three long-line sheets is kept
 * and filled and the other two are deleted; if neither is, all three are deleted. The
 * multi-utility sheet is then filled or deleted in a separate decision.
 * ErstelleZusatzvereinbarungen chooses the sheet and the row numbers, and
 * FuelleDatenInZusatzvereinbarung writes owner and plot data at those rows using the shared
 * schreibzelle navigator. A missing sheet or any other error is shown in a message window and
 * reported as false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Excel;

namespace Hausanschlussangebote
{
    public class Zusatzvereinbarung
    {

        public bool ErstelleZusatzvereinbarungen(
                       SYVELIO.ExcelDatei xlsdat,       // Excel-Datei mit geöffnetem Blatt
                       Worksheet xlws,
                       xlsNavi schreibzelle,
                       Projekt projekt,      // Infos aus Hausanschlussliste
                       Kontakte kontakte,   // Kontaktdaten Auftraggeber
                       bool wasserlaenger15,  // Checkbox für Wasseranschluss >15m angekreuzt?
                       bool stromlaenger15,   // Checkbox für Stromanschluss >15m angekreuzt?
                       Gewerk mehrsp
                       )
        {

            // Maps each field to its target row on the current sheet. It is cleared after each use
            // because Add throws on a key that is already present.
            Dictionary<string, int> zvdat = new Dictionary<string, int>();
            try
            {
                // Arbeitsblatt ansteuern
                xlws = xlsdat.Applikation.Worksheets["G-Montage"];

                // All sheets are fetched by name before any sheet is deleted, so a missing sheet
                // fails before the workbook changes.
                xlws = xlsdat.Applikation.Worksheets["Überlange Wasserltg"];
                Worksheet xlwsTO2 = xlsdat.Applikation.Worksheets["Überlange Wasser-Stromltg"];
                Worksheet xlwsTO3 = xlsdat.Applikation.Worksheets["Überlange Stromltg"];

                Worksheet xlwsTO4 = xlsdat.Applikation.Worksheets["MehrspartenHA"];

                if (wasserlaenger15 | stromlaenger15)
                {
                    // The three long-line sheets share one layout: owner in row 9, street in 12,
                    // place in 15, plot street in 22 and plot place in 25.
                    zvdat.Add("Zelle_Eigentuemer", 9);
                    zvdat.Add("Zelle_Strasse", 12);
                    zvdat.Add("Zelle_Ort", 15);
                    zvdat.Add("Zelle_Flst_Strasse", 22);
                    zvdat.Add("Zelle_Flst_Ort", 25);

                    // Both flags set selects the combined water-power sheet. The two branches
                    // below handle the cases where exactly one flag is set.
                    if (wasserlaenger15 & stromlaenger15)  // Zusatzvereinbarung Bonus 
                    {
                        xlwsTO2.Select(true);
                        FuelleDatenInZusatzvereinbarung(schreibzelle, xlwsTO2, xlsdat, projekt,
                                                        kontakte, zvdat);
                        // The unused sheets are deleted only after the chosen sheet has been
                        // filled.
                        xlws.Delete();      // Wasser-vereinb.Leitung löschen
                        xlwsTO3.Delete();   // Strom-Vereinb.Leitung löschen
                    }
                    else if (wasserlaenger15 && !stromlaenger15)  // Zusatzvereinbarung Wasser
                    {
                        xlws.Select(true);
                        FuelleDatenInZusatzvereinbarung(schreibzelle, xlws, xlsdat, projekt,
                                                        kontakte, zvdat);
                        xlwsTO2.Delete();   // bonus-vereinb.Leitung löschen
                        xlwsTO3.Delete();   //strom-vereinb.Leitung löschen
                    }
                    else if (!wasserlaenger15 & stromlaenger15)  // Zusatzvereinbarung Strom
                    {
                        xlwsTO3.Select(true);
                        FuelleDatenInZusatzvereinbarung(schreibzelle, xlwsTO3, xlsdat, projekt,
                                                        kontakte, zvdat);
                        xlwsTO2.Delete();   // bonus-vereinb.Leitung löschen
                        xlws.Delete();      // Wasser-vereinb.Leitung löschen
                    }
                }
                else  // alle 3 Worksheets löschen, wenn weder Wasser noch Strom überlange Anschlussleitungen haben
                {
                    xlws.Delete();      // Wasser-vereinb.Leitung löschen
                    xlwsTO3.Delete();   // Strom-Vereinb.Leitung löschen
                    xlwsTO2.Delete();   // Bonus-Vereinb.Leitung löschen
                }

                zvdat.Clear();

                // Mehrspartenhausanschluss darf nur angegeben  werden, wenn Wasser und Strom  am Hausanschluss angeschlossen werden
                if (SYVELIO.Allgemein.NVL_Extrascharf(mehrsp.ges_otb) != "" || 
                    (projekt.Gebietskennziffer == "3" && projekt.Spartenkombi  == "Kombi Variante 1 (Wasser, Strom) mit Mehrsparten-Hauseinf."))
                {
                    /// Checkbox Mehrspartenhausanschluss angekreuzt
                    zvdat.Add("Zelle_Eigentuemer", 7);
                    // The multi-utility sheet uses rows 7, 9, 11, 16 and 18. It is kept when
                    // ges_otb is non-empty after NVL_Extrascharf, or when area code "3" occurs
                    // together with the named water-power combination.
                    zvdat.Add("Zelle_Strasse", 9);
                    zvdat.Add("Zelle_Ort", 11);
                    zvdat.Add("Zelle_Flst_Strasse", 16);
                    zvdat.Add("Zelle_Flst_Ort", 18);

                    xlwsTO4.Select(true);  // MehrspartenHA  
                    FuelleDatenInZusatzvereinbarung(schreibzelle, xlwsTO4, xlsdat, projekt,
                                                    kontakte, zvdat);
                }
                else
                {
                    // This deletion does not depend on the long-line decision above.
                    xlwsTO4.Delete();   // Jetzt: Mehrsparten-Vereinb.Leitung löschen
                }

                zvdat.Clear();

                // Reached only when no sheet step threw. Otherwise the catch block returns false.
                return true;    // wenn alles gut gegangen ist
            }
            catch (Exception ex)
            {
                string Warnung = "Zusatzvereinbarungen konnten nicht erstellt werden.\n" +
                                 "Gibt es die notwendigen Worksheets in der Excel-Vorlage?\n" +
                                 "Programm wird abgebrochen\n\n";
                SYVELIO.MeldungsFenster.Zeigen(Warnung + ex);
                return false;
            }
        }


        // Datenfelder füllen

        public void FuelleDatenInZusatzvereinbarung(
                       xlsNavi szelle,
                       Worksheet xlws,
                       SYVELIO.ExcelDatei xlsdat,       // Excel-Datei mit geöffnetem Blatt
                       Projekt projekt,      // Infos aus Hausanschlussangebotsliste
                       Kontakte konzusatzv,   // Kontaktdaten Auftraggeber
                       Dictionary<string, int> zvdat)
        {
            // The owner, street and place strings stay empty when BildeNamenOderFirma yields null
            // or empty, so the cells are then written with empty text.
            string pfeigentuemer = "";
            string pfestrasse = "";
            string pfeort = "";

            if (SYVELIO.Allgemein.NVL(konzusatzv.Bauherr.BildeNamenOderFirma(), "") != "")
            {
                pfeigentuemer = konzusatzv.Bauherr.BildeNamenOderFirma();
                // Adresse in eine Zeile
                pfestrasse = konzusatzv.Bauherr.Strasse + " " + konzusatzv.Bauherr.HNr;
                pfeort = konzusatzv.Bauherr.PLZ + " " + konzusatzv.Bauherr.Gemeinde;
            }

            // Column A is chosen once; before each write only the row is set from zvdat, and the
            // value goes to szelle.Zelle.
            szelle.geheZuSpaltex("A");
            // zvdat must hold all five keys, or a KeyNotFoundException ends the call.
            szelle.geheZuZeilex(zvdat["Zelle_Eigentuemer"]);

            xlws.get_Range(szelle.Zelle).FormulaR1C1 = pfeigentuemer;
            szelle.geheZuZeilex(zvdat["Zelle_Strasse"]);
            xlws.get_Range(szelle.Zelle).FormulaR1C1 = pfestrasse;
            szelle.geheZuZeilex(zvdat["Zelle_Ort"]);
            xlws.get_Range(szelle.Zelle).FormulaR1C1 = pfeort;
            szelle.geheZuZeilex(zvdat["Zelle_Flst_Strasse"]);
            // Combines street, house number and plot number, for example "Street 5 / 123".
            xlws.get_Range(szelle.Zelle).FormulaR1C1 = projekt.Strasse + " " + projekt.HNr + " / " + projekt.FlstNr;
            szelle.geheZuZeilex(zvdat["Zelle_Flst_Ort"]);
            xlws.get_Range(szelle.Zelle).FormulaR1C1 = projekt.PLZ + " " + projekt.Gemeinde;
        }
    }     

}
