// Ersatz für den Oracle-Client (Oracle.ManagedDataAccess.Types): die Oracle-eigenen Werttypen, die der Client wie
// ODP.NET in Ausgabeparametern liefert (Varchar2 -> OracleString, Zahlen -> OracleDecimal). Ein NULL-Wert ergibt bei
// ToString() den Text "null", so wie die Aufrufer ihn prüfen.
using System;
using System.Globalization;

namespace Oracle.ManagedDataAccess.Types
{
    public struct OracleString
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
                    // A NULL value throws InvalidCastException here and in OracleDecimal.Value,
                    // whereas ODP.NET's types throw OracleNullValueException.
                    throw new InvalidCastException("Der Wert ist NULL.");
                }
                return _wert;
            }
        }

        public override string ToString()
        {
            return _wert ?? "null";
        }

        public override bool Equals(object obj)
        {
            return obj is OracleString o && o._wert == _wert;
        }

        public override int GetHashCode()
        {
            return _wert == null ? 0 : _wert.GetHashCode();
        }
    }

    public struct OracleDecimal
    {
        public static readonly OracleDecimal Null = new OracleDecimal();

        /// <summary>
        /// Holds a System.Decimal, so at most 28 to 29 significant digits fit, whereas ODP.NET's
        /// OracleDecimal carries up to 38.
        /// </summary>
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

        public override bool Equals(object obj)
        {
            return obj is OracleDecimal o && o._wert == _wert;
        }

        public override int GetHashCode()
        {
            return _wert.GetHashCode();
        }
    }
}
