/*
 * Holds one filter condition made of field, operator and value, and offers the value in a
 * normalized form.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using syneVo;

namespace cvBRIDETEC
{
    public record FilterBedingung
    {
        public string? FeldName;
        public string? Operator;
        public string? Wert;

        public FeldInfo? FI;

        public string WertBereinigt
        {
            get { return BereinigeWerte(); }
        }

        private string BereinigeWerte()
        {
            if (string.IsNullOrEmpty(Wert)) { return string.Empty; }

            // Splits only on single commas, so a doubled comma stays inside one value. Duplicates
            // are then dropped and the rest sorted: "b,a,b" becomes "a,b".
            IOrderedEnumerable<string> lBereinigteWerte = Regex.Split(Wert, @"(?<!,),(?!,)").Distinct().OrderBy(w => w);
            return string.Join(",", lBereinigteWerte);
        }
    }
}
