/*
 * Loads one distribution board (Verteiler) and its rows (Leiste) with SQL texts kept in general
 * parameters under a path given to the constructor, and registers a report file in a document
 * database. The Gib… methods fill the SQL and template fields through FormHaupt.GibParAllg. The
 * …Einlesen methods substitute the quote-escaped key for ^Id and read through FormHaupt's m_DB.
 * DokumentenImport reloads its three templates, reads the board name, and fills the placeholders
 * of a lookup query with the two replace methods. If the lookup finds an existing .pdf record, the
 * file is copied over the stored file; otherwise a new record is inserted and the file is copied
 * into FormHaupt's document folder within one transaction.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

namespace QuataNia
{
    /// <summary>
    /// Plain holder for the values of columns VERTEILER_1 to VERTEILER_20, each trimmed by
    /// VerteilerEinlesen.
    /// </summary>
    public class Verteiler
    {
        public string m_Eigenschaft1;
        public string m_Eigenschaft2;
        public string m_Eigenschaft3;
        public string m_Eigenschaft4;
        public string m_Eigenschaft5;
        public string m_Eigenschaft6;
        public string m_Eigenschaft7;
        public string m_Eigenschaft8;
        public string m_Eigenschaft9;
        public string m_Eigenschaft10;
        public string m_Eigenschaft11;
        public string m_Eigenschaft12;
        public string m_Eigenschaft13;
        public string m_Eigenschaft14;
        public string m_Eigenschaft15;
        public string m_Eigenschaft16;
        public string m_Eigenschaft17;
        public string m_Eigenschaft18;
        public string m_Eigenschaft19;
        public string m_Eigenschaft20;

        public Verteiler()
        {
        }
    }

    /// <summary>
    /// Holder for one result row of the Leisten query, columns LEISTE_1 to LEISTE_10.
    /// LeistenEinlesen creates one per row.
    /// </summary>
    public class Leiste
    {
        public string m_Eigenschaft1;
        public string m_Eigenschaft2;
        public string m_Eigenschaft3;
        public string m_Eigenschaft4;
        public string m_Eigenschaft5;
        public string m_Eigenschaft6;
        public string m_Eigenschaft7;
        public string m_Eigenschaft8;
        public string m_Eigenschaft9;
        public string m_Eigenschaft10;

        public Leiste()
        {
        }
    }

    public partial class VerteilerBericht
    {
        /// <summary>
        /// Optional trace text box; the two-argument constructor leaves it null.
        /// </summary>
        private TextBox m_Ausgabe;
        /// <summary>
        /// Source of the general parameters, the data grid, the table info, the document folder and
        /// both connections (m_DB and m_DBDoku).
        /// </summary>
        private syneVo.FormHaupt m_FormHaupt;
        /// <summary>
        /// Prefix of every parameter key read here. Each getter appends a suffix such as " &gt; SQL
        /// Verteiler".
        /// </summary>
        private string m_AllgemeinerParameter;
        /// <summary>
        /// Query template for one board. A copy with ^Id replaced is run, so the field itself keeps
        /// its placeholder.
        /// </summary>
        private string m_SQLVerteiler;
        private string m_SQLLeisten;
        /// <summary>
        /// Starts as "Strom-Verteiler" in both constructors and is overwritten when GibTemplateName
        /// finds its parameter.
        /// </summary>
        private string m_TemplateName;
        /// <summary>
        /// Key value put into the document templates as ^Id and ^UDVSchluesselWert.
        /// </summary>
        private string m_VerteilerId;
        /// <summary>
        /// Replaced on every VerteilerEinlesen call that finds a row.
        /// </summary>
        private Verteiler m_Verteiler;
        /// <summary>
        /// Rebuilt empty at the start of each LeistenEinlesen call, so it holds only the last
        /// board's rows.
        /// </summary>
        private List<Leiste> m_Leisten;
        /// <summary>
        /// Flag text from GibDokuImport, trimmed, with "0" preset before the lookup.
        /// </summary>
        private string m_fgDokuImport;
        private string m_VerteilerBezeichnerSQL; // SQL zum Ermitteln des Verteiler Bezeichners
        private string m_VerteilerBezeichner;    // Eigenschaft 1 da   NNN+X
        private string m_DokuInsertSQLVorlage;    // SQL Vorlage die einzelnen Werte ersetzen
        private string m_DokuDatenSQL;            // SQL zum Ermitteln der Werte aus der Dokumentendatenbank losgelöst vom Datenfluss.


        /// <summary>
        /// Ermittelt den Spaltenindex mittels Spaltennamen
        /// </summary>
        /// <param name="dgv">Der anzusuchende DataGridView</param>
        /// <param name="SpaltenName">Der zu suchende Spaltenname</param>
        /// <param name="fgFlrMdg">Eine Meldung wird ausgegeben, wenn TRUE oder keine Meldung wenn FALSE</param>
        /// <returns>Den Spaltenindex bei Erfolg. -1 bei Misserfolg.</returns>
        private int SpaltenIndex(DataGridView dgv, string SpaltenName, bool fgFlrMdg)
        {
            int spIndex;

            if (string.IsNullOrEmpty(SpaltenName))
                return -1;
            spIndex = -1;

            // Each header is tested against a case-insensitive pattern of the name and its Ueb
            // translation joined by "|". IsMatch finds the pattern anywhere in the header, so
            // "Name" also matches "Kundenname", and the first matching column wins. Characters
            // with regex meaning in the name act as pattern syntax.
            foreach (DataGridViewColumn col in m_FormHaupt.m_DataGrid.Columns)
                if (System.Text.RegularExpressions.Regex.IsMatch(col.HeaderText,
                                                                 SpaltenName + "|" +
                                                                 m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName),
                                                                 System.Text.RegularExpressions.RegexOptions.
                                                                     IgnoreCase))
                {
                    spIndex = col.Index;
                    break;
                }
            // Without a match the result is -1, with a message only when fgFlrMdg is true.
            if (spIndex == -1)
            {
                if (fgFlrMdg)
                    SYVELIO.MeldungsFenster.Zeigen(
                        string.Format(m_FormHaupt.m_Dol.Ueb("UDV", "kann Spalte '{0}' nicht finden!"),
                                      m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName)));
                return -1;
            }

            return spIndex;
        }

        /// <summary>
        /// Gibt den Verteiler SQL aus den allgemeinen Parametern zurück.
        /// </summary>
        /// <returns></returns>
        private bool GibVerteilerSQL()
        {
            // The value is written straight into the field through ref. A missing key shows a
            // message naming the full key and returns false.
            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > SQL Verteiler", ref m_SQLVerteiler, false))
            {
                SYVELIO.MeldungsFenster.Zeigen(
                    string.Format(
                        "Parameter für den Verteiler SQL nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}"
                       ,
                        m_AllgemeinerParameter + " > SQL Verteiler"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gibt den Leisten SQL aus den allgemeinen Parametern zurück.
        /// </summary>
        /// <returns></returns>
        private bool GibLeistenSQL()
        {
            // Same pattern as GibVerteilerSQL, for the key ending in " > SQL Leisten".
            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > SQL Leisten", ref m_SQLLeisten, false))
            {
                SYVELIO.MeldungsFenster.Zeigen(
                    string.Format("Parameter für den Leisten SQL nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}",
                        m_AllgemeinerParameter + " > SQL Leisten"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gibt den Templatenamen aus den allgemeinen Parametern zurück.
        /// </summary>
        /// <returns></returns>
        private bool GibTemplateName()
        {
            // Same pattern; a found value replaces the constructor default.
            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > Templatename", ref m_TemplateName, false))
            {
                SYVELIO.MeldungsFenster.Zeigen(
                    string.Format("Parameter für den Templatenamen SQL nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}",
                        m_AllgemeinerParameter + " > Templatename"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gibt den Parameter den Dokumentenimport aus den allgemeinen Parametern zurück.
        /// Falls keine Angabe vorhanden gilt per se. 0.
        /// </summary>
        /// <returns></returns>
        private bool GibDokuImport()
        {
            // Trimming afterwards lets a stored " 1 " compare equal to "1".
            m_fgDokuImport = "0";
            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > Dokumentenimport", ref m_fgDokuImport, false))
            {
                SYVELIO.MeldungsFenster.Zeigen(
                    string.Format("Parameter für den Dokumentenimport nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}",
                        m_AllgemeinerParameter + " > Dokumentenimport"));
                return false;
            }

            m_fgDokuImport = m_fgDokuImport.Trim();

            return true;
        }

        /// <summary>
        /// Gibt den Verteiler Bezeichner SQL aus den allgemeinen Parametern zurück.
        /// </summary>
        /// <returns></returns>
        private bool GibVerteilerBezeichnerSQL()
        {
            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > Dokumentenimport Bezeichner SQL", ref m_VerteilerBezeichnerSQL, false))
            {
                SYVELIO.MeldungsFenster.Zeigen(
                    string.Format("Parameter für den Bezeichner SQL des Dokumentenimportes nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}",
                        m_AllgemeinerParameter + " > Dokumentenimport Bezeichner SQL"));
                return false;
            }

            // A found but blank value returns false without a message of its own, and
            // DokumentenImport then shows its message. A missing key therefore shows two messages,
            // a blank one shows one.
            if (string.IsNullOrWhiteSpace(m_VerteilerBezeichnerSQL))
            {
                return false;
            }

            return true;
        }

        private bool GibDokuInsertSQLVorlage()
        {
            // Same two checks as GibVerteilerBezeichnerSQL, for the insert template.
            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > Dokumentenimport Import SQL Vorlage", ref m_DokuInsertSQLVorlage, false))
            {
                SYVELIO.MeldungsFenster.Zeigen(
                    string.Format("Parameter für die Vorlage des Insert SQL des Dokumentenimportes nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}",
                        m_AllgemeinerParameter + " > Dokumentenimport Import SQL Vorlage"));
                return false;
            }

            if (string.IsNullOrWhiteSpace(m_DokuInsertSQLVorlage))
            {
                return false;
            }

            return true;
        }

        private bool GibDokuDatenSQL()
        {
            // Same two checks, for the lookup query run against the document database.
            if (!m_FormHaupt.GibParAllg(m_AllgemeinerParameter + " > Dokumentenimport Daten SQL", ref m_DokuDatenSQL, false))
            {
                SYVELIO.MeldungsFenster.Zeigen(
                    string.Format("Parameter für den Daten SQL des Dokumentenimportes nicht gefunden!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}",
                        m_AllgemeinerParameter + " > Dokumentenimport Daten SQL"));
                return false;
            }

            if (string.IsNullOrWhiteSpace(m_DokuDatenSQL))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Liest den Verteiler mit Hilfe der SQL und dem Parameter ein.
        /// </summary>
        /// <param name="VerteilerId">Der Datenschlüssel für den SQL Parameter ^Id</param>
        /// <returns></returns>
        private bool VerteilerEinlesen(string VerteilerId)
        {
            string sql;
            syneVo.DBFactory DB;

            // Every ^Id in the template gets the key with quotes doubled, so O'Neil arrives as
            // O''Neil. Only quotes are escaped, so quotes around a text key must come from the
            // template.
            sql = m_SQLVerteiler.Replace("^Id", SQLText(VerteilerId));
            DB = m_FormHaupt.m_DB;

            if (!DB.SQLAbfrage(sql))
                return false;

            // Only the first row is used, and all twenty VERTEILER_n columns must be present in
            // its result.
            if (DB.Reader.Read())
            {
                // Verteiler
                if (m_Verteiler != null)
                    m_Verteiler = null;
                m_Verteiler = new Verteiler();

                m_Verteiler.m_Eigenschaft1 = DB.Reader["VERTEILER_1"].ToString().Trim();
                m_Verteiler.m_Eigenschaft2 = DB.Reader["VERTEILER_2"].ToString().Trim();
                m_Verteiler.m_Eigenschaft3 = DB.Reader["VERTEILER_3"].ToString().Trim();
                m_Verteiler.m_Eigenschaft4 = DB.Reader["VERTEILER_4"].ToString().Trim();
                m_Verteiler.m_Eigenschaft5 = DB.Reader["VERTEILER_5"].ToString().Trim();
                m_Verteiler.m_Eigenschaft6 = DB.Reader["VERTEILER_6"].ToString().Trim();
                m_Verteiler.m_Eigenschaft7 = DB.Reader["VERTEILER_7"].ToString().Trim();
                m_Verteiler.m_Eigenschaft8 = DB.Reader["VERTEILER_8"].ToString().Trim();
                m_Verteiler.m_Eigenschaft9 = DB.Reader["VERTEILER_9"].ToString().Trim();
                m_Verteiler.m_Eigenschaft10 = DB.Reader["VERTEILER_10"].ToString().Trim();
                m_Verteiler.m_Eigenschaft11 = DB.Reader["VERTEILER_11"].ToString().Trim();
                m_Verteiler.m_Eigenschaft12 = DB.Reader["VERTEILER_12"].ToString().Trim();
                m_Verteiler.m_Eigenschaft13 = DB.Reader["VERTEILER_13"].ToString().Trim();
                m_Verteiler.m_Eigenschaft14 = DB.Reader["VERTEILER_14"].ToString().Trim();
                m_Verteiler.m_Eigenschaft15 = DB.Reader["VERTEILER_15"].ToString().Trim();
                m_Verteiler.m_Eigenschaft16 = DB.Reader["VERTEILER_16"].ToString().Trim();
                m_Verteiler.m_Eigenschaft17 = DB.Reader["VERTEILER_17"].ToString().Trim();
                m_Verteiler.m_Eigenschaft18 = DB.Reader["VERTEILER_18"].ToString().Trim();
                m_Verteiler.m_Eigenschaft19 = DB.Reader["VERTEILER_19"].ToString().Trim();
                m_Verteiler.m_Eigenschaft20 = DB.Reader["VERTEILER_20"].ToString().Trim();

                DB.Reader.Close();
            }
            else
            {
                // With no row, a message is shown and m_Verteiler keeps its previous object.
                SYVELIO.MeldungsFenster.Zeigen("kann Verteiler nicht einlesen!");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Liest die Leisten mit Hilfe der SQL und dem Parameter ein.
        /// </summary>
        /// <param name="VerteilerId">Der Datenschlüssel für den SQL Parameter ^Id</param>
        /// <returns></returns>
        private bool LeistenEinlesen(string VerteilerId)
        {
            string sql;
            syneVo.DBFactory DB;
            Leiste l;

            // Same ^Id substitution as VerteilerEinlesen, using the Leisten template.
            sql = m_SQLLeisten.Replace("^Id", SQLText(VerteilerId));

            // The list is reset before the query, so a failed query leaves it empty instead of
            // holding the previous board's rows.
            if (m_Leisten != null) m_Leisten = null;
            m_Leisten = new List<Leiste>();

            DB = m_FormHaupt.m_DB;
            if (!DB.SQLAbfrage(sql))
                return false;

            // Every row becomes one Leiste in result order. Zero rows still return true with an
            // empty list.
            while (DB.Reader.Read())
            {
                // Leisten
                l = new Leiste();
                l.m_Eigenschaft1 = DB.Reader["LEISTE_1"].ToString().Trim();
                l.m_Eigenschaft2 = DB.Reader["LEISTE_2"].ToString().Trim();
                l.m_Eigenschaft3 = DB.Reader["LEISTE_3"].ToString().Trim();
                l.m_Eigenschaft4 = DB.Reader["LEISTE_4"].ToString().Trim();
                l.m_Eigenschaft5 = DB.Reader["LEISTE_5"].ToString().Trim();
                l.m_Eigenschaft6 = DB.Reader["LEISTE_6"].ToString().Trim();
                l.m_Eigenschaft7 = DB.Reader["LEISTE_7"].ToString().Trim();
                l.m_Eigenschaft8 = DB.Reader["LEISTE_8"].ToString().Trim();
                l.m_Eigenschaft9 = DB.Reader["LEISTE_9"].ToString().Trim();
                l.m_Eigenschaft10 = DB.Reader["LEISTE_10"].ToString().Trim();

                m_Leisten.Add(l);
            }
            DB.Reader.Close();
            return true;
        }

        /// <summary>
        /// Liest den Bezeichner mit Hilfe der SQL und dem Parameter ein.
        /// </summary>
        /// <param name="VerteilerId">Der Datenschlüssel für den SQL Parameter ^Id</param>
        /// <returns></returns>
        private bool BezeichnerEinlesen(string VerteilerId)
        {
            string sql;
            syneVo.DBFactory DB;
            

            sql = m_VerteilerBezeichnerSQL.Replace("^Id", SQLText(VerteilerId));
            DB = m_FormHaupt.m_DB;

            if (!DB.SQLAbfrage(sql))
                return false;

            // BEZEICHNER from the first row becomes m_VerteilerBezeichner. With no row the method
            // returns false and the field keeps its old value.
            if (DB.Reader.Read())
            {
                m_VerteilerBezeichner = DB.Reader["BEZEICHNER"].ToString().Trim();

                DB.Reader.Close();
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Verdoppelt Hochkommas, damit ein Wert als Text in eine SQL Vorlage eingesetzt werden kann.
        /// </summary>
        private static string SQLText(string s)
        {
            // null passes through, and string.Replace treats a null replacement as removal, so a
            // null key erases ^Id from a template.
            return s == null ? null : s.Replace("'", "''");
        }

        /// <summary>
        /// Alle Platzhalter verigleichbar mit UDVInsDokuForm
        /// </summary>
        private void DatenSQLWerteErsetzen()
        {
            // The field is overwritten in place, so after one call no placeholders remain.
            // DokumentenImport therefore reloads it through GibDokuDatenSQL before each call.
            // string.Format("") yields "", so ^DokuId, ^Ordner, ^DateiName, ^ErfasstVon and
            // ^DateiPfadOri are simply removed.
            m_DokuDatenSQL = m_DokuDatenSQL.Replace("^DokuId",
                                                   string.Format("",
                                                                 new object[] { }));
            m_DokuDatenSQL = m_DokuDatenSQL.Replace("^Ordner",
                                                   string.Format("",
                                                                 new object[] { }));
            m_DokuDatenSQL = m_DokuDatenSQL.Replace("^Bezeichnung",
                                                   string.Format("Bericht",
                                                                 new object[] { }));
            m_DokuDatenSQL = m_DokuDatenSQL.Replace("^DateiName",
                                                   string.Format("",
                                                                 new object[] { }));
            // Dates go in as CDATE('…') with the current culture's short date, already quoted by
            // this code.
            m_DokuDatenSQL = m_DokuDatenSQL.Replace("^ErstelltAm",
                                                   string.Format("CDATE('{0}')",
                                                                 DateTime.Now.ToShortDateString()));
            m_DokuDatenSQL = m_DokuDatenSQL.Replace("^ErfasstAm",
                                                   string.Format("CDATE('{0}')",
                                                                 DateTime.Now.ToShortDateString()));
            m_DokuDatenSQL = m_DokuDatenSQL.Replace("^ErfasstVon",
                                                   string.Format("",
                                                                 new object[] { }));
            m_DokuDatenSQL = m_DokuDatenSQL.Replace("^Bemerkung",
                                                   string.Format("per Sonderfunktion erstellt",
                                                                 new object[] { }));
            m_DokuDatenSQL = m_DokuDatenSQL.Replace("^DateiPfadOri",
                                                   string.Format("",
                                                                 new object[] { }));
            // Texts built from the board name go through SQLText, so table id 12 and board name V1
            // give (12)(V1). The key field name and table id below are inserted unescaped.
            m_DokuDatenSQL = m_DokuDatenSQL.Replace("^UDVVerweis",
                                                   SQLText(string.Format("({0})({1})",
                                                                 m_FormHaupt.m_TabellenInfo.Id, m_VerteilerBezeichner)));
            m_DokuDatenSQL = m_DokuDatenSQL.Replace("^UDVSchluesselFeld",
                                                   string.Format("{0}",
                                                                 m_FormHaupt.m_TabellenInfo.SchluesselFeld));
            m_DokuDatenSQL = m_DokuDatenSQL.Replace("^UDVSchluesselWert",
                                                   SQLText(string.Format("{0}",
                                                                 m_VerteilerId)));
            m_DokuDatenSQL = m_DokuDatenSQL.Replace("^ObjektBezeichner",
                                                   SQLText(string.Format("{0}: {1}",
                                                                 m_FormHaupt.m_TabellenInfo.Bezeichner, m_VerteilerBezeichner)));
            m_DokuDatenSQL = m_DokuDatenSQL.Replace("^UDVTabId",
                                                   string.Format("{0}",
                                                                 m_FormHaupt.m_TabellenInfo.Id));
            // With table name Verteiler and board name V1 this gives [Verteiler: V1].
            m_DokuDatenSQL = m_DokuDatenSQL.Replace("^UDVBezeichnerPfad",
                                                   SQLText(string.Format("[{0}: {1}]",
                                                                 m_FormHaupt.m_TabellenInfo.Bezeichner, m_VerteilerBezeichner)));
            m_DokuDatenSQL = m_DokuDatenSQL.Replace("^Aufnahmedatum",
                                                   string.Format("CDATE('{0}')",
                                                                 DateTime.Now.ToShortDateString()));
            m_DokuDatenSQL = m_DokuDatenSQL.Replace("^Id", SQLText(m_VerteilerId));
            m_DokuDatenSQL = m_DokuDatenSQL.Replace("^Bezeichner", SQLText(m_VerteilerBezeichner));
        }

        /// <summary>
        /// Alle Platzhalter verigleichbar mit UDVInsDokuForm
        /// </summary>
        private void InsertSQLWerteErsetzen(string DateiName)
        {
            // Mirrors DatenSQLWerteErsetzen, but puts the copied file's name into ^DateiName. It
            // also overwrites the template in place, so DokumentenImport reloads it first.
            m_DokuInsertSQLVorlage = m_DokuInsertSQLVorlage.Replace("^Ordner",
                                                   string.Format("",
                                                                 new object[] { }));
            m_DokuInsertSQLVorlage = m_DokuInsertSQLVorlage.Replace("^Bezeichnung",
                                                   string.Format("Bericht", new object[] { }));
            // Only the name part is passed, with quotes doubled, so Bericht's.pdf becomes
            // Bericht''s.pdf.
            m_DokuInsertSQLVorlage = m_DokuInsertSQLVorlage.Replace("^DateiName",
                                                   SQLText(string.Format("{0}", DateiName)));
            m_DokuInsertSQLVorlage = m_DokuInsertSQLVorlage.Replace("^ErstelltAm",
                                                   string.Format("CDATE('{0}')",
                                                                 DateTime.Now.ToShortDateString()));
            m_DokuInsertSQLVorlage = m_DokuInsertSQLVorlage.Replace("^ErfasstAm",
                                                   string.Format("CDATE('{0}')",
                                                                 DateTime.Now.ToShortDateString()));
            m_DokuInsertSQLVorlage = m_DokuInsertSQLVorlage.Replace("^ErfasstVon",
                                         string.Format("",
                                       new object[] { }));
            m_DokuInsertSQLVorlage = m_DokuInsertSQLVorlage.Replace("^Bemerkung",
                                                   string.Format("per Sonderfunktion erstellt",
                                                                 new object[] { }));
            m_DokuInsertSQLVorlage = m_DokuInsertSQLVorlage.Replace("^DateiPfadOri",
                                                   string.Format("",
                                                                 new object[] { }));
            m_DokuInsertSQLVorlage = m_DokuInsertSQLVorlage.Replace("^UDVVerweis",
                                                   SQLText(string.Format("({0})({1})",
                                                                 m_FormHaupt.m_TabellenInfo.Id, m_VerteilerBezeichner)));
            m_DokuInsertSQLVorlage = m_DokuInsertSQLVorlage.Replace("^UDVSchluesselFeld",
                                                   string.Format("{0}",
                                                                 m_FormHaupt.m_TabellenInfo.SchluesselFeld));
            m_DokuInsertSQLVorlage = m_DokuInsertSQLVorlage.Replace("^UDVSchluesselWert",
                                                   SQLText(string.Format("{0}", m_VerteilerId)));

            m_DokuInsertSQLVorlage = m_DokuInsertSQLVorlage.Replace("^ObjektBezeichner",
                                                   SQLText(string.Format("{0}: {1}",
                                                                 m_FormHaupt.m_TabellenInfo.Bezeichner, m_VerteilerBezeichner)));
            m_DokuInsertSQLVorlage = m_DokuInsertSQLVorlage.Replace("^UDVTabId",
                                                   string.Format("{0}",
                                                                 m_FormHaupt.m_TabellenInfo.Id));
            m_DokuInsertSQLVorlage = m_DokuInsertSQLVorlage.Replace("^UDVBezeichnerPfad",
                                                   SQLText(string.Format("[{0}: {1}]",
                                                                 m_FormHaupt.m_TabellenInfo.Bezeichner, m_VerteilerBezeichner)));
            m_DokuInsertSQLVorlage = m_DokuInsertSQLVorlage.Replace("^Aufnahmedatum",
                                                   string.Format("CDATE('{0}')",
                                                                 DateTime.Now.ToShortDateString()));
            m_DokuInsertSQLVorlage = m_DokuInsertSQLVorlage.Replace("^Id", SQLText(m_VerteilerId));
            m_DokuInsertSQLVorlage = m_DokuInsertSQLVorlage.Replace("^Bezeichner", SQLText(m_VerteilerBezeichner));
        }


        /// <summary>
        /// Führt den Dokumentenimport aus, falls der Parameter dafür vorhanden ist.
        /// Ist der allgemein genutzte Parameter von UDVInsDokuWord.
        /// </summary>
        /// <param name="DateiPfad">Pfad zur zu verschiebenden Datei als Übergabeparameter, Name der kopierten Datei als Rückgabewert.</param>
        /// <returns>Erfolg</returns>
        private bool DokumentenImport(ref string DateiPfad)
        {
            // All three templates are read again on every call, which restores the placeholders
            // that the previous call replaced in place.
            if (!GibVerteilerBezeichnerSQL())
            {
                SYVELIO.MeldungsFenster.Zeigen(
                    string.Format(
                        "Parameter für den Bezeichner SQL des Dokumentenimportes fehlerhaft!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}",
                        m_AllgemeinerParameter + " > Dokumentenimport Bezeichner SQL"));
                return false;
            }

            if (!GibDokuDatenSQL())
            {
                SYVELIO.MeldungsFenster.Zeigen(
                    string.Format(
                        "Parameter für den Daten SQL des Dokumentenimportes fehlerhaft!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}",
                        m_AllgemeinerParameter + " > Dokumentenimport Daten SQL"));
                return false;
            }

            if (!GibDokuInsertSQLVorlage())
            {
                SYVELIO.MeldungsFenster.Zeigen(
                    string.Format(
                        "Parameter für die Vorlage des Insert SQL des Dokumentenimportes fehlerhaft!\r\nBitte prüfen Sie den allgemeinen Parameter:\r\n\r\n{0}",
                        m_AllgemeinerParameter + " > Dokumentenimport Import SQL Vorlage"));
                return false;
            }

            // Both replace methods need the board name for ^Bezeichner, ^UDVVerweis and the path
            // texts.
            if (!BezeichnerEinlesen(m_VerteilerId))
            {
                SYVELIO.MeldungsFenster.Zeigen(
                    string.Format(
                        "Bezeichner konnte nicht eingelesen werden!"));
                return false;
            }

            string kopieren = DateiPfad;
            string rückgabe = "";

            DatenSQLWerteErsetzen();

            // The filled lookup runs on the document database, and its result decides between
            // replacing a stored file and creating a new record.
            if(!m_FormHaupt.m_DBDoku.SQLAbfrage(m_DokuDatenSQL))
            {
                return false;
            }
            

            if (m_FormHaupt.m_DBDoku.Reader.HasRows)
            {
                // Only the first row counts. Its DateiName keeps only the file-name part, and the
                // target becomes that name inside m_DokuVwgOrdner.
                if (m_FormHaupt.m_DBDoku.Reader.Read())
                {
                    FileInfo tmp1 = new FileInfo(m_FormHaupt.m_DBDoku.Reader["DateiName"].ToString().Trim());
                    m_FormHaupt.m_DBDoku.Reader.Close();

                    rückgabe = Path.Combine(m_FormHaupt.m_DokuVwgOrdner, tmp1.Name);

                    // Falls bereits eine Datei mit gleichen Namen vorhanden ist, interessiert das den
                    // User vielleicht nicht. UDV soll einfach das Dokument ersetzen.
                    if (tmp1.Extension == ".pdf")
                    {

                        // Reached when the stored name ends in exactly ".pdf", compared
                        // case-sensitively, so ".PDF" falls through. The source is then copied
                        // under the stored name, so neu.pdf with stored Bericht_7.pdf becomes
                        // Bericht_7.pdf in the document folder, and no database row is written.
                        SYVELIO.MeldungsFenster.Zeigen(
                        string.Format("Bestehender Datensatz wird aktualisiert."));
                        try
                        {
                            File.Copy(kopieren, rückgabe, true);
                        }
                        catch (Exception copyFileEx)
                        {
                            SYVELIO.MeldungsFenster.Zeigen(
                            string.Format("Fehler beim Ersetzen der Datei!\r\nAusnahme:\r\n{0}", copyFileEx.ToString()));
                            return false;

                        }

                        // The caller gets the target path in the document folder back through the
                        // ref argument.
                        DateiPfad = rückgabe;
                        return true;

                    }
                }
                else
                {
                    // A result that reports rows but cannot be read ends the import with false.
                    m_FormHaupt.m_DBDoku.Reader.Close();
                    return false;
                }
            }

            // Needed because the reader is already closed when an existing non-.pdf record fell
            // through to here.
            if (!m_FormHaupt.m_DBDoku.Reader.IsClosed)
                m_FormHaupt.m_DBDoku.Reader.Close();
            // A new record keeps the source file's own name, so report.pdf is stored as report.pdf
            // in m_DokuVwgOrdner.
            FileInfo tmp = new FileInfo(kopieren);

            rückgabe = Path.Combine(m_FormHaupt.m_DokuVwgOrdner, tmp.Name);

            InsertSQLWerteErsetzen(tmp.Name);

            // The insert and the copy form one unit. The transaction is committed only after the
            // copy succeeds, and a failed insert or copy rolls it back. The copy overwrites a file
            // of the same name.
            m_FormHaupt.m_DBDoku.TransaktionBeginnen();

            if (!(m_FormHaupt.m_DBDoku.SQLAktion(m_DokuInsertSQLVorlage)))
            {

                m_FormHaupt.m_DBDoku.TransaktionAbbrechen(); return false;
            }

            try
            {
                File.Copy(kopieren, rückgabe, true);
            }
            catch (Exception copyFileEx)
            {
                SYVELIO.MeldungsFenster.Zeigen(
                    string.Format(
                        "Fehler beim Kopieren der Datei!\r\nAusnahme:\r\n{0}", copyFileEx.ToString()));
                m_FormHaupt.m_DBDoku.TransaktionAbbrechen();
                return false;
            }


            // The ref argument changes only on success.
            DateiPfad = rückgabe;
            m_FormHaupt.m_DBDoku.TransaktionBeenden();

            return true;
        }

        /// <summary>
        /// A blank parameter path shows a message and returns before any field is set, leaving
        /// m_FormHaupt and the SQL fields null.
        /// </summary>
        public VerteilerBericht(syneVo.FormHaupt FormHaupt, string AllgemeinerParameter)
        {
            if (string.IsNullOrEmpty(AllgemeinerParameter.Trim()))
            {
                SYVELIO.MeldungsFenster.Zeigen(
                    string.Format("Bitte geben Sie einen Pfad für die Allgemeinen Parameter an (z.B. Parameter > Bericht)!"));
                return;
            }
            m_AllgemeinerParameter = AllgemeinerParameter; 
            m_FormHaupt = FormHaupt;
            m_Ausgabe = null;

            m_Leisten = new List<Leiste>();
            
            m_SQLVerteiler = "";
            m_SQLLeisten = "";
            m_TemplateName = "Strom-Verteiler";            
        }

        /// <summary>
        /// Same as the two-argument constructor, plus the trace text box.
        /// </summary>
        public VerteilerBericht(syneVo.FormHaupt FormHaupt, string AllgemeinerParameter, TextBox Ausgabe)
        {

            if (string.IsNullOrEmpty(AllgemeinerParameter.Trim()))
            {
                SYVELIO.MeldungsFenster.Zeigen(
                    string.Format("Bitte geben Sie einen Pfad für die Allgemeinen Parameter an (z.B. Parameter > Bericht)!"));
                return;
            }

            m_AllgemeinerParameter = AllgemeinerParameter;
            m_Ausgabe = Ausgabe;
            m_FormHaupt = FormHaupt;

            m_Leisten = new List<Leiste>();
            
            m_SQLVerteiler = "";
            m_SQLLeisten = "";
            m_TemplateName = "Strom-Verteiler";
        }
    }
}
