/*
 * Opens the database connections an import run needs and runs the import of one table that has no
 * origins (Herkuenfte). Each connecting method looks a data source name up in T_Daten_Quellen
 * joined with T_Daten_Provider through the parameter database m_DBPara, preferring a "_SYVELIO"
 * variant when m_fgSYVELIO is set. It then maps the DBMS text to the DBMS enum, fills the
 * placeholders of the stored connection string and opens a DBFactory connection into a shared
 * field (m_DB, m_DBObjekte, m_DBProtokoll or m_DBDokuAlternativ). The document database of an
 * origin is either a Jet .mdb under the project folder or, when the origin parameter "DokuVwg >
 * Datenquelle" is set, such a named data source. OhneHerkuenfteImportieren connects the document
 * and target databases, reads objects and their values into shared lists, writes them in one
 * transaction on m_DB and creates PDFs afterwards; the connecting and import methods report the
 * failures they detect by returning false.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.IO;
using System.Text.RegularExpressions;
using SYVELIO;

namespace syneVo
{
    public partial class AppImport : IDisposable
    {
        #region Methoden
        /// <summary>
        /// Sets up the document store of one origin: the document folder and, unless an alternative
        /// data source is configured, a Jet connection in m_DBDoku; otherwise
        /// DokuDBAlternativDatenQuelleVerbinden fills m_DBDokuAlternativ. Both paths start from
        /// herkunft.m_ProjektVerzeichnis, e.g. project folder P gives
        /// P\Dokumentenverwaltung\Dokumente and P\Dokumentenverwaltung\cvDokuVwg.mdb. Returns false
        /// after logging when the database can't be opened.
        /// </summary>
        private bool DokuDBHerkunftVerbindungHerstellen(ObjektHerkunft herkunft)
        {
            m_DokuVwgHerkunftOrdner = Path.Combine(herkunft.m_ProjektVerzeichnis, "Dokumentenverwaltung", "Dokumente");
            m_DokuVwgHerkunftMdb = Path.Combine(herkunft.m_ProjektVerzeichnis, "Dokumentenverwaltung", "cvDokuVwg.mdb");

            // Both values are reset first so a data source or flag set while handling a previous
            // origin can't carry over when this origin doesn't define the parameter.
            m_DokuVwgDatenquelle = "";
            m_fgDokuAlternativ = false;

            // A nonblank value for this origin parameter switches the document database from the
            // .mdb file to a named data source.
            GibParAllgHerkunft("DokuVwg > Datenquelle", ref m_DokuVwgDatenquelle, false);
            if (!string.IsNullOrWhiteSpace(m_DokuVwgDatenquelle))
            {
                m_fgDokuAlternativ = true;
            }

            // Logging is optional throughout: every log entry is guarded by a null check on m_Log.
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Information, $"        \t  Doku-Datenquelle: " + m_DokuVwgDatenquelle);
            }

            // The pattern matches a leading backslash or any colon, i.e. a UNC or drive path;
            // anything else is taken as relative to the directory of the origin's parameter file
            // m_MDBParaHerkunftPfad and made absolute. Example:
            // Proj\Dokumentenverwaltung\Dokumente with parameter file C:\Para\p.mdb becomes
            // C:\Para\Proj\Dokumentenverwaltung\Dokumente.
            if (!Regex.IsMatch(m_DokuVwgHerkunftOrdner, @"^\\|:"))
            {
                m_DokuVwgHerkunftOrdner = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaHerkunftPfad), m_DokuVwgHerkunftOrdner));
            }

            if (!m_fgDokuAlternativ)
            {
                if (m_DokuVwgHerkunftMdb != "")
                {
                    if (!Regex.IsMatch(m_DokuVwgHerkunftMdb, @"^\\|:"))
                    {
                        m_DokuVwgHerkunftMdb = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_MDBParaHerkunftPfad), m_DokuVwgHerkunftMdb));
                    }

                    // A connection left from a previously handled origin is closed before the
                    // field is replaced.
                    if (m_DBDoku != null)
                    {
                        m_DBDoku.Schliessen();
                    }

                    // A fresh DB object holds the Jet connection of this origin and stays in
                    // m_DBDoku after the method returns.
                    m_DBDoku = new DB();
                    m_DBDoku.FehlerMeldungAusgeben = false;

                    // The first attempt has no password; only if it fails is a second attempt made
                    // with the password from GibMdbPasswort, so files with and without a database
                    // password both open.
                    string MdbVerbindungsString = $"{m_JetProvider};Data Source={m_DokuVwgHerkunftMdb};Persist Security Info=False";
                    if (!m_DBDoku.Verbinden(MdbVerbindungsString))
                    {
                        string einPw = GibMdbPasswort();
                        MdbVerbindungsString = $"{m_JetProvider};Data Source={m_DokuVwgHerkunftMdb};Jet OLEDB:Database Password={einPw}";

                        if (!m_DBDoku.Verbinden(MdbVerbindungsString))
                        {
                            if (m_Log != null)
                            {
                                m_Log.Eintrag(Log.Wichtigkeit.Fehler, $"      \t  Verbindung zur Dokumenten-DB fehlgeschlagen! Pfad: {m_DokuVwgHerkunftMdb}");
                            }
                            return false;
                        }
                    }
                }
                else
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, $"      \t  Pfad zur Herkunft-Dokumenten-DB ermitteln fehlgeschlagen!");
                    }
                    return false;
                }
            }
            else
            {
                string cvFachschale = "";
                string SubSQLAlias = "";

                // SubSQLAlias and cvFachschale are local throw-away values here; with an empty
                // cvFachschale the ".NET" renaming in the called method is skipped, and of its
                // outputs only the DBMS kind is kept, in m_DBMSDoku.
                if (!DokuDBAlternativDatenQuelleVerbinden(m_DokuVwgDatenquelle, ref m_DBMSDoku, ref SubSQLAlias, ref cvFachschale))
                {
                    if (m_Log != null)
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, $"      \t  Verbindung zur Dokumenten-DB fehlgeschlagen! Datenquelle: {m_DokuVwgDatenquelle}");

                    return false;
                }
                // m_DBDokuAlternativ is the connection the called method has just created; its
                // message output is switched off only after a successful connect.
                m_DBDokuAlternativ.FehlerMeldungAusgeben = false;
            }

            return true;
        }

        /// <summary>
        /// Opens the SQLite file at m_SQLiteDBPfad read-only into m_SQLiteDB. FailIfMissing makes a
        /// missing file a connection failure instead of creating an empty database, and the
        /// password part is appended only when m_Password is nonblank.
        /// </summary>
        private bool SQLiteDBVerbindungHerstellen()
        {
            m_SQLiteDB = new DBSQLite();
            m_SQLiteDB.FehlerMeldungAusgeben = false;

            string verbindungsString = $"Data Source={m_SQLiteDBPfad};FailIfMissing=true;Read Only=True";
            if (!string.IsNullOrWhiteSpace(m_Password))
            {
                verbindungsString = $"Data Source={m_SQLiteDBPfad};FailIfMissing=true;Read Only=True;Password={m_Password};";
            }

            if (!m_SQLiteDB.Verbinden(verbindungsString))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Connects m_DB, the target database the import writes into, to the data source named in
        /// the table configuration. When an origin is given, its first mapping whose m_Datenquelle
        /// equals the name replaces it with the origin's own data source, and tmpDatenquelle
        /// receives that mapped name so the caller can report it. Returns false when the lookup
        /// query fails, the connection fails or an exception is thrown, which is logged.
        /// </summary>
        private bool DatenQuelleVerbinden(string DatenQuellenName, ObjektHerkunft herkunft, ref string tmpDatenquelle)
        {
            string sql;

            #region DQ zur Herkunft Korrigieren, falls nötig
            // With herkunft null, as passed by OhneHerkuenfteImportieren, the configured name is
            // used unchanged.
            if (herkunft != null)
            {
                foreach (DatenquellenZuordnung zuordnung in herkunft.m_DatenquellenZuordnungen)
                {
                    if (zuordnung.m_Datenquelle == DatenQuellenName)
                    {
                        DatenQuellenName = zuordnung.m_DatenquelleHerkunft;
                        tmpDatenquelle = zuordnung.m_DatenquelleHerkunft;
                        break;
                    }
                }
            }
            #endregion

            #region SYVELIO-Datenquelle prüfen
            // For SYVELIO software a data source named with a "_SYVELIO" suffix takes precedence when such
            // a row exists in T_Daten_Quellen.
            if (m_fgSYVELIO)
            {
                // The suffix is appended before SqlTextMaskieren doubles any quotes, so the whole
                // name sits inside the SQL literal.
                sql = $"SELECT * FROM T_Daten_Quellen WHERE Name = '{SqlTextMaskieren(DatenQuellenName + "_SYVELIO")}'";

                if (m_DBPara.SQLAbfrage(sql))
                {
                    if (m_DBPara.Reader.Read())
                    {
                        DatenQuellenName += "_SYVELIO";
                    }
                }
            }
            #endregion

            string Provider = "";
            string VerbindungsString = "";
            string einDBMS = "";
            string Datenquelle = "";
            string Anmeldename = "";
            string Kennwort = "";

            try
            {
                // Joins the data source row to its provider row; only the first matching row is
                // read. If none matches, all six values stay empty, so the DBMS falls through to
                // Oracle and Verbinden gets an empty provider and connection string.
                sql = $"SELECT p.Provider, p.VerbindungsString, p.DBMS, q.Datenquelle, q.Anmeldename, q.Kennwort FROM T_Daten_Provider p, T_Daten_Quellen q WHERE p.Name = q.Provider AND q.Name = '{SqlTextMaskieren(DatenQuellenName)}'";

                #region SQL für Verbindungsparameter aufbauen
                if (!m_DBPara.SQLAbfrage(sql))
                {
                    return false;
                }

                if (m_DBPara.Reader.Read())
                {
                    Provider = m_DBPara.Reader["Provider"].ToString();
                    VerbindungsString = m_DBPara.Reader["VerbindungsString"].ToString();
                    einDBMS = m_DBPara.Reader["DBMS"].ToString();
                    Datenquelle = m_DBPara.Reader["DatenQuelle"].ToString();
                    Anmeldename = m_DBPara.Reader["Anmeldename"].ToString();
                    Kennwort = m_DBPara.Reader["Kennwort"].ToString();
                }

                // The reader on m_DBPara is closed before the connection work so the parameter
                // database can be queried again by the next lookup.
                m_DBPara.Reader.Close();

                // Any DBMS text other than the four names checked, including an empty one, is
                // treated as Oracle.
                if (einDBMS == "Jet")
                {
                    m_DBMS = DBMS.Jet;

                    // A Jet source given as a bare file name is placed in the directory of the
                    // main parameter file; e.g. Daten.mdb with m_MDBParaPfad C:\Para\p.mdb becomes
                    // C:\Para\Daten.mdb.
                    if (Path.GetDirectoryName(Datenquelle) == "")
                    {
                        Datenquelle = Path.GetDirectoryName(m_MDBParaPfad) + "\\" + Datenquelle;
                    }
                }
                else if (einDBMS == "Postgres")
                {
                    m_DBMS = DBMS.Postgres;
                }
                else if (einDBMS == "SQLite")
                {
                    m_DBMS = DBMS.SQLite;
                }
                else if (einDBMS == "SQL Server")
                {
                    m_DBMS = DBMS.SQLServer;
                }
                else
                {
                    m_DBMS = DBMS.Oracle;
                }

                // An empty stored password is replaced by "Admin" before it goes into the
                // connection string.
                if (Kennwort == "")
                {
                    Kennwort = "Admin";
                }
                #endregion

                // The stored connection string is a template: the tokens ^Datenquelle,
                // ^Anmeldename and ^Kennwort are replaced by the row's values, e.g. "Data
                // Source=^Datenquelle" becomes "Data Source=C:\Para\Daten.mdb".
                VerbindungsString = VerbindungsString.Replace("^Datenquelle", Datenquelle);
                VerbindungsString = VerbindungsString.Replace("^Anmeldename", Anmeldename);
                VerbindungsString = VerbindungsString.Replace("^Kennwort", Kennwort);

                #region Haptträgerdatenbank verbinden
                // The previous target connection is closed before a new DBFactory takes its place
                // in m_DB.
                if (m_DB != null)
                {
                    m_DB.Schliessen();
                }

                m_DB = new DBFactory();
                m_DB.FehlerMeldungAusgeben = false;

                // Provider names the ADO.NET provider DBFactory connects through; the connection
                // string is the filled template.
                if (!m_DB.Verbinden(Provider, VerbindungsString))
                {
                    return false;
                }
                #endregion
            }
            catch (Exception ex)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, $"      \t  Ausnahme:\r\n\r\n{ex.ToString()}\r\n");
                }
                return false;
            }

            // The logged name includes any "_SYVELIO" suffix, which tmpDatenquelle does not.
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Information, $"        \t  Datenquelle: " + DatenQuellenName);
            }

            return true;
        }

        /// <summary>
        /// Connects m_DBDokuAlternativ to a document data source and reports the DBMS kind and a
        /// subquery alias through ref parameters. SubSQLAlias becomes " as SubSQLAlias " for
        /// Postgres and SQL Server, " SubSQLAlias " without "as" for Oracle and unknown kinds, and
        /// stays as passed for Jet and SQLite. After connecting, the data source's
        /// SQLNachVerbindung statements run on the new connection; the first failing one makes the
        /// method return false.
        /// </summary>
        private bool DokuDBAlternativDatenQuelleVerbinden(string DatenQuellenName, ref DBMS einDBMS, ref string SubSQLAlias, ref string cvFachschale)
        {
            string sql;

            #region SYVELIO-Datenquelle prüfen
            //wenn SYVELIO-Software, erst auf SYVELIO-Datenquelle verbinden, falls vorhanden
            if (m_fgSYVELIO)
            {
                sql = $"SELECT * FROM T_Daten_Quellen WHERE Name = '{SqlTextMaskieren(DatenQuellenName + "_SYVELIO")}'";

                if (m_DBPara.SQLAbfrage(sql))
                {
                    if (m_DBPara.Reader.Read())
                    {
                        DatenQuellenName += "_SYVELIO";
                        m_DBPara.Reader.Close();
                    }
                }
            }
            #endregion

            //Wenn cvFachschale gefüllt wird, dann auf die dazu passende "_CP" Datenquelle wechseln, wenn existent
            if (!string.IsNullOrWhiteSpace(cvFachschale))
            {
                // The leading dot in the pattern matches any character, so the last four
                // characters are cut from any name ending in "NET" with one character before it;
                // e.g. "Doku.NET" becomes "Doku".
                if (Regex.IsMatch(DatenQuellenName, @".NET$", RegexOptions.IgnoreCase))
                {
                    DatenQuellenName = DatenQuellenName.Substring(0, DatenQuellenName.Length - 4);
                }
                else if (Regex.IsMatch(DatenQuellenName, @".NET_SYVELIO$", RegexOptions.IgnoreCase))
                {
                    // The twelve characters of ".NET_SYVELIO" are removed and "_SYVELIO" is put back.
                    // Example: "Doku.NET_SYVELIO" becomes "Doku_SYVELIO". If no data source with that name
                    // exists, the "_SYVELIO" is dropped again and "Doku" is used.
                    DatenQuellenName = DatenQuellenName.Substring(0, DatenQuellenName.Length - 12) + "_SYVELIO";
                    sql = $"SELECT * FROM T_Daten_Quellen WHERE Name = '{SqlTextMaskieren(DatenQuellenName)}'";

                    if (m_DBPara.SQLAbfrage(sql) && m_DBPara.Reader.Read())
                    {
                        m_DBPara.Reader.Close();
                    }
                    else
                    {
                        DatenQuellenName = DatenQuellenName.Substring(0, DatenQuellenName.Length - 8);
                    }
                }
            }

            string Provider = "";
            string VerbindungsString = "";
            string DBMSName = "";
            string Datenquelle = "";
            string Anmeldename = "";
            string Kennwort = "";
            string SQLNachVerbindung = "";

            try
            {
                // Same lookup as in the other connecting methods, but it also reads
                // SQLNachVerbindung, the statements to run once connected.
                sql = $"SELECT p.Provider, p.VerbindungsString, p.DBMS, q.Datenquelle, q.Anmeldename, q.Kennwort, q.SQLNachVerbindung FROM T_Daten_Provider p, T_Daten_Quellen q WHERE p.Name = q.Provider AND q.Name = '{SqlTextMaskieren(DatenQuellenName)}'";

                if (!m_DBPara.SQLAbfrage(sql))
                {
                    return false;
                }

                // rs is the parameter database's reader for this query; it is closed right after
                // the single row is read.
                OleDbDataReader rs = m_DBPara.Reader;

                if (rs.Read())
                {
                    Provider = rs["Provider"].ToString();
                    VerbindungsString = rs["VerbindungsString"].ToString();
                    DBMSName = rs["DBMS"].ToString();
                    Datenquelle = rs["DatenQuelle"].ToString();
                    Anmeldename = rs["Anmeldename"].ToString();
                    Kennwort = rs["Kennwort"].ToString();
                    SQLNachVerbindung = rs["SQLNachVerbindung"].ToString();
                    // Only for providers whose name starts with System.Data.OleDb is the
                    // ^JetProvider token replaced with m_JetProvider, ahead of the other
                    // placeholders.
                    if (Regex.IsMatch(Provider, @"^System\.Data\.OleDb", RegexOptions.IgnoreCase))
                    {
                        VerbindungsString = VerbindungsString.Replace("^JetProvider", m_JetProvider);
                    }
                }

                rs.Close();

                // Unknown DBMS texts, and the empty one left when no row was found, are treated as
                // Oracle, as in DatenQuelleVerbinden.
                if (DBMSName == "Jet")
                {
                    einDBMS = DBMS.Jet;

                    if (Path.GetDirectoryName(Datenquelle) == "")
                    {
                        Datenquelle = Path.GetDirectoryName(m_MDBParaPfad) + "\\" + Datenquelle;
                    }
                }
                else if (DBMSName == "Postgres")
                {
                    einDBMS = DBMS.Postgres;
                    SubSQLAlias = " as SubSQLAlias ";
                }
                else if (DBMSName == "SQLite")
                {
                    einDBMS = DBMS.SQLite;
                }
                else if (DBMSName == "SQL Server")
                {
                    einDBMS = DBMS.SQLServer;
                    SubSQLAlias = " as SubSQLAlias ";
                }
                else
                {
                    einDBMS = DBMS.Oracle;
                    SubSQLAlias = " SubSQLAlias ";
                }

                if (Kennwort == "")
                {
                    Kennwort = "Admin";
                }

                VerbindungsString = VerbindungsString.Replace("^Datenquelle", Datenquelle);
                VerbindungsString = VerbindungsString.Replace("^Anmeldename", Anmeldename);
                VerbindungsString = VerbindungsString.Replace("^Kennwort", Kennwort);

                // Names are compared upper-cased, so case doesn't matter; a name that got the
                // "_SYVELIO" suffix no longer equals CVUDV. CVUDV reuses the parameter database's
                // own connection string and ignores the template.
                if (DatenQuellenName.ToUpper() == "CVUDV")
                {
                    VerbindungsString = m_DBPara.VerbindungsString;
                }
                else if (DatenQuellenName.ToUpper() == "CVUDV_KUNDE" || DatenQuellenName.ToUpper() == "RECHTE" || DatenQuellenName.ToUpper().Contains("CYRARIA_PARAMETER"))
                {
                    // For CVUDV_KUNDE, RECHTE and names containing CYRARIA_PARAMETER the
                    // connection string comes from Program.GibVerbindungsStringParameterMdb; a
                    // Datenquelle that isn't an existing file is taken as relative to the
                    // directory of the parameter file.
                    if (File.Exists(Datenquelle))
                    {
                        VerbindungsString = Program.GibVerbindungsStringParameterMdb(Program.ProgPfad, Datenquelle);
                    }
                    else
                    {
                        VerbindungsString = Program.GibVerbindungsStringParameterMdb(Program.ProgPfad, Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), Datenquelle));
                    }
                }

                m_DBDokuAlternativ = new DBFactory();

                if (!m_DBDokuAlternativ.Verbinden(Provider, VerbindungsString))
                {
                    return false;
                }

                //jetzt den SQL nach Verbindung ausführen, falls gefüllt
                if (!string.IsNullOrEmpty(SQLNachVerbindung.Trim()))
                {
                    // Statements are separated by lines holding only "#", optionally with
                    // surrounding whitespace; e.g. "SET a", a line "#", then "SET b" gives two
                    // statements, run in order. Multiline makes ^ and $ match at every line break.
                    string[] tmpSQLs = Regex.Split(SQLNachVerbindung, "^\\s*#\\s*$", RegexOptions.Multiline);

                    foreach (string oneSql in tmpSQLs)
                    {
                        // A failing statement stops the remaining ones; the connection stays in
                        // m_DBDokuAlternativ.
                        if (!m_DBDokuAlternativ.SQLAktion(oneSql))
                        {
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the other connecting methods, an exception here is shown in a message
                // window instead of being logged.
                MeldungsFenster.Zeigen(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Connects m_DBObjekte with the same lookup, DBMS mapping and template filling as
        /// DatenQuelleVerbinden, but without origin mappings and without closing or logging the
        /// source name.
        /// </summary>
        private bool ObjektDatenQuelleVerbinden(string DatenQuellenName)
        {
            string sql;

            #region SYVELIO-Datenquelle prüfen
            //wenn SYVELIO-Software, erst auf SYVELIO-Datenquelle verbinden, falls vorhanden
            if (m_fgSYVELIO)
            {
                sql = $"SELECT * FROM T_Daten_Quellen WHERE Name = '{SqlTextMaskieren(DatenQuellenName + "_SYVELIO")}'";

                if (m_DBPara.SQLAbfrage(sql))
                {
                    if (m_DBPara.Reader.Read())
                    {
                        DatenQuellenName += "_SYVELIO";
                    }
                }
            }
            #endregion

            string Provider = "";
            string VerbindungsString = "";
            string einDBMS = "";
            string Datenquelle = "";
            string Anmeldename = "";
            string Kennwort = "";

            try
            {
                sql = $"SELECT p.Provider, p.VerbindungsString, p.DBMS, q.Datenquelle, q.Anmeldename, q.Kennwort FROM T_Daten_Provider p, T_Daten_Quellen q WHERE p.Name = q.Provider AND q.Name = '{SqlTextMaskieren(DatenQuellenName)}'";

                #region SQL für Verbindungsparameter aufbauen
                if (!m_DBPara.SQLAbfrage(sql))
                {
                    return false;
                }

                if (m_DBPara.Reader.Read())
                {
                    Provider = m_DBPara.Reader["Provider"].ToString();
                    VerbindungsString = m_DBPara.Reader["VerbindungsString"].ToString();
                    einDBMS = m_DBPara.Reader["DBMS"].ToString();
                    Datenquelle = m_DBPara.Reader["DatenQuelle"].ToString();
                    Anmeldename = m_DBPara.Reader["Anmeldename"].ToString();
                    Kennwort = m_DBPara.Reader["Kennwort"].ToString();
                }

                m_DBPara.Reader.Close();

                // m_DBMS is written by DatenQuelleVerbinden, ObjektDatenQuelleVerbinden and
                // ProtokollDatenQuelleVerbinden alike, so whichever of them runs last decides its
                // value.
                if (einDBMS == "Jet")
                {
                    m_DBMS = DBMS.Jet;

                    if (Path.GetDirectoryName(Datenquelle) == "")
                    {
                        Datenquelle = Path.GetDirectoryName(m_MDBParaPfad) + "\\" + Datenquelle;
                    }
                }
                else if (einDBMS == "Postgres")
                {
                    m_DBMS = DBMS.Postgres;
                }
                else if (einDBMS == "SQLite")
                {
                    m_DBMS = DBMS.SQLite;
                }
                else if (einDBMS == "SQL Server")
                {
                    m_DBMS = DBMS.SQLServer;
                }
                else
                {
                    m_DBMS = DBMS.Oracle;
                }

                if (Kennwort == "")
                {
                    Kennwort = "Admin";
                }
                #endregion

                VerbindungsString = VerbindungsString.Replace("^Datenquelle", Datenquelle);
                VerbindungsString = VerbindungsString.Replace("^Anmeldename", Anmeldename);
                VerbindungsString = VerbindungsString.Replace("^Kennwort", Kennwort);

                #region Objektdatenbank verbinden
                m_DBObjekte = new DBFactory();
                m_DBObjekte.FehlerMeldungAusgeben = false;

                if (!m_DBObjekte.Verbinden(Provider, VerbindungsString))
                {
                    return false;
                }
                #endregion
            }
            catch (Exception ex)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, $"      \t  Ausnahme:\r\n\r\n{ex.ToString()}\r\n");
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Connects m_DBProtokoll; the steps match ObjektDatenQuelleVerbinden and differ only in
        /// the field that receives the connection.
        /// </summary>
        private bool ProtokollDatenQuelleVerbinden(string DatenQuellenName)
        {
            string sql;

            #region SYVELIO-Datenquelle prüfen
            //wenn SYVELIO-Software, erst auf SYVELIO-Datenquelle verbinden, falls vorhanden
            if (m_fgSYVELIO)
            {
                sql = $"SELECT * FROM T_Daten_Quellen WHERE Name = '{SqlTextMaskieren(DatenQuellenName + "_SYVELIO")}'";

                if (m_DBPara.SQLAbfrage(sql))
                {
                    if (m_DBPara.Reader.Read())
                    {
                        DatenQuellenName += "_SYVELIO";
                    }
                }
            }
            #endregion

            string Provider = "";
            string VerbindungsString = "";
            string einDBMS = "";
            string Datenquelle = "";
            string Anmeldename = "";
            string Kennwort = "";

            try
            {
                sql = $"SELECT p.Provider, p.VerbindungsString, p.DBMS, q.Datenquelle, q.Anmeldename, q.Kennwort FROM T_Daten_Provider p, T_Daten_Quellen q WHERE p.Name = q.Provider AND q.Name = '{SqlTextMaskieren(DatenQuellenName)}'";

                #region SQL für Verbindungsparameter aufbauen
                if (!m_DBPara.SQLAbfrage(sql))
                {
                    return false;
                }

                if (m_DBPara.Reader.Read())
                {
                    Provider = m_DBPara.Reader["Provider"].ToString();
                    VerbindungsString = m_DBPara.Reader["VerbindungsString"].ToString();
                    einDBMS = m_DBPara.Reader["DBMS"].ToString();
                    Datenquelle = m_DBPara.Reader["DatenQuelle"].ToString();
                    Anmeldename = m_DBPara.Reader["Anmeldename"].ToString();
                    Kennwort = m_DBPara.Reader["Kennwort"].ToString();
                }

                m_DBPara.Reader.Close();

                if (einDBMS == "Jet")
                {
                    m_DBMS = DBMS.Jet;

                    if (Path.GetDirectoryName(Datenquelle) == "")
                    {
                        Datenquelle = Path.GetDirectoryName(m_MDBParaPfad) + "\\" + Datenquelle;
                    }
                }
                else if (einDBMS == "Postgres")
                {
                    m_DBMS = DBMS.Postgres;
                }
                else if (einDBMS == "SQLite")
                {
                    m_DBMS = DBMS.SQLite;
                }
                else if (einDBMS == "SQL Server")
                {
                    m_DBMS = DBMS.SQLServer;
                }
                else
                {
                    m_DBMS = DBMS.Oracle;
                }

                if (Kennwort == "")
                {
                    Kennwort = "Admin";
                }
                #endregion

                VerbindungsString = VerbindungsString.Replace("^Datenquelle", Datenquelle);
                VerbindungsString = VerbindungsString.Replace("^Anmeldename", Anmeldename);
                VerbindungsString = VerbindungsString.Replace("^Kennwort", Kennwort);

                #region Protokolldatenbank verbinden
                m_DBProtokoll = new DBFactory();
                m_DBProtokoll.FehlerMeldungAusgeben = false;

                if (!m_DBProtokoll.Verbinden(Provider, VerbindungsString))
                {
                    return false;
                }
                #endregion
            }
            catch (Exception ex)
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, $"      \t  Ausnahme:\r\n\r\n{ex.ToString()}\r\n");
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Imports one table t without origins: objects are read with no herkunft and the table's
        /// data source is used as configured; Quellverzeichnis is passed on to WerteEinlesen. Setup
        /// failures set the table status to error, set m_fgFehlerAufgetreten and return false,
        /// while a failing object only marks errors and the loop moves on. Once the transaction on
        /// m_DB has begun, every failure rolls it back before returning.
        /// </summary>
        private bool OhneHerkuenfteImportieren(Tabelle t, string Quellverzeichnis)
        {
            if (m_Log != null)
            {
                m_Log.Eintrag(Log.Wichtigkeit.Information, "        \t  Import ohne Herkuenfte.");
            }

            #region Schnittstellen-Listen anlegen
            // The shared lists are reused from table to table: cleared when present, created
            // otherwise, so nothing collected for an earlier table is written again.
            if (m_PDFs != null)
            {
                m_PDFs.Clear();
            }
            else
            {
                m_PDFs = new List<PDFDatensaetze>();
            }

            if (m_DokuDatensaetzeGesamt != null)
            {
                m_DokuDatensaetzeGesamt.Clear();
            }
            else
            {
                m_DokuDatensaetzeGesamt = new List<DokuDatensatz>();
            }
            #endregion

            #region Dokumentenverwaltungsdatenbank verbinden
            // The setup steps run in a fixed order; any failure up to the data source connection
            // ends the import before a single value is read.
            if (!DokuDBVerbindungHerstellen())
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t  Verbindung zur Dokumentendatenbank fehlgeschlagen!");
                }
                m_AktuellerTabellenImport.SetzeStatus(Log.Wichtigkeit.Fehler, "Verbindung zur Dokumentendatenbank fehlgeschlagen!");
                m_fgFehlerAufgetreten = true;
                return false;
            }
            #endregion

            #region Dokumentenimport-Konfiguration einlesen
            if (!HoleDokuImportkonfiguration(t))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t  Dokumentenimportkonfiguration einlesen fehlgeschlagen!");
                }
                m_AktuellerTabellenImport.SetzeStatus(Log.Wichtigkeit.Fehler, "Dokumentenimportkonfiguration einlesen fehlgeschlagen!");
                m_fgFehlerAufgetreten = true;
                return false;
            }
            #endregion

            #region Objekte einlesen
            // Objects are read with null as origin; the value loop below then walks
            // m_ImportObjekte.
            if (!ObjekteEinlesen(t, null))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t  Objekte einlesen fehlgeschlagen!");
                }
                m_AktuellerTabellenImport.SetzeStatus(Log.Wichtigkeit.Fehler, "Objekte einlesen fehlgeschlagen!");
                m_fgFehlerAufgetreten = true;
                return false;
            }

            if (m_fgDebug && m_Log != null)
            {
                ObjekteAusgeben();
            }
            #endregion

            #region Datenquelle verbinden
            // tmpDatenquelle starts as the configured name; with no origin passed it isn't
            // remapped, and it names the source in the error messages.
            string tmpDatenquelle = t.m_Datenquelle;

            if (!DatenQuelleVerbinden(t.m_Datenquelle, null, ref tmpDatenquelle))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, $"      \t  Verbindung mit Datenbank fehlgeschlagen! Datenquelle: {tmpDatenquelle}");
                }
                m_AktuellerTabellenImport.SetzeStatus(Log.Wichtigkeit.Fehler, $"Verbindung mit Datenbank fehlgeschlagen! Datenquelle: {tmpDatenquelle}");
                m_fgFehlerAufgetreten = true;
                return false;
            }
            #endregion

            // Existing ids are fetched only when the table has an id field.
            if (!string.IsNullOrWhiteSpace(t.m_IdFeld))
            {
                HoleVorhandeneIds(t);
            }

            #region SQL-Liste anlegen
            if (m_InsertSQLs != null)
            {
                m_InsertSQLs.Clear();
            }
            else
            {
                m_InsertSQLs = new List<string>();
            }
            #endregion

            #region Doku-SQL-Listen anlegen
            if (m_DokuSQLs != null)
            {
                m_DokuSQLs.Clear();
            }
            else
            {
                m_DokuSQLs = new List<string>();
            }
            if (m_DokuLoeschenSQLs != null)
            {
                m_DokuLoeschenSQLs.Clear();
            }
            else
            {
                m_DokuLoeschenSQLs = new List<string>();
            }
            #endregion

            #region Werte einlesen
            // The record count is the number of objects, taken before any of them fails or is
            // skipped.
            m_AktuellerTabellenImport.m_AnzahlDatensaetze = m_ImportObjekte.Count;

            // One PDFDatensaetze collects the id values of all objects of this table; it is added
            // to m_PDFs only after the transaction is committed.
            PDFDatensaetze onePDF = new PDFDatensaetze();

            onePDF.m_TabellenId = t.m_TabellenId;
            onePDF.m_Herkunft = null;

            foreach (UDVObjekt oneObj in m_ImportObjekte)
            {
                // The label shows the object name, or the object id when the name is blank.
                LabelTextSetzen(!string.IsNullOrWhiteSpace(oneObj.m_ObjektName) ? oneObj.m_ObjektName : oneObj.m_ObjektId);

                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Information, $"  ------\t-------------");
                }
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Information, $"  OBJ:  \t  {oneObj.m_ObjektId}");
                }
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Information, $"        \t  ({oneObj.m_ObjektTyp}) {oneObj.m_ObjektName}");
                }
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Information, $"  ------\t-------------");
                }

                // Cleared per object so a true value left by the previous object isn't taken for
                // this one.
                m_fgDatensatzVorhanden = false;

                // A failing object is counted as an error and skipped: it adds no insert, no
                // document records and no PDF id.
                if (!WerteEinlesen(t, oneObj, Quellverzeichnis))
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, $"      \t  Werte einlesen fehlgeschlagen! Tabelle {t.m_TabellenId}. Objekt: {oneObj.m_ObjektId}");
                    }
                    m_fgFehlerAufgetreten = true;
                    m_AktuellerTabellenImport.m_fgFehlerBeiWerteEinlesen = true;
                    m_AktuellerTabellenImport.SetzeStatus(Log.Wichtigkeit.Fehler);
                    continue;
                }

                if (m_fgDebug && m_Log != null)
                {
                    WerteAusgeben();
                }

                // An object whose record already exists produces no insert, is counted in
                // m_AnzahlVorhandeneDaten and sets the table status to warning; its document
                // records are still collected below.
                if (m_fgDatensatzVorhanden)
                {
                    m_AnzahlVorhandeneDaten++;
                    m_AktuellerTabellenImport.m_fgVorhandeneDatensaetze = true;
                    m_AktuellerTabellenImport.SetzeStatus(Log.Wichtigkeit.Warnung);
                }
                else
                {
                    // Builds the insert SQL from m_Werte, the values just read, into m_InsertSQLs;
                    // on failure the object is skipped like a read failure and not counted as new.
                    if (!InsertSQLErzeugen(t, m_Werte, ref m_InsertSQLs))
                    {
                        if (m_Log != null)
                        {
                            m_Log.Eintrag(Log.Wichtigkeit.Fehler, $"      \t  Insert SQLs erzeugen fehlgeschlagen! Tabelle {t.m_TabellenId}. Objekt: {oneObj.m_ObjektId}");
                        }
                        m_fgFehlerAufgetreten = true;
                        m_AktuellerTabellenImport.m_fgFehlerBeiSQLsErzeugen = true;
                        m_AktuellerTabellenImport.SetzeStatus(Log.Wichtigkeit.Fehler);
                        continue;
                    }
                    m_AnzahlNeueDaten++;
                }

                //DokuDatensätze der DokuImportliste hinzufügen
                foreach (DokuDatensatz dokuSatz in m_DokuDatensaetze)
                {
                    m_DokuDatensaetzeGesamt.Add(dokuSatz);
                }

                // Only the first value whose field name equals t.m_IdFeld is taken; an object
                // without such a value adds no id.
                if (t.m_PDFErzeugen)
                {
                    foreach (FeldWert oneFw in m_Werte)
                    {
                        if (oneFw.m_FeldName == t.m_IdFeld)
                        {
                            onePDF.m_Ids.Add(oneFw.m_FeldWert);
                            break;
                        }
                    }
                }
            }
            #endregion

            #region SQL nach Import erzeugen
            // The table's post-import SQL is built after all inserts; a failure here ends the
            // import before anything is written.
            if (!SQLnachImportErzeugen(t.m_SQLnachImport))
            {
                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t  SQL nach Import konnte nicht erzeugt werden!");
                }
                m_AktuellerTabellenImport.SetzeStatus(Log.Wichtigkeit.Fehler, "SQL nach Import konnte nicht erzeugt werden!");
                m_fgFehlerAufgetreten = true;
                return false;
            }
            #endregion

            if (m_fgDebug && m_Log != null)
            {
                SQLsAusgeben();
            }

            #region SQLs und DokuSQLs in Datenbank schreiben
            // Inserts, identifier and value replacement and the document steps share one
            // transaction on m_DB; each failure below aborts it and returns false, and it is
            // committed only after the document data is written.
            m_DB.TransaktionBeginnen();

            if (!SQLsAusfuehren(m_InsertSQLs, "beim Import"))
            {
                m_DB.TransaktionAbbrechen();

                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t  Insert SQLs konnten nicht ausgefuehrt werden!");
                }
                m_AktuellerTabellenImport.SetzeStatus(Log.Wichtigkeit.Fehler, "Insert SQLs konnten nicht ausgefuehrt werden!");
                m_fgFehlerAufgetreten = true;
                return false;
            }
            #endregion

            #region Werte und Bezeichner per SQL ersetzen
            // Each replacement step runs only when the table defines its SQL, identifiers before
            // values.
            if (!string.IsNullOrWhiteSpace(t.m_BezeichnerSQL))
            {
                if (!BezeichnerPerSQLErsetzen(t))
                {
                    m_DB.TransaktionAbbrechen();

                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, $"      \t  Bezeichner per SQL ersetzen fehlgeschlagen! Tabelle '{t.m_TabellenId}'.");
                    }
                    m_AktuellerTabellenImport.SetzeStatus(Log.Wichtigkeit.Fehler, "Bezeichner per SQL ersetzen fehlgeschlagen!");
                    m_fgFehlerAufgetreten = true;
                    return false;
                }
            }

            if (!string.IsNullOrWhiteSpace(t.m_WerteSQL))
            {
                if (!WertePerSQLErsetzen(t))
                {
                    m_DB.TransaktionAbbrechen();

                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, $"      \t  Werte per SQL ersetzen fehlgeschlagen! Tabelle {t.m_TabellenId}.");
                    }
                    m_AktuellerTabellenImport.SetzeStatus(Log.Wichtigkeit.Fehler, "Werte per SQL ersetzen fehlgeschlagen!");
                    m_fgFehlerAufgetreten = true;
                    return false;
                }
            }
            #endregion

            #region Dokumenten-Sqls vorbereiten
            // The document SQL is built from all document records collected for the table at once;
            // file lists and counts come back through the ref fields.
            if (!DokuimportSQLsErzeugen(m_DokuVwgOrdner, ref m_DokuDatensaetzeGesamt, ref m_DokuSQLs, ref m_DokuLoeschenSQLs, ref m_DokuDateien, ref m_AnzahlDokumente))
            {
                m_DB.TransaktionAbbrechen();

                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, $"      \t  Dokumentenimport SQLs erzeugen fehlgeschlagen! Tabelle {t.m_TabellenId}.");
                }
                m_AktuellerTabellenImport.SetzeStatus(Log.Wichtigkeit.Fehler, "Dokumentenimport SQLs erzeugen fehlgeschlagen!");
                m_fgFehlerAufgetreten = true;
                return false;
            }
            #endregion

            #region Doku in Datenbank schreiben
            // Writes the document SQL and files; a failure here also rolls back the inserts
            // already executed on m_DB.
            if (!DokuDBDatenSchreiben(ref m_DokuSQLs, ref m_DokuLoeschenSQLs, ref m_AnzahlDokumentEintraege, ref m_DokuDateien, m_fgDokuDateienUeberschreiben))
            {
                m_DB.TransaktionAbbrechen();

                if (m_Log != null)
                {
                    m_Log.Eintrag(Log.Wichtigkeit.Fehler, $"      \t  Doku Daten konnten nicht geschrieben werden!");
                }
                m_AktuellerTabellenImport.SetzeStatus(Log.Wichtigkeit.Fehler, "Doku Daten konnten nicht geschrieben werden!");
                m_fgFehlerAufgetreten = true;
                return false;
            }
            #endregion

            m_DB.TransaktionBeenden();

            #region PDFs erzeugen
            // Because m_PDFs was cleared at the start, it holds just this table's entry when PDFs
            // are enabled, so the count check passes whenever t.m_PDFErzeugen is set.
            if (t.m_PDFErzeugen)
            {
                m_PDFs.Add(onePDF);
            }

            if (t.m_PDFErzeugen && m_PDFs.Count > 0)
            {
                PDFErzeugung anPDFErzeugung = new PDFErzeugung(m_MDBParaPfad, m_PDFs, ref m_Log);

                // PDF creation runs after the commit; its failure sets the error status and flag,
                // but the method still returns true and the imported data stays written.
                if (!anPDFErzeugung.Ausfuehren(ref m_fgWarnungenAufgetreten, ref m_fgFehlerAufgetreten))
                {
                    if (m_Log != null)
                    {
                        m_Log.Eintrag(Log.Wichtigkeit.Fehler, "      \t  Fehler beim Erzeugen der PDFs!");
                    }
                    m_AktuellerTabellenImport.SetzeStatus(Log.Wichtigkeit.Fehler, "Fehler beim Erzeugen der PDFs!");
                    m_fgFehlerAufgetreten = true;
                }
            }
            #endregion

            return true;
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, e.g. Haus'A
        /// becomes Haus''A; null comes back as null.
        /// </summary>
        private static string SqlTextMaskieren(string wert)
        {
            return wert?.Replace("'", "''");
        }
        #endregion
    }
}
