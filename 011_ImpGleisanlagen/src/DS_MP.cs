/*
 * Reads the 'Messpunkte' sheet of an Excel workbook through an open OLE DB connection into
 * parallel nullable arrays, one slot per data row. For each row it also derives how far the
 * deviation between target and measured value jumps across zero compared with the row before. The
 * sheet is queried twice: the first pass only counts rows to size the arrays, and the second skips
 * the leading rows and fills them. Each row is echoed to the protocol stream. Problems go either
 * to a message window or into the caller's message list.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.IO;
using System.Text.RegularExpressions;

using SYVELIO;

namespace ImpGleisanlagen
{
    /// <summary>
    /// Holds the sheet columns as parallel arrays, so entry i of every array belongs to the same
    /// data row, counted after the skipped leading rows.
    /// </summary>
    public class DS_MP { //Messpunkte
        public string[] MP_BEZEICHNUNG;
        public string[] MP_UEBERSCHREITUNG;

        /// <summary>
        /// Limits with P and M suffixes: F3 fills GW1M, F4 GW1P, F5 GW2M and F6 GW2P, so in the
        /// sheet the minus limit comes before the plus limit.
        /// </summary>
        public double?[] MP_GW1P;
        public double?[] MP_GW1M;
        public double?[] MP_GW2P;
        public double?[] MP_GW2M;
        public double?[] MP_MESSWERT;
        public double?[] MP_SOLL;
        /// <summary>
        /// Set by the delta pass. It is null for row 0, for rows where the deviation keeps its
        /// sign, and whenever one of the four values involved is missing.
        /// </summary>
        public double?[] MP_DELTAVORIGE;

        public FileInfo XLSEinzeldat { get; set; }

        /// <summary>
        /// Builds and returns a new DS_MP instead of filling the instance it is called on;
        /// ignorzeilen is the number of leading sheet rows to skip.
        /// </summary>
        public DS_MP LeseMPDaten(OleDbConnection verbindeExc, int ignorzeilen, string Dateiname, List<string> Meldungsliste, StreamWriter Protokollstream)
        {
            DS_MP MP = new DS_MP();
            
            OleDbCommand myOleDbCommandMP = new OleDbCommand("SELECT `F1`,`F2`, `F3`, `F4`, `F5`,`F6`,`F7`,`F8` FROM `Messpunkte$`", verbindeExc);
            OleDbDataReader myImportReaderMP = null;
            try
            {
                myImportReaderMP = myOleDbCommandMP.ExecuteReader();

                //Zaehlen der Zeilen
                int XLSZeilenanzahlMP = 0;
                while (myImportReaderMP.Read()) { XLSZeilenanzahlMP++; }
                // Arrays get one slot more than the remaining data rows. With 10 rows read and
                // ignorzeilen 2, each array has 9 entries, rows fill indexes 0 to 7 and index 8
                // stays null.
                int XLSCounterMP = XLSZeilenanzahlMP + 1;
                myImportReaderMP.Close();
                MP.MP_BEZEICHNUNG = new string[XLSCounterMP - ignorzeilen];
                MP.MP_SOLL = new double?[XLSCounterMP - ignorzeilen];
                MP.MP_GW1P = new double?[XLSCounterMP - ignorzeilen];
                MP.MP_GW1M = new double?[XLSCounterMP - ignorzeilen];
                MP.MP_GW2P = new double?[XLSCounterMP - ignorzeilen];
                MP.MP_GW2M = new double?[XLSCounterMP - ignorzeilen];
                MP.MP_MESSWERT = new double?[XLSCounterMP - ignorzeilen];
                MP.MP_UEBERSCHREITUNG = new string[XLSCounterMP - ignorzeilen];
                MP.MP_DELTAVORIGE = new double?[XLSCounterMP - ignorzeilen];

                //Messpunkte aufnehmen
                myImportReaderMP = myOleDbCommandMP.ExecuteReader();
                // The second reader is needed because the counting pass consumed and closed the
                // first; the loop below discards the leading rows before anything is stored.
                int XLSZeilenMP = 0;
                for (int ignorieren = 0; ignorieren < ignorzeilen; ignorieren++)
                {
                    myImportReaderMP.Read();
                }////////////////////////////////////////////       1              2                3               4               5               6               7                  8            
                while (myImportReaderMP.Read()) //Bezeichnung   | Sollwert     | tol1-           | tol1+         | tol2-         | tol2+         | Messwert      | Ueberschreitung
                {
                    MP.MP_BEZEICHNUNG[XLSZeilenMP] = myImportReaderMP[0].ToString();
                    // Empty (DBNull) cells leave the slot null. If double.Parse fails, the
                    // remaining columns of that row stay null and earlier ones keep their values;
                    // the row is still stored and reading continues after the message.
                    try
                    {
                        if (System.DBNull.Value != myImportReaderMP[1]) { MP.MP_SOLL[XLSZeilenMP] = double.Parse(myImportReaderMP[1].ToString()); }
                        if (System.DBNull.Value != myImportReaderMP[2]) { MP.MP_GW1M[XLSZeilenMP] = double.Parse(myImportReaderMP[2].ToString()); }
                        if (System.DBNull.Value != myImportReaderMP[3]) { MP.MP_GW1P[XLSZeilenMP] = double.Parse(myImportReaderMP[3].ToString()); }
                        if (System.DBNull.Value != myImportReaderMP[4]) { MP.MP_GW2M[XLSZeilenMP] = double.Parse(myImportReaderMP[4].ToString()); }
                        if (System.DBNull.Value != myImportReaderMP[5]) { MP.MP_GW2P[XLSZeilenMP] = double.Parse(myImportReaderMP[5].ToString()); }
                        if (System.DBNull.Value != myImportReaderMP[6]) { MP.MP_MESSWERT[XLSZeilenMP] = double.Parse(myImportReaderMP[6].ToString()); }
                    }
                    catch (FormatException ex)
                    { MeldungsFenster.Zeigen("Eines der Felder Sollwert, GW1-,GW1+, GW2-, GW2+, Messwert beinhaltet einen Wert in einem ungültigen (Zahlen)Format." + "\n" + ex.Message); }
                    // Column 8 is kept as text. The protocol line logs the raw cell values of
                    // columns 2 to 7, not the parsed numbers.
                    MP.MP_UEBERSCHREITUNG[XLSZeilenMP] = myImportReaderMP[7].ToString();
                    Protokollstream.WriteLine("Zeile " + XLSZeilenMP + "  |  " + myImportReaderMP[1] + "  |  " + myImportReaderMP[2] + "  |  " + myImportReaderMP[3] + "  |  " + myImportReaderMP[4] + "  |  " + myImportReaderMP[5] + "  |  " + myImportReaderMP[6]);
                    XLSZeilenMP++;
                }
                // With no data row left after skipping, a stub with one-element arrays is
                // returned, and MP_DELTAVORIGE is left null in it.
                if (XLSZeilenMP == 0) {Meldungsliste.Add("Tabelle 'Messpunkte' von " + Dateiname + " ist leer oder nicht lesbar."); return new DS_MP { MP_BEZEICHNUNG = new string[1], MP_SOLL = new double?[1], MP_GW1P = new double?[1], MP_GW1M = new double?[1], MP_GW2P = new double?[1], MP_GW2M = new double?[1], MP_MESSWERT = new double?[1], MP_UEBERSCHREITUNG = new string[1] }; }

                //Berechnung der Sollwertdifferenzen bzgl. der vorhergehenden gemessenen Sektorenlage.
                try
                {
                    // Deltas are only computed when the file name, with ".XLS" removed, still has
                    // a letter; in the pattern the dot matches any character and the match
                    // ignores case. Otherwise every delta is set to null.
                    if (Regex.IsMatch(Regex.Replace(Dateiname,".XLS", "", RegexOptions.IgnoreCase), "[a-zA-Z]") & XLSZeilenMP > 0 )
                    {
                         //kein Sollwert vorhanden in Zeile 0 (Namen)
                        MP.MP_DELTAVORIGE[0] = null;

                        // A row's deviation is Soll minus Messwert. If either value is null, the
                        // deviation is null, the product below is null, the comparison is false
                        // and the delta becomes null.
                        double? AbweichungVorige = 0;
                        double? AbweichungAktuell = 0;
                        double quadVorige = 0;
                        double quadAktuell = 0;
                        for (int i = 1; i < XLSZeilenMP; i=i+1) //In  Zeile 209 in Sollwerten von sich aus min. 2mm Link / rechts Versatz
                        {
                            AbweichungVorige = MP.MP_SOLL[i - 1] - MP.MP_MESSWERT[i - 1];
                            AbweichungAktuell = MP.MP_SOLL[i] - MP.MP_MESSWERT[i];
                            quadVorige = (Convert.ToDouble(AbweichungVorige) * Convert.ToDouble(AbweichungVorige));
                            quadAktuell = (Convert.ToDouble(AbweichungAktuell) * Convert.ToDouble(AbweichungAktuell));
                            // A negative product means the deviation changed sign between the
                            // rows, and the delta is then the sum of both absolute values, taken
                            // as square roots of the squares. Example: previous 1.5 and current
                            // -2.0 give product -3.0 and delta 2.0 + 1.5 = 3.5.
                            if (AbweichungVorige * AbweichungAktuell < 0)
                            {
                                MP.MP_DELTAVORIGE[i] = (Math.Sqrt(quadAktuell) + Math.Sqrt(quadVorige));
                            }
                            else { MP.MP_DELTAVORIGE[i] = null; }
                        }
                    }
                    else //sonst einfach alles null schreiben ...
                    {
                        for (int ii = 0; ii < XLSZeilenMP; ii++)
                        {
                            MP.MP_DELTAVORIGE[ii] = null;
                        }
                    }
                }
                catch(Exception ex)
                {
                    // This only shows a message. The rows read so far are still returned, with
                    // deltas filled as far as the loop got.
                    MeldungsFenster.Zeigen("Kann von " + Dateiname + " Abweichungs-Differenzen nicht berechnen." + "\n" + "\n" + ex);
                }
        
                myOleDbCommandMP.Dispose();
                return MP;
            }

            catch(Exception ex)
            {
                // Any other failure, such as the sheet being absent, yields a stub with
                // one-element arrays, this time including MP_DELTAVORIGE.
                Meldungsliste.Add("Tabelle 'Messpunkte' von " + Dateiname + " ist leer oder nicht lesbar." + "\n" + "\n" + "Bitte überprüfen!" + "\n" + "\n" + ex); 
                return new DS_MP { MP_BEZEICHNUNG = new string[1], MP_SOLL = new double?[1], MP_GW1P = new double?[1], MP_GW1M = new double?[1], MP_GW2P = new double?[1], MP_GW2M = new double?[1], MP_MESSWERT = new double?[1], MP_UEBERSCHREITUNG = new string[1], MP_DELTAVORIGE = new double?[1]};
            }
            finally
            {
                // Runs on every path, so the second-pass reader is closed even after the early
                // return for an empty sheet.
                if (myImportReaderMP != null) { myImportReaderMP.Close(); }
                myOleDbCommandMP.Dispose();
            }
        }
    }
}
