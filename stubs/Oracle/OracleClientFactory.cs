// Ersatz für den Oracle-Client (Oracle.ManagedDataAccess): die Fabrik für DbProviderFactories (invariant name
// "Oracle.ManagedDataAccess.Client", Eintrag in system.data/DbProviderFactories der .config), der Verbindungsstring
// und der DataAdapter.
using System;
using System.Data;
using System.Data.Common;

namespace Oracle.ManagedDataAccess.Client
{
    public sealed class OracleClientFactory : DbProviderFactory
    {
        public static readonly OracleClientFactory Instance = new OracleClientFactory();

        public override bool CanCreateDataSourceEnumerator
        {
            // Reports false in this stub, while the real Oracle managed provider's factory reports
            // true and supplies an OracleDataSourceEnumerator.
            get { return false; }
        }

        public override DbCommand CreateCommand()
        {
            return new OracleCommand();
        }

        public override DbConnection CreateConnection()
        {
            return new OracleConnection();
        }

        public override DbDataAdapter CreateDataAdapter()
        {
            return new OracleDataAdapter();
        }

        public override DbParameter CreateParameter()
        {
            return new OracleParameter();
        }

        public override DbConnectionStringBuilder CreateConnectionStringBuilder()
        {
            return new OracleConnectionStringBuilder("");
        }
    }

    public sealed class OracleConnectionStringBuilder : DbConnectionStringBuilder
    {
        public OracleConnectionStringBuilder(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public bool Pooling
        {
            get
            {
                string s = Text("Pooling");
                return s == "" || !s.Equals("false", StringComparison.OrdinalIgnoreCase);
            }
            set { this["Pooling"] = value ? "true" : "false"; }
        }

        private string Text(string schluessel)
        {
            object wert;
            return TryGetValue(schluessel, out wert) ? Convert.ToString(wert) : "";
        }
    }

    public sealed class OracleDataAdapter : DbDataAdapter
    {
        public OracleDataAdapter()
        {
        }

        public new OracleCommand SelectCommand
        {
            get { return (OracleCommand)base.SelectCommand; }
            set { base.SelectCommand = value; }
        }
    }
}
