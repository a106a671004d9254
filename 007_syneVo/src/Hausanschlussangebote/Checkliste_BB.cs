/*
 * Fills the checklist worksheet of the offer workbook. SchreibeCheckliste_BB makes the sheet with
 * the name of xlws current and replaces placeholders on it from the given dictionary. It then
 * calls xls_ChecklisteBB_SchreibeTermineUndKontakte once for each of three contractor firms,
 * passing that firm's fixed cell addresses. Exceptions raised while writing the cells are shown in
 * a message window and are not passed on to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Excel;



namespace Hausanschlussangebote
{
    public class Checkliste_BB
    {

        public void SchreibeCheckliste_BB(
                   Dictionary<string, string> Platzhalter,
                   xlsNavi schreibzelle,
                   SYVELIO.ExcelDatei xlsdat,
                   Worksheet xlws,
                   int omTB,
                   Projekt projekt,      // Infos aus Hausanschlussliste
                   Kontakte koncheckBB)   // Kontaktdaten Auftraggeber
        {
        Console.WriteLine("\n------------\n02-Checkliste_BB");
 
            // Arbeitsblatt aus Workbook "C"-Angebotsdatei
            xlsdat.AktuellesArbeitsblatt = (Worksheet)xlsdat.Applikation.Worksheets[xlws.Name];

            // Platzhalter = Überschriftzeile im Datenblatt = Spaltenname in der Anschlussliste
            xlsdat.ErsetzePlatzhalterArbeitsblatt(Platzhalter);

            // aktuelle Rohdaten ins Arbeitsblatt "C"-Angebot Gewerk schreiben
            try
            {
                xlws.Select(true); //weil Memos noch nicht ausgefüllt sind

                // Each firm uses six cells in this order: date, written mark, verbal mark, contact
                // person, firm and phone. The three firm blocks start six rows apart, at rows 33,
                // 39 and 45.
                xls_ChecklisteBB_SchreibeTermineUndKontakte(xlws, koncheckBB.Firma_Tiefbau,
                    "F33", "O33", "R33", "M34", "F36","M36");
                xls_ChecklisteBB_SchreibeTermineUndKontakte(xlws, koncheckBB.Firma_Rohrbau,
                    "F39", "O39", "R39", "M40", "F42", "M42");
                xls_ChecklisteBB_SchreibeTermineUndKontakte(xlws, koncheckBB.Firma_Strom,
                    "F45", "O45", "R45", "M46", "F48", "M48");
            }
            catch (Exception ex)
            {
                string Warnung = "Herausschreiben des Angebots-Checkliste_BBblattes fehlgeschlagen\n\n";
                SYVELIO.MeldungsFenster.Zeigen(Warnung + ex);
            }
        }

        /// <summary>
        /// Reads every value by key from FirmenFelder, so a firm without one of these keys throws
        /// and ends in the caller's catch block. The agreement value decides which mark gets an X.
        /// "schriftlich" marks pos_vereinb_s and "mündlich" marks pos_vereinb_m. Any other value
        /// leaves both cells as they are.
        /// </summary>
        public void xls_ChecklisteBB_SchreibeTermineUndKontakte(Worksheet xlwsh,
            Baufirma baufirma,
            string pos_termin, 
            string pos_vereinb_s, 
            string pos_vereinb_m, 
            string pos_ansprechpartner, 
            string pos_Firma, 
            string pos_Telefon)
        {
            // Date, name, firm and phone are written from Wert_original. Only the agreement test
            // below compares Wert_dereferenziert.
            xlwsh.get_Range(pos_termin).FormulaR1C1 = baufirma.FirmenFelder["Termin"].Wert_original;

            if (baufirma.FirmenFelder["Vereinbarung"].Wert_dereferenziert == "schriftlich")
            {
                xlwsh.get_Range(pos_vereinb_s).FormulaR1C1 = "X";
            }
            else if (baufirma.FirmenFelder["Vereinbarung"].Wert_dereferenziert == "mündlich")
            {
                xlwsh.get_Range(pos_vereinb_m).FormulaR1C1 = "X";
            }
 
            xlwsh.get_Range(pos_ansprechpartner).FormulaR1C1 = baufirma.FirmenFelder["Nachname1"].Wert_original;
            xlwsh.get_Range(pos_Firma).FormulaR1C1 = baufirma.FirmenFelder["Firma1"].Wert_original;
            xlwsh.get_Range(pos_Telefon).FormulaR1C1 = baufirma.FirmenFelder["Tel1"].Wert_original;

        }
    }
}
