/*
 * Reads the display properties of one Auffälligkeit, chosen by building, building part and number,
 * and returns them as UDVEigenschaft items. Ausgeben opens three read-only Jet connections. From
 * the parameter database it reads the display SQL and the visible field definitions, then runs
 * that SQL on the UDV database, narrowed to the chosen record. Each field takes its value from the
 * first result row, may be translated through its reference query, and is formatted when its
 * Format holds an F pattern. The Boolean result reports success, with the reason in AusStatus;
 * Dispose closes the connections still open.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;

namespace syvaVio {
    public class RÜVAufEigenschaften : IDisposable{
        public string EinUdvMdbPfad { get; set; }
        public string EinUdvParaMdbPfad { get; set; }
        public string EinGebaeudeNummer { get; set; }
        public string EinGebaeudeTeilNummer { get; set; }
        public string EinAufNummer { get; set; }
        public string EinLiegenschaft { get; set; }
        public string AusStatus { get; set; }
        /// <summary>
        /// Returns the internal list object itself, so callers see exactly what Ausgeben put in it.
        /// It is empty when no record matched.
        /// </summary>
        public List<UDVEigenschaft> AusEigenschaften {
            get { return m_EigFeld; }
        }
        //=====================================================================
        private string m_UdvTabId = "RÜV > Liegenschaften > Gebäude > Gebäudeteil > Auffälligkeiten";
        /// <summary>
        /// m_DbSIR3S and m_DbSIR3S2 both open the UDV database. m_DbSIR3S keeps its reader open on
        /// the record while m_DbSIR3S2 runs the reference lookups inside that loop. m_DbSIR3SPara
        /// reads the table and field definitions.
        /// </summary>
        private SYVELIO.DB m_DbSIR3S = new SYVELIO.DB();
        private SYVELIO.DB m_DbSIR3SPara = new SYVELIO.DB();
        private SYVELIO.DB m_DbSIR3S2 = new SYVELIO.DB();
        private List<UDVEigenschaft> m_EigFeld = new List<UDVEigenschaft>();
        //=====================================================================
        private static string SqlText(string Wert) {
            // Doubles every single quote so the value fits inside a quoted SQL literal, e.g. A'B
            // becomes A''B. Null passes through, and String.Format renders it as nothing.
            return Wert == null ? null : Wert.Replace("'", "''");
        }
        /// <summary>
        /// Accepts only text that parses as a long and writes it back in canonical form, e.g. "007"
        /// gives 7. Anything else, null included, gives the literal NULL, and Nummer = NULL matches
        /// no row.
        /// </summary>
        private static string SqlZahl(string Wert) {
            long Zahl;
            return long.TryParse(Wert, out Zahl) ? Zahl.ToString() : "NULL";
        }
        //=====================================================================

        public Boolean Ausgeben() {
            // AusStatus starts as ok and is overwritten at each early return with the failing DB
            // object's message, so callers check the Boolean first.
            AusStatus = "ok";
            string cs;
            //--------------------------------------------------------------------
            m_DbSIR3S.FehlerMeldungAusgeben = false;
            string con = "Provider=Microsoft.Jet.OLEDB.4.0";
            // As an out argument, con always receives the provider text from GibJetOleDbProvider,
            // which replaces the preset value.
            SYVELIO.OleDbDienste.GibJetOleDbProvider(out con);
            string ExePfad = new Uri(System.Reflection.Assembly.GetCallingAssembly().GetName().CodeBase).LocalPath;
            // When the calling assembly's path lies under Temporary ASP.NET Files, the executing
            // assembly's path is used instead to locate the .config file.
            if (ExePfad.Contains("Temporary ASP.NET Files")) ExePfad = new Uri(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath;
            // The decrypted PasswortParameterMdb setting opens both the UDV and the parameter
            // database.
            string PasswortParameterMdb = StringVerschluesselung.TripleDes.Decrypt(System.Configuration.ConfigurationManager.OpenExeConfiguration(ExePfad).AppSettings.Settings["PasswortParameterMdb"].Value);
            // UDV-DB
            cs = String.Format("{0};Mode=Read;Data Source={1};OLE DB Services=-2;Jet OLEDB:Database Password={2}", con, EinUdvMdbPfad, PasswortParameterMdb);
            m_DbSIR3S.FehlerMeldungAusgeben = false;
            // The first failing connection ends the method with false. Connections opened before
            // it stay open until Dispose.
            if (!m_DbSIR3S.Verbinden(cs)) {
                AusStatus = m_DbSIR3S.AusStatus;
                return false;
            }
            // UDV-DB für abhängige Anzeigetabellen
            if (!m_DbSIR3S2.Verbinden(cs)) {
                AusStatus = m_DbSIR3S2.AusStatus;
                return false;
            }
            // UDV-Parameter-DB
            cs = String.Format("{0};Mode=Read;Data Source={1};OLE DB Services=-2;Jet OLEDB:Database Password={2}", con, EinUdvParaMdbPfad, PasswortParameterMdb);
            m_DbSIR3SPara.FehlerMeldungAusgeben = false;
            if (!m_DbSIR3SPara.Verbinden(cs)) {
                AusStatus = m_DbSIR3SPara.AusStatus;
                return false;
            }
            string sql = "";
            string AnzeigeSql = "";
            // Anzeigesql holen
            sql = String.Format("SELECT `SQL` FROM T_Sachdaten_Tabellen WHERE Id = '{0}'", m_UdvTabId);
            // m_UdvTabId keys both this lookup and the field list below. If no row comes back,
            // AnzeigeSql stays empty.
            if (!m_DbSIR3SPara.SQLAbfrage(sql)) {
                AusStatus = m_DbSIR3SPara.AusStatus;
                return false;
            }
            if (m_DbSIR3SPara.Reader.Read()) {
                AnzeigeSql = m_DbSIR3SPara.Reader["SQL"].ToString();
                // The ^MutterIdKlausel placeholder is removed before AnzeigeSql is wrapped as a
                // subquery.
                AnzeigeSql = AnzeigeSql.Replace("^MutterIdKlausel", "");
            }
            m_DbSIR3SPara.Reader.Close();
            // Feldliste für Eigenschaften
            sql = String.Format("SELECT FeldGruppe, FeldName, FeldAlias, FeldBeschreibung, FeldTyp, Format, Referenz_SQL, sichtbar FROM [T_Sachdaten_Felder] WHERE TabellenId = '{0}' ORDER BY FeldGruppe, FeldIndex", m_UdvTabId);
            if (!m_DbSIR3SPara.SQLAbfrage(sql)) {
                AusStatus = m_DbSIR3SPara.AusStatus;
                return false;
            }
            while (m_DbSIR3SPara.Reader.Read()) {
                // Only rows flagged sichtbar become properties, kept in FeldGruppe then FeldIndex
                // order.
                if (Convert.ToBoolean(m_DbSIR3SPara.Reader["sichtbar"]) ) {
                    UDVEigenschaft Eig = new UDVEigenschaft();
                    Eig.FeldGruppe = m_DbSIR3SPara.Reader["FeldGruppe"].ToString().Trim();
                    Eig.FeldName = m_DbSIR3SPara.Reader["FeldName"].ToString().Trim();
                    Eig.FeldAlias = m_DbSIR3SPara.Reader["FeldAlias"].ToString().Trim();
                    Eig.FeldBeschreibung = m_DbSIR3SPara.Reader["FeldBeschreibung"].ToString().Trim();
                    Eig.FeldTyp = m_DbSIR3SPara.Reader["FeldTyp"].ToString().Trim();
                    Eig.Format = m_DbSIR3SPara.Reader["Format"].ToString().Trim();
                    Eig.Referenz_SQL = m_DbSIR3SPara.Reader["Referenz_SQL"].ToString().Trim();
                    // An empty alias falls back to the column name, so every property has a label.
                    if (Eig.FeldAlias == "") {
                        Eig.FeldAlias = Eig.FeldName;
                    }
                    m_EigFeld.Add(Eig);
                }
            }
            m_DbSIR3SPara.Reader.Close();
            // Anzeigedaten des ausgewählten Datensatzes holen
            if (EinLiegenschaft == "Neckarzimmern") {
                //#########################################################
                sql = String.Format("SELECT * FROM ( {0} ) WHERE Nummer = {1} AND ID_GebaeudeTeil IN ( SELECT gt.ID_Guid " +
                            "    FROM T_Liegenschaften l, T_Gebaeude g, T_GebaeudeTeil gt " +
                            "   WHERE " +
                            "   g.Id_Liegenschaft = l.Id_Guid " +
                            "   AND l.Nummer = 505407 " +
                            "   AND g.Id_Guid = gt.Id_Gebaeude " +
                            "   AND g.SAP_Nummer = '{2}' " +
                            "   AND gt.Nummer = '{3}' " +
                            ")", AnzeigeSql, SqlZahl(EinAufNummer), SqlText(EinGebaeudeNummer), SqlText(EinGebaeudeTeilNummer));
                //#########################################################
            } else if (EinLiegenschaft == "Mechernich") {
                //#########################################################
                sql = String.Format("SELECT * FROM ( {0} ) WHERE Nummer = {1} AND ID_GebaeudeTeil IN ( SELECT gt.ID_Guid " +
                            "    FROM T_Liegenschaften l, T_Gebaeude g, T_GebaeudeTeil gt " +
                            "   WHERE " +
                            "   g.Id_Liegenschaft = l.Id_Guid " +
                            "   AND g.Id_Guid = gt.Id_Gebaeude " +
                            "   AND g.Nummer = '{2}' " +
                            "   AND gt.Nummer = '{3}' " +
                            ")", AnzeigeSql, SqlZahl(EinAufNummer), SqlText(EinGebaeudeNummer), SqlText(EinGebaeudeTeilNummer));
                //#########################################################
            }
            // The record query wraps AnzeigeSql as a subquery and filters it by EinAufNummer and
            // the matching building part. Neckarzimmern matches the building on SAP_Nummer within
            // a fixed Liegenschaft number; Mechernich matches it on Nummer.
            if (!m_DbSIR3S.SQLAbfrage(sql)) {
                AusStatus = m_DbSIR3S.AusStatus;
                return false;
            }
            // Only the first row is used. Each field reads the column named by FeldName, so the
            // field definitions must name columns that AnzeigeSql returns.
            if (m_DbSIR3S.Reader.Read()) {
                foreach (UDVEigenschaft Eig in m_EigFeld) {
                    Eig.FeldWert = m_DbSIR3S.Reader[Eig.FeldName].ToString().Trim();
                    // A reference query maps the stored key to a display text by filtering its own
                    // result on Schluessel. When it returns no row, the raw value stays.
                    if (Eig.Referenz_SQL != "") {
                        sql = String.Format("SELECT Wert FROM ( {0} ) WHERE Schluessel = '{1}'", Eig.Referenz_SQL, SqlText(Eig.FeldWert));
                        if (m_DbSIR3S2.SQLAbfrage(sql.Replace("^MutterIdKlausel", ""))) {
                            if (m_DbSIR3S2.Reader.Read()) {
                                Eig.FeldWert = m_DbSIR3S2.Reader["Wert"].ToString().Trim();
                                m_DbSIR3S2.Reader.Close();
                            }
                        }
                    }
                    // Format anwenden
                    double d1;
                    // The pattern is not anchored, so any Format containing F and a digit
                    // qualifies. The value must also parse as a double under the current culture.
                    if (Regex.IsMatch(Eig.Format, @"F[0-9]")
                            && double.TryParse(Eig.FeldWert, out d1)) {
                        // Square brackets are swapped for braces afterwards because literal braces
                        // would need escaping in this template. E.g. Format F2 gives {0:F2},
                        // turning 2.5 into 2.50 with the current culture's decimal separator.
                        string fs = String.Format("[0:{0}]", Eig.Format);
                        fs = fs.Replace("[", "{").Replace("]", "}");
                        Eig.FeldWert = String.Format(fs, Convert.ToDouble(Eig.FeldWert));
                    }
                }
                m_DbSIR3S.Reader.Close();
            } else {
                // No matching record clears the field list and still returns true, so success with
                // an empty AusEigenschaften means nothing was found.
                m_EigFeld.Clear();
                return true;
            }
            return true;
        }
        //----
        private void Schliessen() {
            // Closes each connection that is open and swallows any exception, so Dispose and the
            // finalizer don't throw from here.
            try {
                //Datenbankverbindungen schliessen
                if (m_DbSIR3S != null) {
                    if (m_DbSIR3S.Verbindung.State == System.Data.ConnectionState.Open) m_DbSIR3S.Verbindung.Close();
                }
                if (m_DbSIR3SPara != null) {
                    if (m_DbSIR3SPara.Verbindung.State == System.Data.ConnectionState.Open) m_DbSIR3SPara.Verbindung.Close();
                }
                if (m_DbSIR3S2 != null) {
                    if (m_DbSIR3S2.Verbindung.State == System.Data.ConnectionState.Open) m_DbSIR3S2.Verbindung.Close();
                }
            } catch (Exception) { }
        }
        public void Dispose() {
            Schliessen();
        }
        /// <summary>
        /// The finalizer runs the same close logic for an instance that was never disposed.
        /// </summary>
        ~RÜVAufEigenschaften() {
            Dispose();
        }
    }
}
