/*
 * Lists the Auffälligkeiten of one building part that exist in the UDV database but have no
 * matching T_Deskriptor entry in the DALSAREX database. Suchen first runs Init, which resets the
 * outputs and opens any closed connection. It then runs SucheAuf, which collects the Auffälligkeit
 * numbers from T_Deskriptor and keeps only the UDV rows whose number is not among them. Results
 * land in AusAufInfo in Nummer order; failures return false with the message in AusStatus.
 * Connections stay open between calls until Dispose.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace syvaVio {
    public class RÜVAufSuchen : IDisposable {
        public string EinUdvMdbPfad { get; set; }
        public string EinDALSAREXMdbPfad { get; set; }
        public string EinGebaeudeNummer { get; set; }
        public string EinGebaeudeTeilNummer { get; set; }
        public string EinLiegenschaft { get; set; }
        public string AusStatus { get; set; }
        /// <summary>
        /// Replaced by a fresh list on every Init, so results of earlier searches don't pile up.
        /// </summary>
        public List<AufInfo> AusAufInfo { get; set; }
        //=====================================================================
        private SYVELIO.DB m_DbSIR3S = new SYVELIO.DB();
        /// <summary>
        /// Opened without a password, unlike m_DbSIR3S.
        /// </summary>
        private SYVELIO.DB m_DbDALSAREX = new SYVELIO.DB();
        //=====================================================================
        private static string SqlText(string Wert) {
            // Doubles single quotes so the input fits inside a quoted SQL literal, e.g. 1'A
            // becomes 1''A.
            return Wert == null ? null : Wert.Replace("'", "''");
        }
        //=====================================================================
        private Boolean Init() {
            AusStatus = "ok";
            AusAufInfo = new List<AufInfo>();
            m_DbSIR3S.FehlerMeldungAusgeben = false;
            string cs;
            // A connection still open from an earlier call is reused; only a closed one is opened
            // again.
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
                cs = String.Format("{0};Mode=Read;OLE DB Services=-2;Data Source={1}", con, EinDALSAREXMdbPfad);
                m_DbDALSAREX.FehlerMeldungAusgeben = false;
                if (!m_DbDALSAREX.Verbinden(cs)) {
                    AusStatus = m_DbDALSAREX.AusStatus;
                    return false;
                }
            }
            return true;
        }
        //=====================================================================
        private Boolean SucheAuf(string GebNrEin, string GebTeilNrEin) {
            Boolean bErfolg;
            string sql = "";
            // Only the keys of AufUdv matter. A repeated number just overwrites its own entry, so
            // each number is stored once.
            Dictionary<int, Boolean> AufUdv = new Dictionary<int, Boolean>();
            // Rows of T_Deskriptor that share an ENum describe one element. The triple self-join
            // therefore yields the Auffälligkeit number of every element whose building and part
            // numbers equal the inputs.
            sql = String.Format("SELECT DeskAuf.Wert as Nummer FROM T_Deskriptor DeskGeb, T_Deskriptor DeskGebTeil, T_Deskriptor DeskAuf WHERE DeskGeb.ENum = DeskAuf.ENum AND DeskGeb.ENum = DeskGebTeil.ENum AND DeskGeb.Name = 'Gebäude > Nummer' AND DeskGebTeil.Name = 'Gebäudeteil > Nummer' AND DeskAuf.Name = 'Auffälligkeit > Nummer' AND DeskGeb.Wert = '{0}'AND DeskGebTeil.Wert = '{1}'", SqlText(GebNrEin), SqlText(GebTeilNrEin));
            bErfolg = m_DbDALSAREX.SQLAbfrage(sql);
            if (!bErfolg) {
                AusStatus = m_DbDALSAREX.AusStatus;
                return false;
            }
            while (m_DbDALSAREX.Reader.Read()) {
                // Wert is converted to int, so "07" and "7" count as the same number. Text that
                // isn't an integer makes Convert.ToInt32 throw, and the exception leaves Suchen.
                int AufNr = Convert.ToInt32(m_DbDALSAREX.Reader["Nummer"]);
                AufUdv[AufNr] = bErfolg;
            }
            m_DbDALSAREX.Reader.Close();
            // The Liegenschaften identify buildings differently: Neckarzimmern matches
            // g.SAP_Nummer within a fixed Liegenschaft number, Mechernich matches g.Nummer. Both
            // order the rows by a.Nummer.
            if (EinLiegenschaft == "Neckarzimmern") {
                //#########################################################
                sql = String.Format("SELECT a.Nummer, a.Ort, a.Lage as LageInfo, t.Art, t.Baustoff, t.Detail, t.Lage FROM T_AUFFAELLIGKEITEN a, T_Liegenschaften l, T_GEBAEUDE g, T_GEBAEUDETEIL gt, T_Typ_Auffaelligkeit t WHERE  g.Id_Liegenschaft = l.Id_Guid AND l.Nummer = 505407 AND g.Id_Guid = gt.Id_Gebaeude AND gt.id_guid = a.Id_Gebaeudeteil AND a.Id_Typ_Auffaelligkeit = t.Id_Guid AND g.SAP_Nummer = '{0}' AND gt.Nummer = '{1}' ORDER BY a.Nummer", SqlText(GebNrEin), SqlText(GebTeilNrEin));
                //#########################################################
            } else if (EinLiegenschaft == "Mechernich") {
                //#########################################################
                sql = String.Format("SELECT a.Nummer, a.Ort, a.Lage as LageInfo, t.Art, t.Baustoff, t.Detail, t.Lage FROM T_AUFFAELLIGKEITEN a, T_Liegenschaften l, T_GEBAEUDE g, T_GEBAEUDETEIL gt, T_Typ_Auffaelligkeit t WHERE  g.Id_Liegenschaft = l.Id_Guid AND g.Id_Guid = gt.Id_Gebaeude AND gt.id_guid = a.Id_Gebaeudeteil AND a.Id_Typ_Auffaelligkeit = t.Id_Guid AND g.Nummer = '{0}' AND gt.Nummer = '{1}' ORDER BY a.Nummer", SqlText(GebNrEin), SqlText(GebTeilNrEin));
                //#########################################################
            }
            bErfolg = m_DbSIR3S.SQLAbfrage(sql);
            if (!bErfolg) {
                AusStatus = m_DbSIR3S.AusStatus;
                return false;
            }
            while (m_DbSIR3S.Reader.Read()) {
                int AufNr = Convert.ToInt32(m_DbSIR3S.Reader["Nummer"]);
                // Numbers already known from DALSAREX are skipped. E.g. if DALSAREX holds 1 and 3
                // and UDV holds 1, 2 and 3, only 2 is added.
                if (!AufUdv.ContainsKey(AufNr)) {
                    AufInfo Auf = new AufInfo();
                    Auf.Nummer = AufNr;
                    // Each text column is trimmed; a database null becomes an empty string through
                    // ToString.
                    Auf.Ort = m_DbSIR3S.Reader["Ort"].ToString().Trim();
                    Auf.LageInfo = m_DbSIR3S.Reader["LageInfo"].ToString().Trim();
                    Auf.Art = m_DbSIR3S.Reader["Art"].ToString().Trim();
                    Auf.Baustoff = m_DbSIR3S.Reader["Baustoff"].ToString().Trim();
                    Auf.Detail = m_DbSIR3S.Reader["Detail"].ToString().Trim();
                    Auf.Lage = m_DbSIR3S.Reader["Lage"].ToString().Trim();
                    AusAufInfo.Add(Auf);
                }
            }
            m_DbSIR3S.Reader.Close();
            return true;
        }
        //=====================================================================
        private void Schliessen() {
            // Closes whichever connection is open and swallows any error, so Dispose doesn't throw
            // from here.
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
        ~RÜVAufSuchen() {
            Dispose();
        }
        //=====================================================================
        public Boolean Suchen() {
            // Init must succeed before SucheAuf, which needs both connections and the fresh
            // AusAufInfo list.
            if (!Init()) {
                return false;
            }
            if (!SucheAuf(EinGebaeudeNummer, EinGebaeudeTeilNummer)) {
                return false;
            }
            return true;
        }
    }
}
