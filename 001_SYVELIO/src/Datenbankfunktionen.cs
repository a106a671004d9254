/*
 * Wraps Access .mdb files over OLE DB, SQLite, Oracle and PostgreSQL behind classes that share
 * DBAllg's per-name result caches. Each Abfrage method runs a query, loads the rows into a
 * DataTable, converts them with DictAusTable into a key → (column → text) dictionary and stores
 * both forms under the caller's name. The usual start-up path first reads connection parameters
 * from a configuration database (mdb or SQLite) with UDVScriptZumHolenDesDBVerbindungsstrings and
 * HoleVerbindungsstring and fills in the placeholders. It then opens an Orcl or postgres
 * connection with the resulting string. Most failures are logged in the inherited message lists
 * and the _status flag instead of being thrown, so callers check Status or the return value after
 * each call.
 */
using Oracle.ManagedDataAccess.Client;
using StringVerschluesselung;
using System;
using System.IO;
using System.Reflection;
using System.Data;
using System.Text;
using System.Data.OleDb;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using static SYVELIO.Datenbankfunktionen.DBAllg;
using System.Configuration;
using System.Data.SQLite;

namespace SYVELIO
{
    /// <summary>
    /// Sammlung von Funktionen rund um Datenbankdienste.
    /// 
    /// das sind: Klassen:
    /// SpalteWert
    /// Allg
    /// DBAllg
    /// SQLeicht:DBAllg
    /// mdb:DBAllg
    /// DokuVerwg:mdb
    /// OracleFeld
    /// Orcl:DBAllg
    /// postgres:DBAllg
    /// Tabellenklasse
    /// 
    /// </summary>
    public class Datenbankfunktionen
    {
        /// <summary>
        /// liefert den Verbindungsstring mit unkenntlich gemachtem Kennwort (für Meldungen und Protokolle)
        /// </summary>
        private static string OhneKennwort(string verbindungsstring)
        {
            // A null string comes back as null, so callers can log a missing connection string
            // without checking it first.
            if (verbindungsstring == null)
            {
                return null;
            }
            // The match ignores case and replaces everything after password= or pwd= up to the
            // next semicolon, keeping the key as written. Example: "User Id=a;Password=geheim;Data
            // Source=x" becomes "User Id=a;Password=****;Data Source=x". A string without such a
            // key comes back unchanged.
            return Regex.Replace(verbindungsstring, @"(?i)(password|pwd)\s*=[^;]*", "$1=****");
        }

        #region // Klasse SpalteWert
        /// <summary>
        /// Mutable pair of a column name and its value, both kept as strings without any check, so
        /// either may be null or empty.
        /// </summary>
        public class SpalteWert
        {
            private string _spalte;
            private string _wert;

            public SpalteWert(string spalte, string wert)
            {
                this._spalte = spalte;
                this._wert = wert;
            }
            public string Spalte
            {
                get
                {
                    return this._spalte;
                }
                set
                {
                    this._spalte = value;
                }
            }


            public string Wert
            {
                get
                {
                    return this._wert;
                }
                set
                {
                    this._wert = value;
                }
            }
        }
        #endregion

        #region // Klasse Allg

        /// <summary>
        /// Static helpers that choose the database password of the configuration mdb and open an
        /// OLE DB connection to an .mdb file.
        /// </summary>
        public class Allg
        {
            #region #### cvUDV - Passworskram

            /// <summary>
            /// Returns the decrypted password when the upper-cased customer name contains one of
            /// the listed fragments, otherwise null. Matching uses Contains, so any longer name
            /// that merely includes a fragment also gets the password. A null Kunde throws at
            /// ToUpper. Prüfeexistenz maps a null result to an empty string through NVL, while
            /// DokuVerwg passes it on as is.
            /// </summary>
            public static string GibPasswortcvUDVMdb(string Kunde)
            {
                string uKunde = Kunde.ToUpper();
                if (uKunde.Contains("SLOVAKIA") ||
                    uKunde.Contains("INN") ||
                    uKunde.Contains("UBA") ||
                    uKunde.Contains("BW") ||
                    uKunde.Contains("MORE") ||
                    uKunde.Contains("NIDDA") ||
                    uKunde.Contains("PASSAUNA") ||
                    uKunde.Contains("GDTS") ||
                    (uKunde.Contains("MORE_BW")) ||
                    (uKunde.Contains("TETHYS")) ||
                    (uKunde == "LORBEVEL") && (Allgemein.SindWirBeiSYVELIO()))
                {
                    return StringVerschluesselung.TripleDes.Decrypt("<ENCRYPTED_MDB_PASSWORD>");
                }
                return null;
            }

            /// <summary>
            /// Builds a Jet OLE DB connection string from the provider text, the file path in
            /// single quotes, the user and the database password, then opens and returns the
            /// connection. An empty or null Kennwort selects the first format, which writes a fixed
            /// literal as the database password. StilleAbfrage is only passed on to the message
            /// window that appears when opening fails.
            /// </summary>
            public static OleDbConnection dbVerbindeMitMdb(string mdbDatenquelle, string User, string Kennwort, bool StilleAbfrage)
            {
                OleDbConnection con = new OleDbConnection();
                string Provider = "Provider=Microsoft.Jet.OLEDB.4.0";
                // The provider part of the connection string is whatever
                // OleDbDienste.GibJetOleDbProvider writes into the out parameter.
                OleDbDienste.GibJetOleDbProvider(out Provider);
                string ConString = "";
                if (Allgemein.NVL(Kennwort, "") == "")
                {
                    ConString = string.Format("{0};Data Source='{1}'; User Id ={2};Jet OLEDB:Database Password=XXXX", Provider, mdbDatenquelle, User);
                }
                else
                {
                    ConString = string.Format("{0};Data Source='{1}'; User Id ={2};Jet OLEDB:Database Password={3}", Provider, mdbDatenquelle, User, Kennwort);
                }
                // The connection string is assigned before the try, so the catch below can show it
                // in the message.
                con.ConnectionString = ConString;

                try
                {
                    con.Open();
                    return con;
                }
                catch (Exception ex)
                {
                    // The connection string is passed through OhneKennwort, so the message shows
                    // **** instead of the password.
                    MeldungsFenster.Zeigen("\n1. Fehler beim Öffnen von Datenquelle " + OhneKennwort(con.ConnectionString) + ":\n " + ex.Message + "!!", StilleAbfrage);
                    con.Open();
                    return con;
                }
            }
            #endregion
        }
        #endregion

        #region // Klasse DBAllg

        /// <summary>
        /// Common base of the database wrappers. It holds three caches keyed by query name (raw
        /// table, field definitions, dictionary form) plus shared helpers. Each subclass
        /// constructor must create the caches itself. Orcl and postgres create only _abfragen and
        /// _abfragenalsdict, so FeldAbfragen stays null for those two.
        /// </summary>
        public class DBAllg : Protokollierung
        {
            /// <summary>
            /// Query name → DataTable loaded by a successful Abfrage. Callers that use temporary
            /// names remove the entry themselves so that the name can be used again.
            /// </summary>
            protected Dictionary<string, DataTable> _abfragen;
            /// <summary>
            /// Result name → (Oracle field name → OracleFeld), filled by mdb.UDVFeldAbfrage.
            /// </summary>
            protected Dictionary<string, System.Collections.Generic.Dictionary<string, OracleFeld>> _feldabfragen;
            /// <summary>
            /// Query name → (primary key text → (column name → cell text)), built by DictAusTable
            /// and filled alongside _abfragen.
            /// </summary>
            protected Dictionary<string, System.Collections.Generic.Dictionary<string, Dictionary<string, string>>> _abfragenalsdict;

            public Dictionary<string, DataTable> Abfragen
            {
                get { return _abfragen; }
            }

            public Dictionary<string, System.Collections.Generic.Dictionary<string, OracleFeld>> FeldAbfragen
            {
                get { return _feldabfragen; }

            }

            public Dictionary<string, System.Collections.Generic.Dictionary<string, Dictionary<string, string>>> AbfragenDict
            {
                get { return _abfragenalsdict; }
            }
            /// <summary>
            /// Maps a logical data-source name to the Name key looked up in the configuration
            /// table. When the Allgemein environment check is true, a name equal to POSTGRES in any
            /// case gets one suffix and any other name gets ".NET" plus that suffix. Otherwise
            /// POSTGRES stays unchanged and other names get ".NET". Example without the check:
            /// "Orcl1" → "Orcl1.NET", "postgres" → "postgres". A null name throws at ToUpper.
            /// </summary>
            public static string Datenquellenname_SYVELIO_oder_Kunde(string Datenquelle)
            {
            
                if (Allgemein.SindWirBeiSYVELIO())
                {
                    if (Datenquelle.ToUpper() == "POSTGRES")
                    {
                        return Datenquelle + "_SYVELIO";
                    }
                    else
                    {
                        return Datenquelle + ".NET_SYVELIO"; ;
                    }
                }
                else
                {
                    if (Datenquelle.ToUpper() == "POSTGRES")
                    {
                        return Datenquelle;
                    }
                    else
                    {
                        return Datenquelle + ".NET";
                    }
                       
                }
            }
            /// <summary>
            /// WISSEN: Nach Abarbeiten dieser Routine sind alle Inhalte des Ergebnisdatatable in einem 
            /// Dictionary verfügbar: Schlüssel ist der Wert der Primärschlüsselspalte,
            /// Wert ist ein Dictionary Spaltenname -> Inhalt der Zeile.
            /// </summary>
            public Dictionary<string, Dictionary<string, string>> DictAusTable(DataTable Tabelle, string NamePrimärschlüsselspalte)
            {
                // The outer dictionary is keyed by the text of the primary key column. Each inner
                // dictionary holds every column of one row as ToString() text, so DBNull becomes
                // an empty string and numbers or dates are formatted with the current culture.
                System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>>
                    AbfrageOut = new Dictionary<string, Dictionary<string, string>>();

                Dictionary<string, string> Zeile;
                // Set once any row fails to go in, so the two error messages are written once
                // after the loop instead of once per row.
                string Gemerkt = "";

                foreach (DataRow row in Tabelle.Rows)
                {
                    Zeile = new Dictionary<string, string>();
                    foreach (DataColumn feldname in Tabelle.Columns)
                    {
                        // Column names come from the table itself, so they are unique and the
                        // inner Add cannot collide.
                        Zeile.Add(feldname.ColumnName, (row[feldname.ColumnName]).ToString());
                    }

                    try
                    {
                        // Add throws on a duplicate key, and the row indexer throws when the key
                        // column does not exist; both land in the catch and skip only that row.
                        // Example: keys A, B, A → the result holds A from the first row and B, and
                        // _status becomes false. A missing key column drops every row and returns
                        // an empty dictionary.
                        AbfrageOut.Add(row[NamePrimärschlüsselspalte].ToString(), Zeile);
                    }
                    catch (Exception)
                    {
                        Gemerkt = "XXX";
                    }
                }

                // The partial dictionary is still returned, but _status is cleared. Orcl.Abfrage
                // and postgres.Abfrage set _status back to true after this call; the mdb and
                // SQLite versions do not.
                if (Gemerkt != "")
                {
                    Meldungsliste.Add(new Protokollierung.Ereignis(true, Tabelle?.ToString() + ": Korrekte Definition für 'NamePrimärschlüsselspalte'? -> " + NamePrimärschlüsselspalte, false, true, 3));

                    Meldungsliste.Add(new Protokollierung.Ereignis(true, "Lesen/Umwandlung der Tabelle " + Tabelle?.ToString() + " gescheitert", true, false, 1));

                    _status = false;

                }
                return AbfrageOut;
            }

            /// <summary>
            /// Builds the SELECT for one configuration row: data source, login name, password and
            /// provider from T_Daten_Quellen, plus the provider's connection-string template from
            /// T_Daten_Provider through a LEFT JOIN on the provider name. For "SQLite" both table
            /// names are written in brackets as [_UDV:T_Daten_Quellen] and [_UDV:T_Daten_Provider];
            /// any other value keeps the plain names. Single quotes in the name are doubled, so
            /// ab'c is written as 'ab''c'.
            /// </summary>
            public static string UDVScriptZumHolenDesDBVerbindungsstrings(string _dbTypOderSchema, string Jet_oder_SQLite)
            {
                string Q = "T_Daten_Quellen";
                string P = "T_Daten_Provider";
                if (Jet_oder_SQLite == "SQLite")
                {
                    Q = "[_UDV:" + Q + "]";
                    P = "[_UDV:" + P + "]";
                }
                return
                      $@" SELECT q.Datenquelle, q.Anmeldename, q.Kennwort, q.Provider, p.Verbindungsstring, q.Name "
                    + $@" FROM {Q} q "
                    + $@" LEFT JOIN {P} p "
                    + $@" ON q.Provider = p.Name "
                    + $@" WHERE q.Name = '{_dbTypOderSchema?.Replace("'", "''")}'";
            }

            /// <summary>
            /// Resolves the key of a reference field to its text. RefSQL must return columns
            /// SCHLUESSEL and WERT. It is wrapped in an outer filter on the key, run through the
            /// given Orcl under a per-field name, and WERT is read from the dictionary result. An
            /// empty or null Schluessel returns "" without any query. A failure shows a message,
            /// appends the error to _ausstatus and returns null.
            /// </summary>
            public string dbLöseReferenzFeldAuf(string NameAbfrage, string RefSQL, string OracleFeldName, string Schluessel,
                                                    Orcl orcl, string MutterIdKlausel, string MutterId)
            {

                // An empty query name only triggers the message. The method goes on and builds its
                // cache key from the empty name.
                if (Allgemein.NVL(NameAbfrage, "") == "")
                {
                    MeldungsFenster.Zeigen("Der Name der Abfrage des Feldes " + OracleFeldName + " ist leer!\r\n" + OracleFeldName + "\r\n" + RefSQL, _stilleAbfrage);
                }
                string wert = "";

                if (!(Schluessel == "" || Schluessel == null))
                {
                    try
                    {
                        // Example: RefSQL "SELECT ID SCHLUESSEL, TXT WERT FROM T" with key 7
                        // becomes SELECT SCHLUESSEL, WERT FROM (SELECT ID SCHLUESSEL, TXT WERT
                        // FROM T) WHERE SCHLUESSEL = '7'.
                        RefSQL = "SELECT SCHLUESSEL, WERT FROM (" + RefSQL + ") WHERE SCHLUESSEL = '" + Schluessel.Replace("'", "''") + "'";
                        // ^MutterIdKlausel must be replaced before ^MutterId, because ^MutterId is
                        // a prefix of it and would otherwise cut the longer token apart. Missing
                        // values are replaced by warning text, which then usually makes the SQL
                        // fail and reach the catch.
                        RefSQL = RefSQL.Replace("^MutterIdKlausel", Allgemein.NVL(MutterIdKlausel, "hier fehlt die MutterIdKlausel"));
                        RefSQL = RefSQL.Replace("^MutterId", Allgemein.NVL(MutterId, "hier fehlt die MutterId"));
                        orcl.Abfrage(NameAbfrage + " > Referenzfeld: " + OracleFeldName, RefSQL, "SCHLUESSEL");
                        // The lookup needs the key text exactly as the query returns it in
                        // SCHLUESSEL. A different spelling, or a failed Abfrage that stored
                        // nothing, throws KeyNotFoundException into the catch.
                        wert = orcl._abfragenalsdict[NameAbfrage + " > Referenzfeld: " + OracleFeldName][Schluessel.ToString()]["WERT"];
                        _ausstatus.Append(orcl.Ausstatus);
                        return wert;
                    }
                    catch (Exception eee)
                    {
                        MeldungsFenster.Zeigen("Referenzfeld konnte nicht dereferenziert werden!!\nTabelle: " + NameAbfrage + "\nSpalte: " + OracleFeldName + "\n" + RefSQL + "\n" + eee, _stilleAbfrage);
                        _ausstatus.Append("FEHLER\r\ndbHoleReferenzFeldWertAusOracle_NEU\r\nReferenzfeld konnte nicht dereferenziert werden!!\nTabelle: " + NameAbfrage + "\nSpalte: " + OracleFeldName + "\n" + RefSQL + "\n" + eee);
                        return null;
                    }
                    finally
                    {
                        // The finally block also runs after the return in the try, so orcl's
                        // caches never keep the per-field name and the same field can be resolved
                        // again. Remove on a missing key does nothing.
                        orcl._abfragen.Remove(NameAbfrage + " > Referenzfeld: " + OracleFeldName);
                        orcl._abfragenalsdict.Remove(NameAbfrage + " > Referenzfeld: " + OracleFeldName);
                    }
                }
                return wert;
            }



            #region neu 22.10.23

            /// <summary>
            /// Start-up sequence: check that the mdb opened, read the Oracle connection string for
            /// Kundensachinfo from it, then open an Orcl with that string. If Status is false after
            /// any of the three steps, the collected messages are copied into the overall log, the
            /// log is written, the abort message is shown and the process ends through
            /// Environment.Exit(0). On success the messages are appended and the open Orcl is
            /// returned.
            /// </summary>
            public static Orcl MDBundORCLVerbindenUndPrüfenGgfExit(mdb MDB, string Kundensachinfo, Protokollierung gesamtprotokoll, bool stilleAbfragen)
            {

                if (!MDB.Status)
                {
                    gesamtprotokoll.Meldungsliste.AddRange(MDB.Meldungsliste);
                    gesamtprotokoll.Schreibe();
                    MeldungsFenster.Zeigen(gesamtprotokoll.AbschlussmeldungenBeiAbbruch(), stilleAbfragen);
                    System.Environment.Exit(0);
                }
                // HoleVerbindungsstring maps Kundensachinfo through
                // Datenquellenname_SYVELIO_oder_Kunde itself, so the caller passes the plain name.
                string VerbindungsstringOracle = MDB.HoleVerbindungsstring(Kundensachinfo);

                if (!MDB.Status)
                {
                    gesamtprotokoll.Meldungsliste.AddRange(MDB.Meldungsliste);
                    gesamtprotokoll.Schreibe();
                    MeldungsFenster.Zeigen(gesamtprotokoll.AbschlussmeldungenBeiAbbruch(), stilleAbfragen);
                    System.Environment.Exit(0);
                }
                // The mdb messages are appended here only on the success path; each failure branch
                // above copies them itself before exiting.
                gesamtprotokoll.Meldungsliste.AddRange(MDB.Meldungsliste);

                Orcl orcl = new Orcl(VerbindungsstringOracle);
                if (!orcl.Status)
                {
                    gesamtprotokoll.Meldungsliste.AddRange(orcl.Meldungsliste);
                    gesamtprotokoll.Schreibe();
                    MeldungsFenster.Zeigen(gesamtprotokoll.AbschlussmeldungenBeiAbbruch(), stilleAbfragen);
                    System.Environment.Exit(0);
                }
                gesamtprotokoll.Meldungsliste.AddRange(orcl.Meldungsliste);

                return orcl;

            }

            #endregion
        }

        #endregion

        #region // Klasse SQLeicht - SQLite-Verbindung

        /// <summary>
        /// SQLite version of the configuration store. The constructor opens a .db3 file, and
        /// Abfrage and HoleVerbindungsstring work like the mdb versions but use the bracketed table
        /// names.
        /// </summary>
        public class SQLeicht : DBAllg
        {
            private SQLiteConnection _connSQLite;

            public SQLeicht(System.IO.FileInfo sqlitedb3_Pfad)
            {

                // Status starts true and is cleared by any later step that fails. The remaining
                // steps still run and add their messages.
                this._status = true;

                try
                {
                    _connSQLite = new SQLiteConnection();
                }
                catch (Exception ex)
                {
                    this._status = false;
                    _ereignisliste.Add(new Protokollierung.Ereignis(true, ex.Message, false, true, 1));
                    MeldungsFenster.Zeigen(ex);
                }
                // The caches are created even when constructing the connection object failed, so
                // they exist for later calls.
                _ausstatus = new StringBuilder("");
                _abfragen = new Dictionary<string, DataTable>();
                _feldabfragen = new Dictionary<string, Dictionary<string, OracleFeld>>();
                _abfragenalsdict = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();

                _ereignisliste.Add(new Protokollierung.Ereignis(false, "SQLite-db3 wird geöffnet", false, true, 0));
                _ereignisliste.Add(new Protokollierung.Ereignis(false, sqlitedb3_Pfad.ToString(), false, true, 1));

                // A missing file clears _status here, so the else branch further down logs the
                // failed connection and calls Schliessen.
                if (!sqlitedb3_Pfad.Exists)
                {
                    this._status = false;
                    _ereignisliste.Add(new Protokollierung.Ereignis(true, "SQLite-db3 existiert nicht.", true, true, 1));
                    _ereignisliste.Add(new Protokollierung.Ereignis(true, sqlitedb3_Pfad.ToString(), true, false, 1));
                }

                if (_status)
                {
                    // FullName turns a relative path into an absolute one based on the current
                    // directory. Version=3 selects the SQLite 3 file format.
                    _connSQLite.ConnectionString = "Data Source=" + sqlitedb3_Pfad.FullName + ";Version=3;";
                    try
                    {
                        // Closing a connection that was never opened is tolerated. The empty catch
                        // keeps the constructor going if Close throws.
                        _connSQLite.Close();
                    }
                    catch
                    {

                    }


                    try
                    {
                        _connSQLite.Open();
                        _ereignisliste.Add(new Protokollierung.Ereignis(false, "Verbindung zur SQLite-db3 wurde geöffnet", false, true, 1));
                        this._status = true;

                    }
                    catch
                    {
                        _ereignisliste.Add(new Protokollierung.Ereignis(true, "SQLite-db3-Verbindung konnte nicht hergestellt werden.", true, true, 1));
                        _ereignisliste.Add(new Protokollierung.Ereignis(true, sqlitedb3_Pfad.ToString(), false, true, 2));

                        this._status = false;
                        // Schliessen also disposes the connection object, which stays in
                        // _connSQLite.
                        Schliessen();
                    }
                }
                else
                {                  
                    _ereignisliste.Add(new Protokollierung.Ereignis(true, "SQLite-db3-Verbindung konnte nicht hergestellt werden.", true, true, 1));
                    _ereignisliste.Add(new Protokollierung.Ereignis(true, sqlitedb3_Pfad.ToString(), false, true, 2));
                    this._status = false;
                    Schliessen();
                }
                               
            }
            public SQLiteConnection connSQLite
            {
                get { return _connSQLite; }
            }
            /// <summary>
            /// Runs db3sql, copies the reader's column names into a new DataTable, loads the rows
            /// and converts them with DictAusTable. Both forms are stored under Name. Empty SQL,
            /// zero keyed rows and any exception clear _status and return false. This method never
            /// sets _status back to true, so a false left by an earlier call remains visible.
            /// </summary>
            public bool Abfrage(string Name, string db3sql, string NamePrimärschlüsselspalte)
            {

                _ereignisliste.Add(new Protokollierung.Ereignis(false, "Abfrage " + Name + " aus SQLite-db3 wird ausgeführt", false, true, 1));

                if ((Allgemein.NVL(db3sql, "") == ""))
                {
                    _ereignisliste.Add(new Protokollierung.Ereignis(true, "SQLite-Script war leer!", true, false, 0));
                    _ereignisliste.Add(new Protokollierung.Ereignis(true, "SQLite-Script zu Abfrage '" + Name + "' ist leer!", false, true, 2));
                    this._status = false;
                    return this._status;
                }

                SQLiteDataReader rdr = null;

                try
                {
                    // #### Verbindung prüfen
                    if (_connSQLite.State == ConnectionState.Closed)
                    {
                        // A connection that was closed, for example by a previous Close, is
                        // reopened here before the query.
                        _connSQLite.Open();
                    }
                    // ####

                    SQLiteCommand cmd = new SQLiteCommand(db3sql, _connSQLite);
                    rdr = cmd.ExecuteReader();
                    // The columns are created by name, with the default type string, before Load
                    // fills in the rows.
                    var columns = Enumerable.Range(0, rdr.FieldCount).Select(rdr.GetName).ToList();
                    DataTable Zeilen = new DataTable();
                    foreach (string feldname in columns)
                    {
                        Zeilen.Columns.Add(feldname);
                    }
                    Zeilen.Load(rdr);

                    // hier also in Dictionary
                    System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>>
                    AbfrageOut = DictAusTable(Zeilen, NamePrimärschlüsselspalte);

                    // Zero keys covers an empty result and also a result whose rows all failed in
                    // DictAusTable, for example because the key column does not exist. Both close
                    // and dispose the connection before returning false.
                    if (AbfrageOut.Keys.Count == 0)
                    {
                        _ereignisliste.Add(new Protokollierung.Ereignis(true, "SQLite-Abfrage '" + Name + "' liefert keine Daten zurück!", true, true, 2));
                        Schliessen();
                        this._status = false;
                        return this._status;
                    }

                    // Name must not be in the cache yet. A repeated name makes Add throw, and the
                    // catch then reports the query as failed and closes the connection.
                    _abfragenalsdict.Add(Name, AbfrageOut);
                    rdr.Close();
                    _abfragen.Add(Name, Zeilen);
                    _ereignisliste.Add(new Protokollierung.Ereignis(false, "SQLite Abfrage '" + Name + "' wurde ausgeführt", false, true, 2));
                    return true;
                }
                catch (System.Exception eee)
                {
                    _ereignisliste.Add(new Protokollierung.Ereignis(true, "SQLite-db3-Abfrage '" + Name + "' gescheitert", true, true, 2));
                    _ereignisliste.Add(new Protokollierung.Ereignis(true, db3sql, false, true, 2));
                    try
                    {
                        _ereignisliste.Add(new Protokollierung.Ereignis(true, _connSQLite.ConnectionString, false, true, 2));
                    }
                    catch { }
                    _ereignisliste.Add(new Protokollierung.Ereignis(true, eee.Message, false, true, 2));
                    Schliessen();
                    this._status = false;
                    return this._status;
                }
            }

            /// <summary>
            /// Reads the connection parameters of a data source and returns the provider template
            /// with ^Datenquelle, ^Anmeldename and ^Kennwort filled in. It returns "" when the
            /// query fails or a field cannot be found. The row is cached under the fixed name
            /// "Verbindungsparameter", so on one instance only the first call can succeed; a second
            /// call fails inside Abfrage when it adds that name again.
            /// </summary>
            public string HoleVerbindungsstring(string _datenquelle)
            {
                string datenquelle = "leer", anmeldename = "leer", kennwort = "leer", verbindungsString = "leer";
                // The name used for the lookup is the mapped one, for example "Orcl1.NET" for
                // "Orcl1" outside the special environment.
                _datenquelle = Datenquellenname_SYVELIO_oder_Kunde(_datenquelle);
                string SQLite_Schema_SQL = Datenbankfunktionen.DBAllg.UDVScriptZumHolenDesDBVerbindungsstrings(_datenquelle, "SQLite");

                try
                {
                    if (!Abfrage("Verbindungsparameter", SQLite_Schema_SQL, "Name"))
                    {
                        _ereignisliste.Add(new Protokollierung.Ereignis(true, "SQLite: Lesen der Verbindungsstrings zu Datenquelle " + _datenquelle + " nicht erfolgreich!", true, false, 0));

                        return "";
                    }


                    try
                    {
                        // The keys are the Name column as stored. The first try matches the mapped
                        // name exactly, and the ToUpper retry finds rows stored in upper case.
                        // Other spellings throw into the outer catch, which returns "".
                        verbindungsString = AbfragenDict["Verbindungsparameter"][_datenquelle]["Verbindungsstring"];
                    }
                    catch
                    {
                        verbindungsString = AbfragenDict["Verbindungsparameter"][_datenquelle.ToUpper()]["Verbindungsstring"];
                    }
                    try
                    {
                        datenquelle = AbfragenDict["Verbindungsparameter"][_datenquelle]["Datenquelle"];
                    }
                    catch
                    {
                        datenquelle = AbfragenDict["Verbindungsparameter"][_datenquelle.ToUpper()]["Datenquelle"];
                    }
                    try
                    {
                        anmeldename = AbfragenDict["Verbindungsparameter"][_datenquelle]["Anmeldename"];
                    }
                    catch
                    {
                        anmeldename = AbfragenDict["Verbindungsparameter"][_datenquelle.ToUpper()]["Anmeldename"];
                    }
                    try
                    {
                        kennwort = AbfragenDict["Verbindungsparameter"][_datenquelle]["Kennwort"];
                    }
                    catch
                    {
                        kennwort = AbfragenDict["Verbindungsparameter"][_datenquelle.ToUpper()]["Kennwort"];

                    }
                    // The ^ in each pattern is escaped because ^ alone would anchor to the start
                    // of the text. Example: template "Data Source=^Datenquelle;User
                    // Id=^Anmeldename;Password=^Kennwort" with row values db1, u1 and pw gives
                    // "Data Source=db1;User Id=u1;Password=pw".
                    verbindungsString = Regex.Replace(verbindungsString, @"\^Datenquelle", datenquelle);
                    verbindungsString = Regex.Replace(verbindungsString, @"\^Anmeldename", anmeldename);
                    verbindungsString = Regex.Replace(verbindungsString, @"\^Kennwort", kennwort);

                    return verbindungsString;
                }
                catch (Exception eee)
                {
                    _ereignisliste.Add(new Protokollierung.Ereignis(true, "Holen der Anmeldeparameter aus SQLite-db3 gescheitert!", true, true, 2));
                    _ereignisliste.Add(new Protokollierung.Ereignis(true, SQLite_Schema_SQL, false, true, 2));
                    _ereignisliste.Add(new Protokollierung.Ereignis(true, _connSQLite.ConnectionString, false, true, 2));
                    _ereignisliste.Add(new Protokollierung.Ereignis(true, eee.Message, false, true, 2));
                    Schliessen();

                    return "";
                }

            }

            #region //private void Schliessen()
            /// <summary>
            /// Closes and disposes the SQLite connection and ignores any error.
            /// </summary>
            private void Schliessen()
            {
                try
                {
                    if (this._connSQLite != null)
                    {
                        _connSQLite.Close();
                        _connSQLite.Dispose();
                    }
                }
                catch (Exception)
                {
                }
            }


            #endregion
        }

        #endregion

        #region // Klasse mdb

        /// <summary>
        /// Configuration store in an Access .mdb over OLE DB. A constructor chooses or receives the
        /// file and opens it through Prüfeexistenz; Abfrage, UDVFeldAbfrage and the script methods
        /// then work on the shared _connUDV.
        /// </summary>
        public class mdb : DBAllg
        {
            /// <summary>
            /// Set only by the constructor that takes a customer name. The FileInfo constructor
            /// leaves it null.
            /// </summary>
            public System.IO.FileInfo udvmdbDatei;

            /// <summary>
            /// Starts as an unconfigured connection and is replaced by the opened one from
            /// dbVerbindeMitMdb. VerbSchliessen closes and disposes it.
            /// </summary>
            protected OleDbConnection _connUDV = new OleDbConnection();
            public OleDbConnection connUDV { get { return this._connUDV; } }

            protected string _kunde = "";

            #region konstruktor

            /// <summary>
            /// Chooses the mdb file from the customer name and opens it relative to the current
            /// directory. The name containing "_Englisch_Arbeits_mdb" is tested first because the
            /// broader "nglis" test also matches it. "BW" must match exactly, and anything else
            /// uses cvUDV.mdb.
            /// </summary>
            public mdb(string Kunde)
            {

                this._status = true;
                _ausstatus = new StringBuilder("");
                _kunde = Kunde;

                _abfragen = new Dictionary<string, DataTable>();
                _feldabfragen = new Dictionary<string, Dictionary<string, OracleFeld>>();
                _abfragenalsdict = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();

                _ereignisliste.Add(new Protokollierung.Ereignis(false, "******************************", false, true, 1));
                _ereignisliste.Add(new Protokollierung.Ereignis(false, "mdb-Verbindung wird hergestellt", false, true, 1));
                _ereignisliste.Add(new Protokollierung.Ereignis(false, "******************************", false, true, 1));

                string mdbmandantendatei = "cvUDV.mdb";
                if (_kunde.Contains("_Englisch_Arbeits_mdb"))
                {
                    mdbmandantendatei = "cvUDV_Englisch1.mdb";
                }
                else if (_kunde.Contains("nglis"))
                {
                    mdbmandantendatei = "cvUDV_Englisch.mdb";
                }
                else if (_kunde == "BW")
                {
                    mdbmandantendatei = "cvUDV_Baden-Württemberg.mdb";
                }

                // ############## HACK ##############
                if (Assembly.GetCallingAssembly().GetName().Name.ToUpper().Contains("AUTOMAIL"))
                {
                    // When the calling assembly's name contains AUTOMAIL, the file is looked for
                    // two folders above the AutoMailVorlagenordner setting instead. AppSettings
                    // returns null for a missing key rather than throwing, so the catch only runs
                    // on configuration read errors.
                    try
                    {
                        mdbmandantendatei = System.Configuration.ConfigurationManager.AppSettings["AutoMailVorlagenordner"] + @"\..\..\cvUDV.mdb";
                    }
                    catch (Exception eee)
                    {
                        _ereignisliste.Add(new Protokollierung.Ereignis(true, "mdb-Verbindung konnte nicht hergestellt werden!\nParamter AutoMailVorlagenordner in config gesetzt??", true, true, 2));
                        _ereignisliste.Add(new Protokollierung.Ereignis(true, eee.Message, false, true, 2));
                        this._status = false;

                    }
                }
                // ##################################

                udvmdbDatei = new System.IO.FileInfo(mdbmandantendatei);
                // The existence check and the connection attempt run even when the AutoMail branch
                // has already cleared _status.
                Prüfeexistenz(udvmdbDatei, Kunde);


            }

            /// <summary>
            /// Verbindung zu einer direkt angegebenen cvUDV-mdb; der Kundenname wird aus dem Pfad ermittelt.
            /// </summary>
            /// <param name="cvUdvmdbDatei"></param>
            public mdb(System.IO.FileInfo cvUdvmdbDatei)
            {
                // Takes the customer name from the folder two levels up from the file. Example:
                // C:\Daten\KundeA\mdb\cvUDV.mdb has DirectoryName C:\Daten\KundeA\mdb, which
                // splits into C:, Daten, KundeA, mdb, and verz[Count-2] is KundeA. With a single
                // path segment the index is -1 and throws; the catch logs it and clears _status.
                // _kunde then stays empty, and the file is still opened.
                this._status = true;
                _ausstatus = new StringBuilder("");
                string[] verz = cvUdvmdbDatei.DirectoryName.Split('\\');
                try
                {
                    _kunde = verz[verz.Count() - 2];
                }
                catch (Exception eee)
                {
                    _ereignisliste.Add(new Protokollierung.Ereignis(true, "mdb-Verbindung konnte nicht hergestellt werden!\nEs war nicht möglich, aus dem Pfad den Kundennamen zu ermitteln.", true, true, 2));
                    _ereignisliste.Add(new Protokollierung.Ereignis(true, eee.Message, false, true, 2));
                    this._status = false;

                }
                _abfragen = new Dictionary<string, DataTable>();
                _feldabfragen = new Dictionary<string, Dictionary<string, OracleFeld>>();
                _abfragenalsdict = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();

                _ereignisliste.Add(new Protokollierung.Ereignis(false, "******************************", false, true, 1));
                _ereignisliste.Add(new Protokollierung.Ereignis(false, "mdb-Verbindung wird hergestellt", false, true, 1));
                _ereignisliste.Add(new Protokollierung.Ereignis(false, "******************************", false, true, 1));

                System.IO.FileInfo udvmandantendatei = cvUdvmdbDatei;
                Prüfeexistenz(udvmandantendatei, _kunde);
            }
            #endregion

            /// <summary>
            /// Opens the given mdb as user Admin with the customer's password (null becomes an
            /// empty string) and stores the open connection in _connUDV. A missing file clears
            /// _status and leaves _connUDV as it was. A failed open is logged and also clears
            /// _status.
            /// </summary>
            public void Prüfeexistenz(System.IO.FileInfo udvmdb, string Kunde)
            {
                if (!udvmdb.Exists)
                {
                    _ereignisliste.Add(new Protokollierung.Ereignis(true, "mdb-Verbindung zu '" + udvmdb.FullName + "' konnte nicht hergestellt werden!", true, true, 2));
                    this._status = false;
                    return;
                }
                try
                {
                    string pwd = Datenbankfunktionen.Allg.GibPasswortcvUDVMdb(Kunde);
                    _connUDV = Datenbankfunktionen.Allg.dbVerbindeMitMdb(udvmdb.FullName, "Admin", Allgemein.NVL(pwd, ""), _stilleAbfrage);
                }
                catch (Exception eee)
                {
                    _ereignisliste.Add(new Protokollierung.Ereignis(true, "mdb-Verbindung zu '" + udvmdb.FullName + "' konnte nicht hergestellt werden!", true, true, 2));
                    _ereignisliste.Add(new Protokollierung.Ereignis(true, eee.Message, false, true, 2));
                    this._status = false;
                }
            }

            /// <summary>
            /// Fills in the placeholders like the SQLite version but makes a second attempt. If the
            /// first query fails and the connection is closed afterwards (Abfrage's failure paths
            /// close it), cvUDV.mdb in the current directory is opened again. The query is then
            /// repeated with the environment suffix removed from the name. A failure that leaves
            /// the connection open goes on to the lookups, which throw into the catch and return
            /// "".
            /// </summary>
            public string HoleVerbindungsstring(string _datenquelle)
            {
                _datenquelle = Datenquellenname_SYVELIO_oder_Kunde(_datenquelle);               
                string datenquelle = "leer", anmeldename = "leer", kennwort = "leer", verbindungsString = "leer";
                string Konfig_mdb_SQL = Datenbankfunktionen.DBAllg.UDVScriptZumHolenDesDBVerbindungsstrings(_datenquelle, "Jet");

                // The result name "Verbindungsparameter" is fixed. The retry can reuse it because
                // a failed first attempt stores nothing under it.
                if (!Abfrage("Verbindungsparameter", Konfig_mdb_SQL, "Name"))
                {
                    if (_connUDV.State == ConnectionState.Closed)
                    {
                        try
                        {
                            // A new connection from Prüfeexistenz replaces the closed and disposed
                            // one in _connUDV.
                            Prüfeexistenz(new System.IO.FileInfo("cvUDV.mdb"), _kunde);
                            // The pattern only matches a name that ends with the suffix. Such a
                            // name loses the suffix, and any other name stays unchanged.
                            _datenquelle = Regex.Replace(_datenquelle, "^(.+)_SYVELIO$", "$1");
                            Konfig_mdb_SQL = Datenbankfunktionen.DBAllg.UDVScriptZumHolenDesDBVerbindungsstrings(_datenquelle, "Jet");
                            if (!Abfrage("Verbindungsparameter", Konfig_mdb_SQL, "Name"))
                            {
                                _ereignisliste.Add(new Protokollierung.Ereignis(true, "cvUDV.mdb: Lesen der Verbindungsstrings zu Datenquelle " + _datenquelle + " auch im 2. Versuch nicht erfolgreich!", true, false, 0));

                                return "";
                            }
                        }
                        catch (Exception)
                        {
                            this._status = false;
                            _ereignisliste.Add(new Protokollierung.Ereignis(true, "cvUDV.mdb: Lesen der Verbindungsstrings zu Datenquelle " + _datenquelle + " auch im 2. Versuch nicht erfolgreich!", true, false, 0));

                            return "";
                        }
                    }

                }

                try
                {
                    try
                    {
                        // Same lookup rule as the SQLite version: exact mapped name first, then
                        // the upper-case form, and otherwise an exception into the outer catch.
                        verbindungsString = AbfragenDict["Verbindungsparameter"][_datenquelle]["Verbindungsstring"];
                    }
                    catch
                    {
                        verbindungsString = AbfragenDict["Verbindungsparameter"][_datenquelle.ToUpper()]["Verbindungsstring"];
                    }
                    try
                    {
                        datenquelle = AbfragenDict["Verbindungsparameter"][_datenquelle]["Datenquelle"];
                    }
                    catch
                    {
                        datenquelle = AbfragenDict["Verbindungsparameter"][_datenquelle.ToUpper()]["Datenquelle"];
                    }
                    try
                    {
                        anmeldename = AbfragenDict["Verbindungsparameter"][_datenquelle]["Anmeldename"];
                    }
                    catch
                    {
                        anmeldename = AbfragenDict["Verbindungsparameter"][_datenquelle.ToUpper()]["Anmeldename"];
                    }
                    try
                    {
                        kennwort = AbfragenDict["Verbindungsparameter"][_datenquelle]["Kennwort"];
                    }
                    catch
                    {
                        kennwort = AbfragenDict["Verbindungsparameter"][_datenquelle.ToUpper()]["Kennwort"];

                    }
                    verbindungsString = Regex.Replace(verbindungsString, @"\^Datenquelle", datenquelle);
                    verbindungsString = Regex.Replace(verbindungsString, @"\^Anmeldename", anmeldename);
                    verbindungsString = Regex.Replace(verbindungsString, @"\^Kennwort", kennwort);

                    return verbindungsString;
                }
                catch (Exception eee)
                {
                    // On failure the full exception is shown and appended to _ausstatus, and the
                    // connection is closed and disposed before "" is returned.
                    MeldungsFenster.Zeigen("Holen der Anmeldeparameter aus mdb gescheitert!\n\n" + eee, _stilleAbfrage);
                    _ausstatus.Append("FEHLER:\r\n   Holen der Anmeldeparameter aus mdb gescheitert!\r\n" + eee);
                    VerbSchliessen();

                    return "";
                }

            }

            public bool Abfrage(string Name, string UDVSQL, string NamePrimärschlüsselspalte)
            {
                // The null-conditional keeps this log line from throwing for instances built from
                // a FileInfo, where udvmdbDatei is null.
                _ereignisliste.Add(new Protokollierung.Ereignis(false, "Abfrage " + Name + " aus cvUDV-mdb " + udvmdbDatei?.ToString() + " wird ausgeführt", false, true, 1));

                // Empty or null SQL is rejected before the connection is touched.
                if ((Allgemein.NVL(UDVSQL, "") == ""))
                {
                    _ereignisliste.Add(new Protokollierung.Ereignis(true, "mdb-Script war leer!", true, false, 0));
                    _ereignisliste.Add(new Protokollierung.Ereignis(true, "mdb-Script zu Abfrage '" + Name + "' ist leer!", false, true, 2));
                    this._status = false;
                    return _status;

                }

                // #### Verbindung prüfen
                if (_connUDV.State == ConnectionState.Closed)
                {
                    try
                    {
                        // Reopens a closed connection. If reopening fails, false is returned
                        // without changing _status.
                        _connUDV.Open();
                    }
                    catch (Exception eee)
                    {
                        _ereignisliste.Add(new Protokollierung.Ereignis(true, "mdb-Verbindung zu " + udvmdbDatei.FullName + " konnte nicht wiederhergestellt werden!\r\n\r\n" + eee, true, false, 0));
                        MeldungsFenster.Zeigen(eee.ToString());
                        return false;
                    }
                }
                // ####

                // OLEDBCommand und OleDbDataReader verwenden
                OleDbCommand cmd = new OleDbCommand(UDVSQL, this._connUDV);
                // Kept outside the try so the finally block can close the reader; when
                // ExecuteReader throws it is still null, and the resulting exception from Close is
                // swallowed.
                OleDbDataReader rdr = null;

                try
                {
                    rdr = cmd.ExecuteReader();
                    // As in the other Abfrage methods, the columns are created by name with type
                    // string before the rows are loaded.
                    var columns = Enumerable.Range(0, rdr.FieldCount).Select(rdr.GetName).ToList();
                    DataTable Zeilen = new DataTable();
                    foreach (string feldname in columns)
                    {
                        Zeilen.Columns.Add(feldname);
                    }
                    Zeilen.Load(rdr);

                    System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>>
                    AbfrageOut = DictAusTable(Zeilen, NamePrimärschlüsselspalte);


                    // Zero keyed rows, including a missing key column, log the SQL, close and
                    // dispose the connection and return false without caching anything.
                    if (AbfrageOut.Keys.Count == 0)
                    {
                        _ereignisliste.Add(new Protokollierung.Ereignis(true, "mdb-Abfrage '" + Name + "' liefert keine Daten zurück!", true, true, 2));
                        _ereignisliste.Add(new Protokollierung.Ereignis(true, UDVSQL, false, true, 2));
                        VerbSchliessen();
                        this._status = false;
                        return _status;
                    }

                    // A Name already in the cache makes Add throw into the catch, which reports
                    // the query as failed and closes the connection.
                    _abfragenalsdict.Add(Name, AbfrageOut);



                    rdr.Close();

                    _abfragen.Add(Name, Zeilen);
                    return true;
                }
                catch (Exception eee)
                {
                    _ereignisliste.Add(new Protokollierung.Ereignis(true, "mdb-Abfrage '" + Name + "' gescheitert", true, true, 2));
                    _ereignisliste.Add(new Protokollierung.Ereignis(true, UDVSQL, false, true, 2));
                    _ereignisliste.Add(new Protokollierung.Ereignis(true, _connUDV.ConnectionString, false, true, 2));
                    _ereignisliste.Add(new Protokollierung.Ereignis(true, eee.Message, false, true, 2));
                    VerbSchliessen();
                    this._status = false;
                    return this._status;
                }
                finally
                {
                    try
                    {
                        rdr.Close();
                    }
                    catch { }
                }
            }

            /// <summary>
            /// Loads field definitions from T_Sachdaten_Felder. The caller's WHERE text is inserted
            /// as given. One OracleFeld is built per row and the set is stored under Name in
            /// _feldabfragen, keyed by field name. ^MutterIdKlausel in the selection and reference
            /// SQL is replaced here with the row's Referenz_MutterIdKlausel. ^MutterId markers,
            /// including any inside that clause, stay for dbLöseReferenzFeldAuf. The temporary
            /// query name is removed from both caches at the end so it can be used again.
            /// </summary>
            public bool UDVFeldAbfrage(string Name, string WHERE_Bedingungen)
            {
                string Script = "SELECT * FROM T_Sachdaten_Felder WHERE " + WHERE_Bedingungen;

                Abfrage("_interne_temporäre_Feldabfrage", Script, "FELDNAME");

                // This checks _status rather than Abfrage's return value. mdb.Abfrage never sets
                // _status to true, so a false left by an earlier failure on this instance also
                // stops here.
                if (!_status)
                {
                    return false;
                }

                OracleFeld f;
                System.Collections.Generic.Dictionary<string, OracleFeld>
                FeldAbfragen = new Dictionary<string, OracleFeld>();
                foreach (DataRow Feld in _abfragen["_interne_temporäre_Feldabfrage"].Rows)
                {
                    // The DataRow indexer falls back to a case-insensitive match, so FeldName
                    // finds the FELDNAME column. Every field is created as a non-reference field
                    // whatever Referenz_SQL holds.
                    f = new OracleFeld(Feld["FeldName"].ToString(), false);
                    f.FeldGruppe = Feld["FeldGruppe"].ToString();
                    f.Feldtyp = Feld["FeldTyp"].ToString();
                    f.FeldAlias = Feld["FeldAlias"].ToString();
                    f.Auswahl.SQL = Feld["Auswahl_SQL"].ToString();
                    f.Referenz.SQL = Feld["Referenz_SQL"].ToString();
                    f.MutterIdKlausel = Feld["Referenz_MutterIdKlausel"].ToString();
                    // The clause is substituted after both SQL texts have been read, so the
                    // replacement uses this row's own clause.
                    f.Auswahl.SQL = f.Auswahl.SQL.Replace("^MutterIdKlausel", f.MutterIdKlausel);
                    f.Referenz.SQL = f.Referenz.SQL.Replace("^MutterIdKlausel", f.MutterIdKlausel);
                    // The DataTable keeps every row even where DictAusTable dropped duplicate
                    // keys. A field name that appears twice therefore makes Add throw out of this
                    // method, and the temporary cache entry is left behind.
                    FeldAbfragen.Add(f.OracleFeldname, f);
                }

                // Name must be new in _feldabfragen; a repeated Name throws here.
                _feldabfragen.Add(Name, FeldAbfragen);
                this._abfragen.Remove("_interne_temporäre_Feldabfrage");
                _abfragenalsdict.Remove("_interne_temporäre_Feldabfrage");
                return true;
            }

            /// <summary>
            /// Runs every statement in one OLE DB transaction on a freshly reopened connection; an
            /// open connection is closed and opened again first. Statements run in list order and
            /// each success is logged with its position. The first failure shows a message, rolls
            /// back everything done so far and returns false. An empty list commits an empty
            /// transaction and returns true. The using block disposes the transaction on every
            /// return.
            /// </summary>
            public bool ScripteAusführen(List<string> SQLBefehle)
            {
                int ScriptCount;
                if (this._connUDV.State.Equals(ConnectionState.Open))
                {
                    this._connUDV.Close();
                }

                try
                {
                    this._connUDV.Open();
                }
                catch (Exception eee)
                {
                    MeldungsFenster.Zeigen("!!!Datenbankvorgaenge\nScriptAusführen\nFehler beim Verbinden mit \n" + _connUDV.ConnectionString + ":\n\n" +
                        eee, _stilleAbfrage);
                    this._status = false;
                    return this._status;
                }
                // The counter goes up only after a success, so a failure reports the position of
                // the failing statement. Example: if the third statement fails, the log says Nr.
                // 3.
                ScriptCount = 1;
                using (OleDbTransaction udvTrans = this._connUDV.BeginTransaction())
                {

                    foreach (var SQL in SQLBefehle)
                    {

                        try
                        {
                            using (OleDbCommand CMD = new OleDbCommand(SQL, this._connUDV, udvTrans))
                            {
                                CMD.ExecuteNonQuery();
                            }
                            Meldungsliste.Add(new Protokollierung.Ereignis("\r\nZiel\t>\t" + udvmdbDatei.FullName + ":" +
                                 "\r\nSQL Nr. ______ " + ScriptCount.ToString() + " ______ ERFOLGREICH ausgeführt"));
                            ScriptCount++;
                        }
                        catch (Exception eee)
                        {
                            MeldungsFenster.Zeigen("Ausführen des Scripts mit\n\n" + SQL + "\n\nin " + _connUDV.DataSource + "\ngescheitert!\n\n" + eee, _stilleAbfrage);
                            Meldungsliste.Add(new Protokollierung.Ereignis(true, "  |___________> Fehlermeldung:\r\n" + eee.Message));
                            try
                            {
                                Meldungsliste.Add(new Protokollierung.Ereignis(true, "\r\nZiel\t>\t" + udvmdbDatei.FullName + ":" +
                                    "\r\nSQL Nr. ______ " + ScriptCount.ToString() +
                                    " ______ konnte nicht ausgeführt werden\r\n"));
                                Meldungsliste.Add(new Protokollierung.Ereignis("\r\nZiel\t>\t" + udvmdbDatei.FullName + ":" +
                                        "\r\nTransaktions - ROLLBACK findet statt!"));
                                // Rollback errors are swallowed so that false is still returned.
                                udvTrans.Rollback();
                            }
                            catch { }
                            return false;
                        }
                    }

                    udvTrans.Commit();
                    Meldungsliste.Add(new Protokollierung.Ereignis("\r\nZiel\t>\t" + udvmdbDatei.FullName + ":" + "\r\nTransaktion committed;"));
                    return true;
                }
            }
            /// <summary>
            /// Führt ein einzelnes Script in einer eigenen Transaktion aus;
            /// im Gegensatz zur Funktion ScripteAusführen() für genau einen Befehl.
            /// </summary>
            public bool AbfrageOhneErgebnis(string SQLBefehl)
            {
                // Uses the connection as it is, without reopening it, so _connUDV must already be
                // open. BeginTransaction on a closed connection throws into the catch. There
                // Rollback on the null transaction throws as well, which the inner catch absorbs,
                // and VerbSchliessen is skipped.
                OleDbTransaction udvTrans = null;
                OleDbCommand cmd = new OleDbCommand();
                try
                {
                    // The statement runs in its own transaction at ReadUncommitted and is
                    // committed immediately, unlike the batch version above.
                    udvTrans = this._connUDV.BeginTransaction(IsolationLevel.ReadUncommitted);
                    cmd.Connection = this._connUDV;
                    cmd.Transaction = udvTrans;
                    cmd.CommandText = SQLBefehl;
                    cmd.ExecuteNonQuery();
                    udvTrans.Commit();
                }
                catch (Exception eee)
                {
                    MeldungsFenster.Zeigen("Ausführen des Scripts mit\n\n" + SQLBefehl + "\n\nin " + _connUDV.DataSource + "\ngescheitert!\n\n" + eee, _stilleAbfrage);
                    Meldungsliste.Add(new Protokollierung.Ereignis(true, "  |___________> Fehlermeldung:\r\n" + eee.Message));
                    try
                    {
                        udvTrans.Rollback();
                        // After a successful rollback the connection is closed and disposed.
                        VerbSchliessen();
                    }
                    catch { }
                    return false;
                }
                finally
                {
                    // The command is disposed on every path, and the connection stays open after
                    // success.
                    cmd.Dispose();
                }
                return true;
            }

            #region // Klasse mdb - Metode: VerbSchliessen()
            /// <summary>
            /// Closes and disposes _connUDV and ignores errors. The field still holds the disposed
            /// object afterwards.
            /// </summary>
            public void VerbSchliessen()
            {
                try
                {
                    this._connUDV.Close();
                    this._connUDV.Dispose();
                }
                catch { }
            }
            #endregion
        }

        #endregion

        #region // Klasse DokuVerwg

        /// <summary>
        /// Document management in a second .mdb, cvDokuVwg.mdb, whose T_Dokumente table gets one
        /// row per document. The caller fills parameter through SetzeParameter and then calls
        /// schiebeDokumentInDokumentenverwaltung.
        /// </summary>
        public class DokuVerwg : mdb
        {
            /// <summary>
            /// Text values for the columns of one T_Dokumente row. SetzeParameter fills ErstelltAm
            /// and ErfasstVon; the caller supplies the others.
            /// </summary>
            public struct DokuParameter
            {
                public string DateiNameInclEndung { get; set; }
                public string Bezeichnung { get; set; }
                public string ErstelltAm { get; set; }
                public string ErfasstVon { get; set; }
                public string UDVBezeichnerPfad { get; set; }
                public string UDVTabId { get; set; }
                public string Ordner { get; set; }
                public string Bemerkung { get; set; }
                public string UDVSchluesselFeld { get; set; }
                public string UDVSchluesselWert { get; set; }
                public string ObjektBezeichner { get; set; }
            }

            private System.IO.FileInfo _dokumentenMdb;
            public DokuParameter parameter;
            /// <summary>
            /// Folder for the document files, set by the constructor next to the mdb path as a
            /// subfolder Dokumente\ with a trailing backslash.
            /// </summary>
            private string _dokumentenordner = "";
            private string _dokumentenordner_veraltete = "";
            public string Dokumentenordner
            {
                get { return _dokumentenordner; }
            }
            public string Dokumentenordner_veraltete
            {
                get { return _dokumentenordner_veraltete; }
                set { _dokumentenordner_veraltete = value; }
            }
            public System.IO.FileInfo DokumentenMdb
            {
                get { return _dokumentenMdb; }
            }
            public DokuVerwg(string Kunde, string RelativerOderAbsoluterPfadKannAuchLeerSein) : base(Kunde)
            {

                // base(Kunde) has already opened the customer's configuration mdb at this point.
                // This body sets _status back to true, which hides base failures, and recreates
                // the caches. It then replaces _connUDV with a connection to the document
                // database, so Abfrage and AbfrageOhneErgebnis run against cvDokuVwg.mdb. Messages
                // logged by the base constructor stay in the list.
                this._status = true;
                _ausstatus = new StringBuilder("");
                _kunde = Kunde;

                _abfragen = new Dictionary<string, DataTable>();
                _feldabfragen = new Dictionary<string, Dictionary<string, OracleFeld>>();
                _abfragenalsdict = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();

                _ereignisliste.Add(new Protokollierung.Ereignis(false, "******************************", false, true, 1));
                _ereignisliste.Add(new Protokollierung.Ereignis(false, "DokuVwg-mdb-Verbindung wird hergestellt", false, true, 1));
                _ereignisliste.Add(new Protokollierung.Ereignis(false, "******************************", false, true, 1));

                string mdbdokufile = "cvDokuVwg.mdb";
                // A path that starts with a letter or a backslash is used as given. This covers
                // drive and network paths, and also relative names such as Doku\. Other non-empty
                // paths are put under the current directory, and an empty path means
                // ..\Dokumentenverwaltung\ next to it. The file name is appended directly, so a
                // given path must end with a backslash. Example: D:\Archiv\ →
                // D:\Archiv\cvDokuVwg.mdb, with documents in D:\Archiv\Dokumente\. A null path
                // throws in Regex.IsMatch before the NVL check.
                string mdbdokudatei = "";

                // #### robust machen für Aufruf auch mit absoluten Pfaden
                if (Regex.IsMatch(RelativerOderAbsoluterPfadKannAuchLeerSein, "^[A-Za-z]")
                    || Regex.IsMatch(RelativerOderAbsoluterPfadKannAuchLeerSein, "^\\\\"))
                {
                    mdbdokudatei = RelativerOderAbsoluterPfadKannAuchLeerSein;
                    _dokumentenordner = mdbdokudatei + @"Dokumente\";
                }
                else
                {
                    if (Allgemein.NVL(RelativerOderAbsoluterPfadKannAuchLeerSein, "") != "")
                    {
                        mdbdokudatei = System.IO.Directory.GetCurrentDirectory() + @"\" + RelativerOderAbsoluterPfadKannAuchLeerSein;
                        _dokumentenordner = System.IO.Directory.GetCurrentDirectory() + @"\" + RelativerOderAbsoluterPfadKannAuchLeerSein + @"\Dokumente\";
                    }
                    else
                    {
                        mdbdokudatei = System.IO.Directory.GetCurrentDirectory() + @"\..\Dokumentenverwaltung\";
                        _dokumentenordner = System.IO.Directory.GetCurrentDirectory() + @"\..\Dokumentenverwaltung\Dokumente\";
                    }
                }

                _dokumentenMdb = new System.IO.FileInfo(mdbdokudatei + mdbdokufile);
                // A missing file clears _status and skips the connection attempt below.
                if (!_dokumentenMdb.Exists)
                {
                    _ereignisliste.Add(new Protokollierung.Ereignis(true, "Verbindung zur Dokumentenverwaltung konnte nicht hergestellt werden!", true, true, 2));
                    _ereignisliste.Add(new Protokollierung.Ereignis(true, "Datei '" + _dokumentenMdb.FullName + "' existiert nicht!", false, true, 2));
                    this._status = false;
                }
                if (this._status)
                {
                    try
                    {
                        string pwd = Datenbankfunktionen.Allg.GibPasswortcvUDVMdb(_kunde);
                        // The password is passed without NVL, but dbVerbindeMitMdb treats null
                        // like an empty string and uses its fixed-literal branch. The message
                        // window is always silent here because true is passed.
                        _connUDV = Datenbankfunktionen.Allg.dbVerbindeMitMdb(_dokumentenMdb.FullName, "Admin", pwd, true);

                        _ereignisliste.Add(new Protokollierung.Ereignis(false, "Verbindung zur Dokumentenverwaltung wurde hergestellt!", false, true, 1));
                    }
                    catch (Exception eee)
                    {
                        _ereignisliste.Add(new Protokollierung.Ereignis(true, "Verbindung zur Dokumentenverwaltung '" + _dokumentenMdb.FullName + "' konnte nicht hergestellt werden!", true, true, 2));
                        _ereignisliste.Add(new Protokollierung.Ereignis(true, eee.Message, false, true, 2));
                        this._status = false;
                    }
                }
            }

            /// <summary>
            /// Doubles single quotes so a value can sit inside '...' in SQL, for example l'eau →
            /// l''eau. Null stays null and then joins the string as empty text, which gives ''.
            /// </summary>
            private static string SqlText(string wert)
            {
                return wert?.Replace("'", "''");
            }

            /// <summary>
            /// Inserts the current parameter values as one text row into T_Dokumente through
            /// AbfrageOhneErgebnis, which commits by itself. When Allgemein.GestartetPerInvoke() is
            /// true, nothing is inserted and true is returned. A failed insert logs the SQL, clears
            /// _status and returns false.
            /// </summary>
            public bool schiebeDokumentInDokumentenverwaltung()
            {
                if (Allgemein.GestartetPerInvoke())
                { return true; }
                bool geklappt = true;
                string SQL = "";

                SQL =
                      "INSERT INTO T_Dokumente "
                + " (DateiName, "
                + " Bezeichnung, "
                + " ErstelltAm, "
                + " ErfasstVon, "
                + " UDVBezeichnerPfad, "
                + " UDVTabId, "
                + " Ordner, "
                + " Bemerkung, "
                + " UDVSchluesselFeld, "
                + " UDVSchluesselWert, "
                + " ObjektBezeichner) "
                + "VALUES ("
                + "'" + SqlText(parameter.DateiNameInclEndung) + "', "
                + "'" + SqlText(parameter.Bezeichnung) + "', "
                + "'" + SqlText(parameter.ErstelltAm) + "', "
                + "'" + SqlText(parameter.ErfasstVon) + "', "
                + "'" + SqlText(parameter.UDVBezeichnerPfad) + "', "
                + "'" + SqlText(parameter.UDVTabId) + "', "
                + "'" + SqlText(parameter.Ordner) + "', "
                + "'" + SqlText(parameter.Bemerkung) + "', "
                + "'" + SqlText(parameter.UDVSchluesselFeld) + "', "
                + "'" + SqlText(parameter.UDVSchluesselWert) + "', "
                + "'" + SqlText(parameter.ObjektBezeichner) + "');";

                // AbfrageOhneErgebnis needs an open connection. This relies on the connection the
                // constructor opened still being open.
                if (!AbfrageOhneErgebnis(SQL))
                {
                    _ereignisliste.Add(new Protokollierung.Ereignis(true, "Fehler beim Einfügen des Dokuments in die Dokumentenverwaltung", true, true, 1));
                    _ereignisliste.Add(new Protokollierung.Ereignis(true, SQL, false, true, 2));
                    this._status = false;
                    return this._status;
                }
                else
                {
                    _ereignisliste.Add(new Protokollierung.Ereignis(false, "Einfügen des Dokuments ...", false, true, 1));
                    _ereignisliste.Add(new Protokollierung.Ereignis(false, SQL, false, true, 2));
                }
                return geklappt;
            }

            /// <summary>
            /// Copies the caller's values into parameter. The creation date comes from
            /// Datumsfunktionen.HoleHeutigesDatum2stellig and the author from Environment.UserName,
            /// or "unbekannt" when that is empty. parameter is a struct field, so these assignments
            /// change this instance's stored copy directly.
            /// </summary>
            public void SetzeParameter(

                string DateiNameInclEndung,
                string Bezeichnung,
                string UDVBezeichnerPfad,
                string UDVTabId,
                string Ordner,
                string Bemerkung,
                string UDVSchluesselFeld,
                string UDVSchluesselWert,
                string ObjektBezeichner)
            {
                parameter.DateiNameInclEndung = DateiNameInclEndung;
                parameter.Bezeichnung = Bezeichnung;
                parameter.ErstelltAm = Datumsfunktionen.HoleHeutigesDatum2stellig();
                parameter.ErfasstVon = Allgemein.NVL(Environment.UserName, "unbekannt");
                parameter.UDVBezeichnerPfad = UDVBezeichnerPfad;
                parameter.UDVTabId = UDVTabId;
                parameter.Ordner = Ordner;
                parameter.Bemerkung = Bemerkung;
                parameter.UDVSchluesselFeld = UDVSchluesselFeld;
                parameter.UDVSchluesselWert = UDVSchluesselWert;
                parameter.ObjektBezeichner = ObjektBezeichner;
            }
        }
        #endregion

        #region // Klasse OracleFeld - UDVFelder-Verwaltungslogik für Oracle defintiert vom cvUDV

        /// <summary>
        /// Definition and runtime value of one data field: name, type, alias, group, selection SQL
        /// and reference SQL, as mdb.UDVFeldAbfrage loads them, plus the original and the resolved
        /// value. Each constructor sets only the values it receives; the other fields keep their
        /// initial values or the type defaults.
        /// </summary>
        public class OracleFeld : Protokollierung
        {
            #region // Klasse Auswahlklasse

            /// <summary>
            /// Selection SQL of a field and its list of allowed values. The list starts empty and
            /// is null only if a caller assigns null.
            /// </summary>
            public class Auswahlklasse
            {
                public string SQL { get; set; }
                public List<string> Werte
                {
                    get { return this._werte; }
                    set { this._werte = value; }
                }

                private List<string> _werte = new System.Collections.Generic.List<string>();
            }
            #endregion

            #region // Klasse Referenzklasse

            /// <summary>
            /// Reference SQL, which dbLöseReferenzFeldAuf and Referenzfeldauswahl expect to return
            /// SCHLUESSEL and WERT columns, plus a key → text map that starts empty.
            /// </summary>
            public class Referenzklasse
            {
                public string SQL { get; set; }
                public Dictionary<string, string> Werte
                {
                    get { return this._werte; }
                    set { this._werte = value; }
                }

                private Dictionary<string, string> _werte = new System.Collections.Generic.Dictionary<string, string>();
            }

            #endregion

            #region // Festlegungen für die Oracle-Definition der cvUDV-Felder - Klasse OracleFeld

            private string _oraclefeldname = "";
            private bool _referenzfeldjanein;
            private string _mutteridklausel = "";
            private string _gruppenname = "";
            private Auswahlklasse _auswahl = new OracleFeld.Auswahlklasse();
            private Referenzklasse _referenz = new OracleFeld.Referenzklasse();
            /// <summary>
            /// Set only by the constructor that takes an mdb, where it is copied from mdbe.connUDV,
            /// or through the connUDV property.
            /// </summary>
            private OleDbConnection _connudv;
            /// <summary>
            /// Used by dbHoleGenau1FeldwertAusOracle, so a field created without an Orcl needs OrcL
            /// set before calling it.
            /// </summary>
            private Orcl _orcl;
            private string _udvtabellenid = "";
            private int _anzahlnks;
            private string _zellennameinexcel = "";
            private string _arbeitsblattnameinexcel = "";

            #endregion

            #region // Klassenvariablen

            /// <summary>
            /// No initializer, so it stays null until a constructor or the property sets it.
            /// </summary>
            private string _wert_original;
            /// <summary>
            /// Starts empty, which the Wert_dereferenziert getter reads as "not resolved yet".
            /// </summary>
            private string _wert_dereferenziert = "";

            #endregion

            #region // Konstruktoren

            public OracleFeld(string oraclefeldname, string wert, Orcl oracl)
            {
                this._oraclefeldname = oraclefeldname;
                this._wert_original = wert;
                this._orcl = oracl;
            }
            public OracleFeld(string oraclefeldname, bool referenzfeldjanein)
            {
                this._oraclefeldname = oraclefeldname;
                this._referenzfeldjanein = referenzfeldjanein;
            }
            public OracleFeld(string oraclefeldname, bool referenzfeldjanein, Orcl oracl)
            {
                this._oraclefeldname = oraclefeldname;
                this._referenzfeldjanein = referenzfeldjanein;
                this._orcl = oracl;
            }
            public OracleFeld(string oraclefeldname, bool referenzfeldjanein, int anzahlnks)
            {
                this._oraclefeldname = oraclefeldname;
                this._referenzfeldjanein = referenzfeldjanein;
                this._anzahlnks = anzahlnks;
            }
            public OracleFeld(string oraclefeldname, bool referenzfeldjanein, Orcl oracl, mdb mdbe)
            {
                this._oraclefeldname = oraclefeldname;
                this._referenzfeldjanein = referenzfeldjanein;
                this._orcl = oracl;
                this._connudv = mdbe.connUDV;
            }
            public OracleFeld(string oraclefeldname, bool referenzfeldjanein, int anzahlnks, string gruppenname)
            {
                this._oraclefeldname = oraclefeldname;
                this._referenzfeldjanein = referenzfeldjanein;
                this._anzahlnks = anzahlnks;
                this._gruppenname = gruppenname;
            }
            #endregion



            #region // Eigenschaften die die Individualität jedes Sachdatenfeldes bestimmen

            public string OracleFeldname
            {
                get { return _oraclefeldname; }
            }

            public string FeldAlias { get; set; }
            public string Feldtyp { get; set; }


            public string FeldGruppe { get; set; }

            public Referenzklasse Referenz
            {
                get { return this._referenz; }
                set { this._referenz = value; }
            }

            public bool ReferenzFeldJaNein
            {
                get { return this._referenzfeldjanein; }
                set { this._referenzfeldjanein = value; }
            }

            public string Gruppe
            {
                get { return this._gruppenname; }
                set { this._gruppenname = value; }
            }

            public string MutterIdKlausel
            {
                get { return this._mutteridklausel; }
                set
                {
                    this._mutteridklausel = value;
                }
            }

            public Auswahlklasse Auswahl
            {
                get { return this._auswahl; }
                set { this._auswahl = value; }
            }

            /// <summary>
            /// Separate from Auswahl.SQL. UDVFeldAbfrage fills only Auswahl.SQL.
            /// </summary>
            public string AuswahlSQL { get; set; }

            public string UDVTabellenId
            {
                get { return this._udvtabellenid; }
                set { this._udvtabellenid = value; }
            }

            public OleDbConnection connUDV
            {
                get { return this._connudv; }
                set { this._connudv = value; }
            }

            public Orcl OrcL
            {
                get { return this._orcl; }
                set { this._orcl = value; }
            }

            public string ArbeitsblattnameInExcel
            {
                get { return this._arbeitsblattnameinexcel; }
                set { this._arbeitsblattnameinexcel = value; }
            }
            public string ZellennameInExcel
            {
                get { return this._zellennameinexcel; }
                set { this._zellennameinexcel = value; }
            }
            public int AnzahlNKS
            {
                get { return this._anzahlnks; }
                set { this._anzahlnks = value; }
            }
            #endregion

            #region // Variable Eigenschaften, die nicht durch cvUDV Definition festgelegt sind, sondern für die VV generell gelten

            public string Wert_original
            {
                get { return this._wert_original; }
                set { this._wert_original = value; }
            }

            public string FeldBeschreibung { get; set; }

            public string Format { get; set; }

            public string Wert_dereferenziert
            {
                get
                {
                    // Falls back to the original value while no resolved text is set. Assigning ""
                    // brings the fallback back, so an empty resolved text cannot be kept. Example:
                    // original 4711 with no resolved text → 4711; after setting Rot → Rot.
                    if (this._wert_dereferenziert != "")
                    {
                        return this._wert_dereferenziert;
                    }
                    else
                    {
                        return this._wert_original;
                    }
                }
                set { this._wert_dereferenziert = value; }
            }

            #endregion

            #region // DB-Funktionen die an einem OracleFeld-Objekt relevant sind

            public string dbHoleGenau1FeldwertAusOracle(string SQLScript)
            {
                // Runs SQLScript through the field's Orcl under the name "temporär" and returns
                // the first column of the first row as text, or "" when there are no rows. The
                // empty key column makes every row fail in DictAusTable, which logs key-column
                // messages, so only the DataTable form is used here. A failed query stores no
                // "temporär" table, and the Rows lookup then throws KeyNotFoundException.
                string Ergebnis = "";

                _orcl.Abfrage("temporär", SQLScript, "");
                if (this._orcl.Abfragen["temporär"].Rows.Count > 0)
                {
                    Ergebnis = this._orcl.Abfragen["temporär"].Rows[0][0].ToString();
                }
                // Both cache entries are removed so that the name "temporär" can be used by the
                // next call.
                this._orcl.Abfragen.Remove("temporär");
                this._orcl.AbfragenDict.Remove("temporär");
                return Ergebnis;
            }
            #endregion
        }
        #endregion

        #region // Klasse Orcl

        /// <summary>
        /// Oracle wrapper that opens its connection in the constructor. It keeps the unmasked
        /// connection string so that MVs_aktualisieren can open a second connection through
        /// DBFactory.
        /// </summary>
        public class Orcl : DBAllg
        {
            private OracleConnection _connOra;

            public OracleConnection connOra
            {
                get { return _connOra; }
            }

            /// <summary>
            /// Includes the password and is read only by MVs_aktualisieren. Constructor messages
            /// use OhneKennwort instead.
            /// </summary>
            private string _verbindungsstringAchtungMitPasswort = "";
            public Orcl(string Verbindungsstring)
            {

                _verbindungsstringAchtungMitPasswort = Verbindungsstring;
                this._status = true;

                _ausstatus = new StringBuilder("");

                // Only two caches are created, so FeldAbfragen is null on Orcl instances.
                _abfragen = new Dictionary<string, DataTable>();
                _abfragenalsdict = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();

                _ereignisliste.Add(new Protokollierung.Ereignis(false, "Oracle-Verbindung wird hergestellt", false, true, 2));

                try
                {
                    _connOra = new OracleConnection();

                    _connOra.ConnectionString = Verbindungsstring;
                    _connOra.Open();

                    _ereignisliste.Add(new Protokollierung.Ereignis(false, "Verbindung zur Oracle-DB wurde geöffnet", false, true, 2));

                    this._status = true;

                }
                catch (Exception eee)
                {

                    _ereignisliste.Add(new Protokollierung.Ereignis(true, "Oracle-DB-Verbindung konnte nicht hergestellt werden.", true, true, 2));
                    _ereignisliste.Add(new Protokollierung.Ereignis(true, "Fehlerhafter Verbindungsstring:", false, true, 2));

                    // The message shows the connection string with the password masked as ****.
                    _ereignisliste.Add(new Protokollierung.Ereignis(true, "\r\n  " + OhneKennwort(Verbindungsstring), false, true, 2));

                    _ereignisliste.Add(new Protokollierung.Ereignis(true, "\r\n  " + eee, false, true, 2));
                    this._status = false;
                    // VerbSchliessen here only closes and does not dispose, so a later Abfrage can
                    // reopen the same connection after a failed start.
                    VerbSchliessen();
                }
            }




            /// <summary>
            /// WISSEN: Nach Abarbeiten dieser Routine sind alle Inhalte des Ergebnisdatatable in einem 
            /// Dictionary verfügbar: Schlüssel ist der Wert der Primärschlüsselspalte,
            /// Wert ist ein Dictionary Spaltenname -> Inhalt der Zeile.
            /// 
            /// Danach kannst Du also die AbfrageDatatable löschen: 
            /// this._orcl.Abfragen.Remove("temporär");
            /// 
            /// </summary>
            public bool Abfrage(string Name, string OracleSQL, string NamePrimärschlüsselspalte)
            {
                // Reopens a closed connection, runs OracleSQL and loads the rows into string
                // columns. The text " 00:00:00" is removed from cell values, the rows are
                // converted with DictAusTable, and both forms are cached under Name. Unlike the
                // mdb and SQLite versions, an empty result is only logged and still returns true
                // with _status set to true. Every failure path, empty SQL included, closes the
                // connection, clears _status and returns false.
                _ereignisliste.Add(new Protokollierung.Ereignis(false, "Oracle-Abfrage '" + Name + "' wird ausgeführt", false, true, 1));

                try
                {
                    if ((Allgemein.NVL(OracleSQL, "") != ""))
                    {
                        // Connection prüfen und ggf. wiederherstellen
                        try
                        {
                            // This is the point where a connection closed by an earlier failure or
                            // by VerbSchliessen is opened again.
                            if (_connOra.State.Equals(ConnectionState.Closed))
                            {
                                this._ereignisliste.Add(new Protokollierung.Ereignis(false, "Oracle-Verbindung ist noch geschlossen.", false, true, 2));
                                _connOra.Open();
                                this._ereignisliste.Add(new Protokollierung.Ereignis(false, "Oracle-Verbindung wurde geöffnet.", false, true, 2));
                            }
                        }
                        catch (Exception eee)
                        {
                            this._ereignisliste.Add(new Protokollierung.Ereignis(true, "Fehler beim Öffnen der Oracle-Verbindung", true, true, 2));
                            this._ereignisliste.Add(new Protokollierung.Ereignis(true, _connOra.ConnectionString + "\r\n                 " + eee, false, true, 2));
                            VerbSchliessen();
                            this._status = false;
                            return this._status;
                        }

                        DataTable Abfrage = new DataTable();

                        OracleDataReader A = null;
                        try
                        {
                            OracleCommand cmd = _connOra.CreateCommand();
                            cmd.CommandText = OracleSQL.ToString();
                            A = cmd.ExecuteReader();
                            var columns = Enumerable.Range(0, A.FieldCount).Select(A.GetName).ToList();
                            foreach (string feldname in columns)
                            {
                                Abfrage.Columns.Add(feldname);
                            }
                            Abfrage.Load(A);

                            foreach (DataRow rw in Abfrage.Rows)
                            {
                                foreach (DataColumn col in Abfrage.Columns)
                                {
                                    // The replacement applies to every cell, not only date
                                    // columns. A date with a midnight time keeps only its date
                                    // part, other times are left as they are, and a text cell that
                                    // happens to contain the substring is changed too.
                                    if (rw[col.ColumnName].ToString().Contains(" 00:00:00")) // nicht alle Oracle-Treiber liefern diesen Unfug
                                    {
                                        rw[col.ColumnName] = Regex.Replace(rw[col.ColumnName].ToString(), " 00:00:00", "");
                                    }
                                }

                            }

                            // DictAusTable may clear _status for rows it could not key, but
                            // _status is set back to true further down on this path.
                            Dictionary<string, Dictionary<string, string>> x = DictAusTable(Abfrage, NamePrimärschlüsselspalte);




                            if (x.Keys.Count() == 0)
                            {
                                _ereignisliste.Add(new Protokollierung.Ereignis(false, "Oracle-Abfrage '" + Name + "' liefert keine Daten zurück!", false, true, 2));
                            }
                            // Name must be new. A repeated name makes Add throw into the catch,
                            // which reports the query as failed and closes the connection.
                            _abfragenalsdict.Add(Name, x);

                            A.Close();

                            _abfragen.Add(Name, Abfrage);
                            this._status = true;
                            return true;
                        }
                        catch (Exception eee)
                        {
                            this._ereignisliste.Add(new Protokollierung.Ereignis(true, "Oracle-Abfrage '" + Name + "' gescheitert", true, true, 2));
                            this._ereignisliste.Add(new Protokollierung.Ereignis(true, OracleSQL + "\r\n                 " + eee, false, true, 2));
                            VerbSchliessen();
                            this._status = false;
                            return this._status;
                        }
                    }
                    else
                    {
                        this._ereignisliste.Add(new Protokollierung.Ereignis(true, "Oracle-Script war leer!", true, false, 0));
                    

                    this._ereignisliste.Add(new Protokollierung.Ereignis(true, "Oracle-Script zu Abfrage '" + Name + "' ist leer!", false, true, 2));
                        VerbSchliessen();
                        this._status = false;
                        return this._status;
                    }
                }
                catch (Exception eee)
                {
                    this._ereignisliste.Add(new Protokollierung.Ereignis(true, "Oracle-Abfrage '" + Name + "' gescheitert", true, true, 2));
                    this._ereignisliste.Add(new Protokollierung.Ereignis(true, OracleSQL + "\r\n                 " + eee, false, true, 2));
                    VerbSchliessen();

                    this._status = false;
                    return this._status;
                }
            }

            public void Referenzfeldauswahl(string AbfragenamensPräfix, Dictionary<string, OracleFeld> UDVFelder)
            {
                foreach (OracleFeld Feld in UDVFelder.Values)
                {
                    // Runs the reference SQL of each field that has one, keyed by SCHLUESSEL, and
                    // caches it as prefix + " > " + field name. Return values are ignored, so
                    // callers check Status or the caches afterwards.
                    if (Allgemein.NVL(Feld.Referenz.SQL, "") != "")
                    {
                        this.Abfrage(AbfragenamensPräfix + " > " + Feld.OracleFeldname, Feld.Referenz.SQL, "SCHLUESSEL");
                    }
                }
            }


            public bool ScriptAusführen(string SQLBefehl)
            {
                // Closes an open connection and opens it again. Opening or execution errors clear
                // _status and return false.
                if (this._connOra.State.Equals(ConnectionState.Open))
                {
                    this._connOra.Close();
                }

                try
                {
                    this._connOra.Open();
                }
                catch (Exception eee)
                {
                    MeldungsFenster.Zeigen("!!!Datenbankvorgaenge\nScriptAusführen\nFehler beim Verbinden mit \n" + this.connOra.ConnectionString + ":\n\n" +
                        eee, _stilleAbfrage);
                    Meldungsliste.Add(new Protokollierung.Ereignis(true, "Fehler bei 'ScriptAusführen'/Verbinden mit Oracle\r\n" + eee, false, true, 1));
                    this._status = false;
                    return this._status;
                }
                OracleCommand CMD;
                OracleTransaction trans;
                CMD = connOra.CreateCommand();

                // The one statement runs in a serializable transaction and is committed at once.
                // On failure it is rolled back and the connection is closed.
                trans = this._connOra.BeginTransaction(IsolationLevel.Serializable);
                CMD.Transaction = trans;
                CMD.CommandText = SQLBefehl;
                try
                {
                    CMD.ExecuteNonQuery();
                    trans.Commit();
                }
                catch (Exception eee)
                {
                    this.Meldungsliste.Add(new Protokollierung.Ereignis(true, "Ausführung eines Oracle-Scripts gescheitert!\r\nRollback wird ausgeführt.\n", true, true, 2));
                    this.Meldungsliste.Add(new Protokollierung.Ereignis(true, "Fehler bei " + CMD.CommandText, true, true, 2));
                    this.Meldungsliste.Add(new Protokollierung.Ereignis(true, eee.Message, true, true, 2));
                    trans.Rollback();
                    VerbSchliessen();

                    this._status = false;
                    return this._status;

                }
                return true;
            }

            public bool ScripteAusführen(List<string> SQLBefehle)
            {

                // Closes and reopens the connection like ScriptAusführen, then runs all statements
                // with one command in one serializable transaction. The first failure rolls back
                // the earlier statements as well and returns false. An empty list commits and
                // returns true.
                if (this._connOra.State.Equals(ConnectionState.Open))
                {
                    this._connOra.Close();
                }

                try
                {
                    this._connOra.Open();
                }
                catch (Exception eee)
                {
                    MeldungsFenster.Zeigen("!!!Datenbankvorgaenge\nScriptAusführen\nFehler beim Verbinden mit \n" + this.connOra.ConnectionString + ":\n\n" +
                        eee, _stilleAbfrage);
                    this._status = false;
                    return this._status;
                }
                OracleCommand CMD;
                OracleTransaction trans;
                CMD = connOra.CreateCommand();

                trans = this._connOra.BeginTransaction(IsolationLevel.Serializable);
                CMD.Transaction = trans;
                foreach (var SQL in SQLBefehle)
                {
                    CMD.CommandText = SQL;
                    try
                    {
                        CMD.ExecuteNonQuery();
                    }
                    catch (Exception eee)
                    {
                        this.Meldungsliste.Add(new Protokollierung.Ereignis(true, "Ausführung eines Oracle-Scripts gescheitert!\r\nRollback wird ausgeführt.\n", true, true, 2));
                        this.Meldungsliste.Add(new Protokollierung.Ereignis(true, "Fehler bei " + CMD.CommandText, true, true, 2));
                        this.Meldungsliste.Add(new Protokollierung.Ereignis(true, eee.Message, true, true, 2));
                        trans.Rollback();
                        VerbSchliessen();

                        this._status = false;
                        return this._status;
                    }
                }

                trans.Commit();
                return true;
            }

            /// <summary>
            /// Ruft die angegebene Prozedur mit einer kommagetrennten Liste auf und liefert deren Meldung zurück.
            /// </summary>
            public bool MVs_aktualisieren(string MVListe_kommagetrennt, string Prozedurname, out string Meldungen)
            {
                // Opens a separate connection through DBFactory with the stored unmasked string
                // and calls the stored procedure with three parameters: stringliste as input (200
                // characters), and message (2000) and fehler (350) as outputs. Meldungen receives
                // the message output. The result is true only when the text of fehler equals
                // "null". A failed connect returns the factory's false without calling the
                // procedure.
                DBFactory dBFactory = new DBFactory();

                // ###########Verbindung prüfen / herstellen
                string connectionString = this._verbindungsstringAchtungMitPasswort;
                string providerName = "Oracle.ManagedDataAccess.Client";
                Meldungen = "";
                bool Status =    dBFactory.Verbinden(providerName, connectionString);

                if (Status) 
                {
                    using (var command = dBFactory.Verbindung.CreateCommand())
                    {
                        command.CommandType = CommandType.StoredProcedure;
                        command.CommandText = Prozedurname;                       
                        var listNameParam = new OracleParameter("stringliste", OracleDbType.Varchar2, 200, null, ParameterDirection.Input) { Value = MVListe_kommagetrennt };
                        var meldungParam = new OracleParameter("message", OracleDbType.Varchar2, 2000, null, ParameterDirection.Output);                       
                        var fehlerParam = new OracleParameter("fehler", OracleDbType.Varchar2, 350, null, ParameterDirection.Output);

                        command.Parameters.Add(listNameParam);
                        command.Parameters.Add(meldungParam);
                        command.Parameters.Add(fehlerParam);
                        
                        command.ExecuteNonQuery();
                        // Parameters[1] and Parameters[2] depend on the Add order above;
                        // reordering the Adds changes which output is read here.
                        Meldungen =  command.Parameters[1].Value.ToString() ;


                        if ((command.Parameters[2].Value.ToString()) == "null")
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    return Status;
                }
            }


            #region // Klasse Orcl - Methode: VerbSchliessen()

            /// <summary>
            /// Only closes the connection and does not dispose it, unlike the VerbSchliessen
            /// methods of mdb and postgres, so Abfrage can reopen the same connection later.
            /// </summary>
            public void VerbSchliessen()
            {
                this._connOra.Close();
            }

            #endregion

        }
        #endregion

        #region // Klasse postgres

        /// <summary>
        /// PostgreSQL wrapper using Npgsql. Abfrage follows the mdb rules (an empty result counts
        /// as a failure), and there are transactional script methods plus a reconnect that takes
        /// the connection string from an mdb's cached Verbindungsparameter.
        /// </summary>
        public class postgres : DBAllg
        {
            private Npgsql.NpgsqlConnection _connPostgres;

            public Npgsql.NpgsqlConnection connPostgres
            {
                get { return _connPostgres; }
            }

            public postgres(string Verbindungsstring, string ProtokolldateiMitPfad)
            {
                // The protocol file is set before anything else, so it is available even when the
                // connection fails.
                this._protokolldatei = new System.IO.FileInfo(ProtokolldateiMitPfad);
                _abfragen = new Dictionary<string, DataTable>();
                // Only two caches are created, so FeldAbfragen is null on postgres instances.
                _abfragenalsdict = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();
                try
                {
                    _connPostgres = new Npgsql.NpgsqlConnection(Verbindungsstring);
                    _connPostgres.Open();

                    this._ausstatus.Append("Postgres > Konstruktor >  connPostgres.Open(); erfolgreich \r\n");
                    this._status = true;
                }
                catch (Exception eee)
                {
                    this._ereignisliste.Add(new Protokollierung.Ereignis(true, "postgres-Verbindung konnte nicht hergestellt werden.", true, true, 1));
                    // The connection string is logged with the password masked.
                    this._ereignisliste.Add(new Protokollierung.Ereignis(true, OhneKennwort(Verbindungsstring), false, true, 2));

                    this._ereignisliste.Add(new Protokollierung.Ereignis(true, eee.Message, false, true, 2));
                    try
                    {
                        // A null InnerException throws NullReferenceException, which the empty
                        // catch absorbs, so this line only adds a message when an inner exception
                        // exists.
                        this._ereignisliste.Add(new Protokollierung.Ereignis(true, eee.InnerException.Message, false, true, 2));
                    }
                    catch { }
                    this._status = false;
                    VerbSchliessen();
                }
            }

            /// <summary>
            /// Runs the query and caches it under Name like the other Abfrage methods, and sets
            /// _status to true on success. A failed reopen returns false without closing. Zero
            /// keyed rows return false, cache nothing and leave the connection open. An exception,
            /// including a repeated Name at Add, closes the connection without disposing it, so the
            /// next call can reopen it.
            /// </summary>
            public bool Abfrage(string Name, string postgresScript, string NamePrimärschlüsselspalte)
            {
                _ereignisliste.Add(new Protokollierung.Ereignis(false, "Abfrage " + Name + " aus postgres-Datenbank wird ausgeführt (Primärschlüsselspalte: " + NamePrimärschlüsselspalte + ")", false, true, 1));

                if ((Allgemein.NVL(postgresScript, "") == ""))
                {
                    _ereignisliste.Add(new Protokollierung.Ereignis(true, "postgres-Script war leer!", true, false, 0));
                    _ereignisliste.Add(new Protokollierung.Ereignis(true, "postgres-Script zu Abfrage '" + Name + "' ist leer!", false, true, 2));
                    this._status = false;
                    return this._status;
                }

                // Connection prüfen und ggf. wiederherstellen
                try
                {
                    if (_connPostgres.State.Equals(ConnectionState.Closed))
                    {
                        _connPostgres.Open();
                    }
                }
                catch (Exception eee)
                {
                    this._ereignisliste.Add(new Protokollierung.Ereignis(true, "postgres-Abfrage '" + Name + "' gescheitert", true, true, 2));
                    this._ereignisliste.Add(new Protokollierung.Ereignis(true, _connPostgres.ConnectionString + "\r\n" + eee.Message, true, true, 2));
                    this._status = false;
                    return this._status;
                }

                // Befehls-, Resultset-Objekte
                Npgsql.NpgsqlCommand cmd = new Npgsql.NpgsqlCommand(postgresScript, connPostgres);
                DataTable Abfrage;
                Npgsql.NpgsqlDataReader A = null;
                try
                {
                    // The reader is not closed explicitly on the success path.
                    A = cmd.ExecuteReader(CommandBehavior.Default);
                    var columns = Enumerable.Range(0, A.FieldCount).Select(A.GetName).ToList();
                    Abfrage = new DataTable();
                    foreach (string feldname in columns)
                    {
                        Abfrage.Columns.Add(feldname);
                    }
                    Abfrage.Load(A);


                    Dictionary<string, Dictionary<string, string>> x = DictAusTable(Abfrage, NamePrimärschlüsselspalte);


                    if (x.Keys.Count() == 0)
                    {
                        this._ereignisliste.Add(new Protokollierung.Ereignis(true, "postgres-Abfrage '" + Name + "' liefert keine Daten zurück!", true, true, 2));
                        this._ereignisliste.Add(new Protokollierung.Ereignis(true, postgresScript, false, true, 2));
                        this._status = false;
                        return this._status;
                    }

                    _abfragenalsdict.Add(Name, x);

                    _abfragen.Add(Name, Abfrage);
                    _status = true;
                    return true;
                }
                catch (Exception eee)
                {
                    this._ereignisliste.Add(new Protokollierung.Ereignis(true, "postgres-Abfrage '" + Name + "' gescheitert", true, true, 2));
                    this._ereignisliste.Add(new Protokollierung.Ereignis(true, postgresScript, false, true, 2));

                    this._ereignisliste.Add(new Protokollierung.Ereignis(true, _connPostgres.ConnectionString, false, true, 2));
                    this._ereignisliste.Add(new Protokollierung.Ereignis(true, eee.Message, false, true, 2));
                  
                    _connPostgres.Close();
                    this._status = false;
                    return this._status;
                }
            }

            public bool ScriptAusführen(string SQLBefehl)
            {
                // Closes and reopens the connection, then runs one statement in a serializable
                // transaction and commits. On failure the statement is rolled back and
                // VerbSchliessen closes and disposes the connection; VerbWiederöffnen can build a
                // new one from an mdb.
                if (_connPostgres.State.Equals(ConnectionState.Open))
                {
                    _connPostgres.Close();
                }

                try
                {
                    _connPostgres.Open();
                }
                catch (Exception eee)
                {
                    this._ereignisliste.Add(new Protokollierung.Ereignis(true, "!!!Datenbankvorgaenge\nScriptAusführen\nFehler beim Verbinden mit \n" + this._connPostgres.ConnectionString + ":\n\n" + eee, true, true, 1));
                    this._status = false;
                    return _status;
                }
                Npgsql.NpgsqlCommand cmd = _connPostgres.CreateCommand();

                Npgsql.NpgsqlTransaction trans = _connPostgres.BeginTransaction(IsolationLevel.Serializable);
                cmd.Transaction = trans;
                cmd.CommandText = SQLBefehl;
                try
                {
                    cmd.ExecuteNonQuery();
                    trans.Commit();
                }
                catch (Exception eee)
                {
                    Meldungsliste.Add(new Protokollierung.Ereignis(true, "Ausführung des Postgres-Scripts\r\n" + cmd.CommandText + "\r\ngescheitert!\r\nRollback wird ausgeführt.\n", true, true, 2));

                    Meldungsliste.Add(new Protokollierung.Ereignis(true, eee.Message, true, true, 2));
                    trans.Rollback();
                    VerbSchliessen();
                    this._status = false;
                    return this._status;

                }
                return true;
            }


            /// <summary>
            /// Runs one parameterised statement once per index i. stringpara[i] is bound as n,
            /// int32para[i] as i and the shared value as u, and the parameters are cleared before
            /// the next round. Example: stringpara {a, b}, int32para {1, 2}, u "x" runs the
            /// statement twice, with (a, 1, x) and (b, 2, x). int32para needs at least as many
            /// entries as stringpara; otherwise the index throws and the catch rolls back.
            /// </summary>
            public bool MoRE_VV_ScripteAusführen3Parameter(string SQLBefehlMit3Lücken, string[] stringpara, int[] int32para, string paragleichfuerallesqls)
            {
                if (_connPostgres.State.Equals(ConnectionState.Open))
                {
                    _connPostgres.Close();
                }

                try
                {
                    _connPostgres.Open();
                }
                catch (Exception eee)
                {
                    _ereignisliste.Add(new Protokollierung.Ereignis(true, "!!!Datenbankvorgaenge\nScriptAusführen\nFehler beim Verbinden mit \n" + _connPostgres.ConnectionString + ":\n\n" + eee, true, true, 1));
                    this._status = false;
                    return _status;
                }
                Npgsql.NpgsqlCommand cmd = _connPostgres.CreateCommand();

                Npgsql.NpgsqlTransaction trans = _connPostgres.BeginTransaction(IsolationLevel.Serializable);
                cmd.Transaction = trans;
                try
                {
                    // The statement has to use the placeholders n, i and u, for example @n, @i and
                    // @u, because those are the parameter names bound below.
                    Npgsql.NpgsqlCommand CMD2 = new Npgsql.NpgsqlCommand(SQLBefehlMit3Lücken, connPostgres);
                    try
                    {
                        for (int i = 0; i < stringpara.GetLength(0); i++)
                        {

                            CMD2.Parameters.Add(new Npgsql.NpgsqlParameter("n", stringpara[i]));
                            CMD2.Parameters.Add(new Npgsql.NpgsqlParameter("i", int32para[i]));
                            CMD2.Parameters.Add(new Npgsql.NpgsqlParameter("u", paragleichfuerallesqls));
                            // Writes the index and string value of each round to the console as
                            // progress output.
                            Console.WriteLine(i.ToString() + " - " + stringpara[i]);
                            CMD2.ExecuteNonQuery();
                            CMD2.Parameters.Clear();

                        }
                    }
                    catch (Exception eee)
                    {
                        Meldungsliste.Add(new Protokollierung.Ereignis(true, "Ausführung eines postgres-Scripts gescheitert!\r\nRollback wird ausgeführt.\n", true, true, 2));

                        Meldungsliste.Add(new Protokollierung.Ereignis(true, eee.Message, true, true, 2));
                        trans.Rollback();
                        VerbSchliessen();
                        this._status = false;
                        return this._status;
                    }
                    // Commits only after every round has succeeded. An empty stringpara commits an
                    // empty transaction and returns true.
                    trans.Commit();
                }
                finally
                {
                    // The finally block disposes the transaction on both the commit path and the
                    // rollback return.
                    trans?.Dispose();
                }

                return true;
            }

            /// <summary>
            /// Sets _status to true first, then closes and reopens the connection. All statements
            /// share one command and one serializable transaction, and each is logged before it
            /// runs. The first failure logs the failing SQL, rolls back, disposes the connection
            /// and returns false.
            /// </summary>
            [Obsolete("Hier hast du zwei IDentische Routinen. Die andere ist fast universell anwendbar. Daher besser dort verwenden. Diese hier durch die ersetzen", false)]
            public bool ScripteAusführen(List<string> SQLBefehle)
            {
                this._status = true;
                if (_connPostgres.State.Equals(ConnectionState.Open))
                {
                    _connPostgres.Close();
                }

                try
                {
                    _connPostgres.Open();
                }
                catch (Exception eee)
                {
                    this._ereignisliste.Add(new Protokollierung.Ereignis(true, "!!!Datenbankvorgaenge\nScriptAusführen\nFehler beim Verbinden mit \n" + this._connPostgres.ConnectionString + ":\n\n" + eee, true, true, 1));
                    this._status = false;
                    return this._status;
                }
                Npgsql.NpgsqlCommand cmd = _connPostgres.CreateCommand();

                Npgsql.NpgsqlTransaction trans = _connPostgres.BeginTransaction(IsolationLevel.Serializable);
                cmd.Transaction = trans;

                foreach (var SQL in SQLBefehle)
                {
                    cmd.CommandText = SQL;
                    try
                    {
                        Meldungsliste.Add(new Protokollierung.Ereignis(false, SQL, false, true, 1));

                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception eee)
                    {
                        Meldungsliste.Add(new Protokollierung.Ereignis(true, "Ausführung eines postgres-Scripts gescheitert!\r\nRollback wird ausgeführt.\n", true, true, 2));
                        Meldungsliste.Add(new Protokollierung.Ereignis(true, eee.Message, true, true, 2));
                        Meldungsliste.Add(new Protokollierung.Ereignis(true, "Fehler bei SQL:\r\n" + SQL, true, true, 2));
                        trans.Rollback();
                        VerbSchliessen();
                        this._status = false;
                        return this._status;
                    }
                }

                trans.Commit();
                return true;
            }

            #region // Klasse postgres - Methode: VerbSchliessen()
            /// <summary>
            /// Closes and disposes the connection and ignores errors. The script methods call it on
            /// failure.
            /// </summary>
            public void VerbSchliessen()
            {
                try
                {
                    _connPostgres.Close();
                    _connPostgres.Dispose();
                }
                catch { }
            }
            #endregion


            /// <summary>
            /// First tries to reopen the current connection. If that throws, it builds a new
            /// connection string from the first entry cached under "Verbindungsparameter" in the
            /// given mdb, so mdb.HoleVerbindungsstring must have run successfully on that instance.
            /// When that query matched a single name, First() returns that one row.
            /// </summary>
            public bool VerbWiederöffnen(mdb MDB)
            {
                try
                {
                    _connPostgres.Open();
                    this._status = true;

                    return this._status;
                }
                catch
                {
                    // wenn gescheitert, dann neu versuche, eine Verbindung zu öffnen, nur diesmal von MDB aus!
                    try
                    {
                        // The placeholders are filled with String.Replace in the order ^Kennwort,
                        // ^Anmeldename, ^Datenquelle. This needs no escaping, unlike the Regex
                        // version in HoleVerbindungsstring.
                        string VerbindungsstringOracle = MDB.AbfragenDict["Verbindungsparameter"].First().Value["Verbindungsstring"].Replace
                            ("^Kennwort", MDB.AbfragenDict["Verbindungsparameter"].First().Value["Kennwort"])
                            .Replace("^Anmeldename", MDB.AbfragenDict["Verbindungsparameter"].First().Value["Anmeldename"])
                            .Replace("^Datenquelle", MDB.AbfragenDict["Verbindungsparameter"].First().Value["Datenquelle"]);


                        // Prints the new connection string to the console with the password
                        // masked.
                        Console.WriteLine(OhneKennwort(VerbindungsstringOracle));
                        _connPostgres = new Npgsql.NpgsqlConnection(VerbindungsstringOracle);
                        this._connPostgres.Open();

                        this._ausstatus.Append("Postgres > VerbWiederöffnen() erfolgreich ausgeführt.\r\n");
                        this._status = true;

                        return this._status;
                    }
                    catch (Exception eee)
                    {
                        // The message shows the new connection's string if it was created,
                        // otherwise the old one, in both cases with the password masked.
                        this._ereignisliste.Add(new Protokollierung.Ereignis(true, "!!!Datenbankvorgaenge\nScriptAusführen\nFehler beim erneuten Öffnen der Verbindung mit \n" + OhneKennwort(this._connPostgres.ConnectionString) + ":\n\n" + eee, true, true, 1));
                        this._status = false;
                        return this._status;
                    }
                }

            }
        }
        #endregion

        #region // Klasse Tabellenklasse ==> neuerdingsauch für SQLite

        /// <summary>
        /// Holds one named DataTable together with its loading SQL, its primary key column name and
        /// a spreadsheet position string. It can fill the table from Oracle or OLE DB and turn two
        /// of its columns into a dictionary. Each loader replaces _tabelle through
        /// InstanziiereTabelle.
        /// </summary>
        public class Tabellenklasse
        {
            string _name = "";
            string _script;
            DataTable _tabelle;
            string _primaerschluessel;
            public Tabellenklasse(string name)
            {
                _name = name;
            }

            public string Name
            {
                get { return _name; }
            }

            public string Script
            {
                get { return _script; }
                set { _script = value; }
            }

            public DataTable Tabelle
            {
                get { return _tabelle; }
                set { _tabelle = value; }
            }

            public string Primaerschluessel
            {
                get { return _primaerschluessel; }
                set { _primaerschluessel = value; }
            }

            public string xlsPos
            {
                get;
                set;
            }

            public void SchreibeAlleZeilenAusgewählterSpalten(List<string> Spaltennamen)
            {
                // Writes the chosen columns of every row to the console. _tabelle must be set, and
                // a column name the table does not have makes the indexer throw.
                Console.WriteLine("Tabelle: " + _name);
                foreach (DataRow Zeile in _tabelle.Rows)
                {
                    foreach (string s in Spaltennamen)
                    {
                        Console.Write(s + ": " + Zeile[s]?.ToString() + " | ");
                    }

                    Console.WriteLine("\r\n");
                }
            }

            /// <summary>
            /// instanziiert die Tabelle anhand einer Liste von Spaltennamen
            /// </summary>
            /// <param name="spalten"></param>
            public void InstanziiereTabelle(List<string> spalten)
            {
                // Replaces the table with a new empty one whose columns get the given names and
                // the default type string. A repeated name makes Columns.Add throw.
                _tabelle = new DataTable();
                foreach (string spa in spalten)
                {
                    _tabelle.Columns.Add(spa); ;
                }
            }

            public DataTable dbLeseTabelle(string OracleSQL, OracleConnection connOra)
            {
                // The connection is used without a state check, so it must already be open. Errors
                // in ExecuteReader occur before the try and go to the caller.
                OracleCommand cmd = connOra.CreateCommand();
                cmd.CommandText = OracleSQL.ToString();
                OracleDataReader dr = cmd.ExecuteReader();

                try
                {
                    var columns = Enumerable.Range(0, dr.FieldCount).Select(dr.GetName).ToList();
                    InstanziiereTabelle(columns);

                    _tabelle.Load(dr);
                    dr.Close();
                    return _tabelle;

                }
                catch (Exception eee)
                {
                    // On a load error the caller's connection is closed and disposed and null is
                    // returned. The finally block then closes the reader again.
                    MeldungsFenster.Zeigen("Fehler beim Einlesen der Daten \n(Datenbankvorgänge/1598)\n\nSQL: " + OracleSQL + "\n\n" + eee);

                    connOra.Close();
                    connOra.Dispose();
                    return null;
                }
                finally
                {
                    dr.Close();
                }
            }

            public DataTable dbLeseTabelle(string UDVSQL, OleDbConnection connUDV)
            {
                // #### Verbindung prüfen
                if (connUDV.State.Equals(ConnectionState.Closed))
                {
                    // A closed connection is opened here. If that fails, the exception goes to the
                    // caller, because this line is outside the try.
                    connUDV.Open();
                }
                // #### 
                OleDbCommand cmd = new OleDbCommand(UDVSQL, connUDV);
                OleDbDataReader dr = null;
                try
                {
                    // ExecuteReader runs inside the try in this overload, so its errors also close
                    // and dispose the caller's connection and return null.
                    dr = cmd.ExecuteReader();
                    var columns = Enumerable.Range(0, dr.FieldCount).Select(dr.GetName).ToList();
                    InstanziiereTabelle(columns);

                    _tabelle.Load(dr);

                    return _tabelle;
                }
                catch (Exception eee)
                {
                    MeldungsFenster.Zeigen("Fehler beim Einlesen der Daten \n(Datenbankvorgaenge/dbLeseTabelle/1624)\n\nSQL: " + UDVSQL + "\n\n" + eee);
                    connUDV.Close();
                    connUDV.Dispose();
                    return null;
                }
                finally
                {
                    // The null-conditional covers the case where ExecuteReader threw before a
                    // reader was created.
                    dr?.Close();
                }
            }

            public DataTable dbLeseTabelle(OleDbConnection connUDV)
            {
                // Reads every row of the table named by Name. The name is inserted without
                // quoting, so a name with spaces must carry its own brackets, for example [T
                // Daten]. Opening, ExecuteReader and the column setup run before the try, so their
                // errors go to the caller.
                string UDVSQL = "SELECT * FROM " + _name;
                // #### Verbindung prüfen
                if (connUDV.State.Equals(ConnectionState.Closed))
                {
                    connUDV.Open();
                }
                // ####
                OleDbCommand cmd = new OleDbCommand(UDVSQL, connUDV);
                OleDbDataReader dr = cmd.ExecuteReader();
                var columns = Enumerable.Range(0, dr.FieldCount).Select(dr.GetName).ToList();
                InstanziiereTabelle(columns);
                try
                {
                    this._tabelle.Load(dr);
                    dr.Close();
                    return this._tabelle;
                }
                catch (Exception eee)
                {
                    MeldungsFenster.Zeigen("Fehler beim Einlesen der Daten \n(Datenbankvorgaenge/dbLeseTabelle/1787)\n\nSQL: " + UDVSQL + "\n---------------------\nConnectionString: " + connUDV.ConnectionString + "\n---------------------\n\n" + eee);
                    connUDV.Close();
                    connUDV.Dispose();
                    return null;
                }
                finally
                {
                    dr.Close();
                }
            }

            /// <summary>
            /// Dictionary aus Primärschlüsselspalte und Wertespalte
            /// </summary>
            /// <param name="Wertespalte">der Name des Keys ist der Name des Primärschlüssels dieser Tabelle.
            ///                                  Die Wertespalten ist irgendeine Spalte der Tabelle.</param>
            /// <param name="Filter">normaler DataTable-Filterausdruck</param>
            public Dictionary<string, string> TabelleNachDictionary(string Wertespalte, string Filter)
            {
                // Selects the rows matching Filter in DataTable.Select syntax, for example
                // "FeldTyp = 'TEXT'" (an empty filter selects all rows). Each selected row maps
                // the text of the Primaerschluessel column to the text of Wertespalte. Any error,
                // such as an unset key column, an unknown column, a bad filter or a repeated key,
                // shows a message and returns null, and the partly filled dictionary is discarded.
                Dictionary<string, string> dict = new Dictionary<string, string>();
                try
                {
                    foreach (DataRow d in this._tabelle.Select(Filter))
                    {
                        dict.Add(d[this._primaerschluessel].ToString(), d[Wertespalte].ToString());
                    }
                }
                catch (Exception eee)
                {
                    MeldungsFenster.Zeigen("Fehler beim Umwandeln einer Tabelle in ein Dictionary.\nWurde die Schlüsselspalte für die Tabelle gesetzt?\n" + eee);
                    return null;
                }
                return dict;
            }

        }

        #endregion

    }
}
