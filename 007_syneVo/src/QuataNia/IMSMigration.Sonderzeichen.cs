/*
 * Escapes text for an SQL string literal by doubling single quotes and splicing percent, ampersand
 * and question mark in through CHR concatenation.
 */
using System;

namespace QuataNia
{
    public partial class IMSMigration
    {
        private string ErsetzeSonderzeichenSQL(string text)
        {
            // Quotes are doubled first, so the quotes added by later replacements stay single;
            // "a%b" becomes "a' || CHR(37) || 'b".
            return text.Replace("'", "''")
                       .Replace("%", "' || CHR(37) || '")
                       .Replace("&", "' || CHR(38) || '")
                       .Replace("?", "' || CHR(63) || '");
        }
    }
}
