/*
 * Keeps a range of worksheet rows under a Seitenthema together on one printed page.
 * WirdSeitenEndeUeberschrieben asks Seiten.AlleSeiten for the pages of the first and last row,
 * stores both and reports whether they differ. SchiebeBlockAufNächsteSeite uses that stored start
 * page, so it must be called afterwards; before that _vonseite is 0 and it returns -1. A
 * successful shift moves the block's row bounds down by the number of inserted rows.
 */
using System;
using System.Text;
using Microsoft.Office.Interop.Excel;
using SYVELIO;

namespace Hausanschlussangebote
{
    public class Umbruchblock
    {

        /// <summary>
        /// First and last worksheet row of the block, both inclusive.
        /// </summary>
        int _vonzeile;
        int _biszeile;
        /// <summary>
        /// Pages, counted from 1, of the first and last row, written by
        /// WirdSeitenEndeUeberschrieben.
        /// </summary>
        int _vonseite;
        int _bisseite;
        Microsoft.Office.Interop.Excel.Worksheet _worksheet;
        string _seitenthema;

        public Umbruchblock(string Seitenthema, int vonz, int bisz, Microsoft.Office.Interop.Excel.Worksheet xlws)
        {
            _seitenthema = Seitenthema;
            _vonzeile = vonz;
            _biszeile = bisz;
            _worksheet = xlws;
        }

        public string Seitenthema
        {
            get { return _seitenthema; }
            set { _seitenthema = value; }
        }

        public int vonZeile
        {
            get { return _vonzeile; }
            set { _vonzeile = value; }
        }

        public int bisZeile
        {
            get { return _biszeile; }
            set { _biszeile = value; }
        }

        /// <summary>
        /// Länge des Seitenelementes in Zeilen
        /// </summary>
        public int Blocklänge
        {
            // Both ends count, so rows 10 to 14 give 5.
            get { return bisZeile - vonZeile + 1; }
        }

        public int VonSeite
        {
            get { return _vonseite; }
            set { _vonseite = value; }
        }

        public int BisSeite
        {
            get { return _bisseite; }
            set { _bisseite = value; }
        }

        public Microsoft.Office.Interop.Excel.Worksheet Worksheet
        {
            get { return _worksheet; }
            set { _worksheet = value; }
        }

        public double Blockhöhe
        {
            // Summed height in points of the block's entire rows, read live from the sheet.
            get { return Convert.ToDouble(_worksheet.get_Range("A" + _vonzeile.ToString(), "A" + _biszeile.ToString()).EntireRow.Height); }
        }

        public double Koordinate_Blockanfang()
        {
            Microsoft.Office.Interop.Excel.Range r = _worksheet.get_Range("A" + _vonzeile.ToString());
            return Convert.ToDouble(r.Top);
        }

        /// <summary>
        /// Prüft, ob der ermittelte Block am Ende einer Seite die Seitengrenze überschreiben würde
        /// und somit auf die nächste Seite verschoben werden muss
        /// </summary>
        public bool WirdSeitenEndeUeberschrieben(SYVELIO.ExcelDatei xlsdat, Seiten.AlleSeiten alleseiten)
        {
            Console.WriteLine("---------------");
            Console.WriteLine("PruefeSeitenEndeUeberschrieben von \"" + Seitenthema + "\"");
            Console.WriteLine("              ArbBlatt/Block " + _worksheet.Name + "/" + _seitenthema);
            Console.WriteLine("              Zeile Blockanfang: " + _vonzeile.ToString());
            Console.WriteLine("              Zeile Blockende: " + _biszeile.ToString());
            Console.WriteLine("              Platzbedarf: " + Blocklänge.ToString());
            Console.WriteLine("---------------");

            StringBuilder sbnachricht = new StringBuilder("");
            sbnachricht.AppendLine("\r\nWirdSeitenEndeUeberschrieben > ArbBlatt/Block " + _worksheet.Name + "/" + _seitenthema + " > Zeile Blockanfang: " + _vonzeile.ToString());
            sbnachricht.AppendLine("\r\nWirdSeitenEndeUeberschrieben > ArbBlatt/Block " + _worksheet.Name + "/" + _seitenthema + " > Zeile Blockende: " + _biszeile.ToString());
            sbnachricht.AppendLine("\r\nWirdSeitenEndeUeberschrieben > ArbBlatt/Block " + _worksheet.Name + "/" + _seitenthema + " > Platzbedarf: " + Blocklänge.ToString());

            // Element 0 is the page of the start row, element 1 the page of the end row.
            int[] vonbisseit = alleseiten.PruefeSeiteZweierCursor(_vonzeile, bisZeile);
            _vonseite = vonbisseit[0];
            _bisseite = vonbisseit[1];
            return _vonseite != _bisseite;
        }

        /// <summary>
        /// Schiebt den Block an den Anfang der nächsten Seite: über dem Blockanfang werden so viele leere
        /// Zeilen eingefügt, dass er korrektur Zeilen unter dem Seitenanfang beginnt. Gibt die Zahl der
        /// eingefügten Zeilen zurück, -1 wenn der Block nicht verschoben werden kann.
        /// </summary>
        public int SchiebeBlockAufNächsteSeite(string kopfzeile, int korrektur, Seiten.AlleSeiten alleseiten)
        {
            // seite is indexed from 0 while pages start at 1, so the start page must lie in
            // 1..Length.
            if (_vonseite < 1 || alleseiten.seite == null || _vonseite > alleseiten.seite.Length)
                return -1;
            // Page end row 50, block start 45 and korrektur 2 give 8, so rows 45 to 52 are
            // inserted and the block then starts at row 53.
            int einzufuegen = alleseiten.seite[_vonseite - 1].endzeile - _vonzeile + 1 + korrektur;
            // A negative korrektur can use up all the rows that would be inserted.
            if (einzufuegen <= 0)
                return -1;
            Console.WriteLine("SchiebeBlockAufNächsteSeite: " + _seitenthema + " (" + kopfzeile + ") um " + einzufuegen.ToString() + " Zeilen");
            try
            {
                // Whole rows are inserted above the block, pushing it and every row below it down.
                _worksheet.get_Range("A" + _vonzeile.ToString(), "A" + (_vonzeile + einzufuegen - 1).ToString()).EntireRow.Insert(XlInsertShiftDirection.xlShiftDown);
            }
            catch (Exception)
            {
                // A failed insert leaves the row bounds unchanged.
                return -1;
            }
            // The row bounds follow the shifted content, but the page fields are not updated here.
            _vonzeile = _vonzeile + einzufuegen;
            _biszeile = _biszeile + einzufuegen;
            return einzufuegen;
        }
    }
}
