using System;
using System.IO;
using System.IO.Compression;
using System.ServiceModel;
using System.Text;
using LanlaNix.CyraRiaMoreService;
using Xunit;

namespace Tests.Basis
{
    /// <summary>
    /// Update-Dienst auf 127.0.0.1 für LanlaNix: meldet für "syneVo" eine neuere Version und liefert ein Zip mit einer
    /// Datenbank; mit UpdaterArchiv liegt auch ein Update für den Updater vor.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class UpdateDienst : IUpdater
    {
        public byte[] UpdaterArchiv { get; set; }
        public bool DownloadBrichtAb { get; set; }

        public int LiegtUpdateVor(string anwendung, int version) => anwendung == "syneVo" ? version + 1 : 0;
        public bool LiegtUpdateFuerDatenbankenVor(string anwendungUndDatenbankversionen) => false;
        public Stream GibUpdateFuerDatenbanken(string anwendungUndDatenbankversionen) => throw new NotSupportedException();
        public bool LiegtUpdateFuerUpdaterVor(LanlaNix.CyraRiaMoreService.Version version) => UpdaterArchiv != null;
        public Stream GibUpdateFuerUpdater(LanlaNix.CyraRiaMoreService.Version version) => new MemoryStream(UpdaterArchiv);
        public Stream GibUpdateDatenbank(string anwendung, int version) => DownloadBrichtAb ? throw new IOException("Verbindung abgebrochen") : new MemoryStream(Zip(anwendung + ".sqlite", "Version " + version));

        public static byte[] Zip(params string[] namenUndInhalte)
        {
            var zip = new MemoryStream();
            using (var archiv = new ZipArchive(zip, ZipArchiveMode.Create, true))
            {
                for (int i = 0; i < namenUndInhalte.Length; i += 2)
                    using (var eintrag = new StreamWriter(archiv.CreateEntry(namenUndInhalte[i]).Open(), Encoding.UTF8))
                        eintrag.Write(namenUndInhalte[i + 1]);
            }
            return zip.ToArray();
        }
    }

    public class UpdateCheckerTests : IDisposable
    {
        private readonly string m_UpdaterOrdner = Path.Combine(Path.GetTempPath(), "updater_" + Guid.NewGuid().ToString("N"));

        public UpdateCheckerTests()
        {
            Directory.CreateDirectory(m_UpdaterOrdner);
        }

        public void Dispose()
        {
            Directory.Delete(m_UpdaterOrdner, true);
        }

        /// <summary>Hostet den Dienst an der Adresse, die der UpdaterClient aus der .config liest.</summary>
        private static void MitDienst(UpdateDienst dienst, Action aktion)
        {
            EndpointAddress adresse;
            using (var client = new UpdaterClient())
                adresse = client.Endpoint.Address;
            using (var host = new ServiceHost(dienst))
            {
                host.AddServiceEndpoint(typeof(IUpdater), new BasicHttpBinding { TransferMode = TransferMode.Streamed, MaxReceivedMessageSize = 10000000 }, adresse.Uri);
                host.Open();
                aktion();
                host.Close();
            }
        }

        /// <summary>
        /// Wie im Programm: UpdateChecker (syneVo, Version 7) fragt den Dienst; die LanlaNix.dll.config neben LanlaNix.dll
        /// setzt dabei nur das Aktualisierungsintervall. Danach prüft <paramref name="pruefen"/> (Ordner, .config), zuletzt
        /// kommt die alte .config zurück.
        /// </summary>
        private void UpdatePruefen(UpdateDienst dienst, Action<string, string> pruefen)
        {
            string bin = Path.GetDirectoryName(typeof(LanlaNix.UpdateChecker).Assembly.Location);
            string config = Path.Combine(bin, "LanlaNix.dll.config");
            string vorher = File.Exists(config) ? File.ReadAllText(config) : null;
            File.WriteAllText(config, "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><appSettings>" +
                "<add key=\"Aktualisierungsintervall\" value=\"01:00:00\" /></appSettings></configuration>");
            try
            {
                MitDienst(dienst, () =>
                    new LanlaNix.UpdateChecker { Anwendung = "syneVo", VersionAnwendung = 7, UpdaterVerzeichnis = m_UpdaterOrdner }.PruefeAufUpdate());
                pruefen(bin, config);
            }
            finally
            {
                if (vorher == null)
                    File.Delete(config);
                else
                    File.WriteAllText(config, vorher);
            }
        }

        /// <summary>
        /// Wie im Programm: UpdateChecker fragt den Dienst, lädt das Zip und entpackt die Datenbank als .db3 nach Updates
        /// neben LanlaNix.dll; der Updater selbst fehlt hier.
        /// </summary>
        [Fact]
        public void UpdateCheckerLaedtDatenbankUpdate()
        {
            UpdatePruefen(new UpdateDienst(), (bin, config) =>
            {
                string[] db3 = Directory.GetFiles(bin, "syneVo.db3", SearchOption.AllDirectories);
                Assert.Single(db3);
                Assert.Equal("Version 7", File.ReadAllText(db3[0]));
                Assert.Contains("Letzte Prüfung", File.ReadAllText(config));
                File.Delete(db3[0]);
            });
        }

        /// <summary>
        /// Bricht das Herunterladen ab, meldet die Prüfung das nur im Log: PruefeAufUpdate kehrt ohne Ausnahme zurück,
        /// es entsteht keine Update-Datenbank.
        /// </summary>
        [Fact]
        public void UpdateCheckerUebergehtAbgebrochenenDownload()
        {
            UpdatePruefen(new UpdateDienst { DownloadBrichtAb = true }, (bin, config) =>
                Assert.Empty(Directory.GetFiles(bin, "syneVo.db3", SearchOption.AllDirectories)));
        }

        /// <summary>
        /// Das Updater-Update ersetzt die Dateien im Updater-Verzeichnis in einer Transaktion: DLLs, die das Archiv nicht
        /// enthält, werden entfernt, die neuen entpackt.
        /// </summary>
        [Fact]
        public void UpdaterUpdateErsetztDateien()
        {
            File.WriteAllText(Path.Combine(m_UpdaterOrdner, "Alt.dll"), "alt");
            File.WriteAllText(Path.Combine(m_UpdaterOrdner, "Updater.dll"), "vorher");
            var dienst = new UpdateDienst { UpdaterArchiv = UpdateDienst.Zip("Updater.dll", "nachher", "Sprache/de.txt", "Hallo") };

            MitDienst(dienst, () => new LanlaNix.UpdaterUpdate { UpdaterVerzeichnis = m_UpdaterOrdner }.AktualisiereUpdater());

            Assert.False(File.Exists(Path.Combine(m_UpdaterOrdner, "Alt.dll")));
            Assert.Equal("nachher", File.ReadAllText(Path.Combine(m_UpdaterOrdner, "Updater.dll")));
            Assert.Equal("Hallo", File.ReadAllText(Path.Combine(m_UpdaterOrdner, "Sprache", "de.txt")));
        }

        /// <summary>
        /// Ein Archiveintrag, der aus dem Updater-Verzeichnis hinausführt, bricht das Update ab; die Transaktion stellt
        /// die schon entfernten Dateien wieder her.
        /// </summary>
        [Fact]
        public void UpdaterUpdateMitFremdemPfadWirdZurueckgerollt()
        {
            File.WriteAllText(Path.Combine(m_UpdaterOrdner, "Alt.dll"), "alt");
            var dienst = new UpdateDienst { UpdaterArchiv = UpdateDienst.Zip("Updater.dll", "neu", "../Fremd.dll", "böse") };

            MitDienst(dienst, () => new LanlaNix.UpdaterUpdate { UpdaterVerzeichnis = m_UpdaterOrdner }.AktualisiereUpdater());

            Assert.Equal("alt", File.ReadAllText(Path.Combine(m_UpdaterOrdner, "Alt.dll")));
            Assert.False(File.Exists(Path.Combine(m_UpdaterOrdner, "Updater.dll")));
            Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(m_UpdaterOrdner), "Fremd.dll")));
        }
    }
}
