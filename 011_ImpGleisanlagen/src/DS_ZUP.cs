/*
 * Reads the 'Zungenprüfungen' sheet of an Excel workbook through an open OLE DB connection into
 * parallel arrays, one slot per data row. A first query counts the rows to size the arrays. The
 * query is then run again, the leading rows are skipped, and each remaining row is stored and
 * logged to the protocol stream. The three numeric columns go through
 * XLSVerwaltungskrempel.XLSHoleDoubleWert, and the others are kept as text.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.IO;

using SYVELIO;

namespace ImpGleisanlagen
{
    /// <summary>
    /// Entry i of every array belongs to the same sheet row after the skipped leading rows.
    /// ZUP_MESSWERT is stored as text, not as a number.
    /// </summary>
    public class DS_ZUP //Zungenpruefung
    {
        public string[] ZUP_LFDNR;
        public string[] ZUP_BEZEICHNUNG;
        public string[] ZUP_RELATION;
        public string[] ZUP_INFO;
        public string[] ZUP_MESSWERT;
        public string[] ZUP_UEBERSCHREITUNG;

        public double?[] ZUP_GW1;
        public double?[] ZUP_GW2;
        public double?[] ZUP_SOLL;

        public FileInfo XLSEinzeldat { get; set; }

        /// <summary>
        /// Returns a new object rather than filling this one. An empty sheet gives unallocated
        /// arrays, a badly formatted number gives null, and any other exception gives an empty
        /// DS_ZUP.
        /// </summary>
        public DS_ZUP LeseZUPDaten(OleDbConnection verbindeExc, int ignorzeilen, string Dateiname, List<string> Meldungsliste, StreamWriter Protokollstream)
        {
            DS_ZUP ZUP = new DS_ZUP();

            OleDbCommand myOleDbCommandZUP = new OleDbCommand("SELECT `F1`, `F2`, `F3`, `F4`, `F5`, `F6`, `F7`, `F8` FROM `Zungenprüfungen$`", verbindeExc);
            try
            {
                OleDbDataReader myImportReaderZUP = myOleDbCommandZUP.ExecuteReader();
                int XLSZeilenanzahlZUP = 0;
                while (myImportReaderZUP.Read()) { XLSZeilenanzahlZUP++; }
                // An empty sheet only adds a message, and the method still returns ZUP with its
                // arrays never allocated.
                if (XLSZeilenanzahlZUP == 0) { Meldungsliste.Add("Datei " + Dateiname + " enthält keinen Zungenprüfungspunkt oder dieser ist nicht nummeriert."); }
                else
                {
                    // Sized as row count plus one minus the skipped rows, so the last slot of each
                    // array stays null.
                    int XLSCounterZUP = XLSZeilenanzahlZUP + 1;
                    myImportReaderZUP.Close();
                    ZUP.ZUP_LFDNR = new string[XLSCounterZUP - ignorzeilen];
                    ZUP.ZUP_BEZEICHNUNG = new string[XLSCounterZUP - ignorzeilen];
                    ZUP.ZUP_RELATION = new string[XLSCounterZUP - ignorzeilen];
                    ZUP.ZUP_SOLL = new double?[XLSCounterZUP - ignorzeilen];
                    ZUP.ZUP_GW1 = new double?[XLSCounterZUP - ignorzeilen];
                    ZUP.ZUP_GW2 = new double?[XLSCounterZUP - ignorzeilen];
                    ZUP.ZUP_INFO = new string[XLSCounterZUP - ignorzeilen];
                    ZUP.ZUP_MESSWERT = new string[XLSCounterZUP - ignorzeilen];
                    ZUP.ZUP_UEBERSCHREITUNG = new string[XLSCounterZUP - ignorzeilen];

                    //Zungenpruefung aufnehmen
                    myImportReaderZUP = myOleDbCommandZUP.ExecuteReader();

                    int XLSZeilenZUP = 0; //Zeile 0 ist Namenszeile
                    for (int ignorieren = 0; ignorieren < ignorzeilen; ignorieren++)
                    {
                        myImportReaderZUP.Read();
                    }

                    string aktuellWert = ""; //Hilfsstring für Fehlermeldung

                    while (myImportReaderZUP.Read())                            //LFD-NR   | Bezeichnung | Kontrollkriterium | Sollwert    | tol1         | tol2        | Info         | Messwert      | Ueberschreitung
                    {
                        // The running number is not read from the sheet but always stored as an
                        // empty string; the sheet's first column becomes the designation.
                        ZUP.ZUP_LFDNR[XLSZeilenZUP] = "";
                        ZUP.ZUP_BEZEICHNUNG[XLSZeilenZUP] = myImportReaderZUP[0].ToString();
                        ZUP.ZUP_RELATION[XLSZeilenZUP] = myImportReaderZUP[1].ToString();

                        try
                        {
                            // The row index is passed together with column positions 2 to 4, which
                            // map to Soll, GW1 and GW2.
                            ZUP.ZUP_SOLL[XLSZeilenZUP] = XLSVerwaltungskrempel.XLSHoleDoubleWert(myImportReaderZUP, XLSZeilenZUP, 2);
                            ZUP.ZUP_GW1[XLSZeilenZUP] = XLSVerwaltungskrempel.XLSHoleDoubleWert(myImportReaderZUP, XLSZeilenZUP, 3);
                            ZUP.ZUP_GW2[XLSZeilenZUP] = XLSVerwaltungskrempel.XLSHoleDoubleWert(myImportReaderZUP, XLSZeilenZUP, 4);
                        }
                        catch (FormatException ex)
                        {
                            // Unlike the text columns, a bad number aborts the whole read: the
                            // reader is closed and null is returned, so callers must handle a null
                            // result.
                            MeldungsFenster.Zeigen("ZUP; Zeile " + XLSZeilenZUP + "Eines der Felder Sollwert, GW1, GW2 beinhaltet einen Wert in einem ungültigen (Zahlen)Format." + "\n" + aktuellWert + "\n" + ex.Message);
                            Protokollstream.WriteLine("FEHLERMELDUNG - PROGRAMM-ABBRUCH!" + "\nDaten aus Datenblatt Zungenprüfungen, Datei" + "\n" + Dateiname + "\nkonnten nicht gelesen werden. \n\n " + ex);
                            myImportReaderZUP.Close();
                            return null;
                        }

                        ZUP.ZUP_INFO[XLSZeilenZUP] = myImportReaderZUP[5].ToString();
                        ZUP.ZUP_MESSWERT[XLSZeilenZUP] = myImportReaderZUP[6].ToString();
                        ZUP.ZUP_UEBERSCHREITUNG[XLSZeilenZUP] = myImportReaderZUP[7].ToString();
                        // Logs the stored values rather than the raw cells, so null numbers show
                        // up as empty text between the separators.
                        Protokollstream.WriteLine("Zeile " + XLSZeilenZUP + "  |  " + ZUP.ZUP_LFDNR[XLSZeilenZUP] + "  |  " + ZUP.ZUP_BEZEICHNUNG[XLSZeilenZUP] + "  |  " + ZUP.ZUP_RELATION[XLSZeilenZUP] + "  |  " + ZUP.ZUP_SOLL[XLSZeilenZUP] + "  |  " + ZUP.ZUP_GW1[XLSZeilenZUP] + "  |  " + ZUP.ZUP_GW2[XLSZeilenZUP] + "  |  " + ZUP.ZUP_INFO[XLSZeilenZUP] + "  |  " + ZUP.ZUP_MESSWERT[XLSZeilenZUP] + "  |  " + ZUP.ZUP_UEBERSCHREITUNG[XLSZeilenZUP]); 

                        XLSZeilenZUP++;
                    }
                    myImportReaderZUP.Close();
                }

                myOleDbCommandZUP.Dispose();
                return ZUP;
            }

            catch
            {
                // Any other exception, for example a missing sheet, is reported to the list and
                // the protocol, and an empty DS_ZUP with null arrays is returned.
                Meldungsliste.Add("Tabelle 'Zungenprüfung' von " + Dateiname + " ist leer oder nicht lesbar.");
                Protokollstream.WriteLine("FEHLERMELDUNG: Tabelle 'Zungenprüfung' von " + Dateiname + " ist leer oder nicht lesbar.");
                return new DS_ZUP();
            }
        }
    }
}
