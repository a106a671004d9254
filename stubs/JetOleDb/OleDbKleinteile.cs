// Ersatz für die übrigen Klassen von System.Data.OleDb mit dem Jet/ACE-Provider (Access-Datenbank-Engine):
// Transaktion, DataAdapter, Provider-Liste (OleDbEnumerator), Factory und ConnectionStringBuilder.
using System;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Text.RegularExpressions;

namespace JetOleDb
{
    public sealed class OleDbTransaction : DbTransaction
    {
        private readonly OleDbConnection m_Verbindung;
        private readonly IsolationLevel m_Stufe;
        private SQLiteTransaction m_Innen;

        internal OleDbTransaction(OleDbConnection verbindung, SQLiteTransaction innen, IsolationLevel stufe)
        {
            m_Verbindung = verbindung;
            m_Innen = innen;
            m_Stufe = stufe == IsolationLevel.Unspecified ? IsolationLevel.ReadCommitted : stufe;
        }

        internal SQLiteTransaction Innen { get { return m_Innen; } }

        internal bool Beendet { get { return m_Innen == null; } }

        public new OleDbConnection Connection { get { return m_Innen == null ? null : m_Verbindung; } }

        protected override DbConnection DbConnection { get { return Connection; } }

        public override IsolationLevel IsolationLevel { get { return m_Stufe; } }

        private void Pruefe()
        {
            if (m_Innen == null) throw new InvalidOperationException("Diese OleDbTransaction wurde abgeschlossen und kann nicht mehr verwendet werden.");
        }

        public override void Commit()
        {
            Pruefe();
            try { m_Innen.Commit(); }
            catch (SQLiteException ex) { throw OleDbException.AusSQLite(ex, null); }
            Ende();
        }

        public override void Rollback()
        {
            Pruefe();
            try { m_Innen.Rollback(); }
            catch (SQLiteException ex) { throw OleDbException.AusSQLite(ex, null); }
            Ende();
        }

        private void Ende()
        {
            m_Innen.Dispose();
            m_Innen = null;
            if (m_Verbindung.m_Transaktion == this) m_Verbindung.m_Transaktion = null;
        }

        protected override void Dispose(bool disposing)
        {
            // Wie OLE DB: eine offene Transaktion wird beim Freigeben zurückgesetzt.
            if (disposing && m_Innen != null)
            {
                try { m_Innen.Rollback(); } catch { }
                try { Ende(); } catch { }
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// This adapter lacks the RowUpdating and RowUpdated events and the Fill overloads that read an
    /// ADO Recordset, which the OleDbDataAdapter in System.Data.OleDb has.
    /// </summary>
    public sealed class OleDbDataAdapter : DbDataAdapter, IDbDataAdapter
    {
        public OleDbDataAdapter() { }

        public OleDbDataAdapter(OleDbCommand selectCommand) { SelectCommand = selectCommand; }

        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
            : this(new OleDbCommand(selectCommandText, selectConnection)) { }

        public OleDbDataAdapter(string selectCommandText, string selectConnectionString)
            : this(new OleDbCommand(selectCommandText, new OleDbConnection(selectConnectionString))) { }

        public new OleDbCommand SelectCommand { get { return (OleDbCommand)base.SelectCommand; } set { base.SelectCommand = value; } }

        public new OleDbCommand InsertCommand { get { return (OleDbCommand)base.InsertCommand; } set { base.InsertCommand = value; } }

        public new OleDbCommand UpdateCommand { get { return (OleDbCommand)base.UpdateCommand; } set { base.UpdateCommand = value; } }

        public new OleDbCommand DeleteCommand { get { return (OleDbCommand)base.DeleteCommand; } set { base.DeleteCommand = value; } }
    }

    /// <summary>Liste der installierten OLE-DB-Provider: hier die Access-Engines, die der Ersatz bedient.</summary>
    public sealed class OleDbEnumerator
    {
        internal static readonly string[] Provider = { "Microsoft.ACE.OLEDB.12.0", "Microsoft.Jet.OLEDB.4.0" };

        internal static bool IstJetProvider(string name)
        {
            return Regex.IsMatch(name ?? string.Empty, @"^\s*Microsoft\.(ACE|Jet)\.OLEDB\.\d+\.\d+\s*$", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Every call returns the same two rows, one per Access provider, on any machine.
        /// System.Data.OleDb instead lists the OLE DB providers registered on the system.
        /// </summary>
        public DataTable GetElements()
        {
            var t = new DataTable("MSDAENUM");
            t.Columns.Add("SOURCES_NAME", typeof(string));
            t.Columns.Add("SOURCES_PARSENAME", typeof(string));
            t.Columns.Add("SOURCES_DESCRIPTION", typeof(string));
            t.Columns.Add("SOURCES_TYPE", typeof(ushort));
            t.Columns.Add("SOURCES_ISPARENT", typeof(bool));
            t.Columns.Add("SOURCES_CLSID", typeof(string));
            t.Rows.Add(Provider[0], "{3BE786A0-0366-4F5C-9434-25CF162E475E}", "Microsoft Office 12.0 Access Database Engine OLE DB Provider", (ushort)1, false, "{3BE786A0-0366-4F5C-9434-25CF162E475E}");
            t.Rows.Add(Provider[1], "{DEE35070-506B-11CF-B1AA-00AA00B8DE95}", "Microsoft Jet 4.0 OLE DB Provider", (ushort)1, false, "{DEE35070-506B-11CF-B1AA-00AA00B8DE95}");
            return t;
        }

        public static DataTable GetRootEnumerator()
        {
            return new OleDbEnumerator().GetElements();
        }
    }

    /// <summary>
    /// CreateCommandBuilder is not overridden, so it gives null from DbProviderFactory, whereas the
    /// factory in System.Data.OleDb returns an OleDbCommandBuilder.
    /// </summary>
    public sealed class OleDbFactory : DbProviderFactory
    {
        public static readonly OleDbFactory Instance = new OleDbFactory();

        private OleDbFactory() { }

        public override DbCommand CreateCommand() { return new OleDbCommand(); }

        public override DbConnection CreateConnection() { return new OleDbConnection(); }

        public override DbConnectionStringBuilder CreateConnectionStringBuilder() { return new OleDbConnectionStringBuilder(); }

        public override DbDataAdapter CreateDataAdapter() { return new OleDbDataAdapter(); }

        public override DbParameter CreateParameter() { return new OleDbParameter(); }

        /// <summary>
        /// Die Fabrik zum Verbindungsstring, wie OleDb den Provider wählt: ein Oracle-Provider (OraOLEDB, MSDAORA) geht an
        /// den Oracle-Ersatz (DbProviderFactories "Oracle.ManagedDataAccess.Client"), jeder andere an diesen Access-Ersatz.
        /// </summary>
        public static DbProviderFactory Fuer(string verbindungsString)
        {
            string provider = new OleDbConnectionStringBuilder(verbindungsString).Provider;
            return Regex.IsMatch(provider, @"^\s*(OraOLEDB\.Oracle|MSDAORA)(\.\d+)?\s*$", RegexOptions.IgnoreCase)
                ? DbProviderFactories.GetFactory("Oracle.ManagedDataAccess.Client") : Instance;
        }
    }

    public sealed class OleDbConnectionStringBuilder : DbConnectionStringBuilder
    {
        public OleDbConnectionStringBuilder() { }

        public OleDbConnectionStringBuilder(string connectionString)
        {
            ConnectionString = connectionString ?? string.Empty;
        }

        private string Lies(string schluessel)
        {
            return TryGetValue(schluessel, out object w) ? Convert.ToString(w) : string.Empty;
        }

        public string DataSource { get { return Lies("Data Source"); } set { this["Data Source"] = value; } }

        public string Provider { get { return Lies("Provider"); } set { this["Provider"] = value; } }

        public string FileName { get { return Lies("File Name"); } set { this["File Name"] = value; } }

        public bool PersistSecurityInfo
        {
            // Only true and false parse here, so a value of yes reads as false, while
            // System.Data.OleDb also accepts yes and no.
            get { return bool.TryParse(Lies("Persist Security Info"), out bool b) && b; }
            set { this["Persist Security Info"] = value; }
        }

        public int OleDbServices
        {
            get { return int.TryParse(Lies("OLE DB Services"), out int i) ? i : -13; }
            set { this["OLE DB Services"] = value; }
        }
    }
}
