// Ersatz für den Oracle-Client (Oracle.ManagedDataAccess): Parameter, Parameterliste und Datentypen. Die Werte
// gehen beim Ausführen als Npgsql-Parameter an PostgreSQL (OracleCommand).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace Oracle.ManagedDataAccess.Client
{
    /// <summary>Die Oracle-Datentypen, die die Aufrufer setzen.</summary>
    public enum OracleDbType
    {
        /// <summary>
        /// Only ten members of ODP.NET's OracleDbType are defined here. Types that ODP.NET offers,
        /// such as NVarchar2, Raw or RefCursor, do not exist in this enum, so code that uses them
        /// does not compile.
        /// </summary>
        Blob = 102,
        Clob = 105,
        Date = 106,
        Decimal = 107,
        Double = 108,
        Int16 = 111,
        Int32 = 112,
        Int64 = 113,
        Single = 122,
        Varchar2 = 126
    }

    public sealed class OracleParameter : DbParameter, IDisposable
    {
        private string _name = "";
        private OracleDbType _oracleDbType = OracleDbType.Varchar2;
        private bool _typGesetzt;
        private object _wert;

        public OracleParameter()
        {
        }

        public OracleParameter(string parameterName, object obj)
        {
            ParameterName = parameterName;
            Value = obj;
        }

        public OracleParameter(string parameterName, OracleDbType oraType)
        {
            ParameterName = parameterName;
            OracleDbType = oraType;
        }

        public OracleParameter(string parameterName, OracleDbType oraType, int size, object val, ParameterDirection dir)
            : this(parameterName, oraType)
        {
            Size = size;
            Value = val;
            Direction = dir;
        }

        public override string ParameterName
        {
            get { return _name; }
            set { _name = value ?? ""; }
        }

        public OracleDbType OracleDbType
        {
            get { return _oracleDbType; }
            set
            {
                _oracleDbType = value;
                _typGesetzt = true;
            }
        }

        /// <summary>True, wenn der Aufrufer den Typ gesetzt hat (sonst richtet er sich nach dem Wert).</summary>
        internal bool TypGesetzt
        {
            get { return _typGesetzt; }
        }

        public override DbType DbType
        {
            get { return ZuDbType(_oracleDbType); }
            set { OracleDbType = AusDbType(value); }
        }

        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;

        public override bool IsNullable { get; set; }

        public override int Size { get; set; }

        public override string SourceColumn { get; set; } = "";

        public override bool SourceColumnNullMapping { get; set; }

        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;

        public override object Value
        {
            get { return _wert; }
            set
            {
                _wert = value;
                if (!_typGesetzt && value != null && value != DBNull.Value)
                {
                    _oracleDbType = AusClrTyp(value.GetType());
                }
            }
        }

        public override void ResetDbType()
        {
            _oracleDbType = OracleDbType.Varchar2;
            _typGesetzt = false;
        }

        /// <summary>Gibt den Wert frei (bei ODP.NET die Puffer des Parameters).</summary>
        public void Dispose()
        {
            // Only the value is dropped, so Value reads null afterwards. The name, type, size and
            // direction stay as they were, and the parameter can still be used.
            _wert = null;
        }

        /// <summary>Der Name ohne führenden Doppelpunkt, wie er im SQL hinter ':' steht.</summary>
        internal string NameImSql
        {
            get { return _name.TrimStart(':').Trim('"'); }
        }

        internal static OracleDbType AusClrTyp(Type t)
        {
            switch (Type.GetTypeCode(t))
            {
                case TypeCode.Boolean:
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.Int16: return OracleDbType.Int16;
                case TypeCode.UInt16:
                case TypeCode.Int32: return OracleDbType.Int32;
                case TypeCode.UInt32:
                case TypeCode.Int64: return OracleDbType.Int64;
                case TypeCode.UInt64:
                case TypeCode.Decimal: return OracleDbType.Decimal;
                case TypeCode.Single: return OracleDbType.Single;
                case TypeCode.Double: return OracleDbType.Double;
                case TypeCode.DateTime: return OracleDbType.Date;
            }
            return t == typeof(byte[]) ? OracleDbType.Blob : OracleDbType.Varchar2;
        }

        private static DbType ZuDbType(OracleDbType t)
        {
            switch (t)
            {
                case OracleDbType.Int16: return DbType.Int16;
                case OracleDbType.Int32: return DbType.Int32;
                case OracleDbType.Int64: return DbType.Int64;
                case OracleDbType.Decimal: return DbType.Decimal;
                case OracleDbType.Single: return DbType.Single;
                case OracleDbType.Double: return DbType.Double;
                case OracleDbType.Date: return DbType.DateTime;
                case OracleDbType.Blob: return DbType.Binary;
                default: return DbType.String;
            }
        }

        private static OracleDbType AusDbType(DbType t)
        {
            switch (t)
            {
                case DbType.Boolean:
                case DbType.Byte:
                case DbType.Int16: return OracleDbType.Int16;
                case DbType.Int32: return OracleDbType.Int32;
                case DbType.Int64: return OracleDbType.Int64;
                case DbType.Decimal:
                case DbType.Currency:
                case DbType.VarNumeric: return OracleDbType.Decimal;
                case DbType.Single: return OracleDbType.Single;
                case DbType.Double: return OracleDbType.Double;
                case DbType.Date:
                case DbType.DateTime:
                case DbType.DateTime2: return OracleDbType.Date;
                case DbType.Binary: return OracleDbType.Blob;
                default: return OracleDbType.Varchar2;
            }
        }
    }

    public sealed class OracleParameterCollection : DbParameterCollection
    {
        private readonly List<OracleParameter> _liste = new List<OracleParameter>();
        private readonly object _sync = new object();

        public new OracleParameter this[int index]
        {
            get { return _liste[index]; }
            set { _liste[index] = value; }
        }

        public new OracleParameter this[string parameterName]
        {
            get
            {
                int i = IndexOf(parameterName);
                if (i < 0)
                {
                    throw new IndexOutOfRangeException("Parameter '" + parameterName + "' nicht vorhanden.");
                }
                return _liste[i];
            }
            set
            {
                int i = IndexOf(parameterName);
                if (i < 0)
                {
                    throw new IndexOutOfRangeException("Parameter '" + parameterName + "' nicht vorhanden.");
                }
                _liste[i] = value;
            }
        }

        public OracleParameter Add(OracleParameter param)
        {
            _liste.Add(param);
            return param;
        }

        public override int Add(object value)
        {
            _liste.Add((OracleParameter)value);
            return _liste.Count - 1;
        }

        public OracleParameter Add(string name, object val)
        {
            return Add(new OracleParameter(name, val));
        }

        public OracleParameter Add(string name, OracleDbType dbType)
        {
            return Add(new OracleParameter(name, dbType));
        }

        public override void AddRange(Array values)
        {
            foreach (object o in values)
            {
                Add(o);
            }
        }

        public override void Clear()
        {
            _liste.Clear();
        }

        public override bool Contains(object value)
        {
            return _liste.Contains(value as OracleParameter);
        }

        public override bool Contains(string value)
        {
            return IndexOf(value) >= 0;
        }

        public override void CopyTo(Array array, int index)
        {
            ((ICollection)_liste).CopyTo(array, index);
        }

        public override int Count
        {
            get { return _liste.Count; }
        }

        public override IEnumerator GetEnumerator()
        {
            return _liste.GetEnumerator();
        }

        protected override DbParameter GetParameter(int index)
        {
            return _liste[index];
        }

        protected override DbParameter GetParameter(string parameterName)
        {
            return this[parameterName];
        }

        public override int IndexOf(object value)
        {
            return _liste.IndexOf(value as OracleParameter);
        }

        /// <summary>Der Name wird wie bei Oracle ohne führenden Doppelpunkt und ohne Rücksicht auf Groß-/Kleinschreibung verglichen.</summary>
        public override int IndexOf(string parameterName)
        {
            string gesucht = (parameterName ?? "").TrimStart(':').Trim('"');
            for (int i = 0; i < _liste.Count; i++)
            {
                if (string.Equals(_liste[i].NameImSql, gesucht, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        public override void Insert(int index, object value)
        {
            _liste.Insert(index, (OracleParameter)value);
        }

        public override void Remove(object value)
        {
            _liste.Remove(value as OracleParameter);
        }

        public override void RemoveAt(int index)
        {
            _liste.RemoveAt(index);
        }

        public override void RemoveAt(string parameterName)
        {
            int i = IndexOf(parameterName);
            if (i >= 0)
            {
                _liste.RemoveAt(i);
            }
        }

        protected override void SetParameter(int index, DbParameter value)
        {
            _liste[index] = (OracleParameter)value;
        }

        protected override void SetParameter(string parameterName, DbParameter value)
        {
            this[parameterName] = (OracleParameter)value;
        }

        public override object SyncRoot
        {
            get { return _sync; }
        }

        internal List<OracleParameter> Liste
        {
            get { return _liste; }
        }
    }
}
