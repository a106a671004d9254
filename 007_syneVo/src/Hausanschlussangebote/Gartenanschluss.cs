/*
 * Fills the garden-connection sheet of the offer. It first sets zoom and A4 portrait format, then
 * writes the date line, the project manager's short sign and phone, the offer number, the header
 * line and the builder's one-line name and address into fixed cells. Each value goes into an upper
 * block and again into a lower block 55 rows further down, for example F1 and F56 or B24 and B79.
 * Errors during the cell writes are shown in a message window and are not passed on.
 */
using System;
using System.Linq;
using Microsoft.Office.Interop.Excel;



namespace Hausanschlussangebote
{
    public class Gartenanschluss
    {

        public void SchreibeGartenanschluss(
                   xlsNavi schreibzelle,
                   Worksheet xlws,
                   SYVELIO.ExcelDatei xlsdat,       // Excel-Datei mit geöffnetem Blatt
                   int omTB,
                   Projekt projekt,      // Infos aus Hausanschalngsliste
                   Kontakte kongarten,   // Kontaktdaten Auftraggeber
                   String datum    // fortschreibbares Datum am Ende der Beamtwortung
                        )
        {
            Console.WriteLine("\n------------\n02-Gartenanschluss");
            // Saved before the page formatting so that the navigator can be reset to this cell at
            // the start of the try block.
            string AktuelleZielzelle = schreibzelle.Zelle;
            xlsEinzelkosten xlseinzel = new xlsEinzelkosten();


            // Zoom und Seitenformat A4 hoch einstellen
            SYVELIO.ExcelText.FormatSeite_Zoome(xlws, 100);
            // Both formatting calls are outside the try block, so their exceptions reach the
            // caller.
            SYVELIO.ExcelText.FormatSeite_A4_hoch(xlws);

            Console.WriteLine("02/ 63-Gartenanschlussblatt");
            try
            {
                // Zelle zurücksetzen
                schreibzelle.Zelle = AktuelleZielzelle;
                xlws.Select(true); //weil Memos noch nicht ausgefüllt sind

                SYVELIO.ExcelText.FormatSeite_Zoome(xlws, 100);

                // The caller's date string is appended after a fixed place prefix and a comma.
                xlws.get_Range("F1").FormulaR1C1 = "Pforzheim, " + datum;
                xlws.get_Range("F56").FormulaR1C1 = "Pforzheim, " + datum;

                xlws.get_Range("F2").FormulaR1C1 = kongarten.Projektverantwortlicher.Kurzzeichen1;
                xlws.get_Range("F57").FormulaR1C1 = kongarten.Projektverantwortlicher.Kurzzeichen1;

                xlws.get_Range("F3").FormulaR1C1 = kongarten.Projektverantwortlicher.Tel1;
                xlws.get_Range("F58").FormulaR1C1 = kongarten.Projektverantwortlicher.Tel1;

                xlws.get_Range("B20").FormulaR1C1 = projekt.Angebotsnummer;
                xlws.get_Range("B75").FormulaR1C1 = projekt.Angebotsnummer;
                xlws.get_Range("B22").FormulaR1C1 = projekt.Kopfzeile;
                xlws.get_Range("B77").FormulaR1C1 = projekt.Kopfzeile;

                // Built once and reused, so both blocks show the same text.
                string Gesuchterbauherr = kongarten.Bauherr.NameAdrIn1Zeile();
                xlws.get_Range("B24").FormulaR1C1 = Gesuchterbauherr;
                xlws.get_Range("B79").FormulaR1C1 = Gesuchterbauherr;
            }
            catch (Exception ex)
            {
                string Warnung = "Herausschreiben des Angebots-Gartenanschlussblattes fehlgeschlagen\n\n";
                SYVELIO.MeldungsFenster.Zeigen(Warnung + ex);
            }
        }

    }
}
