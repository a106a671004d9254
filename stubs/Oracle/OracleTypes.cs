// Ersatz für den Oracle-Client (Oracle.ManagedDataAccess.Types): die Oracle-eigenen Werttypen, die der Client wie
// ODP.NET in Ausgabeparametern liefert (Varchar2 -> OracleString, Zahlen -> OracleDecimal). Ein NULL-Wert ergibt bei
// ToString() den Text "null", so wie die Aufrufer ihn prüfen.
using System;
using System.Globalization;

namespace Oracle.ManagedDataAccess.Types
{
    public struct OracleString : IComparable
    {
        public static readonly OracleString Null = new OracleString();

        private readonly string _wert;

        public OracleString(string data)
        {
            _wert = data;
        }

        public bool IsNull
        {
            get { return _wert == null; }
        }

        public string Value
        {
            get
            {
                if (_wert == null)
                {
                    throw new InvalidCastException("Der Wert ist NULL.");
                }
                return _wert;
            }
        }

        public override string ToString()
        {
            return _wert ?? "null";
        }

        public int CompareTo(object obj)
        {
            string anderer = obj is OracleString o ? o._wert : obj as string;
            return string.CompareOrdinal(_wert, anderer);
        }

        public override bool Equals(object obj)
        {
            return obj is OracleString o && o._wert == _wert;
        }

        public override int GetHashCode()
        {
            return _wert == null ? 0 : _wert.GetHashCode();
        }

        public static explicit operator string(OracleString s)
        {
            return s.Value;
        }

        public static implicit operator OracleString(string s)
        {
            return new OracleString(s);
        }
    }

    public struct OracleDecimal : IComparable
    {
        public static readonly OracleDecimal Null = new OracleDecimal();

        private readonly decimal? _wert;

        public OracleDecimal(decimal decX)
        {
            _wert = decX;
        }

        public bool IsNull
        {
            get { return !_wert.HasValue; }
        }

        public decimal Value
        {
            get
            {
                if (!_wert.HasValue)
                {
                    throw new InvalidCastException("Der Wert ist NULL.");
                }
                return _wert.Value;
            }
        }

        public override string ToString()
        {
            return _wert.HasValue ? _wert.Value.ToString(CultureInfo.CurrentCulture) : "null";
        }

        public int CompareTo(object obj)
        {
            decimal? anderer = obj is OracleDecimal o ? o._wert : (obj == null ? (decimal?)null : Convert.ToDecimal(obj));
            return Nullable.Compare(_wert, anderer);
        }

        public override bool Equals(object obj)
        {
            return obj is OracleDecimal o && o._wert == _wert;
        }

        public override int GetHashCode()
        {
            return _wert.GetHashCode();
        }

        public static explicit operator decimal(OracleDecimal d)
        {
            return d.Value;
        }

        public static explicit operator int(OracleDecimal d)
        {
            return (int)d.Value;
        }

        public static explicit operator double(OracleDecimal d)
        {
            return (double)d.Value;
        }
    }
}
