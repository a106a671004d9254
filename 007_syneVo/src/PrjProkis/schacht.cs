/*
 * Writes T_KAN_SCHACHT_US rows as a .pss text file and opens it in Notepad. Outside the mobile UDV
 * every row is exported. In the mobile UDV, the logged SQL statements for that table are replayed
 * into a full temporary copy whose triggers record the NUMMER of each inserted or updated row, and
 * only those shafts are exported. Each exported row becomes one record per column holding 2 or 3,
 * or a single damage-free record. All queries share m_DB's single Reader, which is closed before
 * the next SQL runs, and any failing step returns false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace PrjProkis
{
    class Schacht
    {
        private syneVo.FormHaupt m_FormHaupt = null;
        public Schacht(syneVo.FormHaupt FormHauptEin)
        {
            m_FormHaupt = FormHauptEin;
        }

        /// <summary>
        /// Returns false at the first failing SQL or, in the mobile UDV, when no export date entry
        /// exists.
        /// </summary>
        public bool Untersuchungen_ausspielen()
        {
            String S;
            StringBuilder sb = new StringBuilder();
            Boolean fgAlleSchaechte = false;
            if (!m_FormHaupt.m_fgUdvMobil)
            {
                fgAlleSchaechte = true;
            }
            syneVo.DBFactory DB = m_FormHaupt.m_DB;

            if (m_FormHaupt.m_fgUdvMobil)
            {
                //Exportdatum aus dem Protokoll lesen
                S = "SELECT substr( wert, 1, 10 ) FROM T_Vwg_Info WHERE Name = 'exportiert am'";
                if (!DB.SQLAbfrage(S))
                {
                    return false;
                }
                // Only the presence of the 'exportiert am' entry is checked; its value is not
                // read.
                if (DB.Reader.Read())
                {
                    DB.Reader.Close();
                }
                else
                {
                    SYVELIO.MeldungsFenster.Zeigen("kann Name 'exportiert am' nicht in T_Vwg_Info finden!");
                    return false;
                }
                // Temporaere Tabelle
                S = "drop table if exists [TEMP_KAN_SCHACHT_US]";
                if (!DB.SQLAktion(S, false))
                {
                    return false;
                }
                //Erstellen einer einheitlichen temporaeren Tabelle
                S = @"create table TEMP_KAN_SCHACHT_US as 
                   SELECT * FROM [OBVIRO_KANAL:T_KAN_SCHACHT_US]";
                if (!DB.SQLAktion(S, false))
                {
                    return false;
                }
                // Tabelle der geaenderten Schachtnummern, gefuellt durch Trigger
                S = "drop table if exists [TEMP_KAN_SCHACHT_US_NR]";
                if (!DB.SQLAktion(S, false))
                {
                    return false;
                }
                // A single untyped column collects shaft numbers. Duplicates are allowed and are
                // removed later by DISTINCT.
                S = "create table TEMP_KAN_SCHACHT_US_NR ( NUMMER )";
                if (!DB.SQLAktion(S, false))
                {
                    return false;
                }
                // The triggers are created after the copy is filled, so the copied rows are not
                // recorded. Only replayed inserts and updates add numbers, and a replayed delete
                // adds none.
                S = "create trigger TEMP_KAN_SCHACHT_US_I after insert on TEMP_KAN_SCHACHT_US begin insert into TEMP_KAN_SCHACHT_US_NR values ( NEW.NUMMER ); end";
                if (!DB.SQLAktion(S, false))
                {
                    return false;
                }
                S = "create trigger TEMP_KAN_SCHACHT_US_U after update on TEMP_KAN_SCHACHT_US begin insert into TEMP_KAN_SCHACHT_US_NR values ( NEW.NUMMER ); end";
                if (!DB.SQLAktion(S, false))
                {
                    return false;
                }
                //SQLs lesen
                S = "SELECT [SQL] FROM [T_Vwg_Protokoll] WHERE [SQL] LIKE '%\"OBVIRO_KANAL:T_KAN_SCHACHT_US\"%'";
                if (!DB.SQLAbfrage(S))
                {
                    return false;
                }

                //SQLs aus der Datenbank lesen und sichern zwischen
                List<string> _SQLs = new List<string>();
                // The statements are buffered and the reader closed before the replay, because the
                // statements run through the same DB object.
                while (DB.Reader.Read())
                {
                    String _SQL = DB.Reader[0].ToString();
                    // Redirects each statement to the temporary copy, ignoring case, so the replay
                    // leaves the real table unchanged.
                    _SQL = Regex.Replace(_SQL, "OBVIRO_KANAL\\:T_KAN_SCHACHT_US", "TEMP_KAN_SCHACHT_US", RegexOptions.IgnoreCase);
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
                S = string.Format(@"SELECT DISTINCT NUMMER FROM [TEMP_KAN_SCHACHT_US_NR]");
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
                    // Doubles quotes so each number is a SQL string literal; two numbers 7 and 9
                    // give '7', '9' for the IN list.
                    sb.Append("'" + DB.Reader[0].ToString().Replace("'", "''") + "'");
                }
                DB.Reader.Close();

                // temporaere Tabelle loeschen
                S = "drop table if exists [TEMP_KAN_SCHACHT_US]";
                if (!DB.SQLAktion(S, false))
                {
                    return false;
                }
                S = "drop table if exists [TEMP_KAN_SCHACHT_US_NR]";
                if (!DB.SQLAktion(S, false))
                {
                    return false;
                }
            }
            // Werte lesen
            List<KeyValuePair<String, string>> liSpalten = new List<KeyValuePair<String, String>>();
            liSpalten.Add(new KeyValuePair<string, string>("EINBINDUNG_SCHADEN", "")); 
            liSpalten.Add(new KeyValuePair<string, string>("ABDECKUNG_SCHADEN", "SDM"));
            liSpalten.Add(new KeyValuePair<string, string>("KONUS_SCHADEN", ""));
            liSpalten.Add(new KeyValuePair<string, string>("SCHAFT_SCHADEN", "SWM"));
            liSpalten.Add(new KeyValuePair<string, string>("FUSS_SCHADEN", "SSM"));
            liSpalten.Add(new KeyValuePair<string, string>("GERINNE_SCHADEN", "SGM"));
            liSpalten.Add(new KeyValuePair<string, string>("ANSCHLUESSE_SCHADEN", "AIM"));

            // In the mobile UDV only the numbers gathered above are queried; otherwise sb stays
            // empty and all rows are read.
            if (!fgAlleSchaechte)
            {
                S = string.Format(@"SELECT to_char(DATUM, 'DD.MM.YYYY') as Datum, NUMMER, EINBINDUNG_SCHADEN, ABDECKUNG_SCHADEN, KONUS_SCHADEN,SCHAFT_SCHADEN, FUSS_SCHADEN, GERINNE_SCHADEN, ANSCHLUESSE_SCHADEN, BEMERKUNGEN FROM T_KAN_SCHACHT_US WHERE Nummer in ( {0} ) ORDER BY Nummer", sb.ToString());
            }
            else
            {
                S = string.Format(@"SELECT to_char(DATUM, 'DD.MM.YYYY') as Datum, NUMMER, EINBINDUNG_SCHADEN, ABDECKUNG_SCHADEN, KONUS_SCHADEN,SCHAFT_SCHADEN, FUSS_SCHADEN, GERINNE_SCHADEN, ANSCHLUESSE_SCHADEN, BEMERKUNGEN FROM T_KAN_SCHACHT_US ORDER BY Nummer");

            }
            // The query text is written with to_char and the bare table name. For SQLite the table
            // name is replaced by the quoted OBVIRO_KANAL name and the date formatting by
            // strftime, giving the same day.month.year text.
            if (m_FormHaupt.m_DBMS == syneVo.DBMS.SQLite)
            {
                S = S.Replace("T_KAN_SCHACHT_US", "\"OBVIRO_KANAL:T_KAN_SCHACHT_US\"");
                S = S.Replace("to_char(DATUM, 'DD.MM.YYYY')", "strftime('%d.%m.%Y', DATUM )");
            }
            if (!DB.SQLAbfrage(S))
            {
                return false;
            }
            string sPSSDatei = Path.Combine(Path.GetTempPath(), "UDV_Schacht_Untersuchungen.pss");
                       
            // The file in the temp folder is overwritten on each run and written in
            // Encoding.Default.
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
                   
                    String _Nummer = DB.Reader["Nummer"].ToString();
                    String _Datum = DB.Reader["Datum"].ToString();
                    // Stays true only if no column of this row holds 2 or 3. Any other value,
                    // including an empty one, counts as no damage.
                    bool fehlerFrei = true;
                    foreach (KeyValuePair<String, string> kvp in liSpalten)
                    {

                        string _spalte = kvp.Key;
                        string _scheme = kvp.Value;
                        String _Param = DB.Reader[_spalte].ToString();
                        // Each column with 2 or 3 produces its own record. For example,
                        // ABDECKUNG_SCHADEN=3 and KONUS_SCHADEN=2 give one record with SCH_SCHAD
                        // SDM and WICHTUNG R, then one with BEMERK "Konus: geringer Schaden".
                        if (_Param == "2" || _Param == "3")
                        {
                            string _Wichtung;
                            if (_Param == "2")
                            {
                                _Wichtung = "G";
                            }
                            else
                            {
                                _Wichtung = "R";
                            }
                            fPSS.WriteLine("SS SCHNUM       " + _Nummer);
                            fPSS.WriteLine("SS DATUNT       " + _Datum);
                            fPSS.WriteLine("SS UNTSART      A");
                            if (_scheme != "")
                            {
                                fPSS.WriteLine("SS SCH_SCHAD    " + _scheme);
                                fPSS.WriteLine("SS WICHTUNG     " + _Wichtung);
                            }
                            else
                            {
                                // Only EINBINDUNG_SCHADEN and KONUS_SCHADEN have an empty code, so
                                // they are the only columns that reach this branch, each with its
                                // own prefix.
                                string _bemerkung = "";
                                if (_spalte == "EINBINDUNG_SCHADEN")
                                {
                                    _bemerkung = "Einbindung in Straße: ";
                                }else if (_spalte == "KONUS_SCHADEN")
                                {
                                    _bemerkung = "Konus: ";
                                }
                                if (_Param == "2")
                                {
                                    fPSS.WriteLine("SS BEMERK       " + _bemerkung + "geringer Schaden");
                                }
                                else
                                {
                                    fPSS.WriteLine("SS BEMERK       " + _bemerkung + "großer Schaden");
                                }
                                
                            }

                            fPSS.WriteLine("--");
                            fehlerFrei = false;
                        }

                    }
                   // A row with no damaged column still gets exactly one record, with SCH_SCHAD M.
                   if(fehlerFrei)
                    {
                        fPSS.WriteLine("SS SCHNUM       " + _Nummer);
                        fPSS.WriteLine("SS DATUNT       " + _Datum);
                        fPSS.WriteLine("SS UNTSART      A");
                        fPSS.WriteLine("SS SCH_SCHAD    M");
                        fPSS.WriteLine("--");
                    }


                }
                DB.Reader.Close();
            }
            // Notepad opens the written file, and the method returns without waiting for it to
            // close.
            System.Diagnostics.Process.Start("notepad", "\"" + sPSSDatei + "\"");

            return true;
        }
    }
}
