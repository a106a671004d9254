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
    /// [/D Datensatz] [/L "Fenster,x,y,Breite,Höhe,maximiert"] [/SK Spaltenkonfiguration]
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

            string parameterMdb = null;
            const string sprache = "Deutsch";
            string masterTabelle = null;
            int? kommunikationsPort = null;
            string aufrufTabelle = "";
            string aufrufDatensatz = "";
            string lageInfo = "";
            string spaltenkonfig = "";
            var weitergabe = new StringBuilder();

            for (int i = 0; i < args.Length; i++)
            {
                string arg = args[i];
                string wert = i + 1 < args.Length ? args[i + 1] : "";
                switch (arg.ToUpperInvariant())
                {
                    case "/KP":
                        if (int.TryParse(wert, out int port)) kommunikationsPort = port;
                        i++;
                        break;
                    case "/MT":
                        masterTabelle = wert;
                        i++;
                        break;
                    case "/T":
                        aufrufTabelle = wert;
                        i++;
                        break;
                    case "/D":
                        aufrufDatensatz = wert;
                        i++;
                        break;
                    case "/L":
                        lageInfo = wert;
                        i++;
                        break;
                    case "/SK":
                        spaltenkonfig = wert;
                        i++;
                        break;
                    default:
                        parameterMdb = arg;
                        weitergabe.AppendFormat(" \"{0}\"", arg);
                        break;
                }
            }

            if (string.IsNullOrEmpty(parameterMdb))
            {
                parameterMdb = Path.Combine(Path.GetDirectoryName(ProgPfad), "syneVo.mdb");
                weitergabe.AppendFormat(" \"{0}\"", parameterMdb);
            }
            ParameterMdb = parameterMdb;

            _logger.InfoFormat("Start mit Parameter-Datenbank {0}", ParameterMdb);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            Application.Run(ErzeugeHauptfenster(ParameterMdb, sprache, masterTabelle, kommunikationsPort,
                aufrufTabelle, aufrufDatensatz, lageInfo, spaltenkonfig, weitergabe.ToString().Trim()));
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
