/*
 * Copies missing rows from one Access database into another, driven by job rows in
 * T_Vwg_Abgleich_Kunde in the parameter database. ManuellAusfuehren takes job Ids from the rows
 * selected in the main form's grid. AutomatischAusfuehren takes the Ids of active jobs whose THEMA
 * is empty or matches a configured topic. AbgleichDurchfuehren then handles each Id in turn:
 * HoleDaten fills m_AktuellerAbgleich, DBVerbindungenHerstellen opens source and target by
 * direction, TabellenAbgleich inserts source rows that have no match on the key fields, and
 * SchreibeLog stores the job's log text and status back in its row. Per-job state
 * (m_AktuellerAbgleich, m_Log, m_LogDatei and the two flags) is rebuilt for every Id, while the
 * init log and m_DBPara are shared across all jobs.
 */
using System;
using System.Collections.Generic;
using SYVELIO;
using System.Windows.Forms;
using syneVo;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Reflection;
using System.Configuration;
using StringVerschluesselung;

namespace QuataNia
{

    /// <summary>
    /// Built once per run: the constructor opens the parameter database and the init log, then one
    /// of the two entry methods runs and ends by calling Schliessen.
    /// </summary>
    public class AbgleichKunde
    {
        // ++++++++++++++++++++++++++++
        // ++++ internal structure ++++
        // ++++++++++++++++++++++++++++

        #region internal structures

        private class Abgleich
        {
            /// <summary>
            /// Table name used unchanged on both sides, wrapped in backquotes in the SELECT and
            /// INSERT statements.
            /// </summary>
            public string m_Tabelle;
            /// <summary>
            /// Semicolon-separated column names; a source row counts as present in the target when
            /// all these columns match as text.
            /// </summary>
            public string m_Felder;
            /// <summary>
            /// Read from RICHTUNG; DBVerbindungenHerstellen uses it to pick which file is the
            /// source.
            /// </summary>
            public string m_Richtung;
            public bool m_Vollstaendig;
            /// <summary>
            /// Read from AKTIV; an inactive job is logged as a warning and skipped before any
            /// connection is opened.
            /// </summary>
            public bool m_Aktiv;
        }

        #endregion internal structures

        // +++++++++++++++++++++++++
        // ++++ member fields ++++
        // +++++++++++++++++++++++++

        #region member fields

        //*** allgemein

        private FormHaupt m_FormHaupt;

        /// <summary>
        /// Init log, shared by all jobs of one instance; its entries carry the job Id because the
        /// per-job logs do not.
        /// </summary>
        private SYVELIO.Log m_LogInit;
        private string m_LogInitDatei;
        /// <summary>
        /// Set whenever a job fails or is skipped; OeffneLog only shows the init log when this is
        /// true.
        /// </summary>
        private bool m_fgZeigeLogInit;
        /// <summary>
        /// Ensures the init log is opened in Notepad at most once per instance.
        /// </summary>
        private bool m_fgLogInitAngezeigt;

        /// <summary>
        /// Job log, recreated for each Id in AbgleichDurchfuehren and null before the first job
        /// starts.
        /// </summary>
        private SYVELIO.Log m_Log;
        /// <summary>
        /// Path of the current job log, which SchreibeLog reads back into the LOG column.
        /// </summary>
        private string m_LogDatei;
        /// <summary>
        /// Fehler outranks Warnung when SchreibeLog derives the job status.
        /// </summary>
        private bool m_FehlerAufgetreten;
        private bool m_WarnungAufgetreten;

        //*** Datenbank

        private SYVELIO.DB m_DBQuelle;
        /// <summary>
        /// Source and target connections are replaced for each job by MDBVerbinden, which closes
        /// any earlier open connection first.
        /// </summary>
        private SYVELIO.DB m_DBZiel;
        /// <summary>
        /// Serves the job-Id query, the job lookup and the status update, so each reader opened on
        /// it is closed before the next query runs.
        /// </summary>
        private SYVELIO.DB m_DBPara;

        private string m_MDBParaPfad;

        //*** Abgleich

        private Abgleich m_AktuellerAbgleich;

        //***

        private List<string> m_Themen;

        /// <summary>
        /// Guards Dispose(bool) so Schliessen runs at most once through Dispose.
        /// </summary>
        private bool _disposed = false;

        #endregion member fields

        // ++++++++++++++++++++++++++++++++++
        // ++++ constructor / destructor ++++
        // ++++++++++++++++++++++++++++++++++

        #region constructor / destructor

        public AbgleichKunde(FormHaupt FormHauptEin)
        {
            // The name is accurate only to the second, with two-digit padding, so a start at
            // 9:05:07 ends in _09-05-07.log.
            m_LogInitDatei = Path.Combine(Path.GetTempPath(), $"AbgleichKunde_Init_{DateTime.Now.Year}-{DateTime.Now.Month:00}-{DateTime.Now.Day:00}_{DateTime.Now.Hour:00}-{DateTime.Now.Minute:00}-{DateTime.Now.Second:00}.log");
            m_LogInit = new SYVELIO.Log(m_LogInitDatei, SYVELIO.Log.Stufe.sHoch);
            m_fgZeigeLogInit = false;
            m_fgLogInitAngezeigt = false;

            m_FormHaupt = FormHauptEin;

            // A separate DB object, opened with the same connection string that the main form uses
            // for its parameter database.
            m_DBPara = new SYVELIO.DB();
            m_DBPara.VerbindungsString = m_FormHaupt.m_DBPara.VerbindungsString;
            m_DBPara.Verbinden(m_DBPara.VerbindungsString);

            m_MDBParaPfad = m_FormHaupt.m_MDBParaPfad;

            // AbgleichDurchfuehren resets these flags at the start of each job, so each job is
            // stored with its own status.
            m_FehlerAufgetreten = false;
        }

        // Use C# destructor syntax for finalization code.
        // This destructor will run only if the Dispose method
        // does not get called.
        ~AbgleichKunde()
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(disposing: false) is optimal in terms of
            // readability and maintainability.
            Dispose(false);
        }

        #endregion constructor / destructor

        // ++++++++++++++++++++++++++++++
        // ++++ inheritable methods ++++
        // ++++++++++++++++++++++++++++++

        #region inheritable methods

        private void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!_disposed)
            {
                // dispose the managed objects
                if (disposing)
                {
                    // Runs only on the Dispose() path; the finalizer path passes false and skips
                    // it.
                    Schliessen();
                }
                // Note disposing has been done.
                _disposed = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put clean-up code in 'Dispose(bool disposing)' method
            Dispose(true);
            // Dispose has already released everything, so the finalizer would only repeat work.
            GC.SuppressFinalize(this);
        }

        #endregion inheritable methods

        // +++++++++++++++++
        // ++++ methods ++++
        // +++++++++++++++++

        #region methods

        public bool ManuellAusfuehren()
        {

            // Outside write mode nothing runs, and the method still returns true after showing the
            // message.
            if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
            {
                SYVELIO.MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
                return true;
            }

            DataGridViewSelectedRowCollection Selektion;
            Selektion = m_FormHaupt.m_DataGrid.SelectedRows;

            if (Selektion.Count < 1)
            {
                MeldungsFenster.Zeigen($"Bitte wählen Sie mindestens einen Datensatz!");
                return false;
            }

            int SpalteIdIndex;
            // The Id column is looked up by name, so the grid's column order does not matter.
            SpalteIdIndex = Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Id", true);
            if (SpalteIdIndex == -1)
            {
                MeldungsFenster.Zeigen($"kann Spalte 'Id' nicht finden!");
                return false;
            }

            List<string> Ids = new List<string>();
            foreach (DataGridViewRow row in Selektion)
            {
                // Each selected row contributes one job Id, trimmed so it matches the trimmed IDs
                // used elsewhere.
                Ids.Add(row.Cells[SpalteIdIndex].Value.ToString().Trim());
            }

            // The dialog reports the overall outcome, while the result of each job is in its
            // stored STATUS and in the init log.
            if (!AbgleichDurchfuehren(Ids))
            {
                SYVELIO.MeldungsFenster.Zeigen("Fehler beim Tabellenabgleich!");
            }
            else
            {
                SYVELIO.MeldungsFenster.Zeigen("Tabellenabgleich durchgeführt.");
            }

            // Closes the connections and the last job log before the init log is shown and the
            // grid is reloaded.
            Schliessen();

            // Only the manual path can open Notepad, and the automatic path never calls OeffneLog.
            OeffneLog();

            // Reloads the form's table so that the updated job rows are shown.
            m_FormHaupt.cmTabelleNeuLaden(null, null);

            return true;
        }
        
        /// <summary>
        /// Unattended variant with no mode check and no dialogs, where failures appear only in the
        /// init log and the return value.
        /// </summary>
        public bool AutomatischAusfuehren()
        {

            if (!HoleThemen())
            {
                if (m_LogInit != null) { m_LogInit.Eintrag(Log.Wichtigkeit.mittel, $"      \t  Themen ermitteln fehlgeschlagen!"); }
                Schliessen();
                return false;
            }

            List<string> AbgleichIds = new List<string>();
            if (!HoleAbgleichIds(ref AbgleichIds))
            {
                if (m_LogInit != null) { m_LogInit.Eintrag(Log.Wichtigkeit.mittel, $"      \t  Abgleich Ids ermitteln fehlgeschlagen!"); }
                Schliessen();
                return false;
            }

            if (!AbgleichDurchfuehren(AbgleichIds))
            {
                if (m_LogInit != null) { m_LogInit.Eintrag(Log.Wichtigkeit.mittel, $"      \t  Abgleich durchfuehren fehlgeschlagen!"); }
                Schliessen();
                return false;
            }

            Schliessen();

            return true;
        }

        private bool HoleThemen()
        {
            m_Themen = new List<string>();

            string ParaThemen;
            ParaThemen = "";

            // Topics are separated by semicolons and are not trimmed: "A; B;;" adds "A" and " B",
            // and " B" then has to match THEMA with its leading space.
            m_FormHaupt.GibParAllg("Abgleich Kunde > Themen", ref ParaThemen, false);

            if (!string.IsNullOrWhiteSpace(ParaThemen))
            {
                foreach (string Thema in ParaThemen.Split(new char[] { ';' }))
                {
                    if (!string.IsNullOrWhiteSpace(Thema))
                    {
                        m_Themen.Add(Thema);
                    }
                }
            }

            // Reaching this point always means success, even with an empty topic list.
            return true;
        }

        private bool HoleAbgleichIds(ref List<string> AbgleichIds)
        {

            // The caller's list is reused or created, so the result never holds Ids from an
            // earlier call.
            if (AbgleichIds != null)
            {
                AbgleichIds.Clear();
            }
            else
            {
                AbgleichIds = new List<string>();
            }

            string ThemenBedingung;
            // Jobs without a topic are always selected. Topics A and O'Neil give "THEMA IS NULL OR
            // THEMA IN ('A','O''Neil')".
            ThemenBedingung = "THEMA IS NULL";
            if (m_Themen.Count > 0)
            {
                
                string ThemenFilter;
                ThemenFilter = "";
                foreach (string Thema in m_Themen)
                {
                    // The first topic is added without a leading comma, and every later topic is
                    // appended after one.
                    if (string.IsNullOrWhiteSpace(ThemenFilter))
                    {
                        ThemenFilter = "'" + Thema.Replace("'", "''") + "'";
                    }
                    else
                    {
                        ThemenFilter = ThemenFilter + ",'" + Thema.Replace("'", "''") + "'";
                    }
                }
                ThemenBedingung += $" OR THEMA IN ({ThemenFilter})";

            }

            string sql;
            // AKTIV = -1 is how Access stores a true Yes/No value.
            sql = $"SELECT ID_GUID FROM T_Vwg_Abgleich_Kunde WHERE AKTIV = -1 AND {ThemenBedingung}";

            if (!m_DBPara.SQLAbfrage(sql))
            {
                // m_Log is still null here before the first job of an instance, so this entry
                // appears only if an earlier run on the same instance created a job log.
                if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.mittel, $"      \t  SQL fehlgeschlagen:\r\n\r\n{sql}\r\n"); }
                if (m_DBPara.Reader != null) if (!m_DBPara.Reader.IsClosed) m_DBPara.Reader.Close();
                return false;
            }

            // No matching jobs counts as success with an empty list, and AbgleichDurchfuehren then
            // does nothing.
            if (!m_DBPara.Reader.HasRows)
            {
                if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.gering, $"        \t  SQL liefert keine Werte:\r\n\r\n{sql}\r\n"); }
                if (m_DBPara.Reader != null) if (!m_DBPara.Reader.IsClosed) m_DBPara.Reader.Close();
                return true;
            }
            while (m_DBPara.Reader.Read())
            {
                AbgleichIds.Add(m_DBPara.Reader["ID_GUID"].ToString().Trim());
            }
            if (m_DBPara.Reader != null) if (!m_DBPara.Reader.IsClosed) m_DBPara.Reader.Close();

            return true;
        }

        /// <summary>
        /// Runs the jobs one by one, in this order: load the configuration, check AKTIV, connect,
        /// copy. Each job starts with cleared flags. A failing step logs, sets the flags, writes the
        /// job log and moves on to the next Id. The method returns true even if every job failed,
        /// so callers see failures only through the stored job status and the run log.
        /// </summary>
        private bool AbgleichDurchfuehren(List<string> AbgleichIds)
        {

            foreach (string AbgleichId in AbgleichIds)
            {

                // Because the name resolves to the second, jobs that start within the same second
                // get the same path.
                m_LogDatei = Path.Combine(Path.GetTempPath(), $"AbgleichKunde_{DateTime.Now.Year}-{DateTime.Now.Month:00}-{DateTime.Now.Day:00}_{DateTime.Now.Hour:00}-{DateTime.Now.Minute:00}-{DateTime.Now.Second:00}.log");
                m_Log = new SYVELIO.Log(m_LogDatei, SYVELIO.Log.Stufe.sHoch);
                m_FehlerAufgetreten = false;
                m_WarnungAufgetreten = false;

                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.keine, $"  ------\t------------------");
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.keine, $"  START:\t- ABGLEICH KUNDE -");

                // Fails when the query fails or when no row has this ID_GUID.
                if (!HoleDaten(AbgleichId))
                {
                    if (m_LogInit != null) { m_LogInit.Eintrag(Log.Wichtigkeit.mittel, $"      \t  Daten des Abgleiches holen fehlgeschlagen! Id: {AbgleichId}"); }
                    if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.mittel, $"      \t  Daten des Abgleiches holen fehlgeschlagen!"); }
                    m_fgZeigeLogInit = true;
                    m_FehlerAufgetreten = true;
                    if (!SchreibeLog(AbgleichId))
                    {
                        if (m_LogInit != null) { m_LogInit.Eintrag(Log.Wichtigkeit.mittel, $"      \t  Log schreiben fehlgeschlagen! Id: {AbgleichId}"); }
                    }
                    continue;
                }

                if (!m_AktuellerAbgleich.m_Aktiv)
                {
                    if (m_LogInit != null) { m_LogInit.Eintrag(Log.Wichtigkeit.gering, $"        \t  Abgleich nicht aktiv! Id: {AbgleichId}"); }
                    if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.gering, $"        \t  Abgleich nicht aktiv!"); }
                    m_fgZeigeLogInit = true;
                    m_WarnungAufgetreten = true;
                    if (!SchreibeLog(AbgleichId))
                    {
                        if (m_LogInit != null) { m_LogInit.Eintrag(Log.Wichtigkeit.mittel, $"      \t  Log schreiben fehlgeschlagen! Id: {AbgleichId}"); }
                    }
                    continue;
                }

                // Connections are opened only after the AKTIV check, so inactive jobs never touch
                // the mdb files.
                if (!DBVerbindungenHerstellen())
                {
                    if (m_LogInit != null) { m_LogInit.Eintrag(Log.Wichtigkeit.mittel, $"      \t  Verbindung zu den Datenbanken fehlgeschlagen! Id: {AbgleichId}"); }
                    if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.mittel, $"      \t  Verbindung zu den Datenbanken fehlgeschlagen!"); }
                    m_fgZeigeLogInit = true;
                    m_FehlerAufgetreten = true;
                    if (!SchreibeLog(AbgleichId))
                    {
                        if (m_LogInit != null) { m_LogInit.Eintrag(Log.Wichtigkeit.mittel, $"      \t  Log schreiben fehlgeschlagen! Id: {AbgleichId}"); }
                    }
                    continue;
                }
                
                // A false result covers missing key columns and any exception during loading or
                // comparing; failed single inserts do not count.
                if (!TabellenAbgleich(m_AktuellerAbgleich.m_Tabelle))
                {
                    if (m_LogInit != null) { m_LogInit.Eintrag(Log.Wichtigkeit.gering, $"        \t  Abgleich fehlgeschlagen! Id: {AbgleichId}"); }
                    if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.mittel, $"      \t  Abgleich fehlgeschlagen!"); }
                    m_fgZeigeLogInit = true;
                    m_FehlerAufgetreten = true;
                    if (!SchreibeLog(AbgleichId))
                    {
                        if (m_LogInit != null) { m_LogInit.Eintrag(Log.Wichtigkeit.mittel, $"      \t  Log schreiben fehlgeschlagen! Id: {AbgleichId}"); }
                    }
                    continue;
                }

                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.keine, $"  ENDE: \t- ABGLEICH KUNDE -");
                if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.keine, $"  ------\t------------------");
                // On the success path a failed status write is the only reason to show the init
                // log, which the failure paths have already flagged.
                if (!SchreibeLog(AbgleichId))
                {
                    if (m_LogInit != null) { m_LogInit.Eintrag(Log.Wichtigkeit.mittel, $"      \t  Log schreiben fehlgeschlagen! Id: {AbgleichId}"); }
                    m_fgZeigeLogInit = true;
                }

            }

            return true;
        }

        private bool HoleDaten(string IdAbgleich)
        {

            string sql;
            // Single quotes in the Id are doubled; a null Id yields ID_GUID = '', which matches no
            // row.
            sql = $"SELECT * FROM T_Vwg_Abgleich_Kunde WHERE ID_GUID = '{IdAbgleich?.Replace("'", "''")}'";

            if (!m_DBPara.SQLAbfrage(sql))
            {
                if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.mittel, $"      \t  SQL fehlgeschlagen:\r\n\r\n{sql}\r\n"); }
                if (m_DBPara.Reader != null) if (!m_DBPara.Reader.IsClosed) m_DBPara.Reader.Close();
                return false;
            }
            if (!m_DBPara.Reader.HasRows)
            {
                if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.gering, $"        \t  SQL liefert keine Werte:\r\n\r\n{sql}\r\n"); }
                if (m_DBPara.Reader != null) if (!m_DBPara.Reader.IsClosed) m_DBPara.Reader.Close();
                return false;
            }

            // Only the first row is used if several rows share the Id.
            if (m_DBPara.Reader.Read())
            {
                m_AktuellerAbgleich = new Abgleich();
                m_AktuellerAbgleich.m_Tabelle = m_DBPara.Reader["TABELLE"].ToString().Trim();
                m_AktuellerAbgleich.m_Felder = m_DBPara.Reader["FELDER"].ToString().Trim();
                m_AktuellerAbgleich.m_Richtung = m_DBPara.Reader["RICHTUNG"].ToString().Trim();
                // Convert.ToBoolean takes the Yes/No value, and a NULL (DBNull) would make it
                // throw InvalidCastException.
                m_AktuellerAbgleich.m_Vollstaendig = Convert.ToBoolean(m_DBPara.Reader["VOLLSTAENDIG"]);
                m_AktuellerAbgleich.m_Aktiv = Convert.ToBoolean(m_DBPara.Reader["AKTIV"]);
            }
            if (m_DBPara.Reader != null) if (!m_DBPara.Reader.IsClosed) m_DBPara.Reader.Close();

            return true;
        }

        private bool TabellenAbgleich(string Tabelle)
        {

            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.keine, $"        \t  Tabelle '{Tabelle}': Beginne ACCESS Tabelle holen.");

            //------------------------------------

            string sqlAkzeptiert = $"select * from `{Tabelle}`";
            // Any exception here returns false without its own log entry, and AbgleichDurchfuehren
            // then logs the job as failed.
            try
            {
                DataTable dtQuell = new DataTable(Tabelle);
                OleDbCommand Befehl_AK = new OleDbCommand(sqlAkzeptiert, m_DBQuelle.Verbindung);
                OleDbDataAdapter DA_AK = new OleDbDataAdapter(Befehl_AK);
                // FillSchema runs before Fill so the columns carry the source types that SQLWert
                // branches on.
                DA_AK.FillSchema(dtQuell, SchemaType.Source);
                DA_AK.Fill(dtQuell);

                // The target is loaded once before any insert, so rows inserted in this loop are
                // not added to dtZiel; two equal source rows are both inserted.
                DataTable dtZiel = new DataTable(Tabelle);
                OleDbCommand Befehl_M2 = new OleDbCommand(sqlAkzeptiert, m_DBZiel.Verbindung);
                OleDbDataAdapter DA_M2 = new OleDbDataAdapter(Befehl_M2);
                DA_M2.FillSchema(dtZiel, SchemaType.Source);
                DA_M2.Fill(dtZiel);

                // Field names are split on ';', are not trimmed, and must match the column names
                // exactly.
                string[] SpaltenArray = m_AktuellerAbgleich.m_Felder.Split(new char[] { ';' });

                List<string> Spalten = new List<string>();
                foreach (string Spalte in SpaltenArray)
                {
                    if (!string.IsNullOrWhiteSpace(Spalte))
                    {
                        Spalten.Add(Spalte);
                    }
                }

                int[] Indices;

                // Positions are looked up separately in each table because the two tables can
                // order their columns differently.
                Indices = new int[Spalten.Count];
                if (!IndicesErmitteln(Spalten, dtQuell, ref Indices))
                {
                    return false;
                }

                int[] Indices_M2;

                Indices_M2 = new int[Spalten.Count];
                if (!IndicesErmitteln(Spalten, dtZiel, ref Indices_M2))
                {
                    return false;
                }

                // Every source row is compared with every target row, so the work grows with the
                // product of the two row counts.
                foreach (DataRow rQuell in dtQuell.Rows)
                {
                    bool fgVorhanden;
                    fgVorhanden = false;

                    foreach (DataRow rZiel in dtZiel.Rows)
                    {
                        bool fgGleich;
                        fgGleich = true;

                        // With an empty field list this loop never runs, so any target row
                        // matches; every source row is inserted only when the target is empty.
                        for (int i = 0; i < Indices.Length; i++)
                        {
                            // Values are compared as text; DBNull gives "", so a NULL and an empty
                            // string count as equal.
                            if (rQuell[Indices[i]].ToString() != rZiel[Indices_M2[i]].ToString())
                            {
                                fgGleich = false;
                                break;
                            }
                        }

                        if (fgGleich)
                        {
                            fgVorhanden = true;
                            break;
                        }
                    }

                    if (!fgVorhanden)
                    {
                        string sqlSpalten;
                        string sqlWerte;

                        sqlSpalten = "";
                        sqlWerte = "";
                        // The INSERT copies every source column, not only the key columns, so each
                        // source column name must exist in the target table.
                        for (int i = 0; i < dtQuell.Columns.Count; i++)
                        {
                            string AkWert;
                            string AkSpaltenTyp;
                            string AkSpaltenName;

                            // Numbers in the invariant culture (1.5, not 1,5) stay one value in the
                            // list; dates keep the current culture for CDATE.
                            AkWert = rQuell.ItemArray[i] is DateTime ? rQuell.ItemArray[i].ToString() : Convert.ToString(rQuell.ItemArray[i], System.Globalization.CultureInfo.InvariantCulture);
                            // The full type name, such as "System.String", is what SQLWert
                            // compares against.
                            AkSpaltenTyp = dtQuell.Columns[i].DataType.ToString();
                            AkSpaltenName = dtQuell.Columns[i].ColumnName;

                            // Values that are empty or whitespace after ToString are left out of
                            // both the column list and the value list.
                            if (!string.IsNullOrWhiteSpace(rQuell[i].ToString()))
                            {
                                if (string.IsNullOrWhiteSpace(sqlSpalten))
                                {
                                    sqlSpalten = "`" + AkSpaltenName + "`";
                                }
                                else
                                {
                                    sqlSpalten = sqlSpalten + ",`" + AkSpaltenName + "`";
                                }

                                if (string.IsNullOrWhiteSpace(sqlWerte))
                                {
                                    sqlWerte = SQLWert(AkWert, AkSpaltenTyp);
                                }
                                else
                                {
                                    sqlWerte = sqlWerte + "," + SQLWert(AkWert, AkSpaltenTyp);
                                }
                            }
                        }

                        // A row with Name O'Neil and Menge 1.5 gives INSERT INTO `T`
                        // (`Name`,`Menge`) VALUES('O''Neil',1.5).
                        if (!SQLAusfuehren(
                                $"INSERT INTO {"`" + Tabelle + "`"} " +
                                $"({sqlSpalten}) " +
                                $"VALUES" +
                                $"({sqlWerte})", m_DBZiel))
                        {
                            // A failed insert is logged and the next row is tried; it does not set
                            // m_FehlerAufgetreten, so the job can still end with status OK.
                            if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.mittel, $"      \t  Datensatz konnte nicht eingefuegt werden!"); }
                            continue;
                        }
                        else
                        {
                            if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.keine, $"      \t  Neuer Datensatz eingefuegt."); }
                        }
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            if (m_Log != null) m_Log.Eintrag(Log.Wichtigkeit.keine, $"        \t  Tabelle '{Tabelle}': Ende ACCESS Tabellen holen.");

            return true;
        }

        /// <summary>
        /// The caller sizes FelderIndices to Felder.Count, so position i holds the column index of
        /// Felder[i].
        /// </summary>
        private bool IndicesErmitteln(List<string> Felder, DataTable dt, ref int[] FelderIndices)
        {

            for (int i = 0; i < FelderIndices.Length; i++)
            {
                // -1 marks a field that has not been found yet.
                FelderIndices[i] = -1;
            }

            for (int i = 0; i < Felder.Count; i++)
            {
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    // The comparison is exact and case-sensitive, and the first column with that
                    // name wins.
                    if (dt.Columns[j].ColumnName == Felder[i])
                    {
                        FelderIndices[i] = j;
                        break;
                    }
                }
            }

            for (int i = 0; i < FelderIndices.Length; i++)
            {
                // A single missing field rejects the whole configuration, and the log entry does
                // not name which field is missing.
                if (FelderIndices[i] == -1)
                {
                    if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.mittel, $"      \t  Feldkonfiguration fehlerhaft!"); }
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Strings and GUIDs are quoted with doubled single quotes, so O'Neil becomes 'O''Neil'.
        /// DateTime is wrapped in CDATE around its ToString text. Every other type is inserted as
        /// its text without quotes.
        /// </summary>
        private string SQLWert(string Wert, string SpaltenTyp)
        {

            string sqlWert;
            sqlWert = Wert;
            if (SpaltenTyp == "System.String" || SpaltenTyp == "System.Guid")
            {
                sqlWert = $"'{Wert.Replace("'", "''")}'";
            }
            else if (SpaltenTyp == "System.DateTime")
            {
                sqlWert = $"CDATE('{Wert}')";
            }

            return sqlWert;
        }

        /// <summary>
        /// The job log is closed first so its file is complete before it is read back. Status
        /// precedence is Fehler, then Warnung, then OK. Date, status and log go into the job's row
        /// of T_Vwg_Abgleich_Kunde.
        /// </summary>
        private bool SchreibeLog(string IdAbgleich)
        {

            m_Log.Schliessen();

            string Log;
            Log = "";
            string Status;
            Status = "OK";
            if (m_FehlerAufgetreten)
            {
                Status = "Fehler";
            }
            else if (m_WarnungAufgetreten)
            {
                Status = "Warnung";
            }
            
            try
            {
                // If reading fails, the exception text is stored in LOG in place of the log
                // contents.
                StreamReader reader = new StreamReader(m_LogDatei);
                Log = reader.ReadToEnd();
                reader.Close();
            }
            catch (Exception ex)
            {
                Log = $"LOG KONNTE NICHT ERSTELLT WERDEN!\r\n\r\nAusnahme:\r\n{ex.ToString()}";
            }

            string sql;

            // DATUM always uses the dd.MM.yyyy HH:mm:ss format. The Id is uppercased and put in
            // braces, so {ab12} or ab12 both become '{AB12}'.
            sql =
$@"
UPDATE
  T_Vwg_Abgleich_Kunde
SET
  DATUM = {"CDATE('" + DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss") + "')"},
  STATUS = {"'" + Status + "'"},
  LOG = {"'" + Log.Replace("'", "''") + "'"}
WHERE
  ID_GUID = {"'{" + IdAbgleich.ToUpper().Replace("{", "").Replace("}", "") + "}'"}";

            // The status goes to the parameter database in its own transaction.
            return SQLAusfuehren(sql, m_DBPara);
        }

        private bool DBVerbindungenHerstellen()
        {

            string Quelldatenbank;
            string Zieldatenbank;

            Quelldatenbank = "";
            Zieldatenbank = "";

            // Only the exact text "SYVELIO->Kunde" copies from cvUDV.mdb to cvUDV_Kunde.mdb. Any other
            // value, including an empty one, copies the other way. Both files are looked up in the
            // current working directory.
            if (m_AktuellerAbgleich.m_Richtung == "SYVELIO->Kunde")
            {
                Quelldatenbank = System.IO.Path.Combine(Environment.CurrentDirectory, "cvUDV.mdb");
                Zieldatenbank = System.IO.Path.Combine(Environment.CurrentDirectory, "cvUDV_Kunde.mdb");
            }
            else
            {
                Quelldatenbank = System.IO.Path.Combine(Environment.CurrentDirectory, "cvUDV_Kunde.mdb");
                Zieldatenbank = System.IO.Path.Combine(Environment.CurrentDirectory, "cvUDV.mdb");
            }
                 
            
            // The source opens first; if the target then fails, the source stays open until the
            // next MDBVerbinden or Schliessen.
            if (!MDBVerbinden(Quelldatenbank, ref m_DBQuelle))
            {
                if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.mittel, $"      \t  Verbindung zu Quell-Datenbank fehlgeschlagen! Pfad: {Quelldatenbank}"); }
                return false;
            }

            if (!MDBVerbinden(Zieldatenbank, ref m_DBZiel))
            {
                if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.mittel, $"      \t  Verbindung zu Ziel-Datenbank fehlgeschlagen! Pfad: {Zieldatenbank}"); }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Replaces db with a new DB object and returns false without throwing if both connection
        /// attempts fail.
        /// </summary>
        private bool MDBVerbinden(string Pfad, ref DB db)
        {
            if (db != null)
            {
                // A State of 0 is ConnectionState.Closed, so only an open connection is closed
                // before the object is dropped.
                if (db.Verbindung.State != 0)
                {
                    db.Schliessen();
                }
                db = null;
            }
            db = new DB();
            // Stays false during the attempts and is set back to true only after a successful
            // connect.
            db.FehlerMeldungAusgeben = false;

            string Provider;
            Provider = "";
            SYVELIO.OleDbDienste.GibJetOleDbProvider(out Provider);
            string VerbindungsString;
            VerbindungsString = $"{Provider};Data Source={Pfad};Persist Security Info=False";
            // A connection without a password is tried first; only if it fails is the password
            // from the config file used.
            if (!db.Verbinden(VerbindungsString))
            {
                VerbindungsString = $"{Provider};Data Source={Pfad};Jet OLEDB:Database Password={GibMdbPasswort()}";
                if (!db.Verbinden(VerbindungsString))
                {
                    return false;
                }
            }

            db.FehlerMeldungAusgeben = true;
            return true;
        }

        private string GibMdbPasswort()
        {
            // Reads the appSetting PasswortParameterMdb from the executing assembly's config file
            // and decrypts it with TripleDes; if the key is missing, Settings returns null and
            // .Value throws.
            return TripleDes.Decrypt(ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location).AppSettings.Settings["PasswortParameterMdb"].Value);
        }

        private bool SQLAusfuehren(string sql, DB db)
        {
            // Each statement gets its own transaction, rolled back if the statement fails and
            // committed otherwise.
            db.TransaktionBeginnen();
            if (!db.SQLAktion(sql))
            {
                if (m_Log != null) { m_Log.Eintrag(Log.Wichtigkeit.mittel, $"      \t  SQL fehlgeschlagen:\r\n\r\n{sql}\r\n"); }
                db.TransaktionAbbrechen();
                return false;
            }
            db.TransaktionBeenden();

            return true;
        }

        /// <summary>
        /// The init log is closed on every call, but Notepad opens only if a job flagged a problem
        /// and the log has not been shown yet.
        /// </summary>
        private void OeffneLog()
        {
            if (m_LogInit != null)
            {
                m_LogInit.Schliessen();

                if (m_fgZeigeLogInit && !m_fgLogInitAngezeigt)
                {
                    m_fgLogInitAngezeigt = true;
                    System.Diagnostics.Process.Start("notepad.exe", m_LogInit.m_LogDateiPfad);
                }
            }
        }

        /// <summary>
        /// The init log is not closed here; only OeffneLog closes it.
        /// </summary>
        private void Schliessen()
        {
            if (m_DBQuelle != null) m_DBQuelle.Schliessen();
            if (m_DBZiel != null) m_DBZiel.Schliessen();
            if (m_DBPara != null) m_DBPara.Schliessen();
            if (m_Log != null) m_Log.Schliessen();
        }

        #endregion methods

    }

}
