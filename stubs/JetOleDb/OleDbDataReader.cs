// Ersatz für System.Data.OleDb.OleDbDataReader (Access-Datenbank-Engine) über einem SQLiteDataReader.
// Jet kennt keine 64-Bit-Ganzzahlen: Int64 aus SQLite kommt als Int32 (Long) heraus, wenn der Wert hineinpasst.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Globalization;
using System.Text.RegularExpressions;

namespace JetOleDb
{
    /// <summary>
    /// Wraps a SQLiteDataReader and hands out values as Jet would. SQLite integers come out as
    /// Int32 when they fit and as double otherwise. Text that will not convert in a date or time
    /// column comes back as DateTime when JetWerte.AlsDatum accepts it, and as the raw text
    /// otherwise. Date-shaped text from untyped expressions also comes back as DateTime. Puffern
    /// reads the remaining rows into memory and releases the SQLite statement; after that, names,
    /// types, schema and values come from the buffer, and the row that was current stays current. A
    /// reader made without a SQLite reader, as for SELECT INTO, has no rows and reports only the
    /// affected count.
    /// </summary>
    public sealed class OleDbDataReader : DbDataReader
    {
        private SQLiteDataReader m_Innen;
        private SQLiteCommand m_Befehl;
        // Gepufferte Zeilen (siehe Puffern): Namen, Typen, Schema und Werte, nachdem der SQLite-Leser geschlossen wurde
        private List<object[]> m_Puffer;
        private int m_Pos = -1;
        private string[] m_Namen;
        private Type[] m_Typen;
        private string[] m_TypNamen;
        private DataTable m_Schema;
        private bool m_HatteZeilen;
        private bool m_Gelesen;
        private readonly int m_Betroffen;
        private readonly CommandBehavior m_Verhalten;
        private readonly OleDbConnection m_Verbindung;
        private bool m_Geschlossen;

        internal OleDbDataReader(SQLiteDataReader innen, SQLiteCommand befehl, int betroffen, CommandBehavior verhalten, OleDbConnection verbindung)
        {
            m_Innen = innen;
            m_Befehl = befehl;
            m_Betroffen = betroffen;
            m_Verhalten = verhalten;
            m_Verbindung = verbindung;
        }

        static readonly Regex DatumsText = new Regex(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d$", RegexOptions.Compiled);

        private T Mit<T>(Func<T> f)
        {
            try { return f(); }
            catch (SQLiteException ex) { throw OleDbException.AusSQLite(ex, null); }
        }

        private void Pruefe()
        {
            if (m_Geschlossen) throw new InvalidOperationException("Ungültiger Versuch, Read aufzurufen, wenn der Reader geschlossen ist.");
        }

        public override int Depth { get { return 0; } }

        public override int FieldCount { get { return m_Puffer != null ? m_Namen.Length : m_Innen == null ? 0 : m_Innen.FieldCount; } }

        public override bool HasRows { get { return m_Puffer != null ? m_HatteZeilen : m_Innen != null && m_Innen.HasRows; } }

        public override bool IsClosed { get { return m_Geschlossen; } }

        public override int RecordsAffected { get { return m_Innen == null ? m_Betroffen : m_Innen.RecordsAffected; } }

        public override object this[int ordinal] { get { return GetValue(ordinal); } }

        public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }

        public override void Close()
        {
            if (m_Geschlossen) return;
            m_Geschlossen = true;
            // Jet schließt die Leser mit ihrer Verbindung; ein Leser auf einer schon geschlossenen Verbindung ist zu
            if (m_Innen != null && (m_Verbindung == null || m_Verbindung.State != ConnectionState.Closed)) m_Innen.Close();
            if (m_Befehl != null) m_Befehl.Dispose();
            if ((m_Verhalten & CommandBehavior.CloseConnection) != 0 && m_Verbindung != null) m_Verbindung.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Close();
            base.Dispose(disposing);
        }

        public override bool Read()
        {
            Pruefe();
            if (m_Puffer != null) return ++m_Pos < m_Puffer.Count;
            if (m_Innen == null) return false;
            bool ok = Mit(() => m_Innen.Read());
            m_Gelesen = true;
            return ok;
        }

        public override bool NextResult()
        {
            Pruefe();
            if (m_Puffer != null || m_Innen == null) return false;
            return Mit(() => m_Innen.NextResult());
        }

        private bool OhneTyp(int i)
        {
            string t = m_Puffer != null ? m_TypNamen[i] : m_Innen.GetDataTypeName(i);
            return string.IsNullOrEmpty(t) || t == "Object";
        }

        public override Type GetFieldType(int ordinal)
        {
            if (m_Puffer != null) return m_Typen[ordinal];
            Type t = m_Innen.GetFieldType(ordinal);
            if (t == typeof(long)) return typeof(int);
            return t;
        }

        public override string GetDataTypeName(int ordinal)
        {
            var t = GetFieldType(ordinal);
            switch (Type.GetTypeCode(t))
            {
                case TypeCode.Int32: return "DBTYPE_I4";
                case TypeCode.Int16: return "DBTYPE_I2";
                case TypeCode.Byte: return "DBTYPE_UI1";
                case TypeCode.Double: return "DBTYPE_R8";
                case TypeCode.Single: return "DBTYPE_R4";
                case TypeCode.Decimal: return "DBTYPE_CY";
                case TypeCode.DateTime: return "DBTYPE_DATE";
                case TypeCode.Boolean: return "DBTYPE_BOOL";
                case TypeCode.String: return "DBTYPE_WVARCHAR";
            }
            if (t == typeof(Guid)) return "DBTYPE_GUID";
            if (t == typeof(byte[])) return "DBTYPE_BINARY";
            return "DBTYPE_VARIANT";
        }

        public override string GetName(int ordinal) { return m_Puffer != null ? m_Namen[ordinal] : m_Innen.GetName(ordinal); }

        public override int GetOrdinal(string name)
        {
            if (m_Puffer != null)
            {
                int i = Array.IndexOf(m_Namen, name);
                if (i < 0) i = Array.FindIndex(m_Namen, n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
                if (i < 0) throw new IndexOutOfRangeException(name);
                return i;
            }
            if (m_Innen == null) throw new IndexOutOfRangeException(name);
            return m_Innen.GetOrdinal(name);
        }

        public override object GetValue(int ordinal)
        {
            if (m_Puffer != null)
            {
                if (m_Pos < 0 || m_Pos >= m_Puffer.Count) throw new InvalidOperationException("Es sind keine Daten für die Zeile/Spalte vorhanden.");
                return m_Puffer[m_Pos][ordinal];
            }
            return Wert(ordinal);
        }

        private object Wert(int ordinal)
        {
            object w;
            try
            {
                w = Mit(() => m_Innen.GetValue(ordinal));
            }
            catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is InvalidCastException || ex is OverflowException)
            {
                // Text, den Jet beim Schreiben umgewandelt hätte (z.B. '31.12.2023' in einem Datumsfeld)
                string roh;
                try { roh = m_Innen.GetString(ordinal); } catch { throw ex; }
                string typ = (m_Innen.GetDataTypeName(ordinal) ?? string.Empty).ToUpperInvariant();
                if ((typ.StartsWith("DATE") || typ.StartsWith("TIME")) && JetWerte.AlsDatum(roh, out DateTime rd)) return rd;
                return roh;
            }
            if (w is long l)
            {
                if (l >= int.MinValue && l <= int.MaxValue) return (int)l;
                return (double)l;
            }
            // Ergebnis eines Ausdrucks ohne Spaltentyp (z.B. JET_NOW(), JET_CDATE(…)): Datumstext als Datum
            if (w is string s && s.Length == 19 && DatumsText.IsMatch(s) && OhneTyp(ordinal))
            {
                if (DateTime.TryParseExact(s, JetWerte.DatumsFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d)) return d;
            }
            return w;
        }

        public override int GetValues(object[] values)
        {
            int n = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < n; i++) values[i] = GetValue(i);
            return n;
        }

        public override bool IsDBNull(int ordinal) { return m_Puffer != null ? GetValue(ordinal) is DBNull : m_Innen.IsDBNull(ordinal); }

        public override bool GetBoolean(int ordinal)
        {
            object w = GetValue(ordinal);
            if (w is bool b) return b;
            return Convert.ToInt64(w, CultureInfo.InvariantCulture) != 0;
        }

        /// <summary>
        /// These getters use Convert, so a value of another type (a double read with GetInt32, say)
        /// is converted here, whereas the real reader throws InvalidCastException unless the column
        /// has that type.
        /// </summary>
        public override byte GetByte(int ordinal) { return Convert.ToByte(GetValue(ordinal), CultureInfo.InvariantCulture); }

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            if (m_Puffer != null)
            {
                var b = GetValue(ordinal) as byte[] ?? new byte[0];
                if (buffer == null) return b.Length;
                int n = (int)Math.Min(length, Math.Max(0, b.Length - dataOffset));
                Array.Copy(b, dataOffset, buffer, bufferOffset, n);
                return n;
            }
            return m_Innen.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        }

        public override char GetChar(int ordinal) { return GetString(ordinal)[0]; }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            string s = GetString(ordinal);
            if (buffer == null) return s.Length;
            int n = (int)Math.Min(length, Math.Max(0, s.Length - dataOffset));
            s.CopyTo((int)dataOffset, buffer, bufferOffset, n);
            return n;
        }

        public override DateTime GetDateTime(int ordinal)
        {
            object w = GetValue(ordinal);
            if (w is DateTime d) return d;
            if (JetWerte.AlsDatum(w, out d)) return d;
            throw new InvalidCastException("Die angegebene Umwandlung ist ungültig.");
        }

        public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(GetValue(ordinal), CultureInfo.InvariantCulture); }

        public override double GetDouble(int ordinal) { return Convert.ToDouble(GetValue(ordinal), CultureInfo.InvariantCulture); }

        public override float GetFloat(int ordinal) { return Convert.ToSingle(GetValue(ordinal), CultureInfo.InvariantCulture); }

        public override Guid GetGuid(int ordinal)
        {
            object w = GetValue(ordinal);
            if (w is Guid g) return g;
            if (w is byte[] b) return new Guid(b);
            return new Guid(Convert.ToString(w, CultureInfo.InvariantCulture));
        }

        public override short GetInt16(int ordinal) { return Convert.ToInt16(GetValue(ordinal), CultureInfo.InvariantCulture); }

        public override int GetInt32(int ordinal) { return Convert.ToInt32(GetValue(ordinal), CultureInfo.InvariantCulture); }

        public override long GetInt64(int ordinal) { return Convert.ToInt64(m_Puffer != null ? GetValue(ordinal) : Mit(() => m_Innen.GetValue(ordinal)), CultureInfo.InvariantCulture); }

        public override string GetString(int ordinal)
        {
            object w = GetValue(ordinal);
            if (w is string s) return s;
            if (w is DBNull) throw new InvalidCastException("Die angegebene Umwandlung ist ungültig.");
            // A value that is not a string is formatted with the current culture here; the real
            // reader throws InvalidCastException for a column that is not text.
            return Convert.ToString(w, CultureInfo.CurrentCulture);
        }

        internal bool IstOffen { get { return !m_Geschlossen && m_Innen != null && m_Puffer == null; } }

        /// <summary>Liest die restlichen Zeilen in den Speicher und gibt die SQLite-Anweisung frei. SQLite lässt DROP/ALTER
        /// nicht zu, solange auf der Verbindung eine Abfrage offen ist; Jet schon (DB hält seinen Leser offen).</summary>
        internal void Puffern()
        {
            if (!IstOffen) return;
            int n = m_Innen.FieldCount;
            m_Namen = new string[n];
            m_Typen = new Type[n];
            m_TypNamen = new string[n];
            for (int i = 0; i < n; i++)
            {
                m_Namen[i] = m_Innen.GetName(i);
                m_Typen[i] = GetFieldType(i);
                m_TypNamen[i] = m_Innen.GetDataTypeName(i);
            }
            try { m_Schema = GetSchemaTable(); } catch { m_Schema = null; }
            m_HatteZeilen = m_Innen.HasRows;
            var puffer = new List<object[]>();
            bool aktuell = m_Gelesen;
            if (aktuell)
            {
                // Die aktuelle Zeile bleibt die aktuelle (falls der Leser nicht schon am Ende steht)
                try
                {
                    var z = new object[n];
                    for (int i = 0; i < n; i++) z[i] = Wert(i);
                    puffer.Add(z);
                }
                catch (InvalidOperationException) { aktuell = false; }
            }
            while (m_Innen.Read())
            {
                var z = new object[n];
                for (int i = 0; i < n; i++) z[i] = Wert(i);
                puffer.Add(z);
            }
            m_Innen.Close();
            if (m_Befehl != null) m_Befehl.Dispose();
            m_Befehl = null;
            m_Puffer = puffer;
            m_Pos = aktuell ? 0 : -1;
        }

        public override IEnumerator GetEnumerator() { return new DbEnumerator(this, (m_Verhalten & CommandBehavior.CloseConnection) != 0); }

        public override DataTable GetSchemaTable()
        {
            if (m_Puffer != null) return m_Schema == null ? null : m_Schema.Copy();
            if (m_Innen == null) return null;
            DataTable t = Mit(() => m_Innen.GetSchemaTable());
            if (t == null) return null;
            // Jet liefert Long (Int32) statt Int64
            foreach (DataRow z in t.Rows)
            {
                if (z[SchemaTableColumn.DataType] is Type typ && typ == typeof(long))
                {
                    z[SchemaTableColumn.DataType] = typeof(int);
                    if (t.Columns.Contains(SchemaTableColumn.ProviderType)) z[SchemaTableColumn.ProviderType] = (int)System.Data.OleDb.OleDbType.Integer;
                }
            }
            return t;
        }
    }
}
