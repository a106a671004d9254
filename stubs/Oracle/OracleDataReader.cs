// Ersatz für den Oracle-Client (Oracle.ManagedDataAccess): OracleDataReader liefert die Zeilen, die PostgreSQL
// zurückgibt, so wie ein Oracle-Leser: ungequotete Spaltennamen groß geschrieben, ganze Zahlen als decimal (NUMBER).
// Das Ergebnis wird beim Ausführen ganz gelesen, damit auf derselben Verbindung wie bei Oracle weitere Befehle laufen
// können, während der Leser offen ist.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using Npgsql;

namespace Oracle.ManagedDataAccess.Client
{
    public sealed class OracleDataReader : DbDataReader
    {
        private sealed class Ergebnis
        {
            public string[] Namen;
            public Type[] Typen;
            public string[] TypNamen;
            public DataTable Schema;
            public readonly List<object[]> Zeilen = new List<object[]>();
        }

        private readonly List<Ergebnis> _ergebnisse = new List<Ergebnis>();
        private readonly int _betroffen;
        private readonly OracleConnection _verbindung;
        private readonly bool _verbindungSchliessen;
        private int _satz;
        private int _zeile = -1;
        private bool _geschlossen;

        internal OracleDataReader(NpgsqlDataReader r, OracleConnection verbindung, CommandBehavior behavior)
        {
            _verbindung = verbindung;
            _verbindungSchliessen = (behavior & CommandBehavior.CloseConnection) == CommandBehavior.CloseConnection;
            bool schluessel = (behavior & (CommandBehavior.KeyInfo | CommandBehavior.SchemaOnly)) != 0;
            do
            {
                if (r.FieldCount == 0)
                {
                    continue;
                }
                Ergebnis e = new Ergebnis();
                int n = r.FieldCount;
                e.Namen = new string[n];
                e.Typen = new Type[n];
                e.TypNamen = new string[n];
                for (int i = 0; i < n; i++)
                {
                    e.Namen[i] = OracleName(r.GetName(i));
                    e.Typen[i] = OracleTyp(r.GetFieldType(i));
                    e.TypNamen[i] = r.GetDataTypeName(i);
                }
                e.Schema = schluessel ? PgSchema(r, e) : EigenesSchema(e);
                // Every row of every result set is copied here, before the caller reads anything.
                // Because of that, FetchSize changes nothing in this stub, while in ODP.NET it
                // sets how many bytes one round trip to the server fetches.
                while (r.Read())
                {
                    object[] z = new object[n];
                    for (int i = 0; i < n; i++)
                    {
                        z[i] = OracleWert(r.IsDBNull(i) ? DBNull.Value : r.GetValue(i));
                    }
                    e.Zeilen.Add(z);
                }
                _ergebnisse.Add(e);
            }
            while (r.NextResult());
            r.Close();
            _betroffen = r.RecordsAffected;
            r.Dispose();
        }

        /// <summary>Bei Oracle die Größe des Lesepuffers in Byte (DBFactory.SetzeOracleFetchSize).</summary>
        public long FetchSize { get; set; } = 131072;

        /// <summary>Bei Oracle die Größe einer Zeile in Byte; hier aus den Spaltentypen geschätzt.</summary>
        public long RowSize
        {
            get
            {
                Ergebnis e = Aktuell;
                if (e == null)
                {
                    return 0;
                }
                long summe = 0;
                foreach (Type t in e.Typen)
                {
                    // ODP.NET reports the memory its cache needs for one row of the query. This
                    // stub instead counts 4000 for each string column and 22 for any other column.
                    // For example, a text, a number and a date column give 4000 + 22 + 22 = 4044.
                    summe += t == typeof(string) ? 4000 : 22;
                }
                return summe;
            }
        }

        private Ergebnis Aktuell
        {
            get { return _satz < _ergebnisse.Count ? _ergebnisse[_satz] : null; }
        }

        private object[] Zeile
        {
            get
            {
                Ergebnis e = Aktuell;
                if (_geschlossen || e == null || _zeile < 0 || _zeile >= e.Zeilen.Count)
                {
                    throw new InvalidOperationException("Keine Daten in der aktuellen Zeile.");
                }
                return e.Zeilen[_zeile];
            }
        }

        public override int Depth
        {
            get { return 0; }
        }

        public override int FieldCount
        {
            get { return Aktuell == null ? 0 : Aktuell.Namen.Length; }
        }

        public override bool HasRows
        {
            get { return Aktuell != null && Aktuell.Zeilen.Count > 0; }
        }

        public override bool IsClosed
        {
            get { return _geschlossen; }
        }

        public override int RecordsAffected
        {
            get { return _betroffen; }
        }

        public override object this[int ordinal]
        {
            get { return GetValue(ordinal); }
        }

        public override object this[string name]
        {
            get { return GetValue(GetOrdinal(name)); }
        }

        public override bool Read()
        {
            Ergebnis e = Aktuell;
            if (_geschlossen || e == null)
            {
                return false;
            }
            if (_zeile < e.Zeilen.Count)
            {
                _zeile++;
            }
            return _zeile < e.Zeilen.Count;
        }

        public override bool NextResult()
        {
            if (_geschlossen || _satz >= _ergebnisse.Count)
            {
                return false;
            }
            _satz++;
            _zeile = -1;
            return _satz < _ergebnisse.Count;
        }

        public override void Close()
        {
            if (_geschlossen)
            {
                return;
            }
            _geschlossen = true;
            if (_verbindungSchliessen && _verbindung != null)
            {
                _verbindung.Close();
            }
        }

        public override DataTable GetSchemaTable()
        {
            return Aktuell == null ? null : Aktuell.Schema.Copy();
        }

        public override string GetName(int ordinal)
        {
            return Aktuell.Namen[ordinal];
        }

        public override int GetOrdinal(string name)
        {
            string[] namen = Aktuell == null ? new string[0] : Aktuell.Namen;
            for (int i = 0; i < namen.Length; i++)
            {
                if (namen[i] == name)
                {
                    return i;
                }
            }
            for (int i = 0; i < namen.Length; i++)
            {
                if (string.Equals(namen[i], name, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            throw new IndexOutOfRangeException("Spalte '" + name + "' nicht vorhanden.");
        }

        public override Type GetFieldType(int ordinal)
        {
            return Aktuell.Typen[ordinal];
        }

        public override string GetDataTypeName(int ordinal)
        {
            return Aktuell.TypNamen[ordinal];
        }

        public override object GetValue(int ordinal)
        {
            return Zeile[ordinal];
        }

        public override int GetValues(object[] values)
        {
            object[] z = Zeile;
            int n = Math.Min(values.Length, z.Length);
            Array.Copy(z, values, n);
            return n;
        }

        public override bool IsDBNull(int ordinal)
        {
            return Zeile[ordinal] == DBNull.Value;
        }

        public override bool GetBoolean(int ordinal)
        {
            return Convert.ToBoolean(Zeile[ordinal], CultureInfo.InvariantCulture);
        }

        public override byte GetByte(int ordinal)
        {
            return Convert.ToByte(Zeile[ordinal], CultureInfo.InvariantCulture);
        }

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            byte[] daten = (byte[])Zeile[ordinal];
            if (buffer == null)
            {
                return daten.Length;
            }
            int n = (int)Math.Max(0, Math.Min(length, daten.Length - dataOffset));
            Array.Copy(daten, dataOffset, buffer, bufferOffset, n);
            return n;
        }

        public override char GetChar(int ordinal)
        {
            return Convert.ToChar(Zeile[ordinal], CultureInfo.InvariantCulture);
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            string text = GetString(ordinal);
            if (buffer == null)
            {
                return text.Length;
            }
            int n = (int)Math.Max(0, Math.Min(length, text.Length - dataOffset));
            text.CopyTo((int)dataOffset, buffer, bufferOffset, n);
            return n;
        }

        public override DateTime GetDateTime(int ordinal)
        {
            return Convert.ToDateTime(Zeile[ordinal], CultureInfo.InvariantCulture);
        }

        public override decimal GetDecimal(int ordinal)
        {
            return Convert.ToDecimal(Zeile[ordinal], CultureInfo.InvariantCulture);
        }

        public override double GetDouble(int ordinal)
        {
            return Convert.ToDouble(Zeile[ordinal], CultureInfo.InvariantCulture);
        }

        public override float GetFloat(int ordinal)
        {
            return Convert.ToSingle(Zeile[ordinal], CultureInfo.InvariantCulture);
        }

        public override Guid GetGuid(int ordinal)
        {
            object o = Zeile[ordinal];
            return o is Guid g ? g : new Guid(Convert.ToString(o, CultureInfo.InvariantCulture));
        }

        public override short GetInt16(int ordinal)
        {
            return Convert.ToInt16(Zeile[ordinal], CultureInfo.InvariantCulture);
        }

        public override int GetInt32(int ordinal)
        {
            return Convert.ToInt32(Zeile[ordinal], CultureInfo.InvariantCulture);
        }

        public override long GetInt64(int ordinal)
        {
            return Convert.ToInt64(Zeile[ordinal], CultureInfo.InvariantCulture);
        }

        public override string GetString(int ordinal)
        {
            object o = Zeile[ordinal];
            if (o == DBNull.Value)
            {
                throw new InvalidCastException("Der Wert ist NULL.");
            }
            return o as string ?? Convert.ToString(o, CultureInfo.CurrentCulture);
        }

        public override IEnumerator GetEnumerator()
        {
            return new DbEnumerator(this, false);
        }

        /// <summary>Oracle faltet ungequotete Namen groß, PostgreSQL klein: Namen ohne Großbuchstaben werden groß geschrieben.</summary>
        internal static string OracleName(string name)
        {
            return name == name.ToLowerInvariant() ? name.ToUpperInvariant() : name;
        }

        /// <summary>Oracle kennt für Zahlen nur NUMBER: ganze Zahlen kommen als decimal.</summary>
        private static Type OracleTyp(Type t)
        {
            return t == typeof(short) || t == typeof(int) || t == typeof(long) ? typeof(decimal) : t;
        }

        /// <summary>Wie NUMBER bei Oracle: ganze Zahlen als decimal, Dezimalzahlen ohne Nullen am Ende (2.50 wird 2.5).</summary>
        private static object OracleWert(object o)
        {
            if (o is short || o is int || o is long)
            {
                return Convert.ToDecimal(o, CultureInfo.InvariantCulture);
            }
            if (o is decimal d)
            {
                return d / 1.000000000000000000000000000000000m;
            }
            return o;
        }

        private static DataTable EigenesSchema(Ergebnis e)
        {
            DataTable t = LeeresSchema();
            for (int i = 0; i < e.Namen.Length; i++)
            {
                DataRow z = t.NewRow();
                z[SchemaTableColumn.ColumnName] = e.Namen[i];
                z[SchemaTableColumn.ColumnOrdinal] = i;
                z[SchemaTableColumn.DataType] = e.Typen[i];
                z[SchemaTableColumn.AllowDBNull] = true;
                z[SchemaTableColumn.ColumnSize] = -1;
                Zahlangaben(z, e.TypNamen[i]);
                t.Rows.Add(z);
            }
            return t;
        }

        private static DataTable PgSchema(NpgsqlDataReader r, Ergebnis e)
        {
            DataTable pg = r.GetSchemaTable();
            DataTable t = pg.Clone();
            if (t.Columns.Contains(SchemaTableColumn.DataType))
            {
                t.Columns[SchemaTableColumn.DataType].ReadOnly = false;
            }
            foreach (DataRow quelle in pg.Rows)
            {
                DataRow z = t.NewRow();
                z.ItemArray = quelle.ItemArray;
                int i = Convert.ToInt32(z[SchemaTableColumn.ColumnOrdinal], CultureInfo.InvariantCulture);
                z[SchemaTableColumn.ColumnName] = e.Namen[i];
                z[SchemaTableColumn.DataType] = e.Typen[i];
                Zahlangaben(z, e.TypNamen[i]);
                t.Rows.Add(z);
            }
            return t;
        }

        /// <summary>Ganze Zahlen melden wie NUMBER(p,0) Stellen und Nachkommastellen 0.</summary>
        private static void Zahlangaben(DataRow z, string typName)
        {
            int stellen = typName == "smallint" ? 5 : typName == "integer" ? 10 : typName == "bigint" ? 19 : 0;
            if (stellen > 0)
            {
                z[SchemaTableColumn.NumericPrecision] = stellen;
                z[SchemaTableColumn.NumericScale] = 0;
            }
        }

        private static DataTable LeeresSchema()
        {
            DataTable t = new DataTable("SchemaTable");
            t.Columns.Add(SchemaTableColumn.ColumnName, typeof(string));
            t.Columns.Add(SchemaTableColumn.ColumnOrdinal, typeof(int));
            t.Columns.Add(SchemaTableColumn.ColumnSize, typeof(int));
            t.Columns.Add(SchemaTableColumn.NumericPrecision, typeof(int));
            t.Columns.Add(SchemaTableColumn.NumericScale, typeof(int));
            t.Columns.Add(SchemaTableColumn.DataType, typeof(Type));
            t.Columns.Add(SchemaTableColumn.ProviderType, typeof(int));
            t.Columns.Add(SchemaTableColumn.IsLong, typeof(bool));
            t.Columns.Add(SchemaTableColumn.AllowDBNull, typeof(bool));
            t.Columns.Add(SchemaTableColumn.IsUnique, typeof(bool));
            t.Columns.Add(SchemaTableColumn.IsKey, typeof(bool));
            t.Columns.Add(SchemaTableOptionalColumn.IsReadOnly, typeof(bool));
            t.Columns.Add(SchemaTableOptionalColumn.IsAutoIncrement, typeof(bool));
            t.Columns.Add(SchemaTableOptionalColumn.IsRowVersion, typeof(bool));
            t.Columns.Add(SchemaTableColumn.BaseColumnName, typeof(string));
            t.Columns.Add(SchemaTableColumn.BaseSchemaName, typeof(string));
            t.Columns.Add(SchemaTableColumn.BaseTableName, typeof(string));
            return t;
        }
    }
}
