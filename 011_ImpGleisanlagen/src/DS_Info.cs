/*
 * Reads the header data of one measurement workbook. LeseInfoDaten queries columns F2 to F5 of the
 * Info sheet over a connection that is already open, writes each row to the protocol writer, and
 * copies fixed cells into a new DS_Info, which it returns. Two helpers clean values on the way:
 * LesePruefblattBez strips the sheet label from the check-sheet name, and KonvertiereNachDatUhr
 * pulls date and time out of free text and parses them with German culture.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using SYVELIO;
using System.Data.OleDb;

namespace ImpGleisanlagen {
public struct DS_Info
    {
        #region Fields

        public string Weiche_Nummer;

        public string Weiche_Typ;

        public string Pruefblatt_Bezeichnung;

        public string Bezirk_Name;

        public string Messgeraet_Name;

        public string Pruefer_Name;

        public string Messender_Name;

        public DateTime Uebergabe_DatumZeit;

        #endregion

        #region Properties

        public FileInfo XLSEinzeldat { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the Info sheet into a fixed 10 by 4 grid; rows beyond the first 10 are not read.
        /// </summary>
        public DS_Info LeseInfoDaten(OleDbConnection verbindeExc, StreamWriter Protokollstream)
        {
            // Grid column 0 receives F2 and grid column 3 receives F5.
            const string cmdText = "SELECT " +
                                   "`F2`, `F3`, `F4`, `F5` " +
                                   "FROM `Info$`";

            var cmd = new OleDbCommand(cmdText, verbindeExc);

            // Execute the command and get the results.


            var dr = cmd.ExecuteReader();

            // Stecke den Inhalt in ein String-Array

            var Stringspeicher = new string[10, 4];

            // Rows the sheet does not have leave null cells. Empty cells become empty strings,
            // because DBNull converts to an empty string through ToString.
            var zaehler = 0;
            while (zaehler < 10 && dr.Read())
            {
                Stringspeicher[zaehler, 0] = dr[0].ToString();
                Stringspeicher[zaehler, 1] = dr[1].ToString();
                Stringspeicher[zaehler, 2] = dr[2].ToString();
                Stringspeicher[zaehler, 3] = dr[3].ToString();
                Protokollstream.WriteLine("Zeile " + zaehler + "  |  " + Stringspeicher[zaehler, 0] + "  |  " + Stringspeicher[zaehler, 1] + "  |  " + Stringspeicher[zaehler, 2] + "  |  " + Stringspeicher[zaehler, 3]);
                zaehler++;
            }
            dr.Close();

            var xls_Info_ds = new DS_Info();

            try
            {
                // Fixed cells: grid row 1 holds the number (F2), the type (F4) and the sheet name
                // (F5). Row 2 holds the district. Row 5 holds the handover time, checker,
                // measuring person and device. With fewer than two rows the sheet name is null,
                // and the helper throws into the catch below.
                xls_Info_ds.Weiche_Nummer = Stringspeicher[1, 0];

                xls_Info_ds.Weiche_Typ = Stringspeicher[1, 2];

                xls_Info_ds.Pruefblatt_Bezeichnung = LesePruefblattBez(Stringspeicher[1, 3]);

                xls_Info_ds.Uebergabe_DatumZeit = KonvertiereNachDatUhr(Stringspeicher[5, 0]);

                xls_Info_ds.Bezirk_Name = Stringspeicher[2, 0];

                xls_Info_ds.Messgeraet_Name = Stringspeicher[5, 3];

                xls_Info_ds.Pruefer_Name = Stringspeicher[5, 1];

                xls_Info_ds.Messender_Name = Stringspeicher[5, 2];
            }
            catch (Exception E)
            {
                // After the message the command and the passed connection are closed. The struct
                // is then returned with only the fields set so far.
                MeldungsFenster.Zeigen("\nFehler beim Einlesen der Daten aus Info-Datenblatt !!\n"
                                       + E); // Fehlermeldung ausgeben

                cmd.Dispose();
                verbindeExc.Close();
                verbindeExc.Dispose();
            }

            cmd.Dispose();

            return xls_Info_ds;
        }

        // Definieren einer Methode.
        public string LesePruefblattBez(string pruefblatt)
        {
            // Example: 'Prüfblatt  W 12' matches 'Prüfblatt  ', and the method returns 'W 12'.
            // Replace removes every occurrence of the matched text.
            var pruefblattregex = new Regex("(Prüfblatt\\s+)");
            var match           = pruefblattregex.Match(pruefblatt);
            var bezeich         = "leer";

            if (match.Success)
            {
                bezeich = match.Groups[1].Value;
            }
            else
            {
                Console.WriteLine("'{0}' konnte nicht gematcht werden.", pruefblatt);
            }

            return pruefblatt.Replace(bezeich, "");
        }

        //Definieren einer Methode.
        public DateTime KonvertiereNachDatUhr(string datumzeit)
        {
            // Date and time are searched for separately anywhere in the text, so '13.12.2010 -
            // 12:12:22' becomes '13.12.2010 12:12:22'. A missing part stays 'leer', which makes
            // the parse below fail.
            var muster1 = @"(\d{2}\.\d{2}\.\d{4})"; // entspricht 13.12.2010
            var muster2 = @"(\d{2}\:\d{2}\:\d{2})"; // entspricht 12:12:22

            var regex1      = new Regex(muster1);
            var regex2      = new Regex(muster2);
            var match1      = regex1.Match(datumzeit);
            var datum       = "leer";
            var uhrzeit     = "leer";

            if (match1.Success)
            {
                datum = match1.Groups[1].Value;
            }
            else
            {
                Console.WriteLine("'{0}' konnte nicht gematcht werden.", datumzeit);
            }

            var match2 = regex2.Match(datumzeit);

            if (match2.Success)
            {
                uhrzeit = match2.Groups[1].Value;
            }
            else
            {
                Console.WriteLine("'{0}' konnte nicht gematcht werden.", datumzeit);
            }

            var zeichenfolg = datum + " " + uhrzeit;


            var culture = new CultureInfo("de-DE");
            DateTime returnDate;

            // de-DE reads the day before the month. On failure returnDate holds DateTime.MinValue,
            // and that value is returned after the message.
            if (!DateTime.TryParse(zeichenfolg, culture, DateTimeStyles.None, out returnDate))
            {
                MeldungsFenster.Zeigen(zeichenfolg + " (bzw im Original " + datumzeit +
                                       ") kann nicht in Datumsformat übersetzt werden. \n Wert muss das Format 01.12.2010 - 23:59:22 haben.");
            }


            return returnDate;
        }

        #endregion Methods
    }
}
