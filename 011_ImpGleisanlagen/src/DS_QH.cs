using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.IO;

using SYVELIO;

namespace ImpGleisanlagen
{
    /// <summary>
    /// Holds one cross-level sheet as parallel arrays indexed by data row, filled by the same
    /// count-then-read pattern as the measuring points.
    /// </summary>
    public class DS_QH { //QH
        public string[] QH_LFDNR;
        public string[] QH_BEZEICHNUNG;
        public string[] QH_UEBERSCHREITUNG;

        public double?[] QH_GW1P;
        public double?[] QH_GW1M;
        public double?[] QH_GW2P;
        public double?[] QH_GW2M;
        public double?[] QH_MESSWERT;
        public double?[] QH_SOLL;

        public FileInfo XLSEinzeldat { get; set; }

        public DS_QH LeseQHDaten(OleDbConnection verbindeExc, int ignorzeilen, string Dateiname, List<string> Meldungsliste, StreamWriter Protokollstream)
        {
            DS_QH QH = new DS_QH();

            OleDbCommand myOleDbCommandQH = new OleDbCommand("SELECT `F1`,`F2`, `F3`, `F4`, `F5`,`F6`,`F7`,`F8`, `F9`  FROM `Querhöhe$`", verbindeExc);
            try
            {
                OleDbDataReader myImportReaderQH = myOleDbCommandQH.ExecuteReader();
                int XLSZeilenanzahlQH = 0;

                while (myImportReaderQH.Read()) { XLSZeilenanzahlQH++; }
                // One slot more than the rows left after skipping, so the last entry stays
                // unfilled; a negative size ends in the catch below.
                int XLSCounterQH = XLSZeilenanzahlQH + 1;
                myImportReaderQH.Close();
                QH.QH_LFDNR = new string[XLSCounterQH - ignorzeilen];
                QH.QH_BEZEICHNUNG = new string[XLSCounterQH - ignorzeilen];
                QH.QH_SOLL = new double?[XLSCounterQH - ignorzeilen];
                QH.QH_GW1P = new double?[XLSCounterQH - ignorzeilen];
                QH.QH_GW1M = new double?[XLSCounterQH - ignorzeilen];
                QH.QH_GW2P = new double?[XLSCounterQH - ignorzeilen];
                QH.QH_GW2M = new double?[XLSCounterQH - ignorzeilen];
                QH.QH_MESSWERT = new double?[XLSCounterQH - ignorzeilen];
                QH.QH_UEBERSCHREITUNG = new string[XLSCounterQH - ignorzeilen];

                //Querhöhen aufnehmen
                myImportReaderQH = myOleDbCommandQH.ExecuteReader();

                int XLSZeilenQH = 0; //Zeile 0 ist Namenszeile
                for (int ignorieren = 0; ignorieren < ignorzeilen; ignorieren++)
                {
                    myImportReaderQH.Read();
                }

                string aktuellWert = ""; //Hilfsstring für Fehlermeldung
                                            ////////////////////////////////////////////       1              2                3               4               5               6               7                8                9
                while (myImportReaderQH.Read()) //LFD-NR   | Bezeichnung   | Sollwert     | tol1-         | tol1+         | tol2-         | tol2+         | Messwert      | Ueberschreitung | 
                {
                    // QH_LFDNR is allocated but never filled here, so its entries stay null.
                    QH.QH_BEZEICHNUNG[XLSZeilenQH] = myImportReaderQH[0].ToString();
                    try
                    {
                        // Values are fetched in column order inside one try; after a
                        // FormatException the current and later numeric fields of that row stay
                        // null and reading goes on with the next row.
                        QH.QH_SOLL[XLSZeilenQH] = XLSVerwaltungskrempel.XLSHoleDoubleWert(myImportReaderQH, XLSZeilenQH, 1);
                        QH.QH_GW1M[XLSZeilenQH] = XLSVerwaltungskrempel.XLSHoleDoubleWert(myImportReaderQH, XLSZeilenQH, 2);
                        QH.QH_GW1P[XLSZeilenQH] = XLSVerwaltungskrempel.XLSHoleDoubleWert(myImportReaderQH, XLSZeilenQH, 3);
                        QH.QH_GW2M[XLSZeilenQH] = XLSVerwaltungskrempel.XLSHoleDoubleWert(myImportReaderQH, XLSZeilenQH, 4);
                        QH.QH_GW2P[XLSZeilenQH] = XLSVerwaltungskrempel.XLSHoleDoubleWert(myImportReaderQH, XLSZeilenQH, 5);
                        QH.QH_MESSWERT[XLSZeilenQH] = XLSVerwaltungskrempel.XLSHoleDoubleWert(myImportReaderQH, XLSZeilenQH, 6);
                    }
                    catch (FormatException ex)
                    { MeldungsFenster.Zeigen("QHs; Zeile " + XLSZeilenQH + "Eines der Felder beinhaltet einen Wert in einem ungültigen (Zahlen)Format." + "\n" + aktuellWert + "\n" + ex.Message); }                   
                    
                    QH.QH_UEBERSCHREITUNG[XLSZeilenQH] = myImportReaderQH[7].ToString();
                    // Unlike the measuring points, the log writes the parsed values, so an
                    // unparsable cell appears as empty.
                    Protokollstream.WriteLine("Zeile " + XLSZeilenQH + "  |  " + QH.QH_SOLL[XLSZeilenQH] + "  |  " + QH.QH_GW1M[XLSZeilenQH] + "  |  " + QH.QH_GW1P[XLSZeilenQH] + "  |  " + QH.QH_GW2M[XLSZeilenQH] + "  |  " + QH.QH_GW2P[XLSZeilenQH] + "  |  " + QH.QH_MESSWERT[XLSZeilenQH] + " | " + QH.QH_UEBERSCHREITUNG[XLSZeilenQH]); 
                    XLSZeilenQH++;
                }
                myImportReaderQH.Close();

                myOleDbCommandQH.Dispose();

                // An empty sheet is not reported here; the arrays then hold only the unfilled
                // slot.
                return QH;
            }

            catch
            {
                // Every exception becomes the same "empty or unreadable" entry, without the
                // exception text.
                Meldungsliste.Add("Tabelle 'Querhöhen' von " + Dateiname + " ist leer oder nicht lesbar.");
                return new DS_QH { QH_LFDNR = new string[1], QH_BEZEICHNUNG = new string[1], QH_SOLL = new double?[1], QH_GW1P = new double?[1], QH_GW1M = new double?[1], QH_GW2P = new double?[1], QH_GW2M = new double?[1], QH_MESSWERT = new double?[1], QH_UEBERSCHREITUNG = new string[1] };
            }

        }

      }
}
