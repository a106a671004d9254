/*
 * Wraps one ADO.NET connection chosen by a provider name and a connection string, and runs SQL
 * text as queries or as statements. Failures are shown in a dialog or written to AusStatus,
 * depending on m_fgFlrMdg. Verbinden must run first: it picks the provider factory, opens the
 * connection and stores Provider and VerbindungsString, which TransaktionZuruecksetzen and Klonen
 * later reuse. SQLAbfrage keeps a single open reader, read through Reader, while SQLAktion records
 * the affected row count. Statements join the transaction in m_Transaktion, and a failed statement
 * rolls it back, reconnects and starts a fresh one.
 */
using log4net;
using Npgsql;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using System.Security;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SYVELIOErweiterungen;

namespace SYVELIO
{
    /// <summary>
    /// Holds at most one connection, one open reader and one transaction at a time. Schliessen
    /// releases them in the order reader, transaction, connection.
    /// </summary>
    public class DBFactory : IDisposable
    {
        /// <summary>
        /// After each successful SQLAktion the statement text is logged at debug level. On failure
        /// it is logged at error level together with the exception.
        /// </summary>
        private static readonly log4net.ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// The field is static, so the directory captured by the first instance is shared by all
        /// instances and restored by every Verbinden.
        /// </summary>
        private static string _arbeitsVerzeichnis;
        private bool _disposed;
        /// <summary>
        /// Keeps TransaktionBeginnen from opening a second transaction. The SQLAktion overload that
        /// takes FehlerArten also uses it to decide whether to attach m_Transaktion.
        /// </summary>
        private bool _istInTransaktion = false;
        /// <summary>
        /// True by default, which sends errors to a dialog. When false they are written to
        /// AusStatus instead. Felder and the Oracle restart path in Verbinden set AusStatus in both
        /// cases.
        /// </summary>
        protected bool m_fgFlrMdg = true;
        protected string m_AusStatus;
        protected int m_DSBetroffen;
        /// <summary>
        /// Set once per instance by the SQLite branch of Verbinden, so reconnects through
        /// TransaktionZuruecksetzen do not register the functions again. Klonen copies it to the
        /// clone.
        /// </summary>
        protected bool m_fgSQLiteFunktionenRegistriert = false;
        /// <summary>
        /// Holds the reader from the latest SQLAbfrage. Each new query closes the previous reader
        /// before replacing it.
        /// </summary>
        protected DbDataReader m_Rdr;
        protected DbTransaction m_Transaktion;
        protected DbConnection m_Verbindung;
        public DbProviderFactory m_DbFactory;

        public DBFactory()
        {
            // Only the first construction captures the directory. Later instances keep the stored
            // value even if the current directory has changed since.
            if (String.IsNullOrEmpty(_arbeitsVerzeichnis))
            {
                _arbeitsVerzeichnis = Directory.GetCurrentDirectory();
            }
        }

        /// <summary>
        /// Runs Dispose with false, so Schliessen is never called from the finalizer and the
        /// reader, transaction and connection are left to their own finalization.
        /// </summary>
        ~DBFactory()
        {
            Dispose(false);
        }

        /// <summary>
        /// The _disposed flag makes a second call do nothing, whether it comes from Dispose or from
        /// the finalizer.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    this.Schliessen();
                }
                this._disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Closes the reader, disposes the transaction without committing, and closes and disposes
        /// the connection. Any exception is swallowed, so this method never throws. The fields keep
        /// their references afterwards, so using the object again needs a new Verbinden.
        /// </summary>
        public void Schliessen()
        {
            try
            {
                if (m_Rdr != null)
                {
                    if (!m_Rdr.IsClosed)
                    {
                        m_Rdr.Close();
                    }
                    m_Rdr.Dispose();
                }
                if (m_Transaktion != null)
                {
                    m_Transaktion.Dispose();
                    _istInTransaktion = false;
                }
                if (m_Verbindung != null)
                {
                    if (m_Verbindung.State == ConnectionState.Open)
                    {
                        m_Verbindung.Close();
                    }
                    m_Verbindung.Dispose();
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Verbinden calls this before anything else, so whatever is resolved against the current
        /// directory while connecting sees the directory captured at first construction.
        /// </summary>
        private static void SetzeArbeitsverzeichnisZurueck()
        {
            Directory.SetCurrentDirectory(_arbeitsVerzeichnis);
        }

        /// <summary>
        /// MemberwiseClone copies Provider, VerbindungsString, the error flag, AusStatus and the
        /// SQLite registration flag. The reader, transaction and connection are cleared, so the
        /// clone shares no open objects with this instance. The clone has no connection yet, so
        /// Verbinden(Provider, VerbindungsString) must run before SQLAbfrage or SQLAktion, which
        /// dereference m_Verbindung. For System.Data.OleDb the clone gets OleDbFactory.Instance.
        /// </summary>
        public DBFactory Klonen()
        {
            DBFactory kloneDBFactory = (DBFactory)this.MemberwiseClone();
            kloneDBFactory.m_DbFactory = this.Provider == "System.Data.OleDb" ? OleDbFactory.Instance : DbProviderFactories.GetFactory(this.Provider);
            kloneDBFactory.m_Rdr = null;
            kloneDBFactory.m_Transaktion = null;
            kloneDBFactory._istInTransaktion = false;
            kloneDBFactory.m_Verbindung = null;
            return kloneDBFactory;
        }

        /// <summary>
        /// Returns false when the user-level NLS_LANG variable was missing, after setting it to a
        /// default value. An existing value leaves the result true. A SecurityException during the
        /// read also leaves it true, one during the write leaves it false, and in both cases the
        /// message is shown or stored.
        /// </summary>
        private bool PruefeOracleLanguageSettings()
        {
            bool isLanguageSettingTrue = true;
            try
            {
                String var = Environment.GetEnvironmentVariable("NLS_LANG", EnvironmentVariableTarget.User);
                if (String.IsNullOrEmpty(var))
                {
                    isLanguageSettingTrue = false;
                    // A user-level variable is written to the user's environment rather than to
                    // the running process. The new value therefore only takes effect after a
                    // restart, which is what the message in Verbinden asks for.
                    Environment.SetEnvironmentVariable("NLS_LANG", "GERMAN_GERMANY.WE8MSWIN1252", EnvironmentVariableTarget.User);
                }
            }
            catch (SecurityException se)
            {
                string msg = String.Format("Fehlende Rechte bei Setzen der Umgebungsvariable \"NLS_LANG\": {0}", se.Message);
                if (m_fgFlrMdg)
                {
                    MessageBox.Show(msg);
                }
                else
                {
                    AusStatus = msg;
                }
            }
            return isLanguageSettingTrue;
        }

        /// <summary>
        /// Looks the property up by reflection, so commands of other providers, which lack it, are
        /// left unchanged.
        /// </summary>
        private void SetzeOracleInitialLONGFetchSize(DbCommand command, int wert)
        {
            PropertyInfo prop = command.GetType().GetProperty("InitialLONGFetchSize");
            if (prop != null)
            {
                prop.SetValue(command, wert);
            }
        }

        /// <summary>
        /// Calls GetSessionInfo and SetSessionInfo by reflection, so it only suits Oracle
        /// connection types. When NumericCharacters is ",." (comma as decimal separator), it is
        /// swapped to ".,", so numbers rendered as text use a dot, e.g. 1234.5 instead of 1234,5.
        /// </summary>
        private void SetzeOracleSessionInfo(DbConnection m_Verbindung)
        {
            Object result = m_Verbindung.GetType().GetMethod("GetSessionInfo", new Type[] { }).Invoke(m_Verbindung, null);
            System.Reflection.PropertyInfo propInfo = result.GetType().GetProperty("NumericCharacters");
            string numericChar = propInfo.GetValue(result, null).ToString();
            if (numericChar == ",.")
            {
                propInfo.SetValue(result, ".,", null);
                m_Verbindung.GetType().GetMethod("SetSessionInfo").Invoke(m_Verbindung, new object[] { result });
            }
        }

        /// <summary>
        /// Sizes the fetch buffer for anzahlTupel rows: RowSize times anzahlTupel, e.g. a RowSize
        /// of 200 with the default 1000 gives 200000. Readers without RowSize or FetchSize are left
        /// unchanged.
        /// </summary>
        public static void SetzeOracleFetchSize(DbDataReader reader, long anzahlTupel = 1000)
        {
            PropertyInfo rowSizeProp = reader.GetType().GetProperty("RowSize");
            if (rowSizeProp != null)
            {
                Object rowSize = rowSizeProp.GetValue(reader, null);
                PropertyInfo fetchSizeProp = reader.GetType().GetProperty("FetchSize");
                if (fetchSizeProp != null)
                {
                    fetchSizeProp.SetValue(reader, (long)rowSize * anzahlTupel);
                }
            }
        }

        /// <summary>
        /// Sets FetchSize to the given value as is. Commands without the property are left
        /// unchanged.
        /// </summary>
        public static void SetzeOracleFetchSize(DbCommand command, long fetchSize)
        {
            PropertyInfo fetchSizeProp = command.GetType().GetProperty("FetchSize");
            if (fetchSizeProp != null)
            {
                fetchSizeProp.SetValue(command, fetchSize);
            }
        }

        /// <summary>
        /// Reads column metadata without fetching rows: WHERE 1=2 matches nothing, while KeyInfo
        /// still returns the schema table. TabellenName is inserted into the SQL unchanged. Returns
        /// null on any failure, and an empty list only when the schema has no rows.
        /// </summary>
        public System.Collections.Generic.List<DBFeldInfo> Felder(string TabellenName)
        {
            System.Collections.Generic.List<DBFeldInfo> felder = new System.Collections.Generic.List<DBFeldInfo>();
            string SQL = String.Format("SELECT * FROM {0} WHERE 1=2", TabellenName);
            try
            {
                if (!SQLAbfrage(SQL, System.Data.CommandBehavior.KeyInfo))
                {
                    return null;
                }
                using (DataTable schema = Reader.GetSchemaTable())
                {
                    if (schema == null)
                    {
                        return null;
                    }
                    foreach (DataRow row in schema.Rows)
                    {
                        DBFeldInfo feldInfo = new DBFeldInfo();
                        feldInfo.Name = row[System.Data.Common.SchemaTableColumn.ColumnName].ToString();
                        feldInfo.Typ = row[System.Data.Common.SchemaTableColumn.DataType].ToString();
                        // Strips the namespace from the CLR type name, so System.String becomes
                        // String.
                        feldInfo.Typ = feldInfo.Typ.Replace("System.", String.Empty);
                        feldInfo.NumericPrecision = row[System.Data.Common.SchemaTableColumn.NumericPrecision].ToString();
                        feldInfo.NumericScale = row[System.Data.Common.SchemaTableColumn.NumericScale].ToString();
                        // A value that does not parse as a boolean counts as nullable. DBNull, for
                        // example, renders as an empty string.
                        if (!Boolean.TryParse(row[System.Data.Common.SchemaTableColumn.AllowDBNull].ToString(), out feldInfo.Nullable))
                        {
                            feldInfo.Nullable = true;
                        }
                        // A Decimal column with scale 0 is listed as Int32. For example, precision
                        // 10 with scale 0 comes back as Decimal and "0" and ends up as Int32.
                        if (feldInfo.Typ == "Decimal" && feldInfo.NumericScale == "0")
                        {
                            feldInfo.Typ = "Int32";
                        }
                        felder.Add(feldInfo);
                    }
                }
                // Closes the schema reader on the success path. After an exception it stays open
                // until the next SQLAbfrage or Schliessen.
                Reader.Close();
            }
            catch (Exception ex)
            {
                AusStatus = ex.Message;
                if (m_fgFlrMdg)
                {
                    MeldungsFenster.Zeigen(ex);
                }
                return null;
            }
            return felder;
        }

        public bool SQLAbfrage(string SQL)
        {
            return SQLAbfrage(SQL, System.Data.CommandBehavior.Default);
        }

        public bool SQLAbfrage(string sql, int initialLongFetchSize)
        {
            return SQLAbfrage(sql, System.Data.CommandBehavior.Default, initialLongFetchSize);
        }

        /// <summary>
        /// Opens the connection on demand and leaves the result in m_Rdr for Reader. The command is
        /// disposed when the using block ends, while the reader it returned is kept.
        /// </summary>
        public bool SQLAbfrage(string SQL, System.Data.CommandBehavior CmdBehavior, int initialLONGFetchSize = 0)
        {
            // Only one reader is kept, so an open previous reader is closed before being replaced.
            if (m_Rdr != null && !m_Rdr.IsClosed)
            {
                m_Rdr.Close();
            }
            string s;
            try
            {
                if (m_Verbindung.State != ConnectionState.Open)
                {
                    m_Verbindung.Open();
                }
                using (DbCommand command = m_Verbindung.CreateCommand())
                {
                    // Zero leaves the command unchanged. A non-zero value only takes effect where
                    // the command exposes InitialLONGFetchSize.
                    if (initialLONGFetchSize != 0)
                    {
                        SetzeOracleInitialLONGFetchSize(command, initialLONGFetchSize);
                    }
                    command.CommandText = SQL;
                    // Always assigned, and null when no transaction is open.
                    command.Transaction = m_Transaktion;
                    m_Rdr = command.ExecuteReader(CmdBehavior);
                }
            }
            catch (Exception ex)
            {
                // Rolls back and restarts an open transaction before reporting. Work done earlier
                // in that transaction is lost, and later statements run in the new one.
                TransaktionZuruecksetzen();
                s = String.Format("Fehler bei SQL-Abfrage: {0}\n\n{1}", ex.Message, SQL);
                if (m_fgFlrMdg)
                {
                    MeldungsFenster.Zeigen(s);
                }
                else
                {
                    AusStatus = s;
                }
                return false;
            }
            return true;
        }

        public bool SQLAktion(string SQL)
        {
            return SQLAktion(SQL, FehlerArten.None);
        }

        /// <summary>
        /// Returns true on success, and also when the error matches a kind flagged in
        /// fehlerArtZuIgnorieren. In that case the transaction is not touched and
        /// DatensaetzeBetroffen keeps its previous value.
        /// </summary>
        public bool SQLAktion(string SQL, FehlerArten fehlerArtZuIgnorieren)
        {
            try
            {
                if (m_Verbindung.State != ConnectionState.Open)
                {
                    m_Verbindung.Open();
                }
                using (DbCommand command = m_Verbindung.CreateCommand())
                {
                    command.CommandText = SQL;
                    // For SQLite, and whenever no transaction is open, the command runs without an
                    // explicit transaction.
                    if (Provider != "System.Data.SQLite" && _istInTransaktion)
                    {
                        command.Transaction = m_Transaktion;
                    }
                    m_DSBetroffen = command.ExecuteNonQuery();
                    if (_logger.IsDebugEnabled)
                    {
                        _logger.Debug("\r\n" +
                            "Database: " + m_Verbindung.Database + "\r\n" +
                            "DataSource: " + m_Verbindung.DataSource + "\r\n" +
                            SQL);
                    }
                }
            }
            catch (Exception ex)
            {
                // An ignored error is only logged as a warning, e.g. a CREATE TABLE failing with
                // ORA-00955 while FehlerArten.TabelleVorhanden is set.
                if (IstFehlerZuIgnorieren(ex.Message, fehlerArtZuIgnorieren))
                {
                    if (_logger.IsWarnEnabled) { _logger.WarnFormat(string.Format("\r\nFehlerart: {0}\r\nFehler: {1} \r\nSQL: \r\n{2}", fehlerArtZuIgnorieren, ex.Message, SQL)); }
                    return true;
                }
                TransaktionZuruecksetzen();
                string Fehler = String.Format("Fehler bei SQL-Aktion: {0}\n\n{1}", ex.Message, SQL);
                if (m_fgFlrMdg)
                {
                    MeldungsFenster.Zeigen(Fehler);
                }
                else
                {
                    AusStatus = Fehler;
                }
                if (_logger.IsErrorEnabled) { _logger.Error(SQL ?? "", ex); }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Behaves like the FehlerArten overload with nothing to ignore, but hands the exception
        /// back through ex, which is left untouched on success. The transaction is attached for
        /// every provider, including SQLite.
        /// </summary>
        public bool SQLAktion(string SQL, ref Exception ex)
        {
            try
            {
                if (m_Verbindung.State != ConnectionState.Open)
                {
                    m_Verbindung.Open();
                }
                using (DbCommand command = m_Verbindung.CreateCommand())
                {
                    command.CommandText = SQL;
                    command.Transaction = m_Transaktion;
                    m_DSBetroffen = command.ExecuteNonQuery();
                    if (_logger.IsDebugEnabled)
                    {
                        _logger.Debug("\r\n" +
                            "Database: " + m_Verbindung.Database + "\r\n" +
                            "DataSource: " + m_Verbindung.DataSource + "\r\n" +
                            SQL);
                    }
                }
            }
            catch (Exception e)
            {
                TransaktionZuruecksetzen();
                if (_logger.IsErrorEnabled) { _logger.Error(SQL ?? "", e); }
                string Fehler = String.Format("Fehler bei SQL-Aktion: {0}\n\n{1}", e.Message, SQL);
                if (m_fgFlrMdg)
                {
                    MeldungsFenster.Zeigen(Fehler);
                }
                else
                {
                    AusStatus = Fehler;
                }
                ex = e;
                return false;
            }
            return true;
        }

        /// <summary>
        /// FehlerArten is tested bit by bit, so kinds can be combined with |. Each set flag is
        /// checked against its own pattern, and the first match returns true. For example,
        /// TabelleVorhanden | IndexVorhanden with the message "index ix1 already exists" matches
        /// regexIndexVorhanden.
        /// </summary>
        protected bool IstFehlerZuIgnorieren(string fehlerMeldung, FehlerArten fehlerArtZuIgnorieren)
        {
            if (fehlerArtZuIgnorieren == FehlerArten.None)
            {
                return false;
            }
            if ((fehlerArtZuIgnorieren & FehlerArten.TabelleVorhanden) == FehlerArten.TabelleVorhanden &&
                regexTabelleVorhanden.IsMatch(fehlerMeldung))
            {
                return true;
            }
            if ((fehlerArtZuIgnorieren & FehlerArten.TabelleNichtVorhanden) == FehlerArten.TabelleNichtVorhanden &&
                regexTabelleNichtVorhanden.IsMatch(fehlerMeldung))
            {
                return true;
            }
            if ((fehlerArtZuIgnorieren & FehlerArten.IndexVorhanden) == FehlerArten.IndexVorhanden &&
                regexIndexVorhanden.IsMatch(fehlerMeldung))
            {
                return true;
            }
            if ((fehlerArtZuIgnorieren & FehlerArten.IndexNichtVorhanden) == FehlerArten.IndexNichtVorhanden &&
                regexIndexNichtVorhanden.IsMatch(fehlerMeldung))
            {
                return true;
            }
            if ((fehlerArtZuIgnorieren & FehlerArten.UniqueConstraintVerletzt) == FehlerArten.UniqueConstraintVerletzt &&
                regexUniqueConstraintVerletzt.IsMatch(fehlerMeldung))
            {
                return true;
            }
            if ((fehlerArtZuIgnorieren & FehlerArten.DatensatzGeloescht) == FehlerArten.DatensatzGeloescht &&
                regexDatensatzGeloescht.IsMatch(fehlerMeldung))
            {
                return true;
            }
            if ((fehlerArtZuIgnorieren & FehlerArten.SpalteBereitsVorhanden) == FehlerArten.SpalteBereitsVorhanden &&
                regexSpalteVorhanden.IsMatch(fehlerMeldung))
            {
                return true;
            }
            if ((fehlerArtZuIgnorieren & FehlerArten.ConstraintBereitsVorhanden) == FehlerArten.ConstraintBereitsVorhanden &&
                regexConstraintVorhanden.IsMatch(fehlerMeldung))
            {
                return true;
            }
            if ((fehlerArtZuIgnorieren & FehlerArten.KannTabelleWegenReferenzNichtLoeschen) == FehlerArten.KannTabelleWegenReferenzNichtLoeschen &&
                regexKannTabelleWegenReferenzNichtLoeschen.IsMatch(fehlerMeldung))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// IgnorePatternWhitespace lets each pattern span several lines with one alternative per
        /// line, which is why literal spaces are escaped. (?#...) groups are inline comments.
        /// </summary>
        private static RegexOptions regexOptions = RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace;

        /// <summary>
        /// Most patterns list a German text, an English text, a SQLite text, an ORA code and a
        /// five-character SQLSTATE code. Matching ignores case and is not anchored, so the text may
        /// appear anywhere in the message.
        /// </summary>
        private static Regex regexIndexNichtVorhanden = new Regex(@"(Index\ .+\ in\ Tabelle\ .+\ nicht\ vorhanden)|
                                                                    (No\ such\ index\ .+\ on\ table\ .+)|
                                                                    (no\ such\ index)|
                                                                    (ORA-01418:\ .+)|
                                                                    (42704:\ .+)", regexOptions);

        private static Regex regexIndexVorhanden = new Regex(@"(Tabelle\ .+\ hat\ bereits\ einen\ Index\ mit\ dem\ Namen\ .+)|
                                                               (Table\ .+\ already\ has\ an\ index\ named\ .+)|
                                                               (index\ .+\ already\ exists)|
                                                               (ORA-00955:\ .+)|
                                                               (42P07:\ .+)", regexOptions);

        private static Regex regexTabelleNichtVorhanden = new Regex(@"(Tabelle\ .+\ ist\ nicht\ vorhanden)|
                                                                      (Table\ .+\ does\ not\ exist)|
                                                                      (no\ such\ table:\ .+)|
                                                                      (ORA-00942:\ .+)|
                                                                      (42P01:\ .+)", regexOptions);

        /// <summary>
        /// Shares ORA-00955 and 42P07 with regexIndexVorhanden, so such an error is ignored when
        /// either of the two flags is set.
        /// </summary>
        private static Regex regexTabelleVorhanden = new Regex(@"(Tabelle\ .+\ bereits\ vorhanden)|
                                                                 (Table\ .+\ already\ exists)|
                                                                 (table\ .+\ already\ exists)|
                                                                 (ORA-00955:\ .+)|
                                                                 (42P07:\ .+)", regexOptions);

        private static Regex regexSpalteVorhanden = new Regex(@"(Feld\ .+\ bereits\ .*vorhanden)|
                                                                (Field\ .+\ already\ exists\ in\ table\ .+)|
                                                                (duplicate\ column\ name)|
                                                                (ORA-01430:\ .+)|
                                                                (42701:\ .+)", regexOptions);

        /// <summary>
        /// Ends with a primary key text instead of a SQLSTATE code.
        /// </summary>
        private static Regex regexUniqueConstraintVerletzt = new Regex(@"(definieren\ Sie\ den\ Index\ neu,\ damit\ doppelte\ Einträge\ möglich\ sind)|
                                                                         (redefine\ the\ index\ to\ permit\ duplicate\ entries)|
                                                                         (UNIQUE\ constraint\ failed)|
                                                                         (ORA-00001:\ .+)|
                                                                         (PRIMARY\ KEY\ must\ be\ unique)", regexOptions);

        private static Regex regexConstraintVorhanden = new Regex(@"(Es\ gibt\ bereits\ eine\ Beziehung\ mit\ dem\ Namen\ .+\ in\ der\ aktuellen\ Datenbank)|
                                                                    (There\ is\ already\ a\ relationship\ named\ .+\ in\ the\ current\ database)|
                                                                    (?#Gibt es vermutlich nicht unter SQLite)
                                                                    (ORA-02275:\ .+)|
                                                                    (42710:\ .+)", regexOptions);

        private static Regex regexKannTabelleWegenReferenzNichtLoeschen = new Regex(@"(Dies\ ist\ entweder\ der\ aktuelle\ Index,\ oder\ die\ Tabelle\ wird\ in\ einer\ Beziehung\ verwendet.)|
                                                                                      (It\ is\ either\ the\ current\ index\ or\ is\ used\ in\ a\ relationship)|
                                                                                      (?#Gibt es vermutlich nicht unter SQLite)
                                                                                      (ORA-02499:\ .+)|
                                                                                      (2BP01:\ .+)", regexOptions);

        /// <summary>
        /// Matches the German text only.
        /// </summary>
        private static Regex regexDatensatzGeloescht = new Regex(@"Datensatz\ ist\ gelöscht", regexOptions);

        /// <summary>
        /// Does nothing without an open transaction. Otherwise it rolls back, reconnects with the
        /// stored Provider and VerbindungsString and begins a new transaction, so the object stays
        /// in transaction mode after a failed statement.
        /// </summary>
        protected void TransaktionZuruecksetzen()
        {
            if (m_Transaktion != null)
            {
                try
                {
                    m_Transaktion.Rollback();
                }
                catch
                {
                    // A failing rollback must not hide the original statement error.
                }
                _istInTransaktion = false;
                Verbinden(this.Provider, this.VerbindungsString);
                TransaktionBeginnen();
            }
        }

        /// <summary>
        /// Rolls back and reconnects. The finally block always clears the transaction state, even
        /// when the rollback or the reconnect fails, so a later TransaktionBeginnen starts fresh.
        /// </summary>
        public bool TransaktionAbbrechen()
        {
            try
            {
                if (m_Transaktion != null)
                {
                    m_Transaktion.Rollback();
                }
                Verbinden(this.Provider, this.VerbindungsString);
                return true;
            }
            catch (Exception ex)
            {
                if (_logger.IsErrorEnabled) { _logger.Error(ex.StackTrace); }
                if (m_fgFlrMdg)
                {
                    MeldungsFenster.Zeigen(ex);
                }
                else
                {
                    AusStatus = ex.Message;
                }
                return false;
            }
            finally
            {
                this.m_Transaktion = null;
                this._istInTransaktion = false;
            }
        }

        /// <summary>
        /// Commits the transaction. Without a transaction it returns true and does nothing.
        /// </summary>
        public bool TransaktionBeenden()
        {
            try
            {
                if (m_Transaktion != null)
                {
                    m_Transaktion.Commit();
                }
                return true;
            }
            catch (Exception ex)
            {
                if (_logger.IsErrorEnabled) { _logger.Error(ex.StackTrace); }
                // When the commit fails, the transaction is rolled back unless its type is
                // NpgsqlTransaction.
                if (m_Transaktion.GetType().Name != "NpgsqlTransaction")
                {
                    m_Transaktion?.Rollback();
                }
                if (m_fgFlrMdg)
                {
                    MeldungsFenster.Zeigen(ex);
                }
                else
                {
                    AusStatus = ex.Message;
                }
                return false;
            }
            finally
            {
                m_Transaktion = null;
                _istInTransaktion = false;
            }
        }

        /// <summary>
        /// Returns true without starting anything when a transaction is already open. Otherwise it
        /// needs the connection opened by Verbinden.
        /// </summary>
        public bool TransaktionBeginnen()
        {
            if (_istInTransaktion)
            {
                return true;
            }
            try
            {
                m_Transaktion = m_Verbindung.BeginTransaction();
                _istInTransaktion = true;
            }
            catch (Exception ex)
            {
                if (_logger.IsErrorEnabled) { _logger.Error(ex.StackTrace); }
                if (m_fgFlrMdg)
                {
                    MeldungsFenster.Zeigen(ex);
                }
                else
                {
                    AusStatus = ex.Message;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns null outside a transaction.
        /// </summary>
        public DbTransaction Transaktion()
        {
            return m_Transaktion;
        }
        /// <summary>
        /// Returns false on any failure, with the message shown or stored and then logged. Provider
        /// and VerbindungsString are only updated after the connection has opened.
        /// </summary>
        public bool Verbinden(string provider, string VerbStr)
        {
            SetzeArbeitsverzeichnisZurueck();

            try
            {
                // The old connection is closed and disposed only while it is still open.
                if (m_Verbindung != null)
                {
                    if (m_Verbindung.State == ConnectionState.Open)
                    {
                        m_Verbindung.Close();
                        m_Verbindung.Dispose();
                    }
                }
                // Any provider name containing SQLite, in any case, takes this branch.
                if (Regex.IsMatch(provider, "SQLite", RegexOptions.IgnoreCase))
                {
                    if (!m_fgSQLiteFunktionenRegistriert)
                    {
                        // Registration is skipped when the provider reports exactly version
                        // 1.0.98.0. The flag is set in both cases.
                        if (SQLiteConnection.ProviderVersion != "1.0.98.0")
                        {
                            SQLiteFunktionenRegistrieren();
                        }
                        m_fgSQLiteFunktionenRegistriert = true;
                    }
                }
                // Unter Mono liefert DbProviderFactories für "System.Data.OleDb" nur den nicht umgesetzten OleDb-Stub: hier der
                // Access-Ersatz, bei einem Oracle-Provider im Verbindungsstring der Oracle-Ersatz.
                m_DbFactory = provider == "System.Data.OleDb" ? OleDbFactory.Fuer(VerbStr) : DbProviderFactories.GetFactory(provider);
                m_Verbindung = m_DbFactory.CreateConnection();
                // Recognizes both the unmanaged and the managed Oracle client by the connection's
                // full type name.
                bool isOracleConnection = m_Verbindung.GetType().FullName == "Oracle.DataAccess.Client.OracleConnection" ||
                                          m_Verbindung.GetType().FullName == "Oracle.ManagedDataAccess.Client.OracleConnection";
                m_Verbindung.ConnectionString = VerbStr;

                try
                {
                    m_Verbindung.Open();
                }
                catch (Exception ex)
                {
                    // Only an Oracle exception on the first open leads to a retry: NLS_LANG is
                    // checked and set if missing, then the open is tried once more. Any other
                    // error is rethrown to the outer catch.
                    if (isOracleConnection && ex.GetType().FullName.EndsWith("OracleException"))
                    {
                        bool isLanguageSettingTrue = PruefeOracleLanguageSettings();
                        try
                        {
                            m_Verbindung.Open();
                        }
                        catch (Exception)
                        {
                            // If NLS_LANG was already set, the second failure goes to the outer
                            // catch. If it was just set, the user is asked to restart, because the
                            // running process cannot see the new user-level value.
                            if (isLanguageSettingTrue)
                            {
                                throw;
                            }
                            string msg = "Konnte Verbindung nicht herstellen. Bitte starten Sie das Programm erneut.";
                            if (m_fgFlrMdg)
                            {
                                MeldungsFenster.Zeigen(msg);
                            }
                            this.AusStatus = msg;
                            return false;
                        }
                    }
                    else
                    {
                        throw;
                    }
                }

                if (isOracleConnection)
                {
                    SetzeOracleSessionInfo(m_Verbindung);
                }

                this.VerbindungsString = VerbStr;
                this.Provider = provider;
            }
            catch (Exception ex)
            {
                // Masks the password before the text is shown or logged. .+ is greedy, so
                // everything from the value to the end is replaced, e.g. "Data
                // Source=db;Password=abc;User=x" becomes "Data Source=db;Password=***".
                string VerbStrAusgabe = Regex.Replace(VerbStr, @"((Jet\s*OLEDB:Database\s*)?(Password|Pwd)\s*=\s*)(.+)(?!;)", "$1***", RegexOptions.IgnoreCase);
                // Prefers the inner exception's message when there is one.
                string Fehler = String.Format("Kann Verbindung '{0}' nicht herstellen!\n{1}\n\n{2})", VerbStrAusgabe,
                                                                                                     ex.InnerException != null ? ex.InnerException.Message : ex.Message,
                                                                                                     ex.StackTrace);
                if (m_fgFlrMdg)
                {
                    MeldungsFenster.Zeigen(Fehler);
                }
                else
                {
                    this.AusStatus = Fehler;
                }
                if (_logger.IsErrorEnabled) { _logger.Error(Fehler, ex); }
                return false;
            }

            return true;
        }
        /// <summary>
        /// Holds the latest error text. It is not cleared on success, so an older value stays until
        /// the next error.
        /// </summary>
        public string AusStatus
        {
            get
            {
                return this.m_AusStatus;
            }
            set
            {
                this.m_AusStatus = value;
            }
        }

        /// <summary>
        /// Holds the count returned by ExecuteNonQuery in the last SQLAktion that ran without
        /// error.
        /// </summary>
        public int DatensaetzeBetroffen
        {
            get
            {
                return m_DSBetroffen;
            }
            set
            {
                m_DSBetroffen = value;
            }
        }

        /// <summary>
        /// Write-only switch for m_fgFlrMdg.
        /// </summary>
        public bool FehlerMeldungAusgeben
        {
            set
            {
                this.m_fgFlrMdg = value;
            }
        }

        public string Provider { get; set; }

        public DbDataReader Reader
        {
            get
            {
                return this.m_Rdr;
            }
        }

        /// <summary>
        /// Returns null without an open connection. Otherwise returns the TABLE_NAME column of the
        /// provider's Tables schema collection, whose contents depend on the provider.
        /// </summary>
        public List<String> Tabellen
        {
            get
            {
                if (this.m_Verbindung == null || this.m_Verbindung.State != ConnectionState.Open)
                {
                    return null;
                }
                List<String> tables = new List<string>();
                var schemaInformation = this.m_Verbindung.GetSchema("Tables");
                foreach (DataRow row in schemaInformation.Rows)
                {
                    string tabellenName = row["TABLE_NAME"].ToString();
                    tables.Add(tabellenName);
                }
                return tables;
            }
        }

        public DbConnection Verbindung
        {
            get
            {
                return m_Verbindung;
            }
        }

        public string VerbindungsString { get; set; }

        /// <summary>
        /// Makes the custom functions callable by name in SQL text. Verbinden calls it at most once
        /// per instance.
        /// </summary>
        private void SQLiteFunktionenRegistrieren()
        {
            SQLiteFunction.RegisterFunction(typeof(SQLiteRegExp));
            SQLiteFunction.RegisterFunction(typeof(SQLiteRegExpLike));
            SQLiteFunction.RegisterFunction(typeof(SQLiteRegExpSubstr));
            SQLiteFunction.RegisterFunction(typeof(SQLiteRegExpReplace));
            SQLiteFunction.RegisterFunction(typeof(SQLiteTrunc));
            SQLiteFunction.RegisterFunction(typeof(SQLiteTruncFormat));
            SQLiteFunction.RegisterFunction(typeof(SQLiteAddMonths));
            SQLiteFunction.RegisterFunction(typeof(SQLiteAddDays));
            SQLiteFunction.RegisterFunction(typeof(SQLiteToDate));
            SQLiteFunction.RegisterFunction(typeof(SQLiteOS_User));
            SQLiteFunction.RegisterFunction(typeof(SQLiteToCharFormatiert));
            SQLiteFunction.RegisterFunction(typeof(SQLiteToChar));
            SQLiteFunction.RegisterFunction(typeof(SQLiteToNumber));
            SQLiteFunction.RegisterFunction(typeof(SQLiteSysGuid));
            SQLiteFunction.RegisterFunction(typeof(SQLiteRawToHex));
            SQLiteFunction.RegisterFunction(typeof(SQLiteStddev));
        }
    }
}
