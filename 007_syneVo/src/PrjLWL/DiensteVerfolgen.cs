/*
 * Traces services through the cable-fiber network and records every reached cable fiber in the
 * service-tracking table, for fibre (LWL) or copper; for copper, the "_LWL_" table prefix is
 * swapped for "_CU_". Ausfuehren reads configured SQL from the parameter store, prepares commands
 * through InitOracle, clears old results, and loads socket-to-node and fiber-to-cable-end lookups
 * into memory. Start fibers from the service query are written as step 1. Each is then traced
 * breadth-first through FaserVerfolgen, which gets successor fibers either per fiber by SQL or
 * from a preloaded connection map, writes them through ErgebnisSchreiben and flags dead ends. The
 * shared set m_ErgFaserMap lets each cable fiber be written and expanded at most once, which also
 * ends the traversal.
 */
using syneVo;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.IO;
using System.Text;
using SYVELIO;
using System.Linq;

namespace PrjLWL
{
    /// <summary>
    /// diese Klasse sucht von einem Dienst ausgehend alle Kabelfasern die auf diesem Pfad transportiert werden,
    /// schreibt alle Kabelfasern in die Tabelle T_LWL_Dienste_Verfolgen. Weiterhin setzt sie das Flag ist_ende an diejenigen KabelFasern die nicht mehr weiter verfolgt werden können
    /// </summary>
    public class DiensteVerfolgen
    {
        /// <summary>
        /// One traced cable fiber of a service. id_knoten_von is the node where the trace enters
        /// the fiber's cable and id_knoten_nach is the node where it leaves, regardless of the
        /// cable's stored direction.
        /// </summary>
        private struct DienstInfo
        {
            public string id_dienst_faser;
            public string id_kabel_faser;
            /// <summary>
            /// Only filled for start fibers read from the service query; traced successors leave it
            /// unset.
            /// </summary>
            public string id_steckplatz_von;
            public string id_knoten_von;
            public string id_knoten_nach;
        }

        /// <summary>
        /// The two end nodes of a cable, in the cable's stored direction, kept per cable fiber.
        /// </summary>
        private struct KabelInfo
        {
            public string id_knoten_von;
            public string id_knoten_nach;
        }

        public FormHaupt m_FormHaupt;
        private DbCommand m_CmdErgebnis;
        private DbCommand m_CmdFaserVerfolgen;
        private DbCommand m_CmdIstEnde;
        /// <summary>
        /// Cable fibers already written to the result table. This set is shared by all services, so
        /// a fiber is recorded only for the first service that reaches it. It is also what stops
        /// the breadth-first trace from revisiting fibers.
        /// </summary>
        private HashSet<string> m_ErgFaserMap = new HashSet<string>();

        /// <summary>
        /// Cable fiber id mapped to its cable's from and to nodes; fibers missing here are never
        /// written or traced.
        /// </summary>
        private Dictionary<string, KabelInfo> m_KabelfaserKnotenMap = new Dictionary<string, KabelInfo>();
        /// <summary>
        /// Predecessor fiber id mapped to its successor fiber ids. It is only filled when tracing
        /// runs in memory.
        /// </summary>
        private Dictionary<string, List<string>> m_FaserVerbindungMap = new Dictionary<string, List<string>>();
        private string m_ParSQLFaserVerfolgen;
        private TKNetz m_NetzArt;

        /// <summary>
        /// Only set from the copper parameter; for LWL it stays false, so LWL tracing always uses
        /// the per-fiber SQL.
        /// </summary>
        private bool m_fgImArbeitsspeicher;
        private bool m_fgSplitterBerücksichtigen;

        public enum TKNetz
        {
            LWL, Kupfer
        }

        public DiensteVerfolgen(FormHaupt frmHauptEin)
        {
            m_FormHaupt = frmHauptEin;
        }

        /// <summary>
        /// Returns false as soon as a parameter, query or write fails. These fields are not cleared
        /// at the start, so a second call on the same instance keeps the lookups and the
        /// written-fiber set from the first call.
        /// </summary>
        public bool Ausfuehren(TKNetz NetzArtEin)
        {
            string mySQL = "";
            string fgSQLAlt;
            syneVo.DBFactory DB = m_FormHaupt.m_DB;
            m_NetzArt = NetzArtEin;
            string mySQLDienste = "";
            string fgImArbeitsspeicherRef = "";
            #region SQLs mit den Einstellungen in T_LWL_Parameter einlesen
            if (m_NetzArt == TKNetz.LWL)
            {
                if (!m_FormHaupt.GibParAllg("LWL > Dienste verfolgen > 1. SQL: Dienste", ref mySQLDienste, true)) return false;
                if (!m_FormHaupt.GibParAllg("LWL > Dienste verfolgen > 2. SQL: Faser verfolgen", ref m_ParSQLFaserVerfolgen, true)) return false;

                // The flag is set when the parameter value contains "ja" anywhere, ignoring case,
                // so "Ja" or "JA" both enable it.
                if (m_FormHaupt.GibParAllg("LWL > Dienste verfolgen > Splitter berücksichtigen", ref fgImArbeitsspeicherRef, false) && Regex.IsMatch(fgImArbeitsspeicherRef, "ja", RegexOptions.IgnoreCase))
                {
                    m_fgSplitterBerücksichtigen = true;
                }
            }
            else
            {
                if (m_FormHaupt.GibParAllg("Kupfer > Dienste verfolgen > im Arbeitsspeicher", ref fgImArbeitsspeicherRef, false) && Regex.IsMatch(fgImArbeitsspeicherRef, "ja", RegexOptions.IgnoreCase))
                {
                    m_fgImArbeitsspeicher = true;
                }
                if (!m_FormHaupt.GibParAllg("Kupfer > Dienste verfolgen > 1. SQL: Dienste", ref mySQLDienste, true)) return false;
                // The in-memory flag must be read first because it decides which follow-fiber SQL
                // is loaded. That SQL has a different shape: it is run once here and returns fiber
                // pairs instead of taking a fiber id.
                if (!m_fgImArbeitsspeicher)
                {
                    if (!m_FormHaupt.GibParAllg("Kupfer > Dienste verfolgen > 2. SQL: Faser verfolgen", ref m_ParSQLFaserVerfolgen, true)) return false;
                }
                else
                {
                    if (!m_FormHaupt.GibParAllg("Kupfer > Dienste verfolgen > 2. SQL: Faser verfolgen - im Arbeitsspeicher", ref m_ParSQLFaserVerfolgen, true)) return false;
                }
            }
            #endregion

            // die speziellen Prepared Statements vorbereiten
            if (!InitOracle()) return false;

            #region Dienste mit Anfangsknoten

            #region alte Sätze löschen

            string idProjekt = "";
            // A negative index means the grid has no ID_PROJEKT column. Then the placeholder stays
            // in the service SQL and all old results are deleted.
            int sIDProjekt = m_FormHaupt.DataGridSpaltenIndex("ID_PROJEKT");

            if (sIDProjekt >= 0 && m_FormHaupt.m_DataGrid.Rows.Count > 0)
            {
                idProjekt = m_FormHaupt.m_DataGrid.Rows[0].Cells[sIDProjekt].Value.ToString();
                // Single quotes are doubled because the id is pasted into the SQL text as a
                // literal.
                mySQLDienste = mySQLDienste.Replace("^ID_PROJEKT", idProjekt.Replace("'", "''"));
            }
            // The projects are only counted for LWL, so for copper the count stays 1 and the whole
            // result table is always emptied.
            int iNrOfProjekts = 1;
            if (m_NetzArt == TKNetz.LWL)
            {
                fgSQLAlt = ("SELECT count(*) FROM T_LWL_Projekte");
                if (!DB.SQLAbfrage(fgSQLAlt)) return false;
                DB.Reader.Read();
                iNrOfProjekts = Convert.ToInt32(DB.Reader[0]);
                DB.Reader.Close();
            }
            // With no project id or only one project, everything is deleted. Otherwise only rows
            // whose service fiber belongs to a service of the current project are removed.
            if (idProjekt == "" || iNrOfProjekts == 1)
            {
                fgSQLAlt = "DELETE FROM T_LWL_DIENSTE_VERFOLGEN";
            }
            else
            {
                fgSQLAlt =
                    $@"
DELETE FROM T_LWL_DIENSTE_VERFOLGEN 
WHERE
 ID_DIENST_FASER IN
 (
   SELECT
    df.id_guid
   FROM
    T_LWL_DIENSTE d
     JOIN T_LWL_DIENSTE_FASERN df
      ON df.id_dienst = d.id_guid
   WHERE
    d.id_projekt = '{idProjekt.Replace("'", "''")}'
 )";
            }
            if (m_NetzArt == TKNetz.Kupfer)
            {
                fgSQLAlt = fgSQLAlt.Replace("_LWL_", "_CU_");
            }
            if (!DB.SQLAktion(fgSQLAlt)) return false;
            #endregion

            // die Knoten stehen in der Tabelle T_LWL_RANGIER_FELDER 
            // => wir holen die ID des Knoten anhand der ID des Steckplatzes aus der Tabelle heraus
            Dictionary<string, string> knotenMap = new Dictionary<string, string>();
            mySQL = @"
SELECT DISTINCT 
 rs.id_guid as Steckplatz_id,
 kn.id_guid as Knoten_Id
 
FROM
 T_LWL_RANGIER_STECKPLAETZE rs
  JOIN T_LWL_RANGIER_FELDER rf
   ON rf.id_guid = rs.id_rangier_feld
  JOIN T_LWL_Knoten kn
   ON kn.id_guid = rf.id_knoten
";
            if (m_NetzArt == TKNetz.Kupfer)
            {
                mySQL = mySQL.Replace("_LWL_", "_CU_");
            }

            // Splitter and splitter-box outputs are added as extra sources, each mapped to its
            // splitter's node. This lets a service whose socket is a splitter output still find a
            // start node.
            if (m_NetzArt == TKNetz.LWL && m_fgSplitterBerücksichtigen)
            {
                mySQL += @"
UNION ALL

SELECT DISTINCT
 spa.id_guid,
 sp.id_knoten

FROM
 T_LWL_SPLITTER_AUSGAENGE spa
 
  JOIN T_LWL_Splitter sp
   ON sp.id_guid = spa.id_splitter

UNION ALL

SELECT DISTINCT
 spa.id_guid,
 sp.id_knoten

FROM
 T_LWL_SPLITTERBOX_AUSGAENGE spa
 
  JOIN T_LWL_Splitterbox sp
   ON sp.id_guid = spa.id_splitter

";
            }

            if (!DB.SQLAbfrage(mySQL)) return false;
            while (DB.Reader.Read())
            {
                string signalquelleId = DB.Reader["Steckplatz_id"].ToString();
                string knotenId = DB.Reader["Knoten_Id"].ToString();
                // Duplicate socket ids from the union overwrite earlier entries, so the last row
                // read wins.
                knotenMap[signalquelleId] = knotenId;
            }
            DB.Reader.Close();

            mySQL = @"
SELECT DISTINCT 
 kf.id_guid as Kabelfaser_id,
 knVon.id_guid as KnotenVon_Id,
 knNach.id_guid as KnotenNach_Id
 
FROM
 T_LWL_KABEL_FASERN kf
  JOIN T_LWL_Kabel k
   ON k.id_guid = kf.id_kabel

  JOIN T_LWL_Knoten knVon
   ON knVon.id_guid = k.id_knoten_von

  JOIN T_LWL_Knoten knNach
   ON knNach.id_guid = k.id_knoten_nach
";
            if (m_NetzArt == TKNetz.Kupfer)
            {
                mySQL = mySQL.Replace("_LWL_", "_CU_");
            }
            if (!DB.SQLAbfrage(mySQL)) return false;
            while (DB.Reader.Read())
            {
                KabelInfo kabelInfo;
                string kabelfaserId = DB.Reader["Kabelfaser_id"].ToString();
                kabelInfo.id_knoten_von = DB.Reader["KnotenVon_Id"].ToString();
                kabelInfo.id_knoten_nach = DB.Reader["KnotenNach_Id"].ToString();

                // Each cable fiber keeps its cable's ends in stored direction. The orientation for
                // a trace is worked out later by comparing nodes.
                m_KabelfaserKnotenMap[kabelfaserId] = kabelInfo;
            }
            DB.Reader.Close();

            List<DienstInfo> kabelFaserErsteEbene = new List<DienstInfo>();

            // The service SQL must return the columns id_dienst_faser, id_kabel_faser and
            // id_steckplatz.
            if (!DB.SQLAbfrage(mySQLDienste)) return false;
            while (DB.Reader.Read())
            {
                DienstInfo diensteFaser;
                diensteFaser.id_dienst_faser = DB.Reader["id_dienst_faser"].ToString();
                diensteFaser.id_kabel_faser = DB.Reader["id_kabel_faser"].ToString();
                diensteFaser.id_steckplatz_von = DB.Reader["id_steckplatz"].ToString();
                // Service rows whose socket has no node in knotenMap are neither written nor
                // traced further.
                if (!knotenMap.TryGetValue(diensteFaser.id_steckplatz_von, out diensteFaser.id_knoten_von)) continue;

                // Start fibers whose cable fiber is not in the cable lookup are skipped without
                // being written or traced.
                if (m_KabelfaserKnotenMap.ContainsKey(diensteFaser.id_kabel_faser))
                {
                    KabelInfo anschlussInfo = m_KabelfaserKnotenMap[diensteFaser.id_kabel_faser];
                    // The far end is whichever cable end is not the socket's node. For example,
                    // with a cable from A to B and the socket at A, the trace goes towards B; with
                    // the socket at B, it goes towards A.
                    diensteFaser.id_knoten_nach = anschlussInfo.id_knoten_von == diensteFaser.id_knoten_von ? anschlussInfo.id_knoten_nach : anschlussInfo.id_knoten_von;
                    kabelFaserErsteEbene.Add(diensteFaser);
                    
                    // Written as step 1 and not as an end. The direction flag is 1 when the socket
                    // sits at the cable's from node, meaning the trace runs along the cable's
                    // stored direction. The start fiber is added to the first level even when
                    // another service already recorded it, in which case nothing is written.
                    string kabelFaserzugetrennteEndeId = m_KabelfaserKnotenMap[diensteFaser.id_kabel_faser].id_knoten_von;

                    // Kabelfaser in Tabelle T_LWL_DIENSTE_VERFOLGEN eintragen
                    if (!ErgebnisSchreiben(diensteFaser.id_dienst_faser, diensteFaser.id_kabel_faser, diensteFaser.id_knoten_von == kabelFaserzugetrennteEndeId, 1, 0)) return false;
                }
            }
            DB.Reader.Close();

            #endregion

            // The in-memory SQL returns predecessor fiber in column 0 and successor fiber in
            // column 1. Consecutive rows with the same predecessor are collected into one list.
            // This needs the rows sorted by column 0: a predecessor appearing in two separate runs
            // has its first list replaced by the second.
            if (m_fgImArbeitsspeicher)
            {
                string idKabelFaserVor = "";
                string idKabelFaserNach = "";
                string idKabelFaserNachAlt = "";
                List<string> idKabelFaserNachList = new List<string>();

                if (!DB.SQLAbfrage(m_ParSQLFaserVerfolgen)) return false;
                while (DB.Reader.Read())
                {
                    idKabelFaserVor = DB.Reader[0].ToString();
                    idKabelFaserNachAlt = DB.Reader[1].ToString();
                    // Self-links and rows with an empty fiber id are dropped before grouping.
                    if (idKabelFaserVor == idKabelFaserNachAlt) continue;
                    if (idKabelFaserVor == "") continue;
                    if (idKabelFaserNachAlt == "") continue;

                    if (idKabelFaserVor != idKabelFaserNach)
                    {
                        // erstmal nachfolgende in das Dictionary einfügen
                        if (idKabelFaserNachList.Count > 0)
                        {
                            m_FaserVerbindungMap[idKabelFaserNach] = idKabelFaserNachList;
                            idKabelFaserNachList = new List<string>();
                        }
                    }
                    // Verbindung in die Liste
                    idKabelFaserNachList.Add(idKabelFaserNachAlt);
                    // idKabelFaserNach holds the predecessor of the previous row, so a change in
                    // column 0 closes the current group. For example, rows (A,B), (A,C), (D,E)
                    // give A→[B,C] when D is read and D→[E] after the loop.
                    idKabelFaserNach = idKabelFaserVor;
                }
                DB.Reader.Close();
                // letzte Verbindung noch einfügen
                if (idKabelFaserNachList.Count > 0)
                {
                    m_FaserVerbindungMap[idKabelFaserNach] = idKabelFaserNachList;
                }
            }

            // Progressbar initieren
            ToolStripProgressBar pb = m_FormHaupt.pbSQLite;
            pb.Visible = true;
            pb.Minimum = 0;
            // The bar counts start fibers only, not the fibers reached from them.
            pb.Maximum = kabelFaserErsteEbene.Count;
            pb.Value = 0;

            ToolStripLabel lb = m_FormHaupt.lbProgressBar;
            lb.Text = "Dienste verfolgen";
            lb.Visible = true;
            // der WarteMausZeiger ist nötig, da wir die Schleife durch die erste Ebene abarbeiten
            // die Enden der Dienste werden in FaserVerfolgen auf die Platte geschrieben und von hier aus nicht bearbeitet
            using (new WarteMausZeiger(m_FormHaupt))
            {
                // für die erste Ebene können wir die Abarbeitungsreihenfolge selbst bestimmen, da wir aber 
                // so gut wie ohne Index arbeiten, steht eine konstant schnelle Abarbeitung im Vordergrund, so dass 
                // keine Baumstruktur aufgebaut wird, sondern einfach Pfade aufgeführt. Auf Verzweigungen an Splittern und 
                // Spleisspunkten wird einfach dadurch reagiert, dass ein mehrmaliges durchlaufen der entsprechenden Pfade erfolgt
                foreach (DienstInfo diensteFaser in kabelFaserErsteEbene)
                {
                    // Progressbar fetticheiten
                    pb.Value++;
                    // zwischendurch Application.DoEvents(), damit Ergebnisse in der DataGridView erscheinen
                    Application.DoEvents();

                    // wenn die Kabelfaser noch nicht in der FaserErgListe ist dann verfolge die Faser anhand des knoten_nach der Kabelfaser
                    List<DienstInfo> queue = new List<DienstInfo>();
                    queue.Add(diensteFaser);

                    List<DienstInfo> newFibers = new List<DienstInfo>();
                    // schritt is not a depth level. It grows by one per fiber taken from the
                    // queue, so the children of the k-th dequeued fiber are written with step k+1,
                    // and the first successors get 2.
                    int schritt = 1;
                    while (queue.Count > 0)
                    {
                        DienstInfo dienstFaser = queue[0];
                        queue.RemoveAt(0);

                        // The queue cannot grow without bound, because FaserVerfolgen only returns
                        // fibers that were not yet in m_ErgFaserMap and records each of them there
                        // before returning.
                        if (!FaserVerfolgen(dienstFaser, ++schritt, out newFibers)) return false;

                        foreach (DienstInfo faser in newFibers)
                        {
                            queue.Add(faser);
                        }
                    }
                }
            }
            // Dienstverfolgung von 0Hz-Diensten vererben
            DienstVerfolgungVererben verfolgungVererben = new DienstVerfolgungVererben(m_FormHaupt);
            // Its return value is not checked, so this run still reports success if that step
            // fails.
            verfolgungVererben.Ausfuehren(this.m_NetzArt);
            if (m_fgSplitterBerücksichtigen)
            {
                SplitterDiensteKontrollieren();
            }

            pb.Visible = false;
            lb.Visible = false;

            // The count is the number of distinct cable fibers recorded in this run, over all
            // services.
            MessageBox.Show(String.Format("{0} Fasern mit Diensten versehen!", m_ErgFaserMap.Count), "Meldung", MessageBoxButtons.OK, MessageBoxIcon.Information);
            m_FormHaupt.DataGridFuellen("", true);
            return true;
        }

        /// <summary>
        /// Bereitstellung der vordefinierten Befehle, 
        /// ermöglcht das mehrfache Ausführen der SQLs mit neuen Parameterwerten bei Vermeidung ihrer Neuübersetzung (prepare), 
        /// zu Bedenken ist aber, dass jede Connection ihre eigenen Cursor hat 
        ///  Anmerkung: die Referenz auf die Datenbank wird benötigt, um auf die gleiche Connection wie DBFactory Obj. zuzugreifen
        /// </summary>
        private bool InitOracle()
        {
            // Parameter markers use the ":" prefix, and the values are set per call in
            // ErgebnisSchreiben.
            string mySQL = @"INSERT INTO T_LWL_DIENSTE_VERFOLGEN
            (
                ID_KABEL_FASER,
                ID_DIENST_FASER,
                VERLAUF_IN_KABELRICHTUNG,
                SCHRITT,
                IST_ENDE
              )
            VALUES
            (
                :ID_KABEL_FASER,
                :ID_DIENST_FASER,
                :VERLAUF_IN_KABELRICHTUNG,
                :SCHRITT,
                :IST_ENDE
            )";
            if (m_NetzArt == TKNetz.Kupfer)
            {
                mySQL = mySQL.Replace("_LWL_", "_CU_");
            }

            // All commands are created on the DBFactory's own connection, so they share its
            // session with the reader queries and deletes in Ausfuehren. This method must run
            // after m_NetzArt, m_fgImArbeitsspeicher and m_ParSQLFaserVerfolgen are set.
            m_CmdErgebnis = m_FormHaupt.m_DB.Verbindung.CreateCommand();
            m_CmdErgebnis.CommandText = mySQL;

            var ppa = m_CmdErgebnis.CreateParameter();
            ppa.ParameterName = "ID_KABEL_FASER";
            ppa.DbType = DbType.String;
            m_CmdErgebnis.Parameters.Add(ppa);

            ppa = m_CmdErgebnis.CreateParameter();
            ppa.ParameterName = "ID_DIENST_FASER";
            ppa.DbType = DbType.String;
            m_CmdErgebnis.Parameters.Add(ppa);

            ppa = m_CmdErgebnis.CreateParameter();
            ppa.ParameterName = "VERLAUF_IN_KABELRICHTUNG";
            ppa.DbType = DbType.Int32;
            m_CmdErgebnis.Parameters.Add(ppa);

            ppa = m_CmdErgebnis.CreateParameter();
            ppa.ParameterName = "SCHRITT";
            ppa.DbType = DbType.Int32;
            m_CmdErgebnis.Parameters.Add(ppa);

            ppa = m_CmdErgebnis.CreateParameter();
            ppa.ParameterName = "IST_ENDE";
            ppa.DbType = DbType.Int32;
            m_CmdErgebnis.Parameters.Add(ppa);

            // In memory mode no follow-fiber command is created. FaserVerfolgen then reads only
            // m_FaserVerbindungMap.
            if (!m_fgImArbeitsspeicher)
            {
                m_CmdFaserVerfolgen = m_FormHaupt.m_DB.Verbindung.CreateCommand();
                m_CmdFaserVerfolgen.CommandText = m_ParSQLFaserVerfolgen;

                var ppa1 = m_CmdFaserVerfolgen.CreateParameter();
                ppa1.ParameterName = "ID_KABEL_FASER";
                ppa1.DbType = DbType.String;
                m_CmdFaserVerfolgen.Parameters.Add(ppa1);
            }

            // Marks a fiber as the end of a path, but only in the row written for the same service
            // fiber.
            mySQL = @"
UPDATE
 T_LWL_DIENSTE_VERFOLGEN
SET
 IST_ENDE = 1
WHERE 
 ID_KABEL_FASER = :ID_KABEL_FASER
 AND ID_DIENST_FASER  = :ID_DIENST_FASER";

            if (m_NetzArt == TKNetz.Kupfer)
            {
                mySQL = mySQL.Replace("_LWL_", "_CU_");
            }

            m_CmdIstEnde = m_FormHaupt.m_DB.Verbindung.CreateCommand();
            m_CmdIstEnde.CommandText = mySQL;

            var ppb = m_CmdIstEnde.CreateParameter();
            ppb.ParameterName = "ID_KABEL_FASER";
            ppb.DbType = DbType.String;
            m_CmdIstEnde.Parameters.Add(ppb);

            ppb = m_CmdIstEnde.CreateParameter();
            ppb.ParameterName = "ID_DIENST_FASER";
            ppb.DbType = DbType.String;
            m_CmdIstEnde.Parameters.Add(ppb);

            mySQL = @"
ALTER TABLE T_LWL_DIENSTE_VERFOLGEN
ADD(VERLAUF_IN_KABELRICHTUNG INTEGER)
";
            if (m_NetzArt == TKNetz.Kupfer)
            {
                mySQL = mySQL.Replace("_LWL_", "_CU_");
            };
            // Adds the direction column when the table lacks it. Errors are ignored, so the call
            // does nothing when the column already exists.
            m_FormHaupt.m_DB.SQLAktion(mySQL, FehlerArten.Ignorieren);

            return true;
        }

        /// <summary>
        /// Deduplicates by cable fiber alone, not per service. A fiber already recorded returns
        /// true without writing anything. The fiber is added to the set before the insert, so it
        /// stays marked even when the insert fails and false is returned.
        /// </summary>
        private bool ErgebnisSchreiben(string id_dienst_faser, string id_kabel_faser, bool fgVerlaufInKabelRichtung, int Schritt, int ist_ende)
        {
            if (m_ErgFaserMap.Contains(id_kabel_faser)) return true;

            m_ErgFaserMap.Add(id_kabel_faser);

            m_CmdErgebnis.Parameters["ID_DIENST_FASER"].Value = id_dienst_faser;
            m_CmdErgebnis.Parameters["ID_KABEL_FASER"].Value = id_kabel_faser;
            m_CmdErgebnis.Parameters["VERLAUF_IN_KABELRICHTUNG"].Value = fgVerlaufInKabelRichtung ? 1 : 0;
            m_CmdErgebnis.Parameters["SCHRITT"].Value = Schritt;
            m_CmdErgebnis.Parameters["IST_ENDE"].Value = ist_ende;
            try
            {
                m_CmdErgebnis.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                MeldungsFenster.Zeigen(e);
                return false;
            }
            return true;
        }


        /// <summary>
        /// Finds the successors of one fiber, writes each new one with the given step, and returns
        /// them as the next queue entries. When nothing new is found, the start fiber is flagged as
        /// an end. False is returned only when a query or the end update throws.
        /// </summary>
        private bool FaserVerfolgen(DienstInfo kabel_faser_start, int Schritt, out List<DienstInfo> kabel_faser_next_feld)
        {
            kabel_faser_next_feld = new List<DienstInfo>();
            if (!m_fgImArbeitsspeicher)
            {
                // The follow-fiber SQL takes the current cable fiber id, and column 0 of each row
                // is a connected successor fiber.
                m_CmdFaserVerfolgen.Parameters["id_kabel_faser"].Value = kabel_faser_start.id_kabel_faser;
                try
                {
                    DbDataReader rd = m_CmdFaserVerfolgen.ExecuteReader();

                    DienstInfo diensteFaser;
                    while (rd.Read())
                    {
                        diensteFaser = new DienstInfo();
                        diensteFaser.id_dienst_faser = kabel_faser_start.id_dienst_faser;
                        diensteFaser.id_kabel_faser = rd[0].ToString();

                        // Successors already recorded, for any service, are skipped. Successors
                        // with unknown cable ends are skipped as well.
                        if (m_ErgFaserMap.Contains(diensteFaser.id_kabel_faser)) continue;
                        if (!m_KabelfaserKnotenMap.ContainsKey(diensteFaser.id_kabel_faser))
                        {
                            continue;
                        }
                        KabelInfo anschlussInfo = m_KabelfaserKnotenMap[diensteFaser.id_kabel_faser];
                        // When the trace arrives at the successor cable's from node, it runs with
                        // the cable; otherwise the ends are swapped. For example, arriving at B, a
                        // cable B→C gives von B, nach C and flag 1, while a cable C→B gives von B,
                        // nach C and flag 0.
                        if (kabel_faser_start.id_knoten_nach == anschlussInfo.id_knoten_von)
                        {
                            diensteFaser.id_knoten_von = anschlussInfo.id_knoten_von;
                            diensteFaser.id_knoten_nach = anschlussInfo.id_knoten_nach;
                        }
                        else
                        {
                            diensteFaser.id_knoten_von = anschlussInfo.id_knoten_nach;
                            diensteFaser.id_knoten_nach = anschlussInfo.id_knoten_von;
                        }
                        // Kabelfaser in Tabelle T_LWL_DIENSTE_VERFOLGEN eintragen
                        ErgebnisSchreiben(diensteFaser.id_dienst_faser, diensteFaser.id_kabel_faser, kabel_faser_start.id_knoten_nach == anschlussInfo.id_knoten_von, Schritt, 0);
                        // Kabelfaser in Recursionsliste eintragen
                        kabel_faser_next_feld.Add(diensteFaser);
                    }

                    rd.Close();
                }
                catch (Exception e)
                {
                    MeldungsFenster.Zeigen(e);
                    return false;
                }
            }
            else
            {
                // Fibers without an entry in the connection map have no successors and fall
                // through to the end flag below.
                if (m_FaserVerbindungMap.ContainsKey(kabel_faser_start.id_kabel_faser))
                {
                    DienstInfo diensteFaser;
                    foreach (string idKabelFaserNachAlt in m_FaserVerbindungMap[kabel_faser_start.id_kabel_faser])
                    {
                        diensteFaser = new DienstInfo();
                        diensteFaser.id_dienst_faser = kabel_faser_start.id_dienst_faser;
                        diensteFaser.id_kabel_faser = idKabelFaserNachAlt;

                        if (m_ErgFaserMap.Contains(diensteFaser.id_kabel_faser)) continue;
                        if (!m_KabelfaserKnotenMap.ContainsKey(diensteFaser.id_kabel_faser)) continue;

                        KabelInfo anschlussInfo = m_KabelfaserKnotenMap[diensteFaser.id_kabel_faser];
                        if (kabel_faser_start.id_knoten_nach == anschlussInfo.id_knoten_von)
                        {
                            diensteFaser.id_knoten_von = anschlussInfo.id_knoten_von;
                            diensteFaser.id_knoten_nach = anschlussInfo.id_knoten_nach;
                        }
                        else
                        {
                            diensteFaser.id_knoten_von = anschlussInfo.id_knoten_nach;
                            diensteFaser.id_knoten_nach = anschlussInfo.id_knoten_von;
                        }
                        // Kabelfaser in Tabelle T_LWL_DIENSTE_VERFOLGEN eintragen
                        ErgebnisSchreiben(diensteFaser.id_dienst_faser, diensteFaser.id_kabel_faser, kabel_faser_start.id_knoten_nach == anschlussInfo.id_knoten_von, Schritt, 0);
                        // Kabelfaser in Recursionsliste eintragen
                        kabel_faser_next_feld.Add(diensteFaser);
                    }
                }
            }

            // A fiber counts as an end both when it has no connections and when all of its
            // successors were already recorded or had unknown cable ends.
            if (kabel_faser_next_feld.Count == 0)
            {
                m_CmdIstEnde.Parameters["id_dienst_faser"].Value = kabel_faser_start.id_dienst_faser;
                // If this fiber was recorded under another service, the update matches no row and
                // nothing is flagged.
                m_CmdIstEnde.Parameters["id_kabel_faser"].Value = kabel_faser_start.id_kabel_faser;

                try
                {
                    m_CmdIstEnde.ExecuteNonQuery();
                }
                catch (Exception e)
                {
                    MeldungsFenster.Zeigen(e);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs a configured check query whose rows each carry a message in the column
        /// Fehlermeldung. Any messages are written to a fixed file in the temp folder, which is
        /// then opened in Notepad. With no rows, no file is written.
        /// </summary>
        private bool SplitterDiensteKontrollieren()
        {
            string sqlSplitterDienste = "";
            if (!m_FormHaupt.GibParAllg("LWL > Dienste verfolgen > Splitter-Dienste kontrollieren > SQL", ref sqlSplitterDienste, true)) return false;
            syneVo.DBFactory DB = m_FormHaupt.m_DB;

            List<string> splittersMitFehlerhaftenDiensten = new List<string>();
            if (!DB.SQLAbfrage(sqlSplitterDienste)) return false;
            while (DB.Reader.Read())
            {
                splittersMitFehlerhaftenDiensten.Add(DB.Reader["Fehlermeldung"].ToString());
            }
            DB.Reader.Close();

            if (splittersMitFehlerhaftenDiensten.Count > 0)
            {
                // Temp-Datei öffnen
                string dateiname = Path.Combine(Path.GetTempPath(), "Splitterdienste kontrollieren.err");
                // The file is overwritten on each run and written with the system's default ANSI
                // code page.
                using (StreamWriter writer = new StreamWriter(dateiname, false, Encoding.Default))
                {
                    writer.WriteLine("bei folgenden Splittern stimmen ankommende und eingegebene Multiplex-Dienste nicht überein:\n\n");
                    foreach (string fehlerString in splittersMitFehlerhaftenDiensten)
                    {
                        // WriteLine adds its own line break after the explicit "\n", so each
                        // message is followed by a blank line.
                        writer.WriteLine($"{fehlerString}\n");
                    }
                }
                Process.Start("notepad", dateiname);
            }

            return true;
        }
    }
}
