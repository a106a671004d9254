/*
 * Holds one database column's name, type, nullability, precision and scale as plain public fields.
 */
namespace SYVELIO
{
    public class DBFeldInfo
    {
        public string Typ;
        public bool Nullable;
        /// <summary>
        /// Precision and scale are stored as strings, not numbers.
        /// </summary>
        public string NumericPrecision;
        public string NumericScale;
        public string Name;

    }
}
