/*
 * Keeps the user rows of T_GEBAEUDE_PERSONEN in step with a directory lookup, and supplies the
 * connection, parameter, conversion and SQL-execution helpers used by the Betreuungsliste import
 * code. BenutzerdatenUebernehmenExtern opens m_DBPara on the parameter database first, because
 * DatenQuelleVerbinden and GibParAllg read their tables through it. It then opens m_DB and calls
 * BenutzerdatenUebernehmen, which fills m_Personen, collects UPDATE statements in m_SQLs and runs
 * them in one transaction. The string, number and date helpers turn cell text into SQL literals,
 * and a MinValue result stands for NULL. m_fgExtern, set at the start of BenutzerdatenUebernehmen,
 * decides whether VerbindungenExternSchliessen closes the database connections or leaves them open
 * for the main form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Drawing;

using Microsoft.Office.Interop.Excel;
using System.Reflection;
using System.Configuration;

using SYVELIO;
using syneVo;

namespace PrjObviro
{
    public partial class Betreuungsliste_Sicherug
    {
        /// <summary>
        /// One column mapping of an import: database column, spreadsheet header, type and length,
        /// UDV group and index, and a color. Each constructor fills only the fields its use needs
        /// and leaves the rest at their defaults.
        /// </summary>
        public class ImportSpalte
        {
            /// <summary>
            /// Written by UDVSQLsSchreiben as the FeldAlias value.
            /// </summary>
            public string m_ExcelSpaltenName;
            public string m_DBSpaltenName;
            public ImportSpaltenTyp m_DBSpaltenTyp;
            public int m_DBSpaltenLaenge;
            public string m_UDVGruppe;
            /// <summary>
            /// Written by UDVSQLsSchreiben as the FeldIndex number, next to m_UDVGruppe as
            /// FeldGruppe.
            /// </summary>
            public int m_UDVIndex;
            public string m_Stand;
            public string m_Bearbeiter;

            public Color m_Farbe;

            public bool m_fgOracle; // sonst Access

            // Konstruktor für UDV Import
            public ImportSpalte(string DBSpaltenName, string UDVGruppe, int UDVIndex)
            {
                m_DBSpaltenName = DBSpaltenName;
                m_UDVGruppe = UDVGruppe;
                m_UDVIndex = UDVIndex;
                // Only this constructor sets the flag; the color constructor leaves it false.
                m_fgOracle = true;
            }

            // Konstuktor für farbige Tabelle
            public ImportSpalte(string DBSpaltenName, string ExcelSpaltenName, Color Farbe)
            {
                // m_UDVGruppe and m_UDVIndex keep their defaults, null and 0, in this form.
                m_DBSpaltenName = DBSpaltenName;
                m_ExcelSpaltenName = ExcelSpaltenName;
                m_Farbe = Farbe;
            }
        }

        public partial class Referenz
        {
            /// <summary>
            /// Key/value pair; UDVSQLsSchreiben writes each entry of m_Qualifikationen as one
            /// SELECT ... FROM DUAL row with SCHLUESSEL and WERT columns.
            /// </summary>
            public string m_Schluessel;
            public string m_Wert;

            public Color m_Farbe;
        }

        /// <summary>
        /// Extern aufrufbare Methode, um die Benutzerdaten aus Sicherug zu aktualisieren.
        /// </summary>
        /// <param name="MDBParaPfad">Pfad zur cvUDV.mdb</param>
        /// <returns>Erfolg (true/false)</returns>
        public bool BenutzerdatenUebernehmenExtern(string MDBParaPfad)
        {
            // Alle Attribute müssen mit Werten versorgt werden, bevor die Methode BenutzerdatenUebernehmen() aufgerufen wird!
            m_MDBParaPfad = MDBParaPfad;
            
            // Verbindung zur cvUDV.mdb herstellen
            m_DBPara = new SYVELIO.DB();
            m_DBPara.FehlerMeldungAusgeben = false;
            // m_DBPara must be open before DatenQuelleVerbinden runs, because that method reads
            // T_Daten_Quellen and T_Daten_Provider through it.
            m_VerbStr = GibVerbindungsStringParameterMdb(m_ProgPfad, m_MDBParaPfad);
            if (!m_DBPara.Verbinden(m_VerbStr))
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwer, String.Format("      \t  Verbindung mit cvUDV.mdb fehlgeschlagen!"));
                return false;
            }

            // Verbindung zum Sicherug aufbauen
            m_DB = new SYVELIO.DBFactory();
            m_DB.FehlerMeldungAusgeben = false;
            // The connection settings come from the named data source row, or its _SYVELIO
            // variant, in the parameter database; the new connection replaces m_DB through the ref
            // argument.
            if (!DatenQuelleVerbinden("OBVIRO_SACHINFO.NET", ref m_DB, false))
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwer, String.Format("      \t  Verbindung mit Datenquelle fehlgeschlagen: OBVIRO_SACHINFO.NET"));
                return false;
            }

            // With fgExtern true, the write-mode check is skipped and m_DB keeps the connection
            // opened here instead of the main form's.
            if (!BenutzerdatenUebernehmen(true)) // fgExtern = true
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwer, String.Format("      \t  Benutzerdaten uebernehmen fehlgeschlagen!"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Methode, um die Benutzerdaten aus Sicherug zu aktualisieren.
        /// </summary>
        /// <param name="fgExtern">Intern/extern</param>
        /// <returns>Erfolg (true/false)</returns>
        public bool BenutzerdatenUebernehmen(bool fgExtern)
        {
            // Stored so that VerbindungenExternSchliessen, which is called on each exit path
            // below, knows whether the connections belong to this run.
            m_fgExtern = fgExtern;

            bool fgRetVal = true;
            string sql = "";

            // wenn die Methode intern aufgerufen wird
            if (!fgExtern)
            {
                // An internal run needs write mode because it changes the table behind the main
                // form, and it works on the main form's own connection.
                if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
                {
                    MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                    VerbindungenExternSchliessen();
                    return false;
                }

                m_DB = m_FormHaupt.m_DB;
            }

            // Listen erzeugen
            m_SQLs = new List<string>();
            m_Personen = new List<Person>();

            // SQL mit allen Benutzern erzeugen
            sql = String.Format(@"
SELECT
  p.ID_GUID,
  p.BENUTZERKENNUNG,
  p.NACHNAME,
  p.VORNAME
FROM
  T_GEBAEUDE_PERSONEN p
WHERE
  p.BENUTZERKENNUNG IS NOT NULL
ORDER BY
  p.NACHNAME,
  p.VORNAME");

            // SQL ausführen
            if (!m_DB.SQLAbfrage(sql))
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwer, String.Format("      \t  Personen einlesen fehlgeschlagen! SQL: " + sql));
                // The reader is closed before returning so the shared connection is not left with
                // an open result.
                if (m_DB.Reader != null) m_DB.Reader.Close();
                VerbindungenExternSchliessen();
                return false;
            }

            if (m_DB.Reader.HasRows)
            {
                // Benutzerdaten aus Sicherug holen
                while (m_DB.Reader.Read())
                {
                    // Only key and login are kept; the selected NACHNAME and VORNAME are not read
                    // here, because the directory supplies the current names.
                    var pers = new Person();
                    pers.ID_GUID = m_DB.Reader["ID_GUID"].ToString().Trim();
                    pers.BENUTZERKENNUNG = m_DB.Reader["BENUTZERKENNUNG"].ToString().Trim();
                    m_Personen.Add(pers);
                }

                // The reader must be closed before the statements in m_SQLs can run on the same
                // connection.
                if (m_DB.Reader != null) m_DB.Reader.Close();

                // The domain is picked by m_fgSYVELIO; every login is looked up against that one
                // domain only.
                var roserver = m_fgSYVELIO ? "INTERN.EXAMPLE" : "KONZERN.EXAMPLE";
                // Each person yields two statements: the check date, then either a refresh of name
                // and e-mail or the departure mark. Example: three logins give six statements, all
                // run later in one transaction. The departure update has AND AUSGESCHIEDEN_AM IS
                // NULL, so a person already marked keeps the first departure date.
                foreach (var person in m_Personen)
                {
                    var userinfo = QuataNia.ActiveDirectory.UserAbfragen(roserver, person.BENUTZERKENNUNG);
                    // A connection failure is detected only by this status text. It stops the loop
                    // and, through fgRetVal, keeps every collected statement from running, so a
                    // server outage does not mark people as departed.
                    if (QuataNia.ActiveDirectory.AusStatus.Contains("Mit dem Server konnte keine Verbindung hergestellt werden"))
                        fgRetVal = false;

                    if (!fgRetVal)
                        break;

                    // TO_CHAR followed by TO_DATE keeps only the day of SYSDATE and drops the time
                    // of day.
                    m_SQLs.Add($"UPDATE T_GEBAEUDE_PERSONEN SET LETZTE_PRUEFUNG = TO_DATE(TO_CHAR(SYSDATE, 'DD.MM.YYYY'), 'DD.MM.YYYY') WHERE ID_GUID = '{person.ID_GUID}'");

                    // An empty surname from the lookup counts as user not found. Single quotes in
                    // directory values are doubled so they stay inside the SQL literals, and a
                    // null first name or e-mail gives an empty literal.
                    if (!string.IsNullOrWhiteSpace(userinfo.Nachname))
                    {
                        // Benutzer ist gültig
                        m_SQLs.Add($"UPDATE T_GEBAEUDE_PERSONEN SET NACHNAME = '{userinfo.Nachname.Replace("'", "''")}', VORNAME = '{userinfo.Vorname?.Replace("'", "''")}', EMAIL = '{userinfo.EMail?.Replace("'", "''")}', AUSGESCHIEDEN_AM = NULL WHERE ID_GUID = '{person.ID_GUID}'");
                    }
                    else
                    {
                        // Benutzer ist nicht mehr bei Obviro
                        m_SQLs.Add($"UPDATE T_GEBAEUDE_PERSONEN SET AUSGESCHIEDEN_AM = TO_DATE(TO_CHAR(SYSDATE, 'DD.MM.YYYY'), 'DD.MM.YYYY') WHERE ID_GUID = '{person.ID_GUID}' AND AUSGESCHIEDEN_AM IS NULL");

                    }
                }

                // fgRetVal is false only when the loop stopped on a server connection failure.
                if (fgRetVal)
                {
                    // m_DB is the connection of this run in both modes, so this method serves
                    // internal calls too; a failing statement rolls back all of them.
                    if (!SQLsAusfuehrenExtern())
                    {
                        if (!fgExtern)
                        {
                            MessageBox.Show("Benutzerdaten uebernehmen fehlgeschlagen!", "Benutzerdaten", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        else
                        {
                            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwer, String.Format("      \t  Benutzerdaten uebernehmen fehlgeschlagen!"));
                        }
                        VerbindungenExternSchliessen();
                        return false;
                    }
                    else // success
                    {
                        // The table is reloaded so the grid shows the updated names and dates.
                        if (!fgExtern)
                        {
                            MessageBox.Show("Benutzerdaten erfolgreich übernommen.", "Benutzerdaten", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                            // Tabelle neu laden
                            m_FormHaupt.cmTabelleNeuLaden(null, null);
                        }
                    }
                }
                else // !fgRetVal
                {
                    // Nothing was written to the database in this branch, because the statements
                    // are only collected before execution.
                    if (!fgExtern)
                    {
                        MessageBox.Show("Mit dem Server konnte keine Verbindung hergestellt werden! Benutzerdaten konnten nicht übernommen werden.", "Benutzerdaten", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    else
                    {
                        if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwer, String.Format("      \t  Mit dem Server konnte keine Verbindung hergestellt werden! Benutzerdaten konnten nicht übernommen werden."));
                    }
                    VerbindungenExternSchliessen();
                    return false;
                }
            }
            else // Keine Benutzer vorhanden
            {
                // An empty person list counts as success and still reaches the final close below.
                if (!fgExtern)
                {
                    MessageBox.Show("Keine Benutzer zum abgleichen vorhanden.", "Benutzerdaten", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }

            VerbindungenExternSchliessen();
            return true;
        }



        /// <summary>
        /// Erzeugt den Verbindungsstring, abhängig von der gewählten Datei
        /// </summary>
        /// <param name="ExcelPfad"></param>
        /// <returns></returns>
        private string VerbindungsStringHolen(string ExcelPfad)
        {
            string strJetProvider = "";
            // The Jet OLE DB provider name is fetched from the helper and put at the front of the
            // connection string.
            SYVELIO.OleDbDienste.GibJetOleDbProvider(out strJetProvider);

            // HDR=NO makes the first sheet row data rather than column names. IMEX=1 with
            // ImportMixedTypes=Text reads mixed columns as text.
            return String.Format(@"" + strJetProvider + ";Data Source={0};Extended Properties=\"Excel 8.0;IMEX=1;HDR=NO;TypeGuessRows=0;ImportMixedTypes=Text\"", ExcelPfad);
        }

        /// <summary>
        /// Liefert den Index einer Spalte (Column) eines DataGridView abhängig von der Überschrift zurück. 
        /// </summary>
        /// <param name="dgv">dataGridView, in dem die Columns enthalten sind.</param>
        /// <param name="SpaltenName">Vollständig ausgeschriebener Name der Spalte, bei dem auf Groß/Kleinschreibung geachtet werden muss!</param>
        /// <param name="fgFlrMdg">Fehlermeldung an den Bediener ausgeben)</param>
        /// <returns></returns>
        private int SpaltenIndex(DataGridView dgv, string SpaltenName, bool fgFlrMdg)
        {
            // An empty name returns -1 without a message, the same result as a column that is not
            // found.
            if (String.IsNullOrEmpty(SpaltenName))
                return -1;

            int Index = -1;

            // The columns of the main form's grid are searched in collection order, and the first
            // match wins.
            foreach (DataGridViewColumn Col in m_FormHaupt.m_DataGrid.Columns)
            {
                // Regex.IsMatch, um Rechtschreibfehler abzufangen
                if (Regex.IsMatch(Col.HeaderText, SpaltenName + "|" + m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName), RegexOptions.IgnoreCase))
                {
                    Index = Col.Index;
                    break;
                }
            }

            // The error message shows the translated column name.
            if (Index == -1)
            {
                if (fgFlrMdg)
                {
                    MeldungsFenster.Zeigen(String.Format(m_FormHaupt.m_Dol.Ueb("UDV", "kann Spalte '{0}' nicht finden!"), m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName)));
                }
                return -1;
            }

            return Index;
        }

        /// <summary>
        /// Erzeugt anhand von den vorhandenen Bezeichnungen eine neue Bezeichnung mit einem Suffix. 
        /// </summary>
        /// <param name="Bezeichnung">Zu überprüfender Name.</param>
        /// <param name="Bezeichnungen">Liste mit anderen bereits verwendeten Namen.</param>
        /// <param name="fgNummerSetzen">Suffix wird verwendet.</param>
        /// <returns>Erfolg (true/false)</returns>
        private bool ErzeugeNeueBezeichnung(ref string Bezeichnung, ref List<string> Bezeichnungen, bool fgNummerSetzen)
        {
            bool fgVorhanden = false;

            // i is the number of the candidate now in s; each pass increments it before testing,
            // so a candidate that is taken is replaced by the next number. Example without suffix:
            // 'A' with 'A' and 'A (1)' taken gives 'A (2)'. Example with suffix and only 'A (1)'
            // taken: the result is also 'A (2)'.
            int i = fgNummerSetzen ? 1 : 0;
            string s = Bezeichnung + (fgNummerSetzen ? " (" + i.ToString() + ")" : "");

            // Namen erzeugen base: "name", da Datenbasis aber "base"
            // fgVorhanden ist für Rückgabewert, zeigt ob base schon vorhanden
            do
            {
                fgVorhanden = false;

                i++;

                foreach (string T in Bezeichnungen)
                {
                    if (T == s)
                    {
                        fgVorhanden = true;
                        s = Bezeichnung + " (" + i.ToString() + ")";
                        break;
                    }
                }

            } while (fgVorhanden);

            Bezeichnung = s;	// base (2)

            // The result is added to the list at once, so repeated calls with the same list never
            // hand out the same name twice; the method returns true in every case.
            Bezeichnungen.Add(Bezeichnung);

            return true;
        }

        /// <summary>
        /// Alle Strings in der Liste m_SQLs als Datei in das Temp-Verzeichnis schreiben. 
        /// </summary>
        /// <returns>Erfolg (true/false)</returns>
        private bool SQLsSchreiben()
        {
            // The file name carries the current time to the second, in the form
            // BetreuungslisteSQLs_YYYY-MM-DD_hh-mm-ss.log. A second call within the same second
            // writes to the same file and replaces it.
            m_SQLSchreiben = new StreamWriter(Path.Combine(Path.GetTempPath(), String.Format("BetreuungslisteSQLs_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second)));
            
            if (m_SQLSchreiben == null)
                return false;

            if (m_SQLs == null)
                return false;

            // Each statement gets a trailing ';' so the file reads as a script. An empty list
            // still creates the file, but the method returns false.
            if (m_SQLs.Count > 0)
            {
                foreach (string T in m_SQLs)
                {
                    m_SQLSchreiben.WriteLine(T + ";");
                    m_SQLSchreiben.Flush();
                }

                if (m_SQLSchreiben != null) m_SQLSchreiben.Close();

                return true;
            }
            else
            {
                if (m_SQLSchreiben != null) m_SQLSchreiben.Close();

                return false;
            }
        }

        /// <summary>
        /// Writes three blocks to a time-stamped temp file. The first is a WITH clause that lists
        /// m_Qualifikationen as SELECT ... FROM DUAL rows joined by UNION. The second is a SELECT
        /// list of the database column names of m_Spalten. The third is one UPDATE of
        /// T_Sachdaten_Felder per column. Only the file is written; nothing runs against a
        /// database.
        /// </summary>
        private bool UDVSQLsSchreiben()
        {
            m_SQLSchreiben = new StreamWriter(Path.Combine(Path.GetTempPath(), String.Format("BetreuungslisteSQLs_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second)));

            if (m_SQLSchreiben == null)
                return false;

            string sql = "WITH V_QUALIFIKATIONEN AS\r\n(\r\n";

            foreach (Referenz refer in m_Qualifikationen)
            {
                // Key and value are inserted as they are, without quote doubling.
                sql += String.Format("  SELECT '{0}' AS SCHLUESSEL, '{1}' AS WERT FROM DUAL UNION\r\n", refer.m_Schluessel, refer.m_Wert);
            }

            m_SQLSchreiben.WriteLine(sql);
            m_SQLSchreiben.Flush();

            sql = "SELECT\r\n";

            foreach (ImportSpalte Spalte in m_Spalten)
            {
                sql += String.Format("  {0},\r\n", Spalte.m_DBSpaltenName);
            }

            m_SQLSchreiben.WriteLine(sql);
            m_SQLSchreiben.Flush();

            foreach (ImportSpalte Spalte in m_Spalten)
            {
                // Each column sets alias, group, index and control type of the matching field row;
                // the table id is fixed in the statement.
                m_SQLSchreiben.WriteLine(String.Format("UPDATE T_Sachdaten_Felder SET FeldAlias = '{0}', FeldGruppe = '{1}', FeldIndex = {2}, Steuerelement = 'Eingabefeld_Auswahl' WHERE FeldName = '{3}' AND TabellenId = 'Gebäudeverwaltung > Gebäude > Betreuung';",
                                                        Spalte.m_ExcelSpaltenName,
                                                        Spalte.m_UDVGruppe,
                                                        Spalte.m_UDVIndex,
                                                        Spalte.m_DBSpaltenName));
                m_SQLSchreiben.Flush();
            }

            if (m_SQLSchreiben != null) m_SQLSchreiben.Close();

            return true;
        }

        /// <summary>
        /// Bereinigt einen String für den Vergleich zwischen den Spalten, da z.B. bei der Arbeitsgruppe keine Übereinstimmung vorhanden.
        /// </summary>
        /// <param name="s">Zu bereinigender Text.</param>
        /// <returns>Bereinigter String.</returns>
        private string StringBereinigen(string s)
        {
            // ToUpper runs first so the replacements need only the upper-case umlauts. Example:
            // 'Arbeits-Gruppe (Süd)' becomes 'ARBEITSGRUPPESUED'.
            s = s.ToUpper();
            s = s.Replace("Ä", "AE");
            s = s.Replace("Ö", "OE");
            s = s.Replace("Ü", "UE");
            s = s.Replace("ß", "SS");
            s = s.Replace("-", "");
            s = s.Replace(" ", "");
            s = s.Replace("(", "");
            s = s.Replace(")", "");
            s = s.Replace(".", "");
            s = s.Replace("/", "");
            s = s.Replace("[", "");
            s = s.Replace("]", "");

            return s;
        }

        /// <summary>
        /// Bereitet einen String für die Datenbankzugriffe vor. 
        /// Das heißt: Vorn und hinten wird das typische Anführungszeichen ' gesetzt und interne ' werden durch '' ersetzt.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private string SQLStringAusString(string s)
        {
            // Trims the text, doubles single quotes and turns each & into a CHR(38) concatenation,
            // but adds no outer quotes; SQLAusString adds those. Example: A&B' becomes A' ||
            // CHR(38) ||'B''.
            return s.Trim().Replace("'", "''").Replace("&", "' || CHR(38) ||'");
        }

        /// <summary>
        /// Wandelt einen deutschen String in einem Double mit der deutschen Double-Notation.
        /// </summary>
        /// <param name="s">String aus Excel-Zelle.</param>
        /// <returns>Double-Wert.</returns>
        private double DoubleAusString(string s)
        {
            // TryParse sets the out value to 0 on failure, so MinValue is set again afterwards;
            // an unparsable text returns MinValue.
            double d = double.MinValue;

            // Parsing uses the current culture, and the MinValue result is what SQLAusDouble turns
            // into NULL.
            if (!Double.TryParse(s, out d)) d = double.MinValue;

            return d;
        }

        /// <summary>
        /// Wandelt einen deutschen String in einem Int-Wert um.
        /// </summary>
        /// <param name="s">String aus Excel-Zelle.</param>
        /// <returns>Int-Wert.</returns>
        private int IntAusString(string s)
        {
            // A failed parse returns 0; the int.MinValue checks of callers only match a real
            // MinValue input.
            int i = int.MinValue;

            Int32.TryParse(s, out i);

            return i;
        }

        /// <summary>
        /// Wandelt einen deutschen String in einem DateTime-Wert um.
        /// </summary>
        /// <param name="s">String aus Excel-Zelle.</param>
        /// <returns>DateTime-Wert.</returns>
        private DateTime DateTimeAusString(string s)
        {
            DateTime date = DateTime.MinValue;

            // A failed parse leaves DateTime.MinValue, which SQLAusDateTime and
            // AccessSQLAusDateTime write as NULL.
            DateTime.TryParse(s, out date);


            return date;
        }

        /// <summary>
        /// String in einen SQL-String umwandeln.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private string SQLAusString(string s)
        {
            // A null or empty string becomes NULL. Any other text is only wrapped in quotes, so it
            // must already be escaped, for example by SQLStringAusString.
            if (!String.IsNullOrEmpty(s))
            {
                // Trim und Anführungszeichen sind schon vorhanden!
                return "'" + s + "'";
            }
            else
            {
                return "NULL";
            }
        }

        /// <summary>
        /// Wandelt einen Double-Wert in ein SQL-Format um.
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        private string SQLAusDouble(double d)
        {
            // A newly created NumberFormatInfo is culture-independent and uses '.' as decimal
            // separator, so 3.5 is written as 3.5 whatever the current culture.
            System.Globalization.NumberFormatInfo nfi = new System.Globalization.NumberFormatInfo();

            // double.MinValue is the NULL marker set by DoubleAusString.
            if (d != double.MinValue)
            {
                return System.Convert.ToString(d, nfi).Replace(",", ".");
            }
            else
            {
                return "NULL";
            }
        }

        /// <summary>
        /// Wandelt einen DateTime in einen SQL-String um.
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string SQLAusDateTime(DateTime dt)
        {
            if (dt != DateTime.MinValue)
            {
                // Only the date part is written, in dd.MM.yyyy, and read back with the matching
                // Oracle mask; the time of day is lost.
                return "TO_DATE('" + dt.ToString("dd.MM.yyyy") + "', 'dd.mm.yyyy')";
            }
            else
            {
                return "NULL";
            }
        }

        /// <summary>
        /// Einzelner Update/Insert auf die in m_DB verbundene Datenbank (Erfolgt in einer Transaktion).
        /// </summary>
        /// <param name="sql">SQL-String, der eingefügt werden soll.</param>
        /// <returns>Erfolg (true/false).</returns>
        private bool SQLAusfuehren(string sql)
        {
            // A transaction is begun and committed even for a blank statement. A failure rolls
            // back and returns false.
            m_FormHaupt.m_DB.TransaktionBeginnen();

            if (!string.IsNullOrWhiteSpace(sql))
                if (!m_FormHaupt.m_DB.SQLAktion(sql))
                {
                    m_FormHaupt.m_DB.TransaktionAbbrechen();
                    return false;
                }

            m_FormHaupt.m_DB.TransaktionBeenden();

            return true;
        }

        private bool SQLAusfuehrenPara(string sql)
        {
            // Same pattern as SQLAusfuehren, on the main form's parameter connection.
            m_FormHaupt.m_DBPara.TransaktionBeginnen();

            if (!string.IsNullOrWhiteSpace(sql))
                if (!m_FormHaupt.m_DBPara.SQLAktion(sql))
                {
                    m_FormHaupt.m_DBPara.TransaktionAbbrechen();
                    return false;
                }

            m_FormHaupt.m_DBPara.TransaktionBeenden();

            return true;
        }

        private bool SQLAusfuehrenParaExtern(string sql)
        {
            // Same pattern on this object's own m_DBPara, which BenutzerdatenUebernehmenExtern
            // opens.
            m_DBPara.TransaktionBeginnen();

            if (!string.IsNullOrWhiteSpace(sql))
                if (!m_DBPara.SQLAktion(sql))
                {
                    m_DBPara.TransaktionAbbrechen();
                    return false;
                }

            m_DBPara.TransaktionBeenden();

            return true;
        }

        /// <summary>
        /// Liste m_SQLs in die in m_DB verbundene Datenbank einfügen (Erfolgt in einer Transaktion).
        /// </summary>
        /// <returns>Erfolg (true/false).</returns>
        private bool SQLsAusfuehren()
        {
            // All of m_SQLs run in one transaction on the main form's connection. Blank entries
            // are skipped, and the first failure rolls everything back.
            m_FormHaupt.m_DB.TransaktionBeginnen();

            foreach (string T in m_SQLs)
            {
                if (!string.IsNullOrWhiteSpace(T))
                    if (!m_FormHaupt.m_DB.SQLAktion(T))
                    {
                        m_FormHaupt.m_DB.TransaktionAbbrechen();
                        return false;
                    }
            }

            m_FormHaupt.m_DB.TransaktionBeenden();

            return true;
        }

        /// <summary>
        /// Liste m_SQLs in die in m_DB verbundene Datenbank einfügen (Erfolgt in einer Transaktion).
        /// </summary>
        /// <returns>Erfolg (true/false).</returns>
        private bool SQLsAusfuehrenExtern()
        {
            // Same as SQLsAusfuehren, but on m_DB, which points at whichever connection the
            // current run set up.
            m_DB.TransaktionBeginnen();

            foreach (string T in m_SQLs)
            {
                if (!string.IsNullOrWhiteSpace(T))
                    if (!m_DB.SQLAktion(T))
                    {
                        m_DB.TransaktionAbbrechen();
                        return false;
                    }
            }

            m_DB.TransaktionBeenden();

            return true;
        }

        /// <summary>
        /// Nachsehen, welche Excelversion installiert ist.
        /// </summary>
        /// <returns>Erfolg (true/false).</returns>
        private bool ExcelVersionBestimmen()
        {
            try
            {
                // The prefix Excel.Application. is stripped from the default value of this key and
                // the rest is parsed as a number. Example: a value ending in .16 gives 16 and so
                // xlsx; one ending in .11 gives xls.
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("Excel.Application\\CurVer");

                if (key == null)
                    return false;

                int version = IntAusString((key.GetValue("").ToString().Replace("Excel.Application.", "")).Trim());

                if (version == int.MinValue)
                    return false;

                if (version < 12)
                    m_ExcelType = "xls";
                else
                    m_ExcelType = "xlsx";
            }
            catch (Exception ex)
            {
                // Registry errors are reported only as false, and m_ExcelType keeps its previous
                // value.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Liefert den String in der Zelle einer Exceltabelle.
        /// </summary>
        /// <param name="ws">Exceltabelle</param>
        /// <param name="zeile">Zeilenindex</param>
        /// <param name="spalte">Spaltenindex</param>
        /// <returns>Zelleninhalt als String</returns>
        private string Zellentext(Worksheet ws, int zeile, int spalte)
        {
            try
            {
                // The cell is addressed by the name that SYVELIO.Excel.ZellenName builds from row
                // and column.
                Range wert = ((_Worksheet)ws)[SYVELIO.Excel.ZellenName(zeile, spalte), Missing.Value];
                // An empty cell has a null Value2, so ToString throws and the catch returns an
                // empty string, the same as for any other error.
                return wert.Value2.ToString();
            }
            catch (Exception ex)
            {
                return "";
            }
        }

        /// <summary>
        /// Einzelner Update/Insert auf die in m_DBDoku verbundene Datenbank (Erfolgt in einer Transaktion).
        /// </summary>
        /// <param name="SQLs">SQL-Strings, die eingefügt werden sollen.</param>
        /// <returns>Erfolg (true/false).</returns>
        private bool DokuDBSQLsAusfuehren(List<string> SQLs)
        {
            // Unlike SQLsAusfuehren, blank statements are not skipped, and the failing statement
            // is logged before the rollback.
            m_DBDoku.TransaktionBeginnen();
            foreach (string sql in SQLs)
            {
                if (!m_DBDoku.SQLAktion(sql))
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwer, "      \t  Bericht konnte nicht in die DokuVwg geschrieben werden! SQL:\r\n\r\n" + sql + "\r\n");
                    m_DBDoku.TransaktionAbbrechen();
                    return false;
                }
            }
            m_DBDoku.TransaktionBeenden();

            return true;
        }

        /// <summary>
        /// Wandelt einen DateTime in einen SQL-String um.
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string AccessSQLAusDateTime(DateTime dt)
        {
            if (dt != DateTime.MinValue)
            {
                // The Access form puts the date part in yyyy-MM-dd order inside CDATE.
                return "CDATE('" + dt.ToString("yyyy-MM-dd") + "')";
            }
            else
            {
                return "NULL";
            }
        }

        /// <summary>
        /// Reads the document database path and document folder from the general parameters and
        /// makes relative paths absolute against the folder of m_MDBParaPfad. It then opens
        /// m_DBDoku. Both parameters must exist, and an empty database path returns false.
        /// </summary>
        private bool DokuDBVerbindungHerstellen()
        {
            // These reads go through the main form's GibParAllg, not the one in this class.
            if (!m_FormHaupt.GibParAllg("DokuVwg > MdbPfad", ref m_DokuVwgMdb, false))
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwer, String.Format("      \t  Parameter ermitteln fehlgeschlagen! Parameter: {0}", "DokuVwg > MdbPfad"));
                return false;
            }

            if (!m_FormHaupt.GibParAllg("DokuVwg > OrdnerDokumente", ref m_DokuVwgOrdner, false))
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwer, String.Format("      \t  Parameter ermitteln fehlgeschlagen! Parameter: {0}", "DokuVwg > OrdnerDokumente"));
                return false;
            }

            if (m_DokuVwgMdb != "")
            {
                // A path counts as absolute if it starts with a backslash or holds a colon
                // anywhere. Example: Doku\Doku.mdb, with the parameter file in D:\Para, becomes
                // D:\Para\Doku\Doku.mdb.
                if (!Regex.IsMatch(m_DokuVwgMdb, @"^\\|:"))
                {
                    m_DokuVwgMdb = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), m_DokuVwgMdb));
                }

                if (!Regex.IsMatch(m_DokuVwgOrdner, @"^\\|:"))
                {
                    m_DokuVwgOrdner = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), m_DokuVwgOrdner));
                }
            }
            else
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwer, String.Format("      \t  Pfad zur Dokumenten-DB ermitteln fehlgeschlagen!"));
                return false;
            }

            // Verbindung mit Dokumenteverwaltungsdatenbank herstellen

            m_DBDoku = new SYVELIO.DB();
            m_DBDoku.FehlerMeldungAusgeben = false;
            String VerbStr3 = String.Format(@"{0};Data Source={1};Persist Security Info=False",
                m_JetProvider,
                m_DokuVwgMdb
            );

            // The first attempt uses no password; the password from the program configuration is
            // added only if that attempt fails.
            if (!m_DBDoku.Verbinden(VerbStr3))
            {
                String PasswortDokuMdb = GibMdbPasswort();

                VerbStr3 = String.Format(@"{0};Data Source={1};Jet OLEDB:Database Password={2}",
                    m_JetProvider,
                    m_DokuVwgMdb,
                    PasswortDokuMdb
                );

                if (!m_DBDoku.Verbinden(VerbStr3))
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwer, String.Format("      \t  Verbindung zur Dokumenten-DB fehlgeschlagen! Pfad: {0}", m_DokuVwgMdb));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the PasswortParameterMdb setting from the configuration of the program at
        /// progPfad, passes it through StringVerschluesselung.TripleDes.Decrypt and puts the result
        /// in a Jet connection string as the database password. If the setting is missing, Settings
        /// returns null and reading Value throws.
        /// </summary>
        private string GibVerbindungsStringParameterMdb(string progPfad, string mdbPfad)
        {
            String ConfigWert;
            String PasswortParameterMdb;
            ConfigWert = ConfigurationManager.OpenExeConfiguration(progPfad).AppSettings.Settings["PasswortParameterMdb"].Value;
            PasswortParameterMdb = StringVerschluesselung.TripleDes.Decrypt(ConfigWert);

            string VerbStr = String.Format(@"{0};Data Source={1};Persist Security Info=False;Jet OLEDB:Database Password={2}",
                                                               m_JetProvider, mdbPfad, PasswortParameterMdb);
            return VerbStr;
        }

        /// <summary>
        /// Uses the same setting and decryption, but reads the configuration of the executing
        /// assembly and returns only the password.
        /// </summary>
        private string GibMdbPasswort()
        {
            String ConfigWert;
            String PasswortParameterMdb;
            ConfigWert = ConfigurationManager.OpenExeConfiguration(
                Assembly.GetExecutingAssembly().Location
            ).AppSettings.Settings["PasswortParameterMdb"].Value;
            PasswortParameterMdb = StringVerschluesselung.TripleDes.Decrypt(ConfigWert);

            return PasswortParameterMdb;
        }

        /// <summary>
        /// Reads one value from T_Allgemeine_Parameter through m_DBPara. ParaWert changes only when
        /// a row is found, and fgFlrMdg controls only the message for the final miss.
        /// </summary>
        private bool GibParAllg(string ParaName, ref string ParaWert, bool fgFlrMdg)
        {
            String SQL;
            // A "_SYVELIO" variant of a parameter takes priority; without it or without a row, the
            // plain name is read.
            if (m_fgSYVELIO)
            {
                SQL = String.Format(
                    "SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = '{0}'",
                    ParaName + @"_SYVELIO"
                );
                // When the _SYVELIO query finds no row, its reader is closed before the next query.
                if (m_DBPara.SQLAbfrage(SQL))
                {
                    if (m_DBPara.Reader.Read())
                    {
                        ParaWert = m_DBPara.Reader["Wert"].ToString().Trim();
                        m_DBPara.Reader.Close();
                        return true;
                    }
                    m_DBPara.Reader.Close();
                }
            }

            SQL = String.Format(
                "SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = '{0}'",
                ParaName
            );

            // A failed query returns false without a message, whatever fgFlrMdg says.
            if (!m_DBPara.SQLAbfrage(SQL)) return false;

            if (m_DBPara.Reader.Read())
            {
                ParaWert = m_DBPara.Reader["Wert"].ToString().Trim();
                m_DBPara.Reader.Close();
                return true;
            }
            else
            {
                m_DBPara.Reader.Close();
                if (fgFlrMdg)
                {
                    MeldungsFenster.Zeigen(String.Format(
                        "kann Parameter '{0}' nicht in T_Allgemeine_Parameter finden!",
                        ParaName
                    ));
                }
                return false;
            }
        }

        /// <summary>
        /// Builds the connection for a named data source from the joined T_Daten_Quellen and
        /// T_Daten_Provider rows in m_DBPara, opens it into DB, and runs the source's
        /// post-connection SQL. Connection failures, failing follow-up SQL and exceptions are
        /// logged before the method returns false.
        /// </summary>
        private bool DatenQuelleVerbinden(String DatenQuellenName, ref SYVELIO.DBFactory DB, bool fgFehlerMeldungAusgeben)
        {
            // Datenquelle mit Name DatenQuellenName und Provider-Daten aus Tabelle
            // T_Daten_Quellen lesen.
            String Provider = "";
            String VerbStr = "";

            String DBMS = "";
            String Datenquelle = "";
            String Anmeldename = "";
            String Kennwort = "";
            String Befehle = "";

            try
            {
                String SQL = "";

                if (m_fgSYVELIO)
                {
                    // The "_SYVELIO" name is used only if such a data source row exists; otherwise the
                    // plain name stays.
                    SQL = String.Format("SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'", DatenQuellenName + @"_SYVELIO");
                    if (m_DBPara.SQLAbfrage(SQL))
                    {
                        if (m_DBPara.Reader.Read())
                        {
                            DatenQuellenName = DatenQuellenName + @"_SYVELIO";
                            m_DBPara.Reader.Close();
                        }
                        m_DBPara.Reader.Close();
                    }
                }

                SQL = String.Format(@"SELECT
                                        p.Provider,
                                        p.VerbindungsString,
                                        p.DBMS,
                                        q.Datenquelle,
                                        q.Anmeldename,
                                        q.Kennwort,
                                        q.SQLNachVerbindung 
                                      FROM
                                        T_Daten_Provider p,
                                        T_Daten_Quellen q
                                      WHERE
                                        p.Name = q.Provider
                                        AND q.Name = '{0}'",
                                    DatenQuellenName);

                // A failed query here returns false without a log entry.
                if (!m_DBPara.SQLAbfrage(SQL)) return false;

                if (m_DBPara.Reader.Read())
                {
                    Provider = m_DBPara.Reader["Provider"].ToString();
                    VerbStr = m_DBPara.Reader["VerbindungsString"].ToString();
                    DBMS = m_DBPara.Reader["DBMS"].ToString();
                    Datenquelle = m_DBPara.Reader["DatenQuelle"].ToString();
                    Anmeldename = m_DBPara.Reader["Anmeldename"].ToString();
                    Kennwort = m_DBPara.Reader["Kennwort"].ToString();
                    Befehle = m_DBPara.Reader["SQLNachVerbindung"].ToString();

                    // The ^JetProvider placeholder is filled only for OleDb providers, and only
                    // with the main form's Jet provider.
                    if (Regex.IsMatch(Provider, @"^System\.Data\.OleDb", RegexOptions.IgnoreCase))
                    {
                        VerbStr = VerbStr.Replace(@"^JetProvider", m_FormHaupt.m_JetProvider);
                    }
                }

                m_DBPara.Reader.Close();

                // For Jet, a bare file name, whose directory part is empty, is placed next to the
                // main form's parameter database.
                if (DBMS == @"Jet")
                {
                    if (Path.GetDirectoryName(Datenquelle) == "")
                    {
                        Datenquelle = Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad) + @"\" + Datenquelle;
                    }
                }

                // An empty password becomes Admin before substitution.
                if (Kennwort == "") Kennwort = "Admin";

                // These calls use string.Replace, not Regex, so '^' is a literal marker. Example:
                // Data Source=^Datenquelle becomes Data Source= followed by the resolved path.
                VerbStr = VerbStr.Replace(@"^Datenquelle", Datenquelle);
                VerbStr = VerbStr.Replace(@"^Anmeldename", Anmeldename);
                VerbStr = VerbStr.Replace(@"^Kennwort", Kennwort);

                // For CVUDV the parameter database itself is meant, so its existing connection
                // string replaces the one just built.
                if (DatenQuellenName.ToUpper() == @"CVUDV")
                {
                    VerbStr = m_DBPara.VerbindungsString;
                }

                // A new DBFactory replaces the caller's object through the ref parameter before
                // connecting.
                DB = new SYVELIO.DBFactory();
                DB.FehlerMeldungAusgeben = fgFehlerMeldungAusgeben;

                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwach, String.Format("        \t  Provider: {0}", Provider));

                if (!DB.Verbinden(Provider, VerbStr))
                {
                    if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwer, "Verbindung mit Datenquelle " + DatenQuellenName + " konnte nicht hergestellt werden");
                    return false;
                }

                // Übergabe der Befehle, die nach der Verbindung auszuführen sind
                if (!String.IsNullOrEmpty(Befehle.Trim()))
                {
                    // SQL-String muss durch eine Zeile mit '#' voneinander getrennt sein
                    foreach (var item in Regex.Split(
                        Befehle,
                        @"^\s*#\s*$",
                        RegexOptions.Multiline
                    ))
                    {
                        // Statements are separated by lines that hold only '#' and optional
                        // whitespace. The pieces run in order and the first failure stops the
                        // rest, while the connection stays open in DB. Example: A, a '#' line,
                        // then B gives two statements.
                        if (!DB.SQLAktion(item))
                        {
                            if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwer, String.Format("Fehler beim Ausführen des SQLs! SQL:\r\n\r\n{0}\r\n", item));
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_Log != null) m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Schwer, String.Format("Beim Verbinden mit der Datenquelle {0} ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n{1}\r\n", DatenQuellenName, ex.ToString()));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Closes all three connections and the log, whatever the mode.
        /// </summary>
        private void VerbindungenSchliessen()
        {
            if (m_DB != null) m_DB.Schliessen();
            if (m_DBPara != null) m_DBPara.Schliessen();
            if (m_DBDoku != null) m_DBDoku.Schliessen();
            if (m_Log != null) m_Log.Schliessen();
        }

        private void VerbindungenExternSchliessen()
        {
            // In an internal run m_DB is the main form's connection, so only an external run
            // closes the connections; the log is closed in both cases.
            if (m_fgExtern)
            {
                // Für den Fall, dass das Programm extern aufgerufen wird.
                if (m_DB != null) m_DB.Schliessen();
                if (m_DBPara != null) m_DBPara.Schliessen();
                if (m_DBDoku != null) m_DBDoku.Schliessen();
            }

            if (m_Log != null) m_Log.Schliessen();
        }

        /// <summary>
        /// Closes the log so its file is complete, then opens it in Notepad at most once per
        /// object, and only when m_fgZeigeLog asks for it.
        /// </summary>
        private void OeffneLog()
        {
            if (m_Log != null)
            {
                m_Log.Schliessen();
                if (m_fgZeigeLog && !m_fgLogAngezeigt)
                {
                    m_fgLogAngezeigt = true;
                    Process.Start("notepad.exe", m_Log.m_LogDateiPfad);
                }
            }
        }
    }
}
