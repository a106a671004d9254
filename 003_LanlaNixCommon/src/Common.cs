using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using log4net;
using ChinhDo.Transactions;
using System.Text.RegularExpressions;


namespace LanlaNix.Common
{
    /// <summary>
    /// Common utilities and helper methods used across the application.
    /// </summary>
    public class Common
    {
        /// <summary>
        /// Generates a formatted debug log message that includes the calling file, method, and line number.
        /// </summary>
        /// <param name="text">The log text.</param>
        /// <param name="datei">The file path of the caller (automatically provided).</param>
        /// <param name="methode">The method name of the caller (automatically provided).</param>
        /// <param name="zeile">The line number of the caller (automatically provided).</param>
        /// <returns>A formatted debug message string.</returns>
        public static string DebugLog(
            string text,
            [CallerFilePath] string datei = "",
            [CallerMemberName] string methode = "",
            [CallerLineNumber] int zeile = 0)
        {
            // TrimEnd drops trailing whitespace, so an empty text leaves the line ending in the
            // colon.
            return $"{Path.GetFileName(datei)} - {methode} (Zeile {zeile}): {text}".TrimEnd();
        }

        /// <summary>
        /// Writes or updates an <code>appSettings</code> entry in the app.config XML file.
        /// <br/><br/>
        /// <strong>WARNING</strong>: All classes referencing old entry's state must be re-instantiated!
        /// </summary>
        /// <param name="schluessel">The key of the entry.</param>
        /// <param name="wert">The value to set.</param>
        /// <param name="logger">A log4net logger instance to log errors.</param>
        /// <exception cref="FileNotFoundException">If calling assembly's configuration file could not be found.</exception>
        /// <exception cref="InvalidOperationException">If calling assembly not found.</exception>
        /// <exception cref="Exception">If any other error occurs.</exception>
        public static void SchreibeAppSettingsEintrag(string schluessel, string wert, ILog logger)
        {
            try
            {
                // Load app.config file
                string assemblyPfad = Assembly.GetCallingAssembly().Location;
                // OpenExeConfiguration maps the assembly path to its "<assembly>.config" file; the
                // existence check below is needed because it does not fail when that file is
                // absent.
                string appConfigFile = ConfigurationManager.OpenExeConfiguration(assemblyPfad).FilePath;

                if (!File.Exists(appConfigFile))
                {
                    throw new FileNotFoundException("Konfigurationsdatei nicht gefunden.", appConfigFile);
                }

                // Edit entry "appSettings"
                Configuration configXml = ConfigurationManager.OpenExeConfiguration(assemblyPfad);
                // Is entry found?
                bool entryFound = false;
                // Keys are compared case-sensitively here, while the settings indexer may match
                // case-insensitively, so a key differing only in case takes the Add branch.
                for (int i = 0; i < configXml.AppSettings.Settings.AllKeys.Length; i++)
                    if (configXml.AppSettings.Settings.AllKeys[i] == schluessel)
                    {
                        entryFound = true;
                        break;
                    }
                // Write or overwrite?
                if (!entryFound)
                    configXml.AppSettings.Settings.Add(schluessel, wert);
                else
                    configXml.AppSettings.Settings[schluessel].Value = wert;

                // Save changes
                configXml.Save();
            }
            catch (Exception ex)
            {
                // The logger may be null here, unlike in the file methods below, which call it
                // directly.
                logger?.Error("Fehler beim Schreiben der app.config", ex);
                // Logs for diagnosis but still rethrows, so callers must handle the failure
                // themselves.
                throw;
            }
        }

        /// <summary>
        /// Returns the full path of the specified calling assembly.
        /// </summary>
        /// <param name="aufrufer">The calling type (typically use `typeof(ClassName)`).</param>
        /// <returns>The full assembly path or an empty string if the file does not exist.</returns>
        public static string GibAssemblyPfad(Type aufrufer)
        {
            string assemblyPfad = Assembly.GetAssembly(aufrufer).Location;
            // A type loaded from memory or a byte array has an empty Location, which also yields
            // the empty result.
            if (!File.Exists(assemblyPfad))
                return string.Empty;

            return assemblyPfad;
        }

        /// <summary>
        /// Removes a file. Falls back to renaming it with a random backup suffix if deletion fails.
        /// </summary>
        /// <param name="datei">The file path to delete.</param>
        /// <param name="transactionalFileManager">Transactional file manager instance.</param>
        /// <param name="logger">A log4net logger instance to log errors.</param>
        /// <exception cref="Exception">If file could not be deleted and could not be renamed.</exception>
        public static void EntferneDatei(string datei, TxFileManager transactionalFileManager, ILog logger)
        {
            try
            {
                transactionalFileManager.Delete(datei);
                logger.DebugFormat("Datei \"{0}\" gelöscht", datei);
            }
            catch (Exception ex)
            {
                logger.WarnFormat("Konnte Datei \"{0}\" nicht löschen: {1}", datei, ex.Message);

                // Try to rename it instead
                string neuerName = datei + "." + Guid.NewGuid().ToString("N") + ".backup";
                try
                {
                    // The rename goes through the same transaction as the delete, so it is rolled
                    // back along with it.
                    transactionalFileManager.Move(datei, neuerName);
                    logger.WarnFormat("Datei \"{0}\" in \"{1}\" umbenannt", datei, neuerName);
                }
                catch (Exception ex2)
                {
                    logger.Error("Fehler beim Umbenennen der Datei \"" + datei + "\" in \"" + neuerName + "\"", ex2);
                    // Rethrows the rename error, not the delete error, so callers only see a
                    // failure when neither removal route worked.
                    throw;
                }
            }
        }

        /// <summary>
        /// Removes all backup files (suffix <code>".$hash.backup"</code>, where <code>$hash</code> is a 32-digit hexadecimal string)
        /// from the specified directory.
        /// </summary>
        /// <param name="verzeichnis">The directory path.</param>
        /// <param name="transactionalFileManager">Transactional file manager instance.</param>
        /// <param name="logger">A log4net logger instance to log errors.</param>
        public static void EntferneSicherungen(string verzeichnis, TxFileManager transactionalFileManager, ILog logger)
        {
            // Searches the whole tree, so backups in subfolders are removed too. The pattern
            // matches the suffix EntferneDatei appends: a Guid formatted with "N" gives exactly 32
            // hex digits, e.g. "app.dll.3f2a…9c.backup".
            var sicherungen = Directory.EnumerateFiles(verzeichnis, "*.*", SearchOption.AllDirectories)
                    .Where(f => Regex.IsMatch(f, @"\.[a-f0-9]{32}\.backup$", RegexOptions.IgnoreCase));
            // Count() runs the enumeration once here, and the foreach below runs it again, so the
            // directory is scanned twice.
            if (sicherungen.Count() == 0)
                return;

            logger.Info("Entferne vorhandene Sicherungen");
            // Each backup goes through EntferneDatei, so one that is still locked gets renamed to
            // a further ".backup" name instead of failing the whole cleanup.
            foreach (string alteSicherung in sicherungen)
                EntferneDatei(alteSicherung, transactionalFileManager, logger);
        }
    }
}
