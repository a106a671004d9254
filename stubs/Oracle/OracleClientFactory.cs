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

        public OracleClientFactory()
        {
        }

        public override bool CanCreateDataSourceEnumerator
        {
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

        public override DbConnectionStringBuilder CreateConnectionStringBuilder()
        {
            return new OracleConnectionStringBuilder();
        }

        public override DbDataAdapter CreateDataAdapter()
        {
            return new OracleDataAdapter();
        }

        public override DbParameter CreateParameter()
        {
            return new OracleParameter();
        }
    }

    public sealed class OracleConnectionStringBuilder : DbConnectionStringBuilder
    {
        public OracleConnectionStringBuilder()
        {
        }

        public OracleConnectionStringBuilder(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string DataSource
        {
            get { return Text("Data Source"); }
            set { this["Data Source"] = value; }
        }

        public string UserID
        {
            get { return Text("User Id"); }
            set { this["User Id"] = value; }
        }

        public string Password
        {
            get { return Text("Password"); }
            set { this["Password"] = value; }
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

        public OracleDataAdapter(OracleCommand selectCommand)
        {
            SelectCommand = selectCommand;
        }

        public OracleDataAdapter(string selectCommandText, OracleConnection selectConnection)
        {
            SelectCommand = new OracleCommand(selectCommandText, selectConnection);
        }

        public new OracleCommand SelectCommand
        {
            get { return (OracleCommand)base.SelectCommand; }
            set { base.SelectCommand = value; }
        }

        public new OracleCommand InsertCommand
        {
            get { return (OracleCommand)base.InsertCommand; }
            set { base.InsertCommand = value; }
        }

        public new OracleCommand UpdateCommand
        {
            get { return (OracleCommand)base.UpdateCommand; }
            set { base.UpdateCommand = value; }
        }

        public new OracleCommand DeleteCommand
        {
            get { return (OracleCommand)base.DeleteCommand; }
            set { base.DeleteCommand = value; }
        }
    }
}
