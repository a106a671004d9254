/*
 * Reads field metadata for one table from the parameter database into a map, opens the main and
 * history connections to configured data sources, and runs a batch of stored SQL statements in one
 * transaction on either connection. Both connect methods look up provider, connection string
 * template and credentials through m_DBPara, fill the ^-prefixed placeholders, connect, and then
 * run the setup SQL, split at lines holding only #. The history connection is kept when the
 * requested name matches m_DatenquelleHist without regard to case. m_SQLs must be filled, and m_DB
 * or m_DBHist connected, before SQLsAusfuehren or SQLsHistAusfuehren is called. The remaining code
 * drives optional progress controls, finds grid columns by name and declares plain data holders
 * for hierarchy, archive and snapshot records.
 */
using SYVELIO;
using syneVo;
using DBFactory = syneVo.DBFactory;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.OleDb;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace QuataNia
{
    public partial class Historisierung
    {
        public enum WertArt
        {
            Id,
            Bezeichner,
            ENum,
        }

        // ==================================================================================
        //                           Privat


        // Datenquelle des Historisierungsparameters.
        // Für den Fall, dass > 1 Datenquelle genutzt werden:
        //
        // Die Objekt-Variable 'm_DBHist' muss mit der gewünschten Datenquelle verbunden sein.
        // 'm_DatenquelleHist' enthält dann den Namen der Datenquelle.
        // Der Objekt-Variablen 'm_DBMSHist' liefert das DBMS.
        //
        // Für den Fall, dass nur 1 Datenquelle genutzt wird,
        // wird eine neue Verbindung aufgebaut, wenn sich ein anderer Datenquellenname ergibt.
        //

        static string SQLZeichenkette(object Wert)
        {
            // Doubles each single quote so the value can sit inside a '...' SQL literal, and null
            // gives an empty string; for example a'b becomes a''b.
            return Convert.ToString(Wert)?.Replace("'", "''") ?? "";
        }

        /// <summary>
        /// Fills MapFeldInfo with one FeldInfo per T_Sachdaten_Felder row of TI.Id, keyed by
        /// FeldName, and sets TI.MutterIdFeld_Typ from the row named TI.MutterIdFeld. The map is
        /// cleared first, so nothing from earlier calls survives. Returns false if the query fails
        /// or any row throws, and in the throw case the map keeps only the rows read before the
        /// error.
        /// </summary>
        public bool FeldInfoLesen(TabellenInfo TI, ref Hashtable MapFeldInfo)
        {
            string SQL;


            // Maps a hierarchy name to the reference SQL of its level-1 field. It is filled while
            // reading and used afterwards to give all deeper levels of the same hierarchy that
            // SQL.
            Dictionary<string, string> HierListe = new Dictionary<string, string>();

            MapFeldInfo.Clear();

            try
            {
                // When m_fgDBMSAlternativ is set, the hierarchy SQL columns are read from their
                // _Alternativ variants. The left join keeps fields that have no hierarchy row, and
                // for them HierName reads as empty.
                SQL = $@"
SELECT 
  T_Sachdaten_Felder.*, 
  T_Sachdaten_Felder_Hierarchie.Name AS HierName, 
  T_Sachdaten_Felder_Hierarchie.Stufe AS HierStufe, 
  T_Sachdaten_Felder_Hierarchie.SQL_Auswahl{(m_fgDBMSAlternativ ? "_Alternativ" : "")} AS HierSQL, 
  T_Sachdaten_Felder_Hierarchie.SQL_Referenz{(m_fgDBMSAlternativ ? "_Alternativ" : "")} AS HierSQLRef 
FROM 
  T_Sachdaten_Felder LEFT JOIN T_Sachdaten_Felder_Hierarchie 
                     ON        (T_Sachdaten_Felder.TabellenId = T_Sachdaten_Felder_Hierarchie.TabellenId 
                                AND  T_Sachdaten_Felder.FeldName = T_Sachdaten_Felder_Hierarchie.FeldName) 
WHERE 
  T_Sachdaten_Felder.TabellenId = '{SQLZeichenkette(TI.Id)}' ";

                // A failed query returns false with MapFeldInfo already cleared.
                if (!m_DBPara.SQLAbfrage(SQL))
                {
                    return false;
                }

                OleDbDataReader Reader = m_DBPara.Reader;

                while (Reader.Read())
                {
                    FeldInfo FI = new FeldInfo();

                    // Each SQL-bearing column has an _Alternativ twin chosen by the same flag, so
                    // both column sets must exist in T_Sachdaten_Felder.
                    FI.Auswahl_SQL   = Reader[$"Auswahl_SQL{(m_fgDBMSAlternativ ? "_Alternativ" : "")}"].ToString().Trim();
                    FI.IdKlausel     = Reader[$"IdKlausel{(m_fgDBMSAlternativ ? "_Alternativ" : "")}"].ToString().Trim();
                    FI.Referenz_SQL  = Reader[$"Referenz_SQL{(m_fgDBMSAlternativ ? "_Alternativ" : "")}"].ToString().Trim();

                    FI.Auswahl_MutterIdKlausel  = Reader[$"Auswahl_MutterIdKlausel{(m_fgDBMSAlternativ ? "_Alternativ" : "")}"].ToString().Trim();
                    FI.Referenz_MutterIdKlausel = Reader[$"Referenz_MutterIdKlausel{(m_fgDBMSAlternativ ? "_Alternativ" : "")}"].ToString().Trim();

                    FI.Format = Reader["Format"].ToString().Trim();

                    // A NULL in any flag column makes Convert.ToBoolean throw. That ends the whole
                    // read through the catch, which returns false.
                    FI.fixiert = Convert.ToBoolean(Reader["fixiert"]);

                    FI.editierbar = Convert.ToBoolean(Reader["editierbar"]);

                    FI.sichtbar = Convert.ToBoolean(Reader["sichtbar"]);

                    FI.UnsichtbarBasisversion = Convert.ToBoolean(Reader["UnsichtbarBasisversion"]);

                    FI.nichtLeer = Convert.ToBoolean(Reader["NichtLeer"]);

                    FI.AutoRefresh = Convert.ToBoolean(Reader["AutoRefresh"]);

                    FI.gruppierbar = Convert.ToBoolean(Reader["gruppierbar"]);

                    FI.AggregatFunktion = Reader["AggregatFunktion"].ToString().Trim();

                    FI.FeldBeschreibung = Reader["FeldBeschreibung"].ToString().Trim();

                    FI.FeldAlias = Reader["FeldAlias"].ToString().Trim();

                    FI.FeldGruppe = Reader["FeldGruppe"].ToString().Trim();

                    // FeldIndex is parsed from text into a 16-bit value. An empty or non-numeric
                    // cell, or a number outside -32768..32767, throws and aborts the read.
                    FI.FeldIndex = Convert.ToInt16(Reader["FeldIndex"].ToString().Trim());

                    FI.FeldName = Reader["FeldName"].ToString().Trim();

                    FI.FeldTyp = Reader["FeldTyp"].ToString().Trim();

                    FI.Id = Convert.ToInt32(Reader["Id"].ToString().Trim());

                    FI.Steuerelement = Reader["Steuerelement"].ToString().Trim();

                    FI.TabellenId = Reader["TabellenId"].ToString().Trim();

                    FI.Update_SQL = Reader[$"Update_SQL{(m_fgDBMSAlternativ ? "_Alternativ" : "")}"].ToString().Trim();

                    FI.UpdateMehrereSQLs = Convert.ToBoolean(Reader["UpdateMehrereSQLs"]);

                    FI.AbweichendeDatenquelle = Reader["AbweichendeDatenquelle"].ToString().Trim();

                    FI.Valid_SQL = Reader[$"Valid_SQL{(m_fgDBMSAlternativ ? "_Alternativ" : "")}"].ToString().Trim();

                    FI.Referenz_SQL = Reader[$"Referenz_SQL{(m_fgDBMSAlternativ ? "_Alternativ" : "")}"].ToString().Trim();

                    FI.Valid_Meldung = Reader["Valid_Meldung"].ToString().Trim();

                    FI.HierName = Reader["HierName"].ToString().Trim();

                    // Hierarchy columns are read only for fields that have a hierarchy row. For
                    // other fields, HierStufe and the hierarchy SQL strings stay as the new
                    // FeldInfo holds them.
                    if (FI.HierName != "")
                    {
                        FI.HierStufe = Convert.ToInt16(Reader["HierStufe"]);

                        FI.HierSQL = Reader["HierSQL"].ToString().Trim();

                        FI.HierSQLRef = Reader["HierSQLRef"].ToString().Trim();

                        // Only level-1 entries that have a reference SQL are remembered. If two
                        // level-1 rows share a name, the later row wins because the indexer
                        // overwrites the earlier one.
                        if (FI.HierStufe == 1 && FI.HierSQLRef != "")
                        {
                            HierListe[FI.HierName] = FI.HierSQLRef;
                        }
                    }

                    // If no field matches TI.MutterIdFeld, TI.MutterIdFeld_Typ keeps its previous
                    // value.
                    if (FI.FeldName == TI.MutterIdFeld)
                    {
                        TI.MutterIdFeld_Typ = FI.FeldTyp;
                    }

                    // Basisversion und unsichtbar in Basisversion gesetzt und nichtLeer nicht gesetzt ==> sichtbar aufheben:
                    if (m_fgBasisVersion && Convert.ToBoolean(Reader["UnsichtbarBasisversion"]) && !FI.nichtLeer)
                    {
                        FI.sichtbar = false;
                    }

                    // Hashtable.Add throws on a FeldName already in the map, so a duplicate field
                    // name ends the read with false through the catch.
                    MapFeldInfo.Add(FI.FeldName, FI);
                }
                Reader.Close();
            }
            catch (Exception ex)
            {
                MeldungsFenster.Zeigen(ex);
                return false;
            }

            // This second pass runs after all rows are in, because a deeper level can come before
            // its level-1 row in the unordered result. Every field of a listed hierarchy above
            // level 1 gets the level-1 reference SQL in place of what it read. Example: for
            // hierarchy H whose level 1 has reference S, the fields at levels 2 and 3 both end
            // with HierSQLRef S.
            foreach (KeyValuePair<string, string> HierObjekt in HierListe)
            {
                string Name = HierObjekt.Key;

                IEnumerator e = MapFeldInfo.Values.GetEnumerator();

                while (e.MoveNext())
                {
                    FeldInfo FI = (FeldInfo)e.Current;

                    if (FI.HierName == Name && FI.HierStufe != 1)
                    {
                        FI.HierSQLRef = HierObjekt.Value;
                    }
                }

            }

            return true;
        }
        /// <summary>
        /// Reads the login name of the data source named m_Datenquelle into m_DBBenutzer through
        /// the main form's parameter connection. Returns false when the query fails or finds no
        /// row, and with several rows only the first is used.
        /// </summary>
        bool HoleDBBenutzer()
        {
            string SQL = $"SELECT Anmeldename FROM T_Daten_Quellen WHERE Name = '{SQLZeichenkette(m_Datenquelle)}'";

            if (!m_FormHaupt.m_DBPara.SQLAbfrage(SQL))
            {
                m_FormHaupt.m_DBPara.Reader.Close();
                return false;
            }

            if (!m_FormHaupt.m_DBPara.Reader.HasRows)
            {
                m_FormHaupt.m_DBPara.Reader.Close();
                return false;
            }

            if (m_FormHaupt.m_DBPara.Reader.Read())
            {
                m_DBBenutzer = m_FormHaupt.m_DBPara.Reader["Anmeldename"].ToString().Trim();
            }
            m_FormHaupt.m_DBPara.Reader.Close();

            return true;
        }
        /// <summary>
        /// Opens m_DB for the named data source by looking up the provider and credentials, filling
        /// the connection string template, connecting and running the setup SQL. Unlike the history
        /// variant it does not compare the name with an earlier one, and it also sets
        /// m_SubSQLAlias. Failures return false and are logged through m_Log when it is set.
        /// </summary>
        bool DatenQuelleVerbinden(string DatenQuellenName)
        {
            string SQL;

            // SYVELIO-Versionen: abweichende Datenquelle testen und, falls vorhanden, verwenden:
            //
            if (m_fgSYVELIO)
            {
                // In SYVELIO mode a source with the _SYVELIO suffix is preferred when such a row
                // exists. Example: a request for Daten uses Daten_SYVELIO if T_Daten_Quellen has
                // that name, and Daten otherwise.
                SQL = $"SELECT * FROM T_Daten_Quellen WHERE Name = '{SQLZeichenkette(DatenQuellenName + "_SYVELIO")}'";

                if (m_DBPara.SQLAbfrage(SQL))
                {
                    if (m_DBPara.Reader.Read())
                    {
                        DatenQuellenName += "_SYVELIO";
                    }
                }
            }


            string Provider = "";
            string VerbindungsString = "";
            string DBMS = "";
            string Datenquelle = "";
            string Anmeldename = "";
            string Kennwort = "";
            string SQLNachVerbindung = "";

            try
            {
                // Provider and data source rows are joined by provider name. If no row matches,
                // all the variables keep their empty initial values.
                SQL = $@"SELECT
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
                                        AND q.Name = '{SQLZeichenkette(DatenQuellenName)}'";

                if (!m_DBPara.SQLAbfrage(SQL))
                {
                    return false;
                }

                // Only the first matching row is used.
                if (m_DBPara.Reader.Read())
                {
                    Provider = m_DBPara.Reader["Provider"].ToString();
                    VerbindungsString = m_DBPara.Reader["VerbindungsString"].ToString();
                    DBMS = m_DBPara.Reader["DBMS"].ToString();
                    Datenquelle = m_DBPara.Reader["DatenQuelle"].ToString();
                    Anmeldename = m_DBPara.Reader["Anmeldename"].ToString();
                    Kennwort = m_DBPara.Reader["Kennwort"].ToString();
                    SQLNachVerbindung = m_DBPara.Reader["SQLNachVerbindung"].ToString();

                    // OleDB: ggf. JetProvider austauschen:
                    if (Regex.IsMatch(Provider, @"^System\.Data\.OleDb", RegexOptions.IgnoreCase))
                    {
                        // The ^JetProvider placeholder in OleDb connection strings is replaced by
                        // m_JetProvider. This is plain text replacement, so the caret is part of
                        // the placeholder and not a regex anchor.
                        VerbindungsString = VerbindungsString.Replace(@"^JetProvider", m_JetProvider);
                    }
                }
                m_DBPara.Reader.Close();

                // m_SubSQLAlias is reset on each call and filled only for Postgres and SQL Server,
                // so Jet and other DBMS leave it empty.
                m_SubSQLAlias = "";

                if (DBMS == "Jet")
                {
                    // A Jet file given without a directory is taken as relative to the folder of
                    // m_MDBParaPfad. Example: data.mdb with the parameter file in folder D becomes
                    // D\data.mdb.
                    if (Path.GetDirectoryName(Datenquelle) == "")
                    {
                        Datenquelle = Path.GetDirectoryName(m_MDBParaPfad) + "\\" + Datenquelle;
                    }
                }
                else
                {
                    if (DBMS == "Postgres")
                    {
                        m_SubSQLAlias = " as SubSQLAlias ";
                    }
                    else
                    {
                        if (DBMS == "SQL Server")
                        {
                            m_SubSQLAlias = " as SubSQLAlias ";
                        }
                    }
                }

                // An empty password is replaced by a fixed default before substitution, so the
                // ^Kennwort placeholder is never filled with an empty value.
                if (Kennwort == "")
                {
                    Kennwort = "Admin";
                }

                // The placeholders are filled in this order by plain text replacement, and the
                // values are inserted as they are, without quoting or escaping.
                VerbindungsString = VerbindungsString.Replace("^Datenquelle", Datenquelle);
                VerbindungsString = VerbindungsString.Replace("^Anmeldename", Anmeldename);
                VerbindungsString = VerbindungsString.Replace("^Kennwort", Kennwort);

                // For the source CVUDV, compared without regard to case, the filled template is
                // discarded and the parameter connection's own connection string is reused.
                if (DatenQuellenName.ToUpper() == "CVUDV")
                {
                    VerbindungsString = m_DBPara.VerbindungsString;
                }

                m_DB = new DBFactory();

                // Factory error output is turned off here, so a failed connect is reported through
                // the log entry below.
                m_DB.FehlerMeldungAusgeben = false;

                if (!m_DB.Verbinden(Provider, VerbindungsString))
                {
                    m_Log?.Eintrag(Log.Wichtigkeit.Fehler, $"Verbindung mit Datenquelle {DatenQuellenName} konnte nicht hergestellt werden");

                    return false;
                }

                // SQL "nach Verbindung" ausführen:
                //
                if (!string.IsNullOrEmpty(SQLNachVerbindung.Trim()))
                {
                    // Befehlstrennzeichen = #
                    //
                    string[] einzelneSQLs = Regex.Split(SQLNachVerbindung, @"^\s*#\s*$", RegexOptions.Multiline);

                    // Each part of the setup SQL runs in order, and the first failure stops the
                    // rest and returns false. The split happens only at lines that hold nothing
                    // but # and whitespace: "A", "#", "B" on three lines runs A and then B, while
                    // a # inside a line does not split.
                    foreach (string SQL2 in einzelneSQLs)
                    {
                        if (!m_DB.SQLAktion(SQL2))
                        {
                            m_Log?.Eintrag(Log.Wichtigkeit.Fehler, $"Fehler beim Ausführen des SQLs! SQL:\r\n\r\n{SQL2}\r\n");

                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The log entry holds the full exception text, including the stack trace.
                m_Log?.Eintrag(Log.Wichtigkeit.Fehler, $"Beim Verbinden mit der Datenquelle {DatenQuellenName} ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n{ex.ToString()}\r\n");

                return false;
            }

            return true;
        }
        /// <summary>
        /// Connects m_DBHist to the named history source and records its DBMS in m_DBMSHist. Errors
        /// are shown in a message window, while setup SQL failures are logged.
        /// </summary>
        bool DatenQuelleHistVerbinden(string DatenquelleHist)
        {
            string SQL;

            // SYVELIO-Versionen: abweichende Datenquelle testen und, falls vorhanden, verwenden:
            //
            if (m_fgSYVELIO)
            {
                SQL = $"SELECT * FROM T_Daten_Quellen WHERE Name = '{SQLZeichenkette(DatenquelleHist + "_SYVELIO")}'";

                if (m_DBPara.SQLAbfrage(SQL))
                {
                    if (m_DBPara.Reader.Read())
                    {
                        DatenquelleHist += "_SYVELIO";

                        m_DBPara.Reader.Close();
                    }
                }
            }

            // This check comes after the _SYVELIO substitution, so a request for "X" matches a stored
            // "X_SYVELIO".
            if (string.Compare(m_DatenquelleHist, DatenquelleHist, true) == 0)
            {
                return true;
            }

            // m_DBHist must not be null here, because Verbindung is read without a check. An open
            // connection is closed before the new source is looked up.
            if (m_DBHist.Verbindung != null && m_DBHist.Verbindung.State == System.Data.ConnectionState.Open)
            {
                m_DBHist.Schliessen();
            }

            string Provider = "";
            string VerbindungsString = "";
            string DBMS = "";
            string Datenquelle = "";
            string Anmeldename = "";
            string Kennwort = "";

            try
            {
                SQL = $"SELECT p.Provider, p.VerbindungsString, p.DBMS, q.Datenquelle, q.Anmeldename, q.Kennwort, q.SQLNachVerbindung FROM T_Daten_Provider p, T_Daten_Quellen q WHERE p.Name = q.Provider AND q.Name = '{SQLZeichenkette(DatenquelleHist)}'";

                if (!m_DBPara.SQLAbfrage(SQL))
                {
                    return false;
                }
                // This reader belongs to m_DBPara and is closed right after the first row is read.
                OleDbDataReader Reader = m_DBPara.Reader;

                string SQLNachVerbindung = "";

                if (Reader.Read())
                {
                    Provider = Reader["Provider"].ToString();
                    VerbindungsString = Reader["VerbindungsString"].ToString();
                    DBMS = Reader["DBMS"].ToString();
                    Datenquelle = Reader["DatenQuelle"].ToString();
                    Anmeldename = Reader["Anmeldename"].ToString();
                    Kennwort = Reader["Kennwort"].ToString();
                    SQLNachVerbindung = Reader["SQLNachVerbindung"].ToString();


                    // OleDB: ggf. JetProvider austauschen:
                    if (Regex.IsMatch(Provider, @"^System\.Data\.OleDb", RegexOptions.IgnoreCase))
                    {
                        VerbindungsString = VerbindungsString.Replace(@"^JetProvider", m_JetProvider);
                    }
                }
                Reader.Close();

                m_SubSQLAlias = "";

                // The DBMS text maps to m_DBMSHist: Jet, Postgres, SQLite and SQL Server by name,
                // and any other value, including an empty one, to Oracle. The alias clause uses
                // "as" for Postgres and SQL Server, has no "as" for Oracle, and stays empty for
                // Jet and SQLite.
                if (DBMS == "Jet")
                {
                    m_DBMSHist = syneVo.DBMS.Jet;

                    if (Path.GetDirectoryName(Datenquelle) == "")
                    {
                        Datenquelle = Path.GetDirectoryName(m_MDBParaPfad) + "\\" + Datenquelle;
                    }

                    // For the source RECHTE, compared without regard to case, m_Datenquelle also
                    // takes the resolved Jet file path.
                    if (DatenquelleHist.ToUpper() == "RECHTE")
                    {
                        m_Datenquelle = Datenquelle;
                    }
                }
                else
                {
                    if (DBMS == "Postgres")
                    {
                        m_DBMSHist = syneVo.DBMS.Postgres;

                        m_SubSQLAlias = " as SubSQLAlias ";
                    }
                    else if (DBMS == "SQLite")
                    {
                        m_DBMSHist = syneVo.DBMS.SQLite;
                    }
                    else
                    {
                        if (DBMS == "SQL Server")
                        {
                            m_DBMSHist = syneVo.DBMS.SQLServer;

                            m_SubSQLAlias = " as SubSQLAlias ";
                        }
                        else
                        {
                            m_DBMSHist = syneVo.DBMS.Oracle;

                            m_SubSQLAlias = " SubSQLAlias ";
                        }
                    }
                }

                if (Kennwort == "")
                {
                    Kennwort = "Admin";
                }

                VerbindungsString = VerbindungsString.Replace("^Datenquelle", Datenquelle);
                VerbindungsString = VerbindungsString.Replace("^Anmeldename", Anmeldename);
                VerbindungsString = VerbindungsString.Replace("^Kennwort", Kennwort);

                // Three name cases override the filled template. CVUDV reuses the parameter
                // connection's string. CVUDV_KUNDE, RECHTE or any name containing
                // CYRARIA_PARAMETER get a string built by
                // syneVo.Program.GibVerbindungsStringParameterMdb for a parameter .mdb.
                if (DatenquelleHist.ToUpper() == "CVUDV")
                {
                    VerbindungsString = m_DBPara.VerbindungsString;
                }
                else if (DatenquelleHist.ToUpper() == "CVUDV_KUNDE" || DatenquelleHist.ToUpper() == "RECHTE" || DatenquelleHist.ToUpper().Contains("CYRARIA_PARAMETER"))
                {
                    // An existing file path is used as it stands. Otherwise Datenquelle is
                    // combined with the folder of m_MDBParaPfad before the string is built.
                    if (File.Exists(Datenquelle))
                    {
                        VerbindungsString = syneVo.Program.GibVerbindungsStringParameterMdb(syneVo.Program.ProgPfad, Datenquelle);
                    }
                    else
                    {
                        VerbindungsString = syneVo.Program.GibVerbindungsStringParameterMdb(syneVo.Program.ProgPfad, Path.Combine(Path.GetDirectoryName(m_MDBParaPfad), Datenquelle));
                    }
                }

                // A new factory replaces m_DBHist, and FehlerMeldungAusgeben is not changed here.
                m_DBHist = new DBFactory();

                if (!m_DBHist.Verbinden(Provider, VerbindungsString))
                {
                    // A failed connect returns false without a log entry and leaves
                    // m_DatenquelleHist unchanged.
                    return false;
                }

                // SQL "nach Verbindung" ausführen:
                //
                if (!string.IsNullOrEmpty(SQLNachVerbindung.Trim()))
                {
                    // Befehlstrennzeichen = #
                    //
                    string[] einzelneSQLs = Regex.Split(SQLNachVerbindung, @"^\s*#\s*$", RegexOptions.Multiline);

                    // The setup SQL is split and run the same way as in DatenQuelleVerbinden, but
                    // on m_DBHist.
                    foreach (string SQL2 in einzelneSQLs)
                    {
                        if (!m_DBHist.SQLAktion(SQL2))
                        {
                            m_Log?.Eintrag(Log.Wichtigkeit.Fehler, $"Fehler beim Ausführen des SQLs! SQL:\r\n\r\n{SQL2}\r\n");

                            return false;
                        }
                    }
                }

                // The name is stored only after the connection and its setup SQL succeeded, so
                // a failed attempt is retried on the next call with the same name.
                m_DatenquelleHist = DatenquelleHist;
            }
            catch (Exception ex)
            {
                // Exceptions are shown in a message window here, where DatenQuelleVerbinden writes
                // them to the log.
                MeldungsFenster.Zeigen(ex);

                return false;
            }

            return true;
        }
        /// <summary>
        /// Runs each non-blank statement of m_SQLs on m_DB, in list order, inside one transaction.
        /// The first failure aborts the transaction, logs the failing SQL and returns false, so
        /// none of the batch is committed. Whitespace-only entries are skipped, so an empty list
        /// begins and commits an empty transaction.
        /// </summary>
        bool SQLsAusfuehren()
        {
            m_DB.TransaktionBeginnen();

            foreach (string SQL in m_SQLs)
            {
                if (!string.IsNullOrWhiteSpace(SQL))
                {
                    if (!m_DB.SQLAktion(SQL))
                    {
                        m_DB.TransaktionAbbrechen();

                        m_Log?.Eintrag(Log.Wichtigkeit.Fehler, $"SQL konnte nicht ausgeführt werden!\r\n\r\nSQL:\r\n\r\n{SQL}");

                        return false;
                    }
                }
            }

            m_DB.TransaktionBeenden();

            return true;
        }
        /// <summary>
        /// Works like SQLsAusfuehren but sends the same m_SQLs list to m_DBHist, which
        /// DatenQuelleHistVerbinden must have connected first.
        /// </summary>
        bool SQLsHistAusfuehren()
        {
            m_DBHist.TransaktionBeginnen();

            foreach (string SQL in m_SQLs)
            {
                if (!string.IsNullOrWhiteSpace(SQL))
                {
                    if (!m_DBHist.SQLAktion(SQL))
                    {
                        m_DBHist.TransaktionAbbrechen();

                        m_Log?.Eintrag(Log.Wichtigkeit.Fehler, $"SQL konnte nicht ausgeführt werden!\r\n\r\nSQL:\r\n\r\n{SQL}");

                        return false;
                    }
                }
            }

            m_DBHist.TransaktionBeenden();

            return true;
        }
        // Kommt die Prozedur aus einem CyraRia-Modul, sind beide ToolStrip-Parameter gesetzt und es wird der ProgressBar aus dem CyraRia-MainForm angesprochen.
        //
        // Kommt die Prozedur aus einem anderen Modul, sind beide ToolStrip-Parameter null und es wird der Progressbar im SimpleForm angesprochen.
        //

        void FortschrittInit(int anzahlSchritte)
        {
            // Each bar that is set is reset to the range 0..anzahlSchritte and shown, and the two
            // bars are handled independently. Callers should make at most anzahlSchritte
            // FortschrittSetzen calls, because each call raises Value by one and a progress bar
            // rejects a Value above Maximum.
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
        /// Shows Text in whichever labels are set, processes pending window messages so the text
        /// repaints during a long loop, and then advances each set bar by one. Example: after
        /// FortschrittInit(3), the third call fills the bars.
        /// </summary>
        void FortschrittSetzen(string Text)
        {
            if (EinTabellenLabel != null)
            {
                EinTabellenLabel.Text = Text;
            }

            if (EinToolStripLabel != null)
            {
                EinToolStripLabel.Text = Text;
            }

            // Application.DoEvents runs queued window messages, including user input, before the
            // bars advance, so event handlers can run in the middle of the caller's work.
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
        /// Returns the index of the first column whose header text or data property name equals
        /// SpaltenName or its UDV translation. An empty name, or no match, gives -1. Columns are
        /// walked in collection order, so an earlier column that matches by property name wins over
        /// a later one that matches by header.
        /// </summary>
        int SpaltenIndex(DataGridView dgv, string SpaltenName, bool fgFlrMdg)
        {
            if (string.IsNullOrEmpty(SpaltenName))
            {
                return -1;
            }

            int Index = -1;

            foreach (DataGridViewColumn dgvc in dgv.Columns)
            {
                // The whole text must equal the name or its translation, ignoring case; regex
                // characters in the name are taken literally. Example: "Id" does not match a column
                // headed "TabellenId".
                if (Regex.IsMatch(dgvc.HeaderText, "^" + Regex.Escape(SpaltenName) + "$|^" + Regex.Escape(m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName)) + "$", RegexOptions.IgnoreCase))
                {
                    Index = dgvc.Index;
                    break;
                }
                if (Regex.IsMatch(dgvc.DataPropertyName, "^" + Regex.Escape(SpaltenName) + "$|^" + Regex.Escape(m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName)) + "$", RegexOptions.IgnoreCase))
                {
                    Index = dgvc.Index;
                    break;
                }
            }
            if (Index == -1)
            {
                if (fgFlrMdg)
                {
                    // Both the message template and the column name are translated before
                    // formatting, and the message appears only when fgFlrMdg is set.
                    MeldungsFenster.Zeigen(string.Format(m_FormHaupt.m_Dol.Ueb("UDV", "kann Spalte '{0}' nicht finden!"), m_FormHaupt.m_Dol.Ueb("UDV", SpaltenName)));
                }
                return -1;
            }

            return Index;
        }

        // ----------------------------------------------------------------        

        public class HierarchieDaten
        {
            public string m_Name;
            public string m_FeldName;
            public string m_FeldAlias;
            public string m_SQL;
            public string m_ReferenzFeld;
            public List<string> m_AuswahlFelder;
            public List<FormHaupt.DatensatzHist> m_HierarchieWerte;
            /// <summary>
            /// All strings start empty except m_FeldAlias, which stays null. Both lists start
            /// empty, so callers can add items without null checks.
            /// </summary>
            public HierarchieDaten()
            {
                m_Name = "";
                m_FeldName = "";
                m_SQL = "";
                m_ReferenzFeld = "";

                m_AuswahlFelder = new List<string>();
                m_HierarchieWerte = new List<FormHaupt.DatensatzHist>();
            }
        }
        /// <summary>
        /// Plain holder whose fields all start null, because the constructor sets nothing.
        /// </summary>
        public class ArchivStrukturdaten
        {
            public string m_UDVTabelle;
            public string m_SchluesselFeld;
            public string m_Datenquelle;
            public string m_DBTabelle;
            public string m_Id;
            public string m_Bezeichner;
            public ArchivStrukturdaten()
            {
            }
        }
        /// <summary>
        /// Holds one snapshot entry together with its per-field values in m_Felddaten, and its bool
        /// flags start false.
        /// </summary>
        public class SchnappschussDaten
        {
            public string m_Id_guid;
            public string m_Datenquelle;
            public string m_Tabelle;
            public string m_UDVTabId;
            public string m_DatensatzId;
            public string m_DatensatzBezeichner;
            public string m_Feld;
            public string m_FeldAlias;
            public string m_Schluessel;
            public string m_Wert;

            public string m_Aktion;
            public string m_Art;
            public string m_Datum;
            public string m_Uhrzeit;
            public string m_Benutzer;
            public string m_IdTransaktion;
            public int m_NrTransaktion;
            public string m_Bemerkungen;
            public string m_Bezeichner;
            public bool m_fgWertAenderung;
            public bool m_fgAuswahlHierarchie;
            public bool m_fgReferenzHierarchie;
            public bool m_fgEingefuegterDatensatz;
            public bool m_fgGeloeschterDatensatz;
            public bool m_fgArchivierteDaten;

            public SchnappschussDaten()
            {
                // Every string starts empty rather than null, so the fields can be concatenated or
                // compared without null checks.
                m_Id_guid = ""; 
                m_Datenquelle = ""; 
                m_Tabelle = ""; 
                m_UDVTabId = ""; 
                m_DatensatzId = ""; 
                m_DatensatzBezeichner = ""; 
                m_Feld = ""; 
                m_FeldAlias = ""; 
                m_Schluessel = ""; 
                m_Wert = "";
                
                m_Aktion = ""; 
                m_Art = ""; 
                m_Datum = ""; 
                m_Uhrzeit = ""; 
                m_Benutzer = ""; 
                m_IdTransaktion = ""; 
                m_NrTransaktion = 0; 
                m_Bemerkungen = ""; 
                m_Bezeichner = "";

                // m_Felddaten is declared below the constructor but created in it, so each
                // instance starts with its own empty list.
                m_Felddaten = new List<SchnappschussFelddaten>();
            }

            public List<SchnappschussFelddaten> m_Felddaten;
        }

        // ----------------------------------------------------------------        

        public class SchnappschussFelddaten
        {
            public string m_Id_guid;
            public string m_Feld;
            public string m_FeldAlias;
            public string m_FeldGruppe;
            public int m_FeldIndex;
            public string m_Wert;

            public SchnappschussFelddaten()
            {
                // Every string starts empty and m_FeldIndex starts at 0, so unset values read as
                // empty rather than null.
                m_Id_guid = ""; 
                m_Feld = ""; 
                m_FeldAlias = ""; 
                m_FeldGruppe = ""; 
                m_FeldIndex = 0; 
                m_Wert = "";
            }
        }

        // ----------------------------------------------------------------

        public class Archivwert
        {
            /// <summary>
            /// Both fields start null, because no constructor sets them.
            /// </summary>
            public string m_FeldName;
            public string m_SQLWert;
        }

        // ----------------------------------------------------------------

        bool VerbindungenSchliessen()
        {
            // Closes each of the four connection fields that is not null, in the order main,
            // parameter, history, reference, and always returns true. The field objects stay
            // assigned after closing.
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

    }
}
