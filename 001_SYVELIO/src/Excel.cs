using System.Text;

namespace SYVELIO
{
    /// <summary>
    /// Zellnamen und Tabellenblattnamen für Excel.
    /// </summary>
    public static class Excel
    {
        /// <summary>Name der Zelle in Zeile und Spalte (beide ab 1), z. B. (3, 28) ergibt "AB3".</summary>
        public static string ZellenName(int zeile, int spalte)
        {
            StringBuilder buchstaben = new StringBuilder();
            while (spalte > 0)
            {
                int rest = (spalte - 1) % 26;
                buchstaben.Insert(0, (char)('A' + rest));
                spalte = (spalte - 1) / 26;
            }
            return buchstaben.ToString() + zeile.ToString();
        }

        /// <summary>Macht aus einem Text einen zulässigen Blattnamen: ohne \ / ? * [ ] :, ohne Apostroph am Rand, höchstens 31 Zeichen.</summary>
        public static string TabNameZulaessig(string name)
        {
            StringBuilder zulaessig = new StringBuilder();
            foreach (char c in name ?? "")
            {
                zulaessig.Append("\\/?*[]:".IndexOf(c) >= 0 ? '_' : c);
            }
            string ergebnis = zulaessig.ToString().Trim('\'');
            if (ergebnis.Length > 31)
            {
                ergebnis = ergebnis.Substring(0, 31);
            }
            return ergebnis.Length == 0 ? "Tabelle" : ergebnis;
        }
    }
}
