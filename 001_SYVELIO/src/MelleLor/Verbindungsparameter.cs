/*
 * Decides whether two connections use the same settings by parsing both connection strings into
 * key/value pairs. Keys match regardless of case or order, but values must match exactly. So "Data
 * Source=x;Pooling=true" equals "pooling=true; data source=x".
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace MelleLor
{
    /// <summary>
    /// Vergleich von Verbindungen über ihre Parameter (Schlüssel ohne Groß-/Kleinschreibung, Reihenfolge egal).
    /// </summary>
    public static class Verbindungsparameter
    {
        public static bool SindParameterGleich(DbConnection verbindung1, DbConnection verbindung2)
        {
            return SindParameterGleich(verbindung1.ConnectionString, verbindung2.ConnectionString);
        }

        public static bool SindParameterGleich(DbConnection verbindung, string verbindungsString)
        {
            return SindParameterGleich(verbindung.ConnectionString, verbindungsString);
        }

        private static bool SindParameterGleich(string verbindungsString1, string verbindungsString2)
        {
            var p1 = Parameter(verbindungsString1);
            var p2 = Parameter(verbindungsString2);
            // Equal counts, plus every key of the first found with the same value in the second,
            // mean both hold the same keys. A null connection string yields no pairs.
            return p1.Count == p2.Count && p1.All(p => p2.TryGetValue(p.Key, out var wert) && wert == p.Value);
        }

        private static Dictionary<string, string> Parameter(string verbindungsString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = verbindungsString ?? "" };
            var parameter = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string schluessel in builder.Keys)
            {
                parameter[schluessel] = Convert.ToString(builder[schluessel]);
            }
            return parameter;
        }
    }
}
