/*
 * Extension helpers for membership tests and for quoting SQL text, plus two shortcuts that forward
 * to AssemblyHelfer's appSettings readers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SYVELIO
{
    public static class Erweiterungen
    {
        /// <summary>
        /// A null sequence yields false here and in In, so NichtIn is then not the negation of In;
        /// membership uses the default equality comparer.
        /// </summary>
        public static bool NichtIn<T> (this T objekt, IEnumerable<T> sequenz)
        {
            if (sequenz is null)
            {
                return false;
            }
            return !sequenz.Contains(objekt);
        }

        /// <summary>
        /// The params form allows calls like wert.NichtIn(1, 2, 3).
        /// </summary>
        public static bool NichtIn<T>(this T objekt, params T[] sequenz)
        {
            if (sequenz is null)
            {
                return false;
            }
            return !sequenz.Contains(objekt);
        }

        public static bool In<T> (this T objekt, IEnumerable<T> sequenz)
        {
            if (sequenz is null)
            {
                return false;
            }
            return sequenz.Contains(objekt);
        }

        public static bool In<T> (this T objekt, params T[] sequenz)
        {
            if (sequenz is null)
            {
                return false;
            }
            return sequenz.Contains(objekt);
        }

        public static string AlsTextFuerSql (this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            // Doubles each single quote, so O'Neil becomes O''Neil; null and empty input come back
            // unchanged.
            return text.Replace("'", "''");
        }

        /// <summary>
        /// Uses the default comma separator.
        /// </summary>
        public static IEnumerable<string> LiesAppConfigEintraege(string eintrag, Type typ)
        {
            return AssemblyHelfer.LiesAppSettingsEintraege(eintrag, typ);
        }

        public static string LiesAppConfigEintrag(string eintrag, Type typ)
        {
            return AssemblyHelfer.LiesAppSettingsEintrag(eintrag, typ);
        }
    }
}
