/*
 * Wraps one OLE DB connection with an optional open transaction and one current data reader, and
 * reports failures through a status string, a message window and log4net instead of exceptions.
 * Verbinden opens the connection, then SQLAbfrage leaves its result in Reader and SQLAktion runs
 * statements that return no rows; both attach the current transaction to their command. When a
 * statement fails inside a transaction, the work so far is rolled back and a fresh transaction is
 * started, so the caller keeps a transaction. SQLAktion can treat chosen kinds of provider errors
 * as success by matching the error text against the static patterns at the end.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Diagnostics;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Reflection;


using log4net;

namespace SYVELIO
{
    /// <summary>
    /// Callers check the bool result of each call and read AusStatus for the reason; most methods
    /// catch their exceptions and do not rethrow them.
    /// </summary>
    public class DB : IDisposable
    {
        /// <summary>
        /// Text of the last error. Verbinden, SQLAbfrage and SQLAktion clear it first, so it is
        /// empty after one of these succeeds.
        /// </summary>
        private string m_AusStatus;
        /// <summary>
        /// When true (the default), errors are also shown in MeldungsFenster. When false, they only
        /// go into AusStatus.
        /// </summary>
        private bool m_fgFlrMdg = true;
        /// <summary>
        /// Set only by SQLAbfrage: reset to 0 at its start and filled from OleDbException.ErrorCode
        /// when the query fails with that exception type.
        /// </summary>
        private int m_OleDbExceptionFehlerCode;
        /// <summary>
        /// Row count returned by the last ExecuteNonQuery in SQLAktion; nothing else resets it.
        /// </summary>
        private int m_DSBetroffen;
        private OleDbConnection m_Verbindung = new OleDbConnection();
        /// <summary>
        /// The reader from the last SQLAbfrage. It stays open until the next query, Reader.Close or
        /// Dispose.
        /// </summary>
        private OleDbDataReader m_Rdr;
        /// <summary>
        /// Current transaction, or null. Each command created here gets it, so statements join it
        /// automatically.
        /// </summary>
        private OleDbTransaction m_Transaktion;
        /// <summary>
        /// Makes a second Dispose call do nothing.
        /// </summary>
        private bool _disposed;

        #region Properties

        /// <summary>
        /// Empty after a successful connect or statement; otherwise it holds the formatted error
        /// text.
        /// </summary>
        public string AusStatus
        {
            get
            {
                return m_AusStatus;
            }

            private set
            {
                m_AusStatus = value;
            }
        }
        /// <summary>
        /// Stays 0 after a failed SQLAktion, because only SQLAbfrage writes it.
        /// </summary>
        public int OleDbExceptionFehlerCode
        {
            get
            {
                return m_OleDbExceptionFehlerCode;
            }

            private set
            {
                m_OleDbExceptionFehlerCode = value;
            }
        }
        /// <summary>
        /// Meaningful only after a successful SQLAktion that was not ignored.
        /// </summary>
        public int DatensaetzeBetroffen
        {
            get
            {
                return m_DSBetroffen;
            }


            private set
            {
                m_DSBetroffen = value;
            }
        }

        /// <summary>
        /// Clones made with Klonen copy this setting.
        /// </summary>
        public bool FehlerMeldungAusgeben
        {
            get
            {
                return m_fgFlrMdg;
            }

            set
            {
                m_fgFlrMdg = value;
            }
        }

        /// <summary>
        /// Valid only after SQLAbfrage returned true. The next SQLAbfrage closes it.
        /// </summary>
        public OleDbDataReader Reader
        {
            get
            {
                return m_Rdr;
            }
        }

        /// <summary>
        /// Returns null when no connection is open. Otherwise it returns TABLE_NAME of every row in
        /// the provider's "Tables" schema collection, with no filter on TABLE_TYPE.
        /// </summary>
        public List<String> Tabellen
        {
            get
            {
                if (m_Verbindung == null || m_Verbindung.State != ConnectionState.Open)
                {
                    return null;
                }

                List<string> Tabellen = new List<string>();
                foreach (DataRow zeile in m_Verbindung.GetSchema("Tables").Rows)
                {
                    String tableName = zeile["TABLE_NAME"].ToString();
                    Tabellen.Add(tableName);
                }
                return Tabellen;
            }
        }

        /// <summary>
        /// Exposes the live connection. It is replaced by a new object on every Verbinden call.
        /// </summary>
        public OleDbConnection Verbindung
        {
            get
            {
                return m_Verbindung;
            }
        }

        /// <summary>
        /// Set by Verbinden only after a connection has opened, so it always holds the last string
        /// that worked.
        /// </summary>
        public String VerbindungsString { get; set; }

        #endregion

        // The bulk of the clean-up code is implemented in Dispose(bool)
        protected virtual void Dispose(bool disposing)
        {
            // The guard flag is set even when disposing is false, but managed members are released
            // only on the disposing path.
            if (!_disposed)
            {
                if (disposing)
                {
                    // free other managed objects that implement IDisposable only
                    Schliessen();
                    // Errors while releasing the reader, transaction or connection are swallowed
                    // so that Dispose never throws.
                    try
                    {
                        if (m_Rdr != null)
                        {
                            m_Rdr.Dispose();
                        }
                        if (m_Transaktion != null)
                        {
                            m_Transaktion.Dispose();
                        }
                        if (m_Verbindung != null)
                        {
                            m_Verbindung.Dispose();
                        }
                    }
                    catch
                    {
                    }
                }

                _disposed = true;
            }
        }

        // Implement IDisposable.
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Closes only an open connection and swallows errors. The connection object is kept, so
        /// Tabellen returns null afterwards.
        /// </summary>
        public void Schliessen()
        {
            try
            {
                if (m_Verbindung != null && m_Verbindung.State == ConnectionState.Open)
                {
                    m_Verbindung.Close();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// MemberwiseClone copies every field, including VerbindungsString, the message flag and
        /// the last status.
        /// </summary>
        public DB Klonen()
        {
            DB clone = (DB)MemberwiseClone();
            clone.m_Rdr = null;
            clone.m_Transaktion = null;
            // The clone shares no reader, transaction or connection with the source and needs its
            // own Verbinden before use. Until then Tabellen returns null and SQLAbfrage returns
            // false.
            clone.m_Verbindung = null;

            return clone;
        }

        /// <summary>
        /// Reconnects with the last string that opened successfully.
        /// </summary>
        public bool Verbinden()
        {
            return Verbinden(VerbindungsString);
        }


        /// <summary>
        /// Returns false and fills AusStatus on failure; the message includes the provider message
        /// and the stack trace.
        /// </summary>
        public bool Verbinden(String VerbStr)
        {
            #region Datenbankverbindung aufbauen

            // Verbindung aufmachen 
            m_AusStatus = string.Empty;
            try
            {
                // An already open connection is closed first, so an object holds at most one open
                // connection.
                if (m_Verbindung != null && m_Verbindung.State == ConnectionState.Open)
                {
                    m_Verbindung.Close();
                }
                // If this constructor rejects the string, m_Verbindung is still the previous, now
                // closed, connection.
                m_Verbindung = new OleDbConnection(VerbStr);
                m_Verbindung.Open();
            }
            catch (Exception ex)
            {
                // The password value in the connection string is masked before it is shown or
                // stored. The whole value up to the next ";" (or the quoted value) is replaced,
                // so with "Password=ab!cd;x" the result is "Password=***;x".
                String ErrMsg = String.Format("kann Verbindung '{0}' nicht herstellen!\n{1}\n\n{2})",
                    Regex.Replace(VerbStr, @"((Jet\s*OLEDB:Database\s*)?(Password|Pwd)\s*=\s*)(""[^""]*""|'[^']*'|[^;]*)", "$1***", RegexOptions.IgnoreCase), ex.Message, ex.StackTrace);
                if (m_fgFlrMdg)
                {
                    MeldungsFenster.Zeigen(ErrMsg);
                }
                m_AusStatus = ErrMsg;
                return false;
            }

            // Reached only after Open succeeded.
            VerbindungsString = VerbStr;
            return true;
            #endregion
        }

        /// <summary>
        /// Returns the columns of a table as DBFeldInfo items, or null on any failure.
        /// </summary>
        public List<DBFeldInfo> Felder(string TabellenName)
        {
            string abfrage;
            DataTable FelderTbl;
            List<DBFeldInfo> Liste = new List<DBFeldInfo>();

            // The condition 1 = 2 matches no row, so only metadata comes back. A closing bracket
            // is doubled so the name stays inside the brackets: "a]b" becomes "[a]]b]".
            abfrage = String.Format("SELECT * FROM [{0}] WHERE 1 = 2", TabellenName == null ? null : TabellenName.Replace("]", "]]"));

            try
            {
                // SchemaOnly fetches the column schema without running a row query. This call
                // replaces any reader a caller still had open.
                if (!SQLAbfrage(abfrage, CommandBehavior.SchemaOnly))
                {
                    return null;
                }
                using (FelderTbl = Reader.GetSchemaTable())
                {
                    if (FelderTbl == null)
                    {
                        return null;
                    }

                    foreach (DataRow Spalte in FelderTbl.Rows)
                    {
                        DBFeldInfo pFeldInfo = new DBFeldInfo();
                        pFeldInfo.Name = Spalte[SchemaTableColumn.ColumnName].ToString();
                        pFeldInfo.Typ = Spalte[SchemaTableColumn.DataType].ToString();
                        // Shortens the CLR type name, for example "System.String" to "String",
                        // which is what the Decimal check below compares against.
                        pFeldInfo.Typ = pFeldInfo.Typ.Replace("System.", String.Empty);
                        pFeldInfo.NumericPrecision = Spalte[SchemaTableColumn.NumericPrecision].ToString();
                        pFeldInfo.NumericScale = Spalte[SchemaTableColumn.NumericScale].ToString();
                        pFeldInfo.Nullable = bool.Parse(Spalte[SchemaTableColumn.AllowDBNull].ToString());
                        // A Decimal with scale 0 is reported as Int32 only when its precision
                        // fits into Int32 (at most 9 digits); otherwise it stays Decimal.
                        int praezision;
                        if (pFeldInfo.Typ == "Decimal"
                            && pFeldInfo.NumericScale == "0"
                            && int.TryParse(pFeldInfo.NumericPrecision, out praezision)
                            && praezision <= 9)
                        {
                            pFeldInfo.Typ = "Int32";
                        }
                        Liste.Add(pFeldInfo);
                    }
                }
                // Closes the schema reader so the next statement on this connection can run.
                Reader.Close();
            }
            catch (Exception ex)
            {
                // The exception is shown in the message window whatever FehlerMeldungAusgeben is
                // set to.
                MeldungsFenster.Zeigen(ex);
                return null;
            }

            return Liste;
        }

        public bool SQLAbfrage(String SQL)
        {
            return SQLAbfrage(SQL, CommandBehavior.Default);
        }

        /// <summary>
        /// Runs a row-returning statement and leaves its reader in Reader. Returns false on error
        /// and puts the text in AusStatus.
        /// </summary>
        public bool SQLAbfrage(String SQL, CommandBehavior CmdBehavior)
        {
            OleDbExceptionFehlerCode = 0;
            m_AusStatus = String.Empty;
            // Closes the previous reader, since a connection allows only one open reader at a
            // time.
            if (m_Rdr != null && !m_Rdr.IsClosed)
            {
                m_Rdr.Close();
            }
            try
            {
                OleDbCommand cmd = m_Verbindung.CreateCommand();
                cmd.CommandText = SQL;
                // A null transaction means the command runs outside any transaction.
                cmd.Transaction = m_Transaktion;

                // The reader is owned by this object; callers read it through Reader and must not
                // expect it to survive the next query.
                m_Rdr = cmd.ExecuteReader(CmdBehavior);
            }
            catch (Exception ex)
            {
                // Inside a transaction, the failure rolls back everything done since the
                // transaction began and starts a new one.
                TransaktionZuruecksetzen();
                string ErrMsg = String.Format("Fehler bei SQL-Abfrage: {0}\n\n{1}",
                    ex.Message, SQL);
                if (m_fgFlrMdg)
                {
                    MeldungsFenster.Zeigen(ErrMsg);
                }
                m_AusStatus = ErrMsg;

                OleDbException ole = ex as OleDbException;
                if (ole != null)
                {
                    try
                    {
                        // ErrorCode holds the HRESULT of the provider failure. Errors while
                        // reading it are ignored so the failure path still returns false.
                        m_OleDbExceptionFehlerCode = ole.ErrorCode;
                    }
                    catch { }
                }
                return false;
            }
            return true;
        }

        public bool SQLAktion(String SQL)
        {
            return SQLAktion(SQL, FehlerArten.None);
        }

        /// <summary>
        /// Runs a statement that returns no rows. fehlerArtZuIgnorieren is a set of flags; a
        /// failure whose text matches one of the chosen kinds counts as success.
        /// </summary>
        public bool SQLAktion(String SQL, FehlerArten fehlerArtZuIgnorieren)
        {
            m_AusStatus = String.Empty;
            try
            {
                OleDbCommand cmd = m_Verbindung.CreateCommand();
                cmd.CommandText = SQL;
                cmd.Transaction = m_Transaktion;

                // ExecuteNonQuery gives the number of affected rows. Per the ADO.NET contract it
                // is -1 for statements such as DDL.
                m_DSBetroffen = cmd.ExecuteNonQuery();
                if (_logger.IsDebugEnabled)
                {
                    _logger.Debug("\r\nDatabase: " + m_Verbindung.Database +
                        "\r\nDataSource: " + m_Verbindung.DataSource + "\r\n" + SQL);
                }
            }
            catch (Exception ex)
            {
                // An ignored error returns true without a rollback and leaves AusStatus empty and
                // DatensaetzeBetroffen at its previous value.
                if (IstFehlerZuIgnorieren(ex.Message, fehlerArtZuIgnorieren))
                {
                    if (_logger.IsWarnEnabled)
                    {
                        _logger.WarnFormat("\r\nFehlerart: {0}\r\nFehler: {1} \r\nSQL: \r\n{2}",
                            fehlerArtZuIgnorieren, ex.Message, SQL);
                    }
                    // A warning is written to the log so ignored failures stay visible.
                    return true;
                }

                // A real failure rolls back the open transaction and begins a new one before
                // reporting.
                TransaktionZuruecksetzen();
                string ErrMsg = String.Format("Fehler bei SQL-Aktion: {0}\n\n{1}",
                    ex.Message, SQL);

                if (m_fgFlrMdg)
                {
                    MeldungsFenster.Zeigen(ErrMsg);
                }
                m_AusStatus = ErrMsg;

                if (_logger.IsErrorEnabled)
                {
                    _logger.Error(SQL ?? "", ex);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rolls back and drops the current transaction. Without a transaction it just returns
        /// true.
        /// </summary>
        public bool TransaktionAbbrechen()
        {
            try
            {
                if (m_Transaktion != null)
                {
                    m_Transaktion.Rollback();
                    m_Transaktion = null;
                }
                return true;
            }
            catch (Exception ex)
            {
                // Here the error is either shown or stored in AusStatus, not both.
                if (m_fgFlrMdg)
                {
                    MeldungsFenster.Zeigen(ex);
                }
                else
                {
                    m_AusStatus = ex.Message;
                }
                return false;
            }
        }

        /// <summary>
        /// Commits and drops the current transaction. When there is none, it returns true without
        /// doing anything.
        /// </summary>
        public bool TransaktionBeenden()
        {
            try
            {
                // Statements run before TransaktionBeginnen are not part of this commit.
                if (m_Transaktion != null)
                {
                    m_Transaktion.Commit();
                }
                m_Transaktion = null;
                return true;
            }
            catch (Exception ex)
            {
                if (m_fgFlrMdg)
                {
                    MeldungsFenster.Zeigen(ex);
                }
                else
                {
                    m_AusStatus = ex.Message;
                }
                return false;
            }
        }

        /// <summary>
        /// Replaces m_Transaktion with a new transaction on the connection; the connection must be
        /// open.
        /// </summary>
        public bool TransaktionBeginnen()
        {
            try
            {
                m_Transaktion = m_Verbindung.BeginTransaction();
            }
            catch (Exception ex)
            {
                if (m_fgFlrMdg)
                {
                    MeldungsFenster.Zeigen(ex);
                }
                else
                {
                    m_AusStatus = ex.Message;
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Used by SQLAbfrage and SQLAktion after a failed statement. It does nothing when no
        /// transaction is active.
        /// </summary>
        void TransaktionZuruecksetzen()
        {
            if (m_Transaktion != null)
            {
                try
                {
                    m_Transaktion.Rollback();
                    // Starting again right away keeps the caller inside a transaction, so a later
                    // TransaktionBeenden or TransaktionAbbrechen still has one to act on.
                    TransaktionBeginnen();
                }
                catch
                {
                    // A failing rollback must not hide the original statement error.
                }
            }
        }


        /// <summary>
        /// IgnorePatternWhitespace drops unescaped spaces and line breaks from the patterns below.
        /// That is why literal spaces are written as "\ " and the alternatives can span several
        /// lines.
        /// </summary>
        static RegexOptions regexOptions = RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace;
        /// <summary>
        /// Each pattern joins German and English provider messages, an "ORA-" code and a "FEHLER:"
        /// code. IsMatch looks for these anywhere in the message.
        /// </summary>
        static readonly Regex regexIndexNichtVorhanden = new Regex(@"(Index\ .+\ in\ Tabelle\ .+\ nicht\ vorhanden)|
                                                                    (No\ such\ index\ .+\ on\ table\ .+)|
                                                                    (no\ such\ index)|
                                                                    (ORA-01418:\ .+)|
                                                                    (FEHLER:\ 42704:\ .+)", regexOptions);
        /// <summary>
        /// The ORA-00955 and 42P07 alternatives also appear in regexTabelleVorhanden, so either
        /// flag accepts those codes.
        /// </summary>
        static readonly Regex regexIndexVorhanden = new Regex(@"(Tabelle\ .+\ hat\ bereits\ einen\ Index\ mit\ dem\ Namen\ .+)|
                                                               (Table\ .+\ already\ has\ an\ index\ named\ .+)|
                                                               (index\ .+\ already\ exists)|
                                                               (ORA-00955:\ .+)|
                                                               (FEHLER:\ 42P07:\ .+)", regexOptions);
        static readonly Regex regexTabelleNichtVorhanden = new Regex(@"(Tabelle\ .+\ ist\ nicht\ vorhanden)|
                                                                      (Table\ .+\ does\ not\ exist)|
                                                                      (no\ such\ table:\ .+)|
                                                                      (ORA-00942:\ .+)|
                                                                      (FEHLER:\ 42P01:\ .+)", regexOptions);
        static readonly Regex regexTabelleVorhanden = new Regex(@"(Tabelle\ .+\ bereits\ vorhanden)|
                                                                 (Table\ .+\ already\ exists)|
                                                                 (table\ .+\ already\ exists)|
                                                                 (ORA-00955:\ .+)|
                                                                 (FEHLER:\ 42P07:\ .+)", regexOptions);
        static readonly Regex regexSpalteVorhanden = new Regex(@"(Feld\ .+\ bereits\ .*vorhanden)|
                                                                (Field\ .+\ already\ exists\ in\ table\ .+)|
                                                                (duplicate\ column\ name)|
                                                                (ORA-01430:\ .+)|
                                                                (FEHLER:\ 42701:\ .+)", regexOptions);
        static readonly Regex regexUniqueConstraintVerletzt = new Regex(@"(definieren\ Sie\ den\ Index\ neu,\ damit\ doppelte\ Einträge\ möglich\ sind)|
                                                                         (redefine\ the\ index\ to\ permit\ duplicate\ entries)|
                                                                         (UNIQUE\ constraint\ failed)|
                                                                         (ORA-00001:\ .+)|
                                                                         (PRIMARY\ KEY\ must\ be\ unique)", regexOptions);
        /// <summary>
        /// The (?#...) line is an inline regex comment and adds no alternative of its own.
        /// </summary>
        static readonly Regex regexConstraintVorhanden = new Regex(@"(Es\ gibt\ bereits\ eine\ Beziehung\ mit\ dem\ Namen\ .+\ in\ der\ aktuellen\ Datenbank)|
                                                                    (There\ is\ already\ a\ relationship\ named\ .+\ in\ the\ current\ database)|
                                                                    (?#Gibt es vermutlich nicht unter SQLite)
                                                                    (ORA-02275:\ .+)|
                                                                    (FEHLER:\ 42710:\ .+)", regexOptions);
        static readonly Regex regexKannTabelleWegenReferenzNichtLoeschen = new Regex(@"(Dies\ ist\ entweder\ der\ aktuelle\ Index,\ oder\ die\ Tabelle\ wird\ in\ einer\ Beziehung\ verwendet.)|
                                                                                      (It\ is\ either\ the\ current\ index\ or\ is\ used\ in\ a\ relationship)|
                                                                                      (?#Gibt es vermutlich nicht unter SQLite)
                                                                                      (ORA-02499:\ .+)|
                                                                                      (FEHLER:\ 2BP01:\ .+)", regexOptions);

        /// <summary>
        /// Matches only the German text, with the same escaped-space rule.
        /// </summary>
        static readonly Regex regexDatensatzGeloescht = new Regex(@"Datensatz\ ist\ gelöscht", regexOptions);

        /// <summary>
        /// Logger named after the declaring type; SQLAktion writes debug, warning and error entries
        /// to it.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Returns true when any requested flag's pattern matches the error text. For example,
        /// TabelleVorhanden | IndexVorhanden accepts an "ORA-00955: ..." message through the first
        /// check.
        /// </summary>
        private bool IstFehlerZuIgnorieren(string fehlerMeldung, FehlerArten fehlerArtZuIgnorieren)
        {
            if (fehlerArtZuIgnorieren == FehlerArten.None)
            {
                return false;
            }

            // Each flag is tested separately, so a combined value tries every chosen pattern in
            // this order and stops at the first match.
            if ((fehlerArtZuIgnorieren & FehlerArten.TabelleVorhanden) == FehlerArten.TabelleVorhanden
                && regexTabelleVorhanden.IsMatch(fehlerMeldung))
            {
                return true;
            }
            if ((fehlerArtZuIgnorieren & FehlerArten.TabelleNichtVorhanden) == FehlerArten.TabelleNichtVorhanden
                && regexTabelleNichtVorhanden.IsMatch(fehlerMeldung))
            {
                return true;
            }
            if ((fehlerArtZuIgnorieren & FehlerArten.SpalteBereitsVorhanden) == FehlerArten.SpalteBereitsVorhanden
                && regexSpalteVorhanden.IsMatch(fehlerMeldung))
            {
                return true;
            }
            if ((fehlerArtZuIgnorieren & FehlerArten.IndexVorhanden) == FehlerArten.IndexVorhanden
                && regexIndexVorhanden.IsMatch(fehlerMeldung))
            {
                return true;
            }
            if ((fehlerArtZuIgnorieren & FehlerArten.IndexNichtVorhanden) == FehlerArten.IndexNichtVorhanden
                && regexIndexNichtVorhanden.IsMatch(fehlerMeldung))
            {
                return true;
            }
            if ((fehlerArtZuIgnorieren & FehlerArten.UniqueConstraintVerletzt) == FehlerArten.UniqueConstraintVerletzt
                && regexUniqueConstraintVerletzt.IsMatch(fehlerMeldung))
            {
                return true;
            }
            if ((fehlerArtZuIgnorieren & FehlerArten.DatensatzGeloescht) == FehlerArten.DatensatzGeloescht
                && regexDatensatzGeloescht.IsMatch(fehlerMeldung))
            {
                return true;
            }
            if ((fehlerArtZuIgnorieren & FehlerArten.ConstraintBereitsVorhanden) == FehlerArten.ConstraintBereitsVorhanden
                && regexConstraintVorhanden.IsMatch(fehlerMeldung))
            {
                return true;
            }
            if ((fehlerArtZuIgnorieren & FehlerArten.KannTabelleWegenReferenzNichtLoeschen) == FehlerArten.KannTabelleWegenReferenzNichtLoeschen
                && regexKannTabelleWegenReferenzNichtLoeschen.IsMatch(fehlerMeldung))
            {
                return true;
            }

            return false;
        }
    }
}
