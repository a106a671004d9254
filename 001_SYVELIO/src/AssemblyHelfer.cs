/*
 * Reads and writes appSettings entries in the .config file that belongs to a given assembly, and
 * resolves assembly paths. Each method that opens configuration first checks that a file exists on
 * disk, then opens the configuration through ConfigurationManager.OpenExeConfiguration with the
 * assembly path. The reading methods split a setting's value into a list of parts. The writing
 * overloads either add the key or overwrite its value and then save the file; one of them also
 * logs through log4net and can fall back to the calling assembly's configuration.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SYVELIO
{
    public static class AssemblyHelfer
    {
        public static string LiesAppSettingsEintrag(string eintrag, Type typ)
        {
            // Returns the first comma-separated part of the value, or null when the key is missing
            // or the value holds no parts.
            return LiesAppSettingsEintraege(eintrag, typ, ',').FirstOrDefault();
        }

        /// <summary>
        /// Only the first setting whose key matches exactly, case-sensitive, is used. Empty parts
        /// are dropped before trimming, so "a, b ,c" gives a, b, c, while "a, ,b" keeps an empty
        /// string for the blank middle part.
        /// </summary>
        public static IEnumerable<string> LiesAppSettingsEintraege(string eintrag, Type typ, char trenner = ',')
        {
            var eintraege = new List<string>();

            var assemblyPfad = typ.Assembly.Location;

            // An assembly without a file location gives an empty path, which also fails this
            // check.
            if (!File.Exists(assemblyPfad))
            {
                throw new FileNotFoundException("Assembly nicht gefunden.", assemblyPfad);
            }

            foreach (System.Configuration.KeyValueConfigurationElement setting in System.Configuration.ConfigurationManager.OpenExeConfiguration(assemblyPfad).AppSettings.Settings)
            {
                if (setting.Key != eintrag)
                {
                    continue;
                }

                foreach (var wert in setting.Value.Split(new[] { trenner }, System.StringSplitOptions.RemoveEmptyEntries))
                {
                    eintraege.Add(wert.Trim());
                }
                break;
            }

            return eintraege.AsEnumerable();
        }

        public static void SchreibeAppSettingsEintrag(Type typ, string schluessel, string wert)
        {
            string assemblyPfad = typ.Assembly.Location;

            if (!File.Exists(assemblyPfad))
            {
                throw new FileNotFoundException("Assembly nicht gefunden.", assemblyPfad);
            }

            var config = System.Configuration.ConfigurationManager.OpenExeConfiguration(assemblyPfad);
            // Set to true when the key already exists, which selects updating the value instead of
            // adding a new entry.
            var schreibeNeueSchluessel = false;

            for (int i = 0; i < config.AppSettings.Settings.AllKeys.Length; i++)
            {
                if (config.AppSettings.Settings.AllKeys[i] != schluessel)
                {
                    continue;
                }

                schreibeNeueSchluessel = true;
                break;
            }

            if (schreibeNeueSchluessel == false)
            {
                config.AppSettings.Settings.Add(schluessel, wert);
            }
            else
            {
                config.AppSettings.Settings[schluessel].Value = wert;
            }

            // Without Save the change stays only in the in-memory Configuration object.
            config.Save();
        }

        /// <summary>
        /// Speichert eine Eigenschaft in der app.config.
        /// </summary>
        /// <param name="typ">Typ, der die Anwendung repräsentiert. Die Eigenschaft wird in der app.config dieses Typs gespeichert. 
        /// Wird <see langword="Null"/> übergeben, wird die app.config des Aufrufers verwendet.</param>
        /// <param name="schluessel">Name der Eigenschaft</param>
        /// <param name="wert">Wert der Eigenschaft</param>
        public static void SchreibeAppSettingsEintrag(string schluessel, string wert, log4net.ILog logger, Type typ = null)
        {
            try
            {
                System.Configuration.Configuration config;
                // With a type given, the assembly file is checked; without one, the calling
                // assembly's configuration file itself must already exist.
                if (typ != default)
                {
                    string assemblyPfad = typ.Assembly.Location;

                    if (!File.Exists(assemblyPfad))
                    {
                        throw new FileNotFoundException("Assembly nicht gefunden.", assemblyPfad);
                    }
                    config = System.Configuration.ConfigurationManager.OpenExeConfiguration(assemblyPfad);
                }
                else
                {
                    // GetCallingAssembly names the assembly of the method that called this one, so
                    // the caller's own configuration is written.
                    string path = System.Reflection.Assembly.GetCallingAssembly().Location;
                    string cfgPath = System.Configuration.ConfigurationManager.OpenExeConfiguration(path).FilePath;
                    if (!File.Exists(cfgPath))
                    {
                        throw new FileNotFoundException("Konfigurationsdatei nicht gefunden.", cfgPath);
                    }
                    config = System.Configuration.ConfigurationManager.OpenExeConfiguration(path);
                }

                // Debug output is skipped when no logger is passed.
                if (logger?.IsDebugEnabled == true)
                {
                    logger.DebugFormat("Assemblypfad: \"{0}\"", config.FilePath);
                }

                var schreibeNeueSchluessel = false;

                for (int i = 0; i < config.AppSettings.Settings.AllKeys.Length; i++)
                {
                    if (config.AppSettings.Settings.AllKeys[i] != schluessel)
                    {
                        continue;
                    }

                    schreibeNeueSchluessel = true;
                    break;
                }

                if (schreibeNeueSchluessel == false)
                {
                    config.AppSettings.Settings.Add(schluessel, wert);
                }
                else
                {
                    config.AppSettings.Settings[schluessel].Value = wert;
                }

                config.Save();
            }
            catch (Exception exception)
            {
                // Any failure, including the missing-file cases above, is logged when a logger
                // exists and then rethrown with its original stack.
                logger?.Error("Fehler beim Schreiben der app.config", exception);
                throw;
            }
        }

        /// <summary>
        /// Liefert den Pfad der Assembly zurück, wenn sie existiert.
        /// Die Methode kann z.B für das Setzen von Umgebungsvariablen verwendet werden.
        /// </summary>
        /// <param name="aufrufer">Aufrufer der Methode. Die Angablen des Typs liegen in der Assembly.</param>
        /// <returns>Der Pfad zur Assembly. Wenn sie nicht gefunden wird, wird eine leere Zeichenkette zurückgegeben.</returns>
        public static string GibAssemblyPfad(Type aufrufer)
        {
            // Returns an empty string instead of throwing when the location is empty or the file
            // is gone.
            var pfad = System.Reflection.Assembly.GetAssembly(aufrufer).Location;

            if (File.Exists(pfad))
            {
                return pfad;
            }
            else
            {
                return String.Empty;
            }
        }
    }
}
