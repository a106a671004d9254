/*
 * Registers STDDEV as a SQLite aggregate that returns the sample standard deviation of its first
 * argument. Step collects each non-null value that parses as a double into a list kept in
 * contextData for the group, and Final divides the summed squared deviations by n - 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using System.Data.SQLite;

namespace SYVELIOErweiterungen
{
    /// <summary>
    /// Quelle: https://stackoverflow.com/questions/1313608/calculating-stdev-using-sqlites-net-sqlite-data-driver
    /// Übergabe eines Datenbankargumentes funktioniert. Bei STDDEV ist die Argumentenzahl '-1'.
    /// Ein Beispielaufruf wäre: SELECT STDDEV(1);
    /// </summary>
    [SQLiteFunction(Name = "STDDEV", Arguments = -1, FuncType = FunctionType.Aggregate)]
    public class SQLiteStddev : SQLiteFunction
    {
        public override void Step(object[] args, int stepNumber, ref object contextData)
        {
            // Only the first argument is read, and nulls and unparsable text are skipped without
            // error.
            if (args[0] is DBNull) return;
            List<double> values;
            if (contextData == null) contextData = values = new List<double>();
            else values = (List<double>)contextData;

            double result;
            if (double.TryParse(args[0].ToString(), out result)) values.Add(result);
        }

        public override object Final(object contextData)
        {
            // A null context means Step never saw a non-null value, for example in an empty group.
            if (contextData == null) return null;

            if (!(contextData is List<double>)) return null;
            if (((List<double>)contextData).Count == 0) { return 0; }
            // A single value has no deviation, as Oracle's STDDEV gives 0; n - 1 would be zero.
            if (((List<double>)contextData).Count == 1) { return 0.0; }

            // Example: values 1, 2, 3 give mean 2, squared deviations 1, 0, 1, sum 2, and sqrt(2 /
            // 2) = 1.
            double avg = ((List<double>)contextData).Average();
            int length = ((List<double>)contextData).Count();
            double n = length;
            double sum = 0;
            for (int i = 1; i <= length; i++)
            {
                sum = sum + (Math.Pow(((List<double>)contextData)[i - 1] - avg, 2));
            }
            return Math.Sqrt(sum / (n - 1));
        }

    }

}
