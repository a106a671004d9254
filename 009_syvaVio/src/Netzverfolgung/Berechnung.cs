/*
 * Traces a supply network stored in a read-only SQLite model, starting from one chosen line or
 * symbol. It writes every element it reaches to a separate SQLite result database, then copies the
 * matching polyline features into a new SDF file and labels them per feed point. Verfolgen drives
 * the run: it reads the start element, loads parameters and symbol rules, then works through a
 * queue of lines. For each line, LtgVerfolgen visits it and PGVerfolgen expands each of its
 * relation detail nodes, writing symbols and queuing the neighbouring lines. The visited-element
 * maps, the queue and the current feed-point name are fields shared by these methods. Optional
 * low-voltage and switch-to-station passes add elements before ErgebnisseSchreiben removes
 * duplicates and builds summary tables, and SDFSchreiben copies and labels the features.
 */
using System.IO;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Data.OleDb;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using SYVELIO;
using SYVELIO.FdoDienste;
using System;
using System.Diagnostics;

using static SYVELIO.FdoDienste.FdoDienste;


namespace syvaVio.Netzverfolgung
{
    /// <summary>
    /// Inputs (Ein...) are set by the caller before Verfolgen and outputs (Aus...) are read after
    /// it; all trace state lives in fields, and Dispose releases the two database wrappers and the
    /// prepared commands.
    /// </summary>
    public class Berechnung : IDisposable
    {
        #region Interne VARs
        /// <summary>
        /// Provider handed to FdoDienste when the empty result SDF is created; it is Undefiniert
        /// unless the constructor receives another value.
        /// </summary>
        private FdoProvider m_FdoProvider;
        /// <summary>
        /// Wrapper for the network model database, opened read-only in InitSQLite; all model
        /// queries run on it, and each query block closes Reader before the next query is issued.
        /// </summary>
        private DBSQLite m_DBSQLite = new DBSQLite();
        /// <summary>
        /// Wrapper for the result database, deleted and recreated in InitSQLite; it receives the
        /// trace rows, the stopwatch rows and the summary tables built in ErgebnisseSchreiben.
        /// </summary>
        private DBSQLite m_DBErgeb = new DBSQLite();
        /// <summary>
        /// Prepared insert of one row into T_Ergebnis_ENum (ENum, sequence number, type, feed-point
        /// name); it is filled by index in ErgebnisSchreiben.
        /// </summary>
        private SQLiteCommand m_DBCmdErgebnis;
        /// <summary>
        /// Prepared insert of a symbol ENum at which PGVerfolgen stopped the trace.
        /// </summary>
        private SQLiteCommand m_DBCmdErgebnisAbbruch;
        /// <summary>
        /// Prepared insert of one timing row (step text, milliseconds since the previous row).
        /// </summary>
        private SQLiteCommand m_DBCmdErgebnisStoppuhr;
        /// <summary>
        /// Model lookups prepared once in InitSQLite, each with one positional parameter and reused
        /// for every visited element: line type plus cross-section for STROM, line type for GW, the
        /// masters of a node, and the details of an element.
        /// </summary>
        private SQLiteCommand m_DBCmdStromLtgTyp;
        private SQLiteCommand m_DBCmdGWLtgTyp;
        private SQLiteCommand m_DBCmdMaster;
        private SQLiteCommand m_DBCmdDetails;

        /// <summary>
        /// Network section name taken from the SDF file name after its first underscore; it is
        /// substituted into table names such as [Netzlogik &gt; T_&lt;Sparte&gt;_Elemente].
        /// </summary>
        private string m_Sparte = "";
        /// <summary>
        /// Gewerk of the start element as read from the model; GibPara and the variant lookup
        /// filter by it, and the exact value "STROM" enables switch collection and the trafo rule
        /// in PGVerfolgen.
        /// </summary>
        private string m_Gewerk = "";
        /// <summary>
        /// Either the section name itself (GW, STROM, FERNWÄRME) or the Netzart parameter;
        /// LtgVerfolgen uses the value "GW" to read line types for other sections.
        /// </summary>
        private string m_NetzArt = "";

        /// <summary>
        /// Feed-point name stamped on every result row by ErgebnisSchreiben; it is set per start
        /// entry, is "-" when tracing starts from a line, and is "NspNetz" in the low-voltage pass.
        /// </summary>
        private string m_EspNameAkt = "";
        /// <summary>
        /// Regex pattern from parameter Anschlussleitungen; it is matched case-insensitively
        /// against line types and against the type lists of shut-off capable symbols.
        /// </summary>
        private string m_ParTypMusterAnschlussltg = "";
        /// <summary>
        /// Regex pattern from parameter Blockmuster_Stationen, read only for STROM; a symbol whose
        /// block name matches it is classed as Umspannstation in GibStationInfo.
        /// </summary>
        private string m_ParBlockMusterStationen = "";

        /// <summary>
        /// Type of the line last traced at level 1, which is the start line of the current trace;
        /// PGVerfolgen compares it with the Anschlussleitungen pattern.
        /// </summary>
        private string m_LtgTypEin = "";
        /// <summary>
        /// Busbar type prefix: "NK" when a STROM trace starts from a symbol, empty otherwise; when
        /// set, LtgVerfolgen does not pass busbars whose type begins with a different first letter.
        /// </summary>
        private string m_TypSamSchi = "";
        private int m_StatENum = 0;

        /// <summary>
        /// Maps a BlockName to its blocked line types (a comma list or "*") for symbols in the
        /// stopping state (auf for STROM sections, zu otherwise); EbtAbbruch reads it, and the
        /// first row per block wins.
        /// </summary>
        private Dictionary<string, string> m_EbtAbbruchMap = new Dictionary<string, string>();
        /// <summary>
        /// Same mapping for symbols in state auf or zu; membership marks a symbol as shut-off
        /// capable for switch collection and for the nearest-shut-off option.
        /// </summary>
        private Dictionary<string, string> m_EbtAbsperrbarMap = new Dictionary<string, string>();
        /// <summary>
        /// Work queue of lines still to trace: the key is the line ENum and the value the level at
        /// which it was queued; a line that is already queued keeps its first level.
        /// </summary>
        private Dictionary<int, int> m_ENumZuVerfolgen = new Dictionary<int, int>();
        /// <summary>
        /// Elements already written as results. LtgVerfolgen skips lines found here, so a line
        /// keeps the feed-point name of the first start entry that reached it.
        /// </summary>
        private Dictionary<int, int> m_ENumErgebMap = new Dictionary<int, int>( 10000 );
        /// <summary>
        /// Node elements already expanded by PGVerfolgen, stored with their level, so the masters
        /// of each node are read only once per pass.
        /// </summary>
        private Dictionary<int, int> m_ENumPGMap = new Dictionary<int, int>( 10000 );
        /// <summary>
        /// ENum to fliesst value of the selected variant; a value of 0 stops the trace at that
        /// symbol.
        /// </summary>
        private Dictionary<int, int> m_VarianteMap = new Dictionary<int, int>();
        /// <summary>
        /// Medium-voltage busbars met during tracing (type starting with M); their count is
        /// AusAnzahlMspSammelSchienen and they seed NspNetzVerfolgen.
        /// </summary>
        private Dictionary<int, int> m_SamSchiMspMap = new Dictionary<int, int>();
        /// <summary>
        /// Low-voltage busbars (type starting with N) met by MspTrafoLtgVerfolgen; they become the
        /// start lines of the low-voltage trace.
        /// </summary>
        private Dictionary<int, int> m_SamSchiNspMap = new Dictionary<int, int>();
        /// <summary>
        /// Medium-voltage busbars of all substations, loaded when a STROM trace starts on an M-type
        /// line; LtgVerfolgen returns at once for these, so the trace does not pass through them.
        /// </summary>
        private Dictionary<int, int> m_SamSchiMspUWMap = new Dictionary<int, int>();
        /// <summary>
        /// Shut-off capable symbols passed during a STROM trace; VonSchalterAufStationSchliessen
        /// adds the stations behind them.
        /// </summary>
        private Dictionary<int, int> m_SchalterMap = new Dictionary<int, int>();

        /// <summary>
        /// Set once a traced line does not match the Anschlussleitungen pattern; from then on, with
        /// the ignore option, matching lines are skipped. It is not reset between start entries.
        /// </summary>
        private bool m_fgTypNichtAL = false;
        /// <summary>
        /// Started in Verfolgen and never reset, so the timeout counts from the start of the run,
        /// including initialisation.
        /// </summary>
        private Stopwatch m_StoppUhr = new Stopwatch();
        /// <summary>
        /// Elapsed milliseconds at the last timing row, so that each row holds only the time since
        /// the previous one.
        /// </summary>
        private long m_StoppUhr_LetzterStand = 0;
        /// <summary>
        /// Running sequence number for result rows; it starts at 0, so the first row gets 1.
        /// </summary>
        private int m_Zaehler = 0;
        #endregion
        #region EIN- und AUSGABE Werte
        /// <summary>
        /// Path of the model database; its directory also holds the variant database, and
        /// ErgebnisseSchreiben attaches this file as udv.
        /// </summary>
        public string EinSQLitePfad { get; set; }
        public bool EinNaechsteAbsperrMoeglichkeit { get; set; }
        public bool EinAnschlussleitungenIgnorieren { get; set; }

        public string EinVariantenName { get; set; }
        public string EinVariantenAnwender { get; set; }


        /// <summary>
        /// Time limit in whole seconds, checked once per traced line; 0 or less disables it.
        /// </summary>
        public int EinTimeOut { get; set; }

        /// <summary>
        /// When false, rows of type SY are left out of the ENum filter used for the SDF copy.
        /// </summary>
        public bool EinSymboleZeichnen { get; set; }
        /// <summary>
        /// Enables NspNetzVerfolgen; Verfolgen rejects it when the main trace met no medium-voltage
        /// busbar.
        /// </summary>
        public bool EinNspVerfolgen { get; set; }

        /// <summary>
        /// SDF file whose Polylinie features are copied; EinSDFErgebnis is deleted and recreated as
        /// the target, and EinSQLiteErgebnis is likewise deleted before each run.
        /// </summary>
        public string EinSDFLesen { get; set; }
        public string EinSDFErgebnis { get; set; }
        public string EinSQLiteErgebnis { get; set; }



        /// <summary>
        /// "ok" until a step fails; afterwards it holds the failure text, in catch blocks followed
        /// by the stack trace.
        /// </summary>
        public string AusStatus { get; set; }
        /// <summary>
        /// One entry per feed-point name in the results, in name order, each with colour number
        /// 1..n.
        /// </summary>
        public List<EspInfo> AusEinspeiseInfo { get; set; }
        public List<UdvTabInfo> AusUdvTabInfo { get; set; }
        /// <summary>
        /// Filled in SDFSchreiben from the envelope corners of every copied Polylinie feature.
        /// </summary>
        public PunktMinMax AusFenster { get; set; }
        public int AusAnzahlMspSammelSchienen { get { return m_SamSchiMspMap.Count; } }

        /// <summary>
        /// Result count per feed-point name; FarbNr becomes the Thema value
        /// Einspeisung_&lt;FarbNr&gt; in the result SDF.
        /// </summary>
        public class EspInfo
        {
            public string EspName = "";
            public int Anzahl = 0;
            public int FarbNr = 0;

            public EspInfo()
            {
            }

        }

        /// <summary>
        /// One row of T_Ergebnis_UDVTabellen: how many result elements of one SDF fall into one
        /// attribute table.
        /// </summary>
        public class UdvTabInfo
        {
            public int Anzahl = 0;
            public string TabId = "";
            public string TabTitel = "";
            public string SDFName = "";
            public string Bezeichner_Mz = "";

            public UdvTabInfo()
            {
            }
        }

        #endregion

        /// <summary>
        /// Only sets option defaults; EinSQLitePfad, the SDF paths and EinVariantenAnwender stay
        /// null until the caller assigns them.
        /// </summary>
        public Berechnung( FdoProvider FdoProviderEin = FdoProvider.Undefiniert )
        {
            EinNaechsteAbsperrMoeglichkeit = false;
            EinAnschlussleitungenIgnorieren = false;
            EinVariantenName = "";
            EinTimeOut = 0;
            EinSymboleZeichnen = true;
            EinNspVerfolgen = false;

            AusStatus = "ok";
            AusEinspeiseInfo = new List<EspInfo>();
            AusUdvTabInfo = new List<UdvTabInfo>();


            m_FdoProvider = FdoProviderEin;
        }

        /// <summary>
        /// Runs one complete trace for the element in sENumEin within the section named by
        /// SDFNameEin, returning false with AusStatus set at the first failure. The order matters:
        /// the section name is needed before InitSQLite, which embeds it in prepared queries;
        /// Gewerk is needed before GibPara and the variant lookup; parameters are needed before
        /// tracing; and the result transaction must end before ErgebnisseSchreiben attaches the
        /// model.
        /// </summary>
        public bool Verfolgen( string SDFNameEin, string sENumEin )
        {
            string Sql;

            int ENum;
            string Typ;
            string LtgTyp = "";

            string EBlock;
            int VarENum;
            int VarFliesst;
            List<KeyValuePair<int, string>> EspAnfangENumList = new List<KeyValuePair<int, string>>();
            string STZust;

            m_StoppUhr.Start();
            // Only the part before the first dot counts, e.g. "4711.0" becomes 4711; a non-numeric
            // part makes Convert throw, and nothing here catches it.
            ENum = Convert.ToInt32( Regex.Split( sENumEin, "\\." )[0] );

            //-------------------------------------------------
            //  SparteName aus SDF-Dateiname extrahieren
            int i = SDFNameEin.IndexOf( '_' );
            // Example: "Netz_STROM" gives "STROM"; without an underscore IndexOf returns -1 and
            // Substring(0) keeps the whole name.
            m_Sparte = SDFNameEin.Substring( i + 1 );

            // State of symbols that stop a trace: auf for sections beginning with STROM, zu for
            // all others; it selects the rows of m_EbtAbbruchMap.
            STZust = "zu";
            if ( Regex.IsMatch( m_Sparte, "^STROM" ) )
                STZust = "auf";

            //-------------------------------------------
            //  SQLite DB verbinden
            if ( !InitSQLite() ) return false;
            //-------------------------------------------




            Sql = String.Format(
                    "SELECT \n" +
                    " e.Typ as Typ, ld.Typ as LtgTyp, ltp.Gewerk as Gewerk \n" +
                    "FROM \n" +
                    " [Netzlogik > T_GW_Elemente] e \n" +
                    " JOIN [Netzlogik > T_GW_LtgDef] ld ON e.D1 = ld.LBZ \n" +
                    " JOIN [Netzlogik > T_GW_LtgTypPara] ltp ON ld.Typ = ltp.Typ \n" +
                    "WHERE \n" +
                    " e.enum = {0} \n" +
                    "UNION \n" +
                    "SELECT \n" +
                    " e.Typ, e.T1, sp.Gewerk \n" +
                    "FROM \n" +
                    " [Netzlogik > T_GW_Elemente] e \n" +
                    " JOIN [Netzlogik > T_GW_SymbolPara] sp ON e.T1 = sp.BlockName \n" +
                    "WHERE \n" +
                    " e.enum = {0}", ENum
                    ).Replace( "_GW_", "_" + m_Sparte + "_" );


            // The union returns the type, the line type and the Gewerk via the line definition for
            // LT elements and via the symbol parameters for SY elements; only the first row is
            // read.
            if ( !m_DBSQLite.SQLAbfrage( Sql ) )
            {
                AusStatus = m_DBSQLite.AusStatus;
                return false;
            }

            if ( m_DBSQLite.Reader.Read() )
            {
                Typ = m_DBSQLite.Reader["Typ"].ToString();

                if ( Typ == "LT" )
                    LtgTyp = m_DBSQLite.Reader["LtgTyp"].ToString();

                m_Gewerk = m_DBSQLite.Reader["Gewerk"].ToString();

                m_DBSQLite.Reader.Close();
            }
            else
            {
                AusStatus = "dieses Element kann nicht verfolgt werden!\nkann Typ und Gewerk nicht ermitteln";
                return false;
            }

            // GW, STROM and FERNWÄRME match case-insensitively, also inside a longer name, and
            // then serve as their own network type; any other section needs the Netzart parameter,
            // which depends on m_Gewerk read just above.
            if ( !Regex.IsMatch( m_Sparte, "GW|STROM|FERNWÄRME", RegexOptions.IgnoreCase ) )
            {
                if ( !GibPara( "Netzart", out m_NetzArt ) )
                    return false;
            }
            else
            {
                m_NetzArt = m_Sparte;
            }


            //----------------------------------------------------------------
            //  mit Variante arbeiten
            if ( EinVariantenName != "" )
            {
                string VarDbPfad;

                // The variant database must lie in the same directory as the model database.
                VarDbPfad = Path.Combine( Path.GetDirectoryName( EinSQLitePfad ), "cvUdvNetzVerfolgungVarianten.db3" );

                if ( !File.Exists( VarDbPfad ) )
                {
                    AusStatus = string.Format( "kann \"{0}\" nicht finden!", VarDbPfad );
                    return false;
                }

                DBSQLite VarDB = new DBSQLite();
                string VarConnectString = string.Format( "Data Source={0};FailIfMissing=true;Read Only=True", VarDbPfad );

                VarDB.FehlerMeldungAusgeben = false;

                if ( !VarDB.Verbinden( VarConnectString ) )
                {
                    AusStatus = VarDB.AusStatus;
                    return false;
                }

                // Variant rows are chosen by name, user and upper-cased Gewerk; single quotes are
                // doubled so that names containing apostrophes stay inside the SQL literal.
                Sql = string.Format(
                    "SELECT \n" +
                    " ENum, fliesst \n" +
                    "FROM \n" +
                    " T_Varianten \n" +
                    "WHERE \n" +
                    " Name = '{0}' \n" +
                    " AND Anwender = '{1}' \n" +
                    " AND upper(Gewerk) = '{2}'",
                    ( EinVariantenName ?? "" ).Replace( "'", "''" ),
                    ( EinVariantenAnwender ?? "" ).Replace( "'", "''" ),
                    m_Gewerk.ToUpper() );

                if ( !VarDB.SQLAbfrage( Sql ) )
                {
                    AusStatus = VarDB.AusStatus;
                    return false;
                }


                while ( VarDB.Reader.Read() )
                {
                    VarENum = Convert.ToInt32( VarDB.Reader[0] );
                    VarFliesst = Convert.ToInt32( VarDB.Reader[1] );

                    // If an ENum occurs in several rows, the last row read sets its value.
                    m_VarianteMap[VarENum] = VarFliesst;
                }

                VarDB.Reader.Close();

                VarDB.Dispose();
            }

            //---------------------------------------------------
            //  Liste der Verfolgungsstartelemente aufbauen
            //
            if ( Typ == "LT" )
            {
                // A line start is traced as a single entry whose feed-point name is "-".
                EspAnfangENumList.Add( new KeyValuePair<int, string>( ENum, "-" ) );

                if ( m_Sparte == "STROM" && Regex.IsMatch( LtgTyp, "^M" ) )
                {
                    // Only for medium-voltage line starts: collects every substation MSP busbar so
                    // the trace stops at substations instead of crossing into other feeders.
                    Sql =
                    "SELECT DISTINCT ENumSammelschieneMsp as ENum FROM [Netzlogik > T_Strom_Umspannwerke]";

                    if ( !m_DBSQLite.SQLAbfrage( Sql ) )
                    {
                        AusStatus = m_DBSQLite.AusStatus;
                        return false;
                    }

                    while ( m_DBSQLite.Reader.Read() )
                    {
                        int SamSchiENum = Convert.ToInt32( m_DBSQLite.Reader[0] );
                        m_SamSchiMspUWMap[SamSchiENum] = SamSchiENum;
                    }

                    m_DBSQLite.Reader.Close();
                }

            }
            else if ( Typ == "SY" )
            {
                //  Start von einem Symbol aus bedeutet:
                //  zum Symbol hinführende Ltg. zu bestimmen.
                //  Daher die Symbole-->Einspeisepunkt-->Ltg. tauschen....


                if ( m_Sparte == "STROM" )
                {
                    // From the symbol, r1 leads to a node, r2 to a feed point on that node, and r3
                    // to the lines sharing that feed point, leaving out busbar lines; each row
                    // gives one start line with its feed-point name.
                    Sql = String.Format(
                    "SELECT \n" +
                    " ep.name as EspName,  \n" +
                    " e3.enum as LtgENum  \n" +
                    "FROM  \n" +
                    " [Netzlogik > T_STROM_Relation] r1,  \n" +
                    " [Netzlogik > T_STROM_Relation] r2,  \n" +
                    " [Netzlogik > T_STROM_Einspeisepunkte] ep,  \n" +
                    " [Netzlogik > T_STROM_Relation] r3,  \n" +
                    " [Netzlogik > T_STROM_Elemente] e3, \n" +
                    " [Netzlogik > T_STROM_LtgDef]   ld   \n" +
                    "WHERE  \n" +
                    " r1.master = {0}  \n" +
                    " AND r1.detail = r2.master \n" +
                    " AND r2.detail = ep.enum  \n" +
                    " AND r2.detail = r3.detail  \n" +
                    " AND r3.master = e3.enum  \n" +
                    " AND e3.Typ = 'LT'  \n" +
                    " AND e3.D1 = ld.LBZ \n" +
                    " AND upper(ld.Querschnitt) NOT LIKE '%SAMMELSCHIENE%' \n" +
                    "ORDER BY  \n1 ", ENum );

                    string msp_oder_nsp_Station_x_sql = "";

                    msp_oder_nsp_Station_x_sql = string.Format(
                        "SELECT * FROM [Netzlogik > T_STROM_Umspannwerke] WHERE ENum = {0}", ENum );

                    if ( !m_DBSQLite.SQLAbfrage( msp_oder_nsp_Station_x_sql ) )
                    {
                        AusStatus = m_DBSQLite.AusStatus;
                        return false;
                    }

                    // If the symbol is itself listed as a substation, the start lines come from
                    // the MSP feed-point table instead, named by station name, a line break and
                    // the field number.
                    if ( m_DBSQLite.Reader.Read() )
                    {
                        m_DBSQLite.Reader.Close();

                        Sql = String.Format( "SELECT \n" +
                                   " ep.StationName || '\nFeld: ' || ep.AnschlussNr as EspName,  \n" +
                                   " e3.enum as LtgENum  \n" +
                                   "FROM  \n" +
                                   " [Netzlogik > T_STROM_Relation] r1,  \n" +
                                   " [Netzlogik > T_STROM_Relation] r2,  \n" +
                                   " [Netzlogik > T_STROM_Einspeisepunkte_Msp] ep,  \n" +
                                   " [Netzlogik > T_STROM_Relation] r3,  \n" +
                                   " [Netzlogik > T_STROM_Elemente] e3, \n" +
                                   " [Netzlogik > T_STROM_LtgDef]   ld   \n" +
                                   "WHERE  \n" +
                                   " r1.master = {0}  \n" +
                                   " AND r1.detail = r2.master \n" +
                                   " AND r2.detail = ep.AnschlussEnum  \n" +
                                   " AND r2.detail = r3.detail  \n" +
                                   " AND r3.master = e3.enum  \n" +
                                   " AND e3.Typ = 'LT'  \n" +
                                   " AND e3.D1 = ld.LBZ \n" +
                                   " AND upper(ld.Querschnitt) NOT LIKE '%SAMMELSCHIENE%' \n" +
                                   "ORDER BY  \n1 ", ENum );
                    }
                }
                else
                {
                    // Other sections use a shorter path: symbol to feed point via r1, and feed
                    // point to lines via r2, with no busbar filter.
                    Sql = String.Format(
                   "SELECT \n" +
                   " ep.name as EspName, \n" +
                   " e2.enum as LtgENum \n" +
                   "FROM \n" +
                   " [Netzlogik > T_GW_Relation] r1, \n" +
                   " [Netzlogik > T_GW_Einspeisepunkte] ep, \n" +
                   " [Netzlogik > T_GW_Relation] r2, \n" +
                   " [Netzlogik > T_GW_Elemente] e2 \n" +
                   "WHERE \n" +
                   " r1.master = {0} \n" +
                   " AND r1.detail = ep.enum \n" +
                   " AND r1.detail = r2.detail \n" +
                   " AND r2.master = e2.enum \n" +
                   " AND e2.Typ = 'LT' \n" +
                   "ORDER BY \n 1", ENum ).Replace( "_GW_", "_" + m_Sparte + "_" );
                }

                if ( !m_DBSQLite.SQLAbfrage( Sql ) )
                {
                    AusStatus = m_DBSQLite.AusStatus;
                    return false;
                }

                // A line reached through several feed points yields one entry per feed point, but
                // only the first of these traces it, because later entries find it in
                // m_ENumErgebMap.
                while ( m_DBSQLite.Reader.Read() )
                {
                    int LtgENum = Convert.ToInt32( m_DBSQLite.Reader["LtgENum"] );
                    string EspOderStationName = m_DBSQLite.Reader["EspName"].ToString().Trim();

                    EspAnfangENumList.Add( new KeyValuePair<int, string>( LtgENum, EspOderStationName ) );
                }

                m_DBSQLite.Reader.Close();

                if ( EspAnfangENumList.Count == 0 )
                {
                    AusStatus = "Symbol besitzt keine Einspeisepunkte";
                    return false;
                }

                if ( m_Sparte == "STROM" )
                {
                    // "NK" makes LtgVerfolgen trace only through busbars whose type starts with N
                    // for this symbol start.
                    m_StatENum = ENum;
                    m_TypSamSchi = "NK";
                }
            }
            else
            {
                AusStatus = "weder Leitung noch Symbol gewählt!";
                return false;
            }




            //---------------------------------------------------------------
            //  Symbolparameter für Bedingunge Absperr/Abbruch laden 

            Sql = String.Format(
                "SELECT BlockName, Leitungstyp, TypenGesperrt \n" +
                "FROM [Netzlogik > T_Strom_SymbolPara] \n" +
                "WHERE Zustand = '{0}' ", STZust ).Replace( "_Strom_", "_" + m_Sparte + "_" );

            // The section replaces "_Strom_" in the table name, so every section reads its own
            // SymbolPara table.
            if ( !m_DBSQLite.SQLAbfrage( Sql ) )
            {
                AusStatus = m_DBSQLite.AusStatus;
                return false;
            }

            while ( m_DBSQLite.Reader.Read() )
            {
                EBlock = m_DBSQLite.Reader["BlockName"].ToString();
                string TmpTyp = m_DBSQLite.Reader["Leitungstyp"].ToString();
                string TypenGesperrt = m_DBSQLite.Reader["TypenGesperrt"].ToString().Trim();
                // A non-blank TypenGesperrt overrides Leitungstyp; for example, a value of "*"
                // blocks every line type in EbtAbbruch.
                if ( TypenGesperrt != "" ) TmpTyp = TypenGesperrt;

                if ( !m_EbtAbbruchMap.ContainsKey( EBlock ) )
                    m_EbtAbbruchMap[EBlock] = TmpTyp;
            }

            m_DBSQLite.Reader.Close();

            //---------------------------------------------------------------

            Sql = String.Format(
                "SELECT BlockName, Leitungstyp, TypenGesperrt \n" +
                "FROM [Netzlogik > T_Strom_SymbolPara] \n" +
                "WHERE Zustand in ( 'auf', 'zu' ) " ).Replace( "_Strom_", "_" + m_Sparte + "_" );

            // Unlike the stopping map, this one takes symbols in both states, so it covers every
            // switchable block.
            if ( !m_DBSQLite.SQLAbfrage( Sql ) )
            {
                AusStatus = m_DBSQLite.AusStatus;
                return false;
            }

            while ( m_DBSQLite.Reader.Read() )
            {
                EBlock = m_DBSQLite.Reader["BlockName"].ToString();
                string TmpTyp = m_DBSQLite.Reader["Leitungstyp"].ToString();
                string TypenGesperrt = m_DBSQLite.Reader["TypenGesperrt"].ToString().Trim();
                if ( TypenGesperrt != "" ) TmpTyp = TypenGesperrt;

                if ( !m_EbtAbsperrbarMap.ContainsKey( EBlock ) )
                    m_EbtAbsperrbarMap[EBlock] = TmpTyp;

            }

            m_DBSQLite.Reader.Close();

            //---------------------------------------------------------------
            if ( !GibPara( "Anschlussleitungen", out m_ParTypMusterAnschlussltg ) )
                return false;

            //  m_ParBlockMusterStationen wird nur bei Strom gebraucht
            if ( m_Sparte == "STROM" && !GibPara( "Blockmuster_Stationen", out m_ParBlockMusterStationen ) )
                return false;


            //-----------------------------------------------------
            //  soweit in SQLite - jetzt die Netzverfolgung


            ErgebnisStoppuhrSchreiben( "Initialisierung des Programmes" );

            // Each start entry runs its own queue but shares the visited maps, so elements already
            // reached from an earlier feed point are not traced again.
            foreach ( var espAnfangENUM_ESPName in EspAnfangENumList )
            {
                int espAnfangENum = espAnfangENUM_ESPName.Key;

                m_EspNameAkt = espAnfangENUM_ESPName.Value;

                m_ENumZuVerfolgen.Clear();
                // Every start line begins at level 1, which makes LtgVerfolgen store its type in
                // m_LtgTypEin.
                m_ENumZuVerfolgen.Add( espAnfangENum, 1 );

                while ( m_ENumZuVerfolgen.Count > 0 )
                {
                    // The dictionary does not guarantee any order, so queued lines are taken in no
                    // particular order; the loop ends only when every queued line has been
                    // handled.
                    KeyValuePair<int, int> el = m_ENumZuVerfolgen.First();

                    if ( !LtgVerfolgen( el.Key, el.Value ) )
                        return false;

                    // The line is removed only after LtgVerfolgen returns, so PGVerfolgen still
                    // sees it as queued and does not queue it again.
                    m_ENumZuVerfolgen.Remove( el.Key );
                }

                ErgebnisStoppuhrSchreiben( string.Format( "Verfolung: {0}", espAnfangENUM_ESPName.Value ) );
            }

            //------------------------------------------------
            //  wenn Option gewählt, auch noch Netzverfolgung für jeden Mittelspannungstrafo (MST)
            //  Da MST Sammschi haben ist die "Massentechnik" (dictionaries) nicht anwendbar.

            if ( EinNspVerfolgen == true )
            {
                // The medium-voltage busbars met above seed the low-voltage pass, so the option
                // fails when none were found.
                if ( m_SamSchiMspMap.Count > 0 )
                {
                    if ( !NspNetzVerfolgen() ) return false;

                    ErgebnisStoppuhrSchreiben( "Verfolgung Niederspannung" );
                }
                else
                {
                    AusStatus = "die Option 'EinNspVerfolgen' darf nur für die Berechnung der Mittelspannung verwendet werden";
                    return false;
                }

            }



            //------------------------------------------------
            bool ret = VonSchalterAufStationSchliessen();
            // The timing row is written before the result is checked, so a failing pass is still
            // timed.
            ErgebnisStoppuhrSchreiben( "von Schalter und Sicherungen auf Stationen und Verteiler schliessen" );
            if ( !ret ) return false;

            //------------------------------------------------
            m_DBErgeb.TransaktionBeenden();
            if ( !ErgebnisseSchreiben( SDFNameEin ) )
                return false;

            m_DBErgeb.TransaktionBeginnen();
            ErgebnisStoppuhrSchreiben( "Ergebnisse nach SQLite schreiben" );

            if ( !SDFSchreiben() )
                return false;

            m_DBErgeb.TransaktionBeenden();

            return true;
        }

        /// <summary>
        /// Opens the model read-only, recreates the result database with its three tables, starts
        /// one transaction for all result inserts and prepares the reusable commands. m_Sparte must
        /// already be set, because the node queries embed it.
        /// </summary>
        private bool InitSQLite()
        {
            string connectTxt = string.Format( "Data Source={0};FailIfMissing=true;Read Only=True", EinSQLitePfad );
            m_DBSQLite.FehlerMeldungAusgeben = false;

            if ( !m_DBSQLite.Verbinden( connectTxt ) )
            {
                AusStatus = m_DBSQLite.AusStatus;
                return false;
            }

            try
            {

                // Deleting the old file lets the CREATE TABLE statements below run on an empty
                // database.
                if ( File.Exists( EinSQLiteErgebnis ) )
                    File.Delete( EinSQLiteErgebnis );


                connectTxt = string.Format( "Data Source={0};FailIfMissing=false", EinSQLiteErgebnis );
                m_DBErgeb.FehlerMeldungAusgeben = false;

                if ( !m_DBErgeb.Verbinden( connectTxt ) )
                {
                    AusStatus = m_DBErgeb.AusStatus;
                    return false;
                }

                // One open transaction around the many single-row inserts avoids a commit per row;
                // Verfolgen ends it before ErgebnisseSchreiben runs.
                m_DBErgeb.TransaktionBeginnen();

                m_DBCmdErgebnis = new SQLiteCommand( m_DBErgeb.Verbindung );

                m_DBCmdErgebnis.CommandText =
                    string.Format(
                    "create table [T_Ergebnis_ENum] (" +
                    "   ENum          INTEGER, " +
                    "   Reihenfolge   INTEGER, " +
                    "   Typ           TEXT, " +
                    "   EinspeiseName TEXT " +
                    ")" );
                m_DBCmdErgebnis.ExecuteNonQuery();


                m_DBCmdErgebnis.CommandText =
                    string.Format(
                    "create table [T_Ergebnis_ENum_Abbruch] (" +
                    "   ENum          INTEGER " +
                    ")" );
                m_DBCmdErgebnis.ExecuteNonQuery();


                m_DBCmdErgebnis.CommandText =
                    string.Format(
                    "create table [T_Ergebnis_Stoppuhr] (" +
                    "   Vorgang          TEXT, " +
                    "   Millisekunden   INTEGER " +
                    ")" );
                m_DBCmdErgebnis.ExecuteNonQuery();




                // The parameters are positional; ErgebnisSchreiben fills them by index 0..3 in the
                // column order ENum, Reihenfolge, Typ, EinspeiseName.
                m_DBCmdErgebnis.Parameters.Clear();
                m_DBCmdErgebnis.Parameters.Add( new SQLiteParameter( System.Data.DbType.Int32 ) );
                m_DBCmdErgebnis.Parameters.Add( new SQLiteParameter( System.Data.DbType.Int32 ) );
                m_DBCmdErgebnis.Parameters.Add( new SQLiteParameter( System.Data.DbType.String ) );
                m_DBCmdErgebnis.Parameters.Add( new SQLiteParameter( System.Data.DbType.String ) );

                m_DBCmdErgebnis.CommandText = "INSERT INTO [T_Ergebnis_ENum] VALUES( ?, ?, ?, ? )";

                m_DBCmdErgebnisAbbruch = new SQLiteCommand( m_DBErgeb.Verbindung );
                m_DBCmdErgebnisAbbruch.Parameters.Clear();
                m_DBCmdErgebnisAbbruch.Parameters.Add( new SQLiteParameter( System.Data.DbType.Int32 ) );
                m_DBCmdErgebnisAbbruch.CommandText = "INSERT INTO [T_Ergebnis_ENum_Abbruch] VALUES( ? )";


                m_DBCmdErgebnisStoppuhr = new SQLiteCommand( m_DBErgeb.Verbindung );
                m_DBCmdErgebnisStoppuhr.Parameters.Clear();
                m_DBCmdErgebnisStoppuhr.Parameters.Add( new SQLiteParameter( System.Data.DbType.String ) );
                m_DBCmdErgebnisStoppuhr.Parameters.Add( new SQLiteParameter( System.Data.DbType.Int32 ) );
                m_DBCmdErgebnisStoppuhr.CommandText = "INSERT INTO [T_Ergebnis_Stoppuhr] VALUES( ?, ? )";


                //------------------------------------------------------------------------
                m_DBCmdStromLtgTyp = new SQLiteCommand( m_DBSQLite.Verbindung );
                // These table names keep Strom and are not substituted, so the command fits only
                // the STROM section, which is the only section where LtgVerfolgen and
                // MspTrafoLtgVerfolgen run it.
                m_DBCmdStromLtgTyp.Parameters.Clear();
                m_DBCmdStromLtgTyp.Parameters.Add( new SQLiteParameter( System.Data.DbType.Int32 ) );

                m_DBCmdStromLtgTyp.CommandText = string.Format(
                    "SELECT \n" +
                    " l.Typ as Typ, l.Querschnitt as Querschnitt \n" +
                    "FROM \n" +
                    " [Netzlogik > T_Strom_Elemente] e, \n" +
                    " [Netzlogik > T_Strom_LtgDef] l \n" +
                    "WHERE \n" +
                    " e.ENum = ? \n" +
                    " AND e.D1 = l.LBZ" );


                //------------------------------------------------------------------------
                m_DBCmdGWLtgTyp = new SQLiteCommand( m_DBSQLite.Verbindung );
                // The table names are fixed to GW; LtgVerfolgen uses this command only when the
                // section is GW.
                m_DBCmdGWLtgTyp.Parameters.Clear();
                m_DBCmdGWLtgTyp.Parameters.Add( new SQLiteParameter( System.Data.DbType.Int32 ) );

                m_DBCmdGWLtgTyp.CommandText = string.Format(
                    "SELECT \n" +
                    " l.Typ as Typ \n" +
                    "FROM \n" +
                    " [Netzlogik > T_GW_Elemente] e, \n" +
                    " [Netzlogik > T_GW_LtgDef] l \n" +
                    "WHERE \n" +
                    " e.ENum = ? \n" +
                    " AND e.D1 = l.LBZ" );


                //------------------------------------------------------------------------
                m_DBCmdDetails = new SQLiteCommand( m_DBSQLite.Verbindung );
                // Returns the detail elements (nodes) of a master element; both line tracers
                // expand a line through these.
                m_DBCmdDetails.Parameters.Clear();
                m_DBCmdDetails.Parameters.Add( new SQLiteParameter( System.Data.DbType.Int32 ) );

                m_DBCmdDetails.CommandText = string.Format(
                    "SELECT \n" +
                    " Detail \n" +
                    "FROM \n" +
                    " [Netzlogik > T_Strom_Relation] \n" +
                    "WHERE \n" +
                    " master = ? " ).Replace( "_Strom_", "_" + m_Sparte + "_" );

                //------------------------------------------------------------------------
                m_DBCmdMaster = new SQLiteCommand( m_DBSQLite.Verbindung );
                // Returns every element that has the given node as detail, with Typ and T1 as
                // BlockName, i.e. the lines and symbols meeting at that node.
                m_DBCmdMaster.Parameters.Clear();
                m_DBCmdMaster.Parameters.Add( new SQLiteParameter( System.Data.DbType.Int32 ) );

                m_DBCmdMaster.CommandText = string.Format(
                    "SELECT \n" +
                    " e.ENum as ENum, e.Typ as Typ, e.T1 as BlockName \n" +
                    "FROM \n" +
                    " [Netzlogik > T_Strom_Elemente] e, \n" +
                    " [Netzlogik > T_Strom_Relation] r \n" +
                    "WHERE \n" +
                    " r.detail = ? \n" +
                    "AND r.master=e.enum " ).Replace( "_Strom_", "_" + m_Sparte + "_" );
            }
            catch ( Exception ex )
            {
                AusStatus = ex.Message + "\n" + ex.StackTrace;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only the first matching row is used. The stored Gewerk is upper-cased before comparing,
        /// and m_Gewerk is upper-cased as well.
        /// </summary>
        private bool GibPara( string ParaNameEin, out string ParaWertAus )
        {
            // On any failure the out value stays "" and AusStatus names the missing Gewerk and
            // Name pair.
            ParaWertAus = "";

            string Sql = string.Format(
                "SELECT \n" +
                " Wert \n" +
                "FROM \n" +
                " [Netzlogik > T_Parameter] \n" +
                "WHERE \n" +
                " upper(Gewerk) = '{0}' \n" +
                " AND Name = '{1}'", m_Gewerk.ToUpper(), ParaNameEin );

            if ( !m_DBSQLite.SQLAbfrage( Sql ) )
            {
                AusStatus = m_DBSQLite.AusStatus;
                return false;
            }

            if ( m_DBSQLite.Reader.Read() )
            {
                ParaWertAus = m_DBSQLite.Reader["Wert"].ToString();
                m_DBSQLite.Reader.Close();
            }
            else
            {
                AusStatus = string.Format( "Gewerk: {0}, Name: {1} nicht in [Netzlogik > T_Parameter] gefunden!", m_Gewerk, ParaNameEin );
                return false;
            }

            return true;
        }

        /// <summary>
        /// Classification returned by GibStationInfo.
        /// </summary>
        enum eStationArt
        {
            unbekannt,
            Umspannstation,
            Verteiler
        }
        /// <summary>
        /// Works only for STROM. It looks for SY elements whose relation has the busbar line as
        /// detail and uses the first row: that symbol's ENum, the busbar's line type, and
        /// Umspannstation when the block name matches Blockmuster_Stationen. Returns false for
        /// other sections, on a failed query or when no row exists; the kind then stays unbekannt.
        /// </summary>
        private bool GibStationInfo( int SamSchiENumEin, out int StatENumAus, out string TypSamSchiAus, out eStationArt StationsArtAus )
        {
            StatENumAus = 0;
            TypSamSchiAus = "";
            StationsArtAus = eStationArt.unbekannt;

            if ( m_Sparte != "STROM" )
                return false;

            bool okt;

            string Sql = string.Format(
                    "SELECT distinct e1.enum, e1.T1 as BlockName, l.Typ FROM \n" +
                    "[Netzlogik > T_Strom_Elemente] e1, \n" +
                    "[Netzlogik > T_Strom_Elemente] e2, \n" +
                    "[Netzlogik > T_Strom_LtgDef] l, \n" +
                    "[Netzlogik > T_Strom_Relation] r \n" +
                    "WHERE \n" +
                    " r.detail = {0} " +
                    " AND r.detail = e2.enum " +
                    " AND e2.Typ = 'LT' " +
                    " AND e2.D1 = l.LBZ" +
                    " AND r.master = e1.enum " +
                    " AND e1.Typ = 'SY' ", SamSchiENumEin );


            okt = m_DBSQLite.SQLAbfrage( Sql );
            if ( !okt )
            {
                AusStatus = m_DBSQLite.AusStatus;
                return false;
            }

            okt = false;
            if ( m_DBSQLite.Reader.Read() )
            {
                okt = true;
                string BlockName;
                BlockName = m_DBSQLite.Reader["BlockName"].ToString();
                StatENumAus = Convert.ToInt32( m_DBSQLite.Reader["ENum"] );
                TypSamSchiAus = m_DBSQLite.Reader["Typ"].ToString();
                if ( Regex.IsMatch( BlockName, m_ParBlockMusterStationen, RegexOptions.IgnoreCase ) )
                {
                    StationsArtAus = eStationArt.Umspannstation;
                }
                m_DBSQLite.Reader.Close();
            }

            return okt;
        }


        private bool GibGewerk( string LtgTypEin, out string GewerkAus )
        {
            GewerkAus = "";

            return true;
        }

        /// <summary>
        /// True when the block is listed with "*" or with the line type among its comma-separated
        /// entries; the comparison ignores case but the entries are not trimmed. Example: entry
        /// "N1,N2" with line type "n2" gives true, with "N3" false; an unlisted block gives false.
        /// </summary>
        private bool EbtAbbruch( string BlockNameEin, string LtgTypEin )
        {
            if ( m_EbtAbbruchMap.ContainsKey( BlockNameEin ) )
            {
                string TypenGesperrt = m_EbtAbbruchMap[BlockNameEin];

                if ( TypenGesperrt == "*" )
                    return true;

                string[] LtgTypen = Regex.Split( TypenGesperrt, "," );

                foreach ( string Ltg in LtgTypen )
                {
                    if ( Ltg.ToUpper() == LtgTypEin.ToUpper() )
                        return true;
                }

                return false;
            }

            return false;
        }


        /// <summary>
        /// Visits one line of the main or low-voltage trace. It skips substation busbars and lines
        /// already visited, applies the busbar and connection-line rules, writes the line as an LT
        /// result and expands its nodes through PGVerfolgen at level+1. Returns false only on
        /// timeout or a failed lookup; a skipped line still returns true.
        /// </summary>
        private bool LtgVerfolgen( int LtgENumEin, int StufeEin )
        {
            string LtgTypEin = "";

            if ( m_SamSchiMspUWMap.ContainsKey( LtgENumEin ) )
                return true;

            if ( m_ENumErgebMap.ContainsKey( LtgENumEin ) )
                return true;

            // Integer seconds: with EinTimeOut 30, 30999 ms gives 30 and continues, while 31000 ms
            // gives 31 and fails the run.
            if ( EinTimeOut > 0 && m_StoppUhr.ElapsedMilliseconds / 1000 > EinTimeOut )
            {
                AusStatus = string.Format(
                    "Zeitschranke von {0} Sekunden überschritten", EinTimeOut );
                return false;
            }


            //  vorhandensein Blume~Sammelschiene prüfen
            //  und ggf. LtgTypEin bestimmen
            string Sql;
            string LtgQuerschnitt;

            // For STROM the line type and cross-section both come from the prepared command; the
            // cross-section decides busbar handling.
            if ( m_Sparte == "STROM" )
            {
                try
                {
                    m_DBCmdStromLtgTyp.Parameters[0].Value = LtgENumEin;
                    SQLiteDataReader rdr = m_DBCmdStromLtgTyp.ExecuteReader();

                    if ( rdr.Read() )
                    {
                        LtgTypEin = rdr["Typ"].ToString();
                        LtgQuerschnitt = rdr["Querschnitt"].ToString();

                        rdr.Close();
                    }
                    else
                    {
                        AusStatus = String.Format( "kann Typ und Querschnitt zu Leitung: {0} nicht bestimmen!", LtgENumEin );
                        return false;
                    }
                }
                catch ( Exception ex )
                {
                    AusStatus = ex.Message + "\n" + ex.StackTrace;
                    return false;
                }

                if ( LtgQuerschnitt == "Sammelschiene" )
                {
                    // Medium-voltage busbars are remembered as seeds for the low-voltage pass,
                    // even when the checks below stop the trace here.
                    if ( LtgTypEin[0] == 'M' && m_SamSchiMspMap.ContainsKey( LtgENumEin ) == false )
                    {
                        m_SamSchiMspMap[LtgENumEin] = LtgENumEin;
                    }

                    // With a prefix from a symbol start, a busbar of another voltage level is
                    // neither written nor expanded.
                    if ( m_TypSamSchi != "" && m_TypSamSchi[0] != LtgTypEin[0] )
                    {
                        return true;
                    }
                    else
                    {
                        int tmpENum;
                        string tmpTyp;  // nur zur Info
                        eStationArt StationsArt;
                        if ( GibStationInfo( LtgENumEin, out tmpENum, out tmpTyp, out StationsArt ) )
                        {
                            // The station symbol owning the busbar is written once as an SY
                            // result.
                            if ( !m_ENumErgebMap.ContainsKey( tmpENum ) )
                            {
                                m_ENumErgebMap[tmpENum] = 1;
                                ErgebnisSchreiben( tmpENum, "SY" );
                            }

                            // Beyond the start line, the trace does not pass a non-M busbar of a
                            // substation; at level 1 it continues, so a trace started at such a
                            // busbar still spreads.
                            if ( StationsArt == eStationArt.Umspannstation && StufeEin > 1 && LtgTypEin[0] != 'M' )
                                return true;
                        }
                    }

                }
            }
            else if ( m_Sparte == "GW" )
            {
                try
                {
                    m_DBCmdGWLtgTyp.Parameters[0].Value = LtgENumEin;
                    SQLiteDataReader rdr = m_DBCmdGWLtgTyp.ExecuteReader();

                    if ( rdr.Read() )
                    {
                        LtgTypEin = rdr["Typ"].ToString();
                        rdr.Close();
                    }
                    else
                    {
                        AusStatus = String.Format( "kann Typ von Leitung: {0} nicht bestimmen!", LtgENumEin );
                        return false;
                    }
                }
                catch ( Exception ex )
                {
                    AusStatus = ex.Message + "\n" + ex.StackTrace;
                    return false;
                }
            }
            else if ( m_NetzArt == "GW" )
            {
                // Other sections whose Netzart is GW read the line type with an ad-hoc query on
                // their own tables; for any remaining section LtgTypEin stays "".
                Sql = string.Format(
                    "SELECT \n" +
                    " l.Typ as Typ \n" +
                    "FROM \n" +
                    " [Netzlogik > T_{0}_Elemente] e, \n" +
                    " [Netzlogik > T_{0}_LtgDef] l \n" +
                    "WHERE \n" +
                    " e.ENum = {1} \n" +
                    " AND e.D1 = l.LBZ", m_Sparte, LtgENumEin );

                if ( !m_DBSQLite.SQLAbfrage( Sql ) )
                {
                    AusStatus = m_DBSQLite.AusStatus;
                    return false;
                }

                if ( m_DBSQLite.Reader.Read() )
                {
                    LtgTypEin = m_DBSQLite.Reader["Typ"].ToString();
                    m_DBSQLite.Reader.Close();
                }
                else
                {
                    AusStatus = String.Format( "kann Typ von Leitung: {0} nicht bestimmen!", LtgENumEin );
                    return false;
                }

            }

            //  nur die erste Ltgtyp für Gewerkbestimmung steht zur Verfügung
            //  daher vor dem Ermitteln des Gewerkes...
            //  ist nach einer Umstellung der Logik nur noch wichtig für GAS
            if ( StufeEin == 1 )
                m_LtgTypEin = LtgTypEin;


            //  wenn Anschlussltg ignoriert werden soll
            //  wichtig für Gas undf Wasser
            if ( EinAnschlussleitungenIgnorieren )
            {
                // Example: a trace starting on a matching line runs while the flag is false; the
                // first non-matching line sets the flag, and later matching lines return here
                // without being written or expanded.
                if ( Regex.IsMatch( LtgTypEin, m_ParTypMusterAnschlussltg, RegexOptions.IgnoreCase ) )
                {
                    if ( m_fgTypNichtAL )
                        return true;
                }
                else
                {
                    m_fgTypNichtAL = true;
                }
            }

            //-------------------------------------------------
            if ( !m_ENumErgebMap.ContainsKey( LtgENumEin ) )
            {
                // The line is written before its nodes are expanded, so the result order follows
                // the order of discovery.
                m_ENumErgebMap[LtgENumEin] = 1;
                ErgebnisSchreiben( LtgENumEin, "LT" );
            }




            // All nodes are read and the reader closed before PGVerfolgen runs, because
            // PGVerfolgen issues its own queries on the same connection.
            List<int> DetailList = new List<int>();


            try
            {
                m_DBCmdDetails.Parameters[0].Value = LtgENumEin;
                SQLiteDataReader rdr = m_DBCmdDetails.ExecuteReader();

                while ( rdr.Read() )
                {
                    int tmpENum = Convert.ToInt32( rdr[0] );
                    DetailList.Add( tmpENum );
                }

                rdr.Close();
            }
            catch ( Exception ex )
            {
                AusStatus = ex.Message + "\n" + ex.StackTrace;
                return false;
            }




            foreach ( int DetailENum in DetailList )
            {
                // Nodes get level+1, and the lines found there are queued at level+2.
                PGVerfolgen( DetailENum, LtgTypEin, StufeEin + 1 );
            }

            return true;
        }


        /// <summary>
        /// Expands one node: it reads every line and symbol attached to it, writes symbols as SY
        /// results, lets each symbol decide whether the trace stops at this node, and otherwise
        /// queues the attached lines at level+1. Returns true also when it stops; false only when a
        /// query or an Abbruch insert fails.
        /// </summary>
        private bool PGVerfolgen( int PGENumEin, string LtgTypEin, int StufeEin )
        {
            string Sql;
            List<int> LtgList = new List<int>();

            if ( m_ENumPGMap.ContainsKey( PGENumEin ) )
                return true;

            // The node is marked before its masters are read, so a later call for the same node
            // returns at once.
            m_ENumPGMap[PGENumEin] = StufeEin;


            List<ElementInfo> MasterList = new List<ElementInfo>();

            try
            {
                m_DBCmdMaster.Parameters[0].Value = PGENumEin;
                SQLiteDataReader rdr = m_DBCmdMaster.ExecuteReader();
                while ( rdr.Read() )
                {
                    ElementInfo tmpE = new ElementInfo();
                    tmpE.ENum = Convert.ToInt32( rdr["ENum"] );
                    tmpE.Typ = rdr["Typ"].ToString();
                    // BlockName is read only for symbols and stays null for lines; the block rules
                    // below touch it only for SY entries.
                    if ( tmpE.Typ == "SY" )
                    {
                        tmpE.BlockName = rdr["BlockName"].ToString();
                    }

                    MasterList.Add( tmpE );
                }

                rdr.Close();
            }
            catch ( Exception ex )
            {
                AusStatus = ex.Message + "\n" + ex.StackTrace;
                return false;
            }




            foreach ( ElementInfo Master in MasterList )
            {
                int tmpENum = Master.ENum;
                string tmpTyp = Master.Typ;

                //-------------------------------------------------
                //  Symbol gefunden, mit abhängigkeiten zur Ltg 

                if ( tmpTyp == "SY" )
                {
                    if ( !m_ENumErgebMap.ContainsKey( tmpENum ) )
                    {
                        m_ENumErgebMap[tmpENum] = 1;
                        ErgebnisSchreiben( tmpENum, "SY" );
                    }


                    // Requires m_Gewerk to equal "STROM" exactly, as stored in the model, with no
                    // case folding.
                    if ( m_Gewerk == "STROM" && m_EbtAbsperrbarMap.ContainsKey( Master.BlockName ) )
                        if ( !m_SchalterMap.ContainsKey( Master.ENum ) )
                            m_SchalterMap[Master.ENum] = Master.ENum;



                    //    Verfolgungsreichweite MG bis Sekundärer Haupverteiler = je MST als Eckenpunkt des Netzverfolgungsfensters 
                    //    folgende Abbruchbedingung "Trafoleitung", Querschnitt
                    //      (darf aber erst abbrechen, wenn Trafo identifiziert wurde)

                    if ( m_Gewerk == "STROM" && EinNspVerfolgen && Regex.IsMatch( Master.BlockName, "Trafo", RegexOptions.IgnoreCase ) )   // also im Falle von Trafo
                    {
                        // With the low-voltage option, a trafo symbol queues at level+1 the N-type
                        // Trafoleitung lines that share a node with it, then ends this node. Later
                        // masters are not examined, and lines already collected in LtgList are not
                        // queued.
                        Sql =
                            "SELECT \n" +
                            " e.enum \n" +
                            "FROM \n" +
                            " [Netzlogik > T_Strom_Elemente] e, \n" +
                            " [Netzlogik > T_Strom_LtgDef] ld, \n" +
                            " [Netzlogik > T_Strom_Relation] r1, \n" +
                            " [Netzlogik > T_Strom_Relation] r2 \n" +
                            "WHERE  \n" +
                            " r1.master = {0} \n" +
                            " AND r1.detail = r2.detail \n" +
                            " AND r2.master = e.enum \n" +
                            " AND e.Typ = 'LT' \n" +
                            " AND e.D1 = ld.LBZ \n" +
                            " AND ld.Typ LIKE 'N%' \n" +
                            " AND ld.Querschnitt = 'Trafoleitung'";

                        Sql = string.Format( Sql, tmpENum );

                        if ( m_DBSQLite.SQLAbfrage( Sql ) )
                        {
                            while ( m_DBSQLite.Reader.Read() )
                            {
                                int tGtENum = Convert.ToInt32( m_DBSQLite.Reader["ENum"] );

                                if ( !m_ENumZuVerfolgen.ContainsKey( tGtENum ) )
                                    m_ENumZuVerfolgen[tGtENum] = StufeEin + 1;
                            }

                            m_DBSQLite.Reader.Close();
                        }
                        else
                        {
                            AusStatus = m_DBSQLite.AusStatus;
                            return false;
                        }

                        return true;
                    }



                    // Rules are tried in order: the connection-line exception, the variant value,
                    // the nearest shut-off option, and then the stopping list; the first rule that
                    // applies decides.
                    bool WeiterVerfolgen = true;

                    if ( EinAnschlussleitungenIgnorieren && Regex.IsMatch( LtgTypEin, m_ParTypMusterAnschlussltg, RegexOptions.IgnoreCase ) )
                    {
                        // immer weitermachen 
                    }
                    else
                    {
                        // A symbol listed in the variant is decided only by its fliesst value,
                        // which overrides the shut-off and stopping rules.
                        if ( m_VarianteMap.ContainsKey( tmpENum ) )   // und ggf. auf Variante prüfen
                        {
                            if ( m_VarianteMap[tmpENum] == 0 )
                            {
                                WeiterVerfolgen = false;
                            }
                        }
                        else if ( EinNaechsteAbsperrMoeglichkeit && m_EbtAbsperrbarMap.ContainsKey( Master.BlockName ) )   // und ggf. auf NaechsteAbsperrmöglichkeit prüfen
                        {
                            //  nur bis zu Absperr Muster Anschasslt oder ersten Verteiler
                            if ( Regex.IsMatch( m_EbtAbsperrbarMap[Master.BlockName], m_ParTypMusterAnschlussltg, RegexOptions.IgnoreCase ) &&
                                 !Regex.IsMatch( m_LtgTypEin, m_ParTypMusterAnschlussltg, RegexOptions.IgnoreCase ) )
                            {
                                // Example: a trace started on a main line reaches a shut-off
                                // symbol whose type list matches the Anschlussleitungen pattern
                                // and continues; had the start line matched the pattern itself, it
                                // would stop at this symbol.
                                WeiterVerfolgen = true;   // also bis zum ersten AL-Absperrpunkt 2. verfoklgen
                            }
                            else
                            {
                                WeiterVerfolgen = false;   // also zum Primärschrank oder Station
                            }
                        }
                        else if ( EbtAbbruch( Master.BlockName, LtgTypEin ) )
                        {
                            if ( Regex.IsMatch( m_Gewerk, "Gas|Wasser", RegexOptions.IgnoreCase ) &&
                                Regex.IsMatch( LtgTypEin, m_ParTypMusterAnschlussltg, RegexOptions.IgnoreCase ) &&
                                !Regex.IsMatch( m_LtgTypEin, m_ParTypMusterAnschlussltg, RegexOptions.IgnoreCase ) )
                            {
                                // For Gas or Wasser, a stopping symbol is passed when it is
                                // reached over a connection line while the start line was not one.
                                WeiterVerfolgen = true;
                            }
                            else
                            {
                                WeiterVerfolgen = false;
                            }
                        }
                    }


                    if ( !WeiterVerfolgen )
                    {
                        try
                        {
                            // The stopping symbol is recorded so ErgebnisseSchreiben can list it
                            // with its symbol parameters.
                            m_DBCmdErgebnisAbbruch.Parameters[0].Value = tmpENum;
                            m_DBCmdErgebnisAbbruch.ExecuteNonQuery();
                        }
                        catch ( Exception ex )
                        {
                            AusStatus = ex.Message + "\n\n" + ex.StackTrace;
                            return false;
                        }
                        //Der Abbruch gilt für den gesamten Strang vom Einspeisepunkt bis hierher.
                        //d.h. es ist nicht sinnvoll, noch andere Symbole aus Master weiter zu verfolgen
                        return true;
                    }
                }
                //-------------------------------------------------
                //  Leitung
                if ( tmpTyp == "LT" )
                {
                    LtgList.Add( tmpENum );
                }
            }



            //------------------------------
            foreach ( int LtgENum in LtgList )
            {
                // The line that led here is still in the queue and is not re-added; lines already
                // visited may be queued, but LtgVerfolgen returns for them at once.
                if ( !m_ENumZuVerfolgen.ContainsKey( LtgENum ) )
                    m_ENumZuVerfolgen[LtgENum] = StufeEin + 1;
            }


            return true;
        }

        /// <summary>
        /// Low-voltage variant of LtgVerfolgen: it neither writes the line nor adds it to
        /// m_ENumErgebMap, so repeated visits are limited only by the node map in PGVerfolgen. It
        /// stops at every busbar, recording N-type busbars, and otherwise expands the line's nodes
        /// through PGVerfolgen, which writes symbols and queues further lines.
        /// </summary>
        private bool MspTrafoLtgVerfolgen( int LtgENumEin, int StufeEin )
        {
            string LtgTypEin = "";

            if ( m_ENumErgebMap.ContainsKey( LtgENumEin ) )
                return true;

            if ( EinTimeOut > 0 && m_StoppUhr.ElapsedMilliseconds / 1000 > EinTimeOut )
            {
                AusStatus = string.Format(
                    "Zeitschranke von {0} Sekunden überschritten", EinTimeOut );
                return false;
            }



            //  Typ -- und Art bestimmen
            string LtgQuerschnitt;

            try
            {
                m_DBCmdStromLtgTyp.Parameters[0].Value = LtgENumEin;
                SQLiteDataReader rdr = m_DBCmdStromLtgTyp.ExecuteReader();

                if ( rdr.Read() )
                {
                    LtgTypEin = rdr["Typ"].ToString();
                    LtgQuerschnitt = rdr["Querschnitt"].ToString();

                    rdr.Close();
                }
                else
                {
                    AusStatus = String.Format( "kann Typ und Querschnitt zu Leitung: {0} nicht bestimmen!", LtgENumEin );
                    return false;
                }
            }
            catch ( Exception ex )
            {
                AusStatus = ex.Message + "\n" + ex.StackTrace;
                return false;
            }


            if ( LtgQuerschnitt == "Sammelschiene" )
            {
                // Only N-type busbars are collected; every busbar ends this branch, so the pass
                // never crosses a busbar.
                if ( LtgTypEin[0] == 'N' && m_SamSchiNspMap.ContainsKey( LtgENumEin ) == false )
                {
                    m_SamSchiNspMap[LtgENumEin] = LtgENumEin;
                }

                return true;
            }



            //  vor dem Ermitteln des Gewerkes
            //  ist nach einer Umstellung der Logik nur noch wichtig für GAS
            if ( StufeEin == 1 )
                m_LtgTypEin = LtgTypEin;


            List<int> DetailList = new List<int>();


            try
            {
                m_DBCmdDetails.Parameters[0].Value = LtgENumEin;
                SQLiteDataReader rdr = m_DBCmdDetails.ExecuteReader();

                while ( rdr.Read() )
                {
                    int tmpENum = Convert.ToInt32( rdr[0] );
                    DetailList.Add( tmpENum );
                }

                rdr.Close();
            }
            catch ( Exception ex )
            {
                AusStatus = ex.Message + "\n" + ex.StackTrace;
                return false;
            }




            foreach ( int DetailENum in DetailList )
            {
                PGVerfolgen( DetailENum, LtgTypEin, StufeEin + 1 );
            }

            return true;
        }


        /// <summary>
        /// Stores the time since the previous row: rows at 1200 ms and 3500 ms total elapsed store
        /// 1200 and 2300.
        /// </summary>
        private bool ErgebnisStoppuhrSchreiben( string VorgangEin )
        {
            try
            {
                m_DBCmdErgebnisStoppuhr.Parameters[0].Value = VorgangEin;
                m_DBCmdErgebnisStoppuhr.Parameters[1].Value = m_StoppUhr.ElapsedMilliseconds - m_StoppUhr_LetzterStand;
                m_DBCmdErgebnisStoppuhr.ExecuteNonQuery();
                // The reference point advances only after a successful insert.
                m_StoppUhr_LetzterStand = m_StoppUhr.ElapsedMilliseconds;
            }
            catch ( Exception ex )
            {
                AusStatus = ex.Message + "\n" + ex.StackTrace;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Appends one result row with the next sequence number and the current feed-point name;
        /// the same ENum may be written more than once, and ErgebnisseSchreiben removes the later
        /// copies.
        /// </summary>
        private bool ErgebnisSchreiben( int ENumEin, string ETyp )
        {
            try
            {
                m_DBCmdErgebnis.Parameters[0].Value = ENumEin;
                // The counter is raised before the insert, so sequence numbers start at 1 and
                // strictly increase.
                m_DBCmdErgebnis.Parameters[1].Value = ++m_Zaehler;
                m_DBCmdErgebnis.Parameters[2].Value = ETyp;
                m_DBCmdErgebnis.Parameters[3].Value = m_EspNameAkt;
                m_DBCmdErgebnis.ExecuteNonQuery();
            }
            catch ( Exception ex )
            {
                AusStatus = ex.Message + "\n" + ex.StackTrace;
                return false;
            }

            return true;
        }



        /// <summary>
        /// Runs after the insert transaction is committed. It keeps only the first row per ENum,
        /// attaches the model database as udv, builds the attribute-table and stop-symbol
        /// summaries, and fills AusUdvTabInfo and AusEinspeiseInfo. The ending of the transaction
        /// in Verfolgen must come before this call.
        /// </summary>
        private bool ErgebnisseSchreiben( string SDFName )
        {
            //------------------------------------------------------------------------
            //  Mehrfachbezüge eliminieren

            string Sql =

            "DELETE FROM T_Ergebnis_ENum\r\n                        WHERE Reihenfolge IN\r\n                        (\r\n                            SELECT Reihenfolge\r\n                            FROM\r\n                            T_Ergebnis_ENum e1\r\n                            WHERE EXISTS\r\n                            (\r\n                              SELECT 1\r\n                              FROM T_Ergebnis_ENum e2\r\n                              WHERE e1.enum = e2.enum\r\n                              AND e2.Reihenfolge < e1.reihenfolge\r\n                            )\r\n                        )";

            // Deletes each row whose ENum already occurs with a lower sequence number; e.g. ENum
            // 17 at Reihenfolge 4 and 9 loses row 9 and keeps the feed-point name of row 4.
            if ( !m_DBErgeb.SQLAktion( Sql ) )
            {
                AusStatus = m_DBErgeb.AusStatus;
                return false;
            }

            //------------------------------------------------------------------------
            //  Sachdatentabellenzuordnung mit Relation ermitteln

            m_DBErgeb.SQLAktion( "detach database udv" );

            // Any earlier udv attachment is detached first, with its result ignored, so the attach
            // under the same alias can succeed.
            Sql = string.Format( "attach database \"{0}\" as udv", EinSQLitePfad );

            if ( !m_DBErgeb.SQLAktion( Sql ) )
            {
                AusStatus = m_DBErgeb.AusStatus;
                return false;
            }

            // Counts result elements per attribute table for the given SDF; the table title and
            // plural label come from correlated subqueries, and the SDF name has its quotes
            // doubled.
            Sql = string.Format(
                "CREATE TABLE T_Ergebnis_UDVTabellen as " +
                "SELECT \n" +
                " ( SELECT Bezeichner_Mz FROM udv.[_UDV:T_Sachdaten_Tabellen] WHERE Id = e.TabId ) as Bezeichner_Mz, " +
                " ( SELECT Titel FROM udv.[_UDV:T_Sachdaten_Tabellen] WHERE Id = e.TabId ) as TabTitel, " +
                " e.TabId as TabId, \n" +
                " e.SDFName as SDFName, \n" +
                " count(*) as AnzahlElemente \n" +
                "FROM \n" +
                " [T_Ergebnis_ENum] erg, \n" +
                " udv.[_CyraRia:T_Elemente] e \n" +
                "WHERE \n" +
                " e.SDFName = '{0}' \n" +
                " AND e.ENum = erg.ENum \n" +
                "GROUP BY 1, 2, 3, 4 \n" +
                "ORDER BY 1", SDFName.Replace( "'", "''" ) );

            if ( !m_DBErgeb.SQLAktion( Sql ) )
            {
                AusStatus = m_DBErgeb.AusStatus;
                return false;
            }


            Sql = string.Format(
                "SELECT * \n" +
                "FROM T_Ergebnis_UDVTabellen  \n" +
                "ORDER BY TabTitel");

            if ( !m_DBErgeb.SQLAbfrage( Sql ) )
            {
                AusStatus = m_DBErgeb.AusStatus;
                return false;
            }

            // Rows arrive ordered by TabTitel, which is the order of AusUdvTabInfo.
            while ( m_DBErgeb.Reader.Read() )
            {
                UdvTabInfo ti = new UdvTabInfo();

                ti.Bezeichner_Mz = m_DBErgeb.Reader["Bezeichner_Mz"].ToString();
                ti.TabId = m_DBErgeb.Reader["TabId"].ToString();
                ti.TabTitel = m_DBErgeb.Reader["TabTitel"].ToString();
                ti.SDFName = m_DBErgeb.Reader["SDFName"].ToString();
                ti.Anzahl = Convert.ToInt32( m_DBErgeb.Reader["AnzahlElemente"] );

                AusUdvTabInfo.Add( ti );
            }

            m_DBErgeb.Reader.Close();

            //------------------------------------------------------------------------
            //  für Zalvaren-Thema_N_Thema_Aktualisierung pro Netzverfolgungsstart-
            //  punkt (egal ob Leitung, AP oder Symbol) die ENumListe ermitteln:

            Sql = string.Format(
            "SELECT EinspeiseName, count(*) as Anzahl \n" +
                "FROM T_Ergebnis_Enum  \n" +
                "GROUP BY 1 \n" +
                "ORDER BY 1" );

            if ( !m_DBErgeb.SQLAbfrage( Sql ) )
            {
                AusStatus = m_DBErgeb.AusStatus;
                return false;
            }

            // Colour numbers follow the name order: for names "-" and "Station A", "-" sorts first
            // and gets 1.
            int FarbNr = 0;

            while ( m_DBErgeb.Reader.Read() )
            {
                EspInfo eInfo = new EspInfo();
                eInfo.EspName = m_DBErgeb.Reader["EinspeiseName"].ToString();
                eInfo.Anzahl = Convert.ToInt32( m_DBErgeb.Reader["Anzahl"] );
                eInfo.FarbNr = ++FarbNr;

                AusEinspeiseInfo.Add( eInfo );
            }

            m_DBErgeb.Reader.Close();

            //------------------------------------------------------------------------


            Sql =
                "CREATE TABLE T_Ergebnis_Einbauteil_Abbruch as \n" +
                "SELECT \n" +
                " e.ENum, sp.* \n" +
                "FROM \n" +
                " udv.[Netzlogik > T_GW_Elemente] e \n" +
                " JOIN T_Ergebnis_ENum_Abbruch ab ON ab.ENum = e.enum \n" +
                " LEFT JOIN udv.[Netzlogik > T_GW_SymbolPara] sp ON sp.BlockName = e.T1 \n" +
                "ORDER BY \n" +
                " 1 ";

            // The section is substituted into both udv table names, so stop symbols are matched
            // against that section's SymbolPara table; the LEFT JOIN keeps stop symbols without
            // parameters.
            Sql = Sql.Replace( "_GW_", "_" + m_Sparte + "_" );

            if ( !m_DBErgeb.SQLAktion( Sql ) )
            {
                AusStatus = m_DBErgeb.AusStatus;
                return false;
            }

            // The temporary stop table is dropped after copying; a failure here is ignored.
            m_DBErgeb.SQLAktion( "DROP TABLE T_Ergebnis_ENum_Abbruch" );


            return true;
        }

        /// <summary>
        /// Deletes and recreates the result SDF, then for each feed point bulk-copies the Polylinie
        /// features of its result ENums from EinSDFLesen, sets Thema and TooltipDyn on them, and
        /// finally derives AusFenster from the envelopes of all copied features. Needs
        /// AusEinspeiseInfo and T_Ergebnis_ENum from ErgebnisseSchreiben.
        /// </summary>
        private bool SDFSchreiben()
        {
            //-----------------------------------------------
            //  evtl. vorhandene SDF löschen
            try
            {
                if ( File.Exists( EinSDFErgebnis ) )
                    File.Delete( EinSDFErgebnis );
            }
            catch ( Exception e )
            {
                AusStatus = string.Format( "kann {0} nicht löschen!\n\n{1}", EinSDFErgebnis, e.Message );
                return false;
            }


            try
            {
                OSGeo.FDO.IConnectionManager ConMgr = OSGeo.FDO.ClientServices.FeatureAccessManager.GetConnectionManager();

                //----------------------------------------
                //  leere Ergebnis-SDF mit Suche-Klasse
                FdoDienste FdoZiel = new FdoDienste( m_FdoProvider );

                // SDFErzeugen creates the empty target file with its schema; its connection is
                // closed because the copy opens its own connections.
                if ( !FdoZiel.SDFErzeugen( EinSDFErgebnis ) )
                {
                    AusStatus = FdoZiel.AusStatus;
                    return false;
                }

                FdoZiel.VerbindungSchliessen();

                //----------------------------------------
                //  Bulkcopy
                Autodesk.Fdo.Fdo.Utilities.BulkCopy.BulkCopy bc = new Autodesk.Fdo.Fdo.Utilities.BulkCopy.BulkCopy();
                // Features are committed in batches of up to 10000.
                bc.TransactionSize = 10000;
                bc.Options = 4;

                // Two connections with the same provider: a read-only source on EinSDFLesen and a
                // writable target on EinSDFErgebnis.
                OSGeo.FDO.Connections.IConnection FdoVerbLesen = ConMgr.CreateConnection( FdoZiel.GibProviderName() );
                OSGeo.FDO.Connections.IConnection FdoVerbSchreiben = ConMgr.CreateConnection( FdoZiel.GibProviderName() );

                string ConnString;

                ConnString = string.Format( "File={0};ReadOnly=TRUE", EinSDFLesen );
                FdoVerbLesen.ConnectionString = ConnString;
                FdoVerbLesen.Open();

                ConnString = string.Format( "File={0};ReadOnly=FALSE", EinSDFErgebnis );
                FdoVerbSchreiben.ConnectionString = ConnString;
                FdoVerbSchreiben.Open();

                OSGeo.FDO.Connections.Capabilities.IConnectionCapabilities capabilities = FdoVerbSchreiben.ConnectionCapabilities;

                bool transactionSupport = capabilities.SupportsTransactions();

                bc.SourceConnection = FdoVerbLesen;
                bc.TargetConnection = FdoVerbSchreiben;

                Autodesk.Fdo.Fdo.Utilities.BulkCopy.MappingSchemaCollection ms = bc.MappingSchemas;

                Autodesk.Fdo.Fdo.Utilities.BulkCopy.MappingSchema mapping = new Autodesk.Fdo.Fdo.Utilities.BulkCopy.MappingSchema();
                // Source and target use the same schema name, so classes map one to one.
                mapping.SourceSchemaName = FdoZiel.GibSchemaName();
                mapping.TargetSchemaName = FdoZiel.GibSchemaName();
                ms.Add( mapping );


                Komplex min;

                foreach ( EspInfo e in AusEinspeiseInfo )
                {
                    StringBuilder ENumListe = new StringBuilder();
                    // Reads the ENums of one feed point from the de-duplicated results; the name
                    // has its quotes doubled.
                    string Sql = string.Format( "SELECT ENum FROM [T_Ergebnis_ENum] WHERE EinspeiseName = '{0}'", e.EspName.Replace( "'", "''" ) );

                    if ( !EinSymboleZeichnen )
                    {
                        Sql += " AND Typ <> 'SY'";
                    }

                    if ( !m_DBErgeb.SQLAbfrage( Sql ) )
                    {
                        AusStatus = m_DBErgeb.AusStatus;
                        return false;
                    }

                    while ( m_DBErgeb.Reader.Read() )
                    {
                        if ( ENumListe.Length > 0 )
                            ENumListe.Append( ", " );

                        // Each ENum is written as a quoted string literal in the FDO filter.
                        ENumListe.Append( "'" + m_DBErgeb.Reader["ENum"].ToString() + "'" );
                    }

                    m_DBErgeb.Reader.Close();


                    if ( ENumListe.Length > 0 )
                    {
                        // Example filter: "ENum in ( '12', '15' )"; a feed point without rows is
                        // skipped entirely.
                        string ENufil = "ENum in ( " + ENumListe + " )";

                        Autodesk.Fdo.Fdo.Utilities.BulkCopy.MappingClassCollection mc = mapping.MappingClasses;

                        Autodesk.Fdo.Fdo.Utilities.BulkCopy.MappingClass polylinieClass = new Autodesk.Fdo.Fdo.Utilities.BulkCopy.MappingClass();
                        polylinieClass.SourceClassName = "Polylinie";
                        polylinieClass.TargetClassName = "Polylinie";

                        try
                        {
                            // If the filter cannot be parsed, the exception is swallowed and the
                            // Polylinie mapping is not added for this feed point.
                            polylinieClass.Filter = OSGeo.FDO.Filter.Filter.Parse( ENufil );
                            mc.Add( polylinieClass );
                        }
                        catch ( Exception )
                        {
                        }

                        // Perform the data copy
                        bc.Execute();
                        ErgebnisStoppuhrSchreiben( string.Format( "SDF Bulkcopy: {0} Elemente, Einspeisung: {1}", e.Anzahl, e.EspName ) );

                        //-------------------------------------------
                        //  in SDF: bulkcopy mit Tooltip
                        //          bulkcopy mit Thema

                        //----------------------------------------
                        //  Farbe=Einspeisung_x zu Thema überschreiben
                        string ThemaWert = string.Format( "Einspeisung_{0}", e.FarbNr );
                        // Thema is set first because the tooltip update below selects its features
                        // by this Thema value, which is unique per feed point through FarbNr.
                        SDFPropertyAktualisieren( FdoVerbSchreiben, "Thema", ENufil, ThemaWert );
                        ErgebnisStoppuhrSchreiben( string.Format( "SDF 'Thema überschreiben': {0} Elemente, Einspeisung: {1}", e.Anzahl, e.EspName ) );

                        //----------------------------------------
                        //  Info_Netzverfolgung zu TooltipDyn überschreiben
                        string ENufilUpdate = string.Format( "Thema = '{0}'", ThemaWert );
                        // The text holds literal backslash-n pairs rather than line breaks; a line
                        // start ("-") gets the text without a name.
                        string TTText = string.Format( "\\n\\nNetzverfolgung:\\n{0}", e.EspName );
                        if ( e.EspName == "-" )
                        {
                            TTText = "\\n\\nNetzverfolgung";
                        }
                        SDFPropertyAktualisieren( FdoVerbSchreiben, "TooltipDyn", ENufilUpdate, TTText );
                        ErgebnisStoppuhrSchreiben( string.Format( "SDF 'Thema TooltipDyn': {0} Elemente, Einspeisung: {1}", e.Anzahl, e.EspName ) );


                        // Clearing the class mapping keeps the next feed point's copy limited to
                        // its own filter.
                        ms[0].MappingClasses.Clear();
                    }

                }

                transactionSupport = capabilities.SupportsTransactions();

                FdoVerbLesen.Close();
                FdoVerbSchreiben.Close();

                //------------------------------------------------------
                //  Fenster ermitteln

                AusFenster = new PunktMinMax();

                // The write connection object is reopened read-only on the finished result file to
                // read back every copied feature.
                ConnString = string.Format( "File={0};ReadOnly=TRUE", EinSDFErgebnis );
                FdoVerbSchreiben.ConnectionString = ConnString;
                FdoVerbSchreiben.Open();

                OSGeo.FDO.Geometry.FgfGeometryFactory geometryfactory = new OSGeo.FDO.Geometry.FgfGeometryFactory();
                OSGeo.FDO.Commands.Feature.ISelect selCmd = (OSGeo.FDO.Commands.Feature.ISelect)FdoVerbSchreiben.CreateCommand( OSGeo.FDO.Commands.CommandType.CommandType_Select );

                // The class name is qualified with the schema prefix used by the target SDF.
                string ClassJoinName = string.Format("CyraRia:{0}", "Polylinie" );

                selCmd.SetFeatureClassName( ClassJoinName );

                OSGeo.FDO.Commands.Feature.IFeatureReader featReader = selCmd.Execute();

                if ( featReader != null )
                {
                    while ( featReader.ReadNext() )
                    {
                        // Both corners of each geometry's envelope are passed to
                        // AusFenster.NeuerPunkt.
                        var x = featReader.GetGeometry( "Geometrie" );
                        OSGeo.FDO.Geometry.IGeometry geom = geometryfactory.CreateGeometryFromFgf( x );
                        min = new Komplex( geom.Envelope.MinX, geom.Envelope.MinY );
                        AusFenster.NeuerPunkt( min );

                        min = new Komplex( geom.Envelope.MaxX, geom.Envelope.MaxY );
                        AusFenster.NeuerPunkt( min );
                    }
                }

                if ( featReader != null )
                {
                    featReader.Close();
                    featReader.Dispose();
                }


                ErgebnisStoppuhrSchreiben( "AusFenser aus Einbettrechtecken ermittelt" );

                FdoVerbSchreiben.Close();

            }
            catch ( Exception ex )
            {
                AusStatus = ex.Message + "\n" + ex.StackTrace;
                return false;
            }

            return true;
        }


        /// <summary>
        /// Second pass from the medium-voltage busbars. It clears the visited maps, walks from each
        /// trafo line at those busbars with MspTrafoLtgVerfolgen to collect low-voltage busbars,
        /// writes those busbars as LT results, then traces the N-type lines at them with
        /// LtgVerfolgen under the name NspNetz. Elements written again here are removed later by
        /// the duplicate deletion in ErgebnisseSchreiben.
        /// </summary>
        private bool NspNetzVerfolgen()
        {
            // Cleared so that elements reached in the main trace can be visited again in this
            // pass.
            m_ENumErgebMap.Clear();
            m_ENumPGMap.Clear();

            //********************************
            //  Verfolgung über alle ermittelten Mittelspannungs-Trafos (und Systemgrenzen),
            //  mit den dazugehörigen Mittelspannungs-Ltg. und Symbolen 
            //  AUSSER den Niederspannungs-Tragfo-Ltg.

            string Sql;

            //  erste Liste der StPunkte (NK-Seite der Trafos) und der zu ihnen
            //  gehörigen MSP-Ltg: Liste:(MSP-Ltg, Trafo)
            StringBuilder SamSchiMspLst = new StringBuilder();

            foreach ( KeyValuePair<int, int> kv in m_SamSchiMspMap )
            {
                int MSPENum = kv.Key;

                if ( SamSchiMspLst.Length > 0 )
                    SamSchiMspLst.Append( ", " );

                SamSchiMspLst.Append( MSPENum.ToString() );
                // The medium-voltage busbars are marked visited, so neither tracer enters them in
                // this pass.
                m_ENumErgebMap[MSPENum] = MSPENum;
            }

            //  Liste der Ltg (Typ N) verfolgt zu den Sammelschienen der St.Trafo
            List<int> StPunktTrafoNspList = new List<int>();

            // Finds the distinct Trafoleitung lines that share a node with any collected
            // medium-voltage busbar.
            Sql = string.Format(
                    "SELECT \n" +
                    " DISTINCT e.enum \n" +
                    "FROM \n" +
                    " [Netzlogik > T_Strom_Elemente] e, \n" +
                    " [Netzlogik > T_Strom_LtgDef] ld, \n" +
                    " [Netzlogik > T_Strom_Relation] r1, \n" +
                    " [Netzlogik > T_Strom_Relation] r2 \n" +
                    "WHERE  \n" +
                    " e.Typ = 'LT' \n" +
                    " AND e.D1 = ld.LBZ \n" +
                    " AND e.enum = r1.master \n" +
                    " AND r1.detail = r2.detail \n" +
                    " AND ld.Querschnitt = 'Trafoleitung' \n" +
                    " AND r2.master in ( {0} )", SamSchiMspLst.ToString() );

            if ( !m_DBSQLite.SQLAbfrage( Sql ) )
            {
                AusStatus = m_DBSQLite.AusStatus;
                return false;
            }

            while ( m_DBSQLite.Reader.Read() )
            {
                int enumLtg = Convert.ToInt32( m_DBSQLite.Reader["ENum"] );
                StPunktTrafoNspList.Add( enumLtg );
            }

            m_DBSQLite.Reader.Close();


            //------------

            //  jeweils die Kette zum naechsten Einspeise/Stationspunkt aufsuchen
            foreach ( int StTrafoENum in StPunktTrafoNspList )
            {
                m_ENumZuVerfolgen.Clear();
                // Each trafo line gets its own queue run.
                m_ENumZuVerfolgen[StTrafoENum] = StTrafoENum;

                while ( m_ENumZuVerfolgen.Count > 0 )
                {
                    KeyValuePair<int, int> el = m_ENumZuVerfolgen.First();
                    if ( !MspTrafoLtgVerfolgen( el.Key, el.Value ) )
                        return false;
                    m_ENumZuVerfolgen.Remove( el.Key );
                }
            }



            string ListAbbruch = "";



            //  2. Symbole und Sammelschienen der NS-Ltg.
            //  zur Verfolgung der Niederspannung zusätzlich in die Merk-enum-Map einbringen

            if ( m_SamSchiNspMap.Count == 0 )
                return true;


            // Each low-voltage busbar is written once and added to a comma list for the next
            // query.
            foreach ( KeyValuePair<int, int> kv in m_SamSchiNspMap )
            {
                if ( !m_ENumErgebMap.ContainsKey( kv.Key ) )
                {
                    m_ENumErgebMap[kv.Key] = 1;
                    ErgebnisSchreiben( kv.Key, "LT" );
                }

                if ( ListAbbruch != "" )
                    ListAbbruch += ", ";

                ListAbbruch += kv.Key.ToString();
            }



            //  die Ltg dazu ermitteln
            Sql = string.Format(
                    "SELECT \n" +
                    " distinct e2.enum \n" +
                    "FROM \n" +
                    " [Netzlogik > T_Strom_Elemente] e2, \n" +
                    " [Netzlogik > T_Strom_LtgDef]   ld, \n" +
                    " [Netzlogik > T_Strom_Relation] r1, \n" +
                    " [Netzlogik > T_Strom_Relation] r2 \n" +
                    "WHERE \n" +
                    " r1.master in ( {0} ) \n" +
                    " AND r1.detail = r2.detail \n" +
                    " AND r2.master = e2.enum  \n" +
                    " AND e2.Typ = 'LT' \n" +
                    " AND e2.enum NOT IN  ( {0} ) \n" +
                    " AND e2.D1 = ld.lbz \n" +
                    " AND ld.Typ LIKE 'N%'", ListAbbruch.ToString() );

            // Finds N-type lines that share a node with a low-voltage busbar, excluding the
            // busbars themselves; each is queued once.
            if ( !m_DBSQLite.SQLAbfrage( Sql ) )
            {
                AusStatus = m_DBSQLite.AusStatus;
                return false;
            }

            while ( m_DBSQLite.Reader.Read() )
            {
                int ZielENum = Convert.ToInt32( m_DBSQLite.Reader["ENum"] );
                if ( !m_ENumZuVerfolgen.ContainsKey( ZielENum ) )
                    m_ENumZuVerfolgen[ZielENum] = 1;
            }

            m_DBSQLite.Reader.Close();


            //  Verfogungsnetz der NS ermitteln
            //  mit der Starteinspeisung
            m_EspNameAkt = "NspNetz";
            // Every queued line is traced at level 1 whatever its queued level, so m_LtgTypEin is
            // refreshed for each line and the substation rule in LtgVerfolgen, which needs a level
            // above 1, does not stop these lines.
            while ( m_ENumZuVerfolgen.Count > 0 )
            {
                KeyValuePair<int, int> el = m_ENumZuVerfolgen.First();

                if ( !LtgVerfolgen( el.Key, 1 ) )
                    return false;


                m_ENumZuVerfolgen.Remove( el.Key );
            }

            return true;
        }


        /// <summary>
        /// Only for Gewerk STROM with recorded switches. From each switch, the query goes through a
        /// shared node to a neighbouring element, through another node of that element to a busbar
        /// line, and then to the symbol that has that busbar as detail. Each such station symbol is
        /// written as an SY result; duplicates are removed in ErgebnisseSchreiben.
        /// </summary>
        private bool VonSchalterAufStationSchliessen()
        {
            //  Vergorgung der bisher verfolgten Schalter (und Sicherungen) zu ihren Stationen und Verteiler

            if ( m_Gewerk != "STROM" )
                return true;

            if ( m_SchalterMap.Count == 0 )
                return true;


            string Sql;


            //-------------------
            //  Liste der bisher verfolgten Schalter
            string ENumSchalterListe = "";

            foreach ( KeyValuePair<int, int> el in m_SchalterMap )
            {
                if ( ENumSchalterListe != "" )
                    ENumSchalterListe += ", ";

                ENumSchalterListe += el.Key.ToString();
            }



            //------------------
            Sql =
                "SELECT distinct e5.enum as ENumStation\r\n" +
                "\r\n                        FROM\r\n" +
                " [Netzlogik > T_Strom_Relation] r1,\r\n" +
                " [Netzlogik > T_Strom_Relation] r2,\r\n" +
                " [Netzlogik > T_Strom_Relation] r3,\r\n" +
                " [Netzlogik > T_Strom_Relation] r4,\r\n" +
                " [Netzlogik > T_Strom_Relation] r5, \r\n \r\n " +
                "[Netzlogik > T_Strom_Elemente] e4,\r\n" +
                " [Netzlogik > T_Strom_Elemente] e5,\r\n \r\n" +
                " [Netzlogik > T_Strom_LtgDef] ld4 " +

                "\r\n \r\n   \r\n \r\n" +
                "                        WHERE\r\n" +
                " r1.master in ( ^ENumSchalterListe )\r\n" +
                " AND r1.detail = r2.detail\r\n" +
                " AND r2.master = r3.master\r\n" +
                " AND r3.detail = r4.detail " +
                "\r\n AND r4.master = e4.enum\r\n" +
                " AND e4.Typ = 'LT'\r\n" +
                " AND e4.D1 = ld4.LBZ\r\n" +
                " AND ld4.Querschnitt = 'Sammelschiene'\r\n" +
                " AND r5.detail = e4.enum\r\n" +
                " AND r5.master = e5.enum\r\n" +
                " AND e5.Typ = 'SY'";



            // The placeholder is replaced by the comma list of switch ENums built above.
            Sql = Sql.Replace( "^ENumSchalterListe", ENumSchalterListe );

            if ( m_DBSQLite.SQLAbfrage( Sql ) )
            {
                while ( m_DBSQLite.Reader.Read() )
                {
                    int ENumDetail = Convert.ToInt32( m_DBSQLite.Reader[0] );

                    ErgebnisSchreiben( ENumDetail, "SY" );
                }

                m_DBSQLite.Reader.Close();
            }
            else
            {
                AusStatus = m_DBSQLite.AusStatus;
                return false;
            }

            return true;

        }


        /// <summary>
        /// Sets one string property to WertNeu on every Polylinie feature that matches the FDO
        /// filter, and returns the count from Execute. On an exception it sets AusStatus and
        /// returns 0, the same value as when no feature matched.
        /// </summary>
        private int SDFPropertyAktualisieren( OSGeo.FDO.Connections.IConnection FdoVerb, string PropName, string Filter, string WertNeu )
        {
            OSGeo.FDO.Commands.PropertyValue proVal = new OSGeo.FDO.Commands.PropertyValue();

            try
            {
                OSGeo.FDO.Commands.Feature.IUpdate updateCmd = (OSGeo.FDO.Commands.Feature.IUpdate)FdoVerb.CreateCommand( OSGeo.FDO.Commands.CommandType.CommandType_Update );

                updateCmd.SetFeatureClassName( "CyraRia:Polylinie" );

                // die zu aktualisierenden Elemente bestimmen
                updateCmd.SetFilter( Filter );

                OSGeo.FDO.Commands.PropertyValueCollection propVals = updateCmd.PropertyValues;
                OSGeo.FDO.Expression.DataValue dataValue = new OSGeo.FDO.Expression.DataValue( WertNeu );

                proVal.SetName( PropName );
                proVal.Value = dataValue;

                propVals.Add( proVal );

                return updateCmd.Execute();
            }
            catch ( Exception ex )
            {
                AusStatus = ex.Message + "\n" + ex.StackTrace;
                return 0;
            }

        }


        /// <summary>
        /// One master row read in PGVerfolgen; BlockName is filled only for symbols.
        /// </summary>
        class ElementInfo
        {
            public int ENum;
            public string Typ;
            public string BlockName;
        }
        /// <summary>
        /// Disposes both database wrappers and all prepared commands that exist, then forces a
        /// collection; any exception is swallowed.
        /// </summary>
        private void Schliessen()
        {
            try
            {
                if ( m_DBSQLite != null )
                {
                    m_DBSQLite.Dispose();
                }

                if ( m_DBErgeb != null )
                {
                    m_DBErgeb.Dispose();
                }

                if ( m_DBCmdErgebnis != null )
                {
                    m_DBCmdErgebnis.Dispose();
                }

                if ( m_DBCmdErgebnisAbbruch != null )
                {
                    m_DBCmdErgebnisAbbruch.Dispose();
                }

                if ( m_DBCmdErgebnisStoppuhr != null )
                {
                    m_DBCmdErgebnisStoppuhr.Dispose();
                }

                if ( m_DBCmdStromLtgTyp != null )
                {
                    m_DBCmdStromLtgTyp.Dispose();
                }

                if ( m_DBCmdGWLtgTyp != null )
                {
                    m_DBCmdGWLtgTyp.Dispose();
                }

                if ( m_DBCmdMaster != null )
                {
                    m_DBCmdMaster.Dispose();
                }

                if ( m_DBCmdDetails != null )
                {
                    m_DBCmdDetails.Dispose();
                }

                GC.Collect();
            }
            catch ( Exception )
            {

            }
        }

        /// <summary>
        /// Dispose and the finalizer both run Schliessen.
        /// </summary>
        public void Dispose()
        {
            Schliessen();
        }

        ~Berechnung()
        {
            Dispose();
        }
    }
}
