/*
 * Reads one column of the reader's current row as a nullable double, giving null for an empty
 * cell.
 */
using System;
using System.Data.OleDb;

namespace ImpGleisanlagen
{
    public static class XLSVerwaltungskrempel
    {
        public static double? XLSHoleDoubleWert(OleDbDataReader dr, int zeile, int spalte)
        {
            if (DBNull.Value == dr[spalte])
            {
                return null;
            }
            return double.Parse(dr[spalte].ToString());
        }
    }
}
