/*
 * Reads field metadata for one table from the parameter database, turns configured data source
 * names into open DBFactory connections for the main and history databases, and runs the queued
 * m_SQLs statements inside a transaction on one of them. It also holds nested data classes for
 * archive, hierarchy and snapshot records, plus progress-bar and grid-column helpers. Every lookup
 * goes through m_DBPara, whose single Reader is reused and closed by each query step. The connect
 * methods also set shared state that later SQL building reads: m_SubSQLAlias, m_DBMSHist and
 * m_DatenquelleHist. SQLsAusfuehren and SQLsHistAusfuehren need m_DB or m_DBHist to be connected
 * first.
 */
using ClosedXML.Excel;
using syneVo;
using DevExpress.XtraGrid.Columns;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace QuataNia
{
    public partial class Historisierung_Sicherung
    {
        /// <summary>
        /// Plain holder whose string members all start as null, so code that reads them has to tell
        /// an unset value apart from an empty one.
        /// </summary>
        public class ArchivStrukturdaten
        {
            public string m_UDVTabelle = null;
            public string m_SchluesselFeld = null;
            public string m_Datenquelle = null;
            public string m_DBTabelle = null;
            public string m_Id = null;
            public string m_Bezeichner = null;
        }

        /// <summary>
        /// Unlike the other string members, m_FeldAlias starts as null rather than "".
        /// </summary>
        public class HierarchieDaten
        {
            public string m_Name = "";
            public string m_FeldName = "";
            public string m_FeldAlias = null;

            public string m_SQL = "";
            public string m_ReferenzFeld = "";

            public List <string> m_AuswahlFelder = new List<string>();
            public List <FormHaupt.DatensatzHist> m_HierarchieWerte = new List<FormHaupt.DatensatzHist>();
        }

        public class Archivwert
        {
            public string m_FeldName = null;
            public string m_SQLWert = null;
        }

        /// <summary>
        /// Every string member starts as "" rather than null, every flag as false and every number
        /// as 0, so a fresh instance can be written out without null checks.
        /// </summary>
        public class SchnappschussDaten
        {
            public string m_Id_guid = "";
            public string m_Datenquelle = "";
            public string m_Tabelle = "";
            public string m_UDVTabId = "";
            public string m_DatensatzId = "";
            public string m_DatensatzBezeichner = "";
            public string m_Feld = "";
            public string m_FeldAlias = "";
            public string m_Schluessel = "";
            public string m_Wert = "";
            public string m_Aktion = "";
            public string m_Art = "";
            public string m_Datum = "";
            public string m_Uhrzeit = "";
            public string m_Benutzer = "";
            public string m_IdTransaktion = "";
            public int m_NrTransaktion = 0;
            public string m_Bemerkungen = "";
            public string m_Bezeichner = "";

            public bool m_fgWertAenderung = false;
            public bool m_fgAuswahlHierarchie = false;
            public bool m_fgReferenzHierarchie = false;
            public bool m_fgEingefuegterDatensatz = false;
            public bool m_fgGeloeschterDatensatz = false;
            public bool m_fgArchivierteDaten = false;

            /// <summary>
            /// Per-field values that belong to this snapshot entry, each with its own alias, group
            /// and index.
            /// </summary>
            public List <SchnappschussFelddaten> m_Felddaten = new List<SchnappschussFelddaten>();
        }

        public class SchnappschussFelddaten
        {
            public string m_Id_guid = "";
            public string m_Feld = "";
            public string m_FeldAlias = "";
            public string m_FeldGruppe = "";
            public int m_FeldIndex = 0;
            public string m_Wert = "";
        }

        /// <summary>
        /// The explicit values 0, 1 and 2 keep each member tied to a fixed number, whatever the
        /// declaration order.
        /// </summary>
        public enum WertArt
        {
            Id = 0,
            Bezeichner = 1,
            ENum = 2
        }

        /// <summary>
        /// Clears MapFeldInfo and then fills it with one FeldInfo per row of T_Sachdaten_Felder for
        /// TI.Id, keyed by FeldName. It also writes TI.MutterIdFeld_Typ as a side effect. It
        /// returns false when the query fails, or after showing any exception in a message window;
        /// in that case the map may already hold some entries. A second pass copies each
        /// hierarchy's level-1 reference SQL to the other levels of that hierarchy.
        /// </summary>
        public bool FeldInfoLesen(TabellenInfo TI, ref Hashtable MapFeldInfo)
        {
            string sqlS;
            // Maps a hierarchy name to the reference SQL of its level-1 field; the second pass
            // below reads it.
            Dictionary<string, string> MapHiSQL = new Dictionary<string, string>();
            
            MapFeldInfo.Clear();

            try
            {
                // The LEFT JOIN keeps fields that have no hierarchy row, whose Hier* columns then
                // come back as DBNull. {1} picks the column variant: when m_fgDBMSAlternativ is
                // true, SQL_Auswahl becomes SQL_Auswahl_Alternativ.
                sqlS = string.Format(@"
SELECT 
  T_Sachdaten_Felder.*, 
  T_Sachdaten_Felder_Hierarchie.Name AS HierName, 
  T_Sachdaten_Felder_Hierarchie.Stufe AS HierStufe, 
  T_Sachdaten_Felder_Hierarchie.SQL_Auswahl{1} AS HierSQL, 
  T_Sachdaten_Felder_Hierarchie.SQL_Referenz{1} AS HierSQLRef 
FROM 
  T_Sachdaten_Felder LEFT JOIN T_Sachdaten_Felder_Hierarchie 
                     ON        (T_Sachdaten_Felder.TabellenId = T_Sachdaten_Felder_Hierarchie.TabellenId 
                                AND  T_Sachdaten_Felder.FeldName = T_Sachdaten_Felder_Hierarchie.FeldName) 
WHERE 
  T_Sachdaten_Felder.TabellenId = '{0}' ", TI.Id, m_fgDBMSAlternativ ? "_Alternativ" : "");

                if (!m_DBPara.SQLAbfrage(sqlS))
                {
                    return false;
                }

                OleDbDataReader Rh = m_DBPara.Reader;

                while (Rh.Read())
                {
                    var FI = new FeldInfo();

                    // The column name gets the same suffix rule, so with the alternative flag set
                    // this reads "Auswahl_SQL_Alternativ".
                    FI.Auswahl_SQL = Rh[string.Format("Auswahl_SQL{0}", (m_fgDBMSAlternativ) ? ("_Alternativ") : (""))].ToString().Trim();
                    FI.IdKlausel = Rh[string.Format("IdKlausel{0}", (m_fgDBMSAlternativ) ? ("_Alternativ") : (""))].ToString().Trim();
                    FI.Referenz_SQL = Rh[string.Format("Referenz_SQL{0}", (m_fgDBMSAlternativ) ? ("_Alternativ") : (""))].ToString().Trim();
                    FI.Auswahl_MutterIdKlausel = Rh[string.Format("Auswahl_MutterIdKlausel{0}", (m_fgDBMSAlternativ) ? ("_Alternativ") : (""))].ToString().Trim();
                    FI.Referenz_MutterIdKlausel = Rh[string.Format("Referenz_MutterIdKlausel{0}", (m_fgDBMSAlternativ) ? ("_Alternativ") : (""))].ToString().Trim();

                    FI.Format = Rh["Format"].ToString().Trim();

                    // Convert.ToBoolean throws on DBNull, so a null flag column ends the whole
                    // read through the catch block, and the method returns false.
                    FI.fixiert = Convert.ToBoolean(Rh["fixiert"]);
                    FI.editierbar = Convert.ToBoolean(Rh["editierbar"]);
                    FI.sichtbar = Convert.ToBoolean(Rh["sichtbar"]);
                    FI.UnsichtbarBasisversion = Convert.ToBoolean(Rh["UnsichtbarBasisversion"]);
                    FI.nichtLeer = Convert.ToBoolean(Rh["NichtLeer"]);
                    FI.AutoRefresh = Convert.ToBoolean(Rh["AutoRefresh"]);
                    FI.gruppierbar = Convert.ToBoolean(Rh["gruppierbar"]);

                    FI.AggregatFunktion = Rh["AggregatFunktion"].ToString().Trim();
                    FI.FeldBeschreibung = Rh["FeldBeschreibung"].ToString().Trim();
                    FI.FeldAlias = Rh["FeldAlias"].ToString().Trim();
                    FI.FeldGruppe = Rh["FeldGruppe"].ToString().Trim();
                    // FeldIndex must fit in Int16. A larger value or non-numeric text throws, and
                    // the method returns false.
                    FI.FeldIndex = Convert.ToInt16(Rh["FeldIndex"].ToString().Trim());
                    FI.FeldName = Rh["FeldName"].ToString().Trim();
                    FI.FeldTyp = Rh["FeldTyp"].ToString().Trim();
                    FI.Id = Convert.ToInt32(Rh["Id"].ToString().Trim());
                    FI.Steuerelement = Rh["Steuerelement"].ToString().Trim();
                    FI.TabellenId = Rh["TabellenId"].ToString().Trim();

                    FI.Update_SQL = Rh[string.Format("Update_SQL{0}", (m_fgDBMSAlternativ) ? ("_Alternativ") : (""))].ToString().Trim();
                    FI.UpdateMehrereSQLs = Convert.ToBoolean(Rh["UpdateMehrereSQLs"]);

                    FI.AbweichendeDatenquelle = Rh["AbweichendeDatenquelle"].ToString().Trim();

                    FI.Valid_SQL = Rh[string.Format("Valid_SQL{0}", (m_fgDBMSAlternativ) ? ("_Alternativ") : (""))].ToString().Trim();
                    FI.Referenz_SQL = Rh[string.Format("Referenz_SQL{0}", (m_fgDBMSAlternativ) ? ("_Alternativ") : (""))].ToString().Trim();
                    FI.Valid_Meldung = Rh["Valid_Meldung"].ToString().Trim();

                    FI.HierName = Rh["HierName"].ToString().Trim();

                    // DBNull.ToString() gives "", so an empty HierName marks a field without a
                    // hierarchy row, and its HierStufe and HierSQL fields are left untouched.
                    if (FI.HierName != "")
                    {
                        FI.HierStufe = Convert.ToInt16(Rh["HierStufe"]);
                        FI.HierSQL = Rh["HierSQL"].ToString().Trim();
                        FI.HierSQLRef = Rh["HierSQLRef"].ToString().Trim();

                        // Only a level-1 field with a non-empty reference SQL is recorded; if a
                        // hierarchy name shows up twice at level 1, the later row wins.
                        if (FI.HierStufe == 1 && FI.HierSQLRef != "")
                        {
                            MapHiSQL[FI.HierName] = FI.HierSQLRef;
                        }
                    }

                    // Records the data type of the table's parent-id field on the caller's
                    // TableInfo object.
                    if (FI.FeldName == TI.MutterIdFeld)
                    {
                        TI.MutterIdFeld_Typ = FI.FeldTyp;
                    }

                    // In the base version, a field flagged UnsichtbarBasisversion is hidden unless
                    // it is marked NichtLeer, so a mandatory field stays visible.
                    if (m_fgBasisVersion && Convert.ToBoolean(Rh["UnsichtbarBasisversion"]) && !FI.nichtLeer)
                    {
                        FI.sichtbar = false;
                    }

                    // Hashtable.Add throws on a duplicate FeldName, which ends the read in the
                    // catch block with a false result.
                    MapFeldInfo.Add(FI.FeldName, FI);
                }

                Rh.Close();
            }
            catch (Exception e)
            {
                SYVELIO.MeldungsFenster.Zeigen(e);
                return false;
            }

            // Example: if hierarchy "H" has level-1 reference SQL X, every field of "H" at level
            // 2, 3 and so on gets HierSQLRef = X, replacing whatever it had read for itself.
            foreach (KeyValuePair<string, string> KeyVal in MapHiSQL)
            {
                string HierName = KeyVal.Key;

                IEnumerator e = MapFeldInfo.Values.GetEnumerator();

                while (e.MoveNext())
                {
                    FeldInfo FI = (FeldInfo)e.Current;

                    if (FI.HierName == HierName && FI.HierStufe != 1)
                    {
                        FI.HierSQLRef = KeyVal.Value;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Looks up the login name of m_Datenquelle through the main form's parameter connection
        /// and stores it in m_DBBenutzer. It returns false when the query fails or finds no row. A
        /// null m_Datenquelle is searched as "", and single quotes are doubled so a name such as
        /// O'Neil stays inside the SQL literal.
        /// </summary>
        private bool HoleDBBenutzer()
        {
            string sqlS = string.Format("SELECT Anmeldename FROM T_Daten_Quellen WHERE Name = '{0}'", (m_Datenquelle ?? "").Replace("'", "''"));

            if (!m_FormHaupt.m_DBPara.SQLAbfrage(sqlS))
            {
                m_FormHaupt.m_DBPara.Reader.Close();
                return false;
            }

            // With no matching row, m_DBBenutzer keeps its earlier value.
            if (!m_FormHaupt.m_DBPara.Reader.HasRows)
            {
                m_FormHaupt.m_DBPara.Reader.Close();
                return false;
            }

            // Only the first matching row is used.
            if (m_FormHaupt.m_DBPara.Reader.Read())
            {
                m_DBBenutzer = m_FormHaupt.m_DBPara.Reader["Anmeldename"].ToString().Trim();
            }

            m_FormHaupt.m_DBPara.Reader.Close();

            return true;
        }

        /// <summary>
        /// Builds a connection string for the named data source from T_Daten_Provider and
        /// T_Daten_Quellen, opens a new m_DB with it, and then runs the source's post-connect SQL.
        /// It returns false on any failure and writes a log entry when m_Log is set. As a side
        /// effect it sets m_SubSQLAlias for the source's DBMS.
        /// </summary>
        private bool DatenQuelleVerbinden(string DatenQuellenName)
        {
            string sqlS;

            // In SYVELIO mode a data source named "<name>_SYVELIO" is preferred when it exists; otherwise
            // the plain name is kept.
            if (m_fgSYVELIO)
            {
                sqlS = string.Format("SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'", (DatenQuellenName + "_SYVELIO").Replace("'", "''"));

                if (m_DBPara.SQLAbfrage(sqlS))
                {
                    if (m_DBPara.Reader.Read())
                    {
                        DatenQuellenName += "_SYVELIO";
                    }
                }
            }

            string prov = "";
            string verb = "";
            string dbms = "";
            string dateQ = "";
            string dbBenu = "";
            string dbKenn = "";
            string dbSQLn = "";

            try
            {
                // The provider row is joined to the source row by provider name. If no row
                // matches, every value stays "" and the connection attempt below still runs with
                // those empty strings.
                sqlS = string.Format(@"SELECT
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
                                        AND q.Name = '{0}'", (DatenQuellenName ?? "").Replace("'", "''"));

                if (!m_DBPara.SQLAbfrage(sqlS))
                {
                    return false;
                }
                if (m_DBPara.Reader.Read())
                {
                    prov = m_DBPara.Reader["Provider"].ToString();
                    verb = m_DBPara.Reader["VerbindungsString"].ToString();
                    dbms = m_DBPara.Reader["DBMS"].ToString();
                    dateQ = m_DBPara.Reader["DatenQuelle"].ToString();
                    dbBenu = m_DBPara.Reader["Anmeldename"].ToString();
                    dbKenn = m_DBPara.Reader["Kennwort"].ToString();
                    dbSQLn = m_DBPara.Reader["SQLNachVerbindung"].ToString();

                    // Only OleDb provider strings get the ^JetProvider token replaced with
                    // m_JetProvider.
                    if (Regex.IsMatch(prov, "^System\\.Data\\.OleDb", RegexOptions.IgnoreCase))
                    {
                        verb = verb.Replace("^JetProvider", m_JetProvider);
                    }
                }
                m_DBPara.Reader.Close();

                // m_SubSQLAlias is reset on every call. It becomes " as SubSQLAlias " for Postgres
                // and SQL Server, and stays empty for Jet and any other DBMS text.
                m_SubSQLAlias = "";
                if (dbms == "Jet")
                {
                    // A bare Jet file name is resolved against the folder of the parameter
                    // database. For example, "daten.mdb" with m_MDBParaPfad "C:\p\para.mdb"
                    // becomes "C:\p\daten.mdb".
                    if (Path.GetDirectoryName(dateQ) == "")
                    {
                        dateQ = Path.GetDirectoryName(m_MDBParaPfad) + @"\" + dateQ;
                    }
                }
                else if (dbms == "Postgres")
                {
                    m_SubSQLAlias = " as SubSQLAlias ";
                }
                else if (dbms == "SQL Server")
                {
                    m_SubSQLAlias = " as SubSQLAlias ";
                }

                // An empty password column is replaced by a fixed default before the placeholders
                // are substituted.
                if (dbKenn == "")
                {
                    dbKenn = "Admin";
                }

                // The placeholder replacements are case-sensitive; a token that does not appear in
                // the template leaves the string unchanged.
                verb = verb.Replace("^Datenquelle", dateQ);
                verb = verb.Replace("^Anmeldename", dbBenu);
                verb = verb.Replace("^Kennwort", dbKenn);

                // For the CVUDV source, compared case-insensitively, everything built above is
                // discarded and the parameter connection's own string is used instead.
                if (DatenQuellenName.ToUpper() == "CVUDV")
                {
                    verb = m_DBPara.VerbindungsString;
                }

                m_DB = new DBFactory();
                m_DB.FehlerMeldungAusgeben = false;

                if (!m_DB.Verbinden(prov, verb))
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("Verbindung mit Datenquelle {0} konnte nicht hergestellt werden", DatenQuellenName));
                    }

                    return false;
                }

                // evtl. SQLs nach Verbindung ausführen ...

                if (!string.IsNullOrEmpty(dbSQLn.Trim()))
                {
                    // Lines that hold only "#", with optional whitespace, separate the statements.
                    // For example, "SET a\n#\nSET b" runs as two statements. They run without a
                    // transaction, so statements before a failing one stay applied.
                    string[] SQLs = Regex.Split(dbSQLn, @"^\s*#\s*$", RegexOptions.Multiline);

                    foreach (string sql in SQLs)
                    {
                        if (!m_DB.SQLAktion(sql))
                        {
                            if (m_Log != null)
                            {
                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("Fehler beim Ausführen des SQLs! SQL:\r\n\r\n{0}\r\n", sql));
                            }

                            return false;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("Beim Verbinden mit der Datenquelle {0} ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n{1}\r\n", DatenQuellenName, e.ToString()));
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Works like DatenQuelleVerbinden but for the history connection m_DBHist. It also sets
        /// m_DBMSHist, and it skips all work when the same source name is already connected.
        /// Exceptions are shown in a message window instead of being logged. Some source names get
        /// their connection string from the parameter-database helper.
        /// </summary>
        private bool DatenQuelleHistVerbinden(string DatenquelleHist)
        {
            string sqlS;

            // Unlike DatenQuelleVerbinden, the reader is closed here only when the _SYVELIO row was
            // found.
            if (m_fgSYVELIO)
            {
                sqlS = string.Format("SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'", (DatenquelleHist + "_SYVELIO").Replace("'", "''"));

                if (m_DBPara.SQLAbfrage(sqlS))
                {
                    if (m_DBPara.Reader.Read())
                    {
                        DatenquelleHist += "_SYVELIO";
                        m_DBPara.Reader.Close();
                    }
                }
            }

            // If the requested history source is already connected (case-insensitive match,
            // including the _SYVELIO suffix), the current connection is kept and nothing is queried.
            if (string.Compare(m_DatenquelleHist, DatenquelleHist, true) == 0)
            {
                return true;
            }

            // The old history connection is closed before the new one is built, so at most one
            // history source is open through m_DBHist.
            if (m_DBHist.Verbindung != null && m_DBHist.Verbindung.State == System.Data.ConnectionState.Open)
            {
                m_DBHist.Schliessen();
            }

            string prov = "";
            string verb = "";
            string dbms = "";
            string dateQ = "";
            string dbBenu = "";
            string dbKenn = "";
            string dbSQLn = "";

            try
            {
                sqlS = string.Format("SELECT p.Provider, p.VerbindungsString, p.DBMS, q.Datenquelle, q.Anmeldename, q.Kennwort, q.SQLNachVerbindung FROM T_Daten_Provider p, T_Daten_Quellen q WHERE p.Name = q.Provider AND q.Name = '{0}'", (DatenquelleHist ?? "").Replace("'", "''"));

                if (!m_DBPara.SQLAbfrage(sqlS))
                {
                    return false;
                }

                OleDbDataReader Rh = m_DBPara.Reader;

                if (Rh.Read())
                {
                    prov = Rh["Provider"].ToString();
                    verb = Rh["VerbindungsString"].ToString();
                    dbms = Rh["DBMS"].ToString();
                    dateQ = Rh["DatenQuelle"].ToString();
                    dbBenu = Rh["Anmeldename"].ToString();
                    dbKenn = Rh["Kennwort"].ToString();

                    dbSQLn = Rh["SQLNachVerbindung"].ToString();

                    if (Regex.IsMatch(prov, "^System\\.Data\\.OleDb", RegexOptions.IgnoreCase))
                    {
                        verb = verb.Replace("^JetProvider", m_JetProvider);
                    }
                }
                Rh.Close();

                m_SubSQLAlias = "";

                // Maps the DBMS text to m_DBMSHist. Any text that is not Jet, Postgres, SQLite or
                // SQL Server is treated as Oracle, which gets an alias without "as"; SQLite gets
                // no alias.
                if (dbms == "Jet")
                {
                    m_DBMSHist = DBMS.Jet;

                    if (Path.GetDirectoryName(dateQ) == "")
                    {
                        dateQ = Path.GetDirectoryName(m_MDBParaPfad) + @"\" + dateQ;
                    }

                    // For the RECHTE source, m_Datenquelle is overwritten with the resolved Jet
                    // file path.
                    if (DatenquelleHist.ToUpper() == "RECHTE")
                    {
                        m_Datenquelle = dateQ;
                    }
                }
                else if (dbms == "Postgres")
                {
                    m_DBMSHist = DBMS.Postgres;
                    m_SubSQLAlias = " as SubSQLAlias ";
                }
                else if (dbms == "SQLite")
                {
                    m_DBMSHist = DBMS.SQLite;
                }
                else if (dbms == "SQL Server")
                {
                    m_DBMSHist = DBMS.SQLServer;
                    m_SubSQLAlias = " as SubSQLAlias ";
                }
                else
                {
                    m_DBMSHist = DBMS.Oracle;
                    m_SubSQLAlias = " SubSQLAlias ";
                }

                if (dbKenn == "")
                {
                    dbKenn = "Admin";
                }

                verb = verb.Replace("^Datenquelle", dateQ);
                verb = verb.Replace("^Anmeldename", dbBenu);
                verb = verb.Replace("^Kennwort", dbKenn);

                // These special names replace the built string. CVUDV_KUNDE, RECHTE and any name
                // containing CYRARIA_PARAMETER get a parameter-database string for dateQ. If dateQ
                // is not an existing file as given, it is taken relative to the folder of
                // m_MDBParaPfad.
                if (DatenquelleHist.ToUpper() == "CVUDV")
                {
                    verb = m_DBPara.VerbindungsString;
                }
                else if (DatenquelleHist.ToUpper() == "CVUDV_KUNDE" || DatenquelleHist.ToUpper() == "RECHTE" || DatenquelleHist.ToUpper().Contains("CYRARIA_PARAMETER"))
                {
                    if (System.IO.File.Exists(dateQ))
                    {
                        verb = syneVo.Program.GibVerbindungsStringParameterMdb(syneVo.Program.ProgPfad, dateQ);
                    }
                    else
                    {
                        verb = syneVo.Program.GibVerbindungsStringParameterMdb(syneVo.Program.ProgPfad, Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), dateQ));
                    }
                }

                // A new DBFactory replaces the previous one, so m_DBHist always points to the
                // latest connection attempt, even when that attempt fails.
                m_DBHist = new DBFactory();

                if (!m_DBHist.Verbinden(prov, verb))
                {
                    return false;
                }

                // evtl. SQLs nach Verbindung ausführen ...

                if (!string.IsNullOrEmpty(dbSQLn.Trim()))
                {
                    string[] SQLs = Regex.Split(dbSQLn, @"^\s*#\s*$", RegexOptions.Multiline);

                    foreach (string sql in SQLs)
                    {
                        if (!m_DBHist.SQLAktion(sql))
                        {
                            if (m_Log != null)
                            {
                                m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("Fehler beim Ausführen des SQLs! SQL:\r\n\r\n{0}\r\n", sql));
                            }

                            return false;
                        }
                    }
                }

                // The name is stored only after the connection and its setup SQL succeeded, so a
                // failed attempt is retried on the next call with the same name.
                m_DatenquelleHist = DatenquelleHist;
            }
            catch (Exception e)
            {
                SYVELIO.MeldungsFenster.Zeigen(e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs every non-blank entry of m_SQLs on m_DB in one transaction. On the first failure it
        /// aborts the transaction, logs the statement and returns false. An empty list just commits
        /// an empty transaction. m_SQLs is not cleared, so the caller decides whether to reuse it.
        /// </summary>
        private bool SQLsAusfuehren()
        {
            m_DB.TransaktionBeginnen();

            foreach (string sqlS in m_SQLs)
            {
                if (!string.IsNullOrWhiteSpace(sqlS))
                {
                    if (!m_DB.SQLAktion(sqlS))
                    {
                        m_DB.TransaktionAbbrechen();

                        if (m_Log != null)
                        {
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("SQL konnte nicht ausgeführt werden!\r\n\r\nSQL:\r\n\r\n{0}", sqlS));
                        }

                        return false;
                    }
                }
            }

            m_DB.TransaktionBeenden();

            return true;
        }

        /// <summary>
        /// Same steps on m_DBHist. Both methods read the same m_SQLs list, so the connection that
        /// receives the statements depends only on which method is called.
        /// </summary>
        private bool SQLsHistAusfuehren()
        {
            m_DBHist.TransaktionBeginnen();

            foreach (string sqlS in m_SQLs)
            {
                if (!string.IsNullOrWhiteSpace(sqlS))
                {
                    if (!m_DBHist.SQLAktion(sqlS))
                    {
                        m_DBHist.TransaktionAbbrechen();

                        if (m_Log != null)
                        {
                            m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, string.Format("SQL konnte nicht ausgeführt werden!\r\n\r\nSQL:\r\n\r\n{0}", sqlS));
                        }

                        return false;
                    }
                }
            }

            m_DBHist.TransaktionBeenden();

            return true;
        }


        #region Hilfsroutinen

        /// <summary>
        /// Each progress bar that is present is reset to the range 0..anzahlSchritte.
        /// FortschrittSetzen adds one per call, so callers should make at most anzahlSchritte
        /// calls, since a ProgressBar value above Maximum throws.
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

        private void FortschrittSetzen(string Text)
        {
            if (EinTabellenLabel != null)
            {
                EinTabellenLabel.Text = Text;
            }

            if (EinToolStripLabel != null)
            {
                EinToolStripLabel.Text = Text;
            }

            // DoEvents repaints the new label text before the bars advance, but it also processes
            // pending user input during the long-running work.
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
        /// Returns the index of the first column whose header text, or failing that its
        /// DataPropertyName, matches SpaltenName or its UDV translation. The match is a
        /// case-insensitive, unanchored regex, so "Name" also matches a column "Vorname", and regex
        /// characters in the name act as pattern syntax. It returns -1 for an empty name or no
        /// match, and shows a message only when fgFlrMdg is true.
        /// </summary>
        private int SpaltenIndex(DataGridView dgv, string SpaltenName, bool fgFlrMdg)
        {
            if (string.IsNullOrEmpty(SpaltenName))
            {
                return -1;
            }

            int Index = -1;

            foreach (DataGridViewColumn DG in dgv.Columns)
            {
                if (Regex.IsMatch(DG.HeaderText, SpaltenName + "|" + m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName), RegexOptions.IgnoreCase))
                {
                    Index = DG.Index;

                    break;
                }
                else if (Regex.IsMatch(DG.DataPropertyName, SpaltenName + "|" + m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName), RegexOptions.IgnoreCase))
                {
                    Index = DG.Index;

                    break;
                }
            }

            if (Index == -1)
            {
                if (fgFlrMdg)
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format(m_FormHaupt.m_Dol.Ueb("UDV", "kann Spalte '{0}' nicht finden!"), m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName)));
                }

                return -1;
            }

            return Index;
        }

        /// <summary>
        /// Closes each of the four connections that is not null; the fields keep their objects, and
        /// the result is always true.
        /// </summary>
        private bool VerbindungenSchliessen()
        {
            if (m_DB != null)
            {
                m_DB.Schliessen();
            }
            if (m_DBPara != null)
            {
                m_DBPara.Schliessen();
            }
            if (m_DBHist != null)
            {
                m_DBHist.Schliessen();
            }
            if (m_DBReferenz != null)
            {
                m_DBReferenz.Schliessen();
            }

            return true;
        }

        #endregion Hilfsroutinen
    }
}
