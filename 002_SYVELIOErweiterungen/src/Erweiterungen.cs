using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace SYVELIOErweiterungen
{
    /// <summary>
    /// Erweiterungen für den Updater: Lesen der appSettings einer Assembly, Mengenprüfung und SHA-1-Prüfung von Dateien.
    /// </summary>
    public static class Erweiterungen
    {
        /// <summary>
        /// Liest den ersten Teil des appSettings-Eintrags aus der .config der Assembly des Typs.
        /// </summary>
        public static string LiesAppConfigEintrag(string eintrag, Type typ, char trenner)
        {
            var assemblyPfad = typ.Assembly.Location;

            if (!File.Exists(assemblyPfad))
            {
                throw new FileNotFoundException("Assembly nicht gefunden.", assemblyPfad);
            }

            foreach (KeyValueConfigurationElement setting in ConfigurationManager.OpenExeConfiguration(assemblyPfad).AppSettings.Settings)
            {
                if (setting.Key != eintrag)
                {
                    continue;
                }

                return setting.Value.Split(new[] { trenner }, StringSplitOptions.RemoveEmptyEntries).Select(w => w.Trim()).FirstOrDefault();
            }

            return null;
        }

        public static bool In(this string text, params string[] sequenz)
        {
            if (sequenz is null)
            {
                return false;
            }
            return sequenz.Contains(text);
        }

        /// <summary>
        /// Vergleicht den SHA-1-Hash einer Datei mit dem erwarteten (Bindestriche und Groß-/Kleinschreibung zählen nicht).
        /// </summary>
        public static bool PruefeSha1Hash(this string datei, string hashErwartet)
        {
            if (!File.Exists(datei))
            {
                return false;
            }

            if (string.IsNullOrEmpty(hashErwartet))
            {
                return false;
            }

            using (var sha1 = SHA1.Create())
            using (var stream = new FileStream(datei, FileMode.Open, FileAccess.Read))
            {
                var hashBerechnet = BitConverter.ToString(sha1.ComputeHash(stream)).Replace("-", String.Empty);
                return hashErwartet.Replace("-", string.Empty).Equals(hashBerechnet, StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
