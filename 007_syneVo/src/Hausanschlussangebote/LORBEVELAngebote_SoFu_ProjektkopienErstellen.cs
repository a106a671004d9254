/*
 * Creates one or more copies of an offer project that is selected in a grid, by running
 * parameterized SQL scripts against Oracle. Kopieren opens the Access parameter database and the
 * Oracle connection it names, asks how many copies to make, reads the base for the new IDs and
 * loads all copy scripts. For each copy it then calls Ausfuehren for ten fixed steps in order.
 * Ausfuehren puts values into the script's placeholders, splits the script and runs it. Any
 * failure goes through Beenden, which shows the message, writes the log, closes both connections
 * and returns the status that Kopieren passes on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.IO;
using SYVELIO;
using static SYVELIO.Datenbankfunktionen;

namespace Hausanschlussangebote
{

    public class LORBEVELAngebote_SoFu_ProjektkopienErstellen
    {

        internal SYVELIO.Protokollierung Proto;
        /// <summary>
        /// Source project ID, taken from the selected grid rows and put in place of
        /// PH_ID_QUELLPROJEKT in every step.
        /// </summary>
        private int _id_quellprojekt;
        /// <summary>
        /// Holds the result of MAX(ID)+1, and copy number i gets the ID maxid + i.
        /// </summary>
        private int maxid;
        internal SYVELIO.Datenbankfunktionen.mdb MDB;
        internal SYVELIO.Datenbankfunktionen.Orcl ORCL;

        public bool Kopieren(string oracle_Datenbank, DataGridViewSelectedRowCollection zeilen, int iSpalteId)
        {
            // Each row overwrites the source ID, so when several rows are selected only the last
            // one in the collection's order is copied.
            foreach (DataGridViewRow m in zeilen)
            {
                _id_quellprojekt = Convert.ToInt32(m.Cells[iSpalteId].Value.ToString());
            }

            Proto = new SYVELIO.Protokollierung();
            SYVELIO.Datumsfunktionen d = new SYVELIO.Datumsfunktionen();
            // The log file name carries the date and the time to the minute, so two runs in the
            // same minute use the same file name.
            string asuAblageOrt = Directory.GetCurrentDirectory() + "\\Protokolle\\LORBEVEL_Angebote\\Protokoll_ProjekteAusVorlage_" + d.HoleHeutigesDatum_YYYY_MM_DD() + "_" + d.HoleAktuelleUhrzeit_HHMM() + ".txt";
            Proto.Protokolldatei = new FileInfo(asuAblageOrt);

            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

            MDB = new SYVELIO.Datenbankfunktionen.mdb("LORBEVEL");
            // The Oracle connection string is looked up in the Access database under the given
            // database name.
            ORCL = new SYVELIO.Datenbankfunktionen.Orcl(MDB.HoleVerbindungsstring(oracle_Datenbank));
            System.Windows.Forms.Cursor.Current = Cursors.Default;

            //Nachfrage für Anzahl der Kopien
            Application.EnableVisualStyles();
            FormTelbeNia_Angeb_Projektkopien frmAnzahlKopien = new FormTelbeNia_Angeb_Projektkopien();
            frmAnzahlKopien.ShowDialog();
            // Cancelling closes both connections and returns true, so the caller sees success
            // although no copy was made and no log was written.
            if (frmAnzahlKopien.Abbruch == true)
            {
                MDB.VerbSchliessen();
                ORCL.VerbSchliessen();
                MeldungsFenster.Zeigen("Abbruch durch Anwender");
                return true;
            }

            //Maximale ID in T_Angebote... lesen
            if (!ORCL.Abfrage("maxID", "SELECT MAX(ID)+1 AS ID FROM T_ANGEBOTE_HA_KONTAKTE", "ID"))
            {
                MeldungsFenster.Zeigen("Fehler!\r\nID konnte nicht eingelesen werden!");
                Proto.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("Fehler!\r\nID konnte nicht eingelesen werden!\r\nSELECT MAX(ID)+1 AS ID FROM T_ANGEBOTE_HA_KONTAKTE"));
                Proto.Schreibe();
                MDB.VerbSchliessen();
                Cursor.Current = Cursors.Default;
                return false;
            }
            // Example: if the highest ID is 100, the query yields 101, so copies 1 and 2 get IDs
            // 102 and 103.
            maxid = Convert.ToInt32(ORCL.AbfragenDict["maxID"].First().Value["ID"]);

            //alles zusammen einlesen
            Proto.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("Lese Daten aller ausgewählter Projekte aus Oracle und Access"));
            string sql = "SELECT NAME, WERT FROM T_ALLGEMEINE_PARAMETER WHERE NAME LIKE 'ExcelExport_HA > Angebot > Projektkopien%'";
            // Loads every parameter row whose name starts with the copy prefix, keyed by Name, so
            // Ausfuehren can pick each step's script by its full name.
            if (!MDB.Abfrage("KopierSQLs", sql, "Name"))
            {
                MeldungsFenster.Zeigen("Fehler!\r\nKopier-SQL konnte nicht eingelesen werden!\r\nFehlt der Eintrag in den Parametern?");
                Proto.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("Fehler!\r\nKopier-SQL konnte nicht eingelesen werden!\r\nFehlt der Eintrag in den Parameter?\r\n" + sql));
                Proto.Schreibe();
                MDB.VerbSchliessen();
                Cursor.Current = Cursors.Default;
                return false;
            }

            StringBuilder sb1 = new StringBuilder();
            // The ten steps run in this fixed order for each copy, starting with the project
            // itself. A false result returns at once, and Beenden has already shown the message,
            // written the log and closed the connections by then.
            for (int i = 1; i <= frmAnzahlKopien.AnzahlKopien; i++)
            {
                // Collects the new IDs as a comma list, for example "102,103,", whose trailing
                // comma is trimmed for the IN clause below.
                sb1.Append((maxid + i).ToString() + ",");

                if (!Ausfuehren("1 Projekt", i)) { return false; }
                if (!Ausfuehren("2 Gewerksdaten Gas übernehmen", i)) { return false; }
                if (!Ausfuehren("3 Gewerksdaten Wasser übernehmen", i)) { return false; }
                if (!Ausfuehren("4 Gewerksdaten Strom übernehmen", i)) { return false; }
                if (!Ausfuehren("5 Gewerksdaten Fernwärme übernehmen", i)) { return false; }
                if (!Ausfuehren("6 Gewerksdaten LWL übernehmen", i)) { return false; }
                if (!Ausfuehren("7 Bemerkungen übernehmen", i)) { return false; }
                if (!Ausfuehren("8 Kosten Mehrspartenhauseinführung übernehmen", i)) { return false; }
                if (!Ausfuehren("9 Gebäudeinfos übernehmen", i)) { return false; }
                if (!Ausfuehren("10 sonstiges", i)) { return false; }


                Console.WriteLine("Runde " + i + " ist durchgelaufen");
                Proto.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("Runde " + i + " ist durchgelaufen"));
            }

            //neue Projektnummern holen für Abschlussmeldung
            StringBuilder sb2 = new StringBuilder();
            string idliste = "SELECT g.ANGEBOTSNUMMER FROM T_ANGEBOTE_HA_KONTAKTE K, T_ANGEBOTE_HA_GRUNDDATEN g WHERE k.ID = g.ID AND g.ID IN (" + (sb1.ToString().TrimEnd(',') + ")");
            // If this lookup fails, the success message is still shown, only without the new
            // project numbers.
            if (ORCL.Abfrage("neueProjektnummernfürAbschlussmeldung", idliste, "ANGEBOTSNUMMER"))
            {
                foreach (Dictionary<string, string> dict in ORCL.AbfragenDict["neueProjektnummernfürAbschlussmeldung"].Values)
                {
                    sb2.Append(dict["ANGEBOTSNUMMER"] + "\r\n");
                }
            }

            return Beenden(frmAnzahlKopien.AnzahlKopien.ToString() + " Kopien erfolgreich angelegt!\r\n\r\nNeue Projektnummern:\r\n\r\n" + sb2.ToString() + "\r\nBitte F5 drücken zur Aktualisierung der Tabelle", "", true);
        }


        private bool Ausfuehren(string Schritt, int KopieNummer)
        {
            // Clears the Oracle messages of the previous step, so Beenden adds only those of this
            // step to the log.
            ORCL.Meldungsliste.Clear();

            Proto.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("\r\n/******** Ausführung von Runde " + KopieNummer + "/ Schritt " + Schritt + " ********/\r\n"));
            string Kopiersql = "";
            try
            {
                // A missing parameter row or WERT entry throws here and ends the run through
                // Beenden with false. Both placeholders are replaced wherever they occur, so with
                // maxid 101 and copy 2, PH_ID_ANGEBOT_NEU becomes 103.
                Kopiersql = MDB.AbfragenDict["KopierSQLs"]["ExcelExport_HA > Angebot > Projektkopien > " + Schritt]["WERT"]
                          .Replace("PH_ID_QUELLPROJEKT", _id_quellprojekt.ToString())
                          .Replace("PH_ID_ANGEBOT_NEU", (maxid + KopieNummer).ToString());
            }
            catch (Exception ex) { return Beenden("Fehler!\r\nSQLs zu Parameter \"ExcelExport_HA > Angebot > Projektkopien > " + Schritt + "\" konnten nicht gesplittet werden!", ex.ToString(), false); }


            // Splits the script at lines that hold only a # (whitespace allowed around it), which
            // gives one statement per list entry.
            List<string> sqlliste = Regex.Split(Kopiersql, @"^\s*#\s*$", RegexOptions.Multiline).ToList();

            if (!ORCL.ScripteAusführen(sqlliste)) { return Beenden("Fehler!\r\nKopier-SQLs konnten nicht ausgeführt werden!", "", false); }

            Proto.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("\r\n/******** Ausführen von SQLs Runde " + KopieNummer + "/Schritt " + Schritt + " erfolgreich: ********/\r\n"));
            // Logs each executed statement trimmed and with a semicolon appended.
            foreach (string i in sqlliste) { Proto.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis("\r\n" + i.Trim() + ";")); }
            return true;
        }

        private bool Beenden(string MeldungfürsFenster, string ZusaetzlicheMeldungfürProtokoll, bool status)
        {
            // An empty window text suppresses the dialog, but the log entry is still written.
            if (MeldungfürsFenster.Length > 0) { MeldungsFenster.Zeigen(MeldungfürsFenster); }
            Proto.Meldungsliste.Add(new SYVELIO.Protokollierung.Ereignis(MeldungfürsFenster + "\r\n/***********/\r\n" + ZusaetzlicheMeldungfürProtokoll));
            Proto.Meldungsliste.AddRange(ORCL.Meldungsliste);

            Proto.Schreibe();
            MDB.VerbSchliessen();
            ORCL.VerbSchliessen();
            Cursor.Current = Cursors.Default;
            return status;
        }
    }
}
