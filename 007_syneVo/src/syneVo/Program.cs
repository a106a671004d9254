using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using SYVELIO;

namespace syneVo
{
    /// <summary>
    /// Programmstart der UDV: syneVo.exe [Parameter-Datenbank] [/KP Port] [/MT Mastertabelle] [/T Tabelle]
    /// [/D Datensatz] [/L "x,y,Breite,Höhe,maximiert"] [/SK Spaltenkonfiguration]
    /// </summary>
    public static class Program
    {
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(Program));

        /// <summary>
        /// Vollständiger Pfad der Programmdatei (syneVo.exe); ihre .config enthält das Kennwort der Parameter-Datenbank
        /// </summary>
        public static string ProgPfad = Assembly.GetExecutingAssembly().Location;

        /// <summary>
        /// Pfad der Parameter-Datenbank, mit der das Programm gestartet wurde
        /// </summary>
        public static string ParameterMdb = "";

        /// <summary>
        /// Verbindungszeichenfolge zu einer Access-Datenbank (Jet/ACE) mit dem Kennwort aus der .config des Programms progPfad.
        /// </summary>
        public static string GibVerbindungsStringParameterMdb(string progPfad, string mdbPfad)
        {
            string jetProvider;
            OleDbDienste.GibJetOleDbProvider(out jetProvider);
            string passwort = StringVerschluesselung.TripleDes.Decrypt(
                ConfigurationManager.OpenExeConfiguration(progPfad).AppSettings.Settings["PasswortParameterMdb"].Value);
            return string.Format("{0};Data Source={1};Persist Security Info=False;Jet OLEDB:Database Password={2}", jetProvider, mdbPfad, passwort);
        }

        [STAThread]
        public static void Main(string[] args)
        {
            log4net.Config.XmlConfigurator.Configure();
            // Assemblies, die .NET nicht findet, im Programmordner und seinen Unterordnern suchen – von Anfang an
            AppDomain.CurrentDomain.AssemblyResolve += FormHaupt.AssemblyAusUDVOrdnerLaden;

            Aufruf aufruf = LiesAufruf(args);
            ParameterMdb = aufruf.ParameterMdb;

            _logger.InfoFormat("Start mit Parameter-Datenbank {0}", ParameterMdb);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            Application.Run(ErzeugeHauptfenster(ParameterMdb, aufruf.Sprache, aufruf.MasterTabelle, aufruf.KommunikationsPort,
                aufruf.AufrufTabelle, aufruf.AufrufDatensatz, aufruf.LageInfo, aufruf.Spaltenkonfig, aufruf.Weitergabe));
        }

        /// <summary>
        /// Aufrufparameter des Programms: Pfad der Parameter-Datenbank (ohne Angabe syneVo.mdb neben syneVo.exe) und die
        /// Schalter, die das Hauptfenster weiteren Instanzen mitgibt (FormHaupt.InstanzenUndSpaltenanordnung.cs): /KP Port, /MT Mastertabelle,
        /// /T Tabelle, /D Datensatz, /L "x,y,Breite,Höhe,maximiert", /SK Spaltenkonfiguration.
        /// </summary>
        public class Aufruf
        {
            public string ParameterMdb;
            public string Sprache = "Deutsch";
            public string MasterTabelle;
            public int? KommunikationsPort;
            public string AufrufTabelle = "";
            public string AufrufDatensatz = "";
            public string LageInfo = "";
            public string Spaltenkonfig = "";
            /// <summary>Der Teil der Kommandozeile, den weitere Instanzen wieder bekommen (die Parameter-Datenbank)</summary>
            public string Weitergabe = "";
        }

        public static Aufruf LiesAufruf(string[] args)
        {
            var aufruf = new Aufruf();
            var weitergabe = new StringBuilder();

            for (int i = 0; i < args.Length; i++)
            {
                string arg = args[i];
                string wert = i + 1 < args.Length ? args[i + 1] : "";
                switch (arg.ToUpperInvariant())
                {
                    case "/KP":
                        if (int.TryParse(wert, out int port)) aufruf.KommunikationsPort = port;
                        i++;
                        break;
                    case "/MT":
                        aufruf.MasterTabelle = wert;
                        i++;
                        break;
                    case "/T":
                        aufruf.AufrufTabelle = wert;
                        i++;
                        break;
                    case "/D":
                        aufruf.AufrufDatensatz = wert;
                        i++;
                        break;
                    case "/L":
                        aufruf.LageInfo = wert;
                        i++;
                        break;
                    case "/SK":
                        aufruf.Spaltenkonfig = wert;
                        i++;
                        break;
                    default:
                        aufruf.ParameterMdb = arg;
                        weitergabe.AppendFormat(" \"{0}\"", arg);
                        break;
                }
            }

            if (string.IsNullOrEmpty(aufruf.ParameterMdb))
            {
                aufruf.ParameterMdb = Path.Combine(Path.GetDirectoryName(ProgPfad), "syneVo.mdb");
                weitergabe.AppendFormat(" \"{0}\"", aufruf.ParameterMdb);
            }
            aufruf.Weitergabe = weitergabe.ToString().Trim();
            return aufruf;
        }

        /// <summary>
        /// Hauptfenster mit den Aufrufparametern und den Einstellungen aus der .config anlegen
        /// </summary>
        public static FormHaupt ErzeugeHauptfenster(string parameterMdb, string sprache, string masterTabelle, int? kommunikationsPort,
            string aufrufTabelle, string aufrufDatensatz, string lageInfo, string spaltenkonfig, string kommandozeilenparameter)
        {
            ParameterMdb = parameterMdb;
            var form = new FormHaupt(parameterMdb, sprache, masterTabelle, kommunikationsPort);
            form.m_Kommandozeilenparameter = kommandozeilenparameter;
            form.m_AufrufTabelle = aufrufTabelle;
            form.m_AufrufDatensatz = aufrufDatensatz;
            form.m_LageInfo = lageInfo;
            form.m_AufrufSpaltenkonfig = spaltenkonfig;
            EinstellungenSetzen(form);
            form.m_fgUdvMobil = LiesEinstellung("UDV Mobil", "false").ToUpper().In("JA", "TRUE", "1");
            form.m_fgAKSRechteVwg = LiesEinstellung("AKS Rechteverwaltung", "false").ToUpper().In("JA", "TRUE", "1");
            form.m_fgBasisVersion = LiesEinstellung("Basisversion", "false").ToUpper().In("JA", "TRUE", "1");
            return form;
        }

        /// <summary>
        /// appSettings der syneVo.exe.config (auch wenn das Hauptfenster in einem anderen Prozess angelegt wird)
        /// </summary>
        /// <summary>
        /// Felder, die sonst niemand setzt: Programmpfad und die Anwender-Einstellungen aus den appSettings der syneVo.exe.config
        /// </summary>
        internal static void EinstellungenSetzen(FormHaupt form)
        {
            form.m_ProgrammPfad = ProgPfad;
            form.m_Projekt = LiesEinstellung("Projekt", "");
            form.m_StandardAnwender = LiesEinstellung("Standardanwender", "");
            form.m_AngemeldeterAnwender = LiesEinstellung("Angemeldeter Anwender", "");
        }

        private static string LiesEinstellung(string schluessel, string standard)
        {
            var eintrag = ConfigurationManager.OpenExeConfiguration(ProgPfad).AppSettings.Settings[schluessel];
            return eintrag != null ? eintrag.Value : standard;
        }
    }
}
