/*
 * Tracks which worksheet rows belong to each printed page of an Excel sheet and writes a
 * continuation note at a page foot. Pages live in the seite array as first and last rows;
 * LegeSeitenAn creates the array, FrischeSeitenumbruecheAuf rebuilds the row ranges from the
 * sheet's horizontal page breaks, and PruefeSeiteZweierCursor uses those ranges to find the pages
 * of two rows. Reading _seitenzahl or _anzumbrüche first resets the sheet's page breaks, and
 * _seitenzahl also grows the array, so the array can hold more entries than the sheet currently
 * has pages.
 */
using System;
using Microsoft.Office.Interop.Excel;
using System.Drawing;
using Excel = Microsoft.Office.Interop.Excel;
using Hausanschlussangebote;
using System.Linq;

namespace Seiten
{
    public partial class AlleSeiten
    {
        /// <summary>
        /// Pages in print order, where index n is page n+1; entries past the last real page carry 0
        /// as first and last row.
        /// </summary>
        public Seite[] seite;
        /// <summary>
        /// Working cell and cell navigator used only by SchreibeFussFortsetzung; they keep the cell
        /// written last.
        /// </summary>
        private Range _xlra;
        private int _umbruchzeile;
        private xlsNavi _fortzelle;

        public AlleSeiten(Worksheet arbeitsblatt)
        {
            _xlws = arbeitsblatt;

        }

        private Worksheet _xlws { get; set; }
        private int _seitenzahl
        {
            get
            {
                // Needed pages are breaks + 1, so 3 breaks and 2 entries give 2 missing pages;
                // with fewer breaks than entries the value is negative and nothing is removed, so
                // the array only grows.
                int _ZahlDerFehlendenSeitenenden = _anzumbrüche + 1 - (seite.Count());

                // hier müssen _ZahlDerFehlendenSeitenenden zusätzliche Seiten angelegt werden mit .anfzeile= 0 und .endzeile= 0 , damit das Array wieder stimmt.
                if (_ZahlDerFehlendenSeitenenden > 0)
                {
                    Seite[] zusatzseiten = new Seite[_ZahlDerFehlendenSeitenenden];
                    for (int n = 0; n < _ZahlDerFehlendenSeitenenden; n++)
                    {
                        zusatzseiten[n] = new Seite();
                        zusatzseiten[n].anfzeile = 0;
                        zusatzseiten[n].endzeile = 0;
                    }
                    seite = seite.Concat(zusatzseiten).ToArray();
                }
                // Returns the array length, which can exceed the current page count.
                return seite.Count();

            }
        }

        public Worksheet Arbeitsblatt
        {
            get
            {
                return _xlws;
            }
            set
            {
                _xlws = value;
            }
        }

        /// <summary>
        /// Replaces the whole array; anzseiten must be at least 1 because page 1 is given first row
        /// 1.
        /// </summary>
        public Seite[] LegeSeitenAn(int anzseiten)
        {
            seite = new Seite[anzseiten];
            for (int n = 0; n <= anzseiten - 1; n++)
            {
                seite[n] = new Seite();
                seite[n].anfzeile = 0;
                seite[n].endzeile = 0;
            }
            seite[0].anfzeile = 1;
            return seite;
        }
        public Seite[] LegeSeitenAn()
        {
            int anzseiten = 2;
            seite = new Seite[anzseiten];
            for (int n = 0; n <= anzseiten - 1; n++)
            {
                seite[n] = new Seite();
                seite[n].anfzeile = 0;
                seite[n].endzeile = 0;
            }
            seite[0].anfzeile = 1;
            return seite;
        }



        private int _anzumbrüche
        {
            get
            {
                try
                {
                    // The sheet is selected before its breaks are reset; if the reset fails a
                    // message is shown and the count of the unreset breaks is still returned.
                    _xlws.Select();
                    AllgMethoden.ResetAllPageBreaksThread(_xlws);
                }
                catch (Exception)
                {
                    SYVELIO.MeldungsFenster.Zeigen("_anzumbrüche: \nSeitenumbrüche von " + _xlws.Name + "\nkönnen nicht zurückgesetzt werden!");
                }
                return _xlws.HPageBreaks.Count;
            }
        }


        public int[] PruefeSeiteZweierCursor(int zeile1, int zeile2)
        {
            System.Console.WriteLine("\r\nPruefeSeiteZweierCursor\r\n      ArbBlatt: " + _xlws.Name + " von Zeile: " + zeile1.ToString() + " bis Zeile " + zeile2.ToString());
            // Breaks are refreshed to 80 rows past zeile2, so the last page ends beyond both rows
            // and the search loops below can stop inside the array.
            FrischeSeitenumbruecheAuf(zeile2 + 80, "PruefeSeiteZweierCursor von Zeile "+zeile1.ToString()+" bis zeile "+zeile2.ToString());
            int[] _seitenblock = new int[2] { 1, 1 };
            try
            {
                // Each loop advances a 1-based page number while that page's last row is at most
                // the row sought; with pages ending at rows 40 and 120, row 30 gives page 1 and
                // row 40 or 50 gives page 2.
                while (seite[_seitenblock[0] - 1].endzeile <= zeile1)
                {
                    _seitenblock[0]++;
                }
                while (seite[_seitenblock[1] - 1].endzeile <= zeile2)
                {
                    _seitenblock[1]++;
                }
            }
            catch
            {
                // An index past the array end lands here; Excel is made visible so the message can
                // be seen, and {-1,-1} tells the caller that no pages were found.
                _xlws.Application.Visible = true;
                SYVELIO.MeldungsFenster.Zeigen("Fehler bei der Angebotserstellung!\r\nBitte Anwendung schliessen und neu starten.\r\n\r\nFür eine fehlerfreie Ausführung bitte während der Angebotserstellung keine anderen Arbeiten ausführen, insbes. nicht kopieren/einfügen.");
                _seitenblock = new int[2] { -1, -1 };
                return _seitenblock;
            }
                System.Console.WriteLine("Block geht von " + _seitenblock[0].ToString() + " bis " + _seitenblock[1].ToString() + " (PruefeSeiteZweierCursor)");
                System.Console.WriteLine("  Umbruch dazu ist bei " + seite[_seitenblock[0] - 1].endzeile.ToString() + " (PruefeSeiteZweierCursor)");
            return _seitenblock;
        }

        /// <summary>
        /// Liest die Seitenumbrüche des Blattes neu ein und trägt Anfangs- und Endzeile jeder Seite ein;
        /// die letzte Seite endet bei bisZeile. aufrufer erscheint nur in der Konsolenausgabe.
        /// </summary>
        public void FrischeSeitenumbruecheAuf(int bisZeile, string aufrufer)
        {
            System.Console.WriteLine("FrischeSeitenumbruecheAuf bis Zeile " + bisZeile.ToString() + " (" + aufrufer + ")");
            if (seite == null)
                LegeSeitenAn();
            // _seitenzahl setzt die Umbrüche zurück und ergänzt fehlende Seiten
            int anzseiten = _seitenzahl;
            int anzumbrueche = _xlws.HPageBreaks.Count;
            seite[0].anfzeile = 1;
            // HPageBreaks is 1-based and Location.Row is the first row of the new page; breaks at
            // rows 50 and 98 with bisZeile 150 give pages 1–49, 50–97 and 98–150.
            for (int n = 1; n <= anzumbrueche && n < anzseiten; n++)
            {
                _umbruchzeile = _xlws.HPageBreaks[n].Location.Row;
                seite[n - 1].endzeile = _umbruchzeile - 1;
                seite[n].anfzeile = _umbruchzeile;
            }
            int letzte = Math.Min(anzumbrueche, anzseiten - 1);
            // The last filled page ends at bisZeile, but never before its own first row.
            seite[letzte].endzeile = Math.Max(bisZeile, seite[letzte].anfzeile);
            // Entries left over from an earlier layout with more pages are cleared so their old
            // ranges cannot be matched.
            for (int n = letzte + 1; n < anzseiten; n++)
            {
                seite[n].anfzeile = 0;
                seite[n].endzeile = 0;
            }
        }

        public void SchreibeFussFortsetzung(Worksheet xlws, string seitenname, int letzteZeile)
        {
            // The target cell is in column T, moved from letzteZeile by gehexZeilenweiter(-2);
            // writing goes to the xlws argument, not to the stored sheet.
            _fortzelle = new xlsNavi("T" + letzteZeile);
            _fortzelle.gehexZeilenweiter(-2);
            _xlra = xlws.Range[_fortzelle.Zelle];
            _xlra.HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
            _xlra.Font.Size = 9;
            _xlra.RowHeight = 11;
            _xlra.FormulaR1C1 = "Fortsetzung auf Seite " + seitenname;
            _xlra.Font.Bold = true;
        }


        public class Seite
        {
            public int anfzeile { get; set; }
            public int endzeile { get; set; }
        }
    }
}
