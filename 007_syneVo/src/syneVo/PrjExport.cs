/*
 * Reads the .prj files that sit next to an Access parameter database and writes the columns and
 * key/description entries from their [SACHINFORMATION] sections into two Oracle tables, replacing
 * what those tables held before. Ausfuehren drives the run. Init opens the parameter database,
 * reads whether the export is switched on and builds the Oracle connection string, then connects
 * to Oracle and creates both tables if they are missing. Only when the export is on does
 * Exportieren parse the files, build DELETE and INSERT statements and run them in one transaction.
 * The steps share state through fields: m_fgExport gates all Oracle work, m_fgZeigeLog collects
 * warnings and decides whether the log is shown, and VerbindungenSchliessen runs on every exit
 * path of Ausfuehren.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace syneVo
{
    /// <summary>
    /// Construct it with the path of the parameter database, optionally preset EinOraVerbStr and
    /// the progress controls, then call Ausfuehren; connections, log, parsed layers and statements
    /// live in fields between the steps.
    /// </summary>
    public class PrjExport
    {
        /// <summary>
        /// Oracle target connection; it is created fresh by each VerbindeOracle call and used for
        /// the probe queries, the DDL and the export statements.
        /// </summary>
        private SYVELIO.DB m_DBOra;
        /// <summary>
        /// Parameter database connection; VerbindeParameter reuses it when it is already set and
        /// open.
        /// </summary>
        private SYVELIO.DB m_DBPara;
        /// <summary>
        /// These flags decide whether VerbindungenSchliessen closes the matching connection;
        /// VerbindeParameter raises the parameter flag when it creates the connection itself.
        /// </summary>
        private bool m_fgOraSchliessen;
        private bool m_fgParaSchliessen;
        /// <summary>
        /// Full path of the timestamped log file in the temp folder; Ausfuehren opens it in Notepad
        /// at the end of a successful run when wanted.
        /// </summary>
        private string m_LogDatei;
        private SYVELIO.Log m_Log;
        /// <summary>
        /// Set to true by any failure or warning, such as a repeated column or entry; it is only
        /// read after a successful run.
        /// </summary>
        private bool m_fgZeigeLog;
        /// <summary>
        /// When true, the log is neither closed by VerbindungenSchliessen nor shown at the end; the
        /// constructor sets it to false.
        /// </summary>
        private bool m_fgExternesLog;
        /// <summary>
        /// Folder of the parameter database; Exportieren searches only its top level for *.prj
        /// files.
        /// </summary>
        private string m_ProjektOrdner;
        private bool m_fgSYVELIO;
        /// <summary>
        /// Stays false unless HoleParameter reads JA for LAYER_SACHINFO and also finds rows for
        /// m_Thema; it gates both the Oracle setup in Init and Exportieren.
        /// </summary>
        private bool m_fgExport;
        /// <summary>
        /// THEMA value whose rows in T_AllgemeinePara hold the Oracle connection string, user and
        /// password.
        /// </summary>
        private string m_Thema;
        /// <summary>
        /// OleDb provider part written by GibJetOleDbProvider; it forms the head of EinParaVerbStr.
        /// </summary>
        private string m_JetProvider;
        /// <summary>
        /// Rebuilt by each Exportieren call, in the order the columns were met in the files.
        /// </summary>
        private List<SachinfoLayer> m_Layer;
        /// <summary>
        /// Statements in the order they must run: both DELETEs first, then each layer INSERT
        /// followed by the INSERTs of its entries.
        /// </summary>
        private List<string> m_SQLs;

        /// <summary>
        /// If this is still blank when HoleParameter runs, it is built from the parameter rows; a
        /// value set before Ausfuehren is used unchanged.
        /// </summary>
        public string EinOraVerbStr { get; set; }
        /// <summary>
        /// Set by the constructor; a value assigned after construction but before Ausfuehren is the
        /// one VerbindeParameter connects with.
        /// </summary>
        public string EinParaVerbStr { get; set; }
        public ToolStripProgressBar EinToolStripProgressBar { get; set; }
        public ToolStripLabel EinToolStripLabel { get; set; }
        public ProgressBar EinProgressBar { get; set; }
        public Label EinTabellenLabel { get; set; }

        /// <summary>
        /// One [Spalte_n] block of a .prj file; its GUID is made at construction, so every run
        /// writes new IDs into ID_GUID and into ID_SPALTE of its entries.
        /// </summary>
        public class SachinfoLayer
        {
            public string m_Id;
            public string m_Sparte;
            /// <summary>
            /// Number taken from the block header; 0 means no header yet, and entry lines are not
            /// collected while it is 0.
            /// </summary>
            public int m_Spalte;
            public string m_Thema;
            public List<SachinfoLayerEintrag> m_Eintraege;
            public SachinfoLayer()
            {
                m_Id = System.Guid.NewGuid().ToString();
                m_Sparte = "";
                m_Spalte = 0;
                m_Thema = "";
                m_Eintraege = new List<SachinfoLayerEintrag>();
            }
        }

        /// <summary>
        /// One "key = description" line below a column whose number and Thema are known.
        /// </summary>
        public class SachinfoLayerEintrag
        {
            public string m_Id;
            public string m_Schluessel;
            public string m_Beschreibung;
            public SachinfoLayerEintrag()
            {
                m_Id = System.Guid.NewGuid().ToString();
                m_Schluessel = "";
                m_Beschreibung = "";
            }
        }

        /// <summary>
        /// ParaPfad is the full path of the Access file: it goes into the Jet connection string and
        /// its folder becomes the project folder; the log name carries the start time with
        /// two-digit fields from month to second.
        /// </summary>
        public PrjExport(string ParaPfad)
        {
            // LogDatei anlegen
            m_LogDatei = Path.Combine(
                            Path.GetTempPath(),
                            string.Format("OracleExport_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));

            // LOG anlegen
            m_Log = new SYVELIO.Log(m_LogDatei, SYVELIO.Log.Stufe.Debug);
            m_fgExternesLog = false;
            m_fgZeigeLog = false;

            m_Thema = "SPARTE_FACHSCHALEN_PARA";
            m_fgOraSchliessen = false;
            m_fgParaSchliessen = false;
            m_fgExport = false;

            // Ermittle OleDB Jet Provider
            SYVELIO.OleDbDienste.GibJetOleDbProvider(out m_JetProvider);
            EinParaVerbStr = string.Format("{0};Data Source={1};Persist Security Info=False;", m_JetProvider, ParaPfad);

            m_ProjektOrdner = Path.GetDirectoryName(ParaPfad);

            m_DBPara = null;

            // The marker file check runs once here and decides later whether the _SYVELIO Oracle
            // settings are used.
            m_fgSYVELIO = PruefeSYVELIO();
        }

        /// <summary>
        /// Returns false if Init fails, or if the export is on and Exportieren fails; on such a
        /// failure the log is opened in Notepad before the connections and the log are closed.
        /// </summary>
        public bool Ausfuehren()
        {
            if (!Init())
            {
                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, $"INIT fehlgeschlagen!"); }
                if (m_Log != null) { Process.Start("notepad.exe", m_Log.m_LogDateiPfad); }
                VerbindungenSchliessen();
                return false;
            }

            // With the export off, Init succeeded without touching Oracle, and the run ends here
            // as a success.
            if (m_fgExport && !Exportieren())
            {
                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, $"Exportieren fehlgeschlagen!"); }
                if (m_Log != null) { Process.Start("notepad.exe", m_Log.m_LogDateiPfad); }
                VerbindungenSchliessen();
                return false;
            }

            VerbindungenSchliessen();

            // LOG Ã¶ffnen, wenn gewuenscht
            if (m_Log != null && !string.IsNullOrWhiteSpace(m_LogDatei) && m_fgZeigeLog && !m_fgExternesLog)
            {
                Process.Start("notepad.exe", m_LogDatei);
            }
            return true;
        }

        /// <summary>
        /// Parameters must be read before Oracle is touched, because HoleParameter sets both
        /// m_fgExport and EinOraVerbStr; each failure marks the log for display and closes the
        /// connections before returning false.
        /// </summary>
        private bool Init()
        {
            if (m_Log != null) { m_Log.Eintrag($"START:\t--- PRJ EXPORT INIT ---"); }

            // Verb Parameter.mdb
            if (!VerbindeParameter())
            {
                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, $"Parameter.mdb konnte nicht geöffnet werden! Verbindungsstring: {EinParaVerbStr}"); }
                m_fgZeigeLog = true;
                VerbindungenSchliessen();
                return false;
            }

            // Parameter ermitteln
            if (!HoleParameter())
            {
                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, $"Parameter konnten nicht ermittelt werden!"); }
                m_fgZeigeLog = true;
                VerbindungenSchliessen();
                return false;
            }

            if (m_fgExport)
            {
                // Oracle verbinden
                if (!VerbindeOracle())
                {
                    // The password in the logged string is masked by a case-insensitive regex, so
                    // "User Id=a;Password=xyz" is logged as "User Id=a;Password=***".
                    if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, $"Verbindung mit Oracle konnte nicht hergestellt werden! Verbindungsstring: {System.Text.RegularExpressions.Regex.Replace(EinOraVerbStr, @"(Password=)[^;]+", "$1***", System.Text.RegularExpressions.RegexOptions.IgnoreCase)}"); }
                    m_fgZeigeLog = true;
                    VerbindungenSchliessen();
                    return false;
                }

                // Tabelle T_SACHINFO_LAYER anlegen
                if (!LegeTabelleLayerAn())
                {
                    if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, $"Tabelle T_SACHINFO_LAYER konnte nicht angelegt werden!"); }
                    m_fgZeigeLog = true;
                    VerbindungenSchliessen();
                    return false;
                }

                // Tabelle T_SACHINFO_LAYER_EINTRAG anlegen
                if (!LegeTabelleEintraegeAn())
                {
                    if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, $"Tabelle T_SACHINFO_LAYER_EINTRAG konnte nicht angelegt werden!"); }
                    m_fgZeigeLog = true;
                    VerbindungenSchliessen();
                    return false;
                }
            }

            if (m_Log != null) { m_Log.Eintrag($"ENDE:\t--- PRJ EXPORT INIT ---"); }
            return true;
        }

        /// <summary>
        /// Parses every .prj file into m_Layer, turns the layers into SQL and runs it; it needs
        /// Init to have connected Oracle first.
        /// </summary>
        private bool Exportieren()
        {
            if (m_Log != null) { m_Log.Eintrag($"START:\t--- PRJ EXPORT ---"); }

            Stopwatch sw = new Stopwatch();
            sw.Start();

            // Lade Prj Dateien
            string[] PrjDateien = Directory.GetFiles(m_ProjektOrdner, "*.prj", SearchOption.TopDirectoryOnly);

            // Lade Sachinformation in Liste
            m_Layer = new List<SachinfoLayer>();
            foreach (string Datei in PrjDateien)
            {
                FileInfo fi = new FileInfo(Datei);
                // Lines are decoded with Encoding.Default, the system's ANSI code page on .NET
                // Framework.
                StreamReader sr = new StreamReader(Datei, Encoding.Default);
                string Zeile = "";
                bool fgSachinformation = false;
                // The Sparte is the file name without its extension, e.g. "Wasser.prj" gives
                // "Wasser".
                string Sparte = fi.Name.Replace(fi.Extension, "");
                SachinfoLayer iLayer = null;
                while (!sr.EndOfStream)
                {
                    // Lines are trimmed before the checks, so indented comment lines starting with
                    // * are also skipped.
                    Zeile = sr.ReadLine();
                    if (string.IsNullOrEmpty(Zeile))
                        continue;
                    Zeile = Zeile.Trim();
                    if (Zeile.Length == 0)
                        continue;
                    // Kommentare Ã¼berspringen
                    if (Zeile[0] == '*')
                        continue;

                    // Once the marker is seen, the flag stays set to the end of the file, so every
                    // later line is treated as part of this section.
                    if (Zeile.Contains("[SACHINFORMATION]"))
                        fgSachinformation = true;

                    if (fgSachinformation)
                    {
                        // A header such as "[Spalte_3]" yields column 3; text that is not a
                        // number, such as "[Spalte_x]", makes Convert.ToInt32 throw a
                        // FormatException, which Exportieren does not catch.
                        if (Zeile.Contains("[Spalte_"))
                        {
                            // Zeile ist die neue Spalte

                            // Alte Spalte (ggf vorher) in die Liste schreiben
                            if (iLayer != null)
                            {
                                // A layer is appended only when the next header starts or the file
                                // ends, even if it received no Thema or no entries.
                                m_Layer.Add(iLayer);
                            }

                            // Neue Spalte anlegen
                            iLayer = new SachinfoLayer();
                            iLayer.m_Sparte = Sparte;
                            iLayer.m_Spalte = Convert.ToInt32(Zeile.Replace("[Spalte_", "").Replace("]", "").Trim());
                        }
                        else
                        {
                            // Zeile ist eine Eigenschaft oder Eintrag

                            if (Zeile.Contains("Thema ="))
                            {
                                // Zeile ist die Eigenschaft Thema
                                iLayer.m_Thema = Zeile.Replace("Thema =", "").Trim();
                            }
                            else if (iLayer != null && iLayer.m_Spalte != 0 && !string.IsNullOrWhiteSpace(iLayer.m_Thema))
                            {
                                // Spalte vorhanden, Thema ermittelt (und damit Spalte gÃ¼ltig)

                                // PrÃ¼fe, ob Spalte schon in Liste enthalten ist
                                bool fgEnthalten = false;
                                // Compared only with layers already finished in m_Layer; a
                                // repeated column gets no entries of its own, and a warning is
                                // logged for each of its lines.
                                foreach (SachinfoLayer il in m_Layer)
                                {
                                    if (il.m_Sparte == iLayer.m_Sparte && il.m_Spalte == iLayer.m_Spalte && il.m_Thema == iLayer.m_Thema)
                                    {
                                        fgEnthalten = true;
                                        if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Meldung, $"Diese Spalte existiert schon! Sparte: {iLayer.m_Sparte}, Spalte: {iLayer.m_Spalte}, Thema: {iLayer.m_Thema}"); }
                                        m_fgZeigeLog = true;
                                    }
                                }
                                // Inside a valid column, lines without "=" are ignored, and lines
                                // read between the header and its Thema line are dropped.
                                if (!fgEnthalten && Zeile.Contains("="))
                                {
                                    // Schluessel und Beschreibung spalten
                                    SachinfoLayerEintrag iEintrag = new SachinfoLayerEintrag();
                                    // Split breaks at every "=", so "A = x = y" gives key "A" and
                                    // description "x", and the text after the second "=" is lost.
                                    string[] parts = Zeile.Split('=');
                                    if (parts.Length == 1)
                                    {
                                        iEintrag.m_Beschreibung = parts[0].Trim();
                                    }
                                    else if (parts.Length > 1)
                                    {
                                        iEintrag.m_Schluessel = parts[0].Trim();
                                        iEintrag.m_Beschreibung = parts[1].Trim();
                                    }

                                    // PrÃ¼fe, ob dieser Eintrag schon in diese Spalte enthalten ist
                                    bool fgEnthaltenInSpalte = false;
                                    // Keys are compared exactly and only within the current
                                    // column; the first occurrence is kept and later ones are only
                                    // logged.
                                    foreach (SachinfoLayerEintrag iEint in iLayer.m_Eintraege)
                                    {
                                        if (iEint.m_Schluessel == iEintrag.m_Schluessel)
                                        {
                                            fgEnthaltenInSpalte = true;
                                            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Meldung, $"Dieser Eintrag existiert schon! Sparte: {iLayer.m_Sparte}, Spalte: {iLayer.m_Spalte}, Thema: {iLayer.m_Thema}, Schluessel: {iEintrag.m_Schluessel}"); }
                                            m_fgZeigeLog = true;
                                        }
                                    }
                                    // Wenn Eintrag noch nicht vorhanden, eintragen
                                    if (!fgEnthaltenInSpalte)
                                    {
                                        iLayer.m_Eintraege.Add(iEintrag);
                                    }
                                }
                            }
                        }
                    }
                }

                // Appends the last open column of the file, which no following header would flush.
                if (iLayer != null)
                    m_Layer.Add(iLayer);

                sr.Close();
            }

            // SQLs erzeugen
            m_SQLs = new List<string>();
            // Entries are deleted before layers because the entries table references the layers
            // table; together the two DELETEs replace the whole table content on each run.
            m_SQLs.Add($"DELETE FROM T_SACHINFO_LAYER_EINTRAG");
            m_SQLs.Add($"DELETE FROM T_SACHINFO_LAYER");
            foreach (SachinfoLayer iLayer in m_Layer)
            {
                // Values are written as literals with single quotes doubled, e.g. O'Brien becomes
                // 'O''Brien'; the column number goes in as a bare integer.
                m_SQLs.Add(
                    string.Format("INSERT INTO T_SACHINFO_LAYER (ID_GUID,SPARTE,SPALTE,THEMA) VALUES({0},{1},{2},{3})",
                    "'" + iLayer.m_Id + "'",
                    "'" + iLayer.m_Sparte.Replace("'", "''") + "'",
                    iLayer.m_Spalte,
                    "'" + iLayer.m_Thema.Replace("'", "''") + "'")
                    );
                foreach (SachinfoLayerEintrag iEintrag in iLayer.m_Eintraege)
                {
                    // ID_SPALTE takes the parent layer's GUID, which links each entry to the layer
                    // row inserted just before it.
                    m_SQLs.Add(
                        string.Format("INSERT INTO T_SACHINFO_LAYER_EINTRAG (ID_GUID,ID_SPALTE,SCHLUESSEL,BESCHREIBUNG) VALUES({0},{1},{2},{3})",
                        "'" + iEintrag.m_Id + "'",
                        "'" + iLayer.m_Id + "'",
                        "'" + iEintrag.m_Schluessel.Replace("'", "''") + "'",
                        "'" + iEintrag.m_Beschreibung.Replace("'", "''") + "'")
                        );
                }
            }

            // SQLs ausfÃ¼hren
            if (!SQLsAusfuehren())
            {
                sw.Stop();
                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, $"SQLs ausfuehren fehlgeschlagen!"); }
                m_fgZeigeLog = true;
                VerbindungenSchliessen();
                return false;
            }

            sw.Stop();
            if (m_Log != null) { m_Log.Eintrag($"ENDE:\t--- PRJ EXPORT ---"); }

            // Hiding the bar and showing the duration both depend only on a ToolStrip progress bar
            // having been supplied; 2345 ms shows as 2.3, or 2,3 under a German culture.
            if (EinToolStripProgressBar != null)
                EinToolStripProgressBar.Visible = false;

            if (EinToolStripProgressBar != null)
                MessageBox.Show($"Dauer: {sw.ElapsedMilliseconds / 1000.0:0.0} Sekunden", "Prj-Export nach Oracle", MessageBoxButtons.OK, MessageBoxIcon.Information);

            return true;
        }

        /// <summary>
        /// An existing connection is reused only while it is open. Otherwise a new one is created
        /// and marked for closing, and its error messages are switched off during the connect and
        /// back on after a normal return.
        /// </summary>
        private bool VerbindeParameter()
        {
            if (m_DBPara != null)
            {
                if (m_DBPara.Verbindung.State != ConnectionState.Open)
                    return false;
                return true;
            }

            m_DBPara = new SYVELIO.DB();
            m_fgParaSchliessen = true;
            try
            {
                m_DBPara.FehlerMeldungAusgeben = false;
                if (!m_DBPara.Verbinden(EinParaVerbStr))
                {
                    m_DBPara.FehlerMeldungAusgeben = true;
                    return false;
                }
                m_DBPara.FehlerMeldungAusgeben = true;
                if (m_DBPara.Verbindung.State != ConnectionState.Open)
                    return false;
            }
            catch (System.Exception ex)
            {
                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("Beim Verbinden mit der Parameter.mdb ist eine Ausnahme aufgetreten:\r\n\r\n{0}\r\n", ex.ToString())); }
                return false;
            }

            return true;
        }

        /// <summary>
        /// A missing LAYER_SACHINFO row counts as "no export" and still returns true. Only the
        /// first row is read, and it switches the export on when its trimmed value equals JA in any
        /// case, so " ja " counts and "Yes" does not.
        /// </summary>
        private bool HoleParameter()
        {
            // PrÃ¼fen ob Spartenlayer ermittelt wird
            string SQL = string.Format("SELECT PARAMETERWERT FROM `T_AllgemeinePara` WHERE THEMA = 'SYSTEM' AND PARAMETERNAME = 'LAYER_SACHINFO'");
            if (!m_DBPara.SQLAbfrage(SQL))
            {
                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("SQL-Abfrage konnte nicht ausgefuehrt werden! SQL:\r\n\r\n{0}\r\n", SQL.Trim())); }

                // Reader schlieÃŸen
                if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                    m_DBPara.Reader.Close();

                return false;
            }
            if (!m_DBPara.Reader.HasRows)
            {
                // Parameter nicht vorhanden, interpretieren als 'NEIN', kein weiteres Vorgehen

                // Reader schlieÃŸen
                if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                    m_DBPara.Reader.Close();

                return true;
            }

            if (m_DBPara.Reader.Read() && m_DBPara.Reader["PARAMETERWERT"].ToString().Trim().ToUpper() == "JA")
            {
                m_fgExport = true;
            }

            // Reader schlieÃŸen
            if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                m_DBPara.Reader.Close();

            // A theme without rows turns the export back off with a warning but still returns
            // true, so Init skips all Oracle steps.
            if (m_fgExport)
            {
                // Oracle-Verbindungsstring holen
                SQL = string.Format($"SELECT * FROM `T_AllgemeinePara` WHERE THEMA = '{m_Thema}'");
                if (!m_DBPara.SQLAbfrage(SQL))
                {
                    if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("SQL-Abfrage konnte nicht ausgefuehrt werden! SQL:\r\n\r\n{0}\r\n", SQL.Trim())); }

                    // Reader schlieÃŸen
                    if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                        m_DBPara.Reader.Close();

                    return false;
                }
                if (!m_DBPara.Reader.HasRows)
                {
                    if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Meldung, string.Format("SQL-Abfrage liefert keine Zeilen! SQL:\r\n\r\n{0}\r\n", SQL.Trim())); }
                    m_fgZeigeLog = true;
                    m_fgExport = false;

                    // Reader schlieÃŸen
                    if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                        m_DBPara.Reader.Close();

                    return true;
                }

                string VerbindungsstringDefault = "";
                string BenutzerDefault = "";
                string PasswortDefault = "";
                string VerbindungsstringSYVELIO = "";
                string BenutzerSYVELIO = "";
                string PasswortSYVELIO = "";

                string pn = "";
                string pw = "";
                // Unknown parameter names are ignored; if a name appears in several rows, the last
                // row read wins.
                while (m_DBPara.Reader.Read())
                {
                    pn = m_DBPara.Reader["PARAMETERNAME"].ToString();
                    pw = m_DBPara.Reader["PARAMETERWERT"].ToString();
                    if (pn == "ORACLE-VERBINDUNGSSTRING")
                        VerbindungsstringDefault = pw;
                    else if (pn == "ORACLE-VERBINDUNGSSTRING_SYVELIO")
                        VerbindungsstringSYVELIO = pw;
                    else if (pn == "ORACLE-BENUTZER")
                        BenutzerDefault = pw;
                    else if (pn == "ORACLE-BENUTZER_SYVELIO")
                        BenutzerSYVELIO = pw;
                    else if (pn == "ORACLE-PASSWORT")
                        PasswortDefault = pw;
                    else if (pn == "ORACLE-PASSWORT_SYVELIO")
                        PasswortSYVELIO = pw;
                }

                // Reader schlieÃŸen
                if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                    m_DBPara.Reader.Close();

                // A connection string set by the caller beforehand is kept. Otherwise each of the
                // three parts uses its _SYVELIO value only when PruefeSYVELIO found a marker file and that
                // value is not blank; each part falls back to its default on its own.
                if (string.IsNullOrWhiteSpace(EinOraVerbStr))
                    EinOraVerbStr = string.Format("{0};User Id={1};Password={2}", !string.IsNullOrWhiteSpace(VerbindungsstringSYVELIO) && m_fgSYVELIO ? VerbindungsstringSYVELIO : VerbindungsstringDefault, !string.IsNullOrWhiteSpace(BenutzerSYVELIO) && m_fgSYVELIO ? BenutzerSYVELIO : BenutzerDefault, !string.IsNullOrWhiteSpace(PasswortSYVELIO) && m_fgSYVELIO ? PasswortSYVELIO : PasswortDefault);
            }

            return true;
        }

        private bool VerbindeOracleNeu()
        {
            return true;
        }

        /// <summary>
        /// The result of Verbinden is not used; success is judged only by whether the connection
        /// ended up open, and any exception is logged and returned as false.
        /// </summary>
        private bool VerbindeOracle()
        {
            m_DBOra = new SYVELIO.DB();
            m_DBOra.FehlerMeldungAusgeben = false;
            try
            {
                m_DBOra.Verbinden(EinOraVerbStr);
                if (m_DBOra.Verbindung.State != ConnectionState.Open)
                    return false;
            }
            catch (System.Exception ex)
            {
                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("Beim Verbinden mit Oracle ist eine Ausnahme aufgetreten:\r\n\r\n{0}\r\n", ex.ToString())); }
                return false;
            }
            return true;
        }

        /// <summary>
        /// The probe query returns no rows but fails when the table is missing, and any failure of
        /// it leads to the create branch. Every DDL statement is tried even after an earlier one
        /// fails, and the result is false if any of them failed.
        /// </summary>
        private bool LegeTabelleLayerAn()
        {
            bool fgErfolgreich = true;

            // PrÃ¼fen, ob Tabellen OK
            string SQL = string.Format("SELECT 1 FROM T_SACHINFO_LAYER WHERE 1 = 2");
            if (!m_DBOra.SQLAbfrage(SQL))
            {
                // Es fehlt eine Tabelle

                // Reader schlieÃŸen
                if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                    m_DBPara.Reader.Close();

                m_DBOra.TransaktionBeginnen();


                if (!m_DBOra.SQLAktion("CREATE TABLE \"T_SACHINFO_LAYER\" (\"ID_GUID\" VARCHAR2(50 BYTE) DEFAULT RAWTOHEX(SYS_GUID()),\"SPARTE\" VARCHAR2(255 BYTE),\"SPALTE\" NUMBER(*, 0),\"THEMA\" VARCHAR2(255 BYTE))"))
                    fgErfolgreich = false;

                // The unique index on SPARTE, SPALTE and THEMA matches the repeat check for
                // columns in Exportieren.
                if (!m_DBOra.SQLAktion("CREATE UNIQUE INDEX \"I_SACHINFO_LAYER\" ON \"T_SACHINFO_LAYER\" (\"SPARTE\", \"SPALTE\", \"THEMA\")"))
                    fgErfolgreich = false;

                // The primary key index is created before the constraint so that USING INDEX can
                // take it over.
                if (!m_DBOra.SQLAktion("CREATE UNIQUE INDEX \"PK_SACHINFO_LAYER\" ON \"T_SACHINFO_LAYER\" (\"ID_GUID\")"))
                    fgErfolgreich = false;

                if (!m_DBOra.SQLAktion("ALTER TABLE \"T_SACHINFO_LAYER\" ADD CONSTRAINT \"PK_SACHINFO_LAYER\" PRIMARY KEY (\"ID_GUID\") USING INDEX ENABLE"))
                    fgErfolgreich = false;

                if (!m_DBOra.SQLAktion("ALTER TABLE \"T_SACHINFO_LAYER\" MODIFY (\"THEMA\" NOT NULL ENABLE)"))
                    fgErfolgreich = false;

                if (!m_DBOra.SQLAktion("ALTER TABLE \"T_SACHINFO_LAYER\" MODIFY (\"SPALTE\" NOT NULL ENABLE)"))
                    fgErfolgreich = false;

                if (!m_DBOra.SQLAktion("ALTER TABLE \"T_SACHINFO_LAYER\" MODIFY (\"SPARTE\" NOT NULL ENABLE)"))
                    fgErfolgreich = false;

                if (!m_DBOra.SQLAktion("ALTER TABLE \"T_SACHINFO_LAYER\" MODIFY (\"ID_GUID\" NOT NULL ENABLE)"))
                    fgErfolgreich = false;

                if (fgErfolgreich)
                    m_DBOra.TransaktionBeenden();
                else
                    m_DBOra.TransaktionAbbrechen();
            }
            else
            {

                // Reader schlieÃŸen
                if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                    m_DBPara.Reader.Close();
            }

            return fgErfolgreich;
        }

        /// <summary>
        /// Same probe-then-create pattern as LegeTabelleLayerAn. It must run after that method,
        /// because the foreign key added at the end references T_SACHINFO_LAYER.
        /// </summary>
        private bool LegeTabelleEintraegeAn()
        {
            bool fgErfolgreich = true;

            // PrÃ¼fen, ob Tabellen OK
            string SQL = string.Format("SELECT 1 FROM T_SACHINFO_LAYER_EINTRAG WHERE 1 = 2");
            if (!m_DBOra.SQLAbfrage(SQL))
            {
                // Es fehlt eine Tabelle

                // Reader schlieÃŸen
                if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                    m_DBPara.Reader.Close();

                m_DBOra.TransaktionBeginnen();


                if (!m_DBOra.SQLAktion("CREATE TABLE \"T_SACHINFO_LAYER_EINTRAG\" (\"ID_GUID\" VARCHAR2(50 BYTE) DEFAULT RAWTOHEX(SYS_GUID()),\"ID_SPALTE\" VARCHAR2(50 BYTE),\"SCHLUESSEL\" VARCHAR2(1 BYTE),\"BESCHREIBUNG\" VARCHAR2(255 BYTE))"))
                    fgErfolgreich = false;

                // Unique per column and key, matching the repeat check for entries in Exportieren.
                if (!m_DBOra.SQLAktion("CREATE UNIQUE INDEX \"I_SACHINFO_LAYER_EINTRAG\" ON \"T_SACHINFO_LAYER_EINTRAG\" (\"ID_SPALTE\", \"SCHLUESSEL\")"))
                    fgErfolgreich = false;

                if (!m_DBOra.SQLAktion("CREATE UNIQUE INDEX \"PK_SACHINFO_LAYER_EINTRAG\" ON \"T_SACHINFO_LAYER_EINTRAG\" (\"ID_GUID\")"))
                    fgErfolgreich = false;

                if (!m_DBOra.SQLAktion("ALTER TABLE \"T_SACHINFO_LAYER_EINTRAG\" ADD CONSTRAINT \"PK_SACHINFO_LAYER_EINTRAG\" PRIMARY KEY (\"ID_GUID\") USING INDEX ENABLE"))
                    fgErfolgreich = false;

                if (!m_DBOra.SQLAktion("ALTER TABLE \"T_SACHINFO_LAYER_EINTRAG\" MODIFY (\"SCHLUESSEL\" NOT NULL ENABLE)"))
                    fgErfolgreich = false;

                if (!m_DBOra.SQLAktion("ALTER TABLE \"T_SACHINFO_LAYER_EINTRAG\" MODIFY (\"ID_GUID\" NOT NULL ENABLE)"))
                    fgErfolgreich = false;

                // With ON DELETE CASCADE, deleting a layer row also removes its entry rows.
                if (!m_DBOra.SQLAktion("ALTER TABLE \"T_SACHINFO_LAYER_EINTRAG\" ADD CONSTRAINT \"FK_SACHINFO_LAYER_EINTRAG\" FOREIGN KEY (\"ID_SPALTE\") REFERENCES \"T_SACHINFO_LAYER\" (\"ID_GUID\") ON DELETE CASCADE ENABLE"))
                    fgErfolgreich = false;

                if (fgErfolgreich)
                    m_DBOra.TransaktionBeenden();
                else
                    m_DBOra.TransaktionAbbrechen();
            }
            else
            {
                // Reader schlieÃŸen
                if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                    m_DBPara.Reader.Close();
            }

            return fgErfolgreich;
        }

        /// <summary>
        /// Each supplied bar is shown and reset to a range from 0 to AnzahlSchritte; a bar left
        /// null is skipped.
        /// </summary>
        private void FortschrittInit(int AnzahlSchritte)
        {
            if (EinToolStripProgressBar != null)
            {
                EinToolStripProgressBar.Visible = true;
                EinToolStripProgressBar.Minimum = 0;
                EinToolStripProgressBar.Maximum = AnzahlSchritte;
                EinToolStripProgressBar.Value = 0;
            }

            if (EinProgressBar != null)
            {
                EinProgressBar.Visible = true;
                EinProgressBar.Minimum = 0;
                EinProgressBar.Maximum = AnzahlSchritte;
                EinProgressBar.Value = 0;
            }
        }

        /// <summary>
        /// Intended for one call per step counted in FortschrittInit. Raising Value above Maximum
        /// makes the WinForms setter throw ArgumentOutOfRangeException.
        /// </summary>
        private void FortschrittSetzen(string Text)
        {
            // TabellenLabel setzen
            if (EinTabellenLabel != null)
                EinTabellenLabel.Text = Text;

            // LabelFortschritt setzen
            if (EinToolStripLabel != null)
                EinToolStripLabel.Text = Text;

            // Lets the UI repaint the new label text while the long-running work continues on the
            // same thread.
            Application.DoEvents();

            // ToolStrip ProgressBar anpassen
            if (EinToolStripProgressBar != null)
                EinToolStripProgressBar.Value++;

            // Fortschrittsbalken anpassen
            if (EinProgressBar != null)
                EinProgressBar.Value++;
        }

        /// <summary>
        /// Returns true when either of two fixed marker files exists; the constructor calls it
        /// once.
        /// </summary>
        private bool PruefeSYVELIO()
        {
            if (File.Exists($@"X:\Musterportal\_Verwaltung\[-Musterportal Identifikation Musterfirma-].txt") || File.Exists($@"X:\Musterfirma\Musterportal\Verwaltung\[-Musterportal Identifikation Musterfirma-].txt"))
                return true;
            return false;
        }

        /// <summary>
        /// Needs m_SQLs built and m_DBOra connected. It stops at the first failing statement and
        /// logs that statement before aborting; otherwise it ends the transaction after the last
        /// one.
        /// </summary>
        private bool SQLsAusfuehren()
        {
            m_DBOra.TransaktionBeginnen();
            foreach (string SQL in m_SQLs)
            {
                if (!m_DBOra.SQLAktion(SQL))
                {
                    if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, string.Format("Fehler bei SQL!\r\n\r\n{0}\r\n", SQL)); }
                    m_DBOra.TransaktionAbbrechen();
                    return false;
                }
            }
            m_DBOra.TransaktionBeenden();

            return true;
        }

        /// <summary>
        /// The log is closed unless it is external, and each connection is closed only when its
        /// flag is set and the object exists; Init failures reach this method twice, once in Init
        /// and once in Ausfuehren.
        /// </summary>
        private void VerbindungenSchliessen()
        {
            // LOG schliessen
            if (m_Log != null && !m_fgExternesLog)
                m_Log.Schliessen();

            // OracleVerbindung schlieÃŸen
            if (m_fgOraSchliessen && m_DBOra != null)
                m_DBOra.Schliessen();

            // DBParaVerbindung schlieÃŸen
            if (m_fgParaSchliessen && m_DBPara != null)
                m_DBPara.Schliessen();
        }
    }
}
