// Ersatz für den Oracle-Client (Oracle.ManagedDataAccess): OracleException meldet einen Fehler von PostgreSQL wie
// Oracle, mit ORA-Nummer (Number) und Meldung "ORA-nnnnn: SQLSTATE: Text". Die Nummer kommt aus einer Zuordnung der
// PostgreSQL-Fehlercodes (SQLSTATE) zu den entsprechenden Oracle-Fehlern.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Net.Sockets;
using Npgsql;

namespace Oracle.ManagedDataAccess.Client
{
    public sealed class OracleException : DbException
    {
        private static readonly Dictionary<string, int> _nummern = new Dictionary<string, int>
        {
            { "23505", 1 },      // unique constraint violated
            { "42P01", 942 },    // table or view does not exist
            { "42P07", 955 },    // name is already used by an existing object
            { "42701", 1430 },   // column being added already exists in table
            { "42710", 2275 },   // such a referential constraint already exists in the table
            { "42704", 1418 },   // specified index does not exist
            { "2BP01", 2449 },   // unique/primary keys in table referenced by foreign keys
            { "42703", 904 },    // invalid identifier
            { "42883", 904 },
            { "42601", 900 },    // invalid SQL statement
            { "42804", 932 },    // inconsistent datatypes
            { "42846", 932 },
            { "23502", 1400 },   // cannot insert NULL
            { "23514", 2290 },   // check constraint violated
            { "22001", 12899 },  // value too large for column
            { "22003", 1438 },   // value larger than specified precision
            { "22012", 1476 },   // divisor is equal to zero
            { "22P02", 1722 },   // invalid number
            { "22007", 1861 },   // literal does not match format string
            { "22008", 1847 },   // day of month must be between 1 and last day of month
            { "21000", 1427 },   // single-row subquery returns more than one row
            { "40001", 8177 },   // can't serialize access for this transaction
            { "40P01", 60 },     // deadlock detected
            { "55P03", 54 },     // resource busy
            { "57014", 1013 },   // user requested cancel of current operation
            { "28P01", 1017 },   // invalid username/password
            { "28000", 1017 },
            { "42501", 1031 },   // insufficient privileges
            { "3F000", 1918 },   // user does not exist
            { "P0001", 20000 },  // RAISE in einer Prozedur (RAISE_APPLICATION_ERROR)
        };

        private readonly int _nummer;
        private readonly string _meldung;
        private readonly string _datenquelle;

        private OracleException(int nummer, string meldung, string datenquelle, Exception inner)
            : base(meldung, inner)
        {
            _nummer = nummer;
            _meldung = meldung;
            _datenquelle = datenquelle ?? "";
            HResult = -2147467259;
        }

        /// <summary>Die Oracle-Fehlernummer (ohne "ORA-").</summary>
        public int Number
        {
            get { return _nummer; }
        }

        public override string Message
        {
            get { return _meldung; }
        }

        internal static OracleException Erzeugen(int nummer, string text, string datenquelle)
        {
            return new OracleException(nummer, "ORA-" + nummer.ToString("00000") + ": " + text, datenquelle, null);
        }

        internal static OracleException Aus(Exception ex, string datenquelle)
        {
            if (ex is OracleException oe)
            {
                return oe;
            }
            PostgresException pg = ex as PostgresException ?? ex.InnerException as PostgresException;
            if (pg != null)
            {
                int nummer;
                if (!_nummern.TryGetValue(pg.SqlState, out nummer))
                {
                    nummer = pg.SqlState.StartsWith("08") ? 3113 : 20000;
                }
                if (pg.SqlState == "23503")
                {
                    // parent key not found / child record found
                    nummer = pg.MessageText.Contains("still referenced") || pg.MessageText.Contains("noch von") ? 2292 : 2291;
                }
                return new OracleException(nummer, "ORA-" + nummer.ToString("00000") + ": " + pg.SqlState + ": " + pg.MessageText, datenquelle, ex);
            }
            // Keine Antwort des Servers: wie "TNS:no listener"
            if (ex is NpgsqlException || ex is SocketException || ex.InnerException is SocketException)
            {
                return new OracleException(12541, "ORA-12541: TNS:no listener (" + ex.Message + ")", datenquelle, ex);
            }
            return new OracleException(20000, "ORA-20000: " + ex.Message, datenquelle, ex);
        }
    }
}
