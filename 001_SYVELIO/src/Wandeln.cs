using System.IO;
using System.Linq;
using System.Text;

namespace SYVELIO
{
    /// <summary>
    /// Umwandlungen von Texten.
    /// </summary>
    public static class Wandeln
    {
        /// <summary>
        /// Macht aus einem Text einen gültigen Dateinamen: jedes Zeichen, das unter Windows oder hier in Dateinamen
        /// nicht erlaubt ist (\ / : * ? " &lt; &gt; | und Steuerzeichen), wird zu "_".
        /// </summary>
        public static string StringZuDateiname(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            char[] ungueltig = Path.GetInvalidFileNameChars().Concat("\\/:*?\"<>|").ToArray();
            StringBuilder name = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                name.Append(ungueltig.Contains(c) || char.IsControl(c) ? '_' : c);
            }
            return name.ToString();
        }
    }
}
