// Ersatz für den Update-Dienst des Herstellers (Vertrag LanlaNix.CyraRiaMoreService.IUpdater), den UpdateChecker und
// UpdaterUpdate (004_LanlaNix) fragen. Er antwortet aus einem Ordner mit Update-Archiven:
//   <Ordner>/<Anwendung>/<Version>.zip               Update der Anwendung (Applikationsversion, ganze Zahl)
//   <Ordner>/<Anwendung>/<Datenbank>/<Version>.zip   Update einer Datenbank der Anwendung (Datenbankversion)
//   <Ordner>/LanlaNix.Updater/<a.b.c.d>.zip          Update des Updaters (dessen Dateien)
// Ein Update-Archiv der Anwendung oder einer Datenbank enthält genau eine Update-Datenbank (UpdateChecker entpackt sie
// als .db3 nach Updates/). Gemeldet und geliefert wird je das neueste Archiv, dessen Version größer ist als die
// gefragte; liegt keines da, meldet der Dienst keines (Version 0, false). Adresse und Bindung: der Client-Endpunkt in
// UpdateDienst.exe.config, wie in syneVo.exe.config.
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using LanlaNix.CyraRiaMoreService;

namespace UpdateDienst
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class Dienst : IUpdater
    {
        private readonly string m_Ordner;

        private Dienst(string ordner)
        {
            m_Ordner = ordner;
        }

        /// <summary>Aufruf: UpdateDienst.exe &lt;Ordner mit Update-Archiven&gt;; läuft bis Strg+C.</summary>
        private static void Main(string[] args)
        {
            string ordner = Path.GetFullPath(args[0]);
            var endpunkt = new UpdaterClient().Endpoint;
            var host = new ServiceHost(new Dienst(ordner));
            host.AddServiceEndpoint(typeof(IUpdater), endpunkt.Binding, endpunkt.Address.Uri);
            host.Open();
            Console.WriteLine("Update-Dienst an {0}, Archive aus {1}", endpunkt.Address, ordner);
            Thread.Sleep(Timeout.Infinite);
        }

        public int LiegtUpdateVor(string anwendung, int version)
        {
            string archiv = NeuestesArchiv(Path.Combine(m_Ordner, anwendung), version, int.Parse);
            return archiv == null ? 0 : int.Parse(Path.GetFileNameWithoutExtension(archiv));
        }

        public Stream GibUpdateDatenbank(string anwendung, int version)
        {
            return File.OpenRead(NeuestesArchiv(Path.Combine(m_Ordner, anwendung), version, int.Parse));
        }

        public bool LiegtUpdateFuerDatenbankenVor(string anwendungUndDatenbankversionen)
        {
            return DatenbankArchiv(anwendungUndDatenbankversionen) != null;
        }

        public Stream GibUpdateFuerDatenbanken(string anwendungUndDatenbankversionen)
        {
            return File.OpenRead(DatenbankArchiv(anwendungUndDatenbankversionen));
        }

        public bool LiegtUpdateFuerUpdaterVor(LanlaNix.CyraRiaMoreService.Version version)
        {
            return UpdaterArchiv(version) != null;
        }

        public Stream GibUpdateFuerUpdater(LanlaNix.CyraRiaMoreService.Version version)
        {
            return File.OpenRead(UpdaterArchiv(version));
        }

        /// <summary>Erstes Archiv einer Datenbank aus "Anwendung,Datenbank1,Version1,Datenbank2,Version2...".</summary>
        private string DatenbankArchiv(string anwendungUndDatenbankversionen)
        {
            string[] teile = anwendungUndDatenbankversionen.Split(',');
            for (int i = 1; i + 1 < teile.Length; i += 2)
            {
                string archiv = NeuestesArchiv(Path.Combine(m_Ordner, teile[0], teile[i]), int.Parse(teile[i + 1]), int.Parse);
                if (archiv != null)
                    return archiv;
            }
            return null;
        }

        /// <summary>Fehlende Teile der Version kommen als -1 (new System.Version() des Updaters, wenn er fehlt).</summary>
        private string UpdaterArchiv(LanlaNix.CyraRiaMoreService.Version version)
        {
            var gefragt = new System.Version(version._Major, version._Minor, Math.Max(version._Build, 0), Math.Max(version._Revision, 0));
            return NeuestesArchiv(Path.Combine(m_Ordner, "LanlaNix.Updater"), gefragt, System.Version.Parse);
        }

        /// <summary>Das Archiv &lt;Version&gt;.zip in ordner mit der größten Version, wenn sie größer ist als die gefragte; sonst null.</summary>
        private static string NeuestesArchiv<T>(string ordner, T gefragt, Func<string, T> version) where T : IComparable<T>
        {
            string archiv = !Directory.Exists(ordner) ? null : Directory.GetFiles(ordner, "*.zip")
                .Where(d => version(Path.GetFileNameWithoutExtension(d)).CompareTo(gefragt) > 0)
                .OrderByDescending(d => version(Path.GetFileNameWithoutExtension(d)))
                .FirstOrDefault();
            Console.WriteLine("{0}, neuer als {1}: {2}", ordner, gefragt, archiv ?? "keines");
            return archiv;
        }
    }
}
