/*
 * Builds pick lists of building numbers and, for a chosen building, of building part numbers. Each
 * list is limited to entries owning Auffälligkeiten that are missing from the T_Deskriptor rows of
 * the DALSAREX database. A caller sets the paths and EinLiegenschaft, calls SucheGebaeude, then
 * calls SucheGebaeudeTeil with one of the returned numbers. Each call runs Init, which clears
 * AusSuchErgebnis, opens any closed connection and recomputes m_AufUdvNichtSdf. The distinct
 * numbers from that list then go into an IN list for a name lookup in the UDV database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace syvaVio {
    /// <summary>
    /// Lists buildings, building parts and defects that exist in the inspection database
    /// (m_DbSIR3S) but not in the map database (m_DbDALSAREX). Every public search calls Init first, so
    /// each search rebuilds its inputs.
    /// </summary>
    public class RÜVGebaeude : IDisposable{
        public string EinUdvMdbPfad { get; set; }
        public string EinDALSAREXMdbPfad { get; set; }
        public string EinLiegenschaft { get; set; }
        public string AusStatus { get; set; }
        /// <summary>
        /// Each item carries the number for the next search and a label of the form Nummer -
        /// Bezeichnung.
        /// </summary>
        public List<SuchErgebnis> AusSuchErgebnis { get; set; }
        //=====================================================================
        private SYVELIO.DB m_DbSIR3S = new SYVELIO.DB();
        private SYVELIO.DB m_DbDALSAREX = new SYVELIO.DB();
        //=====================================================================
        private List<AufInfo> m_AufUdvNichtSdf = new List<AufInfo>();
        /// <summary>
        /// This nested AufInfo hides syvaVio.AufInfo inside the class and keeps all three numbers
        /// as text. Its ToString doubles as the comparison key, e.g. 12 &gt; 1 &gt; 7, so matching
        /// is by exact text, unlike the integer match in RÜVAufSuchen.
        /// </summary>
        public class AufInfo {
            public string GebNr;
            public string GebTeilNr;
            public string AufNr;
            public override string ToString() {
                return (GebNr + " > " + GebTeilNr + " > " + AufNr);
            }
        }
        /// <summary>
        /// ToString returns Bezeichner, so a list showing these items displays the label while
        /// Nummer stays available.
        /// </summary>
        public class SuchErgebnis {
            public string Nummer;
            public string Bezeichner;
            public override string ToString() {
                return Bezeichner;
            }
        }
        //=====================================================================
        private static string SqlText(string Wert) {
            // Doubles single quotes for use inside a quoted SQL literal; null stays null.
            return Wert == null ? null : Wert.Replace("'", "''");
        }
        //=====================================================================
        private Boolean Init() {
            AusStatus = "ok";
            AusSuchErgebnis = new List<SuchErgebnis>();
            m_DbSIR3S.FehlerMeldungAusgeben = false;
            string cs;
            // A connection left open by an earlier search is reused; only a closed one is
            // reopened.
            if (m_DbSIR3S.Verbindung.State == ConnectionState.Closed) {
                string con = "Provider=Microsoft.Jet.OLEDB.4.0";
                SYVELIO.OleDbDienste.GibJetOleDbProvider(out con);
                string ExePfad = new Uri(System.Reflection.Assembly.GetCallingAssembly().GetName().CodeBase).LocalPath;
                // When the calling assembly's path is under Temporary ASP.NET Files, the executing
                // assembly's path is used to find the .config file holding the encrypted
                // PasswortParameterMdb.
                if (ExePfad.Contains("Temporary ASP.NET Files")) ExePfad = new Uri(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath;
                string PasswortParameterMdb = StringVerschluesselung.TripleDes.Decrypt(System.Configuration.ConfigurationManager.OpenExeConfiguration(ExePfad).AppSettings.Settings["PasswortParameterMdb"].Value);
                cs = String.Format("{0};Mode=Read;Data Source={1};OLE DB Services=-2;Jet OLEDB:Database Password={2}", con, EinUdvMdbPfad, PasswortParameterMdb);
                m_DbSIR3S.FehlerMeldungAusgeben = false;
                if (!m_DbSIR3S.Verbinden(cs)) {
                    AusStatus = m_DbSIR3S.AusStatus;
                    return false;
                }
            }
            m_DbDALSAREX.FehlerMeldungAusgeben = false;
            if (m_DbDALSAREX.Verbindung.State == ConnectionState.Closed) {
                string con = "Provider=Microsoft.Jet.OLEDB.4.0";
                SYVELIO.OleDbDienste.GibJetOleDbProvider(out con);
                // The DALSAREX database is opened without a password.
                cs = String.Format("{0};Mode=Read;OLE DB Services=-2;Data Source={1}", con, EinDALSAREXMdbPfad);
                m_DbDALSAREX.FehlerMeldungAusgeben = false;
                if (!m_DbDALSAREX.Verbinden(cs)) {
                    AusStatus = m_DbDALSAREX.AusStatus;
                    return false;
                }
            }
            // Runs on every Init, so each search works from the current contents of both
            // databases. On failure, AusStatus holds the message of the failing query.
            if (!AufUdvNichtSdf()) {
                return false;
            }
            return true;
        }
        //=====================================================================
        private Boolean AufUdvNichtSdf() {
            string sql = "";
            // AufUdv holds every building > part > Auffälligkeit triple found in T_Deskriptor,
            // keyed by its ToString text. A repeated triple keeps its first entry.
            Dictionary<string, AufInfo> AufUdv = new Dictionary<string, AufInfo>();
            m_AufUdvNichtSdf.Clear();
            // Rows of T_Deskriptor sharing an ENum describe one element. The self-join turns each
            // element carrying all three names into one triple.
            sql = String.Format("SELECT DeskGeb.Wert as GebNr, DeskGebTeil.Wert as GebTeilNr, DeskAuf.Wert as AufNr "
                            + "FROM T_Deskriptor DeskGeb, T_Deskriptor DeskGebTeil, T_Deskriptor DeskAuf "
                            + "WHERE DeskGeb.ENum = DeskAuf.ENum "
                            + "AND DeskGeb.ENum = DeskGebTeil.ENum "
                            + "AND DeskGeb.Name = 'Gebäude > Nummer' "
                            + "AND DeskGebTeil.Name = 'Gebäudeteil > Nummer' "
                            + "AND DeskAuf.Name = 'Auffälligkeit > Nummer' ");
            if (!m_DbDALSAREX.SQLAbfrage(sql)) {
                AusStatus = m_DbDALSAREX.AusStatus;
                return false;
            }
            while (m_DbDALSAREX.Reader.Read()) {
                AufInfo Auf = new AufInfo();
                Auf.GebNr = m_DbDALSAREX.Reader["GebNr"].ToString();
                Auf.GebTeilNr = m_DbDALSAREX.Reader["GebTeilNr"].ToString();
                Auf.AufNr = m_DbDALSAREX.Reader["AufNr"].ToString();
                if (!AufUdv.ContainsKey(Auf.ToString())) {
                    AufUdv[Auf.ToString()] = Auf;
                }
            }
            m_DbDALSAREX.Reader.Close();
            // Neckarzimmern identifies buildings by SAP_Nummer within a fixed Liegenschaft number
            // and skips buildings without one. Mechernich uses g.Nummer and joins T_Liegenschaften
            // without filtering on it.
            if (EinLiegenschaft == "Neckarzimmern") {
                        sql = String.Format("SELECT g.SAP_Nummer as GebNr, gt.Nummer as GebTeilNr, a.Nummer as AufNr "
                                    + "FROM T_AUFFAELLIGKEITEN a, T_Liegenschaften l, T_GEBAEUDE g, T_GEBAEUDETEIL gt "
                                    + "WHERE  "
                                    + "l.Id_Guid = g.Id_Liegenschaft "
                                    + "AND g.Id_Guid = gt.Id_Gebaeude "
                                    + "AND gt.id_guid = a.Id_Gebaeudeteil "
                                    + "AND g.SAP_Nummer is not null "
                                    + "AND l.Nummer = 505407 ");
            } else if (EinLiegenschaft == "Mechernich") {
                sql = @"
SELECT
    g.Nummer as GebNr,
    gt.Nummer as GebTeilNr,
    a.Nummer as AufNr
    
    FROM
    T_AUFFAELLIGKEITEN a,
    T_Liegenschaften l,
    T_GEBAEUDE g,
    T_GEBAEUDETEIL gt
    
    WHERE 
    l.Id_Guid = g.Id_Liegenschaft
    AND g.Id_Guid = gt.Id_Gebaeude
    AND gt.id_guid = a.Id_Gebaeudeteil
    AND g.Nummer is not null
";
            }
            if (!m_DbSIR3S.SQLAbfrage(sql)) {
                AusStatus = m_DbSIR3S.AusStatus;
                return false;
            }
            // A number stored as 7 on one side and 07 on the other counts as missing. A triple
            // this query returns twice is added twice; Distinct collapses it later.
            while (m_DbSIR3S.Reader.Read()) {
                AufInfo Auf = new AufInfo();
                Auf.GebNr = m_DbSIR3S.Reader["GebNr"].ToString();
                Auf.GebTeilNr = m_DbSIR3S.Reader["GebTeilNr"].ToString();
                Auf.AufNr = m_DbSIR3S.Reader["AufNr"].ToString();
                if (!AufUdv.ContainsKey(Auf.ToString())) {
                    m_AufUdvNichtSdf.Add(Auf);
                }
            }
            m_DbSIR3S.Reader.Close();
            return true;
        }
        //=====================================================================
        private void Schliessen() {
            try {
                //Datenbankverbindung schliessen
                if (m_DbSIR3S != null) {
                    if (m_DbSIR3S.Verbindung.State == System.Data.ConnectionState.Open) m_DbSIR3S.Verbindung.Close();
                }
                if (m_DbDALSAREX != null) {
                    if (m_DbDALSAREX.Verbindung.State == System.Data.ConnectionState.Open) m_DbDALSAREX.Verbindung.Close();
                }
            } catch (Exception) { }
        }
        public void Dispose() {
            Schliessen();
        }
        ~RÜVGebaeude() {
            Dispose();
        }
        //=====================================================================
        public Boolean SucheGebaeude() {
            string sql = "";
            if (!Init()) {
                return false;
            }
            // Building numbers are sorted as text and de-duplicated, then joined with commas. E.g.
            // 12, 12 and 9 become 12,9, and the SQLStringListe result of that string fills the IN
            // clause.
            var GebaeudeNummern =   from Auf in m_AufUdvNichtSdf
                                    orderby Auf.GebNr
                                    select Auf.GebNr;
            GebaeudeNummern = GebaeudeNummern.Distinct();
            StringBuilder sbGebaeudeNummern = new StringBuilder();
            foreach (string GebaeudeNummer in GebaeudeNummern) {
                if (sbGebaeudeNummern.Length > 0) sbGebaeudeNummern.Append(",");
                sbGebaeudeNummern.Append(GebaeudeNummer);
            }
            // For Mechernich, g.Nummer is aliased SAP_Nummer so the reader loop reads the same
            // column for both Liegenschaften. ORDER BY 1 sorts by that number whatever order the
            // list had.
            if (EinLiegenschaft == "Neckarzimmern") {
                //#########################################################
                sql = String.Format("SELECT g.SAP_Nummer, g.Bezeichnung FROM T_Liegenschaften l, T_Gebaeude g WHERE g.Id_Liegenschaft = l.Id_Guid AND l.Nummer = 505407 AND g.SAP_Nummer in (   {0} ) ORDER BY 1", SYVELIO.Allgemein.SQLStringListe(sbGebaeudeNummern.ToString()));
                //#########################################################
            } else if (EinLiegenschaft == "Mechernich") {
                //#########################################################
                sql = String.Format("SELECT g.Nummer as SAP_Nummer, g.Bezeichnung FROM T_Liegenschaften l, T_Gebaeude g WHERE g.Id_Liegenschaft = l.Id_Guid AND g.Nummer in (   {0} ) ORDER BY 1", SYVELIO.Allgemein.SQLStringListe(sbGebaeudeNummern.ToString()));
                //#########################################################
            }
            if (!m_DbSIR3S.SQLAbfrage(sql)) {
                AusStatus = m_DbSIR3S.AusStatus;
                return false;
            }
            while (m_DbSIR3S.Reader.Read()) {
                SuchErgebnis SE = new SuchErgebnis();
                SE.Nummer = m_DbSIR3S.Reader["SAP_Nummer"].ToString();
                // The label is number, hyphen, name, e.g. 12 - Lager.
                SE.Bezeichner = SE.Nummer + " - " + m_DbSIR3S.Reader["Bezeichnung"].ToString();
                AusSuchErgebnis.Add(SE);
            }
            m_DbSIR3S.Reader.Close();
            return true;
        }
        /// <summary>
        /// Runs Init again, so the difference list is rebuilt before it is filtered to the given
        /// building. GebNr must match the stored text exactly.
        /// </summary>
        public Boolean SucheGebaeudeTeil(string GebNr) {
            string sql = "";
            if (!Init()) {
                return false;
            }
            // Same steps as SucheGebaeude, limited to triples of GebNr. Only the part numbers go
            // into the IN list; the building itself is matched on SAP_Nummer or Nummer, depending
            // on EinLiegenschaft.
            var GebTeilNummern =    from Auf in m_AufUdvNichtSdf
                                        where Auf.GebNr == GebNr
                                        orderby Auf.GebTeilNr
                                        select Auf.GebTeilNr;
            GebTeilNummern = GebTeilNummern.Distinct();
            StringBuilder sbGebaeudeTeilNummern = new StringBuilder();
            foreach (string GebaeudeTeilNummer in GebTeilNummern) {
                if (sbGebaeudeTeilNummern.Length > 0) sbGebaeudeTeilNummern.Append(",");
                sbGebaeudeTeilNummern.Append(GebaeudeTeilNummer);
            }
            if (EinLiegenschaft == "Neckarzimmern") {
                //#########################################################
                sql = String.Format("SELECT gt.Nummer, gt.Bezeichnung FROM T_Liegenschaften l, T_Gebaeude g, T_Gebaeudeteil gt WHERE g.Id_Liegenschaft = l.Id_Guid AND l.Nummer = 505407 AND g.id_guid = gt.id_gebaeude AND g.SAP_Nummer = '{0}' AND gt.Nummer in (   {1} ) ORDER BY 1, 2", SqlText(GebNr), SYVELIO.Allgemein.SQLStringListe(sbGebaeudeTeilNummern.ToString()));
                //#########################################################
            } else if (EinLiegenschaft == "Mechernich") {
                //#########################################################
                sql = String.Format("SELECT gt.Nummer, gt.Bezeichnung FROM T_Liegenschaften l, T_Gebaeude g, T_Gebaeudeteil gt WHERE g.Id_Liegenschaft = l.Id_Guid AND g.id_guid = gt.id_gebaeude AND g.Nummer = '{0}' AND gt.Nummer in (   {1} ) ORDER BY 1, 2", SqlText(GebNr), SYVELIO.Allgemein.SQLStringListe(sbGebaeudeTeilNummern.ToString()));
                //#########################################################
            }
            // On failure, AusSuchErgebnis stays the empty list that Init created.
            if (!m_DbSIR3S.SQLAbfrage(sql)) {
                AusStatus = m_DbSIR3S.AusStatus;
                return false;
            }
            // Rows arrive ordered by part number, then name. Each becomes a SuchErgebnis with the
            // part number as Nummer.
            while (m_DbSIR3S.Reader.Read()) {
                SuchErgebnis SE = new SuchErgebnis();
                SE.Nummer = m_DbSIR3S.Reader["Nummer"].ToString();
                SE.Bezeichner = SE.Nummer + " - " + m_DbSIR3S.Reader["Bezeichnung"].ToString();
                AusSuchErgebnis.Add(SE);
            }
            m_DbSIR3S.Reader.Close();
            return true;
        }
    }
}
