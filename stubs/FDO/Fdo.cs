// Ersatz für OSGeo FDO (Verbindungen, Befehle, Ausdrücke, Filter) mit dem SDF-Provider.
// Eine "SDF"-Datei ist hier eine SQLite-Datei: je Feature-Klasse eine Tabelle mit FeatId, Geometrie (WKB)
// und je Eigenschaft einer Spalte. Textfilter werden als SQL-WHERE ausgeführt, räumliche Filter mit NetTopologySuite.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Commands.Feature;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Connections.Capabilities;
using OSGeo.FDO.Expression;

namespace OSGeo.FDO
{
    public interface IConnectionManager
    {
        IConnection CreateConnection(string providerName);
    }

    public class FdoException : Exception
    {
        public FdoException(string text) : base(text) { }
    }
}

namespace OSGeo.FDO.ClientServices
{
    public static class FeatureAccessManager
    {
        private class Manager : IConnectionManager
        {
            public IConnection CreateConnection(string providerName)
            {
                // The provider name is only kept, and every name gets the SQLite connection,
                // whereas FDO looks the provider up among its registered providers and fails for
                // unknown names.
                return new SqliteFeatureConnection(providerName);
            }
        }

        public static IConnectionManager GetConnectionManager()
        {
            return new Manager();
        }
    }
}

namespace OSGeo.FDO.Connections
{
    public interface IConnection : IDisposable
    {
        string ConnectionString { get; set; }
        System.Data.ConnectionState ConnectionState { get; }
        IConnectionCapabilities ConnectionCapabilities { get; }
        void Open();
        void Close();
        ICommand CreateCommand(CommandType type);
    }
}

namespace OSGeo.FDO.Connections.Capabilities
{
    public interface IConnectionCapabilities
    {
        bool SupportsTransactions();
    }
}

namespace OSGeo.FDO.Commands
{
    public enum CommandType
    {
        CommandType_Select,
        CommandType_Insert,
        CommandType_Delete,
        CommandType_Update
    }

    public interface ICommand : IDisposable
    {
    }

    public class PropertyValue
    {
        public PropertyValue() { }
        public PropertyValue(string name, ValueExpression value) { Name = name; Value = value; }
        public string Name { get; set; }
        public ValueExpression Value { get; set; }
        public void SetName(string name) { Name = name; }
    }

    public class PropertyValueCollection : Collection<PropertyValue>
    {
    }
}

namespace OSGeo.FDO.Expression
{
    public abstract class ValueExpression
    {
    }

    public class DataValue : ValueExpression
    {
        public DataValue(string wert) { Wert = wert; }
        public DataValue(double wert) { Wert = wert; }
        internal object Wert { get; }
        public override string ToString() { return Convert.ToString(Wert); }
    }

    public class GeometryValue : ValueExpression
    {
        public GeometryValue(byte[] fgf) { Geometry = fgf; }
        internal byte[] Geometry { get; }
    }
}

namespace OSGeo.FDO.Filter
{
    public enum SpatialOperations
    {
        SpatialOperations_Intersects
    }

    /// <summary>Filter in FDO-Textform; einfache Vergleiche, IN, LIKE, AND/OR gelten wie in SQL.</summary>
    public class Filter
    {
        internal string Text { get; set; }

        protected Filter() { }

        /// <summary>
        /// Only checks that quotes and parentheses balance and keeps the text, which Treffer
        /// inserts verbatim as a SQL WHERE clause; FDO parses its full filter grammar here, so FDO
        /// syntax that SQLite does not know fails only when the command runs.
        /// </summary>
        public static Filter Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                throw new FdoException("leerer Filter");
            if (text.Count(c => c == '\'') % 2 != 0 || text.Count(c => c == '(') != text.Count(c => c == ')'))
                throw new FdoException("Filter nicht lesbar: " + text);
            return new Filter { Text = text };
        }

        public override string ToString() { return Text; }
    }

    public class SpatialCondition : Filter
    {
        public SpatialCondition(string propertyName, SpatialOperations operation, ValueExpression geometry)
        {
            PropertyName = propertyName;
            Operation = operation;
            Geometry = geometry as GeometryValue;
        }

        internal string PropertyName { get; }
        internal SpatialOperations Operation { get; }
        internal GeometryValue Geometry { get; }

        /// <summary>
        /// The search bytes are read as WKB, while FDO geometry values carry FGF, so callers of
        /// this stub must pass WKB.
        /// </summary>
        internal bool Erfuellt(NetTopologySuite.Geometries.Geometry g)
        {
            var suche = new NetTopologySuite.IO.WKBReader().Read(Geometry.Geometry);
            return g.Intersects(suche);
        }
    }
}

namespace OSGeo.FDO.Commands.Feature
{
    public interface IFeatureCommand : ICommand
    {
        OSGeo.FDO.Filter.Filter Filter { get; set; }
        void SetFeatureClassName(string name);
        void SetFilter(string filter);
    }

    public interface ISelect : IFeatureCommand
    {
        IFeatureReader Execute();
    }

    public interface IUpdate : IFeatureCommand
    {
        PropertyValueCollection PropertyValues { get; }
        int Execute();
    }

    public interface IDelete : IFeatureCommand
    {
        int Execute();
    }

    public interface IInsert : ICommand
    {
        PropertyValueCollection PropertyValues { get; }
        void SetFeatureClassName(string name);
        IFeatureReader Execute();
    }

    public interface IFeatureReader : IDisposable
    {
        bool ReadNext();
        bool IsNull(string name);
        string GetString(string name);
        double GetDouble(string name);
        int GetInt32(string name);
        byte[] GetGeometry(string name);
        void Close();
    }
}

namespace OSGeo.FDO
{
    using OSGeo.FDO.Filter;

    /// <summary>Verbindung des Ersatzes: ConnectionString "File=pfad;ReadOnly=TRUE|FALSE".</summary>
    internal class SqliteFeatureConnection : IConnection, IConnectionCapabilities
    {
        internal const string GeometrieSpalte = "Geometrie";
        internal SQLiteConnection Db;
        private readonly string m_Provider;

        public SqliteFeatureConnection(string provider) { m_Provider = provider; }

        public string ConnectionString { get; set; }

        public System.Data.ConnectionState ConnectionState
        {
            get { return Db == null ? System.Data.ConnectionState.Closed : System.Data.ConnectionState.Open; }
        }

        public IConnectionCapabilities ConnectionCapabilities { get { return this; } }

        public bool SupportsTransactions() { return true; }

        private string Wert(string schluessel)
        {
            foreach (string teil in (ConnectionString ?? "").Split(';'))
            {
                int i = teil.IndexOf('=');
                if (i > 0 && teil.Substring(0, i).Trim().Equals(schluessel, StringComparison.OrdinalIgnoreCase))
                    return teil.Substring(i + 1).Trim().Trim('"');
            }
            return null;
        }

        /// <summary>Öffnet die Datei; zum Schreiben geöffnet wird eine fehlende Datei leer angelegt.</summary>
        public void Open()
        {
            string datei = Wert("File");
            if (string.IsNullOrEmpty(datei))
                throw new FdoException("ConnectionString ohne File: " + ConnectionString);
            datei = datei.Replace('\\', Path.DirectorySeparatorChar);
            bool nurLesen = string.Equals(Wert("ReadOnly"), "TRUE", StringComparison.OrdinalIgnoreCase);
            if (!File.Exists(datei))
            {
                if (nurLesen)
                    throw new FdoException(string.Format("Datei '{0}' nicht gefunden", datei));
                SQLiteConnection.CreateFile(datei);
            }
            var sb = new SQLiteConnectionStringBuilder { DataSource = datei, ReadOnly = nurLesen };
            Db = new SQLiteConnection(sb.ConnectionString);
            Db.Open();
        }

        public void Close()
        {
            if (Db != null)
            {
                Db.Close();
                Db.Dispose();
                Db = null;
            }
        }

        public void Dispose() { Close(); }

        public ICommand CreateCommand(CommandType type)
        {
            switch (type)
            {
                case CommandType.CommandType_Select: return new FeatureBefehl(this);
                case CommandType.CommandType_Update: return new FeatureBefehl(this);
                case CommandType.CommandType_Delete: return new FeatureBefehl(this);
                case CommandType.CommandType_Insert: return new FeatureBefehl(this);
                default: throw new FdoException("Befehl nicht unterstützt: " + type);
            }
        }

        internal void PruefeOffen()
        {
            if (Db == null)
                throw new FdoException("Verbindung ist nicht offen");
        }

        internal SQLiteCommand Befehl(string sql)
        {
            PruefeOffen();
            return new SQLiteCommand(sql, Db);
        }

        /// <summary>"Schema:Klasse" → Tabellenname "Klasse".</summary>
        internal static string Klasse(string name)
        {
            int i = name.LastIndexOf(':');
            return i >= 0 ? name.Substring(i + 1) : name;
        }

        internal bool KlasseVorhanden(string klasse)
        {
            using (var cmd = Befehl("SELECT count(*) FROM sqlite_master WHERE type='table' AND name=@n"))
            {
                cmd.Parameters.AddWithValue("@n", klasse);
                return Convert.ToInt32(cmd.ExecuteScalar()) > 0;
            }
        }

        internal List<string> Spalten(string klasse)
        {
            var liste = new List<string>();
            using (var cmd = Befehl("PRAGMA table_info([" + klasse + "])"))
            using (var r = cmd.ExecuteReader())
                while (r.Read())
                    liste.Add(r.GetString(1));
            return liste;
        }

        /// <summary>Legt die Klasse bzw. fehlende Eigenschaftsspalten an.</summary>
        internal void KlasseSicherstellen(string klasse, IEnumerable<string> eigenschaften)
        {
            if (!KlasseVorhanden(klasse))
                using (var cmd = Befehl("CREATE TABLE [" + klasse + "] (FeatId INTEGER PRIMARY KEY AUTOINCREMENT, " + GeometrieSpalte + " BLOB)"))
                    cmd.ExecuteNonQuery();
            var vorhanden = new HashSet<string>(Spalten(klasse), StringComparer.OrdinalIgnoreCase);
            foreach (string e in eigenschaften)
                if (!vorhanden.Contains(e))
                {
                    using (var cmd = Befehl("ALTER TABLE [" + klasse + "] ADD COLUMN [" + e + "]"))
                        cmd.ExecuteNonQuery();
                    vorhanden.Add(e);
                }
        }

        /// <summary>FeatIds der Features, die den Filter erfüllen (null = alle).</summary>
        internal List<long> Treffer(string klasse, Filter.Filter filter)
        {
            if (!KlasseVorhanden(klasse))
                throw new FdoException(string.Format("Feature-Klasse '{0}' nicht vorhanden", klasse));
            var spatial = filter as SpatialCondition;
            string sql = "SELECT FeatId, " + (spatial != null ? "[" + spatial.PropertyName + "]" : "NULL") + " FROM [" + klasse + "]";
            if (filter != null && spatial == null)
                sql += " WHERE " + filter.Text;
            var ids = new List<long>();
            using (var cmd = Befehl(sql))
            using (var r = cmd.ExecuteReader())
                while (r.Read())
                {
                    if (spatial != null)
                    {
                        if (r.IsDBNull(1))
                            continue;
                        var g = new NetTopologySuite.IO.WKBReader().Read((byte[])r[1]);
                        if (!spatial.Erfuellt(g))
                            continue;
                    }
                    ids.Add(r.GetInt64(0));
                }
            return ids;
        }

        internal static object Wert(ValueExpression v)
        {
            if (v is GeometryValue gv)
                return gv.Geometry;
            if (v is DataValue dv)
                return dv.Wert;
            return null;
        }
    }

    /// <summary>Select, Update, Delete und Insert auf einer Feature-Klasse.</summary>
    internal class FeatureBefehl : ISelect, IUpdate, IDelete, IInsert
    {
        private readonly SqliteFeatureConnection m_Verb;
        private string m_Klasse;

        public FeatureBefehl(SqliteFeatureConnection verb) { m_Verb = verb; }

        public OSGeo.FDO.Filter.Filter Filter { get; set; }
        public PropertyValueCollection PropertyValues { get; } = new PropertyValueCollection();

        public void SetFeatureClassName(string name) { m_Klasse = SqliteFeatureConnection.Klasse(name); }
        public void SetFilter(string filter) { Filter = OSGeo.FDO.Filter.Filter.Parse(filter); }
        public void Dispose() { }

        IFeatureReader ISelect.Execute()
        {
            var ids = m_Verb.Treffer(m_Klasse, Filter);
            return new FeatureLeser(m_Verb, m_Klasse, ids);
        }

        int IUpdate.Execute()
        {
            // The table and any missing property columns are created before updating, whereas FDO
            // rejects properties that the class schema does not define.
            m_Verb.KlasseSicherstellen(m_Klasse, PropertyValues.Select(p => p.Name));
            var ids = m_Verb.Treffer(m_Klasse, Filter);
            if (ids.Count == 0 || PropertyValues.Count == 0)
                return 0;
            string sql = "UPDATE [" + m_Klasse + "] SET " + string.Join(", ", PropertyValues.Select((p, i) => "[" + p.Name + "] = @p" + i))
                + " WHERE FeatId IN (" + string.Join(",", ids) + ")";
            using (var cmd = m_Verb.Befehl(sql))
            {
                for (int i = 0; i < PropertyValues.Count; i++)
                    cmd.Parameters.AddWithValue("@p" + i, SqliteFeatureConnection.Wert(PropertyValues[i].Value));
                return cmd.ExecuteNonQuery();
            }
        }

        int IDelete.Execute()
        {
            var ids = m_Verb.Treffer(m_Klasse, Filter);
            if (ids.Count == 0)
                return 0;
            using (var cmd = m_Verb.Befehl("DELETE FROM [" + m_Klasse + "] WHERE FeatId IN (" + string.Join(",", ids) + ")"))
                return cmd.ExecuteNonQuery();
        }

        IFeatureReader IInsert.Execute()
        {
            // As in Update, an unknown class or property is created here rather than rejected as
            // FDO does.
            m_Verb.KlasseSicherstellen(m_Klasse, PropertyValues.Select(p => p.Name));
            string sql = "INSERT INTO [" + m_Klasse + "] (" + string.Join(", ", PropertyValues.Select(p => "[" + p.Name + "]")) + ") VALUES ("
                + string.Join(", ", PropertyValues.Select((p, i) => "@p" + i)) + ")";
            if (PropertyValues.Count == 0)
                sql = "INSERT INTO [" + m_Klasse + "] DEFAULT VALUES";
            using (var cmd = m_Verb.Befehl(sql))
            {
                for (int i = 0; i < PropertyValues.Count; i++)
                    cmd.Parameters.AddWithValue("@p" + i, SqliteFeatureConnection.Wert(PropertyValues[i].Value));
                cmd.ExecuteNonQuery();
            }
            return new FeatureLeser(m_Verb, m_Klasse, new List<long> { m_Verb.Db.LastInsertRowId });
        }
    }

    /// <summary>Liest die getroffenen Features (vorab als Zeilen geladen).</summary>
    internal class FeatureLeser : IFeatureReader
    {
        private readonly List<Dictionary<string, object>> m_Zeilen = new List<Dictionary<string, object>>();
        private int m_Pos = -1;

        /// <summary>
        /// All matching rows are copied when the reader is built, so changes made after Execute are
        /// not seen; FDO readers fetch as ReadNext advances.
        /// </summary>
        public FeatureLeser(SqliteFeatureConnection verb, string klasse, List<long> ids)
        {
            if (ids.Count == 0)
                return;
            using (var cmd = verb.Befehl("SELECT * FROM [" + klasse + "] WHERE FeatId IN (" + string.Join(",", ids) + ") ORDER BY FeatId"))
            using (var r = cmd.ExecuteReader())
                while (r.Read())
                {
                    var z = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < r.FieldCount; i++)
                        z[r.GetName(i)] = r.IsDBNull(i) ? null : r.GetValue(i);
                    m_Zeilen.Add(z);
                }
        }

        private object Wert(string name)
        {
            if (m_Pos < 0 || m_Pos >= m_Zeilen.Count)
                throw new FdoException("kein aktuelles Feature");
            object w;
            if (!m_Zeilen[m_Pos].TryGetValue(name, out w))
                throw new FdoException(string.Format("Eigenschaft '{0}' nicht vorhanden", name));
            return w;
        }

        private object WertNichtNull(string name)
        {
            object w = Wert(name);
            if (w == null)
                throw new FdoException(string.Format("Eigenschaft '{0}' ist NULL", name));
            return w;
        }

        public bool ReadNext() { return ++m_Pos < m_Zeilen.Count; }
        public bool IsNull(string name) { return Wert(name) == null; }
        /// <summary>
        /// Any stored value is converted to text (numbers in invariant culture), whereas FDO's
        /// typed readers throw when the property's type does not match the getter.
        /// </summary>
        public string GetString(string name) { return Convert.ToString(WertNichtNull(name), System.Globalization.CultureInfo.InvariantCulture); }
        public double GetDouble(string name) { return Convert.ToDouble(WertNichtNull(name), System.Globalization.CultureInfo.InvariantCulture); }
        public int GetInt32(string name) { return Convert.ToInt32(WertNichtNull(name), System.Globalization.CultureInfo.InvariantCulture); }
        public byte[] GetGeometry(string name) { return (byte[])WertNichtNull(name); }
        public void Close() { m_Pos = m_Zeilen.Count; }
        public void Dispose() { }
    }
}
