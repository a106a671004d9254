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
    /// Update-Dienst auf 127.0.0.1 für LanlaNix.UpdateChecker: meldet für "syneVo" eine neuere Version und liefert
    /// ein Zip mit einer Datenbank.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class UpdateDienst : IUpdater
    {
        public int LiegtUpdateVor(string anwendung, int version) => anwendung == "syneVo" ? version + 1 : 0;
        public bool LiegtUpdateFuerDatenbankenVor(string anwendungUndDatenbankversionen) => false;
        public Stream GibUpdateFuerDatenbanken(string anwendungUndDatenbankversionen) => throw new NotSupportedException();
        public bool LiegtUpdateFuerUpdaterVor(LanlaNix.CyraRiaMoreService.Version version) => false;
        public Stream GibUpdateFuerUpdater(LanlaNix.CyraRiaMoreService.Version version) => throw new NotSupportedException();

        public Stream GibUpdateDatenbank(string anwendung, int version)
        {
            var zip = new MemoryStream();
            using (var archiv = new ZipArchive(zip, ZipArchiveMode.Create, true))
            using (var eintrag = new StreamWriter(archiv.CreateEntry(anwendung + ".sqlite").Open(), Encoding.UTF8))
            {
                eintrag.Write("Version " + version);
            }
            zip.Position = 0;
            return zip;
        }
    }

    public class UpdateCheckerTests
    {
        /// <summary>
        /// Wie im Programm: UpdateChecker fragt den Dienst am Endpunkt der .config (system.serviceModel/client), lädt das
        /// Zip und entpackt die Datenbank als .db3 nach Updates neben LanlaNix.dll; der Updater selbst fehlt hier.
        /// </summary>
        [Fact]
        public void UpdateCheckerLaedtDatenbankUpdate()
        {
            string bin = Path.GetDirectoryName(typeof(LanlaNix.UpdateChecker).Assembly.Location);
            string config = Path.Combine(bin, "LanlaNix.dll.config");
            string updaterOrdner = Path.Combine(Path.GetTempPath(), "updater_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(updaterOrdner);
            File.WriteAllText(config, "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><appSettings>" +
                "<add key=\"Aktualisierungsintervall\" value=\"01:00:00\" /></appSettings></configuration>");
            EndpointAddress adresse;
            using (var client = new UpdaterClient())
                adresse = client.Endpoint.Address;
            var binding = new BasicHttpBinding { TransferMode = TransferMode.Streamed, MaxReceivedMessageSize = 10000000 };
            try
            {
                using (var host = new ServiceHost(new UpdateDienst()))
                {
                    host.AddServiceEndpoint(typeof(IUpdater), binding, adresse.Uri);
                    host.Open();
                    var checker = new LanlaNix.UpdateChecker { Anwendung = "syneVo", VersionAnwendung = 7, UpdaterVerzeichnis = updaterOrdner };
                    checker.PruefeAufUpdate();
                    host.Close();
                }
                string[] db3 = Directory.GetFiles(bin, "syneVo.db3", SearchOption.AllDirectories);
                Assert.Single(db3);
                Assert.Equal("Version 7", File.ReadAllText(db3[0]));
                Assert.Contains("Letzte Prüfung", File.ReadAllText(config));
                File.Delete(db3[0]);
            }
            finally
            {
                File.Delete(config);
                Directory.Delete(updaterOrdner, true);
            }
        }
    }
}
