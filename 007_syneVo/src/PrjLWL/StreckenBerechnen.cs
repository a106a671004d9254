/*
 * Computes fibre routes through the network and stores them in the database. Ausfuehren reads the
 * customer code and calls InitOracle. InitOracle prepares two insert commands, empties
 * T_LWL_STRECKEN and loads three in-memory lookup maps. Ausfuehren then queries the start slots,
 * and for each one StreckeVerfolgen walks fibre → slot → opposite slot → fibre through those maps
 * until no unvisited step is left. ErgebnisSchreiben then inserts one route row and one row per
 * fibre leg. InitOracle must run first, because the other two methods rely on the commands and
 * maps it fills.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.Data.Common;

using SYVELIO;

namespace PrjLWL
{

    // Streckenberechnung

    public class StreckenBerechnen
    {
        // ***** Enums *****
        public enum eNetz { LWL, Kupfer };

        // ***** member *****

        public syneVo.FormHaupt m_FormHaupt;

        /// <summary>
        /// Customer short code, filled by reference in Ausfuehren; one specific value adds a
        /// project filter to the start-slot query.
        /// </summary>
        private string m_Kunde;
        
        /// <summary>
        /// Parameterised insert commands, built once in InitOracle and reused for every route; only
        /// their parameter values change between executions.
        /// </summary>
        private DbCommand m_CmdErgebnisStrecke;
        private DbCommand m_CmdErgebnisFaser;

        /// <summary>
        /// One edge from a slot to a connected slot. faser_verbunden comes from the connection
        /// query: always true for patch connections, and taken from the slot's own column for the
        /// self-rows of splice slots.
        /// </summary>
        private struct SteckplatzVerbindungInfo
        {
            public string id_steckplatz_nach;
            public bool faser_verbunden;
        }
        /// <summary>
        /// Fibre id → slots that carry that fibre on their left or right side. It is used to find
        /// where a fibre ends.
        /// </summary>
        private Dictionary<string, HashSet<string>> m_Faser_Steckplatz_Map = new Dictionary<string, HashSet<string>>();
        /// <summary>
        /// Slot id → its left and right fibres; the reverse of the map above, used to leave a slot
        /// over a not yet visited fibre.
        /// </summary>
        private Dictionary<string, HashSet<string>> m_Steckplatz_Faser_Map = new Dictionary<string, HashSet<string>>();
        /// <summary>
        /// Slot id → connected slots, with one self-entry for each slot that has both fibres set.
        /// </summary>
        private Dictionary<string, List<SteckplatzVerbindungInfo>> m_Steckplatz_Verbindungen_Map = new Dictionary<string, List<SteckplatzVerbindungInfo>>();


        /// <summary>
        /// Start of one route. faser_verbunden ends up false if any connection taken during the
        /// walk had its flag false.
        /// </summary>
        struct StreckenInfo
        {
            public string id_steckplatz_von;
            public bool faser_verbunden;
            public string id_faser_von;
        }
        /// <summary>
        /// One leg of a route: a fibre together with the slot it was entered from and the slot
        /// reached at its other end.
        /// </summary>
        struct StreckenFaserInfo
        {
            public string id_faser;
            public string id_steckplatz_von;
            public string id_steckplatz_nach;
        }

        public StreckenBerechnen(syneVo.FormHaupt frmHauptEin)
        {
            m_FormHaupt = frmHauptEin;
        }
        /// <summary>
        /// Returns false only when the customer parameter, InitOracle or the start query fails.
        /// Otherwise it returns true, even if writing stopped early because ErgebnisSchreiben
        /// failed.
        /// </summary>
        public bool Ausfuehren()
        {

            syneVo.DBFactory db = m_FormHaupt.m_DB;
            Stopwatch sw = new Stopwatch();
            // The stopwatch starts before InitOracle, so the reported time includes clearing the
            // table and loading the maps.
            sw.Start();

            // If the customer code can't be read, the run stops before anything is deleted.
            if (!m_FormHaupt.GibParAllg("Kunde > Kürzel", ref m_Kunde, true))
                return false;

            // InitOracle deletes the old routes and fills the maps that StreckeVerfolgen needs, so
            // it must succeed before any tracing starts.
            if (!InitOracle())
                return false;


            // Start slots: slots of patch fields (rf.typ = 1) in nodes of type 1 whose left fibre
            // exists in the fibre table. There is one potential route per row.
            string sql = @"
SELECT
 k.nummer as Knoten_Nummer,
 k.name as Knoten_Name,
 
 rf.Name as Patchfeld_Name,
 
 sp.id_guid as Steckplatz_id,
 sp.Nummer as Steckplatz_Nummer,
 sp.id_faser_links as Faser_id
 
FROM
 t_lwl_knoten k
 
  JOIN T_LWL_RANGIER_FELDER rf
   ON rf.id_knoten = k.id_guid
   
  JOIN T_LWL_RANGIER_STECKPLAETZE sp
   ON sp.id_rangier_feld = rf.id_guid

  JOIN T_LWL_KABEL_FASERN kf
   ON kf.id_guid = sp.id_faser_links
   
WHERE
 (
   k.Typ = 1                         /* POP */
 ) 
 and rf.typ = 1           /* Patchfeld */
";

            // For one customer code only, start nodes are further limited to the project named
            // 'Bestand'.
            if (m_Kunde == "PELRERIA")
            {
                sql += @"
AND k.id_projekt = (SELECT id_guid FROM T_LWL_Projekte WHERE Name = 'Bestand')";
            }

            if (!db.SQLAbfrage(sql))
                return false;

            // All start rows are buffered and the reader is closed before the loop, so no reader
            // from db is still open while inserts run on the same connection.
            List<StreckenInfo> StreckenInfoListe = new List<StreckenInfo>();

            while (db.Reader.Read())
            {
                StreckenInfo SI = new StreckenInfo();
                SI.faser_verbunden = true;
                SI.id_steckplatz_von = db.Reader["Steckplatz_id"].ToString();
                SI.id_faser_von = db.Reader["Faser_id"].ToString();

                StreckenInfoListe.Add(SI);
            }

            db.Reader.Close();

            // Maximum equals the number of start slots and Value rises by one per slot, so the bar
            // is full exactly when the loop ends.
            ToolStripProgressBar ProgressBar = m_FormHaupt.pbSQLite;
            ProgressBar.Visible = true;
            ProgressBar.Minimum = 0;
            ProgressBar.Maximum = StreckenInfoListe.Count;
            ProgressBar.Value = 0;
            
            ToolStripLabel pbLabel = m_FormHaupt.lbProgressBar;
            pbLabel.Text = "Srecken berechnen";
            pbLabel.Visible = true;

            long cntStrecke = 0;
            long cntStreckeFaser = 0;
            // Receives the slot reached at the end of each traced route; that slot is stored as
            // the route's target.
            string StreckePlatzNachOut;

            List<StreckenFaserInfo> FaserInfoListe = new List<StreckenFaserInfo>();
            
            // The using block makes sure the WarteMausZeiger object is disposed even if the loop
            // throws.
            using (WarteMausZeiger wmz = new WarteMausZeiger(m_FormHaupt))
            {
                foreach (StreckenInfo SI in StreckenInfoListe)
                {
                    ProgressBar.Value++;

                    // Lets the form repaint the progress bar and label during the long synchronous
                    // loop.
                    Application.DoEvents();
                    // A foreach iteration variable can't be passed by ref, so a copy is traced and
                    // its updated faser_verbunden is written.
                    StreckenInfo SIAktuell = SI;
                    if (StreckeVerfolgen(ref SIAktuell, out StreckePlatzNachOut, out FaserInfoListe))
                    {
                        // A failed insert stops the whole loop. Routes written before the failure
                        // stay, and the counters include only those routes.
                        if (!ErgebnisSchreiben(SIAktuell, StreckePlatzNachOut, FaserInfoListe))
                            break;

                        cntStrecke++;
                        cntStreckeFaser += FaserInfoListe.Count;

                    }           
                }
            }

            ProgressBar.Visible = false;
            pbLabel.Visible = false;

            // Example: 120 routes with 850 fibres after 12345 ms gives 12.345 seconds, which
            // {2:0.0} shows as "12.3".
            MessageBox.Show(string.Format("{0} Strecken mit {1} Fasern in {2:0.0} Sekunden gebildet!"
                            , cntStrecke
                            , cntStreckeFaser
                            , sw.ElapsedMilliseconds / 1000.0), "Meldung", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

            // Reloads the main grid so the newly written routes become visible.
            m_FormHaupt.DataGridFuellen("",true);

            return true;
        }
        /// <summary>
        /// Returns false as soon as the delete or one of the three lookup queries fails. At that
        /// point the maps may be partly filled.
        /// </summary>
        private bool InitOracle()
        {
            string sql;
            syneVo.DBFactory db = m_FormHaupt.m_DB;

            System.Data.Common.DbParameter prm;

            sql = @"
INSERT INTO t_lwl_strecken
(
    id_guid,
    id_steckplatz_von,
    id_steckplatz_nach,
    faser_verbunden
)
VALUES 
(
    :id_guid,
    :id_steckplatz_von,
    :id_steckplatz_nach,
    :faser_verbunden
)";
            // The commands are only created and parameterised here; ErgebnisSchreiben sets their
            // values and executes them.
            m_CmdErgebnisStrecke = m_FormHaupt.m_DB.Verbindung.CreateCommand();
            m_CmdErgebnisStrecke.CommandText = sql;

            prm = m_CmdErgebnisStrecke.CreateParameter();
            prm.ParameterName = "id_guid";
            prm.DbType = DbType.String;
            m_CmdErgebnisStrecke.Parameters.Add(prm);

            prm = m_CmdErgebnisStrecke.CreateParameter();
            prm.ParameterName = "id_steckplatz_von";
            prm.DbType = DbType.String;
            m_CmdErgebnisStrecke.Parameters.Add(prm);

            prm = m_CmdErgebnisStrecke.CreateParameter();
            prm.ParameterName = "id_steckplatz_nach";
            prm.DbType = DbType.String;
            m_CmdErgebnisStrecke.Parameters.Add(prm);

            // The flag is sent as the string "1" or "0", not as a boolean.
            prm = m_CmdErgebnisStrecke.CreateParameter();
            prm.ParameterName = "faser_verbunden";
            prm.DbType = DbType.String;
            m_CmdErgebnisStrecke.Parameters.Add(prm);


            sql = @"
INSERT INTO t_lwl_strecken_fasern
(
    id_strecke,
    lfd_nr,

    id_faser,
    id_steckplatz_von,
    id_steckplatz_nach
) 
VALUES
(
    :id_strecke,
    :lfd_nr,

    :id_faser,
    :id_steckplatz_von,
    :id_steckplatz_nach
)";

            m_CmdErgebnisFaser = m_FormHaupt.m_DB.Verbindung.CreateCommand();
            m_CmdErgebnisFaser.CommandText = sql;

            prm = m_CmdErgebnisFaser.CreateParameter();
            prm.ParameterName = "id_strecke";
            prm.DbType = DbType.String;
            m_CmdErgebnisFaser.Parameters.Add(prm);

            prm = m_CmdErgebnisFaser.CreateParameter();
            // Running number of the leg within its route, counted from 1 by ErgebnisSchreiben.
            prm.ParameterName = "lfd_nr";
            prm.DbType = DbType.Int32;
            m_CmdErgebnisFaser.Parameters.Add(prm);

            prm = m_CmdErgebnisFaser.CreateParameter();
            prm.ParameterName = "id_faser";
            prm.DbType = DbType.String;
            m_CmdErgebnisFaser.Parameters.Add(prm);

            prm = m_CmdErgebnisStrecke.CreateParameter();
            prm.ParameterName = "id_steckplatz_von";
            prm.DbType = DbType.String;
            m_CmdErgebnisFaser.Parameters.Add(prm);

            prm = m_CmdErgebnisStrecke.CreateParameter();
            prm.ParameterName = "id_steckplatz_nach";
            prm.DbType = DbType.String;
            m_CmdErgebnisFaser.Parameters.Add(prm);

            // The table is emptied before the maps are loaded, so if a later query fails,
            // T_LWL_STRECKEN stays empty.
            sql = "DELETE FROM T_LWL_STRECKEN";
            if (!db.SQLAktion(sql))
                return false;

            // Every (fibre, slot) pair from the left and right fibres of each slot, limited to
            // fibres that exist. UNION removes duplicate pairs, and ORDER BY 1, 2 groups the rows
            // by fibre.
            sql = @"

SELECT
 sp.id_faser_links as Faser_id,
 sp.id_guid as Steckplatz_id


FROM
 T_LWL_RANGIER_STECKPLAETZE sp
   JOIN T_LWL_Kabel_Fasern kf
   on kf.id_guid = sp.id_faser_links
 
 
 
UNION 

/* Spleißmodule */
SELECT
 sp.id_faser_rechts as Faser_id,
 sp.id_guid as Steckplatz_id

FROM

  T_LWL_RANGIER_STECKPLAETZE sp
  JOIN T_LWL_Kabel_Fasern kf
   on kf.id_guid = sp.id_faser_rechts
 

 
ORDER BY
 1, 2
";
            if (!db.SQLAbfrage(sql))
                return false;

            // Consecutive rows are grouped by fibre: when the fibre changes, the set gathered so
            // far is stored and a new one is started. Example: rows (F1,S1), (F1,S2), (F2,S3) give
            // F1 → {S1,S2} and F2 → {S3}.
            string faser_id_alt = "";
            HashSet<string> steckplatz_ids = new HashSet<string>();
            while (db.Reader.Read())
            {
                string faser_id = db.Reader["Faser_Id"].ToString();
                string steckplatz_id = db.Reader["Steckplatz_id"].ToString();

                if (faser_id != faser_id_alt)
                {
                    if ((faser_id_alt != "") && (steckplatz_ids.Count > 0))
                        m_Faser_Steckplatz_Map[faser_id_alt] = steckplatz_ids;

                    steckplatz_ids = new HashSet<string>();
                }

                steckplatz_ids.Add(steckplatz_id);
                faser_id_alt = faser_id;
            }
            db.Reader.Close();
            // The last group is stored after the loop, because no change of fibre follows the
            // final row.
            if ((faser_id_alt != "") && (steckplatz_ids.Count > 0))
                m_Faser_Steckplatz_Map[faser_id_alt] = steckplatz_ids;



            // The same pairs, this time ordered by slot, so the grouping below builds the reverse
            // map.
            sql = @"

SELECT
 sp.id_guid as Steckplatz_id,
 sp.id_faser_links as Faser_id


FROM
 T_LWL_RANGIER_STECKPLAETZE sp
   JOIN T_LWL_Kabel_Fasern kf
   on kf.id_guid = sp.id_faser_links
 
 
 
UNION 

/* Spleißmodule */
SELECT
 sp.id_guid as Steckplatz_id,
 sp.id_faser_rechts as Faser_id

FROM

  T_LWL_RANGIER_STECKPLAETZE sp
  JOIN T_LWL_Kabel_Fasern kf
   on kf.id_guid = sp.id_faser_rechts
 

 
ORDER BY
 1, 2
";
            if (!db.SQLAbfrage(sql))
                return false;

            string steckplatz_id_alt = "";
            HashSet<string> faser_ids = new HashSet<string>();
            // Same grouping pattern, keyed by slot: a change of slot stores the previous set of
            // fibres.
            while (db.Reader.Read())
            {
                string faser_id = db.Reader["Faser_Id"].ToString();
                string steckplatz_id = db.Reader["Steckplatz_id"].ToString();

                if (steckplatz_id != steckplatz_id_alt)
                {
                    if ((steckplatz_id_alt != "") && (faser_ids.Count > 0))
                        m_Steckplatz_Faser_Map[steckplatz_id_alt] = faser_ids;

                    faser_ids = new HashSet<string>();
                }

                faser_ids.Add(faser_id);
                steckplatz_id_alt = steckplatz_id;
            }
            db.Reader.Close();
            // The last slot group is stored after the loop, for the same reason as above.
            if ((steckplatz_id_alt != "") && (faser_ids.Count > 0))
                m_Steckplatz_Faser_Map[steckplatz_id_alt] = faser_ids;


            // Patchfelder

            sql = @"
/* Patchfelder */
SELECT
    id_rangier_steckplatz_von,
    id_rangier_steckplatz_nach,
    '1' as Faser_Verbunden
FROM
    t_lwl_rangier_steckplatz_verb
    
UNION     

SELECT
 id_guid, id_guid, Faser_verbunden

FROM
    t_lwl_rangier_steckplaetze
WHERE
 id_faser_links is not null
 AND
 id_faser_rechts is not null
ORDER BY
 1
";

            // The grouping below relies on ORDER BY 1. All rows of one source slot must arrive
            // consecutively, or a later group would overwrite the earlier list in the map.
            if (!db.SQLAbfrage(sql))
                return false;

            string steckplatz_id_von_alt = "";
            List<SteckplatzVerbindungInfo> steckplatz_ids_nach = new List<SteckplatzVerbindungInfo>();
            while (db.Reader.Read())
            {
                SteckplatzVerbindungInfo SI;
                SI = new SteckplatzVerbindungInfo();

                string steckplatz_id_von = db.Reader["id_rangier_steckplatz_von"].ToString();
                SI.id_steckplatz_nach = db.Reader["id_rangier_steckplatz_nach"].ToString();
                // Only the exact string "1" counts as connected; any other value, including a
                // database null read through ToString, gives false.
                SI.faser_verbunden = (db.Reader["Faser_Verbunden"].ToString() == "1" ? true : false);

                if (steckplatz_id_von != steckplatz_id_von_alt)
                {
                    if ((steckplatz_id_von_alt != "") && (steckplatz_ids_nach.Count > 0))
                        m_Steckplatz_Verbindungen_Map[steckplatz_id_von_alt] = steckplatz_ids_nach;

                    steckplatz_ids_nach = new List<SteckplatzVerbindungInfo>();
                }

                steckplatz_ids_nach.Add(SI);
                steckplatz_id_von_alt = steckplatz_id_von;
            }
            db.Reader.Close();
            if ((steckplatz_id_von_alt != "") && (steckplatz_ids_nach.Count > 0))
                m_Steckplatz_Verbindungen_Map[steckplatz_id_von_alt] = steckplatz_ids_nach;

            return true;
        }
        /// <summary>
        /// Inserts one row into t_lwl_strecken under a new GUID, then one row per leg that refers
        /// to that GUID, in list order. An exception shows a message and returns false; rows
        /// inserted before it are not removed here.
        /// </summary>
        private bool ErgebnisSchreiben(StreckenInfo SI, string SteckPlatzNachEIn, List<StreckenFaserInfo> FaserInfoListe)
        {
            string StreckeGUID;

            StreckeGUID = Guid.NewGuid().ToString();

            m_CmdErgebnisStrecke.Parameters["id_guid"].Value = StreckeGUID;
            m_CmdErgebnisStrecke.Parameters["id_steckplatz_von"].Value = SI.id_steckplatz_von;
            m_CmdErgebnisStrecke.Parameters["id_steckplatz_nach"].Value = SteckPlatzNachEIn;
            m_CmdErgebnisStrecke.Parameters["faser_verbunden"].Value = (SI.faser_verbunden ? "1" : "0");

            try
            {
                m_CmdErgebnisStrecke.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                MeldungsFenster.Zeigen(e);
                return false;
            }

            int FaserCounter = 0;
            foreach(StreckenFaserInfo FI in FaserInfoListe)
            {
                m_CmdErgebnisFaser.Parameters["id_strecke"].Value = StreckeGUID;
                // Pre-increment, so the first leg gets lfd_nr 1 and a route with three legs gets
                // 1, 2, 3.
                m_CmdErgebnisFaser.Parameters["lfd_nr"].Value = ++FaserCounter;
                m_CmdErgebnisFaser.Parameters["id_faser"].Value = FI.id_faser;
                m_CmdErgebnisFaser.Parameters["id_steckplatz_von"].Value = FI.id_steckplatz_von;
                m_CmdErgebnisFaser.Parameters["id_steckplatz_nach"].Value = FI.id_steckplatz_nach;

                try
                {
                    m_CmdErgebnisFaser.ExecuteNonQuery();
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
        /// Always returns true and always yields at least one leg. The walk ends because each new
        /// fibre must be unvisited, so it can't run more rounds than there are fibres.
        /// </summary>
        private bool StreckeVerfolgen(ref StreckenInfo SI, out string IdSteckplatzNachAus, out List<StreckenFaserInfo> FaserInfoListeAus)
        {
            {
                // Reset so that a flag from an earlier start slot can't carry over into this
                // route.
                SI.faser_verbunden = true;
                FaserInfoListeAus = new List<StreckenFaserInfo>();

                bool FaserOderSteckplatzGefunden;
                var SteckplatzesBesucht = new HashSet<string>();
                var FaserBesucht = new HashSet<string>(); ;

                string id_faser = SI.id_faser_von;
                string id_sp = SI.id_steckplatz_von;
                // Stays empty if the start fibre leads to no unvisited slot; in that case the
                // route is written with an empty target slot.
                string id_sp_nach = "";

                /*                Faser    Steckplatz
                 *                  |         |
                 *                  +->Patchfeld--+
                 *                  | SpleissModul|
                 *                  +<----Faser<--+
                 *                  |         |
                 *                         Faser
                 * 
                 *            
*/


                do
                {
                    // Each round marks the current slot and fibre as visited, then tries three
                    // steps. A step that finds no candidate ends the route.
                    FaserOderSteckplatzGefunden = false;

                    SteckplatzesBesucht.Add(id_sp);
                    FaserBesucht.Add(id_faser);

                    // Steckplatz->Faser ( Faserpatches )
                    if (m_Faser_Steckplatz_Map.ContainsKey(id_faser)
                        )
                    {
                        // Takes the first unvisited slot in the set's enumeration order. If a
                        // fibre ends at several slots, which one is chosen depends on that order.
                        foreach (string id_sp_tmp in m_Faser_Steckplatz_Map[id_faser])
                            if ( !SteckplatzesBesucht.Contains(id_sp_tmp))
                            {
                                FaserOderSteckplatzGefunden = true;
                                id_sp_nach = id_sp_tmp;
                                break;
                            }
                    }

                    StreckenFaserInfo FSI;
                    FSI.id_faser = id_faser;
                    FSI.id_steckplatz_von = id_sp;
                    FSI.id_steckplatz_nach = id_sp_nach;

                    // The leg is added before the break, so the last fibre of a route is recorded
                    // even when no further slot follows.
                    FaserInfoListeAus.Add(FSI);

                    // Strecke endet falls kein Steckplatz mehr folgt
                    if (!FaserOderSteckplatzGefunden)
                        break;

                    FaserOderSteckplatzGefunden = false;

                    // Steckplatz->Gegenseitiger Steckplatz ( Patchfeld|Spleissmodul )
                    if( m_Steckplatz_Verbindungen_Map.ContainsKey( id_sp_nach))
                    {
                        // id_sp_nach is not yet marked visited, so a splice slot's self-entry
                        // matches here: the walk stays on that slot and leaves it through its
                        // other fibre. A patch slot instead moves across its patch connection.
                        foreach( SteckplatzVerbindungInfo SVI in m_Steckplatz_Verbindungen_Map[id_sp_nach])
                            if( !SteckplatzesBesucht.Contains( SVI.id_steckplatz_nach ))
                            {
                                FaserOderSteckplatzGefunden = true;
                                // überlauf verhindern

                                id_sp = SVI.id_steckplatz_nach;
                                if(!SteckplatzesBesucht.Contains(id_sp))
                                    SteckplatzesBesucht.Add(id_sp);

                                // Both branches stop at the first usable connection. A connection
                                // with flag false marks the whole route as not connected.
                                if (SVI.faser_verbunden)
                                    break;
                                else
                                {
                                    SI.faser_verbunden = false;
                                    break;
                                }
                            }
                    }
                    
                    // Strecke endet falls kein Steckplatz mehr folgt
                    if (!FaserOderSteckplatzGefunden)
                        break;

                    FaserOderSteckplatzGefunden = false;

                    
                    // Gegenseitiger Steckplatz -> Faser ( Patchfeld | SpleisModul )
                    if( !FaserBesucht.Contains(id_faser))
                            FaserBesucht.Add(id_faser);
                    // The fibre just used is already visited, so from a splice slot the walk
                    // continues on the slot's other fibre, if that fibre is unvisited.
                    if ( m_Steckplatz_Faser_Map.ContainsKey(id_sp) )
                    {
                        foreach (string id_faser_tmp in m_Steckplatz_Faser_Map[id_sp])
                            if (!FaserBesucht.Contains(id_faser_tmp))
                            {
                                FaserOderSteckplatzGefunden = true;
                                id_faser = id_faser_tmp;
                                break;
                            }
                    }

                } while (FaserOderSteckplatzGefunden);

                // The output is the slot reached at the far end of the last traced fibre, the same
                // slot that ErgebnisSchreiben stores as the route's target.
                IdSteckplatzNachAus = id_sp_nach;
                return true;
            }
        }
    }
}
