/*
 * Runs parameterized SQL on a DbConnection by rewriting the neutral placeholders @p0, @p1, ...
 * into the marker style of the target DBMS and binding the values in index order. Befehl builds
 * the command for both Ausfuehren and Abfrage and attaches the current transaction, so every call
 * between TransaktionBeginnen and TransaktionBeenden shares it. Dispose rolls back a transaction
 * that is still open and closes the connection only if this object opened it.
 */
using System;
using System.Data;
using System.Data.Common;
using syneVo;

namespace QuataNia
{
    /// <summary>
    /// Anweisungen mit Parametern auf einer Verbindung, z. B. der Dokumentenverwaltung des Hauptfensters
    /// (T_Dokumente: die Access-Datenbank "DokuVwg > MdbPfad" oder die Datenquelle "DokuVwg > Datenquelle").
    /// Platzhalter in den Anweisungen: @p0, @p1, ...
    /// </summary>
    internal partial class DatenbankZugriff : IDisposable
    {
        private DbConnection m_Verbindung;
        /// <summary>
        /// True only when a constructor opened the connection itself; Dispose closes the connection
        /// only when this is true.
        /// </summary>
        private bool m_fgEigeneVerbindung;
        private string m_Praefix;
        private DbTransaction m_Transaktion;

        /// <summary>
        /// Auf einer bestehenden Verbindung (wird nicht geschlossen).
        /// </summary>
        internal DatenbankZugriff(DbConnection Verbindung, DBMS Dbms)
        {
            m_Verbindung = Verbindung;
            // Jet and Access use the positional question mark of OleDb, Oracle uses a colon, and
            // all other systems use the at sign.
            m_Praefix = Dbms == DBMS.Jet || Dbms == DBMS.MSAccess ? "?" : Dbms == DBMS.Oracle ? ":" : "@";
        }

        /// <summary>
        /// Auf einer eigenen Verbindung zu einer Access-Datenbank (Verbindungszeichenfolge wie bei SYVELIO.DB).
        /// </summary>
        internal DatenbankZugriff(string AccessVerbindungsString)
        {
            m_Verbindung = new OleDbConnection(AccessVerbindungsString);
            m_Verbindung.Open();
            m_fgEigeneVerbindung = true;
            m_Praefix = "?";
        }

        /// <summary>
        /// Das DBMS zum Provider-Namen einer Datenquelle (System.Data.OleDb, Oracle..., Npgsql, ...SQLite).
        /// </summary>
        internal static DBMS DbmsAusProvider(string Provider)
        {
            // The checks run in order, so a name containing Oracle wins over the later matches.
            // Null, empty or unknown names fall back to SQL Server; for example, System.Data.OleDb
            // gives Jet.
            Provider = Provider ?? "";
            if (Provider.IndexOf("Oracle", StringComparison.OrdinalIgnoreCase) >= 0) return DBMS.Oracle;
            if (Provider.IndexOf("OleDb", StringComparison.OrdinalIgnoreCase) >= 0) return DBMS.Jet;
            if (Provider.IndexOf("Npgsql", StringComparison.OrdinalIgnoreCase) >= 0) return DBMS.Postgres;
            if (Provider.IndexOf("SQLite", StringComparison.OrdinalIgnoreCase) >= 0) return DBMS.SQLite;
            return DBMS.SQLServer;
        }

        internal DbConnection Verbindung
        {
            get { return m_Verbindung; }
        }

        private DbCommand Befehl(string SQL, object[] Werte)
        {
            DbCommand cmd = m_Verbindung.CreateCommand();
            cmd.Transaction = m_Transaktion;
            // Replaces from the highest index down. With eleven values, @p10 is rewritten first,
            // before the @p1 replacement could turn it into a marker followed by a stray 0.
            for (int i = Werte.Length - 1; i >= 0; i--)
                SQL = SQL.Replace("@p" + i, m_Praefix == "?" ? "?" : m_Praefix + "p" + i);
            cmd.CommandText = SQL;
            // With the question mark, markers are bound by position only, so the placeholders must
            // appear in the SQL in the same order as the values. Null values are sent as DBNull.
            for (int i = 0; i < Werte.Length; i++)
            {
                DbParameter p = cmd.CreateParameter();
                p.ParameterName = m_Praefix == "@" ? "@p" + i : "p" + i;
                p.Value = Werte[i] ?? DBNull.Value;
                cmd.Parameters.Add(p);
            }
            return cmd;
        }

        internal int Ausfuehren(string SQL, params object[] Werte)
        {
            using (DbCommand cmd = Befehl(SQL, Werte))
                return cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// The reader is fully loaded and closed before this returns, so further commands can run
        /// on the same connection while the caller walks the rows.
        /// </summary>
        internal DataTable Abfrage(string SQL, params object[] Werte)
        {
            DataTable t = new DataTable();
            using (DbCommand cmd = Befehl(SQL, Werte))
            using (DbDataReader r = cmd.ExecuteReader())
                t.Load(r);
            return t;
        }

        internal void TransaktionBeginnen()
        {
            m_Transaktion = m_Verbindung.BeginTransaction();
        }

        internal void TransaktionBeenden()
        {
            // Commits the open transaction and clears it; without an open transaction it only
            // resets the field. If this call is skipped, Dispose rolls the work back.
            if (m_Transaktion != null)
                m_Transaktion.Commit();
            m_Transaktion = null;
        }

        public void Dispose()
        {
            // eine nicht beendete Transaktion wird zurückgenommen
            if (m_Transaktion != null)
                m_Transaktion.Rollback();
            m_Transaktion = null;
            if (m_fgEigeneVerbindung && m_Verbindung != null)
                m_Verbindung.Dispose();
            m_Verbindung = null;
        }
    }
}
