/*
 * Writes T_KAN_HALT_WART entries changed in the mobile UDV to a .pss text file and opens it in
 * Notepad. It replays the logged SQL statements that name OBVIRO_KANAL:T_KAN_HALT_WART into an
 * empty temporary copy and collects the distinct Halt_Num values those statements produced. It
 * then reads the real rows for those numbers whose WART_DAT is on or after the export date. All
 * steps share the single DB.Reader of m_DB, so each reader is closed before the next SQL runs, and
 * any failed step returns false at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace PrjProkis
{
    class Haltung
    {
        private syneVo.FormHaupt m_FormHaupt = null;
        public Haltung(syneVo.FormHaupt FormHauptEin)
        {
            m_FormHaupt = FormHauptEin;
        }

        /// <summary>
        /// Returns false at the first failing SQL, when not in the mobile UDV, or when the export
        /// date is missing. Returns true only after the file is written and Notepad is started.
        /// </summary>
        public bool Spülungen_ausspielen()
        {
            // Muss mobil funktionieren
            if (!m_FormHaupt.m_fgUdvMobil)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion bitte nur in der mobilen UDV ausführen!");
                return false;
            }
            String S;
            syneVo.DBFactory DB = m_FormHaupt.m_DB;

            //Exportdatum aus dem Protokoll lesen

            S = "SELECT substr( wert, 1, 10 ) FROM T_Vwg_Info WHERE Name = 'exportiert am'";
            if (!DB.SQLAbfrage(S))
            {
                return false;
            }
            string _exportDatum;
            // Only the first row is used. substr keeps the first ten characters of the stored
            // value, which are later compared as text with the start of WART_DAT.
            if (DB.Reader.Read())
            {
                _exportDatum = DB.Reader[0].ToString();
                DB.Reader.Close();
            }
            else
            {
                SYVELIO.MeldungsFenster.Zeigen("kann Name 'exportiert am' nicht in T_Vwg_Info finden!");
                return false;
            }

            StringBuilder sb = new StringBuilder();
            // Temporaere Tabelle
            S = "drop table if exists [TEMP_KAN_HALT_WART]";
            if (!DB.SQLAktion(S, false))
            {
                return false;
            }
            //Erstellen einer einheitlichen temporaeren Tabelle
            S = @"create table TEMP_KAN_HALT_WART as 
                   SELECT * FROM [Obviro_Kanal:T_KAN_HALT_WART]
                   WHERE 1=2";
            if (!DB.SQLAktion(S, false))
            {
                return false;
            }
            //SQLs lesen
            S = "SELECT [SQL] FROM [T_Vwg_Protokoll] WHERE [SQL] LIKE '%\"OBVIRO_KANAL:T_KAN_HALT_WART\"%'";
            if (!DB.SQLAbfrage(S))
            {
                return false;
            }

            //SQLs aus der Datenbank lesen und sichern zwischen
            List<string> _SQLs = new List<string>();
            // The statements are buffered and the reader closed before any of them runs, because
            // they are executed through the same DB object.
            while (DB.Reader.Read())
            {
                String _SQL = DB.Reader[0].ToString();

                // The colon is escaped and case is ignored, so every spelling of the name is
                // redirected to the temporary table and the replay leaves the real table
                // unchanged.
                _SQL = Regex.Replace(_SQL, "OBVIRO_KANAL\\:T_KAN_HALT_WART", "TEMP_KAN_HALT_WART", RegexOptions.IgnoreCase);
                _SQLs.Add(_SQL);
            }
            DB.Reader.Close();
            //foreach loop now
            foreach (string _SQL in _SQLs)
            {
                if (!DB.SQLAktion(_SQL, false))
                {
                    return false;
                }
            }

            // SQLs gesammeln aus temporaerer Tabelle
            S = String.Format(@"SELECT DISTINCT Halt_Num FROM [TEMP_KAN_HALT_WART]");
            if (!DB.SQLAbfrage(S))
            {
                return false;
            }
            while (DB.Reader.Read())
            {

                if (sb.Length > 0)
                {
                    sb.Append(", ");
                }
                // Quotes are doubled so each number becomes a valid SQL string literal, e.g. O'1
                // becomes 'O''1'; the results are joined as 'A', 'B' for the IN list.
                sb.Append("'" + DB.Reader[0].ToString().Replace("'", "''") + "'");
            }
            DB.Reader.Close();

            // temporaere Tabelle loeschen
            S = "drop table if exists [TEMP_KAN_HALT_WART]";
            if (!DB.SQLAktion(S, false))
            {
                return false;
            }
            // strftime formats WART_DAT as day.month.year text for the file, and the rows come
            // sorted by HALT_NUM.
            S = $@"SELECT strftime( '%d.%m.%Y', WART_DAT) as WART_DAT, HALT_NUM, WART_ART, FIRMA, BEMERKUNGEN  
FROM [OBVIRO_KANAL:T_KAN_HALT_WART] 
WHERE HALT_NUM in ( {sb.ToString()} ) 
AND substr(WART_DAT, 1, 10) >= '{_exportDatum.Replace("'", "''")}' 
ORDER BY HALT_NUM";
            if (!DB.SQLAbfrage(S))
            {
                return false;
            }
            string sPSSDatei = Path.Combine(Path.GetTempPath(), "UDV_Haltung_Spuelungen.pss");
            using (StreamWriter fPSS = new StreamWriter(sPSSDatei, false, System.Text.Encoding.Default))
            {
                // Schreibe Kopf
                fPSS.WriteLine("*************************************************************");
                fPSS.WriteLine("*  UDV-Ausspielung");
                fPSS.WriteLine("*  Datum: " + DateTime.Now.ToShortDateString());
                fPSS.WriteLine("*************************************************************");

                // Lese Ausgangstabelle
                while (DB.Reader.Read())
                {

                    String _halt_num = DB.Reader["Halt_Num"].ToString();
                    String _wart_dat = DB.Reader["Wart_Dat"].ToString();
                    String _wart_art = DB.Reader["Wart_Art"].ToString();
                    String _firma = DB.Reader["Firma"].ToString();
                    String _bemerk = DB.Reader["Bemerkungen"].ToString();

                    fPSS.WriteLine("WA HALT_NUM     " + _halt_num);
                    fPSS.WriteLine("WA WART_DAT     " + _wart_dat);
                    fPSS.WriteLine("WA WART_ART     " + _wart_art);
                    // The FIRMA and BEMERK lines are written only when non-empty, and every record
                    // ends with a "--" line.
                    if (!string.IsNullOrEmpty(_firma))
                    {
                        fPSS.WriteLine("WA FIRMA        " + _firma);
                    }
                    if (!string.IsNullOrEmpty(_bemerk))
                    {
                        fPSS.WriteLine("WA BEMERK       " + _bemerk);
                    }

                    fPSS.WriteLine("--");

                }
                DB.Reader.Close();
            }
            System.Diagnostics.Process.Start("notepad", "\"" + sPSSDatei + "\"");

            return true;
        }
    }
}
