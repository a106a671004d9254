/*
 * Moves documents from old to new path strings for the one selected configuration row. It reads
 * old/new path pairs through a configured data source and finds documents in a separate Jet
 * document database whose UDVBezeichnerPfad starts with each old path. It rewrites those paths,
 * optionally date-stamps the source rows, and stores the update and rollback scripts plus the log
 * as a protocol row. Ausfuehren drives UmbuchungDurchfuehren, which calls HoleUmbuchung,
 * HoleDaten, ErzeugeSQLs, both executors and ProtokollSchreiben in that order, passing results
 * through one Umbuchung object. The parameter connection, the log and the progress controls are
 * shared by all steps.
 */
namespace QuataNia
{
    using System;
    using System.Collections.Generic;
    using System.Data.OleDb;
    using System.Data.SqlClient;
    using System.Diagnostics;
    using System.IO;
    using System.Windows.Forms;
    using syneVo;
    using DBFactory = syneVo.DBFactory;
    using SYVELIO;
    using System.Configuration;
    using System.Reflection;
    using StringVerschluesselung;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Holds the state of one run. Ausfuehren closes the parameter connection opened by the
    /// constructor on each of its paths, and no method reopens it, so each run needs a new
    /// instance.
    /// </summary>
    public class BezeichnerpfadeUmbuchen
    {
        /***** Variablen *****************************************************/
        public class Umbuchung
        {
            /// <summary>
            /// Carries everything one rebooking needs from HoleUmbuchung through
            /// ProtokollSchreiben. IdGuid is the key of the T_Vwg_Bezeichnerpfade row and of the
            /// protocol rows written for it.
            /// </summary>
            public string IdGuid = "";
            /// <summary>
            /// UDVTabelle holds the Id that is looked up in T_Sachdaten_Tabellen. Tabelle,
            /// Datenquelle, SQL and Schluesselfeld come from that second row.
            /// </summary>
            public string UDVTabelle = "";
            public string Tabelle = "";
            public string Datenquelle = "";
            public string Schluesselfeld = "";
            public string SQL = "";
            /// <summary>
            /// The check source and the check query are optional. Only when both are non-blank does
            /// HoleDaten fill BezeichnerpfadePruefung from the first column of the query.
            /// </summary>
            public string PruefungDatenquelle = "";
            public string PruefungSQL = "";

            /// <summary>
            /// Set by HoleDaten from the column names of the main query, compared
            /// case-insensitively. The old and new path columns are required, while the key and
            /// date columns together switch on date stamping of the source rows.
            /// </summary>
            public bool fgSchluesselfeldGefunden;
            public bool fgBezeichnerpfadAltGefunden;
            public bool fgBezeichnerpfadNeuGefunden;
            public bool fgDatumsfeldGefunden;
            /// <summary>
            /// Starts true and is cleared only when the user declines the confirmation.
            /// UmbuchungDurchfuehren then skips execution but still returns true.
            /// </summary>
            public bool fgUmbuchungDurchfuehren = true;

            /// <summary>
            /// Sum of document matches over all paths. It sizes the progress bar in ErzeugeSQLs and
            /// appears in the confirmation text.
            /// </summary>
            public int AnzahlDokumenteInsgesamt;

            public List<Bezeichnerpfad> Bezeichnerpfade;
            public List<string> BezeichnerpfadePruefung;

            /// <summary>
            /// SQLs holds the date-stamping statements for the data source. UpdateSQLs and
            /// SQLsRollback hold one document statement each per document, in matching order.
            /// </summary>
            public List<string> SQLs;
            public List<string> UpdateSQLs;
            public List<string> SQLsRollback;

            /// <summary>
            /// Semicolon-terminated, newline-separated copies of the document statements. They are
            /// written to the debug files and stored in the protocol row; the date-stamping
            /// statements are not included.
            /// </summary>
            public string UpdateSQLsGesamt = "";
            public string RollbackSQLsGesamt = "";

            public Umbuchung(string Id)
            {
                IdGuid = Id;
                Bezeichnerpfade = new List<Bezeichnerpfad>();
                BezeichnerpfadePruefung = new List<string>();
                SQLs = new List<string>();
                UpdateSQLs = new List<string>();
                SQLsRollback = new List<string>();
            }
        }

        public class Bezeichnerpfad
        {
            /// <summary>
            /// Documents found for this pair by HoleDaten, each with its stored path and its
            /// rewritten path.
            /// </summary>
            public List<DokuEintrag> DokuEintraege;
            /// <summary>
            /// Key value of the source row. It is read only when both the key column and the date
            /// column exist, which is also the only case in which ErzeugeSQLs uses it.
            /// </summary>
            public string IdDatensatz = "";
            /// <summary>
            /// Alt and Neu are trimmed values from BEZEICHNERPFAD_ALT and BEZEICHNERPFAD_NEU. Alt
            /// is normalized before the search, while Neu is inserted exactly as given.
            /// </summary>
            public string Alt = "";
            public string Neu = "";

            public Bezeichnerpfad()
            {
                DokuEintraege = new List<DokuEintrag>();
            }
        }

        public class DokuEintrag
        {
            /// <summary>
            /// Id is DokuId as text and is written unquoted into the statements. The two paths are
            /// the stored value and the value after replacing the normalized old path; together
            /// they yield the update and the rollback statement.
            /// </summary>
            public string Id = "";
            public string BezeichnerpfadAlt = "";
            public string BezeichnerpfadNeu = "";
        }
        /***** Variablen *****************************************************/
        private FormHaupt m_FormHaupt;
        /// <summary>
        /// Set by the constructor when an identification file exists. It makes GibParAllg and
        /// DatenQuelleVerbinden prefer names with the _SYVELIO suffix.
        /// </summary>
        private bool m_fgSYVELIO;
        private string m_LogDatei;
        private Log m_Log;
        /// <summary>
        /// m_fgZeigeLog requests Notepad after the run when errors or warnings occurred.
        /// m_fgLogAngezeigt keeps OeffneLog from opening the log a second time.
        /// </summary>
        private bool m_fgZeigeLog;
        private bool m_fgLogAngezeigt;
        private string m_UpdateSQLsDatei;
        private string m_RollbackSQLsDatei;
        /// <summary>
        /// Selected grid rows and the index of the IdGuid column, both captured by Ausfuehren
        /// before any rebooking starts.
        /// </summary>
        private DataGridViewSelectedRowCollection m_zeilen;
        private int m_iSpalteId;
        /// <summary>
        /// Parameter database connection, opened once in the constructor with the main form's
        /// connection string. All configuration, parameter and protocol queries go through it.
        /// </summary>
        private DB m_DBPara;
        private string m_MDBParaPfad;
        /// <summary>
        /// Connection to the document database opened by VerbindeDokuDB. Its path and document
        /// folder are resolved against the folder of m_MDBParaPfad when they are not absolute.
        /// </summary>
        private DB m_DBDoku;
        private string m_DokuVwgMdb;
        private string m_DokuVwgOrdner;
        /// <summary>
        /// Connection to the most recently connected data source, replaced on each
        /// DatenQuelleVerbinden call. After HoleDaten it points at the main data source that
        /// SQLsAusfuehren updates.
        /// </summary>
        private DBFactory m_DB;
        private DBMS m_DBMS;
        private bool m_fgFehlerAufgetreten;
        private bool m_fgWarnungenAufgetreten;
        /// <summary>
        /// When m_fgDebug is set, the main query and each path pair are logged and the statement
        /// files are written and opened. When m_fgExtern is set, the confirmation dialog is
        /// skipped.
        /// </summary>
        private bool m_fgDebug;
        private bool m_fgExtern;

        //Für Postgres und SQL-Server
        private string m_JetProvider = "";
        /// <summary>
        /// Set by DatenQuelleVerbinden to an alias text for Postgres and SQL Server and to empty
        /// for any other DBMS.
        /// </summary>
        private string m_SubSQLAlias = "";
        private string m_DatenQuellenName = "";
        /***** Eigenschaften *************************************************/

        public ToolStripProgressBar EinToolStripProgressBar
        {
            // Optional progress controls; every use checks for null. Ausfuehren wires the tool
            // strip bar and label of the main form, while EinProgressBar and EinTabellenLabel stay
            // null unless a caller sets them.
            get;

            set;
        }

        public ToolStripLabel EinToolStripLabel
        {
            get;

            set;
        }

        public ProgressBar EinProgressBar
        {
            get;

            set;
        }

        public Label EinTabellenLabel
        {
            get;

            set;
        }

        /***** Methoden ******************************************************/
        public BezeichnerpfadeUmbuchen(FormHaupt frmHaupt)
        {
            //Wenn es die Datei SYVELIO-Identifikation gibt, liegt eine SYVELIO-Installation vor
            //Übergangslösung
            m_fgSYVELIO = false;
            // The presence of either identification file switches on SYVELIO mode, which changes
            // how parameter and data source names are looked up.
            if (File.Exists(@"X:\CyraRia\_Verwaltung\[-CyraRia Identifikation SYVELIO-].txt") ||
                File.Exists(@"X:\SYVELIO Systemhaus\CyraRia\Verwaltung\[-CyraRia Identifikation SYVELIO-].txt"))
            {
                m_fgSYVELIO = true;
            }

            m_FormHaupt = frmHaupt;

            //Für Postgres und SQLServer...
            OleDbDienste.GibJetOleDbProvider(out m_JetProvider);

            // The timestamp uses year-month-day_hour-minute-second with two-digit parts, so the
            // log, update and rollback files of one instance share one suffix and sort by time.
            // m_JetProvider, filled just above, is the provider text placed into Jet connection
            // strings.
            string sDatum = string.Format("{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}", DateTime.Now.Year, DateTime.Now.Month,
                DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
            m_LogDatei = Path.Combine(Path.GetTempPath(), string.Format("BezeichnerpfadeUmbuchen_{0}.log", sDatum));
            m_Log = new Log(m_LogDatei, Log.Stufe.Normal);
            m_fgZeigeLog = false;
            m_fgLogAngezeigt = false;

            EinToolStripProgressBar = null;
            EinToolStripLabel = null;
            EinProgressBar = null;
            EinTabellenLabel = null;

            m_UpdateSQLsDatei = Path.Combine(Path.GetTempPath(), string.Format("BezeichnerpfadeUmbuchen_UpdateSQLs_{0}.txt", sDatum));
            m_RollbackSQLsDatei = Path.Combine(Path.GetTempPath(), string.Format("BezeichnerpfadeUmbuchen_RollbackSQLs_{0}.txt", sDatum));

            m_fgFehlerAufgetreten = false;
            m_fgWarnungenAufgetreten = false;

            // This is its own DB object that reuses the main form's connection string. Schliessen
            // closes it at the end of every Ausfuehren call.
            m_DBPara = new DB();
            m_DBPara.VerbindungsString = m_FormHaupt.m_DBPara.VerbindungsString;
            m_DBPara.Verbinden(m_DBPara.VerbindungsString);
            m_MDBParaPfad = m_FormHaupt.m_MDBParaPfad;
        }

        /// <summary>
        /// Validates the mode, the selection and the IdGuid column, then runs the rebooking for the
        /// selected row, closes all connections, shows the log if needed and reports the outcome.
        /// Returns false on selection problems or errors. Returns true otherwise, including when
        /// not in write mode or when the user declined.
        /// </summary>
        public bool Ausfuehren()
        {
            if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
            {
                MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                Schliessen();
                return true;
            }

            m_zeilen = m_FormHaupt.m_DataGrid.SelectedRows;
            // Exactly one row is required, so the loop below always handles a single rebooking.
            if (m_zeilen.Count != 1)
            {
                MeldungsFenster.Zeigen("Bitte wählen Sie genau einen Datensatz!");
                Schliessen();
                return false;
            }

            // A result of -1 signals that the column is missing, which the check below relies on.
            m_iSpalteId = Sonderfunktionen.SpaltenIndex(m_FormHaupt, "IdGuid", true);
            if (m_iSpalteId == -1)
            {
                MeldungsFenster.Zeigen("kann Spalte 'IdGuid' nicht finden!");
                Schliessen();
                return false;
            }

            // Progress for this run goes to the main form's tool strip controls. They are hidden
            // and cleared again after Schliessen.
            m_FormHaupt.lbProgressBar.Text = "";
            m_FormHaupt.lbProgressBar.Visible = true;
            EinToolStripProgressBar = m_FormHaupt.pbSQLite;
            EinToolStripLabel = m_FormHaupt.lbProgressBar;

            // Stays true unless a rebooking was skipped by the user. Errors are tracked separately
            // in m_fgFehlerAufgetreten.
            bool fgAlleUmbenannt = true;

            using (WarteMausZeiger wm = new WarteMausZeiger(m_FormHaupt))
            {
                foreach (DataGridViewRow zeile in m_zeilen)
                {
                    // The IdGuid cell value becomes the key for every configuration and protocol
                    // query of this rebooking.
                    Umbuchung umbuchung = new Umbuchung(zeile.Cells[m_iSpalteId].Value.ToString());
                    if (!UmbuchungDurchfuehren(umbuchung))
                    {
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Umbuchen der Daten!"));
                        }

                        m_fgFehlerAufgetreten = true;
                        // Stops at the first failure. This loop rolls nothing back itself; only
                        // the executors abort their own transactions.
                        break;
                    }
                    else if (!umbuchung.fgUmbuchungDurchfuehren)
                    {
                        fgAlleUmbenannt = false;
                    }

                }

                // Warnings also open the log, for example a new path that was missing from the
                // check list.
                if (m_fgFehlerAufgetreten || m_fgWarnungenAufgetreten)
                {
                    m_fgZeigeLog = true;
                }

                // Schliessen closes every connection and the log first, so OeffneLog opens a log
                // file that is no longer being written.
                Schliessen();
                OeffneLog();

                if (EinToolStripProgressBar != null)
                {
                    EinToolStripProgressBar.Visible = false;
                }
                if (EinToolStripLabel != null)
                {
                    EinToolStripLabel.Text = "";
                    EinToolStripLabel.Visible = false;
                }
            }

            if (m_fgFehlerAufgetreten)
            {
                MeldungsFenster.Zeigen("Fehler beim Ausführen der Umbuchungen!");
                return false;
            }
            else if (fgAlleUmbenannt)
            {
                MeldungsFenster.Zeigen("Umbuchungen durchgeführt.");
            }
            else if (m_zeilen.Count == 1)
            {
                // With exactly one selected row, a skipped rebooking can only come from the user
                // answering No.
                MeldungsFenster.Zeigen("Abbruch durch Benutzer.");
            }
            else
            {
                MeldungsFenster.Zeigen("Es wurden nicht alle Umbuchungen durchgeführt.");
            }

            // Reloads the grid so that changed data becomes visible. This line is not reached
            // after an error.
            m_FormHaupt.cmTabelleNeuLaden(null, null);
            return true;
        }

        /// <summary>
        /// Runs the steps of one rebooking in a fixed order, where each step needs fields filled by
        /// the ones before it. HoleUmbuchung sets the source and query, HoleDaten builds the paths
        /// and documents, and ErzeugeSQLs builds the statements. Returns false at the first failing
        /// step, and true when finished or declined.
        /// </summary>
        private bool UmbuchungDurchfuehren(Umbuchung umbuchung)
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("  ------\t--------------------------"));
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("  START:\t- UMBUCHUNG DURCHFUEHREN -"));
            }

            if (!HoleUmbuchung(umbuchung))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ermitteln der Umbuchung!"));
                }
                return false;
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  UDV Tabelle: {0}", umbuchung.UDVTabelle));
            }

            // Besides collecting data, HoleDaten leaves m_DB connected to the main data source and
            // opens m_DBDoku; the executors below use both connections.
            if (!HoleDaten(umbuchung))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ermitteln der Daten!"));
                }
                return false;
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  Anzahl umzubuchende Bezeichnerpfade: {0}", umbuchung.Bezeichnerpfade.Count.ToString()));
            }
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  Anzahl umzubuchende Dokumente insgesamt: {0}", umbuchung.AnzahlDokumenteInsgesamt.ToString()));
            }

            if (!ErzeugeSQLs(umbuchung))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Erzeugen der SQLs!"));
                }
                return false;
            }

            if (m_fgDebug)
            {
                if (!SQLsAusgeben(umbuchung))
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ausgeben der SQLs!"));
                    }
                    return false;
                }
            }

            // The text reads "wird 1 Dokument" for one match and, for example, "werden 5
            // Dokumente" for five. Zero matches still ask, with 0 Dokumente. Yes is the default
            // button.
            if (!m_fgExtern)
            {
                if (MessageBox.Show(
                    string.Format("Es {0} umgebucht.\r\n\r\nWollen Sie dies wirklich tun?", 
                        (umbuchung.AnzahlDokumenteInsgesamt == 1) ? 
                        "wird 1 Dokument" : string.Format("werden {0} Dokumente", umbuchung.AnzahlDokumenteInsgesamt)), 
                    "Dokumente umbuchen", 
                    MessageBoxButtons.YesNo, 
                    MessageBoxIcon.Exclamation, 
                    MessageBoxDefaultButton.Button1) == DialogResult.No)
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  Abbruch durch Benutzer."));
                    }

                    umbuchung.fgUmbuchungDurchfuehren = false;
                }
            }

            if (umbuchung.fgUmbuchungDurchfuehren)
            {
                // The progress maximum is the statement count plus one because DokuSQLsAusfuehren
                // advances once per statement and the finishing message advances once more. A
                // Value above Maximum would make the ProgressBar setter throw.
                int iAnzUpdateSQLs = umbuchung.UpdateSQLs.Count;
                FortschrittInit(iAnzUpdateSQLs + 1);
                if (iAnzUpdateSQLs > 0)
                {
                    // Document paths are changed first, in their own transaction on m_DBDoku,
                    // which is committed before the data source statements run.
                    if (!DokuSQLsAusfuehren(umbuchung.UpdateSQLs))
                    {
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ausfuehren der Update SQLs!"));
                        }
                        return false;
                    }
                }
                FortschrittSetzen("3 von 4: Dokumente umbuchen...fertig!");

                // The same sizing rule applies to the date-stamping statements. With none, only
                // the finishing message advances the bar.
                int iAnzSQLs = umbuchung.SQLs.Count;
                FortschrittInit(iAnzSQLs + 1);
                if (iAnzSQLs > 0)
                {
                    if (!SQLsAusfuehren(umbuchung.SQLs))
                    {
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Ausfuehren der SQLs!"));
                        }
                        return false;
                    }
                }
                FortschrittSetzen("4 von 4: SQLs ausführen...fertig!");

                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("  ENDE: \t- UMBUCHUNG DURCHFUEHREN -"));
                }
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("  ------\t--------------------------"));
                }

                // The protocol is written only after both executions succeeded. It stores the
                // update and rollback scripts together with the log text.
                if (!ProtokollSchreiben(umbuchung))
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Fehler beim Schreiben des Protokolls!"));
                    }
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the configuration in two lookups. The T_Vwg_Bezeichnerpfade row for the IdGuid
        /// gives the table Id and the optional check source. The T_Sachdaten_Tabellen row for that
        /// Id gives the target table, data source name, query and key field. Only the first row of
        /// each result is used, and the reader is closed on every path.
        /// </summary>
        private bool HoleUmbuchung(Umbuchung umbuchung)
        {
            //Bezeichnerpfade umbuchen
            string sSql = string.Format("SELECT `UDVTabelle`, `PruefungDatenquelle`, `PruefungSQL` FROM T_Vwg_Bezeichnerpfade WHERE IdGuid = '{0}'", umbuchung.IdGuid.Replace("'", "''"));
            // Single quotes in the Id are doubled so the value stays inside its string literal.
            if (!m_DBPara.SQLAbfrage(sSql))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sSql));
                }
                if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                {
                    m_DBPara.Reader.Close();
                }
                return false;
            }
            // A missing configuration row is logged as a warning, yet it still fails the step.
            if (!m_DBPara.Reader.HasRows)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Warnung, string.Format("        \t  SQL liefert keine Werte:\r\n\r\n{0}\r\n", sSql));
                }
                if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                {
                    m_DBPara.Reader.Close();
                }
                return false;
            }

            if (m_DBPara.Reader.Read())
            {
                umbuchung.UDVTabelle = m_DBPara.Reader["UDVTabelle"].ToString().Trim();
                umbuchung.PruefungDatenquelle = m_DBPara.Reader["PruefungDatenquelle"].ToString().Trim();
                umbuchung.PruefungSQL = m_DBPara.Reader["PruefungSQL"].ToString().Trim();
            }
            if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
            {
                m_DBPara.Reader.Close();
            }

            // Uses the UDVTabelle value just read, with quotes doubled the same way.
            sSql = string.Format("SELECT `Tabelle`, `Datenquelle`, `SQL`, `SchlüsselFeld` FROM T_Sachdaten_Tabellen WHERE Id = '{0}'", umbuchung.UDVTabelle.Replace("'", "''"));
            if (!m_DBPara.SQLAbfrage(sSql))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sSql));
                }
                if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                {
                    m_DBPara.Reader.Close();
                }
                return false;
            }
            // Unlike the first lookup, a missing table definition is logged as an error.
            if (!m_DBPara.Reader.HasRows)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  SQL liefert keine Werte:\r\n\r\n{0}\r\n", sSql));
                }
                if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                {
                    m_DBPara.Reader.Close();
                }
                return false;
            }
            if (m_DBPara.Reader.Read())
            {
                umbuchung.Tabelle = m_DBPara.Reader["Tabelle"].ToString().Trim();
                umbuchung.Datenquelle = m_DBPara.Reader["Datenquelle"].ToString().Trim();
                umbuchung.SQL = m_DBPara.Reader["SQL"].ToString().Trim();
                umbuchung.Schluesselfeld = m_DBPara.Reader["SchlüsselFeld"].ToString().Trim();
            }
            if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
            {
                m_DBPara.Reader.Close();
            }
            return true;
        }

        /// <summary>
        /// Fills umbuchung.Bezeichnerpfade with the old/new pairs still to be rebooked and attaches
        /// the matching documents to each, summing them in AnzahlDokumenteInsgesamt. It connects
        /// the optional check source first and the main source second, so m_DB ends on the main
        /// source, then opens the document database. Returns true with nothing collected when the
        /// main query yields no rows.
        /// </summary>
        private bool HoleDaten(Umbuchung umbuchung)
        {
            // Both the check source and the check query must be given. Otherwise the check list
            // stays empty and no new path is filtered.
            if (!string.IsNullOrWhiteSpace(umbuchung.PruefungSQL) && !string.IsNullOrWhiteSpace(umbuchung.PruefungDatenquelle))
            {
                if (!DatenQuelleVerbinden(umbuchung.PruefungDatenquelle))
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Datenquelle verbinden fehlgeschlagen! Datenquelle: {0}", umbuchung.Datenquelle));
                    }
                    return false;
                }
                if (!m_DB.SQLAbfrage(umbuchung.PruefungSQL))
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", umbuchung.PruefungSQL));
                    }
                    if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                    {
                        m_DB.Reader.Close();
                    }
                    return false;
                }
                // On no rows the reader is closed here, and the IsClosed test in the loop below
                // stops any read. The check list then stays empty, which later means no filtering.
                if (!m_DB.Reader.HasRows)
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Warnung, string.Format("        \t  SQL liefert keine Werte:\r\n\r\n{0}\r\n", umbuchung.PruefungSQL));
                    }
                    if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                    {
                        m_DB.Reader.Close();
                    }
                }

                while (!m_DB.Reader.IsClosed && m_DB.Reader.Read())
                {
                    // Only the first column counts. Values are trimmed and later compared exactly,
                    // case included, with the new path.
                    umbuchung.BezeichnerpfadePruefung.Add(m_DB.Reader[0].ToString().Trim());
                }

                if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                {
                    m_DB.Reader.Close();
                }
            }

            if (!DatenQuelleVerbinden(umbuchung.Datenquelle))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Datenquelle verbinden fehlgeschlagen! Datenquelle: {0}", umbuchung.Datenquelle));
                }
                return false;
            }

            if (!VerbindeDokuDB())
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Verbinden mit Dokumenten DB fehlgeschlagen!"));
                }
                return false;
            }

            // The ^MutterIdKlausel placeholder is removed, so the configured query runs without
            // that clause.
            string sSQL = umbuchung.SQL.Replace("^MutterIdKlausel", "");
            if (m_fgDebug)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  SQL:\r\n\r\n{0}\r\n", sSQL));
                }
            }
            if (!m_DB.SQLAbfrage(sSQL))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sSQL));
                }
                if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                {
                    m_DB.Reader.Close();
                }
                return false;
            }
            if (!m_DB.Reader.HasRows)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Warnung, string.Format("        \t  SQL liefert keine Werte:\r\n\r\n{0}\r\n", sSQL));
                }
                if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                {
                    m_DB.Reader.Close();
                }
                return true;
            }

            // Column names are matched case-insensitively; for example, a column named
            // bezeichnerpfad_alt still sets the old-path flag.
            for (int i = 0; i < m_DB.Reader.FieldCount; i++)
            {
                if (m_DB.Reader.GetName(i).ToUpper() == umbuchung.Schluesselfeld.ToUpper())
                {
                    umbuchung.fgSchluesselfeldGefunden = true;
                }
                if (m_DB.Reader.GetName(i).ToUpper() == "BEZEICHNERPFAD_ALT")
                {
                    umbuchung.fgBezeichnerpfadAltGefunden = true;
                }
                if (m_DB.Reader.GetName(i).ToUpper() == "BEZEICHNERPFAD_NEU")
                {
                    umbuchung.fgBezeichnerpfadNeuGefunden = true;
                }
                if (m_DB.Reader.GetName(i).ToUpper() == "DATUM_BEZEICHNERPFAD_UMBUCHUNG")
                {
                    umbuchung.fgDatumsfeldGefunden = true;
                }
            }
            // Without both path columns nothing can be rebooked, so this is an error. The key and
            // date columns are optional.
            if (!umbuchung.fgBezeichnerpfadAltGefunden || !umbuchung.fgBezeichnerpfadNeuGefunden)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Bezeichnerpfade nicht vorhanden!"));
                }
                if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
                {
                    m_DB.Reader.Close();
                }
                return false;
            }

            while (m_DB.Reader.Read())
            {
                string sDatum = "";
                Bezeichnerpfad bezeichnerpfad = new Bezeichnerpfad();
                bezeichnerpfad.Alt = m_DB.Reader["BEZEICHNERPFAD_ALT"].ToString().Trim();
                bezeichnerpfad.Neu = m_DB.Reader["BEZEICHNERPFAD_NEU"].ToString().Trim();
                if (umbuchung.fgDatumsfeldGefunden)
                {
                    sDatum = m_DB.Reader["DATUM_BEZEICHNERPFAD_UMBUCHUNG"].ToString().Trim();
                }
                // The key value is read only together with the date column, which matches the
                // condition under which ErzeugeSQLs stamps the row.
                if (umbuchung.fgSchluesselfeldGefunden && umbuchung.fgDatumsfeldGefunden)
                {
                    bezeichnerpfad.IdDatensatz = m_DB.Reader[umbuchung.Schluesselfeld].ToString().Trim();
                }

                if (m_fgDebug)
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  Bezeichnerpfad Alt: {0}", bezeichnerpfad.Alt));
                    }
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  Bezeichnerpfad Neu: {0}", bezeichnerpfad.Neu));
                    }
                }


                // A row is taken only when old and new differ and its date is empty or its date
                // column is absent, so rows already stamped are skipped. Example: Alt 'A > B' with
                // Neu 'A > C' and no date is taken. The same pair with a date is skipped, and Alt
                // equal to Neu is skipped silently.
                if (bezeichnerpfad.Alt != bezeichnerpfad.Neu && string.IsNullOrWhiteSpace(sDatum))
                {
                    // With a check list, the new path must appear in it verbatim. Otherwise the
                    // pair is dropped with a warning, which also makes the log open after the run.
                    if (umbuchung.BezeichnerpfadePruefung.Count > 0)
                    {
                        if (umbuchung.BezeichnerpfadePruefung.Contains(bezeichnerpfad.Neu))
                        {
                            umbuchung.Bezeichnerpfade.Add(bezeichnerpfad);
                        }
                        else
                        {
                            if (m_Log != null)
                            {
                                m_Log.Eintrag(Log.Wichtigkeit.Warnung, string.Format("        \t  Neuen Bezeichnerpfad nicht gefunden: {0}", bezeichnerpfad.Neu));
                            }
                            m_fgWarnungenAufgetreten = true;
                        }
                    }
                    else
                    {
                        umbuchung.Bezeichnerpfade.Add(bezeichnerpfad);
                    }
                }
            }
            if (m_DB.Reader != null && !m_DB.Reader.IsClosed)
            {
                m_DB.Reader.Close();
            }

            // One progress step per collected path, matching the single FortschrittSetzen call in
            // each iteration below.
            FortschrittInit(umbuchung.Bezeichnerpfade.Count);
            foreach (Bezeichnerpfad bezeichnerpfad in umbuchung.Bezeichnerpfade)
            {
                FortschrittSetzen("1 von 4: Dokumente ermitteln für alten Bezeichnerpfad: " + bezeichnerpfad.Alt);

                // Normalizes the old path: split on '>', strip all square brackets and trim each
                // part. Example: 'A > [B]' gives the parts A and B, the altNorm '[A] > [B]' and
                // the LIKE pattern '[[]A[]] > [[]B[]]'.
                string[] alt = bezeichnerpfad.Alt.Split('>');
                for (int i = 0; i < alt.Length; i++)
                {
                    alt[i] = alt[i].Replace("[", "").Replace("]", "").Trim();
                }
                string altNorm = "[" + string.Join("] > [", alt) + "]";
                // Each bracket is written in LIKE bracket syntax so that brackets in the stored
                // paths are matched as characters. Segments are joined with ' > ', the same
                // separator that altNorm uses.
                string altExp = "[[]" + alt[0] + "[]]";
                if (alt.Length > 1)
                {
                    for (int j = 1; j < alt.Length; j++)
                    {
                        altExp += " > " + "[[]" + alt[j] + "[]]";
                    }
                }

                // The trailing % makes this a prefix match. With the pattern above, both '[A] >
                // [B]' and '[A] > [B] > [C]' are found.
                string sDokumentenSQL = string.Format("SELECT DokuId, UDVBezeichnerPfad FROM T_Dokumente WHERE UDVBezeichnerPfad LIKE '{0}%'",
                    altExp.Replace("'", "''"));

                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Info, string.Format("        \t  Dokumenten SQL: {0}", sDokumentenSQL));
                }

                if (!m_DBDoku.SQLAbfrage(sDokumentenSQL))
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sDokumentenSQL));
                    }
                    if (m_DBDoku.Reader != null && !m_DBDoku.Reader.IsClosed)
                    {
                        m_DBDoku.Reader.Close();
                    }
                    return false;
                }
                if (m_DBDoku.Reader.HasRows)
                {
                    while (m_DBDoku.Reader.Read())
                    {
                        DokuEintrag dokuEintrag = new DokuEintrag();
                        dokuEintrag.Id = m_DBDoku.Reader["DokuId"].ToString();
                        dokuEintrag.BezeichnerpfadAlt = m_DBDoku.Reader["UDVBezeichnerPfad"].ToString();
                        // Replace swaps every occurrence of altNorm for Neu as given. Example:
                        // '[A] > [B] > [C]' with Neu '[X] > [Y]' becomes '[X] > [Y] > [C]'. The
                        // LIKE pattern and altNorm use the same ' > ' separator, so every matched
                        // document contains altNorm.
                        dokuEintrag.BezeichnerpfadNeu = dokuEintrag.BezeichnerpfadAlt.Replace(altNorm, bezeichnerpfad.Neu);
                        bezeichnerpfad.DokuEintraege.Add(dokuEintrag);
                    }
                }
                if (m_DBDoku.Reader != null && !m_DBDoku.Reader.IsClosed)
                {
                    m_DBDoku.Reader.Close();
                }
                // The running total sizes the progress bar in ErzeugeSQLs and the count in the
                // confirmation text.
                umbuchung.AnzahlDokumenteInsgesamt += bezeichnerpfad.DokuEintraege.Count;
            }

            return true;
        }

        /// <summary>
        /// Builds, per path, an optional date stamp for its source row and, per document, an update
        /// statement with a matching rollback statement. The rollback restores the exact stored
        /// path. Always returns true.
        /// </summary>
        private bool ErzeugeSQLs(Umbuchung umbuchung)
        {
            FortschrittInit(umbuchung.AnzahlDokumenteInsgesamt);

            foreach (Bezeichnerpfad bezeichnerpfad in umbuchung.Bezeichnerpfade)
            {
                // The stamp sets DATUM_BEZEICHNERPFAD_UMBUCHUNG to today without time through
                // TO_DATE(TO_CHAR(SYSDATE, ...)), so the data source must accept these
                // Oracle-style functions. The key is quoted as text. The stamp is added even for
                // paths with no documents, so HoleDaten skips those rows next time.
                if (umbuchung.fgSchluesselfeldGefunden && umbuchung.fgDatumsfeldGefunden)
                {
                    umbuchung.SQLs.Add(string.Format("UPDATE {0} SET DATUM_BEZEICHNERPFAD_UMBUCHUNG = TO_DATE(TO_CHAR(SYSDATE, 'DD.MM.YYYY'), 'DD.MM.YYYY') WHERE {1} = {2}",
                        umbuchung.Tabelle, umbuchung.Schluesselfeld, "'" + bezeichnerpfad.IdDatensatz.Replace("'", "''") + "'"));
                }

                // The counter only feeds the progress text, for example "Dokument 2/5".
                int iZaehler = 0;
                int iGesamt = bezeichnerpfad.DokuEintraege.Count;
                foreach (DokuEintrag dokuEintrag in bezeichnerpfad.DokuEintraege)
                {
                    iZaehler++;
                    FortschrittSetzen(string.Format("2 von 4: Erzeuge SQLs. Bezeichnerpfad: {0}, Dokument {1}/{2}",
                        bezeichnerpfad.Alt, iZaehler, iGesamt));

                    // DokuId is inserted without quotes, so it is expected to be numeric. Path
                    // values have their single quotes doubled.
                    string sUpdateSQL = string.Format("UPDATE T_Dokumente SET UDVBezeichnerPfad = '{0}' WHERE DokuId = {1}",
                        dokuEintrag.BezeichnerpfadNeu.Replace("'", "''"), dokuEintrag.Id);
                    string sRollbackSQL = string.Format("UPDATE T_Dokumente SET UDVBezeichnerPfad = '{0}' WHERE DokuId = {1}",
                        dokuEintrag.BezeichnerpfadAlt.Replace("'", "''"), dokuEintrag.Id);

                    umbuchung.UpdateSQLsGesamt += sUpdateSQL + ";" + Environment.NewLine;
                    umbuchung.RollbackSQLsGesamt += sRollbackSQL + ";" + Environment.NewLine;

                    umbuchung.UpdateSQLs.Add(sUpdateSQL);
                    umbuchung.SQLsRollback.Add(sRollbackSQL);
                }
            }

            return true;
        }

        /// <summary>
        /// Writes the accumulated update and rollback scripts to the timestamped temp files,
        /// replacing any content, and opens each file in Notepad. Runs only when m_fgDebug is set.
        /// </summary>
        private bool SQLsAusgeben(Umbuchung umbuchung)
        {
            StreamWriter streamUpdateSQLs = new StreamWriter(m_UpdateSQLsDatei);
            streamUpdateSQLs.Write(umbuchung.UpdateSQLsGesamt);
            streamUpdateSQLs.Flush();
            streamUpdateSQLs.Close();
            Process.Start("notepad.exe", m_UpdateSQLsDatei);

            StreamWriter streamRollbackSQLs = new StreamWriter(m_RollbackSQLsDatei);
            streamRollbackSQLs.Write(umbuchung.RollbackSQLsGesamt);
            streamRollbackSQLs.Flush();
            streamRollbackSQLs.Close();
            Process.Start("notepad.exe", m_RollbackSQLsDatei);

            return true;
        }

        /// <summary>
        /// Stores one protocol row per executed rebooking. The row holds a running number per
        /// IdGuid, the date, both scripts and the log text.
        /// </summary>
        private bool ProtokollSchreiben(Umbuchung umbuchung)
        {
            string sProtokoll = "Protokolldatei nicht vorhanden!";
            if (File.Exists(m_LogDatei))
            {
                // The log is read through a copy named with _copy.log. Any failure, such as a copy
                // file that already exists and that File.Copy does not overwrite, is swallowed and
                // the placeholder text is stored instead.
                try
                {
                    string logNeu = m_LogDatei.Replace(".log", "_copy.log");
                    File.Copy(m_LogDatei, logNeu);
                    StreamReader streamProtokoll = new StreamReader(logNeu);
                    sProtokoll = streamProtokoll.ReadToEnd();
                    streamProtokoll.Close();
                }
                catch (Exception) { }
            }

            // MAX(Nummer) over no rows yields NULL, whose text fails TryParse, so the first
            // protocol gets number 1. Otherwise a maximum of 3, for example, becomes 4.
            int Nummer = 0;
            string sSql = string.Format("SELECT MAX(Nummer) AS Nummer FROM T_Vwg_Bezeichnerpfade_Umbuchungen WHERE IdUmbuchung = '{0}'", umbuchung.IdGuid.Replace("'", "''"));
            if (!m_DBPara.SQLAbfrage(sSql))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sSql));
                }
                if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
                {
                    m_DBPara.Reader.Close();
                }
                return false;
            }
            if (m_DBPara.Reader.HasRows)
            {
                if (m_DBPara.Reader.Read())
                {
                    if (!int.TryParse(m_DBPara.Reader["Nummer"].ToString(), out Nummer))
                    {
                        Nummer = 0;
                    }
                }
            }
            if (m_DBPara.Reader != null && !m_DBPara.Reader.IsClosed)
            {
                m_DBPara.Reader.Close();
            }
            Nummer++;

            // CDATE with the current culture's short date string stores the date without time. All
            // text values have their single quotes doubled.
            sSql = string.Format("INSERT INTO T_Vwg_Bezeichnerpfade_Umbuchungen (IdUmbuchung,Nummer,Datum,UpdateSQLs,RollbackSQLs,Log) VALUES({0},{1},{2},{3},{4},{5})",
                "'" + umbuchung.IdGuid.Replace("'", "''") + "'",
                Nummer,
                string.Format("CDATE('{0}')", DateTime.Now.ToShortDateString()),
                "'" + umbuchung.UpdateSQLsGesamt.Replace("'", "''") + "'",
                "'" + umbuchung.RollbackSQLsGesamt.Replace("'", "''") + "'",
                "'" + sProtokoll.Replace("'", "''") + "'");
            if (!m_DBPara.SQLAktion(sSql))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sSql));
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shows the bound progress bars and resets them to 0 of anzahlSchritte. Each later
        /// FortschrittSetzen call adds one, so callers must not call it more often than
        /// anzahlSchritte, because a Value above Maximum makes the setter throw.
        /// </summary>
        private void FortschrittInit(int anzahlSchritte)
        {
            if (EinToolStripProgressBar != null)
            {
                EinToolStripProgressBar.Visible = true;
                EinToolStripProgressBar.Minimum = 0;
                EinToolStripProgressBar.Maximum = anzahlSchritte;
                EinToolStripProgressBar.Value = 0;
            }

            if (EinProgressBar != null)
            {
                EinProgressBar.Visible = true;
                EinProgressBar.Minimum = 0;
                EinProgressBar.Maximum = anzahlSchritte;
                EinProgressBar.Value = 0;
            }
        }

        /// <summary>
        /// Shows the text on the bound labels and lets the message loop run through
        /// Application.DoEvents so the form repaints during long loops. It then advances the bars
        /// by one.
        /// </summary>
        private void FortschrittSetzen(string TabId)
        {
            if (EinTabellenLabel != null)
            {
                EinTabellenLabel.Text = TabId;
            }

            if (EinToolStripLabel != null)
            {
                EinToolStripLabel.Text = TabId;
            }

            Application.DoEvents();

            if (EinToolStripProgressBar != null)
            {
                EinToolStripProgressBar.Value++;
            }

            if (EinProgressBar != null)
            {
                EinProgressBar.Value++;
            }
        }

        /// <summary>
        /// Looks up the provider and connection template for a named data source in the parameter
        /// database and fills in the template's placeholders. It then opens a new DBFactory
        /// connection into m_DB and runs any after-connect statements. Returns false on a failed
        /// lookup, connection or statement, and on any exception, which is logged.
        /// </summary>
        private bool DatenQuelleVerbinden(string DatenQuellenName)
        {
            string sSql;
            // In SYVELIO mode, a data source named with the suffix "_SYVELIO" is preferred
            // whenever such a row exists. Otherwise the plain name is used.
            if (m_fgSYVELIO)
            {
                //Anpassung bei Serverumbau
                sSql = string.Format("SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'", (DatenQuellenName + "_SYVELIO").Replace("'", "''"));
                if (m_DBPara.SQLAbfrage(sSql))
                {
                    if (m_DBPara.Reader.Read())
                    {
                        DatenQuellenName += "_SYVELIO";
                    }
                }
            }

            // These stay empty when no matching row exists. The connect attempt below then runs
            // with an empty provider and an empty connection string.
            string sProvider = "";
            string sVerbindungsString = "";
            string sDbms = "";
            string sDatenquelle = "";
            string sAnmeldename = "";
            string sKennwort = "";
            string sSQLNachVerbindung = "";

            try
            {
                sSql = string.Format(@"SELECT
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
                                        AND q.Name = '{0}'", DatenQuellenName.Replace("'", "''"));
                if (!m_DBPara.SQLAbfrage(sSql))
                {
                    return false;
                }
                if (m_DBPara.Reader.Read())
                {
                    sProvider = m_DBPara.Reader["Provider"].ToString();
                    sVerbindungsString = m_DBPara.Reader["VerbindungsString"].ToString();
                    sDbms = m_DBPara.Reader["DBMS"].ToString();
                    sDatenquelle = m_DBPara.Reader["DatenQuelle"].ToString();
                    sAnmeldename = m_DBPara.Reader["Anmeldename"].ToString();
                    sKennwort = m_DBPara.Reader["Kennwort"].ToString();
                    sSQLNachVerbindung = m_DBPara.Reader["SQLNachVerbindung"].ToString();

                    // Only for OleDb providers is ^JetProvider replaced by the provider text
                    // determined in the constructor.
                    if (Regex.IsMatch(sProvider, @"^System\.Data\.OleDb", RegexOptions.IgnoreCase))
                    {
                        sVerbindungsString = sVerbindungsString.Replace("^JetProvider", m_JetProvider); //Für "Microsoft Access"-Datenbanken
                    }
                }
                m_DBPara.Reader.Close();

                //Für DBMS Postgres...
                m_SubSQLAlias = "";
                // A Jet source given as a bare file name is placed next to the parameter database.
                // Example: 'daten.mdb' with m_MDBParaPfad 'D:\P\para.mdb' becomes
                // 'D:\P\daten.mdb'.
                if (sDbms == "Jet")
                {
                    if (Path.GetDirectoryName(sDatenquelle) == "")
                    {
                        sDatenquelle = Path.GetDirectoryName(m_MDBParaPfad) + "\\" + sDatenquelle;
                    }
                }
                else if (sDbms == "Postgres")
                {
                    m_SubSQLAlias = " as SubSQLAlias ";
                }
                else if (sDbms == "SQL Server")
                {
                    m_SubSQLAlias = " as SubSQLAlias ";
                }

                // An empty password is replaced by the text Admin before the ^Kennwort placeholder
                // is filled.
                if (sKennwort == "")
                {
                    sKennwort = "Admin";
                }
                sVerbindungsString = sVerbindungsString.Replace("^Datenquelle", sDatenquelle);
                sVerbindungsString = sVerbindungsString.Replace("^Anmeldename", sAnmeldename);
                sVerbindungsString = sVerbindungsString.Replace("^Kennwort", sKennwort);

                // The name CVUDV, compared case-insensitively, reuses the parameter database's
                // connection string instead of the template. Once the _SYVELIO suffix has been
                // appended, the name no longer equals CVUDV.
                if (DatenQuellenName.ToUpper() == "CVUDV")
                {
                    sVerbindungsString = m_DBPara.VerbindungsString;
                }

                // A new factory object replaces m_DB on each call. FehlerMeldungAusgeben is set to
                // false before connecting, and failures are reported through the log.
                m_DB = new DBFactory();
                m_DB.FehlerMeldungAusgeben = false;
                if (!m_DB.Verbinden(sProvider, sVerbindungsString))
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("Verbindung mit Datenquelle {0} konnte nicht hergestellt werden", DatenQuellenName));
                    }
                    return false;
                }

                if (!string.IsNullOrEmpty(sSQLNachVerbindung.Trim()))
                {
                    // Statements are separated by lines that hold only '#' and whitespace;
                    // Multiline makes ^ and $ match at each line. Example: 'SET A', '#' and 'SET
                    // B' on three lines run as two statements. The first failure ends the method
                    // with false.
                    foreach (string sSQL in Regex.Split(sSQLNachVerbindung, @"^\s*#\s*$", RegexOptions.Multiline))
                    {
                        if (!m_DB.SQLAktion(sSQL))
                        {
                            if (m_Log != null)
                            {
                                m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("Fehler beim Ausführen des SQLs! SQL:\r\n\r\n{0}\r\n", sSQL));
                            }
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("Beim Verbinden mit der Datenquelle {0} ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n{1}\r\n",
                        DatenQuellenName, ex.ToString()));
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Resolves the document database path and folder from general parameters, then opens
        /// m_DBDoku. It first tries without a password, then with the decrypted password from the
        /// application config.
        /// </summary>
        private bool VerbindeDokuDB()
        {
            //Dokumenten DB verbinden
            if (!GibParAllg("DokuVwg > MdbPfad", ref m_DokuVwgMdb, false))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Parameter ermitteln fehlgeschlagen! Parameter: {0}", "DokuVwg > MdbPfad"));
                }
                return false;
            }
            if (!GibParAllg("DokuVwg > OrdnerDokumente", ref m_DokuVwgOrdner, false))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Parameter ermitteln fehlgeschlagen! Parameter: {0}", "DokuVwg > OrdnerDokumente"));
                }
                return false;
            }
            // An empty database path is an error, and it is checked before either value is
            // resolved.
            if (m_DokuVwgMdb != "")
            {
                // The pattern treats a value as absolute when it starts with a backslash or
                // contains a colon anywhere. Otherwise the value is combined with the parameter
                // database's folder and normalized. Example: '..\Doku\doku.mdb' with parameters in
                // 'D:\P' gives 'D:\Doku\doku.mdb'.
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
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Pfad zur Dokumenten-DB ermitteln fehlgeschlagen!"));
                }
                return false;
            }

            m_DBDoku = new DB();
            m_DBDoku.FehlerMeldungAusgeben = false;
            string sSql = string.Format("{0};Data Source={1};Persist Security Info=False",m_JetProvider,m_DokuVwgMdb);
            if (!m_DBDoku.Verbinden(sSql))
            {
                // GibMdbPasswort throws when the config entry is missing, and that exception is
                // not caught here.
                string sPasswort = GibMdbPasswort();
                sSql = string.Format("{0};Data Source={1};Jet OLEDB:Database Password={2}", m_JetProvider, m_DokuVwgMdb, sPasswort);
                if (!m_DBDoku.Verbinden(sSql))
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  Verbindung zur Dokumenten-DB fehlgeschlagen! Pfad: {0}", m_DokuVwgMdb));
                    }
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Reads a trimmed value from T_Allgemeine_Parameter; with m_fgSYVELIO set, a row named
        /// with the _SYVELIO suffix is tried first and wins. ParaWert is left unchanged when
        /// nothing is found. fgFlrMdg only decides whether a message box reports the miss, and both
        /// calls in this class pass false.
        /// </summary>
        private bool GibParAllg(string ParaName, ref string ParaWert, bool fgFlrMdg)
        {
            string sSql;
            // In SYVELIO mode, a parameter with the suffix "_SYVELIO" takes precedence over the
            // plain name.
            if (m_fgSYVELIO)
            {
                //Anpassung bei Serverumbau
                sSql = string.Format("SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = '{0}'", (ParaName + "_SYVELIO").Replace("'", "''"));
                if (m_DBPara.SQLAbfrage(sSql))
                {
                    if (m_DBPara.Reader.Read())
                    {
                        ParaWert = m_DBPara.Reader["Wert"].ToString().Trim();
                        m_DBPara.Reader.Close();
                        return true;
                    }
                }
            }
            sSql = string.Format("SELECT Wert FROM T_Allgemeine_Parameter WHERE Name = '{0}'", ParaName.Replace("'", "''"));
            if (!m_DBPara.SQLAbfrage(sSql))
            { return false; }
            if (m_DBPara.Reader.Read())
            {
                ParaWert = m_DBPara.Reader["Wert"].ToString().Trim();
                m_DBPara.Reader.Close();
                return true;
            }
            else
            {
                if (fgFlrMdg)
                {
                    MeldungsFenster.Zeigen(string.Format("kann Parameter '{0}' nicht in T_Allgemeine_Parameter finden!", ParaName));
                }
                return false;
            }
        }
        /// <summary>
        /// Builds a Jet connection string with the decrypted password from the PasswortParameterMdb
        /// setting. A missing setting surfaces as a NullReferenceException, which is logged with a
        /// hint and rethrown.
        /// </summary>
        private string GibVerbindungsString(string MDBPfad)
        {
            try
            {
                string sMdbPasswort = StringVerschluesselung.TripleDes.Decrypt(ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location).AppSettings.Settings["PasswortParameterMdb"].Value);
                return string.Format("{0};Data Source={1};Persist Security Info=False;Jet OLEDB:Database Password={2}",m_JetProvider,MDBPfad, sMdbPasswort);
            }
            catch (NullReferenceException)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, string.Format("      \t  App-Export wird beendet. Gibt es in der app.config einen Eintrag \"PasswortParameterMdb\"?"));
                }
                throw;
            }
        }

        /// <summary>
        /// Decrypts the PasswortParameterMdb setting from this assembly's config file with
        /// TripleDes.Decrypt. A missing setting raises a NullReferenceException because the
        /// settings indexer returns null.
        /// </summary>
        private string GibMdbPasswort()
        {
            return StringVerschluesselung.TripleDes.Decrypt(ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location).AppSettings.Settings["PasswortParameterMdb"].Value);
        }

        /// <summary>
        /// Runs the document updates in one transaction on m_DBDoku. Blank entries are skipped but
        /// still advance the progress. The first failing statement aborts the transaction, is
        /// logged and returns false; otherwise the transaction is committed.
        /// </summary>
        private bool DokuSQLsAusfuehren(List<string> SQLs)
        {
            int iZaehler = 0;
            m_DBDoku.TransaktionBeginnen();
            foreach (string sSQL in SQLs)
            {
                iZaehler++;
                FortschrittSetzen(string.Format("3 von 4: Dokumente umbuchen...{0}/{1}", iZaehler, SQLs.Count));
                if (!string.IsNullOrWhiteSpace(sSQL))
                {
                    if (!m_DBDoku.SQLAktion(sSQL))
                    {
                        m_DBDoku.TransaktionAbbrechen();
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("SQL konnte nicht ausgeführt werden!\r\n\r\nSQL:\r\n\r\n{0}", sSQL));
                        }
                        return false;
                    }
                }
            }
            m_DBDoku.TransaktionBeenden();
            return true;
        }

        /// <summary>
        /// Follows the same pattern for the date-stamping statements on m_DB, which after HoleDaten
        /// is the main data source that holds Tabelle.
        /// </summary>
        private bool SQLsAusfuehren(List<string> SQLs)
        {
            int iZaehler = 0;

            m_DB.TransaktionBeginnen();
            foreach (string sSQL in SQLs)
            {
                iZaehler++;
                FortschrittSetzen(string.Format("4 von 4: SQLs ausführen...{0}/{1}", iZaehler, SQLs.Count));
                if (!string.IsNullOrWhiteSpace(sSQL))
                {
                    if (!m_DB.SQLAktion(sSQL))
                    {
                        m_DB.TransaktionAbbrechen();
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(Log.Wichtigkeit.Fehler, String.Format("SQL konnte nicht ausgeführt werden!\r\n\r\nSQL:\r\n\r\n{0}", sSQL));
                        }
                        return false;
                    }
                }
            }
            m_DB.TransaktionBeenden();
            return true;
        }

        /// <summary>
        /// Closes the log, then opens it in Notepad at most once per instance, and only when errors
        /// or warnings set m_fgZeigeLog.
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

        /// <summary>
        /// Closes every connection that exists, and the log. Ausfuehren calls it on each of its
        /// paths, and m_DBPara is not reopened afterwards.
        /// </summary>
        private void Schliessen()
        {
            if (m_DB != null)
            {
                m_DB.Schliessen();
            }
            if (m_DBPara != null)
            {
                m_DBPara.Schliessen();
            }
            if (m_DBDoku != null)
            {
                m_DBDoku.Schliessen();
            }
            if (m_Log != null)
            {
                m_Log.Schliessen();
            }
        }
    }
}
