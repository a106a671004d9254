/*
 * Base for data access over one pooled Oracle connection built from a connection string.
 * Statements run through SetzeSqlAnweisungAb, which opens the connection on demand, binds
 * parameters by name and disposes them afterwards, whether or not execution succeeded. The two
 * parameter builders return a placeholder list such as ":0, :1" plus matching OracleParameter
 * objects, for splicing into SQL text before execution. Commit and rollback act on the shared
 * transaction field, and the connection stays open once opened.
 */
using Oracle.ManagedDataAccess.Client;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Text;

namespace RennoLix
{
    public abstract class KanalImportDatenbankManager
    {
        #region Felder

        protected string _verbindungsString;
        /// <summary>
        /// One connection shared by every method here; it is opened on first use and not closed by
        /// this class.
        /// </summary>
        protected OracleConnection _verbindung;
        /// <summary>
        /// Commit and rollback do nothing while this is null.
        /// </summary>
        protected OracleTransaction _transaktion;
        #endregion Felder

        #region Eigenschaften

        public OracleConnection Verbindung
        {
            get { return _verbindung; }
        }

        public string Kundenkuerzel { get; set; }

        #endregion Eigenschaften

        #region Konstruktoren

        /// <summary>
        /// Pooling is forced on whatever the input string says, and the rebuilt string is what the
        /// connection uses; nothing is opened yet.
        /// </summary>
        protected KanalImportDatenbankManager(string verbindungsString)
        {
            var verbindungsInfo = new OracleConnectionStringBuilder(verbindungsString)
            {
                Pooling = true
            };
            _verbindungsString = verbindungsInfo.ConnectionString;
            _verbindung = new OracleConnection(_verbindungsString);
        }

        #endregion Konstruktoren

        #region Methoden

        /// <summary>
        /// Wraps the tuple in a single OracleParameter, which is then disposed after execution like
        /// any other.
        /// </summary>
        public int SetzeSqlAnweisungAb(string sql, (string parametername, object parameterwert) parameter)
        {
            return SetzeSqlAnweisungAb(sql, new OracleParameter(parameter.parametername, parameter.parameterwert));
        }

        /// <summary>
        /// Returns the affected row count; callers must not reuse the passed parameters, because
        /// the finally block disposes them.
        /// </summary>
        public int SetzeSqlAnweisungAb(string sql, params OracleParameter[] parameter)
        {
            try
            {
                using var cmd = _verbindung.CreateCommand();
                if (_verbindung.State != System.Data.ConnectionState.Open)
                {
                    _verbindung.Open();
                }
                cmd.CommandText = sql;
                // An explicit null for the params array is allowed and simply binds nothing.
                if (parameter != null)
                {
                    cmd.Parameters.AddRange(parameter);
                }
                // Binding by name lets placeholders like ":0" match their parameters by name
                // rather than by position.
                cmd.BindByName = true;
                return cmd.ExecuteNonQuery();
            }
            finally
            {
                // Parameter immer entsorgen
                if (parameter != null)
                {
                    EntsorgeParameter(parameter);
                }
            }
        }

        public void AenderungenFestschreiben()
        {
            // Without an active transaction on an open connection this silently does nothing
            // instead of throwing.
            if (_transaktion != null && _transaktion.Connection != null && _transaktion.Connection.State == System.Data.ConnectionState.Open)
            {
                _transaktion.Commit();
            }
        }

        public void AenderungenZurueckrollen()
        {
            if (_transaktion != null && _transaktion.Connection != null && _transaktion.Connection.State == System.Data.ConnectionState.Open)
            {
                _transaktion.Rollback();
            }
        }

        /// <summary>
        /// Follows einspielung to auftraege to anlagen and returns every anlage id_guid for the
        /// given nummer, or an empty list when nothing matches.
        /// </summary>
        protected List<string> GibIsybauAnlagenZuEinspielung(int nummerEinspielung)
        {
            using var readCmd = _verbindung.CreateCommand();

            readCmd.CommandText = @"
SELECT 
  anl.id_guid 
FROM 
  t_si_imp_einspielungen ein JOIN t_si_imp_isy_auftraege auf 
                             ON   ein.id_guid = auf.id_import_untersuchung 
                             JOIN t_si_imp_isy_anlagen anl 
                             ON   auf.id_guid = anl.id_auftrag 
WHERE 
  ein.nummer = :nummer ";

            readCmd.Parameters.Add(":nummer", OracleDbType.Varchar2);
            readCmd.Parameters[":nummer"].Value = nummerEinspielung;

            if (_verbindung.State != System.Data.ConnectionState.Open)
            {
                _verbindung.Open();
            }

            // The reader and command are disposed when the method returns, while the connection
            // remains open.
            using var dataReader = readCmd.ExecuteReader();
            var anlagen = new List<string>();
            while (dataReader.Read())
            {
                anlagen.Add(dataReader.GetString(0));
            }

            return anlagen;
        }

        /// <summary>
        /// For werte {a, b, c} this yields ":0, :1, :2" and three parameters named :0, :1 and :2
        /// holding a, b and c; an empty array gives an empty string and no parameters. Capacity
        /// assumes about four characters per placeholder.
        /// </summary>
        protected (string sqlStatement, OracleParameter[] parameters) ErzeugeUndSetzeOracleParameter(object[] werte)
        {
            var statementTeile = new StringBuilder(werte.Length * 4);
            var resultParameter = new OracleParameter[werte.Length];

            for (int i = 0; i < werte.Length; i++)
            {
                var parameterName = $":{i}";
                if (i > 0)
                {
                    statementTeile.Append(", ");
                }
                statementTeile.Append(parameterName);
                resultParameter[i] = new OracleParameter(parameterName, werte[i]);
            }

            return (statementTeile.ToString(), resultParameter);
        }

        /// <summary>
        /// Same names and placeholder text as above but without values, so the caller assigns each
        /// Value before execution.
        /// </summary>
        protected (string sqlStatement, OracleParameter[] parameters) ErzeugeLeereOracleParameter(int anzahlParameter)
        {
            var statementTeile = new StringBuilder(anzahlParameter * 4);
            var resultParameter = new OracleParameter[anzahlParameter];

            for (int i = 0; i < anzahlParameter; i++)
            {
                var parameterName = $":{i}";
                if (i > 0)
                {
                    statementTeile.Append(", ");
                }
                statementTeile.Append(parameterName);
                resultParameter[i] = new OracleParameter
                {
                    ParameterName = parameterName
                };
            }

            return (statementTeile.ToString(), resultParameter);
        }

        protected void EntsorgeParameter(IEnumerable<OracleParameter> oracleParameterSammlung)
        {
            // Null entries are skipped, and each failure is swallowed so one failing Dispose does
            // not stop the rest.
            foreach (var p in oracleParameterSammlung.Where(p => p != null))
            {
                // Hier bewusst sämtliche Ausnahmen schlucken 
                try
                {
                    p.Dispose();
                }
                catch
                {
                }
            }
        }

        protected void EntsorgeParameter(OracleParameterCollection oracleParameterSammlung)
        {
            foreach (OracleParameter p in oracleParameterSammlung)
            {
                // Hier bewusst sämtliche Ausnahmen schlucken 
                try
                {
                    // The null-conditional call plays the role of the null filter in the overload
                    // above.
                    p?.Dispose();
                }
                catch
                {
                }
            }
        }
        #endregion Methoden
    }
}
