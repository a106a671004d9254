/*
 * Imports metering-point descriptions from CSV files into T_STROM_EDM_ZAEHLPUNKTE. Ausfuehren asks
 * for a folder and loads the start row, start column, separator and replacement list from general
 * parameters through FormHaupt.GibParAllg. It then empties the table, and ImportSQLs turns each
 * column of one chosen line of every .csv file below the folder into an INSERT string kept in
 * m_SQLs. SQLsAusfuehren runs all of them in one transaction on the connection shared with
 * FormHaupt. The parameter getters must run before ImportSQLs, because the parsing reads the
 * fields they set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using SYVELIO;
using syneVo;


namespace QuataNia
{
    public class EDMZaehlpunkteLesen
    {
        FormHaupt m_FormHaupt;
        TextBox m_Ausgabe;
        /// <summary>
        /// The initializer object is replaced in each constructor by FormHaupt's m_DB, so the
        /// delete and the inserts go through that connection.
        /// </summary>
        SYVELIO.DBFactory m_DB = new SYVELIO.DBFactory();
        /// <summary>
        /// One-based number of the line to parse. ImportSQLs reads this many lines and keeps the
        /// last one read, so 1 means the first line of the file.
        /// </summary>
        int m_BeginnZeile;
        /// <summary>
        /// One-based column where parsing starts. The default 8 becomes array index 7 in
        /// ImportSQLs, so the first seven fields of the line are skipped.
        /// </summary>
        int m_BeginnSpalte;
        StreamReader m_Lesen;
        char m_Trenner;
        
        /// <summary>
        /// Ersetzungen sind als Bemerkung an der Beschreibung zu erkennen.
        /// Die Reihenfolge ist wichtig, da die kürzeren Ersetzungen benachteiligt wären.
        /// </summary>
        string m_Ersetzungen;

        /// <summary>
        /// Comma split of m_Ersetzungen, filled in Ausfuehren. Each entry is searched for in the
        /// description in list order.
        /// </summary>
        string[] m_Bemerkungen;
        /// <summary>
        /// INSERT statements gathered by ImportSQLs and run together by SQLsAusfuehren. The list is
        /// recreated empty on each Ausfuehren call.
        /// </summary>
        List<string> m_SQLs;
        
        string m_ImportTabelle = "T_STROM_EDM_ZAEHLPUNKTE";

        /// <summary>
        /// When given, Ausgabe receives one tab-separated line per parsed column: the code, its
        /// length and the description.
        /// </summary>
        public EDMZaehlpunkteLesen(FormHaupt frmHaupt, TextBox Ausgabe)
        {
            m_FormHaupt = frmHaupt;
            m_Ausgabe = Ausgabe;
            
            m_DB = m_FormHaupt.m_DB;

            m_BeginnZeile = 1;
            m_BeginnSpalte = 8;
            m_Trenner = ';';
            m_Ersetzungen = "SLMX,SLZX,SLZE,****,S_NE3_VERSORGT_HS,S_NE5_VERSORGT_MS,S_NE6_VERSORGT_MS_NS,S_NE7_VERSORGT_NS";
        }

        /// <summary>
        /// Same defaults as the other constructor, but with no text box, so ImportSQLs writes no
        /// trace output.
        /// </summary>
        public EDMZaehlpunkteLesen(FormHaupt frmHaupt)
        {
            m_FormHaupt = frmHaupt;
            m_Ausgabe = null;

            m_DB = m_FormHaupt.m_DB;

            m_BeginnZeile = 1;
            m_BeginnSpalte = 8;
            m_Trenner = ';';
            m_Ersetzungen = "SLMX,SLZX,SLZE,****,S_NE3_VERSORGT_HS,S_NE5_VERSORGT_MS,S_NE6_VERSORGT_MS_NS,S_NE7_VERSORGT_NS";
        }

        /// <summary>
        /// Gibt die Beginn Zeile aus dem Parameter zurück
        /// falls keine gefunden, dann wird mit einer 1 gerechnet.
        /// </summary>
        /// <returns></returns>
        private bool GibBeginnZeile()
        {
            // A blank parameter value makes IntAusString return Int32.MinValue, and the row falls
            // back to 1. A missing parameter keeps the current value.
            string Beginn = "";
            if (m_FormHaupt.GibParAllg("Strom > EDM Zählpunkte einlesen > Zeile", ref Beginn, false))
            {
                m_BeginnZeile = IntAusString(Beginn);

                if (m_BeginnZeile == Int32.MinValue)
                {
                    m_BeginnZeile = 1;
                }
            }

            return true;
        }

        private bool GibBeginnSpalte()
        {
            // Unlike the row, every value below 1 falls back to 8. This covers a blank value
            // (Int32.MinValue) and a non-numeric one (0 from TryParse).
            string Beginn = "";
            if (m_FormHaupt.GibParAllg("Strom > EDM Zählpunkte einlesen > Spalte", ref Beginn, false))
            {
                m_BeginnSpalte = IntAusString(Beginn);

                if (m_BeginnSpalte < 1)
                {
                    m_BeginnSpalte = 8;
                }
            }

            return true;
        }

        private bool GibCSVTrenner()
        {
            // Only a value of exactly one character is accepted, so "|" gives '|'. Empty, longer
            // or missing values all give ';'.
            string sTrenner = "";
            if (m_FormHaupt.GibParAllg("Strom > EDM Zählpunkte einlesen > Trenner", ref sTrenner, false))
            {
                if (sTrenner.Length != 1)
                {
                    m_Trenner = ';';
                }
                else
                {
                    m_Trenner = sTrenner.ToCharArray()[0];
                }
            }
            else
            {
                m_Trenner = ';';
            }

            return true;
        }

        private bool GibErsetzungen()
        {
            // A found value replaces the list as it stands. Only a missing parameter restores the
            // default list.
            string Tmp = "";
            if (m_FormHaupt.GibParAllg("Strom > EDM Zählpunkte einlesen > Ersetzungen", ref Tmp, false))
            {
                m_Ersetzungen = Tmp;
            }
            else
            {
                m_Ersetzungen = "SLMX,SLZX,SLZE,****,S_NE3_VERSORGT_HS,S_NE5_VERSORGT_MS,S_NE6_VERSORGT_MS_NS,S_NE7_VERSORGT_NS";
            }

            return true;
        }

        public bool Ausfuehren()
        {
            if (m_Ausgabe != null)
            {
                m_Ausgabe.Text = "";
            }

            FolderBrowserDialog FBD = new FolderBrowserDialog();
            FBD.Description = "Wählen Sie den Ordner, in dessen Unterstruktur sich die .csv Dateien befinden.";
            if (FBD.ShowDialog() != DialogResult.OK)
            {
                return false;
            }

            string Pfad = FBD.SelectedPath;

            // Read after the folder choice and before parsing, because ImportSQLs depends on the
            // values these calls set.
            GibBeginnZeile();
            GibBeginnSpalte();

            GibCSVTrenner();

            GibErsetzungen();

            m_SQLs = new List<string>();

            m_Bemerkungen = m_Ersetzungen.Split(',');
            
            // Emptying commits in its own transaction before any insert runs. A failed step below
            // only shows a message, and the next step still runs.
            if (!TabelleLeeren())
            {
                SYVELIO.MeldungsFenster.Zeigen("Tabelle {0} konnte nicht geleert werden!", m_ImportTabelle);
            }

            if (!ImportSQLs(Pfad))
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Erzeugen der Import SQLs");
            }

            if (!SQLsAusfuehren())
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Ausführen der Import SQLs");
            }

            // Reloads the main form's table so the imported rows show up. The method returns true
            // whenever the folder dialog was confirmed.
            m_FormHaupt.cmTabelleNeuLaden(null, null);
            return true;
        }
        
        private bool ImportSQLs(string Pfad)
        {
            DirectoryInfo hDir = new DirectoryInfo(Pfad);

            // The search is recursive, so .csv files in every subfolder are included. Each file's
            // folder name becomes the ART value of its rows.
            foreach (FileInfo fi in hDir.GetFiles("*.csv", SearchOption.AllDirectories))
            {
                // Closes the previous file's reader before the field is reused for the next file.
                if (m_Lesen != null)
                {
                    m_Lesen.Close();
                }
                
                m_Lesen = new StreamReader(fi.FullName, System.Text.Encoding.Default);

                string Zeile = "";
                // Reads m_BeginnZeile lines and keeps only the last. A file with fewer lines
                // yields null and is skipped.
                for (int i = 0; i < m_BeginnZeile; i++)
                {
                    Zeile = m_Lesen.ReadLine();
                }

                if (Zeile == null)
                {
                    continue;
                }

                string[] AnProg;

                AnProg = Zeile.Split(m_Trenner);

                // Each field from the start column on becomes one row. With ';' and start column
                // 8, "a;b;c;d;e;f;g;X;Y" gives rows for X and Y.
                for (int S = m_BeginnSpalte - 1; S < AnProg.Length; S++)
                {
                    Boolean fgBeschreibung = false;
                    Boolean fgLeerzeichen = false;

                    string sMetVerbrCode = "";
                    string sBeschreibung = "";
                    string sArt = "";

                    // Characters before the first "D" directly followed by "E" are dropped. From
                    // that "D" on, characters up to cell index 32 go into the code
                    // unconditionally. Later characters also go into the code until the first
                    // space, and everything after that space is the description. Example: "DE" at
                    // index 0 plus 31 more characters gives a 33-character code; then " Name SLMX"
                    // yields the description "Name SLMX".
                    for (int C = 0; C < AnProg[S].Length; C++)
                    {
                        if (!fgBeschreibung && !fgLeerzeichen &&
                            (AnProg[S][C] == 'D') && (C + 1 < AnProg[S].Length) && (AnProg[S][C + 1] == 'E'))
                        {
                            fgBeschreibung = true;
                            sMetVerbrCode += AnProg[S][C];
                        }
                        else
                        {
                            if (fgBeschreibung && !fgLeerzeichen)
                            {
                                // The index counts from the start of the cell, not from the "D",
                                // so spaces before index 33 stay part of the code.
                                if (C <= 32)
                                {
                                    sMetVerbrCode += AnProg[S][C];
                                    continue;
                                }
                                else
                                {
                                    if (AnProg[S][C] == ' ')
                                    {
                                        fgLeerzeichen = true;
                                        continue;
                                    }
                                    else
                                    {
                                        sMetVerbrCode += AnProg[S][C];
                                        continue;
                                    }

                                }                                
                            }

                            if (fgBeschreibung & fgLeerzeichen)
                            {
                                sBeschreibung += AnProg[S][C];
                            }
                        }

                    }

                    if (m_Ausgabe != null)
                    {
                        m_Ausgabe.AppendText(sMetVerbrCode + "\t" +
                                          sMetVerbrCode.Length + "\t" +
                                          sBeschreibung + "\r\n");
                    }
                    
                    //Bemerkung auslesen.
                    foreach (string s in m_Bemerkungen)
                    {
                        // Contains matches substrings and Replace removes every occurrence.
                        // Example: "Hausanschluss SLMX SLZE" leaves the description
                        // "Hausanschluss" and sArt " SLMX  SLZE ", which trims to "SLMX  SLZE"
                        // with two spaces between the entries.
                        if (sBeschreibung.Contains(s))
                        {
                            sArt = sArt + " " + s.Trim() + " ";

                            sBeschreibung = sBeschreibung.Replace(s, "").Trim();
                        }
                    }

                    sArt = sArt.Trim();

                    // The date goes in as TO_DATE with format DD.MM.YYYY.
                    string SQLtmp = string.Format("INSERT INTO {0} (METERINGCODE, BEZEICHNUNG, ART, AUFNAHMEDATUM, BEMERKUNGEN) VALUES('{1}', '{2}', '{3}', TO_DATE('{4}', 'DD.MM.YYYY'), '{5}')",
                        m_ImportTabelle, sMetVerbrCode.Replace("'", "''"), SQLStringAusString(sBeschreibung), fi.Directory.Name.Replace("'", "''"), DateTime.Now.ToString("dd.MM.yyyy"), sArt.Replace("'", "''"));

                    // Statements are only collected here; nothing is written until SQLsAusfuehren
                    // runs.
                    m_SQLs.Add(SQLtmp);
                }
            }

            return true;
        }

        /// <summary>
        /// Trims the text, doubles single quotes and splits each "&amp;" out of the literal as a
        /// CHR(38) concatenation. Inside '{2}', "A&amp;B" becomes 'A' || CHR(38) ||'B', which the
        /// database joins back to A&amp;B.
        /// </summary>
        private string SQLStringAusString(string s)
        {
            return s.Trim().Replace("'", "''").Replace("&", "' || CHR(38) ||'");
        }

        private bool SQLsAusfuehren()
        {
            // All inserts share one transaction. The first failing statement rolls back those
            // already run and stops; an empty list simply opens and commits.
            m_DB.TransaktionBeginnen();

            foreach (string s in m_SQLs)
            {
                if (!m_DB.SQLAktion(s))
                {
                    m_DB.TransaktionAbbrechen();
                    return false;
                }
            }

            m_DB.TransaktionBeenden();

            return true;
        }

        private bool TabelleLeeren()
        {
            // The DELETE is committed on its own, so a later rollback of the inserts does not
            // restore the old rows.
            m_DB.TransaktionBeginnen();

            string SQLtmp = string.Format("DELETE FROM {0}",
                m_ImportTabelle);
            if (!m_DB.SQLAktion(SQLtmp))
            {
                m_DB.TransaktionAbbrechen();
                return false;
            }

            m_DB.TransaktionBeenden();

            return true;
        }

        private int IntAusString(string s)
        {
            // Blank input returns Int32.MinValue, which callers treat as no value. Otherwise
            // int.TryParse leaves 0 on failure, so "abc" gives 0 and " 5 " gives 5.
            int tmp = Int32.MinValue;
            if (!string.IsNullOrEmpty(s.Trim()))
            {
                int.TryParse(s, out tmp);
            }
            return tmp;
        }

    }
}
