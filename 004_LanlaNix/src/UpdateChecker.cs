/*
 * Periodically asks a remote updater service whether a newer build of the configured application,
 * or newer versions of its databases, exists, and if so hands a downloaded database to a separate
 * updater process. PruefeAufUpdate first brings that updater executable up to date through
 * UpdaterUpdate, then starts a timer whose handler does the actual check. Each due check runs
 * LiegtUpdateVor, then LiegtUpdateFuerDatenbankVor only if no application update was found, then
 * LadeUpdateHerunter, EntpackeUpdateDatenbank and WendeUpdateAn. The time of the last check and
 * the check interval are persisted in the application settings, so the schedule carries over
 * between runs.
 */
using SYVELIOErweiterungen;
using LanlaNix.Common;
using LanlaNix.CyraRiaMoreService;
using log4net;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Timers;

namespace LanlaNix
{
    public class UpdateChecker
    {
        private static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Static, so every instance shares one timer reference; TimerElapsed adjusts its Interval
        /// on each run.
        /// </summary>
        private static Timer _timer;
        private bool _istMoreAnwendung;
        /// <summary>
        /// Version reported by the service in the last query; zero means the service reported none,
        /// and the alternative application names are only tried in that case.
        /// </summary>
        private int _serverVersion;

        #region Properties

        public string Anwendung { get; set; }
        public int VersionAnwendung { get; set; }
        public bool NurDatenbankAktualisieren;

        public bool IstMoreAnwendung
        {
            get { return _istMoreAnwendung; }
            // Turning this on also turns on IstUdvAnwendung, so a MoRE application is checked
            // against both the "MoRE allgemein" and the "UDV allgemein" fallback; turning it off
            // leaves IstUdvAnwendung as it was.
            set
            {
                _istMoreAnwendung = value;
                if (_istMoreAnwendung)
                    IstUdvAnwendung = true;
            }
        }
        public bool IstUdvAnwendung { get; set; }
        /// <summary>
        /// Pairs of database name and version; LiegtUpdateFuerDatenbankVor and LadeUpdateHerunter
        /// append them as name,version after the application name.
        /// </summary>
        public List<Tuple<string, int>> VersionDatenbanken { get; set; }

        /// <summary>
        /// Die aktuelle Adresse des Sync-Services
        /// </summary>
        public string ServiceHostAdresse { get; set; }
        
        /// <summary>
        /// Verzeichnis mit dem Updater
        /// </summary>
        public string UpdaterVerzeichnis { get; set; }

        /// <summary>
        /// Full path of the extracted .db3 file, set by EntpackeUpdateDatenbank and passed to the
        /// updater process by WendeUpdateAn.
        /// </summary>
        private string _updateDb;

        private DateTime _letztePruefung;
        public DateTime LetztePruefung
        {
            // Reads the setting on every access. A missing or empty entry is replaced by
            // default(DateTime) through the setter, which also writes it back, so the first check
            // is always due; an unparsable entry leaves the field at default(DateTime) because
            // TryParse resets its out argument.
            get
            {
                string letztePruefung = Erweiterungen.LiesAppConfigEintrag("Letzte Prüfung", typeof(UpdateChecker), ',');
                if (string.IsNullOrEmpty(letztePruefung))
                    LetztePruefung = new DateTime();
                else
                    DateTime.TryParse(letztePruefung, out _letztePruefung);
                return _letztePruefung;
            }
            set
            {
                // Stored in the current culture's DateTime.ToString format, which the getter's
                // TryParse reads back in the same culture.
                Common.Common.SchreibeAppSettingsEintrag("Letzte Prüfung", value.ToString(), _logger);
                _letztePruefung = value;
            }
        }

        private TimeSpan _aktualisierungsintervall;
        public TimeSpan Aktualisierungsintervall
        {
            // Same pattern as LetztePruefung: an empty entry is persisted as one hour, and an
            // unparsable one leaves TimeSpan.Zero.
            get
            {
                string aktInterval = Erweiterungen.LiesAppConfigEintrag("Aktualisierungsintervall", typeof(UpdateChecker), ',');
                if (string.IsNullOrEmpty(aktInterval))
                    Aktualisierungsintervall = new TimeSpan(1, 0, 0);
                else
                    TimeSpan.TryParse(aktInterval, out _aktualisierungsintervall);
                return _aktualisierungsintervall;
            }
            set
            {
                Common.Common.SchreibeAppSettingsEintrag("Aktualisierungsintervall", value.ToString(), _logger);
                _aktualisierungsintervall = value;
            }
        }

        #endregion Properties

        public UpdateChecker()
        {
            // log4net is configured at construction so that every later check can log.
            KonfiguriereLogger();
        }

        /// <summary>
        /// Überprüft auf Updates und startet das herunterladen des Update-Archivs und den Updater, wenn ein Update vorhanden ist
        /// </summary>
        public void PruefeAufUpdate()
        {
            _logger.Info("********** Beginne Überprüfung auf Updates **********");
            // The updater executable is refreshed before the timer starts, so WendeUpdateAn later
            // launches the current version; an exception rethrown by GibUpdaterVersion propagates
            // out of here and the timer is then not started.
            UpdaterUpdate updaterUpdate = new UpdaterUpdate {UpdaterVerzeichnis = UpdaterVerzeichnis};
            updaterUpdate.AktualisiereUpdater();
            InitiiereTimer();
            _logger.Info("********** Beende Überprüfung auf Updates **********");
        }

        private void KonfiguriereLogger()
        {
            log4net.Config.XmlConfigurator.Configure();
            // Only the first RollingFileAppender on the root logger is redirected, to
            // Updater\LanlaNixr.log beside the executing assembly; ActivateOptions makes the new
            // file path take effect.
            foreach (var a in ((log4net.Repository.Hierarchy.Hierarchy)LogManager.GetRepository()).Root.Appenders.OfType<log4net.Appender.RollingFileAppender>())
            {
                a.File = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Updater", "LanlaNixr.log");
                a.ActivateOptions();
                return;
            }
        }

        private void InitiiereTimer()
        {
            _timer = new Timer();
            _timer.Elapsed += TimerElapsed;
            // If the last check is still within the interval, the timer polls every 30 minutes
            // until the check is due; otherwise it runs at the full interval. Example: with a
            // 4-hour interval and a check 1 hour ago, ticks at 30, 60, ... minutes return early
            // until the tick at 3 hours, which checks and resets the interval to 4 hours.
            if (DateTime.Now - LetztePruefung < Aktualisierungsintervall)
                _timer.Interval = 1000 * 60 * 30;
            else
                _timer.Interval = Aktualisierungsintervall.TotalMilliseconds;
            _timer.Start();
            // Runs the handler once immediately instead of waiting for the first tick; it returns
            // at once when the check is not yet due.
            TimerElapsed(null, null);
        }

        private void TimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Every tick, including the 30-minute polling ones, does nothing until the configured
            // interval has passed since the last check.
            if (DateTime.Now - LetztePruefung < Aktualisierungsintervall)
                return;
            // Intervall des Timers auf aktuelle Einstellung zurücksetzen
            _timer.Interval = Aktualisierungsintervall.TotalMilliseconds;

            // Prüfen, ob der Updater schon aktiv ist. Wenn ja, ist nichts zu tun
            if (Process.GetProcessesByName("LanlaNix.Updater").Length > 0)
                return;

            // Überprüfung auf Update

            string updatePfad = string.Empty;
            // An application update takes priority; databases are only checked when none exists.
            // Both checks set LetztePruefung to now, so a failed download is not retried until the
            // interval has passed again.
            if (LiegtUpdateVor())
            {
                // While an update is being processed the timer is set to one hour; the next due
                // tick resets it to Aktualisierungsintervall.
                _timer.Interval = 1000 * 60 * 60;
                updatePfad = LadeUpdateHerunter();
                if (string.IsNullOrEmpty(updatePfad))
                {
                    _logger.Warn("Update-Archiv konnte nicht heruntergeladen werden.");
                    return;
                }
            }
            else if (LiegtUpdateFuerDatenbankVor())
            {
                _timer.Interval = 1000 * 60 * 60;
                updatePfad = LadeUpdateHerunter(true);
                if (string.IsNullOrEmpty(updatePfad))
                {
                    _logger.Warn("Datenbank-Update-Archiv konnte nicht heruntergeladen werden.");
                    return;
                }
            }
            if (!String.IsNullOrEmpty(updatePfad))
            {
                try
                {
                    // Failures are already logged inside EntpackeUpdateDatenbank; here they only
                    // keep the updater from being started without an extracted database.
                    EntpackeUpdateDatenbank(updatePfad);
                }
                catch
                {
                    return;
                }
                WendeUpdateAn();
            }
        }

        private bool LiegtUpdateVor()
        {
            _logger.InfoFormat("Prüfe, ob Update vorliegt für \"{0}\" in Version {1}", Anwendung, VersionAnwendung);
            // Recorded before contacting the service, so a failing service still counts as a check
            // and is not retried at every tick.
            LetztePruefung = DateTime.Now;
            using (var updateClient = new UpdaterClient())
            {
                if (_logger.IsDebugEnabled)
                    _logger.DebugFormat("Verbinde mit Endpoint {0}", updateClient.Endpoint.Address);
                try
                {
                    _serverVersion = updateClient.LiegtUpdateVor(Anwendung, VersionAnwendung);
                    // A zero from the service triggers the fallbacks in order: first the MoRE
                    // name, then the UDV name if that also gave zero.
                    if (_serverVersion == 0 && _istMoreAnwendung)
                        PruefeAufAlternativAnwendung("MoRE allgemein", updateClient);
                    if (_serverVersion == 0 && IstUdvAnwendung)
                        PruefeAufAlternativAnwendung("UDV allgemein", updateClient);
                }
                catch (Exception e)
                {
                    _logger.Error("Fehler beim Überprüfen auf Updates", e);
                    return false;
                }
                // Only a version above the installed one counts. Example: installed 5, the service
                // answers 0 for the application and 6 for "MoRE allgemein", so Anwendung becomes
                // "MoRE allgemein" and the result is true.
                if (_serverVersion > VersionAnwendung)
                    return true;

                _logger.Info("Kein Update vorhanden");
                return false;
            }
        }

        private void PruefeAufAlternativAnwendung(string alternativAnwendung, UpdaterClient updateClient)
        {
            _logger.DebugFormat("Prüfe, ob Update vorliegt für {0} in Version {1}", alternativAnwendung, VersionAnwendung);
            // Any positive answer switches Anwendung to the alternative name, which then stays in
            // effect for the download and for all later checks of this instance.
            _serverVersion = updateClient.LiegtUpdateVor(alternativAnwendung, VersionAnwendung);
            if (_serverVersion > 0)
            {
                Anwendung = alternativAnwendung;
                _logger.DebugFormat("Update für {0} vorhanden", alternativAnwendung);
            }
        }

        private bool LiegtUpdateFuerDatenbankVor()
        {
            // Without database versions there is nothing to send, so no service call is made and
            // LetztePruefung is left unchanged.
            if (VersionDatenbanken == null || VersionDatenbanken.Count == 0)
            {
                _logger.Info("Keine Datenbankversionen gefunden.");
                return false;
            }
            
            _logger.InfoFormat("Prüfe, ob Datenbank-Update vorliegt für \"{0}\"", Anwendung);

            LetztePruefung = DateTime.Now;
            using (var updateClient = new UpdaterClient())
            {
                if (_logger.IsDebugEnabled)
                    _logger.DebugFormat("Verbinde mit Endpoint {0}", updateClient.Endpoint.Address);

                // Anwendung,DatenbankName1,DatenbankVersion1,DatenbankName2,DatenbankVersion2...
                string anwendungUndDatenbankversionen = Anwendung;
                // Example: Anwendung "App" with (Kunden, 3) and (Artikel, 7) gives
                // "App,Kunden,3,Artikel,7".
                foreach (var datenbank in VersionDatenbanken)
                    anwendungUndDatenbankversionen += $",{datenbank.Item1},{datenbank.Item2}";
                bool vorhanden;
                try
                {
                    vorhanden = updateClient.LiegtUpdateFuerDatenbankenVor(anwendungUndDatenbankversionen);
                    // Same fallback order as LiegtUpdateVor, but driven by the service's boolean
                    // answer.
                    if (!vorhanden && _istMoreAnwendung)
                        vorhanden = PruefeAufAlternativAnwendungDatenbankUpdate("MoRE allgemein", anwendungUndDatenbankversionen, updateClient);
                    if (!vorhanden && IstUdvAnwendung)
                        vorhanden = PruefeAufAlternativAnwendungDatenbankUpdate("UDV allgemein", anwendungUndDatenbankversionen, updateClient);
                }
                catch (Exception exc)
                {
                    _logger.Error(exc);
                    return false;
                }
                if (!vorhanden)
                    _logger.Info("Kein Update vorhanden");
                return vorhanden;
            }
        }

        private bool PruefeAufAlternativAnwendungDatenbankUpdate(string alternativAnwendung, string anwendungUndDatenbankversionen, UpdaterClient updateClient)
        {
            _logger.DebugFormat("Prüfe, ob Datenbank-Update vorliegt für {0}", alternativAnwendung);
            // Only the first comma-separated field, the application name, is replaced;
            // "App,Kunden,3" becomes "MoRE allgemein,Kunden,3".
            var parts = anwendungUndDatenbankversionen.Split(new[] { ',' });
            parts[0] = alternativAnwendung;
            anwendungUndDatenbankversionen = string.Join(",", parts);
            try
            {
                if (updateClient.LiegtUpdateFuerDatenbankenVor(anwendungUndDatenbankversionen))
                {
                    // As with the application check, a positive answer makes the alternative name
                    // the current Anwendung.
                    Anwendung = alternativAnwendung;
                    return true;
                }
                else return false;
            }
            catch (Exception exc)
            {
                _logger.Error(exc);
                return false;
            }
        }

        private string LadeUpdateHerunter(bool nurDatenbank = false)
        {
            _logger.Info("Lade Update herunter");
            try
            {
                string anwendungUndDatenbankversionen = Anwendung;
                // For a database download the same name,version list as in
                // LiegtUpdateFuerDatenbankVor is rebuilt, so the service gets the request it
                // answered; an application download sends the name and installed version
                // separately.
                if (nurDatenbank)
                    foreach (var datenbank in VersionDatenbanken)
                        anwendungUndDatenbankversionen += $",{datenbank.Item1},{datenbank.Item2}";
                using (UpdaterClient updateClient = new UpdaterClient())
                using (var updateDbStream = nurDatenbank
                    ? updateClient.GibUpdateFuerDatenbanken(anwendungUndDatenbankversionen)
                    : updateClient.GibUpdateDatenbank(Anwendung, VersionAnwendung))
                {
                    // The archive is copied to a new temporary file in 64 KiB chunks until Read
                    // returns 0. The path is returned, and any exception yields an empty string,
                    // which TimerElapsed treats as a failed download.
                    var updateDbPath = Path.GetTempFileName();
                    using (var updateDbFile = File.Create(updateDbPath))
                    {
                        byte[] chunk = new byte[64 * 1024];
                        int read = updateDbStream.Read(chunk, 0, 65536);
                        while (read > 0)
                        {
                            updateDbFile.Write(chunk, 0, read);
                            read = updateDbStream.Read(chunk, 0, 65536);
                        }
                        return updateDbPath;
                    }
                }
            }
            catch (Exception exc)
            {
                _logger.Error("Fehler beim Herunterladen des Updates", exc);
                return string.Empty;
            }
        }

        private void EntpackeUpdateDatenbank(string pfad)
        {
            // The .db3 goes into an Updates folder next to the assembly; the folder is created if
            // missing, and a failure there is logged and rethrown.
            var zielPfad = Path.Combine(Path.GetDirectoryName(Common.Common.GibAssemblyPfad(typeof(UpdateChecker))), @".\Updates");
            _logger.InfoFormat("Entpacke Update-Datenbank nach \"{0}\"", zielPfad);

            bool errorLogged = false;

            try
            {
                if (!Directory.Exists(zielPfad))
                    Directory.CreateDirectory(zielPfad);
            }
            catch (Exception exc)
            {
                _logger.Error("Fehler beim Anlegen des Verzeichnisses \"" + zielPfad + "\" für die Update-Datenbank,", exc);
                throw;
            }
            try
            {
                using (var archive = System.IO.Compression.ZipFile.OpenRead(pfad))
                {
                    // The archive must contain exactly one entry, which is extracted with its
                    // extension changed to .db3, overwriting an earlier file; e.g. "daten.sqlite"
                    // becomes Updates\daten.db3.
                    if (archive.Entries != null && archive.Entries.Count == 1)
                    {
                        try
                        {
                            var entry = archive.Entries.First();
                            var file = Path.Combine(zielPfad, Path.ChangeExtension(entry.Name, ".db3"));
                            entry.ExtractToFile(file, true);
                        }
                        catch (Exception exc)
                        {
                            _logger.Error("Fehler beim Extrahieren der Update-Datenbank", exc);
                            // errorLogged keeps the outer catch from logging the same failure a
                            // second time before rethrowing.
                            errorLogged = true;
                            throw;
                        }
                    }
                    else
                    {
                        string error = $"Update-Archiv enthält {archive.Entries.Count} Dateien! Erwartet wurde genau eine.";
                        _logger.Error(error);
                        errorLogged = true;
                        throw new Exception(error);
                    }
                    // Derived from the same single entry, so it names the file just extracted.
                    _updateDb = Path.Combine(zielPfad, Path.ChangeExtension(archive.Entries[0].Name, ".db3"));
                }
            }
            catch (Exception exc)
            {
                if (!errorLogged)
                    _logger.Error("Fehler beim Öffnen des Update-Archivs", exc);
                throw;
            }
            try
            {
                // The temporary archive is deleted only after a successful extraction; a failure
                // to delete is just a warning.
                File.Delete(pfad);
            }
            catch (Exception exc)
            {
                _logger.WarnFormat("Konnte heruntergeladenes Archiv nicht aus dem Temp-Verzeichnis löschen: {0}", exc.Message);
            }
        }

        private void WendeUpdateAn()
        {
            try
            {
                // The updater is started without waiting for it, with two arguments: the service
                // address and the quoted database path; a start failure is only logged.
                var exe = Path.Combine(UpdaterVerzeichnis, "LanlaNix.Updater.exe");
                var parameters = $"{ServiceHostAdresse} \"{_updateDb}\"";
                _logger.DebugFormat("Rufe Updater-Prozess auf mit folgenden Parametern: Programmpfad: \"{0}\" Argumente: \"{1}\"", exe, parameters);
                Process.Start(exe, parameters);
            }
            catch (Exception exc)
            {
                _logger.Error("Fehler beim Starten des Updater-Prozesses.", exc);
            }
        }
    }
}
