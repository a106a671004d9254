// Ersatz für System.Data.OleDb.OleDbParameter und OleDbParameterCollection (Access-Datenbank-Engine).
// Werte werden so gebunden, wie Jet sie ablegt: Ja = -1, Datum als Text "yyyy-MM-dd HH:mm:ss", GUID als "{…}".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Globalization;

namespace JetOleDb
{
    public sealed class OleDbParameter : DbParameter, ICloneable
    {
        private string m_Name = string.Empty;
        private OleDbType m_Typ = OleDbType.VarWChar;
        private bool m_TypGesetzt;
        private object m_Wert;
        private string m_Quellspalte = string.Empty;

        public OleDbParameter() { }

        public OleDbParameter(string name, object value) { m_Name = name ?? string.Empty; Value = value; }

        public OleDbParameter(string name, OleDbType dataType) { m_Name = name ?? string.Empty; OleDbType = dataType; }

        public OleDbParameter(string name, OleDbType dataType, int size) : this(name, dataType) { Size = size; }

        public OleDbParameter(string name, OleDbType dataType, int size, string srcColumn) : this(name, dataType, size) { m_Quellspalte = srcColumn ?? string.Empty; }

        public override string ParameterName { get { return m_Name; } set { m_Name = value ?? string.Empty; } }

        public OleDbType OleDbType
        {
            // With no type set and a null or DBNull value, this gives OleDbType.Empty.
            // System.Data.OleDb reports its default VarWChar in that case.
            get { return m_TypGesetzt ? m_Typ : TypAusWert(m_Wert); }
            set { m_Typ = value; m_TypGesetzt = true; }
        }

        public override DbType DbType
        {
            get { return DbTypZu(OleDbType); }
            set { OleDbType = OleDbTypZu(value); }
        }

        public override void ResetDbType() { m_TypGesetzt = false; }

        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;

        public override bool IsNullable { get; set; }

        public override int Size { get; set; }

        public new byte Precision { get; set; }

        public new byte Scale { get; set; }

        public override string SourceColumn { get { return m_Quellspalte; } set { m_Quellspalte = value ?? string.Empty; } }

        public override bool SourceColumnNullMapping { get; set; }

        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;

        public override object Value { get { return m_Wert; } set { m_Wert = value; } }

        public object Clone()
        {
            var p = (OleDbParameter)MemberwiseClone();
            return p;
        }

        public override string ToString() { return m_Name; }

        static OleDbType TypAusWert(object w)
        {
            if (w == null || w is DBNull) return OleDbType.Empty;
            switch (Type.GetTypeCode(w.GetType()))
            {
                case TypeCode.Boolean: return OleDbType.Boolean;
                case TypeCode.Byte: return OleDbType.UnsignedTinyInt;
                case TypeCode.Int16: return OleDbType.SmallInt;
                case TypeCode.Int32: return OleDbType.Integer;
                case TypeCode.Int64: return OleDbType.BigInt;
                case TypeCode.Single: return OleDbType.Single;
                case TypeCode.Double: return OleDbType.Double;
                case TypeCode.Decimal: return OleDbType.Decimal;
                case TypeCode.DateTime: return OleDbType.DBTimeStamp;
                case TypeCode.String: return OleDbType.VarWChar;
            }
            if (w is Guid) return OleDbType.Guid;
            if (w is byte[]) return OleDbType.VarBinary;
            // Values of types not listed above infer Variant here, among them sbyte, the unsigned
            // integers and TimeSpan. System.Data.OleDb infers TinyInt, the matching unsigned types
            // and DBTime for these.
            return OleDbType.Variant;
        }

        static DbType DbTypZu(OleDbType t)
        {
            switch (t)
            {
                case OleDbType.Boolean: return DbType.Boolean;
                case OleDbType.UnsignedTinyInt: return DbType.Byte;
                case OleDbType.TinyInt: return DbType.SByte;
                case OleDbType.SmallInt: return DbType.Int16;
                case OleDbType.Integer: return DbType.Int32;
                case OleDbType.BigInt: return DbType.Int64;
                case OleDbType.Single: return DbType.Single;
                case OleDbType.Double: return DbType.Double;
                case OleDbType.Currency: return DbType.Currency;
                case OleDbType.Decimal:
                case OleDbType.Numeric: return DbType.Decimal;
                // DBDate maps to DbType.DateTime here, where System.Data.OleDb gives DbType.Date.
                // Types not listed, such as the unsigned integers, fall to DbType.String, so
                // setting DbType to UInt16 reads back as String rather than UInt16.
                case OleDbType.Date:
                case OleDbType.DBDate:
                case OleDbType.DBTimeStamp: return DbType.DateTime;
                case OleDbType.DBTime: return DbType.Time;
                case OleDbType.Guid: return DbType.Guid;
                case OleDbType.Binary:
                case OleDbType.VarBinary:
                case OleDbType.LongVarBinary: return DbType.Binary;
                case OleDbType.Char:
                case OleDbType.VarChar:
                case OleDbType.LongVarChar: return DbType.AnsiString;
                case OleDbType.Variant:
                case OleDbType.Empty: return DbType.Object;
                default: return DbType.String;
            }
        }

        static OleDbType OleDbTypZu(DbType t)
        {
            switch (t)
            {
                case DbType.Boolean: return OleDbType.Boolean;
                case DbType.Byte: return OleDbType.UnsignedTinyInt;
                case DbType.SByte: return OleDbType.TinyInt;
                case DbType.Int16: return OleDbType.SmallInt;
                case DbType.Int32: return OleDbType.Integer;
                case DbType.Int64: return OleDbType.BigInt;
                case DbType.UInt16: return OleDbType.UnsignedSmallInt;
                case DbType.UInt32: return OleDbType.UnsignedInt;
                case DbType.UInt64: return OleDbType.UnsignedBigInt;
                case DbType.Single: return OleDbType.Single;
                case DbType.Double: return OleDbType.Double;
                case DbType.Currency: return OleDbType.Currency;
                case DbType.Decimal:
                case DbType.VarNumeric: return OleDbType.Decimal;
                case DbType.Date: return OleDbType.DBDate;
                case DbType.DateTime:
                case DbType.DateTime2:
                case DbType.DateTimeOffset: return OleDbType.DBTimeStamp;
                case DbType.Time: return OleDbType.DBTime;
                case DbType.Guid: return OleDbType.Guid;
                case DbType.Binary: return OleDbType.VarBinary;
                case DbType.AnsiString: return OleDbType.VarChar;
                case DbType.AnsiStringFixedLength: return OleDbType.Char;
                case DbType.StringFixedLength: return OleDbType.WChar;
                case DbType.Object: return OleDbType.Variant;
                default: return OleDbType.VarWChar;
            }
        }

        /// <summary>Der Wert, wie er an SQLite geht.</summary>
        internal object SQLiteWert()
        {
            object w = m_Wert;
            if (w == null || w is DBNull) return DBNull.Value;
            var typ = OleDbType;
            // Text für einen Datums-/Zahlen-/GUID-Parameter: wie Jet umwandeln
            if (w is string s && m_TypGesetzt)
            {
                switch (typ)
                {
                    case OleDbType.Date:
                    case OleDbType.DBDate:
                    case OleDbType.DBTimeStamp:
                        if (JetWerte.AlsDatum(s, out DateTime d)) return JetWerte.DatumText(d);
                        break;
                    case OleDbType.Integer:
                    case OleDbType.SmallInt:
                    case OleDbType.BigInt:
                    case OleDbType.TinyInt:
                    case OleDbType.UnsignedTinyInt:
                        if (JetWerte.AlsZahl(s, out double z)) return (long)Math.Round(z, MidpointRounding.ToEven);
                        break;
                    case OleDbType.Double:
                    case OleDbType.Single:
                    case OleDbType.Currency:
                    case OleDbType.Decimal:
                    case OleDbType.Numeric:
                        if (JetWerte.AlsZahl(s, out double f)) return f;
                        break;
                    case OleDbType.Boolean:
                        return JetWerte.Wahr(s) ? -1L : 0L;
                    case OleDbType.Guid:
                        if (Guid.TryParse(s, out Guid g)) return g.ToString("B").ToUpperInvariant();
                        break;
                }
                return s;
            }
            if (w is bool b) return b ? -1L : 0L;
            if (w is DateTime dt)
            {
                if (typ == OleDbType.DBTime) return JetWerte.DatumText(new DateTime(1899, 12, 30) + dt.TimeOfDay);
                return JetWerte.DatumText(dt);
            }
            if (w is TimeSpan ts) return JetWerte.DatumText(new DateTime(1899, 12, 30) + ts);
            if (w is Guid gu) return gu.ToString("B").ToUpperInvariant();
            if (w is decimal m) return (double)m;
            if (w is float fl) return (double)fl;
            if (w is Enum) return Convert.ToInt64(w, CultureInfo.InvariantCulture);
            if (w is char c) return c.ToString();
            if (w is int || w is short || w is byte || w is long || w is uint || w is ushort || w is sbyte)
            {
                if (typ == OleDbType.Boolean) return Convert.ToInt64(w) != 0 ? -1L : 0L;
                if (typ == OleDbType.Double || typ == OleDbType.Single || typ == OleDbType.Currency || typ == OleDbType.Decimal) return Convert.ToDouble(w);
                return Convert.ToInt64(w, CultureInfo.InvariantCulture);
            }
            if (w is double dd && m_TypGesetzt && (typ == OleDbType.Integer || typ == OleDbType.SmallInt || typ == OleDbType.BigInt)) return (long)Math.Round(dd, MidpointRounding.ToEven);
            return w;
        }
    }

    public sealed class OleDbParameterCollection : DbParameterCollection
    {
        private readonly List<OleDbParameter> m_Liste = new List<OleDbParameter>();

        public override int Count { get { return m_Liste.Count; } }

        public override object SyncRoot { get { return ((ICollection)m_Liste).SyncRoot; } }

        public new OleDbParameter this[int index] { get { return m_Liste[index]; } set { m_Liste[index] = value; } }

        public new OleDbParameter this[string parameterName]
        {
            get
            {
                int i = IndexOf(parameterName);
                if (i < 0) throw new IndexOutOfRangeException(string.Format("Ein OleDbParameter mit ParameterName '{0}' ist nicht in dieser OleDbParameterCollection enthalten.", parameterName));
                return m_Liste[i];
            }
            set
            {
                int i = IndexOf(parameterName);
                if (i < 0) throw new IndexOutOfRangeException(string.Format("Ein OleDbParameter mit ParameterName '{0}' ist nicht in dieser OleDbParameterCollection enthalten.", parameterName));
                m_Liste[i] = value;
            }
        }

        public OleDbParameter Add(OleDbParameter value)
        {
            if (value == null) throw new ArgumentNullException("value");
            // A parameter that is already in this or another collection is added again without
            // complaint, whereas System.Data.OleDb throws an ArgumentException for that.
            m_Liste.Add(value);
            return value;
        }

        public override int Add(object value)
        {
            Add((OleDbParameter)value);
            return m_Liste.Count - 1;
        }

        [Obsolete("Add(String parameterName, Object value) ist veraltet. Verwenden Sie AddWithValue(String parameterName, Object value).")]
        public OleDbParameter Add(string parameterName, object value) { return Add(new OleDbParameter(parameterName, value)); }

        public OleDbParameter Add(string parameterName, OleDbType oleDbType) { return Add(new OleDbParameter(parameterName, oleDbType)); }

        public OleDbParameter Add(string parameterName, OleDbType oleDbType, int size) { return Add(new OleDbParameter(parameterName, oleDbType, size)); }

        public OleDbParameter Add(string parameterName, OleDbType oleDbType, int size, string sourceColumn) { return Add(new OleDbParameter(parameterName, oleDbType, size, sourceColumn)); }

        public OleDbParameter AddWithValue(string parameterName, object value) { return Add(new OleDbParameter(parameterName, value)); }

        public override void AddRange(Array values) { foreach (var v in values) Add(v); }

        public void AddRange(OleDbParameter[] values) { foreach (var v in values) Add(v); }

        public override void Clear() { m_Liste.Clear(); }

        public override bool Contains(object value) { return m_Liste.Contains(value as OleDbParameter); }

        public override bool Contains(string value) { return IndexOf(value) >= 0; }

        public override void CopyTo(Array array, int index) { ((ICollection)m_Liste).CopyTo(array, index); }

        public override IEnumerator GetEnumerator() { return m_Liste.GetEnumerator(); }

        public override int IndexOf(object value) { return m_Liste.IndexOf(value as OleDbParameter); }

        public override int IndexOf(string parameterName)
        {
            for (int i = 0; i < m_Liste.Count; i++)
            {
                if (string.Equals(m_Liste[i].ParameterName, parameterName, StringComparison.OrdinalIgnoreCase)) return i;
            }
            // "@name" und "name" bezeichnen denselben Parameter
            string ohne = (parameterName ?? string.Empty).TrimStart('@', '?', ':');
            // This second pass ignores leading @, ? and : and has no counterpart in
            // System.Data.OleDb, where "@id" and "id" are different names. For example, a lookup
            // of "id" finds a parameter added as "@id".
            for (int i = 0; i < m_Liste.Count; i++)
            {
                if (string.Equals(m_Liste[i].ParameterName.TrimStart('@', '?', ':'), ohne, StringComparison.OrdinalIgnoreCase)) return i;
            }
            return -1;
        }

        public override void Insert(int index, object value) { m_Liste.Insert(index, (OleDbParameter)value); }

        /// <summary>
        /// Removing a parameter that is not in the list does nothing here, while System.Data.OleDb
        /// throws an ArgumentException.
        /// </summary>
        public override void Remove(object value) { m_Liste.Remove((OleDbParameter)value); }

        public override void RemoveAt(int index) { m_Liste.RemoveAt(index); }

        public override void RemoveAt(string parameterName) { m_Liste.RemoveAt(IndexOf(parameterName)); }

        protected override DbParameter GetParameter(int index) { return m_Liste[index]; }

        protected override DbParameter GetParameter(string parameterName) { return this[parameterName]; }

        protected override void SetParameter(int index, DbParameter value) { m_Liste[index] = (OleDbParameter)value; }

        protected override void SetParameter(string parameterName, DbParameter value) { this[parameterName] = (OleDbParameter)value; }
    }
}
