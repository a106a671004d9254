/*
 * Wraps one SQLite connection together with a single shared data reader and an optional shared
 * transaction, and copies tables from other databases into SQLite. Verbinden must open the
 * connection before anything else, because the field starts without a connection string.
 * SQLAbfrage and SQLAktion attach the current transaction to every command, and a failed statement
 * rolls that transaction back and starts a new one. The import methods read column metadata from
 * the source, drop and recreate the target table, and then stream the source reader's rows into a
 * positional INSERT inside a transaction. Most errors go to a message window or into AusStatus,
 * depending on FehlerMeldungAusgeben.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Text;
using System.Data.SQLite;
using System.Data.OleDb;


namespace SYVELIO
{
    /// <summary>
    /// Owns the connection, the reader and the transaction, and Dispose releases all three through
    /// Schliessen.
    /// </summary>
    public class DBSQLite : IDisposable
    {
        /// <summary>
        /// Makes Dispose(bool) do its work only once, however often it is called.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Passes false, so the finalizer path never calls Schliessen and never touches the managed
        /// connection objects.
        /// </summary>
        ~DBSQLite()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // Schliessen has already released everything, so the finalizer would have nothing left
            // to do.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    Schliessen();
                }
                _disposed = true;
            }
        }

        /// <summary>
        /// Receives the error text whenever message windows are switched off. It is never reset on
        /// success, so it can still hold an older error.
        /// </summary>
        private string m_AusStatus = null;
        public  string AusStatus
        {
            get { return m_AusStatus; }
            set { m_AusStatus = value; }
        }

        /// <summary>
        /// Set only by SQLAktion, to the row count that ExecuteNonQuery returns. A failed action
        /// leaves the previous value in place.
        /// </summary>
        private int m_DSBetroffen = 0;
        public  int DatensaetzeBetroffen
        {
            get { return m_DSBetroffen; }
            private set { m_DSBetroffen = value; }
        }

        /// <summary>
        /// Write-only switch, true by default. Only the connection, query, action and transaction
        /// methods honour it; the import methods and Felder always show their exception in the
        /// window.
        /// </summary>
        public bool FehlerMeldungAusgeben
        {
            set { m_fgFlrMdg = value; }
        }

        private bool m_fgFlrMdg = true;

        /// <summary>
        /// Copies the result rows of SQLQuelleEin from the source into the table TabellenNameEin,
        /// replacing any existing table of that name. Returns false if the column list is null, if
        /// the source query fails, or if an exception is caught.
        /// </summary>
        public bool DbFactoryTabelleImportieren(DBFactory oDBQuelle, string SQLQuelleEin, string TabellenNameEin, string FeldTrennerQuelleEin)
        {
            string sFeldTyp;
            string sSQL;

            List<DBFeldInfo> loFelder = oDBQuelle.Felder(SQLQuelleEin);
            if (loFelder == null)
            {
                return false;
            }

            // One command serves the DROP, the CREATE and every INSERT. Its parameter list gets
            // exactly one entry per source column, in column order.
            SQLiteCommand oCommand = new SQLiteCommand(m_Verbindung);
            try
            {
                oCommand.CommandText = string.Format("DROP TABLE IF EXISTS [{0}] ", TabellenNameEin);
                oCommand.ExecuteNonQuery();
                // The parameter list must start empty so that parameter i lines up with column i
                // in the copy loop below.
                oCommand.Parameters.Clear();

                StringBuilder loTabellenDef = new StringBuilder();
                sSQL = string.Format("CREATE TABLE [{0}]\n( ", TabellenNameEin);
                loTabellenDef.Append(sSQL);

                string lsFelder = string.Empty;
                string lsFelderZuweisung = string.Empty;
                int nCountSpalten = 0;
                SQLiteParameter oParameter;
                // For each column, the type name picks a declared SQLite type and a parameter
                // DbType. The loop then appends the column definition, the delimited source name
                // and a placeholder.
                foreach (DBFeldInfo oSpalte in loFelder)
                {
                    nCountSpalten++;

                    if (oSpalte.Typ == "String")
                    {
                        sFeldTyp = "TEXT";
                        oParameter = new SQLiteParameter(DbType.String);
                    }
                    else if (oSpalte.Typ == "Boolean")
                    {
                        sFeldTyp = "BOOLEAN";
                        oParameter = new SQLiteParameter(DbType.Boolean);
                    }
                    else if (oSpalte.Typ == "DateTime")
                    {
                        sFeldTyp = "DATETIME";
                        oParameter = new SQLiteParameter(DbType.DateTime);
                    }
                    else if (oSpalte.Typ == "Double")
                    {
                        sFeldTyp = "DOUBLE";
                        oParameter = new SQLiteParameter(DbType.Double);
                    }
                    else if (oSpalte.Typ == "Decimal")
                    {
                        sFeldTyp = "DECIMAL";
                        oParameter = new SQLiteParameter(DbType.Decimal);
                    }
                    else if (oSpalte.Typ == "Int16" || oSpalte.Typ == "Int32" || oSpalte.Typ == "Int64" || oSpalte.Typ == "Byte")
                    {
                        sFeldTyp = "INTEGER";
                        oParameter = new SQLiteParameter(DbType.Int64);
                    }
                    else
                    {
                        sFeldTyp = "TEXT";
                        oParameter = new SQLiteParameter(DbType.Object);
                    }

                    // Every column except the first is preceded by a comma and a line break.
                    if (nCountSpalten != 1)
                    {
                        loTabellenDef.Append(",\n");
                    }

                    // The target name is bracket-quoted, so brackets inside it become parentheses;
                    // "Preis [EUR]" becomes [Preis (EUR)].
                    string lsNeuerSpaltenName = oSpalte.Name.Replace("[", "(").Replace("]", ")");

                    sSQL = string.Format("[{0}]  {1} ", lsNeuerSpaltenName, sFeldTyp);
                    loTabellenDef.Append(sSQL);

                    if (lsFelder != string.Empty)
                    {
                        lsFelder += ", ";
                    }
                    // The source list keeps the original name, with FeldTrennerQuelleEin on both
                    // sides; with the delimiter " the column Name becomes "Name".
                    lsFelder += string.Format("{0}{1}{0}", FeldTrennerQuelleEin, oSpalte.Name);

                    if (lsFelderZuweisung != string.Empty)
                    {
                        lsFelderZuweisung += ", ";
                    }
                    // Positional placeholders, one per column, so three columns give "?, ?, ?".
                    lsFelderZuweisung += "?";

                    oCommand.Parameters.Add(oParameter);
                }
                loTabellenDef.Append("\n)");

                oCommand.CommandText = loTabellenDef.ToString();
                oCommand.ExecuteNonQuery();

                // All inserts run in one transaction and commit together at the end. Disposing the
                // transaction without Commit rolls back the rows inserted so far.
                using (SQLiteTransaction oTransaction = Verbindung.BeginTransaction())
                {
                    oCommand.CommandText = string.Format
                    (
                        "INSERT INTO [{0}] VALUES( {1} )",
                        TabellenNameEin,
                        lsFelderZuweisung
                    );

                    // The source statement is wrapped as a derived table, so any SELECT can serve
                    // as the source. Because its columns come back in parameter order, reader
                    // field i feeds parameter i.
                    sSQL = string.Format("SELECT {0} FROM ( {1} )", lsFelder, SQLQuelleEin);
                    if (!oDBQuelle.SQLAbfrage(sSQL))
                    {
                        return false;
                    }
                    DbDataReader oReader = oDBQuelle.Reader;
                    while (oReader.Read())
                    {
                        // Values are copied by position only, and DBNull passes through unchanged.
                        for (int i = 0; i < oCommand.Parameters.Count; i++)
                        {
                            oCommand.Parameters[i].Value = oReader[i];
                        }
                        oCommand.ExecuteNonQuery();
                    }
                    // The source reader is closed before the commit, and only on this success
                    // path.
                    oDBQuelle.Reader.Close();

                    oTransaction.Commit();
                }

            }
            catch (Exception exc)
            {
                MeldungsFenster.Zeigen(exc);
                return false;
            }
            finally
            {
                if (oCommand != null)
                {
                    oCommand.Dispose();
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the name, .NET type, precision, scale and nullability of each column of a table,
        /// or null on failure. WHERE 1=2 together with SchemaOnly reads the metadata without
        /// fetching any rows.
        /// </summary>
        public List<DBFeldInfo> Felder(string TabellenName)
        {
            string sSQL;

            List<DBFeldInfo> loFelder = new List<DBFeldInfo>();
            sSQL = string.Format("SELECT * FROM [{0}] WHERE 1=2", TabellenName);
            try
            {
                // Replaces the shared reader, so a reader a caller obtained earlier is closed
                // here.
                if (!SQLAbfrage(sSQL, CommandBehavior.SchemaOnly))
                {
                    return null;
                }

                using (DataTable FeldSchema = m_Rdr.GetSchemaTable())
                {
                    if (FeldSchema == null)
                    {
                        return null;
                    }

                    foreach (DataRow oZeile in FeldSchema.Rows)
                    {
                        DBFeldInfo oFeld = new DBFeldInfo();
                        oFeld.Name = oZeile[SchemaTableColumn.ColumnName].ToString();
                        oFeld.Typ = oZeile[SchemaTableColumn.DataType].ToString();
                        // Strips the namespace so the comparisons elsewhere see short names, for
                        // example System.Int64 becomes Int64.
                        oFeld.Typ = oFeld.Typ.Replace("System.", string.Empty);
                        oFeld.NumericPrecision = oZeile[SchemaTableColumn.NumericPrecision].ToString();
                        oFeld.NumericScale = oZeile[SchemaTableColumn.NumericScale].ToString();
                        // AllowDBNull is read as its text "True" or "False" and parsed back into a
                        // bool.
                        oFeld.Nullable = bool.Parse(oZeile[SchemaTableColumn.AllowDBNull].ToString());

                        // A Decimal with scale "0" (for example DECIMAL(10,0)) is reported as
                        // Int32, so the imports treat it as a whole number.
                        if (oFeld.Typ == "Decimal")
                        {
                            if (oFeld.NumericScale == "0")
                            {
                                oFeld.Typ = "Int32";
                            }
                        }

                        loFelder.Add(oFeld);
                    }
                }
                m_Rdr.Close();
            }
            catch (Exception exc)
            {
                MeldungsFenster.Zeigen(exc);
                return null;
            }
            return loFelder;
        }

        /// <summary>
        /// Imports every source table whose name matches TabellenMuster, ignoring case. The match
        /// is unanchored, so "Art" selects both "Artikel" and "Kartei". The result of each single
        /// import is ignored; false comes back only when the table list is null.
        /// </summary>
        public bool OleDbTabellenImportieren(DB oDBQuelle, string TabellenMuster, string TabellenPrefix, string FeldTrenner)
        {
            List<String> loTabellen = oDBQuelle.Tabellen;
            if (loTabellen == null)
            {
                return false;
            }

            foreach (String lsTabelle in loTabellen)
            {
                if (Regex.IsMatch(lsTabelle, TabellenMuster, RegexOptions.IgnoreCase))
                {
                    OleDbTabelleImportieren(oDBQuelle, lsTabelle, TabellenPrefix, FeldTrenner);
                }
            }
            return true;
        }

        /// <summary>
        /// Copies one whole source table into the table TabellenPrefix plus TabellenName. The
        /// declared column type is the source type name in upper case, and
        /// Allgemein.SetzeSQLiteParameterTyp sets the parameter type.
        /// </summary>
        private bool OleDbTabelleImportieren(DB oDBQuelle, string TabellenName, string TabellenPrefix, string FeldTrenner)
        {
            string sFeldTyp;
            string sSQL;

            List<DBFeldInfo> loFelder = oDBQuelle.Felder(TabellenName);
            if (loFelder == null)
            {
                return false;
            }

            SQLiteCommand oCommand = new SQLiteCommand(m_Verbindung);
            try
            {
                oCommand.CommandText = string.Format("DROP TABLE IF EXISTS [{0}{1}] ", TabellenPrefix, TabellenName);
                oCommand.ExecuteNonQuery();
                oCommand.Parameters.Clear();

                StringBuilder loTabellenDef = new StringBuilder();
                sSQL = string.Format("CREATE TABLE [{0}{1}]\n( ", TabellenPrefix, TabellenName);
                loTabellenDef.Append(sSQL);

                string lsFelder = string.Empty;
                string lsFelderZuweisung = string.Empty;
                int nCountSpalten = 0;
                SQLiteParameter oParameter;
                foreach (DBFeldInfo oSpalte in loFelder)
                {
                    nCountSpalten++;

                    // "Int32" becomes the declared type INT32. SQLite derives column affinity from
                    // this name, and because INT32 contains INT the column gets integer affinity.
                    sFeldTyp = oSpalte.Typ.ToUpper();
                    oParameter = new SQLiteParameter();
                    Allgemein.SetzeSQLiteParameterTyp(oParameter, oSpalte.Typ);

                    if (nCountSpalten != 1)
                    {
                        loTabellenDef.Append(",\n");
                    }

                    // Same bracket-to-parenthesis renaming as in DbFactoryTabelleImportieren,
                    // because the target name is bracket-quoted.
                    string lsNeuerSpaltenName = oSpalte.Name.Replace("[", "(").Replace("]", ")");

                    sSQL = string.Format("[{0}]  {1} ", lsNeuerSpaltenName, sFeldTyp);
                    loTabellenDef.Append(sSQL);

                    if (lsFelder != string.Empty)
                    {
                        lsFelder += ", ";
                    }
                    lsFelder += string.Format("{0}{1}{0}", FeldTrenner, oSpalte.Name);

                    if (lsFelderZuweisung != string.Empty)
                    {
                        lsFelderZuweisung += ", ";
                    }
                    lsFelderZuweisung += "?";

                    oCommand.Parameters.Add(oParameter);
                }
                loTabellenDef.Append("\n)");

                oCommand.CommandText = loTabellenDef.ToString();
                oCommand.ExecuteNonQuery();

                using (SQLiteTransaction oTransaction = Verbindung.BeginTransaction())
                {
                    oCommand.CommandText = string.Format
                    (
                        "INSERT INTO [{0}{1}] VALUES( {2} )",
                        TabellenPrefix,
                        TabellenName,
                        lsFelderZuweisung
                    );

                    // Selects the same delimited column list straight from the delimited table
                    // name, for example SELECT "A", "B" FROM "Kunden" with the delimiter ".
                    sSQL = string.Format("SELECT {2} FROM {0}{1}{0}", FeldTrenner, TabellenName, lsFelder);
                    if (!oDBQuelle.SQLAbfrage(sSQL))
                    {
                        return false;
                    }
                    OleDbDataReader oReader = oDBQuelle.Reader;
                    while (oReader.Read())
                    {
                        // Positional copy: field i of the source reader fills parameter i,
                        // matching the order in which the columns were added.
                        for (int i = 0; i < oCommand.Parameters.Count; i++)
                        {
                            oCommand.Parameters[i].Value = oReader[i];
                        }
                        oCommand.ExecuteNonQuery();
                    }
                    oDBQuelle.Reader.Close();

                    oTransaction.Commit();
                }

            }
            catch (Exception exc)
            {
                MeldungsFenster.Zeigen(exc);
            }
            finally
            {
                if (oCommand != null)
                {
                    oCommand.Dispose();
                }
            }

            return true;
        }

        #region Verbindungsaufbau

        /// <summary>
        /// Starts as an unopened connection without a connection string; Verbinden replaces it.
        /// </summary>
        private SQLiteConnection m_Verbindung = new SQLiteConnection();

        public SQLiteConnection Verbindung
        {
            get { return m_Verbindung; }
        }

        /// <summary>
        /// Closes and disposes the reader, disposes the transaction and closes the connection, then
        /// sets the connection to null. Errors during this are swallowed, and GC.Collect runs every
        /// time. Verbinden can open a new connection afterwards.
        /// </summary>
        public void Schliessen()
        {
            try
            {
                if ((m_Rdr != null))
                {
                    if (!m_Rdr.IsClosed)
                    {
                        m_Rdr.Close();
                    }
                    m_Rdr.Dispose();
                }

                if (m_Transaktion != null)
                {
                    // Disposing an uncommitted SQLite transaction rolls it back, so any open work
                    // is discarded here.
                    m_Transaktion.Dispose();
                    m_Transaktion = null;
                }

                if (m_Verbindung != null)
                {
                    if (m_Verbindung.State == ConnectionState.Open)
                    {
                        m_Verbindung.Close();
                    }
                    m_Verbindung.Dispose();
                    m_Verbindung = null;
                }
            }
            catch { }
            GC.Collect();
        }

        /// <summary>
        /// Closes the current connection if it is open, then creates and opens a new one from
        /// VerbStr, such as "Data Source=daten.db". On failure the message includes the connection
        /// string and the stack trace, and the method returns false.
        /// </summary>
        public bool Verbinden(string VerbStr)
        {
            string lsFehler;

            try
            {
                if (m_Verbindung != null)
                {
                    if (m_Verbindung.State == ConnectionState.Open)
                    {
                        m_Verbindung.Close();
                    }
                }

                m_Verbindung = new SQLiteConnection(VerbStr);
                m_Verbindung.Open();
            }
            catch (Exception exc)
            {
                lsFehler = string.Format("kann Verbindung '{0}' nicht herstellen!\n{1}\n\n{2})", VerbStr, exc.Message, exc.StackTrace);
                if (m_fgFlrMdg)
                {
                    MeldungsFenster.Zeigen(lsFehler);
                }
                else
                {
                    AusStatus = lsFehler;
                }
                return false;
            }

            return true;
        }

        #endregion

        #region Abfragen

        /// <summary>
        /// Runs a query with optional parameters inside the current transaction and leaves the
        /// result open in the shared reader, which callers reach through Reader. Only one reader
        /// exists at a time, so the previous one is closed first.
        /// </summary>
        public bool SQLAbfrage(string SQL, params SQLiteParameter[] Parameter)
        {
            try
            {
                // Errors while closing the old reader are ignored here, whereas the
                // CommandBehavior overload lets them through.
                if ((m_Rdr != null) && !m_Rdr.IsClosed)
                {
                    m_Rdr.Close();
                }
            }
            catch { }

            string sAusgabe;
            try
            {
                using (SQLiteCommand oCommand = m_Verbindung.CreateCommand())
                {
                    oCommand.CommandText = SQL;
                    oCommand.Parameters.AddRange(Parameter);
                    // With no transaction active this is null and the statement runs in autocommit
                    // mode.
                    oCommand.Transaction = m_Transaktion;
                    m_Rdr = oCommand.ExecuteReader();
                }
            }
            catch (System.Exception exc)
            {
                // Rolls back every earlier statement of the open transaction, not just this one,
                // and then begins a fresh transaction.
                TransaktionZuruecksetzen();

                sAusgabe = string.Format("Fehler bei SQL-Abfrage: {0}\n\n{1}", exc.Message, SQL);

                if (m_fgFlrMdg)
                {
                    MeldungsFenster.Zeigen(sAusgabe);
                }
                else
                {
                    AusStatus = sAusgabe;
                }

                return false;
            }
            return true;
        }

        /// <summary>
        /// Same as the other overload but without parameters, and it passes CmdBehavior on, which
        /// Felder uses with SchemaOnly.
        /// </summary>
        public bool SQLAbfrage(string SQL, CommandBehavior CmdBehavior)
        {
            if ((m_Rdr != null) && !m_Rdr.IsClosed)
            {
                m_Rdr.Close();
            }

            string sAusgabe;
            try
            {
                using (SQLiteCommand oCommand = m_Verbindung.CreateCommand())
                {
                    oCommand.CommandText = SQL;
                    oCommand.Transaction = m_Transaktion;
                    m_Rdr = oCommand.ExecuteReader(CmdBehavior);
                }
            }
            catch (System.Exception exc)
            {
                TransaktionZuruecksetzen();

                sAusgabe = string.Format("Fehler bei SQL-Abfrage: {0}\n\n{1}", exc.Message, SQL);

                if (m_fgFlrMdg)
                {
                    MeldungsFenster.Zeigen(sAusgabe);
                }
                else
                {
                    AusStatus = sAusgabe;
                }

                return false;
            }
            return true;
        }

        /// <summary>
        /// The single shared reader. Each SQLAbfrage or Felder call closes it and then replaces it.
        /// </summary>
        private SQLiteDataReader m_Rdr;

        /// <summary>
        /// Stays valid only until the next query on this instance.
        /// </summary>
        public SQLiteDataReader Reader
        {
            get { return m_Rdr; }
        }

        /// <summary>
        /// Returns the names from the connection's "Tables" schema collection, or null when there
        /// is no open connection.
        /// </summary>
        public List<string> Tabellen
        {
            get
            {
                if (m_Verbindung == null || m_Verbindung.State != ConnectionState.Open)
                { return null; }

                List<string> lsTabellen = new List<string>();
                foreach (DataRow row in m_Verbindung.GetSchema("Tables").Rows)
                {
                    string table = row["TABLE_NAME"].ToString();
                    lsTabellen.Add(table);
                }

                return lsTabellen;
            }
        }
        #endregion

        #region Aktionsabfragen

        /// <summary>
        /// Does nothing without an active transaction. Otherwise it rolls back and immediately
        /// begins a new transaction, so that later statements stay transactional.
        /// </summary>
        private void TransaktionZuruecksetzen()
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
                    TransaktionBeginnen();
                }
        }

        /// <summary>
        /// Runs a statement that returns no rows, inside the current transaction, and stores the
        /// affected row count. On failure it resets the transaction, reports the error and returns
        /// false.
        /// </summary>
        public bool SQLAktion(string SQL)
        {
            string sAusgabe;
            try
            {
                using (SQLiteCommand oCommand = m_Verbindung.CreateCommand())
                {
                    oCommand.CommandText = SQL;
                    oCommand.Transaction = m_Transaktion;
                    m_DSBetroffen = oCommand.ExecuteNonQuery();
                }
            }
            catch (System.Exception exc)
            {
                TransaktionZuruecksetzen();

                sAusgabe = string.Format("Fehler bei SQL-Aktion: {0}\n\n{1}", exc.Message, SQL);

                if (m_fgFlrMdg)
                {
                    MeldungsFenster.Zeigen(sAusgabe);
                }
                else
                {
                    AusStatus = sAusgabe;
                }

                return false;
            }
            return true;
        }
        #endregion

        #region Transaktionen

        /// <summary>
        /// Null means autocommit. TransaktionBeginnen sets it, and SQLAbfrage and SQLAktion attach
        /// it to every command they run.
        /// </summary>
        private SQLiteTransaction m_Transaktion;

        /// <summary>
        /// Rolls back and clears the transaction; returns true when there is none. If Rollback
        /// throws, the reference stays set and the method returns false.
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
            catch (System.Exception exc)
            {
                if (m_fgFlrMdg)
                {
                    MeldungsFenster.Zeigen(exc);
                }
                else
                {
                    AusStatus = exc.Message;
                }
                return false;
            }
        }

        /// <summary>
        /// Commits, disposes and clears the transaction, and returns true when none is active. If
        /// Commit throws, the transaction stays referenced and the method returns false.
        /// </summary>
        public bool TransaktionBeenden()
        {
            bool erg;
            if (m_Transaktion != null)
            {
                try
                {
                    m_Transaktion.Commit();
                    m_Transaktion.Dispose();
                    m_Transaktion = null;
                    erg = true;
                }
                catch (System.Exception exc)
                {
                    if (m_fgFlrMdg)
                    {
                        MeldungsFenster.Zeigen(exc);
                    }
                    else
                    {
                        AusStatus = exc.Message;
                    }
                    erg = false;
                }
            }
            else
            {
                return true;
            }
            return erg;
        }

        /// <summary>
        /// Starts a transaction on the connection and replaces whatever reference this field held
        /// before. It returns false, after reporting, if the connection refuses.
        /// </summary>
        public bool TransaktionBeginnen()
        {
            try
            {
                m_Transaktion = m_Verbindung.BeginTransaction();
            }
            catch (System.Exception exc)
            {
                if (m_fgFlrMdg)
                {
                    MeldungsFenster.Zeigen(exc);
                }
                else
                {
                    AusStatus = exc.Message;
                }
                return false;
            }
            return true;
        }
        #endregion
    }
}
