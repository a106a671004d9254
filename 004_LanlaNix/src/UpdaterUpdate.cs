/*
 * Brings the separate updater executable up to date before it is used. AktualisiereUpdater reads
 * the assembly version of LanlaNix.Updater.exe in UpdaterVerzeichnis, asks the service whether a
 * newer updater exists, downloads the archive to a temporary file and extracts it into that
 * directory. The file operations made through a TxFileManager run inside a TransactionScope, so
 * they are committed together or rolled back together. The downloaded archive is deleted
 * afterwards either way.
 */
using SYVELIOErweiterungen;
using LanlaNix.Common;
using LanlaNix.CyraRiaMoreService;
using log4net;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Transactions;
using ChinhDo.Transactions;

namespace LanlaNix
{
    public class UpdaterUpdate
    {
        private static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string UpdaterVerzeichnis { get; set; }

        public void AktualisiereUpdater()
        {
            _logger.Info("***** Starte Aktualisierung des Updaters *****");

            var aktUpdaterVersion = GibUpdaterVersion();
            var updaterUpdate = GibUpdateFuerUpdater(aktUpdaterVersion);
            if (String.IsNullOrEmpty(updaterUpdate))
            {
                _logger.Info("***** Beende Aktualisierung des Updaters *****");
                return;
            }

            EntpackeUpdateFuerUpdater(updaterUpdate);
            
            _logger.Info("***** Beende Aktualisierung des Updaters *****");
        }

        /// <summary>
        /// A missing executable gives version 0.0 (Build and Revision -1), so the service is asked
        /// about the lowest possible version; any other error is logged and rethrown to the caller.
        /// </summary>
        private System.Version GibUpdaterVersion()
        {
            System.Version updaterVersion;
            try
            {
                updaterVersion = AssemblyName.GetAssemblyName(Path.Combine(UpdaterVerzeichnis, "LanlaNix.Updater.exe")).Version;
            }
            catch (FileNotFoundException)
            {
                _logger.Warn("LanlaNix.Updater.exe nicht vorhanden");
                return new System.Version();            
            }
            catch (Exception exc)
            {
                _logger.Error("Konnte Version des Updaters nicht bestimmen", exc);
                throw;
            }
            return updaterVersion;
        }

        /// <summary>
        /// Copies the four version parts into the service's own Version type. Returns the temporary
        /// path of the downloaded archive, or an empty string when no update exists or any call
        /// fails; the inner catch covers the service calls, the outer one the client's creation and
        /// disposal.
        /// </summary>
        private string GibUpdateFuerUpdater(System.Version version)
        {
            try
            {
                using (var updateClient = new UpdaterClient())
                {
                    var ver = new LanlaNix.CyraRiaMoreService.Version();
                    ver._Major = version.Major;
                    ver._Minor = version.Minor;
                    ver._Revision = version.Revision;
                    ver._Build = version.Build;
                    try
                    {
                        if (!updateClient.LiegtUpdateFuerUpdaterVor(ver))
                        {
                            _logger.InfoFormat("Kein Update für Version {0} des Updaters vorhanden", version);
                            return String.Empty;
                        }
                        using (var updateUpdaterStream = updateClient.GibUpdateFuerUpdater(ver))
                        {
                            var updaterUpdatePfad = Path.GetTempFileName();
                            using (var updaterUpdateFile = File.Create(updaterUpdatePfad))
                            {
                                // Copied in 64 KiB chunks until Read returns 0.
                                byte[] chunk = new byte[64 * 1024];
                                int read = updateUpdaterStream.Read(chunk, 0, 65536);
                                while (read > 0)
                                {
                                    updaterUpdateFile.Write(chunk, 0, read);
                                    read = updateUpdaterStream.Read(chunk, 0, 65536);
                                }
                                return updaterUpdatePfad;
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        _logger.Error("Fehler beim Abfragen, ob für den Updater ein Update vorliegt", exc);
                        return String.Empty;                    
                    }
                }
            }
            catch (Exception exc)
            {
                _logger.Error("Fehler beim Ermitteln von Updates für den Updater", exc);
                return String.Empty;
            }
        }

        /// <summary>
        /// Resolves an archive entry against the updater directory, or the current directory when
        /// none is set. The base gets exactly one trailing separator so that a sibling such as
        /// Updater2 cannot pass the prefix test; an entry like "..\x.dll" resolves outside, throws,
        /// and so aborts the whole extraction.
        /// </summary>
        private string GibZielPfad(string eintrag)
        {
            var basisPfad = Path.GetFullPath(String.IsNullOrEmpty(UpdaterVerzeichnis) ? "." : UpdaterVerzeichnis)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var zielPfad = Path.GetFullPath(Path.Combine(basisPfad, eintrag));
            if (!zielPfad.StartsWith(basisPfad, StringComparison.OrdinalIgnoreCase))
                throw new InvalidDataException($"Archiveintrag \"{eintrag}\" liegt außerhalb des Updater-Verzeichnisses.");
            return zielPfad;
        }

        private void EntpackeUpdateFuerUpdater(string updateArchiv)
        {
            if (String.IsNullOrEmpty(updateArchiv))
                return;
            _logger.DebugFormat("Entpacke Archiv \"{0}\"", updateArchiv);
            var erfolgreich = false;
            var tm = new TxFileManager();
            // Two-minute timeout; if Complete is not reached, disposing the scope rolls back the
            // file operations made through tm.
            using (var transaction = new TransactionScope(TransactionScopeOption.Required, new TimeSpan(0, 2, 0)))
            {
                try
                {
                    Common.Common.EntferneSicherungen(UpdaterVerzeichnis, tm, _logger);
                    using (var archiv = ZipFile.OpenRead(updateArchiv))
                    using (var sha1 = SHA1.Create())
                    {
                        // Erst alle DLL und EXE-Dateien im Updater-Verzeichnis wegräumen, die nicht im Update vorkommen
                        var alteDateien =
                            Directory.EnumerateFiles(UpdaterVerzeichnis)
                                .Where(
                                    d =>
                                        !archiv.Entries.Select(e => e.Name).Contains(Path.GetFileName(d)) &&
                                        Path.GetExtension(d).In(".dll", ".exe"));
                        foreach (var datei in alteDateien)
                            Common.Common.EntferneDatei(datei, tm, _logger);
                        foreach (var e in archiv.Entries)
                        {
                            var zielPfad = GibZielPfad(e.FullName);
                            // Überprüfen, ob die Datei auf der Platte bereits vorhanden ist
                            if (File.Exists(zielPfad))
                            {
                                // Wenn ja SHA1-Hash bestimmen, vergleichen und im Fehlerfall Datei löschen
                                var archiveHash = BitConverter.ToString(sha1.ComputeHash(e.Open()));
                                if (zielPfad.PruefeSha1Hash(archiveHash))
                                    continue;
                                Common.Common.EntferneDatei(zielPfad, tm, _logger);
                            }
                            // Zielverzeichnis für die Datei anlegen, falls noch nicht vorhanden
                            if (!Directory.Exists(Path.GetDirectoryName(zielPfad)))
                                tm.CreateDirectory(Path.GetDirectoryName(zielPfad));
                            // Datei extrahieren
                            var tmpPath = Path.GetTempFileName();
                            e.ExtractToFile(tmpPath, true);
                            tm.Move(tmpPath, zielPfad);
                        }
                    }
                    // Any exception above skips Complete, so every change made through tm is
                    // rolled back and the error is only logged.
                    transaction.Complete();
                    erfolgreich = true;
                }
                catch (Exception exc)
                {
                    _logger.Error("Fehler beim Anwenden des Updates", exc);
                }
                finally
                {
                    _logger.DebugFormat("Transaktion {0}.", erfolgreich ? "bestätigt" : "zurückgerollt");
                    // The archive is deleted whether or not the transaction committed.
                    try
                    {
                        // Archiv löschen
                        File.Delete(updateArchiv);
                    }
                    catch (Exception exc)
                    {
                        _logger.WarnFormat("Konnte Archiv mit Updater-Update nicht löschen: {0}", exc.Message);
                    }
                }
            }
        }
    }
}
